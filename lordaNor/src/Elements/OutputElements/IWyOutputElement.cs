/*
 * A program element that can be enabled or disabled, contains input elements and is tied to a
 * sampler element.
 */
using lordaNor.Elements.SamplerElements;

namespace lordaNor.Elements.OutputElements
{
    public interface IWyOutputElement : IWyDynamElement, IWyInputElementContainer
    {
        bool IsEnabled { get; set; }
        WySamplerElementBase SamplerElement { get; set; }
    }
}
