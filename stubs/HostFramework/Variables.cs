// Stand-in for the scheduler's variables library: a named variable, the pool that holds a
// method's or a deck layout's variables, deck element variables and placed materials.
using System.Collections.Generic;
using CaliperLifeSciences.Shared.Consumables;
using CaliperLifeSciences.Shared.DeckBasicDefs;
using CaliperLifeSciences.Shared.MaterialInterface;
using CaliperLifeSciences.Shared.VariablesInterfaces;

namespace CaliperLifeSciences.iLinkPro.Variables
{
    public class Variable : IVVariable
    {
        public Variable(string designation, object value)
        {
            Designation = designation;
            Value = value;
        }

        public string Designation { get; set; }
        public object Value { get; set; }
    }

    /// <summary>Variables in the order they were added; designations are unique.</summary>
    public class VariablePool : IVVariablesPool, IVVariablesPoolGUI
    {
        private readonly List<IVVariable> m_Variables = new List<IVVariable>();

        public IVVariable GetVariable(string designation)
        {
            return m_Variables.Find(v => v.Designation == designation);
        }

        public List<IVVariable> GetAllVariables()
        {
            return new List<IVVariable>(m_Variables);
        }

        /// <summary>Adds the variable, replacing one of the same designation.</summary>
        public void AddVariable(IVVariable variable)
        {
            RemoveVariable(variable.Designation);
            m_Variables.Add(variable);
        }

        public void RemoveVariable(string designation)
        {
            m_Variables.RemoveAll(v => v.Designation == designation);
        }

        public void AddConsumableToVariablePool(string designation, CDeckElementVariable variable)
        {
            variable.Designation = designation;
            AddVariable(variable);
        }
    }

    /// <summary>A material placed on the deck: its consumable and where it stands.</summary>
    public class CDeckElementVariable : IVDeckElementVariable
    {
        public string Designation { get; set; }
        public string ID { get; set; }
        public CDeckElementInfo Value { get; set; }

        object IVVariable.Value
        {
            get { return Value; }
            set { Value = (CDeckElementInfo)value; }
        }
    }

    public class Material : IDvMaterial
    {
        public Material(string name, string description, clsConsumable consumable)
            : this(name, description, consumable, string.Empty)
        {
        }

        public Material(string name, string description, clsConsumable consumable, string position)
        {
            Name = name;
            Description = description;
            Consumable = consumable;
            Position = position;
        }

        public string Name { get; private set; }
        public string Description { get; private set; }
        public clsConsumable Consumable { get; private set; }
        public string Position { get; private set; }
    }
}
