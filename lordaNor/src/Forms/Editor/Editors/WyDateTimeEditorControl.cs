/*
 * Edits a DateTime as a calendar date plus a time-of-day picker, gated by an Enable check box. An
 * unchecked box stands for "no value", which is read back as a DateTime of zero ticks. Any value
 * no later than the picker's MinDate is written as unchecked, so that zero-tick value round-trips.
 * The check box handler keeps both inputs enabled only while the box is checked. The picker's
 * limits are widened in the constructor to the widest range the picker supports.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace lordaNor.Forms.Editor.Editors
{
  public class WyDateTimeEditorControl : UserControl
  {
    #region properties

    public DateTime DateTime
    {
      get
      {
        // The date comes only from the calendar and the time only from the picker, so the picker's
        // own date part is ignored.
        return checkBoxEnable.Checked
          ? monthCalendar.SelectionStart.Date + dateTimePicker.Value.TimeOfDay
          : new DateTime(0);
      }
      set
      {
        if (value <= dateTimePicker.MinDate)
        {
          checkBoxEnable.Checked = false;
        }
        else
        {
          checkBoxEnable.Checked = true;
          monthCalendar.SelectionStart = value.Date;
          dateTimePicker.Value = value > dateTimePicker.MinDate ? value : dateTimePicker.MinDate;
        }
        // Called directly because CheckedChanged does not fire when Checked keeps its old value,
        // which would leave the inputs' Enabled state out of step.
        checkBoxEnable_CheckedChanged(null, EventArgs.Empty);
      }
    }

    #endregion

    #region constructor, initialization

    public WyDateTimeEditorControl()
    {
      InitializeComponent();
      dateTimePicker.MinDate = DateTimePicker.MinimumDateTime;
      dateTimePicker.MaxDate = DateTimePicker.MaximumDateTime;
    }
    #endregion

    private void checkBoxEnable_CheckedChanged(object sender, EventArgs e)
    {
      monthCalendar.Enabled  = checkBoxEnable.Checked;
      dateTimePicker.Enabled = checkBoxEnable.Checked;
    }

    #region Component Designer generated code

    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if(disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    
    private void InitializeComponent()
    {
      this.monthCalendar = new System.Windows.Forms.MonthCalendar();
      this.dateTimePicker = new System.Windows.Forms.DateTimePicker();
      this.checkBoxEnable = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // monthCalendar
      // 
      this.monthCalendar.Location = new System.Drawing.Point(9, 29);
      this.monthCalendar.Name = "monthCalendar";
      this.monthCalendar.TabIndex = 0;
      // 
      // dateTimePicker
      // 
      this.dateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
      this.dateTimePicker.Location = new System.Drawing.Point(9, 200);
      this.dateTimePicker.Margin = new System.Windows.Forms.Padding(9, 0, 9, 9);
      this.dateTimePicker.Name = "dateTimePicker";
      this.dateTimePicker.ShowUpDown = true;
      this.dateTimePicker.Size = new System.Drawing.Size(178, 20);
      this.dateTimePicker.TabIndex = 1;
      // 
      // checkBoxEnable
      // 
      this.checkBoxEnable.AutoSize = true;
      this.checkBoxEnable.Dock = System.Windows.Forms.DockStyle.Top;
      this.checkBoxEnable.Location = new System.Drawing.Point(0, 0);
      this.checkBoxEnable.Name = "checkBoxEnable";
      this.checkBoxEnable.Size = new System.Drawing.Size(196, 17);
      this.checkBoxEnable.TabIndex = 2;
      this.checkBoxEnable.Text = "Enable";
      this.checkBoxEnable.UseVisualStyleBackColor = true;
      this.checkBoxEnable.CheckedChanged += new System.EventHandler(this.checkBoxEnable_CheckedChanged);
      // 
      // WyDateTimeEditorControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add(this.checkBoxEnable);
      this.Controls.Add(this.dateTimePicker);
      this.Controls.Add(this.monthCalendar);
      this.Name = "WyDateTimeEditorControl";
      this.Size = new System.Drawing.Size(196, 229);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.MonthCalendar monthCalendar;
    private System.Windows.Forms.DateTimePicker dateTimePicker;
    private System.Windows.Forms.CheckBox checkBoxEnable;
  }
}
