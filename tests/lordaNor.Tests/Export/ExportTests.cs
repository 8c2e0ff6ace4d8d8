/*
 * Runs small programs that sample constant or imported angle values and checks the files the data
 * exporter writes: VSDB databases and semicolon-separated CSV. `NewExporter` builds a start/stop
 * sampler and an exporter that share the same constants, and `Run` executes the program through
 * `ProgramRun`, optionally polling a callback that can press the exporter's Next button or end the
 * run early. Each test then opens the written file and checks its header, measurement mode, rows
 * and values. Further tests cover hourly file splitting, converting a VSDB file to CSV, loading
 * old saver elements from XML and refusing a file that is not a database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using lordaNor.Elements;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements.UnifiedDataExport;
using lordaNor.Elements.SamplerElements;
using Xunit;

namespace lordaNor.Tests.Export
{
    public class ExportTests
    {
        /// <summary>
        /// Builds a 100 ms start/stop sampler and an exporter that overwrites its file, then adds
        /// each constant to the program, the sampler and the exporter in the same order, so
        /// exporter input `i` is sampler input `i`.
        /// </summary>
        private static WyDataExporter NewExporter(WyProgram program, string folder, WyDataExporterFileFormatType format, WyDataExportMode mode, params double[] constants)
        {
            var sampler = new WyStartStopSampler(program) { SamplingInterval = TimeSpan.FromMilliseconds(100) };
            program.AddElement(sampler);
            var exporter = new WyDataExporter(program)
            {
                DataExporterFileFormatType = format,
                DataExportMode = mode,
                DataExporterFileHandlingMode = WyFileCreationHandling.AlwaysOverwrite,
                DataExporterFilePath = new WyDataExporterFilePath(Path.Combine(folder, "export.x")),
            };
            exporter.SamplerElement = sampler;
            foreach (double value in constants)
            {
                var constant = new WyConstant(program) { AngleValue = value };
                program.AddElement(constant);
                sampler.AddInputElement(constant);
                exporter.AddInputElement(constant);
            }
            // The exporter is added to the program only after all the elements it reads from.
            program.AddElement(exporter);
            return exporter;
        }

        /// <summary>
        /// The `ProgramRun` is disposed as soon as the run returns; the same program object is
        /// handed back so its start time can be checked.
        /// </summary>
        private static WyProgram Run(WyProgram program, int runMs, Func<bool> done = null)
        {
            using (var run = new ProgramRun())
            {
                run.Run(program, runMs, done);
            }
            return program;
        }

        [Fact]
        public void ContinuousVsdbHoldsTheSampledValues()
        {
            string folder = ProgramRun.NewFolder();
            WyProgram program = ProgramRun.NewProgram();
            WyDataExporter exporter = NewExporter(program, folder, WyDataExporterFileFormatType.Vsdb, WyDataExportMode.Continuous, 0.25, -0.5);
            exporter.DataExporterHeader.NameOfOperator = "Operator";
            // At 1500 ms with a 100 ms interval more than three samples are expected.
            Run(program, 1500);

            WyVsdbDatabase db = WyVsdbDatabase.CreateDatabaseForReading(Path.Combine(folder, "export.vsdb"));
            WyVsdbMeasurementConfiguration config = db.GetMeasurementConfigurations().Single();
            Assert.Equal(WyVsdbMeasurementMode.Continuous, db.GetMeasurementMode(config.Id));
            Assert.Equal(program.StartTime, config.StartTime);
            Assert.Equal("Operator", config.NameOfOperator);
            // Names are checked for the second input to show that the inputs are stored in the
            // exporter's order.
            Assert.Equal(exporter.InputElements[1].ElementName, db.GetInputElementName(config.Id, config.InputElements[1].Id));
            int count = db.GetContinuousAngleDataCount(config.InputElements[0].Id);
            Assert.True(count > 3, "values: " + count);
            using (var reader = db.GetContinuousAngleDataReader(config.InputElements[1].Id))
            {
                Assert.True(reader.Read());
                // The continuous data of the second input starts with its constant, -0.5.
                Assert.Equal(-0.5, new WyAngleData(reader, WyValueType.Angle).Value);
            }
        }

        [Fact]
        public void CsvHasTheHeaderAndOneRowPerSample()
        {
            string folder = ProgramRun.NewFolder();
            // A stale file at the same path shows that the overwrite mode replaces it rather than
            // appending.
            File.WriteAllText(Path.Combine(folder, "export.csv"), "old");
            WyProgram program = ProgramRun.NewProgram();
            WyDataExporter exporter = NewExporter(program, folder, WyDataExporterFileFormatType.Csv, WyDataExportMode.Continuous, 0.25);
            exporter.DataExporterHeader.NameOfObject = "Bridge";
            WyTimeZone timeZone = WyDynamSettings.TimeZone;
            // The time zone is a global setting, so it is forced to UTC to fix the "(UTC)" column
            // header and restored in `finally` even if the run throws.
            WyDynamSettings.TimeZone = WyTimeZone.UTC;
            try
            {
                Run(program, 1500);
            }
            finally
            {
                WyDynamSettings.TimeZone = timeZone;
            }

            // The export folder is stored in compact form as the project directory placeholder.
            Assert.Equal("[ProjectDir]", exporter.DataExporterFilePath.CompactFolderPath);
            string[] lines = File.ReadAllLines(Path.Combine(folder, "export.csv"));
            Assert.Equal("sep=;", lines[0]);
            Assert.Equal("Name of object;Bridge", lines[2]);
            Assert.Equal("Date Time (UTC);Seconds since start (ms);" + exporter.InputElements[0].ElementName + " (rad)", lines[5]);
            // More than nine lines means more than three sample rows after the six header lines.
            Assert.True(lines.Length > 9, "rows: " + (lines.Length - 6));
            string[] row = lines[6].Split(';');
            // Only the first 16 characters are compared, so the first row matches the program
            // start to the minute.
            Assert.Equal(program.StartTime.ToString("yyyy-MM-dd HH:mm"), row[0].Substring(0, 16));
            Assert.Equal("0", row[1]);
            Assert.Equal(0.25, double.Parse(row[2], System.Globalization.CultureInfo.InvariantCulture));
        }

        [Fact]
        public void ManualModeStoresOneRowPerNext()
        {
            string folder = ProgramRun.NewFolder();
            WyProgram program = ProgramRun.NewProgram();
            WyDataExporter exporter = NewExporter(program, folder, WyDataExporterFileFormatType.Vsdb, WyDataExportMode.Manual, 0.5);
            // Three value slots with two names: the third takes its number, "3", as its name.
            exporter.ValueNames.NumberOfValues = 3;
            exporter.ValueNames[0] = "Left";
            exporter.ValueNames[1] = "Right";
            int stored = 0;
            Run(program, 5000, () =>
            {
                var next = (Button)Application.OpenForms.OfType<WyDataExporterModeWindow>().Single().Controls.Find("buttonNext", true).Single();
                // Next is pressed only after the sampler holds a value for the input, and at most
                // twice; returning true at two presses ends the run.
                if (exporter.SamplerElement.GetLastValue(exporter.InputElements[0]).Validity != null && stored < 2)
                {
                    next.PerformClick();
                    stored++;
                }
                return stored == 2;
            });

            WyVsdbDatabase db = WyVsdbDatabase.CreateDatabaseForReading(Path.Combine(folder, "export.vsdb"));
            WyVsdbMeasurementConfiguration config = db.GetMeasurementConfigurations().Single();
            Assert.Equal(WyVsdbMeasurementMode.Constant, db.GetMeasurementMode(config.Id));
            Assert.Equal(new[] { "Left", "Right", "3" }, config.ValueNames.Select(name => name.ValueName));
            // The constant 0.5 is found in the second value slot, while the third slot, for which
            // Next was not pressed, stays NaN.
            Assert.Equal(0.5, config[config.InputElements[0], config.ValueNames[1]].Value);
            Assert.True(double.IsNaN(config[config.InputElements[0], config.ValueNames[2]].Value));
            // Stopping the program also closes the manual mode window.
            Assert.Empty(Application.OpenForms.OfType<WyDataExporterModeWindow>());
        }

        [Fact]
        public void ManualModeStoppedWithARowTakenBeforeAnyValueStoresNoValue()
        {
            string folder = ProgramRun.NewFolder();
            WyProgram program = ProgramRun.NewProgram();
            WyDataExporter exporter = NewExporter(program, folder, WyDataExporterFileFormatType.Vsdb, WyDataExportMode.Manual, 0.5);
            // With an hour between samples no value arrives during the run, so the first Next,
            // pressed at the first poll, stores NaN.
            exporter.SamplerElement.SamplingInterval = TimeSpan.FromHours(1);
            exporter.ValueNames.NumberOfValues = 2;
            Run(program, 5000, () =>
            {
                ((Button)Application.OpenForms.OfType<WyDataExporterModeWindow>().Single().Controls.Find("buttonNext", true).Single()).PerformClick();
                return true;
            });

            WyVsdbDatabase db = WyVsdbDatabase.CreateDatabaseForReading(Path.Combine(folder, "export.vsdb"));
            WyVsdbMeasurementConfiguration config = db.GetMeasurementConfigurations().Single();
            Assert.True(double.IsNaN(config[config.InputElements[0], config.ValueNames[0]].Value));
        }

        [Fact]
        public void SingleValueModeStoresTheFirstRowAndStops()
        {
            string folder = ProgramRun.NewFolder();
            WyProgram program = ProgramRun.NewProgram();
            WyDataExporter exporter = NewExporter(program, folder, WyDataExporterFileFormatType.Csv, WyDataExportMode.SingleValue, 0.5, 0.75);
            exporter.ValueNames.NumberOfValues = 1;
            bool stoppedItself = false;
            // The callback records whether the program reached `Stopped` by itself, which also
            // ends the wait.
            Run(program, 5000, () => stoppedItself = program.ProgramState == WyProgramState.Stopped);

            Assert.True(stoppedItself);
            string[] rows = File.ReadAllLines(Path.Combine(folder, "export.csv")).Skip(6).ToArray();
            // Exactly one row follows the six header lines; its first two columns are times, and
            // the rest are the two constants in input order.
            Assert.Equal(new[] { 0.5, 0.75 }, rows.Single().Split(';').Skip(2).Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)));
        }

        [Fact]
        public void NewFileEachHourWithTheHourAsMeasurementStart()
        {
            // three stored values an hour apart, replayed from the program start on
            string folder = ProgramRun.NewFolder();
            // A fixed UTC hour from which three values are stored, one hour apart; each value
            // equals its hour index 0, 1 or 2, which is what each output file is checked for.
            DateTime stored = new DateTime(2020, 1, 1, 8, 0, 0, DateTimeKind.Utc);
            WyProgram program = ProgramRun.NewProgram();
            WyVsdbDatabase source = WyVsdbDatabase.CreateNewDatabase(Path.Combine(folder, "source.vsdb"));
            long measurement = source.PutMeasurementConfiguration(WyVsdbMeasurementMode.Continuous, stored, "", "", "");
            var importer = new WyValueImporter(program) { ElementName = "Incl" };
            source.PutInputElements(measurement, new IWyInputElement[] { importer });
            for (int hour = 0; hour < 3; hour++)
                source.PutContinuousValue(source.GetInputElementId(measurement, importer), new WyAngleData(hour, new WyTimeRange(stored.AddHours(hour), stored.AddHours(hour).AddSeconds(1))));
            importer.FilePath = Path.Combine(folder, "source.vsdb");
            // The importer replays the source measurement through a remote input element that
            // points at its own input id in that database.
            importer.RemoteInputElement = new WyVsdbRemoteInputElement(source, measurement, source.GetInputElementId(measurement, importer), -1);
            program.AddElement(importer);
            // A throughput sampler is used here, and the exporter splits its output into a new
            // file each hour.
            var sampler = new WyThroughputSampler(program);
            program.AddElement(sampler);
            sampler.AddInputElement(importer);
            var exporter = new WyDataExporter(program)
            {
                DataExporterFileFormatType = WyDataExporterFileFormatType.Vsdb,
                DataExporterFileHandlingMode = WyFileCreationHandling.AlwaysOverwrite,
                DataExporterFilePath = new WyDataExporterFilePath(Path.Combine(folder, "export.x")),
                FileCreationInterval = WyDataExporterFileCreationInterval.Hourly,
            };
            exporter.SamplerElement = sampler;
            exporter.AddInputElement(importer);
            program.AddElement(exporter);
            Run(program, 1500);
            // a second run at the same path replaces the files of the first
            Run(program, 1500);

            // Floors the start to its full hour and adds one; a start at 10:37:12 gives 11:00:00,
            // the start of the second file.
            DateTime hourAfterStart = new DateTime(program.StartTime.Ticks / TimeSpan.TicksPerHour * TimeSpan.TicksPerHour, DateTimeKind.Utc).AddHours(1);
            string[] files = { "export.vsdb", "export #1.vsdb", "export #2.vsdb" };
            // The first file starts at the program start, and each later file at the following
            // full hour.
            DateTime[] starts = { program.StartTime, hourAfterStart, hourAfterStart.AddHours(1) };
            for (int i = 0; i < 3; i++)
            {
                WyVsdbDatabase db = WyVsdbDatabase.CreateDatabaseForReading(Path.Combine(folder, files[i]));
                WyVsdbMeasurementConfiguration config = db.GetMeasurementConfigurations().Single();
                Assert.Equal(starts[i], config.StartTime);
                using (var reader = db.GetContinuousAngleDataReader(config.InputElements.Single().Id))
                {
                    Assert.True(reader.Read());
                    // Each file holds exactly one value, and it equals the file's index.
                    Assert.Equal(i, new WyAngleData(reader, WyValueType.Angle).Value);
                    Assert.False(reader.Read());
                }
            }
            // Three hourly values give three files and no fourth.
            Assert.False(File.Exists(Path.Combine(folder, "export #3.vsdb")));
        }

        [Fact]
        public void VsdbWrittenByTheExporterConvertsToCsv()
        {
            string folder = ProgramRun.NewFolder();
            WyProgram program = ProgramRun.NewProgram();
            WyDataExporter exporter = NewExporter(program, folder, WyDataExporterFileFormatType.Vsdb, WyDataExportMode.Continuous, 0.25, -0.5);
            exporter.DataExporterHeader.Comment = "converted";
            Run(program, 1500);

            WyVsdbDatabase db = WyVsdbDatabase.CreateDatabaseForReading(Path.Combine(folder, "export.vsdb"));
            List<WyVsdbInputElement> inputs = db.GetMeasurementConfigurations().Single().InputElements;
            // The number of stored samples must equal the number of CSV rows after the six header
            // lines.
            int count = db.GetContinuousAngleDataCount(inputs[0].Id);
            string csv = Path.Combine(folder, "converted.csv");
            // The first angle format preset is used; the header then shows "rad" after each input
            // name.
            WyDataExportVsdbToCsvConverter.Convert(db, csv, WyAngleFormat.AngleFormatPresets[0], inputs);

            string[] lines = File.ReadAllLines(csv);
            Assert.Equal("Comment;converted", lines[3]);
            Assert.EndsWith(";" + inputs[0].Name + " rad;" + inputs[1].Name + " rad", lines[5]);
            Assert.Equal(count, lines.Length - 6);
            Assert.Equal(new[] { 0.25, -0.5 }, lines[6].Split(';').Skip(2).Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)));
        }

        [Fact]
        public void LegacySaversLoadAsDataExporters()
        {
            string folder = ProgramRun.NewFolder();
            var document = new System.Xml.XmlDocument();
            // Four old saver elements in the V1_2_0 XML format, with paths ending in the test
            // folder plus a separator.
            document.LoadXml(string.Format(@"<project><program id='1' name='Old' description=''><elements><inputElements/><samplerElements/><outputElements>
                <csvWriter id='11' name='Csv' filePath='{0}old.csv' periodicFileCycle='0'/>
                <valueSaver id='12' name='Db' databasePath='{0}old.vsdb' fileCreationHandling='AlwaysOverwrite' periodicFileCycle='3600000000'/>
                <singleValueSaver id='13' name='Single' filePath='{0}single.vsdb'/>
                <multiValueSaver id='14' name='Multi' filePath='{0}multi.vsdb' numberOfValues='5' periodicFileCycle='31536000000000'/>
                </outputElements></elements></program></project>", folder + Path.DirectorySeparatorChar));
            // Loading into a dummy project turns each old saver into a data exporter.
            WyProgram program = WyProgram.LoadFromXml(new WyProject(WyProject.CreationParameter.DummyProject), document.DocumentElement, DynamProjectFileVersion.V1_2_0).Single();

            // Keyed by element name; `ToDictionary` would throw if two elements loaded with the
            // same name.
            var exporters = program.OutputElements.Cast<WyDataExporter>().ToDictionary(e => e.ElementName);
            Assert.Equal(new[] { "Csv", "Db", "Single", "Multi" }, exporters.Keys);
            Assert.Equal(WyDataExporterFileFormatType.Csv, exporters["Csv"].DataExporterFileFormatType);
            Assert.Equal("[ProjectDir]", exporters["Csv"].DataExporterFilePath.CompactFolderPath);
            // The compact file name drops the folder and the extension.
            Assert.Equal("old", exporters["Db"].DataExporterFilePath.CompactFileName);
            Assert.Equal(WyFileCreationHandling.AlwaysOverwrite, exporters["Db"].DataExporterFileHandlingMode);
            // The old `periodicFileCycle` values load as hourly for the database saver and as
            // monthly for the multi-value saver.
            Assert.Equal(WyDataExporterFileCreationInterval.Hourly, exporters["Db"].FileCreationInterval);
            Assert.Equal(WyDataExportMode.SingleValue, exporters["Single"].DataExportMode);
            Assert.Equal(WyDataExportMode.Manual, exporters["Multi"].DataExportMode);
            Assert.Equal(5, exporters["Multi"].ValueNames.NumberOfValues);
            Assert.Equal(WyDataExporterFileCreationInterval.Monthly, exporters["Multi"].FileCreationInterval);
        }

        [Fact]
        public void NonSqliteFileIsRefusedAndLeftAsItIs()
        {
            string path = Path.Combine(ProgramRun.NewFolder(), "text.vsdb");
            // The text is long enough to fill a file header, so the check must refuse it by
            // content rather than by size.
            File.WriteAllText(path, "no database in here, just some text that is long enough to be read as a header");

            Assert.False(WyVsdbDatabase.IsFileValidDatabase(path));
            Assert.Throws<WyVsdbDatabaseException>(() => WyVsdbDatabase.CreateDatabaseForReading(path));
            // Opening fails without changing the file: its text is still there afterwards.
            Assert.StartsWith("no database in here", File.ReadAllText(path));
        }
    }
}
