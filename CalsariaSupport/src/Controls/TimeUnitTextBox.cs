/*
 * A unit text box whose value is a Time, limited to zero through seven days. Every setter writes
 * the new ticks or unit into the shared unit object and then calls ForceUnitToText so the shown
 * text matches. Ticks and ValueAsTimeSpan are two views of the same tick count.
 */
namespace Calsaria.Support.Controls
{
    using Calsaria.Support.Units;

    using static Calsaria.Support.Units.TimeUnit;

    public class TimeUnitTextBox : UnitTextBox
    {
        [System.ComponentModel.Category("Unit Text Box")]
        public Calsaria.Support.Units.Time Time => (Calsaria.Support.Units.Time) this._unit;

        public long Ticks
        {
            get => this.Time.Ticks;
            set
            {
                this.Time.Ticks = value;
                this.ForceUnitToText();
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Unit Text Box")]
        public Calsaria.Support.Units.TimeUnit TimeUnit
        {
            get => (Calsaria.Support.Units.TimeUnit) this._unit.UnitType;
            set
            {
                this._unit.UnitType = value;
                this.ForceUnitToText();
            }
        }

        public override System.Enum UnitType
        {
            get => this.TimeUnit;
            set => this.TimeUnit = (Calsaria.Support.Units.TimeUnit) value;
        }

        /// <summary>
        /// These overrides exist only to attach TimeUnitTypeConverter; reading and writing pass
        /// straight to the base limit.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(Calsaria.Support.Units.TimeUnitTypeConverter))]
        public override double MinimumValue
        {
            get => base.MinimumValue;
            set => base.MinimumValue = value;
        }

        [System.ComponentModel.TypeConverter(typeof(Calsaria.Support.Units.TimeUnitTypeConverter))]
        public override double MaximumValue
        {
            get => base.MaximumValue;
            set => base.MaximumValue = value;
        }

        public System.TimeSpan ValueAsTimeSpan
        {
            get => System.TimeSpan.FromTicks(((Time) this._unit).Ticks);
            set
            {
                ((Time) this._unit).Ticks = value.Ticks;
                this.ForceUnitToText();
            }
        }

        /// <summary>
        /// Besides creating the unit at zero ticks, this sets the range fields directly: the
        /// minimum becomes 0 and the maximum becomes the Value of a Time parsed from seven days.
        /// </summary>
        public override Calsaria.Support.Units.Unit GetUnitInstance()
        {
            this._minimumValue = 0;
            this._maximumValue = new Calsaria.Support.Units.Time("7d").Value;

            return new Calsaria.Support.Units.Time(0L);
        }
    }
}
