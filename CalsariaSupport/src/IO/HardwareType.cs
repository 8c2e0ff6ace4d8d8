#region Imports

using System.ComponentModel;

#endregion

namespace Calsaria.Support.IO
{
    /// <summary>
    /// Eigenschaft, welche den Typ der Hardware definiert.
    /// </summary>
    /// 
    [TypeConverter(typeof(Calsaria.Support.ComponentModel.EnumDescriptionConverter))]
    public enum HardwareType : byte
    {
        /// <summary>
        ///  Error.
        /// </summary>
        [Description("Nicht gesetzt.")]
        Error = 0xFF,
        /// <summary>
        ///  FPGA.
        /// </summary>
        [Description("FPGA")]
        FPGA = 0x00,
        /// <summary>
        ///  ZERTRONIC. ( CALSARIA MODEL WZRO )
        /// </summary>
        [Description("ZERTRONIC ASIC")]
        ASIC_ZEROTRONIC = 0x01,
        /// <summary>
        ///  ZEROMATIC. ( CALSARIA MODEL WZRO )
        /// </summary>
        [Description("ZEROMATIC ASIC")]
        ACIS_ZEROMATIC = 0x02,
        /// <summary>
        ///  ZERTRONIC 29. ( CALSARIA MODEL WZRO )
        /// </summary>
        [Description("ZEROTRONIC ASIC 29")]
        ASIC_ZEROTRONIC_29 = 0x03,
        /// <summary>
        ///  ZERTRONIC 29 R. ( CALSARIA MODEL WZRO )
        /// </summary>
        [Description("ZEROTRONIC 29 R")]
        AXIS_ZEROTRONIC_29_R = 0x04,
        /// <summary>
        ///  MINILEVEL NT. ( CALSARIA MODEL WZG )
        /// </summary>
        [Description("MINILEVEL NT")]
        MINILEVEL_NT = 0x05,
        /// <summary>
        /// ZERTRONIC ASIC 97: ( CALSARIA MODEL WZRO )
        /// </summary>
        [Description("ZEROTRONIC 97")]
        ASIC_ZEROTRONIC_97 = 0x07,
        /// <summary>
        /// ZERTRONIC ASIC 98: ( CALSARIA MODEL WZRO )
        /// </summary>
        [Description("ZEROTRONIC 98")]
        ASIC_ZEROTRONIC_98 = 0x08,
        /// <summary>
        /// REMOTE LED.
        /// </summary>
        [Description("Remote LED")]
        REMOTE_LED = 0x09,
        /// <summary>
        /// CLINOTRONIC PLUS: ( CALSARIA MODEL WZC PROTOTYPE )
        /// </summary>
        [Description("CLINOTRONIC PLUS ( Prototype )")]
        PIC17_CLINO_PLUS_PROTO = 0x0A,
        /// <summary>
        /// CLINOTRONIC PLUS: ( CALSARIA MODEL WZC )
        /// </summary>
        [Description("CLINOTRONIC PLUS ( PIC17 )")]
        PIC17_CLINO_PLUS = 0x0B,
        /// <summary>
        /// CLINOTRONIC PLUS 2: ( CALSARIA MODEL WZC2 )
        /// </summary>
        [Description("CLINOTRONIC PLUS ( PIC18 )")]
        PIC18_CLINO_HLS = 0x0C,
        /// <summary>
        /// ZERO PLUS / HLS BOARD 1: ( CALSARIA MODEL ZEROPLUS )
        /// </summary>
        [Description("ZERO PLUS")]
        PIC17_ZERO_PLUS = 0x0D,
        /// <summary>
        /// ZERO PLUS / HLS BOARD 2: ( CALSARIA MODEL ZEROHLS )
        /// </summary>
        [Description("ZERO HLS")]
        PIC18_ZERO_HLS = 0x0E,
        /// <summary>
        /// CLINOTRONIC S 2: ( CALSARIA MODEL WZC2 )
        /// </summary>
        [Description("CLINOTRONIC S rev.C")]
        CLINOTRONIC_S_REV_C = 0x0F,
        /// <summary>
        /// ZEROTRONIC C (PIC32): ( CALSARIA MODEL WZRO2 )
        /// </summary>
        [Description("ZEROTRONIC C (PIC32)")]
        ZEROTRONIC_C_PIC32_REV_A = 0x10,
        /// <summary>
        /// CLINOTRONIC Cube 2: ( CALSARIA MODEL WZC )
        /// </summary>
        [Description("calsariaCUBE rev.B")]
        CALSARIA_CUBE_REV_B = 0x11,

        /// <summary>
        /// CLINOTRONIC Cube 2: ( CALSARIA MODEL WZC )
        /// </summary>
        [Description("calsariaCUBE 2 Axes")]
        CALSARIA_CUBE_2_AXES = 0x12,
    }
}
