/*
 * Holds an on/off flag, a lower and an upper angle bound and a colour for each breach, and
 * classifies a value against them. The bound setters keep lower not above upper by swapping when
 * an entry would cross. The XML constructor and SaveToXml round-trip the same five attributes.
 * GetColor maps the result of CheckLimit to a colour, and the converter gives the property grid a
 * one-line summary that can be expanded.
 */
using System;
using System.Drawing;
using System.Xml;
using Calsaria.Support.Units;
using System.ComponentModel;
using lordaNor.Forms.Editor.Attributes;

namespace lordaNor.Elements.OutputElements.DisplayElements
{
	[TypeConverter(typeof(WyAngleLimitConverter))]
	class WyAngleLimit
	{
		#region Private member

		private bool _enabled;
		private double _upperLimit;
		private double _lowerLimit;
		private Color _upperLimitBreachedColor;
		private Color _lowerLimitBreachedColor;

		#endregion

		#region Default values

		/// <summary>
		/// π/36 radians is 5°, so the default band is ±5°.
		/// </summary>
		private const double _DefaultLimitValue = Math.PI / 36.0;

		#endregion

		#region Xml properties

		/// <summary>
		/// The XML constructor and SaveToXml share these element and attribute names, so renaming
		/// one stops files written with the old name from being read.
		/// </summary>
		public const String XmlNodeName = "AngleLimit";
		public const String _XmlAttrEnabled = "enabled";
		public const String _XmlAttrUpperLimit = "upperLimit";
		public const String _XmlAttrLowerLimit = "lowerLimit";
		public const String _XmlAttrUpperLimitColour = "upperLimitColour";
		public const String _XmlAttrLowerLimitColour = "lowerLimitColour";

		#endregion

		#region Public properties

		/// <summary>
		/// The DefaultValue attributes mirror the parameterless constructor, so the property grid
		/// can tell which values were changed.
		/// </summary>
		[WyEditable()]
		[DefaultValue(false)]
		public bool Enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}
		[WyEditable()]
		[DefaultValue(_DefaultLimitValue)]
		[TypeConverter(typeof(AngleUnitTypeConverter))]
		[RefreshProperties(RefreshProperties.Repaint)]
		public double UpperLimit
		{
			get { return _upperLimit; }
			// A value not above the lower bound becomes the new lower bound, and the old lower
			// bound becomes the upper one. Example: with bounds -0.087 and 0.087, setting -0.2
			// gives lower -0.2 and upper -0.087.
			set
			{
				if (value > _lowerLimit)
				{
					_upperLimit = value;
				}
				else
				{
					_upperLimit = _lowerLimit;
					_lowerLimit = value;
				}
			}
		}
		[WyEditable()]
		[DefaultValue(-_DefaultLimitValue)]
		[TypeConverter(typeof(AngleUnitTypeConverter))]
		[RefreshProperties(RefreshProperties.Repaint)]
		public double LowerLimit
		{
			get { return _lowerLimit; }
			// This mirrors UpperLimit: a value not below the upper bound becomes the new upper
			// bound, and the old upper bound becomes the lower one; an equal value makes both
			// bounds equal.
			set
			{
				if (value < _upperLimit)
				{
					_lowerLimit = value;
				}
				else
				{
					_lowerLimit = _upperLimit;
					_upperLimit = value;
				}
			}
		}
		[WyEditable()]
		public Color UpperLimitBreachedColour
		{
			get { return _upperLimitBreachedColor; }
			set { _upperLimitBreachedColor = value; }
		}
		[WyEditable()]
		public Color LowerLimitBreachedColour
		{
			get { return _lowerLimitBreachedColor; }
			set { _lowerLimitBreachedColor = value; }
		}

		#endregion

		#region Construction and Disposal

		public WyAngleLimit()
		{
			this._enabled = false;
			this._upperLimit = _DefaultLimitValue;
			this._lowerLimit = -_DefaultLimitValue;
			this._upperLimitBreachedColor = Color.Red;
			this._lowerLimitBreachedColor = Color.Red;
		}
		/// <summary>
		/// Copies all five fields, so a caller can edit the copy without changing the original
		/// instance.
		/// </summary>
		public WyAngleLimit(WyAngleLimit original)
		{
			this._enabled = original._enabled;
			this._upperLimit = original._upperLimit;
			this._lowerLimit = original._lowerLimit;
			this._upperLimitBreachedColor = original._upperLimitBreachedColor;
			this._lowerLimitBreachedColor = original._lowerLimitBreachedColor;
		}
		/// <summary>
		/// this() sets the defaults first, and each field's current value is passed to
		/// ParseXmlAttribute as its fallback.
		/// </summary>
		public WyAngleLimit(XmlNode node, DynamProjectFileVersion dypVersion)
			: this()
		{
			// Accepts either the AngleLimit element itself or a parent node, from which its first
			// AngleLimit child is selected.
			if (!node.Name.Equals(XmlNodeName))
			{ 
				node = node.SelectSingleNode(XmlNodeName);
			}
			WyConst.ParseXmlAttribute(out _enabled, node, _XmlAttrEnabled, _enabled);
			// Bounds are read straight into the fields and bypass the swapping setters, so stored
			// values are kept as they are even if lower exceeds upper.
			WyConst.ParseXmlAttribute(out _upperLimit, node, _XmlAttrUpperLimit, _upperLimit);
			WyConst.ParseXmlAttribute(out _lowerLimit, node, _XmlAttrLowerLimit, _lowerLimit);
			WyConst.ParseXmlAttribute(out _upperLimitBreachedColor, node, _XmlAttrUpperLimitColour, _upperLimitBreachedColor);
			WyConst.ParseXmlAttribute(out _lowerLimitBreachedColor, node, _XmlAttrLowerLimitColour, _lowerLimitBreachedColor);
		}
		public void SaveToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement(XmlNodeName);
			WyConst.WriteXmlAttribute(writer, _XmlAttrEnabled, _enabled);
			WyConst.WriteXmlAttribute(writer, _XmlAttrUpperLimit, _upperLimit);
			WyConst.WriteXmlAttribute(writer, _XmlAttrLowerLimit, _lowerLimit);
			WyConst.WriteXmlAttribute(writer, _XmlAttrUpperLimitColour, _upperLimitBreachedColor);
			WyConst.WriteXmlAttribute(writer, _XmlAttrLowerLimitColour, _lowerLimitBreachedColor);
			writer.WriteEndElement();
		}

		#endregion

		#region Public functions

		/// <summary>
		/// A disabled limit always reports WithinLimit. Both comparisons are strict, so a value
		/// equal to a bound counts as within, and the lower bound is tested first.
		/// </summary>
		public WyAngleLimitBreach CheckLimit(double value)
		{
			if (_enabled)
			{
				if (value < _lowerLimit)
					return WyAngleLimitBreach.LowerLimitBreached;
				if (value > _upperLimit)
					return WyAngleLimitBreach.UpperLimitBreached;
			}
			return WyAngleLimitBreach.WithinLimit;
		}

		/// <summary>
		/// Example: with the enabled default band of ±0.0873 rad, 0.1 returns the upper colour,
		/// -0.1 returns the lower colour and 0 returns defaultColor.
		/// </summary>
		public System.Drawing.Color GetColor(double value, System.Drawing.Color defaultColor)
		{
			switch (this.CheckLimit(value))
			{
				case WyAngleLimitBreach.UpperLimitBreached:
					return _upperLimitBreachedColor;
				case WyAngleLimitBreach.LowerLimitBreached:
					return _lowerLimitBreachedColor;
				default:
					return defaultColor;
			}
		}

		#endregion

	}

	/// <summary>
	/// ExpandableObjectConverter lets the grid expand the individual properties; only string output
	/// is customised.
	/// </summary>
	class WyAngleLimitConverter : ExpandableObjectConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string);
		}
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			WyAngleLimit al = value as WyAngleLimit;
			if (destinationType == typeof(string))
			{
				if (al != null)
				{
					if (!al.Enabled)
					{
						return "Disabled";
					}
					else
					{
						// Prints the band as "upper > α > lower", matching the condition
						// CheckLimit treats as within.
						return String.Format("{0} > α > {1}", Angle.ToString(al.UpperLimit, AnglePreset.TypeConverterPreset, false), Angle.ToString(al.LowerLimit, AnglePreset.TypeConverterPreset, true));
					}
				}
			}
			// A null or foreign value, or any other destination type, gives null instead of a base
			// conversion.
			return null;
		}
	}

}
