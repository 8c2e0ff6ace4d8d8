/*
 * Drop-down list for picking an angle format preset, optionally headed by a default entry that
 * stands for no preset. The list is filled when the control is created. SelectedAngleFormatPreset
 * and the selected item are kept in step in both directions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using lordaNor.Resources;

namespace lordaNor.Controls
{
    internal class WySelectUnitControl : ComboBox
    {
        private readonly string _defaultUnit = Strings.Unit_Default;

        private WyDynamAngleFormatPreset _selectedAngleFormatPreset;
        public WyDynamAngleFormatPreset SelectedAngleFormatPreset
        {
            get { return _selectedAngleFormatPreset; }
            set
            {
                _selectedAngleFormatPreset = value;
                // A null preset selects the default entry string.
                SelectedItem = (object)_selectedAngleFormatPreset ?? _defaultUnit;
            }
        }

        [Browsable(true)]
        [DefaultValue(false)]
        public bool AllowDefault { get; set; }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            try
            {
                DropDownStyle = ComboBoxStyle.DropDownList;

                Items.Clear();
                if (AllowDefault) Items.Add(_defaultUnit);
                Items.AddRange(WyAngleFormat.AngleFormatPresets.ToArray());
            }
            catch (Exception ex)
            {
                lordaNor.WyBus.WyDal.LogError("WySelectUnitControl", ex.ToString());
            }

            // Applies the stored preset again now that the items exist, so a value set before the
            // control was created is shown.
            SelectedItem = (object)_selectedAngleFormatPreset ?? _defaultUnit;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // The default entry is a string, so the as cast turns it into a null preset.
            _selectedAngleFormatPreset = SelectedItem as WyDynamAngleFormatPreset;
            base.OnSelectedIndexChanged(e);
        }

        /// <summary>
        /// Gets the visualisation range for the set unit
        /// </summary>
        /// <returns>The upper limit of the range in the currently set unit</returns>
        public double GetBarRange()
        {
            // Both degree units give 90 and radians give π/2 (about 1.571), a quarter turn either
            // way; with no preset the result is 0.
            if (_selectedAngleFormatPreset == null) return 0;
            switch (_selectedAngleFormatPreset.AngleUnit)
            {
                case Calsaria.Support.Units.AngleUnit.Radian:
                    return Math.PI / 2;
                case Calsaria.Support.Units.AngleUnit.Degree_dms:
                case Calsaria.Support.Units.AngleUnit.Degree:
                    return 90;
                default:
                    Debug.Assert(false);
                    return 0;
            }
        }
    }
}
