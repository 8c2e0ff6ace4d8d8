/*
 * Shows a fixed, possibly multi-line text on a hosted WinForms Label and saves it as a "textLabel"
 * XML element with its font and colour. The raw text lives in elementValue and is pushed to the
 * label on every set. Start swaps in a copy where each {device::parameter} placeholder is replaced
 * through the program's sensor mapper, and Stop puts the raw text back. The label sizes itself to
 * its text and the element's client area follows through the SizeChanged handler, so size is
 * neither edited nor driven by an input.
 */
using Calsaria.Support.Controls;

namespace lordaNor.Elements.OutputElements.DisplayElements
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using System.Xml;
    using Forms.Editor.Attributes;
    using Forms.Editor.Editors;
    using InputElements;
    using WyBus;

    internal class WyTextLabel : WyCustomItemBase, IWyNoInput
    {
        
        #region PublicProperties

        [WyEditable]
        [WyPropertyOrder(100)]
        [WyCategory("Category_TextLabel")]
        [WyDisplayName("TextLabel_LabelString_Name")]
        [WyDescription("TextLabel_LabelString_Desc")]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public string LabelString
        {
            // Returns the raw text with placeholders intact, even while a run shows the expanded
            // text.
            get {
                return this.elementValue;
            }
            set {
                // Setting it during a run shows the raw text until the next Start.
                this.elementValue = value;
                this.HostedLabel.Text = value;
            }
        }

        [WyEditable]
        [WyPropertyOrder(110)]
        [WyCategory("Category_TextLabel")]
        [WyDisplayName("Label_Font_Name")]
        [WyDescription("Label_Font_Desc")]
        public Font LabelFont
        {
            // Font and colour are held only by the hosted label, so these accessors need
            // InitialiseHostedLabel to have run; each constructor calls it before touching them.
            get { return this.HostedLabel.Font; }

            set { this.HostedLabel.Font = value; }
        }

        [WyEditable]
        [WyPropertyOrder(120)]
        [WyCategory("Category_TextLabel")]
        [WyDisplayName("Label_FontColor_Name")]
        [WyDescription("Label_FontColor_Desc")]
        [Editor(typeof(ColorPickerTypeEditor), typeof(UITypeEditor))]
        public Color FontColor
        {
            get { return this.HostedLabel.ForeColor; }

            set { this.HostedLabel.ForeColor = value; }
        }

        /// <summary>
        /// Hidden from the editor because the size follows the auto-sized label.
        /// </summary>
        [WyEditable(false)]
        public override Size DisplayElementSize
        {
            get { return base.DisplayElementSize; }

            set { base.DisplayElementSize = value; }
        }

        #endregion

        // backing fields for properties.
        private const string XmlNodeTextLabel = "textLabel";
        private const string XmlAttributeString = "string";
        private const string XmlAttributeFontColor = "fontColor";
        private const string XmlAttributeFont = "font";

        private const string DefaultFont = "Microsoft Sans Serif, 16pt";
        private const string DefaultFontColor = "#000000";

        /// <summary>
        /// Text shown while running, produced by Start from elementValue.
        /// </summary>
        private string expandedValue = "";
        private string elementValue = "";

        private Label HostedLabel
        {
            get
            {
                // Null if the hosted control is unset or is not a Label.
                return this.HostedControl as Label;
            }
        }

        public WyTextLabel(IWyDisplayElementParent customWindow)
            : base(customWindow)
        {
            this.InitialiseHostedLabel();

            // set defaults for user-specified properties for brand-new items. Do NOT do this for the copy constructor
            this.ElementName = Resources.Strings.DefaultName_TextLabel + this.Program.GetNextItemNumber(typeof(WyTextLabel));
            this.LabelString = Resources.Strings.CustomTextLabel_DefaultString;
            // The invariant-culture conversion makes the default font text parse the same way on
            // every machine.
            this.LabelFont = new FontConverter().ConvertFromInvariantString(DefaultFont) as Font;
            this.FontColor = ColorTranslator.FromHtml(DefaultFontColor);
            this.ReInitialise();
        }

        public WyTextLabel(IWyDisplayElementParent parent, WyTextLabel original)
            : base(parent, original)
        {
            this.InitialiseHostedLabel();

            // copy original's user-specified settings
            this.LabelString = original.LabelString;
            this.LabelFont = original.LabelFont;
            this.FontColor = original.FontColor;
            this.ReInitialise();
        }

        // Deserialise this saved item from XML
        protected WyTextLabel(IWyDisplayElementParent customWindow, XmlNode labelNode, DynamProjectFileVersion dypVersion)
            : base(customWindow, labelNode, dypVersion)
        {
            // A node without attributes is rejected before any label is created.
            if (labelNode.Attributes == null)
            {
                throw new XmlException();
            }
            this.InitialiseHostedLabel();

            // A missing string attribute falls back to the default resource text rather than to
            // empty text.
            this.LabelString = WyConst.GetXmlAttribute(labelNode, XmlAttributeString) ?? Resources.Strings.CustomTextLabel_DefaultString;
            WyConst.ParseXmlAttribute(out Font font, labelNode, XmlAttributeFont, DefaultFont);
            this.LabelFont = font;
            WyConst.ParseXmlAttribute(out Color fontColor, labelNode, XmlAttributeFontColor, DefaultFontColor);
            this.FontColor = fontColor;

            // The upgrade runs after the font is read, so a version 1.0 fontSize can replace its
            // size; ReInitialise follows once all settings are in place.
            this.UpdgradeToLatestDypVersion(labelNode, dypVersion);
            this.ReInitialise();
        }

        private void InitialiseHostedLabel()
        {
            HostedControl = new Label();
            // AutoSize with zero margin and padding makes the label's size track its text, and the
            // handler below copies its preferred size into the element's client area on every
            // change.
            this.HostedLabel.AutoSize = true;
            this.HostedLabel.Margin = new Padding(0);
            this.HostedLabel.Padding = new Padding(0);
            HostedControl.Dock = DockStyle.None;
            
            this.HostedLabel.SizeChanged += this.HostedLabelOnSizeChanged;
        }

        private void HostedLabelOnSizeChanged(object sender, EventArgs eventArgs)
        {
            ClientSize = this.HostedLabel.PreferredSize;
        }

        public override void UpgradeFromDypVersion(XmlNode xmlNode, DynamProjectFileVersion dypVersion)
        {
            switch (dypVersion)
            {
                // minor changes use a NOP, to silence VS2008's incomplete statements:
                case DynamProjectFileVersion.V1_0_X:
                    // Version 1.0 files store the size separately as fontSize, default 16; the
                    // rebuilt font keeps the family but has regular style, as this Font
                    // constructor gives.
                    WyConst.ParseXmlAttribute(out float fontSize, xmlNode, "fontSize", "16");
                    this.LabelFont = new Font(this.LabelFont.FontFamily, fontSize);
                    break;

                case DynamProjectFileVersion.V1_0_X_MinorChanges:
                case DynamProjectFileVersion.V2_0_0:
                case DynamProjectFileVersion.V2_1_0:
                case DynamProjectFileVersion.V2_1_1:
                case DynamProjectFileVersion.V2_2_0:
                case DynamProjectFileVersion.V2_3_0:
                    break; // nop

                // Unlisted versions are logged and loading carries on.
                default:
                    WyDal.LogInfo("WyLabel", "Unknown dyp version : " + dypVersion.ToString());
                    break;
            }
        }

        public static IWyDisplayElement LoadFromXml(IWyDisplayElementParent itemParent, XmlNode outputElementsNode, DynamProjectFileVersion dypVersion)
        {
            if (outputElementsNode.Name.Equals(XmlNodeTextLabel))
            {
                return new WyTextLabel(itemParent, outputElementsNode, dypVersion);
            }
            return null;
        }

        #region IWyDisplayElement members

        public override string ElementTypeName => Resources.Strings.TypeName_TextLabel;

        protected override bool UsesInputElement => false;

        protected override bool UsesSize => false;

        /// <summary>
        /// Sampler and input are hidden from the editor, since a label takes no value.
        /// </summary>
        [WyEditable(false)]
        public override SamplerElements.WySamplerElementBase SamplerElement
        {
            get { return base.SamplerElement; }
            set { base.SamplerElement = value; }
        }

        [WyEditable(false)]
        public override InputElements.IWyInputElement InputElement
        {
            get { return base.InputElement; }
            set { base.InputElement = value; }
        }

        public override bool DependsOn(IWyDynamElement dynamElement)
        {
            // With no input element, only the identity test counts.
            return (this == dynamElement); // no input
        }

        public override void SetValue(double value)
        {
            // The value is ignored; each call only resizes the element to the label's preferred
            // size.
            this.Size = HostedLabel.PreferredSize;
        }

        // deep-copy this item, including settings from the Properties panel, to a new item with a new Parent
        public override IWyDisplayElement Clone(IWyDisplayElementParent parent)
        {
            return new WyTextLabel(parent, this);
        }

        public override void SaveToXml(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(XmlNodeTextLabel);
            this.SaveXmlAttributes(xmlTextWriter);

            // Saves the raw text, so placeholders survive a save made during a run.
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeString, this.LabelString);
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeFont, this.LabelFont);
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeFontColor, this.FontColor);

            // end
            xmlTextWriter.WriteEndElement();
        }

        public override string Topic => @"TextLabel.htm";

        public override void Print(Graphics g, RectangleF drawableArea)
        {
            // This label has been customised for 0.5x scale, scale the font up to fit the bounds required
            using (var printerFont = new Font(this.LabelFont.FontFamily, (float)(this.LabelFont.SizeInPoints * (96.0 / 72.0) / 2), GraphicsUnit.Millimeter))
            {
                g.DrawString(HostedLabel.Text, printerFont, Brushes.Black, PrintLocation);
            }
        }

        // Regex Helper Functions
        private string ExecuteRegex(string txt)
        {
            // Each match is a brace pair holding a device name and a parameter, split at the first
            // "::"; the lazy groups keep two placeholders on one line apart, so "{A::DeviceName}
            // {B::DeviceName}" yields two matches.
            var regex_results = Regex.Matches(txt, "\\{(.*?)::(.*?)\\}");
            foreach (Match match in regex_results)
            {
                if (match.Groups.Count == 3)
                {
                    var deviceName = match.Groups[1].Value;
                    var deviceParameter = match.Groups[2].Value;
                    // A name the mapper does not find leaves its placeholder in the text
                    // unchanged.
                    var device = this.Program.SensorMapper.GetDeviceByName(deviceName);
                    if (device != null)
                    {
                        var parameterValue = "";
                        // The parameter is compared in lower case, so "devicename" in any casing
                        // gives a value; any other parameter of a found device is replaced by
                        // empty text. Replace swaps every occurrence of the same placeholder at
                        // once.
                        switch(deviceParameter.ToLower())
                        {
                            case "devicename":
                                parameterValue = device.DeviceName;
                                break;
                        }

                        txt = txt.Replace("{" + deviceName + "::" + deviceParameter + "}", parameterValue);
                    }
                }
            }

            return txt;
        }

        public override bool Start(DateTime startTime)
        {
            // Expands from the raw elementValue each time, so repeated Start calls never work on
            // already expanded text; base.Start runs afterwards and its result is returned.
            expandedValue = ExecuteRegex(this.elementValue);
            HostedLabel.Text = expandedValue;

            return base.Start(startTime);
        }

        public override void Stop()
        {
            base.Stop();
            // Restores the raw text after the base class has stopped.
            HostedLabel.Text = this.elementValue;
        }
        #endregion
    }
}
