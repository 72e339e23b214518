/*
 * Defines an "Unload Application" instruction for a device that carries no settings beyond its
 * base class. Save writes base state and then an empty block under the Maestro tag. Load reads
 * base state, then accepts an empty block under either the Maestro or the Sciclone tag. Equality,
 * variable handling and the variables pool all defer to the base class.
 */
using System;
using CaliperLifeSciences.Shared.GeneralInterfaces;
using CaliperLifeSciences.Shared.DCCInterfaces;
using CaliperLifeSciences.iLinkPro.BaseDCC;
using CaliperLifeSciences.Shared.VariablesInterfaces;

namespace MaestroDCC
{
	public class CUnloadApplicationInstr : CBaseInstructionWithVariables
	{
		private static string MARKETING_NAME = "Contoso Sciclone and Zephyr ";
		private static string INSTRUCTION_ICONNAME = "UnloadApplication";
		private static string INSTRUCTION_DESIGNATION = "Unload Application";
		private static string TAG_MAESTROUNLOADAPPLICATION = "MaestroUnloadApplication";
		private static string TAG_SCICLONEUNLOADAPPLICATION = "ScicloneUnloadApplication";

		/// <summary>
		/// The second base argument joins the marketing name and icon name; the marketing string's
		/// trailing space separates the two words.
		/// </summary>
		public CUnloadApplicationInstr(string strMyDevice)
		: base(INSTRUCTION_DESIGNATION, MARKETING_NAME+INSTRUCTION_ICONNAME,strMyDevice)
		{ }

		#region IDvInstruction Members

		public override string Description()
		{
			return INSTRUCTION_DESIGNATION;
		}

		public override IDvInstruction NewInstance()
		{
			// Only the device designation carries over; the copy gets nothing else from this
			// instance.
			CUnloadApplicationInstr NewOne =new CUnloadApplicationInstr(base.m_strMyDeviceDesignation);
			return NewOne;
		}

		public override void Load(ref IGPersistObject aPersistObject)
		{
			base.Load (ref aPersistObject);		// load proper base 
		
			string	strLocalTag;
			bool	bResult=false;

			// The Maestro tag is tried first, and the early return stops a second block from being
			// read when it matches.
			strLocalTag = TAG_MAESTROUNLOADAPPLICATION;
			aPersistObject.BeginObjectLoad(strLocalTag, ref bResult);
			if ( bResult == true )
			{
				strLocalTag = TAG_MAESTROUNLOADAPPLICATION;
				aPersistObject.EndObjectLoad(strLocalTag);
				return;
			}

			// If neither tag is found, only the base state has been loaded and no error is raised.
			strLocalTag = TAG_SCICLONEUNLOADAPPLICATION;
			aPersistObject.BeginObjectLoad(strLocalTag, ref bResult);
			if ( bResult == true )
			{
				strLocalTag = TAG_SCICLONEUNLOADAPPLICATION;
				aPersistObject.EndObjectLoad(strLocalTag);
			}
		}

		public override void Save(ref IGPersistObject aPersistObject)
		{
			base.Save (ref aPersistObject);		// save proper base 
								
			// The block is empty and always uses the Maestro tag, so Load matches it on its first
			// attempt.
			string strLocalTag = TAG_MAESTROUNLOADAPPLICATION;

			aPersistObject.BeginObjectSave(strLocalTag);

			strLocalTag = TAG_MAESTROUNLOADAPPLICATION;
			aPersistObject.EndObjectSave(strLocalTag);
		}

		public override bool CompareTo(ref IDvInstruction Instruction)
		{
			
			// Two instructions are equal when their base state matches and the other one is also
			// this type.
			if ( base.CompareTo( ref Instruction ) == false )
				return false;

			// check other properties
			if( Instruction as CUnloadApplicationInstr == null )
				return false;

			// all is ok
			return true;
		}
		#endregion

		#region IDvInstructionWithVariables Members

		public override IVVariablesPool VariablesPoolToUse
		{
			set
			{
				base.VariablesPoolToUse = value;
			}
		}

		/// <summary>
		/// This instruction holds no variables of its own, so only the base class's answer counts.
		/// </summary>
		public override bool IsVariableInUse(ref IVVariable aVariable)
		{
			if (base.IsVariableInUse(ref aVariable) == true)
				return true;

			return false;
		}
		#endregion
	}
}
