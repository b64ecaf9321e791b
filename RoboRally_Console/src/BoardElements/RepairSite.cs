using System;

namespace RoboRally
{
    /// <summary>
    /// Class that represents the repair site tile
    /// </summary>
    public class RepairSite : BoardItem
    {
        /// <summary>
        /// Convert to string
        /// </summary>
        /// <returns>The string</returns>
        public override string ToString()
        {
            return "Repair site" + ElementsToString();
        }

        /// <summary>
        /// This repair site can give shield to robots that stands on it
        /// </summary>
        private bool addsShield = false;

        /// <summary>
        /// Constructor for the RepairSite
        /// </summary>
        /// <param name="pictures">Picture directory</param>
        /// <param name="par">Parameter (startswith 't' for shield)</param>
        public RepairSite(string pictures, string par)
        {
            LoadPictures(pictures);
            // Only a lowercase 't' as the first character enables the shield; an empty or any
            // other parameter leaves it off. A null parameter throws at par.Length.
            if (par.Length > 0)
                if (par[0] == 't')
                    addsShield = true;
        }

        /// <summary>
        /// Indicates if this repair site can give shields
        /// </summary>
        public bool AddsShield
        {
            get
            {
                return addsShield;
            }
            set
            {
                addsShield = value;
            }
        }

        /// <summary>
        /// Constructor for the RepairSite class
        /// This is used for cloning the RepairSite
        /// </summary>
        private RepairSite() : base()
        {
        }

        /// <summary>
        /// Gets the Clone of this object without bitmaps
        /// </summary>
        /// <returns>The clone</returns>
        public override BoardItem CloneNB()
        {
            // The private constructor loads no pictures. The shield flag is copied here, and the
            // bitmaps are added only in Clone.
            RepairSite res = new RepairSite();
            CopyBaseBoardItem(res, this);
            res.addsShield = addsShield;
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
