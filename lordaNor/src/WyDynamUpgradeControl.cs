/*
 * Declares three enums: how existing files are handled, local time versus UTC, and which of the
 * two applications is running.
 */
using System.Windows.Forms;
using lordaNor.Resources;
using lordaNor.WyBus;

namespace lordaNor
{
    internal enum WyFileCreationHandling
    {
        AlwaysAsk,
        AskWhenExists,
        AlwaysOverwrite,
    }

    internal enum WyTimeZone
    {
        Localtime,
        UTC,
    }

    internal enum ApplicationType
    {
        LordaNor,
        CalsariaChart,
    }
}
