/*
 * Prints a report as a PrintDocument and stores its settings as XML attributes. Settings come from
 * defaults or from a report node, and SaveXmlAttributes plus SaveXmlFooter write them back under
 * the same attribute names. When the program stops, Stop shows an optional preview and a print
 * dialog, then prints. OnBeginPrint resets the pens, brush, page counter and help lines for each
 * print job. OnPrintPage then handles one page per call: page 0 is the front page when enabled,
 * and every other page gets a header, a footer and a body that the subclass draws through
 * PrintUserContent. The page counter and the area rectangles carry state from one page call to the
 * next.
 */
using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using Calsaria.Support.Units;
using lordaNor.Elements.InputElements;
using System.Linq;
using static lordaNor.Elements.OutputElements.DisplayElements.WyImage;
using System.IO;
using lordaNor.Elements.SamplerElements;
using lordaNor.Controls;
using lordaNor.Forms;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Forms.Editor.Editors;
using lordaNor.Resources;

namespace lordaNor.Elements.OutputElements.Printing
{
	/// <summary>
    /// Base class for different reporting structures
	/// </summary>
	internal abstract class WyReportBase : PrintDocument, IWyOutputElement, IWyDynamElement, IWyHelpProvider, ICloneable, IWyInputElementContainer
	{
        #region Properties and Attributes
        /// <summary>
        /// Created with the object so that both constructors can assign ReportLogo.Path without
        /// creating a holder first.
        /// </summary>
        private ImageHolder _reportLogo = new ImageHolder();

        /// <summary>
        /// The loading constructor reads these attribute names and SaveXmlAttributes writes them,
        /// so renaming one stops older saved reports from loading that value.
        /// </summary>
        protected const string XmlAttributeId = "id";
        protected const string XmlAttributeName = "name";
        protected const string XmlAttributeIsEnabled = "isEnabled";
        private const string XmlAttributeTitleFont = "titleFont";
        private const string XmlAttrReportLogo = "reportLogo";
        private const string XmlAttrShowPreview = "showPreview";
        protected const bool DefaultEnabled = true;
        protected const string DefaultTitleFont = "";
        protected const bool DefaultShowPreview = true;
        /// <summary>
        /// Logo path used when a new report is created or the report node has no logo attribute.
        /// </summary>
        protected const string DefaultReportLogo = "[reportLogo]";

        /// <summary>
        /// Owning program; the constructors read its ElementId or write it, and StartTime is read
        /// from it.
        /// </summary>
        WyProgram _program;
        public WyProgram Program => _program;
        /// <summary>
        /// Heights are in millimetres because OnPrintPage sets the page unit to millimetres;
        /// PrintPageFrame subtracts both from the printable height to size the body area.
        /// </summary>
        public float HeaderHeight = 20;
        public float FooterHeight = 10;

        //Properties
        public long ElementId { get; private set; }

        /// <summary>
        /// Also printed as the page title and returned by ToString.
        /// </summary>
        [WyEditable, WyPropertyOrder(20)]
        [WyCategory("Category_General")]
        [WyDisplayName("Common_ElementName_Name")]
        [WyDescription("Common_ElementName_Desc")]
        public string ElementName { get; set; }

        [WyEditable]
        [WyPropertyOrder(30)]
        [WyCategory("Category_OutputElement")]
        [WyDisplayName("OutputElement_IsEnabled_Name")]
        [WyDescription("OutputElement_IsEnabled_Desc")]
        [TypeConverter(typeof(WyEnabledDisabledEditor.TypeConverter))]
        [Editor(typeof(WyEnabledDisabledEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; }
        }

        [WyEditable(false)]
        public virtual WySamplerElementBase SamplerElement { get; set; }

        /// <summary>
        /// Filled through the out parameter of ParseXmlAttribute in both constructors; if it is
        /// still null when printing begins, OnBeginPrint substitutes Arial 16.
        /// </summary>
        private System.Drawing.Font _titleFont;

        [WyEditable]
        [WyPropertyOrder(110)]
        [WyCategory("Category_Report")]
        [WyDisplayName("ReportBase_TitleFont_Name")]
        [WyDescription("ReportBase_TitleFont_Desc")]
        public Font TitleFont
        {
            get { return _titleFont; }
            set { _titleFont = value; }
        }

        [WyEditable]
        [WyPropertyOrder(120)]
        [WyCategory("Category_Report")]
        [WyDisplayName("ReportBase_ReportLogo_Name")]
        [WyDescription("ReportBase_ReportLogo_Desc")]
        public ImageHolder ReportLogo
        {
            get { return this._reportLogo; }
            set { this._reportLogo = value; }
        }

        [WyEditable]
        [WyPropertyOrder(150)]
        [WyCategory("Category_Report")]
        [WyDisplayName("ReportBase_ShowPreview_Name")]
        [WyDescription("ReportBase_ShowPreview_Desc")]
        [TypeConverter(typeof(WyEnabledDisabledEditor.TypeConverter))]
        [Editor(typeof(WyEnabledDisabledEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public bool ShowPreview
        {
            get { return this._showPreview; }
            set { this._showPreview = value; }
        }

        private bool _isEnabled; //Backing field
        private bool _showPreview; //Backing field

        /// <summary>
        /// OnBeginPrint sets this to false at the start of every print job, so outlines only appear
        /// if it is switched on after printing has begun.
        /// </summary>
        public bool ShowHelpLines { get; set; }

        /// <summary>
        /// Printed as page 0 when its PrintEnabled is true; a damaged front-page section in the XML
        /// falls back to a default front page.
        /// </summary>
        [WyEditable]
        [WyPropertyOrder(100)]
        [WyCategory("Category_Report")]
        [WyDisplayName("ReportBase_FrontPage_Name")]
        [WyDescription("ReportBase_FrontPage_Desc")]
        public WyFrontPage FrontPage { get; set; }

        #endregion

        /// <summary>
        /// Builds a new report with default settings; the element id is copied from the program's
        /// current ElementId.
        /// </summary>
        protected WyReportBase(WyProgram program)
        {
            _program = program;
            ElementId = _program.ElementId;
            ElementName = "noname";
            IsEnabled = DefaultEnabled;
            // No XML node is given, so the title font is parsed from DefaultTitleFont.
            WyConst.ParseXmlAttribute(out _titleFont, null, null, DefaultTitleFont);
            FrontPage = new WyFrontPage(program);
            ReportLogo.Path = DefaultReportLogo;
        }

        /// <summary>
        /// Loads a report from its XML node; a node without an attribute collection throws
        /// XmlException before any state is set.
        /// </summary>
        protected WyReportBase(WyProgram program, XmlNode reportNode, DynamProjectFileVersion dypVersion)
        {
            if (reportNode.Attributes == null) throw new XmlException();
            _program = program;

            // long.Parse throws FormatException for a non-numeric id, which aborts loading the
            // report.
            ElementId = long.Parse(reportNode.GetXmlAttribute(XmlAttributeId));
            program.ElementId = ElementId;
            WyConst.ParseXmlAttribute(out _isEnabled, reportNode, XmlAttributeIsEnabled, true);
            // A missing name attribute falls back to the localized default name for custom
            // reports.
            ElementName = reportNode.GetXmlAttribute(XmlAttributeName) ?? lordaNor.Resources.Strings.DefaultName_CustomReport;
            ReportLogo.Path = reportNode.GetXmlAttribute(XmlAttrReportLogo, DefaultReportLogo);

            WyConst.ParseXmlAttribute(out _titleFont, reportNode, XmlAttributeTitleFont, DefaultTitleFont);
            WyConst.ParseXmlAttribute(out _showPreview, reportNode, XmlAttrShowPreview, DefaultShowPreview);
            // The front page is read from the same report node; any failure is logged and replaced
            // by a default front page, so the report itself still loads.
            try
            {
                FrontPage = new WyFrontPage(program, reportNode, dypVersion);
            }
            catch (Exception e)
            {
                lordaNor.WyBus.WyDal.LogError("WyReportBase", e.ToString());
                FrontPage = new WyFrontPage(program);
            }
        }

        #region Paint Report Frame

        /// <summary>
        /// Runs once per print job (a preview and a real print are separate jobs). Resetting the
        /// page number to 0 makes every job start again at the front page.
        /// </summary>
        protected override void OnBeginPrint(PrintEventArgs e)
        {
            // Widths are in page units, which OnPrintPage sets to millimetres, giving lines of 0.1
            // mm and 0.5 mm.
            this._penThin = new Pen(Color.Black, 0.1f);
            this._penNormal = new Pen(Color.Black, 0.5f);
            this.TitleFont = this.TitleFont ?? new Font("Arial", 16);
            this._titleBrush = new SolidBrush(Color.Black);
            this._pageNumber = 0;
            this.ShowHelpLines = false;
            base.OnBeginPrint(e);
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            var graphics = e.Graphics;
            // From here on, every rectangle and every height in this class is measured in
            // millimetres.
            graphics.PageUnit = GraphicsUnit.Millimeter;
            bool isLandscape = e.PageSettings.Landscape;

            const float printableAreaMargin = 0.5f;

            // The rectangle leaves a 0.5 mm inset on each side. For example, clip bounds of 200 x
            // 287 give (0.5, 0.5, 199, 286). In landscape the clip height is used as the width and
            // the clip width as the height.
            this._printableArea = new RectangleF(printableAreaMargin, printableAreaMargin
                , (isLandscape ? graphics.VisibleClipBounds.Height : graphics.VisibleClipBounds.Width) - 1
                , (isLandscape ? graphics.VisibleClipBounds.Width : graphics.VisibleClipBounds.Height) - 1);

            // The front page uses the whole printable area without a frame; HasPages decides
            // whether any body page follows it.
            if (this._pageNumber == 0 && this.FrontPage.PrintEnabled) //Print the front cover
            {
                this.FrontPage.Print(graphics, this._printableArea, this._pageNumber);
                e.HasMorePages = this.HasPages();
                this._pageNumber++;
            }
            else
            {
                // Without a front page the counter skips 0, so the first body page is numbered 1
                // either way.
                if (this._pageNumber == 0) this._pageNumber++;
                this.PrintPageFrame(graphics, this._pageNumber);
                // PrintPageFrame must run first because it computes _userArea. The post-increment
                // passes the current number and then advances it, and a false return ends the job.
                e.HasMorePages = this.PrintUserContent(graphics, this._userArea, this._pageNumber++);
            }

            base.OnPrintPage(e);
        }

        /// <summary>
        /// Splits the printable area into three bands: a header, with the title in the left two
        /// thirds and the logo in the right third; a footer at the bottom; and the user area
        /// between them, inset by 2 mm. Example for 199 x 286 at (0.5, 0.5): title width 132.67,
        /// logo width 66.33 starting at x 133.17, user area (2.5, 22.5, 195, 252), footer from y
        /// 276.5 with height 10.
        /// </summary>
        private void PrintPageFrame(Graphics g, int pageNumber)
        {
            const float userAreaMargin = 2f;

            this._headerArea = this._printableArea;
            this._headerArea.Height = this.HeaderHeight;

            this._titleArea = this._headerArea;
            this._titleArea.Width *= 2.0f / 3.0f;

            this._logoArea = this._headerArea;
            this._logoArea.Width /= 3;
            _logoArea.Offset(_titleArea.Width, 0);

            this._userArea = this._printableArea;
            this._userArea.Height -= (this.HeaderHeight + this.FooterHeight + (userAreaMargin * 2));
            this._userArea.Width -= (userAreaMargin * 2);
            _userArea.Offset(userAreaMargin, HeaderHeight + userAreaMargin);

            this._footerArea = this._printableArea;
            this._footerArea.Height = this.FooterHeight;
            _footerArea.Offset(0, _printableArea.Height - FooterHeight);

            #region draw help lines
            if (this.ShowHelpLines)
            {
                g.DrawRectangle(_penThin, Rectangle.Round(this._printableArea));
                g.DrawRectangle(_penThin, Rectangle.Round(this._titleArea));
                g.DrawRectangle(_penThin, Rectangle.Round(this._logoArea));
                g.DrawRectangle(_penThin, Rectangle.Round(this._footerArea));
                g.DrawRectangle(_penThin, System.Drawing.Rectangle.Round(_userArea));
            }
            #endregion

            g.DrawLine(this._penNormal, this._headerArea.Left, this._headerArea.Bottom, this._headerArea.Right, this._headerArea.Bottom);
            g.DrawLine(this._penNormal, this._footerArea.Left, this._footerArea.Top, this._footerArea.Right, this._footerArea.Top);

            var p = this._titleArea.Location;
            // Centres the title vertically using its measured height; horizontally it stays
            // left-aligned.
            p.Y += (this._titleArea.Height - g.MeasureString(this.ElementName, this.TitleFont).Height) / 2f;
            g.DrawString(this.ElementName, this.TitleFont, this._titleBrush, p);

            if (this.ReportLogo != null && this.ReportLogo.Image != null)
            {
                // The smaller of the two ratios keeps the aspect ratio and fits the image inside
                // the logo area; it also converts image pixels to millimetres. Example: area 66.33
                // x 20 with an image of 300 x 100 gives min(0.2, 0.221) = 0.2, so the logo is
                // drawn 60 x 20, shifted right by 3.17.
                float factorLogoToMarginSpaceVertical = Math.Min((float)(this._logoArea.Height / ReportLogo.Image.Size.Height), (float)(this._logoArea.Width / ReportLogo.Image.Size.Width));
                var logoDrawRect = new RectangleF(this._logoArea.Location, new SizeF(ReportLogo.Image.Size.Width * factorLogoToMarginSpaceVertical,
                    ReportLogo.Image.Size.Height * factorLogoToMarginSpaceVertical));
                logoDrawRect.X += (_logoArea.Width - logoDrawRect.Width) / 2;
                logoDrawRect.Y += (_logoArea.Height - logoDrawRect.Height) / 2;
                g.DrawImage(this.ReportLogo.Image, logoDrawRect);
            }
        }
        #endregion

        public void Terminate()
        {
        }

        #region member fields
        /// <summary>
        /// Area rectangles are recomputed on every page; pens and brush are recreated by
        /// OnBeginPrint. A _pageNumber of 0 stands for the front page.
        /// </summary>
        private RectangleF _printableArea;
        private Pen _penThin;
        private Pen _penNormal;
        private Brush _titleBrush;
        private RectangleF _headerArea;
        private RectangleF _titleArea;
        private RectangleF _logoArea;
        private RectangleF _footerArea;
        private RectangleF _userArea;
        private int _pageNumber;
        #endregion

        #region Not implemented (properties & methods)
        
        /// <summary>
        /// Subclasses draw one body page into drawableRectangle and return true when another page
        /// follows. HasPages tells whether any body page follows the front page.
        /// </summary>
        protected abstract bool PrintUserContent(Graphics g, RectangleF drawableRectangle, int pageNumber);
        protected abstract bool HasPages();
        public abstract object Clone();
        #endregion

        #region Implemented Interfaces


        #region IWyOutputElement
        public string AssignedResource { get; set; }
        #endregion


        public abstract string ElementTypeName { get; }
        public abstract bool DependsOn(IWyDynamElement dynamElement);
        public abstract void SaveToXml(XmlTextWriter xmlTextWriter);
        public abstract string Topic { get; }
        public virtual void UpgradeFromDypVersion(XmlNode xmlNode, DynamProjectFileVersion dypVersion) { }
        public DateTime StartTime => this._program.StartTime;
        public virtual bool ConnectElements()
        {
            return true;
        }
        /// <summary>
        /// A disabled report refuses to start.
        /// </summary>
        public virtual bool PrepareStart() 
        {
            //don't start if not enabled
            if (!IsEnabled) return false;
            else return true; 
        }
        public virtual bool Start(DateTime startTime)
        {
            return true;
        }
        /// <summary>
        /// Printing happens when the element stops. A progress box stays open while the optional
        /// preview and the print dialog are shown, and Print runs only when the dialog returns OK.
        /// </summary>
        public virtual void Stop()
        {
            var printingInProgressMessageBox = new PrintingInProgressMessageBox();
            printingInProgressMessageBox.Show();

            try
            {
                PrintDialog dialog = new PrintDialog
                {
                    Document = this,
                    UseEXDialog = true
                };


                if (ShowPreview)
                {
                    var preView = new PrintPreviewDialog
                    {
                        Document = this,
                    };
                    var printController = PrintController; // under Mono the preview leaves its own controller on the document
                    preView.ShowDialog();
                    // Putting the saved controller back means the later Print call does not use
                    // the one the preview left behind.
                    PrintController = printController;
                }

                if (dialog.ShowDialog() == DialogResult.OK)
                    Print();
            }
            catch (Exception e)
            {
                // Any exception is logged with its message only and then swallowed, so Stop always
                // continues to close the progress box.
                lordaNor.WyBus.WyDal.LogError("WyReportBase", "Exception while printing in Stop(): " + e.Message);
            }

            printingInProgressMessageBox.Close();
        }
        public virtual void ExecuteCycle(DateTime cycleTime) { } //Nothing to do here, every cycle.
        #endregion

        /// <summary>
        /// Subclasses call this from SaveToXml; it writes the same attributes the loading
        /// constructor reads.
        /// </summary>
        protected void SaveXmlAttributes(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteXmlAttribute(XmlAttributeId, ElementId);
            xmlTextWriter.WriteXmlAttribute(XmlAttributeName, ElementName);
            xmlTextWriter.WriteXmlAttribute(XmlAttributeIsEnabled, IsEnabled);
            xmlTextWriter.WriteXmlAttribute(XmlAttrReportLogo, ReportLogo.Path);
            xmlTextWriter.WriteXmlAttribute(XmlAttrShowPreview, ShowPreview);
            xmlTextWriter.WriteXmlAttribute(XmlAttributeTitleFont, TitleFont);
        }

        protected void SaveXmlFooter(XmlTextWriter xmlTextWriter)
        {
            // The front page is saved inside the report element because the loading constructor
            // reads it from the report node.
            FrontPage.SaveToXml(xmlTextWriter);
        }

        public virtual void UpdateReadOnlyProperties() { } //Does nothing, but could be overloaded by inheriting classes

        #region IWyInputElementContainer
        /// <summary>
        /// IWyNoInput is checked first and always counts as having inputs. After that, a
        /// single-input container needs a non-null element and a multi-input container needs a
        /// non-empty list; any other report returns false.
        /// </summary>
        public bool HasInputElements()
        {
            if (this is IWyNoInput)
                return true;

            IwySingleInputElementContainer singleInput = this as IwySingleInputElementContainer;
            IWyMultiInputElementContainter multiInput = this as IWyMultiInputElementContainter;
            if (singleInput != null)
                return singleInput.InputElement != null;
            else if (multiInput != null)
                return multiInput.InputElements.Count > 0;
            return false;
        }

        /// <summary>
        /// No-op by default; only subclasses that keep input elements override these.
        /// </summary>
        public virtual void AddInputElement(IWyInputElement inputElement) { }

        public virtual void RemoveInputElement(IWyInputElement inputElement) { }

        public virtual bool ContainsInputElement(IWyInputElement inputElement) { return false; }
        #endregion

        public override string ToString()
        {
            return ElementName;
        }
    }
}
