-- Tables of the 114NoInfo database that tbUser.GetList reads.
CREATE TABLE [dbo].[tb_user] ([userNo] nvarchar(50), [userPassword] nvarchar(50), [workerNum] nvarchar(50))
GO
CREATE TABLE [dbo].[Accdb_T_Customers] ([workerNum] nvarchar(50), [sCardSNR] nvarchar(50))
GO
CREATE TABLE [dbo].[tb_workerInformation] ([workerNum] nvarchar(50))
GO
