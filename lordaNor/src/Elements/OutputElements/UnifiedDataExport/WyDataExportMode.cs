/*
 * Ways a data exporter can write: continuously, manually, or as single values; their display names
 * come from a type converter.
 */
using System.ComponentModel;
using lordaNor.Forms.Editor.Editors;
using lordaNor.Resources;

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
