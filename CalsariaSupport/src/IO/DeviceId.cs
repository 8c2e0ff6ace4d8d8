/*
 * Names the device types by explicit numeric value, each with a Description text. The
 * TypeConverter attribute routes string conversions made through TypeDescriptor to
 * EnumDescriptionConverter, so conversion to string goes through that converter's Description
 * call.
 */
using System;
using System.ComponentModel;
using Calsaria.Support.ComponentModel;

namespace Calsaria.Support.IO
{
    [TypeConverter(typeof(EnumDescriptionConverter))]
    public enum DeviceId
    {
        [Description("ZEROTRONIC Type 1")]
        Zerotronic1 = 1,
        [Description("ZEROTRONIC Type 2")]
        Zerotronic2 = 2,
        [Description("ZEROTRONIC Type 3")]
        Zerotronic3 = 3,
        [Description("MINILEVEL NT")]
        MinilevelNt = 4,
        [Description("Levelmeter 2000")]
        Levelmeter2000 = 5,
        [Description("Clinotronic PLUS")]
        ClinotronicPlus = 6,

        /// <summary>
        /// These values are hexadecimal: 0x10 to 0x12 are 16 to 18, and 0x15 and 0x16 below are 21
        /// and 22, so no value repeats another member's. The order of members in the source does
        /// not affect their values.
        /// </summary>
        [Description("Mini TC Europa")]
        MiniTcEu = 0x10,
        [Description("Mini TC US")]
        MiniTcUs = 0x11,
        [Description("Multi TC")]
        MultiTc = 0x12,

        [Description("ZEROMATIC 22")]
        Zeromatic22 = 0x16,
        [Description("ZEROMATIC 21")]
        Zeromatic21 = 0x15,
        
        [Description("BlueCLINO")]
        BlueClino = 29,
        [Description("BlueLEVEL")]
        BlueLevel = 30,
        [Description("BlueTC")]
        BlueTc = 31,
        [Description("BlueMETER")]
        BlueMeter = 32,
        [Description("BlueMETER SIGMA")]
        BlueMeterSigma = 33,
        [Description("calsariaCLINO-3D")]
        CalsariaClino3D= 34,
        [Description("NivelSWISS-D")]
        NivelSwissD = 35,
        [Description("calsariaCUBE")]
        CalsariaCube = 36,
        [Description("BlueLEVEL-2D")]
        BlueLevel2D = 37,

        /// <summary>
        /// The values are not contiguous; casting a number that falls in a gap, such as 7, yields
        /// an unnamed DeviceId.
        /// </summary>
        [Description("Analog 1D")]
        Analog1D = 50,
        [Description("Clinotronic S")]
        ClinotronicS = 51,
        [Description("ZEROTRONIC 4")]
        Zerotronic4 = 60,
        [Description("ZEROTRONIC 4C")]
        Zerotronic4C = 61
    }
}
