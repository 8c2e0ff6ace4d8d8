/*
 * Wraps one WyBus instance behind a lazily created singleton: the first Instance call builds the
 * object and starts a thread-pool task that constructs the WyBus, and every Instance call blocks
 * until that task signals. Temperature and key events from WyBus are relayed to handlers
 * registered here, with WyBus subscribed only while at least one handler exists. Device searches,
 * by URL list or by scan ranges, reset an idle event that the completion callback sets again, so
 * callers can wait or cancel. Sampling start and stop also go through here, and static log helpers
 * write to the WyBus log or, before creation, to the console.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Threading;

using Calsaria.WyBus;

using System.IO;
using System.Diagnostics;

namespace lordaNor.WyBus {
    public class WyDal {
        private static WyDal __instance = null;
        private static readonly Object __initLocker = new Object();
        /// <summary>
        /// Starts unset and is set once by initWyBusWorker; nothing resets it, so after
        /// initialization every Instance call passes straight through.
        /// </summary>
        private static ManualResetEvent __initializedLock = new ManualResetEvent (false);
        /// <summary>
        /// Stays null until the worker task has constructed it. If the constructor throws, it
        /// remains null.
        /// </summary>
        private Calsaria.WyBus.WyBus _wyBus;
        /// <summary>
        /// Dispatcher of the thread that first called Instance; the worker hands it to WyBus as its
        /// EventDispatcher.
        /// </summary>
        private Dispatcher _callerDispatcher;

        #region Event_and_Delegate_Stuff
        public delegate void TOnProgress(int intPercentage);
        public TOnProgress OnProgress;

        public delegate void OnTemperatureReceived(WyBusMeasuringDevice measuringDev, WyBusValue value);
        public delegate void OnAngleReceived(WyBusMeasuringDevice measuringDev, WyBusValue value);
        /// <summary>
        /// Combined handlers; null means this object is not subscribed to the WyBus temperature
        /// event.
        /// </summary>
        private OnTemperatureReceived _onTemperatureReceived;

        public delegate void TOnDeviceSearchFinished();

        public delegate void OnTriggerPressed();
        private OnTriggerPressed _onTriggerPressed;
        
        
        /// <summary>
        /// Delegate type used only to run __asyncSearchKnownDevices through BeginInvoke.
        /// </summary>
        private delegate void asynchSearchDevices(List<string> urls, TOnProgress onProgress);
        
        /// <summary>
        /// Invoked from RaiseSearchCompleteEvent on whichever thread finishes the search, before
        /// waiting threads are released.
        /// </summary>
        public TOnDeviceSearchFinished OnDeviceSearchFinished;
        public static event EventHandler SearchStartedEvent = delegate { };
        public static event EventHandler SearchCompletedEvent = delegate { };
        #endregion

        private WyDal() {}

        public static WyDal Instance {
            get {
                // Only creation happens under the lock. The wait below happens outside it, so
                // callers blocked on initialization do not hold the lock.
                lock(__initLocker) {
                    if (__instance == null) {
                        __instance = new WyDal();
                        __instance.initialize();
                    }
                }
                // Intialization is a heavy task, because the GUI runs in it's
                // own thread and is tricky when working with creating new objects.
                // In that sense, it is better to serialize the initialization of the
                // wyBUS class instance here to ensure that it is available when returned.
                __initializedLock.WaitOne();
                return __instance;
            }
        }

        /// <summary>
        /// True as soon as the object exists, which can be before the WyBus has been constructed.
        /// </summary>
        public static bool Initialized()
        {
            return ( __instance != null );
        }

        /// <summary>
        /// Holds the interval requested in StartMeasuring, before any reduction applied to the
        /// value sent to WyBus.
        /// </summary>
        public System.TimeSpan DllSamplingIntervall {
            get;
            set;
        }

        /// <summary>
        /// Set to 5 seconds in initialize and not changed anywhere else in this class.
        /// </summary>
        public System.TimeSpan DllMemoryTime {
            get;
            private set;
        }

        public List<WyBusMeasuringDevice> AvailableMeasuringDevices {
            get {
                return _wyBus.AvailableMeasuringDevices;
            }
        }

        public Dispatcher EventDispatcher {
            set {
                // this is required to have a thread to wich wyBUS are marshalling on events.
                _wyBus.EventDispatcher = value;
            }
        }
        private void initialize()
        {
            // Captures the dispatcher of the thread running initialize, which is the first caller
            // of Instance. Dispatcher.CurrentDispatcher creates one for that thread if it has
            // none.
            _callerDispatcher = Dispatcher.CurrentDispatcher;
            // the wyBus' initialization is done on it's own thread:
            Task.Run(() => initWyBusWorker());
            DllMemoryTime = System.TimeSpan.FromSeconds(5);
        }
        
        private void initWyBusWorker()
        {
            try {

                System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();          
                System.Diagnostics.FileVersionInfo fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo(asm.Location);
                // The configuration folder is CommonApplicationData, then the company and product
                // names from the assembly's file version info, then config.
                string strCfgDir = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\" + fvi.CompanyName + "\\" + fvi.ProductName + "\\config\\";
                string strWbIniFile = "";
                string strLogDir = "";
                string strWbLogFile = "";
                try {
                    Directory.CreateDirectory(strCfgDir);
                    // The ini path is assigned only after the directory is created. If creation
                    // throws, strWbIniFile keeps its initial value and the error goes only to the
                    // console.
                    strWbIniFile = strCfgDir + "wyBus.ini";
                } catch (Exception ex) {
                    Console.WriteLine("ERROR: Create config directory failed. {0}", ex.Message);
                }

                strLogDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\" + fvi.CompanyName + "\\" + fvi.ProductName + "\\log\\";
                try {
                    
                    // The log path is assigned before the directory is created, so WyBus receives
                    // it even when creation fails.
                    strWbLogFile = strLogDir + "wyBus_calsariaEXPLORER.log";

                    Directory.CreateDirectory(strLogDir);
                } catch (Exception ex) {
                    Console.WriteLine("ERROR: Create log directory failed. {0}", ex.Message);
                }

                // Warning is the default. The trace setting raises it to Debug, and the same level
                // is passed for both log-level arguments.
                WyBusLogLevel wblogType = Calsaria.WyBus.WyBusLogLevel.Warning;
                if (Properties.Settings.Default.is_wybus_trace_on) {
                    wblogType = Calsaria.WyBus.WyBusLogLevel.Debug;
                }
                // Nothing in this worker logs through _L before the event is set. LogInfo would
                // call Instance, which would block on the very event this worker sets.
                _wyBus = new Calsaria.WyBus.WyBus(strWbIniFile, strWbLogFile, 1024, 200, WyConst.ApplicationName, wblogType, wblogType);
                _wyBus.OnProgressUpdate += this.onProgressUpdate;

            } catch (Exception ex) {
                Console.WriteLine("== WyBus initialize ERROR ==");
                Console.WriteLine(ex.ToString());
            }
            
            // report initialized
            __initializedLock.Set();
            // After wyBUS instance has been initialized, set the event dispatcher of the thread that requested the instance.
            Instance.EventDispatcher = _callerDispatcher;

            _L("WyBus initialized");
        }
        
        public Calsaria.WyBus.WyBus GetWyBusInstance()
        {
            return _wyBus;
        }

        private void onProgressUpdate(int intPercentage)
        {
            OnProgress?.Invoke(intPercentage);
        }
        
        private void onWyBusTemperatureReceived(Calsaria.WyBus.WyBus wyBus, WyBusMeasuringDevice measuringDev, WyBusValue value)
        {
            _onTemperatureReceived?.Invoke(measuringDev, value);
        }
        /// <summary>
        /// The key type and value are dropped; every WyBus key event reaches the handlers as a bare
        /// call.
        /// </summary>
        private void onTriggerPressed(Calsaria.WyBus.WyBus wyBus, WyBusKeyType keyType, string keyValue)
        {
            _onTriggerPressed?.Invoke();
        }

        /// <summary>
        /// Register an event handler on temperature received from a connected wyBUS sensor.
        /// </summary>
        /// <param name="hndlr"></param>
        public void registerOnTemperatureReceived(OnTemperatureReceived hndlr)
        {
            // WyBus is subscribed only when the first handler arrives. Registering the same
            // handler twice makes it run twice and need two deregistrations.
            if (_onTemperatureReceived == null) {
                _wyBus.OnTemperatureReceived += this.onWyBusTemperatureReceived;
            }
            _onTemperatureReceived += hndlr;
        }
        
        /// <summary>
        /// Deregister on temperature received from a connected wyBUS sensor.
        /// </summary>
        /// <param name="hndlr"></param>
        public void deregisterOnTemperatureReceived(OnTemperatureReceived hndlr)
        {
            _onTemperatureReceived -= hndlr;
            // WyBus is unsubscribed once the last handler is removed. Removing a handler that was
            // never added leaves the list unchanged.
            if (_onTemperatureReceived == null) {
                _wyBus.OnTemperatureReceived -= this.onWyBusTemperatureReceived;
            }
        }

        /// <summary>
        /// Register an event handler to listen on if the lordaNor trigger is pressed.
        /// </summary>
        /// <param name="hndlr"></param>
        public void registerOnKeyPressed(OnTriggerPressed hndlr)
        {
            // Same scheme as the temperature handlers: one WyBus subscription shared by all
            // registered handlers.
            if (_onTriggerPressed == null) {
                _wyBus.OnKeyPressed += this.onTriggerPressed;
            }
            _onTriggerPressed += hndlr;
        }

        /// <summary>
        /// Deregister from on if the lordaNor trigger is pressed.
        /// </summary>
        /// <param name="hndlr"></param>
        public void deregisterOnKeyPressed(OnTriggerPressed hndlr)
        {
            _onTriggerPressed -= hndlr;
            if (_onTriggerPressed == null) {
                _wyBus.OnKeyPressed -= this.onTriggerPressed;
            }
        }

        /// <summary>
        /// Becomes true when a search starts and false after the completion callback has run.
        /// </summary>
        public bool SearchInProgress {
            get {
                return _searchInProgress;
            }
        }
        /// <summary>
        /// Read only by the URL search loop; a scan search is stopped through _wyBus.Cancel
        /// instead.
        /// </summary>
        private bool _searchCanceled = false;
        /// <summary>
        /// Starts set, meaning idle. Each search resets it and RaiseSearchCompleteEvent sets it
        /// again.
        /// </summary>
        private ManualResetEvent _searchDevicesLock = new ManualResetEvent(true);
        /// <summary>
        /// The devices passed to the last successful StartSampling; StopMeasuring disconnects
        /// these.
        /// </summary>
        List<WyBusMeasuringDevice> _sampledSensors = new List<WyBusMeasuringDevice>();
        private bool _searchInProgress = false;

        public void waitWyBusIdle()
        {
            _L("-- Wait until wyBus is ready (scan and addDevice finished)");
            // Returns at once if no search was started or the last one has completed.
            _searchDevicesLock.WaitOne();
            _L("-- wyBus is ready");
        }
        /// <summary>
        /// Search for devices that have the given URLs.
        /// </summary>
        /// <param name="urls"></param>
        public void searchDevicesAsync(List<string> urls, TOnProgress onProgress)
        {
            _L("Starting search for sensors.");
            // The flags and the event are changed before the worker starts, so SearchInProgress is
            // already true when this method returns.
            _searchInProgress = true;
            _searchCanceled = false;
            _searchDevicesLock.Reset();
            var doAddSensors = new asynchSearchDevices( __asyncSearchKnownDevices );
            doAddSensors.BeginInvoke(urls, onProgress, null, null);
            
        }
        private void __asyncSearchKnownDevices(List<string> urls, TOnProgress onProgress)
        {
            int progress = 0;
            var addedURLUnique = new HashSet<string>();
            foreach (string strURL in urls) {
                if (_searchCanceled) {
                    _L("Add sensor exit due cancel");
                    break;
                }
                _L("Add device {0}", strURL);
                // Duplicate URLs are skipped. A URL whose AddDevice threw is not recorded, so a
                // later copy of it is tried again.
                if (!addedURLUnique.Contains(strURL)) {
                    try {
                        _wyBus.AddDevice(strURL);
                        Thread.Sleep(200);
                        addedURLUnique.Add(strURL);
                    } catch (Calsaria.WyBus.WyBusException wbex) {
                        _W("wyBusDevice URL {0} failed to add. Error: {1}",
                            strURL, wbex.ErrorCode);
                    }
                } else {
                    _L("wyBusDevice URL {0} skipped, because it was already added", strURL);
                }
                // Progress counts every URL, including skipped and failed ones. With 3 URLs the
                // reported values are 33, 67 and 100. An empty list reports nothing and goes
                // straight to completion.
                progress++;
                onProgress?.Invoke(Convert.ToInt32((100.0/urls.Count) * progress));
            }
            // Runs after a cancel as well, so the idle event is set even though the last reported
            // percentage may be below 100.
            RaiseSearchCompleteEvent(_wyBus.AvailableDevices);
        }
        /// <summary>
        /// Conduct a network scan for devices in the wyBus
        /// </summary>
        /// <param name="scanRanges"></param>
        public void searchDevices(List<ScanRange> scanRanges)
        {
            _L("Starting new sensor search.");
            _searchInProgress = true;
            _searchCanceled = false;
            _searchDevicesLock.Reset();
            // WyBus calls RaiseSearchCompleteEvent when the scan ends, which releases
            // waitWyBusIdle.
            _wyBus.ListDevicesAsync(this.RaiseSearchCompleteEvent, scanRanges.ToArray());
        }
        private void RaiseSearchCompleteEvent(List<WyBusDevice> availableDevices)
        {
            // first inform about the search complete:
            OnDeviceSearchFinished?.Invoke();
            // OnDeviceSearchFinished handlers run before this Set, so threads waiting in
            // waitWyBusIdle resume only after those handlers return.
            _searchDevicesLock.Set();
            _searchInProgress = false;
            _L("Sensor search done");
        }
        /// <summary>
        /// Cancel a running search for sensors.
        /// </summary>
        public void CancelSearchDevices(bool waitUntilDone)
        {
            _L("Search sensor cancelled");
            // The flag stops the URL loop at its next iteration; _wyBus.Cancel covers a scan
            // search. If no search is running, the wait returns immediately.
            _searchCanceled = true;
            _wyBus.Cancel();
            if (waitUntilDone) {
                waitWyBusIdle();
            }
        }
        /// <summary>
        /// Start the sampling for specific sensors
        /// </summary>
        /// <param name="valueTypes"></param>
        /// <param name="usedSensors"></param>
        /// <param name="SamplingInterval"></param>
        /// <returns></returns>
        public bool StartMeasuring(WyBusValueType valueTypes,
                                   List<CSensor> usedSensors, 
                                   TimeSpan SamplingInterval)
        {
            TimeSpan newInterval = SamplingInterval;
            DllSamplingIntervall = newInterval;

            if (newInterval > TimeSpan.FromSeconds(8)) {
                //workaround: if the wyBUS API is below 8 seconds and the plot is configiuresf for
                //            times above 8 seconds, the temperatures delivered are twice as big
                //            as provided by the sensor.
                long intervalRelation = newInterval.Ticks / 80000000 + 1;
                newInterval = TimeSpan.FromTicks(newInterval.Ticks / intervalRelation);
            }
            List<WyBusMeasuringDevice> measWyBusDevices = new List<WyBusMeasuringDevice>();
            foreach (CSensor sens in usedSensors) {
                measWyBusDevices.Add(sens.WyBusDevice);
            }
            try {
                // the history time is more complicated..., 
                var dllHistoryTime = TimeSpan.FromTicks(newInterval.Ticks * 5);
                _wyBus.StartSampling(valueTypes,
                                    newInterval,
                                    dllHistoryTime,
                                    measWyBusDevices.ToArray());
                // Recorded only when StartSampling succeeds; on failure the list is emptied, so
                // StopMeasuring then disconnects nothing.
                _sampledSensors = measWyBusDevices;
            } catch (Calsaria.WyBus.WyBusException ) {
                _E(string.Format("Start sampling devices {0} failed", string.Join(",", measWyBusDevices)));
                _sampledSensors = new List<WyBusMeasuringDevice>();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Disconnect from the devices, connected to start the sampling of data.
        /// </summary>
        /// <returns></returns>
        public bool StopMeasuring()
        {
            try {
                _wyBus.StopSampling();
                // disconnect from the previously connected sensors:
                foreach (WyBusMeasuringDevice dev in _sampledSensors) { 
                    dev.Disconnect();
                }
                _sampledSensors = new List<WyBusMeasuringDevice>();
            } catch (Calsaria.WyBus.WyBusException) {
                _E("Stop sampling devices failed");
                return false;
            }
            return true;
        }
        public static void Quit()
        {

        }
        #region LoggingStyleHelper
        public static void LogDebug(string mod, string s, params object[] args)
        {
            if (Initialized()) {
                // Because Initialized is true before the WyBus exists, Instance blocks here until
                // initialization finishes. With the _L helpers the message begins "wyDAL: :",
                // since mod already ends in a colon and space.
                Instance._wyBus.LogDebug(mod+":"+s, args);
            } else {
                // The console fallback leaves out mod and uses s as a composite format string with
                // args.
                Console.WriteLine("Debug: "+s, args);
            }
        }
        public static void LogInfo(string mod, string s, params object[] args)
        {
            if (Initialized()) {
                Instance._wyBus.LogInfo(mod+":"+s, args);
            } else {
                Console.WriteLine("Info: "+s, args);
            }
        }
        public static void LogWarning(string mod, string s, params object[] args)
        {
            if (Initialized()) {
                Instance._wyBus.LogWarning(mod+":"+s, args);
            } else {
                Console.WriteLine("Warning: "+s, args);
            }
        }
        public static void LogError(string mod, string s, params object[] args)
        {
            if (Initialized()) {
                Instance._wyBus.LogError(mod+":"+s, args);
            } else {
                Console.WriteLine("Error: "+s, args);
            }
        }
        private void _L(string s, params object[] args)
        {
            LogInfo("wyDAL: ", s, args);
        }
        private void _W(string s, params object[] args)
        {
            LogWarning("wyDAL: ", s, args);
        }
        private void _E(string s, params object[] args)
        {
            LogError("wyDAL: ", s, args);
        }
        #endregion
    }
}
