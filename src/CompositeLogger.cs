/*
 * Fans a log message out to a set of child loggers. AddChild builds each child from a type word
 * (file, email or event) and records it twice: in a cache shared by all composites (LogList) and
 * in this composite's own list (InternalLogList). If an equal logger is already cached, that one
 * is reused instead of the new one. The Log overloads pick which children receive a message by
 * comparing the requested bucket with each child's Level. Logging, adding and removing hold this
 * instance's mutex while walking the lists.
 */
using System;
using System.Collections;

namespace Logging
{    
    //this type of logger can manage one or more loggers in a structured way
	public class CompositeLogger : Logger
	{
        /// <summary>
        /// Static, so one cache serves every composite in the process; the first InitalizeList call
        /// creates it, and RemoveChildLogger never shrinks it.
        /// </summary>
        protected static LogCollection LogList;
        /// <summary>
        /// Children this composite writes to; the same logger object may sit in several composites'
        /// lists.
        /// </summary>
        protected LogCollection InternalLogList;

        public CompositeLogger()
            : base()
		{
            InitalizeList();
        }

        public CompositeLogger(string LogIdent)
            : base("", LogIdent)
        {
            InitalizeList();
        }

        public CompositeLogger(string LogIdent, SortedList Configuration)
            : base("", LogIdent, Configuration, LogBucket.LogInfo)
        {
            InitalizeList();
        }

        public CompositeLogger(string LogIdent, SortedList Configuration, LogBucket Level)
            : base("", LogIdent, Configuration, Level)
        {
            InitalizeList();
        }

        /// <summary>
        /// Walks the shared cache rather than this composite's own children, so it reaches every
        /// cached logger whose Level equals Level exactly, including ones added by other
        /// composites.
        /// </summary>
        public void Log(string Message, LogBucket Level, bool AtLevelOnly)
        {
            mWait.WaitOne();
            foreach (Logger L in LogList)
            {
                if (L.Level == Level)
                {
                    try
                    {
                        L.Log(Message, Level);
                    }
                    catch
                    {
                        //do nothing to prevent exceptions from killing the app
                    }
                }
            }
            mWait.ReleaseMutex();
        }

        /// <summary>
        /// A single bucket reaches every child whose Level is at or below it: with LogWarning
        /// (0x08), children at LogInfo, LogDebug and LogWarning get it, and a LogCritical child
        /// does not. A combination of flags instead goes, for each set bit, to children whose Level
        /// is exactly that bit.
        /// </summary>
        public override void Log(string Message, LogBucket Level)
        {
            LogBucket[] Levels = new[] { LogBucket.LogInfo ,
                    LogBucket.LogDebug, LogBucket.LogWarning, LogBucket.LogCritical};
            mWait.WaitOne();
            try
            {

                if (Array.IndexOf(Levels, Level) >= 0)
                {
                    foreach (Logger L in InternalLogList)
                    {
                        if (L.Level <= Level)
                        {
                            L.Log(Message, Level);
                        }
                    }
                }
                else
                {
                    // Example: LogWarning | LogCritical (0x18) is not in Levels, so warning-level
                    // children get it as LogWarning and critical-level children get it as
                    // LogCritical. A LogDebug child gets nothing.
                    if ((Level & LogBucket.LogInfo) == LogBucket.LogInfo)
                    {
                        foreach (Logger L in InternalLogList)
                        {
                            if (L.Level == LogBucket.LogInfo)
                            {
                                L.Log(Message, LogBucket.LogInfo);
                            }
                        }
                    }
                    if ((Level & LogBucket.LogDebug) == LogBucket.LogDebug)
                    {
                        foreach (Logger L in InternalLogList)
                        {
                            if (L.Level == LogBucket.LogDebug)
                            {
                                L.Log(Message, LogBucket.LogDebug);
                            }
                        }
                    }
                    if ((Level & LogBucket.LogWarning) == LogBucket.LogWarning)
                    {
                        foreach (Logger L in InternalLogList)
                        {
                            if (L.Level == LogBucket.LogWarning)
                            {
                                L.Log(Message, LogBucket.LogWarning);
                            }
                        }
                    }
                    if ((Level & LogBucket.LogCritical) == LogBucket.LogCritical)
                    {
                        foreach (Logger L in InternalLogList)
                        {
                            if (L.Level == LogBucket.LogCritical)
                            {
                                L.Log(Message, LogBucket.LogCritical);
                            }
                        }
                    }
                }
            }
            catch
            {
                //do nothing to prevent exceptions from killing the app
            }
            finally
            {
                mWait.ReleaseMutex();
            }
        }

        /// <summary>
        /// This composite's own Level both picks the children (Level at or below it) and is the
        /// bucket each child writes with.
        /// </summary>
        public override void Log(string Message)
        {
            mWait.WaitOne();
            foreach (Logger L in InternalLogList)
            {
                if (L.Level <= iLevel)
                {
                    try
                    {
                        L.Log(Message, iLevel);
                    }
                    catch
                    {
                        //do nothing to prevent exceptions from killing the app
                    }
                }
            }
            mWait.ReleaseMutex();
        }

        /// <summary>
        /// The AddChild overloads always pass this composite's identity, and pass its configuration
        /// and level when the caller omits them.
        /// </summary>
        public void AddChild(string LogType, string LogName, SortedList Configuration, LogBucket Level)
        {
            AppendLogger(LogType, LogName, sLogIdentity, Configuration, Level);
        }

        public void AddChild(string LogType, string LogName, SortedList Configuration)
        {
            AppendLogger(LogType, LogName, sLogIdentity, Configuration, iLevel);
        }

        public void AddChild(string LogType, string LogName, LogBucket Level)
        {
            AppendLogger(LogType, LogName, sLogIdentity, slConfiguration, Level);
        }

        public void AddChild(string LogType, string LogName)
        {
            AppendLogger(LogType, LogName, sLogIdentity, slConfiguration, iLevel);
        }

        public void RemoveChild(string LogType, string LogName)
        {
            RemoveChildLogger(LogType, LogName);
        }

        /// <summary>
        /// An empty name removes every child of that type from this composite.
        /// </summary>
        public void RemoveChild(string LogType)
        {
            RemoveChildLogger(LogType, "");
        }

        /// <summary>
        /// LogType is matched case-insensitively, and an unknown word throws before the mutex is
        /// taken. Construction runs outside the lock and can itself throw, for example on a
        /// malformed event log name.
        /// </summary>
        protected void AppendLogger(string LogType, string LogName, string LogIdent, SortedList Configuration, LogBucket Level)
        {
            Logger L = null;
            switch (LogType.ToLower())
            {
                case "file":
                    L = new FileLogger(LogName, LogIdent, Configuration, Level);
                    break;
                case "email":
                    L = new EmailLogger(LogName, LogIdent, Configuration, Level);
                    break;
                case "event":
                    L = new EventLogger(LogName, LogIdent, Configuration, Level);
                    break;
                default:
                    throw(new ArgumentOutOfRangeException("LogType"));
            }
            mWait.WaitOne();
            // Contains uses Logger.Equals, so a match means the same type, name and identity. The
            // new object is then dropped and the cached one is added here, so composites share a
            // single child.
            if (!LogList.Contains(L))
            {
                LogList.Add(L);
                InternalLogList.Add(L);
            }
            else
            {
                foreach (Logger _L in LogList)
                {
                    if (L.Equals(_L))
                    {
                        InternalLogList.Add(_L);
                        break;
                    }
                }
            }
            mWait.ReleaseMutex();
        }

        /// <summary>
        /// Matches the type resolved from LogType and, when LogName is non-empty, the exact name.
        /// Walking backwards keeps indices valid while removing, and only this composite's list
        /// changes.
        /// </summary>
        protected void RemoveChildLogger(string LogType, string LogName)
        {
            mWait.WaitOne();
            Type LogClass = GetLoggerTypeFromString(LogType);
            for (int i = InternalLogList.Count - 1; i >= 0; i--)
            {
                Logger L = InternalLogList[i];
                if (L.GetType() == LogClass)
                {
                    if ((LogName != "" && LogName == L.LogName)
                        || LogName == "")
                    {
                        try
                        {
                            InternalLogList.Remove(L);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            mWait.ReleaseMutex();
        }

        /// <summary>
        /// Every constructor calls this: it creates the shared cache on first use and gives each
        /// composite a fresh, empty child list.
        /// </summary>
        protected void InitalizeList()
        {
            if (LogList == null)
            {
                LogList = new LogCollection();
            }
            InternalLogList = new LogCollection();
        }

        /// <summary>
        /// Counts the shared cache, so loggers added through any composite are included, even after
        /// RemoveChild.
        /// </summary>
        public int LoggerCount
        {
            get
            {
                return LogList.Count;
            }
        }
	}
}
