/*
 * Buffers samples per input element and turns them into CSV lines. Each line collects the samples
 * that share exactly the same validity start time, one slot per element of the parent exporter.
 * WriteValue adds each sample to a line and then writes out, oldest first, every buffered line
 * that sits before the newest complete line; Close flushes whatever is left. The CSV subclass
 * supplies the file operations. Open fixes the target path, asking the user when the handling mode
 * says so, and must therefore run before CreateFile. CreateFile opens a numbered file and writes
 * the header, and WriteValueLine formats each row.
 */
using System;
using System.IO;
using lordaNor.Elements.InputElements;
using lordaNor.Forms;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using Calsaria.Support.Units;
using WeifenLuo.WinFormsUI.Docking;

namespace lordaNor.Elements.OutputElements.UnifiedDataExport
{
    /// <summary>
    /// Base class for handling a specific data export file format
    /// </summary>
    internal abstract class WyBufferedDataExporterFileFormat : WyDataExporterFileFormat
    {
        /// <summary>
        /// One buffered output row, holding a slot for every input element and a fixed start time.
        /// </summary>
        class ValueLine
        {
            WyDataExporter _parentDataExporter;
            DateTime _startTime; public DateTime StartTime { get { return _startTime; } }
            WyAngleData?[] _angleData; public WyAngleData?[] AngleData { get { return _angleData; } }
            bool _complete = false; public bool Complete { get { return _complete; } }
                
            /// <summary>
            /// The first sample sets the start time that every later sample must match.
            /// </summary>
            public ValueLine(WyDataExporter parentDataExporter, IWyInputElement inputElement, WyAngleData angleData)
            {
                _parentDataExporter = parentDataExporter;
                _startTime = angleData.Validity.StartTime;
                _angleData = new WyAngleData?[_parentDataExporter.InputElements.Count];
                _complete = false;
                AddValue(inputElement, angleData);
            }

            /// <summary>
            /// Accepts only an exact start-time match. A second sample for the same element
            /// overwrites the first, and an element missing from the exporter's list gives index
            /// -1, which throws IndexOutOfRangeException.
            /// </summary>
            public bool AddValue(IWyInputElement inputElement, WyAngleData angleData)
            {
                if (angleData.Validity.StartTime == _startTime)
                {
                    int inputElementIndex = _parentDataExporter.InputElements.IndexOf(inputElement);
                    _angleData[inputElementIndex] = angleData;
                    _complete = isComplete();
                    return true;
                }
                else
                    return false;
            }

            /// <summary>
            /// A line is complete only when every slot holds a valid value; a single invalid sample
            /// keeps it incomplete unless that slot is later overwritten.
            /// </summary>
            private bool isComplete()
            {
                for (int i = 0; i < _angleData.Length; i++)
                {
                    if (_angleData[i] == null)
                    {
                        return false;
                    }
                    if (!_angleData[i].Value.IsValidValue)
                    {
                        return false;
                    }
                }
                return true;
            }

        }

        /// <summary>
        /// Lines are kept in the order their start time first arrived, oldest first.
        /// </summary>
        private LinkedList<ValueLine> _valueLines = new LinkedList<ValueLine>();

        public WyBufferedDataExporterFileFormat(WyDataExporter parentDataExporter)
            : base(parentDataExporter)
        {
        }

        /// <summary>
        /// Example with elements A and B. A at t1 creates L1. B at t2 creates L2. A at t2 completes
        /// L2, so L1 is written with an empty B cell. L2 stays buffered until a newer line
        /// completes or Close runs.
        /// </summary>
        public override void WriteValue(IWyInputElement inputElement, WyAngleData angleData)
        {
            //Try to add data to an existing value line, start from top to bottom (oldest --> newest)
            LinkedListNode<ValueLine> currLine = _valueLines.First;
            while (currLine != null && !currLine.Value.AddValue(inputElement, angleData))
            {
                currLine = currLine.Next;
            }
            //If no existing value lines can be added, create a new one
            if (currLine == null)
            {
                _valueLines.AddLast(new ValueLine(_parentDataExporter, inputElement, angleData));
            }

            //Find the youngest complete value line
            currLine = _valueLines.Last;
            while (currLine != null && !currLine.Value.Complete)
            {
                currLine = currLine.Previous;
            }
            //Save all value lines that are older than the complete and remove from buffer
            LinkedListNode<ValueLine> completeLine = currLine;
            if (completeLine != null)
            {
                // The loop stops at the complete node itself, so only the lines before it are
                // written; the complete line waits in the buffer.
                while (_valueLines.First != null && !ReferenceEquals(_valueLines.First, currLine))
                {
                    WriteValueLine(_valueLines.First.Value.StartTime, _valueLines.First.Value.AngleData);
                    _valueLines.RemoveFirst();
                }
            }
        }
        
        /// <summary>
        /// Lines left in the buffer are written in their buffer order, incomplete ones included,
        /// before the base class closes.
        /// </summary>
        public override void Close()
        {
            //Write out the unwritten values
            for (LinkedListNode<ValueLine> currLine = _valueLines.First; currLine != null; currLine = currLine.Next)
            {
                WriteValueLine(currLine.Value.StartTime, currLine.Value.AngleData);
            }
            _valueLines.Clear();
            base.Close();
        }
    }

    /// <summary>
    /// Handling a specific data export file format into Csv
    /// </summary>
    internal class WyDataExporterFileFormatCsv : WyBufferedDataExporterFileFormat
    {
        #region Static Methods
        /// <summary>
        /// Used both in the "sep=" header line and between every cell.
        /// </summary>
        public static string DefaultListSeparator { get { return ";"; } }
        #endregion
        #region Member attributes
        /// <summary>
        /// Set from the first line written by this instance; it is the zero point of the
        /// milliseconds column.
        /// </summary>
        DateTime? _samplingStartTime = null;
        /// <summary>
        /// the file path chosen in Open
        /// </summary>
        WyDataExporterFilePath _csvFilePath;

        #endregion
        public WyDataExporterFileFormatCsv(WyDataExporter parentDataExporter)
            : base(parentDataExporter)
        {
        }

        /// <summary>
        /// Writes the "sep=" line and the operator, object and comment lines, where a blank value
        /// becomes "not set". Then comes an empty line and the column row: a time column labelled
        /// UTC or Localtime, the milliseconds column, and one column per given header.
        /// </summary>
        public static void WriteHeader(StreamWriter csvFile, string separator, string nameOfOperator, string nameOfObject, string comment, params string[] columnHeaders)
        {
            csvFile.WriteLine(String.Format("sep={0}", separator));
            csvFile.WriteLine(String.Format("Name of operator{0}{1}", separator, String.IsNullOrWhiteSpace(nameOfOperator) ? "not set" : nameOfOperator));
            csvFile.WriteLine(String.Format("Name of object{0}{1}", separator, String.IsNullOrWhiteSpace(nameOfObject) ? "not set" : nameOfObject));
            csvFile.WriteLine(String.Format("Comment{0}{1}", separator, String.IsNullOrWhiteSpace(comment) ? "not set" : comment));
            csvFile.WriteLine();
            csvFile.Write("Date Time ({0})", WyDynamSettings.TimeZone == WyTimeZone.UTC ? "UTC" : "Localtime");
            csvFile.Write("{0}Seconds since start (ms)", separator);
            foreach (string columnHeader in columnHeaders)
            {
                csvFile.Write("{0}{1}", separator, columnHeader);
            }
            csvFile.WriteLine();
        }

        /// <summary>
        /// Index 0 passes the suffix ".csv" and index 2, for example, passes " #2.csv" to
        /// GetExpandedFilePath. FileMode.Create overwrites an existing file, and FileShare.Read
        /// lets other programs read it while it is being written.
        /// </summary>
        protected override object CreateFile(int fileIndex)
        {
            string filePath;
            if (fileIndex == 0)
            {
                filePath = _csvFilePath.GetExpandedFilePath(".csv");
            }
            else
            {
                filePath = _csvFilePath.GetExpandedFilePath(" #" + fileIndex.ToString() + ".csv");
            }

            //Ensure directory path exists:
            var directory = System.IO.Path.GetDirectoryName(filePath);
            // Creates any missing folders on the path; an existing folder is left as it is.
            System.IO.Directory.CreateDirectory(directory);

            FileStream csvFileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.Read, 512);
            StreamWriter csvFile = new StreamWriter(csvFileStream, Encoding.UTF8);
            
            //Write Header
            string[] columnHeaders;
            columnHeaders = new string[_parentDataExporter.InputElements.Count];
            for (int i = 0; i < _parentDataExporter.InputElements.Count; i++)
            {
                var inputElement = _parentDataExporter.InputElements[i];
                string unitName = _parentDataExporter.AngleFormatPreset.AngleUnit.GetPostfix();
                if (inputElement.ValueType == WyValueType.Temperature)
                {
                    unitName = Temperature.DefaultTemperatureFormat.TemperatureUnit.GetPostfix();
                }
                // Headers here look like "name (unit)", which differs from the vsdb converter's
                // "name unit".
                columnHeaders[i] = string.Format("{0} ({1})", inputElement.ElementName, unitName);
            }
            WriteHeader(csvFile, DefaultListSeparator,
                _parentDataExporter.DataExporterHeader.NameOfOperator,
                _parentDataExporter.DataExporterHeader.NameOfObject,
                _parentDataExporter.DataExporterHeader.Comment,
                columnHeaders
                );

            return csvFile;
        }

        /// <summary>
        /// AlwaysAsk always shows the dialog, AskWhenExists shows it only when the file exists, and
        /// AlwaysOverwrite never shows it. Abort, or Cancel in the save dialog, returns false. Any
        /// other result keeps or replaces the path, then deletes the existing file and stores the
        /// path.
        /// </summary>
        public override bool Open(DateTime startTime)
        {
            string filePath = _parentDataExporter.DataExporterFilePath.GetExpandedFilePath(".csv");

            bool showDialog = false;
            switch (_parentDataExporter.DataExporterFileHandlingMode)
            {
                case WyFileCreationHandling.AlwaysAsk:
                    showDialog = true;
                    break;
                case WyFileCreationHandling.AlwaysOverwrite:
                    //Do nothing
                    break;
                case WyFileCreationHandling.AskWhenExists:
                    if (File.Exists(filePath))
                        showDialog = true;
                    break;
            }
            if (showDialog)
            {
                WyFileHandlingDialog fileHandlingDlg = new WyFileHandlingDialog(_parentDataExporter);
                WyFileHandlingDialog.FileHandlingDialogResults result = fileHandlingDlg.ShowDialogWithResult();
                switch (result)
                {
                    case WyFileHandlingDialog.FileHandlingDialogResults.Abort:
                        return false;
                    case WyFileHandlingDialog.FileHandlingDialogResults.UseCurrentFile:
                        break;
                    case WyFileHandlingDialog.FileHandlingDialogResults.ChangeFile:
                        SaveFileDialog fileDlg = new SaveFileDialog
                        {
                            InitialDirectory = Path.GetDirectoryName(filePath),
                            FileName = Path.GetFileName(filePath),
                        };
                        DialogResult dialogResult = fileDlg.ShowDialog();
                        switch (dialogResult)
                        {
                            case DialogResult.OK:
                                filePath = fileDlg.FileName;
                                break;
                            case DialogResult.Cancel:
                                return false;
                        }
                        break;
                }
            }

            // Existing data is deleted here, before any file is created.
            if (File.Exists(filePath))
                File.Delete(filePath);

            _csvFilePath = new WyDataExporterFilePath(filePath);
            return true;
        }

        /// <summary>
        /// Records the first timestamp it sees and passes it on as the base of the milliseconds
        /// column.
        /// </summary>
        public void WriteValueLine(StreamWriter csvFile, WyDynamAngleFormatPreset angleFormat, DateTime startTime, WyAngleData?[] angleData)
        {
            if (_samplingStartTime == null)
            {
                _samplingStartTime = startTime;
            }
            StWriteValueLine(csvFile, angleFormat, startTime, angleData, _samplingStartTime);
        }

        /// <summary>
        /// Produces, for example, "2024-01-01 10:00:01,250;1250;…" for a sample 1.25 s after the
        /// sampling start. A null or NaN value becomes an empty cell, so the column count stays
        /// fixed. A null samplingStartTime throws InvalidOperationException.
        /// </summary>
        public static void StWriteValueLine(StreamWriter csvFile, WyDynamAngleFormatPreset angleFormat, DateTime startTime, WyAngleData?[] angleData, DateTime? samplingStartTime)
        {
            //Write dateTime timestamp
            StringBuilder line = new StringBuilder();
            DateTime dtTime = startTime;
            switch (WyDynamSettings.TimeZone)
            {
                case WyTimeZone.Localtime:
                    dtTime = dtTime.ToLocalTime();
                    break;
                case WyTimeZone.UTC:
                    break;
                default:
                    break;
            }
            // A comma, not a dot, separates seconds from milliseconds.
            line.Append(dtTime.ToString("yyyy-MM-dd HH:mm:ss,fff"));
            line.Append(DefaultListSeparator);
            line.Append(string.Format("{0}", (startTime - samplingStartTime).Value.TotalMilliseconds));

            for (int i = 0; i < angleData.Length; i++)
            {
                WyAngleData? data = angleData[i];
                if (data != null &&  !Double.IsNaN(data.Value.Value))
                {
                    line.AppendFormat("{0}{1}", DefaultListSeparator, data.Value.ToStringExact(angleFormat, false));
                }
                else
                {
                    line.Append(DefaultListSeparator);
                }
            }
            csvFile.WriteLine(line);
        }

        /// <summary>
        /// Constant-mode line: the value name takes the place of the two time columns.
        /// </summary>
        public static void WriteValueLine(StreamWriter csvFile, WyDynamAngleFormatPreset angleFormat, string valueName, WyAngleData?[] angleData)
        {
            StringBuilder line = new StringBuilder();
            line.Append(valueName);

            for (int i = 0; i < angleData.Length; i++)
            {
                WyAngleData? data = angleData[i];
                if (data != null && !Double.IsNaN(data.Value.Value))
                {
                    line.AppendFormat("{0}{1}", DefaultListSeparator, data.Value.ToStringExact(angleFormat, false));
                }
                else
                {
                    line.Append(DefaultListSeparator);
                }
            }
            csvFile.WriteLine(line);
        }

        public override void WriteValueLine(DateTime startTime, WyAngleData?[] angleData)
        {
            // The base class handles the line first; then the writer for this time is fetched from
            // GetFile and the row is appended to it.
            base.WriteValueLine(startTime, angleData);

            var csvFile = (StreamWriter)GetFile(startTime);
            this.WriteValueLine(csvFile, _parentDataExporter.AngleFormatPreset, startTime, angleData);
        }

        protected override void CloseFile(object file)
        {
            var csvFile = (StreamWriter)file;
            // Closing the StreamWriter also closes the FileStream that CreateFile wrapped in it.
            csvFile.Close();
        }
    }
}
