/*
 * Defines the report's front page, a custom page stored under its own frontPage element instead of
 * customPage. A new front page starts with four placeholder text labels, with the first enlarged
 * to 48 points as a title. A loaded front page reads the frontPage child of the given node through
 * the base constructor.
 */
using System.Drawing;
using System.Xml;
using lordaNor.Elements.OutputElements.DisplayElements;

namespace lordaNor.Elements.OutputElements.Printing
{
	internal class WyFrontPage : WyCustomPage
	{
		// constants:

		private const string XmlNodeFrontPage = "frontPage";

		public WyFrontPage( WyProgram program )
			: base( program )
		{

			Title = "Front Page";

			#region Controls
			WyTextLabel label1 = new WyTextLabel( this );
			label1.LabelString = "Title";
			label1.DisplayElementLocation = new Point( 128, 70 );

			WyTextLabel label2 = new WyTextLabel( this );
			label2.LabelString = "Company: .....";
			label2.DisplayElementLocation = new Point( 24, 160 );

			WyTextLabel label3 = new WyTextLabel( this );
			label3.LabelString = "Date: [Date]";
			label3.DisplayElementLocation = new Point( 72, 192 );

			WyTextLabel label4 = new WyTextLabel( this );
			label4.LabelString = "Object: .....";
			label4.DisplayElementLocation = new Point( 56, 224 );

			#region Set FontSizes
			label1.LabelFont = new Font( label1.LabelFont.FontFamily, 48);
			#endregion
			#endregion
		}

		/// <summary>
		/// The node passed in is the parent; its frontPage child is selected here before the base
		/// constructor reads it.
		/// </summary>
		internal WyFrontPage( WyProgram program, XmlNode frontPageNode, DynamProjectFileVersion dypVersion )
			: base( program, frontPageNode.SelectSingleNode( XmlNodeFrontPage ), dypVersion )
		{
		}

		#region PublicFunctions

		public void InitialiseFrontPage()
		{
		}


		#endregion

		public override void SaveToXml( XmlTextWriter xmlWriter )
		{
			xmlWriter.WriteStartElement( XmlNodeFrontPage );
			SaveXmlContent( xmlWriter );
			xmlWriter.WriteEndElement();
		}
	}
}
