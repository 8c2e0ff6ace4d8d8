/*
 * Tool strip item that hosts a new AngleUnitTextBox and invalidates it once after wrapping it.
 */
namespace Calsaria.Support.Controls
{
    public class AngleUnitTextBox_ToolStripItem : UnitTextBox_ToolStripItem
    {
        /// <summary>
        /// Standard Constructor
        /// </summary>
        public AngleUnitTextBox_ToolStripItem()
            : base(new AngleUnitTextBox())
        {
            UnitTextBox.Invalidate();
        }
    }
}
