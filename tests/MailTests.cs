/*
 * Checks the engine's mails against the local SMTP listener. With status, task report and daily
 * report mails on, starting the service mails a Running change and a failing task mails a report
 * with its error. A task that ends well is mailed only once the mode is Always, and stopping
 * brings the daily report and a Stopped change. A second test runs the SendMail sample task
 * unattended and reads its subject and body from the captured mails.
 */
using System;
using Xunit;

namespace Autorun.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another and shares the Servers fixture, so
    /// the engine's singletons are never used by two tests at once.
    /// </summary>
    [Collection("Autorun")]
    public class MailTests
    {
        public MailTests()
        {
            // xUnit builds a new instance for each test, so every test starts from empty tables
            // and an empty plan.
            Servers.Clear();
        }

        [Fact]
        public void ServiceStatusTaskReportsAndDailyReportAreMailed()
        {
            ConfigurationManagement configuration = ConfigurationManagement.Instance;
            int failing = Servers.AddTask("Samples.ShellExecute").Id;
            // Pointing FileName at a program that does not exist makes the run fail, which is what
            // OnErrors reports.
            Servers.SetParameters(failing, "FileName", "/no/such/program");
            int chained = Servers.AddTask("Samples.ChainedTask").Id;
            configuration.SendServiceStatus = true;
            configuration.SendTaskReport = SendTaskReportModes.OnErrors;
            configuration.SendDailyReport = true;
            try
            {
                ServiceManagement.Instance.Start();
                Servers.WaitForMail("Subject: Autorun - Service status change (Running)");

                ScheduleManagement.Instance.PlanTask(failing);
                Servers.WaitForMail("Subject: Autorun - Task report for Samples.ShellExecute (Exit code: 80000000)");
                Servers.WaitForMail("has not been found");

                // OnErrors sends nothing for a task that ends well, Always does
                ScheduleManagement.Instance.PlanTask(chained);
                // The first run must end while the mode is still OnErrors, or it could be reported
                // under Always.
                Servers.WaitForLog("stopped with exit code 0");
                configuration.SendTaskReport = SendTaskReportModes.Always;
                ScheduleManagement.Instance.PlanTask(chained);
                Servers.WaitForMail("Subject: Autorun - Task report for Samples.ChainedTask (Exit code: 00000000)");
                Assert.Equal(Servers.Mails.IndexOf("Task report for Samples.ChainedTask"), Servers.Mails.LastIndexOf("Task report for Samples.ChainedTask"));
            }
            finally
            {
                ServiceManagement.Instance.Stop();
                // The settings live on the shared singleton and are reset here so that later tests
                // in the collection send no mail.
                configuration.SendServiceStatus = false;
                configuration.SendTaskReport = SendTaskReportModes.Never;
                configuration.SendDailyReport = false;
            }
            Servers.WaitForMail("Subject: Autorun - Daily report for " + DateTime.Now.ToString("dd/MM/yyyy"));
            // Takes the text from the last daily report onward, so the task names are looked for
            // in that mail and not in earlier reports.
            string daily = Servers.Mails.Substring(Servers.Mails.LastIndexOf("Daily report for"));
            Assert.Contains("Samples.ShellExecute", daily);
            Assert.Contains("Samples.ChainedTask", daily);
            Servers.WaitForMail("Subject: Autorun - Service status change (Stopped)");
        }

        [Fact]
        public void SendMailDeliversItsMailUnattended()
        {
            int send = Servers.AddTask("Samples.SendMail").Id;
            // Keys and values alternate; Port aims the task at the listener that Servers captures.
            Servers.SetParameters(send, "Port", Servers.SmtpPort.ToString(), "Subject", "Sample mail", "Body", "Sent by the SendMail task");
            ServiceManagement.Instance.Start();
            try
            {
                // no one answers a box: a run that is not interactive shows none
                ScheduleManagement.Instance.PlanTask(send);
                Servers.WaitForMail("Subject: Sample mail");
                Servers.WaitForMail("Sent by the SendMail task");
                // The run must be over before Stop in the finally block.
                Servers.WaitForLog("PostProcess() terminated");
            }
            finally
            {
                ServiceManagement.Instance.Stop();
            }
        }
    }
}
