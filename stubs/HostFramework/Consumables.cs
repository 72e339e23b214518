// Stand-in for the host's shared database of consumables and its API: the consumables are kept
// in one tab-separated text file (ID, name, category, density a line) at DatabasePath.
using System;
using System.Collections.Generic;
using System.IO;

namespace CaliperLifeSciences.Shared.Consumables
{
    public class clsConsumable
    {
        public string ConsumableID { get; set; }
        public string ConsumableName { get; set; }
        public string Category { get; set; }
        public string Density { get; set; }
    }

    public class clsConsumablesAPI
    {
        /// <summary>The database file; by default beside the running program.</summary>
        public static string DatabasePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "consumables.txt");

        private static List<clsConsumable> ReadAll()
        {
            List<clsConsumable> all = new List<clsConsumable>();
            if (!File.Exists(DatabasePath))
                return all;
            foreach (string line in File.ReadAllLines(DatabasePath))
            {
                string[] fields = line.Split('\t');
                if (fields.Length == 4)
                    all.Add(new clsConsumable { ConsumableID = fields[0], ConsumableName = fields[1], Category = fields[2], Density = fields[3] });
            }
            return all;
        }

        public void Get_All_Consumables(out clsConsumable[] all)
        {
            all = ReadAll().ToArray();
        }

        /// <summary>Gives null when no consumable has the ID.</summary>
        public void Get_Consumable(string consumableId, out clsConsumable consumable)
        {
            consumable = ReadAll().Find(c => c.ConsumableID == consumableId);
        }

        public void AddConsumable(ref clsConsumable consumable)
        {
            clsConsumable added = consumable;
            if (ReadAll().Exists(c => c.ConsumableID == added.ConsumableID))
                throw new ArgumentException("Consumable ID already in use: " + added.ConsumableID);
            File.AppendAllText(DatabasePath, string.Join("\t", added.ConsumableID, added.ConsumableName, added.Category, added.Density) + Environment.NewLine);
        }
    }
}
