/*
 * Handles the product manager's toolbar, grid and category-tree events: deleting selected
 * products, printing, Excel export, filter combos, in-grid editing and bulk barcode assignment.
 * The grid (dataGrid1) and tree (trvProt) are kept in step through shared state. Search_type is
 * switched off while the tree is rebuilt, so selection changes caused by the rebuild do not reload
 * the grid, and _self_code remembers which category to reselect afterwards. Unbound grid columns
 * are filled on demand from the row's own fields or from preloaded tables such as m_stockCurrent
 * and m_product_loadplaces.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MjLib;
using MjWpfForms;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using MjWpfControls;

namespace J3Main
{
    public partial class ProductManageUC : MdiChildCommon
    {
        /// <summary>
        /// Deletes every selected product row after a yes/no prompt, with a progress dialog. For
        /// the sysadmin user, product codes up to 100 and rows whose stored ptype is 1 are refused,
        /// and the loop stops at the first such row. Each row is deleted in the database through
        /// m_dbObject. The keys that succeeded are then removed from the in-memory m_dtTable in a
        /// second pass. Returns false on cancel, on a refused row or on a failed delete.
        /// </summary>
        private bool DataDelete()
        {
            Boolean m_Result = true;
            string _key = string.Empty;
            string _keylist = string.Empty;

            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str01305) == MessageBoxResult.No)
            {
                return false;
            }

            // The progress maximum is the number of selected rows.
            double _prgMax = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            ProgressDialog _prgForm = new ProgressDialog();
            _prgForm.Show(this.Owner, Properties.Resources.Str05914, _prgMax);

            foreach (DataRowView row in dataGrid1.SelectedItems)
            {
                _key = row.Row["code"].ToString();

                if (GVar.Db.DbUser == "sysadmin")
                {
                    if (Int32.Parse(row.Row["code"].ToString()) <= 100)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str05102, GMod.GetApplicationProductName());
                        this.Cursor = Cursors.Arrow;
                        _prgForm.Close();
                        m_Result = false;
                        break;
                    }
                }
                if (GVar.Db.DbUser == "sysadmin")
                {
                    string _sql;
                    _sql = string.Empty;
                    _sql += " SELECT * ";
                    _sql += " FROM product_m as a ";
                    _sql += " WHERE a.code='" + GMod.ConvertToInt(row.Row["code"].ToString()).ToString() + "'";
                    DataRow _row = GVar.Db.GetDataRow(_sql);
                    if (_row != null)
                    {
                        if (GMod.ConvertToInt(_row["ptype"].ToString()) == 1)
                        {
                            MsgBox.ShowInformation(Properties.Resources.Str05102, GMod.GetApplicationProductName());
                            this.Cursor = Cursors.Arrow;
                            _prgForm.Close();
                            m_Result = false;
                            break;
                        }
                    }
                }
                // The progress bar advances before the database delete, so a failing row still
                // counts as one step.
                _prgForm.Increase();

                if (m_dbObject.DeleteRow(_key) == false)
                {
                    this.Cursor = Cursors.Arrow;
                    _prgForm.Close();
                    m_Result = false;
                    break;
                }
                // Keys are gathered as a comma-prefixed list, for example ",5,7" after deleting
                // codes 5 and 7. Total count m_countAll drops by one per successful delete.
                _keylist = _keylist + string.Format(",{0}", _key);
                m_countAll--;
            }
            _prgForm.Close();

            // This also runs after an early stop, so rows already deleted in the database leave
            // the grid even when the overall result is false. Substring(1) drops the leading
            // comma, so ",5,7" splits into ["5","7"].
            if (_keylist != string.Empty)
            {
                string[] _keys = _keylist.Substring(1).Split(',');
                _prgForm = new ProgressDialog();
                _prgForm.Show(this.Owner, Properties.Resources.Str05915, double.Parse(_keys.Length.ToString()));
                for (int i = 0; i < _keys.Length; i++)
                {
                    _prgForm.Increase();
                    GVar.Db.DataRowDelete(m_dtTable, _keys[i]);
                }
                _prgForm.Close();
            }
            // Only a full success shows the message and refocuses the grid. The counters are
            // refreshed either way.
            if (m_Result)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
                dataGrid1.View.Focus();
                RefreshDataCount();
            }
            else
            {
                RefreshDataCount();
                return false;
            }
            return m_Result;
        }
        /// <summary>
        /// Rebuilds the category tree and reselects the node that was selected before. If no node
        /// was selected, the previous _self_code is reused. Search_type is false during the
        /// rebuild, so trvProt_SelectedItemChanged does not save or reload the grid for
        /// intermediate selections.
        /// </summary>
        private void refresh_tree()
        {
            // 트리에서 포커스.
            // 포커스 품목코드

            BaseClasses.TreeDataObject _dataitem = trvProt.SelectedItem as BaseClasses.TreeDataObject;
            if (_dataitem != null)
            {
                _self_code = _dataitem.Id;
            }
            Search_type = false;
            RefreshTree();
            // Containers must be generated before FindFocus_M can find a node, because it only
            // walks realized TreeViewItems.
            ExpandSubContainers(trvProt);
            
            if (_self_code != 0)
            {
                FloatMsg.Show(Properties.Resources.Str05913, this);
                FindFocus_M(_self_code);
            }
            Search_type = true;

        }

        #region ==================== 이벤트 정의 ====================

        /// <summary>
        /// Prints the grid in landscape with the window title and the login office in the header.
        /// It first checks the print permission and returns with a message if it is not granted.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }
            MjWpfControls.MjDataGridPrintContent _content = new MjDataGridPrintContent();
            _content.Header.Title = this.Title;
            _content.Header.LeftText = GVar.LoginUser.OfficeName;
            _content.IsLandscape = true;

            this.dataGrid1.PrintDialog(_content, false);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            object _exportOption = null;

            // ExcelExtension 0 selects xlsx options and any other value selects xls. Both hook
            // Opt_CustomizeCell, so exported cells are adjusted the same way in either format.
            if (Properties.Settings.Default.ExcelExtension == 0)
            {
                DevExpress.XtraPrinting.XlsxExportOptionsEx options1 = new DevExpress.XtraPrinting.XlsxExportOptionsEx();
                options1.CustomizeCell += Opt_CustomizeCell;
                _exportOption = options1;
            }
            else
            {
                DevExpress.XtraPrinting.XlsExportOptionsEx options2 = new DevExpress.XtraPrinting.XlsExportOptionsEx();
                options2.CustomizeCell += Opt_CustomizeCell;
                _exportOption = options2;
            }
            GMod.ExportToExcel(this.dataGrid1, false, "", false, false, false, true, false, false, "", "", false, _exportOption);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs only when a previous selection existed, so the initial selection made while loading
        /// does not save a setting or reload. The chosen index is stored in the form configuration.
        /// With no selected value, the stored value (default "0") is written back unchanged.
        /// </summary>
        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbHideData.Items.Count == 0)
                return;
            if (cmbHideData.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbHideData", cmbHideData.SelectedIndex.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbHideData", m_cfgForm.GetValue("cmbHideData", "0"));
            }
            // The tree is rebuilt before the grid because category counts depend on this filter.
            // The grid reloads only when Search_type is on.
            refresh_tree();

            if (Search_type)
                RefreshSheet();
        }

        /// <summary>
        /// Same flow as cmbHideData_SelectionChanged, stored under its own configuration key.
        /// </summary>
        private void cmbEOrdHidden_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbEOrdHidden.Items.Count == 0)
                return;
            if (cmbEOrdHidden.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbEOrdHidden", cmbEOrdHidden.SelectedIndex.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbEOrdHidden", m_cfgForm.GetValue("cmbEOrdHidden", "0"));
            }
            refresh_tree();
            if (Search_type)
                RefreshSheet();
        }

        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
        }
        /// <summary>
        /// Returns the key-field value of the grid row at the handle, or null for a negative
        /// handle.
        /// </summary>
        string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0)
                return null;
            DataRowView _dataRow = dataGrid1.GetRow(_rowHandle) as DataRowView;
            return _dataRow.Row[m_dbObject.KeyField].ToString();
        }
        /// <summary>
        /// Shows the overall product count and the rows currently loaded, with thousands
        /// separators: 12345 becomes "12,345".
        /// </summary>
        private void RefreshDataCount()
        {
            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }

        /// <summary>
        /// Ignores any button but the left one. A double-click otherwise opens the edit form
        /// through btnEdit.
        /// </summary>
        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
                return;
            bool _price = false;
            if (GVar.ConfigDB.AddonMarsaYn == true)
            {
                // With the Brameza add-on on, a double-click on a price column edits that price in
                // place instead of opening the edit form.
                if (dataGrid1.CurrentColumn.FieldName == "saleprice" || dataGrid1.CurrentColumn.FieldName == "buyprice" || dataGrid1.CurrentColumn.FieldName == "baseprice")
                {
                    _price = true;
                }
            }
            if (_price)
            {
                // The price is updated on the focused row, with the clicked column's field name
                // telling UpdatePrice which price to change.
                DataRowView _drv = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
                UpdatePrice(_drv.Row, dataGrid1.CurrentColumn.FieldName);
            }
            else
            {
                Modules.ControlsUtil.PerformClick(btnEdit);
            }
        }

        /// <summary>
        /// A successful customer lookup reruns the query. A failed one changes nothing.
        /// </summary>
        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            if (!succ)
                return;
            Modules.ControlsUtil.PerformClick(btnQuery);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter is marked handled so the grid does not also act on it, and it opens the
                // edit form instead.
                e.Handled = true;
                Modules.ControlsUtil.PerformClick(btnEdit);
            }
        }

        /// <summary>
        /// Saves the selected category and schedules a grid reload. It returns early while sheet
        /// refresh is disabled, during re-entry, when no TreeDataObject is selected, or when the
        /// same id is selected again.
        /// </summary>
        private void trvProt_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bRefreshSheetYn)
                return;
            
            if (m_isRefreshing)
                return;

            // The re-entry flag is cleared in finally, before the queued RefreshSheet runs. It
            // therefore blocks only synchronous nested selection changes.
            m_isRefreshing = true;
            try
            {
                BaseClasses.TreeDataObject _dataitem = trvProt.SelectedItem as BaseClasses.TreeDataObject;

                if (_dataitem == null)
                    return;

                // 동일 항목이면 Refresh 건너뛰기
                if (_lastSelectedId == _dataitem.Id)
                    return;
                _lastSelectedId = _dataitem.Id;

                // While Search_type is off (during a tree rebuild), the new id is still remembered
                // in _lastSelectedId but is neither saved nor loaded.
                if (Search_type)
                {
                    m_cfgForm.SetValue("trvProt", _dataitem.Id.ToString());

                    // UI 반응성: 트리 렌더 우선, Refresh는 백그라운드로
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RefreshSheet();
                    }), System.Windows.Threading.DispatcherPriority.Background);
                }
            }
            finally
            {
                m_isRefreshing = false;
            }
        }
        /// <summary>
        /// Searches the realized tree depth-first for nodes whose Id equals the code. Each match is
        /// expanded, selected and focused. Top-level items without a generated container are
        /// skipped.
        /// </summary>
        void FindFocus_M(int CodeToFind)
        {

            foreach (Object item in trvProt.Items)
            {
                TreeViewItem itemz = trvProt.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                if (itemz != null)
                {
                    FindFocus_D(itemz, CodeToFind);
                }
            }
        }

        void FindFocus_D(ItemsControl items, int CodeToFind)
        {
            foreach (Object child in items.Items)
            {
                // ContainerFromItem returns null for children whose containers are not generated,
                // so collapsed, unrealized branches are not searched.
                ItemsControl childControl = items.ItemContainerGenerator.ContainerFromItem(child) as ItemsControl;
                if (childControl != null)
                {
                    FindFocus_D(childControl, CodeToFind);
                }
                TreeViewItem _treeItem = childControl as TreeViewItem;
                if (_treeItem != null)
                {
                    BaseClasses.TreeDataObject _dataitem = _treeItem.Header as BaseClasses.TreeDataObject;
                    if (_dataitem.Id == CodeToFind)
                    {
                        _treeItem.IsExpanded = true;
                        _treeItem.IsSelected = true;
                        _treeItem.Focus();
                    }
                }
            }
        }
        #endregion ==================== 이벤트 정의 ====================

        /// <summary>
        /// Opens the category manager as a modal window, prefilled with the selected node's name.
        /// When it closes, the tree is rebuilt, the previous node is reselected and the grid is
        /// reloaded unconditionally.
        /// </summary>
        private void btnCategory_Click(object sender, RoutedEventArgs e)
        {
            // 포커스 품목코드
            BaseClasses.TreeDataObject _dataitem = trvProt.SelectedItem as BaseClasses.TreeDataObject;
            if (_dataitem != null)
            {
                _self_code = _dataitem.Id;
            }

            ProductCategoryManageWindow _form = new ProductCategoryManageWindow();
            _form.Owner = Owner;
            if (_dataitem != null)
            {
                string _keywords = _dataitem.name;
                // Tree names may carry a product-count suffix, for example "Food[12]" becomes
                // "Food". A "[" at position 0 is not cut, so that name is kept whole.
                int _find = _keywords.IndexOf("[");
                if (_find > 0)
                {
                    _keywords = _keywords.Substring(0, _find);
                }
                _form.txtNameSearch.Text = _keywords;
            }
            _form.ShowDialog();

            Search_type = false;
            RefreshTree();
            ExpandSubContainers(trvProt);
            if (_self_code != 0)
            {
                FloatMsg.Show(Properties.Resources.Str05912, this);
                FindFocus_M(_self_code);
            }
            Search_type = true;
            RefreshSheet();
        }

        /// <summary>
        /// Opens the opening-stock screen as a new MDI child of the main window.
        /// </summary>
        private void btnStockBegin_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon _control = new StockBeginManageUC();
            MainWindow _mainWnd = (MainWindow)System.Windows.Application.Current.MainWindow;
            _mainWnd.MdiChildShow(_control);
        }
        /// <summary>
        /// Supplies and stores values for unbound grid columns. The column's field name or name
        /// picks the branch: colour swatches, picture paths, per-store stock, per-store load
        /// places, or the mix colour for the add-on.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // BRINELIX 데이터일 경우 쇼핑몰 동기 처리 YN 값 표시하기..
            if(GVar.ConfigDB.AddonBrinelix1937Yn == true && e.IsGetData == true)
            {
                if (e.Column == col_shopsyncyn_name)
                {
                    // hpfsync 1 shows the synced text, while 0 or any other number shows the
                    // not-synced text. A DBNull leaves the cell empty.
                    string _text = string.Empty;
                    if (e.GetListSourceFieldValue("hpfsync") != DBNull.Value)
                    {
                        int _value = Convert.ToInt32(e.GetListSourceFieldValue("hpfsync"));
                        if (_value == 0)
                            _text = "미동기";
                        else if (_value == 1)
                            _text = "동기";
                        else
                            _text = "미동기";
                    }
                    e.Value = _text;
                }
            }

            if (e.Column.FieldName == "color_display")
            {
                if (e.IsGetData)
                {
                    // The stored integer's four bytes become A, R, G and B in BitConverter order.
                    // ToPackedColor reverses this exactly, so a value read and written back is
                    // unchanged. On a little-endian machine, 0x01020304 gives A=4, R=3, G=2, B=1.
                    byte[] _color = BitConverter.GetBytes(Int32.Parse(e.GetListSourceFieldValue("color_code").ToString()));
                    Color _colorSet = new Color();
                    _colorSet.A = _color[0];
                    _colorSet.R = _color[1];
                    _colorSet.G = _color[2];
                    _colorSet.B = _color[3];

                    e.Value = _colorSet;
                }
                else
                {
                    // An edited swatch is written back, packed, into the bound color_code field of
                    // the same row.
                    int _rowhandle = dataGrid1.GetRowHandleByListIndex(e.ListSourceRowIndex);
                    dataGrid1.SetCellValue(_rowhandle, "color_code", ToPackedColor(e.Value));
                }
            }
            else if (e.Column.Name.Contains("pic"))
            {
                if (e.IsGetData)
                {
                    string _value = e.GetListSourceFieldValue(e.Column.Name).ToString();
                    if (_value != String.Empty)
                    {
                        e.Value = _value.Replace("file:///", "");
                    }
                }
            }
            else if (e.Column.Name.Contains("addstore_"))
            {
                // Per-store stock is looked up only when the form setting is on and stock data is
                // loaded. The store code is the column name after its 9-character "addstore_"
                // prefix, so "addstore_12" gives scode 12. Exactly one matching row is required,
                // otherwise the cell shows 0.
                if (bool.Parse(m_cfgForm.GetValue("상품관리_창고별_재고_확인", false.ToString())) == true && m_stockCurrent != null)
                {
                    DataRowView _drv = dataGrid1.GetRowByListIndex(e.ListSourceRowIndex) as DataRowView;

                    string _scode = e.Column.Name.Remove(0, 9);
                    string _pcode = _drv.Row["code"].ToString();
                    string _filter = "scode = " + _scode + " AND pcode = " + _pcode;
                    DataRow[] _datarows = m_stockCurrent.Select(_filter);

                    if (_datarows.Length == 1)
                        e.Value = GMod.ConvertToDouble(_datarows[0]["qty"]);
                    else
                        e.Value = GMod.ConvertToDouble(0);
                }
            }
            else if (e.Column.FieldName.Contains("add_loadplace_"))
            {
                if (e.IsGetData)
                {
                    // The store code comes from the column's Tag, and the first matching
                    // load-place row is shown. Without a match, the cell is empty. When the option
                    // or the data is absent, the value is left unset.
                    if (m_isLoadplaceColumnAllShow == true && m_product_loadplaces != null && m_product_loadplaces.Rows.Count > 0)
                    {
                        DataRowView _drv = dataGrid1.GetRowByListIndex(e.ListSourceRowIndex) as DataRowView;

                        string _scode = e.Column.Tag.ToString();
                        string _pcode = _drv.Row["code"].ToString();
                        DataRow[] _datarows = m_product_loadplaces.Select("scode = '" + _scode + "' AND pcode = '" + _pcode + "'");

                        if (_datarows != null && _datarows.Length > 0)
                            e.Value = _datarows[0]["loadplace"].ToString();
                        else
                            e.Value = string.Empty;
                    }
                }
            }
            else if (GVar.ConfigDB.AddonBritetiaCST == true && e.Column.FieldName == "cst_mix_color_display")
            {
                if (e.IsGetData)
                {
                    byte[] _color = BitConverter.GetBytes(Int32.Parse(e.GetListSourceFieldValue("cst_mix_color").ToString()));
                    Color _colorSet = new Color();
                    _colorSet.A = _color[0];
                    _colorSet.R = _color[1];
                    _colorSet.G = _color[2];
                    _colorSet.B = _color[3];

                    e.Value = _colorSet;
                }
                else
                {
                    int _rowhandle = dataGrid1.GetRowHandleByListIndex(e.ListSourceRowIndex);
                    dataGrid1.SetCellValue(_rowhandle, "cst_mix_color", ToPackedColor(e.Value));
                }
            }
        }
        /// <summary>
        /// Packs a Color back into the integer layout read above, bytes A, R, G and B in
        /// BitConverter order. Values that are not Color pass through untouched.
        /// </summary>
        private static object ToPackedColor(object value)
        {
            if (!(value is Color))
                return value;
            Color _c = (Color)value;
            return BitConverter.ToInt32(new byte[] { _c.A, _c.R, _c.G, _c.B }, 0);
        }
        #region ==================== 입력 양식 ====================

        #region 나머지 객체들 추가 이벤트

        /// <summary>
        /// Enter in the tree moves keyboard focus to the grid.
        /// </summary>
        private void trvProt_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                 dataGrid1.View.Focus();
            }
        }

        #endregion 나머지 객체들 추가 이벤트 
        #endregion ==================== 입력 양식 ====================

        #region ============ 카테고리 찾기 기능 ============

        /// <summary>
        /// Enter in the search box runs the category search.
        /// </summary>
        private void txtNameSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FindItem();
            }
        }

        /// <summary>
        /// 찾기
        /// </summary>
        private void FindItem()
        {
            // Rebuilds the tree, then queries categories whose name contains the search text,
            // escaped with AddSlashes. Level-2 names get a "[count]" suffix counting this office's
            // products, with the same hidden filters as the grid, so they match the node names
            // shown in the tree. The loop leaves after the first result row, so only the first
            // category in code2 order is searched for.
            if (txtNameSearch.Text == "")
                return;

            refresh_tree();

            string _sql = " select case when a.lv = 2 then concat(a.name ,'[',(";
            _sql += " select count(*) as cnt from product_m as p ";
            _sql += " INNER JOIN product_d AS d ON p.code = d.pcode AND ";
            _sql += " d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            _sql += " AND p.code <> 1  ";
            if (cmbHideData.SelectedIndex > 0)
            {
                // The combo index is shifted down by one: index 0 adds no filter, index 1 becomes
                // hidden = 0 and index 2 becomes hidden = 1.
                _sql += " AND p.hidden = " + (cmbHideData.SelectedIndex - 1) + "";	// 0=>전체, 1=>비노출, 2=>노출
            }
            if (m_bOfficeProdView)
            {
                _sql += " AND d.hidden = 0";
            }
            _sql += " where p.prod_cate_code = a.code ";
            _sql += " ),']') else a.name end AS name, a.name as name_real ";
            _sql += " from product_category a";
            _sql += " WHERE a.name like '%" + GVar.Db.AddSlashes(txtNameSearch.Text) + "%'";
            _sql += " order by a.code2 asc";
                
            DataTable _dt = GVar.Db.GetDataTable(_sql);

            m_ProductCategory = new string[_dt.Rows.Count];
            
            // All containers are expanded first, because FindAll only reaches generated items.
            SearchExpandSubContainers(trvProt);
            for (int k = 0; k < _dt.Rows.Count; k++)
            {
                DataRow _dr = _dt.Rows[k];
                foreach (Object item in trvProt.Items)
                {
                    TreeViewItem itemz = trvProt.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                    if (itemz != null)
                    {
                        // FindAll runs before this row's name is stored in m_ProductCategory. For
                        // the first row the array still holds only nulls, so the exclusion check
                        // never blocks the match.
                        FindAll(itemz, _dr["name"].ToString());
                    }
                }

                m_ProductCategory[k] = _dr["name"].ToString();
                break;
            }
        }

        /// <summary>
        /// Depth-first search of realized tree items for a header whose name equals the text.
        /// Matches are selected and focused unless the name already appears in m_ProductCategory.
        /// The header is read through dynamic, so the name property is bound at run time.
        /// </summary>
        void FindAll(ItemsControl items, string textToFind)
        {
            bool _focus_yn = true;
            foreach (Object child in items.Items)
            {
                ItemsControl childControl = items.ItemContainerGenerator.ContainerFromItem(child) as ItemsControl;
                if (childControl != null)
                {
                    FindAll(childControl, textToFind);
                }
                TreeViewItem _treeItem = childControl as TreeViewItem;
                if (_treeItem != null)
                {
                    dynamic _header = _treeItem.Header;
                    if (_header.name == textToFind.ToString())
                    {
                        foreach (string _str in m_ProductCategory)
                        {
                            if (_header.name == _str)
                            {
                                _focus_yn = false;
                            }
                           
                        }
                        if (_focus_yn)
                        {
                            _treeItem.IsSelected = true;
                            _treeItem.Focus();
                        }
                    }
                }
            }
        }
        #endregion ============ 카테고리 찾기 기능 ============

        #region ==================== 바코드 저장 추가 ====================

        /// <summary>
        /// Assigns generated barcodes to selected products that have no first barcode. If every
        /// selected row already has one, it shows a message and stops.
        /// </summary>
        private void btnSaveBarcodeTotal_Click(object sender, RoutedEventArgs e)
        {
            Boolean _tmpbcode = false;
            Boolean _resut = false;
            Boolean _barcode = false;
            foreach (DataRowView _row in dataGrid1.SelectedItems)
            {
                if (_row.Row["pce_bcode1"].ToString() == "")
                {
                    _barcode = true;
                }
            }

            if (_barcode == false)
            {
                this.Cursor = Cursors.Arrow;
                System.Windows.MessageBox.Show(Properties.Resources.Str05925, Properties.Resources.Str01055);
                return;
            }

            if (System.Windows.MessageBox.Show(Properties.Resources.Str05916 + "\n\n" + Properties.Resources.Str05926 + "\n\n", Properties.Resources.Str05918, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                this.Cursor = Cursors.Wait;

                // A second question, asked only when automatic barcodes are 13 long, sets the flag
                // passed to GetNextBcodeSave. For any other length the flag is false.
                if (GVar.ConfigDB.OptBarcodeAutoLen == 13)
                {
                    if (System.Windows.MessageBox.Show(Properties.Resources.Str05924 + "\n\n" + Properties.Resources.Str06695 + "\n\n", Properties.Resources.Str05927, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        _tmpbcode = true;
                    }
                    else
                    {
                        _tmpbcode = false;
                    }
                }
                else
                {
                    _tmpbcode = false;
                }

                // The selection is copied to a list first, so saving rows does not change the
                // sequence being walked. Processing stops at the first failed save. Rows saved
                // before it stay saved, and the failure message is shown.
                foreach (DataRowView _row in dataGrid1.SelectedItems.Cast<DataRowView>().ToList())
                {
                    //  바코드 1 없을 경우에만 체크
                    if (_row.Row["pce_bcode1"].ToString() == "")
                    {
                        _resut = GetNextBcodeSave(_row.Row, _tmpbcode);
                        if (_resut == false)
                        {
                            break;
                        }
                    }
                }
                this.Cursor = Cursors.Arrow;
                if (_resut == false)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                }
                else
                {
                    FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this);
                }
            }
        }
        #endregion ==================== 바코드 저장 추가 ==================== 
    }
}
