/*
 * STAND-IN for the Crystal Reports runtime (CrystalDecisions.Shared, CrystalDecisions.ReportSource),
 * a report renderer that can't be had. Only the members lordaNor calls; see CrystalReports.cs.
 */
using System;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Shared {
    public enum ExportFormatType {
        PortableDocFormat
    }

    /// <summary>Named by the ToolboxBitmap attributes of the report wrappers; ExportToDisk takes its settings as arguments.</summary>
    public class ExportOptions {
    }

    /// <summary>The request a cached report is asked for; the stand-in keeps no cache.</summary>
    public class RequestContext {
    }
}

namespace CrystalDecisions.ReportSource {
    using CrystalDecisions.Shared;

    /// <summary>A report wrapper that can hand out its report for a cache (the stand-in keeps none).</summary>
    public interface ICachedReport {
        bool IsCacheable { get; set; }
        bool ShareDBLogonInfo { get; set; }
        TimeSpan CacheTimeOut { get; set; }
        ReportDocument CreateReport();
        string GetCustomizedCacheKey(RequestContext request);
    }

    public static class CachedReportConstants {
        /// <summary>The time a cached report stays, as the wrappers state it; the stand-in caches nothing.</summary>
        public static readonly TimeSpan DEFAULT_TIMEOUT = TimeSpan.FromHours(6);
    }
}
