/*
 * Appends one timestamped, level-tagged line per call to a file under the user's local application
 * data, through the shared Instance. Every write is skipped while the static Enabled flag is
 * false.
 */
using System;
using System.IO;

namespace BellaRex
{
    /// <summary>
    /// The add-in's log file: one line a call, with time and level. Nothing is written while
    /// Enabled is false.
    /// </summary>
    public class Log
    {
        public static readonly Log Instance = new Log();

        public static bool Enabled { get; set; }

        public static string Filename { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SoltaRia", "BellaRex.log");

        public void Debug(string message) { Write("DEBUG", message); }

        public void Warning(string message) { Write("WARNING", message); }

        public void Error(string message) { Write("ERROR", message); }

        private void Write(string level, string message)
        {
            // This check comes before the lock, so disabled logging touches no file.
            if (!Enabled)
                return;
            // The lock serializes writes made through this instance within this process.
            lock (this)
            {
                // A bare name such as "a.log" has no directory part. GetFullPath supplies one, so
                // CreateDirectory never gets an empty path.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Filename)));
                File.AppendAllText(Filename, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2}{3}", DateTime.Now, level, message, Environment.NewLine));
            }
        }
    }
}
