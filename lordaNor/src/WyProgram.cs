/*
 * Runs one measurement program: it holds lists of input, sampler and output elements, loads them
 * from XML and saves them back, and takes them through start, a timed run, stop and terminate.
 * Start checks the outputs on the caller's thread, then goes on in a background task. That task
 * waits for the bus, then uses Invoke on the parent form to run the sensor checks, element
 * preparation, reversal measurement and runProgram on the form's thread. While running, a
 * System.Timers logic timer calls the enabled samplers and a periodic flush on a pool thread. A
 * Windows Forms timer updates the enabled outputs on the UI thread. Elements draw unique ids from
 * ElementId and can end the run through RequestStop, which the next UI cycle acts on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Design;
using System.IO;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using System.Xml;
using lordaNor.Controls;
using lordaNor.Elements;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements;
using lordaNor.Elements.OutputElements.DisplayElements;
using lordaNor.Elements.OutputElements.UnifiedDataExport;
using lordaNor.Elements.SamplerElements;
using lordaNor.Forms;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Resources;
using lordaNor.WyBus;
using System.ComponentModel;
using System.ComponentModel.Design;
using Timer = System.Windows.Forms.Timer;
using Calsaria.WyBus;

namespace lordaNor
{
    /// <summary>
    /// Provides the angle format to its elements through AngleFormatPreset, which falls back to the
    /// project's preset when the program has none of its own.
    /// </summary>
    public class WyProgram : IWyAngleFormatProvider
    {
        #region constants and fields

        // Xml strings
        private const string XmlProgramElement = "program";
        /// <summary>
        /// Save writes these attribute names and the XML constructor reads them back, so both must
        /// use the same set.
        /// </summary>
        private const string XmlAttrId = "id";
        private const string XmlAttrName = "name";
        private const string XmlAttrDescription = "description";

        /// <summary>
        /// StartTimers uses this as the UI timer interval, and the UI-cycle warning text prints it.
        /// </summary>
        public const int UiCycleTimerIntervall = 300; // ms
        /// <summary>
        /// This is the logic timer interval. It is also the limit above which ExecuteLogicCycle
        /// logs that the sampler part or the flush part took too long.
        /// </summary>
        public const int CycleTimerIntervall = 100; // ms

        /// <summary>
        /// The first flush is due this long after StartTime. Each later flush is due this long
        /// after the cycle that did the previous flush.
        /// </summary>
        private static readonly TimeSpan FlushIntervall = TimeSpan.FromSeconds(5);
        /// <summary>
        /// This counter is static, so all instances share it. Init raises it above every loaded id,
        /// and GetClone and the default constructor take their id from its current value.
        /// </summary>
        private static long _programIdCounter;  // used to generate unique id's for each program instance
        /// <summary>
        /// It is set on every Start. cancelProgramStart and the Invoke calls in _startAsync use it
        /// without a null check, so they must only run after Start has assigned it.
        /// </summary>
        private WyMainFormBase _parentForm;      // the parent form is used to run the start steps on the UI thread
        private Timer _uiCycleTimer;             // inits the execution of the UI-cycle
        private Stopwatch _uiCycleStopwatch;     // measures the time needed to execute the UI cycle
        /// <summary>
        /// StopTimers closes this timer and creates a new one, so StartTimers has to attach the
        /// Elapsed handler again on every run.
        /// </summary>
        private System.Timers.Timer _logicCycleTimer;    // inits the execution of the logic cycle
        private Stopwatch _logicCycleStopwatch;  // measures the time needed to execute the logic cycle
        /// <summary>
        /// Compared with each logic cycle's time in ExecuteFlushCycle. runProgram seeds it from
        /// StartTime.
        /// </summary>
        private DateTime _nextFlush;             // the next time when all data should be writen to the database
        /// <summary>
        /// The counter starts at 0, so the first id that the ElementId getter hands out is 1.
        /// </summary>
        private long _uniqueElementIdCounter;    // every element gets a unique id
        /// <summary>
        /// The handler delegates are kept in fields so that StartTimers and StopTimers attach and
        /// detach the same handler instance.
        /// </summary>
        private EventHandler _uiTimerEventHandler;  // delegate of event handler for the _uiCycleTimer object
        private ElapsedEventHandler _cycleTimerEventHandler;  // delegate of event handler for the _logicCycleTimer object

        /// <summary>
        /// This is shown while a start or a stop is in progress. Modal dialogs hide it first, and
        /// programStarted or cancelProgramStart hide it at the end.
        /// </summary>
        private readonly WyBusyNotification _busyNotification = new WyBusyNotification();

        /// <summary>
        /// Only the UI timer callback takes the UI lock. The logic lock serialises the logic
        /// callback with StopTimers, which closes and replaces the logic timer.
        /// </summary>
        private object _uiCycleLock = new object();
        private object _logicCycleLock = new object();

        /// <summary>
        /// RequestStop sets this flag from any thread. ExecuteUiCycle reads it at the end of every
        /// UI cycle, and Start clears it so a request left over from an earlier run has no effect.
        /// </summary>
        private bool _elementRequestsStop = false;

        private bool _skipDeviceSearchOnStart = false;

        /// <summary>
        /// Optional. Every use checks it for null before it changes the status icon or label on its
        /// MainForm.
        /// </summary>
        public WyDynamButton DynamButton { get; set; }

        public WyMainFormBase ParentForm
        {
            get { return _parentForm; }
        }

        //The Event to catch if the logic cycle has finished
        public event EventHandler LogicCycleExecuted = delegate {};
        public event EventHandler<WyProgramCycleEventArgs> UiCycleExecuted = delegate {};

        /// <summary>
        /// Set only by the constructors. It is used for the default name search, for
        /// SetProjectChanged, for the sensor mapper and for the fallback angle format.
        /// </summary>
        public WyProject Project { get; private set; }

        /// <summary>
        /// Forwards to the project, so every program of a project uses the same mapper.
        /// </summary>
        public WySensorMapper SensorMapper
        {
            get
            {
                return Project.SensorMapper;
            }
        }

        #endregion

        #region Properties

        public long ProgramId { get; private set; }     // global unique program id

        /// <summary>
        /// Checks whether at least one (used) sensor has no device assigned.
        /// </summary>
        public bool HasUnassignedSensor {
            // Every WySensor in InputElements counts, whether or not other elements use it. The
            // getter returns true at the first sensor without a Device. Other input kinds are
            // ignored, and an empty list gives false.
            get
            {
                foreach (var e in InputElements)
                {
                    var sensor = e as WySensor;
                    if (sensor != null)
                    {
                        if (sensor.Device == null) return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// These attributes expose the property in the program editor. ToString returns this name.
        /// </summary>
        [WyEditable]
        [WyCategory("Category_Program")]
        [WyDisplayName(nameof(EditorAttributes.Program_ProgramName_Name))]
        [WyDescription(nameof(EditorAttributes.Program_ProgramName_Desc))]
        public string ProgramName { get; set; } // name of the program, will be shown in title bar of the mainForm

        [WyEditable]
        [WyCategory("Category_Program")]
        [WyDisplayName(nameof(EditorAttributes.Program_ProgramDescription_Name))]
        [WyDescription(nameof(EditorAttributes.Program_ProgramDescription_Desc))]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public string ProgramDescription { get; set; }

        /// <summary>
        /// Start only goes ahead from Terminated. programStarted sets Running, Stop sets Stopped
        /// and Terminate sets Terminated, each even if an element throws on the way.
        /// </summary>
        public WyProgramState ProgramState { get; private set; }    // current program state: running, stopped, or terminated

        /// <summary>
        /// runProgram sets this once before any element starts, so every sampler, output and input
        /// receives the same time.
        /// </summary>
        public DateTime StartTime { get; private set; } // time when program was started, elements use this as soon as they start

        /// <summary>
        /// The order of each list is the order in which elements are connected, prepared, started
        /// and cycled. MoveElementUp and MoveElementDown change this order.
        /// </summary>
        public List<IWyInputElement> InputElements { get; set; }      // list of all input elements
        public List<WySamplerElementBase> SamplerElements { get; set; } // list of all sampler elements
        public List<IWyOutputElement> OutputElements { get; set; }    // list of all output elements

        public bool SkipDeviceSearchOnStart { get => _skipDeviceSearchOnStart; set => _skipDeviceSearchOnStart = value; }

        /// <summary>
        /// Disabled samplers are skipped. If no sampler is enabled, the result stays
        /// TimeSpan.MaxValue. Example: enabled samplers at 200 ms and 50 ms and a disabled one at
        /// 10 ms give 50 ms. _startAsync passes the result to StartMeasuring.
        /// </summary>
        public TimeSpan ShortestSamplingIntervalTicks
        {
            get
            {
                TimeSpan smallestInterval = TimeSpan.MaxValue;
                foreach (var e in SamplerElements)
                {
                    if (e.IsEnabled && e.SamplingInterval < smallestInterval)
                        smallestInterval = e.SamplingInterval;
                }

                return smallestInterval;
            }
        }

        /// <summary>
        /// runProgram refuses to start when this is 0.
        /// </summary>
        public int EnabledSamplers
        {
            get
            {
                int count = 0;

                foreach (var e in SamplerElements)
                {
                    if (e.IsEnabled)
                        count++;
                }

                return count;
            }
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Subscribers run on a pool task, so the logic thread does not wait for them. They may
        /// still be running when the next logic cycle starts.
        /// </summary>
        private void OnLogicCycleExecuted()
        {
            EventHandler handler = LogicCycleExecuted;
            if (handler != null) Task.Run(() => handler(this, EventArgs.Empty));
        }

        /// <summary>
        /// Unlike the logic event, subscribers run synchronously on the UI thread and inside the UI
        /// cycle lock, before the UI timer is restarted.
        /// </summary>
        private void OnUiCycleExecuted(DateTime cycleTime)
        {
            UiCycleExecuted?.Invoke(this, new WyProgramCycleEventArgs(cycleTime));
        }

        #endregion

        #region constructor and load methods

        // Is called if an new program object is created
        public WyProgram(WyProject project)
        {
            Project = project;
            // The id comes from the shared counter, which is then advanced. Init runs later and
            // only raises the counter further if needed.
            ProgramId = _programIdCounter;
            _programIdCounter++; // increment unique id count

            // Tries numbers 1, 2, 3 and so on until the project reports no other program with the
            // same name. If the names for 1 and 2 are taken, the program ends up with number 3.
            // The description uses the same number.
            var i = 1;
            do
            {
                ProgramName = string.Format(Strings.DefaultName_Program, i);
                ProgramDescription = string.Format(Strings.DefaultProgram_Description, i);
                i++;
            }
            while (project.ContainsProgramWithSameName(this));

            // The lists are still empty when Init runs, so ConnectElements has nothing to connect
            // for a new program.
            InputElements = new List<IWyInputElement>();
            SamplerElements = new List<WySamplerElementBase>();
            OutputElements = new List<IWyOutputElement>();

            Init();
        }

        // Is called if an new program object is created, based on a xml representation of this program
        public WyProgram(WyProject project, XmlNode programNode, DynamProjectFileVersion dypVersion)
        {
            Project = project;

            // GetNamedItem returns null for a missing attribute, so a node without id, name or
            // description throws here and the whole program fails to load.
            ProgramId     = Int64.Parse(programNode.Attributes.GetNamedItem(XmlAttrId).Value);
            ProgramName   = programNode.Attributes.GetNamedItem(XmlAttrName).Value;
            ProgramDescription = programNode.Attributes.GetNamedItem(XmlAttrDescription).Value;

            // The "elements" child is handed to all three loaders with this program as owner, and
            // the file version is passed through to them.
            var elements = programNode.SelectSingleNode("elements");
            // Inputs, samplers and outputs are loaded in that order. Init runs ConnectElements
            // only after all three lists exist.
            InputElements = WyElementManager.LoadInputElements(this, elements, dypVersion);
            SamplerElements = WyElementManager.LoadSamplerElements(this, elements, dypVersion);
            OutputElements = WyElementManager.LoadOutputElements(this, elements, dypVersion);

            // The field initializer runs before the constructor body, so the preset loaded here is
            // not overwritten by the null initializer.
            WyAngleFormat.LoadAngleFormatPresetAttribute(programNode, out _angleFormatPreset);

            Init();
        }


        /// <summary>
        /// Static method to generate an enumerable with all programs of a project from the project xml.
        /// </summary>
        public static IEnumerable<WyProgram> LoadFromXml(WyProject project, XmlNode projectRootNode, DynamProjectFileVersion dypVersion)
        {
            // Each "program" child of the root becomes one program. A root without such children
            // gives an empty list, and an exception from one program aborts the whole load.
            var programs = new List<WyProgram>();

            foreach (XmlNode programNode in projectRootNode.SelectNodes(XmlProgramElement))
                programs.Add(new WyProgram(project, programNode, dypVersion));

            return programs;
        }

        private void Init()
        {
            // Moves the shared counter above a loaded id. Example: loading programs with ids 0 and
            // 7 leaves the counter at 8, so later new programs and clones start at 8.
            if(!(ProgramId < _programIdCounter))
                _programIdCounter = ProgramId + 1;

            // first do the connection to all elements 
            ConnectElements();

            // The UI timer is a Windows Forms timer, so its Tick runs on the UI thread. The
            // interval and handler are only set in StartTimers.
            _uiCycleTimer = new Timer();
            _uiTimerEventHandler = UiTimerCallbackFunction;

            // With AutoReset false the timer fires once and the callback starts it again. Cycles
            // therefore never overlap, and the 100 ms count starts after each cycle ends.
            _logicCycleTimer = new System.Timers.Timer { AutoReset = false, Enabled = false };
            _cycleTimerEventHandler = CycleTimerCallbackFunction;

            _logicCycleStopwatch = new Stopwatch();
            _uiCycleStopwatch = new Stopwatch();
        }

        /// <summary>
        /// The copy is made by running Save into a UTF-8 memory stream, loading that stream as an
        /// XmlDocument and building a new program from it. Elements are therefore rebuilt from
        /// their saved form rather than shared.
        /// </summary>
        public WyProgram GetClone()
        {
            var stream = new MemoryStream();
            var textWriter = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
            textWriter.WriteStartDocument();

            Save(textWriter);

            textWriter.WriteEndDocument();
            textWriter.Flush();
            var xmlDocument = new XmlDocument();
            stream.Position = 0;
            xmlDocument.Load(stream);

            // Save writes the program element as the document element, so selecting it by name
            // from the document finds it. The data is read as version V2_0_0.
            WyProgram cloneProgram = new WyProgram(Project, xmlDocument.SelectSingleNode(XmlProgramElement), DynamProjectFileVersion.V2_0_0);
            // The copied id has already gone through Init, so the counter is above it. Example:
            // counter 5 and source id 2 give the clone id 5 and leave the counter at 6.
            cloneProgram.ProgramId = _programIdCounter++;
            // Cloning a clone does not add the postfix a second time.
            if (!cloneProgram.ProgramName.EndsWith(Strings.Program_Cloned_Postfix)) cloneProgram.ProgramName += Strings.Program_Cloned_Postfix;
            return cloneProgram;
        }

        #endregion

        #region Element Related Methods

        /// <summary>
        /// Each read of the getter hands out a new id, so reading it twice consumes two ids. The
        /// setter only ever raises the counter. Example: setting 10 while the counter is 4 makes
        /// the next read return 11; setting 3 then changes nothing.
        /// </summary>
        public long ElementId
        {
            get
            {
                _uniqueElementIdCounter++;
                return _uniqueElementIdCounter;
            }
            set
            {
                if (value > _uniqueElementIdCounter)
                {
                    _uniqueElementIdCounter = value;
                }
            }
        }

        /// <summary>
        /// Lets every element resolve its links to other elements. Inputs go first, then samplers,
        /// then outputs.
        /// </summary>
        private void ConnectElements()
        {
            foreach (var e in InputElements)
            {
                e.ConnectElements();
            }

            foreach (var e in SamplerElements)
            {
                e.ConnectElements();
            }

            foreach (var e in OutputElements)
            {
                e.ConnectElements();
            }
        }

        /// <summary>
        /// Only WySensor items reach the cast, so it cannot fail. Sensors without a device are
        /// skipped. The first device whose Id string equals inputId is returned, or null if none
        /// matches.
        /// </summary>
        public CSensor GetSensorById(string inputId)
        {
            foreach (WySensor i in InputElements.FindAll(ie => ie is WySensor))
            {
                CSensor device = i.Device;
                if (device != null)
                {
                    if (device.Id == inputId)
                        return device;
                }
            }
            return null;
        }

        /// <summary>
        /// This is the only id lookup that logs a warning when nothing matches. The sampler and
        /// output lookups just return null.
        /// </summary>
        public IWyInputElement GetInputElementById(long inputElementId)
        {
            foreach (var e in InputElements)
            {
                if (inputElementId == e.ElementId)
                {
                    return e;
                }
            }
            W($"({ProgramName}) Cannot find input element with id = {inputElementId}");
            return null;
        }

        public WySamplerElementBase GetSamplerElementById(long samplerElementId)
        {
            foreach (var e in SamplerElements)
            {
                if (samplerElementId == e.ElementId)
                {
                    return e;
                }
            }
            return null;
        }

        /// <summary>
        /// Each top-level output is checked before its own display elements, so a matching parent
        /// wins over its children. Display elements are searched in any output that is an
        /// IWyDisplayElementParent.
        /// </summary>
        public IWyOutputElement GetOutputElementById(long outputElementId)
        {
            foreach (var e in OutputElements)
            {
                if (outputElementId == e.ElementId)
                {
                    return e;
                }

                var displayElementParent = e as IWyDisplayElementParent;
                if (displayElementParent != null)
                {
                    foreach (IWyDisplayElement displayElement in displayElementParent.DisplayElements)
                    {
                        if (displayElement.ElementId == outputElementId)
                        {
                            return displayElement;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Only display elements inside parent outputs are changed. string.Replace replaces every
        /// case-sensitive match and the result is stored back, so the tag is gone afterwards.
        /// Example: "Temp {T}" with tag "{T}" and value "A" becomes "Temp A".
        /// </summary>
        public void ReplaceTagsTextElements(string tag, string value)
        {
            foreach (var e in OutputElements)
            {
                var displayElementParent = e as IWyDisplayElementParent;
                if (displayElementParent != null)
                {
                    foreach (IWyDisplayElement displayElement in displayElementParent.DisplayElements)
                    {
                        var label = displayElement as WyTextLabel;
                        if (label != null)
                        {
                            label.LabelString = label.LabelString.Replace(tag, value);
                        }
                        var digitaldisplay = displayElement as WyNumericDisplay;
                        if (digitaldisplay != null)
                        {
                            digitaldisplay.LabelString = digitaldisplay.LabelString.Replace(tag, value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// adds an element, all kind of elements are accepted.
        /// </summary>
        /// <param name="element">the element to add to the project</param>
        /// <returns>true if adding was successful</returns>
        public bool AddElement(IWyDynamElement element)
        {
            // GetElementList chooses the list, and a display element goes into its parent's list.
            // Elements of an unknown kind and elements already in the list are refused and leave
            // the project unchanged.
            IList elementList = GetElementList(element);
            if (elementList != null && !elementList.Contains(element))
            {
                elementList.Add(element);
                Project.SetProjectChanged();
                return true;
            }
            return false;
        }

        public bool AddElementUnique(IWyDynamElement element)
        {
            // Works like AddElement, but also refuses an angle sensor whose ElementName equals
            // that of an angle sensor already in the target list.
            IList elementList = GetElementList(element);
            if (element is WySensorAngle) {
                WySensorAngle addElement = element as WySensorAngle;
                foreach (IWyDynamElement e in elementList) {
                    if (e is WySensorAngle ) {
                        WySensorAngle eAngle = e as WySensorAngle;
                        if (eAngle.ElementName == addElement.ElementName) {
                            return false;
                        }
                    }
                }
            }
            if (elementList != null && !elementList.Contains(element))
            {
                elementList.Add(element);
                Project.SetProjectChanged();
                return true;
            }
            return false;
        }


        /// <summary>
        /// Removes an element of any type
        /// </summary>
        /// <param name="element">the element to remove from the project</param>
        public void RemoveElement(object element)
        {
            // Each cast gives null for kinds the element is not, and each remove method returns at
            // once on null. Only the matching kinds are acted on. The project is marked changed
            // even if the element was in no list.
            RemoveInputElement(element as IWyInputElement);
            RemoveOutputElement(element as IWyOutputElement);
            RemoveSamplerElement(element as WySamplerElementBase);
            Project.SetProjectChanged();
        }


        public void RemoveInputElement(IWyInputElement inputElement)
        {
            // All matches use reference equality. Links held by subtraction, addition and
            // moving-average inputs are cleared first. After that, containers among the samplers,
            // the outputs and the custom-window display elements drop the element, and finally it
            // leaves InputElements.
            if (inputElement == null) return;

            foreach (IWyInputElement i in InputElements)
            {
                var subtraction = i as WySubtraction;
                if (subtraction != null)
                {
                    if (ReferenceEquals(subtraction.ElementPlus, inputElement))
                    {
                        subtraction.ElementPlus = null;
                    }

                    if (ReferenceEquals(subtraction.ElementMinus, inputElement))
                    {
                        subtraction.ElementMinus = null;
                    }
                }

                var addition = i as WyAddition;
                if (addition != null)
                {
                    if (ReferenceEquals(addition.ElementPlusA, inputElement))
                    {
                        addition.ElementPlusA = null;
                    }

                    if (ReferenceEquals(addition.ElementPlusB, inputElement))
                    {
                        addition.ElementPlusB = null;
                    }
                }

                var movingAverage = i as WyMovingAverage;
                if (movingAverage != null)
                {
                    if (ReferenceEquals(movingAverage.InputElement, inputElement))
                    {
                        movingAverage.InputElement = null;
                    }
                }
            }

            foreach (WySamplerElementBase i in SamplerElements)
                if (i is IWyInputElementContainer ic) ic.RemoveInputElement(inputElement);

            foreach (IWyOutputElement i in OutputElements)
            {
                if (i is IWyInputElementContainer o) o.RemoveInputElement(inputElement);

                // Only display elements of WyCustomWindow outputs are searched here. Other display
                // parents are only reached through their own container interface.
                var window = i as WyCustomWindow;
                if (window != null)
                    foreach (IWyDisplayElement j in window.DisplayElements)
                        if (j is IWyInputElementContainer c) c.RemoveInputElement(inputElement);
            }

            InputElements.Remove(inputElement);
        }


        /// <summary>
        /// Matching outputs are collected first and removed afterwards, because removing items from
        /// a List while a foreach runs over it throws InvalidOperationException.
        /// </summary>
        public void RemoveSamplerElement(WySamplerElementBase samplerElement)
        {
            if (samplerElement == null) return;

            LinkedList<IWyOutputElement> elementsToRemove = new LinkedList<IWyOutputElement>();

            foreach (var i in OutputElements)
            {
                // For a custom window only its display elements are compared. The window's own
                // SamplerElement is checked in the else branch, which windows never reach.
                var window = i as WyCustomWindow;
                if (window != null)
                {
                    foreach (IWyDisplayElement j in window.DisplayElements)
                    {
                        if (ReferenceEquals(j.SamplerElement, samplerElement))
                        {
                            elementsToRemove.AddLast(j);
                        }
                    }
                }
                else
                {
                    if (ReferenceEquals(i.SamplerElement, samplerElement))
                    {
                        elementsToRemove.AddLast(i);
                    }
                }
            }

            foreach (IWyOutputElement i in elementsToRemove)
            {
                // Each collected display element is taken out of its parent's list by
                // RemoveOutputElement.
                RemoveOutputElement(i);
            }

            SamplerElements.Remove(samplerElement);
        }

        /// <summary>
        /// Removing a window also removes its display elements from OutputElements, and removing a
        /// display element takes it out of its parent's list. Removing an item that is not in a
        /// List does nothing, so these steps are harmless when nothing matches.
        /// </summary>
        public void RemoveOutputElement(IWyOutputElement outputElement)
        {
            if (outputElement == null) return;

            var customWindow = outputElement as WyCustomWindow;
            if (customWindow != null)
            {
                foreach (IWyDisplayElement i in customWindow.DisplayElements)
                {
                    OutputElements.Remove(i);
                }
            }

            var displayElement = outputElement as IWyDisplayElement;
            if (displayElement != null)
            {
                displayElement.DisplayElementParent.DisplayElements.Remove(displayElement);
            }

            OutputElements.Remove(outputElement);
        }

        /// <summary>
        /// Counts every input, sampler, output and custom-window display element for which
        /// IsInstanceOfType is true. Derived types and interface implementers therefore count too.
        /// A NullReferenceException during the scan is logged, and the count reached so far is
        /// returned.
        /// </summary>
        public int GetItemCount(Type type)
        {
            int count = 0;
            try
            {
                foreach (IWyInputElement i in InputElements)
                    if (type.IsInstanceOfType(i)) count++;
                foreach (WySamplerElementBase i in SamplerElements)
                    if (type.IsInstanceOfType(i)) count++;
                foreach (var i in OutputElements)
                {
                    if (type.IsInstanceOfType(i)) count++;
                    var window = i as WyCustomWindow;
                    if (window != null)
                        foreach (IWyDisplayElement j in window.DisplayElements)
                            if (type.IsInstanceOfType(j)) count++;
                }
            }
            catch (NullReferenceException nre)
            {
                WyBus.WyDal.LogError("WyProgram", nre.ToString());
            }
            return count;
        }

        /// <summary>
        /// Walks the same lists in the same order as GetItemCount, but without catching exceptions.
        /// </summary>
        public List<IWyDynamElement> GetItem(Type type)
        {
            var list = new List<IWyDynamElement>();

            foreach (IWyInputElement i in InputElements)
                if (type.IsInstanceOfType(i)) list.Add(i);
            foreach (WySamplerElementBase i in SamplerElements)
                if (type.IsInstanceOfType(i)) list.Add(i);
            foreach (var i in OutputElements)
            {
                if (type.IsInstanceOfType(i)) list.Add(i);
                var window = i as WyCustomWindow;
                if (window != null)
                    foreach (IWyDisplayElement j in window.DisplayElements)
                        if (type.IsInstanceOfType(j)) list.Add(j);
            }
            return list;
        }

        /// <summary>
        /// Example: two matching elements give 3. The result comes only from the count and does not
        /// look at names already in use.
        /// </summary>
        public int GetNextItemNumber(Type type) => GetItemCount(type) + 1;

        #endregion

        #region Start Methods

        /// <summary>
        /// All cycle times and the default StartTime are taken in UTC.
        /// </summary>
        private DateTime GetCurrentTime() => DateTime.UtcNow;

        /// <summary>
        /// start the program cycle engine
        /// </summary>
        /// <returns>false if starting failed.</returns>
        public bool Start(WyMainFormBase parentForm, bool devicesDialogEnabled) => Start(parentForm, null, devicesDialogEnabled);

        /// <summary>
        /// start the program cycle engine with optional custom start time
        /// </summary>
        /// <param name="customStartTime">start time</param>
        /// <returns>false if starting failed.</returns>
        public bool Start(WyMainFormBase parentForm, DateTime? customStartTime, bool devicesDialogEnabled)
        {
            _parentForm = parentForm; // will be used from the asynchronous delegates and functions
            // Clearing the flag keeps a stop request from the previous run from ending this run at
            // its first UI cycle.
            _elementRequestsStop = false;

            // A Running or Stopped program returns false. Note that _parentForm has already been
            // replaced by then.
            if (ProgramState != WyProgramState.Terminated)
            {
                return false;
            }

            // The busy notice and the "connecting" icon stay up until programStarted or
            // cancelProgramStart hide them.
            _busyNotification.Show(ParentForm);
            _busyNotification.CenterIn(null);
            if (DynamButton != null)
            {
                DynamButton.MainForm.SetStatusIconConnecting();
            }

            // check if all used outputs are correctly connected
            if (!checkProgram())
            {
                cancelProgramStart();
                return false;
            }

            // From here on the start goes on in the background. A true return only means the start
            // has begun; later failures end in cancelProgramStart and reach the form through its
            // Terminate call.
            Task.Run(() => _startAsync(parentForm, customStartTime, devicesDialogEnabled));

            return true;
        }

        /// <summary>
        /// Waits for the bus on a background thread. Each Invoke then blocks until the form's
        /// thread has run its delegate, so success and usedSensors written inside it can be read
        /// afterwards.
        /// </summary>
        private void _startAsync(WyMainFormBase parentForm, DateTime? customStartTime, bool devicesDialogEnabled)
        {
            bool success = false;
            WyDal.Instance.waitWyBusIdle();

            List<CSensor> usedSensors = null;

            bool ready = false;
            // The sensor check and element preparation can open dialogs and message boxes, so they
            // run on the form's thread.
            _parentForm.Invoke((MethodInvoker)delegate
            {
                success = checkUsedSensorsAreAssigned(devicesDialogEnabled, out usedSensors);
                if (!success) {
                    cancelProgramStart();
                } else {
                    success = prepareElements();
                    if (!success) {
                        cancelProgramStart();
                    } else
                        ready = true;
                }
            });
            // Any failure in the step above leaves ready false, and the start ends here.
            if (!ready) {
                _parentForm.Invoke((MethodInvoker)delegate {
                    cancelProgramStart();
                });
                return;
            }

            // Get all timestamps from wylerbus before starting the measurements
            success = SensorMapper.StartMeasuring(WyBusValueType.angle, usedSensors, ShortestSamplingIntervalTicks);
            if (!success) {
                _parentForm.Invoke((MethodInvoker)delegate {
                    cancelProgramStart();
                });
                return;
            }

            // The reversal measurement and runProgram run in this order on the form's thread. The
            // returns inside the delegate only leave the delegate.
            _parentForm.Invoke((MethodInvoker)delegate
            {
                // do reversal measuremeent if requested by project settings 
                success = doReversalMeasurement();
                if (!success)
                {
                    cancelProgramStart();
                    return;
                }

                success = runProgram(customStartTime);
                if (!success)
                {
                    cancelProgramStart();
                    return;
                }

            });
        }

        /// <summary>
        /// Each pass rebuilds both lists from InputElements. A sensor with no device gives false at
        /// once, without a dialog or a cancel here. Devices without a bus device are collected as
        /// missing, and a pass with none missing gives true. A device shared by two sensors appears
        /// twice in usedSensors.
        /// </summary>
        bool checkUsedSensorsAreAssigned(bool devicesDialogEnabled, out List<CSensor> usedSensors)
        {
            while (true)
            {
                var missingSensors = new List<CSensor>();
                usedSensors = new List<CSensor>();

                foreach (IWyInputElement i in InputElements)
                {
                    if (i is WySensor sensor)
                    {
                        // check if the sensor has a device assigned
                        if (sensor.Device == null)
                        {
                            return false;
                        }

                        usedSensors.Add(sensor.Device);

                        // check if the device is connected and identified
                        if (sensor.Device.WyBusDevice == null)
                        {
                            missingSensors.Add(sensor.Device);
                        }
                    }
                }

                if (missingSensors.Count == 0)
                    return true;

                var missingSensorNames = missingSensors.ConvertAll(x => x.Name);
                L("Programm has missing sensors: {0}", string.Join(",", missingSensorNames));

                // show missing sensor dialog
                bool success = false;
                // With the dialog disabled, success stays false, so any missing device fails the
                // start right away.
                if(devicesDialogEnabled)
                {
                    _busyNotification.HideAsync();
                    // The busy notice is hidden while the device dialog is open. If the dialog
                    // returns true, the loop checks all sensors again.
                    success = WyConst.ShowDeviceNotConnectedMessage(usedSensors, missingSensors);
                    _busyNotification.Show();
                }

                if (!success)
                {
                    L("User cancelled device asignment");
                    cancelProgramStart();
                    return false;
                }
            }
        }

        /// <summary>
        /// Collects the devices of angle sensors that request a reversal on start and whose device
        /// supports an absolute offset. With none, it returns true without a dialog. Otherwise only
        /// an OK from the modal form lets the start continue.
        /// </summary>
        bool doReversalMeasurement()
        {
            List<CSensor> usedDevices = new List<CSensor>();

            foreach (IWyInputElement i in InputElements)
            {
                if (i is WySensorAngle angleSensor)
                {
                    var sensorDevice = angleSensor.Device;
                    if (sensorDevice != null)
                    {
                        if (angleSensor.DoReversalOnStart && sensorDevice.SupportsAbsoluteOffset)
                        {
                            usedDevices.Add(angleSensor.Device);
                        }
                    }
                }
            }

            if (usedDevices.Count > 0)
            {
                _busyNotification.HideAsync();
                using (var form = new WyReversalMeasurementForm(this, usedDevices))
                {
                    DialogResult result  = form.ShowDialog();
                    return result == DialogResult.OK;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs on the thread that called Start. For each output without inputs, Yes disables that
        /// output, marks the project changed and continues the start; No cancels the start.
        /// </summary>
        bool checkProgram()
        {
            // issue warning if any output element lacks of input
            foreach (IWyOutputElement i in OutputElements)
            {
                if (!i.HasInputElements())
                {
                    var answer = MessageBox.Show(string.Format(Strings.MsgBox_InputElementMissingInOutputElement_Text, i.ElementName),
                                        Strings.MsgBox_InputElementMissing_Title,
                                        MessageBoxButtons.YesNo);
                    switch (answer)
                    {
                        case DialogResult.Yes:
                            i.IsEnabled = false;
                            if (Project != null)
                            {
                                Project.SetProjectChanged();
                            }
                            break;
                        case DialogResult.No:
                            cancelProgramStart();
                            return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Calls PrepareStart on all inputs, then the enabled samplers, then the enabled outputs.
        /// The success check comes before each call, so nothing more is prepared after the first
        /// failure.
        /// </summary>
        private bool prepareElements()
        {
            bool success = true;

            foreach (IWyInputElement i in InputElements)
            {
                if (!success)
                {
                    break;
                }
                success &= i.PrepareStart();
            }

            foreach (WySamplerElementBase i in SamplerElements)
            {
                if (!i.IsEnabled) continue;

                if (!success)
                {
                    break;
                }
                success &= i.PrepareStart();
            }

            foreach (IWyOutputElement i in OutputElements)
            {
                if (!i.IsEnabled) continue;

                if (!success)
                {
                    break;
                }

                success &= i.PrepareStart();

                // Each enabled exporter is compared with every other exporter in OutputElements,
                // including disabled ones, by expanded file path and format type. On a clash a
                // message is shown for each matching exporter and the start fails; the next pass
                // of the outer loop breaks.
                var dataExporter = i as WyDataExporter;

                if(dataExporter == null)
                    continue;

                // Check for other data exporter elements which write to the same file
                foreach (IWyOutputElement j in OutputElements)
                {
                    var otherDataExporter = j as WyDataExporter;
                    if(otherDataExporter == null ||
                        ReferenceEquals(otherDataExporter, dataExporter))
                        continue;
                    if (otherDataExporter.DataExporterFilePath.ExpandedFilePath.Equals(dataExporter.DataExporterFilePath.ExpandedFilePath)
                        && otherDataExporter.DataExporterFileFormatType == dataExporter.DataExporterFileFormatType)
                    {
                        MessageBox.Show(Strings.ErrorMessage_DuplicateOutputFile);
                        success = false;
                    }
                }
            }

            return success;
        }


        /// <summary>
        /// Starts the elements in this order: enabled samplers, enabled outputs, all inputs, then
        /// the timers. The first element whose Start returns false cancels the start, and the
        /// elements after it are not started.
        /// </summary>
        public bool runProgram(DateTime? customStartTime)
        {
            StartTime = customStartTime ?? GetCurrentTime();

            // With no enabled sampler there would be nothing for the logic cycle to run, so the
            // start is cancelled with a message.
            if (EnabledSamplers == 0)
            {
                MessageBox.Show(Strings.StatusLabel_NoSamplerEnabled);
                cancelProgramStart();
                return false;
            }

            foreach (var i in SamplerElements)
            {
                if (!i.IsEnabled) continue;
                if (!i.Start(StartTime))
                {
                    cancelProgramStart();
                    return false;
                }
            }

            _busyNotification.HideAsync();

            foreach (IWyOutputElement i in OutputElements)
            {
                if (!i.IsEnabled) continue;
                if (!i.Start(StartTime))
                {
                    cancelProgramStart();
                    return false;
                }
            }

            _busyNotification.HideAsync();

            // The status label is only written when the parent form is a WyMainForm.
            var mainForm = ParentForm as WyMainForm;
            if (mainForm != null)
            {
                mainForm.WriteStatusLabel(Strings.StatusLabel_SearchingSensors);
            }


            // Example: with a custom start time 10 s in the past, the first logic cycle's time is
            // already past _nextFlush, so that cycle flushes.
            _nextFlush = StartTime + FlushIntervall;


            foreach (var i in InputElements)
            {
                if (!i.Start(StartTime))
                {
                    cancelProgramStart();
                    return false;
                }
            }

            // The timers start only after every element has started, so no cycle can run on an
            // element that has not started yet.
            StartTimers();

            if (DynamButton != null)
            {
                DynamButton.MainForm.SetStatusIconRunning();
            }

            // Bring to front all forms and windows if they are ready.
            foreach (IWyOutputElement i in OutputElements)
            {
                var form = i as Form;
                if (form != null)
                {
                    form.BringToFront();
                }
            }

            // ProgramState becomes Running only here, so RequestStop is ignored while the start is
            // still in progress.
            programStarted();

            return true;
        }

        private void programStarted()
        {
            ProgramState = WyProgramState.Running;
            if (_parentForm != null)
            {
                _parentForm.Started();
            }

            _busyNotification.Hide();
        }

        delegate void asynchStart(List<CSensor> usedSensors);

        #endregion

        #region Stop Methods

        /// <summary>
        /// Calls Stop and then Terminate, then tells the form it is terminated and shows the error
        /// status. It uses _parentForm without a null check, so it relies on Start having set it.
        /// </summary>
        private void cancelProgramStart()
        {
            Stop();
            Terminate();

            _parentForm.Terminate();

            if (DynamButton != null)
            {
                DynamButton.MainForm.WriteStatusLabel(Strings.StatusLabel_HaltedError);
                DynamButton.MainForm.SetStatusIconError();
            }

            _busyNotification.Hide();
        }

        /// <summary>
        /// In some cases a WyDynamElement must stop the program during the run time.
        /// E.g. the CustomWindow can stop the program if the user must close the window.
        /// </summary>
        public void RequestStop()
        {
            // Only a running program accepts the request. The stop itself happens on the UI thread
            // at the end of the next UI cycle, about 300 ms later at most.
            if (ProgramState != WyProgramState.Running)
                return;

            _elementRequestsStop = true;
            L("Stop requested");
        }

        /// <summary>
        /// stop the program but do not terminate all hardware connections.
        /// reset to stop and you can use it to start again.
        /// </summary>
        public void Stop()
        {
            // Any state other than Stopped, including Terminated, runs the whole stop sequence.
            if (ProgramState == WyProgramState.Stopped)
            {
                return;
            }

            try
            {
                _busyNotification.Show(ParentForm);
                _busyNotification.CenterIn(null);

                // The timers are stopped before any element, so no cycle runs on an element that
                // is being stopped.
                StopTimers();

                foreach (IWyInputElement i in InputElements)
                {
                    i.Stop();
                }
                foreach (WySamplerElementBase i in SamplerElements)
                {
                    i.Stop();
                }
                foreach (IWyOutputElement i in OutputElements)
                {
                    i.Stop();
                }
                // The sensor mapper is stopped only after all elements have stopped.
                SensorMapper.StopMeasuring();

                if (DynamButton != null)
                {
                    DynamButton.MainForm.SetStatusIconHalted();
                }
            }
            finally
            {
                // State and form notification happen even if an element's Stop throws. The
                // exception still propagates, and the steps after the finally block are then
                // skipped.
                ProgramState = WyProgramState.Stopped;
                if (ParentForm != null) ParentForm.Stopped();
            }

            _busyNotification.HideAsync();
            GC.Collect();
        }

        /// <summary>
        /// stop the program and disconnect/terminate all hardware/connections.
        /// </summary>
        public void Terminate()
        {
            // A running program is stopped first. A stopped program goes straight to terminating
            // its elements, in the same input, sampler, output order.
            if (ProgramState == WyProgramState.Terminated)
            {
                return;
            }

            if (ProgramState == WyProgramState.Running)
            {
                Stop();
            }

            try
            {

                foreach (IWyInputElement i in InputElements)
                {
                    i.Terminate();
                }
                foreach (WySamplerElementBase i in SamplerElements)
                {
                    i.Terminate();
                }
                foreach (IWyOutputElement i in OutputElements)
                {
                    i.Terminate();
                }

                if (DynamButton != null)
                {
                    DynamButton.MainForm.SetStatusIconReady();
                }
            }
            finally
            {
                ProgramState = WyProgramState.Terminated;
                if (ParentForm != null) ParentForm.Terminated();
            }

            GC.Collect();
        }

        #endregion

        #region Timer Methods

        /// <summary>
        /// Runs on the UI thread. The Enabled check makes a Tick that was already queued when the
        /// timer stopped do nothing. The timer is paused during the cycle, so the 300 ms are
        /// counted from the end of each cycle and ticks cannot pile up.
        /// </summary>
        private void UiTimerCallbackFunction(object o, EventArgs args)
        {
            if (_uiCycleTimer.Enabled)
            {
                _uiCycleTimer.Stop();

                lock (_uiCycleLock)
                {
                    DateTime cycleTime;
                    cycleTime = ExecuteUiCycle();
                    OnUiCycleExecuted(cycleTime);
                }

                _uiCycleTimer.Start();
            }
        }

        private void CycleTimerCallbackFunction(object o, ElapsedEventArgs args)
        {
            // StopTimers takes the same lock before it closes and replaces the timer, so a cycle
            // that is already running finishes first.
            lock (_logicCycleLock)
            {
                if (_logicCycleTimer.Interval != long.MaxValue)
                {
                    ExecuteLogicCycle();
                    OnLogicCycleExecuted();
                    _logicCycleTimer.Interval = _logicCycleTimer.Interval;  // restart the timer to trigger at the end of the next cycle
                    _logicCycleTimer.Start();
                }
            }
        }

        /// <summary>
        /// Handlers are attached here and detached in StopTimers, so each Start and Stop pair adds
        /// exactly one handler to each timer. The logic timer starts before the UI timer.
        /// </summary>
        private void StartTimers()
        {
            _uiCycleTimer.Tick += _uiTimerEventHandler;
            _uiCycleTimer.Interval = UiCycleTimerIntervall; // milliseconds

            _logicCycleTimer.Elapsed += _cycleTimerEventHandler;
            _logicCycleTimer.Interval = CycleTimerIntervall;
            _logicCycleTimer.Start();

            _uiCycleTimer.Start();
        }

        /// <summary>
        /// Close disposes the logic timer, so a new timer with the same settings is created for the
        /// next StartTimers. After that the caller is blocked for 200 ms.
        /// </summary>
        private void StopTimers()
        {
            _uiCycleTimer.Stop();
            _uiCycleTimer.Tick -= _uiTimerEventHandler;

            lock (_logicCycleLock)
            {
                _logicCycleTimer.Stop();
                _logicCycleTimer.Close();
                _logicCycleTimer.Elapsed -= _cycleTimerEventHandler;
                _logicCycleTimer = new System.Timers.Timer { AutoReset = false, Enabled = false };
            }

            System.Threading.Thread.Sleep(200);
        }

        private void ExecuteLogicCycle()
        {
            DateTime cycleTime = GetCurrentTime();

            // Pool threads are reused, so the thread only gets a name if it has none yet.
            if (System.Threading.Thread.CurrentThread.Name == null) System.Threading.Thread.CurrentThread.Name = "Logic Cycle Thread";
            // The sampler part and the flush part are timed separately against the same 100 ms
            // limit. Example: 130 ms for the samplers logs "130ms / 100".
            _logicCycleStopwatch.Reset();
            _logicCycleStopwatch.Start();

            try
            {
                // Sampler operations
                foreach (WySamplerElementBase i in SamplerElements)
                {
                    // All enabled samplers get the same cycleTime and run in list order.
                    if (i.IsEnabled)
                        i.ExecuteCycle(cycleTime);
                }
            }
            catch (StackOverflowException e)
            {
                // On this path the stop is only requested, and the message box blocks the logic
                // thread until it is closed. The timer is restarted only after the cycle, so no
                // further logic cycle runs while the box is open.
                E("Stack overflow while executing logic cycle");
                E(e.Message);
                E("Most likely caused by a circular dependancy");
                RequestStop();
                MessageBox.Show("Fatal error.\rMost likely caused by a circular dependancy.", "Fatal Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

            _logicCycleStopwatch.Stop();
            if (_logicCycleStopwatch.ElapsedMilliseconds >= CycleTimerIntervall)
            {
                W($"The cycle takes to long to process ({_logicCycleStopwatch.ElapsedMilliseconds}ms / {CycleTimerIntervall})");
            }

            _logicCycleStopwatch.Reset();
            _logicCycleStopwatch.Start();

            ExecuteFlushCycle(cycleTime);

            _logicCycleStopwatch.Stop();
            if (_logicCycleStopwatch.ElapsedMilliseconds >= CycleTimerIntervall)
            {
                W($"The flush cycle takes to long to process ( {_logicCycleStopwatch.ElapsedMilliseconds}ms )");
            }
        }

        /// <summary>
        /// The UI cycle updates all output elements.
        /// </summary>
        private DateTime ExecuteUiCycle()
        {
            // Enabled samplers lock their last value before any output runs. The warning compares
            // the elapsed time with the timer's actual Interval.
            DateTime cycleTime = GetCurrentTime();
            _uiCycleStopwatch.Reset();
            _uiCycleStopwatch.Start();

            foreach (WySamplerElementBase i in SamplerElements)
            {
                if (i.IsEnabled)
                    i.LockLastValue();
            }

            // Execute output operations
            foreach (IWyOutputElement i in OutputElements)
            {
                if (i.IsEnabled)
                    i.ExecuteCycle(cycleTime);
            }

            _uiCycleStopwatch.Stop();
            if (_uiCycleStopwatch.ElapsedMilliseconds >= _uiCycleTimer.Interval)
            {
                W($"The UI cycle takes to long to process ( {_uiCycleStopwatch.ElapsedMilliseconds}ms / {UiCycleTimerIntervall}ms");
            }

            // Stop the program if an element requested it
            if (_elementRequestsStop)
            {
                // The flag stays set until the next Start, so any later UI cycle that still runs
                // calls ParentForm.Stop again.
                ParentForm.Stop();
            }

            return (cycleTime);
        }

        /// <summary>
        /// In the flush cycle the recorded data of the current time interval is flushed
        /// to the external database.
        /// </summary>
        private void ExecuteFlushCycle(DateTime cycleTime)
        {
            // The next due time is counted from this cycle's time, not from the old due time.
            // Example: due at 5.00 s, handled at 5.08 s, so the next flush is due at 10.08 s.
            // PrepareFlush and Flush are called without an IsEnabled check.
            if(cycleTime >= _nextFlush)
            {
                _nextFlush = cycleTime + FlushIntervall;

                // Prepare Flush every element
                foreach (WySamplerElementBase i in SamplerElements)
                {
                    i.PrepareFlush();
                }

                // Flush every element
                foreach (IWyInputElement i in InputElements)
                {
                    i.Flush();
                }
            }
        }

        #endregion

        /// <summary>
        /// Writes the id, name and description attributes that the XML constructor reads, then the
        /// angle preset and the elements. GetClone depends on it to copy a program.
        /// </summary>
        public void Save(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(XmlProgramElement);

            xmlTextWriter.WriteStartAttribute(XmlAttrId);
            xmlTextWriter.WriteValue(ProgramId);
            xmlTextWriter.WriteEndAttribute();

            xmlTextWriter.WriteStartAttribute(XmlAttrName);
            xmlTextWriter.WriteValue(ProgramName);
            xmlTextWriter.WriteEndAttribute();

            xmlTextWriter.WriteStartAttribute(XmlAttrDescription);
            xmlTextWriter.WriteValue(ProgramDescription);
            xmlTextWriter.WriteEndAttribute();

            WyAngleFormat.SaveAngleFormatPresetAttribute(xmlTextWriter, _angleFormatPreset);

            WyElementManager.SaveElements(this, xmlTextWriter);

            xmlTextWriter.WriteEndElement();
        }

        #region Logger methods

        /// <summary>
        /// The logging helpers tag each message with the class name and pass the format arguments
        /// on.
        /// </summary>
        private static void L(string s, params object[] args)
        {
            WyDal.LogInfo(nameof(WyProgram), s, args);
        }

        private static void W(string s, params object[] args)
        {
            WyDal.LogWarning(nameof(WyProgram), s, args);
        }

        private static void E(string s, params object[] args)
        {
            WyDal.LogError(nameof(WyProgram), s, args);
        }
        #endregion

        /// <summary>
        /// Enable or disable the use of custom angle formats for this program. If a program uses a custom angle
        /// format, this angle format (as preset) will be assigned to all new elements.
        /// </summary>
        [WyEditable]
        [WyCategory("Category_Program")]
        [WyDisplayName(nameof(EditorAttributes.Common_AngleFormat_Name))]
        [WyDescription(nameof(EditorAttributes.Program_AngleFormat_Desc))]
        public WyDynamAngleFormatPreset AngleFormatPreset
        {
            // Without its own preset the program reports the project's preset. Setting null
            // therefore brings the fallback back.
            get => _angleFormatPreset ?? Project.AngleFormatPreset;
            set => _angleFormatPreset = value;
        }

        /// <summary>
        /// Setting true clears the program's own preset. Setting false does nothing; a preset has
        /// to be assigned through AngleFormatPreset.
        /// </summary>
        public bool UsesDefaultAngleFormat
        {
            get => _angleFormatPreset == null;
            set
            {
                if (value) _angleFormatPreset = null;
            }
        }

        /// <summary>
        /// Null means the project's preset is used. The XML constructor fills it from the program
        /// node.
        /// </summary>
        private WyDynamAngleFormatPreset _angleFormatPreset = null;

        /// <summary>
        /// Returns the last element before the given one whose runtime type is exactly the same;
        /// subclasses do not count. Example: in [A1, B1, A2, A3], A3 gives A2 and A1 gives null.
        /// </summary>
        private IWyDynamElement FindPreviousElement(IWyDynamElement element, IList list)
        {
            IWyDynamElement previous = null;
            foreach (var e in list)
            {
                if (ReferenceEquals(e, element))
                {
                    break;
                }
                if (e.GetType() == element.GetType())
                {
                    previous = e as IWyDynamElement;
                }
            }
            return previous;
        }

        /// <summary>
        /// Returns the first element after the given one with exactly the same runtime type.
        /// Example: in [A1, B1, A2], A1 gives A2 and A2 gives null.
        /// </summary>
        private IWyDynamElement FindNextElement(IWyDynamElement element, IList list)
        {
            bool found = false;
            foreach (var e in list)
            {
                if (found)
                {
                    if (e.GetType() == element.GetType())
                    {
                        return e as IWyDynamElement;
                    }
                }

                if (ReferenceEquals(e, element))
                {
                    found = true;
                }
            }
            return null;
        }

        /// <summary>
        /// The checks run in order, so an element that is both an input and an output goes to the
        /// input list. For a display element, the parent's DisplayElements is cast with as, which
        /// gives null if that collection is not an IList.
        /// </summary>
        private IList GetElementList(IWyDynamElement element)
        {
            if (element is IWyInputElement)
            {
                return InputElements;
            }
            else if (element is WySamplerElementBase)
            {
                return SamplerElements;
            }
            else if (element is IWyOutputElement && !(element is IWyDisplayElement))
            {
                return OutputElements;
            }
            else if (element is IWyDisplayElement)
            {
                IWyDisplayElement displayElement = element as IWyDisplayElement;
                return displayElement.DisplayElementParent.DisplayElements as IList;
            }
            return null;
        }

        /// <summary>
        /// The index of the previous element is taken before the removal, and the element is put in
        /// at that index, in front of it. Example: moving A2 up in [A1, B1, A2] gives [A2, A1, B1].
        /// </summary>
        public void MoveElementUp(IWyDynamElement element)
        {
            IList elementList = GetElementList(element);
            if (elementList != null)
            {
                IWyDynamElement previous = FindPreviousElement(element, elementList);
                if (previous != null)
                {
                    int index = elementList.IndexOf(previous);
                    elementList.Remove(element);
                    elementList.Insert(index, element);
                }
            }
        }
        /// <summary>
        /// The element is removed before the index of the next element is looked up, so inserting
        /// at that index plus one puts it right after. Example: moving A1 down in [A1, B1, A2]
        /// gives [B1, A2, A1].
        /// </summary>
        public void MoveElementDown(IWyDynamElement element)
        {
            IList elementList = GetElementList(element);
            if (elementList != null)
            {
                IWyDynamElement next = FindNextElement(element, elementList);
                if (next != null)
                {
                    elementList.Remove(element);
                    int index = elementList.IndexOf(next);
                    elementList.Insert(index + 1, element);
                }
            }
        }

        /// <summary>
        /// Lists and controls that call ToString show the program name.
        /// </summary>
        public override string ToString()
        {
            return ProgramName;
        }
    }


}
