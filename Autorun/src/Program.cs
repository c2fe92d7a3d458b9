using System;
using System.ServiceProcess;
using System.Windows.Forms;

namespace Autorun
{
    /// <summary>
    /// Starts the manager window, or with /service hands the engine to the service host.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length > 0 && args[0].Equals("/service", StringComparison.OrdinalIgnoreCase))
            {
                ServiceBase.Run(new EngineService());
                return;
            }

            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
