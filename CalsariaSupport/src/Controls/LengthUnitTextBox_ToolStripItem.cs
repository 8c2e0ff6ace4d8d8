/*
 * Hosts a LengthUnitTextBox in a tool strip and exposes its Length directly.
 */
using System.Windows.Forms;
using Calsaria.Support.Units;

namespace Calsaria.Support.Controls
{
    public class LengthUnitTextBox_ToolStripItem : UnitTextBox_ToolStripItem
    {
        /// <summary>
        /// Returns null when the hosted control is not a LengthUnitTextBox.
        /// </summary>
        public LengthUnitTextBox LengthUnitTextBox => Control as LengthUnitTextBox;

        public Length Length => LengthUnitTextBox.Length;

        public LengthUnitTextBox_ToolStripItem() : base(new LengthUnitTextBox()) {}
    }
}
