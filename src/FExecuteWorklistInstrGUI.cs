/*
 * Binds the shared string-parameter instruction form to the execute-worklist instruction's
 * worklist parameter, with its own texts.
 */
using CaliperLifeSciences.Shared.CommonVarControl;

namespace MaestroDCC
{
	/// <summary>
	/// GUI for the execute worklist instruction.
	/// </summary>
	public class FExecuteWorklistInstrGUI : FStringParamInstrGUI
	{
		public FExecuteWorklistInstrGUI()
			: base("Execute Maestro Worklist", "Worklist:", "Please specify a Maestro worklist for this field.", false)
		{
		}

		protected override CStringParam InstructionParam
		{
			// Throws InvalidCastException unless the attached instruction is a
			// CExecuteWorklistInstr.
			get { return ((CExecuteWorklistInstr)m_MyInstruction).ParamWorklist; }
		}
	}
}
