/*
 * A ZedGraph line whose points are not stored in the line but read on demand through
 * ProviderPointList from an IWyZedGraphPointListProvider, keyed by the line's input element. A
 * line is created either from a provider and an input element, or from XML with only the stored
 * input element id and appearance. A line loaded from XML has no provider or input element and
 * shows no points until Connect supplies the sampler and resolves the id. SaveToXml writes the
 * same attributes the XML constructor reads. Temperature lines are placed on the Y2 axis.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.SamplerElements;
using ZedGraph;

namespace lordaNor.Forms.Chart
{
    /// <summary>
    /// A chart line showing the values of one input element; its points are read from the sampler
    /// (IWyZedGraphPointListProvider) that records the input element.
    /// </summary>
    internal class WyLineItem : LineItem
    {
        #region constants
        private const string XmlNodeLineItem = "lineItem";
        private const string XmlAttributeInputElementId = "inputElementId";
        private const string XmlAttributeColor = "color";
        private const string XmlAttributeLineWidth = "lineWidth";
        private const string XmlAttributeLineStyle = "lineStyle";
        private const string XmlAttributeSymbolType = "symbolType";
        private const string XmlAttributeVisible = "visible";
        private const float DefaultLineWidth = 1.0f;
        #endregion // constants

        #region static members
        /// <summary>
        /// Shared by all lines; each constructor advances it, including the XML one, whose rotator
        /// color is then replaced by the stored color.
        /// </summary>
        private static readonly ColorSymbolRotator _colorRotator = new ColorSymbolRotator();

        public static IList<DashStyle> AvailableLineStyles { get; } = new[]
        {
            DashStyle.Solid, DashStyle.Dash, DashStyle.Dot, DashStyle.DashDot, DashStyle.DashDotDot,
        };

        public static IEnumerable<float> AvailableLineWidths { get; } = new[] { 1.0f, 2.0f, 3.0f, 4.0f, 5.0f };

        public static IList<SymbolType> AvailableSymbolTypes { get; } = new[]
        {
            SymbolType.None, SymbolType.Circle, SymbolType.Square, SymbolType.Diamond, SymbolType.Triangle,
            SymbolType.TriangleDown, SymbolType.XCross, SymbolType.Plus, SymbolType.Star,
        };
        #endregion // static members

        #region members
        private IWyZedGraphPointListProvider _pointListProvider;
        /// <summary>
        /// -1 means no id is known yet; the id is kept apart from InputElement so an unconnected
        /// line still saves the id it was loaded with.
        /// </summary>
        private long _inputElementId = -1;
        /// <summary>
        /// Point count seen by the previous read of RequiresRefresh.
        /// </summary>
        private int _lastPointCount;
        #endregion // members

        #region properties

        public IWyInputElement InputElement { get; private set; }

        /// <summary>
        /// Entry of this line in the chart's legend, if it is shown there
        /// </summary>
        public WyLineItemLegendEntry LineItemLegendEntry { get; set; }

        /// <summary>
        /// True if the number of points changed since the last call
        /// </summary>
        public bool RequiresRefresh
        {
            get
            {
                // Reading the property also stores the count, so two reads in a row give true and
                // then false; for example, counts 10 and then 12 give true, and a second read at
                // 12 gives false.
                int pointCount = Points.Count;
                bool changed = pointCount != _lastPointCount;
                _lastPointCount = pointCount;
                return changed;
            }
        }

        #endregion // properties

        #region constructors

        public WyLineItem(IWyZedGraphPointListProvider pointListProvider, IWyInputElement inputElement)
            : base(inputElement.ElementName, null, _colorRotator.NextColor, SymbolType.None, DefaultLineWidth)
        {
            // The base line is built with null points, which are replaced here by the
            // provider-backed list before the input element is set.
            Points = new ProviderPointList(this);
            _pointListProvider = pointListProvider;
            SetInputElement(inputElement);
        }

        private WyLineItem(XmlNode lineItemNode)
            : base(string.Empty, null, _colorRotator.NextColor, SymbolType.None, DefaultLineWidth)
        {
            Points = new ProviderPointList(this);
            // No provider or input element is set here, so Count stays 0 until Connect succeeds.
            WyConst.ParseXmlAttribute(out _inputElementId, lineItemNode, XmlAttributeInputElementId, -1L);
            WyConst.ParseXmlAttribute(out Color color, lineItemNode, XmlAttributeColor, Color);
            WyConst.ParseXmlAttribute(out float lineWidth, lineItemNode, XmlAttributeLineWidth, DefaultLineWidth);
            WyConst.ParseXmlAttribute(out DashStyle lineStyle, lineItemNode, XmlAttributeLineStyle, DashStyle.Solid);
            WyConst.ParseXmlAttribute(out SymbolType symbolType, lineItemNode, XmlAttributeSymbolType, SymbolType.None);
            WyConst.ParseXmlAttribute(out bool isVisible, lineItemNode, XmlAttributeVisible, true);
            // The stored color replaces the rotator color assigned by the base constructor.
            Color = color;
            Line.Width = lineWidth;
            Line.Style = lineStyle;
            Symbol.Type = symbolType;
            // The symbol border width follows the line width.
            Symbol.Border.Width = lineWidth;
            IsVisible = isVisible;
        }

        #endregion // constructors

        #region xml

        public static IEnumerable<WyLineItem> LoadFromXml(XmlNode xmlNode, DynamProjectFileVersion dypVersion)
        {
            var lineItems = new List<WyLineItem>();
            // Only direct child elements named lineItem are read; if none exist, the result is an
            // empty list and every returned line is still unconnected.
            XmlNodeList lineItemNodes = xmlNode.SelectNodes(XmlNodeLineItem);
            if (lineItemNodes != null)
            {
                foreach (XmlNode lineItemNode in lineItemNodes)
                {
                    lineItems.Add(new WyLineItem(lineItemNode));
                }
            }

            return lineItems;
        }

        public void SaveToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement(XmlNodeLineItem);
            // The id of the connected input element is saved; for an unconnected line, the id it
            // was loaded with is saved, which is -1 if the attribute was missing.
            writer.WriteXmlAttribute(XmlAttributeInputElementId, InputElement?.ElementId ?? _inputElementId);
            writer.WriteXmlAttribute(XmlAttributeColor, Color);
            writer.WriteXmlAttribute(XmlAttributeLineWidth, Line.Width);
            writer.WriteXmlAttribute(XmlAttributeLineStyle, Line.Style);
            writer.WriteXmlAttribute(XmlAttributeSymbolType, Symbol.Type);
            writer.WriteXmlAttribute(XmlAttributeVisible, IsVisible);
            writer.WriteEndElement();
        }

        #endregion // xml

        #region public methods

        /// <summary>
        /// Connects a line loaded from xml with its input element and reads its points from the sampler.
        /// </summary>
        public void Connect(WySamplerElementBase samplerElement)
        {
            // The provider is replaced even if the id resolves to nothing; with a null sampler the
            // provider becomes null and Count returns 0.
            _pointListProvider = samplerElement;
            IWyInputElement inputElement = samplerElement?.Program.GetInputElementById(_inputElementId);
            // If no input element is found, the line keeps its previous input element, which is
            // null for a line loaded from XML.
            if (inputElement != null)
            {
                SetInputElement(inputElement);
            }
        }

        public override string ToString()
        {
            // Before connection this returns the label, which for a line loaded from XML is the
            // empty name given by its constructor.
            return InputElement != null ? InputElement.ElementName : Label.Text;
        }

        #endregion // public methods

        #region private methods

        private void SetInputElement(IWyInputElement inputElement)
        {
            InputElement = inputElement;
            _inputElementId = inputElement.ElementId;
            Label.Text = inputElement.ElementName;
            // Temperature lines go on the Y2 axis and every other value type on the Y axis, so a
            // new input element can move the line between axes.
            IsY2Axis = inputElement.ValueType == WyValueType.Temperature;
        }

        #endregion // private methods

        #region nested types

        /// <summary>
        /// The points of the line as the sampler holds them
        /// </summary>
        private class ProviderPointList : IPointList
        {
            private readonly WyLineItem _lineItem;

            public ProviderPointList(WyLineItem lineItem)
            {
                _lineItem = lineItem;
            }

            public PointPair this[int index]
            {
                // Each access asks the provider for the point again; no values are cached in the
                // list.
                get { return _lineItem._pointListProvider.GetPointPair(_lineItem.InputElement, index); }
            }

            public int Count
            {
                get
                {
                    // Returns 0 until both a provider and an input element are present, so an
                    // unconnected line draws nothing.
                    if (_lineItem._pointListProvider == null || _lineItem.InputElement == null) return 0;
                    return _lineItem._pointListProvider.GetPointPairCount(_lineItem.InputElement);
                }
            }

            public object Clone()
            {
                // The clone is a new view on the same line, so it reflects the provider's current
                // data rather than a snapshot.
                return new ProviderPointList(_lineItem);
            }
        }

        #endregion // nested types
    }
}
