using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Forms.Editor.Editors;
using lordaNor.Forms.Editor.TypeConverter;
using Calsaria.Support.Maths;
using Calsaria.Support.Units;
using lordaNor.Resources;

namespace lordaNor.Elements.InputElements
{
  /// <summary>
  /// Class representing a CalsaRia angle subtraction programming element.
  /// 
  /// The subtraction element is calculatedby subtracting the angle of input element 
  /// MINUS from the angle of input element PLUS and multiplyond the difference with 
  /// the MultiplicationFacotr member.
  /// </summary>
  class WySubtraction : WyInputElementBase
  {
    #region XmlConstants

    private const string XmlNodeSubtracion = "subtraction";
    private const string XmlAttributeInputPlus = "plus";
    private const string XmlAttributeInputMinus = "minus";
    private const string XmlAttributeMultiplication = "multiply";

    private const string DefaultPlusId = "-1";
    private const string DefaultMinusId = "-1";
    private const string DefaultMultiplication = "1";

    #endregion XmlConstants

    #region Run Time Members

    private readonly long _inputElementPlusId;
    private readonly long _inputElementMinusId;
    private WyDataListItem _lastPlusNode;
    private WyDataListItem _currentPlusNode;
    private WyDataListItem _lastMinusNode;
    private WyDataListItem _currentMinusNode;
    private DateTime _currentTime;
    private DateTime _lastCycleTime;

    #endregion Run Time Members

    #region IWyInputElement Interface

    #region Visible Properties

    #region Element Plus

    [WyEditable]
    [WyPropertyOrder(100)]
    [WyCategory("Category_Subtraction")]
    [WyDisplayName("Subtraction_ElementPlus_Name")]
    [WyDescription("Subtraction_ElementPlus_Desc")]
    [ListType(ListType.InputElements)]
    [Editor(typeof(WyDynamItemEditor), typeof(UITypeEditor))]
    [TypeConverter(typeof(WyDynamItemEditorTypeConverter))]
    public IWyInputElement ElementPlus { get; set; }

    #endregion Element Plus

    #region Element Minus

    [WyEditable]
    [WyPropertyOrder(110)]
    [WyCategory("Category_Subtraction")]
    [WyDisplayName("Subtraction_ElementMinus_Name")]
    [WyDescription("Subtraction_ElementMinus_Desc")]
    [ListType(ListType.InputElements)]
    [Editor(typeof(WyDynamItemEditor), typeof(UITypeEditor))]
    [TypeConverter(typeof(WyDynamItemEditorTypeConverter))]
    public IWyInputElement ElementMinus { get; set; }

    #endregion Element Minus

    #region MultiplicationFactor

    // private member
    private double _multiplicationFactor;

    [WyEditable]
    [WyPropertyOrder(120)]
    [WyCategory("Category_Subtraction")]
    [WyDisplayName("Subtraction_MultiplicationFactor_Name")]
    [WyDescription("Subtraction_MultiplicationFactor_Desc")]
    public double MultiplicationFactor
    {
      get { return _multiplicationFactor; }
      set { _multiplicationFactor = value; }
    }

    #endregion Multiplication

    #endregion Visible Properties

    /// <summary>
    /// Value type of input element. Differential quotient and subtraction input
    /// element may not have values directly. So this attribute can be obtained
    /// only after connection to the input element was established
    /// (see IWyInputElement.ConnectElements method).
    /// </summary>
    public override WyValueType ValueType
    {
      get
      {
        if (ElementPlus != null)
          return ElementPlus.ValueType;
        if (ElementMinus != null)
          return ElementMinus.ValueType;
        return WyValueType.Angle;
      }
    }

    #endregion IWyInputElement Interface

    #region Constructors

    /// <summary>
    /// Default constructor.
    /// </summary>
    public WySubtraction(WyProgram wyProgram)
      : base(wyProgram)
    {
      ElementName = Strings.DefaultName_Subtraction + Program.GetNextItemNumber(typeof(WySubtraction));
      _inputElementPlusId = long.Parse(DefaultPlusId);
      _inputElementMinusId = long.Parse(DefaultMinusId);
      MultiplicationFactor = double.Parse(DefaultMultiplication);
    }

    /// <summary>
    /// Copy constructor.
    /// </summary>
    /// <param name="original">Original input element.</param>
    public WySubtraction(WySubtraction original)
      : base(original)
    {
      _inputElementPlusId = original._inputElementPlusId;
      ElementPlus = original.ElementPlus;
      _inputElementMinusId = original._inputElementMinusId;
      ElementMinus = original.ElementMinus;
      MultiplicationFactor = original.MultiplicationFactor;
    }

    /// <summary>
    /// Constructor used by LoadFromXml method.
    /// </summary>
    /// <param name="program">Programm this element belongs to.</param>
    /// <param name="subtractionNode">Xml node containing the information.</param>
    /// <param name="dypVersion">Version of the project file.</param>
    WySubtraction(WyProgram program, XmlNode subtractionNode, DynamProjectFileVersion dypVersion)
      : base(program, subtractionNode, dypVersion)
    {
      WyConst.ParseXmlAttribute(out _inputElementPlusId, subtractionNode, XmlAttributeInputPlus, DefaultPlusId);
      WyConst.ParseXmlAttribute(out _inputElementMinusId, subtractionNode, XmlAttributeInputMinus, DefaultMinusId);
      WyConst.ParseXmlAttribute(out _multiplicationFactor, subtractionNode, XmlAttributeMultiplication, DefaultMultiplication);
    }

    #endregion Constructors

    #region Static Methods

    public static IEnumerable<IWyInputElement> LoadFromXml(WyProgram program, XmlNode inputElementsNode, DynamProjectFileVersion dypVersion)
    {
      var list = new List<IWyInputElement>();

      XmlNodeList nodes = inputElementsNode.SelectNodes(XmlNodeSubtracion);
      if (nodes != null)
        foreach (XmlNode subtractionNode in nodes)
          list.Add(new WySubtraction(program, subtractionNode, dypVersion));

      return list;
    }

    #endregion Static Methods

    #region Methods

    #region Run Time Methods

    /// <summary>
    ///  Prepares the Cycle.
    /// </summary>
    public override void PrepareFlush(DateTime timeStamp)
    {
      ElementPlus.PrepareFlush(_lastPlusNode == null ? DateTime.MinValue : _lastPlusNode.AngleData.Validity.StartTime);
      ElementMinus.PrepareFlush(_lastMinusNode == null ? DateTime.MinValue : _lastMinusNode.AngleData.Validity.StartTime);
      base.PrepareFlush(timeStamp);
    }

    public override void Flush()
    {
      ElementPlus.Flush();
      ElementMinus.Flush();
      base.Flush();
    }

    #endregion Run Time Methods

    public override string ElementTypeName
    {
      get { return Strings.TypeName_Subtraction; }
    }

    #region IWyInputElement Interface

    #region Methods

    public override bool DependsOn(IWyDynamElement dynamElement)
    {
      return dynamElement == this || (ElementPlus != null && ElementPlus.DependsOn(dynamElement)) || (ElementMinus != null && ElementMinus.DependsOn(dynamElement));
    }

    #region Run Time Methods

    public override bool ConnectElements()
    {
      ElementPlus = Program.GetInputElementById(_inputElementPlusId);
      ElementMinus = Program.GetInputElementById(_inputElementMinusId);
      return ElementPlus != null && ElementMinus != null;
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
      if (ElementPlus == null || ElementMinus == null)
      {
        WyConst.ShowInputElementMissingMessage(this);
        return false;
      }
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

      _currentTime = startTime;
      _lastPlusNode = null;
      _lastMinusNode = null;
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
      // the below algoritm can be time consuming, this way we make sure we execute only once per cycle
      if (cycleTime == _lastCycleTime)
        return;
      _lastCycleTime = cycleTime;

      if (ElementPlus != null)
        ElementPlus.ExecuteCycle(cycleTime);
      if (ElementMinus != null)
        ElementMinus.ExecuteCycle(cycleTime);

      _currentPlusNode = _lastPlusNode == null ? ElementPlus.OutputAngleData.First : (_lastPlusNode.AngleData.IsConstant ? _lastPlusNode : _lastPlusNode.Next);
      _currentMinusNode = _lastMinusNode == null ? ElementMinus.OutputAngleData.First : (_lastMinusNode.AngleData.IsConstant ? _lastMinusNode : _lastMinusNode.Next);

      while (_currentPlusNode != null && _currentMinusNode != null)
      {
        var value = (_currentPlusNode.AngleData.Value - _currentMinusNode.AngleData.Value)*MultiplicationFactor;

        if (_currentMinusNode.AngleData.IsConstant && _currentPlusNode.AngleData.IsConstant)
        {
          //both are constants
          if (OutputAngleData.Count == 0)
            // make sure this element has some data
            OutputAngleData.Add(new WyAngleData(value));
          //we can not process any more lists, because they are constants
          _currentPlusNode = null;
          _currentMinusNode = null;
        }
        else if (_currentMinusNode.AngleData.IsConstant)
        {
          //angleB is constant
          OutputAngleData.Add(new WyAngleData(value, _currentPlusNode.AngleData.Validity));
          _lastPlusNode = _currentPlusNode;
          _currentPlusNode = _currentPlusNode.Next;
        }
        else if (_currentPlusNode.AngleData.IsConstant)
        {
          //angleA is constant
          OutputAngleData.Add(new WyAngleData(value, _currentMinusNode.AngleData.Validity));
          _lastMinusNode = _currentMinusNode;
          _currentMinusNode = _currentMinusNode.Next;
        }
        else if (_currentPlusNode.AngleData.Validity.StartTime > _currentTime || _currentMinusNode.AngleData.Validity.StartTime > _currentTime)
        {
          // one element is not valid
          var stop = MathExtension.Max(_currentPlusNode.AngleData.Validity.StartTime, _currentMinusNode.AngleData.Validity.StartTime);
          OutputAngleData.Add(new WyAngleData(double.NaN, new WyTimeRange(_currentTime, stop)));
          _currentTime = stop;
        }
        else if (_currentPlusNode.AngleData.Validity.StopTime == _currentMinusNode.AngleData.Validity.StopTime)
        {
          // time ranges are equal all values will be calculated
          var stop = _currentPlusNode.AngleData.Validity.StopTime;
          OutputAngleData.Add(new WyAngleData(value, new WyTimeRange(_currentTime, stop)));
          _currentTime = stop;
          _lastPlusNode = _currentPlusNode;
          _currentPlusNode = _currentPlusNode.Next;
          _lastMinusNode = _currentMinusNode;
          _currentMinusNode = _currentMinusNode.Next;
        }
        else
        {
          if (_currentPlusNode.AngleData.Validity.StopTime < _currentMinusNode.AngleData.Validity.StopTime)
          {
            //plus time range ends first
            var stop = _currentPlusNode.AngleData.Validity.StopTime;
            OutputAngleData.Add(new WyAngleData(value, new WyTimeRange(_currentTime, stop)));
            _currentTime = stop;
            _lastPlusNode = _currentPlusNode;
            _currentPlusNode = _currentPlusNode.Next;
          }
          else
          {
            //minus time range ends first
            var stop = _currentMinusNode.AngleData.Validity.StopTime;
            OutputAngleData.Add(new WyAngleData(value, new WyTimeRange(_currentTime, stop)));
            _currentTime = stop;
            _lastMinusNode = _currentMinusNode;
            _currentMinusNode = _currentMinusNode.Next;
          }
        }
      }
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
      xmlTextWriter.WriteStartElement(XmlNodeSubtracion);
      SaveXmlAttributes(xmlTextWriter);
      WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeInputPlus, ElementPlus == null ? -1L : ElementPlus.ElementId);
      WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeInputMinus, ElementMinus == null ? -1L : ElementMinus.ElementId);
      WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeMultiplication, MultiplicationFactor);
      xmlTextWriter.WriteEndElement();
    }

    /// <summary>
    /// Clones the WySubstraction item.
    /// </summary>
    /// <returns>Clone.</returns>
    public override object Clone()
    {
      return new WySubtraction(this);
    }

    private static void L(string s)
    {
      WyBus.WyDal.LogInfo("WySubtraction", s);
    }

    #endregion DirectBus

    #region Properties

    public override string Topic
    {
      get { return @"SubtractionAddition.htm"; }
    }

    /// <summary>
    /// Gets the used WyAngleSubtraction instance default name.
    /// </summary>
    /// <returns>The default name.</returns>
    public string GetDefaultName()
    {
      if (ElementPlus == null || ElementMinus == null)
        return XmlNodeSubtracion;
      return String.Format(@"sub({0}-{1})", ElementPlus.ElementName, ElementMinus.ElementName);
    }

    #endregion Properties

    #endregion IWyInputElement Interface

    #endregion Methods
  }
}
