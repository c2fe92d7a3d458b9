using System;
using System.ComponentModel;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Lifetime;
using System.ServiceProcess;

namespace Autorun
{
    /// <summary>
    /// Implements the Engine Service object.  Start and stop requests are handed to the
    /// singleton service manager.
    /// </summary>
    class EngineService : ServiceBase
    {
        /// <summary>
        /// Container for designer-created components; disposed below only on the explicit Dispose
        /// path.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Components are touched only when disposing is true, because during finalization they
            // may already be collected.
            if ( disposing && components != null )
                components.Dispose();

            // Do parent cleanup
            base.Dispose(disposing);
        }

        /// <summary>
        /// Setup any locals.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();

            ServiceName = "EngineService";
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public EngineService()
        {
            // Setup native controls
            InitializeComponent();
        }

        /// <summary>
        /// Name under which ServerManagement is published to remote managers.
        /// </summary>
        internal const string ObjectUri = "ServerManagement";

        /// <summary>
        /// On starting the service, publish the server to remote managers on the configured
        /// channel and port, then pass it to the singleton SM to handle.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            int port = ConfigurationManagement.Instance.RemotePort;
            // The published objects, and those they hand out, live as long as the service, however
            // long a manager is idle. Mono ends a lease of zero at once instead of never, so their
            // leases run longer than any service does.
            LifetimeServices.LeaseTime = TimeSpan.FromDays(36500);
            ChannelServices.RegisterChannel(ConfigurationManagement.Instance.RemoteChannel.ToUpper() == "HTTP"
                ? (IChannel)new HttpChannel(port) : new TcpChannel(port), false);
            RemotingServices.Marshal(ServerManagement.Instance, ObjectUri);

            // The service keeps no start state of its own, so OnStart and OnStop must reach the
            // same shared instance.
            ServiceManagement.Instance.Start();
        }

        /// <summary>
        /// On stopping the service, pass it to the singleton SM to handle.
        /// </summary>
        protected override void OnStop()
        {
            ServiceManagement.Instance.Stop();
        }
    }
}
