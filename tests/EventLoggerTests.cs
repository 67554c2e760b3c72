/*
 * checks that EventLogger splits its name at the dot, writing under the part before it as source
 * into the log named by the part after it. Every entry takes the configured entry type. Mono's
 * local event log store is pointed at a fresh temp directory, so entries from earlier runs are not
 * counted. Names with no dot or more than one dot are rejected.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Logging.Tests
{
    public class EventLoggerTests
    {
        [Fact]
        public void EntriesGoToTheLogUnderTheSource()
        {
            // a new directory each run, so the count of 2 sees only this test's entries
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
            SortedList Configuration = new SortedList();
            // applies to every entry whatever its level, so the informational one below is also
            // written as Error
            Configuration["entry_type"] = EventLogEntryType.Error;
            EventLogger Log = new EventLogger("Shop.Application", "Svc", Configuration, LogBucket.LogInfo);

            Log.Log("payment failed", LogBucket.LogCritical);
            Log.Log("retrying");

            EventLogEntryCollection Entries = new EventLog("Application").Entries;
            Assert.Equal(2, Entries.Count);
            foreach (EventLogEntry Entry in Entries)
            {
                Assert.Equal("Shop", Entry.Source);
                Assert.Equal(EventLogEntryType.Error, Entry.EntryType);
            }
            // entries come back oldest first, each message ending in level name, ident and text
            Assert.EndsWith("[Critical] Svc payment failed", Entries[0].Message);
            Assert.EndsWith("[Informational] Svc retrying", Entries[1].Message);
        }

        [Fact]
        public void NameWithoutExactlyOneDotThrows()
        {
            // zero dots and two dots both throw
            Assert.Throws<ArgumentOutOfRangeException>(() => new EventLogger("Shop", "Svc", new SortedList(), LogBucket.LogInfo));
            Assert.Throws<ArgumentOutOfRangeException>(() => new EventLogger("Shop.App.Log", "Svc", new SortedList(), LogBucket.LogInfo));
        }
    }
}
