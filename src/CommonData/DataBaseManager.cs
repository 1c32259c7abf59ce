/*
 * Runs raw SQL text on the database named by the shared static ConnectionString and returns the
 * filled DataSet.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace CommonData
{
    public class DataBaseManager
    {
        public static string ConnectionString = "Server=.;uid=sa;pwd=YOUR_PASSWORD;database=114NoInfo";

        public DataSet ExecuteDataSet(string sql)
        {
            DataSet ds = new DataSet();
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Fill opens and closes the connection itself.
                new SqlDataAdapter(sql, conn).Fill(ds);
            }
            return ds;
        }
    }
}
