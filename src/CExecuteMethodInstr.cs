/*
 * Models an instruction that names an application and a method to run, together with a list of
 * typed parameters, and stores it in an IGPersistObject. Editors build the parameter list through
 * AddMaestroParameter and find entries with GetMatchingParameter. NewInstance, CompareTo and
 * IsVariableInUse then walk the same two string params and that list. Save always writes the
 * TAG_MAESTROEXECUTEMETHOD layout. Load reads that layout first and falls back to the
 * TAG_SCICLONEEXECUTEMETHOD one, which has the same shape under other tag names. Setting
 * VariablesPoolToUse pushes the pool into both string params, and each new parameter takes the
 * pool current when it is created.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using CaliperLifeSciences.Shared.CommonVarControl;
using CaliperLifeSciences.Shared.DCCInterfaces;
using CaliperLifeSciences.Shared.GeneralInterfaces;
using CaliperLifeSciences.Shared.VariablesInterfaces;
using CaliperLifeSciences.iLinkPro.BaseDCC;
using CaliperLifeSciences.Maestro.MaestroRemotingInterfaces;

namespace MaestroDCC
{
	public class CExecuteMethodInstr : CBaseInstructionWithVariables
	{
		/// <summary>
		/// MARKETING_NAME plus INSTRUCTION_ICONNAME forms the icon name passed to the base
		/// constructor; INSTRUCTION_DESIGNATION is both the designation and the first segment of
		/// Description.
		/// </summary>
		private static string MARKETING_NAME = "Caliper Sciclone and Zephyr ";
		private static string INSTRUCTION_ICONNAME = "ExecuteMethod";
		private static string INSTRUCTION_DESIGNATION = "Execute Method";
		
		// When saving to persist, these tags are used to bracket the instruction
		private static string TAG_MAESTROEXECUTEMETHOD = "MaestroExecuteMethod";
		private static string TAG_APPLICATION = "Application";
		private static string TAG_METHOD = "Method";
		private static string TAG_MAESTROMETHODPARAMETERS = "MaestroMethodParams";
		private static string TAG_MAESTROPARAMETER = "MaestroParam";
		private static string TAG_NUMBERPARAMETERS = "NumberParams";
		private static string TAG_PARAMETERTYPE = "ParamType";

		/// <summary>
		/// Tags of the alternative layout: only the load path reads them, and Save never writes
		/// them, so an instruction loaded this way is saved back under the TAG_MAESTRO tags.
		/// </summary>
		private static string TAG_SCICLONEEXECUTEMETHOD = "ScicloneExecuteMethod";
		private static string TAG_SCICLONEMETHODPARAMETERS = "ScicloneMethodParams";
		private static string TAG_SCICLONEPARAMETER = "ScicloneParam";
			
		CStringParam m_strParamApplication;
		CStringParam m_strParamMethod;

		/// <summary>
		/// Holds CMaestroParameter objects in the order they were added or loaded; that order sets
		/// the 1-based tag numbers written by Save.
		/// </summary>
		ArrayList m_arrMaestroParameters;

		public CExecuteMethodInstr(string strMyDevice) :
			base(INSTRUCTION_DESIGNATION,MARKETING_NAME+INSTRUCTION_ICONNAME,strMyDevice)
		{
			m_strParamApplication = new CStringParam();
			m_strParamMethod = new CStringParam();
			m_arrMaestroParameters = new ArrayList();
		}


		public CStringParam ParamApplication
		{
			get{	return m_strParamApplication;			}
			set{	m_strParamApplication = value;	}
		}
		public CStringParam ParamMethod
		{
			get{	return m_strParamMethod;			}
			set{	m_strParamMethod = value; }
		}
		
		public ArrayList MaestroParameters
		{
			get{   return m_arrMaestroParameters;         }
			set{     m_arrMaestroParameters = value;      }
		}

		public override String Description()
		{
			// Joins the parts with dots: "Execute Method", then the application description, then
			// the method description, both built by CMaestroRoutines.
			return INSTRUCTION_DESIGNATION + "." + CMaestroRoutines.StringVarDescription(this.ParamApplication) + "." + CMaestroRoutines.StringVarDescription(this.ParamMethod);
		}

		/// <summary>
		/// Creates the concrete parameter class for eType, bound to the current variables pool,
		/// appends it to MaestroParameters and returns it so the caller can set its value. Names
		/// are not checked for duplicates, so a second call with the same name and type adds a
		/// second entry.
		/// </summary>
		public CMaestroParameter AddMaestroParameter(string strName, enumTypeOfParameter eType) 
		{
			switch (eType) 
			{
				case enumTypeOfParameter.eBool:
					CMaestroBoolParameter boolParameter = new CMaestroBoolParameter(strName, eType, this.VariablesPoolToUse);
					this.MaestroParameters.Add(boolParameter);
					return boolParameter;
				case enumTypeOfParameter.eString:
					CMaestroStringParameter stringParameter = new CMaestroStringParameter(strName, eType, this.VariablesPoolToUse);
					this.MaestroParameters.Add(stringParameter);
					return stringParameter;
				case enumTypeOfParameter.eSingle:
					CMaestroSingleParameter singleParameter = new CMaestroSingleParameter(strName, eType, this.VariablesPoolToUse);
					this.MaestroParameters.Add(singleParameter);
					return singleParameter;
				case enumTypeOfParameter.eTime:
					CMaestroTimeParameter timeParameter = new CMaestroTimeParameter(strName, eType, this.VariablesPoolToUse);
					this.MaestroParameters.Add(timeParameter);
					return timeParameter;
				default:
					// Any enum value outside the four handled types throws before anything is
					// added to the list.
					throw new System.Exception("unknown parameter type");
			}

		}

		/// <summary>
		/// Linear scan that returns the first entry whose name and type both match, or null when
		/// none does; an entry with the same name but a different type does not match.
		/// </summary>
		public CMaestroParameter GetMatchingParameter(string strName, enumTypeOfParameter eType) 
		{
			foreach(CMaestroParameter aParam in this.MaestroParameters)
			{
				if (aParam.Name == strName && aParam.ParameterType == eType)
					return aParam;
			}
			return null;
		}

		/// <summary>
		/// Builds a fresh instance for the same device and copies the two string params into that
		/// instance's own objects via CopyTo. It then adds each parameter's NewInstance result in
		/// the same order.
		/// </summary>
		public override IDvInstruction NewInstance()
		{
			CExecuteMethodInstr aNewInstr = new CExecuteMethodInstr(this.m_strMyDeviceDesignation);
			// CopyTo takes a ref argument, so the new instance's property is read into a local
			// first; the same local is then reused for the method param.
			CStringParam aNewStringParam = aNewInstr.ParamApplication;
			this.ParamApplication.CopyTo(ref aNewStringParam);
			aNewStringParam = aNewInstr.ParamMethod;
			this.ParamMethod.CopyTo(ref aNewStringParam);
			foreach(CMaestroParameter aParam in this.MaestroParameters)
			{
				aNewInstr.MaestroParameters.Add(aParam.NewInstance());
			}

			return aNewInstr;
		}

		public override void Load(ref IGPersistObject aPersistObject)
		{
			// Base data is read first, mirroring Save, which writes the base data before the
			// instruction block.
			base.Load (ref aPersistObject);
			// The alternative layout is read only when the primary loader returns false; if
			// neither outer tag is found, the fields keep their constructor defaults.
			bool bFoundMaestroTag = this.LoadiLinkProMethodWithMaestroTag(ref aPersistObject);
			if (!bFoundMaestroTag) 
			{
				this.LoadiLinkProMethodWithScicloneTag(ref aPersistObject);			
			}
		}
		
		public override void Save(ref IGPersistObject aPersistObject)
		{
			base.Save (ref aPersistObject);

			// The nesting written is TAG_MAESTROEXECUTEMETHOD containing Application, then Method,
			// then the parameters block with NumberParams followed by MaestroParam1 to
			// MaestroParamN. Each BeginObjectSave is paired with an EndObjectSave on the same tag,
			// which is why strTag is reset before each end call.
			string strTag = TAG_MAESTROEXECUTEMETHOD;
			aPersistObject.BeginObjectSave(strTag); 

			strTag = TAG_APPLICATION;
			aPersistObject.BeginObjectSave(strTag);
			m_strParamApplication.Save (ref aPersistObject);
			aPersistObject.EndObjectSave(strTag);

			strTag = TAG_METHOD;
			aPersistObject.BeginObjectSave(strTag);
			m_strParamMethod.Save (ref aPersistObject);
			aPersistObject.EndObjectSave(strTag);

			strTag = TAG_MAESTROMETHODPARAMETERS;
			aPersistObject.BeginObjectSave(strTag);

			strTag = TAG_NUMBERPARAMETERS;
			int nNumberOfParameters = this.MaestroParameters.Count;
			// The count is written before the parameters because the loader uses it as its loop
			// bound. With an empty list the value is 0 and the block holds nothing else.
			aPersistObject.SaveIntegerField (strTag, nNumberOfParameters);

			int nParamCount = 1;
			foreach (CMaestroParameter aParam in this.MaestroParameters) 
			{
				// Tags are numbered from 1, so three parameters give MaestroParam1, MaestroParam2
				// and MaestroParam3.
				strTag = TAG_MAESTROPARAMETER + nParamCount.ToString();
				aPersistObject.BeginObjectSave(strTag);

				strTag = TAG_PARAMETERTYPE;
				// The type is written before the parameter's own fields so the loader can pick the
				// concrete class before it calls that class's load.
				int nParamType = (int)aParam.ParameterType;
				aPersistObject.SaveIntegerField (strTag, nParamType);

				aParam.save(aPersistObject);

				strTag = TAG_MAESTROPARAMETER + nParamCount.ToString();
				aPersistObject.EndObjectSave(strTag);
				nParamCount ++;
			}

			strTag = TAG_MAESTROMETHODPARAMETERS;
			aPersistObject.EndObjectSave(strTag);

			
			strTag = TAG_MAESTROEXECUTEMETHOD;
			aPersistObject.EndObjectSave(strTag);

		}


		public override bool CompareTo(ref IDvInstruction Instruction)
		{
			if (base.CompareTo (ref Instruction) == false)	
			{
				return false;
			}
			if (Instruction is CExecuteMethodInstr)
			{
				CExecuteMethodInstr aInstruction = (CExecuteMethodInstr)Instruction;
				
				CStringParam aInstructionParam = this.m_strParamApplication;
				if (!aInstruction.ParamApplication.CompareTo(ref aInstructionParam)) 
					return false;
				aInstructionParam = this.m_strParamMethod;
				if (!aInstruction.ParamMethod.CompareTo(ref aInstructionParam)) 
					return false;

				// Equal counts are required before matching starts, so the inner loop's
				// last-parameter check also marks the end of the other list.
				if (this.MaestroParameters.Count != aInstruction.MaestroParameters.Count)
					return false;

				// find a match for each parameter. Return false, if any parameter is not found
				foreach (CMaestroParameter aParameter in this.MaestroParameters) 
				{
					bool bParameterFound = false;
					int nParmCount = 1;
					// Matching ignores order: each parameter here must equal some parameter of the
					// other list. Matches are not used up, so one entry there can satisfy several
					// entries here. For example, [A, A] against [A, B] passes because both A's
					// find the first A.
					foreach (CMaestroParameter aCompareParameter in aInstruction.MaestroParameters) 
					{
						if (aParameter.CompareTo(aCompareParameter)) 
						{
							bParameterFound = true;
							break;
						}
						// This is reached only after a miss on the final element. With two
						// parameters, for example, a miss at nParmCount 2 returns false at once.
						if (nParmCount == this.MaestroParameters.Count) // last parameter check - return false if no match found
						{
							return false;
						}
						nParmCount ++;
					}
					if (!bParameterFound) 
					{
						return false;
					}
				}
			}
			else
			{
				return false;
			}
			// all parameters checked out - return true
			return true;
		}


		/// <summary>
		/// Reads one parameter per pass: the type integer comes first, then a new instance of the
		/// matching class, bound to the current pool, loads its own fields.
		/// </summary>
		private bool LoadiLinkProMethodWithMaestroTag(ref IGPersistObject aPersistObject) {
			string strTag = TAG_MAESTROEXECUTEMETHOD;
			bool bTagFound = false;
			// bTagFound first reports whether the outer block exists. Every later BeginObjectLoad
			// overwrites it, so the value returned is the one set by the last of those calls.
			aPersistObject.BeginObjectLoad(strTag, ref bTagFound);
			if (bTagFound)
			{
				strTag = TAG_APPLICATION;
				aPersistObject.BeginObjectLoad(strTag, ref bTagFound);
				m_strParamApplication.Load (ref aPersistObject);
				aPersistObject.EndObjectLoad(strTag);

				strTag = TAG_METHOD;
				aPersistObject.BeginObjectLoad(strTag, ref bTagFound);
				m_strParamMethod.Load (ref aPersistObject);
				aPersistObject.EndObjectLoad(strTag);

				strTag = TAG_MAESTROMETHODPARAMETERS;
				aPersistObject.BeginObjectLoad(strTag, ref bTagFound);

				strTag = TAG_NUMBERPARAMETERS;
				int nNumberOfParameters = aPersistObject.LoadIntegerField(strTag);
				int nParmCount = 1;
				CMaestroParameter aLoadedParameter = null;
				// The loop runs from 1 to NumberParams inclusive, matching the 1-based numbering
				// in Save; a stored count of 0 or less skips it. Loaded parameters are appended to
				// whatever MaestroParameters already holds, because nothing clears the list first.
				for (nParmCount = 1; nParmCount <= nNumberOfParameters; nParmCount ++) 
				{
					strTag = TAG_MAESTROPARAMETER + nParmCount.ToString();
					aPersistObject.BeginObjectLoad(strTag, ref bTagFound);
					
					strTag = TAG_PARAMETERTYPE;
					enumTypeOfParameter eParameterType = (enumTypeOfParameter)aPersistObject.LoadIntegerField(strTag);

					switch (eParameterType) 
					{
						case enumTypeOfParameter.eSingle:
							aLoadedParameter = new CMaestroSingleParameter(this.VariablesPoolToUse);
							aLoadedParameter.load(aPersistObject);
							break;
						case enumTypeOfParameter.eString:
							aLoadedParameter = new CMaestroStringParameter(this.VariablesPoolToUse);
							aLoadedParameter.load(aPersistObject);
							break;
						case enumTypeOfParameter.eBool:
							aLoadedParameter = new CMaestroBoolParameter(this.VariablesPoolToUse);
							aLoadedParameter.load(aPersistObject);
							break;
						case enumTypeOfParameter.eTime:
							aLoadedParameter = new CMaestroTimeParameter(this.VariablesPoolToUse);
							aLoadedParameter.load(aPersistObject);
							break;
						default:
							// An unknown stored type throws and stops the load part way through;
							// the parameters read before it stay in the list.
							throw new System.Exception("Unknown MaestroParam enum: " + System.Enum.GetName(typeof(enumTypeOfParameter), eParameterType));
					}

					this.MaestroParameters.Add(aLoadedParameter);

					strTag = TAG_MAESTROPARAMETER + nParmCount.ToString();
					aPersistObject.EndObjectLoad(strTag);
				}
			
				strTag = TAG_MAESTROMETHODPARAMETERS;
				aPersistObject.EndObjectLoad(strTag);
			
			
				strTag = TAG_MAESTROEXECUTEMETHOD;
				aPersistObject.EndObjectLoad(strTag);
			}
			return bTagFound;
		}


		/// <summary>
		/// Follows the same sequence as the primary loader, but under TAG_SCICLONEEXECUTEMETHOD,
		/// TAG_SCICLONEMETHODPARAMETERS and numbered TAG_SCICLONEPARAMETER tags. The Application,
		/// Method, NumberParams and ParamType tags are shared by both layouts.
		/// </summary>
		private void LoadiLinkProMethodWithScicloneTag(ref IGPersistObject aPersistObject) 
		{
			string strTag = TAG_SCICLONEEXECUTEMETHOD;
			bool bTagFound = false;
			aPersistObject.BeginObjectLoad(strTag, ref bTagFound);
			if (bTagFound)
			{
				strTag = TAG_APPLICATION;
				aPersistObject.BeginObjectLoad(strTag, ref bTagFound);
				m_strParamApplication.Load (ref aPersistObject);
				aPersistObject.EndObjectLoad(strTag);

				strTag = TAG_METHOD;
				aPersistObject.BeginObjectLoad(strTag, ref bTagFound);
				m_strParamMethod.Load (ref aPersistObject);
				aPersistObject.EndObjectLoad(strTag);

				strTag = TAG_SCICLONEMETHODPARAMETERS;
				aPersistObject.BeginObjectLoad(strTag, ref bTagFound);

				strTag = TAG_NUMBERPARAMETERS;
				int nNumberOfParameters = aPersistObject.LoadIntegerField(strTag);
				int nParmCount = 1;
				CMaestroParameter aLoadedParameter = null;
				for (nParmCount = 1; nParmCount <= nNumberOfParameters; nParmCount ++) 
				{
					strTag = TAG_SCICLONEPARAMETER + nParmCount.ToString();
					aPersistObject.BeginObjectLoad(strTag, ref bTagFound);
					
					strTag = TAG_PARAMETERTYPE;
					enumTypeOfParameter eParameterType = (enumTypeOfParameter)aPersistObject.LoadIntegerField(strTag);

					switch (eParameterType) 
					{
						case enumTypeOfParameter.eSingle:
							aLoadedParameter = new CMaestroSingleParameter(this.VariablesPoolToUse);
							aLoadedParameter.load(aPersistObject);
							break;
						case enumTypeOfParameter.eString:
							aLoadedParameter = new CMaestroStringParameter(this.VariablesPoolToUse);
							aLoadedParameter.load(aPersistObject);
							break;
						case enumTypeOfParameter.eBool:
							aLoadedParameter = new CMaestroBoolParameter(this.VariablesPoolToUse);
							aLoadedParameter.load(aPersistObject);
							break;
						case enumTypeOfParameter.eTime:
							aLoadedParameter = new CMaestroTimeParameter(this.VariablesPoolToUse);
							aLoadedParameter.load(aPersistObject);
							break;
						default:
							throw new System.Exception("Unknown MaestroParam enum: " + System.Enum.GetName(typeof(enumTypeOfParameter), eParameterType));
					}

					this.MaestroParameters.Add(aLoadedParameter);

					strTag = TAG_SCICLONEPARAMETER + nParmCount.ToString();
					aPersistObject.EndObjectLoad(strTag);
				}
			
				strTag = TAG_SCICLONEMETHODPARAMETERS;
				aPersistObject.EndObjectLoad(strTag);
			
			
				strTag = TAG_SCICLONEEXECUTEMETHOD;
				aPersistObject.EndObjectLoad(strTag);
			}
		}


		public override IVVariablesPool VariablesPoolToUse
		{
			set 
			{
				// Only the setter is overridden, so reads use the base getter. Parameters already
				// in MaestroParameters are not rebound here and keep the pool they were built
				// with.
				base.VariablesPoolToUse = value;
				m_strParamApplication.VariablesPoolToUse = value;
				m_strParamMethod.VariablesPoolToUse = value;
			}
		}

		public override bool IsVariableInUse(ref IVVariable aVariable)
		{       
			// Checks run in order: the base instruction, the two string params, then each
			// parameter by its concrete type. The first hit returns true.
			if(base.IsVariableInUse(ref aVariable)) 
			{
				return true;
			}

			// check stringparams for a variable match
			if(m_strParamApplication.AssociatedVariable == aVariable) 
			{
				return true;
			}
			if(m_strParamMethod.AssociatedVariable == aVariable) 
			{
				return true;
			}

			// Maestro method parameters: check for a variable match
			foreach (CMaestroParameter aParam in this.MaestroParameters) 
			{
				// Each parameter class exposes its value holder under a different property, so the
				// type is tested before the cast.
				if (aParam is CMaestroBoolParameter) 
				{
					CMaestroBoolParameter aBoolParam = (CMaestroBoolParameter)aParam;
					if (aBoolParam.BoolParam.AssociatedVariable == aVariable) 
					{
						return true;
					}
				} 
				else if (aParam is CMaestroSingleParameter) 
				{
					CMaestroSingleParameter aSingleParam = (CMaestroSingleParameter)aParam;
					if (aSingleParam.SingleParam.AssociatedVariable == aVariable) 
					{
						return true;
					}
				} 
				else if (aParam is CMaestroStringParameter)
				{
					CMaestroStringParameter aStringParam = (CMaestroStringParameter)aParam;
					if (aStringParam.StringParam.AssociatedVariable == aVariable) 
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
