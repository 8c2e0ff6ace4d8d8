/*
 * How often the exporter starts a new file, from never up to monthly.
 */
namespace lordaNor.Elements.OutputElements.UnifiedDataExport
{
    internal enum WyDataExporterFileCreationInterval
    {
        Never,
        Hourly,
        Daily,
        Weekly,
        Monthly,
    }
}
