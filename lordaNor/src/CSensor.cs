using System;
using System.Xml;
using System.Collections.Generic;
using Calsaria.WyBus;
using lordaNor.WyBus;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;

namespace lordaNor
{
    public class CSensor
    {
        public const string XmlNodeKnownDevices = "devices";
        public const string XmlNodeKnownSensorId = "sensorId";
        public const string XmlNodeKnownDevice = "device";
        public const string XmlNodeKnownDeviceName = "name";
        public const string XmlNodeKnownDeviceDeviceName = "deviceName";
        public const string XmlNodeKnownDeviceDescription = "description";
        public const string XmlNodeKnownDeviceUrl = "url";

        public enum ESensorState
        {
            notAssigned,
            assigned
        }

        private WyBusMeasuringDevice _wyBusDevice = null;

        private string _id = null;

        // Callbacks wenn neuer Sensorwert verfügbar
        public delegate void OnAngleReceived(CSensor sensor, WyBusValue value);

        // Datenstruktur für Callback für Kommunikation mit Programmlogik für Sensor:Neuer Sensorwert verfügbar                 
        private readonly object __delegateLocker = new object();        // Objekt für Zugriffssperre Winkelsensor-Subscriber
        private List<OnAngleReceived> angleListeners = new List<OnAngleReceived>();     // Liste der Subscriber

        // Zugriffsfunktionen für Eigenschaften

        // Eindeutige ID des Sensors. Wird vom System selbst vergeben.
        public string Id
        {
            get { return _id; }
        }

        // Den Namen des Geräts, dem der Sensor zugeordnet ist.
        public string DeviceName { get; set; }

        // Den vom User angegebenen Namen des Sensors
        public string Name { get; set; }

        public ESensorState State { get; set; }

        public string Url { get; set; } = "";

        public string Description { get; set; }

        // Den WyBusDevice, dem der Sensor zugeordnet ist.
        public WyBusMeasuringDevice WyBusDevice
        {
            get
            {
                return _wyBusDevice;
            }
            set
            {
                _wyBusDevice = value;
                if (_wyBusDevice != null)
                {
                    DeviceName = value.Name;
                    Url = value.URL;
                }
            }
        }

        public bool SupportsAbsoluteOffset
        {
            get
            {
                WyBusMeasuringDevice wyDevice = WyBusDevice;
                if (wyDevice!= null)
                {
                    return wyDevice.HasAbsoluteOffset;
                }
                return false;
            }
        }

        public string TypeName
        {
            get
            {
                if (_wyBusDevice != null)
                {
                    return _wyBusDevice.DeviceTypeName;
                }
                return "";
            }
        }

        public WyBusChannelType ChannelType
        {
            get
            {
                if (_wyBusDevice != null)
                {
                    return _wyBusDevice.ChannelType;
                }
                return WyBusChannelType.eChannelTypeUndefined;
            }
        }

        // Den aktuell eingestellten Absolut Zero Offset als Geradenwert. Der Offset
        // wird im Sensor gespeichert.
        public double AbsoluteZeroOffset
        {
            set
            {
                if (_wyBusDevice != null)
                {
                    _wyBusDevice.WriteAbsoluteZeroOffset(value);
                }
            }
            get
            {
                if (_wyBusDevice != null)
                {
                    return _wyBusDevice.ReadAbsoluteZeroOffset();
                }
                return 0.0;
            }
        }

        public double RelativeZeroOffset
        {
            get
            {
                if (_wyBusDevice != null)
                {
                    return _wyBusDevice.ReadRelativeZeroOffset();
                }
                return 0.0;
            }
        }

        public CSensor(Calsaria.WyBus.WyBus wyBus)
        {
            _wyBus = wyBus;

            DeviceName = "";
            Name = "";
            Url = "";
            Description = "";
            _wyBusDevice = null;
            State = ESensorState.notAssigned;
            _id = Guid.NewGuid().ToString("N"); 
        }

        public CSensor(Calsaria.WyBus.WyBus wyBus, WyBusMeasuringDevice measuringDevice) : this(wyBus)
        {
            Name = measuringDevice.Name;
            AssignNewDevice(measuringDevice);
        }

        public CSensor(Calsaria.WyBus.WyBus wyBus, string name) : this(wyBus)
        {
            this.Name = name;
            _L("Sensor created name: {0}  ({1})", name, _id);
        }

        public CSensor(Calsaria.WyBus.WyBus wyBus, string sensorId, string deviceName, string name, string url, string description) : this(wyBus)
        {
            if (sensorId != null) _id = sensorId;

            DeviceName = deviceName;
            Name = name;
            Url = url;
            Description = description;
            _L("Sensor created name: {0}:{1}  ({2})", name, DeviceName, _id);
        }

        public void ReleaseDevice()
        {
            WyBusDevice = null;
            DeviceName = "";
            Url = "";
        }

        public void AssignNewDevice(WyBusMeasuringDevice mDev)
        {
            WyBusDevice = mDev;
            _L("Sensor {0} assigned to device {1}", mDev.Name, Name);
        }

        public void AssignNewDevice(string deviceName)
        {
            foreach (WyBusMeasuringDevice mdev in _wyBus.AvailableMeasuringDevices)
            {
                if (String.Equals(deviceName, mdev.Name, StringComparison.OrdinalIgnoreCase))
                {
                    WyBusDevice = mdev;
                    _L("Sensor from device name: {0} assigned to {1}", mdev.Name, Name);
                    return;
                }
            }

            WyBusDevice = null;
            DeviceName = deviceName;
            Url = "";
        }

        public void ReadTemperatureAsync()
        {
            try
            {
                _wyBusDevice.ReadTemperatureAsync();
                _L("Read temperature from sensor {0}", DeviceName);
            }
            catch (WyBusException ex)
            {
                _E("Read temperature from sensor {0} failed with error {1}", DeviceName, ex.ErrorCode);
            }
        }

        // Den Sampler des Sensors anweisen, den aktuellsten Wert aus dem Puffer
        // zu lesen (Sampler läuft in eigenem Thread) und dann ggf. Subscriber des Winkelsensors zu informieren
        // In C# werden Exceptions von der aufgerufenen Funktion zur aufrufenden Funktion durchgereicht, wenn sie in der aufrufenden nicht 
        // behandelt werden. Für diese Funktion bedeutet das: 
        // Die Exceptions, die in WyBus auftreten können, werden an die aufrufende Funktion "bubbled up", und dort gehandelt (war im Original auch so).
        public void readValueFromDLL()
        {
            List<WyBusValue> values = _wyBusDevice.GetSampledAnglesNewest();

            foreach(WyBusValue value in values)
            {
                // Die Callbacks, die diese Funktion aufruft, sollen die Programmlogik über das Vorhandensein eines
                // neuen Winkelwerts informieren. Diese Stelle ist mit lock geschützt worden, um einen konsistenten Zugriff auf
                // die Liste der Subscriber angleListeners sicherzustellen. Der Delegate-Aufruf an der Callback
                // prüft nicht ob der Delegate null ist um den Code einfach zu halten (vgl https://stackoverflow.com/questions/2243881/how-can-i-safely-fire-c-sharp-events, 10.12.2022).
                // Aus diesem Grund müssen alle Subscriber in der entsprechenden Liste sein.
                // Es wird vermieden dass es mehrere Subscriber gibt, so dass sich das Problem nicht stellt.
                lock (__delegateLocker)
                {
                    foreach (OnAngleReceived angleListener in angleListeners)
                    {
                        angleListener(this, value);
                    }
                }
            }
        }

        // Registrieren der Programmlogik-Callback-Funktion um den Seheingang zu informieren,
        // dass ein neuer Winkelwert verfügbar ist.
        public void registerAngleReceived(OnAngleReceived hndlr)
        {
            lock (__delegateLocker)
            {
                if (!angleListeners.Contains(hndlr))
                {
                    angleListeners.Add(hndlr);
                }
            }
        }

        // Deregistrieren der Programmlogik-Benachrichtigungsfunktion
        public void deregisterAngleReceived(OnAngleReceived hndlr)
        {
            lock (__delegateLocker)
            {
                if (angleListeners.Contains(hndlr))
                {
                    angleListeners.Remove(hndlr);
                }
            }
        }

        private Calsaria.WyBus.WyBus _wyBus;

        public static CSensor loadFromXml(Calsaria.WyBus.WyBus wyBus, XmlNode node)
        {
            XmlAttribute attributeSensorId = node.Attributes[XmlNodeKnownSensorId];
            XmlAttribute attributeDeviceName = node.Attributes[XmlNodeKnownDeviceName];
            XmlAttribute attributeName = node.Attributes[XmlNodeKnownDeviceDeviceName];
            XmlAttribute attributeDescription = node.Attributes[XmlNodeKnownDeviceDescription];
            XmlAttribute attributeUrl = node.Attributes[XmlNodeKnownDeviceUrl];

            string sensorId = null;

            if (attributeSensorId != null)
            {
                sensorId = attributeSensorId.Value;
            }

            if (attributeName == null || attributeUrl == null || attributeDeviceName == null )
            {
                return null;
            }

            if (attributeName.Value == null || attributeUrl.Value == null || attributeDeviceName.Value == null)
            {
                return null;
            }

            CSensor device = new CSensor(wyBus, sensorId, attributeName.Value, attributeDeviceName.Value, attributeUrl.Value, attributeDescription?.Value ?? "");
            return device;
        }

        public void SaveElements(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(XmlNodeKnownDevice);

            xmlTextWriter.WriteStartAttribute(XmlNodeKnownSensorId);
            xmlTextWriter.WriteValue(_id);
            xmlTextWriter.WriteEndAttribute();

            xmlTextWriter.WriteStartAttribute(XmlNodeKnownDeviceName);
            xmlTextWriter.WriteValue(Name);
            xmlTextWriter.WriteEndAttribute();

            xmlTextWriter.WriteStartAttribute(XmlNodeKnownDeviceDeviceName);
            xmlTextWriter.WriteValue(DeviceName);
            xmlTextWriter.WriteEndAttribute();

            xmlTextWriter.WriteStartAttribute(XmlNodeKnownDeviceDescription);
            xmlTextWriter.WriteValue(Description);
            xmlTextWriter.WriteEndAttribute();

            xmlTextWriter.WriteStartAttribute(XmlNodeKnownDeviceUrl);
            if (_wyBusDevice != null && _wyBusDevice.ParentDevice != null && _wyBusDevice.ParentDevice.IsDisplayDevice)
            {
                xmlTextWriter.WriteValue(_wyBusDevice.ParentDevice.URL);
            }
            else
            {
                xmlTextWriter.WriteValue(Url);
            }
            xmlTextWriter.WriteEndAttribute();

            xmlTextWriter.WriteEndElement();
        }

        public override string ToString()
        {
            return String.Format("{0} ({1})", Name, TypeName);
        }

        #region logging

        private void _L(string s, params object[] args)
        {
            WyDal.LogInfo("CSensor: ", s, args);
        }

        private void _W(string s, params object[] args)
        {
            WyDal.LogWarning("CSensor: ", s, args);
        }

        private void _E(string s, params object[] args)
        {
            WyDal.LogError("CSensor: ", s, args);
        }
        #endregion
    }
}
