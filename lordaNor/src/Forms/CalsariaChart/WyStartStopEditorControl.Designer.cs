using lordaNor.Elements.SamplerElements;
using lordaNor.Forms.Editor;
using System;
using System.Windows.Forms;

namespace lordaNor.Forms.CalsariaChart {
    class WyStartStopEditorControl : UserControl {
        private WyStartStopSampler _sampler;
        private bool _isSetup = true;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public WyStartStopEditorControl(WyStartStopSampler sampler) {
            this._sampler = sampler;
            this.InitializeComponent();
        }
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            dateTimeStart.Value = _sampler.StartStopTime.StartTime;
            dateTimeStop.Value = _sampler.StartStopTime.StopTime;
            _isSetup = false;
        }

        private void ValueChanged(object sender, EventArgs e) {
            if (_isSetup) return;
            DateTimePicker dateTimePicker = sender as DateTimePicker;
            if (dateTimePicker != null) {
                DateTime dt = dateTimePicker.Value;
                DateTime sdt = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, 0);
                if (dateTimePicker == dateTimeStart) {
                    _sampler.StartStopTime.StartTime = sdt;
                }
                if (dateTimePicker == dateTimeStop) {
                    _sampler.StartStopTime.StopTime = sdt;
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
            this.labelStart = new System.Windows.Forms.Label();
            this.labelStop = new System.Windows.Forms.Label();
            this.dateTimeStart = new System.Windows.Forms.DateTimePicker();
            this.dateTimeStop = new System.Windows.Forms.DateTimePicker();
            this.SuspendLayout();
            // 
            // labelStart
            // 
            this.labelStart.AutoSize = true;
            this.labelStart.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelStart.Location = new System.Drawing.Point(0, 0);
            this.labelStart.Name = "labelStart";
            this.labelStart.Size = new System.Drawing.Size(29, 13);
            this.labelStart.TabIndex = 0;
            this.labelStart.Text = "Start";
            // 
            // labelStop
            // 
            this.labelStop.AutoSize = true;
            this.labelStop.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelStop.Location = new System.Drawing.Point(0, 33);
            this.labelStop.Name = "labelStop";
            this.labelStop.Size = new System.Drawing.Size(29, 13);
            this.labelStop.TabIndex = 1;
            this.labelStop.Text = "Stop";
            // 
            // dateTimeStart
            // 
            this.dateTimeStart.CustomFormat = "dd.MM.yyyyy HH.mm";
            this.dateTimeStart.Dock = System.Windows.Forms.DockStyle.Top;
            this.dateTimeStart.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimeStart.Location = new System.Drawing.Point(0, 13);
            this.dateTimeStart.Name = "dateTimeStart";
            this.dateTimeStart.Size = new System.Drawing.Size(0, 20);
            this.dateTimeStart.TabIndex = 2;
            this.dateTimeStart.ValueChanged += new System.EventHandler(this.ValueChanged);
            // 
            // dateTimeStop
            // 
            this.dateTimeStop.CustomFormat = "dd.MM.yyyyy HH.mm";
            this.dateTimeStop.Dock = System.Windows.Forms.DockStyle.Top;
            this.dateTimeStop.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimeStop.Location = new System.Drawing.Point(0, 46);
            this.dateTimeStop.Name = "dateTimeStop";
            this.dateTimeStop.Size = new System.Drawing.Size(0, 20);
            this.dateTimeStop.TabIndex = 3;
            this.dateTimeStop.ValueChanged += new System.EventHandler(this.ValueChanged);
            // 
            // WyStartStopEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.dateTimeStop);
            this.Controls.Add(this.labelStop);
            this.Controls.Add(this.dateTimeStart);
            this.Controls.Add(this.labelStart);
            this.Name = "WyStartStopEditorControl";
            this.Size = new System.Drawing.Size(0, 66);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label labelStart;
        private Label labelStop;
        private DateTimePicker dateTimeStart;
        private DateTimePicker dateTimeStop;
    }
}
