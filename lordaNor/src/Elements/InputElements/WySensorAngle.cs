/*
 * Turns angle readings pushed by a sensor device into a list of angle samples, each valid over a
 * time range, and inserts NaN samples where readings are missing. Start looks the device up by id
 * in the program's sensor mapper and registers OnAngleReceived, and Stop deregisters it.
 * ExecuteCycle adds nothing, so samples enter through that callback or through AddValue. Each
 * sensor is stored as a "sensor" XML node that carries a reversal flag next to the base class's
 * data, and LoadFromXml builds one sensor per such node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using Microsoft.Msagl.Drawing;
using Calsaria.Support;
using lordaNor.Elements.OutputElements;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Forms.Editor.Editors;
using lordaNor.Resources;

namespace lordaNor.Elements.InputElements
{
    public class WySensorAngle : WySensor
    {
        #region Properties

        private const string XmlAttributeReversalMeasurement = "reversalMeasurement";

        [WyEditable]
        [WyPropertyOrder(110)]
        [WyCategory("Category_Sensor")]
        [WyDisplayName("Sensor_DoReversal_Name")]
        [WyDescription("Sensor_DoReversal_Desc")]
        [TypeConverter(typeof(WyEnabledDisabledEditor.TypeConverter))]
        [Editor(typeof(WyEnabledDisabledEditor), typeof(UITypeEditor))]
        [DefaultValue(DefaultReversalMeasurement)]
        public bool DoReversalOnStart
        {
            get { return _doReversal; }
            set { _doReversal = value; }
        }

        private const bool DefaultReversalMeasurement = false;

        private Calsaria.WyBus.WyBusValue _lastValue;
        private bool _doReversal = false;
        protected const string XmlNodeSensor = "sensor";

        DateTime _lastCycleTime;
        #endregion

        #region public methods


        public WySensorAngle(WyProgram program)
            : base(program)
        {
            ElementName = string.Format(Strings.DefaultName_AngleSensor, Program.GetNextItemNumber(typeof(WySensorAngle)));
        }

        /// <summary>
        /// The copy gets a fresh default name with the next item number and takes over the device
        /// id and reversal flag.
        /// </summary>
        public WySensorAngle(WySensorAngle original) : base(original)
        {
            ElementName = string.Format(Strings.DefaultName_AngleSensor, Program.GetNextItemNumber(typeof(WySensorAngle)));
            _sensorDeviceId = original._sensorDeviceId;
            _doReversal = original._doReversal;
        }


        private WySensorAngle(WyProgram program, XmlNode sensorNode, DynamProjectFileVersion dypVersion)
            : base(program, sensorNode, dypVersion)
        {
            WyConst.ParseXmlAttribute(out _doReversal, sensorNode, XmlAttributeReversalMeasurement, DefaultReversalMeasurement);
        }


        public static IEnumerable<IWyInputElement> LoadFromXml(WyProgram program, XmlNode inputElementsNode,
            DynamProjectFileVersion dypVersion)
        {
            var result = new List<IWyInputElement>();
            var inputElements = inputElementsNode.SelectNodes(XmlNodeSensor);

            foreach (XmlNode sensorNode in inputElements)
            {
                var temp = new WySensorAngle(program, sensorNode, dypVersion);
                result.Add(temp);

                if (temp.ElementName != null)
                {
                    // Each sensor that has a name is also registered under that name with the
                    // sensor mapper.
                    program.SensorMapper.AddSensor(temp.ElementName);
                }
            }

            return result;
        }

        public override string ElementTypeName => Strings.TypeName_SensorAngle;

        public override bool DependsOn(IWyDynamElement dynamElement)
        {
            return this == dynamElement;
        }

        public override bool PrepareStart()
        {
            return true;
        }


        public override bool Start(DateTime startTime)
        {
            base.Start(startTime);

            // Clearing the previous reading makes the first reading after a start begin its range
            // at StartTime.
            _lastValue = null;

            CSensor device = Program.SensorMapper.GetDeviceById(_sensorDeviceId);
            if (device != null)
            {
                device.registerAngleReceived(OnAngleReceived);
            }

            return true;
        }

        public override void Stop()
        {
            var device = Program.SensorMapper.GetDeviceById(_sensorDeviceId);

            if (device != null)
            {
                device.deregisterAngleReceived(OnAngleReceived);
            }

            base.Stop();
        }

                                                                                                                                                                  
        /// <summary>
        /// Example with a 10 ms sampling interval: previous reading seq 5 at 100 ms, new reading
        /// seq 8 at 140 ms; the skipped numbers give a NaN sample from 100 to 130 ms, then the
        /// value from 130 to 140 ms.
        /// </summary>
        private void OnAngleReceived(CSensor sensor, Calsaria.WyBus.WyBusValue value)
        {
            if (_lastValue == null)
            {
                // The first reading covers everything from the element's start up to its own time
                // stamp.
                OutputAngleData.Add(new WyAngleData(value.Value,
                    new WyTimeRange(StartTime, value.TimeStamp)));
            }
            else if (_lastValue.SequenceNumber + 1 == value.SequenceNumber)
            {
                // Consecutive sequence numbers: the reading is valid from the previous time stamp
                // to its own.
                OutputAngleData.Add(new WyAngleData(value.Value,
                    new WyTimeRange(_lastValue.TimeStamp, value.TimeStamp) ));
            }
            else
            {
                var recoveredTime = value.TimeStamp - WyBus.WyDal.Instance.DllSamplingIntervall;

                OutputAngleData.Add(new WyAngleData(double.NaN, 
                    new WyTimeRange(_lastValue.TimeStamp,recoveredTime)));

                OutputAngleData.Add(new WyAngleData(value.Value, 
                    new WyTimeRange(recoveredTime, value.TimeStamp)));
            }

            _lastValue = value;
        }


        public override void ExecuteCycle(DateTime cycleTime)
        {
            // Repeated calls for the same cycle time are ignored; readings are added by
            // OnAngleReceived, not here.
            if (_lastCycleTime == cycleTime) return;
            _lastCycleTime = cycleTime;
        }


        public override void SaveToXml(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(XmlNodeSensor);
            // Base data is written inside the sensor element, followed by the reversal flag
            // attribute.
            base.SaveToXml(xmlTextWriter);

            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeReversalMeasurement, DoReversalOnStart);

            xmlTextWriter.WriteEndElement();
        }

        public override object Clone()
        {
            return new WySensorAngle(this);
        }

        public override string ToString()
        {
            return ElementName;
        }

        #endregion

        #region private methods


        public DateTime LastSampleStopTime
        {
            get
            {
                // DateTime.MinValue stands for no samples yet.
                if (OutputAngleData == null || OutputAngleData.Last == null) return DateTime.MinValue;

                return OutputAngleData.Last.AngleData.Validity.StopTime;
            }
        }

        public override WyValueType ValueType => WyValueType.Angle;

        /// <summary>
        /// Acc channels go back 2,000 ms (100 ms × 20) from the last sample's end; others go back
        /// two sampling intervals, e.g. 20 ms for a 10 ms interval.
        /// </summary>
        public DateTime GetReadValuesStartTime(TimeSpan samplingIntervall)
        {
            if (Device.ChannelType == Calsaria.WyBus.WyBusChannelType.Acc)
                return LastSampleStopTime - TimeSpan.FromMilliseconds(100.0 * 20.0); // acc 

            return LastSampleStopTime - TimeSpan.FromTicks(samplingIntervall.Ticks * 2);
        }


        /// <summary>
        /// Largest offset between a new sample's start and the last sample's end that AddValue
        /// still treats as contiguous: 100 ms for Acc devices, else half the sampling interval
        /// minus one tick, e.g. 49,999 ticks for 10 ms (100,000 ticks).
        /// </summary>
        public TimeSpan MaximumAllowedGap
        {
            get
            {
                if (Device != null)
                {
                    if (Device.WyBusDevice != null && Device.WyBusDevice.ChannelType == Calsaria.WyBus.WyBusChannelType.Acc)
                    {
                        return TimeSpan.FromMilliseconds(100.0); // acc
                    }
                }

                return TimeSpan.FromTicks(WyBus.WyDal.Instance.DllSamplingIntervall.Ticks / 2 - 1);
            }

        }


        /// <summary>
        /// Appends a sample while keeping the list free of time gaps, and may change the given
        /// sample's start time; returns false and adds nothing when the sample starts more than
        /// MaximumAllowedGap before the last sample ends.
        /// </summary>
        public bool AddValue(WyAngleData angleData)
        {
            if (OutputAngleData.Last != null)
            {
                var deltaTime = angleData.Validity.StartTime - LastSampleStopTime;

                if (deltaTime < -MaximumAllowedGap)
                {
                    return false;
                }

                // Small offsets are closed by moving the new start onto the last stop: with 49,999
                // ticks allowed, last stop 1,000 ms and new start 1,003 ms, the start becomes
                // 1,000 ms, while a start of 1,020 ms first gets a NaN sample for 1,000–1,020 ms.
                if (deltaTime <= MaximumAllowedGap)
                {
                    angleData.Validity.StartTime = LastSampleStopTime;
                }
                else
                {
                    V("Gap Detected: {0}ms", deltaTime.Ticks / 10000.0);
                    OutputAngleData.Add(new WyAngleData(double.NaN, new WyTimeRange(LastSampleStopTime, angleData.Validity.StartTime)));
                }
            }
            else
            {
                // A first sample that starts after the element's start is stretched back to
                // StartTime, so the list begins at the start.
                if (angleData.Validity.StartTime > StartTime)
                {
                    angleData.Validity.StartTime = StartTime;
                }

                V($@"First sample");
            }

            OutputAngleData.Add(angleData);
            return true;
        }

        #endregion

        #region IWyInputElement Members

        private static void V(string s, params object[] args) => Log.V("wySensor", s, args);
        private static void L(string s, params object[] args) => WyBus.WyDal.LogInfo("wySensor", s, args);
        private static void E(string s, params object[] args) => WyBus.WyDal.LogError("wySensor", s, args);

        #endregion

        public override string Topic => "SensorAngle.htm";
    }
}
