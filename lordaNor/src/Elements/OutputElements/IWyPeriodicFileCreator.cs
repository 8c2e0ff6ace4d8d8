using System;

namespace lordaNor.Elements.OutputElements
{
    /// <summary>
    /// Every output element that can be periodically saved in order to maintain an optimised pr more data safe indexer size.
    /// </summary>
    internal interface IWyPeriodicFileCreator
    {
        WyPeriodicFileCreation PeriodicalFileCreation { get; set; }
        void OnCreateNewPeriodicalFile(DateTime timeStamp);
    }
}
