using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;

namespace RoboRally
{
    /// <summary>
    /// Abstract base class for the board tiles. Every derived class
    /// implements different behaviour for the derived board
    /// </summary>
    public abstract class BoardItem
    {
        /// <summary>
        /// Number of zoom levels
        /// </summary>
        public const int ZOOMS = 6;

        /// <summary>
        /// Number of register cycles
        /// </summary>
        public const int NUM_CYCLES = 5;

        /// <summary>
        /// This board item contains a wall or not
        /// </summary>
        private Wall wall = null;

        /// <summary>
        /// Constructor, can only be called by the derived classes
        /// </summary>
        protected BoardItem()
        {
        }

        /// <summary>
        /// The 6 different sizes of the tiles to efficient the zooming
        /// </summary>
        protected static int[] SIZES = new int[]{
            15,
            35,
            55,
            75,
            95,
            115};

        /// <summary>
        /// Widths of the highlight sign
        /// </summary>
        private static int[] highlightWidth = new int[]{ 1, 2, 4, 6, 8, 10 };

        /// <summary>
        /// The brush used for highlighting
        /// </summary>
        private static Brush highlightBrush = Brushes.Aqua;

        /// <summary>
        /// Elements on the board item
        /// </summary>
        private BoardElement[] elements = new BoardElement[MAX_ELEMENTS];

        /// <summary>
        /// Number of elements
        /// </summary>
        private int numElements = 0;

        /// <summary>
        /// The map we are in
        /// </summary>
        private Map map = null;

        /// <summary>
        /// The position of this board item
        /// </summary>
        private Position pos = new Position(0, 0);

        /// <summary>
        /// Highlight this board item
        /// </summary>
        private bool highlight = false;

        /// <summary>
        /// The widths of the laser passing through this board item
        /// </summary>
        private static int[] LASER_WIDTHS = new int[] { 1, 2, 4, 5, 6, 7 };

        /// <summary>
        /// The maximum number of elements that fits onto one board tile
        /// </summary>
        public const int MAX_ELEMENTS = 10;

        /// <summary>
        /// The number of laser passing through the 4 directions of the board item
        /// </summary>
        private int[] passingLasers = new int[4];

        /// <summary>
        /// The pictures of the board items in the different scales
        /// </summary>
        private Bitmap[] pics = new Bitmap[ZOOMS];

        /// <summary>
        /// Used for parsing to efficient memory and calculation time
        /// </summary>
        private static StringBuilder sb = new StringBuilder();

        /// <summary>
        /// Gets the clone of this object
        /// </summary>
        /// <returns>Clone of this object</returns>
        public abstract BoardItem Clone();

        /// <summary>
        /// Gets the clone of this object without bitmaps
        /// </summary>
        /// <returns>Clone of this object without bitmaps</returns>
        public abstract BoardItem CloneNB();

        /// <summary>
        /// Gets the size from the zoom level
        /// </summary>
        /// <param name="zoom">The zoom level</param>
        /// <returns>The size in pixels</returns>
        public static int GetSizeFromZoom(int zoom)
        {
            // Valid zoom levels are 0 to ZOOMS - 1. Any other value throws
            // IndexOutOfRangeException.
            return SIZES[zoom];
        }

        /// <summary>
        /// Gets an enumerator of all BoardElements on this board item
        /// </summary>
        public IEnumerable<BoardElement> Elements()
        {
            // Only the first numElements slots are live. Slots past that are not part of the item.
            for (int i = 0; i < numElements; i++)
                yield return elements[i];
        }

        /// <summary>
        /// Gets an enumerator of all Lasers present on this board item
        /// </summary>
        public IEnumerable<Laser> Lasers()
        {
            // This is an exact type match, so instances of any class derived from Laser are not
            // returned.
            for (int i = 0; i < numElements; i++)
                if (elements[i].GetType() == typeof(Laser))
                    yield return (Laser)elements[i]; 
        }

        /// <summary>
        /// Gets the number of lasers passing in this board item
        /// </summary>
        /// <returns>Number of lasers</returns>
        public int GetNumPassingLasers()
        {
            // Sums the counts for all four directions. This relies on the Direction values being 0
            // to 3.
            return passingLasers[0] + passingLasers[1] + passingLasers[2]
                + passingLasers[3];
        }

        /// <summary>
        /// Gets the number of lasers passing in the given direction
        /// </summary>
        /// <param name="d">Direction</param>
        /// <returns>Number of lasers</returns>
        public int GetNumPassingLasers(Direction d)
        {
            // The Direction value is used directly as the array index, so it must be 0 to 3.
            return passingLasers[(int)d];
        }

        /// <summary>
        /// Sets the number of lasers passing in this direction
        /// </summary>
        /// <param name="d">Direction</param>
        /// <param name="num">Laser hits</param>
        public void SetNumPassingLasers(Direction d, int num)
        {
            passingLasers[(int)d] = num;
        }

        /// <summary>
        /// Adds lasers passing trought this board item
        /// </summary>
        /// <param name="d">Direction</param>
        /// <param name="num">Laser hits</param>
        public void AddPassingLasers(Direction d, int num)
        {
            // The count is neither clamped nor checked, so a negative num lowers it.
            passingLasers[(int)d] += num;
        }

        /// <summary>
        /// Gets or sets the wall on this BoardItem
        /// </summary>
        public Wall Wall
        {
            get
            {
                return wall;
            }
            set
            {
                wall = value;
            }
        }

        /// <summary>
        /// Checks if there is a wall on the given side
        /// </summary>
        /// <param name="d">Direction</param>
        /// <returns> A wall is present in the given side</returns>
        public bool HasWall(Direction d)
        {
            // A missing wall means no side is blocked.
            if (wall == null)
                return false;
            else
                return wall.IsIn(d);
        }

        /// <summary>
        /// Gets or sets the position of this board item
        /// </summary>
        public Position Pos
        {
            get
            {
                return pos;
            }
            set
            {
                pos = value;
            }
        }

        /// <summary>
        /// Gets or sets the map for this board item
        /// </summary>
        public Map Map
        {
            get
            {
                return map;
            }
            set
            {
                map = value;
            }
        }

        /// <summary>
        /// Gets or sets if this board item is highlighted
        /// </summary>
        public bool Highlight
        {
            get
            {
                return highlight;
            }
            set
            {
                highlight = value;
            }
        }

        /// <summary>
        /// Draws the passing laser to the graphics
        /// </summary>
        /// <param name="g">Graphics to draw to</param>
        /// <param name="zoom">The zoom level</param>
        /// <param name="d">Direction</param>
        private void DrawPassingLasers(Graphics g, int zoom, Direction d)
        {
            // The n beams are spaced evenly with a gap of size / (n + 1), and each stripe is
            // centred on its slot. For example, at zoom 2 with two beams: size 55, width 4, from
            // 18, so the stripes start at 16 and 34.
            int n = passingLasers[(int)d];
            if (n > 0)
            {
                int size = GetSizeFromZoom(zoom);
                int width = LASER_WIDTHS[zoom];
                int from = size / (n + 1);
                int index = from - width / 2;
                // Up/Down beams are drawn as full-height vertical stripes, and Left/Right beams as
                // full-width horizontal ones.
                if (d == Direction.Up || d == Direction.Down)
                {
                    for (int i = 0; i < n; i++)
                    {
                        g.FillRectangle(Brushes.Red, index, 0, width, size);
                        index += from;                        
                    }
                }
                else
                {
                    for (int i = 0; i < n; i++)
                    {
                        g.FillRectangle(Brushes.Red, 0, index, size, width);
                        index += from;
                    }
                }
            }
        }

        /// <summary>
        /// Draws this board item to the given graphics
        /// </summary>
        /// <param name="g">Graphics</param>
        public void Draw(Graphics g)
        {
            // Create a bitmap for the board item
            int cur_zoom = 0;
            // An item that is not on a map is drawn at zoom 0.
            if (map != null)
                cur_zoom = map.Zoom;

            // The tile is composed off-screen in back-to-front order: picture, passing lasers,
            // wall, then elements. The picture for the current zoom must already be loaded.
            Bitmap bitmap = new Bitmap(SIZES[cur_zoom], SIZES[cur_zoom]);
            Graphics gm = Graphics.FromImage(bitmap);
            gm.DrawImage(pics[cur_zoom], 0, 0);
            for (int i = 0; i < passingLasers.Length; i++)
                DrawPassingLasers(gm, cur_zoom, (Direction)i);
            if (wall != null)
                wall.Draw(gm, cur_zoom);
            for (int i = 0; i < numElements; i++)
                elements[i].Draw(gm, cur_zoom);
            gm.Dispose();

            // Draw the bitmap to the graphics
            int s = SIZES[cur_zoom];
            // The tile is placed at grid position times tile size. For example, position (3, 2) at
            // zoom 1 lands at pixel (105, 70).
            int x = pos.X * s;
            int y = pos.Y * s;
            g.DrawImage(bitmap, x, y);
            bitmap.Dispose();

            // Highlight if needed
            if (highlight)
            {
                // The frame is drawn straight onto the target after the tile, so it sits on top.
                // hs is the offset of the bottom and right strips; at zoom 5 it is 115 - 10 = 105.
                int hs = SIZES[cur_zoom] - highlightWidth[cur_zoom];

                g.FillRectangle(highlightBrush, x, y, SIZES[cur_zoom], highlightWidth[cur_zoom]);
                g.FillRectangle(highlightBrush, x, y + hs, SIZES[cur_zoom], highlightWidth[cur_zoom]);
                g.FillRectangle(highlightBrush, x, y, highlightWidth[cur_zoom], SIZES[cur_zoom]);
                g.FillRectangle(highlightBrush, x + hs, y, highlightWidth[cur_zoom], SIZES[cur_zoom]);
            }
        }

        /// <summary>
        /// Adds an element
        /// </summary>
        /// <param name="el">the element to add</param>
        public void AddElement(BoardElement el)
        {
            // Once MAX_ELEMENTS are stored, further elements are dropped without notice. BI is set
            // only on elements that are actually stored.
            if (numElements < MAX_ELEMENTS)
            {
                el.BI = this;
                elements[numElements] = el;
                numElements++;
            }
        }

        /// <summary>
        /// Removes the flag if there is one
        /// </summary>
        public void RemoveFlag()
        {
            // Searches from the end, so only the most recently added flag is removed. Later
            // elements shift down so the live slots stay contiguous.
            for (int i = numElements - 1; i >= 0; i--)
                if (elements[i] is Flag)
                {
                    elements[i] = null;
                    if (i != numElements - 1)
                        for (int j = i; j < numElements - 1; j++)
                            elements[j] = elements[j + 1];
                    numElements--;
                    return;
                }
        }

        /// <summary>
        /// Gets the flag on this board item
        /// </summary>
        public Flag GetFlag()
        {
            // If there are several flags, the one added last is returned.
            Flag res;
            for (int i = numElements - 1; i >= 0; i--)
                if ((res = elements[i] as Flag) != null)
                    return res;
            return null;
        }

        /// <summary>
        /// Removes the start position if there is one
        /// </summary>
        public void RemoveStartPos()
        {
            // Only the most recently added start position is removed, and later elements shift
            // down to keep the live slots contiguous.
            for (int i = numElements - 1; i >= 0; i--)
                if (elements[i] is StartPos)
                {
                    elements[i] = null;
                    if (i != numElements - 1)
                        for (int j = i; j < numElements - 1; j++)
                            elements[j] = elements[j + 1];
                    numElements--;
                    return;
                }
        }

        /// <summary>
        /// Rotates the board item 90 degrees clockwise
        /// </summary>
        public virtual void Rotate90DegClockwise()
        {
            // The bitmaps are rotated in place, so all ZOOMS pictures must be loaded. Items that
            // share bitmap objects see the rotation too.
            int i = 0;
            for (; i < ZOOMS; i++)
                pics[i].RotateFlip(RotateFlipType.Rotate90FlipNone);

            i = 0;
            for (; i < numElements; i++)
                elements[i].Rotate90DegClockwise();

            if (wall != null)
                wall.Rotate90DegClockwise();

            // Counts are indexed u, r, d, l, as parsed in CreateCloned. Turning clockwise moves
            // each count one index up and wraps the last to 0. For example, {1,0,2,0} becomes
            // {0,1,0,2}.
            int temp = passingLasers[passingLasers.Length - 1];
            for (i = passingLasers.Length - 1; i >= 1; i--)
            {
                passingLasers[i] = passingLasers[i - 1];
            }
            passingLasers[0] = temp;
        }

        /// <summary>
        /// Rotates the board item 90 degrees counter-clockwise
        /// </summary>
        public virtual void Rotate90DegCounterClockwise()
        {
            int i = 0;
            for (; i < ZOOMS; i++)
                pics[i].RotateFlip(RotateFlipType.Rotate270FlipNone);

            i = 0;
            for (; i < numElements; i++)
                elements[i].Rotate90DegCounterClockwise();

            if (wall != null)
                wall.Rotate90DegCounterClockwise();

            // This is the inverse of the clockwise shift. Each count moves one index down and
            // index 0 wraps to the end.
            int temp = passingLasers[0];
            for (i = 0; i < passingLasers.Length - 1; i++)
            {
                passingLasers[i] = passingLasers[i + 1];
            }
            passingLasers[passingLasers.Length - 1] = temp;
        }

        /// <summary>
        /// Sets the wall on this board item
        /// </summary>
        /// <param name="wall">The wall</param>
        public void SetWall(Wall wall)
        {
            // This has the same effect as the Wall setter.
            this.wall = wall;
        }

        /// <summary>
        /// Loads the pictures of this board item from the given directory
        /// </summary>
        /// <param name="pictures">The directory</param>
        public void LoadPictures(string pictures)
        {
            // Load the pictures
            for (int i = 0; i < ZOOMS; i++)
                pics[i] = new Bitmap("./img/" + pictures + "/" + i + ".png");
        }

        /// <summary>
        /// Creates a new board item of the given type
        /// </summary>
        /// <param name="parameters">The construction parameters</param>
        /// <param name="pictures">The directory to load the pictures from</param>
        /// <returns>New board item</returns>
        public static BoardItem Create(string parameters, string pictures)
        {
            // Check if we got an empty string
            if (parameters.Length == 0)
                return null;

            // Create the new board item
            BoardItem res;
            // Any failure while constructing the item, including a missing picture file, results
            // in null rather than an exception.
            try
            {
                string pars;
                // The first character selects the tile type. For types that take parameters, the
                // rest begins at index 2, which skips one separator character.
                switch (parameters[0])
                {
                    case '1':
                        res = new Ordinary(pictures);
                        break;
                    case '2':
                        // If the string is shorter than two characters, Substring throws and the
                        // catch returns null. For example, "2 r ud" passes "r ud" to ConveyorBelt.
                        pars = parameters.Substring(2, parameters.Length - 2);
                        res = new ConveyorBelt(pictures, pars, false);
                        break;
                    case '3':
                        pars = parameters.Substring(2, parameters.Length - 2);
                        res = new ConveyorBelt(pictures, pars, true);
                        break;
                    case '4':
                        pars = parameters.Substring(2, parameters.Length - 2);
                        res = new Gear(pictures, pars);
                        break;
                    case '5':
                        pars = parameters.Substring(2, parameters.Length - 2);
                        res = new RepairSite(pictures, pars);
                        break;
                    case '6':
                        res = new BottomlessPit(pictures);
                        break;
                    // An unknown type code yields null.
                    default:
                        return null;
                }
            }
            catch (System.Exception)
            {
                // Can not create
                return null;
            }

            // Return the new item
            return res;
        }

        /// <summary>
        /// Creates an empty board item
        /// </summary>
        /// <param name="pos">The position of the board item</param>
        /// <returns>The board item</returns>
        public static BoardItem CreateEmptyItem(Position pos)
        {
            // Empty cells are represented by a bottomless pit using the "black" pictures. Its
            // pictures are loaded from disk on every call.
            return new BottomlessPit("black") { Pos = pos };
        }

        /// <summary>
        /// Creates a copy of the board item and sets up with the given parameters
        /// </summary>
        /// <param name="bi">The board item to clone</param>
        /// <param name="parameters">The parameters</param>
        /// <returns>The cloned board item</returns>
        public static BoardItem CreateCloned(BoardItem bi, Position newpos, string parameters)
        {
            // A full clone with its own bitmaps is made first, then the tokens add a wall, lasers
            // or pushers on top. Empty entries are removed, so every token has at least a first
            // character. Tokens with an unknown leading letter are ignored.
            BoardItem res = bi.Clone();
            res.Pos = newpos;
            string[] pars = parameters.Split(new char[] { ' ' },
                StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < pars.Length; i++)
            {
                int[] cntr;
                switch (pars[i][0])
                {
                    case 'W':
                        if (pars[i].Length > 1)
                        {
                            // Everything after the leading 'W' is passed to the Wall constructor.
                            Wall w = new Wall(pars[i].Substring(1));
                            res.SetWall(w);
                        }
                        break;
                    case 'L':
                        if (pars[i].Length > 1)
                        {
                            // Letters are counted per direction, and one Laser is added for each
                            // direction that appears. For example, "Luur" adds Laser(Up, 2) and
                            // Laser(Right, 1). Other letters are ignored.
                            cntr = new int[4] { 0, 0, 0, 0 };
                            for (int j = 1; j < pars[i].Length; j++)
                            {
                                switch (pars[i][j])
                                {
                                    case 'u':
                                        cntr[0]++;
                                        break;
                                    case 'r':
                                        cntr[1]++;
                                        break;
                                    case 'd':
                                        cntr[2]++;
                                        break;
                                    case 'l':
                                        cntr[3]++;
                                        break;
                                }
                            }
                            for (int j = 0; j < 4; j++)
                                if (cntr[j] != 0)
                                {
                                    Laser l = new Laser((Direction)j, cntr[j]);
                                    res.AddElement(l);
                                }
                        }
                        break;
                    case 'P':
                        // A pusher needs a direction letter and at least one register digit. An
                        // unrecognised direction letter leaves Up.
                        if (pars[i].Length > 2)
                        {
                            Direction pd = Direction.Up;
                            int index = 0;
                            int[] registers = new int[NUM_CYCLES] { -1, -1, -1, -1, -1 };
                            switch (pars[i][1])
                            {
                                case 'u':
                                    pd = Direction.Up;
                                    break;
                                case 'r':
                                    pd = Direction.Right;
                                    break;
                                case 'd':
                                    pd = Direction.Down;
                                    break;
                                case 'l':
                                    pd = Direction.Left;
                                    break;
                            }
                            // This caps the register digits at NUM_CYCLES, which are characters 2
                            // to 6.
                            int rlen = Math.Min(7, pars[i].Length);
                            for (int j = 2; j < rlen; j++)
                            {
                                // Digits '1' to '5' become register indexes 0 to 4. For example,
                                // "Pr135" gives Right, {0, 2, 4, -1, -1} and count 3. Unused slots
                                // stay -1.
                                int reg = pars[i][j] - '1';
                                registers[index] = reg;
                                index++;
                            }
                            Pusher p = new Pusher(pd, registers, index);
                            res.AddElement(p);
                        }
                        break;
                }
            }
            return res;
        }

        /// <summary>
        /// Copies the bitmaps from one board item to the other
        /// </summary>
        /// <param name="source">Source board item</param>
        /// <param name="dest">Destination board item</param>
        protected static void CopyBitmaps(BoardItem dest, BoardItem source)
        {
            for (int i = 0; i < ZOOMS; i++)
            {
                // Each bitmap is an independent copy, so rotating the destination leaves the
                // source's pictures unchanged.
                dest.pics[i] = new Bitmap(source.pics[i]);
            }
        }

        /// <summary>
        /// Copies the base data in the BoardItem class from one BoardItem object to another
        /// </summary>
        /// <param name="source">Source object</param>
        /// <param name="dest">Destination object</param>
        protected static void CopyBaseBoardItem(BoardItem dest, BoardItem source)
        {
            // Elements are cloned and the wall is copied through its copy constructor, but the
            // pictures and the map are shared references. passingLasers and highlight are not
            // copied.
            dest.numElements = source.numElements;
            for (int i = 0; i < source.numElements; i++)
            {
                dest.elements[i] = source.elements[i].Clone();
            }
            for (int i = 0; i < ZOOMS; i++)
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
        /// Each non-empty element string is preceded by a newline, so the result is either empty or
        /// ready to append after a tile name. A single static builder, cleared on each call, is
        /// used by all items.
        /// </summary>
        protected string ElementsToString()
        {
            sb.Clear();
            for (int i = 0; i < numElements; i++)
            {
                string elstr = elements[i].ToString();
                if (elstr.Length != 0)
                {
                    sb.Append('\n');
                    sb.Append(elstr);
                }
            }
            return sb.ToString();
        }
    }
}
