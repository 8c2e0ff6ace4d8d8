/*
 * STAND-IN for the device bus library Calsaria.WyBus (the hardware bus of the inclination and
 * temperature sensors), which can't be had. Only the members lordaNor calls. This file holds the
 * small value types of the bus; WyBus.cs documents the ini file that describes the simulated devices.
 */
using System;

namespace Calsaria.WyBus {
    public enum WyBusLogLevel {
        Debug,
        Info,
        Warning,
        Error
    }

    /// <summary>What StartSampling samples.</summary>
    public enum WyBusValueType {
        angle
    }

    public enum WyBusChannelType {
        eChannelTypeUndefined,
        /// <summary>An acceleration channel (ini: Channel=acc).</summary>
        Acc
    }

    public enum WyBusKeyType {
        /// <summary>The trigger key of a device (ini: KeyPressIntervalMs=).</summary>
        Trigger
    }

    public enum WyBusLicenseState {
        Valid
    }

    /// <summary>One value of a device: angles in radian, temperatures in degree Celsius, as the ini gives them.</summary>
    public class WyBusValue {
        public WyBusValue(double value, DateTime timeStamp, long sequenceNumber) {
            Value = value;
            TimeStamp = timeStamp;
            SequenceNumber = sequenceNumber;
        }

        public double Value { get; }

        /// <summary>Time of the sample, UTC.</summary>
        public DateTime TimeStamp { get; }

        /// <summary>Counts the values of one device; a gap means values were lost.</summary>
        public long SequenceNumber { get; }

        public override string ToString() {
            return string.Format("#{0} {1:o} {2}", SequenceNumber, TimeStamp, Value);
        }
    }

    public class WyBusException : Exception {
        internal const int ErrorDeviceNotFound = 1;
        internal const int ErrorNotSupported = 2;
        internal const int ErrorInvalidArgument = 3;
        internal const int ErrorBusy = 4;

        public WyBusException(int errorCode, string message) : base(message) {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; }
    }

    /// <summary>A licence held on the bus. The stand-in has none (WyBus.GetLicenses).</summary>
    public class CWyBusLicense {
        public string Application { get; set; }
        public WyBusLicenseState State { get; set; }
        /// <summary>End of the licence; null when it never ends.</summary>
        public DateTime? EndTime { get; set; }
    }

    /// <summary>A range of bus addresses a device scan walks through, both ends included.</summary>
    public class ScanRange {
        public ScanRange(int from, int to) {
            From = Math.Min(from, to);
            To = Math.Max(from, to);
        }

        public int From { get; }
        public int To { get; }
    }
}
