namespace lordaNor.Forms.Editor.Editors
{
    partial class WyValueImporterSelectionEditorControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WyValueImporterSelectionEditorControl));
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxMeasurementConfiguration = new System.Windows.Forms.ComboBox();
            this.comboBoxInputElement = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBoxValueName = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // comboBoxMeasurementConfiguration
            // 
            resources.ApplyResources(this.comboBoxMeasurementConfiguration, "comboBoxMeasurementConfiguration");
            this.comboBoxMeasurementConfiguration.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMeasurementConfiguration.FormattingEnabled = true;
            this.comboBoxMeasurementConfiguration.Name = "comboBoxMeasurementConfiguration";
            this.comboBoxMeasurementConfiguration.SelectedValueChanged += new System.EventHandler(this.comboBoxMeasurementConfiguration_SelectedValueChanged);
            // 
            // comboBoxInputElement
            // 
            resources.ApplyResources(this.comboBoxInputElement, "comboBoxInputElement");
            this.comboBoxInputElement.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxInputElement.FormattingEnabled = true;
            this.comboBoxInputElement.Name = "comboBoxInputElement";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // comboBoxValueName
            // 
            resources.ApplyResources(this.comboBoxValueName, "comboBoxValueName");
            this.comboBoxValueName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxValueName.FormattingEnabled = true;
            this.comboBoxValueName.Name = "comboBoxValueName";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // WyValueImporterSelectionEditorControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.comboBoxValueName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.comboBoxInputElement);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboBoxMeasurementConfiguration);
            this.Controls.Add(this.label1);
            this.Name = "WyValueImporterSelectionEditorControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxMeasurementConfiguration;
        private System.Windows.Forms.ComboBox comboBoxInputElement;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboBoxValueName;
        private System.Windows.Forms.Label label3;
    }
}
