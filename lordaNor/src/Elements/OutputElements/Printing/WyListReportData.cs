/*
 * Supplies the contents of a list report to a ListReport report object, which takes this instance
 * as its only data record and exports it to PDF through Crystal Reports. The time stamp column
 * comes from the samples of the first input element. Up to four value columns come from the first
 * four input elements, each column being one newline-separated string with one line per sample.
 * PrintToPdf asks for a file name, binds this object as the data source, exports and then opens
 * the resulting file.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using lordaNor.Elements.SamplerElements;
using lordaNor.Properties;

namespace lordaNor.Elements.OutputElements.Printing
{
	internal class WyListReportData
	{
		// constants:

		private const string PageHeaderLogo = "PageHeaderLogo";

		// private data members:

		private ListReport _listReport;
		private WyListReport _listReportElement;

		// public properties:

		public string ElementName { get { return _listReportElement.ElementName; } }

		public byte[] HeaderLogo
		{
			get
			{
				// The built-in resource logo is used unless the element's logo holder has an image
				// loaded.
				Image logo = Properties.Resources.reportLogo;
				if( _listReportElement.ReportLogo != null
					&& _listReportElement.ReportLogo.Image != null )
					logo = _listReportElement.ReportLogo.Image;

				return _listReport.SetImage( PageHeaderLogo, logo, 5 );
			}
		}

		public string Title_TimeStamp { get { return "Time Stamp"; } }

		public string Title_Column1 { get { return _listReportElement.InputElements.Count >= 1 ? _listReportElement.InputElements[0].ElementName : string.Empty; } }
		public string Title_Column2 { get { return _listReportElement.InputElements.Count >= 2 ? _listReportElement.InputElements[1].ElementName : string.Empty; } }
		public string Title_Column3 { get { return _listReportElement.InputElements.Count >= 3 ? _listReportElement.InputElements[2].ElementName : string.Empty; } }
		public string Title_Column4 { get { return _listReportElement.InputElements.Count >= 4 ? _listReportElement.InputElements[3].ElementName : string.Empty; } }

		public string Values_TimeStamps
		{
			get
			{
				if( _listReportElement.InputElements.Count == 0 )
					return string.Empty;

				// Each line holds the validity start time of one sample of the first input
				// element.
				WyTemporaryFile samples = _listReportElement.SamplerElement[_listReportElement.InputElements[0]];
				StringBuilder stringBuilder = new StringBuilder( samples.Count );
				for( int i = 0; i < samples.Count; i++ )
				{
					stringBuilder.AppendLine( samples[i].Validity.StartTime.ToString() );
				}

				return stringBuilder.ToString();
			}
		}

		public string Values_Column1 { get { return GetColumn( 0 ); } }
		public string Values_Column2 { get { return GetColumn( 1 ); } }
		public string Values_Column3 { get { return GetColumn( 2 ); } }
		public string Values_Column4 { get { return GetColumn( 3 ); } }

		private string GetColumn( int columnNumber )
		{
			// A column beyond the number of inputs comes back empty, so a report with fewer than
			// four inputs shows blank columns.
			if( !(_listReportElement.InputElements.Count > columnNumber) )
				return string.Empty;

			WyTemporaryFile samples = _listReportElement.SamplerElement[_listReportElement.InputElements[columnNumber]];
			StringBuilder stringBuilder = new StringBuilder( samples.Count );
			for( int i = 0; i < samples.Count; i++ )
			{
				// Values are formatted with the report's effective angle format, which is the
				// program preset unless the report sets its own.
				stringBuilder.AppendLine( _listReportElement.AngleFormatPreset.ToString( samples[i].Value, false ) );
			}

			return stringBuilder.ToString();
		}

		// constructors, destructor:

		public WyListReportData( WyListReport listReportElement )
		{
			_listReportElement = listReportElement;
			_listReport = new ListReport();
		}

		/// <summary>
		/// Returns true when the export succeeds or the user cancels the dialog, and false only
		/// when exporting or opening fails, after logging the error.
		/// </summary>
		public bool PrintToPdf()
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog
			{
				Filter = "Portable Document Format | *.pdf"
				,
				FileName = "List Report " + WyFilePath.CurrentUtcDateAndTime() + ".pdf"
			};
			if( saveFileDialog.ShowDialog() == DialogResult.OK )
			{
				try
				{
					_listReport.SetDataSource( new[] { this } );
					_listReport.ExportToDisk( CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, saveFileDialog.FileName );
					// The exported file is opened with its associated application only if it
					// exists on disk.
					if( System.IO.File.Exists( saveFileDialog.FileName ) )
					{
						System.Diagnostics.Process.Start( saveFileDialog.FileName);
					}
				}
				catch( Exception exc )
				{
					WyBus.WyDal.LogError(nameof(WyListReportData), "Error while printing List Report to pdf." );
					WyBus.WyDal.LogError(nameof(WyListReportData), exc.ToString());
					return false;
				}
			}
			return true;
		}
	}
}
