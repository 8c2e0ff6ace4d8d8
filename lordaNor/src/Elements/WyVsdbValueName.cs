using System.Data.SQLite;

namespace lordaNor.Elements
{
    /// <summary>
    /// VSDB element for value names from the measurement file.
    /// </summary>
    internal class WyVsdbValueName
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
        /// the name of the value
        /// </summary>
        private string _valueName;

        #endregion

        #region public member variables

        /// <summary>
        /// get the individual id for this element
        /// </summary>
        public long Id => _id;

        /// <summary>
        /// get/set the measurement id the element belongs to
        /// </summary>
        public long MeasurementId
        {
            get { return _measurementId; }
            set { _measurementId = value; }
        }

        /// <summary>
        /// set/get the name of the value
        /// </summary>
        public string ValueName
        {
            get { return _valueName; }
            set { _valueName = value; }
        }

        #endregion

        #region constructor & destructor

        /// <summary>
        /// constructor from sqlite data reader (sensor.exe import)
        /// </summary>
        /// <param name="reader">sqlite data reader</param>
        public WyVsdbValueName(SQLiteDataReader reader)
        {
            _id = reader.GetInt64(reader.GetOrdinal("id"));
            _measurementId = reader.GetInt64(reader.GetOrdinal("cMeasurementId"));
            _valueName = (string)reader["cName"];
        }

        #endregion

        #region object overrides

        public override string ToString()
        {
            return _valueName;
        }

        public override bool Equals(object obj)
        {
            WyVsdbValueName valueName = obj as WyVsdbValueName;
            if (valueName == null)
                return false;
            return valueName.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
        #endregion
    }
}
