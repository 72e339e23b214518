using System;
using CaliperLifeSciences.Shared.GeneralInterfaces;
using CaliperLifeSciences.Shared.VariablesInterfaces;
using CaliperLifeSciences.Maestro.MaestroRemotingInterfaces;


namespace MaestroDCC
{
	/// <summary>
	/// Base for named Maestro parameters; stores name and type, and subclasses wrap the value in an
	/// outer tag around these fields.
	/// </summary>
	public class CMaestroParameter
	{
		#region CONSTANTS
		// Tags for XML
		private const string TAG_MAESTROPARAMETER = "MaestroParameter";
		private const string TAG_SCICLONEPARAMETER = "ScicloneParameter";
		private const string TAG_PARAMETERNAME = "ParameterName";
		private const string TAG_PARAMETERTYPE = "ParameterType";

		// param types for XML
		private const string PARAMTYPE_STRING = "String";
		private const string PARAMTYPE_NUMERIC = "Numeric";
		private const string PARAMTYPE_BOOLEAN = "Bool";
		private const string PARAMTYPE_TIME = "Time";
		#endregion


		#region MEMBERS
		// parameter definition
		protected string								m_strName;
		/// <summary>
		/// Persisted as its integer value, so reordering the enum would change the meaning of saved
		/// files.
		/// </summary>
		protected enumTypeOfParameter					m_eParamType;

		// global variables pool
		protected IVVariablesPool						m_varPool;
		#endregion


		/// <summary>
		/// Use only to create to use on the left before loading stuff from a persist object into it.
		/// </summary>
		/// <param name="varPool">global variables pool</param>
		public CMaestroParameter (IVVariablesPool varPool)
		{
			m_varPool = varPool;
		} // CMaestroParameter


		/// <summary>
		/// Use only if you want to create on the fly with parameters and no persist object.
		/// </summary>
		/// <param name="strName">name of parameter</param>
		/// <param name="eType">numeric, string or bool</param>
		/// <param name="varPool">the global variables pool</param>
		public CMaestroParameter (string strName, enumTypeOfParameter eType, 
			IVVariablesPool varPool)
		{
			m_strName = strName;
			m_eParamType = eType;
			m_varPool = varPool;
		} // CMaestroParameter


		/// <summary>
		/// Any child classes must override this function in order to persist correctly!
		/// </summary>
		/// <param name="objPersist">object to use for loading (XML)</param>
		public virtual void load (IGPersistObject objPersist)
		{
			// Load a standard Maestro instruction from file
			// # parameter #
			string strTag = TAG_MAESTROPARAMETER;

			// Maestro tag is tried first; if missing, the Sciclone tag from older method files is
			// tried.
			bool bDataFound = false;

			objPersist.BeginObjectLoad (strTag, ref bDataFound);
			if (bDataFound)
			{
				// name
				strTag = TAG_PARAMETERNAME;
				m_strName = objPersist.LoadStringField (strTag);

				// param type
				strTag = TAG_PARAMETERTYPE;
                // The stored integer is cast without range checking, so an unknown number yields
                // an undefined enum value.
                m_eParamType = (enumTypeOfParameter)objPersist.LoadIntegerField(strTag);

				strTag = TAG_MAESTROPARAMETER;
				objPersist.EndObjectLoad (strTag);

			} // if found
			else
			{
				// If no Maestro tag, check if this is a parm from an iLink Pro method file
				// If so, load it using the "Sciclone" tags

				LoadiLinkProMethodWithScicloneTag (objPersist);

			} // else
		}   // load


		/// <summary>
		/// Load an iLink Pro method file that uses Sciclone tags.
		/// </summary>
		/// <param name="objPersist">object to use for loading (XML)</param>
		private void LoadiLinkProMethodWithScicloneTag (IGPersistObject objPersist)
		{
			// # parameter #
			string strTag = TAG_SCICLONEPARAMETER;

			bool bDataFound = false;

			// If neither tag is present, name and type keep their current values.
			objPersist.BeginObjectLoad (strTag, ref bDataFound);
			if (bDataFound)
			{
				// name
				strTag = TAG_PARAMETERNAME;
				m_strName = objPersist.LoadStringField (strTag);

				// param type
				strTag = TAG_PARAMETERTYPE;
				m_eParamType = (enumTypeOfParameter) objPersist.LoadIntegerField (strTag);

				strTag = TAG_SCICLONEPARAMETER;
				objPersist.EndObjectLoad (strTag);

			} // if found

		} // LoadiLinkProMethodWithScicloneTag


		
		/// <summary>
		/// Always writes under the Maestro tag, so files are upgraded to the newer layout on save.
		/// </summary>
		public virtual void save (IGPersistObject objPersist)
		{
			// # parameter #
			string strTag = TAG_MAESTROPARAMETER;
			objPersist.BeginObjectSave (strTag);

				// name
				strTag = TAG_PARAMETERNAME;
                objPersist.SaveStringField(strTag, m_strName);

				// param type
				strTag = TAG_PARAMETERTYPE;
                objPersist.SaveIntegerField(strTag, (int)m_eParamType);

			// # parameter #
			strTag = TAG_MAESTROPARAMETER;
			objPersist.EndObjectSave (strTag);
		}   // save


        /// <summary>
        /// Compare a another parameter with this one.
        /// </summary>
        /// <param name="objParam">parameter to compare to</param>
        /// <returns>true if this object is the same as the one given</returns>
        public virtual bool CompareTo(CMaestroParameter objParam)
        {
			// Compares name and type only; subclasses add the value comparison.
			if (m_strName == objParam.m_strName && 
				m_eParamType == objParam.m_eParamType)
			{
				return true;
			}

			return false;
        }


		public virtual CMaestroParameter NewInstance ()
		{
			CMaestroParameter obj = new CMaestroParameter (m_strName, m_eParamType, 
				m_varPool);

			return obj;
		} // NewInstance


		#region Properties
		/// <remarks>
		/// Get/Set the parameter name
		/// </remarks>
		public string Name
		{
			get
			{
				return m_strName;
			}
			set
			{
				m_strName = value;
			}
		}


		public enumTypeOfParameter	ParameterType
		{
			get
			{
				return m_eParamType;
			}
			set
			{
				m_eParamType = value;
			}
		}
		#endregion



        /// <summary>
        /// Convert a MaestroParam enum value to its string equivalent.
        /// </summary>
        /// <param name="eType">enum type to convert to string</param>
        /// <returns>string equivalent of enum type</returns>
        public static string MaestroParamEnumToString(enumTypeOfParameter eType)
        {
            switch (eType)
            {
				case enumTypeOfParameter.eBool:
					return PARAMTYPE_BOOLEAN;

				case enumTypeOfParameter.eString:
					return PARAMTYPE_STRING;

				case enumTypeOfParameter.eSingle:
					return PARAMTYPE_NUMERIC;


				case enumTypeOfParameter.eTime:
					return PARAMTYPE_TIME;

                default:
					// Enum.GetName returns null for undefined values, so the message then ends
					// without a name.
					throw new Exception ("Unknown MaestroParam enum: " + Enum.GetName (typeof(enumTypeOfParameter), eType));
            }
        }   // MaestroParamEnumToString


        /// <summary>
        /// Convert a MaestroParam string value to its enum equivalent.
        /// </summary>
        /// <param name="strType">string type to convert to enum</param>
        /// <returns>enum type equivalent of string</returns>
		public static enumTypeOfParameter	MaestroParamStringToEnum (string strType)
        {
            // Matching is exact and case-sensitive against the constant type names.
            switch (strType)
            {
				case PARAMTYPE_NUMERIC:
					return enumTypeOfParameter.eSingle;

				case PARAMTYPE_BOOLEAN:
					return enumTypeOfParameter.eBool;

				case PARAMTYPE_STRING:
					return enumTypeOfParameter.eString;

				case PARAMTYPE_TIME:
					return enumTypeOfParameter.eTime;

                default:
					throw new Exception ("unknown MaestroParam string: " + strType);
            }
        }   // MaestroParamStringToEnum
	}
}
