/*
 * Base for the export file formats; it can spread one continuous export over several files by time
 * interval. Created files are kept in a list where position n holds the file for the nth interval
 * since the export start, and GetFile creates missing ones on demand through the subclass's
 * CreateFile. A write cycle is BeginWrite, then WriteValue or WriteValueLine calls, then EndWrite,
 * which closes files of intervals before the earliest line time of that cycle; Close hands every
 * file to CloseFile at the end.
 */
using System;
using System.Collections.Generic;
using lordaNor.Elements.InputElements;

namespace lordaNor.Elements.OutputElements.UnifiedDataExport
{
    internal abstract class WyDataExporterFileFormat
    {
        private readonly List<object> _files;
        protected readonly WyDataExporter _parentDataExporter;
        protected abstract object CreateFile(int fileIndex);
        public abstract bool Open(DateTime startTime);
        /// <summary>
        /// Earliest line time written in the current cycle; MaxValue means no line was written.
        /// </summary>
        protected DateTime _youngestCycleTime = DateTime.MaxValue;

        public WyDataExporterFileFormat(WyDataExporter parentDataExporter)
        {
            _parentDataExporter = parentDataExporter;
            _files = new List<object>();
        }

        public virtual void BeginWrite()
        {
            _youngestCycleTime = DateTime.MaxValue;
        }

        public virtual void WriteValue(IWyInputElement inputElement, WyAngleData angleData)
        {
        }

        public virtual void WriteValueLine(DateTime startTime, WyAngleData?[] angleData)
        {
            // Only this method lowers the earliest time; WriteValue leaves it unchanged, so a
            // cycle with nothing but WriteValue calls closes nothing in EndWrite.
            if (startTime < _youngestCycleTime)
                _youngestCycleTime = startTime;
        }

        public virtual void EndWrite()
        {
            if (_youngestCycleTime < DateTime.MaxValue)
            {
                // If the earliest time falls in file 3, files 0 to 2 go to CloseFile. Those same
                // files are passed again in later cycles and once more in Close.
                int closeMaxIndex = GetFileIndex(_youngestCycleTime);
                for (int fileIndex = 0; fileIndex < closeMaxIndex; ++fileIndex)
                    CloseFile(_files[fileIndex]);
            }
        }

        public virtual void Close()
        {
            foreach (object file in _files)
            {
                CloseFile(file);
            }
        }

        protected virtual void CloseFile(object file)
        {
        }

        protected int GetFileIndex(DateTime valueStartTime)
        {
            // SingleValue and Manual mode always write to a single file.
            if (_parentDataExporter.DataExportMode != WyDataExportMode.Continuous)
            {
                return 0;
            }

            DateTime exportStart = _parentDataExporter.StartTime;
            if (_parentDataExporter.FileCreationInterval == WyDataExporterFileCreationInterval.Monthly)
            {
                // Calendar months between export start and value: a start in month 11 and a value
                // in month 2 of the following year give 12 + 2 - 11 = 3.
                return (valueStartTime.Year - exportStart.Year) * 12 + valueStartTime.Month - exportStart.Month;
            }

            TimeSpan fileCreationScope = GetFileCreationScope();
            // Never, and any other interval without a fixed length, keeps everything in file 0.
            if (fileCreationScope == TimeSpan.Zero)
            {
                return 0;
            }

            // Intervals are counted from DateTime.MinValue, so they align with whole hours,
            // midnights and fixed seven-day boundaries, not with the export start. With hourly
            // files, an export started at 10:30 puts a value at 12:15 in file 12 - 10 = 2.
            long exportStartInFileCreationScopes = exportStart.Ticks / fileCreationScope.Ticks;
            long valueStartInFileCreationScopes = valueStartTime.Ticks / fileCreationScope.Ticks;
            return (int)(valueStartInFileCreationScopes - exportStartInFileCreationScopes);
        }

        /// <summary>
        /// The length of the interval a file covers; zero when there is one file only or the
        /// interval has no fixed length (monthly).
        /// </summary>
        private TimeSpan GetFileCreationScope()
        {
            switch (_parentDataExporter.FileCreationInterval)
            {
                case WyDataExporterFileCreationInterval.Hourly:
                    return TimeSpan.FromHours(1);
                case WyDataExporterFileCreationInterval.Daily:
                    return TimeSpan.FromDays(1);
                case WyDataExporterFileCreationInterval.Weekly:
                    return TimeSpan.FromDays(7);
                default:
                    return TimeSpan.Zero;
            }
        }

        /// <summary>
        /// The measurement start of a file: the export start for the first file, the begin of its
        /// interval for the files after it.
        /// </summary>
        protected DateTime GetStartTime(int fileIndex)
        {
            DateTime exportStart = _parentDataExporter.StartTime;
            if (fileIndex == 0)
            {
                return exportStart;
            }
            else if (_parentDataExporter.FileCreationInterval == WyDataExporterFileCreationInterval.Monthly)
            {
                // Later monthly files start at midnight on the first of their month: a start in
                // month 5 with index 2 gives the first of month 7.
                return new DateTime(exportStart.Year, exportStart.Month, 1, 0, 0, 0, exportStart.Kind).AddMonths(fileIndex);
            }
            else
            {
                long fileCreationScope = GetFileCreationScope().Ticks;
                // Later files start at their interval boundary: for daily files, index 2 after an
                // export started at 10:30 starts at midnight two days after the start day.
                return new DateTime((exportStart.Ticks / fileCreationScope + fileIndex) * fileCreationScope, exportStart.Kind);
            }
        }

        protected object GetFile(DateTime timeStamp)
        {
            int fileIndex = GetFileIndex(timeStamp);
            // an interval without values still gets its file, so that file n stays at index n
            while (fileIndex >= _files.Count)
            {
                object file = CreateFile(_files.Count);
                _files.Add(file);
            }
            return _files[fileIndex];
        }
    }
}
