/*
 * Forms the base for input elements bound to a sensor device, keeping only the device id and
 * resolving the device and its name through the program's sensor mapper on each access. Loading
 * from XML reads the id and name and falls back to a lookup by name when no id is stored. Saving
 * writes the base attributes plus the id.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.WyBus;
using lordaNor.Forms.Editor.Editors;

namespace lordaNor.Elements.InputElements
{
    public abstract class WySensor : WyInputElementBase
    {
        protected string _sensorDeviceId;

        [WyEditable]
        [WyPropertyOrder(10)][WyCategory("Category_General")]
        [WyDisplayName("Common_ElementName_Name")][WyDescription("Common_ElementName_Desc")]
        [Editor(typeof(WySelectSensorEditor), typeof(UITypeEditor))]

        public override string ElementName
        {
            get 
            {
                // The displayed name is the device's current name, or null when the stored id no
                // longer matches a device.
                var device = Program.SensorMapper.GetDeviceById(_sensorDeviceId);
                if (device == null)
                {
                    return null;
                }

                return device.Name;
            }
            set 
            {
                // The value is taken as a device id and ignored unless the mapper knows it.
                var device = Program.SensorMapper.GetDeviceById(value);
                if (device != null)
                {
                    _sensorDeviceId = value;
                }
            }
        }

        public CSensor Device
        {
            get
            {
                var device = Program.SensorMapper.GetDeviceById(_sensorDeviceId);
                if (device != null)
                {
                    // for legacy compatibility before full switch to id.
                    _elementName = device.Name;
                }

                return device;
            }
            set
            {
                _sensorDeviceId = value.Id;
            }
        }

        public WySensor(WyProgram program) : base(program) { }

        public WySensor(WySensor original) : base(original) { }

        protected WySensor(WyProgram program, XmlNode sensorNode, DynamProjectFileVersion dypVersion) : base(program, sensorNode, dypVersion)
        {
            // sensor element
            _sensorDeviceId = WyConst.GetXmlAttribute(sensorNode, XmlAttributeSensorId);
            _elementName = WyConst.GetXmlAttribute(sensorNode, XmlAttributeName);
            // Files without a sensor id are matched by element name; if no device has that name,
            // the id stays null.
            if (_sensorDeviceId == null && _elementName != null)
            {
	            var device = Program.SensorMapper.GetDeviceByName(_elementName);
                if (device != null)
                {
                    _sensorDeviceId = device.Id;
                }
            }
        }

        public override void SaveToXml(XmlTextWriter xmlTextWriter)  
        {
            // Writes attributes only; no XML element is opened or closed here.
            SaveXmlAttributes(xmlTextWriter);
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeSensorId, _sensorDeviceId);
        }

        private void L(string s, params object[] args) { WyDal.LogInfo("wySensor\t\t", s, args); }
        private void W(string s) { WyDal.LogWarning("wySensor\t\t", s); }
    }
}
