/*
 * Extends AnglePreset with a numeric ID used for persistence, a preview value and a bar upper
 * limit, and formats a value by passing itself to Angle.ToString as the format. The class
 * attributes give the property grid WyDisplayUnitSelectionEditor and a localized display name.
 */
namespace lordaNor
{
	using Calsaria.Support.Units;

	using System.ComponentModel;
	using System.Drawing.Design;

	using lordaNor.Forms.Editor.Attributes;
	using lordaNor.Forms.Editor.Editors;

	[Editor(typeof(WyDisplayUnitSelectionEditor), typeof(UITypeEditor))]
	[WyDisplayName(nameof(Resources.EditorAttributes.Common_AngleFormat_Name))]
	public class WyDynamAngleFormatPreset : AnglePreset
	{
		public int ID { get; private set; }

		public double PreviewValue { get; private set; }

		public double BarUpperLimitValue { get; private set; }

		public WyDynamAngleFormatPreset(AngleUnit displayUnit, int stepSize, int leadingDigits, int trailingDigits, bool alwaysShowSign, string name, double previewValue, double barUpperLimitValue, int id)
			: base(displayUnit, stepSize, leadingDigits, trailingDigits, alwaysShowSign, name)
		{
			ID = id;
			PreviewValue = previewValue;
			BarUpperLimitValue = barUpperLimitValue;
		}

		public string ToString(double value, bool showPostfix) => Angle.ToString(value, this, showPostfix);
	}
}
