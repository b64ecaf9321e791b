/*
 * Checks the main window's File menu and the map screen form. CheckMap must return null for a
 * complete map and otherwise a message naming what is missing. A map saved to the maps folder must
 * be listed by Maps and load back with its flags. Each form is built in a using block so its
 * window is disposed.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RoboRally.Tests
{
    public class MapScreenTests
    {
        public MapScreenTests() { Gui.UseDataFolder(); }

        [Fact]
        public void TheMainWindowOpensWithItsMenus()
        {
            using (MainForm f = new MainForm())
            {
                MenuStrip menu = f.MainMenuStrip;
                var file = (ToolStripMenuItem)menu.Items[0];
                // The empty text is the separator between "Load game..." and "Exit".
                Assert.Equal(new[] { "New game...", "Save game...", "Load game...", "", "Exit" },
                    file.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.Contains(menu.Items.Cast<ToolStripItem>(), i => i.Text == "View");
            }
        }

        [Fact]
        public void AShippedMapIsAcceptedAndABrokenOneIsRefusedWithWhatItLacks()
        {
            using (MakeBoardFieldForm f = new MakeBoardFieldForm())
            {
                // A new form has no map loaded, so the message names the board.
                Assert.Contains("board", f.CheckMap());

                Gui.LoadMap(f, "Island Hop");
                Assert.Null(f.CheckMap());

                // Removing start position 5 from a valid map must be reported with its number.
                f.BoardField.RemoveStartPos(5);
                Assert.Contains("start position 5", f.CheckMap());

                // After flags 1 and 2 are removed, the message must mention a flag.
                f.BoardField.RemoveFlag(1);
                f.BoardField.RemoveFlag(2);
                Assert.Contains("flag", f.CheckMap());

                // A map read from text, whose two named boards must be refused with a message
                // containing "joined".
                f.BoardField.LoadFromStream(new StringReader("#N \"apart\"\n#R\tB \"Open Plaza\" 0\tB\tB \"Docking Bay\" 0\n#R\tB\tB\tB\n#R\tB\tB\tB\n#F 1 2,2\n"));
                Assert.Contains("joined", f.CheckMap());
            }
        }

        [Fact]
        public void ASavedMapIsFoundAgainInLoadMapWithItsBoardsAndFlags()
        {
            using (MakeBoardFieldForm f = new MakeBoardFieldForm())
            {
                BoardField bf = Gui.LoadMap(f, "Dizzy Dash");
                bf.SetFlag(3, 14, 13);
                bf.Name = "Test Saved Map";
                Assert.True(bf.SaveToFile(bf.Name, false));
                try
                {
                    Maps maps = new Maps(new BoardPanel(null));
                    Assert.Contains("Test Saved Map", maps.GetAllNames());
                    // Maps reads the saved file back, and its width must be 540.
                    Assert.Equal(540, maps.GetMap("Test Saved Map").Width);

                    bf.LoadFromFile("Test Saved Map", false);
                    int x = 0, y = 0;
                    Assert.True(bf.GetFlag(3, ref x, ref y));
                    Assert.Equal((14, 13), (x, y));
                    Assert.Null(f.CheckMap());
                }
                finally
                {
                    // The file is deleted in finally so a failing assertion does not leave the
                    // test map in the maps folder.
                    File.Delete(Path.Combine(BoardField.MAPS_PATH, "Test Saved Map"));
                }
            }
        }
    }
}
