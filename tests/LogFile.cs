using System;
using System.IO;
using System.Text;
using Xunit;

namespace Logging.Tests
{
    //reads back a log file that its logger still holds open
    static class LogFile
    {
        public static string NewPath()
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".log");
        }

        public static byte[] Read(string LogPath)
        {
            using (FileStream Stream = new FileStream(LogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (MemoryStream Copy = new MemoryStream())
            {
                Stream.CopyTo(Copy);
                return Copy.ToArray();
            }
        }

        public static string[] Lines(string LogPath)
        {
            return Encoding.Unicode.GetString(Read(LogPath)).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Each CRLF-terminated line must end with the matching text; the date and time before it vary.
        /// </summary>
        public static void AssertLines(string LogPath, params string[] Endings)
        {
            string[] Lines = LogFile.Lines(LogPath);
            Assert.Equal(Endings.Length, Lines.Length);
            for (int i = 0; i < Lines.Length; i++)
            {
                Assert.EndsWith(Endings[i], Lines[i]);
            }
        }
    }
}
