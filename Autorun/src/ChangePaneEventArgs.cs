using System.ComponentModel;

namespace Autorun
{
    /// <summary>
    /// Raised before the current pane is replaced; setting Cancel keeps it.
    /// </summary>
    public class ChangePaneEventArgs : CancelEventArgs
    {
    }
}
