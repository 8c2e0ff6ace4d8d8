/*
 * Typed wrapper over the Crystal report embedded as ListReport.rpt. It names the resource to load
 * and exposes the report definition's eight sections by fixed position, each hidden from the
 * designer and from serialization.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Text;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;
using CrystalDecisions.Shared;
using lordaNor.Resources;

namespace lordaNor.Elements.OutputElements.Printing;

public class ListReport : ReportClass
{
	/// <summary>
	/// The setters of these three overridden properties ignore their values, so an instance always
	/// reports the same resource names and generator flag.
	/// </summary>
	public override string ResourceName
	{
		get
		{
			return "ListReport.rpt";
		}
		set
		{
		}
	}

	public override bool NewGenerator
	{
		get
		{
			return true;
		}
		set
		{
		}
	}

	public override string FullResourceName
	{
		get
		{
			// Name used to locate the embedded report, so it has to match the resource's manifest
			// name, namespace included.
			return "lordaNor.Elements.OutputElements.Printing.ListReport.rpt";
		}
		set
		{
		}
	}

	/// <summary>
	/// Each section property reads ReportDefinition.Sections by index, 0 through 7, in the order
	/// stored in the .rpt. If sections are added, removed or reordered in the report file, these
	/// properties return different sections than their names suggest.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Section Header => base.ReportDefinition.Sections[0];

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Section Section2 => base.ReportDefinition.Sections[1];

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Section PageHeaderSection2 => base.ReportDefinition.Sections[2];

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Section Title => base.ReportDefinition.Sections[3];

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Section DetailSection3 => base.ReportDefinition.Sections[4];

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Section List => base.ReportDefinition.Sections[5];

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Section Section4 => base.ReportDefinition.Sections[6];

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Section Section5 => base.ReportDefinition.Sections[7];
}
