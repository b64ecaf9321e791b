using System;

namespace RoboRally
{
    /// <summary>
    /// Class that represents the gear tile on the board
    /// </summary>
    public class Gear : BoardItem
    {
        /// <summary>
        /// The rotation direction
        /// </summary>
        private bool clockwise;

        /// <summary>
        /// Convert to string
        /// </summary>
        /// <returns>The string</returns>
        public override string ToString()
        {
            // Only the text differs by direction; the board elements are appended the same way in
            // both cases.
            if (Clockwise)
                return "Clockwise gear" + ElementsToString();
            else
                return "Counter-clockwise gear" + ElementsToString();
        }

        /// <summary>
        /// Gets the direction of the gear
        /// </summary>
        public bool Clockwise
        {
            get => clockwise;
            private set => clockwise = value;
        }

        /// <summary>
        /// Applies the gear on the given robot
        /// </summary>
        /// <param name="r">The robot</param>
        public void Apply(Robot r)
        {
            // Turns the robot by one step in the gear's direction. The direction is set only when
            // the gear is built or cloned.
            r.Rotate(1, Clockwise);
        }

        /// <summary>
        /// Constructor for the Gear class
        /// </summary>
        /// <param name="pictures">Picture directory</param>
        /// <param name="par">Parameter (starts with 'l' or 'r')</param>
        public Gear(string pictures, string par)
        {
            LoadPictures(pictures);
            // Gears default to clockwise. Only a lowercase 'l' as the first character makes one
            // counter-clockwise, so 'r', 'L' and an empty string all stay clockwise.
            Clockwise = true;
            if (par.Length > 0)
                if (par[0] == 'l')
                    Clockwise = false;
        }

        /// <summary>
        /// Constructor for the Gear class
        /// This is used for cloning the Gear
        /// </summary>
        private Gear() : base()
        {
        }

        /// <summary>
        /// Gets the Clone of this object without bitmaps
        /// </summary>
        /// <returns>The clone</returns>
        public override BoardItem CloneNB()
        {
            // The private constructor loads no pictures. CloneNB copies only the direction and the
            // base fields, and Clone adds the bitmaps afterwards.
            Gear res = new Gear();
            res.Clockwise = Clockwise;
            CopyBaseBoardItem(res, this);
            return res;
        }

        /// <summary>
        /// Gets the Clone of this object
        /// </summary>
        /// <returns>The clone</returns>
        public override BoardItem Clone()
        {
            BoardItem res = CloneNB();
            CopyBitmaps(res, this);
            return res;
        }
    }
}
