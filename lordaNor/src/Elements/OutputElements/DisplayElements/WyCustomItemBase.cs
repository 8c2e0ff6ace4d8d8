/*
 * Defines the shared base for items placed on a display parent and one concrete item, WyImage,
 * that shows a picture. The base class is itself a WinForms control: it loads and saves its
 * attributes as XML, registers itself in the parent's DisplayElements list, and, while a run is
 * active, pulls the latest value for its input element from a sampler on each cycle and passes it
 * to the subclass's SetValue. A subclass can host a child control through HostedControl, whose
 * mouse events are forwarded so that preview dragging and resizing work over the child. Loaded
 * items keep sampler and input ids until ConnectElements resolves them against the program, and
 * that must happen before Start checks the links. WyImage needs no input and draws an ImageHolder
 * that resolves either a built-in resource image or a file path.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using lordaNor.Controls;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.SamplerElements;
using lordaNor.Forms.Editor;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Forms.Editor.Editors;
using lordaNor.Forms.Editor.TypeConverter;
using lordaNor.Properties;
using lordaNor.Resources;
using Calsaria.Support;
using Calsaria.Support.Units;

namespace lordaNor.Elements.OutputElements.DisplayElements
{
    /// <summary>
    /// Abstract display item. Subclasses say through UsesInputElement and UsesSize whether they
    /// read a sampled input and whether their size is editable, and those flags decide which
    /// attributes are loaded, saved and applied.
    /// </summary>
    [TypeConverter(typeof(WyPropertySorter))]
    internal abstract class WyCustomItemBase : Control, IWyDisplayElement, IWyOutputElement, IWyDynamElement, IWyHelpProvider, ICloneable, IWyInputElementContainer, IwySingleInputElementContainer, IComponent, IDisposable
    {
        #region Xml Constants

        /// <summary>
        /// Attribute names shared by the XML loading constructor and SaveXmlAttributes, so a key
        /// changed here changes both reading and writing of project files.
        /// </summary>
        private const string XmlAttributeId = "id";
        private const string XmlAttributeName = "name";
        private const string XmlAttributeEnabled = "enabled";
        private const string XmlAttributeSampler = "sampler";
        private const string XmlAttributeInputElement = "inputElement";
        private const string XmlAttributeX = "x";
        private const string XmlAttributeY = "y";
        private const string XmlAttributeH = "height";
        private const string XmlAttributeW = "width";
        private const string XmlAttributeZIndex = "zIndex";

        /// <summary>
        /// Defaults are kept as strings so they can be fed to the same Parse calls as missing XML
        /// attributes. The Y default is not a constant but the DefaultPositionY property.
        /// </summary>
        private const string DefaultEnabled = "true";
        private const string DefaultSamplerId = "-1";
        private const string DefaultInputElementId = "-1";
        private const string DefaultPositionX = "0";
        private const string DefaultSizeW = "200";
        private const string DefaultSizeH = "50";

        #endregion

        private bool _isEnabled;
        private WyCustomWindowItemControl _previewParent;
        /// <summary>
        /// Ids read from XML, kept only until ConnectElements looks up the real objects; -1 means
        /// none was stored or the item uses no input.
        /// </summary>
        private readonly long _samplerElementId = -1L;
        private readonly long _inputElementId = -1L;

        #region Constructors

        private WyCustomItemBase()
        {
            // Double buffering reduces flicker when the item is redrawn during drags and value
            // updates.
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// Creates a new WyCustomItemBase object.
        /// </summary>
        /// <param name="customWindow">The parent CustomWindow of this item.</param>
        public WyCustomItemBase(IWyDisplayElementParent customWindow)
            : this()
        {
            // Program must be taken from the parent before ElementId and DefaultPositionY are
            // used, as both depend on it or on the parent.
            this.DisplayElementParent = customWindow;
            this.Program = this.DisplayElementParent.Program;

            // A new item takes its id from the program's ElementId property instead of choosing
            // one itself.
            this.ElementId = this.Program.ElementId;
            this.ElementName = "";
            this.IsEnabled = bool.Parse(DefaultEnabled);
            // The Y default is the height of the parent's current GetTotalItemSize, read before
            // this item is appended on the last line.
            this.DisplayElementLocation = new Point(int.Parse(DefaultPositionX), int.Parse(DefaultPositionY));

            if (this.UsesSize)
            {
                // Items that ignore size keep the control's own default size, since the setter
                // would discard the value anyway.
                this.DisplayElementSize = new Size(int.Parse(DefaultSizeW), int.Parse(DefaultSizeH));
            }

            // Appending registers the item in its parent; its position in DisplayElements is what
            // ZOrderMoveUp and ZOrderMoveDown change.
            this.DisplayElementParent.DisplayElements.AddLast(this);
        }

        /// <summary>
        /// Creates an exact copy of the given WyCustomItemBase object.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="original"></param>
        public WyCustomItemBase(IWyDisplayElementParent parent, WyCustomItemBase original)
            : this()
        {
            this.DisplayElementParent = parent;
            this.Program = original.Program;

            // A copy receives a fresh id from the program, not the original's id, so the two stay
            // distinguishable.
            this.ElementId = this.Program.ElementId;
            this.ElementName = original.ElementName;
            this.IsEnabled = original.IsEnabled;
            this.DisplayElementLocation = original.DisplayElementLocation;
            // For subclasses with UsesSize false this assignment is ignored by the
            // DisplayElementSize setter.
            this.DisplayElementSize = original.DisplayElementSize;
            this.ZIndex = original.ZIndex;
            // The copy points at the same sampler and input objects as the original rather than at
            // duplicates.
            this.SamplerElement = original.SamplerElement;
            this.InputElement = original.InputElement;

            this.DisplayElementParent.DisplayElements.AddLast(this);
        }
        /// <summary>
        /// Loads a CustomWindowItem from a specific xml node.
        /// </summary>
        /// <param name="customWindow">The parent of this CustomWindowItemBase.</param>
        /// <param name="cwiNode">The CustomWindowItem representing xml node.</param>
        /// <param name="dypVersion">The version of the project that was read</param>
        public WyCustomItemBase(IWyDisplayElementParent customWindow, XmlNode cwiNode, DynamProjectFileVersion dypVersion)
            : this()
        {
            this.DisplayElementParent = customWindow;
            this.Program = this.DisplayElementParent.Program;

            // The id attribute is required: a missing attribute makes the indexer return null and
            // Value throw, and a non-numeric value makes long.Parse throw.
            ElementId = long.Parse(cwiNode.Attributes[XmlAttributeId].Value);
            // The loaded id is written back to the program's ElementId property, the same property
            // the other constructors read to obtain an id.
            this.Program.ElementId = ElementId;
            ElementName = WyConst.GetXmlAttribute(cwiNode, XmlAttributeName) ?? "Name missing";
            // A missing zIndex loads as -1.
            ZIndex = int.Parse(WyConst.GetXmlAttribute(cwiNode, XmlAttributeZIndex) ?? "-1");

            IsEnabled = bool.Parse(WyConst.GetXmlAttribute(cwiNode, XmlAttributeEnabled) ?? DefaultEnabled);

            // Only items that use an input store sampler and input ids; for others both fields
            // stay -1 and ConnectElements skips lookup.
            if (this.UsesInputElement)
            {
                this._samplerElementId = long.Parse(WyConst.GetXmlAttribute(cwiNode, XmlAttributeSampler) ?? DefaultSamplerId);
                this._inputElementId = long.Parse(WyConst.GetXmlAttribute(cwiNode, XmlAttributeInputElement) ?? DefaultInputElementId);
            }

            // Missing coordinates default to X 0 and, for Y, the parent's current total item
            // height, so an item without position is placed at that height.
            DisplayElementLocation = new Point(int.Parse(WyConst.GetXmlAttribute(cwiNode, XmlAttributeX) ?? DefaultPositionX),
                                               int.Parse(WyConst.GetXmlAttribute(cwiNode, XmlAttributeY) ?? this.DefaultPositionY));

            if (this.UsesSize)
            {
                DisplayElementSize = new Size(int.Parse(WyConst.GetXmlAttribute(cwiNode, XmlAttributeW) ?? DefaultSizeW),
                                              int.Parse(WyConst.GetXmlAttribute(cwiNode, XmlAttributeH) ?? DefaultSizeH));
            }
        }

        /// <summary>
        /// Computed on every read; used by the default and loading constructors as the fallback Y
        /// value.
        /// </summary>
        private string DefaultPositionY
        {
            get
            {
                return this.DisplayElementParent.GetTotalItemSize().Height.ToString();
            }
        }

        #endregion

        #region Host

        /// <summary>
        /// The hosted control is the first child control, or null when there is none.
        /// </summary>
        protected Control HostedControl
        {
            get
            {
                return this.Controls.Count > 0 ? this.Controls[0] : null;
            }
            set
            {
                // Setting replaces every existing child, then docks the new one to fill the item
                // and subscribes its mouse events.
                this.Controls.Clear();
                if (value != null)
                {
                    this.Controls.Add(value);
                    value.Dock = DockStyle.Fill;
                    this.SetupHostedControlEvents();
                }
            }
        }

        /// <summary>
        /// Forwards the hosted child's mouse events to this control's own handlers, so drag, resize
        /// and focus logic run even though the child covers the whole surface. The event args are
        /// passed on unchanged, so positions stay in the child's coordinates.
        /// </summary>
        private void SetupHostedControlEvents()
        {
            if (this.HostedControl == null)
                return;
            this.HostedControl.MouseDown += this.HostedControl_MouseDown;
            this.HostedControl.MouseUp += this.HostedControl_MouseUp;
            this.HostedControl.MouseMove += this.HostedControl_MouseMove;
            this.HostedControl.MouseEnter += this.HostedControl_MouseEnter;
            this.HostedControl.MouseHover += this.HostedControl_MouseHover;
            this.HostedControl.MouseLeave += this.HostedControl_MouseLeave;
        }

        private void HostedControl_MouseDown(object sender, MouseEventArgs e)
        {
            this.OnMouseDown(e);
        }

        private void HostedControl_MouseUp(object sender, MouseEventArgs e)
        {
            this.OnMouseUp(e);
        }

        private void HostedControl_MouseMove(object sender, MouseEventArgs e)
        {
            this.OnMouseMove(e);
        }

        private void HostedControl_MouseEnter(object sender, EventArgs e)
        {
            this.OnMouseEnter(e);
        }

        private void HostedControl_MouseHover(object sender, EventArgs e)
        {
            this.OnMouseHover(e);
        }

        private void HostedControl_MouseLeave(object sender, EventArgs e)
        {
            this.OnMouseLeave(e);
        }

        #endregion

        /// <summary>
        /// Gets the parent CustromWindow of this item;
        /// </summary>
        public IWyDisplayElementParent DisplayElementParent { get; private set; }

        /// <summary>
        /// Gets or sets the position of this display element
        /// </summary>
        [WyEditable(true)]
        [WyCategory("Category_CustomWindowItem")]
        [WyDisplayName("CustomWindowItem_Position_Name")]
        [WyDescription("CustomWindowItem_Position_Desc")]
        public Point DisplayElementLocation
        {
            // Thin wrappers over Control.Location and Control.Size so the editor attributes can be
            // attached to them.
            get
            {
                return base.Location;
            }
            set
            {
                base.Location = value;
            }
        }
        /// <summary>
        /// Gets or sets the size of this display element.
        /// </summary>
        [WyEditable(true)]
        [WyCategory("Category_CustomWindowItem")]
        [WyDisplayName("CustomWindowItem_Size_Name")]
        [WyDescription("CustomWindowItem_Size_Desc")]
        public virtual Size DisplayElementSize
        {
            get
            {
                return base.Size;
            }
            set
            {
                // When UsesSize is false any assigned size is silently dropped.
                if (this.UsesSize)
                {
                    base.Size = value;
                }
            }
        }

        protected abstract bool UsesInputElement { get; }
        protected abstract bool UsesSize { get; }

        public abstract string ElementTypeName { get; }
        public abstract bool DependsOn(IWyDynamElement dynamElement);
        public abstract void SaveToXml(XmlTextWriter xmlTextWriter);
        public abstract string Topic { get; }

        /// <summary>
        /// Gets or sets the zIndex of this display element.
        /// </summary>
        [WyEditable(true)]
        [WyCategory("Category_OutputElement")]
        [WyDisplayName("CustomWindowItem_zIndex_Name")]
        [WyDescription("CustomWindowItem_zIndex_Desc")]
        public virtual int ZIndex { get; set; }

        private Rectangle ItemRect
        {
            get
            {
                return new Rectangle(this.DisplayElementLocation, this.DisplayElementSize);
            }
        }

        /// <summary>
        /// True between StartPreview and ClosePreview; the mouse handlers only drag, resize and
        /// reorder while it is set.
        /// </summary>
        public bool IsPreview { get; protected set; }

        /// <summary>
        /// Gets a string version of this item
        /// </summary>
        public string AsString
        {
            get
            {
                return this.ToString();
            }
        }

        /// <summary>
        /// Resets margin and padding to zero; called by StartPreview and Start and overridable for
        /// subclass-specific resets.
        /// </summary>
        public virtual void ReInitialise()
        {
            this.Margin = new Padding(0);
            this.Padding = new Padding(0);
        }

        /// <summary>
        /// Drag state. _lastMousePosition skips repeat moves to the same point, _initialOffset is
        /// where inside the item the press happened, and _startWindowPosition is non-null only
        /// while a left-button drag started in preview is active.
        /// </summary>
        private Point _lastMousePosition = Point.Empty;
        private Size _initialOffset = Size.Empty;
        /// <summary>
        /// Grid step in pixels used by SnapToGrid when Shift is held.
        /// </summary>
        private const int MouseDragGrid = 8;
        private Point? _startWindowPosition;

        /// <summary>
        /// Puts the item into preview mode inside an editor control. A fixed sample angle is passed
        /// to SetValue so value-driven items show something, and ClosePreview resets it to 0.
        /// </summary>
        public void StartPreview(WyCustomWindowItemControl parentControl)
        {
            this.IsPreview = true;
            this.ReInitialise();
            this.SetValue(Angle.Parse("5.5°"));
            this._previewParent = parentControl;
            this._previewParent.Controls.Add(this);
            // ZIndex becomes the child index within the preview control; a value outside the valid
            // range goes to the Controls collection as is.
            this._previewParent.Controls.SetChildIndex(this, this.ZIndex);
        }

        /// <summary>
        /// Reverses StartPreview; it can be called when no preview is open, as it only detaches
        /// when a preview parent is set.
        /// </summary>
        public void ClosePreview()
        {
            this.IsPreview = false;
            this.SetValue(0.0);
            if (this._previewParent != null)
            {
                this._previewParent.Controls.Remove(this);
                this._previewParent = null;
            }
        }

        public abstract void SetValue(Double value);
        public abstract void Print(System.Drawing.Graphics g, RectangleF drawableArea);

        /// <summary>
        /// Printing uses half the on-screen coordinates. X / 2 is integer division before
        /// conversion, so X 101 prints at 50, not 50.5.
        /// </summary>
        public PointF PrintLocation
        {
            get
            {
                return new PointF(this.DisplayElementLocation.X / 2, this.DisplayElementLocation.Y / 2);
            }
        }

        /// <summary>
        /// Size halved with the same integer division, so width 201 prints as 100.
        /// </summary>
        public SizeF PrintSize
        {
            get
            {
                return new SizeF(this.DisplayElementSize.Width / 2, this.DisplayElementSize.Height / 2);
            }
        }

        #region IWyOutputElement

        #region Properties

        /// <summary>
        /// Gets or sets whether this element is enabled.
        /// </summary>
        [WyEditable(true)]
        [WyCategory("Category_OutputElement")]
        [WyDisplayName("OutputElement_IsEnabled_Name")]
        [WyDescription("OutputElement_IsEnabled_Desc")]
        [TypeConverter(typeof(WyEnabledDisabledEditor.TypeConverter))]
        [Editor(typeof(WyEnabledDisabledEditor), typeof(System.Drawing.Design.UITypeEditor))]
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

        /// <summary>
        /// The <see cref="WySamplerElementBase"/> that is used to get the Values.
        /// </summary>
        private WySamplerElementBase _samplerElement;
        /// <summary>
        /// Sampler used by ExecuteCycle and checked by Start; for loaded items it is filled in by
        /// ConnectElements from the stored id.
        /// </summary>
        [WyEditable(true)]
        [WyCategory("Category_OutputElement")]
        [WyDisplayName("OutputElement_Sampler_Name")]
        [WyDescription("OutputElement_Sampler_Desc")]
        public virtual WySamplerElementBase SamplerElement
        {
            get { return this._samplerElement; }
            set
            {
                this._samplerElement = value;
            }
        }

        public void Terminate()
        {
        }

        private IWyInputElement _inputElement = null;

        #endregion

        /// <summary>
        /// Auto-property with no logic in this class.
        /// </summary>
        public string AssignedResource { get; set; }

        #region Event handlers

        /// <summary>
        /// The time this WyCustomItemBase was started.
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                return this.Program.StartTime;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Specifies the WyProgram object this item belongs to.
        /// </summary>
        public WyProgram Program { get; private set; }

        /// <summary>
        /// Specifies the unique ElementId of this WyCustomItemBase.
        /// </summary>
        public long ElementId { get; private set; }

        /// <summary>
        /// A user defined name that describes this WyCustomItemBase.
        /// </summary>
        [WyEditable(true)]
        [WyPropertyOrder(10)]
        [WyCategory("Category_General")]
        [WyDisplayName("Common_ElementName_Name")]
        [WyDescription("Common_ElementName_Desc")]
        public string ElementName { get; set; }

        #endregion

        #region Methods

        public virtual void UpgradeFromDypVersion(XmlNode xmlNode, DynamProjectFileVersion dypVersion)
        {
        }

        /// <summary>
        /// Looks up the SamplerElement and InputElement stored by id and connects to them.
        /// </summary>
        /// <returns>true if successfully connected, otherwise false.</returns>
        public bool ConnectElements()
        {
            if (this.UsesInputElement)
            {
                this.SamplerElement = this.Program.GetSamplerElementById(this._samplerElementId);
                this.InputElement = this.Program.GetInputElementById(this._inputElementId);

                // Both lookups have to succeed; if either id is -1 or unknown the method returns
                // false, with the other property still set if it was found.
                return this.SamplerElement != null && this.InputElement != null;
            }
            else
                return true;
        }
        /// <summary>
        /// Prepares this element for starting.
        /// </summary>
        /// <returns>Always true.</returns>
        public bool PrepareStart()
        {
            // Re-applies double buffering before a run; the result is always true.
            this.DoubleBuffered = true;
            return true;
        }
        /// <summary>
        /// Starts this element.
        /// </summary>
        /// <returns>true if startup was successfull, otherwise false.</returns>
        public virtual bool Start(DateTime startTime)
        {
            // A disabled item reports a successful start without checking its links, and it is not
            // reset to 0.
            if (!this.IsEnabled)
            {
                return true;
            }

            if (this.UsesInputElement)
            {
                // The checks run in order: missing sampler, missing input, then input not sampled
                // by that sampler. The first failure returns whatever the matching WyConst message
                // method returns.
                if (this.SamplerElement == null)
                {
                    return WyConst.ShowSamplerMissingMessage(this);
                }
                if (this.InputElement == null)
                {
                    return WyConst.ShowInputElementMissingMessage(this);
                }
                if (!this.SamplerElement.InputElements.Contains(this.InputElement))
                {
                    return WyConst.ShowInputElementNotSampledMessage(this, this.InputElement);
                }
            }

            // After the checks pass, margins are reset and the displayed value starts at 0.
            this.ReInitialise();
            SetValue(0.0);
            return true;
        }

        public virtual void Stop()
        {
        }

        /// <summary>
        /// Called once per run cycle. It only acts for enabled items that use an input, taking the
        /// sampler's last value for this item's input and showing it.
        /// </summary>
        public void ExecuteCycle(DateTime cycleTime)
        {
            if (this.IsEnabled && this.UsesInputElement)
            {
                try
                {
                    WyAngleData data = this.SamplerElement.GetLastValue(this.InputElement);
                    this.SetValue(data.Value);
                }
                catch (NullReferenceException e)
                {
                    WyBus.WyDal.LogError("WyCustomItemBase", e.ToString());
                }
            }
        }

        /// <summary>
        /// Writes this element's Xml attributes into the passed XmlTextWriter.
        /// </summary>
        /// <param name="xmlTextWriter">The XmlTextWriter to save into.</param>
        protected void SaveXmlAttributes(XmlTextWriter xmlTextWriter)
        {
            // Writes the same attribute names the loading constructor reads. It must be called
            // after the caller's WriteStartElement and before any child content, as
            // WyImage.SaveToXml does.
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeId, this.ElementId);
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeName, this.ElementName);
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeEnabled, this.IsEnabled);
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeZIndex, this.ZIndex);

            if (this.UsesInputElement)
            {
                // Unlinked sampler or input is written as -1, which loads back as no link.
                WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeSampler, this.SamplerElement != null ? this.SamplerElement.ElementId : -1);
                WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeInputElement, this.InputElement != null ? this.InputElement.ElementId : -1);
            }

            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeX, this.DisplayElementLocation.X);
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeY, this.DisplayElementLocation.Y);

            // Size is saved only for items that use it, matching the conditional read when
            // loading.
            if (this.UsesSize)
            {
                WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeH, this.DisplayElementSize.Height);
                WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttributeW, this.DisplayElementSize.Width);
            }
        }

        public virtual void UpdateReadOnlyProperties()
        {
        }

        /// <summary>
        /// Gets a value that determines wheter this WyCustomItemBase has or depends on a InputElement.
        /// </summary>
        /// <returns></returns>
        public bool HasInputElements()
        {
            // Items marked IWyNoInput count as having their input, so they always report true.
            if (this is IWyNoInput)
                return true;

            return this.InputElement != null;
        }

        /// <summary>
        /// Adds the specified InputElement to this WyCustomItemBase.
        /// </summary>
        /// <param name="inputElement">The InputElement to add.</param>
        public void AddInputElement(IWyInputElement inputElement)
        {
            this._inputElement = inputElement;
        }

        /// <summary>
        /// removes the specified InputElement from the WyCustomItemBase.
        /// </summary>
        /// <param name="inputElement">The InputElement to remove.</param>
        public void RemoveInputElement(IWyInputElement inputElement)
        {
            // Only a reference to the current element clears it; any other element leaves the link
            // unchanged.
            if (object.ReferenceEquals(inputElement, this._inputElement))
            {
                this._inputElement = null;
            }
        }

        /// <summary>
        /// Gets a value that determines wheter the specified InputElement is in this WyCustomItemBase.
        /// </summary>
        /// <param name="inputElement">The InputElement to check.</param>
        public bool ContainsInputElement(IWyInputElement inputElement)
        {
            return object.ReferenceEquals(inputElement, this._inputElement);
        }
        /// <summary>
        /// The <see cref="IWyInputElement"/> whose values are displayed.
        /// </summary>
        [WyEditable(true)]
        [WyPropertyOrder(20)]
        [WyCategory("Category_OutputElement")]
        [WyDisplayName("Common_InputElement_Name")]
        [WyDescription("Common_InputElement_Desc")]
        [ListType(ListType.InputElementsFromSampler)]
        [Editor(typeof(WyDynamItemEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(WyDynamItemEditorTypeConverter))]
        public virtual IWyInputElement InputElement
        {
            get
            {
                return _inputElement;
            }
            set
            {
                _inputElement = value;
            }
        }

        #endregion

        #endregion

        #region IWyOutputElement Member

        [WyExecutable]
        [WyDisplayName("CustomWindow_ShowPreview_Method")]
        public void ShowPreview()
        {
            WyCustomWindow wyCustomWindow = this.DisplayElementParent as WyCustomWindow;
            if (wyCustomWindow != null)
            {
                wyCustomWindow.ShowPreview();
            }
        }

        #endregion

        #region User drag support
        /// <summary>
        /// A left press in preview starts a drag, recording the current location and the press
        /// point inside the item. Other buttons, or presses outside preview, leave the drag state
        /// unchanged.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (!this.IsPreview || e.Button != MouseButtons.Left)
                return;
            _startWindowPosition = this.DisplayElementLocation;
            _initialOffset = new Size(e.Location);
        }

        /// <summary>
        /// Holding Shift rounds each coordinate toward zero to a multiple of MouseDragGrid. For
        /// example, (37, 18) becomes (32, 16) and -5 becomes 0, because integer division truncates
        /// toward zero.
        /// </summary>
        private Point SnapToGrid(Point location)
        {
            if ((Control.ModifierKeys & Keys.Shift) != 0)
                return new Point(location.X / MouseDragGrid * MouseDragGrid, location.Y / MouseDragGrid * MouseDragGrid);
            return location;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // The press position plus the item's location gives the cursor in the parent's
            // coordinates, which stays meaningful while the item itself moves.
            Point curPosition = Point.Add(e.Location, new Size(Location));

            if (this.IsPreview && e.Button == MouseButtons.Left && _startWindowPosition != null && curPosition != _lastMousePosition)
            {
                // Holding Control resizes instead of moving. The new size is the cursor minus the
                // item's top-left corner, snapped if Shift is also held, and it is applied only if
                // both sides are positive. The scaled event is raised even when the size was
                // rejected.
                if ((ModifierKeys & Keys.Control) != 0)
                {
                    var newSize = new Size(this.SnapToGrid(Point.Subtract(curPosition, new Size(DisplayElementLocation))));
                    if (newSize.Height > 0 && newSize.Width > 0)
                        DisplayElementSize = newSize;
                    _previewParent.RaiseElementScaledEvent(this);
                }
                else
                {
                    // Subtracting the press offset keeps the grabbed point under the cursor. With
                    // the item at (100, 50) and a press at (10, 5), moving the cursor to parent
                    // point (130, 55) places the item at (120, 50).
                    this.DisplayElementLocation = SnapToGrid(Point.Subtract(curPosition, _initialOffset));
                    this._previewParent.RaiseElementMovedEvent(this);
                }
                _lastMousePosition = curPosition;
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (IsPreview)
            {
                // Any button release in preview ends the drag and pulls negative coordinates back
                // to 0, so (-12, 40) becomes (0, 40). The parent is then told the item is
                // selected.
                _startWindowPosition = null;
                this.DisplayElementLocation = new Point(Math.Max(0, Location.X), Math.Max(0, Location.Y));
                Location = this.DisplayElementLocation;
                this._previewParent.RaiseElementSelectedEvent(this);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // WinForms sends mouse wheel messages to the focused control, so taking focus on hover
            // lets OnMouseWheel reorder this item.
            if (IsPreview && !Focused)
            {
                Focus();
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (this.IsPreview)
            {
                // Scrolling up moves the item one place later in DisplayElements and scrolling
                // down one place earlier; a zero delta does neither. The preview reloads its items
                // in every case.
                if (e.Delta > 0)
                {
                    this.ZOrderMoveUp();
                }
                if (e.Delta < 0)
                {
                    this.ZOrderMoveDown();
                }
                this._previewParent.ReloadCustomItems();
            }
        }

        /// <summary>
        /// Swaps the item with its successor in DisplayElements and marks the project changed. When
        /// the item is already last nothing changes. The item must be in the list, since its node
        /// from Find is dereferenced.
        /// </summary>
        protected void ZOrderMoveUp()
        {
            var nextItem = this.DisplayElementParent.DisplayElements.Find(this).Next;
            if (nextItem != null)
            {
                this.DisplayElementParent.DisplayElements.Remove(this);
                this.DisplayElementParent.DisplayElements.AddAfter(nextItem, this);
                this.Program.Project.SetProjectChanged();
            }
        }

        /// <summary>
        /// Mirror of ZOrderMoveUp: it swaps with the predecessor and does nothing when the item is
        /// already first.
        /// </summary>
        protected void ZOrderMoveDown()
        {
            var prevItem = this.DisplayElementParent.DisplayElements.Find(this).Previous;
            if (prevItem != null)
            {
                this.DisplayElementParent.DisplayElements.Remove(this);
                this.DisplayElementParent.DisplayElements.AddBefore(prevItem, this);
                this.Program.Project.SetProjectChanged();
            }
        }
        #endregion

        #region IComponent Members

        ISite IComponent.Site
        {
            // Each read builds a new DesignerVerbSite around this item; assigned sites are
            // ignored.
            get
            {
                return new DesignerVerbSite(this);
            }
            set
            {
            }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Clones into the same parent; the abstract overload lets each subclass build its own
            // copy, which the copy constructor appends to that parent's list.
            return this.Clone(this.DisplayElementParent);
        }

        public abstract IWyDisplayElement Clone(IWyDisplayElementParent parent);

        #endregion

        #region Control members

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Keeps the hosted child the same size as the item, alongside its Fill docking.
            if (this.HostedControl != null)
            {
                this.HostedControl.Size = this.Size;
            }
        }

        public override string ToString()
        {
            // The item's display text is its ElementName, which AsString also returns.
            return this.ElementName;
        }

        #endregion
    }

    /// <summary>
    /// Display item that shows a stretched picture and takes no input. It marks itself IWyNoInput,
    /// so HasInputElements is true, and UsesInputElement is false, so no sampler or input ids are
    /// loaded or saved.
    /// </summary>
    internal class WyImage : WyCustomItemBase, IWyNoInput
    {
        #region Xml constants

        private const string XmlNodeImage = "image";
        private const string XmlAttrImageFilePath = "imageFilePath";

        private const string DefaultImageFilePath = "[DefaultImage]";

        #endregion

        /// <summary>
        /// Each WyImage starts with its own empty holder; the constructors set its path before
        /// showing it.
        /// </summary>
        private WyImage.ImageHolder _image = new ImageHolder();
        private PictureBox HostedPictureBox
        {
            get
            {
                return this.HostedControl as PictureBox;
            }
        }

        /// <summary>
        /// The setter pushes the holder's current image into the PictureBox, so it must not run
        /// before InitialiseHostedControl, as HostedPictureBox would be null then.
        /// </summary>
        [WyEditable(true)]
        [WyPropertyOrder(100)]
        public ImageHolder Image
        {
            get
            {
                return this._image;
            }
            set
            {
                _image = value;
                this.HostedPictureBox.Image = _image.Image;
            }
        }


        /// <summary>
        /// These auto-properties replace the base storage, so values here are independent of the
        /// base _inputElement field used by AddInputElement and ContainsInputElement, and they are
        /// hidden from the editor.
        /// </summary>
        [WyEditable(false)]
        public override WySamplerElementBase SamplerElement
        {
            get;
            set;
        }
        [WyEditable(false)]
        public override IWyInputElement InputElement
        {
            get;
            set;
        }


        public WyImage(IWyDisplayElementParent itemParent)
            : base(itemParent)
        {
            // The control is created first so that the Image self-assignment below has a
            // PictureBox to update. A new image defaults to the first built-in image.
            this.InitialiseHostedControl();
            this.Image.Path = ImageHolder.InternalImages[0].Path;
            // Assigning the holder to itself copies the image loaded by the Path setter into the
            // PictureBox.
            this.Image = this.Image;

        }

        public WyImage(IWyDisplayElementParent parent, WyImage original)
            : base(parent, original)
        {
            this.InitialiseHostedControl();
            // The copy builds its own holder from the original's path rather than sharing the
            // holder.
            this.Image.Path = original.Image.Path;
            this.Image = this.Image;
        }

        protected WyImage(IWyDisplayElementParent itemParent, XmlNode imageNode, DynamProjectFileVersion dypVersion)
            : base(itemParent, imageNode, dypVersion)
        {
            this.InitialiseHostedControl();
            // A missing attribute falls back to the first built-in image's path.
            string path = WyConst.GetXmlAttribute(imageNode, XmlAttrImageFilePath, ImageHolder.InternalImages[0].Path);
            if (!System.IO.File.Exists(path))
            {
                // If the stored file no longer exists, the same file name is tried next to the
                // project file. For example, a stored path ending in \old\logo.png with the
                // project in D:\proj would try D:\proj\logo.png. When neither exists the stored
                // path is kept, which still works for built-in image names.
                string otherPath = System.IO.Path.GetDirectoryName(Program.Project.FilePath) + "\\" + System.IO.Path.GetFileName(path);
                if (System.IO.File.Exists(otherPath))
                {
                    path = otherPath;
                }
            }
            this.Image.Path = path;
            this.Image = this.Image;
        }

        private void InitialiseHostedControl()
        {
            // The PictureBox stretches the image to the item's full size, so resizing in preview
            // scales the picture.
            HostedControl = new PictureBox();
            HostedControl.Dock = DockStyle.Fill;
            this.HostedPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (this.HostedControl != null)
            {
                this.HostedControl.Size = this.Size;
            }
        }

        public static IWyDisplayElement LoadFromXml(IWyDisplayElementParent itemParent, XmlNode outputElementsNode, DynamProjectFileVersion dypVersion)
        {
            // Only nodes named "image" become a WyImage; for any other node null is returned so
            // the caller can tell it was not an image.
            if (outputElementsNode.Name.Equals(XmlNodeImage))
            {
                return new WyImage(itemParent, outputElementsNode, dypVersion);
            }
            else return null;
        }

        public override string ElementTypeName
        {
            get
            {
                return Strings.TypeName_Image;
            }
        }

        protected override bool UsesInputElement
        {
            get
            {
                return false;
            }
        }

        protected override bool UsesSize
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// An image depends on nothing but itself.
        /// </summary>
        public override bool DependsOn(IWyDynamElement dynamElement)
        {
            return this == dynamElement;
        }

        /// <summary>
        /// Images ignore sampled values, so StartPreview, Start and ExecuteCycle have no effect on
        /// what is shown.
        /// </summary>
        public override void SetValue(double value)
        {
        }

        public override IWyDisplayElement Clone(IWyDisplayElementParent parent)
        {
            return new WyImage(parent, this);
        }

        /// <summary>
        /// Draws at half the on-screen position and size, matching the PrintLocation and PrintSize
        /// scaling.
        /// </summary>
        public override void Print(System.Drawing.Graphics g, RectangleF drawableArea)
        {
            g.DrawImage(this.Image.Image, new RectangleF(this.PrintLocation, this.PrintSize));
        }

        public override void SaveToXml(XmlTextWriter xmlTextWriter)
        {
            // Writes an image element holding the shared base attributes plus the image path,
            // which the loading constructor reads back.
            xmlTextWriter.WriteStartElement(XmlNodeImage);
            this.SaveXmlAttributes(xmlTextWriter);
            WyConst.WriteXmlAttribute(xmlTextWriter, XmlAttrImageFilePath,
                                                      this.Image.Path);
            xmlTextWriter.WriteEndElement();
        }

        public override string Topic { get { return ""; } }

        /// <summary>
        /// Holds an image path and the image it resolves to. The path is either the name of a
        /// built-in image or a file path.
        /// </summary>
        [Editor(typeof(WyImageHolderEditor), typeof(System.Drawing.Design.UITypeEditor))]
        internal class ImageHolder
        {
            /// <summary>
            /// Built-in images from embedded resources, keyed by the names the Path setter compares
            /// against; entry 0 is the default for new and pathless images.
            /// </summary>
            public readonly static InternalImage[] InternalImages = new InternalImage[]
            {
                new InternalImage("[company]", Properties.Resources.iconCompany),
                new InternalImage("[object]", Properties.Resources.iconObject),
                new InternalImage("[drawing]", Properties.Resources.iconDrawing),
                new InternalImage("[date]", Properties.Resources.iconDate),
                new InternalImage("[temperature]", Properties.Resources.iconTemperature),
                new InternalImage("[note]", Properties.Resources.iconNote),
                new InternalImage("[reportLogo]", Properties.Resources.reportLogo),
                new InternalImage("[torlerenShip]", Properties.Resources.imageTorlerenOverview),
            };
            private string _path;

            public virtual string Path
            {
                get
                {
                    return _path;
                }
                set
                {
                    // Setting the current path again does nothing, so no reload or event happens.
                    // A new path is first matched against the built-in names without regard to
                    // case, and only if none matches is it loaded from disk.
                    if (_path == null || !_path.Equals(value))
                    {
                        _path = value;
                        foreach (var image in InternalImages)
                        {
                            if (_path.Equals(image.Path, StringComparison.InvariantCultureIgnoreCase))
                            {
                                _image = image.Image;
                                this.RaiseImageChangedEvent();
                                return;
                            }
                        }
                        // Image.FromFile throws for a missing or unreadable file, so a bad path
                        // fails here and the path already assigned above stays set.
                        _image = System.Drawing.Image.FromFile(_path);
                        RaiseImageChangedEvent();
                    }
                }
            }

            private System.Drawing.Image _image;
            public virtual System.Drawing.Image Image
            {
                get
                {
                    return _image;
                }
            }

            public event EventHandler ImageChanged = delegate { };
            public void RaiseImageChangedEvent()
            {
                if (this.ImageChanged != null)
                {
                    this.ImageChanged(this, EventArgs.Empty);
                }
            }

            public override bool Equals(object obj)
            {
                try
                {
                    // Holders are equal when their paths are equal, with case mattering here. A
                    // null argument or a non-ImageHolder makes the cast yield null and the call
                    // throw, which the catch turns into false.
                    return Path.Equals((obj as ImageHolder).Path);
                }
                catch
                {
                    return false;
                }
            }

            public override int GetHashCode()
            {
                return Path.GetHashCode();
            }

            public override string ToString()
            {
                return Path;
            }
        }
        /// <summary>
        /// Fixed built-in entry whose path and image are set once in the constructor. Its Path
        /// setter does nothing, so later assignments cannot change the name or trigger a file load.
        /// </summary>
        internal class InternalImage : ImageHolder
        {
            private string _path;

            public override string Path
            {
                get
                {
                    return _path;
                }
                set
                {
                }
            }

            private System.Drawing.Image _image;
            public override System.Drawing.Image Image
            {
                get
                {
                    return _image;
                }
            }


            public InternalImage(string path, System.Drawing.Image image)
            {
                _path = path;
                _image = image;
            }

        }

    }
}
