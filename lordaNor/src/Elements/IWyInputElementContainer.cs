#region Introduction

/*
 * To have a neat structure there is two kind of 'InputElement-Container' which can also be seen as parent and childclass.
 * 
 * - The InputElement-Container itself is the top class and so a parent to its own InputElements and provides the Structure
 *   for multiple InputElements and controlling methods.
 * 
 *  - The other one is always parented from the first one and provides additional "child-features",
 *    which point back to the first Container (parent), for functions like the interconnection of a sampler element with output elements.
 * 
 * The InputElement-Containers are also a child of a SensorElement or SamplerElement to have them assigned to Output-Elements and can
 * also have two or more different parents at least for a sampler element then such sampler element also provides interconnection of its
 * output elements
 */

#endregion Introduction

using System.Collections.Generic;
using lordaNor.Elements.InputElements;

namespace lordaNor.Elements
{
    //Top Class
    public interface IWyInputElementContainer
    {
        bool HasInputElements();

        void AddInputElement(IWyInputElement inputElement);
        void RemoveInputElement(IWyInputElement inputElement);
        bool ContainsInputElement(IWyInputElement inputElement);
    }

    //Child class for lists
    //e.g. SamplerElements
    internal interface IWyMultiInputElementContainter : IWyInputElementContainer
    {
        IList<IWyInputElement> InputElements { get; }
    }

    //Child Class for single Elements
    //e.g. SensorElements
    internal interface IwySingleInputElementContainer : IWyInputElementContainer
    {
        IWyInputElement InputElement { get; set; }
    }
}
