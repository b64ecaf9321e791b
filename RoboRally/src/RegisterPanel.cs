/*
 * Shows up to eight robots, each with its picture above a CardHolder that displays one chosen
 * register of that robot. SetRobots fills the first slots from a list, hides the rest and shows
 * register 0; ShowRegister then switches all holders to another register, and SelectRobot
 * highlights one robot's holder. Slot positions are fixed once in the static constructor, which
 * runs before the instance constructor reads them.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RoboRally
{
    class RegisterPanel : Control
    {
        private const int MAX_ROBOTS = 8;
        /// <summary>
        /// Holder and picture positions, 105 pixels apart, holders below the pictures.
        /// </summary>
        private static Point[] chPositions;
        private static Point[] rPositions;
        private CardHolder[] holders;
        private PictureBox[] robotPics;
        private List<Robot> robots;

        public RegisterPanel()
        {
            DoubleBuffered = true;
            Size = new Size(900, 170);
            holders = new CardHolder[MAX_ROBOTS];
            robotPics = new PictureBox[MAX_ROBOTS];
            robots = null;
            for (int i = 0; i < MAX_ROBOTS; ++i)
            {
                holders[i] = new CardHolder();
                holders[i].Parent = this;
                holders[i].Left = chPositions[i].X;
                holders[i].Top = chPositions[i].Y;
                robotPics[i] = new PictureBox();
                robotPics[i].Parent = this;
                robotPics[i].Left = rPositions[i].X;
                robotPics[i].Top = rPositions[i].Y;
            }
            // Starts with every slot hidden.
            SetRobots(null);
        }
        /// <summary>
        /// Slot i serves rs[i], so rs must hold at most MAX_ROBOTS robots; null hides all slots.
        /// </summary>
        public void SetRobots(List<Robot> rs)
        {
            robots = rs;
            if (rs == null)
            {
                for (int i = 0; i < MAX_ROBOTS; ++i)
                {
                    robotPics[i].Visible = false;
                    holders[i].AssociatedRegister = null;
                    holders[i].Visible = false;
                }
            }
            else
            {
                int i = 0;
                for(; i < rs.Count; i++)
                {
                    robotPics[i].Image = new Bitmap(rs[i].GetRobotPic(2));
                    robotPics[i].Visible = true;
                    holders[i].Visible = true;
                }
                for (; i < MAX_ROBOTS; ++i)
                {
                    robotPics[i].Visible = false;
                    holders[i].AssociatedRegister = null;
                    holders[i].Visible = false;
                }
                ShowRegister(0);
            }
        }
        /// <summary>
        /// Selects the holder whose robot equals r and deselects the others; a robot not in the
        /// list deselects all.
        /// </summary>
        public void SelectRobot(Robot r)
        {
            if (robots != null)
            {
                for (int i = 0; i < robots.Count; ++i)
                {
                    holders[i].Selected = r == robots[i];
                    holders[i].Invalidate();
                }
            }
        }
        /// <summary>
        /// Needs a list from SetRobots. Robots not alive this round get an empty, hidden holder,
        /// and drops are switched off so cards cannot be placed here.
        /// </summary>
        public void ShowRegister(int register)
        {
            System.Diagnostics.Debug.Assert(register >= 0 && register < Registers.NUM_REGISTERS);
            for (int i = 0; i < robots.Count; ++i)
            {
                if (robots[i].AliveThisRound)
                {
                    holders[i].AssociatedRegister = robots[i].Registers[register];
                    holders[i].Hidden = false;
                }
                else
                {
                    holders[i].AssociatedRegister = null;
                    holders[i].Hidden = true;
                }
                holders[i].AllowDrop = false;
                holders[i].Invalidate();
            }
        }
        static RegisterPanel()
        {
            chPositions = new Point[MAX_ROBOTS]{ new Point(10,50), new Point(115,50), new Point(220,50), new Point(325,50), new Point(430,50), new Point(535,50), new Point(640,50), new Point(745,50)};
            rPositions = new Point[MAX_ROBOTS]{ new Point(10,5), new Point(115,5), new Point(220,5), new Point(325,5), new Point(430,5), new Point(535,5), new Point(640,5), new Point(745,5)};
        }
    }
}
