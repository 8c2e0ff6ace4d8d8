/*
 * Two 18-entry static tables read by Beta.betaiapprox. The y values, increasing from near 0 to
 * near 1, place points along an interval, and the w values weight the terms summed at those
 * points.
 */
namespace Calsaria.Support.Maths
{
    public class Gauleg18
    {
        /// <summary>
        /// betaiapprox uses this as its loop count over both tables, and it matches their lengths.
        /// </summary>
        public static int ngau = 18;
        /// <summary>
        /// Each y[j] is a fraction of the way from x to the far end xu of the integration interval
        /// in betaiapprox.
        /// </summary>
        public static double[] y =
            {
                0.0021695375159141994,
                0.011413521097787704,
                0.027972308950302116,
                0.051727015600492421,
                0.08250222548434094,
                0.120070199109602929,
                0.1641528330075247,
                0.21442376986779355,
                0.27051082840644336,
                0.33199876341447887,
                0.39843234186401943,
                0.46931971407375483,
                0.5441360555665797,
                0.6223274528803108,
                0.7033150046559717,
                0.7864991076831345,
                0.8712638961906152,
                0.95698180152629142
            };

        /// <summary>
        /// Each w[j] multiplies the integrand value at the point given by the same index of y.
        /// </summary>
        public static double[] w =
            {
                0.0055657196642445571,
                0.012915947284065419,
                0.020181515297735382,
                0.027298621498568734,
                0.034213810770299537,
                0.04087575092364326,
                0.047235083490265582,
                0.053244713977759692,
                0.058860144245324798,
                0.064039797355015485,
                0.068745323835736408,
                0.072941885005653087,
                0.076598410645870642,
                0.07968782891207167,
                0.082187266704339706,
                0.084078218979661945,
                0.085346685739338721,
                0.085983275670394821
            };

    }
}
