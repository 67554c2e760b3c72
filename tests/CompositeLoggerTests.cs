/*
 * checks that a composite logger passes each message to its children by level, that children can
 * be removed, and that children with the same type and target are cached and shared between
 * composites, including from two threads at once. Each test writes to fresh temp files from
 * LogFile.NewPath. It reads them back by line ending, since every line starts with a varying
 * timestamp. LoggerCount is read as the size of one shared cache, so tests compare it before and
 * after each step rather than against fixed numbers.
 */
using System;
using System.Collections;
using System.Threading;
using Xunit;

namespace Logging.Tests
{
    //one class, so that no other test changes the shared cache while these count it
    public class CompositeLoggerTests
    {
        [Fact]
        public void LogFansOutByLevel()
        {
            string Info = LogFile.NewPath(), Warning = LogFile.NewPath(), Critical = LogFile.NewPath();
            // the composite's own level, LogWarning, is used by children added without a level and
            // by Log calls without one
            CompositeLogger Log = new CompositeLogger("Fan", new SortedList(), LogBucket.LogWarning);
            Log.AddChild("file", Info, LogBucket.LogInfo);
            // no level given, so this child takes the composite's LogWarning, as its lines show
            Log.AddChild("file", Warning);
            Log.AddChild("file", Critical, new SortedList(), LogBucket.LogCritical);

            // a single level reaches every child whose level is at or under it, so the info and
            // warning files get it but the critical file does not
            Log.Log("single", LogBucket.LogWarning);
            // a combined level reaches only the children whose level is one of its flags, each
            // writing its own level name, so the warning file misses it
            Log.Log("combined", LogBucket.LogInfo | LogBucket.LogCritical);
            Log.Log("own");

            LogFile.AssertLines(Info, "[Warning] Fan single", "[Informational] Fan combined", "[Warning] Fan own");
            LogFile.AssertLines(Warning, "[Warning] Fan single", "[Warning] Fan own");
            LogFile.AssertLines(Critical, "[Critical] Fan combined");
            // an unknown child type name is rejected when the child is added
            Assert.Throws<ArgumentOutOfRangeException>(() => Log.AddChild("xml", LogFile.NewPath()));
        }

        [Fact]
        public void RemoveChildDropsByNameOrTypeAndKeepsTheCache()
        {
            string First = LogFile.NewPath(), Second = LogFile.NewPath();
            CompositeLogger Log = new CompositeLogger("Remove", new SortedList());
            Log.AddChild("file", First);
            Log.AddChild("file", Second);
            int Count = Log.LoggerCount;

            // the type plus the target drops just that child, while the type alone on the next
            // removal drops every remaining file child
            Log.RemoveChild("file", First);
            Log.Log("one");
            Log.RemoveChild("file");
            Log.Log("none");

            // no endings means the file must be empty, yet Read opens it with FileMode.Open, so it
            // has to exist from AddChild
            LogFile.AssertLines(First);
            LogFile.AssertLines(Second, "[Informational] Remove one");
            // removal detaches children from the composite but leaves their cache entries in place
            Assert.Equal(Count, Log.LoggerCount);
        }

        [Fact]
        public void CompositesShareCachedLoggers()
        {
            string Shared = LogFile.NewPath(), Exact = LogFile.NewPath();
            CompositeLogger First = new CompositeLogger("Shared", new SortedList());
            CompositeLogger Second = new CompositeLogger("Shared", new SortedList());
            CompositeLogger Other = new CompositeLogger("Other", new SortedList(), LogBucket.LogCritical);
            int Count = First.LoggerCount;

            First.AddChild("file", Shared);
            Second.AddChild("file", Shared);
            // two composites with the same name adding the same path share one cached logger,
            // adding one entry
            Assert.Equal(Count + 1, First.LoggerCount);
            Other.AddChild("file", Shared, LogBucket.LogInfo);
            // a composite with a different name and level gets its own entry for the same path
            Assert.Equal(Count + 2, First.LoggerCount);
            Other.AddChild("file", Exact);

            First.Log("first");
            Second.Log("second");
            // with true, the critical message lands only in Other's Exact file under Other's name,
            // not in the info-level Shared file
            First.Log("exact", LogBucket.LogCritical, true);
            Other.Log("other", LogBucket.LogInfo);

            LogFile.AssertLines(Shared, "[Informational] Shared first", "[Informational] Shared second", "[Informational] Other other");
            LogFile.AssertLines(Exact, "[Critical] Other exact");
        }

        [Fact]
        public void ThreadsLoggingThroughOneCachedLoggerKeepEveryLineWhole()
        {
            string Shared = LogFile.NewPath();
            CompositeLogger First = new CompositeLogger("Thread", new SortedList());
            CompositeLogger Second = new CompositeLogger("Thread", new SortedList());
            First.AddChild("file", Shared);
            Second.AddChild("file", Shared);

            Thread Other = new Thread(() =>
            {
                for (int i = 0; i < 20000; i++)
                {
                    Second.Log("second");
                }
            });
            Other.Start();
            for (int i = 0; i < 20000; i++)
            {
                First.Log("first");
            }
            Other.Join();

            string[] Lines = LogFile.Lines(Shared);
            // 2 threads × 20000 calls, so any lost or merged line changes the count
            Assert.Equal(40000, Lines.Length);
            // every line must hold one whole message, with no pieces from the other thread mixed
            // in
            Assert.All(Lines, Line => Assert.Matches(@"\[Informational\] Thread (first|second)$", Line));
        }
    }
}
