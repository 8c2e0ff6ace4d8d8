/*
 * Stores one input's samples in a temp file as fixed 24-byte records and reads them back by index
 * for the charts. Each record holds the value, then the start ticks, then the stop ticks. The
 * writer flushes after every record so that a second, read-only stream on the same file sees it at
 * once. First, Last, MinValue and MaxValue are kept in memory so that gap checks and axis ranges
 * need no file reads. Reads and writes share one lock, and the most recent read is cached so that
 * repeated requests for one index skip the file.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using lordaNor.Elements.InputElements;
using lordaNor.Resources;
using ZedGraph;

namespace lordaNor.Elements.SamplerElements
{
    public class WyTemporaryFile : IDisposable
    {
        private const int EntrySize = 3 * sizeof (double);     //Value + start ticks + stop ticks
        /// <summary>
        /// Sets the reader's buffer to 24 times this many bytes.
        /// </summary>
        private const int Swappiness = 1000000;

        private readonly WySamplerElementBase _sampler;
        private readonly IWyInputElement _inputElement;
        private readonly string _filePath;
        private BinaryWriter _fileWriter;
        private BinaryReader _fileReader;

        public int Count { get { return _pointCount; } }
        public bool HasDataStored { get { return Count > 0; } }

        public WyAngleData this[int index]
        {
            get {
                return GetAngleData(index);
            } }

        public WyAngleData First { get; private set; }
        public WyAngleData Last { get; private set; }
        public double MinValue { get; private set; }
        public double MaxValue { get; private set; }

        private readonly object _lock = new object();
        /// <summary>
        /// Index and value of the most recent GetAngleData read; -1 means nothing has been read
        /// yet.
        /// </summary>
        private int _lastReadAngleDataIndex = -1;
        private WyAngleData _lastReadAngleData;

        /// <summary>
        /// Same cache for GetPointPair, which also uses it to merge consecutive NaN entries.
        /// </summary>
        private int _lastReadPointPairIndex = -1;
        private PointPair _lastReadPointPair;
        private int _pointCount;

        public DateTime MinTime
        {
            get { if (First.Validity != null) return First.Validity.StartTime; return DateTime.MinValue; }

        }
        
        public DateTime MaxTime
        {
            // Without a last sample this returns one tick past DateTime.MinValue, so MaxTime -
            // MinTime is never zero in SetReaderPosition.
            get { if (Last.Validity != null) return Last.Validity.StopTime; return DateTime.MinValue + TimeSpan.FromTicks(1); }
        }

        public WyTemporaryFile(WySamplerElementBase sampler, IWyInputElement inputElement)
        {
            _sampler = sampler;
            _inputElement = inputElement;
            _filePath = Path.GetTempFileName();
            // FileShare.Read on the writer and FileShare.ReadWrite on the reader let both streams
            // stay open on the same file at once.
            _fileWriter = new BinaryWriter(new FileStream(_filePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read));
            _fileReader = new BinaryReader(new FileStream(_filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 24 * Swappiness));

            WyBus.WyDal.LogInfo("WyTemporaryFile", "Writing {0}'s data to {1}", inputElement.ElementName, _filePath); 
        }

        public void AddDataPoint(WyAngleData angleData)
        {            
            // Write position 0 means this is the first record, so it seeds First and the min/max
            // range.
            if (_fileWriter.BaseStream.Position == 0)
            {
                First = angleData;
                MinValue = First.Value;
                MaxValue = First.Value;
            }

            lock (_lock)
            {
                _fileWriter.Write(angleData.Value);
                _fileWriter.Write(angleData.Validity.StartTime.Ticks);
                _fileWriter.Write(angleData.Validity.StopTime.Ticks);

                Last = angleData;

                // NaN gap markers are left out of the min/max range so they cannot distort the
                // axis.
                if (!double.IsNaN(angleData.Value))
                {
                    if (angleData.Value < MinValue || double.IsNaN(MinValue)) MinValue = angleData.Value;
                    if (angleData.Value > MaxValue || double.IsNaN(MaxValue)) MaxValue = angleData.Value;
                }

                // Flushing each record makes it readable through the separate reader stream before
                // Count is raised.
                _fileWriter.Flush();

                _pointCount++;
            }
        }

        public WyAngleData GetAngleData(int index)
        {
            // The cached read is returned without checking Count or touching the file.
            if (index == _lastReadAngleDataIndex) return _lastReadAngleData;
                      
            if (index >= Count)
            {
                WyBus.WyDal.LogError("WyTemporaryFile", "Trying to access invalid datapoint index ( " + index + " / " + Count + " )");
                throw new Exception("Datapoint not available");
            }

            lock (_lock)
            {
                SetReaderIndex(index);

                _lastReadAngleData = new WyAngleData(_fileReader.ReadDouble(), _inputElement.ValueType,
                    new WyTimeRange(new DateTime(_fileReader.ReadInt64()), new DateTime(_fileReader.ReadInt64())));

                _lastReadAngleDataIndex = index;
                return _lastReadAngleData;
            }
        }

      

        /// <summary>
        /// Index Count is allowed and yields the last record's stop time, so the chart line extends
        /// to the end of the last sample.
        /// </summary>
        public PointPair GetPointPair(int index)
        {
            var isEndTimeIndex = index == Count;

            if (index == _lastReadPointPairIndex) return _lastReadPointPair;

            if (index > Count)
            {
                WyBus.WyDal.LogError("WyTemporaryFile", "Trying to access invalid datapoint index ( " + index + " / " + Count + " )");
                throw new Exception("Datapoint not available");
            }

            lock (_lock)
            {
                
                if (isEndTimeIndex) index--;

                SetReaderIndex(index);

                var value = _fileReader.ReadDouble();
                var startTime = _fileReader.ReadInt64();
                var endTime = _fileReader.ReadInt64();

                // X is seconds since program start: ticks / 10,000,000, e.g. a start 25,000,000
                // ticks after it gives 2.5.
                var pointPair = new PointPair((((isEndTimeIndex)?endTime:startTime) - _sampler.Program.StartTime.Ticks)/10000000.0, value);

                    
                // For a NaN record read directly after the previous index, the cached pair is
                // returned with its Y set to NaN instead of a new point, so a run of NaN entries
                // draws one gap.
                if (_lastReadPointPair != null && double.IsNaN(value) &&
                    _lastReadPointPairIndex + 1 == index)
                {
                    // Double NaN entries will trigger the rendering of several overlapping gaps.
                    value = _lastReadPointPair.Y;
                    _lastReadPointPair.Y = double.NaN;
                }
                else
                {
                    _lastReadPointPair = pointPair;
                }
                
                _lastReadPointPairIndex = isEndTimeIndex ? -2 : index;

                return _lastReadPointPair;
            }
        }

        private void SetReaderIndex(int index)
        {
            // Seeks only when the stream is not already at the record, so sequential reads avoid
            // needless seeks.
            var pos = index * EntrySize;
            if (_fileReader.BaseStream.Position != pos)
            {
                _fileReader.BaseStream.Seek(index * EntrySize, SeekOrigin.Begin); 
            }
        }

        private int SetReaderPosition(DateTime valueStartTime)
        {                      
            if (valueStartTime <= MinTime)
            {
                SetReaderIndex(0);
                return 0;
            }
            if (valueStartTime >= MaxTime)
            {
                SetReaderIndex(Count-1);
                return (Count - 1);
            }
            
            // Estimates the index by linear interpolation over time, e.g. 100 records over 0–100 s
            // and a time of 30 s gives index 30; this assumes evenly spaced samples.
            var approxIndex = (int)(Count * (valueStartTime - MinTime).Ticks / (MaxTime - MinTime).Ticks);

            SetReaderIndex(approxIndex);
            return approxIndex;
        }
        
        /// <summary>
        /// Averages records from the estimated index of from until one ends after to; NaN and
        /// infinite values are skipped, and NaN is returned if none are counted.
        /// </summary>
        public double GetAverageValue(DateTime from, DateTime to)
        {
            lock (_lock)
            {
            if (Count == 0) return double.NaN;

            var inPos = SetReaderPosition(from);

            double sum = 0.0d;
            var cnt = 0;

            while (inPos < Count)
            {
                var val = _fileReader.ReadDouble();
                var valueStartTime = _fileReader.ReadInt64();
                var valueEndTime = _fileReader.ReadInt64();

                if (valueEndTime > to.Ticks) break;

               if (!(double.IsNaN(val) || double.IsInfinity(val)))
                {
                    sum += val;
                    cnt ++;
                }

                inPos++;
            }
    
            if(cnt == 0) return double.NaN;

            return sum / cnt;
            }
        }
        

        public void Flush()
        {                    
            lock (_lock)
            {
            }
        }

        /// <summary>
        /// Closes both streams under the lock so that no read or write is in progress; a delete
        /// failure is only logged, so Dispose does not throw for it.
        /// </summary>
        public void Dispose()
        {
            lock (_lock)
            {
                if(_fileWriter!=null) _fileWriter.Close();                
                if(_fileReader!=null) _fileReader.Close();
                
                _fileWriter = null;
                _fileReader = null;
            }

            try
            {
                File.Delete(_filePath);
            }
            catch (Exception)
            {
                WyBus.WyDal.LogWarning("WyTemporaryFile", "Could not delete temporary data file " + _filePath);
            }           
        }
    }
}
