/*
 * Averages angle data over one time range, weighting each entry's value by how much of the range
 * its validity covers; the result's validity is the range itself.
 */
using System;
using System.Collections.Generic;

using lordaNor.WyBus;

namespace lordaNor.Elements
{
    static class WyResampleHelper
    {
        public static WyAngleData GetSliceFromList(WyTimeRange timeRange, LinkedList<WyAngleData> angleDataList)
        {
            WyAngleData WyResampleHelperData = new WyAngleData();
            TimeSpan overlapSum = TimeSpan.Zero;
            WyResampleHelperData.Validity = timeRange;
            WyResampleHelperData.Value = 0;
            // The list must not be empty. If the first entry starts at or after the range's end,
            // the result is NaN.
            if (angleDataList.First.Value.Validity.StartTime >= timeRange.StopTime)
            {
                WyResampleHelperData.Value = Double.NaN;
                return WyResampleHelperData;

            }
            TimeSpan length = timeRange.Length;
            for (var x = angleDataList.First; x != null; x = x.Next )
            {
                    TimeSpan overlap = timeRange.GetOverlappingLength(x.Value.Validity);

                    overlapSum += overlap;
                    // Example: a range of 0–10 ms, with entry 2 valid 0–4 ms and entry 5 valid
                    // 4–10 ms, gives 2·4/10 + 5·6/10 = 3.8.
                    WyResampleHelperData.Value += x.Value.Value * overlap.Ticks / length.Ticks;
                
                
            }
            // A mismatch, as from gaps in coverage, is only logged; uncovered time adds nothing to
            // the value.
            if (overlapSum == length)
            {
                Log("accumulated time matches");

            }
            else
            {
                Log("accumulated time does not match");

            }
            return WyResampleHelperData;
        }

        private static void Log(string s)
        {
            WyDal.LogInfo("wyResampleHelper", s);
        }
    }
}
