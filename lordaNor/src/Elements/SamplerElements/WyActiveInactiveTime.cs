/*
 * Holds one timed on/off pair: an active span and an inactive span, where a zero span marks the
 * pair as disabled. The property grid edits the pair through two tick-valued properties whose
 * setters keep the "both zero or both non-zero" pairing, while the nested LongTypeConversion turns
 * those tick values to and from text. ActiveInactiveTimeConverter lets the whole pair be switched
 * on or off by typing the localized enabled or disabled word. The pair is read from and written to
 * XML as the upTime and downTime attributes.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using Calsaria.Support.Units;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Forms.Editor.Editors;
using lordaNor.Resources;


namespace lordaNor.Elements.SamplerElements
{
    [TypeConverter(typeof(ActiveInactiveTimeConverter))]
	[Editor( typeof( WyEnabledDisabledEditor ), typeof( System.Drawing.Design.UITypeEditor ) )]
	internal class WyActiveInactiveTime
	{
        /// <summary>
        /// Zero is the disabled marker for both spans, so a zero duration can never be a real
        /// active or inactive time.
        /// </summary>
        public static readonly TimeSpan DisabledValue = TimeSpan.Zero;

		private const string XmlAttributeUpTime = "upTime";
		private const string XmlAttributeDownTime = "downTime";

		private TimeSpan _activeTime;
	    private TimeSpan _inactiveTime;

		#region Methods to access properties in the optimal unit

        /// <summary>
        /// Reports enabled only when both spans are non-zero, so one zero span alone is enough to
        /// count as disabled.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _activeTime != DisabledValue && _inactiveTime != DisabledValue;
            }
            set
            {
                if (!value)
                {
                    _activeTime = DisabledValue;
                    _inactiveTime = DisabledValue;
                }

                // This runs after the reset above. Enabling an already enabled pair keeps its
                // times. Enabling a pair with either span at zero replaces both with 30 seconds,
                // so a pair of 10 s and 0 becomes 30 s and 30 s.
                if (!IsEnabled && value) 
                {
                    _activeTime = TimeSpan.FromSeconds(30);
                    _inactiveTime = TimeSpan.FromSeconds(30);
                }
            }
        }

        /// <summary>
        /// Tick-valued view of the active span for the editor. Setting 0 also disables the inactive
        /// span. A non-zero value copies itself into an inactive span that was zero, so the pair
        /// never ends up half disabled.
        /// </summary>
        [WyEditable]
        [WyDisplayName("SamplerElement_UpTime_Name")]
        [WyDescription("SamplerElement_UpTime_Desc")]
        [TypeConverter( typeof( LongTypeConversion ) )]
        [RefreshProperties( RefreshProperties.Repaint )]
        public Int64 ActiveTimeAsLong
        {
            get
            {
                return _activeTime.Ticks;
            }
            set
            {
                _activeTime = TimeSpan.FromTicks( value );
                if ( _activeTime == DisabledValue )
                {
                    _inactiveTime = DisabledValue;
                }
                else if ( _inactiveTime == DisabledValue )
                {
                    _inactiveTime = _activeTime;
                }
            }
        }

        /// <summary>
        /// Mirror of ActiveTimeAsLong for the inactive span: 0 disables both, and a non-zero value
        /// fills a zero active span with the same ticks.
        /// </summary>
        [WyEditable]
        [WyDisplayName("SamplerElement_DownTime_Name")]
        [WyDescription("SamplerElement_DownTime_Desc")]
        [TypeConverter( typeof( LongTypeConversion ) )]
        [RefreshProperties( RefreshProperties.Repaint )]
        public Int64 InactiveTimeAsLong 
        {
            get { return _inactiveTime.Ticks; }
            set
            {
                _inactiveTime = TimeSpan.FromTicks( value );
                if ( _inactiveTime == DisabledValue )
                {
                    _activeTime = DisabledValue;
                }
                else if ( _activeTime == DisabledValue )
                {
                    _activeTime = _inactiveTime;
                }
            }
        }

		/// <summary>
		/// Unlike the tick-valued properties, these setters store the value as given and do not
		/// keep the two spans paired.
		/// </summary>
		public TimeSpan ActiveTime { get { return _activeTime; } set { _activeTime = value; } }

		public TimeSpan InactiveTime { get { return _inactiveTime; } set { _inactiveTime = value; } }

		/// <summary>
		/// Full cycle length, for example 30 s active plus 10 s inactive gives 40 s; it is zero for
		/// a disabled pair.
		/// </summary>
		public TimeSpan IntervalLength { get { return _activeTime + _inactiveTime; } }

		#endregion Methods to access properties in the optimal unit



		#region Constructor
		
		public WyActiveInactiveTime()
		{
		}

		/// <summary>
		/// A missing upTime or downTime attribute falls back to zero, which leaves the pair
		/// disabled.
		/// </summary>
		public WyActiveInactiveTime(XmlNode xmlNode)
		{
			WyConst.ParseXmlAttribute( out _activeTime, xmlNode, XmlAttributeUpTime, TimeSpan.Zero );
			WyConst.ParseXmlAttribute( out _inactiveTime, xmlNode, XmlAttributeDownTime, TimeSpan.Zero );
		}

		#endregion Constructor


		#region Methods

		/// <summary>
		/// Writes the spans as attributes, so the caller must have an element start open on the
		/// writer.
		/// </summary>
		public void SaveToXml(XmlTextWriter xmlTextWriter)
		{
			WyConst.WriteXmlAttribute( xmlTextWriter, XmlAttributeUpTime, _activeTime );
			WyConst.WriteXmlAttribute( xmlTextWriter, XmlAttributeDownTime, _inactiveTime );
		}
	
		#endregion Methods

        /// <summary>
        /// Converts the tick values of ActiveTimeAsLong and InactiveTimeAsLong to and from display
        /// text using the shared time format settings.
        /// </summary>
        public class LongTypeConversion : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                {
                    return true;
                }

                return base.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                if (value is string)
                {
                    Int64 result;
                    // Text without an explicit unit is read in the default parse unit of the type
                    // converter settings.
                    if ( Time.TryParse((string)value, TimeSpanFormatSettings.TypeConverterSettings.DefaultParseUnit, out result))
                    {
                        return result;
                    }

                    // Unparsable text becomes zero ticks, which through the property setters
                    // disables the whole pair.
                    return DisabledValue.Ticks;
                }

                return base.ConvertFrom(context, culture, value);
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    // Zero ticks show as the localized disabled word rather than as a zero
                    // duration.
                    if ( (Int64) value == DisabledValue.Ticks )
                    {
                        return Strings.Generic_Disabled;
                    }

                    return Time.ToString((Int64)value, TimeSpanFormatSettings.TypeConverterSettings, TimeSpanFormatSettings.DefaultUnitFormatSettings);
                }

                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
	}

    /// <summary>
    /// Shows the pair as an expandable object whose collapsed text is the localized enabled or
    /// disabled word, and accepts that word as input.
    /// </summary>
    internal class ActiveInactiveTimeConverter : ExpandableObjectConverter
    {

        /// <summary>
        /// Reports no conversion target at all, even though ConvertTo below handles strings.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return false;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text != null)
            {
                text = text.Trim();
                // The match ignores case and surrounding whitespace; any other text goes to the
                // base converter.
                bool enable = string.Equals(text, Strings.Generic_Enabled, StringComparison.CurrentCultureIgnoreCase);
                if (enable || string.Equals(text, Strings.Generic_Disabled, StringComparison.CurrentCultureIgnoreCase))
                {
                    WyActiveInactiveTime result = new WyActiveInactiveTime();
                    // Starts from the value currently held by the edited property, when the
                    // context provides one, so that re-enabling keeps existing times.
                    WyActiveInactiveTime current = (context != null && context.Instance != null && context.PropertyDescriptor != null)
                        ? context.PropertyDescriptor.GetValue(context.Instance) as WyActiveInactiveTime
                        : null;
                    if (current != null)
                    {
                        result.ActiveTime = current.ActiveTime;
                        result.InactiveTime = current.InactiveTime;
                    }
                    // Applied after copying, so enabling a pair that already has two non-zero
                    // spans keeps them, while other pairs get the 30 second defaults.
                    result.IsEnabled = enable;
                    return result;
                }
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
            Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (((WyActiveInactiveTime)value).IsEnabled)
                {
                    return Strings.Generic_Enabled;
                }

                return Strings.Generic_Disabled ;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
