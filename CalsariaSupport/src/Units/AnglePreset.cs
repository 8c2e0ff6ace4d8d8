/*
 * Names a reusable set of angle display options (unit, step size, leading and trailing digits,
 * sign flag) and either applies them to an Angle or feeds them to the static formatter. The static
 * constructor collects the six built-in presets in DefaultPresets, in the order they are declared.
 * A separate, settable preset drives AngleUnitTypeConverter. Presets round-trip through XML as one
 * element per preset, with one attribute per option.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Calsaria.Support.Units
{
	public class AnglePreset {
		/// <summary>
		/// Arguments are unit, step size, leading digits, trailing digits, sign flag and display
		/// name.
		/// </summary>
		public static readonly AnglePreset Default_Radian = new AnglePreset(AngleUnit.Radian, 1, 1, 4, true, "#.#### [rad]");
		public static readonly AnglePreset Default_Degree = new AnglePreset(AngleUnit.Degree, 1, 1, 4, true, "#.#### [deg]");
		public static readonly AnglePreset Default_DegreeDMS = new AnglePreset(AngleUnit.Degree_dms, 1, 2, 0, true, "##°##'##\" [deg]");
		public static readonly AnglePreset Default_DegreeSeconds = new AnglePreset(AngleUnit.Degree_seconds, 1, 6, 0, true, "######\" [deg]");
		public static readonly AnglePreset Default_MilliMeter = new AnglePreset(AngleUnit.MilliMeterPerMeter, 1, 1, 3, true, "#.### [mm/m]");
		public static readonly AnglePreset Default_MicroMeter = new AnglePreset(AngleUnit.MicroMeterPerMeter, 1, 6, 0, true, "###### [μm/m]");

		/// <summary>
		/// Starts as a separate DMS instance, not as one of the default presets.
		/// </summary>
		private static AnglePreset _typeConverterPreset = new AnglePreset(AngleUnit.Degree_dms, 1, 2, 0, true, "##°##'##\" [deg]");
		
		public string Name { get; private set; }
		public AngleUnit AngleUnit { get; private set; }
		public int StepSize { get; private set; }
		public int LeadingDigits { get; private set; }
		public int TrailingDigits { get; private set; }
		public bool AlwaysShowSign { get; private set; }

		public AnglePreset(AngleUnit displayUnit, int stepSize, int leadingDigits, int trailingDigits, bool alwaysShowSign, string name) {
			Name = name;
			AngleUnit = displayUnit;
			StepSize = stepSize;
			LeadingDigits = leadingDigits;
			TrailingDigits = trailingDigits;
			AlwaysShowSign = alwaysShowSign;
		}

		/// <summary>
		/// Overwrites the angle's unit, step, format settings and sign flag. The angle's value is
		/// left unchanged.
		/// </summary>
		public void SetupAngleFormatter(Angle angle) {
			angle.AngleUnit = AngleUnit;
			angle.StepSize = StepSize;
			angle.UnitFormatSettings = new UnitFormatSettings(LeadingDigits, TrailingDigits);
			angle.AlwaysShowSign = AlwaysShowSign;
		}

		public override string ToString() {
			return Name;
		}

		public static List<AnglePreset> DefaultPresets { get; private set; }

		/// <summary>
		/// Static field initializers run before this body, so the presets it adds already exist.
		/// </summary>
		static AnglePreset() {
			DefaultPresets = new List<AnglePreset>();
			DefaultPresets.Add(Default_Radian);
			DefaultPresets.Add(Default_Degree);
			DefaultPresets.Add(Default_DegreeDMS);
			DefaultPresets.Add(Default_DegreeSeconds);
			DefaultPresets.Add(Default_MilliMeter);
			DefaultPresets.Add(Default_MicroMeter);
		}

		static string XmlElementPreset = "angleFormatPreset";
		static string XmlAttrName = "name";
		static string XmlAttrDisplayUnit = "displayUnit";
		static string XmlAttrStepSize = "stepSize";
		static string XmlAttrLeadingDigits = "leadingDigits";
		static string XmlAttrTrailingDigits = "trailingDigits";
		static string XmlAttrAlwaysShowSign = "alwaysShowSign";

		public static AnglePreset TypeConverterPreset {
			get {
				return _typeConverterPreset;
			}
			set {
				// Null resets it to the degree preset, so the converter always has a preset.
				_typeConverterPreset = value ?? Default_Degree;
			}
		}

		/// <summary>
		/// Writes only sibling elements, so the caller supplies the enclosing element.
		/// </summary>
		public static void StoreToXml(XmlWriter writer, List<AnglePreset> presetsToStore) {
			foreach (AnglePreset formatPreset in presetsToStore) {
				writer.WriteStartElement(XmlElementPreset);
				writer.WriteStartAttribute(XmlAttrName);
				writer.WriteValue(formatPreset.Name);
				writer.WriteEndAttribute();
				writer.WriteStartAttribute(XmlAttrDisplayUnit);
				writer.WriteValue(formatPreset.AngleUnit.ToString());
				writer.WriteEndAttribute();
				writer.WriteStartAttribute(XmlAttrStepSize);
				writer.WriteValue(formatPreset.StepSize);
				writer.WriteEndAttribute();
				writer.WriteStartAttribute(XmlAttrLeadingDigits);
				writer.WriteValue(formatPreset.LeadingDigits);
				writer.WriteEndAttribute();
				writer.WriteStartAttribute(XmlAttrTrailingDigits);
				writer.WriteValue(formatPreset.TrailingDigits);
				writer.WriteEndAttribute();
				writer.WriteStartAttribute(XmlAttrAlwaysShowSign);
				writer.WriteValue(formatPreset.AlwaysShowSign);
				writer.WriteEndAttribute();
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Reads the angleFormatPreset children of rootNode. An entry with a missing attribute or a
		/// value that cannot be parsed is skipped and logged to the console, so the list can be
		/// shorter than the node count, or empty.
		/// </summary>
		public static List<AnglePreset> LoadFromXml(XmlNode rootNode) {
			var formatPresets = new List<AnglePreset>();

			foreach (XmlNode pNode in rootNode.SelectNodes(XmlElementPreset)) {
				try {
					formatPresets.Add(
						new AnglePreset(
							(AngleUnit)Enum.Parse(typeof(AngleUnit), pNode.Attributes.GetNamedItem(XmlAttrDisplayUnit).Value),
							int.Parse(pNode.Attributes.GetNamedItem(XmlAttrStepSize).Value),
							int.Parse(pNode.Attributes.GetNamedItem(XmlAttrLeadingDigits).Value),
							int.Parse(pNode.Attributes.GetNamedItem(XmlAttrTrailingDigits).Value),
							bool.Parse(pNode.Attributes.GetNamedItem(XmlAttrAlwaysShowSign).Value),
							pNode.Attributes.GetNamedItem(XmlAttrName).Value
							)
						);
				} catch (Exception e) {
					Console.WriteLine("AngleFormatPresets.LoadFromXml failed: " + e.Message);
				}
			}

			return formatPresets;
		}
	}
}
