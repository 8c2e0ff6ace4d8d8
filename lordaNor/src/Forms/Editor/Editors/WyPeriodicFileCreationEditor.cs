/*
 * Drop-down list editor for a periodic file-creation setting that offers every
 * FileCreationIntervals value. The current entry is the one equal to the existing object's
 * interval. The chosen entry is wrapped in a new WyPeriodicFileCreation.
 */
using System.Windows.Forms;
using lordaNor.Elements.OutputElements;
using lordaNor.Elements.OutputElements.Printing;

namespace lordaNor.Forms.Editor.Editors
{
  class WyPeriodicFileCreationEditor : WyListBoxEditorBase
  {
    protected override void Fill(ListBox listBox)
    {
      foreach (var type in System.Enum.GetValues(typeof(WyPeriodicFileCreation.FileCreationIntervals)))
      {
        listBox.Items.Add(type);
      }
    }

    protected override bool IsSelected(object o)
    {
      var value = Value as WyPeriodicFileCreation;
      return    o is WyPeriodicFileCreation.FileCreationIntervals 
        && value.FileCreationInterval == (WyPeriodicFileCreation.FileCreationIntervals)o;
    }

    protected override object GetValue(object o)
    {
      // A new object is built from the chosen interval rather than changing the existing one.
      return new WyPeriodicFileCreation((WyPeriodicFileCreation.FileCreationIntervals)o);
    }
  }
}
