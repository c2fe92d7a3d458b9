using System;
using System.Net.Mail;
using Autorun;

namespace Samples
{
    /// <summary>
    /// Class my first task (planned/forced)
    /// </summary>
    [Serializable]
    public class SendMail : TaskBase
    {
        #region Constants
        private const string SERVER = "Server";
        private const string PORT = "Port";
        private const string FROM = "From";
        private const string TO = "To";
        private const string SUBJECT = "Subject";
        private const string BODY = "Body";
        #endregion

        #region Private fields
        MailAddress mailFrom;
        MailAddress mailTo;
        string mailSubject;
        string mailBody;
        string mailServer;
        int mailPort;
        #endregion

        #region Autorun Implementation
        /// <summary>
        /// Initialisation of Parameters
        /// </summary>
        protected override void InitializeParameterList()
        {
            Parameters.Add(FROM, "username@domain.com");
            Parameters.Add(TO, "username@domain.com");
            Parameters.Add(SUBJECT, "Mail Subject");
            Parameters.Add(BODY, "Mail Body");
            Parameters.Add(SERVER, "127.0.0.1");
            Parameters.Add(PORT, "25");
        }

        /// <summary>
        /// Sequentially called : 1
        /// </summary>
        protected override void PreProcess()
        {
            // The box blocks PreProcess until it is closed, so only an interactive session shows
            // it; an unattended run, as in the service, goes on without it.
            if (Environment.UserInteractive)
                System.Windows.Forms.MessageBox.Show("Test");
            // MailAddress throws FormatException here if From or To is not a valid address, so a
            // bad parameter stops the task before Process runs.
            mailFrom = new MailAddress(Parameters[FROM]);
            mailTo = new MailAddress(Parameters[TO]);
            mailSubject = Parameters[SUBJECT];
            mailBody = Parameters[BODY];
            mailServer = Parameters[SERVER];
            // Int32.Parse throws on a non-numeric Port; the default "25" always parses.
            mailPort = Int32.Parse(Parameters[PORT]);

            Notify(SeverityLevels.Info, "PreProcess() terminated");
        }

        /// <summary>
        /// Might be called concurrently : 0, 1 or many
        /// </summary>
        protected override void Process()
        {
            // A new client per call keeps concurrent Process calls from sharing one SmtpClient
            // instance.
            using (SmtpClient smtpClient = new SmtpClient(mailServer, mailPort))
            {
                // Send blocks until the server accepts the message and throws on failure, so the
                // Notify below runs only after a successful send.
                smtpClient.Send(mailFrom.ToString(), mailTo.ToString(), mailSubject, mailBody);
            }

            Notify(SeverityLevels.Info, "Process() terminated");
        }

        /// <summary>
        /// Sequentially called : 2
        /// </summary>
        protected override void PostProcess()
        {
            // Set the return result
            this.ExitCode = 0;

            Notify(SeverityLevels.Info, "PostProcess() terminated");
        }
        #endregion
    }
}
