using System;
using CaliperLifeSciences.Shared.GeneralInterfaces;
using CaliperLifeSciences.Shared.CommonVarControl;
using CaliperLifeSciences.Shared.VariablesInterfaces;
using CaliperLifeSciences.Maestro.MaestroRemotingInterfaces;

namespace MaestroDCC
{
    /// <summary>
    /// Parameter for a time value.
    /// </summary>
    public class CMaestroTimeParameter : CMaestroParameter
    {
        // Tags for XML
        private const string TAG_TIMEPARAM = "TimeParam";


        #region MEMBERS
        private CTimeParam _timeParam;
       #endregion


        /// <summary>
        /// Creates a named time parameter whose value object resolves variables from the given
        /// pool.
        /// </summary>
        public CMaestroTimeParameter(string strName, enumTypeOfParameter eType, IVVariablesPool varPool) :
            base(strName, eType, varPool)
        {
            _timeParam = new CTimeParam();
            _timeParam.VariablesPoolToUse = varPool;
        } // CMaestroTimeParameter

        /// <summary>
        /// use this to create to use on the left before loading stuff from a persist object into it
        /// </summary>
        /// <param name="varPool">global variables pool</param>
        public CMaestroTimeParameter(IVVariablesPool varPool) :
            base(varPool)
        {
            _timeParam = new CTimeParam();
            _timeParam.VariablesPoolToUse = varPool;
        } // CMaestroTimeParameter

        #region Properties
        public CTimeParam TimeParam
        {
            get
            {
                return _timeParam;
            }
            set
            {
                _timeParam = value;
            }
        }   // TimeParam
        #endregion


        /// <summary>
        /// Nesting is outer TimeParam tag, then name and type, then the value; save writes the same
        /// order, and a change to one must be mirrored in the other.
        /// </summary>
        public override void load(IGPersistObject objPersist)
        {
            // # $time #
            string strTag = TAG_TIMEPARAM;

            bool bObjLoaded = true;

            // The found flag is not checked; base and value are read whether or not the tag
            // exists.
            objPersist.BeginObjectLoad(strTag, ref bObjLoaded);
            base.load(objPersist);     // name and type
            _timeParam.Load(ref objPersist);
            objPersist.EndObjectLoad(strTag);
        }   // load


        public override void save(IGPersistObject objPersist)
        {
            // # $time #
            string strTag = TAG_TIMEPARAM;
            objPersist.BeginObjectSave(strTag);
            base.save(objPersist);     // name and type
            _timeParam.Save(ref objPersist);
            objPersist.EndObjectSave(strTag);
        }   // save


        /// <summary>
        /// Copy keeps name, type and pool and gets its own time value object filled from this one.
        /// </summary>
        public override CMaestroParameter NewInstance()
        {
            CMaestroTimeParameter Copy = new CMaestroTimeParameter(m_strName, m_eParamType,
                m_varPool);

            // copy time parameter
            CTimeParam objParam = Copy._timeParam;
            _timeParam.CopyTo(ref objParam);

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
            if (!base.CompareTo(objParam))
                return false;

            // cast to more important parameter class that contains global variable pointer
            if (objParam is CMaestroTimeParameter)
            {
                CMaestroTimeParameter objTime = (CMaestroTimeParameter)objParam;

                CTimeParam objTmpParam = objTime._timeParam;
                if (_timeParam.CompareTo(ref objTmpParam))
                    return true;
            }

            return false;
        }
    }
}
