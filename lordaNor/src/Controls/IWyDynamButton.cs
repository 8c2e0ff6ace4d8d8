/*
 * Lets a program's card lock its editor or start button and redraw its graph.
 */
namespace lordaNor.Controls
{
    internal interface IWyDynamButton
    {
        void LockEditor(bool isLocked);
        void LockStart();
        void RefreshProgramGraph();
    }
}
