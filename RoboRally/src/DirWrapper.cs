using System;

namespace RoboRally
{
    /// <summary>
    /// Wrapper class for Direction for ComboBoxes
    /// </summary>
    public class DirWrapper
    {
        private Direction dir;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="d">Direction</param>
        public DirWrapper(Direction d)
        {
            Dir = d;
        }

        public Direction Dir
        {
            get
            {
                return dir;
            }
            // Private, so the wrapped direction cannot change after construction.
            private set
            {
                dir = value;
            }
        }

        /// <summary>
        /// Object toString
        /// </summary>
        /// <returns>String representation of the object</returns>
        public override string ToString()
        {
            // ComboBoxes show an item's ToString text, so the list displays ConvertToString output
            // instead of the class name.
            return Dir.ConvertToString();
        }
    }
}
