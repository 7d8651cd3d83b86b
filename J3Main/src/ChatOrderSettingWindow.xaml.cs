/*
 * Maintains two mapping lists side by side: customer_mappings rows that tie a person ID and name
 * to a customer, and product_aliases rows that tie alias text to a product. Each list has its own
 * grid, DataTable, grid config and FindSetupWindow, and both work the same way. RefreshSheet
 * builds a SELECT from the search box, the selected search columns and the F2 picker, then binds
 * the result to the grid. Editing the name column opens a finder in the Validate handler, which
 * stores the chosen code in the row; CellValueChanged then writes that code back with an UPDATE,
 * or reloads the grid if the write fails.
 */
namespace J3Main
{
  using System;
  using System.Data;
  using System.Linq;
  using System.Windows;
  using System.Windows.Input;

  using J3Main.BaseClasses;
  using J3Main.DbObject;
  using J3Main.Properties;
  using J3Main.UserControls;

  using DevExpress.Data;
  using DevExpress.Xpf.Grid;

  using MjLib;
  using MjWpfControls;
  using MjWpfForms;

  public partial class ChatOrderSettingWindow : Window
  {
    OptionWindowHelper m_helper;
    IConfigManager m_cfgForm;
    IConfigManager m_cfgGrid_Cust;
    IConfigManager m_cfgGrid_Prod;
    /// <summary>
    /// Tables currently bound to the two grids; each refresh disposes the old one and replaces it,
    /// and the sort, save and delete handlers index into them by list-source row.
    /// </summary>
    DataTable m_dtTable_Cust;
    DataTable m_dtTable_Prod;
    bool m_ChangeYn;  // 화면 변경유무
    /// <summary>
    /// Search-column pickers; their selected columns and operators turn the text in txtFindCust or
    /// txtFindProd into a SQL condition.
    /// </summary>
    FindSetupWindow m_FindSetupWindow_Cust;
    FindSetupWindow m_FindSetupWindow_Prod;

    public ChatOrderSettingWindow(IConfigManager _cfgForm)
    {
      InitializeComponent();
      m_helper = new OptionWindowHelper(_cfgForm);
      m_cfgForm = _cfgForm;
      // Every per-user setting is keyed by the form config's ID plus a fixed suffix, so the two
      // grids and the two search pickers keep separate saved layouts and selections.
      m_cfgGrid_Cust = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_OptionCust");
      m_cfgGrid_Prod = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_OptionProd");
      m_FindSetupWindow_Cust = new FindSetupWindow(
        GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup_Cust"));
      m_FindSetupWindow_Prod = new FindSetupWindow(
        GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup_Prod"));
      m_ChangeYn = false;
    }

    #region "기본이벤트"
    /// <summary>
    /// 화면 로딩때
    /// </summary>
    void Window_Loaded(object sender, RoutedEventArgs e)
    {
      // If the shared load routine reports failure, the window closes at once, before any picker,
      // search column or grid is set up.
      if (!GMod.WindowLoadedCommon(this, m_cfgForm))
      {
        Close();
        return;
      }

      //공통_F2.고객.검색창
      CustomersFindWindow.Params paramsC = new CustomersFindWindow.Params("");
      paramsC.BizMode = BizMode.SALE;
      paramsC.Ocode = GVar.LoginUser.OfficeCode;
      fbCustomer.Parms = paramsC;

      //공통_F2.상품.검색창
      if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
      {
        // The PC setting chooses between the full and the informal product finder; bool.Parse
        // accepts only True or False, ignoring case, so any other stored text throws here.
        ProductFindWindow.Params param = new ProductFindWindow.Params("");
        param.IsAllowMultiSelect = true;
        param.IsMultiQtyView = false;
        fbProduct.Parms = param;
      }
      else
      {
        ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params("");
        param.IsAllowMultiSelect = true;
        param.IsMultiQtyView = false;
        fbProduct.Parms = param;
      }

      //공통_F2.고객.검색창
      m_FindSetupWindow_Cust.AddA("b.code1", "거래처코드", FindSetupWindow.OperatorType.EQUAL, true);
      m_FindSetupWindow_Cust.AddA("b.comp_name", "거래처명", FindSetupWindow.OperatorType.LIKE, true);
      m_FindSetupWindow_Cust.AddA("a.person_id", "고객ID", FindSetupWindow.OperatorType.LIKE, false);
      m_FindSetupWindow_Cust.AddA("a.person_name_cache", "고객명", FindSetupWindow.OperatorType.LIKE, false);
      m_FindSetupWindow_Cust.LoadRecentSetting();
      m_FindSetupWindow_Cust.Owner = this.Owner;

      //공통_F2.상품.검색창
      m_FindSetupWindow_Prod.AddA("b.code1", "상품코드", FindSetupWindow.OperatorType.EQUAL, true);
      m_FindSetupWindow_Prod.AddA("b.name", "상품명", FindSetupWindow.OperatorType.LIKE, true);
      m_FindSetupWindow_Prod.AddA("b.norm", "규격", FindSetupWindow.OperatorType.LIKE, false);
      m_FindSetupWindow_Prod.AddA("a.alias_text", "별칭 표현", FindSetupWindow.OperatorType.LIKE, false);
      m_FindSetupWindow_Prod.LoadRecentSetting();
      m_FindSetupWindow_Prod.Owner = this.Owner;

      // Grid styling is applied before the first refresh binds data. After this load, only F5, the
      // search boxes, the pickers, the product delete and failed saves reload the sheets.
      InitSpread();
      RefreshSheet_Cust();
      RefreshSheet_Prod();
    }

    /// <summary>
    /// 화면 닫힐때
    /// </summary>
    void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // The pickers are separate windows, so they are closed explicitly; grid layouts are saved
      // after the common closing routine runs.
      m_FindSetupWindow_Cust.Close();
      m_FindSetupWindow_Prod.Close();
      GMod.WindowClosingCommon(this, m_cfgForm);
      dataGrid_Cust.MjSaveLayout();
      dataGrid_Prod.MjSaveLayout();

    }

    //단축키 F5 눌렀을 때
    void Window_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      // F5 reloads both grids, whichever one has focus.
      if (e.Key == Key.F5)
      {
        this.RefreshSheet_Cust();
        this.RefreshSheet_Prod();
      }
    }
    #endregion

    void InitSpread()
    {
      dataGrid_Cust.SetMjStyle(m_cfgGrid_Cust, this);
      dataGrid_Prod.SetMjStyle(m_cfgGrid_Prod, this);
    }

    void RefreshSheet_Cust()
    {
      String sql = GetSqlSelect_Cust();

      // 찾기 조건
      String sWhere = String.Empty;
      // Conditions are collected as a chain of " AND ..." clauses. Free text counts only when at
      // least one search column is selected in the picker, and the customer picker adds an exact
      // customer_code match with the code inserted unquoted.
      if (txtFindCust.Text != String.Empty && m_FindSetupWindow_Cust.SelCount() > 0)
        sWhere += " AND (" + m_FindSetupWindow_Cust.GetSQL(txtFindCust.Text) + ")";
      if (fbCustomer.Code != "")              // 고객 필터링
        sWhere += String.Format(" AND a.customer_code = {0}", fbCustomer.Code);

      // 찾기 실행
      if (sWhere != String.Empty)
        sql += " WHERE" + sWhere.Substring(4);

      // When conditions exist, the WHERE is formed by cutting the first four characters, the
      // leading " AND", from sWhere: " AND a.customer_code = 7" becomes " WHERE a.customer_code =
      // 7".
      sql += " ORDER BY a.person_name_cache";

      // The previous table is disposed before it is replaced. The primary key on code, the midx
      // alias, lets deleted rows later be found by that value.
      if (m_dtTable_Cust != null)
        m_dtTable_Cust.Dispose();
      m_dtTable_Cust = GVar.Db.GetDataTable(sql, true);
      GVar.Db.CreateTablePrimaryKey(m_dtTable_Cust, "code");
      dataGrid_Cust.ItemsSource = m_dtTable_Cust;

    }
    /// <summary>
    /// The aliases are used elsewhere: code is midx and the key for UPDATE and DELETE, ccode holds
    /// the customer_code that RecSave_Cust writes back, and comp_name is the only column whose
    /// changes trigger a save.
    /// </summary>
    string GetSqlSelect_Cust()
    {
      return
        "SELECT a.midx AS code, a.customer_code AS ccode," +
        " a.person_id AS mb_id, a.person_name_cache AS od_name, a.channel_id," +
        " b.code1, b.comp_name" +
        " FROM customer_mappings AS a" +
        " INNER JOIN customers AS b ON a.customer_code = b.code";
    }

    /// <summary>
    /// 항상 정렬 가장 나중에 오게끔 처리
    /// </summary>
    private void dataGrid_Cust_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
    {
      // This is the list-source index of the table's last row. With 10 rows it is 9; with an empty
      // table it is -1, which matches no row, so sorting falls back to the default.
      int maxRowIndex = m_dtTable_Cust.Rows.Count - 1;
      e.Handled = true;

      // When either compared row is that last row, the result is set by hand. Its sign flips with
      // the sort direction so that row 9 stays at the end both ways; every other pair is left to
      // the grid by clearing Handled.
      if (e.ListSourceRowIndex1 == maxRowIndex)
      {
        e.Result = (e.SortOrder == ColumnSortOrder.Ascending ? 1 : -1);
        return;
      }
      if (e.ListSourceRowIndex2 == maxRowIndex)
      {
        e.Result = (e.SortOrder == ColumnSortOrder.Ascending ? -1 : 1);
        return;
      }

      e.Handled = false;
    }

    //거래처명 검색
    private void GridColumnCname_Validate1(object sender, GridCellValidationEventArgs e)
    {
      // Runs when a comp_name cell is validated: the typed text seeds a single-select customer
      // finder, which may add new customers, for the login user's office.
      CustomersFindWindow.Params param = new CustomersFindWindow.Params(
        (e.Value == null) ? String.Empty : e.Value.ToString());
      param.IsAllowAddNew = true;
      param.IsAllowMultiSelect = false;
      param.BizMode = BizMode.SALE;
      param.Ocode = GVar.LoginUser.OfficeCode;
      DataRow dr = J3Main.DbObject.CustomersTable.ShowFindWindow(new CustomersTable.DataFind(), param, GetWindow(this));
      // On a pick, the name goes into the open editor while ccode and code1 are set on the focused
      // row. That way ccode already holds the new code when the comp_name change reaches
      // CellValueChanged and RecSave_Cust.
      if (dr != null)
      {
        dataGrid_Cust.View.ActiveEditor.EditValue = dr["comp_name"];
        dataGrid_Cust.SetFocusedRowCellValue("ccode", dr["code"]);
        dataGrid_Cust.SetFocusedRowCellValue("code1", dr["code1"]);
      }
      else
      {
        // On cancel, the editor closes without a value; if Enter started it, the current cell is
        // kept instead of moving on.
        dataGrid_Cust.View.HideEditor();
        if (dataGrid_Cust.IsEnterKeyPressed)
          dataGrid_Cust.StayCurrentCell(e);
      }
    }

    //엔터치면 검색창이 열리도록 그리드 이벤트
    private void DataView_Cust_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      // Only Enter pressed in the comp_name column is handled.
      if (e.Key != Key.Return) return;

      if (!new string[] { "comp_name" }.Contains(dataGrid_Cust.CurrentColumn.FieldName))
        return;

      string sKey = String.Empty;
      string sEditValue = String.Empty;
      if (dataGrid_Cust.GetFocusedValue() != null)
        sKey = dataGrid_Cust.GetFocusedValue().ToString();
      if (dataGrid_Cust.View.ActiveEditor != null
          && dataGrid_Cust.View.ActiveEditor.EditValue != null)
        sEditValue = dataGrid_Cust.View.ActiveEditor.EditValue.ToString();

      // When both the focused cell and the editor are empty, assigning 1 and then an empty string
      // makes the last assignment a real change of value, which is what the note below relies on.
      if (sKey == String.Empty && sEditValue == String.Empty
          && dataGrid_Cust.View.ActiveEditor != null)
      {
        //ChangedEditValue 이벤트를 일으키려면 여기서 해줘야 함!! 도무지 왜지~~?
        dataGrid_Cust.View.ActiveEditor.EditValue = 1;
        dataGrid_Cust.View.ActiveEditor.EditValue = String.Empty;
      }
    }

    private void DataView_Cust_CellValueChanged(object sender, CellValueChangedEventArgs e)
    {
      if (e.OldValue == e.Value) return; //값변동이 없으면
      if (e.Column.FieldName != "comp_name") return; //거래처명 컬럼이 아니면

      //매핑 수정
      if (RecSave_Cust(dataGrid_Cust.GetListIndexByRowHandle(e.RowHandle)))
      {
        // The row handle was converted to a DataTable index, so sorting or filtering in the grid
        // still saves the right row. After a save, focus moves to the next row for quick entry.
        FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this, false);
        DataView_Cust.MoveNextRow();
        dataGrid_Cust.View.Focus();
      }
      else
      {
        // On failure, the whole sheet is reloaded from the database, replacing the name and codes
        // the finder put into the row.
        FloatMsg.Show("매핑정보 수정이 실패하였습니다.", this, false);
        this.Cursor = Cursors.Wait;
        RefreshSheet_Cust();      // 원상복구
        this.Cursor = Cursors.Arrow;
      }
    }

    private bool RecSave_Cust(int _iRow)
    {
      // Writes the row's ccode into customer_code for the mapping whose midx equals code. Both
      // values go into the SQL as they are, without quotes, and any negative result from
      // ExecuteNonQuerySilent counts as failure.
      DataRow dr = m_dtTable_Cust.Rows[_iRow];
      string sql = "UPDATE customer_mappings SET";
      sql += " customer_code = " + dr["ccode"];
      sql += " WHERE midx = " + dr["code"];

      if (GVar.Db.ExecuteNonQuerySilent(sql) < 0) return false;
      m_ChangeYn = true;
      return true;
    }

    //그리드에 포커스가 가면 편집모드로 바꾸기 위해
    private void DataView_Cust_GotFocus(object sender, RoutedEventArgs e)
    {
      // Edit mode opens only when the table exists and has rows, so an unloaded or empty grid is
      // left alone.
      if (m_dtTable_Cust != null && m_dtTable_Cust.Rows.Count >= 1)
      {
        if (DataView_Cust.ActiveEditor == null)
          DataView_Cust.ShowEditor();
      }
    }

    private void DataView_Cust_ShownEditor(object sender, EditorEventArgs e)
    {
      // SelectAll is queued on the dispatcher so it runs after the editor finishes showing,
      // letting typed text replace the whole cell.
      this.Dispatcher.BeginInvoke(new Action(() =>
      {
        e.Editor.SelectAll();
      }));
    }

    private void btnDel_Click(object sender, RoutedEventArgs e)
    {
      if (dataGrid_Cust.SelectedItems.Count == 0)
      {
        MessageBox.Show("삭제할 매핑자료를 선택하여 주십시오!", J3Main.Properties.Resources.Str01055);
        return;
      }

      this.Cursor = Cursors.Wait;
      DeleteCustMain();
      this.Cursor = Cursors.Arrow;
      dataGrid_Cust.View.Focus();
    }

    private bool DeleteCustMain()
    {
      // Answering No returns false with nothing deleted.
      if (MsgBox.ShowYesNo("정말 매핑된 자료를 삭제하시겠습니까?", "매핑 삭제",
        false) == MessageBoxResult.No)
        return false;

      bool result = true;
      string sCodeList = string.Empty;
      // The selection count becomes the progress dialog's maximum as a double.
      double lCnt = double.Parse(dataGrid_Cust.SelectedItems.Count.ToString());
      ProgressDialog pd = new ProgressDialog();
      pd.Show(this.Owner, "매핑삭제중...", lCnt);

      foreach (var item in dataGrid_Cust.SelectedItems)
      {
        string sCode = ((DataRowView) item).Row["code"].ToString();
        pd.Increase();
        // Rows are deleted one statement at a time. The first failure stops the loop, and rows
        // deleted before it stay deleted.
        if (!DelCust(sCode))
        {
          this.Cursor = Cursors.Arrow;
          pd.Close();
          result = false;
          break;
        }

        // Each deleted midx is appended with a leading comma, building for example ",12,15", so
        // that only rows actually deleted are later removed from the table.
        sCodeList += string.Format(",{0}", sCode);
      }
      pd.Close();

      // m_dtTable 에서도 작업해줌
      if (sCodeList != string.Empty)
      {
        // Substring(1) drops the leading comma, so ",12,15" splits into 12 and 15. Each is removed
        // from m_dtTable_Cust by its primary key without querying again.
        string[] sCodes = sCodeList.Substring(1).Split(',');
        pd = new ProgressDialog();
        pd.Show(this.Owner, "거래처매핑 그리드에 적용중..", double.Parse(sCodes.Length.ToString()));
        for (int i = 0; i < sCodes.Length; i++)
        {
          pd.Increase();
          GVar.Db.DataRowDelete(m_dtTable_Cust, sCodes[i]);
        }
        pd.Close();
      }

      // The success message appears only when every selected row was deleted.
      if (result)
      {
        FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this, false);
      }

      return result;
    }

    bool DelCust(string _scode)
    {
      string sql = "DELETE FROM customer_mappings WHERE midx = " + _scode;

      if (GVar.Db.ExecuteNonQuerySilent(sql) < 0) return false;

      m_ChangeYn = true;
      return true;
    }

    private void txtFindCust_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Return)
      {
        this.Cursor = Cursors.Wait;

        RefreshSheet_Cust();

        this.Cursor = Cursors.Arrow;
        e.Handled = true;
      }
    }

    private void btnFindSetupCust_Click(object sender, RoutedEventArgs e)
    {
      m_FindSetupWindow_Cust.ShowDialog(btnFindSetupCust, HorizontalAlignment.Center);
    }

    /// <summary>
    /// The sheet reloads after the picker finishes, whatever succ is, using the code the picker now
    /// holds.
    /// </summary>
    private void fbCustomer_AfterFind(object sender, bool succ)
    {
      this.Cursor = Cursors.Wait;
      RefreshSheet_Cust();
      this.Cursor = Cursors.Arrow;
    }

    void RefreshSheet_Prod()
    {
      String sql = GetSqlSelect_Prod();

      // 찾기 조건
      String sWhere = String.Empty;
      // Same filter building as the customer sheet, with the product picker matching product_code
      // and results ordered by alias text.
      if (txtFindProd.Text != String.Empty && m_FindSetupWindow_Prod.SelCount() > 0)
        sWhere += " AND (" + m_FindSetupWindow_Prod.GetSQL(txtFindProd.Text) + ")";
      if (fbProduct.Code != "")              // 상품 필터링
        sWhere += String.Format(" AND a.product_code = {0}", fbProduct.Code);

      // 찾기 실행
      if (sWhere != String.Empty)
        sql += " WHERE" + sWhere.Substring(4);

      sql += " ORDER BY a.alias_text";

      if (m_dtTable_Prod != null)
        m_dtTable_Prod.Dispose();
      m_dtTable_Prod = GVar.Db.GetDataTable(sql, true);
      GVar.Db.CreateTablePrimaryKey(m_dtTable_Prod, "code");
      dataGrid_Prod.ItemsSource = m_dtTable_Prod;
    }
    /// <summary>
    /// pcode carries product_code for RecSave_Prod; the product name is aliased as pname_real, the
    /// column whose edits trigger saves.
    /// </summary>
    string GetSqlSelect_Prod()
    {
      return
        "SELECT a.midx AS code, a.alias_text, a.product_code AS pcode," +
        " b.code1, b.name AS pname_real, b.norm" +
        " FROM product_aliases AS a" +
        " INNER JOIN product_m AS b ON a.product_code = b.code";
    }

    /// <summary>
    /// 항상 정렬 가장 나중에 오게끔 처리
    /// </summary>
    private void dataGrid_Prod_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
    {
      // Same last-row ordering as dataGrid_Cust_CustomColumnSort, applied to m_dtTable_Prod.
      int maxRowIndex = m_dtTable_Prod.Rows.Count - 1;
      e.Handled = true;

      if (e.ListSourceRowIndex1 == maxRowIndex)
      {
        e.Result = (e.SortOrder == ColumnSortOrder.Ascending ? 1 : -1);
        return;
      }
      if (e.ListSourceRowIndex2 == maxRowIndex)
      {
        e.Result = (e.SortOrder == ColumnSortOrder.Ascending ? -1 : 1);
        return;
      }

      e.Handled = false;
    }

    //상품명 검색
    private void GridColumnPname_Validate(object sender, GridCellValidationEventArgs e)
    {
      // The same PC setting as on load chooses the full or informal product finder. Both branches
      // search by the typed text, allow barcode lookup, hide box data, and write name, pcode and
      // code1 back the same way.
      if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
      {

        ProductFindWindow.Params param = new ProductFindWindow.Params(
          (e.Value == null) ? String.Empty : e.Value.ToString());
        param.IsShowBoxData = false;
        param.IsGetByBarCode = true;
        param.IsAllowMultiSelect = false;
        param.Ocode = GVar.LoginUser.OfficeCode;

        //상품 검색창
        DataRow dr = J3Main.DbObject.ProductTable.ShowFindWindow(new ProductTable.DataFind(), param, GetWindow(this));
        if (dr != null)
        {
          dataGrid_Prod.View.ActiveEditor.EditValue = dr["name"];
          dataGrid_Prod.SetFocusedRowCellValue("pcode", dr["code"]);
          dataGrid_Prod.SetFocusedRowCellValue("code1", dr["code1"]);
        }
        else
        {
          dataGrid_Prod.View.HideEditor();
          if (dataGrid_Prod.IsEnterKeyPressed)
            dataGrid_Prod.StayCurrentCell(e);
        }
      }
      else
      {
        ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params(
        (e.Value == null) ? String.Empty : e.Value.ToString());
        param.IsShowBoxData = false;
        param.IsGetByBarCode = true;
        param.IsAllowMultiSelect = false;
        param.Ocode = GVar.LoginUser.OfficeCode;

        //상품 검색창
        DataRow dr = J3Main.DbObject.ProductTable.ShowFindWindow(new ProductTable.DataFind(), param, GetWindow(this));
        if (dr != null)
        {
          dataGrid_Prod.View.ActiveEditor.EditValue = dr["name"];
          dataGrid_Prod.SetFocusedRowCellValue("pcode", dr["code"]);
          dataGrid_Prod.SetFocusedRowCellValue("code1", dr["code1"]);
        }
        else
        {
          dataGrid_Prod.View.HideEditor();
          if (dataGrid_Prod.IsEnterKeyPressed)
            dataGrid_Prod.StayCurrentCell(e);
        }
      }
    }

    //엔터치면 검색창이 열리도록 그리드 이벤트
    private void DataView_Prod_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key != Key.Return) return;

      if (!new string[] { "pname_real" }.Contains(dataGrid_Prod.CurrentColumn.FieldName))
        return;

      string sKey = String.Empty;
      string sEditValue = String.Empty;
      if (dataGrid_Prod.GetFocusedValue() != null)
        sKey = dataGrid_Prod.GetFocusedValue().ToString();
      if (dataGrid_Prod.View.ActiveEditor != null
          && dataGrid_Prod.View.ActiveEditor.EditValue != null)
        sEditValue = dataGrid_Prod.View.ActiveEditor.EditValue.ToString();

      // Same empty-cell handling as in the customer grid's key handler.
      if (sKey == String.Empty && sEditValue == String.Empty
          && dataGrid_Prod.View.ActiveEditor != null)
      {
        //ChangedEditValue 이벤트를 일으키려면 여기서 해줘야 함!! 도무지 왜지~~?
        dataGrid_Prod.View.ActiveEditor.EditValue = 1;
        dataGrid_Prod.View.ActiveEditor.EditValue = String.Empty;
      }
    }

    private void DataView_Prod_CellValueChanged(object sender, CellValueChangedEventArgs e)
    {
      if (e.OldValue == e.Value) return; //값변동이 없으면
      if (e.Column.FieldName != "pname_real") return; //상품명 컬럼이 아니면

      //매핑 수정
      if (RecSave_Prod(dataGrid_Prod.GetListIndexByRowHandle(e.RowHandle)))
      {
        FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this, false);
        DataView_Prod.MoveNextRow();
        dataGrid_Prod.View.Focus();
      }
      else
      {
        // The reload restores the product row from the database.
        FloatMsg.Show("매핑정보 수정이 실패하였습니다.", this, false);
        this.Cursor = Cursors.Wait;
        RefreshSheet_Prod();      // 원상복구
        this.Cursor = Cursors.Arrow;
      }
    }

    private bool RecSave_Prod(int _iRow)
    {
      // Writes pcode into product_code for the alias whose midx equals code, with the same
      // unquoted values and failure rule as RecSave_Cust.
      DataRow dr = m_dtTable_Prod.Rows[_iRow];
      string sql = "UPDATE product_aliases SET";
      sql += " product_code = " + dr["pcode"];
      sql += " WHERE midx = " + dr["code"];

      if (GVar.Db.ExecuteNonQuerySilent(sql) < 0) return false;

      m_ChangeYn = true;
      return true;
    }

    //그리드에 포커스가 가면 편집모드로 바꾸기 위해
    private void DataView_Prod_GotFocus(object sender, RoutedEventArgs e)
    {
      if (m_dtTable_Prod != null && m_dtTable_Prod.Rows.Count >= 1)
      {
        if (DataView_Prod.ActiveEditor == null)
          DataView_Prod.ShowEditor();
      }
    }

    private void DataView_Prod_ShownEditor(object sender, EditorEventArgs e)
    {
      this.Dispatcher.BeginInvoke(new Action(() =>
      {
        e.Editor.SelectAll();
      }));
    }

    private void btnDel_Prod_Click(object sender, RoutedEventArgs e)
    {
      if (dataGrid_Prod.SelectedItems.Count == 0)
      {
        MessageBox.Show("삭제할 매핑자료를 선택하여 주십시오!", J3Main.Properties.Resources.Str01055);
        return;
      }

      this.Cursor = Cursors.Wait;
      DeleteProdMain();
      this.Cursor = Cursors.Arrow;
      dataGrid_Prod.View.Focus();
    }

    private bool DeleteProdMain()
    {
      if (MsgBox.ShowYesNo("정말 매핑된 상품자료를 삭제하시겠습니까?", "매핑 삭제",
        false) == MessageBoxResult.No)
        return false;

      // Unlike the customer delete, nothing is removed from the table in memory; the whole sheet
      // is reloaded instead, and only when every delete succeeded.
      bool result = true;
      double lCnt = double.Parse(dataGrid_Prod.SelectedItems.Count.ToString());
      ProgressDialog pd = new ProgressDialog();
      pd.Show(this.Owner, "매핑삭제중...", lCnt);

      foreach (var item in dataGrid_Prod.SelectedItems)
      {
        string sCode = ((DataRowView) item).Row["code"].ToString();
        pd.Increase();
        // The first failed DELETE stops the loop; aliases deleted before it stay deleted.
        if (!Del_Prod(sCode))
        {
          this.Cursor = Cursors.Arrow;
          pd.Close();
          result = false;
          break;
        }
      }
      pd.Close();

      if (result)
      {
        FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this, false);
        RefreshSheet_Prod();
      }

      return result;
    }
    bool Del_Prod(string _code)
    {
      string sql = "DELETE FROM product_aliases WHERE midx = " + _code;

      if (GVar.Db.ExecuteNonQuerySilent(sql) < 0) return false;

      m_ChangeYn = true;
      return true;
    }

    private void txtFindProd_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Return)
      {
        this.Cursor = Cursors.Wait;

        RefreshSheet_Prod();

        this.Cursor = Cursors.Arrow;
        e.Handled = true;
      }
    }

    private void btnFindSetupProd_Click(object sender, RoutedEventArgs e)
    {
      m_FindSetupWindow_Prod.ShowDialog(btnFindSetupProd, HorizontalAlignment.Center);
    }

    private void fbProduct_AfterFind(object sender, bool succ)
    {
      this.Cursor = Cursors.Wait;
      // The sheet reloads whatever succ is, filtered by the code the product picker now holds.
      RefreshSheet_Prod();
      this.Cursor = Cursors.Arrow;

    }

    private void btnClose_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }
  }
}
