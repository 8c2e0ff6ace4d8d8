/*
 * Reads a temperature sensor for the program. Between Start and Stop it listens to the program's
 * SensorMapper temperature events and keeps only those whose device name equals ElementName. Each
 * accepted reading is converted with TemperatureUnit.Celsius.ToKelvin and stored in
 * OutputAngleData. Its validity runs from the previous reading's timestamp to this one.
 * ExecuteCycle starts asynchronous device reads on a schedule advanced by the sampling interval.
 * Loading from XML registers each named sensor with the SensorMapper.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Xml;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Forms.Editor.Editors;
using lordaNor.Resources;
using lordaNor.WyBus;
using Calsaria.Support.Maths;
using Calsaria.Support.Units;
using Calsaria.WyBus;

namespace lordaNor.Elements.InputElements
{
    internal class WySensorTemperature : WySensor
    {
        // const
        private const string XmlNodeSensor = "sensorTemperature";

        /// <summary>
        /// Used when the sensorId attribute is absent and for newly created sensors.
        /// </summary>
        private const string DefaultSensorId = "-1";

        // members
        private readonly string _sensorId;

        /// <summary>
        /// Guards ExecuteCycle against running twice for the same cycle time.
        /// </summary>
        private DateTime _lastCycleTime;
        /// <summary>
        /// Start of the validity range for the next received value.
        /// </summary>
        private DateTime _lastReceivedValueTime;
        /// <summary>
        /// Time at or after which the next device read is started.
        /// </summary>
        private DateTime _nextReadoutTime;

        // properties
        public override WyValueType ValueType
        {
            get
            {
                return WyValueType.Temperature;
            }
        }

        // ctor
        public WySensorTemperature(WyProgram program)
            : base(program)
        {
            _sensorId = DefaultSensorId;
        }

        public WySensorTemperature(WySensorTemperature original)
            : base(original)
        {
            ElementName = original.ElementName;
            _sensorDeviceId = original._sensorDeviceId;
        }

        private WySensorTemperature(WyProgram program, XmlNode sensorNode, DynamProjectFileVersion dypVersion)
            : base(program, sensorNode, dypVersion)
        {
            WyConst.ParseXmlAttribute(out _sensorId, sensorNode, XmlAttributeSensorId, DefaultSensorId);
        }

        // factory methods
        public static IEnumerable<IWyInputElement> LoadFromXml(WyProgram program, XmlNode inputElementsNode, DynamProjectFileVersion dypVersion)
        {
            List<IWyInputElement> elements = new List<IWyInputElement>();

            XmlNodeList sensorList = inputElementsNode.SelectNodes(XmlNodeSensor);

            foreach (XmlNode sensorNode in sensorList)
            {
                WySensorTemperature sensor = new WySensorTemperature(program, sensorNode, dypVersion);
                elements.Add(sensor);
                // Only named sensors are registered with the SensorMapper; every loaded sensor is
                // still returned.
                if (sensor.ElementName != null)
                {
                    program.SensorMapper.AddSensor(sensor.ElementName);
                }
            }

            return elements;
        }

        // methods
        public override string ElementTypeName
        {
            get
            {
                return Strings.TypeName_SensorTemperature;
            }
        }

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

            // The first read happens on the first cycle at or after start, and the first value's
            // range begins at start.
            _nextReadoutTime = startTime;
            _lastReceivedValueTime = startTime;

            // Start and Stop must be paired. A second Start without Stop adds the handler again,
            // and each reading is then stored twice.
            Program.SensorMapper.OnUserTemperatureReceived += WyBus_OnTemperatureReceived;

            return true;
        }

        public override void Stop()
        {
            Program.SensorMapper.OnUserTemperatureReceived -= WyBus_OnTemperatureReceived;
        }

        void WyBus_OnTemperatureReceived(CSensor device, WyBusValue value)
        {
            // The mapper's event covers all devices, so readings for other names are ignored.
            if (device.Name != ElementName)
                return;

            // Ranges tile with no gaps: values at 1s and 2s after a start at 0 get [0, 1s] and
            // [1s, 2s].
            OutputAngleData.Add(new WyAngleData(TemperatureUnit.Celsius.ToKelvin(value.Value), WyValueType.Temperature, new WyTimeRange(_lastReceivedValueTime, value.TimeStamp)));
            _lastReceivedValueTime = value.TimeStamp;
        }

        public override void ExecuteCycle(DateTime cycleTime)
        {
            if (_lastCycleTime == cycleTime)
                return;

            _lastCycleTime = cycleTime;

            if (cycleTime >= _nextReadoutTime)
            {
                // Advances by one interval per read, not to the cycle time, so lagging cycles
                // catch up one read per cycle. With 100 ms and a start at 0, a cycle at 250 ms
                // reads and sets 100 ms, and one at 300 ms reads and sets 200 ms. With a zero
                // interval, every new cycle reads.
                _nextReadoutTime += _samplingInterval;
                StartReadTemperature();
            }
        }

        public override void SaveToXml(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(XmlNodeSensor);
            base.SaveToXml(xmlTextWriter);
            xmlTextWriter.WriteEndElement();
        }

        public override object Clone()
        {
            return new WySensorTemperature(this);
        }

        public override string ToString()
        {
            return ElementName;
        }

        private void StartReadTemperature()
        {
            // Without a Device no read is started, and no values arrive from this element's reads.
            if (Device != null)
            {
                Device.ReadTemperatureAsync();
            }
        }

        /// <summary>
        /// Log helpers tagged "wySensor": V goes to the Calsaria log, L logs info and E logs errors
        /// through WyDal.
        /// </summary>
        private static void V(string s)
        {
            Calsaria.Support.Log.V("wySensor", s);
        }

        private static void L(string s)
        {
            WyDal.LogInfo("wySensor", s);
        }

        private static void E(string s)
        {
            WyDal.LogError("wySensor", s);
        }

        public override string Topic
        {
            get
            {
                return "SensorTemperature.htm";
            }
        }
    }
}
