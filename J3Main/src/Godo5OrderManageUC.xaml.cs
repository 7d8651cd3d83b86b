/*
 * Searches the orders of the shop chosen in cmbGodo5_Key through ModGodo5, lists them in
 * dataGrid1, and turns selected orders into local sale or sale-order vouchers. RefreshSheet first
 * loads the shop keys, office and sync type with SetApiCodeSetting, then marks each row with any
 * existing mapping from godo5_sale_m or godo5_ord_m. Trans resolves a customer per order in
 * Trans_Main, and TransSaleMain or TransOrdMain writes master, detail, charge and receipt rows
 * plus the mapping, rolling back on a failed line. Failures collect in m_dtTable_Err and are shown
 * per batch; TransDel removes mapped vouchers again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;


using J3Main.DbObject;
using J3Main.Modules;
using J3Main.BaseClasses;

using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class Godo5OrderManageUC : MdiChildCommon
    {
        /// <summary>
        /// Rows of the last search and the grid's ItemsSource. It is replaced on every search and
        /// set to null when the shop key changes, and the conversion, delivery and delete paths
        /// treat null as "nothing searched yet".
        /// </summary>
        private System.Data.DataTable m_dtTable = null;
        private CallaVel.DbObject.Options m_configDB = null;
        /// <summary>
        /// Per-user form settings. Keys read through it include the date type, the expander state,
        /// chkDivisionDelivery, chkWaitPayAllow, chkMappingOut and the member-group filter, so a
        /// new option for this screen belongs here.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        /// <summary>
        /// Grid layout settings, looked up with the id of m_cfgForm, so the constructor must create
        /// m_cfgForm first.
        /// </summary>
        private IConfigManager m_cfgGrid = null;

        /// <summary>
        /// Error log of the current batch, one row per problem with the order number in midx and
        /// the text in msg. It is cleared at the start of Trans, SaleOrOrderDelivery and TransDel,
        /// and shown through ShowErrDataTable when it holds rows.
        /// </summary>
        private System.Data.DataTable m_dtTable_Err = null;
        /// <summary>
        /// List of order lines whose product is flagged g5_excludprod. It is only created for the
        /// three hard-coded database users, and Trans writes its messages to a text file after the
        /// batch.
        /// </summary>
        private System.Data.DataTable m_dtTable_ExcludProd = null;
        /// <summary>
        /// Optional table of edited quantities. When it is not null, sale detail rows take
        /// detail_goodsCnt_edit instead of detail_goodsCnt, and the exclusion list is not filled.
        /// Trans sets it from its _EditTable argument, and it is cleared after a batch and when a
        /// multi-row selection is narrowed on double-click.
        /// </summary>
        private System.Data.DataTable m_dtTable_EditQty = null;

        /// <summary>
        /// Office code for new vouchers. SetApiCodeSetting sets it from the selected key's row, or
        /// from the login office when no key row is found.
        /// </summary>
        private int m_iOcode = 0;
        /// <summary>
        /// Sync type of the selected key. Zero takes prices, discounts and receipt totals from the
        /// shop order; any other value prices lines from the customer's price list and sums
        /// receipts from the saved detail rows.
        /// </summary>
        private int m_iSyncType = 0;

        /// <summary>
        /// Empty table with the receive layout, filled by LoadDataReceipt. SaveRecv and
        /// SaveRecv_Allalor copy it to build a receipt row, and skip the receipt when it is null.
        /// </summary>
        private System.Data.DataTable m_dtTableRecTemp = null;
        /// <summary>
        /// Code, name and fee of the shop's card, virtual-account and transfer payment entries in
        /// credit_card. SetReceiptCode fills them, and InsertReceiptCode creates any entry that is
        /// missing.
        /// </summary>
        private string m_sShopCardCode = string.Empty;
        private string m_sShopCardText = string.Empty;
        private double m_dShopCardFee = 0;
        private string m_sShopVirtualCode = string.Empty;
        private string m_sShopVirtualText = string.Empty;
        private double m_dShopVirtualFee = 0;
        private string m_sShopTransCode = string.Empty;
        private string m_sShopTransText = string.Empty;
        private double m_dShopTransFee = 0;

        /// <summary>
        /// Customer code linked to the selected key. When it is non-empty, every order goes to that
        /// one customer, TransValid skips the per-orderer customer check, and no mileage line is
        /// written.
        /// </summary>
        private string m_sCcode_Link = string.Empty;

        /// <summary>
        /// API credentials of the selected key, set by SetApiCodeSetting and used for the list
        /// search, the detail fetch in GetGodo5TableValid, and the detail and option windows.
        /// </summary>
        private string m_sPartner_key = string.Empty;
        private string m_sApi_key = string.Empty;

        public Godo5OrderManageUC()
        {
            InitializeComponent();

            m_configDB = GVar.ConfigDB;

            // The form config is keyed by this class's type name, so renaming the class moves the
            // user's saved settings to a new key.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_dtTable_Err = null;
            // The exclusion table is only used for these three database users; the same user-name
            // check reappears throughout the class and gates quantity edits, exclusion lists,
            // unpaid-order handling and extra joins.
            if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "torsalin")
            {
                m_dtTable_ExcludProd = null;
            }

            m_sCcode_Link = string.Empty;
        }

        #region "화면이벤트 처리"
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Closing from Loaded keeps a screen whose common setup failed from being shown
            // half-initialised.
            if (InitControls() == false)
            {
                this.Close();
                return;
            }
        }

        private bool InitControls()
        {
            if (this.LoadedCommon(m_cfgForm) == false)
                return false;

            // The key list has no "all" entry, because every later query filters on one key value.
            // The linked customer code is derived from whatever key ends up selected.
            FillComboBoxUtil.Fill(cmbGodo5_Key, Godo5KeyTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, null);
            if (this.cmbGodo5_Key.SelectedValue == null)
            {
                m_sCcode_Link = string.Empty;
            }
            else
            {
                m_sCcode_Link = Godo5KeyTable.GetGodo5KeyCcode(int.Parse(this.cmbGodo5_Key.SelectedValue.ToString()));
            }

            // The status and channel lists get an "all" entry; RefreshSheet treats a selected
            // value of "-1" as no filter. The search-type list has no such entry, so a keyword is
            // only sent with a chosen type.
            FillComboBoxUtil.Fill(cmbOrderStatus, Godo5KeyTable.GetFillComboBoxData_Code(1), FillComboBoxUtil.TopItemType.ALL, null);
            FillComboBoxUtil.Fill(cmbOrderChannel, Godo5KeyTable.GetFillComboBoxData_Code(2), FillComboBoxUtil.TopItemType.ALL, null);
            FillComboBoxUtil.Fill(cmbSearchType, Godo5KeyTable.GetFillComboBoxData_Code(3), FillComboBoxUtil.TopItemType.NONE, null);
            // Restores the saved date type index (0 order date, 1 modify date), defaulting to 0.
            this.cmbDateType.SelectedIndex = int.Parse(m_cfgForm.GetValue("고도몰5날짜Type", "0"));

            dtpDate.ToDay();

            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));

            InitSpread();
            InitFormConfig();

            // A copy of the shared error layout, so clearing this screen's log does not touch the
            // source table.
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();
            if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "torsalin")
            {
                btnExcludProd.Visibility = Visibility.Visible;
                // The exclusion list reuses the error layout (midx, msg), which
                // SetExcludProdDataTable and the file dump in Trans rely on.
                m_dtTable_ExcludProd = ModShopLinker.GetSLErrEmptyTable().Copy();
            }
            return true;
        }

        private void InitSpread()
        {
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM);

            // Quantity columns use the quantity decimal setting and money columns the amount
            // setting from the database config; all of them are summed by the grid.
            this.dataGrid1.SetColumnTypeNumber("orderGoodsCnt", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("settlePrice", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("totalGoodsPrice", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("totalGoodsDcPrice", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("totalDeliveryCharge", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("totalMemberDcPrice", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("totalMemberOverlapDcPrice", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("totalCouponGoodsDcPrice", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("totalCouponOrderDcPrice", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("totalCouponDeliveryDcPrice", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("totalEnuriDcPrice", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);

            // The two add-field columns only carry data with the AddonAllalor option, so they are
            // hidden and removed from the column chooser otherwise.
            if (GVar.ConfigDB.AddonAllalor == false)
            {
                col_addfield1.Visible = false;
                col_addfield1.ShowInColumnChooser = false;
                col_addfield2.Visible = false;
                col_addfield2.ShowInColumnChooser = false;
            }
        }

        /// <summary>
        /// These checks run after rendering so the message boxes appear over a visible screen. The
        /// screen closes when no shop site is registered, when no key is selectable, or when the
        /// user lacks view permission.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (ModGodo5.CheckApiYn() == false)
            {
                MessageBox.Show("고도몰5 사이트가 등록되지 않았습니다." + "\n\n" + "환경설정 [일반>1-9.기타>고도몰5관련설정]에 사이트를 등록하여 주십시오.", Properties.Resources.Str01055);
                this.Close();
                return;
            }

            if (this.cmbGodo5_Key.SelectedValue == null)
            {
                MessageBox.Show("고도몰5 사이트에 사업장이 등록되지 않았습니다." + "\n\n" + "환경설정 [일반>1-9.기타>고도몰5관련설정]에서 등록하여 주십시오.", Properties.Resources.Str01055);
                this.Close();
                return;
            }

            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false) == false)
            {
                this.Close();
                return;
            }
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form settings and the grid layout when the docked screen closes.
            this.ClosingCommon(m_cfgForm);

            this.dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Function keys act only with no modifier, so shortcuts such as Ctrl+F5 still reach other
        /// handlers: F4 deletes mappings, F5 searches, F7 prints, F8 exports, Escape closes.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F4:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(this.btnDel);
                            e.Handled = true;
                        }
                        break;
                    }
                case Key.F5:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(this.btnQuery);
                            e.Handled = true;
                        }
                        break;
                    }
                case Key.F7:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(this.btnPrint);
                            e.Handled = true;
                        }
                        break;
                    }
                case Key.F8:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(this.btnExcel);
                            e.Handled = true;
                        }
                        break;
                    }
                case Key.Escape:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(this.btnClose);
                            e.Handled = true;
                        }
                        break;
                    }
            }
        }
        #endregion

        #region "각 버튼 클릭"
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing is blocked unless the user's print flag is set.
            if (GVar.Auth.GetValue("(GV)PrintYn") == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            MjDataGridPrintContent mjdataPrintContent = new MjDataGridPrintContent();
            mjdataPrintContent.Header.Title = this.Title;
            mjdataPrintContent.IsUseHeaderTop();
            // The top header shows the searched date range, for example "(2-1~2-7)" style text
            // built from the two date boxes.
            mjdataPrintContent.Header_Top.CenterText = "(" + dtpDate.Text1 + "~" + dtpDate.Text2 + ")";
            mjdataPrintContent.IsLandscape = true;
            dataGrid1.PrintDialog(mjdataPrintContent);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Wait cursor while the API search and the per-row mapping lookups run on the UI
            // thread.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            RefreshSheet();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Runs the order search for the current filters and rebuilds the grid source, tagging each
        /// row with its existing voucher mapping.
        /// </summary>
        private void RefreshSheet()
        {
            // Must run first: it loads the partner and API keys, office and sync type of the
            // selected key into fields that the search uses and that later conversions reuse.
            SetApiCodeSetting();

            string sDateType = "order";
            string sSdate = this.dtpDate.Text1;
            string sEdate = this.dtpDate.Text2;
            string sOrderNo = string.Empty;
            string sOrderStatus = string.Empty;
            string sOrderChannel = string.Empty;
            string sSearchType = string.Empty;
            string sSearchKeyword = string.Empty;

            // Index 0 searches by order date and index 1 by modify date; any other index keeps
            // "order".
            if (this.cmbDateType.SelectedIndex == 0)
            {
                sDateType = "order";
            }
            else if (this.cmbDateType.SelectedIndex == 1)
            {
                sDateType = "modify";
            }

            sOrderNo = this.txtOrderNo.Text;
            // "-1" is the "all" entry, sent to the API as an empty filter. SelectedValue is
            // assumed non-null here because the lists were filled in InitControls.
            if (this.cmbOrderStatus.SelectedValue.ToString() == "-1")
            {
                sOrderStatus = string.Empty;
            }
            else
            {
                sOrderStatus = this.cmbOrderStatus.SelectedValue.ToString();

            }
            if (this.cmbOrderChannel.SelectedValue.ToString() == "-1")
            {
                sOrderChannel = string.Empty;
            }
            else
            {
                sOrderChannel = this.cmbOrderChannel.SelectedValue.ToString();
            }
            // The keyword is only passed when a search type is chosen, so text typed with no type
            // has no effect on the search.
            if (this.cmbSearchType.SelectedValue.ToString() == "-1")
            {
                sSearchType = string.Empty;
            }
            else
            {
                sSearchType = this.cmbSearchType.SelectedValue.ToString();
                sSearchKeyword = this.txtSearchKeyword.Text;
            }
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }
            // The API result becomes the new table; null means the search failed, and the grid is
            // then bound to null.
            m_dtTable = ModGodo5.GodoOrderSearchTotal(m_sPartner_key, m_sApi_key, sDateType, sSdate, sEdate, sOrderNo, sOrderStatus, sOrderChannel, sSearchType, sSearchKeyword, true);
            if (m_dtTable != null)
            {
                if (m_dtTable.Rows.Count > 0)
                {

                    WaitDialog dlgWait = new WaitDialog(this.Owner, "매출/주문 매핑 점검중...");

                    // Each row costs two database queries, one for the sale mapping and one for
                    // the order mapping, so 200 orders mean 400 lookups before the grid shows.
                    for (int i = 0; i < m_dtTable.Rows.Count; i++)
                    {
                        System.Data.DataRow NewRow = m_dtTable.Rows[i];
                        this.CheckSyncMain(NewRow);
                    }
                    // Accepts the mapping columns just written so the rows do not count as edited.
                    m_dtTable.AcceptChanges();


                    // Optional member-group filter. The config list "A;B;" becomes "'A','B'" and
                    // only rows whose memGroupNm is in that list are kept, copied into a clone
                    // sorted by order number descending. Mapping checks run before filtering, so
                    // every fetched row was checked.
                    if (bool.Parse(m_cfgForm.GetValue("고도몰_회원그룹별매출처리", "False")))
                    {
                        String sMemGroups = "";
                        String[] arrMemGroup = m_configDB.GetValue("고도몰_회원그룹매출처리대상", "").Split(';');

                        foreach (String sMemGroup in arrMemGroup)
                        {
                            if (!String.IsNullOrWhiteSpace(sMemGroup))
                                sMemGroups += "'" + sMemGroup + "',";
                        }
                        sMemGroups = sMemGroups.TrimEnd(',');

                        System.Data.DataRow[] rows = m_dtTable.Select(String.Format("memGroupNm IN ({0})", sMemGroups));
                        System.Data.DataTable saleTable = m_dtTable.Clone();
                        foreach (System.Data.DataRow row in rows)
                        {
                            System.Data.DataRow dr = saleTable.NewRow();
                            dr.ItemArray = row.ItemArray;
                            saleTable.Rows.Add(dr);
                        }

                        saleTable.DefaultView.Sort = "orderNo DESC";
                        // The filtered copy replaces m_dtTable, so conversions only see the
                        // filtered rows.
                        m_dtTable = saleTable;
                    }

                    dlgWait.Close();
                }
            }
            this.dataGrid1.ItemsSource = m_dtTable;
        }

        /// <summary>
        /// Fills the sale and order mapping columns of one grid row. Trans, TransValid and the
        /// delivery path skip any row where either midx column is non-empty.
        /// </summary>
        private void CheckSyncMain(System.Data.DataRow _nRow)
        {
            this.CheckSyncSale(_nRow);
            this.CheckSyncOrd(_nRow);
        }

        /// <summary>
        /// Looks up godo5_sale_m by order number and the selected key. Single quotes in the order
        /// number are doubled for the SQL literal. With no key selected the query uses -1 as the
        /// key.
        /// </summary>
        private void CheckSyncSale(System.Data.DataRow _nRow)
        {
            string query = string.Empty;
            System.Data.DataTable dt = null;
            query = "SELECT a.midx";
            query += " FROM godo5_sale_m AS a";
            query += " WHERE";
            query += " a.orderNo = '" + _nRow["orderNo"]?.ToString().Replace("'", "''") + "'";
            if (this.cmbGodo5_Key.SelectedValue == null)
            {
                query += " AND a.g5_kcode = -1";
            }
            else
            {
                query += " AND a.g5_kcode = " + this.cmbGodo5_Key.SelectedValue?.ToString() + "";
            }

            // A null result leaves the row untouched; an empty result marks it unprocessed without
            // clearing sale_midx, and a hit stores the first midx.
            dt = GVar.Db.GetDataTable(query);
            if (dt == null)
                return;

            if (dt.Rows.Count > 0)
            {
                _nRow["sale_midx"] = dt.Rows[0]["midx"].ToString();
                _nRow["sale_trans"] = "처리";
            }
            else
            {
                _nRow["sale_trans"] = "미처리";
            }
        }

        /// <summary>
        /// Same lookup as CheckSyncSale against godo5_ord_m, writing ord_midx and order_trans.
        /// </summary>
        private void CheckSyncOrd(System.Data.DataRow _nRow)
        {
            string query = string.Empty;
            System.Data.DataTable dt = null;
            query = "SELECT a.midx";
            query += " FROM godo5_ord_m AS a";
            query += " WHERE";
            query += " a.orderNo = '" + _nRow["orderNo"]?.ToString().Replace("'", "''") + "'";
            if (this.cmbGodo5_Key.SelectedValue == null)
            {
                query += " AND a.g5_kcode = -1";
            }
            else
            {
                query += " AND a.g5_kcode = " + this.cmbGodo5_Key.SelectedValue?.ToString() + "";
            }
            dt = GVar.Db.GetDataTable(query);
            if (dt == null)
                return;

            if (dt.Rows.Count > 0)
            {
                _nRow["ord_midx"] = dt.Rows[0]["midx"].ToString();
                _nRow["order_trans"] = "처리";
            }
            else
            {
                _nRow["order_trans"] = "미처리";
            }
        }

        /// <summary>
        /// Only the left button acts.
        /// </summary>
        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;

            // For the three listed users, double-click narrows a multi-row selection to the
            // focused row and drops any edited quantities, so the detail window works on one
            // order.
            if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "torsalin")
            {
                if (this.dataGrid1.SelectedItems.Count > 1)
                {
                    this.dataGrid1.UnselectAll();
                    this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
                    m_dtTable_EditQty = null;
                }
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                string sFileDir = string.Empty;

                // With AddonAllalor, double-clicking an add-field cell opens its value only when
                // it parses as an absolute http or https address; other values are ignored. Any
                // other column opens the order detail.
                if (e.HitInfo.Column.FieldName.ToString() == "addfield1" || e.HitInfo.Column.FieldName.ToString() == "addfield2")
                {
                    sFileDir = string.Empty;
                    sFileDir = (this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle) as System.Data.DataRowView).Row[e.HitInfo.Column.FieldName.ToString()].ToString();

                    Uri fileUri;
                    if (sFileDir != "" && Uri.TryCreate(sFileDir, UriKind.Absolute, out fileUri) && (fileUri.Scheme == Uri.UriSchemeHttp || fileUri.Scheme == Uri.UriSchemeHttps))
                    {
                        System.Diagnostics.Process.Start(fileUri.AbsoluteUri);
                    }
                }
                else
                {
                    this.ViewOrdDetail();
                }
            }
            else
            {
                this.ViewOrdDetail();
            }
        }

        /// <summary>
        /// Enter on the grid opens the focused order's detail; the key is not marked handled.
        /// </summary>
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.ViewOrdDetail();
            }
        }

        /// <summary>
        /// Opens the detail window for the focused row, passing the order number and the API keys
        /// loaded by the last search. A negative handle means no row is focused.
        /// </summary>
        private void ViewOrdDetail()
        {
            if (this.dataGrid1.View.FocusedRowHandle < 0)
            {
                System.Windows.MessageBox.Show("상세내역을 볼 주문자료를 먼저 선택하여 주십시오.", "확인");
                return;
            }

            System.Data.DataRow dataRow = (this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle) as System.Data.DataRowView).Row;

            Godo5OrderSaveWindow dlg = new Godo5OrderSaveWindow(this);
            dlg.Owner = this.Owner;
            dlg.m_sOrdNo = dataRow["orderNo"].ToString();

            dlg.m_sPartner_key = m_sPartner_key;
            dlg.m_sApi_key = m_sApi_key;

            dlg.ShowDialog();
        }

        /// <summary>
        /// RemovedItems is empty on the initial selection, so the handler only reacts to a user
        /// change.
        /// </summary>
        private void cmbGodo5_Key_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            if (this.cmbGodo5_Key.SelectedValue == null)
            {
                m_sCcode_Link = string.Empty;
            }
            else
            {
                // Recomputes the linked customer for the new key.
                m_sCcode_Link = Godo5KeyTable.GetGodo5KeyCcode(int.Parse(this.cmbGodo5_Key.SelectedValue.ToString()));
            }

            // Clears the grid because mapping checks and inserts always use the current combo
            // value; rows fetched for the old key would otherwise be converted under the new one.
            // The API keys stay as they are until the next search.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }
            m_dtTable = null;
            this.dataGrid1.ItemsSource = m_dtTable;
        }

        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // Persists the date type so InitControls restores it next time.
            m_cfgForm.SetValue("고도몰5날짜Type", this.cmbDateType.SelectedIndex.ToString());
        }

        /// <summary>
        /// Enter runs a search; if the search left no table, focus returns to the order number box
        /// for another try.
        /// </summary>
        private void txtOrderNo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
                if (m_dtTable == null)
                {
                    this.txtOrderNo.Focus();
                    return;
                }
            }
        }

        /// <summary>
        /// A status change re-runs the search, except on the initial fill.
        /// </summary>
        private void cmbOrderStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void cmbOrderChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Changing the search type only re-searches when a keyword is present, since the type
        /// alone does not filter.
        /// </summary>
        private void cmbSearchType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            if (this.txtSearchKeyword.Text != "")
            {
                this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }
        }

        private void txtSearchKeyword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
                if (m_dtTable == null)
                {
                    this.txtSearchKeyword.Focus();
                    return;
                }
            }

        }

        /// <summary>
        /// Both expander handlers store the new state so InitControls can restore it.
        /// </summary>
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", this.expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", this.expander1.IsExpanded.ToString());
        }

        /// <summary>
        /// Both link buttons require input permission; the sale button converts selected orders to
        /// sale vouchers and the order button to sale-order vouchers.
        /// </summary>
        private void btnSaleLink_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false) == false)
                return;

            this.Trans(true);
        }

        private void btnOrderLink_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false) == false)
                return;

            this.Trans(false);
        }
        /// <summary>
        /// Opens the delivery import for the selected rows after an input permission check.
        /// </summary>
        private void btnDelivery_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false) == false)
                return;

            this.TransDelivery();
        }

        /// <summary>
        /// For the three listed users the option window also needs the API keys, so they are loaded
        /// if no search has run yet. The key combo must have a value, since it is parsed to an int.
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            Godo5OrderOptionWindow dlg = new Godo5OrderOptionWindow(m_cfgForm);
            dlg.m_iGodo5_Key = int.Parse(this.cmbGodo5_Key.SelectedValue.ToString());

            if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "torsalin")
            {
                if (m_sPartner_key == string.Empty || m_sApi_key == string.Empty)
                {
                    SetApiCodeSetting();
                }
                dlg.m_sPartner_key = m_sPartner_key;
                dlg.m_sApi_key = m_sApi_key;
            }

            dlg.Owner = this.Owner;
            Nullable<bool> dlgRes = dlg.ShowDialog();
            if (dlgRes == true)
            {
                this.InitFormConfig();
            }
        }

        /// <summary>
        /// Opens the exclusion product window for the selected key; the key must be set, as it is
        /// parsed to an int.
        /// </summary>
        private void btnExcludProd_Click(object sender, RoutedEventArgs e)
        {
            Godo5ExcludProdWindow dlg = new Godo5ExcludProdWindow();
            dlg.m_iGodo5_Key = int.Parse(this.cmbGodo5_Key.SelectedValue.ToString());
            dlg.Owner = this.Owner;
            Nullable<bool> dlgRes = dlg.ShowDialog();
            if (dlgRes == true)
            {
                this.InitFormConfig();
            }
        }

        private void InitFormConfig()
        {
        }
        #endregion

        #region "메서드"
        /// <summary>
        /// Converts the selected, not yet mapped orders into sale vouchers (_bSaleYn true) or
        /// sale-order vouchers. _EditTable, when given, supplies edited quantities for the three
        /// listed users. Failures gather in m_dtTable_Err and are shown at the end.
        /// </summary>
        public void Trans(bool _bSaleYn = true, System.Data.DataTable _EditTable = null)
        {
            // The error log only covers the current batch.
            m_dtTable_Err.Clear();
            if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "torsalin")
            {
                m_dtTable_ExcludProd.Clear();
                if (_EditTable != null)
                {
                    // A null _EditTable keeps any edit table already stored; it is reset at the
                    // end of the batch.
                    m_dtTable_EditQty = _EditTable;
                }
            }

            // Validation can open a customer search window for each unmapped orderer and stops the
            // whole batch if one is cancelled.
            if (!this.TransValid())
                return;

            string messageTitle;
            if (_bSaleYn == true)
            {
                messageTitle = "정말 선택한 주문자료를 " + "전투몰" + "매출로 처리하시겠습니까?" + "\n\n" + "이미 넘기 자료는 건너뜁니다";
            }
            else
            {
                messageTitle = "정말 선택한 주문자료를 " + "전투몰" + "주문으로 처리하시겠습니까?" + "\n\n" + "이미 넘기 자료는 건너뜁니다";
            }
            if (MsgBox.ShowYesNo(messageTitle, "주문처리") == System.Windows.MessageBoxResult.No)
                return;

            // The dialog returns the voucher date, date type and storehouse; m_bOrdYn switches it
            // to order mode, and m_iOcode comes from the last search.
            ShopMallOrderToSaleDialog dlg = new ShopMallOrderToSaleDialog(false, true, true);
            dlg.Owner = this.Owner;

            if (_bSaleYn == false)
            {
                dlg.m_bOrdYn = true;
            }

            dlg.m_iOcode = m_iOcode;

            System.DateTime destDate;
            int iDestDateType;
            int scode;

            Nullable<bool> dlgRes = dlg.ShowDialog();
            if (dlgRes != true)
                return;

            destDate = dlg.ResultDate;
            iDestDateType = dlg.ResultDateType;
            scode = dlg.ResultStorehouseCode;

            int iCount;
            double dMaxValue;
            int iSuccCount;

            // The progress maximum is the selected count, but only rows that get processed advance
            // it, so the bar may not reach the end.
            dMaxValue = double.Parse(this.dataGrid1.SelectedItems.Count.ToString());
            iSuccCount = 0;
            iCount = 0;

            // Both branches run the same loop. A row is attempted only when neither sale_midx nor
            // ord_midx is set. For example, with 5 selected rows of which 2 are already mapped and
            // 1 fails, the result reads 3 targets and 2 successes.
            if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "torsalin")
            {
                ProgressDialog dlgProgress = new ProgressDialog();
                dlgProgress.Show(this.Owner, "주문자료처리중...", dMaxValue);

                if (this.dataGrid1.SelectedItems.Count > 0)
                {
                    foreach (object row in this.dataGrid1.SelectedItems)
                    {
                        System.Data.DataRow nSGRow = (row as System.Data.DataRowView).Row;
                        if (nSGRow["sale_midx"].ToString() == "" && nSGRow["ord_midx"].ToString() == "")
                        {
                            dlgProgress.Increase();
                            iCount++;
                            if (this.Trans_Main(nSGRow, destDate, iDestDateType, scode, _bSaleYn))
                            {
                                iSuccCount++;
                            }
                        }
                    }
                }
                dlgProgress.Close();
            }
            else
            {
                dMaxValue = double.Parse(this.dataGrid1.SelectedItems.Count.ToString());
                iSuccCount = 0;
                iCount = 0;
                
                ProgressDialog dlgProgress = new ProgressDialog();
                dlgProgress.Show(this.Owner, "주문자료처리중...", dMaxValue);
                if (this.dataGrid1.SelectedItems.Count > 0)
                {
                    foreach (object row in this.dataGrid1.SelectedItems)
                    {
                        System.Data.DataRow nSGRow = (row as System.Data.DataRowView).Row;
                        if (nSGRow["sale_midx"].ToString() == "" && nSGRow["ord_midx"].ToString() == "")
                        {
                            dlgProgress.Increase();

                            iCount++;
                            if (this.Trans_Main(nSGRow, destDate, iDestDateType, scode, _bSaleYn))
                            {
                                iSuccCount++;
                            }
                        }
                    }
                }
                dlgProgress.Close();
            }

            // Any logged error opens the error dialog with the count summary; otherwise a
            // one-second floating message shows it.
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    this.ShowErrDataTable("※ 처리대상 " + iCount.ToString() + "건 중 " + iSuccCount.ToString() + "건 성공");
                }
                else
                {
                    FloatMsg.Show("※ 처리대상 " + iCount.ToString() + "건 중 " + iSuccCount.ToString() + "건 성공", this, false, 1000);
                }
            }
            else
            {
                FloatMsg.Show("※ 처리대상 " + iCount.ToString() + "건 중 " + iSuccCount.ToString() + "건 성공", this, false, 1000);
            }

            // The exclusion messages, one per line, are written to ProdList.txt under the 고도몰5_XML
            // folder of the application directory and opened in Notepad. If writing or launching
            // throws, for example because that folder does not exist, the text is shown in a
            // message box instead.
            if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "torsalin")
            {
                // 제외대상
                if (m_dtTable_ExcludProd != null)
                {
                    string sMsg = string.Empty;
                    for (int i = 0; i < m_dtTable_ExcludProd.Rows.Count; i++)
                    {
                        sMsg += m_dtTable_ExcludProd.Rows[i]["msg"].ToString() + System.Environment.NewLine;
                    }

                    if (sMsg != string.Empty)
                    {
                        try
                        {
                            string sFilePath = AppDomain.CurrentDomain.BaseDirectory + "고도몰5_XML\\ProdList.txt";
                            System.IO.File.WriteAllText(sFilePath, sMsg);
                            if (System.IO.File.Exists(sFilePath))
                            {
                                System.Diagnostics.Process.Start("notepad.exe", sFilePath);
                            }
                        }
                        catch (Exception)
                        {
                            MsgBox.ShowInformation( sMsg, "매출처리 제외상품");
                        }
                    }
                }
                // Edited quantities apply to one batch only.
                m_dtTable_EditQty = null;
            }

            if (this.dataGrid1 != null)
            {
                dataGrid1.Focus();
            }
        }

        /// <summary>
        /// Confirms there is a search result and a selection, and that every selected unmapped row
        /// has a customer. Returns false on the first problem, after showing a message.
        /// </summary>
        private bool TransValid()
        {
            int iCount = 0;

            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("[매출/주문 넘김] 처리할 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            iCount = 0;

            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object row in this.dataGrid1.SelectedItems)
                {
                    System.Data.DataRow nSGRow = (row as System.Data.DataRowView).Row;
                    if (nSGRow["sale_midx"].ToString() == "" && nSGRow["ord_midx"].ToString() == "")
                    {
                        // With a linked customer every order uses it, so the per-orderer mapping
                        // is only needed when no link is set. GetGodo5_Cust_Valid may open a
                        // search window and store the chosen mapping.
                        if (m_sCcode_Link == "")
                        {
                            if (this.GetGodo5_Cust_Valid(nSGRow) == -1)
                            {
                                System.Windows.MessageBox.Show("주문자명: [" + nSGRow["orderName"]?.ToString() + "]에 대한 거래처를 설정하지 않았습니다.", Properties.Resources.Str01055);
                                return false;
                            }
                        }

                        iCount++;
                    }
                }
            }

            // A selection made only of already mapped rows gives a count of 0 and stops here.
            if (iCount == 0)
            {
                System.Windows.MessageBox.Show("매출/주문으로 처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Converts one grid row: resolves the customer, then writes a sale or a sale order.
        /// Returns false with an error row when no customer row could be loaded or the write
        /// failed.
        /// </summary>
        private bool Trans_Main(System.Data.DataRow _nRow, System.DateTime _destDate, int _iDateType, int _scode, bool _bSaleYn)
        {
            System.Data.DataRow nRow_Cust = null;

            // With AddonAllalor, only key value 2 first tries a customer whose user_define1 equals
            // the member id; that row carries synctype 1, which switches detail pricing. If it
            // finds none, or for other keys, the linked or mapped customer is used. With no key
            // selected, nRow_Cust stays null and the row fails.
            if (GVar.ConfigDB.AddonAllalor)
            {
                bool bAllalorSet = false;
                if (this.cmbGodo5_Key.SelectedValue != null)
                {
                    if (int.Parse(this.cmbGodo5_Key.SelectedValue.ToString()) == 2)
                    {
                        bAllalorSet = true;
                    }

                    if (bAllalorSet)
                    {
                        nRow_Cust = this.GetGodo5_Cust_Allalor(_nRow);
                        if (nRow_Cust == null)
                        {
                            bAllalorSet = false;
                        }
                        else
                        {
                            bAllalorSet = true;
                        }
                    }

                    if (!bAllalorSet)
                    {
                        if (m_sCcode_Link == "")
                        {
                            nRow_Cust = this.GetGodo5_Cust(_nRow);
                        }
                        else
                        {
                            nRow_Cust = this.GetGodo5_LinkCust();
                        }
                    }
                }
            }
            else
            {
                // Without AddonAllalor the linked customer wins; otherwise the orderer mapping is
                // looked up, which can open a search window for unmapped orderers.
                if (m_sCcode_Link == "")
                {
                    nRow_Cust = this.GetGodo5_Cust(_nRow);
                }
                else
                {
                    nRow_Cust = this.GetGodo5_LinkCust();
                }
            }

            if (nRow_Cust == null)
            {
                this.SetErrDataTable(_nRow, "주문자: [" + _nRow["orderName"].ToString() + "]에 대한 거래처정보를 가져오지 못했습니다.");
                return false;
            }

            // The cursor is reset on both the failure and success paths of each branch.
            if (_bSaleYn)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                if (!TransSaleMain(_nRow, _destDate, _iDateType, _scode, nRow_Cust))
                {
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    return false;
                }

                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            else
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                if (!TransOrdMain(_nRow, _destDate, _iDateType, nRow_Cust))
                {
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    return false;
                }

                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }

            return true;
        }

        /// <summary>
        /// Writes one order as a sale voucher: master, one detail per mapped line, mileage and
        /// delivery lines, an optional receipt, then the godo5_sale_m mapping. Any failed detail
        /// rolls back the voucher through SaleDelRollBack.
        /// </summary>
        private bool TransSaleMain(System.Data.DataRow _nRow, System.DateTime _destDate, int _IDateType, int _sCode, System.Data.DataRow _nRow_Cust)
        {
            int iCount = 0;

            System.Data.DataTable dtReturn = null;
            System.DateTime destDate;

            int iSale_midx = -1;

            // Both branches give the same date, so the date type does not change the voucher date
            // here.
            if (_IDateType == 0)
            {
                destDate = _destDate;
            }
            else
            {
                destDate = _destDate;
            }

            // 고도몰 주문 상세정보 구하기
            if (this.GetGodo5TableValid(_nRow, _nRow_Cust, out dtReturn) == false)
                return false;

            // The receipt template is loaded up front; SaveRecv returns without a receipt when it
            // is null.
            this.LoadDataReceipt();

            System.Data.DataRow nRow = null;

            SaleMstTable dbSaleMst = new SaleMstTable(GVar.Db, BizMode.SALE);

            System.Data.DataTable dtSaleMstTable = GVar.Db.GetEmptyDataTable(dbSaleMst.TableName);
            // The master row must exist in a table of the master's layout before
            // ExportToSaleMaster fills and inserts it.
            nRow = dbSaleMst.GetNewRow(dtSaleMstTable);
            // 매출 Master 저장
            iSale_midx = this.ExportToSaleMaster(dbSaleMst, nRow, _nRow, destDate, _nRow_Cust["code"].ToString());
            // With no master written there is nothing to roll back, so the function just logs and
            // returns.
            if (iSale_midx == -1)
            {
                this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 매출처리시 오류발생!");
                return false;
            }

            TableBase dbSaleDet = null;
            System.Data.DataTable dtSaleDetTable = null;

            dbSaleDet = new SaleDetTable(GVar.Db, BizMode.SALE);
            dtSaleDetTable = GVar.Db.GetEmptyDataTable(dbSaleDet.TableName);

            // Only lines that GetGodo5TableValid gave a product code become details. iCount is the
            // seq and keeps counting through the extra lines, so two products, mileage and one
            // delivery line get seq 1 to 4.
            for (int i = 0; i < dtReturn.Rows.Count; i++)
            {
                System.Data.DataRow nSRow = dtReturn.Rows[i];

                if (nSRow["detail_pcode"].ToString() != "")
                {
                    iCount += 1;
                    System.Data.DataRow dtRowSaleDet = dbSaleDet.GetNewRow(dtSaleDetTable);

                    // For the three listed users, an edited quantity is matched on goods number,
                    // goods code, option number, goods name and option name, with quotes doubled
                    // for the DataTable filter. Only the first match is used, and only its
                    // detail_goodsCnt_edit is copied into the line.
                    if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "torsalin")
                    {
                        if (m_dtTable_EditQty != null)
                        {
                            System.Data.DataRow[] nRowEditArr;
                            nRowEditArr = m_dtTable_EditQty.Select("detail_goodsNo='" + nSRow["detail_goodsNo"].ToString().Replace("'", "''") + "' AND detail_goodsCd='" + nSRow["detail_goodsCd"].ToString().Replace("'", "''") + "' AND detail_optionSno='" + nSRow["detail_optionSno"].ToString().Replace("'", "''") + "' AND detail_goodsNm='" + nSRow["detail_goodsNm"].ToString().Replace("'", "''") + "' AND detail_optionNm='" + nSRow["detail_optionNm"].ToString().Replace("'", "''") + "'");
                            if (nRowEditArr.Length != 0)
                            {
                                nSRow["detail_goodsCnt_edit"] = GMod.ConvertToDouble(nRowEditArr[0]["detail_goodsCnt_edit"]);
                                nSRow.AcceptChanges();
                            }
                        }
                    }

                    // A failed line removes what this voucher has written so far, so no partial
                    // sale stays behind.
                    if (!this.ExportToSaleDetail(iCount, nSRow, dtRowSaleDet, nRow, dbSaleDet, _sCode, _nRow_Cust, destDate))
                    {
                        this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 매출처리시 오류발생!");
                        this.SaleDelRollBack(_nRow, iSale_midx);
                        return false;
                    }
                }
            }

            // Mileage and delivery lines depend on the link: with no linked customer the mileage
            // and delivery lines are written; with a linked one only the AddonAllalor delivery
            // lines are, and nothing otherwise.
            if (m_sCcode_Link == "")
            {
                // 사용마일리지
                if (GMod.ConvertToDouble(dtReturn.Rows[0]["useMileage"].ToString()) > 0)
                {
                    iCount += 1;
                    System.Data.DataRow dtRowSaleDet = dbSaleDet.GetNewRow(dtSaleDetTable);

                    // The mileage line carries the negative amount, so 3000 used mileage becomes a
                    // line of -3000 that lowers the voucher total.
                    if (!this.ExportToSaleDetail_Etc(iCount, dtReturn.Rows[0], dtRowSaleDet, nRow, dbSaleDet, _sCode, "사용마일리지", GMod.ConvertToDouble(dtReturn.Rows[0]["useMileage"].ToString()) * -1, _nRow_Cust))
                    {
                        this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 매출처리시 오류발생!");
                        this.SaleDelRollBack(_nRow, iSale_midx);
                        return false;
                    }
                }

                if (GVar.ConfigDB.AddonAllalor)
                {
                    // 배송비
                    if (bool.Parse(m_cfgForm.GetValue("chkDivisionDelivery", "False")))
                    {
                        if (GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryPolicyCharge"].ToString()) > 0)
                        {
                            iCount += 1;
                            System.Data.DataRow dtRowSaleDet = dbSaleDet.GetNewRow(dtSaleDetTable);

                            if (!this.ExportToSaleDetail_Etc_Allalor(iCount, dtReturn.Rows[0], dtRowSaleDet, nRow, dbSaleDet, _sCode, "배송비", GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryPolicyCharge"].ToString()), _nRow_Cust, destDate))
                            {
                                this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 매출처리시 오류발생!");
                                this.SaleDelRollBack(_nRow, iSale_midx);
                                return false;
                            }
                        }

                        if (GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryAreaCharge"].ToString()) > 0)
                        {
                            iCount += 1;
                            System.Data.DataRow dtRowSaleDet = dbSaleDet.GetNewRow(dtSaleDetTable);

                            if (!this.ExportToSaleDetail_Etc_Allalor(iCount, dtReturn.Rows[0], dtRowSaleDet, nRow, dbSaleDet, _sCode, "지역별배송비", GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryAreaCharge"].ToString()), _nRow_Cust, destDate))
                            {
                                this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 매출처리시 오류발생!");
                                this.SaleDelRollBack(_nRow, iSale_midx);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        if (GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryCharge"].ToString()) > 0)
                        {
                            iCount += 1;
                            System.Data.DataRow dtRowSaleDet = dbSaleDet.GetNewRow(dtSaleDetTable);

                            if (!this.ExportToSaleDetail_Etc_Allalor(iCount, dtReturn.Rows[0], dtRowSaleDet, nRow, dbSaleDet, _sCode, "배송비", GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryCharge"].ToString()), _nRow_Cust, destDate))
                            {
                                this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 매출처리시 오류발생!");
                                this.SaleDelRollBack(_nRow, iSale_midx);
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    // 배송비
                    if (bool.Parse(m_cfgForm.GetValue("chkDivisionDelivery", "False")))
                    {
                        if (GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryPolicyCharge"].ToString()) > 0)
                        {
                            iCount += 1;
                            System.Data.DataRow dtRowSaleDet = dbSaleDet.GetNewRow(dtSaleDetTable);

                            if (!this.ExportToSaleDetail_Etc(iCount, dtReturn.Rows[0], dtRowSaleDet, nRow, dbSaleDet, _sCode, "배송비", GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryPolicyCharge"].ToString()), _nRow_Cust))
                            {
                                this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 매출처리시 오류발생!");
                                this.SaleDelRollBack(_nRow, iSale_midx);
                                return false;
                            }
                        }

                        if (GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryAreaCharge"].ToString()) > 0)
                        {
                            iCount += 1;
                            System.Data.DataRow dtRowSaleDet = dbSaleDet.GetNewRow(dtSaleDetTable);

                            if (!this.ExportToSaleDetail_Etc(iCount, dtReturn.Rows[0], dtRowSaleDet, nRow, dbSaleDet, _sCode, "지역별배송비", GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryAreaCharge"].ToString()), _nRow_Cust))
                            {
                                this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 매출처리시 오류발생!");
                                this.SaleDelRollBack(_nRow, iSale_midx);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        if (GMod.ConvertToDouble(dtReturn.Rows[0]["totalDeliveryCharge"].ToString()) > 0)
                        {
                            iCount += 1;
                            System.Data.DataRow dtRowSaleDet = dbSaleDet.GetNewRow(dtSaleDetTable);

                            if (!this.ExportToSaleDetail_Etc(iCount, dtReturn.Rows[0], dtRowSaleDet, nRow, dbSaleDet, _sCode, "배송비", GMod.ConvertToDouble(dtReturn.Rows[0]["totalDeliveryCharge"].ToString()), _nRow_Cust))
                            {
                                this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 매출처리시 오류발생!");
                                this.SaleDelRollBack(_nRow, iSale_midx);
                                return false;
                            }
                        }
                    }
                }
            }
            else
            {
                if (GVar.ConfigDB.AddonAllalor)
                {
                    // 배송비
                    if (bool.Parse(m_cfgForm.GetValue("chkDivisionDelivery", "False")))
                    {
                        if (GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryPolicyCharge"].ToString()) > 0)
                        {
                            iCount += 1;
                            System.Data.DataRow dtRowSaleDet = dbSaleDet.GetNewRow(dtSaleDetTable);

                            if (!this.ExportToSaleDetail_Etc_Allalor(iCount, dtReturn.Rows[0], dtRowSaleDet, nRow, dbSaleDet, _sCode, "배송비", GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryPolicyCharge"].ToString()), _nRow_Cust, destDate))
                            {
                                this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 매출처리시 오류발생!");
                                this.SaleDelRollBack(_nRow, iSale_midx);
                                return false;
                            }
                        }

                        if (GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryAreaCharge"].ToString()) > 0)
                        {
                            iCount += 1;
                            System.Data.DataRow dtRowSaleDet = dbSaleDet.GetNewRow(dtSaleDetTable);

                            if (!this.ExportToSaleDetail_Etc_Allalor(iCount, dtReturn.Rows[0], dtRowSaleDet, nRow, dbSaleDet, _sCode, "지역별배송비", GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryAreaCharge"].ToString()), _nRow_Cust, destDate))
                            {
                                this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 매출처리시 오류발생!");
                                this.SaleDelRollBack(_nRow, iSale_midx);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        if (GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryCharge"].ToString()) > 0)
                        {
                            iCount += 1;
                            System.Data.DataRow dtRowSaleDet = dbSaleDet.GetNewRow(dtSaleDetTable);

                            if (!this.ExportToSaleDetail_Etc_Allalor(iCount, dtReturn.Rows[0], dtRowSaleDet, nRow, dbSaleDet, _sCode, "배송비", GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryCharge"].ToString()), _nRow_Cust, destDate))
                            {
                                this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 매출처리시 오류발생!");
                                this.SaleDelRollBack(_nRow, iSale_midx);
                                return false;
                            }
                        }
                    }
                }
            }

            // For the three listed users or with chkWaitPayAllow, unpaid orders can be converted,
            // so the receipt is only written when the first line's status is not o1. Otherwise
            // every sale gets a receipt. Receipts come after all detail lines, so the rollback
            // path never has a receipt to remove.
            if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "torsalin" || bool.Parse(m_cfgForm.GetValue("chkWaitPayAllow", "False")))
            {
                // 입금대기 건은 수금 제외
                if (dtReturn.Rows[0]["orderStatus"] != null)
                {
                    if (dtReturn.Rows[0]["detail_orderStatusCode"].ToString() != "o1")
                    {
                        this.SaveRecv(iSale_midx, _nRow, destDate, _nRow_Cust, GVar.LoginUser.UserCode);
                    }
                }
            }
            else
            {
                // 수금 입력
                this.SaveRecv(iSale_midx, _nRow, destDate, _nRow_Cust, GVar.LoginUser.UserCode);
            }

            // 고도몰 매출 매핑 연결
            this.InsertGodoSale(nRow, _nRow);

            // The mapping insert result is not checked, so a sale counts as converted even if its
            // mapping row failed.
            return true;
        }

        /// <summary>
        /// Fills and inserts a sale master and returns its midx, which InsertRow is expected to set
        /// on the row; returns -1 on a validation or insert failure. Validation messages go into
        /// the error log, while insert failures do not.
        /// </summary>
        private int ExportToSaleMaster(TableBase _dbMst, System.Data.DataRow _dtRowMst, System.Data.DataRow _nRow_Sale, System.DateTime _destDate, string _sCCode)
        {
            _dtRowMst["dealdate"] = _destDate;
            _dtRowMst["ccode"] = _sCCode;
            _dtRowMst["ocode"] = m_iOcode;
            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowMst["remarks"] = "고도몰5 주문자료";
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            if (_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst) == false)
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow_Sale, "주문자 : [" + _nRow_Sale["orderName"].ToString() + "] 매출등록시 유효성점검실패[" + _dbMst.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow_Sale, "주문자 : [" + _nRow_Sale["orderName"].ToString() + "] 매출등록시 유효성점검실패");
                }
                return -1;
            }

            if (_dbMst.InsertRow(_dtRowMst, true) == false)
            {
                return -1;
            }

            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// Builds and inserts one sale detail from a shop order line. The price, discount and total
        /// come from one of three modes, then quantity is split into boxes and pieces and the total
        /// into supply amount and VAT. Returns false after logging when validation fails, and false
        /// without a log when the insert fails.
        /// </summary>
        private bool ExportToSaleDetail(int _saleSeq, System.Data.DataRow _nRow, System.Data.DataRow _dtRowSaleDet, System.Data.DataRow _dtRowSaleMst, TableBase _dbSaleDet, int _scode, System.Data.DataRow _nRow_Cust, System.DateTime _destDate)
        {
            double dSaleQty;
            // For the three listed users with an edit table, detail_goodsCnt_edit is read for
            // every line, matched or not.
            if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "torsalin")
            {
                if (m_dtTable_EditQty != null)
                {
                    dSaleQty = double.Parse(_nRow["detail_goodsCnt_edit"].ToString());
                }
                else
                {
                    dSaleQty = double.Parse(_nRow["detail_goodsCnt"].ToString());
                }
            }
            else
            {
                dSaleQty = double.Parse(_nRow["detail_goodsCnt"].ToString());
            }

            double dSalePrice;
            double dTotalAmt;
            double dSaleDc;
            double dBoxQty = 0;
            double dBowlQty = 0;
            double dPackQty = 0;

            int iPackQty = 0;
            int iBowlpackQty = 0;
            string sPackQtyDc = string.Empty;

            bool bAllalorSet = false;
            // A customer row with synctype 1 comes only from GetGodo5_Cust_Allalor, so the
            // member-based mode runs only for customers found by member id under AddonAllalor.
            if (GVar.ConfigDB.AddonAllalor && int.Parse(_nRow_Cust["synctype"].ToString()) == 1)
            {
                bAllalorSet = true;
            }

            // Member mode: price is goods plus option price, and the discount is the sum of ten
            // shop discount fields, including the divided mileage, order coupon and deposit
            // shares. dc_bigo names which of these applied, for example "마일리지, 예치금" when mileage
            // and deposit were used.
            if (bAllalorSet)
            {
                dSalePrice = double.Parse(_nRow["detail_goodsPrice"].ToString()) + double.Parse(_nRow["detail_optionPrice"].ToString());
                dSaleDc = double.Parse(_nRow["detail_goodsDcPrice"].ToString()) + double.Parse(_nRow["detail_memberDcPrice"].ToString()) + double.Parse(_nRow["detail_memberOverlapDcPrice"].ToString()) +
                     double.Parse(_nRow["detail_couponGoodsDcPrice"].ToString()) + double.Parse(_nRow["detail_enuri"].ToString()) + double.Parse(_nRow["detail_divisionUseMileage"].ToString()) +
                     double.Parse(_nRow["detail_divisionCouponOrderDcPrice"].ToString()) + double.Parse(_nRow["detail_divisionUseDeposit"].ToString()) +
                     double.Parse(_nRow["detail_divisionGoodsDeliveryUseMileage"].ToString()) + double.Parse(_nRow["detail_divisionGoodsDeliveryUseDeposit"].ToString());

                if (double.Parse(_nRow["detail_divisionUseMileage"].ToString()) != 0 || double.Parse(_nRow["detail_divisionGoodsDeliveryUseMileage"].ToString()) != 0)
                {
                    if (sPackQtyDc == "")
                    {
                        sPackQtyDc = "마일리지";
                    }
                    else
                    {
                        sPackQtyDc += ", 마일리지";
                    }
                }

                if (double.Parse(_nRow["detail_divisionCouponOrderDcPrice"].ToString()) != 0)
                {
                    if (sPackQtyDc == "")
                    {
                        sPackQtyDc = "주문쿠폰";
                    }
                    else
                    {
                        sPackQtyDc += ", 주문쿠폰";
                    }
                }

                if (double.Parse(_nRow["detail_divisionUseDeposit"].ToString()) != 0 || double.Parse(_nRow["detail_divisionGoodsDeliveryUseDeposit"].ToString()) != 0)
                {
                    if (sPackQtyDc == "")
                    {
                        sPackQtyDc = "예치금";
                    }
                    else
                    {
                        sPackQtyDc += ", 예치금";
                    }
                }

                // For example, qty 2, goods price 10000, option price 1000 and discounts 1500 give
                // 2 × 11000 − 1500 = 20500.
                dTotalAmt = (dSaleQty * dSalePrice) - dSaleDc;
            }
            else if (m_iSyncType == 0)
            {
                dSalePrice = double.Parse(_nRow["detail_goodsPrice"].ToString()) + double.Parse(_nRow["detail_optionPrice"].ToString());
                dSaleDc = double.Parse(_nRow["detail_goodsDcPrice"].ToString()) + double.Parse(_nRow["detail_memberDcPrice"].ToString()) + double.Parse(_nRow["detail_memberOverlapDcPrice"].ToString()) +
                     double.Parse(_nRow["detail_couponGoodsDcPrice"].ToString()) + double.Parse(_nRow["detail_enuri"].ToString());
                dTotalAmt = (dSaleQty * dSalePrice) - dSaleDc;
            }
            else
            {
                // Any other sync type ignores the shop price: the customer's price comes from
                // FnPrice.GetCustPrice with the product's price table, the customer's office,
                // price number and the voucher date, and no discount.
                double[] sAllPrice = ProductTable.GetAllPrices(GVar.Db, int.Parse(_nRow["detail_pcode"].ToString()), int.Parse(_nRow_Cust["ocode"].ToString()));

                dSalePrice = FnPrice.GetCustPrice(GVar.Db, int.Parse(_nRow["detail_pcode"].ToString()), int.Parse(_nRow_Cust["code"].ToString()), BizMode.SALE, int.Parse(_nRow_Cust["ocode"].ToString()), _destDate, int.Parse(_nRow_Cust["price_no"].ToString()), sAllPrice[0], sAllPrice[1], sAllPrice[2], false, false, false);
                dSaleDc = 0;
                dTotalAmt = (dSaleQty * dSalePrice) - dSaleDc;
            }

            // Pack sizes come from the mapped product; GMod.CalculateQtyToBox splits the quantity
            // into box, optional bowl and piece counts, using the bowl split only when
            // GVar.IsBowlUse is on.
            iPackQty = int.Parse(_nRow["packqty"].ToString());
            iBowlpackQty = int.Parse(_nRow["bowlpackqty"].ToString());

            if (GVar.IsBowlUse)
            {
                GMod.CalculateQtyToBox(dSaleQty, iPackQty, iBowlpackQty, out dBoxQty, out dBowlQty, out dPackQty);
            }
            else
            {
                GMod.CalculateQtyToBox(dSaleQty, iPackQty, out dBoxQty, out dPackQty);
            }

            double dSaleAmt;
            double dSaleVat;
            double dTotalSaleAmt;

            // The tax type is the product's tax_yn stored by GetGodo5TableValid, and the
            // customer's vattype chooses how GetPriceAmtVatByTotal splits the total into supply
            // amount and VAT.
            TaxType tax_type = (TaxType)System.Convert.ToSByte(_nRow["detail_tax_type"]);
            TaxCalculateType tax_calc_type = (TaxCalculateType)System.Convert.ToInt32(_nRow_Cust["vattype"]);
            FnPrice.GetPriceAmtVatByTotal(dTotalAmt, dSaleQty, tax_type, tax_calc_type, out dTotalSaleAmt, out dSaleAmt, out dSaleVat);

            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = _saleSeq;
            _dtRowSaleDet["pcode"] = _nRow["detail_pcode"];
            _dtRowSaleDet["pname"] = _nRow["detail_pname"];
            _dtRowSaleDet["pnorm"] = _nRow["detail_pnorm"];
            _dtRowSaleDet["qty"] = dSaleQty;
            _dtRowSaleDet["price"] = dSalePrice;
            _dtRowSaleDet["sup_amt"] = dSaleAmt;
            _dtRowSaleDet["vat"] = dSaleVat;
            _dtRowSaleDet["dc"] = dSaleDc;
            // tot_amt stores the total after discount, while price stays the undiscounted unit
            // price.
            _dtRowSaleDet["tot_amt"] = dTotalAmt;
            _dtRowSaleDet["tax_type"] = _nRow["detail_tax_type"];

            _dtRowSaleDet["box_qty"] = dBoxQty;
            _dtRowSaleDet["bowl_qty"] = dBowlQty;
            _dtRowSaleDet["pce_qty"] = dPackQty;
            _dtRowSaleDet["remarks"] = "고도몰5에서 넘어온 자료 [" + _nRow["orderNo"].ToString() + "]";
            _dtRowSaleDet["scode"] = _scode;
            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["shop_type"] = ShopType.GODO5;

            if (GVar.ConfigDB.AddonAllalor)
            {
                _dtRowSaleDet["godo5_orderno_mast"] = _nRow["orderNo"].ToString();
                _dtRowSaleDet["godo5_orderno_det"] = _nRow["detail_sno"].ToString();
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                _dtRowSaleDet["dc_bigo"] = sPackQtyDc;
            }

            // With AddonSaleDelivery the consignee, memo and tracking number go on every detail
            // line. freight_term maps 선불 to 1, 착불 to 2 and anything else to 0.
            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                _dtRowSaleDet["consignee_name"] = _nRow["receiverName"].ToString();
                _dtRowSaleDet["consignee_zipcode"] = _nRow["receiverZonecode"].ToString();
                _dtRowSaleDet["consignee_addr_m"] = _nRow["receiverAddress"].ToString();
                _dtRowSaleDet["consignee_addr_d"] = _nRow["receiverAddressSub"].ToString();
                _dtRowSaleDet["consignee_telno"] = _nRow["receiverPhone"].ToString();
                _dtRowSaleDet["consignee_hpno"] = _nRow["receiverCellPhone"].ToString();
                _dtRowSaleDet["transport_msg"] = GMod.KorPad(_nRow["orderMemo"].ToString(), 100, false).Trim();

                _dtRowSaleDet["tracking_number"] = _nRow["detail_invoiceNo"].ToString();

                int iDeliveryCollectType = 0;
                if (_nRow["deliveryCollectFl"].ToString() == "선불")
                {
                    iDeliveryCollectType = 1;
                }
                else if (_nRow["deliveryCollectFl"].ToString() == "착불")
                {
                    iDeliveryCollectType = 2;
                }
                else
                {
                    iDeliveryCollectType = 0;
                }

                _dtRowSaleDet["freight_term"] = iDeliveryCollectType;
            }

            _dtRowSaleDet["charge_code"] = _nRow_Cust["charge_code"];
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            if (_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet) == false)
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 매출등록시 유효성점검실패[" + _dbSaleDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 매출등록시 유효성점검실패");
                }
                return false;
            }

            if (_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes one extra charge line (quantity 1, boxes 0) under AddonAllalor. A "배송비" line uses
        /// the delivery product from config; other names use product code 1 with a price chosen by
        /// sync type.
        /// </summary>
        private bool ExportToSaleDetail_Etc_Allalor(int _saleSeq, System.Data.DataRow _nRow, System.Data.DataRow _dtRowSaleDet, System.Data.DataRow _dtRowSaleMst, TableBase _dbSaleDet, int _scode, string _sName, double _dPrice, System.Data.DataRow _nRow_Cust, System.DateTime _destDate)
        {
            int iPcode = 1;
            string sPname = string.Empty;
            string sQuery = string.Empty;
            System.Data.DataTable dt;

            int iTax_type = 0;

            double dSaleAmt = 0;
            double dSaleVat = 0;
            double dTotalAmt = 0;

            double dSalePrice = 0;
            double dTotalSaleAmt = 0;
            double dSaleDc = 0;

            double dSaleQty = 1;

            if (_sName == "배송비")
            {
                iPcode = 1;

                // The delivery product code comes from config key 무토배송비코드, default 889. Only
                // exactly one matching product is used, with its own tax type and a VAT split.
                sQuery = "SELECT a.code, a.name, a.tax_yn FROM product_m AS a WHERE a.code = " + GVar.ConfigDB.GetValue("무토배송비코드", "889");
                dt = GVar.Db.GetDataTable(sQuery);
                if (dt != null)
                {
                    if (dt.Rows.Count == 1)
                    {
                        iPcode = int.Parse(dt.Rows[0]["code"].ToString());
                        sPname = dt.Rows[0]["name"].ToString();
                        iTax_type = int.Parse(dt.Rows[0]["tax_yn"].ToString());

                        dSalePrice = _dPrice;
                        dSaleDc = 0;
                        dTotalAmt = (dSaleQty * dSalePrice) - dSaleDc;

                        TaxType tax_type = (TaxType)iTax_type;
                        TaxCalculateType tax_calc_type = (TaxCalculateType)System.Convert.ToInt32(_nRow_Cust["vattype"]);
                        FnPrice.GetPriceAmtVatByTotal(dTotalAmt, dSaleQty, tax_type, tax_calc_type, out dTotalSaleAmt, out dSaleAmt, out dSaleVat);
                    }
                }

                // If no product was found, iPcode is still 1, so the line falls back to the given
                // name with the whole amount as supply and no VAT. A delivery product whose code
                // is itself 1 takes this path too.
                if (iPcode == 1)
                {
                    sPname = _sName;
                    dSalePrice = _dPrice;
                    dSaleDc = 0;
                    dTotalAmt = (dSaleQty * dSalePrice) - dSaleDc;

                    dSaleAmt = dTotalAmt;
                    dSaleVat = 0;
                    iTax_type = 0;
                }
            }

            else
            {
                iPcode = 1;
                sPname = _sName;
                // Sync type 0 records the passed amount untaxed.
                if (m_iSyncType == 0)
                {
                    dSalePrice = _dPrice;
                    dSaleDc = 0;
                    dTotalAmt = (dSaleQty * dSalePrice) - dSaleDc;

                    dSaleAmt = dTotalAmt;
                    dSaleVat = 0;
                    iTax_type = 0;
                }
                else
                {
                    // Otherwise the price comes from the customer price list of the detail_pcode
                    // on the row passed in, which callers pass as the order's first detail row;
                    // the passed amount is not used in this branch, and the line is taxed as
                    // normal.
                    double[] sAllPrice = ProductTable.GetAllPrices(GVar.Db, int.Parse(_nRow["detail_pcode"].ToString()), int.Parse(_nRow_Cust["ocode"].ToString()));

                    dSalePrice = FnPrice.GetCustPrice(GVar.Db, int.Parse(_nRow["detail_pcode"].ToString()), int.Parse(_nRow_Cust["code"].ToString()), BizMode.SALE, int.Parse(_nRow_Cust["ocode"].ToString()), _destDate, int.Parse(_nRow_Cust["price_no"].ToString()), sAllPrice[0], sAllPrice[1], sAllPrice[2], false, false, false);
                    dSaleDc = 0;
                    dTotalAmt = (dSaleQty * dSalePrice) - dSaleDc;

                    TaxType tax_type = TaxType.NORMAL_TAX;
                    TaxCalculateType tax_calc_type = (TaxCalculateType)System.Convert.ToInt32(_nRow_Cust["vattype"]);
                    FnPrice.GetPriceAmtVatByTotal(dTotalAmt, dSaleQty, tax_type, tax_calc_type, out dTotalSaleAmt, out dSaleAmt, out dSaleVat);
                    iTax_type = 1;
                }
            }

            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = _saleSeq;
            _dtRowSaleDet["pcode"] = iPcode;
            _dtRowSaleDet["pname"] = sPname;
            _dtRowSaleDet["pnorm"] = string.Empty;
            _dtRowSaleDet["qty"] = dSaleQty;
            _dtRowSaleDet["price"] = dSalePrice;
            _dtRowSaleDet["sup_amt"] = dSaleAmt;
            _dtRowSaleDet["vat"] = dSaleVat;
            _dtRowSaleDet["dc"] = 0;
            _dtRowSaleDet["tot_amt"] = dTotalAmt;
            _dtRowSaleDet["tax_type"] = iTax_type;

            _dtRowSaleDet["box_qty"] = 0;
            _dtRowSaleDet["bowl_qty"] = 0;
            _dtRowSaleDet["pce_qty"] = dSaleQty;
            _dtRowSaleDet["remarks"] = "고도몰5에서 넘어온 자료 [" + _nRow["orderNo"].ToString() + "]";
            _dtRowSaleDet["scode"] = _scode;
            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["shop_type"] = ShopType.GODO5;

            // Only the order number is stored here; unlike product lines, extra lines carry no
            // detail serial.
            if (GVar.ConfigDB.AddonAllalor)
            {
                _dtRowSaleDet["godo5_orderno_mast"] = _nRow["orderNo"].ToString();
            }

            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                _dtRowSaleDet["consignee_name"] = _nRow["receiverName"].ToString();
                _dtRowSaleDet["consignee_zipcode"] = _nRow["receiverZonecode"].ToString();
                _dtRowSaleDet["consignee_addr_m"] = _nRow["receiverAddress"].ToString();
                _dtRowSaleDet["consignee_addr_d"] = _nRow["receiverAddressSub"].ToString();
                _dtRowSaleDet["consignee_telno"] = _nRow["receiverPhone"].ToString();
                _dtRowSaleDet["consignee_hpno"] = _nRow["receiverCellPhone"].ToString();
                _dtRowSaleDet["transport_msg"] = GMod.KorPad(_nRow["orderMemo"].ToString(), 100, false).Trim();

                _dtRowSaleDet["tracking_number"] = _nRow["detail_invoiceNo"].ToString();

                int iDeliveryCollectType = 0;
                if (_nRow["deliveryCollectFl"].ToString() == "선불")
                {
                    iDeliveryCollectType = 1;
                }
                else if (_nRow["deliveryCollectFl"].ToString() == "착불")
                {
                    iDeliveryCollectType = 2;
                }
                else
                {
                    iDeliveryCollectType = 0;
                }

                _dtRowSaleDet["freight_term"] = iDeliveryCollectType;
            }

            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            if (_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet) == false)
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 매출등록시 유효성점검실패[" + _dbSaleDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 매출등록시 유효성점검실패");
                }
                return false;
            }

            if (_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes one extra line (quantity 1, product code 1, taxed as normal) for mileage or
        /// delivery. The customer's vattype splits the amount into supply and VAT, so a negative
        /// mileage amount gives negative supply and VAT.
        /// </summary>
        private bool ExportToSaleDetail_Etc(int _saleSeq, System.Data.DataRow _nRow, System.Data.DataRow _dtRowSaleDet, System.Data.DataRow _dtRowSaleMst, TableBase _dbSaleDet, int _scode, string _sName, double _dPrice, System.Data.DataRow _nRow_Cust)
        {
            double dSalePrice = 0;
            double dTotalAmt = 0;
            double dSaleDc = 0;
            double dSaleQty = 0;

            double dSaleAmt = 0;
            double dSaleVat = 0;
            double dTotalSaleAmt = 0;

            dSaleQty = 1;
            dSalePrice = _dPrice;
            dSaleDc = 0;
            dTotalAmt = (dSaleQty * dSalePrice) - dSaleDc;

            TaxType tax_type = TaxType.NORMAL_TAX;
            TaxCalculateType tax_calc_type = (TaxCalculateType)System.Convert.ToInt32(_nRow_Cust["vattype"]);
            FnPrice.GetPriceAmtVatByTotal(dTotalAmt, dSaleQty, tax_type, tax_calc_type, out dTotalSaleAmt, out dSaleAmt, out dSaleVat);

            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = _saleSeq;
            _dtRowSaleDet["pcode"] = 1;
            _dtRowSaleDet["pname"] = _sName;
            _dtRowSaleDet["pnorm"] = string.Empty;
            _dtRowSaleDet["qty"] = dSaleQty;
            _dtRowSaleDet["price"] = dSalePrice;
            _dtRowSaleDet["sup_amt"] = dSaleAmt;
            _dtRowSaleDet["vat"] = dSaleVat;
            _dtRowSaleDet["dc"] = 0;
            _dtRowSaleDet["tot_amt"] = dTotalAmt;
            _dtRowSaleDet["tax_type"] = 1;

            _dtRowSaleDet["box_qty"] = 0;
            _dtRowSaleDet["bowl_qty"] = 0;
            _dtRowSaleDet["pce_qty"] = dSaleQty;
            _dtRowSaleDet["remarks"] = "고도몰5에서 넘어온 자료 [" + _nRow["orderNo"].ToString() + "]";
            _dtRowSaleDet["scode"] = _scode;
            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["shop_type"] = ShopType.GODO5;

            if (GVar.ConfigDB.AddonAllalor)
            {
                _dtRowSaleDet["godo5_orderno_mast"] = _nRow["orderNo"].ToString();
            }

            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                _dtRowSaleDet["consignee_name"] = _nRow["receiverName"].ToString();
                _dtRowSaleDet["consignee_zipcode"] = _nRow["receiverZonecode"].ToString();
                _dtRowSaleDet["consignee_addr_m"] = _nRow["receiverAddress"].ToString();
                _dtRowSaleDet["consignee_addr_d"] = _nRow["receiverAddressSub"].ToString();
                _dtRowSaleDet["consignee_telno"] = _nRow["receiverPhone"].ToString();
                _dtRowSaleDet["consignee_hpno"] = _nRow["receiverCellPhone"].ToString();
                _dtRowSaleDet["transport_msg"] = GMod.KorPad(_nRow["orderMemo"].ToString(), 100, false).Trim();

                _dtRowSaleDet["tracking_number"] = _nRow["detail_invoiceNo"].ToString();

                int iDeliveryCollectType = 0;
                if (_nRow["deliveryCollectFl"].ToString() == "선불")
                {
                    iDeliveryCollectType = 1;
                }
                else if (_nRow["deliveryCollectFl"].ToString() == "착불")
                {
                    iDeliveryCollectType = 2;
                }
                else
                {
                    iDeliveryCollectType = 0;
                }

                _dtRowSaleDet["freight_term"] = iDeliveryCollectType;
            }

            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            if (_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet) == false)
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 매출등록시 유효성점검실패[" + _dbSaleDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 매출등록시 유효성점검실패");
                }
                return false;
            }

            if (_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Records the order-to-sale mapping for the selected key, then marks the grid row as
        /// converted and accepts it so later batches skip it without a new search. The order number
        /// is quote-doubled; the key and midx are inserted as-is.
        /// </summary>
        private bool InsertGodoSale(System.Data.DataRow _SaleRow, System.Data.DataRow _GodoRow)
        {
            string sQuery = string.Empty;

            sQuery = "INSERT INTO `godo5_sale_m` (`g5_kcode`, `midx`, `orderNo`) VALUES (";
            sQuery += this.cmbGodo5_Key.SelectedValue?.ToString();
            sQuery += " ," + _SaleRow["midx"]?.ToString();
            sQuery += " , '" + _GodoRow["orderNo"]?.ToString().Replace("'", "''") + "'";
            sQuery += ")";

            if (GVar.Db.ExecuteNonQuery(sQuery) < 0)
            {
                return false;
            }

            _GodoRow["sale_midx"] = _SaleRow["midx"];
            _GodoRow["sale_trans"] = "처리";

            _GodoRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// Looks up a free product for an order from the mootoday table for the key and date.
        /// _sDate must be yyyyMMdd. Rows with daytype below 2, nonzero cost and cost at most the
        /// order amount are scanned by cost descending. The first row that has daytype 0, or
        /// daytype 1 with quantity left, is chosen.
        /// </summary>
        private bool AllalorBombAddProdYn(string _sKey, string _sDate, double _dCost, out string _sAddProdName, out string _sShopDate_Return, out int _iDayType, out bool _bAddProdYn_Plus)
        {
            string sQuery = string.Empty;
            string sAddProdName = string.Empty;
            string sDate = string.Empty;
            System.Data.DataTable dt = null;

            _bAddProdYn_Plus = false;
            _sAddProdName = "";
            _sShopDate_Return = "";
            _iDayType = 1;

            DateTime result;
            if (DateTime.TryParseExact(_sDate, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out result))
            {
                // The date is reformatted to yyyy-MM-dd for the query and returned so
                // AllalorBombUpdate can match the same row.
                sDate = result.ToString("yyyy-MM-dd");
                _sShopDate_Return = sDate;
            }
            else
            {
                return false;
            }

            sQuery = "SELECT a.g5_kcode, a.dealdate, a.pcode, a.qty, a.cost, a.daytype, a.plusprod FROM mootoday AS a";
            sQuery += " WHERE";
            sQuery += " a.g5_kcode = " + _sKey + "";
            sQuery += " AND a.dealdate = '" + sDate + "'";
            sQuery += " AND a.daytype < 2";
            sQuery += " AND a.cost <= " + _dCost.ToString();
            sQuery += " AND a.cost != 0";
            sQuery += " ORDER BY a.dealdate, a.cost DESC";

            dt = GVar.Db.GetDataTable(sQuery, true, true);
            if (dt == null)
                return false;
            if (dt.Rows.Count == 0)
                return false;

            // _iDayType and _bAddProdYn_Plus are overwritten on every row scanned, so they
            // describe the chosen row, or the last row when none qualifies. For an amount of 50000
            // with rows costing 40000 (daytype 1, qty 0) and 30000 (daytype 0), the second row's
            // pcode is chosen.
            foreach (System.Data.DataRow nRow in dt.Rows)
            {
                _iDayType = int.Parse(nRow["daytype"].ToString());

                if (int.Parse(nRow["plusprod"].ToString()) == 0)
                {
                    _bAddProdYn_Plus = false;
                }
                else
                {
                    _bAddProdYn_Plus = true;
                }

                if (nRow["daytype"].ToString() == "1")
                {
                    if (int.Parse(nRow["qty"].ToString()) > 0)
                    {
                        _sAddProdName = nRow["pcode"].ToString();
                        break;
                    }
                }
                else
                {
                    _sAddProdName = nRow["pcode"].ToString();
                    break;
                }
            }

            // No qualifying row leaves the name empty and returns false.
            if (_sAddProdName == "")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Takes one unit off the matched mootoday row. It runs silently, so a failed update is not
        /// reported.
        /// </summary>
        private void AllalorBombUpdate(string _sKey, string _sDate, string _sPcode, int _iDayType)
        {
            string sQuery = string.Empty;

            sQuery = "UPDATE mootoday AS a SET";
            sQuery += " a.qty = a.qty - 1";
            sQuery += " WHERE";
            sQuery += " a.g5_kcode = " + _sKey + "";
            sQuery += " AND a.dealdate = '" + _sDate + "'";
            sQuery += " AND a.pcode = " + _sPcode;
            sQuery += " AND a.daytype = " + _iDayType.ToString();

            GVar.Db.ExecuteNonQuerySilent(sQuery);
        }

        /// <summary>
        /// Writes one order as a sale-order voucher: optional AddonAllalor free products, master,
        /// mapped lines, mileage and delivery lines, free product lines, an optional receipt, then
        /// the godo5_ord_m mapping. A failed line rolls the voucher back with OrdDelRollBack.
        /// </summary>
        private bool TransOrdMain(System.Data.DataRow _nRow, System.DateTime _destDate, int _IDateType, System.Data.DataRow _nRow_Cust)
        {
            bool bBomb = false;
            string sBombName = string.Empty;

            bool bBombDay = false;
            bool bAllalorQtyDown = false;

            string sDate = string.Empty;
            string sDateFinal = string.Empty;
            string sCcode = string.Empty;
            int iDaytype = 1;

            bool bSetAdd = false;
            string sAddProdName = string.Empty;

            bool bSetAdd2 = false;
            string sAddProdName2 = string.Empty;

            // Under AddonAllalor the date is "20" plus the first six characters of the order
            // number, so an order number starting "240105" gives "20240105". Only orders in a
            // fixed date range from one fixed member id get the free-product logic: a fixed
            // product always, a second one when the found row's plusprod flag is set, and the
            // mootoday product when one qualifies.
            if (GVar.ConfigDB.AddonAllalor)
            {
                sCcode = this.cmbGodo5_Key.SelectedValue.ToString();
                sDate = "20" + _nRow["orderno"].ToString().Substring(0, 6);
                double dTmpPrice = double.Parse(_nRow["settlePrice"].ToString());

                if (int.Parse(sDate) >= 20231031 && int.Parse(sDate) <= 20231102 && _nRow["memId"].ToString() == "samplemember")
                {
                    bBomb = AllalorBombAddProdYn(sCcode, sDate, dTmpPrice, out sBombName, out sDateFinal, out iDaytype, out bBombDay);
                    bSetAdd = true;
                    sAddProdName = "7251";

                    if (bBombDay)
                    {
                        bSetAdd2 = true;
                        sAddProdName2 = "7255";
                    }
                }
            }

            int iCount = 0;

            System.Data.DataTable dtReturn = null;
            System.DateTime destDate;

            int iSaleOrd_midx = -1;

            if (_IDateType == 0)
            {
                destDate = _destDate;
            }
            else
            {
                destDate = _destDate;
            }

            // 고도몰 주문 상세정보 구하기
            if (this.GetGodo5TableValid(_nRow, _nRow_Cust, out dtReturn) == false)
                return false;

            // A customer found by member id gets a receipt unless the first line has status p2;
            // the receipt template is loaded only then.
            if (GVar.ConfigDB.AddonAllalor)
            {
                if (int.Parse(_nRow_Cust["synctype"].ToString()) == 1 && dtReturn.Rows[0]["detail_orderStatusCode"].ToString() != "p2")
                {
                    bAllalorQtyDown = true;
                }

                if (bAllalorQtyDown)
                {
                    this.LoadDataReceipt();
                }
            }

            System.Data.DataRow nRow = null;

            TableBase dbSaleOrdMst = new SaleOrderMstTable(GVar.Db, BizMode.SALE);

            System.Data.DataTable dtSaleOrdMstTable = GVar.Db.GetEmptyDataTable(dbSaleOrdMst.TableName);
            nRow = dbSaleOrdMst.GetNewRow(dtSaleOrdMstTable);
            // 주문 Master 저장
            iSaleOrd_midx = this.ExportToOrdMaster(dbSaleOrdMst, nRow, dtReturn.Rows[0], destDate, _nRow_Cust, _nRow);
            // The master takes delivery data from the first detail row and add-fields from the
            // grid row.
            if (iSaleOrd_midx == -1)
            {
                this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 주문처리시 오류발생!");
                return false;
            }

            TableBase dbSaleOrdDet = null;
            System.Data.DataTable dtSaleOrdDetTable = null;

            dbSaleOrdDet = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

            dtSaleOrdDetTable = GVar.Db.GetEmptyDataTable(dbSaleOrdDet.TableName);

            for (int i = 0; i < dtReturn.Rows.Count; i++)
            {
                System.Data.DataRow nSRow = dtReturn.Rows[i];

                if (nSRow["detail_pcode"].ToString() != "")
                {
                    iCount += 1;
                    System.Data.DataRow dtRowSaleOrdDet = dbSaleOrdDet.GetNewRow(dtSaleOrdDetTable);

                    if (!this.ExportToOrdDetail(iCount, nSRow, dtRowSaleOrdDet, nRow, dbSaleOrdDet, _nRow_Cust, destDate))
                    {
                        this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 주문처리시 오류발생!");
                        this.OrdDelRollBack(_nRow, iSaleOrd_midx);
                        return false;
                    }
                }
            }

            // Mileage and delivery lines follow the same rules as in TransSaleMain: the mileage
            // line and the non-AddonAllalor delivery lines are only written with no linked
            // customer.
            if (m_sCcode_Link == "")
            {
                // 사용마일리지
                if (GMod.ConvertToDouble(dtReturn.Rows[0]["useMileage"].ToString()) > 0)
                {
                    iCount += 1;
                    System.Data.DataRow dtRowSaleOrdDet = dbSaleOrdDet.GetNewRow(dtSaleOrdDetTable);

                    if (!this.ExportToOrdDetail_Etc(iCount, dtReturn.Rows[0], dtRowSaleOrdDet, nRow, dbSaleOrdDet, "사용마일리지", GMod.ConvertToDouble(dtReturn.Rows[0]["useMileage"].ToString()) * -1, _nRow_Cust))
                    {
                        this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 주문처리시 오류발생!");
                        this.OrdDelRollBack(_nRow, iSaleOrd_midx);
                        return false;
                    }
                }

                if (GVar.ConfigDB.AddonAllalor)
                {
                    // 배송비
                    if (bool.Parse(m_cfgForm.GetValue("chkDivisionDelivery", "False")))
                    {
                        if (GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryPolicyCharge"].ToString()) > 0)
                        {
                            iCount += 1;
                            System.Data.DataRow dtRowSaleOrdDet = dbSaleOrdDet.GetNewRow(dtSaleOrdDetTable);

                            if (!this.ExportToOrdDetail_Etc_Allalor(iCount, dtReturn.Rows[0], dtRowSaleOrdDet, nRow, dbSaleOrdDet, "배송비", GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryPolicyCharge"].ToString()), _nRow_Cust, destDate))
                            {
                                this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 주문처리시 오류발생!");
                                this.OrdDelRollBack(_nRow, iSaleOrd_midx);
                                return false;
                            }
                        }

                        if (GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryAreaCharge"].ToString()) > 0)
                        {
                            iCount += 1;
                            System.Data.DataRow dtRowSaleOrdDet = dbSaleOrdDet.GetNewRow(dtSaleOrdDetTable);

                            if (!this.ExportToOrdDetail_Etc_Allalor(iCount, dtReturn.Rows[0], dtRowSaleOrdDet, nRow, dbSaleOrdDet, "지역별배송비", GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryAreaCharge"].ToString()), _nRow_Cust, destDate))
                            {
                                this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 주문처리시 오류발생!");
                                this.OrdDelRollBack(_nRow, iSaleOrd_midx);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        if (GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryCharge"].ToString()) > 0)
                        {
                            iCount += 1;
                            System.Data.DataRow dtRowSaleOrdDet = dbSaleOrdDet.GetNewRow(dtSaleOrdDetTable);

                            if (!this.ExportToOrdDetail_Etc_Allalor(iCount, dtReturn.Rows[0], dtRowSaleOrdDet, nRow, dbSaleOrdDet, "배송비", GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryCharge"].ToString()), _nRow_Cust, destDate))
                            {
                                this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 주문처리시 오류발생!");
                                this.OrdDelRollBack(_nRow, iSaleOrd_midx);
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    // 배송비
                    if (bool.Parse(m_cfgForm.GetValue("chkDivisionDelivery", "False")))
                    {
                        if (GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryPolicyCharge"].ToString()) > 0)
                        {
                            iCount += 1;
                            System.Data.DataRow dtRowSaleOrdDet = dbSaleOrdDet.GetNewRow(dtSaleOrdDetTable);

                            if (!this.ExportToOrdDetail_Etc(iCount, dtReturn.Rows[0], dtRowSaleOrdDet, nRow, dbSaleOrdDet, "배송비", GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryPolicyCharge"].ToString()), _nRow_Cust))
                            {
                                this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 주문처리시 오류발생!");
                                this.OrdDelRollBack(_nRow, iSaleOrd_midx);
                                return false;
                            }
                        }

                        if (GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryAreaCharge"].ToString()) > 0)
                        {
                            iCount += 1;
                            System.Data.DataRow dtRowSaleOrdDet = dbSaleOrdDet.GetNewRow(dtSaleOrdDetTable);

                            if (!this.ExportToOrdDetail_Etc(iCount, dtReturn.Rows[0], dtRowSaleOrdDet, nRow, dbSaleOrdDet, "지역별배송비", GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryAreaCharge"].ToString()), _nRow_Cust))
                            {
                                this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 주문처리시 오류발생!");
                                this.OrdDelRollBack(_nRow, iSaleOrd_midx);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        if (GMod.ConvertToDouble(dtReturn.Rows[0]["totalDeliveryCharge"].ToString()) > 0)
                        {
                            iCount += 1;
                            System.Data.DataRow dtRowSaleOrdDet = dbSaleOrdDet.GetNewRow(dtSaleOrdDetTable);

                            if (!this.ExportToOrdDetail_Etc(iCount, dtReturn.Rows[0], dtRowSaleOrdDet, nRow, dbSaleOrdDet, "배송비", GMod.ConvertToDouble(dtReturn.Rows[0]["totalDeliveryCharge"].ToString()), _nRow_Cust))
                            {
                                this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 주문처리시 오류발생!");
                                this.OrdDelRollBack(_nRow, iSaleOrd_midx);
                                return false;
                            }
                        }
                    }
                }
            }
            else
            {
                if (GVar.ConfigDB.AddonAllalor)
                {
                    // 배송비
                    if (bool.Parse(m_cfgForm.GetValue("chkDivisionDelivery", "False")))
                    {
                        if (GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryPolicyCharge"].ToString()) > 0)
                        {
                            iCount += 1;
                            System.Data.DataRow dtRowSaleOrdDet = dbSaleOrdDet.GetNewRow(dtSaleOrdDetTable);

                            if (!this.ExportToOrdDetail_Etc_Allalor(iCount, dtReturn.Rows[0], dtRowSaleOrdDet, nRow, dbSaleOrdDet, "배송비", GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryPolicyCharge"].ToString()), _nRow_Cust, destDate))
                            {
                                this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 주문처리시 오류발생!");
                                this.OrdDelRollBack(_nRow, iSaleOrd_midx);
                                return false;
                            }
                        }

                        if (GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryAreaCharge"].ToString()) > 0)
                        {
                            iCount += 1;
                            System.Data.DataRow dtRowSaleOrdDet = dbSaleOrdDet.GetNewRow(dtSaleOrdDetTable);

                            if (!this.ExportToOrdDetail_Etc_Allalor(iCount, dtReturn.Rows[0], dtRowSaleOrdDet, nRow, dbSaleOrdDet, "지역별배송비", GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryAreaCharge"].ToString()), _nRow_Cust, destDate))
                            {
                                this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 주문처리시 오류발생!");
                                this.OrdDelRollBack(_nRow, iSaleOrd_midx);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        if (GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryCharge"].ToString()) > 0)
                        {
                            iCount += 1;
                            System.Data.DataRow dtRowSaleOrdDet = dbSaleOrdDet.GetNewRow(dtSaleOrdDetTable);

                            if (!this.ExportToOrdDetail_Etc_Allalor(iCount, dtReturn.Rows[0], dtRowSaleOrdDet, nRow, dbSaleOrdDet, "배송비", GMod.ConvertToDouble(dtReturn.Rows[0]["deliveryCharge"].ToString()), _nRow_Cust, destDate))
                            {
                                this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 주문처리시 오류발생!");
                                this.OrdDelRollBack(_nRow, iSaleOrd_midx);
                                return false;
                            }
                        }
                    }
                }

            }

            // Free products are written as zero-price lines through the product-code branch of
            // ExportToOrdDetail_Etc_Allalor, which fails if the code is not in product_m.
            if (GVar.ConfigDB.AddonAllalor)
            {
                // 덤 추가
                if (bSetAdd)
                {
                    iCount += 1;

                    System.Data.DataRow dtRowSaleOrdDet = dbSaleOrdDet.GetNewRow(dtSaleOrdDetTable);

                    if (!this.ExportToOrdDetail_Etc_Allalor(iCount, dtReturn.Rows[0], dtRowSaleOrdDet, nRow, dbSaleOrdDet, sAddProdName, 0, _nRow_Cust, destDate, true))
                    {
                        this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "](덤)자료 주문처리시 오류발생!");
                        this.OrdDelRollBack(_nRow, iSaleOrd_midx);
                        return false;
                    }
                }

                if (bSetAdd2 && sAddProdName2 != "")
                {
                    iCount += 1;

                    System.Data.DataRow dtRowSaleOrdDet = dbSaleOrdDet.GetNewRow(dtSaleOrdDetTable);

                    if (!this.ExportToOrdDetail_Etc_Allalor(iCount, dtReturn.Rows[0], dtRowSaleOrdDet, nRow, dbSaleOrdDet, sAddProdName2, 0, _nRow_Cust, destDate, true))
                    {
                        this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "](덤)자료 주문처리시 오류발생!");
                        this.OrdDelRollBack(_nRow, iSaleOrd_midx);
                        return false;
                    }
                }

                if (bBomb)
                {
                    iCount += 1;

                    System.Data.DataRow dtRowSaleOrdDet = dbSaleOrdDet.GetNewRow(dtSaleOrdDetTable);

                    if (!this.ExportToOrdDetail_Etc_Allalor(iCount, dtReturn.Rows[0], dtRowSaleOrdDet, nRow, dbSaleOrdDet, sBombName, 0, _nRow_Cust, destDate, true))
                    {
                        this.SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "](덤)자료 주문처리시 오류발생!");
                        this.OrdDelRollBack(_nRow, iSaleOrd_midx);
                        return false;
                    }

                    // Only daytype 1 rows carry a limited quantity, so only they are decremented;
                    // daytype 0 rows are left as they are.
                    if (iDaytype == 1)
                    {
                        AllalorBombUpdate(sCcode, sDateFinal, sBombName, iDaytype);
                    }
                }
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                // 수금 입력
                if (bAllalorQtyDown)
                {
                    // The order receipt sums the saved order detail totals for this voucher.
                    this.SaveRecv_Allalor(iSaleOrd_midx, _nRow, destDate, _nRow_Cust, GVar.LoginUser.UserCode);
                }
            }

            this.InsertGodoOrd(nRow, _nRow);

            return true;
        }

        /// <summary>
        /// Fills and inserts a sale-order master and returns its midx, or -1 on failure. The
        /// delivery date is always today, while the order date is the chosen voucher date.
        /// </summary>
        private int ExportToOrdMaster(TableBase _dbMst, System.Data.DataRow _dtRowMst, System.Data.DataRow _nRow_Ord, System.DateTime _destDate, System.Data.DataRow _nRow_Cust, System.Data.DataRow _dataRowGrid)
        {
            _dtRowMst["orddate"] = _destDate;
            _dtRowMst["deliverydate"] = System.DateTime.Today;
            _dtRowMst["route"] = 0;
            _dtRowMst["ccode"] = _nRow_Cust["code"];
            _dtRowMst["ocode"] = m_iOcode;
            _dtRowMst["input_type"] = 0;

            // Under AddonAllalor the remark holds the receiver name and the grid row's two
            // add-fields are copied; the memo length passed to GMod.KorPad is 200 instead of 100.
            if (GVar.ConfigDB.AddonAllalor)
            {
                _dtRowMst["remarks"] = _nRow_Ord["receiverName"].ToString();
                _dtRowMst["addfield1_moto"] = _dataRowGrid["addfield1"].ToString();
                _dtRowMst["addfield2_moto"] = _dataRowGrid["addfield2"].ToString();
            }
            else
            {
                _dtRowMst["remarks"] = "고도몰5 주문자료";
            }

            _dtRowMst["consignee_name"] = _nRow_Ord["receiverName"].ToString();
            _dtRowMst["consignee_zipcode"] = _nRow_Ord["receiverZonecode"].ToString();
            _dtRowMst["consignee_addr_m"] = _nRow_Ord["receiverAddress"].ToString();
            _dtRowMst["consignee_addr_d"] = _nRow_Ord["receiverAddressSub"].ToString();
            _dtRowMst["consignee_telno"] = _nRow_Ord["receiverPhone"].ToString();
            _dtRowMst["consignee_hpno"] = _nRow_Ord["receiverCellPhone"].ToString();

            if (GVar.ConfigDB.AddonAllalor)
            {
                _dtRowMst["transport_msg"] = GMod.KorPad(_nRow_Ord["orderMemo"].ToString(), 200, false).Trim();
            }
            else
            {
                _dtRowMst["transport_msg"] = GMod.KorPad(_nRow_Ord["orderMemo"].ToString(), 100, false).Trim();
            }

            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;


            _dtRowMst["tracking_number"] = _nRow_Ord["detail_invoiceNo"].ToString();

            int iDeliveryCollectType = 0;
            if (_nRow_Ord["deliveryCollectFl"].ToString() == "선불")
            {
                iDeliveryCollectType = 1;
            }
            else if (_nRow_Ord["deliveryCollectFl"].ToString() == "착불")
            {
                iDeliveryCollectType = 2;
            }
            else
            {
                iDeliveryCollectType = 0;
            }

            _dtRowMst["freight_term"] = iDeliveryCollectType;

            // AddonAllalor orders start with ordstate 1, others with 0.
            int iOrdState = 0;
            if (GVar.ConfigDB.AddonAllalor)
            {
                iOrdState = 1;
            }
            _dtRowMst["ordstate"] = iOrdState;

            if (_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst) == false)
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow_Ord, "주문자 : [" + _nRow_Ord["orderName"].ToString() + "] 주문등록시 유효성점검실패[" + _dbMst.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow_Ord, "주문자 : [" + _nRow_Ord["orderName"].ToString() + "] 주문등록시 오류발생");
                }
                return -1;
            }

            if (_dbMst.InsertRow(_dtRowMst, true) == false)
            {
                return -1;
            }

            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// Builds one sale-order detail with the same three pricing modes as ExportToSaleDetail.
        /// Unlike the sale path, the quantity is always the shop's detail_goodsCnt, so edited
        /// quantities do not apply here.
        /// </summary>
        private bool ExportToOrdDetail(int _OrdSeq, System.Data.DataRow _nRow, System.Data.DataRow _dtRowOrdDet, System.Data.DataRow _dtRowOrdMst, TableBase _dbOrdDet, System.Data.DataRow _nRow_Cust, System.DateTime _destDate)
        {
            double dPrice;
            double dAmt;
            double dDc;

            double dQty;

            // The key is stored on each line as godo5_key_c, empty when no key is selected.
            string sKey = string.Empty;

            if (this.cmbGodo5_Key.SelectedValue == null)
            {
                sKey = string.Empty;
            }
            else
            {
                sKey = this.cmbGodo5_Key.SelectedValue.ToString();
            }

            dQty = double.Parse(_nRow["detail_goodsCnt"].ToString());

            double dBoxQty = 0;
            double dBowlQty = 0;
            double dPackQty = 0;

            int iPackQty = 0;
            int iBowlpackQty = 0;

            string sPackQtyDc = string.Empty;

            bool bAllalorSet = false;
            if (GVar.ConfigDB.AddonAllalor && int.Parse(_nRow_Cust["synctype"].ToString()) == 1)
            {
                bAllalorSet = true;
            }

            if (bAllalorSet)
            {
                dPrice = double.Parse(_nRow["detail_goodsPrice"].ToString()) + double.Parse(_nRow["detail_optionPrice"].ToString());
                dDc = double.Parse(_nRow["detail_goodsDcPrice"].ToString()) + double.Parse(_nRow["detail_memberDcPrice"].ToString()) + double.Parse(_nRow["detail_memberOverlapDcPrice"].ToString()) +
                     double.Parse(_nRow["detail_couponGoodsDcPrice"].ToString()) + double.Parse(_nRow["detail_enuri"].ToString()) + double.Parse(_nRow["detail_divisionUseMileage"].ToString()) +
                     double.Parse(_nRow["detail_divisionCouponOrderDcPrice"].ToString()) + double.Parse(_nRow["detail_divisionUseDeposit"].ToString()) +
                     double.Parse(_nRow["detail_divisionGoodsDeliveryUseMileage"].ToString()) + double.Parse(_nRow["detail_divisionGoodsDeliveryUseDeposit"].ToString());

                if (double.Parse(_nRow["detail_divisionUseMileage"].ToString()) != 0 || double.Parse(_nRow["detail_divisionGoodsDeliveryUseMileage"].ToString()) != 0)
                {
                    if (sPackQtyDc == "")
                    {
                        sPackQtyDc = "마일리지";
                    }
                    else
                    {
                        sPackQtyDc += ", 마일리지";
                    }
                }

                if (double.Parse(_nRow["detail_divisionCouponOrderDcPrice"].ToString()) != 0)
                {
                    if (sPackQtyDc == "")
                    {
                        sPackQtyDc = "주문쿠폰";
                    }
                    else
                    {
                        sPackQtyDc += ", 주문쿠폰";
                    }
                }

                if (double.Parse(_nRow["detail_divisionUseDeposit"].ToString()) != 0 || double.Parse(_nRow["detail_divisionGoodsDeliveryUseDeposit"].ToString()) != 0)
                {
                    if (sPackQtyDc == "")
                    {
                        sPackQtyDc = "예치금";
                    }
                    else
                    {
                        sPackQtyDc += ", 예치금";
                    }
                }

                // With qty 3, price 5000 and discounts 2000, dAmt is 13000 and becomes tot_amt.
                dAmt = (dQty * dPrice) - dDc;
            }
            else if (m_iSyncType == 0)
            {
                dPrice = double.Parse(_nRow["detail_goodsPrice"].ToString()) + double.Parse(_nRow["detail_optionPrice"].ToString());
                dDc = double.Parse(_nRow["detail_goodsDcPrice"].ToString()) + double.Parse(_nRow["detail_memberDcPrice"].ToString()) + double.Parse(_nRow["detail_memberOverlapDcPrice"].ToString()) +
                     double.Parse(_nRow["detail_couponGoodsDcPrice"].ToString()) + double.Parse(_nRow["detail_enuri"].ToString());
                dAmt = (dQty * dPrice) - dDc;
            }
            else
            {
                double[] sAllPrice = ProductTable.GetAllPrices(GVar.Db, int.Parse(_nRow["detail_pcode"].ToString()), int.Parse(_nRow_Cust["ocode"].ToString()));

                dPrice = FnPrice.GetCustPrice(GVar.Db, int.Parse(_nRow["detail_pcode"].ToString()), int.Parse(_nRow_Cust["code"].ToString()), BizMode.SALE, int.Parse(_nRow_Cust["ocode"].ToString()), _destDate, int.Parse(_nRow_Cust["price_no"].ToString()), sAllPrice[0], sAllPrice[1], sAllPrice[2], false, false, false);
                dDc = 0;
                dAmt = (dQty * dPrice) - dDc;
            }

            iPackQty = int.Parse(_nRow["packqty"].ToString());
            iBowlpackQty = int.Parse(_nRow["bowlpackqty"].ToString());

            if (GVar.IsBowlUse)
            {
                GMod.CalculateQtyToBox(dQty, iPackQty, iBowlpackQty, out dBoxQty, out dBowlQty, out dPackQty);
            }
            else
            {
                GMod.CalculateQtyToBox(dQty, iPackQty, out dBoxQty, out dPackQty);
            }

            double dTotalAmt;
            double dSupAmt;
            double dVat;

            TaxType tax_type = (TaxType)System.Convert.ToSByte(_nRow["detail_tax_type"]);
            TaxCalculateType tax_calc_type = (TaxCalculateType)System.Convert.ToInt32(_nRow_Cust["vattype"]);
            FnPrice.GetPriceAmtVatByTotal(dAmt, dQty, tax_type, tax_calc_type, out dTotalAmt, out dSupAmt, out dVat);

            _dtRowOrdDet["midx"] = _dtRowOrdMst["midx"];
            _dtRowOrdDet["seq"] = _OrdSeq;
            _dtRowOrdDet["pcode"] = _nRow["detail_pcode"];
            _dtRowOrdDet["pname"] = _nRow["detail_pname"];
            _dtRowOrdDet["pnorm"] = _nRow["detail_pnorm"];
            _dtRowOrdDet["qty"] = dQty;
            _dtRowOrdDet["price"] = dPrice;
            _dtRowOrdDet["sup_amt"] = dSupAmt;
            _dtRowOrdDet["vat"] = dVat;
            _dtRowOrdDet["dc"] = dDc;
            _dtRowOrdDet["tot_amt"] = dAmt;
            _dtRowOrdDet["tax_type"] = _nRow["detail_tax_type"];

            _dtRowOrdDet["box_qty"] = dBoxQty;
            _dtRowOrdDet["bowl_qty"] = dBowlQty;
            _dtRowOrdDet["pce_qty"] = dPackQty;
            _dtRowOrdDet["remarks"] = "고도몰5에서 넘어온 자료";
            _dtRowOrdDet["input_type"] = DataInputPath.ORDERSHOP;

            // The invoice number is stored only with AddonDeliveryilogen, while the shop order and
            // detail numbers are always stored.
            if (GVar.ConfigDB.AddonDeliveryilogen)
            {
                _dtRowOrdDet["invoiceno_det_moto"] = _nRow["detail_invoiceNo"].ToString();
            }
            _dtRowOrdDet["godo5_orderno_mast"] = _nRow["orderNo"].ToString();
            _dtRowOrdDet["godo5_orderno_det"] = _nRow["detail_sno"].ToString();
            _dtRowOrdDet["godo5_key_c"] = sKey;

            if (GVar.ConfigDB.AddonAllalor)
            {
                _dtRowOrdDet["dc_bigo"] = sPackQtyDc;
            }

            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;

            if (_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet) == false)
            {
                if (_dbOrdDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 주문등록시 유효성점검실패[" + _dbOrdDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 주문등록시 오류발생");
                }
                return false;
            }

            if (_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true, false) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Order-side counterpart of ExportToSaleDetail_Etc: one quantity-1 line on product code 1,
        /// taxed as normal, with a VAT split by customer vattype.
        /// </summary>
        private bool ExportToOrdDetail_Etc(int _OrdSeq, System.Data.DataRow _nRow, System.Data.DataRow _dtRowOrdDet, System.Data.DataRow _dtRowOrdMst, TableBase _dbOrdDet, string _sName, double _dPrice, System.Data.DataRow _nRow_Cust)
        {
            double dPrice = 0;
            double dTotalAmt = 0;
            double dDc = 0;
            double dQty = 0;

            double dSupAmt;
            double dVat;
            double dTotalSAmt;

            dQty = 1;
            dPrice = _dPrice;
            dDc = 0;
            dTotalAmt = (dQty * dPrice) - dDc;

            TaxType tax_type = TaxType.NORMAL_TAX;
            TaxCalculateType tax_calc_type = (TaxCalculateType)System.Convert.ToInt32(_nRow_Cust["vattype"]);
            FnPrice.GetPriceAmtVatByTotal(dTotalAmt, dQty, tax_type, tax_calc_type, out dTotalSAmt, out dSupAmt, out dVat);

            _dtRowOrdDet["midx"] = _dtRowOrdMst["midx"];
            _dtRowOrdDet["seq"] = _OrdSeq;
            _dtRowOrdDet["pcode"] = 1;
            _dtRowOrdDet["pname"] = _sName;
            _dtRowOrdDet["pnorm"] = string.Empty;
            _dtRowOrdDet["qty"] = dQty;
            _dtRowOrdDet["price"] = dPrice;
            _dtRowOrdDet["sup_amt"] = dSupAmt;
            _dtRowOrdDet["vat"] = dVat;
            _dtRowOrdDet["dc"] = dDc;
            _dtRowOrdDet["tot_amt"] = dTotalAmt;
            _dtRowOrdDet["tax_type"] = 1;

            _dtRowOrdDet["box_qty"] = 0;
            _dtRowOrdDet["bowl_qty"] = 0;
            _dtRowOrdDet["pce_qty"] = dQty;
            _dtRowOrdDet["remarks"] = "고도몰5에서 넘어온 자료";
            _dtRowOrdDet["input_type"] = DataInputPath.ORDERSHOP;
            _dtRowOrdDet["godo5_orderno_mast"] = _nRow["orderNo"].ToString();

            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;

            if (_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet) == false)
            {
                if (_dbOrdDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 주문등록시 유효성점검실패[" + _dbOrdDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 주문등록시 오류발생");
                }
                return false;
            }

            if (_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true, false) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Order-side extra line. "배송비" uses the configured delivery product; _AddProdYn treats
        /// _sName as a product code for a zero-price free line; otherwise sync type chooses the
        /// price as in the sale version. The "배송비" check comes first, so a free product cannot be
        /// named that way.
        /// </summary>
        private bool ExportToOrdDetail_Etc_Allalor(int _OrdSeq, System.Data.DataRow _nRow, System.Data.DataRow _dtRowOrdDet, System.Data.DataRow _dtRowOrdMst, TableBase _dbOrdDet, string _sName, double _dPrice, System.Data.DataRow _nRow_Cust, System.DateTime _destDate, bool _AddProdYn = false)
        {
            int iPcode = 1;
            string sPname = string.Empty;
            string sPnorm = string.Empty;
            string sQuery = string.Empty;
            System.Data.DataTable dt;

            int iTax_type = 0;

            double dSupAmt = 0;
            double dVat = 0;
            double dTotalAmt = 0;

            double dPrice = 0;
            double dTotalSAmt = 0;
            double dDc = 0;

            double dQty = 1;

            if (_sName == "배송비")
            {
                iPcode = 1;

                sQuery = "SELECT a.code, a.name, a.tax_yn FROM product_m AS a WHERE a.code = " + GVar.ConfigDB.GetValue("무토배송비코드", "889");
                dt = GVar.Db.GetDataTable(sQuery);
                if (dt != null)
                {
                    if (dt.Rows.Count == 1)
                    {
                        iPcode = int.Parse(dt.Rows[0]["code"].ToString());
                        sPname = dt.Rows[0]["name"].ToString();
                        iTax_type = int.Parse(dt.Rows[0]["tax_yn"].ToString());

                        dPrice = _dPrice;
                        dDc = 0;
                        dTotalAmt = (dQty * dPrice) - dDc;

                        TaxType tax_type = (TaxType)iTax_type;
                        TaxCalculateType tax_calc_type = (TaxCalculateType)System.Convert.ToInt32(_nRow_Cust["vattype"]);
                        FnPrice.GetPriceAmtVatByTotal(dTotalAmt, dQty, tax_type, tax_calc_type, out dTotalSAmt, out dSupAmt, out dVat);
                    }
                }

                if (iPcode == 1)
                {
                    sPname = _sName;
                    dPrice = _dPrice;
                    dDc = 0;
                    dTotalAmt = (dQty * dPrice) - dDc;

                    dSupAmt = dTotalAmt;
                    dVat = 0;
                    iTax_type = 0;
                }
            }
            else if (_AddProdYn)
            {
                System.Data.DataTable dtAdd = null;
                // _sName is placed into the query unquoted, so it must be a numeric product code.
                sQuery = "SELECT a.code AS pcode, a.name AS pname, a.norm AS pnorm, a.tax_yn FROM product_m AS a WHERE a.code = " + _sName;

                dtAdd = GVar.Db.GetDataTable(sQuery);

                if (dtAdd != null)
                {
                    if (dtAdd.Rows.Count > 0)
                    {
                        iPcode = int.Parse(dtAdd.Rows[0]["pcode"].ToString());
                        sPname = dtAdd.Rows[0]["pname"].ToString();
                        sPnorm = dtAdd.Rows[0]["pnorm"].ToString();
                        iTax_type = int.Parse(dtAdd.Rows[0]["tax_yn"].ToString());
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

                // Free lines carry zero price, supply, VAT and total with quantity 1, keeping the
                // voucher total unchanged.
                dPrice = 0;
                dDc = 0;
                dTotalAmt = 0;

                dSupAmt = 0;
                dVat = 0;
                dQty = 1;
            }
            else if (m_iSyncType == 0)
            {
                dPrice = _dPrice;
                dDc = 0;
                dTotalAmt = (dQty * dPrice) - dDc;

                dSupAmt = dTotalAmt;
                dVat = 0;
                iTax_type = 0;
            }
            else
            {
                double[] sAllPrice = ProductTable.GetAllPrices(GVar.Db, int.Parse(_nRow["detail_pcode"].ToString()), int.Parse(_nRow_Cust["ocode"].ToString()));

                dPrice = FnPrice.GetCustPrice(GVar.Db, int.Parse(_nRow["detail_pcode"].ToString()), int.Parse(_nRow_Cust["code"].ToString()), BizMode.SALE, int.Parse(_nRow_Cust["ocode"].ToString()), _destDate, int.Parse(_nRow_Cust["price_no"].ToString()), sAllPrice[0], sAllPrice[1], sAllPrice[2], false, false, false);
                dDc = 0;
                dTotalAmt = (dQty * dPrice) - dDc;

                TaxType tax_type = TaxType.NORMAL_TAX;
                TaxCalculateType tax_calc_type = (TaxCalculateType)System.Convert.ToInt32(_nRow_Cust["vattype"]);
                FnPrice.GetPriceAmtVatByTotal(dTotalAmt, dQty, tax_type, tax_calc_type, out dTotalSAmt, out dSupAmt, out dVat);
                iTax_type = 1;
            }

            _dtRowOrdDet["midx"] = _dtRowOrdMst["midx"];
            _dtRowOrdDet["seq"] = _OrdSeq;
            _dtRowOrdDet["pcode"] = iPcode;
            _dtRowOrdDet["pname"] = sPname;
            _dtRowOrdDet["pnorm"] = sPnorm;
            _dtRowOrdDet["qty"] = dQty;
            _dtRowOrdDet["price"] = dPrice;
            _dtRowOrdDet["sup_amt"] = dSupAmt;
            _dtRowOrdDet["vat"] = dVat;
            _dtRowOrdDet["dc"] = 0;
            _dtRowOrdDet["tot_amt"] = dTotalAmt;
            _dtRowOrdDet["tax_type"] = iTax_type;

            _dtRowOrdDet["box_qty"] = 0;
            _dtRowOrdDet["bowl_qty"] = 0;
            _dtRowOrdDet["pce_qty"] = dQty;
            _dtRowOrdDet["remarks"] = "고도몰5에서 넘어온 자료";
            _dtRowOrdDet["input_type"] = DataInputPath.ORDERSHOP;
            _dtRowOrdDet["godo5_orderno_mast"] = _nRow["orderNo"].ToString();

            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;

            if (_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet) == false)
            {
                if (_dbOrdDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 주문등록시 유효성점검실패[" + _dbOrdDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 주문등록시 오류발생");
                }
                return false;
            }

            if (_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true, false) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Records the order mapping, then marks the grid row so later batches skip it.
        /// </summary>
        private bool InsertGodoOrd(System.Data.DataRow _OrdRow, System.Data.DataRow _GodoRow)
        {
            string sQuery = string.Empty;

            sQuery = "INSERT INTO `godo5_ord_m` (`g5_kcode`, `midx`, `orderNo`) VALUES (";
            sQuery += this.cmbGodo5_Key.SelectedValue?.ToString();
            sQuery += " , " + _OrdRow["midx"]?.ToString();
            sQuery += " , '" + _GodoRow["orderNo"]?.ToString().Replace("'", "''") + "'";
            sQuery += ")";

            if (GVar.Db.ExecuteNonQuery(sQuery) < 0)
            {
                return false;
            }

            _GodoRow["ord_midx"] = _OrdRow["midx"];
            _GodoRow["order_trans"] = "처리";

            _GodoRow.AcceptChanges();

            return true;
        }

        #region 거래처, 제품 찾기
        /// <summary>
        /// Finds one product by the field named in config key 샵링커매핑상품필드 (default code1); zero or
        /// several matches return null.
        /// </summary>
        private System.Data.DataRow GetProdInformation(string _sCode)
        {
            string query = string.Empty;  // 질의문
            System.Data.DataTable dt = null;
            System.Data.DataRow nRow = null;
            query = "SELECT a.code, a.code1, a.name, a.norm, a.tax_yn FROM product_m AS a WHERE a." + GVar.ConfigDB.GetValue("샵링커매핑상품필드", "code1") + " = '" + _sCode?.Replace("'", "''") + "'";

            dt = GVar.Db.GetDataTable(query);
            if (dt == null)
                return null;
            if (dt.Rows.Count == 1)
                nRow = dt.Rows[0];
            else
                return null;
            return nRow;
        }

        /// <summary>
        /// Returns the customer mapped to this orderer for the selected key, matched on name,
        /// member number and member id. With no single mapping, it opens the customer search (new
        /// entries allowed) and stores the choice. The row carries synctype 0, so its details use
        /// the sync-type pricing.
        /// </summary>
        private System.Data.DataRow GetGodo5_Cust(System.Data.DataRow _nSLRow, bool _bValid = false)
        {
            string query = string.Empty;  // 질의문
            int Ccode = -1;
            System.Data.DataTable dt = null;
            System.Data.DataRow nRow = null;
            query = "SELECT a.ccode ";
            query += " , b.code1, b.comp_name";
            query += " , b.charge_code";
            query += " FROM godo5_cust AS a ";
            query += " INNER JOIN customers AS b ON a.ccode=b.code";
            query += " WHERE";
            query += " a.ordername = @ordername";
            query += " AND a.memno = @memno";
            query += " AND a.memid = @memid";
            if (this.cmbGodo5_Key.SelectedValue == null)
            {
                query += " AND a.g5_kcode = -1";
            }
            else
            {
                query += " AND a.g5_kcode = " + this.cmbGodo5_Key.SelectedValue?.ToString() + "";
            }
            // The orderer values go through parameters; the key is concatenated.
            dt = GVar.Db.GetDataTable(query, new System.Data.Common.DbParameter[] { GVar.Db.CreateDbParameter("@ordername", _nSLRow["orderName"].ToString()), GVar.Db.CreateDbParameter("@memno", _nSLRow["memNo"].ToString()), GVar.Db.CreateDbParameter("@memid", _nSLRow["memId"].ToString()) });
            if (dt != null)
            {
                if (dt.Rows.Count == 1)
                {
                    Ccode = int.Parse(dt.Rows[0]["ccode"].ToString());
                }
            }

            if (Ccode == -1)
            {
                string sTemp = string.Empty;
                CustomersFindWindow.Params _param = new CustomersFindWindow.Params(sTemp);
                _param.Ocode = m_iOcode;
                _param.BizMode = BizMode.SALE;
                _param.IsAllowAddNew = true;

                System.Data.DataRow _row = TableBase.ShowFindWindow(new CustomersTable.DataFind(), _param, Window.GetWindow(this));

                if (_row != null)
                {
                    Ccode = int.Parse(_row["code"].ToString());
                }

                // 매핑테이블 연결
                if (Ccode != -1)
                    InsertGodo5CustMapping(Ccode, _nSLRow);

                // With _bValid the method returns null on both paths, after any mapping has been
                // stored.
                if (_bValid)
                {
                    return null;
                }
            }
            else
            {
                if (_bValid)
                {
                    return null;
                }
            }

            if (Ccode == -1)
            {
                return null;
            }

            // Only exactly one customer row is returned; the literal synctype 0 marks it as not
            // found by member id.
            query = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no as price_no, 0 as synctype";
            query += " , a.charge_code";
            query += " FROM customers AS a";
            query += " WHERE ";
            query += " a.code = " + Ccode.ToString() + "";

            dt = GVar.Db.GetDataTable(query);
            if (dt == null)
                return null;
            if (dt.Rows.Count == 1)
            {
                nRow = dt.Rows[0];
            }

            return nRow;
        }

        /// <summary>
        /// Loads the linked customer for the key, also tagged synctype 0; a missing or duplicate
        /// code yields null.
        /// </summary>
        private System.Data.DataRow GetGodo5_LinkCust()
        {
            string query = string.Empty;  // 질의문
            System.Data.DataTable dt = null;
            System.Data.DataRow nRow = null;
            query = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no as price_no, 0 as synctype";
            query += " , a.charge_code";
            query += " FROM customers AS a";
            query += " WHERE ";
            query += " a.code = " + m_sCcode_Link + "";

            dt = GVar.Db.GetDataTable(query);
            if (dt == null)
                return null;
            if (dt.Rows.Count == 1)
            {
                nRow = dt.Rows[0];
            }

            return nRow;
        }

        /// <summary>
        /// Returns the mapped customer code, or -1 if none is mapped and the search window is
        /// cancelled. Two or more mappings count as none, so the window opens and another mapping
        /// is added. The search uses the login office rather than the key's office.
        /// </summary>
        private int GetGodo5_Cust_Valid(System.Data.DataRow _nSLRow)
        {
            string query = string.Empty;  // 질의문
            int Ccode = -1;
            System.Data.DataTable dt = null;
            query = "SELECT a.ccode FROM godo5_cust AS a WHERE";
            query += " a.ordername = @ordername";
            query += " AND a.memno = @memno";
            query += " AND a.memid = @memid";
            if (this.cmbGodo5_Key.SelectedValue == null)
            {
                query += " AND a.g5_kcode = -1";
            }
            else
            {
                query += " AND a.g5_kcode = " + this.cmbGodo5_Key.SelectedValue?.ToString() + "";
            }

            dt = GVar.Db.GetDataTable(query, new System.Data.Common.DbParameter[] { GVar.Db.CreateDbParameter("@ordername", _nSLRow["orderName"].ToString()), GVar.Db.CreateDbParameter("@memno", _nSLRow["memNo"].ToString()), GVar.Db.CreateDbParameter("@memid", _nSLRow["memId"].ToString()) });
            if (dt != null)
            {
                if (dt.Rows.Count == 1)
                {
                    Ccode = int.Parse(dt.Rows[0]["ccode"].ToString());
                }
            }

            if (Ccode == -1)
            {
                CustomersFindWindow.Params _param = new CustomersFindWindow.Params("");
                _param.Ocode = GVar.LoginUser.OfficeCode;
                _param.BizMode = BizMode.SALE;
                _param.IsAllowAddNew = true;

                System.Data.DataRow _row = TableBase.ShowFindWindow(new CustomersTable.DataFind(), _param, Window.GetWindow(this));

                if (_row != null)
                {
                    Ccode = int.Parse(_row["code"].ToString());
                }

                // 매핑테이블 연결
                if (Ccode != -1)
                    InsertGodo5CustMapping(Ccode, _nSLRow);
            }

            return Ccode;
        }

        /// <summary>
        /// Inserts an orderer mapping without checking for duplicates and without reporting errors.
        /// The column names differ in case from the lookups; DataRow column access falls back to a
        /// case-insensitive match, so they resolve to the same columns.
        /// </summary>
        private void InsertGodo5CustMapping(int _iCcode, System.Data.DataRow _nSLRow)
        {
            string sQuery = string.Empty;

            sQuery = "INSERT INTO `godo5_cust` (`g5_kcode`, `ccode`, `ordername`, `memno`, `memid`) VALUES (";
            sQuery += string.Format("{0}, {1}, @ordername, @memno, @memid)", this.cmbGodo5_Key.SelectedValue, _iCcode);

            GVar.Db.ExecuteNonQuerySilent(sQuery, new System.Data.Common.DbParameter[] { GVar.Db.CreateDbParameter("@ordername", _nSLRow["ordername"].ToString()), GVar.Db.CreateDbParameter("@memno", _nSLRow["memno"].ToString()), GVar.Db.CreateDbParameter("@memid", _nSLRow["memid"].ToString()) });
        }
        #endregion

        #region 오류 장부
        /// <summary>
        /// Adds one exclusion line as "customer code1/orderer/product name and option/quantity",
        /// for example "A100/Buyer/Shirt Red/2", keyed by order number.
        /// </summary>
        private void SetExcludProdDataTable(System.Data.DataRow _nRow, System.Data.DataRow _nRow_Cust, string _sMsg)
        {
            string sCompNo = _nRow["orderNo"].ToString();
            string sCcode = _nRow_Cust["code1"].ToString();
            string sCompName = _nRow_Cust["comp_name"].ToString();
            string sOrderName = _nRow["orderName"].ToString();
            string sProdName = _nRow["detail_goodsNm"].ToString();
            string sProdNorm = _nRow["detail_optionNm"].ToString();
            string sProdQty = _nRow["detail_goodsCnt"].ToString();

            System.Data.DataRow dtRow = m_dtTable_ExcludProd.NewRow();
            dtRow["midx"] = _nRow["orderNo"].ToString();

            if (sProdNorm != string.Empty)
            {
                sProdName = sProdName + " " + sProdNorm;
            }

            dtRow["msg"] = sCcode + "/" + sOrderName + "/" + sProdName + "/" + sProdQty;

            m_dtTable_ExcludProd.Rows.Add(dtRow);
        }

        /// <summary>
        /// Logs one problem for an order; midx holds the order number, not a voucher index.
        /// </summary>
        private void SetErrDataTable(System.Data.DataRow _nRow, string _sMsg)
        {
            System.Data.DataRow dtRow = m_dtTable_Err.NewRow();
            dtRow["midx"] = _nRow["orderNo"].ToString();
            dtRow["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(dtRow);
        }

        /// <summary>
        /// Shows the batch's error log with the summary line.
        /// </summary>
        private void ShowErrDataTable(string _sMsg)
        {
            SLinkerErrDialog dlg = new SLinkerErrDialog(3);
            dlg.m_dtTable = m_dtTable_Err;
            dlg.m_TotalMsg = _sMsg;
            dlg.Owner = this.Owner;
            dlg.ShowDialog();
        }
        #endregion

        #region 수금
        /// <summary>
        /// Creates the receipt for a new sale voucher. The amount is the shop's settlePrice under
        /// sync type 0, otherwise the sum of the saved sale_d totals for _iSaleKey. The payment
        /// method from GetPayMethodSetting decides which code columns are set.
        /// </summary>
        private void SaveRecv(int _iSaleKey, System.Data.DataRow nRow, System.DateTime _DestDate, System.Data.DataRow _nRow_Cust, int _iCharge_code = 0)
        {
            RecvPayTable recvTable = new RecvPayTable(GVar.Db);
            System.Data.DataTable dt = null;

            // Ensures the shop's card, virtual-account and transfer entries exist for the
            // customer's office before the receipt is built.
            SetReceiptCode(int.Parse(_nRow_Cust["ocode"].ToString()));

            string sQuery = string.Empty;
            double dTotal = 0;

            double dDPoint = 0;
            double dSPoint = 0;

            if (m_iSyncType == 0)
            {
                dTotal = double.Parse(nRow["settlePrice"].ToString());
            }
            else
            {
                sQuery = "";
                sQuery = "SELECT";
                sQuery += " IFNULL(SUM(a.tot_amt),0) AS tot_amt ";
                sQuery += " FROM sale_d AS a";
                sQuery += " WHERE";
                sQuery += " a.midx = " + _iSaleKey.ToString() + "";

                dTotal = double.Parse(GVar.Db.ExecuteScalar(sQuery));
            }

            sQuery = string.Empty;

            // Copying keeps the template empty for the next order; the new row added by GetNewRow
            // is then Rows[0].
            if (m_dtTableRecTemp != null)
            {
                dt = m_dtTableRecTemp.Copy();
            }
            else
            {
                return;
            }

            recvTable.GetNewRow(dt);
            dt.Rows[0].AcceptChanges();

            System.Data.DataRow row = dt.Rows[0];

            // cur_recvbl is the customer's receivable minus this receipt, so a receivable of
            // 100000 and a receipt of 30000 give "70000".
            TableBase.ChangedAssign(row, "cur_recvbl", this.Get_cur(_nRow_Cust["code"].ToString(), dTotal));
            TableBase.ChangedAssign(row, "ocode", int.Parse(_nRow_Cust["ocode"].ToString()));

            // A missing payment date, or the all-zero date text, falls back to the voucher date;
            // otherwise only the date part is kept.
            if (nRow["paymentDt"] == System.DBNull.Value || nRow["paymentDt"].ToString() == "0000-00-00 00:00:00")
            {
                TableBase.ChangedAssign(row, "dealdate", _DestDate);
            }
            else
            {
                TableBase.ChangedAssign(row, "dealdate", System.Convert.ToDateTime(nRow["paymentDt"].ToString()).ToString("yyyy-MM-dd"));
            }

            TableBase.ChangedAssign(row, "ccode", int.Parse(_nRow_Cust["code"].ToString()));
            TableBase.ChangedAssign(row, "gcode", 0);

            string sCode = string.Empty;
            string sText = string.Empty;
            double dFee = 0;
            int iDealType = this.GetPayMethodSetting(nRow, out sCode, out sText, out dFee);

            TableBase.ChangedAssign(row, "dealtype", iDealType);
            if (iDealType == 1)
            {
                TableBase.ChangedAssign(row, "fee", dFee);
                TableBase.ChangedAssign(row, "card_code", sCode);
                TableBase.ChangedAssign(row, "subcode", sCode);
                TableBase.ChangedAssign(row, "submemo", sText);
            }
            else if (iDealType == 2)
            {
                TableBase.ChangedAssign(row, "fee", dFee);
                TableBase.ChangedAssign(row, "bankbook_code", sCode);
                TableBase.ChangedAssign(row, "subcode", sCode);
                TableBase.ChangedAssign(row, "submemo", sText);
            }
            else if (iDealType == 3)
            {
                TableBase.ChangedAssign(row, "fee", dFee);
                TableBase.ChangedAssign(row, "billnote_code", sCode);
                TableBase.ChangedAssign(row, "subcode", sCode);
                TableBase.ChangedAssign(row, "submemo", sText);
            }

            TableBase.ChangedAssign(row, "amount", dTotal);
            TableBase.ChangedAssign(row, "dc", 0);
            TableBase.ChangedAssign(row, "usepoint", dDPoint);
            TableBase.ChangedAssign(row, "total", dTotal);
            TableBase.ChangedAssign(row, "savepoint", dSPoint);
            TableBase.ChangedAssign(row, "charge_code", _iCharge_code);
            TableBase.ChangedAssign(row, "remarks", "고도몰4 주문번호 : " + nRow["orderNo"].ToString());
            TableBase.ChangedAssign(row, "dealidx", _iSaleKey);
            TableBase.ChangedAssign(row, "input_type", DataInputPath.BASIC);
            TableBase.ChangedAssign(row, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(row, "data_creator_name", GVar.LoginUser.UserName);
            TableBase.ChangedAssign(row, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(row, "data_updater_name", GVar.LoginUser.UserName);

            // The account update runs only after the receipt row is inserted.
            if (recvTable.InsertRow_Biz(row, true, BizMode.SALE, false))
            {
                recvTable.SetAccount(GVar.Db, dt, BizMode.SALE, SaveMode.ADDNEW, -1, false, false);
            }
        }

        // 결제방법 검색
        private int GetPayMethodSetting(System.Data.DataRow nRow, out string sCode, out string sText, out double dFee)
        {
            sCode = string.Empty;
            sText = string.Empty;
            dFee = 0;

            // Returns 0 (no payment method) unless every step resolves: settleKind exists, maps to
            // a method name, has a configured type of 1 card, 2 bankbook or 3 bill note for this
            // key, and the configured item exists. On success the code, name and fee are returned,
            // with a fee only for cards.
            if (nRow == null || nRow.Table.Columns.Contains("settleKind") == false)
            {
                return 0; // 없으면 외상
            }

            // 치환자 추출
            string sPayMethodType = Godo5PayMethodWindow.GetMethodName(nRow["settleKind"].ToString());
            if (sPayMethodType == null)
            {
                return 0; // 없으면 외상
            }

            int iGodoSettingKey = ((this.cmbGodo5_Key.SelectedValue == null) ? 0 : GMod.ConvertToInt(this.cmbGodo5_Key.SelectedValue));
            int iPayMethodType = GMod.ConvertToInt(GVar.ConfigDB.GetValue(Godo5PayMethodWindow.GetOptionName(sPayMethodType, "결제방법", iGodoSettingKey), "0"));
            string sPayMethodName = string.Empty;
            string sPayMethodTable = string.Empty;
            switch (iPayMethodType)
            {
                case 1:
                    sPayMethodName = "카드";
                    sPayMethodTable = "credit_card";
                    break;

                case 2:
                    sPayMethodName = "통장";
                    sPayMethodTable = "bankbook";
                    break;

                case 3:
                    sPayMethodName = "어음";
                    sPayMethodTable = "billnote";
                    break;

                default:
                    return 0; // 없으면 외상
            }

            string sPayMethodSelectedValue = GVar.ConfigDB.GetValue(Godo5PayMethodWindow.GetOptionName(sPayMethodType, sPayMethodName, iGodoSettingKey), "0");
            string sPayMethodQuery = string.Empty;
            // Cards and bankbooks are found by numeric nidx, bill notes by their text code.
            if (iPayMethodType != 3)
            {
                // 해당하는 결제방법 실재 체크
                sPayMethodQuery = "SELECT nidx AS code, name";
                sPayMethodQuery += iPayMethodType == 1 ? ", fee" : ", 0 AS fee";
                sPayMethodQuery += " FROM " + sPayMethodTable;
                sPayMethodQuery += " WHERE nidx = " + GMod.ConvertToInt(sPayMethodSelectedValue).ToString();
            }
            else
            {
                // 어음은 약간 다름
                sPayMethodQuery = "SELECT code AS code, code AS name, 0 AS fee";
                sPayMethodQuery += " FROM " + sPayMethodTable;
                sPayMethodQuery += " WHERE code = '" + sPayMethodSelectedValue.Replace("'", "''") + "'";
            }

            System.Data.DataTable dt = GVar.Db.GetDataTable(sPayMethodQuery);
            if (dt == null || dt.Rows.Count == 0)
            {
                return 0; // 없으면 외상
            }

            sCode = dt.Rows[0]["code"].ToString();
            sText = dt.Rows[0]["name"].ToString();
            dFee = GMod.ConvertToDouble(dt.Rows[0]["fee"]);
            return iPayMethodType;
        }

        /// <summary>
        /// Builds the receive layout with its joined name columns; the nidx = -1 condition is there
        /// to fetch the columns with no rows.
        /// </summary>
        private void LoadDataReceipt()
        {
            m_dtTableRecTemp = null;

            string sQuery = " select ";
            sQuery += " m.nidx, m.dealdate, ";
            sQuery += " m.ocode, m.ccode, c.comp_alias, c.comp_name, ";
            sQuery += " m.amount, m.total, m.dc, m.dealtype, ";
            sQuery += " m.fee, m.subcode, m.submemo, ";
            sQuery += " m.expiredate, m.charge_code, ";
            sQuery += " e3.name as charge_name, m.remarks, ";
            sQuery += " m.dealidx, m.input_type, ";
            sQuery += " m.billnote_code, bi.code as billnote_name, ";
            sQuery += " m.card_code, cc.name as card_name, ";
            sQuery += " m.bankbook_code, bb.name as bank_name, ";
            sQuery += " m.`savepoint`, ";
            sQuery += " m.usepoint, ";
            sQuery += " m.amount + m.dc + m.usepoint as oldtot, ";
            sQuery += " m.usepoint - m.`savepoint` as oldpoint, m.gcode, ct.const_name as const_name, m.accountbook_code, m.data_creator, e2.name as data_creator_name, ";
            sQuery += " m.data_updater, e3.name as data_updater_name, ";
            sQuery += " m.data_updated, m.data_created, c.cur_arrear - c.cur_recvbl as cur_arrear, c.cur_recvbl - c.cur_arrear  as cur_recvbl, m.ret_pair_nidx, m.approvaltype, 0 as vat, '00' as allot, m.changemoney, m.userstype from receive as m ";
            sQuery += " inner join customers as c on m.ccode = c.code ";
            sQuery += " left join employees as e1 on m.data_updater = e1.code ";
            sQuery += " left join employees as e2 on m.data_creator = e2.code ";
            sQuery += " left join employees as e3 on m.charge_code = e3.code ";
            sQuery += " LEFT JOIN billnote as bi ON m.billnote_code = bi.code ";
            sQuery += " LEFT JOIN credit_card as cc on m.card_code = cc.nidx ";
            sQuery += " LEFT JOIN bankbook as bb on m.bankbook_code = bb.nidx ";
            sQuery += " LEFT JOIN constrt as ct ON m.gcode = ct.code ";
            sQuery += " where m.nidx = -1 ";

            m_dtTableRecTemp = GVar.Db.GetDataTable(sQuery);
        }

        /// <summary>
        /// Reloads the three shop payment entries of credit_card for the office (biztype 1, fixed
        /// names), clearing the cached values first. Each missing entry is created by
        /// InsertReceiptCode, so the first receipt for an office adds up to three rows.
        /// </summary>
        private void SetReceiptCode(int _iOcode)
        {
            string query = string.Empty;
            System.Data.DataTable dt = null;
            m_sShopCardCode = string.Empty;
            m_sShopCardText = string.Empty;
            m_dShopCardFee = 0;

            m_sShopVirtualCode = string.Empty;
            m_sShopVirtualText = string.Empty;
            m_dShopVirtualFee = 0;

            m_sShopTransCode = string.Empty;
            m_sShopTransText = string.Empty;
            m_dShopTransFee = 0;

            query = "";
            query = "SELECT a.*";
            query += " FROM credit_card AS a";
            query += " WHERE";
            query += " a.ocode = " + _iOcode.ToString();
            query += " AND a.biztype = 1 "; // 비지니스 구분 - 1. 고도몰
            query += " AND a.name = '고도몰5카드'";

            dt = GVar.Db.GetDataTable(query);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    m_sShopCardCode = dt.Rows[0]["nidx"].ToString();
                    m_sShopCardText = dt.Rows[0]["name"].ToString();
                    m_dShopCardFee = double.Parse(dt.Rows[0]["fee"].ToString());
                }
                else
                {
                    this.InsertReceiptCode(_iOcode, 0);
                }
            }
            else
            {
                this.InsertReceiptCode(_iOcode, 0);
            }
            dt = null;

            query = "";
            query = "SELECT a.*";
            query += " FROM credit_card AS a";
            query += " WHERE";
            query += " a.ocode = " + _iOcode.ToString();
            query += " AND a.biztype = 1 "; // 비지니스 구분 - 1. 고도몰
            query += " AND a.name = '고도몰5가상계좌'";

            dt = GVar.Db.GetDataTable(query);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    m_sShopVirtualCode = dt.Rows[0]["nidx"].ToString();
                    m_sShopVirtualText = dt.Rows[0]["name"].ToString();
                    m_dShopVirtualFee = double.Parse(dt.Rows[0]["fee"].ToString());
                }
                else
                {
                    this.InsertReceiptCode(_iOcode, 1);
                }
            }
            else
            {
                this.InsertReceiptCode(_iOcode, 1);
            }
            dt = null;

            query = "";
            query = "SELECT a.*";
            query += " FROM credit_card AS a";
            query += " WHERE";
            query += " a.ocode = " + _iOcode.ToString();
            query += " AND a.biztype = 1 "; // 비지니스 구분 - 1. 고도몰
            query += " AND a.name = '고도몰5계좌이체'";

            dt = GVar.Db.GetDataTable(query);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    m_sShopTransCode = dt.Rows[0]["nidx"].ToString();
                    m_sShopTransText = dt.Rows[0]["name"].ToString();
                    m_dShopTransFee = double.Parse(dt.Rows[0]["fee"].ToString());
                }
                else
                {
                    this.InsertReceiptCode(_iOcode, 2);
                }
            }
            else
            {
                this.InsertReceiptCode(_iOcode, 2);
            }
        }

        /// <summary>
        /// Returns the customer's current receivable minus _dTotal as text, or "0" when the
        /// customer is not found.
        /// </summary>
        private string Get_cur(string _ccode, double _dTotal)
        {
            string sQuery;
            double dRemain = 0;
            System.Data.DataTable Gdt;

            sQuery = " SELECT cur_arrear, cur_recvbl FROM customers ";
            sQuery += " WHERE code = " + int.Parse(_ccode).ToString();

            Gdt = GVar.Db.GetDataTable(sQuery);
            if (Gdt.Rows.Count > 0)
            {
                dRemain = double.Parse(Gdt.Rows[0]["cur_recvbl"].ToString()) - _dTotal;
            }

            return dRemain.ToString();
        }

        /// <summary>
        /// 고도몰수금항목 등록
        /// </summary>
        private void InsertReceiptCode(int _iOcode, int _iType)
        {
            // _iType 0, 1 and 2 create the card, virtual-account and transfer entries with fee 0,
            // and on success cache their new nidx.
            string query = string.Empty;
            CreditCardTable cardTable = new CreditCardTable(GVar.Db);

            System.Data.DataTable dt = null;

            query = " select ";
            query += " a.nidx,  ";
            query += " a.ocode,  ";
            query += " a.biztype,  ";
            query += " a.name, ";
            query += " a.cardnumber, ";
            query += " a.fee, ";
            query += " a.setday, ";
            query += " a.remarks, ";
            query += " a.hidden, ";
            query += " a.data_created, ";
            query += " a.data_creator, ";
            query += " a.data_updated, ";
            query += " a.data_updater, ";
            query += " c.name as data_creator_name, ";
            query += " d.name as data_updater_name ";

            if (GVar.ConfigDB.AddonCardBuyReport)
            {
                query += ", a.aType, a.loginType, a.abCert, a.abCertPass, a.abID, a.abPwd, a.uIDNum";
                query += ", a.sToMemo, a.drive, a.sbType, a.resultType, a.edate, a.cardcode";
            }
            query += " from  ";
            query += " credit_card a  ";
            query += " left join employees c on a.data_creator = c.code ";
            query += " left join employees d on a.data_updater = d.code ";

            query += " WHERE a.nidx = -1";

            // The nidx = -1 query gives an empty credit_card layout; GetNewRow then adds the row
            // that is filled.
            dt = GVar.Db.GetDataTable(query);
            if (dt != null)
            {
                cardTable.GetNewRow(dt);

                System.Data.DataRow nRow = dt.Rows[0];
                TableBase.ChangedAssign(nRow, "ocode", _iOcode);
                TableBase.ChangedAssign(nRow, "biztype", 1);

                if (_iType == 0)
                {
                    TableBase.ChangedAssign(nRow, "name", "고도몰5카드");
                }
                else if (_iType == 1)
                {
                    TableBase.ChangedAssign(nRow, "name", "고도몰5가상계좌");
                }
                else if (_iType == 2)
                {
                    TableBase.ChangedAssign(nRow, "name", "고도몰5계좌이체");
                }

                TableBase.ChangedAssign(nRow, "remarks", "고도몰5전용 [카드/가상계좌/계좌이체] 코드값");
                TableBase.ChangedAssign(nRow, "data_creator", GVar.LoginUser.UserCode);
                TableBase.ChangedAssign(nRow, "data_creator_name", GVar.LoginUser.UserName);
                TableBase.ChangedAssign(nRow, "data_updater", GVar.LoginUser.UserCode);
                TableBase.ChangedAssign(nRow, "data_updater_name", GVar.LoginUser.UserName);

                if (GVar.ConfigDB.AddonCardBuyReport)
                {
                    // With AddonCardBuyReport the card code is stored as a database null.
                    TableBase.ChangedAssign(nRow, "cardcode", DBNull.Value);
                }

                nRow.AcceptChanges();

                if (cardTable.InsertRow(nRow, true))
                {
                    if (_iType == 0)
                    {
                        m_sShopCardCode = nRow["nidx"].ToString();
                        m_sShopCardText = "고도몰5카드";
                        m_dShopCardFee = 0;
                    }
                    else if (_iType == 1)
                    {
                        m_sShopVirtualCode = nRow["nidx"].ToString();
                        m_sShopVirtualText = "고도몰5가상계좌";
                        m_dShopVirtualFee = 0;
                    }
                    else if (_iType == 2)
                    {
                        m_sShopTransCode = nRow["nidx"].ToString();
                        m_sShopTransText = "고도몰5계좌이체";
                        m_dShopTransFee = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Sends the selected rows, as a copy, to the delivery import window. With no selection it
        /// passes null, and the message tells the user that every collected order is then targeted.
        /// </summary>
        private void TransDelivery()
        {
            System.Data.DataTable dtTable;

            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                dtTable = m_dtTable.Clone();
                foreach (object row in this.dataGrid1.SelectedItems)
                {
                    System.Data.DataRow nSGRow = (row as System.Data.DataRowView).Row;
                    dtTable.ImportRow(nSGRow);
                }
            }
            else
            {
                System.Windows.MessageBox.Show("선택한 주문내역이 없는경우\n\n샵링커에 수집된 모든 주문건을 대상으로 송장을 등록합니다.", Properties.Resources.Str01055);
                dtTable = null;
            }

            SLinkerDeliveryImportWindow dlg = new SLinkerDeliveryImportWindow();
            dlg.Owner = this.Owner;
            dlg.m_dtTable = dtTable;
            dlg.ShowDialog();
        }

        /// <summary>
        /// Enter with an invoice number converts the orders carrying that invoice to sales, then
        /// clears the selection and the box.
        /// </summary>
        private void txtSaleDelivery_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (this.txtSaleDelivery.Text.ToString() != string.Empty)
                {
                    this.SaleOrOrderDelivery(true, this.txtSaleDelivery.Text.ToString());
                    this.dataGrid1.UnselectAll();
                    this.txtSaleDelivery.Text = string.Empty;
                }
            }
        }
        /// <summary>
        /// Same as the sale version but converts to sale orders.
        /// </summary>
        private void txtOrderDelivery_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (this.txtOrderDelivery.Text.ToString() != string.Empty)
                {
                    this.SaleOrOrderDelivery(false, this.txtOrderDelivery.Text.ToString());
                    this.dataGrid1.UnselectAll();
                    this.txtOrderDelivery.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Converts every unmapped row whose delivery_invoice equals the scanned number. The whole
        /// grid is selected first, so all rows are candidates, and the batch uses the same dialog
        /// and Trans_Main as Trans.
        /// </summary>
        private void SaleOrOrderDelivery(bool _bSaleYn, string _sDeliveryNum)
        {
            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return;
            }

            this.dataGrid1.SelectAll();

            double dMaxValue;
            int iSuccCount;


            int iCount = 0;

            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object row in this.dataGrid1.SelectedItems)
                {
                    System.Data.DataRow nSGRow = (row as System.Data.DataRowView).Row;
                    // A first pass counts the matching rows so that a scan with no match stops
                    // before any dialog opens.
                    if (nSGRow["sale_midx"].ToString() == "" && nSGRow["ord_midx"].ToString() == "" && nSGRow["delivery_invoice"].ToString() == _sDeliveryNum)
                    {
                        iCount++;
                    }
                }
            }

            if (iCount == 0)
            {
                System.Windows.MessageBox.Show("해당 송장번호로 조회된 주문내역이 없거나\n\n이미 매출/주문 처리를 하였습니다.", "확인");
                return;
            }


            m_dtTable_Err.Clear();

            // Unlike TransValid, this always checks the orderer mapping, even when a linked
            // customer is set.
            if (!this.TransValid_Delivery(_sDeliveryNum))
                return;

            ShopMallOrderToSaleDialog dlg = new ShopMallOrderToSaleDialog(false, true, true);
            dlg.Owner = this.Owner;

            if (_bSaleYn == false)
            {
                dlg.m_bOrdYn = true;
            }

            dlg.m_iOcode = m_iOcode;

            System.DateTime destDate;
            int iDestDateType;
            int scode;

            Nullable<bool> dlgRes = dlg.ShowDialog();
            if (dlgRes != true)
                return;

            destDate = dlg.ResultDate;
            iDestDateType = dlg.ResultDateType;
            scode = dlg.ResultStorehouseCode;

            dMaxValue = double.Parse(this.dataGrid1.SelectedItems.Count.ToString());
            iSuccCount = 0;
            iCount = 0;

            ProgressDialog dlgProgress = new ProgressDialog();
            dlgProgress.Show(this.Owner, "주문자료처리중...", dMaxValue);
            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object row in this.dataGrid1.SelectedItems)
                {
                    System.Data.DataRow nSGRow = (row as System.Data.DataRowView).Row;
                    if (nSGRow["sale_midx"].ToString() == "" && nSGRow["ord_midx"].ToString() == "" && nSGRow["delivery_invoice"].ToString() == _sDeliveryNum)
                    {
                        dlgProgress.Increase();

                        iCount++;
                        if (this.Trans_Main(nSGRow, destDate, iDestDateType, scode, _bSaleYn))
                        {
                            iSuccCount++;
                        }
                    }
                }
            }
            dlgProgress.Close();

            // Success only when every attempted row succeeded; otherwise the error log is shown.
            if (iCount == iSuccCount)
            {
                FloatMsg.Show("※ 처리대상 " + iCount.ToString() + "건 중 " + iSuccCount.ToString() + "건 성공", this, false, 1000);
                this.dataGrid1.Focus();
            }
            else
            {
                this.ShowErrDataTable("※ 처리대상 " + iCount.ToString() + "건 중 " + iSuccCount.ToString() + "건 성공");
            }
        }

        /// <summary>
        /// Same checks as TransValid, limited to rows whose invoice matches the scanned number.
        /// </summary>
        private bool TransValid_Delivery(string _sDeliveryNum)
        {
            int iCount = 0;

            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("[매출/주문 넘김] 처리할 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            iCount = 0;

            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object row in this.dataGrid1.SelectedItems)
                {
                    System.Data.DataRow nSGRow = (row as System.Data.DataRowView).Row;
                    if (nSGRow["sale_midx"].ToString() == "" && nSGRow["ord_midx"].ToString() == "" && nSGRow["delivery_invoice"].ToString() == _sDeliveryNum)
                    {
                        if (this.GetGodo5_Cust_Valid(nSGRow) == -1)
                        {
                            System.Windows.MessageBox.Show("주문자명: [" + nSGRow["orderName"]?.ToString() + "]에 대한 거래처를 설정하지 않았습니다.", Properties.Resources.Str01055);
                            return false;
                        }

                        iCount++;
                    }
                }
            }

            if (iCount == 0)
            {
                System.Windows.MessageBox.Show("매출/주문으로 처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false) == false)
                return;

            this.TransDel();
        }

        #region 매핑삭제
        /// <summary>
        /// Deletes the vouchers and mappings of the selected rows. A row's sale and order mappings
        /// are separate targets, so one row mapped to both counts twice; full success shows a
        /// floating message, otherwise the error log.
        /// </summary>
        private void TransDel()
        {
            m_dtTable_Err.Clear();

            if (!this.TransDelValid())
                return;

            if (MsgBox.ShowYesNo("정말 선택한 주문자료와 연결된 [주문/매출] 매핑자료를" + "\n" + "삭제 하시겠습니까?" + "\n\n" + "매핑전 자료는 건너뜁니다.", "매핑삭제") == System.Windows.MessageBoxResult.No)
                return;

            double dMaxValue;
            int iSuccCount;
            int iCount;

            dMaxValue = double.Parse(this.dataGrid1.SelectedItems.Count.ToString());
            iSuccCount = 0;
            iCount = 0;

            ProgressDialog dlgProgress = new ProgressDialog();
            dlgProgress.Show(this.Owner, "매핑자료삭제중...", dMaxValue);
            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object row in this.dataGrid1.SelectedItems)
                {
                    System.Data.DataRow nSGRow = (row as System.Data.DataRowView).Row;
                    if (nSGRow["sale_midx"].ToString() != "")
                    {
                        dlgProgress.Increase();
                        iCount++;
                        if (this.SaleDel(nSGRow))
                        {
                            iSuccCount++;
                        }
                    }

                    if (nSGRow["ord_midx"].ToString() != "")
                    {
                        dlgProgress.Increase();
                        iCount++;
                        if (this.OrdDel(nSGRow))
                        {
                            iSuccCount++;
                        }
                    }
                }
            }
            dlgProgress.Close();

            if (iCount == iSuccCount)
            {
                FloatMsg.Show("※ 처리대상 " + iCount.ToString() + "건 중 " + iSuccCount.ToString() + "건 성공", this, false, 1000);
                this.dataGrid1.Focus();
            }
            else
            {
                this.ShowErrDataTable("※ 처리대상 " + iCount.ToString() + "건 중 " + iSuccCount.ToString() + "건 성공");
            }

        }

        /// <summary>
        /// Deletes the sale voucher mapped to a row and its mapping, then marks the row
        /// unprocessed. It refuses vouchers dated on or before the last closing date, or whose
        /// first detail has a tax invoice number.
        /// </summary>
        private bool SaleDel(System.Data.DataRow _nRow)
        {
            string query = string.Empty;
            int iNidx = GMod.ConvertToInt(_nRow["sale_midx"].ToString());

            System.Data.DataTable dt = null;
            query = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
            query += " FROM sale_m AS a";
            query += " INNER JOIN sale_d AS b ON a.midx = b.midx";
            query += " WHERE";
            query += " b.midx = " + iNidx.ToString();

            dt = GVar.Db.GetDataTable(query);
            if (dt == null)
            {
                SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                return false;
            }
            if (dt.Rows.Count == 0)
            {
                SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                return false;
            }

            if (System.DateTime.Compare((System.DateTime)dt.Rows[0]["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0)
            {
                SetErrDataTable(_nRow, "마감된 자료는 삭제불가");
                return false;
            }

            if (dt.Rows[0]["taxno"].ToString() != string.Empty)
            {
                SetErrDataTable(_nRow, "세금계산서가 발행된 자료는 삭제불가");
                return false;
            }

            SaleMstTable dbSaleMst = new SaleMstTable(GVar.Db, BizMode.SALE);
            TableBase dbSaleDet = new SaleDetTable(GVar.Db, BizMode.SALE);

            // Details are deleted one seq at a time; the first failure stops and leaves the rest
            // in place.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (!dbSaleDet.DeleteRow(iNidx.ToString(), dt.Rows[i]["seq"].ToString(), true))
                {
                    SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                    return false;
                }
            }

            // Once no sale_d row remains, the voucher's receipts are removed and the empty master
            // is deleted.
            if (GVar.Db.GetRowCount("sale_d", "midx = " + iNidx.ToString(), true) == 0)
            {
                this.DeleteReceive(iNidx.ToString());
                dbSaleMst.DeleteEmptyMaster(iNidx);
            }

            query = "DELETE FROM godo5_sale_m";
            query += " WHERE";
            query += " midx = " + iNidx.ToString();
            if (this.cmbGodo5_Key.SelectedValue == null)
            {
                query += " AND g5_kcode = -1";
            }
            else
            {
                query += " AND g5_kcode = " + this.cmbGodo5_Key.SelectedValue?.ToString() + "";
            }
            GVar.Db.ExecuteNonQuerySilent(query);

            _nRow["sale_trans"] = "미처리";
            _nRow["sale_midx"] = "";

            _nRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// Removes every receipt tied to the voucher. For each one it writes a log, adds its total
        /// back to the customer's receivable, updates the office balance when enabled, then deletes
        /// it. The loop stops at the first failed update or delete.
        /// </summary>
        private void DeleteReceive(string _sDealidx)
        {
            int iCcode = -1;
            double dTotal = 0;
            int iLogCode = -1;

            System.Data.DataTable dt = null;
            string query = string.Empty;
            query = "SELECT * FROM receive AS a WHERE a.dealidx = " + _sDealidx;
            dt = GVar.Db.GetDataTable(query);
            if (dt == null)
                return;

            if (dt.Rows.Count > 0)
            {
                RecvPayTable recvTable = new RecvPayTable(GVar.Db);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    System.Data.DataRow row = dt.Rows[i];

                    iCcode = int.Parse(row["ccode"].ToString());

                    dTotal = double.Parse(row["total"].ToString());
                    iLogCode = int.Parse(row["b_logcode"].ToString());

                    recvTable.WriteLog(null, BizMode.SALE, 2, int.Parse(row["nidx"].ToString()), 0, DataInputPath.GODO5_ORDER);
                    if (!this.Before_Customers_Update(iCcode, dTotal))
                        break;

                    if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        int iOcode = GMod.ConvertToInt(row["ocode"]);
                        OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, iCcode, iOcode, "recvbl", dTotal);
                    }

                    if (!recvTable.DeleteRow_Biz(row["nidx"].ToString(), false, BizMode.SALE, true, iLogCode, false)) break;
                }
            }
        }

        /// <summary>
        /// Adds the amount back to cur_recvbl; assigning data_updated to itself keeps that
        /// timestamp. Returns false when no row was updated.
        /// </summary>
        private bool Before_Customers_Update(int _ccode, double _total)
        {
            string sQuery = string.Empty;

            sQuery = "UPDATE customers SET ";
            sQuery += " cur_recvbl = cur_recvbl + " + _total.ToString();
            sQuery += " , data_updated = data_updated";     // 수정자정보는 건드리지 않음
            sQuery += "  where code = " + _ccode.ToString();


            if (sQuery != string.Empty && GVar.Db.ExecuteNonQuery(sQuery) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Undoes a partially written sale. No detail rows means only the master and mapping are
        /// removed; otherwise each detail is deleted, then the master once it is empty. A null
        /// query result leaves everything in place, and individual delete failures are ignored.
        /// </summary>
        private void SaleDelRollBack(System.Data.DataRow _nRow, int _iNidx)
        {
            string query = string.Empty;
            bool bMasterDel = false;
            System.Data.DataTable dt = null;
            query = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
            query += " FROM sale_m AS a";
            query += " INNER JOIN sale_d AS b ON a.midx = b.midx";
            query += " WHERE";
            query += " b.midx = " + _iNidx.ToString();

            dt = GVar.Db.GetDataTable(query);
            if (dt == null)
                return;
            if (dt.Rows.Count == 0)
            {
                bMasterDel = true;
            }

            SaleMstTable dbSaleMst = new SaleMstTable(GVar.Db, BizMode.SALE);
            TableBase dbSaleDet = new SaleDetTable(GVar.Db, BizMode.SALE);

            if (bMasterDel)
            {
                if (GVar.Db.GetRowCount("sale_d", "midx = " + _iNidx.ToString(), true) == 0)
                {
                    dbSaleMst.DeleteEmptyMaster(_iNidx);
                }

                query = "DELETE FROM godo5_sale_m";
                query += " WHERE";
                query += " midx = " + _iNidx.ToString();
                if (this.cmbGodo5_Key.SelectedValue == null)
                {
                    query += " AND g5_kcode = -1";
                }
                else
                {
                    query += " AND g5_kcode = " + this.cmbGodo5_Key.SelectedValue?.ToString() + "";
                }
                GVar.Db.ExecuteNonQuerySilent(query);
            }
            else
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    dbSaleDet.DeleteRow(_iNidx.ToString(), dt.Rows[i]["seq"].ToString(), true);
                }

                if (GVar.Db.GetRowCount("sale_d", "midx = " + _iNidx.ToString(), true) == 0)
                {
                    dbSaleMst.DeleteEmptyMaster(_iNidx);
                }

                query = "DELETE FROM godo5_sale_m";
                query += " WHERE";
                query += " midx = " + _iNidx.ToString();
                if (this.cmbGodo5_Key.SelectedValue == null)
                {
                    query += " AND g5_kcode = -1";
                }
                else
                {
                    query += " AND g5_kcode = " + this.cmbGodo5_Key.SelectedValue?.ToString() + "";
                }
                GVar.Db.ExecuteNonQuerySilent(query);
            }
        }
        #endregion

        #region 매출주문 매핑삭제
        /// <summary>
        /// Deletes the sale order mapped to a row, then its mapping, and marks the row unprocessed.
        /// There is no closing-date or tax check here. With AddonAllalor the mapping delete is also
        /// limited to this order number.
        /// </summary>
        private bool OrdDel(System.Data.DataRow _nRow)
        {
            string query = string.Empty;
            int iNidx = GMod.ConvertToInt(_nRow["ord_midx"].ToString());

            System.Data.DataTable dt = null;
            query = "SELECT b.midx, b.seq";
            query += " FROM sale_ord_m AS a";
            query += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
            query += " WHERE";
            query += " b.midx = " + iNidx.ToString();

            dt = GVar.Db.GetDataTable(query);
            if (dt == null)
            {
                SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                return false;
            }
            if (dt.Rows.Count == 0)
            {
                SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                return false;
            }

            SaleOrderMstTable dbSaleOrdMst = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
            TableBase dbSaleOrdDet = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (!dbSaleOrdDet.DeleteRow(iNidx.ToString(), dt.Rows[i]["seq"].ToString(), true))
                {
                    SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                    return false;
                }
            }
            if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + iNidx.ToString(), true) == 0)
            {
                dbSaleOrdMst.DeleteEmptyMaster(iNidx);
            }

            query = "DELETE FROM godo5_ord_m";
            query += " WHERE";
            query += " midx = " + iNidx.ToString();
            if (this.cmbGodo5_Key.SelectedValue == null)
            {
                query += " AND g5_kcode = -1";
            }
            else
            {
                query += " AND g5_kcode = " + this.cmbGodo5_Key.SelectedValue?.ToString() + "";
            }
            if (GVar.ConfigDB.AddonAllalor)
            {
                query += " AND orderNo = '" + _nRow["orderNo"].ToString().Replace("'", "''") + "'";
            }
            GVar.Db.ExecuteNonQuerySilent(query);

            _nRow["order_trans"] = "미처리";
            _nRow["ord_midx"] = "";

            _nRow.AcceptChanges();

            return true;
        }

        // 주문처리 중 오류 발생하여 생성된 전표 삭제
        private void OrdDelRollBack(System.Data.DataRow _nRow, int _iNidx)
        {
            string query = string.Empty;
            bool bMasterDel = false;
            System.Data.DataTable dt = null;

            query = "SELECT b.midx, b.seq";
            query += " FROM sale_ord_m AS a";
            query += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
            query += " WHERE";
            query += " b.midx = " + _iNidx.ToString();

            dt = GVar.Db.GetDataTable(query);
            if (dt == null)
                return;
            if (dt.Rows.Count == 0)
            {
                bMasterDel = true;
            }

            SaleOrderMstTable dbSaleOrdMst = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
            TableBase dbSaleOrdDet = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

            if (bMasterDel)
            {
                if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + _iNidx.ToString(), true) == 0)
                {
                    dbSaleOrdMst.DeleteEmptyMaster(_iNidx);
                }

                query = "DELETE FROM godo5_ord_m";
                query += " WHERE";
                query += " midx = " + _iNidx.ToString();
                if (this.cmbGodo5_Key.SelectedValue == null)
                {
                    query += " AND g5_kcode = -1";
                }
                else
                {
                    query += " AND g5_kcode = " + this.cmbGodo5_Key.SelectedValue?.ToString() + "";
                }
                GVar.Db.ExecuteNonQuerySilent(query);
            }
            else
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    dbSaleOrdDet.DeleteRow(_iNidx.ToString(), dt.Rows[i]["seq"].ToString(), true);
                }

                if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + _iNidx.ToString(), true) == 0)
                {
                    dbSaleOrdMst.DeleteEmptyMaster(_iNidx);
                }

                query = "DELETE FROM godo5_ord_m";
                query += " WHERE";
                query += " midx = " + _iNidx.ToString();
                if (this.cmbGodo5_Key.SelectedValue == null)
                {
                    query += " AND g5_kcode = -1";
                }
                else
                {
                    query += " AND g5_kcode = " + this.cmbGodo5_Key.SelectedValue?.ToString() + "";
                }
                GVar.Db.ExecuteNonQuerySilent(query);
            }
        }

        #endregion

        /// <summary>
        /// Confirms there is a result, a selection, and at least one mapped row. With
        /// AddonMelsavia, the distinct sale midx values of the selection are checked with
        /// IsValidChanged_SignupIng, and one vetoed voucher blocks the whole delete.
        /// </summary>
        private bool TransDelValid()
        {
            int iCount = 0;

            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("삭제할 주문자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            iCount = 0;

            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object row in this.dataGrid1.SelectedItems)
                {
                    System.Data.DataRow nSGRow = (row as System.Data.DataRowView).Row;
                    if (nSGRow["sale_midx"].ToString() != "" || nSGRow["ord_midx"].ToString() != "")
                    {
                        iCount++;
                    }
                }
            }

            // 매출자료 삭제 유효성 체크
            if (GVar.ConfigDB.AddonMelsavia)
            {
                System.Collections.Generic.List<string> saleDeleteInvalid = new System.Collections.Generic.List<string>();
                foreach (object row in this.dataGrid1.SelectedItems)
                {
                    System.Data.DataRow nSGRow = (row as System.Data.DataRowView).Row;
                    string sSaleMidx = nSGRow["sale_midx"].ToString();
                    if (sSaleMidx != "" && !saleDeleteInvalid.Contains(sSaleMidx))
                        saleDeleteInvalid.Add(sSaleMidx);
                }
                if (saleDeleteInvalid.Count > 0)
                {
                    bool bIsValid = (new SaleMstTable(GVar.Db, BizMode.SALE)).IsValidChanged_SignupIng(saleDeleteInvalid);
                    if (bIsValid == false)
                    {
                        System.Windows.MessageBox.Show("매출처리중인 전표가 있어서 [매출/주문]을 삭제처리할 수 없습니다.", Properties.Resources.Str01055);
                        return false;
                    }
                }
            }

            if (iCount == 0)
            {
                System.Windows.MessageBox.Show("[매출/주문]을 삭제처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Loads the selected key's partner key, API key, office and sync type. Defaults are set
        /// first: empty keys, the login office and sync type 0, which stay when no key is selected
        /// or no key row is found.
        /// </summary>
        private void SetApiCodeSetting()
        {
            string query = string.Empty;
            System.Data.DataTable dt = null;

            m_sPartner_key = string.Empty;
            m_sApi_key = string.Empty;
            m_iOcode = GVar.LoginUser.OfficeCode;
            m_iSyncType = 0;

            if (this.cmbGodo5_Key.SelectedValue == null)
                return;

            query = "SELECT a.partner_key, a.api_key, a.ocode, a.sync_type FROM godo5_key AS a";
            query += " WHERE";
            if (this.cmbGodo5_Key.SelectedValue == null)
            {
                query += " a.code = -1";
            }
            else
            {
                query += " a.code = " + this.cmbGodo5_Key.SelectedValue?.ToString();

            }

            dt = GVar.Db.GetDataTable(query);
            if (dt == null)
                return;
            if (dt.Rows.Count == 0)
                return;

            m_sPartner_key = dt.Rows[0]["partner_key"].ToString();
            m_sApi_key = dt.Rows[0]["api_key"].ToString();
            m_iOcode = int.Parse(dt.Rows[0]["ocode"].ToString());
            m_iSyncType = int.Parse(dt.Rows[0]["sync_type"].ToString());
        }

        /// <summary>
        /// Fetches the order's line details and prepares them for export. Each line with an allowed
        /// status is matched to a local product, which sets detail_pcode, name, option, tax type
        /// and pack sizes on it. Lines left without detail_pcode are skipped by the exporters.
        /// Returns true when at least one line got a product code.
        /// </summary>
        private bool GetGodo5TableValid(System.Data.DataRow _nRow, System.Data.DataRow _nRow_Cust, out System.Data.DataTable _dtReturn)
        {
            bool bReturn = false;
            bool bErr;
            string query = string.Empty;

            System.Data.DataTable dt = null;

            _dtReturn = null;

            // 고도몰 주문 상세정보 구하기
            _dtReturn = ModGodo5.GodoOrderSearchDetail(m_sPartner_key, m_sApi_key, _nRow["orderNo"].ToString(), "", "", "", "", "", "", "", false);
            // Under AddonAllalor a failed detail fetch returns false without an error row.
            if (_dtReturn == null)
            {
                if (GVar.ConfigDB.AddonAllalor == false)
                {
                    SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]에 상세자료를 가져오지 못하였습니다.");
                }
                return false;
            }
            if (_dtReturn.Rows.Count == 0)
            {
                if (GVar.ConfigDB.AddonAllalor == false)
                {
                    SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]에 상세자료를 가져오지 못하였습니다.");
                }
                return false;
            }

            for (int i = 0; i < _dtReturn.Rows.Count; i++)
            {
                System.Data.DataRow nGRow = _dtReturn.Rows[i];

                // Allowed statuses are p1, g1 to g4, d1, d2, s1 and p2, plus o1 for the three
                // listed users or with chkWaitPayAllow. Other lines are logged and skipped.
                if (nGRow["detail_orderStatusCode"].ToString() != "p1" && nGRow["detail_orderStatusCode"].ToString() != "g1" && nGRow["detail_orderStatusCode"].ToString() != "g2" && nGRow["detail_orderStatusCode"].ToString() != "g3" && nGRow["detail_orderStatusCode"].ToString() != "g4" && nGRow["detail_orderStatusCode"].ToString() != "d1" && nGRow["detail_orderStatusCode"].ToString() != "d2" && nGRow["detail_orderStatusCode"].ToString() != "s1" && nGRow["detail_orderStatusCode"].ToString() != "p2" && !(nGRow["detail_orderStatusCode"].ToString() == "o1" && (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "torsalin" || bool.Parse(m_cfgForm.GetValue("chkWaitPayAllow", "False")))))
                {
                    SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "], 상세주문번호 : [" + nGRow["detail_sno"].ToString() + "]는 자료를 처리할 주문상태가 아닙니다." + "\n처리가능주문상태 : 결제완료, 상품준비중, 구매발주, 상품입고, 상품출고, 배송중, 배송완료, 구매확정");
                    continue;
                }

                // Under AddonAllalor a p2 line needs a member-id customer. For others it is logged
                // and recorded in allalor_except_order; for member customers, a line already
                // recorded there is skipped.
                if (GVar.ConfigDB.AddonAllalor && nGRow["detail_orderStatusCode"].ToString() == "p2")
                {
                    if (int.Parse(_nRow_Cust["synctype"].ToString()) == 0)
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "], 상세주문번호 : [" + nGRow["detail_sno"].ToString() + "]는 자료를 처리할 주문상태가 아닙니다." + "\n처리가능주문상태 : 결제완료, 상품준비중, 구매발주, 상품입고, 상품출고, 배송중, 배송완료, 구매확정");
                        this.InsertExceptOrd(_nRow["orderNo"].ToString(), nGRow["detail_sno"].ToString());
                        continue;
                    }
                    else
                    {
                        if (this.ExceptOrdYn(_nRow["orderNo"].ToString(), nGRow["detail_sno"].ToString()))
                        {
                            SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "], 상세주문번호 : [" + nGRow["detail_sno"].ToString() + "]는 자료는 수집에서 제외되었습니다." + "\n※ 수집시점에 [외상결제+회원ID미매핑]건은 계속수집제외");
                            continue;
                        }
                    }
                }

                bErr = false;
                dt = null;
                query = string.Empty;

                // The mapping lookup tries four keys in turn, each only when the previous gave
                // nothing: goods number with option, goods code with option, goods number alone,
                // then goods code alone. The option filter is added only when optionSno is not
                // "0".
                query = "SELECT b.code, b.code1, b.name, b.norm, b.tax_yn, b.packqty, b.bowlpackqty ";
                // For the three listed users, the join to product_d for the login office also
                // returns the exclusion flag, so a product without an office row is not found.
                if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "torsalin")
                {
                    query += ", d.g5_excludprod";
                }
                query += " FROM godo5_prod AS a";
                query += " INNER JOIN product_m AS b ON a.pcode = b.code";
                if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "torsalin")
                {
                    query += " INNER JOIN product_d AS d ON (b.code = d.pcode AND d.ocode=" + GVar.LoginUser.OfficeCode.ToString() + ") ";
                }
                query += " WHERE";
                if (this.cmbGodo5_Key.SelectedValue == null)
                {
                    query += " a.g5_kcode = -1";
                }
                else
                {
                    query += " a.g5_kcode = " + this.cmbGodo5_Key.SelectedValue?.ToString() + "";
                }
                query += " AND a.g5_pmcode = '" + nGRow["detail_goodsNo"].ToString().Replace("'", "''") + "'";
                if (nGRow["detail_optionSno"].ToString() != "0")
                {
                    query += " AND a.g5_pdcode = '" + nGRow["detail_optionSno"].ToString().Replace("'", "''") + "'";
                }

                dt = GVar.Db.GetDataTable(query);
                if (dt == null)
                {
                    bErr = true;
                }
                else if (dt.Rows.Count == 0)
                {
                    bErr = true;
                }

                if (bErr)
                {
                    dt = null;
                    query = string.Empty;
                    bErr = false;

                    query = "SELECT b.code, b.code1, b.name, b.norm, b.tax_yn, b.packqty, b.bowlpackqty ";
                    if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "torsalin")
                    {
                        query += ", d.g5_excludprod";
                    }
                    query += " FROM godo5_prod AS a";
                    query += " INNER JOIN product_m AS b ON a.pcode = b.code";
                    if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "torsalin")
                    {
                        query += " INNER JOIN product_d AS d ON (b.code = d.pcode AND d.ocode=" + GVar.LoginUser.OfficeCode.ToString() + ") ";
                    }
                    query += " WHERE";
                    if (this.cmbGodo5_Key.SelectedValue == null)
                    {
                        query += " a.g5_kcode = -1";
                    }
                    else
                    {
                            query += " a.g5_kcode = " + this.cmbGodo5_Key.SelectedValue?.ToString() + "";
                    }
                    query += " AND a.g5_pmcode = '" + nGRow["detail_goodsCd"].ToString().Replace("'", "''") + "'";
                    if (nGRow["detail_optionSno"].ToString() != "0")
                    {
                        query += " AND a.g5_pdcode = '" + nGRow["detail_optionSno"].ToString().Replace("'", "''") + "'";
                    }

                    dt = GVar.Db.GetDataTable(query);
                }

                if (dt == null)
                {
                    bErr = true;
                }
                else if (dt.Rows.Count == 0)
                {
                    bErr = true;
                }

                if (bErr)
                {
                    dt = null;
                    query = string.Empty;
                    query = "SELECT b.code, b.code1, b.name, b.norm, b.tax_yn, b.packqty, b.bowlpackqty ";
                    if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "torsalin")
                    {
                        query += ", d.g5_excludprod";
                    }
                    query += " FROM godo5_prod AS a";
                    query += " INNER JOIN product_m AS b ON a.pcode = b.code";
                    if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "torsalin")
                    {
                        query += " INNER JOIN product_d AS d ON (b.code = d.pcode AND d.ocode=" + GVar.LoginUser.OfficeCode.ToString() + ") ";
                    }
                    query += " WHERE";
                    if (this.cmbGodo5_Key.SelectedValue == null)
                    {
                        query += " a.g5_kcode = -1";
                    }
                    else
                    {
                            query += " a.g5_kcode = " + this.cmbGodo5_Key.SelectedValue?.ToString() + "";
                    }
                    query += " AND a.g5_pmcode = '" + nGRow["detail_goodsNo"].ToString().Replace("'", "''") + "'";

                    bErr = false;
                    dt = GVar.Db.GetDataTable(query);
                }

                if (dt == null)
                {
                    bErr = true;
                }
                else if (dt.Rows.Count == 0)
                {
                    bErr = true;
                }

                if (bErr)
                {
                    dt = null;
                    query = string.Empty;
                    query = "SELECT b.code, b.code1, b.name, b.norm, b.tax_yn, b.packqty, b.bowlpackqty ";
                    if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "torsalin")
                    {
                        query += ", d.g5_excludprod";
                    }
                    query += " FROM godo5_prod AS a";
                    query += " INNER JOIN product_m AS b ON a.pcode = b.code";
                    if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "torsalin")
                    {
                        query += " INNER JOIN product_d AS d ON (b.code = d.pcode AND d.ocode=" + GVar.LoginUser.OfficeCode.ToString() + ") ";
                    }
                    query += " WHERE";
                    if (this.cmbGodo5_Key.SelectedValue == null)
                    {
                        query += " a.g5_kcode = -1";
                    }
                    else
                    {
                            query += " a.g5_kcode = " + this.cmbGodo5_Key.SelectedValue?.ToString() + "";
                    }
                    query += " AND a.g5_pmcode = '" + nGRow["detail_goodsCd"].ToString().Replace("'", "''") + "'";

                    dt = GVar.Db.GetDataTable(query);
                }

                // chkMappingOut defaults to true, which skips unmapped lines instead of failing
                // the order.
                bool bMappingOut = bool.Parse(m_cfgForm.GetValue("chkMappingOut", "True"));

                // A 일반상품 line needs exactly one mapping. Otherwise it is logged, and it fails the
                // whole order only when chkMappingOut is off and the database user is one of four
                // listed names; for everyone else the line is skipped.
                if (nGRow["detail_type"].ToString() == "일반상품")
                {
                    if (dt == null)
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "], 상세주문번호 : [" + nGRow["detail_sno"].ToString() + "]에 매핑상품이 없기때문에 해당 상품은 건너뜁니다.");
                        if (bMappingOut || (!(GVar.Db.DbUser == "gain") && !(GVar.Db.DbUser == "gain5") && !(GVar.Db.DbUser == "torsalin") && !(GVar.Db.DbUser == "sampleuser")))
                        {
                            continue;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    if (dt.Rows.Count != 1)
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "], 상세주문번호 : [" + nGRow["detail_sno"].ToString() + "]에 매핑상품이 없기때문에 해당 상품은 건너뜁니다.");
                        if (bMappingOut || (!(GVar.Db.DbUser == "gain") && !(GVar.Db.DbUser == "gain5") && !(GVar.Db.DbUser == "torsalin") && !(GVar.Db.DbUser == "sampleuser")))
                        {
                            continue;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    nGRow["detail_pcode"] = dt.Rows[0]["code"].ToString();
                    nGRow["detail_pname"] = dt.Rows[0]["name"].ToString();
                    nGRow["detail_pnorm"] = dt.Rows[0]["norm"].ToString();
                    nGRow["detail_tax_type"] = dt.Rows[0]["tax_yn"].ToString();

                    nGRow["packqty"] = dt.Rows[0]["packqty"].ToString();
                    nGRow["bowlpackqty"] = dt.Rows[0]["bowlpackqty"].ToString();

                    nGRow.AcceptChanges();
                }
                else
                {
                    // Other line types without exactly one mapping still export, under product
                    // code 1 with the shop's goods and option names.
                    if (dt == null)
                    {
                        nGRow["detail_pcode"] = 1;
                        nGRow["detail_pname"] = nGRow["detail_goodsNm"].ToString();
                        nGRow["detail_pnorm"] = nGRow["detail_optionNm"].ToString();
                        nGRow.AcceptChanges();
                    }
                    else if (dt.Rows.Count == 1)
                    {
                        nGRow["detail_pcode"] = dt.Rows[0]["code"].ToString();
                        nGRow["detail_pname"] = dt.Rows[0]["name"].ToString();
                        nGRow["detail_pnorm"] = dt.Rows[0]["norm"].ToString();
                        nGRow["detail_tax_type"] = dt.Rows[0]["tax_yn"].ToString();

                        nGRow["packqty"] = dt.Rows[0]["packqty"].ToString();
                        nGRow["bowlpackqty"] = dt.Rows[0]["bowlpackqty"].ToString();

                        nGRow.AcceptChanges();
                    }
                    else
                    {
                        nGRow["detail_pcode"] = 1;
                        nGRow["detail_pname"] = nGRow["detail_goodsNm"].ToString();
                        nGRow["detail_pnorm"] = nGRow["detail_optionNm"].ToString();
                        nGRow.AcceptChanges();
                    }
                }

                // An excluded product is still exported; it is also listed for the file dump,
                // unless an edit table is active.
                if ((GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "torsalin") && dt != null && dt.Rows.Count > 0)
                {
                    int Prod_ExcludYn = GMod.ConvertToInt(dt.Rows[0]["g5_excludprod"]);
                    if (Prod_ExcludYn == 1 && m_dtTable_EditQty == null)
                    {
                        this.SetExcludProdDataTable(nGRow, _nRow_Cust, "");
                    }
                }
            }

            // Returns true only if some line was mapped, so an order whose lines were all skipped
            // fails in the callers.
            for (int i = 0; i < _dtReturn.Rows.Count; i++)
            {
                if (_dtReturn.Rows[i]["detail_pcode"].ToString() != "")
                {
                    bReturn = true;
                    break;
                }
            }

            return bReturn;
        }

        /// <summary>
        /// Finds the customer whose user_define1 equals the order's member id. It returns null for
        /// a guest order with an empty id, or when zero or several customers match. The row carries
        /// synctype 1, which switches line pricing to the member mode.
        /// </summary>
        private System.Data.DataRow GetGodo5_Cust_Allalor(System.Data.DataRow _nSLRow, bool _bValid = false)
        {
            string query = string.Empty;  // 질의문
            int Ccode = -1;
            System.Data.DataTable dt = null;
            System.Data.DataRow nRow = null;

            if (_nSLRow["memId"].ToString() == "")
                return null;

            query = "SELECT a.code FROM customers AS a WHERE";
            query += " a.user_define1 = @memid";

            dt = GVar.Db.GetDataTable(query, new System.Data.Common.DbParameter[] { GVar.Db.CreateDbParameter("@memid", _nSLRow["memId"].ToString()) });
            if (dt != null)
            {
                if (dt.Rows.Count == 1)
                {
                    Ccode = int.Parse(dt.Rows[0]["code"].ToString());
                }
            }

            if (Ccode == -1)
            {
                return null;
            }

            query = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no as price_no, 1 as synctype";
            query += " , a.charge_code";
            query += " FROM customers AS a";
            query += " WHERE ";
            query += " a.code = " + Ccode.ToString() + "";

            dt = GVar.Db.GetDataTable(query);
            if (dt == null)
                return null;
            if (dt.Rows.Count == 1)
            {
                nRow = dt.Rows[0];
            }

            return nRow;
        }

        /// <summary>
        /// Creates the receipt for a member-id order voucher. The amount is always the sum of the
        /// saved sale_ord_d totals, and, unlike SaveRecv, dealidx is not set.
        /// </summary>
        private void SaveRecv_Allalor(int _iOrdKey, System.Data.DataRow nRow, System.DateTime _DestDate, System.Data.DataRow _nRow_Cust, int _iCharge_code = 0)
        {
            RecvPayTable recvTable = new RecvPayTable(GVar.Db);
            System.Data.DataTable dt = null;

            SetReceiptCode(int.Parse(_nRow_Cust["ocode"].ToString()));

            double dTotal = 0;

            double dDPoint = 0;
            double dSPoint = 0;

            string sQuery = string.Empty;

            sQuery = "";
            sQuery = "SELECT";
            sQuery += " IFNULL(SUM(a.tot_amt),0) AS tot_amt";
            sQuery += " FROM sale_ord_d AS a";
            sQuery += " WHERE";
            sQuery += " a.midx = " + _iOrdKey.ToString() + "";

            // ExecuteScalar's text is parsed as a double; IFNULL turns a voucher with no lines
            // into 0.
            dTotal = double.Parse(GVar.Db.ExecuteScalar(sQuery));

            sQuery = string.Empty;

            if (m_dtTableRecTemp != null)
            {
                dt = m_dtTableRecTemp.Copy();
            }
            else
            {
                return;
            }

            recvTable.GetNewRow(dt);
            dt.Rows[0].AcceptChanges();

            System.Data.DataRow row = dt.Rows[0];

            TableBase.ChangedAssign(row, "cur_recvbl", this.Get_cur(_nRow_Cust["code"].ToString(), dTotal));
            TableBase.ChangedAssign(row, "ocode", int.Parse(_nRow_Cust["ocode"].ToString()));

            if (nRow["paymentDt"] == System.DBNull.Value || nRow["paymentDt"].ToString() == "0000-00-00 00:00:00")
            {
                TableBase.ChangedAssign(row, "dealdate", _DestDate);
            }
            else
            {
                TableBase.ChangedAssign(row, "dealdate", System.Convert.ToDateTime(nRow["paymentDt"].ToString()).ToString("yyyy-MM-dd"));
            }

            TableBase.ChangedAssign(row, "ccode", int.Parse(_nRow_Cust["code"].ToString()));
            TableBase.ChangedAssign(row, "gcode", 0);

            string sCode = string.Empty;
            string sText = string.Empty;
            double dFee = 0;
            int iDealType = this.GetPayMethodSetting(nRow, out sCode, out sText, out dFee);

            TableBase.ChangedAssign(row, "dealtype", iDealType);
            if (iDealType == 1)
            {
                TableBase.ChangedAssign(row, "fee", dFee);
                TableBase.ChangedAssign(row, "card_code", sCode);
                TableBase.ChangedAssign(row, "subcode", sCode);
                TableBase.ChangedAssign(row, "submemo", sText);
            }
            else if (iDealType == 2)
            {
                TableBase.ChangedAssign(row, "fee", dFee);
                TableBase.ChangedAssign(row, "bankbook_code", sCode);
                TableBase.ChangedAssign(row, "subcode", sCode);
                TableBase.ChangedAssign(row, "submemo", sText);
            }
            else if (iDealType == 3)
            {
                TableBase.ChangedAssign(row, "fee", dFee);
                TableBase.ChangedAssign(row, "billnote_code", sCode);
                TableBase.ChangedAssign(row, "subcode", sCode);
                TableBase.ChangedAssign(row, "submemo", sText);
            }

            TableBase.ChangedAssign(row, "amount", dTotal);
            TableBase.ChangedAssign(row, "dc", 0);
            TableBase.ChangedAssign(row, "usepoint", dDPoint);
            TableBase.ChangedAssign(row, "total", dTotal);
            TableBase.ChangedAssign(row, "savepoint", dSPoint);
            TableBase.ChangedAssign(row, "charge_code", _iCharge_code);
            TableBase.ChangedAssign(row, "remarks", "고도몰4 주문번호 : " + nRow["orderNo"].ToString());
            TableBase.ChangedAssign(row, "input_type", DataInputPath.BASIC);
            TableBase.ChangedAssign(row, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(row, "data_creator_name", GVar.LoginUser.UserName);
            TableBase.ChangedAssign(row, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(row, "data_updater_name", GVar.LoginUser.UserName);

            if (recvTable.InsertRow_Biz(row, true, BizMode.SALE, false))
            {
                recvTable.SetAccount(GVar.Db, dt, BizMode.SALE, SaveMode.ADDNEW, -1, false, false);
            }
        }

        /// <summary>
        /// Records an excluded order line once; an existing pair is left as it is.
        /// </summary>
        private void InsertExceptOrd(string _sOrderNo, string _sDetail_Sno)
        {
            string Query = string.Empty;

            if (GVar.Db.GetRowCount("allalor_except_order", "orderNo = '" + _sOrderNo.Replace("'", "''") + "' AND detail_sno = '" + _sDetail_Sno.Replace("'", "''") + "'", true) == 0)
            {
                Query = "INSERT INTO `allalor_except_order` (`orderNo`, `detail_sno`) VALUES (";
                Query += string.Format("'{0}', '{1}')", _sOrderNo.Replace("'", "''"), _sDetail_Sno.Replace("'", "''"));

                GVar.Db.ExecuteNonQuerySilent(Query);
            }
        }

        /// <summary>
        /// True when the order line was excluded earlier, which makes GetGodo5TableValid skip it on
        /// later runs.
        /// </summary>
        private bool ExceptOrdYn(string _sOrderNo, string _sDetail_Sno)
        {
            if (GVar.Db.GetRowCount("allalor_except_order", "orderNo = '" + _sOrderNo.Replace("'", "''") + "' AND detail_sno = '" + _sDetail_Sno.Replace("'", "''") + "'", true) > 0)
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
