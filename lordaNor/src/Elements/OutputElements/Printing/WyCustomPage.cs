/*
 * Models one printable page of a custom report as an ordered linked list of display elements
 * (numeric, bar graph, text label, image). The page loads from and saves to project XML, prints
 * itself and copies itself. LoadFromXml builds one page per customPage child node. The protected
 * XML constructor reads the title and print flag, then asks each display type's loader in turn to
 * claim every child node. Print draws the list from its last node back to the first.
 * WyCustomPagePreviewPrinter wraps a page in a PrintDocument so PrintPreview can send it to a
 * printer picked in a dialog.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Xml;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements.DisplayElements;
using lordaNor.Forms;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Forms.Editor.Editors;
using lordaNor.Resources;
using lordaNor.WyBus;

#endregion

namespace lordaNor.Elements.OutputElements.Printing
{
	[Editor( typeof( WyCustomPageEditor ), typeof( UITypeEditor ) )]
	internal class WyCustomPage : IWyDisplayElementParent
	{
		// constants:
		
		private const string XmlNodeCustomPage = "customPage";

		private const string XmlAttrTitle = "title";
		private const string XmlAttrPrintEnabled = "printEnabled";

		// private data members:

		private bool _printEnabled = true;

		// public properties:

		[WyEditable]
		[WyCategory(nameof(EditorAttributes.Category_CustomPage))]
		[WyDisplayName(nameof(EditorAttributes.CustomPage_Title_Name))]
		[WyDescription(nameof(EditorAttributes.CustomPage_Title_Desc))]
		public string Title { get; set; }

		[WyEditable]
		[WyCategory(nameof(EditorAttributes.Category_CustomPage))]
		[WyDisplayName(nameof(EditorAttributes.CustomPage_PrintEnabled_Name))]
		[WyDescription(nameof(EditorAttributes.CustomPage_PrintEnabled_Desc))]
		public bool PrintEnabled
		{
			get { return _printEnabled; }
			set { _printEnabled = value; }
		}

		// constructors, destructor:

		public WyCustomPage( WyProgram program )
		{
			Program = program;
			Title = "";
			PrintEnabled = true;
			DisplayElements = new LinkedList<IWyDisplayElement>();
		}

		protected WyCustomPage( WyProgram program, XmlNode customPageNode, DynamProjectFileVersion dypVersion )
		{
			Program = program;
			// A page saved without a title attribute loads as "noname", and one without
			// printEnabled loads as printable.
			Title = WyConst.GetXmlAttribute( customPageNode, XmlAttrTitle, "noname" );
			WyConst.ParseXmlAttribute( out _printEnabled, customPageNode, XmlAttrPrintEnabled, true );

			DisplayElements = new LinkedList<IWyDisplayElement>();

			// Load Display Elements
			foreach( XmlNode displayNode in customPageNode.ChildNodes )
			{
				// Each loader returns null for a node it does not recognise, so the ?? chain tries
				// numeric, bar graph, text label and image in that order and the first match wins;
				// a node none of them accepts is logged and skipped instead of stopping the load.
				IWyDisplayElement displayElement =
					WyNumericDisplay.LoadFromXml( this, displayNode, dypVersion )
					?? WyBarGraphDisplay.LoadFromXml( this, displayNode, dypVersion )
					?? WyTextLabel.LoadFromXml( this, displayNode, dypVersion )
					?? WyImage.LoadFromXml( this, displayNode, dypVersion );
				if( displayElement != null )
					DisplayElements.AddLast( displayElement );
				else
					WyDal.LogError( nameof( WyCustomWindow ), "Error loading custom window item " + displayNode.Name );
			}
		}

		// public interfaces:

		public static IEnumerable<WyCustomPage> LoadFromXml( WyProgram program, XmlNode customPageNodes, DynamProjectFileVersion dypVersion )
		{
			LinkedList<WyCustomPage> customPageList = new LinkedList<WyCustomPage>();

			// Only direct child elements named customPage are selected, so the pages come back in
			// document order.
			XmlNodeList nodeList = customPageNodes.SelectNodes( XmlNodeCustomPage );
			foreach( XmlNode customPageNode in nodeList )
			{
				customPageList.AddLast( new WyCustomPage( program, customPageNode, dypVersion ) );
			}

			return customPageList;
		}

		public void Print( Graphics g, RectangleF drawableArea, int pageNumber )
		{
			// A page with printing disabled draws nothing at all.
			if( !PrintEnabled )
				return;

			// Walks from the tail to the head, so the first element in the list is drawn last,
			// after every element that follows it in the list.
			for( LinkedListNode<IWyDisplayElement> nodePtr = DisplayElements.Last
			   ; nodePtr != null
			   ; nodePtr = nodePtr.Previous
			   )
			{
				nodePtr.Value.Print( g, drawableArea );
			}
		}

		public override string ToString()
		{
			return Title;
		}

		public WyProgram Program { get; private set; }
	
		[WyEditable]
		[WyCategory(nameof(EditorAttributes.Category_CustomPage))]
		[WyDisplayName(nameof(EditorAttributes.CustomPage_CustomItems_Name))]
		[WyDescription(nameof(EditorAttributes.CustomPage_CustomItems_Desc))]
		[Editor( typeof( WyCustomPageEditor ), typeof( UITypeEditor ) )]
		public LinkedList<IWyDisplayElement> DisplayElements { get; set; }

		/// <summary>
		/// Returns the extent measured from the page origin, not from the leftmost element: an
		/// element at (10,20) sized 30x40 and one at (50,5) sized 10x10 give width max(40,60)=60
		/// and height max(60,15)=60, so 60x60; an empty page gives 0x0.
		/// </summary>
		public Size GetTotalItemSize()
		{
			int width = 0;
			int height = 0;

			foreach( IWyDisplayElement displayElement in DisplayElements )
			{
				width = Math.Max( width, displayElement.DisplayElementLocation.X + displayElement.DisplayElementSize.Width );
				height = Math.Max( height, displayElement.DisplayElementLocation.Y + displayElement.DisplayElementSize.Height );
			}

			return new Size( width, height );
		}

		public void PrintPreview()
		{
			// The progress box is shown before the print dialog and closed whether or not the user
			// confirms; a cancelled dialog skips printing.
			PrintingInProgressMessageBox messageBox = new PrintingInProgressMessageBox();
			messageBox.Show();

			WyCustomPagePreviewPrinter printPreview = new WyCustomPagePreviewPrinter( this );
			if( printPreview.SetupPage() )
			{
				printPreview.Print();
			}

			messageBox.Close();
		}

		public WyCustomPage Clone()
		{
			// The copy shares the Program reference and starts with an empty element list.
			WyCustomPage clonedPage = new WyCustomPage( this.Program )
			{ PrintEnabled = this.PrintEnabled
			, Title = this.Title
			};

			foreach( IWyDisplayElement displayElement in this.DisplayElements )
			{
				// Each element is cloned with the new page passed in as its parent.
				displayElement.Clone( clonedPage );
			}

			return clonedPage;
		}

		/// <summary>
		/// Virtual so that WyFrontPage can write the same content under a different element name.
		/// </summary>
		public virtual void SaveToXml( XmlTextWriter xmlWriter )
		{
			xmlWriter.WriteStartElement( XmlNodeCustomPage );
			SaveXmlContent( xmlWriter );
			xmlWriter.WriteEndElement();
		}

		// protected interfaces:

		protected void SaveXmlContent( XmlTextWriter xmlTextWriter )
		{
			// Attributes are written before the child elements because XmlTextWriter accepts
			// attributes only directly after the start tag.
			WyConst.WriteXmlAttribute( xmlTextWriter, XmlAttrTitle, Title );
			WyConst.WriteXmlAttribute( xmlTextWriter, XmlAttrPrintEnabled, PrintEnabled );

			foreach( IWyDisplayElement displayElement in DisplayElements )
				displayElement.SaveToXml( xmlTextWriter );
		}
	}

	#region WyCustomPagePreview class

	/// <summary>
	/// Prints one WyCustomPage through the standard PrintDocument pipeline; SetupPage picks the
	/// printer first, then Print starts the job.
	/// </summary>
	class WyCustomPagePreviewPrinter : PrintDocument
	{
		public WyCustomPage CustomPage { get; private set; }

		public WyCustomPagePreviewPrinter( WyCustomPage customPage )
		{
			CustomPage = customPage;
		}

		public bool SetupPage()
		{
			System.Windows.Forms.PrintDialog dlgPrintSetup = new System.Windows.Forms.PrintDialog()
			{
				Document = this,
				UseEXDialog = true
			};
			// True only when the user confirms; because this document is the dialog's Document,
			// the chosen printer settings are applied to it.
			return dlgPrintSetup.ShowDialog() == System.Windows.Forms.DialogResult.OK;
		}

		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			base.OnPrintPage( e );

			// The graphics unit is switched to millimetres before the page draws itself into the
			// full page bounds.
			e.Graphics.PageUnit = GraphicsUnit.Millimeter;
			CustomPage.Print(e.Graphics, e.PageBounds, 0);
			// The whole custom page fits on one sheet, so the job always ends after this call.
			e.HasMorePages = false;
		}
	}
	#endregion
}
