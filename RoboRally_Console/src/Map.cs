/*
 * Holds a 36 by 36 map of BoardItem cells, where a null cell means no tile, together with the
 * coordinates of each numbered flag and start position. The BoardField constructor takes each cell
 * from the field and gives it its position and a back-reference to this map. It then copies flag
 * and start coordinates and traces every laser across the map, so the cells a beam crosses record
 * it. HasItem and IsPit treat null cells and off-map coordinates alike, and IsPit reports both as
 * pits, whereas GetItem and the selection methods index the array directly.
 */
using System.Drawing;

namespace RoboRally
{
    public class Map
    {
        #region constants
        public const int SIZE = 36;
        #endregion

        #region Map related ancillary classes

        /// <summary>
        /// Coordinate pair for a placed flag or start position. BE is filled by SetFlag and
        /// SetStartPos and left null by both constructors.
        /// </summary>
        private class BECont
        {
            public int X, Y;
            public BoardElement BE;
            public BECont() { }
            public BECont(BoardElement be, int x, int y)
            {
                X = x;
                Y = y;
                BE = be;
            }
            public bool HasPosition(int x, int y)
            {
                return X == x && Y == y;
            }
        }
        #endregion

        #region Map properties

        /// <summary>
        /// Slot n-1 holds flag n, or null when that flag is not placed.
        /// </summary>
        private BECont[] flags = new BECont[Flag.NUM_FLAGS];
        private BECont[] starts = new BECont[StartPos.NUM_STARTS];
        private int zoom = 5;
        /// <summary>
        /// Zoom in/out factor of current representation
        /// </summary>
        public int Zoom
        {
            get { return zoom; }
            // Values outside 0 to ZOOMS-1 are ignored, leaving the zoom unchanged.
            set { if (value >= 0 && value < BoardItem.ZOOMS) zoom = value; }
        }

        private BoardItem[,] board = new BoardItem[SIZE, SIZE];

        #endregion

        #region constructors
        public Map(BoardField bf)
        {
            for (int i = 0; i < SIZE; i++)
            {
                for (int j = 0; j < SIZE; j++)
                {
                    // Cells for which the field returns null stay null, and IsPit treats them as
                    // pits.
                    board[i, j] = bf.GetItem(i, j);
                    if (board[i, j] != null)
                    {
                        board[i, j].Pos = new Position(i, j);
                        board[i, j].Map = this;
                    }
                }
            }
            int tmpX = 0;
            int tmpY = 0;
            // tmpX and tmpY are shared by every call; their values are used only when the getter
            // returns true.
            for (int i = 0; i < flags.Length; i++)
                if (bf.GetFlag(i+1, ref tmpX, ref tmpY))
                    flags[i] = new BECont(null, tmpX, tmpY);
                else
                    flags[i] = null;
            for (int i = 0; i < starts.Length; i++)
                if (bf.GetStartPos(i+1, ref tmpX, ref tmpY))
                    starts[i] = new BECont(null, tmpX, tmpY);
                else
                    starts[i] = null;
            for (int i = 0; i < SIZE; i++)
            {
                for (int j = 0; j < SIZE; j++)
                {
                    if (board[i, j] != null)
                    {
                        // The beam travels opposite to the laser's own Direction, starting on the
                        // laser's cell, and every cell it enters gets AddPassingLasers with that
                        // direction and damage. It stops after a cell with a wall on its leaving
                        // side (either side of the edge, via HasWall), or when the next cell is
                        // off-map or null. A beam moving right from (4, 7) marks (4, 7), (5, 7)
                        // and onward until a wall or hole.
                        foreach (Laser l in board[i, j].Lasers())
                        {
                            Direction dir = l.Direction.Opposite();
                            Position p = new Position(i, j);
                            BoardItem item;
                            do
                            {
                                item = GetItem(p.X, p.Y);
                                item.AddPassingLasers(dir, l.Damage);
                                if (HasWall(p.X, p.Y, dir)) break;
                                p = dir.GetNextPos(p);
                            } while (HasItem(p.X, p.Y));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Clone constructor
        /// </summary>
        public Map(Map m)
        {
            // Each non-null source cell is replaced by its CloneNB() result and re-pointed to this
            // map. Flag and start coordinates are copied with BE left null, and lasers are not
            // traced again here.
            for (int i = 0; i < SIZE; i++)
            {
                for (int j = 0; j < SIZE; j++)
                {
                    board[i, j] = m.GetItem(i, j);
                    if (board[i, j] != null)
                    {
                        board[i, j] = board[i, j].CloneNB();
                        board[i, j].Map = this;
                    }
                }
            }
            for (int i = 0; i < flags.Length; i++)
                if (m.flags[i] != null)
                    flags[i] = new BECont(null, m.flags[i].X, m.flags[i].Y);
                else
                    flags[i] = null;
            for (int i = 0; i < starts.Length; i++)
                if (m.starts[i] != null)
                    starts[i] = new BECont(null, m.starts[i].X, m.starts[i].Y);
                else
                    starts[i] = null;
        }
        #endregion

        #region picture methods
        /// <summary>
        /// Draw board into the Graphics object parameter.
        /// </summary>
        /// <param name="g">Graphics used to draw board.</param>
        public void Draw(Graphics g)
        {
            for (int i = 0; i < SIZE; i++)
            {
                for (int j = 0; j < SIZE; j++)
                    if(board[i,j]!=null)
                        board[i, j].Draw(g);
            }
        }
        /// <summary>
        /// Draws a single cell. Null cells are skipped, but x or y outside the grid throws.
        /// </summary>
        public void Draw(Graphics g, int x, int y)
        {
            if (board[x, y] != null)
                board[x, y].Draw(g);
        }
        public Bitmap GetPicture()
        {
            // The bitmap side is SIZE times the cell size at the current zoom.
            int size = BoardItem.GetSizeFromZoom(zoom);
            Bitmap b = new Bitmap(SIZE * size, SIZE * size);
            Graphics g = Graphics.FromImage(b);
            Draw(g);
            g.Dispose();
            return b;
        }

        #endregion

        #region conversion methods 

        /// <summary>
        /// Null cells are ignored; out-of-range coordinates throw.
        /// </summary>
        public void SelectItem(int x, int y)
        {
            if (board[x, y] != null)
            {
                board[x, y].Highlight = true;
            }
        }
        public void UnselectItem(int x, int y)
        {
            if (board[x, y] != null)
            {
                board[x, y].Highlight = false;
            }
        }
        /// <param name="x">x of pixel of bitmap</param>
        /// <param name="y">y of pixel of bitmap</param>
        /// <param name="nX">x of map</param>
        /// <param name="nY">y of map</param>
        public void ConvertCoordinateBitmapToMap(int x, int y, out int nX, out int nY)
        {
            // Integer division by the cell size at the current zoom: with a cell size of 20, pixel
            // (45, 19) maps to cell (2, 0). The result is not clamped, so pixels beyond the bitmap
            // give indices outside the map.
            int size = BoardItem.GetSizeFromZoom(zoom);
            nX = x / size;
            nY = y / size;
        }


        #endregion

        #region BoardElement manipulation methods

        /// <summary>
        /// Removes flag with specified number
        /// </summary>
        /// <param name="num">number of the flag</param>
        public void RemoveFlag(int num)
        {
            // num is 1-based. The flag element is removed from its cell before the slot is
            // cleared.
            int i = num - 1;
            if (flags[i] != null)
            {
                board[flags[i].X, flags[i].Y].RemoveFlag();
                flags[i] = null;
            }
        }
        public void RemoveFlagFrom(int x, int y)
        {
            // Removes only the first flag found at (x, y).
            for (int i = 0; i < flags.Length; i++)
                if (flags[i] != null && flags[i].X == x && flags[i].Y == y)
                {
                    RemoveFlag(i + 1);
                    return;
                }
        }
        public void RemoveStartPos(int num)
        {
            int i = num - 1;
            if (starts[i] != null)
            {
                board[starts[i].X, starts[i].Y].RemoveStartPos();
                starts[i] = null;
            }
        }
        public void RemoveStartPosFrom(int x, int y)
        {
            // Removes only the first start position found at (x, y).
            for (int i = 0; i < starts.Length; i++)
                if (starts[i] != null && starts[i].X == x && starts[i].Y == y)
                {
                    RemoveStartPos(i + 1);
                    return;
                }
        }
        public void SetFlag(int num, int x, int y)
        {
            // Any earlier placement of this number is removed first. If the target cell is null,
            // the flag ends up not placed at all.
            RemoveFlag(num);
            if (board[x, y] != null)
            {
                Flag f = new Flag(num);
                flags[num - 1] = new BECont(f, x, y);

                board[x, y].AddElement(f);
            }
        }
        /// <summary>
        /// Same rules as SetFlag, for start positions.
        /// </summary>
        public void SetStartPos(int num, int x, int y)
        {
            RemoveStartPos(num);
            if (board[x, y] != null)
            {
                StartPos s = new StartPos(num);
                starts[num - 1] = new BECont(s, x, y);
                board[x, y].AddElement(s);
            }
        }
        
        #endregion

        #region map data collectors
        /// <summary>
        /// x and y are written only when the flag is placed.
        /// </summary>
        public bool GetFlag(int num, ref int x, ref int y)
        {
            int i = num - 1;
            if (flags[i] == null) return false;
            x = flags[i].X;
            y = flags[i].Y;
            return true;
        }
        public bool GetStartPos(int num, ref int x, ref int y)
        {
            int i = num - 1;
            if (starts[i] == null) return false;
            x = starts[i].X;
            y = starts[i].Y;
            return true;
        }
        /// <summary>
        /// Bounds-checked, unlike GetItem.
        /// </summary>
        public bool HasItem(int x, int y)
        {
            return x >= 0 && y >= 0 && x < SIZE && y < SIZE && board[x, y] != null;
        }
        public bool HasFlag(int x, int y)
        {
            for (int i = 0; i < flags.Length; i++)
                if (flags[i] != null && flags[i].X == x && flags[i].Y == y)
                    return true;
            return false;
        }
        public bool HasStartPos(int x, int y)
        {
            for (int i = 0; i < starts.Length; i++)
                if (starts[i] != null && starts[i].X == x && starts[i].Y == y)
                    return true;
            return false;
        }
        public bool IsPit(int x, int y)
        {
            // Off-map coordinates, null cells and cells whose exact type is BottomlessPit count as
            // pits. A subclass of BottomlessPit would not match the GetType comparison.
            return x < 0 || y < 0 || x >= SIZE || y >= SIZE || board[x, y] == null || board[x,y].GetType() == typeof(BottomlessPit);
        }
        public bool HasWall(int x, int y, Direction dir)
        {
            // A wall between two cells may be stored on either one, so both are checked. Going
            // Right from (3, 3) checks the Right side of (3, 3) and the Left side of (4, 3).
            Position p = dir.GetNextPos(new Position(x,y));
            return (HasItem(x, y) && board[x, y].HasWall(dir)) || (HasItem(p.X,p.Y) && board[p.X, p.Y].HasWall(dir.Opposite()));
        }
        /// <summary>
        /// Returns the stored item itself, which may be null, with no bounds check.
        /// </summary>
        public BoardItem GetItem(int x, int y)
        {
            return board[x, y];
        }

        /// <summary>
        /// Matches only the exact RepairSite type; hammer is set from AddsShield only when true is
        /// returned.
        /// </summary>
        public bool IsRepairSite(int x, int y, ref bool hammer)
        {
            if (HasItem(x, y) && board[x, y].GetType() == typeof(RepairSite))
            {
                RepairSite rs = (RepairSite)board[x, y];
                hammer = rs.AddsShield;
                return true;
            }
            else
                return false;
        }
        #endregion
    }
}
