using System.IO;
using System.Collections;

namespace Logging
{
    public class FileLogger : Logger
    {
        protected FileStream fStream;
        protected string LogFilePath = "";

        /// <summary>
        /// LogName is the file path. Text before the last backslash is the directory, created if
        /// missing; for example, "C:\logs\app.log" creates "C:\logs". Forward slashes are not
        /// treated as separators.
        /// </summary>
        public FileLogger(string LogName, string LogIdent, SortedList Configuration, LogBucket Level)
            : base(LogName, LogIdent, Configuration, Level)
		{
            sLogIdentity = LogIdent;

            //CREATE THE LOG DIRECTORY IF IT DOESN'T EXIST
            string LogPath = "";
            for (int i = LogName.Length - 1; i >= 0; i--)
            {
                if (LogName[i] == '\\')
                {
                    LogPath = LogName.Substring(0, i);
                    break;
                }
            }
            if (LogPath != "" && !Directory.Exists(LogPath))
            {
                Directory.CreateDirectory(LogPath);
            }
            LogFilePath = LogPath;

            // Append creates the file or seeks to its end. The share flags let other processes
            // read, write or delete it while this stream stays open for the logger's lifetime.
            fStream = new FileStream(LogName, FileMode.Append, FileAccess.Write
                                    , FileShare.Read | FileShare.Write | FileShare.Delete);
		}

        public override void Log(string Message, LogBucket Level)
        {
            //one cached logger can serve several composites on several threads
            mWait.WaitOne();
            try
            {
				// UTF-16 little-endian without a byte-order mark, one CRLF-terminated line per
				// entry. Flushing after each write puts every entry on disk immediately.
				byte[] Out = System.Text.Encoding.Unicode.GetBytes(FormatMessage(Message, Level) + "\r\n");
				//another logger on the same file may have written since this one last did
				fStream.Seek(0, SeekOrigin.End);
			    fStream.Write(Out, 0, Out.Length);
                fStream.Flush();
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

        public override void Log(string Message)
        {
            mWait.WaitOne();
            try
            {
				byte[] Out = System.Text.Encoding.Unicode.GetBytes(FormatMessage(Message, Level) + "\r\n");
				fStream.Seek(0, SeekOrigin.End);
			    fStream.Write(Out, 0, Out.Length);
                fStream.Flush();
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
    }
}
