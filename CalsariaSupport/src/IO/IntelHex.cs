/*
 * Loads an Intel HEX file into memory and serves its bytes by absolute address. IntelHexLine.Parse
 * checks each text line against the record pattern and its checksum, then returns a subclass
 * chosen by record type. The reader's constructor applies the latest extended segment or linear
 * address to each following data line, tracks the lowest start and highest end, and chains data
 * lines whose address continues an existing block. Each block is then flattened into one byte
 * array, and the indexer finds the block holding an address, falling back to an optional default
 * byte.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Calsaria.Support.IO
{
    /// <summary>
    /// Reads indell hex files and allows access to
    /// data members as if all data were in one array
    /// </summary>
    public class IntelHexReader
    {
        private readonly String _filePath;
        private readonly List<IntelHexDataLine> _dataLines;
        private readonly List<IntelHexBlock> _blocks;
        private readonly UInt32 _rangeStart;
        private readonly UInt32 _rangeStop;
        /// <summary>
        /// Byte the indexer returns for addresses no block covers; null makes such reads throw
        /// instead.
        /// </summary>
        private Byte? _defaultHexVaue;

        /// <summary>
        /// Set default value if accessing an attribute
        /// out of bounds
        /// </summary>
        /// <param name="defaultValue"></param>
        public void SetDefaultHexVaue( Byte? defaultValue )
        {
            _defaultHexVaue = defaultValue;
        }

        /// <summary>
        /// Access to file contens with Address beginning with 0
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public Byte this[ UInt32 address ]
        {
            get
            {
                // The overall range check only rejects early; gaps between blocks can remain
                // inside it, e.g. blocks 0x0000–0x0010 and 0x0100–0x0110 leave 0x0050 uncovered,
                // so the search can fall through.
                if ( address >= RangeStart && address < RangeStop )
                    foreach ( var block in _blocks )
                        if ( address >= block.RangeStart && address < block.RangeStop )
                            return block[ address ];

                if ( _defaultHexVaue.HasValue )
                    return _defaultHexVaue.Value;

                // Also reached for every address when the file had no data lines, because
                // RangeStart then stays UInt32.MaxValue and RangeStop stays 0.
                throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// Start address from intel hex record
        /// </summary>
        public UInt32 RangeStart { get { return _rangeStart; } }

        /// <summary>
        /// Lastt address from intel heth record + 1
        /// </summary>
        public UInt32 RangeStop { get { return _rangeStop; } }

        public IntelHexReader( String filePath )
        {
            _filePath = filePath;
            _dataLines = new List<IntelHexDataLine>();
            _blocks = new List<IntelHexBlock>();

            // Base added to the following data lines; 0 until an extended address record appears,
            // and each such record replaces it for all lines after it.
            var extendedAddress = default( UInt32 );
            // Starts at the maximum so the first data line's address wins Math.Min.
            var address = UInt32.MaxValue;
            var stopAddress = default( UInt32 );

            var reader = new StreamReader( _filePath );
            try
            {
            IntelHexLine line;
            // Records are taken in file order until an end-of-file record; a line that fails the
            // pattern or checksum throws out of the constructor after the finally block closes the
            // reader.
            while ( ( line = IntelHexLine.Parse( reader.ReadLine() ) ).RecordType != IntelHexRecordType.EndOfFile )
            {
                {
                    var ext = line as IntelHexExtendedSegmentAddressLine;
                    // Segment and linear records share one variable, so whichever came last sets
                    // the base.
                    if ( ext != null ) extendedAddress = ext.ExtendedSegmentAddress;
                }
                {
                    var ext = line as IntelHexExtendedLinearAddressLine;
                    if ( ext != null ) extendedAddress = ext.ExtendedLinearAddress;
                }
                {
                    var ext = line as IntelHexDataLine;
                    if ( ext != null )
                    {
                        // Must run before Address is read below, since Address adds this offset.
                        ext.SetAddressOffset( extendedAddress );
                        _dataLines.Add( ext );
                        address = Math.Min( address, ext.Address );
                        // Exclusive end; e.g. a 16-byte line at 0x1FF0 raises it to 0x2000.
                        stopAddress = Math.Max( stopAddress, ( UInt32 )( ext.Address + ext.ByteCount ) );

                        // True means no existing block accepted the line, so a new block is
                        // started.
                        var foundBlock = true;
                        // A block only accepts a line beginning exactly at its current end, so
                        // lines that arrive out of address order or overlap start separate blocks.
                        foreach ( var block in _blocks )
                            if ( block.AddDataLine( ext ) )
                                foundBlock = false;

                        if ( foundBlock )
                            _blocks.Add( new IntelHexBlock( ext ) );
                    }
                }
            }
            }
            finally
            {
                reader.Close();
            }

            _rangeStart = address;  // First Address
            _rangeStop = stopAddress; // Value after last address

            // Blocks hold only line lists up to here; the indexer reads each block's flattened
            // array, so this runs after every line is added.
            foreach ( var block in _blocks )
                block.Flatten();
        }
    }

    internal class IntelHexLine
    {
        /// <summary>
        /// The pattern is not anchored, so the record may sit anywhere in the text; the greedy data
        /// group leaves the last two hex digits to the checksum group.
        /// </summary>
        private static readonly Regex _lineParser = new Regex( @"[:]([0-9A-F]{2})([0-9A-F]{4})([0-9A-F]{2})([0-9A-F]*)([0-9A-F]{2})", RegexOptions.IgnoreCase );
        protected readonly UInt16 _address;
        protected readonly IntelHexRecordType _recordType;
        protected readonly Byte[] _data;
        protected readonly Byte _checksum;

        /// <summary>
        /// Number of bytes of data of that line
        /// </summary>
        public Int32 ByteCount { get { return _data.Length; } }

        /// <summary>
        /// Record Type if the Line
        /// </summary>
        public IntelHexRecordType RecordType { get { return _recordType; } }

        /// <summary>
        /// Checksum of the line
        /// </summary>
        public Byte Checksum { get { return _checksum; } }
        protected IntelHexLine( UInt16 address, IntelHexRecordType recordType, Byte[] data, Byte checksum )
        {
            _address = address;
            _recordType = recordType;
            _data = data;
            _checksum = checksum;
        }

        /// <summary>
        /// reassambles a intel hex line from the decomposed line
        /// for verification purpose
        /// </summary>
        /// <returns>Corresponding line of hex file</returns>
        public override string ToString()
        {
            StringBuilder line = new StringBuilder();
            // Writes the raw 16-bit address field without any extended offset, so the text matches
            // the parsed line.
            line.AppendFormat( ":{0:X2}{1:X4}{2:X2}", ByteCount, _address, ( Byte )_recordType );
            for ( int i = 0; i < _data.Count(); i++ )
                line.AppendFormat( "{0:X2}", _data[ i ] );
            line.AppendFormat( "{0:X2}", _checksum );

            return ( line.ToString() );
        }

        /// <summary>
        /// Parses input line
        /// </summary>
        /// <param name="line">One text-only line of a Intel HEX file</param>
        /// <returns></returns>
        public static IntelHexLine Parse( String line )
        {
            var match = _lineParser.Match( line );
            if ( !match.Success )
                throw new ArgumentException( "Line is not a valid intel hex line" );

            var byteCount = Byte.Parse( match.Groups[ 1 ].Value, System.Globalization.NumberStyles.HexNumber );
            var address = UInt16.Parse( match.Groups[ 2 ].Value, System.Globalization.NumberStyles.HexNumber );
            var type = (IntelHexRecordType)Byte.Parse( match.Groups[ 3 ].Value, System.Globalization.NumberStyles.HexNumber );
            // Bytes are taken from the start of the data group; a data group shorter than
            // byteCount pairs makes Substring throw.
            var bytes = new Byte[ byteCount ];

            for ( int i = 0; i < byteCount; i++ )
                bytes[ i ] = Byte.Parse( match.Groups[ 4 ].Value.Substring( i * 2, 2 ), System.Globalization.NumberStyles.HexNumber );

            Byte checksum = Byte.Parse( match.Groups[ 5 ].Value, System.Globalization.NumberStyles.HexNumber );

            // All fields plus the checksum must sum to 0 modulo 256; e.g. :00000001FF gives
            // 0+0+0+1+0xFF = 0x100, whose low byte is 0.
            var sum = byteCount + ( address >> 8 ) + ( address & 0xFF ) + ( Byte )type + checksum;
            foreach ( var b in bytes )
                sum += b;
            if ( ( sum & 0xFF ) != 0 )
                throw new ArgumentException( "Line checksum does not match line contents" );

            // Data and the two extended-address types get subclasses the reader uses; end-of-file
            // and start-linear-address records stay plain lines.
            switch ( type )
            {
                case IntelHexRecordType.Data:
                    return new IntelHexDataLine( address, type, bytes, checksum );
                case IntelHexRecordType.EndOfFile:
                    return new IntelHexLine( address, type, bytes, checksum );
                case IntelHexRecordType.ExtendedSegmentAddress:
                    return new IntelHexExtendedSegmentAddressLine( address, type, bytes, checksum );
                case IntelHexRecordType.ExtendedLinearAddress:
                    return new IntelHexExtendedLinearAddressLine( address, type, bytes, checksum );
                case IntelHexRecordType.StartSegmentAddress:
                    return new IntelHexStartSegmentAddressLine( address, type, bytes, checksum );
                case IntelHexRecordType.StartLinearAddress:
                    return new IntelHexLine( address, type, bytes, checksum );
                default:
                    throw new NotImplementedException( "RecordType " + type.ToString() + " not implemented" );
            }
        }
    }

    internal class IntelHexDataLine : IntelHexLine
    {
        /// <summary>
        /// Extended base set by the reader; 0 for lines it never touched.
        /// </summary>
        private UInt32 _addressOffset;
        public Byte[] Data { get { return _data; } }

        /// <summary>
        /// Read only access to data offset of that line
        /// </summary>
        public UInt32 Address { get { return _address + _addressOffset; } }

        /// <summary>
        /// Corresnponding to IntelHexLine
        /// </summary>
        /// <param name="address"></param>
        /// <param name="recordType"></param>
        /// <param name="data"></param>
        /// <param name="checksum"></param>
        public IntelHexDataLine( UInt16 address, IntelHexRecordType recordType, Byte[] data, Byte checksum )
            : base( address, recordType, data, checksum )
        {
        }

        /// <summary>
        /// Sets data offset address from extended segment or extended
        /// linear address records
        /// </summary>
        /// <param name="offset">offset from the current extended block</param>
        internal void SetAddressOffset( UInt32 offset )
        {
            _addressOffset = offset;
        }
    }

    internal class IntelHexExtendedSegmentAddressLine : IntelHexLine
    {
        public IntelHexExtendedSegmentAddressLine( UInt16 address, IntelHexRecordType recordType, Byte[] data, Byte checksum )
            : base( address, recordType, data, checksum )
        {
        }

        /// <summary>
        /// Segment base is the big-endian 16-bit value times 16, e.g. bytes 0x12 0x34 give 0x12340;
        /// needs at least two data bytes.
        /// </summary>
        public UInt32 ExtendedSegmentAddress { get { return ( ( ( UInt32 )_data[ 0 ] << 8 ) + _data[ 1 ] ) * 16; } }
    }

    internal class IntelHexExtendedLinearAddressLine : IntelHexLine
    {
        public IntelHexExtendedLinearAddressLine( UInt16 address, IntelHexRecordType recordType, Byte[] data, Byte checksum )
            : base( address, recordType, data, checksum )
        {
        }

        /// <summary>
        /// Reversing the two bytes lets BitConverter on a little-endian machine read them
        /// big-endian; e.g. 0x00 0x01 gives 0x0001, shifted to 0x10000.
        /// </summary>
        public UInt32 ExtendedLinearAddress { get { return ( UInt32 )BitConverter.ToUInt16( _data.Reverse().ToArray(), 0 ) << 16; } }
    }

    internal class IntelHexStartSegmentAddressLine : IntelHexLine
    {
        public IntelHexStartSegmentAddressLine( UInt16 address, IntelHexRecordType recordType, Byte[] data, Byte checksum )
            : base( address, recordType, data, checksum )
        {
        }
    }

    /// <summary>
    /// A run of data lines whose addresses follow one another without gaps, later copied into one
    /// array.
    /// </summary>
    internal class IntelHexBlock
    {
        private readonly List<IntelHexDataLine> _dataLines;
        private Int64 _rangeStart;
        private Int64 _rangeStop;
        private Byte[] _data;

        public IntelHexBlock( IntelHexDataLine firstLine )
        {
            _dataLines = new List<IntelHexDataLine>();
            _dataLines.Add( firstLine );
            _rangeStart = firstLine.Address;
            _rangeStop = firstLine.Address + firstLine.ByteCount;
        }

        public UInt32 RangeStart { get { return ( UInt32 )_rangeStart; } }
        public UInt32 RangeStop { get { return ( UInt32 )_rangeStop; } }
        public UInt32 Length { get { return ( UInt32 )( _rangeStop - _rangeStart ); } }
        public Byte this[ UInt32 address ]
        {
            get
            {
                // The subtraction is unsigned, so an address below RangeStart wraps to a large
                // value and also fails the length check; _data exists only after Flatten.
                address -= RangeStart;
                if ( address < _data.Length )
                    return _data[ address ];
                throw new IndexOutOfRangeException();
            }
        }

        public Boolean AddDataLine( IntelHexDataLine dataLine )
        {
            // Only appends at the end; a line ending exactly at RangeStart is not prepended.
            if ( dataLine.Address == RangeStop )
            {
                _dataLines.Add( dataLine );
                _rangeStop = dataLine.Address + dataLine.ByteCount;
                return true;
            }
            return false;
        }

        public void Flatten()
        {
            _data = new Byte[ Length ];
            foreach ( var dataLine in _dataLines )
            {
                // Position in the block array is the line address minus the block start; since
                // lines were chained contiguously they fill the array exactly.
                Array.Copy( dataLine.Data, 0, _data, dataLine.Address - _rangeStart, dataLine.ByteCount );
            }
        }
    }
}
