/*
 * CRC-16 over a byte array, computed bit by bit with the reflected polynomial 0xA001 (x^16 + x^15
 * + x^2 + 1). Started from 0xFFFF this is the Modbus RTU checksum: the frame 01 03 00 00 00 01
 * gives 0x0A84, sent low byte first as 84 0A.
 */
using System;

namespace Calsaria.Support.IO
{
    public class Crc16
    {
        /// <summary>
        /// Start values of the register
        /// </summary>
        public enum InitialCrcValues : ushort
        {
            Zeros = 0x0000,
            Modbus = 0xFFFF
        }

        private const UInt16 Polynomial = 0xA001;
        private readonly UInt16 _initialValue;

        public Crc16( InitialCrcValues initialValue )
        {
            _initialValue = ( UInt16 )initialValue;
        }

        /// <summary>
        /// Checksum of the first length bytes of data
        /// </summary>
        public UInt16 CalculateChecksum( Byte[] data, int length )
        {
            UInt16 crc = _initialValue;
            for ( int i = 0; i < length; i++ )
            {
                crc ^= data[ i ];
                for ( int bit = 0; bit < 8; bit++ )
                    crc = ( crc & 0x0001 ) != 0 ? ( UInt16 )( ( crc >> 1 ) ^ Polynomial ) : ( UInt16 )( crc >> 1 );
            }
            return crc;
        }
    }
}
