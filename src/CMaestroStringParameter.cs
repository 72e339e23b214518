using System;
using CaliperLifeSciences.Shared.GeneralInterfaces;
using CaliperLifeSciences.Shared.CommonVarControl;
using CaliperLifeSciences.Shared.VariablesInterfaces;
using CaliperLifeSciences.Maestro.MaestroRemotingInterfaces;

namespace MaestroDCC
{
	/// <summary>
	/// String-valued Maestro parameter; the value is a CStringParam bound to the same variables
	/// pool.
	/// </summary>
	public class CMaestroStringParameter : CMaestroParameter
	{
		// Tags for XML
		private const string TAG_STRINGPARAM = "StringParam";


		#region MEMBERS
		private	CStringParam			m_StringParam;
		#endregion


		public CMaestroStringParameter (string strName, enumTypeOfParameter eType, IVVariablesPool varPool) :
			base (strName, eType, varPool)
		{
			m_StringParam = new CStringParam ();
			m_StringParam.VariablesPoolToUse = varPool;
		} // CMaestroStringParameter

		public CMaestroStringParameter (IVVariablesPool varPool) :
			base (varPool)
		{
			m_StringParam = new CStringParam ();
			m_StringParam.VariablesPoolToUse = varPool;
		} // CMaestroStringParameter

		#region Properties
		public CStringParam StringParam
		{
			get
			{
				return m_StringParam;
			}
			set
			{
				m_StringParam = value;
			}
		}   // StringParam
		#endregion


		/// <summary>
		/// Nesting is outer StringParam tag, then name and type, then the value; save writes the
		/// same order and load must read it that way.
		/// </summary>
		public override void load (IGPersistObject objPersist)
		{
			// # $string #
			string strTag = TAG_STRINGPARAM;

			bool bObjLoaded = true;

			// The found flag is not checked; base and value are read whether or not the tag
			// exists.
			objPersist.BeginObjectLoad (strTag, ref bObjLoaded);
			base.load (objPersist);     // name and type
			m_StringParam.Load (ref objPersist);
			objPersist.EndObjectLoad (strTag);
		}   // load


		public override void save (IGPersistObject objPersist)
		{
			// # $string #
			string strTag = TAG_STRINGPARAM;
			objPersist.BeginObjectSave (strTag);
			base.save (objPersist);     // name and type
			m_StringParam.Save (ref objPersist);
			objPersist.EndObjectSave (strTag);
		}   // save


		/// <summary>
		/// New copy shares the pool but gets its own value object with this value copied into it.
		/// </summary>
		public override CMaestroParameter NewInstance ()
		{
			CMaestroStringParameter Copy = new CMaestroStringParameter (m_strName, m_eParamType,
				m_varPool);

			// copy string
			CStringParam objParam = Copy.m_StringParam;
			m_StringParam.CopyTo (ref objParam);

			return Copy;
		} // NewInstance

        /// <summary>
        /// Compare a another parameter with this one.
        /// </summary>
        /// <param name="objParam">parameter to compare to</param>
        /// <returns>true if this object is the same as the one given</returns>
        public override bool CompareTo(CMaestroParameter objParam)
		{
			// check base class comparison first
			if (!base.CompareTo (objParam))
				return false;

			// cast to more important parameter class that contains global variable pointer
			if (objParam is CMaestroStringParameter)
			{
				CMaestroStringParameter objStr = (CMaestroStringParameter) objParam;

				CStringParam objTmpParam = objStr.m_StringParam;
				if (this.m_StringParam.CompareTo (ref objTmpParam))
					return true;
			}

			return false;
        }	
	}
}
