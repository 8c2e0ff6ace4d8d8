/*
 * Licence bits; AllAvailable combines both flags: 0x01 | 0x02 = 0x03.
 */
using System;

namespace lordaNor.Security
{
    [Flags]
    public enum WyLicenceFlag
    {
        LordaNor = 0x01,
        CalsariaChart = 0x02,

        AllAvailable = LordaNor | CalsariaChart,
    }
}
