/*
 * BitConverter counterpart that always uses network byte order (most significant byte first),
 * whatever the byte order of the machine; Modbus sends its register addresses and values so.
 */
using System;

namespace Calsaria.Support.IO
{
    public static class BigEndianBitConverter
    {
        public static Byte[] GetBytes( UInt16 value )
        {
            return new[] { ( Byte )( value >> 8 ), ( Byte )value };
        }

        public static UInt16 ToUInt16( Byte[] value, int startIndex )
        {
            return ( UInt16 )( ( value[ startIndex ] << 8 ) | value[ startIndex + 1 ] );
        }

        public static Int16 ToInt16( Byte[] value, int startIndex )
        {
            return ( Int16 )ToUInt16( value, startIndex );
        }
    }
}
