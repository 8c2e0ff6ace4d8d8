/*
 * Stores measurement data in an SQLite file and reads it back: measurement configurations, their
 * input elements, value names, and constant or continuous values, with rows linked through ids
 * returned by earlier inserts. Instances are created only by CreateNewDatabase or
 * CreateDatabaseForReading. Their shared constructor records a connection string and then upgrades
 * older file formats step by step inside one transaction. Every query helper either uses the
 * permanent connection opened by OpenConnection or BeginTransaction, or opens a short-lived
 * connection for that single call. Insert ids come back through the shared _lastInsertedRowId
 * field, which each private ExecuteNonQuery overwrites, so it must be read right after the insert
 * that set it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Data.SQLite;
using lordaNor.WyBus;
using lordaNor.Elements.OutputElements.UnifiedDataExport;

namespace lordaNor.Elements
{
    /// <summary>
    /// Provides a database of lordaNor measurements based on SQLite
    /// </summary>
    class WyVsdbDatabase : IDisposable
    {
        /// <summary>
        /// the database format version this version of lordaNor can deal with
        /// </summary>
        private const int _CurrentDatabaseVersion = 4;

        /// <summary>
        /// The SQLite conection string. Also serves as flag whether the database as been correctly 
        /// opened
        /// </summary>
        private string _sqliteConnectionString = null;

        /// <summary>
        /// Permanent connection opened by OpenConnection and released by CloseConnection. While it
        /// is non-null, every helper runs on it instead of opening its own connection, and the
        /// transaction started by BeginTransaction lives on it.
        /// </summary>
        private SQLiteConnection _sqliteConnection = null;

        /// <summary>
        /// SQLite transaction used to collect all write activities and speed up things. 
        /// </summary>
        private SQLiteTransaction _transaction = null;

        /// <summary>
        /// this value is filled after any SqliteCommand.ExecuteNonQuery
        /// </summary>
        private long _lastInsertedRowId = 0;
        #region ################################  public methods  ####################################

        #region ### write access to the database ###
        public long PutMeasurementConfiguration(WyVsdbMeasurementMode measurementMode, DateTime startTime, WyDataExporterHeader header)
        {
            // Takes the operator name, object name and comment from the export header and returns
            // the row id of the new configuration.
            return PutMeasurementConfiguration(measurementMode, startTime, header.NameOfOperator, header.NameOfObject, header.Comment);
        }

        public long PutMeasurementConfiguration(WyVsdbMeasurementMode measurementMode, DateTime startTime, string nameOfOperator, string nameOfObject, string comment)
        {
            // Mode and start time are formatted into the SQL text. The enum is written as its
            // name, which GetMeasurementMode later parses back. The time is written as its Ticks,
            // which ParseDateTime reads as a numeric string. The three free-text values are passed
            // as parameters.
            ExecuteNonQuery(String.Format("INSERT INTO [tMeasurementConfiguration] ([cMeasurementMode],[cStartTime],[cNameOfOperator],[cNameOfObject],[cComment]) VALUES ('{0}','{1}',@nameOfOperator,@nameOfObject,@comment);",
                measurementMode, startTime.Ticks),
                TextParameter("@nameOfOperator", nameOfOperator), TextParameter("@nameOfObject", nameOfObject), TextParameter("@comment", comment));
            // This value is correct only because ExecuteNonQuery has just copied the connection's
            // LastInsertRowId into this shared field; any other insert in between would replace
            // it.
            return _lastInsertedRowId;
        }

        public long PutMeasurementConfiguration(SQLiteConnection sqliteConnection, WyVsdbMeasurementMode measurementMode, DateTime startTime, string nameOfOperator, string nameOfObject, string comment)
        {
            // Used by the version 3 to 4 upgrade on its own connection. It writes an explicit id
            // of 0 instead of letting SQLite choose one, so the migrated measurement gets id 0.
            ExecuteNonQuery(sqliteConnection,String.Format("INSERT INTO [tMeasurementConfiguration] ([id],[cMeasurementMode],[cStartTime],[cNameOfOperator],[cNameOfObject],[cComment]) VALUES ('0','{0}','{1}',@nameOfOperator,@nameOfObject,@comment);",
                measurementMode, startTime.Ticks),
                TextParameter("@nameOfOperator", nameOfOperator), TextParameter("@nameOfObject", nameOfObject), TextParameter("@comment", comment));
            // The ExecuteNonQuery overload that takes a connection also sets the shared field, so
            // this returns the id of the row just inserted on that connection.
            return _lastInsertedRowId;
        }
      
        public int PutInputElements(long measurementId, IEnumerable<Elements.InputElements.IWyInputElement> inputElements)
        {
            // Without a permanent connection, all elements are written through one short-lived
            // connection, which the using block disposes after the last insert.
            if (null==_sqliteConnection)
            {
                SQLiteConnection disposableConnection = GetDisposableConnection();
                using (disposableConnection)
                {
                    return PutInputElements(disposableConnection, measurementId, inputElements);                    
                }
            }
            else
                return PutInputElements(_sqliteConnection, measurementId, inputElements);            
        }

        public int PutInputElements(SQLiteConnection sqliteConnection, long measurementId, IEnumerable<Elements.InputElements.IWyInputElement> inputElements)
        {
            int rowsAffected = 0;
            // Inserts one tInputElements row per element, storing its ElementId as cDynamId, and
            // returns the sum of affected rows, so three elements give 3. These inserts call the
            // command directly and leave _lastInsertedRowId unchanged.
            foreach (Elements.InputElements.IWyInputElement inputElement in inputElements)
            {
                SQLiteCommand command = new SQLiteCommand(
                 String.Format("INSERT INTO [tInputElements] ([cMeasurementId],[cDynamId],[cName],[cValueType]) VALUES ('{0}','{1}',@name,'{2}');",
                 measurementId, inputElement.ElementId, inputElement.ValueType), sqliteConnection);
                command.Parameters.Add(TextParameter("@name", inputElement.ElementName));
                // Each command carries only the element name as a parameter; the measurement id,
                // element id and value type are already in the SQL text.
                rowsAffected += command.ExecuteNonQuery();
            }
            return rowsAffected;
        }       

        /// <summary>
        /// puts the valuenames of measurement to the database
        /// </summary>
        /// <param name="measurementId"></param>
        /// <param name="valueNames"></param>
        public int PutValueNames(long measurementId, WyDataExporterValueNames valueNames)
        {
            // Writes one tValueNames row for each index from 0 to NumberOfValues - 1, in index
            // order. The position-based lookups GetValueName and GetValueNameId later address
            // these rows with LIMIT and OFFSET. Without a permanent connection, each insert opens
            // and closes its own connection.
            int rowsAffected = 0;
            for (int i = 0; i < valueNames.NumberOfValues; i++)
            {
                rowsAffected+=ExecuteNonQuery(String.Format("INSERT INTO tValueNames (cMeasurementId,cName) VALUES ('{0}',@name);", 
                    measurementId), TextParameter("@name", valueNames[i]));
            }
            return rowsAffected;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="measurementId"></param>
        /// <param name="valueName"></param>
        /// <returns>the index of the value name in the measurement </returns>
        public long PutValueName(SQLiteConnection sqliteConnection, long measurementId, string valueName)
        {
            // The returned number is the LastInsertRowId of this insert, taken from the shared
            // field right after ExecuteNonQuery set it. The upgrade passes it on as cValueNameId.
            ExecuteNonQuery(sqliteConnection, String.Format("INSERT INTO tValueNames (cMeasurementId,cName) VALUES ('{0}',@name);", measurementId), TextParameter("@name", valueName));
            return _lastInsertedRowId;
        }
        public long PutValueName(long measurementId, string valueName)
        {
            // Does the same insert through the permanent connection or a short-lived one, and
            // reads the id immediately after the insert.
            ExecuteNonQuery(String.Format("INSERT INTO tValueNames (cMeasurementId,cName) VALUES ('{0}',@name);", measurementId), TextParameter("@name", valueName));
            return _lastInsertedRowId;
        }
        
        /// <summary>
        ///  inserts the data into the [tContinuousValues] table
        /// </summary>
        /// <param name="inputElementId">the database id the elementConfiguration to which the value belongs</param>
        /// <param name="value">the value</param>
        /// <returns></returns>
        public int PutContinuousValue(long inputElementId, WyAngleData value)
        {
            // The start and stop times of the validity are stored as Ticks, and the value is
            // formatted straight into the SQL text. Returns the affected row count, not the new
            // id.
            return ExecuteNonQuery(String.Format("INSERT INTO [tContinuousValues] ([cInputElementId],[cStartTime],[cStopTime],[cValue]) VALUES('{0}','{1}','{2}','{3}')", 
                inputElementId, value.Validity.StartTime.Ticks, value.Validity.StopTime.Ticks, value.Value));
        }

        public int PutConstantValue(long inputElementId, long valueNameId, WyAngleData value)
        {
            // Unlike the other writers, a failing insert here is logged as a warning and reported
            // as -1 instead of throwing, so callers have to check for the negative result.
            try
            {
                return ExecuteNonQuery(String.Format("INSERT INTO [tConstantValues] ([cInputElementId],[cValueNameId],[cValue]) VALUES ('{0}','{1}','{2}');", inputElementId, valueNameId, value.Value));
            }
            catch (Exception e)
            {
                WyDal.LogWarning("WyVsdbDatabase", "Unhandled Exception: {0}", e.ToString());
                return -1;
            }
        }
        #endregion

        #region ### date management ###

        /// <summary>
        /// parses a datetime. handles the dd.mm.yy and yyyy/mm/dd formats
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="ordinal"></param>
        /// <returns></returns> 
        public static DateTime ParseDateTime(SQLiteDataReader reader, int ordinal)
        {
            // A purely numeric column value is taken as a tick count of a UTC DateTime, matching
            // how the writers store times. For example, the text 5000 becomes a DateTime of 5000
            // ticks with Kind Utc. Anything else is parsed as text.
            DateTime startTime;
            string datestr = reader.GetValue(ordinal).ToString();
            long datelong;

            if (long.TryParse(datestr, out datelong))
            {
                startTime = new DateTime(datelong, DateTimeKind.Utc);
            }
            else
            {
                //regard the string as human redeable date/time expression
                //two formats are expected.

                try
                {
                    //BUT WE SUPPORT ONLY the 'invariant' and yyyy/mm/dd format
                    //we are pretty inflexible here
                    if (datestr.IndexOf("/") != -1)
                    {
                        // Strings containing a slash are parsed with en-US rules.
                        CultureInfo toUSCulture = new CultureInfo("en-US");
                        startTime = DateTime.Parse(datestr, toUSCulture);
                    }
                    else
                    {
                        // Without a slash, the current culture is used. A string without zone
                        // information is taken as UTC, and the result is converted to UTC.
                        startTime = DateTime.Parse(datestr, null, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                    }
                }
                catch (FormatException)
                {
                    // A FormatException from either branch falls back to en-GB rules, which read
                    // the day before the month.
                    CultureInfo toGBCulture = new CultureInfo("en-GB");

                    try
                    {
                        startTime = DateTime.Parse(datestr, toGBCulture); //only dd.mm.yyyy hh:mm:ss is allowed
                    }
                    catch (FormatException)
                    {
                        // Only when every attempt has failed is a plain Exception thrown, carrying
                        // the text that could not be parsed.
                        throw new Exception(String.Format("Could not parse start time: {0}", datestr));
                    }
                }
            }

            return startTime;
        }

        #endregion

        #region  ************** getting a scalar value from the database ***********

        /// <summary>
        /// 
        /// </summary>
        /// <param name="queryFormat"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private object GetScalar(SQLiteConnection sqliteConnection, string queryFormat, params object[] args)
        {
            // Formats the query text from the arguments and returns the first column of the first
            // result row, or null when no row comes back. Any failure, including a bad format
            // string, is logged with its message only and replaced by a WyVsdbDatabaseException,
            // so callers never see the original exception type.
            try
            {
                string queryString = String.Format(queryFormat, args);
                SQLiteCommand getScalarCommand = new SQLiteCommand(queryString, sqliteConnection);
                return getScalarCommand.ExecuteScalar();
            }
            catch (Exception e)
            {
                WyDal.LogWarning("WyVsdbDatabase", "database Exception: {0}", e.Message);
                throw new WyVsdbDatabaseException();
            }
        }

        private object GetScalar(string queryFormat, params object[] args)
        {
            // With a permanent connection, the query runs on it; otherwise a short-lived
            // connection is opened and disposed once the scalar has been read. Every
            // connection-less overload below repeats this same routing.
            if (null != _sqliteConnection)
            {
                return GetScalar(_sqliteConnection, queryFormat, args);
            }
            else
            {
                using (SQLiteConnection sqliteConnection = GetDisposableConnection())
                {
                    return GetScalar(sqliteConnection, queryFormat, args);
                }
            }
        }

        private long GetScalarLong(SQLiteConnection sqliteConnection, long defaultValue, string queryFormat, params object[] args)
        {
            long aLong;
            object retobj = GetScalar(sqliteConnection, queryFormat, args);
            // The result must arrive as a string, which the GetAllAsText flag in the constructor's
            // connection string provides. Any other object, and null for an empty result, fails
            // the parse. A failure is logged and gives defaultValue, so callers returning -1 or 0
            // mean no row or unparsable text.
            if (Int64.TryParse(retobj as string, out aLong))
                return aLong;
            else
            {
                warning("Error parsing long scalar from query '{0}' with result '{1}'", String.Format(queryFormat, args), retobj);
                return defaultValue;// default value
            }
        }

        private DateTime GetScalarDateTime(SQLiteConnection sqliteConnection, DateTime defaultValue, string queryFormat, params object[] args)
        {
            // The default is passed in as its Ticks, and the parsed tick count becomes the
            // DateTime. For an empty tValues table, min() yields NULL, so DateTime.MinValue comes
            // back.
            return new DateTime(GetScalarLong(sqliteConnection, defaultValue.Ticks, queryFormat, args));
        }

        private long GetScalarLong(long defaultValue, string queryFormat, params object[] args)
        {
            if (null != _sqliteConnection)
            {
                return GetScalarLong(_sqliteConnection,defaultValue, queryFormat, args);
            }
            else
            {
                using (SQLiteConnection sqliteConnection = GetDisposableConnection())
                {
                    return GetScalarLong(sqliteConnection, defaultValue, queryFormat, args);
                }
            }
        }

        private int GetScalarInt(SQLiteConnection sqliteConnection, int defaultVaue, string queryFormat, params object[] args)
        {
            int anInt;
            object retobj = GetScalar(sqliteConnection, queryFormat, args);
            // Uses Int32.TryParse, so a non-text result or a number outside the int range logs a
            // warning and returns the default.
            if (Int32.TryParse(retobj as string, out anInt))
                return anInt;
            else
            {
                warning("Error parsing int scalar from query '{0}' with result '{1}'", String.Format(queryFormat, args), retobj);
                return defaultVaue;// defaultvalue
            }
        }
      
        private int GetScalarInt(int defaultVaue, string queryFormat, params object[] args)
        {
            if (null != _sqliteConnection)
            {
                return GetScalarInt(_sqliteConnection, defaultVaue,queryFormat, args);
            }
            else
            {
                using (SQLiteConnection sqliteConnection = GetDisposableConnection())
                {
                    return GetScalarInt(sqliteConnection, defaultVaue, queryFormat, args);
                }
            }
        }

        private double GetScalarDouble(SQLiteConnection sqliteConnection, string queryFormat, params object[] args)
        {
            double aValue;
            object obj = GetScalar(sqliteConnection, queryFormat, args);
            // Double.TryParse uses the current culture. Because this overload has no default
            // parameter, a failure is logged and NaN is returned.
            if (Double.TryParse(obj as string, out aValue))
                return aValue;
            else
            { warning("Error parsing double scalar from query {0} with result {1}", String.Format(queryFormat, args), obj); return Double.NaN; }
        }

        private double GetScalarDouble(string queryFormat, params object[] args)
        {
            if (null != _sqliteConnection)
            {
                return GetScalarDouble(_sqliteConnection, queryFormat, args);
            }
            else
            {
                using (SQLiteConnection sqliteConnection = GetDisposableConnection())
                {
                    return GetScalarDouble(sqliteConnection, queryFormat, args);
                }
            }
        }

        private bool GetScalarBool(SQLiteConnection sqliteConnection, bool defaultValue, string queryFormat, params object[] args)
        {
            bool aBool;
            long aLong;
            object retobj = GetScalar(sqliteConnection, queryFormat, args);
            // The text is first tried as true or false, ignoring case, and then as an integer
            // where any non-zero value counts as true: 1 and 2 give true, 0 gives false. Anything
            // else logs a warning and returns defaultValue.
            if (Boolean.TryParse(retobj as string, out aBool))
                return aBool;
            else if (Int64.TryParse(retobj as string, out aLong))
                return aLong != 0;
            else
            {
                warning("Error parsing bool scalar from query '{0}' with result '{1}'", String.Format(queryFormat, args), retobj);
                return defaultValue;
            }
        }

        private bool GetScalarBool(bool defaultValue, string queryFormat, params object[] args)
        {
            if (null != _sqliteConnection)
            {
                
                return GetScalarBool(_sqliteConnection, defaultValue, queryFormat, args);
            }
            else
            {
                using (SQLiteConnection sqliteConnection = GetDisposableConnection())
                {
                    return GetScalarBool(sqliteConnection,defaultValue, queryFormat, args);
                }
            }
        }

        private T GetScalarEnum<T>(SQLiteConnection sqliteConnection, T defaultValue, string queryFormat, params object[] args)
        {
            T response;
            object retobj = GetScalar(sqliteConnection, queryFormat, args);
            try
            {
                // Enum.Parse accepts the member name written by the insert methods as well as a
                // numeric string. Null or an unknown name throws; the exception is caught, logged
                // in full and replaced by defaultValue.
                response = (T)Enum.Parse(typeof(T), retobj as String); //throws in case of error
            }
            catch (Exception e)
            {
                warning("Error parsing enum from query '{0}' with result '{1}'. {2}", String.Format(queryFormat, args), retobj, e.ToString());
                response = defaultValue;
            }
            return response;
        }

        private T GetScalarEnum<T>(T defaultValue, string queryFormat, params object[] args)
        {
            if (null != _sqliteConnection)
            {
                return GetScalarEnum<T>(_sqliteConnection, defaultValue, queryFormat, args);
            }
            else
            {
                using (SQLiteConnection sqliteConnection = GetDisposableConnection())
                {
                    return GetScalarEnum<T>(sqliteConnection, defaultValue, queryFormat, args);
                }
            }
        }
        #endregion

        /// <summary>
        /// 
        /// </summary>
        /// <param name="queryFormat"></param>
        /// <returns></returns>
        private SQLiteDataReader GetDataReader(SQLiteConnection sqliteConnection, string queryFormat, params object[] args)
        {            
            // Returns an open reader on the given connection. The caller must close it, and the
            // connection stays open afterwards.
            SQLiteCommand comm = new SQLiteCommand(String.Format(queryFormat, args),sqliteConnection);
            return comm.ExecuteReader();
        }

        private SQLiteDataReader GetDataReader(string queryFormat, params object[] args)
        {
            if(null == _sqliteConnection)
            {
                // The reader is created with CommandBehavior.CloseConnection, so this short-lived
                // connection lives exactly as long as the reader and is not disposed here. A
                // caller that leaves the reader open keeps the connection open too.
                SQLiteConnection sqliteConnection = GetDisposableConnection();
                //closing the reader closes this connection too
                return new SQLiteCommand(String.Format(queryFormat, args), sqliteConnection).ExecuteReader(System.Data.CommandBehavior.CloseConnection);
            }
            else
                return GetDataReader(_sqliteConnection, queryFormat, args);
        }


        #region ********* database content access ************
        public List<WyVsdbMeasurementConfiguration> GetMeasurementConfigurations()
        {
            List<WyVsdbMeasurementConfiguration> measurementConfigurations = new List<WyVsdbMeasurementConfiguration>();
            using (SQLiteDataReader reader = GetDataReader("SELECT * FROM [tMeasurementConfiguration];"))
            {
                while (reader.Read())
                {
                    // Each row becomes one configuration object, built from the reader's current
                    // row and given this database instance.
                    measurementConfigurations.Add(new WyVsdbMeasurementConfiguration(this, reader));
                }
                reader.Close();
            }
            return measurementConfigurations;
        }

        public WyVsdbMeasurementConfiguration GetMeasurementConfiguration(long measurementId)
        {
            // measurementId is formatted into the SQL text. Null is returned when no configuration
            // has that id.
            using (SQLiteDataReader reader = GetDataReader("SELECT * from [tMeasurementConfiguration] WHERE [id]={0}", measurementId))
            {
                if (reader.Read())
                {
                    return new WyVsdbMeasurementConfiguration(this, reader);
                }
                else
                    return null;
            }
        }

        public long GetFirstMeasurementConfigurationId()
        {
            // Without WHERE or ORDER BY, this returns the id of whichever row SQLite yields first,
            // or -1 for an empty table.
            return GetScalarLong(-1, "SELECT [id] from [tMeasurementConfiguration];");
        }

        public List<WyVsdbInputElement> GetInputElements(long measurementId)
        {
            List<WyVsdbInputElement> inputElements = new List<WyVsdbInputElement>();
            // Builds one WyVsdbInputElement per row of the measurement, or an empty list when it
            // has none.
            SQLiteDataReader reader = GetDataReader("SELECT * from [tInputElements] WHERE [cMeasurementId]={0}", measurementId);
            if (null != reader)
            {
                while (reader.Read())
                {
                    inputElements.Add(new WyVsdbInputElement(reader));
                }            
            }
            return inputElements;
        }

        public WyVsdbInputElement GetInputElement(long inputElementId)
        {
            // The finally block closes the reader on both the found and not-found paths, which
            // also releases a short-lived connection if one was used.
            SQLiteDataReader reader = GetDataReader("SELECT * from [tInputElements] WHERE [id]={0};", inputElementId);
            {
                try
                {
                    if (reader.Read())
                    {
                        return new WyVsdbInputElement(reader);
                    }
                    else
                        return null;
                }
                finally
                {
                    reader.Close();
                }
            }
        }

        public List<WyVsdbValueName> GetValueNames(long measurementId)
        {
            List<WyVsdbValueName> valueNames = new List<WyVsdbValueName>();
            // Value names come back in the order SQLite returns them; the position-based lookups
            // below read the same rows by offset.
            SQLiteDataReader reader= GetDataReader("SELECT * from [tValueNames] WHERE [cMeasurementId]={0};", measurementId);
            if (null != reader)
            { 
                while (reader.Read())
                {
                    valueNames.Add(new WyVsdbValueName(reader));
                }
                reader.Close();
            }
            return valueNames;
        }

        public WyVsdbValueName GetValueName(long valueNameId)
        {            
            // Looks up a single value name by its row id and returns null when it is absent.
            using (SQLiteDataReader reader = GetDataReader("SELECT * from [tValueNames] where [id]={0};", valueNameId))
            {
                try
                {
                    if (reader.Read())
                    {
                        return new WyVsdbValueName(reader);
                    }
                    else
                        return null;
                }
                finally
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="measurementId"></param>
        /// <param name="valueNameIndex">the position (numbering starts at 0) of the value name</param>
        /// <returns></returns>
        public WyVsdbValueName GetValueName(long measurementId, int valueNameIndex)
        {
            // LIMIT 1 OFFSET valueNameIndex skips that many rows of the measurement. Index 0 gives
            // the first name, and an index past the end returns null.
            using (SQLiteDataReader reader = GetDataReader("SELECT * from [tValueNames] where [cMeasurementId]={0} LIMIT 1 OFFSET {1};", measurementId, valueNameIndex))
            {
                try
                {
                    if (reader.Read())
                    {
                        return new WyVsdbValueName(reader);
                    }
                    else
                        return null;
                }
                finally
                {
                    reader.Close();
                }
            }
        }

        public WyValueType GetValueType(long inputElementId)
        {
             // Returns Angle when the input element is missing or its stored type is not a
             // WyValueType name.
             return GetScalarEnum<WyValueType>(WyValueType.Angle,"SELECT [cValueType] FROM [tInputElements] where [id]={0};",inputElementId);
        }
        
        public int GetValueNameIndex(long measurementId, long valueNameId)
        {
            // Walks the measurement's value-name ids in the order returned and counts positions.
            // For ids 7, 8 and 9, asking for 9 returns 2. An id that does not belong to the
            // measurement gives -1. This is the inverse of GetValueNameId.
            using (SQLiteDataReader reader = GetDataReader("SELECT [id] from [tValueNames] where [cMeasurementId]={0}", measurementId))
            {
                try
                {
                    int index = 0;
                    while (reader.Read())
                    {
                        if (reader.GetInt64(0) == valueNameId)
                        {
                            return index;
                        }
                        index++;
                    }
                    return -1;
                }
                finally
                {
                    reader.Close();
                }
            }
        }

        public long GetInputElementId(long measurementId, Elements.InputElements.IWyInputElement inputElement)
        {
            // Matches on the element's ElementId, which PutInputElements stored as cDynamId.
            return GetInputElementId(measurementId, inputElement.ElementId);
        }

        public long GetInputElementId(long measurementId, long dynamElementId)
        {
            // Maps the in-program element id to the database row id within one measurement, or -1
            // when not found.
            return GetScalarLong(-1, "SELECT [id] FROM [tInputElements] WHERE [cMeasurementId]={0} AND [cDynamId]={1};", measurementId, dynamElementId);
        }

        public long GetInputElementDynamId(long inputElementId)
        {
            // The reverse of GetInputElementId: maps a row id to its stored cDynamId, or -1 when
            // the row is missing.
            return GetScalarLong(-1, "SELECT [cDynamId] FROM [tInputElements] WHERE [id]={0};", inputElementId);
        }

        public long GetValueNameId(long measurementId, int valueNameIndex)
        {
            // Follows the same offset rule as GetValueName: index 0 is the measurement's first
            // value name, and an index past the end gives -1.
            return GetScalarLong(-1, "SELECT [id] FROM [tValueNames] WHERE [cMeasurementId]={0} LIMIT 1 OFFSET {1};", measurementId, valueNameIndex);
        }

        public WyVsdbMeasurementMode GetMeasurementMode(long measurementId)
        {
            // Always opens its own short-lived connection, even when a permanent one is open. A
            // missing or unparsable mode yields Constant.
            using(SQLiteConnection sqliteConnection = GetDisposableConnection())
            {
                return GetScalarEnum(sqliteConnection, WyVsdbMeasurementMode.Constant, "SELECT [cMeasurementMode] FROM [tMeasurementConfiguration] WHERE [id]={0};", measurementId);
            }
        }

        public long GetMeasurementStartTime(long measurementId)
        {
            // Returns the raw tick count written by PutMeasurementConfiguration, or 0 when it is
            // missing. ParseDateTime or new DateTime turn it into a time.
            return GetScalarLong(0, "SELECT [cStartTime] FROM [tMeasurementConfiguration] WHERE [id]={0};", measurementId);
        }

        public string GetInputElementName(long measurementId, long inputElementId)
        {
             // Both ids must match, so an element of another measurement gives null, as does a
             // missing row.
             return GetScalar("SELECT [cName] FROM [tInputElements] WHERE [id]={0} AND [cMeasurementId]={1};", inputElementId, measurementId) as string;
        }

        public double GetConstantAngleData(long inputElementId, long valueNameId)
        {
            // Returns NaN when no constant value exists for that element and value name.
            return GetScalarDouble("SELECT [cValue] FROM [tConstantValues] WHERE [cInputElementId]={0} AND [cValueNameId]={1};", inputElementId, valueNameId);
        }

        public int GetContinuousAngleDataCount(long inputElementId)
        {
            // Counts rows only, and gives 0 on any parse failure.
            return GetScalarInt(0,"SELECT count(*) FROM [tContinuousValues] WHERE [cInputElementId]={0};", inputElementId);
        }

        /// <summary>
        /// the caller has to close the data reader himself!
        /// </summary>
        /// <param name="inputElementId"></param>
        /// <returns></returns>
        public SQLiteDataReader GetContinuousAngleDataReader(long inputElementId)
        {          
           // Without a permanent connection, the returned reader owns a short-lived connection,
           // which is closed together with the reader.
           return GetDataReader("SELECT * FROM [tContinuousValues] WHERE [cInputElementId]={0};", inputElementId);                     
        }
        #endregion
       
        #endregion

        #region ######################  format version management  ####################

        /// <summary>
        /// 
        /// </summary>        
        public int UserVersion
        {
            // Reads SQLite's user_version header field, which records the schema format of the
            // file, and gives 0 when the result cannot be parsed.
            get
            {
                //Warning here - this saves the day for the case we are currently updating a schema               
                return GetScalarInt(0, "PRAGMA user_version;");
            }
            private set
            {
                ExecuteNonQuery(String.Format("PRAGMA user_version={0};", value));
            }
        }

        /// <summary>
        /// Reads the version on the given connection, so the upgrade loop sees versions written
        /// inside its own uncommitted transaction.
        /// </summary>
        private int GetUserVersion(SQLiteConnection sqliteConnection)
        {
            //Warning here - this saves the day for the case we are currently updating a schema
            return GetScalarInt(sqliteConnection,0, "PRAGMA user_version;");
        }

        private void SetUserVersion(SQLiteConnection sqliteConnection, int value)
        {           
            // Sets the version on the given connection, within whatever transaction is open there.
            ExecuteNonQuery(sqliteConnection, String.Format("PRAGMA user_version={0};", value));
        }

        private static void CreateDatabaseSchema(string filePath)
        {           
            // Builds a writable connection string for the fresh file, used only for the two
            // statements below.
            SQLiteConnectionStringBuilder connectionStringBuilder = new SQLiteConnectionStringBuilder
            {
                SetDefaults = true, 
                ReadOnly=false, 
                DataSource = filePath,
                Flags = SQLiteConnectionFlags.Default
            };
            CreateDatabaseSchema(connectionStringBuilder);            
        }

        private static void CreateDatabaseSchema(SQLiteConnectionStringBuilder sqliteConnectionStringBuilder)
        {
            string databaseSchema = lordaNor.Properties.Resources.VsdbDatabaseSchema_V4;
            // Runs the version 4 schema text from the resources as one batch, then sets
            // user_version to 4 so the constructor's upgrade check finds the file current. Each
            // static Execute call works from the connection string rather than from an open
            // connection.
            SQLiteCommand.Execute(databaseSchema, SQLiteExecuteType.Default, sqliteConnectionStringBuilder.ToString()); 
            SQLiteCommand.Execute("PRAGMA user_version = 4;", SQLiteExecuteType.Default, sqliteConnectionStringBuilder.ToString());
        }

        /// <summary>
        /// Ugpgrades the database schema of the database sdpcified by connection string builder
        /// </summary>
        /// <param name="connectionStringBuilder"></param>
        /// <returns></returns>
        private bool UpdateToLatestDatabaseSchema(SQLiteConnectionStringBuilder connectionStringBuilder)
        {
            //the database is already at the desired location
            if (UserVersion == WyVsdbDatabase._CurrentDatabaseVersion)
                return true;

            //the user wants to read a database file newer than this application version
            //can process properly.
            else if (UserVersion > WyVsdbDatabase._CurrentDatabaseVersion)
            {
                // A file newer than _CurrentDatabaseVersion is left unchanged: the user gets a
                // warning box naming the file and the application version, and false is returned.
                // UserVersion is queried afresh for each comparison.
                MessageBox.Show(
                    String.Format(lordaNor.Resources.Strings.Database_DataBaseFileNewerThanCurrentVersion_Text, connectionStringBuilder.DataSource, WyConst.ApplicationVersion),                
                    lordaNor.Resources.Strings.Database_DataBaseFileNewerThanCurrentVersion_Title, 
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return false;
            }


            //the user wants to read a database file older than this application version can handle normally --> upgrade!
            else    //userVersion<WyVsdbDatabase._CurrentDatabaseVersion
            {
                // For older files, the builder is switched to writable even when the instance was
                // opened read-only. The instance's connection string was already stored in the
                // constructor, so later connections stay read-only and only this upgrade
                // connection writes.
                connectionStringBuilder.ReadOnly = false;
                SQLiteConnection sqliteConnection = new SQLiteConnection(connectionStringBuilder.ToString()).OpenAndReturn();
               
                try
                {
                    // One command object is reused for all raw statements of the upgrade. Every
                    // step runs on this connection, so it joins the single transaction started
                    // below, and a failure in any step leaves all of them uncommitted.
                    SQLiteCommand command = new SQLiteCommand(sqliteConnection);
                    SQLiteDataReader reader;

                    //the entire update process is executed in a transaction
                    SQLiteTransaction transaction = sqliteConnection.BeginTransaction();
                    {
                        //update the old version to the newest one in a loop, i.e. version by version
                        while (GetUserVersion(sqliteConnection) < WyVsdbDatabase._CurrentDatabaseVersion)
                        {
                            // The version is read again before each step, and every case sets the
                            // next one. A version 1 file therefore runs cases 1, 2 and 3 in turn
                            // and ends at version 4.
                            switch (GetUserVersion(sqliteConnection))
                            {
                                #region **** V0 -> V1 ****                                    
                                case 0:
                                    bool hasValueCount = false;
                                    command.CommandText = "PRAGMA table_info([tElements]);";
                                    reader = command.ExecuteReader();
                                    while (reader.Read())
                                    {
                                        string columnName = reader.GetString(reader.GetOrdinal("name"));
                                        if (columnName.Equals("valueCount", StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            hasValueCount = true;
                                            break;
                                        }
                                    }
                                    reader.Close();

                                    if (!hasValueCount)
                                    {
                                        // Otherwise the old table is renamed and a new tElements
                                        // with a valueCount column is created. It is filled from
                                        // the renamed table joined with tValues on remoteId =
                                        // elementId, storing count([remoteId]) as valueCount. The
                                        // renamed table is kept.
                                        command.CommandText = "ALTER TABLE [tElements] RENAME TO [tElementsOldV0]"; //V0->V0.5
                                        command.ExecuteNonQuery();

                                        command.CommandText = "CREATE TABLE 'tElements' ('elementId' INTEGER PRIMARY KEY, 'elementName' STRING, 'mode' INTEGER, [valueCount] INTEGER )"; //V0.5 -> V1
                                        command.ExecuteNonQuery();

                                        command.CommandText = "INSERT INTO [tElements] ( [elementId], [elementName], [mode], [valueCount] ) SELECT [elementId], [elementName], [mode], count( [remoteId] ) FROM [tElementsOldV0] JOIN [tValues] ON [remoteId]=[elementId];"; //V0.5 -> V1
                                        command.ExecuteNonQuery();
                                    }
                                    SetUserVersion(sqliteConnection, 1);
                                    break;
                                #endregion

                                #region **** V1 -> V2 ****     
                                case 1:
                                    // Version 1 to 2 switches tElements and tValues to c-prefixed
                                    // column names. Each table is renamed to an OldV1 copy, the
                                    // new table is created, and the rows are copied over.
                                    // tElements gains cValueType, defaulting to Angle, and tValues
                                    // gains the key cValueId, which is assigned anew because the
                                    // insert leaves it out.
                                    command.CommandText = "ALTER TABLE [tElements] RENAME TO [tElementsOldV1];"; //V1->V1.10       
                                    command.ExecuteNonQuery();
                                    command.CommandText = "CREATE TABLE [tElements] ( cElementId INTEGER PRIMARY KEY, cElementName STRING, cMode INTEGER, cValueCount INTEGER, cValueType STRING DEFAULT 'Angle' );"; //V1.10->V2
                                    command.ExecuteNonQuery();
                                    command.CommandText = "INSERT INTO [tElements] ( [cElementId], [cElementName], [cMode], [cValueCount] ) SELECT [elementId], [elementName], [mode], [valueCount] FROM [tElementsOldV1];"; //V1.10->V2
                                    command.ExecuteNonQuery();
                                    command.CommandText = "ALTER TABLE [tValues] RENAME TO [tValuesOldV1];";   //V1->V1.10                           
                                    command.ExecuteNonQuery();
                                    command.CommandText = "CREATE TABLE [tValues] ( [cValueId] INTEGER PRIMARY KEY, [cRemoteId] INTEGER, [cStartTime] INTEGER, [cStopTime] INTEGER, [cConstant] INTEGER, [cValue] DOUBLE );";  //V1.10->V2
                                    command.ExecuteNonQuery();
                                    command.CommandText = "INSERT INTO [tValues] ( [cRemoteId], [cStartTime], [cStopTime], [cConstant], [cValue] ) SELECT [remoteId], [startTime], [stopTime], [constant], [value] FROM [tValuesOldV1];"; //V1.10->V2               
                                    command.ExecuteNonQuery();         

                                    SetUserVersion(sqliteConnection, 2);
                                    break;
                                #endregion

                                #region **** V2 -> V3 ****                                
                                case 2:
                                    // Version 2 to 3 only adds the tSensors table.
                                    command.CommandText = "CREATE TABLE [tSensors] ( [cSensor] STRING );";
                                    command.ExecuteNonQuery();

                                    SetUserVersion(sqliteConnection, 3);
                                    break;
                                #endregion
                                #region **** V3 -> V4 ****
                                /*All functionality is put in one database transaction to safely ensure that
                                 * Database is converted correctly*/

                                case 3:
                                    //add new tables: may raise an exception if already existent, so wrap it
                                    try
                                    {
                                        // Uses the same resource script as new files. An error
                                        // here is only logged, so the data copy below still runs
                                        // inside the same transaction.
                                        command.CommandText = lordaNor.Properties.Resources.VsdbDatabaseSchema_V4;
                                        command.ExecuteNonQuery();
                                    }
                                    catch (Exception e)
                                    {
                                        WyDal.LogWarning("WyVsdbDatabase", "Unhandled Exception: {0}", e.ToString());
                                    }

                                    //"copy" data according to new schema
                                    try
                                    {
                                        //is the data set constant or continuous?
                                        bool isConstant = GetScalarBool(sqliteConnection, false, "SELECT [cConstant] FROM [tValues];");

                                        //get necesssary meta data
                                        DateTime startTime = GetScalarDateTime(sqliteConnection, DateTime.MinValue,"SELECT min([cStartTime]) FROM [tValues];");

                                        //create a measurement
                                        long measurementId = PutMeasurementConfiguration(sqliteConnection, (isConstant ? WyVsdbMeasurementMode.Constant : WyVsdbMeasurementMode.Continuous),
                                                                                            startTime,"Unknown Operator","Unknown Object",String.Format("Upgraded {0} from database version 3 -> 4",DateTime.Now.ToString())); 

                                        //adopt value names
                                        command.CommandText =String.Format("INSERT INTO [tInputElements] ([cMeasurementId],[cDynamId],[cName],[cValueType]) SELECT {0},[cElementId],[cElementName],[cValueType] FROM [tElements]",measurementId);
                                        // Before this statement, the mode for the whole migrated
                                        // set was taken from cConstant of the first tValues row,
                                        // and the start time from the smallest cStartTime. The
                                        // measurement was then inserted with the fixed id 0. This
                                        // statement copies every old element into tInputElements
                                        // under that measurement, with its old cElementId becoming
                                        // cDynamId.
                                        command.ExecuteNonQuery();

                                        //copy data
                                        List<WyVsdbInputElement> inputElements = new List<WyVsdbInputElement>();
                                        // Reads the new input elements back to get their row ids
                                        // alongside the old element ids, which they hold as
                                        // DynamId.
                                        reader = GetDataReader(sqliteConnection, "SELECT * from [tInputElements] WHERE [cMeasurementId]={0}", measurementId);
                                        if (null != reader)
                                        {
                                            while (reader.Read())
                                            {
                                                inputElements.Add(new WyVsdbInputElement(reader));
                                            }
                                        }

                                        //select one input element to determine value count
                                        long someInputElement = GetScalarLong(sqliteConnection,-1,"SELECT [id] FROM [tInputElements]");
                                        // The first tInputElements row stands in for all elements.
                                        // Its cDynamId is the old element id, which tValues uses
                                        // as cRemoteId, so it serves to count the values.
                                        long someElement = GetScalarLong(sqliteConnection, -1, "SELECT [cDynamId] FROM [tInputElements] WHERE [id]={0}", someInputElement);

                                        if (isConstant)
                                        {
                                            // In constant mode, this count becomes the number of
                                            // value names. If no tValues rows match, the count is
                                            // 0 and nothing is copied.
                                            int valueCount = GetScalarInt(sqliteConnection, -1, "SELECT count(*) FROM [tValues] WHERE [cRemoteId]={0}", someElement);
                                            for (int i = 0; i < valueCount; i++)
                                            {
                                                // Value names are numbered from 1, so 3 values give
                                                // the names "# 1", "# 2" and "# 3". The returned row
                                                // id links the copied values to each name.
                                                long valueNameId = PutValueName(sqliteConnection, measurementId, String.Format("# {0}", i + 1));

                                                //copy data: value names are only meta data, so assume that 1st inputElement value is representable for all other value as well
                                                foreach (WyVsdbInputElement inputElement in inputElements)
                                                {
                                                    // For value position i, each element receives the
                                                    // i-th of its old rows through LIMIT 1 OFFSET i,
                                                    // linked to the value name just created. With two
                                                    // elements and 3 names, this runs 6 inserts.
                                                    command.CommandText = String.Format("INSERT INTO [tConstantValues] ([cInputElementId],[cValueNameId],[cValue]) SELECT {0},{1},[cValue] FROM [tValues] WHERE [cRemoteId]={2} LIMIT 1 OFFSET {3}",
                                                        inputElement.Id, valueNameId, inputElement.DynamId, i);
                                                    command.ExecuteNonQuery();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            //rebuild continuous values
                                            foreach (WyVsdbInputElement inputElement in inputElements)
                                            {
                                                // In continuous mode, every old row of each element
                                                // is copied with its start time, stop time and
                                                // value.
                                                command.CommandText = String.Format("INSERT INTO [tContinuousValues] ([cInputElementId],[cStartTime],[cStopTime],[cValue]) SELECT {0},[cStartTime],[cStopTime],[cValue] FROM [tValues] WHERE [cRemoteId]={1}",
                                                    inputElement.Id, inputElement.DynamId);
                                                command.ExecuteNonQuery();
                                            }
                                        }

                                        // The version 3 tables are dropped only after all copying
                                        // has succeeded. The OldV0 and OldV1 copies from earlier
                                        // steps are left in place.
                                        command.CommandText = "DROP TABLE IF EXISTS [tElements];";
                                        command.ExecuteNonQuery();

                                        command.CommandText = "DROP TABLE IF EXISTS [tValues];";
                                        command.ExecuteNonQuery();

                                        command.CommandText = "DROP TABLE IF EXISTS [tSensors];";
                                        command.ExecuteNonQuery();                                        

                                        // Setting version 4 ends the while loop after this step.
                                        SetUserVersion(sqliteConnection, 4);
                                    }
                                    catch (Exception e)
                                    {
                                        // A failure in the copy is logged with the full exception
                                        // and rethrown, so the outer catch returns false without
                                        // committing.
                                        WyDal.LogError("WyVsdbDatabase", e.ToString());
                                        throw;
                                    }
                                    break;
                                #endregion
                                default:
                                    warning("Cannot convert database version {0} to {1}", UserVersion, WyVsdbDatabase._CurrentDatabaseVersion);
                                    break;
                            }
                        }
                        // Commit runs once, after the loop, so the file moves from its old version
                        // to 4 in one step or not at all.
                        transaction.Commit();
                    }
                }
                catch (Exception e)
                {
                    // Any failure logs the message and reports false; the transaction is never
                    // committed.
                    error("Could not upgrade database: {0}", e.Message);
                    return false;
                }
                finally
                {
                    // The upgrade connection is closed on every path, including after a successful
                    // commit.
                    sqliteConnection.Close();
                }
                return true;
            }
        }
        #endregion

        #region ##############  static methods ###############
        public static WyVsdbDatabase CreateNewDatabase(string filePath)
        {
            // Normalises the separators, refuses to overwrite an existing file, and creates
            // missing directories and the empty file. It then writes the version 4 schema and
            // opens a writable instance, whose upgrade check finds version 4 and changes nothing.
            filePath = ToNativePath(filePath);
            if (File.Exists(filePath))
            {
                throw new System.IO.IOException("File already exists");
            }

            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filePath));
            SQLiteConnection.CreateFile(filePath);            
            CreateDatabaseSchema(filePath);
            WyVsdbDatabase database = new WyVsdbDatabase(filePath, false);
            return database;
        }

        /// <summary>
        /// Creates a database for reading. Does not allow writing.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static WyVsdbDatabase CreateDatabaseForReading(string filePath)
        {
            // A missing file is logged and gives null rather than an exception. An existing file
            // is opened read-only, although an older format version is still upgraded in place by
            // the constructor.
            filePath = ToNativePath(filePath);
            if (false == File.Exists(filePath))
            {                
                info("The database file '{0}' does not exist",filePath);
                return null;
            }
            return new WyVsdbDatabase(filePath, true);
        }

        /// <summary>
        /// SQLite opens the path as it is given, so paths built with '\\' get the separator of the
        /// platform (the file system calls of the framework accept both).
        /// </summary>
        private static string ToNativePath(string filePath)
        {
            // A null path stays null because of the null-conditional call.
            return filePath?.Replace('\\', Path.DirectorySeparatorChar);
        }
        #endregion

        #region ####################  constructors and destructors ############################
        private WyVsdbDatabase(string filePath, bool openReadOnly)
        {
            // GetAllAsText makes every value come back as text, which the GetScalar parsers depend
            // on. Returned DateTime values are marked as UTC.
            SQLiteConnectionStringBuilder connectionStringBuilder = new SQLiteConnectionStringBuilder
            {
                SetDefaults = true, 
                ReadOnly = openReadOnly,
                DataSource = filePath,
                DateTimeKind = DateTimeKind.Utc,
                Flags = SQLiteConnectionFlags.Default | SQLiteConnectionFlags.GetAllAsText
            };
            // The connection string must be stored before the upgrade runs, because
            // UpdateToLatestDatabaseSchema reads UserVersion through short-lived connections built
            // from it. The upgrade's true or false result is not kept.
            _sqliteConnectionString = connectionStringBuilder.ToString();
            UpdateToLatestDatabaseSchema(connectionStringBuilder);
        }

        private SQLiteConnection GetDisposableConnection()
        {
            // Each call opens a new connection, which the caller owns and must dispose.
            // Foreign-key enforcement is off by default in SQLite and is set per connection, so it
            // is switched on here every time.
            SQLiteConnection sqliteConnection = new SQLiteConnection(_sqliteConnectionString).OpenAndReturn();
            new SQLiteCommand("PRAGMA foreign_keys = true;", sqliteConnection).ExecuteNonQuery();            
            return sqliteConnection;
        }

        private int ExecuteNonQuery(string commandString, params SQLiteParameter[] parameters)
        {
            // Without a permanent connection, each command runs on its own short-lived connection,
            // so consecutive writes are not grouped into a transaction. BeginTransaction avoids
            // this by opening the permanent connection.
            if (null == _sqliteConnection)
            {
                using (SQLiteConnection sqliteConnection = GetDisposableConnection())
                {
                    return ExecuteNonQuery(sqliteConnection, commandString, parameters);
                }
            }
            return ExecuteNonQuery(_sqliteConnection, commandString, parameters);            
        }
        /// <summary>
        /// Executes an arbitrary SQL command in a non-thread safe manner to speed thing up
        /// </summary>
        /// <param name="commandString"></param>
        /// <returns></returns>
        private int ExecuteNonQuery(SQLiteConnection sqliteConnection, string commandString, params SQLiteParameter[] parameters)
        {
            using (SQLiteCommand command = new SQLiteCommand(commandString,sqliteConnection))
            {
                // Parameters are added before execution. LastInsertRowId is copied right after
                // execution into the shared field that the id-returning Put methods read.
                command.Parameters.AddRange(parameters);
                int rowsAffecteds = command.ExecuteNonQuery();
                _lastInsertedRowId = sqliteConnection.LastInsertRowId;
                return rowsAffecteds;
            }           
        }

        /// <summary>
        /// Creates a text parameter holding the same text the value would give when formatted into a string
        /// </summary>
        private static SQLiteParameter TextParameter(string parameterName, object value)
        {
            SQLiteParameter parameter = new SQLiteParameter(parameterName);
            // The value is converted with the current culture, as String.Format would convert it,
            // so numbers and dates become the same text they would have in the formatted SQL.
            parameter.Value = Convert.ToString(value, CultureInfo.CurrentCulture);
            return parameter;
        }

        /// <summary>
        /// Permanently opens the database connection. 
        /// </summary>
        public void OpenConnection()
        {
            // Calling it again while the connection is open does nothing. From then on, all
            // helpers use this connection until CloseConnection.
            if (null == _sqliteConnection)
            {
                _sqliteConnection = GetDisposableConnection();
            }
        }

        public void CloseConnection()
        {
            if (null != _sqliteConnection)
            {
                // Closes and disposes the permanent connection and clears the field, so later
                // calls fall back to short-lived connections. Calling it again does nothing.
                _sqliteConnection.Close();
                _sqliteConnection.Dispose();
                _sqliteConnection = null;
            }
        }

        /// <summary>
        /// Open a transaction. Use this fora  speed up. Obeys nested calls.
        /// </summary>
        public void BeginTransaction()
        {
            // A second call while a transaction is active starts nothing new. SQLite transactions
            // belong to the connection, so every command on the permanent connection runs inside
            // this transaction until EndTransaction commits.
            OpenConnection(); //is a No-Op when already open
            if (false == TransactionInProgress())
            {
                _transaction = _sqliteConnection.BeginTransaction();
            }            
        }

        /// <summary>
        /// Returns true when a transaction is in progress.
        /// </summary>
        /// <returns></returns>
        public bool TransactionInProgress()
        {
            // Depends only on the field that BeginTransaction sets and EndTransaction clears.
            return null != _transaction;
        }

        /// <summary>
        /// Ends the database transaction. Obeys nested calls, i.e. the final call will take effect.
        /// </summary>
        public void EndTransaction()
        {
            if (null != _transaction)
            {
                // The first call after BeginTransaction commits and clears the field. Further
                // calls do nothing, however many times BeginTransaction was called.
                _transaction.Commit();
                _transaction = null;
            }
        }

        /// <summary>
        /// Checks whetehr the file pointed to by path is a valid sqlite3 database
        /// 
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsFileValidDatabase(string path)
        {
            // A missing file gives false. Otherwise the leading bytes are compared with
            // _Sqlite3Header, and a read shorter than the header also gives false.
            // FileShare.ReadWrite lets the check read a file that another process holds open for
            // writing. Only IOException is caught and logged; other exceptions reach the caller.
            if (System.IO.File.Exists(path))
            {
                try
                {
                    FileStream fileStreamRead = System.IO.File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    //for details consult: http://www.sqlite.org/fileformat.html                    

                    byte[] buffer = new byte[_Sqlite3Header.Length];
                    int bytesRead = fileStreamRead.Read(buffer, 0, _Sqlite3Header.Length);
                    fileStreamRead.Close();
                    if (bytesRead == _Sqlite3Header.Length)
                    {
                        if (WyConst.ByteArrayEquals(_Sqlite3Header, buffer))
                        {
                            return true;
                        }
                    }
                }
                catch (System.IO.IOException e)
                {
                    warning("Error while checking database file " + path);
                    warning("Message: " + e.Message);
                }
            }

            return false;
        }

        #endregion

        #region ************************ private fields ***************************

        /// <summary>
        /// this is the static byte header every valid sqlite3 database begins with
        /// </summary>
        private static readonly byte[] _Sqlite3Header = new byte[]{(byte)'S', (byte)'Q', (byte)'L', (byte)'i', (byte)'t', (byte)'e', (byte)' ', (byte)'f', 
                                        (byte)'o', (byte)'r', (byte)'m', (byte)'a', (byte)'t', (byte)' ', (byte)'3', (byte)0};
        #endregion
        #region ####################  logging   ################################
        /// <summary>
        /// All three logging helpers pass a format string and arguments under the category name
        /// WyVsdbDatabase.
        /// </summary>
        private static void info(string s, params object[] args)
        {
            WyDal.LogInfo("WyVsdbDatabase", s, args);
        }

        private static void warning(string s, params object[] args)
        {
            WyDal.LogWarning("WyVsdbDatabase", s, args);
        }

        private static void error(string s, params object[] args)
        {
            WyDal.LogError("WyVsdbDatabase", s, args);
           
        }
        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            // Releases only the permanent connection opened by OpenConnection or BeginTransaction.
            CloseConnection();
        }

        #endregion
    }
}
