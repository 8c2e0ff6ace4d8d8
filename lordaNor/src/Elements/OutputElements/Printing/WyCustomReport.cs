/*
 * Defines a report output element whose body is an ordered list of custom pages, each holding
 * display elements. Loading builds one report per customReport node and fills its pages from the
 * customPage children. Saving writes the base attributes, every page and then the base footer
 * inside a customReport element. While printing, the base class calls PrintUserContent with a page
 * number, and the return value tells it whether another page follows. ConnectElements, DependsOn
 * and Clone reach each display element by going through the pages.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Xml;
using lordaNor.Elements.OutputElements.DisplayElements;
using lordaNor.Forms;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Forms.Editor.Editors;
using lordaNor.Forms.Editor.TypeConverter;
using lordaNor.Resources;
using lordaNor.WyBus;

namespace lordaNor.Elements.OutputElements.Printing
{
	[TypeConverter( typeof( WyPropertySorter ) )]
	internal class WyCustomReport : WyReportBase, IWyNoInput
	{
		// constants:

		private const string XmlNodeCustomReport = "customReport";

		// private data members:

		private LinkedList<WyCustomPage> _customPages = new LinkedList<WyCustomPage>();

		// public properties:

		[WyEditable]
		[WyPropertyOrder( 200 )]
		[WyCategory(nameof(EditorAttributes.Category_CustomReport))]
		[WyDisplayName(nameof(EditorAttributes.CustomReport_CustomPages_Name))]
		[WyDescription(nameof(EditorAttributes.CustomReport_CustomPages_Desc))]
		[Editor( typeof( WyCustomPagesListEditor ), typeof( UITypeEditor ) )]
		[TypeConverter( typeof( WyCustomPageCollectionTypeConverter ) )]
		public LinkedList<WyCustomPage> CustomPages
		{
			get { return _customPages; }
			set { _customPages = value; }
		}

		// constructors, destructor:

		public WyCustomReport( WyProgram program ) : base( program )
		{
			// The default name is the localized prefix followed by the number the program hands
			// out for this element type.
			ElementName = Strings.DefaultName_CustomReport + Program.GetNextItemNumber( typeof( WyCustomReport ) );
		}

		private WyCustomReport( WyProgram program, XmlNode customReportNode, DynamProjectFileVersion dypVersion ) : base( program, customReportNode, dypVersion )
		{
			foreach( WyCustomPage wyCustomPage in WyCustomPage.LoadFromXml( program, customReportNode, dypVersion ) )
			{
				CustomPages.AddLast( wyCustomPage );
			}
		}

		// public interfaces:

		public new static IEnumerable<IWyOutputElement> LoadFromXml(WyProgram program, XmlNode customReportsNode, DynamProjectFileVersion dypVersion)
		{
			List<IWyOutputElement> customReportList = new List<IWyOutputElement>();

			XmlNodeList nodeList = customReportsNode.SelectNodes( XmlNodeCustomReport );
			if( nodeList != null )
				foreach( XmlNode customReportNode in nodeList )
				{
					customReportList.Add( new WyCustomReport( program, customReportNode, dypVersion ) );
				}

			return customReportList;
		}

		public override string ElementTypeName => Strings.TypeName_CustomReport;

		/// <summary>
		/// The page number is taken as 1-based: page 1 is the first custom page and page 3 needs
		/// two steps along the list. A report with no pages prints nothing and reports no further
		/// pages; otherwise the result is true while a later page exists, so with three pages calls
		/// 1 and 2 return true and call 3 returns false.
		/// </summary>
		protected override bool PrintUserContent( Graphics g, RectangleF drawableRectangle, int pageNumber )
		{
			if( CustomPages.Count == 0 )
				return false;

			LinkedListNode<WyCustomPage> customPageNode = CustomPages.First;

			for( int i = 1; i < pageNumber; i++ )
			{
				customPageNode = customPageNode.Next;
			}

			WyCustomPage currentCustomPage = customPageNode.Value;

			// A page with printing disabled still counts as a page here; it just leaves the body
			// blank.
			if( currentCustomPage.PrintEnabled )
				foreach( IWyDisplayElement displayElemen in currentCustomPage.DisplayElements )
				{
					displayElemen.Print( g, drawableRectangle );				
				}

			return customPageNode.Next != null;
		}

		public override bool ConnectElements()
		{
			// The front page from the base class comes first, then each custom page, so every
			// display element on all pages is connected.
			foreach( WyCustomPage customPage in new WyCustomPage[] { FrontPage }.Concat( CustomPages ) )
				foreach( IWyDisplayElement displayElement in customPage.DisplayElements )
					displayElement.ConnectElements();
			return true;
		}

		/// <summary>
		/// True when the element is this report itself or when any display element on any custom
		/// page depends on it. Each element is checked before the next is tested, so the scan stops
		/// at the element after the first match.
		/// </summary>
		public override bool DependsOn( IWyDynamElement dynamElement )
		{
			bool difference = ( this == dynamElement );

			foreach( WyCustomPage customPage in _customPages )
			{	
				foreach( IWyDisplayElement displayElement in customPage.DisplayElements)
				{
					if( difference )
						return difference;
					difference |= displayElement.DependsOn( dynamElement );
				}
			}

			return difference;
		}

		/// <summary>
		/// Save this object to an Xml node
		/// </summary>
		/// <param name="xmlTextWriter">The node where to save the data</param>
		public override void SaveToXml( XmlTextWriter xmlTextWriter )
		{
			xmlTextWriter.WriteStartElement( XmlNodeCustomReport );

			// Base attributes go first because no attribute can be written once the first page
			// element has started.
			SaveXmlAttributes( xmlTextWriter );

			foreach( WyCustomPage customPage in CustomPages )
			{
				customPage.SaveToXml( xmlTextWriter );
			}

			SaveXmlFooter( xmlTextWriter );

			xmlTextWriter.WriteEndElement();
		}

		public override string Topic => "CustomReport.htm";

		public override object Clone()
		{
			// Report settings are assigned as they are, while each page is copied through
			// WyCustomPage.Clone and not shared with the original.
			WyCustomReport clonedCustomReport = new WyCustomReport( Program )
			{ ElementName = ElementName + Strings.Program_Cloned_Postfix
			, IsEnabled = IsEnabled
			, DocumentName = DocumentName
			, ReportLogo = ReportLogo
			, ShowHelpLines = ShowHelpLines
			, ShowPreview = ShowPreview
			, TitleFont = TitleFont
			};

			foreach( WyCustomPage customPage in CustomPages )
			{
				clonedCustomReport.CustomPages.AddLast( customPage.Clone() );
			}

			return clonedCustomReport;
		}

		/// <summary>
		/// Only custom pages count here; a report with just its front page reports no pages.
		/// </summary>
		protected override bool HasPages()
		{
			return CustomPages.Count > 0;
		}
	}
}
