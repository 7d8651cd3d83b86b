/*
 * Shows the edit and delete audit logs of six kinds of slips (sales, purchases, receipts,
 * payments, accounting book entries and stock moves) in six tabs, each with its own grid and log
 * table. The tab index 0 to 5 is the key shared by the print, export, query, delete and
 * filter-visibility switches, so the tab order, the grids and the table names must stay aligned. A
 * query builds one WHERE clause from the date range and the filters, then passes it to the
 * Refresh_Sheet method for the current tab. That method loads rows ordered by logno and part into
 * m_dtTable, flags the changed cells through SetCellColor and CompareLogno, and binds the table.
 * On load, log rows older than two years are purged at most once per day per PC. Double-clicking a
 * row opens the source slip in its own editing window.
 */
namespace J3Main {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using DevExpress.Xpf.Grid; 
    using J3Main.DbObject;
    using J3Main.Modules; 
    using MjLib; 
    using MjWpfControls; 
    using MjWpfForms;
  /// <summary>
  /// 전표로그창
  /// </summary>
  [System.ComponentModel.DesignTimeVisible(false)]
  public partial class EditedLogManageUC : MdiChildCommon {
    /// <summary>
    /// Result of the most recent query, shared by the Refresh_Sheet methods, AddColorColumns and
    /// SetCellColor; the flag columns and flag values are written into this table before or after
    /// it is bound to the grid.
    /// </summary>
    DataTable m_dtTable = null;
    IConfigManager m_cfgForm;
    IConfigManager m_cfgGrid;
    /// <summary>
    /// One-element array whose index 0 says whether slip_data_created is selected and shown;
    /// InitSpread fills it from the form config and btnOption_Click replaces the whole array with
    /// the option window's result.
    /// </summary>
    private bool[] isChecked = new bool[1];
    /// <summary>
    /// Search conditions for the sales/purchase customer picker; InitControls and
    /// cmbOffice_SelectionChanged keep its Ocode equal to the office combo.
    /// </summary>
    CustomersFindWindow.Params m_CustParams = new CustomersFindWindow.Params("");
    /// <summary>
    /// Search conditions for the accounting customer picker, kept in step with the office combo the
    /// same way as m_CustParams.
    /// </summary>
    AcntCustomersFindWindow.Params m_AcntCustParams = new AcntCustomersFindWindow.Params("");

    /// <summary>
    /// Loads the per-user form config keyed by this class name, then the grid config keyed by that
    /// form config's ID; both must exist before Loaded, because InitControls, InitSpread and
    /// Closing read them.
    /// </summary>
    public EditedLogManageUC() {
      InitializeComponent();

      m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
      m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
    }

    /// <summary>
    /// Runs control setup, the daily purge of old logs, the license check for the accounting tab,
    /// and the filter layout for the initially selected tab.
    /// </summary>
    private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e) {
      if (InitControls() == false) {
        this.Close();
      } if (GVar.ConfigPC.GetValue("전표로그창_확인일자", "") != DateTime.Now.ToString("yyyy-MM-dd")) {
        // The stored PC setting holds the last purge day as yyyy-MM-dd text; when it differs from
        // today's text, the purge runs and today's text is stored, so reopening the window on the
        // same day skips the purge.
        DeleteOldLog();
        GVar.ConfigPC.SetValue("전표로그창_확인일자", DateTime.Now.ToString("yyyy-MM-dd"));
      }

      // Without the accounting license the accounting tab is collapsed, although its grid and
      // table mapping stay in place.
      if (!GVar.License.IsAcntLicensed)
        tabAccount.Visibility = Visibility.Collapsed;

      // Sets which filter panels are visible for the tab selected at load, before any query has
      // run.
      TabControlChange();
    }
    /// <summary>
    /// Running total of rows removed by DeleteOldLog, kept for the lifetime of this window.
    /// </summary>
    int m_DelCnt = 0;
    /// <summary>
    /// Removes log rows whose creation date is two or more years old from all six log tables, in
    /// the same order as the tabs.
    /// </summary>
    private void DeleteOldLog() {
      string sql = string.Empty;
      string where = string.Empty;

      where = " DATE_FORMAT(data_created, '%Y-%m-%d') <= DATE_FORMAT(DATE_ADD(NOW(), INTERVAL -2 YEAR), '%Y-%m-%d')";

      // The condition compares only the date part of data_created with the date two years before
      // now, so rows created on that boundary calendar day are removed as well.
      string[] tables = new string[] { "sale_log", "buy_log", "receive_log", "payment_log", "accountbook_log", "stock_move_log" };
      for (int i = 0; i < tables.Length; i++) {
        // The row count is checked first, so a DELETE is sent only to tables that actually hold
        // old rows.
        if (GVar.Db.GetRowCount(tables[i], where, false) > 0) {
          sql = " DELETE FROM " + tables[i] + " WHERE " + where;
          // ExecuteNonQuery's affected-row count is added to m_DelCnt.
          int cnt = GVar.Db.ExecuteNonQuery(sql);
          m_DelCnt += cnt;
        }
      }
    }

    /// <summary>
    /// Saves the form config through ClosingCommon and then the layout of all six grids, including
    /// those on tabs that were never opened.
    /// </summary>
    private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e) {
      ClosingCommon(m_cfgForm);

      dataGrid1.MjSaveLayout();
      dataGrid2.MjSaveLayout();
      dataGrid3.MjSaveLayout();
      dataGrid4.MjSaveLayout();
      dataGrid5.MjSaveLayout();
      dataGrid6.MjSaveLayout();
    }

    /// <summary>
    /// Maps F4 to delete, F5 to query, F7 to print and F8 to Excel, only when no modifier key is
    /// held; F6 is matched but does nothing. PerformClick goes through the button handlers, so
    /// their permission checks still apply.
    /// </summary>
    private void MdiChildCommon_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
      switch (e.Key) {
        case System.Windows.Input.Key.F4:
          if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
            this.btnDel.PerformClick();
          break;
        case System.Windows.Input.Key.F5:
          if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
            this.btnQuery.PerformClick();
          break;
        case System.Windows.Input.Key.F6:
          break;
        case System.Windows.Input.Key.F7:
          if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
            this.btnPrint.PerformClick();
          break;
        case System.Windows.Input.Key.F8:
          if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
            this.btnExcel.PerformClick();
          break;
      }
    }

    /// <summary>
    /// Prints the grid of the current tab after checking the print permission; without it, an
    /// information message is shown and nothing is printed.
    /// </summary>
    private void btnPrint_Click(object sender, RoutedEventArgs e) {
      if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true) == false) {
        MsgBox.ShowInformation(Properties.Resources.Str11068, "");
        return;
      }

      MjWpfControls.MjDataGridPrintContent content = new MjWpfControls.MjDataGridPrintContent();
      content.Header.Title = this.Title;
      content.Header.LeftText = GVar.LoginUser.OfficeName;
      // The centre header shows the selected date-type label and the two picker dates in short
      // date format, so the printout records which range was queried.
      content.Header.CenterText = "( " + cmbDateType.Text + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ")";
      content.IsLandscape = true;
      // Tab index picks the grid with the same mapping as the query switch; an index outside 0 to
      // 5 prints nothing.
      switch (myTabCtrl.SelectedIndex) {
      case 0:
        dataGrid1.PrintDialog(content);
        break;
      case 1:
        dataGrid2.PrintDialog(content);
        break;
      case 2:
        dataGrid3.PrintDialog(content);
        break;
      case 3:
        dataGrid4.PrintDialog(content);
        break;
      case 4:
        dataGrid5.PrintDialog(content);
        break;
      case 5:
        dataGrid6.PrintDialog(content);
        break;
      default:
        break;
      }
    }

    /// <summary>
    /// Exports the grid of the current tab to Excel through GMod, using the same index-to-grid
    /// mapping as printing.
    /// </summary>
    private void btnExcel_Click(object sender, RoutedEventArgs e) {
      switch (myTabCtrl.SelectedIndex) {
        case 0:
          GMod.ExportToExcel(dataGrid1);
          break;
        case 1:
          GMod.ExportToExcel(dataGrid2);
          break;
        case 2:
          GMod.ExportToExcel(dataGrid3);
          break;
        case 3:
          GMod.ExportToExcel(dataGrid4);
          break;
        case 4:
          GMod.ExportToExcel(dataGrid5);
          break;
        case 5:
          GMod.ExportToExcel(dataGrid6);
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Builds the shared WHERE clause from the filters and refreshes the grid of the current tab;
    /// the wait cursor is shown while the query runs.
    /// </summary>
    private void btnQuery_Click(object sender, RoutedEventArgs e) {
      // Updating the filter panels first keeps the visible editors in line with the conditions
      // added below for this tab.
      TabControlChange();
      string where = string.Empty;

      this.Cursor = System.Windows.Input.Cursors.Wait;

      // Date type index 0 filters on the slip's deal date; any other index filters on the date
      // part of data_created, which is when the log row was written. The dates from the picker are
      // formatted as yyyy-MM-dd text.
      if (cmbDateType.SelectedIndex == 0) {
        where = String.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
      } else {
        where = String.Format(" WHERE DATE_FORMAT(s.data_created, '%Y-%m-%d') BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
      }


      // Tab 5 (stock move) filters on its out/in office and storehouse combos instead of the
      // customer and office filters. Tab 4 matches the accounting customer code as escaped quoted
      // text, while the other tabs match the customer code converted to an integer.
      if (myTabCtrl.SelectedIndex != 5) {
        if (myTabCtrl.SelectedIndex == 4) {
          if (fbAcntCustomer.Code != String.Empty)
            where += " AND s.ac_ccode = '" + EscapeSqlText(fbAcntCustomer.Code) + "'";
        } else {
          if (fbCustomersBuy.Code != String.Empty)
            where += " AND s.ccode = " + GMod.ConvertToInt(fbCustomersBuy.Code);
        }

        // Index 0 of each of these combos is the "all" top item added by FillComboBoxUtil, so a
        // condition is added only for a real selection.
        if (cmbOffice.SelectedIndex > 0)
          where += " AND s.ocode = " + GMod.ConvertToInt(cmbOffice.SelectedValue);
      } else {
        if (cmbOffice_out.SelectedIndex > 0)
          where += " AND s.ocode_o = " + GMod.ConvertToInt(cmbOffice_out.SelectedValue);

        if (cmbOffice_in.SelectedIndex > 0)
          where += " AND s.ocode_i = " + GMod.ConvertToInt(cmbOffice_in.SelectedValue);

        if (cmbStoreHouses_out.SelectedIndex > 0)
          where += " AND s.scode_o = " + GMod.ConvertToInt(cmbStoreHouses_out.SelectedValue);

        if (cmbStoreHouses_in.SelectedIndex > 0)
          where += " AND s.scode_i = " + GMod.ConvertToInt(cmbStoreHouses_in.SelectedValue);
      }

      // The product filter is applied only on tabs 0, 1 and 5, whose log tables carry pcode;
      // TabControlChange disables the product picker on the other tabs. int.Parse throws on a code
      // that is not numeric.
      if (fbProduct.Code != String.Empty && int.Parse(fbProduct.Code) > 0) {
        if (myTabCtrl.SelectedIndex <= 1 || myTabCtrl.SelectedIndex == 5)
          where += " AND s.pcode = " + int.Parse(fbProduct.Code);
      }

      long idxNo;
      // The number box filters tabs 2, 3 and 5 on nidx and the others on midx; for example, typing
      // 1234 on the purchase tab appends " AND s.midx = 1234". Text that is not numeric is ignored
      // by TryParse, and no condition is added.
      if (!String.IsNullOrEmpty(txtMidx.Text) && long.TryParse(txtMidx.Text, out idxNo)) {
        if (myTabCtrl.SelectedIndex == 2 || myTabCtrl.SelectedIndex == 3 || myTabCtrl.SelectedIndex == 5)
          where += " AND s.nidx = " + idxNo;
        else
          where += " AND s.midx = " + idxNo;
      }

      // Each case clears the grid's source before refreshing it, so if the query fails the grid
      // stays empty rather than showing the previous result.
      switch (myTabCtrl.SelectedIndex) {
        case 0:
          if (dataGrid1.ItemsSource != null) dataGrid1.ItemsSource = null;
          Refresh_Sheet_BuySale(where, BizMode.SALE);
          dataGrid1.Focus();
          break;
        case 1:
          if (dataGrid2.ItemsSource != null) dataGrid2.ItemsSource = null;
          Refresh_Sheet_BuySale(where, BizMode.BUY);
          dataGrid2.Focus();
          break;
        case 2:
          if (dataGrid3.ItemsSource != null) dataGrid3.ItemsSource = null;
          Refresh_Sheet_PayRecv(where, BizMode.SALE);
          dataGrid3.Focus();
          break;
        case 3:
          if (dataGrid4.ItemsSource != null) dataGrid4.ItemsSource = null;
          Refresh_Sheet_PayRecv(where, BizMode.BUY);
          dataGrid4.Focus();
          break;
        case 4:
          if (dataGrid5.ItemsSource != null) dataGrid5.ItemsSource = null;
          Refresh_Sheet_Accountbook(where);
          dataGrid5.Focus();
          break;
        case 5:
          if (dataGrid6.ItemsSource != null) dataGrid6.ItemsSource = null;
          Refresh_Sheet_StockMove(where);
          dataGrid6.Focus();
          break;
        default:
          break;
      }

      dtpDate.Focus();

      this.Cursor = System.Windows.Input.Cursors.Arrow;
    }
    /// <summary>
    /// 매입매출 수정 삭제 내역 조회.
    /// </summary>
    /// <param name="sWHERE"></param>
    private void Refresh_Sheet_BuySale(string sWHERE, BizMode _bizmode) {
      // Loads the sales or purchase log rows matching sWHERE into m_dtTable, flags the changed
      // cells and binds the result to dataGrid1 (sales) or dataGrid2 (purchases).
      string sql = string.Empty;
      // BizMode.BUY reads buy_log; any other mode reads sale_log.
      string sTableName = (_bizmode == BizMode.BUY) ? "buy_log" : "sale_log";

      // part_text labels part 0 as before edit, 1 as after edit and 2 as deleted; any other value
      // gives an empty label.
      sql = " SELECT s.logno, s.part, IF(s.part = 0, '수정 전', IF(s.part = 1, '수정 후', IF(s.part = 2, '삭제', ''))) as part_text, s.midx, s.seq, sh.name as sname, s.dealdate, s.qty, s.price, s.sup_amt, s.vat, s.dc, s.tot_amt";
      sql += ", s.data_created as editdate, c.comp_alias, p.name as prod_name, e.name as data_creator, s.pc_mac, s.pc_ip, s.pc_name, s.app_ver, s.app_code";
      sql += " , p.code1, p.code2 ";
      sql += " , IF(s.autodelyn = 0, '', IF(s.autodelyn = 1, '자동삭제','')) AS autodelyn_text";
      // slip_data_created is selected only when the option is on; the matching grid column is
      // hidden otherwise, so the query and the grid stay consistent.
      if (isChecked[0])
        sql += " , IFNULL(slip_data_created, '') AS slip_data_created";

      sql += ", e2.name AS slip_data_creator";
      sql += ", s.remarks";
      // The norm stored in the log row wins; when it is empty, the product master's current norm
      // is shown instead.
      sql += ", IF(s.pnorm = '', p.norm, s.pnorm) AS norm";
      sql += ", p.pce_bcode1";
      sql += ", s.input_type";

      sql +=  " FROM " + sTableName + " AS s";

      // With the office-director addon, the join keeps only rows whose office is a sub-office of
      // the logged-in user's office.
      if (GVar.ConfigDB.AddonOfficesDirector)
        sql += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";

      // These inner joins drop log rows whose product, creator, storehouse or original slip
      // creator has no matching row. The customer join is a left join, so rows without a customer
      // still appear, with a null comp_alias.
      sql += " INNER JOIN product_m AS p ON (s.pcode = p.code)";
      sql += " INNER JOIN employees AS e ON (s.data_creator = e.code)";
      sql += " INNER JOIN storehouses AS sh ON (s.scode = sh.code)";
      sql += " INNER JOIN employees AS e2 ON (s.slip_data_creator = e2.code)";
      sql += " LEFT JOIN customers AS c ON (s.ccode = c.code)";
      sql += sWHERE;
      // Ordering by logno and then part places each before-edit row directly above its after-edit
      // row. SetCellColor and the CellMerge handlers depend on this when they compare adjacent
      // rows.
      sql += " ORDER BY s.logno, s.part";

      try {
        // A database error is reported through ExceptionCommon and the method returns before
        // binding, leaving the grid cleared by btnQuery_Click.
        m_dtTable = GVar.Db.GetDataTable(sql, true);
      } catch (Exception ex) {
        GMod.ExceptionCommon(ex);
        return;
      }

      if (m_dtTable.Rows.Count == 0) {
        FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
      } if (m_dtTable.Rows.Count > 0) {
        txtDataCnt.Text = m_dtTable.Rows.Count.ToString();
        if (_bizmode == BizMode.BUY) {
          // Coloring runs before the table is bound, so the _color columns added by
          // AddColorColumns already exist when the grid receives the table.
          SetCellColor(dataGrid2);
        } else {
          SetCellColor(dataGrid1);
        }
      }

      if (_bizmode == BizMode.BUY) {
        dataGrid2.ItemsSource = m_dtTable;
      } else {
        dataGrid1.ItemsSource = m_dtTable;
      }
      FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC);

    }
    /// <summary>
    /// 매출입금, 매입출금 로그 데이터 조회.
    /// </summary>
    /// <param name="sWHERE"></param>
    private void Refresh_Sheet_PayRecv(string sWHERE, BizMode _bizmode) {
      string sql = string.Empty;
      // Loads the receipt or payment log rows matching sWHERE; BizMode.BUY reads payment_log into
      // dataGrid4, and any other mode reads receive_log into dataGrid3.
      string sTableName = (_bizmode == BizMode.BUY) ? "payment_log" : "receive_log";

      sql = " SELECT s.logno, s.part, IF(s.part = 0, '수정 전', IF(s.part = 1, '수정 후', IF(s.part = 2, '삭제', ''))) as part_text, s.dealdate, s.amount, s.dc, s.total, s.fee";
      // nidx is the slip number these logs are filtered and merged on, in contrast to the midx/seq
      // pair used for sales and purchases.
      sql += ", s.data_created as editdate, c.code1, c.comp_alias, c.comp_name, e.name as data_creator, s.nidx, s.pc_mac, s.pc_ip, s.pc_name, s.app_ver, s.app_code, cd.name AS dealtype";
      sql += ", s.savepoint, s.usepoint, s.subcode, s.submemo, s.billnote_code, s.card_code, s.bankbook_code, s.expiredate, s.charge_code, s.remarks, s.dealidx, s.gcode, s.input_type";
      if (isChecked[0])
        sql += " , IFNULL(slip_data_created, '') AS slip_data_created";

      sql += ", e2.name AS slip_data_creator";
      sql += ", s.remarks";
      sql += " FROM " + sTableName + " AS s";

      if (GVar.ConfigDB.AddonOfficesDirector)
        sql += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";

      // The deal type name comes from code dictionary category 6 through GMod's translated table
      // and condition for alias cd; being an inner join, it drops rows whose dealtype has no
      // dictionary entry.
      sql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd ON (cd.cate_code = 6 AND cd.code = s.dealtype" + GMod.GetTransWhr("cd") + ")";
      sql += " INNER JOIN employees AS e ON (s.data_creator = e.code)";
      sql += " INNER JOIN employees AS e2 ON (s.slip_data_creator = e2.code)";
      sql += " LEFT JOIN customers AS c ON (s.ccode = c.code)";
      sql += sWHERE;
      // Same logno, part ordering as the other refreshers, which the adjacent-row comparisons rely
      // on.
      sql += " ORDER BY s.logno, s.part";

      try {
        m_dtTable = GVar.Db.GetDataTable(sql, true);
      } catch (Exception ex) {
        GMod.ExceptionCommon(ex);
        return;
      }

      // Shows the "no rows" message; the row count and the success message appear only when rows
      // were found.
      if (m_dtTable.Rows.Count == 0)
        FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);

      if (m_dtTable.Rows.Count > 0) {
        txtDataCnt.Text = m_dtTable.Rows.Count.ToString();
        FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC);

        if (_bizmode == BizMode.BUY) {
          this.SetCellColor(dataGrid4);
        } else {
          this.SetCellColor(dataGrid3);
        }
      }

      // Binding happens after SetCellColor, so the flag columns and values are already in the
      // table.
      if (_bizmode == BizMode.BUY) {
        dataGrid4.ItemsSource = m_dtTable;
      } else {
        dataGrid3.ItemsSource = m_dtTable;
      }

    }
    /// <summary>
    /// 회계전표 로그 데이터 조회.
    /// </summary>
    /// <param name="sWHERE"></param>
    private void Refresh_Sheet_Accountbook(string sWHERE) {
      // Loads the accounting book log rows matching sWHERE into m_dtTable and dataGrid5.
      string sTableName = "accountbook_log";

      StringBuilder sbSql = new StringBuilder();

      sbSql.Append("SELECT s.logno, s.part, IF(s.part = 0, '수정 전', IF(s.part = 1, '수정 후', IF(s.part = 2, '삭제', ''))) as part_text, s.midx, s.dealdate, s.ocode");
      sbSql.Append(", s.seq, s.account_code, s.ac_ccode, s.brief_no, s.brief_cont, s.dr_amt, s.cr_amt, s.charge_code, s.dept_code, s.data_created as editdate ");
      // The account name is read through the translation alias that AccountsTable supplies for
      // accounts alias b; that alias is joined by TransTblJoin below.
      sbSql.AppendFormat(", {0}.name AS account_name", AccountsTable.TransTblAlias("b"));
      sbSql.Append(", c.co_name");
      sbSql.Append(", e.name AS data_creator");
      sbSql.Append(", d2.name AS dept_name");

      if (isChecked[0])
        sbSql.Append(", IFNULL(slip_data_created, '') AS slip_data_created");

      sbSql.Append(", e2.name AS slip_data_creator");
      sbSql.Append(", s.remarks");
      sbSql.Append(", s.input_type");

      sbSql.AppendFormat(" FROM {0} AS s", sTableName);

      // With the office-director addon, only rows from sub-offices of the logged-in user's office
      // are kept, as in the other refreshers.
      if (GVar.ConfigDB.AddonOfficesDirector)
        sbSql.AppendFormat(" INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = {0})", GVar.LoginUser.OfficeCode);

      sbSql.Append(" INNER JOIN accounts b ON s.account_code=b.code");
      // The translation join for alias b is appended to sbSql.
      sbSql.Append(AccountsTable.TransTblJoin("accounts", "b"));
      sbSql.Append(" INNER JOIN employees e ON s.data_creator=e.code");
      // Department, creator and original slip creator are inner joins, so rows missing any of them
      // are left out. The accounting customer is a left join and may be null.
      sbSql.Append(" INNER JOIN depart d2 ON s.dept_code=d2.code");
      sbSql.Append(" INNER JOIN employees e2 ON s.slip_data_creator = e2.code");
      sbSql.Append(" LEFT JOIN account_cust c ON s.ac_ccode=c.code");
      sbSql.Append(sWHERE);
      sbSql.Append(" ORDER BY s.logno, s.part");

      try {
        // A failed query is reported and returns before dataGrid5 is bound.
        m_dtTable = GVar.Db.GetDataTable(sbSql.ToString(), true);
      } catch (Exception ex) {
        GMod.ExceptionCommon(ex);
        return;
      }

      if (m_dtTable.Rows.Count == 0) {
        FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
      }

      dataGrid5.ItemsSource = m_dtTable;
      if (m_dtTable.Rows.Count > 0) {
        txtDataCnt.Text = m_dtTable.Rows.Count.ToString();
        FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC);
        this.SetCellColor(dataGrid5);
      }
    }

    /// <summary>
    /// Deletes log rows of the current tab up to a date the user enters, then requeries when the
    /// deletion went ahead.
    /// </summary>
    private void btnDel_Click(object sender, RoutedEventArgs e) {
      // Allowed only with the Allalor addon or for an admin user; everyone else gets a warning and
      // nothing is deleted.
      if (!GVar.ConfigDB.AddonAllalor && !GVar.LoginUser.IsAdmin) {
        MsgBox.ShowExclamation(Properties.Resources.Str04502, "");
        return;
      }

      // 관리자만 또는 플러스에만 있는 매뉴에서만 수정삭제 입력일자 별 삭제 기능제공

      this.Cursor = System.Windows.Input.Cursors.Wait;
      // Placeholder grid that DataDeleteInputDate replaces, through ref, with the grid of the
      // current tab.
      MjWpfControls.MjDataGrid thisGrid = new MjDataGrid();

      bool ret = DataDeleteInputDate(ref thisGrid);

      this.Cursor = System.Windows.Input.Cursors.Arrow;

      // After a deletion that went ahead, focus moves to the current tab's grid and the query is
      // rerun so the removed rows disappear.
      if (ret == true) {
        thisGrid.View.Focus();
        btnQuery.PerformClick();
      }
    }
    /// <summary>
    /// 지정한 당일 이전 데이터 삭제.
    /// </summary>
    /// <param name="thisGrid"></param>
    private bool DataDeleteInputDate(ref MjDataGrid thisGrid) {
      // Asks for a cutoff date, confirms it, and deletes every row of the current tab's log table
      // created on or before that date. It returns false when the user cancels or enters an
      // unparsable date.
      bool ret = true;
      string sql = string.Empty;
      string sLogNo = string.Empty;
      // The input box is prefilled with today's date as yyyy-MM-dd text.
      string inputDate = MjWpfForms.InputBox.Show(this.Owner, Properties.Resources.Str04505 + "\n" + Properties.Resources.Str04504, DateTime.Now.ToString("yyyy-MM-dd"), Properties.Resources.Str04484);

      // A null or empty answer means the input box was cancelled or cleared, so nothing is
      // deleted.
      if (inputDate == null || inputDate == string.Empty) {
        return false;
      }

      DateTime checkDate = DateTime.Now;
      // Parsing follows the current culture; on failure the entered text is echoed in a message
      // and the method returns false.
      if (DateTime.TryParse(inputDate, out checkDate) == false) {
        MsgBox.ShowInformation(Properties.Resources.Str04503 + " " + inputDate, "");
        return false;
      }

      // The confirmation repeats the parsed date in yyyy-MM-dd form, so the user sees how the
      // input was read before anything is deleted.
      if (MsgBox.ShowYesNo(Properties.Resources.Str04483 + checkDate.ToString("yyyy-MM-dd") + Properties.Resources.Str04482, Properties.Resources.Str04475) == MessageBoxResult.No) {
        return false;
      }

      string sWhere = string.Empty;
      string sTable = string.Empty;
      // Same tab-to-grid mapping as elsewhere, paired here with the tab's log table name.
      switch (myTabCtrl.SelectedIndex) {
        case 0:
          thisGrid = dataGrid1;
          sTable = "sale_log";
          break;
        case 1:
          thisGrid = dataGrid2;
          sTable = "buy_log";
          break;
        case 2:
          thisGrid = dataGrid3;
          sTable = "receive_log";
          break;
        case 3:
          thisGrid = dataGrid4;
          sTable = "payment_log";
          break;
        case 4:
          thisGrid = dataGrid5;
          sTable = "accountbook_log";
          break;
        case 5:
          thisGrid = dataGrid6;
          sTable = "stock_move_log";
          break;
      }

      sql = " DELETE FROM " + sTable;
      // Compares only the date part of data_created, so the whole cutoff day is included; entering
      // today's date removes every row of that table written up to and including today.
      sql += string.Format(" WHERE DATE_FORMAT(data_created, '%Y-%m-%d') <= '{0:yyyy-MM-dd}'", checkDate);

      // When a specific office is chosen in cmbOffice, only that office's rows are deleted.
      if (cmbOffice.SelectedIndex > 0)
        sql += " AND ocode = " + GMod.ConvertToInt(cmbOffice.SelectedValue);


      int cnt = GVar.Db.ExecuteNonQuery(sql);

      // The deleted-row count is shown only when at least one row was removed.
      if (cnt > 0) {
        FloatMsg.Show(cnt.ToString() + Properties.Resources.Str04473, this);
        ret = true;
      }

      return ret;
    }
    /// <summary>
    /// 선택된 로그데이터 DB 삭제.
    /// </summary>
    /// <param name="thisGrid"></param>
    private bool DataDelete(MjWpfControls.MjDataGrid thisGrid, string sTableName) {
      bool ret = true;
      string sql = string.Empty;
      string sLogNo = string.Empty;
      string sPart = string.Empty;

      if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str04475) == MessageBoxResult.No) {
        return false;
      }

      double m_iMaxValue = double.Parse(thisGrid.SelectedItems.Count.ToString());

      ProgressDialog progress = new ProgressDialog();
      progress.Show(this.Owner, Properties.Resources.Str04474, m_iMaxValue);
      foreach (DataRowView row in thisGrid.SelectedItems) {
        sLogNo = row.Row["logno"].ToString();
        sPart = row.Row["part"].ToString();
        progress.Increase();


        sql = " DELETE FROM " + sTableName;
        sql += " WHERE logno = " + sLogNo + " AND part = " + sPart;

        if (GVar.Db.ExecuteNonQuery(sql) < 0) {
          this.Cursor = System.Windows.Input.Cursors.Arrow;
          progress.Close();
          ret = false;
          break;
        }
      }

      progress.Close();
      return ret;
    }

    private void btnClose_Click(object sender, RoutedEventArgs e) {
      this.Close();
    }

    /// <summary>
    /// Doubles backslashes and single quotes so the value can sit inside a single-quoted SQL
    /// literal; for example, O'Neil becomes O''Neil. Null returns an empty string.
    /// </summary>
    private static string EscapeSqlText(string value) {
      if (value == null)
        return string.Empty;
      return value.Replace("\\", "\\\\").Replace("'", "''");
    }

    /// <summary>
    /// The search box's query event reruns the query through the query button.
    /// </summary>
    private void searchManageBox_Query(object sender, EventArgs e) {
      btnQuery.PerformClick();
    }

    /// <summary>
    /// Fills the office, storehouse and date-type combos, sets up the grids and configures both
    /// customer pickers. It returns false when LoadedCommon fails, and the Loaded handler then
    /// closes the window.
    /// </summary>
    private bool InitControls() {
      if (LoadedCommon(m_cfgForm) == false)
        return false;
      // The office list source depends on the office-director addon; in both cases the "all" item
      // is on top and the logged-in user's office is preselected.
      if (GVar.ConfigDB.AddonOfficesDirector)
        FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
      else
        FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);

      // The in-office combo has no preselection, while the out-office combo starts on the user's
      // office.
      FillComboBoxUtil.Fill(cmbOffice_in, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, null);
      FillComboBoxUtil.Fill(cmbOffice_out, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
      // This must follow the fill of cmbOffice_in, because the in-storehouse list is built from
      // that combo's selected value; int.Parse throws if the selected value is not numeric.
      FillComboBoxUtil.Fill(cmbStoreHouses_in, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice_in.SelectedValue.ToString()), ""), FillComboBoxUtil.TopItemType.ALL, null);
      // The out-storehouse list starts with the user's own office's storehouses, matching the
      // out-office preselection.
      FillComboBoxUtil.Fill(cmbStoreHouses_out, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), FillComboBoxUtil.TopItemType.ALL, null);

      // Non-admins are locked to their own office for the main office filter and the stock-move
      // out-office.
      if (GVar.LoginUser.IsAdmin == false) {
        cmbOffice.IsEnabled = false;
        cmbOffice_out.IsEnabled = false;
      }

      // Index 0 of this list is the one btnQuery_Click treats as deal-date filtering, and index 1
      // selects the log creation date; the labels come from resources.
      List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
      list.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str01118));
      list.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str04472));

      cmbDateType.ItemsSource = list;
      cmbDateType.SelectedIndex = 0;

      // Grid setup runs after the combos are filled, and before the pickers below are configured.
      InitSpread();

      // 매입, 매출 거래처 조건.
      m_CustParams = new CustomersFindWindow.Params("");
      // Both pickers allow a single selection and are limited to the office selected in cmbOffice,
      // parsed as an integer.
      m_CustParams.IsAllowMultiSelect = false;
      m_CustParams.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
      fbCustomersBuy.Parms = m_CustParams;

      // 회계 거래처 조건.
      m_AcntCustParams = new AcntCustomersFindWindow.Params("");
      m_AcntCustParams.IsAllowMultiSelect = false;
      m_AcntCustParams.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
      fbAcntCustomer.Parms = m_AcntCustParams;

      return true;
    }

    /// <summary>
    /// Applies the view style and the user's saved grid config to all six grids, sets number
    /// formats from the DB settings, fills the lookup columns and applies the slip_data_created
    /// option.
    /// </summary>
    private void InitSpread() {

      dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
      dataGrid2.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW); 
      dataGrid3.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW); 
      dataGrid4.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW); 
      dataGrid5.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW); 
      dataGrid6.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);     

      // Quantity, price and amount columns use the decimal places configured for each kind.
      dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
      dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
      dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
      dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
      dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);

      dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
      dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
      dataGrid2.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid2.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
      dataGrid2.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
      dataGrid2.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);

      dataGrid3.SetColumnTypeNumber("amount", GVar.ConfigDB.OptAmtDecNum);
      dataGrid3.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
      dataGrid3.SetColumnTypeNumber("total", GVar.ConfigDB.OptAmtDecNum);
      dataGrid3.SetColumnTypeNumber("fee", GVar.ConfigDB.OptAmtDecNum);

      dataGrid4.SetColumnTypeNumber("amount", GVar.ConfigDB.OptAmtDecNum);
      dataGrid4.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
      dataGrid4.SetColumnTypeNumber("total", GVar.ConfigDB.OptAmtDecNum);
      dataGrid4.SetColumnTypeNumber("fee", GVar.ConfigDB.OptAmtDecNum);

      dataGrid5.SetColumnTypeNumber("dr_amt", GVar.ConfigDB.OptAmtDecNum);
      dataGrid5.SetColumnTypeNumber("cr_amt", GVar.ConfigDB.OptAmtDecNum);

      dataGrid6.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
      dataGrid6.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
      // The box, bowl and each quantity columns use the amount decimal setting, not the quantity
      // one.
      dataGrid6.SetColumnTypeNumber("qty_box", GVar.ConfigDB.OptAmtDecNum);
      dataGrid6.SetColumnTypeNumber("qty_bowl", GVar.ConfigDB.OptAmtDecNum);
      dataGrid6.SetColumnTypeNumber("qty_ea", GVar.ConfigDB.OptAmtDecNum);

      // Box and each columns are visible, printable and offered in the column chooser only when
      // box units are in use; the bowl column follows the bowl setting.
      dataGrid6.Columns["qty_box"].Visible = GVar.IsBoxUse;
      dataGrid6.Columns["qty_box"].AllowPrinting = GVar.IsBoxUse;
      dataGrid6.Columns["qty_box"].ShowInColumnChooser = GVar.IsBoxUse;
      dataGrid6.Columns["qty_ea"].Visible = GVar.IsBoxUse;
      dataGrid6.Columns["qty_ea"].AllowPrinting = GVar.IsBoxUse;
      dataGrid6.Columns["qty_ea"].ShowInColumnChooser = GVar.IsBoxUse;
      dataGrid6.Columns["qty_bowl"].Visible = GVar.IsBowlUse;
      dataGrid6.Columns["qty_bowl"].AllowPrinting = GVar.IsBowlUse;
      dataGrid6.Columns["qty_bowl"].ShowInColumnChooser = GVar.IsBowlUse;


      // The app code lookup columns of five grids share code dictionary 25.
      cmbColapp_code.ItemsSource = GMod.GetCodeDictionary(25);
      cmbColapp_code_buy.ItemsSource = GMod.GetCodeDictionary(25);
      cmbColapp_code_payment.ItemsSource = GMod.GetCodeDictionary(25);
      cmbColapp_code_receive.ItemsSource = GMod.GetCodeDictionary(25);
      cmbColapp_code_stock_move.ItemsSource = GMod.GetCodeDictionary(25);

      // The option is stored as "True" or "False" text and defaults to false; bool.Parse throws on
      // any other text.
      isChecked[0] = bool.Parse(m_cfgForm.GetValue("전표수정삭제내역_원자료등록일시표시", false.ToString())); // True Or False

      // The column is hidden when the option is off, because the refresh queries then leave
      // slip_data_created out of their select list.
      dataGrid1.SetColumnHidden("slip_data_created", !isChecked[0]);
      dataGrid2.SetColumnHidden("slip_data_created", !isChecked[0]);
      dataGrid3.SetColumnHidden("slip_data_created", !isChecked[0]);
      dataGrid4.SetColumnHidden("slip_data_created", !isChecked[0]);
      dataGrid5.SetColumnHidden("slip_data_created", !isChecked[0]);
      dataGrid6.SetColumnHidden("slip_data_created", !isChecked[0]);

      // Input type lookups use code dictionary 7 for the first five grids; the stock move grid has
      // no such lookup here.
      cmbCol1InputType.ItemsSource = GMod.GetCodeDictionary(7);
      cmbCol2InputType.ItemsSource = GMod.GetCodeDictionary(7);
      cmbCol3InputType.ItemsSource = GMod.GetCodeDictionary(7);
      cmbCol4InputType.ItemsSource = GMod.GetCodeDictionary(7);
      cmbCol5InputType.ItemsSource = GMod.GetCodeDictionary(7);

    }
    /// <summary>
    /// 상품 조회 후
    /// </summary>
    private void fbProduct_AfterFind(object sender, bool succ) {
      dataGrid1.ItemsSource = null;
    }


    /// <summary>
    /// The RemovedItems check returns when nothing was deselected, as on the first selection after
    /// a combo is filled; only a real change clears the sales grid.
    /// </summary>
    private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      if (e.RemovedItems.Count == 0)
        return;
      dataGrid1.ItemsSource = null;
    }

    /// <summary>
    /// Besides clearing the sales grid, it points both customer pickers at the newly selected
    /// office, so later searches list that office's customers.
    /// </summary>
    private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      if (e.RemovedItems.Count == 0)
        return;
      dataGrid1.ItemsSource = null;

      m_CustParams.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
      fbCustomersBuy.Parms = m_CustParams;

      m_AcntCustParams.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
      fbAcntCustomer.Parms = m_AcntCustParams;
    }

    private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      if (e.RemovedItems.Count == 0)
        return;
      dataGrid1.ItemsSource = null;
    }

    /// <summary>
    /// Closes the window right after it is shown when the user lacks view permission for this
    /// screen, keyed by the class name.
    /// </summary>
    private void MdiChildCommon_ContentRendered(object sender, EventArgs e) {
      if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true)) {
        this.Close();
        return;
      }
    }

    /// <summary>
    /// Runs the query automatically, but only when the customer search actually found a customer.
    /// </summary>
    private void fbCustomersBuy_AfterFind(object sender, bool succ) {
      if (!succ)
        return;

      btnQuery.PerformClick();
    }

    private void cmbCustomerCategory_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      if (e.RemovedItems.Count == 0)
        return;
      dataGrid1.ItemsSource = null;
    }

    private void cmbCustomerCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      if (e.RemovedItems.Count == 0)
        return;
      dataGrid1.ItemsSource = null;
    }

    private void cmbCustomerCategory3_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      if (e.RemovedItems.Count == 0)
        return;
      dataGrid1.ItemsSource = null;
    }

    private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      if (e.RemovedItems.Count == 0)
        return;
      dataGrid1.ItemsSource = null;
    }

    private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      if (e.RemovedItems.Count == 0)
        return;
      dataGrid1.ItemsSource = null;
    }

    /// <summary>
    /// Switching tabs reruns the query for the new tab; btnQuery_Click also updates the filter
    /// panels for it. The first selection, with nothing removed, is ignored.
    /// </summary>
    private void myTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      if (e.RemovedItems.Count == 0)
        return;
      btnQuery.PerformClick();
    }
    /// <summary>
    /// 컬럼추가
    /// ( 컬럼명 + _color )
    /// </summary>
    private void AddColorColumns(MjWpfControls.MjDataGrid mGrid) {
      // Adds an integer flag column named after each comparable field plus "_color" to m_dtTable,
      // choosing the list by grid name. Columns that already exist are skipped.
      string[] colNameArr = null;
      string[] buySaleArr = {"editdate_color", "dealdate_color","comp_alias_color", "sname_color", "code2_color", "code1_color", "prod_name_color"
        , "norm_color", "qty_color", "price_color", "sup_amt_color", "vat_color", "dc_color", "tot_amt_color"};
      string[] payRecvArr = {"editdate_color", "dealdate_color", "code1_color", "comp_name_color", "comp_alias_color", "dealtype_color", "submemo_color"
        , "amount_color", "dc_color", "total_color", "fee_color"};

      string[] accbookArr = {"editdate_color", "dealdate_color", "slip_type_color", "account_code_color", "account_name_color", "ac_ccode_color", "co_name_color"
        , "brief_no_color", "brief_cont_color", "dr_amt_color", "cr_amt_color", "charge_code_color", "charge_name_color", "dept_code_color", "dept_name_color"};

      string[] stockMoveArr = { "editdate_color", "dealdate_color", "dealnum_color", "oname_o_color", "sname_o_color", "oname_i_color", "sname_i_color"
        , "code2_color", "code1_color", "prod_name_color", "norm_color", "qty_box_color", "qty_bowl_color", "qty_ea_color", "qty_color", "price_color" };

      // Sales and purchases share one list, and receipts and payments share another, matching
      // their shared query layouts.
      if (mGrid.Name == "dataGrid1" || mGrid.Name == "dataGrid2") {
        colNameArr = buySaleArr;
      } else if (mGrid.Name == "dataGrid3" || mGrid.Name == "dataGrid4") {
        colNameArr = payRecvArr;
      } else if (mGrid.Name == "dataGrid5") {
        colNameArr = accbookArr;
      } else if (mGrid.Name == "dataGrid6") {
        colNameArr = stockMoveArr;
      }

      foreach (string s in colNameArr) {
        if (!m_dtTable.Columns.Contains(s)) {
          m_dtTable.Columns.Add(s, typeof(int));
        }
      }

    }
    /// <summary>
    /// 화면초기 셀 바탕색 적용. ( 빨,파,초 )
    /// </summary>
    /// <param name="mGrid"></param>
    private void SetCellColor(MjDataGrid mGrid) {
      // Walks the rows of m_dtTable and sets a field's _color flag to 1 on after-edit rows whose
      // value differs from the matching before-edit row.
      if (m_dtTable == null || m_dtTable.Rows.Count < 0)
        return;
      var Blue = new SolidColorBrush(Colors.Blue);
      var Black = new SolidColorBrush(Colors.Black);
      List<string> changeCol = null;

      // The flag columns must exist before any row[colName_color] write below.
      AddColorColumns(mGrid);
      
      for (int ix = 0; ix < m_dtTable.Rows.Count; ix++) {
        DataRow row = m_dtTable.Rows[ix];

        #region [ sales_log, buy_log, receive_log, payment_log ]

        // Deleted rows (part 2) are never flagged; there is no after value to compare them with.
        if (!row["part"].ToString().Equals("2")) {
          //컬럼바탕색을 바꿔야하는 컬럼값들 리스트로 추출
          if (row["part"].ToString().Equals("1")) {
            if (ix == 0) {
              changeCol = CompareLogno(row["logno"], mGrid.Name);
            } else if (ix > 0 && row["logno"].ToString() != m_dtTable.Rows[ix - 1]["logno"].ToString()) {
              changeCol = CompareLogno(row["logno"], mGrid.Name);
            }
          }
          // The scan starts at grid column index 3 and stops before the last column, so it depends
          // on the column order defined for each grid.
          for (int i = 3; i < mGrid.Columns.Count - 1; i++) {
            string colName = mGrid.Columns[i].FieldName;
            if (!colName.EndsWith("_color")) {
              string colName_color = colName + "_color";
              // The edit date column is skipped; it differs between the two parts of every edit
              // and would always be flagged.
              if (!mGrid.Columns[i].Name.Contains("col_editdate")) {
                if (row["part"].ToString().Equals("1") && m_dtTable.Columns.Contains(colName)) {
                  object obj = row[colName];
                  object obj2 = null;
                  if (ix > 0)
                    obj2 = m_dtTable.Rows[ix - 1][colName];

                  // Compares the value with the previous row as text when both rows share a logno.
                  // Given the logno, part ordering, that previous row is the before-edit row; for
                  // example, qty 5 above and qty 7 here sets qty_color to 1.
                  if (obj != null && obj2 != null && obj.ToString() != obj2.ToString() && row["logno"].ToString() == m_dtTable.Rows[ix - 1]["logno"].ToString()) {
                    if (m_dtTable.Columns.Contains(colName_color)) {
                      row[colName_color] = 1;
                    }
                  }

                  if (obj != null) {
                    // When the row has no previous row, or the previous row belongs to another
                    // logno (for example, when the before-edit row fell outside the date range),
                    // the flags fall back to the columns that CompareLogno found changed in the
                    // log table itself.
                    if (obj2 == null || row["logno"].ToString() != m_dtTable.Rows[ix - 1]["logno"].ToString()) {

                      if (mGrid.Name == "dataGrid5") 
                        return;
                        

                      if (changeCol != null) {
                        if (changeCol.Count > 0 && changeCol.Contains(colName)) {
                          row[colName_color] = 1;
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
        #endregion
      }
    }

    private void dataGrid1_SelectionChanged(object sender, GridSelectionChangedEventArgs e) {
    }

    private void dataGrid2_SelectionChanged(object sender, GridSelectionChangedEventArgs e) {
    }

    private void dataGrid3_SelectionChanged(object sender, GridSelectionChangedEventArgs e) {
    }

    private void dataGrid4_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e) {
    }

    private void dataGrid5_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e) {
    }

    /// <summary>
    /// 갈탭 선택에 따른 에디터 활성화
    /// </summary>
    private void TabControlChange() {
      // Shows the customer picker on tabs 0 to 3, the accounting customer picker on tab 4, and on
      // tab 5 swaps the office panel for the stock-move office and storehouse panel. The product
      // picker is enabled on exactly the tabs where btnQuery_Click applies the product filter.
      switch (myTabCtrl.SelectedIndex) {
        case 0:
          splCustomers.Visibility = Visibility.Visible;
          splAcntCustomers.Visibility = Visibility.Collapsed;
          fbProduct.IsEnabled = true;
          dpOffice.Visibility = Visibility.Visible;
          dpStockMove.Visibility = Visibility.Collapsed;
          break;
        case 1:
          splCustomers.Visibility = Visibility.Visible;
          splAcntCustomers.Visibility = Visibility.Collapsed;
          fbProduct.IsEnabled = true;
          dpOffice.Visibility = Visibility.Visible;
          dpStockMove.Visibility = Visibility.Collapsed;
          break;
        case 2:
          splCustomers.Visibility = Visibility.Visible;
          splAcntCustomers.Visibility = Visibility.Collapsed;
          fbProduct.IsEnabled = false;
          dpOffice.Visibility = Visibility.Visible;
          dpStockMove.Visibility = Visibility.Collapsed;
          break;
        case 3:
          splCustomers.Visibility = Visibility.Visible;
          splAcntCustomers.Visibility = Visibility.Collapsed;
          fbProduct.IsEnabled = false;
          dpOffice.Visibility = Visibility.Visible;
          dpStockMove.Visibility = Visibility.Collapsed;
          break;
        case 4:
          splCustomers.Visibility = Visibility.Collapsed;
          splAcntCustomers.Visibility = Visibility.Visible;
          fbProduct.IsEnabled = false;
          dpOffice.Visibility = Visibility.Visible;
          dpStockMove.Visibility = Visibility.Collapsed;
          break;
        case 5:
          splCustomers.Visibility = Visibility.Collapsed;
          splAcntCustomers.Visibility = Visibility.Collapsed;
          fbProduct.IsEnabled = true;
          dpOffice.Visibility = Visibility.Collapsed;
          dpStockMove.Visibility = Visibility.Visible;
          break;
      }
    }

    /// <summary>
    /// For the midx, seq, editdate and logno columns of the sales grid, merges two adjacent cells
    /// only when they share midx, seq and logno, their parts differ and the upper row is part 0.
    /// For example, logno 10 part 0 above logno 10 part 1, with the same midx and seq, shows as one
    /// cell. Setting Handled makes the grid use e.Merge instead of its own value comparison; other
    /// columns keep the default merging.
    /// </summary>
    private void dataview_sale_CellMerge(object sender, CellMergeEventArgs e) {
      ///첫번째행을 매입, 첫 행의 다음행을 출력(수정 후)이 되었을 경우 에는 병합(merge)시킨다.
      if (e.Column.FieldName == "midx" || e.Column.FieldName == "seq" || e.Column.FieldName == "editdate" || e.Column.FieldName == "logno") {
        e.Merge = false;

        string cell1 = dataGrid1.GetCellValue(e.RowHandle1, col_midx_sale).ToString();
        string cell2 = dataGrid1.GetCellValue(e.RowHandle2, col_midx_sale).ToString();
        string cell3 = dataGrid1.GetCellValue(e.RowHandle1, col_seq_sale).ToString();
        string cell4 = dataGrid1.GetCellValue(e.RowHandle2, col_seq_sale).ToString();
        string cell5 = dataGrid1.GetCellValue(e.RowHandle1, col_part_sale).ToString();
        string cell6 = dataGrid1.GetCellValue(e.RowHandle2, col_part_sale).ToString();
        DateTime cell7 = DateTime.Parse(dataGrid1.GetCellValue(e.RowHandle1, col_editdate_sale).ToString());
        DateTime cell8 = DateTime.Parse(dataGrid1.GetCellValue(e.RowHandle2, col_editdate_sale).ToString());
        string cell9 = dataGrid1.GetCellValue(e.RowHandle1, col_logno_sale).ToString();
        string cell10 = dataGrid1.GetCellValue(e.RowHandle2, col_logno_sale).ToString();

        if (cell1 == cell2 && cell5 != cell6 && cell3 == cell4) {
          if (cell9 == cell10 && cell5 == "0") {
            e.Merge = true;
          } else if (cell9 != cell10 && cell5 == "1") {
            e.Merge = false;
          }
        }

        e.Handled = true;
      }
    }

    /// <summary>
    /// Same merge rule as the sales grid, applied to the purchase grid's midx, seq, part and logno
    /// columns.
    /// </summary>
    private void dataview_buy_CellMerge(object sender, CellMergeEventArgs e) {
      ///첫번째행을 매입, 첫 행의 다음행을 출력(수정 후)이 되었을 경우 에는 병합(merge)시킨다.
      if (e.Column.FieldName == "midx" || e.Column.FieldName == "seq" || e.Column.FieldName == "editdate" || e.Column.FieldName == "logno") {
        e.Merge = false;

        string cell1 = dataGrid2.GetCellValue(e.RowHandle1, col_midx_buy).ToString();
        string cell2 = dataGrid2.GetCellValue(e.RowHandle2, col_midx_buy).ToString();
        string cell3 = dataGrid2.GetCellValue(e.RowHandle1, col_seq_buy).ToString();
        string cell4 = dataGrid2.GetCellValue(e.RowHandle2, col_seq_buy).ToString();
        string cell5 = dataGrid2.GetCellValue(e.RowHandle1, col_part_buy).ToString();
        string cell6 = dataGrid2.GetCellValue(e.RowHandle2, col_part_buy).ToString();
        DateTime cell7 = DateTime.Parse(dataGrid2.GetCellValue(e.RowHandle1, col_editdate_buy).ToString());
        DateTime cell8 = DateTime.Parse(dataGrid2.GetCellValue(e.RowHandle2, col_editdate_buy).ToString());
        string cell9 = dataGrid2.GetCellValue(e.RowHandle1, col_logno_buy).ToString();
        string cell10 = dataGrid2.GetCellValue(e.RowHandle2, col_logno_buy).ToString();

        if (cell1 == cell2 && cell5 != cell6 && cell3 == cell4) {
          if (cell9 == cell10 && cell5 == "0") {
            e.Merge = true;
          } else if (cell9 != cell10 && cell5 == "1") {
            e.Merge = false;
          }
        }
        e.Handled = true;
      }
    }

    /// <summary>
    /// Receipt grid merge: with no seq, a pair merges when the receipt number column matches, the
    /// parts differ, the logno matches and the upper row is part 0.
    /// </summary>
    private void dataview3_CellMerge(object sender, CellMergeEventArgs e) {
      ///첫번째행을 매입, 첫 행의 다음행을 출력(수정 후)이 되었을 경우 에는 병합(merge)시킨다.
      if (e.Column.FieldName == "nidx" || e.Column.FieldName == "editdate" || e.Column.FieldName == "logno") {
        e.Merge = false;

        string cell1 = dataGrid3.GetCellValue(e.RowHandle1, col_receiveno_receive).ToString();
        string cell2 = dataGrid3.GetCellValue(e.RowHandle2, col_receiveno_receive).ToString();
        string cell3 = dataGrid3.GetCellValue(e.RowHandle1, col_part_receive).ToString();
        string cell4 = dataGrid3.GetCellValue(e.RowHandle2, col_part_receive).ToString();
        DateTime cell7 = DateTime.Parse(dataGrid3.GetCellValue(e.RowHandle1, col_editdate_receive).ToString());
        DateTime cell8 = DateTime.Parse(dataGrid3.GetCellValue(e.RowHandle2, col_editdate_receive).ToString());
        string cell9 = dataGrid3.GetCellValue(e.RowHandle1, col_logno_receive).ToString();
        string cell10 = dataGrid3.GetCellValue(e.RowHandle2, col_logno_receive).ToString();

        if (cell1 == cell2 && cell3 != cell4) {
          if (cell9 == cell10 && cell3 == "0") {
            e.Merge = true;
          } else if (cell9 != cell10 && cell3 == "1") {
            e.Merge = false;
          }
        }
        e.Handled = true;
      }
    }

    /// <summary>
    /// Payment grid merge, using the same rule as the receipt grid but with the payment number
    /// column.
    /// </summary>
    private void dataview4_CellMerge(object sender, CellMergeEventArgs e) {
      ///첫번째행을 매입, 첫 행의 다음행을 출력(수정 후)이 되었을 경우 에는 병합(merge)시킨다.
      if (e.Column.FieldName == "nidx" || e.Column.FieldName == "editdate" || e.Column.FieldName == "logno") {
        e.Merge = false;

        string cell1 = dataGrid4.GetCellValue(e.RowHandle1, col_paymentno_payment).ToString();
        string cell2 = dataGrid4.GetCellValue(e.RowHandle2, col_paymentno_payment).ToString();
        string cell3 = dataGrid4.GetCellValue(e.RowHandle1, col_part_payment).ToString();
        string cell4 = dataGrid4.GetCellValue(e.RowHandle2, col_part_payment).ToString();
        DateTime cell7 = DateTime.Parse(dataGrid4.GetCellValue(e.RowHandle1, col_editdate_payment).ToString());
        DateTime cell8 = DateTime.Parse(dataGrid4.GetCellValue(e.RowHandle2, col_editdate_payment).ToString());
        string cell9 = dataGrid4.GetCellValue(e.RowHandle1, col_logno_payment).ToString();
        string cell10 = dataGrid4.GetCellValue(e.RowHandle2, col_logno_payment).ToString();

        if (cell1 == cell2 && cell3 != cell4) {
          if (cell9 == cell10 && cell3 == "0") {
            e.Merge = true;
          } else if (cell9 != cell10 && cell3 == "1") {
            e.Merge = false;
          }
        }
        e.Handled = true;
      }
    }

    /// <summary>
    /// Accounting grid merge, using the same midx, seq, part and logno rule as the sales grid.
    /// </summary>
    private void dataview5_CellMerge(object sender, CellMergeEventArgs e) {
      ///첫번째행을 매입, 첫 행의 다음행을 출력(수정 후)이 되었을 경우 에는 병합(merge)시킨다.
      if (e.Column.FieldName == "midx" || e.Column.FieldName == "seq" || e.Column.FieldName == "editdate" || e.Column.FieldName == "logno") {
        e.Merge = false;

        string cell1 = dataGrid5.GetCellValue(e.RowHandle1, col_midx_accountbook).ToString();
        string cell2 = dataGrid5.GetCellValue(e.RowHandle2, col_midx_accountbook).ToString();
        string cell3 = dataGrid5.GetCellValue(e.RowHandle1, col_seq_accountbook).ToString();
        string cell4 = dataGrid5.GetCellValue(e.RowHandle2, col_seq_accountbook).ToString();
        string cell5 = dataGrid5.GetCellValue(e.RowHandle1, col_part_accountbook).ToString();
        string cell6 = dataGrid5.GetCellValue(e.RowHandle2, col_part_accountbook).ToString();
        DateTime cell7 = DateTime.Parse(dataGrid5.GetCellValue(e.RowHandle1, col_editdate_accountbook).ToString());
        DateTime cell8 = DateTime.Parse(dataGrid5.GetCellValue(e.RowHandle2, col_editdate_accountbook).ToString());
        string cell9 = dataGrid5.GetCellValue(e.RowHandle1, col_logno_accountbook).ToString();
        string cell10 = dataGrid5.GetCellValue(e.RowHandle2, col_logno_accountbook).ToString();

        if (cell1 == cell2 && cell5 != cell6 && cell3 == cell4) {
          if (cell9 == cell10 && cell5 == "0") {
            e.Merge = true;
          } else if (cell9 != cell10 && cell5 == "1") {
            e.Merge = false;
          }
        }
        e.Handled = true;
      }
    }

    /// <summary>
    /// Opens the option window on this form's config and applies the returned option to all six
    /// grids when the dialog result is anything other than an explicit false.
    /// </summary>
    private void btnOption_Click(object sender, RoutedEventArgs e) {
      bool checkBefore = isChecked[0];

      EditedLogOptionWindow win = new EditedLogOptionWindow(m_cfgForm);
      win.Owner = System.Windows.Window.GetWindow(this);
      win.ShowDialog();

      if (win.DialogResult != false) {
        isChecked = win.GetCheckValue();

        dataGrid1.SetColumnHidden("slip_data_created", !isChecked[0]);
        dataGrid2.SetColumnHidden("slip_data_created", !isChecked[0]);
        dataGrid3.SetColumnHidden("slip_data_created", !isChecked[0]);
        dataGrid4.SetColumnHidden("slip_data_created", !isChecked[0]);
        dataGrid5.SetColumnHidden("slip_data_created", !isChecked[0]);
        dataGrid6.SetColumnHidden("slip_data_created", !isChecked[0]);

        // Requeries only when the slip_data_created option changed, because that option changes
        // the refresh queries' select list.
        if (checkBefore != isChecked[0])
          btnQuery.PerformClick();
      }
    }

    /// <summary>
    /// Enter runs the query and keeps the caret in the number box for the next entry; other keys
    /// are passed to ControlsUtil.MyMoveFocus.
    /// </summary>
    private void txtMidx_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
      if (e.Key == System.Windows.Input.Key.Return) {
        btnQuery.PerformClick();
        e.Handled = true;
        txtMidx.Focus();
      } else
        J3Main.Modules.ControlsUtil.MyMoveFocus(sender, e);
    }

    /// <summary>
    /// Reads both parts of one logno straight from the current grid's log table and returns the
    /// names of the fields whose values differ. It returns null when the query finds no rows, and
    /// an empty list when either part is missing.
    /// </summary>
    private List<string> CompareLogno(object _iLogno, string _sGridName) {

      string sql = String.Empty;
      DataTable dt = null;
      DataRow row0 = null;
      DataRow row1 = null;
      string tableName = string.Empty;

      switch (_sGridName) {
        case "dataGrid1":
          tableName = "sale_log";
          // Raw codes are aliased to the grid's display field names (ccode as comp_alias, pcode as
          // prod_name and so on), so a changed code is detected even when the joined names match,
          // and the names match the grid's FieldName checked in SetCellColor.
          sql = " SELECT s.part, s.dealdate, s.ccode AS comp_alias, s.scode AS sname, s.pcode AS prod_name,";
          sql += " s.price, s.sup_amt, s.vat, s.dc, s.tot_amt, s.qty";
          break;
        case "dataGrid2":
          tableName = "buy_log";
          sql = " SELECT s.part, s.dealdate, s.ccode AS comp_alias, s.scode AS sname, s.pcode AS prod_name,";
          sql += " s.price, s.sup_amt, s.vat, s.dc, s.tot_amt, s.qty";
          break;
        case "dataGrid3":
          tableName = "receive_log";
          sql = " SELECT s.part, s.dealdate, s.ccode AS comp_alias, s.dealtype, ";
          sql += " s.submemo, s.billnote_code, s.card_code, s.bankbook_code,";
          sql += " s.amount, s.dc, s.total, s.fee";
          break;
        case "dataGrid4":
          sql = " SELECT s.part, s.dealdate, s.ccode AS comp_alias, s.dealtype, ";
          sql += " s.submemo, s.billnote_code, s.card_code, s.bankbook_code,";
          sql += " s.amount, s.dc, s.total, s.fee";
          tableName = "payment_log";
          break;
        case "dataGrid5":
          sql = " SELECT s.part, s.dealdate, s.account_code, s.ac_ccode, s.brief_no, s.brief_cont,";
          sql += " s.dr_amt, s.cr_amt, s.charge_code, s.dept_code";
          tableName = "accountbook_log";
          break;
        case "dataGrid6":
          sql = " SELECT s.part, s.dealdate, s.dealnum, s.ocode_o AS oname_o, ";
          sql += " s.ocode_i AS oname_i, s.scode_o as sname_o, s.scode_i AS sname_i,";
          sql += " s.pcode AS prod_name, s.qty_box, s.qty_ea, s.qty_bowl, s.qty, s.remarks";
          tableName = "stock_move_log";
          break;
      }
      List<string> changeCol = new List<string>();

      sql += " FROM " + tableName + " AS s ";
      // The logno value is appended directly to the SQL; it comes from the logno column of
      // m_dtTable.
      sql += " WHERE s.logno = " + _iLogno;

      dt = GVar.Db.GetDataTable(sql, true);
      if (dt == null || dt.Rows.Count == 0)
        return null;
      
      // Only the first part 0 row and the first part 1 row are compared; a deleted row (part 2) in
      // the same group plays no part.
      DataRow[] temp0 = dt.Select("part = 0");
      DataRow[] temp1 = dt.Select("part = 1");
      row0 = (temp0.Length > 0) ? temp0[0] : null;
      row1 = (temp1.Length > 0) ? temp1[0] : null;

      if (row0 == null || row1 == null)
        return changeCol;

      /*
       * part 컬럼 전의 모든 컬럼값을 비교하여 다를 경우 해당 컬럼명을 add.
       */
      foreach (DataColumn dtCol in dt.Columns) {
        if (dtCol.ColumnName != "part") {
          object obj = row0[dtCol.ColumnName];
          object obj2 = row1[dtCol.ColumnName];

          // object.Equals compares the boxed values, so two DBNull values count as equal, while a
          // null on one side only counts as a change.
          if (!obj.Equals(obj2)) {
            changeCol.Add(dtCol.ColumnName);
            // A product change on sales or purchases also flags norm, code1 and code2, because
            // those columns come from the product; a customer change on receipts or payments also
            // flags code1 and comp_name.
            if (dtCol.ColumnName == "prod_name") {
              if (_sGridName == "dataGrid1" || _sGridName == "dataGrid2") {
                changeCol.Add("norm");
                changeCol.Add("code1");
                changeCol.Add("code2");
              }
            }
            if (dtCol.ColumnName == "comp_alias") {
              if (_sGridName == "dataGrid3" || _sGridName == "dataGrid4") {
                changeCol.Add("code1");
                changeCol.Add("comp_name");
              }
            }
          }
        }
      }
      return changeCol;
    }

    /// <summary>
    /// Refills the in-storehouse list for the newly selected in-office; the first selection, with
    /// nothing removed, leaves the list filled by InitControls.
    /// </summary>
    private void cmbOffice_in_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      if (e.RemovedItems.Count == 0)
        return;
      FillComboBoxUtil.Fill(cmbStoreHouses_in, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice_in.SelectedValue.ToString()), ""), FillComboBoxUtil.TopItemType.ALL, null);
    }

    private void cmbStoreHouses_in_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      if (e.RemovedItems.Count == 0)
        return;
    }

    /// <summary>
    /// Refills the out-storehouse list for the newly selected out-office, in the same way as the
    /// in-office handler.
    /// </summary>
    private void cmbOffice_out_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      if (e.RemovedItems.Count == 0)
        return;
      FillComboBoxUtil.Fill(cmbStoreHouses_out, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice_out.SelectedValue.ToString()), ""), FillComboBoxUtil.TopItemType.ALL, null);
    }

    private void cmbStoreHouses_out_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      if (e.RemovedItems.Count == 0)
        return;
    }

    #region 재고이전
    /// <summary>
    /// Loads the stock move log rows matching sWHERE. Office and storehouse names are joined twice
    /// each, once for the out side and once for the in side, and every join is inner, so a row
    /// missing any of them is left out.
    /// </summary>
    private void Refresh_Sheet_StockMove(string sWHERE) {
      string sql = string.Empty;

      string sTableName = "stock_move_log";

      sql = "SELECT s.logno, s.part, IF(s.part = 0, '수정 전', IF(s.part = 1, '수정 후', IF(s.part = 2, '삭제', ''))) as part_text, s.nidx, s.dealdate, s.dealnum ";
      sql += ", s.ocode_o, s.ocode_i, fo.comp_name AS oname_o, fi.comp_name AS oname_i";
      sql += ", p.code2, p.code1, p.name as prod_name, p.norm";
      sql += ", s.scode_o, s.scode_i, sho.name AS sname_o, shi.name AS sname_i";
      sql += ", s.qty_box, s.qty_ea, s.qty, s.qty_bowl, s.price, s.data_created as editdate, s.remarks ";
      sql += ", e.name AS data_creator";

      if (isChecked[0])
        sql += ", IFNULL(slip_data_created, '') AS slip_data_created";

      sql += ", e2.name AS slip_data_creator, s.app_code";

      sql += string.Format(" FROM {0} AS s", sTableName);
      sql += " INNER JOIN product_m AS p ON (s.pcode = p.code)";
      sql += " INNER JOIN employees AS e ON (s.data_creator = e.code)";
      sql += " INNER JOIN employees AS e2 ON (s.slip_data_creator = e2.code)";
      sql += " INNER JOIN offices AS fo ON (s.ocode_o = fo.code)";
      sql += " INNER JOIN offices AS fi ON (s.ocode_i = fi.code)";
      sql += " INNER JOIN storehouses AS sho ON (s.scode_o = sho.code)";
      sql += " INNER JOIN storehouses AS shi ON (s.scode_i = shi.code)";
      sql += sWHERE;
      sql += " ORDER BY s.logno, s.part";

      try {
        m_dtTable = GVar.Db.GetDataTable(sql, true);
      } catch (Exception ex) {
        GMod.ExceptionCommon(ex);
        return;
      }

      if (m_dtTable.Rows.Count == 0) {
        FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
      } if (m_dtTable.Rows.Count > 0) {
        txtDataCnt.Text = m_dtTable.Rows.Count.ToString();
        FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC);

        // The changed cells are flagged before the table is bound to dataGrid6.
        SetCellColor(dataGrid6);
      }

      dataGrid6.ItemsSource = m_dtTable;
    }
    #endregion
    private void dataview_stockMove_CellMerge(object sender, CellMergeEventArgs e) {
      ///첫번째행을 매입, 첫 행의 다음행을 출력(수정 후)이 되었을 경우 에는 병합(merge)시킨다.
      if (e.Column.FieldName == "nidx" || e.Column.FieldName == "editdate" || e.Column.FieldName == "logno") {
        e.Merge = false;

        string cell1 = dataGrid6.GetCellValue(e.RowHandle1, col_receiveno_receive).ToString();
        string cell2 = dataGrid6.GetCellValue(e.RowHandle2, col_receiveno_receive).ToString();
        string cell3 = dataGrid6.GetCellValue(e.RowHandle1, col_part_receive).ToString();
        string cell4 = dataGrid6.GetCellValue(e.RowHandle2, col_part_receive).ToString();
        DateTime cell7 = DateTime.Parse(dataGrid6.GetCellValue(e.RowHandle1, col_editdate_receive).ToString());
        DateTime cell8 = DateTime.Parse(dataGrid6.GetCellValue(e.RowHandle2, col_editdate_receive).ToString());
        string cell9 = dataGrid6.GetCellValue(e.RowHandle1, col_logno_stock_move).ToString();
        string cell10 = dataGrid6.GetCellValue(e.RowHandle2, col_logno_stock_move).ToString();

        if (cell1 == cell2 && cell3 != cell4) {
          if (cell9 == cell10 && cell3 == "0") {
            e.Merge = true;
          } else if (cell9 != cell10 && cell3 == "1") {
            e.Merge = false;
          }
        }
        e.Handled = true;
      }
    }

    /// <summary>
    /// Opens the slip behind the double-clicked log row in its editing window, choosing the window
    /// by the view's name. Clicks outside a data row are ignored.
    /// </summary>
    private void TableView_RowDoubleClick(object sender, RowDoubleClickEventArgs e) {
      if (!e.HitInfo.InRow) return;

      TableView view = sender as TableView;
      DataRowView drv = view.Grid.GetRow(e.HitInfo.RowHandle) as DataRowView;
      if (drv == null) return;

      DataRow rvRow = drv.Row;
      if (rvRow == null) return;

      // Rows with part 2 record a deleted slip, so there is nothing to open and only a message is
      // shown.
      if (GMod.ConvertToInt(rvRow["part"]) == 2) {
        MsgBox.ShowInformation("삭제된 전표입니다.");
        return;
      }

      switch (view.Name) {
        case "dataview_sale":
          MoveSaleSaveUC(BizMode.SALE, rvRow);
          break;
        case "dataview_buy":
          MoveSaleSaveUC(BizMode.BUY, rvRow);
          break;
        case "dataview3":
          MoveRecvPayManageUC(BizMode.SALE, rvRow);
          break;
        case "dataview4":
          MoveRecvPayManageUC(BizMode.BUY, rvRow);
          break;
        case "dataview5":
          MoveAcntBookManageUC(rvRow);
          break;
        case "dataview_stock_move":
          MoveStockMoveManageUC(rvRow);
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Opens the sales or purchase slip window on the row's midx and seq. The PC setting picks
    /// SaleSaveUC when its value is "0" and SaleSaveUC2 otherwise.
    /// </summary>
    private void MoveSaleSaveUC(BizMode _bizMode, DataRow _row) {
      string s_uc_name = string.Empty;
      int midx = GMod.ConvertToInt(_row["midx"]);
      int seq = GMod.ConvertToInt(_row["seq"]);
      SaleSaveUC saleUc;
      
      if(GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
      {
        s_uc_name = "SaleSaveUC_" + _bizMode.ToString();
        // Panels are looked up by a tag made of the window name plus the BizMode, so sales and
        // purchases each reuse their own open window. A window that is already open is refreshed
        // to this slip instead of a second one being created.
        saleUc = (((MainWindow)Application.Current.MainWindow).GetPanelByTagName(s_uc_name, true) as SaleSaveUC); // 창이 떠있는지 확인.
        if (saleUc == null) {
          saleUc = new SaleSaveUC(_bizMode, midx, seq);
          ((MainWindow)Application.Current.MainWindow).MdiChildShow(saleUc, false);
        } else {
          saleUc.RefreshDataTable(midx, seq);
        }
        return;
      }else
      {
        s_uc_name = "SaleSaveUC2_" + _bizMode.ToString();
        SaleSaveUC2 saleUc2 = (((MainWindow)Application.Current.MainWindow).GetPanelByTagName(s_uc_name, true) as SaleSaveUC2); // 창이 떠있는지 확인.
        if (saleUc2 == null) {
          saleUc2 = new SaleSaveUC2(_bizMode, midx, seq);
          ((MainWindow)Application.Current.MainWindow).MdiChildShow(saleUc2, false);
        } else {
          saleUc2.RefreshDataTable(midx, seq);
        }
        return;
      }
    }

    /// <summary>
    /// Finds or creates the receipt or payment management window for this BizMode, shows it, and
    /// then loads the slip by the row's nidx.
    /// </summary>
    private void MoveRecvPayManageUC(BizMode _bizMode, DataRow _row) {
      string s_uc_name = "RecvPayManageUC_" + _bizMode.ToString();
      int nidx = GMod.ConvertToInt(_row["nidx"]);
      RecvPayManageUC myUC = (((MainWindow)Application.Current.MainWindow).GetPanelByTagName(s_uc_name, false) as RecvPayManageUC);
      if (myUC == null) {
        myUC = new RecvPayManageUC(_bizMode);
      }
      ((MainWindow)Application.Current.MainWindow).MdiChildShow(myUC);
      myUC.RefreshSheetNidx(nidx);
    }

    /// <summary>
    /// Finds or creates the accounting book management window, shows it, and then loads the entry
    /// by the row's midx and seq.
    /// </summary>
    private void MoveAcntBookManageUC(DataRow _row) {
      string s_uc_name = "AcntBookManageUC_";
      int midx = GMod.ConvertToInt(_row["midx"]);
      int seq = GMod.ConvertToInt(_row["seq"]);
      AcntBookManageUC myUC = (((MainWindow)Application.Current.MainWindow).GetPanelByTagName(s_uc_name, false) as AcntBookManageUC);
      if (myUC == null) {
        myUC = new AcntBookManageUC();
      }
      ((MainWindow)Application.Current.MainWindow).MdiChildShow(myUC);
      myUC.RefreshSheetMidx(midx, seq);
    }

    /// <summary>
    /// Finds or creates the stock move management window, shows it, and then loads the move by the
    /// row's nidx.
    /// </summary>
    private void MoveStockMoveManageUC(DataRow _row) {
      string s_uc_name = "StockMoveManageUC_";
      int nidx = GMod.ConvertToInt(_row["nidx"]);

      StockMoveManageUC myUC = (((MainWindow)Application.Current.MainWindow).GetPanelByTagName(s_uc_name, false) as StockMoveManageUC);
      if (myUC == null) {
        myUC = new StockMoveManageUC();
      }
      ((MainWindow)Application.Current.MainWindow).MdiChildShow(myUC);
      myUC.RefreshSheetNidx(nidx);
    }

  }
}
