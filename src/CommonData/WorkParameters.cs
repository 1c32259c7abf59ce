using System;
using System.Collections;

namespace CommonData
{
    /// <summary>
    /// Named conditions for a query: set them with the indexer, p["userNo"] = "1001".
    /// </summary>
    public class WorkParameters : Hashtable
    {
        /// <summary>
        /// The value as a T-SQL string literal, quotes inside doubled.
        /// </summary>
        public string GetSqlParam(string name)
        {
            return "'" + Convert.ToString(this[name]).Replace("'", "''") + "'";
        }
    }
}
