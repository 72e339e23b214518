using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using CaliperLifeSciences.iLinkPro.BaseDCC;
using CaliperLifeSciences.Shared.DCCInterfaces;
using CaliperLifeSciences.Shared.GeneralInterfaces;
using Xunit;

namespace MaestroDCC.Tests
{
    /// <summary>Runs the instrument stand-in for the tests, with the applications under data/apps.</summary>
    public class InstrumentFixture : IDisposable
    {
        private readonly Process m_Instrument;
        public readonly string LogsFolder = Path.Combine(Path.GetTempPath(), "maestro-runs-" + Guid.NewGuid().ToString("N"));

        public InstrumentFixture()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            // The paths are quoted so that folders containing spaces stay single arguments.
            ProcessStartInfo start = new ProcessStartInfo("mono",
                "\"" + Path.Combine(folder, "InstrumentStandIn.exe") + "\" --apps \"" + Path.Combine(folder, "data", "apps") + "\" --logs \"" + LogsFolder + "\"");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            m_Instrument = Process.Start(start);
            // Construction blocks until the first output line arrives. A null line means the
            // output closed before any readiness line came. On failure, Dispose kills the process
            // and removes the folder before the exception is thrown.
            string line = m_Instrument.StandardOutput.ReadLine();
            if (line == null || !line.Contains("serving"))
            {
                Dispose();
                throw new InvalidOperationException("The instrument stand-in did not start: " + line);
            }
            new System.Threading.Thread(() => { while (m_Instrument.StandardOutput.ReadLine() != null) { } }) { IsBackground = true }.Start();
        }

        public bool InstrumentRunning
        {
            get { return !m_Instrument.HasExited; }
        }

        public void Dispose()
        {
            if (!m_Instrument.HasExited)
                m_Instrument.Kill();
            if (Directory.Exists(LogsFolder))
                Directory.Delete(LogsFolder, true);
        }
    }

    /// <summary>
    /// Test classes marked with Collection("Instrument") share one InstrumentFixture instance.
    /// </summary>
    [CollectionDefinition("Instrument")]
    public class InstrumentCollection : ICollectionFixture<InstrumentFixture>
    {
    }

    /// <summary>The parent of a device control: keeps each completion it is told of.</summary>
    public class RecordingParent : ISciCallback
    {
        public class Completion
        {
            public int Status, Code;
            public string Text;
        }

        /// <summary>
        /// BlockingCollection allows completions to be added from any thread while a test waits in
        /// Next.
        /// </summary>
        private readonly BlockingCollection<Completion> m_Completions = new BlockingCollection<Completion>();

        public void InstructionCompleted(int status, int errorCode, string description)
        {
            m_Completions.Add(new Completion { Status = status, Code = errorCode, Text = description });
        }

        /// <summary>The next completion, or null if none comes within the time.</summary>
        public Completion Next(int milliseconds = 10000)
        {
            Completion completion;
            // By default the wait lasts 10000 ms. On timeout, null is returned and no exception is
            // raised.
            return m_Completions.TryTake(out completion, milliseconds) ? completion : null;
        }

        public static CDeviceControl StartDevice()
        {
            // The device is set to localhost, then started with a new setup, then initialized, in
            // that order.
            CDeviceControl device = new CDeviceControl();
            device.HostMachine = "localhost";
            IDvSetupCalibration setup = new CSetupCalibration();
            device.Startup(ref setup);
            device.Initialize();
            return device;
        }

        /// <summary>
        /// The instruction runs as step 1 with this recorder as its parent. The completion returned
        /// is simply the next one queued, so one left unread by an earlier run would be returned
        /// first.
        /// </summary>
        public Completion Run(CDeviceControl device, IDvInstruction instruction)
        {
            object parent = this;
            int step = 1;
            device.ExecuteInstruction(ref instruction, ref step, ref parent);
            return Next();
        }

        public static void AssertOk(Completion completion)
        {
            Assert.NotNull(completion);
            // The completion text becomes the failure message.
            Assert.True(completion.Status == CBaseDeviceControl.PARENT_OK_STATUS, completion.Text);
        }

        public static void AssertError(Completion completion)
        {
            Assert.NotNull(completion);
            Assert.Equal(CBaseDeviceControl.PARENT_ERROR_STATUS, completion.Status);
            // An error also has to carry a nonzero error code.
            Assert.NotEqual(0, completion.Code);
        }
    }
}
