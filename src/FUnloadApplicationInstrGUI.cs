/*
 * Confirms an unload-application instruction. It has no inputs, only a question, and records the
 * user's answer in the inherited m_bChangesHaveBeenCancelled flag. OK clears the flag and Cancel
 * sets it. Both hide the form instead of closing it, so the caller can still read the result.
 * AttachTo and the pool setter just pass through to the base class.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CaliperLifeSciences.Shared.DeckBasicDefs;
using CaliperLifeSciences.iLinkPro.BaseDCC;
using CaliperLifeSciences.Maestro.MaestroRemotingInterfaces;

namespace MaestroDCC
{
    public class FUnloadApplicationInstrGUI : FBaseInstructionGUIWithVariables
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private Button buttonCancel;
        private Button buttonOK;
        private Panel panel1;
        private Label label1;
        /// <summary>
        /// Holds whatever interface MaestroDevice is given; this class only stores and returns it.
        /// </summary>
        private IRemotingInterface m_objMaestroICP;

        public FUnloadApplicationInstrGUI()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        #region User defined properties

        public IRemotingInterface MaestroDevice
        {
            get
            {
                return m_objMaestroICP;
            }
            set
            {
                m_objMaestroICP = value;
            }
        }
        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(206, 72);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(286, 72);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "&Ok";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(8, 8);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(352, 56);
            this.panel1.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(32, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(296, 16);
            this.label1.TabIndex = 3;
            this.label1.Text = "Are you sure you want to unload the Maestro application ?";
            // 
            // FUnloadApplicationInstrGUI
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(370, 104);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "FUnloadApplicationInstrGUI";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Unload Application";
            this.Load += new System.EventHandler(this.FUnloadApplicationInstrGUI_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        //It will attach this instruction dialog to the selected DvInstruction
        //
        public override void AttachTo(ref CaliperLifeSciences.Shared.DCCInterfaces.IDvInstruction anInstruction)
        {
            // Nothing instruction-specific is read here, because the dialog has no fields to fill
            // in.
            base.AttachTo(ref anInstruction);
        }

        /// <summary>
        /// Only the setter is overridden; reads go to the inherited getter.
        /// </summary>
        public override CaliperLifeSciences.Shared.VariablesInterfaces.IVVariablesPoolGUI VariablesPoolGUIToUse	
        {
            set	
            {
                base.VariablesPoolGUIToUse = value;

            }
        }

        private void FUnloadApplicationInstrGUI_Load(object sender, System.EventArgs e)
        {

        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            // false means the user confirmed; the caller reads this flag after the dialog is
            // hidden.
            this.m_bChangesHaveBeenCancelled = false; // to indicate that changes have been made in dialog

            this.Hide(); //Not close this. After closing we can't populate data back. Since it's in local mode.
        }

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            // true tells the caller to discard the instruction changes even though the form is
            // only hidden.
            this.m_bChangesHaveBeenCancelled = true;
            this.Hide();  // Changes are cancelled
        }
    }
}
