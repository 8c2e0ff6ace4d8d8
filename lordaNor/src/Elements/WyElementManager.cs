/*
 * Reads and writes a program's elements as XML in three groups: input, sampler and output
 * elements. Saving writes an elements wrapper with one child per group, and each child is filled
 * by the elements' own SaveToXml calls. Loading looks up each group node by name, asks every
 * listed element type to read its entries from that same node, and concatenates the results in
 * call order. Input and sampler loading log failures before rethrowing, while output loading lets
 * exceptions pass without logging.
 */
namespace lordaNor.Elements
{
    using System;
    using System.Collections.Generic;
    using System.Xml;

    using lordaNor.Elements.InputElements;
    using lordaNor.Elements.OutputElements;
    using lordaNor.Elements.OutputElements.Printing;
    using lordaNor.Elements.SamplerElements;
    using lordaNor.WyBus;

    /// <summary>
    /// This static class manages loading and saving all element objects from an to file.
    /// </summary>
    internal static class WyElementManager
    {
        #region public const member variables

        /// <summary>
        /// Name of the wrapper element that SaveElements opens around the three groups; it is
        /// public, so code outside this class can name that node.
        /// </summary>
        public const string XmlNodeElements = "elements";
        
        #endregion

        #region private const variables

        private const string XmlNodeInputElements = "inputElements";

        private const string XmlNodeSamplerElements = "samplerElements";

        private const string XmlNodeOutputElements = "outputElements";

        private const string XmlNodeSerialPorts = "serialPorts";

        #endregion

        #region public methods

        /// <summary>
        /// Overload without XML: returns a new, empty list and reads nothing. The sampler and
        /// output overloads below behave the same way.
        /// </summary>
        public static List<IWyInputElement> LoadInputElements(WyProgram program)
        {
            List<IWyInputElement> htInputElements = new List<IWyInputElement>();

            return htInputElements;
        }

        public static List<WySamplerElementBase> LoadSamplerElements(WyProgram program)
        {
            List<WySamplerElementBase> htSamplerElements = new List<WySamplerElementBase>();

            return htSamplerElements;
        }

        public static List<IWyOutputElement> LoadOutputElements(WyProgram program)
        {
            List<IWyOutputElement> htOutputElements = new List<IWyOutputElement>();

            return htOutputElements;
        }

        #endregion
        
        #region load elements from xml

        /// <summary>
        /// programNode must directly contain the inputElements node, which in the layout
        /// SaveElements writes means the elements node. If the group node is absent,
        /// SelectSingleNode yields null and that null is passed to every LoadFromXml.
        /// </summary>
        public static List<IWyInputElement> LoadInputElements(WyProgram program, XmlNode programNode, DynamProjectFileVersion dypVersion)
        {
            try
            {
                List<IWyInputElement> htInputElements = new List<IWyInputElement>();
                XmlNode inputElementsNode = programNode.SelectSingleNode(XmlNodeInputElements);

                // Each type picks its own entries out of the shared node, so the list holds all
                // WySensorAngle results first, then the WyConstant results, and so on.
                htInputElements.AddRange(WySensorAngle.LoadFromXml(program, inputElementsNode, dypVersion));
                htInputElements.AddRange(WyConstant.LoadFromXml(program, inputElementsNode, dypVersion));
                htInputElements.AddRange(WyValueImporter.LoadFromXml(program, inputElementsNode, dypVersion));
                htInputElements.AddRange(WySensorTemperature.LoadFromXml(program, inputElementsNode, dypVersion));
                htInputElements.AddRange(WySubtraction.LoadFromXml(program, inputElementsNode, dypVersion));
                htInputElements.AddRange(WyAddition.LoadFromXml(program, inputElementsNode, dypVersion));
                htInputElements.AddRange(WyMovingAverage.LoadFromXml(program, inputElementsNode, dypVersion));

                return htInputElements;
            }
            catch (Exception ex)
            {
                // The message is logged before the exception leaves, so callers get both the log
                // entry and the exception.
                ERROR("Error loading input Elements " + ex.Message);
                throw ex;
            }
        }

        public static List<WySamplerElementBase> LoadSamplerElements(WyProgram program, XmlNode programNode, DynamProjectFileVersion dypVersion)
        {
            try
            {
                    List<WySamplerElementBase> htSamplerElements = new List<WySamplerElementBase>();

                    // Same node contract as the input overload, using the samplerElements group.
                    XmlNode samplerElementsNode = programNode.SelectSingleNode(XmlNodeSamplerElements);

                    htSamplerElements.AddRange(WyStartStopSampler.LoadFromXml(program, samplerElementsNode, dypVersion));

                    return htSamplerElements;
                }
            catch (Exception ex)
            {
                ERROR("Error loading sampler elements " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Unlike the other two XML loaders there is no try/catch here, so an exception from any
        /// LoadFromXml reaches the caller without an ERROR entry.
        /// </summary>
        public static List<IWyOutputElement> LoadOutputElements(WyProgram program, XmlNode programNode, DynamProjectFileVersion dypVersion)
        {
            List<IWyOutputElement> htOutputElements = new List<IWyOutputElement>();
            
            XmlNode outputElementsNode = programNode.SelectSingleNode(XmlNodeOutputElements);

            htOutputElements.AddRange(WyChart.LoadFromXml(program, outputElementsNode, dypVersion));
            htOutputElements.AddRange(WyCustomWindow.LoadFromXml(program, outputElementsNode, dypVersion));
            htOutputElements.AddRange(WyListReport.LoadFromXml(program, outputElementsNode, dypVersion));
            htOutputElements.AddRange(WyCustomReport.LoadFromXml(program, outputElementsNode, dypVersion));
            htOutputElements.AddRange(OutputElements.UnifiedDataExport.WyDataExporter.LoadFromXml(program, outputElementsNode, dypVersion));
            
            return htOutputElements;
        }
        #endregion

        #region save elements to xml

        /// <summary>
        /// The writer must be at a point where an element may start. Each group is written even
        /// when its list is empty, which gives an empty element.
        /// </summary>
        public static void SaveElements(WyProgram program, XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(XmlNodeElements);
            xmlTextWriter.WriteStartElement(XmlNodeInputElements);

            foreach (IWyInputElement element in program.InputElements)
            {
                element.SaveToXml(xmlTextWriter);
            }
            xmlTextWriter.WriteEndElement();

            xmlTextWriter.WriteStartElement(XmlNodeSamplerElements);
            foreach (WySamplerElementBase element in program.SamplerElements)
            {
                element.SaveToXml(xmlTextWriter);
            }
            xmlTextWriter.WriteEndElement();                

            xmlTextWriter.WriteStartElement(XmlNodeOutputElements);            
            foreach (IWyOutputElement element in program.OutputElements)
            {
                element.SaveToXml(xmlTextWriter);
            }
            xmlTextWriter.WriteEndElement();
            // Two closes in a row: the first ends outputElements and the second ends the elements
            // wrapper. Dropping either leaves the writer inside an open element.
            xmlTextWriter.WriteEndElement();
        }
        #endregion

        #region private static methods

        /// <summary>
        /// Routes messages to WyDal.LogError, tagged with this class's name.
        /// </summary>
        private static void ERROR(string messageFormat, params object[] args)
        {
            WyDal.LogError(nameof(WyElementManager), messageFormat, args);
        }
        #endregion
    }
}
