using System;

namespace Autorun
{
    /// <summary>
    /// Carries the arguments handed to a pane's Initialize.
    /// </summary>
    public class ShowPaneEventArgs : EventArgs
    {
        private object[] _args;

        public ShowPaneEventArgs(params object[] args)
        {
            _args = args;
        }

        public object[] Args
        {
            get { return _args; }
        }
    }
}
