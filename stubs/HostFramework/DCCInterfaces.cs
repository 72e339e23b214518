// Stand-in for the scheduler's device-control interfaces: an instruction (a method step), its
// editor dialog, a device's setup and calibration, and the result of an instruction.
using CaliperLifeSciences.Shared.GeneralInterfaces;
using CaliperLifeSciences.Shared.VariablesInterfaces;

namespace CaliperLifeSciences.Shared.DCCInterfaces
{
    public interface IDvInstruction
    {
        /// <summary>The kind of step, such as "Load Worklist".</summary>
        string Designation { get; }
        string Description();
        IDvInstruction NewInstance();
        void Load(ref IGPersistObject aPersistObject);
        void Save(ref IGPersistObject aPersistObject);
        bool CompareTo(ref IDvInstruction Instruction);
        IVVariablesPool VariablesPoolToUse { get; set; }
    }

    public interface IDvInstructionGUI
    {
        void AttachTo(ref IDvInstruction anInstruction);
        IVVariablesPoolGUI VariablesPoolGUIToUse { get; set; }
        bool ChangesHaveBeenCancelled { get; }
    }

    public interface IDvSetupCalibration
    {
        IDvSetupCalibration NewInstance();
    }

    public interface IDvResultData
    {
    }
}
