/*
 * Drop-down editor for a property that references one element. It builds a tree of candidate
 * elements chosen by the property's ListTypeAttribute, leaving out the edited element itself, and
 * preselects the current value. The first node click closes the drop-down, and the selected node's
 * attached item becomes the new value. It also paints the value's element icon in the grid cell.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;

using lordaNor.Forms.Editor.Attributes;

using lordaNor.Resources;
using lordaNor.Elements;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements;

namespace lordaNor.Forms.Editor.Editors
{
  class WyDynamItemEditor : UITypeEditor
  {

    /// <summary>
    /// The service is fetched on each edit and kept, because the click handler needs it to close
    /// the drop-down.
    /// </summary>
    private IWindowsFormsEditorService _editorService = null;
    /// <summary>
    /// Created on the first edit and reused afterwards; RefreshListBox clears and refills it each
    /// time.
    /// </summary>
    private TreeView _availableElements = null;
    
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


      if (provider != null)
      {
        _editorService = provider.GetService(typeof(IWindowsFormsEditorService))as IWindowsFormsEditorService;
      }

      if (_availableElements == null) 
      {
        _availableElements = new TreeView()
        {
          ImageList = WyEditorTreeNode.ImageList,
          ShowLines = false,
        };
      }


      if(_editorService != null)
      {
        RefreshListBox(
          context.Instance as IWyDynamElement,
          value as IWyDynamElement,
          context.PropertyDescriptor.Attributes[typeof(ListTypeAttribute)] as ListTypeAttribute);

        // The handler is attached only while the drop-down is open and removed afterwards, so the
        // reused tree never gathers duplicate handlers; removing with a new delegate works because
        // delegates compare by target and method.
        _availableElements.NodeMouseClick += new TreeNodeMouseClickEventHandler(ElementSelectedHandler);
        _editorService.DropDownControl(_availableElements);
        _availableElements.NodeMouseClick -= new TreeNodeMouseClickEventHandler(ElementSelectedHandler);

        // Only a WyEditorTreeNode carries an element; with no selection, or with the plain text
        // hint node, the old value is kept.
        if(_availableElements.SelectedNode is WyEditorTreeNode)
        {
          value = (_availableElements.SelectedNode as WyEditorTreeNode).AttachedItem;
        }
      }

      return value;
    }

    private void ElementSelectedHandler(object sender, TreeNodeMouseClickEventArgs e)
    {
      _editorService.CloseDropDown();
    }


    private void RefreshListBox(IWyDynamElement element, IWyDynamElement value, ListTypeAttribute listTypeAttribute)
    {
      IWyInputElementContainer ec = element as IWyInputElementContainer;

      _availableElements.Nodes.Clear();

      // The hint is a plain TreeNode, so it can never be picked as a value.
      if (listTypeAttribute == null)
      {
        _availableElements.Nodes.Add("Define a ListTypeAttribute!");
      }

      else
      {
        switch (listTypeAttribute.ListType)
        {
          case ListType.InputElements:
          // SensorElements uses the same input list but keeps only WySensorAngle elements.
          case ListType.SensorElements:
            foreach (IWyDynamElement inputElement in element.Program.InputElements)
            {
              // The edited element is skipped, so it cannot reference itself.
              if (inputElement == element)
              {
                continue;
              }

              if(listTypeAttribute.ListType == ListType.SensorElements && !(inputElement is WySensorAngle))
              {
                continue;
              }


              WyEditorTreeNode node = new WyEditorTreeNode(inputElement);
              _availableElements.Nodes.Add(node);
              if (inputElement == value)
              {
                _availableElements.SelectedNode = node;
              }
            }
           
            break;

          case ListType.InputElementsFromSampler:
            // An output element without a sampler gets an empty tree.
            if ((element as IWyOutputElement).SamplerElement != null)
            {
              foreach (IWyDynamElement inputElement in (element as IWyOutputElement).SamplerElement.InputElements)
              {
                if (inputElement == element)
                {
                  continue;
                }

                WyEditorTreeNode node = new WyEditorTreeNode(inputElement);
                _availableElements.Nodes.Add(node);
                if (inputElement == value)
                {
                  _availableElements.SelectedNode = node;
                }
              }
            }
           
            break;


          case ListType.SamplerElements:
            foreach (IWyDynamElement sampler in element.Program.SamplerElements)
            {
              if (sampler == element)
              {
                continue;
              }

              WyEditorTreeNode node = new WyEditorTreeNode(sampler);
              _availableElements.Nodes.Add(node);
              if (sampler == value)
              {
                _availableElements.SelectedNode = node;
              }
            }

            break;
        }

        if(_availableElements.SelectedNode != null)
          _availableElements.SelectedNode.EnsureVisible();
        // One row per node plus room for a scroll bar; with ItemHeight 16, Margin.Vertical 6 and 5
        // nodes that is 110 pixels plus the scroll bar height.
        _availableElements.Height =
          (_availableElements.ItemHeight + _availableElements.Margin.Vertical) *
          _availableElements.Nodes.Count + SystemInformation.HorizontalScrollBarHeight;
        _availableElements.Width = _availableElements.PreferredSize.Width;
      }
    }

    public override bool GetPaintValueSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    public override void PaintValue(PaintValueEventArgs e)
    {
      Image image = ResourcesHelper.GetElementIcon(e.Value as IWyDynamElement);
      if (image != null)
      {
        // The icon is centered in the cell and shifted by one pixel; for a 20-wide cell at X 0 and
        // a 16-wide image, x is 0 + 2 + 1 = 3.
        int x = e.Bounds.X + (e.Bounds.Width - image.Width) / 2 + 1;
        int y = e.Bounds.Y + (e.Bounds.Height - image.Height) / 2 + 1;

        e.Graphics.DrawImage(
          image,
          x, y,
          image.Width, image.Height);
      }
    }
    #endregion
  }
}
