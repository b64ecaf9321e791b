/*
 * A plain board square with no behaviour of its own: its text is "Ordinary" followed by its
 * elements, and cloning copies the base state, with Clone also copying the pictures.
 */
namespace RoboRally
{
	public class Ordinary : BoardItem
	{
      
		public override string ToString()
		{
			return ("Ordinary" + this.ElementsToString());
		}

        public Ordinary(string pictures)
        {
            this.LoadPictures(pictures);

        }

        private Ordinary() {}

        public override BoardItem CloneNB()
        {
            Ordinary ord = new Ordinary();
            BoardItem.CopyBaseBoardItem(ord, this);
            return ord;
        }

        public override BoardItem Clone()
        {
             BoardItem cloned = this.CloneNB();
             BoardItem.CopyBitmaps(cloned, this);
             return cloned;
        }
    }
}
