/*
 * Checks three window controls without showing them: LogForm adding only new log lines,
 * PictureViewer clamping and centring its position, and RobotPanel's rules for seeing and dropping
 * cards. Private fields are read through Gui.Field.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using Xunit;

namespace RoboRally.Tests
{
    public class ControlTests
    {
        public ControlTests() { Gui.UseDataFolder(); }

        [Fact]
        public void TheLogWindowAddsOnlyLinesItHasNotShown()
        {
            using (LogForm f = new LogForm())
            {
                var lines = new List<string> { "a", "b" };
                ListBox box = Gui.Field<ListBox>(f, "listBox1");

                // The second call passes the same list with one more line, so only "c" may be
                // added, not "a" and "b" again.
                f.AppendLog(lines);
                lines.Add("c");
                f.AppendLog(lines);
                Assert.Equal(new object[] { "a", "b", "c" }, box.Items.Cast<object>());

                // After ClearLog the count of shown lines starts over, so a shorter list is shown
                // in full.
                f.ClearLog();
                f.AppendLog(new List<string> { "x" });
                Assert.Equal(new object[] { "x" }, box.Items.Cast<object>());
            }
        }

        [Fact]
        public void ThePictureViewerStaysInsideTheShownPartAndCentresOnATarget()
        {
            using (PictureViewer pv = new PictureViewer())
            {
                pv.Size = new Size(210, 110);
                pv.ShownSize = new Point(1000, 1000);

                // Out-of-range values are clamped: x -50 becomes 0 and y 5000 becomes 900.
                pv.ImagePosition = new Point(-50, 5000);
                Assert.Equal(new Point(0, 900), pv.ImagePosition);

                // Centring on (500, 500) must give a top-left of (400, 450), which is 100 and 50
                // less than the target.
                pv.TargetPoint(new Position(500, 500));
                Assert.Equal(new Point(400, 450), pv.ImagePosition);
            }
        }

        [Fact]
        public void TheRobotPanelLetsOnlyTheProgrammingPlayerSeeAndMoveCards()
        {
            Robot r = new Robot(0, null);
            using (RobotPanel panel = new RobotPanel())
            {
                CardHolder[] holders = Gui.Field<CardHolder[]>(panel, "holders");

                // When editable, every holder takes drops and shows its card, and each holder is
                // bound to the robot's own register.
                panel.SetRobot(r, true);
                Assert.All(holders, h => Assert.True(h.AllowDrop && !h.Hidden));
                Assert.Same(r.Registers[0], holders[0].AssociatedRegister);

                // When the panel only shows the robot, cards are hidden and drops are refused
                // until ShowCards(true) reveals the cards.
                panel.SetRobot(r, false);
                Assert.All(holders, h => Assert.True(!h.AllowDrop && h.Hidden));
                panel.ShowCards(true);
                Assert.All(holders, h => Assert.False(h.Hidden));
            }
        }
    }
}
