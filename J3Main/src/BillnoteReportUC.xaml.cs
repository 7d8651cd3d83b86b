/*
 * Lists bill notes for one business mode (BUY, SALE or BOTH) and lets the user filter, print,
 * export and edit them. The constructor fixes the mode, the per-mode config keys, the panel colour
 * and the authority key. MdiChildCommon_Loaded fills the combo boxes and grid through
 * InitControls. MdiChildCommon_ContentRendered checks authority, counts all table rows and fires
 * btnQuery, which builds SQL from GetSqlSelect plus filter, date and order clauses and binds the
 * resulting DataTable to dataGrid1. Selection handlers save choices to m_cfgForm and re-query,
 * while DataEdit opens BillnoteSaveWindow and patches the single edited row through
 * RefreshSheetRow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DevExpress.Data;
using DevExpress.Xpf.Editors.Settings;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjWpfControls;
using MjWpfForms;
using Oracle.ManagedDataAccess.Client;

namespace J3Main
{
    [DesignTimeVisible(false)]

    public partial class BillnoteReportUC : MdiChildCommon
    {
        /// <summary>
        /// Option set built on FindWindowParamsBase; the constructor passes the find text and an
        /// empty second argument to the base, then sets defaults: hidden data off, adding allowed,
        /// both modes, office 0, amount "0", customer code 0 and empty name and index strings.
        /// </summary>
        public class Params : FindWindowParamsBase
        {
            public bool IsShowHiddenData { get; set; }
            public BizMode BizMode { get; set; }
            public int Ocode { get; set; }

            public string M_Amount { get; set; }
            public int M_Ccode { get; set; }
            public string M_Ccode_name { get; set; }
            public string M_Nidx { get; set; }

            public Params(string _findText = "")
                : base(_findText, "")
            {
                IsShowHiddenData = false;
                IsAllowAddNew = true;
                BizMode = BizMode.BOTH;
                Ocode = 0;
                M_Amount = "0";
                M_Ccode = 0;
                M_Ccode_name = "";
                M_Nidx = "";
            }
        }

        private Params m_parms;

        private FindWindowHelper m_helper;

        /// <summary>
        /// Supplies TableName for the unfiltered row count and KeyField for GetRowKey, and is also
        /// handed to FindWindowHelper.
        /// </summary>
        private BillnoteTable m_dbObject;
        /// <summary>
        /// Current query result bound to dataGrid1; disposed and replaced on every query and
        /// updated in place by RefreshSheetRow.
        /// </summary>
        private DataTable m_dtTable;

        /// <summary>
        /// Form config keyed by class name plus mode, so BUY and SALE views keep separate saved
        /// filters; the grid config is keyed by this config's ID.
        /// </summary>
        MjLib.IConfigManager m_cfgForm;
        MjLib.IConfigManager m_cfgGrid;

        /// <summary>
        /// Authority key checked in ContentRendered; it is only assigned in the BUY and SALE cases,
        /// so with BizMode.BOTH it stays null.
        /// </summary>
        string m_Title_Name;

        BizMode m_bizMode;
        /// <summary>
        /// -1 until ContentRendered reads the whole-table row count; incremented when a refreshed
        /// row is added and shown by RefreshDataCount.
        /// </summary>
        int m_countAll = -1;

        /// <summary>
        /// Find-setup popup created once per view; its selected columns produce the find clause,
        /// and it must be closed when this view closes.
        /// </summary>
        FindSetupWindow m_FindSetupWindow;

        public BillnoteReportUC(BizMode _bizMode = BizMode.BOTH)
        {
            InitializeComponent();

            m_bizMode = _bizMode;
            m_dbObject = new BillnoteTable(GVar.Db);
            // Example: in SALE mode the config key is "BillnoteReportUCSALE".
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + _bizMode.ToString());
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
		

            // 찾기 팝업창
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
            m_helper = new FindWindowHelper(Application.Current.MainWindow, dataGrid1, Properties.Resources.Str00247,
                m_dbObject, m_FindSetupWindow, m_cfgForm);

            m_parms = new Params();

            // Only BUY and SALE set background, title, Name and the authority key; the toolbar
            // tlb1 is shown only for SALE.
            switch (m_bizMode)
            {
                case BizMode.BUY:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
                    Title = Properties.Resources.Str05642;
                    Name = BizMode.BUY.ToString();
                    m_Title_Name = this.GetType().Name + "_BUY";
                    tlb1.Visibility = Visibility.Collapsed;
                    break;
                case BizMode.SALE:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
                    Title = Properties.Resources.Str05643;
                    Name = BizMode.SALE.ToString();
                    m_Title_Name = this.GetType().Name + "_SALE";
                    tlb1.Visibility = Visibility.Visible;
                    break;
            }
        }

        //---------------------------------------------------------------------
        //컨트롤 코드 시작
        //---------------------------------------------------------------------

        //---------------------------------------------------------------------
        //폼 Load ContentRendered Closing 있는 코드
        //---------------------------------------------------------------------
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // A false result from InitControls means LoadedCommon failed, and the view is closed.
            if (!InitControls())
            {
                Close();
            }

            dtpDate.Focus();
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            //메뉴권한체크  ========================================================
            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }

            // Count of the whole table with no filters, later displayed as the total next to the
            // filtered row count.
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName);

            // Raises Click directly so the first query runs with the filter settings restored in
            // InitControls.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The popup is its own window and must be closed explicitly; afterwards the form
            // config and the grid layout are saved.
            m_FindSetupWindow.Close();

            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();	
        }

        //---------------------------------------------------------------------
        //툴바 버튼 있는 코드
        //---------------------------------------------------------------------
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F3 edits whatever modifiers are held; F5, F7, F8 and Escape act only with no
            // modifier, otherwise they return with the key left unhandled.
            switch (e.Key)
            {
                case Key.F3:
                    ControlsUtil.PerformClick(btnEdit);
                    e.Handled = true;
                    return;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;
                    ControlsUtil.PerformClick(btnPrint);
                    e.Handled = true;
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;
                    ControlsUtil.PerformClick(btnExcel);
                    e.Handled = true;
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;
                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
            }

        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing requires the "(GV)PrintYn" permission; otherwise an information message is
            // shown and nothing prints.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent prtContent = new MjDataGridPrintContent();
            prtContent.Header.Title = Title;
            // The centre header text depends on the mode; in BOTH mode neither branch sets it.
            if (m_bizMode == BizMode.BUY)
                prtContent.Header.CenterText = Properties.Resources.Str05638;
            else if (m_bizMode == BizMode.SALE)
                prtContent.Header.CenterText = Properties.Resources.Str05641;
            prtContent.Header.LeftText = GVar.LoginUser.OfficeName;
           
            prtContent.IsLandscape = true;
            dataGrid1.PrintDialog(prtContent);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Every condition is appended with a leading 4-character " AND" or " and", and the
            // first one is stripped before adding WHERE.
            string strSql = GetSqlSelect();
            string where = string.Empty;

            // Index 0 of these combos is the top "all" item added by FillComboBoxUtil with
            // TopItemType.ALL, so a filter is added only for index above 0.
            if (cmbOffice.SelectedIndex > 0)
            {
                where += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
            }
            if (cmbBilltype.SelectedIndex > 0)
            {
                where += string.Format(" AND a.billtype = {0}", cmbBilltype.SelectedValue);
            }
            if (cmbBillstat.SelectedIndex > 0)
            {
                where += string.Format(" AND a.billstat = {0}", cmbBillstat.SelectedValue);
            }

            // The find text applies only when the setup window has at least one selected column;
            // its SQL is wrapped in parentheses so it joins the AND chain as one term.
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
                where += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";

            // 숨김데이터 표시 선택한 경우
            if(cmbHideData.SelectedIndex > 0)
            {
                where += string.Format(" AND a.hidden = {0}", cmbHideData.SelectedIndex - 1);
            }

            // BUY restricts billpart to 0 and SALE to 1; BOTH adds no condition, so both parts are
            // listed.
            switch (m_bizMode)
            {
                case BizMode.BUY:
                    where += string.Format(" AND a.billpart = {0}", 0);
                    break;
                case BizMode.SALE:
                    where += string.Format(" AND a.billpart = {0}", 1);
                    break;
            }

            // The picker texts go inside quoted literals, so quotes and backslashes are escaped
            // first.
            string dateFrom = EscapeSqlLiteral(dtpDate.Text1);
            string dateTo = EscapeSqlLiteral(dtpDate.Text2);

            // Index 0 adds no date condition, matching the hidden date picker; indices 1 to 4
            // select expiredate, dealdate, issuedate or outdate.
            if(cmbDatetype.SelectedIndex == 1 ) // 만기일
            {
                where += string.Format(" and a.expiredate between '{0}' and '{1}'", dateFrom, dateTo);
            }
            else if(cmbDatetype.SelectedIndex == 2) // 처리일
            {
                where += string.Format(" and a.dealdate between '{0}' and '{1}'", dateFrom, dateTo);
            }
            else if(cmbDatetype.SelectedIndex == 3) // 발행일
            {
                where += string.Format(" and a.issuedate between '{0}' and '{1}'", dateFrom, dateTo);
            }
            else if (cmbDatetype.SelectedIndex == 4) // 출고일
            {
                where += string.Format(" and a.outdate between '{0}' and '{1}'", dateFrom, dateTo);
            }

            // Example: where " AND a.ocode = 3 AND a.billpart = 1" becomes " WHERE a.ocode = 3 AND
            // a.billpart = 1".
            if (where != string.Empty)
                strSql += " WHERE" + where.Substring(4);

            // Indices mirror the date-type list: 0 sorts by code, 1 to 4 by the matching date and
            // then code; any other index adds no ORDER BY.
            if (cmbOrderBy.SelectedIndex == 0)
            {
                strSql += " ORDER BY a.code ";
            }
            else if (cmbOrderBy.SelectedIndex == 1)
            {
                strSql += " ORDER BY a.expiredate, a.code ";
            }
            else if (cmbOrderBy.SelectedIndex == 2)
            {
                strSql += " ORDER BY a.dealdate, a.code";
            }
            else if (cmbOrderBy.SelectedIndex == 3)
            {
                strSql += " ORDER BY a.issuedate, a.code";
            }
            else if (cmbOrderBy.SelectedIndex == 4)
            {
                strSql += " ORDER BY a.outdate, a.code";
            }

            // The row limit is applied by wrapping the finished SQL through the database helper,
            // after ORDER BY is in place.
            if (searchLimitBox.IsChecked)
                strSql = GVar.Db.MakeSqlLimit(strSql, searchLimitBox.GetIntValue());

            // The previous result is disposed before the grid is rebound to the new table.
            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(strSql);

            dataGrid1.ItemsSource = m_dtTable;

            // The "no rows" message appears only for an empty result when find text was entered.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);

            if (m_dtTable.Rows.Count > 0)
                dataGrid1.View.Focus();
        }

        /// <summary>
        /// Returns an empty string for null; otherwise each backslash is doubled and each single
        /// quote doubled, so "it's" becomes "it''s".
        /// </summary>
        private static string EscapeSqlLiteral(string _value)
        {
            if (_value == null)
                return string.Empty;
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // Edits the focused row; DataEdit handles the case of no row being focused.
            DataEdit(dataGrid1.View.FocusedRowHandle);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the combo had no previous selection, such as during the
            // initial fill, so no query runs; only later changes re-query.
            if (e.RemovedItems.Count == 0)
                return;

            ControlsUtil.PerformClick(btnQuery);
        }
        private void cmbBilltype_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // A non-null value is saved; with no value the saved setting is written back unchanged
            // (default "-1"), so the earlier choice is kept.
            if (cmbBilltype.SelectedValue != null)
                m_cfgForm.SetValue("cmbBilltype", cmbBilltype.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbBilltype", m_cfgForm.GetValue("cmbBilltype", "-1"));

            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbBillstat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            if (cmbBillstat.SelectedValue != null)
                m_cfgForm.SetValue("cmbBillstat", cmbBillstat.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbBillstat", m_cfgForm.GetValue("cmbBillstat", "-1"));

            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The hidden-data choice is not saved to config; the change only re-queries.
            if (e.RemovedItems.Count == 0)
                return;

            ControlsUtil.PerformClick(btnQuery);
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the find box runs the query and is marked handled.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup);
        }

        //---------------------------------------------------------------------
        //컨트롤 코드 끝
        //---------------------------------------------------------------------


        //---------------------------------------------------------------------
        //추가기능 코드 시작
        //---------------------------------------------------------------------
        bool InitControls()
        {
            // A false return makes MdiChildCommon_Loaded close the view.
            if (!LoadedCommon(m_cfgForm))
                return false;

            // With the offices-director addon the office list is fetched with argument 1 instead
            // of 0; either way the login user's office is preselected.
            if (GVar.ConfigDB.AddonOfficesDirector)
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            else
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);

            // Bill type and status restore their saved values, defaulting to "-1".
            FillComboBoxUtil.Fill(cmbBilltype, BillnoteTable.GetFillComboBoxData13(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbBilltype", "-1"));
            FillComboBoxUtil.Fill(cmbBillstat, BillnoteTable.GetFillComboBoxData14(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbBillstat", "-1"));

            // Keys 0 to 4 must stay in the order btnQuery checks by SelectedIndex: none, expire,
            // deal, issue, out date.
            List<KeyValuePair<int, string>> lstitem_Datetype = new List<KeyValuePair<int, string>>();
            lstitem_Datetype.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05536));
            lstitem_Datetype.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str02382));
            lstitem_Datetype.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str00422));
            lstitem_Datetype.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str02383));
            lstitem_Datetype.Add(new KeyValuePair<int, string>(4, Properties.Resources.Str01017));
            cmbDatetype.ItemsSource = lstitem_Datetype;
            // The saved index is restored and the date picker is hidden at index 0 because no date
            // condition applies then.
            cmbDatetype.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbDatetype", "0").ToString());
            if (cmbDatetype.SelectedIndex == 0)
                dtpDate.Visibility = Visibility.Hidden;
            else
                dtpDate.Visibility = Visibility.Visible;

            // Same order as the date-type list, with code sorting at index 0 in place of "no
            // date".
            List<KeyValuePair<int, string>> lstitem_OrderBy = new List<KeyValuePair<int, string>>();
            lstitem_OrderBy.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str02387));
            lstitem_OrderBy.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str02382));
            lstitem_OrderBy.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str00422));
            lstitem_OrderBy.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str02383));
            lstitem_OrderBy.Add(new KeyValuePair<int, string>(4, Properties.Resources.Str01017));
            cmbOrderBy.ItemsSource = lstitem_OrderBy;
            cmbOrderBy.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbOrderBy", "0"));
       
            // 찾기 팝업창

            m_FindSetupWindow.AddA("a.code", Properties.Resources.Str02387, FindSetupWindow.OperatorType.LIKE);
            // The code column is matched as text and amount as a number, both with LIKE; recent
            // settings are loaded after the columns are added so the saved selection can refer to
            // them.
            m_FindSetupWindow.AddN("a.amount", Properties.Resources.Str02386, FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this.Owner;
		
            // The search-limit box restores its checked state and value from the form config.
            searchLimitBox.Setting(m_cfgForm);

            InitSpread();

            return true;
        }

        private void InitSpread()
        {
            // 그리드 스타일 지정
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            // The creator and updater columns each get an employee item list from the database.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // Both amount columns use the configured price decimal places; only actual_amount gets
            // a grid total.
            dataGrid1.SetColumnTypeNumber("amount", GVar.ConfigDB.OptPriceDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("actual_amount", GVar.ConfigDB.OptPriceDecNum, false, false, true);

            dataGrid1.AddTotalSummary("actual_amount", GVar.ConfigDB.OptPriceDecNum, SummaryItemType.Sum);
        }

        /// <summary>
        /// Returns SELECT, FROM and joins without WHERE or ORDER BY; btnQuery and RefreshSheetRow
        /// both use it, so refreshed rows have the same columns in the same order as m_dtTable.
        /// </summary>
        string GetSqlSelect()
        {
            string strSql = " SELECT ";
            strSql += " a.code, a.ocode, a.billpart, ";
            strSql += " a.billtype, b.name AS billtype_name, ";
            strSql += " a.bankcode, c.bankalias AS bankname,";
            strSql += " a.publisher, a.issuedate, a.expiredate, ";
            strSql += " a.backsign, a.ccode, ";
            strSql += " d.comp_name AS deal_name,";
            strSql += " a.dealdate, a.hidden, a.remarks, ";
            strSql += " a.billstat, e.name AS billstat_name, ";
            strSql += " a.ccode2, f.comp_name AS back_name, ";
            strSql += " a.outamount, ";
            // For status 2 the out date is the deal date of the linked receive or payment row g;
            // otherwise it is the note's own outdate.
            strSql += " (CASE WHEN a.billstat = 2 THEN g.dealdate ELSE a.outdate END) AS outdate,";
            // For statuses 1, 3 and 4 the note's outbigo is kept; otherwise the name of g's
            // customer h is preferred when it differs from outbigo.
            strSql += " (CASE WHEN  a.billstat IN (1,3,4) THEN a.outbigo ELSE";
            strSql += " (CASE WHEN a.outbigo = IFNULL(h.comp_name,'') THEN a.outbigo ELSE h.comp_name END) END) AS outbigo,";
            // The note amount is used unless g.total is nonzero and different; amount 1,000,000
            // with g.total 950,000 gives 950,000, and with no g row IFNULL gives 0, so 1,000,000.
            strSql += " (CASE WHEN a.amount = IFNULL(g.total, 0) THEN a.amount ";
            strSql += " WHEN IFNULL(g.total, 0) = 0 THEN a.amount ELSE g.total END) AS actual_amount,";
            strSql += " a.amount, ";
            strSql += " a.data_created, ";
            strSql += " a.data_creator, ";
            strSql += " a.data_updated, ";
            strSql += " a.data_updater  ";
            strSql += " FROM";
            strSql += " billnote AS a";
            // With the addon, only notes of offices linked as sub-offices of the login office are
            // returned.
            if (GVar.ConfigDB.AddonOfficesDirector)
                strSql += " INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";

            // Bill types come from dictionary category 13 and states from category 14; these and
            // the bank and customer joins are inner, so notes lacking any match are left out.
            strSql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") +
                " AS b ON (a.billtype = b.code AND b.cate_code = 13" + GMod.GetTransWhr("b")+ ")";   //유가증권종류

            strSql += " INNER JOIN bank AS c ON a.bankcode = c.code";  //은행
            strSql += " INNER JOIN customers AS d ON a.ccode = d.code"; // 거래처

            strSql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") +
                " AS e ON (a.billstat = e.code AND e.cate_code = 14" + GMod.GetTransWhr("e") + ")"; //유가증권진행상태

            // Left joins keep notes that have no counterparty or no linked receive or payment row.
            strSql += " LEFT JOIN customers AS f ON a.ccode2 = f.code";//  상대처

            // BUY links to receive and every other mode to payment, matching rows with dealtype 3
            // whose subcode is the note code.
            strSql += string.Format(" LEFT JOIN {0} AS g ON (g.dealtype = 3 AND g.subcode = a.code )",
                (m_bizMode == BizMode.BUY) ? "receive" : "payment");    //받을어음이서 구한 실만기일이 일치하지 않는 경우 수금테이블의 거래처
            strSql += " LEFT JOIN customers AS h ON g.ccode = h.code ";

            return strSql;
        }

        /// <summary>
        /// Re-reads one note by code with the same projection; if it no longer exists the grid is
        /// left unchanged. ADDNEW appends and selects it and raises both counts, while EDIT copies
        /// only changed values into matching rows by column index.
        /// </summary>
        void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            string strSql = GetSqlSelect() + string.Format(" WHERE a.code = '{0}'", _code.Replace("'", "''"));
            DataRow dr = GVar.Db.GetDataRow(strSql);
            if (dr == null)
                return;
            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    m_dtTable.ImportRow(dr);
                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    m_countAll++;
                    RefreshDataCount();
                    break;
                case SaveMode.EDIT:
                    // The code is quote-escaped for the DataTable.Select filter as it was for the
                    // SQL.
                    DataRow[] drs = m_dtTable.Select(string.Format("code = '{0}'", _code.Replace("'", "''")));
                    for (int i = 0; i < drs.Length; i++)
                    {
                        for (int ii = 0; ii < m_dtTable.Columns.Count; ii++)
                        {
                            //값이 다를 경우에만 대입
                            if (!drs[i][ii].Equals(dr[ii]))
                                drs[i][ii] = dr[ii];
                        }
                    }
                    break;
            }
        }

        void RefreshDataCount()
        {
            // Counts are shown with thousands separators, so 12345 displays as "12,345".
            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }

        string GetRowKey(int _rowHandle)
        {
            // A negative handle means no row is focused, giving null; otherwise the key field
            // value is returned as text.
            if (_rowHandle < 0)
                return null;
            DataRowView drv = dataGrid1.GetRow(_rowHandle) as DataRowView;
            return drv.Row[m_dbObject.KeyField].ToString();
        }
        //---------------------------------------------------------------------
        //추가기능 코드 끝
        //---------------------------------------------------------------------
        private void cmbDatetype_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // The index is saved and the date picker hidden at 0, the same rule InitControls
            // applies on load.
            m_cfgForm.SetValue("cmbDatetype", cmbDatetype.SelectedIndex.ToString());
            if (cmbDatetype.SelectedIndex == 0)
                dtpDate.Visibility = Visibility.Hidden;
            else
                dtpDate.Visibility = Visibility.Visible;

            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbOrderBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // The sort index is saved so it is restored on the next load.
            m_cfgForm.SetValue("cmbOrderBy", cmbOrderBy.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        private void btnExpireRecv_Click(object sender, RoutedEventArgs e)
        {
            // Each click opens a new instance of the related view in the main window.
            BillnoteDueManageUC uc = new BillnoteDueManageUC();
            ((MainWindow)Application.Current.MainWindow).MdiChildShow(uc);
        }

        private void btnDcRecv_Click(object sender, RoutedEventArgs e)
        {
            BillnoteDcManageUC uc = new BillnoteDcManageUC();
            ((MainWindow)Application.Current.MainWindow).MdiChildShow(uc);
        }

        private void btnbudo_Click(object sender, RoutedEventArgs e)
        {
            BillnoteBudoManageUC uc = new BillnoteBudoManageUC();
            ((MainWindow)Application.Current.MainWindow).MdiChildShow(uc);
        }

        private bool DataEdit(int _rowHandle)
        {
            // With no row at the handle drv is null, so code stays null and a selection message is
            // shown.
            DataRowView drv = dataGrid1.GetRow(_rowHandle) as DataRowView;
            string code = drv == null ? null : drv["code"].ToString();
            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return false;
            }

            // Opens the save window modally in EDIT mode for the general-bill input mode, passing
            // this view's business mode.
            BillnoteSaveWindow f_save = new BillnoteSaveWindow(SaveMode.EDIT);
            f_save.Owner = Application.Current.MainWindow;
            f_save.Code = code;
            f_save.m_BizMode = m_bizMode;
            f_save.m_InputMode = BillMode.GeneralBill;
            

            bool? ret = f_save.ShowDialog();
            // A null or false dialog result counts as cancelled and nothing is refreshed.
            if (ret == null || ret == false)
                return false;

            // Only the edited row is re-read and merged, so the rest of the grid and the current
            // selection stay as they were.
            RefreshSheetRow(code, SaveMode.EDIT);
            return true;
        }
    }
}
