/*
 * Drives the instruction editor dialogs the way the control GUI creates them, pressing OK and
 * Cancel with PerformClick and then checking the dialog's visibility and the instruction's stored
 * values. Open builds and shows a dialog for a given instruction and variable pool, and Find
 * reaches named controls anywhere in that dialog. A dialog still visible after OK means the click
 * was refused, and a hidden one means the edits were accepted. Each test disposes every dialog it
 * opens.
 */
using System.Windows.Forms;
using CaliperLifeSciences.iLinkPro.BaseDCC;
using CaliperLifeSciences.iLinkPro.Variables;
using CaliperLifeSciences.Shared.CommonVarControl;
using CaliperLifeSciences.Shared.DCCInterfaces;
using Xunit;

// Forms and the process-wide remoting channel are not shared between threads.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MaestroDCC.Tests
{
    /// <summary>The editor dialogs as the control GUI hands them out: OK checks the required fields.</summary>
    public class EditorFormTests
    {
        /// <summary>
        /// The control GUI is given a new CDeviceControl before it creates the editor. The result
        /// is cast to FBaseInstructionGUIWithVariables, so an editor of another type throws
        /// InvalidCastException. The dialog is attached and given its pool before Show.
        /// </summary>
        private static FBaseInstructionGUIWithVariables Open(IDvInstruction instruction, VariablePool pool)
        {
            ControlGUI controlGUI = new ControlGUI();
            controlGUI.DeviceControl = new CDeviceControl();
            FBaseInstructionGUIWithVariables gui = (FBaseInstructionGUIWithVariables)controlGUI.NewInstructionGUI(ref instruction);
            gui.AttachTo(ref instruction);
            gui.VariablesPoolGUIToUse = pool;
            gui.Show();
            return gui;
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            // The search covers nested containers because of the true argument, and the first
            // match is taken. A name that matches nothing throws IndexOutOfRangeException, and a
            // control of another type throws InvalidCastException.
            return (T)form.Controls.Find(name, true)[0];
        }

        [Fact]
        public void LoadApplicationOkNeedsAnApplicationAndStoresIt()
        {
            CLoadApplicationInstr instruction = new CLoadApplicationInstr("Maestro");
            FBaseInstructionGUIWithVariables gui = Open(instruction, new VariablePool());

            // With the application left empty, OK is refused and the dialog stays open.
            Find<Button>(gui, "buttonOK").PerformClick();
            Assert.True(gui.Visible);

            Find<StringVarGUI>(gui, "ParamStringVarGUI").Value = "App1";
            Find<Button>(gui, "buttonOK").PerformClick();
            Assert.False(gui.Visible);
            Assert.False(gui.ChangesHaveBeenCancelled);
            Assert.Equal("App1", instruction.ParamApplication.IVStringVariable_Value);
            // The accepted name also lands in a static field shared by every
            // CLoadApplicationInstr, so the next line clears it to keep it out of later tests.
            Assert.Equal("App1", CLoadApplicationInstr.MaestroApplicationName);
            CLoadApplicationInstr.MaestroApplicationName = string.Empty;
            gui.Dispose();
        }

        [Fact]
        public void LogFilenameOkNeedsABoundVariable()
        {
            VariablePool pool = new VariablePool();
            pool.AddVariable(new Variable("LogFile", ""));
            CGetMostRecentLogFilenameInstr unbound = new CGetMostRecentLogFilenameInstr("Maestro");
            // The pool holds LogFile, but this instruction's parameter has no variable bound and
            // only a typed literal, so OK is refused.
            FBaseInstructionGUIWithVariables gui = Open(unbound, pool);
            Find<StringVarGUI>(gui, "ParamStringVarGUI").Value = "literal.log";
            Find<Button>(gui, "buttonOK").PerformClick();
            Assert.True(gui.Visible);
            gui.Dispose();

            CGetMostRecentLogFilenameInstr bound = new CGetMostRecentLogFilenameInstr("Maestro");
            // The variable is bound before the dialog opens, so OK is accepted without typing
            // anything, and Description shows the binding as Var=LogFile.
            bound.ParamLogFilename.AssociatedVariable = pool.GetVariable("LogFile");
            gui = Open(bound, pool);
            Find<Button>(gui, "buttonOK").PerformClick();
            Assert.False(gui.Visible);
            Assert.Equal("Get Most Recent Log Filename.Var=LogFile", bound.Description());
            gui.Dispose();
        }

        [Fact]
        public void ExecuteMethodOkNeedsApplicationAndMethodAndCancelKeepsTheStep()
        {
            CExecuteMethodInstr instruction = new CExecuteMethodInstr("Maestro");
            FBaseInstructionGUIWithVariables gui = Open(instruction, new VariablePool());
            Find<StringVarGUI>(gui, "ApplicationStringVarGUI").Value = "App1";
            Find<Button>(gui, "buttonOK").PerformClick();
            Assert.True(gui.Visible);

            // Cancel marks the dialog as cancelled, and the App1 typed earlier is not written
            // back, so the application stays empty.
            Find<Button>(gui, "buttonCancel").PerformClick();
            Assert.True(gui.ChangesHaveBeenCancelled);
            Assert.Equal("", instruction.ParamApplication.IVStringVariable_Value);
            gui.Dispose();

            // The same instruction is reopened. With both application and method filled in, OK is
            // accepted, and Description joins the step name, application and method with dots.
            gui = Open(instruction, new VariablePool());
            Find<StringVarGUI>(gui, "ApplicationStringVarGUI").Value = "App1";
            Find<StringVarGUI>(gui, "MethodStringVarGUI").Value = "Dispense";
            Find<Button>(gui, "buttonOK").PerformClick();
            Assert.False(gui.Visible);
            Assert.Equal("Execute Method.App1.Dispense", instruction.Description());
            gui.Dispose();
        }
    }
}
