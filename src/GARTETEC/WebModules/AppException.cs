using System;

namespace GARTETEC.WebModules
{
	///<summary>
	/// Thrown when a Data Access Class fails
	///</summary>
	
	public class AppException:Exception
	{
		public AppException(string message):base(message){}
	}
}
