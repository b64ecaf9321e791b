using System;
using System.Linq;
using System.Drawing;

namespace RoboRally
{
    /// <summary>
    /// Class that represents the wall of the board tiles
    /// </summary>
    public class Wall
    {
        /// <summary>
        /// Picture of all walls on the board
        /// Index: Zoom level, direction
        /// </summary>
        private static Bitmap[,] straight;

        /// <summary>
        /// Picture of all corneres of the walls on the board
        /// Index: zoom level, direction
        /// </summary>
        private static Bitmap[,] corner;

        /// <summary>
        /// Widths of the wall pictures in the different zoom modes
        /// </summary>
        private static int[] wallWidth;

        /// <summary>
        /// Determines the presence of the wall in the different directions
        /// </summary>
        private bool[] wall = new bool[4];
        
        /// <summary>
        /// Wall pictures in different zoom modes
        /// </summary>
        private Bitmap[] pics = new Bitmap[BoardItem.ZOOMS];

        /// <summary>
        /// Grpahics for drawing the pictures,
        /// One grpahics for every zoom mode
        /// </summary>
        private Graphics[] g = new Graphics[BoardItem.ZOOMS];

        /// <summary>
        /// Static constructor, initialize the walls
        /// </summary>
        static Wall()
        {
            straight = new Bitmap[BoardItem.ZOOMS, 4];
            corner = new Bitmap[BoardItem.ZOOMS, 4];
            // There is one width per zoom level. The array needs at least BoardItem.ZOOMS entries,
            // or GetWallWidth and the drawing code index out of range.
            wallWidth = new int[] { 3, 6, 9, 12, 15, 18 };

            for (int i = 0; i < BoardItem.ZOOMS; i++)
            {
                straight[i, 0] = new Bitmap("./wall/straight/" + i + ".png");
                corner[i, 0] = new Bitmap("./wall/corner/" + i + ".png");

                for (int j = 1; j < 4; j++)
                {
                    // Each column is the previous one turned a quarter clockwise on a copy, so
                    // column j serves side (Direction)j.
                    straight[i, j] = new Bitmap(straight[i, j - 1]);
                    straight[i, j].RotateFlip(RotateFlipType.Rotate90FlipNone);

                    corner[i, j] = new Bitmap(corner[i, j - 1]);
                    corner[i, j].RotateFlip(RotateFlipType.Rotate90FlipNone);
                }
            }
        }

        /// <summary>
        /// Returns the size of a wall for the given zoom mode
        /// </summary>
        /// <param name="zoom">The zoom mode</param>
        /// <returns>The size of the wall</returns>
        public static int GetWallWidth(int zoom)
        {
            return wallWidth[zoom];
        }

        /// <summary>
        /// Draws a wall from the given direction
        /// </summary>
        /// <param name="d">Direction</param>
        private void DrawWall(Direction d)
        {
            for (int i = 0; i < BoardItem.ZOOMS; i++)
                switch (d)
                {
                    case Direction.Up:
                        g[i].DrawImage(straight[i, 0], 0, 0);
                        break;
                    case Direction.Right:
                        // Right and Down strips are shifted so they end at the tile edge; Up and
                        // Left strips start at the origin.
                        g[i].DrawImage(straight[i, 1],
                            BoardItem.GetSizeFromZoom(i) - wallWidth[i], 0);
                        break;
                    case Direction.Down:
                        g[i].DrawImage(straight[i, 2],
                            0, BoardItem.GetSizeFromZoom(i) - wallWidth[i]);
                        break;
                    case Direction.Left:
                        g[i].DrawImage(straight[i, 3], 0, 0);
                        break;
                }
        }

        /// <summary>
        /// Draws a wall corner from the given direction
        /// </summary>
        /// <param name="d">Direction</param>
        private void DrawCorner(Direction d)
        {
            for (int i = 0; i < BoardItem.ZOOMS; i++)
                switch (d)
                {
                    // Corner i sits where side i meets the next side clockwise: Up at top-right,
                    // Right at bottom-right, Down at bottom-left, Left at top-left.
                    case Direction.Up:
                        g[i].DrawImage(corner[i, 0],
                            BoardItem.GetSizeFromZoom(i) - wallWidth[i], 0);
                        break;
                    case Direction.Right:
                        g[i].DrawImage(corner[i, 1],
                            BoardItem.GetSizeFromZoom(i) - wallWidth[i],
                            BoardItem.GetSizeFromZoom(i) - wallWidth[i]);
                        break;
                    case Direction.Down:
                        g[i].DrawImage(corner[i, 2],
                            0, BoardItem.GetSizeFromZoom(i) - wallWidth[i]);
                        break;
                    case Direction.Left:
                        g[i].DrawImage(corner[i, 3], 0, 0);
                        break;
                }
        }

        /// <summary>
        /// Constructor of the Wall class
        /// </summary>
        /// <param name="param">
        /// The parameter for the wall
        /// Characters: (lowercase)
        /// - u: Up
        /// - r: Right
        /// - d: Down
        /// - l: Left
        /// </param>
        public Wall(string param)
        {
            int size;
            for (int i = 0; i < BoardItem.ZOOMS; i++)
            {
                size = BoardItem.GetSizeFromZoom(i);
                pics[i] = new Bitmap(size, size);
                g[i] = Graphics.FromImage(pics[i]);
            }

            for (int i = 0; i < 4; i++)
                wall[i] = false;

            // Only lowercase u, r, d and l count. Other characters are ignored and repeats change
            // nothing, so an empty string gives a tile with no walls.
            for (int i = 0; i < param.Length; i++)
                switch (param[i])
                {
                    case 'u': 
                        wall[0] = true;
                        break;
                    case 'r':
                        wall[1] = true;
                        break;
                    case 'd':
                        wall[2] = true;
                        break;
                    case 'l':
                        wall[3] = true;
                        break;
                }

            // Walls are drawn before corners so each corner paints over the ends of the two strips
            // it joins.
            for (int i = 0; i < 4; i++)
                if (wall[i])
                    DrawWall((Direction)i);

            // A corner needs walls on side i and on the next side clockwise. For example, "ur"
            // gets a top-right corner, while "ud" gets no corner.
            for (int i = 0; i < 4; i++)
                if (wall[i] && wall[(i + 1) % 4])
                    DrawCorner((Direction)i);

            // The drawing contexts are needed only here. The finished pictures are kept and later
            // turned in place by the rotate methods.
            for (int i = 0; i < BoardItem.ZOOMS; i++)
                g[i].Dispose();
        }

        /// <summary>
        /// Constuctor of the Wall class
        /// Used for cloning
        /// </summary>
        /// <param name="w">The wall to clone</param>
        public Wall(Wall w)
        {
            // The copy gets its own bitmaps, so rotating it leaves the source unchanged. Its
            // drawing contexts stay unset because only the string constructor uses them.
            for (int i = 0; i < 4; i++)
                wall[i] = w.wall[i];
            for (int i = 0; i < BoardItem.ZOOMS; i++)
                pics[i] = new Bitmap(w.pics[i]);
        }

        /// <summary>
        /// Checks is there is a wall on the Up side
        /// </summary>
        /// <returns>True if yes</returns>
        public bool IsUp()
        {
            return wall[0];
        }

        /// <summary>
        /// Checks is there is a wall on the Right side
        /// </summary>
        /// <returns>True if yes</returns>
        public bool IsRight()
        {
            return wall[1];
        }

        /// <summary>
        /// Checks is there is a wall on the Down side
        /// </summary>
        /// <returns>True if yes</returns>
        public bool IsDown()
        {
            return wall[2];
        }

        /// <summary>
        /// Checks is there is a wall on the Left side
        /// </summary>
        /// <returns>True if yes</returns>
        public bool IsLeft()
        {
            return wall[3];
        }

        /// <summary>
        /// Checks is there is a wall on the given side
        /// </summary>
        /// <returns>True if yes</returns>
        public bool IsIn(Direction d)
        {
            // wall[i] belongs to side (Direction)i, which is how u, r, d and l map to indices 0 to
            // 3.
            return wall[(int)d];
        }

        /// <summary>
        /// Draws the wall to the graphics
        /// </summary>
        /// <param name="g">The grphics to draw to</param>
        /// <param name="zoom">The zoom level</param>
        public void Draw(Graphics g, int zoom)
        {
            g.DrawImage(pics[zoom], 0, 0);
        }

        /// <summary>
        /// Rotates the wall 90 degrees clockwise
        /// </summary>
        public void Rotate90DegClockwise()
        {
            int i = 0;
            // Pictures and flags must turn together. A clockwise turn moves each side to the next
            // index, so a wall on Up moves to Right and Left wraps round to Up.
            for (; i < BoardItem.ZOOMS; i++)
                pics[i].RotateFlip(RotateFlipType.Rotate90FlipNone);

            bool temp = wall[3];
            for (i = 2; i >= 0; i--)
            {
                wall[i + 1] = wall[i];
            }
            wall[0] = temp;
        }

        /// <summary>
        /// Rotates the wall 90 degrees counter-clockwise
        /// </summary>
        public void Rotate90DegCounterClockwise()
        {
            int i = 0;
            // This is the reverse shift: Right moves to Up, and Up wraps round to Left.
            for (; i < BoardItem.ZOOMS; i++)
                pics[i].RotateFlip(RotateFlipType.Rotate270FlipNone);

            bool temp = wall[0];
            for (i = 0; i < 3; i++)
            {
                wall[i] = wall[i + 1];
            }
            wall[3] = temp;
        }
    }
}
