using System;
using System.Collections;
using CaliperLifeSciences.Shared.Consumables;
using CaliperLifeSciences.Shared.ApplicationLog;

namespace MaestroDCC
{
	/// <summary>
	/// This class implements an singleton class to provide access to the
	/// shared database repository of consumable plates and tips.
	/// </summary>
	public class ConsumablesDBServer
	{
		/// <summary>
		/// Filled once in the constructor; later additions to the database are not reflected here.
		/// </summary>
		private clsConsumable[] m_AllConsumables;
		private static ConsumablesDBServer anInstance;
		private clsConsumablesAPI m_consumablesDB;

		/// <summary>
		/// Lazy creation without locking; the first call reads the whole database.
		/// </summary>
		public static ConsumablesDBServer getInstance ()
		{
			if (anInstance == null)
			{
				anInstance = new ConsumablesDBServer();
			}
			return anInstance;
		}


		private ConsumablesDBServer ()
		{
			m_consumablesDB = new clsConsumablesAPI();
			loadConsumablesFromDatabase();
		}


		~ConsumablesDBServer()
		{
			m_AllConsumables = null;
			m_consumablesDB = null;
		}


		/// <summary>
		/// Get an array containing all the consumables in the
		/// shared consumables database.
		/// </summary>
		/// <returns>Array list of Consumables representing all the consumables
		///			 in the shared consumables database.
		/// </returns>
		public clsConsumable[] getAllConsumables ()
		{
			return m_AllConsumables;
		}


		/// <summary>
		/// Get all the consumables in the shared consumables database
		/// and store then in the array m_AllConsumables.
		/// </summary>
		private void loadConsumablesFromDatabase ()
		{
            // The array sized here is replaced by the one the out parameter returns, so its size
            // sets no limit.
            m_AllConsumables = new clsConsumable[300];

			m_consumablesDB.Get_All_Consumables(out m_AllConsumables);
        }


		/// <summary>
		/// Retrieve a specific consumable from the shared database.
		/// </summary>
		/// <param name="consumableGuid">Consumable Guid to retrieve</param>
		/// <returns>An instance of the consumable; null if it does not exist.</returns>
		public clsConsumable getConsumable(string consumableGuid)
		{
			// Out parameter overwrites this new object with whatever the API returns.
			clsConsumable consumable = new clsConsumable();

			m_consumablesDB.Get_Consumable(consumableGuid, out consumable);
			
			return consumable;
		}


		/// <summary>
		/// Check if a consumable is already in the shared database
		/// </summary>
		/// <param name="consumableGuid">The consumable Guid to check</param>
		/// <returns>true if the consumable is in the shared database.</returns>
		public bool consumableInDatabase (string consumableGuid)
		{
			// Linear scan by ID with case-sensitive string equality.
			for (int i = 0; i <= m_AllConsumables.GetUpperBound(0); ++i)
			{
				clsConsumable consumable = m_AllConsumables[i];
				if (consumable.ConsumableID.Equals(consumableGuid))
				{
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Add a new consumable to the shared database.
		/// </summary>
		/// <param name="consumableToAdd">The new consumable to add.</param>
		public void addConsumable (clsConsumable consumableToAdd)
		{
			m_consumablesDB.AddConsumable (ref consumableToAdd);
		}
		
		/// <summary>
		/// Class to implement generic consumables comparer.
		/// </summary>
		private class ConsumablesComparer : IComparer
		{
			/// <summary>
			/// Orders consumables by ID; any pair that is not two consumables gives -1.
			/// </summary>
			public int Compare (Object x, Object y)
			{
				if (x is clsConsumable && y is clsConsumable)
				{
					clsConsumable c1 = (clsConsumable) x;
					clsConsumable c2 = (clsConsumable) y;
					string       s1 = c1.ConsumableID;
					string       s2 = c2.ConsumableID;
					return s1.CompareTo(s2);
				}
				
				return -1;
			}
		}		// private class ConsumablesComparer

		/// <summary>
		/// Class to imply a consumable string comparer.
		/// </summary>
		private class ConsumableStringComparer : IComparer
		{
			/// <summary>
			/// Matches a consumable to a plain ID string: 0 when the ID equals it, otherwise 1, so
			/// it only supports equality lookups.
			/// </summary>
			public int	Compare (Object x, Object y)
			{
				if (x is clsConsumable)
				{
					clsConsumable c1 = (clsConsumable) x;
					string       s1 = c1.ConsumableID;
					if (s1.Equals((string)y))
					{
						return 0;
					}
				}
   				return 1;
			}
		}
	}
}
