/*
 * Shows a date-range report of production records from makelist_m, with optional equipment
 * columns, and lets the user print, export or delete the rows. Window_Loaded sets up the date
 * range, product finder, filter combos and grid, then reads the previous-data option that decides
 * whether equipment joins and the equipment filter are used. Query triggers (F5, the query button,
 * the product finder, category, product-popup and equipment changes) all funnel into RefreshSheet,
 * which rebuilds the SQL from the current filters and rebinds m_dtTable. Deletion goes row by row
 * through m_dbMst and re-queries when anything was removed.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using DevExpress.Data;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.DocumentViewer;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main {
  /// <summary>
  /// ProdMakeListMReportUC.xaml에 대한 상호 작용 논리
  /// </summary>
  [System.ComponentModel.DesignTimeVisible(false)]
  public partial class ProdMakeListMReportUC : MdiChildCommon {
    /// <summary>
    /// Table object built for BomMode.JEONG; RecDelete hands each selected row to it for deletion.
    /// </summary>
    private MakeListMstTable m_dbMst = null;
    /// <summary>
    /// Current query result bound to the grid; RefreshSheet clears it and disposes it before
    /// replacing it.
    /// </summary>
    private DataTable m_dtTable = null;
    /// <summary>
    /// Per-form user settings: combo selections and the previous-data option are read from and
    /// written to it.
    /// </summary>
    private IConfigManager m_cfgForm = null;
    private IConfigManager m_cfgGrid = null;
    /// <summary>
    /// When true, the equipment joins, equipment filter, dpLine panel and equip_name column are all
    /// left out; set on load and after the option dialog.
    /// </summary>
    private Boolean isCheckedPrevView = false;

		public ProdMakeListMReportUC() {
			this.InitializeComponent();
      m_dbMst = new MakeListMstTable(GVar.Db, BomMode.JEONG);
      // The grid config is keyed by the form config's ID, so the form config must exist first.
      m_cfgForm = GMod.GetUserConfig(this.GetType().Name);   // Form 설정용
      m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID()); // Grid 설정용
    }

    private void Window_Loaded(object sender, RoutedEventArgs e) {
      // If the common load step fails, the window closes before any control is filled.
      if(LoadedCommon(m_cfgForm) == false) {  // Form Load시 로드메소드/권한검사/컨트롤위치조정 등을 처리한다
        this.Close();
        return;
      }
      // Moves the start to day 1 of its month: a day-17 value gets AddDays(1 - 17) = AddDays(-16).
      dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day); // 첫달의 초기값 1일로
      // One month ahead, minus that later date's day, gives the last day of the original month:
      // day 17 of a 31-day month becomes day 17 of the next month, minus 17 days lands on day 31.
      dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1).AddDays(-dtpDate.SelectedDate2.AddMonths(1).Day); // 두번째달의 초기값 가장 마지막날짜로 (해당월 마지막날 구하는 변칙공식)

      // The PC config picks one of three product-finder types; every branch enables multi-select
      // and hides the multi-quantity view.
      if(bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"))) {
        var param = new ProductDalvazoFindWindow.Params("");
        param.IsAllowMultiSelect = true;
        param.IsMultiQtyView = false;
        this.fbProduct.Parms = param;
      }
      else if(!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"))) {
        var param = new ProductFindWindow.Params("");
        param.IsAllowMultiSelect = true;
        param.IsMultiQtyView = false;
        this.fbProduct.Parms = param;
      }
      else {
        var param = new ProductInformalFindWindow.Params("");
        param.IsAllowMultiSelect = true;
        param.IsMultiQtyView = false;
        this.fbProduct.Parms = param;
      }

      FillComboBoxUtil.Fill(this.cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProductCategory", "-1"));
      // Office defaults to the user's office, and the storehouse list below is loaded for that
      // same office.
      FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
      FillComboBoxUtil.Fill(this.cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), FillComboBoxUtil.TopItemType.ALL, null);
      FillComboBoxUtil.Fill(this.cmbEquip, EquipTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbEquip", "0"));
      InitSpread();

      // Read after the grid is styled so hiding equip_name is not overridden by InitSpread.
      isCheckedPrevView = bool.Parse(m_cfgForm.GetValue("최종생산현황_이전자료조회", "True"));
      if (isCheckedPrevView) {
        this.dpLine.Visibility = Visibility.Collapsed;
        this.dataGrid1.SetColumnHidden("equip_name", true);
      }
      else {
        this.dpLine.Visibility = Visibility.Visible;
        this.dataGrid1.SetColumnHidden("equip_name", false);
      }
    }

    private void InitSpread() {
      dataGrid1.SetMjStyle(m_cfgGrid, this);
      dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
      dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);

      cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
      cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
    }

    private void Window_ContentRendered(object sender, EventArgs e) {
      // Checked again after rendering; without view/use authority the window closes.
      if(GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false) { // 창열기 권한없으면 보여주지 않기
        this.Close();
        return;
      }
    }

    private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e) {
      ClosingCommon(m_cfgForm);
      dataGrid1.MjSaveLayout();
    }

    /// <summary>
    /// F4, F5, F7, F8 and Escape act only without modifiers, by clicking the matching button so the
    /// button's own handler runs; F6 is passed through.
    /// </summary>
    private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
      switch(e.Key) {
        case Key.F5: // 조회실행
          if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
            ControlsUtil.PerformClick(btnQuery);
            e.Handled = true;
          }
          break;
        case Key.F6: // PASS
          break;
        case Key.F7: // 출력
          if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
            ControlsUtil.PerformClick(btnPrint);
            e.Handled = true;
          }
          break;
        case Key.F8: // 엑셀내보내기
          if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
            ControlsUtil.PerformClick(btnExcel);
            e.Handled = true;
          }
          break;
        case Key.F4: // 그리드 데이터 삭제
          if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
            ControlsUtil.PerformClick(btnDel);
            e.Handled = true;
          }
          break;
        case Key.Escape: // 창닫기
          if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
            ControlsUtil.PerformClick(btnClose);
            e.Handled = true;
          }
          break;
      }
    }

    private void btnPrint_Click(object sender, RoutedEventArgs e) {     // [출력] 버튼클릭 시,
      // The (GV)PrintYn authority gates printing; without it an information message is shown
      // instead.
      if(GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE) == false) {
        MsgBox.ShowInformation(Properties.Resources.Str11068);
        return;
      }

      var content = new MjDataGridPrintContent();
      content.Header.Title = this.Title;
      content.Header.LeftText = GVar.LoginUser.OfficeName;

      content.IsLandscape = true;

      dataGrid1.PrintDialog(content);
    }
    private void btnExcel_Click(object sender, RoutedEventArgs e) {
      GMod.ExportToExcel(dataGrid1);
    }
    private void btnClose_Click(object sender, RoutedEventArgs e) {
      this.Close();
    }
    private void btnQuery_Click(object sender, RoutedEventArgs e) {
      // The wait cursor covers the synchronous query; it is reset after RefreshSheet returns.
      this.Cursor = Cursors.Wait;
      RefreshSheet();
      this.Cursor = Cursors.Arrow;
    }

    private void fbProduct_AfterFind(object sender, bool succ) {
      if (!succ) return;
      // A successful product find runs the query at once by raising the query button's click.
      this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
    }

    private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      // Skips the initial fill, where no item was removed, and the empty combo, so loading does
      // not start a query.
      if(e.RemovedItems.Count == 0 || this.cmbProductCategory.Items.Count == 0) return;
      // Saves the new category, or re-saves the stored one when nothing is selected, then
      // re-queries.
      if(this.cmbProductCategory.SelectedValue != null)
        m_cfgForm.SetValue("cmbProductCategory", this.cmbProductCategory.SelectedValue.ToString());
      else
        m_cfgForm.SetValue("cmbProductCategory", m_cfgForm.GetValue("cmbProductCategory", "-1"));
      this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
    }
    private void btnProduct_Click(object sender, RoutedEventArgs e) {
      var win = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
      win.Owner = this.Owner;
      var ret = win.ShowDialog();
      if(ret == true) {
        // The popup's selected category code is set on the combo before querying.
        this.cmbProductCategory.SelectedValue = win.Code2_Sub_Result;
        this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
      }
    }

    private void RefreshSheet() {
      string q = string.Empty;
      // The grid is unbound before the new table is built, so it never shows a cleared or disposed
      // table.
      if(m_dtTable != null) m_dtTable.Clear();
      this.dataGrid1.ItemsSource = null;

      q = "SELECT";
      q += " m.dealdate, m.pcode, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.name AS pname, p.norm AS pnorm,";
      q += " m.scode, s.name AS sname, m.ocode, o.comp_name AS oname,";
      q += " m.qty_box, m.qty_bowl, m.qty_ea, m.qty, m.remarks, m.price, m.badqty, m.recyleqty, m.pcucost, m.pccost,";
      q += " p.packqty, p.bowlpackqty, m.data_created, m.data_creator, m.data_updated, m.data_updater, m.midx, m.ocode, m.scode, m.ccode, m.ord_ccode,";
      q += " m.maketype, m.makeno, m.makeord_midx, m.makeord_seq, m.makemode,";
      q += " case when m.maketype = 0 then '일반' ELSE '외주' END AS maketypenm, m.buy_midx, m.buy_seq,";
      q += " case when m.buy_midx = 0 then '미처리' ELSE '처리' END AS buyyn,";
      q += " m.bomtype, m.bomtype_seq  ";

      // The count of opening parentheses must match the JOIN lines: six with the two equipment
      // joins, four without.
      if (!isCheckedPrevView) {
        q += " ,e.equip_code, e.equip_name ";
        q += " FROM ((((((makelist_m AS m";
      }
      else {
        q += " FROM ((((makelist_m AS m";
      }
      q += " INNER JOIN product_m AS p ON m.pcode = p.code)";
      q += " INNER JOIN storehouses AS s ON m.scode = s.code)";
      q += " INNER JOIN offices AS o ON m.ocode = o.code)";
      q += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code)";
      if (!isCheckedPrevView) {
        // The equipment name comes through prod_result, joined on the record's makeord_seq.
        q += " INNER JOIN prod_result AS rs ON m.makeord_seq = rs.midx) ";
        q += " INNER JOIN equip AS e ON rs.equip_code = e.equip_code) ";
      }
      q += " WHERE";
      // Only rows with makemode 0 are listed.
      q += $" m.makemode = 0";
      q += $" AND m.dealdate BETWEEN '{dtpDate.Text1:yyyy-MM-dd}' AND '{dtpDate.Text2:yyyy-MM-dd}'";
      // Index 0 is the ALL item added by FillComboBoxUtil, so a filter is added only for a real
      // choice.
      if(this.cmbOffice.SelectedIndex > 0) q += " AND m.ocode = " + this.cmbOffice.SelectedValue?.ToString();
      if(this.cmbStoreHouses.SelectedIndex > 0) q += " AND m.scode = " + this.cmbStoreHouses.SelectedValue?.ToString();
      // The e alias exists only when the equipment joins were added, hence the isCheckedPrevView
      // test.
      if(isCheckedPrevView == false && this.cmbEquip.SelectedIndex > 0) q += " AND e.equip_code = " + this.cmbEquip.SelectedValue.ToString();

      // A positive product code takes precedence; only without one are the name and category
      // filters used.
      if(fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) {
        q += " AND m.pcode = " + fbProduct.Code;
      }
      else {
        // Single quotes are doubled; no wildcard is added, so the name matches exactly unless the
        // user types one.
        if(fbProduct.Text != string.Empty) q += " AND p.name LIKE '" + fbProduct.Text.Replace("'", "''") + "'";
        // Category codes match as a prefix, so a parent category includes its sub-categories.
        if(this.cmbProductCategory.SelectedIndex > 0) q += " AND pc.code2 LIKE '" + this.cmbProductCategory.SelectedValue?.ToString().Replace("'", "''") + "%'";
      }

      q += " ORDER BY m.dealdate, m.scode, p.name, p.norm, m.pcode, m.midx";

      if(m_dtTable != null) m_dtTable.Dispose();
      m_dtTable = GVar.Db.GetDataTable(q);

      // midx is made the primary key of the result table.
      GVar.Db.CreateTablePrimaryKey(m_dtTable, "midx");
      this.dataGrid1.ItemsSource = m_dtTable;

      if(m_dtTable != null) {
        if(m_dtTable.Rows.Count == 0) FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
        if(m_dtTable.Rows.Count > 0) {
          // Focus goes to the grid view only when rows exist.
          dataGrid1.View.Focus(); // 컨트롤에 포커스가 가면 엔터키로 수정윈도가 바로 열려버린다
        }
      }
      else {
        FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
      }
    }

    private void btnDel_Click(object sender, RoutedEventArgs e) {
      int delCount = 0;

      // Without delete authority this returns with no further prompt.
      if(!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true)) return;

      if(dataGrid1.SelectedItems.Count == 0) {
        MessageBox.Show(Properties.Resources.MSG_DEL_SELECT, GMod.GetApplicationProductName());
        return;
      }

      if(MsgBox.ShowYesNo(Properties.Resources.Str04967, Properties.Resources.Str04968) == MessageBoxResult.No) {
        dataGrid1.Focus();
        return;
      }

      ProgressDialog progress = null;
      // A progress dialog is shown only when more than one row is selected.
      if(dataGrid1.SelectedItems.Count > 1) {
        progress = new ProgressDialog();
        progress.Show(this.Owner, Properties.Resources.Str04026, dataGrid1.SelectedItems.Count);
      }
      foreach(DataRowView rv in dataGrid1.SelectedItems) {
        // A row dated on or before the last closing date stops the loop at that row; rows deleted
        // before it stay deleted, and this path does not re-query.
        if((DateTime.Compare((DateTime)rv["dealdate"], GVar.ConfigDB.LastClosingDate)) <= 0) {
          MessageBox.Show(Properties.Resources.Str06698 + "\n" + Properties.Resources.Str06699, GMod.GetApplicationProductName());
          if(progress != null) progress.Close();
          return;
        }
        if(RecDelete(rv) == true) delCount++;
        if(progress != null) progress.Increase();
      }

      if(progress != null) progress.Close();
      if(delCount > 0) {
        // Reports selected count against deleted count, for example 5 selected with 3 deleted.
        FloatMsg.Show("총 " + dataGrid1.SelectedItems.Count.ToString() + "건 중 " + delCount.ToString() + "건 삭제성공", false, 1000);
        RefreshSheet();
      }
      else {
        FloatMsg.Show(Properties.Resources.Str08336, false, 1000);
      }
      dataGrid1.Focus();
    }

    private bool RecDelete(DataRowView _rowView) {
      // A row without a usable midx, or with midx 0, is counted as not deleted.
      if(_rowView["midx"] == null || _rowView["midx"].ToString() == string.Empty) return false;
      DataRow row = _rowView.Row;
      if((int)row["midx"] == 0) { dataGrid1.Focus(); return false; }

      // The result of m_dbMst's delete decides whether the row is counted.
      if(m_dbMst.DeleteRow_BritetiaCST(row)) {
        return true;
      }
      else {
        return false;
      }
    }

    private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      if(e.RemovedItems.Count == 0) return;
      // Refills storehouses for the newly chosen office; the initial fill is skipped because no
      // item was removed.
      FillComboBoxUtil.Fill(this.cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(int.Parse(this.cmbOffice.SelectedValue.ToString())), FillComboBoxUtil.TopItemType.ALL, null);
    }

    private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      if(e.RemovedItems.Count == 0) return;
    }

    private void btnOption_Click(object sender, RoutedEventArgs e) {
      var win = new ProdMakeListMOptionWindow(m_cfgForm);
      win.Owner = this.Owner;
      var ret = win.ShowDialog();
      if(ret == true) {
        // The new option shows or hides the equipment panel and column; the query itself changes
        // on the next refresh.
        isCheckedPrevView = bool.Parse(m_cfgForm.GetValue("최종생산현황_이전자료조회", "False"));
        if (isCheckedPrevView) {
          this.dpLine.Visibility = Visibility.Collapsed;
          this.dataGrid1.SetColumnHidden("equip_name", true);
        }
        else {
          this.dpLine.Visibility = Visibility.Visible;
          this.dataGrid1.SetColumnHidden("equip_name", false);
        }
      }
    }

    private void cmbEquip_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      if (e.RemovedItems.Count == 0 || this.cmbEquip.Items.Count == 0) return;
      if (isCheckedPrevView) return;

      // Saves the selected index (not the value) and re-queries; ignored in previous-data mode,
      // where no equipment filter is applied.
      m_cfgForm.SetValue("cmbEquip", this.cmbEquip.SelectedIndex.ToString());
      this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

    }
  }
}
