using System;
using System.Globalization;
using System.ComponentModel;
using System.IO.Ports;
using System.Threading;

namespace Calsaria.Support.IO
{
    /// <summary>
    /// Allows to access an Elcomat.
    /// All values returned are in radian (rad).
    /// </summary>
    public class Elcomat
    {
        #region constants

        /// <summary>
        /// Factor to convert arcseconds to radian
        /// </summary>
        private const double dblArcsecToRad = (1.0 / (180.0 * 60.0 * 60.0)) * Math.PI;

        #endregion
        /// <summary>
        /// Represents the method that will handle NewValues events.
        /// </summary>
        /// <param _name="_x">Contains the new x value ( rad).</param>
        /// <param _name="_y">Contains the new y value ( rad).</param>
        public delegate void DelegateNewValues( double _x, double _y );
        public event DelegateNewValues eventNewValues;

        /// <summary>
        /// Represents the method that will handle SpecialButtonPressed events.
        /// </summary>
        /// <param _name="_bZapper">True if IR Zapper (service switch) is pressed.</param>
        public delegate void DelegateIRZapperPressed( bool _bZapper );
        public event DelegateIRZapperPressed eventIRZapperPressed;

        /// <summary>
        /// Represents the method that will handle ExitKeyPressed events.
        /// </summary>
        /// <param _name="_bExitKey">True if exit key is pressed.</param>
        public delegate void DelegateExitKeyPressed( bool _bExitKey );
        public event DelegateExitKeyPressed eventExitKeyPressed;

        /// <summary>
        /// Holds the serial port.
        /// </summary>
        private readonly SerialPort serialPort = new SerialPort();

        /// <summary>
        /// background-worker to continually get elcomat values.
        /// </summary>
        private readonly BackgroundWorker bgwReadValues = new BackgroundWorker();

        /// <summary>
        /// Contains the name of the device.
        /// </summary>
        string sDeviceName = "ELCOMAT";
        public string DeviceName
        {
            get { return sDeviceName; }
        }

        /// <summary>
        /// Contains the serial number of the device. At the moment the return
        /// value of the Elcomat command "D" is not clear. Therefor an empty
        /// string is returned.
        /// </summary>
        string sSerialNumber = "";
        public string SerialNumber
        {
            get { return sSerialNumber; }
        }

        /// <summary>
        /// Contains the build date of the device.
        /// </summary>
        DateTime dtBuildDate = DateTime.MinValue;
        public DateTime BuildDate
        {
            get { return dtBuildDate; }
        }

        /// <summary>
        /// Contains the focal length in millimeters (mm).
        /// </summary>
        double dblFocalLength = double.NaN;
        public double FocalLength
        {
            get { return dblFocalLength; }
        }

        bool bIRZapper;
        /// <summary>
        /// Status of IR-Zapper ( or service switch )
        /// </summary>
        public bool ZapperStatus
        {
            get { return bIRZapper; }
        }

        bool bExitKey;
        /// <summary>
        /// Status of Exit-Key
        /// </summary>
        public bool ExitKey
        {
            get { return bExitKey; }
        }

        double x = double.NaN;
        public double X
        {
            get { return x; }
        }

        double y = double.NaN;
        public double Y
        {
            get { return y; }
        }

        /// <summary>
        /// Instantiates a new instance of the Elcomat class.
        /// </summary>
        public Elcomat()
        {
            bgwReadValues.WorkerReportsProgress = true;
            bgwReadValues.WorkerSupportsCancellation = true;
            bgwReadValues.DoWork += bgwReadValues_DoWork;
            bgwReadValues.ProgressChanged += bgwReadValues_ProgressChanged;
        }

        /// <summary>
        /// Connects to the elcomat on the specified COM port.
        /// </summary>
        /// <param _name="_sCOMPort">name of the serial port, i.e. COM3</param>
        /// <returns>true if device found, false if error or no device found</returns>
        public bool Connect( string sCOMPort )
        {
            if ( !serialPort.IsOpen )
            {
                serialPort.PortName = sCOMPort;
                serialPort.BaudRate = 19200;
                serialPort.Parity = Parity.None;
                serialPort.StopBits = StopBits.One;
                serialPort.Handshake = Handshake.None;
                serialPort.ReadTimeout = 500;
                serialPort.WriteTimeout = 500;

                try
                {
                    serialPort.Open();

                    string sElcomatInfos = GetDeviceInfo();
                    if ( sElcomatInfos.Trim() == "" )
                    {
                        serialPort.Close();
                        serialPort.Dispose();
                        return false;
                    }
                    else if ( sElcomatInfos.Contains( "ELCOMAT" ) )
                    {
                        return true;
                    }

                }
                catch
                {
                }
            }

            return serialPort.IsOpen;
        }

        /// <summary>
        /// Closes the serial port.
        /// </summary>
        public void Disconnect()
        {
            if ( serialPort != null && serialPort.IsOpen )
            {
                serialPort.Close();
                serialPort.Dispose();
            }
        }

        /// <summary>
        /// Requests device informations from the elcomat.
        /// Stores the result internally and returns it as a
        /// string if requested.
        /// </summary>
        /// <returns>string containing device informations - always starts with the device name.
        /// String is empty ( "" ) when no valid reply from elcomat.</returns>
        public string GetDeviceInfo()
        {
            string result = "";
            if ( serialPort.IsOpen )
            {
                serialPort.Write( "s\n" );  // stops the output of data
                Thread.Sleep( 20 );         // wait for elcomat to stop! (otherwise can result in incomplete message)
                serialPort.DiscardInBuffer();
                serialPort.Write( "d\n" );
                try
                {
                    string sResponse = serialPort.ReadTo( "\r" );
                    string[] sElcomatInfos = sResponse.Split();

                    if ( sElcomatInfos.Length == 6 && sElcomatInfos[ 0 ] == "8" )
                    {
                        sSerialNumber = sElcomatInfos[ 1 ];
                        dtBuildDate = new DateTime( Convert.ToInt32( sElcomatInfos[ 4 ] ), Convert.ToInt32( sElcomatInfos[ 3 ] ), Convert.ToInt32( sElcomatInfos[ 2 ] ) );
                        dblFocalLength = Convert.ToDouble( sElcomatInfos[ 5 ], CultureInfo.InvariantCulture );
                        result = sDeviceName + "; " + sSerialNumber + "; " + dtBuildDate.ToShortDateString() + "; " + dblFocalLength.ToString( "0.0" );
                    }

                }
                catch
                {
                    return "";
                }
            }

            return result;
        }

        /// <summary>
        /// Starts reading the values from the elcomat.
        /// When a new value is read, an event is fired.
        /// </summary>
        public void StartReading()
        {
            if ( serialPort.IsOpen )
            {
                serialPort.ReadExisting();
                serialPort.Write( "A\n" );
                bgwReadValues.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Stops reading the values from the elcomat ( if started with "StartReading" ).
        /// </summary>
        public void StopReading()
        {
            if ( serialPort.IsOpen )
            {
                serialPort.Write( "s\n" );  // causes elcomat stops sending data
                serialPort.ReadExisting();  // reads the "C cr" response

                bgwReadValues.CancelAsync();
                while ( bgwReadValues.IsBusy )
                {
                    System.Windows.Forms.Application.DoEvents();
                }
            }
        }

        /// <summary>
        /// Retrieves a single value from the elcomat ( proc. take abt 10ms ).
        /// This is a polled measurement, i.e. "ThreadSafe".
        /// The proper way is to start the "Alignment Mode" with "A" and
        /// watch for the result (with "GetSingleValue" the time goal is missed sometimes).
        /// Only for test purpose.
        /// </summary>
        /// <param _name="x"></param>
        /// <param _name="y"></param>
        /// <returns>true if data received succsefull</returns>
        public bool GetSingleValue( out double x, out double y )
        {
            bool bDataOk = false;
            x = double.NaN;
            y = double.NaN;

            if ( serialPort.IsOpen )
            {
                serialPort.ReadExisting();

                serialPort.Write( "a\n" );

                string sResponse;
                try
                {
                    sResponse = serialPort.ReadTo( "\r" );
                    bDataOk = true;
                }
                catch
                {
                    return false;
                }

                ReadAbsoluteMessage( sResponse, out bIRZapper, out bExitKey, out x, out y );
            }

            return bDataOk;
        }


        private bool ReadAbsoluteMessage( string _sAbsolutMessage, out bool _bZapper, out bool _bExitKey, out double _x, out double _y )
        {
            bool bDataOk = false;
            _bZapper = false;
            _bExitKey = false;
            _x = double.NaN;
            _y = double.NaN;

            char[] charSeparators = new char[] { ' ', '\x20', ' ' }; // blank, "space", "0xA0", blank (many blanks replaced by one)
            string[] sAbsMessageContent = _sAbsolutMessage.Split( charSeparators );

            int intAvailabilitymask = Convert.ToInt16( sAbsMessageContent[ 1 ] );
            if ( ( intAvailabilitymask & 1 ) == 1 ) // bit 0 : x-wert
            {
                _x = Convert.ToDouble( sAbsMessageContent[ 2 ], CultureInfo.InvariantCulture ) * dblArcsecToRad;
                bDataOk = true;
            }
            if ( ( ( intAvailabilitymask % 10 ) & 2 ) == 2 ) // bit 1 : y-wert
            {
                _y = ( sAbsMessageContent[ 3 ] == "" || sAbsMessageContent[ 3 ] == "-" ) ? double.NaN : Convert.ToDouble( sAbsMessageContent[ 3 ], CultureInfo.InvariantCulture ) * dblArcsecToRad;
                bDataOk = true;
            }
            _bZapper = ( ( ( intAvailabilitymask / 10 ) & 1 ) == 1 ); // bit 2 : zapper
            _bExitKey = ( ( ( intAvailabilitymask / 10 ) & 2 ) == 2 ); // bit 3 : exit key 

            Thread.Sleep( 0 );

            return bDataOk;
        }


        /// <summary>
        /// Is a do_some_work event handler for reading values from the elcomat.
        /// </summary>
        /// <param _name="sender"></param>
        /// <param _name="e"></param>
        private void bgwReadValues_DoWork( object sender, DoWorkEventArgs e )
        {
            string sAbsoluteMessage = "";

            while ( !bgwReadValues.CancellationPending )
            {
                if ( serialPort.IsOpen )
                {
                    Thread.Sleep( 0 );      // let other process the serial port if neccessary
                    try
                    {
                        sAbsoluteMessage = serialPort.ReadTo( "\r" );
                    }
                    catch
                    {
                        sAbsoluteMessage = "";
                    }
                    bgwReadValues.ReportProgress( 39, sAbsoluteMessage );
                }
                else
                {
                    bgwReadValues.CancelAsync();
                }
                Thread.Sleep( 0 );
            }
        }

        /// <summary>
        /// This is a report progress event handler for reading values
        /// from the elcomat ( triggers the event "NewValues" ).
        /// </summary>
        /// <param _name="sender"></param>
        /// <param _name="e"></param>
        private void bgwReadValues_ProgressChanged( object sender, ProgressChangedEventArgs e )
        {
            bool bZapper = false;
            bool bExitKey = false;

            string sReceivedMessage = (string)e.UserState;

            if ( sReceivedMessage.Length > 0 )
            {
                try
                {
                    ReadAbsoluteMessage( sReceivedMessage, out bZapper, out bExitKey, out x, out y );
                }
                catch ( Exception )
                {
                    return;
                }
            }

            RaiseEvents( bZapper, bExitKey, x, y );
        }

        private void RaiseEvents( bool _bZapper, bool _bExitKey, double _x, double _y )
        {
            DelegateNewValues handlerNewValues = eventNewValues;
            if ( handlerNewValues != null )
            {
                handlerNewValues( x, y );
            }

            // only trigger event if a change of IRZapper Status occured
            if ( _bZapper && _bZapper != bIRZapper )
            {
                bIRZapper = _bZapper;
                DelegateIRZapperPressed handlerZapper = eventIRZapperPressed;
                if ( handlerZapper != null )
                {
                    handlerZapper( bIRZapper );
                }
            }
            bIRZapper = _bZapper;

            // only trigger event if a change of ExitKey occured
            if ( _bExitKey && _bExitKey != bExitKey )
            {
                bExitKey = _bExitKey;
                DelegateExitKeyPressed handlerExitKey = eventExitKeyPressed;
                if ( handlerExitKey != null )
                {
                    handlerExitKey( bExitKey );
                }
            }
            bExitKey = _bExitKey;
        }
    }
}
