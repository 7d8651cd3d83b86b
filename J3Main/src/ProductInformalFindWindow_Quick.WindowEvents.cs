/*
 * Drives the quick product-find window through its first fill, keyboard and grid handling,
 * closing, and the product search query. Window_ContentRendered fills the sheet, either by
 * querying through RefreshSheet(true) or by re-sorting a table passed in through m_parms. It then
 * applies name grouping and acts on the FindResult returned by m_helper.FormShownCommon: close,
 * select, add new or select empty. If none of those apply, it moves focus according to the saved
 * second-search settings. The close paths clear remembered selections in remember-product mode and
 * save the grid layout, and GetSqlSelect builds the SELECT/FROM/JOIN text from addon flags,
 * m_parms and m_iOcode.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjLib;
using MjWpfForms;
using MjWpfControls;

namespace J3Main
{
	public partial class ProductInformalFindWindow_Quick : Window, IFindWindow
	{
        /// <summary>
        /// When no table was passed in, the data is queried through RefreshSheet(true); otherwise
        /// the passed table is re-sorted and shown without a query, and storehouse, stock and
        /// pre-order marks are then applied to it.
        /// </summary>
        private void FristRefreshSheet()
        {
            if (this.m_parms.IsProdAddDtTable == null)
            {
                this.RefreshSheet(true);
            }
            else
            {
                // Sorting goes through DefaultView and ToTable, so m_parms.IsProdAddDtTable is
                // replaced by a sorted copy before it is handed to the grid.
                DataView dv = this.m_parms.IsProdAddDtTable.DefaultView;
                string sSortOption = string.Empty;
                // 상품코드순:code1, name, norm → 상품명순:name, norm, code1 → 상품바코드순:code2, name, norm → 데이터 수정일순:data_updated DESC, code1, name, norm
                int iSelectIndx = this.cmbOrderBy.SelectedIndex;
                // An index outside 0–3, such as -1 when nothing is selected, leaves sSortOption
                // empty, so dv.Sort = "" keeps the table's existing row order.
                switch (iSelectIndx)
                {
                    case 0:
                        sSortOption = "code1, name, norm";
                        break;
                    case 1:
                        sSortOption = "name, norm, code1";
                        break;
                    case 2:
                        sSortOption = "code2, name, norm";
                        break;
                    case 3:
                        sSortOption = "data_updated DESC, code1, name, norm";
                        break;
                }
                dv.Sort = sSortOption;
                this.m_parms.IsProdAddDtTable = dv.ToTable();
                m_helper.RefreshSheetCommon(this.m_parms.IsProdAddDtTable, true);  // 전달된 데이타 테이블을 datagrid에 표시한다
                if (this.m_bStoreHouses)
                {
                    // The storehouse columns are filled only when storehouse display is on, and
                    // InDataStore runs only after RefreshStoreHouses_DtTable.
                    this.RefreshStoreHouses_DtTable();
                    InDataStore();
                }
                // IsChecked is a bool?, so an indeterminate (null) checkbox also skips the stock
                // calculations, because null == false evaluates to false.
                if (chkStockHide.IsChecked == false)
                {
                    CalculateStockQtyToBox("");
                    //재고합계
                    if (GVar.ConfigDB.AddonZalletra563Yn)
                    {
                        CalculateStockQtyStSum("");
                    }
                }
                // 사전주문상품에 표시할 경우
                if (this.m_bPreProduct && m_parms.Ccode != 0)
                {
                    // Pre-order marking needs a customer, so a Ccode of 0 skips it.
                    this.MarkPreProduct(true);
                }
            }
        }
        
        /// <summary>
        /// 상품명 병합 체크 켜져있을경우 그룹핑 변경처리
        /// </summary>
        /// <param name="bFirst">최초 호출(창 살짝보일때)</param>
        private void GroupingChange(bool bFirst = false)
        {
            // Grouping depends on the helper's table, so with no table only the message is shown
            // and the grid's grouping is left unchanged.
            if (this.m_helper.m_dtTable == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str05271);
                return;
            }

            // Grouping by name applies only when multi-select is allowed, the saved "상품명병합" value
            // parses as true and there are rows. bool.Parse throws if the stored text is not true
            // or false. The group-row checkbox selector is hidden while the grid is grouped.
            if (m_parms.IsAllowMultiSelect && bool.Parse(m_cfgForm.GetValue("상품명병합", "false")) && this.m_helper.m_dtTable.Rows.Count > 0)
            {
                this.dataGrid1.GroupBy("name");
                this.dataGrid1.ExpandAllGroups();
                this.dataview.ShowCheckBoxSelectorInGroupRow = false;
                return;
            }

            // On the first call the grid is left as loaded. Later calls, after a query, remove any
            // grouping left by an earlier result and restore the group-row checkbox selector.
            if (bFirst == false)
            {
                this.dataGrid1.ClearGrouping();
                this.dataview.ShowCheckBoxSelectorInGroupRow = true;
            }
        }

        #region 윈도우 이벤트
        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            // 미리보기형태의 초기화경우 살짝 보이고 재위치, 사이즈조정해줘야됨
            if (this.m_parms.sCallType == "First")
            {
                return;
            }
            
            // GroupingChange reads m_helper.m_dtTable and stops with a message if it is null, so
            // the sheet is filled before grouping is applied.
            this.FristRefreshSheet();

            this.GroupingChange(true);

            // The filter flag is copied into m_parms before FormShownCommon reads m_parms.
            this.m_parms.IsFilterCCode = m_bFilterCCode;

            // Every handled FindResult case returns, so the focus logic below runs only when the
            // helper's result matches none of these cases.
            switch (this.m_helper.FormShownCommon(this.m_parms, ""))
            {
                case FindWindowHelper.FindResult.CLOSE:
                    this.Close();
                    return;
                case FindWindowHelper.FindResult.SELECTED:
                    this.DataSelect(); // 기등록된 데이터를 찾으면 바로 선택한다
                    return;
                // Adding new data first needs INPUT authority. When AddonHanForYu is on, it is
                // limited to office code 1. The window is closed whether or not DataAdd succeeds,
                // and the data is selected first only on success.
                case FindWindowHelper.FindResult.SHOW_ADDNEW:
                    // 자료추가
                    if (!GVar.Auth.CheckAuth("ProductManageUC", AuthorityType.INPUT, false, true, true))
                    {
                        Close();
                        return;
                    }

                    if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1)
                    {
                        MessageBox.Show("상품등록/수정은 본사에서만 가능합니다.", "확인");
                        Close();
                        return;
                    }

                    if (this.DataAdd())
                    {
                        this.DataSelect();
                    }
                    this.Close();
                    return;
                case FindWindowHelper.FindResult.SHOW_PRODADDNEW:
                    this.DataSelectEmpty();
                    return;
            }

            // The setting is stored as text, so a saved value other than true or false makes
            // bool.Parse throw here.
            bool bFind2Yn = bool.Parse(m_cfgForm.GetValue("2차검색여부", false.ToString()));
            if (bFind2Yn)
            {
                // Values 0–3 focus the matching search text box. Value 4 focuses the grid's qty
                // column, but only in multi-quantity view with at least one row. Any other value
                // leaves focus unchanged.
                int i2FindType = GMod.ConvertToInt(m_cfgForm.GetValue("2차검색종류", "0"));
                switch (i2FindType)
                {
                    // 0.검색상품명 | 1.검색상품규격 | 2.검색비고 | 3.검색원산지 | 4.리스트
                    case 0:
                        txtPname.Focus();
                        break;
                    case 1:
                        txtPnorm.Focus();
                        break;
                    case 2:
                        txtRemarks.Focus();
                        break;
                    case 3:
                        txtLoadplace.Focus();
                        break;
                    case 4:
                        if (this.m_parms.IsMultiQtyView && this.m_helper.m_dtTable != null && this.m_helper.m_dtTable.Rows.Count > 0)
                        {
                            dataGrid1.View.Focus();
                            dataGrid1.CurrentColumn = dataGrid1.Columns["qty"];
                    
                            dataGrid1.View.Focusable = true;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Scode is reset on every close, whatever path led here.
            this.m_parms.Scode = 0;

            // 선택한 항목 추가 할 경우 데이터를 다 날린다
            if (m_parms.IsRememberProd && m_SelectedItems != null)
            {
                // The remembered selections are cleared and the full table dropped only in
                // remember-product mode.
                m_SelectedItems.Clear();
                m_AllDataTable = null;
            }

            // 상품검색설정창 닫기
            this.m_FindSetupWindow.Close();

            // Window settings are saved through the common closing routine, and the grid layout is
            // saved after it.
            GMod.WindowClosingCommon(this, this.m_cfgForm);

            dataGrid1.MjSaveLayout();
        }
		#endregion

        #region 키다운 이벤트
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The shortcuts go through PerformClick, so they take the same path as clicking the
            // buttons. Only unmodified keys act, except Ctrl+F2, which copies. Because this is a
            // Preview event on the window, a handled key never reaches the focused control. F4 is
            // left unhandled.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnAdd);
                        e.Handled = true;
                    }
                    else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        ControlsUtil.PerformClick(this.btnCopy);
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnEdit);
                        e.Handled = true;
                    }

                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    break;
            }
        }
        #endregion

        #region 검색처리
        /// <summary>
        /// 자료검색 버튼
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The query is re-run as a non-first refresh, and then GroupingChange(false) regroups
            // the new result or clears grouping left from the previous one.
            this.RefreshSheet(false);
            this.GroupingChange();
        }
        #endregion

        #region 선택
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            this.DataSelect();
        }
        #endregion

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            this.DataAdd();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // The edit targets the grid's focused row, not the checked or selected rows.
            DataEdit(dataGrid1.View.FocusedRowHandle);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // 선택한 항목 추가 할 경우 데이터를 다 날린다
            if (m_parms.IsRememberProd && m_SelectedItems != null)
            {
                m_SelectedItems.Clear();
                m_AllDataTable = null;
            }

            // 일시적Hide 정상적으로보기 전환을 위해
            if (this.m_parms.sCallType != "")
            {
                // When a call type is set, the window is only hidden, after its layout is saved.
                // The helper gets the call type and SetMove repositions the window for the next
                // showing. Only an empty call type really closes it, which runs Window_Closing.
                dataGrid1.MjSaveLayout();
                this.Hide();
                this.m_helper.CallType = this.m_parms.sCallType;
                this.SetMove(null, true);
                return;
            }

            this.Close();
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            // The search-setup window opens as a dialog anchored to the setup button.
            this.m_FindSetupWindow.ShowDialog(this.btnFindSetup, HorizontalAlignment.Center);
        }

        #region DataGrid Event

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click selects; other buttons are ignored.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;

            ControlsUtil.PerformClick(this.btnSelect);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //엔터 누를시
            if (e.Key == Key.Return)
            {
                // The Enter key's behaviour depends on the "엔터입력시다음행이동" setting. When the setting
                // is off, Enter selects, except in the qty, box, bowl and piece columns, where it
                // is left to the editor. When the setting is on, Enter in qty moves down a row and
                // reopens the qty editor, and in other columns it is not handled here.
                string fieldname = dataGrid1.CurrentColumn.FieldName;
                //수량입력중에는 체크박스 체크하지 않는다
                if (!bool.Parse(m_cfgForm.GetValue("엔터입력시다음행이동", "False")))
                {
                    if (fieldname != "qty" && fieldname != "box" && fieldname != "bowl" && fieldname != "piece")
                    {
                        ControlsUtil.PerformClick(this.btnSelect);
                        e.Handled = true;
                        return;
                    }
                }
                else
                {
                    if (fieldname == "qty" && bool.Parse(m_cfgForm.GetValue("엔터입력시다음행이동", "False")))
                    {
                        dataGrid1.View.MoveNextRow();
                        dataGrid1.CurrentColumn = dataGrid1.Columns["qty"];
                        dataGrid1.View.ShowEditor();

                        //미선택 일때 체크표시 해주라
                        e.Handled = true;
                        // With the checkbox on, the selection follows the cursor. Because focus
                        // has already moved, FocusedRowHandle - 1 is the row just left; for
                        // example, going from row 3 to 4 unselects 3 and selects 4. m_bUnSelectRow
                        // is true only while this runs.
                        if (this.chkShowRectangle.IsChecked == true)
                        {
                            m_bUnSelectRow = true;
                            dataGrid1.UnselectItem(this.dataGrid1.View.FocusedRowHandle - 1);
                            dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
                            m_bUnSelectRow = false;
                        }
                    }
                }
            }
            else if (e.Key >= Key.D0 && e.Key <= Key.D9 || e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
            {
                //수량칼럼에 커서 있으면서 Showeditor 실행 안되어 있을때,즉 텍스트박스 상태가 아닌데 숫자누르는 lag 발생시 해결처리
                if (dataGrid1.CurrentColumn.FieldName == "qty" && this.dataGrid1.View.ActiveEditor == null)
                {
                    // The editor is opened only when the qty column has no active editor, and
                    // bEditorNum marks that. The key is not handled, so the digit still goes on to
                    // the control.
                    bEditorNum = true;
                    this.dataGrid1.View.ShowEditor();
                }
                
            }
            //Space누를 시
            else if (e.Key == Key.Space)
            {
                string fieldname = dataGrid1.CurrentColumn.FieldName;
                // On any column but the built-in checkbox selector, Space toggles whether the
                // focused row is selected. The key is not marked handled.
                if (fieldname != "DX$CheckboxSelectorColumn")
                {
                    int handle = dataview.FocusedRowHandle;
                    DataControlBase dataControl = dataview.DataControl;
                    if (dataview.IsRowSelected(handle))
                    {
                        dataControl.UnselectItem(handle);
                    }
                    else
                    {
                        dataControl.SelectItem(handle);
                    }
                }
            }
            //글씨를 수정하면 커서만 이동하는게 아니라 글씨도 변경되는 문제 해결
            else if(e.Key == Key.Right || e.Key == Key.Left)
            {
                // The first Left or Right press only sets bShowEditorFirst and returns. Later
                // presses pass through unhandled, since this method never resets the flag.
                if (bShowEditorFirst == false)
                {
                    bShowEditorFirst = true;
                    return;
                }
            }
            //처음엔 커서 기능이 작동하지않는 문제 해결
            else if (e.Key == Key.Up)
            {
                // Up on the first row wraps to the last row when there are rows. After any Up, the
                // qty column reopens its editor.
                if (dataGrid1.View.FocusedRowHandle == 0 && dataGrid1.VisibleRowCount > 0)
                {
                    this.dataGrid1.View.MoveLastRow();
                    e.Handled = true;
                }

                if (dataGrid1.CurrentColumn.FieldName == "qty")
                {
                    this.dataGrid1.View.ShowEditor();
                }
            }
            else if (e.Key == Key.Down)
            {
                // Down on the last visible row wraps to the first; for example, with 5 visible
                // rows, handle 4 goes back to the first row. The qty editor is then reopened as
                // for Up.
                if (this.dataGrid1.VisibleRowCount > 0 && this.dataGrid1.View.FocusedRowHandle == this.dataGrid1.VisibleRowCount - 1)
                {
                    this.dataGrid1.View.MoveFirstRow();
                    e.Handled = true;
                }

                if (dataGrid1.CurrentColumn.FieldName == "qty")
                {
                    this.dataGrid1.View.ShowEditor();
                }
            }
        }

        #endregion

        #region 상품명 검색 이벤트
        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the search box runs the same query path as the query button.
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
            }
        }

        /// <summary>
        /// 모든 텍스트박스 클릭시 전체 선택처리
        /// </summary>
        private void txtFind_GotFocus(object sender, RoutedEventArgs e)
        {
            txtFind.SelectAll();
        }

        /// <summary>
        /// 모든 텍스트박스 클릭시 전체 선택처리
        /// </summary>
        private void txtFind_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Controls.TextBox textbox = sender as System.Windows.Controls.TextBox;
            // A first click on an unfocused text box is swallowed and focus moves to txtFind,
            // whichever box sent the click. txtFind_GotFocus then selects all its text instead of
            // placing the caret.
            if (textbox != null && !textbox.IsKeyboardFocusWithin)
            {
                e.Handled = true;
                this.txtFind.Focus();
            }
        }
        #endregion

		/// <summary>
		/// 조건에 맞는 mysql select쿼리를 만든다.
		/// </summary>
		/// <returns>mysql select 쿼리</returns>
		public string GetSqlSelect()
		{
			string sqlStr = string.Empty;
            // This value becomes sk.synctype in the slinker_prod join. It is 1 by default or when
            // the mapped field is code1, and 2 for any other mapped field.
            int shoplinkcondition = 1;
            
            //샵링커Query 조건절
            if (GVar.ConfigDB.AddonShopLinker)
            {
                if (GVar.ConfigDB.GetValue("샵링커매핑상품필드", "code1") == "code1")
                {
                    //코어매칭 상품코드
                    shoplinkcondition = 1;
                }
                else
                {
                    //바코드
                    shoplinkcondition = 2;
                }
            }

            // lastdate, lastqnt, lastyn and eventprice are constant placeholder columns, so every
            // row carries the same values for them.
            sqlStr = "SELECT a.*,";
            sqlStr += " b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice,";
            sqlStr += " b.min_optimum_qty AS min_optimum_qty, b.max_optimum_qty AS max_optimum_qty, b.loadplace as loadplace,";
            sqlStr += " b.sale_charge_code, b.pointrate, b.data_updated, b.data_updater, b.data_updated AS data_updated_d,";
            sqlStr += " c.lv, d.comp_name as cust_buy_name, ";
            sqlStr += " h.name as tax_name,'' as lastdate, '' as lastqnt , '0' as lastyn, j.name AS maker_code_name";

            // 사용자정의체크여부
            sqlStr += " ,a.user_define1, a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7, a.user_define8, a.user_define9, a.user_define10";
            sqlStr += " ,b.cust_buy_code_d";
            // SKU매칭 표시
            if (this.m_parms.IsShopLinkerYn == 2)
            {
                // sk.product_id is selected only in mode 2, when the sk alias is joined with INNER
                // JOIN below.
                sqlStr += " , sk.product_id";
            }

            sqlStr += " , '클릭하세요' as eventprice";
            // The optional columns must be appended before the FROM clause below, because the
            // string is built strictly in order.
            if (m_bAllalorOptionYn)
            {
                sqlStr += " , a.goods_kr, a.goods_eng, a.goods_color, a.goods_size, a.goods_origin, a.goods_cbm";
                sqlStr += " , b.goods_buyprice, a.goods_zerostock, a.goods_volume, a.goods_cbm_s, a.goods_hscode, a.goods_stype";
                sqlStr += " , CASE a.goods_stype WHEN 0 THEN '제품' WHEN 1 THEN '상품' END AS goods_stype_nm";
                sqlStr += " , a.goods_saletype,  CASE a.goods_saletype WHEN 0 THEN '판매' WHEN 1 THEN '미판매' WHEN 2 THEN '일시품절' END AS goods_saletype_nm";
                sqlStr += " , a.goods_ratio";
            }
            if (GVar.ConfigDB.AddonSollazo)
            {
                sqlStr += " , a.extranum1, a.extranum2";
            }
            // 제주프로
            if (GVar.ConfigDB.AddonJejoPro)
            {
                sqlStr += " , b.makeprice";
            }

            //CP2201
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                sqlStr += " , a.cp2201_lot";
            }
            if (GVar.ConfigDB.AddonShopManage)
            {
                sqlStr += " , a.shop_hidden";
            }

            // 재심
            if (GVar.ConfigDB.AddonMelsavia)
            {
                sqlStr += ", ppt.name AS package_name, ppt.sortorder";
            }

            sqlStr += " FROM product_m as a ";
            // Each product's product_d row is limited to the office in m_iOcode. The inner joins
            // drop products that have no category, no tax-code entry (cate_code 4 in the
            // translated code_dictionary) or no maker, while the customers join is a LEFT JOIN and
            // keeps products without a buying customer.
            sqlStr = sqlStr + " INNER JOIN product_d as b ON a.code = b.pcode AND b.ocode = " + this.m_iOcode.ToString();
            sqlStr += " INNER JOIN product_category as c on a.prod_cate_code = c.code ";
            sqlStr = sqlStr + " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as h on a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h");
            sqlStr += " INNER JOIN product_maker as j on a.maker_code = j.code ";
            if (GVar.ConfigDB.AddonMelsavia)
            {
                sqlStr += " INNER JOIN product_package_type AS ppt ON a.package_code = ppt.code";
            }
            sqlStr += " LEFT JOIN customers as d on b.cust_buy_code_d = d.code ";

            // SKU매칭 표시생략 처리
            if (GVar.ConfigDB.GetValue("샵링커SKU여부", true.ToString()) == true.ToString())
            {
                // Mode 1 joins slinker_prod with a LEFT JOIN, so products with or without a match
                // stay in the result. Mode 2 uses an INNER JOIN, which keeps only matched
                // products. Other modes, or the "샵링커SKU여부" setting being off, add no join.
                if (this.m_parms.IsShopLinkerYn == 1) // 미매칭만 조회
                {
                    sqlStr = sqlStr + " LEFT JOIN slinker_prod as sk on a.code = sk.pcode and sk.synctype = " + shoplinkcondition.ToString();
                }
                else if (this.m_parms.IsShopLinkerYn == 2) //모든연동상품만 조회
                {
                    sqlStr = sqlStr + " INNER JOIN slinker_prod as sk on a.code = sk.pcode and sk.synctype = " + shoplinkcondition.ToString();
                }
                //else 전체 조회
            }

			// 거래처별상품표시
			if (this.m_parms.BizMode != BizMode.BOTH && this.m_bCustProdView && this.m_parms.Ccode != 0 && this.IsCustProdYN(this.m_parms.Ccode))
			{
				// Products are limited to those linked to this customer for the current biz type.
				// This applies only when BizMode is not BOTH, the view flag is on, Ccode is
				// non-zero and IsCustProdYN confirms the customer has such links.
				sqlStr = sqlStr + " INNER JOIN customer_x_product as f ON f.pcode = a.code and f.ccode = " + this.m_parms.Ccode.ToString() + " AND f.biztype = " + ((int)this.m_parms.BizMode).ToString();
			}

			// 거래처별 상품분류표시
			if (this.m_bCustPCategoryView && this.IsCustProdCateYN(this.m_parms.Ccode))
			{
				// Only level-2 categories assigned to the customer for the current biz type pass
				// this join.
				sqlStr = sqlStr + " INNER JOIN customer_x_product_category as g on c.code = g.prod_cate_code and c.lv = 2 and g.ccode =" + this.m_parms.Ccode.ToString() + " and g.biztype = " + ((int)this.m_parms.BizMode).ToString();
			}

			//사무실별 상품분류표시
			if (this.m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(this.m_iOcode))
			{
				// Products are limited to categories assigned to the current office, when that
				// view is on and GetOfficeXProudctCateogry returns true for the office.
				sqlStr = sqlStr + " INNER JOIN office_x_product_category as i on c.code = i.prod_cate_code and i.ocode = " + this.m_iOcode.ToString();
			}

			// Only the SELECT, FROM and JOIN parts are built here; no WHERE or ORDER BY is added
			// in this method.
			return sqlStr;
        }
	}
}
