// Stand-in for the scheduler's variable interfaces: a named variable, the pool a method's
// variables live in, the same pool as the editor controls see it, and a deck element variable.
using System.Collections.Generic;
using CaliperLifeSciences.Shared.DeckBasicDefs;

namespace CaliperLifeSciences.Shared.VariablesInterfaces
{
    public interface IVVariable
    {
        string Designation { get; }
        object Value { get; set; }
    }

    public interface IVVariablesPool
    {
        /// <summary>The variable with this designation, or null.</summary>
        IVVariable GetVariable(string designation);
        List<IVVariable> GetAllVariables();
    }

    public interface IVVariablesPoolGUI
    {
        List<IVVariable> GetAllVariables();
    }

    public interface IVDeckElementVariable : IVVariable
    {
        new CDeckElementInfo Value { get; }
    }
}
