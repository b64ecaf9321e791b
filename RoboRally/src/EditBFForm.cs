/*
 * Shows a board field at zoom 2 and lets the user place numbered flags and start positions on it
 * by drag and drop. The constructor builds one palette box per flag and per start; dragging one
 * sends its Flag or StartPos object to pictureBox1. DragOver highlights a valid target cell and
 * DragDrop stores the item in the working map. Left-dragging the board itself pans a scrolled view
 * of the pre-rendered picture pic, which ReDraw copies into the canvas. Edits reach the BF
 * property only when OK is clicked, so BF must be set before the form loads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RoboRally
{
    public partial class EditBFForm : Form
    {
        private Map map = null;
        private Bitmap pic = null;
        /// <summary>
        /// Scroll offset of the view's top-left corner inside pic; xMax and yMax are the largest
        /// offsets allowed, worked out in EditBFForm_Resize.
        /// </summary>
        private int xPos = 0, yPos = 0, xMax, yMax;
        /// <summary>
        /// Size and offset, in pixels, of the black scrollbar thumbs that ReDraw paints in the
        /// margins.
        /// </summary>
        private int sbHeight, sbWidth, sbX, sbY;
        /// <summary>
        /// Last cursor position during a pan drag, in screen coordinates as DragEventArgs reports
        /// them.
        /// </summary>
        private int ddX, ddY;
        /// <summary>
        /// Width of the white scrollbar strips on each edge of the canvas; every bitmap coordinate
        /// is offset by it.
        /// </summary>
        private int margin = 5;
        private Brush sbBrush = Brushes.Black;
        private Brush sbBackBrush = Brushes.White;
        /// <summary>
        /// Cell highlighted as the current drop target; sX is set to -1 after the highlight is
        /// cleared.
        /// </summary>
        private int sX = -1, sY = 0;
        /// <summary>
        /// Cell under the last right-click, used by the two context menu handlers.
        /// </summary>
        private int rcX, rcY;
        private BoardField bf = null;
        private PictureBox[] flagBoxes = new PictureBox[Flag.NUM_FLAGS], startBoxes = new PictureBox[StartPos.NUM_STARTS];

        public EditBFForm()
        {
            InitializeComponent();

            // Pixel size of a single cell at zoom 2; it sizes the palette icons and their vertical
            // spacing.
            int zoom = BoardItem.GetSizeFromZoom(2);

            // The canvas holds the whole board plus a margin on each side.
            int dim = zoom * Map.SIZE + 2 * margin;
            pictureBox1.Image = new Bitmap(dim, dim);
            pictureBox1.AllowDrop = true;

            for (int i = 0; i < flagBoxes.Length; i++)
            {
                Bitmap bm = new Bitmap(zoom, zoom);
                Flag flg = new Flag(i + 1);
                Graphics gr = Graphics.FromImage(bm);
                flg.Draw(gr, 2);
                gr.Dispose();
                flagBoxes[i] = new PictureBox();
                flagBoxes[i].Parent = this;
                flagBoxes[i].ClientSize = new Size(zoom, zoom);
                flagBoxes[i].Tag = flg;
                flagBoxes[i].Image = bm;
                flagBoxes[i].MouseDown += new MouseEventHandler(EditBFForm_MouseDown);
                flagBoxes[i].Left = Width - 150;
                flagBoxes[i].Top = 20 + i * zoom;
            }
            for (int i = 0; i < startBoxes.Length; i++)
            {
                Bitmap bm = new Bitmap(zoom, zoom);
                StartPos sp = new StartPos(i + 1);
                Graphics gr = Graphics.FromImage(bm);
                sp.Draw(gr, 2);
                gr.Dispose();
                startBoxes[i] = new PictureBox();
                startBoxes[i].Parent = this;
                startBoxes[i].ClientSize = new Size(zoom, zoom);
                startBoxes[i].Tag = sp;
                startBoxes[i].Image = bm;
                startBoxes[i].MouseDown += new MouseEventHandler(EditBFForm_MouseDown);
                startBoxes[i].Left = Width - 75;
                startBoxes[i].Top = 20 + i * zoom;
            }
        }

        private void EditBFForm_MouseDown(object sender, MouseEventArgs e)
        {
            // The Tag holds the Flag or StartPos drawn in that box, so the drop target can read
            // its type and number.
            this.DoDragDrop(((PictureBox)sender).Tag, DragDropEffects.Move);
        }

        public BoardField BF
        {
            get
            {
                return bf;
            }
            set
            {
                bf = value;
            }
        }

        /// <summary>
        /// Copies every flag and start number from the working map into bf and removes the numbers
        /// the map no longer has.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            int x = 0, y = 0;
            for (int i = 0; i < Flag.NUM_FLAGS; i++)
                if (map.GetFlag(i + 1, ref x, ref y))
                    bf.SetFlag(i + 1, x, y);
                else
                    bf.RemoveFlag(i + 1);
            for (int i = 0; i < StartPos.NUM_STARTS; i++)
                if (map.GetStartPos(i + 1, ref x, ref y))
                    bf.SetStartPos(i + 1, x, y);
                else
                    bf.RemoveStartPos(i + 1);
            Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void EditBFForm_Load(object sender, EventArgs e)
        {
            if (bf == null)
                Close();

            // All edits go to this map; bf is written only by the OK handler.
            map = new Map(bf);
            map.Zoom = 2;
            pic = map.GetPicture();

            // Resize returns early while pic is null, so the first layout is run here once pic
            // exists.
            EditBFForm_Resize(this, null);
        }

        /// <summary>
        /// Paints the margins white, draws each thumb on both opposite edges, then copies the
        /// visible part of pic, starting at xPos, yPos, into the inner area.
        /// </summary>
        private void ReDraw()
        {
            int w = pictureBox1.ClientSize.Width, h = pictureBox1.ClientSize.Height, wa = w - 2 * margin, ha = h - 2 * margin;
            Graphics g = Graphics.FromImage(pictureBox1.Image);
            g.Clear(Color.DarkGray);
            g.FillRectangle(sbBackBrush, 0, 0, w, margin);
            g.FillRectangle(sbBackBrush, 0, h - margin, w, margin);
            g.FillRectangle(sbBackBrush, 0, 0, margin, h);
            g.FillRectangle(sbBackBrush, w - margin, 0, margin, h);
            g.FillRectangle(sbBrush, sbX + margin, 0, sbWidth, margin);
            g.FillRectangle(sbBrush, sbX + margin, h - margin, sbWidth, margin);
            g.FillRectangle(sbBrush, 0, sbY + margin, margin, sbHeight);
            g.FillRectangle(sbBrush, w - margin, sbY + margin, margin, sbHeight);
            g.DrawImage(pic, margin, margin, new Rectangle(xPos, yPos, wa, ha), GraphicsUnit.Pixel);
            g.Dispose();
            pictureBox1.Refresh();
        }

        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Passing the map as drag data marks this drag as a pan; DragOver checks for the
                // Map type.
                pictureBox1.DoDragDrop(map, DragDropEffects.Move);
            }
            else if (e.Button == MouseButtons.Right)
            {
                // Cleared first so that right-clicking an empty cell shows no menu left over from
                // an earlier click.
                pictureBox1.ContextMenuStrip = null;
                int h, v;
                // MouseEventArgs are already client coordinates, so only the scroll offset and the
                // margin are applied.
                map.ConvertCoordinateBitmapToMap(e.X + xPos - margin, e.Y + yPos - margin, out h, out v);
                if (map.HasItem(h, v))
                {
                    rcX = h;
                    rcY = v;
                    // A flag is checked before a start position, so a cell holding both gets the
                    // flag menu.
                    if (map.HasFlag(h, v))
                        pictureBox1.ContextMenuStrip = contextMenuStrip1;
                    else if (map.HasStartPos(h, v))
                        pictureBox1.ContextMenuStrip = contextMenuStrip2;
                }
            }
        }

        private void pictureBox1_DragEnter(object sender, DragEventArgs e)
        {
            ddX = e.X;
            ddY = e.Y;
            e.Effect = DragDropEffects.Move;
        }

        private void pictureBox1_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(Map)))
            {
                e.Effect = DragDropEffects.Move;

                // The offset moves opposite to the cursor so the board follows the mouse. For
                // example, xPos 100 with the cursor moving 30 px right gives dx 70, which is then
                // clamped to 0..xMax.
                int dx = xPos + (ddX - e.X), dy = yPos + (ddY - e.Y);
                if (dx < 0)
                    dx = 0;
                else if (dx > xMax)
                    dx = xMax;
                if (dy < 0)
                    dy = 0;
                else if (dy > yMax)
                    dy = yMax;
                xPos = dx;
                yPos = dy;

                int w = pictureBox1.ClientSize.Width - 2 * margin, h = pictureBox1.ClientSize.Height - 2 * margin;
                // The thumb moves in proportion to the scroll. With h 500 and pic.Height 1000,
                // sbHeight is 250. A yPos of 250 then gives sbY = 250 * 250 / 500 = 125.
                sbY = (h - sbHeight) * yPos / (pic.Height - h);
                sbX = (w - sbWidth) * xPos / (pic.Width - w);

                ReDraw();

                // The current position becomes the reference for the next DragOver, so each call
                // pans only by the latest movement.
                ddX = e.X;
                ddY = e.Y;
            }

            else if (e.Data.GetDataPresent(typeof(Flag)) || e.Data.GetDataPresent(typeof(StartPos)))
            {
                // Clears the previous highlight before testing the cell now under the cursor.
                if (map.HasItem(sX, sY))
                {
                    map.UnselectItem(sX, sY);
                    ReDrawPic(sX, sY);
                    sX = -1;
                }

                // DragEventArgs give screen coordinates, so they are converted to client
                // coordinates first.
                Point pt = pictureBox1.PointToClient(new Point(e.X, e.Y));
                int x, y;
                map.ConvertCoordinateBitmapToMap(pt.X + xPos - margin, pt.Y + yPos - margin, out x, out y);
                // A cell accepts a drop only if it exists, holds no flag or start, and is not a
                // pit.
                if (map.HasItem(x, y) && !map.HasFlag(x, y) && !map.HasStartPos(x, y) && !map.IsPit(x, y))
                {
                    map.SelectItem(x, y);
                    sX = x;
                    sY = y;
                    ReDrawPic(sX, sY);
                    e.Effect = DragDropEffects.Move;
                }
                else
                    e.Effect = DragDropEffects.None;
                ReDraw();
            }
        }

        private void ReDrawPic()
        {
            Graphics g = Graphics.FromImage(pic);
            map.Draw(g);
            g.Dispose();
            ReDraw();
        }

        /// <summary>
        /// Redraws one cell into pic without refreshing the screen; callers run ReDraw when needed.
        /// </summary>
        private void ReDrawPic(int x, int y)
        {
            Graphics g = Graphics.FromImage(pic);
            map.Draw(g, x, y);
            g.Dispose();
        }

        private void pictureBox1_DragDrop(object sender, DragEventArgs e)
        {
            // Drops only take effect on a cell that DragOver highlighted as valid.
            if (map.HasItem(sX, sY))
            {
                if (e.Data.GetDataPresent(typeof(Flag)))
                {
                    Flag flg = (Flag)e.Data.GetData(typeof(Flag));
                    map.SetFlag(flg.Num, sX, sY);
                    map.UnselectItem(sX, sY);
                    sX = -1;
                    // The whole picture is redrawn so that every cell reflects the updated map.
                    ReDrawPic();
                }
                else if (e.Data.GetDataPresent(typeof(StartPos)))
                {
                    StartPos sp = (StartPos)e.Data.GetData(typeof(StartPos));
                    map.SetStartPos(sp.Num, sX, sY);
                    map.UnselectItem(sX, sY);
                    sX = -1;
                    ReDrawPic();
                }
            }
        }

        /// <summary>
        /// Removes the highlight when a drag leaves the canvas without dropping.
        /// </summary>
        private void pictureBox1_DragLeave(object sender, EventArgs e)
        {
            if (map.HasItem(sX, sY))
            {
                map.UnselectItem(sX, sY);
                ReDrawPic(sX, sY);
                ReDraw();
                sX = -1;
            }
        }

        private void removeFlagToolStripMenuItem_Click(object sender, EventArgs e)
        {
            map.RemoveFlagFrom(rcX, rcY);
            ReDrawPic();
        }

        private void removeStartPositionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            map.RemoveStartPosFrom(rcX, rcY);
            ReDrawPic();
        }

        private void EditBFForm_Resize(object sender, EventArgs e)
        {
            if (pic == null) return; // Mono scales the form inside InitializeComponent; Load lays it out
            // Leaves 170 px on the right for the palettes and 30 px below for the buttons.
            pictureBox1.Width = ClientSize.Width - 170;
            pictureBox1.Height = ClientSize.Height - 30;
            pictureBox1.ClientSize = new Size(pictureBox1.Width, pictureBox1.Height);

            button1.Left = Width - 100;
            button2.Left = button1.Left - 100;

            button1.Top = ClientSize.Height - 25;
            button2.Top = ClientSize.Height - 25;

            int zoom = BoardItem.GetSizeFromZoom(2);
            for (int i = 0; i < flagBoxes.Length; i++)
            {
                flagBoxes[i].Left = Width - 170;
                flagBoxes[i].Top = 40 + i * zoom;
            }
            label1.Left = flagBoxes[0].Left + 10;
            for (int i = 0; i < startBoxes.Length; i++)
            {
                startBoxes[i].Left = Width - 85;
                startBoxes[i].Top = 40 + i * zoom;
            }
            label2.Left = startBoxes[0].Left - 15;

            int w = pictureBox1.ClientSize.Width - 2 * margin, h = pictureBox1.ClientSize.Height - 2 * margin;

            // If pic is narrower than the view, there is no scrolling and the thumb fills the
            // strip. Otherwise the thumb is sized by the visible fraction: w 480 and pic.Width 960
            // give a 240 px thumb and xMax 480.
            xMax = pic.Width - w;
            if (xMax < 0)
            {
                xMax = 0;
                sbWidth = w;
            }
            else
                sbWidth = w * w / pic.Width;
            yMax = pic.Height - h;
            if (yMax < 0)
            {
                yMax = 0;
                sbHeight = h;
            }
            else
                sbHeight = h * h / pic.Height;
            // Each resize resets the view to the top-left corner.
            xPos = 0;
            yPos = 0;
            sbX = 0;
            sbY = 0;

            ReDraw();
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {

        }
    }
}
