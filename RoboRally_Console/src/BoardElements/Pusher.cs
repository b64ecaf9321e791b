using System;
using System.Linq;
using System.Text;
using System.Drawing;

namespace RoboRally
{
    /// <summary>
    /// Class that represents the pusher
    /// </summary>
    public class Pusher : BoardElement
    {
        /// <summary>
        /// Pictures of the pusher in the different zoom modes
        /// </summary>
        private static Bitmap[,] pics;

        /// <summary>
        /// The direction of the pusher
        /// </summary>
        private Direction d;

        /// <summary>
        /// Active phases
        /// </summary>
        private bool[] active = new bool[BoardItem.NUM_CYCLES];

        /// <summary>
        /// Static constructor (loads the pusher pictures)
        /// </summary>
        static Pusher()
        {
            pics = new Bitmap[BoardItem.ZOOMS, 4];

            for (int i = 0; i < BoardItem.ZOOMS; i++)
            {
                // The layout matches the laser pictures: column j is the base picture turned j
                // quarter turns clockwise and is indexed by (int)d.
                pics[i, 0] = new Bitmap("./pusher/" + i + ".png");

                for (int j = 1; j < 4; j++)
                {
                    pics[i, j] = new Bitmap(pics[i, j - 1]);
                    pics[i, j].RotateFlip(RotateFlipType.Rotate90FlipNone);
                }
            }
        }

        /// <summary>
        /// Gets the pusher direction
        /// </summary>
        public Direction Direction
        {
            get
            {
                return d;
            }
        }

        /// <summary>
        /// Indicates if the pusher pushes on the given phase
        /// </summary>
        /// <param name="phase">The phase</param>
        /// <returns>Ture if it pushes</returns>
        public bool IsActive(int phase)
        {
            // phase must be from 0 to NUM_CYCLES - 1; any other value throws
            // IndexOutOfRangeException.
            return active[phase];
        }

        /// <summary>
        /// Constructor for the Pusher class
        /// </summary>
        /// <param name="d">The direction</param>
        /// <param name="activeCycles">The active registers</param>
        /// <param name="numCycles">Number of registers</param>
        public Pusher(Direction d, int[] activeCycles, int numCycles)
        {
            this.d = d;
            // Register numbers outside the active array are skipped without error, and a duplicate
            // just sets the same flag again. An empty array gives a pusher that is never active.
            for (int i = 0; i < activeCycles.Length; i++)
            {
                if (activeCycles[i] >= 0 &&
                    activeCycles[i] < active.Length)
                {
                    active[activeCycles[i]] = true;
                }
            }
        }

        /// <summary>
        /// Constructor for the Pusher class
        /// This is used for cloning the pusher
        /// </summary>
        private Pusher()
        {

        }

        /// <summary>
        /// Draws the pusher to the graphics
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="zoom">Zoom level</param>
        public override void Draw(Graphics g, int zoom)
        {
            switch (d)
            {
                case Direction.Up:
                    g.DrawImage(pics[zoom, 0], 0, Wall.GetWallWidth(zoom));
                    break;
                case Direction.Right:
                    // The quarter-turned picture is as tall as the base picture is wide. This
                    // offset makes its right edge stop one wall width before that height.
                    g.DrawImage(pics[zoom, 1],
                        pics[zoom, 1].Height - pics[zoom, 1].Width
                        - Wall.GetWallWidth(zoom), 0);
                    break;
                case Direction.Down:
                    // Down reuses the sizes of pics[zoom, 1] because the half-turned picture's
                    // height equals that picture's width. The bottom edge therefore also stops one
                    // wall width short.
                    g.DrawImage(pics[zoom, 2],
                        0, pics[zoom, 1].Height - pics[zoom, 1].Width
                        - Wall.GetWallWidth(zoom));
                    break;
                case Direction.Left:
                    g.DrawImage(pics[zoom, 3], Wall.GetWallWidth(zoom), 0);
                    break;
            }
        }

        /// <summary>
        /// Rotates the pusher 90 degrees to clockwise
        /// </summary>
        public override void Rotate90DegClockwise()
        {
            d = (Direction)(((int)d + 1) % 4);
        }

        /// <summary>
        /// Rotates the pusher 90 degrees to counter-clockwise
        /// </summary>
        public override void Rotate90DegCounterClockwise()
        {
            d = (Direction)(((int)d + 3) % 4);
        }

        /// <summary>
        /// Clones the pusher
        /// </summary>
        /// <returns>The clone</returns>
        public override BoardElement Clone()
        {
            Pusher res = new Pusher();
            // The flags are copied into the clone's own array, so the two pushers never share
            // active phases.
            Array.Copy(active, res.active, res.active.Length);
            res.d = d;
            return res;
        }

        /// <summary>
        /// Converts the pusher to string
        /// </summary>
        /// <returns>The string</returns>
        public override string ToString()
        {
            // Lists the active register indices, each followed by a space. With no active
            // registers only the prefix remains.
            StringBuilder sb = new StringBuilder(45);
            sb.Append("Pusher active in registers: ");
            for (int i = 0; i < active.Length; i++)
            {
                if (active[i])
                {
                    sb.Append(i);
                    sb.Append(' ');
                }
            }
            return sb.ToString();
        }
    }
}
