/*
 * What a chart needs from its host: the program and its sampler element.
 */
using lordaNor.Elements.SamplerElements;

namespace lordaNor.Forms.Chart
{
    internal interface IWyChartHost
    {
        WyProgram Program { get; }
        WySamplerElementBase SamplerElement { get; }
    }
}
