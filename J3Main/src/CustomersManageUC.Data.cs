// CustomersManageUC: the list query and the add/edit/delete/print actions of the customer screen that its
// first-commit files call and no file had — the query joins as CustomersFindWindow's and
// CustomersTable's, the filters of the screen's own controls as CustomerBalanceReportUC reads the same
// ones, the actions as the sibling manage screens (EmployeesManageUC) do them; the base-point and option
// buttons open what ProductWasteManageUC and CustomersFindWindow open for theirs.
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using MessageBox = System.Windows.MessageBox;

namespace J3Main
{
    public partial class CustomersManageUC : MdiChildCommon
    {
        /// <summary>
        /// Builds the shared SELECT and FROM part without any WHERE, so callers must append " WHERE
        /// ...". DataQuery fills the grid with it and RefreshSheetRow rereads one row with it,
        /// which keeps a refreshed row's columns matching the grid's table.
        /// </summary>
        private string GetSelectSql()
        {
            string sql = "SELECT a.*";
            sql += ", b.name AS cust_cate_name, c.name AS cust_cate2_name, d.name AS cust_cate3_name";
            sql += ", e.name AS charge_name, f.name AS charge2_name, o.comp_name AS oname";
            // The balance table is LEFT JOINed, so a customer with no begin-balance row would give
            // NULL here; IFNULL makes it 0 instead.
            sql += ", IFNULL(bb.begin_arrear, 0) AS begin_arrear, IFNULL(bb.begin_recvbl, 0) AS begin_recvbl";
            sql += ", i_sale.name AS account_name_sale, i_buy.name AS account_name_buy";
            sql += ", i_sale_dc.name AS account_name_dc_sale, i_buy_dc.name AS account_name_dc_buy";

            // 잔고: 매입은 미지급, 매출은 미수, 전체는 미수 - 미지급
            switch (m_bizMode)
            {
                // cur_bal depends on the screen mode. For example, with cur_recvbl 500 and
                // cur_arrear 200, BUY shows 200, SALE shows 500 and any other mode shows 500 - 200
                // = 300.
                case BizMode.BUY: sql += ", a.cur_arrear AS cur_bal"; break;
                case BizMode.SALE: sql += ", a.cur_recvbl AS cur_bal"; break;
                default: sql += ", a.cur_recvbl - a.cur_arrear AS cur_bal"; break;
            }

            // These wc1..wc8 columns need the joins added under the same flag further down; if one
            // flag check changed without the other, the query would name aliases that do not
            // exist.
            if (GVar.ConfigDB.AddonWeblink)
            {
                sql += ", wc1.name AS wlcharge_name1, wc2.name AS wlcharge_name2, wc3.name AS wlcharge_name3, wc4.name AS wlcharge_name4";
                sql += ", wc5.name AS wlcharge_name5, wc6.name AS wlcharge_name6, wc7.name AS wlcharge_name7, wc8.name AS wlcharge_name8";
            }

            // Selects columns from alias s, which is joined only under this same AddonShopManage
            // check.
            if (GVar.ConfigDB.AddonShopManage)
            {
                sql += ", s.sms_ok AS sms_ok_temp, s.mail_ok AS mail_ok_temp, s.deli_free AS deli_free_temp";
                sql += ", s.per_biz_type, s.mb_lv, a.cur_pt AS cur_point";
            }

            sql += " FROM customers AS a";
            // These are INNER JOINs, so a customer whose category or charge code has no matching
            // row in those tables never appears in the list.
            sql += " INNER JOIN customer_category AS b ON a.cust_cate_code = b.code";
            sql += " INNER JOIN customer_category2 AS c ON a.cust_cate2_code = c.code";
            sql += " INNER JOIN customer_category3 AS d ON a.cust_cate3_code = d.code";
            sql += " INNER JOIN employees AS e ON a.charge_code = e.code";
            sql += " INNER JOIN employees AS f ON a.charge_code2 = f.code";
            sql += " LEFT JOIN offices AS o ON a.ocode = o.code";
            // yyyymm = 0 limits the join to one begin-balance row per customer.
            sql += " LEFT JOIN customer_begin_balance AS bb ON a.code = bb.ccode AND bb.yyyymm = 0";
            sql += " LEFT JOIN accounts AS i_sale ON a.acnt_code_sale = i_sale.code";
            sql += " LEFT JOIN accounts AS i_buy ON a.acnt_code_buy = i_buy.code";
            sql += " LEFT JOIN accounts AS i_sale_dc ON a.acnt_code_dc_sale = i_sale_dc.code";
            sql += " LEFT JOIN accounts AS i_buy_dc ON a.acnt_code_dc_buy = i_buy_dc.code";
            // 담당자 연락처 검색용 (거래처마다 한 줄)
            sql += " LEFT JOIN (SELECT ccode, GROUP_CONCAT(telno) AS telno, GROUP_CONCAT(hpno) AS hpno FROM customer_contact GROUP BY ccode) AS cc ON a.code = cc.ccode";

            if (GVar.ConfigDB.AddonWeblink)
            {
                // i runs 1 to 8, producing aliases wc1..wc8 and fields wlcharge_code1..8 to match
                // the columns selected above.
                for (int i = 1; i <= 8; i++)
                    sql += string.Format(" LEFT JOIN employees AS wc{0} ON a.wlcharge_code{0} = wc{0}.code", i);
            }

            if (GVar.ConfigDB.AddonShopManage)
                sql += " LEFT JOIN customers_s AS s ON a.code = s.ccode";

            return sql;
        }

        /// <summary>
        /// 조회: 화면의 조건(매입/매출 구분, 지점, 분류, 담당자, 숨김, 검색어)으로 거래처 목록을 읽는다.
        /// </summary>
        private void DataQuery()
        {
            // code > 0 leaves out code 0 and below. RefreshDataCount counts with the same
            // condition, so both use the same set of rows.
            string sql = GetSelectSql() + " WHERE a.code > 0";

            // BUY mode drops only SALE-only customers, and SALE mode drops only BUY-only ones.
            // BOTH customers show in either mode.
            if (m_bizMode == BizMode.BUY)
                sql += string.Format(" AND a.biztype <> {0}", (int)BizMode.SALE);
            else if (m_bizMode == BizMode.SALE)
                sql += string.Format(" AND a.biztype <> {0}", (int)BizMode.BUY);

            // Index 0 means all offices. With an office chosen, customers with custshare set still
            // appear alongside that office's own.
            if (cmbOffice.SelectedIndex > 0)
                sql += string.Format(" AND (a.ocode = {0} OR a.custshare = true)", GMod.ConvertToInt(cmbOffice.SelectedValue));

            // The field name is followed directly by the string the combo returns, so that string
            // must carry its own operator and values.
            if (cmbCustomerCategory.GetComboBoxEditSelectCheck())
                sql += " AND a.cust_cate_code" + cmbCustomerCategory.GetComboBoxEditString(false);
            if (cmbCustomerCategory2.GetComboBoxEditSelectCheck())
                sql += " AND a.cust_cate2_code" + cmbCustomerCategory2.GetComboBoxEditString(false);
            if (cmbCustomerCategory3.GetComboBoxEditSelectCheck())
                sql += " AND a.cust_cate3_code" + cmbCustomerCategory3.GetComboBoxEditString(false);

            // 담당자: 0 담당자, 1 담당자2, 2~9 웹링크 담당자1~8
            if (!string.IsNullOrEmpty(fbEmployees.Code))
            {
                // Index 0 or -1 gives charge_code and 1 gives charge_code2. Higher indexes map to
                // web-link fields, so index 3 gives a.wlcharge_code2.
                string sField = cmbCharge.SelectedIndex <= 0 ? "a.charge_code"
                    : cmbCharge.SelectedIndex == 1 ? "a.charge_code2" : "a.wlcharge_code" + (cmbCharge.SelectedIndex - 1);
                sql += string.Format(" AND {0} = {1}", sField, GMod.ConvertToInt(fbEmployees.Code));
            }

            // 다른 담당자의 거래처를 볼 권한이 없으면 자기 담당 거래처만
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // Under this addon only charge_code is checked, while the other branch also
                // matches charge_code2.
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                    sql += string.Format(" AND a.charge_code = {0}", GVar.LoginUser.UserCode);
            }
            else if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE))
            {
                sql += string.Format(" AND (a.charge_code = {0} OR a.charge_code2 = {0})", GVar.LoginUser.UserCode);
            }

            // 숨김: 0 전체, 1 숨김 제외, 2 숨김만
            if (cmbHideData.SelectedIndex > 0)
                sql += string.Format(" AND a.hidden = {0}", Convert.ToBoolean(cmbHideData.SelectedIndex - 1));

            // 모바일견적(통합정보시스템) 연동 거래처만
            if (GVar.ConfigDB.AddonRenlevik && chkViewRenlevik.IsChecked == true)
                sql += " AND a.bcnccode <> ''";

            // 본사 거래처만
            if (GVar.License.bHillsAgencyYn && chkHeadofferyn.IsChecked == true)
                sql += " AND a.headofferyn = 1";

            // The setting is read again on every query, so changes made through btnOption_Click
            // apply from the next query on.
            m_isIgnoreSpace = bool.Parse(m_cfgForm.GetValue("검색시공백무시", "False"));
            // Search text is applied only when at least one search field is selected in the find
            // setup; otherwise the text is ignored.
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
                sql += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, m_isIgnoreSpace) + ")";

            // Any index other than 1 or 2, including -1, falls back to ordering by code1.
            switch (cmbOrderBY.SelectedIndex)
            {
                case 1: sql += " ORDER BY a.comp_alias, a.comp_name, a.code"; break;
                case 2: sql += " ORDER BY a.code2, a.code1"; break;
                default: sql += " ORDER BY a.code1"; break;
            }

            // The limit wraps the finished statement, so it applies after WHERE and ORDER BY.
            if (searchLimitBox.IsChecked)
                sql = GVar.Db.MakeSqlLimit(sql, searchLimitBox.GetIntValue());

            Cursor = Cursors.Wait;

            // The previous table is disposed before the new one replaces it as the grid source.
            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sql);

            // The shop table step runs on the new table before the key is set and before the grid
            // is bound.
            if (GVar.ConfigDB.AddonShopManage)
                SetCustomerShopTable();

            // The key on code is set before binding. RefreshSheetRow and DataDelete later pass
            // this table and a code to GVar.Db.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });
            dataGrid1.ItemsSource = m_dtTable;

            RefreshDataCount();
            Cursor = Cursors.Arrow;

            // The no-rows message shows only when search text was given; an empty list with no
            // search text shows nothing.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            else if (m_dtTable.Rows.Count > 0)
                dataGrid1.View.Focus();
        }

        /// <summary>
        /// 건수: 전체, 매입/매출/매입매출 거래처 수, 조회된 수
        /// </summary>
        private void RefreshDataCount()
        {
            // Any biztype with no customers keeps its count at 0.
            long lBuy = 0, lSale = 0, lBoth = 0;
            // These totals count the whole customers table and ignore every screen filter; only
            // txtDataCntActive reflects the current query.
            DataTable dt = GVar.Db.GetDataTable("SELECT biztype, COUNT(*) AS cnt FROM customers WHERE code > 0 GROUP BY biztype");
            foreach (DataRow dr in dt.Rows)
            {
                long lCnt = Convert.ToInt64(dr["cnt"]);
                switch (GMod.ConvertToInt(dr["biztype"]))
                {
                    case (int)BizMode.BUY: lBuy = lCnt; break;
                    case (int)BizMode.SALE: lSale = lCnt; break;
                    case (int)BizMode.BOTH: lBoth = lCnt; break;
                }
            }

            // The total is the sum of the three groups. For example, 1200 + 3400 + 50 is shown as
            // 4,650.
            txtDataCntAll.Text = (lBuy + lSale + lBoth).ToString("#,##0");
            txtBuyDataCntAll.Text = lBuy.ToString("#,##0");
            txtSaleDataCntAll.Text = lSale.ToString("#,##0");
            txtBothDataCntAll.Text = lBoth.ToString("#,##0");
            // m_dtTable must already be loaded, so this is only called after a query or on a
            // loaded table.
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }

        /// <summary>
        /// 한 거래처를 다시 읽어 목록에 넣거나(신규) 고친다(수정).
        /// </summary>
        private void RefreshSheetRow(string _code, SaveMode _saveMode)
        {
            // The row is reread through GetSelectSql, so its columns match the grid table and it
            // can be imported or overwritten directly.
            DataRow newRow = GVar.Db.GetDataRow(string.Format("{0} WHERE a.code = {1}", GetSelectSql(), GMod.ConvertToInt(_code)));
            // If the code no longer exists or no query has run yet, the grid is left as it is.
            if (newRow == null || m_dtTable == null) return;

            if (_saveMode == SaveMode.ADDNEW)
            {
                // The imported row is appended at the end of the table, so the last list index
                // selects it.
                m_dtTable.ImportRow(newRow);
                dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                RefreshDataCount();
            }
            else
            {
                GVar.Db.DataRowOverwrite(newRow, m_dtTable);
            }
        }

        /// <summary>
        /// Used by the save window as CallerHandler. It always treats the code as a new row,
        /// whatever _saveMode is passed.
        /// </summary>
        private void SaveWindowHandler(string _code, SaveMode _saveMode, BizMode _bizMode)
        {
            RefreshSheetRow(_code, SaveMode.ADDNEW);
        }

        private void DataAdd()
        {
            // Adding needs INPUT authority for this screen's type name.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT)) return;

            var saveWindow = new CustomersSaveWindow(SaveMode.ADDNEW)
            {
                Owner = Owner,
                BizType = m_bizMode,
                AddNewDefaultText = txtFind.Text,
                IsShowContinue = true,
                CallerHandler = SaveWindowHandler
            };
            // When an office filter is active, the new customer starts with that office.
            if (cmbOffice.SelectedIndex > 0)
                saveWindow.Ocode = GMod.ConvertToInt(cmbOffice.SelectedValue);

            if (saveWindow.ShowDialog() != true) return;

            // The new row is read back only when the dialog returns true.
            RefreshSheetRow(saveWindow.Code, SaveMode.ADDNEW);
        }

        private void DataEdit()
        {
            int rowHandle = dataGrid1.View.FocusedRowHandle;
            // A negative handle means no data row has focus.
            if (rowHandle < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            string code = (dataGrid1.GetRow(rowHandle) as DataRowView).Row["code"].ToString();
            var editWindow = new CustomersSaveWindow(SaveMode.EDIT) { Owner = Owner, Code = code, BizType = m_bizMode };
            if (editWindow.ShowDialog() != true) return;

            RefreshSheetRow(code, SaveMode.EDIT);
        }

        /// <summary>
        /// 선택한 거래처를 지운다 (거래처 테이블이 사용중인지 검사한다). 지운 것은 목록에서 뺀다.
        /// </summary>
        private void DataDelete()
        {
            // Only No cancels; any other result goes ahead with deletion.
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str04497) == MessageBoxResult.No) return;

            // Codes are copied first because each deletion removes a row from the table the
            // selection is bound to.
            var codes = new System.Collections.Generic.List<string>();
            foreach (DataRowView rowview in dataGrid1.SelectedItems)
                codes.Add(rowview.Row["code"].ToString());

            ProgressDialog prgDlg = new ProgressDialog();
            prgDlg.Show(Owner, Properties.Resources.Str04500, codes.Count);

            int iDeleted = 0;
            foreach (string code in codes)
            {
                // The loop stops at the first failed delete. Rows already deleted stay removed and
                // are still counted.
                if (m_dbObject.DeleteRow(code) == false) break;

                GVar.Db.DataRowDelete(m_dtTable, code);
                iDeleted++;
                prgDlg.Increase();
            }
            prgDlg.Close();

            // Counts are refreshed only when at least one row was deleted.
            if (iDeleted > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, Owner);
                RefreshDataCount();
            }
        }

        private void DataPrint()
        {
            // Printing needs the print authority; without it an information message is shown
            // instead.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent dgpContent = new MjDataGridPrintContent();
            dgpContent.Header.Title = this.Title;
            dgpContent.Header.LeftText = Properties.Resources.Str00404 + " " + GVar.LoginUser.OfficeName;
            // The printed grid is laid out in landscape.
            dgpContent.IsLandscape = true;

            dataGrid1.PrintDialog(dgpContent, false, null, true);
        }

        /// <summary>
        /// 거래처 기초 포인트 업무창
        /// </summary>
        private void btnBasePoint_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Application.Current.MainWindow).MdiChildShow(new CustomersBeginPointManageUC());
        }

        /// <summary>
        /// 거래처 검색 설정 (검색시 공백무시 등: 다음 조회부터)
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The window is modal and receives m_cfgForm; DataQuery reads its space-ignore setting
            // on the next query.
            new CustomersFindOptionWindow(m_cfgForm) { Owner = Owner }.ShowDialog();
        }
    }
}
