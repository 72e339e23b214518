/*
 * Models an instruction that names an application to load, held in one CStringParam, and stores it
 * in an IGPersistObject. Save always writes the TAG_MAESTROLOADAPPLICATION block. Load reads that
 * block when present and otherwise falls back to TAG_SCICLONELOADAPPLICATION; both blocks wrap the
 * same TAG_APPLICATION entry. Copying, comparison, pool binding and variable lookup each cover the
 * base state plus that param.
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
	public class CLoadApplicationInstr:CBaseInstructionWithVariables
	{
		private static string MARKETING_NAME = "Caliper Sciclone and Zephyr ";
		private static string INSTRUCTION_ICONNAME = "LoadApplication";
		private static string INSTRUCTION_DESIGNATION = "Load Application";

		// When saving to persist, these tags are used to bracket the instruction
		private static string TAG_MAESTROLOADAPPLICATION = "MaestroLoadApplication";
		/// <summary>
		/// Alternative outer tag: it is read only during load and never written.
		/// </summary>
		private static string TAG_SCICLONELOADAPPLICATION = "ScicloneLoadApplication";
		private static string TAG_APPLICATION = "Application";
			
			
		/// <summary>
		/// Static and protected internal, so one value is shared by every instance and is reachable
		/// from this assembly and from derived classes; it starts as an empty string.
		/// </summary>
		protected internal static string MaestroApplicationName = string.Empty;
		
		CStringParam m_strParamApplication;

		public CLoadApplicationInstr(string strMyDevice):
			base(INSTRUCTION_DESIGNATION,MARKETING_NAME+INSTRUCTION_ICONNAME,strMyDevice)
		{
			m_strParamApplication = new CStringParam();
		}


		public CStringParam ParamApplication
		{
			get{	return m_strParamApplication;			}
			set{	m_strParamApplication = value;	}
		}

		public override String Description()
		{
			// Produces "Load Application." followed by the param's description from
			// CMaestroRoutines.
			return INSTRUCTION_DESIGNATION + "." + CMaestroRoutines.StringVarDescription(this.ParamApplication);
		}

		public override IDvInstruction NewInstance()
		{
			// Starts from a fresh instance for the same device and copies the param into that
			// instance's own object; CopyTo takes a ref argument, hence the local.
			CLoadApplicationInstr aNewInstr = new CLoadApplicationInstr(this.m_strMyDeviceDesignation);
			CStringParam aNewStringParam = aNewInstr.ParamApplication;
			this.ParamApplication.CopyTo(ref aNewStringParam);
			return aNewInstr;
		}

		public override void Load(ref IGPersistObject aPersistObject)
		{
			base.Load (ref aPersistObject);
			string strTag = TAG_MAESTROLOADAPPLICATION;
			bool bFoundMaestroTag = false;
			// The flag set by this call alone picks the path. The inner Application flag goes to a
			// separate variable that is not checked.
			aPersistObject.BeginObjectLoad(strTag, ref bFoundMaestroTag);
			if (bFoundMaestroTag) 
			{
				strTag = TAG_APPLICATION;
				bool bTagFound = false;
				aPersistObject.BeginObjectLoad(strTag, ref bTagFound);
				m_strParamApplication.Load (ref aPersistObject);
				aPersistObject.EndObjectLoad(strTag);

				strTag = TAG_MAESTROLOADAPPLICATION;
				aPersistObject.EndObjectLoad(strTag);
			} 
			else 
			{
				this.LoadiLinkProMethodWithScicloneTag(ref aPersistObject);
			}
		}

		/// <summary>
		/// Reads the same inner Application block under the alternative outer tag. If that tag is
		/// missing too, nothing is read and the param keeps its defaults.
		/// </summary>
		private void LoadiLinkProMethodWithScicloneTag(ref CaliperLifeSciences.Shared.GeneralInterfaces.IGPersistObject aPersistObject) {
			string strTag = TAG_SCICLONELOADAPPLICATION;
			bool bTagFound = false;
			aPersistObject.BeginObjectLoad(strTag, ref bTagFound);
			if (bTagFound)
			{
				strTag = TAG_APPLICATION;
				aPersistObject.BeginObjectLoad(strTag, ref bTagFound);
				m_strParamApplication.Load (ref aPersistObject);
				aPersistObject.EndObjectLoad(strTag);

				strTag = TAG_SCICLONELOADAPPLICATION;
				aPersistObject.EndObjectLoad(strTag);
			}

		}

		
		public override void Save(ref IGPersistObject aPersistObject)
		{
			base.Save (ref aPersistObject);

			// Begin and end calls pair by tag, with TAG_MAESTROLOADAPPLICATION around
			// TAG_APPLICATION, matching the read order in Load.
			string strTag = TAG_MAESTROLOADAPPLICATION;
			aPersistObject.BeginObjectSave(strTag);

			strTag = TAG_APPLICATION;
			aPersistObject.BeginObjectSave(strTag);
			m_strParamApplication.Save (ref aPersistObject);
			aPersistObject.EndObjectSave(strTag);

			strTag = TAG_MAESTROLOADAPPLICATION;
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
			if (Instruction is CLoadApplicationInstr)
			{
				CLoadApplicationInstr aInstruction = (CLoadApplicationInstr)Instruction;
				
				CStringParam aInstructionParam = this.m_strParamApplication;
				if (!aInstruction.ParamApplication.CompareTo(ref aInstructionParam)) 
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
				m_strParamApplication.VariablesPoolToUse = value;
			}
		}

		public override bool IsVariableInUse(ref IVVariable aVariable)
		{       
			if(base.IsVariableInUse(ref aVariable)) 
			{
				return true;
			}

			// The == on interface references compares object identity with the given variable.
			if(m_strParamApplication.AssociatedVariable == aVariable) 
			{
				return true;
			}
			return false;
		}
	}
}
