/*
 * Base of a wyBUS device connection as the EEPROM record uses it: an implementation reads the
 * device memory one byte at a time and writes a page of it at once. The serial number is kept in
 * the record as a number and shown as its decimal text.
 */
using System;
using System.Globalization;

namespace Calsaria.Support.IO
{
    public abstract class WyBusBasic
    {
        /// <summary>
        /// Reads the EEPROM byte at address.
        /// </summary>
        public abstract byte ReadEeprom(int address);

        /// <summary>
        /// Writes the first length bytes of data to the EEPROM, starting at address; true when the
        /// device took them.
        /// </summary>
        public abstract bool WriteEepromPage(int address, byte[] data, int length);

        public static string ConvertSerialNumber(Int32 serialNumber)
        {
            return serialNumber.ToString(CultureInfo.InvariantCulture);
        }

        public static Int32 ConvertSerialNumber(string serialNumber)
        {
            return Int32.Parse(serialNumber.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }
    }
}
