/*
 * A board square that turns a robot standing on it by one step, clockwise unless its parameter
 * string starts with 'l'.
 */
namespace RoboRally
{
	public class Gear : BoardItem
	{
        private bool isClockwise;
		public override string ToString()
		{
            if (this.Clockwise)
                return "Clockwise gear" + this.ElementsToString();
            else 
                return "Counter-clockwise gear" + this.ElementsToString();
		}

        public bool Clockwise
        {
            get { return this.isClockwise; }
            private set { this.isClockwise = value; }
        }

        public void Apply(Robot r)
        {
            r.Rotate(1, this.Clockwise);
        }
        
        /// <summary>
        /// Any other first character, or an empty string, leaves the gear clockwise.
        /// </summary>
        public Gear(string pictures, string par)
        {
            this.LoadPictures(pictures);
            this.Clockwise = true;
            if (par.Length > 0 && par[0] == 'l')
            {
                this.Clockwise = false;
            }
        }

        private Gear() { }

        /// <summary>
        /// Copies the direction, then the base state, leaving the picture references shared until
        /// Clone copies them.
        /// </summary>
        public override BoardItem CloneNB()
        {
            Gear g = new Gear();
            g.Clockwise = this.Clockwise;
            BoardItem.CopyBaseBoardItem(g, this);
            return g;
        }

        public override BoardItem Clone()
        {
            BoardItem cloned = this.CloneNB();
            BoardItem.CopyBitmaps(cloned, this);
            return cloned;
        }
	}
}
