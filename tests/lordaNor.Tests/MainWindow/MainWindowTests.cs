/*
 * Drives the main window and the project model end to end. Each test takes a TestSetup for a
 * temporary folder and settings that are put back afterwards, and most open a MainWindowRun on a
 * project file written by hand. They click menu items by their names and answer the modal windows
 * those clicks open through Dialogs.Answer. Then they check the panes, title, status text, the
 * active project, the reloaded settings or the saved files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Calsaria.Support.Units;
using lordaNor.Controls;
using lordaNor.Elements;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements;
using lordaNor.Elements.OutputElements.Printing;
using lordaNor.Elements.OutputElements.UnifiedDataExport;
using lordaNor.Elements.SamplerElements;
using lordaNor.Forms;
using lordaNor.Forms.Torleren;
using lordaNor.Resources;
using Microsoft.Win32;
using Xunit;

namespace lordaNor.Tests.MainWindow
{
    /// <summary>
    /// The MainWindow collection turns off parallel runs, since every test here works on
    /// WyProject.ActiveProject and settings.xml.
    /// </summary>
    [Collection(MainWindowCollection.Name)]
    public class MainWindowTests
    {
        /// <summary>
        /// WriteProject gives one empty program per name, and the panes come back in project order.
        /// The title is taken from the file name without its extension, so "Panes.dyp" shows
        /// "lordaNor - Panes".
        /// </summary>
        [Fact]
        public void TheMainWindowShowsOnePanePerProgramOfTheProject()
        {
            using (var setup = new TestSetup())
            using (var run = new MainWindowRun(setup.WriteProject("Panes.dyp", "Levelling", "Flatness", "Squareness")))
            {
                Assert.Equal(new[] { "Levelling", "Flatness", "Squareness" }, run.PaneNames);
                Assert.Equal("lordaNor - Panes", run.Form.Text);
                Assert.Equal(Strings.StatusLabel_Ready, run.StatusText);
            }
        }

        /// <summary>
        /// Starts the built application in its own process and reads its standard output, so no
        /// window is involved.
        /// </summary>
        [Theory]
        [InlineData("-h", "-project=... | -p")]
        [InlineData("-v", "lordaNor Version ")]
        public void HelpAndVersionArePrintedWithoutAWindow(string argument, string expected)
        {
            // The assembly holding WyConst is the application executable itself.
            string exe = typeof(WyConst).Assembly.Location;
            // Under Mono the executable is not started directly: the running runtime binary is
            // started instead, with the quoted executable path as its first argument.
            bool mono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(mono ? Process.GetCurrentProcess().MainModule.FileName : exe,
                (mono ? "\"" + exe + "\" " : "") + argument)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (var process = Process.Start(start))
            {
                // Standard output is read to its end before waiting, so a full pipe cannot keep
                // the child from exiting.
                string output = process.StandardOutput.ReadToEnd();
                // The wait is bounded at 30 seconds; a process still running then is killed, so it
                // does not outlive the test.
                bool ended = process.WaitForExit(30000);
                if (!ended) process.Kill();
                Assert.True(ended, "lordaNor did not end by itself");
                Assert.Contains(expected, output);
                // "-v" must also print the exact version constant, and "-h" must list the
                // "-autostart[=N]" option.
                if (argument == "-v") Assert.Contains(WyConst.ApplicationVersion, output);
                else Assert.Contains("-autostart[=N]", output);
            }
        }

        [Fact]
        public void ASavedProjectLoadsBackWithItsProgramsAndElements()
        {
            using (var setup = new TestSetup())
            {
                // The dummy project supplies the first program, and the project settings are set
                // away from their defaults so the reload can be told apart from a fresh project.
                var project = new WyProject(WyProject.CreationParameter.DummyProject) { Description = "bench", ShowTorlerenAnalyseButton = true };
                project.AngleFormatPreset = WyAngleFormat.FindAngleFormatPresetByID(WyAngleFormat.AngleFormatPresetDegree);
                WyProgram program = project.Programs[0];
                program.ProgramName = "All elements";
                // in the order the elements are read back
                var angle = new WySensorAngle(program) { Device = project.SensorMapper.AddSensor("Incl 1") };
                // Both sensors get devices added through the sensor mapper, so the saved file also
                // carries device entries.
                var temperature = new WySensorTemperature(program) { Device = project.SensorMapper.AddSensor("Temp 1") };
                var a = new WyConstant(program);
                // The subtraction and addition refer to other elements, and the addition refers to
                // the subtraction, so references between elements must survive the save and load.
                var difference = new WySubtraction(program) { ElementPlus = angle, ElementMinus = a };
                var sum = new WyAddition(program) { ElementPlusA = a, ElementPlusB = difference };
                var average = new WyMovingAverage(program) { InputElement = sum };
                var sampler = new WyStartStopSampler(program);
                foreach (IWyDynamElement element in new IWyDynamElement[] { angle, a, temperature, difference, sum, average, sampler })
                    program.AddElement(element);
                // The sampler's inputs are set only after all elements are added, taking the
                // program's whole input list.
                sampler.InputElements = program.InputElements.ToList();
                var outputs = new IWyOutputElement[] { new WyChart(program), new WyCustomWindow(program), new WyListReport(program), new WyCustomReport(program), new WyDataExporter(program) };
                foreach (IWyOutputElement output in outputs)
                {
                    // Every output except the custom window is tied to the sampler.
                    if (!(output is WyCustomWindow)) output.SamplerElement = sampler;
                    program.AddElement(output);
                }
                // A second program is added so that saving and loading must keep both programs in
                // order.
                project.AddProgram();
                project.Programs[1].ProgramName = "Other";

                // The loaded project is saved to a second file so both files can be compared text
                // to text.
                string first = Path.Combine(setup.Folder, "First.dyp"), second = Path.Combine(setup.Folder, "Second.dyp");
                project.Save(first);
                // Saving clears the changed flag.
                Assert.False(project.ProgramChanged);
                var loaded = new WyProject(first, false);
                loaded.Save(second);

                // Only counts are compared per program here; the file comparison below checks the
                // element contents.
                Assert.Equal(new[] { "All elements", "Other" }, loaded.Programs.Select(p => p.ProgramName));
                Assert.Equal(program.InputElements.Count, loaded.Programs[0].InputElements.Count);
                Assert.Equal(outputs.Length, loaded.Programs[0].OutputElements.Count);
                Assert.Equal("bench", loaded.Description);
                Assert.True(loaded.ShowTorlerenAnalyseButton);
                Assert.Equal(WyAngleFormat.AngleFormatPresetDegree, loaded.AngleFormatPreset.ID);
                // what the loaded project writes is what was read: every element kept all it saved
                Assert.Equal(File.ReadAllText(first).Replace("name=\"First\"", ""), File.ReadAllText(second).Replace("name=\"Second\"", ""));
            }
        }

        /// <summary>
        /// WyDynamSettings keeps ten recent projects, newest first, and is saved on every change.
        /// </summary>
        [Fact]
        public void RecentProjectsKeepTheTenLastOpenedNewestFirst()
        {
            using (var setup = new TestSetup())
            {
                // Twelve entries p0 to p11 are added; only ten are kept, so p0 and p1 fall off and
                // p11 down to p2 remain.
                for (int i = 0; i < 12; i++) WyDynamSettings.AddProjectToHistory("p" + i);
                // Adding p5 again moves it to the front instead of adding a duplicate. The list
                // stays at ten, so p2 is still its last entry.
                WyDynamSettings.AddProjectToHistory("p5");
                var expected = new[] { "p5", "p11", "p10", "p9", "p8", "p7", "p6", "p4", "p3", "p2" };
                Assert.Equal(expected, WyDynamSettings.RecentProjects);

                // Reading settings.xml back gives the same list, so adding to the history also
                // saved it. LastProject is the newest entry.
                TestSetup.ReloadSettings();
                Assert.Equal(expected, WyDynamSettings.RecentProjects);
                Assert.Equal("p5", WyDynamSettings.LastProject);
            }
        }

        [Fact]
        public void SettingsAreSavedAndTheMainWindowRestarts()
        {
            using (var setup = new TestSetup())
            using (var run = new MainWindowRun(setup.WriteProject("Settings.dyp", "P")))
            {
                // The menu click opens the settings dialog. The handler fills its controls and
                // presses OK, and Answer returns the titles of the windows it handled.
                var titles = Dialogs.Answer(() => run.Click("dynamSettingsToolStripMenuItem"), dialog =>
                {
                    Dialogs.Control<ComboBox>(dialog, "cbTimeZone").SelectedIndex = 1;
                    Dialogs.Control<ComboBox>(dialog, "cbTemperatureUnit").SelectedItem = TemperatureUnit.Kelvin;
                    Dialogs.Control<NumericUpDown>(dialog, "nudSearchRangeFrom").Value = 3;
                    Dialogs.Control<NumericUpDown>(dialog, "nudSearchRangeTo").Value = 9;
                    Dialogs.Press(dialog, "OK");
                });
                // Only the settings dialog opened; no further message box followed OK.
                Assert.Single(titles);
                // After OK the main window closes itself and is marked to restart.
                Assert.True(run.Form.RestartAfterClose);
                Assert.False(run.Form.Visible);

                // The time zone is set away from the saved value first, so reading UTC after the
                // reload can only come from the file.
                WyDynamSettings.TimeZone = WyTimeZone.Localtime;
                TestSetup.ReloadSettings();
                Assert.Equal(WyTimeZone.UTC, WyDynamSettings.TimeZone);
                Assert.Equal(TemperatureUnit.Kelvin, WyDynamSettings.DefaultTemperatureFormat.TemperatureUnit);
                // After the reload, the settings and the Temperature type share one default format
                // object.
                Assert.Same(WyDynamSettings.DefaultTemperatureFormat, Temperature.DefaultTemperatureFormat);
                Assert.Equal(3, WyDynamSettings.SearchRangeFrom);
                Assert.Equal(9, WyDynamSettings.SearchRangeTo);
            }
        }

        [Fact]
        public void ProjectSettingsChangeTheProjectAndShowTheTorlerenPane()
        {
            using (var setup = new TestSetup())
            using (var run = new MainWindowRun(setup.WriteProject("ProjectSettings.dyp", "P")))
            {
                Dialogs.Answer(() => run.Click("projectSettingsToolStripMenuItem"), dialog =>
                {
                    // The name box shows the project's name, which comes from the file name.
                    Assert.Equal("ProjectSettings", Dialogs.Control<TextBox>(dialog, "tbName").Text);
                    Dialogs.Control<TextBox>(dialog, "tbDescription").Text = "new description";
                    Dialogs.Control<CheckBox>(dialog, "cbShowTorlerenAnalyseButton").Checked = true;
                    Dialogs.Control<ComboBox>(dialog, "cbAngleFormat").SelectedItem = WyAngleFormat.FindAngleFormatPresetByID(WyAngleFormat.AngleFormatPresetMillimeter);
                    Dialogs.Press(dialog, "OK");
                });
                WyProject project = WyProject.ActiveProject;
                Assert.Equal("new description", project.Description);
                Assert.Equal(WyAngleFormat.AngleFormatPresetMillimeter, project.AngleFormatPreset.ID);
                // Changes made through the dialog mark the project as changed.
                Assert.True(project.ProgramChanged);
                // With the analyse option on, a Torleren pane is added as the last pane.
                Assert.IsType<WyTorlerenDynamButton>(run.Panes.Last());
                // The changes are saved back to the test's project file.
                project.Save();
            }
        }

        [Fact]
        public void ProgramsAreAddedClonedAndDeleted()
        {
            using (var setup = new TestSetup())
            using (var run = new MainWindowRun(setup.WriteProject("Programs.dyp", "A", "B")))
            {
                // A new program gets the default name "Program 1" and its pane is added at the
                // end.
                run.Click("projectAddProgramToolStripMenuItem");
                Assert.Equal(new[] { "A", "B", "Program 1" }, run.PaneNames);

                // Index 1 of the selection box is program "B"; its clone gets the cloned postfix
                // and is appended.
                Dialogs.Answer(() => run.Click("projectCloneProgramToolStripMenuItem"), dialog =>
                {
                    Dialogs.Control<ComboBox>(dialog, "selectProgram").SelectedIndex = 1;
                    Dialogs.Press(dialog, "Select");
                });
                Assert.Equal(new[] { "A", "B", "Program 1", "B" + Strings.Program_Cloned_Postfix }, run.PaneNames);

                // Index 0 is program "A", so deleting it leaves three programs.
                Dialogs.Answer(() => run.Click("projectDeleteProgramToolStripMenuItem"), dialog =>
                {
                    Dialogs.Control<ComboBox>(dialog, "selectProgram").SelectedIndex = 0;
                    Dialogs.Press(dialog, "Select");
                });
                Assert.Equal(new[] { "B", "Program 1", "B" + Strings.Program_Cloned_Postfix }, run.PaneNames);
                // The panes and the active project's programs stay in step after each change.
                Assert.Equal(run.PaneNames, WyProject.ActiveProject.Programs.Select(p => p.ProgramName));
                Assert.True(WyProject.ActiveProject.ProgramChanged);

                // cancelling the dialog changes nothing
                Dialogs.Answer(() => run.Click("projectDeleteProgramToolStripMenuItem"), dialog => Dialogs.Press(dialog, "Cancel"));
                // Still three programs after the cancelled delete.
                Assert.Equal(3, WyProject.ActiveProject.Programs.Count);
                WyProject.ActiveProject.Save();
            }
        }

        [Fact]
        public void TheProjectIsLockedWithAPasswordAndUnlockedOnlyWithTheSamePassword()
        {
            using (var setup = new TestSetup())
            {
                string path = setup.WriteProject("Lock.dyp", "P");
                var project = new WyProject(path, false);
                // Lock or Unlock is chosen from the current state, and only the password dialog is
                // answered. Any other window that opens is closed by Answer after the handler has
                // run.
                Action<string> enter = password => Dialogs.Answer(project.IsLocked ? (Action)project.Unlock : project.Lock, dialog =>
                {
                    if (dialog is WyCheckPasswordDialog)
                    {
                        Dialogs.Control<TextBox>(dialog, "tbPassword").Text = password;
                        Dialogs.Press(dialog, "OK");
                    }
                });

                // After locking, the password does not appear as plain text in the file. A fresh
                // load from the file is also locked, so locking saved the project.
                enter("s3cret");
                Assert.True(project.IsLocked);
                Assert.DoesNotContain("s3cret", File.ReadAllText(path));
                Assert.True(new WyProject(path, false).IsLocked);

                // A wrong password keeps the lock, and a failure message box is among the windows
                // that opened.
                var titles = Dialogs.Answer(project.Unlock, dialog =>
                {
                    if (dialog is WyCheckPasswordDialog)
                    {
                        Dialogs.Control<TextBox>(dialog, "tbPassword").Text = "wrong";
                        Dialogs.Press(dialog, "OK");
                    }
                });
                Assert.True(project.IsLocked);
                Assert.Contains(Strings.MsgBox_UnlockFail_Title, titles);

                // The right password unlocks, and the saved file also loads unlocked.
                enter("s3cret");
                Assert.False(project.IsLocked);
                Assert.False(new WyProject(path, false).IsLocked);
            }
        }

        [Fact]
        public void TheDisplayUnitMenuSetsTheProjectsAngleFormat()
        {
            using (var setup = new TestSetup())
            using (var run = new MainWindowRun(setup.WriteProject("Units.dyp", "P")))
            {
                // Choosing mm/m sets the project's preset and is passed on to its programs. The "
                // *" in the title marks the unsaved change.
                run.Click("mmMToolStripMenuItem");
                Assert.Equal(WyAngleFormat.AngleFormatPresetMillimeter, WyProject.ActiveProject.AngleFormatPreset.ID);
                Assert.Equal(AngleUnit.MilliMeterPerMeter, WyProject.ActiveProject.Programs[0].AngleFormatPreset.AngleUnit);
                Assert.Equal("lordaNor - Units *", run.Form.Text);

                // A second menu entry switches the preset again, showing the entries are not tied
                // to one unit.
                run.Click("radianToolStripMenuItem");
                Assert.Equal(WyAngleFormat.AngleFormatPresetRadian, WyProject.ActiveProject.AngleFormatPreset.ID);
                // The project is saved to the test file.
                WyProject.ActiveProject.Save();
            }
        }

        [Fact]
        public void ExitAsksToSaveChangesAndCancelKeepsTheWindow()
        {
            using (var setup = new TestSetup())
            using (var run = new MainWindowRun(setup.WriteProject("Exit.dyp", "P")))
            {
                // Adding a program gives the project an unsaved change, so exiting has to ask.
                run.Click("projectAddProgramToolStripMenuItem");
                // Cancel on the "changes not saved" box keeps the window open.
                var titles = Dialogs.Answer(() => run.Click("exitToolStripMenuItem"), box => Dialogs.Press(box, "Cancel"));
                Assert.Equal(new[] { Strings.MessageBox_ChangesNotSaved_Title }, titles);
                Assert.True(run.Form.Visible);

                // Yes saves and then closes the window. The file now holds two programs, and this
                // exit does not restart the window.
                Dialogs.Answer(() => run.Click("exitToolStripMenuItem"), box => Dialogs.Press(box, "Yes"));
                Assert.False(run.Form.Visible);
                Assert.False(run.Form.RestartAfterClose);
                Assert.Equal(2, new WyProject(Path.Combine(setup.Folder, "Exit.dyp"), false).Programs.Count);
            }
        }

        [Fact]
        public void ExitStopsARunningProgramOnlyWhenTheUserAgrees()
        {
            using (var setup = new TestSetup())
            {
                string path = Path.Combine(setup.Folder, "Running.dyp");
                // A project with a constant, a sampler over it and a chart fed by the sampler, so
                // there is a program that can run.
                File.WriteAllText(path, "<dynamProject name=\"r\" description=\"\" dypVersion=\"8\"><devices /><program id=\"0\" name=\"Run\" description=\"\"><elements>" +
                    "<inputElements><constant id=\"2\" name=\"Const\" value=\"0.001\" valueType=\"Angle\" /></inputElements>" +
                    "<samplerElements><sampler id=\"10\" name=\"Sampler\" isEnabled=\"true\" samplingIntervall=\"2000000\"><inputElement id=\"2\" /></sampler></samplerElements>" +
                    "<outputElements><chart id=\"20\" name=\"Chart\" isEnabled=\"true\" samplerId=\"10\"><lineItem inputElementId=\"2\" /></chart></outputElements></elements></program></dynamProject>");
                using (var run = new MainWindowRun(path))
                {
                    WyProgram program = WyProject.ActiveProject.Programs[0];
                    // The program is started through the main window, and the test waits up to 15
                    // seconds for it to run.
                    Assert.True(run.Form.Start(program, false));
                    Assert.True(MainWindowRun.Pump(() => program.ProgramState == WyProgramState.Running, 15000), "the program did not start");

                    // No on the "program still running" box keeps both the window and the program
                    // running.
                    var titles = Dialogs.Answer(() => run.Click("exitToolStripMenuItem"), box => Dialogs.Press(box, "No"));
                    Assert.Equal(new[] { Strings.MsgBox_ProgramStillRunning_Title }, titles);
                    Assert.True(run.Form.Visible);
                    Assert.Equal(WyProgramState.Running, program.ProgramState);

                    // Yes closes the window, and the program is no longer running.
                    Dialogs.Answer(() => run.Click("exitToolStripMenuItem"), box => Dialogs.Press(box, "Yes"));
                    Assert.False(run.Form.Visible);
                    Assert.NotEqual(WyProgramState.Running, program.ProgramState);
                    // Terminate is called so the program has ended before the window is disposed.
                    program.Terminate();
                }
            }
        }

        [Fact]
        public void RestoreDefaultWindowPositionsForgetsTheStoredPlaces()
        {
            using (var setup = new TestSetup())
            using (var run = new MainWindowRun(setup.WriteProject("Places.dyp", "P")))
            {
                // Window places are kept in the registry under this key for the current user.
                const string key = @"Software\Calsaria\lordaNor\WindowStates";
                // A subkey is created so that the key exists before the menu click.
                Registry.CurrentUser.CreateSubKey(key + @"\ProgramGraph").Close();
                // The dock state path is built with the platform's separator, and a file is put
                // there so there is something to remove.
                string dockState = WyConst.DynamLocalApplicationDataFolder.Replace('\\', Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar + "EditorDockState.xml";
                Directory.CreateDirectory(Path.GetDirectoryName(dockState));
                File.WriteAllText(dockState, "<x />");

                // The menu entry removes the whole registry key and the dock state file.
                run.Click("restoreDefaultWindowPositionsToolStripMenuItem");
                Assert.Null(Registry.CurrentUser.OpenSubKey(key));
                Assert.False(File.Exists(dockState));
            }
        }

        [Fact]
        public void TheStatusBarTellsOfAnError()
        {
            using (var setup = new TestSetup())
            using (var run = new MainWindowRun(setup.WriteProject("Status.dyp", "P")))
            {
                // Each status method sets its own text in the status label, so switching back
                // restores the ready text.
                run.Form.SetStatusIconError();
                Assert.Equal(Strings.StatusLabel_HaltedError, run.StatusText);
                run.Form.SetStatusIconReady();
                Assert.Equal(Strings.StatusLabel_Ready, run.StatusText);
            }
        }
    }
}
