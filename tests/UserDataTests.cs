/*
 * Tests FPara's static SQL helpers and tbUser.GetList on rows the static constructor seeds once.
 * GetList and RScalar hand values back with spaces stripped, and SqlCmd returns error text where
 * SqlReader throws.
 */
using System.Data;
using System.Data.SqlClient;
using CommonData;
using UserData;
using Xunit;

namespace BackEnd.Tests
{
    // FPara's connections are static and shared, so its tests stay in this one class and run in turn.
    public class UserDataTests
    {
        /// <summary>
        /// Runs once before the first test. tb_user columns go userNo, userPassword, workerNum; the
        /// count at the end assumes tb_user held no rows before these two.
        /// </summary>
        static UserDataTests()
        {
            FPara.SqlCmd("INSERT INTO [dbo].[tb_user] VALUES (' u1 ', 'p 1', 'w 1')", FPara.connStr);
            FPara.SqlCmd("INSERT INTO [dbo].[tb_user] VALUES ('u2', 'p2', 'w2')", FPara.connStr);
            // Links worker w2 to card C2, which the card-number lookup follows to user u2.
            FPara.SqlCmd("INSERT INTO [dbo].[Accdb_T_Customers] VALUES ('w2', 'C2')", FPara.connStr);
            FPara.SqlCmd("INSERT INTO [dbo].[tb_workerInformation] VALUES ('w2')", FPara.connStr);
        }

        static DataRowCollection GetList(string name, string value)
        {
            WorkParameters p = new WorkParameters();
            p[name] = value;
            return new tbUser().GetList(p).Tables[0].Rows;
        }

        [Fact]
        public void CheckLoginNeedsAUserName()
        {
            FPara.UserName = "";
            // CheckLogin reads the static UserName, so an empty name fails and 1001 passes.
            Assert.False(FPara.CheckLogin());
            FPara.UserName = "1001";
            Assert.True(FPara.CheckLogin());
        }

        [Fact]
        public void GetListByUserNumberAndPassword()
        {
            WorkParameters p = new WorkParameters();
            // The padded user number and spaced password match as stored, yet the row comes back
            // as u1 and w1.
            p["userNo"] = " u1 ";
            p["userPassword"] = "p 1";
            DataRowCollection rows = new tbUser().GetList(p).Tables[0].Rows;
            Assert.Single(rows);
            Assert.Equal("u1", rows[0]["userNo"]);
            Assert.Equal("w1", rows[0]["workerNum"]);
            p["userPassword"] = "p2";
            Assert.Empty(new tbUser().GetList(p).Tables[0].Rows);
        }

        [Fact]
        public void GetListByCardNumber()
        {
            Assert.Equal("u2", GetList("sCardSNR", "C2")[0]["userNo"]);
            Assert.Empty(GetList("sCardSNR", "C3"));
            // A value carrying quotes and an OR clause matches nothing, so it reaches the query as
            // one literal.
            Assert.Empty(GetList("sCardSNR", "C2' OR '1'='1"));
        }

        [Fact]
        public void SqlCmdInsertsAndHandsBackErrors()
        {
            Assert.Null(FPara.SqlCmd("INSERT INTO [dbo].[tb_workerInformation] VALUES ('w3')", FPara.connStr1));
            Assert.Equal("w3", FPara.RScalar("SELECT workerNum FROM [dbo].[tb_workerInformation] WHERE workerNum = 'w3'"));
            // Null means success; a failing statement returns the server's message naming the
            // table.
            Assert.Contains("no_such_table", FPara.SqlCmd("INSERT INTO no_such_table VALUES (1)", FPara.connStr1));
        }

        [Fact]
        public void SqlReaderReadsRows()
        {
            SqlDataReader reader = FPara.SqlReader("SELECT userPassword FROM [dbo].[tb_user] WHERE userNo = 'u2'", FPara.connStr);
            Assert.True(reader.Read());
            Assert.Equal("p2", reader.GetString(0));
            reader.Close();
            Assert.Contains("no_such_table", Assert.Throws<SqlException>(() => FPara.SqlReader("SELECT * FROM no_such_table", FPara.connStr)).Message);
        }

        [Fact]
        public void SqlTableAndRScalar()
        {
            // No matching row gives an empty string, not null.
            Assert.Equal("", FPara.RScalar("SELECT userNo FROM [dbo].[tb_user] WHERE workerNum = 'w9'"));
            Assert.Equal(2, FPara.SqlTable("SELECT * FROM [dbo].[tb_user]", FPara.connStr).Rows.Count);
            Assert.Equal("u1", FPara.RScalar("SELECT userNo FROM [dbo].[tb_user] WHERE workerNum = 'w 1'"));
        }
    }
}
