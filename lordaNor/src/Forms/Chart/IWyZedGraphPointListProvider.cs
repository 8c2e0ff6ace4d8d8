using lordaNor.Elements.InputElements;
using ZedGraph;

namespace lordaNor.Forms.Chart
{
    /// <summary>
    /// Returns values within a range
    /// if not enough values for the chart are available this class is not useful
    /// </summary>
    internal interface IWyZedGraphPointListProvider
    {
        double XMin { get; }
        double XMax { get; }

        double YMin { get; }
        double YMax { get; }

        PointPair GetPointPair(IWyInputElement inputElement, int index);
        int GetPointPairCount(IWyInputElement inputElement);
        double GetAverageValue(IWyInputElement inputElement, System.DateTime from, System.DateTime to);
    }
}
