/*
 * A control that shows a window onto the top-left ShownSize part of an image inside a border
 * barWidth pixels wide. Black marks on the white border act as scroll bars. Dragging with the left
 * button, resizing, changing ShownSize and TargetPoint all go through the ImagePosition setter.
 * That setter clamps the position and raises ImagePositionChanged only when the position really
 * moves. OnPaint reads the same fields to draw the marks and the visible part of the image.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RoboRally
{
    /// <summary>
    /// Shows a part of a large image. Bars on all four edges show which part;
    /// the user scrolls by dragging the picture.
    /// </summary>
    class PictureViewer : Control
    {
        public delegate void ImagePositionChangedEvent(Point imgPos);
        public event ImagePositionChangedEvent ImagePositionChanged;

        private Image image = null;
        private Point imagePosition = new Point(0, 0);
        private Point shownSize = new Point(0, 0);
        private int barWidth = 5;
        private Brush sbBrush = Brushes.Black;
        private Brush sbBackBrush = Brushes.White;
        private bool dragging = false;
        private Point dragPoint;

        public PictureViewer()
        {
            DoubleBuffered = true;
            BackColor = Color.Gray;
        }

        public Image Image
        {
            get { return image; }
            set { image = value; Invalidate(); }
        }

        public int BarWidth
        {
            get { return barWidth; }
            set { barWidth = value; Invalidate(); }
        }

        /// <summary>
        /// The part of the image (from its top-left corner) that holds the picture.
        /// </summary>
        public Point ShownSize
        {
            get { return shownSize; }
            // Reassigning the current position re-clamps it against the new size.
            set { shownSize = value; ImagePosition = imagePosition; Invalidate(); }
        }

        /// <summary>
        /// Image pixel shown at the top-left corner of the picture area.
        /// </summary>
        public Point ImagePosition
        {
            get { return imagePosition; }
            set
            {
                Size area = PictureArea();
                // The upper bound is shownSize minus the visible width. With shownSize.X 1000 and
                // an area 300 wide, x stays within 0 to 700, so 900 becomes 700 and -50 becomes 0.
                // When shownSize is smaller than the area, Max forces 0.
                int x = System.Math.Max(0, System.Math.Min(value.X, shownSize.X - area.Width));
                int y = System.Math.Max(0, System.Math.Min(value.Y, shownSize.Y - area.Height));
                Point p = new Point(x, y);
                // Listeners hear only real moves, but the control repaints every time.
                if (p != imagePosition)
                {
                    imagePosition = p;
                    if (ImagePositionChanged != null) ImagePositionChanged(imagePosition);
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Centres the view on the image pixel p.
        /// </summary>
        public void TargetPoint(Position p)
        {
            Size area = PictureArea();
            // With an area of 300 by 200 and p at (500, 400), the request is (350, 300), which the
            // setter then clamps.
            ImagePosition = new Point(p.X - area.Width / 2, p.Y - area.Height / 2);
        }

        private Size PictureArea()
        {
            // Client size less one bar on each side, never negative for a tiny control.
            return new Size(System.Math.Max(0, ClientSize.Width - 2 * barWidth), System.Math.Max(0, ClientSize.Height - 2 * barWidth));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            int w = ClientSize.Width, h = ClientSize.Height;
            Size area = PictureArea();
            g.FillRectangle(sbBackBrush, 0, 0, w, barWidth);
            g.FillRectangle(sbBackBrush, 0, h - barWidth, w, barWidth);
            g.FillRectangle(sbBackBrush, 0, 0, barWidth, h);
            g.FillRectangle(sbBackBrush, w - barWidth, 0, barWidth, h);
            if (shownSize.X > 0 && shownSize.Y > 0)
            {
                // Mark offset and length are proportional to position and visible share, in
                // integer arithmetic. With area 300, shownSize.X 1000 and position 700, sbX is 210
                // and sbWidth is 90, so the mark ends at the track's end.
                int sbX = area.Width * imagePosition.X / shownSize.X, sbWidth = System.Math.Min(area.Width, area.Width * area.Width / shownSize.X);
                int sbY = area.Height * imagePosition.Y / shownSize.Y, sbHeight = System.Math.Min(area.Height, area.Height * area.Height / shownSize.Y);
                g.FillRectangle(sbBrush, sbX + barWidth, 0, sbWidth, barWidth);
                g.FillRectangle(sbBrush, sbX + barWidth, h - barWidth, sbWidth, barWidth);
                g.FillRectangle(sbBrush, 0, sbY + barWidth, barWidth, sbHeight);
                g.FillRectangle(sbBrush, w - barWidth, sbY + barWidth, barWidth, sbHeight);
            }
            if (image != null)
            {
                // The copy is cut to what remains of ShownSize, so image pixels beyond it are
                // never drawn, and gray shows when the shown part is smaller than the area.
                int iw = System.Math.Min(area.Width, shownSize.X - imagePosition.X);
                int ih = System.Math.Min(area.Height, shownSize.Y - imagePosition.Y);
                if (iw > 0 && ih > 0)
                    g.DrawImage(image, new Rectangle(barWidth, barWidth, iw, ih),
                        new Rectangle(imagePosition.X, imagePosition.Y, iw, ih), GraphicsUnit.Pixel);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                dragging = true;
                dragPoint = e.Location;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragging)
            {
                // Moving the mouse 10 pixels left raises the position by 10, so the picture
                // follows the pointer. dragPoint is reset each move so deltas do not add up twice.
                ImagePosition = new Point(imagePosition.X + dragPoint.X - e.X, imagePosition.Y + dragPoint.Y - e.Y);
                dragPoint = e.Location;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Releasing any button ends a drag.
            dragging = false;
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            // A resize changes the picture area, so the position is clamped again.
            ImagePosition = imagePosition;
        }
    }
}
