/*
 * Loads a 12 by 12 RoboRally board from a tab-separated text file and keeps it as a grid of
 * BoardItem cells indexed [x, y], plus the 0-based position of each numbered flag and start
 * position. The layout can then be rotated, edited, drawn and copied. The file constructor builds
 * templates from D records and builds cells from R records out of those templates. Only after the
 * whole file is read does it fill untouched cells with empty items and attach Flag and StartPos
 * elements to their cells. The flag and start arrays mirror what sits on the cells, so SetFlag,
 * RemoveFlag, the rotations and the copy constructor update both together.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace RoboRally
{
    public class Board
    {
        #region constants
        public const int BOARD_SIZE = 12;
        #endregion

        #region Board properties

        private string name = "NoName";
        public string Name
        {
            get { return name; }
        }
        /// <summary>
        /// Indexed [x, y]: R records fill board[column, row], so the first index runs along a row
        /// and the second runs down the file.
        /// </summary>
        private BoardItem[,] board = new BoardItem[BOARD_SIZE, BOARD_SIZE];
        /// <summary>
        /// Slot n-1 holds flag n. An X of -1 marks a flag that is not on the board. Only X is
        /// tested, so Y may keep a stale value after removal.
        /// </summary>
        private Position[] flags = new Position[Flag.NUM_FLAGS];
        /// <summary>
        /// Same layout and -1 convention as flags, for start positions.
        /// </summary>
        private Position[] starts = new Position[StartPos.NUM_STARTS];

        #endregion

        #region construction from metadata
        
        /// <summary>
        /// Throws on malformed D, R or N records, on more than BOARD_SIZE R records, and on an R
        /// cell naming a template not yet defined (lookup happens while reading, so D records must
        /// come first). F and S records with the wrong shape or out-of-range numbers are skipped,
        /// but int.Parse still throws on non-numeric text.
        /// </summary>
        public Board(string fileName)
        {
            // index to dictionary must be unique
            // this dictionary conains templates of board items that will be used as
            // tamplate for real board
            Dictionary<string, BoardItem> templates = new Dictionary<string, BoardItem>();
            string str;
            int row = 0;

            // initialization to empty cells
            for (int i = 0; i < BOARD_SIZE; i++)
                for (int j = 0; j < BOARD_SIZE; j++)
                    board[i, j] = null;

            // Position is a struct, so this writes the array element in place. X = -1 is the unset
            // marker that the postprocessing loops after the file is read test for.
            for (int i = 0; i < Flag.NUM_FLAGS; i++)
                flags[i].X = -1;
            for (int i = 0; i < StartPos.NUM_STARTS; i++)
                starts[i].X = -1;

            // open file
            StreamReader sr = new StreamReader(fileName);
            while ((str = sr.ReadLine()) != null)
            {
                // Lines not starting with '#', or shorter than two characters, are ignored. The
                // second character picks the record kind, and unknown kinds fall through the
                // switch.
                if (str.Length >= 2 && str[0] == '#')
                {
                    int indx;
                    string itemName;
                    string[] parts;
                    int x, y;
                    #region analyze line

                    switch (str[1])
                    {
                        #region definition of new template
                        case 'D':
                            // D <TEMPLATE-INDEX> <TYPE> <ATTRIBUTES>
                            itemName = GetNextRec(str, 2, out indx);
                            // GetNextRec returns null when no tab-separated record follows index
                            // 2.
                            if (itemName == null)
                                throw new System.Exception("Bad definition record");
                            // Removing before adding lets a repeated template name replace the
                            // earlier definition instead of making Dictionary.Add throw on the
                            // duplicate key.
                            templates.Remove(itemName);
                            string srType = GetNextRec(str, indx, out indx);
                            string attributes = GetNextRec(str, indx, out indx);
                            if (srType == null || attributes == null)
                                throw new System.Exception("Bad definition record");
                            BoardItem  bi = BoardItem.Create(srType, attributes);
                            templates.Add(itemName, bi);
                            break;
                        #endregion
                        #region definition of one line in board
                        case 'R':
                            // R\t<Index of first element> <index of th second object> ...
                            // Each row contains the same number of elements
                            if (row >= BOARD_SIZE)
                                throw new System.Exception("Too much rows");
                            // R records are numbered by their order in the file, whatever lines
                            // lie between them: the first becomes y = 0, the next y = 1, and so
                            // on.
                            int currentRow = row;
                            row++;
                            indx = 2;
                            // Up to BOARD_SIZE cell records are read per row. A shorter row leaves
                            // the rest null for the empty-item pass after the loop, and records
                            // past the twelfth are ignored.
                            for (int j = 0; j < BOARD_SIZE; j++)
                            {
                                string srItem = GetNextRec(str, indx, out indx);
                                // this is normal situation, so that no exception is thrown
                                if (srItem == null)
                                    break;
                                // A cell record must be longer than two characters. Its first two
                                // characters are skipped, the template name runs from index 2 to
                                // the next space, and anything after that space is the cell's
                                // attribute string. For a 9-character record with a space at index
                                // 5, the name is characters 2 to 4 and the attributes are
                                // characters 6 to 8.
                                if (srItem.Length <= 2)
                                    throw new System.Exception("Bad record in row");
                                int begIndex = srItem.IndexOf(' ', 2);
                                if (begIndex == -1)
                                    begIndex = srItem.Length;
                                string itemTemplateName = srItem.Substring(2, begIndex - 2);
                                BoardItem tmpl;
                                if (!templates.TryGetValue(itemTemplateName, out tmpl))
                                    throw new System.Exception("Unknown name of item");
                                string attrib = "";
                                if (begIndex != srItem.Length)
                                    attrib = srItem.Substring(begIndex+1, srItem.Length-begIndex-1);
                                // The cell is built by CreateCloned from the shared template, its
                                // board position and the per-cell attribute string, which is empty
                                // when the record has no space.
                                board[j, currentRow] = BoardItem.CreateCloned(tmpl, new Position(j, currentRow), attrib);
                            }
                            break;
                        #endregion
                        #region definition of name of board
                        case 'N':
                            // The name is the text from index 4 up to but not including the last
                            // character, so a 10-character line gives a 5-character name. Lines of
                            // 5 characters or fewer throw.
                            if (str.Length <= 5)
                                throw new System.Exception("Bad name record");
                            name = str.Substring(4, str.Length - 5);
                            break;
                        #endregion
                        #region definition of flags placement
                        case 'F':
                            // Expects three space-separated parts: the tag, a 1-based flag number
                            // and "x,y" in 1-based coordinates. For example, "#F 2 3,12" stores
                            // flag 2 at x = 2, y = 11. A later record for the same number
                            // overwrites an earlier one.
                            parts = str.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                            if (parts.Length != 3)
                                break;
                            indx = int.Parse(parts[1]);
                            if (indx < 1 || indx > Flag.NUM_FLAGS)
                                break;
                            parts = parts[2].Split(new char[] { ',' });
                            if (parts.Length != 2)
                                break;
                            x = int.Parse(parts[0]);
                            y = int.Parse(parts[1]);
                            if (x < 1 || x > BOARD_SIZE || y < 1 || y > BOARD_SIZE)
                                break;
                            flags[indx - 1].X = x - 1;//numbering is 1..BOARD_SIZE
                            flags[indx - 1].Y = y - 1;
                            break;
                        #endregion
                        #region definition of start position
                        case 'S':
                            // Parsed exactly like F records, but into the start position array.
                            parts = str.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                            if (parts.Length != 3)
                                break;
                            indx = int.Parse(parts[1]);
                            if (indx < 1 || indx > StartPos.NUM_STARTS)
                                break;
                            parts = parts[2].Split(new char[] { ',' });
                            if (parts.Length != 2)
                                break;
                            x = int.Parse(parts[0]);
                            y = int.Parse(parts[1]);
                            if (x < 1 || x > BOARD_SIZE || y < 1 || y > BOARD_SIZE)
                                break;
                            starts[indx - 1].X = x - 1;
                            starts[indx - 1].Y = y - 1;
                            break;
                        #endregion
                        #region end of file
                        // E is accepted but does not stop reading; lines after it are still
                        // processed.
                        case 'E':
                            break;
                        #endregion

                    }
                    #endregion
                }
            }
            //file close
            sr.Close();
            // cells without an item get an empty background
            for (int i = 0; i < BOARD_SIZE; i++)
                for (int j = 0; j < BOARD_SIZE; j++)
                    if (board[i, j] == null)
                        board[i, j] = BoardItem.CreateEmptyItem(new Position(i, j));
            // postprocessing: flags are set according to file
            for (int i = 0; i < Flag.NUM_FLAGS; i++)
                if (flags[i].X != -1)
                {
                    // Flags are attached only now, after every cell exists. A flag can therefore
                    // sit on a cell no R record defined, which has just become an empty item. Flag
                    // receives the 1-based number.
                    board[flags[i].X, flags[i].Y].AddElement(new Flag(i + 1));
                }
            for (int i = 0; i < StartPos.NUM_STARTS; i++)
                if (starts[i].X != -1)
                {
                    board[starts[i].X, starts[i].Y].AddElement(new StartPos(i + 1));
                }
        }
        #endregion

        #region construction from data 
        /// <summary>
        /// Copy constructor: every cell is copied through its item's Clone, and flag and start
        /// positions copy as struct values. The source must be fully constructed, since every cell
        /// is dereferenced.
        /// </summary>
        public Board(Board b)
        {
            name = b.name;
            for (int i = 0; i < BOARD_SIZE; i++)
            {
                for (int j = 0; j < BOARD_SIZE; j++)
                    board[i, j] = b.board[i,j].Clone();
            }
            for (int i = 0; i < Flag.NUM_FLAGS; i++)
                flags[i] = b.flags[i];
            for (int i = 0; i < StartPos.NUM_STARTS; i++)
                starts[i] = b.starts[i];
        }
        #endregion

        #region manipulation with construction
        /// <summary>
        /// num is 1-based; an out-of-range num, x or y throws IndexOutOfRangeException. An earlier
        /// placement of the same number is removed from its old cell first, so the array records
        /// one cell per number.
        /// </summary>
        public void SetFlag(int num, int x, int y)
        {
            int n = num - 1;
            if (flags[n].X != -1)
                RemoveFlag(num);
            board[x, y].AddElement(new Flag(num));
            flags[n].X = x;
            flags[n].Y = y;
        }
        /// <summary>
        /// Same rules as SetFlag, for start positions.
        /// </summary>
        public void SetStartPos(int num, int x, int y)
        {
            int n = num - 1;
            if (starts[n].X != -1)
                RemoveStartPos(num);
            board[x, y].AddElement(new StartPos(num));
            starts[n].X = x;
            starts[n].Y = y;
        }
        /// <summary>
        /// Rotates board clockwisely. Robots eye will be correctly changed as like other objects.
        /// </summary>
        public void Rotate90DegClockwise()
        {
            // Items are moved, not copied: each object is rotated, given its new position and
            // stored in a fresh array. For size 12 the mapping is new x = 11 - y, new y = x, so
            // (0, 0) ends at (11, 0) and (3, 5) ends at (6, 3).
            BoardItem[,] newBoard = new BoardItem[BOARD_SIZE,BOARD_SIZE];
            for (int i = 0; i < BOARD_SIZE; i++)
            {
                for (int j = 0; j < BOARD_SIZE; j++)
                {
                    int newIndex = BOARD_SIZE - j - 1;
                    newBoard[newIndex, i] = board[i, j];
                    newBoard[newIndex, i].Rotate90DegClockwise();
                    newBoard[newIndex, i].Pos = new Position(newIndex, i);
                }
            }
            board = newBoard;
            // Flag and start positions use the same mapping so they keep matching their cells;
            // unset entries (X = -1) are left alone.
            for(int i=0;i<Flag.NUM_FLAGS;i++)
                if(flags[i].X != -1)
                    flags[i] = new Position(BOARD_SIZE-flags[i].Y-1, flags[i].X);
            for (int i = 0; i < StartPos.NUM_STARTS; i++)
                if (starts[i].X != -1)
                    starts[i] = new Position(BOARD_SIZE-starts[i].Y-1, starts[i].X);
        }
        /// <summary>
        /// Rotates board counter clockwisely. Robots eye will be correctly changed as like other objects.
        /// </summary>
        public void Rotate90DegCounterClockwise()
        {
            // Inverse of the clockwise rotation: for size 12, new x = y and new y = 11 - x, so (0,
            // 0) ends at (0, 11) and (3, 5) at (5, 8).
            BoardItem[,] newBoard = new BoardItem[BOARD_SIZE, BOARD_SIZE];
            for (int i = 0; i < BOARD_SIZE; i++)
            {
                for (int j = 0; j < BOARD_SIZE; j++)
                {
                    int newIndex = BOARD_SIZE - i - 1;
                    newBoard[j, newIndex] = board[i, j];
                    newBoard[j, newIndex].Rotate90DegCounterClockwise();
                    newBoard[j, newIndex].Pos = new Position(j, newIndex);
                }
            }
            board = newBoard;
            // Same mapping for flags and starts, skipping unset entries.
            for (int i = 0; i < Flag.NUM_FLAGS; i++)
                if (flags[i].X != -1)
                    flags[i] = new Position(flags[i].Y, BOARD_SIZE - flags[i].X - 1);
            for (int i = 0; i < StartPos.NUM_STARTS; i++)
                if (starts[i].X != -1)
                    starts[i] = new Position(starts[i].Y, BOARD_SIZE - starts[i].X - 1);
        }
        
        #endregion 

        #region Board file processing

        /// <summary>
        /// Finds the first tab at or after start, skips the whole run of tabs, and returns the
        /// index of the first character after them. Returns -1 when there is no tab or when the
        /// tabs run to the end. Text before that first tab belongs to no record.
        /// </summary>
        private int IndexOfNextRec(string str, int start)
        {
            int ret = str.IndexOf('\t', start);
            if (ret == -1) return -1;
            while (ret < str.Length && str[ret] == '\t')
                ret++;
            if (ret == str.Length)
                return -1;
            return ret;
        }
        /// <summary>
        ///  Returns next record. Next is after given index in string. Record is plain 
        /// string between two separators.
        /// </summary>
        /// <param name="str">source string</param>
        /// <param name="start">index in the string</param>
        /// <param name="end">index just after the record, -1 if there is none</param>
        /// <returns>record, if something, null otherwise</returns>
        private string GetNextRec(string str, int start, out int end)
        {
            end = -1;
            int indBeg = IndexOfNextRec(str, start);
            if (indBeg == -1) return null;
            // The record ends at the next tab or at the end of the string, and end reports that
            // index so the next call resumes there. For the line #D<tab>A<tab>B read from index 2,
            // the calls give "A" (end 4), then "B" (end 6), then null.
            int indEnd = str.IndexOf('\t', indBeg + 1);
            if (indEnd == -1) indEnd = str.Length;
            end = indEnd;
            return str.Substring(indBeg, indEnd - indBeg);
        }

        #endregion

        #region board drawing
        /// <summary>
        /// Draw board into the Graphics object parameter.
        /// </summary>
        /// <param name="g">Graphics used to draw board.</param>
        public void Draw(Graphics g)
        {
            // Draw receives no coordinates, so where each cell appears depends on the item's own
            // state.
            for (int i = 0; i < BOARD_SIZE; i++)
            {
                for (int j = 0; j < BOARD_SIZE; j++)
                    board[i, j].Draw(g);
            }
        }

        /// <summary>
        /// Creates current Board representation
        /// </summary>
        /// <returns>Bitmap.</returns>
        public Bitmap GetPicture()
        {
            // The bitmap side is BOARD_SIZE times the cell size at zoom level 0. The Graphics is
            // disposed here, while the returned Bitmap belongs to the caller.
            int size = BOARD_SIZE * BoardItem.GetSizeFromZoom(0);
            Bitmap b = new Bitmap(size, size);
            Graphics g = Graphics.FromImage(b);
            Draw(g);
            g.Dispose();
            return b;
        }
        #endregion

        #region board data collectors
        /// <summary>
        /// num is 1-based. pos is written only when the flag is placed; otherwise it keeps the
        /// caller's value and false is returned.
        /// </summary>
        public bool GetFlag(int num, ref Position pos) 
        {
            int n = num - 1;
            if (flags[n].X != -1)
            {
                pos = flags[n];
                return true;
            }
            return false;
        }
        /// <summary>
        /// Clears the flag from its cell and marks the slot unset; for an absent flag it does
        /// nothing.
        /// </summary>
        public void RemoveFlag(int num)
        {
            int n = num - 1;
            if (flags[n].X != -1)
            {
                board[flags[n].X, flags[n].Y].RemoveFlag();
                flags[n].X = -1;
            }
        }
        /// <summary>
        /// Same contract as GetFlag, for start positions.
        /// </summary>
        public bool GetStartPos(int num, ref Position pos)
        {
            int n = num - 1;
            if (starts[n].X != -1)
            {
                pos = starts[n];
                return true;
            }
            return false;
        }
        public void RemoveStartPos(int num)
        {
            int n = num - 1;
            if (starts[n].X != -1)
            {
                board[starts[n].X, starts[n].Y].RemoveStartPos();
                starts[n].X = -1;
            }
        }

        /// <summary>
        /// Hands out the cell's CloneNB() result. Every cell is non-null once a constructor
        /// finishes, so no null check is needed.
        /// </summary>
        public BoardItem GetItem(int x, int y)
        {
            return board[x, y].CloneNB();
        }
        #endregion
    }
}
