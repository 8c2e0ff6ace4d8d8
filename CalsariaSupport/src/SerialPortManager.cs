using System;
using System.Linq;

namespace Calsaria.Support
{
    /// <summary>
    /// Lists the serial ports the system offers.
    /// </summary>
    public static class SerialPortManager
    {
        /// <summary>
        /// One entry per port name, sorted by name.
        /// </summary>
        public static SerialPortInfo[] GetSerialPorts()
        {
            return System.IO.Ports.SerialPort.GetPortNames()
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(name => name, StringComparer.OrdinalIgnoreCase)
                .Select(name => new SerialPortInfo(name))
                .ToArray();
        }
    }
}
