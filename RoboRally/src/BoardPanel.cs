/*
 * Loads each file in the boards folder as a Board and lays the boards out along the right side of
 * the given form, each as a thumbnail picture box under a name label, in a strip that scrolls
 * vertically. The constructor creates every control. After that, scroll bar and mouse wheel
 * changes run UpdatePositions, which moves the whole strip ten pixels per scroll unit. Dragging a
 * thumbnail and calling GetBoardByName both hand out copies of the stored boards.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Windows.Forms;
using System.Drawing;

namespace RoboRally
{
    /// <summary>
    /// This class contains stuff to make the boardpanel
    /// </summary>
    public class BoardPanel
    {
        private const string BOARD_PATH = "./boards/";

        private Board[] boards;
        private PictureBox[] picBoxes;
        private Label[] labels;
        private VScrollBar scrollBar;

        private int width = 225;
        private int margin = 10;
        private Dictionary<string, Board> dictionary = new Dictionary<string, Board>();

        public BoardPanel(Form f)
        {
            // Read all board files
            DirectoryInfo di = new DirectoryInfo(BOARD_PATH);
            FileInfo[] files = di.GetFiles();
            List<Board> tempBoards = new List<Board>();

            int i;
            for (i = 0; i < files.Length; i++)
            {
                Board board;
                // If the Board constructor rejects a file, the error is written to the console and
                // the board is left out, so the arrays below are sized by how many boards loaded,
                // not by how many files there are.
                try
                {
                    board = new Board(files[i].FullName);
                    tempBoards.Add(board);
                }
                catch (Exception e)
                {
                    // The board is not valid
                    Console.WriteLine(e.ToString());
                }
            }

            boards = new Board[tempBoards.Count];
            picBoxes = new PictureBox[tempBoards.Count];
            labels = new Label[tempBoards.Count];

            // Each thumbnail's side length is the board drawn at zoom level 0 plus the margin on
            // both sides.
            int size = BoardItem.BOARD_SIZE * BoardItem.GetSizeFromZoom(0) + margin * 2;

            i = 0;
            foreach (Board b in tempBoards)
            {
                boards[i] = b;
                // Boards are keyed by Name. Two loaded boards with the same Name make Add throw,
                // and that exception is not caught inside the constructor.
                dictionary.Add(b.Name, b);

                picBoxes[i] = new PictureBox();
                picBoxes[i].Parent = f;
                picBoxes[i].ClientSize = new Size(size, size);
                picBoxes[i].Tag = b;
                if (f != null)
                {
                    picBoxes[i].Left = f.Width - width;
                }
                picBoxes[i].BackColor = Color.DarkGray;
                picBoxes[i].MouseDown += new MouseEventHandler(BoardPanel_MouseDown);

                Bitmap bmp = new Bitmap(size, size);
                Graphics gc = Graphics.FromImage(bmp);
                // The board picture is drawn at (margin, margin) on a fresh bitmap. This leaves a
                // frame of the box's BackColor around it: DarkGray normally and DarkBlue during a
                // drag.
                gc.DrawImage(b.GetPicture(), margin, margin);
                gc.Dispose();
                picBoxes[i].Image = bmp;

                labels[i] = new Label();
                labels[i].Parent = f;
                labels[i].AutoSize = true;
                labels[i].Text = boards[i].Name;
                labels[i].Left = picBoxes[i].Left + (picBoxes[i].Width - labels[i].Width) / 2;

                i++;
            }

            scrollBar = new VScrollBar();
            scrollBar.Dock = DockStyle.Right;
            scrollBar.Parent = f;
            scrollBar.Minimum = 0;
            // Each board takes 240 pixels of height, and a 500 pixel viewport is assumed when
            // there is no form. For example, 5 boards in a 600 pixel client area give 1200 - 600 +
            // 100 = 700, so Maximum becomes 70, which at 10 pixels per unit lets the strip move up
            // 700 pixels.
            int diff = boards.Length * 240 - (f == null ? 500 : f.ClientSize.Height) + 100;
            if (diff > 0)
                scrollBar.Maximum = diff / 10;
            else
                scrollBar.Visible = false;
            scrollBar.Value = 0;
            scrollBar.ValueChanged += new EventHandler(scrollBar_ValueChanged);
            if (f != null)
            {
                f.MouseWheel += new MouseEventHandler(Form_MouseWheel);
            }
            UpdatePositions();
        }
        private void Form_MouseWheel(object sender, MouseEventArgs e)
        {
            int value = scrollBar.Value;
            // Each wheel event moves 10 units (100 pixels), whatever its delta, and the new value
            // is clamped to the scroll bar's range.
            if (e.Delta < 0)
                value += 10;
            else if (e.Delta > 0)
                value -= 10;
            if (value < scrollBar.Minimum)
                value = scrollBar.Minimum;
            else if (value > scrollBar.Maximum)
                value = scrollBar.Maximum;
            scrollBar.Value = value;
        }
        private void BoardPanel_MouseDown(object sender, MouseEventArgs e)
        {
            PictureBox pBox = (PictureBox)sender;
            pBox.BackColor = Color.DarkBlue;
            pBox.Refresh();
            // DoDragDrop returns only when the drag ends, so the blue highlight stays for the
            // whole drag. The dragged data is a new Board built from the stored one.
            pBox.DoDragDrop(new Board((Board)pBox.Tag), DragDropEffects.Copy);
            pBox.BackColor = Color.DarkGray;
            pBox.Refresh();
        }
        private void scrollBar_ValueChanged(object sender, EventArgs e)
        {
            UpdatePositions();
        }
        private void UpdatePositions()
        {
            // Rows are 240 pixels apart, with the label 10 pixels and the picture 25 pixels below
            // each row's top. Everything shifts up ten pixels per scroll unit.
            int top = -10 * scrollBar.Value;
            for (int i = 0; i < boards.Length; i++)
            {
                labels[i].Top = top + 10;
                picBoxes[i].Top = top + 25;
                top += 240;
            }
        }
        public Board GetBoardByName(string name)
        {
            Board b;

            // Returns null for an unknown name; otherwise returns a new Board copied from the
            // stored one.
            if (!dictionary.TryGetValue(name, out b))
                return null;

            return new Board(b);
        }
    }
}
