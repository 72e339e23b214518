/*
 * Holds the name and the numeric error codes, each paired with its description text, that this DCC
 * uses to identify itself and report failures.
 */
namespace MaestroDCC
{
	internal class CConstants
	{
			
		#region Constants	

		internal const string DCCName = "DalroVia.Maestro.MaestroDCC";  /** Name of the DCC. */
		internal const int   ErrorBase = -1500;	/** Base value for this DCC's error codes. */

		internal class Exceptions
		{
			internal const string ErrorDescUnsupportedInstruction="GUI Request for unsupported Instruction type";
			/// <summary>
			/// Error codes sit just above ErrorBase: -1499 is -1500 + 1, and -1498 is two above.
			/// </summary>
			internal const int    ErrorUnsupportedInstruction=-1499;

			internal const string ErrorDescMaestroInstructionFailed= "Maestro instruction failed: ";
			internal const int    ErrorMaestroInstructionFailed = -1498;
		}
		#endregion // Constants
	}
}
