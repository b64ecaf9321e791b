/*
 * Keeps a game's event log as a list of text lines in memory. Every method appends only while
 * Logging is true and returns the same instance, so calls can be chained, for example
 * log.CardExecuted(r, c).TouchFlag(r, 1). The two card-list methods build their line in one shared
 * StringBuilder, which is cleared before each use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RoboRally
{
    public class GameLog
    {
        /// <summary>
        /// The getter exposes the list itself; it is set only in the constructor.
        /// </summary>
        public List<String> Lines { get; private set; }

        /// <summary>
        /// Switching this off stops new lines from being added but keeps the lines already
        /// collected.
        /// </summary>
        public bool Logging { get; set; }

        private StringBuilder sb = new StringBuilder();

        public GameLog()
        {
            this.Lines = new List<string>();
            // Logging starts switched on, so a new log records everything until a caller turns it
            // off.
            this.Logging = true;
        }

        public GameLog AddLine(String s)
        {
            if (Logging)
            {
                Lines.Add(s);
            }

            return this;
        }

        public GameLog AddEmptyLine()
        {
            if (Logging)
            {
                Lines.Add("");
            }
            return this;
        }

        /// <summary>
        /// Writes a header line and then either every card on one comma-separated line or "NONE"
        /// for an empty hand.
        /// </summary>
        public GameLog CardsDealed(Robot r, List<MotionCard> cards)
        {
            if (Logging)
            {
                AddLine(r.FullName + " was dealt following cards:");
                if (cards.Count > 0)
                {
                    sb.Clear();
                    sb.Append(cards[0].ToString());
                    for (int i = 1; i < cards.Count; ++i)
                    {
                        sb.Append(", ");
                        sb.Append(cards[i].ToString());
                    }
                    AddLine(sb.ToString());
                }
                else
                {
                    AddLine("NONE");
                }
            }
            return this;
        }

        /// <summary>
        /// Walks every register in order and appends "[Locked]" after a locked card's text. An
        /// empty register adds no text, but its separator still appears, so a card, an empty slot
        /// and a card give "X, , Y".
        /// </summary>
        public GameLog CardsChosen(Robot r)
        {
            if (Logging)
            {
                AddLine(r.FullName + " has chosen following cards:");
                sb.Clear();
                for (int i = 0; i < Registers.NUM_REGISTERS; ++i)
                {
                    if (r.Registers[i].Card != null)
                    {
                        sb.Append(r.Registers[i].Card.ToString());
                        if (r.Registers[i].Locked)
                        {
                            sb.Append("[Locked]");
                        }
                    }
                    // Index 4 is taken as the last register, so no comma follows it.
                    if (i != 4)
                    {
                        sb.Append(", ");
                    }
                }
                AddLine(sb.ToString());
            }
            return this;
        }

        /// <summary>
        /// Writes four lines per robot in list order: name, damage, lives and next flag.
        /// </summary>
        public GameLog PrintRobots(List<Robot> robots)
        {
            if (Logging)
            {
                for (int i = 0; i < robots.Count; ++i)
                {
                    Robot r = robots[i];
                    AddLine(r.FullName + ":");
                    AddLine("Damage: " + r.Damage.ToString());
                    AddLine("Lives: " + r.Lives.ToString());
                    AddLine("Next flag " + r.NextFlag.ToString());
                }
            }
            return this;
        }

        public GameLog CardExecuted(Robot r, MotionCard c)
        {
            if (Logging)
            {
                AddLine(r.FullName + " executed card: " + c.ToString());
            }
            return this;
        }

        public GameLog LaserDamage(Robot r, int damage)
        {
            if (Logging)
            {
                // A robot no longer alive this round gets " and died" appended to the same line.
                AddLine(r.FullName + " got laser damage: " + damage.ToString() + (r.AliveThisRound ? "" : " and died"));
            }
            return this;
        }

        public GameLog CBMove(Robot r)
        {
            if (Logging)
            {
                AddLine(r.FullName + " moved by conveyor belt ");
            }
            return this;
        }

        public GameLog Pushed(Robot r)
        {
            if (Logging)
            {
                AddLine(r.FullName + " pushed by a pusher ");
            }
            return this;
        }

        public GameLog GearRotation(Robot r, Gear g)
        {
            if (Logging)
            {
                // The gear's Clockwise flag picks the word written after "rotated by gear".
                AddLine(r.FullName + " rotated by gear " + (g.Clockwise ? "clockwise" : "counterclockwise"));
            }
            return this;
        }


        public GameLog TouchFlag(Robot r, int flag)
        {
            if (Logging)
            {
                AddLine(r.FullName + " touched flag number " + flag.ToString());
            }
            return this;
        }

        public GameLog Pitfall(Robot r)
        {
            if (Logging)
            {
                AddLine(r.FullName + " has fallen into a bottomless pit");
            }
            return this;
        }

    }
}
