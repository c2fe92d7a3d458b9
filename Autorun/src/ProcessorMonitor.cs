using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Autorun.Client.Controls
{
    /// <summary>
    /// Shows its Text over a chart of the server's processor usage and its running average:
    /// 480 points from MonitorManagement.Data, newest on the right, 0 to 100 percent. The chart is
    /// read again each time the control is painted.
    /// </summary>
    public class ProcessorMonitor : Control
    {
        private ServerManagement _proxy;

        public ProcessorMonitor()
        {
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.BackColor = Color.Black;
            this.ForeColor = Color.Lime;
        }

        /// <summary>
        /// Sets the server whose monitor is charted; null leaves the chart empty.
        /// </summary>
        public void SetData(ServerManagement proxy)
        {
            _proxy = proxy;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            int top = Font.Height + 4;
            Rectangle chart = new Rectangle(2, top, Width - 5, Height - top - 3);

            g.Clear(BackColor);
            TextRenderer.DrawText(g, Text, Font, new Point(2, 2), ForeColor);
            if (chart.Width <= 0 || chart.Height <= 0)
                return;

            using (Pen grid = new Pen(Color.DarkGreen))
            {
                for (int percent = 0; percent <= 100; percent += 25)
                {
                    int y = chart.Bottom - percent * chart.Height / 100;
                    g.DrawLine(grid, chart.Left, y, chart.Right, y);
                }
            }

            if (_proxy == null)
                return;

            int[,] data = _proxy.Monitor.Data;
            using (Pen usage = new Pen(ForeColor))
            using (Pen average = new Pen(Color.Yellow))
            {
                for (int n = 1; n < 480; n++)
                {
                    int x1 = chart.Right - (n - 1) * chart.Width / 479;
                    int x2 = chart.Right - n * chart.Width / 479;
                    g.DrawLine(usage, x1, Y(chart, data[(int)Counters.ProcessorUsage, n - 1]), x2, Y(chart, data[(int)Counters.ProcessorUsage, n]));
                    g.DrawLine(average, x1, Y(chart, data[(int)Counters.ProcessorAverage, n - 1]), x2, Y(chart, data[(int)Counters.ProcessorAverage, n]));
                }
            }
        }

        private static int Y(Rectangle chart, int percent)
        {
            return chart.Bottom - Math.Max(0, Math.Min(100, percent)) * chart.Height / 100;
        }
    }
}
