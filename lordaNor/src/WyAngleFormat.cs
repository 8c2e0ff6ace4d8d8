/*
 * Holds the fixed set of angle display presets, looks them up by numeric ID and reads or writes
 * that ID as an XML attribute. Saving writes only the ID, and loading maps it back to one of the
 * shared preset instances in the list. A stored ID that is not in the list, such as the -1 written
 * for no preset, therefore loads as null.
 */
using System.Collections.Generic;
using System.Xml;

using Calsaria.Support.Units;
using lordaNor.WyBus;

namespace lordaNor
{

	/// <summary>
	/// Contains logic to display angles of measuring points.
	/// </summary>
	internal static class WyAngleFormat
	{
		
		// IDs are referenced in xml files, thus they must not change in future versions.
		public const int AngleFormatPresetRadian = 0;
		public const int AngleFormatPresetDegree = 1;
		public const int AngleFormatPresetDegreeDMS = 2;
		public const int AngleFormatPresetMillimeter = 3;
		public const int AngleFormatPresetMicroRadian = 4;
		public const int AngleFormatPresetArcsec = 5;
		public const int AngleFormatPresetMilliRadian = 6;
		public const int AngleFormatPresetMicroMeter = 7;

		/// <summary>
		/// The list order is not the ID order: index 1 holds ID 4 (micro radian) and the last entry
		/// holds ID 5, so lookups must go through FindAngleFormatPresetByID, not by index. The mm/m
		/// and μm/m presets take 85° instead of 90° for their preview and bar limit values.
		/// </summary>
		public static readonly List<WyDynamAngleFormatPreset> AngleFormatPresets = new List<WyDynamAngleFormatPreset>()
		{
			new WyDynamAngleFormatPreset(AngleUnit.Radian, 1, 1, 6, false, "#.###### rad", Angle.Parse("90°"), Angle.Parse("90°"), AngleFormatPresetRadian),
			new WyDynamAngleFormatPreset(AngleUnit.MicroRadian, 1, 1, 0, false, "### μRad", Angle.Parse("90°"), Angle.Parse("90°"), AngleFormatPresetMicroRadian),
			new WyDynamAngleFormatPreset(AngleUnit.MilliRadian, 1, 1, 3, false, "#.### mRad", Angle.Parse("90°"), Angle.Parse("90°"), AngleFormatPresetMilliRadian),
			new WyDynamAngleFormatPreset(AngleUnit.Degree, 1, 1, 4, false, "#.####° deg", Angle.Parse("90°"), Angle.Parse("90°"), AngleFormatPresetDegree),
			new WyDynamAngleFormatPreset(AngleUnit.Degree_dms, 1, 1, 0, false, "#°##'##\" deg", Angle.Parse("90°"), Angle.Parse("90°"), AngleFormatPresetDegreeDMS),
			new WyDynamAngleFormatPreset(AngleUnit.MilliMeterPerMeter, 1, 1, 3, false, "#.### mm/m", Angle.Parse("85°"), Angle.Parse("85°"), AngleFormatPresetMillimeter),
			new WyDynamAngleFormatPreset(AngleUnit.MicroMeterPerMeter, 1, 1, 0, false, "### μm/m", Angle.Parse("85°"), Angle.Parse("85°"), AngleFormatPresetMicroMeter),
			new WyDynamAngleFormatPreset(AngleUnit.Degree_seconds, 1, 1, 1, false, "###.#\" deg", Angle.Parse("90°"), Angle.Parse("90°"), AngleFormatPresetArcsec),
		};

		/// <summary>
		/// Index 0 is the radian preset, whose ID is also 0.
		/// </summary>
		public static WyDynamAngleFormatPreset DefaultAngleFormat => AngleFormatPresets[0];
		

		private const string XmlAttributeAngleFormatPresetId = "angleFormatPresetId";
		
		/// <summary>
		/// Linear scan comparing ID that returns null when nothing matches, for example for the -1
		/// that SaveAngleFormatPresetAttribute writes for a null preset.
		/// </summary>
		public static WyDynamAngleFormatPreset FindAngleFormatPresetByID(int id)
		{
			foreach (var angleFormatPreset in AngleFormatPresets)
			{
				if (angleFormatPreset.ID == id) return angleFormatPreset;
			}

			return null;
		}

		public static void SaveAngleFormatPresetAttribute(XmlWriter xmlWriter, WyDynamAngleFormatPreset angleFormatPreset)
		{
			xmlWriter.WriteStartAttribute(XmlAttributeAngleFormatPresetId);
			xmlWriter.WriteValue(angleFormatPreset is null ? -1 : angleFormatPreset.ID);
			xmlWriter.WriteEndAttribute();
		}

		public static bool LoadAngleFormatPresetAttribute(XmlNode xmlNode, out WyDynamAngleFormatPreset angleFormatPreset)
		{
			// A successful parse of an unknown ID still returns true, with a null preset; only a
			// failed parse logs an error and returns false.
			if (WyConst.ParseXmlAttribute(out int id, xmlNode, XmlAttributeAngleFormatPresetId, "-1"))
			{
				angleFormatPreset = FindAngleFormatPresetByID(id);
				return true;
			}
			else
			{
				WyDal.LogError(nameof(WyConst), "LoadAngleFormatPresetAttribute failed for node: " + xmlNode);
				angleFormatPreset = null;
				return false;
			}
		}
	}

}
