using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CaliperLifeSciences.iLinkPro.BaseDCC;
using CaliperLifeSciences.Shared.DCCInterfaces;
using CaliperLifeSciences.Shared.CommonVarControl;
using CaliperLifeSciences.Shared.VariablesInterfaces;
using CaliperLifeSciences.Maestro.MaestroRemotingInterfaces;

namespace MaestroDCC
{
	/// <summary>
	/// Dialog for an instruction with one string parameter. Edits go to a temporary copy and reach
	/// the step only when OK passes its check, so Cancel leaves the step unchanged.
	/// </summary>
	public abstract class FStringParamInstrGUI : FBaseInstructionGUIWithVariables
	{
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private StringVarGUI ParamStringVarGUI;

		private IRemotingInterface m_objMaestroICP;
		private CStringParam m_tmpStrParam;
		private string m_strCaption;
		private string m_strMissingMessage;

		/// <param name="strTitle">window and group title</param>
		/// <param name="strCaption">caption of the parameter</param>
		/// <param name="strMissingMessage">shown when OK is pressed with the parameter empty</param>
		/// <param name="bVariableOnly">the parameter must be bound to a variable</param>
		protected FStringParamInstrGUI(string strTitle, string strCaption, string strMissingMessage, bool bVariableOnly)
		{
			InitializeComponent();

			this.Text = strTitle;
			this.groupBox1.Text = strTitle;
			m_strCaption = strCaption;
			m_strMissingMessage = strMissingMessage;
			m_tmpStrParam = new CStringParam();
			m_tmpStrParam.VariableOnly = bVariableOnly;
		}


		public IRemotingInterface MaestroDevice
		{
			get { return m_objMaestroICP; }
			set { m_objMaestroICP = value; }
		}


		/// <summary>
		/// The parameter of the attached step that this dialog edits.
		/// </summary>
		protected abstract CStringParam InstructionParam { get; }


		/// <summary>
		/// Called after OK has copied the changes into the step.
		/// </summary>
		protected virtual void ChangesAccepted()
		{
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
			this.ParamStringVarGUI = new CaliperLifeSciences.Shared.CommonVarControl.StringVarGUI();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point(188, 80);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(64, 24);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "&Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(258, 80);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(64, 24);
			this.buttonOK.TabIndex = 3;
			this.buttonOK.Text = "&Ok";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// ParamStringVarGUI
			// 
			this.ParamStringVarGUI.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ParamStringVarGUI.Location = new System.Drawing.Point(10, 28);
			this.ParamStringVarGUI.Name = "ParamStringVarGUI";
			this.ParamStringVarGUI.Size = new System.Drawing.Size(275, 33);
			this.ParamStringVarGUI.TabIndex = 1;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.ParamStringVarGUI);
			this.groupBox1.Location = new System.Drawing.Point(5, 3);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(317, 70);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// FStringParamInstrGUI
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(328, 110);
			this.ControlBox = false;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "FStringParamInstrGUI";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion


		/// <summary>
		/// The control binds to a temporary copy of the step's parameter.
		/// </summary>
		public override void AttachTo( ref IDvInstruction anInstruction )
		{
			base.AttachTo( ref anInstruction );

			ParamStringVarGUI.Text  = m_strCaption;
			ParamStringVarGUI.Units = string.Empty;

			InstructionParam.CopyTo(ref m_tmpStrParam);
			ParamStringVarGUI.AttachTo( ref m_tmpStrParam );
		}


		public override IVVariablesPoolGUI VariablesPoolGUIToUse
		{
			set
			{
				base.VariablesPoolGUIToUse = value;
				ParamStringVarGUI.VariablesPoolGUIToUse = value;
			}
		}


		/// <summary>
		/// The parameter must be non-empty, or bound to a variable when only a variable is allowed.
		/// A failure marks the control and keeps the dialog open.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			m_bChangesHaveBeenCancelled = false;
			ParamStringVarGUI.ValidateChanges();

			bool bMissing = m_tmpStrParam.VariableOnly ? m_tmpStrParam.AssociatedVariable == null
				: ParamStringVarGUI.Value == string.Empty;
			if (bMissing)
			{
				errorProvider1.Clear();
				errorProvider1.SetError(ParamStringVarGUI, m_strMissingMessage);
				ParamStringVarGUI.Focus();
				return;
			}

			CStringParam strParam = InstructionParam;
			m_tmpStrParam.CopyTo(ref strParam);
			ChangesAccepted();

			Hide();
		}


		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			m_bChangesHaveBeenCancelled = true;

			Hide();
		}
	}
}
