using lordaNor.Elements;
using lordaNor.Forms.Editor.Attributes;
using Calsaria.Support;
using Calsaria.Support.Units;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace lordaNor.Forms.CalsariaChart {
    class WyPropertyEditorForm : WyFormBase {
        private IWyDynamElement _dynamElement;
        private PropertyGrid _propertyGrid;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public WyPropertyEditorForm(IWyDynamElement dynamElement) {
            _dynamElement = dynamElement;
            InitializeComponent();
            this._propertyGrid = new lordaNor.Controls.WyPropertyGrid();
            this._propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this._propertyGrid.BrowsableAttributes = new System.ComponentModel.AttributeCollection(WyChartEditableAttribute.Yes);
            this.Controls.Add(this._propertyGrid);
        }
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            this._propertyGrid.SelectedObject = this._dynamElement;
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // WyPropertyEditorForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(382, 584);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = nameof(WyPropertyEditorForm);
            this.Padding = new System.Windows.Forms.Padding(4);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit Properties";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
