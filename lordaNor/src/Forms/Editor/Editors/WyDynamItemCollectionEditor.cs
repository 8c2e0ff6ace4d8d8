/*
 * Drop-down editor for properties that hold a set of input elements. It rebuilds a reused panel
 * with one checkable WyDynamElementControl per candidate, choosing candidates by the property's
 * ListTypeAttribute and pre-checking those the edited object already contains. After the drop-down
 * closes, every checked element is added to the edited object and every unchecked one removed. It
 * then notifies the editor window and returns the property's current value.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;

using lordaNor.Elements;

using lordaNor.Forms.Editor.Attributes;
using lordaNor.Controls;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements;

namespace lordaNor.Forms.Editor.Editors
{
  class WyDynamItemCollectionEditor : UITypeEditor
  {

    /// <summary>
    /// One panel serves every drop-down of this editor instance; FillFlowlayoutPanel disposes its
    /// old controls before adding new ones.
    /// </summary>
    private FlowLayoutPanel _flowLayoutPanel = new FlowLayoutPanel()
    {
      FlowDirection = FlowDirection.TopDown,
      WrapContents = false,
      AutoScroll = true,
    };

    private IWindowsFormsEditorService _editorService = null;

    #region Editor base methods


    public override bool IsDropDownResizable
    {
      get
      {
        return true;
      }
    }

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.DropDown;
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      // The edited object must implement IWyInputElementContainer, since the loop after the
      // drop-down calls it for every listed element.
      IWyInputElementContainer ielc = context.Instance as IWyInputElementContainer;

      if (provider != null)
      {
        _editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
      }

      if (_editorService != null)
      {

        FillFlowlayoutPanel(context, provider);

        // DropDownControl blocks until the drop-down closes, so the check states read next are the
        // user's final choices.
        _editorService.DropDownControl(_flowLayoutPanel);

        // Every listed element is synced, not only changed ones; adding an already-contained
        // element or removing an absent one is left to the container.
        foreach(WyDynamElementControl dec in _flowLayoutPanel.Controls)
        {
          if(dec.Checked)
          {
            ielc.AddInputElement(dec.Element as IWyInputElement);
          }
          else
          {
            ielc.RemoveInputElement(dec.Element as IWyInputElement);
          }
        }

        EditorWindow.NotifiyProgramChanged(context.Instance as IWyDynamElement);
        // Mono's grid stores the returned value even when it is the one handed in; a chart hands
        // out a copy of its list, so return the list as it is now
        return context.PropertyDescriptor.GetValue(context.Instance);
      }
      // Without an editor service nothing is shown and the value is returned unchanged.
      return value;
    }

    private void FillFlowlayoutPanel(ITypeDescriptorContext context, IServiceProvider provider)
    {

      // Without a ListTypeAttribute the switch is skipped and the panel stays empty.
      ListTypeAttribute listTypeAttribute = context.PropertyDescriptor.Attributes[typeof(ListTypeAttribute)] as ListTypeAttribute;

      // Disposing a control removes it from its parent's Controls, so walking from the end keeps
      // the remaining indexes valid.
      for (int i = _flowLayoutPanel.Controls.Count - 1; i >= 0; i--)
      {
        _flowLayoutPanel.Controls[i].Dispose();
      }
      _flowLayoutPanel.Controls.Clear();

      if (listTypeAttribute != null)
      {
        switch (listTypeAttribute.ListType)
        {
          case ListType.InputElements:
            foreach (IWyInputElement inputElement in (context.Instance as IWyDynamElement).Program.InputElements)
            {

              WyDynamElementControl dec = new WyDynamElementControl(inputElement, true)
              {
                Checked = (context.Instance as IWyInputElementContainer).ContainsInputElement(inputElement)
              };
              _flowLayoutPanel.Controls.Add(dec);
            }

            break;

          // Candidates come from the output element's sampler; with no sampler the panel is left
          // empty.
          case ListType.InputElementsFromSampler:
            IWyOutputElement ioe = context.Instance as IWyOutputElement;
            if (ioe.SamplerElement == null) break;

            foreach (IWyInputElement inputElement in (context.Instance as IWyOutputElement).SamplerElement.InputElements)
            {

              WyDynamElementControl dec = new WyDynamElementControl(inputElement, true)
              {
                Checked = ioe.ContainsInputElement(inputElement)
              };
              _flowLayoutPanel.Controls.Add(dec);
            }
            break;


          // Samplers are enumerated as IWyInputElement, so each sampler must implement that
          // interface or the loop throws InvalidCastException.
          case ListType.SamplerElements:
            foreach (IWyInputElement sampler in (context.Instance as IWyDynamElement).Program.SamplerElements)
            {

              WyDynamElementControl dec = new WyDynamElementControl(sampler, true)
              {
                Checked = (context.Instance as IWyInputElementContainer).ContainsInputElement(sampler)
              };
              _flowLayoutPanel.Controls.Add(dec);
            }

            break;
        }
      }

      // Height is capped at half the working area of the panel's screen; a 1040-pixel-high area
      // caps it at 520, and AutoScroll reaches the rest.
      Size size = _flowLayoutPanel.PreferredSize;
      Int32 heightLimit = Screen.GetWorkingArea(_flowLayoutPanel).Height / 2;

      if (_flowLayoutPanel.PreferredSize.Height > heightLimit)
      {
        size.Height = heightLimit;
      }

      _flowLayoutPanel.Size = size;
    }
    #endregion

  }
}
