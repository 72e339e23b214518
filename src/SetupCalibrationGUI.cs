using System.ComponentModel;

using CaliperLifeSciences.iLinkPro.BaseDCC;

namespace MaestroDCC
{
    /// <summary>
    /// Setup and calibration panel with no controls of its own; everything comes from the base GUI.
    /// </summary>
    public class SetupCalibrationGUI : CBaseSetupCalibrationGUI
    {
        private System.ComponentModel.Container components = null;

        public SetupCalibrationGUI()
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
            // Only managed components are disposed, and only on an explicit Dispose; the base
            // class always runs.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }




        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        #endregion
        }
    }
}
