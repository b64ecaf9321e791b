using System;

namespace RoboRally
{
    /// <summary>
    /// Class that represents the bottomless pit tile
    /// </summary>
    public class BottomlessPit : BoardItem
    {
        /// <summary>
        /// Convert to string
        /// </summary>
        /// <returns>The string</returns>
        public override string ToString()
        {
            return "Bottomless pit";
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pictures">The board item picture directory</param>
        public BottomlessPit(string pictures) : base()
        {
            // Loads all ZOOMS pictures from ./img/<pictures>/. A missing file makes the Bitmap
            // constructor throw.
            LoadPictures(pictures);
        }

        /// <summary>
        /// Constructor for the BottomlessPit class
        /// This is used for clone the BottomlessPit
        /// </summary>
        private BottomlessPit()
        {
        }

        /// <summary>
        /// Gets the Clone of this object without bitmaps
        /// </summary>
        /// <returns>The clone</returns>
        public override BoardItem CloneNB()
        {
            // This constructor loads nothing. CopyBaseBoardItem supplies picture references shared
            // with this item.
            BottomlessPit res = new BottomlessPit();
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
            // The shared picture references are replaced with independent copies.
            CopyBitmaps(res, this);
            return res;
        }
    }
}
