/*
 * Pre-renders, once per zoom level, a black circle with a centered number for each of the eight
 * start positions and caches them statically. An instance keeps only its number, clamped to
 * 1..NUM_STARTS, and draws the cached bitmap for the zoom at the graphics origin. Rotation does
 * nothing, and ToString returns an empty string.
 */
using System.Drawing;

namespace RoboRally {
    public class StartPos : BoardElement {
        public const int NUM_STARTS = 8;
        private static Bitmap[,] pics;

        static StartPos() {
            pics = new Bitmap[BoardItem.ZOOMS, NUM_STARTS];
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
            for (int zoom = 0; zoom < BoardItem.ZOOMS; zoom++) {
                int size = BoardItem.GetSizeFromZoom(zoom);
                // The circle is inset by zoom pixels on each side and its pen is 2 * zoom + 1
                // wide, so the ring thickens with zoom; at zoom 0 it is a one-pixel line spanning
                // the whole tile.
                int cellSize = size - 2 * zoom;
                int halfSize = (size / 2) + 1;
                Font font = new Font(FontFamily.GenericMonospace, cellSize / 2);
                for (int i = 0; i < NUM_STARTS; i++) {
                    pics[zoom, i] = new Bitmap(size, size);
                    Graphics g = Graphics.FromImage(pics[zoom, i]);
                    g.DrawEllipse(new Pen(Brushes.Black, 2 * zoom + 1), zoom, zoom, cellSize - 1, cellSize - 1);
                    // sf centers the text on both axes around (halfSize, halfSize), one pixel
                    // right of and below the tile midpoint.
                    g.DrawString((i + 1).ToString(), font, Brushes.Black, halfSize, halfSize, sf);
                    g.Dispose();
                }
            }
        }

        private int num;
        public int Num { get { return num; } }

        public StartPos(int num) {
            if (num > 0 && num <= NUM_STARTS) this.num = num;
            else this.num = 1;
        }

        public override void Draw(Graphics g, int zoom) {
            g.DrawImage(pics[zoom, num-1], 0, 0);
        }

        public override void Rotate90DegClockwise() { }

        public override void Rotate90DegCounterClockwise() { }

        public override BoardElement Clone() {
            return new StartPos(num);
        }

        public override string ToString() {
            return "";
        }
    }
}
