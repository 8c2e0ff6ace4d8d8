/*
 * Drop-down list of the line dash styles in WyLineItem.AvailableLineStyles, with each row drawn as
 * a black sample line without point symbols. The base list editor calls Configure to set up owner
 * drawing, Fill to add the styles, and IsSelected to mark the entry equal to the current Value.
 * The drawing handler looks styles up by row index, so it relies on Fill adding them in the same
 * order as the list.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using lordaNor.Forms.Chart;

namespace lordaNor.Forms.Editor.Editors
{
  class WyLineStyleEditor : WyListBoxEditorBase
  {
    protected override void Configure(ListBox listBox)
    {
      listBox.DrawItem  += listBox_DrawItem;
      listBox.DrawMode   = DrawMode.OwnerDrawFixed;
      // Fixed 32-pixel rows leave room for the drawn line preview, which replaces the default
      // text.
      listBox.ItemHeight = 32;
    }

    protected override void Fill(ListBox listBox)
    {
      foreach (DashStyle styleType in WyLineItem.AvailableLineStyles)
      {
        listBox.Items.Add(styleType);
      }
    }

    protected override bool IsSelected(object o)
    {
      try
      {
        // If Value is not a DashStyle, for example null, the cast throws; the error is logged and
        // no row is marked.
        return ((DashStyle)o == (DashStyle)Value);
      }
      catch
      {
        WyBus.WyDal.LogError(nameof(WyLineStyleEditor), "Error in IsSelected, could not cast to enum");
        return false;
      }
    }

    private void listBox_DrawItem(object sender, DrawItemEventArgs e)
    {
      var col    = System.Drawing.Color.Black;
      var symbol = new ZedGraph.Symbol(ZedGraph.SymbolType.None, col);
      // The row index maps straight into AvailableLineStyles because Fill added the styles in that
      // order.
      var dash   = WyLineItem.AvailableLineStyles[e.Index];

      e.DrawBackground();
      e.DrawFocusRectangle();
      WyZedLinePreview.Draw(e.Graphics, col, symbol, dash, 1.0f, new System.Drawing.Size(e.Bounds.Location));
    }
  }
}
