namespace Calsaria.Support.Licence
{
    /// <summary>
    /// Available protection types.
    /// </summary>
    public enum ProtectionType : int
    {
        /// <summary>
        /// No protection type.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Hasp HL Sentinel Dinkey Dongle Pro protection.
        /// </summary>
        DinkeyDonglePro = 1,
        /// <summary>
        /// CopyMinder protection.
        /// </summary>    
        CopyMinder = 2,
        /// <summary>
        /// calsariaCONNECT protection.
        /// </summary>    
        calsariaCONNECT = 3,
    }

    /// <summary>
    /// Clinotonic Plus - Zertraonic Features.
    /// </summary>
    public enum enmFeatures: int
    {
        /// <summary>
        /// Insert option.
        /// </summary>
        calsariaINSERT = 0x00,
        /// <summary>
        /// Professional Foot option.
        /// </summary>        
        calsariaELEMENTS = 0x09,
        /// <summary>
        /// Professional option.
        /// </summary>
        calsariaPROFESSIONAL = 0x8f,
        /// <summary>
        /// Special modell option.
        /// </summary>
        calsariaSPEC = 0xffff,
        /// <summary>
        /// lordaNor option.
        /// </summary>
        lordaNor = 0x00,
        /// <summary>
        /// calsariaCHART option.
        /// </summary>        
        calsariaCHART = 0x01
    }
}
