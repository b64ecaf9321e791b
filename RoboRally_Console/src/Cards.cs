/*
 * Models the programming cards a robot plays, as an abstract priority-ranked card with two
 * concrete kinds: one that moves the robot and one that turns it. A static loader reads a
 * tab-separated card list, builds one card per listed priority with a picture shared across its
 * line, and fills a package. A card applies itself to a robot, reports the cells it would cross,
 * either on the map alone or among other robots, and draws its picture with its priority printed
 * on top. Equality and hashing rest on priority, and each subclass also compares its own move or
 * rotation amount.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Text.RegularExpressions;

namespace RoboRally
{
    public abstract class MotionCard : ICloneable<MotionCard>
    {
        /// <summary>
        /// One font shared by every card, used only by Draw to print the priority.
        /// </summary>
        private static Font priorityFont = new Font(FontFamily.GenericSerif, 17.0f);

        /// <summary>
        /// Priority orders cards through the &lt; and &gt; operators and doubles as the hash code.
        /// </summary>
        private int priority;

        // Pic
        private Bitmap cardPic = null;

        protected MotionCard(int priority)
        {
            this.priority = priority;
        }

        public abstract void Apply(Robot r);

        public abstract Position[] GetPassedPositions(Map m, Robot r);

        public abstract Position[] GetActuallyPassedPositions(GameCore gc, Robot r, List<Robot> allRobots);

        public int GetPriority()
        {
            return this.priority;
        }

        /// <summary>
        /// Compares priority only, so at this level cards of different kinds with the same priority
        /// count as equal; the subclasses add their own type check.
        /// </summary>
        public override bool Equals(object obj)
        {
            MotionCard mc = obj as MotionCard;
            if (mc == null)
            {
                return false;
            }
            else
            {
                return this.priority == mc.priority;
            }
        }

        /// <summary>
        /// Equal cards always share a priority, so this hash stays consistent with the subclass
        /// Equals overrides.
        /// </summary>
        public override int GetHashCode()
        {
            return this.priority;
        }

        /// <summary>
        /// Only lines starting with '#' and split by tabs into exactly three fields are used: the
        /// card type digit, a path whose first and last characters are dropped, and comma-separated
        /// priorities. An IO or argument failure, such as a bad picture file, ends reading
        /// silently, and the cards added so far are still returned.
        /// </summary>
        public static CardPackage<MotionCard> LoadPackageFromFile(string fileName)
        {
            CardPackage<MotionCard> cPackage = new CardPackage<MotionCard>();
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(fileName);
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    if (line.Length == 0 || line[0] != '#')
                    {
                        continue;
                    }
                    string[] parts = line.Split(new char[] { '\t' });
                    if (parts.Length != 3)
                    {
                        continue;
                    }
                    if (parts[0].Length != 2)
                    {
                        continue;
                    }
                    // The second character of the first field must be a digit from 1 to 7; it
                    // picks the card kind below.
                    if (parts[0][1] < '1' || parts[0][1] > '7')
                    {
                        continue;
                    }
                    // The path field needs at least one character between the two stripped end
                    // characters.
                    if (parts[1].Length <= 2)
                    {
                        continue;
                    }
                    // Converts the digit character to its number, so '4' gives 4.
                    int cardType = parts[0][1] - '0';
                    string filePath = parts[1].Substring(1, parts[1].Length - 2);

                    // A single Bitmap is loaded per line, and every card built from that line
                    // holds a reference to it.
                    Bitmap b = new Bitmap(filePath);

                    string[] subparts = parts[2].Split(new char[] { ',' });
                    foreach (string sub in subparts)
                    {
                        int begin, end, each;
                        // A plain number is tried first and yields one card. Otherwise the entry
                        // must match begin..end-step, so "70..130-10" gives priorities 70, 80, and
                        // so on up to 130, which is seven cards. Entries that fail to parse, or
                        // have begin above end or a step of zero or less, are skipped.
                        Match m = Regex.Match(sub, @"([0-9]+)\.\.([0-9]+)-([0-9]+)");
                        if (int.TryParse(sub, out begin))
                        {
                            end = begin;
                            each = 1;
                        }
                        else if (!m.Success
                            || !int.TryParse(m.Groups[1].Value, out begin)
                            || !int.TryParse(m.Groups[2].Value, out end)
                            || !int.TryParse(m.Groups[3].Value, out each)
                            || begin > end
                            || each <= 0)
                        {
                            continue;
                        }

                        while (begin <= end)
                        {
                            MotionCard mc = null;
                            // Types 1 to 3 are turns with amounts 2, -1 and 1, that is U-turn,
                            // left and right. Types 4 to 7 are moves of -1, 1, 2 and 3 cells,
                            // where -1 backs up.
                            switch (cardType)
                            {
                                case 1:
                                    mc = new RotationCard(begin, 2, b);
                                    break;
                                case 2:
                                    mc = new RotationCard(begin, -1, b);
                                    break;
                                case 3:
                                    mc = new RotationCard(begin, 1, b);
                                    break;
                                case 4:
                                    mc = new MoveCard(begin, -1, b);
                                    break;
                                case 5:
                                    mc = new MoveCard(begin, 1, b);
                                    break;
                                case 6:
                                    mc = new MoveCard(begin, 2, b);
                                    break;
                                case 7:
                                    mc = new MoveCard(begin, 3, b);
                                    break;
                                // cardType is already limited to 1..7 above, so this branch only
                                // advances the counter to keep the loop from stalling.
                                default:
                                    begin += each;
                                    continue;
                            }
                            cPackage.AddCard(mc);
                            begin += each;
                        }
                    }
                }

            }
            catch (IOException)
            {
            }
            catch (ArgumentException)
            {
            }
            finally
            {
                // The reader is closed whether reading finished or an exception was swallowed.
                if (sr != null)
                {
                    sr.Close();
                }
            }
            // Expects a full deck of 84 cards; this check runs only in debug builds.
            Debug.Assert(cPackage.NumCards == 84);
            return cPackage;
        }

        protected Bitmap CardPicture
        {
            get
            {
                return this.cardPic;
            }
            set
            {
                this.cardPic = value;
            }
        }

        /// <summary>
        /// Draws nothing when no picture was set. Otherwise the picture goes at the origin and the
        /// priority is printed at x 30 on the top edge.
        /// </summary>
        public void Draw(Graphics g)
        {
            if (cardPic != null)
            {
                g.DrawImage(cardPic, new Point(0, 0));
                g.DrawString(priority.ToString(), priorityFont, Brushes.Black, new PointF(30, 0));
            }
        }

        /// <summary>
        /// Both operators compare priority alone and dereference both operands, so neither may be
        /// null.
        /// </summary>
        public static bool operator <(MotionCard mc1, MotionCard mc2)
        {
            return mc1.priority < mc2.priority;
        }

        public static bool operator >(MotionCard mc1, MotionCard mc2)
        {
            return mc1.priority > mc2.priority;
        }

        public abstract MotionCard Clone();
    }

    public class MoveCard : MotionCard
    {
        /// <summary>
        /// Signed cell count: positive moves forward, and negative backs up against the robot's
        /// facing.
        /// </summary>
        private int move;

        public int Move
        {
            get { return this.move; }
        }

        public MoveCard(int priority, int hm, Bitmap b)
            : base(priority)
        {
            this.move = hm;
            this.CardPicture = b;
        }

        public override void Apply(Robot r)
        {
            r.Move(this.move);
        }

        /// <summary>
        /// A static scratch list reused by every MoveCard. It is cleared on each call, and its
        /// contents are copied into a new array before returning.
        /// </summary>
        private static List<Position> positions = new List<Position>();

        /// <summary>
        /// Walks one cell at a time, the absolute move count times, in the facing direction or its
        /// opposite. It stops before a wall, or on entering a pit, and the pit cell is not
        /// recorded. For example, Move 3 with a wall after the first cell returns one position. The
        /// result is null if no cell was entered.
        /// </summary>
        public override Position[] GetPassedPositions(Map m, Robot r)
        {
            MoveCard.positions.Clear();
            // Step for the counter, always pointing toward zero, so temp reaches 0 after the
            // absolute move count of steps.
            int dir = this.move > 0 ? -1 : 1;
            Position rp = r.RobotPosition;
            Direction d = r.Dir;
            if (this.move < 0) d = d.Opposite();

            int temp = this.move;
            while (temp != 0)
            {
                temp += dir;
                if (!m.HasWall(rp.X, rp.Y, d))
                {
                    rp = d.GetNextPos(rp);
                    if (m.IsPit(rp.X, rp.Y))
                    {
                        break;
                    }
                    MoveCard.positions.Add(rp);
                }
                else
                {
                    break;
                }
            }
            if (MoveCard.positions.Count > 0)
            {
                Position[] p = new Position[MoveCard.positions.Count];
                for (int i = 0; i < p.Length; i++)
                {
                    p[i] = MoveCard.positions[i];
                }
                return p;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike GetPassedPositions, this hands the robot list and game core to Robot's shared
        /// routine, together with this card's move and the robot's facing.
        /// </summary>
        public override Position[] GetActuallyPassedPositions(GameCore gc, Robot r, List<Robot> allRobots)
        {
            return Robot.GetActuallyPassedPositions(gc, r, allRobots, this.move, r.Dir);
        }

        /// <summary>
        /// Requires the other object to be a MoveCard with both the same priority and the same
        /// move.
        /// </summary>
        public override bool Equals(object obj)
        {
            MoveCard bm = obj as MoveCard;
            if (bm == null)
            {
                return false;
            }
            return base.Equals(obj) && bm.move == this.move;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Any move of zero or less prints as Back Up, whatever its size.
        /// </summary>
        public override string ToString()
        {
            if (move > 0)
            {
                return string.Format("Move {0}[{1}]", move, GetPriority());
            }
            else
            {
                return string.Format("Back Up[{0}]", GetPriority());
            }
        }

        /// <summary>
        /// The copy keeps the same picture reference rather than loading a new Bitmap.
        /// </summary>
        public override MotionCard Clone()
        {
            return new MoveCard(this.GetPriority(), this.move, this.CardPicture);
        }
    }

    public class RotationCard : MotionCard
    {
        /// <summary>
        /// Signed turn amount: 1 is right, -1 is left and 2 is a U-turn, matching ToString.
        /// </summary>
        private int rotation;

        public int Rotation
        {
            get { return this.rotation; }
        }

        public RotationCard(int priority, int hm, Bitmap b)
            : base(priority)
        {
            this.rotation = hm;
            this.CardPicture = b;
        }

        public override void Apply(Robot r)
        {
            // Passes the magnitude and whether the amount is positive, so -1 becomes Rotate(1,
            // false).
            r.Rotate((uint)Math.Abs(this.rotation), this.rotation > 0);
        }

        /// <summary>
        /// Turning never leaves the cell, so the only position reported is the robot's current one.
        /// </summary>
        public override Position[] GetPassedPositions(Map m, Robot r)
        {
            return new Position[] { r.RobotPosition };
        }

        /// <summary>
        /// Other robots cannot affect a turn, so this matches GetPassedPositions.
        /// </summary>
        public override Position[] GetActuallyPassedPositions(GameCore gc, Robot r, List<Robot> allRobots)
        {
            return new Position[] { r.RobotPosition };
        }

        public override bool Equals(object obj)
        {
            RotationCard rc = obj as RotationCard;
            if (rc == null)
            {
                return false;
            }
            return base.Equals(obj) && rc.rotation == this.rotation;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }


        /// <summary>
        /// Amounts other than 1, -1 and 2 throw, so only the values the loader produces can be
        /// printed.
        /// </summary>
        public override string ToString()
        {
            switch (this.rotation)
            {
                case 1:
                    return string.Format("Right[{0}]", GetPriority());
                case -1:
                    return string.Format("Left[{0}]", GetPriority());
                case 2:
                    return string.Format("U-Turn[{0}]", GetPriority());
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Like MoveCard.Clone, the copy shares the original's picture.
        /// </summary>
        public override MotionCard Clone()
        {
            return new RotationCard(this.GetPriority(), this.rotation, this.CardPicture);
        }
    }
}
