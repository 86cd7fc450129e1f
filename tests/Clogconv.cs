using System;
using System.Diagnostics;
using System.IO;

namespace LogConv.Tests
{
    /// <summary>
    /// Runs the built clogconv as a user does, in a folder of its own that holds the logs a test writes.
    /// </summary>
    public sealed class Clogconv : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "clogconv-" + Guid.NewGuid().ToString("N"));

        public Clogconv()
        {
            Directory.CreateDirectory(Folder);
        }

        public string PathOf(string name) => Path.Combine(Folder, name);

        public void Write(string name, string text) => File.WriteAllText(PathOf(name), text);

        public void Write(string name, byte[] bytes) => File.WriteAllBytes(PathOf(name), bytes);

        public string Read(string name) => File.ReadAllText(PathOf(name));

        /// <summary>An ADIF file with its line breaks folded to spaces, as its fields are wrapped near 80 characters.</summary>
        public string ReadAdif(string name) => System.Text.RegularExpressions.Regex.Replace(Read(name), @"\s+", " ");

        public string Run(params string[] args) => Run((System.Collections.Generic.IEnumerable<string>)args);

        public string Run(System.Collections.Generic.IEnumerable<string> args)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = Folder,
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "clogconv.dll"));
            foreach (string arg in args)
                start.ArgumentList.Add(arg);
            using (Process process = Process.Start(start))
            {
                // A run that never ends is killed, so its test fails instead of hanging.
                if (!process.WaitForExit(60000))
                    process.Kill(true);
                return process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
            }
        }

        public void Dispose() => Directory.Delete(Folder, true);
    }
}
