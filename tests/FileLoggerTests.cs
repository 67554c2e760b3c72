/*
 * checks that FileLogger creates a missing directory and appends UTF-16 little-endian lines
 * without a byte-order mark. Each line starts with the long date and ends in CRLF, and a message
 * with a combined level is not written.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using Xunit;

namespace Logging.Tests
{
    public class FileLoggerTests
    {
        [Fact]
        public void LogAppendsUtf16LinesAndRefusesACombinedLevel()
        {
            string Dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            FileLogger Log = new FileLogger(Dir + "\\app.log", "Ident", new SortedList(), LogBucket.LogInfo);

            Log.Log("first");
            Log.Log("second", LogBucket.LogCritical);
            // combined flags are refused, so only two lines result
            Log.Log("never", LogBucket.LogInfo | LogBucket.LogWarning);

            string LogPath = Path.Combine(Dir, "app.log");
            byte[] Bytes = LogFile.Read(LogPath);
            string Text = Encoding.Unicode.GetString(Bytes);
            // FF FE would be a byte-order mark, which must not be written
            Assert.False(Bytes[0] == 0xFF && Bytes[1] == 0xFE);
            Assert.StartsWith(DateTime.Now.ToLongDateString() + " ", Text);
            Assert.EndsWith("\r\n", Text);
            // endings start with a space because the time comes just before the level
            LogFile.AssertLines(LogPath, " [Informational] Ident first", " [Critical] Ident second");
        }
    }
}
