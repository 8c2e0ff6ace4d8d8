/*
 * User-defined output window that hosts display elements (numeric displays, bar graphs, text
 * labels, images) as child controls of a form. It is created either fresh with a 640x480 client
 * area or from a customWindow XML node, and SaveToXml writes back the same shape the XML
 * constructor reads. Over a run, ConnectElements resolves each item, PrepareStart turns on double
 * buffering, and Start adds enabled items as controls and shows the window. ExecuteCycle then
 * passes times to enabled items, and Stop and Terminate stop the items, with Terminate also
 * removing their controls. The order of the DisplayElements list sets default z-indices and the
 * order in which items are saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements.DisplayElements;
using lordaNor.Elements.SamplerElements;
using lordaNor.Forms.Editor;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Resources;
using lordaNor.WyBus;

namespace lordaNor.Elements.OutputElements;

internal class WyCustomWindow : WyFormOutputElementBase, IWyDisplayElementParent, IWyNoInput, IComponent, IDisposable
{
	private const string XmlNodeCustomWindow = "customWindow";

	private const string XmlAttrWidth = "width";

	private const string XmlAttrHeight = "height";

	private const string DefaultWidth = "640";

	private const string DefaultHeight = "480";

	private const string IniSection = "CustomWindow";

	/// <summary>
	/// Ids of the display elements whose ConnectElements succeeded in the last ConnectElements
	/// call; the count is compared with the item count.
	/// </summary>
	private readonly List<long> _customWindowItemIds = new List<long>();

	/// <summary>
	/// When true, closing the form stops and terminates the whole program (see OnFormClosing).
	/// </summary>
	private bool _closeStopsProgram = false;

	[WyEditable(false)]
	[WyCategory("Category_CustomWindow")]
	[WyDisplayName("CustomWindow_Items_Name")]
	[WyDescription("CustomWindow_Items_Desc")]
	public LinkedList<IWyDisplayElement> DisplayElements { get; set; }
	public bool CloseStopsProgram
	{
		get { return _closeStopsProgram; }
		set { _closeStopsProgram = value; }
	}

	/// <summary>
	/// Starts with an empty handler; raised after each add or remove of an input element.
	/// </summary>
	public event EventHandler CustomWindowItemListChanged = delegate
	{
	};

	private System.ComponentModel.IContainer components = null;

	public WyCustomWindow(WyProgram program)
		: base(program)
	{
		InitializeComponent();
		// Appends the number from Program.GetNextItemNumber for this type to the localized default
		// name.
		ElementName = Strings.DefaultName_CustomWindow + Program.GetNextItemNumber(typeof(WyCustomWindow));
		// Goes through the WindowSize setter, which changes ClientSize and notifies the editor
		// only when the size differs.
		WindowSize = new Size(int.Parse("640"), int.Parse("480"));
		DisplayElements = new LinkedList<IWyDisplayElement>();
	}

	private WyCustomWindow(WyProgram program, XmlNode customWindowNode, DynamProjectFileVersion dypVersion)
		: base(program, customWindowNode, dypVersion)
	{
		InitializeComponent();
		WyConst.ParseXmlAttribute(out int value, customWindowNode, "width", "640");
		WyConst.ParseXmlAttribute(out int value2, customWindowNode, "height", "480");
		WindowSize = new Size(value, value2);
		DisplayElements = new LinkedList<IWyDisplayElement>();
		foreach (XmlNode childNode in customWindowNode.ChildNodes)
		{
			// Children with this name are not display items and are skipped here.
			if (childNode.Name == XmlNodeInputElement) continue;
			// Each loader is tried in turn, and the node goes to the first one that returns
			// non-null.
			IWyDisplayElement wyDisplayElement = WyNumericDisplay.LoadFromXml(this, childNode, dypVersion) ?? WyBarGraphDisplay.LoadFromXml(this, childNode, dypVersion) ?? WyTextLabel.LoadFromXml(this, childNode, dypVersion) ?? WyImage.LoadFromXml(this, childNode, dypVersion);
			if (wyDisplayElement != null)
			{
				// A negative ZIndex is replaced by the list position plus 100. For example, the
				// third item loaded, with two already in the list, gets 102.
				if (wyDisplayElement.ZIndex < 0)
				{
					wyDisplayElement.ZIndex = DisplayElements.Count + 100;
				}
				DisplayElements.AddLast(wyDisplayElement);
			}
			else
			{
				// Unrecognized children are only logged and are not kept, so a later save leaves
				// them out.
				WyDal.LogError("WyCustomWindow", "Error loading custom window item " + childNode.Name);
			}
		}
	}

	public static IEnumerable<IWyOutputElement> LoadFromXml(WyProgram program, XmlNode outputElementsNode, DynamProjectFileVersion dypVersion)
	{
		List<IWyOutputElement> list = new List<IWyOutputElement>();
		// An empty list is returned both when no node matches and when SelectNodes gives null.
		XmlNodeList xmlNodeList = outputElementsNode.SelectNodes("customWindow");
		if (xmlNodeList != null)
		{
			foreach (XmlNode item in xmlNodeList)
			{
				list.Add(new WyCustomWindow(program, item, dypVersion));
			}
			return list;
		}
		return list;
	}

	protected override void OnFormClosing(FormClosingEventArgs e)
	{
		// The program is stopped and then terminated before the base closing logic runs.
		if (_closeStopsProgram)
		{
			Program.Stop();
			Program.Terminate();
		}
		base.OnFormClosing(e);
	}

	/// <summary>
	/// Overridden only to mark the property non-editable; get and set pass straight through to the
	/// base.
	/// </summary>
	[WyEditable(false)]
	public override WySamplerElementBase SamplerElement
	{
		get { return base.SamplerElement; }
		set { base.SamplerElement = value; }
	}

	[WyEditable(false)]
	public override IList<IWyInputElement> InputElements
	{
		get { return base.InputElements; }
		set { base.InputElements = value; }
	}

	/// <summary>
	/// Every item is stopped first. Only items that are Controls are then removed from the form,
	/// and the rest stay in DisplayElements.
	/// </summary>
	public override void Terminate()
	{
		base.Terminate();
		TopMost = false;
		foreach (IWyDisplayElement displayElement in DisplayElements)
		{
			displayElement.Stop();
		}
		foreach (IWyDisplayElement displayElement2 in DisplayElements)
		{
			if (displayElement2 is Control control)
			{
				Control control2 = control;
				Controls.Remove(control2);
			}
		}
	}

	public override void AddInputElement(IWyInputElement inputElement)
	{
		base.AddInputElement(inputElement);
		CustomWindowItemListChanged?.Invoke(this, System.EventArgs.Empty);
	}

	public override void RemoveInputElement(IWyInputElement inputElement)
	{
		base.RemoveInputElement(inputElement);
		CustomWindowItemListChanged?.Invoke(this, System.EventArgs.Empty);
	}

	public override string ElementTypeName => Strings.TypeName_CustomWindow;

	/// <summary>
	/// Calls ConnectElements on every item even after one fails. The result is true only when every
	/// item connected, and an empty list gives 0 == 0, which is true. The base ConnectElements is
	/// not called here.
	/// </summary>
	public override bool ConnectElements()
	{
		_customWindowItemIds.Clear();
		foreach (IWyDisplayElement displayElement in DisplayElements)
		{
			if (displayElement.ConnectElements()) _customWindowItemIds.Add(displayElement.ElementId);
		}
		return _customWindowItemIds.Count == DisplayElements.Count;
	}

	public override bool PrepareStart()
	{
		DoubleBuffered = true;
		return true;
	}

	public override bool Start(DateTime startTime)
	{
		// Both flags are set before base.Start is called.
		_omitSamplerCheck = true;
		_omitInputElementsCheck = true;
		if (!base.Start(startTime))
		{
			return false;
		}
		// Layout is suspended while enabled Control items are added and ordered by their ZIndex.
		// Disabled items are not added, but the next loop still calls Start on them.
		SuspendLayout();
		foreach (IWyDisplayElement displayElement in DisplayElements)
		{
			if (displayElement is Control control && displayElement.IsEnabled)
			{
				Controls.Add(control);
				Controls.SetChildIndex(control, displayElement.ZIndex);
			}
		}
		ResumeLayout(performLayout: false);
		bool result = true;
		foreach (IWyDisplayElement displayElement2 in DisplayElements)
		{
			// The &= keeps false once any item fails, yet every remaining item is still started.
			result &= displayElement2.Start(startTime);
		}
		Text = ElementName;
		// The title and client area are set right before the window is shown.
		ClientSize = new Size(WindowSize.Width, WindowSize.Height);
		Show();
		return result;
	}

	public override void Stop()
	{
		foreach (IWyDisplayElement displayElement in DisplayElements)
		{
			displayElement.Stop();
		}
		base.Stop();
	}

	public override void ExecuteCycle(DateTime cycleTime)
	{
		// Rebuilt on each cycle and maps every program sampler to its SmallestCommonCount.
		Dictionary<WySamplerElementBase, int> dictionary = new Dictionary<WySamplerElementBase, int>();
		foreach (WySamplerElementBase samplerElement in base.Program.SamplerElements)
		{
			dictionary.Add(samplerElement, samplerElement.SmallestCommonCount);
		}
		foreach (IWyDisplayElement displayElement in DisplayElements)
		{
			if (displayElement.IsEnabled)
			{
				if (displayElement.SamplerElement != null)
				{
					// An item with a sampler receives a DateTime whose Ticks equal that sampler's
					// count, not a clock time; a count of 500 gives new DateTime(500). Items
					// without a sampler get cycleTime.
					displayElement.ExecuteCycle(new DateTime(dictionary[displayElement.SamplerElement]));
				}
				else
				{
					displayElement.ExecuteCycle(cycleTime);
				}
			}
		}
	}

	public override void SaveToXml(XmlTextWriter xmlTextWriter)
	{
		// The writing order is base attributes, width, height, items, then base child elements,
		// which mirrors what the XML constructor reads.
		xmlTextWriter.WriteStartElement("customWindow");
		SaveXmlAttributes(xmlTextWriter);
		WyConst.WriteXmlAttribute(xmlTextWriter, "width", WindowSize.Width);
		WyConst.WriteXmlAttribute(xmlTextWriter, "height", WindowSize.Height);
		foreach (IWyDisplayElement displayElement in DisplayElements)
		{
			displayElement.SaveToXml(xmlTextWriter);
		}
		SaveXmlElements(xmlTextWriter);
		xmlTextWriter.WriteEndElement();
	}

	public override object Clone()
	{
		// The fresh constructor first sets 640x480, and then the outer Size of this window
		// overwrites it.
		WyCustomWindow wyCustomWindow = new WyCustomWindow(base.Program)
		{
			ElementName = ElementName + Strings.Program_Cloned_Postfix,
			IsEnabled = IsEnabled,
			Size = base.Size
		};
		foreach (IWyDisplayElement displayElement in DisplayElements)
		{
			// The new window is passed to each item's Clone. The return value is not used, and
			// nothing here adds items to the clone's DisplayElements.
			displayElement.Clone(wyCustomWindow);
		}
		return wyCustomWindow;
	}

	/// <summary>
	/// Returns the extent of all items measured from the origin, taking the largest right edge and
	/// the largest bottom edge. For example, an item at (10,20) sized 100x50 and one at (200,0)
	/// sized 40x30 give 240x70. With no items the result is 0x0.
	/// </summary>
	public Size GetTotalItemSize()
	{
		int num = 0;
		int num2 = 0;
		foreach (IWyDisplayElement displayElement in DisplayElements)
		{
			num = Math.Max(num, displayElement.DisplayElementLocation.X + displayElement.DisplayElementSize.Width);
			num2 = Math.Max(num2, displayElement.DisplayElementLocation.Y + displayElement.DisplayElementSize.Height);
		}
		return new Size(num, num2);
	}

	[WyEditable]
	[WyCategory("Category_CustomWindow")]
	[WyDisplayName("CustomWindow_Size_Name")]
	[WyDescription("CustomWindow_Size_Desc")]
	public Size WindowSize
	{
		get
		{
			return ClientSize;
		}
		set
		{
			if (ClientSize != value)
			{
				ClientSize = value;
				EditorWindow.NotifiyProgramChanged(null);
			}
		}
	}

	public void ResizeWindow()
	{
		// Size is read back after being reset to 0x0, so any size the form keeps in its place is
		// added to the item extent.
		base.Size = new Size(0, 0);
		base.Size = Size.Add(base.Size, GetTotalItemSize());
		WyDal.LogInfo("WyCustomWindow", "Resized to " + base.Width + "x" + base.Height);
	}

	public override string Topic => "CustomWindow.htm";

	[WyExecutable]
	[WyDisplayName("CustomWindow_ShowPreview_Method")]
	public void ShowPreview()
	{
		// Does nothing when no editor window is open.
		if (EditorWindow.CurrentEditorWindow != null)
		{
			EditorWindow.CurrentEditorWindow.OpenCustomWindowDock(this);
		}
	}

	ISite IComponent.Site
	{
		// Each read of Site returns a new DesignerVerbSite.
		get { return new DesignerVerbSite(this); }
		set { throw new NotImplementedException(); }
	}

	protected override void Dispose(bool disposing)
	{
		// The designer container is disposed only on an explicit Dispose, not from a finalizer.
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WyCustomWindow));
		SuspendLayout();
		resources.ApplyResources(this, "$this");
		MaximizeBox = false;
		Name = "WyCustomWindow";
		ResumeLayout(false);
	}
}
