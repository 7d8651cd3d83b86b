/*
 * A dialog that links one slip line to a stock-raising trace number. When the window loads, it
 * reads the stored total and stock number for the product, store, login office and slip (midx,
 * seq, type). It then shows the product name, quantity and number. Saving asks
 * StockRasingUtill.ChecKStockNo whether a record already exists for the slip: if one does, it
 * updates the first row, otherwise it inserts a new one. The caller must set the public properties
 * before showing the window, because the query runs on load.
 */
using MjLib;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace J3Main.Stockrasing
{
    /// <summary>
    /// Interaction logic for AddStockrasingWindow.xaml
    /// </summary>
    public partial class AddStockrasingWindow : Window
    {
        public string ccode { get; set; }
        public int scode { get; set; }
        public int pcode { get; set; }
        public double qty { get; set; }
        public string pname { get; set; }
        public StockType slip_type { get; set; }
        public int slipmidx{ get; set; }
        public int slipseq { get; set; }
        public bool isNew { get; set; }

        public int type { get; set; }
        public string dealdate { get; set; }

        public int sType { get; set; }

        /// <summary>
        /// Holds the number shown in txtStockNo, filled from the database row or, when that row's
        /// number is empty, from getStockNo.
        /// </summary>
        public string m_StockNo = "";

        /// <summary>
        /// Used as a fallback only when a row was found and its stockno is empty; if no row exists,
        /// it is ignored.
        /// </summary>
        public string getStockNo = "";

        public AddStockrasingWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load check fails, the window closes before any query runs.
            if (!GMod.WindowLoadedCommon(this)) { Close(); return; }

            RefreshSheet();
        }


        private void RefreshSheet()
        {
            // 재고지정
            string strSql = "";
            strSql = "SELECT s.total, s.stockno FROM stock_raising_m AS s ";
            strSql += " INNER JOIN stock_raising_d AS sd ON s.midx = sd.midx";
            strSql += " WHERE";
            // Only integer properties are interpolated here; ccode does not take part in this
            // lookup.
            strSql += $" s.pcode = {pcode} AND sd.scode = {scode} AND sd.ocode = {GVar.LoginUser.OfficeCode} AND sd.slip_midx = {slipmidx} AND sd.slip_seq = {slipseq} AND sd.slip_type = {(int)slip_type}";


            DataRow dr = GVar.Db.GetDataRow(strSql);

            // With no matching row, qty and m_StockNo keep whatever values the caller set.
            if(dr != null)
            {
                if (!string.IsNullOrEmpty(dr["total"].ToString()))
                {
                    qty = GMod.ConvertDbToDouble(dr["total"]);
                }

                if (!string.IsNullOrEmpty(dr["stockno"].ToString()))
                {
                    m_StockNo = dr["stockno"].ToString();
                }
                else if (!string.IsNullOrEmpty(getStockNo))
                {
                    m_StockNo = getStockNo;
                }
            }
            UpdateUI();
        }


        private void UpdateUI()
        {
            lbPname.Content = pname;
            lbQnt.Content = qty;
            txtStockNo.Text = m_StockNo;
            // A non-empty number switches the save caption to edit mode; nothing switches it back.
            if (!string.IsNullOrEmpty(m_StockNo))
            {
                btnSave.Content = "수정";
            }

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this);
        }

        private void btnCalcel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            m_StockNo = txtStockNo.Text;
            if(String.IsNullOrEmpty(m_StockNo))
            {
                MsgBox.ShowError("이력번호가 비어있습니다.");
                return;
            }

            // Any returned row means a record already exists for this slip, so its midx and seq
            // identify the row to update.
            var data = StockRasingUtill.ChecKStockNo(slipmidx, slipseq, slip_type, ccode);

            if(data.Rows.Count != 0)
            {
                int midx = GMod.ConvertToInt(data.Rows[0]["midx"]);
                int seq = GMod.ConvertToInt(data.Rows[0]["seq"]);

                // A result of -1 means failure; DialogResult then stays unset and the window stays
                // open.
                if (StockRasingUtill.Update(midx, seq, slipmidx, slipseq, ccode, scode, pcode, m_StockNo, qty, sType, "") != -1)
                {
                    this.DialogResult = true;
                }
            }
            else
            {
                // Passes 0 in the position where OutStockraisinrgWindow passes 1 for its used
                // rows.
                if (StockRasingUtill.Insert(pcode, qty, ccode, scode, dealdate, slipmidx, slipseq, slip_type, m_StockNo, 0, sType) != -1)
                {
                    this.DialogResult = true;
                }
            }
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
