/*
 * Loads every row of the receipt_custom table into the window's receipt-type DataTable field.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace J3Main {
    /// <summary>
    /// ReceiptOptionWindow.xaml 的互動邏輯
    /// </summary>
    public partial class ReceiptOptionWindow : Window {


        /// <summary> 取得單據類型 </summary>
        private void SetReceiptTypeTable() {
            // The assignment replaces any earlier table, so calling this again reloads the rows
            // rather than appending them.
            m_dtReceiptType = GVar.Db.GetDataTable("SELECT * FROM receipt_custom", true, false);
        }
    }
}
