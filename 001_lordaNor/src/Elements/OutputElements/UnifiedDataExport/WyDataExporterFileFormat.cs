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
            if (startTime < _youngestCycleTime)
                _youngestCycleTime = startTime;
        }

        public virtual void EndWrite()
        {
            if (_youngestCycleTime < DateTime.MaxValue)
            {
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
            if (_parentDataExporter.DataExportMode != WyDataExportMode.Continuous)
            {
                return 0;
            }

            TimeSpan fileCreationScope;
            switch (_parentDataExporter.FileCreationInterval)
            {
                case WyDataExporterFileCreationInterval.Never:
                    return 0;
                case WyDataExporterFileCreationInterval.Hourly:
                    fileCreationScope = TimeSpan.FromHours(1);
                    break;
                case WyDataExporterFileCreationInterval.Daily:
                    fileCreationScope = TimeSpan.FromDays(1);
                    break;
                case WyDataExporterFileCreationInterval.Weekly:
                    fileCreationScope = TimeSpan.FromDays(7);
                    break;
                default:
                    return 0;
            }

            long exportStartInFileCreationScopes = _parentDataExporter.StartTime.Ticks / fileCreationScope.Ticks;
            long valueStartInFileCreationScopes = valueStartTime.Ticks / fileCreationScope.Ticks;
            return (int)(valueStartInFileCreationScopes - exportStartInFileCreationScopes);
        }

        protected DateTime GetStartTime(int fileIndex)
        {
            if (fileIndex == 0)
            {
                return _parentDataExporter.StartTime;
            }
            else
            {
                return DateTime.MinValue;
            }
        }

        protected object GetFile(DateTime timeStamp)
        {
            int fileIndex = GetFileIndex(timeStamp);
            if (fileIndex >= _files.Count)
            {
                object file = CreateFile(fileIndex);
                _files.Add(file);
            }
            return _files[fileIndex];
        }
    }
}
