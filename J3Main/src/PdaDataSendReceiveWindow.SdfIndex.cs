/*
 * Builds a CREATE INDEX statement from table, column and index names and runs it through the given
 * DbSqlCe object.
 */
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using MjLib.DB;

namespace J3Main
{
    public partial class PdaDataSendReceiveWindow : Window
    {
        private void CreateSdfIndex(MjLib.DB.DbSqlCe dbCE, string sTblName, string sFidName, string sIndexName)
        {
            // Names are inserted as given, without quoting; for example table T, field C and index
            // IX give CREATE INDEX IX ON T(C).
            var indexStr = " CREATE INDEX "+ sIndexName +
                           " ON "+ sTblName +"("+ sFidName +")";
            dbCE.ExecuteNonQuery(indexStr.ToString());
        }
    }
}
