/*
 * Hosts a theme colour picker on a tool strip and relays its events to whoever owns the item.
 * Colour selections pass straight through ColorSelected, and Color reads and writes the picker's
 * colour directly.
 */
namespace Calsaria.Support.Controls
{
    using System.Windows.Forms;

    public class ThemeColorPickerToolStripItem : ToolStripControlHost
    {
        public ThemeColorPicker ThemeColorPicker => this.Control as ThemeColorPicker;

        public System.Drawing.Color Color
        {
            get => this.ThemeColorPicker.Color;
            set => this.ThemeColorPicker.Color = value;
        }

        public event Calsaria.Support.Controls.ThemeColorPicker.colorSelected ColorSelected;
        public event Calsaria.Support.Controls.ThemeColorPicker.moreColorWindowShow ShowCustomMoreColorWindow;

        public ThemeColorPickerToolStripItem() :
            base(new ThemeColorPicker(), "Color Picker")
        {
            this.ThemeColorPicker.ColorSelected += this.OnColorSelected;
            this.ThemeColorPicker.ShowCustomMoreColorWindow += OnShowCustomMoreColorWindow;
        }

        protected virtual void OnColorSelected(object sender, ColorSelectedArg e) => this.ColorSelected?.Invoke(sender, e);

        /// <summary>
        /// When the picker asks for a fuller colour window, a handler on ShowCustomMoreColorWindow
        /// replaces the built-in dialog entirely; with no subscriber, the picker's own
        /// ShowMoreColor opens instead.
        /// </summary>
        protected virtual void OnShowCustomMoreColorWindow(object sender)
        {
            if (this.ShowCustomMoreColorWindow != null)
                this.ShowCustomMoreColorWindow(sender);
            else
                this.ThemeColorPicker.ShowMoreColor();
        }
    }
}
