// Stand-in for the scheduler's application log: appends timestamped lines to one file.
using System;
using System.IO;

namespace CaliperLifeSciences.Shared.ApplicationLog
{
    public class Logger
    {
        private static readonly object WriteLock = new object();
        private readonly string m_FilePath;
        private readonly bool m_KeepOldEntries;
        private bool m_Started;

        public Logger(string filePath, bool keepOldEntries)
        {
            m_FilePath = filePath;
            m_KeepOldEntries = keepOldEntries;
        }

        public void startLogging()
        {
            if (!m_KeepOldEntries)
                File.WriteAllText(m_FilePath, string.Empty);
            m_Started = true;
        }

        public void log(string text)
        {
            if (!m_Started)
                return;
            lock (WriteLock)
                File.AppendAllText(m_FilePath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + text + Environment.NewLine);
        }
    }
}
