/*
 * Collects log lines into one email body and sends it only when the garbage collector finalizes
 * the logger. The recipient is the log name, and the sender, subject, priority and SMTP server
 * come from the configuration list. That list must be non-null, since it is indexed directly. Both
 * Log overloads append under the mutex, because one cached instance may serve several composites.
 */
using System.Collections;
using System.Net.Mail;

namespace Logging
{
    public class EmailLogger : Logger
    {
        protected MailMessage Message;
        protected string sSmtpServer = "";

        public EmailLogger(string LogName, string LogIdent, SortedList Configuration, LogBucket Level)
            : base(LogName, LogIdent, Configuration, Level)
        {
            Message = new MailMessage();
            iLevel = Level;

            //to address is the log name
            Message.To.Add(LogName);

            Message.Subject = "Unknown Error";
            Message.IsBodyHtml = false;

            // A missing key yields null, which fails the string test, so absent and empty entries
            // both fall back to a fixed sender.
            if (Configuration["from"] is string && (string)Configuration["from"] != "")
            {
                Message.From = new MailAddress((string)Configuration["from"]);
            }
            else
            {
                Message.From = new MailAddress("support@logger.example");
            }
            if (Configuration["subject"] is string && (string)Configuration["subject"] != "")
            {
                Message.Subject = (string)Configuration["subject"];
            }

            if (Configuration["priority"] is MailPriority)
            {
                Message.Priority = (MailPriority)Configuration["priority"];
            }

            // Without a non-empty smtp entry nothing is ever sent, and the body only grows.
            if (Configuration["smtp"] is string && (string)Configuration["smtp"] != "" )
            {
                sSmtpServer = (string)Configuration["smtp"];
            }
        }

        public override void Log(string sMessage, LogBucket Level)
        {
            //one cached logger can serve several composites on several threads
            mWait.WaitOne();
            try
            {
                Message.Body += FormatMessage(sMessage, Level) + "\n";
            }
            finally
            {
                mWait.ReleaseMutex();
            }
        }

        public override void Log(string sMessage)
        {
            mWait.WaitOne();
            try
            {
                Message.Body += FormatMessage(sMessage, iLevel) + "\n";
            }
            finally
            {
                mWait.ReleaseMutex();
            }
        }

        /// <summary>
        /// Runs on the finalizer thread at a time the garbage collector chooses. A send failure is
        /// swallowed, and the collected body is lost.
        /// </summary>
        ~EmailLogger()
        {
            if (Message.Body != null && Message.Body.Length > 0)
            {
                try
                {
                    if (sSmtpServer != "")
                    {
                        using (SmtpClient SmtpServer = new SmtpClient(sSmtpServer))
                        {
                            SmtpServer.Send(Message);
                        }
                    }
                }
                catch
                {
                    //do nothing to prevent exceptions from killing the app
                }
            }
            Message = null;
        }
    }
}
