using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using CaliperLifeSciences.Maestro.MaestroRemotingInterfaces;
using CaliperLifeSciences.iLinkPro.BaseDCC;
using CaliperLifeSciences.Shared.DCCAdapterInterfaces;
using CaliperLifeSciences.Shared.GeneralInterfaces;
using CaliperLifeSciences.Shared.DCCInterfaces;
using CaliperLifeSciences.Shared.DCCRemoteHostInterface;
using CaliperLifeSciences.Shared.DeckBasicDefs;
using CaliperLifeSciences.Shared.ApplicationLog;

namespace MaestroDCC
{
	public class CDeviceControl : CBaseDeviceControl, IDCCAHandoff, IDCCALocation, IDvRemoteHost
	{
		private static string MAESTROAPPLICATIONEXTENSION = "";
        private static string MAESTROINIT_METHOD = "OnInitialization";
        private static string MAESTROMOVETOSAFE_METHOD = "MoveToSafePosition";
        private static string MAESTROONENDOFAPP_METHOD = "OnEndOfApplication";
        private static string MAESTROONSTARTOFAPP_METHOD = "OnStartOfApplication";
        private static string MAESTROONPOSTPICK_METHOD = "OnPostPick"; 
        private static string MAESTROONPOSTPLACE_METHOD = "OnPostPlace";
        private static string MAESTROONSHUTDOWN_METHOD = "OnShutdown";

        internal static bool TypeIsZephyr = false;
        private const string MAESTRO_TASK_LIST_FILE = "safe_task_list.txt";
        private const int MAESTRODCC_SIMULATIONSLEEP = 100; // ms that a call waits in simulation mode

		private IRemotingInterface _maestroRemoteObject; //created in Startup() and cleaned up in Shutdown()

		private bool m_bAsyncCallInProgress;
		private string m_sLastAsyncCompletionStatusDescription;
		private int m_nLastAsyncCompletionStatus;

		private static CExecuteMethodInstr m_ExecuteMethodInstr;
		private static CLoadApplicationInstr m_LoadApplicationInstr;
		private static CUnloadApplicationInstr m_UnloadApplicationInstr;
		private static CLoadWorklistInstr m_LoadWorklistInstr;
		private static CExecuteWorklistInstr m_ExecuteWorklistInstr;
		private static CGetMostRecentLogFilenameInstr m_MostRecentLogFilenameInstr;
		private static CGetMaestroVariableValueInstr m_GetMaestroVariableValueInstr;
		private static CSetMaestroVariableValueInstr m_SetMaestroVariableValueInstr;

		private CSetupCalibration m_MySetupCalibration;

		private MaestroRemotingClient _remotingClient;

		private string m_strHostMachine; // where the DCC (and Maestro) are being run

        private Logger m_logger; //Logging object
        
        private bool m_EnableMaestroDCCLog; //flag to toggle generating MaestroDCC.log

        //Flag used to explicitly prevent re-entrant execution of Shutdown() 
        private bool m_ShutdownInProcess;

        /// <summary>Adds the application extension if the application string passed in doesn't already have it.
        /// </summary>	
        /// <param name="sApp">Application name passed in</param>
        /// <returns>string</returns>
        private string AddMaestroApplicationExtensionIfNotPresent(string sApp)
        {
            string sApp_Result = sApp; 
            if (!(sApp_Result.ToUpper().EndsWith(MAESTROAPPLICATIONEXTENSION.ToUpper())))
            {
                sApp_Result += MAESTROAPPLICATIONEXTENSION;
            }
            return sApp_Result;
        }

        /// <summary>Instructs Maestro to load the named application. 
        /// </summary>	
        /// <param name="sAppName">Application name with or without the application extension</param>
        /// <returns>void</returns>
        private void LoadApplication(string sAppName)
        {
            string sAppNameWithExtension = AddMaestroApplicationExtensionIfNotPresent(sAppName);
            CMaestroRoutines.LoadMaestroApp(this._maestroRemoteObject, sAppNameWithExtension);
            MaestroDCCLog("LoadApplication: Maestro Load application: " + sAppName);
        }

        /// <summary>Executes a Maestro method either synchronously or asynchronously.
        /// </summary>	
        /// <param name="objMethod">An object that implements IMethod</param>
        /// <param name="bAsync">True for an asynchronous call, false for a synchronous call</param>
        /// <returns>void</returns>
        private void ExecuteMethod(IMethod objMethod, bool bAsync)
        {
            //set the busy state
            bool bSync = !(bAsync);
            // The flag is set only for synchronous calls, so ExecutionStatus stores the result for
            // WaitForEndOfAsyncCallInProgress instead of reporting it to the parent. For
            // asynchronous calls it stays false, and the completion event goes straight to the
            // parent.
            m_bAsyncCallInProgress = bSync;

            //execute the method
            _maestroRemoteObject.ExecuteMethod(objMethod);
            MaestroDCCLog("ExecuteMethod: Execute Maestro Method: " + objMethod.MethodName);

            //wait until the method finishes, if synchonous
            if (bSync)
            {
                WaitForEndOfAsyncCallInProgress();
            }
        }

        /// <summary>Wait for ExecutionStatus to set m_bAsyncCallInProgress
        ///          to false before returning.  This is an artificial synchronous call because we're only
        ///          able to call the remote Maestro object with an asynchronous call.
        /// </summary>	
        /// <returns>void</returns>
        private void WaitForEndOfAsyncCallInProgress()
        {
            Trace.WriteLine("->MaestroDCC.WaitForEndOfAsyncCallInProgress()");
            // This polls every 25 ms with no timeout. It returns only after ExecutionStatus clears
            // the flag when the completion event arrives.
            while (m_bAsyncCallInProgress)
            {
                Thread.Sleep(25);
            }
            //We have to raise an error now because we are already past the instruction pool's exception handlers

            Trace.WriteLine("<-MaestroDCC.WaitForEndOfAsyncCallInProgress()");
            // Only a nonzero status is reported here. On success the caller carries on and reports
            // its own completion.
            if (this.m_nLastAsyncCompletionStatus != 0)
            {
                TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS, m_nLastAsyncCompletionStatus, 
				    " Error: " + m_nLastAsyncCompletionStatus.ToString() + " Description: "
                    + m_sLastAsyncCompletionStatusDescription);
            }
        }

        /// <summary>Asynchronously executes a Maestro method; if it cannot be run, completion is reported without an error.
        /// </summary>	
        /// <param name="objParent">The SCI caller</param>
        /// <param name="strMethod">The method to execute</param>
        /// <returns>void</returns>
        private void RunAsyncMethodNoErrorIfAbsent(ISciCallback objParent, string strMethod)
        {
            RaiseErrorIfIAmBusyAndSetState(objParent);

            try 
	        {
					  	
				IMethod objMethod = null;
				_maestroRemoteObject.LoadMethod(strMethod, ref objMethod);
                ExecuteMethod(objMethod, true /* Asynchronous */);
            } 
            catch 
            {
                // The caller sees a missing or failed method as a normal completion. Because the
                // flag is false after the asynchronous ExecuteMethod path, ExecutionStatus(0, "")
                // takes its asynchronous branch: it reports OK to the parent and sets the state to
                // idle.
                ExecutionStatus(0, "");
            }
        }

        /// <summary>Asynchronously executes a Maestro method; reports an error if it cannot be run.
        /// </summary>	
        /// <param name="objParent">The SCI caller</param>
        /// <param name="strMethod">The method to execute</param>
        /// <returns>void</returns>
        private void RunAsyncMethodErrorIfAbsent(ISciCallback objParent, string strMethod)
        {
	        RaiseErrorIfIAmBusyAndSetState(objParent);
	        IMethod objMethod = null;
            
            try 
	        {
				// Only a COMException is caught and reported as an error here. Any other exception
				// propagates to the caller.
				_maestroRemoteObject.LoadMethod(strMethod, ref objMethod);
                ExecuteMethod(objMethod, true /* Asynchronous */);
            } 
            catch (COMException Ex)
            {
                this.m_sLastAsyncCompletionStatusDescription = Ex.Message;
                this.m_nLastAsyncCompletionStatus = Ex.ErrorCode;
                // The flag is cleared so that a later synchronous wait does not spin on a call
                // that never started.
                this.m_bAsyncCallInProgress = false;
                TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS, Ex.ErrorCode, " Method: " + strMethod + " Details: " + Ex.Message);
            }
            
        }

        /// <summary>Writes a string to the log file.  Printing is controlled by 
        ///		m_EnableMaestroDCCLog, which is set to true in the constructor.
        /// </summary>	
        /// <param name="logString">The string to print</param>
        /// <returns>void</returns>
        private void MaestroDCCLog(string logString)
        {
	        if (!m_EnableMaestroDCCLog)
	        {
		        return;
	        }

	        // m_logger only exists if we are performing logging
	        m_logger.log(logString);
        }

    #region Constructors/Destructors
		public CDeviceControl() : base("Maestro")
		{
				_maestroRemoteObject = null;
				m_ExecuteMethodInstr = null;
				m_LoadApplicationInstr = null;
				m_UnloadApplicationInstr = null;
				m_LoadWorklistInstr = null;	
				m_ExecuteWorklistInstr = null;	
				m_MostRecentLogFilenameInstr = null;
        m_bAsyncCallInProgress = false;
        m_sLastAsyncCompletionStatusDescription = "";
        m_nLastAsyncCompletionStatus = 0;
        m_MySetupCalibration = null;
				m_GetMaestroVariableValueInstr = null;
				m_SetMaestroVariableValueInstr = null;
				m_EnableMaestroDCCLog = true;
		}

		public override void Shutdown()
		{
            // This guards against re-entry, because Abort and Startup call Shutdown from their own
            // error paths.
            if (!m_ShutdownInProcess)
            {
                // Shutdown acts only when the host machine is this machine, compared without
                // regard to case. For any other host, nothing is stopped and no processes are
                // ended.
                if (m_strHostMachine.ToUpper() == Environment.MachineName.ToUpper())
                {
                    m_ShutdownInProcess = true;
                    //close down everything cleanly with the host
                    m_ExecuteMethodInstr = null;
                    m_LoadApplicationInstr = null;
                    m_UnloadApplicationInstr = null;
                    m_LoadWorklistInstr = null;
                    m_ExecuteWorklistInstr = null;
                    m_MostRecentLogFilenameInstr = null;
                    m_GetMaestroVariableValueInstr = null;
                    m_SetMaestroVariableValueInstr = null;
                    if (_maestroRemoteObject != null)
                    {
                        try
                        {
                            //if not idle, stop
                            if (_maestroRemoteObject.InIdleState == false)
                            {
                                _maestroRemoteObject.StopExecution();
                            }

                            // OnShutdown runs only when the robot software is idle and this
                            // adapter is idle too. It does not run if StopExecution left the
                            // software busy, or if the adapter is in any other state.
                            if (_maestroRemoteObject.InIdleState && m_eDCCState == enumDccStates.DCCSTATE_IDLE)
                            {
                                _maestroRemoteObject.LoadAndExecuteMethod(MAESTROONSHUTDOWN_METHOD, string.Empty);
                            }
                        }
                        catch (Exception Ex)
                        {
                            // A failure here shows a blocking message box. The finally block still
                            // runs after it is dismissed.
                            System.Windows.Forms.MessageBox.Show("Unable to load Maestro method: " + Ex.Message +
                                ".\nPlease make sure the method exists in your Maestro application.",
                                MAESTROONSHUTDOWN_METHOD, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

                        }
                        finally
                        {
                            try 
                            {
                                //close up remoting client first

                                if (_remotingClient != null)
                                {
                                    _remotingClient.Shutdown();
                                }

                                _maestroRemoteObject.Shutdown();
                            }
                            catch (System.Runtime.Remoting.RemotingException Ex)
                            {
                                Console.WriteLine("Exception in shutdown " + Ex.ToString());
                            }
                            catch (Exception Ex)
                            {
                                Console.WriteLine("Exception in shutdown " + Ex.ToString());
                            }

                            finally
                            {
                                // This runs in a finally block, so leftover processes are ended
                                // and the reference is dropped even if either remoting shutdown
                                // throws.
                                this.TerminateAnyMaestroProcessing();
                                _maestroRemoteObject = null;
                                base.Shutdown();
                            }
                        }
                    }
                    else
                    {
                        // With no remote object, the remoting client is still shut down, then the
                        // process cleanup and the base Shutdown run.
                        if (_remotingClient != null)
                        {
                            _remotingClient.Shutdown();
                        }
                        this.TerminateAnyMaestroProcessing();
                        base.Shutdown();
                    }


                    // Call GC to free memory.  (See Gemini Bug #1101)
                    //
                    System.GC.Collect();
                    // Waiting for finalizers and then collecting again also reclaims objects whose
                    // finalizers ran during the first collection.
                    System.GC.WaitForPendingFinalizers();
                    System.GC.Collect();
                    // The guard is cleared so that a later Startup and Shutdown cycle can run
                    // again.
                    m_ShutdownInProcess = false;
                }
            }
		}

        /// <summary>Forces the termination of spawned Maestro sessions directly by 
        ///     reading in a list of exe file names from a txt file in the directory of the executing
        ///     assembly and calling Kill() on each process returned by GetProcessesByName() that
        ///     matches an item in the list.
        /// </summary>	
        private void TerminateAnyMaestroProcessing()
        {
            // The list file is read from the folder of this assembly, not from the working
            // directory.
            string SFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            string SListTaskFilePath = Path.Combine(SFilePath, MAESTRO_TASK_LIST_FILE);

            StreamReader SafeList = null;
            try
            {
                // If the file is missing or unreadable, the exception is written to the console
                // and no process is ended.
                SafeList = new StreamReader(File.OpenRead(SListTaskFilePath));
                string sLineItem;
                Process[] oProcesses;
                do
                {
                    // read the line item and remove the file extension if there is one
                    sLineItem = Path.GetFileNameWithoutExtension(SafeList.ReadLine());
                    if (sLineItem != null)
                    {
                        // Every running process with a listed name is killed, not just the ones
                        // this adapter started. An exception from Kill stops the rest of the list.
                        oProcesses = Process.GetProcessesByName(sLineItem);
                        foreach (Process oPitem in oProcesses)
                            oPitem.Kill();
                    }
                } while (sLineItem != null);
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception :" + e.Message + ", " + e.Source);
            }
            finally
            {
                // The reader is closed on both paths so the list file is not left locked.
                if (SafeList != null)
                    SafeList.Close();
            }
        }

    #endregion

    #region Properties

		internal IRemotingInterface MaestroDevice
		{
			get
			{
				return this._maestroRemoteObject;
			}
		}

		public override enumOperationalMode OperationalMode
		{
			set
			{
				base.OperationalMode = value;
			}
			get
			{
				return base.OperationalMode;
			}
		}

		#endregion

	#region Public Methods

		/// <summary>Aborts the Maestro execution in progress.
		/// </summary>	
		/// <returns>object</returns>
		public override object Abort()
		{
			// In simulation mode there is no remote object to abort, so only the adapter state is
			// reset.
			if (IsAdapterInSimulationMode(0))
			{
				Reset();
				return null;
			}

			try
			{
				// Abort acts only while a generic move is running and a callback is pending. In
				// any other state it does nothing and returns null.
				if ((enumDccStates.DCCSTATE_GENERICMOVING == m_eDCCState) && (null != m_objCallback))
				{
					_maestroRemoteObject.AbortExecution();
					// The callback is cleared before Reset, so the aborted call is not reported to
					// this parent.
					m_objCallback = null;
					Reset();
				}
			}
			catch (COMException Ex)
			{
				//shutdown, don't leave us in a bad place
				Shutdown();

				throw new Exception("Error starting up " + Designation + ".  " + Ex.Message, Ex);		
			}

			return null;
		}

		/// <summary>Called by DCC Manager after Start-up to perform Maestro initialization 
		///   
		/// </summary>	
		/// <returns>void</returns>
		public override void Initialize()
		{
            Trace.WriteLine("Entered method Initialize.");
            // The base class runs first, even in simulation mode.
            base.Initialize();

            // In simulation mode, short circuit Initialize.
            if (IsAdapterInSimulationMode(MAESTRODCC_SIMULATIONSLEEP))
            {
                // Simulation skips loading the application and OnInitialization, but it still
                // leaves the adapter idle.
                m_eDCCState = enumDccStates.DCCSTATE_IDLE;
                return;
            }

            IMethod objOnInitialization = null;

			try
			{
                // An application name set through the load-application instruction takes priority.
                // Otherwise the adapter designation is used as the application name.
                if (CLoadApplicationInstr.MaestroApplicationName != string.Empty)
                {
                    LoadApplication(CLoadApplicationInstr.MaestroApplicationName);
                }
                else
                {
				    LoadApplication(m_strDesignation);
                }
				_maestroRemoteObject.LoadMethod(MAESTROINIT_METHOD, ref objOnInitialization);
                // This is synchronous: Initialize blocks until the completion event arrives, and a
                // nonzero status is reported to the parent.
                ExecuteMethod(objOnInitialization, false /* Synchronous */);
            }
			catch (COMException Ex)
			{
                //record this to support RaiseErrorIfIAmBusyAndSetState()
                this.m_sLastAsyncCompletionStatusDescription = Ex.Message;
                this.m_nLastAsyncCompletionStatus = Ex.ErrorCode;
                this.m_bAsyncCallInProgress = false;
                // A COM failure is fatal to Initialize. The state is not set to idle because the
                // throw skips the line below.
                throw new Exception("Error initializing " + Designation + ".  " + Ex.Message, Ex);
			}
            catch (Exception e) //Ok if the OnInitialization method doesn't exist
            {
                // Any other exception, including a missing OnInitialization method, is only
                // traced, and initialization still ends idle.
                Trace.WriteLine("Exited method Initialize. " + e.Message);
            }

			m_eDCCState = enumDccStates.DCCSTATE_IDLE;
            Trace.WriteLine("Exited method Initialize.");
		}

		/// <summary>Performs the main initialization after the Maestro DCC process is started
		///   and before Initialize() is called.
		/// </summary>	
		/// <param name="aSetupCalibration">Setup calibration of the current DCC connection.</param>
		/// <returns>void</returns>
		public override void Startup(ref IDvSetupCalibration aSetupCalibration)
		{
            // Startup
            if (!(Directory.Exists(Application.StartupPath + "\\Log\\" + Designation)))
            {
                // The log folder is created before the logger opens its file in it.
                Directory.CreateDirectory(Application.StartupPath + "\\Log\\" + Designation);
            }

            //Begin logging
            if (m_EnableMaestroDCCLog)
            {
                // This is the only place the logger is created. If logging is disabled here,
                // m_logger stays null, and MaestroDCCLog depends on the flag to avoid using it.
                m_logger = new Logger(Application.StartupPath + "\\Log\\" + Designation + "\\" + Designation + "_MaestroDCC.log", false);
                m_logger.startLogging();
            }

            //Base logic
            base.Startup(ref aSetupCalibration);

            //Local Logic
			m_MySetupCalibration = (CSetupCalibration)aSetupCalibration;

			try 
			{
				// HostMachine must be set before Startup, because it chooses where the software is
				// launched and what Shutdown later compares against.
				_remotingClient = new MaestroRemotingClient(m_strHostMachine);
                //Maestro is instantiated by the RemotingServer instead of the RemotingClient.
                //This enables us to have all the info about the app the user is loading and
                //subdirectory, etc. and lets the remoting utilities handle any platform specific
                //details about which config file to use.
				_remotingClient.LaunchMaestro(m_strDesignation);
                // The remote object must exist before events are registered. Otherwise completions
                // from the first method could be missed.
                _maestroRemoteObject = _remotingClient.GetRemoteObject();
				// All method completions, whether synchronous or asynchronous, arrive through
				// ExecutionStatus.
				_remotingClient.RegisterEvents(new ExecutionStatusEventHandler(this.ExecutionStatus));
                // This is copied into a static field, so the last instance started sets it for all
                // instances.
                TypeIsZephyr = _maestroRemoteObject.TypeIsZephyr;
            }
			catch (COMException Ex)
			{
				//sorry but we were so close, shutdown and report the error
				Shutdown();

				// Only a COMException is handled here, by shutting down and rethrowing. Other
				// exceptions propagate without Shutdown being called.
				throw new Exception("Error starting up " + Designation + ".  " + Ex.Message, Ex);
			}

			//add Instructions
			m_ExecuteMethodInstr = new CExecuteMethodInstr(Designation);
			// The instructions are registered only after the connection succeeds, so a failed
			// Startup adds none.
			this.AddInstructionToCollection(m_ExecuteMethodInstr);


			m_LoadApplicationInstr = new CLoadApplicationInstr(Designation);
			this.AddInstructionToCollection(m_LoadApplicationInstr);


			m_UnloadApplicationInstr = new CUnloadApplicationInstr(Designation);
			this.AddInstructionToCollection(m_UnloadApplicationInstr);


			m_LoadWorklistInstr = new CLoadWorklistInstr(Designation);
			this.AddInstructionToCollection(m_LoadWorklistInstr);


			m_ExecuteWorklistInstr = new CExecuteWorklistInstr(Designation);
			this.AddInstructionToCollection(m_ExecuteWorklistInstr);

			
			m_MostRecentLogFilenameInstr = new CGetMostRecentLogFilenameInstr(Designation);
			this.AddInstructionToCollection(m_MostRecentLogFilenameInstr);

			
			m_GetMaestroVariableValueInstr = new CGetMaestroVariableValueInstr(Designation);
			this.AddInstructionToCollection(m_GetMaestroVariableValueInstr);


			m_SetMaestroVariableValueInstr = new CSetMaestroVariableValueInstr(Designation);
			this.AddInstructionToCollection(m_SetMaestroVariableValueInstr);

			// The adapter stays in the initializing state until Initialize sets it to idle.
			m_eDCCState = enumDccStates.DCCSTATE_INITIALIZING;
		}

		/// <summary>Handler for the drawer and tower adapter "Post-Place" command.
		/// </summary>	
		/// <param name="sRunId">Not used by Maestro DCC</param>
		/// <param name="sMaterialName">Not used by Maestro DCC</param>
		/// <param name="sMaterialType">Not used by Maestro DCC</param>
		/// <param name="sPickFromResource">Not used by Maestro DCC</param>
		/// <param name="sTransportResource">Not used by Maestro DCC</param>
		/// <param name="sPlaceToResource">Not used by Maestro DCC</param>
		/// <param name="sPhysicalPositionDescription">Not used by Maestro DCC</param>
		/// <param name="sAdditionalLocationAccessInfo">Not used by Maestro DCC</param>
		/// <param name="myParent">The parent making the call</param>
		/// <returns>void</returns>
		public void PostPlace(string sRunId, string sMaterialName, string sMaterialType, string sPickFromResource,
			string sTransportResource, string sPlaceToResource, string sPhysicalPositionDescription,
			string sAdditionalLocationAccessInfo, ref object myParent)
		{
            MaestroDCCLog("Begin PostPlace");

    		if (IsAdapterInSimulationMode(MAESTRODCC_SIMULATIONSLEEP))
			{
				// In simulation, a no-op completion is reported instead of running OnPostPlace.
				HandleNoOpAsyncRoutine((ISciCallback)myParent, "Simulation-PostPlace");
                MaestroDCCLog("End PostPlace (Sim)");
                return;
			}

			// A missing OnPostPlace method is not an error; completion is reported as OK.
			this.RunAsyncMethodNoErrorIfAbsent((CaliperLifeSciences.Shared.GeneralInterfaces.ISciCallback)myParent, MAESTROONPOSTPLACE_METHOD);

            MaestroDCCLog("End PostPlace");
		}

		#region Handoff Methods

		/// <summary>Handler for the handoff "Pick" command.
		/// </summary>	
		/// <param name="lStepNumber">Handoff assist</param>
		/// <param name="sRunId">Not used by Maestro DCC</param>
		/// <param name="sMaterialName">Not used by Maestro DCC</param>
		/// <param name="sMaterialType">Not used by Maestro DCC</param>
		/// <param name="sPickFromResource">Not used by Maestro DCC</param>
		/// <param name="sTransportResource">Not used by Maestro DCC</param>
		/// <param name="sPlaceToResource">Not used by Maestro DCC</param>
		/// <param name="sPhysicalPositionDescription">Not used by Maestro DCC</param>
		/// <param name="sAdditionalLocationAccessInfo">Not used by Maestro DCC</param>
		/// <param name="myParent">The parent making the call</param>
		/// <returns>void</returns>
		public void Pick(int lStepNumber, string sRunId, string sMaterialName, string sMaterialType, string sPickFromResource, 
			string sTransportResource, string sPlaceToResource, string sPhysicalPositionDescription, 
			string sAdditionalLocationAccessInfo, ref object myParent)
		{
            MaestroDCCLog("Begin Pick");
			// This NoOp is a hack to decouple the Maestro handoff adapter from the actual work being done
			//  on the drawer by the tower adapter. A no-op is performed on the Maestro adapter. 
			HandleNoOpAsyncRoutine((ISciCallback)myParent, "Pick"); 
            MaestroDCCLog("End Pick");
		}

		/// <summary>Handler for the handoff "PrePick" command.
		/// </summary>	
		/// <param name="sRunId">Not used by Maestro DCC</param>
		/// <param name="sMaterialName">Not used by Maestro DCC</param>
		/// <param name="sMaterialType">Not used by Maestro DCC</param>
		/// <param name="sPickFromResource">Not used by Maestro DCC</param>
		/// <param name="sTransportResource">Not used by Maestro DCC</param>
		/// <param name="sPlaceToResource">Not used by Maestro DCC</param>
		/// <param name="sPhysicalPositionDescription">Not used by Maestro DCC</param>
		/// <param name="sAdditionalLocationAccessInfo">Not used by Maestro DCC</param>
		/// <param name="myParent">The parent making the call</param>
		/// <returns>void</returns>
		public void PrePick(string sRunId, string sMaterialName, string sMaterialType, string sPickFromResource, 
			string sTransportResource, string sPlaceToResource, string sPhysicalPositionDescription, 
			string sAdditionalLocationAccessInfo, ref object myParent)
		{
            MaestroDCCLog("Begin PrePick");
    		if (IsAdapterInSimulationMode(MAESTRODCC_SIMULATIONSLEEP))
			{
				HandleNoOpAsyncRoutine((ISciCallback)myParent, "Simulation-PrePick");
                MaestroDCCLog("End PrePick (Sim)");
                return;
			}
            // Unlike the post steps, a missing or failing MoveToSafePosition reports an error to
            // the parent.
            RunAsyncMethodErrorIfAbsent((ISciCallback)myParent, MAESTROMOVETOSAFE_METHOD);
            MaestroDCCLog("End PrePick");
		}

		/// <summary>Handler for the handoff "Place" command.
		/// </summary>	
		/// <param name="lStepNumber">Handoff assist</param>
		/// <param name="sRunId">Not used by Maestro DCC</param>
		/// <param name="sMaterialName">Not used by Maestro DCC</param>
		/// <param name="sMaterialType">Not used by Maestro DCC</param>
		/// <param name="sPickFromResource">Not used by Maestro DCC</param>
		/// <param name="sTransportResource">Not used by Maestro DCC</param>
		/// <param name="sPlaceToResource">Not used by Maestro DCC</param>
		/// <param name="sPhysicalPositionDescription">Not used by Maestro DCC</param>
		/// <param name="sAdditionalLocationAccessInfo">Not used by Maestro DCC</param>
		/// <param name="myParent">The parent making the call</param>
		/// <returns>void</returns>
		public void Place(int lStepNumber, string sRunId, string sMaterialName, string sMaterialType, string sPickFromResource,
			string sTransportResource, string sPlaceToResource, string sPhysicalPositionDescription, 
			string sAdditionalLocationAccessInfo, ref object myParent)
		{
            MaestroDCCLog("Begin Place");
			// Another hack described in Pick()
			HandleNoOpAsyncRoutine((ISciCallback)myParent, "Place"); 
            MaestroDCCLog("End Place");
		}

		/// <summary>Handler for the handoff "PrePlace" command.
		/// </summary>	
		/// <param name="sRunId">Not used by Maestro DCC</param>
		/// <param name="sMaterialName">Not used by Maestro DCC</param>
		/// <param name="sMaterialType">Not used by Maestro DCC</param>
		/// <param name="sPickFromResource">Not used by Maestro DCC</param>
		/// <param name="sTransportResource">Not used by Maestro DCC</param>
		/// <param name="sPlaceToResource">Not used by Maestro DCC</param>
		/// <param name="sPhysicalPositionDescription">Not used by Maestro DCC</param>
		/// <param name="sAdditionalLocationAccessInfo">Not used by Maestro DCC</param>
		/// <param name="myParent">The parent making the call</param>
		/// <returns>void</returns>
		public void PrePlace(string sRunId, string sMaterialName, string sMaterialType, string sPickFromResource, 
			string sTransportResource, string sPlaceToResource, string sPhysicalPositionDescription, 
			string sAdditionalLocationAccessInfo, ref object myParent)
		{
            MaestroDCCLog("Begin PrePlace");
			if (IsAdapterInSimulationMode(MAESTRODCC_SIMULATIONSLEEP))
			{
				HandleNoOpAsyncRoutine((ISciCallback)myParent, "Simulation-PrePlace");
                MaestroDCCLog("End PrePlace (Sim)");
                return;
			}
            // PrePlace uses the same MoveToSafePosition method as PrePick, and a missing method is
            // an error here as well.
            RunAsyncMethodErrorIfAbsent((ISciCallback)myParent, MAESTROMOVETOSAFE_METHOD);
            MaestroDCCLog("End PrePlace");
		}

		/// <summary>Handler for the drawer and tower adapter "Post-Pick" command.
		/// </summary>	
		/// <param name="sRunId">Not used by Maestro DCC</param>
		/// <param name="sMaterialName">Not used by Maestro DCC</param>
		/// <param name="sMaterialType">Not used by Maestro DCC</param>
		/// <param name="sPickFromResource">Not used by Maestro DCC</param>
		/// <param name="sTransportResource">Not used by Maestro DCC</param>
		/// <param name="sPlaceToResource">Not used by Maestro DCC</param>
		/// <param name="sPhysicalPositionDescription">Not used by Maestro DCC</param>
		/// <param name="sAdditionalLocationAccessInfo">Not used by Maestro DCC</param>
		/// <param name="myParent">The parent making the call</param>
		/// <returns>void</returns>
		public void PostPick(string sRunId, string sMaterialName, string sMaterialType, string sPickFromResource, 
			string sTransportResource, string sPlaceToResource, string sPhysicalPositionDescription, 
			string sAdditionalLocationAccessInfo, ref object myParent)
		{
            MaestroDCCLog("Begin PostPick");
            if (IsAdapterInSimulationMode(MAESTRODCC_SIMULATIONSLEEP))
			{
				HandleNoOpAsyncRoutine((ISciCallback)myParent, "Simulation-PostPick");
                MaestroDCCLog("End PostPick (Sim)");
                return;
			}
			// A missing OnPostPick method is not an error; completion is reported as OK.
			this.RunAsyncMethodNoErrorIfAbsent((ISciCallback)myParent, MAESTROONPOSTPICK_METHOD);
            MaestroDCCLog("End PostPick");
		}

		/// <summary>Reports the transfer characteristics of the handoff.
		/// </summary>	
		/// <param name="eMovementPhase"></param>
		/// <param name="sMaterialName"></param>
		/// <param name="sMaterialType"></param>
		/// <param name="bTransportIsPrimaryResource"></param>
		/// <param name="lNumberOfStepsForTransportRsc"></param>
		/// <param name="lNumberOfStepsForLocationRsc"></param>
		/// <returns>void</returns>
		public void GetTransferCharacteristics(MovementPhase eMovementPhase, string sMaterialName, string sMaterialType, 
			ref bool bTransportIsPrimaryResource, ref int lNumberOfStepsForTransportRsc, 
			ref int lNumberOfStepsForLocationRsc)
		{
				// The transport is the primary resource: it takes one step and the location takes
				// none, whatever the phase or material.
				bTransportIsPrimaryResource = true;
				lNumberOfStepsForTransportRsc = 1;
				lNumberOfStepsForLocationRsc = 0;
		}

		/// <summary>Reports the location access information for a logical position.
		/// </summary>	
		/// <param name="sRunId"></param>
		/// <param name="lLogicalPosition"></param>
		/// <param name="eMovementPhase"></param>
		/// <param name="sMaterialName"></param>
		/// <param name="sMaterialType"></param>
		/// <param name="sPhysicalPositionDescription"></param>
		/// <param name="sAdditionalLocationAccessInfo"></param>
		/// <returns>void</returns>
		public void GetLocationAccessInfo(string sRunId, int lLogicalPosition, MovementPhase eMovementPhase, 
			string sMaterialName, string sMaterialType, 
			ref string sPhysicalPositionDescription, ref string sAdditionalLocationAccessInfo)
		{
				// The logical position fills both parts. For example, 3 gives "Position : 3 ,
				// PhysicalLocation : 3".
				sPhysicalPositionDescription =  "Position : " + lLogicalPosition.ToString() + " , PhysicalLocation : " + lLogicalPosition.ToString();
				sAdditionalLocationAccessInfo = "";
		}
		#endregion

		/// <summary>Handler for DCC "EndOfApplication" command.  This method returns void.
		///   Only execute this methods if we are not in simulation mode.
		/// </summary>	
		/// <param name="sApplicationName">The name of the application being shut down.</param>
		///	<param name="myParent">The parent making the call</param>
		/// <returns>void</returns>
		public override void EndOfApplication(string sApplicationName, ref object myParent)
		{
            MaestroDCCLog("Begin EndOfApplication");
            if (IsAdapterInSimulationMode(MAESTRODCC_SIMULATIONSLEEP))
			{
				HandleNoOpAsyncRoutine((ISciCallback)myParent, "Simulation-EndOfApplication");
                MaestroDCCLog("End EndOfApplication (Sim)");
                return;
			}
            // A missing OnEndOfApplication method still completes with OK status.
            RunAsyncMethodNoErrorIfAbsent((ISciCallback)myParent, MAESTROONENDOFAPP_METHOD);
            MaestroDCCLog("End EndOfApplication");
		}

		/// <summary>Handler for DCC "StartOfApplication" command.  This method returns void.
		///   Only execute this method if we are not in simulation mode.
		/// </summary>	
		/// <param name="sApplicationName">Named started with the StartOfApplication event.</param>
		///	<param name="myParent">The parent making the call</param>
		/// <returns>void</returns>
		public override void StartOfApplication(string sApplicationName, ref object myParent)
		{
            MaestroDCCLog("Begin StartOfApplication");
            if (IsAdapterInSimulationMode(MAESTRODCC_SIMULATIONSLEEP))
			{
				HandleNoOpAsyncRoutine((ISciCallback)myParent, "Simulation-StartOfApplication");
                MaestroDCCLog("End StartOfApplication (Sim)");
                return;
			}
            // A missing OnStartOfApplication method still completes with OK status.
            RunAsyncMethodNoErrorIfAbsent((ISciCallback)myParent, MAESTROONSTARTOFAPP_METHOD);
            MaestroDCCLog("End StartOfApplication");
		}

		#region Events

		/// <summary>Execution status for the DCC. This method returns void.
		///   Handles completion of both synchronous and asynchronous calls.
		/// </summary>	
		/// <param name="ErrorCode">The completion status code</param>
		/// <param name="ErrorDescription">The completion status description</param>
		/// <returns>void</returns>
		private void ExecutionStatus(Int32 ErrorCode, string ErrorDescription)
		{
            // A true flag means a synchronous wait is pending. The result is stored for
            // WaitForEndOfAsyncCallInProgress instead of going to the parent.
            if (this.m_bAsyncCallInProgress == true)
            {
                this.m_sLastAsyncCompletionStatusDescription = ErrorDescription;
                this.m_nLastAsyncCompletionStatus = ErrorCode;
                // The flag is cleared last, after the status and description are written, so the
                // waiting loop reads the new values.
                this.m_bAsyncCallInProgress = false;
                MaestroDCCLog("m_objMaestroICP_ExecutionStatus: Synchronous call. ErrorDescription: " + ErrorDescription);
            }
            else
            {
                if (ErrorCode != 0)
                {
                    MaestroDCCLog("m_objMaestroICP_ExecutionStatus: Asynchronous call on error. ErrorDescription: " + ErrorDescription);
                    // An asynchronous failure leaves the adapter in the error state, not idle.
                    TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS, ErrorCode, ErrorDescription);
                    m_eDCCState = enumDccStates.DCCSTATE_ERROR;
                }
                else
                {
                    MaestroDCCLog("m_objMaestroICP_ExecutionStatus: Asynchronous call on status OK. ErrorDescription: " + ErrorDescription);
                    TellParentThatWeAreDone(CBaseDeviceControl.PARENT_OK_STATUS, ErrorCode, ErrorDescription);
                    this.m_eDCCState = enumDccStates.DCCSTATE_IDLE;
                }
            }
		}
		
		#endregion

		#region add all Execute Instruction handler methods here
		
		/// <summary>Execute the selected Maestro instruction.
		///
		///		The instruction types are:
		///		- CExecuteMethodInstr - Executes a Maestro method with the ability to change the methods parameters on the fly.
		///		- CLoadApplicationInstr - Loads a Maestro application.
		///		- CUnloadApplicationInstr - Unloads a Maestro application.
		///		- CLoadWorklistInstr - Loads a Maestro worklist.
		///		- CExecuteWorklistInstr - Executes a Maestro worklist.
		///		- CGetMostRecentLogFilenameInstr - Gets the most recent Maestro log filename.
		///		- CGetMaestroVariableValueInstr - Gets the value of a Maestro variable.
		///		- CSetMaestroVariableValueInstr - Sets the value of a Maestro variable.
		/// </summary>	
		/// <param name="Instruction">Contains instruction to process</param>
		/// <returns>IDvResultData</returns>
		public override IDvResultData ExecuteInstruction(ref IDvInstruction Instruction, ref int StepNumber,
															ref object myParent)
		{
  			// The base class processes the instruction before the simulation check, so it runs in
  			// simulation too.
  			base.ExecuteInstruction(ref Instruction, ref StepNumber, ref myParent);

			if (IsAdapterInSimulationMode(MAESTRODCC_SIMULATIONSLEEP))
			{
				// In simulation, every instruction type completes with OK status and no call is
				// made to the software.
				TellParentThatWeAreDone(CBaseDeviceControl.PARENT_OK_STATUS, CBaseDeviceControl.PARENT_OK_STATUS, "");
				return null;
			}

			if (Instruction is CExecuteMethodInstr)
			{
				ExecuteInstructionExecuteMethod(Instruction, StepNumber, myParent);
			}
			else if (Instruction is CLoadApplicationInstr)
			{
				ExecuteInstructionLoadApplication(Instruction, StepNumber, myParent);
			}
			else if (Instruction is CUnloadApplicationInstr)
			{
				ExecuteInstructionUnloadApplication(Instruction, StepNumber, myParent);
			}
			else if (Instruction is CLoadWorklistInstr)
			{
				ExecuteInstructionLoadWorklist(Instruction, StepNumber, myParent);
			}
			else if (Instruction is CExecuteWorklistInstr)
			{
				ExecuteInstructionExecuteWorklist(Instruction, StepNumber, myParent);
			}
			else if (Instruction is CGetMostRecentLogFilenameInstr)
			{
				ExecuteInstructionGetMostRecentLogFilename(Instruction, StepNumber, myParent);
			}
			else if (Instruction is CGetMaestroVariableValueInstr)
			{
				ExecuteInstructionGetMaestroVariableValue(Instruction, StepNumber, myParent);
			}
			else if (Instruction is CSetMaestroVariableValueInstr)
			{
				ExecuteInstructionSetMaestroVariableValue(Instruction, StepNumber, myParent);
			}

			else 
			{
				//we made it to this handler erroneously
                m_sLastAsyncCompletionStatusDescription = CConstants.Exceptions.ErrorDescUnsupportedInstruction;
                // ErrorUnsupportedInstruction marks an instruction type this adapter does not
                // handle. ErrorMaestroInstructionFailed is used below for failures that are not COM
                // errors.
                m_nLastAsyncCompletionStatus = CConstants.Exceptions.ErrorUnsupportedInstruction;
                // The flag is cleared in the error paths so a pending synchronous wait cannot
                // block on a call that will never complete.
                m_bAsyncCallInProgress = false;
				TellParentThatWeAreDone(PARENT_ERROR_STATUS, CConstants.Exceptions.ErrorUnsupportedInstruction, CConstants.Exceptions.ErrorDescUnsupportedInstruction);
			}
			return null;
		}
		
		/// <summary>Execute the selected Maestro ExecuteMethod instruction.
		///
		/// </summary>	
		/// <param name="Instruction">Contains instruction to process</param>
		/// <remarks>
		/// Steps:
		///  1) Cast instruction to a CExecuteMethodInstr
		///  2) Load the Maestro application
		///  3) Load the method
        ///  4) For each loaded parameter data type, get the matching parameter, and set the Maestro parameter value accordingly.
		///	 5) Execute the method
		///
		/// </remarks>
		/// <returns>void</returns>
		private void ExecuteInstructionExecuteMethod(IDvInstruction Instruction, int StepNumber, object myParent)
		{
			if (Instruction is CExecuteMethodInstr)
			{
				CExecuteMethodInstr objInstruction = (CExecuteMethodInstr)Instruction;

				try
				{
					//load the app
					CMaestroRoutines.LoadMaestroApp(_maestroRemoteObject, objInstruction.ParamApplication.IVStringVariable_Value);
			
					//load the method
					IMethod objMethod = null;
					// A method that cannot be loaded ends in the COMException handler below, so no
					// parameters are touched.
					_maestroRemoteObject.LoadMethod(objInstruction.ParamMethod.IVStringVariable_Value, ref objMethod);

                    //go through the paramters of the method
                    string sValueOfParameter;
                    foreach (IParameter objParameter in objMethod.ParametersCollection)
                    {
                        //get the value to convert from the custom iLinkPro parameter
                        CMaestroParameter objILinkParameter = objInstruction.GetMatchingParameter(objParameter.NameOfParameter, objParameter.TypeOfParameter);
                        if (objILinkParameter != null)
                        {
                            if (objILinkParameter is CMaestroBoolParameter)
                            {
                                // A boolean becomes "True" or "False" through ToString.
                                sValueOfParameter = ((CMaestroBoolParameter)objILinkParameter).BoolParam.IVBooleanVariable_Value.ToString();
                            }
                            else if (objILinkParameter is CMaestroStringParameter)
                            {
                                sValueOfParameter = ((CMaestroStringParameter)objILinkParameter).StringParam.IVStringVariable_Value;
                            }
                            else if (objILinkParameter is CMaestroSingleParameter)
                            {
                                // This uses ToString with the current culture, so the decimal
                                // separator follows the machine's settings.
                                sValueOfParameter = ((CMaestroSingleParameter)objILinkParameter).SingleParam.IVSingleVariable_Value.ToString();
                            }
                            else if (objILinkParameter is CMaestroTimeParameter)
                            {
                                long lValueOfParameter = ((CMaestroTimeParameter)objILinkParameter).TimeParam.IVLongVariable_Value;
                                // Time parameters are held as a long and converted to the
                                // software's time-string form before they are set.
                                sValueOfParameter = CaliperLifeSciences.Maestro.SharedModules.MaestroUtilities.LongToTimeString(lValueOfParameter);
                            }
                            else
                            {
                                // An unrecognized parameter type stops the instruction before the
                                // method runs, and the general handler reports it with ErrorMaestroInstructionFailed.
                                throw new Exception("Unknown parameter type: " +  objILinkParameter.Name);
                            }

                            //set the value
                            objParameter.ValueOfParameter = sValueOfParameter;

                        }
                    }

					//execute it
					ExecuteMethod(objMethod, true /* Asynchronous */);
		
				}
				catch (COMException Ex)
				{                    
                    //record this to support RaiseErrorIfIAmBusyAndSetState()
                    this.m_sLastAsyncCompletionStatusDescription = Ex.Message;
                    this.m_nLastAsyncCompletionStatus = Ex.ErrorCode;
                    this.m_bAsyncCallInProgress = false;
					TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS, Ex.ErrorCode, 
						" Application: " + objInstruction.ParamApplication.IVStringVariable_Value +
						" Method: " + objInstruction.ParamMethod.IVStringVariable_Value + " Details: " + Ex.Message);
				}
				catch (Exception Ex)
				{
                    // The general handler does not update the last status code, only the
                    // description and the flag.
                    this.m_sLastAsyncCompletionStatusDescription = Ex.Message;
                    this.m_bAsyncCallInProgress = false;
					TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS, 
						CConstants.Exceptions.ErrorMaestroInstructionFailed, CConstants.Exceptions.ErrorDescMaestroInstructionFailed + Ex.Message);
				}
			}
			else
			{
				//we made it to this handler erroneously
				TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS, CConstants.Exceptions.ErrorUnsupportedInstruction, CConstants.Exceptions.ErrorDescUnsupportedInstruction);
			}

		}

		/// <summary>Execute the selected Maestro application instruction.
		///
		/// </summary>	
		/// <param name="Instruction">Contains instruction to process</param>
		/// <returns>void</returns>
		private void ExecuteInstructionLoadApplication(IDvInstruction Instruction, int StepNumber, object myParent)
		{
			if (Instruction is CLoadApplicationInstr)
			{
				CLoadApplicationInstr objLoadApplicationInstruction = (CLoadApplicationInstr)Instruction;
				
				try
				{
					// Loading is reported complete as soon as this returns, with status 0.
					CMaestroRoutines.LoadMaestroApp(_maestroRemoteObject, objLoadApplicationInstruction.ParamApplication.IVStringVariable_Value);
					TellParentThatWeAreDone(CBaseDeviceControl.PARENT_OK_STATUS, 
						0, " Application: " 
						+ objLoadApplicationInstruction.ParamApplication.IVStringVariable_Value + " Loaded.");

				}
				catch (COMException Ex)
				{
                    this.m_sLastAsyncCompletionStatusDescription = Ex.Message;
                    this.m_nLastAsyncCompletionStatus = Ex.ErrorCode;
                    this.m_bAsyncCallInProgress = false;
                    TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS, Ex.ErrorCode, 
						" Application: " + objLoadApplicationInstruction.ParamApplication.IVStringVariable_Value + " Details: " + Ex.Message);
				}
                catch (Exception Ex)
                {
                    this.m_sLastAsyncCompletionStatusDescription = Ex.Message;
                    this.m_bAsyncCallInProgress = false;
                    TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS,
                        CConstants.Exceptions.ErrorMaestroInstructionFailed, CConstants.Exceptions.ErrorDescMaestroInstructionFailed + Ex.Message);
                }
			}
			else
			{
				//we made it to this handler erroneously
                TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS, CConstants.Exceptions.ErrorUnsupportedInstruction, CConstants.Exceptions.ErrorDescUnsupportedInstruction);
			}
		}

		/// <summary>Execute the selected Maestro unload application instruction.
		///
		/// </summary>	
		/// <param name="Instruction">Contains instruction to process</param>
		/// <returns>void</returns>
		private void ExecuteInstructionUnloadApplication(IDvInstruction Instruction, int StepNumber, object myParent)
		{
			if (Instruction is CUnloadApplicationInstr)
			{
				try
				{
					// Unloading takes no parameters and acts on whichever application is currently
					// loaded.
					CMaestroRoutines.UnloadMaestroApp(_maestroRemoteObject);
					TellParentThatWeAreDone(CBaseDeviceControl.PARENT_OK_STATUS, 
						0, " Application unloaded.");

				}
				catch (COMException Ex)
				{
                    this.m_sLastAsyncCompletionStatusDescription = Ex.Message;
                    this.m_nLastAsyncCompletionStatus = Ex.ErrorCode;
                    this.m_bAsyncCallInProgress = false;
                    TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS, Ex.ErrorCode, 
						" Application unload failed");
				}
                catch (Exception Ex)
                {
                    this.m_sLastAsyncCompletionStatusDescription = Ex.Message;
                    this.m_bAsyncCallInProgress = false;
                    TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS,
                        CConstants.Exceptions.ErrorMaestroInstructionFailed, CConstants.Exceptions.ErrorDescMaestroInstructionFailed + Ex.Message);
                }
			}
			else
			{
				//we made it to this handler erroneously
                TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS, CConstants.Exceptions.ErrorUnsupportedInstruction, CConstants.Exceptions.ErrorDescUnsupportedInstruction);
			}
		}

		/// <summary>Execute the selected Maestro load worklist instruction.
		///
		/// </summary>	
		/// <param name="Instruction">Contains instruction to process</param>
		/// <returns>void</returns>
		private void ExecuteInstructionLoadWorklist(IDvInstruction Instruction, int StepNumber, object myParent)
		{
			if (Instruction is CLoadWorklistInstr)
			{
				CLoadWorklistInstr objLoadWorklistInstruction = (CLoadWorklistInstr)Instruction;

				try
				{
					// Success is reported right after loading returns. Failures suggest checking
					// the software's own log.
					CMaestroRoutines.LoadMaestroWorklist(_maestroRemoteObject, objLoadWorklistInstruction.ParamWorklist.IVStringVariable_Value);
					TellParentThatWeAreDone(CBaseDeviceControl.PARENT_OK_STATUS, 
						0, " Worklist: " 
						+ objLoadWorklistInstruction.ParamWorklist.IVStringVariable_Value + " Loaded.");

				}
				catch (COMException Ex)
				{
                    this.m_sLastAsyncCompletionStatusDescription = Ex.Message;
                    this.m_nLastAsyncCompletionStatus = Ex.ErrorCode;
                    this.m_bAsyncCallInProgress = false;
                    TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS, Ex.ErrorCode, 
						" Worklist: " + objLoadWorklistInstruction.ParamWorklist.IVStringVariable_Value + " Details: " + Ex.Message + " See Maestro Log for details.");
				}
                catch (Exception Ex)
                {
                    this.m_sLastAsyncCompletionStatusDescription = Ex.Message;
                    this.m_bAsyncCallInProgress = false;
                    TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS,
                        CConstants.Exceptions.ErrorMaestroInstructionFailed, CConstants.Exceptions.ErrorDescMaestroInstructionFailed + Ex.Message);
                }
			}
			else
			{
				//we made it to this handler erroneously
                TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS, CConstants.Exceptions.ErrorUnsupportedInstruction, CConstants.Exceptions.ErrorDescUnsupportedInstruction);
			}
		}

		/// <summary>Execute the selected Maestro execute worklist instruction.
		///
		/// </summary>	
		/// <param name="Instruction">Contains instruction to process</param>
		/// <returns>void</returns>
		private void ExecuteInstructionExecuteWorklist(IDvInstruction Instruction, int StepNumber, object myParent)
		{
			if (Instruction is CExecuteWorklistInstr)
			{
				CExecuteWorklistInstr objExecuteWorklistInstruction = (CExecuteWorklistInstr)Instruction;
				

				try
				{
					// Success is not reported from this method; only failures are.
					CMaestroRoutines.ExecuteMaestroWorklist(_maestroRemoteObject, objExecuteWorklistInstruction.ParamWorklist.IVStringVariable_Value);

				}
				catch (COMException Ex)
				{
                    this.m_sLastAsyncCompletionStatusDescription = Ex.Message;
                    this.m_nLastAsyncCompletionStatus = Ex.ErrorCode;
                    this.m_bAsyncCallInProgress = false;
                    TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS, Ex.ErrorCode, 
						" Worklist: " + objExecuteWorklistInstruction.ParamWorklist.IVStringVariable_Value + " Details: " + Ex.Message + " See Maestro Log for details.");
				}
                catch (Exception Ex)
                {
                    this.m_sLastAsyncCompletionStatusDescription = Ex.Message;
                    this.m_bAsyncCallInProgress = false;
                    TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS,
                        CConstants.Exceptions.ErrorMaestroInstructionFailed, CConstants.Exceptions.ErrorDescMaestroInstructionFailed + Ex.Message);
                }
			}
			else
			{
				//we made it to this handler erroneously
				TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS, CConstants.Exceptions.ErrorUnsupportedInstruction, CConstants.Exceptions.ErrorDescUnsupportedInstruction);
			}
		}

		/// <summary>Execute the selected Maestro get most recent log filename instruction.
		///
		/// </summary>	
		/// <param name="Instruction">Contains instruction to process</param>
		/// <returns>void</returns>
		private void ExecuteInstructionGetMostRecentLogFilename(IDvInstruction Instruction, int StepNumber, object myParent)
		{
			if (Instruction is CGetMostRecentLogFilenameInstr)
			{
				CGetMostRecentLogFilenameInstr objInstruction = (CGetMostRecentLogFilenameInstr)Instruction;

				try
				{
					string sLogFilename = string.Empty;
					// The filename is written back into the instruction parameter, so the caller
					// can read it after completion.
					CMaestroRoutines.GetMostRecentLogFilename(_maestroRemoteObject, out sLogFilename);
					objInstruction.ParamLogFilename.IVStringVariable_Value = sLogFilename;

					TellParentThatWeAreDone(CBaseDeviceControl.PARENT_OK_STATUS, 
						0, 
						" Most recent Log Filename: " + objInstruction.ParamLogFilename.IVStringVariable_Value);
				}
				catch (COMException Ex)
				{
                    this.m_sLastAsyncCompletionStatusDescription = Ex.Message;
                    this.m_nLastAsyncCompletionStatus = Ex.ErrorCode;
                    this.m_bAsyncCallInProgress = false;
                    TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS, Ex.ErrorCode, 
						" Most recent Log Filename: " + objInstruction.ParamLogFilename.IVStringVariable_Value + 
						" Details: " + Ex.Message);
				}
                catch (Exception Ex)
                {
                    this.m_sLastAsyncCompletionStatusDescription = Ex.Message;
                    this.m_bAsyncCallInProgress = false;
                    TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS,
                        CConstants.Exceptions.ErrorMaestroInstructionFailed, CConstants.Exceptions.ErrorDescMaestroInstructionFailed + Ex.Message);
                }
			}
			else
			{
				//we made it to this handler erroneously
				TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS, CConstants.Exceptions.ErrorUnsupportedInstruction, 
					CConstants.Exceptions.ErrorDescUnsupportedInstruction);
			}
		}

		/// <summary>Execute the selected Maestro get variable's current value instruction.
		///
		/// </summary>	
		/// <param name="Instruction">Contains instruction to process</param>
		/// <returns>void</returns>
		private void ExecuteInstructionGetMaestroVariableValue(IDvInstruction Instruction, int StepNumber, object myParent)
		{
			if (Instruction is CGetMaestroVariableValueInstr)
			{
				CGetMaestroVariableValueInstr objInstruction = (CGetMaestroVariableValueInstr)Instruction;

				try
				{
					// The cast to string throws InvalidCastException if the variable holds another
					// type. The general handler then reports it with ErrorMaestroInstructionFailed.
					objInstruction.ParamValue.IVStringVariable_Value = (string)GetMaestroVariableValue(objInstruction.ParamName.IVStringVariable_Value);

					TellParentThatWeAreDone(CBaseDeviceControl.PARENT_OK_STATUS, 
						0, 
						" Variable Value Retrieved.");

				}
				catch (COMException Ex)
				{
                    this.m_sLastAsyncCompletionStatusDescription = Ex.Message;
                    this.m_nLastAsyncCompletionStatus = Ex.ErrorCode;
                    this.m_bAsyncCallInProgress = false;
                    TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS, Ex.ErrorCode, 
						" Variable Value Retrieved failed.");
				}
                catch (Exception Ex)
                {
                    this.m_sLastAsyncCompletionStatusDescription = Ex.Message;
                    this.m_bAsyncCallInProgress = false;
                    TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS,
                        CConstants.Exceptions.ErrorMaestroInstructionFailed, CConstants.Exceptions.ErrorDescMaestroInstructionFailed + Ex.Message);
                }
			}
			else
			{
				//we made it to this handler erroneously
				TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS, CConstants.Exceptions.ErrorUnsupportedInstruction, 
					CConstants.Exceptions.ErrorDescUnsupportedInstruction);
			}
		}

		/// <summary>Execute the selected Maestro set variable instruction.
		///
		/// </summary>	
		/// <param name="Instruction">Contains instruction to process</param>
		/// <returns>void</returns>
		private void ExecuteInstructionSetMaestroVariableValue(IDvInstruction Instruction, int StepNumber, object myParent)
		{
			if (Instruction is CSetMaestroVariableValueInstr)
			{
				CSetMaestroVariableValueInstr objInstruction = (CSetMaestroVariableValueInstr)Instruction;

				try
				{
					// The value is always passed as the string from the instruction, whatever the
					// variable's type.
					SetMaestroVariableValue(objInstruction.ParamName.IVStringVariable_Value, objInstruction.ParamValue.IVStringVariable_Value);

					TellParentThatWeAreDone(CBaseDeviceControl.PARENT_OK_STATUS, 
						0, 
						" Variable Value Set.");

				}
				catch (COMException Ex)
				{
                    this.m_sLastAsyncCompletionStatusDescription = Ex.Message;
                    this.m_nLastAsyncCompletionStatus = Ex.ErrorCode;
                    this.m_bAsyncCallInProgress = false;
                    TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS, Ex.ErrorCode, 
						" Variable Value Set failed.");
				}
                catch (Exception Ex)
                {
                    this.m_sLastAsyncCompletionStatusDescription = Ex.Message;
                    this.m_bAsyncCallInProgress = false;
                    TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS,
                        CConstants.Exceptions.ErrorMaestroInstructionFailed, CConstants.Exceptions.ErrorDescMaestroInstructionFailed + Ex.Message);
                }
			}
			else
			{
				//we made it to this handler erroneously
				TellParentThatWeAreDone(CBaseDeviceControl.PARENT_ERROR_STATUS, CConstants.Exceptions.ErrorUnsupportedInstruction, 
					CConstants.Exceptions.ErrorDescUnsupportedInstruction);
			}
		}
		
		#endregion

		#region Methods for executing Maestro Methods not consolidated into routines

		public object GetMaestroVariableValue(string varName)
		{
			// This requires Startup to have set the remote object; it is null before Startup and
			// after Shutdown.
			return _maestroRemoteObject.GetGlobalVariableValue(varName);
		}

		public void SetMaestroVariableValue(string varName, object varValue)
		{
			_maestroRemoteObject.SetGlobalVariableValue(varName, varValue);
		}

		#endregion

		#region IDvRemoteHost Members

		public string HostMachine
		{
			get { return m_strHostMachine; }
			// Set this before Startup; Shutdown compares it with this machine's name.
			set { m_strHostMachine = value; }
		}

		#endregion

		public override bool GUIMainWindowVisible
		{
			get
			{
				return this.m_bGUIVisible;
			}

			set
			{
                this.m_bGUIVisible = value;
                // The remote object is null before Startup and after Shutdown. In that case only
                // the local flag changes, and it is not pushed to the software later.
                if (this._maestroRemoteObject != null)
                    this._maestroRemoteObject.WindowVisible = value;
			}
		}
	}
	#endregion
}
