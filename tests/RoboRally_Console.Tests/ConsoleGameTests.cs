/*
 * Runs RoboRally_Console.exe as a separate process. One test plays a full game on "Risky Exchange"
 * between a Manhattan robot and a DynaProg robot. The other feeds bad command lines, each of which
 * must fail with its message on standard error and nothing on standard output.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace RoboRally_Console.Tests
{
    public class ConsoleGameTests
    {
        [Fact]
        public void ManhattanAndDynaProgRobotsPlayAGameToTheEndAndWriteTheLog()
        {
            string log = Path.Combine(Path.GetTempPath(), "rr_console_test.log");
            // The old log is deleted first so the size and content checks below can only pass on a
            // log written by this run.
            File.Delete(log);

            var run = ProgramRuns.Run("RoboRally_Console.exe",
                "-m \"Risky Exchange\" -r 3 M default_engine.txt -r 6 D default_engine.txt -l \"" + log + "\"");

            Assert.Equal(0, run.ExitCode);
            // The output is robot numbers split by one blank line. Robots 3 and 6 must both
            // appear, and at least one number must come before the blank line.
            string[] lines = run.Out.Replace("\r", "").Split('\n');
            int blank = System.Array.IndexOf(lines, "");
            Assert.True(blank >= 0, run.Out);
            var numbers = lines.Where(l => l != "").ToList();
            Assert.Equal(new[] { "3", "6" }, numbers.OrderBy(n => n));
            Assert.True(blank >= 1, "somebody finishes or survives: " + run.Out);
            Assert.True(new FileInfo(log).Length > 0);
            Assert.Contains("executed card", File.ReadAllText(log));
        }

        [Theory]
        [InlineData("-m \"No Such Map\" -r 1 M default_engine.txt -r 2 D default_engine.txt", "Map could not be loaded.")]
        [InlineData("-m \"Dizzy Dash\" -r 1 M default_engine.txt -r 1 D default_engine.txt", "Bad start position number.")]
        [InlineData("-m \"Dizzy Dash\" -r 9 M default_engine.txt -r 1 D default_engine.txt", "Bad start position number.")]
        [InlineData("-m \"Dizzy Dash\" -r 1 X default_engine.txt -r 2 D default_engine.txt", "Bad engine parameter")]
        [InlineData("-r 1 M default_engine.txt -m", "No arguments for option: -m")]
        public void BadArgumentsAreRefusedWithTheirMessage(string arguments, string message)
        {
            // The cases include start position 1 given twice and start position 9, which is not on
            // the map; both give the same message.
            var run = ProgramRuns.Run("RoboRally_Console.exe", arguments);

            Assert.NotEqual(0, run.ExitCode);
            Assert.Contains(message, run.Err);
            Assert.Equal("", run.Out);
        }
    }
}
