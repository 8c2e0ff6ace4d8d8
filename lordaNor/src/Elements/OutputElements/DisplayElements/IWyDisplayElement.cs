using System.Drawing;
using lordaNor.Forms.Editor;

namespace lordaNor.Elements.OutputElements.DisplayElements
{
    /// <summary>
    /// The implementors of this interface represent all elements that can be dropped onto a display panel on the overview window;
    /// To ensure that they can be handled the same way, they have the following properties: DisplayElementParent, DisplayElementLocation;
    /// they can also be serialized (method SaveToXml()) to be able to save all window settings
    /// </summary>
    internal interface IWyDisplayElement : IWyOutputElement, IwySingleInputElementContainer
    {
        // Parent the display element is placed on
        IWyDisplayElementParent DisplayElementParent { get; }
        Point DisplayElementLocation { get; set; }
        Size DisplayElementSize { get; }
        int ZIndex { get; set; }
        bool IsPreview { get; }
        string AsString { get; }

        void ReInitialise();

        /// <summary>
        /// Called by the window being executed after all elements have prepereads the new values via their methods
        /// </summary>
        /// <param name="value">Value to prepeared</param>
        void SetValue(double value);

        void StartPreview(WyCustomWindowItemControl parentControl);

        void ClosePreview();

        #region Output window print

        PointF PrintLocation { get; }
        SizeF PrintSize { get; }

        /// <summary>
        /// prints the display element to the printing graphics
        /// </summary>
        /// <param name="g">graphics to print the element</param>
        /// <param name="drawableRectangle">rectangle that represents the prinatble area</param>
        void Print(Graphics g, RectangleF drawableRectangle);

        #endregion Output window print

        IWyDisplayElement Clone(IWyDisplayElementParent parent);
    }
}
