/*
 * Provides the shared behaviour of output elements shown as windows: an id, a name, an enabled
 * flag, one sampler and a list of input elements. An element is built either fresh for a program
 * or from an XML node. The XML path keeps only the sampler and input ids, so ConnectElements must
 * run afterwards to turn them into objects through the program. Start checks that the sampler and
 * inputs are present and match before a run, while subclasses supply ExecuteCycle.
 * SaveXmlAttributes and SaveXmlElements write the same attributes and child nodes that the XML
 * constructor reads, and closing the window is cancelled so the form only hides.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows;
using lordaNor.Controls;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.SamplerElements;
using lordaNor.Forms;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Forms.Editor.Editors;
using lordaNor.Forms.Editor.TypeConverter;
using lordaNor.Resources;
using lordaNor.WyBus;
using Calsaria.Support.Collections;

namespace lordaNor.Elements.OutputElements
{
	[TypeConverter(typeof(WyPropertySorter))]
	internal abstract class WyFormOutputElementBase : WyFormBase, IWyOutputElement, IWyDynamElement, IWyHelpProvider, ICloneable, IWyInputElementContainer, IWyMultiInputElementContainter, IComponent, IDisposable
	{
		#region Constants

		protected const string XmlAttributeId                    = "id";
		protected const string XmlAttributeName                  = "name";
		protected const string XmlAttributeIsEnabled             = "isEnabled";
		protected const string XmlAttributeSamplerId             = "samplerId";
		protected const string XmlNodeInputElement               = "inputElement";
		protected const string DefaultElementName                = "noname";
		protected const bool   DefaultEnabled                    = true;
		protected const long   DefaultSamplerId                  = -1L;
		protected const long   DefaultInputElementId             = -1L;

		#endregion Constants

		#region Fields

		/// <summary>
		/// Sampler id read from XML, or DefaultSamplerId; it stays only an id until ConnectElements
		/// looks it up in the program.
		/// </summary>
		readonly long                  _samplerElementId;
		/// <summary>
		/// Input ids in file order without duplicates; ConnectElements resolves each one into an
		/// InputElements entry.
		/// </summary>
		readonly LinkedList<long>      _inputElementIds;

		#endregion Fields

		#region Non-public methods

		/// <summary>
		/// Parameterless constructor for the forms designer; of the three constructors, only this
		/// one runs InitializeComponent.
		/// </summary>
		protected WyFormOutputElementBase()
		{
			InitializeComponent();
		}

		protected WyFormOutputElementBase(WyProgram program)
		{
			// In design mode nothing is set up, so Program, the id lists and InputElements stay
			// null.
			if (DesignMode) return;

			Program     = program;
			// A new element takes its id from Program.ElementId.
			ElementId   = Program.ElementId;

			ElementName = DefaultElementName;
			IsEnabled   = DefaultEnabled;
			_samplerElementId = DefaultSamplerId;
			_inputElementIds = new();

			InputElements = new ListWithEvents<IWyInputElement>();

			SetupPersistWindowState(this, true);
		}

		protected WyFormOutputElementBase(WyProgram program, XmlNode outputElementNode, DynamProjectFileVersion dypVersion)
		{
			if (DesignMode) return;

			// Without attributes there is no id to read, so loading fails with an XmlException.
			if (outputElementNode.Attributes == null)
			{
				throw new XmlException();
			}

			Program     = program;
			// The id has no default: long.Parse throws if the attribute is absent or not a number,
			// unlike the name, flag and sampler id below.
			ElementId   = long.Parse(outputElementNode.GetXmlAttribute(XmlAttributeId));
			// The loaded id is written back into Program.ElementId.
			program.ElementId = ElementId;
			ElementName = outputElementNode.GetXmlAttribute(XmlAttributeName) ?? DefaultElementName;
			WyConst.ParseXmlAttribute(out bool isEnabled, outputElementNode, XmlAttributeIsEnabled, DefaultEnabled);
			IsEnabled = isEnabled;
			WyConst.ParseXmlAttribute(out _samplerElementId, outputElementNode, XmlAttributeSamplerId, DefaultSamplerId);
			_inputElementIds = new LinkedList<long>();

			XmlNodeList inputElementNodeList = outputElementNode.SelectNodes(XmlNodeInputElement);
			// An id listed twice is stored once, and a node without an id attribute is stored as
			// DefaultInputElementId (-1).
			foreach (XmlNode inputElementNode in inputElementNodeList)
			{
				WyConst.ParseXmlAttribute(out long inputElementId, inputElementNode, XmlAttributeId, DefaultInputElementId);
				if (!_inputElementIds.Contains(inputElementId))
				{
					_inputElementIds.AddLast(inputElementId);
				}
			}

			// InputElements starts empty here and is filled only when ConnectElements runs.
			InputElements = new ListWithEvents<IWyInputElement>();

			SetupPersistWindowState(this, true);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (DesignMode) return;

			// Only a WyCustomWindow gets a title built from the project name, program name and
			// element name; any other subclass shows a fixed text.
			if (this is WyCustomWindow)
			{
				Text = string.Format(Strings.CustomWindow_Title, Program.Project.Name, Program.ProgramName, ElementName);
			}
			else
			{
				Text = "lordaNor Unknown Window Title";
			}
		}

		#endregion Non-public methods

		#region Interface IWyDynamElement

		public WyProgram Program { get; private set; }

		public long ElementId { get; private set; }


		[WyEditable]
		[WyPropertyOrder(10)]
		[WyCategory(nameof(EditorAttributes.Category_General))]
		[WyDisplayName(nameof(EditorAttributes.Common_ElementName_Name))]
		[WyDescription(nameof(EditorAttributes.Common_ElementName_Desc))]
		public string ElementName { get; set; }
		
		[WyEditable]
		[WyPropertyOrder(20)]
		[WyCategory(nameof(EditorAttributes.Category_OutputElement))]
		[WyDisplayName(nameof(EditorAttributes.OutputElement_IsEnabled_Name))]
		[WyDescription(nameof(EditorAttributes.OutputElement_IsEnabled_Desc))]
		[TypeConverter(typeof(WyEnabledDisabledEditor.TypeConverter))]
		[Editor(typeof(WyEnabledDisabledEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public bool IsEnabled { get; set; }

		[WyEditable]
		[WyPropertyOrder(30)]
		[WyCategory(nameof(EditorAttributes.Category_OutputElement))]
		[WyDisplayName(nameof(EditorAttributes.OutputElement_Sampler_Name))]
		[WyDescription(nameof(EditorAttributes.OutputElement_Sampler_Desc))]
		public virtual WySamplerElementBase SamplerElement { get; set; }

		public string AssignedResource { get; set; }

		public DateTime StartTime => Program.StartTime;

		/// <summary>
		/// True when dynamElement is this element or any input depends on it; once a match is known
		/// the loop returns, so later inputs are not asked.
		/// </summary>
		public bool DependsOn(IWyDynamElement dynamElement)
		{
			bool dependsOn = this == dynamElement;
			foreach (IWyInputElement inputElement in InputElements)
			{
				if (dependsOn) return dependsOn;
				dependsOn |= inputElement.DependsOn(dynamElement);
			}

			return dependsOn;
		}

		#endregion Interface IWyDynamElement

		#region Interface IWyOutputElement

		/// <summary>
		/// Subclasses set these flags to skip parts of the checks in Start.
		/// </summary>
		protected bool _omitEnabledCheck = false;
		protected bool _omitInputElementsCheck = false;
		protected bool _omitSamplerCheck = false;

		public abstract string ElementTypeName { get; }

		public abstract string Topic { get; }

		public abstract object Clone();

		public virtual void UpgradeFromDypVersion(XmlNode xmlNode, DynamProjectFileVersion dypVersion)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Returns true only if the sampler id resolved and every stored input id resolved; e.g.
		/// stored ids {4, 7} where 7 is unknown give one input and false. Inputs already in
		/// InputElements are not added again.
		/// </summary>
		public virtual bool ConnectElements()
		{
			SamplerElement = Program.GetSamplerElementById(_samplerElementId);

			foreach (long inputElementId in _inputElementIds)
			{
				IWyInputElement inputElement = Program.GetInputElementById(inputElementId);
				if (inputElement != null)
				{
					AddInputElement(inputElement);
				}
			}

			return SamplerElement != null && (InputElements.Count == _inputElementIds.Count);
		}

		public abstract bool PrepareStart();

		public virtual bool Start(DateTime startTime)
		{
			// A disabled element counts as started successfully and takes no part in the run.
			if (!IsEnabled) return true;

			// Start fails with false and no message when the assigned sampler exists but is
			// disabled.
			if (!(_omitInputElementsCheck || IsEnabled) || SamplerElement is { IsEnabled: false })
			{
				return false;
			}

			// The missing-item checks return whatever the message helpers return.
			if (!_omitSamplerCheck && SamplerElement == null) return WyConst.ShowSamplerMissingMessage(this);
			if (!_omitInputElementsCheck && InputElements.Count == 0) return WyConst.ShowInputElementMissingMessage(this);
			// Each input must be one that the sampler itself holds; with _omitInputElementsCheck
			// set this loop checks nothing.
			foreach (IWyInputElement inputElement in InputElements)
			{
				if (!_omitInputElementsCheck && !SamplerElement.InputElements.Contains(inputElement)) return WyConst.ShowInputElementNotSampledMessage(this, inputElement);
			}

			// The window is raised only after every check has passed.
			BringToFront();
			return true;
		}

		public virtual void Stop()
		{
			// Noting to do here
		}

		public abstract void ExecuteCycle(DateTime cycleTime);
		public virtual void Terminate()
		{
			// Terminate only hides the form, in line with OnFormClosing, which never lets it
			// close.
			Hide();
		}

		public abstract void SaveToXml(XmlTextWriter xmlTextWriter);
		
		protected void SaveXmlAttributes(XmlTextWriter xmlTextWriter)
		{
			xmlTextWriter.WriteXmlAttribute(XmlAttributeId,        ElementId);
			xmlTextWriter.WriteXmlAttribute(XmlAttributeName,      ElementName);
			xmlTextWriter.WriteXmlAttribute(XmlAttributeIsEnabled, IsEnabled);
			// A missing sampler is saved as -1, the same as DefaultSamplerId, so reloading yields
			// a missing sampler again.
			xmlTextWriter.WriteXmlAttribute(XmlAttributeSamplerId, SamplerElement?.ElementId ?? -1);
		}

		protected void SaveXmlElements(XmlTextWriter xmlTextWriter)
		{
			// Writes one inputElement child with an id attribute per input, the form that the XML
			// constructor reads back; null entries are skipped.
			foreach (IWyInputElement inputElement in InputElements)
			{
				if (inputElement == null)
				{
					continue;
				}

				xmlTextWriter.WriteStartElement(XmlNodeInputElement);
				xmlTextWriter.WriteStartAttribute(XmlAttributeId);
				xmlTextWriter.WriteValue(inputElement.ElementId);
				xmlTextWriter.WriteEndAttribute();
				xmlTextWriter.WriteEndElement();
			}
		}

		public virtual void UpdateReadOnlyProperties()
		{
		}
		#endregion Interface IWyOutputElement
		
		public override string ToString()
		{
			return ElementName;
		}

		#region Input Elements

		/// <inheritdoc />
		[WyEditable]
		[WyCategory(nameof(EditorAttributes.Category_OutputElement))]
		[WyDisplayName(nameof(EditorAttributes.OutputElement_InputElements_Name))]
		[WyDescription(nameof(EditorAttributes.OutputElement_InputElements_Desc))]
		[ListType(ListType.InputElementsFromSampler)]
		[Editor(typeof(WyDynamItemCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(WyDynamItemCollectionTypeConverter))]
		public virtual IList<IWyInputElement> InputElements { get; set; }
		
		/// <inheritdoc />
		public bool HasInputElements()
		{
			// An element marked IWyNoInput always reports true, so it passes as having inputs.
			if (this is IWyNoInput)
			{
				return true;
			}

			return InputElements.Count > 0;
		}

		/// <inheritdoc />
		public virtual void AddInputElement(IWyInputElement inputElement)
		{
			// Adding an input that is already listed does nothing, so this method never creates
			// duplicates.
			if (!InputElements.Contains(inputElement))
			{
				InputElements.Add(inputElement);
			}
		}

		/// <inheritdoc />
		public virtual void RemoveInputElement(IWyInputElement inputElement)
		{
			if (InputElements.Contains(inputElement))
			{
				InputElements.Remove(inputElement);
			}
		}

		/// <inheritdoc />
		public bool ContainsInputElement(IWyInputElement inputElement)
		{
			return InputElements.Contains(inputElement);
		}

		#endregion

		#region Implementation of IComponent

		/// <summary>
		/// Each read of Site returns a new DesignerVerbSite wrapping this form.
		/// </summary>
		ISite IComponent.Site { get => new DesignerVerbSite(this); set => throw new NotImplementedException(); }

		event EventHandler IComponent.Disposed
		{
			add => throw new NotImplementedException();
			remove => throw new NotImplementedException();
		}
		void IDisposable.Dispose()
		{
			throw new NotImplementedException();
		}

		#endregion

		#region Window Handling

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			// Closing is always cancelled, so the window outlives a user close; the program's
			// parent form is restored from minimized and brought forward instead.
			e.Cancel = true;
			if (Program.ParentForm != null)
			{
				if (Program.ParentForm.WindowState == FormWindowState.Minimized) Program.ParentForm.WindowState = FormWindowState.Normal;
				Program.ParentForm.BringToFront();
			}
		}

		#endregion

		#region designer code (Initialization)

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WyFormOutputElementBase));
			this.SuspendLayout();
			// 
			// WyFormOutputElementBase
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "WyFormOutputElementBase";
			this.ResumeLayout(false);
		}

		#endregion

	}
}
