/*
 * Writes the data of a stored vsdb database to a UTF-8 CSV file, replacing any existing file. Only
 * the first measurement configuration is used, and when there is none no file is created. The
 * header has one column per input element, giving its name and unit. In continuous mode the rows
 * are built by reading one data reader per element side by side; in constant mode there is one row
 * per value name. The file is closed in a finally block, even if writing fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Data.SQLite;
using lordaNor.Elements.InputElements;
using Calsaria.Support.Units;
using WeifenLuo.WinFormsUI.Docking;

namespace lordaNor.Elements.OutputElements.UnifiedDataExport
{
    internal static class WyDataExportVsdbToCsvConverter
    {
        /// <summary>
        /// Converts a vsdb database to a csv file
        /// </summary>
        /// <param name="db"></param>
        /// <param name="csvFile"></param>
        /// <param name="angleFormat"></param>
        /// <param name="inputElements"></param>
        public static void Convert(WyVsdbDatabase db, string csvFile, WyDynamAngleFormatPreset angleFormat, List<WyVsdbInputElement> inputElements)
        {
            var mConfig = db.GetMeasurementConfigurations().FirstOrDefault();
            if (mConfig != null)
            {
                // Passing false for the append argument overwrites an existing file.
                StreamWriter file = new StreamWriter(csvFile, false, Encoding.UTF8);
                try
                {
                //Write csv header
                string[] columnHeaders = new string[inputElements.Count];
                for (int i = 0; i < inputElements.Count; i++)
                {
                    WyVsdbInputElement inEl = inputElements[i];
                    // Temperature columns carry the default temperature unit, and every other
                    // column carries the angle unit of angleFormat. The result is "name unit"
                    // without parentheses.
                    string unitName = inEl.ValueType == WyValueType.Temperature ? Temperature.DefaultTemperatureFormat.TemperatureUnit.GetPostfix() : angleFormat.AngleUnit.GetPostfix();
                    columnHeaders[i] = String.Format("{0} {1}", inEl.Name, unitName);
                }
                WyDataExporterFileFormatCsv.WriteHeader(file, WyDataExporterFileFormatCsv.DefaultListSeparator,
                    mConfig.NameOfOperator, mConfig.NameOfObject, mConfig.Comment, columnHeaders);

                //Get database content
                Dictionary<WyVsdbInputElement, SQLiteDataReader> readers = new Dictionary<WyVsdbInputElement, SQLiteDataReader>();
                switch (mConfig.MeasurementMode)
                {
                    case WyVsdbMeasurementMode.Continuous:
                        foreach (var inEl in inputElements)
                        {
                            // One reader per element, each opened before the loop and closed after
                            // it.
                            readers.Add(inEl, db.GetContinuousAngleDataReader(inEl.Id));
                        }
                        WyAngleData?[] valueLine = new WyAngleData?[inputElements.Count];
                        Boolean hasData = true;
                        DateTime? startTime = null;
                        // Each pass takes the next row from every reader, so the nth rows of all
                        // series share one CSV line whatever their timestamps are. An exhausted
                        // reader leaves an empty cell, and the loop ends once no reader returns a
                        // row.
                        while (hasData)
                        {
                            hasData = false;
                            // The line is stamped with the time of the last element that had a
                            // row. startTime keeps the first row read overall and is the base of
                            // the milliseconds column.
                            DateTime lastValidatyStartTime = DateTime.Now;
                            for (int i = 0; i < inputElements.Count; i++)
                            {
                                WyVsdbInputElement inEl = inputElements[i];
                                SQLiteDataReader reader = readers[inEl];
                                if (reader.Read())
                                {
                                    valueLine[i] = new WyAngleData(reader, inEl.ValueType);
                                    lastValidatyStartTime = valueLine[i].Value.Validity.StartTime;
                                    if (startTime == null) { startTime = lastValidatyStartTime; }
                                    hasData = true;
                                }
                                else
                                {
                                    valueLine[i] = null;
                                }
                            }
                            if (hasData)
                            {
                                WyDataExporterFileFormatCsv.StWriteValueLine(file, angleFormat, lastValidatyStartTime, valueLine, startTime);
                            }
                        }
                        foreach (SQLiteDataReader r in readers.Values)
                        {
                            r.Close();
                        }
                        break;
                    case WyVsdbMeasurementMode.Constant:
                        WyAngleData?[] valueList = new WyAngleData?[inputElements.Count];
                        // Each value name yields one line, with each element's constant value for
                        // that name in the element columns.
                        foreach (WyVsdbValueName valName in mConfig.ValueNames)
                        {
                            for (int j = 0; j < inputElements.Count; j++)
                            {
                                valueList[j] = new WyAngleData(db.GetConstantAngleData(inputElements[j].Id, valName.Id));
                            }
                            WyDataExporterFileFormatCsv.WriteValueLine(file, angleFormat, valName.ValueName, valueList);
                        }
                        break;
                    default:
                        break;
                }

                }
                finally
                {
                    file.Close();
                }
            }
        }
    }
}
