/*
 * Lets the user edit the value of one parameter. AttachTo hides every editor, then shows and binds
 * only the editor whose kind matches the parameter's type, and hands it the variables pool to use.
 * The Load handler blanks the editors' own captions and units and sets five decimal places on the
 * single-value editor. OK asks whichever editor is visible to validate its changes. Both buttons
 * only hide the form, so it stays alive for the caller to read afterwards.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CaliperLifeSciences.Shared.DeckBasicDefs;
using CaliperLifeSciences.iLinkPro.BaseDCC;
using CaliperLifeSciences.Shared.CommonVarControl;
using CaliperLifeSciences.Maestro.MaestroRemotingInterfaces;
using CaliperLifeSciences.Shared.VariablesInterfaces;
using CaliperLifeSciences.Shared.Consumables;
using CaliperLifeSciences.Shared.GeneralInterfaces;


namespace MaestroDCC
{
	public class FMaestroParamValue : Form
	{
		private Label labelParameter;
		private Label labelParameterName;
		private BooleanVarGUI BooleanVarGUI;
		private Button buttonOK;
		private Button buttonCancel;
		private SingleVarGUI SingleVarGUI;
		private StringVarGUI StringVarGUI;
		private TimeVarGUI _timeVarGUI;
		private Panel panel1;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private Container components = null;

		public FMaestroParamValue()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public void AttachTo(CMaestroParameter objAEParam, IVVariablesPoolGUI poolGUI)
		{
			// All four editors sit at the same spot in the panel, so they are all hidden first and
			// exactly one is turned on below. This also clears whatever an earlier AttachTo call
			// had shown.
			this.SingleVarGUI.Visible = false;
			this.BooleanVarGUI.Visible = false;
			this.StringVarGUI.Visible = false;
            _timeVarGUI.Visible = false;
            
			this.labelParameterName.Text = objAEParam.Name;
			switch (objAEParam.ParameterType)
			{
				case enumTypeOfParameter.eBool:
				{
					// The cast relies on ParameterType agreeing with the object's concrete class;
					// if they disagree, an InvalidCastException is thrown here.
					CMaestroBoolParameter objAEBool = (CMaestroBoolParameter)objAEParam;
					this.BooleanVarGUI.Visible = true;
					CBooleanParam bool1 = objAEBool.BoolParam;
					// AttachTo takes a ref, so a local copy is passed. If the editor replaced the
					// reference, only bool1 would change, not objAEBool.BoolParam; the same holds
					// for the other three cases.
					this.BooleanVarGUI.AttachTo(ref bool1);
					this.BooleanVarGUI.VariablesPoolGUIToUse = poolGUI;
				}
					break;
				case enumTypeOfParameter.eString:
				{
					CMaestroStringParameter objAEStr =(CMaestroStringParameter)objAEParam;
					this.StringVarGUI.Visible = true;
					CStringParam string1 = objAEStr.StringParam;
					this.StringVarGUI.AttachTo(ref string1);
					this.StringVarGUI.VariablesPoolGUIToUse = poolGUI;
				}
					break;
                case enumTypeOfParameter.eSingle:
				{
					CMaestroSingleParameter objAESingle =(CMaestroSingleParameter)objAEParam;
					this.SingleVarGUI.Visible = true;
					CSingleParam single1 = objAESingle.SingleParam;
					this.SingleVarGUI.AttachTo(ref single1);
					this.SingleVarGUI.VariablesPoolGUIToUse = poolGUI;
				}
					break;
                case enumTypeOfParameter.eTime:
                    {
                        CMaestroTimeParameter objAETimeParameter = (CMaestroTimeParameter)objAEParam;
                        this._timeVarGUI.Visible = true;
                        CTimeParam time1 = objAETimeParameter.TimeParam;
                        this._timeVarGUI.AttachTo(ref time1);
                        this._timeVarGUI.VariablesPoolGUIToUse = poolGUI;
                    }
                    break;
				default:
					// Any type without a case, such as a newly added enum member, ends up here,
					// after all editors have already been hidden.
					throw( new System.Exception("Unknown parameter type: " + System.Enum.GetName(typeof(enumTypeOfParameter),objAEParam.ParameterType) ) );
			}

		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FMaestroParamValue));
            this.labelParameter = new System.Windows.Forms.Label();
            this.labelParameterName = new System.Windows.Forms.Label();
            this.BooleanVarGUI = new CaliperLifeSciences.Shared.CommonVarControl.BooleanVarGUI();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SingleVarGUI = new CaliperLifeSciences.Shared.CommonVarControl.SingleVarGUI();
            this.StringVarGUI = new CaliperLifeSciences.Shared.CommonVarControl.StringVarGUI();
            this._timeVarGUI = new CaliperLifeSciences.Shared.CommonVarControl.TimeVarGUI();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelParameter
            // 
            this.labelParameter.Location = new System.Drawing.Point(8, 16);
            this.labelParameter.Name = "labelParameter";
            this.labelParameter.Size = new System.Drawing.Size(64, 16);
            this.labelParameter.TabIndex = 0;
            this.labelParameter.Text = "Parameter: ";
            // 
            // labelParameterName
            // 
            this.labelParameterName.Location = new System.Drawing.Point(72, 16);
            this.labelParameterName.Name = "labelParameterName";
            this.labelParameterName.Size = new System.Drawing.Size(152, 16);
            this.labelParameterName.TabIndex = 1;
            // 
            // BooleanVarGUI
            // 
            this.BooleanVarGUI.Enabled = true;
            this.BooleanVarGUI.Location = new System.Drawing.Point(-16, 40);
            this.BooleanVarGUI.Name = "BooleanVarGUI";
            this.BooleanVarGUI.Parent = this;
            this.BooleanVarGUI.Size = new System.Drawing.Size(267, 32);
            this.BooleanVarGUI.TabIndex = 2;
            this.BooleanVarGUI.Visible = false;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(150, 104);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(230, 104);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // SingleVarGUI
            // 
            this.SingleVarGUI.Enabled = true;
            this.SingleVarGUI.Location = new System.Drawing.Point(-32, 40);
            this.SingleVarGUI.Name = "SingleVarGUI";
            this.SingleVarGUI.Parent = this;
            this.SingleVarGUI.Size = new System.Drawing.Size(250, 28);
            this.SingleVarGUI.TabIndex = 5;
            // 
            // StringVarGUI
            // 
            this.StringVarGUI.Enabled = true;
            this.StringVarGUI.Location = new System.Drawing.Point(-24, 40);
            this.StringVarGUI.Name = "StringVarGUI";
            this.StringVarGUI.Parent = this;
            this.StringVarGUI.Size = new System.Drawing.Size(307, 33);
            this.StringVarGUI.TabIndex = 6;
            this.StringVarGUI.Visible = false;
            // 
            // _timeVarGUI
            // 
            this._timeVarGUI.Enabled = true;
            this._timeVarGUI.Location = new System.Drawing.Point(-24, 40);
            this._timeVarGUI.Name = "TimeVarGUI";
            this._timeVarGUI.Parent = this;
            this._timeVarGUI.Size = new System.Drawing.Size(307, 33);
            this._timeVarGUI.TabIndex = 6;
            this._timeVarGUI.Visible = false;

            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.labelParameter);
            this.panel1.Controls.Add(this.labelParameterName);
            this.panel1.Controls.Add(this.BooleanVarGUI);
            this.panel1.Controls.Add(this.SingleVarGUI);
            this.panel1.Controls.Add(this.StringVarGUI);     
            this.panel1.Controls.Add(this._timeVarGUI);
            this.panel1.Location = new System.Drawing.Point(8, 8);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(296, 88);
            this.panel1.TabIndex = 7;
            // 
            // FMaestroParamValue
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(312, 134);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "FMaestroParamValue";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Maestro Parameter Value";
            this.Load += new System.EventHandler(this.FMaestroParamValue_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
        
        private void FMaestroParamValue_Load(object sender, System.EventArgs e)
        {
            // Blanks the editors' own captions and units, which leaves labelParameterName as the
            // only title shown.
            SingleVarGUI.Text = "";
            SingleVarGUI.Units = "";					
            BooleanVarGUI.Text = "";
            StringVarGUI.Text = "";
            StringVarGUI.Units = "";
            _timeVarGUI.Text = "";
            _timeVarGUI.Units = "";

            //In property grid single value is editable region.
            //So set the length only for single value.
            SingleVarGUI.decimalPlaces = 5;
        }
        
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            // After AttachTo only one editor is visible, so the first visible one in this order is
            // the one validated. If AttachTo was never called, SingleVarGUI is still visible from
            // the designer and is the one validated.
            if (SingleVarGUI.Visible)
                SingleVarGUI.ValidateChanges();
            else if (StringVarGUI.Visible)
                StringVarGUI.ValidateChanges();
            else if (BooleanVarGUI.Visible)
                BooleanVarGUI.ValidateChanges();
            else if (_timeVarGUI.Visible)
                _timeVarGUI.ValidateChanges();

            // Hide rather than Close keeps the form and its editors usable by the caller after the
            // dialog returns.
            this.Hide();
        }
		
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// Cancel skips ValidateChanges, so any edits are not validated.
			this.Hide();
		}
	}
}
