using System;
using System.Data;
using GARTETEC.WebModules.User.Data;

namespace Example
{
    // Adds an entry with Log, replies to it with logBack, and prints the entry and its replies.
    class Program
    {
        static void Main(string[] args)
        {
            string connectionString = "Server=.;uid=sa;pwd=YOUR_PASSWORD;database=Logs";
            Log log = new Log(connectionString);
            int logID = log.Create(1, DateTime.Now, "First day with the new back end", 1, 0);
            new logBack(connectionString).Create(2, DateTime.Now, logID, "Welcome!", 1, 0);

            DataRow entry = log.Retrive(logID);
            Console.WriteLine("Entry " + logID + " by user " + entry["UserID"] + " at " + entry["AddTime"] + ": " + entry["LogSummary"]);
            foreach (string reply in log.GetLogBacks(logID))
            {
                Console.WriteLine("  reply: " + reply);
            }
        }
    }
}
