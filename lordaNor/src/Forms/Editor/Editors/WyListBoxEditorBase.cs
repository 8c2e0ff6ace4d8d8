/*
 * Base for drop-down list editors. EditValue stores the context, provider and value in properties
 * for subclasses, then creates a new ListBox and lets Configure and Fill populate it. It
 * preselects the first item IsSelected accepts and shows the list as a drop-down that closes as
 * soon as the selection changes. Finally it turns the selected item into the result with GetValue
 * and notifies the editor window. EditValue and GetEditStyle are sealed, so subclasses adapt only
 * through these hooks.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using lordaNor.Elements;
using lordaNor.Forms.Editor.Attributes;


namespace lordaNor.Forms.Editor.Editors
{
  /// <summary>
  /// Editor for list boxes
  /// </summary>
  abstract class WyListBoxEditorBase : UITypeEditor
  {

    private IWindowsFormsEditorService _editorService = null;

    #region Abstract Methods

    protected abstract void Fill(ListBox listBox);

    protected abstract bool IsSelected(object o);

    #endregion

    #region Auxiliary properties

    protected ITypeDescriptorContext Context { get; private set; }
    protected IServiceProvider Provider { get; private set; }
    protected object Value { get; private set; }

    protected ListBox ListBox { get; private set; }

    #endregion

    #region Auxiliary methods

    protected virtual void Configure(ListBox listBox){}

    protected virtual object GetValue(object o)
    {
      return o;
    }

    public sealed override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.DropDown;
    }

    public override bool IsDropDownResizable
    {
      get
      {
        return true;
      }
    }

    public sealed override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      // These are set before any hook runs, so Fill, IsSelected and GetValue can read the current
      // context and value.
      Context = context;
      Provider = provider;
      Value = value;

      if(provider != null)
      {
        _editorService = provider.GetService(typeof(IWindowsFormsEditorService))as IWindowsFormsEditorService;
      }

      if(_editorService != null)
      {

        ListBox = new ListBox();
        Configure(ListBox);
        Fill(ListBox);

        // The first accepted item wins; if none is accepted, nothing is preselected.
        foreach (Object o in ListBox.Items)
        {
          if (IsSelected(o))
          {
            ListBox.SelectedItem = o;
            break;
          }
        }

        ListBox.IntegralHeight = false;
        // IntegralHeight is off so the exact height sticks; e.g. PreferredHeight 30, vertical
        // margin 6 and 2 items give 30 + 6 + 6 = 42.
        ListBox.Height = ListBox.PreferredHeight + ListBox.Margin.Vertical + ListBox.Items.Count * 3;

        // The handler is attached only after the preselection, so setting it does not close the
        // drop-down at once.
        ListBox.SelectedValueChanged += new EventHandler(ItemSelectedEventHandler);
        _editorService.DropDownControl(ListBox);

        // The selection is read before the list box is disposed; if nothing was selected, GetValue
        // receives null.
        value = GetValue(ListBox.SelectedItem); 

        ListBox.SelectedValueChanged -= new EventHandler(ItemSelectedEventHandler);
        ListBox.Dispose();

        EditorWindow.NotifiyProgramChanged(context.Instance as IWyDynamElement);

      }

      return value;
    }

    private void ItemSelectedEventHandler(object sender, EventArgs e)
    {
      if(_editorService != null)
        _editorService.CloseDropDown();
    }


    #endregion

  }
}
