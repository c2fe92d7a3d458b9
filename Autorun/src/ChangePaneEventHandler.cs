namespace Autorun
{
    /// <summary>
    /// Raised before the current pane is replaced.
    /// </summary>
    public delegate void ChangePaneEventHandler(object sender, ChangePaneEventArgs e);
}
