/*
 * Windows Forms dialog that edits a CGetMaestroVariableValueInstr. AttachTo copies the
 * instruction's name and value parameters into temporary copies and binds the two StringVarGUI
 * controls to those copies, so edits do not touch the instruction until OK. OK requires a
 * non-empty name and a value bound to a variable, then copies the temporaries back into the
 * instruction and hides the form. Cancel only sets the cancelled flag and hides. The variables
 * pool GUI must be forwarded to both controls so they can offer variables.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;
using CaliperLifeSciences.iLinkPro.BaseDCC;
using CaliperLifeSciences.Shared.DCCInterfaces;
using CommonVarControl = CaliperLifeSciences.Shared.CommonVarControl;
using CaliperLifeSciences.Shared.VariablesInterfaces;
using CaliperLifeSciences.Maestro.MaestroRemotingInterfaces;

namespace MaestroDCC
{
	/// <summary>
	/// GUI for the get Maestro variable value instruction.
	/// </summary>
	public class FGetMaestroVariableValueInstrGUI : FBaseInstructionGUIWithVariables
	{
		private const string VARIABLE_EXTENSION = "Var=";

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;


		private CommonVarControl.StringVarGUI NameStringVarGUI;
		private CommonVarControl.StringVarGUI ValueStringVarGUI;


		private IRemotingInterface						m_objMaestroICP;
		/// <summary>
		/// Working copies edited by the controls; they reach the instruction only when OK passes
		/// its checks.
		/// </summary>
		private CommonVarControl.CStringParam			m_tmpStrParamName;
		private CommonVarControl.CStringParam			m_tmpStrParamValue;

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RichTextBox richTextBox1;
		private System.Windows.Forms.ErrorProvider errorProvider1;


		public FGetMaestroVariableValueInstrGUI()
		{
			InitializeComponent();
			
			m_tmpStrParamName	= new CommonVarControl.CStringParam();
			m_tmpStrParamValue	= new CommonVarControl.CStringParam();
			// Marks the value copy as variable-only, in line with the OK check that rejects a
			// value without an associated variable.
			m_tmpStrParamValue.VariableOnly = true;
		}


		public IRemotingInterface MaestroDevice
		{
			get { return m_objMaestroICP; }
			set { m_objMaestroICP = value; }
		}


		private bool IsNameVariable()
		{
			if ( ( NameStringVarGUI.getCurrentParam != null ) && ( NameStringVarGUI.getCurrentParam.AssociatedVariable != null ) )
				return true;

			return false;
		}

		/// <summary>
		/// True only when the value control has a current parameter and that parameter has an
		/// associated variable; a typed literal gives false.
		/// </summary>
		private bool IsValueVariable()
		{
			if ( ( ValueStringVarGUI.getCurrentParam != null ) && ( ValueStringVarGUI.getCurrentParam.AssociatedVariable != null ) )
				return true;

			return false;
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
			this.NameStringVarGUI = new CaliperLifeSciences.Shared.CommonVarControl.StringVarGUI();
			this.ValueStringVarGUI = new CaliperLifeSciences.Shared.CommonVarControl.StringVarGUI();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.richTextBox1 = new System.Windows.Forms.RichTextBox();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point(188, 159);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(64, 24);
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.Text = "&Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(258, 159);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(64, 24);
			this.buttonOK.TabIndex = 8;
			this.buttonOK.Text = "&Ok";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// NameStringVarGUI
			// 
			this.NameStringVarGUI.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.NameStringVarGUI.Location = new System.Drawing.Point(24, 22);
			this.NameStringVarGUI.Name = "NameStringVarGUI";
			this.NameStringVarGUI.Size = new System.Drawing.Size(261, 33);
			this.NameStringVarGUI.TabIndex = 9;
			this.NameStringVarGUI.Value = "String";
			// 
			// ValueStringVarGUI
			// 
			this.ValueStringVarGUI.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ValueStringVarGUI.Location = new System.Drawing.Point(24, 61);
			this.ValueStringVarGUI.Name = "ValueStringVarGUI";
			this.ValueStringVarGUI.Size = new System.Drawing.Size(261, 33);
			this.ValueStringVarGUI.TabIndex = 10;
			this.ValueStringVarGUI.Value = "String";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.richTextBox1);
			this.groupBox1.Controls.Add(this.ValueStringVarGUI);
			this.groupBox1.Controls.Add(this.NameStringVarGUI);
			this.groupBox1.Location = new System.Drawing.Point(5, 3);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(317, 150);
			this.groupBox1.TabIndex = 19;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Get Maestro Global Variable Value";
			// 
			// richTextBox1
			// 
			this.richTextBox1.AutoWordSelection = true;
			this.richTextBox1.BackColor = System.Drawing.SystemColors.Control;
			this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.richTextBox1.Location = new System.Drawing.Point(24, 100);
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.ReadOnly = true;
			this.richTextBox1.Size = new System.Drawing.Size(261, 44);
			this.richTextBox1.TabIndex = 12;
			this.richTextBox1.Text = "Note: \"Name\" is the Maestro variable name. \"Value\" is the value returned from Mae" +
				"stro. Assign iLinkPro variable to this field";
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// FGetMaestroVariableValueInstrGUI
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(328, 188);
			this.ControlBox = false;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "FGetMaestroVariableValueInstrGUI";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Get Maestro Variable Value";
			this.Load += new System.EventHandler(this.FGetMaestroVariableValueInstrGUI_Load);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
	

		/// <summary>
		/// The casts below assume the attached instruction is a CGetMaestroVariableValueInstr; any
		/// other type throws InvalidCastException.
		/// </summary>
		public override void AttachTo(	ref IDvInstruction	anInstruction )
		{
			base.AttachTo(	ref anInstruction );
		 
			// bind the GUI to the variable
			NameStringVarGUI.Text  = "Name:";
			NameStringVarGUI.Units = string.Empty;

			ValueStringVarGUI.Text  = "Value:";
			ValueStringVarGUI.Units = string.Empty;

	
			((CGetMaestroVariableValueInstr)m_MyInstruction).ParamName.CopyTo(ref m_tmpStrParamName);
			// The control is bound to the copy, not to the instruction's field, so Cancel leaves
			// the instruction as it was.
			NameStringVarGUI.AttachTo( ref m_tmpStrParamName );

			
			((CGetMaestroVariableValueInstr)m_MyInstruction).ParamValue.CopyTo(ref m_tmpStrParamValue);
			ValueStringVarGUI.AttachTo( ref m_tmpStrParamValue );
		}
		
		
		/// <summary>
		/// Forwards the pool GUI to both controls so each can list variables from the same pool.
		/// </summary>
		public override IVVariablesPoolGUI VariablesPoolGUIToUse
		{
			set
			{
				base.VariablesPoolGUIToUse = value;
				NameStringVarGUI.VariablesPoolGUIToUse = value;
				ValueStringVarGUI.VariablesPoolGUIToUse = value;
			}
		} 


		private void FGetMaestroVariableValueInstrGUI_Load(object sender, System.EventArgs e)
		{
		}


		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// The flag is cleared before validation, so if a check fails the dialog stays open
			// with the flag still false.
			m_bChangesHaveBeenCancelled = false;
			// Both controls validate their pending input before the checks below read them.
			NameStringVarGUI.ValidateChanges();
			ValueStringVarGUI.ValidateChanges();

			// An empty name stops OK; earlier errors are cleared so only this one shows, and focus
			// moves to the name field.
			if(NameStringVarGUI.Value == string.Empty)
			{
				errorProvider1.Clear();
				errorProvider1.SetError(NameStringVarGUI, "Please specify a Maestro variable name for this field.");
				NameStringVarGUI.Focus();
				return;

			}

			// The value must be bound to a variable; a literal value is rejected, and focus is not
			// moved.
			if(!IsValueVariable())
			{
				errorProvider1.Clear();
				errorProvider1.SetError(ValueStringVarGUI, "Please specify an iLinkPro variable for this field.");
				return;
			}

			// The edited copies are written into the instruction's parameters only after both
			// checks pass.
			CommonVarControl.CStringParam strParam = ((CGetMaestroVariableValueInstr)m_MyInstruction).ParamName;
			m_tmpStrParamName.CopyTo(ref strParam);
			strParam = ((CGetMaestroVariableValueInstr)m_MyInstruction).ParamValue;
			m_tmpStrParamValue.CopyTo(ref strParam);


			// Hide keeps the form instance alive, so the caller can still read the cancelled flag
			// afterwards.
			Hide();
		}


		private void buttonCancel_Click(object sender, System.EventArgs e)
		{		
			// Sets the flag and hides without copying the temporaries, so the instruction keeps
			// its earlier parameters.
			m_bChangesHaveBeenCancelled = true;

			Hide();
		}
		private void NameStringVarGUI_Validated(object sender, System.EventArgs e)
		{
			
		}
	}

}
