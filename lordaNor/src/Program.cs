/*
 * Entry point that reads the command-line switches and either prints version or help text to the
 * parent console or starts the main window or the stand-alone chart window. Before that, it
 * creates the projects folder, moving projects in from older locations, and a shortcut to it. The
 * main window runs in a loop that rebuilds it whenever it asks for a restart on close. The data
 * layer is shut down once the UI has ended.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using lordaNor.Forms.CalsariaChart;
// ReSharper disable LocalizableElement

namespace lordaNor
{
    static class Program
    {
        public static CultureInfo DefaultCulture { get; private set; }

        [DllImport("user32.dll")]
        static extern bool SetProcessDPIAware();
        [DllImport("kernel32.dll")]
        static extern bool AttachConsole(int dwProcessId);

        [STAThread]
        static void Main(string[] args)
        {
            AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionHandler;

            // Stored before any setting is read, so it holds the culture the process started with.
            DefaultCulture = Application.CurrentCulture;

            PerformStartupFolderCheck();

            // A Windows Forms process has no console of its own; attaching lets the version and
            // help text below appear in the terminal that started it.
            AttachConsole(-1); // ATTACH_PARENT_PROCESS

            var commandLineHelp = new HelpCommandLineArgument();
            var commandLineProject = new ProjectCommandLineArgument();
            var commandLineVsdb = new VsdbCommandLineArgument();
            var commandLineCalsariaChart = new CalsariaChartCommandLineArgument();
            var commandLineAutoStart = new AutoStartCommandLineArgument();
            var commandLineVersion = new VersionCommandLineArgument();

            // Version wins over help, and both print and return without showing any window or
            // calling WyDal.Quit.
            if (commandLineVersion.HasMatches)
            {
                System.Console.WriteLine();
                System.Console.WriteLine("lordaNor Version " + WyConst.ApplicationVersion);
            }
            else if (commandLineHelp.HasMatches)
            {
                Calsaria.Support.CommandLineArgument.DescriptionPrintOffset = 20;
                System.Console.WriteLine();
                System.Console.WriteLine("lordaNor command line arguments");
                System.Console.WriteLine("=================================");
                commandLineHelp.PrintInfo();
                commandLineProject.PrintInfo();
                commandLineVsdb.PrintInfo();
                commandLineCalsariaChart.PrintInfo();
                commandLineAutoStart.PrintInfo();
                commandLineVersion.PrintInfo();
            }
            else
            {
                CultureInfo preferedCulture = WyDynamSettings.PreferedCultureInfo;

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                // DPI awareness is requested only on OS major versions above 5.
                if (Environment.OSVersion.Version.Major > 5)
                    SetProcessDPIAware();

                if (commandLineCalsariaChart.HasMatches)
                {
                    LaunchCalsariaChart(commandLineCalsariaChart, commandLineAutoStart);
                }
                else
                {
                    LaunchLordaNor(commandLineProject, commandLineVsdb, commandLineAutoStart);
                }

                // Runs after the launch method returns, which happens once the UI loop has ended.
                WyBus.WyDal.Quit();
            }
        }

        private static void PerformStartupFolderCheck()
        {
            // This little code snippet may be completely removed at a later, stale release version point

            string initialWorkingPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                "lordaNor Projects");

            string sharedInitialWorkingPath = Path.Combine(Calsaria.Support.Path.CalsariaMyDocumentsFolder,
                "lordaNor Projects");

            // Migration runs only when the projects folder does not exist yet, so an existing
            // folder is never filled from the old locations.
            if (Directory.Exists(WyConst.DynamProjectsFolder) == false)
            {
                Directory.CreateDirectory(WyConst.DynamProjectsFolder);
                CopyDynamProjectFiles(initialWorkingPath);
                CopyDynamProjectFiles(sharedInitialWorkingPath);
            }

            // The shortcut takes the old shared folder's name plus .lnk and points to the projects
            // folder; its parent folder is created first in case it is missing.
            string shortcutPath = sharedInitialWorkingPath + ".lnk";
            if (File.Exists(shortcutPath) == false)
            {
                Directory.CreateDirectory(Calsaria.Support.Path.CalsariaMyDocumentsFolder);

                Calsaria.Support.Path.CreateShortcut(shortcutPath, WyConst.DynamProjectsFolder, null, null, null);
            }
        }

        private static void CopyDynamProjectFiles(string sourceFolder)
        {
            if (Directory.Exists(sourceFolder))
            {
                // The old folder is deleted right after copying, and a notice is shown for each
                // folder moved.
                Calsaria.Support.Path.DirectoryCopy(sourceFolder, WyConst.DynamProjectsFolder);
                Directory.Delete(sourceFolder, true);

                MessageBox.Show(
                    $"The default project folder for lordaNor has been moved from\n{sourceFolder}\nto\n{WyConst.DynamProjectsFolder}",
                    "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private static void LaunchLordaNor(ProjectCommandLineArgument project, VsdbCommandLineArgument vsdb,
            AutoStartCommandLineArgument autostart)
        {
            string projectFilePath = project.ProjectFilePath;
            var vsdbFilePath = vsdb.VsdbFilePaths;

            bool doRestart;
            // Each pass builds a new splash screen and a new main form from the same command-line
            // project path and .vsdb list, and the loop repeats while the closed form reports
            // RestartAfterClose.
            do
            {
                Calsaria.Support.Forms.SplashScreen splashScreen = new Calsaria.Support.Forms.SplashScreen(lordaNor.Properties.Resources.lordaNorSplash, "lordaNor", WyConst.ApplicationVersion, 3000);
                splashScreen.Show();

                Forms.WyMainForm mainForm = new Forms.WyMainForm(projectFilePath, vsdbFilePath);
                if (autostart.HasMatches)
                {
                    // This is set only when the switch is present; ProgramIndex is then 1 or more.
                    mainForm.Autostart = autostart.ProgramIndex;
                }

                // The splash closes before Application.Run blocks on the main form.
                splashScreen.Close();

                Application.Run(mainForm);

                doRestart = mainForm.RestartAfterClose;
            } while (doRestart);
        }

        private static void LaunchCalsariaChart(CalsariaChartCommandLineArgument calsariaChart,
            AutoStartCommandLineArgument autostart)
        {
            Calsaria.Support.Forms.SplashScreen splashScreen = new Calsaria.Support.Forms.SplashScreen(lordaNor.Properties.Resources.calsariaChartSplash, "calsariaCHART", "", 3000);
            splashScreen.Show();

            WyCalsariaChart calsariaChartForm =
                new WyCalsariaChart(calsariaChart.ConfigurationFilePath, true, autostart.HasMatches);
            // The splash closes once the window is up, before an autostart's messages disable it.
            calsariaChartForm.Shown += (sender, e) => splashScreen.Close();

            Application.Run(calsariaChartForm);
        }

        private static void UnhandledExceptionHandler(object obj, UnhandledExceptionEventArgs eeArgs)
        {
            Exception e = eeArgs.ExceptionObject as Exception;

            // Access violations are only logged, with no message box, and the handler returns; a
            // terminating flag is logged as a second entry.
            AccessViolationException avEx = e as AccessViolationException;
            if (avEx != null)
            {
                WyBus.WyDal.LogError("Unhandled Exception", avEx.ToString());

                if (eeArgs.IsTerminating)
                {
                    WyBus.WyDal.LogError("Unhandled Exception", "IsTerminating");
                }

                return;
            }

            // Any other exception is shown with its message, source and stack trace and then
            // logged; an object that is not an Exception is ignored.
            if (e != null)
            {
                MessageBox.Show($"Unhandled Exception:\n\nMessage: {e.Message}\n\nSource:{e.Source}\n\nStackTrace: {e.StackTrace}");
                WyBus.WyDal.LogError("Unhandled Exception Handler", e.ToString());
            }
        }
    }
}
