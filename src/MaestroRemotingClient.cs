/*
 * Connects this process to the remote control object over .NET Remoting, and when the target host
 * is this machine, starts the application and waits until it is ready. The constructor records the
 * host in a static list, builds the object URL from the client config file and registers one
 * process-wide channel. GetRemoteObject must be called before RegisterEvents, which subscribes
 * through the proxy that GetRemoteObject stored. LaunchMaestro saves the registry startup option
 * before overwriting it. Shutdown restores that option and tears down the channel only when the
 * last tracked host is the local one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using CaliperLifeSciences.Maestro.MaestroRemoting;
using CaliperLifeSciences.Maestro.MaestroRemotingInterfaces;
using System.Runtime.Remoting.Lifetime;

using Microsoft.Win32;
using System.Windows.Forms;
using System.IO;

namespace MaestroDCC
{
    internal class MaestroRemotingClient : MarshalByRefObject
    {
        /// <summary>
        /// Opened under HKEY_LOCAL_MACHINE with write access, so both reading and writing the
        /// option need rights to that hive.
        /// </summary>
        private const string REG_STARTUPOPTION_PATH = @"SOFTWARE\DalroVia\Maestro\Options\";
        private const string REG_STARTUPOPTION = "StartupOption";

        //remote object that allows to control Maestro
        private IRemotingInterface m_MaestroRemoteObject;
        private ExecutionEventSink m_ExecutionEventsink;
        private static IChannel m_RemotingChannel;
        /// <summary>
        /// Static, so each new instance overwrites the URL, and GetRemoteObject on any instance
        /// uses the host of the most recently constructed one.
        /// </summary>
        private static string m_RemoteObjectURL;
        private RegistryKey rKey;

        //prior value of maestro startup option
        private string m_PriorStartupOption = "0";
        private string m_HostName = string.Empty;

        /// <summary>
        /// Shared by all instances and counts the live clients. A host added twice appears twice,
        /// because Add does not check for duplicates.
        /// </summary>
        private static List<string> m_HostList;

        public MaestroRemotingClient(string hostMachine)
        {
            m_HostName = hostMachine;

            if (m_HostList == null)
            {
                m_HostList = new List<string>();
            }

            // Shutdown later removes one entry for this host and uses the count to decide whether
            // this is the last client.
            m_HostList.Add(m_HostName);

            InitializeRemoting();
        }

        internal IRemotingInterface GetRemoteObject()
        {
            //get the remote instance of the 'IRemotingInterface' class
            m_MaestroRemoteObject = (IRemotingInterface)Activator.GetObject(typeof(IRemotingInterface), m_RemoteObjectURL);
            return m_MaestroRemoteObject;
        }

        internal void RegisterEvents(ExecutionStatusEventHandler executionStatusEventHandler)
        {
            // connects to the Maestro instance
            m_ExecutionEventsink = new ExecutionEventSink(executionStatusEventHandler.Invoke);
            // Uses the proxy stored by GetRemoteObject, so that call must come first.
            m_ExecutionEventsink.Register(m_MaestroRemoteObject);
        }

        internal void InitializeRemoting()
        {
            RemotingSettings.LoadClientConfigFile();

            string strURL = RemotingSettings.RemoteObjectURL;

            string[] ports = strURL.Split(':');

            m_RemoteObjectURL = ports[0] + "://" + m_HostName + ":" + ports[2];


            // The channel is static, so only the first instance in the process registers it and
            // later instances reuse it.
            if (m_RemotingChannel == null)
            {
                RegisterRemotingChannel();
            }
        }

        private static void RegisterRemotingChannel()
        {
            //make sure that there're no channels
            UnregisterRemotingChannel();

            try
            {
                BinaryServerFormatterSinkProvider binaryFormatterSinkProvider
                    = new BinaryServerFormatterSinkProvider();
                binaryFormatterSinkProvider.TypeFilterLevel = TypeFilterLevel.Low;

                System.Collections.IDictionary props = new Hashtable();
                // Port 0 lets the system pick a free local port for this channel's listening side.
                props["port"] = 0;
                props["typeFilterLevel"] = TypeFilterLevel.Low;
                props["name"] = "MaestroDCCChannel";
                props["secure"] = false;

                // Any protocol value other than "http", including "tcp" and unknown values, gives
                // a TCP channel.
                switch (RemotingSettings.Protocol)
                {
                    case "tcp":
                        m_RemotingChannel = new TcpChannel(props, null, binaryFormatterSinkProvider);
                        break;
                    case "http":
                        m_RemotingChannel = new HttpChannel(props, null, binaryFormatterSinkProvider);
                        break;
                    default:
                        m_RemotingChannel = new TcpChannel(props, null, binaryFormatterSinkProvider);
                        break;
                }

                //register remote object
                ChannelServices.RegisterChannel(m_RemotingChannel, false);
            }
            catch
            {
                // The original exception is dropped; only this message reaches the caller.
                throw new Exception("RegisterRemotingChannel: Unable to register remoting channel. Please check remoting config file.");
            }
        }

        internal void LaunchMaestro(string configName)
        {
            CreateMaestroProcess(configName);

            //This is only needed when the host is on the same machine
            if (m_HostName.ToUpper() == System.Environment.MachineName.ToUpper())
            {
                WaitForMaestroBecomesReady();
            }

        }

        private void CreateMaestroProcess(string configName)
        {
            string maestroPath = RemotingSettings.MaestroPath;
            //start Maestro process
            try
            {
                if (m_HostName.ToUpper() == System.Environment.MachineName.ToUpper())
                {
                    //Save the startup option and set it to the one specified in Remoting config
                    m_PriorStartupOption = GetMaestroStartupOption();
                    string currentStartupOption = RemotingSettings.MaestroStartupOption;
                    SetMaestroStartupOption(currentStartupOption);

                    Process MaestroApp = new Process();
                    MaestroApp.StartInfo.FileName = maestroPath;
                    MaestroApp.StartInfo.WorkingDirectory = Path.GetDirectoryName(maestroPath);
                    //Optional values include 'LastAutoLoadConfig or ConfigName', and 'Disk(default) or Database'
                    MaestroApp.StartInfo.Arguments = "/cfg=\"" + (configName ?? string.Empty).Replace("\"", string.Empty) + "\" /automation=true /runtimeui=RuntimeUI.DLL";
                    MaestroApp.Start();
                    // Dispose only releases this Process object's resources; the started program
                    // keeps running.
                    MaestroApp.Dispose();
                }
            }
            catch (Exception exc)
            {
                // Wraps any failure, including registry errors, with the configured path and keeps
                // the cause as the inner exception.
                throw new Exception("Failed to Start: " + maestroPath, exc);
            }
        }

        private void WaitForMaestroBecomesReady()
        {
            //wait for Maestro is fully loaded by checking this mutex
            Mutex maestroMutex = null;
            // First waits until the named mutex exists, retrying every 100 ms and pumping messages
            // so the UI stays responsive. There is no timeout, so the calling thread stays here
            // until the mutex appears.
            while (maestroMutex == null)
            {
                try
                {
                    maestroMutex = Mutex.OpenExisting(RemotingSettings.MUTEX_NAME);
                }
                catch
                {
                    Thread.Sleep(100);
                    Application.DoEvents();
                }
            }

            // Then waits in 100 ms slices until the mutex can be acquired. It is released and
            // closed at once, because acquiring it only serves as the ready signal.
            while (!maestroMutex.WaitOne(100))
            {
                Application.DoEvents();
            }
            maestroMutex.ReleaseMutex();
            maestroMutex.Close();
        }

        internal void Shutdown()
        {
            //Shutdown remoting client
            if (m_HostList.Count == 1 && m_HostName.ToUpper() == System.Environment.MachineName.ToUpper())
            {
                try
                {
                    SetMaestroStartupOption(m_PriorStartupOption);


                    // The sink exists only after RegisterEvents, and the proxy only after
                    // GetRemoteObject.
                    if (m_ExecutionEventsink !=null && m_MaestroRemoteObject != null)
                    {
                        m_ExecutionEventsink.Unregister(m_MaestroRemoteObject);
                    }
                }
                catch { }
                // This call sits outside the try, so the channel is unregistered even if restoring
                // the option or unsubscribing failed.
                UnregisterRemotingChannel();
            }
            m_HostList.Remove(m_HostName);
        }

        private static void UnregisterRemotingChannel()
        {
            //unregister remoting channel
            if (m_RemotingChannel != null)
            {
                try
                {
                    ChannelServices.UnregisterChannel(m_RemotingChannel);
                    // Stays non-null if UnregisterChannel throws, because that error is ignored.
                    m_RemotingChannel = null;
                }
                catch { };
            }
        }

        #region Registry Access
        public void SetMaestroStartupOption(string startupOption)
        {
            rKey = Registry.LocalMachine;
            // OpenSubKey returns null when the key is missing, and the next line then throws
            // NullReferenceException.
            rKey = rKey.OpenSubKey(REG_STARTUPOPTION_PATH, true);
            rKey.SetValue(REG_STARTUPOPTION, startupOption);
            rKey.Close();
        }

        public string GetMaestroStartupOption()
        {
            rKey = Registry.LocalMachine;
            rKey = rKey.OpenSubKey(REG_STARTUPOPTION_PATH, true);
            // Returns "0" when the value is absent.
            string retVal = rKey.GetValue(REG_STARTUPOPTION, "0").ToString();

            rKey.Close();

            return retVal;
        }
        #endregion
    }
}
