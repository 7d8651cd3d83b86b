/*
 * Reapplies the product search window's settings to its filters, grid columns and checkboxes, and
 * adds per-storehouse stock columns to the grid. ReLoaded takes a copy of the current option
 * flags, rereads them from the database-wide (ConfigDB) and PC-local (ConfigPC) settings, and
 * refills the category and maker combo boxes. It rebuilds the storehouse, multi-price and
 * customer-price columns only when a flag flipped or a column source changed, then restores the
 * grid style and checkbox states from the saved form settings. ReContentRendered runs afterwards
 * and uses those flags. In add-new mode it prepares the backing table, calls DataAdd and hides the
 * window; otherwise it refreshes the grid when asked or when customer trade history is on.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Data;
using System.Timers;

namespace J3Main
{
    /// <summary>
    /// ProductInformalFindWindow_Quick.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductInformalFindWindow_Quick : Window, BaseClasses.IFindWindow
    {
        #region [ 값 설정 ]
        /// <summary>
        /// Rereads all search options and reconfigures the window; _bIsAllowChange asks for the
        /// grid style and selection mode to be reset, and it is forced on whenever extra columns
        /// are rebuilt.
        /// </summary>
        private void ReLoaded(bool _bIsAllowChange)
        {
            // Copies of the old flag values, compared after the reload to tell which features were
            // switched on or off since the last call.
            var bBackStore = m_bStoreHouses;
            var bBackMutil = m_bMutilPrice;
            var bBackCustPriceNo = m_bCustPriceNo;
            // Cleared here and set true only when column sets were rebuilt or one of the eight
            // copied view flags changed, so it reports whether this reload changed anything that
            // needs a grid refresh.
            m_bRefreshYn_Back = false;
            var bBackSetUseYn = m_bSetUseYn;
            var bBackBoxUseYn = m_bBoxUseYn;
            var bBackCustProdView = m_bCustProdView;
            var bBackCustPCategoryView = m_bCustPCategoryView;
            var bBackOfficeProdView = m_bOfficeProdView;
            var bBackOfficePCategoryView = m_bOfficePCategoryView;
            var bBackPreProduct = m_bPreProduct;
            var bBackAgoProduct = m_bAgoProduct;

            m_bSetUseYn = GVar.ConfigDB.AddonProductSet;
            m_bBoxUseYn = GVar.ConfigDB.AddonBoxManage2;
            // bool.Parse accepts only "True" or "False" in any letter case and throws a
            // FormatException on any other stored text; the default passed in is "False".
            m_bCustProdView = bool.Parse(GVar.ConfigDB.GetValue("거래처별지정상품만검색", false.ToString()));
            m_bCustPCategoryView = bool.Parse(GVar.ConfigDB.GetValue("거래처별지정상품소분류만검색", false.ToString()));
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", false.ToString()));
            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", false.ToString()));
            m_bPreProduct = bool.Parse(GVar.ConfigPC.GetValue("거래처직전거래상품", false.ToString()));
            m_bAgoProduct = bool.Parse(GVar.ConfigPC.GetValue("거래처예전거래상품", false.ToString()));

            // The three grid-column options are PC-local settings, unlike the database-wide
            // product view options above.
            m_bStoreHouses = bool.Parse(GVar.ConfigPC.GetValue("상품검색시창고별재고", false.ToString()));
            m_bMutilPrice = bool.Parse(GVar.ConfigPC.GetValue("상품검색시다중단가검색", false.ToString()));
            m_bCustPriceNo = bool.Parse(GVar.ConfigPC.GetValue("상품검색시거래처별단가검색", false.ToString()));
            // No copy is taken of this flag before the reload, so a change to it alone never sets
            // m_bRefreshYn_Back.
            m_bAllalorOptionYn = GVar.ConfigDB.AddonAllalor;

            // Customer-specific categories are listed only when the option is on and
            // IsCustProdCateYN confirms them for the current customer; in every other case all
            // categories for the office are listed. The saved selection under "cmbProduct" is
            // restored, with "-1" as the default.
            if (m_bCustPCategoryView == true)
            {
                if (IsCustProdCateYN(m_parms.Ccode) == true)
                {
                    Modules.FillComboBoxUtil.Fill(cmbProduct, DbObject.ProductCategoryTable.GetFillComboBoxData_CustPCategory(m_parms.Ccode, (int)m_parms.BizMode, m_iOcode), Modules.FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct", "-1"));
                }
                else
                {
                    Modules.FillComboBoxUtil.Fill(cmbProduct, DbObject.ProductCategoryTable.GetFillComboBoxData(true, m_iOcode), Modules.FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct", "-1"));
                }
            }
            else
            {
                Modules.FillComboBoxUtil.Fill(cmbProduct, DbObject.ProductCategoryTable.GetFillComboBoxData(true, m_iOcode), Modules.FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct", "-1"));
            }
            m_bProductSYn = true;
            Modules.FillComboBoxUtil.Fill(cmbMaker, DbObject.ProductMakerTable.GetFillComboBoxData(), Modules.FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbMaker", "-1"));
            m_bProductSYn = true;
            Modules.FillComboBoxUtil.Fill(cmbMaker_pos, DbObject.ProductMakerTable.GetFillComboBoxData(), Modules.FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbMaker_pos", "-1"));

            // The fresh storehouse list is read into the _Back table and checked by StoreCompare;
            // a false result marks the storehouse columns for rebuild, a true result clears the
            // mark.
            if (m_bStoreHouses == true)
            {
                m_dtStoreHouses_Back = null;
                InitStoreHouses(true);
                var bTemp = StoreCompare();
                if (bTemp == false)
                {
                    m_bSGridChangeYn = true;
                }
                else
                {
                    m_bSGridChangeYn = false;
                }
            }
            // Unlike the storehouse case, this only raises m_bMPGridChangeYn; it is lowered again
            // only after the columns are rebuilt below.
            if (m_bMutilPrice == true)
            {
                m_dtMutilPrice_Back = null;
                InitMutilPrice(true);
                var bTemp = MutilCompare();
                if (bTemp == false)
                {
                    m_bMPGridChangeYn = true;
                }
            }
            // Enters when any of the three column features was toggled or a storehouse or
            // multi-price change was detected.
            if (bBackStore != m_bStoreHouses || m_bSGridChangeYn || bBackMutil != m_bMutilPrice || m_bMPGridChangeYn || bBackCustPriceNo != m_bCustPriceNo || m_bMPGridChangeYn)
            {
                if (m_bStoreHouses == true)
                {
                    if (bBackStore != m_bStoreHouses || m_bSGridChangeYn)
                    {
                        // Reads the storehouse list into m_dtStoreHouses, the table used to build
                        // the columns.
                        InitStoreHouses(false);
                    }
                }
                if (m_bMutilPrice == true)
                {
                    if (bBackMutil != m_bMutilPrice || m_bMPGridChangeYn)
                    {
                        InitMutilPrice(false);
                    }
                }
                if (m_bCustPriceNo == true)
                {
                    // Customer-price columns are rebuilt when their own flag flipped or when the
                    // multi-price change flag is set.
                    if (bBackCustPriceNo != m_bCustPriceNo || m_bMPGridChangeYn)
                    {
                        InitCustPrice();
                    }
                }
                // Receives the same three change conditions used above, one per column group:
                // storehouse, multi-price, customer price.
                RefreshAddColCombin(bBackStore != m_bStoreHouses || m_bSGridChangeYn, bBackMutil != m_bMutilPrice || m_bMPGridChangeYn, bBackCustPriceNo != m_bCustPriceNo || m_bMPGridChangeYn);
                // Features now switched off have their columns removed after the rebuild.
                if (m_bStoreHouses == false)
                {
                    DeleteStoreHouses();
                }
                if (m_bMutilPrice == false)
                {
                    DeleteMutilPrice();
                }
                if (m_bCustPriceNo == false)
                {
                    DeleteCustPrice();
                }
                if (m_bMPGridChangeYn == true)
                {
                    m_bMPGridChangeYn = false;
                }
                // A column rebuild always counts as a refresh and forces the grid restyling below.
                m_bRefreshYn_Back = true;
                _bIsAllowChange = true;
            }

            // Checked only when no columns were rebuilt; any change among the eight view flags is
            // enough to request a refresh.
            if (m_bRefreshYn_Back == false)
            {
                if (m_bSetUseYn != bBackSetUseYn)
                {
                    m_bRefreshYn_Back = true;
                }
                if (m_bBoxUseYn != bBackBoxUseYn)
                {
                    m_bRefreshYn_Back = true;
                }
                if (m_bCustProdView != bBackCustProdView)
                {
                    m_bRefreshYn_Back = true;
                }
                if (m_bCustPCategoryView != bBackCustPCategoryView)
                {
                    m_bRefreshYn_Back = true;
                }
                if (m_bOfficeProdView != bBackOfficeProdView)
                {
                    m_bRefreshYn_Back = true;
                }
                if (m_bOfficePCategoryView != bBackOfficePCategoryView)
                {
                    m_bRefreshYn_Back = true;
                }
                if (m_bPreProduct != bBackPreProduct)
                {
                    m_bRefreshYn_Back = true;
                }
                if (m_bAgoProduct != bBackAgoProduct)
                {
                    m_bRefreshYn_Back = true;
                }
            }

            if (_bIsAllowChange == true)
            {
                // Multi-select with quantity entry shows the qty column and the box, piece and
                // bowl entry columns allowed by the unit settings. Of the non-_Back layouts, only
                // multi-price in BUY mode uses m_cfgGrid_Buy.
                if (m_parms.IsAllowMultiSelect == true)
                {
                    m_helper.InitMultiSelectGrid();
                    if (m_parms.IsMultiQtyView == true)
                    {
                        //상품검색/출고용, 입고용 이니셜라이징 합침
                        dataGrid1.Columns["qty"].Visible = true;
                        dataGrid1.Columns.GetColumnByFieldName("qty").ShowInColumnChooser = true;
                        dataGrid1.SetColumnHidden("packqty", GVar.IsBoxUse == false);
                        dataGrid1.SetColumnHidden("box", GVar.IsBoxUse == false);
                        dataGrid1.SetColumnHidden("piece", GVar.IsBoxUse == false);
                        dataGrid1.SetColumnHidden("bowl", GVar.IsBowlUse == false);
                        dataGrid1.SetColumnHidden("bowlpackqty", GVar.IsBowlUse == false);
                        if (m_bMutilPrice)
                        {
                            if (m_parms.BizMode == BizMode.BUY)
                            {
                                dataGrid1.SetMjStyle(m_cfgGrid_Buy, this, MjWpfControls.MjDataGrid.MjDataGridStyle.AUTO_WIDTH);
                            }
                            else
                            {
                                dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.AUTO_WIDTH);
                            }
                        }
                        else
                        {
                            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.AUTO_WIDTH);
                        }
                    }
                    else
                    {
                        // Multi-select without quantity entry uses the _Back layouts and hides the
                        // entry columns the grid adds on its own.
                        if (m_bMutilPrice)
                        {
                            if (m_parms.BizMode == BizMode.BUY)
                            {
                                dataGrid1.SetMjStyle(m_cfgGrid_Buy_Back, this, MjWpfControls.MjDataGrid.MjDataGridStyle.AUTO_WIDTH);
                            }
                            else
                            {
                                dataGrid1.SetMjStyle(m_cfgGrid_Back, this, MjWpfControls.MjDataGrid.MjDataGridStyle.AUTO_WIDTH);
                            }
                        }
                        else
                        {
                            dataGrid1.SetMjStyle(m_cfgGrid_Back, this, MjWpfControls.MjDataGrid.MjDataGridStyle.AUTO_WIDTH);
                        }
                        dataGrid1.Columns["qty"].Visible = false;
                        dataGrid1.Columns.GetColumnByFieldName("qty").ShowInColumnChooser = false;
                        //그리드에서 자동으로 추가되는 컬럼
                        dataGrid1.Columns["bowl"].Visible = false;
                        dataGrid1.Columns["box"].Visible = false;
                        dataGrid1.Columns["piece"].Visible = false;
                        // The selection dictionary is created only once, so products already
                        // picked survive a reload.
                        if (m_SelectedItems == null)
                        {
                            m_SelectedItems = new Dictionary<int, DataRowView>();
                        }
                        // Remembering picked products is switched on here, and the selected-only
                        // filter and selection count are shown.
                        m_parms.IsRememberProd = true;
                        chkSelectedOnly.Visibility = Visibility.Visible;
                        lblSelectedCount.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    // Single-select mode uses the _Back layouts, hides every entry column and
                    // allows one row at a time.
                    if (m_bMutilPrice)
                    {
                        if (m_parms.BizMode == BizMode.BUY)
                        {
                            dataGrid1.SetMjStyle(m_cfgGrid_Buy_Back, this, MjWpfControls.MjDataGrid.MjDataGridStyle.AUTO_WIDTH);
                        }
                        else
                        {
                            dataGrid1.SetMjStyle(m_cfgGrid_Back, this, MjWpfControls.MjDataGrid.MjDataGridStyle.AUTO_WIDTH);
                        }
                    }
                    else
                    {
                        dataGrid1.SetMjStyle(m_cfgGrid_Back, this, MjWpfControls.MjDataGrid.MjDataGridStyle.AUTO_WIDTH);
                    }
                    m_helper.InitOneSelectGrid();
                    dataGrid1.Columns["qty"].Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("qty").ShowInColumnChooser = false;
                    //그리드에서 자동으로 추가되는 컬럼
                    dataGrid1.Columns["bowl"].Visible = false;
                    dataGrid1.Columns["box"].Visible = false;
                    dataGrid1.Columns["piece"].Visible = false;
                    dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.Row;
                }
                if (m_parms.IsAllowMultiSelect == true)
                {
                    dck_ShowRectangle.Visibility = Visibility.Visible;
                    // Saved settings are compared as strings: only the exact text "False" counts
                    // as unchecked, so "True" or even "false" leaves the checkbox ticked. Unticked
                    // gives checkbox-style multiple-row selection that keeps the selection on
                    // clicks elsewhere in the row; ticked gives plain row selection.
                    if (m_cfgForm.GetValue("chkShowRectangle", false.ToString()) == false.ToString())
                    {
                        chkShowRectangle.IsChecked = false;
                        dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.MultipleRow;
                        dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
                    }
                    else
                    {
                        chkShowRectangle.IsChecked = true;
                        dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.Row;
                        dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
                    }
                    dpSelect.Visibility = Visibility.Visible;
                }
                else
                {
                    dck_ShowRectangle.Visibility = Visibility.Collapsed;
                    dpSelect.Visibility = Visibility.Collapsed;
                }
            }

            // Users not allowed to see cost prices get the checkbox hidden and forced on, which in
            // turn hides the buyprice column further down.
            if (GVar.Auth.IsShowBuyPrice == false)//원가 표시 여부
            {
                chkBuypriceHide.Visibility = Visibility.Collapsed;
                chkBuypriceHide.IsChecked = true;
            }
            else
            {
                if (m_cfgForm.GetValue("chkBuypriceHide", false.ToString()) == false.ToString())
                {
                    chkBuypriceHide.IsChecked = false;
                }
                else
                {
                    chkBuypriceHide.IsChecked = true;
                }
            }

            if (m_bSetUseYn == true)
            {
                chkSetOnly.Visibility = Visibility.Visible;
                if (m_cfgForm.GetValue("chkSetOnly", false.ToString()) == false.ToString())
                {
                    chkSetOnly.IsChecked = false;
                }
                else
                {
                    chkSetOnly.IsChecked = true;
                }
                // The add-set button only appears here and is never collapsed in this method.
                if (GVar.ConfigDB.AddonMarsaYn == true)
                {
                    btnAddSet.Visibility = Visibility.Visible;
                }
            }
            else
            {
                chkSetOnly.Visibility = Visibility.Collapsed;
                chkSetOnly.IsChecked = false;
            }
            // When the caller does not allow set data, this overrides the visibility chosen above.
            if (m_parms.IsShowSetData == false)
            {
                chkSetOnly.IsChecked = false;
                chkSetOnly.Visibility = Visibility.Collapsed;
            }

            // The trade-only filter needs both trade-history options and a customer; no other
            // branch hides it here.
            if (m_bPreProduct == true && m_bAgoProduct == true && m_parms.Ccode != 0)
            {
                chkTradeOnly.Visibility = Visibility.Visible;
                if (m_cfgForm.GetValue("chkTradeOnly", false.ToString()) == false.ToString())
                {
                    chkTradeOnly.IsChecked = false;
                }
                else
                {
                    chkTradeOnly.IsChecked = true;
                }
            }

            // With stock not hidden, stock columns appear only when a storehouse code is given;
            // box and piece stock follow box use, and bowl stock follows bowl use.
            if (m_cfgForm.GetValue("chkStockHide", false.ToString()) == false.ToString())
            {
                chkStockHide.IsChecked = false;
                if (m_parms.Scode == 0)
                {
                    dataGrid1.Columns["jqty"].Visible = false;
                    dataGrid1.Columns["box_jqty"].Visible = false;
                    dataGrid1.Columns["bowl_jqty"].Visible = false;
                    dataGrid1.Columns["piece_jqty"].Visible = false;
                }
                else
                {
                    dataGrid1.Columns["jqty"].Visible = true;
                    dataGrid1.Columns["box_jqty"].Visible = GVar.IsBoxUse;
                    dataGrid1.Columns["bowl_jqty"].Visible = GVar.IsBowlUse;
                    dataGrid1.Columns["piece_jqty"].Visible = GVar.IsBoxUse;
                }
            }
            else
            {
                chkStockHide.IsChecked = true;
                dataGrid1.Columns["jqty"].Visible = false;
                dataGrid1.Columns["box_jqty"].Visible = false;
                dataGrid1.Columns["bowl_jqty"].Visible = false;
                dataGrid1.Columns["piece_jqty"].Visible = false;
            }

            // The last-trade date and quantity columns are also removed from the column chooser
            // when neither trade-history option is on.
            if (m_bPreProduct == false && m_bAgoProduct == false)
            {
                dataGrid1.Columns["lastdate"].Visible = false;
                dataGrid1.Columns["lastqnt"].Visible = false;
                dataGrid1.Columns["lastdate"].ShowInColumnChooser = false;
                dataGrid1.Columns["lastqnt"].ShowInColumnChooser = false;
            }

            // IsChecked is a nullable bool, so a null state counts as unchecked and the buyprice
            // column stays visible.
            dataGrid1.Columns["buyprice"].Visible = !(chkBuypriceHide.IsChecked == true);

            txtFind.Text = m_parms.FindText;
            // Runs after the search text is set from the caller's parameters.
            WelrarioModeChange();
            //검색창 검색시 조건 초기화 전역변수 추가
            if(GVar.ConfigDB.AddonAskjay&& txtFind.Text.Length > 0)
            {
                if(bool.Parse(m_cfgForm.GetValue("검색창_검색_시_검색조건_초기화", false.ToString())) == true)
                {
                    m_bIsTxtFindChanging = true;
                    cmbProduct.SelectedIndex = 0;
                    cmbMaker.SelectedIndex = 0;
                    cmbMaker_pos.SelectedIndex = 0;
                    m_bIsTxtFindChanging = false;
                }
            }
            // A parent form's saved value takes precedence, with this form's own saved value as
            // the fallback. For example, parent "True" and own "False" leaves the zero-stock box
            // ticked.
            if (m_cfgForm_Parent != null)
            {
                var sTemp = m_cfgForm.GetValue("재고0제외", false.ToString());
                if (m_cfgForm_Parent.GetValue("재고0제외", sTemp) == false.ToString())
                {
                    chkViewZero.IsChecked = false;
                }
                else
                {
                    chkViewZero.IsChecked = true;
                }
            }
            else
            {
                if (m_cfgForm.GetValue("재고0제외", false.ToString()) == false.ToString())
                {
                    chkViewZero.IsChecked = false;
                }
                else
                {
                    chkViewZero.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Runs after ReLoaded. In add-new mode it never shows the search grid and always ends by
        /// hiding the window and calling SetMove; otherwise _bRefreshYn decides whether the grid is
        /// reloaded.
        /// </summary>
        private void ReContentRendered(bool _bRefreshYn)
        {
            if (m_parms.m_FindResultReturn == BaseClasses.FindWindowParamsBase.FindResult.SHOW_ADDNEW)
            {
                // Without input rights on product management, the window is hidden and control
                // returns to the caller's call type without adding anything.
                if (GVar.Auth.CheckAuth("ProductManageUC", DbObject.AuthorityType.INPUT, false, true) == false)
                {
                    this.Hide();
                    m_helper.CallType = m_parms.sCallType;
                    SetMove();
                    return;
                }
                //본사에서만 상품추가 가능한지 확인
                if (GVar.ConfigDB.AddonHanForYu==true && GVar.LoginUser.OfficeCode!= 1)
                {
                    // With this add-on, only office code 1 may add products; every other office
                    // gets the message and the window closes the same way.
                    System.Windows.MessageBox.Show("상품등록/수정은 본사에서만 가능합니다.","확인");
                    this.Hide();
                    m_helper.CallType = m_parms.sCallType;
                    SetMove();
                    return;
                }

                // The backing table is built only once; later calls reuse it and just clear its
                // rows.
                if (m_helper.m_dtTable == null)
                {
                    string sSQL = "";
                    // The cast throws if the stock-hide checkbox is in the indeterminate (null)
                    // state.
                    sSQL = BaseClasses.ModProdFindInformal_Quick.GetSqlSelect(m_parms, m_iOcode, (Boolean)chkStockHide.IsChecked);
                    // The filter on code -1 is there to obtain the query's column layout; any rows
                    // it returns are cleared below before DataAdd.
                    sSQL += " WHERE a.code = -1";

                    m_helper.m_dtTable = GVar.Db.GetDataTable(sSQL);
                    // The primary key on the product key field allows rows to be found by key.
                    GVar.Db.CreateTablePrimaryKey(m_helper.m_dtTable, new string[] { m_dbObject.KeyField });
                    dataGrid1.ItemsSource = m_helper.m_dtTable;

                    if (m_helper.m_dtTable != null)
                    {
                        DataColumn _dtColumn;
                        //qty, pack, piece
                        {
                            // Quantity entry and unit stock columns are added locally as Double
                            // with default 0, so new rows start at zero instead of DBNull.
                            _dtColumn = new DataColumn("qty", typeof(Double));
                            _dtColumn.DefaultValue = 0;
                            m_helper.m_dtTable.Columns.Add(_dtColumn);

                            _dtColumn = new DataColumn("bowl", typeof(Double));
                            _dtColumn.DefaultValue = 0;
                            m_helper.m_dtTable.Columns.Add(_dtColumn);

                            _dtColumn = new DataColumn("box", typeof(Double));
                            _dtColumn.DefaultValue = 0;
                            m_helper.m_dtTable.Columns.Add(_dtColumn);

                            _dtColumn = new DataColumn("piece", typeof(Double));
                            _dtColumn.DefaultValue = 0;
                            m_helper.m_dtTable.Columns.Add(_dtColumn);

                            _dtColumn = new DataColumn("box_jqty", typeof(Double));
                            _dtColumn.DefaultValue = 0;
                            m_helper.m_dtTable.Columns.Add(_dtColumn);

                            _dtColumn = new DataColumn("bowl_jqty", typeof(Double));
                            _dtColumn.DefaultValue = 0;
                            m_helper.m_dtTable.Columns.Add(_dtColumn);

                            _dtColumn = new DataColumn("piece_jqty", typeof(Double));
                            _dtColumn.DefaultValue = 0;
                            m_helper.m_dtTable.Columns.Add(_dtColumn);

                            _dtColumn = new DataColumn("jqty", typeof(Double));
                            _dtColumn.DefaultValue = 0;
                            m_helper.m_dtTable.Columns.Add(_dtColumn);
                        }

                        // Each enabled feature adds its own columns to the table and then fills
                        // them.
                        if (m_bStoreHouses == true)
                        {
                            RefreshStoreHouses_DtTable();
                            InDataStore();
                        }

                        if (m_bMutilPrice == true)
                        {
                            RefreshMutilPrice_DtTable();
                            InDataMutil();
                        }

                        if(m_bCustPriceNo == true)
                        {
                            RefreshCustPrice_DtTable();
                            InDataCustPrice();
                        }

                        if (GVar.ConfigDB.AddonCp2201Yn)
                        {
                            // The BL quantity column is added only if the query did not already
                            // return one, so Columns.Add cannot fail on a duplicate name.
                            if (m_helper.m_dtTable.Columns.IndexOf("blqty") == -1)
                            {
                                DataColumn _dtCol_blqty = new DataColumn("blqty", typeof(Double));
                                m_helper.m_dtTable.Columns.Add(_dtCol_blqty);
                            }

                            // BL stock is refreshed only while its grid column is shown and the BL
                            // checkbox is unticked.
                            if (col_blqty.Visible == true && chkViewBL.IsChecked == false)
                            {
                                RefreshSheetBLStock_Cp2201();
                            }
                        }
                    }
                }
                // Rows are always cleared first, so DataAdd starts from an empty table on every
                // add-new call.
                m_helper.m_dtTable.Rows.Clear();
                // Only a successful add turns off product remembering and selects the result.
                if (DataAdd() == true)
                {
                    m_parms.IsRememberProd = false;
                    DataSelect();
                }
                this.Hide();
                m_helper.CallType = m_parms.sCallType;
                SetMove();
            }
            else
            {
                // A requested refresh first clears the name, spec, remarks and load-place text
                // filters, so the reload uses only the combo and checkbox filters.
                if (_bRefreshYn == true)
                {
                    txtPname.Text = "";
                    txtPnorm.Text = "";
                    txtRemarks.Text = "";
                    txtLoadplace.Text = "";
                    RefreshSheet();
                    GroupingChange();
                }
                else
                {
                    // Without a requested refresh, the grid is still reloaded when a customer is
                    // set and either trade-history option is on.
                    if (m_parms.Ccode != 0)
                    {
                        if (m_bPreProduct == true || m_bAgoProduct == true)
                        {
                            RefreshSheet();
                            GroupingChange();
                        }
                    }
                }
            }

        }
        #endregion

        /// <summary>
        /// 창 상하 확장 시 모니터 높이 계산용
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            // On maximize, the height limit is taken from m_dMaxHeight.
            if (this.WindowState == WindowState.Maximized)
            {
                this.MaxHeight = m_dMaxHeight;
            }
        }
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            // Treats the screens as laid side by side from x = 0 in list order and sums their
            // working widths until the total reaches the window's horizontal centre; that screen's
            // working height becomes the limit. Example: widths 1920 and 1280, Left 2200, Width
            // 800 gives a centre of 2600. The running total of 1920 is too small, 3200 is enough,
            // so the second screen's height is used. If no total reaches the centre, MaxHeight
            // stays unchanged.
            int i = 0;
            foreach (System.Windows.Forms.Screen scr in screens)
            {
                i = i + scr.WorkingArea.Width;
                if (i >= this.Left + this.Width / 2)
                {
                    this.MaxHeight = scr.WorkingArea.Height;
                    break;
                }
            }
        }

        #region [ 탭 기능 ]
        /// <summary>
        /// 창고별 재고 DataTable 생성
        /// </summary>
        private void InitStoreHouses(bool _bBack = false)
        {
            // Lists the storehouses linked to office m_iOcode, ordered by code, which fixes the
            // order of the stock columns.
            string sSQL = string.Empty;
            sSQL = "";
            sSQL = "SELECT b.code, b.name";
            sSQL += " FROM office_x_storehouse AS a";
            sSQL += " INNER JOIN storehouses AS b ON a.scode = b.code";
            sSQL += " WHERE";
            sSQL += " a.ocode = " + m_iOcode;
            sSQL += " ORDER BY b.code";
            // The _Back copy is the comparison list used by ReLoaded; the other table is the one
            // the stock columns are built from.
            if (_bBack == false)
            {
                m_dtStoreHouses = GVar.Db.GetDataTable(sSQL);
            }
            else
            {
                m_dtStoreHouses_Back = GVar.Db.GetDataTable(sSQL);
            }
        }
        /// <summary>
        /// 창고별 재고
        /// </summary>
        private void RefreshStoreHouses()
        {
            // Taken before the old storehouse columns are removed, so it reflects the column count
            // at entry and is the visible position of the first new column.
            int iFixedColCount = dataGrid1.Columns.Count - 1;
            int iAddCol = 0;
            // Old storehouse columns are dropped first so repeated calls do not stack duplicate
            // columns.
            DeleteStoreHouses();

            // 창고 그리드 생성
            if (m_dtStoreHouses == null)
            {
                InitStoreHouses();
                // Leaves without adding columns if the query returned no table.
                if (m_dtStoreHouses == null) { return; }
            }
            // The loop counts from 1 to the row count while iAddCol walks the rows from 0, so each
            // storehouse gets one column. For 3 storehouses with 20 columns at entry, the visible
            // indexes are 19, 20 and 21.
            for (var i = 1; i <= m_dtStoreHouses.Rows.Count; i++)
            {
                DataRow row = m_dtStoreHouses.Rows[iAddCol];
                DevExpress.Xpf.Grid.GridColumn gridColumn = new DevExpress.Xpf.Grid.GridColumn();
                gridColumn.Header = row["name"].ToString() + " 재고";
                gridColumn.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                // Field name and control name both use the prefix "addstore_" plus the storehouse
                // code, matching per-storehouse stock fields the table must supply.
                gridColumn.FieldName = "addstore_" + row["code"].ToString();
                gridColumn.Name = "addstore_" + row["code"].ToString();
                gridColumn.VisibleIndex = iFixedColCount++;
                gridColumn.Visible = true;
                dataGrid1.Columns.Add(gridColumn);
                // The new column is set to a number type, using the quantity decimal setting from
                // the database configuration.
                dataGrid1.SetColumnTypeNumber(gridColumn.Name, GVar.ConfigDB.OptQtyDecNum);
                iAddCol = iAddCol + 1;
            }
        }
        #endregion
    }
}
