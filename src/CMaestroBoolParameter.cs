using System;
using CaliperLifeSciences.Shared.GeneralInterfaces;
using CaliperLifeSciences.Shared.CommonVarControl;
using CaliperLifeSciences.Shared.VariablesInterfaces;
using CaliperLifeSciences.Maestro.MaestroRemotingInterfaces;

namespace MaestroDCC
{
	/// <summary>
	/// Boolean Maestro parameter; the value is a CBooleanParam bound to the shared variables pool.
	/// </summary>
	public class CMaestroBoolParameter : CMaestroParameter
	{
		// Tags for XML
		private const string TAG_BOOLPARAM = "BoolParam";


		#region MEMBERS
		private	CBooleanParam			m_BoolParam;
		#endregion


		public CMaestroBoolParameter (string strName, enumTypeOfParameter eType, IVVariablesPool varPool) :
			base (strName, eType, varPool)
		{
			m_BoolParam = new CBooleanParam ();
			m_BoolParam.VariablesPoolToUse = varPool;
		} // CMaestroBoolParameter

		public CMaestroBoolParameter (IVVariablesPool varPool) :
			base (varPool)
		{
			m_BoolParam = new CBooleanParam ();
			m_BoolParam.VariablesPoolToUse = varPool;
		} // CMaestroBoolParameter

		#region Properties
		public CBooleanParam BoolParam
		{
			get
			{
				return m_BoolParam;
			}
			set
			{
				m_BoolParam = value;
			}
		}   // BoolParam
		#endregion


		/// <summary>
		/// Nesting is outer BoolParam tag, then name and type, then the value; load order must
		/// match save order.
		/// </summary>
		public override void load (IGPersistObject objPersist)
		{
			// # $bool #
			string strTag = TAG_BOOLPARAM;

			bool bObjLoaded = true;

			// The found flag is not checked; base and value are read either way.
			objPersist.BeginObjectLoad (strTag, ref bObjLoaded);
			base.load (objPersist);     // name and type
			m_BoolParam.Load (ref objPersist);
			objPersist.EndObjectLoad (strTag);
		}   // load


		public override void save (IGPersistObject objPersist)
		{
			// # $bool #
			string strTag = TAG_BOOLPARAM;
			objPersist.BeginObjectSave (strTag);
			base.save (objPersist);     // name and type
			m_BoolParam.Save (ref objPersist);
			objPersist.EndObjectSave (strTag);
		}   // save


		/// <summary>
		/// Copy gets its own boolean value object filled from this one, sharing only the pool.
		/// </summary>
		public override CMaestroParameter NewInstance ()
		{
			CMaestroBoolParameter Copy = new CMaestroBoolParameter (m_strName, m_eParamType,
				m_varPool);

			// copy bool
			CBooleanParam objParam = Copy.m_BoolParam;
			m_BoolParam.CopyTo (ref objParam);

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
			if (objParam is CMaestroBoolParameter)
			{
				CMaestroBoolParameter objB = (CMaestroBoolParameter) objParam;

				// Unlike the other parameter kinds, this CompareTo takes its argument by value,
				// not by ref.
				if (this.m_BoolParam.CompareTo (objB.m_BoolParam))
					return true;
			}

			return false;
        }	
	}
}
