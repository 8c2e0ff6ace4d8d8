using System;
using System.Xml;
using lordaNor.Controls;

namespace lordaNor.Elements
{
    /// <summary>
    /// The implementors of this interface represent all elements that can be dropped onto a dynam-project; To ensure that elements can
    /// be handled the same way, they have to provide header information (the following properties: ElementName, StartTime and ElementTypeName),
    /// and descendants of this interface must be serializable (method SaveToXml()) and deserializable (method UpgradeFromDypVersion())
    /// </summary>
    public interface IWyDynamElement : IWyHelpProvider, ICloneable
    {
        DateTime StartTime { get; }
        WyProgram Program { get; }

        /// <summary>
        /// Gets the runtimeinternal id this element has been given. The element Id is garanteed not to be repeating throuhout the program
        /// </summary>
        /// <returns>The runtimeinternal id this element has been given</returns>
        long ElementId { get; }

        // Title to display in the graph view
        string ElementName { get; set; }

        // Name of the resource this element has been assigned (SensorElement names)
        string AssignedResource { get; set; }

        /// <summary>
        /// Gets the name of the element type (e.g. for singleton or multielement))
        /// </summary>
        string ElementTypeName { get; }

        /// <summary>
        /// Returns true if this element depends on the specified element (e.g. depends on specified element as an input)
        /// </summary>
        /// <param name="dynamElement">Element to check for dependance</param>
        /// <returns>true if this element depends on the specified element</returns>
        bool DependsOn(IWyDynamElement dynamElement);

        /// <summary>
        /// Called for each node (after it has been converted from its xml-element-node representation)
        /// This method must restore the node´s data (e.g. settings) from an old representation to
        /// ensure that all properties are set.
        /// </summary>
        /// <param name="xmlNode">xml-node that represents the element</param>
        /// <param name="dypVersion">Version of the project file the node was read from</param>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void UpgradeFromDypVersion(XmlNode xmlNode, DynamProjectFileVersion dypVersion);

        /// <summary>
        /// Called for all elements if everything is ready for start (no unconnected inputs or outputs)
        /// </summary>
        /// <returns>True on success, false otherwise</returns>
        bool ConnectElements();

        /// <summary>
        /// Called for all elements before they are started; If an error occurs errormessage will be displayed
        /// </summary>
        /// <returns>True if start can proceed, false otherwise</returns>
        bool PrepareStart();

        /// <summary>
        /// Called for all elements to setup their state; If an error occurs errormessage will be displayed
        /// </summary>
        /// <returns>True if start can proceed, false otherwise</returns>
        bool Start(DateTime startTime);

        /// <summary>
        /// Called for all elements if whole program is beeing stopped by a user
        /// </summary>
        void Stop();

        /// <summary>
        /// Called for all elements when the whole program is being terminated
        /// </summary>
        void Terminate();

        /// <summary>
        /// Called when each cycle is being executed
        /// </summary>
        /// <param name="cycleTime">Actual system time this whole cycle</param>
        void ExecuteCycle(DateTime cycleTime);

        /// <summary>
        /// Saves the element to the given xml node
        /// </summary>
        /// <param name="xmlTextWriter">Xml node to write the elements data to</param>
        void SaveToXml(XmlTextWriter xmlTextWriter);

        /// <summary>
        /// Put changed data on the graphs so that changes are shown in the program graph in the mainform
        /// </summary>
        void UpdateReadOnlyProperties();
    }
}
