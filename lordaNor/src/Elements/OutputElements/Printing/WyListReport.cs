/*
 * Implements a report output element that exports the values its sampler collected for its input
 * elements to PDF through WyListReportData when it stops. Before a run, PrepareStart checks that a
 * sampler exists and is enabled and that the inputs are sampled, letting the user decide on each
 * problem through a message. The element also carries a report logo path and an optional angle
 * format that falls back to the program's preset. Both are saved as listReport attributes
 * alongside the base element data.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements.DisplayElements;
using lordaNor.Forms;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Resources;
using lordaNor.WyBus;

namespace lordaNor.Elements.OutputElements.Printing
{
	internal class WyListReport : WyOutputElementBase_MultiInputElementContainer, IWyAngleFormatProvider
	{
		// constants:

		private const string XmlAttrReportLogo = "reportLogo";

		protected const string DefaultReportLogo = "[reportLogo]"; // this means: take the image from the program

		private const string XmlNodeListReport = "listReport";

		private const float ListStartOffset = 5;

		// private data members:

		private WyGraphPage _graphPage;
		private WyImage.ImageHolder _reportLogo = new WyImage.ImageHolder();
		protected WyDynamAngleFormatPreset _angleFormatPreset;

		// public properties:

		public WyGraphPage GraphPage
		{
			get { return _graphPage; }
			set { _graphPage = value; }
		}

		[WyEditable]
		[WyPropertyOrder( 300 )]
		[WyCategory(nameof(EditorAttributes.Category_Report))]
		[WyDisplayName(nameof(EditorAttributes.ReportBase_ReportLogo_Name))]
		[WyDescription(nameof(EditorAttributes.ReportBase_ReportLogo_Desc))]
		public WyImage.ImageHolder ReportLogo
		{
			get { return _reportLogo; }
			set { _reportLogo = value; }
		}

		// constructors, destructor:

		public WyListReport( WyProgram program ) : base( program )
		{
			ElementName = Strings.DefaultName_ListReport + Program.GetNextItemNumber( typeof( WyListReport ) );
			_graphPage = new WyGraphPage( program );
			ReportLogo.Path = DefaultReportLogo;
		}

		public WyListReport( WyProgram program, XmlNode listReportNode, DynamProjectFileVersion dypVersion ) : base( program, listReportNode, dypVersion )
		{
			WyAngleFormat.LoadAngleFormatPresetAttribute( listReportNode, out _angleFormatPreset );
			// A missing reportLogo attribute yields the placeholder path, the same value a new
			// report gets.
			ReportLogo.Path = WyConst.GetXmlAttribute( listReportNode, XmlAttrReportLogo, DefaultReportLogo );
			// The graph page is not stored in XML, so a loaded report gets a fresh empty one.
			_graphPage = new WyGraphPage( program );
		}

		// public interfaces:

		public static new IEnumerable<IWyOutputElement> LoadFromXml(WyProgram program, XmlNode outputElementsNode, DynamProjectFileVersion dypVersion)
		{
			List<IWyOutputElement> listReportList = new List<IWyOutputElement>();

			XmlNodeList nodeList = outputElementsNode.SelectNodes( XmlNodeListReport );
			if( nodeList != null )
				foreach( XmlNode listReportNode in nodeList )
				{
					listReportList.Add( new WyListReport( program, listReportNode, dypVersion ) );
				}

			return listReportList;
		}

		public override void Stop()
		{
			// A disabled report exports nothing. An exception during export is logged and
			// swallowed so stopping goes on, and the progress box is closed in both cases.
			if( IsEnabled )
			{
				PrintingInProgressMessageBox messageBox = new PrintingInProgressMessageBox();
				messageBox.Show();

				try
				{
                    WyListReportData listReport = new WyListReportData(this);
					listReport.PrintToPdf();
				}
				catch( System.Exception exc )
				{
					WyBus.WyDal.LogError( nameof( WyListReport ), "Exception while printing in Stop(): " + exc.Message );
				}

				messageBox.Close();
			}
		}

		public override string ElementTypeName => Strings.TypeName_ListReport;

		/// <summary>
		/// Returns false to block the start. A disabled sampler blocks outright; a missing sampler,
		/// an empty input list or an input the sampler does not record each shows a message, and
		/// the start continues only if that call returns true. The per-input check runs only when a
		/// sampler exists. A NullReferenceException during the checks is logged and treated as a
		/// failed check.
		/// </summary>
		public override bool PrepareStart()
		{
			try
			{
				if( SamplerElement != null && !SamplerElement.IsEnabled )
					return false;
				if( SamplerElement == null && !WyConst.ShowSamplerMissingMessage( this ) )
					return false;

				if( InputElements.Count == 0 && !WyConst.ShowInputElementMissingMessage( this ) )
					return false;

				foreach( IWyInputElement inputElement in InputElements )
				{
					if( SamplerElement != null && !SamplerElement.InputElements.Contains( inputElement ) && !WyConst.ShowInputElementNotSampledMessage( this, inputElement ) )
					{
						return false;
					}
				}
				return true;
			}
			catch( System.NullReferenceException exc )
			{
				WyDal.LogError( nameof( WyListReport ), exc.ToString() );
				return false;
			}
		}

		public override void ExecuteCycle( System.DateTime cycleTime )
		{
		}

		private static readonly Brush FontBrush = new SolidBrush( Color.Black );

		public override void SaveToXml( XmlTextWriter xmlTextWriter )
		{
			xmlTextWriter.WriteStartElement( XmlNodeListReport );

			SaveXmlAttributes( xmlTextWriter );

			WyAngleFormat.SaveAngleFormatPresetAttribute( xmlTextWriter, _angleFormatPreset );
			WyConst.WriteXmlAttribute( xmlTextWriter, XmlAttrReportLogo, ReportLogo.Path );

			base.SaveXmlElements( xmlTextWriter );
			xmlTextWriter.WriteEndElement();
		}

		/// <summary>
		/// the topic name in the help file of this element type
		/// </summary>
		public override string Topic => "ListReport.htm";

		public override object Clone()
		{
			// The angle format is copied from the field, not the property, so a report using the
			// program default stays on the default in the copy.
			WyListReport clonedListReport = new WyListReport( Program )
			{ ElementName = ElementName + Strings.Program_Cloned_Postfix
			, AngleFormatPreset = _angleFormatPreset
			, IsEnabled = IsEnabled
			, ReportLogo = ReportLogo
			, SamplerElement = SamplerElement
			};
			// A new list holds the same input elements, so adding or removing inputs on the clone
			// leaves the original's list unchanged.
			clonedListReport.InputElements = new List<IWyInputElement>( InputElements ); // copy references

			return clonedListReport;
		}

		#region IWyAngleFormatProvider Implementation

		[WyEditable]
		[WyPropertyOrder( 310 )]
		[WyCategory(nameof(EditorAttributes.Category_Report))]
		[WyDisplayName(nameof(EditorAttributes.Common_AngleFormat_Name))]
		[WyDescription(nameof(EditorAttributes.Label_AngleFormat_Desc))]
		public WyDynamAngleFormatPreset AngleFormatPreset
		{
			// A null field means no report-specific format, so the program-wide preset is returned
			// instead.
			get { return _angleFormatPreset ?? Program.AngleFormatPreset; }
			set { _angleFormatPreset = value; }
		}

		public bool UsesDefaultAngleFormat
		{
			get { return _angleFormatPreset == null; }
			// Setting true clears any report-specific format; setting false does nothing, since a
			// specific format is chosen through AngleFormatPreset.
			set { if( value ) _angleFormatPreset = null; }
		}

		#endregion
	}
}
