/*
 * Drives the product search window: its first load, closing, keyboard shortcuts, buttons and grid
 * keys, and the SELECT part of the product query. When the window is rendered,
 * Window_ContentRendered restores the product combo, calls FristRefreshSheet and then
 * GroupingChange. FormShownCommon then decides whether the window closes, selects at once, opens
 * product registration or stays open. If it stays open, a configured search field gets focus.
 * Shortcut keys, Enter in the search box and grid double-clicks all go through PerformClick on the
 * buttons, so each action lives in one click handler. GetSqlSelect builds the column list and
 * joins from add-on settings and the window's parameters.
 */
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfForms;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
  /// <summary>
  /// ProductFindWindow.xaml에 대한 상호 작용 논리
  /// </summary>
  public partial class ProductFindWindow : Window, IFindWindow
  {
    /// <summary>
    /// With no preloaded table this falls back to a full RefreshSheet(true). Otherwise it filters
    /// the preloaded table in memory and hands the result to the shared refresh, stock calculation,
    /// pre-product marking and sum steps.
    /// </summary>
    private void FristRefreshSheet()
    {
      if (m_parms.IsProdAddDtTable == null)
      {
        RefreshSheet(true);
        return;
      }

      // The row filter is built from the set checkboxes, which count only with AddonMarsaYn.
      // chkViewZero adds "jqty <> 0" only beside a set condition. With Marsa on, chkViewZero
      // checked and chkSetOnly checked, the filter is "set_yn = 1 AND jqty <> 0". With neither set
      // box checked, no set or zero condition is added.
      string sFilter = string.Empty;
      var view = m_parms.IsProdAddDtTable.DefaultView;
      if (chkViewZero.IsChecked == true)
      {
        if (GVar.ConfigDB.AddonMarsaYn)
        {
          if (chkSetOnly.IsChecked == true)
            sFilter = "set_yn = 1 AND jqty <> 0";
          else if (chkSetExcept.IsChecked == true)
            sFilter = "set_yn <> 1 AND jqty <> 0";
        }
      }
      else if (GVar.ConfigDB.AddonMarsaYn)
      {
        if (chkSetOnly.IsChecked == true)
          sFilter = "set_yn = 1";
        else if (chkSetExcept.IsChecked == true)
          sFilter = "set_yn <> 1";
      }

      if (GVar.ConfigDB.AddonJejoPro)
      {
        // The configured value is pasted inside IN (...) as it is, so it must already be a list in
        // DataView filter syntax. For example, with "1,2" and an existing "set_yn = 1", the filter
        // becomes "set_yn = 1 AND prod_type IN (1,2)".
        string value = m_cfgForm.GetValue("제조관리_상품구분", string.Empty);
        if (value != string.Empty)
        {
          if (sFilter != string.Empty)
          {
            sFilter += string.Format(" AND prod_type IN ({0})",value);
          }
          else
          {
            sFilter += string.Format("prod_type IN ({0})", value);
          }
        }
      }

      // An empty filter is not assigned, so the view keeps any RowFilter it already had.
      if (sFilter != string.Empty)
        view.RowFilter = sFilter;

      // ToTable copies only the rows the view shows and replaces the preloaded table, so rows
      // filtered out here are gone from m_parms for later calls.
      m_parms.IsProdAddDtTable = view.ToTable();

      m_helper.RefreshSheetCommon(m_parms.IsProdAddDtTable, true);
      // Stock columns are computed only when chkStockHide is explicitly unchecked. A null check
      // state skips them too.
      if (chkStockHide.IsChecked == false)
      {
        CalculateStockQtyToBox("");
        if (GVar.ConfigDB.AddonZalletra563Yn) CalculateStockQtyStSum("");
      }

      if (m_bPreProduct && m_parms.Ccode != 0)
      {
        MarkPreProduct(true);
      }

      if(GVar.ConfigDB.AddonToolSmart)
      {
        RefreshSheetProdSum();
      }
    }

    //그룹 바이
    private void GroupingChange(bool bFirst = false)
    {
      // Grouping needs the loaded table, because the row count below decides whether to group.
      if (m_helper.m_dtTable == null)
      {
        System.Windows.MessageBox.Show(Properties.Resources.Str05271);
        return;
      }

      // Rows are grouped by product name only with multi-select, the "상품명병합" setting and at least
      // one row. The setting is read with bool.Parse, so it must be stored as a boolean literal.
      if (m_parms.IsAllowMultiSelect && bool.Parse(m_cfgForm.GetValue("상품명병합", "false")) && m_helper.m_dtTable.Rows.Count > 0)  //멀티 바이
      {
        this.dataGrid1.GroupBy("name");
        this.dataGrid1.ExpandAllGroups();
        this.dataview.ShowCheckBoxSelectorInGroupRow = false;
      }
      else
      {
        // On the first call from Window_ContentRendered, the grid's grouping and group-row
        // checkbox are left as they are. Later calls from btnQuery clear the grouping and turn the
        // group-row checkbox back on.
        if (!bFirst)
        {
          this.dataGrid1.ClearGrouping();
          this.dataview.ShowCheckBoxSelectorInGroupRow = true;
        }
      }
    }


    private void Window_ContentRendered(object sender, EventArgs e)
    {
      // m_NoSelComboYn is true only while FindFocus_M runs with the saved "cmbProduct" value,
      // whose default is "-1".
      m_NoSelComboYn = true;
      FindFocus_M(m_cfgForm.GetValue("cmbProduct", "-1").ToString());
      m_NoSelComboYn = false;

      // The sheet is filled before GroupingChange, which reads m_helper.m_dtTable and its row
      // count.
      FristRefreshSheet();

      GroupingChange(true);

      // IsFilterCCode is copied into m_parms before FormShownCommon receives it.
      m_parms.IsFilterCCode = m_bFilterCCode;
      var result = m_helper.FormShownCommon(m_parms, "");
      // Each of the four handled results returns. The focus, shop-link and title steps below run
      // only when the helper returns something else.
      switch (result)
      {
        case FindWindowHelper.FindResult.CLOSE:
          this.Close();
          return;

        case FindWindowHelper.FindResult.SELECTED:
          DataSelect();
          return;

        case FindWindowHelper.FindResult.SHOW_ADDNEW:
          // Without input rights on product management, the window closes and no product is added.
          if (GVar.Auth.CheckAuth("ProductManageUC",AuthorityType.INPUT, false, true, true) == false)
          {
            this.Close();
            return;
          }

          // With AddonHanForYu, only office code 1 may register products. Any other office gets
          // the message and the window closes.
          if(GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1)
          {
            MessageBox.Show("상품등록/수정은 본사에서만 가능합니다.", "확인");
            this.Close();
            return;
          }
          
          if (this.DataAdd() == true)
          {
            // 상품등록화면에서 상품등록 했을 경우 방금 등록한것이 뜨게 하기 위함
            m_parms.IsRememberProd = false;
            DataSelect();
          }

          // The window closes whether DataAdd succeeded or not. Only on success is the new product
          // selected first.
          this.Close();
          return;

        case FindWindowHelper.FindResult.SHOW_PRODADDNEW:
          DataSelectEmpty();
          return;
      }

      // "2차검색종류" picks the field to focus: 0 name, 1 norm, 2 remarks, 3 load place, 4 grid
      // quantity, 5 name search. Any other value focuses nothing.
      if (bool.Parse(m_cfgForm.GetValue("2차검색여부", false.ToString())))
      {
        switch (GMod.ConvertToInt(m_cfgForm.GetValue("2차검색종류", "0")))
        {
          case 0:
            this.txtPname.Focus();
            break;
          case 1:
            this.txtPnorm.Focus();
            break;
          case 2:
            this.txtRemarks.Focus();
            break;
          case 3:
            this.txtLoadplace.Focus();
            break;
          case 4:
            // The quantity cell gets focus only in multi-quantity view with at least one loaded
            // row.
            if (m_parms.IsMultiQtyView && m_helper.m_dtTable != null && m_helper.m_dtTable.Rows.Count > 0)  //첫조건 검색확인
            {
              this.dataGrid1.View.Focus();
              this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["qty"];
              this.dataGrid1.View.Focusable = true;
            }
            break;
          case 5:
            this.txtNameSearch.Focus();
            break;
        }
      }

      // This runs after the secondary-search focus, so the main search box wins when both settings
      // apply.
      if (GVar.ConfigDB.AddonShopLinker && m_parms.IsShopLinkSyncYn)
      {
        if (bool.Parse(m_cfgForm.GetValue("검색란포커스", false.ToString())))
        {
          this.txtFind.Focus();
        }
      }

      if (GVar.ConfigDB.AddonMarsaYn && m_parms.MarsaProdTitle != "")
      {
        this.Title += " | " + m_parms.MarsaProdTitle;
      }

    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      //윈도우즈 종료시 프로그램 버튼 탭 실행으로인해 기본값 0 설정
      m_parms.Scode = 0;

      if (m_parms.IsRememberProd && m_SelectedItems != null)
      {
        m_SelectedItems.Clear();
        m_AllDataTable = null;
      }

      // The tree column width is saved only when the "expander1" setting is true.
      if (bool.Parse(m_cfgForm.GetValue("expander1", false.ToString())))
      {
        m_cfgForm.SetValue("cdf_Tree", cdf_Tree.Width.ToString());
      }

      m_FindSetupWindow.Close();

      GMod.WindowClosingCommon(this, m_cfgForm);

      // The grid layout is saved after the common closing routine.
      dataGrid1.MjSaveLayout();
    }

    #region Window_PreviewKeyDown(문서타이핑)

    /// <summary>
    /// F2 adds a product and Ctrl+F2 copies one. F3 edits, F5 queries and Esc closes. Any other
    /// modifier combination leaves the key unhandled.
    /// </summary>
    private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
      switch (e.Key)
      {
        case System.Windows.Input.Key.F2:
          if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
          {
            J3Main.Modules.ControlsUtil.PerformClick(this.btnAdd);
            e.Handled = true;
          }
          if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Control)
          {
            J3Main.Modules.ControlsUtil.PerformClick(this.btnCopy);
            e.Handled = true;
          }
          break;

        case System.Windows.Input.Key.F3:
          if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
          {
            J3Main.Modules.ControlsUtil.PerformClick(this.btnEdit);
            e.Handled = true;
          }
          break;

        case System.Windows.Input.Key.F5:
          if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
          {
            J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
            e.Handled = true;
          }
          break;

        case System.Windows.Input.Key.Escape:
          if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
          {
            J3Main.Modules.ControlsUtil.PerformClick(this.btnClose);
            e.Handled = true;
          }
          break;
      }
    }

    #endregion

    #region 버튼 클릭

    private void btnQuery_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      this.Cursor = System.Windows.Input.Cursors.Wait;

      // RefreshSheet(false) reloads the sheet. GroupingChange then runs as a non-first call, so
      // grouping is cleared when its conditions no longer hold.
      RefreshSheet(false);

      GroupingChange();
      this.Cursor = System.Windows.Input.Cursors.Arrow;
    }

    private void btnSelect_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      DataSelect();
    }

    private void btnAdd_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      DataAdd();
    }

    private void btnEdit_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      // Editing acts on the grid's focused row handle, not on the checked rows.
      DataEdit(this.dataGrid1.View.FocusedRowHandle);
    }

    private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      if (m_parms.IsRememberProd && m_SelectedItems != null)
      {
        m_SelectedItems.Clear();
        m_AllDataTable = null;
      }
      this.Close();
    }

    private void btnFindSetup_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      // The setup window opens anchored on btnFindSetup and is centred horizontally.
      m_FindSetupWindow.ShowDialog(this.btnFindSetup, System.Windows.HorizontalAlignment.Center);
    }

    #endregion

    #region datagrid

    private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
    {
      // Only a left-button double-click selects the row.
      if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
        return;

      J3Main.Modules.ControlsUtil.PerformClick(this.btnSelect);
    }

    private void dataGrid1_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
      string field;
      if (e.Key == System.Windows.Input.Key.Return)
      {
        field = dataGrid1.CurrentColumn.FieldName;

        // Enter on any column except qty, box, bowl or piece acts as the Select button.
        if (field != "qty" && field != "box" && field != "bowl" && field != "piece")
        {
          J3Main.Modules.ControlsUtil.PerformClick(this.btnSelect);
          e.Handled = true;
          return;
        }

        if (field == "qty")
        {
          //엔터키 입력시 다음 행으로 자동이동
          if (bool.Parse(m_cfgForm.GetValue("엔터입력시다음행이동", "False")))
          {
            // With "엔터입력시다음행이동" on, Enter in qty moves to the next row and opens the qty editor
            // there.
            this.dataGrid1.View.MoveNextRow();
            this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["qty"];
            this.dataGrid1.View.ShowEditor();
            e.Handled = true;

            //엔터키 입력시 다음 행으로 자동이동시 체크박스 체크되지 않도록 수정
            if (chkShowRectangle.IsChecked == true)
            {
              // After MoveNextRow the focused handle is the new row, so handle minus one is the
              // row just left. Moving from row 3 to row 4 unselects 3 and selects 4, which keeps a
              // single checked row. m_bUnSelectRow is raised only around this pair.
              m_bUnSelectRow = true;
              this.dataGrid1.UnselectItem(this.dataGrid1.View.FocusedRowHandle-1);
              this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
              m_bUnSelectRow = false;
            }
          }

        }
        else
        {
          // On box, bowl or piece, the first Enter only sets bShowEditorFirst. Nothing here resets
          // it, so later presses fall through to the grid.
          if (!this.bShowEditorFirst)
          {
            this.bShowEditorFirst = true;
            return;
          }
        }
      }
      else if (e.Key == System.Windows.Input.Key.Space)
      {
        field = dataGrid1.CurrentColumn.FieldName;

        // On any column except the checkbox selector, Space toggles the focused row's selection.
        // On the selector column, the grid's own handling applies.
        if (field != "DX$CheckboxSelectorColumn")
        {
          int focusedRow = this.dataview.FocusedRowHandle;
          DevExpress.Xpf.Grid.DataControlBase dataControl = this.dataGrid1.View.DataControl;
          if (this.dataGrid1.View.IsRowSelected(focusedRow))
          {
            dataControl.UnselectItem(focusedRow);
          }
          else
          {
            dataControl.SelectItem(focusedRow);
          }
          return;
        }
      }
      else if (e.Key == System.Windows.Input.Key.Right || e.Key == System.Windows.Input.Key.Left)
      {
        if (!this.bShowEditorFirst)
        {
          this.bShowEditorFirst = true;
          return;
        }
      }
      else if (e.Key == System.Windows.Input.Key.Up)
      {
        // Up on the first row wraps to the last row. Away from the first row the key is not
        // handled, so the grid moves normally.
        if (this.dataGrid1.View.FocusedRowHandle == 0 && dataGrid1.VisibleRowCount > 0)
        {
          dataGrid1.View.MoveLastRow();

          //행이동시 체크 확인
          if(chkShowRectangle.IsChecked == true)
          {
            this.dataGrid1.UnselectItem(0);
            this.dataGrid1.SelectItem(this.dataGrid1.VisibleRowCount - 1);
          }

          e.Handled = true;
        }
        if (dataGrid1.CurrentColumn.FieldName == "qty")
        {
          dataGrid1.View.ShowEditor();
        }
      }
      else if (e.Key == System.Windows.Input.Key.Down)
      {
        // Down on the last row wraps to the first. With 10 visible rows, Down on handle 9 moves to
        // 0. With chkShowRectangle checked, it also unselects 9 and selects 0.
        if (dataGrid1.VisibleRowCount > 0 && this.dataGrid1.View.FocusedRowHandle == dataGrid1.VisibleRowCount - 1)
        {
          dataGrid1.View.MoveFirstRow();

          //행이동시 체크 확인
          if (chkShowRectangle.IsChecked == true)
          {
            this.dataGrid1.UnselectItem(this.dataGrid1.VisibleRowCount - 1);
            this.dataGrid1.SelectItem(0);
          }

          e.Handled = true;
        }
        // After Up or Down on the qty column, the editor is opened so the quantity can be typed at
        // once.
        if (dataGrid1.CurrentColumn.FieldName == "qty")
        {
          dataGrid1.View.ShowEditor();
        }
      }
    }


    #endregion

    #region txtFind

    private void txtFind_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
      if (e.Key == System.Windows.Input.Key.Return)
      {
        J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
        e.Handled = true;
      }
    }

    private void txtFind_GotFocus(object sender, System.Windows.RoutedEventArgs e)
    {
      txtFind.SelectAll();
    }

    /// <summary>
    /// The first click on an unfocused search box is swallowed and focus is set in code. This keeps
    /// the click from placing the caret and undoing the SelectAll from txtFind_GotFocus.
    /// </summary>
    private void txtFind_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      var textbox = sender as System.Windows.Controls.TextBox;
      if (textbox != null && !textbox.IsKeyboardFocusWithin)
      {
        e.Handled = true;
        this.txtFind.Focus();
      }
    }

    #endregion

    #region GetSqlSelect

    public string GetSqlSelect()
    {
      var sRet = string.Empty;
      // syncType picks which slinker_prod mapping is joined. It is 1 unless ShopLinker is on and
      // "샵링커매핑상품필드" is set to anything other than "code1", which gives 2.
      int syncType = 1;
      if (GVar.ConfigDB.AddonShopLinker)
      {
        if (GVar.ConfigDB.GetValue("샵링커매핑상품필드", "code1") == "code1")
        {
          syncType = 1; // 상품코드(code1) 매핑
        }
        else
        {
          syncType = 2; // 바코드 매핑
        }
      }

      sRet = "SELECT a.*,";
      sRet = sRet + " b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice,";
      sRet = sRet + " b.min_optimum_qty AS min_optimum_qty, b.max_optimum_qty AS max_optimum_qty, b.loadplace as loadplace,";
      sRet = sRet + " b.sale_charge_code, b.pointrate, b.data_updated, b.data_updater, b.data_updated AS data_updated_d,";
      sRet = sRet + " c.lv, d.comp_name as cust_buy_name, ";
      // lastdate, lastqnt and lastyn are constant placeholder columns. eventprice below is a
      // constant text column as well.
      sRet = sRet + " h.name as tax_name,'' as lastdate, '' as lastqnt , '0' as lastyn, j.name AS maker_code_name ";
      sRet = sRet + ", b.cust_buy_code_d";

      if (m_parms.IsShopLinkerYn == 2 && GVar.ConfigDB.GetValue("샵링커SKU여부", true.ToString()) == true.ToString())
      {
        // product_id is selected only when mode 2 joins slinker_prod, that is with the SKU setting on.
        sRet = sRet + " , sk.product_id";
      }
     
      sRet = sRet + " , '클릭하세요' as eventprice";
      // Option columns add CASE labels for stock type and sale type. Any code the CASE does not
      // list yields a NULL label.
      if (m_bAllalorOptionYn)
      {
        sRet += " , a.goods_kr, a.goods_eng, a.goods_color, a.goods_size, a.goods_origin, a.goods_cbm";
        sRet += " , b.goods_buyprice, a.goods_zerostock, a.goods_volume, a.goods_cbm_s, a.goods_hscode, a.goods_stype";
        sRet += " , CASE a.goods_stype WHEN 0 THEN '제품' WHEN 1 THEN '상품' END AS goods_stype_nm";
        sRet += " , a.goods_saletype,  CASE a.goods_saletype WHEN 0 THEN '판매' WHEN 1 THEN '미판매' WHEN 2 THEN '일시품절' END AS goods_saletype_nm";
        sRet += " , a.goods_ratio";
      }

      if (GVar.ConfigDB.AddonSollazo)
      {
        sRet += " , a.extranum1, a.extranum2";
      }

      //제조원가
      if (GVar.ConfigDB.AddonJejoPro)
      {
        sRet += " , b.makeprice";
      }

      //전자발주
      if (GVar.ConfigDB.AddonCp2201Yn)
      {
        sRet += " , a.cp2201_lot";
      }

      //쇼핑몰관리
      if (GVar.ConfigDB.AddonShopManage)
      {
        sRet += " , a.shop_hidden";
      }

      sRet += ", a.color_code, a.color_name";
      //제조 추가
      if (GVar.ConfigDB.AddonJejoPro)
      {
        // Alias t is joined only under the same AddonJejoPro flag, as is ppt under AddonMelsavia,
        // so these columns always have their join.
        sRet += " , t.name as prod_type_name";
      }

      if(GVar.ConfigDB.AddonMelsavia)
      {
        sRet += ", ppt.name AS package_name, ppt.sortorder";
      }

      sRet = sRet + " FROM product_m as a";
      // product_d is joined on m_iOcode, giving the per-office prices and fields for each product.
      // The integer is written straight into the SQL text.
      sRet = sRet + " INNER JOIN product_d as b ON a.code = b.pcode AND b.ocode = " + m_iOcode.ToString();
      sRet = sRet + " INNER JOIN product_category as c on a.prod_cate_code = c.code";
      // Tax names come from code_dictionary rows with cate_code 4. GetTransTable chooses the table
      // name, and GetTransWhr("h") appends its condition to this ON clause.
      sRet = sRet + " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as h on a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h");
      sRet = sRet + " INNER JOIN product_maker as j on a.maker_code = j.code ";

      if (GVar.ConfigDB.AddonMelsavia)
      {
        sRet = sRet + " INNER JOIN product_package_type AS ppt ON a.package_code = ppt.code";
      }

      // A LEFT JOIN keeps products that have no buying customer. For those, cust_buy_name is NULL.
      sRet = sRet + " LEFT JOIN customers as d on b.cust_buy_code_d = d.code";

      // With the SKU setting on, which is the default, mode 1 LEFT JOINs slinker_prod and keeps
      // every product. Mode 2 INNER JOINs it and keeps only linked products. Other modes add no
      // join.
      if (GVar.ConfigDB.GetValue("샵링커SKU여부", true.ToString()) == true.ToString())
      {
        if (m_parms.IsShopLinkerYn == 1)
        {
          sRet = sRet + " LEFT JOIN slinker_prod as sk on a.code = sk.pcode and sk.synctype = " + syncType.ToString();
        }
        else if (m_parms.IsShopLinkerYn == 2)
        {
          sRet = sRet + " INNER JOIN slinker_prod as sk on a.code = sk.pcode and sk.synctype = " + syncType.ToString();
        }
      }

      // The customer-product restriction applies only when BizMode is not BOTH, m_bCustProdView is
      // set, a customer code is present and IsCustProdYN confirms it for that customer.
      if ((m_parms.BizMode != BizMode.BOTH) && m_bCustProdView && m_parms.Ccode != 0 && IsCustProdYN(m_parms.Ccode))
        sRet = sRet + " INNER JOIN customer_x_product as f ON f.pcode = a.code and f.ccode = " + m_parms.Ccode.ToString() + " AND f.biztype = " + ((int)m_parms.BizMode).ToString();

      // This INNER JOIN keeps only products whose level-2 category is assigned to the customer for
      // the current business type.
      if (m_bCustPCategoryView && IsCustProdCateYN(m_parms.Ccode))
        sRet = sRet + " INNER JOIN customer_x_product_category as g on c.code = g.prod_cate_code and c.lv = 2 and g.ccode =" + m_parms.Ccode.ToString() + " and g.biztype = " + ((int)m_parms.BizMode).ToString();

      // Products are limited to the office's categories only when m_bOfficePCategoryView is set
      // and GetOfficeXProudctCateogry returns true for m_iOcode.
      if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(this.m_iOcode))
        sRet = sRet + " INNER JOIN office_x_product_category as i on c.code = i.prod_cate_code and i.ocode = " + m_iOcode.ToString();

      if (GVar.ConfigDB.AddonJejoPro)
      {
        sRet = sRet + " INNER JOIN product_type as t on a.prod_type = t.code ";

        //재료보기시 BOM등록 제품만..
        if (this.chkBomShow.IsChecked.Value)
        {
          // bomlist is grouped by pcode, so each product with a BOM matches once and its rows are
          // not repeated.
          sRet += " INNER JOIN (select pcode from bomlist group by pcode) as bom ON a.code=bom.pcode ";
        }
      }
      // The string ends after the joins, with no WHERE or ORDER BY clause.
      return sRet;
    }
    #endregion
  }
}
