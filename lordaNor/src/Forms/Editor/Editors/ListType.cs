/*
 * Selects which kind of element list is shown: input elements, input elements from a sampler,
 * samplers, or sensors.
 */
namespace lordaNor.Forms.Editor.Editors
{
    internal enum ListType
    {
        InputElements,
        InputElementsFromSampler,
        SamplerElements,
        SensorElements,
    }
}
