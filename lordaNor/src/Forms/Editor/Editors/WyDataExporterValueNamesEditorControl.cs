/*
 * Edits a WyDataExporterValueNames as a count plus a grid with one numbered row per name. The
 * setter rebuilds the grid from a new value-names object, and the getter writes the grid's name
 * column back into it. Changing the count saves typed names, resizes, and runs the setter again
 * while _setup blocks re-entry.
 */
using System;
using System.Windows.Forms;

namespace lordaNor.Forms.Editor.Editors
{
    /// <summary>
    /// An Editor for setting up the list of value names in the data exporter
    /// </summary>
    internal partial class WyDataExporterValueNamesEditorControl : UserControl
    {
        private lordaNor.Elements.OutputElements.UnifiedDataExport.WyDataExporterValueNames _valueNames;

        /// <summary>
        /// The currently active value names, empty list if none
        /// </summary>
        public lordaNor.Elements.OutputElements.UnifiedDataExport.WyDataExporterValueNames DataExporterValueNames
        {
            get
            {
                // Requires the setter to have run first, since _valueNames starts null.
                _valueNames.NumberOfValues = (int)numberOfValues.Value;

                for (int index = 0; index < _valueNames.NumberOfValues; index++)
                {
                    _valueNames[index] = ValueNames[1, index].Value as string;
                }

                return _valueNames;
            }

            set
            {
                _setup = true;

                _valueNames = new lordaNor.Elements.OutputElements.UnifiedDataExport.WyDataExporterValueNames(value);

                // Raises ValueChanged, which returns at once because _setup is true; a count
                // outside the control's Minimum to Maximum throws ArgumentOutOfRangeException.
                numberOfValues.Value = _valueNames.NumberOfValues;

                ValueNames.Rows.Clear();
                for (int index = 0; index < _valueNames.NumberOfValues; index++)
                {
                    int rowAt = ValueNames.Rows.Add();
                    ValueNames[0, rowAt].Value = index + 1;
                    // Rows were just cleared, so rowAt equals index; column 0 shows the 1-based
                    // number, so index 2 shows 3.
                    ValueNames[1, rowAt].Value = _valueNames[rowAt];
                }

                _setup = false;
            }
        }

        private bool _setup = false;   // used in setup for disabling events

        /// <summary>
        /// Initializes a new instance of the <see cref="WyDataExporterValueNamesEditorControl"/> class.
        /// </summary>
        public WyDataExporterValueNamesEditorControl()
        {
            InitializeComponent();
        }

        private void numberOfValues_ValueChanged(object sender, EventArgs e)
        {
            if (_setup)
                return;

            // Copies names typed so far into _valueNames, bounded by both the old count and the
            // rows present, so they survive the rebuild below.
            for (int index = 0; index < _valueNames.NumberOfValues && index < ValueNames.Rows.Count; index++)
            {
                _valueNames[index] = ValueNames[1, index].Value as string;
            }

            _valueNames.NumberOfValues = (int)numberOfValues.Value;
            DataExporterValueNames = _valueNames;
        }
    }
}
