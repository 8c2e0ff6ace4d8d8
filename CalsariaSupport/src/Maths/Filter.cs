#region Imports


#endregion

namespace Calsaria.Support.Maths
{
    /// <summary>
    /// Interface for filters used in filter classes.
    /// </summary>
    public interface Filter
    {
        /// <summary>
        /// Method which does the filtering.
        /// </summary>
        double Filter(double y);

        float[] Filter(params float[] y);
        
        double[] Filter(params double[] y);
    }
}
