using System;

namespace lordaNor.Elements
{
    /// <summary>
    /// The implementors of this interface represent all elements that monitor a connected sensor to pass it on to output elements
    /// to be processed/saved; The sensor data can be delivered by connected sampler elements too
    /// </summary>
    public interface IWyFlushable
    {
        /// <summary>
        /// Method that is called just before the Flush
        /// It executed before the flush procedure but can still produce outputs
        /// </summary>
        /// <param name="timeStamp"></param>
        void PrepareFlush(DateTime timeStamp);
        void Flush();
    }
}
