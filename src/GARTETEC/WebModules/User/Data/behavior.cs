using System.Data.SqlClient;
using GARTETEC.WebModules.Data;
using GARTETEC.WebModules.User;

namespace GARTETEC.WebModules.User.Data
{
	///<summary>
	/// Behavior Data Access Class 
	///</summary>
	
	public class Behavior:Dbobject
	{
		///<summary>
		/// Constructors if any
		///</summary>
		///<param name="newconnectionString">ConnectionString value</param>

		public Behavior(string newconnectionString):base(newconnectionString){}
	}
}
