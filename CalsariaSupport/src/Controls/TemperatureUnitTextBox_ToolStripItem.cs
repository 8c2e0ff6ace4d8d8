/*
 * Hosts a TemperatureUnitTextBox as a tool strip item by passing a new instance to the base
 * wrapper.
 */
using System.Windows.Forms;
using Calsaria.Support.Units;

namespace Calsaria.Support.Controls
{
    public class TemperatureUnitTextBox_ToolStripItem : UnitTextBox_ToolStripItem
    {
        public TemperatureUnitTextBox_ToolStripItem() : base(new TemperatureUnitTextBox()) {}
    }
}
