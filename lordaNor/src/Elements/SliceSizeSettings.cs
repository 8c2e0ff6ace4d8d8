/*
 * Holds a slice-size choice for property editing: a flag for whether a custom slice length is
 * used, and the length itself, which is clamped to at least 100 milliseconds. The converter lets
 * the property grid show the pair as one text and expand it into its two editable members. Text is
 * parsed back into a settings value, and a value is shown either as "Disabled" or as a formatted
 * time.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;

using lordaNor.Forms.Editor.Attributes;
using lordaNor.Forms.Editor.Editors;
using Calsaria.Support.Units;

namespace lordaNor.Elements
{
    /// <summary>
    /// struct to encapsualte the selection of a additional time and the timrspan
    /// </summary>
    [TypeConverter(typeof(SliceSizeTypeConverter))]
    internal struct SliceSizeSettings
    {
        /// <summary>
        /// Lower bound that the SliceSize setter enforces; smaller inputs are raised to it.
        /// </summary>
        static readonly TimeSpan MinimumSliceSize = TimeSpan.FromMilliseconds(100);
        
        private bool _customSliceSize;
        private TimeSpan _sliceSize;

        /// <summary>
        /// get/set if the additional slice ist enabled
        /// </summary>
        [WyEditable]
        [WyDisplayName("Common_CustomSliceSize_Name")]
        [WyDescription("Common_CustomSliceSize_Desc")]
        [TypeConverter(typeof(WyEnabledDisabledEditor.TypeConverter))]
        [Editor(typeof(WyEnabledDisabledEditor), typeof(UITypeEditor))]
        public bool CustomSliceSize
        {
            get { return _customSliceSize; }
            set { _customSliceSize = value; }
        }

        /// <summary>
        /// get/set the timespan for the slices
        /// </summary>
        [WyEditable]
        [WyDisplayName("Common_SliceSize_Name")]
        [WyDescription("Common_SliceSize_Desc")]
        [TypeConverter(typeof(TimeUnitTypeConverter))]
        public TimeSpan SliceSize
        {
            get { return _sliceSize; }
            set
            {
                _sliceSize = value;
                // The value is clamped after it is stored: setting 40 ms leaves 100 ms, and
                // setting TimeSpan.Zero also yields 100 ms. A default-constructed struct never
                // runs the setter, so its length stays zero until it is set.
                if (_sliceSize < MinimumSliceSize)
                    _sliceSize = MinimumSliceSize;
            }
        }
    }

    /// <summary>
    /// Deriving from ExpandableObjectConverter lets the property grid list CustomSliceSize and
    /// SliceSize as child rows.
    /// </summary>
    internal class SliceSizeTypeConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(SliceSizeSettings))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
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
            if (value is string)
            {
                TimeSpan timeSpan = TimeSpan.Zero;
                // Text that parses turns the custom size on with that length, still clamped by the
                // setter. Text that fails turns it off, and the zero length then becomes 100 ms
                // through the setter.
                if (Time.TryParse(value as string, TimeUnit.Millisecond, out timeSpan))
                {
                    return new SliceSizeSettings { CustomSliceSize = true, SliceSize = timeSpan };
                }
                else
                {
                    return new SliceSizeSettings { CustomSliceSize = false, SliceSize = TimeSpan.Zero };
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // The cast assumes value is a SliceSizeSettings; any other type throws
                // InvalidCastException here.
                SliceSizeSettings settings = (SliceSizeSettings)value;
                // When the custom size is off, the stored length is not shown, so the text does
                // not carry it.
                if (!settings.CustomSliceSize)
                {
                    return "Disabled";
                }
                else
                {
                    return Time.ToString(
                        settings.SliceSize,
                        TimeSpanFormatSettings.DefaultTimeSpanFormat,
                        TimeSpanFormatSettings.DefaultUnitFormatSettings);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
