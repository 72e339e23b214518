/*
 * Checks that a consumable added to the database can be read back by its ID, while an unknown ID
 * gives null and is reported as absent.
 */
using System.IO;
using CaliperLifeSciences.Shared.Consumables;
using Xunit;

namespace MaestroDCC.Tests
{
    public class ConsumablesTests
    {
        [Fact]
        public void AnAddedConsumableIsFoundAndAnUnknownOneIsNot()
        {
            // Points the consumables database at a new temporary file, which is deleted at the end
            // only when every assertion above passes.
            clsConsumablesAPI.DatabasePath = Path.GetTempFileName();
            ConsumablesDBServer database = ConsumablesDBServer.getInstance();

            database.addConsumable(new clsConsumable { ConsumableID = "P96", ConsumableName = "Plate96", Category = "Plate", Density = "96" });

            Assert.Equal("Plate96", database.getConsumable("P96").ConsumableName);
            Assert.Null(database.getConsumable("NoSuchID"));
            Assert.False(database.consumableInDatabase("NoSuchID"));
            File.Delete(clsConsumablesAPI.DatabasePath);
        }
    }
}
