/*
 * Drives MainForm through its private handlers. The tests play a round between computer robots,
 * save a game and load it into a second window, check that a record written to a full stream
 * fails, and cancel the map screen of a new game. StartComputerGame builds the shared setup: the
 * map "Risky Exchange" and two robots driven by DynaProgEngine.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RoboRally.Tests
{
    public class GameTests
    {
        public GameTests() { Gui.UseDataFolder(); }

        private static MainForm StartComputerGame()
        {
            MainForm f = new MainForm();
            // The map is loaded into the board field of the form's own MakeBoardFieldForm, and
            // that field is what StartGame receives.
            MakeBoardFieldForm map = Gui.Field<MakeBoardFieldForm>(f, "makeBoardFieldForm");
            BoardField bf = Gui.LoadMap(map, "Risky Exchange");
            var robots = new List<RobotStartInfo>
            {
                new RobotStartInfo(0, "Ann", 1) { Engine = new DynaProgEngine() },
                new RobotStartInfo(4, "Bob", 2) { Engine = new DynaProgEngine() },
            };
            f.StartGame(bf, robots);
            return f;
        }

        [Fact]
        public void ComputerRobotsAreProgrammedAndARoundIsPlayedPhaseByPhase()
        {
            using (MainForm f = StartComputerGame())
            {
                GameCore gc = Gui.Field<GameCore>(f, "gc");
                var start = gc.PlayingRobots.Select(r => r.RobotPosition).ToList();

                // Each click lets one computer robot program itself, so two clicks are needed
                // before all five registers of both robots hold a card.
                Gui.Call(f, "button1_Click", f, System.EventArgs.Empty); // first robot thinks
                Gui.Call(f, "button1_Click", f, System.EventArgs.Empty); // second robot thinks
                Assert.All(gc.PlayingRobots, r => Assert.All(Enumerable.Range(0, 5), i => Assert.NotNull(r.Registers[i].Card)));
                Gui.Call(f, "button1_Click", f, System.EventArgs.Empty); // start executing
                int phases = 0;
                // Each further click runs one phase. The cap of 100 stops the loop if HasNextPhase
                // never turns false, and the range check below then fails.
                while (gc.HasNextPhase() && phases < 100)
                {
                    Gui.Call(f, "button1_Click", f, System.EventArgs.Empty);
                    phases++;
                }

                Assert.InRange(phases, 5, 99);
                Assert.Contains(gc.Log.Lines, l => l.Contains("executed card"));
                // The positions are compared as whole lists, so the check passes if any robot
                // moved.
                Assert.NotEqual(start, gc.PlayingRobots.Select(r => r.RobotPosition).ToList());
                // The log window must show exactly as many lines as the game log holds.
                Assert.Equal(gc.Log.Lines.Count, Gui.Field<System.Windows.Forms.ListBox>(Gui.Field<LogForm>(f, "logForm"), "listBox1").Items.Count);
            }
        }

        [Fact]
        public void ASavedGameLoadsBackTheSameRobots()
        {
            string file = Path.GetTempFileName();
            using (MainForm f = StartComputerGame())
            using (MainForm g = new MainForm())
            {
                GameCore saved = Gui.Field<GameCore>(f, "gc");
                // Moving robot 1 and damaging it makes the saved state differ from a fresh start,
                // so matching values after loading must have come from the file.
                saved.PlayingRobots[1].RobotPosition = new Position(20, 20);
                saved.PlayingRobots[1].Damage = 6; // two registers locked with their cards
                f.SaveGame(file, "test save");

                g.LoadGame(file);

                GameCore loaded = Gui.Field<GameCore>(g, "gc");
                Assert.Equal(saved.PlayingRobots.Select(r => (r.Id, r.PlayersName, r.RobotPosition, r.Dir, r.Lives, r.Damage, r.PCDriven)),
                    loaded.PlayingRobots.Select(r => (r.Id, r.PlayersName, r.RobotPosition, r.Dir, r.Lives, r.Damage, r.PCDriven)));
                Assert.Equal(saved.Cards.NumCards, loaded.Cards.NumCards);
                int x = 0, y = 0;
                // Flag 2 must exist on the loaded map.
                Assert.True(loaded.Map.GetFlag(2, ref x, ref y));
            }
            File.Delete(file);
        }

        [Fact]
        public void ARecordThatCannotBeWrittenIsNotTakenAsSaved()
        {
            FileRecord fr = new FileRecord();
            fr.Write("a saved game");

            // A MemoryStream over a fixed 8-byte array cannot grow, so writing the record runs out
            // of room and must throw rather than pass silently.
            using (BinaryWriter full = new BinaryWriter(new MemoryStream(new byte[8])))
            {
                Assert.ThrowsAny<System.Exception>(() => fr.WriteToFile(full));
            }
        }

        [Fact]
        public void CancellingTheMapScreenOfANewGameStartsNoGame()
        {
            using (MainForm f = new MainForm())
            {
                MakeBoardFieldForm map = Gui.Field<MakeBoardFieldForm>(f, "makeBoardFieldForm");
                // The robots dialog already reads OK, so only cancelling the map screen can keep
                // the game from starting.
                Gui.Field<ChooseRobotsForm>(f, "robotsForm").DialogResult = DialogResult.OK; // an earlier game was confirmed
                // The map screen holds the call below until it closes, so the cancel comes from a
                // timer. The timer waits until the screen is visible, then stops itself before
                // clicking cancel.
                Timer cancel = new Timer { Interval = 200 };
                cancel.Tick += delegate
                {
                    if (!map.Visible) return;
                    cancel.Stop();
                    Gui.Call(map, "cancelButton_Click", map, System.EventArgs.Empty);
                };
                cancel.Start();

                Gui.Call(f, "newGameToolStripMenuItem_Click", f, System.EventArgs.Empty);

                // Cancelling must leave no GameCore behind.
                Assert.Null(Gui.Field<GameCore>(f, "gc"));
            }
        }
    }
}
