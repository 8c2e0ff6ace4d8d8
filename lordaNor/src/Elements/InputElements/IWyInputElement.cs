/*
 * An input element is a flushable program element that exposes its angle data, its value type and
 * a settable sampling interval.
 */
using System;
using lordaNor.Elements.OutputElements;

namespace lordaNor.Elements.InputElements
{
    public interface IWyInputElement : IWyFlushable, IWyDynamElement
    {
        WyAngleDataList OutputAngleData { get; }
        WyValueType ValueType { get; }

        void SetSamplingInterval(TimeSpan interval);
    }
}
