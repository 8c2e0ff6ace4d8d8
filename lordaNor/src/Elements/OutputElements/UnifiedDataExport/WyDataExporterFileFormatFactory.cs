/*
 * Maps each file format type to its writer class and its file extension: Csv gives the CSV writer
 * and ".csv", Vsdb gives the Vsdb writer and ".vsdb". Both methods throw NotImplementedException
 * for any other type, so a new type must be added to both switches.
 */
using System;

namespace lordaNor.Elements.OutputElements.UnifiedDataExport
{
    internal static class WyDataExporterFileFormatFactory
    {
        public static WyDataExporterFileFormat Create(WyDataExporterFileFormatType dataExporterFileFormatType, WyDataExporter parentDataExporter)
        {
            switch (dataExporterFileFormatType)
            {
                case WyDataExporterFileFormatType.Csv:
                    return new WyDataExporterFileFormatCsv(parentDataExporter);
                case WyDataExporterFileFormatType.Vsdb:
                    return new WyDataExporterFileFormatVsdb(parentDataExporter);
                default:
                    // The message names the type value that has no writer.
                    throw new NotImplementedException($"{nameof(WyDataExporterFileFormatType)} {dataExporterFileFormatType} is not implemented in {nameof(WyDataExporterFileFormatFactory)}");
            }
        }

        public static string GetExtension(WyDataExporterFileFormatType dataExporterFileFormatType)
        {
            switch (dataExporterFileFormatType)
            {
                case WyDataExporterFileFormatType.Csv:
                    return ".csv";
                case WyDataExporterFileFormatType.Vsdb:
                    return ".vsdb";
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
