using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using WeifenLuo.WinFormsUI.Docking;
using lordaNor.Elements;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.SamplerElements;
using lordaNor.Forms.Chart;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Forms.Editor.Editors;
using lordaNor.Forms.Editor.TypeConverter;
using lordaNor.Resources;

namespace lordaNor.Elements.OutputElements
{
    /// <summary>
    /// Holds all data for a complete chart in this program.
    /// </summary>
    class WyChart : WyOutputElementBase, IWyAngleFormatProvider, IWyMultiInputElementContainter, lordaNor.Forms.Chart.IWyChartHost
    {
        #region Fields

        /// <summary>
        /// Name of the Xml node that represents zed graph.
        /// </summary>
        private const string XmlNodeChart = "chart";
        /// <summary>
        /// Name of the Xml node that represents the option if a linear x-axis is used.
        /// </summary>
        private const string XmlAttributeXAxisFormat = "xAxisFormat";
        /// <summary>
        /// Default value of the X axis format.
        /// </summary>
        private const string DefaultXAxisFormat = "0";

        /// <summary>
        /// The parent form that will be a dynamic MDI child window, which gets the host window of chart window.
        /// </summary>
        private readonly WyChartForm _parentForm;
        /// <summary>
        /// The chart windows dock content that is derived from DockContent.
        /// </summary>
        private readonly WyChartDockContent _chartWindow;
        /// <summary>
        /// The chart windows dock content that can show the list box with all set up lines.
        /// </summary>
        private readonly WyChartLegendDockContent _legendWindow;

        /// <summary>
        /// A list that stores the last point count per channel.
        /// </summary>
        private Dictionary<IWyInputElement, int> _lastPointCount;
        /// <summary>
        /// States whether the close event should stop the program.
        /// </summary>
        private bool _closeStopsProgram = false;

        #endregion Fields

        #region Properties

        /// <summary>
        /// The element type name.
        /// </summary>
        public override string ElementTypeName
        {
            get
            {
                return Strings.TypeName_Chart;
            }
        }

        /// <summary>
        /// A list of all input elements.
        /// </summary>
        /// <remarks>
        /// The setter only allows instances derived from 'LazyList'.
        /// </remarks>
        [WyEditable]
        [WyPropertyOrder(30)]
        [WyCategory("Category_Chart")]
        [WyDisplayName("OutputElement_InputElements_Name")]
        [WyDescription("OutputElement_InputElements_Desc")]
        [ListType(ListType.InputElementsFromSampler)]
        [Editor(typeof(WyDynamItemCollectionEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(WyDynamItemCollectionTypeConverter))]
        public IList<IWyInputElement> InputElements
        {
            get
            {
                return _chartWindow.ZedGraph.InputElements;
            }
            set
            {
                _chartWindow.ZedGraph.InputElements = value;
            }
        }
        /// <summary>
        /// A list with all line items of the chart.
        /// </summary>
        [WyEditable]
        [WyPropertyOrder(40)]
        [WyCategory("Category_Chart")]
        [WyDisplayName("Chart_LineItems_Name")]
        [WyDescription("Chart_LineItems_Desc")]
        [Editor(typeof(WyLineItemsEditor), typeof(UITypeEditor))]
        public IEnumerable<WyLineItem> LineItems
        {
            get
            {
                return _chartWindow.ZedGraph.LineItems;
            }
            set
            {
            }
        }
        /// <summary>
        /// The current format for the X axis to display.
        /// </summary>
        /// <remarks>
        /// Default is WyXAxisFormatType.Linear.
        /// </remarks>
        [WyEditable]
        [WyPropertyOrder(60)]
        [WyCategory("Category_Chart")]
        [WyDisplayName("Chart_XAxisFormat_Name")]
        [WyDescription("Chart_XAxisFormat_Desc")]
        public WyXAxisFormatType XAxisFormat
        {
            get
            {
                return _chartWindow.ZedGraph.XAxisFormat;
            }
            set
            {
                _chartWindow.ZedGraph.XAxisFormat = value;
            }
        }

        /// <summary>
        /// True if closing the chart window stops the program, false if hiding the chart is enough.
        /// </summary>
        /// <remarks>
        /// This is used for quick charts, which may be re-openend by the sampler element to show values after program stop.
        /// </remarks>
        public bool CloseStopsProgram
        {
            get
            {
                return _closeStopsProgram;
            }
            set
            {
                _closeStopsProgram = value;
            }
        }

        /// <summary>
        /// True if default angle format should be used, false to use register value.
        /// </summary>
        /// <remarks>
        /// Default is true.
        /// </remarks>
        [WyEditable]
        [WyPropertyOrder(50)]
        [WyCategory("Category_Chart")]
        [WyDisplayName("Common_AngleFormat_Name")]
        [WyDescription("Chart_AngleFormat_Desc")]
        public WyDynamAngleFormatPreset AngleFormatPreset
        {
            get
            {
                return _chartWindow.AngleFormatPreset;
            }
            set
            {
                _chartWindow.AngleFormatPreset = value;
            }
        }
        /// <summary>
        /// Gets or sets the split mode for the chart grid.
        /// </summary>
        /// <remarks>
        /// Default is SplitModeType.Joined M.
        /// </remarks>
        [WyEditable]
        [WyPropertyOrder(70)]
        [WyCategory("Category_Chart")]
        [RefreshProperties(RefreshProperties.All)]
        [WyDisplayName("Chart_SplitMode_Name")]
        [WyDescription("Chart_SplitMode_Desc")]
        public WyZedGraphControl.SplitModeType SplitMode
        {
            get
            {
                return _chartWindow.ZedGraph.SplitMode;
            }
            set
            {
                _chartWindow.ZedGraph.SplitMode = value;
                UpdateReadOnlyProperties();
            }
        }
        /// <summary>
        /// Gets or sets the column count of the sub chart area.
        /// </summary>
        /// <remarks>
        /// Default is 1.
        /// </remarks>
        // Explicitly only non-readonly in Split mode in UpdateReadOnlyProperties().
        [WyEditable]
        [ReadOnly(false)]
        [WyPropertyOrder(71)]
        [WyCategory("Category_Chart")]
        [TypeConverter(typeof(lordaNor.Forms.Chart.SplitColumnCount.TypeConverter))]
        [WyDisplayName("Chart_SplitColumn_Name")]
        [WyDescription("Chart_SplitColumn_Desc")]
        public int SplitColumnCount
        {
            get
            {
                return _chartWindow.ZedGraph.ColumnCount;
            }
            set
            {
                _chartWindow.ZedGraph.ColumnCount = value;
            }
        }
        /// <summary>
        /// Gets or sets the scroll mode for the chart.
        /// </summary>
        /// <remarks>
        /// Default is ScrollMode.Scroll.
        /// </remarks>
        [WyEditable]
        [WyPropertyOrder(72)]
        [WyCategory("Category_Chart")]
        [RefreshProperties(RefreshProperties.All)]
        [WyDisplayName("Chart_ScrollMode_Name")]
        [WyDescription("Chart_ScrollMode_Desc")]
        public WyZedGraphControl.ScrollModeType ScrollMode
        {
            get
            {
                return _chartWindow.ZedGraph.ScrollMode;
            }
            set
            {
                _chartWindow.ZedGraph.ScrollMode = value;
                UpdateReadOnlyProperties();
            }
        }
        /// <summary>
        /// Gets or sets the scroll window length in seconds.
        /// </summary>
        /// <remarks>
        /// Default is WyDynamSettings.ChartScrollTime.
        /// </remarks>
        [WyEditable]
        [WyPropertyOrder(73)]
        [WyCategory("Category_Chart")]
        [RefreshProperties(RefreshProperties.All)]
        [WyDisplayName("Chart_ScrollTime_Name")]
        [WyDescription("Chart_ScrollTime_Desc")]
        public int ScrollWindowLength
        {
            get
            {
                return (int)_chartWindow.ZedGraph.ScrollWindowLength.TotalSeconds;
            }
            set
            {
                _chartWindow.ZedGraph.ScrollWindowLength = new TimeSpan(0, 0, value);
                UpdateReadOnlyProperties();
            }
        }
        /// <summary>
        /// Gets or sets the flag whether to scale the Y axis in infinite scroll mode.
        /// </summary>
        /// <remarks>
        /// Default is true.
        /// </remarks>
        [WyEditable]
        [WyPropertyOrder(74)]
        [WyCategory("Category_Chart")]
        [RefreshProperties(RefreshProperties.All)]
        [WyDisplayName("Chart_ScaleYInScrollMode_Name")]
        [WyDescription("Chart_ScaleYInScrollMode_Desc")]
        public bool ScaleYInScrollMode
        {
            get
            {
                return _chartWindow.ZedGraph.ScaleYInScrollMode;
            }
            set
            {
                _chartWindow.ZedGraph.ScaleYInScrollMode = value;
                UpdateReadOnlyProperties();
            }
        }

        public bool UsesDefaultAngleFormat
        {
            get
            {
                return _chartWindow.UsesDefaultAngleFormat;
            }
            set
            {
                _chartWindow.UsesDefaultAngleFormat = value;
            }
        }
        #endregion Properties

        public WyDynamAngleFormatPreset GetSelectedAngleFormatPreset()
        {
            return _chartWindow.AngleFormatPreset;
        }

        /// <summary>
        /// Updates the read only flags of the properties that depend on other settings.
        /// </summary>
        public override void UpdateReadOnlyProperties()
        {
            WyConst.SetPropertyEditable(this, "SplitColumnCount", SplitMode == WyZedGraphControl.SplitModeType.Split);
        }

        #region Constructors

        /// <summary>
        /// Default Class Init.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public WyChart(WyProgram program)
            : base(program)
        {
            ElementName = Strings.DefaultName_Chart + Program.GetNextItemNumber(typeof(WyChart)).ToString();
            _parentForm = new WyChartForm(this);
            _chartWindow = new WyChartDockContent(this);
            _legendWindow = new WyChartLegendDockContent(_chartWindow.ZedGraph);
        }
        /// <summary>
        /// Copy constructor.
        /// </summary>
        public WyChart(WyChart original)
            : base(original.Program)
        {
            ElementName = Strings.DefaultName_Chart + Program.GetNextItemNumber(typeof(WyChart)).ToString();
            _parentForm = new WyChartForm(this);
            _chartWindow = new WyChartDockContent(this, original._chartWindow);
            _legendWindow = new WyChartLegendDockContent(_chartWindow.ZedGraph);
        }
        /// <summary>
        /// Initialises a new instance of the WyChart class based on a Xml node.
        /// </summary>
        /// <param name="chartNode">The Xml node that represents the chart.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        [SuppressMessage("Microsoft.Design", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        private WyChart(WyProgram program, XmlNode chartNode, DynamProjectFileVersion dypVersion)
            : base(program, chartNode, dypVersion)
        {
            _parentForm = new WyChartForm(this);
            _chartWindow = new WyChartDockContent(this, chartNode, dypVersion);
            _legendWindow = new WyChartLegendDockContent(_chartWindow.ZedGraph);

            WyConst.ParseXmlAttribute(out WyXAxisFormatType xAxisFormat, chartNode, XmlAttributeXAxisFormat, DefaultXAxisFormat);
            XAxisFormat = xAxisFormat;

            // update ReadOnly flags for grid color and scroll windows
            // (ReadOnly doesn't refresh right after assignment)
            SplitMode = SplitMode;
            SplitColumnCount = SplitColumnCount;

            ScrollMode = ScrollMode;
            ScrollWindowLength = ScrollWindowLength;
            ScaleYInScrollMode = ScaleYInScrollMode;
        }

        #endregion Constructors

        #region Xml I/O

        /// <summary>
        /// LoadFromXml charts from the given Xml input element node.
        /// </summary>
        /// <param name="outputElementsNode">Output elements node with sub nodes.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Portability", "CA1903:UseOnlyApiFromTargetedFramework", MessageId = "System.Xml.XmlNodeList.System.Collections.IEnumerable.GetEnumerator")]
        public static IEnumerable<IWyOutputElement> LoadFromXml(WyProgram program, XmlNode outputElementsNode, DynamProjectFileVersion dypVersion)
        {
            var list = new List<IWyOutputElement>();

            XmlNodeList elementNodes = outputElementsNode.SelectNodes(XmlNodeChart);
            if (elementNodes != null)
            {
                foreach (XmlNode elementNode in elementNodes)
                {
                    list.Add(new WyChart(program, elementNode, dypVersion));
                }
            }

            return list;
        }

        #endregion Xml I/O

        #region Overriden methods

        public override bool ConnectElements()
        {
            bool successful = base.ConnectElements();

            _chartWindow.ZedGraph.SetSampler(_samplerElement);

            return successful;
        }
        /// <summary>
        /// Prepares and validates the element before additional start steps are done.
        /// </summary>
        public override bool PrepareStart()
        {
            return true;
        }

        /// <summary>
        /// Starts the chart which shows all the charts values .
        /// </summary>
        /// <param name="startTime">The program start time.</param>
        public override bool Start(DateTime startTime)
        {
            if (!base.Start(startTime))
            {
                return false;
            }
            if (IsEnabled == false)
            {
                return true;
            }

            _chartWindow.Text = string.Format(
                CultureInfo.CurrentCulture,
                Strings.Chart_Title,
                Program.Project.Name,
                Program.ProgramName,
                ElementName);

            if (_parentForm != null)
            {
                _parentForm.Text = _chartWindow.Text;
            }

            _lastPointCount = new Dictionary<IWyInputElement, int>(InputElements.Count);
            foreach (IWyInputElement inputElement in InputElements)
            {
                _lastPointCount.Add(inputElement, 0);
            }

            // Assign sampler, clear chart and spread x view range.
            _chartWindow.Start(startTime, _samplerElement);

            // Show it dockable on new form.
            _chartWindow.Show(_parentForm.DockPanel, DockState.Document);
            _legendWindow.Show(_parentForm.DockPanel, DockState.DockRightAutoHide);
            _parentForm.Show();

            return true;
        }
        /// <summary>
        /// Hides form and resets data.
        /// </summary>
        public override void Terminate()
        {
            base.Terminate();

            if (_lastPointCount != null)
            {
                _lastPointCount.Clear();
                _lastPointCount = null;
            }

            _chartWindow.Terminate();
            _parentForm.Hide();
        }
        /// <summary>
        /// Calculates the next values for this element.
        /// </summary>
        public override void ExecuteCycle(DateTime cycleTime)
        {
            if (IsEnabled == false)
            {
                return;
            }

            _chartWindow.ZedGraph.ExecuteCycle(cycleTime);
        }

        /// <summary>
        /// Stores the properties of the class to the corresponding Xml node.
        /// </summary>
        /// <param name="xmlTextWriter">XmlTextWriter to the destination Xml file.</param>
        public override void SaveToXml(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(XmlNodeChart);
            SaveXmlAttributes(xmlTextWriter);
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeXAxisFormat, XAxisFormat);
            _chartWindow.SaveToXml(xmlTextWriter);
            xmlTextWriter.WriteEndElement();
        }
        /// <summary>
        /// Create copy instance.
        /// </summary>
        public override object Clone()
        {
            var clone = new WyChart(this)
            {
                ElementName = this.ElementName + Strings.Program_Cloned_Postfix,
                IsEnabled = this.IsEnabled,
                SamplerElement = this.SamplerElement,
                XAxisFormat = this.XAxisFormat
            };
            foreach (IWyInputElement inputElement in InputElements)
                clone.AddInputElement(inputElement);

            return clone;
        }

        #endregion Overriden methods

        #region Methods

        /// <summary>
        /// Trace to WyDal.
        /// </summary>
        private static void L(string s)
        {
            WyBus.WyDal.LogInfo("WyChart", s);
        }
        public override string Topic
        {
            get
            {
                return "Chart.htm";
            }
        }
        /// <summary>
        /// Adds the given input element to the list of input elements.
        /// </summary>
        /// <param name="inputElement">The input element to be added.</param>
        public override void AddInputElement(IWyInputElement inputElement)
        {
            _chartWindow.ZedGraph.AddInputElement(inputElement);
        }
        /// <summary>
        /// Removes the specified input element from the list of input elements.
        /// </summary>
        public override void RemoveInputElement(IWyInputElement inputElement)
        {
            _chartWindow.ZedGraph.RemoveInputElement(inputElement);
        }
        /// <summary>
        /// Checks whether this element depends on the dependence element.
        /// </summary>
        /// <param name="dynamElement">Dependency element.</param>
        /// <returns>True if this is dependent on dependence element, false if not.</returns>
        public override bool DependsOn(IWyDynamElement dynamElement)
        {
            bool dependsOn = base.DependsOn(dynamElement);

            foreach (IWyInputElement inputElement in InputElements)
            {
                dependsOn |= (inputElement == dynamElement);
                dependsOn |= inputElement.DependsOn(dynamElement);
            }

            return dependsOn;
        }
        /// <summary>
        /// Checks whether this element has the specified the input element connected.
        /// </summary>
        /// <returns>True if the input element was found; otherwise, false.</returns>
        public override bool ContainsInputElement(IWyInputElement inputElement)
        {
            return _chartWindow.ZedGraph.InputElements.Contains(inputElement);
        }

        protected override void OnSamplerElementChanged(WySamplerElementBase oldSamplerElement, WySamplerElementBase newSamplerElement)
        {
            _chartWindow.ZedGraph.SetSampler(newSamplerElement);
        }

        #endregion Methods
    }
}
