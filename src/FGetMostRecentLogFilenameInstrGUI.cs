using CaliperLifeSciences.Shared.CommonVarControl;

namespace MaestroDCC
{
	/// <summary>
	/// GUI for the get most recent log filename instruction. The log filename receives the result,
	/// so it must be bound to a variable.
	/// </summary>
	public class FGetMostRecentLogFilenameInstrGUI : FStringParamInstrGUI
	{
		public FGetMostRecentLogFilenameInstrGUI()
			: base("Get Most Recent Maestro Log Filename", "Log file:", "Please specify an iLinkPro variable for this field.", true)
		{
		}

		protected override CStringParam InstructionParam
		{
			get { return ((CGetMostRecentLogFilenameInstr)m_MyInstruction).ParamLogFilename; }
		}
	}
}
