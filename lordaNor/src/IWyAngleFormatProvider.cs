/*
 * Implemented by anything that carries its own angle format preset plus a flag for using the
 * default format instead.
 */
using System.ComponentModel;

namespace lordaNor
{
    public interface IWyAngleFormatProvider
    {
        [Browsable(true)][Category("Angle Format Provider")]WyDynamAngleFormatPreset AngleFormatPreset { get; set; }
        [Browsable(true)][Category("Angle Format Provider")]bool UsesDefaultAngleFormat { get; set; }
    }
}
