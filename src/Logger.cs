/*
 * Defines the log buckets and the abstract base that every logger derives from. The base holds a
 * logger's name, identity, level, configuration and its own mutex. It also builds the text line
 * each subclass writes and defines the equality the composite's cache uses to find an existing
 * logger.
 */
using System;
using System.Collections;
using System.Threading;

namespace Logging
{	
	/// <summary>
	/// Each bucket is one bit, so buckets can be combined. The numeric order Info &lt; Debug &lt;
	/// Warning &lt; Critical is what the composite compares with &lt;=.
	/// </summary>
	[Flags]
	public enum LogBucket
    {
        LogInfo = 0x02,
        LogDebug = 0x04,
        LogWarning = 0x08,
        LogCritical = 0x10
    }
    public abstract class Logger
    {
        protected string sLogName = "";
        protected string sLogIdentity = "";
        protected LogBucket iLevel = LogBucket.LogInfo;
        protected SortedList slConfiguration;
        protected bool Disposed = false;
        /// <summary>
        /// Created by every constructor; subclasses take it around writes and list changes.
        /// </summary>
        protected Mutex mWait;

        public LogBucket Level { get { return iLevel; } set { iLevel = value; } }
        public string LogName { get { return sLogName; } }
        public string Identity { get { return sLogIdentity; } }

        public Logger()
        {
            mWait = new Mutex();
        }

        public Logger(string LogName, string LogIdent)
        {
            sLogName = LogName;
            sLogIdentity = LogIdent;
            mWait = new Mutex();
        }

        public Logger(string LogName, string LogIdent, SortedList Configuration)
        {
            sLogName = LogName;
            sLogIdentity = LogIdent;
            slConfiguration = Configuration;
            mWait = new Mutex();
        }

        public Logger(string LogName, string LogIdent, SortedList Configuration, LogBucket Level)
        {
            sLogName = LogName;
            sLogIdentity = LogIdent;
            slConfiguration = Configuration;
            iLevel = Level;
            mWait = new Mutex();
        }

        /// <summary>
        /// Produces "&lt;long date&gt; &lt;long time&gt; [Warning] &lt;identity&gt;
        /// &lt;message&gt;", with the date and time in the current culture's long formats. A level
        /// that is not exactly one bucket, such as 0x18, matches no case in GetLogLevelString and
        /// throws.
        /// </summary>
        protected string FormatMessage(string sMessage, LogBucket Level)
        {
            return System.DateTime.Now.ToLongDateString() + " " + System.DateTime.Now.ToLongTimeString() + " [" + GetLogLevelString(Level) + "] " + sLogIdentity + " " + sMessage;
        }

        protected string GetLogLevelString(LogBucket Level)
        {
            string LogLevel = "";
            switch (Level)
            {
                case LogBucket.LogInfo:
                    LogLevel = "Informational";
                    break;
                case LogBucket.LogDebug:
                    LogLevel = "Debug";
                    break;
                case LogBucket.LogWarning:
                    LogLevel = "Warning";
                    break;
                case LogBucket.LogCritical:
                    LogLevel = "Critical";
                    break;
                default:
                    throw(new ArgumentOutOfRangeException("Level", Level, "Invalid log level"));
            }
            return LogLevel;
        }

        /// <summary>
        /// Maps a case-insensitive type word to a Type for comparison with GetType(). Type.GetType
        /// returns null when it cannot load the named type, and unknown words throw.
        /// </summary>
        protected Type GetLoggerTypeFromString(string LogType)
        {
            Type t = null;

            switch (LogType.ToLower())
            {
                case "file":
                    t = Type.GetType("Logging.FileLogger");
                    break;
                case "email":
                    t = Type.GetType("Logging.EmailLogger");
                    break;
                case "emailqueue":
                    t = Type.GetType("Logging.EmailQueueLogger");
                    break;
                case "xml":
                    t = Type.GetType("Logging.XmlLogger");
                    break;
                case "event":
                    t = Type.GetType("Logging.EventLogger");
                    break;
                default:
                    throw(new ArgumentOutOfRangeException("LogType"));
            }
            return t;
        }

        /// <summary>
        /// Two loggers are equal when type, log name and identity all match, while level and
        /// configuration are ignored. As a result the composite reuses a cached logger even if the
        /// new request asked for a different level or configuration.
        /// </summary>
        public override bool Equals(object Obj)
        {
            Logger L = null;
            if (Obj is Logger)
            {
                L = (Logger)Obj;
                if (L.LogName == sLogName && L.GetType() == this.GetType() && L.sLogIdentity == sLogIdentity)
                {
                    return true;
                }
            }
            return false;
        }
        
        public abstract void Log(string Message, LogBucket Level);
        public abstract void Log(string Message);
    }
}
