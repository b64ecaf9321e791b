/*
 * Run starts a built program in the tests' folder with both output streams redirected. It returns
 * the exit code together with everything the program wrote.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace RoboRally_Console.Tests
{
    // Starts a built program of this solution (copied beside the tests) and collects what it prints.
    static class ProgramRuns
    {
        public static string Folder => AppDomain.CurrentDomain.BaseDirectory;

        public static (int ExitCode, string Out, string Err) Run(string exe, string arguments)
        {
            var psi = new ProcessStartInfo(Path.Combine(Folder, exe), arguments)
            {
                WorkingDirectory = Folder,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (var p = Process.Start(psi))
            {
                // Standard error is read asynchronously while standard output is read to the end.
                // A child that fills one pipe therefore cannot block the other read and hang both
                // processes.
                var err = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd();
                // A program still running after 600000 ms (ten minutes) is killed. The second wait
                // lets it finish exiting before ExitCode is read.
                if (!p.WaitForExit(600000)) p.Kill();
                p.WaitForExit();
                return (p.ExitCode, output, err.Result);
            }
        }
    }
}
