namespace lordaNor.Elements
{
    /// <summary>
    /// Marks elements that need neither a sampler nor input elements (e.g. windows, text labels,
    /// images), so that their missing inputs are not reported.
    /// </summary>
    public interface IWyNoInput
    {
    }
}
