/*
 * Common base for output elements. It holds the owning program, the id, the name, the enabled flag
 * and the sampler, and offers three constructors: new, copy, and from an XML node.
 * SaveXmlAttributes writes the same id, name, isEnabled and samplerId attributes that the XML
 * constructor reads. The sampler id read from XML becomes a sampler object only in
 * ConnectElements. Changing the sampler drops input elements the new sampler lacks before
 * OnSamplerElementChanged runs. Start checks the enabled and sampler state, and subclasses supply
 * the abstract cycle, save, clone and input-element members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Xml;
using lordaNor.Controls;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.SamplerElements;
using lordaNor.Forms.Editor;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Forms.Editor.Editors;
using lordaNor.Forms.Editor.TypeConverter;
using lordaNor.Resources;

namespace lordaNor.Elements.OutputElements
{
	[TypeConverter(typeof(WyPropertySorter))]
	internal abstract class WyOutputElementBase : IWyOutputElement, IWyDynamElement, IWyHelpProvider, ICloneable, IWyInputElementContainer, IComponent, IDisposable
	{
		protected const string XmlAttributeId = "id";

		protected const string XmlAttributeName = "name";

		protected const string XmlAttributeIsEnabled = "isEnabled";

		protected const string XmlAttributeSamplerId = "samplerId";

		protected const bool DefaultEnabled = true;

		/// <summary>
		/// -1 stands for no sampler: it is the value set by the new-element constructor, the
		/// default when reading XML and the value written when no sampler is set.
		/// </summary>
		protected const long DefaultSamplerId = -1L;

		/// <summary>
		/// Id of the sampler, held on its own until ConnectElements looks it up.
		/// </summary>
		protected long _samplerElementId;

		protected WyProgram _program;

		protected long _elementId;

		protected string _elementName;

		protected WySamplerElementBase _samplerElement;

		public abstract string ElementTypeName { get; }

		public abstract bool PrepareStart();

		public abstract void ExecuteCycle(DateTime cycleTime);

		public abstract void SaveToXml(XmlTextWriter xmlTextWriter);

		public abstract string Topic { get; }

		public abstract object Clone();

		public abstract void AddInputElement(IWyInputElement inputElement);

		public abstract void RemoveInputElement(IWyInputElement inputElement);

		public abstract bool ContainsInputElement(IWyInputElement inputElement);

		protected bool _isEnabled = true;

		internal WyOutputElementBase(WyProgram program)
		{
			Program = program;
			ElementId = Program.ElementId;
			ElementName = "noname";
			IsEnabled = true;
			_samplerElementId = -1L;
		}

		/// <summary>
		/// The copy gets a fresh id from Program but takes the original's name, enabled flag,
		/// sampler id and sampler object.
		/// </summary>
		internal WyOutputElementBase(WyOutputElementBase original)
		{
			Program = original.Program;
			ElementId = Program.ElementId;
			ElementName = original.ElementName;
			IsEnabled = original.IsEnabled;
			_samplerElementId = original._samplerElementId;
			_samplerElement = original.SamplerElement;
		}

		internal WyOutputElementBase(WyProgram program, XmlNode outputElementNode, DynamProjectFileVersion dypVersion)
		{
			// A node without attributes throws before any field is set.
			if (outputElementNode.Attributes == null)
			{
				throw new XmlException();
			}
			Program = program;
			ElementId = long.Parse(WyConst.GetXmlAttribute(outputElementNode, "id"));
			// The loaded id is written back to the program's ElementId.
			program.ElementId = ElementId;
			// A missing name becomes an empty string.
			ElementName = WyConst.GetXmlAttribute(outputElementNode, "name", string.Empty);
			WyConst.ParseXmlAttribute(out bool value, outputElementNode, "isEnabled", true);
			IsEnabled = value;
			WyConst.ParseXmlAttribute(out _samplerElementId, outputElementNode, "samplerId", -1L);
		}

		public WyProgram Program
		{
			get
			{
				return _program;
			}
			private set
			{
				_program = value;
			}
		}

		public long ElementId
		{
			get
			{
				return _elementId;
			}
			private set
			{
				_elementId = value;
			}
		}

		[WyEditable]
		[WyPropertyOrder(10)]
		[WyCategory("Category_General")]
		[WyDisplayName("Common_ElementName_Name")]
		[WyDescription("Common_ElementName_Desc")]
		public string ElementName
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

		[WyEditable]
		[WyPropertyOrder(20)]
		[WyCategory("Category_OutputElement")]
		[WyDisplayName("OutputElement_IsEnabled_Name")]
		[WyDescription("OutputElement_IsEnabled_Desc")]
		[TypeConverter(typeof(WyEnabledDisabledEditor.TypeConverter))]
		[Editor(typeof(WyEnabledDisabledEditor), typeof(UITypeEditor))]
		public bool IsEnabled
		{
			get
			{
				return _isEnabled;
			}
			set
			{
				_isEnabled = value;
			}
		}

		[WyEditable]
		[WyPropertyOrder(30)]
		[WyCategory("Category_OutputElement")]
		[WyDisplayName("OutputElement_Sampler_Name")]
		[WyDescription("OutputElement_Sampler_Desc")]
		public WySamplerElementBase SamplerElement
		{
			get
			{
				// When no sampler is set and the program has any, the first one is stored and
				// returned. So a read gives null only when the program has no samplers. For
				// example, an element with id -1 in a program with samplers saves the first
				// sampler's id.
				if (_samplerElement == null && _program.SamplerElements.Count > 0)
				{
					_samplerElement = _program.SamplerElements[0];
				}
				return _samplerElement;
			}
			set
			{
				// The setter acts only on a change. A single container loses its input element if
				// the new sampler is null or lacks it.
				if (_samplerElement != value)
				{
					WySamplerElementBase samplerElement = _samplerElement;
					_samplerElement = value;
					IwySingleInputElementContainer wySingleInputElementContainer = this as IwySingleInputElementContainer;
					if (wySingleInputElementContainer != null && (_samplerElement == null || !_samplerElement.ContainsInputElement(wySingleInputElementContainer.InputElement)))
					{
						wySingleInputElementContainer.InputElement = null;
					}
					IWyMultiInputElementContainter wyMultiInputElementContainter = this as IWyMultiInputElementContainter;
					if (wyMultiInputElementContainter != null)
					{
						// The list is copied first because RemoveInputElement changes the
						// collection being looped over.
						List<IWyInputElement> list = new List<IWyInputElement>(wyMultiInputElementContainter.InputElements);
						foreach (IWyInputElement inputElement in list)
						{
							if (_samplerElement == null || !_samplerElement.ContainsInputElement(inputElement))
							{
								wyMultiInputElementContainter.RemoveInputElement(inputElement);
							}
						}
					}
					// Runs with the old and new sampler after the input elements have been pruned.
					OnSamplerElementChanged(samplerElement, _samplerElement);
				}
			}
		}

		public DateTime StartTime => Program.StartTime;

		public string AssignedResource { get; set; }

		public virtual bool DependsOn(IWyDynamElement dynamElement)
		{
			return this == dynamElement;
		}

		public virtual void UpgradeFromDypVersion(XmlNode xmlNode, DynamProjectFileVersion dypVersion)
		{
			throw new NotImplementedException();
		}

		public virtual bool ConnectElements()
		{
			// If the id matches no sampler, the setter receives null. The getter then falls back
			// to the first program sampler, so the method returns true whenever the program has
			// any sampler.
			SamplerElement = Program.GetSamplerElementById(_samplerElementId);
			return SamplerElement != null;
		}

		/// <summary>
		/// A disabled element passes at once. Otherwise a disabled sampler fails, and a missing
		/// sampler returns whatever ShowSamplerMissingMessage returns.
		/// </summary>
		public virtual bool Start(DateTime startTime)
		{
			if (!IsEnabled)
			{
				return true;
			}
			if (SamplerElement != null && !SamplerElement.IsEnabled)
			{
				return false;
			}
			if (SamplerElement == null)
			{
				return WyConst.ShowSamplerMissingMessage(this);
			}
			return true;
		}

		public virtual void Stop()
		{
		}

		protected void SaveXmlAttributes(XmlTextWriter xmlTextWriter)
		{
			WyConst.WriteXmlAttribute(xmlTextWriter, "id", ElementId);
			WyConst.WriteXmlAttribute(xmlTextWriter, "name", ElementName);
			WyConst.WriteXmlAttribute(xmlTextWriter, "isEnabled", IsEnabled);
			WyConst.WriteXmlAttribute(xmlTextWriter, "samplerId", (SamplerElement != null) ? SamplerElement.ElementId : (-1));
		}

		protected virtual void SaveXmlElements(XmlTextWriter xmlTextWriter)
		{
		}

		public virtual void UpdateReadOnlyProperties()
		{
		}

		public virtual void Terminate()
		{
		}

		public override string ToString()
		{
			return ElementName;
		}

		ISite IComponent.Site
		{
			get { return new DesignerVerbSite(this); }
			set { throw new NotImplementedException(); }
		}

		event EventHandler IComponent.Disposed
		{
			add
			{
				throw new NotImplementedException();
			}
			remove
			{
				throw new NotImplementedException();
			}
		}

		void IDisposable.Dispose()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// The single-container case is checked first, so a type implementing both interfaces is
		/// judged only by its single input element. A type implementing neither returns false.
		/// </summary>
		public virtual bool HasInputElements()
		{
			IwySingleInputElementContainer wySingleInputElementContainer = this as IwySingleInputElementContainer;
			IWyMultiInputElementContainter wyMultiInputElementContainter = this as IWyMultiInputElementContainter;
			if (wySingleInputElementContainer != null)
			{
				return wySingleInputElementContainer.InputElement != null;
			}
			else if (wyMultiInputElementContainter != null)
			{
				return wyMultiInputElementContainter.InputElements.Count > 0;
			}
			else
				return false;
		}

		protected virtual void OnSamplerElementChanged(WySamplerElementBase oldSamplerElement, WySamplerElementBase newSamplerElement)
		{
		}
	}
}
