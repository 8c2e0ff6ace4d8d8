/*
 * Shows serial ports as checkable list entries, drawing each SerialPortInfo itself as a checkbox
 * glyph followed by the entry's own rendering. RefreshSerialPortsList reloads the ports from
 * SerialPortManager. It carries check marks over to ports that compare equal to ones checked
 * before. The two nested classes are thin read-only views over the live item and checked-item
 * collections, typed as SerialPortInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Calsaria.Support.Controls
{
    [Obsolete("Bessere Variante in WelroNiaCLR.dll -> namespace Calsaria.WelroNia.Gui")]
    public class SerialPortCheckedListBox : CheckedListBox
    {
        /// <summary>
        /// Overridden only to declare OwnerDrawFixed as the designer default; getter and setter
        /// pass straight to the base.
        /// </summary>
        [DefaultValue(DrawMode.OwnerDrawFixed)]
        public override DrawMode DrawMode
        {
            get { return base.DrawMode; }
            set { base.DrawMode = value; }
        }

        private CheckBoxState GetCheckBoxState(int index)
        {
            // Indeterminate has no glyph of its own here and is drawn as unchecked.
            switch (GetItemCheckState(index))
            {
                case CheckState.Checked:
                    return CheckBoxState.CheckedNormal;
                case CheckState.Unchecked:
                    return CheckBoxState.UncheckedNormal;
                case CheckState.Indeterminate:
                default:
                    return CheckBoxState.UncheckedNormal;
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Es scheint ohne folgende Zeilen so zu sein, dass im DesignMode das Erstellungsdatum der Dll angezeigt wird.
            if (DesignMode)
            {
                base.OnDrawItem(e);
                return;
            }

            // Index is -1 when there is nothing to draw, for example an empty list; such calls
            // paint nothing.
            if (e.Index < 0 || e.Index >= Items.Count)
            {
                return;
            }

            var item = Items[e.Index];
            if( item is SerialPortInfo )
            {
                // Text starts one row height to the right, leaving a square the size of the row
                // for the checkbox drawn at a 1-pixel inset.
                Rectangle rect2 = new Rectangle(e.Bounds.X + e.Bounds.Height, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
                Point point = new Point(e.Bounds.Location.X+1, e.Bounds.Location.Y+1);

                e.DrawBackground();
                e.DrawFocusRectangle();
                SerialPortInfo serialPortInfo = (SerialPortInfo)item;

                CheckBoxRenderer.DrawCheckBox(e.Graphics, point, GetCheckBoxState(e.Index));
                serialPortInfo.DrawListEntry(e.Graphics, rect2, e.Font, e.ForeColor);
            }
            else
            {
                // Entries of other types fall back to the standard rendering.
                base.OnDrawItem(e);
            }
        }

        /// <summary>
        /// Diese Methode fuellt die Liste mit den aktuellen seriellen ports
        /// </summary>
        public void RefreshSerialPortsList()
        {
            // Check marks are copied out first because Items.Clear discards them together with the
            // items.
            List<SerialPortInfo> checkedItems = new List<SerialPortInfo>(CheckedItems.Count);

            SerialPortInfo[] serialPortInfos = SerialPortManager.GetSerialPorts();

            foreach (var item in CheckedItems)
            {
                // Assumes every checked item is a SerialPortInfo; any other type makes this cast
                // throw InvalidCastException.
                checkedItems.Add((SerialPortInfo)item);
            }

            Items.Clear();
            foreach (var serialPortInfo in serialPortInfos)
            {
                // A new port is checked when the snapshot holds an equal entry, so the result
                // rests on SerialPortInfo equality; ports that disappeared simply drop out.
                Items.Add(serialPortInfo, checkedItems.Contains(serialPortInfo));
            }
        }

        public SerialPortInfoCollection SerialPortInfos
        {
            get
            {
                // A new wrapper over the live Items collection on every read, so it shows later
                // changes rather than a snapshot.
                return new SerialPortInfoCollection(Items);
            }
        }

        public CheckedSerialPortInfoCollection CheckedSerialPortInfos
        {
            get
            {
                return new CheckedSerialPortInfoCollection(CheckedItems);
            }
        }

        public class CheckedSerialPortInfoCollection
        {
            /// <summary>
            /// Live checked-item collection of the owning list box; the wrapper keeps no items of
            /// its own.
            /// </summary>
            CheckedListBox.CheckedItemCollection _checkedItemCollection;

            public CheckedSerialPortInfoCollection(CheckedListBox.CheckedItemCollection checkedItemCollection)
            {
                _checkedItemCollection = checkedItemCollection;
            }

            public int Count
            {
                get { return _checkedItemCollection.Count; }
            }

            public SerialPortInfo this[int index]
            {
                // Yields null for a checked item that is not a SerialPortInfo.
                get { return _checkedItemCollection[index] as SerialPortInfo; }
            }

            /// <summary>
            /// Whether a name string matches a stored item depends on how equality between them is
            /// defined.
            /// </summary>
            public bool Contains(string serialPortName)
            {
                return _checkedItemCollection.Contains(serialPortName);
            }

            public bool Contains(SerialPortInfo serialPortInfo)
            {
                return _checkedItemCollection.Contains(serialPortInfo);
            }
        }

        public class SerialPortInfoCollection
        {
            ListBox.ObjectCollection _objectCollection;

            public SerialPortInfoCollection( ListBox.ObjectCollection objectCollection)
            {
                _objectCollection = objectCollection;
            }

            public int Count
            {
                get { return _objectCollection.Count; }
            }

            public SerialPortInfo this[int index]
            {
                get { return _objectCollection[index] as SerialPortInfo; }
            }

            public bool Contains(string serialPortName)
            {
                return _objectCollection.Contains(serialPortName);
            }

            public bool Contains(SerialPortInfo serialPortInfo)
            {
                return _objectCollection.Contains(serialPortInfo);
            }
        }
    }
}
