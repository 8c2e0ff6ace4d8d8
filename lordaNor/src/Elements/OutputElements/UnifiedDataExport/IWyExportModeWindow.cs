/*
 * Lifecycle of an export mode: started with its parent exporter, run once each cycle, then stopped
 * and terminated.
 */
using System;

namespace lordaNor.Elements.OutputElements.UnifiedDataExport
{
    internal interface IWyExportModeWindow
    {
        void Start(WyDataExporter parentDataExporter);
        void ExecuteCycle(DateTime cycleTime);
        void Stop();
        void Terminate();
    }
}
