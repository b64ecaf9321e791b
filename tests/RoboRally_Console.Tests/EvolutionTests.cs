/*
 * Runs Evolution2.exe in a fresh temporary folder, with RoboRally_Console.exe as the program it
 * starts. The first run evolves one generation and checks the files it leaves. A second run
 * compares population 0 with itself. A last test checks that an unknown switch is refused.
 */
using System.IO;
using Xunit;

namespace RoboRally_Console.Tests
{
    public class EvolutionTests
    {
        [Fact]
        public void OneGenerationIsEvolvedSavedAndComparedWithItself()
        {
            string dir = Path.Combine(Path.GetTempPath(), "rr_evolution_test");
            // The folder is removed first so files from an earlier run cannot satisfy the checks.
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            string console = "-P \"" + Path.Combine(ProgramRuns.Folder, "RoboRally_Console.exe") + "\" -d \"" + dir + "\"";

            // After this run, both folders 000000 and 000001 must hold members 00 to 07 of 15
            // lines each. Folder 000000 must also hold four best files and eight fitness lines.
            var run = ProgramRuns.Run("Evolution2.exe", console + " -R 1 -s 8 fitnessGames 1 0 0 compareGames 1 0 0 -T 2000 3000");

            Assert.Equal(0, run.ExitCode);
            string first = Path.Combine(dir, "000000"), second = Path.Combine(dir, "000001");
            for (int i = 0; i < 8; i++)
            {
                Assert.Equal(15, File.ReadAllLines(Path.Combine(first, i.ToString("D2"))).Length);
                Assert.Equal(15, File.ReadAllLines(Path.Combine(second, i.ToString("D2"))).Length);
            }
            for (int i = 0; i < 4; i++)
                Assert.True(File.Exists(Path.Combine(first, "best" + i.ToString("D2"))));
            Assert.Equal(8, File.ReadAllLines(Path.Combine(first, "fitnesses.txt")).Length);
            Assert.Contains("Map:", File.ReadAllText(Path.Combine(first, "log.txt")));

            // This run reuses the folder left by the first one and writes log_0vs0.txt and
            // fitness_0vs0.txt beside the generation folders.
            run = ProgramRuns.Run("Evolution2.exe", console + " compare 0 0 compareGames 1 0 0 -T 2000 3000");

            Assert.Equal(0, run.ExitCode);
            Assert.Contains("Map:", File.ReadAllText(Path.Combine(dir, "log_0vs0.txt")));
            Assert.Contains("population 0 fitness sum", File.ReadAllText(Path.Combine(dir, "fitness_0vs0.txt")));
        }

        [Fact]
        public void AnUnknownSwitchIsRefused()
        {
            var run = ProgramRuns.Run("Evolution2.exe", "-x 1");

            // Only the error text is checked; the exit code is not.
            Assert.Contains("Bad parameters", run.Err);
        }
    }
}
