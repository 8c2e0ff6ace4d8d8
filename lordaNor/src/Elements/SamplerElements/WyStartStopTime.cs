/*
 * Holds an optional start and stop time for a sampler, stored in UTC, with DateTime.MinValue
 * meaning that a time is unset. Editors read and write local time through the StartTime and
 * StopTime properties, and the setters keep start no later than stop when both are set. The
 * sampler reads the UTC values to filter samples and to decide when a run has reached its end. Two
 * type converters let a property grid show the whole object as Enabled or Disabled and edit each
 * time as text.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Globalization;
using lordaNor.Forms.Editor;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Forms.Editor.Editors;
using lordaNor.Resources;

namespace lordaNor.Elements.SamplerElements {
    [TypeConverter(typeof (StartStopTimeConverter))]
    [Editor(typeof (WyEnabledDisabledEditor), typeof (UITypeEditor))]
    internal class WyStartStopTime
    {
        public static readonly DateTime DisabledValue = DateTime.MinValue;

        public bool IsEnabled
        {
            // The object counts as enabled when at least one of the two times is set.
            get { return _startTime != DisabledValue || _stopTime != DisabledValue; }
            set
            {
                // Turning the setting off clears both times; turning it on only fills in defaults
                // when neither time is set yet.
                if (!value)
                {
                    _startTime = DisabledValue;
                    _stopTime = DisabledValue;
                }
                if (!IsEnabled && value)
                {
                    // Default window: from now until one hour later.
                    _startTime = DateTime.UtcNow;
                    _stopTime = DateTime.UtcNow + TimeSpan.FromHours(1);
                }
            }
        }

        public bool UsesStartTime
        {
            get { return _startTime != DisabledValue; }
        }

        public bool UsesStopTime
        {
            get { return _stopTime != DisabledValue; }
        }

        private const string XmlAttributeStartTime = "startTime";
        private const string XmlAttributeStopTime = "stopTime";

        private DateTime _startTime;
        private DateTime _stopTime;

        private const string DefaultStartTime = "";
        private const string DefaultUpTime = "";

        [WyEditable]
        [WyDisplayName("SamplerElement_StartTime_Name")]
        [WyDescription("SamplerElement_StartTime_Desc")]
        [TypeConverter(typeof(WyStartStopTimeConverter))]
        [Editor(typeof(WyDateTimeEditor), typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.Repaint)]
        public DateTime StartTime 
        {
            get
            {
                return _startTime == DisabledValue ? DisabledValue : _startTime.ToLocalTime();
            }
            set
            {
                // A value with zero ticks (DateTime.MinValue) disables the start time instead of
                // being converted.
                if (value.Ticks == 0)
                {
                    _startTime = DisabledValue;
                }
                else
                {
                    _startTime = value.ToUniversalTime();
                    if(_startTime == DateTime.MaxValue) _stopTime = DisabledValue;
                    // A start later than a set stop is pulled back to the stop, e.g. stop 10:00
                    // and start set to 11:00 gives start 10:00.
                    if (UsesStopTime && _startTime > _stopTime) _startTime = _stopTime;
                }
            }
        }
        
        [WyEditable]
        [WyDisplayName("SamplerElement_StopTime_Name")]
        [WyDescription("SamplerElement_StopTime_Desc")]
        [TypeConverter(typeof(WyStartStopTimeConverter))]
        [Editor(typeof(WyDateTimeEditor), typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.Repaint)]
        public DateTime StopTime
        {
            get
            {
                return _stopTime == DisabledValue ? DisabledValue : _stopTime.ToLocalTime();
            }
            set
            {
                if (value.Ticks == 0)
                {
                    _stopTime = DisabledValue; 
                }
                else
                {
                    _stopTime = value.ToUniversalTime();
                    // DateTime.MaxValue is treated as no stop time at all.
                    if (_stopTime == DateTime.MaxValue) _stopTime = DisabledValue;
                    // A stop earlier than a set start is raised to the start, so the window is
                    // never negative.
                    if (UsesStartTime && _startTime > _stopTime) _stopTime = _startTime;
                };

            }
        }

        public DateTime UtcStartTime {get { return _startTime; }}
        public DateTime UtcStopTime { get { return _stopTime; } }

        public WyStartStopTime()
        {            
        }
        
        /// <summary>
        /// Missing attributes default to DateTime.MinValue, so that time stays disabled.
        /// </summary>
        public WyStartStopTime(XmlNode xmlNode)
        {            
            WyConst.ParseXmlAttribute(out _startTime, xmlNode, XmlAttributeStartTime, DateTime.MinValue);
            WyConst.ParseXmlAttribute(out _stopTime, xmlNode, XmlAttributeStopTime, DateTime.MinValue);
        }

        public void SaveToXml(XmlTextWriter xmlTextWriter)
        {            
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeStartTime, _startTime);
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeStopTime, _stopTime);
        }

        public bool CheckStartReached(DateTime currentTime)
        {
            // Compares against the UTC start time, so currentTime must be given in UTC.
            return UsesStartTime && currentTime >= UtcStartTime;
        }
        
        public bool CheckStopReached(DateTime currentTime)
        {
            return UsesStopTime && currentTime >= UtcStopTime;
        }

    }
    
    /// <summary>
    /// Lets the property grid expand the object into its two times and shows Enabled or Disabled as
    /// its one-line summary.
    /// </summary>
    class StartStopTimeConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(WyStartStopTime))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return ((WyStartStopTime)value).IsEnabled ?
                    Strings.Generic_Enabled :
                    Strings.Generic_Disabled;
            }
            
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    internal class WyStartStopTimeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Text that DateTime.TryParse rejects becomes DisabledValue, so clearing or mistyping a
        /// time in the grid disables it rather than raising an error.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var v = value as string;
            if (v != null)
            {
                DateTime ret;
                if (DateTime.TryParse(v, out ret))
                {
                    return ret;
                }
                return WyStartStopTime.DisabledValue;
            }
            return base.ConvertFrom(context, culture, value);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {

                // A time with zero ticks is shown as Disabled instead of as DateTime.MinValue.
                return ((DateTime)value).Ticks > 0 ?
                    value.ToString() :
                    Strings.Generic_Disabled;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

    }
}
