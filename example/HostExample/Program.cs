// A short example host: loads the plug-in the way the lab scheduler does and drives each of its
// jobs from commands typed on standard input, one a line (see README).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using CaliperLifeSciences.iLinkPro.BaseDCC;
using CaliperLifeSciences.iLinkPro.Variables;
using CaliperLifeSciences.Maestro.MaestroRemotingInterfaces;
using CaliperLifeSciences.Shared.DCCAdapterInterfaces;
using CaliperLifeSciences.Shared.Consumables;
using CaliperLifeSciences.Shared.DCCInterfaces;
using CaliperLifeSciences.Shared.GeneralInterfaces;
using CaliperLifeSciences.Shared.MaterialInterface;
using CaliperLifeSciences.Shared.VariablesInterfaces;
using MaestroDCC;

namespace HostExample
{
    /// <summary>
    /// Holds one device, its instruction GUI factory, a variable pool for instruction parameters
    /// and a separate pool for the deck layout. Main wires these up and Execute dispatches each
    /// input line to them. As ISciCallback it receives InstructionCompleted, the only shown code
    /// that feeds the completion queue the waiting commands read.
    /// </summary>
    public class Host : ISciCallback
    {
        /// <summary>
        /// Completion messages in arrival order. BlockingCollection defaults to a FIFO queue, so an
        /// instruction started with " &amp;" leaves its message queued, and the next wait, by
        /// "wait" or by any waiting command, takes that older message first.
        /// </summary>
        private readonly BlockingCollection<string> m_Completions = new BlockingCollection<string>();
        /// <summary>
        /// Host variables declared by "var" and referenced as "$NAME"; every step made by NewStep
        /// resolves its parameters against this pool.
        /// </summary>
        private readonly VariablePool m_Pool = new VariablePool();
        /// <summary>
        /// Steps in the order they were run or accepted in the editor; a step's 1-based position
        /// here is the step number handed to the device and the section number Save writes.
        /// </summary>
        private readonly List<IDvInstruction> m_Steps = new List<IDvInstruction>();
        private CDeviceControl m_Device;
        private ControlGUI m_ControlGUI;
        /// <summary>
        /// Kept apart from m_Pool so the layout's element variables do not mix with host variables;
        /// "deck-drop" reads placed materials back from it by name.
        /// </summary>
        private readonly VariablePool m_DeckPool = new VariablePool();
        /// <summary>
        /// m_Deck and m_DeckWindow are set only by the Deck getter, so m_DeckWindow stays null
        /// until Deck has been read once.
        /// </summary>
        private MaterialHandlingController m_Deck;
        private Form m_DeckWindow;

        public void InstructionCompleted(int status, int errorCode, string description)
        {
            // Example: a status equal to PARENT_OK_STATUS with errorCode 0 and description "done"
            // queues "OK code 0:done"; any other status gives "ERROR code ..." instead.
            m_Completions.Add((status == CBaseDeviceControl.PARENT_OK_STATUS ? "OK" : "ERROR") + " code " + errorCode + ":" + description);
        }

        private void WaitForCompletion()
        {
            string completion;
            // Waits up to 30000 ms and consumes one message; on timeout nothing is removed, so a
            // late message stays queued for the next wait.
            Console.WriteLine(m_Completions.TryTake(out completion, 30000) ? "  completed: " + completion : "  no completion within 30 s");
        }

        private void Show(string name)
        {
            // A null result means the name was never added with "var".
            var variable = m_Pool.GetVariable(name);
            Console.WriteLine(variable == null ? "  " + name + " is not a variable" : "  " + name + " = " + variable.Value);
        }

        /// <summary>A new step of the kind, made from the device's own instruction.</summary>
        private IDvInstruction NewStep(string designation)
        {
            // Matched by exact Designation against the device's own list, so the strings used in
            // Execute, such as "Execute Method", must equal the device's names.
            IDvInstruction prototype = m_Device.Instructions.FirstOrDefault(i => i.Designation == designation);
            if (prototype == null)
                throw new ArgumentException("No instruction \"" + designation + "\"; the device offers: " + string.Join(", ", m_Device.Instructions.Select(i => i.Designation)));
            // The device's instruction serves only as the prototype; the new instance is what gets
            // filled, run and stored.
            IDvInstruction step = prototype.NewInstance();
            // Set before any Fill so "$NAME" bindings resolve against the host's variables.
            step.VariablesPoolToUse = m_Pool;
            return step;
        }

        /// <summary>"$NAME" binds the param to host variable NAME; anything else is a literal.</summary>
        private void Fill(CaliperLifeSciences.Shared.CommonVarControl.CVariableParam param, string value)
        {
            // Only the first character is stripped: "$Speed" looks up "Speed", and "$$x" looks up
            // "$x".
            if (value.StartsWith("$"))
            {
                param.AssociatedVariable = m_Pool.GetVariable(value.Substring(1));
                if (param.AssociatedVariable == null)
                    throw new ArgumentException("No host variable " + value.Substring(1));
            }
            else
                param.LiteralText = value;
        }

        private void Run(IDvInstruction step, bool wait)
        {
            // Added before the call so stepNumber, the list's new count, is this step's 1-based
            // position: the first run is step 1, the third is step 3. A step whose call throws
            // stays in the list and is saved too.
            m_Steps.Add(step);
            // The host itself goes as the parent object; it is the ISciCallback whose
            // InstructionCompleted fills m_Completions. Locals are used because the device call
            // takes every argument by reference.
            object parent = this;
            int stepNumber = m_Steps.Count;
            m_Device.ExecuteInstruction(ref step, ref stepNumber, ref parent);
            // Without waiting the command returns at once, and its completion waits in the queue
            // for a later wait.
            if (wait)
                WaitForCompletion();
        }

        private void Handoff(Action<object> call, bool wait)
        {
            // Same parent convention as Run, but these calls bypass m_Steps, so they are neither
            // numbered nor saved.
            object parent = this;
            call(parent);
            if (wait)
                WaitForCompletion();
        }

        private IDvInstruction RunMethodStep(string[] words)
        {
            // Command form: run-method APP METHOD NAME:TYPE=VALUE ...; APP, METHOD and each VALUE
            // may be a literal or a "$NAME" binding.
            CExecuteMethodInstr step = (CExecuteMethodInstr)NewStep("Execute Method");
            Fill(step.ParamApplication, words[1]);
            Fill(step.ParamMethod, words[2]);
            foreach (string parameter in words.Skip(3))
            {
                // NAME:TYPE=VALUE
                string[] nameType = parameter.Split('=')[0].Split(':');
                // Everything after the first '=' is the value, so "note:String=a=b" gets "a=b";
                // with no '=' at all IndexOf gives -1 and the whole text becomes the value.
                string value = parameter.Substring(parameter.IndexOf('=') + 1);
                // TYPE is the enum name without its leading "e": "speed:Single=2.5" parses
                // "eSingle". An unknown type makes Enum.Parse throw ArgumentException, which Main
                // prints as an error.
                enumTypeOfParameter type = (enumTypeOfParameter)Enum.Parse(typeof(enumTypeOfParameter), "e" + nameType[1]);
                CMaestroParameter added = step.AddMaestroParameter(nameType[0], type);
                // Each parameter class exposes its value through a differently named param, so the
                // runtime type is tested to reach it; any type other than bool, string or single
                // is cast to the time parameter.
                if (added is CMaestroBoolParameter) Fill(((CMaestroBoolParameter)added).BoolParam, value);
                else if (added is CMaestroStringParameter) Fill(((CMaestroStringParameter)added).StringParam, value);
                else if (added is CMaestroSingleParameter) Fill(((CMaestroSingleParameter)added).SingleParam, value);
                else Fill(((CMaestroTimeParameter)added).TimeParam, value);
            }
            return step;
        }

        private void Save(string file)
        {
            XmlPersistObject writer = new XmlPersistObject();
            // The same object is used through IGPersistObject for the field calls and through its
            // own class for SaveToFile.
            IGPersistObject persist = writer;
            // Written first because Load reads it to know how many "StepN" sections to open.
            persist.SaveIntegerField("NumberOfSteps", m_Steps.Count);
            for (int i = 0; i < m_Steps.Count; i++)
            {
                persist.BeginObjectSave("Step" + (i + 1));
                // The designation is stored inside each section so Load can rebuild the right
                // instruction kind with NewStep before the step reads its own fields.
                persist.SaveStringField("Instruction", m_Steps[i].Designation);
                m_Steps[i].Save(ref persist);
                persist.EndObjectSave("Step" + (i + 1));
            }
            writer.SaveToFile(file);
            Console.WriteLine("  saved " + m_Steps.Count + " steps to " + file);
        }

        private void Load(string file)
        {
            IGPersistObject persist = XmlPersistObject.FromFile(file);
            // Reads the count Save wrote and walks Step1 to StepN in the same 1-based order.
            int count = persist.LoadIntegerField("NumberOfSteps");
            for (int i = 1; i <= count; i++)
            {
                bool found = false;
                persist.BeginObjectLoad("Step" + i, ref found);
                // Read inside the section and before step.Load, since it picks the instruction
                // kind; a designation the device doesn't offer makes NewStep throw and stops the
                // load at that step.
                IDvInstruction step = NewStep(persist.LoadStringField("Instruction"));
                step.Load(ref persist);
                persist.EndObjectLoad("Step" + i);
                Console.WriteLine("  step " + i + ": " + step.Description());
            }
        }

        private void Edit(string designation)
        {
            IDvInstruction step = NewStep(designation);
            // The GUI gets the step by ref and then the pool, both before ShowDialog; the form
            // hides itself on OK or Cancel, which ends ShowDialog while leaving it undisposed, so
            // ChangesHaveBeenCancelled can still be read.
            IDvInstructionGUI gui = m_ControlGUI.NewInstructionGUI(ref step);
            gui.AttachTo(ref step);
            gui.VariablesPoolGUIToUse = m_Pool;
            ((Form)gui).ShowDialog();
            if (gui.ChangesHaveBeenCancelled)
                Console.WriteLine("  cancelled");
            else
            {
                // Only an accepted step is added, so a cancelled edit leaves nothing to save; the
                // accepted step is not run here.
                m_Steps.Add(step);
                Console.WriteLine("  " + step.Description());
            }
            ((Form)gui).Dispose();
        }

        private static void ShowSetup()
        {
            // The using block disposes the window and the setup control inside it once the dialog
            // ends; each "setup" builds a fresh control.
            using (Form window = new Form())
            {
                SetupCalibrationGUI setup = new SetupCalibrationGUI();
                setup.Dock = DockStyle.Fill;
                window.Text = "Setup and Calibration";
                window.Controls.Add(setup);
                window.ShowDialog();
            }
        }

        /// <summary>
        /// The device's part of the deck layout editor, made on first use and hosted in the
        /// editor's window; every notification it raises is printed.
        /// </summary>
        private MaterialHandlingController Deck
        {
            get
            {
                // Created once and reused, so the handlers below are attached only once and every
                // later read returns the same controller and window.
                if (m_Deck != null)
                    return m_Deck;
                m_Deck = new MaterialHandlingController();
                // Takes the device's Designation at first use; a later change to it is not picked
                // up by the controller.
                m_Deck.Designator = m_Device.Designation;
                m_Deck.VariablePool = m_DeckPool;
                m_Deck.MaterialDragDropCompleted += (source, x, y) => Console.WriteLine("  notified: drag and drop complete at " + x + ", " + y);
                m_Deck.MaterialSelectedToDrag += (designator, position, material) => Console.WriteLine("  notified: " + material.Name + " selected at position " + position);
                // When found is true the text in others, with leading commas trimmed, is appended
                // to the message.
                m_Deck.MaterialAdded += (designator, position, material, found, others) => Console.WriteLine("  notified: " + material.Name + " added at position " + position + (found ? "; at that position already" + others.TrimStart(',') : ""));
                m_Deck.MaterialRemoved += (designator, position, material) => Console.WriteLine("  notified: remove " + material.Name + " from position " + position);
                m_Deck.MaterialEdited += (designator, position, material) => Console.WriteLine("  notified: edit " + material.Name + " at position " + position);
                Panel editor = new Panel();
                editor.Dock = DockStyle.Fill;
                editor.Controls.Add((Control)m_Deck.MaterialLayoutUC);
                m_DeckWindow = new Form();
                m_DeckWindow.Text = "Deck layout";
                // The window's client area is sized to the layout control's own size.
                m_DeckWindow.ClientSize = ((Control)m_Deck.MaterialLayoutUC).Size;
                m_DeckWindow.Controls.Add(editor);
                // Closing is cancelled and the window hidden instead, so the same window and
                // editor survive to be shown again by the next "deck" command; a real close would
                // dispose them.
                m_DeckWindow.FormClosing += (sender, e) => { e.Cancel = true; m_DeckWindow.Hide(); };
                return m_Deck;
            }
        }

        private void DeckCommand(string[] words)
        {
            // A local is needed because the controller's calls take the pool by ref as an
            // IVVariablesPool.
            IVVariablesPool layout = m_DeckPool;
            // The second word names the material; "deck" and "deck-list" don't use it, so null
            // there is harmless.
            string name = words.Length > 1 ? words[1] : null;
            switch (words[0])
            {
                case "deck-add":
                    // Form: deck-add NAME CONSUMABLE POSITION; the consumable ID must already be
                    // in the database, for example through "consumable-add".
                    clsConsumable consumable = ConsumablesDBServer.getInstance().getConsumable(words[2]);
                    if (consumable == null)
                        throw new ArgumentException("No consumable " + words[2]);
                    string layoutName = "Deck";
                    // Invariant culture so "2.5" parses the same whatever the machine's decimal
                    // separator.
                    float position = float.Parse(words[3], CultureInfo.InvariantCulture);
                    IDvMaterial material = new Material(name, "", consumable);
                    Deck.AddOrMoveMaterialInLayout(ref layout, ref layoutName, ref position, ref material);
                    break;
                case "deck-list":
                    Deck.UpdateAllPositions();
                    foreach (Material placed in Deck.MaterialsPlacedInLayout)
                        Console.WriteLine("  " + placed.Name + ": " + placed.Position + " (" + placed.Consumable.ConsumableName + ")");
                    break;
                case "deck-where":
                    Console.WriteLine("  " + name + " is at position " + Deck.getLogicalPositionForMaterialInPool(ref layout, ref name));
                    break;
                case "deck-drop":
                    // Form: deck-drop NAME X Y; HitLocation takes the coordinates by ref, so the
                    // printed x and y are the values after that call.
                    float x = float.Parse(words[2], CultureInfo.InvariantCulture), y = float.Parse(words[3], CultureInfo.InvariantCulture);
                    bool onDeck = Deck.HitLocation(ref x, ref y);
                    Console.WriteLine("  " + x + ", " + y + (onDeck ? " is on the deck" : " is off the deck"));
                    // The material must already be placed: its deck element variable in m_DeckPool
                    // supplies the consumable for the dropped material.
                    IVDeckElementVariable placedVariable = m_DeckPool.GetVariable(name) as IVDeckElementVariable;
                    if (placedVariable == null)
                        throw new ArgumentException(name + " is not on the deck");
                    IDvMaterial dropped = new Material(name, "", placedVariable.Value.Consumable);
                    Deck.DragDropMaterial(ref x, ref y, ref dropped);
                    break;
                case "deck":
                    IDvSetupCalibration setup = new CSetupCalibration();
                    // Reading Deck here also creates m_DeckWindow, which the ShowDialog below
                    // depends on; the dialog ends when its close handler hides it.
                    Deck.Setup(ref setup);
                    Deck.UpdateAllPositions();
                    m_DeckWindow.ShowDialog();
                    break;
            }
        }

        private static string Describe(clsConsumable consumable)
        {
            return consumable.ConsumableID + ": " + consumable.ConsumableName + ", " + consumable.Category + ", density " + consumable.Density;
        }

        /// <summary>Carries out one command; false on quit.</summary>
        private bool Execute(string line)
        {
            // A trailing " &" turns waiting off: "load-app $App &" runs "load-app $App" and
            // returns without taking a completion. Only commands that go through Run or Handoff
            // use the flag.
            bool wait = !line.EndsWith(" &");
            if (!wait)
                line = line.Substring(0, line.Length - 2).Trim();
            // Empty entries are dropped, so several spaces between words count as one.
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // rest keeps everything after the first space with its inner spacing, for arguments
            // that may contain spaces: "save my steps.xml" saves to "my steps.xml".
            string rest = words.Length > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : string.Empty;
            IDvInstruction step;
            switch (words[0])
            {
                case "quit":
                    return false;
                case "var":
                    // The value is rest minus the name: "var Greeting hello  world" adds Greeting
                    // = "hello  world", and "var X" alone gives an empty value.
                    m_Pool.AddVariable(new Variable(words[1], words.Length > 2 ? rest.Substring(words[1].Length).Trim() : string.Empty));
                    break;
                case "show":
                    Show(words[1]);
                    break;
                case "load-app":
                    step = NewStep("Load Application");
                    // The application argument may be a literal or a "$NAME" binding.
                    Fill(((CLoadApplicationInstr)step).ParamApplication, words[1]);
                    Run(step, wait);
                    break;
                case "unload-app":
                    Run(NewStep("Unload Application"), wait);
                    break;
                case "load-worklist":
                    step = NewStep("Load Worklist");
                    Fill(((CLoadWorklistInstr)step).ParamWorklist, words[1]);
                    Run(step, wait);
                    break;
                case "run-worklist":
                    step = NewStep("Execute Worklist");
                    Fill(((CExecuteWorklistInstr)step).ParamWorklist, words[1]);
                    Run(step, wait);
                    break;
                case "log-file":
                    step = NewStep("Get Most Recent Log Filename");
                    // The "$" is added here, so the argument names a host variable that must
                    // already exist and receives the log filename. Show reads it right after Run,
                    // which with " &" may be before the step completes.
                    Fill(((CGetMostRecentLogFilenameInstr)step).ParamLogFilename, "$" + words[1]);
                    Run(step, wait);
                    Show(words[1]);
                    break;
                case "get-var":
                    step = NewStep("Get Maestro Var Value");
                    Fill(((CGetMaestroVariableValueInstr)step).ParamName, words[1]);
                    // Likewise words[2] names the host variable that receives the value, while
                    // words[1] may be a literal or a binding.
                    Fill(((CGetMaestroVariableValueInstr)step).ParamValue, "$" + words[2]);
                    Run(step, wait);
                    Show(words[2]);
                    break;
                case "set-var":
                    step = NewStep("Set Maestro Var Value");
                    Fill(((CSetMaestroVariableValueInstr)step).ParamName, words[1]);
                    // Unlike get-var, the value is passed as given, so it may be a literal or
                    // "$NAME".
                    Fill(((CSetMaestroVariableValueInstr)step).ParamValue, words[2]);
                    Run(step, wait);
                    break;
                case "run-method":
                    Run(RunMethodStep(words), wait);
                    break;
                case "pre-pick":
                    // All pick and place commands use fixed arguments, "run", "Plate" and blank
                    // strings, plus the number 1 for pick and place themselves, and go through
                    // Handoff rather than Run.
                    Handoff(p => m_Device.PrePick("run", "Plate", "", "", "", "", "", "", ref p), wait);
                    break;
                case "pick":
                    Handoff(p => m_Device.Pick(1, "run", "Plate", "", "", "", "", "", "", ref p), wait);
                    break;
                case "post-pick":
                    Handoff(p => m_Device.PostPick("run", "Plate", "", "", "", "", "", "", ref p), wait);
                    break;
                case "pre-place":
                    Handoff(p => m_Device.PrePlace("run", "Plate", "", "", "", "", "", "", ref p), wait);
                    break;
                case "place":
                    Handoff(p => m_Device.Place(1, "run", "Plate", "", "", "", "", "", "", ref p), wait);
                    break;
                case "post-place":
                    Handoff(p => m_Device.PostPlace("run", "Plate", "", "", "", "", "", "", ref p), wait);
                    break;
                case "start-app":
                    // rest is passed whole, so the argument may contain spaces.
                    Handoff(p => m_Device.StartOfApplication(rest, ref p), wait);
                    break;
                case "end-app":
                    Handoff(p => m_Device.EndOfApplication(rest, ref p), wait);
                    break;
                case "transfer":
                    bool transportIsPrimary = false;
                    int transportSteps = 0, locationSteps = 0;
                    // Only the pick phase for "Plate" is queried; the three results come back
                    // through the ref arguments.
                    m_Device.GetTransferCharacteristics(MovementPhase.MOVEMENT_PICK, "Plate", "", ref transportIsPrimary, ref transportSteps, ref locationSteps);
                    Console.WriteLine("  transport is primary: " + transportIsPrimary + ", transport steps: " + transportSteps + ", location steps: " + locationSteps);
                    break;
                case "location":
                    string physical = null, additional = null;
                    // words[1] is parsed with invariant culture as the location number; the place
                    // phase for "Plate" is queried.
                    m_Device.GetLocationAccessInfo("run", int.Parse(words[1], CultureInfo.InvariantCulture), MovementPhase.MOVEMENT_PLACE, "Plate", "", ref physical, ref additional);
                    Console.WriteLine("  " + physical + " (" + additional + ")");
                    break;
                case "window":
                    // Only the exact word "on" shows the window; anything else hides it. The
                    // printed value is read back from the device.
                    m_Device.GUIMainWindowVisible = words[1] == "on";
                    Console.WriteLine("  main window visible: " + m_Device.GUIMainWindowVisible);
                    break;
                case "abort":
                    // Nothing is awaited here; any completion that follows stays queued for the
                    // next wait.
                    m_Device.Abort();
                    Console.WriteLine("  aborted");
                    break;
                case "wait":
                    WaitForCompletion();
                    break;
                case "save":
                    // rest is the whole path, so file names may contain spaces.
                    Save(rest);
                    break;
                case "load":
                    Load(rest);
                    break;
                case "edit":
                    Edit(rest);
                    break;
                case "setup":
                    ShowSetup();
                    break;
                case "deck-add":
                case "deck-list":
                case "deck-where":
                case "deck-drop":
                case "deck":
                    DeckCommand(words);
                    break;
                case "consumable-add":
                    // Form: consumable-add ID NAME CATEGORY DENSITY, each a single word; the
                    // density is stored as the text given.
                    ConsumablesDBServer.getInstance().addConsumable(new clsConsumable { ConsumableID = words[1], ConsumableName = words[2], Category = words[3], Density = words[4] });
                    Console.WriteLine("  added " + words[1]);
                    break;
                case "consumables":
                    foreach (clsConsumable consumable in ConsumablesDBServer.getInstance().getAllConsumables())
                        Console.WriteLine("  " + Describe(consumable));
                    break;
                case "consumable":
                    clsConsumable found = ConsumablesDBServer.getInstance().getConsumable(words[1]);
                    Console.WriteLine("  " + (found == null ? words[1] + " is not in the database" : Describe(found)));
                    break;
                case "consumable-known":
                    Console.WriteLine("  " + words[1] + (ConsumablesDBServer.getInstance().consumableInDatabase(words[1]) ? " was" : " was not") + " in the database when it was loaded");
                    break;
                default:
                    Console.WriteLine("  unknown command: " + words[0]);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Windows Forms dialogs shown by edit, setup and deck need the main thread in a
        /// single-threaded apartment.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            // Must be set before any window is created, or Windows Forms throws. Exceptions raised
            // in a window's message loop then reach ThreadException and are printed instead of
            // ending the process.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (sender, e) => Console.WriteLine("  error: " + e.Exception.Message);
            string hostMachine = "localhost", designation = null;
            bool simulate = false;
            // An option that takes a value consumes the next argument through ++i; any unknown
            // argument prints usage and exits with 2.
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--host": hostMachine = args[++i]; break;
                    case "--designation": designation = args[++i]; break;
                    case "--simulate": simulate = true; break;
                    // Sets the consumables database path before any command can look up a
                    // consumable.
                    case "--consumables": clsConsumablesAPI.DatabasePath = args[++i]; break;
                    default:
                        Console.Error.WriteLine("usage: HostExample.exe [--host NAME] [--designation NAME] [--simulate] [--consumables FILE] < commands");
                        return 2;
                }
            }

            Host host = new Host();
            // The device is configured before Startup: host machine, an optional designation that
            // otherwise keeps the device's own, and simulation mode.
            host.m_Device = new CDeviceControl();
            host.m_Device.HostMachine = hostMachine;
            if (designation != null)
                host.m_Device.Designation = designation;
            if (simulate)
                host.m_Device.OperationalMode = enumOperationalMode.OPMODE_SIMULATION;
            host.m_ControlGUI = new ControlGUI();
            // Tying ControlGUI to the device lets Edit ask it for instruction GUIs.
            host.m_ControlGUI.DeviceControl = host.m_Device;

            // Startup gets a fresh setup object by ref. If Startup or Initialize throws, the
            // program exits with 1 before the command loop, and Shutdown is not called.
            IDvSetupCalibration setup = new CSetupCalibration();
            try
            {
                host.m_Device.Startup(ref setup);
                host.m_Device.Initialize();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("error: " + e.Message);
                return 1;
            }
            Console.WriteLine("Started " + host.m_Device.Designation + " on " + hostMachine + (simulate ? " (simulation)" : "") + ", state " + host.m_Device.State);
            try
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    line = line.Trim();
                    // Blank lines and lines starting with "#" are skipped, so command files can
                    // carry comments.
                    if (line.Length == 0 || line.StartsWith("#"))
                        continue;
                    // Each command is echoed so the output stays readable when input comes from a
                    // file.
                    Console.WriteLine("> " + line);
                    // The per-line catch keeps one bad command, such as a missing word or an
                    // unknown instruction, from ending the session.
                    try
                    {
                        if (!host.Execute(line))
                            break;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("  error: " + e.Message);
                    }
                }
            }
            finally
            {
                // Runs after "quit", at end of input, or when an exception escapes the loop, so
                // the device is shut down whenever the loop was entered.
                host.m_Device.Shutdown();
                Console.WriteLine("Shut down.");
            }
            return 0;
        }
    }
}
