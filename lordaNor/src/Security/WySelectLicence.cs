/*
 * Shows which copy protection is active, together with its status, feature list and end date. The
 * constructor builds a WyLicence to refresh the static licence state, then picks a protection: bus
 * licences first, then the dongle, otherwise None. It writes the chosen name into
 * lblProtectionType, and that label text is all GetCurrentCopyProtection reads back after OK. The
 * Refresh button repeats detection and rechecks the remembered licence object. One SetInfoFields
 * overload fills the fields from a LicenceBase; the parameterless one fills them from the bus
 * licences.
 */
using System;
using System.Security;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using lordaNor.Forms;
using lordaNor.Resources;
using Calsaria.Support.Licence;
using Calsaria.WyBus;

namespace lordaNor.Security {
    class WySelectLicence : WyFormBase
    {
        public enum ProgramType
        {
            LordaNor = 0,
            CalsariaChart = 1
        }

        // global information about the copy protection type, that has been checked
        //  great, because Dinkey Dongles lags in time of usage!
        private LicenceBase _lastSelectedCopyProtection;
        private readonly ProgramType _programType;

        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.TextBox licenceStatus;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox licenceType;
        private System.Windows.Forms.Label labelLicenceType;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label lblProtectionType;
        private System.Windows.Forms.Label lblEndDate;
        private System.Windows.Forms.TextBox endDate;
        private System.ComponentModel.IContainer components = null;

        public WySelectLicence(ProgramType programType, WyLicence.CopyProtectionType defaultCopyProtection)
        {
            _programType = programType;

            // InitializeComponent must run first because it creates the labels and text boxes
            // written to below.
            InitializeComponent();

            this.Text = "Licence Information";
            titleLabel.Text = "Current Protection Type";
            // The wait cursor spans the bus licence query and the dongle creation in the WyLicence
            // constructor as well as the CheckLicence call.
            this.Cursor = Cursors.WaitCursor;

            // Constructing WyLicence refreshes the static properties that the switch below reads.
            var objWyLicence = new WyLicence(lordaNor.WyBus.WyDal.Instance.GetWyBusInstance());           
            switch (defaultCopyProtection) {
                case WyLicence.CopyProtectionType.None:
                    // For None, bus licences are checked before the dongle, so with both present
                    // the label shows calsariaCONNECT and the dongle is never checked.
                    if (WyLicence.LordaNorLicense != null || WyLicence.CalsariaChartLicense != null){
                        lblProtectionType.Text = WyLicence.CopyProtectionType.calsariaCONNECT.ToString();
                        SetInfoFields();
                    }else if (WyLicence.DinkeyDonglePro != null && WyLicence.DinkeyDonglePro.CheckLicence()) {
                        lblProtectionType.Text = WyLicence.CopyProtectionType.DinkeyDonglePro.ToString();
                        SetInfoFields(WyLicence.DinkeyDonglePro);
                    }
                    else {
                        lblProtectionType.Text = WyLicence.CopyProtectionType.None.ToString();
                    }
                    break;
                // An explicit default only sets the label; the info fields stay empty until
                // Refresh is pressed.
                case WyLicence.CopyProtectionType.calsariaCONNECT:
                    lblProtectionType.Text = WyLicence.CopyProtectionType.calsariaCONNECT.ToString();
                    break;
                case WyLicence.CopyProtectionType.DinkeyDonglePro:
                    lblProtectionType.Text = WyLicence.CopyProtectionType.DinkeyDonglePro.ToString();
                    break;
            }
            
            this.Cursor = Cursors.Arrow;
        }

        public WyLicence.CopyProtectionType GetCurrentCopyProtection()
        {
            // The label text is the only record of the chosen protection and is compared with enum
            // names, so any other text, including an empty label, maps to None.
            if (lblProtectionType.Text == WyLicence.CopyProtectionType.calsariaCONNECT.ToString()) {
                return WyLicence.CopyProtectionType.calsariaCONNECT;
            }
            else if (lblProtectionType.Text == WyLicence.CopyProtectionType.DinkeyDonglePro.ToString()) {
                    return WyLicence.CopyProtectionType.DinkeyDonglePro;
            }
            return WyLicence.CopyProtectionType.None;
            
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Setting OK here is what makes ShowCurrentLicenceDialogue read the protection back;
            // Cancel comes from the cancel button's own DialogResult.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            RefreshLicenceInformation();
        }

        private void RefreshLicenceInformation()
        {
            // Bus licences come from the static properties set by the last WyLicence construction,
            // so a refresh does not query the bus again and leaves the label unchanged.
            if (WyLicence.LordaNorLicense != null || WyLicence.CalsariaChartLicense != null) {
                SetInfoFields();
            } else { 
            this.Cursor = Cursors.WaitCursor;

            // With nothing remembered, the dongle is checked from scratch and, on success,
            // remembered through SetInfoFields for later refreshes.
            if (_lastSelectedCopyProtection == null) { 
                if (WyLicence.DinkeyDonglePro != null && WyLicence.DinkeyDonglePro.CheckLicence()) {
                    lblProtectionType.Text = WyLicence.CopyProtectionType.DinkeyDonglePro.ToString();
                    _lastSelectedCopyProtection = WyLicence.DinkeyDonglePro;
                    SetInfoFields(WyLicence.DinkeyDonglePro);
                    this.Cursor = Cursors.Arrow;
                }
                else {                   
                    lblProtectionType.Text = WyLicence.CopyProtectionType.None.ToString();
                    this.Cursor = Cursors.Arrow;
                }
            }
            else {
                //check whether the available license is still valid
                if (_lastSelectedCopyProtection.CheckLicence(true, true)) { 
                    // SetInfoFields stores the same object back in _lastSelectedCopyProtection, so
                    // it stays remembered.
                    SetInfoFields(_lastSelectedCopyProtection);
                }
                else {
                    //Because a refresh request of the information of a copyminder license does not work correctly,
                    //this is an attempt to check also for copyminder licenses:
                    // this is a copyminder license
                    if (_lastSelectedCopyProtection is CopyMinder && _lastSelectedCopyProtection.HasValidProductKey &&
                        _lastSelectedCopyProtection.ExpiryDate > DateTime.Now &&
                        _lastSelectedCopyProtection.ExpiryDate < new DateTime(2200, 1, 1)) {

                        // For example, a CopyMinder licence with a valid product key expiring next
                        // year passes all three tests and stays shown; an expiry already passed,
                        // or one not before the fixed upper bound, clears the fields instead.
                        SetInfoFields(_lastSelectedCopyProtection);

                    } else {
                        // Clearing the label makes GetCurrentCopyProtection return None, while
                        // _lastSelectedCopyProtection is kept and rechecked on the next refresh.
                        lblProtectionType.Text = WyLicence.CopyProtectionType.None.ToString();
                        licenceStatus.Text = string.Empty;
                        licenceType.Text = string.Empty;
                        endDate.Text = string.Empty;
                    }
                }

                // Only the non-bus branch sets the wait cursor, so only that branch resets it.
                this.Cursor = Cursors.Arrow;
            }
            }
        }

        private void SetInfoFields(LicenceBase copyProtection)
        {
            // Remembering the object here lets later refreshes recheck this licence instead of the
            // static dongle.
            _lastSelectedCopyProtection = copyProtection;
            licenceStatus.Text = Strings.Licence_Status_Refreshing;
            // DoEvents pumps the message queue so the Refreshing text is painted before IsTrial
            // and the feature checks take the UI thread.
            Application.DoEvents();
            licenceStatus.Text = copyProtection.IsTrial ? Strings.Licence_Trial : Strings.Licence_Full;

            // Only when both of the lowest two feature bits are set is the result zero: Features 3
            // gives ~3 & 3 = 0 and shows None, while Features 1 gives ~1 & 3 = 2 and builds the
            // list.
            if ((~_lastSelectedCopyProtection.Features & 3u) != 0) {
                StringBuilder sb = new StringBuilder();
                foreach(WyLicenceFlag flag in Enum.GetValues(typeof(WyLicenceFlag))) {
                    // AllAvailable is skipped so that only single flags are named; accepted flags
                    // are joined with " | ", so two matches give "LordaNor | CalsariaChart".
                    if (flag == WyLicenceFlag.AllAvailable) {
                        // skip
                    } else if (_lastSelectedCopyProtection.CheckLicenceFeatures((int)flag)) {
                        if (sb.Length > 0) {
                            sb.Append(" | ");
                        }
                        sb.Append(flag.ToString());
                    }
                }
                licenceType.Text = sb.ToString();
            }
            else {
                licenceType.Text = "None";
            }

            // The end date comes from the licence object already formatted as a short date string.
            endDate.Text = copyProtection.ExpiryDateAsShortDateString;
        }

        private void SetInfoFields()
        {
            // Bus licences are always shown as full, never as trial.
            licenceStatus.Text = Strings.Licence_Status_Refreshing;
            Application.DoEvents();
            licenceStatus.Text = Strings.Licence_Full;
            bool licenceFound = false;
            StringBuilder stringBuilder = new StringBuilder();

            if (WyLicence.LordaNorLicense != null) {
                stringBuilder.Append(WyLicenceFlag.LordaNor);
                licenceFound = true;
            }
            if (WyLicence.CalsariaChartLicense != null) {
                // The separator is added only after a LordaNor entry, so with both licences the
                // text is "LordaNor | CalsariaChart".
                if (licenceFound) {
                    stringBuilder.Append(" | ");
                }
                stringBuilder.Append(WyLicenceFlag.CalsariaChart);
            }
            if (stringBuilder.Length > 0) {
                licenceType.Text = stringBuilder.ToString();
            }
            else {
                licenceType.Text = "None";
            }
            
            // The end date comes from the LordaNor licence when present, otherwise from the chart
            // licence; a null EndTime shows as Never, and with neither licence the field is left
            // unchanged.
            if (WyLicence.LordaNorLicense != null) {
                endDate.Text = WyLicence.LordaNorLicense.EndTime == null ? "Never"
                    : WyLicence.LordaNorLicense.EndTime.ToString();
            }
            else if (WyLicence.CalsariaChartLicense != null) {
                endDate.Text = WyLicence.CalsariaChartLicense.EndTime == null ? "Never"
                    : WyLicence.CalsariaChartLicense.EndTime.ToString();
            }
        }        

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Positions and texts come from the form's resources keyed by control name; code sets only
        /// the handlers, read-only flags, black panels and refresh icon. AcceptButton and
        /// CancelButton bind Enter and Escape, and with no control box the dialog closes only
        /// through its buttons.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WySelectLicence));
            this.titleLabel = new System.Windows.Forms.Label();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.licenceStatus = new System.Windows.Forms.TextBox();
            this.labelStatus = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.licenceType = new System.Windows.Forms.TextBox();
            this.labelLicenceType = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblProtectionType = new System.Windows.Forms.Label();
            this.lblEndDate = new System.Windows.Forms.Label();
            this.endDate = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            resources.ApplyResources(this.titleLabel, "titleLabel");
            this.titleLabel.Name = "titleLabel";
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonRefresh
            // 
            resources.ApplyResources(this.buttonRefresh, "buttonRefresh");
            this.buttonRefresh.Image = Properties.Resources.actionRefresh;
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // licenceStatus
            // 
            resources.ApplyResources(this.licenceStatus, "licenceStatus");
            this.licenceStatus.Name = "licenceStatus";
            this.licenceStatus.ReadOnly = true;
            // 
            // labelStatus
            // 
            resources.ApplyResources(this.labelStatus, "labelStatus");
            this.labelStatus.Name = "labelStatus";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonRefresh);
            this.panel1.Controls.Add(this.buttonCancel);
            this.panel1.Controls.Add(this.buttonOk);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // licenceType
            // 
            resources.ApplyResources(this.licenceType, "licenceType");
            this.licenceType.Name = "licenceType";
            this.licenceType.ReadOnly = true;
            // 
            // labelLicenceType
            // 
            resources.ApplyResources(this.labelLicenceType, "labelLicenceType");
            this.labelLicenceType.Name = "labelLicenceType";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // lblProtectionType
            // 
            resources.ApplyResources(this.lblProtectionType, "lblProtectionType");
            this.lblProtectionType.Name = "lblProtectionType";
            // 
            // lblEndDate
            // 
            resources.ApplyResources(this.lblEndDate, "lblEndDate");
            this.lblEndDate.Name = "lblEndDate";
            // 
            // endDate
            // 
            resources.ApplyResources(this.endDate, "endDate");
            this.endDate.Name = "endDate";
            this.endDate.ReadOnly = true;
            // 
            // WySelectLicence
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.buttonCancel;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.endDate);
            this.Controls.Add(this.lblEndDate);
            this.Controls.Add(this.lblProtectionType);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.licenceType);
            this.Controls.Add(this.labelLicenceType);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.licenceStatus);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.titleLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "WySelectLicence";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
