/*
 * Resamples the time-ranged angle samples of one wrapped input element into back-to-back frames of
 * fixed length. Each frame holds the duration-weighted mean of the valid input values it overlaps,
 * or NaN. Start creates an empty output list and places the first frame at the given start time.
 * Each ExecuteCycle then runs the wrapped element's cycle and closes as many frames as that
 * element's output reaches. The field _last carries the input item that covers the current frame's
 * start from one call to the next, so each call rebuilds the frame sums from that item.
 */
using System;

namespace lordaNor.Elements.InputElements
{
    internal class WyDataResampler : IWyInputElement
    {
        #region properties

        public WyProgram Program { get; private set; }

        private readonly IWyInputElement _inputElement;
        private readonly TimeSpan _sampleSize;
        /// <summary>
        /// Share of a frame, in percent, that may lack valid values before the frame is output as
        /// NaN instead of an average.
        /// </summary>
        private readonly int _gapTolerancePercent;
        protected TimeSpan _samplingInterval;
        private WyTimeRange _currentTimeFrame = null;
        /// <summary>
        /// Input item from which the next frame's sum is rebuilt; it stays on the item that crossed
        /// the last closed frame boundary, since that item also overlaps the following frame.
        /// </summary>
        private WyDataListItem _last;
        /// <summary>
        /// Set by Start so that the very first frame takes the first input value as it is, without
        /// weighting or the gap check.
        /// </summary>
        private bool _firstCycle = false;
        #endregion

        #region public methods

        public WyDataResampler(WyProgram program, 
            IWyInputElement inputElement,
            TimeSpan sampleSize,
            int gapTolerance)
        {
            Program = program;
            _inputElement = inputElement;
            _sampleSize = sampleSize;
            _gapTolerancePercent = gapTolerance;
        }


        public void SetSamplingInterval(TimeSpan interval)
        {
            _samplingInterval = interval;
        }


        public WyAngleDataList OutputAngleData { get; private set; }
        public WyValueType ValueType => _inputElement.ValueType;

        public DateTime StartTime => Program.StartTime;

        public long ElementId { get; private set; }
        public string ElementName { get; set; }
        public string AssignedResource { get; set; }
        public string ElementTypeName => string.Empty;

        public bool DependsOn(IWyDynamElement dynamElement)
        {
            // True for this resampler itself or for anything its wrapped element depends on.
            return this == dynamElement || _inputElement.DependsOn(dynamElement);
        }

        public bool PrepareStart()
        {
            return true;
        }


        /// <summary>
        /// Returns false when no input element is wrapped, though the output list and first frame
        /// are still set up.
        /// </summary>
        public bool Start(DateTime startTime)
        {
            OutputAngleData = new WyAngleDataList();
            _currentTimeFrame = new WyTimeRange(startTime, startTime + _sampleSize);
            _firstCycle = true;
            _last = null;

            if (_inputElement == null)
            {

                return false;
            }

            return true;
        }

        public void Stop()
        {
        }


        private void MoveToNextTimeFrame()
        {
            _currentTimeFrame = new WyTimeRange(_currentTimeFrame.StopTime, _currentTimeFrame.StopTime + _sampleSize);
        }

        public void PrepareFlush(DateTime time)
        {
            // Forwards the current frame's start, not the given time, so the wrapped element keeps
            // data from the frame still being built.
            _inputElement.PrepareFlush(_currentTimeFrame.StartTime);
        }

        public void Flush()
        {
            
        }

        public void Terminate()
        {
            OutputAngleData.Clear();
            OutputAngleData = null;
        }

        public void ExecuteCycle(DateTime cycleTime)
        {
            _inputElement.ExecuteCycle(cycleTime);

            // Picks up the first input item once the wrapped element has produced one; until then
            // no frames are output.
            if (_last == null)
            {
                _last = _inputElement.OutputAngleData.First;
            }

            if (_last != null)
            {
                // Frames that start before the input item's validity begins have no data and are
                // output as NaN.
                while (_currentTimeFrame.StartTime < _last.AngleData.Validity.StartTime)
                {
                    OutputAngleData.Add(new WyAngleData(double.NaN, _inputElement.ValueType, _currentTimeFrame));
                    MoveToNextTimeFrame();
                }
            }

            var last = _last;
            var weightedAngleSum = 0.0;
            var totalDurationWithValidValues = TimeSpan.Zero;

            // Runs until the input list is used up; for constant input it also stops once the
            // current frame would end after cycleTime, unless the first frame is still pending.
            while (last != null &&
                   (!(_inputElement.OutputAngleData.First.AngleData.IsConstant && !(_currentTimeFrame.StopTime <= cycleTime)) ||
                    _firstCycle)
                )
            {
                var overlappingDuration = _currentTimeFrame.GetOverlappingLength(last.AngleData.Validity);

                // check for data gaps (e.g. when the sensor drops out)
                if (!double.IsNaN(last.AngleData.Value))
                {
                    weightedAngleSum += last.AngleData.Value * overlappingDuration.Ticks;
                    totalDurationWithValidValues += overlappingDuration;
                }

                if (_firstCycle)
                {
                    _firstCycle = false;
                    OutputAngleData.Add(new WyAngleData(last.AngleData.Value, _inputElement.ValueType, _currentTimeFrame));
                    MoveToNextTimeFrame();
                    weightedAngleSum = 0.0;
                    totalDurationWithValidValues = TimeSpan.Zero;
                }
                else
                {
                    // The item reaches the frame's end, so the frame is complete; otherwise the
                    // loop moves on to the next item without advancing the frame.
                    if (last.AngleData.Validity.StopTime >= _currentTimeFrame.StopTime)
                    {
                        // Example: 1 s frame and 20 % tolerance need at least 8,000,000 of
                        // 10,000,000 ticks valid; values 10 for 0.5 s and 20 for 0.5 s give
                        // (10·5,000,000 + 20·5,000,000) / 10,000,000 = 15.
                        if (totalDurationWithValidValues.Ticks >=
                            _currentTimeFrame.Length.Ticks * (100-_gapTolerancePercent) / 100)
                        {
                            weightedAngleSum /= totalDurationWithValidValues.Ticks;
                        }
                        else
                        {
                            weightedAngleSum = double.NaN;
                        }

                        OutputAngleData.Add(new WyAngleData(weightedAngleSum, _inputElement.ValueType, _currentTimeFrame));

                        MoveToNextTimeFrame();
                        weightedAngleSum = 0.0;
                        totalDurationWithValidValues = TimeSpan.Zero;
                        // The item is not advanced here, so it also adds its overlap with the next
                        // frame on the following pass.
                        _last = last;
                    }
                    else
                    {
                        last = last.Next;
                    }
                    continue;
                }
            }
        }

        public virtual void UpdateReadOnlyProperties()
        {
            
        }

        public bool ConnectElements()
        {
            return _inputElement != null;
        }

        public void UpgradeFromDypVersion(System.Xml.XmlNode xmlNode, DynamProjectFileVersion dypVersion)
        {
        }

        /// <summary>
        /// A resampler is made by its sampler at start and is no part of the project file.
        /// </summary>
        public void SaveToXml(System.Xml.XmlTextWriter xmlTextWriter)
        {
        }

        public string Topic => _inputElement.Topic;


        public override string ToString()
        {
            return "Data Resampler";
        }

        #endregion

        #region private methods



        private static void L(string s) => WyBus.WyDal.LogInfo("WyDataResampler", s);
        private static void E(string s) => WyBus.WyDal.LogError("WyDataResampler", s);

        #endregion

        #region IWyInputElement Members

        #endregion


        #region ICloneable Members

        public object Clone()
        {
            // The copy wraps the same input element instance and starts with fresh frame state.
            return new WyDataResampler(Program, _inputElement, _sampleSize, _gapTolerancePercent);
        }

        #endregion
    }
}
