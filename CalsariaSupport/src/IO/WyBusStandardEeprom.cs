/*
 * Holds an instrument's calibration record as a 4096-byte image whose typed fields share memory
 * with the raw byte buffer. Setting a property changes the bytes sent to the device, and setting
 * bytes changes what the properties return. Records are filled one byte per bus call with
 * ReadEeprom and sent back as a single page write from address 0. A transfer covers either the
 * first 158 bytes or the whole image. Every write recomputes the checksum first, so the stored
 * value matches the bytes that go out.
 */
using System;
using System.Runtime.InteropServices;

namespace Calsaria.Support.IO
{
 [StructLayout(LayoutKind.Explicit)]
 public unsafe struct WyBusStandardEeprom
 {
  #region Const

  /// <summary>
  /// 158 is the checksum offset 154 plus its four bytes, so a header transfer ends exactly after
  /// the checksum.
  /// </summary>
  private const int _HeaderSize = 158;
  private const int _FullSize = 0x1000;
  #endregion

  #region private fields

    /// <summary>
    /// Each typed field below starts inside this buffer. Bytes that no field covers, for example 42
    /// to 61, can be reached only through the indexer.
    /// </summary>
    [FieldOffset( 0)]
    internal fixed byte _bytes[_FullSize];

    [FieldOffset(0)] 
    private byte _deviceAddress;
    [FieldOffset(1)]
    private HardwareType _hardWareType;
    [FieldOffset(2)]
    private float _absoluteZeroOffset;
    [FieldOffset(6)]
    private float _relativeZeroOffset;
    [FieldOffset(10)]
    private Int32 _serialNumber;
    [FieldOffset(14)]
    private PendulumType _pendulumType;
    [FieldOffset(30)]
    private float _zeroCompensation;
    [FieldOffset(34)]
    private float _positiveCompensation;
    [FieldOffset(38)]
    private float _negativeCompensation;
    [FieldOffset(62)]
    private Int64 _timeStamp;
    [FieldOffset(70)]
    private SetInformationList _setInformationList;
    [FieldOffset(154)]
    private UInt32 _checksum;
  #endregion

  #region Public Properties

      /// <summary>
      /// Pins the buffer for each access and reads or writes one byte through a pointer; an index
      /// of 4096 or more throws IndexOutOfRangeException.
      /// </summary>
      unsafe public byte this[int index]
      {
          get
          {
              if (index >= _FullSize)
                  throw new IndexOutOfRangeException();
              fixed (byte* ptr = &_bytes[0]){
               return ptr[index];
              }
          }
          set
          {
              if (index >= _FullSize)
                  throw new IndexOutOfRangeException();
              fixed (byte* ptr = &_bytes[0])
              {
                   ptr[index] = value;
              }
          }
      }

      /// <summary>
      /// Builds a new 4096-byte copy through the indexer, so changing the returned array does not
      /// change the record.
      /// </summary>
      public byte[] ByteArray
      {
          get
          {
              var result = new byte[_FullSize];
              for (var i = 0; i < _FullSize; i++)
                  result[i] = this[i];
              return result;
          }
      }


      public byte DeviceAddress
      {
          get { return _deviceAddress; }
          set { _deviceAddress = value; }
      }

      public HardwareType HardwareType
      {
          get { return _hardWareType; }
          set { _hardWareType = value; }
      }

      public float AbsoluteZeroOffset
      {
          get { return _absoluteZeroOffset; }
          set { _absoluteZeroOffset = value; }
      }

      public float RelativeZeroOffset
      {
          get { return _relativeZeroOffset; }
          set { _relativeZeroOffset = value; }
      }

      public string SerialNumber
      {
          get { return WyBusBasic.ConvertSerialNumber(_serialNumber); }
          set { _serialNumber = WyBusBasic.ConvertSerialNumber(value); }
      }

      public PendulumType PendulumType
      {
          get { return _pendulumType; }
          set { _pendulumType = value; }
      }

      public float ZeroCompensation
      {
          get { return _zeroCompensation; }
          set { _zeroCompensation = value; }
      }

      public float PositiveCompensation
      {
          get { return _positiveCompensation; }
          set { _positiveCompensation = value; }
      }

      public float NegativeCompensation
      {
          get { return _negativeCompensation; }
          set { _negativeCompensation = value; }
      }

      /// <summary>
      /// Stored as raw ticks; the getter labels them UTC whatever kind the assigned DateTime had.
      /// </summary>
      public DateTime TimeStamp
      {
          get
          {
              try
              {
                  return new DateTime(_timeStamp, DateTimeKind.Utc);
              }
              catch (Exception)
              {
                  // A tick count outside DateTime's range, such as a negative value, makes the
                  // constructor throw, and the record then reports DateTime.MinValue instead of
                  // failing.
                  return DateTime.MinValue;
              }
          }
          set { _timeStamp = value.Ticks; }
      }

      public SetInformationList SetInformations
      {
          get { return _setInformationList; }
          set { _setInformationList = value; }
      }

      public UInt32 Checksum
      {
          get { return _checksum; }
          set { _checksum = value; }
      }

      private bool ChecksumValid
      {
          get { return _checksum == CalculateChecksum(); }
      }

  #endregion

  #region Constructors
   /// <summary>
   /// this() zeroes the whole image first, so after only the header is read, bytes 158 to 4095 stay
   /// zero.
   /// </summary>
   public WyBusStandardEeprom(WyBusBasic wyBus) : this()
   {
    ReadHeaderFromDevice(wyBus);
   }

 #endregion
   
   #region IO
   public void ReadHeaderFromDevice(WyBusBasic wyBus)
   {  ReadFromDevice(wyBus,_HeaderSize);  }

   public void ReadFromDevice(WyBusBasic wybus)
   {  ReadFromDevice(wybus,_FullSize);  }

   /// <summary>
   /// Fills positions 0 to size-1; later bytes keep their previous contents.
   /// </summary>
   void ReadFromDevice(WyBusBasic wyBus,int size)
   {
       for (var i = 0; i < size; i++)
           this[i] = wyBus.ReadEeprom(i);
   }


   public bool WriteHeaderToDevice(WyBusBasic wyBus)
   { return WriteToDevice(wyBus,_HeaderSize);}


   public bool WriteToDevice(WyBusBasic wyBus)
   { return WriteToDevice(wyBus,_FullSize); }

   /// <summary>
   /// Passes the full array but asks the bus to write only size bytes. The bus's own result is
   /// returned, and any exception it throws becomes false.
   /// </summary>
   bool WriteToDevice(WyBusBasic wyBus, int size)
   {
       _checksum = CalculateChecksum();
       try
       {
           return wyBus.WriteEepromPage(0, ByteArray, size);
       }catch (Exception)
       {
           return false;
       }
   }

   /// <summary>
   /// Adds bytes 18 through 153, so bytes 0 to 17 and the checksum itself are not covered. The
   /// largest possible sum is 136 × 255 = 34680; if each of those bytes is 2, the result is 272.
   /// </summary>
   public UInt32 CalculateChecksum()
   {
       UInt32 sum=0;
       for (var i = 18; i < 154; i++)
           sum += this[i];
       return sum;
   }
   #endregion

 }
}
