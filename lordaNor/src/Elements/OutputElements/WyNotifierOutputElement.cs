/*
 * Turns the sampled values of one input into a stream of single values, one call to
 * RaiseValueReceivedEvent per value. ExecuteCycle walks the sampler's data for that input from
 * where the previous cycle stopped. Start resets that position. The constructor registers the
 * element with its program, and most other interface members do nothing, return fixed values or
 * throw.
 */
using System;
using System.Xml;
using lordaNor.Elements.SamplerElements;
using lordaNor.Elements.InputElements;

namespace lordaNor.Elements.OutputElements
{
	class WyNotifierOutputElement : IWyOutputElement, IWyInputElementContainer
	{
		#region delegates

		/// <summary>
		/// Handler signature for one delivered value: the notifier, the sampled value and the cycle
		/// time in which it was passed on.
		/// </summary>
		public delegate void ValueReceivedEventHandler(WyNotifierOutputElement notifierOutputElement, WyAngleData value, DateTime cycleTime);

		#endregion

		#region private members

		/// <summary>
		/// The single input whose samples are read from SamplerElement in each cycle.
		/// </summary>
		IWyInputElement _inputElement;

		#endregion

		#region constructor

		public WyNotifierOutputElement(WyProgram program, WySamplerElementBase samplerElement, IWyInputElement inputElement)
		{
			Program        = program;

			SamplerElement = samplerElement;
			_inputElement  = inputElement;

			// The element registers itself with the program when it is constructed.
			Program.AddElement(this);
		}

		#endregion

		#region Interface IWyDynamElement

		public DateTime StartTime { get; private set; }
		#endregion

		#region Interface IWyOutputElement

		public bool IsEnabled { get; set; }

		public WySamplerElementBase SamplerElement { get; set; }

		public void Terminate()
		{
			// nothing to do here.
		}
		#endregion

		#region Event OnValueReceived

		void RaiseValueReceivedEvent(WyAngleData value, DateTime cycleTime)
		{
		}
		/// <summary>
		/// Index of the next sampled value not yet passed on; during a run it only grows.
		/// </summary>
		int _currentIndex = 0;


		#endregion

		public WyProgram Program { get; private set; }
		public long ElementId { get; private set; }
		public string ElementName { get; set; }
		public string ElementTypeName => string.Empty;
		public string AssignedResource { get; set; }
		public bool DependsOn(IWyDynamElement dynamElement)
		{
			// Depends on itself or on whatever its single input depends on.
			return this == dynamElement || _inputElement.DependsOn(dynamElement);
		}
		public void UpgradeFromDypVersion(XmlNode xmlNode, DynamProjectFileVersion dypVersion)
		{
			throw new NotImplementedException();
		}
		public bool ConnectElements() => true;

		public bool PrepareStart() => true;

		public bool Start(DateTime startTime)
		{
			StartTime = startTime;
			// Resetting to 0 makes a new run pass on the sampler's values for this input again
			// from the first one.
			_currentIndex = 0;
			return true;
		}

		public void Stop()
		{
			// nothing to do here.
		}

		public void ExecuteCycle(DateTime cycleTime)
		{
			// The count is read afresh on every pass, so each value goes out once across cycles;
			// e.g. with 3 values in the first cycle, indexes 0 to 2 are raised, and if the count
			// grows to 5, the next cycle raises only 3 and 4.
			while(_currentIndex < SamplerElement[_inputElement].Count)
			{
				RaiseValueReceivedEvent(SamplerElement[_inputElement][_currentIndex], cycleTime);
				_currentIndex++;
			}
		}

		public void SaveToXml(XmlTextWriter xmlTextWriter)
		{
			throw new NotImplementedException();
		}

		public virtual void UpdateReadOnlyProperties()
		{
		}

		public string Topic { get => throw new NotImplementedException(); }

		#region Input Elements
		
		/// <inheritdoc />
		/// <summary>
		/// <see cref="WyNotifierOutputElement" /> has no input as <see cref="IwySingleInputElementContainer"/>
		/// because it can not have one or more inputs directly, but indirectly through the <see cref="WySamplerElementBase"/>, 
		/// which is assigned in property SamplerElement.
		/// </summary>
		public bool HasInputElements()
		{
			if (this is IwySingleInputElementContainer singleInputElementContainer)
			{
				return singleInputElementContainer.InputElement != null;
			}
			if (this is IWyMultiInputElementContainter multiInputElementContainter)
			{
				return multiInputElementContainter.InputElements.Count > 0;
			}

			return false;
		}

		public void AddInputElement(IWyInputElement inputElement)
		{
			throw new NotImplementedException();
		}

		public void RemoveInputElement(IWyInputElement inputElement)
		{
			// nothing to do here.
		}

		public bool ContainsInputElement(IWyInputElement inputElement)
		{
			throw new NotImplementedException();
		}

		#endregion

		object ICloneable.Clone()
		{
			throw new NotImplementedException();
		}
	}
}
