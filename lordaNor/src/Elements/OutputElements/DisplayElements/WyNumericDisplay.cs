/*
 * Shows a number on a hosted WinForms label, using a user template in which [value], [unit],
 * [name], [input] and [sampler] are placeholders. Setting LabelString expands the template into a
 * composite format string, with [value] turned into {0} and the other tags into text, and then
 * renders the last value again. SetValue formats the value with the angle format preset and picks
 * its colour through Limit. The hosted label must exist before the font or template is set, so
 * each constructor creates it first. Each constructor calls ReInitialise last, which expands the
 * template again once the input and sampler are known.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Calsaria.Support.Resources;
using lordaNor.Forms;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Resources;
using lordaNor.WyBus;
using Calsaria.Support.Controls;
using Calsaria.Support.Extensions;
using Calsaria.Support.Maths;
using Calsaria.Support.Units;

namespace lordaNor.Elements.OutputElements.DisplayElements
{
    internal class WyNumericDisplay : WyCustomItemBase, IWyAngleFormatProvider
    {
        private const string XmlNodeLabel = "label";
        private const string XmlAttributeString = "string";
        private const string XmlAttributeFont = "font";
        private const string XmlAttributeFontColor = "fontColor";
        private const string DefaultFont = "Microsoft Sans Serif, 16pt";
        private const string DefaultFontColor = "#000000";

        /// <summary>
        /// Matches runs of 0, # and a decimal point that are not inside a {…} format item. Label
        /// strings from files older than V1_4_X have each such run replaced by [value], so 'Angle
        /// 0.00' becomes 'Angle [value]'.
        /// </summary>
        private const string _RegexLegacyValue = @"(?<!\{\D+:[#0.]*|\{)([0#]*[.]?[0#]+)(?![#0.]*\})";
        private const string _RegexValue       = @"\[value\]";
        private const string _RegexUnit        = @"\[unit\]";
        private const string _RegexElementName = @"\[name\]";
        private const string _RegexInputElementName = @"\[input\]";
        private const string _RegexSamplerName = @"\[sampler\]";

        /// <summary>
        /// The template as edited and saved; _expandedLabelString is the format string derived from
        /// it for display.
        /// </summary>
        private string _compactLabelString = string.Empty;

        private string _expandedLabelString;
        /// <summary>
        /// The last value shown, kept so a template change can render it again.
        /// </summary>
        private double _currentValue;

        private Color            _fontColor;
        private WyAngleLimit     _limit;

        private WyDynamAngleFormatPreset _angleFormatPreset;

        [WyEditable]
        [WyPropertyOrder(100)][WyCategory("Category_Label")]
        [WyDisplayName("Label_LabelString_Name")][WyDescription("Label_LabelString_Desc")]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
        public string LabelString
        {
            get => _compactLabelString;
            set
            {
                _compactLabelString = value;
                ExecuteRegex();
                SetValue(_currentValue);
            }
        }

        [WyEditable]
        [WyPropertyOrder(110)][WyCategory("Category_Label")]
        [WyDisplayName("Common_AngleFormat_Name")][WyDescription("Label_AngleFormat_Desc")]
        public WyDynamAngleFormatPreset AngleFormatPreset
        {
            // A null preset means the program-wide preset is used; UsesDefaultAngleFormat reports
            // and sets this state.
            get => _angleFormatPreset ?? Program.AngleFormatPreset;
            set
            {
                _angleFormatPreset = value;
            }
        }

        [WyEditable]
        [WyPropertyOrder(120)][WyCategory("Category_Label")]
        [WyDisplayName("Label_Font_Name")][WyDescription("Label_Font_Desc")]
        public Font LabelFont
        {
            // Stored on the hosted label itself, so the label must be created before this is set.
            get => HostedLabel.Font;
            set => HostedLabel.Font = value;
        }
        [WyEditable]
        [WyPropertyOrder(130)][WyCategory("Category_Label")]
        [WyDisplayName("Label_FontColor_Name")][WyDescription("Label_FontColor_Desc")]
        [Editor(typeof(ColorPickerTypeEditor), typeof(UITypeEditor))]
        public Color FontColor
        {
            // The base text colour; SetValue passes it to Limit.GetColor together with the value
            // to pick the colour actually shown.
            get => _fontColor;
            set => _fontColor = value;
        }

        [WyEditable]
        [WyPropertyOrder(140)][WyCategory("Category_Label")]
        [WyDisplayName("CustomWindowItem_Limit_Name")][WyDescription("CustomWindowItem_Limit_Desc")]
        public WyAngleLimit Limit
        {
            get => _limit;
            set => _limit = value;
        }

        /// <summary>
        /// Hidden from the editor; the size follows the label's preferred size in SetValue.
        /// </summary>
        [WyEditable(false)]
        public override Size DisplayElementSize
        {
            get => base.DisplayElementSize;
            set => base.DisplayElementSize = value;
        }

        public WyNumericDisplay(IWyDisplayElementParent customWindow) : base(customWindow)
        {
            // The label must exist before LabelString and LabelFont are set, because both setters
            // go through it.
            InitialiseHostedLabel();
            _limit                  = new WyAngleLimit();
            _angleFormatPreset      = null;
            ElementName             = Strings.DefaultName_Label + Program.GetNextItemNumber(typeof(WyNumericDisplay));
            LabelString             = Strings.CustomLabel_DefaultString;
            LabelFont               = new FontConverter().ConvertFromInvariantString(DefaultFont) as Font;
            FontColor               = ColorTranslator.FromHtml(DefaultFontColor);
            ReInitialise();
        }

        public WyNumericDisplay(IWyDisplayElementParent parent, WyNumericDisplay original) : base(parent, original)
        {
            InitialiseHostedLabel();
            _limit = new WyAngleLimit(original._limit);
            _angleFormatPreset = original._angleFormatPreset;
            // The template is set before the sampler and input, so ReInitialise at the end expands
            // it again with those references in place.
            LabelString = original.LabelString;
            LabelFont   = original.LabelFont;
            FontColor   = original.FontColor;
            SamplerElement = original.SamplerElement;
            InputElement   = original.InputElement;
            ReInitialise();
        }

        protected WyNumericDisplay(IWyDisplayElementParent customWindow, XmlNode numericDisplayNode, DynamProjectFileVersion dypVersion) : base(customWindow, numericDisplayNode, dypVersion)
        {
            // A label node with no attributes is rejected as malformed XML.
            if (numericDisplayNode.Attributes == null) throw new XmlException();
            
            InitialiseHostedLabel();
            _limit = new WyAngleLimit(numericDisplayNode, dypVersion);
            // A missing string attribute falls back to the default template.
            LabelString = WyConst.GetXmlAttribute(numericDisplayNode, XmlAttributeString) ?? Strings.CustomLabel_DefaultString;
            // pre 4    - put all numeric values in [value]
            if (dypVersion < DynamProjectFileVersion.V1_4_X)
            {
                LabelString = Regex.Replace(LabelString, _RegexLegacyValue, @"[value]");
                // Marks the project changed, because the converted template now differs from what
                // the file holds.
                Program.Project.SetProjectChanged();
            }
            WyConst.ParseXmlAttribute(out Font labelFont, numericDisplayNode, XmlAttributeFont, DefaultFont);
            LabelFont = labelFont;
            WyConst.ParseXmlAttribute(out Color fontColor, numericDisplayNode, XmlAttributeFontColor, DefaultFontColor);
            FontColor = fontColor;
            WyAngleFormat.LoadAngleFormatPresetAttribute(numericDisplayNode, out _angleFormatPreset);
            this.UpdgradeToLatestDypVersion(numericDisplayNode, dypVersion);
        
        }

        public override void UpgradeFromDypVersion(XmlNode xmlNode, DynamProjectFileVersion dypVersion)
        {
            switch (dypVersion)
            {
                case DynamProjectFileVersion.V1_0_X:
                    // Version 1.0 files stored only a font size (default 16); the font is rebuilt
                    // with that size and the current family.
                    WyConst.ParseXmlAttribute(out float fontSize, xmlNode, "fontSize", "16");
                    LabelFont = new Font(LabelFont.FontFamily, fontSize);
                    break;

                case DynamProjectFileVersion.V1_2_X:    // nothing to be done.
                case DynamProjectFileVersion.V1_3_X:    // nothing to be done.
                case DynamProjectFileVersion.V1_4_X:    // nothing to be done.
                case DynamProjectFileVersion.V2_1_X:    // nothing to be done.
                case DynamProjectFileVersion.V2_2_X:    // nothing to be done.
                case DynamProjectFileVersion.V2_3_X:    // nothing to be done.
                case DynamProjectFileVersion.V2_4_X:    // nothing to be done.
                    break;

                // Versions not listed are logged and otherwise left as loaded.
                default:
                    WyDal.LogInfo("WyLabel", $"Unknown dyp version : {dypVersion}");
                    break;
            }
        }

        public static IWyDisplayElement LoadFromXml(IWyDisplayElementParent itemParent, XmlNode outputElementsNode, DynamProjectFileVersion dypVersion)
        {
            // Returns null for any node not named label.
            if (outputElementsNode.Name.Equals(XmlNodeLabel))
            {
                return new WyNumericDisplay(itemParent, outputElementsNode, dypVersion);
            }
            return null;
        }

        private Label HostedLabel => HostedControl as Label;
        private void InitialiseHostedLabel()
        {
            HostedControl = new Label { Dock = DockStyle.None };
        }

        private void ExecuteRegex()
        {
            // Expansion always restarts from the compact template, so running it again gives the
            // same result.
            _expandedLabelString = LabelString;
            if (InputElement != null)
            {
                // For each token of the form {…::…}, looks up a sensor by the full matched text
                // and replaces a [serial…] tag built from that device's name with the name itself;
                // this runs only when an input is set.
                var serialNumberMatches = Regex.Matches(_expandedLabelString, @"{(.*?)::(.*?)}");
                foreach (Match match in serialNumberMatches)
                {
                    CSensor device = Program.SensorMapper.GetDeviceByName(match.Value);
                    _expandedLabelString = _expandedLabelString.Replace("[serial" + device.DeviceName + "]", device.DeviceName);
                }
            }
            // [value]
            _expandedLabelString = Regex.Replace(_expandedLabelString, _RegexValue, @"{0}");
            // [unit]
            _expandedLabelString =
                Regex.Replace(_expandedLabelString, _RegexUnit,
                    (InputElement?.ValueType ?? WyValueType.Angle) == WyValueType.Angle
                        ? AngleFormatPreset.AngleUnit.GetPostfix()
                        : Temperature.DefaultTemperatureFormat.TemperatureUnit.GetPostfix());
            // [name] takes this element's name. [sampler] and [input] are replaced only when those
            // elements are set; otherwise those tags stay as literal text.
            _expandedLabelString = Regex.Replace(_expandedLabelString, _RegexElementName, ElementName);
            if (SamplerElement != null)             _expandedLabelString = Regex.Replace(_expandedLabelString, _RegexSamplerName, SamplerElement.ElementName);
            if (InputElement != null)  _expandedLabelString = Regex.Replace(_expandedLabelString, _RegexInputElementName,  InputElement.ElementName);
        }

        // interface
        public override string ElementTypeName => Strings.TypeName_NumericDisplay;
        
        protected override bool UsesInputElement => true;
        protected override bool UsesSize => false;

        /// <summary>
        /// True for this element or for anything the input depends on; an unset input adds nothing.
        /// </summary>
        public override bool DependsOn(IWyDynamElement dynamElement) => ReferenceEquals(this, dynamElement) || (InputElement != null && InputElement.DependsOn(dynamElement));

        // base class overrides
        public override void ReInitialise()
        {
            base.ReInitialise();
            // Expands the template again after the base reinitialisation, picking up any changed
            // input, sampler or name.
            ExecuteRegex();
        }

        public override void SetValue(double value)
        {
            _currentValue = value;
            // The value is wrapped with the input's value type, or Angle when no input is set,
            // before it is formatted with the preset.
            var data = new WyAngleData(value, InputElement?.ValueType ?? WyValueType.Angle);
            
            try
            { 
                // The expanded template is a composite format string with the value as {0}, and a
                // null expansion is replaced by a fixed message. Stray braces in the template
                // throw FormatException, which shows the error text instead. The control size
                // follows the text's preferred size.
                HostedLabel.Text = string.Format(_expandedLabelString ?? "label string is null",  data.ToString(AngleFormatPreset, false));
                HostedLabel.ForeColor = Limit.GetColor(_currentValue, FontColor);
                Size = HostedLabel.PreferredSize;
            }
            catch (FormatException)
            {
                HostedLabel.Text = Strings.Label_FormatStringError;
            }
        }

        public override IWyDisplayElement Clone(IWyDisplayElementParent parent)
        {
            // Copies through the copy constructor under the given parent.
            return new WyNumericDisplay(parent, this);
        }

        public override void SaveToXml(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(XmlNodeLabel);
            SaveXmlAttributes(xmlTextWriter);
            // write attributes
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeString,    LabelString);
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeFont,      LabelFont);
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeFontColor, FontColor);
            // Only an explicitly chosen preset is written: the field is passed, not the inherited
            // program preset.
            WyAngleFormat.SaveAngleFormatPresetAttribute(xmlTextWriter, _angleFormatPreset);
            _limit.SaveToXml(xmlTextWriter);
            xmlTextWriter.WriteEndElement();
        }

        public override string Topic => "Label.htm";

        // editable helpers
        public bool UsesDefaultAngleFormat
        {
            get => _angleFormatPreset == null; 
            // Setting true clears this element's own preset; setting false leaves it unchanged.
            set { if (value) _angleFormatPreset = null; }
        }

        // Print

        public override void Print(Graphics g, RectangleF drawableArea)
        {
            // execute current element
            try                 { this.SetValue(this.SamplerElement[this.InputElement].Last.Value); }
            catch (Exception e) { WyDal.LogError(nameof(WyNumericDisplay), e.ToString()); SetValue(double.NaN); }
            // create a Printer sized Font.
            using (Font font = new Font(LabelFont.FontFamily, LabelFont.SizeInPoints * 96f / 72f / 2f, GraphicsUnit.Millimeter))
                g.DrawString(HostedLabel.Text, font, Brushes.Black, PrintLocation);
        }
    }
}
