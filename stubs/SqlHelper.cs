// Stand-in for Microsoft.ApplicationBlocks.Data.SqlHelper, which no registry here serves:
// only the two calls FPara makes, run with SqlCommand and SqlDataAdapter.
using System;
using System.Data;
using System.Data.SqlClient;

namespace Microsoft.ApplicationBlocks.Data
{
    public sealed class SqlHelper
    {
        public static DataSet ExecuteDataset(SqlConnection connection, CommandType commandType, string commandText)
        {
            DataSet ds = new DataSet();
            // Empty commandText is not checked here and fails only when run; the library's
            // SqlHelper throws ArgumentNullException first.
            SqlCommand command = new SqlCommand(commandText, connection);
            command.CommandType = commandType;
            new SqlDataAdapter(command).Fill(ds);
            return ds;
        }

        public static object ExecuteScalar(SqlConnection connection, CommandType commandType, string commandText)
        {
            SqlCommand command = new SqlCommand(commandText, connection);
            command.CommandType = commandType;
            bool opened = connection.State == ConnectionState.Closed;
            if (opened)
                connection.Open();
            try
            {
                return command.ExecuteScalar();
            }
            finally
            {
                if (opened)
                    connection.Close();
            }
        }
    }
}
