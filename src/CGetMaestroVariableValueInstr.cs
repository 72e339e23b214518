/*
 * Defines an instruction that holds two string parameters, a name and a value, and supplies its
 * description, cloning, persistence, equality and variable-pool wiring on top of
 * CBaseInstructionWithVariables. Each override runs the base version first and then handles the
 * two parameters in a fixed order, name before value. Save writes a MaestroGetVarValue block
 * holding a Name and a Value sub-block, and Load reads the same nesting back in the same order, so
 * the two methods must change together.
 */
using System;
using CaliperLifeSciences.iLinkPro.BaseDCC;
using CaliperLifeSciences.Shared.GeneralInterfaces;
using CaliperLifeSciences.Shared.DCCInterfaces;
using VariablesInterfaces = CaliperLifeSciences.Shared.VariablesInterfaces;
using CommonVarControl = CaliperLifeSciences.Shared.CommonVarControl;

namespace MaestroDCC
{
	public class CGetMaestroVariableValueInstr : CBaseInstructionWithVariables
	{
		/// <summary>
		/// The base receives the marketing prefix followed directly by the icon name; the prefix
		/// ends in a space, so no separator is added.
		/// </summary>
		private static string MARKETING_NAME					= "Caliper Sciclone and Zephyr ";
		private static string INSTRUCTION_ICONNAME				= "GetMaestroVarValue";

		private static string INSTRUCTION_DESIGNATION			= "Get Maestro Var Value";

		/// <summary>
		/// Load looks for the same tags that Save writes, so renaming one changes both, and data
		/// stored under the old tag no longer matches.
		/// </summary>
		private static string TAG_MAESTROGETVARVALUE			= "MaestroGetVarValue";
		private static string TAG_NAME							= "Name";
		private static string TAG_VALUE							= "Value";

		/// <summary>
		/// Both parameters are created in the constructor, so they are non-null unless a setter
		/// assigns null.
		/// </summary>
		private CommonVarControl.CStringParam						m_strParamName;
		private CommonVarControl.CStringParam						m_strParamValue;

		public CGetMaestroVariableValueInstr( string strMyDevice ) : base( INSTRUCTION_DESIGNATION, MARKETING_NAME + INSTRUCTION_ICONNAME, strMyDevice )
		{
			m_strParamName		= new CommonVarControl.CStringParam();
			m_strParamValue		= new CommonVarControl.CStringParam();
		}

		public CommonVarControl.CStringParam ParamName
		{
			get { return m_strParamName; }
			set { m_strParamName = value; }
		}

		public CommonVarControl.CStringParam ParamValue
		{
			get { return m_strParamValue; }
			set { m_strParamValue = value; }
		}

		/// <summary>
		/// Joins the designation and both parameter descriptions with dots, giving the form "Get
		/// Maestro Var Value.&lt;name&gt;.&lt;value&gt;", where each part comes from
		/// CMaestroRoutines.StringVarDescription.
		/// </summary>
		public override string Description()
		{
			return INSTRUCTION_DESIGNATION + "." + 
				CMaestroRoutines.StringVarDescription( ParamName ) + "." +
				CMaestroRoutines.StringVarDescription( ParamValue );
		}


		/// <summary>
		/// Builds a new instruction for the same device designation and copies both parameters into
		/// its fields, which are passed by ref so CopyTo can fill them.
		/// </summary>
		public override IDvInstruction	NewInstance()
		{
			CGetMaestroVariableValueInstr		Instr;
			Instr = new CGetMaestroVariableValueInstr( m_strMyDeviceDesignation );

			ParamName.CopyTo( ref Instr.m_strParamName );
			ParamValue.CopyTo( ref Instr.m_strParamValue );

			return Instr;
		}

		
		/// <summary>
		/// Base state is read first, in the same order Save writes it, and each Begin must be
		/// paired with an End for the same tag.
		/// </summary>
		public override void Load( ref IGPersistObject aPersistObject )
		{
			bool		bTagFound;

			base.Load( ref aPersistObject );

			string strKey = TAG_MAESTROGETVARVALUE;
			bTagFound = false;

			// The same found flag is passed to every nested block, and it is not checked.
			aPersistObject.BeginObjectLoad( strKey, ref bTagFound );
			
			strKey = TAG_NAME;
			aPersistObject.BeginObjectLoad( strKey, ref bTagFound );

			m_strParamName.Load( ref aPersistObject );

			aPersistObject.EndObjectLoad( strKey );

			strKey = TAG_VALUE;
			aPersistObject.BeginObjectLoad( strKey, ref bTagFound );

			m_strParamValue.Load( ref aPersistObject );

			aPersistObject.EndObjectLoad( strKey );

			// strKey was reused for the inner blocks, so it is reset to the outer tag before that
			// block is closed.
			strKey = TAG_MAESTROGETVARVALUE;
			aPersistObject.EndObjectLoad( strKey );
	
		}


		/// <summary>
		/// Writes the base state, then the outer block wrapping the Name and Value sub-blocks, in
		/// the order Load expects.
		/// </summary>
		public override void Save( ref IGPersistObject aPersistObject )
		{
			base.Save( ref aPersistObject );

			string strKey = TAG_MAESTROGETVARVALUE;

			aPersistObject.BeginObjectSave( strKey );

			strKey = TAG_NAME;
			aPersistObject.BeginObjectSave( strKey );

			m_strParamName.Save( ref aPersistObject );

			aPersistObject.EndObjectSave( strKey );

			strKey = TAG_VALUE;
			aPersistObject.BeginObjectSave( strKey );

			m_strParamValue.Save( ref aPersistObject );

			aPersistObject.EndObjectSave( strKey );

			strKey = TAG_MAESTROGETVARVALUE;
			aPersistObject.EndObjectSave( strKey );
		}


		/// <summary>
		/// Returns false if the base comparison fails, if the other instruction is a different
		/// type, or if either parameter differs.
		/// </summary>
		public override bool CompareTo( ref IDvInstruction Instruction )
		{
			if ( !base.CompareTo( ref Instruction ) ) 
				return false;
			
			if ( Instruction is CGetMaestroVariableValueInstr ) 
			{
				CGetMaestroVariableValueInstr aInstruction = ( CGetMaestroVariableValueInstr )Instruction;
	
				if ( !aInstruction.ParamName.CompareTo( ref m_strParamName ) ||
					 !aInstruction.ParamValue.CompareTo( ref m_strParamValue ) ) 
					return false;
			}
			else
				return false;
			
			return true;
		}


		/// <summary>
		/// Passes the pool to both parameters so they resolve variables against the same pool as
		/// the instruction.
		/// </summary>
		public override VariablesInterfaces.IVVariablesPool VariablesPoolToUse
		{
			set
			{
				base.VariablesPoolToUse = value;
				m_strParamName.VariablesPoolToUse = value;
				m_strParamValue.VariablesPoolToUse = value;				
			}
		} 


		/// <summary>
		/// Returns true when the base reports a match or when either parameter's associated
		/// variable is the same reference; == on interface-typed operands compares references.
		/// </summary>
		public override bool IsVariableInUse( ref VariablesInterfaces.IVVariable aVariable )
		{
			
			if ( base.IsVariableInUse( ref aVariable ) )
				return true;

			if ( m_strParamName.AssociatedVariable == aVariable )
				return true;
			else if ( m_strParamValue.AssociatedVariable == aVariable )
				return true;
			return false;
		}

	}
}
