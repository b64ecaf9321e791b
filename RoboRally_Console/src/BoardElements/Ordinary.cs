using System;

namespace RoboRally
{
    /// <summary>
    /// Ordinary board tile
    /// </summary>
    public class Ordinary : BoardItem
    {
        /// <summary>
        /// Convert to string
        /// </summary>
        /// <returns>The string</returns>
        public override string ToString()
        {
            return "Ordinary" + ElementsToString();
        }

        /// <summary>
        /// Constructor for the Ordinary class
        /// </summary>
        /// <param name="pictures">Picture directory</param>
        public Ordinary(string pictures)
        {
            // Pictures come from the given directory. The private constructor skips this, which is
            // why Clone copies the bitmaps separately.
            LoadPictures(pictures);
        }

        /// <summary>
        /// Constructor for the Ordinary class
        /// This is used for cloning the Ordinary
        /// </summary>
        private Ordinary()
        {
        }

        /// <summary>
        /// Gets the Clone of this object without bitmaps
        /// </summary>
        /// <returns>The clone</returns>
        public override BoardItem CloneNB()
        {
            Ordinary res = new Ordinary();
            CopyBaseBoardItem(res, this);
            return res;
        }

        /// <summary>
        /// Gets the Clone of this object
        /// </summary>
        /// <returns>The clone</returns>
        public override BoardItem Clone()
        {
            // Clone is CloneNB plus a copy of the bitmaps. CloneNB alone leaves the new tile
            // without pictures.
            BoardItem res = CloneNB();
            CopyBitmaps(res, this);
            return res;
        }
    }
}
