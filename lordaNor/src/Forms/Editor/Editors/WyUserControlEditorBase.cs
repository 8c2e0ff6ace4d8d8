/*
 * Base for property-grid editors that show a reusable control in a drop-down. EditValue gets the
 * editor service and passes the current value and owning object to SetValue. It then blocks in
 * DropDownControl until the drop-down closes, reads a Result through GetValue, and flags the
 * owning element as changed if the Result says so. Subclasses supply only SetValue and GetValue.
 * Any exception is logged and the original value returned, so a failing edit leaves the property
 * as it was.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using lordaNor.Elements;

namespace lordaNor.Forms.Editor.Editors
{
  /// <summary>
  /// Abstract editor to bundle common code
  /// </summary>
  abstract class WyUserControlEditorBase : UITypeEditor
  {
    public delegate void CloseDropDownHandler();
    #region struct

    /// <summary>
    /// Pairs the value to store with whether a change should be reported; the single-argument
    /// constructor always marks it changed.
    /// </summary>
    public struct Result
    {
      private bool   _hasChanged;
      private object _changedValue;

      public bool HasChanged   => _hasChanged;
      public object ChangedValue => _changedValue;

      public Result(object changedValue, bool hasChanged)
      {
        _hasChanged   = hasChanged;
        _changedValue = changedValue;
      }
      public Result(object changedValue)
      {
        _hasChanged   = true;
        _changedValue = changedValue;
      }
    }
    #endregion

    #region fields

    /// <summary>
    /// Fetched anew on each EditValue and kept so CloseDropDown can close the open drop-down; it is
    /// null until the first edit finds the service.
    /// </summary>
    private IWindowsFormsEditorService _editorService;
    /// <summary>
    /// One control per editor instance, reused for every edit, so SetValue must reset all of its
    /// state.
    /// </summary>
    protected readonly Control         _control;

    #endregion

    #region abstracts 

    /// <summary>
    /// Sets the initial value on the control
    /// </summary>
    /// <param name="control">the typed control no media type tests are necessary</param>
    /// <param name="value">the value that is currently set on the property</param>
    public abstract void SetValue(Control control, object value, object parent);

    /// <summary>
    /// Gets the value from the control when the control closes
    /// </summary>
    /// <param name="control">the typed control no media type tests are necessary</param>
    public abstract Result GetValue(Control control);
    #endregion

    #region constructor, destructor

    public WyUserControlEditorBase(Control control)
    {
      _control = control;
    }

    #endregion

    #region overrides

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.DropDown;
    }

    public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
    {
      if (provider != null)
      {
        _editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
      }

      try
      {
        if (_editorService != null)
        {
          object parent = context.Instance;
          SetValue(_control, value, parent);
          _editorService.DropDownControl(_control);
          Result result = GetValue(_control);
          if (result.HasChanged)
          {
            // the grid stores the value only after this returns (and Mono's grid reports no change
            // when the property reads back otherwise, as a sensor's name does): notify after that
            IWyDynamElement element = context.Instance as IWyDynamElement;
            _control.BeginInvoke(new MethodInvoker(() => EditorWindow.NotifiyProgramChanged(element)));
          }
          // ChangedValue is returned even when HasChanged is false, so GetValue must then carry
          // the current value.
          return result.ChangedValue;
        }
      }
      catch(System.AccessViolationException ex)
      {
        WyBus.WyDal.LogError(nameof(WyUserControlEditorBase), ex.ToString());
      }
      catch (System.Exception ex)
      {
        WyBus.WyDal.LogError(nameof(WyUserControlEditorBase), ex.ToString());
      }
      return value;
    }

    protected void CloseDropDown()
    {
        _editorService.CloseDropDown();
    }

    #endregion
  }
}
