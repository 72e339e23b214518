// Stand-in for the robot's control software: serves one remote object implementing
// IRemotingInterface over TCP remoting on loopback, at the URL of the remoting settings file,
// and prints one line per call it receives.
//
//   InstrumentStandIn.exe --apps DIR [--logs DIR] [--config FILE] [--zephyr] [--run-ms N]
//
// Applications are text files "<name>.app" in the apps folder, one method a line:
// "MethodName Param:Type ..." with Type one of Bool, String, Single, Time. Worklists are text
// files "<name>.wl" in the same folder, one method name a line. A method run takes --run-ms
// milliseconds (default 300), then writes the method name and its parameter values to a new
// run log in the logs folder and notifies the registered sinks. Failures are COMExceptions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using System.Windows.Forms;
using CaliperLifeSciences.Maestro.MaestroRemoting;
using CaliperLifeSciences.Maestro.MaestroRemotingInterfaces;

namespace InstrumentStandIn
{
    public class InstrumentSoftware : MarshalByRefObject, IRemotingInterface
    {
        private const int E_NOT_FOUND = unchecked((int)0x80040101);
        private const int E_NOTHING_LOADED = unchecked((int)0x80040102);
        private const int E_BUSY = unchecked((int)0x80040103);
        private const int E_STOPPED = unchecked((int)0x80040104);
        private const int E_RUN_FAILED = unchecked((int)0x80040105);

        internal static string AppsFolder, LogsFolder;
        internal static bool Zephyr;
        internal static int RunMilliseconds = 300;

        private readonly object m_Lock = new object();
        private readonly List<ExecutionStatusEventHandler> m_Sinks = new List<ExecutionStatusEventHandler>();
        private readonly Dictionary<string, object> m_Globals = new Dictionary<string, object>();
        private Dictionary<string, MaestroMethod> m_Methods;
        private string m_Application;
        private List<string> m_Worklist;
        private string m_WorklistName;
        private string m_NewestLog;
        private int m_LogCount;
        private volatile bool m_Running, m_StopRequested;
        private FormWindowState m_WindowState = FormWindowState.Normal;
        private bool m_WindowVisible = true;

        public override object InitializeLifetimeService()
        {
            return null;
        }

        private static void Print(string line)
        {
            Console.WriteLine(line);
        }

        private static COMException Fail(string message, int code)
        {
            Print("  -> error " + code + ": " + message);
            return new COMException(message, code);
        }

        public event ExecutionStatusEventHandler ExecutionStatus
        {
            add { lock (m_Lock) m_Sinks.Add(value); Print("sink registered"); }
            remove { lock (m_Lock) m_Sinks.Remove(value); Print("sink unregistered"); }
        }

        /// <summary>Tells every sink; one that cannot be reached is dropped.</summary>
        private void Notify(int code, string description)
        {
            Print("notify " + code + " \"" + description + "\"");
            ExecutionStatusEventHandler[] sinks;
            lock (m_Lock) sinks = m_Sinks.ToArray();
            foreach (ExecutionStatusEventHandler sink in sinks)
            {
                try { sink(code, description); }
                catch (Exception) { lock (m_Lock) m_Sinks.Remove(sink); }
            }
        }

        private static enumTypeOfParameter ParseType(string type)
        {
            switch (type)
            {
                case "Bool": return enumTypeOfParameter.eBool;
                case "String": return enumTypeOfParameter.eString;
                case "Single": return enumTypeOfParameter.eSingle;
                case "Time": return enumTypeOfParameter.eTime;
                default: throw Fail("Unknown parameter type: " + type, E_RUN_FAILED);
            }
        }

        public void LoadApplication(string name)
        {
            Print("LoadApplication(" + name + ")");
            string path = Path.Combine(AppsFolder, name + ".app");
            if (!File.Exists(path))
                throw Fail("No such application: " + name, E_NOT_FOUND);
            Dictionary<string, MaestroMethod> methods = new Dictionary<string, MaestroMethod>();
            foreach (string line in File.ReadAllLines(path))
            {
                string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                MaestroMethod method = new MaestroMethod(words[0]);
                for (int i = 1; i < words.Length; i++)
                {
                    string[] nameAndType = words[i].Split(':');
                    method.ParametersCollection.Add(new MaestroParameter(nameAndType[0], ParseType(nameAndType[nameAndType.Length - 1])));
                }
                methods[method.MethodName] = method;
            }
            lock (m_Lock)
            {
                m_Methods = methods;
                m_Application = name;
            }
        }

        public void CloseApplication()
        {
            Print("CloseApplication()");
            if (m_Application == null)
                throw Fail("No application is loaded.", E_NOTHING_LOADED);
            m_Application = null;
            m_Methods = null;
        }

        private MaestroMethod FindMethod(string name)
        {
            if (m_Methods == null)
                throw Fail("No application is loaded.", E_NOTHING_LOADED);
            MaestroMethod method;
            if (!m_Methods.TryGetValue(name, out method))
                throw Fail("No method " + name + " in application " + m_Application, E_NOT_FOUND);
            return method;
        }

        public void LoadMethod(string name, ref IMethod method)
        {
            Print("LoadMethod(" + name + ")");
            method = FindMethod(name);
        }

        private void StartRun(string what, IEnumerable<IMethod> methods)
        {
            lock (m_Lock)
            {
                if (m_Running)
                    throw Fail("A run is going.", E_BUSY);
                m_Running = true;
                m_StopRequested = false;
            }
            Thread run = new Thread(() => Run(what, methods));
            run.IsBackground = true;
            run.Start();
        }

        /// <summary>Runs the methods in order; a null stands for a method the application lacks.</summary>
        private void Run(string what, IEnumerable<IMethod> methods)
        {
            int code = 0;
            string description = string.Empty;
            foreach (IMethod method in methods)
            {
                if (method == null)
                {
                    code = E_RUN_FAILED;
                    description = what;
                    break;
                }
                for (int waited = 0; waited < RunMilliseconds && !m_StopRequested; waited += 10)
                    Thread.Sleep(10);
                if (m_StopRequested)
                {
                    code = E_STOPPED;
                    description = what + " stopped before it ended.";
                    break;
                }
                WriteRunLog(method);
            }
            m_Running = false;
            Notify(code, description);
        }

        private void WriteRunLog(IMethod method)
        {
            Directory.CreateDirectory(LogsFolder);
            string path = Path.Combine(LogsFolder, string.Format("run_{0:yyyyMMdd_HHmmss}_{1}.log", DateTime.Now, Interlocked.Increment(ref m_LogCount)));
            List<string> lines = new List<string> { "Method " + method.MethodName };
            foreach (IParameter parameter in method.ParametersCollection)
                lines.Add(parameter.NameOfParameter + "=" + parameter.ValueOfParameter);
            File.WriteAllLines(path, lines.ToArray());
            m_NewestLog = path;
            Print("  ran " + method.MethodName + ", log " + path);
        }

        public void ExecuteMethod(IMethod method)
        {
            List<string> values = new List<string>();
            foreach (IParameter parameter in method.ParametersCollection)
                values.Add(parameter.NameOfParameter + "=" + parameter.ValueOfParameter);
            Print("ExecuteMethod(" + method.MethodName + " " + string.Join(" ", values.ToArray()) + ")");
            FindMethod(method.MethodName);
            StartRun(method.MethodName, new[] { method });
        }

        public void LoadAndExecuteMethod(string name, string arguments)
        {
            Print("LoadAndExecuteMethod(" + name + ", \"" + arguments + "\")");
            StartRun(name, new IMethod[] { FindMethod(name) });
        }

        public void StopExecution()
        {
            Print("StopExecution()");
            m_StopRequested = true;
        }

        public void AbortExecution()
        {
            Print("AbortExecution()");
            m_StopRequested = true;
        }

        public bool InIdleState
        {
            get { Print("InIdleState -> " + !m_Running); return !m_Running; }
        }

        public void LoadWorklist(string name)
        {
            Print("LoadWorklist(" + name + ")");
            string path = Path.Combine(AppsFolder, name + ".wl");
            if (!File.Exists(path))
                throw Fail("No such worklist: " + name, E_NOT_FOUND);
            List<string> methods = new List<string>();
            foreach (string line in File.ReadAllLines(path))
                if (line.Trim().Length > 0)
                    methods.Add(line.Trim());
            m_Worklist = methods;
            m_WorklistName = name;
        }

        public void ExecuteWorklist(string name)
        {
            Print("ExecuteWorklist(" + name + ")");
            if (m_WorklistName != name)
                LoadWorklist(name);
            if (m_Methods == null)
                throw Fail("No application is loaded.", E_NOTHING_LOADED);
            List<IMethod> methods = new List<IMethod>();
            foreach (string methodName in m_Worklist)
            {
                MaestroMethod method;
                m_Methods.TryGetValue(methodName, out method);
                methods.Add(method);
                if (method == null)
                {
                    StartRun("Worklist " + name + ": method " + methodName + " is not in application " + m_Application, methods);
                    return;
                }
            }
            StartRun("Worklist " + name, methods);
        }

        public string GetMostRecentLogFilename()
        {
            Print("GetMostRecentLogFilename() -> " + m_NewestLog);
            if (m_NewestLog == null)
                throw Fail("No run log has been written.", E_NOT_FOUND);
            return m_NewestLog;
        }

        public object GetGlobalVariableValue(string name)
        {
            object value;
            lock (m_Lock)
                if (!m_Globals.TryGetValue(name, out value))
                    throw Fail("No such global variable: " + name, E_NOT_FOUND);
            Print("GetGlobalVariableValue(" + name + ") -> " + value);
            return value;
        }

        public void SetGlobalVariableValue(string name, object value)
        {
            Print("SetGlobalVariableValue(" + name + ", " + value + ")");
            lock (m_Lock)
                m_Globals[name] = value;
        }

        public FormWindowState WindowState
        {
            get { return m_WindowState; }
            set { m_WindowState = value; Print("WindowState = " + value); }
        }

        public bool WindowVisible
        {
            get { return m_WindowVisible; }
            set { m_WindowVisible = value; Print("WindowVisible = " + value); }
        }

        public bool TypeIsZephyr
        {
            get { Print("TypeIsZephyr -> " + Zephyr); return Zephyr; }
        }

        public void Shutdown()
        {
            Print("Shutdown()");
            ThreadPool.QueueUserWorkItem(delegate { Thread.Sleep(200); Environment.Exit(0); });
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            string config = RemotingSettings.ConfigFile;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--apps": InstrumentSoftware.AppsFolder = args[++i]; break;
                    case "--logs": InstrumentSoftware.LogsFolder = args[++i]; break;
                    case "--config": config = args[++i]; break;
                    case "--zephyr": InstrumentSoftware.Zephyr = true; break;
                    case "--run-ms": InstrumentSoftware.RunMilliseconds = int.Parse(args[++i]); break;
                    default:
                        Console.Error.WriteLine("usage: InstrumentStandIn.exe --apps DIR [--logs DIR] [--config FILE] [--zephyr] [--run-ms N]");
                        return 2;
                }
            }
            if (InstrumentSoftware.AppsFolder == null)
            {
                Console.Error.WriteLine("--apps DIR is required");
                return 2;
            }
            if (InstrumentSoftware.LogsFolder == null)
                InstrumentSoftware.LogsFolder = Path.Combine(InstrumentSoftware.AppsFolder, "Logs");

            RemotingSettings.ConfigFile = config;
            RemotingSettings.LoadClientConfigFile();
            // "tcp://localhost:PORT/URI"
            string[] parts = RemotingSettings.RemoteObjectURL.Split(':');
            string[] portAndUri = parts[2].Split('/');

            BinaryServerFormatterSinkProvider serverSink = new BinaryServerFormatterSinkProvider();
            serverSink.TypeFilterLevel = TypeFilterLevel.Full;
            IDictionary properties = new Hashtable();
            properties["port"] = int.Parse(portAndUri[0]);
            properties["bindTo"] = "127.0.0.1";
            properties["name"] = "InstrumentStandIn";
            ChannelServices.RegisterChannel(new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), serverSink), false);
            RemotingServices.Marshal(new InstrumentSoftware(), portAndUri[1], typeof(IRemotingInterface));

            Console.WriteLine("Instrument stand-in serving " + RemotingSettings.RemoteObjectURL + " with applications from " + InstrumentSoftware.AppsFolder);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
