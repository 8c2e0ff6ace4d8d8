using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using lordaNor.Forms;
using Xunit;

namespace lordaNor.Tests.Export
{
    /// <summary>
    /// Runs a program made in a test from a window, the way the main window does after its licence
    /// check (WyMainFormBase.Start), pumping the window's messages with bounded waits.
    /// </summary>
    internal sealed class ProgramRun : WyMainFormBase
    {
        public ProgramRun()
        {
            ShowInTaskbar = false;
            Show();
        }

        protected override void SearchStarted() { }

        protected override void searchDone() { }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "lordaNorTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            WyFilePath.ProjectDirectory = folder;
            return folder;
        }

        public static WyProgram NewProgram()
        {
            return new WyProject(WyProject.CreationParameter.DummyProject).Programs[0];
        }

        public static bool Pump(Func<bool> until, int timeoutMs = 10000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!until())
            {
                if (watch.ElapsedMilliseconds > timeoutMs) return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>
        /// Starts the program, lets it run for the given time (or until it stops by itself) and
        /// closes it.
        /// </summary>
        public void Run(WyProgram program, int runMs, Func<bool> done = null)
        {
            Assert.True(Start(program, false));
            Assert.True(Pump(() => program.ProgramState == WyProgramState.Running), "program did not start");
            Pump(() => (done != null && done()) || program.ProgramState != WyProgramState.Running, runMs);
            Terminate();
            Assert.Equal(WyProgramState.Terminated, program.ProgramState);
        }
    }
}
