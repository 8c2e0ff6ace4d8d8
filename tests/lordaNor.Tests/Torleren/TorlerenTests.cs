/*
 * Tests for the Torleren analysis window, its report data and its setup wizard, all driven through
 * real WinForms controls. MakeVsdb writes a small database of constant angle readings that the
 * analysis window and the report read back, and the labels, grid, CSV and PDF are compared with
 * the known pitch, roll and offset. WithDialogs lets modal dialogs be answered: a timer polls for
 * newly opened forms while the blocking call runs. The wizard test clicks through both pages,
 * writes a project and reloads it from disk to inspect its programs. Each test gets a fresh temp
 * folder and sets the static active project before use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Calsaria.Support.Units;
using lordaNor.Controls;
using lordaNor.Elements;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements.DisplayElements;
using lordaNor.Elements.OutputElements.UnifiedDataExport;
using lordaNor.Elements.SamplerElements;
using lordaNor.Forms.Torleren;
using lordaNor.Resources;
using Xunit;
using ZedGraphControl = ZedGraph.ZedGraphControl;

namespace lordaNor.Tests.Torleren
{
    public class TorlerenTests
    {
        /// <summary>
        /// the constant pitch, roll and sine offset written into the database and expected back
        /// from the fit.
        /// </summary>
        private const double Pitch = 0.001234, Roll = -0.000567, Offset = 0.000321;

        /// <summary>
        /// the same preset sets the window's unit and formats the expected texts, so the strings
        /// match digit for digit.
        /// </summary>
        private static readonly WyDynamAngleFormatPreset MicroRadian =
            WyAngleFormat.FindAngleFormatPresetByID(WyAngleFormat.AngleFormatPresetMicroRadian);

        private static string NewFolder()
        {
            // a new GUID folder under the temp path keeps runs from sharing files.
            string folder = Path.Combine(Path.GetTempPath(), "lordaNorTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// writes a constant measurement as the exporter does: with one input element the readings of
        /// a turn of the given steps (two: 0° and 90°) on the sine pitch·cos φ + roll·sin φ + offset; with two input
        /// elements (a 2D sensor) one reading each, pitch and roll
        /// </summary>
        private static string MakeVsdb(string folder, int inputs, int steps)
        {
            string path = Path.Combine(folder, "TORLEREN.vsdb");
            // the constant input elements need a program to belong to, taken from a dummy project.
            WyProgram program = new WyProject(WyProject.CreationParameter.DummyProject).Programs[0];
            var elements = Enumerable.Range(0, inputs).Select(i => new WyConstant(program)).ToList();
            WyVsdbDatabase db = WyVsdbDatabase.CreateNewDatabase(path);
            long measurement = db.PutMeasurementConfiguration(WyVsdbMeasurementMode.Constant, DateTime.UtcNow, "", "", "");
            db.PutInputElements(measurement, elements);
            for (int k = 0; k < steps; k++)
            {
                // with eight steps φ runs in 45° steps; a 2D sensor has one step, so φ is 0.
                double phi = steps == 2 ? k * Math.PI / 2 : 2 * Math.PI * k / steps; // two steps: 0° and 90°
                // each step is named by its angle in whole degrees, for example "45°".
                long valueName = db.PutValueName(measurement, Math.Round(phi * 180 / Math.PI) + "°");
                // at 0° the reading is Pitch + Offset and at 90° it is Roll + Offset, which the
                // two-step case of the analysis test relies on.
                double[] values = inputs == 1 ? new[] { Pitch * Math.Cos(phi) + Roll * Math.Sin(phi) + Offset } : new[] { Pitch, Roll };
                for (int i = 0; i < inputs; i++)
                {
                    // each reading is filed under the id this input element has in the
                    // measurement.
                    db.PutConstantValue(db.GetInputElementId(measurement, elements[i]), valueName, new WyAngleData(values[i]));
                }
            }
            return path;
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Single throws if the name is missing or found twice, so a renamed control fails the
            // test here.
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// depth first, each control before its children.
        /// </summary>
        private static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                yield return control;
                foreach (Control child in AllControls(control)) yield return child;
            }
        }

        /// <summary>
        /// runs the action while each window it opens is handed to answer; after 30 s all are closed
        /// </summary>
        private static void WithDialogs(Action run, Action<Form> answer)
        {
            // forms already open are remembered so only windows opened by run are answered.
            var known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            DateTime deadline = DateTime.Now.AddSeconds(30);
            // a WinForms timer ticks on the UI thread, so it fires while a modal loop or DoEvents
            // pumps messages inside run.
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    // the list is copied because answering may close forms and change OpenForms.
                    foreach (Form opened in Application.OpenForms.Cast<Form>().Where(f => !known.Contains(f) && f.Visible).ToList())
                    {
                        // past the deadline a new window is closed instead of answered, so a stuck
                        // dialog cannot block the test forever.
                        if (DateTime.Now > deadline) opened.Close();
                        else answer(opened);
                    }
                };
                timer.Start();
                // the timer is disposed once run returns, so dialogs must open within the call.
                run();
            }
        }

        /// <summary>answers a file dialog with the file name, closes message boxes</summary>
        private static void SaveAs(Form dialog, string fileName)
        {
            // the Save button is found by its text with the mnemonic ampersand removed; a form
            // without one is taken for a message box.
            Button save = AllControls(dialog).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Save");
            if (save == null)
            {
                if (dialog.Modal) dialog.Close(); // the message box telling the file is saved
                return;
            }
            // the file name box is the one whose exact type is ComboBox with DropDown style;
            // subclasses are skipped.
            AllControls(dialog).OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
            save.PerformClick();
        }

        [Theory]
        [InlineData(1, 8, Offset)]
        [InlineData(1, 2, 0.0)] // the steps 0° and 90° only: no offset is found
        [InlineData(2, 1, 0.0)] // a 2D sensor
        public void AnalyseWindowShowsTheFittedPitchRollAndOffset(int inputs, int steps, double offset)
        {
            string folder = NewFolder();
            string vsdb = MakeVsdb(folder, inputs, steps);
            // the window works from the static active project and project directory, so both are
            // set first.
            WyProject.ActiveProject = new WyProject(WyProject.CreationParameter.DummyProject);
            WyFilePath.ProjectDirectory = folder;
            var unexpected = new List<string>();
            using (var window = new WyTorlerenAnalyse(false, null))
            {
                // any modal window while the file loads is recorded and closed, and the test fails
                // if one appeared.
                WithDialogs(() =>
                {
                    window.Show();
                    Application.DoEvents();
                    Find<TextBox>(window, "tbFilePath").Text = vsdb;
                    Find<ComboBox>(window, "unitSelectionComboBox").SelectedItem = MicroRadian;
                    Application.DoEvents();
                }, dialog => { if (dialog.Modal) { unexpected.Add(dialog.GetType().Name + " " + dialog.Text); dialog.Close(); } });
                Assert.Empty(unexpected);

                // with only 0° and 90° the offset cannot be told apart, so pitch and roll come out
                // as the raw readings and the offset label shows zero.
                double expectedPitch = steps == 2 ? Pitch + Offset : Pitch;
                double expectedRoll = steps == 2 ? Roll + Offset : Roll;
                Assert.Equal(string.Format(Strings.Torleren_Result_Pitch, Angle.ToString(expectedPitch, MicroRadian, true)), Find<Label>(window, "lblPitch").Text);
                Assert.Equal(string.Format(Strings.Torleren_Result_Roll, Angle.ToString(expectedRoll, MicroRadian, true)), Find<Label>(window, "lblRoll").Text);
                Assert.Equal(string.Format(Strings.Torleren_SineOffset, Angle.ToString(offset, MicroRadian, true)), Find<Label>(window, "lblSineOffset").Text);
                // the grid has at least four rows: four for one or two steps, eight for eight.
                Assert.Equal(Math.Max(4, steps), Find<DataGridView>(window, "dataGridView").Rows.Count);
                Assert.NotNull(Find<WyPolarGraphic>(window, "polarGraphic").FitLin);
                window.Close();
            }
        }

        [Fact]
        public void ReportDataWriteCsvAndPdf()
        {
            string folder = NewFolder();
            // the report reads the eight-step database and formats in micro-radians.
            var data = new WyTorlerenReportData(Path.Combine(folder, "settings.xml"), MakeVsdb(folder, 1, 8), MicroRadian)
            {
                Title = "Sea trial", Vessel = "Testship", Sensors = "Incl 1, Incl 2", Comments = "calm sea"
            };
            string csv = Path.Combine(folder, "result.csv");
            string pdf = Path.Combine(folder, "result.pdf");

            using (var owner = new Form())
            using (var graph = new ZedGraphControl { Size = new System.Drawing.Size(400, 300) })
            using (var polar = new WyPolarGraphic { Size = new System.Drawing.Size(300, 300) })
            {
                owner.Controls.Add(graph);
                owner.Controls.Add(polar);
                owner.Show();
                data.SetupGraph(graph);
                data.SetupPolarGraphic(polar);
                // a thin strip laid bare, as when a window moved over the diagram is taken away
                using (var strip = new System.Drawing.Bitmap(300, 300))
                using (var graphics = System.Drawing.Graphics.FromImage(strip))
                {
                    // only a 250×20 strip is painted, through OnPaint called by reflection with
                    // that clip, as happens when part of the control is uncovered.
                    graphics.SetClip(new System.Drawing.Rectangle(0, 0, 250, 20));
                    typeof(Control).GetMethod("OnPaint", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .Invoke(polar, new object[] { new PaintEventArgs(graphics, new System.Drawing.Rectangle(0, 0, 250, 20)) });
                }
                // each save opens a file dialog answered with the path; SaveAs then closes the
                // message box that follows.
                WithDialogs(() => data.saveToCvs(csv), dialog => SaveAs(dialog, csv));
                WithDialogs(() => data.PrintToPdf(owner, graph, polar), dialog => SaveAs(dialog, pdf));
                owner.Close();
            }

            string[] lines = File.ReadAllLines(csv);
            Assert.Contains("Vessel;Testship", lines);
            // the value row lies two lines below this header.
            int header = Array.IndexOf(lines, "Pitch (offset corrected);Roll (offset corrected)");
            // after offset correction pitch and roll equal the constants written into the
            // database.
            Assert.Equal(Angle.ToString(Pitch, MicroRadian, false) + ";" + Angle.ToString(Roll, MicroRadian, false), lines[header + 2]);
            Assert.Contains(";" + Angle.ToString(Offset, MicroRadian, false), lines);
            // reading rows are an index, a semicolon, an optional space and a signed decimal; the
            // eight steps give eight rows.
            string[] readings = lines.Where(l => System.Text.RegularExpressions.Regex.IsMatch(l, @"^\d+; ?-?[\d.]+$")).Select(l => l.Split(';')[1]).ToArray();
            Assert.Equal(8, readings.Length);

            // code page 1252 turns each byte into one character, so the PDF can be searched as
            // text; values are expected as PDF string literals in parentheses.
            string text = Encoding.GetEncoding(1252).GetString(File.ReadAllBytes(pdf));
            Assert.StartsWith("%PDF", text);
            foreach (string value in new[] { "Testship", "calm sea" }.Concat(readings))
            {
                Assert.Contains("(" + value + ")", text);
            }
            // at least three image objects: the sine graph, the polar graph and the pictures.
            Assert.True(CountOf(text, "/Subtype/Image") >= 3, "the sine graph, the polar graph and the pictures");
        }

        private static int CountOf(string text, string part)
        {
            int count = 0;
            // the search restarts one character after each hit, so overlapping matches count too.
            for (int i = text.IndexOf(part, StringComparison.Ordinal); i >= 0; i = text.IndexOf(part, i + 1, StringComparison.Ordinal)) count++;
            return count;
        }

        /// <summary>
        /// the texts a user sees: the program description and the strings of its text labels and
        /// numeric displays.
        /// </summary>
        private static IEnumerable<string> Texts(WyProgram program)
        {
            yield return program.ProgramDescription;
            foreach (var parent in program.OutputElements.OfType<IWyDisplayElementParent>())
            {
                foreach (IWyDisplayElement element in parent.DisplayElements)
                {
                    if (element is WyTextLabel label) yield return label.LabelString;
                    if (element is WyNumericDisplay display) yield return display.LabelString;
                }
            }
        }

        [Theory]
        [InlineData(false, false, 8)]
        [InlineData(false, true, 2)]
        [InlineData(true, false, 1)]
        public void WizardWritesAProjectThatLoads(bool use2D, bool exportRawData, int values)
        {
            WyProject.ActiveProject = new WyProject(WyProject.CreationParameter.DummyProject);
            string path = Path.Combine(NewFolder(), "Ship.dyp");
            using (new MainWindow.TestSetup()) // the saved project goes into the recent projects
            using (var wizard = new WyTorlerenWizard())
            {
                // driven as a user does: page 1, then page 2, Done; then the main window's CreateProject
                DialogResult result = DialogResult.None;
                // ShowDialog blocks, so the timer drives the wizard; while btnNext exists page 1
                // is shown, otherwise page 2 is filled in and Done is clicked.
                WithDialogs(() => result = wizard.ShowDialog(), form =>
                {
                    if (form != wizard) return;
                    Control[] next = wizard.Controls.Find("btnNext", true);
                    if (next.Length == 1)
                    {
                        // a 2D sensor is always given four steps, yet its project holds one value,
                        // pitch and roll together.
                        Find<NumericUpDown>(wizard, "nudNumberOfSteps").Value = use2D ? 4 : values;
                        Find<CheckBox>(wizard, "chkUse2DSensor").Checked = use2D;
                        ((Button)next[0]).PerformClick();
                        return;
                    }
                    Find<TextBox>(wizard, use2D ? "tbSensorX" : "tbReference").Text = "Incl A";
                    Find<TextBox>(wizard, use2D ? "tbSensorY" : "tbEquipment").Text = "Incl B";
                    if (!use2D) Find<CheckBox>(wizard, "chkExportRawData").Checked = exportRawData;
                    Find<Calsaria.Support.Controls.TimeUnitTextBox>(wizard, "timeSamplingInterval").Ticks = TimeSpan.FromMilliseconds(200).Ticks;
                    Find<Button>(wizard, "btnDone").PerformClick();
                });
                Assert.Equal(DialogResult.OK, result);
                // the project file is written only after the dialog returns OK.
                wizard.CreateProject(path);
            }

            Assert.Equal(path, WyProject.ActiveProject.FilePath); // the main window shows it next
            // the project is loaded again from disk, so the checks see what was saved.
            var project = new WyProject(path, false);
            Assert.True(project.ShowTorlerenAnalyseButton);
            // without a 2D sensor a sensor offset program comes before the measurement.
            Assert.Equal(use2D ? new[] { "Measurement" } : new[] { "Sensor offset", "Measurement" }, project.Programs.Select(p => p.ProgramName));
            foreach (WyProgram program in project.Programs)
            {
                // input elements 2 and 3 carry the two sensor names entered on page 2.
                Assert.Equal(new[] { "Incl A", "Incl B" }, new long[] { 2, 3 }.Select(id => ((WySensorAngle)program.GetInputElementById(id)).ElementName));
                // "##" or "{0}" would be placeholders left unfilled in a shown text.
                Assert.DoesNotContain(Texts(program), t => t.Contains("##") || t.Contains("{0}"));
                Assert.Contains(Texts(program), t => t.Contains("Incl B"));
            }
            WyProgram measurement = project.Programs.Last();
            var exporters = measurement.OutputElements.OfType<WyDataExporter>().ToList();
            // exporting raw data adds a second exporter.
            Assert.Equal(exportRawData ? 2 : 1, exporters.Count);
            // exporter 38 records the steps: one value per step, with index 1 named by the second
            // step's angle, 90° for two steps and 45° for eight.
            WyDataExporter steps = (WyDataExporter)measurement.GetOutputElementById(38);
            Assert.Equal(WyDataExportMode.Manual, steps.DataExportMode);
            Assert.Equal(values, steps.ValueNames.NumberOfValues);
            Assert.Equal(values == 2 ? "90°" : values == 8 ? "45°" : "Pitch and roll", steps.ValueNames[values == 1 ? 0 : 1]);
            Assert.Equal(use2D ? 2 : 1, steps.InputElements.Count);
            // the 200 ms entered on page 2 reaches the only sampler.
            Assert.Equal(TimeSpan.FromMilliseconds(200), measurement.SamplerElements.Single().SamplingInterval);
        }
    }
}
