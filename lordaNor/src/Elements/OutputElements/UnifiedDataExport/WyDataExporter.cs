/*
 * Configures and runs one data export output element: it holds the export settings edited in the
 * property grid, saves and loads them as a DataExporter XML node, and converts four older saver
 * node kinds into the same element. A run goes through PrepareStart, which builds the file format
 * object, the read positions for each input and, for SingleValue or Manual mode, a mode window.
 * Start then opens the files and starts the window, ExecuteCycle writes each cycle between
 * BeginWrite and EndWrite, Stop closes the files, and Terminate drops the window. Every run step
 * returns early when the element is disabled, and in that case it reports success.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Xml;
using lordaNor.Elements.InputElements;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Forms.Editor.Editors;

namespace lordaNor.Elements.OutputElements.UnifiedDataExport
{
    internal class WyDataExporter : WyOutputElementBase_MultiInputElementContainer, IWyAngleFormatProvider
    {
        /// <summary>
        /// Type name shown for this element, and the XML node name used by elements saved in the
        /// current format.
        /// </summary>
        private const string _ElementTypeName = "Data Exporter";
        private const string _XmlNodeName = "DataExporter";

        /// <summary>
        /// Attribute names for this element's own settings inside its DataExporter node.
        /// </summary>
        private const string _XmlAttributeDataExporterFileFormat = "DataExporterFileFormat";
        private const string _XmlAttributeDataExportMode = "DataExportMode";
        private const string _XmlAttributeDataExporterFileHandlingMode = "DataExporterFileHandling";
        private const string _XmlAttributeNumberOfValues = "NumberOfValues";
        private const string _XmlAttributeFileCreationInterval = "FileCreationInterval";

        private WyDataExporterFileFormatType _dataExporterFileFormatType;
        private WyDynamAngleFormatPreset _angleFormatPreset;
        private WyDataExportMode _dataExportMode;
        private WyDataExporterValueNames _valueNames;
        private WyDataExporterFilePath _dataExporterFilePath;
        /// <summary>
        /// Created only in PrepareStart for SingleValue and Manual mode and released only in
        /// Terminate, so it survives Stop; it stays null in Continuous mode, where ExecuteCycle
        /// never uses it.
        /// </summary>
        private IWyExportModeWindow _exportModeWindow;
        /// <summary>
        /// Created anew by every PrepareStart and set back to null by Stop; Start and ExecuteCycle
        /// dereference it, so they need a PrepareStart before them in each run.
        /// </summary>
        private WyDataExporterFileFormat _dataExporterFileFormat;
        private WyFileCreationHandling _dataExporterFileHandlingMode;
        private WyDataExporterFileCreationInterval _fileCreationInterval;
        private WyDataExporterHeader _dataExporterHeader;

        /// <summary>
        /// Number of samples already written from each input's sampler list in Continuous mode;
        /// every input is reset to zero in PrepareStart, so each run starts again at the first
        /// sample the sampler still holds.
        /// </summary>
        private Dictionary<IWyInputElement, int> _currentIndices;

        [WyEditable()]
        [WyChartEditable()]
        [WyPropertyOrder(100)]
        [WyCategory("Category_DataExporter")]
        [WyDisplayName("DataExporter_FileFormat_Name")]
        [WyDescription("DataExporter_FileFormat_Desc")]
        public WyDataExporterFileFormatType DataExporterFileFormatType
        {
            get { return _dataExporterFileFormatType; }
            // Changing the format re-runs UpdateReadOnlyProperties, because the angle format is
            // editable only for CSV output.
            set { _dataExporterFileFormatType = value; UpdateReadOnlyProperties(); }
        }

        [WyEditable()]
        [WyChartEditable()]
        [ReadOnly(true)]//Read-Only see UpdateReadOnlyProperties()
        [WyPropertyOrder(101)]
        [WyCategory("Category_DataExporter")]
        [WyDescription("DataExporter_AngleFormat_Desc")]
        public WyDynamAngleFormatPreset AngleFormatPreset
        {
            // A null own preset means the program-wide preset is used, so this getter returns null
            // only if that one is null too.
            get { return _angleFormatPreset ?? Program.AngleFormatPreset; }
            set { _angleFormatPreset = value; }
        }

        [WyEditable()]
        [WyChartEditable()]
        [WyPropertyOrder(110)]
        [WyCategory("Category_DataExporter")]
        [WyDisplayName("DataExporter_ExportMode_Name")]
        [WyDescription("DataExporter_ExportMode_Desc")]
        public WyDataExportMode DataExportMode
        {
            get { return _dataExportMode; }
            // Re-evaluates which properties are editable, because value names are editable only in
            // Manual mode.
            set { _dataExportMode = value; UpdateReadOnlyProperties(); }
        }

        [WyEditable()]
        [WyChartEditable()]
        [ReadOnly(false)]
        [WyPropertyOrder(111)]
        [WyCategory("Category_DataExporter")]
        [WyDisplayName("DataExporter_ValueNames_Name")]
        [WyDescription("DataExporter_ValueNames_Desc")]
        [Editor(typeof(WyDataExporterValueNamesEditor), typeof(UITypeEditor))]
        public WyDataExporterValueNames ValueNames
        {
            get { return _valueNames; }
            set { _valueNames = value; }
        }

        [WyEditable()]
        [WyChartEditable()]
        [WyPropertyOrder(120)]
        [WyCategory("Category_DataExporter")]
        [WyDisplayName("Common_FilePath_Name")]
        [WyDescription("DataExporter_FilePath_Desc")]
        [Editor(typeof(WyDataExporterFilePathEditor), typeof(UITypeEditor))]
        public WyDataExporterFilePath DataExporterFilePath
        {
            get { return _dataExporterFilePath; }
            set { _dataExporterFilePath = value; }
        }

        /// <summary>
        /// The active format object: it is null outside a run, and between PrepareStart and Stop it
        /// is the instance the factory created.
        /// </summary>
        public WyDataExporterFileFormat DataExpoterFileFormat
        {
            get { return _dataExporterFileFormat; }
        }

        [WyEditable()]
        [WyChartEditable()]
        [WyPropertyOrder(130)]
        [WyCategory("Category_DataExporter")]
        [WyDisplayName("DataExporter_FileHandling_Name")]
        [WyDescription("DataExporter_FileHandling_Desc")]
        public WyFileCreationHandling DataExporterFileHandlingMode
        {
            get { return _dataExporterFileHandlingMode; }
            set { _dataExporterFileHandlingMode = value; }
        }

        public bool UsesDefaultAngleFormat
        {
            // True while no own preset is set. Assigning true clears the own preset, while
            // assigning false changes nothing, so an own preset can only be set through
            // AngleFormatPreset.
            get { return _angleFormatPreset == null; }
            set { if (value) _angleFormatPreset = null; }
        }

        [WyEditable()]
        [WyChartEditable()]
        [WyPropertyOrder(160)]
        [WyCategory("Category_DataExporter")]
        [WyDisplayName("DataExporter_FileCreationInterval_Name")]
        [WyDescription("DataExporter_FileCreationInterval_Desc")]
        public WyDataExporterFileCreationInterval FileCreationInterval
        {
            get { return _fileCreationInterval; }
            set { _fileCreationInterval = value; }
        }

        [WyEditable()]
        [WyChartEditable()]
        [WyPropertyOrder(170)]
        [WyCategory("Category_DataExporter")]
        [WyDisplayName("DataExporter_Header_Name")]
        [WyDescription("DataExporter_Header_Desc")]
        public WyDataExporterHeader DataExporterHeader
        {
            get
            {
                return _dataExporterHeader;
            }
            set
            {
                _dataExporterHeader = value;
            }
        }

        public override void UpdateReadOnlyProperties()
        {
            // Switches the grid's read-only state at runtime: ValueNames is editable only in
            // Manual mode and AngleFormatPreset only for CSV output; the ReadOnly attributes above
            // give just the starting state.
            WyConst.SetPropertyEditable(this, "ValueNames", _dataExportMode == WyDataExportMode.Manual);
            WyConst.SetPropertyEditable(this, "AngleFormatPreset", _dataExporterFileFormatType == WyDataExporterFileFormatType.Csv);
        }

        public WyDataExporter(WyProgram program)
            : base(program)
        {
            ElementName = _ElementTypeName;

            // New elements start as a continuous CSV export with one file for the whole run, ask
            // before overwriting, and use the program-wide angle format.
            _dataExporterFileFormatType = WyDataExporterFileFormatType.Csv;
            _dataExportMode = WyDataExportMode.Continuous;
            _dataExporterFilePath = new WyDataExporterFilePath();
            _exportModeWindow = null;
            _dataExporterFileHandlingMode = WyFileCreationHandling.AskWhenExists;
            _angleFormatPreset = null;
            _fileCreationInterval = WyDataExporterFileCreationInterval.Never;
            // Header and value names are created with this element as their owner.
            _dataExporterHeader = new WyDataExporterHeader(this);
            _valueNames = new WyDataExporterValueNames(this);
        }

        public WyDataExporter(WyDataExporter original)
            : base(original)
        {
            _dataExporterFileFormatType = original._dataExporterFileFormatType;
            _dataExportMode = original._dataExportMode;
            // Path, header and value names are new objects built from the original's ones, while
            // the enum settings and the angle preset reference are taken over as they are.
            _dataExporterFilePath = new WyDataExporterFilePath(original._dataExporterFilePath);
            _exportModeWindow = null;// Always set to null, only applicable (Not stateless)
            _dataExporterFileHandlingMode = original._dataExporterFileHandlingMode;
            _angleFormatPreset = original._angleFormatPreset;
            _dataExporterHeader = new WyDataExporterHeader(original._dataExporterHeader);
            _fileCreationInterval = original._fileCreationInterval;
            _valueNames = new WyDataExporterValueNames(original._valueNames);
        }

        /// <summary>
        /// This constructor does not chain to the program constructor, so each ParseXmlAttribute
        /// fallback below is the field's type default rather than the defaults set there, and a
        /// missing attribute leaves that type default in place.
        /// </summary>
        public WyDataExporter(WyProgram program, XmlNode xmlNode, DynamProjectFileVersion dypVersion)
            : base(program, xmlNode, dypVersion)
        {
            WyConst.ParseXmlAttribute(out _dataExporterFileFormatType, xmlNode, _XmlAttributeDataExporterFileFormat, _dataExporterFileFormatType);
            WyConst.ParseXmlAttribute(out _dataExportMode, xmlNode, _XmlAttributeDataExportMode, _dataExportMode);
            // The path comes from a DataExporterFilePath child node; that constructor throws
            // ArgumentException when the node has no such child.
            _dataExporterFilePath = new WyDataExporterFilePath(xmlNode);
            WyConst.ParseXmlAttribute(out _dataExporterFileHandlingMode, xmlNode, _XmlAttributeDataExporterFileHandlingMode, _dataExporterFileHandlingMode);
            WyAngleFormat.LoadAngleFormatPresetAttribute(xmlNode, out _angleFormatPreset);
            _valueNames = new WyDataExporterValueNames(this, xmlNode, dypVersion);
            // Value names and header each read their own part of the node and get this element as
            // owner.
            _dataExporterHeader = new WyDataExporterHeader(this, xmlNode, dypVersion);
            WyConst.ParseXmlAttribute(out _fileCreationInterval, xmlNode, _XmlAttributeFileCreationInterval, _fileCreationInterval);
        }

        public override void SaveToXml(XmlTextWriter xmlTextWriter)
        {
            // All attributes, the base's first, are written before any child element, because
            // XmlTextWriter cannot add attributes to an element once child content has been
            // written into it.
            xmlTextWriter.WriteStartElement(_XmlNodeName);
            SaveXmlAttributes(xmlTextWriter);
            WyConst.WriteXmlAttribute(xmlTextWriter, _XmlAttributeDataExporterFileFormat, _dataExporterFileFormatType);
            WyConst.WriteXmlAttribute(xmlTextWriter, _XmlAttributeDataExportMode, _dataExportMode);
            WyConst.WriteXmlAttribute(xmlTextWriter, _XmlAttributeDataExporterFileHandlingMode, _dataExporterFileHandlingMode);
            // WyAngleFormat writes the preset attribute and is also handed a null preset when the
            // program default is in use.
            WyAngleFormat.SaveAngleFormatPresetAttribute(xmlTextWriter, _angleFormatPreset);
            WyConst.WriteXmlAttribute(xmlTextWriter, _XmlAttributeFileCreationInterval, _fileCreationInterval);

            _dataExporterFilePath.StoreToXml(xmlTextWriter);

            _valueNames.SaveToXml(xmlTextWriter);
            _dataExporterHeader.SaveToXml(xmlTextWriter);
            SaveXmlElements(xmlTextWriter);
            xmlTextWriter.WriteEndElement();
        }

        public static IEnumerable<IWyOutputElement> LoadFromXml(WyProgram program, XmlNode outputElementsNode, DynamProjectFileVersion dypVersion)
        {
            List<IWyOutputElement> elements = new List<IWyOutputElement>();

            // Each current-format node becomes one exporter; legacy node kinds are appended after
            // them, so the returned list holds current elements first.
            foreach (XmlNode outputElementNode in outputElementsNode.SelectNodes(_XmlNodeName))
            {
                elements.Add(new WyDataExporter(program, outputElementNode, dypVersion));
            }

            // Due to legacy projects, we need to load the legacy saver classes as well
            elements.AddRange(LoadLegacyClassesFromXml(program, outputElementsNode, dypVersion));

            return elements;
        }

        public override string ElementTypeName
        {
            get { return _ElementTypeName; }
        }

        public override bool PrepareStart()
        {
            // A disabled element builds nothing and reports success, so it does not block the run.
            if (!IsEnabled) return true;

            // The factory throws NotImplementedException for a format type it does not handle.
            _dataExporterFileFormat = WyDataExporterFileFormatFactory.Create(_dataExporterFileFormatType, this);
            // Every input starts at read position zero. ExecuteCycle looks positions up by input,
            // so the input list must not change between here and Stop.
            _currentIndices = new Dictionary<IWyInputElement, int>(InputElements.Count);
            foreach (IWyInputElement inputElement in InputElements)
            {
                _currentIndices.Add(inputElement, 0);
            }

            switch (_dataExportMode)
            {
                case WyDataExportMode.Continuous:
                    break;
                case WyDataExportMode.SingleValue:
                case WyDataExportMode.Manual:
                    _exportModeWindow = new WyDataExporterModeWindow();
                    break;
            }

            // With ShowOnStart the header opens in a modal dialog before the run; only a confirmed
            // dialog replaces the header with the edited one, and otherwise the previous header
            // stays.
            if (_dataExporterHeader.ShowOnStart)
            {
                WyDataExporterHeaderEditorControl editor = new WyDataExporterHeaderEditorControl(true);
                WyEditorControlContainerWindow container = new WyEditorControlContainerWindow(editor);
                editor.DataExporterHeader = _dataExporterHeader;
                container.ShowDialog();
                if (editor.Ok)
                {
                    _dataExporterHeader = editor.DataExporterHeader;
                }
            }

            // The factory shown either returns a new object or throws, so this is true whenever it
            // is reached.
            return _dataExporterFileFormat != null;
        }

        public override bool Start(DateTime startTime)
        {
            // base.Start runs even for a disabled element; its result is then ignored and true is
            // returned.
            bool baseResult = base.Start(startTime);
            if (!IsEnabled) return true;

            bool fileResult = _dataExporterFileFormat.Open(startTime);


            // Only SingleValue and Manual runs have a window to start, and it receives this
            // element.
            if (_exportModeWindow != null)
            {
                _exportModeWindow.Start(this);
            }

            // The run starts successfully only if both the base start and opening the file
            // succeed.
            return baseResult && fileResult;
        }

        public override void ExecuteCycle(DateTime cycleTime)
        {
            // A disabled element writes nothing and issues no BeginWrite or EndWrite.
            if (!IsEnabled) return;

            // Every cycle is bracketed by BeginWrite and EndWrite even when nothing is written,
            // since EndWrite is where files of past intervals are passed to CloseFile.
            _dataExporterFileFormat.BeginWrite();
            switch (_dataExportMode)
            {
                case WyDataExportMode.Continuous:
                    foreach (IWyInputElement dataSource in InputElements)
                    {
                        // Only samples added since the last cycle are written. For example, with a
                        // saved position of 3 and 5 samples in the list, samples 3 and 4 are
                        // written and 5 is stored.
                        int sourceSampleIndex = _currentIndices[dataSource];
                        while (sourceSampleIndex < SamplerElement[dataSource].Count)
                        {
                            WyAngleData value = SamplerElement[dataSource][sourceSampleIndex];
                            _dataExporterFileFormat.WriteValue(dataSource, value);
                            ++sourceSampleIndex;
                        }
                        _currentIndices[dataSource] = sourceSampleIndex;
                    }
                    break;
                case WyDataExportMode.SingleValue:
                case WyDataExportMode.Manual:
                    // In these modes the window, not the sampler list, drives what is written this
                    // cycle.
                    _exportModeWindow.ExecuteCycle(cycleTime);
                    break;
            }

            _dataExporterFileFormat.EndWrite();
        }

        public override void Stop()
        {
            // The base stop runs first, even for a disabled element.
            base.Stop();
            if (!IsEnabled) return;

            if (_exportModeWindow != null)
            {
                _exportModeWindow.Stop();
            }
            if (_dataExporterFileFormat != null)
            {
                // Closing and clearing the format means the next run needs PrepareStart again
                // before Start.
                _dataExporterFileFormat.Close();
                _dataExporterFileFormat = null;
            }
        }

        public override void Terminate()
        {
            base.Terminate();
            if (!IsEnabled) return;

            if (_exportModeWindow != null)
            {
                // The window outlives Stop and is released only here.
                _exportModeWindow.Terminate();
                _exportModeWindow = null;
            }
        }

        public override string Topic
        {
            get
            {
                return "DataExporter.htm";
            }
        }

        public override object Clone()
        {
            return new WyDataExporter(this);
        }

        #region Load for legacy classes

        /// <summary>
        /// Each legacy node kind has its own loader; the results come in the order CSV writer,
        /// value saver, single value saver, multi value saver.
        /// </summary>
        private static IEnumerable<IWyOutputElement> LoadLegacyClassesFromXml(WyProgram program, XmlNode outputElementsNode, DynamProjectFileVersion dypVersion)
        {
            var result = new List<IWyOutputElement>();
            result.AddRange(LoadLegacyCsvWriterFromXml(program, outputElementsNode, dypVersion));
            result.AddRange(LoadLegacyDynamDataExorterFromXml(program, outputElementsNode, dypVersion));
            result.AddRange(LoadLegacySingleValueSaverFromXml(program, outputElementsNode, dypVersion));
            result.AddRange(LoadLegacyMultiValueSaverFromXml(program, outputElementsNode, dypVersion));
            return result;
        }

        /// <summary>
        /// Fills the base element's id, name, enabled flag, sampler link and input ids directly
        /// from a legacy node, using -1 as the fallback id. Every legacy kind gets the same
        /// fallback name when its name attribute is missing.
        /// </summary>
        private static void LoadBaseInformation(WyDataExporter dataExporter, XmlNode xmlNode)
        {
            WyConst.ParseXmlAttribute(out dataExporter._elementId, xmlNode, XmlAttributeId, "-1");
            WyConst.ParseXmlAttribute(out dataExporter._elementName, xmlNode, XmlAttributeName, "Converted CSV Writer");
            WyConst.ParseXmlAttribute(out dataExporter._isEnabled, xmlNode, XmlAttributeIsEnabled, true);
            WyConst.ParseXmlAttribute(out dataExporter._samplerElementId, xmlNode, XmlAttributeSamplerId, "-1");

            foreach (XmlNode inputElementNode in xmlNode.SelectNodes(XmlNodeInputElement))
            {
                long value;
                WyConst.ParseXmlAttribute(out value, inputElementNode, XmlAttributeId, -1L);
                // Input ids are added in node order, with -1 as the fallback for a missing id.
                dataExporter._inputElementIds.AddLast(value);
            }
        }

        /// <summary>
        /// Maps the legacy interval one-to-one; any value outside the five listed cases becomes
        /// Never.
        /// </summary>
        private static WyDataExporterFileCreationInterval ParseFileCreationInterval(WyPeriodicFileCreation periodicFileCreation)
        {
            switch (periodicFileCreation.FileCreationInterval)
            {
                case WyPeriodicFileCreation.FileCreationIntervals.Never:
                    return WyDataExporterFileCreationInterval.Never;
                case WyPeriodicFileCreation.FileCreationIntervals.Hourly:
                    return WyDataExporterFileCreationInterval.Hourly;
                case WyPeriodicFileCreation.FileCreationIntervals.Daily:
                    return WyDataExporterFileCreationInterval.Daily;
                case WyPeriodicFileCreation.FileCreationIntervals.Weekly:
                    return WyDataExporterFileCreationInterval.Weekly;
                case WyPeriodicFileCreation.FileCreationIntervals.Monthly:
                    return WyDataExporterFileCreationInterval.Monthly;
            }
            return WyDataExporterFileCreationInterval.Never;
        }

        private static IEnumerable<IWyOutputElement> LoadLegacyCsvWriterFromXml(WyProgram program, XmlNode outputElementesNode, DynamProjectFileVersion dypVersion)
        {
            const string xmlNodeCsvWriter = "csvWriter";
            const string xmlAttributeFilePath = "filePath";
            const string xmlAttributeSeparator = "separator";
            const string xmlAttributeFileCreationHandling = "fileCreationHandling";

            List<IWyOutputElement> results = new List<IWyOutputElement>();

            foreach (XmlNode csvWriterNode in outputElementesNode.SelectNodes(xmlNodeCsvWriter))
            {
                // Starting from the program constructor supplies defaults for everything the
                // legacy node lacks; the format and mode fixed for this legacy kind are then set.
                WyDataExporter dataExporter = new WyDataExporter(program);
                dataExporter._dataExporterFileFormatType = WyDataExporterFileFormatType.Csv;
                dataExporter._dataExportMode = WyDataExportMode.Continuous;
                LoadBaseInformation(dataExporter, csvWriterNode);
                string filePath;
                WyConst.ParseXmlAttribute(out filePath, csvWriterNode, xmlAttributeFilePath, string.Empty);
                string separator;
                WyConst.ParseXmlAttribute(out separator, csvWriterNode, xmlAttributeSeparator, System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator);
                WyFileCreationHandling fileCreationHandling;
                WyConst.ParseXmlAttribute(out fileCreationHandling, csvWriterNode, xmlAttributeFileCreationHandling, WyFileCreationHandling.AskWhenExists);
                // The string constructor splits the stored full path into folder and file name and
                // drops the extension.
                dataExporter._dataExporterFilePath = new WyDataExporterFilePath(filePath);
                dataExporter._dataExporterFileHandlingMode = fileCreationHandling;

                // The legacy periodic file creation setting is read from the same node and mapped
                // to the new interval.
                dataExporter._fileCreationInterval = ParseFileCreationInterval(new WyPeriodicFileCreation(csvWriterNode, dypVersion));

                results.Add(dataExporter);
            }

            return results;
        }

        private static IEnumerable<IWyOutputElement> LoadLegacyDynamDataExorterFromXml(WyProgram program, XmlNode outputElementsNode, DynamProjectFileVersion dypVersion)
        {
            const string xmlNodeValueSaver = "valueSaver";
            const string xmlAttributeFilePath = "databasePath";
            const string xmlAttributeFileCreationHandling = "fileCreationHandling";

            var results = new List<IWyOutputElement>();

            foreach (XmlNode valueSaverNode in outputElementsNode.SelectNodes(xmlNodeValueSaver))
            {
                WyDataExporter dataExporter = new WyDataExporter(program);
                // Value saver nodes become continuous Vsdb exports, with the path taken from the
                // databasePath attribute.
                dataExporter._dataExporterFileFormatType = WyDataExporterFileFormatType.Vsdb;
                dataExporter._dataExportMode = WyDataExportMode.Continuous;
                LoadBaseInformation(dataExporter, valueSaverNode);
                string filePath;
                WyConst.ParseXmlAttribute(out filePath, valueSaverNode, xmlAttributeFilePath, string.Empty);
                dataExporter._dataExporterFilePath = new WyDataExporterFilePath(filePath);
                WyConst.ParseXmlAttribute(out dataExporter._dataExporterFileHandlingMode, valueSaverNode, xmlAttributeFileCreationHandling, WyFileCreationHandling.AskWhenExists);
                dataExporter._fileCreationInterval = ParseFileCreationInterval(new WyPeriodicFileCreation(valueSaverNode, dypVersion));

                results.Add(dataExporter);
            }

            return results;
        }

        private static IEnumerable<IWyOutputElement> LoadLegacySingleValueSaverFromXml(WyProgram program, XmlNode outputElementsNode, DynamProjectFileVersion dypVersion)
        {
            const string xmlNodeSingleValueSaver = "singleValueSaver";
            const string xmlAttributeFileCreationHandling = "fileCreationHandling";
            const string xmlAttributeFilePath = "filePath";
            List<IWyOutputElement> results = new List<IWyOutputElement>();

            foreach (XmlNode singleValueSaverNode in outputElementsNode.SelectNodes(xmlNodeSingleValueSaver))
            {
                WyDataExporter dataExporter = new WyDataExporter(program);
                dataExporter._dataExporterFileFormatType = WyDataExporterFileFormatType.Vsdb;
                // Single value savers become Vsdb exports in SingleValue mode.
                dataExporter._dataExportMode = WyDataExportMode.SingleValue;
                LoadBaseInformation(dataExporter, singleValueSaverNode);
                dataExporter._dataExporterFilePath = new WyDataExporterFilePath(WyConst.GetXmlAttribute(singleValueSaverNode, xmlAttributeFilePath, string.Empty));
                WyConst.ParseXmlAttribute(out dataExporter._dataExporterFileHandlingMode, singleValueSaverNode, xmlAttributeFileCreationHandling, WyFileCreationHandling.AskWhenExists);
                dataExporter._fileCreationInterval = ParseFileCreationInterval(new WyPeriodicFileCreation(singleValueSaverNode, dypVersion));
                results.Add(dataExporter);
            }

            return results;
        }

        private static IEnumerable<IWyOutputElement> LoadLegacyMultiValueSaverFromXml(WyProgram program, XmlNode outputElementsNode, DynamProjectFileVersion dypVersion)
        {
            const string xmlNodeMultiValueSaver = "multiValueSaver";
            const string xmlAttributeNumberOfValues = "numberOfValues";
            const string xmlAttributeFilePath = "filePath";
            const string xmlAttributeFileCreationInterval = "fileCreationHandling";

            List<IWyOutputElement> results = new List<IWyOutputElement>();

            foreach (XmlNode multiValueSaverNode in outputElementsNode.SelectNodes(xmlNodeMultiValueSaver))
            {
                WyDataExporter dataExportere = new WyDataExporter(program);
                dataExportere._dataExporterFileFormatType = WyDataExporterFileFormatType.Vsdb;
                // Multi value savers become Manual mode exports, the mode in which value names are
                // editable.
                dataExportere._dataExportMode = WyDataExportMode.Manual;
                LoadBaseInformation(dataExportere, multiValueSaverNode);

                int numberOfValues;
                // The number of values falls back to 1 and is passed on to the value names.
                WyConst.ParseXmlAttribute(out numberOfValues, multiValueSaverNode, xmlAttributeNumberOfValues, "1");
                dataExportere._valueNames.NumberOfValues = numberOfValues;

                dataExportere._dataExporterFilePath = new WyDataExporterFilePath(WyConst.GetXmlAttribute(multiValueSaverNode, xmlAttributeFilePath, string.Empty));
                WyConst.ParseXmlAttribute(out dataExportere._dataExporterFileHandlingMode, multiValueSaverNode, xmlAttributeFileCreationInterval, WyFileCreationHandling.AskWhenExists);
                dataExportere._fileCreationInterval = ParseFileCreationInterval(new WyPeriodicFileCreation(multiValueSaverNode, dypVersion));

                results.Add(dataExportere);
            }

            return results;
        }

        #endregion
    }
}
