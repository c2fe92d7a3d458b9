using System;
using System.Runtime.Remoting;
using System.Threading;
using Xunit;

namespace Autorun.Tests
{
    [Collection("Autorun")]
    public class RemotingTests
    {
        /// <summary>The engine service, started and stopped as its host does.</summary>
        class HostedService : EngineService
        {
            public void Begin() { OnStart(new string[0]); }
            public void End() { OnStop(); }
        }

        public RemotingTests()
        {
            Servers.Clear();
        }

        [Fact]
        public void EngineServicePublishesServerManagement()
        {
            Servers.AddTask("Samples.DebugTask");
            ConfigurationManagement.Instance.RemotePort = 18085;
            HostedService service = new HostedService();
            try
            {
                service.Begin();
                Assert.Equal(ServiceStatuses.Running, ServiceManagement.Instance.Status);

                ServerManagement proxy = (ServerManagement)Activator.GetObject(typeof(ServerManagement), "tcp://localhost:18085/" + EngineService.ObjectUri);
                Assert.True(RemotingServices.IsTransparentProxy(proxy));
                Assert.Equal(Environment.MachineName, proxy.Information.MachineName);
                Assert.Equal("Samples.DebugTask", proxy.Configuration.Tasks.Items[0].Caption);
            }
            finally
            {
                service.End();
                ConfigurationManagement.Instance.RemotePort = 8085;
            }
            Assert.Equal(ServiceStatuses.Stopped, ServiceManagement.Instance.Status);
        }

        [Fact]
        public void MonitorShowsTheProcessorUsage()
        {
            MonitorManagement.Instance.Start();
            try
            {
                DateTime end = DateTime.Now.AddSeconds(3);
                while (DateTime.Now < end) { }
                Thread.Sleep(1100);
                int[,] data = MonitorManagement.Instance.Data;
                Assert.True(data[(int)Counters.ProcessorUsage, 1] + data[(int)Counters.ProcessorUsage, 2] > 0);
            }
            finally
            {
                MonitorManagement.Instance.Stop();
            }
        }
    }
}
