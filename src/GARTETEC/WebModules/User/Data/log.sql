-- Tables and stored procedures of the log module (Log, logBack).
CREATE TABLE Logs (LogID int IDENTITY(1,1) PRIMARY KEY, UserID int, AddTime datetime, ModifyTime datetime, LogSummary ntext, StatusID int, NavNum int)
GO
CREATE TABLE LogBacks (LogBackID int IDENTITY(1,1) PRIMARY KEY, UserID int, AddTime datetime, LogID int, LogBackSummary ntext, StatusID int, NavNum int)
GO
CREATE TABLE ShareLogs (LogID int, FriendID int, ShareTime datetime)
GO
CREATE PROCEDURE sp_User_CreateLog @UserID int, @AddTime datetime, @LogSummary ntext, @StatusID int, @NavNum int, @LogID int OUTPUT AS
INSERT INTO Logs (UserID, AddTime, LogSummary, StatusID, NavNum) VALUES (@UserID, @AddTime, @LogSummary, @StatusID, @NavNum);
SET @LogID = SCOPE_IDENTITY();
GO
CREATE PROCEDURE sp_User_GetLogInfo @LogID int AS
SELECT * FROM Logs WHERE LogID = @LogID;
GO
CREATE PROCEDURE sp_User_UpdateLog @LogID int, @ModifyTime datetime, @LogSummary ntext, @NavNum int, @StatusID int AS
UPDATE Logs SET ModifyTime = @ModifyTime, LogSummary = @LogSummary, NavNum = @NavNum, StatusID = @StatusID WHERE LogID = @LogID;
GO
CREATE PROCEDURE sp_User_GetLogStatus @LogID int AS
SELECT StatusID FROM Logs WHERE LogID = @LogID;
GO
CREATE PROCEDURE sp_User_GetTodayLogs AS
SELECT * FROM Logs WHERE CONVERT(date, AddTime) = CONVERT(date, GETDATE());
GO
CREATE PROCEDURE sp_User_GetUserLogs @UserID int AS
SELECT * FROM Logs WHERE UserID = @UserID;
GO
CREATE PROCEDURE sp_User_ShareLog @LogID int, @FriendID int, @ShareTime datetime AS
INSERT INTO ShareLogs (LogID, FriendID, ShareTime) VALUES (@LogID, @FriendID, @ShareTime);
GO
CREATE PROCEDURE sp_User_GetShareLogs @FriendID int AS
SELECT l.* FROM Logs l JOIN ShareLogs s ON s.LogID = l.LogID WHERE s.FriendID = @FriendID;
GO
CREATE PROCEDURE sp_User_RemoveShareLog @UserID int, @FriendID int AS
DELETE FROM ShareLogs WHERE FriendID = @FriendID AND LogID IN (SELECT LogID FROM Logs WHERE UserID = @UserID);
GO
CREATE PROCEDURE sp_User_GetLogBacksByLog @LogID int AS
SELECT LogBackSummary FROM LogBacks WHERE LogID = @LogID;
GO
CREATE PROCEDURE sp_User_CreateLogBack @UserID int, @AddTime datetime, @LogID int, @LogBackSummary ntext, @StatusID int, @NavNum int, @LogBackID int OUTPUT AS
INSERT INTO LogBacks (UserID, AddTime, LogID, LogBackSummary, StatusID, NavNum) VALUES (@UserID, @AddTime, @LogID, @LogBackSummary, @StatusID, @NavNum);
SET @LogBackID = SCOPE_IDENTITY();
GO
CREATE PROCEDURE sp_User_GetLogBackInfo @LogBackID int AS
SELECT * FROM LogBacks WHERE LogBackID = @LogBackID;
GO
CREATE PROCEDURE sp_User_UpdateLogBack @LogBackID int, @StatusID int, @NavNum int AS
UPDATE LogBacks SET StatusID = @StatusID, NavNum = @NavNum WHERE LogBackID = @LogBackID;
GO
CREATE PROCEDURE sp_User_GetLogBackStatus @LogBackID int AS
SELECT StatusID FROM LogBacks WHERE LogBackID = @LogBackID;
GO
