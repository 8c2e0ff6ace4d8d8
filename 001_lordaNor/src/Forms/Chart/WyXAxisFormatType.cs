using System.ComponentModel;
using System.Drawing.Design;
using lordaNor.Resources;
using lordaNor.Resources.Controls;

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
