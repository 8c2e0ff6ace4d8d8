/*
 * Designer of CollapsiblePanel and CollapsiblePanelHorizontal: makes the panel's ContentArea a
 * design surface of its own, so controls can be dropped into the body in the forms designer
 * while the header stays fixed.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Calsaria.Support.Controls
{
    public class CollapsiblePanelDesigner : ParentControlDesigner
    {
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);

            Panel contentArea = (component as CollapsiblePanel)?.ContentArea ?? (component as CollapsiblePanelHorizontal)?.ContentArea;
            if (contentArea != null)
            {
                EnableDesignMode(contentArea, "ContentArea");
            }
        }
    }
}
