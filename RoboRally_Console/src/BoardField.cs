/*
 * Keeps a 3x3 grid of boards that together make one map, shows each board in its own PictureBox,
 * and lets the user drop boards onto cells and rotate or remove them from a context menu. Flags
 * and start positions are tracked here in map-wide tile coordinates, while each Board holds them
 * in its own local coordinates. Loading, rotating and removing a board go through
 * UpdateFlagsAndStartsFromBoard, RemoveFlag and RemoveStartPos, so both views stay in step. Maps
 * are read from and written to a line format of one #N name line, three #R rows and #F and #S
 * entries. A BoardPanel turns saved board names back into boards.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

// ****************************
// Plochy, ze kterych se sklada mapa
// ****************************
namespace RoboRally
{
    public class BoardField
    {
        // Z jakeho adresare se maji nacitat mapy
        public const string MAPS_PATH = "./maps/";

        // velikost plochy je 3x3
        public const int SIZE = 3;

        /// <summary>
        /// picBoxes, boards, contextMenus and rotations are all indexed [column, row]; the
        /// constructor places column i along Left and row j along Top.
        /// </summary>
        private PictureBox[,] picBoxes;
        /// <summary>
        /// A null entry is an empty cell; several methods dereference the Board at given
        /// coordinates without checking, so they rely on the cell being filled.
        /// </summary>
        private Board[,] boards;
        private ContextMenuStrip[,] contextMenus;
        /// <summary>
        /// Draw and GetPicture also use this as the cell stride.
        /// </summary>
        private int bSize; // Velikost vsech boardu a tedy vsech picBoxu v pixelech

        // Souradnice priliz a startovniho policka
        private Position[] flags;
        /// <summary>
        /// Both arrays hold map-wide tile coordinates indexed by number minus one; X equal to -1
        /// marks an unset entry, and Y is then ignored.
        /// </summary>
        private Position[] starts;

        // O kolik se ktery board otocil
        private int[,] rotations;
		
		// kam se ma prekreslit plocha
		private int left;
		/// <summary>
		/// left, top and space only drive the picture box layout in the constructor: column i sits
		/// at left + i * (space + bSize).
		/// </summary>
		private int top;
		private int space;

        // v jakedzo pojmenovane je toto pole v editoru
        private string name;

        // Panel s boardy
        private BoardPanel bp;
        /// <summary>
        /// LoadFromStream uses this to turn board names into boards; while it is null, loading
        /// stops right after Clear.
        /// </summary>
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

        // vytvori novou plochu
        public BoardField(Form f)
        {
            picBoxes = new PictureBox[SIZE, SIZE];
            boards = new Board[SIZE, SIZE];
            contextMenus = new ContextMenuStrip[SIZE, SIZE];
            flags = new Position[Flag.NUM_FLAGS];
            starts = new Position[StartPos.NUM_STARTS];
            rotations = new int[SIZE, SIZE];
			left = 10;
			top = 10;
			space = 3;
            name = "NoName";
            bp = null;
            sb = new StringBuilder();

            int i, j;
            // Every flag and start begins unset, marked by X = -1.
            for (i = 0; i < Flag.NUM_FLAGS; i++) flags[i].X = -1;
            for (i = 0; i < StartPos.NUM_STARTS; i++) starts[i].X = -1;

            bSize = Board.BOARD_SIZE * BoardItem.GetSizeFromZoom(0);

            // vytvori pictureboxy na plochy
            for (i = 0; i < SIZE; ++i)
                for (j = 0; j < SIZE; ++j)
                {
                    boards[i, j] = null;
                    picBoxes[i, j] = new PictureBox();
                    picBoxes[i, j].Parent = f;
                    // barva pozadi - pokud nebude byt plocha
                    picBoxes[i, j].BackColor = Color.DarkGray;
                    // This blank bitmap is later replaced by Board.GetPicture, or set to null so
                    // the DarkGray background shows.
                    picBoxes[i, j].Image = new Bitmap(bSize, bSize);
                    picBoxes[i, j].ClientSize = new Size(bSize, bSize);
                    // Umisteni boardu
                    picBoxes[i, j].Left = left + i * (space + bSize);
                    picBoxes[i, j].Top = top + j * (space + bSize);
                    picBoxes[i, j].AllowDrop = true;
					// Indentifikator o ktery pictureBox se jedna, kvuli pripadne drag dropu
                    picBoxes[i, j].Tag = i * SIZE + j;
                    picBoxes[i, j].DragEnter += new DragEventHandler(BoardField_DragEnter);
                    picBoxes[i, j].DragDrop += new DragEventHandler(BoardField_DragDrop);
                    picBoxes[i, j].DragOver += new DragEventHandler(BoardField_DragOver);
                    contextMenus[i, j] = new ContextMenuStrip();
                    picBoxes[i, j].ContextMenuStrip = contextMenus[i, j];
                    // The menu carries the same code because a clicked menu item reaches it
                    // through GetCurrentParent, not through the picture box.
                    contextMenus[i, j].Tag = i * SIZE + j;
                    contextMenus[i, j].Items.Add("Rotate clockwise 90", null, contextMenu_RotateClockwise);
                    contextMenus[i, j].Items.Add("Rotate counter clockwise 90", null, contextMenu_RotateCounterClockwise);
                    contextMenus[i, j].Items.Add("Remove board", null, contextMenu_RemoveBoard);
		    // Kontextove menu je normalne vypnute
                    contextMenus[i, j].Enabled = false;
                }
        }

		// Funkce otestuje jestli je mapa naplonovana - jestli na sebe board plynule navazuji
        public bool IsMapContinuous()
        {
            // budeme trvat na tom, ze musi byt alespon jedno policko
            int n = 0;

            // The first filled cell in column-major order seeds a breadth-first search over filled
            // neighbours; the map is continuous when the search reaches as many boards as were
            // counted. Example: boards at (0,0) and (2,0) give n = 2, but the search from (0,0)
            // finds only 1, so the result is false.
            Position start = new Position();

            int i, j;

            for (i = 0; i < SIZE; i++)
            {
                for (j = 0; j < SIZE; j++)
                {
                    if (boards[i, j] != null)
                    {
                        if (n == 0)
                        {
                            start = new Position(i, j);
                        }
                        n++;
                    }
                }
            }

            Queue<Position> q = new Queue<Position>();
            q.Enqueue(start);
            int foundConnectedBoards = 0;
            bool[,] visited = new bool [SIZE, SIZE];

            while (q.Count > 0)
            {
                Position p = q.Dequeue();
                // A cell can be queued more than once from different neighbours; this check counts
                // it only once.
                if (!visited [p.X, p.Y])
                {
                    visited[p.X, p.Y] = true;
                    foundConnectedBoards++;
                    // Prohleda policka na vsech 4 stranach
                    Direction d = Direction.Up;
                    for (i = 0; i < 4; i++)
                    {
                        Position newPos = d.GetNextPos(p);
                        // Bounds are tested before indexing boards, so cells on the edge don't
                        // throw.
                        if ((newPos.X >= 0) && (newPos.X < SIZE) && (newPos.Y >= 0) && (newPos.Y < SIZE) && (boards[newPos.X, newPos.Y] != null))
                        {
                            q.Enqueue(newPos);
                        }
                        // posun se na dalsi pozici
                        d = d.NextCW();
                    }
                }
            }

            // With no boards, start stays (0,0) and is counted once, but n > 0 still makes the
            // result false.
            return (n == foundConnectedBoards) && (n > 0);
        }

        //
        // Housekeeping...
        //

        private void RotateBoardClockwise(int x, int y)
        {
            // Rotating the Board moves its flags in local coordinates, so the map-wide copies are
            // recomputed; removeOldFlags is false because those numbers already belong to this
            // board.
            boards[x, y].Rotate90DegClockwise();
            UpdateFlagsAndStartsFromBoard(x, y, false);
            picBoxes[x, y].Image = boards[x, y].GetPicture();
            // rotations counts clockwise quarter turns in 0..3 and is written out by the save
            // methods; three turns from 0 reach 3, and a fourth wraps to 0.
            rotations[x, y] = (rotations[x, y] + 1) % 4;
        }

        private void contextMenu_RotateClockwise(object sender, EventArgs e)
        {
            int i, j;
            // The item's parent strip holds the i * SIZE + j code set in the constructor.
            int temp = (int)((ToolStripItem)sender).GetCurrentParent().Tag;
            i = temp / SIZE;
            j = temp % SIZE;
            RotateBoardClockwise(i, j);
        }

        private void RotateBoardCounterClockwise(int x, int y)
        {
            boards[x, y].Rotate90DegCounterClockwise();
            UpdateFlagsAndStartsFromBoard(x, y, false);
            picBoxes[x, y].Image = boards[x, y].GetPicture();
            // Adding 3 modulo 4 steps one turn back without going negative: 0 becomes 3, and 2
            // becomes 1.
            rotations[x, y] = (rotations[x, y] + 3) % 4;
        }

        private void contextMenu_RotateCounterClockwise(object sender, EventArgs e)
        {
            int i, j;
            int temp = (int)((ToolStripItem)sender).GetCurrentParent().Tag;
            i = temp / SIZE;
            j = temp % SIZE;
            RotateBoardCounterClockwise(i, j);
        }

        private void RemoveBoard(int i, int j)
        {
            // Disabling the menu keeps rotate and remove from acting on the now empty cell.
            contextMenus[i, j].Enabled = false;
            Board removed = boards[i, j];
            // Odstraneni priliz a startpozic, ktere leho k tomu boardu byly prirazeny
            Position p = new Position();
            // Each flag and start number the Board reports is cleared through RemoveFlag and
            // RemoveStartPos, which still index boards[i, j], so the cell is set to null only
            // afterwards.
            for (int k = 1; k <= Flag.NUM_FLAGS; k++) if (removed.GetFlag(k, ref p)) RemoveFlag(k);
            for (int k = 1; k <= StartPos.NUM_STARTS; k++) if (removed.GetStartPos(k, ref p)) RemoveStartPos(k);

            boards[i, j] = null;
            // A null image lets the DarkGray background show.
            picBoxes[i, j].Image = null;
        }

        private void contextMenu_RemoveBoard(object sender, EventArgs e)
        {
            int i, j;
            int temp = (int)((ToolStripItem)sender).GetCurrentParent().Tag;
            i = temp / SIZE;
            j = temp % SIZE;
            RemoveBoard(i, j);
        }

        //
        // Drag and Drop
        //

		// Pri drag a dropu se kvuli prehlednosti zavola vzdy neco z nasledujicich

        // Pokud dragujeme nad picBoxem
        private void BoardField_DragOver(object sender, DragEventArgs e)
        {
            // Pokud pretahujeme nad picBoxem board
            if (e.Data.GetDataPresent(typeof(Board)))
            {
                // Provedeme kopirovani
                e.Effect = DragDropEffects.Copy;
            }
        }

        // Nastavi flagy a startpole podle desky
        // Kvuli pripadne rotaci!!!
        private void UpdateFlagsAndStartsFromBoard(int x, int y, bool removeOldFlags)
        {
            // Board positions are local to the cell, so each is shifted by the cell's column and
            // row times BOARD_SIZE: local (3, 4) in column 1, row 2 becomes (BOARD_SIZE + 3, 2 *
            // BOARD_SIZE + 4).
            Position p = new Position();
            Board currBoard = boards[x, y];

            // Nejprve flagy
            for (int i = 1; i <= Flag.NUM_FLAGS; ++i)
            {
                if (currBoard.GetFlag(i, ref p))
                {
                    // When a board is newly placed, a flag with the same number elsewhere on the
                    // map is removed first and taken off its old board, so each number stays on
                    // one board.
                    if (removeOldFlags) RemoveFlag(i);
                    flags[i - 1].X = (x * Board.BOARD_SIZE + p.X);
                    flags[i - 1].Y = (y * Board.BOARD_SIZE + p.Y);
                }
            }
            // pak startovni pozice
            for (int i = 1; i <= StartPos.NUM_STARTS; ++i)
            {
                if (currBoard.GetStartPos(i, ref p))
                {
                    if (removeOldFlags) RemoveStartPos(i);
                    starts[i - 1].X = (x * Board.BOARD_SIZE + p.X);
                    starts[i - 1].Y = (y * Board.BOARD_SIZE + p.Y);
                }
            }
        }

        private void LoadBoard(Board b, int x, int y)
        {
            // The old board is removed first, so the flags and starts it carried are dropped
            // before the new board's are added.
            if (boards[x, y] != null) RemoveBoard(x, y);
            boards[x, y] = b;
            UpdateFlagsAndStartsFromBoard(x, y, true);
            picBoxes[x, y].Image = b.GetPicture();
            contextMenus[x, y].Enabled = true;
            // The counter restarts at zero; LoadFromStream then turns the board with
            // RotateBoardClockwise to its saved rotation.
            rotations[x, y] = 0;
        }

        // Provedeme zmenu na boardu
        private void BoardField_DragDrop(object sender, DragEventArgs e)
        {
            // Only Board payloads are handled, matching DragEnter and DragOver, which offer Copy
            // only for them.
            if (e.Data.GetDataPresent(typeof(Board)))
            {
                // Pokud tam je board, vezmeme ho a nahradime puvodni ho tim novym
                Board newBoard = (Board)e.Data.GetData(typeof(Board));
                // Ziskame zpod ktereho pictureBoxu jsme to tahli
                int i, j;
                // The sender is the PictureBox under the drop, and its Tag decodes to column and
                // row.
                int temp = (int)((PictureBox)sender).Tag;
                i = temp / SIZE;
                j = temp % SIZE;
                LoadBoard(newBoard, i, j);
            }
        }

        private void BoardField_DragEnter(object sender, DragEventArgs e)
        {
            // Without a Board payload the effect is left as it was, so no drop is offered.
            if (e.Data.GetDataPresent(typeof(Board)))
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        //
        // Flagy a startovni policka
        //

        // funkce pro odstraneni priliz ze sceny
        public void RemoveFlag(int num)
        {
            // num is 1-based; a value outside 1..NUM_FLAGS throws IndexOutOfRangeException.
            int n = num - 1;
            if (flags[n].X != -1)
            {
                // Integer division of the map-wide coordinate finds the owning cell, so the flag
                // is taken off that Board and its picture is redrawn.
                int x = flags[n].X / Board.BOARD_SIZE;
                int y = flags[n].Y / Board.BOARD_SIZE;
                boards[x, y].RemoveFlag(num);
                picBoxes[x, y].Image = boards[x, y].GetPicture();
                flags[n].X = -1;
            }
        }

		// Obdoba odstranovani priliz
        public void RemoveStartPos(int num)
        {
            int n = num - 1;
            if (starts[n].X != -1)
            {
                // The cell is found by the same division as in RemoveFlag.
                int x = starts[n].X / Board.BOARD_SIZE;
                int y = starts[n].Y / Board.BOARD_SIZE;
                boards[x, y].RemoveStartPos(num);
                picBoxes[x, y].Image = boards[x, y].GetPicture();
                starts[n].X = -1;
            }
        }

        // funkce pro nastaveni flagu
        // Premistim si x a y na lokalni souradnice vuci miste do ktere se to vykresli na ploce
        public void SetFlag(int num, int x, int y)
        {
            int n = num - 1;
            // Any earlier position of this number is removed first, so no two boards hold the same
            // flag.
            if (flags[n].X != -1) RemoveFlag(num);
            // Division gives the cell and the remainder gives the position inside it; coordinates
            // at or beyond SIZE * BOARD_SIZE fall outside the arrays and throw.
            int boardX = x / Board.BOARD_SIZE;
            int boardY = y / Board.BOARD_SIZE;
            int trueX = x % Board.BOARD_SIZE;
            int trueY = y % Board.BOARD_SIZE;
            // Pokud tam nejaky existuje na co to ma dat
            if (boards[boardX, boardY] != null)
            {
                boards[boardX, boardY].SetFlag(num, trueX, trueY);
                picBoxes[boardX, boardY].Image = boards[boardX, boardY].GetPicture();
                // If the cell is empty, the flag stays unset, and its old position has already
                // been removed above.
                flags[n].X = x;
                flags[n].Y = y;
            }
        }

		// Obdoha nastavovani priliz
        public void SetStartPos(int num, int x, int y)
        {
            int n = num-1;
            if (starts[n].X != -1) RemoveStartPos(num);
            int boardX = x / Board.BOARD_SIZE;
            int boardY = y / Board.BOARD_SIZE;
            int trueX = x % Board.BOARD_SIZE;
            int trueY = y % Board.BOARD_SIZE;
            // As with flags, an empty cell leaves the start unset.
            if (boards[boardX, boardY] != null)
            {
                boards[boardX, boardY].SetStartPos(num, trueX, trueY);
                picBoxes[boardX, boardY].Image = boards[boardX, boardY].GetPicture();
                starts[n].X = x;
                starts[n].Y = y;
            }
        }

        //
        // dalsi funkce
        //

        // Zjisti jestli je prirazena flaga cislo num a pokud ano, tak jeji souradnice da do x a y
        public bool GetFlag(int num, ref int x, ref int y)
        {
            int n = num - 1;
            // On false, x and y keep whatever the caller passed in.
            if (flags[n].X == -1)
                return false;
            x = flags[n].X;
            y = flags[n].Y;
            return true;
        }

		// obdoha jako predchozi
        public bool GetStartPos(int num, ref int x, ref int y)
        {
            int n = num - 1;
            if (starts[n].X == -1)
                return false;
            x = starts[n].X;
            y = starts[n].Y;
            return true;
        }

        // Vymaze vse na plose
        public void Clear()
        {
  
            for (int i = 0; i < SIZE; ++i)
                for (int j = 0; j < SIZE; ++j)
                {
                    // Cells, images, menus and rotation counters are reset together so no cell
                    // keeps stale state; bp is left in place for the next load.
                    rotations[i, j] = 0;
                    contextMenus[i, j].Enabled = false;
                    picBoxes[i, j].Image = null;
                    boards[i, j] = null;
                }

            // Vycisti se priliz a startovni souradnice
            for (int i = 0; i < Flag.NUM_FLAGS; ++i) flags[i].X = -1;
            for (int i = 0; i < StartPos.NUM_STARTS; ++i) starts[i].X = -1;
            name = "NoName";
        }

        // Ze zadaneho streamu (soubor nebo retezec)
        public void LoadFromStream(TextReader sr)
        {
            // Clear runs before the bp check, so without a BoardPanel the field ends up empty.
            Clear();
            if (bp == null) return;
            int rowCounter = 0;
            string tempLine;
            // Flags and starts are buffered and applied only after every line is read, because
            // SetFlag ignores cells that have no board yet, and #F and #S lines may come before
            // the #R rows.
            Position[] tempFlags = new Position[Flag.NUM_FLAGS];
            Position[] tempStarts = new Position[StartPos.NUM_STARTS];
            int i;
            for (i = 0; i < Flag.NUM_FLAGS; ++i) tempFlags[i].X = -1;
            for (i = 0; i < StartPos.NUM_STARTS; ++i) tempStarts[i].X = -1;
            // File coordinates are 1-based and must lie in 1..Map.SIZE; they are stored 0-based.
            int maxC = Map.SIZE;

            // Cte se soubor, dokud je neco co se da cist
            while ((tempLine = sr.ReadLine()) != null)
            {
                // vse je podrex - musi to mit dlzku 2 a zaciatek # - jinak to je komentar
                if (tempLine.Length < 2 || tempLine[0] != '#') continue;
                switch (tempLine[1])
                {
                    // nazev
                    case 'N':
                        if (tempLine.Length > 5)
                        {
                            // For the line #N "Test" of length 9, Substring(4, 4) skips the
                            // four-character prefix and drops the closing quote, giving Test; a
                            // line of length 5 or less keeps NoName.
                            name = tempLine.Substring(4, tempLine.Length - 5);
                        }
                        break;
                    // Priliz
                    case 'F':
                        // Expects #F, a number and x,y: #F 2 5,7 sets flag 2 at 0-based (4, 6).
                        // int.Parse throws FormatException on non-numeric parts, and a later line
                        // for the same number wins.
                        String[] st = tempLine.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (st.Length != 3) break;
                        int tx, ty, td;
                        td = int.Parse(st[1]);
                        if (td > 0 && td <= Flag.NUM_FLAGS)
                        {
                            string[] coords = st[2].Split(new char[] { ',' });
                            if (coords.Length != 2) break;
                            tx = int.Parse(coords[0]);
                            ty = int.Parse(coords[1]);
                            if (tx > 0 && tx <= maxC && ty > 0 && ty <= maxC)
                            {
                                tempFlags[td - 1].X = tx - 1;
                                tempFlags[td - 1].Y = ty - 1;
                            }
                        }
                        break;
                    // Startovni pozice
                    case 'S':
                        // Same layout and checks as #F lines.
                        string[] stx = tempLine.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (stx.Length != 3) break;
                        int sx, sy, sd;
                        sd = int.Parse(stx[1]);
                        if (sd > 0 && sd <= StartPos.NUM_STARTS)
                        {
                            string[] coordss = stx[2].Split(new char[] { ',' });
                            if (coordss.Length != 2) break;
                            sx = int.Parse(coordss[0]);
                            sy = int.Parse(coordss[1]);
                            if (sx > 0 && sx <= maxC && sy > 0 && sy <= maxC)
                            {
                                tempStarts[sd - 1].X = sx - 1;
                                tempStarts[sd - 1].Y = sy - 1;
                            }
                        }
                        break;
                    // Radek s boardy
                    // #R <nazev desky> <rotace desky>
                    case 'R':
                        // Only the first SIZE rows are used; extra #R lines are ignored.
                        if (rowCounter == SIZE) break; // Neni potreba cist
                        // This local array hides the boards field inside the case, so the field is
                        // reached only through LoadBoard and RotateBoardClockwise. A row needs #R
                        // plus three tab-separated cells; otherwise it is skipped and not counted.
                        string[] boards = tempLine.Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);
                        if (boards.Length != 4) break;
                        // Z jednotlivych boardu vytvori strukturu
                        for (i = 1; i < 4; i++)
                        {
                            // Uvnitr jsou ve formatu B "<jmeno boardu>" <rotace>
                            int first = boards[i].IndexOf('"');
                            // A bare B cell has no quote, so IndexOf returns -1 and the cell stays
                            // empty.
                            if (first > 0)
                            {
                                int last = boards[i].IndexOf('"', first + 1);
                                if (last > 0)
                                {
                                    // last + 2 skips the closing quote and the space before the
                                    // rotation, so B "Name" 2 gives 2.
                                    int rot = int.Parse(boards[i].Substring(last + 2));
                                    Board newB = bp.GetBoardByName(boards[i].Substring(first + 1, last - (first + 1)));
                                    // A name the BoardPanel doesn't resolve leaves the cell empty.
                                    if (newB != null)
                                    {
                                        // Cell i of the row is column i - 1, and the row is the
                                        // number of #R lines accepted so far, mirroring the order
                                        // in which SaveToFile writes boards[j, i].
                                        LoadBoard(newB, i - 1, rowCounter);
                                        // A negative rotation stays negative after % 4, so the
                                        // loop runs zero times; each turn also updates rotations,
                                        // so a later save writes the same value.
                                        rot %= 4;
                                        for (int k = 0; k < rot; k++) RotateBoardClockwise(i - 1, rowCounter);
                                    }
                                }
                            }
                        }
                        rowCounter++;
                        break;
                }// switch
            } //while radku v souboru

            // Vlozim priliz a startpozice
            for (int l = 1; l <= Flag.NUM_FLAGS; ++l)
            {
                // These positions are applied after the boards are placed and rotated, so they
                // override the positions that came from the boards.
                int o = l - 1;
                if (tempFlags[o].X != -1)
                    SetFlag(l, tempFlags[o].X, tempFlags[o].Y);
            }
            for (int l = 1; l <= StartPos.NUM_STARTS; ++l)
            {
                int o = l - 1;
                if (tempStarts[o].X != -1)
                    SetStartPos(l, tempStarts[o].X, tempStarts[o].Y);
            }
        }

        public void LoadFromFile(string fileName, bool fullPath)
        {
            // Relative names are resolved under MAPS_PATH; exceptions from opening or parsing
            // reach the caller.
            if (!fullPath)
                fileName = MAPS_PATH + fileName;
            StreamReader sr = new StreamReader(fileName);
            LoadFromStream(sr);
            sr.Close();
        }

        // vraci jestli vsechno dopadlo v poradku
        public bool SaveToFile(string fileName, bool fullPath)
        {
            try
            {
                if (!fullPath)
                    fileName = MAPS_PATH + fileName;
                StreamWriter sw = new StreamWriter(fileName);
                // The name goes in quotes to match the Substring slicing in LoadFromStream.
                sw.WriteLine("#N \"" + name + "\"");
                int i,j;
                // 3 radky s boardy
                for (i = 0; i < SIZE; ++i)
                {
                    sw.Write("#R");
                    // The outer index is the row and the inner one the column, so each #R line
                    // lists one row from left to right; empty cells are written as a bare B.
                    for (j = 0; j < SIZE; j++)
                        if (boards[j, i] != null) sw.Write("\tB \"" + boards[j, i].Name + "\" " + rotations[j, i].ToString());
                        else sw.Write("\tB");
                    sw.WriteLine();
                }
                // Flagy a startovni pozice
                for (j = 0; j < Flag.NUM_FLAGS; j++)
                    if (flags[j].X != -1) sw.WriteLine("#F " + (j + 1) + " " + (flags[j].X + 1) + "," + (flags[j].Y + 1));
                // Coordinates are written 1-based, undoing the minus one applied when reading.
                for (j = 0; j < StartPos.NUM_STARTS; j++)
                    if (starts[j].X != -1) sw.WriteLine("#S " + (j + 1) + " " + (starts[j].X + 1) + "," + (starts[j].Y + 1));
                sw.Close();
            }
            catch (Exception)
            {
                // Any exception while writing is reported as false instead of being thrown.
                return false;
            }
            return true;
        }

        // Stejny format save jako save do stream

        // Pouziti stringbuilderu pro zrychlene serializace / deserializace plochy
        private StringBuilder sb;

        public string SaveToString()
        {
            // sb is created once in the constructor and cleared here, so its buffer is reused
            // between calls.
            sb.Clear();
            // Lines end in \n here, while SaveToFile uses WriteLine; ReadLine accepts both.
            sb.Append("#N \"" + name + "\"\n");
            for (int i = 0; i < SIZE; i++)
            {
                sb.Append("#R");
                for (int j = 0; j < SIZE; ++j)
                    if (boards[j, i] != null)
                        sb.Append("\tB \"" + boards[j, i].Name + "\" " + rotations[j, i].ToString());
                    else
                        sb.Append("\tB");
                sb.Append('\n');
            }
            for (int j = 0; j < Flag.NUM_FLAGS; j++)
                if (flags[j].X != -1)
                    sb.Append("#F " + (j + 1) + " " + (flags[j].X + 1) + "," + (flags[j].Y + 1) + "\n");
            for (int j = 0; j < StartPos.NUM_STARTS; j++)
                if (starts[j].X != -1)
                    sb.Append("#S " + (j + 1) + " " + (starts[j].X + 1) + "," + (starts[j].Y + 1) + "\n");

            return sb.ToString();
        }

        // Otestuje jestli je plocha prazdna
        public bool Empty()
        {
            // Only cells are checked; stored flags and starts don't count.
            for (int i = 0; i < SIZE; ++i)
                for (int j = 0; j < SIZE; ++j)
                    // Pri prvni naplnene desce je to false, bez testovani zbytku
                    if (boards[i, j] != null) return false;

            return true;
        }

		// prekresli plochu graphicsem
        public void Draw(Graphics g)
        {
            // Cells are drawn edge to edge at i * bSize, without the gap and offset used for the
            // picture boxes; empty cells are filled DarkGray like the picture box background.
            for (int i = 0; i < SIZE; ++i)
                for (int j = 0; j < SIZE; ++j)
                    if (picBoxes[i, j].Image != null)
                        g.DrawImage(picBoxes[i, j].Image, i * bSize, j * bSize);
                    else
                        g.FillRectangle(Brushes.DarkGray, i * bSize, j * bSize, bSize, bSize);
        }

        // Preklizne celu plochu jako bitmapu
        public Bitmap GetPicture()
        {
            // The caller receives the bitmap and is responsible for it; the Graphics is disposed
            // here.
            Bitmap b = new Bitmap(SIZE * bSize, SIZE * bSize);
            Graphics g = Graphics.FromImage(b);
            Draw(g);
            g.Dispose();
            return b;
        }

		// nam da field na danem miste zeme
        public BoardItem GetItem(int x, int y)
        {
            // Splits the map-wide tile into a cell and a position inside it, as SetFlag does; an
            // empty cell yields null.
            int fieldX = x / Board.BOARD_SIZE;
            int fieldY = y / Board.BOARD_SIZE;
            if (boards[fieldX, fieldY] == null) return null;
            int boardX = x % Board.BOARD_SIZE;
            int boardY = y % Board.BOARD_SIZE;
            return boards[fieldX, fieldY].GetItem(boardX, boardY);
        }
    }
}
