/*
 * The 84 bytes of an EEPROM record between the time stamp (offset 70) and the checksum
 * (offset 154), kept as a plain block so that the record's memory layout stays fixed.
 */
using System.Runtime.InteropServices;

namespace Calsaria.Support.IO
{
    [StructLayout(LayoutKind.Sequential, Size = Size)]
    public unsafe struct SetInformationList
    {
        public const int Size = 84;

        private fixed byte _bytes[Size];
    }
}
