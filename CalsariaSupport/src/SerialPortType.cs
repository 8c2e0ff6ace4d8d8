namespace Calsaria.Support
{
    /// <summary>
    /// How the serial port is achieved.
    /// </summary>
    public enum SerialPortType
    {
        Unknown,
        BuiltIn,
        USB,
        Bluetooth,
        Disencouradged
    } 
}
