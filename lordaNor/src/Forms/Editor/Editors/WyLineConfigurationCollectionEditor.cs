/*
 * Collection editor for line configurations in which items can be selected only one at a time and
 * can never be removed, and no new instance is ever built.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;

namespace lordaNor.Forms.Editor.Editors
{
  class WyLineConfigurationCollectionEditor : System.ComponentModel.Design.CollectionEditor
  {
    public WyLineConfigurationCollectionEditor(Type type) : base(type)
    { }

    protected override bool CanSelectMultipleInstances()
    {
      return false;
    }

    protected override bool CanRemoveInstance(object value)
    {
      return false;
    }
    
    protected override object CreateInstance(Type itemType)
    {
      return null;
    }
  }
}
