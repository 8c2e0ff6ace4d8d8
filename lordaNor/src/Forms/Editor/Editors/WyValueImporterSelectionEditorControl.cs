/*
 * Lets the user point a WyVsdbRemoteInputElement at a measurement configuration, an input element
 * and, for constant measurements, a value name, through three chained drop-downs. The setter
 * stores the element and fills the configuration list; selecting a configuration fills the other
 * two lists from it, preferring the items the stored element already names. The getter builds a
 * new element from the current selections, keeping the stored element's Database, so the setter
 * must have run before it is read.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using lordaNor.Elements;
using lordaNor.Elements.InputElements;

namespace lordaNor.Forms.Editor.Editors
{
    /// <summary>
    /// The Editor for the ValueImporter
    /// </summary>
    /// <seealso cref="System.Windows.Forms.UserControl" />
    internal partial class WyValueImporterSelectionEditorControl : UserControl
    {
        private WyVsdbRemoteInputElement _remoteInputElement;

        /// <summary>
        /// Gets or sets the remote input element.
        /// </summary>
        public WyVsdbRemoteInputElement RemoteInputElement
        {
            get
            {
                var measurementConfiguration = comboBoxMeasurementConfiguration.SelectedItem as WyVsdbMeasurementConfiguration;
                var inputElement = comboBoxInputElement.SelectedItem as WyVsdbInputElement;
                var valueName = comboBoxValueName.SelectedItem as WyVsdbValueName;

                if (measurementConfiguration != null && inputElement != null)
                {
                    // Only rebuilt when a configuration and an input element are both selected;
                    // otherwise the stored element is returned unchanged. With no value name, as
                    // in a non-constant configuration, -1 is passed: configuration Id 4 and input
                    // element Id 7 give (Database, 4, 7, -1).
                    _remoteInputElement = new WyVsdbRemoteInputElement(_remoteInputElement.Database, measurementConfiguration.Id,
                      inputElement.Id, valueName == null ? -1 : valueName.Id);
                }

                return _remoteInputElement;
            }

            set
            {
                _remoteInputElement = value;
                // An invalid element disables the whole control and leaves the lists as they were.
                if (_remoteInputElement.IsValid == false)
                {
                    Enabled = false;
                }
                else
                {
                    // the editor keeps this control for every edit: a file chosen since enables it again
                    Enabled = true;
                    comboBoxMeasurementConfiguration.Items.Clear();
                    comboBoxMeasurementConfiguration.Items.AddRange(_remoteInputElement.MeasurementConfigurations.ToArray());
                    // A change of selection here raises SelectedValueChanged, which fills the
                    // input element and value name lists.
                    comboBoxMeasurementConfiguration.SelectedItem = _remoteInputElement.MeasurementConfiguration ?? (comboBoxMeasurementConfiguration.Items.Count > 0 ? comboBoxMeasurementConfiguration.Items[0] : null);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WyValueImporterSelectionEditorControl"/> class.
        /// </summary>
        public WyValueImporterSelectionEditorControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Comboboxes the measurement configuration_ selected value changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void comboBoxMeasurementConfiguration_SelectedValueChanged(object sender, System.EventArgs e)
        {
            var mc = comboBoxMeasurementConfiguration.SelectedItem as WyVsdbMeasurementConfiguration;
            if (mc != null)
            {
                comboBoxInputElement.Items.Clear();
                comboBoxInputElement.Items.AddRange(mc.InputElements.ToArray());
                comboBoxInputElement.SelectedItem = _remoteInputElement.InputElement ?? (comboBoxInputElement.Items.Count > 0 ? comboBoxInputElement.Items[0] : null);
                // If the stored input element is not among this configuration's items, the
                // assignment leaves nothing selected, so the first item is taken instead.
                if (comboBoxInputElement.SelectedItem == null && comboBoxInputElement.Items.Count > 0)
                    comboBoxInputElement.SelectedIndex = 0;

                // Value names are offered only in Constant mode; in any other mode the list is
                // emptied and disabled, so the getter passes -1.
                if (mc.MeasurementMode == WyVsdbMeasurementMode.Constant)
                {
                    comboBoxValueName.Enabled = true;
                    comboBoxValueName.Items.Clear();
                    comboBoxValueName.Items.AddRange(mc.ValueNames.ToArray());
                    comboBoxValueName.SelectedItem = _remoteInputElement.ValueName ?? (comboBoxValueName.Items.Count > 0 ? comboBoxValueName.Items[0] : null);
                    if (comboBoxValueName.SelectedItem == null && comboBoxValueName.Items.Count > 0)
                        comboBoxValueName.SelectedIndex = 0;
                }
                else
                {
                    comboBoxValueName.Items.Clear();
                    comboBoxValueName.Enabled = false;
                }
            }
        }
    }
}
