/*
 * Abstract text box that edits one quantity held in a Unit object supplied by the subclass through
 * GetUnitInstance. Typed text stays unparsed, tracked by _textChanged, until Return, loss of focus
 * or ParseText commits it. Committing parses the text into the unit, clamps it to
 * MinimumValue..MaximumValue, rewrites the text in the unit's format and raises ValueChanged.
 * Up/Down, PageUp/PageDown and the mouse wheel step the unit instead, with the same clamp, rewrite
 * and event. Setting Value or BaseUnitValue from code also clamps and rewrites the text, but
 * raises no ValueChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Calsaria.Support.Units;

namespace Calsaria.Support.Controls
{
    public abstract class UnitTextBox : TextBox
    {
        protected const string UnitTextBoxCategory = "Unit Text Box";
        /// <summary>
        /// True while the text holds user edits not yet parsed into _unit. Setting Text turns it on
        /// through OnTextChanged, so every place that rewrites the text from the unit clears it
        /// afterwards, not before.
        /// </summary>
        private bool _textChanged;

        [Browsable(false)]
        public abstract Enum UnitType { get; set; }

        protected Unit _unit;
        public abstract Unit GetUnitInstance();

        [Browsable(false)]
        public Unit Unit
        { get { return _unit; } set { _unit = value; } }

        [Browsable(false)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        [Browsable(true)]
        [Category(UnitTextBoxCategory)]
        public string Value
        {
            get
            {
                return _unit.ToString();
            }
            set
            {
                // The parse result is not checked here; whatever value the unit holds afterwards
                // is clamped and shown.
                _unit.TryParse(value);

                // The minimum is applied first and then the maximum, so if MinimumValue exceeds
                // MaximumValue the result is MaximumValue. With the field values -1.0 and 1.0, an
                // entry of 5 becomes 1.
                if (_unit.Value < _minimumValue) { _unit.Value = _minimumValue; }
                if (_unit.Value > _maximumValue) { _unit.Value = _maximumValue; }

                ForceUnitToText();
            }
        }

        protected Double _minimumValue = -1.0;
        [Browsable(true)]
        [Category(UnitTextBoxCategory)]
        [System.ComponentModel.Description("The minimum value in the base unit")]
        [System.ComponentModel.DefaultValue(-1000)]
        public virtual Double MinimumValue
        {
            set
            {
                // Raising the minimum above the current value pulls the value up to it through
                // BaseUnitValue, which also rewrites the text; Invalidate then refreshes the
                // display.
                _minimumValue = value;
                if (BaseUnitValue < _minimumValue)
                {
                    BaseUnitValue = _minimumValue;
                }
                Invalidate();
            }
            get
            {
                return _minimumValue;
            }
        }

        protected Double _maximumValue = 1.0;
        [Browsable(true)]
        [Category(UnitTextBoxCategory)]
        [System.ComponentModel.Description("The maximum value in the base unit")]
        [System.ComponentModel.DefaultValue(1000)]
        public virtual Double MaximumValue
        {
            set
            {
                _maximumValue = value;
                if (BaseUnitValue > _maximumValue)
                {
                    BaseUnitValue = _maximumValue;
                }
                Invalidate();
            }
            get
            {
                return _maximumValue;
            }
        }

        [Browsable(true)]
        [Category(UnitTextBoxCategory)]
        public Double BaseUnitValue
        {
            get
            {
                return _unit.Value;
            }
            set
            {
                _unit.Value = value;

                if (_unit.Value < _minimumValue) { _unit.Value = _minimumValue; }
                if (_unit.Value > _maximumValue) { _unit.Value = _maximumValue; }

                ForceUnitToText();
            }
        }

        [Browsable(true)]
        [Category(UnitTextBoxCategory)]
        [System.ComponentModel.DefaultValue(2)]
        public int LeadingDigits
        {
            get
            {
                return _unit.LeadingDigits;
            }
            set
            {
                // The digit counts are stored on the unit, which does the formatting; the text is
                // rewritten at once with the new count.
                _unit.LeadingDigits = value;
                ForceUnitToText();
            }
        }

        [Browsable(true)]
        [Category(UnitTextBoxCategory)]
        [System.ComponentModel.DefaultValue(0)]
        public int TrailingDigits
        {
            get
            {
                return _unit.TrailingDigits;
            }
            set
            {
                _unit.TrailingDigits = value;
                ForceUnitToText();
            }
        }

        private Boolean _allowKbdUpDown = true;
        [Browsable(true)]
        [Category(UnitTextBoxCategory)]
        [System.ComponentModel.DefaultValue(true)]
        public Boolean AllowKbdUpDown
        {
            get
            {
                return _allowKbdUpDown;
            }
            set
            {
                _allowKbdUpDown = value;
            }
        }

        private Boolean _allowMouseWheelScroll = true;
        [Browsable(true)]
        [Category(UnitTextBoxCategory)]
        [System.ComponentModel.DefaultValue(true)]
        public Boolean AllowMouseWheelScroll
        {
            get
            {
                return _allowMouseWheelScroll;
            }
            set
            {
                _allowMouseWheelScroll = value;
            }
        }

        [Browsable(true)]
        [Category(UnitTextBoxCategory)]
        public event EventHandler ValueChanged = delegate { };
        
        public UnitTextBox()
        {
            MinimumSize = new System.Drawing.Size(64, 0);
            Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, Font.Size);
            
            // GetUnitInstance is a virtual call made from this base constructor, so a subclass
            // override runs before the subclass constructor body and cannot rely on fields that
            // body sets.
            _unit = GetUnitInstance();
            _errorProvider = new ErrorProvider();
            Invalidate();
        }
        
        /// <summary>
        /// Commits the typed text the same way Return or losing focus does, for callers outside the
        /// control.
        /// </summary>
        public void ParseText()
        {
            OnEditFinished();
        }

        private void OnEditFinished()
        {
            // On a failed parse the text and _textChanged stay as typed and only an error mark is
            // shown; OnTextChanged clears that mark at the next edit.
            if (_unit.TryParse(Text) == true)
            {
                // Force it to min or max if it is out of bounds
                if (_unit.Value < _minimumValue) { _unit.Value = _minimumValue; }
                if (_unit.Value > _maximumValue) { _unit.Value = _maximumValue; }

                Text = _unit.ToString();
                _textChanged = false;
                FireValueChangedEvent();
            }
            else
            {
                _errorProvider.SetError(this, "Cannot convert text");
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            // Parses only if the user typed since the last rewrite, so tabbing through an
            // untouched box raises no ValueChanged.
            if (_textChanged == true)
            {
                OnEditFinished();
            }
            base.OnLostFocus(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Each wheel event moves one step in the direction of Delta, whatever its size; a zero
            // Delta changes nothing.
            if (_allowMouseWheelScroll == true && e.Delta > 0)
            {
                _unit.AddStep();

                // Force it to min or max if it is out of bounds
                if (_unit.Value < _minimumValue) { _unit.Value = _minimumValue; }
                if (_unit.Value > _maximumValue) { _unit.Value = _maximumValue; }

                Text = _unit.ToString();
                _textChanged = false;
                FireValueChangedEvent();
            }
            if (_allowMouseWheelScroll == true && e.Delta < 0)
            {
                _unit.SubtractStep();

                // Force it to min or max if it is out of bounds
                if (_unit.Value < _minimumValue) { _unit.Value = _minimumValue; }
                if (_unit.Value > _maximumValue) { _unit.Value = _maximumValue; }

                Text = _unit.ToString();
                _textChanged = false;
                FireValueChangedEvent();
            }

            base.OnMouseWheel(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return: OnEditFinished(); break;
                // Restores the text from the unit; the rewrite leaves _textChanged set through
                // OnTextChanged, so losing focus later reparses the restored text.
                case Keys.Escape: Text = _unit.ToString(); break;

                // Handled step keys do not reach base.OnKeyDown, so KeyDown subscribers never see
                // them; PageUp and PageDown step by the same amount as the arrows.
                case Keys.PageUp:
                case Keys.Up:
                    if (_allowKbdUpDown == true)
                    {
                        _unit.AddStep();

                        // Force it to min or max if it is out of bounds
                        if (_unit.Value < _minimumValue) { _unit.Value = _minimumValue; }
                        if (_unit.Value > _maximumValue) { _unit.Value = _maximumValue; }

                        Text = _unit.ToString();
                        _textChanged = false;
                        FireValueChangedEvent();
                    }
                    break;

                case Keys.PageDown:
                case Keys.Down:
                    if (_allowKbdUpDown == true)
                    {
                        _unit.SubtractStep();

                        // Force it to min or max if it is out of bounds
                        if (_unit.Value < _minimumValue) { _unit.Value = _minimumValue; }
                        if (_unit.Value > _maximumValue) { _unit.Value = _maximumValue; }

                        Text = _unit.ToString();
                        _textChanged = false;
                        FireValueChangedEvent();
                    }
                    break;

                default:
                    // Any other key edits the text: mark it before Mono redraws the box for the key
                    _textChanged = true;
                    base.OnKeyDown(e); break;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            _textChanged = true;
            // Clears the error mark left by a failed parse as soon as the text changes.
            _errorProvider.Clear();
            base.OnTextChanged(e);
        }

        private bool _settingTextOnInvalidate;

        /// <summary>
        /// Outside an edit, each invalidation rewrites the text from the unit; this is how the
        /// Invalidate calls in the constructor and the limit setters refresh the display.
        /// </summary>
        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            base.OnInvalidated(e);
            // Mono's TextBox invalidates itself while its text is set, which would come back here, and
            // on every key press: text the user is still editing is kept until the edit is finished
            if (_settingTextOnInvalidate || _textChanged) return;
            _settingTextOnInvalidate = true;
            // The finally block resets the guard even if the text assignment throws, so later
            // invalidations are not ignored for good.
            try
            {
                Text = _unit.ToString();
            }
            finally
            {
                _settingTextOnInvalidate = false;
            }
            // Cleared after the assignment, because setting Text turned it on through
            // OnTextChanged.
            _textChanged = false;
        }

        /// <summary>
        /// Discards any pending edit and shows the unit's current value, without raising
        /// ValueChanged.
        /// </summary>
        public void ForceUnitToText()
        {
            Text = _unit.ToString();
            _textChanged = false;
        }

        private ErrorProvider _errorProvider;

        private void FireValueChangedEvent()
        {
            // ValueChanged starts with an empty handler, so this test fails only if the class
            // itself has set the event to null.
            if (ValueChanged != null) { ValueChanged(this, EventArgs.Empty); }
        }
    }
}
