/*
 * These tests check how stored measurement files (.vsdb) are opened. A constant measurement fills
 * a table form. Old schema versions are upgraded and then shown in that table. A continuous
 * measurement is replayed into a chart. An importer element survives a project save and reload and
 * replays its values into a sampler. The selection editor lists a file's input elements. A missing
 * file opens nothing. Each test builds its file first, then opens it inside a disposable
 * ProgramRun, and finds the resulting windows and controls with the helper methods below.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using lordaNor.Elements;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements;
using lordaNor.Elements.SamplerElements;
using lordaNor.Forms;
using lordaNor.Forms.Chart;
using lordaNor.Forms.Editor.Editors;
using lordaNor.Tests.Export;
using Xunit;

namespace lordaNor.Tests.StoredValues
{
    public class StoredValuesTests
    {
        /// <summary>
        /// Fixed UTC origin of every written measurement: continuous values get one-second ranges
        /// counted from it, and the chart and importer tests compare replayed times against it.
        /// </summary>
        private static readonly DateTime MeasurementStart = new DateTime(2020, 1, 1, 8, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Writes a .vsdb by hand through WyVsdbDatabase: one input element "Incl", one value per
        /// value name (constant) or one per second (continuous).
        /// </summary>
        private static string WriteVsdb(string folder, WyVsdbMeasurementMode mode, params double[] values)
        {
            return WriteVsdb(folder, mode, new[] { "Incl" }, values);
        }

        /// <summary>
        /// Creates the database, one measurement, and one WyConstant per name, but stores values
        /// only for the first element, so the extra names exist solely to be listed (see the
        /// selection editor test).
        /// </summary>
        private static string WriteVsdb(string folder, WyVsdbMeasurementMode mode, string[] elementNames, params double[] values)
        {
            // The file is named after the mode, so callers pass a fresh folder to keep two writes
            // from colliding.
            string path = Path.Combine(folder, mode + ".vsdb");
            WyVsdbDatabase db = WyVsdbDatabase.CreateNewDatabase(path);
            // The returned measurement id ties together every element, value name and value
            // written below.
            long measurement = db.PutMeasurementConfiguration(mode, MeasurementStart, "Operator", "Object", "made by hand");
            WyProgram program = ProgramRun.NewProgram();
            var elements = elementNames.Select(name => new WyConstant(program) { ElementName = name }).ToList();
            db.PutInputElements(measurement, elements);
            // Values are attached to the first element's database id, looked up after all elements
            // are stored.
            long input = db.GetInputElementId(measurement, elements[0]);
            for (int i = 0; i < values.Length; i++)
            {
                // Constant mode gives value i its own value name "P" + (i + 1), so 0.5 and -0.25
                // become rows P1 and P2; continuous mode gives value i the range [start + i s,
                // start + i + 1 s).
                if (mode == WyVsdbMeasurementMode.Constant)
                    db.PutConstantValue(input, db.PutValueName(measurement, "P" + (i + 1)), new WyAngleData(values[i]));
                else
                    db.PutContinuousValue(input, new WyAngleData(values[i], new WyTimeRange(MeasurementStart.AddSeconds(i), MeasurementStart.AddSeconds(i + 1))));
            }
            return path;
        }

        /// <summary>
        /// Depth-first walk that yields each matching control before descending into its children,
        /// so controls nested in panels or splitters are found too.
        /// </summary>
        private static IEnumerable<T> FindControls<T>(Control parent) where T : Control
        {
            foreach (Control control in parent.Controls)
            {
                if (control is T found) yield return found;
                foreach (T inner in FindControls<T>(control)) yield return inner;
            }
        }

        // Windows that other tests left open are not this test's.
        private readonly List<Form> _formsBefore = Application.OpenForms.Cast<Form>().ToList();

        private IEnumerable<T> OpenForms<T>() where T : Form
        {
            // Materialised with ToList, so a test can close one of the returned forms while still
            // holding the result.
            return Application.OpenForms.OfType<T>().Where(form => !_formsBefore.Contains(form)).ToList();
        }

        [Fact]
        public void ConstantMeasurementOpensTheTable()
        {
            string path = WriteVsdb(ProgramRun.NewFolder(), WyVsdbMeasurementMode.Constant, 0.5, -0.25);
            using (var run = new ProgramRun())
            {
                // A constant measurement is expected to open exactly one table form and, as
                // checked after closing it, no chart.
                WyMainForm.ShowStoredValues(run, new List<string> { path });
                WyShowStoredValuesForm form = OpenForms<WyShowStoredValuesForm>().Single();
                try
                {
                    // Processes pending window messages so the form's load work has run before the
                    // grid is read.
                    Application.DoEvents();
                    DataGridView grid = FindControls<DataGridView>(form).Single();
                    // One column per input element, headed by its name; one row per value name;
                    // each cell text contains the stored value.
                    Assert.Equal("Incl", grid.Columns[0].HeaderText);
                    Assert.Equal(new object[] { "P1", "P2" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.HeaderCell.Value));
                    Assert.Contains("0.5", (string)grid[0, 0].Value);
                    Assert.Contains("-0.25", (string)grid[0, 1].Value);
                }
                finally
                {
                    form.Close();
                }
                // Checked after the table form closes: a constant measurement never produces a
                // chart window.
                Assert.Empty(OpenForms<WyChartForm>());
            }
        }

        [Theory]
        // version 3: the values of one element in tValues, cConstant as an integer
        [InlineData(3, "CREATE TABLE [tElements] ( cElementId INTEGER PRIMARY KEY, cElementName STRING, cMode INTEGER, cValueCount INTEGER, cValueType STRING DEFAULT 'Angle' );" +
                       "CREATE TABLE [tValues] ( [cValueId] INTEGER PRIMARY KEY, [cRemoteId] INTEGER, [cStartTime] INTEGER, [cStopTime] INTEGER, [cConstant] INTEGER, [cValue] DOUBLE );" +
                       "CREATE TABLE [tSensors] ( [cSensor] STRING ); INSERT INTO [tElements] VALUES (7, 'Incl', 0, 2, 'Angle');")]
        // version 0 whose elements already have the valueCount column of version 1
        [InlineData(0, "CREATE TABLE [tElements] ( elementId INTEGER PRIMARY KEY, elementName STRING, mode INTEGER, valueCount INTEGER );" +
                       "CREATE TABLE [tValues] ( remoteId INTEGER, startTime INTEGER, stopTime INTEGER, constant INTEGER, value DOUBLE );" +
                       "INSERT INTO [tElements] VALUES (7, 'Incl', 0, 2);")]
        public void AnOldFileIsUpgradedAndItsConstantValuesOpenTheTable(int version, string schema)
        {
            string path = Path.Combine(ProgramRun.NewFolder(), "old.vsdb");
            System.Data.SQLite.SQLiteConnection.CreateFile(path);
            using (var connection = new System.Data.SQLite.SQLiteConnection("Data Source=" + path).OpenAndReturn())
            {
                new System.Data.SQLite.SQLiteCommand(schema + $"PRAGMA user_version = {version};", connection).ExecuteNonQuery();
                // In version 3, tValues starts with an id column, so NULL is inserted to let
                // SQLite assign it; version 0 has no such column. Each row belongs to element 7,
                // is marked constant with 1, and gets equal start and stop ticks; the invariant
                // culture keeps the decimal point a '.' inside the SQL.
                foreach (double value in new[] { 0.5, -0.25 })
                    new System.Data.SQLite.SQLiteCommand($"INSERT INTO [tValues] VALUES ({(version == 3 ? "NULL, " : "")}7, {MeasurementStart.Ticks}, {MeasurementStart.Ticks}, 1, {value.ToString(System.Globalization.CultureInfo.InvariantCulture)});", connection).ExecuteNonQuery();
            }
            using (var run = new ProgramRun())
            {
                WyMainForm.ShowStoredValues(run, new List<string> { path });
                WyShowStoredValuesForm form = OpenForms<WyShowStoredValuesForm>().Single();
                try
                {
                    Application.DoEvents();
                    DataGridView grid = FindControls<DataGridView>(form).Single();
                    // These files have no value names, so the rows are headed by number, "# 1" and
                    // "# 2".
                    Assert.Equal(new object[] { "# 1", "# 2" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.HeaderCell.Value));
                    Assert.Contains("-0.25", (string)grid[0, 1].Value);
                }
                finally
                {
                    form.Close();
                }
            }
        }

        [Fact]
        public void ContinuousMeasurementIsReplayedIntoTheChart()
        {
            string path = WriteVsdb(ProgramRun.NewFolder(), WyVsdbMeasurementMode.Continuous, 0.1, 0.2, 0.3, 0.4);
            using (var run = new ProgramRun())
            {
                WyMainForm.ShowStoredValues(run, new List<string> { path });
                WyZedGraphControl chart = null;
                // Polls through ProgramRun.Pump until a new chart shows one line with at least
                // four points; the assignment inside the lambda keeps the found control for the
                // assertions that follow.
                Assert.True(ProgramRun.Pump(() => (chart = OpenForms<WyChartForm>().SelectMany(FindControls<WyZedGraphControl>).FirstOrDefault()) != null
                                                  && chart.LineItems.Count == 1 && chart.LineItems[0].Points.Count >= 4), "no chart with the values");
                // The replaying program is reached through the line's input element, so it can be
                // terminated in the finally block even if an assertion fails.
                WyProgram program = ((WyInputElementBase)chart.LineItems[0].InputElement).Program;
                try
                {
                    // The chart uses absolute date and time, and the program start equals the
                    // stored measurement start, so replayed points keep their recorded times.
                    Assert.Equal(WyXAxisFormatType.DateTimeAbsolute, chart.XAxisFormat);
                    Assert.Equal(MeasurementStart, program.StartTime);
                    Assert.Equal(new[] { 0.1, 0.2, 0.3, 0.4 }, Enumerable.Range(0, 4).Select(i => chart.LineItems[0].Points[i].Y));
                }
                finally
                {
                    program.Terminate();
                }
            }
        }

        [Fact]
        public void ImporterReplaysItsValuesInAProgram()
        {
            string path = WriteVsdb(ProgramRun.NewFolder(), WyVsdbMeasurementMode.Continuous, 0.1, 0.2, 0.3);
            // The importer points at the first input element of the file's only measurement.
            WyProgram saved = ProgramRun.NewProgram();
            WyVsdbDatabase db = WyVsdbDatabase.CreateDatabaseForReading(path);
            WyVsdbMeasurementConfiguration config = db.GetMeasurementConfigurations().Single();
            saved.AddElement(new WyValueImporter(saved) { FilePath = path, RemoteInputElement = new WyVsdbRemoteInputElement(db, config.Id, config.InputElements[0].Id, -1) });

            // the project file keeps the importer's file and element
            var xml = new StringWriter();
            // Save writes into an enclosing "project" element, because LoadFromXml reads the
            // programs from the document element.
            using (var writer = new System.Xml.XmlTextWriter(xml))
            {
                writer.WriteStartElement("project");
                saved.Save(writer);
                writer.WriteEndElement();
            }
            var document = new System.Xml.XmlDocument();
            document.LoadXml(xml.ToString());
            var project = new WyProject(WyProject.CreationParameter.DummyProject);
            WyProgram program = WyProgram.LoadFromXml(project, document.DocumentElement, DynamProjectFileVersion.V2_0_0).Single();
            var importer = (WyValueImporter)program.InputElements.Single();
            // After reloading, the importer is expected to resolve its file and element again,
            // which shows up as the name "Incl".
            Assert.True(importer.RemoteInputElement.IsValid);
            Assert.Equal("Incl", importer.RemoteInputElement.ToString());

            // The throughput sampler collects what the importer delivers; its indexer returns the
            // values gathered for one input element.
            var sampler = new WyThroughputSampler(program);
            program.AddElement(sampler);
            sampler.AddInputElement(importer);
            WyAngleData[] replayed = null;
            using (var run = new ProgramRun())
            {
                // The run ends once the predicate sees at least three collected values; the
                // predicate copies them out so they can be checked after the run is disposed.
                run.Run(program, 3000, () => (replayed = Enumerable.Range(0, sampler[importer].Count).Select(i => sampler[importer][i]).ToArray()).Length >= 3);
            }
            Assert.Equal(new[] { 0.1, 0.2, 0.3 }, replayed.Select(value => value.Value));
            // replayed from the program's start on, one second apart as stored
            Assert.Equal(program.StartTime.AddSeconds(2), replayed[2].Validity.StartTime);
        }

        [Fact]
        public void SelectionEditorOffersTheElementsOfTheChosenFile()
        {
            // Two element names are written, so the editor has two entries to offer; the single
            // value only makes the file a complete measurement.
            string path = WriteVsdb(ProgramRun.NewFolder(), WyVsdbMeasurementMode.Continuous, new[] { "Incl", "Tilt" }, 0.1);
            var editor = new WyValueImporterSelectionEditor();
            var control = new WyValueImporterSelectionEditorControl();
            // A remote element without a file leaves the editor control disabled.
            editor.SetValue(control, new WyVsdbRemoteInputElement(), null);
            Assert.False(control.Enabled);

            // the same control, once the importer has a file
            editor.SetValue(control, new WyVsdbRemoteInputElement(path, null), null);
            Assert.True(control.Enabled);
            // The combo box is found by its control name, searched through all nested controls.
            var inputElements = (ComboBox)control.Controls.Find("comboBoxInputElement", true).Single();
            Assert.Equal(new[] { "Incl", "Tilt" }, inputElements.Items.Cast<WyVsdbInputElement>().Select(element => element.Name));
            inputElements.SelectedIndex = 1;
            // Choosing the second entry makes the edited value refer to the "Tilt" element.
            Assert.Equal("Tilt", editor.GetValue(control).ChangedValue.ToString());
        }

        [Fact]
        public void MissingFileOnTheCommandLineShowsNothing()
        {
            string missing = Path.Combine(ProgramRun.NewFolder(), "missing.vsdb");
            using (var run = new ProgramRun())
            {
                // A path that does not exist must open neither a table nor a chart.
                WyMainForm.ShowStoredValues(run, new List<string> { missing });
                Application.DoEvents();
                Assert.Empty(OpenForms<WyShowStoredValuesForm>());
                Assert.Empty(OpenForms<WyChartForm>());
            }
            // Opening the missing path must not create the file as a side effect.
            Assert.False(File.Exists(missing));
        }
    }
}
