/*
 * Hosts a ucLayout deck layout view, exposed publicly as ucLayout1 so callers can work with it
 * directly, and sizes itself to match it.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CaliperLifeSciences.Shared.DeckBasicDefs;
using CaliperLifeSciences.Shared.Consumables;
using CaliperLifeSciences.Maestro.AEMaestroDeckControl;
using CaliperLifeSciences.iLinkPro.BaseDCC;
using CaliperLifeSciences.Maestro.MaestroRemotingInterfaces;
using CaliperLifeSciences.Shared.GeneralInterfaces;


namespace MaestroDCC
{
    public class MaterialHandling : UserControl
	{
        public ucLayout ucLayout1;
		private Container components;

		public MaterialHandling()
		{
		
			InitializeComponent();
           // Must follow InitializeComponent, which creates ucLayout1. Both are 256 by 216 in the
           // designer, so this keeps them equal if the layout's designed size changes.
           this.Size  =ucLayout1.Size;
		}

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
            this.ucLayout1 = new CaliperLifeSciences.Maestro.AEMaestroDeckControl.ucLayout();
            this.SuspendLayout();
            // 
            // ucLayout1
            // 
            this.ucLayout1.IsZephyrPlatForm = false;
            this.ucLayout1.Location = new System.Drawing.Point(0, 0);
            this.ucLayout1.Name = "ucLayout1";
            this.ucLayout1.SelectOnly = false;
            this.ucLayout1.SetMaestroDeckPanelBorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ucLayout1.ShowDetails = true;
            this.ucLayout1.Size = new System.Drawing.Size(256, 216);
            this.ucLayout1.TabIndex = 0;
            // 
            // MaterialHandling
            // 
            this.Controls.Add(this.ucLayout1);
            this.Name = "MaterialHandling";
            this.Size = new System.Drawing.Size(256, 216);
            this.ResumeLayout(false);

		}
		#endregion

	}
}
