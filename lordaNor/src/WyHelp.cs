/*
 * Opens pages of the compiled HTML help file. Callers pass one of the topic constants defined here
 * to Show, and each constant is the file name of a page inside the help file, used unchanged as
 * the topic.
 */
using System;
using System.Windows.Forms;
using System.Windows;

namespace lordaNor
{
    class WyHelp
    {
        /// <summary>
        /// A hidden form, created once, serves as the parent window that Help.ShowHelp requires.
        /// </summary>
        private static readonly Form _dummyForm = new Form();

        // Names of the HTML Help topics
        public const string TopicGettingStarted = "StartPage.htm";
        public const string TopicMainWindow = "MainWindow.htm";
        public const string TopicEditorWindow = "EditorWindow.htm";

        public const string TopicInputElements = "InputElements.htm";
        public const string TopicSourceElements = "SourceElements.htm";
        public const string TopicSensor = "SensorAngle.htm";
        public const string TopicSensorTemperature = "SensorTemperature.htm";
        public const string TopicConstant = "Constant.htm";

        public const string TopicFunctionElements = "FunctionElements.htm";
        /// <summary>
        /// Subtraction and Addition share one topic page.
        /// </summary>
        public const string TopicSubtraction = "SubtractionAddition.htm";
        public const string TopicAddition = "SubtractionAddition.htm";
        public const string TopicMovingAverage = "MovingAverage.htm";

        public const string TopicSamplerElements = "SamplerElements.htm";
        public const string TopicSampler = "Sampler.htm";

        public const string TopicOutputElements = "OutputElements.htm";
        public const string TopicChart = "Chart.htm";
        public const string TopicCustomWindow = "CustomWindow.htm";
        public const string TopicLabel = "Label.htm";
        public const string TopicTextLabel = "TextLabel.htm";
        public const string TopicBar = "Bar.htm";

        public const string TopicSerialPort = "SerialPort.htm";

        public const string TopicFirstStart = "FirstUse.htm";
        public const string TopicValueImporter = "ValueImport.htm";

        public const string TopicListReport = "ListReport.htm";
        public const string TopicCustomReport = "CustomReport.htm";

        public const string TopicDataExporter = "DataExporter.htm";
        public const string TopicCalsariaChart = "calsariaCHART.htm";

        [Obsolete] public const string TopicValueSaver = "lordaNorDataExport.htm";
        [Obsolete] public const string TopicCsvExport = "CSVExport.htm";
        [Obsolete] public const string TopicSingleValueSaver = "SingleValueSaver.htm";
        [Obsolete] public const string TopicMultiValueSaver = "MultiValueSaver.htm";

        /// <summary>
        /// The topic is opened with HelpNavigator.Topic inside lordaNor_Help.chm. The file path is
        /// built from the application's base directory.
        /// </summary>
        public static void Show(string topic)
        {
            Help.ShowHelp(_dummyForm, System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lordaNor_Help.chm"), HelpNavigator.Topic, topic);
        }
    }
}
