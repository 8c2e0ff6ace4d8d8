/*
 * Loads a report layout embedded as a resource into a typed Crystal Reports class and offers a
 * cache component that builds fresh instances of it. The section properties look up the layout's
 * sections by position, so they depend on the section order stored in the .rpt file. The cache
 * component's settings are fixed: cacheable, no shared database logon, the library's default
 * timeout and a null custom key. Values assigned to its settable properties are discarded.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;

namespace lordaNor.Forms.Torleren
{
  public class WyTorlerenReport : ReportClass
  {
    public WyTorlerenReport() { }
    /// <summary>
    /// The report engine finds the embedded layout through these names, and the full name joins the
    /// namespace to the file name. Moving the class or renaming the .rpt file means updating both
    /// strings.
    /// </summary>
    public override string ResourceName { get { return "WyTorlerenReport.rpt"; } set { } }
    public override bool NewGenerator { get { return true; } set { } }
    public override string FullResourceName { get { return "lordaNor.Forms.Torleren.WyTorlerenReport.rpt"; } set { } }
    /// <summary>
    /// The section accessors are hidden from the property grid and from designer serialization.
    /// Each one only indexes ReportDefinition.Sections.
    /// </summary>
    [BrowsableAttribute(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public CrystalDecisions.CrystalReports.Engine.Section Section1
    {
      // Indexes 0 to 6 follow the order of sections in the layout. If sections are inserted or
      // reordered there, these properties return different sections without any error.
      get { return this.ReportDefinition.Sections[0]; }
    }

    [BrowsableAttribute(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public CrystalDecisions.CrystalReports.Engine.Section Section2
    {
      get { return this.ReportDefinition.Sections[1]; }
    }

    [BrowsableAttribute(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public CrystalDecisions.CrystalReports.Engine.Section Page1
    {
      get { return this.ReportDefinition.Sections[2]; }
    }

    [BrowsableAttribute(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public CrystalDecisions.CrystalReports.Engine.Section Page2
    {
      get { return this.ReportDefinition.Sections[3]; }
    }

    [BrowsableAttribute(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public CrystalDecisions.CrystalReports.Engine.Section DetailSection2
    {
      get { return this.ReportDefinition.Sections[4]; }
    }

    [BrowsableAttribute(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public CrystalDecisions.CrystalReports.Engine.Section Section4
    {
      get { return this.ReportDefinition.Sections[5]; }
    }

    [BrowsableAttribute(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public CrystalDecisions.CrystalReports.Engine.Section Section5
    {
      get { return this.ReportDefinition.Sections[6]; }
    }
  }


  [ToolboxBitmapAttribute(typeof(CrystalDecisions.Shared.ExportOptions), "report.bmp")]
  public class CachedWyTorlerenReport : Component, ICachedReport
  {
    public CachedWyTorlerenReport()
    {
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool IsCacheable
    {
      get
      {
        return true;
      }
      // Assignments are ignored, so the getter returns true whatever a caller sets.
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
        // The library's default timeout constant is returned on every call, and the setter
        // discards assigned values.
        return CachedReportConstants.DEFAULT_TIMEOUT;
      }
      set
      {
      }
    }

    public virtual ReportDocument CreateReport()
    {
      CrystalDecisions.CrystalReports.Engine.ReportDocument rpt = new lordaNor.Forms.Torleren.WyTorlerenReport();
      // The new report takes this component's Site, so it sits in the same container or designer
      // host as the component.
      rpt.Site = this.Site;
      return rpt;
    }

    public virtual string GetCustomizedCacheKey(RequestContext request)
    {
      // Every request gets a null key, because the request argument is never read.
      string key = null;
      return key;
    }
  }


}
