/*
 * Serves as the shared base for input elements in a program. Each element gets a numeric id and a
 * name, and its time-ordered output goes into OutputAngleData. The id comes from the owning
 * WyProgram, or from the "id" attribute when the element is read from XML. Consumers trim the
 * output in two steps: PrepareFlush collects the earliest timestamp still needed, then Flush drops
 * every item ending at or before it. Subclasses supply value type, dependency checks, cycle
 * execution, XML saving and cloning. They also override the run hooks ConnectElements,
 * PrepareStart, Start, Stop and Terminate.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Forms.Editor.Editors;
using lordaNor.Forms.Editor.TypeConverter;
using lordaNor.Controls;
using lordaNor.Resources;
using Calsaria.Support.Maths;

namespace lordaNor.Elements.InputElements
{
    [TypeConverter(typeof(WyPropertySorter))]
    public abstract class WyInputElementBase : IWyInputElement, IWyFlushable, IWyDynamElement, IWyHelpProvider, ICloneable
    {
        /// <summary>
        /// XML attribute names shared by derived elements; SaveXmlAttributes writes the id and name
        /// ones, and derived classes read sensorId themselves.
        /// </summary>
        protected const string XmlAttributeId = "id";

        protected const string XmlAttributeSensorId = "sensorId";
        protected const string XmlAttributeName = "name";

        /// <summary>
        /// Set through SetSamplingInterval and read by subclasses to schedule their work; it stays
        /// zero until set.
        /// </summary>
        protected TimeSpan _samplingInterval;
        private readonly long _elementId;
        /// <summary>
        /// DateTime.MaxValue means no flush is pending; PrepareFlush lowers it and Flush resets it.
        /// </summary>
        private DateTime _flushTimeStamp = DateTime.MaxValue;

        protected string _elementName;

        protected WyInputElementBase(WyProgram program)
        {
            Program = program;

            // A new element takes its id from Program.ElementId.
            _elementId = Program.ElementId;
            ElementName = "noname";
            OutputAngleData = new WyAngleDataList();
        }

        /// <summary>
        /// A copy shares the program and name but takes a fresh id from Program.ElementId, so it is
        /// not Equal to the original; its output list starts empty.
        /// </summary>
        protected WyInputElementBase(WyInputElementBase original)
        {
            Program = original.Program;

            _elementId = Program.ElementId;

            ElementName = original.ElementName;
            OutputAngleData = new WyAngleDataList();
        }

        /// <summary>
        /// XML constructor; a node without attributes is rejected with an XmlException before
        /// anything is assigned.
        /// </summary>
        protected WyInputElementBase(WyProgram program, XmlNode inputElementNode, DynamProjectFileVersion dypVersion)
        {
            if (inputElementNode.Attributes == null)
                throw new XmlException("Input Element Node's Attributes == null");

            Program = program;

            // A missing id attribute gives -1; the parsed id is then written back into
            // Program.ElementId.
            WyConst.ParseXmlAttribute(out _elementId, inputElementNode, XmlAttributeId, -1L);
            Program.ElementId = _elementId;

            _elementName = WyConst.GetXmlAttribute(inputElementNode, XmlAttributeName);

            OutputAngleData = new WyAngleDataList();
        }

        public WyAngleDataList OutputAngleData { get; private set; }

        public void SetSamplingInterval(TimeSpan interval)
        {
            _samplingInterval = interval;
        }

        public virtual void PrepareFlush(DateTime timeStamp)
        {
            // Takes the minimum over all calls, so when several consumers ask, the earliest
            // timestamp wins. For example, requests of 5s and then 3s leave 3s.
            _flushTimeStamp = _flushTimeStamp.Min(timeStamp);
        }

        public virtual void Flush()
        {
            // Only acts when PrepareFlush was called since the last Flush.
            if (_flushTimeStamp < DateTime.MaxValue)
            {
                int n = 0;
                if (OutputAngleData.First != null)
                {
                    // The last item is always kept, even if it is old. For example, with items
                    // ending at 1s, 2s and 3s and a flush time of 2s, the first two are removed
                    // and the one ending at 3s stays.
                    while (OutputAngleData.First.Next != null && OutputAngleData.First.AngleData.Validity.StopTime <= _flushTimeStamp)
                    {
                        ++n;
                        OutputAngleData.RemoveFirst();
                    }
                }

                // Resets, so the next round of PrepareFlush calls starts fresh.
                _flushTimeStamp = DateTime.MaxValue;
            }
        }

        public DateTime StartTime
        {
            get
            {
                return Program.StartTime;
            }
        }

        public WyProgram Program { get; private set; }

        #region IWyInputElement Members

        public abstract WyValueType ValueType { get; }

        public string AssignedResource { get; set; }

        public long ElementId
        {
            get
            {
                return _elementId;
            }
        }

        [WyEditable]
        [WyPropertyOrder(10)]
        [WyCategory("Category_General")]
        [WyDisplayName("Common_ElementName_Name")]
        [WyDescription("Common_ElementName_Desc")]
        [Editor(typeof(WySelectSensorEditor), typeof(UITypeEditor))]
        public virtual string ElementName
        {
            get
            {
                return _elementName;
            }
            set
            {
                _elementName = value;
            }
        }

        public abstract string ElementTypeName { get; }

        public abstract bool DependsOn(IWyDynamElement dynamElement);

        public virtual bool ConnectElements()
        {
            return true;
        }

        public abstract bool PrepareStart();

        public virtual bool Start(DateTime startTime)
        {
            return true;
        }

        public virtual void Stop()
        {
        }

        public abstract void ExecuteCycle(DateTime cycleTime);

        /// <summary>
        /// Drops all buffered output when the run ends.
        /// </summary>
        public virtual void Terminate()
        {
            OutputAngleData.Clear();
        }

        public abstract void SaveToXml(XmlTextWriter xmlTextWriter);

        public virtual void UpgradeFromDypVersion(XmlNode xmlNode, DynamProjectFileVersion dypVersion)
        {
        }

        /// <summary>
        /// Writes only the id and name; derived SaveToXml calls it after opening their own element.
        /// </summary>
        protected void SaveXmlAttributes(XmlTextWriter xmlTextWriter)
        {
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeId, _elementId);
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeName, _elementName);
        }

        public virtual void UpdateReadOnlyProperties()
        {
        }

        public abstract object Clone();

        #endregion IWyInputElement Members

        public override string ToString()
        {
            return ElementName;
        }

        /// <summary>
        /// Identity is the element id alone, regardless of type or name.
        /// </summary>
        public override bool Equals(object obj)
        {
            var element  = obj as WyInputElementBase;
            return element != null && _elementId == element._elementId;
        }

        public override int GetHashCode()
        {
            // Truncates the long id to int; equal ids still give equal hashes, so this matches
            // Equals.
            return (int)_elementId;
        }

        #region IWyHelpProvider Members

        public abstract string Topic { get; }

        #endregion IWyHelpProvider Members
    }
}
