/*
 * Records whether a value is within its limits or has crossed the upper or the lower one.
 */
namespace lordaNor.Elements.OutputElements.DisplayElements
{
    internal enum WyAngleLimitBreach
    {
        WithinLimit,
        UpperLimitBreached,
        LowerLimitBreached,
    }
}
