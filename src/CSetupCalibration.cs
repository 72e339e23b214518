using MileVia.Shared.GeneralInterfaces;
using MileVia.Shared.DCCInterfaces;
using MileVia.iLinkPro.BaseDCC;

namespace MaestroDCC
{
	/// <summary>
	/// Calibration setup with no settings beyond the base class.
	/// </summary>
	public class CSetupCalibration : CBaseSetupCalibration
	{
		public CSetupCalibration()
		{
		}

		/// <summary>
		/// Each call returns a fresh instance.
		/// </summary>
		public override IDvSetupCalibration NewInstance()
		{
			return ( new CSetupCalibration() );
		}
	}
}
