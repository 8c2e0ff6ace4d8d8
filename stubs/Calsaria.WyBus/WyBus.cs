/*
 * STAND-IN for the device bus library Calsaria.WyBus. The real library drives the hardware bus of
 * the inclination and temperature sensors and can't be had; this plain stand-in simulates the bus
 * with only the members lordaNor calls, written from those callers.
 *
 * Its devices come from the ini file whose path the caller hands to the constructor (lordaNor:
 * <CommonApplicationData>/<company>/<product>/config/wyBus.ini, see README.md). Nothing else makes a
 * device or a value: with no ini file, or no device sections in it, the bus has no devices.
 *
 * Ini format: lines "key=value"; ";" or "#" starts a comment line; keys are not case-sensitive.
 * Each section that has a Url= is one sensor:
 *
 *   [Inclinometer1]
 *   Url=sim://incl1/ch1          the device's URL, unique (the project stores it and adds the device by it)
 *   Name=Incl 1                   the device name sensors are assigned by (default: the Url)
 *   Type=angle                    angle | temperature
 *   Values=0.0012;0.0015;0.0011   values reported in turn, cycling; invariant culture, separated by ";".
 *                                 Angles in radian, temperatures in degree Celsius.
 *   Temperatures=21.5;21.6        optional, an angle sensor's temperatures (a temperature sensor reports Values)
 *   TypeName=Inclinometer         optional, the device type shown (default: the Type word)
 *   Channel=acc                   optional, an acceleration channel
 *   HasAbsoluteOffset=true        optional (default false): the device stores an absolute zero offset
 *   AbsoluteOffset=0.001          optional (default 0): that offset in radian; reported angles are Values minus it
 *   RelativeOffset=0              optional (default 0): the relative zero offset the device reports
 *   Address=5                     optional bus address: a device scan finds the device only when one of its
 *                                 ranges holds it; without Address= every scan finds it
 *   Display=sim://display1        optional: the sensor hangs on this display device (found, added and
 *   DisplayName=Display 1           stored as a whole by that URL); DisplayName optional
 *   KeyPressIntervalMs=5000       optional: while the device is found, its trigger key is pressed every so often
 *   Icon=incl.png                 optional picture of the device (path relative to the ini file)
 *
 * Behaviour: AddDevice(url) and a scan (ListDevicesAsync, with progress) find the ini's devices. Each of
 * them first reads the ini file again if it was changed since it was read (devices plugged in or out): the
 * bus then drops the devices it had found.
 * StartSampling takes the next angle of each sampled sensor at every interval, stamped with the
 * sample time (UTC) and a per-device sequence number; GetSampledAnglesNewest hands out what was
 * sampled since the last call. ReadTemperatureAsync delivers the next temperature through
 * OnTemperatureReceived. GetLicenses reports no licence, always.
 *
 * Events are raised on the synchronisation context of the thread that subscribed (the UI thread of a
 * form), or on the bus's own thread for a subscriber that had none. EventDispatcher is kept as set but
 * not used for that: under Mono a WindowsBase Dispatcher runs queued work only inside Dispatcher.Run,
 * which a Windows Forms program never calls, so every event marshalled through it would be lost.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;

namespace Calsaria.WyBus {
    public delegate void WyBusProgressHandler(int percentage);
    public delegate void WyBusTemperatureHandler(WyBus wyBus, WyBusMeasuringDevice measuringDevice, WyBusValue value);
    public delegate void WyBusKeyPressedHandler(WyBus wyBus, WyBusKeyType keyType, string keyValue);

    public class WyBus {
        /// <summary>Time the simulated scan spends on one bus address.</summary>
        private const int ScanStepMilliseconds = 50;

        private readonly object _locker = new object();
        private readonly object _logLocker = new object();
        private readonly string _logFile;
        private readonly string _iniFile;
        private string _iniText;
        private readonly long _maxLogFileBytes;
        private readonly int _maxBufferedValues;
        private readonly string _application;
        private readonly WyBusLogLevel _fileLogLevel;
        private readonly WyBusLogLevel _consoleLogLevel;

        private readonly List<WyBusDevice> _knownDevices = new List<WyBusDevice>();
        private readonly List<WyBusDevice> _connectedDevices = new List<WyBusDevice>();
        private readonly Dictionary<WyBusMeasuringDevice, Timer> _keyTimers = new Dictionary<WyBusMeasuringDevice, Timer>();
        private readonly List<WyBusMeasuringDevice> _sampledDevices = new List<WyBusMeasuringDevice>();
        private Thread _samplingThread;
        private ManualResetEvent _samplingStop;
        private bool _searching;
        private volatile bool _cancelSearch;

        private readonly Subscribers<WyBusProgressHandler> _progressHandlers = new Subscribers<WyBusProgressHandler>();
        private readonly Subscribers<WyBusTemperatureHandler> _temperatureHandlers = new Subscribers<WyBusTemperatureHandler>();
        private readonly Subscribers<WyBusKeyPressedHandler> _keyHandlers = new Subscribers<WyBusKeyPressedHandler>();

        /// <param name="iniFile">the ini file describing the simulated devices (format above)</param>
        /// <param name="logFile">the log file; empty: no log file</param>
        /// <param name="maxLogFileSizeKB">the log file is started anew (the old one kept as .old) past this size</param>
        /// <param name="maxBufferedValues">least number of sampled values a device keeps for GetSampledAnglesNewest</param>
        /// <param name="application">the calling application's name, written in each log line</param>
        /// <param name="fileLogLevel">least level written to the log file</param>
        /// <param name="consoleLogLevel">least level written to the console</param>
        public WyBus(string iniFile, string logFile, int maxLogFileSizeKB, int maxBufferedValues, string application,
                     WyBusLogLevel fileLogLevel, WyBusLogLevel consoleLogLevel) {
            _logFile = LocalPath(logFile);
            _maxLogFileBytes = Math.Max(1, maxLogFileSizeKB) * 1024L;
            _maxBufferedValues = Math.Max(1, maxBufferedValues);
            _application = application ?? "";
            _fileLogLevel = fileLogLevel;
            _consoleLogLevel = consoleLogLevel;
            _iniFile = LocalPath(iniFile);
            LoadIni();
        }

        #region events

        public event WyBusProgressHandler OnProgressUpdate {
            add { _progressHandlers.Add(value); }
            remove { _progressHandlers.Remove(value); }
        }

        public event WyBusTemperatureHandler OnTemperatureReceived {
            add { _temperatureHandlers.Add(value); }
            remove { _temperatureHandlers.Remove(value); }
        }

        public event WyBusKeyPressedHandler OnKeyPressed {
            add { _keyHandlers.Add(value); }
            remove { _keyHandlers.Remove(value); }
        }

        /// <summary>The dispatcher the caller wants events on; see the note at the top of this file.</summary>
        public Dispatcher EventDispatcher { get; set; }

        internal void RaiseTemperatureReceived(WyBusMeasuringDevice device, WyBusValue value) {
            LogDebug("Temperature {0} from {1}", value, device.URL);
            _temperatureHandlers.Raise(h => h(this, device, value), this);
        }

        private void RaiseProgress(int percentage) {
            _progressHandlers.Raise(h => h(percentage), this);
        }

        private void RaiseKeyPressed(WyBusMeasuringDevice device) {
            LogDebug("Trigger key pressed on {0}", device.URL);
            _keyHandlers.Raise(h => h(this, WyBusKeyType.Trigger, device.URL), this);
        }

        #endregion

        #region devices

        /// <summary>The devices found so far (by AddDevice or a scan).</summary>
        public List<WyBusDevice> AvailableDevices {
            get {
                lock (_locker) {
                    return new List<WyBusDevice>(_connectedDevices);
                }
            }
        }

        /// <summary>The sensors of the devices found so far.</summary>
        public List<WyBusMeasuringDevice> AvailableMeasuringDevices {
            get {
                lock (_locker) {
                    return _connectedDevices.SelectMany(d => d.MeasuringDevices).ToList();
                }
            }
        }

        /// <summary>Adds the device with that URL (a sensor's or a display device's).</summary>
        public void AddDevice(string url) {
            ReloadIniIfChanged();
            WyBusDevice device = _knownDevices.FirstOrDefault(d => UrlEquals(d.URL, url))
                                 ?? _knownDevices.FirstOrDefault(d => d.MeasuringDevices.Any(m => UrlEquals(m.URL, url)));
            if (device == null) {
                LogWarning("No device at {0}", url);
                throw new WyBusException(WyBusException.ErrorDeviceNotFound, "No device at " + url);
            }
            Connect(device);
        }

        /// <summary>Scans the bus addresses of the ranges; reports progress, then calls onFinished with the devices found.</summary>
        public void ListDevicesAsync(Action<List<WyBusDevice>> onFinished, ScanRange[] scanRanges) {
            lock (_locker) {
                if (_searching) {
                    throw new WyBusException(WyBusException.ErrorBusy, "A device search is already running");
                }
                _searching = true;
                _cancelSearch = false;
            }
            var thread = new Thread(() => Scan(onFinished, scanRanges ?? new ScanRange[0])) {
                IsBackground = true,
                Name = "WyBus scan"
            };
            thread.Start();
        }

        /// <summary>Cancels a running scan; its onFinished is still called.</summary>
        public void Cancel() {
            _cancelSearch = true;
        }

        private void Scan(Action<List<WyBusDevice>> onFinished, ScanRange[] scanRanges) {
            try {
                LogInfo("Device scan started");
                ReloadIniIfChanged();
                foreach (var device in _knownDevices.Where(d => d.MeasuringDevices.Any(m => m.Address == null))) {
                    Connect(device);
                }
                int total = scanRanges.Sum(r => r.To - r.From + 1);
                int done = 0;
                foreach (var range in scanRanges) {
                    for (int address = range.From; address <= range.To && !_cancelSearch; address++) {
                        Thread.Sleep(ScanStepMilliseconds);
                        foreach (var device in _knownDevices.Where(d => d.MeasuringDevices.Any(m => m.Address == address))) {
                            Connect(device);
                        }
                        done++;
                        RaiseProgress(done * 100 / total);
                    }
                }
                if (total == 0) {
                    RaiseProgress(100);
                }
                LogInfo(_cancelSearch ? "Device scan cancelled" : "Device scan done");
            } catch (Exception ex) {
                LogError("Device scan failed: {0}", ex.Message);
            } finally {
                lock (_locker) {
                    _searching = false;
                }
            }
            onFinished?.Invoke(AvailableDevices);
        }

        private void Connect(WyBusDevice device) {
            lock (_locker) {
                if (_connectedDevices.Contains(device)) {
                    return;
                }
                _connectedDevices.Add(device);
                foreach (var measuringDevice in device.MeasuringDevices.Where(m => m.KeyPressIntervalMs > 0)) {
                    var timer = new Timer(_ => RaiseKeyPressed(measuringDevice), null,
                                          measuringDevice.KeyPressIntervalMs, measuringDevice.KeyPressIntervalMs);
                    _keyTimers[measuringDevice] = timer;
                }
            }
            LogInfo("Device {0} found", device);
        }

        #endregion

        #region sampling

        /// <summary>Samples the devices every interval; the newest values are kept for at least the history time.</summary>
        public void StartSampling(WyBusValueType valueType, TimeSpan interval, TimeSpan history, WyBusMeasuringDevice[] devices) {
            if (interval <= TimeSpan.Zero) {
                throw new WyBusException(WyBusException.ErrorInvalidArgument, "The sampling interval must be positive");
            }
            if (devices == null || devices.Any(d => d == null)) {
                throw new WyBusException(WyBusException.ErrorInvalidArgument, "A device to sample is missing");
            }
            var available = AvailableMeasuringDevices;
            var absent = devices.FirstOrDefault(d => !available.Contains(d));
            if (absent != null) {
                throw new WyBusException(WyBusException.ErrorDeviceNotFound, "Device " + absent.URL + " is not connected");
            }
            StopSampling();

            int bufferSize = Math.Max(_maxBufferedValues, (int)Math.Ceiling(history.Ticks / (double)interval.Ticks));
            var stop = new ManualResetEvent(false);
            lock (_locker) {
                foreach (var device in devices.Distinct()) {
                    device.BeginSampling(bufferSize);
                    _sampledDevices.Add(device);
                }
                _samplingStop = stop;
                _samplingThread = new Thread(() => SamplingLoop(valueType, interval, stop)) {
                    IsBackground = true,
                    Name = "WyBus sampling"
                };
                _samplingThread.Start();
            }
            LogInfo("Sampling {0} of {1} every {2}", valueType, string.Join(", ", devices.Select(d => d.URL)), interval);
        }

        public void StopSampling() {
            Thread thread;
            lock (_locker) {
                thread = _samplingThread;
                _samplingStop?.Set();
                _samplingThread = null;
                _samplingStop = null;
                _sampledDevices.Clear();
            }
            if (thread != null && thread != Thread.CurrentThread) {
                thread.Join();
                LogInfo("Sampling stopped");
            }
        }

        internal void RemoveFromSampling(WyBusMeasuringDevice device) {
            lock (_locker) {
                _sampledDevices.Remove(device);
            }
        }

        private void SamplingLoop(WyBusValueType valueType, TimeSpan interval, ManualResetEvent stop) {
            DateTime start = DateTime.UtcNow;
            for (long n = 1; ; n++) {
                DateTime due = start + TimeSpan.FromTicks(interval.Ticks * n);
                TimeSpan wait = due - DateTime.UtcNow;
                if (stop.WaitOne(wait > TimeSpan.Zero ? wait : TimeSpan.Zero)) {
                    return;
                }
                List<WyBusMeasuringDevice> devices;
                lock (_locker) {
                    devices = new List<WyBusMeasuringDevice>(_sampledDevices);
                }
                if (valueType == WyBusValueType.angle) {
                    foreach (var device in devices) {
                        device.Sample(due);
                    }
                }
            }
        }

        #endregion

        /// <summary>The licences held on the bus: the stand-in holds none.</summary>
        public List<CWyBusLicense> GetLicenses() {
            LogInfo("No licence on the bus");
            return new List<CWyBusLicense>();
        }

        #region logging

        public void LogDebug(string format, params object[] args) => Log(WyBusLogLevel.Debug, format, args);
        public void LogInfo(string format, params object[] args) => Log(WyBusLogLevel.Info, format, args);
        public void LogWarning(string format, params object[] args) => Log(WyBusLogLevel.Warning, format, args);
        public void LogError(string format, params object[] args) => Log(WyBusLogLevel.Error, format, args);

        private void Log(WyBusLogLevel level, string format, object[] args) {
            if (level < _fileLogLevel && level < _consoleLogLevel) {
                return;
            }
            string text = format ?? "";
            if (args != null && args.Length > 0) {
                try {
                    text = string.Format(CultureInfo.InvariantCulture, text, args);
                } catch (FormatException) {
                    text = text + " " + string.Join(" ", args);
                }
            }
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1,-7} {2}: {3}", DateTime.Now, level, _application, text);
            if (level >= _consoleLogLevel) {
                Console.WriteLine(line);
            }
            if (level >= _fileLogLevel && !string.IsNullOrEmpty(_logFile)) {
                lock (_logLocker) {
                    try {
                        var info = new FileInfo(_logFile);
                        if (info.Exists && info.Length > _maxLogFileBytes) {
                            File.Copy(_logFile, _logFile + ".old", true);
                            File.Delete(_logFile);
                        }
                        File.AppendAllText(_logFile, line + Environment.NewLine);
                    } catch (IOException) {
                    } catch (UnauthorizedAccessException) {
                    }
                }
            }
        }

        #endregion

        #region ini file

        /// <summary>The ini file's text, or null when there is none.</summary>
        private string ReadIniText() {
            try {
                return string.IsNullOrEmpty(_iniFile) || !File.Exists(_iniFile) ? null : File.ReadAllText(_iniFile);
            } catch (IOException) {
                return null;
            } catch (UnauthorizedAccessException) {
                return null;
            }
        }

        /// <summary>
        /// A device search looks at the bus as it is now: when the ini file was changed since it was read
        /// (devices plugged in or out), the bus drops what it had found and reads the file again.
        /// </summary>
        private void ReloadIniIfChanged() {
            if (ReadIniText() == _iniText) {
                return;
            }
            lock (_locker) {
                foreach (var timer in _keyTimers.Values) {
                    timer.Dispose();
                }
                _keyTimers.Clear();
                _connectedDevices.Clear();
                _knownDevices.Clear();
            }
            LogInfo("{0} changed: the devices are read again", _iniFile);
            LoadIni();
        }

        private void LoadIni() {
            string iniFile = _iniFile;
            _iniText = ReadIniText();
            if (_iniText == null) {
                LogInfo("No device file {0}: the bus has no devices", iniFile);
                return;
            }
            string folder = Path.GetDirectoryName(Path.GetFullPath(iniFile));
            var displays = new Dictionary<string, WyBusDevice>(StringComparer.OrdinalIgnoreCase);
            foreach (var section in ReadSections(_iniText)) {
                string url = Get(section.Value, "Url");
                if (string.IsNullOrEmpty(url)) {
                    continue;
                }
                try {
                    if (_knownDevices.Any(d => UrlEquals(d.URL, url) || d.MeasuringDevices.Any(m => UrlEquals(m.URL, url)))) {
                        throw new FormatException("its Url is given twice");
                    }
                    string type = Get(section.Value, "Type")?.ToLowerInvariant();
                    if (type != "angle" && type != "temperature") {
                        throw new FormatException("Type must be angle or temperature");
                    }
                    double[] values = ParseList(Get(section.Value, "Values"));
                    double[] temperatures = type == "temperature" ? values : ParseList(Get(section.Value, "Temperatures"));
                    double[] angles = type == "angle" ? values : new double[0];
                    string name = Get(section.Value, "Name") ?? url;
                    string icon = Get(section.Value, "Icon");
                    string display = Get(section.Value, "Display");

                    var measuringDevice = new WyBusMeasuringDevice(this, url, name,
                        Get(section.Value, "TypeName") ?? type,
                        string.Equals(Get(section.Value, "Channel"), "acc", StringComparison.OrdinalIgnoreCase) ? WyBusChannelType.Acc : WyBusChannelType.eChannelTypeUndefined,
                        angles, temperatures,
                        string.Equals(Get(section.Value, "HasAbsoluteOffset"), "true", StringComparison.OrdinalIgnoreCase),
                        ParseNumber(Get(section.Value, "AbsoluteOffset"), 0.0),
                        ParseNumber(Get(section.Value, "RelativeOffset"), 0.0),
                        Get(section.Value, "Address") == null ? (int?)null : (int)ParseNumber(Get(section.Value, "Address"), 0),
                        (int)ParseNumber(Get(section.Value, "KeyPressIntervalMs"), 0),
                        string.IsNullOrEmpty(icon) ? null : Path.Combine(folder, LocalPath(icon)));

                    WyBusDevice parent;
                    if (string.IsNullOrEmpty(display)) {
                        parent = new WyBusDevice(url, name, false);
                        _knownDevices.Add(parent);
                    } else if (!displays.TryGetValue(display, out parent)) {
                        parent = new WyBusDevice(display, Get(section.Value, "DisplayName") ?? display, true);
                        displays.Add(display, parent);
                        _knownDevices.Add(parent);
                    }
                    measuringDevice.ParentDevice = parent;
                    parent.MeasuringDevices.Add(measuringDevice);
                } catch (FormatException ex) {
                    LogWarning("{0}: device [{1}] skipped: {2}", iniFile, section.Key, ex.Message);
                }
            }
            LogInfo("{0} device(s) read from {1}", _knownDevices.Sum(d => d.MeasuringDevices.Count), iniFile);
        }

        private static List<KeyValuePair<string, Dictionary<string, string>>> ReadSections(string iniText) {
            var sections = new List<KeyValuePair<string, Dictionary<string, string>>>();
            Dictionary<string, string> current = null;
            foreach (string rawLine in iniText.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None)) {
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#")) {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]")) {
                    current = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    sections.Add(new KeyValuePair<string, Dictionary<string, string>>(line.Substring(1, line.Length - 2).Trim(), current));
                    continue;
                }
                int equals = line.IndexOf('=');
                if (current != null && equals > 0) {
                    current[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                }
            }
            return sections;
        }

        private static string Get(Dictionary<string, string> section, string key) {
            return section.TryGetValue(key, out string value) && value.Length > 0 ? value : null;
        }

        private static double[] ParseList(string text) {
            if (text == null) {
                return new double[0];
            }
            return text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                       .Select(v => ParseNumber(v.Trim(), double.NaN))
                       .ToArray();
        }

        private static double ParseNumber(string text, double defaultValue) {
            if (text == null) {
                return defaultValue;
            }
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value)) {
                throw new FormatException("\"" + text + "\" is no number");
            }
            return value;
        }

        #endregion

        private static bool UrlEquals(string a, string b) {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The caller builds its paths with "\"; on Unix they become "/".</summary>
        private static string LocalPath(string path) {
            return Path.DirectorySeparatorChar == '\\' || path == null ? path : path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>Event handlers, each with the synchronisation context of the thread that subscribed it.</summary>
        private sealed class Subscribers<T> where T : Delegate {
            private readonly List<KeyValuePair<T, SynchronizationContext>> _handlers = new List<KeyValuePair<T, SynchronizationContext>>();

            public void Add(T handler) {
                if (handler == null) {
                    return;
                }
                lock (_handlers) {
                    _handlers.Add(new KeyValuePair<T, SynchronizationContext>(handler, SynchronizationContext.Current));
                }
            }

            public void Remove(T handler) {
                lock (_handlers) {
                    int index = _handlers.FindLastIndex(h => h.Key.Equals(handler));
                    if (index >= 0) {
                        _handlers.RemoveAt(index);
                    }
                }
            }

            public void Raise(Action<T> call, WyBus bus) {
                List<KeyValuePair<T, SynchronizationContext>> handlers;
                lock (_handlers) {
                    handlers = new List<KeyValuePair<T, SynchronizationContext>>(_handlers);
                }
                foreach (var handler in handlers) {
                    try {
                        if (handler.Value != null) {
                            // on the subscriber's thread a failing handler goes to that thread's own exception handling
                            handler.Value.Post(_ => call(handler.Key), null);
                        } else {
                            call(handler.Key);
                        }
                    } catch (Exception ex) {
                        bus.LogError("Event handler failed: {0}", ex);
                    }
                }
            }
        }
    }
}
