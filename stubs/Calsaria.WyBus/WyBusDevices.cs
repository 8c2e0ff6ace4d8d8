/*
 * STAND-IN for the device bus library Calsaria.WyBus (hardware, can't be had): the simulated devices.
 * Each one is built from a section of the ini file (see WyBus.cs); nothing here invents a device or a value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;

namespace Calsaria.WyBus {
    /// <summary>A node of the bus: a sensor of its own, or a display device (ini: Display=) that holds several sensors.</summary>
    public class WyBusDevice {
        internal WyBusDevice(string url, string name, bool isDisplayDevice) {
            URL = url;
            Name = name;
            IsDisplayDevice = isDisplayDevice;
        }

        public string URL { get; }
        public string Name { get; }
        public bool IsDisplayDevice { get; }
        public List<WyBusMeasuringDevice> MeasuringDevices { get; } = new List<WyBusMeasuringDevice>();

        public override string ToString() {
            return string.Format("{0} ({1})", Name, URL);
        }
    }

    /// <summary>A sensor channel of the bus, reporting the values its ini section lists, in turn.</summary>
    public class WyBusMeasuringDevice {
        private readonly WyBus _bus;
        private readonly double[] _angles;
        private readonly double[] _temperatures;
        private readonly string _iconPath;
        private readonly object _locker = new object();
        private readonly Queue<WyBusValue> _sampled = new Queue<WyBusValue>();
        private int _bufferSize;
        private int _angleIndex;
        private long _angleSequence;
        private int _temperatureIndex;
        private long _temperatureSequence;
        private double _absoluteZeroOffset;
        private readonly double _relativeZeroOffset;

        internal WyBusMeasuringDevice(WyBus bus, string url, string name, string deviceTypeName, WyBusChannelType channelType,
                                      double[] angles, double[] temperatures, bool hasAbsoluteOffset, double absoluteZeroOffset,
                                      double relativeZeroOffset, int? address, int keyPressIntervalMs, string iconPath) {
            _bus = bus;
            URL = url;
            Name = name;
            DeviceTypeName = deviceTypeName;
            ChannelType = channelType;
            _angles = angles;
            _temperatures = temperatures;
            HasAbsoluteOffset = hasAbsoluteOffset;
            _absoluteZeroOffset = absoluteZeroOffset;
            _relativeZeroOffset = relativeZeroOffset;
            Address = address;
            KeyPressIntervalMs = keyPressIntervalMs;
            _iconPath = iconPath;
        }

        public string Name { get; }
        public string URL { get; }
        public string DeviceTypeName { get; }
        public WyBusChannelType ChannelType { get; }
        public bool HasAbsoluteOffset { get; }
        public WyBusDevice ParentDevice { get; internal set; }

        /// <summary>Bus address a scan finds the device at; null: found by every scan.</summary>
        internal int? Address { get; }
        internal int KeyPressIntervalMs { get; }

        /// <summary>Stores a new absolute zero offset in the device; the angles it reports are taken relative to it.</summary>
        public void WriteAbsoluteZeroOffset(double offset) {
            if (!HasAbsoluteOffset) {
                throw new WyBusException(WyBusException.ErrorNotSupported, "Device " + URL + " has no absolute zero offset");
            }
            lock (_locker) {
                _absoluteZeroOffset = offset;
            }
            _bus.LogInfo("Absolute zero offset of {0} set to {1}", URL, offset);
        }

        public double ReadAbsoluteZeroOffset() {
            lock (_locker) {
                return _absoluteZeroOffset;
            }
        }

        public double ReadRelativeZeroOffset() {
            return _relativeZeroOffset;
        }

        /// <summary>Reads the next temperature of the device; it arrives through WyBus.OnTemperatureReceived.</summary>
        public void ReadTemperatureAsync() {
            if (_temperatures.Length == 0) {
                throw new WyBusException(WyBusException.ErrorNotSupported, "Device " + URL + " reports no temperature");
            }
            ThreadPool.QueueUserWorkItem(_ => {
                WyBusValue value;
                lock (_locker) {
                    value = new WyBusValue(_temperatures[_temperatureIndex], DateTime.UtcNow, ++_temperatureSequence);
                    _temperatureIndex = (_temperatureIndex + 1) % _temperatures.Length;
                }
                _bus.RaiseTemperatureReceived(this, value);
            });
        }

        /// <summary>The angles sampled since the last call, oldest first.</summary>
        public List<WyBusValue> GetSampledAnglesNewest() {
            lock (_locker) {
                var values = new List<WyBusValue>(_sampled);
                _sampled.Clear();
                return values;
            }
        }

        /// <summary>The picture the ini names (Icon=), or null.</summary>
        public Bitmap GetIcon() {
            if (string.IsNullOrEmpty(_iconPath) || !File.Exists(_iconPath)) {
                return null;
            }
            using (var image = Image.FromFile(_iconPath)) {
                return new Bitmap(image);
            }
        }

        /// <summary>Ends the sampling of this device and drops what it still buffers.</summary>
        public void Disconnect() {
            _bus.RemoveFromSampling(this);
            lock (_locker) {
                _sampled.Clear();
            }
        }

        internal bool HasAngles => _angles.Length > 0;

        internal void BeginSampling(int bufferSize) {
            lock (_locker) {
                _bufferSize = Math.Max(1, bufferSize);
                _angleIndex = 0;
                _sampled.Clear();
            }
        }

        /// <summary>Takes the next angle of the list as the sample at timeStamp.</summary>
        internal void Sample(DateTime timeStamp) {
            if (_angles.Length == 0) {
                return;
            }
            lock (_locker) {
                var value = new WyBusValue(_angles[_angleIndex] - _absoluteZeroOffset, timeStamp, ++_angleSequence);
                _angleIndex = (_angleIndex + 1) % _angles.Length;
                _sampled.Enqueue(value);
                while (_sampled.Count > _bufferSize) {
                    _sampled.Dequeue();
                }
            }
        }

        public override string ToString() {
            return string.Format("{0} ({1})", Name, URL);
        }
    }
}
