/*
 * Writes each log message as an entry in a Windows event log, with the source and log taken from
 * the logger's name.
 */
using System;
using System.Collections;
using System.Diagnostics;

namespace Logging
{
    //this type of log writes information to the Windows event log
    public class EventLogger : Logger
    {
        protected EventLog eLog;
        protected string sLogSource = "";
        protected string sEventLog = "";
        /// <summary>
        /// "." is the EventLog convention for the local machine.
        /// </summary>
        protected string sMachineName = ".";
        /// <summary>
        /// Every entry uses this one entry type, and the log bucket shows only in the formatted
        /// text.
        /// </summary>
        protected EventLogEntryType eType = EventLogEntryType.Information; 

        public EventLogger(string LogName, string LogIdent, SortedList Configuration, LogBucket Level)
            : base(LogName, LogIdent, Configuration, Level)
		{
            // LogName must split on '.' into exactly two parts, source then log.
            // "MyApp.Application" gives source MyApp and log Application, while "MyApp" or "A.B.C"
            // throws.
            string[] sSplitName = LogName.Split('.');
            if (sSplitName.Length != 2)
			{
                throw(new ArgumentOutOfRangeException("LogName", LogName, "Proper log name format: {source}.{log}"));
			} 
            else
			{
                sLogSource = sSplitName[0];
                sEventLog = sSplitName[1];

                if (Configuration["machine_name"] is string && (string)Configuration["machine_name"] != "")
                {
                    sMachineName = (string)Configuration["machine_name"];
                }

                if (Configuration["entry_type"] is EventLogEntryType)
                {
                    eType = (EventLogEntryType)Configuration["entry_type"];
                }

                eLog = new EventLog(sEventLog, sMachineName, sLogSource);
			}
		}
        /// <summary>
        /// Unlike the file and email loggers, this takes no mutex, and a failed write is silently
        /// dropped.
        /// </summary>
        public override void Log(string Message, LogBucket Level)
        {
            try
            {
                eLog.WriteEntry(FormatMessage(Message, Level), eType);
            }
            catch
            {
                //do nothing for fear of exceptions kiiling the app
            }
        }

        public override void Log(string Message)
        {
            try
            {
                eLog.WriteEntry(FormatMessage(Message, iLevel), eType);
            }
            catch
            {
                //do nothing for fear of exceptions kiiling the app
            }
        }
    }
}
