/*
 * Defines an instruction with a name and a value string parameter, built on
 * CBaseInstructionWithVariables, that mirrors the get instruction apart from its designation, icon
 * name and outer persistence tag. Each override calls the base version first and then handles the
 * name parameter before the value parameter. Save and Load must use the same nesting of the
 * MaestroSetVarValue block with its Name and Value sub-blocks, and NewInstance, CompareTo and
 * IsVariableInUse all work on the same two fields.
 */
using System;
using CaliperLifeSciences.iLinkPro.BaseDCC;
using CaliperLifeSciences.Shared.GeneralInterfaces;
using CaliperLifeSciences.Shared.DCCInterfaces;
using VariablesInterfaces = CaliperLifeSciences.Shared.VariablesInterfaces;
using CommonVarControl = CaliperLifeSciences.Shared.CommonVarControl;

namespace MaestroDCC
{
	public class CSetMaestroVariableValueInstr : CBaseInstructionWithVariables
	{
		/// <summary>
		/// The second constructor argument to the base is the prefix followed directly by the icon
		/// name, and the trailing space in the prefix separates them.
		/// </summary>
		private static string MARKETING_NAME					= "Caliper Sciclone and Zephyr ";
		private static string INSTRUCTION_ICONNAME				= "SetMaestroVarValue";

		private static string INSTRUCTION_DESIGNATION			= "Set Maestro Var Value";

		/// <summary>
		/// The outer tag differs from the get instruction's, so saved blocks of the two
		/// instructions are kept apart.
		/// </summary>
		private static string TAG_MAESTROSETVARVALUE			= "MaestroSetVarValue";
		private static string TAG_NAME							= "Name";
		private static string TAG_VALUE							= "Value";

		private CommonVarControl.CStringParam						m_strParamName;
		private CommonVarControl.CStringParam						m_strParamValue;

		/// <summary>
		/// Both parameters start as new empty objects, so the other members can use them without
		/// null checks unless a setter assigns null.
		/// </summary>
		public CSetMaestroVariableValueInstr( string strMyDevice ) : base( INSTRUCTION_DESIGNATION, MARKETING_NAME + INSTRUCTION_ICONNAME, strMyDevice )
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
		/// Output has the form "Set Maestro Var Value.&lt;name&gt;.&lt;value&gt;", with each
		/// parameter part produced by CMaestroRoutines.StringVarDescription.
		/// </summary>
		public override string Description()
		{
			return INSTRUCTION_DESIGNATION + "." + 
				CMaestroRoutines.StringVarDescription( ParamName ) + "." +
				CMaestroRoutines.StringVarDescription( ParamValue );
		}


		/// <summary>
		/// The clone gets the same device designation and copies of both parameters, written
		/// through CopyTo into its ref-passed fields.
		/// </summary>
		public override IDvInstruction	NewInstance()
		{
			CSetMaestroVariableValueInstr		Instr;
			Instr = new CSetMaestroVariableValueInstr( m_strMyDeviceDesignation );

			ParamName.CopyTo( ref Instr.m_strParamName );

			ParamValue.CopyTo( ref Instr.m_strParamValue );

			return Instr;
		}

		
		/// <summary>
		/// Reads base state first, then the nested blocks in the order Save wrote them; the closing
		/// tags must match the opening ones.
		/// </summary>
		public override void Load( ref IGPersistObject aPersistObject )
		{
			bool		bTagFound;

			base.Load( ref aPersistObject );

			string strKey = TAG_MAESTROSETVARVALUE;
			bTagFound = false;

			// One found flag is shared by all three nested begins and is not checked.
			aPersistObject.BeginObjectLoad( strKey, ref bTagFound );
		
			strKey = TAG_NAME;
			aPersistObject.BeginObjectLoad( strKey, ref bTagFound );

			m_strParamName.Load( ref aPersistObject );

			aPersistObject.EndObjectLoad( strKey );

			strKey = TAG_VALUE;
			aPersistObject.BeginObjectLoad( strKey, ref bTagFound );

			m_strParamValue.Load( ref aPersistObject );

			aPersistObject.EndObjectLoad( strKey );

			// The outer tag is assigned again because strKey held the inner tag names.
			strKey = TAG_MAESTROSETVARVALUE;
			aPersistObject.EndObjectLoad( strKey );
	
		}


		/// <summary>
		/// Order here defines the stored layout: base state, outer tag, Name, Value, then the outer
		/// block is closed.
		/// </summary>
		public override void Save( ref IGPersistObject aPersistObject )
		{
			base.Save( ref aPersistObject );

			string strKey = TAG_MAESTROSETVARVALUE;

			aPersistObject.BeginObjectSave( strKey );

			strKey = TAG_NAME;
			aPersistObject.BeginObjectSave( strKey );

			m_strParamName.Save( ref aPersistObject );

			aPersistObject.EndObjectSave( strKey );

			strKey = TAG_VALUE;
			aPersistObject.BeginObjectSave( strKey );

			m_strParamValue.Save( ref aPersistObject );

			aPersistObject.EndObjectSave( strKey );

			strKey = TAG_MAESTROSETVARVALUE;
			aPersistObject.EndObjectSave( strKey );
		}


		/// <summary>
		/// Equal only when the base comparison succeeds, the other object is also this type, and
		/// both parameters compare equal.
		/// </summary>
		public override bool CompareTo( ref IDvInstruction Instruction )
		{
			if ( !base.CompareTo( ref Instruction ) ) 
				return false;
			
			if ( Instruction is CSetMaestroVariableValueInstr ) 
			{
				CSetMaestroVariableValueInstr aInstruction = ( CSetMaestroVariableValueInstr )Instruction;
	
				if ( !aInstruction.ParamName.CompareTo( ref m_strParamName ) ||
					 !aInstruction.ParamValue.CompareTo( ref m_strParamValue ) ) 
					return false;
			}
			else
				return false;
			
			return true;
		}


		/// <summary>
		/// Keeps the instruction and both parameters bound to the same variables pool.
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
		/// A variable counts as used when the base reports it or when it is the same reference as
		/// either parameter's associated variable.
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
