/*
 * Common base for sampler elements, which collect data from a list of input elements and keep it
 * in one WyTemporaryFile per input. The element is built new, copied, or read from XML; the XML
 * form stores only input element ids, which ConnectElements later resolves through the program
 * into InputElements. Start replaces the temporary files and pushes the sampling interval to each
 * input. Derived classes then add data with AddOutputData and close each cycle with
 * EndTransaction, and Terminate disposes the files. The same files back the ZedGraph point list
 * interface used for charting.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using Calsaria.Support.Collections;
using Calsaria.Support.Units;
using lordaNor.Controls;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements;
using lordaNor.Forms.Chart;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Forms.Editor.Editors;
using lordaNor.Forms.Editor.TypeConverter;
using lordaNor.Resources;
using lordaNor.WyBus;
using ZedGraph;
using Math = System.Math;

#endregion

namespace lordaNor.Elements.SamplerElements
{
	[ListType(ListType.SamplerElements)]
	[Editor(typeof(WyDynamItemEditor), typeof(UITypeEditor))]
    [TypeConverter(typeof(WyPropertySorter))]
	public abstract partial class WySamplerElementBase : IWyDynamElement, IWyHelpProvider, ICloneable, IWyMultiInputElementContainter, IWyInputElementContainer, IWyZedGraphPointListProvider
	{
		#region Static Fields And Constants

		/// <summary>
		/// XML names shared by SaveXmlAttributes, SaveXmlElements and the XML constructor; changing
		/// one breaks reading existing project files.
		/// </summary>
		private const string XmlNodeInputElement = "inputElement";
		private const string XmlAttributeId = "id";
		private const string XmlAttributeName = "name";
		private const string XmlAttributeIsEnabled = "isEnabled";
		private const string XmlAttributeSamplingIntervall = "samplingIntervall";
		private const string XmlAttributeGapTolerance = "gapTolerance";

		private static readonly TimeSpan DefaultSamplingIntervall = TimeSpan.FromMilliseconds( 500 );
		private const bool DefaultEnabled = true;
		private const int DefaultGapTolerance = 0;

		#endregion Static Fields And Constants

		#region Abstract methods

		public abstract void PrepareFlush();

        public abstract string ElementTypeName { get; }

        public abstract bool PrepareStart();

	    public abstract void ExecuteCycle( DateTime cycleTime );

	    public abstract void SaveToXml( XmlTextWriter xmlTextWriter );

	    public abstract string Topic { get; }

        public abstract object Clone();

        #endregion  Abstract methods


		#region Private Fields

		/// <summary>
		/// Ids read from XML or copied from another element, kept until ConnectElements turns them
		/// into input element references.
		/// </summary>
		private readonly long[] _inputElementIds;
		private TimeSpan _samplingIntervall;
		private int _gapTolerance;
		
		/// <summary>
		/// Snapshot made by LockLastValue; it stays null until the first lock, which GetLastValue
		/// uses to tell that no lock is active.
		/// </summary>
		private Dictionary<IWyInputElement, WyAngleData> _lockedLastValue;

		#endregion Private Fields

        public string AssignedResource { get; set; }

        #region IWyZedGraphPointListProvider

        /// <summary>
        /// Earliest sample time over all inputs, in seconds since program start: 10,000,000 ticks
        /// make one second, so a first sample 2.5 s after start gives 25,000,000 / 10,000,000 =
        /// 2.5. It expects a temporary file for every input, as Start creates, and returns 0 when
        /// there are no inputs.
        /// </summary>
        double IWyZedGraphPointListProvider.XMin
        {
            get
            {
                var xMin = Int64.MaxValue;

                foreach ( var inputElement in InputElements )
                {
                    xMin = Math.Min( xMin, _temporaryFiles[inputElement].MinTime.Ticks );
                }

                if ( xMin == Int64.MaxValue ) return 0.0;

                return ( xMin - Program.StartTime.Ticks ) / 10000000.0;
            }
        }

        /// <summary>
        /// Latest sample time in seconds since program start. It returns 0 when no temporary files
        /// exist, and the fixed 10000000.0 when files exist but no input is listed.
        /// </summary>
        double IWyZedGraphPointListProvider.XMax
        {
            get
            {
                if ( _temporaryFiles.Count == 0 ) return 0.0;

                var xMax = Int64.MinValue;

                foreach ( var inputElement in InputElements )
                {
                    xMax = Math.Max( xMax, _temporaryFiles[inputElement].MaxTime.Ticks );
                }

                if ( xMax == Int64.MinValue ) return 10000000.0;

                return ( xMax - Program.StartTime.Ticks ) / 10000000.0;

            }
        }

        /// <summary>
        /// Smallest sampled value over all inputs; with no inputs the chart gets -1 as its lower
        /// bound.
        /// </summary>
        double IWyZedGraphPointListProvider.YMin
        {
            get
            {
                var yMin = Double.MaxValue;

                foreach ( var inputElement in InputElements )
                    yMin = Math.Min( yMin, _temporaryFiles[inputElement].MinValue );

                if ( yMin == Double.MaxValue ) return -1.0;

                return yMin;
            }
        }

        /// <summary>
        /// Largest sampled value over all inputs; with no inputs the chart gets 1 as its upper
        /// bound.
        /// </summary>
        double IWyZedGraphPointListProvider.YMax
        {
            get
            {
                var yMax = Double.MinValue;

                foreach ( var inputElement in InputElements )
                    yMax = Math.Max( yMax, _temporaryFiles[inputElement].MaxValue );

                if ( yMax == Double.MinValue ) return 1.0;

                return yMax;
            }
        }

        /// <summary>
        /// An input without a temporary file is logged and yields a point with a NaN value instead
        /// of an exception.
        /// </summary>
        PointPair IWyZedGraphPointListProvider.GetPointPair( IWyInputElement inputElement, int index )
        {
            try
            {
                var pointPair = _temporaryFiles[inputElement].GetPointPair( index );

                return pointPair;
            }
            catch ( KeyNotFoundException e )
            {
                E( e );

                return new PointPair( 0.0, Double.NaN );
            }
        }

        /// <summary>
        /// A non-empty file reports Count + 1 points, so the chart will also ask GetPointPair for
        /// index Count. An empty file or an unknown input reports 0.
        /// </summary>
        int IWyZedGraphPointListProvider.GetPointPairCount( IWyInputElement inputElement )
        {
            try
            {
                var count = _temporaryFiles[inputElement].Count;
                if ( count == 0 ) return 0; // empty ZedGraph pointlist -> no Points
                return _temporaryFiles[inputElement].Count + 1;
            }
            catch ( KeyNotFoundException )
            {
                return 0;
            }
        }

        #endregion

        /// <summary>
        /// Unlike the two methods above, an input without a temporary file is not caught here, and
        /// the dictionary lookup throws.
        /// </summary>
        double IWyZedGraphPointListProvider.GetAverageValue(IWyInputElement inputElement, DateTime from, DateTime to  )
        {
            return _temporaryFiles[inputElement].GetAverageValue( from, to );
        }
        
        /// <summary>
        /// Keyed by input element reference; Start rebuilds it and Terminate disposes and empties
        /// it.
        /// </summary>
        protected readonly Dictionary<IWyInputElement, WyTemporaryFile> _temporaryFiles = new Dictionary<IWyInputElement, WyTemporaryFile>();

        /// <summary>
        /// Creates a temporary file on first access for an unknown input, whereas the other members
        /// index the dictionary directly and need Start to have run.
        /// </summary>
        public WyTemporaryFile this[IWyInputElement inputElement]
        {
            get
            {
                if (!_temporaryFiles.ContainsKey(inputElement))
                {
                    _temporaryFiles.Add(inputElement, new WyTemporaryFile(this, inputElement));
                }

                return _temporaryFiles[inputElement];
            }
        }

        #region Methods declared in and exposed by IWyDynamElement

        [WyEditable]
        [WyPropertyOrder( 10 )]
        [WyCategory( "Category_SamplerElement" )]
        [WyDisplayName( "SamplerElement_IsEnabled_Name" )]
        [WyDescription( "SamplerElement_IsEnabled_Desc" )]
        [TypeConverter( typeof( WyEnabledDisabledEditor.TypeConverter ) )]
        [Editor( typeof( WyEnabledDisabledEditor ), typeof( UITypeEditor ) )]
        public bool IsEnabled { get; set; }

        [WyEditable]
        [WyPropertyOrder( 20 )]
        [WyCategory( "Category_SamplerElement" )]
        [WyDisplayName( "SamplerElement_SamplingInterval_Name" )]
        [WyDescription( "SamplerElement_SamplingInterval_Desc" )]
        [TypeConverter(typeof(TimeUnitTypeConverter))]
        public virtual TimeSpan SamplingInterval
        {
            get
            {
                return _samplingIntervall;
            }
            set
            {
                _samplingIntervall = value;
            }
        }

        /// <summary>
        /// Reads truncate to whole milliseconds. Writes are clamped to at least 1 ms, so 0 or -5
        /// becomes 1 ms; SamplingInterval itself does not clamp.
        /// </summary>
        public virtual long SamplingIntervallMilliseconds
        {
            get
            {
                return (long)_samplingIntervall.TotalMilliseconds;
            }
            set
            {
                _samplingIntervall = TimeSpan.FromMilliseconds( value >= 1 ? value : 1 );
            }
        }

        
        [WyEditable]
        [WyPropertyOrder( 30 )]
        [WyCategory( "Category_SamplerElementAdvanced" )]
        [WyDisplayName( "SamplerElement_GapTolerance_Name" )]
        [WyDescription( "SamplerElement_GapTolerance_Desc" )]
        public int GapTolerance
        {
            get { return _gapTolerance; }
            // Clamped to the range 0 to 25, so 30 becomes 25 and -3 becomes 0.
            set { _gapTolerance = Math.Max( Math.Min( value, 25 ), 0 ); }
        }

        /// <summary>
        /// Number of samples every input has, using the indexer, so an input without a file gets an
        /// empty one. It returns 0 when there are no inputs.
        /// </summary>
        public int SmallestCommonCount
        {
            get
            {
                var result = Int32.MaxValue;

                foreach (var inputElement in InputElements)
                {
                    result = Math.Min( result, this[inputElement].Count );   
                }

                return result == Int32.MaxValue ? 0 : result;
            }
        }
        #endregion

        /// <summary>
        /// A new element takes its id from the program and starts with no inputs and default
        /// settings.
        /// </summary>
        public WySamplerElementBase( WyProgram program )
        {
            Program = program;
            ElementId = program.ElementId;
            ElementName = "noname";
            IsEnabled = DefaultEnabled;
            _samplingIntervall = DefaultSamplingIntervall;
            _inputElementIds = new long[0];
            InputElements = new ListWithEvents<IWyInputElement>();
            GapTolerance = DefaultGapTolerance;
        }

        /// <summary>
        /// The copy shares the input element references in a new list and records their ids for a
        /// later ConnectElements. It gets a fresh id from the program. The interval passes through
        /// the millisecond property, so sub-millisecond parts are dropped and the 1 ms minimum
        /// applies.
        /// </summary>
        protected WySamplerElementBase( WySamplerElementBase original )
        {
            Program = original.Program;
            ElementId = Program.ElementId;
            ElementName = original.ElementName;
            IsEnabled = original.IsEnabled;
            SamplingIntervallMilliseconds = original.SamplingIntervallMilliseconds;
            InputElements = new ListWithEvents<IWyInputElement>(original.InputElements);
            _inputElementIds = new long[original.InputElements.Count];
            for ( var i = 0; i < _inputElementIds.Length; i++ )
            {
                _inputElementIds[i] = original.InputElements[i].ElementId;
            }
            GapTolerance = original.GapTolerance;
        }

        public WySamplerElementBase( WyProgram program, XmlNode samplerElementNode, DynamProjectFileVersion dypVersion )
		{
			// Without attributes the node cannot describe a sampler.
			if ( samplerElementNode.Attributes == null ) throw new XmlException( );

            Program = program;
			ElementId = long.Parse( WyConst.GetXmlAttribute( samplerElementNode, XmlAttributeId ) );
		    // Hands the id read from the file back to the program.
		    program.ElementId = ElementId;
			ElementName = WyConst.GetXmlAttribute( samplerElementNode, XmlAttributeName ) ?? Strings.DefaultName_Sampler;
			
            bool isEnabled;
			WyConst.ParseXmlAttribute( out isEnabled, samplerElementNode, XmlAttributeIsEnabled, DefaultEnabled );
		    IsEnabled = isEnabled;
			WyConst.ParseXmlAttribute( out _samplingIntervall, samplerElementNode, XmlAttributeSamplingIntervall, DefaultSamplingIntervall );
            // Files older than V7 held the interval in milliseconds, which parse as ticks;
            // multiplying by TicksPerMillisecond turns 500 parsed ticks into 500 ms.
            if (dypVersion < DynamProjectFileVersion.V7)
		    {
		        _samplingIntervall = TimeSpan.FromTicks( _samplingIntervall.Ticks * TimeSpan.TicksPerMillisecond );
		    }
			var inputElementNodes = samplerElementNode.SelectNodes( XmlNodeInputElement );
			
			if ( inputElementNodes != null )
			{
				_inputElementIds = new long[inputElementNodes.Count];
				for ( var i = 0; i < inputElementNodes.Count; i++ )
				{
					// An inputElement node without an id gets -1.
					WyConst.ParseXmlAttribute( out _inputElementIds[i], inputElementNodes[i], XmlAttributeId, -1 );
				}
			}

		    // Left empty here; ConnectElements fills it from the stored ids once the program's
		    // input elements exist.
		    InputElements = new ListWithEvents<IWyInputElement>();
            int gapTolerance;
            WyConst.ParseXmlAttribute( out gapTolerance, samplerElementNode, XmlAttributeGapTolerance, DefaultGapTolerance );
            GapTolerance = gapTolerance;
		}

        #region Properties

        public DateTime StartTime { get { return Program.StartTime; } }

        public WyProgram Program { get; private set; }

		public long ElementId { get; private set; }

		[WyEditable]
		[WyPropertyOrder( 40 )]
		[WyCategory( "Category_General" )]
		[WyDisplayName( "Common_ElementName_Name" )]
		[WyDescription( "Common_ElementName_Desc" )]
		public string ElementName { get; set; }

        /// <summary>
        /// True when the element is the given one or any input depends on it, stopping at the first
        /// match.
        /// </summary>
        public bool DependsOn(IWyDynamElement dynamElement)
        {
            var result = this == dynamElement;

            foreach ( var inputElement in InputElements )
            {
                if ( result ) return result;

                result |= inputElement.DependsOn( dynamElement );
            }

            return result;
        }

		#endregion Properties

        #region IWyDynamElement methods

        /// <summary>
        /// Rebuilds the list from the stored ids, so edits made to InputElements since loading are
        /// replaced. Whatever GetInputElementById returns is added, and duplicate ids collapse into
        /// one entry.
        /// </summary>
        public bool ConnectElements()
        {
			InputElements.Clear();

		    foreach ( var inputElementId in _inputElementIds )
		    {
		        var inputElement = Program.GetInputElementById( inputElementId );
		        AddInputElement(inputElement);
		    }
            return true;
		}

        /// <summary>
        /// Replaces all temporary files with fresh ones, one per current input, and gives each
        /// input the sampler's interval before a run.
        /// </summary>
        public virtual bool Start( DateTime startTime )
		{
            _temporaryFiles.Clear();
		    foreach ( var inputELement in InputElements )
		    {
                _temporaryFiles.Add( inputELement, new WyTemporaryFile(this, inputELement) );

                inputELement.SetSamplingInterval(_samplingIntervall);
		    }
			return true;
		}

        public virtual void Stop()
		{
		}

        /// <summary>
        /// Releases every temporary file; after this, members that index _temporaryFiles directly
        /// throw until the next Start.
        /// </summary>
        public virtual void Terminate()
        {
            foreach (var temporaryFile in _temporaryFiles.Values)
            {
                temporaryFile.Dispose();
            }

            _temporaryFiles.Clear();
        }

        #endregion IWyDynamElement methods

        #region Utility methods

        /// <summary>
        /// Attributes must be written before SaveXmlElements adds child elements, because an XML
        /// writer accepts attributes only while the start tag is still open.
        /// </summary>
        protected void SaveXmlAttributes( XmlTextWriter xmlTextWriter )
		{
			WyConst.WriteXmlAttribute( xmlTextWriter, XmlAttributeId, ElementId );
			WyConst.WriteXmlAttribute( xmlTextWriter, XmlAttributeName, ElementName );
			WyConst.WriteXmlAttribute( xmlTextWriter, XmlAttributeIsEnabled, IsEnabled );
			WyConst.WriteXmlAttribute( xmlTextWriter, XmlAttributeSamplingIntervall, SamplingInterval );
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeGapTolerance, GapTolerance);
        }

        /// <summary>
        /// Saves the ids of the current InputElements, not the ids read at load time.
        /// </summary>
        protected void SaveXmlElements( XmlTextWriter xmlTextWriter )
        {
            foreach ( var inputElement in InputElements )
            {
                xmlTextWriter.WriteStartElement( XmlNodeInputElement );
                WyConst.WriteXmlAttribute( xmlTextWriter, XmlAttributeId, inputElement.ElementId );
                xmlTextWriter.WriteEndElement( );
            }
        }

        public virtual void UpdateReadOnlyProperties()
        {
        }

        public virtual void UpgradeFromDypVersion( XmlNode xmlNode, DynamProjectFileVersion dypVersion )
        {
        }

	    /// <summary>
	    /// Freezes each input's current last value for GetLastValue; the snapshot stays until the
	    /// next call and is never cleared here.
	    /// </summary>
	    public void LockLastValue( )
	    {
            _lockedLastValue = new Dictionary<IWyInputElement, WyAngleData>();

		    foreach ( var inputElement in InputElements )
		    {
                _lockedLastValue.Add( inputElement, _temporaryFiles[inputElement].Last );
		    }
	    }

        /// <summary>
        /// Returns the locked value, or the default value when no lock was taken or the input was
        /// not listed when the lock was taken.
        /// </summary>
        public WyAngleData GetLastValue( IWyInputElement inputElement )
        {
            if ( _lockedLastValue != null /* Locking active? */
                && _lockedLastValue.ContainsKey(inputElement))
            {
                return _lockedLastValue[inputElement];
            }

	        return default(WyAngleData);
        }

        /// <summary>
        /// A data point whose Validity equals that of the file's last point is dropped, so repeated
        /// data for the same period is stored once.
        /// </summary>
        protected void AddOutputData(IWyInputElement inputElement, WyAngleData angleData)
	    {
	        if (angleData.Validity.Equals(_temporaryFiles[inputElement].Last.Validity))
	        {
	            return;
	        }

	        _temporaryFiles[inputElement].AddDataPoint(angleData);
	    }

		/// <summary>
		/// Flushes every input's file; derived classes call this at the end of each cycle so that
		/// added points are written.
		/// </summary>
		protected void EndTransaction()
		{
		    foreach (var temporaryFile in InputElements)
		    {
		        _temporaryFiles[temporaryFile].Flush();
		    }
		}


        #endregion Utility methods

        public override string ToString()
        {
            return ElementName;
        }

        public bool HasInputElements()
        {
            return InputElements.Count > 0;
        }

        #region Input Elements

        [WyEditable]
        [WyPropertyOrder( 50 )]
        [WyCategory( "Category_SamplerElement" )]
        [WyDisplayName( "SamplerElement_InputElements_Name" )]
        [WyDescription( "SamplerElement_InputElements_Desc" )]
        [ListType(ListType.InputElements)]
        [Editor( typeof( WyDynamItemCollectionEditor ), typeof( UITypeEditor ) )]
        [TypeConverter(typeof(lordaNor.Forms.Editor.TypeConverter.WyDynamItemCollectionTypeConverter))]
        public IList<IWyInputElement> InputElements { get; set; }

        public void AddInputElement( IWyInputElement inputElement )
        {
            if ( !InputElements.Contains( inputElement ) )
            {
                InputElements.Add( inputElement );
            }
        }

        /// <summary>
        /// Removing an input also removes it from every output element fed by this sampler that
        /// holds its own input list, keeping charts and outputs in step.
        /// </summary>
        public void RemoveInputElement(IWyInputElement inputElement)
        {
            if (InputElements.Contains(inputElement))
            {
                InputElements.Remove( inputElement );

                foreach ( var outputElement in Program.OutputElements )
                {
                    if ( outputElement.SamplerElement == this )
                    {
                        var outputElementImplementingIWyInputElementContainer = outputElement as IWyInputElementContainer;

                        outputElementImplementingIWyInputElementContainer?.RemoveInputElement( inputElement );
                    }
                }
            }
        }

        public bool ContainsInputElement(IWyInputElement inputElement)
        {
            return InputElements.Contains( inputElement );
        }

        #endregion

        /// <summary>
        /// Writes the exception text to the error log under this class name.
        /// </summary>
        private static void E(Exception ex)
		{
			WyDal.LogError("WySamplerElementBase", ex.ToString());
		}
    }
}
