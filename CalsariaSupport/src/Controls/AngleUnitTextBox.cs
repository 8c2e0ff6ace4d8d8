/*
 * Text box for angles built on UnitTextBox. Its value object is treated as an Angle, and the unit,
 * limits and designer type converters are specialised for angles. GetUnitInstance supplies a new
 * Angle of 0 in degrees and sets the limits to -π and +π.
 */
using System.ComponentModel;
using Calsaria.Support.Units;

namespace Calsaria.Support.Controls
{
    public class AngleUnitTextBox : UnitTextBox
    {
        /// <summary>
        /// Null when the base's unit object is not an Angle; AngleUnit and UnitType then throw
        /// NullReferenceException.
        /// </summary>
        [Category("Unit Text Box")]
        public Angle Angle => _unit as Angle;

        [Category("Unit Text Box")]
        public AngleUnit AngleUnit
        {
            get
            {
                return Angle.AngleUnit;
            }
            set
            {
                Angle.AngleUnit = value;
                Invalidate();
            }
        }

        public override System.Enum UnitType
        {
            get
            {
                return AngleUnit;
            }
            set
            {
                // The cast throws InvalidCastException when an enum of another type is assigned.
                AngleUnit = (AngleUnit)value;
            }
        }

        [TypeConverter(typeof(AngleUnitTypeConverter))]
        public override double MinimumValue
        {
            get { return base.MinimumValue;}
            set
            {
                base.MinimumValue = value;
            }
        }
        [TypeConverter(typeof(AngleUnitTypeConverter))]
        public override double MaximumValue
        {
            get { return base.MaximumValue; }
            set
            {
                base.MaximumValue = value;
            }
        }

        public override Unit GetUnitInstance()
        {
            _minimumValue = -System.Math.PI;
            _maximumValue = +System.Math.PI;
            return new Angle(0, AngleUnit.Degree);
        }

    }

}
