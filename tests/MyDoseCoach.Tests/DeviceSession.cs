using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace MyDoseCoach.Tests
{
    /// <summary>
    /// Drives the stand-in device (stubs/Device) as a child process, as a user would: commands in,
    /// screen text out. Each session is a fresh app process on its own data folder (a new temporary
    /// one, deleted at the end, unless one is given).
    /// </summary>
    public sealed class DeviceSession : IDisposable
    {
        const string BeginLine = "----- screen -----";
        const string EndLine = "----- end -----";

        public static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(90);

        readonly Process process;
        readonly List<string> lines = new List<string>();
        readonly bool ownsDataFolder;
        int mark;

        DeviceSession(string dataFolder, bool ownsDataFolder, IEnumerable<string> arguments)
        {
            DataFolder = dataFolder;
            this.ownsDataFolder = ownsDataFolder;
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                StandardOutputEncoding = Encoding.UTF8,
                StandardErrorEncoding = Encoding.UTF8
            };
            start.ArgumentList.Add(DevicePath);
            foreach (string argument in arguments)
                start.ArgumentList.Add(argument);
            // The phone's locale comes from LANG: the tests read English screens.
            start.Environment["LANG"] = "en_US.UTF-8";
            start.Environment.Remove("LC_ALL");
            process = Process.Start(start);
            process.StandardInput.AutoFlush = true;
            process.OutputDataReceived += (s, e) => Received(e.Data);
            process.ErrorDataReceived += (s, e) => Received(e.Data == null ? null : "stderr: " + e.Data);
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        /// <summary>The built stubs/Device launcher (the test project builds it first).</summary>
        static string DevicePath => typeof(DeviceSession).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "DevicePath").Value;

        /// <summary>The device's data folder (its app's files, preferences and databases).</summary>
        public string DataFolder { get; }

        /// <summary>
        /// Starts the device: on <paramref name="dataFolder"/> (kept), else on a new temporary one;
        /// with <paramref name="link"/> as the intent that opens the app, if given. More launcher
        /// options (--no-screen-lock, --battery-optimized) may follow.
        /// </summary>
        public static DeviceSession Start(string dataFolder = null, string link = null, params string[] options)
        {
            bool owns = dataFolder == null;
            dataFolder ??= Path.Combine(Path.GetTempPath(), "mydosecoach-test-device-" + Guid.NewGuid().ToString("N"));
            var arguments = new List<string> { "--data", dataFolder };
            if (link != null)
                arguments.AddRange(new[] { "--link", link });
            arguments.AddRange(options);
            return new DeviceSession(dataFolder, owns, arguments);
        }

        void Received(string line)
        {
            lock (lines)
            {
                lines.Add(line ?? "");
                Monitor.PulseAll(lines);
            }
        }

        /// <summary>All the device printed so far.</summary>
        public string Output
        {
            get
            {
                lock (lines)
                    return string.Join("\n", lines);
            }
        }

        /// <summary>The screen printed last (empty before the first).</summary>
        public string Screen
        {
            get
            {
                lock (lines)
                    return Screens(0).LastOrDefault() ?? "";
            }
        }

        /// <summary>
        /// Sends a command (tap #n, type #n text, back, open link, ...). Later waits look only at
        /// what is printed after it.
        /// </summary>
        public void Send(string command)
        {
            lock (lines)
                mark = lines.Count;
            process.StandardInput.WriteLine(command);
        }

        /// <summary>Taps the item of the last screen whose line holds <paramref name="text"/>.</summary>
        public void Tap(string text) => Send("tap #" + Number(text));

        /// <summary>Types into the entry of the last screen whose line holds <paramref name="label"/>.</summary>
        public void Type(string label, string text) => Send("type #" + Number(label) + " " + text);

        /// <summary>
        /// The number of the item on the last screen whose line holds <paramref name="text"/>: the
        /// last (#n) or [#n] before the text on that line.
        /// </summary>
        public int Number(string text)
        {
            string screen = Screen;
            foreach (string line in screen.Split('\n'))
            {
                int at = line.IndexOf(text, StringComparison.Ordinal);
                if (at < 0)
                    continue;
                var numbers = Regex.Matches(line.Substring(0, at), @"[\(\[]#(\d+)[\)\]]");
                if (numbers.Count > 0)
                    return int.Parse(numbers[numbers.Count - 1].Groups[1].Value);
            }
            throw new InvalidOperationException("No item with \"" + text + "\" on the screen:\n" + screen);
        }

        /// <summary>
        /// Waits until a screen printed since the last command (or a "&gt;&gt;" report line)
        /// holds <paramref name="text"/>, and returns that screen (or line).
        /// </summary>
        public string WaitFor(string text, TimeSpan? timeout = null)
        {
            var deadline = DateTime.UtcNow + (timeout ?? DefaultTimeout);
            lock (lines)
            {
                while (true)
                {
                    string found = Screens(mark).FirstOrDefault(s => s.Contains(text))
                        ?? lines.Skip(mark).FirstOrDefault(l => l.StartsWith(">> ") && l.Contains(text));
                    if (found != null)
                        return found;
                    var left = deadline - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero || process.HasExited)
                        throw new TimeoutException("The device showed no \"" + text + "\"" + (process.HasExited ? " (it exited)" : "") + ". Its output:\n" + string.Join("\n", lines.Skip(Math.Max(0, lines.Count - 200))));
                    Monitor.Wait(lines, left < TimeSpan.FromSeconds(1) ? left : TimeSpan.FromSeconds(1));
                }
            }
        }

        // The complete screens printed from line index `from` on.
        List<string> Screens(int from)
        {
            var screens = new List<string>();
            StringBuilder screen = null;
            for (int i = from; i < lines.Count; i++)
            {
                if (lines[i] == BeginLine)
                    screen = new StringBuilder();
                else if (lines[i] == EndLine && screen != null)
                {
                    screens.Add(screen.ToString());
                    screen = null;
                }
                else
                    screen?.Append(lines[i]).Append('\n');
            }
            return screens;
        }

        public void Dispose()
        {
            try
            {
                if (!process.HasExited)
                {
                    process.StandardInput.WriteLine("quit");
                    if (!process.WaitForExit(10000))
                        process.Kill(true);
                }
                process.WaitForExit();
            }
            catch (InvalidOperationException)
            {
            }
            catch (IOException)
            {
                if (!process.HasExited)
                    process.Kill(true);
            }
            process.Dispose();
            if (ownsDataFolder && Directory.Exists(DataFolder))
                Directory.Delete(DataFolder, true);
        }
    }
}
