using System.Collections.Generic;
using System.Drawing;

namespace lordaNor.Elements.OutputElements.DisplayElements
{
    /// <summary>
    /// Common interface for every display element parent (window, view, folder) that makes it possible to have
    /// nested parents (e. g. views can be part of folders).
    /// </summary>
    internal interface IWyDisplayElementParent
    {
        WyProgram Program { get; }
        LinkedList<IWyDisplayElement> DisplayElements { get; set; }
        Size GetTotalItemSize();
    }
}
