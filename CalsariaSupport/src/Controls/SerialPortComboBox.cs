/*
 * Shows serial ports in an owner-drawn drop-down, letting each SerialPortInfo render its own
 * entry. RefreshSerialPortsList reloads the ports from SerialPortManager and tries to keep the
 * previous selection. The selection can be read or set as a SerialPortInfo or by port name. The
 * nested collection classes are typed read-only views over list-box collections.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Calsaria.Support.Controls
{
    [Obsolete("Bessere Variante in WelroNiaCLR.dll -> namespace Calsaria.WelroNia.Gui")]
    public class SerialPortComboBox : ComboBox
    {
        public SerialPortComboBox()
        {
            // Written through base because inside this class the name DrawMode binds to the
            // private property below.
            base.DrawMode = DrawMode.OwnerDrawFixed;
        }

        #region Dinge die Losgelöst von der eigentlichen Logik sind

        /// <summary>
        /// Private auto-property with no effect on drawing; within this class it takes over the
        /// name DrawMode.
        /// </summary>
        private DrawMode DrawMode { get; set; }

        #endregion

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Es scheint ohne folgende Zeilen so zu sein, dass im DesignMode das Erstellungsdatum der Dll angezeigt wird.
            if (DesignMode)
            {
                base.OnDrawItem(e);
                return;
            }

            // Index is -1 when there is nothing to draw, for example an empty list; nothing is
            // painted then.
            if( e.Index < 0 || e.Index >= Items.Count )
            {
                return;
            }

            var item = Items[e.Index];
            if( item is SerialPortInfo )
            {
                // No checkbox is drawn here, so the entry uses the full item bounds.
                e.DrawBackground();
                e.DrawFocusRectangle();
                ((SerialPortInfo)item).DrawListEntry(e.Graphics, e.Bounds, e.Font, e.ForeColor);
            }
            else
            {
                base.OnDrawItem(e);
            }
        }

        /// <summary>
        /// Diese Methode fuellt die Liste mit den aktuellen seriellen ports
        /// </summary>
        public void RefreshSerialPortsList()
        {
            // The selection is saved first because Items.Clear drops it.
            SerialPortInfo selectedItem = SelectedSerialPortInfo;

            Items.Clear();

            Items.AddRange(SerialPortManager.GetSerialPorts());

            // Reassigning the saved object reselects it when an equal port is among the new items.
            SelectedSerialPortInfo = selectedItem;
        }

        [Browsable(false), DefaultValue(null)]
        public SerialPortInfo SelectedSerialPortInfo
        {
            get { return SelectedItem as SerialPortInfo; }
            set { SelectedItem = value; }
        }

        [Browsable(false), DefaultValue("")]
        public string SelectedSerialPort
        {
            get
            {
                // Empty string when nothing is selected or the selection is not a SerialPortInfo.
                if (SelectedSerialPortInfo == null)
                {
                    return string.Empty;
                }
                else
                {
                    return SelectedSerialPortInfo.SerialPort;
                }
            }
            set
            {
                // Linear scan that picks the first SerialPortInfo whose Equals accepts the given
                // name; if none matches, the selection stays as it was.
                foreach( var item in Items )
                {
                    SerialPortInfo serialPortInfo = item as SerialPortInfo;
                    if( serialPortInfo != null && serialPortInfo.Equals( value ) )
                    {
                        SelectedSerialPortInfo = serialPortInfo;
                        break;
                    }
                }
            }
        }

        public class CheckedSerialPortInfoCollection
        {
            /// <summary>
            /// Wraps the checked-item collection of a CheckedListBox handed in by the caller.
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
                get { return _checkedItemCollection[index] as SerialPortInfo; }
            }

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
            /// <summary>
            /// Typed view over a list-box object collection; every read goes straight through to
            /// it.
            /// </summary>
            ListBox.ObjectCollection _objectCollection;

            public SerialPortInfoCollection(ListBox.ObjectCollection objectCollection)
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
