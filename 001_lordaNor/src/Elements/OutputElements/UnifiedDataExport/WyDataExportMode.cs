using System.ComponentModel;
using lordaNor.Forms.Editor.Editors;
using lordaNor.Resources;
using lordaNor.Resources.OutputElements;

namespace lordaNor.Elements.OutputElements.UnifiedDataExport
{
    [TypeConverter(typeof(WyDataExportModeConverter))]
    internal enum WyDataExportMode
    {
        Continuous,
        Manual,
        SingleValue,
    }
}
