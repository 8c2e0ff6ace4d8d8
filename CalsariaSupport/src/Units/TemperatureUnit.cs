/*
 * Lists temperature units, each with a TemperatureUnitAttribute holding a symbol, a pattern
 * matching an optional degree sign plus the letter or full name, and a resource key.
 */
#region Imports


#endregion

namespace Calsaria.Support.Units
{
    /// <summary>
    /// Avilable temperature units
    /// </summary>
    public enum TemperatureUnit
    {
        [TemperatureUnitAttribute("°K", @"[°]?K(elvin)?", "Temperature_Kelvin")]
        Kelvin = 0, 

        [TemperatureUnitAttribute("°C", @"[°]?C(elsius)?", "Temperature_Celsius")]
        Celsius  = 1, 

        [TemperatureUnitAttribute("°F", @"[°]?F(arenheit)?", "Temperature_Farenheit")]
        Fahrenheit =2, 
         
        [TemperatureUnitAttribute("°R", @"[°]?R(ankine)?", "Temperature_Rankine")]
        Rankine = 3 
    }
}
