using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Calsaria.Support.Units;
using lordaNor.Elements;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements;
using lordaNor.Forms;
using lordaNor.Resources;

namespace lordaNor
{
    /// <summary>
    /// Application wide constants and helpers: names and folders of the application, reading and
    /// writing xml attributes (invariant culture, so that what is written is read back) and the
    /// standard messages shown when a program cannot be started.
    /// </summary>
    public static class WyConst
    {
        #region Application

        public static string ApplicationName => Strings.ApplicationName_lordaNor;

        public static string ApplicationVersion => typeof(WyConst).Assembly.GetName().Version.ToString();

        /// <summary>
        /// Folder of the local application data of lordaNor (settings, dock states etc.);
        /// without a trailing separator, like the settings file path of WyDynamSettings.
        /// </summary>
        public static string DynamLocalApplicationDataFolder =>
            Calsaria.Support.Path.CalsariaLocalApplicationDataFolder + "\\lordaNor";

        /// <summary>
        /// Default folder of the project files. The former folders in the user's documents are moved
        /// here at start up (Program.PerformStartupFolderCheck), which leaves a shortcut to it.
        /// </summary>
        public static string DynamProjectsFolder =>
            Path.Combine(Calsaria.Support.Path.CalsariaLocalApplicationDataFolder, "lordaNor Projects");

        /// <summary>
        /// Shows the about box of galveTix (a WPF window). Where WPF is missing (Mono) the method
        /// naming the about box can't be compiled, and a message box with name and version is shown.
        /// </summary>
        public static void ShowAboutDialog()
        {
            try
            {
                ShowGalveTixAboutDialog();
            }
            catch (Exception e) when (e is FileNotFoundException || e is TypeLoadException)
            {
                MessageBox.Show(ApplicationName + Environment.NewLine + string.Format(Strings.AboutDialog_Version, ApplicationVersion),
                    ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// The about box's logging level is the bus trace setting WyDal reads at start.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ShowGalveTixAboutDialog()
        {
            var wyBusFncObject = new galveTix.WyBusFncObject
            {
                _SetTrace = trace =>
                {
                    Properties.Settings.Default.is_wybus_trace_on = trace;
                    Properties.Settings.Default.Save();
                }
            };
            string companyName = System.Diagnostics.FileVersionInfo.GetVersionInfo(typeof(WyConst).Assembly.Location).CompanyName;
            new galveTix.UCalsariaABOUT(wyBusFncObject, ApplicationName, ApplicationVersion, companyName,
                typeof(Calsaria.WyBus.WyBus).Assembly.GetName().Version.ToString(),
                Properties.Settings.Default.is_wybus_trace_on, CultureInfo.CurrentUICulture).ShowDialog();
        }

        #endregion

        #region Xml attributes

        /// <summary>
        /// Returns the value of the attribute, or null if the node or the attribute is missing.
        /// </summary>
        public static string GetXmlAttribute(this XmlNode node, string attributeName)
        {
            if (node?.Attributes == null || attributeName == null) return null;
            return node.Attributes[attributeName]?.Value;
        }

        public static string GetXmlAttribute(this XmlNode node, string attributeName, string defaultValue)
        {
            return GetXmlAttribute(node, attributeName) ?? defaultValue;
        }

        public static bool ParseXmlAttribute<T>(out T value, XmlNode node, string attributeName)
        {
            return ParseXmlAttribute(out value, node, attributeName, default(T));
        }

        /// <summary>
        /// Reads the attribute as T. If the node or the attribute is missing or can not be parsed,
        /// the default is used; it may be given as T, as another number type or as a string to parse.
        /// </summary>
        /// <returns>true if the value was read from the attribute, false if the default is used</returns>
        public static bool ParseXmlAttribute<T>(out T value, XmlNode node, string attributeName, object defaultValue)
        {
            string text = GetXmlAttribute(node, attributeName);
            if (text != null && TryParseValue(text, typeof(T), out object parsed))
            {
                value = (T)parsed;
                return true;
            }

            if (defaultValue == null || defaultValue is T)
            {
                value = (T)defaultValue;
            }
            else if (defaultValue is string defaultText)
            {
                // an empty default of a class (e.g. the report title font "") stands for null
                if (!TryParseValue(defaultText, typeof(T), out object parsedDefault) && (defaultText.Length > 0 || typeof(T).IsValueType))
                {
                    throw new FormatException($"Default value \"{defaultText}\" of attribute {attributeName} is no {typeof(T).Name}");
                }
                value = (T)parsedDefault;
            }
            else if (typeof(T).IsEnum)
            {
                value = (T)Enum.ToObject(typeof(T), defaultValue);
            }
            else
            {
                value = (T)Convert.ChangeType(defaultValue, typeof(T), CultureInfo.InvariantCulture);
            }
            return false;
        }

        public static void WriteXmlAttribute(this XmlWriter writer, string attributeName, object value)
        {
            if (value == null) return;
            writer.WriteAttributeString(attributeName, ToXmlString(value));
        }

        private static string ToXmlString(object value)
        {
            switch (value)
            {
                case string s: return s;
                case bool b: return XmlConvert.ToString(b);
                case double d: return d.ToString("R", CultureInfo.InvariantCulture);
                case float f: return f.ToString("R", CultureInfo.InvariantCulture);
                case TimeSpan timeSpan: return timeSpan.Ticks.ToString(CultureInfo.InvariantCulture);
                case DateTime dateTime: return dateTime.ToString("o", CultureInfo.InvariantCulture);
                case Font font:
                    return font.Name + ", " + font.SizeInPoints.ToString("R", CultureInfo.InvariantCulture) + "pt"
                        + (font.Style == FontStyle.Regular ? string.Empty : ", style=" + font.Style);
                case Color color:
                    return color.A == 255 ? ColorTranslator.ToHtml(color) : "#" + color.ToArgb().ToString("X8");
                case Enum e: return e.ToString();
                case IFormattable formattable: return formattable.ToString(null, CultureInfo.InvariantCulture);
                default: return value.ToString();
            }
        }

        private static bool TryParseValue(string text, Type type, out object value)
        {
            value = null;
            try
            {
                if (type == typeof(string))
                {
                    value = text;
                }
                else if (type.IsEnum)
                {
                    value = Enum.Parse(type, text.Trim(), true);
                }
                else if (type == typeof(bool))
                {
                    value = bool.Parse(text.Trim());
                }
                else if (type == typeof(TimeSpan))
                {
                    value = long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long ticks)
                        ? TimeSpan.FromTicks(ticks)
                        : TimeSpan.Parse(text, CultureInfo.InvariantCulture);
                }
                else if (type == typeof(DateTime))
                {
                    value = long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long ticks)
                        ? new DateTime(ticks)
                        : DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                }
                else if (type == typeof(Font))
                {
                    value = ParseFont(text);
                }
                else if (type == typeof(Color))
                {
                    string trimmed = text.Trim();
                    value = trimmed.Length == 9 && trimmed[0] == '#'
                        ? Color.FromArgb(int.Parse(trimmed.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture))
                        : ColorTranslator.FromHtml(trimmed);
                }
                else if (type == typeof(double) && !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
                {
                    // Angles stored as text with their unit (e.g. "10°") are read as radian values
                    if (!Angle.TryParse(text, AngleUnit.Radian, out double radian)) return false;
                    value = radian;
                }
                else
                {
                    value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                }
                return value != null;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException || e is InvalidCastException || e is NotSupportedException)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads a font written as "name, size[pt][, style=styles]" (e.g. "Microsoft Sans Serif, 16pt").
        /// </summary>
        private static Font ParseFont(string text)
        {
            string[] parts = text.Split(',');
            if (parts.Length < 2) return null;
            string size = parts[1].Trim();
            if (size.EndsWith("pt", StringComparison.OrdinalIgnoreCase)) size = size.Substring(0, size.Length - 2);
            var style = FontStyle.Regular;
            string styles = string.Join(",", parts.Skip(2)).Trim();
            if (styles.StartsWith("style=", StringComparison.OrdinalIgnoreCase))
            {
                style = (FontStyle)Enum.Parse(typeof(FontStyle), styles.Substring("style=".Length), true);
            }
            return new Font(parts[0].Trim(), float.Parse(size, NumberStyles.Float, CultureInfo.InvariantCulture), style, GraphicsUnit.Point);
        }

        #endregion

        #region Messages

        /// <summary>
        /// Tells the user that an element has no input element. An output element may then be
        /// disabled to start the program without it.
        /// </summary>
        /// <returns>true if the start may proceed</returns>
        public static bool ShowInputElementMissingMessage(IWyDynamElement element)
        {
            if (element is IWyOutputElement outputElement)
            {
                var result = MessageBox.Show(string.Format(Strings.MsgBox_InputElementMissingInOutputElement_Text, element.ElementName),
                    Strings.MsgBox_InputElementMissing_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (result != DialogResult.Yes) return false;
                outputElement.IsEnabled = false;
                return true;
            }

            MessageBox.Show(string.Format(Strings.MsgBox_InputElementMissingInInputElement_Text, element.ElementName),
                Strings.MsgBox_InputElementMissing_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        /// <returns>false: the start can not proceed</returns>
        public static bool ShowSamplerMissingMessage(IWyDynamElement element)
        {
            MessageBox.Show(string.Format(Strings.MsgBox_SamplerMissing_Text, element.ElementName),
                Strings.MsgBox_SamplerMissing_Title + " - " + element.ElementName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        /// <returns>false: the start can not proceed</returns>
        public static bool ShowInputElementNotSampledMessage(IWyDynamElement element, IWyInputElement inputElement)
        {
            MessageBox.Show(string.Format(Strings.MsgBox_InputElementNotSampled_Text, inputElement.ElementName),
                Strings.MsgBox_InputElementNotSampled_Title + " - " + element.ElementName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        /// <summary>
        /// Lets the user assign connected devices to the sensors used by a program.
        /// </summary>
        /// <returns>true if the user confirmed (the devices are checked again), false to cancel the start</returns>
        public static bool ShowDeviceNotConnectedMessage(List<CSensor> usedSensors, List<CSensor> missingSensors)
        {
            using (var dialog = new WyDevices(WyProject.ActiveProject, usedSensors, missingSensors))
            {
                dialog.ShowDialog();
                return dialog.Ok;
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Sets the ReadOnly attribute of a property (which must be marked [ReadOnly]) as the
        /// property grid sees it.
        /// </summary>
        public static void SetPropertyEditable(object component, string propertyName, bool editable)
        {
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(component)[propertyName];
            if (!(descriptor?.Attributes[typeof(ReadOnlyAttribute)] is ReadOnlyAttribute attribute)) return;
            FieldInfo field = typeof(ReadOnlyAttribute)
                .GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(f => f.FieldType == typeof(bool));
            field?.SetValue(attribute, !editable);
        }

        /// <summary>
        /// Replaces the characters not allowed in file names.
        /// </summary>
        public static string RepairFileName(string fileName)
        {
            if (fileName == null) return null;
            char[] invalid = Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }).ToArray();
            return new string(fileName.Select(c => invalid.Contains(c) ? '_' : c).ToArray());
        }

        public static bool ByteArrayEquals(byte[] a, byte[] b)
        {
            if (a == null || b == null) return a == b;
            return a.SequenceEqual(b);
        }

        public static string TicksToTimeString(long ticks)
        {
            return Time.ToString(ticks);
        }

        public static string TicksToTimeString(TimeSpan timeSpan)
        {
            return Time.ToString(timeSpan);
        }

        #endregion
    }
}
