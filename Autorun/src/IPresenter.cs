using System;

namespace Autorun
{
    /// <summary>
    /// The window that holds the panes: panes ask it to show another pane, and it asks them
    /// before it changes the pane.
    /// </summary>
    public interface IPresenter
    {
        /// <summary>
        /// Raised before the current pane is replaced; a handler may cancel the change.
        /// </summary>
        event ChangePaneEventHandler OnChangingPane;

        /// <summary>
        /// Replaces the current pane by a new pane of the given type, initialized with the
        /// given arguments.
        /// </summary>
        void ShowPane(Type paneType, ShowPaneEventArgs e);
    }
}
