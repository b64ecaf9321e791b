/*
 * A board square with no state of its own and fixed text: CloneNB copies the base state into a new
 * pit that shares the pictures, and Clone then gives it its own bitmap copies.
 */
namespace RoboRally
{
	public class BottomlessPit : BoardItem
	{
	
		public override string ToString()
		{
            return "Bottomless pit";
		}

        public BottomlessPit(string pictures)
        {
            this.LoadPictures(pictures);

        }

        private BottomlessPit() {}

        public override BoardItem CloneNB()
        {
            BottomlessPit bph = new BottomlessPit();
            BoardItem.CopyBaseBoardItem(bph, this);
            return bph;
        }

        public override BoardItem Clone()
        {
            BoardItem cloned = this.CloneNB();
            BoardItem.CopyBitmaps(cloned, this);
            return cloned;
        }
	}
}
