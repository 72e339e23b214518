/*
 * Drives a CDeviceControl through the calls a scheduler makes, against a running instrument, and
 * checks both sides. One side is the completions that a RecordingParent collects; the other is
 * what the instrument itself recorded. Each test starts a device with StartDevice. Instructions go
 * through m_Parent.Run, which yields one Completion. Handoff and application calls are made
 * directly with m_Parent as the parent, and their completion is taken with Next. Effects on the
 * instrument are read back through the device's MaestroDevice: the newest run log, global
 * variables, window visibility and idle state.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CaliperLifeSciences.iLinkPro.BaseDCC;
using CaliperLifeSciences.iLinkPro.Variables;
using CaliperLifeSciences.Maestro.MaestroRemotingInterfaces;
using CaliperLifeSciences.Shared.DCCAdapterInterfaces;
using CaliperLifeSciences.Shared.DCCInterfaces;
using Xunit;
using static MaestroDCC.Tests.RecordingParent;

namespace MaestroDCC.Tests
{
    /// <summary>The device control as the scheduler drives it, against the instrument stand-in.</summary>
    [Collection("Instrument")]
    public class DeviceControlTests
    {
        /// <summary>
        /// Injected by xUnit; these tests read only InstrumentRunning from it, to see whether the
        /// instrument process survived a device shutdown.
        /// </summary>
        private readonly InstrumentFixture m_Instrument;
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own parent and
        /// sees only its own completions.
        /// </summary>
        private readonly RecordingParent m_Parent = new RecordingParent();

        public DeviceControlTests(InstrumentFixture instrument)
        {
            m_Instrument = instrument;
        }

        private static string NewestRunLog(CDeviceControl device)
        {
            // Reads the file at the path the instrument reports for its newest run log. That log
            // holds "Method <name>" followed by one name=value line for each parameter.
            return File.ReadAllText(device.MaestroDevice.GetMostRecentLogFilename());
        }

        private static CLoadApplicationInstr LoadApplication(string name)
        {
            CLoadApplicationInstr load = new CLoadApplicationInstr("Maestro");
            load.ParamApplication.IVStringVariable_Value = name;
            return load;
        }

        [Fact]
        public void StartupRegistersTheInstructionsAndInitializeRunsOnInitialization()
        {
            CDeviceControl device = StartDevice();

            // The designations must appear in exactly this order.
            Assert.Equal(new[] { "Execute Method", "Load Application", "Unload Application", "Load Worklist", "Execute Worklist",
                "Get Most Recent Log Filename", "Get Maestro Var Value", "Set Maestro Var Value" }, device.Instructions.Select(i => i.Designation));
            Assert.Equal(enumDccStates.DCCSTATE_IDLE, device.State);
            // Starting the device has already run OnInitialization on the instrument, and the
            // device's own log under Log/Maestro, beside the test binaries, names that method.
            Assert.StartsWith("Method OnInitialization", NewestRunLog(device));
            string log = Path.Combine(Application.StartupPath, "Log", "Maestro", "Maestro_MaestroDCC.log");
            Assert.Contains("Execute Maestro Method: OnInitialization", File.ReadAllText(log));
        }

        [Fact]
        public void ExecuteMethodHandsTheInstrumentEveryParameterValue()
        {
            CDeviceControl device = StartDevice();
            VariablePool pool = new VariablePool();
            pool.AddVariable(new Variable("PlateName", "P7"));
            CExecuteMethodInstr method = new CExecuteMethodInstr("Maestro") { VariablesPoolToUse = pool };
            method.ParamApplication.IVStringVariable_Value = "Maestro";
            method.ParamMethod.IVStringVariable_Value = "Dispense";
            ((CMaestroSingleParameter)method.AddMaestroParameter("Volume", enumTypeOfParameter.eSingle)).SingleParam.IVSingleVariable_Value = 12.5f;
            ((CMaestroBoolParameter)method.AddMaestroParameter("Mix", enumTypeOfParameter.eBool)).BoolParam.IVBooleanVariable_Value = true;
            ((CMaestroStringParameter)method.AddMaestroParameter("Plate", enumTypeOfParameter.eString)).StringParam.AssociatedVariable = pool.GetVariable("PlateName");
            ((CMaestroTimeParameter)method.AddMaestroParameter("Wait", enumTypeOfParameter.eTime)).TimeParam.IVLongVariable_Value = 90;

            // Volume, Mix and Wait carry fixed values, while Plate takes its value from the pool
            // variable PlateName, which VariablesPoolToUse makes reachable.
            AssertOk(m_Parent.Run(device, method));

            // Wait was given 90, which the log shows as the time 00:01:30 (1 minute 30 seconds).
            // Carriage returns are removed because the log is written with Windows line endings.
            Assert.Equal("Method Dispense\nVolume=12.5\nMix=True\nPlate=P7\nWait=00:01:30\n", NewestRunLog(device).Replace("\r", ""));

            method.ParamMethod.IVStringVariable_Value = "NoSuchMethod";
            // The same instruction, now naming a method the loaded application lacks, must
            // complete with an error.
            AssertError(m_Parent.Run(device, method));
        }

        [Fact]
        public void ApplicationsLoadAndUnloadAndAMissingOneIsAnError()
        {
            CDeviceControl device = StartDevice();

            AssertOk(m_Parent.Run(device, LoadApplication("Maestro")));
            AssertOk(m_Parent.Run(device, new CUnloadApplicationInstr("Maestro")));
            // A second unload finds nothing loaded and fails.
            AssertError(m_Parent.Run(device, new CUnloadApplicationInstr("Maestro")));
            AssertError(m_Parent.Run(device, LoadApplication("NoSuchApp")));
        }

        [Fact]
        public void WorklistsLoadAndRunAndAFailedRunIsReported()
        {
            CDeviceControl device = StartDevice();
            CLoadWorklistInstr load = new CLoadWorklistInstr("Maestro");
            load.ParamWorklist.IVStringVariable_Value = "Plates";
            CExecuteWorklistInstr run = new CExecuteWorklistInstr("Maestro");
            run.ParamWorklist.IVStringVariable_Value = "Plates";

            AssertOk(m_Parent.Run(device, load));
            AssertOk(m_Parent.Run(device, run));
            // The newest log is the one written for the last method the worklist ran, which is
            // expected to be OnStartOfApplication.
            Assert.StartsWith("Method OnStartOfApplication", NewestRunLog(device));

            run.ParamWorklist.IVStringVariable_Value = "Broken";
            Completion failed = m_Parent.Run(device, run);
            AssertError(failed);
            // The Broken worklist names a method the application lacks, and the failure text
            // carries that method's name, MissingMethod.
            Assert.Contains("MissingMethod", failed.Text);
            // The parent is told first; the error state follows on the same thread.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => device.State == enumDccStates.DCCSTATE_ERROR, 2000));

            load.ParamWorklist.IVStringVariable_Value = "NoSuchWorklist";
            // A worklist with no file on the instrument fails to load.
            AssertError(m_Parent.Run(device, load));
        }

        [Fact]
        public void VariableAndLogFilenameValuesReachTheBoundVariables()
        {
            CDeviceControl device = StartDevice();
            VariablePool pool = new VariablePool();
            pool.AddVariable(new Variable("Result", ""));
            pool.AddVariable(new Variable("LogFile", ""));

            CSetMaestroVariableValueInstr set = new CSetMaestroVariableValueInstr("Maestro");
            set.ParamName.IVStringVariable_Value = "Counter";
            set.ParamValue.IVStringVariable_Value = "42";
            AssertOk(m_Parent.Run(device, set));

            CGetMaestroVariableValueInstr get = new CGetMaestroVariableValueInstr("Maestro");
            get.ParamName.IVStringVariable_Value = "Counter";
            get.ParamValue.AssociatedVariable = pool.GetVariable("Result");
            AssertOk(m_Parent.Run(device, get));
            // The value is sent as the string 42 and comes back into Result, the variable bound to
            // ParamValue.
            Assert.Equal("42", pool.GetVariable("Result").Value);

            CGetMostRecentLogFilenameInstr logFile = new CGetMostRecentLogFilenameInstr("Maestro");
            logFile.ParamLogFilename.AssociatedVariable = pool.GetVariable("LogFile");
            AssertOk(m_Parent.Run(device, logFile));
            // The bound variable receives the same path the instrument returns when asked
            // directly.
            Assert.Equal(device.MaestroDevice.GetMostRecentLogFilename(), pool.GetVariable("LogFile").Value);

            get.ParamName.IVStringVariable_Value = "NoSuchVariable";
            // Reading a variable name that was never set is an error.
            AssertError(m_Parent.Run(device, get));
        }

        /// <summary>
        /// An instruction class the device has no handler for.
        /// </summary>
        private class ForeignInstruction : CBaseInstructionWithVariables
        {
            public ForeignInstruction() : base("Foreign", "Foreign", "Maestro") { }
            public override string Description() { return "Foreign"; }
            public override IDvInstruction NewInstance() { return new ForeignInstruction(); }
        }

        [Fact]
        public void AnInstructionOfAnotherDeviceIsUnsupported()
        {
            Completion completion = m_Parent.Run(StartDevice(), new ForeignInstruction());
            // An unhandled instruction type completes with code -1499 and this exact text.
            Assert.Equal(-1499, completion.Code);
            Assert.Equal("GUI Request for unsupported Instruction type", completion.Text);
        }

        [Fact]
        public void HandoffsRunTheirMethodsAndOnlyTheSafePositionIsRequired()
        {
            CDeviceControl device = StartDevice();
            // Handoff calls take the parent by ref and report through it, so each call is followed
            // by Next to take its completion.
            object parent = m_Parent;

            // PrePick runs MoveToSafePosition on the instrument.
            device.PrePick("run", "Plate", "96", "", "", "", "", "", ref parent);
            AssertOk(m_Parent.Next());
            Assert.StartsWith("Method MoveToSafePosition", NewestRunLog(device));
            device.Pick(1, "run", "Plate", "96", "", "", "", "", "", ref parent);
            AssertOk(m_Parent.Next());
            device.PostPick("run", "Plate", "96", "", "", "", "", "", ref parent);
            AssertOk(m_Parent.Next());
            Assert.StartsWith("Method OnPostPick", NewestRunLog(device));
            device.StartOfApplication("Assay", ref parent);
            AssertOk(m_Parent.Next());
            device.EndOfApplication("Assay", ref parent);
            AssertOk(m_Parent.Next());

            // Once Bare is loaded, PrePlace fails while Place and PostPlace still complete. This
            // shows that only the safe-position method is required.
            AssertOk(m_Parent.Run(device, LoadApplication("Bare")));
            device.PrePlace("run", "Plate", "96", "", "", "", "", "", ref parent);
            AssertError(m_Parent.Next());
            device.Place(1, "run", "Plate", "96", "", "", "", "", "", ref parent);
            AssertOk(m_Parent.Next());
            device.PostPlace("run", "Plate", "96", "", "", "", "", "", ref parent);
            AssertOk(m_Parent.Next());

            bool transportIsPrimary = false;
            int transportSteps = 0, locationSteps = 0;
            device.GetTransferCharacteristics(MovementPhase.MOVEMENT_PICK, "Plate", "96", ref transportIsPrimary, ref transportSteps, ref locationSteps);
            // For a pick, the transport is the primary resource, with one step for the transport
            // and none for the location.
            Assert.Equal(new object[] { true, 1, 0 }, new object[] { transportIsPrimary, transportSteps, locationSteps });
            string physical = null, additional = null;
            device.GetLocationAccessInfo("run", 3, MovementPhase.MOVEMENT_PLACE, "Plate", "96", ref physical, ref additional);
            // Logical position 3 is described as physical location 3.
            Assert.Equal("Position : 3 , PhysicalLocation : 3", physical);
        }

        [Fact]
        public void AbortStopsTheRunWithoutReportingIt()
        {
            CDeviceControl device = StartDevice();
            CExecuteWorklistInstr run = new CExecuteWorklistInstr("Maestro");
            run.ParamWorklist.IVStringVariable_Value = "Long";
            object parent = m_Parent;
            int step = 1;
            IDvInstruction instruction = run;
            // Called directly, not through Run, so the test does not wait for a completion before
            // aborting.
            device.ExecuteInstruction(ref instruction, ref step, ref parent);

            device.Abort();

            // No completion arrives within a second, neither success nor error.
            Assert.Null(m_Parent.Next(1000));
            // The instrument has stopped and is not still running the worklist.
            Assert.True(device.MaestroDevice.InIdleState);
        }

        [Fact]
        public void MainWindowVisibilityReachesTheInstrument()
        {
            CDeviceControl device = StartDevice();
            device.GUIMainWindowVisible = false;
            Assert.False(device.MaestroDevice.WindowVisible);
            device.GUIMainWindowVisible = true;
            Assert.True(device.MaestroDevice.WindowVisible);
        }

        [Fact]
        public void InSimulationEveryCallCompletesWithoutTheInstrument()
        {
            CDeviceControl device = StartDevice();
            AssertOk(m_Parent.Run(device, LoadApplication("Bare")));
            device.OperationalMode = enumOperationalMode.OPMODE_SIMULATION;
            object parent = m_Parent;

            // In simulation, Initialize and a load of a missing application both succeed.
            device.Initialize();
            AssertOk(m_Parent.Run(device, LoadApplication("NoSuchApp")));
            device.PrePlace("run", "Plate", "96", "", "", "", "", "", ref parent);
            AssertOk(m_Parent.Next());
            device.EndOfApplication("Assay", ref parent);
            AssertOk(m_Parent.Next());
            // The newest log is still the one OnInitialization wrote at startup, so no simulated
            // call reached the instrument.
            Assert.StartsWith("Method OnInitialization", NewestRunLog(device));
        }

        [Fact]
        public void ShutdownOnARemoteHostLeavesTheInstrumentRunning()
        {
            CDeviceControl device = StartDevice();
            device.Shutdown();
            // After the device shuts down, the instrument process is still up and idle.
            Assert.True(m_Instrument.InstrumentRunning);
            Assert.True(device.MaestroDevice.InIdleState);
        }
    }
}
