/*
 * Edits a Color in the property grid through a dropdown ThemeColorPicker. EditValue seeds the
 * picker with the current value, shows it through the editor service and returns the picked colour
 * only after ColorSelected has fired. PaintValue draws the swatch for the value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace Calsaria.Support.Controls
{
    /// <summary>
    /// Property grid editor for a Color: drops down a ThemeColorPicker, closes as soon as a colour
    /// is picked and shows the current colour as a swatch beside the value.
    /// </summary>
    public class ColorPickerTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService editorService = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            // Without the editor service no dropdown can be shown, so the value comes back
            // unchanged.
            if (editorService == null)
            {
                return value;
            }

            ThemeColorPicker picker = new ThemeColorPicker();
            // Values that are not a Color leave the picker at its default black.
            if (value is Color)
            {
                picker.Color = (Color)value;
            }
            // DropDownControl blocks until the dropdown closes, and this flag is set only by a
            // pick, so closing the dropdown without picking returns the original value.
            bool selected = false;
            picker.ColorSelected += (sender, e) => { selected = true; editorService.CloseDropDown(); };
            editorService.DropDownControl(picker);
            return selected ? picker.Color : value;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            // Anything other than a Color paints nothing in the swatch box.
            if (e.Value is Color)
            {
                using (SolidBrush brush = new SolidBrush((Color)e.Value))
                {
                    e.Graphics.FillRectangle(brush, e.Bounds);
                }
            }
        }
    }
}
