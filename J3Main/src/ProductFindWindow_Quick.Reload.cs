/*
 * Re-applies configuration when the quick product search window is shown again. ReLoaded rereads
 * the option flags and compares them with the values from the previous showing. It rebuilds the
 * storehouse, multi-price and customer-price columns only when those options or their underlying
 * lists changed, and records in m_bRefreshYn_Back whether anything that affects results differs.
 * It then restyles the grid for single or multi selection and restores checkbox states from the
 * form config. ReContentRendered either runs the add-new path and closes, or re-queries the sheet.
 * The window handlers cap MaxHeight to the screen under the window, and InitStoreHouses loads the
 * storehouse list for the current office.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using static MjWpfControls.MjDataGrid;
using MjWpfForms;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.Printing;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.LayoutControl;
using System.Media;
using System.Speech.Synthesis;
using System.Speech.AudioFormat;
using System.Windows.Threading;

using System.Windows.Forms;
using System.Windows.Markup;
using System.Drawing.Printing;
using MjLib.DB;


using System.Net.Http;
using System.Net.Http.Headers;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
#endregion


namespace J3Main
{
    /// <summary>
    /// ProductFindWindow_Quick.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductFindWindow_Quick : System.Windows.Window, IFindWindow, System.Windows.Markup.IComponentConnector
    {

        private void ReLoaded(bool _bIsAllowChange)
        {
            // Snapshot of the three column-feature flags before the config reread overwrites them;
            // the rebuild test further down compares against these to detect a toggle in either
            // direction.
            bool store = m_bStoreHouses, multiPrice = m_bMutilPrice, custNo = m_bCustPriceNo;

            // Starts false on every call so it reflects only this call: it is set true either by
            // the column rebuild block or by one of the remaining flag comparisons.
            m_bRefreshYn_Back = false;

            // Previous values of the other result-affecting options; they are compared only when
            // the column rebuild block did not already request a refresh.
            bool bSetUseYn_Back = m_bSetUseYn;
            bool bBoxUseYn_Back = m_bBoxUseYn;
            bool bCustProdView_Back = m_bCustProdView;
            bool bCustPCategoryView_Back = m_bCustPCategoryView;
            bool bOfficeProdView_Back = m_bOfficeProdView;
            bool bOfficePCategoryView_Back = m_bOfficePCategoryView;
            bool bPreProduct_Back = m_bPreProduct;
            bool bAgoProduct_Back = m_bAgoProduct;


            // bool.Parse accepts only "True" or "False" (case-insensitive, surrounding whitespace
            // allowed) and throws FormatException for any other stored text, so each config value
            // must hold one of those.
            m_bSetUseYn = GVar.ConfigDB.AddonProductSet;
            m_bBoxUseYn = GVar.ConfigDB.AddonBoxManage2;
            m_bCustProdView          = bool.Parse(GVar.ConfigDB.GetValue("거래처별지정상품만검색", "False"));
            m_bCustPCategoryView     = bool.Parse(GVar.ConfigDB.GetValue("거래처별지정상품소분류만검색", "False"));
            m_bOfficeProdView        = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            m_bOfficePCategoryView   = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));
            m_bPreProduct            = bool.Parse(GVar.ConfigPC.GetValue("거래처직전거래상품", "False"));
            m_bAgoProduct            = bool.Parse(GVar.ConfigPC.GetValue("거래처예전거래상품", "False"));
            m_bStoreHouses           = bool.Parse(GVar.ConfigPC.GetValue("상품검색시창고별재고", "False"));
            m_bMutilPrice            = bool.Parse(GVar.ConfigPC.GetValue("상품검색시다중단가검색", "False"));
            m_bCustPriceNo           = bool.Parse(GVar.ConfigPC.GetValue("상품검색시거래처별단가검색", "False"));

            m_bAllalorOptionYn = GVar.ConfigDB.AddonAllalor;

            // The category combo is limited to the customer's own categories only when the option
            // is on and IsCustProdCateYN confirms it for m_parms.Ccode; otherwise it falls back to
            // the general list. The saved selection under "cmbProduct" (default "-1") is restored
            // either way.
            if (m_bCustPCategoryView)
            {
                if (IsCustProdCateYN(m_parms.Ccode))
                { 
                    FillComboBoxUtil.Fill(cmbProduct, ProductCategoryTable.GetFillComboBoxData_CustPCategory(m_parms.Ccode, (int)m_parms.BizMode, m_iOcode), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct", "-1"));
                }
                else
                {
                    FillComboBoxUtil.Fill(cmbProduct, ProductCategoryTable.GetFillComboBoxData(true,m_iOcode), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct", "-1"));
                }
            }
            else
            {
                FillComboBoxUtil.Fill(cmbProduct, ProductCategoryTable.GetFillComboBoxData(true, m_iOcode), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct", "-1"));
            }

            m_bProductSYn = true;
            FillComboBoxUtil.Fill(cmbMaker, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbMaker", "-1"));
            m_bProductSYn = true;
            FillComboBoxUtil.Fill(cmbMaker_pos, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbMaker_pos", "-1"));

            // The storehouse list is loaded into the backup table first (InitStoreHouses(true)
            // writes m_dtStoreHouses_Back, cleared beforehand so no stale copy survives). When
            // StoreCompare returns false, m_bSGridChangeYn marks the storehouse columns for
            // rebuilding.
            if (m_bStoreHouses)
            {
                m_dtStoreHouses_Back = null;
                InitStoreHouses(true);

                if (!StoreCompare())
                {
                    m_bSGridChangeYn = true;
                }
                else
                {
                    m_bSGridChangeYn = false;
                }
            }

            // Same pattern for multi-price, except m_bMPGridChangeYn is only ever raised here; it
            // is lowered at the end of the rebuild block.
            if (m_bMutilPrice)
            {
                m_dtMutilPrice_Back = null;
                InitMutilPrice(true);

                if (!MutilCompare())
                {
                    m_bMPGridChangeYn = true;
                }
            }

            // Rebuild when any of the three options toggled or a grid change flag is set. Example:
            // storehouses were on and are now off, so store != m_bStoreHouses; the block runs,
            // InitStoreHouses is skipped because the option is off, RefreshAddColCombin receives
            // true as its first argument, and DeleteStoreHouses removes the columns.
            if (store != m_bStoreHouses || m_bSGridChangeYn || multiPrice != m_bMutilPrice || m_bMPGridChangeYn || custNo != m_bCustPriceNo || m_bMPGridChangeYn)
            {
                if (m_bStoreHouses)
                {
                    // The current storehouse list is reloaded only when that feature toggled or
                    // its list differs from the backup.
                    if (store != m_bStoreHouses || m_bSGridChangeYn)
                    {
                        InitStoreHouses(false);
                    }
                }

                if (m_bMutilPrice)
                {
                    if (multiPrice != m_bMutilPrice || m_bMPGridChangeYn)
                    {
                        InitMutilPrice(false);
                    }
                }

                if (m_bCustPriceNo)
                {
                    // Customer prices are reloaded when that option toggled or when the
                    // multi-price change flag is raised.
                    if (custNo != m_bCustPriceNo || m_bMPGridChangeYn)
                    {
                        InitCustPrice();
                    }

                }
                
                // Each argument tells RefreshAddColCombin whether that feature's columns changed,
                // using the same tests as the reload conditions above.
                RefreshAddColCombin(store != m_bStoreHouses || m_bSGridChangeYn , multiPrice != m_bMutilPrice || m_bMPGridChangeYn, 	custNo != m_bCustPriceNo || m_bMPGridChangeYn);

                // Features switched off have their columns deleted after the combined refresh.
                if (!m_bStoreHouses)
                {
                    DeleteStoreHouses();
                }

                if (!m_bMutilPrice)
                {
                    DeleteMutilPrice();
                }

                if (!m_bCustPriceNo)
                {
                    DeleteCustPrice();
                }

                // Lowered so the next call starts with no pending multi-price change.
                if (m_bMPGridChangeYn)
                {
                    m_bMPGridChangeYn = false;
                }

                // Forcing _bIsAllowChange makes the grid restyle section below run whenever
                // columns were rebuilt, even if the caller passed false.
                m_bRefreshYn_Back = true;
                _bIsAllowChange = true;
                
            }


            // Only when no column rebuild happened: any other option that differs from its backup
            // still requests a refresh, but without the grid restyle.
            if (!m_bRefreshYn_Back)
            {
                if (m_bSetUseYn != bSetUseYn_Back) { m_bRefreshYn_Back = true; }
                if (m_bBoxUseYn != bBoxUseYn_Back) { m_bRefreshYn_Back = true; }
                if (m_bCustProdView != bCustProdView_Back) { m_bRefreshYn_Back = true; }
                if (m_bCustPCategoryView != bCustPCategoryView_Back) { m_bRefreshYn_Back = true; }
                if (m_bOfficeProdView != bOfficeProdView_Back) { m_bRefreshYn_Back = true; }
                if (m_bOfficePCategoryView != bOfficePCategoryView_Back) { m_bRefreshYn_Back = true; }
                if (m_bPreProduct != bPreProduct_Back) { m_bRefreshYn_Back = true; }
                if (m_bAgoProduct != bAgoProduct_Back) { m_bRefreshYn_Back = true; }
            }

            if (_bIsAllowChange)
            {
                // Multi-select mode: InitMultiSelectGrid runs before the style is applied.
                if (m_parms.IsAllowMultiSelect) // 다중선택 가능?
                {
                    m_helper.InitMultiSelectGrid();

                    // With quantity entry, col_qty is shown and the box, piece and bowl columns
                    // follow GVar.IsBoxUse and GVar.IsBowlUse.
                    if (m_parms.IsMultiQtyView) // 다중선택 수량입력 보여주기
                    {
                        col_qty.Visible = true;
                        col_qty.ShowInColumnChooser = true;

                        dataGrid1.SetColumnHidden("packqty", !GVar.IsBoxUse);
                        dataGrid1.SetColumnHidden("box", !GVar.IsBoxUse);
                        dataGrid1.SetColumnHidden("piece", !GVar.IsBoxUse);

                        dataGrid1.SetColumnHidden("bowl", !GVar.IsBowlUse);
                        dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);

                        // The buy-specific grid config is used only for multi-price in BUY mode;
                        // every other case uses m_cfgGrid.
                        if(m_bMutilPrice)
                        {
                            if (m_parms.BizMode == BizMode.BUY)
                                dataGrid1.SetMjStyle(m_cfgGrid_Buy, this, MjDataGridStyle.NORMAL, CustomSummaryType.SUM, true);
                            else
                                dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.NORMAL, CustomSummaryType.SUM, true);
                        }
                        else
                            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.NORMAL, CustomSummaryType.SUM, true);
                    }
                    else
                    {
                        // Without quantity entry the _Back configs are used, all quantity columns
                        // are hidden, and a selection dictionary is created on first use.
                        // IsRememberProd is set, and the selected-only checkbox and the count
                        // label are shown.
                        if (m_bMutilPrice)
                        {
                            if (m_parms.BizMode == BizMode.BUY)
                                dataGrid1.SetMjStyle(m_cfgGrid_Buy_Back, this, MjDataGridStyle.NORMAL, CustomSummaryType.SUM, true);
                            else
                                dataGrid1.SetMjStyle(m_cfgGrid_Back, this, MjDataGridStyle.NORMAL, CustomSummaryType.SUM, true);
                        }
                        else
                            dataGrid1.SetMjStyle(m_cfgGrid_Back, this, MjDataGridStyle.NORMAL, CustomSummaryType.SUM, true);

                        col_qty.Visible = false;
                        col_qty.ShowInColumnChooser = false;
                        col_bowl.Visible = false;
                        col_box.Visible = false;
                        col_piece.Visible = false;

                        if (m_SelectedItems == null)
                            m_SelectedItems = new Dictionary<int, DataRowView>();

                        m_parms.IsRememberProd = true;
                        chkSelectedOnly.Visibility = Visibility.Visible;
                        lblSelectedCount.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    // Single-select mode applies the _Back style first and then calls
                    // InitOneSelectGrid, hiding the quantity columns and restricting selection to
                    // one row.
                    if (m_bMutilPrice)
                    {
                        if (m_parms.BizMode == BizMode.BUY)
                            dataGrid1.SetMjStyle(m_cfgGrid_Buy_Back, this, MjDataGridStyle.NORMAL, CustomSummaryType.SUM, true);
                        else
                            dataGrid1.SetMjStyle(m_cfgGrid_Back, this, MjDataGridStyle.NORMAL, CustomSummaryType.SUM, true);
                    }
                    else
                        dataGrid1.SetMjStyle(m_cfgGrid_Back, this, MjDataGridStyle.NORMAL, CustomSummaryType.SUM, true);

                    m_helper.InitOneSelectGrid();


                    col_qty.Visible = false;
                    col_qty.ShowInColumnChooser = false;
                    col_bowl.Visible = false;
                    col_box.Visible = false;
                    col_piece.Visible = false;

                    dataGrid1.SelectionMode = MultiSelectMode.Row;
                }

                // For multi-select, the stored "chkShowRectangle" value decides the selection
                // style. Only the exact text "False" (also the default when absent) leaves it
                // unchecked, with MultipleRow selection that is kept when clicking outside the
                // checkbox selector. Any other stored text checks it and uses Row selection.
                if (m_parms.IsAllowMultiSelect)
                {

                    dck_ShowRectangle.Visibility = Visibility.Visible;
                    if (m_cfgForm.GetValue("chkShowRectangle", false.ToString()) == false.ToString())
                    {
                        chkShowRectangle.IsChecked = false;
                        dataGrid1.SelectionMode = MultiSelectMode.MultipleRow;
                        dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
                    }
                    else
                    {
                        chkShowRectangle.IsChecked = true;
                        dataGrid1.SelectionMode = MultiSelectMode.Row;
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
            
            
            // Without permission to see buy prices, the checkbox is hidden and forced checked, so
            // col_buyprice ends up hidden further down.
            if (!GVar.Auth.IsShowBuyPrice)
            {
                chkBuypriceHide.Visibility = Visibility.Collapsed;
                chkBuypriceHide.IsChecked = true;
            }
            else
            {
                if (m_cfgForm.GetValue("chkBuypriceHide", false.ToString()) == false.ToString())
                    chkBuypriceHide.IsChecked = false;
                else
                    chkBuypriceHide.IsChecked = true;
            }

            // The set-only checkbox appears only with the set add-on; btnAddSet is additionally
            // made visible when AddonMarsaYn is on.
            if (m_bSetUseYn)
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

                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    btnAddSet.Visibility = Visibility.Visible;
                }

            }
            else
            {
                chkSetOnly.Visibility = Visibility.Collapsed;
                chkSetOnly.IsChecked = false;
            }

            // The caller's IsShowSetData overrides the config: when false the checkbox is hidden
            // and unchecked even if the add-on is on.
            if (!m_parms.IsShowSetData)
            {
                chkSetOnly.IsChecked = false;
                chkSetOnly.Visibility = Visibility.Collapsed;
            }

            if (m_bBoxUseYn)
            {
                chkBoxOnly.Visibility = Visibility.Visible;
                // Unlike the other checkboxes, these compare against "True", so only that exact
                // stored text checks them.
                chkBoxOnly.IsChecked = m_cfgForm.GetValue("chkBoxOnly", false.ToString()) == true.ToString();

                chkBoxExcept.Visibility = Visibility.Visible;
                chkBoxExcept.IsChecked = m_cfgForm.GetValue("chkBoxExcept", false.ToString()) == true.ToString();
            }
            else
            {
                chkBoxOnly.IsChecked = false;
                chkBoxOnly.Visibility = Visibility.Collapsed;

                chkBoxExcept.IsChecked = false;
                chkBoxExcept.Visibility = Visibility.Collapsed;
            }

            // IsShowBoxData overrides the box options the same way IsShowSetData overrides the set
            // option.
            if (!m_parms.IsShowBoxData)
            {
                chkBoxOnly.IsChecked = false;
                chkBoxOnly.Visibility = Visibility.Collapsed;

                chkBoxExcept.IsChecked = false;
                chkBoxExcept.Visibility = Visibility.Collapsed;
            }

            // Trade-only is shown only when both history options are on and a customer code is
            // present; otherwise its visibility is left unchanged here.
            if (m_bPreProduct && m_bAgoProduct && m_parms.Ccode != 0)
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

         
            // When stock is not hidden, stock columns depend on the storehouse code: with Scode 0
            // all are hidden; otherwise jqty is shown and the box, bowl and piece variants follow
            // the unit settings.
            if (m_cfgForm.GetValue("chkStockHide", false.ToString()) == false.ToString())
            {
                chkStockHide.IsChecked = false;

                // 0인경우 jqty 숨김
                if (m_parms.Scode == 0)
                {
                    col_jqty.Visible = false;
                    col_box_jqty.Visible = false;
                    col_bowl_jqty.Visible = false;
                    col_piece_jqty.Visible = false;
                }
                else
                {
                    col_jqty.Visible = true;
                    col_box_jqty.Visible = GVar.IsBoxUse;
                    col_bowl_jqty.Visible = GVar.IsBowlUse;
                    col_piece_jqty.Visible = GVar.IsBoxUse;
                }

            }
            else
            {
                chkStockHide.IsChecked = true;

                col_jqty.Visible = false;
                col_box_jqty.Visible = false;
                col_bowl_jqty.Visible = false;
                col_piece_jqty.Visible = false;
            }


            // The last-trade date and quantity columns are hidden and removed from the column
            // chooser only when both history options are off; they are not re-shown here when an
            // option is on.
            if (!m_bPreProduct && !m_bAgoProduct)//해당 설정이 off이면 열 숨김 처리
            {
                col_lastDate.Visible = false;
                col_lastQty.Visible = false;
                col_lastDate.ShowInColumnChooser = false;
                col_lastQty.ShowInColumnChooser = false;
            }


            // GetValueOrDefault treats an indeterminate (null) checkbox as unchecked, so the buy
            // price column stays visible in that case.
            col_buyprice.Visible = !chkBuypriceHide.IsChecked.GetValueOrDefault();

            txtFind.Text = m_parms.FindText;

            WelrarioModeChange();

            // With this add-on, a non-empty search text and the form option on, the three combos
            // are reset to index 0. m_bIsTxtFindChanging is raised for the duration of the resets
            // and lowered afterwards.
            if (GVar.ConfigDB.AddonAskjay)
            {
                if (txtFind.Text.Length > 0 && bool.Parse(m_cfgForm.GetValue("검색창_검색_시_검색조건_초기화", false.ToString())))
                {
                    m_bIsTxtFindChanging = true;
                    cmbProduct.SelectedIndex = 0;
                    cmbMaker.SelectedIndex = 0;
                    cmbMaker_pos.SelectedIndex = 0;
                    m_bIsTxtFindChanging = false;
                }
            }

            // When a parent form config exists, its "재고0제외" value wins, and this form's own value
            // serves only as the default. Example: the parent has no entry and this form stores
            // "True", so the box is checked.
            if (m_cfgForm_Parent != null)
            {
                //Format Load
                var __재고0제외 = m_cfgForm.GetValue("재고0제외", false.ToString());

                if (m_cfgForm_Parent.GetValue("재고0제외", __재고0제외) == false.ToString())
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

            // The first reload keeps a reference to the helper's table; later reloads leave it
            // unchanged.
            if(m_AllDataTable == null)
            {
                m_AllDataTable = m_helper.m_dtTable;
            }
        }

        /// <summary>
        /// Runs after the window content is shown. On the add-new path it checks rights, prepares
        /// the table, adds the new product and then hides the window. Otherwise it re-queries the
        /// sheet when a refresh is requested or when customer history options apply.
        /// </summary>
        private void ReContentRendered(bool _bRefreshYn)
        {
            if (m_parms.m_FindResultReturn == FindWindowParamsBase.FindResult.SHOW_ADDNEW)
            {
                // Without input rights on ProductManageUC the window hides and exits the same way
                // as a normal finish, with CallType restored and SetMove(null, true) called, but
                // without adding anything.
                if (!GVar.Auth.CheckAuth("ProductManageUC", AuthorityType.INPUT, false, true))
                {
                    this.Hide();
                    m_helper.CallType = m_parms.sCallType;
                    this.SetMove(null, true);
                    return;
                }

                // With this add-on, users whose office code is not 1 are shown a message and leave
                // through the same exit.
                if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1)
                {
                    System.Windows.MessageBox.Show("상품등록/수정은 본사에서만 가능합니다.", "확인");
                    this.Hide();
                    m_helper.CallType = m_parms.sCallType;
                    this.SetMove(null, true);
                    return;
                }

                // When no table exists yet, the search query is run with a filter on code -1 to
                // obtain the column layout; any rows it returns are discarded by the Rows.Clear
                // below.
                if ( m_helper.m_dtTable == null)
                {
                    string sSQL = string.Empty;


                    sSQL = ModProdFind_Quick.GetSqlSelect(m_parms, m_iOcode, chkStockHide.IsChecked.Value);
                    sSQL+=" WHERE a.code = -1";

                    m_helper.m_dtTable = GVar.Db.GetDataTable(sSQL);

                    // A primary key on m_dbObject.KeyField is created before the table is bound to
                    // the grid.
                    GVar.Db.CreateTablePrimaryKey(m_helper.m_dtTable, m_dbObject.KeyField);

                    dataGrid1.ItemsSource = m_helper.m_dtTable;


                    if (m_helper.m_dtTable != null)
                    {

                        // MultiSelectGrid 열 추가 (qty, box, piece, bowl)

                        DataColumn col;
                        // Each quantity and stock column defaults to 0, so rows added later start
                        // at zero rather than DBNull.
                        col = new DataColumn("qty" , typeof(double));
                        col.DefaultValue = 0;
                        m_helper.m_dtTable.Columns.Add(col);

                        col = new DataColumn("bowl" , typeof(double));
                        col.DefaultValue = 0;
                        m_helper.m_dtTable.Columns.Add(col); // 공기수량

                        col = new DataColumn("box" , typeof(double));
                        col.DefaultValue = 0;
                        m_helper.m_dtTable.Columns.Add(col); // 박스수량

                        col = new DataColumn("piece" , typeof(double));
                        col.DefaultValue = 0;
                        m_helper.m_dtTable.Columns.Add(col); // 낱개수량

                        col = new DataColumn("box_jqty" , typeof(double));
                        col.DefaultValue = 0;
                        m_helper.m_dtTable.Columns.Add(col);

                        col = new DataColumn("bowl_jqty" , typeof(double));
                        col.DefaultValue = 0;
                        m_helper.m_dtTable.Columns.Add(col);

                        col = new DataColumn("piece_jqty" , typeof(double));
                        col.DefaultValue = 0;
                        m_helper.m_dtTable.Columns.Add(col);

                        col = new DataColumn("jqty" , typeof(double));
                        col.DefaultValue = 0;
                        m_helper.m_dtTable.Columns.Add(col);

                        // Feature columns are added only for the options currently on, using the
                        // same refresh-then-fill pairs for each feature.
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

                        if(GVar.ConfigDB.AddonCp2201Yn)
                        {
                            // The blqty column is added only when absent, because
                            // DataColumnCollection.Add throws DuplicateNameException for a name
                            // that already exists.
                            if(m_helper.m_dtTable.Columns.IndexOf("blqty") == -1)
                            {
	                            DataColumn blqtyColumn = new DataColumn("blqty", typeof(double));
	                            m_helper.m_dtTable.Columns.Add(blqtyColumn);
                            }

                            // BL stock is refreshed only while its column is visible and chkViewBL
                            // is unchecked.
                            if(col_blqty.Visible && chkViewBL.IsChecked == false)
                            {
                                RefreshSheetBLStock_Jalvinix();
                            }
                        }
                    }
                }

                // Rows are cleared before DataAdd so the table holds only what this add produces;
                // DataSelect runs only if DataAdd reports success.
                m_helper.m_dtTable.Rows.Clear();
                if (DataAdd())
                {
                    DataSelect();
                }

                // Every add-new exit ends the same way: hide the window, restore CallType from the
                // params, then SetMove(null, true).
                this.Hide();
                m_helper.CallType = m_parms.sCallType;
                this.SetMove(null, true);
            }
            else
            {
                // A requested refresh clears the four text filters before re-querying and
                // regrouping.
                if (_bRefreshYn)
                {
                    txtPname.Text = "";
                    txtPnorm.Text = "";
                    txtRemarks.Text = "";
                    txtLoadplace.Text = "";

                    RefreshSheet(false);

                    GroupingChange(false);
                }
                else
                {
                    // Without a refresh request, the sheet is still re-queried when a customer is
                    // set and either history option is on.
                    if (m_parms.Ccode != 0)
                    {
                        if (m_bPreProduct || m_bAgoProduct)
                        {
                            RefreshSheet(false);

                            GroupingChange(false);
                        }
                    }
                }
            }
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            // Only maximizing applies m_dMaxHeight; other state changes leave MaxHeight unchanged.
            if (WindowState == WindowState.Maximized)
            {
                this.MaxHeight = m_dMaxHeight;
            }
           
        }
        
        private void Window_LocationChanged(object sender, EventArgs e)
        {
             

            // Screen widths are summed in array order until the total reaches the window's
            // horizontal centre, and that screen's working-area height becomes MaxHeight. Example:
            // two 1920-wide screens, Left 2000, Width 800; the centre is 2400, 1920 falls short,
            // 3840 reaches it, so the second screen is used. If the centre lies beyond the summed
            // width, MaxHeight is unchanged.
            int width = 0;
            int siteCount = screens.Length;
            for (int i = 0; i < siteCount; i++)
            {
                Screen internalScreen = screens[i];
                width += internalScreen.WorkingArea.Width;
                if (width >= this.Left + (this.Width / 2))
                {
                    this.MaxHeight = internalScreen.WorkingArea.Height;
                    break;
                }
            }
        }

        #region 창고별재고
        /// <summary>
        /// Loads the storehouses linked to office m_iOcode, ordered by code. _bBack selects the
        /// target: ReLoaded fills the backup first for StoreCompare, then the current table only
        /// when a rebuild is needed.
        /// </summary>
        private void InitStoreHouses(bool _bBack =false)
        {
            string sSQL = string.Empty;

            sSQL = "";
            sSQL = "SELECT b.code, b.name";

            sSQL += " FROM office_x_storehouse AS a";
            sSQL += " INNER JOIN storehouses AS b ON a.scode = b.code";

            sSQL += " WHERE";
            sSQL += " a.ocode = " + m_iOcode.ToString();


            sSQL += " ORDER BY b.code";

            if(!_bBack)
            { 
                m_dtStoreHouses = GVar.Db.GetDataTable(sSQL);
            }
            else
            {
                m_dtStoreHouses_Back = GVar.Db.GetDataTable(sSQL);
            }
        }
        #endregion
    }
}
