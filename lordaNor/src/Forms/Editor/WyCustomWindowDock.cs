/*
 * Opens each custom window as a floating preview dock and keeps at most one dock per window in a
 * static registry shared by all editors. Show reuses an open dock or creates a new one, and
 * closing a dock removes it from the registry. Resizing writes the new size back to the window and
 * selects the window in the editor, while clicks on preview items select those items. The static
 * notify methods repaint or rebuild every open dock.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using lordaNor.Elements;
using lordaNor.Elements.OutputElements;
using lordaNor.Elements.OutputElements.DisplayElements;
using WeifenLuo.WinFormsUI.Docking;

namespace lordaNor.Forms.Editor
{
  internal partial class WyCustomWindowDock : DockContent
  {
    private static readonly Dictionary<WyCustomWindow, WyCustomWindowDock> _customWindowList = new Dictionary<WyCustomWindow, WyCustomWindowDock>();
    private readonly EditorWindow _editorWindow;
    private readonly WyCustomWindow _customWindow;
    private WyCustomWindowItemControl _cwiControl;

    public WyCustomWindow CustomWindow
    {
      get { return _customWindow; }
    }

    public EditorWindow EditorWindow
    {
      get { return _editorWindow; }
    }

    public static void Show(EditorWindow editorWindow, WyCustomWindow customWindow)
    {
      if (!_customWindowList.ContainsKey(customWindow))
      {
        _customWindowList.Add(customWindow, new WyCustomWindowDock(editorWindow, customWindow));
        // Because the dock is removed on close, a later Show creates a new dock instead of reusing
        // the closed one.
        _customWindowList[customWindow].FormClosed += CustomWindowClosedHandler;
      }
      _customWindowList[customWindow].Show(editorWindow.DockPanel, DockState.Float);
    }

    private static void CustomWindowClosedHandler(object sender, FormClosedEventArgs e)
    {
      var wcwd = sender as WyCustomWindowDock;
      if (wcwd != null)
        _customWindowList.Remove(wcwd.CustomWindow);
    }

    public static void NotifyPropertyChanged()
    {
      foreach (var item in _customWindowList.Values)
      {
        item.Refresh();
      }
    }

    public static void NotifyCustomItemsChanged()
    {
      foreach (WyCustomWindowDock item in _customWindowList.Values)
      {
        item.ReloadCustomItems();
      }
    }

    private WyCustomWindowDock(EditorWindow editorWindow, WyCustomWindow customWindow)
    {
      _editorWindow = editorWindow;
      _customWindow = customWindow;
      // The editor's selection seeds the item control only when it is a display element; otherwise
      // the control starts with no selection.
      _cwiControl = new WyCustomWindowItemControl(customWindow.DisplayElements, _editorWindow.SelectedElement as IWyDisplayElement);
      _cwiControl.SelectedItemChanged += CwiControlOnSelectedItemChanged;

      InitializeComponent();

      DockAreas = DockAreas.Float;
      Controls.Add(_cwiControl);
      _cwiControl.Dock = DockStyle.Fill;
    }

    protected override void OnLoad(System.EventArgs e)
    {
      base.OnLoad(e);
      Text = _customWindow.ElementName;
      // The stored size is applied before SizeChanged is subscribed, so this first sizing does not
      // run the handler.
      FloatPane.FloatWindow.ClientSize = _customWindow.WindowSize;
      SizeChanged += WyCustomWindowDock_SizeChanged;
    }

    protected override void OnClosed(System.EventArgs e)
    {
      base.OnClosed(e);
      foreach (var element in _customWindow.DisplayElements)
      {
        // Once the dock closes, the previews of all the window's display elements are closed.
        element.ClosePreview();
      }
    }

    public void ReloadCustomItems()
    {
      _cwiControl.ReloadCustomItems();
    }

    private void WyCustomWindowDock_SizeChanged(object sender, System.EventArgs e)
    {
      _customWindow.WindowSize = FloatPane.FloatWindow.ClientSize;
      _editorWindow.SelectedElement = _customWindow;
      // Assigning the same object again refreshes the grid and the button state, so the new size
      // shows in the property panel.
      _editorWindow.PropertyDock.SelectedElement = _editorWindow.PropertyDock.SelectedElement;
    }

    private void CwiControlOnSelectedItemChanged(WyCustomWindowItemControl customWindowItemControl, IWyDisplayElement customWindowItem)
    {
      // When the item selection is cleared, the custom window itself becomes the selection instead
      // of nothing.
      _editorWindow.SelectedElement = customWindowItem ?? (IWyDynamElement)_customWindow;
    }
  }
}
