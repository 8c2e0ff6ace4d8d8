/*
 * Converts an export mode chosen as text in an editor and also adjusts the exporter being edited.
 * The default file name is swapped to the new mode's default only if the current name is still the
 * other mode's default, so a name the user set is kept. Single-value mode also cuts the value
 * names down to one.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace lordaNor.Elements.OutputElements.UnifiedDataExport
{
  class WyDataExportModeConverter : EnumConverter
  {
    public WyDataExportModeConverter()
      : base( typeof( WyDataExportMode ) )
    { }

    public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType )
    {
      return sourceType == typeof( string );
    }

    public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
    {
      Type t = value.GetType();
      if ( t == typeof(string) )
      {
        // Enum.Parse throws when the text isn't a member name of WyDataExportMode.
        WyDataExportMode retVal = (WyDataExportMode) Enum.Parse( EnumType, value as string );
        WyDataExporter exporter = context.Instance as WyDataExporter;

        if ( exporter != null )
        {
          switch ( retVal )
          {
            case WyDataExportMode.Continuous:
            // Any mode not listed falls into this branch and gets the continuous default name.
            default:
              if ( exporter.DataExporterFilePath.CompactFileName.Equals( Resources.Strings.DataExporter_DefaultManualFileName ) )
              {
                exporter.DataExporterFilePath.ExpandedFileName = Resources.Strings.DataExporter_DefaultContinousFileName;
              }
              break;

            case WyDataExportMode.Manual:
            case WyDataExportMode.SingleValue:
              if ( exporter.DataExporterFilePath.CompactFileName.Equals( Resources.Strings.DataExporter_DefaultContinousFileName ) )
              {
                exporter.DataExporterFilePath.ExpandedFileName = Resources.Strings.DataExporter_DefaultManualFileName;
              }
              break;
          }
          switch ( retVal )
          {
            case WyDataExportMode.SingleValue:
              // Single-value mode captures exactly one row, and its control labels that row with
              // ValueNames[0], so exactly one name is kept.
              exporter.ValueNames.NumberOfValues = 1;
              break;
          }
        }
        
        return retVal;
      }
      else
      {
        return base.ConvertFrom( context, culture, value );
      }
    }
  }
}
