/*
 * Event handlers and query text for a product search window that fills a grid and hands chosen
 * rows back to its caller. When the window is first rendered it restores the saved product-combo
 * focus, loads the grid either from a table supplied in m_parms or by running a query, applies
 * optional grouping by name, and then acts on the result of m_helper.FormShownCommon: close,
 * select at once, add a product or focus a secondary search field. Hotkeys, double-clicks and
 * Enter are all routed through ControlsUtil.PerformClick to the same button handlers. Closing or
 * hiding saves the grid layout and tree width. GetSqlSelect builds the SELECT and JOIN part of the
 * product query from configuration flags and the window parameters.
 */
#region

using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using MjLib;
using J3Main.BaseClasses;
using MjWpfForms;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using J3Main.DbObject;
using DevExpress.Xpf.Grid.TreeList;

#endregion

namespace J3Main
{
    /// <summary>
    /// ProductFindWindow_Quick.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductFindWindow_Quick : Window, IFindWindow
    {

        #region << 체크박스 필드 >>

        /// <summary>
        /// If m_parms carries no prepared table, RefreshSheet(true) does the load. Otherwise the
        /// supplied table is shown through m_helper.RefreshSheetCommon, and this method then runs
        /// the storehouse, stock, pre-product and product-sum steps itself.
        /// </summary>
        private void FristRefreshSheet()
        {
            if (m_parms.IsProdAddDtTable == null)
            {
                RefreshSheet(true);
            }
            else
            {
                m_helper.RefreshSheetCommon(m_parms.IsProdAddDtTable, true);

                if (m_bStoreHouses)
                {
                    RefreshStoreHouses_DtTable(); // 창고데이터
                    InDataStore(); // 창고문자열
                }

                // Stock columns are computed only while they are visible. The Evbeto sum depends
                // on the box calculation above it.
                if (chkStockHide.IsChecked == false)
                {
                    CalculateStockQtyToBox("");
                    if (GVar.ConfigDB.AddonZalletra563Yn)
                        CalculateStockQtyStSum("");
                }
                // Pre-product marking needs both the window flag and a non-zero Ccode. With a
                // Ccode of 0 it is skipped.
                if (m_bPreProduct && m_parms.Ccode != 0)
                {
                    MarkPreProduct(true);
                }
                if (GVar.ConfigDB.AddonToolSmart)
                {
                    RefreshSheetProdSum();
                }
            }
        }

        /// <summary>
        /// 상품명 기준 결합
        /// </summary>
        private void GroupingChange(bool bFirst = false)
        {
            // A null helper table means nothing has been loaded yet, so a message is shown and the
            // grid's grouping is left as it is.
            if (m_helper.m_dtTable == null)
            {
                MessageBox.Show(Properties.Resources.Str05271);
                return;
            }

            // Grouping by "name" requires three things: multi-select is allowed, the "상품명병합" form
            // setting parses as true, and at least one row exists. bool.Parse throws if the stored
            // text is not "true" or "false" (case is ignored).
            if (m_parms.IsAllowMultiSelect && bool.Parse(m_cfgForm.GetValue("상품명병합", "false")) && m_helper.m_dtTable.Rows.Count > 0)
            {
                dataGrid1.GroupBy("name");
                dataGrid1.ExpandAllGroups();
                // While grouped, group rows show no selection checkbox, so rows can be checked
                // only one by one.
                this.dataview.ShowCheckBoxSelectorInGroupRow = false;
            }
            else
            {
                // On the first call from Window_ContentRendered (bFirst true), no grouping is
                // cleared. Later calls, such as the one from btnQuery_Click, clear it whenever the
                // grouping conditions fail.
                if (bFirst == false)
                {
                    // 그룹핑 해제
                    this.dataGrid1.ClearGrouping();
                    this.dataview.ShowCheckBoxSelectorInGroupRow = true;
                }
            }
        }

        #endregion

        #region << 폼 이벤트 블럭 >>

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The flag is raised only while FindFocus_M applies the saved combo value (default
            // "-1") and is lowered straight after. Code that reads it sees true only during that
            // call.
            m_NoSelComboYn = true;
            FindFocus_M(m_cfgForm.GetValue("cmbProduct", "-1"));
            m_NoSelComboYn = false;

            // When sCallType is "First", no data is loaded here and the FormShownCommon result is
            // not handled.
            if (m_parms.sCallType != "First")
            {
                FristRefreshSheet();
                GroupingChange(true);

                // FormShownCommon reads m_parms, so the filter flag has to be copied in before the
                // call.
                m_parms.IsFilterCCode = m_bFilterCCode;
                switch (m_helper.FormShownCommon(m_parms)) {
                    case J3Main.BaseClasses.FindWindowHelper.FindResult.CLOSE:
                        this.Close();
                        return;
                    case J3Main.BaseClasses.FindWindowHelper.FindResult.SELECTED:
                        DataSelect();
                        break;
                    case J3Main.BaseClasses.FindWindowHelper.FindResult.SHOW_ADDNEW:
                        // If the user lacks input authority for ProductManageUC, the window closes
                        // without a message because _isShowMsg is false.
                        if(!GVar.Auth.CheckAuth("ProductManageUC", DbObject.AuthorityType.INPUT, _isShowMsg: false))
                        {
                            this.Close();
                        } else
                        {
                            // With the ValriNor addon, only office 1 may add products; other
                            // offices close after a message.
                            if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1)
                            {
                                MessageBox.Show("상품등록/수정은 본사에서만 가능합니다.","확인");
                                this.Close();
                                return;
                            }
                            // The window closes whether or not DataAdd succeeds. Only on success
                            // is the new product passed on through DataSelect.
                            bool isDataAdd = this.DataAdd();
                            if(isDataAdd)
                            {
                                // Clearing IsRememberProd here also means Window_Closing will not
                                // clear m_SelectedItems when the Close below runs.
                                m_parms.IsRememberProd = false;
                                DataSelect();
                            }
                            this.Close();
                        }
                        break;
                    case J3Main.BaseClasses.FindWindowHelper.FindResult.SHOW_PRODADDNEW:
                        // Unlike the add-new case, this result leaves the window open.
                        DataSelectEmpty();
                        break;
                    default:
                        // For a plain result, focus goes to a secondary search field, but only
                        // when "2차검색여부" is true. Kinds 0–5 each map to one target. Any other
                        // number moves focus nowhere.
                        bool t = bool.Parse(m_cfgForm.GetValue("2차검색여부", false.ToString()));
                        if (t == true)
                        {
                            int nSearchKind = GMod.ConvertToInt(m_cfgForm.GetValue("2차검색종류"));
                            switch (nSearchKind)
                            {
                                case 0: txtPname.Focus(); break;
                                case 1: txtPnorm.Focus(); break;
                                case 2: txtRemarks.Focus(); break;
                                case 3: txtLoadplace.Focus(); break;
                                case 4:
                                    // Kind 4 puts focus on the qty column only in multi-quantity
                                    // view with at least one loaded row. Otherwise focus stays
                                    // where it was.
                                    if (m_parms.IsMultiQtyView && m_helper.m_dtTable != null && m_helper.m_dtTable.Rows.Count > 0)
                                    {
                                        this.dataview.Focus();
                                        this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["qty"];
                                        this.dataview.Focusable = true;
                                    }
                                    break;
                                case 5: txtNameSearch.Focus(); break;
                            }
                        }
                        break;
                }
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Scode is reset to 0 on every close, whatever the path that led to closing.
            m_parms.Scode = 0;

            // When products are being remembered, the selected items and the full table are
            // discarded on close.
            if (m_parms.IsRememberProd && m_SelectedItems != null)
            {
                m_SelectedItems.Clear();
                m_AllDataTable = null;
            }

            // The tree column width is saved only while the "expander1" setting is true, and is
            // read back under the "cdf_Tree" key.
            if (bool.Parse(m_cfgForm.GetValue("expander1", false.ToString())) == true)
            {
                m_cfgForm.SetValue("cdf_Tree", cdf_Tree.Width.ToString());
            }

            // The setup popup is closed first, then the common closing routine runs, and the grid
            // layout is saved last.
            m_FindSetupWindow.Close();
            GMod.WindowClosingCommon(this, m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {


            // F2 adds, Ctrl+F2 copies, F3 edits, F5 queries and Esc closes. Each binding needs
            // exactly the listed modifier state. Any other combination falls through unhandled, so
            // other controls still receive the key.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnAdd);
                e.Handled = true;
            } else if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                ControlsUtil.PerformClick(btnCopy);
                e.Handled = true;
            }
            else if (e.Key == Key.F3 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnEdit);
                e.Handled = true;
            }
            else if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
            else if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnClose);
                e.Handled = true;
            }
        }

        #endregion

        #region << 버튼 이벤트 블럭 >>

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            RefreshSheet(false);
            // Called with bFirst false, so a fresh query also clears any grouping that no longer
            // applies.
            GroupingChange();
            this.Cursor = Cursors.Arrow;
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            DataSelect();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            DataAdd();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // The edit targets the row handle that has focus, not the set of checked rows.
            DataEdit(this.dataGrid1.View.FocusedRowHandle);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (m_parms.IsRememberProd && m_SelectedItems != null)
            {
                m_SelectedItems.Clear();
                m_AllDataTable = null;
            }
            // A non-empty sCallType makes Close hide the window instead. Because Window_Closing
            // does not run then, the tree width and layout are saved here. With an empty
            // sCallType, Close triggers Window_Closing, which saves them there.
            if (m_parms.sCallType != "")
            {
                if (bool.Parse(m_cfgForm.GetValue("expander1", false.ToString())) == true)
                {
                    m_cfgForm.SetValue("cdf_Tree", cdf_Tree.Width.ToString());
                }

                dataGrid1.MjSaveLayout();
                Hide();
                // The helper receives the call type before SetMove runs.
                m_helper.CallType = m_parms.sCallType;
                SetMove(null, true);
            }
            else
            {
                this.Close();
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }
        #endregion

        #region << 수정 & 선택 >>

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click selects. Right or middle double-clicks are ignored.
            if (e.ChangedButton != MouseButton.Left)
                return;
            ControlsUtil.PerformClick(btnSelect);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // 엔터키를 쳤을 때 선택
            if (e.Key == Key.Return)
            {
                // On Enter, any column other than qty, box, bowl and piece selects the row. On qty
                // with "엔터입력시다음행이동" set, focus moves down and the qty editor reopens. On box, bowl
                // or piece, the first Enter only sets bShowEditorFirst and is not marked handled.
                string fN = this.dataGrid1.CurrentColumn.FieldName;
                if (fN != "qty" && fN != "box" && fN != "bowl" && fN != "piece")
                {
                    ControlsUtil.PerformClick(btnSelect);
                    e.Handled = true;
                    return;
                }
                else if (fN == "qty")
                {
                    if (bool.Parse(m_cfgForm.GetValue("엔터입력시다음행이동", "False")))
                    {

                        this.dataGrid1.View.MoveNextRow();
                        this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["qty"];
                        this.dataGrid1.View.ShowEditor();
                        e.Handled = true;

                        if (this.chkShowRectangle.IsChecked ==true) { 
                            // m_bUnSelectRow is true only across this unselect/select pair. After
                            // MoveNextRow, the previous row is FocusedRowHandle - 1. For example,
                            // moving from handle 3 to 4 unchecks 3 and checks 4.
                            m_bUnSelectRow = true;
                            // 체크박스 지운다.
                            this.dataGrid1.UnselectItem(this.dataGrid1.View.FocusedRowHandle - 1);
                            // 선택한 Row만 체크박스 바꿔준다.
                            this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
                            m_bUnSelectRow = false;
                        }
                    }
                }
                else
                {
                    // Once bShowEditorFirst is true, later Enters on these columns do nothing in
                    // this handler.
                    if (!bShowEditorFirst)
                    {
                        bShowEditorFirst = true;
                        return;
                    }
                }
            }
            // 숫자키 입력 시 수량 편집 시작
            else if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9))
            {
                // A digit opens the qty editor only when none is active, and sets bEditorNum. The
                // key is not marked handled, so it keeps routing.
                if (this.dataGrid1.CurrentColumn.FieldName == "qty" && this.dataGrid1.View.ActiveEditor == null)
                {
                    bEditorNum = true;
                    this.dataGrid1.View.ShowEditor();
                }
            }
            // 스페이스바
            else if (e.Key == Key.Space)
            {
                string fN = this.dataGrid1.CurrentColumn.FieldName;

                // Space toggles the focused row's selection. On the checkbox selector column
                // itself, this handler does nothing.
                if (fN != "DX$CheckboxSelectorColumn")
                {
                    int FocusHandle = this.dataview.FocusedRowHandle;
                    DevExpress.Xpf.Grid.DataControlBase grid = this.dataGrid1.View.DataControl;

                    if (this.dataGrid1.View.IsRowSelected(FocusHandle))
                    {
                        grid.UnselectItem(FocusHandle);
                    }
                    else
                    {
                        grid.SelectItem(FocusHandle);
                    }
                }
            }
            else if (e.Key == Key.Right || e.Key == Key.Left)
            {
                // Left and Right are treated like Enter on box, bowl and piece: the first press
                // only sets bShowEditorFirst.
                if (!bShowEditorFirst)
                {
                    bShowEditorFirst = true;
                    return;
                }
            }
            else if (e.Key == Key.Up)
            {
                // Up on the first row wraps to the last one. This code treats row handles and
                // visible positions as the same. With 10 visible rows, focus goes from 0 to 9, and
                // with chkShowRectangle checked, row 0 is unchecked and row 9 is checked.
                if (this.dataGrid1.View.FocusedRowHandle == 0 && this.dataGrid1.VisibleRowCount > 0)
                {
                    this.dataGrid1.View.MoveLastRow();
                    if(this.chkShowRectangle.IsChecked ==true)
                    { 
                        this.dataGrid1.UnselectItem(0);
                        this.dataGrid1.SelectItem(this.dataGrid1.VisibleRowCount - 1);
                    }
                    e.Handled = true;
                }
                // The qty editor is reopened whether or not the focus wrapped. Without a wrap, the
                // key is not handled, so the grid still moves the focus.
                if (this.dataGrid1.CurrentColumn.FieldName == "qty")
                {
                    this.dataGrid1.View.ShowEditor();
                }
            }
            else if (e.Key == Key.Down)
            {
                // Down on the last visible row wraps to row 0. With 10 rows, focus goes from 9 to
                // 0, and the checks move the same way.
                if (this.dataGrid1.VisibleRowCount > 0 && this.dataGrid1.View.FocusedRowHandle == this.dataGrid1.VisibleRowCount - 1)
                {
                    this.dataGrid1.View.MoveFirstRow();
                    if(this.chkShowRectangle.IsChecked ==true)
                    {
                        this.dataGrid1.UnselectItem(this.dataGrid1.VisibleRowCount - 1);
                        this.dataGrid1.SelectItem(0);
                    }
                    e.Handled = true;
                }
                if (this.dataGrid1.CurrentColumn.FieldName == "qty")
                {
                    this.dataGrid1.View.ShowEditor();
                }
            }
        }
        #endregion

        #region << 상품이름검색 및 품목필드grid클릭관련 여기서부터 >>

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the search box runs the query as if Query had been clicked.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void txtFind_GotFocus(object sender, RoutedEventArgs e)
        {
            txtFind.SelectAll();
        }

        /// <summary>
        /// A click on the box while it lacks keyboard focus is swallowed and focus is given
        /// instead, so txtFind_GotFocus selects all the text rather than the click placing a caret.
        /// </summary>
        private void txtFind_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBox tb = (sender as TextBox);
            if (tb != null)
            {
                if (!tb.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    txtFind.Focus();
                }
            }
        }
        #endregion

        #region << SQL & 모델 >>

        /// <summary>
        /// Returns only the SELECT list and the FROM/JOIN clauses. No WHERE or ORDER BY is added
        /// here.
        /// </summary>
        public string GetSqlSelect()
        {
            string strSql = string.Empty;

            #region << SQL select문 >>
            // nShopLinkerYn becomes the sk.synctype value. It stays 1 unless the shop addon is on
            // and the mapping field setting is something other than "code1", in which case it
            // becomes 2.
            int nShopLinkerYn = 1; //item_id로 연결 여부
            if (GVar.ConfigDB.AddonShopLinker)
            {
                if (GVar.ConfigDB.GetValue("샵링커매핑상품필드", "code1") == "code1")
                    nShopLinkerYn = 1;
                else
                    nShopLinkerYn = 2; //model_name로 연결 여부
            }
            strSql += "SELECT a.*,";
            strSql += " b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice,";
            strSql += " b.min_optimum_qty AS min_optimum_qty, b.max_optimum_qty AS max_optimum_qty, b.loadplace as loadplace,";
            strSql += " b.sale_charge_code, b.pointrate, b.data_updated, b.data_updater, b.data_updated AS data_updated_d,";
            strSql += " c.lv, d.comp_name as cust_buy_name, ";
            // lastdate, lastqnt and lastyn are constant placeholder columns, so every row starts
            // with empty text or '0' in them.
            strSql += " h.name as tax_name,'' as lastdate, '' as lastqnt , '0' as lastyn, j.name AS maker_code_name ";
            strSql += ", b.cust_buy_code_d";
            // This test uses m_parms.IsShopLinkerYn, not the local nShopLinkerYn computed above.
            if (this.m_parms.IsShopLinkerYn == 2)
                strSql += " , sk.product_id";

            // 이벤트 단가 표시
            strSql += " , '클릭하세요' as eventprice";

            if(m_bAllalorOptionYn)
            {
                strSql += " , a.goods_kr, a.goods_eng, a.goods_color, a.goods_size, a.goods_origin, a.goods_cbm";
                strSql += " , b.goods_buyprice, a.goods_zerostock, a.goods_volume, a.goods_cbm_s, a.goods_hscode, a.goods_stype";

                // CASE without ELSE: a goods_stype other than 0 or 1, or a goods_saletype other
                // than 0–2, yields NULL for the label column.
                strSql += " , CASE a.goods_stype WHEN 0 THEN '제품' WHEN 1 THEN '상품' END AS goods_stype_nm";
                strSql += " , a.goods_saletype,  CASE a.goods_saletype WHEN 0 THEN '판매' WHEN 1 THEN '미판매' WHEN 2 THEN '일시품절' END AS goods_saletype_nm";
                strSql += " , a.goods_ratio";
            }

            if (GVar.ConfigDB.AddonSollazo)
            {
                strSql += " , a.extranum1, a.extranum2";
            }
            // 제조단가 출력
            if (GVar.ConfigDB.AddonJejoPro)
            {
                strSql += " , b.makeprice";
            }
            // LOT번호
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                strSql += " , a.jalvinix_lot";
            }
            // 쇼핑몰 상품 숨김
            if (GVar.ConfigDB.AddonShopManage)
            {
                strSql += " , a.shop_hidden";
            }
            if(GVar.ConfigDB.AddonMelsavia)
            {
                strSql += ", ppt.name AS package_name, ppt.sortorder";
            }
            strSql += " FROM product_m as a";
            // product_d is joined on the current office code, so only products that have a detail
            // row for m_iOcode are returned.
            strSql += " INNER JOIN product_d as b ON a.code = b.pcode AND b.ocode = " + m_iOcode;
            strSql += " INNER JOIN product_category as c on a.prod_cate_code = c.code";
            // cate_code = 4 limits the dictionary rows to the ones joined as tax names.
            strSql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as h on a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h");
            strSql += " INNER JOIN product_maker as j on a.maker_code = j.code ";

            if (GVar.ConfigDB.AddonMelsavia)
            {
                strSql += " INNER JOIN product_package_type AS ppt ON a.package_code = ppt.code";
            }
            // A LEFT JOIN keeps products with no matching buy customer, and cust_buy_name is NULL
            // for them.
            strSql += " LEFT JOIN customers as d on b.cust_buy_code_d = d.code";


            // 쇼핑몰 코드를 수정하여 조인테이블이면 INNER JOIN, SKU테이블이면 LEFT JOIN을 한다.
            if (GVar.ConfigDB.GetValue("샵링커SKU여부", true.ToString()) == true.ToString())
            {
                if (this.m_parms.IsShopLinkerYn == 1)
                {
                    strSql += " LEFT JOIN slinker_prod as sk on a.code = sk.pcode and sk.synctype = " + nShopLinkerYn;
                }
                else if (this.m_parms.IsShopLinkerYn == 2)
                {
                    strSql += " INNER JOIN slinker_prod as sk on a.code = sk.pcode and sk.synctype = " + nShopLinkerYn;
                }
            }

            // The INNER JOIN limits results to products mapped to this customer and business type.
            // It is added only when BizMode is not BOTH, the view flag is on, Ccode is non-zero
            // and IsCustProdYN confirms the customer has mappings.
            if (m_parms.BizMode != BizMode.BOTH && m_bCustProdView && m_parms.Ccode != 0)
            {
                if (IsCustProdYN(m_parms.Ccode))
                    strSql += " INNER JOIN customer_x_product as f ON f.pcode = a.code and f.ccode = " + m_parms.Ccode + " AND f.biztype = " + (int)m_parms.BizMode;
            }
            // Matches level-2 categories only, so products whose category has lv 2 and is mapped
            // to the customer and business type are kept.
            if (m_bCustPCategoryView)
            {
                if (IsCustProdCateYN(m_parms.Ccode))
                    strSql += " INNER JOIN customer_x_product_category as g on c.code = g.prod_cate_code and c.lv = 2 and g.ccode =" + m_parms.Ccode + " and g.biztype = " + (int)m_parms.BizMode;
            }
            // The office category join is added only when GetOfficeXProudctCateogry reports
            // mappings for m_iOcode. It then keeps only products in the office's mapped
            // categories.
            if (m_bOfficePCategoryView)
            {
                if (ProductCategoryTable.GetOfficeXProudctCateogry(m_iOcode))
                    strSql += " INNER JOIN office_x_product_category as i on c.code = i.prod_cate_code and i.ocode = " + m_iOcode;
            }
            #endregion

            return strSql;
        }
        
        #endregion << SQL & 모델 END >>


    }

}
