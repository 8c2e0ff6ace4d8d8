/*
 * Drops down a list of the units that the edited UnitTextBox's Unit offers, and returns the entry
 * that is selected when the list closes. The editor service is kept in a field so the selection
 * handler can close the dropdown on the first change.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;

namespace Calsaria.Support.Controls
{
    class UnitTypeEditor : UITypeEditor
    {
        private IWindowsFormsEditorService _editorService;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (provider != null)
            {
                // The service from this call replaces any earlier one; with a null provider the
                // field keeps the service from a previous edit.
                _editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            }

            if (_editorService != null)
            {
                UnitTextBox unitControl = context.Instance as UnitTextBox;
                ListBox listBox = new ListBox();
                foreach (Object enuDescription in unitControl.Unit.GetUnitValues())
                {
                    listBox.Items.Add(enuDescription);
                }

                listBox.IntegralHeight = false;
                // With IntegralHeight off, the height is exact: preferred height plus vertical
                // margin plus one pixel per item. For example, 4 items with 3-pixel margins add 6
                // + 4 = 10 pixels.
                listBox.Height = listBox.PreferredHeight + listBox.Margin.Vertical + listBox.Items.Count;
                listBox.SelectedItem = value;
                // The handler is subscribed after the preselection, so setting SelectedItem above
                // can't close the dropdown before it opens.
                listBox.SelectedValueChanged += ItemSelectedEventHandler;

                _editorService.DropDownControl(listBox);
                // Whatever is selected at close is returned, which is the preselected value when
                // the user picks nothing, or null if nothing is selected.
                value = listBox.SelectedItem;
                listBox.Dispose();
            }
            return value;
        }

        private void ItemSelectedEventHandler(object sender, EventArgs e)
        {
            if (_editorService != null)
            {
                _editorService.CloseDropDown();
            }
        }



    }

}
