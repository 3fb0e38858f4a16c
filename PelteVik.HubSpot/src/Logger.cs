using System;
using System.IO;

namespace PelteVik.Utilities
{
    /// <summary>
    /// Appends timestamped lines to the log file beside the running program; one instance serves
    /// the whole process.
    /// </summary>
    public class Logger
    {
        private static Logger _instance;
        private static readonly object _lock = new object();
        private string _logFile;

        private Logger()
        {
            _logFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PelteVikHubSpot.log");
        }

        public static Logger GetInstance()
        {
            lock (_lock)
            {
                if (_instance == null)
                    _instance = new Logger();
                return _instance;
            }
        }

        public void Write(string message)
        {
            Append("INFO", message);
        }

        public void LogError(string message)
        {
            Append("ERROR", message);
        }

        /// <summary>
        /// Logs the error and also shows it on standard error.
        /// </summary>
        public void LogAndPromptError(string message)
        {
            LogError(message);
            Console.Error.WriteLine(message);
        }

        private void Append(string level, string message)
        {
            lock (_lock)
            {
                File.AppendAllText(_logFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + level + " " + message + Environment.NewLine);
            }
        }
    }
}
