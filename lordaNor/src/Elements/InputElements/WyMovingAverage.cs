/*
 * Produces a sliding-window time-weighted average of another input element's output, written into
 * its own OutputAngleData. It holds a window of AveragingTime length, starting at the Start time.
 * Each cycle it first runs the input's cycle. Then, for each window the newest input item has
 * fully covered, it emits one value and shifts the window by the slice size. Gaps are handled
 * through GapTolerance: too little valid coverage yields NaN for that window. Flushing is passed
 * on to the input, keeping input items the window still needs. The input is found again by stored
 * id in ConnectElements after loading from XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Forms.Editor.Editors;
using lordaNor.Forms.Editor.TypeConverter;
using lordaNor.Controls;
using lordaNor.Resources;
using Calsaria.Support.Maths;
using Calsaria.Support.Units;

namespace lordaNor.Elements.InputElements
{
    internal class WyMovingAverage : WyInputElementBase
    {
        // const
        private const string XmlNodeMovingAverage = "movingAverage";

        private const string XmlAttributeInputElement = "inputElement";
        private const string XmlAttributeAveraginTime = "averagingTime";
        private const string XmlAttributeUseCustomSliceSize = "useCustomSliceSize";
        private const string XmlAttributeSliceSize = "sliceSize";
        private const string XmlAttributeGapTolerance = "gapTolerance";

        /// <summary>
        /// -1 marks "no input element"; it is used when the XML lacks the attribute and when saving
        /// an element that has no input.
        /// </summary>
        private const long DefaultInputElementId = -1;
        private readonly static TimeSpan DefaultAveragingTime = TimeSpan.FromSeconds(1);
        private const string DefaultUseCustomSliceSize = "false";
        private readonly static TimeSpan DefaultSliceSize = TimeSpan.FromMilliseconds(100);
        private const string DefaultGapTolerance = "0";

        // members
        private readonly long _inputElementId;

        private TimeSpan _averagingTime;
        private int _gapTolerance;

        /// <summary>
        /// Backs the UseCustomSliceSize and SliceSize properties, which read and write through it.
        /// </summary>
        private SliceSizeSettings _sliceSizeSettings;
        /// <summary>
        /// The last cycle time handled, so repeated calls for the same cycle do nothing.
        /// </summary>
        private DateTime _lastCycleTime;

        // measurement
        private WyDataListItem _first;
        /// <summary>
        /// Current averaging window; each step moves both ends by the slice size.
        /// </summary>
        private WyTimeRange _currentAverageRange;

        // properties
        #region AngleInputElement

        [WyEditable]
        [WyPropertyOrder(100)]
        [WyCategory("Category_MovingAverage")]
        [WyDisplayName("Common_InputElement_Name")]
        [WyDescription("Common_InputElement_Desc")]
        [ListType(ListType.InputElements)]
        [Editor(typeof(WyDynamItemEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(WyDynamItemEditorTypeConverter))]
        public IWyInputElement InputElement { get; set; }

        #endregion

        #region AveragingTime

        [WyEditable]
        [WyPropertyOrder(110)]
        [WyCategory("Category_MovingAverage")]
        [WyDisplayName("MovingAverage_AveragingTime_Name")]
        [WyDescription("MovingAverage_AveragingTime_Desc")]
        [TypeConverter(typeof(TimeUnitTypeConverter))]
        public TimeSpan AveragingTime
        {
            get
            {
                return _averagingTime;
            }
            set
            {
                _averagingTime = value;
            }
        }

        #endregion AveragingTime

        [WyEditable]
        [WyPropertyOrder(120)]
        [WyCategory("Category_MovingAverageAdvanced")]
        [WyDisplayName("MovingAverage_SliceSettings_Name")]
        [WyDescription("MovingAverage_SliceSettings_Desc")]
        public SliceSizeSettings SliceSizeSettings
        {
            get
            {
                return _sliceSizeSettings;
            }
            set
            {
                _sliceSizeSettings = value;
            }
        }

        public bool UseCustomSliceSize
        {
            get
            {
                return _sliceSizeSettings.CustomSliceSize;
            }
            set
            {
                _sliceSizeSettings.CustomSliceSize = value;
            }
        }

        public TimeSpan SliceSize
        {
            get
            {
                return _sliceSizeSettings.SliceSize;
            }
            set
            {
                // Clamped to at least 10 ms; for example, 2 ms is stored as 10 ms.
                _sliceSizeSettings.SliceSize = value.Max(TimeSpan.FromMilliseconds(10));
            }
        }

        [WyEditable]
        [WyPropertyOrder(130)]
        [WyCategory("Category_MovingAverageAdvanced")]
        [WyDisplayName("MovingAverage_GapTolerance_Name")]
        [WyDescription("MovingAverage_GapTolerance_Desc")]
        public int GapTolerance
        {
            get
            {
                return _gapTolerance;
            }
            set
            {
                // Clamped to the 0 to 25 range; 40 becomes 25 and -3 becomes 0.
                _gapTolerance = Math.Max(Math.Min(value, 25), 0);
            }
        }

        /// <summary>
        /// Mirrors the input's value type, falling back to Angle while unconnected.
        /// </summary>
        public override WyValueType ValueType
        {
            get
            {
                if (InputElement != null)
                {
                    return InputElement.ValueType;
                }
                else
                {
                    return WyValueType.Angle;
                }
            }
        }

        // ctor
        public WyMovingAverage(WyProgram program)
            : base(program)
        {
            // The default name is a resource string followed by the program's next number for this
            // type.
            ElementName = Strings.DefaultName_MovingAverage + Program.GetNextItemNumber(typeof(WyMovingAverage)).ToString();

            _inputElementId = DefaultInputElementId;

            AveragingTime = DefaultAveragingTime;
            UseCustomSliceSize = bool.Parse(DefaultUseCustomSliceSize);
            SliceSize = DefaultSliceSize;
            GapTolerance = int.Parse(DefaultGapTolerance);
        }

        public WyMovingAverage(WyMovingAverage original)
            : base(original)
        {
            InputElement = original.InputElement;
            AveragingTime = original.AveragingTime;
            // Takes the original's slice settings object as is.
            _sliceSizeSettings = original._sliceSizeSettings;
            GapTolerance = original.GapTolerance;
        }

        private WyMovingAverage(WyProgram program, XmlNode movingAverageNode, DynamProjectFileVersion dypVersion)
            : base(program, movingAverageNode, dypVersion)
        {
            // The id is only stored here; ConnectElements resolves it to the element later.
            WyConst.ParseXmlAttribute(out _inputElementId, movingAverageNode, XmlAttributeInputElement, DefaultInputElementId);

            TimeSpan averagingTime;
            WyConst.ParseXmlAttribute(out averagingTime, movingAverageNode, XmlAttributeAveraginTime, DefaultAveragingTime);
            AveragingTime = averagingTime;

            bool useCustomSliceSize;
            WyConst.ParseXmlAttribute(out useCustomSliceSize, movingAverageNode, XmlAttributeUseCustomSliceSize, false);
            UseCustomSliceSize = useCustomSliceSize;
            // The averagingTime local is reused to read the slice size.
            WyConst.ParseXmlAttribute(out averagingTime, movingAverageNode, XmlAttributeSliceSize, DefaultSliceSize);
            SliceSize = averagingTime;

            int gapTolerance;
            WyConst.ParseXmlAttribute(out gapTolerance, movingAverageNode, XmlAttributeGapTolerance, DefaultGapTolerance);
            GapTolerance = gapTolerance;
        }

        // methods
        public static IEnumerable<IWyInputElement> LoadFromXml(WyProgram program, XmlNode inputElementsNode, DynamProjectFileVersion dypVersion)
        {
            List<IWyInputElement> elements = new List<IWyInputElement>();

            XmlNodeList movingAverageList = inputElementsNode.SelectNodes(XmlNodeMovingAverage);
            if (movingAverageList != null)
            {
                foreach (XmlNode movingAverageNode in movingAverageList)
                {
                    elements.Add(new WyMovingAverage(program, movingAverageNode, dypVersion));
                }
            }

            return elements;
        }

        public override void PrepareFlush(DateTime timeStamp)
        {
            // Asks the input to keep everything from the start of _first onward, since the window
            // still reads from there. When there is no _first, it passes DateTime.MinValue, which
            // blocks all trimming of the input.
            InputElement.PrepareFlush(_first != null ? _first.AngleData.Validity.StartTime : DateTime.MinValue);
            base.PrepareFlush(timeStamp);
        }

        public override void Flush()
        {
            base.Flush();
            // The input flushes after this element, using the earliest time gathered in
            // PrepareFlush.
            InputElement.Flush();
        }

        public override string ElementTypeName
        {
            get
            {
                return Strings.TypeName_MovingAverage;
            }
        }

        public override bool DependsOn(IWyDynamElement dynamElement)
        {
            // True for itself or anything its input depends on, so the dependency chain is
            // followed through.
            return this == dynamElement || (InputElement != null && InputElement.DependsOn(dynamElement));
        }

        /// <summary>
        /// Connect to our InputElement using the stored id
        /// </summary>
        public override bool ConnectElements()
        {
            // Replaces InputElement with the program's element for the stored id; false tells the
            // caller the lookup found nothing.
            InputElement = Program.GetInputElementById(_inputElementId);

            return InputElement != null;
        }

        public override bool PrepareStart()
        {
            if (InputElement == null)
            {
                WyConst.ShowInputElementMissingMessage(this);
                return false;
            }

            return true;
        }

        public override bool Start(DateTime startTime)
        {
            base.Start(startTime);

            // The first window is [start, start + AveragingTime]; with the default 1s, a start at
            // T gives [T, T+1s].
            _currentAverageRange = new WyTimeRange(startTime, startTime + AveragingTime);

            // Cleared so the next cycle re-anchors at the input's first item.
            _first = null;

            return true;
        }

        public override void ExecuteCycle(DateTime cycleTime)
        {
            // Several consumers may drive this element in the same cycle; only the first call does
            // work.
            if (cycleTime == _lastCycleTime)
                return;

            _lastCycleTime = cycleTime;

            // ensure we have all new values for all slices
            if (InputElement != null)
            {
                // Runs the input first, so its output holds this cycle's data before averaging.
                InputElement.ExecuteCycle(cycleTime);
            }

            var inputData = InputElement.OutputAngleData.Last;
            if (_first == null)
            {
                _first = InputElement.OutputAngleData.First;
            }
            else
            {
                // Skips input items that end before the window starts, but never moves past the
                // last item.
                while (_first.Next != null && _first.AngleData.Validity.StopTime < _currentAverageRange.StartTime)
                {
                    _first = _first.Next;
                }
            }

            if (inputData == null)
                return;

            // Emits one value per window whose end the newest input has reached, so a big jump in
            // input can emit several slices in one cycle.
            while (inputData.AngleData.Validity.StopTime >= _currentAverageRange.StopTime)
            {
                WyDataListItem item = _first;
                double avgAngle = 0;
                TimeSpan overlappingTime = TimeSpan.Zero;
                TimeSpan overlap = TimeSpan.Zero;
                // Adds earlier items ending before the window end, each weighted by its overlap in
                // ticks; NaN values and items with no overlap are left out.
                for (; item != null && item.Next != null && item.AngleData.Validity.StopTime < _currentAverageRange.StopTime; item = item.Next)
                {
                    overlap = item.AngleData.Validity.GetOverlappingLength(_currentAverageRange);
                    if (overlap.Ticks > 0 && !double.IsNaN(item.AngleData.Value))
                    {
                        overlappingTime += overlap;
                        avgAngle += item.AngleData.Value * overlap.Ticks;
                    }
                }
                // The item where the loop stopped, either the first reaching the window end or the
                // last item, is added the same way.
                overlap = item.AngleData.Validity.GetOverlappingLength(_currentAverageRange);
                if (overlap.Ticks > 0 && !double.IsNaN(item.AngleData.Value))
                {
                    overlappingTime += overlap;
                    avgAngle += item.AngleData.Value * item.AngleData.Validity.GetOverlappingLength(_currentAverageRange).Ticks;
                }
                // Weighted mean; for example, 10 over 0.6s and 20 over 0.4s gives (10·6 + 20·4)/10
                // = 14. With no valid overlap this is 0/0, giving NaN, and the check below then
                // emits NaN anyway.
                avgAngle /= overlappingTime.Ticks;

                // Full coverage always passes; otherwise the valid time must reach (100 −
                // GapTolerance)% of the window. With a 1s window and tolerance 10, that needs 0.9s
                // of valid data, so 0.95s passes and 0.8s gives NaN.
                if (overlappingTime == _currentAverageRange.Length || overlappingTime.Ticks >= _currentAverageRange.Length.Ticks * (100 - GapTolerance) / 100)
                {
                    OutputAngleData.Add(new WyAngleData(avgAngle, _currentAverageRange));
                }
                else
                {
                    OutputAngleData.Add(new WyAngleData(double.NaN, _currentAverageRange));
                }

                MoveToNextSlice();
            }
        }

        private void MoveToNextSlice()
        {
            // Shifts both ends, keeping the window length. With a 100 ms slice, [T, T+1s] becomes
            // [T+0.1s, T+1.1s].
            _currentAverageRange = new WyTimeRange(_currentAverageRange.StartTime + GetSliceSize(), _currentAverageRange.StopTime + GetSliceSize());
        }

        public override void SaveToXml(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(XmlNodeMovingAverage);
            SaveXmlAttributes(xmlTextWriter);

            // Saves the connected input's id, so loading restores the link through
            // ConnectElements.
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeInputElement, InputElement != null ? InputElement.ElementId : DefaultInputElementId);
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeAveraginTime, AveragingTime);
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeUseCustomSliceSize, UseCustomSliceSize);
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeSliceSize, SliceSize);
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeGapTolerance, GapTolerance);
            xmlTextWriter.WriteEndElement();
        }

        public override object Clone()
        {
            return new WyMovingAverage(this);
        }

        private TimeSpan GetSliceSize()
        {
            // Without a custom size, the window steps by the program's shortest sampling interval.
            return UseCustomSliceSize ? SliceSize : Program.ShortestSamplingIntervalTicks;
        }

        public string GetDefaultName()
        {
            // Builds a name such as "avg(name,time)" from the input's name and the averaging time;
            // it needs InputElement to be set.
            return "avg(" + InputElement.ElementName + "," + new Time(AveragingTime) + ")";
        }

        public override string ToString()
        {
            return ElementName;
        }

        public override string Topic
        {
            get
            {
                return "MovingAverage.htm";
            }
        }
    }
}
