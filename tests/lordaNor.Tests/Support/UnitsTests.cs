/*
 * xunit tests of the unit helpers for angle, length, temperature and time, each checking parsing
 * of text with or without a unit postfix, conversion to and from the base value, and formatting
 * with given digit settings. Bad input is checked as false from TryParse, a UnitParseException or
 * TimeSpanFormatterException, or NaN, depending on the helper. The last test types into a
 * TimeUnitTextBox on a shown form by sending raw key messages.
 */
using System;
using System.Windows.Forms;
using Calsaria.Support.Controls;
using Calsaria.Support.Units;
using Xunit;

namespace lordaNor.Tests.Support
{
    public class UnitsTests
    {
        [Fact]
        public void AngleParsesFormatsAndConverts()
        {
            // "90°" comes back in radians; the third argument compares to nine decimal places.
            Assert.Equal(Math.PI / 2, Angle.Parse("90°"), 9);
            // the text's own postfix wins over the default unit passed in, and the unit found is
            // returned beside the value in radians.
            Assert.True(Angle.TryParse("1.5 mm/m", AngleUnit.Radian, out AngleUnit unit, out double radian));
            Assert.Equal(AngleUnit.MilliMeterPerMeter, unit);
            // a slope of 1.5 mm per meter is 0.0015, taken as the tangent of the angle, so the
            // expected radians are its arctangent.
            Assert.Equal(Math.Atan(0.0015), radian, 12);
            // ConvertTo goes from radians back into the unit, so the round trip gives 1.5 again;
            // ConvertFrom goes the other way, 180° to π.
            Assert.Equal(1.5, AngleUnit.MilliMeterPerMeter.ConvertTo(radian), 9);
            Assert.Equal(Math.PI, AngleUnit.Degree.ConvertFrom(180), 12);
            Assert.Equal("-45.00° deg", Angle.ToString(-Math.PI / 4, AngleUnit.Degree));
            // π/120 rad is 1.5°, that is 1°30'00", shown here with a plus sign and two-digit
            // degrees.
            Assert.Equal("+01°30'00\"", Angle.ToString(Math.PI / 120, AngleUnit.Degree_dms, new UnitFormatSettings(2, 0), false, 1, true, false));
        }

        [Fact]
        public void AngleRejectsTextWithoutUnitOrNumber()
        {
            // no number and no unit: TryParse answers false, while Parse and the constructor below
            // throw.
            Assert.False(Angle.TryParse("abc", AngleUnit.Radian, out double _));
            Assert.Throws<UnitParseException>(() => AngleUnitExtensionMethods.Parse("12 parsnips"));
            Assert.Throws<UnitParseException>(() => new Angle("no angle"));
        }

        [Fact]
        public void LengthParsesFormatsAndConverts()
        {
            // null is passed as default unit, so the postfix must name the unit; the length comes
            // back in meters.
            Assert.True(LengthUnitExtensionMethods.TryParse(out LengthUnit unit, out double meters, "2.5 km", null));
            Assert.Equal(LengthUnit.Kilometer, unit);
            Assert.Equal(2500, meters, 9);
            Assert.Equal(0.3048, LengthUnit.Feet.ToMeters(1), 12);
            // a furlong is ten chains and a chain a hundred links; going through meters checks
            // that the factors agree.
            Assert.Equal(10, LengthUnit.Chain.FromMeters(LengthUnit.Furlongs.ToMeters(1)), 9);
            Assert.Equal(100, LengthUnit.Links.FromMeters(LengthUnit.Chain.ToMeters(1)), 9);
            Assert.True(LengthUnit.Miles.IsImperial());
            // 1500 m in kilometers is 1.5, written with two decimals.
            Assert.Equal("1.50km", Length.ToString(LengthUnit.Kilometer, 1500, new UnitFormatSettings(1, 2)));
            // the cast from a string parses it like the constructor does.
            Assert.Equal(0.25, ((Length)"25 cm").InMeters, 9);
            // the mile's own short postfix, which does not take the millimeter for miles
            Assert.True(LengthUnitExtensionMethods.TryParse(out unit, out meters, "5 mi", null));
            Assert.Equal(LengthUnit.Miles, unit);
            // the full word parses as millimeters: 5 mm is 0.005 m.
            Assert.True(LengthUnitExtensionMethods.TryParse(out unit, out meters, "5 millimeter", null));
            Assert.Equal(0.005, meters, 12);
        }

        [Fact]
        public void LengthWithoutUnitUsesDefaultOrFails()
        {
            // a bare number takes the default unit: 3 mm gives 0.003 m.
            Assert.True(LengthUnitExtensionMethods.TryParse(out _, out double meters, "3", LengthUnit.Millimeter));
            Assert.Equal(0.003, meters, 12);
            Assert.False(LengthUnitExtensionMethods.TryParse(out _, out _, "abc", null));
            Assert.Throws<UnitParseException>(() => new Length("abc"));
        }

        [Fact]
        public void TemperatureParsesFormatsAndConverts()
        {
            // 25 °C is 298.15 K, and "F" alone is read as Fahrenheit: 32 °F is 273.15 K.
            Assert.Equal(298.15, Temperature.Parse("25 °C", TemperatureUnit.Kelvin), 9);
            Assert.Equal(273.15, Temperature.Parse("32 F", TemperatureUnit.Kelvin), 9);
            Assert.Equal(300, Temperature.Parse("300", TemperatureUnit.Kelvin), 9);
            // Rankine is kelvin times 1.8: 273.15 × 1.8 = 491.67.
            Assert.Equal(491.67, TemperatureUnit.Rankine.FromKelvin(273.15), 9);
            Assert.Equal("32.00 °F", Temperature.ToString(273.15, TemperatureUnit.Fahrenheit, new UnitFormatSettings(1, 2)));
            Assert.Equal(TemperatureUnit.Fahrenheit, TemperatureUnitExtensionMethods.ByRegionInfo(new System.Globalization.RegionInfo("US")));
        }

        [Fact]
        public void TemperatureWithoutNumberIsNaN()
        {
            // text without a number gives NaN instead of throwing.
            Assert.True(double.IsNaN(Temperature.Parse("warm", TemperatureUnit.Celsius)));
        }

        [Fact]
        public void TimeParsesFormatsAndConverts()
        {
            // value and unit pairs add up: 1 h plus 30 min is 90 min, returned as ticks.
            Assert.Equal(TimeSpan.FromMinutes(90).Ticks, Time.Parse("1h 30min"));
            Assert.Equal(TimeSpan.FromMilliseconds(250).Ticks, Time.Parse("250", TimeUnit.Millisecond));
            Assert.Equal("1 hr 30 min", Time.ToString(TimeSpan.FromMinutes(90)));
            // 12.345 s rounded to two decimals is 12.35.
            Assert.Equal("12.35s", Time.ToString(TimeSpan.FromSeconds(12.345).Ticks, TimeUnit.Second, 0, 1, 2));
            Assert.True(Time.TryParse("2 d", TimeUnit.Second, out TimeSpan span));
            Assert.Equal(TimeSpan.FromDays(2), span);
        }

        [Fact]
        public void TimeRejectsTextWithoutUnit()
        {
            Assert.Throws<TimeSpanFormatterException>(() => Time.Parse("soon"));
            // a bare number with no default unit is rejected.
            Assert.False(Time.TryParse("12", out long _));
        }

        [Fact]
        public void AUnitTextBoxKeepsTheTextTypedIntoItAndTakesItOnEnter()
        {
            using (var form = new Form())
            {
                // the limits are in ticks: 1e13 ticks is 1e6 s, so 90 s (9e8 ticks) lies inside.
                var box = new TimeUnitTextBox { MinimumValue = 0, MaximumValue = 1e13 };
                form.Controls.Add(box);
                form.Show();
                Application.DoEvents();
                box.SelectAll();
                // the key messages a user's typing sends, key by key
                var wndProc = typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                void Key(Keys key, char typed)
                {
                    // 0x100 is WM_KEYDOWN and 0x102 is WM_CHAR, the key press and the character it
                    // types.
                    var down = Message.Create(box.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
                    wndProc.Invoke(box, new object[] { down });
                    // '\0' marks keys such as Return that send only the key-down.
                    if (typed == '\0') return;
                    var character = Message.Create(box.Handle, 0x102, (IntPtr)typed, IntPtr.Zero);
                    wndProc.Invoke(box, new object[] { character });
                    Application.DoEvents();
                }
                Key(Keys.D9, '9');
                Key(Keys.D0, '0');
                Key(Keys.Space, ' ');
                Key(Keys.S, 's');
                // until Enter the box keeps the text exactly as typed.
                Assert.Equal("90 s", box.Text);
                Key(Keys.Return, '\0');
                // Enter takes the text over as the value: 90 s in ticks.
                Assert.Equal(TimeSpan.FromSeconds(90).Ticks, box.Ticks);
                // a text that is no time leaves the time as it was
                box.SelectAll();
                // the typed "a" replaces the selected text.
                Key(Keys.A, 'a');
                Key(Keys.Return, '\0');
                Assert.Equal(TimeSpan.FromSeconds(90).Ticks, box.Ticks);
            }
        }
    }
}
