using System;
using System.Collections.Generic;
using System.Xml;
using System.Threading;
using Calsaria.WyBus;

using lordaNor.WyBus;

namespace lordaNor
{
    public class WySensorMapper
    {
        // Ein Thread, der periodisch prüft ob aktuelle Sensorwerte vorliegen,
        // wenn Sampling aktiv ist.
        private Thread samplingThread = null;

        private List<CSensor> _devices;

        // flag wird true wenn das Sampling läuft
        private bool samplingRunning = false;

        //------- Subscriber-Datenstruktur für Temperatur-Callbacks an die Programmlogik ------------
        public delegate void OnTemperatureReceived(CSensor device, WyBusValue value);
        public OnTemperatureReceived OnUserTemperatureReceived;

        // Sensors, die aktuell gesampled werden.
        private List<CSensor> _sampledSensors = null;


        public WySensorMapper()
        {
            _devices = new List<CSensor>();

            WyDal.Instance.OnDeviceSearchFinished += new WyDal.TOnDeviceSearchFinished(onDeviceSearchFinished);
            WyDal.Instance.registerOnTemperatureReceived(new WyDal.OnTemperatureReceived(onWyBusTemperatureReceived));

        }

        // Destruktor bzw Finalizer der Klasse
        // Hier reicht es nur die registrierten Callbacks der hier benutzten Funktionen wieder abzumelden.
        ~WySensorMapper()
        {

            WyDal.Instance.OnDeviceSearchFinished -= new WyDal.TOnDeviceSearchFinished(onDeviceSearchFinished);

            WyDal.Instance.deregisterOnTemperatureReceived(new WyDal.OnTemperatureReceived(onWyBusTemperatureReceived));
        }



        public List<CSensor> AvailableDevices
        {
            get
            {
                return _devices;
            }
        }


        /// <summary>
        /// Registrieren der Triggerbox-Benachrichtigungsfunktion.
        /// </summary>
        /// <param name="hndlr">Benachrichtigungsfunktion, die vom WyBus-Backend aufgerufen wird.</param>
        public void registerOnKeyPressed(WyDal.OnTriggerPressed hndlr)
        {
            WyDal.Instance.registerOnKeyPressed(hndlr);
        }

        public void deregisterOnKeyPressed(WyDal.OnTriggerPressed hndlr)
        {
            WyDal.Instance.deregisterOnKeyPressed(hndlr);
        }


        public void Reset()
        {
            _devices.Clear();
        }

        public CSensor CreateTempSensor()
        {
            CSensor device = new CSensor(WyDal.Instance.GetWyBusInstance());
            return device;
        }

        public CSensor AddSensor(string name)
        {
            CSensor device = GetDeviceByName(name);

            if (device == null)
            {
                device = new CSensor(WyDal.Instance.GetWyBusInstance(), name);
                _devices.Add(device);
            }

            return device;
        }

        public void AddSensor(CSensor sensor)
        {
            CSensor device = GetDeviceByName(sensor.Name);

            if (device == null)
            {
                _devices.Add(sensor);
            }
        }

        public void AddAllWyBusDevices()
        {
            foreach (WyBusMeasuringDevice wyDev in WyDal.Instance.AvailableMeasuringDevices)
            {
                List<CSensor> usedSensors = GetSensorsByDeviceName(wyDev);

                if (usedSensors.Count > 0)
                {
                    foreach (CSensor device in usedSensors)
                    {
                        device.AssignNewDevice(wyDev);
                    }
                }
                else
                {
                    _devices.Add(new CSensor(WyDal.Instance.GetWyBusInstance(), wyDev));
                }
            }
        }

        public void RemoveSensor(string id)
        {
            CSensor device = GetDeviceById(id);

            if (device != null)
            {
                _devices.Remove(device);
            }
        }

        public void RemoveSensors(List<CSensor> used)
        {
            List<CSensor> toBeRemoved = new List<CSensor>();

            foreach (CSensor dev in _devices)
            {
                if (dev.WyBusDevice == null)
                {
                    toBeRemoved.Add(dev);
                }
                if (!used.Contains(dev))
                {
                    toBeRemoved.Add(dev);
                }
            }

            foreach (CSensor dev in toBeRemoved)
            {
                _devices.Remove(dev);
            }
        }



        public void LoadKnownSensors(XmlNode node, WyDal.TOnProgress onProgress = null)
        {
            _devices.Clear();

            if (node == null)
            {
                return;
            }

            XmlNode sensorNode = node.SelectSingleNode(CSensor.XmlNodeKnownDevices);

            if (sensorNode == null)
            {
                return;
            }

            foreach (XmlNode subNode in sensorNode)
            {
                CSensor sensor = CSensor.loadFromXml(WyDal.Instance.GetWyBusInstance(), subNode);
                
                if (sensor != null)
                {
                    _devices.Add(sensor);
                }
            }

            if (_devices.Count > 0)
            {
                List<string> urls = _devices.ConvertAll(x => x.Url);

                WyDal.Instance.searchDevicesAsync(urls, onProgress);
            }
        }

        public void CancelLoadKnownSensors(bool wait)
        {
            WyDal.Instance.CancelSearchDevices(wait);
        }

        private void onDeviceSearchFinished()
        {
            foreach (WyBusMeasuringDevice wyDev in WyDal.Instance.AvailableMeasuringDevices)
            {
                List<CSensor> usedSensors = GetSensorsByDeviceName(wyDev);

                foreach (CSensor device in usedSensors)
                {
                    device.AssignNewDevice(wyDev);
                }
            }
        }

        public void SaveElements(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(CSensor.XmlNodeKnownDevices);

            foreach (CSensor sensor in _devices)
            {
                sensor.SaveElements(xmlTextWriter);
            }
            xmlTextWriter.WriteEndElement();
        }

        private List<CSensor> GetSensorsByDeviceName(WyBusMeasuringDevice measuringDevice)
        {
            List<CSensor> used = new List<CSensor>();

            foreach (CSensor device in _devices)
            {
                if (String.Equals(device.DeviceName, measuringDevice.Name, StringComparison.OrdinalIgnoreCase))
                {
                    used.Add(device);
                }
            }

            return used;
        }

        public CSensor GetDeviceByName(string name)
        {
            foreach (CSensor device in _devices)
            {
                if (String.Equals(device.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return device;
                }
            }

            return null;
        }

        public CSensor GetDeviceById(string id)
        {
            foreach (CSensor device in _devices)
            {
                if (device.Id == id)
                {
                    return device;
                }
            }

            return null;
        }

        /// <summary>
        /// Einen Messlauf starten. Vom Sampling-Thread wird periodisch an den Sensoren die Funktion readValueFromDLL() aufgerufen um die Werte von den Sensoren zu holen.
        /// </summary>
        /// <param name="usedSensors">Die im Messlauf zu verwendenden Sensoren.</param>
        /// <returns>true wenn der Messlauf gestartet werden konnte</returns>
        public bool StartMeasuring(WyBusValueType valueTypes, List<CSensor> usedSensors, TimeSpan SamplingInterval)
        {
            _sampledSensors = null;

            // Das Gerät, an dem die Sensoren hängen ist das Displaygerät. 
            // Es hat die interne Sampling-Puffer für die Sensoren. 
            // Das Sampling wird gestartet, eventuell vorhandene alte Daten im Puffer werden gelöscht.
            bool sampling = WyDal.Instance.StartMeasuring(valueTypes, usedSensors, SamplingInterval);
            if (sampling == false)
            {
                return sampling;
            }
            _sampledSensors = usedSensors;

            samplingRunning = true;

            // Ersten sampling-Thread starten, welcher periodisch prüft ob aktuelle Sensorwerte vorliegen.
            samplingThread = new Thread(new ThreadStart(__samplingThread));
            samplingThread.Start();

            return true;
        }

        public bool StopMeasuring()
        {
            // Signalisiert __samplingThread() die Ausführung zu beenden
            samplingRunning = false;

            // Warten bis der samplingThread fertig ist
            if (samplingThread != null)
            {
                samplingThread.Join();
                samplingThread = null;
            }

            // Das Sampling am DisplayDevice muss auch gestoppt werden.
            bool sampling = WyDal.Instance.StopMeasuring();

            return sampling;
        }

        private void onWyBusTemperatureReceived(WyBusMeasuringDevice measuringDev, WyBusValue value)
        {
            if (OnUserTemperatureReceived != null)
            {
                // Temperatur für alle verwendeten Sensoren dieses Device liefern
                List<CSensor> sensors = GetSensorsByDeviceName(measuringDev);

                foreach (CSensor sensor in sensors)
                {
                    OnUserTemperatureReceived(sensor, value);
                }
            }
        }


        // Separater Thread zum Sampling der Sensordaten.
        // Dieser Sampler-Thread wird nur angelegt, solange Sampling gestartet ist.
        private void __samplingThread()
        {
            // Polling wird zweimal pro Sekunde gemacht, der eigentliche Sensor liefert ca 100 Messungen pro Sekunde.
            // Beim Trigger-Sampling wird eine Trigger-Timeout-Event gesendet wenn (derzeit) 1 Sekunde lang kein Trigger empfangen wird.
            // errechnet aus obiger Bemerkung: es muss mind. ein Wert pro Sekunde abgefragt werden
            // getestet mit 500 msec -> gute Ergebnisse, keine Beeinträchtigung der Sample-Frequenz
            while (samplingRunning)
            {
                foreach (CSensor sensor in _sampledSensors)
                {
                    sensor.readValueFromDLL();
                }

                // Kurz warten und wiederholen
                Thread.Sleep(500);
            }
        }

        // Logging Ausgaben
        private void _L(string s, params object[] args)
        {
            WyDal.LogInfo("wySensorMapper\t\t", s, args);
        }

        private void _W(string s)
        {
            WyDal.LogWarning("wySensorMapper\t\t", s);
        }

        private void _E(string s)
        {
            WyDal.LogError("wySensorMapper\t\t", s);
        }

    }
}
