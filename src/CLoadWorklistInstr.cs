using System;
using CaliperLifeSciences.Shared.VariablesInterfaces;
using CaliperLifeSciences.Shared.GeneralInterfaces;
using CaliperLifeSciences.iLinkPro.BaseDCC;
using CaliperLifeSciences.Shared.CommonVarControl;
using CaliperLifeSciences.Shared.DCCInterfaces;
using CaliperLifeSciences.Maestro.MaestroRemotingInterfaces;


namespace  MaestroDCC
{
	/// <summary>
	/// Method instruction that names a worklist for the liquid handler; the name is held in one
	/// string parameter that may be bound to a variable.
	/// </summary>
	public class CLoadWorklistInstr : CBaseInstructionWithVariables
	{


		#region MEMBERS


		public CLoadWorklistInstr (string strMyDevice) : base (
			INSTRUCTION_DESIGNATION, MARKETING_NAME + INSTRUCTION_ICONNAME, strMyDevice)
		{
			// create instance of base variable
			m_strParamWorklist = new CStringParam();

		}    // CLoadWorklistInstr

		/// <remarks>
		/// String parameter that specifies the Maestro worklist name
		/// </remarks>
		public CStringParam ParamWorklist
		{
			get
			{
				return m_strParamWorklist;
			}
			set
			{
				m_strParamWorklist = value;
			}
		}    // ParamWorklist

		public override string Description()
		{
			return INSTRUCTION_DESIGNATION + "." + CMaestroRoutines.StringVarDescription (ParamWorklist);
		}    // Description
		
		/// <summary>
		/// Copy keeps the device designation and copies the worklist parameter into the new
		/// instance's own parameter rather than sharing this one.
		/// </summary>
		public override IDvInstruction NewInstance ()
		{
			// new instance
			CLoadWorklistInstr objCopy = new CLoadWorklistInstr (m_strMyDeviceDesignation);
			
			// copy params
			CStringParam	objParam = objCopy.ParamWorklist;
			ParamWorklist.CopyTo (ref objParam);

			return objCopy;

		}    // NewInstance

		/// <summary>
		/// Base fields load first, then the Maestro block; when that block is absent the
		/// Sciclone-tagged layout is tried, so older method files still open.
		/// </summary>
		public override void Load (ref IGPersistObject aPersistObject) 
		{
			// load standard params from base
			base.Load (ref aPersistObject);

			// Check for Maestro tag
			string strTag = TAG_MAESTROLOADWORKLIST;
			bool bDataFound = false;

			aPersistObject.BeginObjectLoad (strTag, ref bDataFound);
			if (bDataFound)
			{
				// Load Maestro instruction from Maestro file
				// # worklist #
				strTag = TAG_WORKLIST;
				// The found flag for the inner Worklist block is not checked; the worklist is read
				// whatever it reports.
				aPersistObject.BeginObjectLoad (strTag, ref bDataFound);
				
				// worklist
				m_strParamWorklist.Load (ref aPersistObject);

				aPersistObject.EndObjectLoad (strTag);
				
				// End tags must be passed in reverse order of the Begin calls, so the outer tag is
				// restored before closing.
				strTag = TAG_MAESTROLOADWORKLIST;
				aPersistObject.EndObjectLoad (strTag);

			} // if found
			else
			{
				// If no Maestro tag, check for iLink Pro tag

				LoadiLinkProMethodWithScicloneTag (ref aPersistObject);
			}
		} // Load


		/// <summary>
		/// Same nesting as the Maestro layout but under the Sciclone outer tag; if neither tag
		/// exists the worklist keeps its current value.
		/// </summary>
		private void LoadiLinkProMethodWithScicloneTag (ref IGPersistObject aPersistObject)
		{
			// Load Maestro instruction from iLink Pro file that uses Sciclone tags
			// # worklist #
			string strTag = TAG_SCICLONELOADWORKLIST;
			bool bDataFound = false;

			aPersistObject.BeginObjectLoad (strTag, ref bDataFound);
			if (bDataFound)
			{
				// # worklist #
				strTag = TAG_WORKLIST;
				aPersistObject.BeginObjectLoad (strTag, ref bDataFound);
				
				// worklist
				m_strParamWorklist.Load (ref aPersistObject);

				aPersistObject.EndObjectLoad (strTag);
				
				strTag = TAG_SCICLONELOADWORKLIST;
				aPersistObject.EndObjectLoad (strTag);

			} // if found
		} // LoadiLinkProMethodWithScicloneTag

		/// <summary>
		/// Always writes the Maestro tag, never the Sciclone one, so a loaded older file is saved
		/// in the newer layout.
		/// </summary>
		public override void Save (ref IGPersistObject aPersistObject)
		{     
			// save standard params from base
			base.Save (ref aPersistObject);
			
			// # worklist #
			string strTag = TAG_MAESTROLOADWORKLIST;
			aPersistObject.BeginObjectSave (strTag);

			// # worklist #
			strTag = TAG_WORKLIST;
			aPersistObject.BeginObjectSave (strTag);

			//   worklist
			m_strParamWorklist.Save (ref aPersistObject);

			// # worklist #
			aPersistObject.EndObjectSave (strTag);

			// # worklist #
			strTag = TAG_MAESTROLOADWORKLIST;
			aPersistObject.EndObjectSave (strTag);

		} // Save

		/// <summary>
		/// Equal only if the base fields match and the other instruction is also a load-worklist
		/// step with an equal worklist parameter.
		/// </summary>
		public override bool CompareTo (ref IDvInstruction Instruction)
		{
			// first check base variable
			if (!base.CompareTo (ref Instruction))
				return false;

			// loading worklist instruction?
			if (Instruction is CLoadWorklistInstr)
			{
				CLoadWorklistInstr	ins = (CLoadWorklistInstr) Instruction;

				// worklist name
				CStringParam		param = m_strParamWorklist;

				if (!ins.ParamWorklist.CompareTo (ref param))
					return false;
			}
			else
				return false;
	
			return true;
		} // CompareTo


		/// <summary>
		/// Sets the Variables Pool.
		/// </summary>
		public override IVVariablesPool VariablesPoolToUse
		{
			set
			{
				// The worklist parameter must get the same pool as the base, or variables chosen
				// for it could not be resolved.
				base.VariablesPoolToUse	= value;
				m_strParamWorklist.VariablesPoolToUse = value;
			}
		}	
		
		public override bool	IsVariableInUse (ref IVVariable aVariable)
		{
			// is the selected variable in use by the base instruction?
			if (base.IsVariableInUse(ref aVariable))
				return true;

			// is the selected variable associated with the worklist parameter?
			if (m_strParamWorklist.AssociatedVariable == aVariable)
				return true;

			return false;
		}	
		#endregion


		#region CONSTANTS
  
		// marketing name - prepend to icon name
		private static string MARKETING_NAME = "Caliper Sciclone and Zephyr ";
        
		// icon name - for GUI
		private static string INSTRUCTION_ICONNAME = "LoadWorklist";
        
		// distinct instruction descriptor for Maestro DCC
		private static string INSTRUCTION_DESIGNATION = "Load Worklist";

		// Tags for XML
		private static string TAG_MAESTROLOADWORKLIST = "MaestroLoadWorklist";
		private static string TAG_SCICLONELOADWORKLIST = "ScicloneLoadWorklist";
		private static string TAG_WORKLIST = "Worklist";


		#endregion

		#region MEMBERS
		private CStringParam m_strParamWorklist;
		#endregion
	}
}
