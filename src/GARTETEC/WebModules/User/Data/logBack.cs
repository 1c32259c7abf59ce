using System;
using System.Data;
using System.Data.SqlClient;
using GARTETEC.WebModules.Data;
using GARTETEC.WebModules.User;

namespace GARTETEC.WebModules.User.Data
{
	///<summary>
	/// LogBack Data Access Class 
	///</summary>
	
	public class logBack:Dbobject
	{
		///<summary>
		/// Constructors if any
		///</summary>
		///<param name="newconnectionString">ConnectionString value</param>
		
		public logBack(string newconnectionString):base(newconnectionString){}
		
		///<summary>
		/// Create
		///</summary>  
		/// <param name="userID">Value of UserID</param>
		/// <param name="addTime">Value of AddTime</param>
		/// <param name="logID">Value of LogID</param>
		/// <param name="logBackSummary">Value of LogBackSummary</param>
		/// <param name="statusID">Value of StatusID</param>
		/// <param name="navNum">Value of NavNum</param>
		
		public int Create(int userID, DateTime addTime, int logID, string logBackSummary, int statusID, int navNum)
		{
			//declare return variable
			int return_value = 0;	
					
			//declare the array length here
			SqlParameter[] parameters = new SqlParameter [7];
			
			// Parameter names must match the sp_User_CreateLogBack signature exactly; the order in
			// this array only matters for indexing below.
			parameters[0] = new SqlParameter("@UserID", SqlDbType.Int, 4);	
			parameters[1] = new SqlParameter("@AddTime", SqlDbType.DateTime, 8);	
			parameters[2] = new SqlParameter("@LogID", SqlDbType.Int, 4);	
			parameters[3] = new SqlParameter("@LogBackSummary", SqlDbType.NText);	
			parameters[4] = new SqlParameter("@StatusID", SqlDbType.Int, 4);	
			parameters[5] = new SqlParameter("@NavNum", SqlDbType.Int, 4);	
			
			// The procedure writes the new reply's key into this output parameter, which is read
			// back after the call.
			parameters[6] = new SqlParameter("@LogBackID", SqlDbType.Int, 4);
			parameters[6].Direction = ParameterDirection.Output;
			
			parameters[0].Value = userID;		
			parameters[1].Value = addTime;		
			parameters[2].Value = logID;		
			parameters[3].Value = logBackSummary;		
			parameters[4].Value = statusID;		
			parameters[5].Value = navNum;		
						
			// Only SqlException is wrapped in AppException; any other exception from RunProcedure
			// passes through unchanged.
			try
			{
				//execute query here
				RunProcedure("sp_User_CreateLogBack",parameters, out return_value);
			}
			catch(SqlException)
			{
				throw new AppException("An error occured while executing the sp_User_CreatelogBack stored procedure");
			}		
			
			// The cast to int throws if the procedure leaves the output value null or DBNull, so
			// it must always set @LogBackID.
			return (int)parameters[6].Value;
		}
		
		/// <summary>
		/// Retreive
		/// </summary>  
		/// <param name="logBackID">Value of LogBackID</param>
		
		public DataRow Retrive(int logBackID)
		{	
			//declare array length
			SqlParameter[] parameters = new SqlParameter [1] ;

			parameters[0] = new SqlParameter("@LogBackID", SqlDbType.Int, 4);

			parameters[0].Value = logBackID;	
			
			//run query here
			using (DataSet ds = RunProcedure("sp_User_GetLogBackInfo", parameters, "LogBacks"))
				{
		
				// Throws IndexOutOfRangeException when no row matches the ID; callers must pass an
				// existing reply ID.
				return ds.Tables[0].Rows[0];

			}
		}

		/// <summary>
		/// Update
		/// </summary>  
		/// <param name="logBackID">Value of LogBackID</param>
		/// <param name="statusID">Value of StatusID</param>
		/// <param name="navNum">Value of NavNum</param>
		
		public bool Update(int logBackID, int statusID, int navNum)
		{
			//declare return variable
			int result = 0;
					
			//declare the array length here
			SqlParameter[] parameters = new SqlParameter [3] ;
			
			parameters[0] = new SqlParameter("@LogBackID", SqlDbType.Int, 4);
			parameters[1] = new SqlParameter("@StatusID", SqlDbType.Int, 4);
			parameters[2] = new SqlParameter("@NavNum", SqlDbType.Int, 4);

			parameters[0].Value = logBackID;			
			parameters[1].Value = statusID;			
			parameters[2].Value = navNum;			

			//run query here
			RunProcedure("sp_User_UpdateLogBack",parameters, out result);
			
			//return result
			return (1 == result);
		}

		public int GetLogBackStatus(int logBackID)
		{
			
			SqlParameter[] parameters = new SqlParameter[]
			{
				new SqlParameter("@LogBackID",SqlDbType.Int,4)
			};

			parameters[0].Value = logBackID;

			using (DataSet ds = RunProcedure("sp_User_GetLogBackStatus", parameters, "Status"))
			{
				// Convert.ToInt32 turns a DBNull status into an InvalidCastException, and an empty
				// result throws before that.
				return Convert.ToInt32(ds.Tables[0].Rows[0][0]);
			}
		}
	}
}
