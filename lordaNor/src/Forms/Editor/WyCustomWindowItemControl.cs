/*
 * Hosts the previews of a custom window's display elements and reports selection, move and scale
 * of those items through events. Each element attaches itself through StartPreview, with this
 * control as the host. Previews start on load and are restarted by closing every hosted preview
 * control and starting them all again. A click on the empty background selects nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using lordaNor.Elements.OutputElements.DisplayElements;

namespace lordaNor.Forms.Editor
{
  /// 
  /// Represents a control inside a 
  /// 
  /// 
  /// This control raises an event or not, depending on the selected CustomWindowItem
  /// 
  internal partial class WyCustomWindowItemControl : UserControl
  {
    public delegate void CustomWindowItemModifiedHandler(WyCustomWindowItemControl customWindowItemControl,
                                                         IWyDisplayElement customWindowItem);

    public IWyDisplayElement SelectedItem { get; private set; }
    public IEnumerable<IWyDisplayElement> CustomWindowItems { get; private set; }

    /// <summary>
    /// All three events start with empty handlers, so raising them needs no subscriber.
    /// </summary>
    public event CustomWindowItemModifiedHandler SelectedItemChanged = delegate { };

    public event CustomWindowItemModifiedHandler SelectedItemMoved = delegate { };

    public event CustomWindowItemModifiedHandler SelectedItemScaled = delegate { };

    public WyCustomWindowItemControl(IEnumerable<IWyDisplayElement> customWindowItems,
                                     IWyDisplayElement selectedCustomWindowItem)
    {
      InitializeComponent();
      SelectedItem = selectedCustomWindowItem;
      CustomWindowItems = customWindowItems;
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      foreach (IWyDisplayElement customWindowItem in CustomWindowItems)
      {
        customWindowItem.StartPreview(this);
      }
    }

    public void ReloadCustomItems()
    {
      ParentCloses();
      foreach (IWyDisplayElement customWindowItem in CustomWindowItems)
      {
        customWindowItem.StartPreview(this);
      }
    }

    public void ParentCloses()
    {
      // A copy, since ClosePreview removes the item from Controls.
      foreach (var control in Controls.Cast<Control>().ToArray())
      {
        var previewItem = control as IWyDisplayElement;
        // Only child controls that are display elements are closed; other children stay.
        if (previewItem != null)
          previewItem.ClosePreview();
      }
    }

    protected override void OnClick(EventArgs e)
    {
      base.OnClick(e);
      RaiseElementSelectedEvent(null);
    }

    public void RaiseElementSelectedEvent(IWyDisplayElement customWindowItem)
    {
      // Selecting the same item again, including null twice, raises nothing.
      if (SelectedItem == customWindowItem)
        return;
      SelectedItem = customWindowItem;
      SelectedItemChanged?.Invoke(this, customWindowItem);
    }

    public void RaiseElementMovedEvent(IWyDisplayElement customWindowItem)
    {
      // Move and scale events fire on every call, with no check against the current selection.
      SelectedItemMoved?.Invoke(this, customWindowItem);
    }

    public void RaiseElementScaledEvent(IWyDisplayElement customWindowItem)
    {
      SelectedItemScaled?.Invoke(this, customWindowItem);
    }
  }
}
