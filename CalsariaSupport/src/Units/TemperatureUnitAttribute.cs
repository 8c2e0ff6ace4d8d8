/*
 * Tags a temperature unit with its postfix, matching pattern and resource name; conversions happen
 * in switch formulas, since temperatures need offsets.
 */
namespace Calsaria.Support.Units
{
    public class TemperatureUnitAttribute : UnitAttribute
    {
        #region constructor and destructor
        public TemperatureUnitAttribute(string name, string regexString, string humanFriendlyResourceName) : base(name, regexString, humanFriendlyResourceName)
        {
        }
        #endregion
    }
}
