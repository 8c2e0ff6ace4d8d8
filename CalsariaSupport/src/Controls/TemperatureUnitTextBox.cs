/*
 * Specializes the unit text box for temperatures: it supplies a Temperature unit object, a default
 * range of 0 K to 1000 °C, and exposes the unit type as a TemperatureUnit.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Calsaria.Support.Units;

namespace Calsaria.Support.Controls
{
    public class TemperatureUnitTextBox : UnitTextBox
    {
        [Browsable(true), Category("Unit Text Box")]
        public TemperatureUnit TemperatureUnit
        {
            get { return (TemperatureUnit)_unit.UnitType; }
            // Invalidate forces a repaint after the unit type changes.
            set { _unit.UnitType = value;  Invalidate(); }
        }

        public override Unit GetUnitInstance()
        {
            // Creating the unit object also resets the stored range; the two bounds are written in
            // different units and converted through Temperature to double.
            _minimumValue = (double)(Temperature)"0K";
            _maximumValue = (double)(Temperature)"1000C";
            return new Temperature();
        }

        public override Enum UnitType
        {
            get { return TemperatureUnit; }
            // No type test is made; the incoming enum is unboxed directly as a TemperatureUnit.
            set { TemperatureUnit = (TemperatureUnit)(object)value; }
        }

        /// <summary>
        /// Overridden only to attach a designer converter; the value itself stays in the base.
        /// </summary>
        [TypeConverter(typeof(TemperatureUnitTypeConverter))]
        public override double MinimumValue
        {
            get => base.MinimumValue;
            set => base.MinimumValue = value;
        }

        [TypeConverter(typeof(TemperatureUnitTypeConverter))]
        public override double MaximumValue
        {
            get => base.MaximumValue;
            set => base.MaximumValue = value;
        }
    }
}
