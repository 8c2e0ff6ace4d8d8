/*
 * Writes exported angle readings into vsdb database files. Open picks the target path: depending
 * on the handling mode it asks the user, keeps the path, or deletes an existing file. CreateFile
 * builds the database for a file index and stores a measurement configuration, the input elements
 * and, in manual modes, the value names. BeginWrite and EndWrite put one transaction around each
 * batch on every open file. WriteValue stores single continuous readings and WriteValueLine stores
 * one row of constant values. Close closes and forgets all files. The configuration id and the
 * value-name index are shared across these calls.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using lordaNor.Forms;
using lordaNor.WyBus;

namespace lordaNor.Elements.OutputElements.UnifiedDataExport
{
  internal class WyDataExporterFileFormatVsdb : WyDataExporterFileFormat
  {
    List<WyVsdbDatabase> _databaseFiles;
    WyDataExporterFilePath _databaseFilePath;
    /// <summary>
    /// Id returned by the most recently created file. The write methods use it to look up input
    /// element ids and value name ids in whichever file they get.
    /// </summary>
    long _measurementConfigurationId;

    /// <summary>
    /// Counts rows written since Open and chooses the value name for the next row: row 0 uses name
    /// 0, row 1 uses name 1.
    /// </summary>
    int _valueNameIndex;

    public WyDataExporterFileFormatVsdb( WyDataExporter parentDataExporter )
      : base( parentDataExporter )
    {
      _databaseFiles = new List<WyVsdbDatabase>();
    }

    protected override object CreateFile( int fileIndex )
    {
      string newPath;

      // File index 0 gets the plain ".vsdb" name; later files get a " #n" suffix, so index 2
      // passes " #2.vsdb" to GetExpandedFilePath.
      if ( fileIndex == 0 )
      {
        newPath = _databaseFilePath.GetExpandedFilePath( ".vsdb" );
      }
      else
      {
        newPath = _databaseFilePath.GetExpandedFilePath( " #" + fileIndex + ".vsdb" );
      }

      // a file left at this path by an earlier run of the export is replaced
      if ( File.Exists( newPath ) )
      {
        File.Delete( newPath );
      }
      WyVsdbDatabase newFile = WyVsdbDatabase.CreateNewDatabase( newPath );

      // The connection stays open until Close, which closes every file in _databaseFiles.
      newFile.OpenConnection();

      switch ( _parentDataExporter.DataExportMode )
      {
        case WyDataExportMode.Continuous:

          _measurementConfigurationId = newFile.PutMeasurementConfiguration( WyVsdbMeasurementMode.Continuous,
                                                                             GetStartTime( fileIndex ),
                                                                             _parentDataExporter.DataExporterHeader );

          newFile.PutInputElements( _measurementConfigurationId, _parentDataExporter.InputElements );
          break;

        case WyDataExportMode.Manual:
        case WyDataExportMode.SingleValue:

          // Manual and single-value exports use the Constant measurement mode and also store the
          // value names, so that WriteValueLine can refer to them by id.
          _measurementConfigurationId = newFile.PutMeasurementConfiguration( WyVsdbMeasurementMode.Constant,
                                                                             GetStartTime( fileIndex ),
                                                                             _parentDataExporter.DataExporterHeader );

          newFile.PutInputElements( _measurementConfigurationId, _parentDataExporter.InputElements );
          newFile.PutValueNames( _measurementConfigurationId, _parentDataExporter.ValueNames );
          break;

        default:
          // Any other mode throws before the file is added to _databaseFiles.
          throw new NotSupportedException();
      }

      // Adding the file here lets BeginWrite, EndWrite and Close reach every file created so far.
      _databaseFiles.Add( newFile );

      return newFile;
    }

    /// <summary>
    /// Returns false when the user aborts, cancels the save dialog, or when building the path
    /// object throws an IOException; otherwise it returns true.
    /// </summary>
    public override bool Open( DateTime startTime )
    {
      string dbPath = _parentDataExporter.DataExporterFilePath.GetExpandedFilePath( ".vsdb" );

      bool requiresHandling = false;
      _valueNameIndex = 0;

      switch ( _parentDataExporter.DataExporterFileHandlingMode )
      {
        // AlwaysAsk shows the dialog even when no file exists, AskWhenExists only when the file
        // exists, and AlwaysOverwrite deletes an existing file without asking.
        case WyFileCreationHandling.AlwaysAsk:
          requiresHandling = true;
          break;

        case WyFileCreationHandling.AskWhenExists:
          if ( File.Exists( dbPath ) )
          {
            requiresHandling = true;
          }
          break;

        case WyFileCreationHandling.AlwaysOverwrite:
          if ( File.Exists( dbPath ) )
          {
            File.Delete( dbPath );
          }
          break;
      }

      if ( requiresHandling )
      {
        // shows question about file hadling
        var fileHandlingDialog = new WyFileHandlingDialog( _parentDataExporter );
        var result = fileHandlingDialog.ShowDialogWithResult();

        // determine what to do from result
        switch ( result )
        {
          case WyFileHandlingDialog.FileHandlingDialogResults.Abort:
            return false;

          // The path is kept, but the existing file is still deleted below, so its contents are
          // replaced.
          case WyFileHandlingDialog.FileHandlingDialogResults.UseCurrentFile:  // ok use the original file
            break;

          case WyFileHandlingDialog.FileHandlingDialogResults.ChangeFile:  // user wants to change data file
            SaveFileDialog dlg = new SaveFileDialog()
            {
              InitialDirectory = Path.GetDirectoryName( dbPath ),
              FileName = dbPath
            };

            // Any dialog result other than OK or Cancel leaves dbPath unchanged.
            switch ( dlg.ShowDialog() )
            {
              case DialogResult.OK:
                dbPath = dlg.FileName;
                break;

              case DialogResult.Cancel:
                return false;
            }
            break;
        }

        // remove file to be overwritten
        if ( File.Exists( dbPath ) )
        {
          File.Delete( dbPath );
        }
      }



      try
      {
        // An IOException from the path constructor is logged and turns into a false result instead
        // of escaping Open.
        _databaseFilePath = new WyDataExporterFilePath( dbPath );
      }
      catch ( IOException ex )
      { //catch access denied, because file may not be dropped
        WyDal.LogWarning( "WyDataExporterFileFormatVsdb", "IOException Exception: {0}", ex.ToString() );
        return false;
      }

      return true;
    }

    public override void BeginWrite()
    {
      // The base class runs first, then a transaction starts on every open file, so that EndWrite
      // can end them all.
      base.BeginWrite();
      foreach ( var measurementFile in _databaseFiles )
      {
        measurementFile.BeginTransaction();
      }
    }

    public override void WriteValue( Elements.InputElements.IWyInputElement inputElement, WyAngleData angleData )
    {
      var file = (WyVsdbDatabase) GetFile( angleData.Validity.StartTime );
      // we have to check the transaction status, because a file can be opened/created at runtime
      if ( !file.TransactionInProgress() )
        file.BeginTransaction();
      // The input element id is looked up in this file under the current configuration id before
      // the reading is stored.
      file.PutContinuousValue( file.GetInputElementId( _measurementConfigurationId, inputElement ), angleData );
    }

    /// <summary>
    /// angleData needs one entry per input element, in InputElements order, and every entry must
    /// hold a value, because .Value throws on a null entry. With three inputs and _valueNameIndex
    /// 1, this writes three constant values, all tagged with the second value name.
    /// </summary>
    public override void WriteValueLine( DateTime startTime, WyAngleData?[] angleData )
    {
      var file = (WyVsdbDatabase) GetFile( startTime );

      int i = 0;
      var valueNameId = file.GetValueNameId( _measurementConfigurationId, _valueNameIndex );
      foreach ( var inputElement in _parentDataExporter.InputElements )
      {
        if ( angleData[i] != null )
          file.PutConstantValue( file.GetInputElementId( _measurementConfigurationId, inputElement ), valueNameId,
                                 angleData[i].Value );
        ++i;
      }

      // Advancing after every row gives consecutive rows consecutive value names.
      ++_valueNameIndex;
    }

    public override void EndWrite()
    {
      base.EndWrite();
      foreach ( var measurementFile in _databaseFiles )
      {
        measurementFile.EndTransaction();
      }
    }

    public override void Close()
    {
      foreach ( var measurementFile in _databaseFiles )
      {
        measurementFile.CloseConnection();
      }
      // Clearing the list means a later Open and CreateFile start again with no files.
      _databaseFiles.Clear();
    }
  }
}
