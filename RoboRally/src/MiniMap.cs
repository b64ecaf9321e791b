/*
 * Draws a scaled view of the whole map for the attached MapViewer: a grid of boards, each playing
 * robot as a coloured tile, and a rectangle for the part the viewer shows. Clicking or dragging on
 * it sends the matching point to the viewer as its target. Scale factors are recomputed whenever
 * the control is resized or the viewer reports a map change, and painting and mouse handling use
 * them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace RoboRally
{
    class MiniMap : Control
    {
        private MapViewer mapViewer;
        /// <summary>
        /// Convert viewer image pixels to minimap pixels; mouse positions are divided by them to go
        /// back.
        /// </summary>
        private float xMult, yMult;
        /// <summary>
        /// Minimap pixels per map tile.
        /// </summary>
        private float xItemSize, yItemSize;
        /// <summary>
        /// Pixel step between board grid lines.
        /// </summary>
        private int xBoardSize, yBoardSize;

        public MiniMap() : base()
        {
            MapViewer = null;
            Size = new Size(231, 231);
            OnSizeChanged(new EventArgs());
            BackColor = Color.DarkGray;
            ForeColor = Color.White;
            DoubleBuffered = true;

            AllowDrop = true;
        }

        /// <summary>
        /// Moves the MapChanged subscription from the old viewer to the new one, so only the
        /// current viewer triggers recalculation.
        /// </summary>
        public MapViewer MapViewer
        {
            get
            {
                return mapViewer;
            }
            set
            {
                if (mapViewer != null)
                {
                    mapViewer.MapChanged -= mapChanged;
                }
                mapViewer = value;
                OnSizeChanged(new EventArgs());
                if (mapViewer != null)
                {
                    mapViewer.MapChanged += new MapViewer.MapChangedEvent(mapChanged);
                }
            }
        }
        private void mapChanged()
        {
            OnSizeChanged(new EventArgs());
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;

            g.FillRectangle(new SolidBrush(BackColor), e.ClipRectangle);

            if (MapViewer != null)
            {
                Pen pen = new Pen(ForeColor);
                g.DrawRectangle(pen, 0, 0, Size.Width - 1, Size.Height - 1);

                // Lines fall on the last pixel of each board; if xBoardSize is 77 they are at 76,
                // 153 and 230.
                for (int i = xBoardSize - 1; i < Size.Width; i += xBoardSize)
                {
                    g.DrawLine(pen, i, 0, i, Size.Height);
                }
                for (int i = yBoardSize - 1; i < Size.Height; i += yBoardSize)
                {
                    g.DrawLine(pen, 0, i, Size.Width, i);
                }
                List<Robot> l = MapViewer.GameCore.PlayingRobots;
                for (int i = 0; i < l.Count; i++)
                {
                    Position p = l[i].RobotPosition;
                    // A robot is drawn at its tile position times the tile size.
                    int x = (int)(xItemSize * p.X);
                    int y = (int)(yItemSize * p.Y);
                    g.FillRectangle(new SolidBrush(l[i].GetColor()), x, y, (int)xItemSize, (int)yItemSize);
                }

                Point pnt = mapViewer.ImagePosition;
                Size s = mapViewer.ClientSize;

                // The viewer's visible area scaled into minimap pixels.
                pnt.X = (int)(pnt.X * xMult);
                pnt.Y = (int)(pnt.Y * yMult);
                s.Width = (int)(s.Width * xMult);
                s.Height = (int)(s.Height * yMult);
                g.DrawRectangle(pen, pnt.X, pnt.Y, s.Width, s.Height);
            }
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (MapViewer != null)
            {
                // SIZE * BOARD_SIZE tiles are spread over the full width and height.
                xItemSize = (float)Width / (BoardField.SIZE * BoardItem.BOARD_SIZE);
                yItemSize = (float)Height / (BoardField.SIZE * BoardItem.BOARD_SIZE);
                Point p = mapViewer.ShownSize;
                // The viewer's ShownSize is scaled onto this control's size.
                xMult = (float)Width / p.X;
                yMult = (float)Height / p.Y;
                xBoardSize = (int)(xItemSize * BoardItem.BOARD_SIZE);
                yBoardSize = (int)(yItemSize * BoardItem.BOARD_SIZE);
            }
            Invalidate();
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (MapViewer != null)
            {
                // After retargeting, a drag is started with this control as its data, so
                // OnDragOver keeps moving the view while the button is held.
                mapViewer.TargetPoint(new Position((int)(e.X / xMult), (int)(e.Y / yMult)));
            // Do complete redraw
                mapViewer.InvalidateImmediately();
                Refresh();
                DoDragDrop(this, DragDropEffects.Move);
            }
        }
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            // Only drags started by a MiniMap are followed; drag coordinates are in screen space,
            // hence PointToClient.
            if (MapViewer != null && drgevent.Data.GetDataPresent(typeof(MiniMap)))
            {
                Point p = PointToClient(new Point(drgevent.X, drgevent.Y));
                drgevent.Effect = DragDropEffects.Move;
                mapViewer.TargetPoint(new Position((int)(p.X / xMult), (int)(p.Y / yMult)));
            // Complete redraw
                mapViewer.Invalidate();
                Invalidate();
            }
        }
    }
}
