/*
 * Tests Log and logBack against a live Logs database; each test makes its own entry through
 * NewEntry and checks only that entry's ID, so rows from earlier runs do not matter.
 */
using System;
using System.Collections;
using System.Data;
using GARTETEC.WebModules;
using GARTETEC.WebModules.User.Data;
using Xunit;

namespace BackEnd.Tests
{
    public class LogTests
    {
        const string ConnectionString = "Server=.;uid=sa;pwd=YOUR_PASSWORD;database=Logs";
        /// <summary>
        /// Whole hours only, e.g. 14:37:12.345 becomes 14:00:00, so the value returns from the
        /// database unchanged for the equality checks.
        /// </summary>
        static readonly DateTime AddTime = DateTime.Now.Date.AddHours(DateTime.Now.Hour);
        readonly Log log = new Log(ConnectionString);
        readonly logBack back = new logBack(ConnectionString);

        int NewEntry(int userID)
        {
            return log.Create(userID, AddTime, "A summary of more than sixteen characters", 1, 2);
        }

        static bool Holds(DataSet ds, int logID)
        {
            // True only when exactly one row of the first table has that LogID; a duplicate fails
            // too.
            return ds.Tables[0].Select("LogID = " + logID).Length == 1;
        }

        [Fact]
        public void CreateThenRetriveGivesBackTheEntry()
        {
            DataRow row = log.Retrive(NewEntry(7));
            // The cell is a boxed object, so Equal compares with Equals and the column must come
            // back as Int32, not just the same number.
            Assert.Equal(7, row["UserID"]);
            Assert.Equal(AddTime, row["AddTime"]);
            Assert.Equal("A summary of more than sixteen characters", row["LogSummary"]);
            Assert.Equal(1, row["StatusID"]);
            Assert.Equal(2, row["NavNum"]);
        }

        [Fact]
        public void UpdateThenRetrive()
        {
            int logID = NewEntry(7);
            // Log.Update takes NavNum fourth and status fifth, so 5 lands in NavNum and 3 in the
            // status.
            Assert.True(log.Update(logID, AddTime, "Changed summary, also longer than sixteen", 5, 3));
            DataRow row = log.Retrive(logID);
            Assert.Equal("Changed summary, also longer than sixteen", row["LogSummary"]);
            Assert.Equal(AddTime, row["ModifyTime"]);
            Assert.Equal(5, row["NavNum"]);
            Assert.Equal(3, log.GetLogStatus(logID));
            // An unknown ID gives false rather than an exception.
            Assert.False(log.Update(-1, AddTime, "", 0, 0));
        }

        [Fact]
        public void TodayAndUserLogsHoldTheNewEntry()
        {
            int logID = NewEntry(8);
            Assert.True(Holds(log.GetTodayLogs(), logID));
            Assert.True(Holds(log.GetUserLogs(8), logID));
            Assert.False(Holds(log.GetUserLogs(9), logID));
        }

        [Fact]
        public void ShareAndRemoveShare()
        {
            int logID = NewEntry(10);
            Assert.True(log.ShareLog(logID, 11, AddTime));
            Assert.True(Holds(log.GetShareLogs(11), logID));
            // Takes the owner's user ID and the recipient, not the entry ID; once nothing is left
            // to remove it gives false.
            Assert.True(log.RemoveShareLog(10, 11));
            Assert.False(Holds(log.GetShareLogs(11), logID));
            Assert.False(log.RemoveShareLog(10, 11));
        }

        [Fact]
        public void RepliesAreCreatedReadAndListed()
        {
            int logID = NewEntry(12);
            int logBackID = back.Create(13, AddTime, logID, "A reply of more than sixteen characters", 1, 2);
            back.Create(14, AddTime, logID, "Second reply", 1, 2);
            DataRow row = back.Retrive(logBackID);
            Assert.Equal(logID, row["LogID"]);
            Assert.Equal("A reply of more than sixteen characters", row["LogBackSummary"]);
            // logBack.Update takes status before NavNum: 4 becomes the status and 6 the NavNum.
            Assert.True(back.Update(logBackID, 4, 6));
            Assert.Equal(4, back.GetLogBackStatus(logBackID));
            Assert.Equal(6, back.Retrive(logBackID)["NavNum"]);
            // ArrayList equality goes element by element, so the summaries must come back in
            // creation order.
            Assert.Equal(new ArrayList { "A reply of more than sixteen characters", "Second reply" }, log.GetLogBacks(logID));
        }

        [Fact]
        public void FailuresThrow()
        {
            Assert.Throws<AppException>(() => log.Create(1, AddTime, null, 1, 1));
            Assert.Throws<AppException>(() => back.Create(1, AddTime, 1, null, 1, 1));
            Assert.Throws<IndexOutOfRangeException>(() => log.Retrive(-1));
            Assert.Throws<IndexOutOfRangeException>(() => back.Retrive(-1));
        }
    }
}
