using lordaNor.Elements.SamplerElements;
using lordaNor.Forms.Editor;
using Calsaria.Support;
using Calsaria.Support.Controls;
using Calsaria.Support.Units;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace lordaNor.Forms.CalsariaChart {
    class WyActiveInactiveEditorControl : UserControl {
        private WyStartStopSampler _sampler;
        private bool _isSetup = true;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public WyActiveInactiveEditorControl(WyStartStopSampler sampler) {
            this.InitializeComponent();
            this._sampler = sampler;
        }
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            timeActive.ValueAsTimeSpan = _sampler.ActiveInactiveTime.ActiveTime;
            timeInactive.ValueAsTimeSpan = _sampler.ActiveInactiveTime.InactiveTime;
            _isSetup = false;
        }

        private void ValueChanged(object sender, EventArgs e) {
            if (_isSetup) return;
            UnitTextBox unitTextBox = sender as UnitTextBox;
            if (unitTextBox != null) {
                if (unitTextBox == timeActive) {
                    _sampler.ActiveInactiveTime.ActiveTime = timeActive.ValueAsTimeSpan;
                }
                if (unitTextBox == timeInactive) {
                    _sampler.ActiveInactiveTime.InactiveTime = timeInactive.ValueAsTimeSpan;
                }
            }
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WyActiveInactiveEditorControl));
            this.labelActive = new System.Windows.Forms.Label();
            this.labelInactive = new System.Windows.Forms.Label();
            this.timeActive = new global::Calsaria.Support.Controls.TimeUnitTextBox();
            this.timeInactive = new global::Calsaria.Support.Controls.TimeUnitTextBox();
            this.SuspendLayout();
            // 
            // labelActive
            // 
            resources.ApplyResources(this.labelActive, "labelActive");
            this.labelActive.Name = "labelActive";
            // 
            // labelInactive
            // 
            resources.ApplyResources(this.labelInactive, "labelInactive");
            this.labelInactive.Name = "labelInactive";
            // 
            // timeActive
            // 
            this.timeActive.BaseUnitValue = 0D;
            resources.ApplyResources(this.timeActive, "timeActive");
            this.timeActive.LeadingDigits = 1;
            this.timeActive.MaximumValue = 6048000000000D;
            this.timeActive.MinimumValue = 0D;
            this.timeActive.Name = "timeActive";
            this.timeActive.Ticks = ((long)(0));
            this.timeActive.TimeUnit = global::Calsaria.Support.Units.TimeUnit.Hour;
            this.timeActive.TrailingDigits = 2;
            this.timeActive.UnitType = global::Calsaria.Support.Units.TimeUnit.Hour;
            this.timeActive.Value = "0s";
            this.timeActive.ValueAsTimeSpan = System.TimeSpan.Parse("00:00:00");
            this.timeActive.ValueChanged += new System.EventHandler(this.ValueChanged);
            // 
            // timeInactive
            // 
            this.timeInactive.BaseUnitValue = 0D;
            resources.ApplyResources(this.timeInactive, "timeInactive");
            this.timeInactive.LeadingDigits = 1;
            this.timeInactive.MaximumValue = 6048000000000D;
            this.timeInactive.MinimumValue = 0D;
            this.timeInactive.Name = "timeInactive";
            this.timeInactive.Ticks = ((long)(0));
            this.timeInactive.TimeUnit = global::Calsaria.Support.Units.TimeUnit.Hour;
            this.timeInactive.TrailingDigits = 2;
            this.timeInactive.UnitType = global::Calsaria.Support.Units.TimeUnit.Hour;
            this.timeInactive.Value = "0s";
            this.timeInactive.ValueAsTimeSpan = System.TimeSpan.Parse("00:00:00");
            this.timeInactive.ValueChanged += new System.EventHandler(this.ValueChanged);
            // 
            // WyActiveInactiveEditorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.timeInactive);
            this.Controls.Add(this.labelInactive);
            this.Controls.Add(this.timeActive);
            this.Controls.Add(this.labelActive);
            this.Name = "WyActiveInactiveEditorControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label labelActive;
        private Label labelInactive;
        private TimeUnitTextBox timeActive;
        private TimeUnitTextBox timeInactive;
    }
}
