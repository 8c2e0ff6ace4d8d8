/*
 * Names the Intel HEX record type codes, as the byte values the format defines.
 */
#region Imports

using System.Management;

#endregion

namespace Calsaria.Support.IO
{
    internal enum IntelHexRecordType : byte
    {
        Data = 0,
        EndOfFile = 1,
        ExtendedSegmentAddress = 2,
        StartSegmentAddress = 3,
        ExtendedLinearAddress = 4,
        StartLinearAddress = 5
    }
}
