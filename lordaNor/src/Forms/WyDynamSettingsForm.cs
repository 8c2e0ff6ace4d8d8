/*
 * Edits the application settings: language, time zone of shown times, the default temperature
 * unit and the address range of the device search. OK stores them and returns OK; the caller then restarts the main window, so
 * the language applies to every screen.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Calsaria.Support.Units;
using lordaNor.Resources;

namespace lordaNor.Forms
{
    internal class WyDynamSettingsForm : WyFormBase
    {
        /// <summary>
        /// This value picks which application name heads the window title in OnLoad.
        /// </summary>
        private readonly ApplicationType _applicationType;

        private TableLayoutPanel tableLayoutPanel;
        private Label lblLanguage;
        private ComboBox cbLanguage;
        private Label lblTimeZone;
        private ComboBox cbTimeZone;
        private Label lblTemperatureUnit;
        private ComboBox cbTemperatureUnit;
        private Label lblSearchRange;
        private FlowLayoutPanel panelSearchRange;
        private NumericUpDown nudSearchRangeFrom;
        private Label lblSearchRangeTo;
        private NumericUpDown nudSearchRangeTo;
        private FlowLayoutPanel panelButtons;
        private Button btnOk;
        private Button btnCancel;

        public WyDynamSettingsForm(ApplicationType applicationType)
        {
            _applicationType = applicationType;
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Text = (_applicationType == ApplicationType.CalsariaChart
                        ? Strings.ApplicationName_calsariaCHART
                        : Strings.ApplicationName_lordaNor) + " - Settings";

            // the culture the process started with, then every language the application has
            // resources for
            cbLanguage.Items.Add(new LanguageItem(Program.DefaultCulture ?? CultureInfo.CurrentCulture, Strings.Settings_Language_Default));
            // English is listed without checking for a resources directory, unlike the languages
            // found in the loop below.
            cbLanguage.Items.Add(new LanguageItem(CultureInfo.GetCultureInfo("en"), null));
            // Each subdirectory of the application directory that holds the satellite assembly
            // adds one entry; for example, a "de" directory containing lordaNor.resources.dll adds
            // German.
            foreach (string directory in Directory.GetDirectories(AppDomain.CurrentDomain.BaseDirectory))
            {
                if (!File.Exists(Path.Combine(directory, "lordaNor.resources.dll"))) continue;
                try
                {
                    // A directory whose name is not a culture name throws CultureNotFoundException
                    // and is skipped without an entry.
                    cbLanguage.Items.Add(new LanguageItem(CultureInfo.GetCultureInfo(Path.GetFileName(directory)), null));
                }
                catch (CultureNotFoundException)
                {
                }
            }
            // Entry 0, the process culture, stays selected unless a later entry equals the
            // preferred culture. The loop starts at 1 so that an explicit language wins over the
            // default entry, and if several entries match, the last one wins.
            cbLanguage.SelectedIndex = 0;
            for (int i = 1; i < cbLanguage.Items.Count; i++)
            {
                if (((LanguageItem)cbLanguage.Items[i]).Culture.Equals(WyDynamSettings.PreferedCultureInfo))
                    cbLanguage.SelectedIndex = i;
            }

            foreach (WyTimeZone timeZone in Enum.GetValues(typeof(WyTimeZone)))
            {
                // Items.Add returns the new item's index, so the stored time zone can be selected
                // while the list is being filled.
                int index = cbTimeZone.Items.Add(new WyTimeZoneListHelper(timeZone));
                if (timeZone == WyDynamSettings.TimeZone)
                    cbTimeZone.SelectedIndex = index;
            }

            foreach (TemperatureUnit temperatureUnit in Enum.GetValues(typeof(TemperatureUnit)))
            {
                int index = cbTemperatureUnit.Items.Add(temperatureUnit);
                if (temperatureUnit == WyDynamSettings.DefaultTemperatureFormat.TemperatureUnit)
                    cbTemperatureUnit.SelectedIndex = index;
            }

            // Both controls accept only 1 to 255, the Minimum and Maximum set in
            // InitializeComponent.
            nudSearchRangeFrom.Value = WyDynamSettings.SearchRangeFrom;
            nudSearchRangeTo.Value = WyDynamSettings.SearchRangeTo;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // These casts depend on OnLoad having filled each combo box with items of exactly
            // these types.
            WyDynamSettings.PreferedCultureInfo = ((LanguageItem)cbLanguage.SelectedItem).Culture;
            WyDynamSettings.TimeZone = ((WyTimeZoneListHelper)cbTimeZone.SelectedItem).TimeZone;
            WyDynamSettings.DefaultTemperatureFormat.TemperatureUnit = (TemperatureUnit)cbTemperatureUnit.SelectedItem;
            // The byte casts stay in range because Minimum and Maximum limit both values to 1 to
            // 255.
            WyDynamSettings.SearchRangeFrom = (byte)nudSearchRangeFrom.Value;
            WyDynamSettings.SearchRangeTo = (byte)nudSearchRangeTo.Value;
            // Save runs only after every field has been assigned, so all the new values are stored
            // together.
            WyDynamSettings.Save();

            // Setting DialogResult closes the modal form with OK. The Cancel button closes it
            // through its own DialogResult, skipping this handler and Save.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Pairs a culture with an optional label; the combo box shows whatever ToString returns.
        /// </summary>
        private class LanguageItem
        {
            private readonly string _text;

            public CultureInfo Culture { get; private set; }

            public LanguageItem(CultureInfo culture, string text)
            {
                Culture = culture;
                _text = text;
            }

            public override string ToString()
            {
                // For example, label text T with culture "de" shows "T (Deutsch)", and with no
                // label it shows just "Deutsch".
                return _text != null ? $"{_text} ({Culture.NativeName})" : Culture.NativeName;
            }
        }

        /// <summary>
        /// In the two-column table, the labels size to their text and the inputs fill the rest. The
        /// buttons panel flows right to left, and Cancel is added first, so Cancel sits at the far
        /// right with OK to its left.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.lblLanguage = new System.Windows.Forms.Label();
            this.cbLanguage = new System.Windows.Forms.ComboBox();
            this.lblTimeZone = new System.Windows.Forms.Label();
            this.cbTimeZone = new System.Windows.Forms.ComboBox();
            this.lblTemperatureUnit = new System.Windows.Forms.Label();
            this.cbTemperatureUnit = new System.Windows.Forms.ComboBox();
            this.lblSearchRange = new System.Windows.Forms.Label();
            this.panelSearchRange = new System.Windows.Forms.FlowLayoutPanel();
            this.nudSearchRangeFrom = new System.Windows.Forms.NumericUpDown();
            this.lblSearchRangeTo = new System.Windows.Forms.Label();
            this.nudSearchRangeTo = new System.Windows.Forms.NumericUpDown();
            this.panelButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudSearchRangeFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSearchRangeTo)).BeginInit();
            this.tableLayoutPanel.SuspendLayout();
            this.panelSearchRange.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.lblLanguage, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.cbLanguage, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.lblTimeZone, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.cbTimeZone, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.lblTemperatureUnit, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.cbTemperatureUnit, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.lblSearchRange, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.panelSearchRange, 1, 3);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.Padding = new System.Windows.Forms.Padding(6);
            this.tableLayoutPanel.RowCount = 4;
            // 
            // lblLanguage
            // 
            this.lblLanguage.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblLanguage.AutoSize = true;
            this.lblLanguage.Name = "lblLanguage";
            this.lblLanguage.Text = "Language:";
            // 
            // cbLanguage
            // 
            this.cbLanguage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLanguage.Name = "cbLanguage";
            this.cbLanguage.TabIndex = 0;
            // 
            // lblTimeZone
            // 
            this.lblTimeZone.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblTimeZone.AutoSize = true;
            this.lblTimeZone.Name = "lblTimeZone";
            this.lblTimeZone.Text = "Time zone:";
            // 
            // cbTimeZone
            // 
            this.cbTimeZone.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbTimeZone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTimeZone.Name = "cbTimeZone";
            this.cbTimeZone.TabIndex = 1;
            // 
            // lblTemperatureUnit
            // 
            this.lblTemperatureUnit.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblTemperatureUnit.AutoSize = true;
            this.lblTemperatureUnit.Name = "lblTemperatureUnit";
            this.lblTemperatureUnit.Text = "Temperature unit:";
            // 
            // cbTemperatureUnit
            // 
            this.cbTemperatureUnit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbTemperatureUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTemperatureUnit.Name = "cbTemperatureUnit";
            this.cbTemperatureUnit.TabIndex = 2;
            // 
            // lblSearchRange
            // 
            this.lblSearchRange.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblSearchRange.AutoSize = true;
            this.lblSearchRange.Name = "lblSearchRange";
            this.lblSearchRange.Text = "Device search from:";
            // 
            // panelSearchRange
            // 
            this.panelSearchRange.AutoSize = true;
            this.panelSearchRange.Controls.Add(this.nudSearchRangeFrom);
            this.panelSearchRange.Controls.Add(this.lblSearchRangeTo);
            this.panelSearchRange.Controls.Add(this.nudSearchRangeTo);
            this.panelSearchRange.Name = "panelSearchRange";
            // 
            // nudSearchRangeFrom
            // 
            this.nudSearchRangeFrom.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nudSearchRangeFrom.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudSearchRangeFrom.Name = "nudSearchRangeFrom";
            this.nudSearchRangeFrom.Size = new System.Drawing.Size(60, 20);
            this.nudSearchRangeFrom.TabIndex = 3;
            this.nudSearchRangeFrom.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // lblSearchRangeTo
            // 
            this.lblSearchRangeTo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblSearchRangeTo.AutoSize = true;
            this.lblSearchRangeTo.Name = "lblSearchRangeTo";
            this.lblSearchRangeTo.Text = "to";
            // 
            // nudSearchRangeTo
            // 
            this.nudSearchRangeTo.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nudSearchRangeTo.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudSearchRangeTo.Name = "nudSearchRangeTo";
            this.nudSearchRangeTo.Size = new System.Drawing.Size(60, 20);
            this.nudSearchRangeTo.TabIndex = 4;
            this.nudSearchRangeTo.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // panelButtons
            // 
            this.panelButtons.AutoSize = true;
            this.panelButtons.Controls.Add(this.btnCancel);
            this.panelButtons.Controls.Add(this.btnOk);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.panelButtons.Name = "panelButtons";
            // 
            // btnOk
            // 
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 5;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // WyDynamSettingsForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(380, 180);
            this.Controls.Add(this.tableLayoutPanel);
            this.Controls.Add(this.panelButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WyDynamSettingsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.nudSearchRangeFrom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSearchRangeTo)).EndInit();
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.panelSearchRange.ResumeLayout(false);
            this.panelSearchRange.PerformLayout();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
