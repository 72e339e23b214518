/*
 * Edits an execute-method step in a dialog. AttachTo makes the working copy, binds the application
 * and method controls to its params and lists its parameters, while VariablesPoolGUIToUse hands
 * the variable pool on to both controls. The Get button asks the remoting interface set through
 * MaestroDevice to load the application and method, then rebuilds the copy's parameter list.
 * Double-clicking an entry opens a value editor on that parameter of the copy. OK writes
 * application, method and parameter list back to the attached step, Cancel only sets the cancelled
 * flag, and both end the dialog by hiding it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CaliperLifeSciences.iLinkPro.BaseDCC;
using CaliperLifeSciences.Shared.DCCInterfaces;
using CaliperLifeSciences.Shared.CommonVarControl;
using CaliperLifeSciences.Shared.VariablesInterfaces;
using CaliperLifeSciences.Maestro.MaestroRemotingInterfaces;

namespace MaestroDCC
{
	/// <summary>
	/// GUI for the execute method instruction: application, method, and the method's parameters as
	/// read from Maestro. Edits go to a copy of the step and reach it only when OK passes its
	/// checks, so Cancel leaves the step unchanged.
	/// </summary>
	public class FExecuteMethodInstrGUI : FBaseInstructionGUIWithVariables
	{
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonGetParameters;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ListBox listBoxParameters;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private StringVarGUI ApplicationStringVarGUI;
		private StringVarGUI MethodStringVarGUI;

		/// <summary>
		/// Null until MaestroDevice is set; the Get button reports "not connected" while it is
		/// null.
		/// </summary>
		private IRemotingInterface m_objMaestroICP;
		/// <summary>
		/// The working copy made in AttachTo; the controls and the parameter editor change only
		/// this object until OK.
		/// </summary>
		private CExecuteMethodInstr m_tmpInstruction;


		public FExecuteMethodInstrGUI()
		{
			InitializeComponent();
		}


		public IRemotingInterface MaestroDevice
		{
			get { return m_objMaestroICP; }
			set { m_objMaestroICP = value; }
		}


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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonGetParameters = new System.Windows.Forms.Button();
			this.ApplicationStringVarGUI = new CaliperLifeSciences.Shared.CommonVarControl.StringVarGUI();
			this.MethodStringVarGUI = new CaliperLifeSciences.Shared.CommonVarControl.StringVarGUI();
			this.listBoxParameters = new System.Windows.Forms.ListBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point(188, 250);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(64, 24);
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.Text = "&Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(258, 250);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(64, 24);
			this.buttonOK.TabIndex = 7;
			this.buttonOK.Text = "&Ok";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// ApplicationStringVarGUI
			// 
			this.ApplicationStringVarGUI.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ApplicationStringVarGUI.Location = new System.Drawing.Point(10, 22);
			this.ApplicationStringVarGUI.Name = "ApplicationStringVarGUI";
			this.ApplicationStringVarGUI.Size = new System.Drawing.Size(295, 33);
			this.ApplicationStringVarGUI.TabIndex = 1;
			// 
			// MethodStringVarGUI
			// 
			this.MethodStringVarGUI.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.MethodStringVarGUI.Location = new System.Drawing.Point(10, 58);
			this.MethodStringVarGUI.Name = "MethodStringVarGUI";
			this.MethodStringVarGUI.Size = new System.Drawing.Size(295, 33);
			this.MethodStringVarGUI.TabIndex = 2;
			// 
			// buttonGetParameters
			// 
			this.buttonGetParameters.Location = new System.Drawing.Point(34, 96);
			this.buttonGetParameters.Name = "buttonGetParameters";
			this.buttonGetParameters.Size = new System.Drawing.Size(140, 24);
			this.buttonGetParameters.TabIndex = 3;
			this.buttonGetParameters.Text = "&Get Method Parameters";
			this.buttonGetParameters.Click += new System.EventHandler(this.buttonGetParameters_Click);
			// 
			// listBoxParameters
			// 
			this.listBoxParameters.Location = new System.Drawing.Point(34, 126);
			this.listBoxParameters.Name = "listBoxParameters";
			this.listBoxParameters.Size = new System.Drawing.Size(271, 108);
			this.listBoxParameters.TabIndex = 4;
			this.listBoxParameters.DoubleClick += new System.EventHandler(this.listBoxParameters_DoubleClick);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.ApplicationStringVarGUI);
			this.groupBox1.Controls.Add(this.MethodStringVarGUI);
			this.groupBox1.Controls.Add(this.buttonGetParameters);
			this.groupBox1.Controls.Add(this.listBoxParameters);
			this.groupBox1.Location = new System.Drawing.Point(5, 3);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(317, 240);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Execute Maestro Method";
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// FExecuteMethodInstrGUI
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(328, 280);
			this.ControlBox = false;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "FExecuteMethodInstrGUI";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Execute Maestro Method";
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion


		/// <summary>
		/// The controls bind to a copy of the step, with its own parameters.
		/// </summary>
		public override void AttachTo( ref IDvInstruction anInstruction )
		{
			base.AttachTo( ref anInstruction );

			ApplicationStringVarGUI.Text = "Application:";
			ApplicationStringVarGUI.Units = string.Empty;
			MethodStringVarGUI.Text = "Method:";
			MethodStringVarGUI.Units = string.Empty;

			// The copy takes the attached step's pool so "$NAME" bindings in its params resolve
			// against the same variables.
			m_tmpInstruction = (CExecuteMethodInstr)anInstruction.NewInstance();
			m_tmpInstruction.VariablesPoolToUse = anInstruction.VariablesPoolToUse;
			CStringParam strParam = m_tmpInstruction.ParamApplication;
			// strParam is a local because the controls' AttachTo takes the param by ref.
			ApplicationStringVarGUI.AttachTo( ref strParam );
			strParam = m_tmpInstruction.ParamMethod;
			MethodStringVarGUI.AttachTo( ref strParam );
			ShowParameters();
		}


		public override IVVariablesPoolGUI VariablesPoolGUIToUse
		{
			set
			{
				// Forwarded to both string controls so their variable bindings use the same pool
				// as the form.
				base.VariablesPoolGUIToUse = value;
				ApplicationStringVarGUI.VariablesPoolGUIToUse = value;
				MethodStringVarGUI.VariablesPoolGUIToUse = value;
			}
		}


		private void ShowParameters()
		{
			listBoxParameters.Items.Clear();
			foreach (CMaestroParameter aParam in m_tmpInstruction.MaestroParameters)
			{
				// Entries follow the list's order, so an entry's index equals its parameter's
				// index in MaestroParameters; a single parameter named speed shows as "speed :
				// eSingle".
				listBoxParameters.Items.Add(aParam.Name + " : " + Enum.GetName(typeof(enumTypeOfParameter), aParam.ParameterType));
			}
		}


		/// <summary>
		/// Reads the method's parameters from Maestro. A parameter the step already has, with the
		/// same name and type, keeps its value.
		/// </summary>
		private void buttonGetParameters_Click(object sender, System.EventArgs e)
		{
			errorProvider1.Clear();
			// Commits text typed in the two controls to the copy's params before their values are
			// read below.
			ApplicationStringVarGUI.ValidateChanges();
			MethodStringVarGUI.ValidateChanges();

			if (m_objMaestroICP == null)
			{
				errorProvider1.SetError(buttonGetParameters, "Maestro is not connected.");
				return;
			}

			try
			{
				// Loads the application first, then the method by name; objMethod is filled
				// through the ref argument.
				m_objMaestroICP.LoadApplication(m_tmpInstruction.ParamApplication.IVStringVariable_Value);
				IMethod objMethod = null;
				m_objMaestroICP.LoadMethod(m_tmpInstruction.ParamMethod.IVStringVariable_Value, ref objMethod);

				// The snapshot must be taken before the next line replaces the list, since matches
				// are looked up in it; with the order swapped no parameter would keep its value.
				CExecuteMethodInstr previous = (CExecuteMethodInstr)m_tmpInstruction.NewInstance();
				m_tmpInstruction.MaestroParameters = new ArrayList();
				foreach (IParameter objParameter in objMethod.ParametersCollection)
				{
					// A parameter matching on both name and type is reused as it is; otherwise a
					// new one of the reported type is added, so the list ends in the method's
					// order.
					CMaestroParameter aParam = previous.GetMatchingParameter(objParameter.NameOfParameter, objParameter.TypeOfParameter);
					if (aParam != null)
						m_tmpInstruction.MaestroParameters.Add(aParam);
					else
						m_tmpInstruction.AddMaestroParameter(objParameter.NameOfParameter, objParameter.TypeOfParameter);
				}
			}
			catch (COMException Ex)
			{
				// Only COMException is caught and shown on the button; any other exception leaves
				// the handler.
				errorProvider1.SetError(buttonGetParameters, Ex.Message);
			}
			// Runs after an error too, so the list shows whatever parameters the copy holds at
			// that point.
			ShowParameters();
		}


		private void listBoxParameters_DoubleClick(object sender, System.EventArgs e)
		{
			if (listBoxParameters.SelectedIndex < 0)
				return;

			FMaestroParamValue paramValueGUI = new FMaestroParamValue();
			// The editor works on the copy's parameter at the selected index, so its changes reach
			// the step only through OK.
			paramValueGUI.AttachTo((CMaestroParameter)m_tmpInstruction.MaestroParameters[listBoxParameters.SelectedIndex], VariablesPoolGUIToUse);
			paramValueGUI.ShowDialog(this);
			// Under Mono a modal dialog that ends by hiding itself leaves its owner disabled.
			Enabled = true;
			paramValueGUI.Dispose();
		}


		/// <summary>
		/// Application and method must both be given. A failure marks its control and keeps the
		/// dialog open.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Cleared first, so the flag is already false while a failed check keeps the dialog
			// open.
			m_bChangesHaveBeenCancelled = false;
			ApplicationStringVarGUI.ValidateChanges();
			MethodStringVarGUI.ValidateChanges();

			errorProvider1.Clear();
			if (ApplicationStringVarGUI.Value == string.Empty)
			{
				errorProvider1.SetError(ApplicationStringVarGUI, "Please specify a Maestro application for this field.");
				ApplicationStringVarGUI.Focus();
				return;
			}
			if (MethodStringVarGUI.Value == string.Empty)
			{
				errorProvider1.SetError(MethodStringVarGUI, "Please specify a Maestro method for this field.");
				MethodStringVarGUI.Focus();
				return;
			}

			// Only after both checks is the attached step changed: its application and method
			// params receive the copy's contents through CopyTo, and it takes the copy's parameter
			// list.
			CExecuteMethodInstr anInstruction = (CExecuteMethodInstr)m_MyInstruction;
			CStringParam strParam = anInstruction.ParamApplication;
			m_tmpInstruction.ParamApplication.CopyTo(ref strParam);
			strParam = anInstruction.ParamMethod;
			m_tmpInstruction.ParamMethod.CopyTo(ref strParam);
			anInstruction.MaestroParameters = m_tmpInstruction.MaestroParameters;

			// Hiding ends ShowDialog without disposing the form, so the caller can still read
			// ChangesHaveBeenCancelled before disposing it.
			Hide();
		}


		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// The copy is simply left behind; the attached step was never touched.
			m_bChangesHaveBeenCancelled = true;

			Hide();
		}
	}
}
