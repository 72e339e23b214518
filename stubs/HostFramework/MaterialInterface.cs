// Stand-in for the scheduler's material interface: a named material of one consumable.
using CaliperLifeSciences.Shared.Consumables;

namespace CaliperLifeSciences.Shared.MaterialInterface
{
    public interface IDvMaterial
    {
        string Name { get; }
        clsConsumable Consumable { get; }
    }
}
