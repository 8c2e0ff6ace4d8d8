/*
 * Specializes the unit text box for lengths: it supplies a Length unit object, a default range of
 * -1 km to 1 km, and exposes the unit type as a LengthUnit for the designer.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Calsaria.Support.Units;

namespace Calsaria.Support.Controls
{
    public class LengthUnitTextBox : UnitTextBox
    {
        [Category("Unit Text Box")]
        public Length Length   { get { return _unit as Length; } }

        [Browsable(true), Category("Unit Text Box")]
        public LengthUnit LengthUnit
        {
            get { return (LengthUnit)_unit.UnitType; }
            // Invalidate forces a repaint after the unit type changes.
            set { _unit.UnitType = value;  Invalidate(); }
        }

        public override Enum UnitType
        {
            get { return LengthUnit; }
            set
            {
                // Values of any other enum type are ignored and leave the unit unchanged.
                if (value is LengthUnit lengthUnit)
                    LengthUnit = lengthUnit;
            }
        }

        /// <summary>
        /// Overridden only so the designer edits the bound through LengthUnitTypeConverter; the
        /// value itself stays in the base.
        /// </summary>
        [TypeConverter(typeof(LengthUnitTypeConverter))]
        public override double MinimumValue
        {
            get => base.MinimumValue;
            set => base.MinimumValue = value;
        }

        [TypeConverter(typeof(LengthUnitTypeConverter))]
        public override double MaximumValue
        {
            get => base.MaximumValue;
            set => base.MaximumValue = value;
        }

        public override Unit GetUnitInstance()
        {
            // Besides creating the unit object, this resets the stored range by converting the
            // strings through Length to double.
            _minimumValue = (double)(Length)"-1km";
            _maximumValue = (double)(Length)"1km";
            return new Length();
        }
    }
}
