/*
 * Sampler that copies each input element's output data into its temporary file as it appears,
 * without sampling at a fixed rate of its own. After each input runs its cycle, ExecuteCycle walks
 * that input's linked list of output data from the node after the last one it copied to the end,
 * then flushes all files. Start also sets up one WyDataResampler per input with the interval and
 * gap tolerance, and Stop discards both per-input dictionaries. Start must run with the sampler
 * enabled before ExecuteCycle, because the cycle reads the node dictionary created there.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using lordaNor.Elements.InputElements;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Resources;
using lordaNor.WyBus;

#endregion

namespace lordaNor.Elements.SamplerElements
{
	internal partial class WyThroughputSampler : WySamplerElementBase
	{
        private const string ElementTypeNameThroughputSampler = "Throughput Sampler";

        private Dictionary<IWyInputElement, WyDataResampler> _inputElementDataResampler;
        private Dictionary<IWyInputElement, WyDataListItem> _lastDataResamplerNode;

		public WyThroughputSampler( WyProgram program )
			: base( program )
		{
		}

        /// <summary>
        /// Hidden from the editor, since this sampler does not use a fixed interval setting.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override TimeSpan SamplingInterval
        {
            get { return base.SamplingInterval; }
            set { base.SamplingInterval = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override long SamplingIntervallMilliseconds
        {
            get { return base.SamplingIntervallMilliseconds; }
            set { base.SamplingIntervallMilliseconds = value; }
        }

        public override void PrepareFlush()
        {
            foreach ( var inputElement in InputElements )
            {
                // nothing sampled yet: nothing of the input may be flushed
                if ( _temporaryFiles[inputElement].Count > 0 )
                {
                    // Gives the input the start of the last stored sample's validity period, so
                    // the input can flush data older than what has already been sampled.
                    inputElement.PrepareFlush( _temporaryFiles[inputElement].Last.Validity.StartTime );
                }
            }
        }

        public override string ElementTypeName { get { return ElementTypeNameThroughputSampler; } }

        public override bool PrepareStart()
        {
            return true;
        }

        /// <summary>
        /// The base Start runs first, so the temporary files exist before data arrives. A disabled
        /// sampler succeeds without creating resamplers.
        /// </summary>
        public override bool Start(DateTime startTime)
	    {
            if ( !base.Start( startTime ) )
                return false;

            if (!IsEnabled)
                return true;

            // prepare storage
            _inputElementDataResampler = new Dictionary<IWyInputElement, WyDataResampler>();
			_lastDataResamplerNode = new Dictionary<IWyInputElement, WyDataListItem>();

			// A null entry would break the dictionaries keyed by input, so the start fails and is
			// logged instead.
			if (InputElements.Contains(null))
			{
				WyDal.LogError("WyStartStopSampler", "Some input elements are null");
			    return false;
			}

			// populate storage
			foreach (var inputElement in InputElements)
			{
                _inputElementDataResampler.Add(inputElement, new WyDataResampler(Program, inputElement, SamplingInterval, GapTolerance ));
				// A null entry means nothing has been copied yet, so the first cycle begins at the
				// head of the input's output list.
				_lastDataResamplerNode.Add(inputElement, null);
				_inputElementDataResampler[inputElement].Start( startTime );
			}

	        return true;
	    }

	    public override void Stop()
		{
            base.Stop();

            if ( _inputElementDataResampler != null )
            {
                _inputElementDataResampler.Clear();
                _inputElementDataResampler = null;
            }
            if ( _lastDataResamplerNode != null )
            {
                _lastDataResamplerNode.Clear();
                _lastDataResamplerNode = null;
            }
		}

        #region Methods called during program execution in worker thread: Start to End
		 
		/// <summary>
		/// Runs on the worker thread once per cycle; a disabled sampler does nothing, not even a
		/// flush.
		/// </summary>
		public override void ExecuteCycle(DateTime cycleTime)
        {
			if ( !IsEnabled )
				return;

            try
            {
                foreach ( var inputElement in InputElements )
			    {
                    #region remember the currently last Data

                    // Read before the input runs, so the walk below starts right after the node
                    // copied last time.
                    var lastDataStorageNode = _lastDataResamplerNode[inputElement];

                    #endregion remember the currently last Data

                    #region call execute for each input element

                    inputElement.ExecuteCycle(cycleTime);

                    #endregion call execute for each input element

                    #region Write new data

                    // With no node copied yet the walk starts at the first node of the list;
                    // otherwise it starts at the successor of the node copied last.
                    if ( lastDataStorageNode == null ) // *Empty temporary data
                    {
                        lastDataStorageNode = inputElement.OutputAngleData.First;
                    }
                    else
                    {
                        lastDataStorageNode = lastDataStorageNode.Next;
                    }

                    while ( lastDataStorageNode != null  )
			        {
                        // Cache reference to last added node:
                        _lastDataResamplerNode[inputElement] = lastDataStorageNode;

                        // Every new node is passed on, and AddOutputData drops nodes whose
                        // validity repeats the last stored one.
                        AddOutputData(inputElement, lastDataStorageNode.AngleData);

                        // Next node:
                        lastDataStorageNode = lastDataStorageNode.Next;
                    }

                    #endregion write new data
			    }
            }
            finally
            {
			    // In a finally block, so data added before an exception is still flushed.
			    EndTransaction();
            }
		}

        #endregion

	}
}
