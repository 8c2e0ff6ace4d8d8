/*
 * Keeps the text that heads each export (operator name, measured object name and a comment) and a
 * show-on-start flag, and stores them in project XML as attributes of one element. A new header
 * starts with empty strings, a copy takes over every field, and the XML constructor reads the same
 * element and attribute names that SaveToXml writes, so the two must change together. The
 * converter below makes a property grid show the header as an expandable entry whose four
 * properties are edited one by one. It also refuses any conversion of the whole object to or from
 * text.
 */
using System;
using System.ComponentModel;
using System.Xml;
using lordaNor.Forms.Editor.Attributes;

namespace lordaNor.Elements.OutputElements.UnifiedDataExport
{
  /// <summary>
  /// The converter lets the property grid expand this object into its editable properties instead
  /// of treating it as a single value.
  /// </summary>
  [TypeConverter(typeof( DataExporterHeaderConverter))]
  internal class WyDataExporterHeader
  {
    #region Constants

    /// <summary>
    /// These names are shared by SaveToXml and the XML constructor; renaming one breaks the loading
    /// of project files saved with the old name.
    /// </summary>
    private const string XmlNodeName = "ExporterHeader";
    private const string XmlAttrShowOnStart = "showOnStart";
    private const string XmlAttrNameOfOperator = "nameOfOperator";
    private const string XmlAttrNameOfObject = "nameOfObject";
    private const string XmlAttrComment = "comment";

    #endregion //Constants

    #region Instance Variables

    private bool _showOnStart;
    private WyDataExporter _parentDataExporter;
    private string _nameOfOperator;
    private string _nameOfObject;
    private string _comment;

    #endregion //Instance Variables

    #region Properties

    [WyEditable]
    [WyChartEditable]
    [WyPropertyOrder( 10 )]
    [WyDisplayName( "DataExporterHeader_ShowOnStart_Name" )]
    [WyDescription( "DataExporterHeader_ShowOnStart_Desc" )]
    public bool ShowOnStart
    {
      get { return _showOnStart; }
      set { _showOnStart = value; }
    }

    [WyEditable]
    [WyChartEditable]
    [WyPropertyOrder( 20 )]
    [WyDisplayName( "DataExporterHeader_NameOfOperator_Name" )]
    [WyDescription( "DataExporterHeader_NameOfOperator_Desc" )]
    public string NameOfOperator
    {
      get { return _nameOfOperator; }
      set { _nameOfOperator = value; }
    }

    [WyEditable]
    [WyChartEditable]
    [WyPropertyOrder(30)]
    [WyDisplayName("DataExporterHeader_NameOfObject_Name")]
    [WyDescription("DataExporterHeader_NameOfObject_Desc")]
    public string NameOfObject
    {
      get { return _nameOfObject; }
      set { _nameOfObject = value; }
    }

    /// <summary>
    /// MultilineStringEditor lets the comment be typed as several lines in the property grid, not
    /// only as a single-line text box.
    /// </summary>
    [WyEditable]
    [WyChartEditable]
    [WyPropertyOrder( 40 )]
    [WyDisplayName( "DataExporterHeader_Comment_Name" )]
    [WyDescription( "DataExporterHeader_Comment_Desc" )]
    [Editor( typeof( System.ComponentModel.Design.MultilineStringEditor ), typeof( System.Drawing.Design.UITypeEditor ) )]
    public string Comment
    {
      get { return _comment; }
      set { _comment = value; }
    }

    #endregion //Properties

    #region Constructors

    public WyDataExporterHeader( WyDataExporter parentDataExporter )
    {
      // Strings start empty rather than null, so a fresh header writes empty attributes;
      // _showOnStart keeps its default of false.
      _parentDataExporter = parentDataExporter;
      _nameOfOperator = string.Empty;
      _nameOfObject = string.Empty;
      _comment = string.Empty;
    }

    /// <summary>
    /// Make a copy of a WyDataExporterHeader
    /// 
    /// Warning: 
    /// Make not a deep copy, but copies a just the reference of the original's parent.
    /// </summary>
    public WyDataExporterHeader( WyDataExporterHeader original )
    {
      // Every field is a string or a bool, so the copy can be edited without touching the
      // original; only the parent reference is shared.
      _parentDataExporter = original._parentDataExporter;
      _showOnStart = original._showOnStart;
      _nameOfOperator = original._nameOfOperator;
      _nameOfObject = original._nameOfObject;
      _comment = original._comment;
    }

    /// <summary>
    /// Chains to the basic constructor first, then reads each field from the child element named
    /// XmlNodeName, passing false or an empty string as the fallback value.
    /// </summary>
    public WyDataExporterHeader( WyDataExporter parentDataExporter, XmlNode parentNode,
                                 DynamProjectFileVersion dypVersion )
      : this( parentDataExporter )
    {
      XmlNode exporterHeader = parentNode.SelectSingleNode( XmlNodeName );
      WyConst.ParseXmlAttribute( out _showOnStart, exporterHeader, XmlAttrShowOnStart, false );
      WyConst.ParseXmlAttribute( out _nameOfOperator, exporterHeader, XmlAttrNameOfOperator, string.Empty );
      WyConst.ParseXmlAttribute( out _nameOfObject, exporterHeader, XmlAttrNameOfObject, string.Empty );
      WyConst.ParseXmlAttribute( out _comment, exporterHeader, XmlAttrComment, string.Empty );
    }

    #endregion //Constructors

    #region Public Methods

    /// <summary>
    /// Writes one element holding the four attributes. It must be called while the writer is inside
    /// the parent element, because the XML constructor finds it with SelectSingleNode, which only
    /// looks at direct children of that parent.
    /// </summary>
    public void SaveToXml(XmlTextWriter writer)
    {
      writer.WriteStartElement(XmlNodeName);
      WyConst.WriteXmlAttribute(writer, XmlAttrShowOnStart, _showOnStart);
      WyConst.WriteXmlAttribute(writer, XmlAttrNameOfOperator, _nameOfOperator);
      WyConst.WriteXmlAttribute(writer, XmlAttrNameOfObject, _nameOfObject);
      WyConst.WriteXmlAttribute(writer, XmlAttrComment, _comment);
      writer.WriteEndElement();
    }

    /// <summary>
    /// Returns fixed prompt text instead of any field value, so the collapsed entry reads the same
    /// whatever the header holds.
    /// </summary>
    public override string ToString()
    {
      return "Click to edit";
    }
  }

  #endregion //Public Methods

  #region Type Converter

  /// <summary>
  /// ExpandableObjectConverter supplies the sub-properties. The overrides refuse conversion in both
  /// directions, and ConvertTo returns an empty string for any value and target type, so the entry
  /// can't be typed over as text.
  /// </summary>
  internal class DataExporterHeaderConverter : ExpandableObjectConverter
  {
    #region Type converter

    public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
    {
      return false;
    }

    public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType )
    {
      return false;
    }

    public override object ConvertTo( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value,
                             Type destinationType )
    {
      return string.Empty;
    }

    #endregion
  }

  #endregion //Type Converter
}
