/*
 * Lists sale_request rows filtered by the on-screen controls and lets the user move selected rows
 * through the shipping status chain. RefreshSheet builds a WHERE clause from the controls and
 * loads the rows into m_dtTable. It then runs three bulk queries for stock, reserved quantity and
 * set components, and fills in each row's stock and available quantity in memory. Each row is
 * marked 확정가능 or 확정불가, and one 확정불가 row marks its whole group_no. Each action button calls
 * ProcessSaleRequest with a target status and the statuses it may start from; failures are
 * collected in m_dtTable_Err and shown in a dialog. The chosen request statuses are saved to
 * m_cfgForm on close and restored by InitControls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Documents;

using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraScheduler;

using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using CallaVel.DbObject;
using CallaVel.BaseClasses;
using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace CallaVel
{
  /// <summary>
  /// Interaction logic for SaleRequestManageUC.xaml
  /// </summary>
  public partial class SaleRequestManageUC : MdiChildCommon
  {
    #region (멤버 변수)

    /// <summary>
    /// One component line of a set product: the child product code and how many of it one set uses.
    /// Both the in-memory set calculation in RefreshSheet and GetProductSetComponents build these.
    /// </summary>
    public class ProductComponent
    {
      public string ChildPcode { get; set; }
      public int ChildQty { get; set; }
    }

    /// <summary>
    /// Table helper used by ProcessSaleRequest to write a changed sale_request row back with
    /// UpdateRow.
    /// </summary>
    private SaleRequestTable m_db;
    /// <summary>
    /// Rows currently shown in dataGrid1. RefreshSheet replaces it on every query and disposes the
    /// old table. It stays null until the first query, so handlers that read it before a search
    /// must allow for null.
    /// </summary>
    private DataTable m_dtTable;
    /// <summary>
    /// Per-row failure messages from ProcessSaleRequest, with columns midx and msg. It is null
    /// until InitControls copies the empty shop-linker error table, and it is cleared at the start
    /// of each action.
    /// </summary>
    private DataTable m_dtTable_Err;

    /// <summary>
    /// Per-form settings store. It is read in InitControls, written in the Closing handler, and its
    /// ID keys both the grid layout config and the search-setup config.
    /// </summary>
    private IConfigManager m_cfgForm;
    private IConfigManager m_cfgGrid;

    /// <summary>
    /// Customer finder parameters, kept as a field so that changing the office combo can update
    /// Ocode on the same object and reassign it.
    /// </summary>
    private CustomersFindWindow.Params m_CustParams = new CustomersFindWindow.Params("");
    private ProductWasteSaveWindow.Params m_SaveParams = new ProductWasteSaveWindow.Params("");
    /// <summary>
    /// Search-field chooser behind txtFind. It is created in the constructor, filled in
    /// InitControls, used by RefreshSheet through GetSQL, and closed in the Closing handler.
    /// </summary>
    private FindSetupWindow m_FindSetupWindow;

    #endregion

    #region (화면 초기화)

    public SaleRequestManageUC()
    {
      InitializeComponent();

      // Form settings are keyed by the class name. The grid and find-setup settings are keyed by
      // this config's ID, so they follow the form config.
      m_cfgForm = GMod.GetUserConfig(GetType().Name);
      m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

      m_db = new SaleRequestTable(GVar.Db);
      m_dtTable_Err = null;

      // The find-setup window keeps its own recent settings under the form ID plus "_FindSetup".
      // It is created once here and reused on every btnFindSetup click.
      m_FindSetupWindow = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
    }

    private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
    {
      // InitControls returns false when LoadedCommon fails, and the form then closes before
      // anything is queried.
      if (!InitControls()) Close();
    }

    private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
    {
      // The view permission is checked after the content renders, not on Loaded, so controls are
      // already filled when a form without permission closes.
      if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE)) { Close(); return; }

      dtpDate.Focus();
    }

    private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
    {
      // The find-setup window is owned by this form's Owner, not by the form, so it is closed
      // explicitly here.
      m_FindSetupWindow.Close();

      ClosingCommon(m_cfgForm);

      // 그리드 레이아웃 설정 저장
      dataGrid1.MjSaveLayout();

      // Stores the selected status codes as comma-joined text, for example "0,1,3". InitControls
      // splits this back into an array and assigns it to EditValue.
      IEnumerable<string> SelectedRequestStatus = cmbRequestStatus.SelectedItems.Cast<DataRowView>().Select(drv => drv.Row[cmbRequestStatus.ValueMember].ToString());
      string fullText = String.Join(",", SelectedRequestStatus);
      m_cfgForm.SetValue("요청상태선택내역", fullText);
    }

    private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      // Each shortcut fires only with no modifier keys, and only then is the key marked handled.
      // F6 is accepted but does nothing.
      switch (e.Key)
      {
        case Key.Escape:
          if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
          {
            ControlsUtil.PerformClick(btnClose);
            e.Handled = true;
          }
          break;
        case Key.F5:
          if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
          {
            ControlsUtil.PerformClick(btnQuery);
            e.Handled = true;
          }
          break;
        case Key.F6:
          break;
        case Key.F7:
          if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
          {
            ControlsUtil.PerformClick(btnPrint);
            e.Handled = true;
          }
          break;
        case Key.F8:
          if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
          {
            ControlsUtil.PerformClick(btnExcel);
            e.Handled = true;
          }
          break;

      }
    }

    #endregion

    #region (컨트롤 이벤트 처리)

    private void btnPrint_Click(object sender, RoutedEventArgs e)
    {
      // 출력 권한 체크
      if (!GVar.Auth.GetValue("(GV)PrintYn")) { MsgBox.ShowInformation(Properties.Resources.Str11068); return; }

      // Printing needs loaded rows: m_dtTable is null before the first query and empty when the
      // last query found nothing.
      if (m_dtTable == null || m_dtTable.Rows.Count == 0)
      {
        MsgBox.ShowExclamation(Properties.Resources.Str05210);
        return;
      }

      var content = new MjDataGridPrintContent();

      content.Header.Title = this.Title;
      // The printed header repeats the current office and customer filter text so the printout
      // shows which subset it covers.
      content.Header.LeftText = Properties.Resources.Str00404 + " " + cmbOffice.Text;
      content.Header.CenterText = Properties.Resources.Str00032 + " " + fbCustomersBuy.Text;

      content.IsLandscape = true;

      dataGrid1.PrintDialog(content);
    }

    private void btnExcel_Click(object sender, RoutedEventArgs e)
    {
      GMod.ExportToExcel(dataGrid1);
    }

    private void btnQuery_Click(object sender, RoutedEventArgs e)
    {
      RefreshSheet();
    }

    private void btnClose_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // RemovedItems is empty when the combo gets its first selection during filling. That case is
      // skipped, because InitControls sets the customer finder's Ocode itself.
      if (e.RemovedItems.Count == 0) return;

      m_CustParams.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
      fbCustomersBuy.Parms = m_CustParams;
    }

    private void fbCustomersBuy_AfterFind(object sender, bool succ)
    {
      // Only a successful customer find re-runs the query. The product and employee finders
      // re-query whatever the result.
      if (!succ) return;

      // 조회버튼 '클릭'
      ControlsUtil.PerformClick(btnQuery);
    }

    private void fbProduct_AfterFind(object sender, bool succ)
    {
      // 조회버튼 '클릭'
      ControlsUtil.PerformClick(btnQuery);
    }

    private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
    {
      // Each time the product box gets focus, it re-applies the finder choice from PC config, so a
      // config change takes effect without reopening the form. The first branch always assigns new
      // params. The other two swap only when the current Params' text form names the other
      // finder's nested Params type.
      if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
      {
        var parms = new ProductDalvazoFindWindow.Params("");

        parms.IsAllowMultiSelect = true;
        parms.IsMultiQtyView = false;
        parms.Ocode = GVar.LoginUser.OfficeCode;

        fbProduct.Parms = parms;
      }
      else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
      {
        if (fbProduct.Parms.ToString() == "CallaVel.ProductInformalFindWindow+Params")
        {
          var parms = new ProductFindWindow.Params("");

          parms.IsAllowMultiSelect = true;
          parms.IsMultiQtyView = false;
          parms.Ocode = GVar.LoginUser.OfficeCode;

          fbProduct.Parms = parms;
        }
      }
      else
      {
        if (fbProduct.Parms.ToString() == "CallaVel.ProductFindWindow+Params")
        {
          var parms = new ProductInformalFindWindow.Params("");

          parms.IsAllowMultiSelect = true;
          parms.IsMultiQtyView = false;
          parms.Ocode = GVar.LoginUser.OfficeCode;

          fbProduct.Parms = parms;
        }
      }
    }

    private void CmbUserType_SelectionChanged(Object sender, SelectionChangedEventArgs e)
    {
      // Skips the first selection made while the combo is filled, so that filling does not start a
      // query.
      if (e.RemovedItems.Count == 0) return;
      ControlsUtil.PerformClick(btnQuery);
    }

    private void fbEmployees_AfterFind(object sender, bool succ)
    {
      ControlsUtil.PerformClick(btnQuery);
    }

    private bool InitControls()
    {
      // LoadedCommon must succeed before any control is filled; a false return makes the Loaded
      // handler close the form.
      if (!LoadedCommon(m_cfgForm)) return false;

      // The office combo source depends on the AddonOfficesDirector DB option. Either way the
      // login user's office is preselected, and a non-admin cannot change it.
      if (GVar.ConfigDB.AddonOfficesDirector)
        FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
      else
        FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);

      if (!GVar.LoginUser.IsAdmin) cmbOffice.IsEnabled = false;

      FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL);
      FillComboBoxUtil.Fill(cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"));
      FillComboBoxUtil.Fill(cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"));

      // 고객검색창 기본 셋팅
      m_CustParams = new CustomersFindWindow.Params("");
      m_CustParams.IsAllowMultiSelect = true;
      // This reads the office combo's selected value, so it must run after the combo is filled
      // above. int.Parse fails if the selected value is not numeric text.
      m_CustParams.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
      fbCustomersBuy.Parms = m_CustParams;

      if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
      {
        var parms = new ProductDalvazoFindWindow.Params("");

        parms.IsAllowMultiSelect = true;
        parms.IsMultiQtyView = false;
        parms.Ocode = GVar.LoginUser.OfficeCode;

        fbProduct.Parms = parms;
      }
      else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
      {
        var parms = new ProductFindWindow.Params("");

        parms.IsAllowMultiSelect = true;
        parms.IsMultiQtyView = false;
        parms.Ocode = GVar.LoginUser.OfficeCode;

        fbProduct.Parms = parms;
      }
      else
      {
        var parms = new ProductInformalFindWindow.Params("");

        parms.IsAllowMultiSelect = true;
        parms.IsMultiQtyView = false;
        parms.Ocode = GVar.LoginUser.OfficeCode;

        fbProduct.Parms = parms;
      }

      // The shop-type values 0 and 1 match the shop_type values used in the SQL joins and in
      // ProcessSaleRequest's label choice. All are selected by default, which applies no shop
      // filter.
      cmbShopType.Items.Add(new CheckedListBoxItem(0, "카페24"));
      cmbShopType.Items.Add(new CheckedListBoxItem(1, "플레이오토"));
      cmbShopType.SelectAllItems();

      // 요청상태 초기화
      DataTable requestStatusTable = new DataTable();
      // Status codes are stored as strings because the Closing handler and RefreshSheet read them
      // from the rows' code column as text and join them into SQL IN lists.
      requestStatusTable.Columns.Add("code", typeof(string));
      requestStatusTable.Columns.Add("name", typeof(string));

      requestStatusTable.Rows.Add((0).ToString(), "출고요청");
      requestStatusTable.Rows.Add((1).ToString(), "출고확정");
      requestStatusTable.Rows.Add((2).ToString(), "패킹중");
      requestStatusTable.Rows.Add((3).ToString(), "패킹완료");
      requestStatusTable.Rows.Add((4).ToString(), "출고완료");
      requestStatusTable.Rows.Add((5).ToString(), "수동출고");

      cmbRequestStatus.ItemsSource = requestStatusTable;
      cmbRequestStatus.ValueMember = "code";
      cmbRequestStatus.DisplayMember = "name";

      // An empty saved value means no saved choice, so every status is selected. Otherwise the
      // saved codes are trimmed, blank entries are dropped, and the result is applied as
      // EditValue.
      var saveReqeustStatus = m_cfgForm.GetValue("요청상태선택내역", "");
      if (String.IsNullOrEmpty(saveReqeustStatus))
        cmbRequestStatus.SelectAllItems();
      else
      {
        cmbRequestStatus.SelectedItems.Clear();

        string[] selectedRequestStatusArr =
          saveReqeustStatus.Split(',')
          .Select(x => x.Trim())
          .Where(x => !string.IsNullOrEmpty(x))
          .ToArray(); ;
        cmbRequestStatus.EditValue = selectedRequestStatusArr;
      }

      searchLimitBox.Setting(m_cfgForm);

      // 검색설정
      m_FindSetupWindow.AddA("p.code1", Properties.Resources.Str00081, FindSetupWindow.OperatorType.LIKE, true);
      m_FindSetupWindow.AddA("p.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.LIKE, true);
      m_FindSetupWindow.AddA("p.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
      m_FindSetupWindow.AddA("p.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);
      // These two search keys are not real columns. RefreshSheet rewrites each LIKE on them into
      // an OR over the order-name columns or the four phone columns.
      m_FindSetupWindow.AddA("주문자수취인", "주문자/수취인명", FindSetupWindow.OperatorType.LIKE, true);
      m_FindSetupWindow.AddA("연락처", "주문자/수취인 연락처", FindSetupWindow.OperatorType.LIKE, true);
      m_FindSetupWindow.LoadRecentSetting();
      m_FindSetupWindow.Owner = this.Owner;

      // Grid columns user_define1 to user_define10 get their headers from DB config. An empty name
      // falls back to a resource string followed by the index, for example index 3 gives that text
      // plus "3".
      for (int i = 1; i <= 10; i++)
      {
        string name = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i, "");

        if (name != string.Empty)
          dataGrid1.Columns["user_define" + i]!.Header = name;
        else
          dataGrid1.Columns["user_define" + i]!.Header = Properties.Resources.Str01794 + i;
      }

      // InitSpread runs after the headers are set and before the error table exists. A failure
      // anywhere above returns false only through LoadedCommon.
      InitSpread();

      m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();

      return true;
    }

    /// <summary>
    /// 그리드 초기화
    /// </summary>
    private void InitSpread()
    {
      // The quantity columns use the DB-configured number of decimal places for quantities.
      dataGrid1.SetMjStyle(m_cfgGrid, this);

      dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
      dataGrid1.SetColumnTypeNumber("packqty", GVar.ConfigDB.OptQtyDecNum);
      dataGrid1.SetColumnTypeNumber("keepqty", GVar.ConfigDB.OptQtyDecNum);
      dataGrid1.SetColumnTypeNumber("jego_qty", GVar.ConfigDB.OptQtyDecNum);
    }

    /// <summary>
    /// 화면 조회
    /// </summary>
    private void RefreshSheet()
    {
      // 쿼리 -----------------

      // M값 where -------
      var whr = string.Empty;

      // The date range is always added, so whr always starts with " AND". The later StartsWith
      // check therefore always turns it into a WHERE clause.
      whr += $" AND a.dealdate BETWEEN '{dtpDate.Text1:yyyy-MM-dd}' AND '{dtpDate.Text2:yyyy-MM-dd}'";

      // A multi-select finder result is appended after the column name as a ready-made clause.
      // With no multi result, a single code is compared with "=", and product code 0 or below adds
      // no filter.
      if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode is null)
      {
        if (fbCustomersBuy.Code != string.Empty) whr = whr + " AND a.ccode = " + fbCustomersBuy.Code;
      }
      else
      {
        whr += $" AND a.ccode {fbCustomersBuy.ResultMutiCode}";
      }

      if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode is null)
      {
        if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) whr = whr + " AND a.pcode = " + fbProduct.Code;
      }
      else
      {
        whr += $" AND a.pcode {fbProduct.ResultMutiCode}";
      }

      var shopTypestr = "";
      // The selected shop-type values are joined into an IN list. For example, selecting both
      // items gives "0,1,", which becomes "shop_type IN (0,1)".
      if (cmbShopType.SelectedItems.Count > 0)
      {
        foreach (CheckedListBoxItem checkedList_Item in cmbShopType.SelectedItems)
        {
          shopTypestr += checkedList_Item.Value + ",";
        }
      }
      else
      {
        shopTypestr = "ALL";
      }

      var shopType = shopTypestr.TrimEnd(',').Split(',');
      if (shopTypestr != "ALL")
      {
        string shopTypeResult = String.Join(",", shopType);
        whr = whr + " AND a.shop_type IN (" + shopTypeResult + ")";
      }

      var requestStatusStr = "";
      IEnumerable<string> requestStatusInSelectedItems = cmbRequestStatus.SelectedItems.Cast<DataRowView>().Select(drv => drv.Row[cmbRequestStatus.ValueMember].ToString());
      requestStatusStr = String.Join(",", requestStatusInSelectedItems);
      var requestStatus = requestStatusStr.TrimEnd(',').Split(',');
      // When either confirm radio is checked, the status selection is ignored and only status
      // REQUEST rows are fetched, since confirmability is computed only for those. Otherwise the
      // selected codes become an IN list.
      if (requestStatusStr != "ALL")
      {
        if (rdoConfirmable.IsChecked == true || rdoUnconfirmable.IsChecked == true)
        {
          // 출고요청건들만 조회하기
          whr += $" AND a.status = ({(int)SaleRequestType.REQUEST})";
        }
        else
        {
          string requestStatusReuslt = String.Join(",", requestStatus);
          whr = whr + " AND a.status IN (" + requestStatusReuslt + ")";
        }
      }

      if (!string.IsNullOrEmpty(txtRemarks.Text))
      {
        // Dashes are removed from both the input and the columns, so "12-34" and "1234" match each
        // other. Single quotes are doubled for the SQL literal.
        whr += $" AND (REPLACE(a.group_no, '-', '') LIKE '%{txtRemarks.Text.Replace("-", "").Replace("'", "''")}%'";
        whr += $" OR REPLACE(a.remarks, '-', '') LIKE '%{txtRemarks.Text.Replace("-", "").Replace("'", "''")}%')";
      }

      // Index 0 is the ALL item. A category match uses a prefix LIKE on code2, so a parent
      // category also matches its child codes.
      if (cmbProductCategory.SelectedIndex > 0)
        whr = whr + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";

      if (cmbProductGroup1.SelectedItems.Count > 0)
      {
        whr += $" AND p.prod_cate_code2 {FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1, false)}";
      }

      if (cmbProductGroup2.SelectedItems.Count > 0)
      {
        whr += $" AND p.prod_cate_code3 {FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2, false)}";
      }

      // [검색창]
      if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
      {
        // GetSQL returns a condition built from the chosen fields. The rewrite below matches only
        // if that condition contains the exact "key LIKE '%text%'" form with the same quote
        // doubling used for findText.
        var sql = m_FindSetupWindow.GetSQL(txtFind.Text, false, false);
        var findText = txtFind.Text.Replace("'", "''");
        if (sql.IndexOf("주문자수취인") > 0)
        {
          sql = sql.Replace("주문자수취인 LIKE '%" + findText + "%'", "a.order_name LIKE '%" + findText + "%' OR a.receiver_name LIKE '%" + findText + "%'");
        }
        if (sql.IndexOf("연락처") > 0)
        {
          sql = sql.Replace("연락처 LIKE '%" + findText + "%'", "a.order_tel LIKE '%" + findText + "%' OR a.order_hp LIKE '%" + findText + "%' OR a.receiver_tel LIKE '%" + findText + "%' OR a.receiver_hp LIKE '%" + findText + "%'");
        }
        whr = whr + " AND (" + sql + ")";
      }

      // The first 4 characters, the leading " AND", are dropped, which leaves " WHERE  a.dealdate
      // BETWEEN ...".
      if (whr.StartsWith(" AND")) whr = " WHERE " + whr.Substring(4, whr.Length - 4);
      // -------------------

      // 전체 SQL
      var qry = string.Empty;

      // jego_qty, keepqty, after_qty and net_qty are placeholders set to 0 here and filled per row
      // below. The four CASE columns split qty into one column per status 0 to 3, so a row shows
      // its qty only under its current status.
      qry += "SELECT a.code, a.shop_type, a.pcode";
      qry += " , CASE WHEN a.shop_type = 1 THEN pt.code ELSE c24.code END AS shop_key";
      qry += " , a.order_no, a.group_no, a.dealdate, a.confdate, a.ccode, c.code1 AS ccode1, c.comp_name, c.comp_alias";
      qry += " , p.code1 AS pcode1, p.code2 AS pcode2, p.name AS pname, p.norm AS pnorm, p.unit, p.packqty, p.set_yn";
      qry += " , a.qty, a.status, a.remarks";
      qry += " , 0 AS jego_qty, 0 AS non_qty, 0 AS after_qty, 0 AS net_qty, 0 AS keepqty";
      qry += " , CASE WHEN a.status = 0 THEN a.qty ELSE 0 END AS request_qty"; // 출고요청
      qry += " , CASE WHEN a.status = 1 THEN a.qty ELSE 0 END AS confirm_qty"; // 출고확정
      qry += " , CASE WHEN a.status = 2 THEN a.qty ELSE 0 END AS packstart_qty"; // 패킹중
      qry += " , CASE WHEN a.status = 3 THEN a.qty ELSE 0 END AS packdone_qty"; // 패킹완료
      qry += " , p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5";
      qry += " , p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
      // [환경설정]상품별 창고위치 정보가져오기
      if (GVar.ConfigDB.OptLoadplaceByStore == true)
      {
        qry += " , pl.loadplace AS loadplace";
      }
      else
      {
        qry += " , pd.loadplace AS loadplace";
      }
      qry += " , a.order_name, a.order_tel, a.order_hp, a.receiver_name, a.receiver_tel, a.receiver_hp";
      qry += " FROM sale_request AS a";
      qry += " INNER JOIN customers AS c ON a.ccode = c.code";
      qry += " INNER JOIN product_m AS p ON a.pcode = p.code";
      qry += " INNER JOIN product_d as pd ON p.code = pd.pcode AND pd.ocode = 1";
      qry += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
      // shop_key resolves against cafe24_key for shop_type 0 and playauto20_key for shop_type 1.
      // The SELECT CASE picks the matching table's code.
      qry += " LEFT JOIN cafe24_key AS c24 ON a.shop_type = 0 AND a.shop_key = c24.code";
      qry += " LEFT JOIN playauto20_key AS pt ON a.shop_type = 1 AND a.shop_key = pt.code";
      qry += " LEFT JOIN product_loadplace AS pl ON pl.ocode = pd.ocode AND pl.scode = 1 AND pd.pcode = pl.pcode";
      qry += whr;
      qry += " ORDER BY a.dealdate, a.shop_type, a.group_no";

      // With the limit box checked, the database helper wraps the query in a row limit of the
      // entered size.
      if (searchLimitBox.IsChecked)
        qry = GVar.Db.MakeSqlLimit(qry, searchLimitBox.GetIntValue());

      if (m_dtTable != null) m_dtTable.Dispose();
      m_dtTable = GVar.Db.GetDataTable(qry);

      // ReSharper disable once AssignNullToNotNullAttribute
      if (m_dtTable.Rows.Count == 0)
      {
        // Clearing ItemsSource on an empty result keeps rows from an earlier search from staying
        // on screen. The empty m_dtTable stays assigned, so later Rows.Count checks still work.
        dataGrid1.ItemsSource = null;
        FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
        return;
      }

      if (m_dtTable.Rows.Count > 0)
      {
        dataGrid1.View.Focus();
      }

      // jego_qty and keepqty already come from the SELECT, so only confirm_status is really added.
      // The checks guard against the query text changing.
      if (!m_dtTable.Columns.Contains("jego_qty"))
        m_dtTable.Columns.Add("jego_qty", typeof(Int32));
      if (!m_dtTable.Columns.Contains("keepqty"))
        m_dtTable.Columns.Add("keepqty", typeof(Int32));

      if (!m_dtTable.Columns.Contains("confirm_status"))
        m_dtTable.Columns.Add("confirm_status", typeof(string));

      // 재고수량 조회
      var sql2 = "";
      // Current stock for office 1 and warehouse 1 is loaded once into a dictionary keyed by pcode
      // text. ToDictionary throws if a pcode appears twice, so each pcode must have one
      // stock_current row there.
      sql2 += "SELECT pcode, qty ";
      sql2 += "FROM stock_current ";
      sql2 += "WHERE ocode=1 AND scode=1";

      var stockMap = GVar.Db.GetDataTable(sql2).AsEnumerable().ToDictionary(r => r["pcode"].ToString(), r => GMod.ConvertToInt(r["qty"]));

      // 모든 상품에 대한 예약수량 조회 (단일상품 + 세트 구성 포함)
      sql2 = "";
      // Reserved quantity sums statuses 1 to 3 (출고확정, 패킹중, 패킹완료). Set orders are also expanded
      // into their components. For example, 4 sets using 2 of product X add 8 to X alongside X's
      // direct requests.
      sql2 += "SELECT pcode, SUM(qty) AS qty ";
      sql2 += "FROM ( ";
      sql2 += "    SELECT pcode, qty ";
      sql2 += "    FROM sale_request ";
      sql2 += "    WHERE status IN (1,2,3) ";
      // 세트 구성품 예약수량
      sql2 += "    UNION ALL ";
      sql2 += "    SELECT s.child_pcode AS pcode, a.qty * s.child_qty ";
      sql2 += "    FROM sale_request a ";
      sql2 += "    JOIN product_set s ON a.pcode = s.parent_pcode ";
      sql2 += "    WHERE a.status IN (1,2,3) ";
      sql2 += ") t ";
      sql2 += "GROUP BY pcode";

      var reservedMap = GVar.Db.GetDataTable(sql2).AsEnumerable().ToDictionary(r => r["pcode"].ToString(), r => GMod.ConvertToInt(r["qty"]));

      // 모든 세트 구성 한 번에 조회(parent_pcode 기준)
      sql2 = "";
      // Every set's components are loaded once and grouped by parent code, so the row loop needs
      // no database calls.
      sql2 += "SELECT parent_pcode, child_pcode, child_qty ";
      sql2 += "FROM product_set";

      var allComponents = GVar.Db.GetDataTable(sql2)
          .AsEnumerable()
          .GroupBy(r => r["parent_pcode"].ToString())
          .ToDictionary(g => g.Key,
                        g => g.Select(r => new ProductComponent
                        {
                          ChildPcode = r["child_pcode"].ToString(),
                          ChildQty = Convert.ToInt32(r["child_qty"])
                        }).ToList());

      // 메모리 캐시로 재고/예약수량 가져오기 (DB 호출 없음)
      dataGrid1.BeginDataUpdate();

      // Tracks, for each group_no, whether every row of that group can be confirmed. A single
      // false makes the whole group false.
      var groupConfirmStatusMap = new Dictionary<string, bool>();

      foreach (DataRow row in m_dtTable.Rows)
      {
        string pcode = row["pcode"].ToString();
        // set_yn "1" marks a set product, whose stock is derived from its components.
        bool isSet = row["set_yn"].ToString() == "1";

        int stockQty = 0;
        int reservedQty = 0;

        if (!isSet)
        {
          // 단일상품
          int s = stockMap.ContainsKey(pcode) ? stockMap[pcode] : 0;
          // For a single product, jego_qty is the stock and keepqty is stock minus reserved. For
          // example, stock 10 and reserved 4 give keepqty 6.
          int r = reservedMap.ContainsKey(pcode) ? reservedMap[pcode] : 0;

          stockQty = s;
          reservedQty = s - r;
        }
        else
        {
          // 세트상품: 메모리에서 구성품 정보 가져오기
          if (allComponents.TryGetValue(pcode, out var components))
          {
            // 구성품별 재고/예약수량 계산
            int minStock = int.MaxValue;
            // For a set, each component allows stock / ChildQty sets, and the smallest of these
            // over all components wins. Example: A needs 2, stock 10, reserved 4, giving 5 and 3;
            // B needs 1, stock 7, reserved 0, giving 7 and 7. The result is jego_qty 5 and keepqty
            // 3. Integer division rounds down.
            int minReserved = int.MaxValue;

            foreach (var comp in components)
            {
              int s = stockMap.ContainsKey(comp.ChildPcode) ? stockMap[comp.ChildPcode] : 0;
              int r = reservedMap.ContainsKey(comp.ChildPcode) ? reservedMap[comp.ChildPcode] : 0;

              int possibleStock = s / comp.ChildQty;
              int possibleReserved = (s - r) / comp.ChildQty;

              if (possibleStock < minStock) minStock = possibleStock;
              if (possibleReserved < minReserved) minReserved = possibleReserved;
            }

            stockQty = minStock;
            reservedQty = minReserved;
          }
          else
          {
            // A set with no product_set rows has no components to build from, so it shows 0 stock
            // and 0 available.
            stockQty = 0;
            reservedQty = 0;
          }
        }

        // 그리드 컬럼 설정
        row["jego_qty"] = stockQty;
        // keepqty holds the quantity still free after reservations. The confirm check and the 출고확정
        // group check in ProcessSaleRequest both compare qty against it.
        row["keepqty"] = reservedQty;

        // 수량 차감
        int non_qty = GMod.ConvertToInt(row["non_qty"]);
        // non_qty and packdone_qty come from the row as loaded. after_qty and net_qty subtract
        // them from the stock figure.
        int packdone_qty = GMod.ConvertToInt(row["packdone_qty"]);

        row["after_qty"] = stockQty - non_qty;
        row["net_qty"] = stockQty - packdone_qty;

        // 확정 가능 여부
        bool canConfirm = reservedQty >= GMod.ConvertToInt(row["qty"]);
        // A row is confirmable when the free quantity covers its own qty. The check uses the
        // shared totals and does not subtract other rows shown in the same list.
        row["confirm_status"] = canConfirm ? "확정가능" : "확정불가";

        // 주문번호별 확정 가능 여부 체크 추가
        string qrOrderNo = row["group_no"].ToString();

        // The first row of a group sets the flag; later rows can only turn it false.
        if (!groupConfirmStatusMap.ContainsKey(qrOrderNo))
        {
          groupConfirmStatusMap[qrOrderNo] = canConfirm;
        }
        else
        {
          // 같은 주문번호 내 하나라도 못하는 경우 false 처리
          if (!canConfirm)
            groupConfirmStatusMap[qrOrderNo] = false;
        }
      }

      // Second pass: any group holding an unconfirmable row marks all of its rows 확정불가. For
      // example, a group with rows marked 확정가능 and 확정불가 ends with both marked 확정불가.
      foreach (DataRow row in m_dtTable.Rows)
      {
        string qrOrderNo = row["group_no"].ToString();
        if (!groupConfirmStatusMap[qrOrderNo])
        {
          row["confirm_status"] = "확정불가";
        }
      }

      dataGrid1.EndDataUpdate();

      // The confirm radios filter only the view. RefreshDataCount reads DefaultView.Count, so the
      // total shown counts the filtered rows.
      if (rdoConfirmable.IsChecked == true)
      {
        m_dtTable.DefaultView.RowFilter = "confirm_status = '확정가능'";
      }
      else if (rdoUnconfirmable.IsChecked == true)
      {
        m_dtTable.DefaultView.RowFilter = "confirm_status = '확정불가'";
      }
      else
      {
        m_dtTable.DefaultView.RowFilter = string.Empty;
      }

      dataGrid1.ItemsSource = m_dtTable;
      RefreshDataCount();
    }

    private void RefreshDataCount()
    {
      // The total comes from the filtered view, and the active count from the grid's current
      // selection.
      int totCount = m_dtTable.DefaultView.Count;
      int actCount = dataGrid1.SelectedItems.Count;

      txtDataCntAll.Text = totCount.ToString("#,##0");
      txtDataCntActive.Text = actCount.ToString("#,##0");
    }

    /// <summary>
    /// 재고부족 파악 기능
    /// </summary>
    private int GetStockQty(string _pcode)
    {
      // Reads the stock of a single product for office 1 and warehouse 1. It is used by the
      // per-row check in GetRequestInfo, which queries live values instead of the cached maps.
      string qry = "SELECT qty FROM stock_current WHERE pcode=" + _pcode + " AND ocode=1 AND scode=1";

      int ledQty = GMod.ConvertToInt(GVar.Db.ExecuteScalar(qry));

      return ledQty;
    }

    /// <summary>
    /// 기존 발주 건수, 추가대상 건수 모두 예약수량에 포함한다
    /// </summary>
    private int GetReservedQty(string pcode, int[] statuses)
    {
      // 1. 해당 pcode가 parent인 sale_request 수량(직접 예약)
      string qry1 = $"SELECT IFNULL(SUM(qty),0) FROM sale_request WHERE pcode={pcode} AND status IN ({string.Join(",", statuses)})";
      // Direct requests for this product in the given statuses. IFNULL makes no match sum to 0.
      int direct = GMod.ConvertToInt(GVar.Db.ExecuteScalar(qry1));

      // 2. 세트 구성에 포함된 상품(component)으로 예약된 수량
      // sale_request.pcode가 parent인 경우, product_set에서 child_pcode로 확장
      string qry2 =
          $@"SELECT IFNULL(SUM(a.qty * s.child_qty),0)
           FROM sale_request AS a
           INNER JOIN product_set AS s ON a.pcode = s.parent_pcode
           WHERE s.child_pcode={pcode} 
             AND a.status IN ({string.Join(",", statuses)})";
      // Adds quantities reserved through sets that contain this product. For example, direct 3
      // plus 4 sets using 2 each gives 3 + 8 = 11.
      int related = GMod.ConvertToInt(GVar.Db.ExecuteScalar(qry2));

      return direct + related;
    }

    private List<ProductComponent> GetProductSetComponents(string parentPcode)
    {
      // Loads one set's components on demand. An empty list means no product_set rows for that
      // parent.
      var list = new List<ProductComponent>();

      string sql =
          "SELECT child_pcode, child_qty " +
          "FROM product_set " +
          "WHERE parent_pcode=" + parentPcode;

      DataTable dt = GVar.Db.GetDataTable(sql);
      foreach (DataRow row in dt.Rows)
      {
        ProductComponent comp = new ProductComponent
        {
          ChildPcode = row["child_pcode"].ToString(),
          ChildQty = Convert.ToInt32(row["child_qty"])
        };
        list.Add(comp);
      }

      return list;
    }

    /// <summary>
    /// Only the active count is refreshed on selection changes; the total changes only with a new
    /// query.
    /// </summary>
    private void dataGrid1_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
    {
      int CntAct = dataGrid1.SelectedItems.Count;

      txtDataCntActive.Text = CntAct.ToString("#,##0");
    }

    /// <summary>
    /// Mouse selection may not raise SelectedItemChanged for every change, so the count is also
    /// refreshed on mouse up.
    /// </summary>
    private void dataGrid1_MouseUp(object sender, MouseButtonEventArgs e)
    {
      int CntAct = dataGrid1.SelectedItems.Count;

      txtDataCntActive.Text = CntAct.ToString("#,##0");
    }

    private void btnProduct_Click(object sender, RoutedEventArgs e)
    {
      // When the category popup confirms, the grid is cleared so the old results don't sit under a
      // changed product setup until the next query.
      if (new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH) { Owner = this.Owner }.ShowDialog() == true)
      {
        dataGrid1.ItemsSource = null;
      }
    }

    private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (e.RemovedItems.Count == 0) return;
    }

    private void cmbRequestStatus_PopupClosed(object sender, ClosePopupEventArgs e)
    {
      // Closing the popup with nothing selected reselects all, which keeps the status IN list from
      // being empty.
      if (e.CloseMode == PopupCloseMode.Normal && cmbRequestStatus.SelectedItems.Count == 0)
      {
        cmbRequestStatus.SelectAllItems(); // 전체 선택 처리
      }
    }

    private void txtRemarks_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Return)
      {
        // 조회버튼 '클릭'
        ControlsUtil.PerformClick(btnQuery);
        e.Handled = true;

        // After the query click, a null m_dtTable means no result table exists, so focus returns
        // to the remarks box for a new entry.
        if (m_dtTable == null)
        {
          txtRemarks.Focus();
          return;
        }
      }
    }

    private void cmbShopType_PopupClosed(object sender, ClosePopupEventArgs e)
    {
      // An empty shop-type selection closed normally becomes all selected, the same as no shop
      // filter.
      if (e.CloseMode == PopupCloseMode.Normal && cmbShopType.SelectedItems.Count == 0)
      {
        cmbShopType.SelectAllItems(); // 전체 선택 처리
      }
    }

    private void SetErrDataTable(DataRow _nRow, string _sMsg)
    {
      // Each error row stores the order number in midx with the message, in the error table's
      // layout that SLinkerErrDialog(3) displays.
      DataRow nRow = m_dtTable_Err.NewRow();

      nRow["midx"] = _nRow["order_no"].ToString();
      nRow["msg"] = _sMsg;

      m_dtTable_Err.Rows.Add(nRow);
    }

    private void ShowErrDataTable(string _sMsg)
    {
      new SLinkerErrDialog(3) { m_dtTable = m_dtTable_Err, m_TotalMsg = _sMsg, Owner = this.Owner }.ShowDialog();
    }

    private DataRow? GetRequestInfo(DataRow _nSLRow, string _actionName)
    {
      // Only 출고확정 re-checks stock against live database values. It uses the same single and set
      // formulas as RefreshSheet, counting statuses CONFIRM, PACKSTART and PACKDONE as reserved.
      // Returning null skips the row without an error entry.
      if (_actionName == "출고확정")
      {
        string pcode = _nSLRow["pcode"].ToString();
        var isSet = _nSLRow["set_yn"].ToString() == "1";

        int availableQty = 0;

        if (!isSet)
        {
          // 단일상품
          var stockQty = GetStockQty(pcode);
          var reservedQty = GetReservedQty(pcode, new[] { (int)SaleRequestType.CONFIRM, (int)SaleRequestType.PACKSTART, (int)SaleRequestType.PACKDONE }); // 이미 예약된 수량

          // Example: stock 10 and reserved 7 give 3 available, so a row with qty 5 returns null.
          availableQty = stockQty - reservedQty;
        }
        else
        {
          // 세트상품
          var components = GetProductSetComponents(pcode); // 세트 구성품 리스트 가져오기

          // For a set, the smallest whole number of sets that all components allow. minPossible is
          // computed but only minAvailable decides.
          int minPossible = int.MaxValue;
          int minAvailable = int.MaxValue;

          foreach (var comp in components)
          {
            int childStock = GetStockQty(comp.ChildPcode);
            int childReserved = GetReservedQty(comp.ChildPcode, new[] { (int)SaleRequestType.CONFIRM, (int)SaleRequestType.PACKSTART, (int)SaleRequestType.PACKDONE });

            int possibleBySet = childStock / comp.ChildQty;
            int availableBySet = (childStock - childReserved) / comp.ChildQty;

            if (possibleBySet < minPossible) minPossible = possibleBySet;
            if (availableBySet < minAvailable) minAvailable = availableBySet;
          }

          availableQty = minAvailable;
        }

        // The request must fit in full; a partial confirm is not possible.
        if (GMod.ConvertToInt(_nSLRow["qty"]) > availableQty)
        {
          return null;
        }
      }

      string qry = string.Empty;
      DataTable? dt = null;
      DataRow? nRow = null;

      // Looks up the stored request by shop_type plus order_no and doubles quotes in the order
      // number. Only an exact single match is returned; zero or several matches give null.
      qry = "SELECT a.*";
      qry = qry + " FROM sale_request AS a";
      qry = qry + " WHERE 1=1";
      qry = qry + string.Format("   AND a.shop_type = '{0}'", _nSLRow["shop_type"]);
      qry = qry + string.Format("   AND a.order_no  = '{0}'", _nSLRow["order_no"].ToString().Replace("'", "''"));

      dt = GVar.Db.GetDataTable(qry);
      if (dt == null) return null;

      if (dt.Rows.Count == 1) nRow = dt.Rows[0];

      return nRow;
    }

    private void btnConfirm_Click(object sender, RoutedEventArgs e)
    {
      // Only confirm and its cancel reload the grid afterwards, which recomputes stock and group
      // status. The other actions rely on the in-place row updates made by ProcessSaleRequest.
      ProcessSaleRequest(
          targetStatus: SaleRequestType.CONFIRM,
          allowedStatuses: new SaleRequestType[] { SaleRequestType.REQUEST },
          actionName: "출고확정",
          errorMsgTemplate: "출고요청 상태가 아닙니다."
      );
      RefreshSheet();
    }

    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
      // rollbackStatus equals targetStatus in every cancel call shown here; the name marks the
      // action as a reversal.
      ProcessSaleRequest(
          targetStatus: SaleRequestType.REQUEST,
          allowedStatuses: new SaleRequestType[] { SaleRequestType.CONFIRM },
          rollbackStatus: SaleRequestType.REQUEST,
          actionName: "출고확정 취소",
          errorMsgTemplate: "출고확정 상태가 아닙니다."
      );
      RefreshSheet();
    }

    private void btnManual_Click(object sender, RoutedEventArgs e)
    {
      ProcessSaleRequest(
          targetStatus: SaleRequestType.MANUAL,
          allowedStatuses: new SaleRequestType[] { SaleRequestType.PACKDONE },
          actionName: "수동출고",
          errorMsgTemplate: "패킹완료 상태가 아닙니다."
      );

    }
    private void btnManualCancel_Click(object sender, RoutedEventArgs e)
    {
      ProcessSaleRequest(
          targetStatus: SaleRequestType.PACKDONE,
          allowedStatuses: new SaleRequestType[] { SaleRequestType.MANUAL },
          rollbackStatus: SaleRequestType.PACKDONE,
          actionName: "수동출고 취소",
          errorMsgTemplate: "수동출고 상태가 아닙니다."
      );

    }

    private void btnPackStart_Click(object sender, RoutedEventArgs e)
    {
      ProcessSaleRequest(
          targetStatus: SaleRequestType.PACKSTART,
          allowedStatuses: new SaleRequestType[] { SaleRequestType.CONFIRM },
          actionName: "패킹중",
          errorMsgTemplate: "출고확정 상태가 아닙니다."
      );
    }
    private void btnPackStop_Click(object sender, RoutedEventArgs e)
    {
      ProcessSaleRequest(
          targetStatus: SaleRequestType.CONFIRM,
          allowedStatuses: new SaleRequestType[] { SaleRequestType.PACKSTART },
          rollbackStatus: SaleRequestType.CONFIRM,
          actionName: "패킹중 취소",
          errorMsgTemplate: "패킹중 상태가 아닙니다."
      );
    }

    private void btnPackDone_Click(object sender, RoutedEventArgs e)
    {
      ProcessSaleRequest(
          targetStatus: SaleRequestType.PACKDONE,
          allowedStatuses: new SaleRequestType[] { SaleRequestType.PACKSTART },
          actionName: "패킹완료",
          errorMsgTemplate: "패킹중 상태가 아닙니다."
      );
    }

    private void btnPackUndo_Click(object sender, RoutedEventArgs e)
    {
      ProcessSaleRequest(
          targetStatus: SaleRequestType.PACKSTART,
          allowedStatuses: new SaleRequestType[] { SaleRequestType.PACKDONE },
          rollbackStatus: SaleRequestType.PACKSTART,
          actionName: "패킹완료 취소",
          errorMsgTemplate: "패킹완료 상태가 아닙니다."
      );
    }

    /// <summary>
    /// Shared status-change routine behind every action button. Each selected row is checked
    /// against allowedStatuses using its current database status, not the grid value. The row is
    /// then written through m_db.UpdateRow, and the grid row is changed only when that write
    /// succeeds.
    /// </summary>
    private void ProcessSaleRequest(
    SaleRequestType targetStatus,
    SaleRequestType[] allowedStatuses,
    string actionName,
    string errorMsgTemplate,
    SaleRequestType? rollbackStatus = null)
    {
      // The input permission is required; without it the routine returns silently.
      if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT)) { return; }

      if (dataGrid1.SelectedItems.Count == 0)
      {
        MessageBox.Show("[" + actionName + "]처리할 내역을 선택하여 주십시오.", Properties.Resources.Str01055);
        return;
      }

      // -------------현재시간-------------
      var nowTime = DateTime.Now;

      // Confirming asks for a date through the order-to-sale dialog and stores it as confdate. 패킹중
      // 취소 also targets CONFIRM but only reverts status, so it is excluded. Cancelling the dialog
      // aborts before any row is touched.
      if (targetStatus == SaleRequestType.CONFIRM && actionName != "패킹중 취소")
      {
        ShopMallOrderToSaleDialog dialog = new ShopMallOrderToSaleDialog(false, false, false);
        dialog.Owner = this.Owner;
        dialog.m_iOcode = 1;

        var result = dialog.ShowDialog();
        if (result != true) return;

        nowTime = dialog.ResultDate;
      }
      // Moving to PACKDONE needs two yes answers first. 수동출고 취소 also targets PACKDONE as a
      // reversal, so it skips them.
      if (targetStatus == SaleRequestType.PACKDONE && actionName != "수동출고 취소")
      {
        if (MsgBox.ShowYesNo("발주 관리자의 발주 마감을 확인하였습니까? 미확인시 발주가 누락 됩니다.") != MessageBoxResult.Yes) return;
        if (MsgBox.ShowYesNo("패킹 상품들을 전부 패킹장으로 이동하였습니까? 미 이동시 창고 재고와 최종재고가 달라 혼선이 발생합니다.") != MessageBoxResult.Yes) return;
      }

      // -------------------------------------

      m_dtTable_Err.Clear();

      // totalCount counts rows that reach the database lookup. Rows skipped by the 출고확정 group
      // check are not counted.
      int succCount = 0;
      int totalCount = 0;

      var hasRequest = false;

      var progress = new ProgressDialog();
      progress.Show(this.Owner, actionName + " 처리중...", dataGrid1.SelectedItems.Count);

      foreach (DataRowView item in dataGrid1.SelectedItems)
      {
        if (actionName == "출고확정")
        {
          // For 출고확정, a row is skipped when any loaded row of its group_no has qty greater than
          // keepqty, so an order is confirmed whole or not at all. For example, a group with rows
          // qty 2 / keepqty 5 and qty 4 / keepqty 3 is skipped entirely.
          var isKeepAll = m_dtTable.Select($"group_no='{item["group_no"]}' AND qty > keepqty").Length == 0;
          if (!isKeepAll) continue;
        }

        totalCount++;

        var nSLRow = item.Row;
        // A null result means the live stock check failed or no single matching request was found.
        // Such a row counts toward totalCount but adds neither a success nor an error row.
        var nRow = GetRequestInfo(nSLRow, actionName);
        if (nRow != null)
        {
          var nowStatus = (SaleRequestType)GMod.ConvertToInt(nRow["status"]);
          // shop_type 0 is labelled 카페24 and any other value 플레이오토 in error messages.
          var sType = GMod.ConvertToInt(nSLRow["shop_type"]) == 0 ? "카페24" : "플레이오토";
          var ordNo = nSLRow["order_no"].ToString();

          if (!allowedStatuses.Contains(nowStatus))
          {
            SetErrDataTable(nSLRow, $"{sType} 주문자료: [{ordNo}] {errorMsgTemplate}");
            progress.Increase();
            continue;
          }

          // Confirmation stamps the chosen date; any move back to REQUEST clears confdate to
          // DBNull.
          if (targetStatus == SaleRequestType.CONFIRM && actionName != "패킹중 취소")
          {
            nRow["confdate"] = nowTime; // 3. 픽업시간 기준으로 날짜 추가
          }
          else
          {
            if (targetStatus == SaleRequestType.PACKSTART && nowStatus == SaleRequestType.REQUEST)
            {
              hasRequest = true;
              progress.Increase();
              continue;
            }
            if (targetStatus == SaleRequestType.REQUEST)
            {
              nRow["confdate"] = DBNull.Value;
            }
          }

          // Uses rollbackStatus when given, else targetStatus.
          SaleRequestType status = rollbackStatus ?? targetStatus;

          nRow["status"] = (int)status;

          // The grid row is updated only after a successful write, and AcceptChanges keeps the
          // edit from showing as pending. A failed write leaves the grid as it was and is not
          // logged.
          if (m_db.UpdateRow(nRow))
          {
            //... 그리드에 반영
            nSLRow["confdate"] = nRow["confdate"];
            nSLRow["status"] = (int)status;
            nSLRow.AcceptChanges();
            succCount++;
          }

          // 프로그래스바 카운트
          progress.Increase();
        }
      }
      progress.Close();

      if (hasRequest && targetStatus == SaleRequestType.CONFIRM)
      {
        MsgBox.ShowExclamation($"출고요청상태건이 포함되어있습니다. 선택해제 후 처리 바랍니다.");
      }

      string message = $"※ [{actionName}] 처리대상 {totalCount}건 중 {succCount}건 성공";
      // With any error rows, the dialog shows them with the summary. Otherwise the summary appears
      // briefly as a floating message, for example "처리대상 5건 중 4건 성공".
      if (m_dtTable_Err.Rows.Count > 0)
      {
        ShowErrDataTable(message);
      }
      else
      {
        FloatMsg.Show(message, this, false, 1000);
      }

      dataGrid1.Focus();
    }

    private void txtFind_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Return)
      {
        // 조회버튼 '클릭'
        ControlsUtil.PerformClick(btnQuery);
        // RefreshSheet always assigns m_dtTable, so Rows is available here; with zero results
        // focus returns to the search box.
        e.Handled = true;

        // 자료가 없을 시 돈보기 포커스
        if (m_dtTable.Rows.Count == 0)
          txtFind.Focus();
      }
    }

    private void txtFind_GotFocus(object sender, RoutedEventArgs e)
    {
      txtFind.SelectAll();
    }

    private void txtFind_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // [GOTFOCUS에서 전체선택 되도록]
      var tb = sender as System.Windows.Controls.TextBox;
      // The first click on an unfocused box is swallowed and focus is set directly. Otherwise the
      // click would place the caret and undo the SelectAll done in GotFocus.
      if (tb != null && !tb.IsKeyboardFocusWithin)
      {
        e.Handled = true;
        txtFind.Focus();
      }
    }

    private void RadioButton_Click(object sender, RoutedEventArgs e)
    {
      // Switching between all, confirmable and unconfirmable re-runs the full query, because the
      // confirm radios also change the status filter in the SQL.
      RefreshSheet();
    }

    private void btnFindSetup_Click(object sender, RoutedEventArgs e)
    {
      m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
    }

    private void cmbProductGroup1_PopupClosed(object sender, ClosePopupEventArgs e)
    {
      if (e.CloseMode == PopupCloseMode.Normal && cmbProductGroup1.SelectedItems.Count == 0)
      {
        cmbProductGroup1.SelectAllItems(); // 전체 선택 처리
      }
    }

    private void cmbProductGroup2_PopupClosed(object sender, ClosePopupEventArgs e)
    {
      if (e.CloseMode == PopupCloseMode.Normal && cmbProductGroup2.SelectedItems.Count == 0)
      {
        cmbProductGroup2.SelectAllItems(); // 전체 선택 처리
      }
    }
    #endregion

    #region (그리드 서브 함수)

    /// <summary>
    /// IN절 생성 함수, dt= datatable, columnName = in절 생성할 열이름, id int형식의 데이터
    /// </summary>
    private string GenerateInClause(DataTable dt, string columnName)
    {
      // Builds a clause suffix from distinct sorted int values. For example, 5, 3, 5 gives "in
      // (3,5)". Field<int> requires every value to be a non-null int.
      var uniqueIds =
          dt.AsEnumerable()
            .Select(row => row.Field<int>(columnName))
            .Distinct()
            .OrderBy(v => v)
            .Select(v => v.ToString());

      return $"in ({string.Join(",", uniqueIds)})";
    }

    /// <summary>
    /// 미입발주건 잔량 가져오기
    /// </summary>
    private void GetBuyQtyListTable(string _sMultiPcode, out DataTable _ReturnDt)
    {
      // Sums the open quantity qty minus out_tot_qty per product over office 1 orders and keeps
      // only products with a positive remainder. An empty _sMultiPcode applies no product filter;
      // otherwise it is appended after d.pcode as a clause such as GenerateInClause returns.
      _ReturnDt = null;

      string qry = string.Empty;

      qry = "SELECT d.pcode, SUM(d.qty - d.out_tot_qty) AS non_qty";
      qry = qry + " FROM buy_ord_m AS m";
      qry = qry + " INNER JOIN buy_ord_d AS d ON m.midx = d.midx";
      qry = qry + " WHERE m.ocode = 1";

      if (_sMultiPcode != "")
      {
        qry += $" AND d.pcode {_sMultiPcode}";
      }

      qry = qry + " GROUP BY d.pcode";
      qry = qry + " HAVING SUM(d.qty - d.out_tot_qty) > 0";

      _ReturnDt = GVar.Db.GetDataTable(qry);
    }
    #endregion  
  }
}
