using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace lordaNor.Elements
{
    /// <summary>
    /// VSDB element for measuremnt configurations from the measurement file.
    /// </summary>
    internal class WyVsdbMeasurementConfiguration
    {
        #region private member variables

        /// <summary>
        /// the database the configuration belongs to
        /// </summary>
        private WyVsdbDatabase _database;

        /// <summary>
        /// the individual id for this configuration
        /// </summary>
        private long _id;

        /// <summary>
        /// the measurement mode
        /// </summary>
        private WyVsdbMeasurementMode _measurementMode;

        /// <summary>
        /// the start time
        /// </summary>
        private DateTime _startTime;

        /// <summary>
        /// the name of the operator
        /// </summary>
        private string _nameOfOperator;

        /// <summary>
        /// the name of the object
        /// </summary>
        private string _nameOfObject;

        /// <summary>
        /// the comment for the configuration
        /// </summary>
        private string _comment;

        /// <summary>
        /// list of input elements
        /// </summary>
        private List<WyVsdbInputElement> _inputElements;

        /// <summary>
        /// list of value names;
        /// </summary>
        private List<WyVsdbValueName> _valueNames;

        #endregion

        #region public member variables

        /// <summary>
        /// get the individual id for this configuration
        /// </summary>
        public long Id => _id;

        /// <summary>
        /// get the measurement mode
        /// </summary>
        public WyVsdbMeasurementMode MeasurementMode => _measurementMode;

        /// <summary>
        /// get/set the start time
        /// </summary>
        public DateTime StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        /// <summary>
        /// get/set the name of the operator
        /// </summary>
        public string NameOfOperator
        {
            get { return _nameOfOperator; }
            set { _nameOfOperator = value; }
        }

        /// <summary>
        /// get/set the name of the object
        /// </summary>
        public string NameOfObject
        {
            get { return _nameOfObject; }
            set { _nameOfObject = value; }
        }

        /// <summary>
        /// get/set the comment for the configuration
        /// </summary>
        public string Comment
        {
            get { return _comment; }
            set { _comment = value; }
        }

        /// <summary>
        /// get the input elements
        /// </summary>
        public List<WyVsdbInputElement> InputElements
        {
            get
            {
                if (_inputElements == null)
                {
                    _inputElements = _database.GetInputElements(_id);
                }
                return _inputElements;
            }
        }

        /// <summary>
        /// get the value names
        /// </summary>
        public List<WyVsdbValueName> ValueNames
        {
            get
            {
                if (_valueNames == null)
                {
                    _valueNames = _database.GetValueNames(_id);
                }
                return _valueNames;
            }
        }

        /// <summary>
        /// get the constant angle data for an inpuut element with a value name
        /// </summary>
        /// <param name="inputElement">input element</param>
        /// <param name="valueName">value name</param>
        /// <returns>angle data</returns>
        public WyAngleData this[WyVsdbInputElement inputElement, WyVsdbValueName valueName]
        {
            get
            {
                if (_measurementMode != WyVsdbMeasurementMode.Constant)
                {
                    throw new AccessViolationException("Measurement mode must be 'Constant' for angle data to be accessed this way");
                }
                return new WyAngleData(_database.GetConstantAngleData(inputElement.Id, valueName.Id));
            }
        }

        #endregion

        #region constructor & destructor

        /// <summary>
        /// constructor from sqlite data reader
        /// </summary>
        /// <param name="database">database the configuration belongs to</param>
        /// <param name="reader">sqlite data reader</param>
        public WyVsdbMeasurementConfiguration(WyVsdbDatabase database, SQLiteDataReader reader)
        {
            _database = database;
            _id = reader.GetInt64(reader.GetOrdinal("id"));
            _measurementMode = (WyVsdbMeasurementMode)Enum.Parse(typeof(WyVsdbMeasurementMode), (string)reader["cMeasurementMode"]);
            _startTime = WyVsdbDatabase.ParseDateTime(reader, reader.GetOrdinal("cStartTime"));
            _nameOfOperator = (string)reader["cNameOfOperator"];
            _nameOfObject = (string)reader["cNameOfObject"];
            _comment = (string)reader["cComment"];
        }

        #endregion

        public override string ToString()
        {
            return _id.ToString();
        }

        #region object overrides

        public override bool Equals(object obj)
        {
            WyVsdbMeasurementConfiguration measConfig = obj as WyVsdbMeasurementConfiguration;
            if (measConfig == null)
                return false;
            return measConfig.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
        #endregion
    }
}
