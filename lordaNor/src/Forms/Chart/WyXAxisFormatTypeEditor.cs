using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;

using ZedGraph;

namespace lordaNor.Forms.Chart
{
    class WyXAxisFormatTypeEditor : UITypeEditor
    {
        #region Constructor
            public WyXAxisFormatTypeEditor() { /* NOP */ }
        #endregion

        #region Data Members
            private IWindowsFormsEditorService _editorService;
            private ListBox _listBox;
        #endregion

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // This ensures that our user interface editor object has handles to all the services that we need in order to
            // display a drop down list box and then destroy it when required to.
            if (provider != null)
            {
                _editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            }

            // Build out the list box we will use in the drop down.
            if (_listBox == null)
            {
                _listBox = new ListBox();

                foreach (WyXAxisFormatType xAxisFormatType in Enum.GetValues(typeof(WyXAxisFormatType)))
                {
                    EnumWrapper xAxisFormatWrapper = new EnumWrapper(xAxisFormatType);
                    _listBox.Items.Add(xAxisFormatWrapper);
                    if ((WyXAxisFormatType)value == xAxisFormatType)
                    {
                        _listBox.SelectedItem = xAxisFormatWrapper;
                    }
                }

                _listBox.Height = _listBox.PreferredHeight + _listBox.Margin.Vertical;

                _listBox.SelectedValueChanged += new EventHandler(HandleItemSelectedEvent);
            }

            // Match the list box selection to the current value each time the drop down is shown.
            _listBox.SelectedValueChanged -= new EventHandler(HandleItemSelectedEvent);
            foreach (EnumWrapper item in _listBox.Items)
            {
                if ((WyXAxisFormatType)value == item.Value)
                {
                    _listBox.SelectedItem = item;
                }
            }
            _listBox.SelectedValueChanged += new EventHandler(HandleItemSelectedEvent);

            if (_editorService != null)
            {
                _editorService.DropDownControl(_listBox);
                value = ((EnumWrapper)_listBox.SelectedItem).Value;
            }

            return value;
        }

        private void HandleItemSelectedEvent(object sender, EventArgs e)
        {
            _editorService.CloseDropDown();
        }

        #region Nested type: EnumWrapper
        private class EnumWrapper
        {
            public EnumWrapper(WyXAxisFormatType xAxisFormatType)
            {
                Value = xAxisFormatType;
            }

            public WyXAxisFormatType Value { get; set; }

            public override string ToString()
            {
                return WyXAxisFormatTypeConverter.ConvertToString(Value);
            }

        }
        #endregion
    }
}
