/*
 * Draws the game's robots as 40-pixel rows, each showing the robot's picture, the robot and player
 * names, and a line with flag, lives, damage and shields. SetRobots replaces the list with the
 * given robots sorted by ascending Id. Clicking a row selects and highlights it and reports the
 * robot through the RobotSelected callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;
using System.Drawing;

namespace RoboRally
{
    /// <summary>
    /// This is the panel with the list of robots in the game
    /// </summary>
    class RobotsList : Control
    {
        private const int rowHeight = 40;
        // Margin between cell frames and contents
        private const int cellMargin = 2;
        /// <summary>
        /// The robots are drawn in this order
        /// </summary>
        private List<Robot> robots;
        public List<Robot> Robots { get { return robots; } private set { robots = value; } }
        public void SetRobots(List<Robot> robots)
        {
            Robots.Clear();
            Robots.AddRange(robots);
            // Subtracting the Ids sorts the robots in ascending Id order.
            Robots.Sort(delegate(Robot r1, Robot r2) { return r1.Id - r2.Id; });
        }


        private static Font nameFont = new Font(FontFamily.GenericSansSerif, 10);
        private static Font dataFont = new Font(FontFamily.GenericSansSerif, 10);
        private int selectedRobot = -1;

        public RobotsList()
        {
            this.Robots = new List<Robot>();
            this.ClientSize = new Size(200, 200);
            this.DoubleBuffered = true;
            this.Dock = DockStyle.Fill;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics gc = e.Graphics;
            gc.FillRectangle(new SolidBrush(this.BackColor), e.ClipRectangle);
            int y = 0;

            for (int i = 0; i < Robots.Count; i++)
            {
                // The selected row gets a light green fill, inset by cellMargin from the row
                // edges.
                if (i == selectedRobot)
                    gc.FillRectangle(Brushes.LightGreen, 2, y + cellMargin, ClientSize.Width - cellMargin * 2, rowHeight - cellMargin * 2);
                Robot r = Robots[i];
                gc.DrawImage(r.GetRobotPic(1), 0, y);
                string n = r.RobotName + " - " + r.PlayersName;
                // Text starts at x = rowHeight, to the right of the picture. The name sits near
                // the top of the row and the status line near the bottom.
                gc.DrawString(n, nameFont, Brushes.Black, rowHeight, y + 3 + cellMargin);
                string s = String.Format("Fl:{0}  Li:{1}  Dam:{2}  Shie:{3}", r.NextFlag, r.Lives, r.Damage, r.Shields);
                gc.DrawString(s, dataFont, Brushes.Black, rowHeight, y + rowHeight - 15 - cellMargin);
                y += rowHeight;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // The row index comes from the click height; for example, Y = 95 gives row 2. A click
            // below the last row deselects.
            SelectRobot(e.Y / rowHeight);
        }

        public void SelectRobot(int i)
        {
            // An out-of-range index clears the selection and reports null to the callback.
            if (i >= 0 && i < Robots.Count)
            {
                selectedRobot = i;
                if (RobotSelected != null)
                {
                    RobotSelected(Robots[i]);
                }
            }
            else
            {
                selectedRobot = -1;
                if (RobotSelected != null)
                {
                    RobotSelected(null);
                }
            }
            Invalidate();
        }

        /// <summary>
        /// Unlike an out-of-range SelectRobot, this clears the highlight without invoking
        /// RobotSelected.
        /// </summary>
        public void UnselectRobot()
        {
            selectedRobot = -1;
            Invalidate();
        }

        public delegate void RobotSelect(Robot r);
        public RobotSelect RobotSelected { get; set; }
    }
}
