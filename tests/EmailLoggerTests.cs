/*
 * checks that an EmailLogger gathers its lines and sends them in one mail when it is finalized,
 * but only when its configuration has an "smtp" host, using a local netDumbster server on port 25.
 * LogToBoth builds both loggers in a separate frame that has returned before the test forces
 * collections, so no local keeps them alive. The test then checks the sender, recipient, subject,
 * priority and body of the single mail received. A malformed recipient must fail when the logger
 * is built.
 */
using System;
using System.Collections;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using netDumbster.smtp;
using Xunit;

namespace Logging.Tests
{
    public class EmailLoggerTests
    {
        [Fact]
        public void FinalizedLoggerSendsOneMailOnlyWhenSmtpIsSet()
        {
            using (SimpleSmtpServer Server = SimpleSmtpServer.Start(25))
            {
                LogToBoth();
                //mono scans the stack conservatively, so the loggers may outlive the first collection
                for (int i = 0; i < 20 && Server.ReceivedEmailCount == 0; i++)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    Thread.Sleep(100);
                }

                // exactly one mail, because the logger without "smtp" sends nothing when finalized
                Assert.Equal(1, Server.ReceivedEmailCount);
                SmtpMessage Mail = Server.ReceivedEmail[0];
                Assert.Equal("app@example.com", Mail.FromAddress.Address);
                Assert.Equal("ops@example.com", Assert.Single(Mail.ToAddresses).Address);
                Assert.Equal("Disk full", Mail.Subject);
                // MailPriority.High arrives as a priority header starting with "urgent"
                Assert.StartsWith("urgent", Mail.Priority);
                // 1000 calls from each thread, 2000 lines in all, must land in the one body
                Assert.Equal(2000, Regex.Matches(Mail.MessageParts[0].BodyData, @"\[Informational\] Svc (first|other)").Count);
                Assert.Contains("[Critical] Svc second", Mail.MessageParts[0].BodyData);
            }
        }

        /// <summary>
        /// not inlined, so the loggers stay in this frame alone and are unreachable once it returns
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void LogToBoth()
        {
            SortedList Configuration = new SortedList();
            Configuration["from"] = "app@example.com";
            Configuration["subject"] = "Disk full";
            Configuration["priority"] = MailPriority.High;
            // cloned before "smtp" is set, so this copy keeps from, subject and priority but has
            // no host
            SortedList NoSmtp = (SortedList)Configuration.Clone();
            Configuration["smtp"] = "localhost";

            EmailLogger Sent = new EmailLogger("ops@example.com", "Svc", Configuration, LogBucket.LogInfo);
            //two threads share one logger, as composites on several threads do
            Thread Other = new Thread(() =>
            {
                for (int i = 0; i < 1000; i++)
                {
                    Sent.Log("other");
                }
            });
            Other.Start();
            for (int i = 0; i < 1000; i++)
            {
                Sent.Log("first");
            }
            Other.Join();
            Sent.Log("second", LogBucket.LogCritical);
            // kept in no variable, so it too is only finalized, and its line must not produce a
            // mail
            new EmailLogger("dev@example.com", "Svc", NoSmtp, LogBucket.LogInfo).Log("kept");
        }

        [Fact]
        public void MalformedRecipientThrows()
        {
            // the recipient is checked by the constructor, not when mail is sent
            Assert.Throws<FormatException>(() => new EmailLogger("not an address", "Svc", new SortedList(), LogBucket.LogInfo));
        }
    }
}
