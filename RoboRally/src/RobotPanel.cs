/*
 * Draws one robot's status (picture, name, lives, next flag, shields and damage tokens) above a
 * row of card holders, one per register, and a power-down picture. SetRobot and ShowCards store
 * the robot and two flags, then UpdateRobot copies them onto every holder and the picture and
 * repaints; OnPaint reads the rest straight from the robot. Clicking the picture changes the
 * robot's choice for the next round, but only while the panel is editable. With no robot, the
 * holders and the picture are hidden and nothing is painted.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RoboRally
{
    /// <summary>
    /// Panel at the bottom of the main window that shows one robot and its registers.
    /// While editable, the player drags cards into the registers and switches power down.
    /// </summary>
    class RobotPanel : Control
    {
        private static Font nameFont = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold);
        private static Font dataFont = new Font(FontFamily.GenericSansSerif, 10);
        private CardHolder[] holders;
        private PictureBox powerDownPic;
        private Robot robot = null;
        private bool editable = false;
        private bool showCards = false;

        public RobotPanel()
        {
            DoubleBuffered = true;
            Size = new Size(900, 170);
            // One holder per register, at x 330, 420, 510 and so on. UpdateRobot later binds
            // holder i to robot.Registers[i].
            holders = new CardHolder[Registers.NUM_REGISTERS];
            for (int i = 0; i < holders.Length; ++i)
            {
                holders[i] = new CardHolder();
                holders[i].Parent = this;
                holders[i].Left = 330 + i * 90;
                holders[i].Top = 25;
            }
            powerDownPic = new PictureBox();
            powerDownPic.Parent = this;
            powerDownPic.Left = 10;
            powerDownPic.Top = 120;
            powerDownPic.SizeMode = PictureBoxSizeMode.AutoSize;
            powerDownPic.Click += delegate(object sender, System.EventArgs e)
            {
                // A panel that only shows a robot ignores clicks. UpdateRobot then swaps the
                // picture to match the new choice.
                if (robot != null && editable)
                {
                    robot.PowerDownNextRound = !robot.PowerDownNextRound;
                    UpdateRobot();
                }
            };
            // The panel starts with no robot and not editable, so every holder and the picture
            // stay hidden until a robot is set.
            SetRobot(null, false);
        }

        public void SetRobot(Robot r, bool editable)
        {
            robot = r;
            // Editable is forced to false when there is no robot, so the click handler and the
            // drop targets stay off.
            this.editable = r != null && editable;
            UpdateRobot();
        }

        public void ShowCards(bool show)
        {
            showCards = show;
            UpdateRobot();
        }

        /// <summary>
        /// Only the holder at the given index is marked as selected. An index outside 0 to
        /// NUM_REGISTERS-1 clears every selection.
        /// </summary>
        public void SelectCard(int register)
        {
            for (int i = 0; i < holders.Length; ++i)
            {
                holders[i].Selected = i == register;
                holders[i].Invalidate();
            }
        }

        public void InvalidateHolders()
        {
            UpdateRobot();
        }

        private void UpdateRobot()
        {
            for (int i = 0; i < holders.Length; ++i)
            {
                holders[i].Visible = robot != null;
                holders[i].AssociatedRegister = robot == null ? null : robot.Registers[i];
                // Cards are hidden unless the player is programming (editable) or ShowCards(true)
                // was called.
                holders[i].Hidden = !editable && !showCards;
                // A locked register accepts no drop, even while the panel is editable.
                holders[i].AllowDrop = editable && !holders[i].Locked;
                holders[i].Enabled = editable;
                holders[i].Invalidate();
            }
            powerDownPic.Visible = robot != null;
            if (robot != null)
                powerDownPic.Image = (editable ? robot.PowerDownNextRound : robot.PowerDown) ? CommonBitmaps.PowerDownOn : CommonBitmaps.PowerDownOff;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (robot == null) return;
            Graphics g = e.Graphics;
            g.DrawImage(robot.GetRobotPic(3), 10, 10);
            g.DrawString(robot.FullName, nameFont, Brushes.Black, 95, 10);
            g.DrawString(string.Format("Lives: {0}   Next flag: {1}   Shields: {2}", robot.Lives, robot.NextFlag, robot.Shields),
                dataFont, Brushes.Black, 95, 35);
            g.DrawString("Damage:", dataFont, Brushes.Black, 95, 60);
            // One slot per possible damage point, 22 pixels apart. The first robot.Damage slots
            // are filled: Damage 3 fills slots 0 to 2.
            for (int i = 0; i < Robot.MAX_DAMAGE; ++i)
                g.DrawImage(i < robot.Damage ? CommonBitmaps.DamageToken : CommonBitmaps.DamageTokenEmpty, 95 + i * 22, 82);
            g.DrawString(editable ? "Power down next round (click)" : "Power down", dataFont, Brushes.Black, 40, 124);
        }
    }
}
