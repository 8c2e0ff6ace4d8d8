/*
 * Wraps an editor object in a TreeNode, choosing its icon from the object's runtime type and its
 * label from the object's ToString. A static constructor fills one shared ImageList with an icon
 * per string key before any node exists. The node constructor only stores one of those keys in
 * ImageKey and SelectedImageKey, so the icons show only on a TreeView whose ImageList is this
 * shared list. Refresh can be called again after the attached object changes to update the label,
 * while the icon is fixed at construction.
 */
using System.Windows.Forms;
using lordaNor.Elements;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements;
using lordaNor.Elements.OutputElements.Printing;
using lordaNor.Elements.OutputElements.UnifiedDataExport;
using lordaNor.Elements.SamplerElements;
using lordaNor.Resources;

namespace lordaNor.Forms
{
    /// <summary>
    /// tree node for the editor tree
    /// </summary>
    internal class WyEditorTreeNode : TreeNode
    {
        #region Nested Instances
        /// <summary>
        /// String keys under which the static constructor stores icons in ImageList; the node
        /// constructor writes one of them to ImageKey, so a new key needs both an image
        /// registration and a type test before it can appear.
        /// </summary>
        public const string KeyEmpty = "empty";
        public const string KeySensor = "sensor";
        public const string KeySensorTemperature = "sensorTemperature";
        public const string KeyConstant = "constant";
        public const string KeyValueReader = "valueReader";
        public const string KeySubtraction = "subtraction";
        public const string KeyAddition = "addition";
        public const string KeyMovAvg = "movAvg";
        public const string KeyBar = "bar";
        public const string KeyChart = "chart";
        public const string KeyLabel = "label";
        public const string KeyTextLabel = "textLabel";
        public const string KeyCsv = "csv";
        public const string KeyCustomWindow = "customWindow";
        public const string KeyValueSaver = "valueSaver";
        public const string KeySingleValueSaver = "singleValueSaver";
        public const string KeyMultiValueSaver = "multiValueSaver";
        public const string KeySerialPort = "serialPort";
        public const string KeySampler = "sampler";
        public const string KeyListReport = "listReport";
        public const string KeyCustomReport = "customReport";
        public const string KeyProgram = "program";
        public const string KeyImage = "image";
        public const int IdxSensor = 1;
        public const int IdxConstant = 2;
        public const int IdxSubtraction = 3;
        public const int IdxMovAvg = 4;
        public const int IdxBar = 5;
        public const int IdxChart = 6;
        public const int IdxLabel = 7;
        public const int IdxCsv = 8;
        public const int IdxCustomWindow = 9;
        public const int IdxValueSaver = 10;
        public const int IdxValueReader = 11;
        public const int IdxSerialPort = 12;
        public const int IdxSampler = 13;
        public const int IdxAddition = 14;
        public const int IdxTextLabel = 15;
        public const int IdxSingleValueSaver = 16;
        public const int IdxMultiValueSaver = 17;
        public const int IdxListReport = 18;
        public const int IdxSensorTemperature = 20;
        public const int IdxProgram = 21;
        public const int IdxCustomReport = 19;
        public const int IdxImage = 22;
        /// <summary>
        /// One list shared by all nodes and filled once; the TreeView's ImageList has to reference
        /// it for the keys to resolve.
        /// </summary>
        public static readonly ImageList ImageList = new ImageList();
        #endregion

        /// <summary>
        /// static Constructor to create Imagelist
        /// </summary>
        static WyEditorTreeNode()
        {
            // Runs once, before the first node is built or the list is read, so every key is
            // registered ahead of any lookup. KeyEmpty is the fallback icon for objects that no
            // type test matches.
            ImageList.Images.Add(KeyEmpty, lordaNor.Resources.ResourcesHelper.GetEmptyIcon());
            // input elements
            ImageList.Images.Add(KeySensor, lordaNor.Resources.ResourcesHelper.GetSensorIcon());
            ImageList.Images.Add(KeyConstant, lordaNor.Resources.ResourcesHelper.GetConstantIcon());
            ImageList.Images.Add(KeySubtraction, lordaNor.Resources.ResourcesHelper.GetSubtractionIcon());
            ImageList.Images.Add(KeyMovAvg, lordaNor.Resources.ResourcesHelper.GetMovingAverageIcon());
            // output elements
            ImageList.Images.Add(KeyBar, lordaNor.Resources.ResourcesHelper.GetBarIcon());
            ImageList.Images.Add(KeyChart, lordaNor.Resources.ResourcesHelper.GetChartIcon());
            ImageList.Images.Add(KeyLabel, lordaNor.Resources.ResourcesHelper.GetLabelIcon());
            ImageList.Images.Add(KeyCsv, lordaNor.Resources.ResourcesHelper.GetCsvIcon());
            ImageList.Images.Add(KeyCustomWindow, lordaNor.Resources.ResourcesHelper.GetCustomWindowIcon());
            ImageList.Images.Add(KeyValueSaver, lordaNor.Resources.ResourcesHelper.GetValueSaverIcon());
            ImageList.Images.Add(KeyValueReader, lordaNor.Resources.ResourcesHelper.GetValueReaderIcon());
            ImageList.Images.Add(KeySerialPort, lordaNor.Resources.ResourcesHelper.GetSerialPortIcon());
            ImageList.Images.Add(KeySampler, lordaNor.Resources.ResourcesHelper.GetSamplerIcon());
            ImageList.Images.Add(KeyAddition, lordaNor.Resources.ResourcesHelper.GetAdditionIcon());
            ImageList.Images.Add(KeyTextLabel, lordaNor.Resources.ResourcesHelper.GetTextLabelIcon());
            ImageList.Images.Add(KeySingleValueSaver, lordaNor.Resources.ResourcesHelper.GetSingleValueSaverIcon());
            ImageList.Images.Add(KeyMultiValueSaver, lordaNor.Resources.ResourcesHelper.GetMultiValueSaverIcon());
            ImageList.Images.Add(KeyListReport, lordaNor.Resources.ResourcesHelper.GetListReportIcon());
            // Custom reports are registered with the list report icon, so both report kinds look
            // the same in the tree.
            ImageList.Images.Add(KeyCustomReport, lordaNor.Resources.ResourcesHelper.GetListReportIcon());
            // suppporting icons
            ImageList.Images.Add(KeySensorTemperature, lordaNor.Resources.ResourcesHelper.GetSensorTemperatureIcon());
            // The program icon comes from the project's Properties resources rather than from
            // ResourcesHelper.
            ImageList.Images.Add(KeyProgram, lordaNor.Properties.Resources.HtmlBalanceBracesHS);
            ImageList.Images.Add(KeyImage, lordaNor.Resources.ResourcesHelper.GetImageIcon());
        }

        /// <summary>
        /// the element that it is attached to
        /// </summary>
        public object AttachedItem { get; private set; }

        /// <summary>
        /// Same object as AttachedItem, seen through IWyDynamElement, or null when the attached
        /// object does not implement it.
        /// </summary>
        public IWyDynamElement AttachedDynamElement
        {
            get { return this.AttachedItem as IWyDynamElement; }
        }

        /// <summary>
        /// the constructor connecting the node with an element
        /// </summary>
        /// <param name="attachedItem">element to attach</param>
        public WyEditorTreeNode(object attachedItem)
        {
            // Refresh later calls ToString on this object, so attachedItem must not be null; the
            // type tests alone would just leave KeyEmpty on null.
            this.AttachedItem = attachedItem;
            // Default for objects that no test below matches.
            this.ImageKey = KeyEmpty;

            // The tests are separate ifs, not else-if, so each one runs and the last matching test
            // decides the key. An object passing two tests, for instance through a shared base
            // type, ends with the later key, so reordering them can change icons.
            if (this.AttachedItem is WyProgram)
                this.ImageKey = KeyProgram;

            // input elements
            if (this.AttachedItem is WySensorAngle)
                this.ImageKey = KeySensor;

            if (this.AttachedItem is WySensorTemperature)
                this.ImageKey = KeySensorTemperature;

            if (this.AttachedItem is WyConstant)
                this.ImageKey = KeyConstant;

            if (this.AttachedItem is WyValueImporter)
                this.ImageKey = KeyValueReader;

            if (this.AttachedItem is WySubtraction)
                this.ImageKey = KeySubtraction;

            if (this.AttachedItem is WyAddition)
                this.ImageKey = KeyAddition;

            if (this.AttachedItem is WyMovingAverage)
                this.ImageKey = KeyMovAvg;

            // output elements
            if (this.AttachedItem is lordaNor.Elements.OutputElements.DisplayElements.WyBarGraphDisplay)
                this.ImageKey = KeyBar;

            if (this.AttachedItem is WyChart)
                this.ImageKey = KeyChart;

            if (this.AttachedItem is lordaNor.Elements.OutputElements.DisplayElements.WyNumericDisplay)
                this.ImageKey = KeyLabel;

            if (this.AttachedItem is lordaNor.Elements.OutputElements.DisplayElements.WyTextLabel)
                this.ImageKey = KeyTextLabel;

            if (this.AttachedItem is WyCustomWindow)
                this.ImageKey = KeyCustomWindow;
            
            // Tested against the sampler base type, so every derived sampler element gets the same
            // sampler icon.
            if (this.AttachedItem is WySamplerElementBase)
                this.ImageKey = KeySampler;

            if (this.AttachedItem is WyListReport)
                this.ImageKey = KeyListReport;

            if (this.AttachedItem is WyCustomReport)
                this.ImageKey = KeyCustomReport;

            // Data exporters are shown with the CSV icon; no other type test uses KeyCsv.
            if (this.AttachedItem is WyDataExporter)
                this.ImageKey = KeyCsv;

            // Using the same key for the selected state keeps the icon unchanged when the node is
            // selected; otherwise the TreeView's own selected-image setting would apply.
            this.SelectedImageKey = this.ImageKey;
            // Sets the initial label, which does not follow later changes to the object until
            // Refresh is called again.
            this.Refresh();
        }

        /// <summary>
        /// refreshes the tree node
        /// </summary>
        public void Refresh()
        {
            // set the name of the node to the name of the element
            if (this.AttachedItem is WyProgram)
            {
                // Program nodes use a localized format string with the program's ToString as
                // argument {0}; all other nodes show ToString unchanged.
                this.Text = string.Format(lordaNor.Resources.Strings.TreeNode_Program, this.AttachedItem.ToString());
            }
            else
            {
                this.Text = this.AttachedItem.ToString();
            }
        }
    }
}
