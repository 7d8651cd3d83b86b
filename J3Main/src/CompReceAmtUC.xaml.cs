/*
 * Runs a child window that compares purchase invoice totals with ledger credit amounts for a date
 * range, with one grid row per customer and business number. The constructor loads the form
 * settings, and then the grid settings keyed by the form's ID. Window_Loaded calls InitControls to
 * fill the combos, set up the grid columns and set the period, and ContentRendered then checks
 * view permission. The query button runs RefreshSheet, which builds and runs one SQL statement
 * from the period, office, business-number text, compare mode and category filters. It then runs
 * CheckHomeTaxList, which reports home tax invoice business numbers that no customer carries.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfForms;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class CompReceAmtUC : MdiChildCommon
    {
        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;
        
        public CompReceAmtUC()
        {
            InitializeComponent();
            
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid settings are looked up by the form config's ID, so m_cfgForm must be loaded
            // first.
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
        }

        // 윈도우 리싸이징 & 차일드창의 각종 이벤트를 처리 =========================================
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step or any setup fails, the window closes before a query can
            // run.
            if (false == this.InitControls())
            {
                this.Close();
                return;
            }

            
        }
        // 윈도우 로딩 메서드 모음 ==================================================================
        private bool InitControls()
        {
            // 공용 차일드폼 Loaded 시 실행해야할 메서드 호출
            if (false == this.LoadedCommon(this.m_cfgForm))
            {
                return false;
            }

            // 매입계산서금액 Init 및 값 불러오기
            this.cmbCompAmt.SelectedIndex = 0;
            // The index is set to 0 first and then to the stored index, which defaults to "0".
            // int.Parse throws if the stored text is not an integer. Restoring a stored index
            // other than 0 fires SelectionChanged with a removed item, which writes the same value
            // back.
            this.cmbCompAmt.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("매입계산서금액비교cmb", "0"));

            // 거래처 종류 초기화
            FillComboBoxUtil.Fill(this.cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"));
            // The three category combos feed filters on cust_cate_code, cust_cate2_code and
            // cust_cate3_code in RefreshSheet.
            FillComboBoxUtil.Fill(this.cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"));
            FillComboBoxUtil.Fill(this.cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"));

            // 사업소 초기화
            FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);

            // 그리드 초기화
            this.InitSpread();

            // 현재 기간 대입
            this.termDate.ThisMonth();

            return true;
        }

        private void InitSpread()
        {
            // The stored grid settings are applied before the column formats and summaries below.
            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this);

            // 숫자
            this.dataGrid1.SetColumnTypeNumber("bhtm_tot_amt", GVar.ConfigDB.OptAmtDecNum);
            // These four column names must match the aliases produced by the SQL in RefreshSheet,
            // or the formats will not attach.
            this.dataGrid1.SetColumnTypeNumber("btd_tot_amt", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("sn_tot_amt", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("ad_amt", GVar.ConfigDB.OptAmtDecNum);

            // 총계계산
            this.dataGrid1.AddTotalSummary("bhtm_tot_amt", GVar.ConfigDB.OptAmtDecNum);
            // Each amount column gets a footer total that uses the same configured decimal count
            // as its cells.
            this.dataGrid1.AddTotalSummary("btd_tot_amt", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.AddTotalSummary("sn_tot_amt", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.AddTotalSummary("ad_amt", GVar.ConfigDB.OptAmtDecNum);
        }

        // 공용 윈도우 컨트롤 ======================================================
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 사용권한 체크
            if (false == GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                // This check runs after Loaded, so without VIEW_OR_USE authority the window closes
                // after InitControls has already run.
                this.Close();
                return;
            }
        }
        
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // 공용 차일드폼 Closing 시 실행해야할 메서드 호출
            this.ClosingCommon(this.m_cfgForm);
            // The shared closing routine gets the form config first, then the grid layout is
            // saved.
            this.dataGrid1.MjSaveLayout();
        }

        // 윈도우 단축키 이벤트
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape: // 닫기
                    // A shortcut works only with no modifier keys; otherwise the key passes
                    // through unhandled.
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;

                    // Clicking through the button makes Escape share the exact path of
                    // btnClose_Click. F5 does the same with btnQuery.
                    ControlsUtil.PerformClick(this.btnClose);
                    e.Handled = true;
                    break;

                case Key.F5: // 조회
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;

                    ControlsUtil.PerformClick(this.btnQuery);
                    e.Handled = true;
                    break;
            }
        }
        //==========================================================================

        private void cmbCompAmt_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection with no removed item is skipped, such as the first selection during
            // InitControls. Only a change away from an existing choice stores the index.
            if (e.RemovedItems.Count == 0)  return;

            this.m_cfgForm.SetValue("매입계산서금액비교cmb", this.cmbCompAmt.SelectedIndex.ToString());
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The grid is loaded before the unregistered-number check, so any message box appears
            // over fresh results.
            this.RefreshSheet();
            this.CheckHomeTaxList();
        }

        private void RefreshSheet()
        {
            this.Cursor = Cursors.Wait;

            string sql;
            System.Data.DataTable dtData;


            StringBuilder strBd = new StringBuilder();

            // The period bounds are escaped and then placed between single quotes in every date
            // condition below.
            string dateFrom = EscapeSqlText(this.termDate.Text1);
            string dateTo = EscapeSqlText(this.termDate.Text2);

            // The outer query recomputes the match label on the final sums. For example, 100 + 50
            // + 0 against a ledger amount of 150 gives the first label.
            strBd.AppendFormat("SELECT B.code, B.code1, B.comp_name, B.ceo_name, B.telno, B.hpno, B.comp_sn, B.bhtm_tot_amt, B.btd_tot_amt, B.sn_tot_amt, B.ad_amt, IF(B.bhtm_tot_amt + B.btd_tot_amt + B.sn_tot_amt = B.ad_amt, '일치', '불일치') AS vs");
            strBd.Append(" FROM (");
            // The middle query sums the four UNION branches. Each branch fills one amount column
            // and leaves zero in the rest, so grouping by comp_sn and code merges them into one
            // row holding all four totals.
            strBd.Append(" SELECT A.code, A.code1, A.comp_name, A.ceo_name, A.telno, A.hpno, A.comp_sn, A.cust_cate_code, A.cust_cate2_code, A.cust_cate3_code, SUM(A.bhtm_tot_amt) AS bhtm_tot_amt, SUM(A.btd_tot_amt) AS btd_tot_amt, SUM(A.sn_tot_amt) AS sn_tot_amt, SUM(A.ad_amt) AS ad_amt, IF(SUM(A.bhtm_tot_amt) + SUM(A.btd_tot_amt) + SUM(A.sn_tot_amt) = SUM(A.ad_amt), '일치', '불일치') AS vs");
            strBd.Append(" FROM ((");
            // Branch 1 takes home tax invoices. IF ... IS NULL turns a customer with no matching
            // invoice into 0 rather than NULL.
            strBd.Append(" SELECT c.code, c.code1, c.ceo_name, c.comp_name, c.telno, c.hpno, c.comp_sn, c.cust_cate_code, c.cust_cate2_code, c.cust_cate3_code, IF(SUM(bhtm.h_tot_amt) IS NULL, 0, SUM(bhtm.h_tot_amt)) AS bhtm_tot_amt, 0 AS btd_tot_amt, 0 AS sn_tot_amt, 0 AS ad_amt");
            strBd.Append(" FROM customers AS c");
            strBd.Append(" INNER JOIN offices AS o ON (c.ocode = o.code)");
            // The invoice must match the customer's business number and the office's business
            // number, with or without dashes. Because the period sits in the LEFT JOIN's ON
            // clause, customers without invoices still produce a zero row.
            strBd.Append(" LEFT JOIN buy_h_tax_m AS bhtm ON (bhtm.h_comp_sn = c.comp_sn AND (bhtm.h_comp_sn_add = REPLACE(o.comp_sn, '-', '') OR bhtm.h_comp_sn_add = o.comp_sn) AND bhtm.h_writedate BETWEEN '" + dateFrom + "' AND '" + dateTo + "')");
            strBd.Append(" WHERE (c.biztype = 0 OR c.biztype = 2)");
            
            // Index 0 is the ALL item added at the top. This branch filters on the customer's
            // office, while the ledger branch filters on the account book header's office.
            if (this.cmbOffice.SelectedIndex != 0)
            {
                strBd.Append(" AND c.ocode = " + this.cmbOffice.SelectedValue?.ToString());
            }

            strBd.Append(" GROUP BY c.comp_sn, c.code)");
            strBd.Append(" UNION");
            strBd.Append(" (SELECT c.code, c.code1, c.ceo_name, c.comp_name, c.telno, c.hpno, c.comp_sn, c.cust_cate_code, c.cust_cate2_code, c.cust_cate3_code, 0 AS bhtm_tot_amt, 0 AS btd_tot_amt, 0 AS sn_tot_amt, IF(SUM(ad.cr_amt) IS NULL, 0, SUM(ad.cr_amt)) AS ad_amt");
            strBd.Append(" FROM customers AS c");
            // Only slip type 4 rows count toward the ledger amount. The period limit sits on the
            // accountbook_m join, so detail rows whose header falls outside the period are dropped
            // by this join.
            strBd.Append(" LEFT JOIN accountbook_d AS ad ON (ad.ac_ccode = c.code1 AND ad.slip_type = 4)");
            strBd.Append(" INNER JOIN accountbook_m AS am ON (am.midx = ad.midx AND am.dealdate BETWEEN '" + dateFrom + "' AND '" + dateTo + "')");
            // The WHERE test on ad.account_code removes rows where the LEFT JOIN found nothing.
            // This branch therefore yields only customers with detail rows under the two listed
            // account codes and a non-empty business number.
            strBd.Append(" WHERE c.comp_sn <> '' AND (ad.account_code = '25100' OR ad.account_code = '26200')  AND (c.biztype = 0 OR c.biztype = 2)");

            if (this.cmbOffice.SelectedIndex != 0)
            {
                strBd.Append(" AND am.ocode = " + this.cmbOffice.SelectedValue?.ToString());
            }

            strBd.Append(" GROUP BY c.comp_sn, c.code)");
            strBd.Append(" UNION");
            // Branch 3 sums supply amount plus VAT from purchase invoices that have an empty
            // etax_appv_no and immd_yn of 0 or 1. It covers customers whose comp_sn is exactly 12
            // characters. If either SUM is NULL, the total becomes 0.
            strBd.Append(" (SELECT c.code, c.code1, c.ceo_name, c.comp_name, c.telno, c.hpno, c.comp_sn, c.cust_cate_code, c.cust_cate2_code, c.cust_cate3_code, 0 AS bhtm_tot_amt, IF((SUM(btd.sup_amt) + SUM(btd.vat)) IS NULL, 0, (SUM(btd.sup_amt) + SUM(btd.vat))) AS btd_tot_amt, 0 AS sn_tot_amt, 0 AS ad_amt");
            strBd.Append(" FROM customers AS c");
            strBd.Append(" LEFT JOIN buy_tax_m AS btm ON (btm.ccode = c.code AND btm.etax_appv_no = '' AND (btm.immd_yn = 0 OR btm.immd_yn = 1) AND btm.writedate BETWEEN '" + dateFrom + "' AND '" + dateTo + "')");
            strBd.Append(" LEFT JOIN buy_tax_d AS btd ON (btm.midx = btd.midx)");
            strBd.Append(" WHERE LENGTH(c.comp_sn) = 12 AND (c.biztype = 0 OR c.biztype = 2)");

            if (this.cmbOffice.SelectedIndex != 0)
            {
                strBd.Append(" AND c.ocode = " + this.cmbOffice.SelectedValue?.ToString());
            }

            strBd.Append(" GROUP BY c.comp_sn, c.code)");
            strBd.Append(" UNION");
            // Branch 4 reads the same invoices as branch 3 but takes customers whose comp_sn is
            // longer than 12 characters. It excludes ceo_name values containing the given marker
            // text and puts the total in sn_tot_amt.
            strBd.Append(" (SELECT c.code, c.code1, c.ceo_name, c.comp_name, c.telno, c.hpno, c.comp_sn, c.cust_cate_code, c.cust_cate2_code, c.cust_cate3_code, 0 AS bhtm_tot_amt, 0 AS btd_tot_amt, IF((SUM(btd.sup_amt) + SUM(btd.vat)) IS NULL, 0, (SUM(btd.sup_amt) + SUM(btd.vat))) AS sn_tot_amt, 0 AS ad_amt");
            strBd.Append(" FROM customers AS c");
            strBd.Append(" LEFT JOIN buy_tax_m AS btm ON (btm.ccode = c.code AND btm.etax_appv_no = '' AND (btm.immd_yn = 0 OR btm.immd_yn = 1) AND btm.writedate BETWEEN '" + dateFrom + "' AND '" + dateTo + "')");
            strBd.Append(" LEFT JOIN buy_tax_d AS btd ON (btm.midx = btd.midx)");
            strBd.Append(" WHERE LENGTH(c.comp_sn) > 12 AND (c.biztype = 0 OR c.biztype = 2) AND c.ceo_name NOT LIKE '%퇴사%'");

            if (this.cmbOffice.SelectedIndex != 0)
            {
                strBd.Append(" AND c.ocode = " + this.cmbOffice.SelectedValue?.ToString());
            }

            strBd.Append(" GROUP BY c.comp_sn, c.code)) AS A");
            // This grouping collapses the up to four branch rows for a customer into one.
            strBd.Append(" GROUP BY A.comp_sn, A.code) AS B");
            strBd.Append(" WHERE 1 = 1");
            // Customers whose four totals are all zero are dropped, including every customer with
            // no activity in the period.
            strBd.AppendFormat(" AND (B.bhtm_tot_amt <> 0 OR B.btd_tot_amt <> 0 OR B.sn_tot_amt <> 0 OR B.ad_amt <> 0)");


            if (this.txtCompSn.Text != string.Empty)
            {
                // The business-number box filters by substring, so a partial number matches.
                strBd.AppendFormat(" AND B.comp_sn like '%{0}%'", EscapeSqlText(this.txtCompSn.Text));
            }
            // Index 0 leaves the compare filter off. Index 1 keeps rows whose three invoice totals
            // equal the ledger amount, and index 2 keeps rows where they differ.
            if (this.cmbCompAmt.SelectedIndex == 1)
            {
                strBd.AppendFormat(" AND (B.bhtm_tot_amt + B.btd_tot_amt + B.sn_tot_amt) = B.ad_amt");
            }
            else if(this.cmbCompAmt.SelectedIndex == 2)
            {
                strBd.AppendFormat(" AND (B.bhtm_tot_amt + B.btd_tot_amt + B.sn_tot_amt) <> B.ad_amt");
            }


            if (FillComboBoxUtil.GetComboBoxEditSelectCheck(this.cmbCustomerCategory))
            {
                // The helper's text is appended right after the column name and applies to the
                // category codes carried up from customers.
                strBd.AppendFormat(" AND B.cust_cate_code {0}", FillComboBoxUtil.GetComboBoxEditString(this.cmbCustomerCategory, false));
            }
            if (FillComboBoxUtil.GetComboBoxEditSelectCheck(this.cmbCustomerCategory2))
            {
                strBd.AppendFormat(" AND B.cust_cate2_code {0}", FillComboBoxUtil.GetComboBoxEditString(this.cmbCustomerCategory2, false));
            }
            if (FillComboBoxUtil.GetComboBoxEditSelectCheck(this.cmbCustomerCategory3))
            {
                strBd.AppendFormat(" AND B.cust_cate3_code {0}", FillComboBoxUtil.GetComboBoxEditString(this.cmbCustomerCategory3, false));
            }


            // B already has one row per comp_sn and code, so this grouping leaves the row count
            // unchanged.
            strBd.Append(" GROUP BY B.comp_sn, B.code");

            sql = strBd.ToString();




            dtData = GVar.Db.GetDataTable(sql, true, false);
            // AcceptChanges marks every loaded row as unchanged, so the grid starts with no
            // pending edits.
            dtData.AcceptChanges();

            this.dataGrid1.ItemsSource = dtData;


            // 조회된 데이터가 없습니다.
            if (dtData.Rows.Count == 0)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);

            // 조회된 행이 있을 때만 포커스 이동
            if (dtData.Rows.Count > 0) this.dataGrid1.View.Focus();

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// The query is an anti-join: the LEFT JOIN with c.comp_sn IS NULL keeps home tax business
        /// numbers that no customer has in the period.
        /// </summary>
        private void CheckHomeTaxList()
        {
            string compSns = string.Empty;
            string sql = string.Empty;

            sql = "SELECT bhtm.h_comp_sn";
            sql += " FROM buy_h_tax_m AS bhtm";
            sql += " LEFT JOIN customers AS c ON (c.comp_sn = bhtm.h_comp_sn)";
            // The INNER JOIN on employees drops invoices whose data_creator matches no employee
            // code. The office filter below uses the creator's office.
            sql += " INNER JOIN employees AS e ON (bhtm.data_creator = e.code)";
            sql += " WHERE c.comp_sn IS NULL";
            sql += " AND bhtm.h_writedate BETWEEN '" + EscapeSqlText(this.termDate.Text1) + "' AND '" + EscapeSqlText(this.termDate.Text2) + "'";

            if (this.cmbOffice.SelectedIndex != 0)
            {
                sql += " AND e.ocode = " + this.cmbOffice.SelectedValue?.ToString();
            }

            sql += " GROUP BY bhtm.h_comp_sn";


            System.Data.DataTable dt = GVar.Db.GetDataTable(sql, true, false);

            foreach (System.Data.DataRow vRow in dt.Rows)
            {
                // Every number is appended with a trailing comma and space.
                compSns += string.Format(vRow["h_comp_sn"].ToString() + ", ");
            }

            if (compSns != string.Empty)
            {
                // The last separator is trimmed, so "A, B, " becomes "A, B".
                compSns = compSns.Substring(0, compSns.Length - 2);

                // All unmatched numbers go into one message box; nothing is shown when the list is
                // empty.
                MessageBox.Show("천년경영에 등록되지 않은 사업자번호의 홈택스 계산서 내역이 있습니다." + "\r" + "사업자 번호 : " + compSns);
            }
        }

        private static string EscapeSqlText(string value)
        {
            // Backslashes are doubled and single quotes become two quotes, so O'K\ becomes O''K\\.
            // A null input returns null.
            return value?.Replace("\\", "\\\\").Replace("'", "''");
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // The grid is exported as currently bound and laid out.
            GMod.ExportToExcel(this.dataGrid1);
        }
        
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

    }
}
