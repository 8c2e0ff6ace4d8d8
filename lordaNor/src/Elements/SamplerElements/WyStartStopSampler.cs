/*
 * Runs a per-input resampling pipeline for each measurement cycle and forwards the samples it
 * keeps to the sampler's outputs. Start must run before ExecuteCycle, because it builds two
 * dictionaries keyed by input: one resampler per input, and the last resampler output node already
 * handled. Each cycle runs the input, then its resampler, then walks the resampler's linked output
 * list forward from the remembered node. Each new sample is filtered by the start/stop window and
 * the active/inactive cycle. When two stored samples do not touch, a NaN sample covering the gap
 * is added first; Stop discards both dictionaries.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements;
using lordaNor.Forms.Editor;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Resources;

namespace lordaNor.Elements.SamplerElements
{
    internal class WyStartStopSampler : WySamplerElementBase
    {
        private const string XmlNodeStartStopSampler = "sampler";
        
        /// <summary>
        /// One resampler per input, built in Start with this sampler's SamplingInterval and
        /// GapTolerance; null before Start and after Stop.
        /// </summary>
        private Dictionary<IWyInputElement, WyDataResampler> _inputElementDataResampler;
        /// <summary>
        /// Last node of each resampler's output list that has already been filtered; null until
        /// that resampler yields its first sample, so the next cycle resumes right after it.
        /// </summary>
        private Dictionary<IWyInputElement, WyDataListItem> _lastDataResamplerNode;

        private WyStartStopTime _startStopTime;
        [WyEditable]
        [WyPropertyOrder(60)]
        [WyCategory("Category_SamplerElementAdvanced")]
        [WyDisplayName("StartStopSampler_StartStopTime_Name")]
        [WyDescription("StartStopSampler_StartStopTime_Desc")]
        public WyStartStopTime StartStopTime { 
            get { return _startStopTime; }
            set { _startStopTime = value; }
        }

        private WyActiveInactiveTime _activeInactiveTime = new WyActiveInactiveTime();
        [WyEditable]
        [WyPropertyOrder(70)]
        [WyCategory("Category_SamplerElementAdvanced")]
        [WyDisplayName("StartStopSampler_UpDownTime_Name")]
        [WyDescription("StartStopSampler_UpDownTime_Desc")]
        public WyActiveInactiveTime ActiveInactiveTime {
            get { return _activeInactiveTime; }
            set { _activeInactiveTime = value; }
        }

        public WyStartStopSampler(WyProgram program)
            :base(program)
        {
            ElementName = Strings.DefaultName_Sampler + Program.GetNextItemNumber(GetType());
            _startStopTime = new WyStartStopTime();
            _activeInactiveTime = new WyActiveInactiveTime();
        }

        protected WyStartStopSampler(WyStartStopSampler original) : base(original)
        {
            _startStopTime = original._startStopTime;
            _activeInactiveTime = original._activeInactiveTime;
        }

        /// <summary>
        /// Restores the sampler from its XML node; missing start or stop attributes fall back to
        /// DateTime.MinValue, which leaves that time disabled.
        /// </summary>
        protected WyStartStopSampler(WyProgram program, XmlNode samplerNode, DynamProjectFileVersion dypVersion)
            : base(program, samplerNode, dypVersion)
        {
            _startStopTime = new WyStartStopTime(samplerNode);
            _activeInactiveTime = new WyActiveInactiveTime(samplerNode);
        }

        /// <summary>
        /// Builds one sampler for each "sampler" child of the given node, returning an empty list
        /// when there are none.
        /// </summary>
        public static IEnumerable<WySamplerElementBase> LoadFromXml(WyProgram program, XmlNode samplerElementsNode, DynamProjectFileVersion dypVersion)
        {
            var ret = new List<WySamplerElementBase>();
            XmlNodeList elementNodes = samplerElementsNode.SelectNodes(XmlNodeStartStopSampler);
            if (elementNodes != null)
            {
                foreach (XmlNode node in elementNodes)
                {
                    ret.Add(new WyStartStopSampler(program, node, dypVersion));
                }
            }            
            return ret;
        }
        

        public override string ElementTypeName
        {
            get { return Strings.TypeName_StartStopSampler; }
        }

        /// <summary>
        /// Passes DateTime.MinValue to every resampler; a sampler that was not started has none.
        /// </summary>
        public override void PrepareFlush()
        {
            if (_inputElementDataResampler == null) return;

            foreach (WyDataResampler dataResampler in _inputElementDataResampler.Values)
            {
                dataResampler.PrepareFlush(DateTime.MinValue);
            }
        }

        /// <summary>
        /// Refuses to begin a run whose stop time is already reached, because such a run could keep
        /// no samples; the user is told why.
        /// </summary>
        public override bool PrepareStart()
        {
            if(_startStopTime.UsesStopTime && _startStopTime.UtcStopTime<=DateTime.UtcNow)
            {            
                MessageBox.Show(
                    Strings.Sampler_MsgBox_StopTimeReached_Message,
                    Strings.Sampler_MsgBox_StopTimeReached_Title);                
                return false;
            }
            return true;
        }

        /// <summary>
        /// A disabled sampler reports success without creating resamplers, and ExecuteCycle returns
        /// early for it, so the dictionaries are never touched.
        /// </summary>
        public override bool Start(DateTime startTime)
        {
            if (!base.Start(startTime)) return false;
            if (!IsEnabled) return true;
            
            _inputElementDataResampler = new Dictionary<IWyInputElement, WyDataResampler>();
            _lastDataResamplerNode = new Dictionary<IWyInputElement, WyDataListItem>();
            
            // A null input cannot be a dictionary key, so the run is refused before any resampler
            // is created.
            if (InputElements.Contains(null))
            {
                WyBus.WyDal.LogError("WyStartStopSampler", "Some input elements are null");
                return false;
            }

            foreach (IWyInputElement inputElement in InputElements)
            {
                _inputElementDataResampler.Add(inputElement, new WyDataResampler(Program, inputElement, SamplingInterval, GapTolerance));
                _lastDataResamplerNode.Add(inputElement, null);

                // Every resampler starts from the same start time, so their output intervals line
                // up across inputs.
                _inputElementDataResampler[inputElement].Start(startTime);
            }
            return true;
        }        

        public override void Stop()
        {
            base.Stop();            

            if (_inputElementDataResampler != null)
            {
                _inputElementDataResampler.Clear();
                _inputElementDataResampler = null;
            }

            if (_lastDataResamplerNode != null)
            {
                _lastDataResamplerNode.Clear();
                _lastDataResamplerNode = null;
            }
        }

        public override void ExecuteCycle(DateTime cycleTime)
        {                        
            if (!IsEnabled) return;
            
            try
            {
                foreach (IWyInputElement inputElement in InputElements)
                {
                    // The remembered node is read before the input and resampler run, so only
                    // nodes appended during this cycle and earlier unhandled ones are visited
                    // below.
                    WyDataListItem lastNode = _lastDataResamplerNode[inputElement];
                    // The input must execute before its resampler so the resampler sees the newest
                    // reading.
                    inputElement.ExecuteCycle(cycleTime);                                
                    WyDataResampler dataResampler = _inputElementDataResampler[inputElement];

                    dataResampler.ExecuteCycle(cycleTime);

                    // The first output node has no predecessor to continue from, so it is filtered
                    // and stored directly, without a gap check.
                    if (lastNode == null)
                    {
                        if (dataResampler.OutputAngleData.Count > 0)
                        {
                            lastNode = dataResampler.OutputAngleData.First;
                            if (StoreAngleData(lastNode.AngleData))
                            {
                                AddOutputData(inputElement, lastNode.AngleData);
                            }
                        }
                    }

                    if(lastNode!=null)
                    {                        
                        // Walks only the nodes appended after the remembered one; a node seen once
                        // is never filtered again.
                        while (lastNode.Next != null)
                        {
                            lastNode = lastNode.Next;                            
                            if (StoreAngleData(lastNode.AngleData))
                            {
                                // A gap exists when the last stored sample's stop differs from
                                // this sample's start, e.g. last stop 10:00:05 and next start
                                // 10:00:07; samples dropped by the filter also leave such gaps.
                                var renderGapData =
                                    _temporaryFiles[inputElement].Count > 0 &&
                                    _temporaryFiles[inputElement].Last.Validity.StopTime !=
                                    lastNode.AngleData.Validity.StartTime;

                                if (renderGapData)
                                {
                                    // The NaN sample spans exactly the gap, here 10:00:05 to
                                    // 10:00:07, so the chart breaks its line there instead of
                                    // joining the two values.
                                    AddOutputData(inputElement, new WyAngleData(double.NaN, new WyTimeRange(_temporaryFiles[inputElement].Last.Validity.StopTime, lastNode.AngleData.Validity.StartTime)));                                                                                                    
                                }
                                AddOutputData(inputElement, lastNode.AngleData);                                
                            }                            
                        }
                    }                    

                    _lastDataResamplerNode[inputElement] = lastNode;
                }

                // Checked once per cycle, after all inputs are handled, so samples of the final
                // cycle are still stored before the program is asked to stop.
                if (StartStopTime.CheckStopReached(cycleTime))
                {
                    Program.RequestStop();
                }
            }
            finally
            {
                // Runs even when an input or resampler throws, so a transaction opened by this
                // cycle is always ended.
                EndTransaction();
            }
        }

        /// <summary>
        /// Keeps a sample only if it overlaps the start/stop window and begins inside the active
        /// part of the repeating cycle.
        /// </summary>
        private bool StoreAngleData(WyAngleData wyData)
        {
            // A sample that ends exactly at the start time lies wholly before the window and is
            // dropped; one that starts exactly at the stop time is dropped below.
            if (_startStopTime.UsesStartTime && wyData.Validity.StopTime <= _startStopTime.UtcStartTime)
            {
                return false;
            }
            if (_startStopTime.UsesStopTime && wyData.Validity.StartTime >= _startStopTime.UtcStopTime)
            {
                return false;
            }
            if (!_activeInactiveTime.IsEnabled)
            {
                return true;
            }

            
            // The cycle is counted from the configured start time if one is set, otherwise from
            // the program's start.
            var referenceStartTime = _startStopTime.UsesStartTime ? _startStopTime.UtcStartTime : Program.StartTime;

            // Offset into the current cycle, e.g. interval 60 s, sample starting 135 s after the
            // reference: 135 mod 60 = 15 s.
            var timeInCurrentInterval = TimeSpan.FromTicks((wyData.Validity.StartTime - referenceStartTime).Ticks % _activeInactiveTime.IntervalLength.Ticks);

            // With 20 s active, an offset of 15 s keeps the sample, while a start 150 s in gives
            // 30 s and drops it; an offset of exactly 20 s is still kept.
            if (timeInCurrentInterval <= _activeInactiveTime.ActiveTime)
            {
                return true;
            }
            return false;
        }

        public override object Clone()
        {
            return new WyStartStopSampler(this);
        }

        /// <summary>
        /// Attributes have to be written before any child element with XmlTextWriter, so the base
        /// attributes and both time settings come before SaveXmlElements.
        /// </summary>
        public override void SaveToXml(XmlTextWriter xmlTextWriter)
        {        
            xmlTextWriter.WriteStartElement(XmlNodeStartStopSampler);

            SaveXmlAttributes(xmlTextWriter);
            _startStopTime.SaveToXml(xmlTextWriter);
            _activeInactiveTime.SaveToXml(xmlTextWriter);

            SaveXmlElements(xmlTextWriter);

            xmlTextWriter.WriteEndElement();
        }

        public override string Topic
        {
            get { return "Sampler.htm"; }
        }
    }
}
