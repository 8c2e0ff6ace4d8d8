/*
 * Streams values from a database file, read through SQLite, into this element's OutputAngleData.
 * Assigning FilePath rebuilds the remote input element. The RemoteInputElement setter then caches
 * the measurement configuration, the first timestamp and the value type that later steps rely on.
 * PrepareStart refreshes that element again and refuses to run if it is invalid or holds no
 * values. Start either adds one constant value or opens a reader, depending on the measurement
 * mode. ExecuteCycle drains that reader in batches, and Stop closes it if reading ended early.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Forms.Editor.Editors;
using lordaNor.Resources;

namespace lordaNor.Elements.InputElements
{
  /// <summary>
  /// This class represents an input element that imports values from a measurement database.
  /// </summary>
  internal class WyValueImporter : WyInputElementBase
  {
    #region IWyInputElement

    #region Visible Properties

    #region Filename

    /// <summary>
    /// RefreshRemoteInputElement and GetMeasurementConfigurations dereference this field, so it
    /// must be assigned before either runs.
    /// </summary>
    private WyFilePath _filePath;

    [WyEditable]
    [WyCategory("Category_ValueImporter")]
    [WyDisplayName("Common_FilePath_Name")]
    [WyDescription("ValueImporter_FilePath_Desc")]
    [Editor(typeof(WyVsdbOpenFileEditor), typeof(UITypeEditor))]
    public WyFilePath FilePath
    {
      get { return _filePath; }
      set
      {
        _filePath = value;
        // Every path change goes through the refresh. That means the database is opened for
        // reading on each assignment, including the ones made inside the constructors.
        RefreshRemoteInputElement();
      }
    }

    public string NewFilePath
    {
      // The current time, formatted as yyyyMMdd-HHmm and followed by a space, is put before the
      // file name in the same folder. For example, "D:\m\run.vsdb" becomes "D:\m\<stamp>
      // run.vsdb".
      get { return Path.GetDirectoryName(FilePath.ExpandedFilePath) + "\\" + DateTime.Now.ToString("yyyyMMdd-HHmm ") + Path.GetFileName(FilePath.ExpandedFilePath); }
    }

    private string DefaultFilePath
    {
      // Built from the element name after WyConst.RepairFileName, so ElementName must already be
      // set when this is read.
      get { return string.Format(Strings.ValueSaver_DefaultFilePath, WyConst.RepairFileName(ElementName)); }
    }

    #endregion Filename

    #region Remote Element

    private WyVsdbRemoteInputElement _remoteInputElement;
    private WyVsdbMeasurementConfiguration _measurementConfiguration;

    [WyEditable]
    [WyCategory("Category_ValueImporter")]
    [WyDisplayName("ValueImporter_RemoteInputElement_Name")]
    [WyDescription("ValueImporter_RemoteInputElement_Desc")]
    public WyVsdbRemoteInputElement RemoteInputElement
    {
      get { return _remoteInputElement; }
      // The cached configuration, first timestamp and value type change only for a non-null, valid
      // element. Otherwise they keep their previous values.
      set
      {
        _remoteInputElement = value;
        if (_remoteInputElement != null && _remoteInputElement.IsValid)
        {
          _measurementConfiguration = _remoteInputElement.MeasurementConfiguration;
          // a project may name a measurement the file does not hold (e.g. after an upgrade)
          if (_measurementConfiguration != null)
            _firstTimeStamp = _measurementConfiguration.StartTime;
          var inputElement = _remoteInputElement.InputElement;
          if (inputElement != null)
          {
            _valueType = inputElement.ValueType;
          }
        }
      }
    }

    #endregion Remote Element

    /// <summary>
    /// When false, ExecuteCycle shifts each value's validity so the recording lines up with the
    /// program start.
    /// </summary>
    public bool KeepTimestamps { get; set; }

    #region FirstTimeStamp

    /// <summary>
    /// Stays DateTime.MinValue until a valid remote element with a non-null configuration has been
    /// assigned.
    /// </summary>
    private DateTime _firstTimeStamp = DateTime.MinValue;

    public DateTime FirstTimeStamp
    {
      get { return _firstTimeStamp; }
    }

    #endregion FirstTimeStamp

    #endregion Visible Properties

    /// <summary>
    /// Value type of input element. Differential quotient and subtraction input
    /// element may not have values directly. So this attribute can be obtained
    /// only after connection to the input element was established
    /// (see IWyInputElement.ConnectElements method).
    /// </summary>
    public override WyValueType ValueType
    {
      get { return _valueType; }
    }

    /// <summary>
    /// Angle until a remote element supplies a type. PrepareStart overwrites it again before each
    /// run.
    /// </summary>
    private WyValueType _valueType = WyValueType.Angle;

    #endregion IWyInputElement

    #region Constructors

    /// <summary>
    /// Default constructor.
    /// </summary>
    public WyValueImporter(WyProgram program)
      : base(program)
    {
      // The name is set first because DefaultFilePath is built from it.
      ElementName = _DefaultName + Program.GetNextItemNumber(typeof(WyValueImporter));
      // At this point the remote element is still null, so the refresh only opens the database and
      // builds nothing.
      FilePath = DefaultFilePath;
      // The new element starts with an empty remote element, with no measurement chosen.
      RemoteInputElement = new WyVsdbRemoteInputElement();
    }

    /// <summary>
    /// Copy constructor.
    /// </summary>
    /// <param name="original">Original input element.</param>
    public WyValueImporter(WyValueImporter original)
      : base(original)
    {
      FilePath = original.FilePath;
      KeepTimestamps = original.KeepTimestamps;
      // The copy gets a fresh, empty remote element rather than the original's selection.
      RemoteInputElement = new WyVsdbRemoteInputElement();
    }

    /// <summary>
    /// Constructor used by LoadFromXml method.
    /// </summary>
    /// <param name="program">Programm this element belongs to.</param>
    /// <param name="valueReaderNode">Xml node containing the information.</param>
    /// <param name="dypVersion">Version of the project file.</param>
    private WyValueImporter(WyProgram program, XmlNode valueReaderNode, DynamProjectFileVersion dypVersion)
      : base(program, valueReaderNode, dypVersion)
    {
      // Stays null if setting or expanding the path throws WyVsdbDatabaseException. The remote
      // element is then constructed with a null path.
      string path = null;
      try
      {
        // A missing attribute falls back to the name-based default path.
        FilePath = WyConst.GetXmlAttribute(valueReaderNode, _XmlAttributeFilePath) ?? DefaultFilePath;
        path = FilePath.ExpandedFilePath;
      }
      catch (WyVsdbDatabaseException)
      {
        // if we can't load the database, try loading or creating the remote input element anyway,
        // see if that throws an error
      }

      // The remote element reads its own settings from the same XML node that SaveToXml writes
      // them into.
      RemoteInputElement = new WyVsdbRemoteInputElement(path, valueReaderNode, dypVersion);
    }

    #endregion Constructors

    #region Static Methods

    public static IEnumerable<IWyInputElement> LoadFromXml(WyProgram program, XmlNode inputElementsNode, DynamProjectFileVersion dypVersion)
    {
      try
      {
        var list = new List<IWyInputElement>();
        XmlNodeList nodes = inputElementsNode.SelectNodes(_XmlNodeValueReader);
        foreach (XmlNode observerNode in nodes)
          list.Add(new WyValueImporter(program, observerNode, dypVersion));

        return list;
      }
      catch (Exception ex)
      {
        E("Error loading value importer elements: {0}", ex.Message);
        throw ex;
      }
    }

    #endregion Static Methods

    #region Methods

    #region IWyInputElement

    public override string ElementTypeName
    {
      get { return Strings.TypeName_ValueImporter; }
    }

    public override bool DependsOn(IWyDynamElement dynamElement)
    {
      return this == dynamElement;
    }

    public override bool PrepareStart()
    {
      // Refreshed here because the file may have been created or changed since the path was set.
      RefreshRemoteInputElement(); // maybe new database was created
      if (!RemoteInputElement.IsValid)
        return false;
      _valueType = _remoteInputElement.ValueType;

      // An empty source is logged as a warning and shown to the user. The false result keeps the
      // run from starting.
      if (RemoteInputElement.ValueCount == 0)
      {
        W("No value in remote element " + RemoteInputElement.InputElementId);
        MessageBox.Show(string.Format(Strings.ValueReader_EmptyDatabase_Message, FilePath, ElementName), Strings.ValueReader_EmptyDatabase_Title);
        return false;
      }

      return true;
    }

    public override bool Start(DateTime startTime)
    {
      // Relies on _measurementConfiguration having been cached by the RemoteInputElement setter.
      if (!base.Start(startTime))
        return false;
      switch (_measurementConfiguration.MeasurementMode)
      {
        // In continuous mode, the reader stays open across cycles and ExecuteCycle consumes it.
        case WyVsdbMeasurementMode.Continuous:
          _reader = RemoteInputElement.GetDataReader();
          break;
        // In constant mode, a single value is enough, and a null reader makes ExecuteCycle return
        // at once.
        case WyVsdbMeasurementMode.Constant:
          OutputAngleData.Add(RemoteInputElement.ConstantValue);
          _reader = null;
          break;
      }

      return true;
    }

    public override void ExecuteCycle(DateTime cycleTime)
    {
      if (_reader == null)
        return;

      // Limits how many rows one cycle adds. Because the comparison uses the value before the
      // increment, the return comes right after the 10002nd row. The reader stays open so the next
      // cycle continues from there.
      int count = 0;
      while (_reader.Read())
      {
        var angleData = new WyAngleData(_reader, ValueType);
        if (!KeepTimestamps)
        {
          // Validity is moved by (program start minus measurement start). For example, a
          // measurement started at 10:00 and a run started at 12:30 shift every range by +2:30.
          angleData.Validity.Offset(StartTime - _measurementConfiguration.StartTime);
        }

        OutputAngleData.Add(angleData);
        if (count++ > EntriesPerCycle)
        {
          return;
        }
      }

      // The reader is exhausted. Setting it to null makes later cycles return early and tells Stop
      // there is nothing left to close.
      _reader.Close();
      _reader = null;
      I("{0}: Reading data from the database complete", ElementId);
    }

    public override void Stop()
    {
      // Closes a reader left open because the run ended before all rows were read.
      if (_reader != null)
      {
        _reader.Close();
        _reader = null;
      }
      base.Stop();
    }

    #endregion IWyInputElement

    #region DirectBus

    /// <summary>
    /// Saves the element to an XML Node and adds it to the parent node 
    /// (see WyProgram.SaveToXml method).
    /// </summary>
    /// <param name="xmlTextWriter">Xml writer.</param>
    public override void SaveToXml(XmlTextWriter xmlTextWriter)
    {
      xmlTextWriter.WriteStartElement(_XmlNodeValueReader);
      SaveXmlAttributes(xmlTextWriter);
      // The compact path is written, and the remote element adds its attributes inside this same
      // element.
      WyConst.WriteXmlAttribute(xmlTextWriter, _XmlAttributeFilePath, FilePath.CompactFilePath);
      RemoteInputElement.SaveToXml(xmlTextWriter);
      xmlTextWriter.WriteEndElement();
    }

    public override object Clone()
    {
      return new WyValueImporter(this);
    }

    #endregion DirectBus

    #region Properties

    public override string Topic
    {
      get { return @"ValueImport.htm"; }
    }

    #endregion Properties

    /// <summary>
    /// The database stays open while the remote element is rebuilt from the path and the previous
    /// element. Assigning through the property refreshes the cached configuration, timestamp and
    /// type.
    /// </summary>
    private void RefreshRemoteInputElement()
    {
      using (WyVsdbDatabase.CreateDatabaseForReading(_filePath.ExpandedFilePath))
      {
        if (_remoteInputElement != null)
        {
          RemoteInputElement = new WyVsdbRemoteInputElement(_filePath.ExpandedFilePath, RemoteInputElement);
        }
      }
    }

    public OpenFileDialog GetOpenFileDialog()
    {
      var dialog = new OpenFileDialog
      {
        Title = string.Format(Strings.ValueReader_SaveFileDialog_Title, ElementName),
        Filter = Strings.MultiValueSaver_SaveFileDialog_Filter
      };
      // If the folder cannot be determined from the path, the failure is ignored and the dialog
      // keeps its default directory.
      try
      {
        dialog.InitialDirectory = Path.GetDirectoryName(FilePath.ExpandedFilePath);
      }
      catch
      {
        // ignored
      }
      return dialog;
    }

    /// <summary>
    /// Opens the file only for this query and disposes it before returning the list.
    /// </summary>
    public List<WyVsdbMeasurementConfiguration> GetMeasurementConfigurations()
    {
      using (var db = WyVsdbDatabase.CreateDatabaseForReading(_filePath.ExpandedFilePath))
      {
        return db.GetMeasurementConfigurations();
      }
    }

    /// <summary>
    /// Gets a string representation of this object instance.
    /// </summary>
    /// <returns>String representation.</returns>
    public override string ToString()
    {
      return ElementName;
    }

    /// <summary>
    /// Checks, if the objects in question are equivalent.
    /// </summary>
    /// <param name="other">Other object.</param>
    /// <returns>True, if the objects are equivalent, otherwise false.</returns>
    public override bool Equals(object other)
    {
      // Identity rests only on ElementId, which keeps this consistent with GetHashCode.
      var otherValueImporter = other as WyValueImporter;
      return (otherValueImporter != null && otherValueImporter.ElementId == ElementId);
    }

    /// <summary>
    /// Gets the hash code of this instance.
    /// </summary>
    /// <returns>Hash code.</returns>
    public override int GetHashCode()
    {
      return ElementId.GetHashCode();
    }

    /// <summary>
    /// Log helpers that tag each entry with this class's name and pass the format arguments
    /// through.
    /// </summary>
    private static void I(string s, params object[] args)
    {
      WyBus.WyDal.LogInfo("WyValueImporter", s, args);
    }

    private static void W(string s, params object[] args)
    {
      WyBus.WyDal.LogWarning("WyValueImporter", s, args);
    }

    private static void E(string messageFormat, params object[] args)
    {
      WyBus.WyDal.LogError("WyValueImporter", messageFormat, args);
    }

    #endregion Methods

    #region Run Time Methods

    #region Cycle

    private SQLiteDataReader _reader; // Database reader
    /// <summary>
    /// The batch limit used by ExecuteCycle.
    /// </summary>
    private const long EntriesPerCycle = 10000;

    #endregion Cycle

    #endregion Run Time Methods

    #region XmlConstants

    private const string _XmlNodeValueReader = "valueReader";
    private const string _XmlAttributeFilePath = "filePath";

    #endregion XmlConstants

    private const string _DefaultName = "Value Importer";
  }
}
