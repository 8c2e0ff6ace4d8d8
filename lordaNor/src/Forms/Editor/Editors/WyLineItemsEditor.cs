using System.Collections.Generic;
using System.Windows.Forms;
using lordaNor.Forms.Chart;

namespace lordaNor.Forms.Editor.Editors
{
    /// <summary>
    /// The Editor for line renderer collections
    /// </summary>
    /// <seealso cref="lordaNor.Forms.Editor.Editors.WyUserControlEditorBase" />
    internal class WyLineItemsEditor : WyUserControlEditorBase
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="WyLineItemsEditor"/> class.
        /// </summary>
        public WyLineItemsEditor()
          : base(new WyLineItemsEditorControl())
        {
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="value">The value.</param>
        /// <param name="parent">The parent.</param>
        public override void SetValue(Control control, object value, object parent)
        {
            WyLineItemsEditorControl lineItemsEditorControl = control as WyLineItemsEditorControl;
            IEnumerable<WyLineItem> lineItems = value as IEnumerable<WyLineItem>;
            if (lineItemsEditorControl != null && lineItems != null)
            {

                lineItemsEditorControl.LineItems = lineItems;
            }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <returns>The current value</returns>
        public override Result GetValue(Control control)
        {
            var lineItemsEditorControl = control as WyLineItemsEditorControl;

            return new Result(lineItemsEditorControl.LineItems, lineItemsEditorControl.HasChanged);
        }
    }
}
