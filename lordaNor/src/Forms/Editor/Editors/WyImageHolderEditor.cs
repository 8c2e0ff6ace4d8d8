/*
 * Property-grid editor for ImageHolder values that draws a small preview of the image in the grid
 * cell. It opens a modal WySelectImageHolderForm to choose a new image. The editor service is
 * fetched from the provider on each edit. After the dialog closes, the form's ImageHolder replaces
 * the value and the owning element is flagged as changed. A null holder or a missing service
 * leaves the value untouched.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel;
using static lordaNor.Elements.OutputElements.DisplayElements.WyImage;

namespace lordaNor.Forms.Editor.Editors
{
  class WyImageHolderEditor : UITypeEditor
  {
    #region fields
    IWindowsFormsEditorService _editorService;
    #endregion

    #region overrides

    public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.Modal;
    }

    public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
    {
      return true;
    }

    /// <summary>
    /// Values that are not an ImageHolder get only the base painting; a holder's image is stretched
    /// into the cell's bounds.
    /// </summary>
    public override void PaintValue(PaintValueEventArgs e)
    {
      base.PaintValue(e);

      ImageHolder imageHolder = e.Value as ImageHolder;
      if(imageHolder != null)
      {
        e.Graphics.DrawImage(imageHolder.Image, e.Bounds);
      }
    }
    #endregion

    #region Editor

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      ImageHolder imageHolder = value as ImageHolder;

      if(provider != null)
      {
        _editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
      }

      if(_editorService != null)
      {
        if(imageHolder != null)
        {
          WySelectImageHolderForm imageHolderForm = new WySelectImageHolderForm(imageHolder);
          _editorService.ShowDialog(imageHolderForm);
          // The dialog result is not checked, so the form's holder is taken and the change is
          // reported however the dialog was closed.
          value = imageHolderForm.ImageHolder;
          imageHolderForm.Dispose();

          EditorWindow.NotifiyProgramChanged(context.Instance as Elements.IWyDynamElement);
        }
      }
      return value;
    }
    #endregion
  }
}
