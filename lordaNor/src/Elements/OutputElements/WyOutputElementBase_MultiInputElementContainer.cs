using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using Calsaria.Support.Collections;
using lordaNor.Elements;
using lordaNor.Elements.InputElements;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Forms.Editor.Editors;
using lordaNor.Forms.Editor.TypeConverter;
using lordaNor.Resources;

namespace lordaNor.Elements.OutputElements
{
    /// <summary>
    /// Output element type that holds N input elements (N >= 0).
    /// </summary>
    abstract class WyOutputElementBase_MultiInputElementContainer : WyOutputElementBase, IWyMultiInputElementContainter
    {
        #region Member variables

        /// <summary>
        /// XML node name of an input element.
        /// </summary>
        protected const string XmlNodeInputElement = "inputElement";
        protected const long DefaultInputElementId = -1;
        /// <summary>
        /// The loaded XML input element IDs, referenced in method ConnectElements().
        /// </summary>
        protected LinkedList<long> _inputElementIds;

        #endregion Member variables

        public override bool DependsOn(IWyDynamElement dynamElement)
        {
            bool dependsOn = base.DependsOn(dynamElement);
            dependsOn |= (this == dynamElement);

            foreach (var inputElement in InputElements)
            {
                dependsOn |= (inputElement == dynamElement);
                dependsOn |= inputElement.DependsOn(dynamElement);
            }

            return dependsOn;
        }
        /// <summary>
        /// Creates connections to the services of other elements.
        /// </summary>
        /// <returns>True if successful; otherwise, false.</returns>
        /// <remarks>
        /// This method can only connect to input elements and result variables,
        /// because it depends on output elements.
        /// </remarks>
        public override bool ConnectElements()
        {
            bool successful = base.ConnectElements();

            foreach (var inputElementId in _inputElementIds)
            {
                var inputElement = Program.GetInputElementById(inputElementId);
                if (inputElement != null)
                {
                    AddInputElement(inputElement);
                }
            }

            return successful && (InputElements.Count == _inputElementIds.Count);
        }
        /// <summary>
        /// Prepares data and starts startTime namespace/class.
        /// </summary>
        /// <param name="startTime">Time of start.</param>
        /// <returns>True if ready and successful, otherwise false.</returns>
        public override bool Start(DateTime startTime)
        {
            return base.Start(startTime);
        }

        #region Save

        /// <summary>
        /// Saves extended information for this output element to the XML node.
        /// </summary>
        protected override void SaveXmlElements(XmlTextWriter xmlTextWriter)
        {
            base.SaveXmlElements(xmlTextWriter);
            foreach (IWyInputElement inputElement in InputElements)
            {
                if (inputElement != null)
                {
                    xmlTextWriter.WriteStartElement(XmlNodeInputElement);
                    xmlTextWriter.WriteStartAttribute(XmlAttributeId);
                    xmlTextWriter.WriteValue(inputElement.ElementId);
                    xmlTextWriter.WriteEndAttribute();
                    xmlTextWriter.WriteEndElement();
                }
            }
        }

        #endregion Save

        #region Properties

        /// <summary>
        /// A list of all input elements.
        /// </summary>
        /// <remarks>
        /// The setter only allows instances derived from 'LazyList'.
        /// </remarks>
        [WyEditable]
        [WyPropertyOrder(200)]
        [WyCategory("Category_OutputElement")]
        [WyDisplayName("OutputElement_InputElements_Name")]
        [WyDescription("OutputElement_InputElements_Desc")]
        [ListType(ListType.InputElementsFromSampler)]
        [Editor(typeof(WyDynamItemCollectionEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(WyDynamItemCollectionTypeConverter))]
        public virtual IList<IWyInputElement> InputElements { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Default Class Init.
        /// </summary>
        public WyOutputElementBase_MultiInputElementContainer(WyProgram program)
            : base(program)
        {
            _inputElementIds = new LinkedList<long>();
            InputElements = new ListWithEvents<IWyInputElement>();
        }
        /// <summary>
        /// Copy Constructor.
        /// </summary>
        protected WyOutputElementBase_MultiInputElementContainer(WyOutputElementBase_MultiInputElementContainer original)
            : base(original)
        {
            _inputElementIds = original._inputElementIds;
            InputElements = new ListWithEvents<IWyInputElement>(original.InputElements);
        }
        /// <summary>
        /// Initialises a new instance of the WyOutputElement class based on a Xml node.
        /// </summary>
        /// <param name="outputElementNode">The Xml node that represents the output element.</param>
        protected WyOutputElementBase_MultiInputElementContainer(WyProgram program, XmlNode outputElementNode, DynamProjectFileVersion dypVersion)
            : base(program, outputElementNode, dypVersion)
        {
            _inputElementIds = new LinkedList<long>();

            XmlNodeList inputElementsNodeList = outputElementNode.SelectNodes(XmlNodeInputElement);
            foreach (XmlNode oneInputElementNode in inputElementsNodeList)
            {
                long id;
                WyConst.ParseXmlAttribute(out id, oneInputElementNode, XmlAttributeId, DefaultInputElementId);
                _inputElementIds.AddLast(id);
            }

            // !! Will be filled connecting them on start
            InputElements = new ListWithEvents<IWyInputElement>();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Adds the given input element to the list of input elements.
        /// </summary>
        /// <param name="inputElement">The input element to be added.</param>
        public override void AddInputElement(IWyInputElement inputElement)
        {
            if (!InputElements.Contains(inputElement))
            {
                InputElements.Add(inputElement);
            }
        }
        /// <summary>
        /// Removes the specified input element from the list of input elements.
        /// </summary>
        public override void RemoveInputElement(IWyInputElement inputElement)
        {
            if (InputElements.Contains(inputElement))
            {
                InputElements.Remove(inputElement);
            }
        }
        /// <summary>
        /// Checks whether this element has the specified the input element connected.
        /// </summary>
        /// <returns>True if the input element was found; otherwise, false.</returns>
        public override bool ContainsInputElement(IWyInputElement inputElement)
        {
            foreach (IWyInputElement oneInputElement in InputElements)
            {
                if (oneInputElement.Equals(inputElement))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion Methods
    }
}
