using System;
using System.Data.SQLite;

namespace lordaNor.Elements
{
    /// <summary>
    /// VSDB element for input elements from the measurement file.
    /// </summary>
    internal class WyVsdbInputElement
    {
        #region private member variables

        /// <summary>
        /// the individual id for this element
        /// </summary>
        private readonly long _id;

        /// <summary>
        /// the measurement id the element belongs to
        /// </summary>
        private long _measurementId;

        /// <summary>
        /// the individual id for this element from sensor.exe
        /// </summary>
        private long _dynamId;

        /// <summary>
        /// the name of the element
        /// </summary>
        private string _name;

        /// <summary>
        /// the value type of the measured values
        /// </summary>
        private WyValueType _valueType;

        #endregion

        #region public member variables

        /// <summary>
        /// get the individual id for this element
        /// </summary>
        public long Id => _id;

        /// <summary>
        /// get the measurement id the element belongs to
        /// </summary>
        public long MeasurementId => _measurementId;

        /// <summary>
        /// get the individual id for this element from sensor.exe
        /// </summary>
        public long DynamId => _dynamId;

        /// <summary>
        /// get the name of the element
        /// </summary>
        public string Name => _name;

        /// <summary>
        /// get the value type of the measured values
        /// </summary>
        public WyValueType ValueType => _valueType;

        #endregion

        #region constructor & destructor

        /// <summary>
        /// constructor from sqlite data reader (sensor.exe import)
        /// </summary>
        /// <param name="reader">sqlite data reader</param>
        public WyVsdbInputElement(SQLiteDataReader reader)
        {
            _id = reader.GetInt64(reader.GetOrdinal("id"));
            _measurementId = reader.GetInt64(reader.GetOrdinal("cMeasurementId"));
            _dynamId = reader.GetInt64(reader.GetOrdinal("cDynamId"));
            _name = (string)reader["cName"];
            _valueType = (WyValueType)Enum.Parse(typeof(WyValueType), (string)reader["cValueType"]);
        }

        #endregion

        public override string ToString()
        {
            return $"{_name} ( {_valueType} )";
        }

        #region object overrides

        public override bool Equals(object obj)
        {
            WyVsdbInputElement inputElement = obj as WyVsdbInputElement;
            if (inputElement == null)
                return false;
            return inputElement.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
        #endregion
    }
}
