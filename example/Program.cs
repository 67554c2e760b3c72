using System;
using System.Collections;
using Logging;

namespace Example
{
    //the library's caller: Example.exe FILE RECIPIENT SMTPHOST LEVEL MESSAGE
    class Program
    {
        static void Main(string[] Args)
        {
            SortedList Configuration = new SortedList();
            Configuration["smtp"] = Args[2];

            CompositeLogger Log = new CompositeLogger("Example", Configuration);
            Log.AddChild("file", Args[0]);
            Log.AddChild("event", "Example.Application");
            Log.AddChild("email", Args[1], LogBucket.LogCritical);

            //a level name or a comma list of names, such as "LogWarning, LogCritical"
            Log.Log(Args[4], (LogBucket)Enum.Parse(typeof(LogBucket), Args[3]));
        }
    }
}
