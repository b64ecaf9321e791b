/*
 * Builds a side panel of board thumbnails for a form. Every file in the boards folder that the
 * Board constructor accepts becomes a picture box and a name label. These are stacked in 240-pixel
 * slots and moved by a vertical scroll bar or the mouse wheel. Pressing on a thumbnail starts a
 * copy drag-and-drop that carries a new Board copied from the one in the box's Tag. GetBoardByName
 * also returns copies, so neither path hands out the stored boards themselves.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace RoboRally
{
	public class BoardPanel
	{
		private const string BOARD_PATH = "./boards/";

		private Board[] boards;
		private PictureBox[] picBoxes;
		private Label[] labels;
		private VScrollBar scrollBar;

		private int width = 225;
		private int margin = 10;

		/// <summary>
		/// Keyed by board name. Add in the constructor throws on a second board with the same name,
		/// and that call is outside the try, so the constructor then fails.
		/// </summary>
		private Dictionary<string, Board> dictionary = new Dictionary<string, Board>();

		public BoardPanel(Form f)
		{
			DirectoryInfo di = new DirectoryInfo(BOARD_PATH);
			FileInfo[] fi = di.GetFiles();

			List<Board> boardList = new List<Board>();
			for (int i = 0; i < fi.Length; i++)
			{
				// A file the Board constructor rejects is printed to the console and skipped, so
				// the arrays below are sized by the boards that loaded, not by the files found.
				try
				{
					boardList.Add(new Board(fi[i].FullName));
				}
				catch (Exception e)
				{
					Console.WriteLine(e.ToString());
				}
			}
			boards = new Board[boardList.Count];
			picBoxes = new PictureBox[boardList.Count];
			labels = new Label[boardList.Count];
			// Square side in pixels: the board image at zoom 0 plus a 10-pixel margin on each
			// side, because the image is drawn at (margin, margin).
			int size = Board.BOARD_SIZE * BoardItem.GetSizeFromZoom(0) + (2 * margin);
			int j = 0;
			foreach (Board board in boardList)
			{
				boards[j] = board;
				dictionary.Add(board.Name, board);

				picBoxes[j] = new PictureBox();
				picBoxes[j].Parent = f;
				picBoxes[j].ClientSize = new Size(size, size);
				picBoxes[j].Tag = board;
				// The form may be null; then the boxes keep Left 0 and the scroll range below
				// assumes a 500-pixel height.
				if (f != null) picBoxes[j].Left = f.Width - width;
				picBoxes[j].BackColor = Color.DarkGray;
				picBoxes[j].MouseDown += new MouseEventHandler(BoardPanel_MouseDown);
				//Draw board on mapBitmap
				Bitmap mapBitmap = new Bitmap(size, size);
				Graphics g = Graphics.FromImage(mapBitmap);
				g.DrawImage(board.GetPicture(), margin, margin);
				g.Dispose();
				picBoxes[j].Image = mapBitmap;

				labels[j] = new Label();
				labels[j].Parent = f;
				labels[j].AutoSize = true;
				labels[j].Text = boards[j].Name;
				// Centres the label horizontally over its picture box.
				labels[j].Left = picBoxes[j].Left + (picBoxes[j].Width - labels[j].Width) / 2;

				j++;
			}

			scrollBar = new VScrollBar();
			scrollBar.Dock = DockStyle.Right;
			scrollBar.Parent = f;
			scrollBar.Minimum = 0;
			// Stack height is 240 per board plus 100 slack, minus the visible height, and the bar
			// counts in tens of pixels. For example, 5 boards in a 500-pixel form give 1200 - 500
			// + 100 = 800, so Maximum is 80. When everything fits, the bar is hidden and Value
			// stays 0.
			int max = (boards.Length * 240) - (f == null ? 500 : f.ClientSize.Height) + 100;
			if (max > 0) scrollBar.Maximum = max / 10;
			else scrollBar.Visible = false;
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

			// One wheel notch either way moves 10 units, which UpdatePositions turns into 100
			// pixels. The result is clamped to the bar's range because ScrollBar.Value throws
			// outside it.
			if (e.Delta < 0) value += 10;
			else if (e.Delta > 0) value -= 10;

			if (value < scrollBar.Minimum) value = scrollBar.Minimum;
			else if (value > scrollBar.Maximum) value = scrollBar.Maximum;

			scrollBar.Value = value;
		}

		private void BoardPanel_MouseDown(object sender, MouseEventArgs e)
		{
			PictureBox pb = (PictureBox)sender;
			// DoDragDrop blocks until the drag ends, so the box stays dark blue for the whole
			// drag. Refresh repaints immediately because the blocking call would otherwise delay
			// the paint.
			pb.BackColor = Color.DarkBlue;
			pb.Refresh();
			pb.DoDragDrop(new Board((Board)pb.Tag), DragDropEffects.Copy);
			pb.BackColor = Color.DarkGray;
			pb.Refresh();
		}

		private void scrollBar_ValueChanged(object sender, EventArgs e)
		{
			UpdatePositions();
		}

		private void UpdatePositions()
		{
			// Each 240-pixel slot puts its label 10 pixels and its picture 25 pixels below the
			// slot top, shifted up by 10 pixels per scroll unit.
			int top = -(10 * scrollBar.Value);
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
			// Returns null for an unknown name and otherwise a new copy, so callers can change the
			// result without touching the panel's board.
			if (!dictionary.TryGetValue(name, out b)) return null;
			return new Board(b);
		}
	}
}
