/*
 * Keeps application-wide user settings in static state and persists them to an XML file. The
 * static constructor sets the time zone and search range, then calls Load. Load applies defaults,
 * then either writes a new file on first start or reads the existing one, overwriting values
 * attribute by attribute. Save rewrites the whole file from the current state, and
 * AddProjectToHistory calls it after each change to the recent-project list.
 */
namespace lordaNor
{

	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Text;
	using System.Threading;
	using System.Xml;

	using Calsaria.Support.Units;

	using lordaNor.WyBus;

	/// <summary>
	/// Contains logic to handle lordaNor settings including loading and saving.
	/// </summary>
	internal static class WyDynamSettings
	{
		public static bool IsFirstStart { get; private set; }

		public static List<string> RecentProjects { get; private set; }

		/// <summary>
		/// RecentProjects always holds _HistorySize slots after LoadDefaultValues, so this returns
		/// slot 0, which is null until a project has been added.
		/// </summary>
		public static string LastProject => RecentProjects.Count > 0 ? RecentProjects[0] : null;

		public static CultureInfo PreferedCultureInfo
		{
			get { return _preferredCultureInfo; }
			set
			{
				_preferredCultureInfo = value;
				// Only the calling thread's culture and UI culture change; threads already running
				// keep theirs.
				Thread.CurrentThread.CurrentCulture = _preferredCultureInfo;
				Thread.CurrentThread.CurrentUICulture = _preferredCultureInfo;
			}
		}

		public static Temperature DefaultTemperatureFormat => _defaultTemperatureFormat;

		public static WyTimeZone TimeZone
		{
			get { return _timeZone; }
			set { _timeZone = value; }
		}

		public static byte SearchRangeFrom
		{
			// The stored int is narrowed without a check, so a value of 300 loaded from the file
			// would read back as 44.
			get { return (byte)_searchRangeFrom; }
			set { _searchRangeFrom = value; }
		}

		public static byte SearchRangeTo
		{
			get { return (byte) _searchRangeTo; }
			set { _searchRangeTo = value; }
		}

		/// <summary>
		/// Initiates default values of the settings class.
		/// </summary>
		private static void LoadDefaultValues()
		{
			IsFirstStart = true;
			RecentProjects = new List<string>(_HistorySize);
			// Prefilling with nulls lets Load and AddProjectToHistory assign by index.
			for (int i = 0; i < _HistorySize; i++) RecentProjects.Add(null);

			// All other values will keep their default values
			PreferedCultureInfo = CultureInfo.CurrentCulture;

			// the temperature format every temperature is shown in (Temperature.DefaultTemperatureFormat)
			_defaultTemperatureFormat = new Temperature { LeadingDigits = 1, TrailingDigits = 2, AppendPostfix = false };
			Temperature.DefaultTemperatureFormat = _defaultTemperatureFormat;
		}

        static WyDynamSettings()
        {
			_isMasterOfTheKnownUniverse = false;
			_timeZone = WyTimeZone.Localtime;
            _searchRangeFrom = 1;
            _searchRangeTo = 20;
			// Load runs last so that values read from the file replace the ones set above.
			Load();
		}

		private static void Load()
		{
			LoadDefaultValues();

			IsFirstStart = !File.Exists(_DynamSettingsFile);
			if (IsFirstStart)
			{
				// On first start the defaults are written straight away, so the next start takes
				// the file branch.
				Save();
			}
			else
			{
				try
				{
					var xmlConfig = new XmlDocument();
					xmlConfig.Load(_DynamSettingsFile);

					var xmlRoot = xmlConfig.SelectSingleNode(_XmlRootNode);
					// If the attribute is missing, GetNamedItem returns null and reading Value
					// throws, which jumps to the catch and leaves every later setting at its
					// default.
					var isMasterString = xmlRoot.Attributes.GetNamedItem(_XmlAttributePreferedLanguage).Value;

					WyConst.ParseXmlAttribute(out int angleFormatPresetID, xmlRoot, _XmlAttrAngleFormatPresetId, "0");
					var recentProjects = xmlRoot.SelectNodes(_XmlNodeRecentProject);
					// The stored text is the culture name written by Save, for example de-DE.
					if (isMasterString != null) PreferedCultureInfo = CultureInfo.GetCultureInfoByIetfLanguageTag(isMasterString);
					WyConst.ParseXmlAttribute(out _isMasterOfTheKnownUniverse, xmlRoot, _XmlAttributeMasterOfTheKnownUniverse, false);
					WyConst.ParseXmlAttribute<WyTimeZone>(out _timeZone, xmlRoot, _XmlAttributeTimeZone, WyTimeZone.Localtime);
					WyConst.ParseXmlAttribute(out _searchRangeFrom, xmlRoot, _XmlAttributeSearchRangeFrom, 1);
					WyConst.ParseXmlAttribute(out _searchRangeTo, xmlRoot, _XmlAttributeSearchRangeTo, 20);
					WyConst.ParseXmlAttribute(out TemperatureUnit temperatureUnit, xmlRoot, _XmlAttributeTemperatureUnit, _defaultTemperatureFormat.TemperatureUnit);
					_defaultTemperatureFormat.TemperatureUnit = temperatureUnit;

					int counter = 0;
					foreach (XmlNode recentProject in recentProjects)
					{
						// Nodes fill slots in document order, and the literal text null, which
						// Save writes for empty slots, becomes a null entry again.
						if (!recentProject.InnerText.Equals("null")) RecentProjects[counter++] = recentProject.InnerText;
						else RecentProjects[counter++] = null;
					}
				}
				catch
				{
					// Any failure while parsing ends up here; settings read before the failure
					// keep their loaded values and the rest keep their defaults.
					L("Load() has aborted at some point.");
				}
			}
		}

		/// <summary>
		/// Saves current user settings to file. Required .NET framework available to read file.
		/// </summary>
		public static void Save()
		{
			// Creates the settings folder if it does not exist yet, since the writer below cannot
			// create a file in a missing directory.
			Directory.CreateDirectory(Path.GetDirectoryName(_DynamSettingsFile));
			XmlTextWriter xmlTextWriter = new XmlTextWriter(_DynamSettingsFile, Encoding.UTF8);
			xmlTextWriter.Formatting = Formatting.Indented;
			xmlTextWriter.IndentChar = '\t';

			xmlTextWriter.WriteStartDocument();

			xmlTextWriter.WriteStartElement(_XmlRootNode);

			WyConst.WriteXmlAttribute(xmlTextWriter, _XmlAttributePreferedLanguage, PreferedCultureInfo.ToString());
			WyConst.WriteXmlAttribute(xmlTextWriter, _XmlAttributeMasterOfTheKnownUniverse, _isMasterOfTheKnownUniverse);
			WyConst.WriteXmlAttribute(xmlTextWriter, _XmlAttributeTimeZone, _timeZone);
			WyConst.WriteXmlAttribute(xmlTextWriter, _XmlAttributeSearchRangeFrom, _searchRangeFrom);
			WyConst.WriteXmlAttribute(xmlTextWriter, _XmlAttributeSearchRangeTo, _searchRangeTo);
			WyConst.WriteXmlAttribute(xmlTextWriter, _XmlAttributeTemperatureUnit, _defaultTemperatureFormat.TemperatureUnit);

			for (int i = 0; i < _HistorySize; i++)
			{
				xmlTextWriter.WriteStartElement(_XmlNodeRecentProject);
				// All _HistorySize slots are written, empty ones as the text null.
				xmlTextWriter.WriteValue(RecentProjects[i] ?? "null");
				xmlTextWriter.WriteEndElement();
			}

			xmlTextWriter.WriteEndElement();
			xmlTextWriter.WriteEndDocument();
			xmlTextWriter.Close();
		}
		
		/// <summary>
		/// Adds the given project to the front of the corresponding history list and removes the oldest one and saves the new list.
		/// </summary>
		public static void AddProjectToHistory(string projectFilePath)
		{
			// Finds the path's current slot; i ends one past the match, or at _HistorySize when
			// the path is new.
			int i = 0;
			for (; i < _HistorySize; i++)
			{
				if (RecentProjects[i] != null && RecentProjects[i].Equals(projectFilePath))
				{
					i++;
					break;
				}
			}

			// Shifts the entries before i down by one. Example: with A, B, C at the front and path
			// C, i becomes 3, slot 2 gets B and slot 1 gets A, then slot 0 gets C, giving C, A, B;
			// a new path shifts all ten slots and drops the last.
			while (i > 1)
			{
				i--;
				RecentProjects[i] = RecentProjects[i - 1];
			}

			RecentProjects[0] = projectFilePath;

			Save();
		}

		/// <summary>
		/// Writes a message as info to the logger.
		/// </summary>
		/// <param name="s">The message to print.</param>
		private static void L(string s) => WyDal.LogInfo("WyDynamSettings", s);
        #region Fields
        private static readonly string _DynamSettingsFile = Calsaria.Support.Path.CalsariaLocalApplicationDataFolder + "\\lordaNor\\settings.xml";

		private const int _HistorySize = 10;
		private const string _XmlRootNode = "dynamSettings";
		private const string _XmlNodeRecentProject = "recentProject";
		private const string _XmlAttributeFilePath = "filePath";
		private const string _XmlAttrAngleFormatPresetId = "angleFormatPresetId";
		private const string _XmlAttributePreferedLanguage = "preferedLanguage";
		private const string _XmlAttributeMasterOfTheKnownUniverse = "masterOfTheKnownUniverse";
		private const string _XmlAttributeTimeZone = "timeZone";
		private const string _XmlAttributeSearchRangeFrom = "searchRangeFrom";
		private const string _XmlAttributeSearchRangeTo = "searchRangeTo";
		private const string _XmlAttributeTemperatureUnit = "temperatureUnit";

		private static CultureInfo _preferredCultureInfo;
		private static bool _isMasterOfTheKnownUniverse;
		private static WyTimeZone _timeZone;
        private static int _searchRangeFrom;
        private static int _searchRangeTo;

		private static Temperature _defaultTemperatureFormat;
		#endregion
	}

}
