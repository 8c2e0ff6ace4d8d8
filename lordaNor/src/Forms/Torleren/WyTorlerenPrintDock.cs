/*
 * Shows the report data's header fields as a two-column table of labelled text boxes and writes
 * them back on request. The constructor builds the rows, taking every label except the title's
 * from the report data, and then loads the current values. SaveToReportData copies the boxes into
 * the same object and saves it as XML, so the values come back the next time the control is built.
 */
using System.Windows.Forms;

namespace lordaNor.Forms.Torleren
{
    /// <summary>
    /// edits the header of a TorleRen report (title, vessel, date, weather, sensors, comments),
    /// which heads the printout, the PDF and the CSV file
    /// </summary>
    internal class WyTorlerenPrintDock : UserControl
    {
        private readonly WyTorlerenReportData _reportData;

        private TableLayoutPanel tableLayoutPanel;
        private TextBox tbTitle;
        private TextBox tbVessel;
        private TextBox tbDate;
        private TextBox tbWeather;
        private TextBox tbSensors;
        private TextBox tbComments;

        public WyTorlerenPrintDock(WyTorlerenReportData reportData)
        {
            // Set before InitializeComponent, because that method reads the row labels from it.
            _reportData = reportData;
            InitializeComponent();
            LoadFromReportData();
        }

        public void LoadFromReportData()
        {
            tbTitle.Text = _reportData.Title;
            tbVessel.Text = _reportData.Vessel;
            tbDate.Text = _reportData.Date;
            tbWeather.Text = _reportData.Weather;
            tbSensors.Text = _reportData.Sensors;
            tbComments.Text = _reportData.Comments;
        }

        /// <summary>
        /// writes the entered header into the report data and keeps it for the next report
        /// </summary>
        public void SaveToReportData()
        {
            _reportData.Title = tbTitle.Text;
            _reportData.Vessel = tbVessel.Text;
            _reportData.Date = tbDate.Text;
            _reportData.Weather = tbWeather.Text;
            _reportData.Sensors = tbSensors.Text;
            _reportData.Comments = tbComments.Text;
            // Saves to the fixed XmlFilePath on every call; the dialog calls this only for OK or
            // PDF.
            _reportData.SaveXml(WyTorlerenReportData.XmlFilePath);
        }

        /// <summary>
        /// The auto-sized column 0 holds the label, and the box fills the stretching column 1. A
        /// multiline box is 80 px high and has a vertical scroll bar.
        /// </summary>
        private TextBox AddRow(string label, int row, bool multiline)
        {
            tableLayoutPanel.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left | AnchorStyles.Top, Margin = new Padding(3, 6, 3, 3) }, 0, row);
            var textBox = new TextBox { Dock = DockStyle.Fill, Multiline = multiline };
            if (multiline)
            {
                textBox.ScrollBars = ScrollBars.Vertical;
                textBox.Height = 80;
            }
            tableLayoutPanel.Controls.Add(textBox, 1, row);
            return textBox;
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 6;
            this.tbTitle = AddRow("Title", 0, false);
            this.tbVessel = AddRow(_reportData.Title_Vessel, 1, false);
            this.tbDate = AddRow(_reportData.Title_Date, 2, false);
            this.tbWeather = AddRow(_reportData.Title_Weather, 3, false);
            this.tbSensors = AddRow(_reportData.Title_Sensors, 4, false);
            this.tbComments = AddRow(_reportData.Title_Comments, 5, true);
            // 
            // WyTorlerenPrintDock
            // 
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "WyTorlerenPrintDock";
            this.Size = new System.Drawing.Size(420, 260);
            this.ResumeLayout(false);
        }
    }
}
