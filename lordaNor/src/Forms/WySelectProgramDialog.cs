/*
 * Modal picker that lists the given programs in a drop-down and exposes the chosen one through
 * SelectedProgram after the dialog closes with OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace lordaNor.Forms
{
    /// <summary>
    /// dialog to select a program to load
    /// </summary>
    internal class WySelectProgramDialog : WyFormBase
    {
        private Label label1;
        private ComboBox selectProgram;
        private Button selectButton;
        private Button cancelButton;
        private IContainer components = null;

        /// <summary>
        /// the program that is selected
        /// </summary>
        public WyProgram SelectedProgram { get; private set; }

        public WySelectProgramDialog(IEnumerable<WyProgram> programs)
        {
            InitializeComponent();

            // fill combo
            foreach(var program in programs)
            {
                // Items are the WyProgram objects themselves, so the combo shows their ToString
                // text.
                this.selectProgram.Items.Add(program);
            }
        }

        private void selectProgram_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Tracks the current choice; SelectedProgram stays null until the user picks an entry,
            // so an OK close without a choice returns null.
            this.SelectedProgram = (WyProgram)this.selectProgram.SelectedItem;
        }

        /// <summary>
        /// Wired to the select button's Click, and that button is also the AcceptButton, so
        /// pressing Enter ends the dialog with OK.
        /// </summary>
        private void deleteButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WySelectProgramDialog));
            this.label1 = new System.Windows.Forms.Label();
            this.selectProgram = new System.Windows.Forms.ComboBox();
            this.selectButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // selectProgram
            // 
            this.selectProgram.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.selectProgram.FormattingEnabled = true;
            resources.ApplyResources(this.selectProgram, "selectProgram");
            this.selectProgram.Name = "selectProgram";
            this.selectProgram.SelectedIndexChanged += new System.EventHandler(this.selectProgram_SelectedIndexChanged);
            // 
            // selectButton
            // 
            resources.ApplyResources(this.selectButton, "selectButton");
            this.selectButton.Name = "selectButton";
            this.selectButton.UseVisualStyleBackColor = true;
            this.selectButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // WySelectProgramDialog
            // 
            this.AcceptButton = this.selectButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.cancelButton;
            this.ControlBox = false;
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.selectButton);
            this.Controls.Add(this.selectProgram);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "WySelectProgramDialog";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
