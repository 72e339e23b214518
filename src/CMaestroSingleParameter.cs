using System;
using CaliperLifeSciences.Shared.GeneralInterfaces;
using CaliperLifeSciences.Shared.CommonVarControl;
using CaliperLifeSciences.Shared.VariablesInterfaces;
using CaliperLifeSciences.Maestro.MaestroRemotingInterfaces;

namespace MaestroDCC
{
	/// <summary>
	/// Single-precision numeric Maestro parameter; the value is a CSingleParam bound to the shared
	/// variables pool.
	/// </summary>
	public class CMaestroSingleParameter : CMaestroParameter
	{
		// Tags for XML
		private const string TAG_SINGLEPARAM = "SingleParam";

		#region MEMBERS
		private	CSingleParam			m_SingleParam;
		#endregion


		public CMaestroSingleParameter (string strName, enumTypeOfParameter eType, IVVariablesPool varPool) :
			base (strName, eType, varPool)
		{
			m_SingleParam = new CSingleParam ();
			m_SingleParam.VariablesPoolToUse = varPool;
		} // CMaestroSingleParameter

		public CMaestroSingleParameter (IVVariablesPool varPool) :
			base (varPool)
		{
			m_SingleParam = new CSingleParam ();
			m_SingleParam.VariablesPoolToUse = varPool;
		} // CMaestroSingleParameter

		#region Properties
		public CSingleParam SingleParam
		{
			get
			{
				return m_SingleParam;
			}
			set
			{
				m_SingleParam = value;
			}
		}   // SingleParam
		#endregion


		/// <summary>
		/// Nesting is outer SingleParam tag, then name and type, then the value; load order must
		/// match save order.
		/// </summary>
		public override void load (IGPersistObject objPersist)
		{
			// # $single #
			string strTag = TAG_SINGLEPARAM;

			bool bObjLoaded = true;

			// The found flag is not checked; base and value are read either way.
			objPersist.BeginObjectLoad (strTag, ref bObjLoaded);
			base.load (objPersist);     // name and type
			m_SingleParam.Load (ref objPersist);
			objPersist.EndObjectLoad (strTag);
		}   // load


		public override void save (IGPersistObject objPersist)
		{
			// # $single #
			string strTag = TAG_SINGLEPARAM;
			objPersist.BeginObjectSave (strTag);
			base.save (objPersist);     // name and type
			m_SingleParam.Save (ref objPersist);
			objPersist.EndObjectSave (strTag);
		}   // save


		/// <summary>
		/// Copy has its own value object, filled from this one, sharing only the pool.
		/// </summary>
		public override CMaestroParameter NewInstance ()
		{
			CMaestroSingleParameter Copy = new CMaestroSingleParameter (m_strName, m_eParamType,
				m_varPool);

			// copy single
			CSingleParam objParam = Copy.m_SingleParam;
			m_SingleParam.CopyTo (ref objParam);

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
			if (objParam is CMaestroSingleParameter)
			{
				CMaestroSingleParameter objSingle = (CMaestroSingleParameter) objParam;

				CSingleParam objTmpParam = objSingle.m_SingleParam;
				if (this.m_SingleParam.CompareTo (ref objTmpParam))
					return true;
			}

			return false;
        }	
	}
}
