/*
 * Keeps process-wide login state and two shared SQL Server connections, and runs raw SQL text over
 * a caller-chosen connection as a reader, table, scalar or non-query. Because the connections are
 * static, their open or closed state carries from one call to the next.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace UserData
{
    public class FPara
    {
        public static string UserName = "";
        public static string employee_level = "";
        public static string UserNameR = "";
        public static string client_phone = "";
        public static string DGflag = "";
        public static SqlConnection connStr = new SqlConnection("Server=.;uid=sa;pwd=YOUR_PASSWORD;database=114NoInfo");
        public static SqlConnection connStr1 = new SqlConnection("Server=.;uid=sa;pwd=YOUR_PASSWORD;database=114NoInfo");

        /// <summary>
        /// An empty UserName means no one is logged in.
        /// </summary>
        public static bool CheckLogin()
        {
            if (UserName == "")
                return false;
            else
                return true;
        }

        public static SqlDataReader SqlReader(string sql, SqlConnection connstr)//查询操作用的方法
        {
            SqlCommand c = new SqlCommand(sql, connstr);

            // The connection opens only when closed, and stays open so the returned reader can be
            // read.
            if (c.Connection.State.ToString() == "Closed")
                c.Connection.Open();

            return c.ExecuteReader();

        }
        public static DataTable SqlTable(string sql, SqlConnection connstr)
        {
            DataSet ds = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(connstr, CommandType.Text, sql);

            // Only the first result table is returned.
            return ds.Tables[0];

        }

        /// <summary>
        /// This always uses connStr, and a null scalar becomes an empty string before trimming.
        /// </summary>
        public static string RScalar(string Cmd)
        {
            //直接用ExcuteScalar()执行
            return Convert.ToString(Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteScalar(connStr, CommandType.Text, Cmd)).Trim();
        }

        public static string SqlCmd(string sql, SqlConnection connstr)//插入 删除 用的方法
        {
            string s = null;
            SqlCommand c = new SqlCommand(sql, connstr);
            // Closing before reopening also ends any reader still open on this connection.
            if (c.Connection.State.ToString() == "Open")
                c.Connection.Close();
            c.Connection.Open();
            try
            {
                c.ExecuteNonQuery();

            }
            catch (Exception e)
            {
                // The method returns null on success or the exception text on failure, and closes
                // the connection in both cases.
                if (e != null)
                    s = e.ToString();
            }
            c.Connection.Close();
            return s;
        }
    }
}
