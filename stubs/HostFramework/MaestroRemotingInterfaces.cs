// Stand-in for the instrument software's remoting interface: the object it serves, the methods
// of a loaded application with their typed parameters, and the completion notification.
using System;
using System.Collections;
using System.Windows.Forms;

namespace CaliperLifeSciences.Maestro.MaestroRemotingInterfaces
{
    public delegate void ExecutionStatusEventHandler(Int32 errorCode, string errorDescription);

    public enum enumTypeOfParameter
    {
        eBool,
        eString,
        eSingle,
        eTime
    }

    public interface IParameter
    {
        string NameOfParameter { get; }
        enumTypeOfParameter TypeOfParameter { get; }
        string ValueOfParameter { get; set; }
    }

    public interface IMethod
    {
        string MethodName { get; }
        ArrayList ParametersCollection { get; }
    }

    [Serializable]
    public class MaestroParameter : IParameter
    {
        public MaestroParameter(string name, enumTypeOfParameter type)
        {
            NameOfParameter = name;
            TypeOfParameter = type;
            ValueOfParameter = string.Empty;
        }

        public string NameOfParameter { get; private set; }
        public enumTypeOfParameter TypeOfParameter { get; private set; }
        public string ValueOfParameter { get; set; }
    }

    /// <summary>A method travels by value: the caller fills in the parameter values it sends back.</summary>
    [Serializable]
    public class MaestroMethod : IMethod
    {
        private readonly ArrayList m_Parameters = new ArrayList();

        public MaestroMethod(string name)
        {
            MethodName = name;
        }

        public string MethodName { get; private set; }

        public ArrayList ParametersCollection
        {
            get { return m_Parameters; }
        }
    }

    /// <summary>Failures are COMExceptions with a nonzero code.</summary>
    public interface IRemotingInterface
    {
        /// <summary>Raised when a method or worklist run ends: 0 and "" on success.</summary>
        event ExecutionStatusEventHandler ExecutionStatus;

        void LoadApplication(string name);
        void CloseApplication();
        void LoadMethod(string name, ref IMethod method);
        void ExecuteMethod(IMethod method);
        void LoadAndExecuteMethod(string name, string arguments);
        void StopExecution();
        void AbortExecution();
        bool InIdleState { get; }
        void LoadWorklist(string name);
        void ExecuteWorklist(string name);
        string GetMostRecentLogFilename();
        object GetGlobalVariableValue(string name);
        void SetGlobalVariableValue(string name, object value);
        FormWindowState WindowState { get; set; }
        bool WindowVisible { get; set; }
        bool TypeIsZephyr { get; }
        void Shutdown();
    }
}
