using System.Linq;
using System.Drawing;

namespace RoboRally
{
    /// <summary>
    /// Class that represents the laser on the board
    /// </summary>
    public class Laser : BoardElement
    {
        /// <summary>
        /// Maximum laser count
        /// </summary>
        private const int MAX_LASERS = 3;

        /// <summary>
        /// Pictures of the lasers in different modes
        /// </summary>
        private static Bitmap[,] pics;

        /// <summary>
        /// Direction of the laser
        /// </summary>
        private Direction d;

        /// <summary>
        /// Number of lasers (from 1 to 3)
        /// </summary>
        private int count;

        /// <summary>
        /// Static constructor (Loads the pictures)
        /// </summary>
        static Laser()
        {
            // Column j holds the base picture turned j quarter turns clockwise. Draw picks the
            // column by (int)d, so this order must match the Direction values.
            pics = new Bitmap[BoardItem.ZOOMS, 4];

            for (int i = 0; i < BoardItem.ZOOMS; i++)
            {
                pics[i, 0] = new Bitmap("./laser/" + i + ".png");

                for (int j = 1; j < 4; j++)
                {
                    // The copy comes before the rotation because RotateFlip changes a bitmap in
                    // place and would otherwise also turn the previous entry.
                    pics[i, j] = new Bitmap(pics[i, j - 1]);
                    pics[i, j].RotateFlip(RotateFlipType.Rotate90FlipNone);
                }
            }
        }

        /// <summary>
        /// Gets the direction of the laser
        /// </summary>
        public Direction Direction
        {
            get
            {
                return d;
            }
        }

        /// <summary>
        /// Gets the damage (number of lasers)
        /// </summary>
        public int Damage
        {
            get
            {
                return count;
            }
        }

        /// <summary>
        /// Constructor for the Laser class
        /// </summary>
        /// <param name="d">Direction</param>
        /// <param name="count">Number of lasers</param>
        public Laser(Direction d, int count)
        {
            this.d = d;
            // Counts outside 1..MAX_LASERS fall back to a single laser instead of being clamped,
            // so 0 and 5 both give 1.
            if (count <= 0 || count > MAX_LASERS)
                count = 1;
            this.count = count;
        }

        /// <summary>
        /// Constructor for the laser
        /// This is used for cloning
        /// </summary>
        private Laser()
        {
        }
        
        /// <summary>
        /// Draws the laser to the graphics
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="zoom">Zoom level</param>
        public override void Draw(Graphics g, int zoom)
        {
            // f and t define the horizontal and vertical step between lasers
            int x = 0;
            int y = 0;
            int f = 0;
            int t = 0;

            // fs - the size of the tile
            int fs = BoardItem.GetSizeFromZoom(zoom);

            // Get the wall width
            int w = Wall.GetWallWidth(zoom);

            // dist - distance between lasers
            int dist = fs / (count + 1);

            // ph - picture height (for fast calculation)
            int ph = pics[zoom, 0].Height;

            // pw - picture width (for fast calculation)
            int pw = pics[zoom, 0].Width;

            switch (d)
            {
                case Direction.Up:
                    // The beams split the edge into count + 1 equal gaps. For a tile 60 pixels
                    // wide with two beams, dist is 20 and the beam centres sit at 20 and 40.
                    x = dist - pw / 2;
                    f = dist;
                    y = w;
                    t = 0;
                    break;
                case Direction.Right:
                    // A quarter-turned picture is ph wide and pw tall, so Right and Left use ph
                    // for the wall inset and pw for centring.
                    x = fs - w - ph;
                    f = 0;
                    y = dist - pw / 2;
                    t = dist;
                    break;
                case Direction.Down:
                    x = dist - pw / 2;
                    f = dist;
                    y = fs - w - ph;
                    t = 0;
                    break;
                case Direction.Left:
                    x = w;
                    f = 0;
                    y = dist - pw / 2;
                    t = dist;
                    break;
            }

            // Each further beam moves by (f, t): horizontal rows step in x, vertical rows step in
            // y.
            for (int i = 0; i < count; i++)
            {
                g.DrawImage(pics[zoom, (int)d], x, y);
                x += f;
                y += t;
            }
        }

        /// <summary>
        /// Rotates the laser 90 degrees to clockwise
        /// </summary>
        public override void Rotate90DegClockwise()
        {
            d = (Direction)(((int)d + 1) % 4);
        }

        /// <summary>
        /// Rotates the laser 90 degrees to counter-clockwise
        /// </summary>
        public override void Rotate90DegCounterClockwise()
        {
            // Adding 3 instead of subtracting 1 keeps the value non-negative, so Up (0) becomes 3.
            d = (Direction)(((int)d + 3) % 4);
        }

        /// <summary>
        /// Clones the laser
        /// </summary>
        /// <returns>The clone</returns>
        public override BoardElement Clone()
        {
            // The pictures are static and shared, so only the direction and the count need
            // copying.
            return new Laser() { d = this.d, count = this.count };
        }

        /// <summary>
        /// Converts the laser to string
        /// </summary>
        /// <returns>Empty string</returns>
        public override string ToString()
        {
            return "";
        }
    }
}
