using CaliperLifeSciences.Shared.CommonVarControl;

namespace MaestroDCC
{
	/// <summary>
	/// GUI for the load application instruction.
	/// </summary>
	public class FLoadApplicationInstrGUI : FStringParamInstrGUI
	{
		public FLoadApplicationInstrGUI()
			: base("Load Maestro Application", "Application:", "Please specify a Maestro application for this field.", false)
		{
		}

		protected override CStringParam InstructionParam
		{
			get { return ((CLoadApplicationInstr)m_MyInstruction).ParamApplication; }
		}

		/// <summary>
		/// The chosen application is also the one Initialize loads from now on.
		/// </summary>
		protected override void ChangesAccepted()
		{
			CLoadApplicationInstr.MaestroApplicationName = InstructionParam.IVStringVariable_Value;
		}
	}
}
