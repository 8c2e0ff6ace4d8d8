/*
 * Shows a one-row grid with the latest reading of each input element. As soon as every input has a
 * valid reading at a sample position they all share, it freezes that row and asks the program to
 * stop. Stop then writes the row through the exporter's file format. Start must run first: it sets
 * the parent and adds one column per input, in InputElements order, and ExecuteCycle and Stop
 * index cells by that column position. _valueStored keeps later cycles from overwriting the
 * captured row.
 */
using System;
using System.Windows.Forms;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements.UnifiedDataExport;

namespace lordaNor.Elements.OutputElements.UnifiedDataExport
{
  internal partial class WyExportModeControlSingleValue : UserControl, IWyExportModeWindow
  {
    private WyDataExporter _parentDataExporter;
    private BindingSource _source = new BindingSource();
    /// <summary>
    /// Set once a complete row has been captured, and reset only by Start.
    /// </summary>
    private bool _valueStored;

    public WyExportModeControlSingleValue()
    {
      InitializeComponent();
    }

    public void Start( WyDataExporter parentDataExporter )
    {
      _parentDataExporter = parentDataExporter;
      _valueStored = false;
      labelDataExporterName.Text = _parentDataExporter.ElementName;
      labelFolderName.Text = "Stores to: "
                           + _parentDataExporter.DataExporterFilePath.CompactFolderPath + @"\"
                           + _parentDataExporter.DataExporterFilePath.CompactFileName
                           + WyDataExporterFileFormatFactory.GetExtension( _parentDataExporter.DataExporterFileFormatType );
      foreach ( IWyInputElement input in parentDataExporter.InputElements )
      {
        // Column i matches InputElements[i], which is the order ExecuteCycle fills cells and Stop
        // reads them.
        dataGridView.Columns.Add( input.ElementId.ToString(), input.ElementName );
      }
      dataGridView.RowCount = 1;
      // Only one row exists. The mode converter sets NumberOfValues to 1 for this mode, so
      // ValueNames[0] is available as its label.
      for ( int r = 0; r < 1; r++ )
      {
        dataGridView.Rows[r].HeaderCell.Value = _parentDataExporter.ValueNames[r];
      }
    }

    public void ExecuteCycle( DateTime cycleTime )
    {
      if ( _valueStored ) return;

      // show the last angles
      int i = 0;
      // Smallest sample count across all inputs, so that index minNbValues-1 exists in every
      // sampler. For example, counts of 5, 3 and 4 give 3, and index 2 is read from each input.
      int minNbValues = Int32.MaxValue;
      foreach ( IWyInputElement input in _parentDataExporter.InputElements )
      {
        minNbValues = Math.Min( minNbValues, _parentDataExporter.SamplerElement[input].Count );
        // Until a row is captured, each cell shows that input's latest reading.
        dataGridView[i, 0].Value = new WyFormattableAngleData( _parentDataExporter,
                                                               _parentDataExporter.SamplerElement[input].Last );
        ++i;
      }

      if ( minNbValues > 0 )
      {
        // show the next Value to be stored
        bool readyToStore = true;

        WyAngleData[] angleData = new WyAngleData[_parentDataExporter.InputElements.Count];
        for ( int ii = 0; ii < _parentDataExporter.InputElements.Count; ++ii )
        {
          IWyInputElement input = _parentDataExporter.InputElements[ii];
          angleData[ii] = _parentDataExporter.SamplerElement[input].GetAngleData( minNbValues - 1 );
          // One invalid reading drops the capture for this cycle; the next cycle tries again.
          if ( !angleData[ii].IsValidValue )
          {
            readyToStore = false;
            break;
          }
        }

        if ( readyToStore )
        {
          for ( int ii = 0; ii < _parentDataExporter.InputElements.Count; ++ii )
          {
            dataGridView[ii, 0].Value = new WyFormattableAngleData( _parentDataExporter, angleData[ii] );
          }

          // The row isn't written here; the values stay in the grid, and Stop writes them.
          _parentDataExporter.Program.RequestStop();

          _valueStored = true;
        }
      }
    }

    public void Stop()
    {
      if ( !_valueStored ) return;
      // write the result into the data file
      for ( int row = 0; row < dataGridView.RowCount; ++row )
      {
        DateTime startTime = DateTime.MinValue;
        WyAngleData?[] angleData = new WyAngleData?[_parentDataExporter.InputElements.Count];
        for ( int col = 0; col < angleData.Length; ++col )
        {
          // Cells that hold no reading leave their entry null. startTime comes from the last
          // column that holds a reading, or stays DateTime.MinValue when no column does.
          if ( dataGridView[col, row].Value is WyFormattableAngleData formattable )
          {
            angleData[col] = formattable.AngleData;
            var validity = formattable.AngleData.Validity ?? new WyTimeRange();
            startTime = validity.StartTime;
          }
        }
        _parentDataExporter.DataExpoterFileFormat.WriteValueLine( startTime, angleData );
      }
    }

    public void Terminate()
    {
    }

    private void buttonOpenFolder_Click( object sender, EventArgs e )
    {
      // Process.Start with a folder path hands it to the Windows shell, which opens the folder.
      System.Diagnostics.Process.Start( _parentDataExporter.DataExporterFilePath.ExpandedFolderPath );
    }
  }
}
