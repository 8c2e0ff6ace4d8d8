/*
 * Holds an ordered list of value names that label manually taken rows. Names can be read or
 * renamed by index, added or removed by setting a count, copied, and saved to or loaded from
 * project XML as Name child elements. New names default to their 1-based position written as text.
 * A fresh list has four names, while one loaded from XML has exactly as many as the file stored.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using lordaNor.Forms.Editor.Attributes;

namespace lordaNor.Elements.OutputElements.UnifiedDataExport
{
  internal class WyDataExporterValueNames
  {
    private readonly WyDataExporter _parentDataExporter;

    private LinkedList<string> _valueNames;

    /// <summary>
    /// Both accessors walk the linked list from its head, so each access costs time in proportion
    /// to the index. The index must be between 0 and Count-1; a larger index throws.
    /// </summary>
    public string this[int index]
    {
      get { return _valueNames.ElementAt( index ); }

      set
      {
        LinkedListNode<string> cur = _valueNames.First;
        while ( index-- > 0 )
        {
          cur = cur.Next;
        }
        cur.Value = value;
      }
    }

    [WyEditable]
    public int NumberOfValues
    {
      get { return _valueNames.Count; }
      // Grows by appending each name's 1-based position, so going from 2 to 4 adds "3" and "4".
      // Shrinks by dropping from the end, so the names that remain keep their edits. Zero or a
      // negative value empties the list.
      set
      {
        while ( _valueNames.Count < value )
        {
          _valueNames.AddLast( ( _valueNames.Count + 1 ).ToString());
        }
        while ( _valueNames.Count > value )
        {
          _valueNames.RemoveLast();
        }
      }
    }

    #region Constructors

    public WyDataExporterValueNames( WyDataExporter parentDataExporter )
      : this( parentDataExporter, 4 ) { }

    public WyDataExporterValueNames( WyDataExporter parentDataExporter, int numberOfValues )
    {
      _parentDataExporter = parentDataExporter;
      _valueNames = new LinkedList<string>();
      NumberOfValues = numberOfValues;
    }

    /// <summary>
    /// Make a copy of a WyDataExporterValueNames
    /// </summary>
    public WyDataExporterValueNames( WyDataExporterValueNames original )
    {
      _valueNames = new LinkedList<string>();
      foreach ( string valueName in original._valueNames )
      {
        _valueNames.AddLast( valueName );
      }
    }

    const string _XmlNodeName = "ValueNames";
    const string _XmlNodeValueNames = "Name";

    public WyDataExporterValueNames( WyDataExporter parentDataExporter, XmlNode xmlNode,DynamProjectFileVersion dypVersion )
      : this( parentDataExporter, 0 )
    {
      var valueNameNode = xmlNode.SelectSingleNode( _XmlNodeName );
      if ( valueNameNode != null )
      {
        foreach ( XmlNode n in valueNameNode.SelectNodes( _XmlNodeValueNames ) )
        {
          // A Name element with no child node gives an empty name, so empty names survive a save
          // and a reload.
          _valueNames.AddLast( n.ChildNodes.Count > 0 ? n.ChildNodes[0].Value : string.Empty );
        }
      }
    }

    #endregion //Constructors

    public void SaveToXml( XmlTextWriter writer )
    {
      writer.WriteStartElement( _XmlNodeName );
      foreach ( string valueName in _valueNames )
      {
        writer.WriteStartElement( _XmlNodeValueNames);
        // A null name is written as empty text, so one element is still written per name and the
        // count is kept on reload.
        writer.WriteValue( valueName ?? string.Empty );
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
    }

    public override string ToString()
    {
      // The property grid shows the number of names as this object's summary value.
      return NumberOfValues.ToString();
    }
  }
}
