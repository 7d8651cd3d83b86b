// ProductDalvazoFindWindow: the query, selection and window handlers its code view (ProductDalvazoFindWindow.ParamsAndLayout)
// wires and its other files call, written after the sibling product find windows (ProductFindWindow,
// ProductInformalFindWindow_Quick). The window is master/detail: the main grid lists product names
// (RefreshSheet_Main), the detail grid the products of the focused name (RefreshSheet).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjWpfControls;

namespace J3Main
{
    public partial class ProductDalvazoFindWindow : Window, IFindWindow
    {
        /// <summary>
        /// 상품검색 select 문 (다른 화면이 한 상품을 같은 모양으로 읽을 때 쓴다).
        /// </summary>
        public string GetSqlSelect()
        {
            // The select is built by ModDalvazoProdFind from the find parameters and office code;
            // RefreshSheetRow uses the same builder, while RefreshSheet also passes the stock-hide
            // flag.
            return ModDalvazoProdFind.GetSqlSelect(m_parms, m_iOcode);
        }

        #region 조회
        /// <summary>
        /// 상품 목록(상세): 메인 그리드에서 고른 상품명(_name)의 상품들을 RefreshSheet_Main과 같은 조건으로 읽는다.
        /// </summary>
        private void RefreshSheet(bool _isFirstQuery, string _name)
        {
            // Each condition begins with " AND " so it can follow the builder's own WHERE; product
            // code 1 is left out of every list.
            string strSql = " AND a.code <> 1";
            string strOrderBy = string.Empty;

            // Hidden products appear only when the caller asks for hidden data.
            if (!m_parms.IsShowHiddenData)
                strSql += " AND a.hidden = 0"; // 차단상품제외
            if (m_bOfficeProdView)
                strSql += " AND b.hidden = 0"; // 본사차단 + 차단상품제외
            // With the shop-linker option set to 1, only products with no shop-linker record
            // remain.
            if (m_parms.IsShopLinkerYn == 1)
                strSql += " AND sk.product_id IS NULL";

            // Index 0 means no category; otherwise products whose code2 starts with the chosen
            // value match, e.g. "01" matches "0102". On the first query the category is applied
            // only when the find box is empty.
            if (cmbProduct.SelectedIndex > 0 && (_isFirstQuery == false || txtFind.Text == ""))
                strSql += " AND c.code2 LIKE '" + GVar.Db.AddSlashes(Convert.ToString(cmbProduct.SelectedValue)) + "%'";

            // Set products (set_yn 1) are removed when sets are not in use or not allowed;
            // otherwise the two boxes pick only sets or no sets, and with neither checked sets
            // stay in.
            if (m_bSetUseYn == false || m_parms.IsShowSetData == false)
                strSql += " AND a.set_yn <> 1";
            else if (chkSetOnly.IsChecked == true)
                strSql += " AND a.set_yn = 1";
            else if (chkSetExcept.IsChecked == true)
                strSql += " AND a.set_yn <> 1";

            // Box products (set_yn 2) stay only when boxes are in use and the caller allows them.
            if (m_bBoxUseYn == false || m_parms.IsShowBoxData == false)
                strSql += " AND a.set_yn <> 2";

            // -1 means no event; otherwise products already linked to that event for this office
            // are left out so they are not picked twice.
            if (m_parms.Event_Nidx != -1)
            {
                strSql += " AND a.code not in (";
                strSql += " SELECT b.pcode FROM event_price AS a";
                strSql += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx";
                strSql += " WHERE a.nidx = " + m_parms.Event_Nidx + " AND a.ocode = " + m_iOcode + " AND a.hidden = 0) ";
            }
            // In the same way, products already on the given make-job step (midx and seq) are left
            // out.
            if (m_parms.MakeJob_Midx != -1)
            {
                strSql += " AND a.code not in (";
                strSql += " SELECT a.pcode FROM makejobpath_d AS a";
                strSql += " WHERE a.midx = " + m_parms.MakeJob_Midx + " AND a.seq = " + m_parms.MakeJob_Seq + ") ";
            }
            // Limits the list to products this office buys from the given customer.
            if (m_bFilterCCode == true)
                strSql += " AND a.code in ( SELECT pcode FROM product_buy WHERE ocode = " + GVar.LoginUser.OfficeCode + " AND ccode = " + m_parms.Ccode + " ) ";

            // POS mode reads the maker from its own combo; in both combos index 0 means every
            // maker.
            if (m_bPOS_YN)
            {
                if (cmbMaker_pos.SelectedIndex > 0)
                    strSql += string.Format(" AND a.maker_code = {0}", cmbMaker_pos.SelectedValue);
            }
            else if (cmbMaker.SelectedIndex > 0)
            {
                strSql += string.Format(" AND a.maker_code = {0}", cmbMaker.SelectedValue);
            }

            // 선택한 항목만 보기
            if (m_parms.IsRememberProd && m_SelectedItems != null && chkSelectedOnly.IsChecked == true)
                strSql = m_SelectedItems.Count > 0 ? " AND a.code IN (" + string.Join(",", m_SelectedItems.Keys) + ")" : " AND a.code = -1";
            else
                strSql += " AND a.name = '" + GVar.Db.AddSlashes(_name ?? string.Empty) + "'";

            // Order choices: 1 name, 2 category code, 3 latest update first; 0 and any other index
            // sort by code1.
            switch (cmbOrderBy.SelectedIndex)
            {
                case 1: strOrderBy = " a.name, a.norm, a.code1 "; break;
                case 2: strOrderBy = " a.code2, a.name, a.norm "; break;
                case 3: strOrderBy = " b.data_updated DESC, a.code1, a.name, a.norm "; break;
                default: strOrderBy = " a.code1, a.name, a.norm "; break;
            }

            // The view flags are handed to ModDalvazoProdFind right before the select is built.
            ModDalvazoProdFind.SetEnvironment(m_bCustProdView, m_bCustPCategoryView, m_bOfficePCategoryView, m_bOfficeProdView);
            string strSqlSelect = ModDalvazoProdFind.GetSqlSelect(m_parms, m_iOcode, chkStockHide.IsChecked == true);
            // 찾기문자는 메인 그리드(상품명)에 걸렸으므로 여기서는 상품명으로만 찾는다.
            m_helper.RefreshSheetCommon(strSqlSelect, strSql, string.Empty, searchLimitBox, true, strOrderBy, false, "", "", (List<string>)null, false, false, false, false, false);

            // A null table means the query failed, so nothing is added, computed or reselected.
            if (m_helper.m_dtTable == null)
                return;

            // Quantity columns missing from the result are added as doubles that default to 0, so
            // the grid's quantity columns, which InitSpread shows or hides, always have a field.
            foreach (string col in new string[] { "qty", "bowl", "box", "piece", "box_jqty", "bowl_jqty", "piece_jqty", "jqty" })
            {
                if (!m_helper.m_dtTable.Columns.Contains(col))
                    m_helper.m_dtTable.Columns.Add(new DataColumn(col, typeof(double)) { DefaultValue = 0 });
            }

            // An empty code converts stock for every row; RefreshSheetRow passes one code to
            // convert a single row.
            if (chkStockHide.IsChecked == false)
                CalculateStockQtyToBox("");
            // Storehouse, multi-price and customer-price data are loaded and then merged into the
            // rows only when each option is on.
            if (m_bStoreHouses)
            {
                RefreshStoreHouses_DtTable();
                InDataStore();
            }
            if (m_bMutilPrice)
            {
                RefreshMutilPrice_DtTable();
                InDataMutil();
            }
            if (m_bCustPriceNo)
            {
                RefreshCustPrice_DtTable();
                InDataCustPrice();
            }
            if (GVar.ConfigDB.AddonShopManage)
                RefreshProduct_Shop_DtTable();

            if (m_parms.IsRememberProd && m_SelectedItems != null)
            {
                // m_AllDataTable keeps the first table loaded while a selection is remembered and
                // is replaced only after being cleared.
                if (m_AllDataTable == null)
                    m_AllDataTable = m_helper.m_dtTable;

                // 앞서 고른 상품은 새 목록에서도 선택된 채로 둔다.
                foreach (int code in m_SelectedItems.Keys)
                {
                    // Each remembered code found in the new list is selected again through its row
                    // index and grid handle; codes not in this list are skipped.
                    DataRow[] arrRow = m_helper.m_dtTable.Select("code = " + code);
                    if (arrRow.Length > 0)
                        dataGrid1.SelectItem(dataGrid1.GetRowHandleByListIndex(m_helper.m_dtTable.Rows.IndexOf(arrRow[0])));
                }
            }
        }

        /// <summary>
        /// 저장/추가한 상품 한 줄을 다시 읽는다.
        /// </summary>
        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            // Reloads one saved or added row by code and then recomputes its stock in boxes.
            m_helper.RefreshSheetRowCommon(ModDalvazoProdFind.GetSqlSelect(m_parms, m_iOcode), _code, _savemode, "", true, m_bStoreHouses, m_bMutilPrice, (int)m_parms.BizMode);
            CalculateStockQtyToBox(_code);
        }

        /// <summary>
        /// 상품명 병합 옵션이면 상품명으로 묶는다.
        /// </summary>
        /// <param name="bFirst">최초 호출(창이 처음 보일 때)</param>
        private void GroupingChange(bool bFirst = false)
        {
            // Without a loaded table there is nothing to group, so a message is shown instead.
            if (m_helper.m_dtTable == null)
            {
                MessageBox.Show(Properties.Resources.Str05271);
                return;
            }

            // Grouping by name needs multi-select, the saved merge setting and at least one row;
            // group rows then lose their check box.
            if (m_parms.IsAllowMultiSelect && bool.Parse(m_cfgForm.GetValue("상품명병합", "false")) && m_helper.m_dtTable.Rows.Count > 0)
            {
                dataGrid1.GroupBy("name");
                dataGrid1.ExpandAllGroups();
                dataview.ShowCheckBoxSelectorInGroupRow = false;
            }
            else if (!bFirst)
            {
                // The first call never clears grouping; later calls remove it when the merge
                // condition no longer holds.
                dataGrid1.ClearGrouping();
                dataview.ShowCheckBoxSelectorInGroupRow = true;
            }
        }

        /// <summary>
        /// 상품 그리드 초기화: 창고/다중단가/거래처단가/쇼핑몰 컬럼, 스타일, 다중선택과 수량 컬럼.
        /// </summary>
        private void InitSpread()
        {
            // Extra column sets are built first and then combined in one step.
            if (m_bStoreHouses || m_bMutilPrice || m_bCustPriceNo)
            {
                if (m_bStoreHouses) InitStoreHouses();
                if (m_bMutilPrice) InitMutilPrice();
                if (m_bCustPriceNo) InitCustPrice();
                RefreshAddColCombin(m_bStoreHouses, m_bMutilPrice, m_bCustPriceNo);
            }
            if (GVar.ConfigDB.AddonShopManage)
                InitProduct_Shop();

            // Buy mode lays out the grid from its own saved settings.
            dataGrid1.SetMjStyle(m_parms.BizMode == BizMode.BUY ? m_cfgGrid_Buy : m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            if (m_parms.IsAllowMultiSelect)
            {
                // Multi-select turns on IsRememberProd, so picks survive requeries in
                // m_SelectedItems.
                if (m_SelectedItems == null) m_SelectedItems = new Dictionary<int, DataRowView>();
                m_parms.IsRememberProd = true;

                // In quantity view the qty column shows, box and bowl columns follow their global
                // options, and the method returns early, leaving the selected-only controls
                // hidden.
                if (m_parms.IsMultiQtyView)
                {
                    dataGrid1.Columns["qty"].Visible = true;
                    dataGrid1.SetColumnHidden("packqty", !GVar.IsBoxUse);
                    dataGrid1.SetColumnHidden("box", !GVar.IsBoxUse);
                    dataGrid1.SetColumnHidden("piece", !GVar.IsBoxUse);
                    dataGrid1.SetColumnHidden("bowl", !GVar.IsBowlUse);
                    dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);
                    return;
                }
                chkSelectedOnly.Visibility = Visibility.Visible;
                lblSelectedCount.Visibility = Visibility.Visible;
            }
            else
            {
                m_helper.InitOneSelectGrid();
                dataGrid1.SelectionMode = MultiSelectMode.Row;
            }
            // Outside quantity view the quantity columns are hidden.
            dataGrid1.Columns["qty"].Visible = false;
            dataGrid1.Columns["bowl"].Visible = false;
            dataGrid1.Columns["box"].Visible = false;
            dataGrid1.Columns["piece"].Visible = false;
        }
        #endregion

        #region 선택
        /// <summary>
        /// 고른 상품을 결과로 넘기고 창을 닫는다 (단일선택은 포커스 행, 다중선택은 기억한 선택 또는 그리드 선택;
        /// 세트/재고옵션은 SeletedDataImport가 구성상품으로 푼다).
        /// </summary>
        private bool DataSelect()
        {
            if (m_helper.m_dtTable == null)
                return false;

            // Pending edits are accepted unless the sort changed.
            if (!bSortChanged)
                m_helper.m_dtTable.AcceptChanges();

            // Clone copies only the columns; dropping the key lets rows sharing a code be added.
            m_helper.SelectedDataTable = m_helper.m_dtTable.Clone();
            m_helper.SelectedDataTable.PrimaryKey = null;

            if (!m_parms.IsAllowMultiSelect)
            {
                // Single select needs a focused row; its quantity is taken from the barcode in the
                // find text before import, and a failed import keeps the window open.
                if (dataGrid1.View.FocusedRowHandle < 0)
                {
                    MessageBox.Show(Properties.Resources.MSG_NOT_SELECT, "");
                    return false;
                }
                DataRowView rowv = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
                ModDalvazoProdFind.BarcodeApplyQty(rowv.Row, m_parms.FindText);
                if (!SeletedDataImport(rowv, 1))
                    return false;
            }
            else if (m_parms.IsRememberProd && m_SelectedItems != null && m_SelectedItems.Count > 0)
            {
                // Remembered picks are imported in mode 2, and their import results are ignored.
                if (m_AllDataTable == null)
                    m_AllDataTable = m_helper.m_dtTable;
                foreach (DataRowView rowv in OrderSelected(m_SelectedItems.Values))
                    SeletedDataImport(rowv, 2);
            }
            else
            {
                // With nothing selected the focused row is selected, so a plain Enter still
                // returns one product.
                if (dataGrid1.SelectedItems.Count == 0)
                {
                    if (dataGrid1.View.FocusedRowHandle < 0)
                    {
                        MessageBox.Show(Properties.Resources.MSG_NOT_SELECT, "");
                        return false;
                    }
                    dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                }
                foreach (DataRowView rowv in OrderSelected(dataGrid1.SelectedItems.Cast<DataRowView>()))
                    SeletedDataImport(rowv, 1);
            }

            // The remembered selection is cleared once it is used so the next opening starts
            // empty.
            if (m_parms.IsRememberProd && m_SelectedItems != null)
            {
                m_SelectedItems.Clear();
                m_AllDataTable = null;
            }

            DialogResult = true;
            Close();
            return true;
        }

        /// <summary>
        /// 결과 순서: 상품등록순서 0은 고른 순서, 그 밖은 품목코드1 순.
        /// </summary>
        private IEnumerable<DataRowView> OrderSelected(IEnumerable<DataRowView> _rows)
        {
            // Sort 0 keeps the pick order; otherwise rows sort by code1 as text, so "10" comes
            // before "9".
            return m_iSelectSort == 0 ? _rows.ToArray() : _rows.OrderBy(item => item["code1"].ToString()).ToArray();
        }
        #endregion

        #region 윈도우 이벤트
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // m_bFirstYn marks the first load: the name list loads, then the detail list for its
            // first name, or an empty name when the list is empty.
            m_bFirstYn = true;
            RefreshSheet_Main(true);
            RefreshSheet(true, (m_MainTable != null && m_MainTable.Rows.Count > 0) ? m_MainTable.Rows[0]["pname"].ToString() : string.Empty);
            m_bFirstYn = false;
            GroupingChange(true);

            m_parms.IsFilterCCode = m_bFilterCCode;
            // The helper's result can close the window, select at once, open a new-product form
            // (only with input rights on ProductManageUC), or return an empty selection; otherwise
            // focus goes to the find box.
            switch (m_helper.FormShownCommon(m_parms, ""))
            {
                case FindWindowHelper.FindResult.CLOSE:
                    Close();
                    return;
                case FindWindowHelper.FindResult.SELECTED:
                    DataSelect();
                    return;
                case FindWindowHelper.FindResult.SHOW_ADDNEW:
                    if (!GVar.Auth.CheckAuth("ProductManageUC", AuthorityType.INPUT, false, true, true))
                    {
                        Close();
                        return;
                    }
                    if (DataAdd())
                        DataSelect();
                    Close();
                    return;
                case FindWindowHelper.FindResult.SHOW_PRODADDNEW:
                    DataSelectEmpty();
                    return;
            }
            txtFind.Focus();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Remembered picks are dropped on close, then the setup window, splitter width and
            // both grid layouts are saved or closed.
            if (m_parms.IsRememberProd && m_SelectedItems != null)
            {
                m_SelectedItems.Clear();
                m_AllDataTable = null;
            }
            m_FindSetupWindow.Close();
            m_cfgForm.SetValue("cdf_Sub", cdf_Sub.Width.ToString());
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
            dataGrid_Main.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Any key held with a modifier is left to other handlers.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                return;
            switch (e.Key)
            {
                case Key.F2:
                    ControlsUtil.PerformClick(btnAdd);
                    e.Handled = true;
                    break;
                case Key.F3:
                    ControlsUtil.PerformClick(btnEdit);
                    e.Handled = true;
                    break;
                case Key.F5:
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;
                case Key.Escape:
                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
            }
        }
        #endregion

        #region 버튼
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // A manual query is never the first load and reloads the name list.
            m_bFirstYn = false;
            RefreshSheet_Main(false);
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
            // Edits the product on the focused detail row.
            DataEdit(dataGrid1.View.FocusedRowHandle);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }
        #endregion

        #region 그리드
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click selects.
            if (e.ChangedButton != MouseButton.Left)
                return;
            ControlsUtil.PerformClick(btnSelect);
        }

        /// <summary>
        /// Enter는 수량 칸이 아니면 선택, Space는 행 선택/해제.
        /// </summary>
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in a quantity column is left to cell editing; in any other column it
                // selects.
                string fieldname = dataGrid1.CurrentColumn == null ? string.Empty : dataGrid1.CurrentColumn.FieldName;
                if (fieldname != "qty" && fieldname != "box" && fieldname != "bowl" && fieldname != "piece")
                {
                    ControlsUtil.PerformClick(btnSelect);
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.Space)
            {
                // Space toggles selection of the focused row.
                int handle = dataview.FocusedRowHandle;
                if (dataview.IsRowSelected(handle))
                    dataGrid1.UnselectItem(handle);
                else
                    dataGrid1.SelectItem(handle);
            }
        }

        /// <summary>
        /// 거래처 직전/예전거래 표시에서 거래만 보기면 거래한 적 없는 상품(lastyn 0)을 숨긴다.
        /// </summary>
        private void dataGrid1_CustomRowFilter(object sender, RowFilterEventArgs e)
        {
            // With both trade displays on, a customer set and trade-only checked, rows whose
            // lastyn is 0 are hidden; ListSourceRowIndex points into the detail table.
            if (m_bPreProduct && m_bAgoProduct && m_parms.Ccode != 0
                && m_cfgForm.GetValue("chkTradeOnly", false.ToString()) == true.ToString()
                && m_helper.m_dtTable.Columns.Contains("lastyn"))
            {
                e.Visible = GMod.ConvertToDouble(m_helper.m_dtTable.Rows[e.ListSourceRowIndex]["lastyn"]) != 0;
                e.Handled = true;
            }
        }
        #endregion
    }
}
