/*
 * Runs the product search window: on first render it shows either a table handed in through
 * m_parms or a fresh query, then lets the shared helper decide whether to close, select, open the
 * add dialog or continue and move focus to a configured field. Function keys, Enter and
 * double-click all go through the same button click handlers as mouse clicks, and grid key
 * handling wraps focus between first and last rows, toggles selection with Space and moves through
 * the qty column. GetSqlSelect builds the product SELECT, adding columns and joins per addon
 * setting and per customer, category and office restriction.
 */
namespace J3Main
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using DevExpress.Xpf.Grid;
    using J3Main.BaseClasses;
    using J3Main.DbObject;
    using J3Main.Modules;
    using J3Main.Properties;
    using MjLib;
    using MjWpfControls;
    using MjWpfForms;
    using MjLib.DB;
    using System.Linq;

    public partial class ProductInformalFindWindow : Window, IFindWindow
    {
        #region 초기화

        /// <summary>
        /// With no preloaded table it falls back to RefreshSheet(true). Otherwise the passed table
        /// is sorted by the order combo, optionally filtered by product type, and then overwritten
        /// with the sorted and filtered copy before being shown.
        /// </summary>
        private void FristRefreshSheet()
        {
            if (m_parms.IsProdAddDtTable == null)
            {
                RefreshSheet(true);
                return;
            }

            //전달받은 데이터를 보여준다
            string filterQuery = string.Empty;
            if (GVar.ConfigDB.AddonJejoPro == true) // 제조
            {
                // The config value is placed verbatim inside IN (...), so it must already be a
                // comma-separated list valid in DataView filter syntax; for example "1,2" gives
                // prod_type IN (1,2).
                string proType = m_cfgForm.GetValue("제조관리_상품구분", string.Empty);
                if (proType != string.Empty)
                {
                    if (filterQuery != string.Empty)
                    {
                        filterQuery += $" AND prod_type IN ({proType})";
                    }
                    else
                    {
                        filterQuery += $"prod_type IN ({proType})";
                    }
                }
            }

            DataView dataView = m_parms.IsProdAddDtTable.DefaultView;
            string sortString = string.Empty;
            // Index 0 sorts by code1, 1 by name, 2 by code2 and 3 by newest update first. Any
            // other index, such as -1 with nothing selected, leaves sortString empty, so the view
            // keeps no sort order.
            switch (cmbOrderBy.SelectedIndex)
            {
                case 0:
                    sortString = "code1, name, norm";
                    break;

                case 1:
                    sortString = "name, norm, code1";
                    break;

                case 2:
                    sortString = "code2, name, norm";
                    break;

                case 3:
                    sortString = "data_updated DESC, code1, name, norm";
                    break;
            }
            dataView.Sort = sortString;
            if (filterQuery != string.Empty)
            {
                dataView.RowFilter = filterQuery;
            }
            // ToTable copies only the rows the view exposes, in view order, so rows removed by the
            // filter are gone from m_parms.IsProdAddDtTable afterwards.
            m_parms.IsProdAddDtTable = dataView.ToTable();
            m_helper.RefreshSheetCommon(m_parms.IsProdAddDtTable, true);
            bool? bChecked = chkStockHide.IsChecked;
            bool bValueOption = false;
            // True only when the stock-hide check box is explicitly unchecked; a null
            // (indeterminate) state skips the stock calculations just like a checked box.
            if (bChecked.GetValueOrDefault() == bValueOption && bChecked.HasValue)
            {
                CalculateStockQtyToBox(string.Empty);
                if (GVar.ConfigDB.AddonZalletra563Yn)
                {
                    CalculateStockQtyStSum(string.Empty);
                }
            }
            // The previous product is marked only when that option is on and a non-zero Ccode was
            // passed.
            if (m_bPreProduct && m_parms.Ccode != 0)
            {
                MarkPreProduct(true);
            }
        }
        /// <summary>
        /// With bFirst true the else path does nothing, so the initial call after rendering never
        /// clears grouping or resets the group-row check box; later calls from the query button do.
        /// </summary>
        private void GroupingChange(bool bFirst = false)
        {
            // 주의: 그룹 상태 또는 해제 후에 ExpandAllGroups 를 해야하는 것 같다.
            if (m_helper.m_dtTable == null)
            {
                MessageBox.Show(Properties.Resources.Str05271); // 조회된 상품이 없습니다
                return;
            }

            // Grouping by name needs all three: multi-select allowed, the "상품명병합" setting true,
            // and at least one row. bool.Parse throws if the stored setting is not "true" or
            // "false" (case-insensitive).
            if (m_parms.IsAllowMultiSelect && bool.Parse(m_cfgForm.GetValue("상품명병합", "false")) && m_helper.m_dtTable.Rows.Count > 0)
            {
                dataGrid1.GroupBy("name");
                dataGrid1.ExpandAllGroups();
                // Group rows lose their selector check box while grouped by name; the else branch
                // turns it back on when grouping is cleared.
                this.dataview.ShowCheckBoxSelectorInGroupRow = false;
            }
            else
            {
                if (!bFirst)
                {
                    dataGrid1.ClearGrouping();
                    this.dataview.ShowCheckBoxSelectorInGroupRow = true;
                }
            }

        }
        #endregion

        #region 폼 이벤트
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The sheet is filled before GroupingChange, which shows a message and returns if
            // m_helper.m_dtTable is still null.
            FristRefreshSheet();
            GroupingChange(true);

            // Copied into m_parms before FormShownCommon receives m_parms below.
            m_parms.IsFilterCCode = m_bFilterCCode;

            // 폼공통
            switch (m_helper.FormShownCommon(m_parms, ""))
            {
                case FindWindowHelper.FindResult.CLOSE:
                    Close();
                    return;
                case FindWindowHelper.FindResult.SELECTED:
                    DataSelect();
                    return;
                case FindWindowHelper.FindResult.SHOW_ADDNEW:
                    // Without INPUT rights on ProductManageUC the window closes at once. With the
                    // AddonHanForYu addon, users of any office other than code 1 are stopped with
                    // a message.
                    if (!GVar.Auth.CheckAuth("ProductManageUC", AuthorityType.INPUT, _isShowMsg: true))
                    {
                        Close();
                    }
                    else
                    {
                        if (GVar.ConfigDB.AddonHanForYu == true)
                        {
                            if (GVar.LoginUser.OfficeCode != 1)
                            {
                                MessageBox.Show("상품등록/수정은 본사에서만 가능합니다.", "확인");
                                Close();
                                return;
                            }
                        }

                        if (DataAdd()) // 추가
                        {
                            // IsRememberProd is cleared before DataSelect, so the following Close
                            // skips the clearing of m_SelectedItems in Window_Closing. The window
                            // closes whether or not DataAdd succeeded.
                            m_parms.IsRememberProd = false;
                            DataSelect();
                        }

                        Close();
                    }
                    return;

                case FindWindowHelper.FindResult.SHOW_PRODADDNEW:
                    DataSelectEmpty();
                    return;

            }


            // 명령이 없으면 계속 실행
            if (bool.Parse(m_cfgForm.GetValue("2차검색여부", false.ToString())))
            {
                // The "2차검색종류" value picks the focus target: 0 name, 1 norm, 2 remarks, 3 load
                // place, 4 the grid's qty column, but only in multi-quantity view with at least
                // one row. Any other value focuses nothing.
                switch (GMod.ConvertToInt(m_cfgForm.GetValue("2차검색종류", "0")))
                {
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

                        if (m_parms.IsMultiQtyView)
                        {
                            if (m_helper.m_dtTable != null)
                            {
                                if (m_helper.m_dtTable.Rows.Count > 0)
                                {
                                    dataGrid1.View.Focus();
                                    dataGrid1.CurrentColumn = dataGrid1.Columns["qty"];
                                    dataGrid1.View.Focusable = true;
                                }
                            }
                        }

                        break;
                }
            }

            // The search box gets focus here only when the shop-linker addon, shop-link sync and
            // the "검색란포커스" setting are all on.
            if (GVar.ConfigDB.AddonShopLinker == true && m_parms.IsShopLinkSyncYn == true)
            {
                if (bool.Parse(m_cfgForm.GetValue("검색란포커스", false.ToString())))
                {
                    txtFind.Focus();
                }
            }

            // With the Marsa addon, a non-empty BramezaProdTitle is appended to the title after "
            // | ".
            if (GVar.ConfigDB.AddonMarsaYn && m_parms.BramezaProdTitle != "")
            {
                this.Title += " | " + m_parms.BramezaProdTitle;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Scode is reset to 0 on every close, whichever path closes the window.
            m_parms.Scode = 0;

            if (m_parms.IsRememberProd)
            {
                // When closing through btnClose this clearing has already run once; running it
                // again on the same list is harmless.
                if (m_SelectedItems != null)
                {
                    m_SelectedItems.Clear();
                    m_AllDataTable = null;
                }
            }

            // The setup popup is one instance reused by btnFindSetup_Click, so it is closed
            // together with this window.
            m_FindSetupWindow.Close();

            // 폼종료시 사용했던 변수만 해제
            GMod.WindowClosingCommon(this, m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }
        #endregion

        #region 이벤트
        /// <summary>
        /// F2 adds, Ctrl+F2 copies, F3 edits, F5 queries and Escape closes. Each action fires only
        /// with exactly that modifier state, so Shift+F5, for example, stays unhandled. F4 and all
        /// other keys pass through to the focused control.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2: // 신규

                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnAdd);
                        e.Handled = true;
                    }
                    else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control) // 상품복제
                    {
                        ControlsUtil.PerformClick(btnCopy);
                        e.Handled = true;
                    }
                    break;

                case Key.F3: // 수정
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnEdit);
                        e.Handled = true;
                    }
                    break;

                case Key.F5:// 조회
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }

                    break;

                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;

                case Key.F4:
                    break;
            }

        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Reloads with the non-initial flag, and passes bFirst false so grouping is cleared
            // when name merging no longer applies.
            RefreshSheet(false);
            GroupingChange(false);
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
            // Edits the row that has focus in the grid view, not the selection set.
            DataEdit(dataGrid1.View.FocusedRowHandle);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (m_parms.IsRememberProd)
            {
                if (m_SelectedItems != null)
                {
                    m_SelectedItems.Clear();
                    m_AllDataTable = null;
                }
            }
            Close();
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            // Shown as a dialog centred on the setup button.
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the search box runs the same query as F5 and the query button.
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
        /// The first click on an unfocused box is swallowed and focus set in code instead.
        /// Otherwise the click would place the caret and undo the SelectAll done in
        /// txtFind_GotFocus.
        /// </summary>
        private void txtFind_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null && !textBox.IsKeyboardFocusWithin)
            {
                e.Handled = true;
                txtFind.Focus();
            }
        }
        #endregion

        #region 시트 이벤트

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only left-button double clicks select; right or middle double clicks are ignored.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            ControlsUtil.PerformClick(btnSelect);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            string fieldName;
            if (e.Key == Key.Return)
            {
                fieldName = dataGrid1.CurrentColumn.FieldName;
                // When "엔터입력시다음행이동" is off, Enter acts like the select button and the key is
                // consumed.
                if (!bool.Parse(m_cfgForm.GetValue("엔터입력시다음행이동", "False")))
                {
                    if (fieldName != "qty" || fieldName != "box" || fieldName != "bowl" || fieldName != "piece")
                    {
                        ControlsUtil.PerformClick(btnSelect);
                        e.Handled = true;
                        return;
                    }
                }

                // When that setting is on and the cursor is in qty, Enter moves to the next row
                // and reopens the qty editor there instead of selecting.
                if (fieldName == "qty" && bool.Parse(m_cfgForm.GetValue("엔터입력시다음행이동", "False")))
                {
                    dataGrid1.View.MoveNextRow();
                    dataGrid1.CurrentColumn = dataGrid1.Columns["qty"];
                    dataGrid1.View.ShowEditor();
                    e.Handled = true;

                    // With the rectangle option checked the selection follows the cursor: the row
                    // just left (focused handle minus one) is unselected and the new one selected.
                    // m_bUnSelectRow is true only while these two calls run.
                    bool? bChecked = chkShowRectangle.IsChecked;
                    if (bChecked.GetValueOrDefault() == true && bChecked.HasValue)
                    {
                        m_bUnSelectRow = true;
                        dataGrid1.UnselectItem(dataGrid1.View.FocusedRowHandle - 1);
                        dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                        m_bUnSelectRow = false;
                        return;
                    }
                }
            }
            else if (e.Key == Key.Space)
            {
                fieldName = dataGrid1.CurrentColumn.FieldName;
                // Space on any column other than the grid's check-box selector column toggles the
                // focused row's selection; on the selector column the grid handles Space itself.
                if (fieldName != "DX$CheckboxSelectorColumn")
                {
                    int rowHandle = dataview.FocusedRowHandle;
                    TableView tableView = (TableView)dataGrid1.View;
                    DataControlBase dataControl = tableView.DataControl;
                    if (tableView.IsRowSelected(rowHandle))
                    {
                        dataControl.UnselectItem(rowHandle);
                        return;
                    }
                    dataControl.SelectItem(rowHandle);
                    return;
                }
            }
            else if (e.Key == Key.Right || e.Key == Key.Left)
            {
                // The first Left or Right press while bShowEditorFirst is false only sets the
                // flag; the key is not marked handled, so the grid still moves.
                if (!bShowEditorFirst)
                {
                    bShowEditorFirst = true;
                    return;
                }
            }
            else if (e.Key == Key.Up)
            {
                // Up on the first row wraps to the last. Down on the last row wraps to the first:
                // with 5 visible rows, Down on handle 4 goes to handle 0. In either direction the
                // qty editor is then opened if that column is current.
                if (dataGrid1.View.FocusedRowHandle == 0 && dataGrid1.VisibleRowCount > 0)
                {
                    dataGrid1.View.MoveLastRow();
                    e.Handled = true;
                }

                if (dataGrid1.CurrentColumn.FieldName == "qty")
                {
                    dataGrid1.View.ShowEditor();
                    return;
                }
            }
            else if (e.Key == Key.Down)
            {
                if (dataGrid1.VisibleRowCount > 0 && dataGrid1.View.FocusedRowHandle == dataGrid1.VisibleRowCount - 1)
                {
                    dataGrid1.View.MoveFirstRow();
                    e.Handled = true;
                }

                if (dataGrid1.CurrentColumn.FieldName == "qty")
                {
                    dataGrid1.View.ShowEditor();
                }
            }
        }
        #endregion

        #region IFindWindow
        /// <summary>
        /// Returns only the SELECT and FROM/JOIN text; it ends after the last join, with no WHERE
        /// or ORDER BY.
        /// </summary>
        public string GetSqlSelect()
        {
            string msSQL = String.Empty;

            // Becomes 2 when "샵링커매핑상품필드" holds anything other than "code1", and is used as
            // sk.synctype in the shop-linker join below.
            int nShopLinkPName = 1; //1 : code1, 2 : bar_code
            if (GVar.ConfigDB.AddonShopLinker == true)
            {
                if (GVar.ConfigDB.GetValue("샵링커매핑상품필드", "code1") == "code1")
                {
                    nShopLinkPName = 1;
                }
                else
                {
                    nShopLinkPName = 2;
                }
            }

            msSQL = "SELECT a.*,";

            msSQL = msSQL + " b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice,";
            msSQL = msSQL + " b.min_optimum_qty AS min_optimum_qty, b.max_optimum_qty AS max_optimum_qty, b.loadplace as loadplace,";
            msSQL = msSQL + " b.sale_charge_code, b.pointrate, b.data_updated, b.data_updater, b.data_updated AS data_updated_d,";
            msSQL = msSQL + " c.lv, d.comp_name as cust_buy_name, ";
            // lastdate, lastqnt, lastyn and eventprice are constant columns, so every row of the
            // result carries them with fixed values.
            msSQL = msSQL + " h.name as tax_name,'' as lastdate, '' as lastqnt , '0' as lastyn, j.name AS maker_code_name";
            msSQL = msSQL + " ,a.user_define1, a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7, a.user_define8, a.user_define9, a.user_define10";
            msSQL = msSQL + " ,b.cust_buy_code_d";

            // sk.product_id is selected only in mode 2 with the SKU setting on, where slinker_prod is
            // inner-joined; if the SKU setting is off, sk is not joined and this column would name a missing table.
            if (m_parms.IsShopLinkerYn == 2 && GVar.ConfigDB.GetValue("샵링커SKU여부", true.ToString()) == true.ToString())
            {
                msSQL = msSQL + " , sk.product_id";
            }

            msSQL = msSQL + " , '클릭하세요' as eventprice";

            if (m_bAllalorOptionYn)
            {
                msSQL = msSQL + " , a.goods_kr, a.goods_eng, a.goods_color, a.goods_size, a.goods_origin, a.goods_cbm";
                msSQL = msSQL + " , b.goods_buyprice, a.goods_zerostock, a.goods_volume, a.goods_cbm_s, a.goods_hscode, a.goods_stype";
                msSQL = msSQL + " , CASE a.goods_stype WHEN 0 THEN '제품' WHEN 1 THEN '상품' END AS goods_stype_nm";
                msSQL = msSQL + " , a.goods_saletype,  CASE a.goods_saletype WHEN 0 THEN '판매' WHEN 1 THEN '미판매' WHEN 2 THEN '일시품절' END AS goods_saletype_nm";
                msSQL = msSQL + " , a.goods_ratio";
            }

            if (GVar.ConfigDB.AddonSollazo)
            {
                msSQL = msSQL + " , a.extranum1, a.extranum2";
            }

            if (GVar.ConfigDB.AddonJejoPro)
            {
                msSQL = msSQL + " , b.makeprice";
            }

            if(GVar.ConfigDB.AddonCp2201Yn)
            {
                msSQL = msSQL + " , a.cp2201_lot";
            }

            if(GVar.ConfigDB.AddonShopManage)
            {
                msSQL += " , a.shop_hidden";
            }

            msSQL = msSQL + ", a.color_code, a.color_name";


            if (GVar.ConfigDB.AddonJejoPro)
            {
                // t is joined only under the same AddonJejoPro flag further down; this column and
                // that join must stay guarded together.
                msSQL = msSQL + " , t.name as prod_type_name";
            }


            if (GVar.ConfigDB.AddonMelsavia)
            {
                // ppt comes from the Melsavia join below; both sit behind the same flag.
                msSQL = msSQL + ", ppt.name AS package_name, ppt.sortorder";
            }

            msSQL = msSQL + " FROM product_m as a ";
            // Only product_d rows of office m_iOcode are joined, and being an inner join it drops
            // products that have no detail row for that office.
            msSQL = msSQL + " INNER JOIN product_d as b ON a.code = b.pcode AND b.ocode = " + m_iOcode.ToString();
            msSQL = msSQL + " INNER JOIN product_category as c on a.prod_cate_code = c.code ";
            // h supplies tax_name and is limited to cate_code 4.
            msSQL = msSQL + " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as h on a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h");
            msSQL = msSQL + " INNER JOIN product_maker as j on a.maker_code = j.code ";

            if (GVar.ConfigDB.AddonMelsavia)
            {
                // Being an inner join, products whose package_code has no matching
                // product_package_type row are dropped.
                msSQL += " INNER JOIN product_package_type AS ppt ON a.package_code = ppt.code";
            }

            // LEFT JOIN keeps products without a buying customer; their cust_buy_name is null.
            msSQL = msSQL + " LEFT JOIN customers as d on b.cust_buy_code_d = d.code ";

            if (GVar.ConfigDB.GetValue("샵링커SKU여부", true.ToString()) == true.ToString()) // 느려서
            {
                // Mode 1 keeps every product and attaches shop-linker data where it exists; mode 2
                // keeps only linked products; any other value adds no join.
                if (m_parms.IsShopLinkerYn == 1)
                {
                    msSQL = msSQL + " LEFT JOIN slinker_prod as sk on a.code = sk.pcode and sk.synctype = " + nShopLinkPName.ToString();
                }
                else if (m_parms.IsShopLinkerYn == 2)
                {
                    msSQL = msSQL + " INNER JOIN slinker_prod as sk on a.code = sk.pcode and sk.synctype = " + nShopLinkPName.ToString();
                }
            }

            // The customer restriction needs a business mode other than BOTH, the view option on,
            // a non-zero Ccode and IsCustProdYN true. Only products assigned to that customer for
            // that biztype then remain.
            if (m_parms.BizMode != BizMode.BOTH && m_bCustProdView && m_parms.Ccode != 0 && IsCustProdYN(m_parms.Ccode))
            {
                msSQL = msSQL + " INNER JOIN customer_x_product as f ON f.pcode = a.code and f.ccode = " + m_parms.Ccode.ToString() + " AND f.biztype = " + ((int)m_parms.BizMode).ToString();
            }

            if (m_bCustPCategoryView && IsCustProdCateYN(m_parms.Ccode))
            {
                // The join also requires c.lv = 2, so while this restriction applies, products in
                // categories of any other level drop out.
                msSQL = msSQL + " INNER JOIN customer_x_product_category as g on c.code = g.prod_cate_code and c.lv = 2 and g.ccode =" + m_parms.Ccode.ToString() + " and g.biztype = " + ((int)m_parms.BizMode).ToString();
            }

            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(m_iOcode) == true)
            {
                // Keeps only products whose category is linked to office m_iOcode.
                msSQL = msSQL + " INNER JOIN office_x_product_category as i on c.code = i.prod_cate_code and i.ocode = " + m_iOcode.ToString();
            }

            if (GVar.ConfigDB.AddonJejoPro)
            {
                msSQL = msSQL + " INNER JOIN product_type as t on a.prod_type = t.code ";
                // bomlist is grouped by pcode first so each product matches at most one row and is
                // not duplicated; only products that appear in bomlist remain.
                if (chkBomShow.IsChecked.Value) msSQL += " INNER JOIN (select pcode from bomlist group by pcode) as bom ON a.code=bom.pcode ";
            }

            return msSQL;
        }

        #endregion
    }
}
