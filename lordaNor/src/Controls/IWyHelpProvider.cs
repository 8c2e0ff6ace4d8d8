/*
 * Exposes the name of the help topic that a control provides.
 */
namespace lordaNor.Controls
{
    public interface IWyHelpProvider
    {
        string Topic { get; }
    }
}
