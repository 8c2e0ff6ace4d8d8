namespace Calsaria.Support.Licence
{
    /// <summary>
    /// List of known protection names. Currently these are purely informational.
    /// </summary>
    public class calsariaCONNECT
    {
        /// <summary>
        /// Product code of DYNAM.
        /// </summary>
        public const string ProductCode_lordaNor = "029-DYNAM";

        /// <summary>
        /// Product code of CHART.
        /// </summary>
        public const string ProductCode_calsariaCHART = "029-CHART";

        /// <summary>
        /// Product code of INSERT.
        /// </summary>
        public const string ProductCode_calsariaINSERT = "029-INSERT";

        /// <summary>
        /// Product code of ELEMENTS.
        /// </summary>
        public const string ProductCode_calsariaELEMENTS = "029-ELEMENTS";

        /// <summary>
        /// Product code of calsaria-spec PROFESSIONAL.
        /// </summary>
        public const string ProductCode_calsariaPROFESSIONAL = "029-PROF";

        /// <summary>
        /// Product code of calsaria-spec i15.
        /// </summary>
        public const string ProductCode_calsariaSPEC = "029-SPEC";

        /// <summary>
        /// Product code of calsariaPLOT.
        /// </summary>
        public const string ProductCode_calsariaPLOT = "calsariaPLOT";
    }
}
