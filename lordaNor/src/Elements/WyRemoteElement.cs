using System.Xml;

namespace lordaNor.Elements
{
    internal class WyRemoteElement
    {
        #region private member variables

        private long _measurementId;
        private long _inputElementId;
        private WyVsdbDatabase _database;

        private const string _XmlNodeName = "RemoveElement";
        private const string _XmlAttrMeasurementId = "MeasurementId";
        private const string _XmlAttrInputElementId = "InputElementId";

        #endregion

        #region public member variables

        /// <summary>
        /// get the measrement mode
        /// </summary>
        public WyVsdbMeasurementMode MeasurementMode => _database.GetMeasurementMode(_measurementId);

        /// <summary>
        /// get the measurement start time
        /// </summary>
        public long MeasurementStartTime => 0;

        /// <summary>
        /// get the ntame of the input element
        /// </summary>
        public string InputElementName => string.Empty;

        /// <summary>
        /// get the value names
        /// </summary>
        public string[] ValueNames => new string[0];

        #endregion

        #region constructor & destructor

        /// <summary>
        /// default constructor
        /// </summary>
        public WyRemoteElement()
        {

        }

        /// <summary>
        /// constructor from xml file
        /// </summary>
        /// <param name="xmlNode">xml node to load from</param>
        /// <param name="dypVersion">project file version</param>
        public WyRemoteElement(XmlNode xmlNode, DynamProjectFileVersion dypVersion)
        {
            XmlNode node = xmlNode;
            if (!node.Name.Equals(_XmlNodeName))
            {
                node = node.SelectSingleNode(_XmlNodeName);
            }
            WyConst.ParseXmlAttribute(out _measurementId, node, _XmlAttrMeasurementId);
            WyConst.ParseXmlAttribute(out _inputElementId, node, _XmlAttrInputElementId);
        }

        #endregion

        /// <summary>
        /// set the database pointer
        /// </summary>
        /// <param name="database">database pointer</param>
        public void SetDatabase(WyVsdbDatabase database)
        {
            _database = database;
        }
    }
}
