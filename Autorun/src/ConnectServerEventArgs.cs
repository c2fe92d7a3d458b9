using System;

namespace Autorun
{
    /// <summary>
    /// The server to connect to: none for the built-in server, or a registered server's host,
    /// port and channel.
    /// </summary>
    public class ConnectServerEventArgs : EventArgs
    {
        private string _host;
        private int _port;
        private string _channel;

        /// <summary>
        /// The built-in server of this process.
        /// </summary>
        public ConnectServerEventArgs()
        {
        }

        /// <summary>
        /// A registered server, reached through .NET Remoting.
        /// </summary>
        public ConnectServerEventArgs(string host, int port, string channel)
        {
            _host = host;
            _port = port;
            _channel = channel;
        }

        public bool IsBuiltIn { get { return _host == null; } }

        public string Host { get { return _host; } }

        public int Port { get { return _port; } }

        public string Channel { get { return _channel; } }
    }
}
