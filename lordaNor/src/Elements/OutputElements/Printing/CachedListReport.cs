/*
 * Crystal Reports cached-report component that produces ListReport documents. Its settings are
 * fixed: caching is on, database logon sharing is off and the timeout is the library default, and
 * every setter discards the value assigned. CreateReport builds a new ListReport on each call and
 * gives it this component's Site. GetCustomizedCacheKey returns null, so no per-request key is
 * supplied.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;
using CrystalDecisions.Shared;

namespace lordaNor.Elements.OutputElements.Printing;

[ToolboxBitmap(typeof(ExportOptions), "report.bmp")]
public class CachedListReport : Component, ICachedReport
{
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public virtual bool IsCacheable
	{
		get
		{
			return true;
		}
		set
		{
		}
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public virtual bool ShareDBLogonInfo
	{
		get
		{
			return false;
		}
		set
		{
		}
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public virtual TimeSpan CacheTimeOut
	{
		get
		{
			return CachedReportConstants.DEFAULT_TIMEOUT;
		}
		set
		{
		}
	}

	public virtual ReportDocument CreateReport()
	{
		ListReport listReport = new ListReport();
		listReport.Site = Site;
		return listReport;
	}

	public virtual string GetCustomizedCacheKey(RequestContext request)
	{
		string result = null;
		return result;
	}
}
