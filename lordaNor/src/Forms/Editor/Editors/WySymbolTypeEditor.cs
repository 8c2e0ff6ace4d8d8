/*
 * Drop-down list of the point symbols in WyLineItem.AvailableSymbolTypes, each drawn as a black
 * solid line with that symbol. The base list editor calls Configure to set up owner drawing, Fill
 * to add the symbol types, and IsSelected to mark the one equal to Value. The draw handler indexes
 * AvailableSymbolTypes by row, which matches because Fill adds them in the same order.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using lordaNor.Forms.Chart;
using Calsaria.Support;
using ZedGraph;

namespace lordaNor.Forms.Editor.Editors
{
  class WySymbolTypeEditor : WyListBoxEditorBase
  {
    protected override void Configure(ListBox listBox)
    {
      listBox.DrawItem  += listBox_DrawItem;
      listBox.DrawMode   = DrawMode.OwnerDrawFixed;
      listBox.ItemHeight = 32;
    }

    protected override void Fill(ListBox listBox)
    {
      foreach (SymbolType symbolType in WyLineItem.AvailableSymbolTypes)
      {
        listBox.Items.Add(symbolType);
      }
    }

    protected override bool IsSelected(object o)
    {
      try
      {
        // A Value that is not a SymbolType makes the cast throw; this is logged and treated as not
        // selected.
        return ((SymbolType)o == (SymbolType)Value);
      }
      catch
      {
        Log.E(nameof(WySymbolTypeEditor), "Error in IsSelected, could not cast to enum");
        return false;
      }
    }

    private void listBox_DrawItem(object sender, DrawItemEventArgs e)
    {
      var col      = System.Drawing.Color.Black;
      var symbol   = new ZedGraph.Symbol(WyLineItem.AvailableSymbolTypes[e.Index], col);

      e.DrawBackground();
      e.DrawFocusRectangle();
      // A solid dash is used for every row so the symbol is the only thing that differs between
      // them.
      WyZedLinePreview.Draw(e.Graphics, col, symbol, DashStyle.Solid, 1.0f, new System.Drawing.Size(e.Bounds.Location));
    }
  }
}
