using System.Runtime.InteropServices;
using CaliperLifeSciences.Shared.CommonVarControl;
using CaliperLifeSciences.Shared.VariablesInterfaces;
using CaliperLifeSciences.Maestro.MaestroRemotingInterfaces;

namespace MaestroDCC
{
	public class CMaestroRoutines
	{
		/// <summary>
		/// Activates the Maestro window and bring it to the foreground in the system
		/// </summary>
		[DllImport("User32.dll", CharSet=CharSet.Auto)]
		public static extern bool SetForegroundWindow(int hWnd);




		#region Misc


		/// <summary>
		/// Each remote command is followed by minimizing the Maestro window so it does not cover
		/// the scheduler.
		/// </summary>
		public static void LoadMaestroApp (IRemotingInterface objMaestro, string strApp)
		{
			objMaestro.LoadApplication(strApp);
			MinimizeMaestroUI (objMaestro);
		} // LoadMaestroApp


		public static void UnloadMaestroApp (IRemotingInterface objMaestro)
		{
			objMaestro.CloseApplication();
			MinimizeMaestroUI (objMaestro);
		} // UnloadMaestroApp


		public static void LoadMaestroWorklist (IRemotingInterface objMaestro, string strWorklist)
		{
			objMaestro.LoadWorklist(strWorklist);
			MinimizeMaestroUI (objMaestro);
		} // LoadMaestroWorklist


		public static void ExecuteMaestroWorklist (IRemotingInterface objMaestro, string strWorklist)
		{
			objMaestro.ExecuteWorklist(strWorklist);
			MinimizeMaestroUI (objMaestro);
		} // ExecuteMaestroWorklist


		/// <summary>
		/// Result is returned through the out parameter only after the window has been minimized;
		/// if the remote call throws, nothing is assigned.
		/// </summary>
		public static void GetMostRecentLogFilename (IRemotingInterface objMaestro, out string sLogFilename)
		{
			string sFilename = objMaestro.GetMostRecentLogFilename();
			MinimizeMaestroUI (objMaestro);

			// done
			sLogFilename = sFilename;
		} // GetMostRecentLogFilename


		#endregion






		#region Maestro UI routines         
        /// <summary>
        /// Minimize the Maestro UI (to get it out of the way).
		/// </summary>
		/// <param name="objMaestro">remoting object reference for calling remote object</param>
		public static void MinimizeMaestroUI (IRemotingInterface objMaestro)
		{
            // The window state is set on the remote object, so this is a remoting call and can
            // fail like any other command.
            objMaestro.WindowState = System.Windows.Forms.FormWindowState.Minimized;
		} // MinimizeMaestroUI


        /// <summary>
		/// Bring the Maestro UI from the background to the foreground
        /// </summary>
		/// <param name="objMaestro">remoting object reference for calling remote object</param>
		public static void NormalMaestroUI (IRemotingInterface objMaestro)
		{
            objMaestro.WindowState = System.Windows.Forms.FormWindowState.Normal;
		} // NormalMaestroUI
#endregion


		#region Common Routines
		/// <summary>
		/// Shows the literal string when no variable is bound, otherwise "Var=" plus the variable's
		/// designation, for example "Var=Plate1".
		/// </summary>
		public static string StringVarDescription (CStringParam objParamStr)
		{
			if (objParamStr.AssociatedVariable == null)
			{
				return objParamStr.IVStringVariable_Value;
			}
			else
			{
			return "Var=" + objParamStr.AssociatedVariable.Designation;
			}
		
		} // StringVarDescription
		#endregion
	}
}
