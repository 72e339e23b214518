// Stand-in for the instrument software's remoting helpers: the client settings file and the
// event sink through which its completion notifications reach the plug-in's process.
using System;
using System.IO;
using CaliperLifeSciences.Maestro.MaestroRemotingInterfaces;

namespace CaliperLifeSciences.Maestro.MaestroRemoting
{
    /// <summary>Reads "key=value" lines; lines starting with '#' are comments.</summary>
    public static class RemotingSettings
    {
        public const string MUTEX_NAME = "InstrumentSoftwareReady";

        /// <summary>The settings file; by default MaestroRemoting.config beside this library.</summary>
        public static string ConfigFile = Path.Combine(Path.GetDirectoryName(typeof(RemotingSettings).Assembly.Location), "MaestroRemoting.config");

        public static string Protocol { get; private set; }
        public static string RemoteObjectURL { get; private set; }
        public static string MaestroPath { get; private set; }
        public static string MaestroStartupOption { get; private set; }

        public static void LoadClientConfigFile()
        {
            foreach (string line in File.ReadAllLines(ConfigFile))
            {
                int equals = line.IndexOf('=');
                if (line.TrimStart().StartsWith("#") || equals < 0)
                    continue;
                string value = line.Substring(equals + 1).Trim();
                switch (line.Substring(0, equals).Trim())
                {
                    case "Protocol": Protocol = value; break;
                    case "RemoteObjectURL": RemoteObjectURL = value; break;
                    case "MaestroPath": MaestroPath = value; break;
                    case "MaestroStartupOption": MaestroStartupOption = value; break;
                }
            }
        }
    }

    /// <summary>Lives in the plug-in's process; the instrument software calls it back.</summary>
    public class ExecutionEventSink : MarshalByRefObject
    {
        private readonly ExecutionStatusEventHandler m_Handler;

        public ExecutionEventSink(ExecutionStatusEventHandler handler)
        {
            m_Handler = handler;
        }

        public void Register(IRemotingInterface remote)
        {
            remote.ExecutionStatus += ExecutionStatusReceived;
        }

        public void Unregister(IRemotingInterface remote)
        {
            remote.ExecutionStatus -= ExecutionStatusReceived;
        }

        public void ExecutionStatusReceived(int errorCode, string errorDescription)
        {
            m_Handler(errorCode, errorDescription);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
