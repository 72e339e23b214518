using System;
using System.ComponentModel;
using System.Windows.Forms;
using CaliperLifeSciences.Shared.CommonVarControl;
using CaliperLifeSciences.Shared.VariablesInterfaces;
using CaliperLifeSciences.Shared.GeneralInterfaces;
using CaliperLifeSciences.Shared.DCCInterfaces;
using CaliperLifeSciences.iLinkPro.BaseDCC;


namespace MaestroDCC
{
	/// <summary>
	/// Control GUI for all instructions of the Maestro DCC
	/// </summary>
	public class ControlGUI : CBaseControlGUI
	{


		#region Members
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion


		#region Constructor


		public ControlGUI ()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent ();
		}
		#endregion


		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent ()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion


		#region NewInstructionGUI


		/// <summary>
		/// this is called by the batch editor when a new instruction is added to a
		/// method.  The newly created instruction is passed as a parameter
		/// </summary>
		/// <param name="anInstruction">required, new Instruction to be created</param>
		/// <returns>the GUI that configures the instruction</returns>
		public override IDvInstructionGUI NewInstructionGUI (ref IDvInstruction anInstruction)
		{
			// Any failure inside, including a cast of the device control or a GUI constructor,
			// surfaces as the same unsupported-type error, with the failure as its inner exception.
			try
			{
				// Each known instruction type gets its own editor form, handed the device from the
				// owning device control.
				if (anInstruction is CExecuteMethodInstr)
				{
					FExecuteMethodInstrGUI gui = new FExecuteMethodInstrGUI();
					gui.MaestroDevice = ((CDeviceControl) m_MyDeviceControl).MaestroDevice;
					return gui;
				}

				if (anInstruction is CLoadApplicationInstr)
				{
					FLoadApplicationInstrGUI gui = new FLoadApplicationInstrGUI();
					gui.MaestroDevice = ((CDeviceControl) m_MyDeviceControl).MaestroDevice;
					return gui;
				}

				if (anInstruction is CUnloadApplicationInstr)
				{
					FUnloadApplicationInstrGUI gui = new FUnloadApplicationInstrGUI();
					gui.MaestroDevice = ((CDeviceControl) m_MyDeviceControl).MaestroDevice;
					return gui;
				}

				if (anInstruction is CLoadWorklistInstr)
				{
					FLoadWorklistInstrGUI gui = new FLoadWorklistInstrGUI();
					gui.MaestroDevice = ((CDeviceControl) m_MyDeviceControl).MaestroDevice;
					return gui;
				}

				if (anInstruction is CExecuteWorklistInstr)
				{
					FExecuteWorklistInstrGUI gui = new FExecuteWorklistInstrGUI();
					gui.MaestroDevice = ((CDeviceControl) m_MyDeviceControl).MaestroDevice;
					return gui;
				}

				if (anInstruction is CGetMostRecentLogFilenameInstr)
				{
					FGetMostRecentLogFilenameInstrGUI gui = new FGetMostRecentLogFilenameInstrGUI();
					gui.MaestroDevice = ((CDeviceControl) m_MyDeviceControl).MaestroDevice;
					return gui;
				}

				if (anInstruction is CGetMaestroVariableValueInstr)
				{
					FGetMaestroVariableValueInstrGUI gui = new FGetMaestroVariableValueInstrGUI();
					gui.MaestroDevice = ((CDeviceControl) m_MyDeviceControl).MaestroDevice;
					return gui;
				}

				if (anInstruction is CSetMaestroVariableValueInstr)
				{
					FSetMaestroVariableValueInstrGUI gui = new FSetMaestroVariableValueInstrGUI();
					gui.MaestroDevice = ((CDeviceControl) m_MyDeviceControl).MaestroDevice;
					return gui;
				}

				// Reached only when the instruction matches none of the types above.
				throw new Exception (ERROR_UNKNOWNINSTRUCTIONTYPE, null);
			}

			catch (Exception exc)
			{
				throw new Exception (ERROR_UNKNOWNINSTRUCTIONTYPE, exc);
			}
		}   // NewInstructionGUI

        #endregion


		#region Constants
        private static string ERROR_UNKNOWNINSTRUCTIONTYPE = "GUI Request for unsupported Instruction type";
		#endregion
	}
}
