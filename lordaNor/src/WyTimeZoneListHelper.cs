/*
 * Wraps a WyTimeZone so that list controls show a readable name through ToString.
 */
using System;

namespace lordaNor
{
    struct WyTimeZoneListHelper
    {
        private WyTimeZone _timeZone;
        public WyTimeZone TimeZone
        {
            get
            {
                return _timeZone;
            }
        }

        public WyTimeZoneListHelper(WyTimeZone timeZone)
        {
            _timeZone = timeZone;
        }

        public override string ToString()
        {
            switch (_timeZone)
            {
                case WyTimeZone.Localtime: return "Local Time";
                case WyTimeZone.UTC: return "UTC";
                // Any value other than Localtime and UTC throws NotImplementedException.
                default: throw new NotImplementedException();
            }
        }
    }
}
