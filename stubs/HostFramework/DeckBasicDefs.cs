// Stand-in for the scheduler's deck definitions: what stands at a deck position.
using System;
using CaliperLifeSciences.Shared.Consumables;

namespace CaliperLifeSciences.Shared.DeckBasicDefs
{
    public class CDeckElementInfo
    {
        public enum DeckElements
        {
            Plate,
            TipBox
        }

        public Int16 RowOnDeck { get; set; }
        public Int16 ColumnOnDeck { get; set; }
        public DeckElements ConsumableType { get; set; }
        public clsConsumable Consumable { get; set; }
        public string ID { get; set; }
    }
}
