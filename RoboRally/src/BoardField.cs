/*
 * Keeps a 3-by-3 grid of boards that together form one map, each shown in its own PictureBox on
 * the given form. Boards arrive by drag and drop or by loading a text map, and each cell's context
 * menu rotates or removes its board. Flag and start positions are held twice, in each Board's
 * local coordinates and here in map-wide coordinates; the set, remove, rotate and load methods
 * keep both in step and redraw the affected cell. Saving and loading use a line-based text format
 * with name, row, flag and start lines and 1-based coordinates. Loading needs BP to be set so that
 * boards can be found by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace RoboRally
{
    public class BoardField
    {
        /// <summary>
        /// Folder put in front of file names given to LoadFromFile and SaveToFile when fullPath is
        /// false.
        /// </summary>
        public const string MAPS_PATH = "./maps/";
        /// <summary>
        /// Boards per side of the map, so map-wide tile coordinates run from 0 to SIZE *
        /// BoardItem.BOARD_SIZE - 1.
        /// </summary>
        public const int SIZE = 3;
        private PictureBox[,] picBoxes;
        private Board[,] boards;
        private ContextMenuStrip[,] contextMenus;
        private int bSize; // size of output image
        /// <summary>
        /// Map-wide flag positions indexed by flag number minus one; an X of -1 marks a flag that
        /// is not placed, and its Y is then ignored.
        /// </summary>
        private Position[] flags;
        /// <summary>
        /// Start positions, kept the same way as flags.
        /// </summary>
        private Position[] starts;
        /// <summary>
        /// Clockwise quarter turns applied to each cell's board since it was loaded, kept in 0 to
        /// 3; saved with the board and replayed on load.
        /// </summary>
        private int[,] rotations;
        /// <summary>
        /// Pixel offset of the grid on the form and the gap between neighbouring cells.
        /// </summary>
        private int left, top, space;
        private string name;
        private BoardPanel bp;
        /// <summary>
        /// Reused by SaveToString, which clears it on each call.
        /// </summary>
        private StringBuilder sb;

        public BoardPanel BP
        {
            get { return bp; }
            set { bp = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public BoardField(Form f)
        {
            picBoxes = new PictureBox[SIZE, SIZE];
            boards = new Board[SIZE, SIZE];
            contextMenus = new ContextMenuStrip[SIZE, SIZE];
            flags = new Position[MapViewer.MAX_FLAGS];
            starts = new Position[MapViewer.MAX_FLAGS];
            rotations = new int[SIZE, SIZE];
            left = top = 10;
            space = 3;
            name = "NoName";
            bp = null;
            sb = new StringBuilder();

            // Every flag and start begins unplaced.
            for (int i = 0; i < MapViewer.MAX_FLAGS; ++i) flags[i].X = -1;
            for (int i = 0; i < MapViewer.MAX_FLAGS; ++i) starts[i].X = -1;
 
            // One board picture is BOARD_SIZE tiles at the zoom-0 tile size.
            bSize = BoardItem.BOARD_SIZE * BoardItem.GetSizeFromZoom(0);
            for (int i = 0; i < SIZE; ++i)
            {
                for (int j = 0; j < SIZE; ++j)
                {
                    boards[i, j] = null;

                    picBoxes[i, j] = new PictureBox();
                    picBoxes[i, j].Parent = f;
                    picBoxes[i, j].BackColor = Color.DarkGray;
                    picBoxes[i, j].Image = new Bitmap(bSize, bSize);
                    picBoxes[i, j].ClientSize = new Size(bSize, bSize);
                    // Column i runs left to right and row j top to bottom, each cell bSize plus
                    // space pixels past the previous one.
                    picBoxes[i, j].Left = left + i * (space + bSize);
                    picBoxes[i, j].Top = top + j * (space + bSize);
                    picBoxes[i, j].AllowDrop = true;
                    // Cell index i * SIZE + j, split back by the handlers with / and %; column 2,
                    // row 1 gives 7, and 7 / 3 = 2, 7 % 3 = 1.
                    picBoxes[i, j].Tag = i * SIZE + j;
                    picBoxes[i, j].DragEnter += new DragEventHandler(BoardField_DragEnter);
                    picBoxes[i, j].DragDrop += new DragEventHandler(BoardField_DragDrop);
                    picBoxes[i, j].DragOver += new DragEventHandler(BoardField_DragOver);

                    contextMenus[i, j] = new ContextMenuStrip();
                    picBoxes[i, j].ContextMenuStrip = contextMenus[i, j];
                    contextMenus[i, j].Tag = i * SIZE + j;
                    contextMenus[i, j].Items.Add("Rotate clockwise 90", null, contextMenu_RotateClockwise);
                    contextMenus[i, j].Items.Add("Rotate counter clockwise 90", null, contextMenu_RotateCounterClockwise);
                    contextMenus[i, j].Items.Add("Remove board", null, contextMenu_RemoveBoard);
                    // Menus stay disabled until LoadBoard fills the cell, so rotate and remove are
                    // not offered on an empty cell.
                    contextMenus[i, j].Enabled = false;
                }
            }
        }
        /// <returns>If all boards are connected to each other</returns>
        public bool IsMapContinuous()
        {
            // Counts the boards and remembers the first occupied cell in column-by-column order,
            // which seeds a breadth-first search over edge-adjacent occupied cells.
            int boardsCount = 0;
            Position boardPos = new Position();
            for (int i = 0; i < SIZE; i++)
                for (int j = 0; j < SIZE; j++)
                    if (boards[i, j] != null)
                    {
                        if (boardsCount == 0)
                        {
                            boardPos = new Position(i, j);
                        }
                        boardsCount++;
                    }

            Queue<Position> queue = new Queue<Position>();
	        queue.Enqueue(boardPos);
	        int count = 0;
	        // A cell can be queued more than once from different neighbours; visited makes it
	        // count only once.
	        bool[,] visited = new bool[SIZE, SIZE];
	
	        while (queue.Count > 0)
	        {
		        Position p = queue.Dequeue();
		        if (visited[p.X, p.Y])
			        continue;

		        visited[p.X, p.Y] = true;
		        count++;

		        // Tries the four directions by turning clockwise from Up; GetNextPos may return a
		        // cell outside the grid, hence the bounds check.
		        Direction d = Direction.Up;
		        for (int i = 0; i < 4; i++)
		        {
			        Position newp = d.GetNextPos(p);
			        if ( newp.X >= 0 && newp.X < SIZE &&
				        newp.Y >= 0 && newp.Y < SIZE &&
				        boards[newp.X, newp.Y] != null )
			        {
				        queue.Enqueue( newp );
			        }
			        d = d.NextCW();
		        }
	        }

            // Connected only when the search reached every board and there is at least one board.
            return boardsCount == count && boardsCount != 0;
        }
        /// <summary>
        /// The board turns its own tiles and local markers; map-wide flag and start coordinates are
        /// then recomputed without removing anything, and the counter advances modulo 4.
        /// </summary>
        private void RotateBoardClockwise(int x, int y)
        {
            boards[x, y].Rotate90DegClockwise();
            UpdateFlagsAndStartsFromBoard(x, y, false);
            picBoxes[x, y].Image = boards[x, y].GetPicture();
            rotations[x, y] = (rotations[x, y] + 1) % 4;
        }
        private void contextMenu_RotateClockwise(Object sender, EventArgs e)
        {
            int num, x, y;
            // The clicked item's parent strip carries the cell index set in the constructor.
            num = (int)((ToolStripMenuItem)sender).GetCurrentParent().Tag;
            x = num / SIZE;
            y = num % SIZE;
            RotateBoardClockwise(x, y);
        }
        private void RotateBoardCounterClockwise(int x, int y)
        {
            boards[x, y].Rotate90DegCounterClockwise();
            UpdateFlagsAndStartsFromBoard(x, y, false);
            picBoxes[x, y].Image = boards[x, y].GetPicture();
            // Adding 3 modulo 4 steps back one turn without going negative: 0 becomes 3, 2 becomes
            // 1.
            rotations[x, y] = (rotations[x, y] + 3) % 4;
        }
        private void contextMenu_RotateCounterClockwise(Object sender, EventArgs e)
        {
            int num, x, y;
            num = (int)((ToolStripMenuItem)sender).GetCurrentParent().Tag;
            x = num / SIZE;
            y = num % SIZE;
            RotateBoardCounterClockwise(x, y);
        }
        /// <summary>
        /// The cell must hold a board.
        /// </summary>
        private void RemoveBoard(int i, int j)
        {
            contextMenus[i, j].Enabled = false;

            Board b = boards[i, j];

            Position p = new Position();

            // Markers are removed through RemoveFlag and RemoveStartPos, which find the owning
            // board through boards[], so this must run before the cell is emptied.
            for (int n = 1; n <= MapViewer.MAX_FLAGS; ++n) if (b.GetFlag(n, ref p)) RemoveFlag(n);
            for (int n = 1; n <= MapViewer.MAX_FLAGS; ++n) if (b.GetStartPos(n, ref p)) RemoveStartPos(n);

            boards[i, j] = null;

            picBoxes[i, j].Image = null;
        }
        private void contextMenu_RemoveBoard(Object sender, EventArgs e)
        {
            int num, x, y;
            num = (int)((ToolStripMenuItem)sender).GetCurrentParent().Tag;
            x = num / SIZE;
            y = num % SIZE;
            RemoveBoard(x, y);
        }
        private void BoardField_DragOver(Object sender, DragEventArgs e)
        {
            // Only Board data gets the copy effect; other data leaves the effect unchanged, so it
            // cannot be dropped.
            if (e.Data.GetDataPresent(typeof(Board)))
            {
                e.Effect = DragDropEffects.Copy;
            }
        }
        /// <summary>
        /// Turns the local flag and start positions of the board at cell (x, y) into map-wide ones,
        /// cell index times BOARD_SIZE plus local position; local (2, 5) in column 1, row 2 becomes
        /// (BOARD_SIZE + 2, 2 * BOARD_SIZE + 5).
        /// </summary>
        private void UpdateFlagsAndStartsFromBoard(int x, int y, bool removeOldFlags)
        {
            Position p = new Position();
            Board b = boards[x, y];

            for (int i = 1; i <= MapViewer.MAX_FLAGS; ++i)
            {
                if (b.GetFlag(i, ref p))
                {
                    // On a new placement, a flag with the same number on another board is removed
                    // first, so each number sits on one board; after a rotation the number is
                    // already this board's own, so the caller passes false.
                    if (removeOldFlags) RemoveFlag(i);
                    flags[i-1].X = x * BoardItem.BOARD_SIZE + p.X;
                    flags[i-1].Y = y * BoardItem.BOARD_SIZE + p.Y;
                }
            }
            for (int i = 1; i <= MapViewer.MAX_FLAGS; ++i)
            {
                if (b.GetStartPos(i, ref p))
                {
                    if (removeOldFlags) RemoveStartPos(i);
                    starts[i-1].X = x * BoardItem.BOARD_SIZE + p.X;
                    starts[i-1].Y = y * BoardItem.BOARD_SIZE + p.Y;
                }
            }
        }
        /// <summary>
        /// Replacing a board first removes the old one along with its markers; the new board starts
        /// with a turn count of 0.
        /// </summary>
        private void LoadBoard(Board b, int x, int y)
        {
            if (boards[x, y] != null) RemoveBoard(x, y);
            boards[x, y] = b;
            UpdateFlagsAndStartsFromBoard(x, y, true);
            picBoxes[x, y].Image = b.GetPicture();
            contextMenus[x, y].Enabled = true;
            rotations[x, y] = 0;
      }
        private void BoardField_DragDrop(Object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(Board)))
            {
                Board b = (Board)e.Data.GetData(typeof(Board));
                int num, x, y;
                // The target picture box's Tag gives the cell.
                num = (int)((PictureBox)sender).Tag;
                x = num / SIZE;
                y = num % SIZE;
                LoadBoard(b, x, y);
            }
        }
        private void BoardField_DragEnter(Object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(Board)))
            {
                e.Effect = DragDropEffects.Copy;
            }
        }
        /// <summary>
        /// num is 1-based; the owning cell comes from dividing the map-wide coordinates by
        /// BOARD_SIZE, and an unplaced flag is ignored.
        /// </summary>
        public void RemoveFlag(int num)
        {
            int n = num - 1;
            if (flags[n].X != -1)
            {
                int x = flags[n].X / BoardItem.BOARD_SIZE;
                int y = flags[n].Y / BoardItem.BOARD_SIZE;
                boards[x, y].RemoveFlag(num);
                picBoxes[x, y].Image = boards[x, y].GetPicture();
                flags[n].X = -1;
            }
        }
        public void RemoveStartPos(int num)
        {
            int n = num - 1;
            if (starts[n].X != -1)
            {
                int x = starts[n].X / BoardItem.BOARD_SIZE;
                int y = starts[n].Y / BoardItem.BOARD_SIZE;
                boards[x, y].RemoveStartPos(num);
                picBoxes[x, y].Image = boards[x, y].GetPicture();
                starts[n].X = -1;
            }
        }
        /// <summary>
        /// Takes map-wide coordinates and splits them into cell (quotient) and local tile
        /// (remainder); any previous placement of this number is removed first, so if the target
        /// cell has no board the flag ends up unplaced.
        /// </summary>
        public void SetFlag(int num, int x, int y)
        {
            int n = num - 1;
            if (flags[n].X != -1) RemoveFlag(num);
            int xmain = x / BoardItem.BOARD_SIZE;
            int ymain = y / BoardItem.BOARD_SIZE;
            int xx = x % BoardItem.BOARD_SIZE;
            int yy = y % BoardItem.BOARD_SIZE;
            if (boards[xmain, ymain] != null)
            {
                boards[xmain, ymain].SetFlag(num, xx, yy);
                picBoxes[xmain, ymain].Image = boards[xmain, ymain].GetPicture();
                flags[n].X = x;
                flags[n].Y = y;
            }
        }
        /// <summary>
        /// Works like SetFlag, for start positions.
        /// </summary>
        public void SetStartPos(int num, int x, int y)
        {
            int n = num - 1;
            if (starts[n].X != -1) RemoveStartPos(num);
            int xmain = x / BoardItem.BOARD_SIZE;
            int ymain = y / BoardItem.BOARD_SIZE;
            int xx = x % BoardItem.BOARD_SIZE;
            int yy = y % BoardItem.BOARD_SIZE;
            if (boards[xmain, ymain] != null)
            {
                boards[xmain, ymain].SetStartPos(num, xx, yy);
                picBoxes[xmain, ymain].Image = boards[xmain, ymain].GetPicture();
                starts[n].X = x;
                starts[n].Y = y;
            }
        }
        /// <summary>
        /// Returns false and leaves x and y untouched when the flag is unplaced.
        /// </summary>
        public bool GetFlag(int num, ref int x, ref int y)
        {
            int n = num - 1;
            if (flags[n].X == -1) return false;
            x = flags[n].X;
            y = flags[n].Y;
            return true;
        }
        public bool GetStartPos(int num, ref int x, ref int y)
        {
            int n = num - 1;
            if (starts[n].X == -1) return false;
            x = starts[n].X;
            y = starts[n].Y;
            return true;
        }
        /// <summary>
        /// Drops all boards and markers here; the Board objects are not told to remove their own
        /// flags.
        /// </summary>
        public void Clear()
        {
            name = "NoName";
            for (int i = 0; i < SIZE; ++i)
                for (int j = 0; j < SIZE; ++j)
                {
                    rotations[i, j] = 0;
                    contextMenus[i, j].Enabled = false;
                    picBoxes[i, j].Image = null;
                    boards[i, j] = null;
                }

            for (int i = 0; i < MapViewer.MAX_FLAGS; ++i) flags[i].X = -1;
            for (int i = 0; i < MapViewer.MAX_FLAGS; ++i) starts[i].X = -1;
        }
        /// <summary>
        /// Reads the format written by SaveToFile and SaveToString; lines not starting with '#' and
        /// a letter, and unknown letters, are skipped. Boards are placed as their rows arrive, but
        /// flags and starts are gathered and placed only at the end, because SetFlag and
        /// SetStartPos need a board under them.
        /// </summary>
        public void LoadFromStream(TextReader sr)
        {
            Clear();
            // Without a BoardPanel boards cannot be looked up by name, so the field stays cleared.
            if (bp == null) return;

            int cnt = 0;
            string buff;
            Position[] fs = new Position[MapViewer.MAX_FLAGS];
            Position[] sts = new Position[MapViewer.MAX_FLAGS];
            for (int i = 0; i < MapViewer.MAX_FLAGS; ++i) fs[i].X = -1;
            for (int i = 0; i < MapViewer.MAX_FLAGS; ++i) sts[i].X = -1;
            // Coordinates in the text are 1-based and must lie in 1 to maxDim; accepted ones are
            // stored 0-based.
            int maxDim = SIZE * BoardItem.BOARD_SIZE;
            string[] b;
            int x, y, num, start, end, rot;
            while ((buff = sr.ReadLine()) != null)
            {
                if (buff.Length < 2 || buff[0] != '#') continue;
                switch (buff[1])
                {
                    case 'N':
                        // Substring(4, Length - 5) drops the leading #N, space and quote and the
                        // closing quote, so #N "Maze" gives Maze.
                        if (buff.Length <= 5) continue;
                        name = buff.Substring(4, buff.Length - 5);
                        break;
                    case 'F':
                        b = buff.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        // continue here moves on to the next input line.
                        if (b.Length != 3) continue;
                        // int.Parse throws FormatException on non-numeric text, which ends the
                        // load with that exception.
                        num = int.Parse(b[1]);
                        if (num > 0 && num <= MapViewer.MAX_FLAGS)
                        {
                            b = b[2].Split(new char[] { ',' });
                            if (b.Length != 2) continue;
                            x = int.Parse(b[0]);
                            y = int.Parse(b[1]);
                            if (x > 0 && x <= maxDim && y > 0 && y <= maxDim)
                            {
                                fs[num-1].X = x-1;
                                fs[num-1].Y = y-1;
                            }
                        }
                        break;
                    case 'S':
                        b = buff.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (b.Length != 3) continue;
                        num = int.Parse(b[1]);
                        if (num > 0 && num <= MapViewer.MAX_FLAGS)
                        {
                            b = b[2].Split(new char[] { ',' });
                            if (b.Length != 2) continue;
                            x = int.Parse(b[0]);
                            y = int.Parse(b[1]);
                            if (x > 0 && x <= maxDim && y > 0 && y <= maxDim)
                            {
                                sts[num-1].X = x-1;
                                sts[num-1].Y = y-1;
                            }
                        }
                        break;
                    case 'R':
                        // cnt counts accepted row lines; the first SIZE become rows 0 to SIZE-1,
                        // later ones are ignored, and a row with the wrong field count does not
                        // count.
                        if (cnt == SIZE) continue;
                        b = buff.Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);
                        // Expected fields: the #R tag plus one entry per column.
                        if (b.Length != SIZE + 1) continue;
                        for (int i = 1; i <= SIZE; ++i)
                        {
                            // A cell is B "name" rot, and an empty cell is a bare B with no quote,
                            // so IndexOf gives -1 and it is skipped; for B "Cross" 3 the quotes
                            // are at 2 and 8 and the turn count is read from index 10.
                            start = b[i].IndexOf('"');
                            if (start <= 0) continue;
                            end = b[i].IndexOf('"', start + 1);
                            if (end <= 0) continue;
                            rot = int.Parse(b[i].Substring(end + 2));
                            // A name the BoardPanel does not know leaves the cell empty.
                            Board bb = bp.GetBoardByName(b[i].Substring(start + 1, end - (start + 1)));
                            if (bb != null)
                            {
                                LoadBoard(bb, i-1, cnt);
                                // Turns are replayed as clockwise rotations, which also rebuild
                                // rotations[]; a negative count gives no turns.
                                rot = rot % 4;
                                for (int j = 0; j < rot; ++j) RotateBoardClockwise(i-1, cnt);
                            }
                        }
                        cnt++;
                        break;
                }
            }
            // A flag whose cell ended up without a board stays unplaced.
            for (int i = 1; i <= MapViewer.MAX_FLAGS; ++i) 
            {
                num = i-1;
                if (fs[num].X != -1) SetFlag(i, fs[num].X, fs[num].Y);
            }
            for (int i = 1; i <= MapViewer.MAX_FLAGS; ++i) 
            {
                num = i-1;
                if (sts[num].X != -1) SetStartPos(i, sts[num].X, sts[num].Y);
            }
        }
        /// <summary>
        /// Exceptions from opening or reading the file reach the caller.
        /// </summary>
        public void LoadFromFile(string fileName, bool fullPath)
        {
            if (!fullPath) fileName = MAPS_PATH + fileName;
            StreamReader sr = new StreamReader(fileName);
            LoadFromStream(sr);
            sr.Close();
        }
        /// <summary>
        /// Writes the name line, SIZE row lines, then each placed flag and start with 1-based
        /// coordinates; any exception gives false.
        /// </summary>
        public bool SaveToFile(string fileName, bool fullPath)
        {
            try
            {
                if (!fullPath) fileName = MAPS_PATH + fileName;
                StreamWriter sw = new StreamWriter(fileName);
                sw.WriteLine("#N \"" + name + "\"");
                for (int i = 0; i < SIZE; ++i)
                {
                    sw.Write("#R");
                    // boards[j, i] is column j of row i, matching the loader, which puts a row's
                    // i-th entry into column i - 1.
                    for (int j = 0; j < SIZE; ++j) if (boards[j, i] != null) sw.Write("\tB \"" + boards[j, i].Name + "\" " + rotations[j, i].ToString());
                                                   else sw.Write("\tB");
                    sw.WriteLine();
                }
                for (int i = 0; i < MapViewer.MAX_FLAGS; ++i) if (flags[i].X != -1) sw.WriteLine("#F " + (i + 1) +
                                    " " + (flags[i].X + 1) + "," + (flags[i].Y + 1));
                for (int i = 0; i < MapViewer.MAX_FLAGS; ++i) if (starts[i].X != -1) sw.WriteLine("#S " + (i + 1) +
                                    " " + (starts[i].X + 1) + "," + (starts[i].Y + 1));
                sw.Close();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same text as SaveToFile, with '\n' line ends, built in the shared builder.
        /// </summary>
        public string SaveToString()
        {
            sb.Clear();
            sb.Append("#N \"" + name + "\"\n");
            for (int i = 0; i < SIZE; ++i)
            {
                sb.Append("#R");
                for (int j = 0; j < SIZE; ++j) if (boards[j, i] != null) sb.Append("\tB \"" + boards[j, i].Name + "\" " + rotations[j, i].ToString());
                                               else sb.Append("\tB");
                sb.Append('\n');
            }
            for (int i = 0; i < MapViewer.MAX_FLAGS; ++i) if (flags[i].X != -1) sb.Append("#F " + (i + 1) +
                                " " + (flags[i].X + 1) + "," + (flags[i].Y + 1) + "\n");
            for (int i = 0; i < MapViewer.MAX_FLAGS; ++i) if (starts[i].X != -1) sb.Append("#S " + (i + 1) +
                                " " + (starts[i].X + 1) + "," + (starts[i].Y + 1) + "\n");
            return sb.ToString();
        }
        public bool Empty()
        {
            for (int i = 0; i < SIZE; ++i)
            {
                for (int j = 0; j < SIZE; j++) if (boards[i, j] != null) return false;
            }
            return true;
        }
        /// <summary>
        /// Paints the cells edge to edge in bSize steps, without the on-screen gap; a cell with no
        /// image gets a dark gray square.
        /// </summary>
        public void Draw(Graphics g)
        {
            for (int i = 0; i < SIZE; ++i)
            {
                for (int j = 0; j < SIZE; ++j) if (picBoxes[i, j].Image != null) g.DrawImage(picBoxes[i, j].Image, i * bSize, j * bSize);
                                               else g.FillRectangle(Brushes.DarkGray, i * bSize, j * bSize, bSize, bSize);
            }
        }
        /// <summary>
        /// Returns a new bitmap SIZE * bSize pixels on a side holding the whole map.
        /// </summary>
        public Bitmap GetPicture()
        {
            Bitmap realLevelImage = new Bitmap(SIZE * bSize, SIZE * bSize);
            Graphics realLevelImageGraphics = Graphics.FromImage(realLevelImage);
            Draw(realLevelImageGraphics);
            realLevelImageGraphics.Dispose();
            return realLevelImage;
        }
        /// <summary>
        /// Map-wide tile lookup: cell by quotient, local tile by remainder; null when that cell has
        /// no board.
        /// </summary>
        public BoardItem GetItem(int x, int y)
        {
            int xmain = x / BoardItem.BOARD_SIZE;
            int ymain = y / BoardItem.BOARD_SIZE;
            if (boards[xmain, ymain] == null) return null;
            int xx = x % BoardItem.BOARD_SIZE;
            int yy = y % BoardItem.BOARD_SIZE;
            return boards[xmain, ymain].GetItem(xx, yy);
        }
    }
}
