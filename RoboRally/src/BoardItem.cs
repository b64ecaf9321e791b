/*
 * Models one square of the board: it keeps a picture per zoom level, an optional wall, up to
 * MAX_ELEMENTS board elements and a count of passing laser beams per direction. Draw composes all
 * of these into a temporary bitmap and places it at the square's grid position, scaled by the
 * current zoom's cell size. Both rotate methods turn the pictures, elements, wall and laser counts
 * together so they stay aligned. Create builds a subclass from a type digit, and CreateCloned
 * copies a template square and adds walls, lasers and pushers from a word string. Subclasses
 * implement cloning with CopyBaseBoardItem and CopyBitmaps.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Text;

namespace RoboRally
{

	//Het meescheidbare beeld dat het textuur zelf draagt met daarin het textuur (en de elementen). Denkend in chessgames is het een vakje zonder een stuck in het vakje
	public abstract class BoardItem
	{
        #region constants

        /// <summary>
        /// Cell edge length in pixels for each zoom index 0 to 5. Every per-zoom array here
        /// (highlightWidth, LASER_WIDTHS, pics) has ZOOMS entries and is indexed by the same zoom
        /// value.
        /// </summary>
        protected static int[] SIZES = new int[]{15, 35, 55, 75, 95, 115 };
		public const int ZOOMS = 6;
		public const int BOARD_SIZE = 12;
		public const int MAX_ELEMENTS = 10;
		private Wall wall = null;
		/// <summary>
		/// Fixed-capacity element store: only the first numElements slots are live, and AddElement
		/// drops anything beyond MAX_ELEMENTS.
		/// </summary>
		private BoardElement[] elements = new BoardElement[MAX_ELEMENTS];
		private int numElements = 0;
		private Map map = null;
		private Position pos = new Position(0, 0);
		private bool highlight = false;
		/// <summary>
		/// Number of laser beams crossing this square, indexed by (int)Direction, with four
		/// directions stored.
		/// </summary>
		private int[] passingLasers = new Int32[4];
		private static int[] highlightWidth = new int[]{1, 2, 4, 6, 8, 10};
		private static Brush highlightBrush = Brushes.Aqua;
		public const int NUM_CYCLES = 5;
		/// <summary>
		/// One picture per zoom level, filled by LoadPictures or the copy helpers; Draw and the
		/// rotate methods use every slot.
		/// </summary>
		private Bitmap[] pics = new Bitmap[ZOOMS];
		private static int[] LASER_WIDTHS = new Int32[] { 1, 2, 4, 5, 6, 7 };
		#endregion
        #region properties

        public Wall Wall
        {
            get { return this.wall;}
            set { this.wall=value;}
        }
        /// <summary>
        /// Without a wall object the square has no wall on any side; otherwise the Wall decides per
        /// direction.
        /// </summary>
        public bool HasWall(Direction d)
        {
            if (this.wall == null) return false;
            else
            {
                return this.wall.IsIn(d);
            }
        }
        public Position Pos
        {
            get { return this.pos; }
            set { this.pos = value; }
        }
        public Map Map
        {
            get { return this.map; }
            set { this.map = value; }
        }
        public bool Highlight
        {
            get { return this.highlight; }
            set { this.highlight = value; }
        }
        #endregion

        #region methods

        /// <summary>
        /// Draws nl evenly spaced red beams by splitting the cell into nl + 1 gaps and centring a
        /// beam on each gap boundary. At zoom 2, t = 55 and w = 4, so two beams give step = 18 and
        /// start at 16 and 34. Up and Down give vertical strips of full height, and the other
        /// directions give horizontal strips of full width.
        /// </summary>
        private void DrawPassingLasers(Graphics g, int zoom, Direction d)
        {
          
            int nl = this.passingLasers[(int)d];
            if (nl > 0)
            {
                int t = GetSizeFromZoom(zoom);
                int w = LASER_WIDTHS[zoom];
                int step = t / (nl + 1);
                int y = step - w / 2;
                if (d == Direction.Up || d == Direction.Down)
                    for (int i = 0; i < nl; ++i)
                    {
                        g.FillRectangle(Brushes.Red, y, 0, w, t);
                        y += step;
                    }
                else
                    for (int i = 0; i < nl; ++i)
                    {
                        g.FillRectangle(Brushes.Red, 0, y, t, w);
                        y += step;
                    }
            }
        }

        /// <summary>
        /// Without a map, zoom 0 is used. Layers go into an off-screen bitmap in a fixed order
        /// (base picture, passing lasers, wall, then elements), so later layers cover earlier ones,
        /// and only the finished square is copied to g.
        /// </summary>
        public void Draw(Graphics g)
        {
            int z = 0;
            if (this.map != null)
                z = this.map.Zoom;

            //deze stuk teken ik in een aparte bitmap.
            Bitmap tmp_bmp = new Bitmap(BoardItem.SIZES [z], BoardItem.SIZES [z]);
            Graphics tmp_g = Graphics.FromImage(tmp_bmp);
            tmp_g.DrawImage(this.pics[z], 0, 0);

            for (int i = 0; i < this.passingLasers.Length; ++i)
                this.DrawPassingLasers(tmp_g, z, (Direction)i);


            if (this.wall != null)
                this.wall.Draw(tmp_g, z);
            for (int i = 0; i < this.numElements; ++i)
                this.elements[i].Draw(tmp_g, z);

            tmp_g.Dispose();

            // The square is placed at its position times the cell size, so at zoom 1 (35 pixels)
            // position (2, 3) lands at (70, 105).
            int w = BoardItem.SIZES [z];
            int x = this.pos.X * w;
            int y = this.pos.Y * w;
            g.DrawImage(tmp_bmp, x, y);
            tmp_bmp.Dispose();

            // The highlight frame is drawn straight onto g after the square, as four strips along
            // the edges. s is the offset of the bottom and right strips, e.g. 35 - 2 = 33 at zoom
            // 1.
            if (this.highlight)
            {
                int s = BoardItem.SIZES[z] - BoardItem.highlightWidth[z];
                g.FillRectangle(
                    BoardItem.highlightBrush,
                    x,
                    y,
                    BoardItem.SIZES [z],
                    BoardItem.highlightWidth [z] );

                g.FillRectangle(
                    BoardItem.highlightBrush,
                    x,
                    y + s,
                    BoardItem.SIZES[z],
                    BoardItem.highlightWidth[z]);

                g.FillRectangle(
                    BoardItem.highlightBrush,
                    x,
                    y,
                    BoardItem.highlightWidth[z],
                    BoardItem.SIZES[z]);

                g.FillRectangle(
                    BoardItem.highlightBrush,
                    x + s,
                    y,
                    BoardItem.highlightWidth[z],
                    BoardItem.SIZES[z]);
            }
        }
        #endregion
        #region methods

        /// <summary>
        /// There is no range check, so zoom must be 0 to ZOOMS - 1.
        /// </summary>
        public static int GetSizeFromZoom(int zoom)
        {
            return BoardItem.SIZES[zoom];
        }

        /// <summary>
        /// When all MAX_ELEMENTS slots are full the element is ignored without error; otherwise it
        /// is linked back to this square through BI and appended.
        /// </summary>
        public void AddElement(BoardElement el)
        {
            if (this.numElements < MAX_ELEMENTS)
            {
                el.BI = this;
                this.elements[this.numElements] = el;
                ++(this.numElements);
            }
        }

        /// <summary>
        /// Removes only the last Flag found, scanning from the end, and closes the gap by moving
        /// later elements one slot down so the live elements stay contiguous.
        /// </summary>
        public void RemoveFlag()
        {
            for (int i = this.numElements - 1; i >= 0; --i)
                if (this.elements[i] is Flag)
                {
                    this.elements[i] = null;
                    if (i != this.numElements - 1)
                        for (int j = i; j < this.numElements - 1; ++j)
                            this.elements[j] = this.elements[j + 1];

                    --(this.numElements);
                    return;
                }
        }

        /// <summary>
        /// Returns the Flag nearest the end of the element list, or null when there is none.
        /// </summary>
        public Flag GetFlag()
        {
            Flag tmp;
            for (int i = this.numElements - 1; i >= 0; --i)
                if ((tmp = this.elements[i] as Flag) != null)
                    return tmp;
            return null;
        }

        /// <summary>
        /// Uses the same removal scheme as RemoveFlag, applied to the last StartPos.
        /// </summary>
        public void RemoveStartPos()
        {
            for (int i = this.numElements - 1; i >= 0; --i)
                if (this.elements[i] is StartPos)
                {
                    this.elements[i] = null;
                    if (i != this.numElements - 1)
                        for (int j = i; j < this.numElements - 1; ++j)
                            this.elements[j] = this.elements[j + 1];

                    --(this.numElements);
                    return;
                }
        }

        /// <summary>
        /// Bitmaps are rotated in place, so any other item holding the same Bitmap objects sees the
        /// turn as well. The laser counts shift one index up with the last wrapping to index 0, so
        /// [a, b, c, d] becomes [d, a, b, c].
        /// </summary>
        public virtual void Rotate90DegClockwise()
        {
            for (int i = 0; i < pics.Length; ++i)
                pics[i].RotateFlip(RotateFlipType.Rotate90FlipNone);
            for (int i = 0; i < this.numElements; ++i)
                this.elements[i].Rotate90DegClockwise();
            if (wall != null)
                wall.Rotate90DegClockwise();
            var tmp = this.passingLasers[this.passingLasers.Length - 1];
            for (int i = this.passingLasers.Length - 1; i >= 1; --i)
            {
                this.passingLasers[i] = this.passingLasers[i - 1];
            }
            this.passingLasers[0] = tmp;
        }

        /// <summary>
        /// Reverses Rotate90DegClockwise: the counts shift one index down with index 0 wrapping to
        /// 3, so [a, b, c, d] becomes [b, c, d, a].
        /// </summary>
        public virtual void Rotate90DegCounterClockwise()
        {
            for (int i = 0; i < pics.Length; ++i)
                pics[i].RotateFlip(RotateFlipType.Rotate270FlipNone);
            for (int i = 0; i < this.numElements; ++i)
                this.elements[i].Rotate90DegCounterClockwise();
            if (wall != null)
                wall.Rotate90DegCounterClockwise();

            var tmp = this.passingLasers[0];
            for (int i = 0; i < this.passingLasers.Length - 1; ++i)
            {
                this.passingLasers[i] = this.passingLasers[i + 1];
            }
            this.passingLasers[3] = tmp;

        }

        public void SetWall(Wall wall)
        {
            this.wall = wall;
        }

        /// <summary>
        /// Loads ZOOMS files named by zoom index, ./img/&lt;pictures&gt;/0.png to 5.png, relative
        /// to the working directory; a missing file makes the Bitmap constructor throw.
        /// </summary>
        public void LoadPictures(string pictures)
        {
            for (int i = 0; i < ZOOMS; ++i)
                this.pics[i] = new Bitmap("./img/" + pictures + "/" + i + ".png");
        }

        #endregion
        #region static methods

        /// <summary>
        /// The first character picks the subclass. For types 2 to 5, everything after the first two
        /// characters (the digit and one separator) goes to the constructor, so "2 r ul" hands "r
        /// ul" to a ConveyorBelt. Empty input and unknown digits give null, and any exception from
        /// parsing or picture loading is caught and also turned into null.
        /// </summary>
        public static BoardItem Create(string parameters, string pictures)
        {
            if (parameters.Length == 0)
                return null;
            else
            {
                BoardItem bi;
                try
                {
                    string icpars;
                    switch (parameters[0])
                    {
                        case '1':
                           bi = new Ordinary(pictures);
                           break;
                        case '2':
                            icpars = parameters.Substring(2, parameters.Length - 2);
                            bi = new ConveyorBelt(pictures, icpars, false);
                            break;
                        case '3':
                            icpars = parameters.Substring(2, parameters.Length - 2);
                            bi = new ConveyorBelt(pictures, icpars, true);
                            break;
                        case '4':
                            icpars = parameters.Substring(2, parameters.Length - 2);
                            bi = new Gear(pictures, icpars);
                            break;
                        case '5':
                            icpars = parameters.Substring(2, parameters.Length - 2);
                            bi = new RepairSite(pictures, icpars);
                            break;
                        case '6':
                            bi = new BottomlessPit(pictures);
                            break;
                        default:
                            return null;
                    }
                }
                catch (Exception)
                {
                    return null;
                }
                return bi;
            }
        }

        /// <summary>
        /// Fills a position with a bottomless pit drawn from the black picture set.
        /// </summary>
        public static BoardItem CreateEmptyItem(Position pos)
        {
            return new BottomlessPit("black") { Pos = pos };
        }

        /// <summary>
        /// Starts from a deep clone of bi, including its own bitmaps, then applies each
        /// space-separated word: W sets a new wall from the rest of the word, L adds lasers, P adds
        /// a pusher, and any other first letter is ignored. Empty words are removed by the split,
        /// so words[i][0] always exists.
        /// </summary>
        public static BoardItem CreateCloned(BoardItem bi, Position newpos, string parameters)
        {

            BoardItem clonedbi = bi.Clone();
            clonedbi.Pos = newpos;

            string[] words = parameters.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            
            for (int i = 0; i < words.Length; ++i)
            {
                switch (words[i][0])
                {
                    case 'W':
                        if (words[i].Length > 1)
                        {
                            Wall wall = new Wall(words[i].Substring(1));
                            clonedbi.SetWall(wall);
                        }
                        break;

                    case 'L':

                        if (words[i].Length > 1)
                        {
                            int[] nl = new int[4];

                            // Counts letters per direction, so "Luud" gives two Up and one Down;
                            // other letters are skipped.
                            for (int j = 1; j < words[i].Length; ++j)
                                switch (words[i][j])
                                {
                                    case 'u':
                                        ++(nl[(int)Direction.Up]);
                                        break;
                                    case 'r':
                                        ++(nl[(int)Direction.Right]);
                                        break;
                                    case 'd':
                                        ++(nl[(int)Direction.Down]);
                                        break;
                                    case 'l':
                                        ++(nl[(int)Direction.Left]);
                                        break;
                                }

                            // Adds one Laser element per direction that occurred, carrying its
                            // count.
                            for (int j = 0; j < 4; ++j)
                                if (nl[j] != 0)
                                {
                                    Laser l = new Laser((Direction)j, nl[j]);
                                    clonedbi.AddElement(l);

                                }

                        }
                        break;

                    // The format is P, a direction letter, then up to five register digits; at
                    // least one digit is required.
                    case 'P':
                        if (words[i].Length > 2)
                        {
                            // An unrecognised direction letter leaves the default Up.
                            Direction d = Direction.Up;
                            int j = 0;
                            int[] reg = new int[]{-1,-1,-1,-1,-1};
                            switch (words[i][1])
                            {
                                case 'u':
                                    d = Direction.Up;
                                    break;
                                case 'r':
                                    d = Direction.Right;
                                    break;
                                case 'd':
                                    d = Direction.Down;
                                    break;
                                case 'l':
                                    d = Direction.Left;
                                    break;

                            }
                            // Only characters 2 to 6 are read, so at most five registers fill reg.
                            // Each digit is shifted to zero-based, so "Pr135" gives direction
                            // Right, reg [0, 2, 4, -1, -1] and j = 3, and unused slots stay -1.
                            int limit = Math.Min(7, words[i].Length);
                            for (int k = 2; k < limit; ++k)
                            {
                                int r = words[i][k] - '1';
                                reg[j] = r;
                                ++j;
                            }

                            Pusher pu = new Pusher(d, reg, j);
                            clonedbi.AddElement(pu);
                        }
                        break;
                    default:
                        break;
                }
            }
            return clonedbi;

        }

        /// <summary>
        /// Gives dest its own Bitmap copies of every zoom picture, so later in-place changes to one
        /// do not reach the other.
        /// </summary>
        protected static void CopyBitmaps(BoardItem dest, BoardItem source)
        {

            for (int i = 0; i < ZOOMS; ++i)
            {
                dest.pics[i] = new Bitmap(source.pics[i]);
            }
        }

        /// <summary>
        /// Copies the element count, a clone of each live element, the picture references,
        /// position, map and a new Wall built from the source's. The pictures stay shared with
        /// source until CopyBitmaps replaces them.
        /// </summary>
        protected static void CopyBaseBoardItem(BoardItem dest, BoardItem source)
        {
            dest.numElements = source.numElements;
            for (int i = 0; i < source.numElements; ++i)
            {
                dest.elements[i] = source.elements[i].Clone();
            }
            for (int i = 0; i < ZOOMS; ++i)
            {
                dest.pics[i] = source.pics[i];
            }
            dest.pos = source.pos;
            dest.map = source.map;

            if (source.wall != null)
                dest.wall = new Wall(source.wall);
            else
                dest.wall = null;
        }

        /// <summary>
        /// One builder is shared by all items and cleared on each call.
        /// </summary>
        private static StringBuilder sb = new StringBuilder();

        /// <summary>
        /// Each element with non-empty text is appended after a newline, so the result is either
        /// empty or begins with '\n' and can follow a type name directly in ToString.
        /// </summary>
        protected string ElementsToString()
        {
            sb.Clear();
            for (int i = 0; i < this.numElements; ++i)
            {
                string e = this.elements[i].ToString();
                if (e.Length != 0)
                {
                    sb.Append('\n');
                    sb.Append(e);
                }
            }
            return sb.ToString();
        }
      
        #endregion

		protected BoardItem()
		{
		
	    }

        /// <summary>
        /// Yields only the live elements, in insertion order.
        /// </summary>
        public System.Collections.Generic.IEnumerable<BoardElement> Elements()
        {
            for (int i = 0; i < this.numElements; i++)
                yield return elements[i];
        }
		public abstract BoardItem Clone ();
		public abstract BoardItem CloneNB ();
       
        /// <summary>
        /// Matches the exact Laser type, so subclasses of Laser are not returned.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Laser> Lasers()
        {
            for (int i = 0; i < this.numElements; i++)
                if (this.elements[i].GetType() == typeof(Laser))
                    yield return (Laser)this.elements[i];
       }
         
        /// <summary>
        /// Total beams over all four directions.
        /// </summary>
        public int GetNumPassingLasers()
        {
            return this.passingLasers[0] + this.passingLasers[1] + this.passingLasers[2] + this.passingLasers[3];
        }

        public int GetNumPassingLasers(Direction d)
        {
            return this.passingLasers[(int)d];
        }

        public void SetNumPassingLasers(Direction d, int num)
        {
            this.passingLasers[(int)d] = num;
        }

        /// <summary>
        /// Adds to the stored count, while SetNumPassingLasers replaces it.
        /// </summary>
        public void AddPassingLasers(Direction d, int num)
        {
            this.passingLasers[(int)d] += num;
        }
	}
}
