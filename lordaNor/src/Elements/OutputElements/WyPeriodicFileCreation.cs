/*
 * Decides when a periodically written file should switch to a new one and builds the time-stamped
 * file name for it. The interval comes from the constructor, a copy or an XML attribute; older
 * project files instead map a numeric cycle value onto an interval. CheckPeriodicalFileCreation is
 * the entry point for each check. It passes the time to IsNewFileRequired, which remembers it in
 * _lastTimeStamp, and notifies the creator when a boundary was crossed. AddTimeStampToFilePath
 * then names the file from that remembered time.
 */
using System;
using System.ComponentModel;
using System.Xml;
using lordaNor.Forms.Editor.Editors;
using lordaNor.WyBus;

namespace lordaNor.Elements.OutputElements
{
	[Editor(typeof(WyPeriodicFileCreationEditor), typeof(System.Drawing.Design.UITypeEditor))]
	class WyPeriodicFileCreation
	{
		#region XML parse constants
		
		const string XmlAttributeFileCreationInterval = "fileCreationInterval";
		const string XmlAttributePeriodicFileCycle    = "periodicFileCycle";
		const string DefaultPeriodicFileCycle         = "0";

		#endregion

		/// <summary>
		/// Last time passed to IsNewFileRequired and the time that AddTimeStampToFilePath formats;
		/// it holds default until the first call.
		/// </summary>
		DateTime _lastTimeStamp;

		public FileCreationIntervals FileCreationInterval { get; set; }

		// Constructor
		public WyPeriodicFileCreation(FileCreationIntervals fileCreationInterval)
		{
			FileCreationInterval = fileCreationInterval;
		}

		// Copy constructor
		public WyPeriodicFileCreation(WyPeriodicFileCreation original)
		{
			// Only the interval is copied; the copy starts with no remembered timestamp.
			FileCreationInterval = original.FileCreationInterval;
		}

		public WyPeriodicFileCreation(XmlNode xmlNode, DynamProjectFileVersion dypVersion)
		{
			if (dypVersion < DynamProjectFileVersion.Version5)
			{
				// old project file: convert old cycle time -> file creation intervals
				// (Not 100% accurate, just to have a more or less suitable default value)
				long fileCycle = long.Parse(xmlNode.GetXmlAttribute(XmlAttributePeriodicFileCycle) ?? DefaultPeriodicFileCycle);
				WyDal.LogWarning(nameof(WyPeriodicFileCreation), "Loading old dynam project file -> fixing file creation interval from cycle time: " + fileCycle);

				if (fileCycle <= 0)
				{
					I("Deciding on FileCreationIntervals.Never");
					FileCreationInterval = FileCreationIntervals.Never;
				}
				else
				if (fileCycle < 5L * 86400 * (long)1e6)
				{
					I("Deciding on FileCreationIntervals.Hourly");
					FileCreationInterval = FileCreationIntervals.Hourly;
				}
				else
				if (fileCycle < 35L * 86400 * (long)1e6)
				{
					I("Deciding on FileCreationIntervals.Daily");
					FileCreationInterval = FileCreationIntervals.Daily;
				}
				else
				if (fileCycle < 150L * 86400 * (long)1e6)
				{
					I("Deciding on FileCreationIntervals.Weekly");
					FileCreationInterval = FileCreationIntervals.Weekly;
				}
				else
				{
					I("Deciding on FileCreationIntervals.Monthly");
					FileCreationInterval = FileCreationIntervals.Monthly;
				}
			}
			else
			{
				// If the attribute is absent, the default Never applies.
				WyConst.ParseXmlAttribute(out FileCreationIntervals fileCreationInterval, xmlNode, XmlAttributeFileCreationInterval, FileCreationIntervals.Never);
				FileCreationInterval = fileCreationInterval;
			}
		}

		public bool IsNewFileRequired(long newTimeStamp)
		{
			// The argument is taken as DateTime ticks in UTC; the new time is stored before the
			// comparison, so every call moves the reference forward, whatever the result.
			DateTime timeStamp = new DateTime(newTimeStamp, DateTimeKind.Utc);
			DateTime lastTimeStamp = _lastTimeStamp;
			_lastTimeStamp = timeStamp;

			// The first call after construction only records the time and never asks for a new
			// file.
			if (lastTimeStamp == default(DateTime)) return false;

			switch (FileCreationInterval)
			{
				case FileCreationIntervals.Never:
					return false;
				case FileCreationIntervals.Hourly:
					// Only the hour field is compared: 10:59 then 11:00 gives true, 10:10 then
					// 10:50 gives false.
					return lastTimeStamp.Hour != timeStamp.Hour;
				case FileCreationIntervals.Daily:
					return lastTimeStamp.Day != timeStamp.Day;
				case FileCreationIntervals.Weekly:
					// Weekly is true only when two consecutive checks step from a Sunday to a
					// Monday.
					return lastTimeStamp.DayOfWeek == DayOfWeek.Sunday && timeStamp.DayOfWeek == DayOfWeek.Monday;
				case FileCreationIntervals.Monthly:
					return lastTimeStamp.Month != timeStamp.Month;
				default:
					return false;
			}
		}

		/// <param name="filePath">Fully qualified path to file</param>
		/// <returns>New full path with time stamp</returns>
		public string AddTimeStampToFilePath(string filePath)
		{
			// E.g. dir\log.csv with Daily becomes dir\log yyMMdd.csv, using the two-digit year,
			// month and day of _lastTimeStamp; Hourly adds -HHmm, Weekly adds -ww from the current
			// culture's week rule, and Monthly uses yyMM.
			string path     = System.IO.Path.GetDirectoryName(filePath) + "\\";
			string fileName = System.IO.Path.GetFileNameWithoutExtension(filePath);
			string timeStamp = string.Empty;
			string fileExtension = System.IO.Path.GetExtension(filePath);

			switch (FileCreationInterval)
			{
				case FileCreationIntervals.Hourly:
					timeStamp = $"{_lastTimeStamp.Year % 100:00}{_lastTimeStamp.Month:00}{_lastTimeStamp.Day:00}-{_lastTimeStamp.Hour:00}{_lastTimeStamp.Minute:00}";
					break;
				case FileCreationIntervals.Daily:
					timeStamp = $"{_lastTimeStamp.Year % 100:00}{_lastTimeStamp.Month:00}{_lastTimeStamp.Day:00}";
					break;
				case FileCreationIntervals.Weekly:
					System.Globalization.Calendar      weekCalendar     = System.Globalization.CultureInfo.CurrentCulture.Calendar;
					System.Globalization.DateTimeFormatInfo dateTimeFormatInfo = System.Globalization.DateTimeFormatInfo.CurrentInfo;
					timeStamp = $"{_lastTimeStamp.Year % 100:00}{_lastTimeStamp.Month:00}{_lastTimeStamp.Day:00}-{weekCalendar.GetWeekOfYear(_lastTimeStamp, dateTimeFormatInfo.CalendarWeekRule, dateTimeFormatInfo.FirstDayOfWeek):00}";
					break;
				case FileCreationIntervals.Monthly:
					timeStamp = $"{_lastTimeStamp.Year % 100:00}{_lastTimeStamp.Month:00}";
					break;
			}
			
			// Never leaves timeStamp empty, so the path is returned unchanged.
			if (timeStamp is { Length: > 0 })
			{
				return path + fileName + " " + timeStamp + fileExtension;
			}
			
			return filePath;
		}
		
		public void StoreAsXmlAttribute(XmlTextWriter writer)
		{
			writer.WriteStartAttribute(XmlAttributeFileCreationInterval);
			// The interval is stored as its enum member name, e.g. Daily.
			writer.WriteValue(FileCreationInterval.ToString());
			writer.WriteEndAttribute();
		}

		public override string ToString()
		{
			return FileCreationInterval.ToString();
		}

		public enum FileCreationIntervals
		{
			Never,
			Hourly,
			Daily,
			Weekly,
			Monthly
		}
		
		public void CheckPeriodicalFileCreation(IWyPeriodicFileCreator periodicFileCreator, long checkTime)
		{
			// After this check _lastTimeStamp holds checkTime, so names built with
			// AddTimeStampToFilePath from then on carry the new period's time.
			if (IsNewFileRequired(checkTime))
			{
				periodicFileCreator.OnCreateNewPeriodicalFile(new DateTime(checkTime, DateTimeKind.Utc));
			}
		}

		#region logging

		static void I(string message) { WyDal.LogInfo(nameof(WyPeriodicFileCreation), message); }
		#endregion
	}
}
