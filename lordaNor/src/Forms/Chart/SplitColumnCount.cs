/*
 * Wraps a split chart's column count and renders it as localized text: 0 as the automatic label, 1
 * as its own label, and any other value through a format string. The nested TypeConverter converts
 * between an int column count and that text. It parses text by comparing it with the rendered text
 * of every count from 0 to MaxColumnCount, and falls back to integer parsing. When the edited
 * instance is a WyChart, it offers counts from 0 up to the chart's line count as standard values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using lordaNor.Elements.OutputElements;
using lordaNor.Resources;

namespace lordaNor.Forms.Chart
{
    /// <summary>
    /// Number of columns of a split chart; 0 arranges the panes automatically.
    /// </summary>
    class SplitColumnCount
    {
        /// <summary>
        /// Upper bound of the label lookup in ConvertFrom; larger counts are still accepted when
        /// typed as plain digits.
        /// </summary>
        private const int MaxColumnCount = 64;

        public int ColumnCount { get; private set; }

        public SplitColumnCount(int columnCount)
        {
            ColumnCount = columnCount;
        }

        public override string ToString()
        {
            // Negative counts also reach the default branch and are rendered through the
            // multi-column format.
            switch (ColumnCount)
            {
                case 0:
                    return Strings.SplitColumn_Auto;
                case 1:
                    return Strings.SplitColumn_One;
                default:
                    return string.Format(Strings.SplitColumn_Multi, ColumnCount);
            }
        }

        /// <summary>
        /// Shows a column count (int) by its text and offers the counts up to the number of lines of the chart.
        /// </summary>
        public class TypeConverter : System.ComponentModel.TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                if (value is string text)
                {
                    text = text.Trim();
                    // The trimmed text is compared against the label of each count from 0 through
                    // 64, so a shown label converts back to its number; if two counts render
                    // alike, the lower one wins.
                    for (int i = 0; i <= MaxColumnCount; i++)
                    {
                        if (new SplitColumnCount(i).ToString() == text) return i;
                    }
                    // Text that matches no label, such as "70", is parsed as an integer in the
                    // given culture or the current one; int.Parse throws on text that is not an
                    // integer or does not fit an int.
                    return int.Parse(text, NumberStyles.Integer, culture ?? CultureInfo.CurrentCulture);
                }

                return base.ConvertFrom(context, culture, value);
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                // Only int values are rendered here; everything else goes to the base converter.
                if (destinationType == typeof(string) && value is int columnCount)
                {
                    return new SplitColumnCount(columnCount).ToString();
                }

                return base.ConvertTo(context, culture, value, destinationType);
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                // The list depends on the chart's lines, so it is offered only when the edited
                // object is a WyChart.
                return context?.Instance is WyChart;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // A chart with 3 lines yields 0, 1, 2, 3; without a chart the count is 0 and only
                // 0 is offered.
                int lineCount = (context?.Instance as WyChart)?.LineItems.Count() ?? 0;
                return new StandardValuesCollection(Enumerable.Range(0, lineCount + 1).ToList());
            }
        }
    }
}
