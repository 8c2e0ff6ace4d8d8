/*
 * Adds the time-stamped value series of two other input elements and multiplies the sum by a
 * factor, producing this element's own output series. Inputs are loaded from XML as ids, and
 * ConnectElements turns them into element objects. PrepareStart then checks that both inputs are
 * present, and Start resets the merge cursors. Each ExecuteCycle runs both inputs, then walks
 * their output lists in time order, adding one output item per overlapping time slice. It keeps
 * the last consumed node of each input so the next cycle resumes where this one stopped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using Calsaria.Support.Maths;
using lordaNor.Forms.Editor.Attributes;
  using lordaNor.Forms.Editor.Editors;
using lordaNor.Forms.Editor.TypeConverter;
using lordaNor.Resources;
using lordaNor.WyBus;
  
namespace lordaNor.Elements.InputElements
{
    internal class WyAddition : WyInputElementBase
    {
        // xml
        private const string XmlNodeAddition            = "addition";
        private const string XmlAttributeInputPlusA     = "plusA";
        private const string XmlAttributeInputPlusB     = "plusB";
        private const string XmlAttributeMultiplication = "multiply";
        // defaults
        private const string DefaultPlusAId         = "-1";
        private const string DefaultPlusBId         = "-1";
        private const string DefaultMultiplication  = "1";

        private readonly long _inputElementPlusAId;
        private readonly long _inputElementPlusBId;
        private double _multiplicationFactor;

        [WyEditable]
        [WyPropertyOrder(100)][WyCategory("Category_Addition")]
        [WyDisplayName("Addition_ElementPlusA_Name")][WyDescription("Addition_ElementPlusA_Desc")]
        [ListType(ListType.InputElements)]
        [Editor(typeof(WyDynamItemEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(WyDynamItemEditorTypeConverter))]
        public IWyInputElement ElementPlusA { get; set; }

        [WyEditable]
        [WyPropertyOrder(110)][WyCategory("Category_Addition")]
        [WyDisplayName("Addition_ElementPlusB_Name")][WyDescription("Addition_ElementPlusB_Desc")]
        [ListType(ListType.InputElements)]
        [Editor(typeof(WyDynamItemEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(WyDynamItemEditorTypeConverter))]
        public IWyInputElement ElementPlusB { get; set; }

        /// <summary>
        /// Applied after the addition: with inputs 2 and 3 and a factor of 0.5 the output is (2 +
        /// 3) * 0.5 = 2.5, and the default of 1 gives the plain sum.
        /// </summary>
        [WyEditable]
        [WyPropertyOrder(120)][WyCategory("Category_Addition")]
        [WyDisplayName("Addition_MultiplicationFactor_Name")][WyDescription("Addition_MultiplicationFactor_Desc")]
        public double MultiplicationFactor
        {
            get => _multiplicationFactor;
            set => _multiplicationFactor = value;
        }

        public override WyValueType ValueType {
            get
            {
                // The result type follows input A, then input B when A is unset, and falls back to
                // Angle when neither is connected.
                if (ElementPlusA!=null) return ElementPlusA.ValueType;
                if (ElementPlusB!=null) return ElementPlusB.ValueType;
                return WyValueType.Angle;
            }
        }

        public WyAddition(WyProgram wyProgram) : base(wyProgram)
        {
            // The default name gets the next per-type item number appended; both ids start at -1
            // and the factor at 1, parsed from the same default strings the XML loader uses.
            ElementName = Strings.DefaultName_Addition + Program.GetNextItemNumber(typeof(WyAddition));
            _inputElementPlusAId = long.Parse(DefaultPlusAId);
            _inputElementPlusBId = long.Parse(DefaultPlusBId);
            MultiplicationFactor = double.Parse(DefaultMultiplication);
        }

        public WyAddition(WyAddition original) : base(original)
        {
            this.ElementPlusA = original.ElementPlusA;
            this.ElementPlusB = original.ElementPlusB;
            this.MultiplicationFactor = original.MultiplicationFactor;
        }

        private WyAddition(WyProgram wyProgram, XmlNode additionNode, DynamProjectFileVersion dypVersion) : base(wyProgram, additionNode, dypVersion)
        {
            // Each attribute falls back to its default string when absent, so an addition saved
            // without inputs loads with ids of -1 and a factor of 1.
            WyConst.ParseXmlAttribute(out _inputElementPlusAId,     additionNode, XmlAttributeInputPlusA,   DefaultPlusAId);
            WyConst.ParseXmlAttribute(out _inputElementPlusBId,     additionNode, XmlAttributeInputPlusB,   DefaultPlusBId);
            WyConst.ParseXmlAttribute(out _multiplicationFactor,    additionNode, XmlAttributeMultiplication, DefaultMultiplication);
        }

        public static IEnumerable<IWyInputElement> LoadFromXml(WyProgram program, XmlNode inputElementsNode, DynamProjectFileVersion dypVersion)
        {
            var result = new List<IWyInputElement>();
            // find <additions>
            var additionNodeList = inputElementsNode.SelectNodes(XmlNodeAddition);
            if (additionNodeList != null)
            {
                // maybe multiple additions
                foreach (XmlNode additionNode in additionNodeList)
                {
                    result.Add(new WyAddition(program, additionNode, dypVersion));
                }
            }
            return result;
        }

        // interface
        public override void PrepareFlush(DateTime timeStamp)
        {
            // Each input receives the start time of the last node this element consumed from it,
            // or DateTime.MinValue before anything was consumed; both inputs are prepared before
            // the base class.
            ElementPlusA.PrepareFlush(_lastPlusANode != null ? _lastPlusANode.AngleData.Validity.StartTime : DateTime.MinValue);
            ElementPlusB.PrepareFlush(_lastPlusBNode != null ? _lastPlusBNode.AngleData.Validity.StartTime : DateTime.MinValue);
            base.PrepareFlush(timeStamp);
        }

        public override void Flush()
        {
            ElementPlusA.Flush();
            ElementPlusB.Flush();
            base.Flush();
        }

        public override string ElementTypeName => Strings.TypeName_Addition; 

        /// <summary>
        /// True for this element itself or for anything either input depends on, so the check
        /// follows chains of elements; an unset input counts as no dependency.
        /// </summary>
        public override bool DependsOn(IWyDynamElement dynamElement) => ReferenceEquals(this, dynamElement) || (ElementPlusA?.DependsOn(dynamElement) ?? false) || (ElementPlusB?.DependsOn(dynamElement) ?? false);

        // base class overrides
        public override bool ConnectElements()
        {
            // Resolves the ids read from XML into the program's elements; the result is false
            // unless both ids found an element.
            ElementPlusA = Program.GetInputElementById(_inputElementPlusAId);
            ElementPlusB = Program.GetInputElementById(_inputElementPlusBId);
            return (ElementPlusA != null && ElementPlusB != null);
        }

        public override bool PrepareStart()
        {
            // Both inputs must be connected before a run; otherwise the missing-input message is
            // shown and the start is refused.
            if (ElementPlusA == null || ElementPlusB == null)
            {
                WyConst.ShowInputElementMissingMessage(this); return false;
            }
            return true;
        }

        public override bool Start(DateTime startTime)
        {
            base.Start(startTime);
            // Clearing the time cursor and both last-consumed nodes makes the next ExecuteCycle
            // take the first-run path and start from the first item of each input.
            _currentTime = startTime;
            _lastPlusANode = null;
            _lastPlusBNode = null;
            return true;
        }

        /// <summary>
        /// Last node consumed from each input; null until that input has contributed, and the point
        /// from which the next cycle resumes.
        /// </summary>
        private WyDataListItem _lastPlusANode  = null;
        private WyDataListItem _currentPlusANode = null;

        private WyDataListItem _lastPlusBNode = null;
        private WyDataListItem _currentPlusBNode = null;

        /// <summary>
        /// End of the output timeline built so far; each new ranged output item starts here.
        /// </summary>
        private DateTime _currentTime;
        private DateTime _lastCycleTime;

        public override void ExecuteCycle(DateTime cycleTime)
        {
            // A repeated call with the same cycle time is ignored, so inputs run and items are
            // appended once per cycle.
            if (cycleTime == _lastCycleTime) return;
            _lastCycleTime = cycleTime;

            // The inputs run first so their output lists already hold this cycle's items when they
            // are merged.
            if (ElementPlusA != null) ElementPlusA.ExecuteCycle(cycleTime);
            if (ElementPlusB != null) ElementPlusB.ExecuteCycle(cycleTime);
        
            if (_lastPlusANode == null && _lastPlusBNode == null)
            {
                // first run
                _currentPlusANode = ElementPlusA.OutputAngleData.First;
                _currentPlusBNode = ElementPlusB.OutputAngleData.First;

            }
            else
            {
                // Resumes after the last consumed node. A constant node is reused instead of
                // advanced, because its value keeps combining with each later item of the other
                // input. An input with nothing consumed yet starts from its first item.
                _currentPlusANode = _lastPlusANode == null ? ElementPlusA.OutputAngleData.First : _lastPlusANode.AngleData.IsConstant ? _lastPlusANode : _lastPlusANode.Next;
                _currentPlusBNode = _lastPlusBNode == null ? ElementPlusB.OutputAngleData.First : _lastPlusBNode.AngleData.IsConstant ? _lastPlusBNode : _lastPlusBNode.Next;
            }

            // Merges until either list runs out; the other input's remaining items wait for a
            // later cycle, because the last-consumed nodes are kept.
            while (_currentPlusANode != null && _currentPlusBNode != null)
            {
                double newValue = (_currentPlusANode.AngleData.Value + _currentPlusBNode.AngleData.Value) *
                                  MultiplicationFactor;

                // With both inputs constant the output is one constant, added only while the
                // output list is empty. Both cursors are cleared to end the loop, and the last
                // nodes stay null, so later cycles repeat this path without adding again.
                if (_currentPlusBNode.AngleData.IsConstant && _currentPlusANode.AngleData.IsConstant)
                {
                    if (OutputAngleData.Count == 0)
                    {
                        OutputAngleData.Add(new WyAngleData(newValue));
                    }
                    _currentPlusANode = null;
                    _currentPlusBNode = null;
                }
                else if (_currentPlusBNode.AngleData.IsConstant)
                {
                    // With one side constant (this branch and the next), the output item copies
                    // the other side's time range and only that side advances; _currentTime is not
                    // moved.
                    OutputAngleData.Add(new WyAngleData(newValue, _currentPlusANode.AngleData.Validity));
                    _lastPlusANode = _currentPlusANode;
                    _currentPlusANode = _currentPlusANode.Next;
                }
                else if (_currentPlusANode.AngleData.IsConstant)
                {
                    OutputAngleData.Add(new WyAngleData(newValue, _currentPlusBNode.AngleData.Validity));
                    _lastPlusBNode = _currentPlusBNode;
                    _currentPlusBNode = _currentPlusBNode.Next;
                }
                else if (_currentPlusANode.AngleData.Validity.StartTime > _currentTime || _currentPlusBNode.AngleData.Validity.StartTime > _currentTime)
                {
                    // Gap: when either current item starts after _currentTime, a NaN item fills
                    // the time up to the later start. With the cursor at 10, A starting at 12 and
                    // B at 11, NaN covers 10 to 12 and the cursor moves to 12. No node is
                    // consumed, so the next pass sums A and B from 12.
                    var newEndTime = MathExtension.Max(_currentPlusANode.AngleData.Validity.StartTime, _currentPlusBNode.AngleData.Validity.StartTime);
                    OutputAngleData.Add(new WyAngleData(double.NaN, new WyTimeRange(_currentTime, newEndTime)));
                    _currentTime = newEndTime;
                }
                else if (_currentPlusANode.AngleData.Validity.StopTime == _currentPlusBNode.AngleData.Validity.StopTime)
                {
                    // Both items end together, so one output item covers _currentTime to that
                    // shared stop time and both inputs advance.
                    var newEndTime = _currentPlusANode.AngleData.Validity.StopTime;
                    OutputAngleData.Add(new WyAngleData(newValue, new WyTimeRange(_currentTime, newEndTime)));
                    _currentTime = newEndTime;
                    _lastPlusANode = _currentPlusANode;
                    _currentPlusANode = _currentPlusANode.Next;
                    _lastPlusBNode = _currentPlusBNode;
                    _currentPlusBNode = _currentPlusBNode.Next;
                }
                else
                {
                    // When the items end at different times, the output stops at the earlier stop
                    // time and only that input advances, so the longer item is used again. With A
                    // valid 0 to 5, B valid 0 to 8 and the cursor at 0, the output covers 0 to 5.
                    // If A's next item spans 5 to 9, the next slice covers 5 to 8 and B advances.
                    if (_currentPlusANode.AngleData.Validity.StopTime < _currentPlusBNode.AngleData.Validity.StopTime)
                    {
                        var newEndTime = _currentPlusANode.AngleData.Validity.StopTime;
                        OutputAngleData.Add(new WyAngleData(newValue, new WyTimeRange(_currentTime, newEndTime)));
                        _currentTime = newEndTime;
                        _lastPlusANode = _currentPlusANode;
                        _currentPlusANode = _currentPlusANode.Next;
                        
                    }
                    else
                    {
                        var newEndTime = _currentPlusBNode.AngleData.Validity.StopTime;
                        OutputAngleData.Add(new WyAngleData(newValue, new WyTimeRange(_currentTime, newEndTime)));
                        _currentTime = newEndTime;
                        _lastPlusBNode = _currentPlusBNode;
                        _currentPlusBNode = _currentPlusBNode.Next;
                    }
                }
            }
        }

        public override void SaveToXml(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(XmlNodeAddition);
            SaveXmlAttributes(xmlTextWriter);
            // write attributes
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeInputPlusA,      ElementPlusA != null ? ElementPlusA.ElementId : -1);
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeInputPlusB,      ElementPlusB != null ? ElementPlusB.ElementId : -1);
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeMultiplication,  MultiplicationFactor);
            xmlTextWriter.WriteEndElement();
        }

        public override object Clone() => new WyAddition(this);

        // logging
        private static void L(string s) { WyDal.LogInfo(nameof(WyAddition), s); }


        // win32 help link
        public override string Topic => "SubtractionAddition.htm";
    }
}
