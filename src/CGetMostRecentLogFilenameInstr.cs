/*
 * Models an instruction whose single CStringParam, flagged VariableOnly in the constructor, holds
 * the target for the most recent log filename. Load and Save use one block, TAG_LOGFILENAME inside
 * TAG_MAESTRO_GET_MOST_RECENT_LOG_FILENAME, and no alternative layout is read. Copying,
 * comparison, pool binding and variable lookup each cover the base state plus this one param.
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
	public class CGetMostRecentLogFilenameInstr:CBaseInstructionWithVariables
	{
		private static string MARKETING_NAME = "Caliper Sciclone and Zephyr ";
		private static string INSTRUCTION_ICONNAME = "GetMostRecentLogFilename";
		private static string INSTRUCTION_DESIGNATION = "Get Most Recent Log Filename";

		// When saving to persist, these tags are used to bracket the instruction
		private static string TAG_MAESTRO_GET_MOST_RECENT_LOG_FILENAME = "MaestroGetMostRecentLogFilename";
		private static string TAG_LOGFILENAME = "LogFilename";
			
		CStringParam m_strParamLogFilename;

		public CGetMostRecentLogFilenameInstr(string strMyDevice):
			base(INSTRUCTION_DESIGNATION,MARKETING_NAME+INSTRUCTION_ICONNAME,strMyDevice)
		{
			m_strParamLogFilename = new CStringParam();
			// NewInstance also goes through this constructor, so a copy has the flag set before
			// CopyTo runs.
			m_strParamLogFilename.VariableOnly = true;
		}


		public CStringParam ParamLogFilename
		{
			get{	return m_strParamLogFilename;			}
			set{	m_strParamLogFilename = value;	}
		}

		public override String Description()
		{
			// Produces "Get Most Recent Log Filename." followed by the param's description from
			// CMaestroRoutines.
			return INSTRUCTION_DESIGNATION + "." + CMaestroRoutines.StringVarDescription(this.ParamLogFilename);
		}

		public override IDvInstruction NewInstance()
		{
			CGetMostRecentLogFilenameInstr aNewInstr = new CGetMostRecentLogFilenameInstr(this.m_strMyDeviceDesignation);
			CStringParam aNewStringParam = aNewInstr.ParamLogFilename;
			// CopyTo takes a ref argument, so the new instance's param is read into a local first
			// and filled in place.
			this.ParamLogFilename.CopyTo(ref aNewStringParam);
			return aNewInstr;
		}

		public override void Load(ref IGPersistObject aPersistObject)
		{
			base.Load (ref aPersistObject);
			string strTag = TAG_MAESTRO_GET_MOST_RECENT_LOG_FILENAME;
			bool bTagFound = false;
			// The found flag is not checked here, so the inner block is read whether or not the
			// outer tag was found.
			aPersistObject.BeginObjectLoad(strTag, ref bTagFound);

			strTag = TAG_LOGFILENAME;
			aPersistObject.BeginObjectLoad(strTag, ref bTagFound);
			m_strParamLogFilename.Load (ref aPersistObject);
			aPersistObject.EndObjectLoad(strTag);

			strTag = TAG_MAESTRO_GET_MOST_RECENT_LOG_FILENAME;
			aPersistObject.EndObjectLoad(strTag);
		}

		
		public override void Save(ref IGPersistObject aPersistObject)
		{
			base.Save (ref aPersistObject);

			string strTag = TAG_MAESTRO_GET_MOST_RECENT_LOG_FILENAME;
			// Begin and end calls pair by tag, in the same nesting that Load reads back.
			aPersistObject.BeginObjectSave(strTag); 

			strTag = TAG_LOGFILENAME;
			aPersistObject.BeginObjectSave(strTag);
			m_strParamLogFilename.Save (ref aPersistObject);
			aPersistObject.EndObjectSave(strTag);

			strTag = TAG_MAESTRO_GET_MOST_RECENT_LOG_FILENAME;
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
			if (Instruction is CGetMostRecentLogFilenameInstr)
			{
				CGetMostRecentLogFilenameInstr aInstruction = (CGetMostRecentLogFilenameInstr)Instruction;
				
				CStringParam aInstructionParam = this.m_strParamLogFilename;
				if (!aInstruction.ParamLogFilename.CompareTo(ref aInstructionParam)) 
					return false;
			}
			else
			{
				return false;
			}
			// all parameters checked out - return true
			return true;
		}


		public override IVVariablesPool VariablesPoolToUse
		{
			set 
			{
				base.VariablesPoolToUse = value;
				// Pushes the same pool into the param so its variable lookups use the pool the
				// base uses.
				m_strParamLogFilename.VariablesPoolToUse = value;
			}
		}

		public override bool IsVariableInUse(ref IVVariable aVariable)
		{       
			if(base.IsVariableInUse(ref aVariable)) 
			{
				return true;
			}

			// The == on interface references compares object identity with the given variable.
			if(m_strParamLogFilename.AssociatedVariable == aVariable) 
			{
				return true;
			}
			return false;
		}
	}
}
