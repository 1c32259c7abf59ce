using System;
using System.Data;
using System.Data.SqlClient;

namespace GARTETEC.WebModules.Data
{
	///<summary>
	/// Base of the Data Access Classes: runs stored procedures on one connection
	///</summary>
	
	public abstract class Dbobject
	{
		protected SqlConnection Connection;
		
		///<summary>
		/// Constructors if any
		///</summary>
		///<param name="newconnectionString">ConnectionString value</param>
		
		public Dbobject(string newconnectionString)
		{
			Connection = new SqlConnection(newconnectionString);
		}
		
		private SqlCommand BuildCommand(string storedProcName, IDataParameter[] parameters)
		{
			SqlCommand command = new SqlCommand(storedProcName, Connection);
			command.CommandType = CommandType.StoredProcedure;
			foreach (IDataParameter parameter in parameters)
			{
				command.Parameters.Add(parameter);
			}
			return command;
		}
		
		///<summary>
		/// Runs the procedure and gives back the number of rows it affected
		///</summary>
		
		protected void RunProcedure(string storedProcName, IDataParameter[] parameters, out int rowsAffected)
		{
			Connection.Open();
			try
			{
				rowsAffected = BuildCommand(storedProcName, parameters).ExecuteNonQuery();
			}
			finally
			{
				Connection.Close();
			}
		}
		
		///<summary>
		/// Runs the procedure and gives back its reader; the caller closes Connection
		///</summary>
		
		protected IDataReader RunProcedure(string storedProcName, IDataParameter[] parameters)
		{
			Connection.Open();
			return BuildCommand(storedProcName, parameters).ExecuteReader();
		}
		
		///<summary>
		/// Runs the procedure and gives back its rows in a table of the given name
		///</summary>
		
		protected DataSet RunProcedure(string storedProcName, IDataParameter[] parameters, string tableName)
		{
			DataSet dataSet = new DataSet();
			new SqlDataAdapter(BuildCommand(storedProcName, parameters)).Fill(dataSet, tableName);
			return dataSet;
		}
	}
}
