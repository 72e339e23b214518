// Stand-in for the scheduler's device-control base classes: the device control with its state,
// simulation mode and parent callback; the instruction, setup, control-GUI and editor-dialog
// bases; and the deck element controller with the notifications the deck layout editor hears.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CaliperLifeSciences.iLinkPro.Variables;
using CaliperLifeSciences.Shared.DCCInterfaces;
using CaliperLifeSciences.Shared.DeckBasicDefs;
using CaliperLifeSciences.Shared.GeneralInterfaces;
using CaliperLifeSciences.Shared.MaterialInterface;
using CaliperLifeSciences.Shared.VariablesInterfaces;

namespace CaliperLifeSciences.iLinkPro.BaseDCC
{
    public enum enumDccStates
    {
        DCCSTATE_IDLE,
        DCCSTATE_INITIALIZING,
        DCCSTATE_GENERICMOVING,
        DCCSTATE_ERROR
    }

    public enum enumOperationalMode
    {
        OPMODE_ONLINE,
        OPMODE_SIMULATION
    }

    public abstract class CBaseDeviceControl
    {
        public const int PARENT_OK_STATUS = 0;
        public const int PARENT_ERROR_STATUS = 1;

        protected enumDccStates m_eDCCState = enumDccStates.DCCSTATE_IDLE;
        protected ISciCallback m_objCallback;
        protected string m_strDesignation;
        protected bool m_bGUIVisible;
        private enumOperationalMode m_eOperationalMode = enumOperationalMode.OPMODE_ONLINE;
        private readonly List<IDvInstruction> m_Instructions = new List<IDvInstruction>();

        protected CBaseDeviceControl(string designation)
        {
            m_strDesignation = designation;
        }

        public string Designation
        {
            get { return m_strDesignation; }
            set { m_strDesignation = value; }
        }

        public enumDccStates State
        {
            get { return m_eDCCState; }
        }

        /// <summary>One prototype of each instruction this device offers.</summary>
        public IList<IDvInstruction> Instructions
        {
            get { return m_Instructions.AsReadOnly(); }
        }

        public virtual enumOperationalMode OperationalMode
        {
            get { return m_eOperationalMode; }
            set { m_eOperationalMode = value; }
        }

        /// <summary>True in simulation mode, after waiting the given milliseconds.</summary>
        protected bool IsAdapterInSimulationMode(int sleepMilliseconds)
        {
            if (m_eOperationalMode != enumOperationalMode.OPMODE_SIMULATION)
                return false;
            Thread.Sleep(sleepMilliseconds);
            return true;
        }

        protected void AddInstructionToCollection(IDvInstruction instruction)
        {
            m_Instructions.Add(instruction);
        }

        /// <summary>Keeps the caller to report to and marks the device busy.</summary>
        protected void RaiseErrorIfIAmBusyAndSetState(ISciCallback parent)
        {
            if (m_eDCCState == enumDccStates.DCCSTATE_GENERICMOVING)
                throw new InvalidOperationException(m_strDesignation + " is busy.");
            m_objCallback = parent;
            m_eDCCState = enumDccStates.DCCSTATE_GENERICMOVING;
        }

        /// <summary>Reports the completion to the kept caller and ends the busy state.</summary>
        protected void TellParentThatWeAreDone(int status, int errorCode, string description)
        {
            ISciCallback parent = m_objCallback;
            m_objCallback = null;
            if (m_eDCCState == enumDccStates.DCCSTATE_GENERICMOVING)
                m_eDCCState = enumDccStates.DCCSTATE_IDLE;
            if (parent != null)
                parent.InstructionCompleted(status, errorCode, description);
        }

        protected void HandleNoOpAsyncRoutine(ISciCallback parent, string routineName)
        {
            m_objCallback = parent;
            TellParentThatWeAreDone(PARENT_OK_STATUS, 0, routineName);
        }

        protected void Reset()
        {
            m_objCallback = null;
            m_eDCCState = enumDccStates.DCCSTATE_IDLE;
        }

        public virtual void Startup(ref IDvSetupCalibration aSetupCalibration)
        {
            m_Instructions.Clear();
        }

        public virtual void Initialize()
        {
        }

        public virtual void Shutdown()
        {
            m_Instructions.Clear();
        }

        public virtual IDvResultData ExecuteInstruction(ref IDvInstruction Instruction, ref int StepNumber, ref object myParent)
        {
            m_objCallback = myParent as ISciCallback;
            m_eDCCState = enumDccStates.DCCSTATE_GENERICMOVING;
            return null;
        }

        public abstract object Abort();
        public abstract void StartOfApplication(string sApplicationName, ref object myParent);
        public abstract void EndOfApplication(string sApplicationName, ref object myParent);
        public abstract bool GUIMainWindowVisible { get; set; }
    }

    public abstract class CBaseInstructionWithVariables : IDvInstruction
    {
        protected string m_strDesignation;
        protected string m_strMyDeviceDesignation;
        private IVVariablesPool m_VariablesPool;

        protected CBaseInstructionWithVariables(string designation, string iconName, string deviceDesignation)
        {
            m_strDesignation = designation;
            m_strMyDeviceDesignation = deviceDesignation;
        }

        public string Designation
        {
            get { return m_strDesignation; }
        }

        public abstract string Description();
        public abstract IDvInstruction NewInstance();

        public virtual void Load(ref IGPersistObject aPersistObject)
        {
        }

        public virtual void Save(ref IGPersistObject aPersistObject)
        {
        }

        public virtual bool CompareTo(ref IDvInstruction Instruction)
        {
            return Instruction != null && Instruction.Designation == m_strDesignation;
        }

        public virtual IVVariablesPool VariablesPoolToUse
        {
            get { return m_VariablesPool; }
            set { m_VariablesPool = value; }
        }

        public virtual bool IsVariableInUse(ref IVVariable aVariable)
        {
            return false;
        }
    }

    public abstract class CBaseSetupCalibration : IDvSetupCalibration
    {
        public abstract IDvSetupCalibration NewInstance();
    }

    public class CBaseSetupCalibrationGUI : UserControl
    {
        public CBaseSetupCalibrationGUI()
        {
            Label label = new Label();
            label.Text = "This device has no setup or calibration settings.";
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(label);
            Size = new Size(300, 80);
        }
    }

    /// <summary>Hands out the editor dialog of each instruction of the device it is given.</summary>
    public abstract class CBaseControlGUI : Component
    {
        protected CBaseDeviceControl m_MyDeviceControl;

        public CBaseDeviceControl DeviceControl
        {
            set { m_MyDeviceControl = value; }
        }

        public abstract IDvInstructionGUI NewInstructionGUI(ref IDvInstruction anInstruction);
    }

    public class FBaseInstructionGUIWithVariables : Form, IDvInstructionGUI
    {
        protected IDvInstruction m_MyInstruction;
        protected bool m_bChangesHaveBeenCancelled;
        private IVVariablesPoolGUI m_VariablesPoolGUI;

        public virtual void AttachTo(ref IDvInstruction anInstruction)
        {
            m_MyInstruction = anInstruction;
        }

        public virtual IVVariablesPoolGUI VariablesPoolGUIToUse
        {
            get { return m_VariablesPoolGUI; }
            set { m_VariablesPoolGUI = value; }
        }

        public bool ChangesHaveBeenCancelled
        {
            get { return m_bChangesHaveBeenCancelled; }
        }
    }

    /// <summary>A point-in-deck test in the layout's own coordinates.</summary>
    public class CDeckHitArea
    {
        private readonly CBaseDeckElementController m_Owner;

        public CDeckHitArea(CBaseDeckElementController owner)
        {
            m_Owner = owner;
        }

        public bool HitLocation(float x, float y)
        {
            return x >= 0 && y >= 0 && x <= m_Owner.Width && y <= m_Owner.Height;
        }
    }

    /// <summary>
    /// One device's part of the deck layout editor: the layout pool with the materials placed on
    /// it, and the notifications the editor listens to.
    /// </summary>
    public abstract class CBaseDeckElementController
    {
        protected IVVariablesPool m_VariablePool;
        protected IDvMaterial m_MaterialSelected;
        protected CDeckHitArea m_HitArea;
        protected List<IDvMaterial> m_MaterialsPlacedInLayout = new List<IDvMaterial>();

        public event Action<object, int, int> MaterialDragDropCompleted;
        public event Action<string, short, IDvMaterial> MaterialSelectedToDrag;
        public event Action<string, int, IDvMaterial, bool, string> MaterialAdded;
        public event Action<string, int, IDvMaterial> MaterialRemoved;
        public event Action<string, int, IDvMaterial> MaterialEdited;

        /// <param name="deviceControlType">full name of the device control this deck belongs to</param>
        protected CBaseDeckElementController(string deviceControlType)
        {
            m_HitArea = new CDeckHitArea(this);
        }

        public string Designator { get; set; }

        /// <summary>The layout pool the materials are placed in.</summary>
        public IVVariablesPool VariablePool
        {
            get { return m_VariablePool; }
            set { m_VariablePool = value; }
        }

        public IList<IDvMaterial> MaterialsPlacedInLayout
        {
            get { return m_MaterialsPlacedInLayout.AsReadOnly(); }
        }

        protected CDeckElementInfo GetDeckElementInfoFromCollection(IVVariablesPool pool, string materialName)
        {
            IVDeckElementVariable variable = pool == null ? null : pool.GetVariable(materialName) as IVDeckElementVariable;
            return variable == null ? null : variable.Value;
        }

        protected void RemoveMaterialFromVariablePool(IVVariablesPool pool, IDvMaterial material)
        {
            VariablePool layoutPool = pool as VariablePool;
            if (layoutPool != null && material != null)
                layoutPool.RemoveVariable(material.Name);
        }

        protected void MaterialDragDropComplete(object source, int x, int y)
        {
            if (MaterialDragDropCompleted != null) MaterialDragDropCompleted(source, x, y);
        }

        protected void ThrowEventMaterialSelectedToDrag(string designator, short logicalPosition, IDvMaterial material)
        {
            if (MaterialSelectedToDrag != null) MaterialSelectedToDrag(designator, logicalPosition, material);
        }

        protected void ThrowEventMaterialAdded(string designator, int logicalPosition, IDvMaterial material, bool materialsFound, string otherMaterials)
        {
            if (MaterialAdded != null) MaterialAdded(designator, logicalPosition, material, materialsFound, otherMaterials);
        }

        protected void RemoveMaterialFromPlateLocator(string designator, int logicalPosition, IDvMaterial material)
        {
            if (MaterialRemoved != null) MaterialRemoved(designator, logicalPosition, material);
        }

        protected void EditMaterialFromPlateLocator(string designator, int logicalPosition, IDvMaterial material)
        {
            if (MaterialEdited != null) MaterialEdited(designator, logicalPosition, material);
        }

        public virtual void AddOrMoveMaterialInLayout(ref IVVariablesPool layoutVariablePool, ref string layoutName, ref float materialLogicalPosition, ref IDvMaterial material)
        {
            m_VariablePool = layoutVariablePool;
        }

        public abstract short getLogicalPositionForMaterialInPool(ref IVVariablesPool iMaterialLayout, ref string materialName);
        public abstract void DragDropMaterial(ref float XDeck, ref float YDeck, ref IDvMaterial material);
        public abstract void UpdateAllPositions();
        public abstract bool HitLocation(ref float X, ref float Y);
        public abstract float Left { get; set; }
        public abstract float Top { get; set; }
        public abstract float Width { get; }
        public abstract float Height { get; }
        public abstract object MaterialLayoutUC { get; }
        public abstract void Setup(ref IDvSetupCalibration setupCalibration);
    }
}
