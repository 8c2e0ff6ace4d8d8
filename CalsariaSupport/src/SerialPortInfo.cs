using System;
using System.Drawing;
using System.Windows.Forms;

namespace Calsaria.Support
{
    /// <summary>
    /// A serial port as the port lists show it. It equals another entry for the same port and the
    /// port's name itself, whatever the case.
    /// </summary>
    public class SerialPortInfo
    {
        public string SerialPort { get; private set; }

        public SerialPortInfo(string serialPort)
        {
            SerialPort = serialPort;
        }

        /// <summary>
        /// Draws the port name into bounds, vertically centred.
        /// </summary>
        public void DrawListEntry(Graphics graphics, Rectangle bounds, Font font, Color foreColor)
        {
            TextRenderer.DrawText(graphics, SerialPort, font, bounds, foreColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        public override bool Equals(object obj)
        {
            var name = obj is SerialPortInfo ? ((SerialPortInfo)obj).SerialPort : obj as string;
            return name != null && string.Equals(name, SerialPort, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(SerialPort ?? string.Empty);
        }

        public override string ToString()
        {
            return SerialPort;
        }
    }
}
