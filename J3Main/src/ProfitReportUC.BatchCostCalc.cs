/*
 * Recomputes the cost amount of selected sale rows in the profit report grid from the latest
 * purchase price, and handles the option, column-visibility and combo events of the same control.
 * btnBatchCalc_Click checks that data is loaded and rows are selected, counts the selected rows
 * that carry a product code, and asks whether the product's base purchase price should also be
 * overwritten. It then calls UpdatePriceBatch once per coded row while a progress dialog advances,
 * and reloads the grid only if something changed. UpdatePriceBatch prefers the newest positive
 * purchase price, falls back to the product's buyprice, and skips rows whose cost would not
 * change. The option and checkbox handlers read and write settings in m_cfgForm.
 */
using System.Windows;
using System.Windows.Controls;
using System.Data;
using MjWpfControls;
using MjLib;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using MjWpfForms;
using DevExpress.Xpf.Charts;
using J3Main.DbObject;
using J3Main.UserControls;


namespace J3Main
{
    public partial class ProfitReportUC : MdiChildCommon
    {
        private void btnBatchCalc_Click(object sender, RoutedEventArgs e)
        {
            // Stays false unless the user answers Yes in the dialog below.
            bool bSaveBasePriceYn = false;

            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("변경할 자료가 조회되지 않았습니다.", "확인");

                return;
            }

            // A loaded but empty table is rejected the same way as a missing one.
            if (m_dtTable.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show("변경할 자료가 조회되지 않았습니다.", "확인");

                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("변경할 자료를 선택하여 주십시오.", "확인");

                return;
            }


            // Batch recalculation runs only when the first type entry is selected; any other
            // selection exits without a message.
            if (cmbType.SelectedIndex != 0)
            {
                return;
            }

            double joCount = 0;
            double joU_Ok = 0;

            // Rows with an empty code are left out here and in the update loop, so joCount matches
            // the number of progress steps taken later.
            foreach (var row in dataGrid1.SelectedItems)
            {
                if (((DataRowView)row).Row["code"].ToString() != string.Empty)
                {
                    joCount++;
                }
            }

            if (joCount == 0)
            {
                System.Windows.MessageBox.Show("선택한 자료가 없습니다.", "확인");

                return;
            }

            // Yes also saves the base price and No updates only the sale rows. Any other result
            // aborts before anything is written.
            MessageBoxResult result = MsgBox.ShowYesNoCancel("[최근매입가] 변경 후\n\n" +
                                                            "해당상품의 [기본매입가]를 [최근매입가]로 변경 할 지 여부를\n\n" +
                                                            "선택하여 주십시오.\n\n" +
                                                            "변경할 경우 [예]를, 변경 안 할 경우 [아니오]를\n\n" +
                                                            "일괄변경을 취소하실려면 [취소]를 누르세요.\n\n" +
                                                            "※ 임의상품 및 변경 할 단가가 현재단가와 같은경우는 제외"
                                                            , "최근매입가변경");

            if (result == MessageBoxResult.Yes)
            {
                bSaveBasePriceYn = true;
            }
            else if (result == MessageBoxResult.No)
            {
                bSaveBasePriceYn = false;
            }
            else
            {
                return;
            }

            var dialog = new ProgressDialog();

            dialog.Show(Owner, "일괄 변경중...", joCount);

            foreach (DataRowView row in dataGrid1.SelectedItems)
            {
                if (row.Row["code"].ToString() != string.Empty)
                {
                    dialog.Increase();

                    if (UpdatePriceBatch(row.Row, bSaveBasePriceYn) == true)
                    {
                        joU_Ok++;
                    }
                }
            }

            dialog.Close();

            // Rows that were skipped (code 1, unchanged price, or no row matched) count toward the
            // total but not toward the changed count.
            System.Windows.MessageBox.Show("총 " + joCount.ToString() + "건 중 " + joU_Ok.ToString() + "건이 변경되었습니다.", "확인");

            // The grid is reloaded only when at least one row was actually updated.
            if (joU_Ok > 0)
            {
                RefreshSheet();
            }
        }

        /// <summary>
        /// Returns true only when the sale row's UPDATE affected at least one row. The passed row
        /// must hold parseable code, midx, seq, sumqnt and ucost values.
        /// </summary>
        private bool UpdatePriceBatch(DataRow _nRow, bool _bSaveBasePriceYn = false) 
        {
            int joOffice;
            int joCode;
            int joMidx;
            int joSeq;
            double jodSumQnt;

            double jodPrice = 0;
            double jodUCost;

            string joSql;
            string joValue = string.Empty;

            DataTable joTmpTbl = null;



            joOffice = GVar.LoginUser.OfficeCode;
            joCode = int.Parse(_nRow["code"].ToString());
            joMidx = int.Parse(_nRow["midx"].ToString());
            joSeq = int.Parse(_nRow["seq"].ToString());
            jodSumQnt = double.Parse(_nRow["sumqnt"].ToString());
            jodUCost = double.Parse(_nRow["ucost"].ToString());            

            // Rows with product code 1 are never recalculated and cause no database access.
            if (joCode == 1) {
                return false;
            }

            joSql = "SELECT a.buyprice FROM product_d AS a";
            joSql += " WHERE";
            joSql += " a.ocode = " + joOffice.ToString();
            joSql += " AND a.pcode = " + joCode.ToString();
            // The product's stored buyprice is the fallback; if the query returns an empty string,
            // jodPrice stays 0.
            joValue = GVar.Db.ExecuteScalar(joSql);
           
            if (joValue != string.Empty)
            {
                jodPrice = double.Parse(joValue);
            }

            joSql = "SELECT d.price FROM buy_m AS m";
            joSql += " INNER JOIN buy_d AS d ON m.midx = d.midx";
            joSql += " WHERE";
            joSql += " m.ocode = " + joOffice.ToString();
            joSql += " AND d.pcode = " + joCode.ToString();
            joSql += " AND d.price > 0";
            // Newest purchase first, by deal date, then midx, then seq, and only positive prices,
            // so the first row overrides the fallback. Example: 1000 on an earlier date and 1200
            // on a later one gives 1200.
            joSql += " ORDER BY m.dealdate DESC, d.midx DESC, d.seq DESC";
            joTmpTbl = GVar.Db.GetDataTable(joSql);

            if (joTmpTbl != null)
            {
                if (joTmpTbl.Rows.Count > 0)
                {
                    jodPrice = GMod.ConvertToDouble(joTmpTbl.Rows[0]["price"]);                   
                }
            }


            // When the chosen price equals the row's current unit cost, nothing is written and the
            // row counts as unchanged.
            if (jodPrice == jodUCost) {
                return false;
            }


            joSql = "";
            joSql = "UPDATE sale_d AS a SET";
            // The new cost is unit price times summed quantity; for example, 1200 × 3 gives 3600.
            joSql += " a.cost_amt = " + (jodPrice * jodSumQnt).ToString();
            joSql += " , a.data_updated = a.data_updated";
            joSql += " WHERE";
            joSql += " a.midx = " + joMidx.ToString();
            joSql += " AND a.seq = " + joSeq.ToString();

            if (GVar.Db.ExecuteNonQuery(joSql) > 0)
            {
                // The base price is saved only after the sale row update succeeded.
                if (_bSaveBasePriceYn == true)
                {
                    J3Main.DbObject.ProductTable.SaveBasePrice(GVar.Db, jodPrice, joCode, BizMode.BUY);
                }
            }
            else
            {
                return false;
            }
            

            return true;
        }
        






        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new ProfitReportOptionWindow(m_cfgForm);
            dialog.Owner = Window.GetWindow(this);
            dialog.ShowDialog();
            // Settings are reloaded only when the option window closes with OK.
            if (dialog.DialogResult == true)
            {
                RefreshPosition();

            }
        }


        private void RefreshPosition()
        {
            // Falls back to "0" for the move type and false for the name flag when a key is
            // absent.
            mMoveType = m_cfgForm.GetValue("영업이익현황_더블클릭시이동화면", "0");
            m_bChangeCompname = bool.Parse(
                            m_cfgForm.GetValue("영업이익현황_구분_상호약칭대신상호명", false.ToString())
                            );
        }

        private void chkCostSelfViewYn_Click(object sender, RoutedEventArgs e)
        {
            // The checked state is stored as its string form, and any state other than checked
            // hides the cost_self column.
            m_cfgForm.SetValue("chkCostSelfViewYn", chkCostSelfViewYn.IsChecked.ToString());

            if (chkCostSelfViewYn.IsChecked == true)
            {
                dataGrid1.Columns["cost_self"].Visible = true;
            }
            else
            {
                dataGrid1.Columns["cost_self"].Visible = false;
            }

        }


        private void fbBuyCustomer_AfterFind(object sender, bool succ)
        {

        }

        private void cmbProductMaker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int MM = e.RemovedItems.Count;
        }
    }
}
