using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using lordaNor.Forms;
using lordaNor.WyBus;
using Xunit;

namespace lordaNor.Tests.Devices
{
    /// <summary>
    /// The tests of this folder share the bus's ini file, so they run one after the other.
    /// </summary>
    [CollectionDefinition(Name)]
    public class BusCollection
    {
        public const string Name = "WyBus ini";
    }

    /// <summary>
    /// Writes the bus's ini file where the program's WyDal has the bus read it (the folder it is built
    /// from: CommonApplicationData, then lordaNor.exe's company and product) and puts back what was
    /// there before. The bus reads a changed file again at its next device search.
    /// </summary>
    internal sealed class BusIni : IDisposable
    {
        private readonly string _before;

        public BusIni(string devices)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            _before = File.Exists(FilePath) ? File.ReadAllText(FilePath) : null;
            // a line of its own makes each test's file differ from the one the bus holds
            File.WriteAllText(FilePath, "; test " + Guid.NewGuid().ToString("N") + Environment.NewLine + devices);
        }

        public static string FilePath
        {
            get
            {
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(typeof(WyDal).Assembly.Location);
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                    info.CompanyName ?? "", info.ProductName ?? "", "config", "wyBus.ini");
            }
        }

        public void Dispose()
        {
            if (_before == null)
            {
                File.Delete(FilePath);
            }
            else
            {
                File.WriteAllText(FilePath, _before);
            }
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
        /// Searches the devices with these URLs, as a project does when it is loaded.
        /// </summary>
        public static void SearchKnown(params string[] urls)
        {
            Assert.True(Pump(() => !WyDal.Instance.SearchInProgress), "an earlier search did not end");
            WyDal.Instance.searchDevicesAsync(new List<string>(urls), null);
            Assert.True(Pump(() => !WyDal.Instance.SearchInProgress), "the search did not end");
        }

        public static T Find<T>(Control form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }
    }

    /// <summary>
    /// Runs a program from a window, the way the main window does after its licence check.
    /// </summary>
    internal sealed class DeviceRun : WyMainFormBase
    {
        public DeviceRun()
        {
            ShowInTaskbar = false;
            Show();
        }

        protected override void SearchStarted() { }

        protected override void searchDone() { }

        public void Run(WyProgram program, int runMs)
        {
            Assert.True(Start(program, false));
            Assert.True(BusIni.Pump(() => program.ProgramState == WyProgramState.Running), "program did not start");
            BusIni.Pump(() => false, runMs);
            Terminate();
        }
    }
}
