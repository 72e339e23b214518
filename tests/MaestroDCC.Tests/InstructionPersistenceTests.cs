/*
 * Checks that Maestro instructions survive a round trip through XmlPersistObject. Each configured
 * instruction is saved under a Step1 object, written to a temporary file and read back. It is then
 * loaded into a fresh instance of the same type and compared with CompareTo and Description.
 * ConfiguredInstructions gives the theory one builder per instruction type, and each builder binds
 * parameters to the PlateName variable of the pool it is handed. Two further tests check that
 * CompareTo notices a changed parameter value, and that a file using the older Sciclone element
 * names still loads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CaliperLifeSciences.iLinkPro.Variables;
using CaliperLifeSciences.Maestro.MaestroRemotingInterfaces;
using CaliperLifeSciences.Shared.DCCInterfaces;
using CaliperLifeSciences.Shared.GeneralInterfaces;
using Xunit;

namespace MaestroDCC.Tests
{
    /// <summary>Method files: each instruction saved through the XML persist object and read back.</summary>
    public class InstructionPersistenceTests
    {
        /// <summary>
        /// The pool holds a single variable, PlateName, set to P1. Every binding in these tests
        /// points at it, and the loading side resolves bindings by looking up that same name in its
        /// pool.
        /// </summary>
        private static VariablePool NewPool()
        {
            VariablePool pool = new VariablePool();
            pool.AddVariable(new Variable("PlateName", "P1"));
            return pool;
        }

        /// <summary>
        /// Sets a literal application and method, then adds one Maestro parameter of each of four
        /// types. The bool is true, the string is bound to PlateName, the single is 12.5 and the
        /// time is 90, so both literal values and variable bindings go through the save.
        /// </summary>
        private static IDvInstruction ConfiguredExecuteMethod(VariablePool pool)
        {
            CExecuteMethodInstr i = new CExecuteMethodInstr("Maestro") { VariablesPoolToUse = pool };
            i.ParamApplication.IVStringVariable_Value = "App1";
            i.ParamMethod.IVStringVariable_Value = "Dispense";
            ((CMaestroBoolParameter)i.AddMaestroParameter("Mix", enumTypeOfParameter.eBool)).BoolParam.IVBooleanVariable_Value = true;
            ((CMaestroStringParameter)i.AddMaestroParameter("Plate", enumTypeOfParameter.eString)).StringParam.AssociatedVariable = pool.GetVariable("PlateName");
            ((CMaestroSingleParameter)i.AddMaestroParameter("Volume", enumTypeOfParameter.eSingle)).SingleParam.IVSingleVariable_Value = 12.5f;
            ((CMaestroTimeParameter)i.AddMaestroParameter("Wait", enumTypeOfParameter.eTime)).TimeParam.IVLongVariable_Value = 90;
            return i;
        }

        /// <summary>
        /// Builders are yielded rather than finished instructions, so each theory case builds its
        /// instruction against the pool created in that case. The get and set variable steps cover
        /// both directions: one has a literal name and a bound value, the other a bound name and a
        /// literal value.
        /// </summary>
        public static IEnumerable<object[]> ConfiguredInstructions()
        {
            Func<VariablePool, IDvInstruction>[] builders =
            {
                ConfiguredExecuteMethod,
                pool => { var i = new CLoadApplicationInstr("Maestro"); i.ParamApplication.AssociatedVariable = pool.GetVariable("PlateName"); return i; },
                pool => new CUnloadApplicationInstr("Maestro"),
                pool => { var i = new CLoadWorklistInstr("Maestro"); i.ParamWorklist.AssociatedVariable = pool.GetVariable("PlateName"); return i; },
                pool => { var i = new CExecuteWorklistInstr("Maestro"); i.ParamWorklist.AssociatedVariable = pool.GetVariable("PlateName"); return i; },
                pool => { var i = new CGetMostRecentLogFilenameInstr("Maestro"); i.ParamLogFilename.AssociatedVariable = pool.GetVariable("PlateName"); return i; },
                pool =>
                {
                    var i = new CGetMaestroVariableValueInstr("Maestro");
                    i.ParamName.IVStringVariable_Value = "Counter";
                    i.ParamValue.AssociatedVariable = pool.GetVariable("PlateName");
                    return i;
                },
                pool =>
                {
                    var i = new CSetMaestroVariableValueInstr("Maestro");
                    i.ParamName.AssociatedVariable = pool.GetVariable("PlateName");
                    i.ParamValue.IVStringVariable_Value = "42";
                    return i;
                },
            };
            foreach (var build in builders)
                yield return new object[] { build };
        }

        private static IGPersistObject SaveAndReopen(IDvInstruction instruction)
        {
            string path = Path.GetTempFileName();
            XmlPersistObject writer = new XmlPersistObject();
            // Save takes its argument by ref as IGPersistObject, and a ref argument must be a
            // variable of exactly that type, so the writer is reached through an interface-typed
            // local.
            IGPersistObject persist = writer;
            persist.BeginObjectSave("Step1");
            instruction.Save(ref persist);
            persist.EndObjectSave("Step1");
            writer.SaveToFile(path);

            // The temporary file is deleted as soon as FromFile returns, and the reader is used
            // after that. BeginObjectLoad leaves the reader inside Step1, so the caller's Load
            // reads the instruction's own fields.
            IGPersistObject reader = XmlPersistObject.FromFile(path);
            File.Delete(path);
            bool found = false;
            reader.BeginObjectLoad("Step1", ref found);
            Assert.True(found);
            return reader;
        }

        [Theory]
        [MemberData(nameof(ConfiguredInstructions))]
        public void SavedInstructionLoadsIntoNewInstanceEqual(Func<VariablePool, IDvInstruction> build)
        {
            VariablePool pool = NewPool();
            IDvInstruction original = build(pool);
            IGPersistObject reader = SaveAndReopen(original);

            // CreateInstance picks the constructor that takes one string. The pool is set before
            // Load so that bound variable names resolve.
            IDvInstruction loaded = (IDvInstruction)Activator.CreateInstance(original.GetType(), "Maestro");
            loaded.VariablesPoolToUse = pool;
            loaded.Load(ref reader);

            // CompareTo takes its argument by ref as IDvInstruction, which is why original is
            // declared with that type.
            Assert.True(loaded.CompareTo(ref original));
            Assert.Equal(original.Description(), loaded.Description());
        }

        [Fact]
        public void ChangedParameterValueMakesInstructionsDiffer()
        {
            VariablePool pool = NewPool();
            CExecuteMethodInstr original = (CExecuteMethodInstr)ConfiguredExecuteMethod(pool);
            // A copy made by NewInstance first compares equal. Changing only the copy's Volume
            // from 12.5 to 13 must then make CompareTo return false.
            CExecuteMethodInstr copy = (CExecuteMethodInstr)original.NewInstance();
            IDvInstruction other = copy;
            Assert.True(original.CompareTo(ref other));

            ((CMaestroSingleParameter)copy.GetMatchingParameter("Volume", enumTypeOfParameter.eSingle)).SingleParam.IVSingleVariable_Value = 13f;
            Assert.False(original.CompareTo(ref other));
        }

        [Fact]
        public void MethodFileWithOlderScicloneTagsLoads()
        {
            string path = Path.GetTempFileName();
            // Legacy layout: the Application element holds the literal OldApp with an empty
            // Variable, and the Method element is bound to PlateName with an empty Value.
            // NumberParams is 1 and the parameter types are written as the enum's integer value.
            File.WriteAllText(path,
                "<MethodFile><Step1><ScicloneExecuteMethod>" +
                "<Application><Variable /><Value>OldApp</Value></Application>" +
                "<Method><Variable>PlateName</Variable><Value /></Method>" +
                "<ScicloneMethodParams><NumberParams>1</NumberParams><ScicloneParam1><ParamType>" + (int)enumTypeOfParameter.eSingle + "</ParamType>" +
                "<SingleParam><ScicloneParameter><ParameterName>Volume</ParameterName><ParameterType>" + (int)enumTypeOfParameter.eSingle + "</ParameterType></ScicloneParameter>" +
                "<Variable /><Value>7.5</Value></SingleParam></ScicloneParam1></ScicloneMethodParams>" +
                "</ScicloneExecuteMethod></Step1></MethodFile>");
            IGPersistObject reader = XmlPersistObject.FromFile(path);
            File.Delete(path);
            bool found = false;
            reader.BeginObjectLoad("Step1", ref found);

            CExecuteMethodInstr loaded = new CExecuteMethodInstr("Maestro") { VariablesPoolToUse = NewPool() };
            loaded.Load(ref reader);

            // The bound method appears as Var=PlateName, and the single parameter reads 7.5 from
            // its Value element.
            Assert.Equal("Execute Method.OldApp.Var=PlateName", loaded.Description());
            CMaestroSingleParameter volume = (CMaestroSingleParameter)loaded.GetMatchingParameter("Volume", enumTypeOfParameter.eSingle);
            Assert.Equal(7.5f, volume.SingleParam.IVSingleVariable_Value);
        }
    }
}
