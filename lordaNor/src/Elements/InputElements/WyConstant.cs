using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using lordaNor.Forms.Editor.Attributes;
using Calsaria.Support.Units;
using lordaNor.Resources;

namespace lordaNor.Elements.InputElements
{
  /// <summary>
  /// Class representing a CalsaRia constant value programming element.
  /// </summary>
  class WyConstant : WyInputElementBase
  {
    #region XmlConstants

    private const string XmlNodeConstant = "constant";
    private const string XmlAttributeValue = "value";
    private const string XmlAttributeValueType = "valueType";
    private const string XmlAttributeTemperatureValue = "valueKelvin";

    private const string DefaultValue = "0";
    private const string DefaultValueKelvin = "293.15";
    private const string DefaultValueType = "Angle";

    #endregion XmlConstants

    #region IWyInputElement Interface

    #region Visible Properties

    private double _radianValue;

    [WyEditable]
    [ReadOnly(true)]
    [WyPropertyOrder(110)]
    [WyCategory("Category_Constant")]
    [WyDisplayName("Constant_Value_Name")]
    [WyDescription("Constant_Value_Desc")]
    [TypeConverter(typeof(AngleUnitTypeConverter))]
    public double AngleValue
    {
      get { return _radianValue; }
      set { _radianValue = value; }
    }

    private double _temperatureKelvin;

    [WyEditable]
    [ReadOnly(true)]
    [WyPropertyOrder(120)]
    [WyCategory("Category_Constant")]
    [WyDisplayName("Constant_TemperatureValue_Name")]
    [WyDescription("Constant_TemperatureValue_Desc")]
    [TypeConverter(typeof(TemperatureUnitTypeConverter))]
    public double TemperatureValue
    {
      get { return _temperatureKelvin; }
      set { _temperatureKelvin = value; }
    }

    public override WyValueType ValueType
    {
      get { return ConstantsValueType; }
    }

    private WyValueType _valueType;

    [WyEditable]
    [WyPropertyOrder(100)]
    [WyCategory("Category_Constant")]
    [WyDisplayName("Constant_ValueType_Name")]
    [WyDescription("Constant_ValueType_Desc")]
    public WyValueType ConstantsValueType
    {
      get { return _valueType; }
      set
      {
        _valueType = value;
        UpdateReadOnlyProperties();
      }
    }

    public override void UpdateReadOnlyProperties()
    {
      base.UpdateReadOnlyProperties();
      WyConst.SetPropertyEditable(this, "AngleValue", _valueType == WyValueType.Angle);
      WyConst.SetPropertyEditable(this, "TemperatureValue", _valueType == WyValueType.Temperature);
    }

    #endregion Visible Properties

    #endregion IWyInputElement Interface

    #region Constructors

    /// <summary>
    /// Default constructor.
    /// </summary>
    /// <param name="program">Programm this element belongs to.</param>
    public WyConstant(WyProgram program)
      : base(program)
    {
      ElementName = Strings.DefaultName_Constant + Program.GetNextItemNumber(typeof(WyConstant));
      AngleValue = double.Parse(DefaultValue);
      TemperatureValue = double.Parse(DefaultValueKelvin);
      ConstantsValueType = WyValueType.Angle;
    }

    /// <summary>
    /// Copy constructor.
    /// </summary>
    /// <param name="original">Original input element.</param>
    public WyConstant(WyConstant original)
      : base(original)
    {
      AngleValue = original.AngleValue;
      TemperatureValue = original.TemperatureValue;
      ConstantsValueType = original.ConstantsValueType;
    }

    /// <summary>
    /// Constructor used by LoadFromXml method.
    /// </summary>
    /// <param name="program">Programm this element belongs to.</param>
    /// <param name="constantElementNode">Xml node containing the information.</param>
    /// <param name="dypVersion">Version of the project file.</param>
    WyConstant(WyProgram program, XmlNode constantElementNode, DynamProjectFileVersion dypVersion)
      : base(program, constantElementNode, dypVersion)
    {
      WyConst.ParseXmlAttribute(out _radianValue, constantElementNode, XmlAttributeValue, DefaultValue);
      WyConst.ParseXmlAttribute(out _temperatureKelvin, constantElementNode, XmlAttributeTemperatureValue, DefaultValueKelvin);
      try
      {
        _valueType = (WyValueType)Enum.Parse(typeof(WyValueType), WyConst.GetXmlAttribute(constantElementNode, XmlAttributeValueType, DefaultValueType));
      }
      catch
      {
        _valueType = WyValueType.Angle;
      }
    }

    #endregion Constructors

    #region Static Methods

    public static IEnumerable<IWyInputElement> LoadFromXml(WyProgram program, XmlNode inputElementsNode, DynamProjectFileVersion dypVersion)
    {
      var list = new List<IWyInputElement>();

      XmlNodeList nodes = inputElementsNode.SelectNodes(XmlNodeConstant);
      if (nodes != null)
        foreach (XmlNode constantNode in nodes)
          list.Add(new WyConstant(program, constantNode, dypVersion));

      return list;
    }

    #endregion Static Methods

    #region Methods

    #region IWyInputElement Interface

    #region Run Time Methods

    public override string ElementTypeName
    {
      get { return Strings.TypeName_Constant; }
    }

    public override bool DependsOn(IWyDynamElement dynamElement)
    {
      return this == dynamElement;
    }

    /// <summary>
    /// Prepares the start of computing. The input element is inflencing the
    /// computing BEFORE it is started. This method is called in a
    /// preparation loop. There, all elements are called repeatedly until
    /// all elements return true.
    /// </summary>
    /// <returns>
    /// True, if this element is ready for start init (all relevant input
    /// elements have been connected without errors), otherwise False.
    /// </returns>
    public override bool PrepareStart()
    {
      return true;
    }

    /// <summary>
    /// Starts the input element. This method is called in the starter routine
    /// - and only in the starter routine - for all input elements on time.
    /// </summary>
    /// <param name="startTime">Time of program start.</param>
    /// <returns>true, if the element has been successfully started.</returns>
    public override bool Start(DateTime startTime)
    {
      base.Start(startTime);
      switch (_valueType)
      {
        case WyValueType.Angle:
          OutputAngleData.Add(new WyAngleData(_radianValue, _valueType));
          break;
        case WyValueType.Temperature:
          OutputAngleData.Add(new WyAngleData(_temperatureKelvin, _valueType));
          break;
      }
      return true;
    }

    /// <summary>
    /// This method is called in the execution loop of the WyProgram. It
    /// should request the required data from the input element from
    /// which it is dependent. Note: the method must NOT request data that
    /// will reside such that it won't be fully present during the current
    /// cycle!
    /// </summary>
    /// <param name="cycleTime">Duration of the cycle.</param>
    public override void ExecuteCycle(DateTime cycleTime)
    {
    }

    #endregion Run Time Methods

    #endregion Methods

    #region DirectBus

    /// <summary>
    /// Saves the element to an XML Node and adds it to the parent node 
    /// (see WyProgram.SaveToXml method).
    /// </summary>
    /// <param name="xmlTextWriter">Xml writer.</param>
    public override void SaveToXml(XmlTextWriter xmlTextWriter)
    {
      xmlTextWriter.WriteStartElement(XmlNodeConstant);
      SaveXmlAttributes(xmlTextWriter);
      WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeValue, AngleValue);
      WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeValueType, ValueType);
      WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeTemperatureValue, _temperatureKelvin);
      xmlTextWriter.WriteEndElement();
    }

    /// <summary>
    /// Clones the WyAngleConstant item.
    /// </summary>
    /// <returns>Clone.</returns>
    public override object Clone()
    {
      return new WyConstant(this);
    }

    #endregion DirectBus

    #region Properties

    /// <summary>
    /// Gets a string representation of this object instance.
    /// </summary>
    /// <returns>String representation.</returns>
    public override string ToString()
    {
      return ElementName;
    }

    public override string Topic
    {
      get { return @"Constant.htm"; }
    }

    #endregion Properties

    #endregion IWyInputElement Interface
  }
}
