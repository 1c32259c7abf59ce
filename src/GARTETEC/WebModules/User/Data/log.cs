using System;
using System.Data;
using System.Data.SqlClient;
using GARTETEC.WebModules.Data;
using GARTETEC.WebModules.User;
using System.Collections;

namespace GARTETEC.WebModules.User.Data
{
	///<summary>
	/// Log Data Access Class 
	///</summary>
	
	public class Log:Dbobject
	{
		///<summary>
		/// Constructors if any
		///</summary>
		///<param name="newconnectionString">ConnectionString value</param>
		
		
		public Log(string newconnectionString):base(newconnectionString){}
		
		///<summary>
		/// Create
		///</summary>  
		/// <param name="userID">Value of UserID</param>
		/// <param name="addTime">Value of AddTime</param>
		/// <param name="logSummary">Value of LogSummary</param>
		/// <param name="statusID">Value of StatusID</param>
		/// <param name="navNum">Value of NavNum</param>
		
		public int Create(int userID, DateTime addTime, string logSummary, int statusID, int navNum)
		{
			//declare return variable
			int return_value = 0;	
					
			//declare the array length here
			SqlParameter[] parameters = new SqlParameter [6];
			
			// Parameter names must match sp_User_CreateLog; NText is the legacy large-text type,
			// given no size: a size would cut the summary sent to that many characters.
			parameters[0] = new SqlParameter("@UserID", SqlDbType.Int, 4);	
			parameters[1] = new SqlParameter("@AddTime", SqlDbType.DateTime, 8);	
			parameters[2] = new SqlParameter("@LogSummary", SqlDbType.NText);	
			parameters[3] = new SqlParameter("@StatusID", SqlDbType.Int, 4);	
			parameters[4] = new SqlParameter("@NavNum", SqlDbType.Int, 4);	
			
			// The new entry's key comes back through this output parameter, not through the
			// procedure's return value.
			parameters[5] = new SqlParameter("@LogID", SqlDbType.Int, 4);
			parameters[5].Direction = ParameterDirection.Output;
			
			parameters[0].Value = userID;		
			parameters[1].Value = addTime;		
			parameters[2].Value = logSummary;		
			parameters[3].Value = statusID;		
			parameters[4].Value = navNum;		
						
			try
			{
				//execute query here
				RunProcedure("sp_User_CreateLog",parameters, out return_value);
			}
			catch(SqlException)
			{
				throw new AppException("An error occured while executing the sp_User_CreateLog stored procedure");
			}		
			
			// The cast to int fails if @LogID is left unset, so sp_User_CreateLog must assign it
			// on every successful path.
			return (int)parameters[5].Value;
		}
		
		/// <summary>
		/// Retreive
		/// </summary>  
		/// <param name="logID">Value of LogID</param>
		
		public DataRow Retrive(int logID)
		{	
			//declare array length
			SqlParameter[] parameters = new SqlParameter [1] ;

			parameters[0] = new SqlParameter("@LogID", SqlDbType.Int, 4);

			parameters[0].Value = logID;	
			
			//run query here
			using (DataSet ds = RunProcedure("sp_User_GetLogInfo", parameters, "Logs"))
				{
		
				// Throws when the ID has no row; there is no null return for a missing entry.
				return ds.Tables[0].Rows[0];

			}
		}

		/// <summary>
		/// Update
		/// </summary>  
		/// <param name="logID">Value of LogID</param>
		/// <param name="modifyTime">Value of ModifyTime</param>
		/// <param name="logSummary">Value of LogSummary</param>
		/// <param name="navNum">Value of NavNum</param>
		/// <param name="statusID">Value of StatusID</param>
		
		public bool Update(int logID, DateTime modifyTime, string logSummary, int navNum, int statusID)
		{
			//declare return variable
			int result = 0;
					
			//declare the array length here
			SqlParameter[] parameters = new SqlParameter [5] ;
			
			// Unlike Create, this takes a modify time and no user ID, so ownership is not checked
			// here.
			parameters[0] = new SqlParameter("@LogID", SqlDbType.Int, 4);
			parameters[1] = new SqlParameter("@ModifyTime", SqlDbType.DateTime, 8);
			parameters[2] = new SqlParameter("@LogSummary", SqlDbType.NText);
			parameters[3] = new SqlParameter("@NavNum", SqlDbType.Int, 4);
			parameters[4] = new SqlParameter("@StatusID", SqlDbType.Int, 4);

			parameters[0].Value = logID;			
			parameters[1].Value = modifyTime;			
			parameters[2].Value = logSummary;			
			parameters[3].Value = navNum;			
			parameters[4].Value = statusID;			

			//run query here
			RunProcedure("sp_User_UpdateLog",parameters, out result);
			
			//return result
			return (1 == result);
		}

		public int GetLogStatus(int logID)
		{
			SqlParameter[] parameters = new SqlParameter[]
			{
				new SqlParameter("@LogID",SqlDbType.Int,4)
			};

			parameters[0].Value = logID;

			using (DataSet ds = RunProcedure("sp_User_GetLogStatus", parameters, "Status"))
			{
				// An empty result set throws rather than returning a default status.
				return Convert.ToInt32(ds.Tables[0].Rows[0][0]);
			}
		}

		public DataSet GetTodayLogs()
		{
			// The DataSet is returned after the using block disposes it; its tables stay filled
			// and readable, since disposing does not clear them.
			using (DataSet ds = RunProcedure("sp_User_GetTodayLogs", new IDataParameter[]{}, "Logs"))
			{
				return ds;
			}
		}

		/// <summary>
		/// Lists the entries that friends have shared with the given friend ID.
		/// </summary>
		public DataSet GetShareLogs(int friendID)
		{
			SqlParameter[] parameters = new SqlParameter[]
			{
				new SqlParameter("@FriendID",SqlDbType.Int,4)
			};

			parameters[0].Value = friendID;

			using (DataSet ds = RunProcedure("sp_User_GetShareLogs", parameters, "Logs"))
			{
				return ds;
			}
		}

		public DataSet GetUserLogs(int userID)
		{
			SqlParameter[] parameters = new SqlParameter[]
			{
				new SqlParameter("@UserID",SqlDbType.Int,4)
			};

			parameters[0].Value = userID;

			using (DataSet ds = RunProcedure("sp_User_GetUserLogs", parameters, "Logs"))
			{
				return ds;
			}
		}

		/// <summary>
		/// Each call shares one entry with one friend; whether repeating a share is allowed is up
		/// to sp_User_ShareLog.
		/// </summary>
		public bool ShareLog(int logID, int friendID, DateTime shareTime)
		{
			int result = 0;

			SqlParameter[] parameters = new SqlParameter[]
			{
				new SqlParameter("@LogID",SqlDbType.Int,4),
				new SqlParameter("@FriendID",SqlDbType.Int,4),
				new SqlParameter("@ShareTime",SqlDbType.DateTime,8)
			};

			parameters[0].Value = logID;
			parameters[1].Value = friendID;
			parameters[2].Value = shareTime;

			// True only when the procedure's result is 1, so a share that affects no rows reports
			// false.
			RunProcedure("sp_User_ShareLog", parameters, out result);

			return 1 == result;
		}

		/// <summary>
		/// Takes a user and a friend rather than an entry ID, so it removes shares for that pair as
		/// a whole.
		/// </summary>
		public bool RemoveShareLog(int userID, int friendID)
		{
			int result = 0;

			SqlParameter[] parameters = new SqlParameter[]
			{
				new SqlParameter("@UserID",SqlDbType.Int,4),
				new SqlParameter("@FriendID",SqlDbType.Int,4)
			};

			parameters[0].Value = userID;
			parameters[1].Value = friendID;

			RunProcedure("sp_User_RemoveShareLog", parameters, out result);

			// If the procedure removes several share rows, the result may not equal 1 and this
			// returns false.
			return 1 == result;
		}

		public ArrayList GetLogBacks(int logID)
		{
			ArrayList _LogBacks = new ArrayList();

			SqlParameter[] parameters = new SqlParameter[]
			{
				new SqlParameter("@LogID",SqlDbType.Int,4)
			};

			parameters[0].Value = logID;

			SqlDataReader reader;
			// RunProcedure returns a reader over the open Connection; the connection must stay
			// open until the loop ends.
			reader = (SqlDataReader)RunProcedure("sp_User_GetLogBacksByLog",parameters);

			try
			{
				while(reader.Read())
				{
					// Only the first column is read, as a string; a DBNull value there makes GetString
					// throw.
					_LogBacks.Add(reader.GetString(0));
				}
			}
			finally
			{
				// Closing the connection here ends the reader as well, also when Read or GetString
				// throws.
				Connection.Close();
			}
			
			return _LogBacks;
		}
	}
}
