using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;

namespace Calsaria.Support.IO
{
    public class Modbus
    {
        /// <summary>
        /// Modbus operating modes there are Binary, ASCII and TCP modes (but TCP not implemented)
        /// </summary>
        public enum FrameFormat
        {
            RTU,
            ASCII,
            TCP
        }

        /// <summary>
        /// Modbus basic functions
        /// </summary>
        public enum Function : byte
        {
            ReadCoils = 1,
            ReadDiscreteInputs = 2,
            ReadHoldingRegisters = 3,
            ReadInputRegisters = 4,
            WriteSingleCoil = 5,
            WriteSingleRegister = 6
        }

        private const string LogName = "Modbus";
        /// <summary>
        /// RTU Silence time (post transmit time)
        /// </summary>
        public static TimeSpan RtuDelayTime = TimeSpan.FromMilliseconds( 50 );
        private readonly SerialPort _serialPort;
        private readonly FrameFormat _frameFormat;
        private readonly Crc16 _crc16;
        private readonly Byte _deviceAddress;
        /// <summary>
        /// is serial port open
        /// </summary>
        public Boolean IsOpen { get { return _serialPort.IsOpen; } }
        /// <summary>
        /// Modbus start char for ASCII mode
        /// </summary>
        public static String AsciiStart = ":";
        /// <summary>
        /// Modbus end char for ASCII mode
        /// </summary>
        public static String AsciiStop = "\r\n";


        private DateTime _lastRtuMessageTime = DateTime.Now;

        /// <summary>
        /// Initalizes Modbus connection. You are not allowed to manipulate
        /// the serial port as long as this component exist.
        /// </summary>
        /// <param name="serialPort">Open connected serial port</param>
        /// <param name="frameFormat">Modbus format (RTU, ASCII or TCP)</param>
        /// <param name="deviceAddress">Modbus Device Address (do not confuse with COM port device addr)</param>
        public Modbus( SerialPort serialPort, FrameFormat frameFormat, Byte deviceAddress )
        {
            I( "Instantiating Modbus class new Modbus( {0}, {1}, {2} )", serialPort, frameFormat, deviceAddress );
            _serialPort = serialPort;
            _frameFormat = frameFormat;
            _crc16 = new Crc16( Crc16.InitialCrcValues.Modbus );
            _deviceAddress = deviceAddress;
            if ( _serialPort == null ) throw new ArgumentNullException( "serialPort", "Serial port may not be null" );
            if ( _frameFormat == FrameFormat.TCP )
                throw new ArgumentException( "TCP is not supported, use RTC or ACSII ( or write the TCP part )", "frameFormat" );
        }

        /// <summary>
        /// Opens the COM-ports
        /// </summary>
        public void Open()
        {
            I( "Open()" );
            _serialPort.Open();
        }

        /// <summary>
        /// Closes the COM-ports
        /// </summary>
        public void Close()
        {
            I( "Close()" );
            _serialPort.Close();
        }

        /// <summary>
        /// Sends RTU message
        /// </summary>
        /// <param name="deviceAddress">Device address</param>
        /// <param name="function">command</param>
        /// <param name="data">RTC message data</param>
        private void SendRtuMessage( Byte deviceAddress, Byte function, params UInt16[] data )
        {
            byte[] endianCorrectedData = new byte[ data.Length * 2 ];  // RTC message always big endian
            for ( int i = 0; i < data.Length; i++ )
                Array.Copy( BigEndianBitConverter.GetBytes( data[ i ] ), 0, endianCorrectedData, i * 2, 2 );
            SendRtuMessage( deviceAddress, function, endianCorrectedData );
        }

        /// <summary>
        /// Sends RTU message
        /// </summary>
        /// <param name="deviceAddress">Device address</param>
        /// <param name="function">command</param>
        /// <param name="data">raw RTC message data</param>
        private void SendRtuMessage( Byte deviceAddress, Byte function, params Byte[] data )
        {
            var message = new Byte[ data.Length + 0x04 ];
            message[ 0 ] = deviceAddress;
            message[ 1 ] = function;
            Array.Copy( data, 0, message, 2, data.Length );
            Array.Copy( BitConverter.GetBytes( _crc16.CalculateChecksum( message, message.Length - 2 ) ), 0, message, message.Length - 2, 2 );

            TimeSpan delay = DateTime.Now - _lastRtuMessageTime;
            if ( delay < RtuDelayTime )
            {
                System.Threading.Thread.Sleep( RtuDelayTime - delay );
            }
            _serialPort.Write( message, 0, message.Length );
            while ( _serialPort.BytesToWrite > 0 )
                System.Threading.Thread.Sleep( 0 );
            _lastRtuMessageTime = DateTime.Now;
        }

        /// <summary>
        /// Reads RTU message from serial port. Reads until pending
        /// </summary>
        /// <returns>if correcly received array otherwise exception</returns>
        private byte[] ReceiveRtuMessage()
        {
            _serialPort.ReadTimeout = 100;
            var message = new List<Byte>();
            try
            {
                while ( true )
                {
                    Byte data = ( Byte )_serialPort.ReadByte();
                    message.Add( data );
                }
            }
            catch ( TimeoutException )
            {
                if ( message.Count >= 3 ) // minimum length of a message
                {
                    var messageArray = message.ToArray();
                    var crc16ReceivedEndian = BitConverter.ToUInt16( messageArray, messageArray.Length - 2 );
                    var crc16Calculated = _crc16.CalculateChecksum( messageArray, messageArray.Length - 2 );
                    if ( crc16ReceivedEndian == crc16Calculated )
                        return messageArray;
                    W( "CRC16 does not match: {0:X04} != {1:X04} ( total message length: {2} )", crc16ReceivedEndian, crc16Calculated, messageArray.Length );
                    return null;
                }
            }
            W( "Whoops, something went wrong here!" );
            return null;
        }

        /// <summary>
        /// Sends ASCII message
        /// </summary>
        /// <param name="deviceAddress">Device address</param>
        /// <param name="function">command</param>
        /// <param name="data">ASCII message data</param>
        private void SendAsciiMessage( Byte deviceAddress, Byte function, params UInt16[] data )
        {
            byte[] endianCorrectedData = new byte[ data.Length * 2 ];  // RTC message always big endian
            for ( int i = 0; i < data.Length; i++ )
                Array.Copy( BigEndianBitConverter.GetBytes( data[ i ] ), 0, endianCorrectedData, i * 2, 2 );
            SendAsciiMessage( deviceAddress, function, endianCorrectedData );
        }

        /// <summary>
        /// Sends ASCII message
        /// </summary>
        /// <param name="deviceAddress">Device address</param>
        /// <param name="function">command</param>
        /// <param name="data">raw RTC message data</param>
        private void SendAsciiMessage( Byte deviceAddress, Byte function, params Byte[] data )
        {
            StringBuilder sendMessage = new StringBuilder();
            Byte[] message = new Byte[ data.Length + 0x03 ];

            sendMessage.Append( AsciiStart );
            message[ 0 ] = deviceAddress;
            message[ 1 ] = function;
            Array.Copy( data, 0, message, 2, data.Length );
            message[ message.Length - 1 ] = CalculateLrc( message, message.Length - 1 );
            foreach ( byte b in message )
                sendMessage.Append( b.ToString( "X2" ) );
            sendMessage.Append( AsciiStop );

            _serialPort.Write( sendMessage.ToString() );
        }


        /// <summary>
        /// Longitudinal redundancy check of ASCII frames: the two's complement of the byte sum
        /// </summary>
        private static Byte CalculateLrc( Byte[] message, int length )
        {
            Byte sum = 0;
            for ( int i = 0; i < length; i++ )
                sum += message[ i ];
            return ( Byte )( -sum );
        }

        /// <summary>
        /// Reads ASCII message from serial port. Reads until pending
        /// </summary>
        /// <returns>if correcly received array otherwise null</returns>
        private byte[] ReceiveAsciiMessage()
        {
            _serialPort.ReadTimeout = 100;
            try
            {
                _serialPort.ReadTo( AsciiStart );
                var stringResult = _serialPort.ReadTo( AsciiStop );
                var byteResult = new Byte[ stringResult.Length / 2 ];
                if ( byteResult.Length < 4 )
                    return null;
                for ( int i = 0; i < byteResult.Length; i++ )
                    byteResult[ i ] = Byte.Parse( stringResult.Substring( 2 * i, 2 ), System.Globalization.NumberStyles.HexNumber );
                if ( CalculateLrc( byteResult, byteResult.Length - 1 ) == byteResult[ byteResult.Length - 1 ] )
                    return byteResult;
            }
            catch ( TimeoutException )
            {
                return null;
            }
            catch ( FormatException )
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Reads Register value
        /// </summary>
        /// <param name="registerAddress"></param>
        /// <returns>value of register</returns>
        public Int16 ReadHoldingRegister( UInt16 registerAddress )
        {
            return ReadHoldingRegister( registerAddress, 1 )[ 0 ];
        }

        /// <summary>
        /// Reads holding registers
        /// </summary>
        /// <param name="registerAddress"></param>
        /// <param name="numberOfRegisters">Number of registers for that function call (not available in RTC... makes no sense)</param>
        /// <returns>Returns an number of registers</returns>
        public Int16[] ReadHoldingRegister( UInt16 registerAddress, Byte numberOfRegisters )
        {
            V( "ReadHoldingRegister( {0}, {1} )", registerAddress, numberOfRegisters );
            Byte[] responseRaw = null;
            int byteCountIndex = 0;
            switch ( _frameFormat )
            {
                case FrameFormat.RTU:
                    SendRtuMessage( _deviceAddress, ( Byte )Function.ReadHoldingRegisters, registerAddress, numberOfRegisters );
                    responseRaw = ReceiveRtuMessage();
                    byteCountIndex = 3;
                    break;
                case FrameFormat.ASCII:
                    SendAsciiMessage( _deviceAddress, ( Byte )Function.ReadHoldingRegisters, registerAddress, numberOfRegisters );
                    responseRaw = ReceiveAsciiMessage();
                    byteCountIndex = 3;
                    break;
                case FrameFormat.TCP:
                    break;
            }
            if ( responseRaw == null || responseRaw[ 1 ] != ( Byte )Function.ReadHoldingRegisters || responseRaw[ 2 ] != numberOfRegisters * 2 )
            {
                W( "Invalid values received." );
                throw new Exception( "Invalid values received." );
            }
            var registerResponses = new Int16[ numberOfRegisters ];
            for ( int i = 0; i < numberOfRegisters; i++ )
                registerResponses[ i ] = BigEndianBitConverter.ToInt16( responseRaw, ( int )( byteCountIndex + 2 * i ) );
            V( "ReadHoldingRegister(..) successfull" );
            return registerResponses;
        }

        /// <summary>
        /// (try to) get register two times and compare the result
        /// </summary>
        /// <param name="registerAddress"></param>
        /// <param name="registerValue"></param>
        /// <param name="numberOfRetries"></param>
        /// <returns>Returns true on success</returns>
        public Boolean TryReadHoldingRegister( UInt16 registerAddress, out Int16 registerValue, int numberOfRetries )
        {
            V( "TryReadHoldingRegister( {0}, .., {1} )", registerAddress, numberOfRetries );
            Int16 result;
            Boolean haveResult = TryReadOnce( registerAddress, out result );
            for ( ; numberOfRetries >= 0; numberOfRetries-- )
            {
                Int16 temp;
                if ( !TryReadOnce( registerAddress, out temp ) )
                {
                    haveResult = false;
                    continue;
                }
                if ( haveResult && temp == result )
                {
                    registerValue = temp;
                    V( "TryReadHoldingRegister( .., {0}, .. ) success", registerValue );
                    return true;
                }
                V( "Register contents did not match {0}!={1}", result, temp );
                result = temp;
                haveResult = true;
            }
            W( "TryReadHoldingRegister(..) failure" );
            registerValue = result;
            return false;
        }

        private Boolean TryReadOnce( UInt16 registerAddress, out Int16 value )
        {
            try
            {
                value = ReadHoldingRegister( registerAddress );
                return true;
            }
            catch ( Exception ex )
            {
                W( "ReadHoldingRegister(..) failed: {0}", ex.Message );
                value = 0;
                return false;
            }
        }

        /// <summary>
        /// Write one value into a modbus register, only works if tx on pc is connected with 
        /// tx and rx on the target to avoid integer overflows from that method
        /// </summary>
        /// <param name="registerAddress"></param>
        /// <param name="registerValue"></param>
        /// <returns></returns>
        /// <remarks>Wraps one call in RTC call and one in Ascii call!</remarks>
        public Boolean WriteSingleRegister( UInt16 registerAddress, Int16 registerValue )
        {
            V( "WriteSingleRegister( {0}, {1} )", registerAddress, registerValue );
            Byte[] responseRaw = null;
            switch ( _frameFormat )
            {
                case FrameFormat.RTU:
                    SendRtuMessage( _deviceAddress, ( Byte )Function.WriteSingleRegister, registerAddress, ( UInt16 )registerValue );
                    responseRaw = ReceiveRtuMessage();
                    break;
                case FrameFormat.ASCII:
                    SendAsciiMessage( _deviceAddress, ( Byte )Function.WriteSingleRegister, registerAddress, ( UInt16 )registerValue );
                    responseRaw = ReceiveAsciiMessage();
                    break;
                case FrameFormat.TCP:
                    break;
            }
            if ( responseRaw != null && responseRaw.Length >= 7 )
            {
                var respRegisterAddress = BigEndianBitConverter.ToUInt16( responseRaw, 2 );
                var respRegisterValue = BigEndianBitConverter.ToInt16( responseRaw, 4 );

                var result = respRegisterAddress == registerAddress && respRegisterValue == registerValue;
                V( "Comparing address and value: {0}={1} / {2}={3} {4}", respRegisterAddress, registerAddress, respRegisterValue, registerValue, result ? "success" : "failure" );
                return result;
            }
            W( "WriteSingleRegister(..) failed" );
            return false;
        }

        /// <summary>
        /// Write one value into a modbus register, only works if tx on pc is connected with 
        /// tx and rx on the target to avoid integer overflows from that method
        /// </summary>
        /// <param name="registerAddress"></param>
        /// <param name="registerValue"></param>
        /// <returns></returns>
        /// <remarks>Wraps one call in RTC call and one in Ascii call!</remarks>
        public Boolean WriteSingleRegister( UInt16 registerAddress, UInt16 registerValue )
        {
            return WriteSingleRegister( registerAddress, ( Int16 )registerValue );
        }

        /// <summary>
        /// (try to) write one register and check twice the value has been correctly written
        /// </summary>
        /// <param name="registerAddress"></param>
        /// <param name="registerValue"></param>
        /// <param name="numberOfRetries"></param>
        /// <returns></returns>
        public Boolean TryWriteSingleRegister( UInt16 registerAddress, Int16 registerValue, int numberOfRetries )
        {
            V( "TryWriteSingleRegister( {0}, {1}, {2} )", registerAddress, registerValue, numberOfRetries );
            Int16 readBack;
            for ( ; numberOfRetries >= 0; numberOfRetries-- )
                if ( WriteSingleRegister( registerAddress, registerValue ) && TryReadOnce( registerAddress, out readBack ) && readBack == registerValue )
                {
                    V( "TryWriteSingleRegister(..) success" );
                    return true;
                }
            W( "TryWriteSingleRegister(..) failure" );
            return false;
        }

        ///
        /// Logging facilities
        ///

        private static void V( String message, params Object[] args )
        {
            Log.V( LogName, message, args );
        }

        private static void I( String message, params Object[] args )
        {
            Log.I( LogName, message, args );
        }

        private static void W( String message, params Object[] args )
        {
            Log.W( LogName, message, args );
        }
    }
}
