/*
 * Chart x-axis labels show either the time since start or the absolute date and time; a type
 * converter and an editor are attached for property grids.
 */
using System.ComponentModel;
using System.Drawing.Design;
using lordaNor.Resources;

namespace lordaNor.Forms.Chart
{
    [TypeConverter(typeof(WyXAxisFormatTypeConverter))]
    [Editor(typeof(WyXAxisFormatTypeEditor), typeof(UITypeEditor))]
    public enum WyXAxisFormatType
    {
        TimeSinceStart,
        DateTimeAbsolute,
    }
}
