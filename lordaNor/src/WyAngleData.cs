using System;
using System.Data.SQLite;
using Calsaria.Support.Units;
using lordaNor.Elements;
using System.Globalization;

namespace lordaNor
{
    /// <summary>
    /// Data vor WyAngleInterpreterElement
    /// </summary>
    public struct WyAngleData
    {
        private double _value;
        private WyValueType _valueType;
        private WyTimeRange _timeRange;

        private static uint _consecutiveNumberCounter = 0;


        public double Value { get { return _value; } set { _value = value; } }
        public bool IsValidValue { get { return !Double.IsNaN(_value) && !Double.IsInfinity(_value); } }
        public WyValueType ValueType { get { return _valueType; } set { _valueType = value; } }
        public WyTimeRange Validity { get { return _timeRange; } set { _timeRange = value; } }
        public bool IsConstant
        {
            get { return _timeRange.StartTime == DateTime.MinValue && _timeRange.StopTime == DateTime.MaxValue; }
            private set
            {
                if (value)
                {
                    _timeRange.StartTime = DateTime.MinValue;
                    _timeRange.StopTime = DateTime.MaxValue;
                }
            }
        }
        /// <summary>
        /// Consecutive number that grows everytime a new WyAngleData object is created.
        /// In May 2009 we needed this number to reset the internal interpretation cache of images with an easy
        /// method. You will find this ConsecutiveNumber in the stucture that is used when interpeting
        /// images during visualization.
        /// </summary>
        public uint ConsecutiveNumber { get; private set; }


        public WyAngleData(double value, WyTimeRange validity)
            : this(value, WyValueType.Angle, validity, false)
        {
            
        }

        /// <summary>
        /// Creates the angle data object using a predefined value type
        /// </summary>
        /// <param name="value"></param>
        /// <param name="valueType"></param>
        public WyAngleData(double value, WyValueType valueType, WyTimeRange validity)
            : this(value, valueType, validity, false)
        { 
        
        }

        /// <summary>
        /// Creates a new instance of WyAngleData where the data is constantly valid
        /// (there is no specific time reference)
        /// </summary>
        /// <param name="value"></param>
        public WyAngleData(double value)
            : this(value, WyValueType.Angle, new WyTimeRange(DateTime.MinValue, DateTime.MaxValue), true)
        { 
            
        }

        /// <summary>
        /// Creates a new instance of WyAngleData where the data is constantly valid
        /// (there is no specific time reference) using custom units
        /// </summary>
        /// <param name="value"></param>
        public WyAngleData(double value, WyValueType valueType)
            : this(value, valueType, new WyTimeRange(DateTime.MinValue, DateTime.MaxValue), true)
        {

        }

        /// <summary>
        /// Internal constructor
        /// </summary>
        /// <param name="value"></param>
        /// <param name="validity"></param>
        /// <param name="isConstant"></param>
        private WyAngleData(double value, WyValueType valueType, WyTimeRange validity, bool isConstant)
            : this()
        {
            _value = value;
            _valueType = valueType;
            if(!isConstant)
                _timeRange = validity;
            else
                _timeRange = new WyTimeRange(DateTime.MinValue, DateTime.MaxValue);
            ConsecutiveNumber = _consecutiveNumberCounter++;
        }

        /// <summary>
        /// Create a WyAngleData object from a SQLite data reader
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="valueType"></param>
        public WyAngleData(SQLiteDataReader reader, WyValueType valueType)
            : this()
        {
            _value = Double.NaN;
            
            string s = (string)(reader["cValue"]);
            s = s.Replace(",", ".");
            // string value gets stored in SQL db without exponentials..
            if (!Double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out _value))
                _value = Double.NaN;

            _valueType = valueType;

            // Absence of a time stamp usually indicates a constant value, so we need to check
            int startTimeIndex = reader.GetOrdinal("cStartTime");
            if (startTimeIndex >= 0)
                _timeRange = new WyTimeRange(WyVsdbDatabase.ParseDateTime(reader, startTimeIndex), WyVsdbDatabase.ParseDateTime(reader, reader.GetOrdinal("cStopTime")));
            else
                _timeRange = new WyTimeRange();

            ConsecutiveNumber = _consecutiveNumberCounter++;
        }


        public override string ToString()
        {
            return this.ToString(true);
        }


        public string ToString(bool appendPostfix)
        {
            return this.ToString(WyProject.ActiveProject.AngleFormatPreset, appendPostfix);
        }
        public string ToString(AnglePreset angleFormat, bool appendPostfix)
        {
            switch(ValueType)
            {
                case WyValueType.Angle:
                    return Angle.ToString(Value, angleFormat, appendPostfix);
                case WyValueType.Temperature:
                    return WyDynamSettings.DefaultTemperatureFormat.ToString(Value, appendPostfix);
                default:
                    throw new Exception("Trying to format unknown value type");
            }
        }
        public string ToStringExact(AnglePreset angleFormat, bool appendPostfix)
        {
            switch (ValueType)
            {
                case WyValueType.Angle:
                    return Angle.ToString(Value, angleFormat, true, appendPostfix);
                case WyValueType.Temperature:
                    return WyDynamSettings.DefaultTemperatureFormat.ToString(Value, appendPostfix);
                default:
                    throw new Exception("Trying to format unknown value type");
            }
        }
    }

    /// <summary>
    /// A simple list class that can be used to store and manage WyAngleData items
    /// </summary>
    public class WyAngleDataList
    {
        public WyDataListItem First { get; private set; }

        public WyDataListItem Last { get; private set; }

        public int Count { get; private set; }


        public void Add(WyAngleData data)
        {
            WyDataListItem item = new WyDataListItem(data);
            item.ParentList = this;
            if (First == null)
            {
                First = item;
                Last = item;

            }
            else
            {
                Last.Next = item;
                Last = item;
            }
            Count++;
        }

        public void Clear()
        {
            First = null;
            Last = null;
            Count = 0;
        }

        public void RemoveFirst()
        {
            if (First != null)
            {
                First = First.Next;
                if (First == null)
                    Last = null;
                Count--;
            }
        }

        public WyDataListItem FindByStartTime(DateTime startTime)
        {
            WyDataListItem currentItem = First;
            while (currentItem != null && currentItem.AngleData.Validity.StartTime <= startTime)
            {
                if (currentItem.AngleData.Validity.StartTime == startTime)
                    return currentItem;
                currentItem = currentItem.Next;
            }
            return null;
        }
    }

    public class WyDataListItem
    {
        public WyAngleDataList ParentList { get; internal set; }

        public WyAngleData AngleData { get; private set; }

        public WyDataListItem Next { get; internal set; }

        public WyDataListItem(WyAngleData angleData)
        {
            this.AngleData = angleData;
            this.Next = null;
        }
    }
}
