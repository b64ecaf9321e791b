using System.Drawing;

namespace RoboRally
{
    /// <summary>
    /// Abstract class for the different board elements
    /// </summary>
    public abstract class BoardElement
    {
        /// <summary>
        /// The board item this element is on
        /// </summary>
        protected BoardItem bi = null;

        /// <summary>
        /// Gets or sets the board item this board element belong to
        /// </summary>
        public BoardItem BI
        {
            get
            {
                // Null until a board item is assigned, so callers must handle an element that has
                // not been placed yet.
                return bi;
            }
            // Null is accepted, which leaves the element without a board item.
            set
            {
                // Only this element's reference changes; nothing here tells the previous or the
                // new board item.
                bi = value;
            }
        }

        /// <summary>
        /// Constructor for the BoardElement class
        /// </summary>
        protected BoardElement()
        {
        }

        /// <summary>
        /// Draws this BoardElement to the graphics
        /// </summary>
        /// <param name="g">Graphics to draw to</param>
        /// <param name="zoom">The zoom level</param>
        public abstract void Draw(Graphics g, int zoom);

        /// <summary>
        /// Rotates the baord element 90 degress clockwise
        /// </summary>
        public abstract void Rotate90DegClockwise();

        /// <summary>
        /// Rotates the baord element 90 degress counter-clockwise
        /// </summary>
        public abstract void Rotate90DegCounterClockwise();

        /// <summary>
        /// Clones the board element if posssible
        /// </summary>
        /// <returns>The clone</returns>
        public abstract BoardElement Clone();
    }
}
