/*
 * Base of a window that runs programs. Start hands the form to the program, which calls back
 * Started, Stopped and Terminated as its state changes; the pane of the running program follows
 * those states. Only one program runs from the form at a time. The data layer's device search
 * events are passed on to SearchStarted and searchDone.
 */
using System;
using lordaNor.Controls;
using lordaNor.WyBus;

namespace lordaNor.Forms
{
    public abstract class WyMainFormBase : WyFormBase
    {
        private WyProgram _currentProgram;

        /// <summary>
        /// The pane of the program started from this form, null while none runs.
        /// </summary>
        public WyDynamButton CurrentDynamButton { get; private set; }

        protected WyMainFormBase()
        {
            WyDal.SearchStartedEvent += WyDal_SearchStartedEvent;
            WyDal.SearchCompletedEvent += WyDal_SearchCompletedEvent;
        }

        /// <returns>false if the program could not be started.</returns>
        public virtual bool Start(WyProgram program, bool devicesDialogEnabled)
        {
            if (_currentProgram != null)
            {
                return false;
            }

            _currentProgram = program;
            CurrentDynamButton = program.DynamButton;

            if (!program.Start(this, devicesDialogEnabled))
            {
                _currentProgram = null;
                CurrentDynamButton = null;
                return false;
            }
            return true;
        }

        public void Stop()
        {
            _currentProgram?.Stop();
        }

        public virtual void Terminate()
        {
            WyProgram program = _currentProgram;
            program?.Terminate();
            _currentProgram = null;
            CurrentDynamButton = null;
        }

        /// <summary>
        /// Called by the program once it runs.
        /// </summary>
        public void Started()
        {
            if (_currentProgram?.ProgramState == WyProgramState.Running)
            {
                CurrentDynamButton?.SetStarted();
            }
        }

        /// <summary>
        /// Called by the program once it has stopped; it can still be closed or started again.
        /// </summary>
        public void Stopped()
        {
            if (_currentProgram?.ProgramState == WyProgramState.Stopped)
            {
                CurrentDynamButton?.SetStopped();
            }
        }

        /// <summary>
        /// Called by the program once its connections are closed.
        /// </summary>
        public void Terminated()
        {
            if (_currentProgram?.ProgramState == WyProgramState.Terminated)
            {
                CurrentDynamButton?.SetClosed();
            }
        }

        protected abstract void SearchStarted();

        protected abstract void searchDone();

        private void WyDal_SearchStartedEvent(object sender, EventArgs e)
        {
            SearchStarted();
        }

        private void WyDal_SearchCompletedEvent(object sender, EventArgs e)
        {
            searchDone();
        }

        protected override void OnClosed(EventArgs e)
        {
            WyDal.SearchStartedEvent -= WyDal_SearchStartedEvent;
            WyDal.SearchCompletedEvent -= WyDal_SearchCompletedEvent;
            base.OnClosed(e);
        }
    }
}
