/*
 * Provides this device's setup-calibration type, inheriting everything from CBaseSetupCalibration;
 * NewInstance returns a new CSetupCalibration.
 */
using CaliperLifeSciences.Shared.GeneralInterfaces;
using CaliperLifeSciences.Shared.DCCInterfaces;
using CaliperLifeSciences.iLinkPro.BaseDCC;

namespace MaestroDCC
{
	public class CSetupCalibration : CBaseSetupCalibration
	{
		public CSetupCalibration()
		{
		}

		public override IDvSetupCalibration NewInstance()
		{
			return ( new CSetupCalibration() );
		}
	}
}
