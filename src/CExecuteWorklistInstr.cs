/*
 * Models an instruction that holds one worklist value in a CStringParam and stores it in an
 * IGPersistObject. Save writes the TAG_MAESTROEXECUTEWORKLIST block. Load tries that block first
 * and reads the TAG_SCICLONEEXECUTEWORKLIST layout only when it is absent, so an instance loaded
 * from that layout is written back in the first one. NewInstance, CompareTo, IsVariableInUse and
 * the pool setter each act on the base class state plus that single param.
 */
using System;
using System.Windows.Forms;
using CaliperLifeSciences.Shared.CommonVarControl;
using CaliperLifeSciences.Shared.DCCInterfaces;
using CaliperLifeSciences.Shared.GeneralInterfaces;
using CaliperLifeSciences.Shared.VariablesInterfaces;
using CaliperLifeSciences.iLinkPro.BaseDCC;

namespace MaestroDCC
{
	public class CExecuteWorklistInstr:CBaseInstructionWithVariables
	{
		private static string MARKETING_NAME = "Caliper Sciclone and Zephyr ";
		private static string INSTRUCTION_ICONNAME = "ExecuteWorklist";
		private static string INSTRUCTION_DESIGNATION = "Execute Worklist";

		// When saving to persist, these tags are used to bracket the instruction
		private static string TAG_MAESTROEXECUTEWORKLIST = "MaestroExecuteWorklist";
		/// <summary>
		/// Alternative outer tag: it is read only during load and never written.
		/// </summary>
		private static string TAG_SCICLONEEXECUTEWORKLIST = "ScicloneExecuteWorklist";
		private static string TAG_WORKLIST = "Worklist";
			
		CStringParam m_strParamWorklist;

		public CExecuteWorklistInstr(string strMyDevice):
			base(INSTRUCTION_DESIGNATION,MARKETING_NAME+INSTRUCTION_ICONNAME,strMyDevice)
		{
			m_strParamWorklist = new CStringParam();
		}


		public CStringParam ParamWorklist
		{
			get{	return m_strParamWorklist;			}
			set{	m_strParamWorklist = value;	}
		}

		public override String Description()
		{
			// Produces "Execute Worklist." followed by the worklist param's description from
			// CMaestroRoutines.
			return INSTRUCTION_DESIGNATION + "." + CMaestroRoutines.StringVarDescription(this.ParamWorklist);
		}

		public override IDvInstruction NewInstance()
		{
			// Starts from a fresh instance for the same device and copies the param into that
			// instance's own object; CopyTo takes a ref argument, hence the local.
			CExecuteWorklistInstr aNewInstr = new CExecuteWorklistInstr(this.m_strMyDeviceDesignation);
			CStringParam aNewStringParam = aNewInstr.ParamWorklist;
			this.ParamWorklist.CopyTo(ref aNewStringParam);
			return aNewInstr;
		}

		public override void Load(ref IGPersistObject aPersistObject)
		{
			base.Load (ref aPersistObject);
			string strTag = TAG_MAESTROEXECUTEWORKLIST;
			bool bFoundMaestroTag = false;
			// The flag set by this call decides the path. The inner Worklist flag goes to a
			// separate variable that is not checked.
			aPersistObject.BeginObjectLoad(strTag, ref bFoundMaestroTag);
			if (bFoundMaestroTag) 
			{
				strTag = TAG_WORKLIST;
				bool bTagFound = false;
				aPersistObject.BeginObjectLoad(strTag, ref bTagFound);
				m_strParamWorklist.Load (ref aPersistObject);
				aPersistObject.EndObjectLoad(strTag);

				strTag = TAG_MAESTROEXECUTEWORKLIST;
				aPersistObject.EndObjectLoad(strTag);
			} 
			else 
			{
				this.LoadiLinkProMethodWithScicloneTag(ref aPersistObject);
			}
		}

		/// <summary>
		/// Reads the same inner Worklist block under the alternative outer tag. If that tag is
		/// missing too, nothing is read and the param keeps its defaults.
		/// </summary>
		private void LoadiLinkProMethodWithScicloneTag(ref CaliperLifeSciences.Shared.GeneralInterfaces.IGPersistObject aPersistObject) {
			string strTag = TAG_SCICLONEEXECUTEWORKLIST;
			bool bTagFound = false;
			aPersistObject.BeginObjectLoad(strTag, ref bTagFound);
			if (bTagFound)
			{
				strTag = TAG_WORKLIST;
				aPersistObject.BeginObjectLoad(strTag, ref bTagFound);
				m_strParamWorklist.Load (ref aPersistObject);
				aPersistObject.EndObjectLoad(strTag);

				strTag = TAG_SCICLONEEXECUTEWORKLIST;
				aPersistObject.EndObjectLoad(strTag);
			}

		}

		
		public override void Save(ref IGPersistObject aPersistObject)
		{
			base.Save (ref aPersistObject);

			// Begin and end calls pair by tag, with TAG_MAESTROEXECUTEWORKLIST around
			// TAG_WORKLIST, matching the read order in Load.
			string strTag = TAG_MAESTROEXECUTEWORKLIST;
			aPersistObject.BeginObjectSave(strTag);

			strTag = TAG_WORKLIST;
			aPersistObject.BeginObjectSave(strTag);
			m_strParamWorklist.Save (ref aPersistObject);
			aPersistObject.EndObjectSave(strTag);

			strTag = TAG_MAESTROEXECUTEWORKLIST;
			aPersistObject.EndObjectSave(strTag);
		}

		public override bool CompareTo(ref IDvInstruction Instruction)
		{
			if (base.CompareTo (ref Instruction) == false)	
			{
				return false;
			}
			// An instruction of another type never compares equal, even when the base check
			// passes.
			if (Instruction is CExecuteWorklistInstr)
			{
				CExecuteWorklistInstr aInstruction = (CExecuteWorklistInstr)Instruction;
				
				CStringParam aInstructionParam = this.m_strParamWorklist;
				if (!aInstruction.ParamWorklist.CompareTo(ref aInstructionParam)) 
					return false;
			}
			else
			{
				return false;
			}
			return true;
		}

		public override IVVariablesPool VariablesPoolToUse
		{
			set 
			{
				base.VariablesPoolToUse = value;
				// Pushes the same pool into the param so its variable lookups use the pool the
				// base uses.
				m_strParamWorklist.VariablesPoolToUse = value;
			}
		}

		public override bool IsVariableInUse(ref IVVariable aVariable)
		{       
			if(base.IsVariableInUse(ref aVariable)) 
			{
				return true;
			}

			// The == on interface references compares object identity, so only the same variable
			// object counts as in use.
			if(m_strParamWorklist.AssociatedVariable == aVariable) 
			{
				return true;
			}
			return false;
		}
	}
}
