/*
 * These tests cover file and device I/O helpers. They read an Intel HEX file with an extended
 * address record and reject a malformed line. They check the Modbus CRC-16 and big-endian
 * conversion without a port. They round-trip an EEPROM header through an in-memory bus that stands
 * in for the device.
 */
using System;
using System.IO;
using Calsaria.Support.IO;
using Xunit;

namespace lordaNor.Tests.Support
{
    public class IntelHexTests
    {
        /// <summary>
        /// Each call writes to a new temporary file, so tests do not share input.
        /// </summary>
        private static string WriteHex(params string[] lines)
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public void ReadsDataRecordsAcrossExtendedAddress()
        {
            string path = WriteHex(
                ":020000040001F9",          // upper address 0x0001
                ":0400100001020304E2",      // 0x10010: 01 02 03 04
                ":02001400AABB85",          // continues the block: AA BB
                ":00000001FF");
            var hex = new IntelHexReader(path);

            // RangeStop is one past the last byte: 0x10015 is readable and 0x10016 throws.
            Assert.Equal(0x10010u, hex.RangeStart);
            Assert.Equal(0x10016u, hex.RangeStop);
            Assert.Equal(0x03, hex[0x10012]);
            Assert.Equal(0xBB, hex[0x10015]);
            Assert.Throws<IndexOutOfRangeException>(() => hex[0x10016]);
            // Once a default value is set, addresses outside the read range return it instead of
            // throwing.
            hex.SetDefaultHexVaue(0xFF);
            Assert.Equal(0xFF, hex[0x20000]);
        }

        [Fact]
        public void RejectsLineThatIsNotIntelHex()
        {
            string path = WriteHex(":0400100001020304E2", "garbage", ":00000001FF");
            // A single non-record line among valid ones makes the whole file rejected with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => new IntelHexReader(path));
        }
    }

    /// <summary>
    /// The frame checks Modbus applies. (Mono's SerialPort cannot open a pseudo terminal, so the
    /// frames are checked without a port.)
    /// </summary>
    public class ModbusFrameTests
    {
        private static readonly byte[] Request = { 0x11, 0x03, 0x00, 0x6B, 0x00, 0x03 };

        [Fact]
        public void RtuChecksumMatchesSpecificationExample()
        {
            // Read holding registers 0x6B..0x6D of device 0x11; the frame ends in 76 87.
            ushort crc = new Crc16(Crc16.InitialCrcValues.Modbus).CalculateChecksum(Request, Request.Length);
            // The CRC is compared in the byte order BitConverter gives, which on the usual
            // little-endian hosts is the order the frame carries it.
            Assert.Equal(new byte[] { 0x76, 0x87 }, BitConverter.GetBytes(crc));
            Assert.Equal(new byte[] { 0x00, 0x6B }, BigEndianBitConverter.GetBytes(0x006B));
            // Reads two bytes from offset 1 with the high byte first: 0xFF 0xFE is -2 as a signed
            // 16-bit value.
            Assert.Equal(-2, BigEndianBitConverter.ToInt16(new byte[] { 0x00, 0xFF, 0xFE }, 1));
        }

        [Fact]
        public void ChecksumOverFrameWithTrailingCrcFailsWhenAByteChanged()
        {
            var crc16 = new Crc16(Crc16.InitialCrcValues.Modbus);
            byte[] frame = { 0x11, 0x03, 0x00, 0x6B, 0x00, 0x03, 0x76, 0x87 };
            // The checksum covers only the first 6 bytes and must equal the two stored after them;
            // flipping one bit in the payload makes it differ.
            Assert.Equal(BitConverter.ToUInt16(frame, 6), crc16.CalculateChecksum(frame, 6));
            frame[3] ^= 0x01;
            Assert.NotEqual(BitConverter.ToUInt16(frame, 6), crc16.CalculateChecksum(frame, 6));
        }
    }

    public class EepromTests
    {
        private class MemoryBus : WyBusBasic
        {
            public readonly byte[] Memory = new byte[0x1000];
            public int WrittenLength;

            public override byte ReadEeprom(int address) => Memory[address];

            public override bool WriteEepromPage(int address, byte[] data, int length)
            {
                Array.Copy(data, 0, Memory, address, length);
                WrittenLength = length;
                return true;
            }
        }

        [Fact]
        public void HeaderRoundTripsThroughBusWithChecksum()
        {
            var bus = new MemoryBus();
            var record = new WyBusStandardEeprom { DeviceAddress = 7, SerialNumber = "123456", ZeroCompensation = 1.5f };
            // Setting a raw byte by index affects the checksum, as the final assertion shows.
            record[100] = 2;
            Assert.True(record.WriteHeaderToDevice(bus));
            // The header is written in a single page write of 158 bytes.
            Assert.Equal(158, bus.WrittenLength);

            // This constructor reads the header back from the bus, and the stored checksum must
            // match the recomputed one.
            var read = new WyBusStandardEeprom(bus);
            Assert.Equal(7, read.DeviceAddress);
            Assert.Equal("123456", read.SerialNumber);
            Assert.Equal(1.5f, read.ZeroCompensation);
            Assert.Equal(read.CalculateChecksum(), read.Checksum);
            Assert.Equal(2u + 0x3F + 0xC0, read.Checksum); // byte 100 plus the bytes of 1.5f at 30..33
        }
    }
}
