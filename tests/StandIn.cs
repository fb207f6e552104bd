/*
 * Runs Python scripts from the stubs folder under the solution root for tests: an instance starts
 * a long-running script, waits for its listening line, writes to its standard input and kills it
 * on Dispose. Static helpers run scripts to completion, create unique temp folders, point
 * XDG_CONFIG_HOME at one, and poll conditions.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace CylaRio.Tests
{
    /// <summary>
    /// Starts one of the stand-ins of stubs/ as its own process and ends it on Dispose.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        /// <summary>
        /// Resolved once, by walking up from the test assembly's folder; every script path is built
        /// on it.
        /// </summary>
        public static readonly string Root = FindRoot();
        private readonly Process process;

        public StandIn(string script, string arguments)
        {
            // -u turns off Python's output buffering, so the listening line reaches the pipe as
            // soon as it is printed.
            process = Process.Start(new ProcessStartInfo("python3", "-u " + Path.Combine(Root, "stubs", script) + " " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            // Blocks until the first line; a script that exits first gives null and fails here.
            string line = process.StandardOutput.ReadLine();
            if (line == null || !line.Contains("listening"))
            {
                throw new InvalidOperationException(script + " did not start");
            }
            // Drains later output without awaiting it, so a full pipe cannot stall the script.
            process.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
        }

        /// <summary>One line to the stand-in's standard input.</summary>
        public void Send(string line)
        {
            process.StandardInput.WriteLine(line);
            process.StandardInput.Flush();
        }

        /// <summary>Runs a stand-in that ends by itself, such as the TORDEREL exports alone.</summary>
        public static void Run(string script, string arguments)
        {
            using (Process run = Process.Start(new ProcessStartInfo("python3", Path.Combine(Root, "stubs", script) + " " + arguments) { UseShellExecute = false }))
            {
                run.WaitForExit();
            }
        }

        /// <summary>A new application-data folder (XDG_CONFIG_HOME) for this process.</summary>
        public static string NewAppData()
        {
            string dir = TempDir();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
            return dir;
        }

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cylario-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Waits up to five seconds for the condition.</summary>
        public static bool WaitFor(Func<bool> condition)
        {
            // At most 100 checks 50 ms apart, about five seconds; the check after the loop decides
            // the result.
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            return condition();
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill();
                process.WaitForExit();
            }
            process.Dispose();
        }

        private static string FindRoot()
        {
            string dir = Path.GetDirectoryName(typeof(StandIn).Assembly.Location);
            // If no folder up to the filesystem root holds CylaRio.sln, dir becomes null and
            // Path.Combine throws ArgumentNullException.
            while (!File.Exists(Path.Combine(dir, "CylaRio.sln")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }
    }
}
