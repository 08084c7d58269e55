using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace MyDoseCoach.Tests
{
    /// <summary>
    /// The care server stand-in started as a child process on a free localhost port, with the sample
    /// seed changed as the test needs. Its printed lines (invitation, reset links) are collected.
    /// </summary>
    public sealed class CareServerSession : IDisposable
    {
        public static readonly string Root = Metadata("RepositoryRoot");

        Process process;
        ProcessStartInfo startInfo;
        readonly List<string> lines = new List<string>();
        readonly string folder = Directory.CreateTempSubdirectory("careserver").FullName;

        public int Port { get; }

        public string Invitation { get; }

        public CareServerSession(Action<JObject> editSeed = null)
        {
            var seed = JObject.Parse(File.ReadAllText(Path.Combine(Root, "stubs/CareServer/seed.json")));
            editSeed?.Invoke(seed);
            var seedFile = Path.Combine(folder, "seed.json");
            File.WriteAllText(seedFile, seed.ToString());

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var dll = Metadata("CareServerPath");
            var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            foreach (var arg in new[] { dll, "--seed", seedFile, "--cert", Path.Combine(Root, "stubs/CareServer/cert"), "--documents", Path.Combine(Root, "stubs/CareServer/documents"), "--state", Path.Combine(folder, "state"), "--urls", $"https://localhost:{Port}" })
            {
                info.ArgumentList.Add(arg);
            }
            startInfo = info;
            Launch();

            Invitation = WaitForLine("invitation: ").Substring("invitation: ".Length);
        }

        void Launch()
        {
            process = Process.Start(startInfo);
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) { lines.Add(e.Data); Monitor.PulseAll(lines); } };
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add("stderr: " + e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        /// <summary>The server goes away (its state stays), as when it cannot be reached.</summary>
        public void Stop()
        {
            if (!process.HasExited)
            {
                process.Kill(true);
                process.WaitForExit();
            }
        }

        /// <summary>
        /// Stops the server, changes its saved state as the clinic's side would (a plan ended, a
        /// newer plan, other settings) and starts it again on the same port with that state.
        /// </summary>
        public void Restart(Action<JObject> editState)
        {
            int started = CountLines("care server: listening");
            Stop();
            var state = State;
            editState(state);
            File.WriteAllText(Path.Combine(folder, "state", "state.json"), state.ToString());
            Launch();
            WaitForLine("care server: listening", started);
        }

        /// <summary>
        /// The first printed line starting with the prefix, waiting for it up to 30 s.
        /// </summary>
        public string WaitForLine(string prefix, int skip = 0)
        {
            var until = DateTime.UtcNow.AddSeconds(30);
            lock (lines)
            {
                while (true)
                {
                    var found = lines.Where(l => l.StartsWith(prefix)).Skip(skip).FirstOrDefault();
                    if (found != null)
                    {
                        return found;
                    }
                    if (process.HasExited || DateTime.UtcNow > until)
                    {
                        throw new TimeoutException($"care server printed no '{prefix}':\n" + string.Join("\n", lines));
                    }
                    Monitor.Wait(lines, 200);
                }
            }
        }

        /// <summary>How many printed lines so far start with the prefix.</summary>
        public int CountLines(string prefix)
        {
            lock (lines)
                return lines.Count(l => l.StartsWith(prefix));
        }

        /// <summary>
        /// The server's saved state (patients, care plans, observations, ...), its dates kept as
        /// the strings sent.
        /// </summary>
        public JObject State => Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(File.ReadAllText(Path.Combine(folder, "state", "state.json")), new Newtonsoft.Json.JsonSerializerSettings { DateParseHandling = Newtonsoft.Json.DateParseHandling.None });

        /// <summary>
        /// Sets the server's clock to <paramref name="localTime"/> from now on (it keeps running),
        /// as the phone's mock date (DeveloperSettings) moves the app's clock.
        /// </summary>
        public void SetClock(DateTime localTime)
        {
            Directory.CreateDirectory(Path.Combine(folder, "state"));
            File.WriteAllText(Path.Combine(folder, "state", "clock"), localTime.ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill(true);
                process.WaitForExit();
            }
            Directory.Delete(folder, true);
        }

        static string Metadata(string key) => typeof(CareServerSession).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == key).Value;
    }
}
