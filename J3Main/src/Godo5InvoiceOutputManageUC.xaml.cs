/*
 * Searches orders through ModGodo5 for the site picked in cmbGodo5_Key and lists their detail
 * lines in dataGrid1. From that grid the user can set the status of selected lines to "d1" or
 * "d2", open an invoice import dialog, or create courier invoices through the ilogen methods and
 * print them. RefreshSheet is the hub: it reloads the site's keys, rebuilds the invoice-company
 * combo and replaces m_dtTable, which every action reads. Batch actions log failed lines in
 * m_dtTable_Err, which is cleared first, and show it when not every line succeeded. Invoice
 * creation fills m_sPrintinvoice, which IlogenInvoicePrint then splices into its IN clauses.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.Modules;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class Godo5InvoiceOutputManageUC : MdiChildCommon
    {
        /// <summary>
        /// Holds the result of the last search and is bound to dataGrid1. It is null before the
        /// first search and after the site changes, and the action methods read null as "nothing
        /// searched yet".
        /// </summary>
        System.Data.DataTable m_dtTable;
        private MjLib.IConfigManager m_cfgForm;             // 화면별 Config
        private MjLib.IConfigManager m_cfgGrid;             // Grid컬럼별 Config
        /// <summary>
        /// Set by SetApiCodeSetting from the selected site's godo5_key row and passed, with
        /// m_sApi_key, to every ModGodo5 call. Both are reset to empty when no site is selected or
        /// no row is found.
        /// </summary>
        private string m_sPartner_key = string.Empty;       // partner_key
        private string m_sApi_key = string.Empty;           // api_key
        /// <summary>
        /// Created in InitControls from the shop-linker error schema. Each row has "midx" (the
        /// order number) and "msg" (the API result text). It is cleared at the start of each batch,
        /// so the error dialog lists only that batch.
        /// </summary>
        private System.Data.DataTable m_dtTable_Err;        // 에러List
        /// <summary>
        /// Starts as the logged-in user's office code in SetApiCodeSetting and is replaced by the
        /// site row's ocode when a row is found.
        /// </summary>
        private int m_iOcode;                               // 2025-10-10 고도몰5 선택사이트 사업장코드

        /// <summary>
        /// Refreshed from GetGodo5KeyCcode whenever the selected site changes, and emptied when no
        /// site is selected.
        /// </summary>
        private string m_sCcode_Link;                                   // 특정사무소에서만 호출할 경우필요
        /// <summary>
        /// Set to "10" at the start of Edi_Ilogen_Print. Edi_Ilogen_After uses it for any detail
        /// line whose invoice company is empty or "0".
        /// </summary>
        private string m_sInvoiceCompanySno;            // 송장발행회사 코드
        /// <summary>
        /// Read from form config by InitFormConfig. When true, Edi_Ilogen_Print prints right after
        /// a batch that saved at least one invoice.
        /// </summary>
        private bool m_bAutoInvoicePrint;               // 일로젠 송장생성후 자동으로 송장인쇄실행

        /// <summary>
        /// A comma-separated list of single-quoted, SqlQuote-escaped invoice numbers, e.g. 'A1',
        /// 'B2'. IlogenInvoicePrint places it inside IN (...) clauses, and an empty value means
        /// there is nothing to print.
        /// </summary>
        private string m_sPrintinvoice;

        public Godo5InvoiceOutputManageUC()
        {
            InitializeComponent();

            // Per-user form config is keyed by this class's name. Grid config is keyed by that
            // config's ID, so the form config must be loaded first.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dtTable_Err = null;
            m_sCcode_Link = string.Empty;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before any combo or grid is set up.
            if (InitControls() == false)
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// Fills the site combo first, because m_sCcode_Link comes from its initial selection. Then
        /// fills the filter combos, restores saved view settings, shows or hides add-on controls
        /// and reads the print options. Returns false only when LoadedCommon fails.
        /// </summary>
        private bool InitControls()
        {
            if (LoadedCommon(m_cfgForm) == false)
                return false;

            FillComboBoxUtil.Fill(this.cmbGodo5_Key,
                J3Main.DbObject.Godo5KeyTable.GetFillComboBoxData(),
                FillComboBoxUtil.TopItemType.NONE, null);

            if (this.cmbGodo5_Key.SelectedValue == null)
            {
                this.m_sCcode_Link = string.Empty;
            }
            else
            {
                // The selected site value is parsed as an integer site code; a non-numeric value
                // would throw here.
                this.m_sCcode_Link = J3Main.DbObject.Godo5KeyTable.GetGodo5KeyCcode(int.Parse(this.cmbGodo5_Key.SelectedValue.ToString()));
            }

            // Code lists 1, 2 and 3 fill the status, channel and search-type combos. Status and
            // channel get an ALL top item, which RefreshSheet recognises by the value "-1" and
            // sends as "no filter".
            FillComboBoxUtil.Fill(this.cmbOrderStatus,
                J3Main.DbObject.Godo5KeyTable.GetFillComboBoxData_Code(1),
                FillComboBoxUtil.TopItemType.ALL, null);

            FillComboBoxUtil.Fill(this.cmbOrderChannel,
                J3Main.DbObject.Godo5KeyTable.GetFillComboBoxData_Code(2),
                FillComboBoxUtil.TopItemType.ALL, null);

            FillComboBoxUtil.Fill(this.cmbSearchType,
                J3Main.DbObject.Godo5KeyTable.GetFillComboBoxData_Code(3),
                FillComboBoxUtil.TopItemType.NONE, null);

            // Restores the saved date-type index, defaulting to 0 (order date) when nothing was
            // saved.
            this.cmbDateType.SelectedIndex = int.Parse(m_cfgForm.GetValue("고도몰5날짜Type", "0"));

            this.dtpDate.ToDay();
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));

            InitSpread();

            // Copy gives this window its own table, so Clear and Rows.Add here never touch the
            // table returned by GetSLErrEmptyTable.
            m_dtTable_Err = J3Main.BaseClasses.ModShopLinker.GetSLErrEmptyTable().Copy();

            // Add-On 체크[송장출력시 기출력 체크하게 한다]
            if (GVar.ConfigDB.AddonAllalor == true)
            {
                this.chkInvoicePrint.Visibility = Visibility.Visible;
                if (m_cfgForm.GetValue("chkInvoicePrint", false.ToString()) == false.ToString())
                {
                    this.chkInvoicePrint.IsChecked = false;
                }
                else
                {
                    this.chkInvoicePrint.IsChecked = true;
                }
            }
            else
            {
                // Without the add-on, the box is also forced unchecked, not just hidden.
                this.chkInvoicePrint.Visibility = Visibility.Collapsed;
                this.chkInvoicePrint.IsChecked = false;
            }

            // Add-On 체크[일로젠]
            if (GVar.ConfigDB.AddonDeliveryilogen)
            {
                this.sp_ilogen.Visibility = Visibility.Visible;            // 2025-10-30 고도몰5 일로젠출력 버튼영역 표시여부
                this.btnPrintOption_ilogen.Visibility = System.Windows.Visibility.Visible;
                this.btnPrint_ilogen.Visibility = System.Windows.Visibility.Visible;
                this.btnEdi_ilogen.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.sp_ilogen.Visibility = Visibility.Collapsed;            // 2025-10-30 고도몰5 일로젠출력 버튼영역 표시여부
                this.btnPrintOption_ilogen.Visibility = System.Windows.Visibility.Collapsed;
                this.btnPrint_ilogen.Visibility = System.Windows.Visibility.Collapsed;
                this.btnEdi_ilogen.Visibility = System.Windows.Visibility.Collapsed;
            }

            // 양식설정 정보 추출
            InitFormConfig();

            return true;
        }

        private void InitSpread()
        {
            // Applies the saved grid layout in view mode with sum summaries. The goods-count
            // column then uses the configured quantity decimal places.
            dataGrid1.SetMjStyle(m_cfgGrid, this,
                MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW,
                MjWpfControls.MjDataGrid.CustomSummaryType.SUM);

            dataGrid1.SetColumnTypeNumber("detail_goodsCnt", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

            // Add-On 체크[일로젠]
            if (GVar.ConfigDB.AddonDeliveryilogen)
            {
                this.dataGrid1.Columns.GetColumnByFieldName("invoicenum").Visible = true;
                this.dataGrid1.Columns.GetColumnByFieldName("invoicenum").ShowInColumnChooser = false;
            }
            else
            {
                this.dataGrid1.Columns.GetColumnByFieldName("invoicenum").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("invoicenum").ShowInColumnChooser = false;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Three checks run in order, and the first failure closes the window: any site
            // registered for the API, a site present in the combo, and VIEW_OR_USE authority for
            // this screen.
            if (J3Main.BaseClasses.ModGodo5.CheckApiYn() == false)
            {
                MessageBox.Show("고도몰5 사이트가 등록되지 않았습니다."
                            + "\n\n환경설정 [일반>1-9.기타>고도몰5관련설정]에 사이트를 등록하여 주십시오.", J3Main.Properties.Resources.Str01055);
                this.Close();
            }
            else
            {
                if (this.cmbGodo5_Key.SelectedValue == null)
                {
                    MessageBox.Show("고도몰5 사이트에 사업장이 등록되지 않았습니다."
                                + "\n\n환경설정 [일반>1-9.기타>고도몰5관련설정]에서 등록하여 주십시오.", J3Main.Properties.Resources.Str01055);
                    this.Close();
                }
                else
                {
                    if (GVar.Auth.CheckAuth(GetType().Name, J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true, true) == false)
                    {
                        this.Close();
                    }
                }
            }
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves form settings and the grid layout, so the next open restores them.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F5 searches, F7 prints the grid, F8 exports to Excel and Escape closes. Each fires
            // only with no modifier keys, and Handled stops the key from reaching other controls.
            switch (e.Key)
            {
                case System.Windows.Input.Key.F5:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;
                case System.Windows.Input.Key.F7:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnPrint);
                        e.Handled = true;
                    }
                    break;
                case System.Windows.Input.Key.F8:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnExcel);
                        e.Handled = true;
                    }
                    break;
                case System.Windows.Input.Key.Escape:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the "(GV)PrintYn" right; without it the user only gets an information
            // message.
            if (GVar.Auth.GetValue("(GV)PrintYn", J3Main.DbObject.AuthorityType.VIEW_OR_USE) == false)
            {
                // 출력 권한이 없습니다
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);
                return;
            }

            MjWpfControls.MjDataGridPrintContent PrintContent = new MjWpfControls.MjDataGridPrintContent();

            PrintContent.Header.Title = this.Title;
            PrintContent.IsUseHeaderTop(0f);
            // The print header shows the searched date range, e.g. "(2024-01-01~2024-01-31)" built
            // from dtpDate's two texts.
            PrintContent.Header_Top.CenterText = "(" + dtpDate.Text1 + "~" + dtpDate.Text2 + ")";
            PrintContent.IsLandscape = true;

            dataGrid1.PrintDialog(PrintContent, false, null, true);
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
            // Shows a wait cursor while the search runs and restores the arrow afterwards.
            this.Cursor = Cursors.Wait;
            RefreshSheet();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Rebuilds the search from the current controls and replaces m_dtTable with a fresh
        /// result. Keys and the invoice-company combo are reloaded first, so a search always uses
        /// the site selected now, not the one from the last search.
        /// </summary>
        private void RefreshSheet()
        {
            SetApiCodeSetting();        // partner,key 추출
            SetGridCombo();                         // 그리드 콤보설정

            string sDateType = "order";

            string sDate1 = this.dtpDate.Text1;
            string sDate2 = this.dtpDate.Text2;
            string sOrderNo = string.Empty;
            string sSaleStatus = string.Empty;
            string sSaleChannel = string.Empty;
            string sSearchType = string.Empty;
            string sSearchKeyword = string.Empty;

            // Index 0 sends "order" and index 1 sends "modify"; any other index keeps the default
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
            // The ALL item has value "-1" and becomes an empty filter. For example, status ALL
            // with channel "x" sends an empty status and channel "x".
            if (this.cmbOrderStatus.SelectedValue.ToString() == "-1")
                sSaleStatus = string.Empty;
            else
                sSaleStatus = this.cmbOrderStatus.SelectedValue.ToString();
            if (this.cmbOrderChannel.SelectedValue.ToString() == "-1")
                sSaleChannel = string.Empty;
            else
                sSaleChannel = this.cmbOrderChannel.SelectedValue.ToString();
            // The keyword is sent only when a search type is chosen. With the "-1" type the text
            // box is ignored and both values stay empty.
            if (this.cmbSearchType.SelectedValue.ToString() == "-1")
            {
                sSearchType = string.Empty;
            }
            else
            {
                sSearchType = this.cmbSearchType.SelectedValue.ToString();
                sSearchKeyword = this.txtSearchKeyword.Text;
            }

            // The previous result is disposed before it is replaced, so only one search table is
            // held at a time.
            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = J3Main.BaseClasses.ModGodo5.GodoOrderSearchDetail(this.m_sPartner_key, this.m_sApi_key,
                                                                                sOrderNo,
                                                                                sDateType, sDate1, sDate2,
                                                                                sSaleStatus, sSaleChannel,
                                                                                sSearchType, sSearchKeyword,
                                                                                true);


            // The grid shows the new table directly. Status updates then change these same rows,
            // which keeps the grid in sync without another search.
            this.dataGrid1.ItemsSource = m_dtTable;
        }

        private void cmbGodo5_Key_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips events that have no previous item, such as the first selection right after the
            // combo is filled.
            if (e.RemovedItems.Count == 0) return;

            if (this.cmbGodo5_Key.SelectedValue == null)
            {
                this.m_sCcode_Link = string.Empty;
            }
            else
            {
                this.m_sCcode_Link = J3Main.DbObject.Godo5KeyTable.GetGodo5KeyCcode(int.Parse(this.cmbGodo5_Key.SelectedValue.ToString()));
            }

            // Dropping the result makes the action methods refuse to run until a new search. This
            // way, lines from one site are never sent with keys loaded for another site.
            if (m_dtTable != null)
                m_dtTable.Dispose();
            m_dtTable = null;
            this.dataGrid1.ItemsSource = m_dtTable;
        }

        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Saves the date type only when the user changes it, not on the first selection after
            // loading.
            if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("고도몰5날짜Type", this.cmbDateType.SelectedIndex.ToString());
        }

        private void txtOrderNo_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter runs the search. If that left no result table, focus returns to the
            // order-number box so the user can retype.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;

                if (m_dtTable == null)
                    txtOrderNo.Focus();
            }
        }

        private void cmbOrderStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing the status filter re-runs the search at once, but not for the first
            // selection after loading.
            if (e.RemovedItems.Count == 0) return;

            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void cmbOrderChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // Same as the status filter: a user change of the channel filter searches again.
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void cmbSearchType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // A new search type only matters with a keyword, so the search re-runs only when the
            // keyword box is not empty.
            if (this.txtSearchKeyword.Text != "")
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }
        }

        private void txtSearchKeyword_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter in the keyword box searches, and focus stays there when no result table was
            // produced.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;

                if (m_dtTable == null)
                    txtSearchKeyword.Focus();
            }
        }

        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            // Collapsed and Expanded both store the current state, so the next InitControls can
            // restore it with bool.Parse.
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void btnDeliverIng_Click(object sender, RoutedEventArgs e)
        {
            // Changing order status needs INPUT authority for this screen.
            if (GVar.Auth.CheckAuth(GetType().Name, J3Main.DbObject.AuthorityType.INPUT, false, true, true) == false)
            {
                return;
            }
            TransDeliverIng();
        }

        private void btnDeliverFinish_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.CheckAuth(GetType().Name, J3Main.DbObject.AuthorityType.INPUT, false, true, true) == false)
            {
                return;
            }
            // Like btnDeliverIng_Click, but sets the status to "d2".
            TransDeliverFinish();
        }

        private void btnDelivery_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.CheckAuth(GetType().Name, J3Main.DbObject.AuthorityType.INPUT, false, true, true) == false)
            {
                return;
            }
            // Keys are reloaded here because TransDelivery hands them straight to the import
            // dialog.
            SetApiCodeSetting();    // partner,key 추출
            TransDelivery();
        }

        // 배송처리(배송중)
        // d1
        private void TransDeliverIng()
        {
            m_dtTable_Err.Clear();

            if (TransDeliverValid() == false)
            {
                return;
            }

            if (MjLib.MsgBox.ShowYesNo("정말 선택한 주문자료의 주문상태를 [배송중]으로"
                                    + "  변경하시겠습니까?", "주문처리") == MessageBoxResult.No)
            {
                return;
            }

            // The selection count is kept as a double because the progress dialog takes a double
            // total, and it is compared with dProcCount at the end.
            double dDestCount = double.Parse(this.dataGrid1.SelectedItems.Count.ToString());
            double dProcCount = 0;

            MjWpfForms.ProgressDialog StateDlg = new MjWpfForms.ProgressDialog();
            StateDlg.Show(this.Owner, "주문상태 [배송중]변경중...", dDestCount);

            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                foreach (System.Data.DataRowView drv in this.dataGrid1.SelectedItems)
                {
                    System.Data.DataRow nRow = drv.Row;
                    this.Cursor = System.Windows.Input.Cursors.Wait;
                    // Any line that fails has already added a row to m_dtTable_Err inside the _Det
                    // call, so only successes are counted here.
                    if (TransDeliverIng_Det(nRow))
                        dProcCount++;
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                }
            }
            StateDlg.Close();

            if (dDestCount == dProcCount)
            {
                MjWpfForms.FloatMsg.Show("※ 처리대상 " + dDestCount.ToString() + "건 중 " + dProcCount.ToString() + "건 성공", this);
                this.dataGrid1.Focus();
            }
            else
            {
                ShowErrDataTable("※ 처리대상 " + dDestCount.ToString() + "건 중 " + dProcCount.ToString() + "건 성공");
            }
        }

        private bool TransDeliverIng_Det(System.Data.DataRow _nRow)
        {
            string sResultMsg = string.Empty;

            // Sends status "d1" for one detail line, identified by order number and detail sno,
            // and passes along the line's current invoice company and invoice number.
            if (J3Main.BaseClasses.ModGodo5.GodoOrderUpdate(this.m_sPartner_key, this.m_sApi_key, out sResultMsg,
                                                                "d1",
                                                                _nRow["orderNo"].ToString(), _nRow["detail_sno"].ToString(),
                                                                _nRow["detail_invoiceCompanySno"].ToString(), _nRow["detail_invoiceNo"].ToString(),
                                                                false) == false)
            {
                // On failure the local row is left unchanged, so the grid still shows the old
                // status for that line.
                SetErrDataTable(_nRow, sResultMsg);
                return false;
            }

            // The status text and code are both updated to match what the API accepted.
            // AcceptChanges then marks the row as unchanged, so the edit is not held as pending.
            _nRow["detail_orderStatus"] = "배송중";
            _nRow["detail_orderStatusCode"] = "d1";
            _nRow.AcceptChanges();

            return true;
        }

        // 배송처리(배송완료)
        // d2 배송완료
        private void TransDeliverFinish()
        {
            m_dtTable_Err.Clear();

            if (TransDeliverValid() == false)
            {
                return;
            }

            if (MjLib.MsgBox.ShowYesNo("정말 선택한 주문자료의 주문상태를 [배송완료]로"
                                    + " 변경하시겠습니까?", "주문처리") == MessageBoxResult.No)
            {
                return;
            }

            double dDestCount = double.Parse(this.dataGrid1.SelectedItems.Count.ToString());
            double dProcCount = 0;

            MjWpfForms.ProgressDialog StateDlg = new MjWpfForms.ProgressDialog();
            StateDlg.Show(this.Owner, "주문상태 [배송완료]변경중...", dDestCount);

            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                foreach (System.Data.DataRowView drv in this.dataGrid1.SelectedItems)
                {
                    System.Data.DataRow nRow = drv.Row;

                    this.Cursor = System.Windows.Input.Cursors.Wait;
                    if (TransDeliverFinish_Det(nRow))
                        dProcCount++;
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                }
            }
            StateDlg.Close();

            if (dDestCount == dProcCount)
            {
                MjWpfForms.FloatMsg.Show("※ 처리대상 " + dDestCount.ToString() + "건 중 " + dProcCount.ToString() + "건 성공", this);
                this.dataGrid1.Focus();
            }
            else
            {
                ShowErrDataTable("※ 처리대상 " + dDestCount.ToString() + "건 중 " + dProcCount.ToString() + "건 성공");
            }
        }

        private bool TransDeliverFinish_Det(System.Data.DataRow _nRow)
        {
            string sResultMsg = string.Empty;

            // Identical to TransDeliverIng_Det apart from status code "d2" and its matching status
            // text.
            if (J3Main.BaseClasses.ModGodo5.GodoOrderUpdate(this.m_sPartner_key, this.m_sApi_key, out sResultMsg,
                                                                "d2",
                                                                _nRow["orderNo"].ToString(), _nRow["detail_sno"].ToString(),
                                                                _nRow["detail_invoiceCompanySno"].ToString(), _nRow["detail_invoiceNo"].ToString(),
                                                                false) == false)
            {
                SetErrDataTable(_nRow, sResultMsg);
                return false;
            }

            _nRow["detail_orderStatus"] = "배송완료";
            _nRow["detail_orderStatusCode"] = "d2";
            _nRow.AcceptChanges();

            return true;
        }

        // 배송처리 유효성체크
        private bool TransDeliverValid()
        {
            // 주문조회 자료 없음
            if (this.m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            // 송장처리할 자료 없음
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("[배송중/배송완료]를 처리할 주문자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        // 송장일괄처리
        private void TransDelivery()
        {
            // 주문조회 자료 없음
            if (this.m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            // 송장처리할 자료 없음
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("송장등록할 주문자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            // 송장번호 엑셀 불러오기
            if (MjLib.MsgBox.ShowYesNo("정말 선택한 주문자료를 대상으로 송장처리[엑셀가져오기]창을"
                                    + "\n\n 호출 하시겠습니까?", "송장일괄처리", true) == MessageBoxResult.No)
            {
                return;
            }

            System.Data.DataTable dt = null;

            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                // Clone copies only the schema; ImportRow then adds each selected row's values, so
                // the dialog works on copies and not on the grid's rows.
                dt = this.m_dtTable.Clone();
                foreach (System.Data.DataRowView drv in this.dataGrid1.SelectedItems)
                {
                    System.Data.DataRow nRow = drv.Row;
                    dt.ImportRow(nRow);
                }
            }

            // dt stays null only when nothing is selected.
            if (dt == null)
            {
                MessageBox.Show("선택한 주문내역이 없습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            Godo5DeliveryImportWindow dlg = new Godo5DeliveryImportWindow
            {
                Owner = this.Owner,
                m_dtTable = dt,
                m_sGodo5_Key = cmbGodo5_Key.SelectedValue.ToString(),
                m_sPartner_key = m_sPartner_key,
                m_sApi_key = m_sApi_key
            };
            // Only a true result re-runs the search; cancelling keeps the current grid.
            if (dlg.ShowDialog() == true)
            {
                this.Cursor = Cursors.Wait;
                RefreshSheet();
                this.Cursor = Cursors.Arrow;
            }
        }

        // 에러 테이블에 행 추가
        private void SetErrDataTable(System.Data.DataRow _nRow, string _sMsg)
        {
            // The error row keys on the source row's "orderNo", so any table whose rows are passed
            // here must have that column.
            System.Data.DataRow nRow = m_dtTable_Err.NewRow();
            nRow["midx"] = _nRow["orderNo"].ToString();
            nRow["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(nRow);
        }

        private void ShowErrDataTable(string _sMsg)
        {
            // The dialog is modal and shows the collected errors together with the batch summary
            // text.
            new SLinkerErrDialog(3)
            {
                m_dtTable = m_dtTable_Err,
                m_TotalMsg = _sMsg,
                Owner = this.Owner
            }.ShowDialog();
        }

        // SQL 문자열 값 이스케이프
        private static string SqlQuote(string _sValue)
        {
            // Doubles backslashes and single quotes for use inside single-quoted SQL literals,
            // e.g. O'Neil\ becomes O''Neil\\. Backslashes are handled first so the quotes added
            // afterwards are not doubled again.
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Loads partner_key, api_key and ocode for the selected site from godo5_key. Every early
        /// return leaves both keys empty, because they are cleared before any lookup.
        /// </summary>
        private void SetApiCodeSetting()
        {
            string sBuf = string.Empty;
            System.Data.DataTable dTable = null;
            int iCode;

            m_sPartner_key = string.Empty;
            m_sApi_key = string.Empty;
            m_iOcode = GVar.LoginUser.OfficeCode;                   // 2025-10-10 고도몰5 선택사이트 사업장코드

            if (this.cmbGodo5_Key.SelectedValue == null)
            {
                return;
            }

            sBuf = "SELECT a.partner_key, a.api_key, a.ocode  FROM godo5_key AS a";
            sBuf += " WHERE";
            // The selected value becomes the code filter, e.g. "3" gives "a.code = 3". A value
            // that does not parse as an integer gives "a.code = -1" instead.
            if (this.cmbGodo5_Key.SelectedValue == null || int.TryParse(this.cmbGodo5_Key.SelectedValue.ToString(), out iCode) == false)
                sBuf += " a.code = -1";
            else
                sBuf += " a.code = " + iCode.ToString();

            dTable = GVar.Db.GetDataTable(sBuf);
            if (dTable == null)
            {
                return;
            }
            if (dTable.Rows.Count == 0)
            {
                return;
            }

            // Only the first row is used if the query returns more than one.
            m_sPartner_key = dTable.Rows[0]["partner_key"].ToString();
            m_sApi_key = dTable.Rows[0]["api_key"].ToString();
            m_iOcode = int.Parse(dTable.Rows[0]["ocode"].ToString());          // 2025-10-10 고도몰5 선택사이트 사업장코드
        }

        private void chkInvoicePrint_Click(object sender, RoutedEventArgs e)
        {
            // Saves the checkbox state at once, so InitControls can restore it next time.
            m_cfgForm.SetValue("chkInvoicePrint", this.chkInvoicePrint.IsChecked.ToString());
        }

        /// <summary>
        /// Rebuilds the invoice-company list for the selected site: an empty-code item is added by
        /// UNION to the site's godo5_delivery rows. The ItemsSource is cleared first, so the combo
        /// never keeps the previous site's list while the query runs.
        /// </summary>
        private void SetGridCombo()
        {
            string sBuf = string.Empty;
            System.Data.DataTable dTable = null;
            int iCode;

            this.cmbInvoiceCompany.ItemsSource = null;

            sBuf = "";

            sBuf = "SELECT a.code, a.name FROM (";
            sBuf += " SELECT '' code, '미지정' AS name FROM DUAL";
            sBuf += " UNION all";
            sBuf += " SELECT code, name";
            sBuf += " FROM godo5_delivery";
            sBuf += " WHERE";
            // The site code goes into the query the same way as in SetApiCodeSetting, with -1 used
            // when the value does not parse.
            if (this.cmbGodo5_Key.SelectedValue == null || int.TryParse(this.cmbGodo5_Key.SelectedValue.ToString(), out iCode) == false)
                sBuf += " g5_kcode = -1";
            else
                sBuf += " g5_kcode = " + iCode.ToString();
            sBuf += " ) AS a";
            sBuf += " ORDER BY a.code";

            dTable = GVar.Db.GetDataTable(sBuf);
            this.cmbInvoiceCompany.ItemsSource = dTable;
        }

        private void dataview_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            object oValue = e.Value;
            System.Data.DataRow nRow = ((System.Data.DataRowView)e.Row).Row;

            // Unchanged values are ignored. Any real edit is accepted at once, so the row is not
            // left marked as modified.
            if (e.OldValue == oValue || e.OldValue.Equals(oValue)) return;

            nRow.AcceptChanges();
        }

        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            // 일치리가 1건이면 자동으로 활성화 되도록한다
            if ( m_dtTable != null )
            {
                // When the search returned exactly one line, focusing the grid opens its editor at
                // once, unless an editor is already open.
                if ( m_dtTable.Rows.Count == 1 )
                {
                    if ( this.dataview.ActiveEditor == null )
                    {
                        this.dataview.ShowEditor();
                    }
                }
            }
        }

        private void dataview_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
            System.Data.DataRowView drv = (System.Data.DataRowView)e.Row;
            DevExpress.Xpf.Grid.GridColumn col = e.Column;
        }

        private void btnEDITest_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnPrintOption_ilogen_Click(object sender, RoutedEventArgs e)
        {
            // Opens the print-option dialog on the form config, then rereads the auto-print flag
            // so a changed setting applies to the next invoice batch.
            new Godo5InvoiceOutputOptionWindow(m_cfgForm, 0)
            {
                Owner = this.Owner
            }.ShowDialog();

            // 양식설정 정보 추출
            InitFormConfig();
        }

        /// <summary>
        /// bool.Parse accepts only "True" or "False", ignoring case, so the stored value must be
        /// one of them; the default is false.ToString().
        /// </summary>
        private void InitFormConfig()
        {
            // 송장인쇄 : 송장출력시 자동인쇄
            m_bAutoInvoicePrint = bool.Parse(m_cfgForm.GetValue("송장인쇄_송장출력시자동인쇄", false.ToString()));
        }

        /// <summary>
        /// Reprints invoices that already exist. It needs a search result and a selection, and
        /// collects the non-empty detail_invoiceNo values of the selected lines into
        /// m_sPrintinvoice.
        /// </summary>
        private void btnPrint_ilogen_Click(object sender, RoutedEventArgs e)
        {
            // 주문조회 자료가 없는경우
            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            // 대상송장번호 선택 체크
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("인쇄할 주문자료가 선택되지 않았습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            
            m_sPrintinvoice = string.Empty;
            foreach (System.Data.DataRowView drv in this.dataGrid1.SelectedItems)
            {
                System.Data.DataRow nRow = drv.Row;

                if (nRow["detail_invoiceNo"].ToString() != "")
                {
                    // Builds the quoted list, e.g. lines with "111", "" and "222" give '111',
                    // '222'. An empty invoice number is skipped, and a repeated number just
                    // appears twice in the IN list.
                    if (m_sPrintinvoice == "")
                    {
                        m_sPrintinvoice = "'" + SqlQuote(nRow["detail_invoiceNo"].ToString()) + "'";
                    }
                    else
                    {
                        m_sPrintinvoice = m_sPrintinvoice + ", '" + SqlQuote(nRow["detail_invoiceNo"].ToString()) + "'";
                    }
                }
            }

            // If none of the selected lines has an invoice number there is nothing to print, so
            // the user is told and the method stops.
            if (m_sPrintinvoice == "")
            {
                MessageBox.Show("송장번호가 있는 자료가 선택되지 않았습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            // 송장인쇄
            IlogenInvoicePrint();

        }

        private void btnEdi_ilogen_Click(object sender, RoutedEventArgs e)
        {
            // Creating courier invoices needs INPUT authority, a search result and a selection.
            // Only lines in allowed statuses are passed on to Edi_Ilogen_Print.
            if (GVar.Auth.CheckAuth(GetType().Name, J3Main.DbObject.AuthorityType.INPUT, false, true, true) == false)
            {
                return;
            }

            // 주문조회 자료가 없는경우
            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            // 대상주문번호 선택 체크
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("처리할 주문자료가 선택되지 않았습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            // 대상주문 정리
            System.Data.DataTable dtDest = null;
            System.Data.DataRow nRowDest;
            dtDest = m_dtTable.Clone();
            foreach (System.Data.DataRowView drv in this.dataGrid1.SelectedItems)
            {
                System.Data.DataRow nRow = drv.Row;

                // Only status codes p1, g1 to g4, d1, d2, s1 and p2 qualify; other selected lines
                // are dropped without a message. For example, selecting one line in g1 and one in
                // another status passes only the g1 line.
                if (nRow["detail_orderStatusCode"].ToString() == "p1" 
                    || nRow["detail_orderStatusCode"].ToString() == "g1" 
                    || nRow["detail_orderStatusCode"].ToString() == "g2"
                    || nRow["detail_orderStatusCode"].ToString() == "g3"
                    || nRow["detail_orderStatusCode"].ToString() == "g4"
                    || nRow["detail_orderStatusCode"].ToString() == "d1"
                    || nRow["detail_orderStatusCode"].ToString() == "d2"
                    || nRow["detail_orderStatusCode"].ToString() == "s1"
                    || nRow["detail_orderStatusCode"].ToString() == "p2")
                {
                    nRowDest = dtDest.NewRow();
                    // Each column is copied by name into a new row of the cloned table, so dtDest
                    // holds copies and the grid rows are not touched here.
                    for (int i = 0; i < m_dtTable.Columns.Count; i++)
                    {
                        nRowDest[m_dtTable.Columns[i].ColumnName] = nRow[m_dtTable.Columns[i].ColumnName];
                    }
                    dtDest.Rows.Add(nRowDest);
                }
            }

            // 대상 건이 없는경우
            if (dtDest.Rows.Count == 0)
            {
                MessageBox.Show("[송장출력]을 처리할 유효한 자료가 선택되지 않았습니다."
                                + "\n\n※ 송장출력이 가능한 주문상태 :" 
                                + "\n[결제완료], [상품준비중], [구매발주], [상품입고]"
                                + "\n[상품출고], [배송중], [배송완료], [구매확정], [외상결제]", J3Main.Properties.Resources.Str01055);
                return;
            }
            if (MjLib.MsgBox.ShowYesNo("정말 선택한 주문자료에 한해 송장출력을 하시겠습니까?"
                                    + "\n이미 송장번호가 있는경우에는 현재정보"
                                    + "\n기준으로 로젠택배사로 전송됩니다." 
                                    + "\n\n※ 송장출력이 가능한 주문상태 :"
                                    + "\n[결제완료], [상품준비중], [구매발주], [상품입고]"
                                    + "\n[상품출고], [배송중], [배송완료], [구매확정], [외상결제]", "송장출력[EDI연동]") == MessageBoxResult.No)
            {
                return;
            }

            Edi_Ilogen_Print(dtDest);

        }

        /// <summary>
        /// Builds courier rows from the chosen lines with ilogen_DeliveryTrans_Godo5. For each row
        /// it assigns an invoice number and a daily sequence, saves it through W_PHP_Tx_Order_Save,
        /// and on success stores it and updates the order lines. It then reports the results and
        /// can print straight away.
        /// </summary>
        private void Edi_Ilogen_Print(System.Data.DataTable _dtTable)
        {
            
            // 송장입력값
            m_sInvoiceCompanySno = "10";            // 디폴트=10:로젠

            string sBuf = string.Empty;

            // 송장정보 생성
            System.Data.DataTable dtDest = null;

            string sDateToday = string.Empty;
            string sDateConfig = string.Empty;
            int iBuf;

            // The stored date and today's date decide whether the daily sequence continues or
            // restarts.
            sDateConfig = GVar.ConfigDB.GetValue("송장접수일자", "");                                // 환경설정에서 불러오기
            sDateToday = DateTime.Now.ToString("yyyy-MM-dd");                                       // 오늘 일자 설정

            m_dtTable_Err.Clear();

            MjWpfForms.WaitDialog waitBox = new MjWpfForms.WaitDialog(this.Owner, "송장출력자료 생성중...");
            // The wait dialog covers only the building of courier rows; the per-row sending below
            // has its own progress dialog.
            bool bResult = J3Main.BaseClasses.ModGodo5.ilogen_DeliveryTrans_Godo5(_dtTable, out dtDest);
            waitBox.Close();
            // A true result with a null table does nothing at all: no message, no progress dialog
            // and no print.
            if (bResult)
            {
                if (dtDest != null)
                {
                    double dDestCount = double.Parse(dtDest.Rows.Count.ToString());
                    double dProcCount = 0;

                    // The print list is reset here, so only invoices saved in this batch can be
                    // auto-printed.
                    this.m_sPrintinvoice = string.Empty;
                    MjWpfForms.ProgressDialog StateDlg = new MjWpfForms.ProgressDialog();
                    StateDlg.Show(this.Owner, "송장출력[EDI연동]중...", dDestCount);

                    for (int i = 0; i < dtDest.Rows.Count; i++)
                    {
                        System.Data.DataRow nRow = dtDest.Rows[i];

                        // 송장번호 체크( 전송할때마다 송장번호 생성하여 자료테이블에 보낸다 )
                        if (nRow["invoice"].ToString() == "")
                        {
                            nRow["invoice"] = J3Main.BaseClasses.ModIlogen.GetSlipNo(true);
                        }
                        if (nRow["invoice"].ToString() == "")
                        {
                            nRow["invoice"] = J3Main.BaseClasses.ModIlogen.GetSlipNo(false);
                        }
                        // If both calls fail, the whole batch stops here. Rows already processed
                        // keep their saved invoices and status updates, and the later rows are not
                        // sent.
                        if (nRow["invoice"].ToString() == "")
                        {
                            MessageBox.Show("로젠택배사로 부터 송장번호를 부여받지 못하였습니다"
                                            + "\n\n확인 후 다시 시도하여 주십시오.", "확인");
                            StateDlg.Close();
                            return;
                        }

                        // 일자변경시 순번( 전송할때마다 송장순번 생성하여 자료테이블에 보낸다 )
                        if (sDateConfig == sDateToday)      // 같은일자
                        {
                            iBuf = int.Parse(GVar.ConfigDB.GetValue("송장NO", "0"));
                            iBuf++;
                        }
                        else
                        {
                            GVar.ConfigDB.SetValue("송장접수일자", sDateToday);
                            GVar.ConfigDB.SetValue("송장NO", "0");
                            sDateConfig = sDateToday;
                            iBuf = 1;
                        }

                        // The sequence goes into takesn, and IlogenInvoicePrint later orders
                        // printed invoices by it.
                        nRow["takesn"] = iBuf;
                        nRow.AcceptChanges();

                        sBuf = string.Empty;
                        // sBuf receives the result text from the save call and is logged as the
                        // error message when the save fails.
                        if (J3Main.BaseClasses.ModIlogen.W_PHP_Tx_Order_Save(nRow, out sBuf))
                        {
                            if (m_sPrintinvoice == "")
                            {
                                m_sPrintinvoice = "'" + SqlQuote(nRow["invoice"].ToString()) + "'";
                            }
                            else
                            {
                                m_sPrintinvoice = m_sPrintinvoice + ", '" + SqlQuote(nRow["invoice"].ToString()) + "'";
                            }
                            // The sequence is stored only after a successful save, so a failed
                            // row's number is reused by the next row.
                            GVar.ConfigDB.SetValue("송장NO", nRow["takesn"].ToString());        // 마지막처리 송장NO 저장
                            // useyn 2 marks a saved invoice, and only rows with useyn 2 are
                            // selected for printing.
                            nRow["useyn"] = 2;
                            nRow.AcceptChanges();

                            // 저장 성공시 테이블 입력, 마스터 업데이트
                            int iErrCount = m_dtTable_Err.Rows.Count;
                            Edi_Ilogen_After(nRow);
                            if (m_dtTable_Err.Rows.Count == iErrCount)
                                dProcCount++;
                        }
                        else
                        {
                            // On a failed save the error is logged and the invoice number is
                            // passed to BackInvoice.
                            SetErrDataTable(nRow, sBuf);
                            J3Main.DbObject.IlogenInvoiceTable.BackInvoice(nRow["invoice"].ToString());
                        }
                    }
                    StateDlg.Close();

                    // The summary compares successes with the number of courier rows, not with the
                    // number of grid lines selected.
                    if (dDestCount == dProcCount)
                    {
                        MjWpfForms.FloatMsg.Show("※ 처리대상 " + dDestCount.ToString() + "건 중 " + dProcCount.ToString() + "건 성공", this);
                        this.dataGrid1.Focus();
                    }
                    else
                    {
                        ShowErrDataTable("※ 처리대상 " + dDestCount.ToString() + "건 중 " + dProcCount.ToString() + "건 성공");
                    }

                    // 자동인쇄처리
                    if (m_sPrintinvoice != "")
                    {
                        if (m_bAutoInvoicePrint == true)
                        {
                            IlogenInvoicePrint();
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show("송장출력정보가 생성되지 않았습니다."
                                + "\n확인 후 다시 시도하여 주십시오.", "확인");
            }
        }

        // 송장입력정보 추출 Insert/Update
        private void Edi_Ilogen_After(System.Data.DataRow _nRow)
        {
            string sBuf = string.Empty;
            string sResult = string.Empty;
            string sBuf_CompanySno = string.Empty;
            string sBuf_StausCode = string.Empty;

            DbObject.IlogenInvoiceTable InvoiceTable = new DbObject.IlogenInvoiceTable(GVar.Db);

            // Insert, Update
            if (GVar.Db.GetRowCount("ilogen_invoice", "invoice = '" + SqlQuote(_nRow["invoice"].ToString()) + "'") == 0)
            {
                InvoiceTable.InsertRow(_nRow);
            }
            else
            {
                InvoiceTable.UpdateRow(_nRow);
            }

            // 주문서 연동처리 대상순번
            string[] _List;
            // detail_sno_temp holds the detail snos this invoice covers, separated by ';', e.g.
            // "101;102", so one invoice can update several order lines.
            _List = _nRow["detail_sno_temp"].ToString().Split(';');
            if (_List.Length == 0)
                return;

            for (int i = 0; i < _List.Length; i++)
            {
                sBuf = string.Empty;
                sBuf += "orderNo = '" + _nRow["orderNo"].ToString() + "'";
                sBuf += " AND detail_sno = '" + _List[i].ToString() + "'";
                // The matching grid row is found by order number and detail sno, and it is updated
                // only when exactly one row matches.
                System.Data.DataRow[] dr = m_dtTable.Select(sBuf);

                // 해당 row 업데이트
                if (dr.Length == 1)
                {
                    sBuf_StausCode = string.Empty;
                    sBuf_CompanySno = dr[0]["detail_invoiceCompanySno"].ToString();
                    sBuf_StausCode = dr[0]["detail_orderStatusCode"].ToString();

                    // A line without an invoice company, empty or "0", gets m_sInvoiceCompanySno.
                    if (sBuf_CompanySno == "" || sBuf_CompanySno == "0")         // 송장발행회사가 지정되지 않는 경우
                        sBuf_CompanySno = m_sInvoiceCompanySno;

                    // 배송중/배송완료/구매확정 인 경우 주문상태 유지( 송장번호 업데이트만 진행 ), 그외는 배송중으로
                    if (sBuf_StausCode == "d1" || sBuf_StausCode == "d2" || sBuf_StausCode == "s1")
                        sBuf_StausCode = dr[0]["detail_orderStatusCode"].ToString();
                    else
                        sBuf_StausCode = "d1";

                    if (J3Main.BaseClasses.ModGodo5.GodoOrderUpdate(this.m_sPartner_key, this.m_sApi_key, out sResult,
                                                                        sBuf_StausCode,
                                                                        dr[0]["orderNo"].ToString(), _List[i].ToString(),
                                                                        sBuf_CompanySno, _nRow["invoice"].ToString(),
                                                                        false) == true)
                    {
                        // The local row changes only after the API accepts the update, so the grid
                        // matches what was sent.
                        dr[0]["detail_invoiceCompanySno"] = sBuf_CompanySno;
                        dr[0]["detail_invoiceNo"] = _nRow["invoice"].ToString();
                        if (sBuf_StausCode == "d1")
                        {
                            dr[0]["detail_orderStatus"] = "배송중";
                            dr[0]["detail_orderStatusCode"] = "d1";
                        }
                        dr[0].AcceptChanges();
                    }
                    else
                    {
                        // Failures are logged against the grid row, which raises the error count
                        // that Edi_Ilogen_Print checks.
                        SetErrDataTable(dr[0], sResult);
                    }
                }
            }
        }

        // 송장인쇄
        private void IlogenInvoicePrint()
        {
            System.Data.DataTable dtDest;
            string sBuf = string.Empty;

            if (m_sPrintinvoice == string.Empty)
                return;

            // Add-On 사용시 기출력된 송장번호가 존재하는지 체크한다
            bool bYn = false;
            if (GVar.ConfigDB.AddonAllalor == true)
            {
                // Rows are grouped by their print flag and the groups with flag 1 are counted, so
                // the result is 0 or 1; 1 means at least one listed invoice was printed before.
                sBuf = "SELECT COUNT(*) AS cnt FROM(";
                sBuf += " SELECT a.invoiceno_printyn from sale_ord_d AS a";
                sBuf += " WHERE";
                sBuf += " a.invoiceno_det_moto IN (" + this.m_sPrintinvoice + ")";
                sBuf += " GROUP BY a.invoiceno_printyn) AS a";
                sBuf += " WHERE";
                sBuf += " a.invoiceno_printyn = 1";

                if (int.Parse(GVar.Db.ExecuteScalar(sBuf)) > 0)
                {
                    bYn = true;
                }

                if (bYn == true)
                {
                    // Answering No cancels the whole print, including invoices that were never
                    // printed.
                    if (MessageBox.Show("기출력된 송장번호가 존재합니다."
                                    + "\n\n그래도 출력하시겠습니까?", J3Main.Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    {
                        return;
                    }
                }
            }

            // 출력내역가져오기
            sBuf = "SELECT";
            sBuf += " a.invoice,";
            sBuf += " a.sndCustNm, a.sndTelNo, a.sndHandNo, a.sndZipCd, a.sndZipSeq, a.sndCustAddr1, a.sndCustAddr2,";
            sBuf += " a.rcvCustNm, a.rcvTelNo, a.rcvHandNo, a.rcvZipCd, a.rcvZipSeq, a.rcvCustAddr1, a.rcvCustAddr2,";
            sBuf += " a.goodsNm, a.a1, a.a2, a.a3, a.a4, a.a5, a.a6, a.a7, a.freightcode, a.takeDt, a.remarks,";
            sBuf += " a.rcvCustNm_Real, a.rcvTelNo_Real, a.rcvHandNo_Real, a.goodscnt, a.takesn, a.salesnm, a.bran_cd, a.bran_nm, a.sales_cd, a.sales_nm";
            // The printname_allalor column is requested only with the add-on, so the print code
            // must cope with it being absent.
            if (GVar.ConfigDB.AddonAllalor == true)
            {
                sBuf += ", a.printname_allalor";
            }
            sBuf += " FROM ilogen_invoice AS a ";
            sBuf += " WHERE ";
            sBuf += " a.invoice IN (" + this.m_sPrintinvoice + ")";
            // Only useyn 2 rows are loaded, ordered by takesn, so invoices print in the order they
            // were created.
            sBuf += " AND a.useyn = 2";
            sBuf += " ORDER BY a.takesn";
            dtDest = GVar.Db.GetDataTable(sBuf);

            if (dtDest != null && dtDest.Rows.Count > 0)
            {
                InvoicePrintInit(dtDest);

                // The print flag is set only after the preview window closes. Only rows still at 0
                // change, and data_updated is assigned its own value so just the flag moves.
                if (GVar.ConfigDB.AddonAllalor == true)
                {
                    sBuf = "UPDATE sale_ord_d AS a SET";
                    sBuf += " a.invoiceno_printyn = 1";
                    sBuf += " , a.data_updated = a.data_updated";
                    sBuf += " WHERE";
                    sBuf += " a.invoiceno_det_moto IN (" + this.m_sPrintinvoice + ")";
                    sBuf += " AND a.invoiceno_printyn = 0";
                    GVar.Db.ExecuteNonQuerySilent(sBuf);
                }
            }
        }

        // 송장인쇄 설정과 함께
        private void InvoicePrintInit(System.Data.DataTable _dtTable)
        {
            string sPrintName = string.Empty;

            PrintPreviewWindow printPreview = new PrintPreviewWindow(true);
            printPreview.Owner = Owner;

            // The system default queue name is used only when DrivePrintYn is true and no invoice
            // printer is saved in the settings; otherwise the name stays empty.
            if (GMod.DrivePrintYn())
            {
                System.Printing.LocalPrintServer printServer = new System.Printing.LocalPrintServer();
                sPrintName = printServer.DefaultPrintQueue?.FullName ?? string.Empty;
            }

            // A saved invoice printer always takes priority over the default queue.
            if (Properties.Settings.Default.Printer_Invoice == "")
            {
                printPreview.m_PrintName = sPrintName;
            }
            else
            {
                printPreview.m_PrintName = Properties.Settings.Default.Printer_Invoice;
            }


            printPreview.m_bPreviewSkip = false;
            printPreview.m_bAllalorInvoicePrintYn = true;

            this.Cursor = Cursors.Wait;
            J3Main.BaseClasses.ModGodo5.IlogenInvoicePrint(printPreview, _dtTable);
            this.Cursor = Cursors.Arrow;

            printPreview.ShowDialog();
        }

        /// <summary>
        /// Same preview setup as InvoicePrintInit, but it uses the Printer_ETax setting and draws
        /// its page with Print instead of the ilogen layout.
        /// </summary>
        private void btnInvoicePrint_Click(object sender, RoutedEventArgs e)
        {
            string sPrintName = string.Empty;

            PrintPreviewWindow printPreview = new PrintPreviewWindow(true);
            printPreview.Owner = Owner;

            if (GMod.DrivePrintYn())
            {
                System.Printing.LocalPrintServer printServer = new System.Printing.LocalPrintServer();
                sPrintName = printServer.DefaultPrintQueue.FullName;
            }

            if (Properties.Settings.Default.Printer_ETax == "")
            {
                printPreview.m_PrintName = sPrintName;
            }
            else
            {
                printPreview.m_PrintName = Properties.Settings.Default.Printer_ETax;
            }

            printPreview.m_bPreviewSkip = false;
            printPreview.m_bAllalorInvoicePrintYn = true;

            this.Cursor = Cursors.Wait;
            Print(printPreview);
            this.Cursor = Cursors.Arrow;

            printPreview.ShowDialog();
        }

        /// <summary>
        /// Lays out a single page: it clears the canvas, selects the page, draws the background
        /// barcodes and then draws the page into the preview.
        /// </summary>
        private void Print(PrintPreviewWindow _wnd)
        {
            // 페이지수
            _wnd.m_PageCount = 1;
            _wnd.InitializeDocument();

            // 미리보기를 페이지 수 만큼 반복한다.
            for (int i = 0; i < _wnd.m_PageCount; i++)
            {
                _wnd.pageCanvas.Children.Clear();                                   // PageCanvas 초기화
                _wnd.Document.CurrentPageIndex = i;                                 // 문서의 현재페이지를 i로 지정

                // 배경화면 그림
                Print_Background(_wnd);

                _wnd.DrawPage();                                    // 화면에 PageCanvas를 그린다
            }
        }

        /// <summary>
        /// Reads the top and left margins from PC config and renders three barcode reports to PNG
        /// files under the app's BarcodeImages folder. Each image is placed in a 40 by 22 box.
        /// idown takes the left-margin setting, so with margins 2 and 5 the first two Border
        /// arguments become 5 with 16, 48 and 78.
        /// </summary>
        private void Print_Background(PrintPreviewWindow _wnd)
        {
            string sFontFamily = string.Empty;
            sFontFamily = "HY견고딕";

            System.Windows.Media.Color cf = System.Windows.Media.Colors.Black;
            double iUp = 0, idown = 0;

            iUp = iUp + double.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_위쪽여백", "0"));
            idown = idown + double.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_왼쪽여백", "0"));

            DevExpress.XtraReports.UI.XtraReport report = null;
            string sFilePath = string.Empty;

            // Each barcode is built from a one-row query with num, name_1 and pce_bcode_1 columns,
            // which is the input this report takes.
            report = new J3Main.BaseClasses.Report.BarCodePrint_Receipt(GVar.Db.GetDataTable("SELECT 1 as num, 'dd' as name_1, '1234' as pce_bcode_1 FROM dual"), 0);
            sFilePath = AppDomain.CurrentDomain.BaseDirectory + "BarcodeImages\\";
            try
            {
                // DirectoryInfo.Create does nothing if the folder exists. An error is only written
                // to the console, and the export still runs and may then fail.
                var di = new System.IO.DirectoryInfo(sFilePath);
                di.Create();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            sFilePath += "1234.png";
            // The PNG is written under the barcode value's name, so each call overwrites the file
            // from the last run before it is placed on the page.
            report.ExportToImage(sFilePath);
            _wnd.Document.AddBorder(_wnd.Border(iUp + 3, idown + 11, 40, 22,
                                                sFilePath, cf, 40,
                                                TextAlignment.Center, true, true, false, true, true,
                                                sFontFamily, VerticalAlignment.Top,
                                                1, 1,
                                                "0", false, false, false, false));
            report = new J3Main.BaseClasses.Report.BarCodePrint_Receipt(GVar.Db.GetDataTable("SELECT 1 as num, 'dd' as name_1, '0000000000024' as pce_bcode_1 FROM dual"), 0);
            sFilePath = AppDomain.CurrentDomain.BaseDirectory + "BarcodeImages\\";
            try
            {
                var di = new System.IO.DirectoryInfo(sFilePath);
                di.Create();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            sFilePath += "0000000000024.png";
            report.ExportToImage(sFilePath);
            _wnd.Document.AddBorder(_wnd.Border(iUp + 3, idown + 43, 40, 22,
                                                sFilePath, cf, 40,
                                                TextAlignment.Center, true, true, false, true, true,
                                                sFontFamily, VerticalAlignment.Top,
                                                1, 1,
                                                "0", false, false, false, false));
            report = new J3Main.BaseClasses.Report.BarCodePrint_Receipt(GVar.Db.GetDataTable("SELECT 1 as num, 'dd' as name_1, '0000000000062' as pce_bcode_1 FROM dual"), 0);
            sFilePath = AppDomain.CurrentDomain.BaseDirectory + "BarcodeImages\\";
            try
            {
                var di = new System.IO.DirectoryInfo(sFilePath);
                di.Create();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            sFilePath += "0000000000062.png";
            report.ExportToImage(sFilePath);
            _wnd.Document.AddBorder(_wnd.Border(iUp + 3, idown + 73, 40, 22,
                                                sFilePath, cf, 40,
                                                TextAlignment.Center, true, true, false, true, true,
                                                sFontFamily, VerticalAlignment.Top,
                                                1, 1,
                                                "0", false, false, false, false));
        }
    }
}
