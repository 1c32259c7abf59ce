/*
 * Builds a query over the user table, left-joined by worker number to customer and
 * worker-information tables, adds an equality filter for each condition present in the parameters,
 * and runs it to return a DataSet.
 */
using System;
using System.Text;
using System.Data;
using CommonData;

/*
 * 功能：工作人员检测信息数据库访问类（调用其它基础类访问数据）
 */

namespace UserData
{
    public class tbUser
    {
        private DataBaseManager DBManager = new DataBaseManager();

        /// <summary>
        /// 根据更多条件，获取表中的内容。
        /// </summary>
        /// <param name="p">更多条件</param>
        /// <returns>返回用户数据表。</returns>
        public System.Data.DataSet GetList(CommonData.WorkParameters p)

        {

            StringBuilder sb = new StringBuilder();

            sb.AppendLine(" SELECT   ");
            // Replace strips every space from the returned value, e.g. 'ab 1' becomes 'ab1'; the
            // filters below compare the stored, unstripped columns.
            sb.AppendLine(" replace(c.[userNo],' ','') as [userNo]  ");
            sb.AppendLine(" ,replace(c.[userPassword],' ','') as [userPassword]  ");
            sb.AppendLine(" ,replace(c.[workerNum],' ','') as [workerNum]  ");
            sb.AppendLine(" FROM [dbo].[tb_user] as c  ");
            sb.AppendLine(" left join [dbo].[Accdb_T_Customers] as a  ");
            sb.AppendLine(" on a.[workerNum] = c.[workerNum]  ");
            sb.AppendLine(" left join [dbo].[tb_workerInformation] as b ");
            sb.AppendLine(" on c.[workerNum] = b.[workerNum]  ");

            // Lets each optional filter begin with "and" whether or not an earlier one was added.
            sb.AppendLine(" where 1=1 ");

            if (p.Contains("userNo"))
            {
                sb.AppendLine(" and c.[userNo] = " + p.GetSqlParam("userNo"));
            }

            if (p.Contains("userPassword"))
            {
                sb.AppendLine(" and c.[userPassword] = " + p.GetSqlParam("userPassword"));
            }
            // Filtering on the joined customer table drops users with no matching customer row,
            // since their sCardSNR is null.
            if (p.Contains("sCardSNR"))
            {
                sb.AppendLine(" and a.[sCardSNR] = " + p.GetSqlParam("sCardSNR"));
            }
            return DBManager.ExecuteDataSet(sb.ToString());
        }
    }
}
