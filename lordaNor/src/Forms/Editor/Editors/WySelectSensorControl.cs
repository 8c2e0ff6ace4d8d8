/*
 * User control shown in a drop-down to pick a sensor device. It lists each device from the sensor
 * mapper's AvailableDevices and selects the first. OK or a double-click stores the chosen sensor's
 * Id in SensorDeviceId and calls the CloseDropDown delegate. The list is reloaded on construction,
 * each time the control gets a parent, and after the devices dialog closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using lordaNor.Controls;
using lordaNor.Elements.OutputElements;
using lordaNor.Elements;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Elements.SamplerElements;

using WyStrings = lordaNor.Resources.Strings;


namespace lordaNor.Forms.Editor.Editors
{
    /// <summary>
    /// Control for selecting a sensor from a list of devices
    /// </summary>
    internal class WySelectSensorControl : UserControl
    {
        /// <summary>
        /// Method that closes the drop down of the editor
        /// </summary>
        public WyUserControlEditorBase.CloseDropDownHandler CloseDropDown;

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.ListBox listSensors;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Button btnDevices;

        /// <summary>
        /// The editor writes this before showing the control and reads it after; LoadList does not
        /// select the matching entry from it.
        /// </summary>
        public string SensorDeviceId{ get; set; }
        WySensorMapper _sensorMapper = null;

        private System.ComponentModel.IContainer components = null;

        public WySelectSensorControl(WySensorMapper sensorMapper)
        {
            InitializeComponent();
            _sensorMapper = sensorMapper;
            LoadList();
        }

        

        /// <summary>
        /// Calls the CloseDropDownHandler delegate
        /// </summary>
        private void CallCloseDropDownHandler()
        {
          // Copying the delegate to a local means the null check and the call use the same
          // delegate; Invoke runs it on the control's UI thread.
          WyUserControlEditorBase.CloseDropDownHandler cddh = CloseDropDown;
          if (cddh != null)
          {
            this.Invoke(cddh);
          }
        }

        protected override void Dispose(bool disposing)
        {
          if (disposing && (components != null))
          {
            components.Dispose();
          }
          base.Dispose(disposing);
        }

        protected override void OnParentChanged(EventArgs e)
        {
          base.OnParentChanged(e);
          // Reloading when the control gains a parent picks up devices added since the last
          // drop-down; losing the parent skips the reload.
          if (this.Parent != null)
          {
            LoadList();
          }
        }

        /// <summary>
        /// Loads all available sensor devices
        /// </summary>
        private void LoadList()
        {
            listSensors.Items.Clear();

            foreach (CSensor sensor in _sensorMapper.AvailableDevices)
            {
                ListBoxItem item = new ListBoxItem(sensor);
                listSensors.Items.Add(item);
            }
            // Preselecting the first entry lets OK work without a click; an empty list leaves no
            // selection.
            if (listSensors.Items.Count > 0)
            {
                listSensors.SelectedIndex = 0;
            }
            listSensors.Refresh();
        }

        /// <summary>
        /// Item class for listing items in the listbox
        /// </summary>
        public class ListBoxItem
        {
            private CSensor _sensor;
            public CSensor Sensor
            {
                get { return _sensor; }
            }

            public ListBoxItem(CSensor sensor)
            {
                _sensor = sensor;
            }

            public override string ToString()
            {
                // A sensor named Left on device Hub of type Angle is shown as "Left (Hub: Angle)".
                return string.Format("{0} ({1}: {2})", _sensor.Name, _sensor.DeviceName, _sensor.TypeName);
            }
        }

        private void selectItemAndClose()
        {
            ListBoxItem item = listSensors.SelectedItem as ListBoxItem;
            // With nothing selected SensorDeviceId keeps its previous value, yet the drop-down
            // still closes.
            if (item != null)
            {
                SensorDeviceId = item.Sensor.Id;

                
            }

            CallCloseDropDownHandler();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            selectItemAndClose();
        }

        private void listSensors_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            selectItemAndClose();
        }

        private void btnDevices_Click(object sender, EventArgs e)
        {
            // The devices dialog is modal and is disposed when it closes; the list is then rebuilt
            // to reflect any changes.
            using (WyDevices devicesForm = new WyDevices(WyProject.ActiveProject))
            {
                devicesForm.ShowDialog();
            }

            LoadList();
        }

        /// <summary>
        /// Layout, sizes and texts come from the control's resources through ApplyResources; the
        /// list and the button row share tableLayoutPanel1.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WySelectSensorControl));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnDevices = new System.Windows.Forms.Button();
            this.listSensors = new System.Windows.Forms.ListBox();
            this.panel3.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.listSensors, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.btnOk, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnDevices, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnDevices
            // 
            resources.ApplyResources(this.btnDevices, "btnDevices");
            this.btnDevices.Image = lordaNor.Properties.Resources.elementSensor;
            this.btnDevices.Name = "btnDevices";
            this.btnDevices.UseVisualStyleBackColor = true;
            this.btnDevices.Click += new System.EventHandler(this.btnDevices_Click);
            // 
            // listSensors
            // 
            resources.ApplyResources(this.listSensors, "listSensors");
            this.listSensors.FormattingEnabled = true;
            this.listSensors.Name = "listSensors";
            this.listSensors.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listSensors_MouseDoubleClick);
            // 
            // WySelectSensorControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel1);
            this.Name = "WySelectSensorControl";
            this.panel3.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
