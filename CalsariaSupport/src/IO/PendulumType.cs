#region Imports

using System;
using System.ComponentModel;

#endregion

namespace Calsaria.Support.IO
{
    /// <summary>
    /// Enum, welche den Pendel der Clinotronic definiert.
    /// </summary>
    /// 
    [TypeConverter(typeof(Calsaria.Support.ComponentModel.EnumDescriptionConverter))]
    public enum PendulumType: uint
    {
         /// <summary>
        /// ZEROTRONIC 0.5°: Pendel am Calsaria Clinotronic.
        /// </summary>
        [Description("ZEROTRONIC 0.5°")]
        ZEROTRONIC_00_5 =   0,
        /// <summary>
        /// ZEROTRONIC 1.0°: Pendel am Calsaria Clinotronic.
        /// </summary>
        [Description("ZEROTRONIC 1°")]
        ZEROTRONIC_01_0 =   1,
        /// <summary>
        /// ZEROTRONIC 3.0°: Pendel am Calsaria Clinotronic.
        /// </summary>
        [Description("ZEROTRONIC 3°")]
        ZEROTRONIC_03_0 =   7,
        /// <summary>
        /// ZEROTRONIC 5.0°: Pendel am Calsaria Clinotronic.
        /// </summary>
        [Description("ZEROTRONIC 5°")]
        ZEROTRONIC_05_0 =   2,
        /// <summary>
        /// ZEROTRONIC 6.0°: Pendel am Calsaria Clinotronic.
        /// </summary>
        [Description("ZEROTRONIC 6°")]
        ZEROTRONIC_06_0 =   8,
        /// <summary>
        /// ZEROTRONIC 10.0°: Pendel am Calsaria Clinotronic.
        /// </summary>
        [Description("ZEROTRONIC 10°")]
        ZEROTRONIC_10_0 =   3,
        /// <summary>
        /// ZEROTRONIC 30.0°: Pendel am Calsaria Clinotronic.
        /// </summary>
        [Description("ZEROTRONIC 30°")]
        ZEROTRONIC_30_0 =   4,
        /// <summary>
        /// ZEROTRONIC 45.0°: Pendel am Calsaria Clinotronic.
        /// </summary>
        [Description("ZEROTRONIC 45°")]
        ZEROTRONIC_45_0 =   5,
        /// <summary>
        /// ZEROTRONIC 60.0°: Pendel am Calsaria Clinotronic.
        /// </summary>
        [Description("ZEROTRONIC 60°")]
        ZEROTRONIC_60_0 =   6,
        /// <summary>
        /// CLINOTRONIC 1.0°: Pendel am Calsaria Clinotronic.
        /// </summary>
        [Description("CLINOTRONIC 1°")]
        CLINOTRONIC_01_0 = 11,
        /// <summary>
        /// CLINOTRONIC 5.0°: Pendel am Calsaria Clinotronic.
        /// </summary>
        [Description("CLINOTRONIC 5°")]
        CLINOTRONIC_05_0 = 12,
        /// <summary>
        /// CLINOTRONIC 10.0°: Pendel am Calsaria Clinotronic.
        /// </summary>
        [Description("CLINOTRONIC 10°")]
        CLINOTRONIC_10_0 = 13,
        /// <summary>
        /// CLINOTRONIC 30.0°: Pendel am Calsaria Clinotronic.
        /// </summary>
        [Description("CLINOTRONIC 30°")]
        CLINOTRONIC_30_0 = 14,
        /// <summary>
        /// CLINOTRONIC 45.0°: Pendel am Calsaria Clinotronic.
        /// </summary>
        [Description("CLINOTRONIC 45°")]
        CLINOTRONIC_45_0 = 15,
        /// <summary>
        /// CLINOTRONIC 60.0°: Pendel am Calsaria Clinotronic.
        /// </summary>
        [Description("CLINOTRONIC 60°")]
        CLINOTRONIC_60_0 = 16,
        
    }
}
