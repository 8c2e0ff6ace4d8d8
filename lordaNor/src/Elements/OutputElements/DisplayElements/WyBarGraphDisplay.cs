/*
 * Draws a centre-zero bar gauge for one input value, and saves and restores its settings as a
 * "bar" XML element. SetValue stores the value and calls Refresh. OnPaint and Print both hand off
 * to Draw, which turns the value into a bar length from the centre line through GetDeflection,
 * shades the limit band from GetLimitRectangle and takes a breach colour from Limit. Range,
 * BarColor, Orientation, Logarithmic and Limit come from one of three constructors: fresh
 * defaults, a copy of another bar, or attributes read from a saved project. In files older than
 * version 6, a single symmetric limit is mapped onto Limit.
 */
namespace lordaNor.Elements.OutputElements.DisplayElements
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using System.Xml;
    using Forms.Editor.Attributes;
    using Forms.Editor.Editors;
    using Calsaria.Support.Controls;
    using Calsaria.Support.Units;

    internal class WyBarGraphDisplay : WyCustomItemBase
    {
        // backing fields for properties.
        private const string XmlNodeBar = "bar";
        /// <summary>
        /// Attribute names written by SaveToXml and read back by the XML constructor; renaming one
        /// breaks loading of existing project files.
        /// </summary>
        private const string XmlAttributeRange = "range";

        //this is reading the old file format so I am leaving it unchanged
        private const string XmlAttributeRangeLimit = "rangeLimit";
        /// <summary>
        /// Read only for files older than version 6, together with rangeLimit; SaveToXml writes
        /// neither.
        /// </summary>
        private const string XmlAttributeColor = "color";
        private const string XmlAttributeColorOutOfRange = "colorOutOfRange";
        private const string XmlAttributeOrientation = "orientation";
        private const string XmlAttributeLogarithmic = "logarithmic";

        /// <summary>
        /// Defaults are held as text so the same values serve both as XML fallbacks and, once
        /// parsed, as the settings of a brand-new bar.
        /// </summary>
        private static readonly string DefaultRange =
            Angle.Parse("10°").ToString();

        private static readonly string DefaultRangeLimit = 
            Angle.Parse("5°").ToString();

        private static readonly string DefaultOrientation = Orientation.Horizontal.ToString();

        private const string DefaultBarColor = "#32CD32"; // wikipedia's (pseudo-)"limegreen"
        private const string DefaultBarColorOutOfRange = "#E52B50"; // wikipedia's (pseudo-)"amaranth"

        private const string DefaultLogarithmic = "false";

        /// <summary>
        /// Every bar shares this brush, which mixes lime green with this background colour, so the
        /// hatched band blends into the white area that Draw clears first.
        /// </summary>
        private static readonly Color _backgroundColor = Color.White;

        private static readonly Brush _inRangeBrush =
            new HatchBrush(HatchStyle.Percent20, Color.LimeGreen, _backgroundColor);

        /// <summary>
        /// Last value passed to SetValue; it stays 0 until the first call, so a fresh bar draws a
        /// zero-length bar at the centre.
        /// </summary>
        private double _currentValue;

        /// <summary>
        /// Full-scale value: a value whose magnitude reaches Range fills one half of the bar, and
        /// the limit band is scaled by it too.
        /// </summary>
        private double _range;
        private Color _barColor;
        private WyAngleLimit _limit;

        #region PublicProperties

        [WyEditable]
        [WyPropertyOrder(100)]
        [WyCategory("Category_Bar")]
        [WyDisplayName("Bar_Range_Name")]
        [WyDescription("Bar_Range_Desc")]
        [TypeConverter(typeof(AngleUnitTypeConverter))]
        public double Range
        {
            get { return this._range; }

            set { this._range = value; }
        }

        [WyEditable]
        [WyPropertyOrder(120)]
        [WyCategory("Category_Bar")]
        [WyDisplayName("Bar_BarColor_Name")]
        [WyDescription("Bar_BarColor_Desc")]
        [Editor(typeof(ColorPickerTypeEditor), typeof(UITypeEditor))]
        public Color BarColor
        {
            get { return this._barColor; }

            set { this._barColor = value; }
        }

        [WyEditable]
        [WyPropertyOrder(130)]
        [WyCategory("Category_Bar")]
        [WyDisplayName("CustomWindowItem_Limit_Name")]
        [WyDescription("CustomWindowItem_Limit_Desc")]
        public WyAngleLimit Limit
        {
            get { return this._limit; }

            set { this._limit = value; }
        }

        [WyEditable]
        [WyPropertyOrder(140)]
        [WyCategory("Category_Bar")]
        [WyDisplayName("Bar_Orientation_Name")]
        [WyDescription("Bar_Orientation_Desc")]
        public Orientation Orientation { get; set; }

        [WyEditable]
        [WyPropertyOrder(150)]
        [WyCategory("Category_Bar")]
        [WyDisplayName("Bar_Logarithmic_Name")]
        [WyDescription("Bar_Logarithmic_Desc")]
        [TypeConverter(typeof(WyLinLogEditor.TypeConverter))]
        [Editor(typeof(WyLinLogEditor), typeof(UITypeEditor))]
        public bool Logarithmic { get; set; }
        #endregion

        public WyBarGraphDisplay(IWyDisplayElementParent customWindow)
            : base(customWindow)
        {
            // set defaults for user-specified properties for brand-new items. Do NOT do this for the copy constructor
            this.ElementName = Resources.Strings.DefaultName_Bar + this.Program.GetNextItemNumber(typeof(WyBarGraphDisplay));
            this.Range = double.Parse(DefaultRange);
            this.BarColor = ColorTranslator.FromHtml(DefaultBarColor);
            this.Orientation = (Orientation)
                Enum.Parse(typeof(Orientation), DefaultOrientation);
            this.Logarithmic = Boolean.Parse(DefaultLogarithmic);
            this.Limit = new WyAngleLimit();
        }

        public WyBarGraphDisplay(IWyDisplayElementParent parent, WyBarGraphDisplay original)
            : base(parent, original)
        {
            // copy original's user-specified settings
            this.Range = original.Range;
            this.BarColor = original.BarColor;
            this.Orientation = original.Orientation;
            this.Logarithmic = original.Logarithmic;
            // Builds a separate limit object from the original's instead of sharing the reference,
            // while the sampler and input elements below are assigned as the same references.
            this.Limit = new WyAngleLimit(original.Limit);
            this.SamplerElement = original.SamplerElement;
            this.InputElement = original.InputElement;
        }

        // Deserialise this saved item from XML
        protected WyBarGraphDisplay(IWyDisplayElementParent customWindow, XmlNode barNode, DynamProjectFileVersion dypVersion)
            : base(customWindow, barNode, dypVersion)
        {
            // Missing attributes take the default text passed here.
            WyConst.ParseXmlAttribute(out this._range, barNode, XmlAttributeRange, DefaultRange);
            WyConst.ParseXmlAttribute(out this._barColor, barNode, XmlAttributeColor, DefaultBarColor);
            this.Orientation = (Orientation)Enum.Parse(typeof(Orientation), WyConst.GetXmlAttribute(barNode, XmlAttributeOrientation) ?? DefaultOrientation);
            this.Logarithmic = Boolean.Parse(WyConst.GetXmlAttribute(barNode, XmlAttributeLogarithmic) ?? DefaultLogarithmic);
            // The limit is first read from the node as usual, then overwritten below for old
            // files.
            this.Limit = new WyAngleLimit(barNode, dypVersion);
            // Files before version 6 stored one symmetric rangeLimit and one out-of-range colour.
            // For example, rangeLimit 5 becomes UpperLimit 5 and LowerLimit -5, with both breach
            // colours equal and the limit enabled; rangeLimit 0 or less leaves it disabled.
            if ((int)dypVersion < 6)
            {
                 WyConst.ParseXmlAttribute(out double limit, barNode, XmlAttributeRangeLimit, DefaultRangeLimit);
                WyConst.ParseXmlAttribute(out Color colourOutOfRange, barNode, XmlAttributeColorOutOfRange,
                    DefaultBarColorOutOfRange);

                this.Limit.UpperLimit = limit;
                this.Limit.LowerLimit = -limit;
                this.Limit.UpperLimitBreachedColour = colourOutOfRange;
                this.Limit.LowerLimitBreachedColour = colourOutOfRange;
                this.Limit.Enabled = limit > 0.0;
            }

            // Runs after every attribute is read, so upgrade steps see the loaded settings and can
            // override them.
            this.UpdgradeToLatestDypVersion(barNode, dypVersion);
        }

        public static IWyDisplayElement LoadFromXml(IWyDisplayElementParent itemParent, XmlNode outputElementsNode, DynamProjectFileVersion dypVersion)
        {
            // Only a node named "bar" is handled; any other node gets null, so no bar is built
            // from it.
            if (outputElementsNode.Name.Equals(XmlNodeBar))
            {
                return new WyBarGraphDisplay(itemParent, outputElementsNode, dypVersion);
            }
            return null;
        }

        public override void UpgradeFromDypVersion(XmlNode xmlNode, DynamProjectFileVersion dypVersion)
        {
            switch (dypVersion)
            {
                // minor changes use a NOP, to silence VS2008's incomplete statements:
                case DynamProjectFileVersion.V1_0_X:
                    // Version 1.0 files keep the size in "w" and "h" attributes; absent ones give
                    // 200 by 50. Versions not listed in this switch pass through with no change.
                    this.DisplayElementSize = new Size(int.Parse(WyConst.GetXmlAttribute(xmlNode, "w") ?? "200"),
                                                       int.Parse(WyConst.GetXmlAttribute(xmlNode, "h") ?? "50"));
                    break;

                case DynamProjectFileVersion.V1_0_X_MinorChanges:
                case DynamProjectFileVersion.V2_0_0:
                case DynamProjectFileVersion.V2_1_0:
                case DynamProjectFileVersion.V2_1_1:
                case DynamProjectFileVersion.V2_2_0:
                case DynamProjectFileVersion.V2_3_0:
                    break; // nop
            }
        }

        #region IWyDisplayElement members

        public override string ElementTypeName => Resources.Strings.TypeName_BarGraphDisplay;

        protected override bool UsesInputElement => true;

        protected override bool UsesSize => true;

        /// <summary>
        /// True when the element is this bar itself or when the input element depends on it, which
        /// follows the whole input chain; with no input, only the identity test remains.
        /// </summary>
        public override bool DependsOn(IWyDynamElement dynamElement)
        {
            return (this == dynamElement) ||
                (this.InputElement != null && this.InputElement.DependsOn(dynamElement));
        }

        public override void SetValue(double value)
        {
            // Refresh invalidates the control and repaints it at once, which reaches Draw through
            // OnPaint.
            _currentValue = value;
            this.Refresh();
        }

        // deep-copy this item, including settings from the Properties panel, to a new item with a new Parent
        public override IWyDisplayElement Clone(IWyDisplayElementParent parent)
        {
            return new WyBarGraphDisplay(parent, this);
        }

        public override void SaveToXml(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(XmlNodeBar);
            // Common attributes go first, then the bar's own, then the limit writes its content
            // inside the same bar element before it is closed.
            this.SaveXmlAttributes(xmlTextWriter);

            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeRange, this.Range);
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeColor, this.BarColor);
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeOrientation, this.Orientation);
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeLogarithmic, this.Logarithmic);
            
            _limit.SaveToXml(xmlTextWriter);
            // end
            xmlTextWriter.WriteEndElement();
        }

        public override string Topic => @"Bar.htm";

        public override void Print(Graphics g, RectangleF drawableArea)
        {
            // This instrument is customised for use at 50% scale, correct that scale when writing
            g.TranslateTransform(this.DisplayElementLocation.X / 2, this.DisplayElementLocation.Y / 2);
            g.ScaleTransform(0.5f, 0.5f);
            // Print and OnPaint agree for both orientations: only Vertical draws with the axes
            // swapped.
            this.Draw(g, Orientation == Orientation.Vertical);
            g.ResetTransform();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);

            // instead of transposing all the drawing code, we just copy the Tape's orientation, but sideways! 
            if(Orientation == Orientation.Horizontal)
            {
                this.Draw(pe.Graphics,false);
            }
            else
            {
                this.Draw(pe.Graphics, true);
            }
        }

        #endregion

        private double GetDeflection(double value)
        {
            // Logarithmic mode maps value/Range through 1 - 10^(-2·|value/Range|) and keeps the
            // value's sign, so small values move the bar fast and full scale approaches 1. Example
            // with Range 10: value 5 gives 1 - 10^-1 = 0.9 and value 10 gives 0.99, where linear
            // mode gives 0.5 and 1.0. Both results are clamped to -1..1.
            if (this.Logarithmic)
            {
                return Math.Min(
                    Math.Max(
                        Math.Sign(value) * (1 - Math.Pow(10, -(Math.Abs(value / this.Range)) * 2)),
                        -1.0),
                    1.0);
            }
            return Math.Min(Math.Max(value / this.Range, -1.0), 1.0);
        }

        private RectangleF GetLimitRectangle(bool flipXY)
        {
            // Maps LowerLimit..UpperLimit onto the bar, with the centre as zero and half the
            // length as Range. Horizontal example: width 200, Range 10 and limits -5 and 5 give x
            // = 100 + 10·(-5) = 50 and width 200/20·10 = 100, so the band spans 50 to 150.
            if (flipXY == false)
            {
                var halfWidth = this.DisplayElementSize.Width / 2f;

                var x = halfWidth + halfWidth/this.Range*this.Limit.LowerLimit;
                var w = this.DisplayElementSize.Width/(2d* this.Range) * (this.Limit.UpperLimit - this.Limit.LowerLimit);

                return new RectangleF((float)x, 0, (float)w, this.DisplayElementSize.Height);
                
            }
            else
            {
                // Vertical bars grow upward, so the band's top comes from UpperLimit: height 50,
                // Range 10 and limits -5 and 5 give y = 25 - 2.5·5 = 12.5 and height 25.
                var halfHeight = this.DisplayElementSize.Height / 2f;

                var y = halfHeight - halfHeight / this.Range * this.Limit.UpperLimit;
                var h = this.DisplayElementSize.Height / (2d * this.Range) * (this.Limit.UpperLimit - this.Limit.LowerLimit);

                return new RectangleF(0, (float)y, this.DisplayElementSize.Width, (float)h);
            }
        }

        private void Draw(Graphics g, bool flipXY)
        {
            // A NaN value fills the whole element with the bar colour and draws nothing else: no
            // band, centre line or border.
            if (Double.IsNaN(_currentValue))
            {
                g.Clear(this.BarColor);
                return;
            }
            g.Clear(_backgroundColor);

            // The band is drawn before the bar, so the bar covers it where they overlap.
            if (this.Limit.Enabled)
            {
                var limitRect = this.GetLimitRectangle(flipXY);
                g.FillRectangle(_inRangeBrush, limitRect);
            }

            RectangleF graphRect;

            // Within Range the bar length is the deflection times half the element. Example: width
            // 200, Range 10, linear, value -5 gives deflection -0.5 and length 50, so the bar runs
            // from x 50 to the centre at 100, and value 5 runs from 100 to 150. Beyond Range, the
            // else branch fills the whole half on the value's side.
            if (Math.Abs(this._currentValue) <= this.Range)
            {
                float graphHeightWidth = (float)Math.Abs((this.DisplayElementSize.Width / 2 * GetDeflection(this._currentValue)));
                // Vertical uses the negated value because screen y grows downward: a positive
                // value puts the bar's top at half the height minus its length so it rises above
                // the centre, while zero or a negative value hangs below it.
                float graphHeightHeight = (float)Math.Abs((this.DisplayElementSize.Height / 2 * GetDeflection(this._currentValue)));

                // draw in-Range graph segment
                graphRect = flipXY == false
                                ? new RectangleF(this._currentValue >= 0 ? this.DisplayElementSize.Width / 2 : this.DisplayElementSize.Width / 2 - graphHeightWidth,
                                                 0,
                                                 graphHeightWidth,
                                                 this.DisplayElementSize.Height)
                                : new RectangleF(0,
                                                 -this._currentValue >= 0 ? this.DisplayElementSize.Height / 2 : this.DisplayElementSize.Height / 2 - graphHeightHeight,
                                                 this.DisplayElementSize.Width,
                                                 graphHeightHeight);
            }
            else
            {
                // draw over-Range graph segment
                graphRect = flipXY == false
                                ? new RectangleF(this._currentValue >= 0 ? this.DisplayElementSize.Width / 2 : 0,
                                                 0,
                                                 this.DisplayElementSize.Width / 2,
                                                 this.DisplayElementSize.Height)
                                : new RectangleF(0,
                                                 -this._currentValue >= 0 ? this.DisplayElementSize.Height / 2 : 0,
                                                 this.DisplayElementSize.Width,
                                                 this.DisplayElementSize.Height / 2);
            }


            // Breach colours replace the bar colour only for the side CheckLimit reports; any
            // other result keeps BarColor. The brush is made on each draw and disposed after the
            // fill.
            var graphBrush = new SolidBrush(this.BarColor);

            switch (this.Limit.CheckLimit(this._currentValue))
            {
                case WyAngleLimitBreach.LowerLimitBreached:
                    graphBrush.Color = Limit.LowerLimitBreachedColour;
                    break;
                case WyAngleLimitBreach.UpperLimitBreached:
                    graphBrush.Color = Limit.UpperLimitBreachedColour;
                    break;
            }
            // paint graph segment
            
            g.FillRectangle(graphBrush, graphRect);
            graphBrush.Dispose();

            

            // The centre zero line and then the border are drawn last, so they stay visible over
            // the bar and the band.
            if (flipXY == false)
            {
                g.DrawLine(Pens.Gray, this.DisplayElementSize.Width / 2, 0, this.DisplayElementSize.Width / 2, this.DisplayElementSize.Height);
            }
            else
            {
                g.DrawLine(Pens.Gray, 0, this.DisplayElementSize.Height / 2, this.DisplayElementSize.Width, this.DisplayElementSize.Height / 2);
            }

            // draw black border
            g.DrawRectangle(Pens.Black, 0, 0, this.DisplayElementSize.Width - 1, this.DisplayElementSize.Height - 1);
        }
    }
}
