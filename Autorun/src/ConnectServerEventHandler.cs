namespace Autorun
{
    /// <summary>
    /// Raised when a server is chosen to connect to.
    /// </summary>
    public delegate void ConnectServerEventHandler(object sender, ConnectServerEventArgs e);
}
