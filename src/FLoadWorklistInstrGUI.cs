/*
 * Binds the shared string-parameter instruction form to the load-worklist instruction's worklist
 * parameter, with its own texts.
 */
using CaliperLifeSciences.Shared.CommonVarControl;

namespace MaestroDCC
{
	/// <summary>
	/// GUI for the load worklist instruction.
	/// </summary>
	public class FLoadWorklistInstrGUI : FStringParamInstrGUI
	{
		public FLoadWorklistInstrGUI()
			: base("Load Maestro Worklist", "Worklist:", "Please specify a Maestro worklist for this field.", false)
		{
		}

		protected override CStringParam InstructionParam
		{
			// Throws InvalidCastException unless the attached instruction is a CLoadWorklistInstr.
			get { return ((CLoadWorklistInstr)m_MyInstruction).ParamWorklist; }
		}
	}
}
