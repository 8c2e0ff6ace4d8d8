/*
 * Wraps a TimeUnitTextBox as a tool strip item and exposes its time, unit and tick count to the
 * host, with each property forwarding to the inner box.
 */
namespace Calsaria.Support.Controls
{
    public class TimeUnitTextBox_ToolStripItem : UnitTextBox_ToolStripItem
    {
        private const string Category = "Time Unit Tool Strip";

        /// <summary>
        /// The cast holds because the constructor always hands the base a TimeUnitTextBox.
        /// </summary>
        [System.ComponentModel.Category(Category)] public TimeUnitTextBox TimeUnitTextBox => (TimeUnitTextBox) this.UnitTextBox;
        [System.ComponentModel.Category(Category)] public Calsaria.Support.Units.Time Time => this.TimeUnitTextBox.Time;
        [System.ComponentModel.Category(Category)] public Calsaria.Support.Units.TimeUnit TimeUnit
        {
            get => this.TimeUnitTextBox.TimeUnit;
            set => this.TimeUnitTextBox.TimeUnit = value;
        }

        [System.ComponentModel.Category(Category)]
        public long Ticks
        {
            get => this.TimeUnitTextBox.Ticks;
            set => this.TimeUnitTextBox.Ticks = value;
        }

        /// <summary>
        /// Goes through Ticks, so setting a span also refreshes the box's text.
        /// </summary>
        public System.TimeSpan TimeSpan
        {
            get => System.TimeSpan.FromTicks(this.Ticks);
            set => this.Ticks = value.Ticks;
        }


        public TimeUnitTextBox_ToolStripItem() :
            base(new TimeUnitTextBox())
        {
        }


        /// <summary>
        /// After the base handling runs, the text is re-rendered whenever the item moves between
        /// tool strips.
        /// </summary>
        protected override void OnParentChanged(System.Windows.Forms.ToolStrip oldParent, System.Windows.Forms.ToolStrip newParent)
        {
            base.OnParentChanged(oldParent, newParent);
            this.ForceUnitToText();
        }
    }
}
