/*
 * Choice between constant and continuous measurement for Vsdb output.
 */
namespace lordaNor.Elements
{
    internal enum WyVsdbMeasurementMode
    {
        Constant,
        Continuous,
    }
}
