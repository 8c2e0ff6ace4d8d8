/*
 * Owner-drawn combo box for choosing a unit enum value. Items wrapped in UnitAttributeComboBoxItem
 * carry the UnitAttribute found on their enum field and are painted by that attribute. Other items
 * are painted as plain text from ToString. SelectedUnitEnum reads and sets the selection in terms
 * of the wrapped enum value.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Calsaria.Support.Units;

namespace Calsaria.Support.Controls
{
    public class UnitSelectionComboBox : ComboBox
    {
        private DrawMode _drawMode = DrawMode.OwnerDrawFixed;

        [System.ComponentModel.DefaultValue(DrawMode.OwnerDrawFixed)]
        public new DrawMode DrawMode
        {
            get { return _drawMode; }
            set
            {
                _drawMode = value;
                base.DrawMode = _drawMode;
            }
        }

        [System.ComponentModel.DefaultValue(false)]
        public bool TextEditable { get; set; }

        /// <summary>
        /// Assigning the property pushes the owner-draw default into the base ComboBox, which
        /// otherwise starts in DrawMode.Normal and would not call OnDrawItem.
        /// </summary>
        public UnitSelectionComboBox()
        {
            DrawMode = _drawMode;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);

            e.DrawBackground();
            e.DrawFocusRectangle();

            // An index of -1, which is the edit area with no item, or an index past the item list
            // gets only background and focus drawn.
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                UnitAttributeComboBoxItem item = Items[e.Index] as UnitAttributeComboBoxItem;

                if (item != null)
                {
                    item.UnitAttribute.DrawHumanFriendlyName(e.Graphics, e.Bounds, e.Font, e.ForeColor, e.BackColor);
                }
                else
                {
                    using (SolidBrush brush = new SolidBrush(e.ForeColor))
                    {
                        e.Graphics.DrawString(Items[e.Index].ToString(), e.Font, brush, e.Bounds);
                    }
                }
            }
        }

        public Enum SelectedUnitEnum
        {
            get
            {
                UnitAttributeComboBoxItem item = SelectedItem as UnitAttributeComboBoxItem;
                if (item == null)
                {
                    return null;
                }
                else
                {
                    return (Enum)item.Item;
                }
            }
            // A value with no matching item gives -1, which clears the selection.
            set
            {
                SelectedIndex = FindItemIndex(value);
            }
        }

        private int FindItemIndex(Enum enu)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                UnitAttributeComboBoxItem item = Items[i] as UnitAttributeComboBoxItem;
                if (item == null) continue;

                // Equals on a boxed enum matches only the same enum type and value, so a member of
                // another enum with the same number does not match.
                if (item.Item.Equals(enu) == true) return i;
            }
            return -1;
        }

        public class UnitAttributeComboBoxItem
        {
            private Object _item;
            public Object Item
            { get { return _item; } }

            private UnitAttribute _unitAttribute;
            public UnitAttribute UnitAttribute
            { get { return _unitAttribute; } }

            public UnitAttributeComboBoxItem(Object item)
            {
                _item = item;
                // Looks up the enum field named by the value's ToString; for a value with no
                // single named member, such as an undefined number, GetField returns null and this
                // lookup throws. A field without a UnitAttribute leaves the attribute null, and
                // ToString then falls back to the raw value.
                _unitAttribute = (UnitAttribute)Attribute.GetCustomAttribute(item.GetType().GetField(item.ToString()), typeof(UnitAttribute));
            }

            public override string ToString()
            {
                if (_unitAttribute != null)
                {
                    return _unitAttribute.HumanFriendlyName;
                }
                else
                {
                    return _item.ToString();
                }
            }
        }
    }
}
