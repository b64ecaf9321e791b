/*
 * Pre-renders, once per zoom level, a yellow-green square with a black number for each of the
 * eight flags and keeps them in a static table. A flag instance holds only its number. Drawing
 * picks the cached bitmap for the given zoom and paints it half transparent. Rotating does
 * nothing, and cloning makes a new flag with the same number.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace RoboRally {
    public class Flag : BoardElement {
        public const int NUM_FLAGS = 8;
        private static Bitmap[,] pics;
        private static ImageAttributes ia;

        static Flag() {
            pics = new Bitmap[BoardItem.ZOOMS, NUM_FLAGS];
            for (int zoom = 0; zoom < BoardItem.ZOOMS; zoom++) {
                int size = BoardItem.GetSizeFromZoom(zoom);
                int wall = Wall.GetWallWidth(zoom);
                // The filled square leaves a wall-width margin on each side; e.g. a 40-pixel tile
                // with 2-pixel walls gives a 36-pixel square and a font size of 21.
                int cellSize = size - wall * 2;
                Font font = new Font(FontFamily.GenericMonospace, cellSize / 2 + 3);
                for (int i = 0; i < NUM_FLAGS; i++) {
                    pics[zoom, i] = new Bitmap(size, size);
                    Graphics g = Graphics.FromImage(pics[zoom, i]);
                    g.FillRectangle(Brushes.GreenYellow, wall, wall, cellSize, cellSize);
                    g.DrawString((i + 1).ToString(), font, Brushes.Black, wall, wall);
                    g.Dispose();
                }
            }
            ColorMatrix cm = new ColorMatrix();
            // A new ColorMatrix is the identity, so setting Matrix33 to 0.5 only halves the alpha
            // channel wherever ia is used in Draw.
            cm.Matrix33 = 0.5f;
            ia = new ImageAttributes();
            ia.SetColorMatrix(cm);
        }

        private int num;
        public int Num {
            get { return num; }
        }

        public Flag(int num) {
            // Numbers outside 1..NUM_FLAGS become 1, which keeps num - 1 a valid column index into
            // pics.
            if (num > 0 && num <= NUM_FLAGS) this.num = num;
            else this.num = 1;
        }

        public override void Draw(Graphics g, int zoom) {
            Bitmap tmp = pics[zoom, num - 1];
            g.DrawImage(tmp, new Rectangle(0, 0, tmp.Width, tmp.Height), 0, 0, tmp.Width, tmp.Height, GraphicsUnit.Pixel, ia);
        }

        public override void Rotate90DegClockwise() { }

        public override void Rotate90DegCounterClockwise() { }

        public override BoardElement Clone() {
            return new Flag(num);
        }

        public override string ToString() {
            return "Flag number " + num.ToString();
        }
    }
}
