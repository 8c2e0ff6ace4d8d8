using System;

namespace lordaNor.Elements.OutputElements.UnifiedDataExport
{
    [Flags]
    internal enum WyDataExporterFileFormatType // don´t change, may have effect oin data replay process
    {
        Vsdb = 0x0001, //Csv can only exist with addtion of Vsdb
        Csv = 0x0002,
    }
}
