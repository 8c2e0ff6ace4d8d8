/*
 * Points at one value series in a measurement database file by three numbers: a measurement
 * configuration record id, an input element's dynam id and a value name index. Most properties
 * turn these into record ids through the database on each access, with no caching, so each read
 * may query the file. A measurement id below zero stands for the file's first configuration. The
 * element is read from project XML in an older or newer attribute layout depending on the file
 * version, is saved in the newer layout, and needs an open database (IsValid) before most members
 * can be used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Drawing.Design;
using System.Text;
using System.Xml;

using lordaNor.Forms.Editor.Editors;

namespace lordaNor.Elements
{
    [Editor(typeof(WyValueImporterSelectionEditor), typeof(UITypeEditor))]
    internal class WyVsdbRemoteInputElement
    {
        #region private member variables

        /// <summary>
        /// Stays null when no database was given. IsValid reads this field, and members that use
        /// the database fail while it is null.
        /// </summary>
        private WyVsdbDatabase _database = null;

        /// <summary>
        /// Values below zero select the first configuration in the file, through
        /// MeasurementConfigurationDbId.
        /// </summary>
        private readonly long _measurementDbId;
        /// <summary>
        /// Kept as the dynam id and index rather than record ids. These are what SaveToXml writes,
        /// and they are resolved to record ids on each access.
        /// </summary>
        private readonly long _inputElementDynamId;
        private readonly int _valueNameIndex;

        private const string _XmlNodeName = "RemoteInputElement";
        private const string _XmlAttrMeasurementDbId = "MeasurementDbId";
        private const string _XmlAttrInputElement = "InputElementId";
        private const string _XmlAttrValueNameIndex = "ValueNameIndex";
        #endregion

        #region public member variables

        /// <summary>
        /// get wheter the element points to an existing database file
        /// </summary>
        public bool IsValid => _database != null;
        public WyVsdbDatabase Database => _database;

        /// <summary>
        /// get the record id for the measurment configuration
        /// </summary>
        private long MeasurementConfigurationDbId => _measurementDbId >= 0 ? _measurementDbId : _database.GetFirstMeasurementConfigurationId();

        /// <summary>
        /// get the recrod id for the imput element
        /// </summary>
        private long InputElementDbId => _database.GetInputElementId(MeasurementConfigurationDbId, _inputElementDynamId);

        /// <summary>
        /// get the record id for the value name
        /// </summary>
        private long ValueNameDbId => _database.GetValueNameId(MeasurementConfigurationDbId, _valueNameIndex);

        /// <summary>
        /// get the measurement configuration
        /// </summary>
        public WyVsdbMeasurementConfiguration MeasurementConfiguration => _database.GetMeasurementConfiguration(MeasurementConfigurationDbId);

        /// <summary>
        /// get all measurement configurations
        /// </summary>
        public List<WyVsdbMeasurementConfiguration> MeasurementConfigurations => _database.GetMeasurementConfigurations();

        /// <summary>
        /// get the input element
        /// </summary>
        public WyVsdbInputElement InputElement => _database.GetInputElement(_database.GetInputElementId(MeasurementConfigurationDbId, _inputElementDynamId));

        /// <summary>
        /// get the value name
        /// </summary>
        public WyVsdbValueName ValueName => _database.GetValueName(MeasurementConfigurationDbId, _valueNameIndex);

        /// <summary>
        /// get the value type
        /// </summary>
        public WyValueType ValueType => _database.GetValueType(InputElementDbId);

        public long InputElementId => _inputElementDynamId;

        public int ValueNameIndex => _valueNameIndex;

        /// <summary>
        /// Resolves both record ids inside the current configuration. Unlike the configuration's
        /// indexer, it makes no check for constant mode.
        /// </summary>
        public WyAngleData ConstantValue => new WyAngleData(_database.GetConstantAngleData(InputElementDbId, ValueNameDbId));

        public int ValueCount
        {
            get
            {
                // Constant mode always counts one value; otherwise the database counts the
                // continuous rows for the resolved input element.
                if (_database.GetMeasurementMode(MeasurementConfigurationDbId) == WyVsdbMeasurementMode.Constant)
                {
                    return 1;
                }
                return _database.GetContinuousAngleDataCount(InputElementDbId);
            }
        }
        #endregion

        #region constructor & destructor

        /// <summary>
        /// default constructor
        /// </summary>
        public WyVsdbRemoteInputElement()
        {
            // All ids are -1 and there is no database, so IsValid is false.
            _database = null;
            _measurementDbId = -1;
            _inputElementDynamId = -1;
            _valueNameIndex = -1;
        }

        /// <summary>
        /// constructor to copy rermote element and open database at other path
        /// </summary>
        /// <param name="filePath">vsdb file path</param>
        /// <param name="original">original element to copy set values from</param>
        public WyVsdbRemoteInputElement(string filePath, WyVsdbRemoteInputElement original)
        {
            // The database at filePath is opened first. The ids are copied from original and
            // resolve afresh against this file, or become -1 when original is null.
            _database = WyVsdbDatabase.CreateDatabaseForReading(filePath);
            if (original != null)
            {
                _measurementDbId = original._measurementDbId;
                _inputElementDynamId = original._inputElementDynamId;
                _valueNameIndex = original._valueNameIndex;
            }
            else
            {
                _measurementDbId = -1;
                _inputElementDynamId = -1;
                _valueNameIndex = -1;
            }
        }

        /// <summary>
        /// Takes record ids and converts the input element and value name to a dynam id and index,
        /// the form the XML constructor reads; the measurement id is kept as given.
        /// </summary>
        public WyVsdbRemoteInputElement(WyVsdbDatabase database, long measurementId, long inputElementId, long valueNameId)
        {
            _database = database;
            _measurementDbId = measurementId;
            _inputElementDynamId = _database.GetInputElementDynamId(inputElementId);
            _valueNameIndex = _database.GetValueNameIndex(_measurementDbId, valueNameId);
        }

        /// <summary>
        /// constructor for remote element from xml file
        /// </summary>
        /// <param name="filePath">vsdb file path</param>
        /// <param name="xmlNode">xml node to read from</param>
        public WyVsdbRemoteInputElement(string filePath, XmlNode xmlNode, DynamProjectFileVersion dypVersion)
        {
            if (xmlNode == null)
            {
                throw new ArgumentNullException("XmlNode may not be null");
            }
            _database = WyVsdbDatabase.CreateDatabaseForReading(filePath);
            XmlNode node = xmlNode;
            // Before V006 the attributes sit on xmlNode itself under older names and carry no
            // measurement id, so -1 selects the first configuration.
            if (dypVersion < DynamProjectFileVersion.V006)
            {
                _measurementDbId = -1;
                WyConst.ParseXmlAttribute(out _inputElementDynamId, xmlNode, "remoteElementId");
                WyConst.ParseXmlAttribute(out _valueNameIndex, xmlNode, "remoteElementIndex", 1);
            }
            else
            {
                // From V006 on, xmlNode may be the RemoteInputElement node or its parent; a parent
                // without that child leaves node null.
                if (!node.Name.Equals(_XmlNodeName))
                {
                    node = node.SelectSingleNode(_XmlNodeName);
                }
                WyConst.ParseXmlAttribute(out _measurementDbId, node, _XmlAttrMeasurementDbId);
                WyConst.ParseXmlAttribute(out _inputElementDynamId, node, _XmlAttrInputElement);
                WyConst.ParseXmlAttribute(out _valueNameIndex, node, _XmlAttrValueNameIndex);
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// save the remote element to a xml file
        /// </summary>
        /// <param name="writer">xml writer</param>
        public void SaveToXml(XmlTextWriter writer)
        {
            // Always writes the newer layout. An element read from a pre-V006 file is written back
            // with MeasurementDbId -1, which again selects the first configuration when it is
            // read.
            writer.WriteStartElement(_XmlNodeName);
            writer.WriteAttributeString(_XmlAttrMeasurementDbId, _measurementDbId.ToString());
            writer.WriteAttributeString(_XmlAttrInputElement, InputElementId.ToString());
            writer.WriteAttributeString(_XmlAttrValueNameIndex, ValueNameIndex.ToString());
            writer.WriteEndElement();
        }

        public SQLiteDataReader GetDataReader()
        {
            return _database.GetContinuousAngleDataReader(InputElementDbId);
        }

        #endregion

        #region object overrides

        public override string ToString()
        {
            // The checks run in this order because both later lines reach into the database: first
            // no database, then no matching input element.
            if (!IsValid)
                return "Cannot access database";
            if (InputElement == null)
                return "Input element not found";
            StringBuilder sb = new StringBuilder();
            sb.Append(InputElement.Name);
            // The value name is appended only in constant mode, giving "name : value name";
            // otherwise the text is just the input element name.
            if (MeasurementConfiguration.MeasurementMode == WyVsdbMeasurementMode.Constant)
            {
                sb.Append(" : ");
                sb.Append(ValueName.ValueName);
            }
            return sb.ToString();
        }

        public override bool Equals(object obj)
        {
            WyVsdbRemoteInputElement other = obj as WyVsdbRemoteInputElement;
            if (other != null)
            {
                // Compares only the dynam id and the value name index. The database and
                // measurement id are not part of equality, so elements from different files or
                // configurations with the same two numbers are equal.
                return this.InputElementId == other.InputElementId && this.ValueNameIndex == other.ValueNameIndex;
            }
            return false;
        }
        public override int GetHashCode()
        {
            // Equal elements share both numbers, so they get the same hash.
            return this.InputElementId.GetHashCode() | this.ValueNameIndex.GetHashCode();
        }
        #endregion
    }
}
