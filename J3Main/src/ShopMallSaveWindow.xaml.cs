/*
 * Edits one shop-mall order, addressed by the midx key in Code, and can turn it into a sales slip
 * with a receipt. Window_Loaded runs LoadDataTable to fill the one-row m_dtTable, then RefreshData
 * copies that row into the controls and RefreshData_Grid fills the line grid. Saving runs the
 * other way, through AssignData, IsValid and DbUpdate. A state number from 0 to 5, kept in
 * m_iFirstState and m_iAssignState, decides which fields AssignData writes and which checks
 * IsValid makes. Export reads ExportRow: ExportToSaleValid screens it, then ExportToSaleBatch_Mast
 * calls ExportToSaleBatch_Det, SaveRecv and UpdateExportCheck.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjWpfForms.ZipCode;


namespace J3Main
{
    /// <summary>
    /// ShopMallSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ShopMallSaveWindow
    {
        /// <summary>
        /// Order key (sale_ord_m.midx) used by every load and grid query. It starts as "-1".
        /// Because every query passes it through ToSqlKey, a non-numeric value also becomes -1.
        /// That matches no row, so LoadDataTable returns false and Window_Loaded closes the window.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Storehouse code for the stock column. RefreshData_Grid re-reads it from user_config on
        /// every grid refresh, and btnJqtyHelp_Click reads it to name the storehouse it shows.
        /// </summary>
        public int scode = 1;

        /// <summary>
        /// Validates and writes the single order row held in m_dtTable; it is used by IsValid and
        /// DbUpdate.
        /// </summary>
        SaleOrderShopTable m_dbObject;

        /// <summary>
        /// Result of LoadDataTable. Row 0 is both the source RefreshData copies into the controls
        /// and the target AssignData writes back to, so every save path indexes Rows[0] and needs a
        /// successful load first.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// Item source of the line grid. RefreshData_Grid disposes the previous table and replaces
        /// it on each refresh.
        /// </summary>
        DataTable m_dtTable_Prod;
        /// <summary>
        /// Item source of the delivery-box grid, replaced the same way by RefreshData_Grid_Deli.
        /// </summary>
        DataTable m_dtTable_Deli;

        /// <summary>
        /// Layout store for the delivery grid. Its id is the form id plus "_Deli", so the two grid
        /// layouts are kept apart.
        /// </summary>
        IConfigManager m_cfgGrid_Deli;
        /// <summary>
        /// Per-user form settings. The checkbox states are stored as the strings produced by
        /// bool.ToString ("True"/"False") and compared back as strings on load.
        /// </summary>
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        /// <summary>
        /// State numbers follow the state_number column of LoadDataTable: 0 unpaid, 1 paid, 2
        /// preparing shipment, 3 in transit, 4 delivered, 5 cancelled.
        /// </summary>
        int m_iFirstState;                                          //처음 주문상태(undo용) 0~5
        /// <summary>
        /// Changed only by cmbOrdState_SelectionChanged. Comparing it with m_iFirstState tells
        /// AssignData whether to stamp times and append a history line.
        /// </summary>
        int m_iAssignState;                                         //최종 주문상태 0~5

        /// <summary>
        /// Reset on each export click from the "unpaid order export" config. When true, both
        /// ExportToSaleValid and ExportToSaleBatch_Mast also accept orders in the unpaid state.
        /// </summary>
        bool m_bNoPayExportYn;
        /// <summary>
        /// Only read here, never filled. It must carry state, salestate, ocode, midx, vattype,
        /// charge_code, deposit, deposit_price, use_point and prepayment, plus the pay_type,
        /// s_app_no, pay_price, ccode, deposit_time and s_app_info that SaveRecv reads. When it is
        /// null, export validation fails and the export buttons keep their XAML visibility.
        /// </summary>
        public DataRow ExportRow = null;                               //완납으로 보낼 쇼핑몰 주문서 Row
        /// <summary>
        /// Office code used in the stock join. In ExportToSaleBatch_Mast the value -1 is replaced
        /// by the logged-in user's office before the dialog sees it.
        /// </summary>
        public int ocode = 0;                                            //다른 지사테이블 정보 참조 

        //영수증자료 생성시 사용
        DataTable m_dtTableRecTemp = null;
        /// <summary>
        /// This field and the eight after it are cleared and refilled by SetReceiptCode for the
        /// order's office before each receipt. SaveRecv then copies them into card_code, subcode,
        /// submemo and fee, chosen by pay type.
        /// </summary>
        string m_sShopCardCode = string.Empty;                      //쇼핑몰 카드코드
        string m_sShopCardText = string.Empty;                      //쇼핑몰 카드명
        double m_dShopCardFee = 0;                                  //쇼핑몰 카드수수료
        string m_sShopVirtualCode = string.Empty;                  //쇼핑몰 가상계좌코드
        string m_sShopVirtualText = string.Empty;                  //쇼핑몰 가상계좌명
        double m_dShopVirtualFee = 0;                                //쇼핑몰 가상계좌수수료
        string m_sShopTransCode = string.Empty;                    //쇼핑몰 계좌이체코드
        string m_sShopTransText = string.Empty;                    //쇼핑몰 계좌이체명
        double m_dShopTransFee = 0;                                  //쇼핑몰 계좌이체수수료

        //매출자료 생성시 사용
        DataTable m_dtTableOrdMst = null;                              //쇼핑몰 주문서 DataTable
        /// <summary>
        /// Detail rows of the order being exported, with the computed remainder_qty.
        /// ExportToSaleBatch_Det picks the lines to ship from this table.
        /// </summary>
        DataTable m_dtTableOrdDet = null;                              //쇼핑몰 주문내역서 DataTable
        /// <summary>
        /// Row 0 of m_dtTableOrdMst. ExportToSaleMaster and ExportToSaleDetail read customer,
        /// office, charge and consignee fields from it, so GetOrderToSaleTable must succeed before
        /// either runs.
        /// </summary>
        DataRow m_dtRowOrdMst = null;                                  //쇼핑몰 주문서 DataRow

        //재고조회가능여부
        bool m_bExported = false;                                       //완납처리된 여부
        /// <summary>
        /// Set by the permission check at the start of every RefreshData_Grid call. The jqty column
        /// is only selected when both this and the stock checkbox are true.
        /// </summary>
        bool m_bStockViewYn = false;

        public ShopMallSaveWindow()
        {
            InitializeComponent();

            // The table object works over the shared database connection and serves validation and
            // updates of the order row.
            m_dbObject = new SaleOrderShopTable(GVar.Db);

            // The form config is keyed by the window type name. Its id then prefixes both grid
            // layout configs, so renaming the class moves the stored layouts.
            m_cfgForm = GMod.GetUserConfig(GetType().Name); //화면별 설정//Form - 사용자 + 폼 이름              
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID()); //그리드 설정
            m_cfgGrid_Deli = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Deli");

            // Sentinel key: the caller has to set Code before the window loads, or LoadDataTable
            // finds no row.
            Code = "-1";

            m_iFirstState = 0;
            m_iAssignState = 0;

            ExportRow = null;
            ocode = 0;
        }
        #region 윈도우 로드, 닫기, 컨트롤 이벤트

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The shared load routine can refuse the window; in that case it closes before any
            // query runs.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            // Any stored value other than the text "False" checks the box, including a value
            // written by a later click.
            if (m_cfgForm.GetValue("chkCartListView", false.ToString()) == false.ToString())
                chkCartListView.IsChecked = false;
            else chkCartListView.IsChecked = true;


            // Column visibility and the SELECT list must agree. RefreshData_Grid adds pnorm only
            // when this box is checked, so the two are set together here and again in
            // chkNormView_Click.
            if (m_cfgForm.GetValue("chkNormView", false.ToString()) == false.ToString())
            {
                chkNormView.IsChecked = false;
                dataGrid.Columns.GetColumnByFieldName("pnorm").Visible = false;
            }
            else
            {
                chkNormView.IsChecked = true;
                dataGrid.Columns.GetColumnByFieldName("pnorm").Visible = true;
            }

            // Same pairing for the stock column. The query also needs m_bStockViewYn, so with the
            // box checked but no permission the column is visible but gets no value.
            if (m_cfgForm.GetValue("chkJqtyView", false.ToString()) == false.ToString())
            {
                chkJqtyView.IsChecked = false;
                dataGrid.Columns.GetColumnByFieldName("jqty").Visible = false;
            }
            else
            {
                chkJqtyView.IsChecked = true;
                dataGrid.Columns.GetColumnByFieldName("jqty").Visible = true;
            }

            //주문내용 보기설정
            if (m_cfgForm.GetValue("radView_Index", "0") == "1") radView_type2.IsChecked = true;

            // The load must come before RefreshData, which reads Rows[0] without checking. A
            // missing or empty result closes the window instead.
            if (!LoadDataTable(Code))
            {
                Close();
                return;
            }

            // For these database users LoadDataTable, RefreshData, AssignData and LoadDataReceipt
            // all handle the extra use_predeposit and delivery_msg columns. Any new user added to
            // this list must be added to all of them.
            if (GVar.Db.DbUser == "tenant_a" || GVar.Db.DbUser == "tenant_b" || GVar.Db.DbUser == "tenant_c")
            {
                dcp_use_predeposit.Visibility = Visibility.Visible;
                dpDelivery_msg.Visibility = Visibility.Visible;

                lblTransport_msg.Content = "배송메모(예시몰):";
                lblTransport_msg.Width = 105;
                lblTransport_msg.Foreground = Brushes.Blue;
                lblDelivery_msg.Foreground = Brushes.Red;
                
                //배송 화물번호 간이 배송사 메모 배송회사별로 입력 노출
                DockPanel dpTracking_number = this.FindName("dpTracking_number") as DockPanel;

                //그리드 내 DockPanel의 표시 행 변경(수평으로 표시되게 변경)
                if (dpTracking_number != null)
                {
                    // Moves the tracking-number panel into row 8 of its parent grid so its fields
                    // show side by side, as the comment above says.
                    dpTracking_number.SetValue(System.Windows.Controls.Grid.RowProperty, 8);
                }
            }

            // The same add-on flag gates the delivery grid setup in InitSpread, its refresh below,
            // its layout save on closing, and the delay_flg column in RefreshData_Grid.
            if (GVar.ConfigDB.AddonZalletra563Yn == true)
                tab_Deli.Visibility = Visibility.Visible;

            // The grid styles and number formats are set before the first ItemsSource assignment
            // in RefreshData_Grid.
            InitSpread();

            //그리드 데이터 표시
            if (!RefreshData())
            {
                Close();
                return;
            }

            // The line grid reads the radio and checkbox states restored above, so it has to run
            // after them.
            RefreshData_Grid(Code);

            if (GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                RefreshData_Grid_Deli(Code);
            }

            //완납처리된 자료 여부
            if (ExportRow != null)
            {
                // An empty shopexport_code means the order has no sales slip yet, so the export
                // and help buttons are shown. m_bExported also decides whether btnSave_Click
                // offers export after saving.
                if (ExportRow["shopexport_code"].ToString() == "")
                {
                    m_bExported = false;
                    btnExportToSale.Visibility = Visibility.Visible;
                    btnhelp.Visibility = Visibility.Visible;
                }
                else
                {
                    m_bExported = true;
                    btnExportToSale.Visibility = Visibility.Collapsed;
                    btnhelp.Visibility = Visibility.Collapsed;
                }

            }

            // Restores the default-carrier checkbox for these users. A fixed carrier is filled in
            // only when the loaded order has none; an existing deli_company is kept.
            if (GVar.Db.DbUser == "tenant_b" || GVar.Db.DbUser == "tenant_e")
            {
                if (m_cfgForm.GetValue("쇼핑몰_기본배송사설정", bool.FalseString) == bool.TrueString)
                    chk_deli_company.IsChecked = true;
                else chk_deli_company.IsChecked = false;

                if (cmb_deli_company.Text == "")
                    SetDeilCompany();
            }

        }
        /// <summary>
        /// 스프레드 초기 설정
        /// </summary>
        private void InitSpread()
        {
            // Applies the stored layout and the shared style. Prices get a total summary, and qty
            // and tot_amt are formatted with the configured decimal places.
            dataGrid.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.None, false);
            dataGrid.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, addTotalSummary: true);
            dataGrid.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptQtyDecNum);

            if (GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                //주문내역에서 출하제한 정보
                this.dataGrid_Deli.SetMjStyle(m_cfgGrid_Deli, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.None, false);
                // The weight, volume, price and quantity columns of the delivery grid each get
                // their decimal setting and a total row.
                dataGrid_Deli.SetColumnTypeNumber("sum_weight_box", GVar.ConfigDB.OptWgtDecNum, addTotalSummary: true);
                dataGrid_Deli.SetColumnTypeNumber("sum_volume", GVar.ConfigDB.OptWgtDecNum, addTotalSummary: true);
                dataGrid_Deli.SetColumnTypeNumber("deli_price", GVar.ConfigDB.OptAmtDecNum, addTotalSummary: true);
                dataGrid_Deli.SetColumnTypeNumber("add_price", GVar.ConfigDB.OptAmtDecNum, addTotalSummary: true);
                dataGrid_Deli.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, addTotalSummary: true);
            }
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The unsaved-changes check is skipped after a successful save (DialogResult true) or
            // when no order row was loaded.
            if (DialogResult != true && m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                //데이터 변경 여부
                if (AssignData())
                {
                    // AssignData has just written the control values into row 0, so its RowState
                    // shows whether anything differs from the loaded data. Answering No cancels
                    // the close and skips the layout saves below.
                    if (m_dtTable.Rows[0].RowState == DataRowState.Modified)
                    {
                        if (MsgBox.ShowYesNo(this, J3Main.Properties.Resources.MSG_NOT_SAVED_CLOSE, J3Main.Properties.Resources.Str04011) == System.Windows.MessageBoxResult.No)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }
            }

            // Form settings and grid layouts are saved on every close that is not cancelled,
            // including the forced closes from Window_Loaded.
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid.MjSaveLayout();
            if (GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                dataGrid_Deli.MjSaveLayout();
            }
        }
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Plain F2, with no modifier, goes through PerformClick, so it takes the same focus,
            // validation and save path as the button.
            if (e.Key == System.Windows.Input.Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }
        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }
        #endregion
        #region 자료 업데이트
        /// <summary>
        /// Loads the single order row by joining sale_ord_m and sale_ord_s on midx, with creator
        /// and updater names from employees. The nested CASE gives the state text and state_number:
        /// cancelled gives 5, else unpaid gives 0, else ordstate 0..3 gives 1..4. For example
        /// deposit=1 and ordstate=2 give "배송중" and 3. An ordstate outside 0..3 gives NULL in both
        /// columns.
        /// </summary>
        bool LoadDataTable(string _code)
        {
            // Turns the key into a plain integer literal before it is concatenated into the WHERE
            // clause.
            _code = ToSqlKey(_code);

            string sQuery = "SELECT";
            sQuery += " m.midx, s.od_id,"; //m_idx업무키 추가
            sQuery += " CASE s.ord_cancel ";
            sQuery += " WHEN 1 THEN '취소'";
            sQuery += " ELSE CASE s.deposit ";
            sQuery += " WHEN 0 THEN '미입금' ";
            sQuery += " ELSE CASE m.ordstate ";
            sQuery += " WHEN 0 THEN '입금' ";
            sQuery += " WHEN 1 THEN '배송준비중' ";
            sQuery += " WHEN 2 THEN '배송중'";
            sQuery += " WHEN 3 THEN '배송완료'";
            sQuery += " END END END AS state,";

            sQuery += " CASE s.ord_cancel ";
            sQuery += " WHEN 1 THEN 5";
            sQuery += " ELSE CASE s.deposit ";
            sQuery += " WHEN 0 THEN 0 ";
            sQuery += " ELSE CASE m.ordstate ";
            sQuery += " WHEN 0 THEN 1 ";
            sQuery += " WHEN 1 THEN 2 ";
            sQuery += " WHEN 2 THEN 3";
            sQuery += " WHEN 3 THEN 4";
            sQuery += " END END END AS state_number,";

            if (GVar.Db.DbUser == "tenant_a" || GVar.Db.DbUser == "tenant_b" || GVar.Db.DbUser == "tenant_c")
            {
                // pay_price = cart_price + deli_price + deli_price2 - dc_price - use_point -
                // use_predeposit. For example 30000 + 3000 + 0 - 2000 - 1000 - 500 = 29500. The
                // other branch leaves out the predeposit term.
                sQuery += " s.pay_type, (s.cart_price + s.deli_price + s.deli_price2 - s.dc_price - s.use_point - s.use_predeposit) AS pay_price,";
                sQuery += " s.use_predeposit, m.delivery_msg,";
            }
            else
            {
                sQuery += " s.pay_type, (s.cart_price + s.deli_price + s.deli_price2 - s.dc_price - s.use_point) AS pay_price,";
            }
            sQuery += " s.deposit_price, s.deposit_time, s.dc_price, s.use_point, s.save_point,";
            sQuery += " s.s_name, s.s_telno, s.s_hpno, s.s_zipcode, s.s_addr_m, s.s_addr_d, s.s_email,";
            sQuery += " m.consignee_name, m.consignee_telno, m.consignee_hpno, m.consignee_zipcode, m.consignee_addr_m, m.consignee_addr_d,";
            sQuery += " m.transport_msg, s.deli_company, m.tracking_number, s.deli_time, m.remarks, s.s_order_his,";

            sQuery += " m.data_created, m.data_updated, b.name AS data_updater_name, c.name AS data_creator_name, m.data_creator, m.data_updater,";
            sQuery += " s.ord_cancel, s.ord_cancel_time, s.deposit, m.ordstate";
            sQuery += " FROM sale_ord_m AS m";
            sQuery += " INNER JOIN sale_ord_s AS s ON m.midx = s.midx"; //업무키로 조인 변경
            sQuery += " LEFT JOIN employees AS b ON m.data_updater=b.code";
            sQuery += " LEFT JOIN employees AS c ON m.data_creator=c.code";
            sQuery += " WHERE";
            sQuery += " m.midx = " + _code; //업무키로 검색

            m_dtTable = GVar.Db.GetDataTable(sQuery, true, false);

            // A null table or zero rows both count as failure, so callers never see an empty
            // m_dtTable.
            if (m_dtTable == null) return false;
            if (m_dtTable.Rows.Count == 0) return false;

            return true;
        }
        bool RefreshData()
        {
            // Assumes LoadDataTable succeeded; Window_Loaded only calls this after that check.
            DataRow row = m_dtTable.Rows[0];

            // Both states start equal, so AssignData sees no state change until the user picks
            // another combo item.
            m_iFirstState = Int32.Parse(row["state_number"].ToString());
            m_iAssignState = m_iFirstState;

            txt_od_id.Text = row["od_id"].ToString();
            // Selecting the state by its text. cmbOrdState_SelectionChanged ignores a selection
            // that replaces nothing, so this does not change m_iAssignState.
            cmbOrdState.Text = row["state"].ToString();
            txt_pay_type.Text = row["pay_type"].ToString();
            txt_pay_price.Text = row["pay_price"].ToString();
            txt_deposit_price.Text = row["deposit_price"].ToString();

            // An empty deposit_time leaves the date editor empty. AssignData then writes DBNull
            // back instead of a date.
            if (row["deposit_time"].ToString() != "")
            {
                DateTime dTime = GMod.ConvertToDateTimeAfterFilter(row["deposit_time"]);
                txt_deposit_time.EditValue = dTime;
            }

            txt_dc_price.Text = row["dc_price"].ToString();
            txt_use_point.Text = row["use_point"].ToString();
            txt_save_point.Text = row["save_point"].ToString();

            if (GVar.Db.DbUser == "tenant_a" || GVar.Db.DbUser == "tenant_b" || GVar.Db.DbUser == "tenant_c")
            {
                txt_use_predeposit.Text = row["use_predeposit"].ToString();
                txt_delivery_msg.Text = row["delivery_msg"].ToString();
            }

            txt_s_name.Text = row["s_name"].ToString();
            txt_s_telno.Text = row["s_telno"].ToString();
            txt_s_hpno.Text = row["s_hpno"].ToString();
            txt_s_zipcode.Text = row["s_zipcode"].ToString();
            txt_s_addr_m.Text = row["s_addr_m"].ToString();
            txt_s_addr_d.Text = row["s_addr_d"].ToString();
            txt_s_email.Text = row["s_email"].ToString();

            txt_consignee_name.Text = row["consignee_name"].ToString();
            txt_consignee_telno.Text = row["consignee_telno"].ToString();
            txt_consignee_hpno.Text = row["consignee_hpno"].ToString();
            txt_consignee_zipcode.Text = row["consignee_zipcode"].ToString();
            txt_consignee_addr_m.Text = row["consignee_addr_m"].ToString();
            txt_consignee_addr_d.Text = row["consignee_addr_d"].ToString();
            txt_transport_msg.Text = row["transport_msg"].ToString();
            cmb_deli_company.Text = row["deli_company"].ToString();
            txt_tracking_number.Text = row["tracking_number"].ToString();
            txt_remarks.Text = row["remarks"].ToString();
            txt_s_order_his.Text = row["s_order_his"].ToString();

            // string.Format with a date pattern prints an empty string for DBNull, so a row
            // without timestamps shows blanks.
            this.txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_created"]);
            this.txtDataCreatorName.Text = row["data_creator_name"].ToString();
            this.txtDataCreator.Text = string.Format(" ({0})", row["data_creator"]);

            this.txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_updated"]);
            this.txtDataUpdaterName.Text = row["data_updater_name"].ToString();
            this.txtDataUpdater.Text = string.Format(" ({0})", row["data_updater"]);

            return true;
        }
        /// <summary>
        /// 주문 내역 그리드 표시
        /// </summary>
        /// <param name="_code"></param>
        void RefreshData_Grid(string _code)
        {
            // RefreshData_Grid has two query shapes chosen by the view radio button. Both alias
            // their columns to pname_main, pname_opt, price, qty and tot_amt, so one grid layout
            // serves both.
            _code = ToSqlKey(_code);

            var s = string.Empty;
            // The permission is checked again on each refresh, so the stock column follows the
            // current rights of the logged-in user.
            if (GVar.Auth.CheckAuth("StockFinalReportUC", AuthorityType.VIEW_OR_USE, false, true) == true)
            {
                m_bStockViewYn = true;
            }
            else
            {
                m_bStockViewYn = false;
            }
            s = "SELECT u.config_val FROM user_config AS u WHERE u.config_key = 'store_code' AND u.menu_name = 'shop_config_shop'";
            // Storehouse code from the shop configuration. If the query returns null,
            // Convert.ToInt32 yields 0.
            scode = Convert.ToInt32(GVar.Db.ExecuteScalarObject(s));

            string sQuery = string.Empty;
            if (radView_type1.IsChecked == true)
            {
                // Cart view: lines come from shop_cart, joined to the order by od_id rather than
                // midx.
                sQuery = "SELECT";
                sQuery += " s.midx, c.pcode,";
                sQuery += " c.ct_name AS pname_main,";
                sQuery += " c.opt_name AS pname_opt,";
                sQuery += " c.ct_price AS price,";
                sQuery += " c.ct_qty AS qty, c.ct_tot_amt AS tot_amt";
                if (chkNormView.IsChecked == true)
                {
                    sQuery += ", p.norm AS pnorm";
                }
                if (chkJqtyView.IsChecked == true && m_bStockViewYn == true)
                {
                    // IFNULL shows 0 for products with no stock_current row; the LEFT JOIN keeps
                    // such lines in the grid.
                    sQuery += ", IFNULL(sc.qty, 0) as jqty";
                }
                sQuery += " FROM sale_ord_s AS s";
                sQuery += " INNER JOIN shop_cart AS c ON s.od_id = c.od_id"; //n_idx조인 Od_id로 변경(주의!!)
                if (chkNormView.IsChecked == true)
                {
                    // This join is an INNER JOIN, so with the spec view on, cart lines whose pcode
                    // has no product_m row drop out of the grid.
                    sQuery += " INNER JOIN product_m AS p ON p.code = c.pcode";
                }
                if (chkJqtyView.IsChecked == true && m_bStockViewYn == true)
                {
                    sQuery += " LEFT JOIN stock_current AS sc ON (c.pcode = sc.pcode AND sc.ocode = " + ocode.ToString() + " AND sc.scode = " + scode.ToString() + ")";
                }
                sQuery += " WHERE";
                sQuery += " s.midx = " + _code;
                // With the full cart list unchecked, only cart rows whose ct_state is 2 are
                // listed.
                if (chkCartListView.IsChecked == false)
                {
                    sQuery += " AND c.ct_state = 2";
                }
                // Sort order: pcode, then ev_code, then options, with an empty opt_mode first,
                // 'opt' second and any other mode third, then cart time. For example a base item,
                // its 'opt' line and its extra line of the same pcode and event appear in that
                // order.
                sQuery += " ORDER BY c.pcode, ev_code, if(c.opt_mode='','1',if(c.opt_mode='opt','2','3')) asc, ct_time ASC"; //sql 쿼리 정렬 순서 변경
            }
            else
            {
                // Order-detail view: lines come from sale_ord_d by midx, with an empty option name
                // so the grid columns stay the same.
                sQuery = "SELECT";
                sQuery += " s.midx, c.pcode,";
                sQuery += " c.pname AS pname_main, '' AS pname_opt,";
                sQuery += " c.price, c.qty, c.tot_amt";
                if (chkNormView.IsChecked == true)
                {
                    sQuery += ", p.norm AS pnorm"; //규격 보기 설정
                }
                if (chkJqtyView.IsChecked == true && m_bStockViewYn == true)
                {
                    sQuery += ", IFNULL(sc.qty, 0) as jqty";
                }

                if (GVar.ConfigDB.AddonZalletra563Yn == true)
                {
                    // The add-on adds delay_flg only in this view; the cart view never selects it.
                    sQuery += ", c.delay_flg";
                }

                sQuery += " FROM sale_ord_s AS s";
                sQuery += " INNER JOIN sale_ord_d AS c ON s.midx = c.midx"; //업무키로 조인 변경
                if (chkNormView.IsChecked == true)
                {
                    sQuery += " INNER JOIN product_m AS p ON p.code = c.pcode"; //규격 보기 설정
                }
                if (chkJqtyView.IsChecked == true && m_bStockViewYn == true)
                {
                    sQuery += " LEFT JOIN stock_current AS sc ON (c.pcode = sc.pcode AND sc.ocode = " + ocode.ToString() + " AND sc.scode = " + scode.ToString() + ")";
                }
                sQuery += " WHERE";
                sQuery += " s.midx = " + _code;
                sQuery += " ORDER BY c.seq"; //순서 유지
            }

            // The previous result table is disposed before the new one replaces it as the grid
            // source.
            if (m_dtTable_Prod != null)
                m_dtTable_Prod.Dispose();

            m_dtTable_Prod = GVar.Db.GetDataTable(sQuery, true, false);
            dataGrid.ItemsSource = m_dtTable_Prod;
        }
        /// <summary>
        /// Writes every editable control back into row 0 and derives the state-dependent columns
        /// from m_iAssignState. It always returns true, so callers stop only on validation or write
        /// failure. It is called both from saving and from the close check.
        /// </summary>
        bool AssignData()
        {
            DataRow row = m_dtTable.Rows[0];

            TableBase.ChangedAssign(row, "s_name", txt_s_name.Text);
            TableBase.ChangedAssign(row, "s_telno", txt_s_telno.Text);
            TableBase.ChangedAssign(row, "s_hpno", txt_s_hpno.Text);
            TableBase.ChangedAssign(row, "s_zipcode", txt_s_zipcode.Text);
            TableBase.ChangedAssign(row, "s_addr_m", txt_s_addr_m.Text);
            TableBase.ChangedAssign(row, "s_addr_d", txt_s_addr_d.Text);
            TableBase.ChangedAssign(row, "s_email", txt_s_email.Text);

            TableBase.ChangedAssign(row, "dc_price", txt_dc_price.Text);
            TableBase.ChangedAssign(row, "save_point", txt_save_point.Text);
            TableBase.ChangedAssign(row, "use_point", txt_use_point.Text);
            TableBase.ChangedAssign(row, "pay_type", txt_pay_type.Text);

            if (GVar.Db.DbUser == "tenant_a" || GVar.Db.DbUser == "tenant_b" || GVar.Db.DbUser == "tenant_c")
            {
                TableBase.ChangedAssign(row, "use_predeposit", txt_use_predeposit.Text);
                TableBase.ChangedAssign(row, "delivery_msg", txt_delivery_msg.Text);
            }

            // deposit is set true for states 1 to 4 and false for state 0. State 5 (cancelled)
            // leaves whatever deposit was loaded.
            if (m_iAssignState > 0 && m_iAssignState != 5)
            {
                TableBase.ChangedAssign(row, "deposit", true);
            }
            else if (m_iAssignState == 0)
            {
                TableBase.ChangedAssign(row, "deposit", false);
            }

            TableBase.ChangedAssign(row, "deposit_price", txt_deposit_price.Text);

            if (txt_deposit_time.EditValue == null)
            {
                TableBase.ChangedAssign(row, "deposit_time", DBNull.Value);
            }
            else
            {
                TableBase.ChangedAssign(row, "deposit_time", txt_deposit_time.EditValue);
            }

            // The cancel time is stamped only when the order enters state 5 in this session. An
            // order already cancelled keeps its stored time, and leaving state 5 clears it.
            if (m_iAssignState == 5)
            {
                TableBase.ChangedAssign(row, "ord_cancel", true);

                if (m_iFirstState != m_iAssignState)
                {
                    TableBase.ChangedAssign(row, "ord_cancel_time", DateTime.Now);
                }
            }
            else
            {
                TableBase.ChangedAssign(row, "ord_cancel", false);
                TableBase.ChangedAssign(row, "ord_cancel_time", DBNull.Value);
            }

            TableBase.ChangedAssign(row, "deli_company", cmb_deli_company.Text);

            // Shipping time is stamped only when moving into state 3 or 4 from a different state.
            // Saving an order already in transit keeps its original time.
            if (m_iAssignState > 2 && m_iAssignState != 5)
            {
                //변경되었을 때만.
                if (m_iFirstState != m_iAssignState)
                {
                    TableBase.ChangedAssign(row, "deli_time", DateTime.Now);
                }
            }

            string sHis = string.Empty;
            string sChanged = string.Empty;

            // The history starts from the text box, not the row. So a second AssignData call, such
            // as a failed save followed by a close, rewrites the same one appended line instead of
            // adding another.
            sHis = txt_s_order_his.Text;

            if (m_iFirstState != m_iAssignState)
            {
                // Picks the resource text for the new state. The line appended below is a
                // "yyyyMMdd HHmmss" timestamp, the arrow and that text, ending with a newline.
                switch (m_iAssignState)
                {
                    case 0:
                        sChanged = J3Main.Properties.Resources.Str03277;
                        break;
                    case 1:
                        sChanged = J3Main.Properties.Resources.Str00803;
                        break;
                    case 2:
                        sChanged = J3Main.Properties.Resources.Str03301;
                        break;
                    case 3:
                        sChanged = J3Main.Properties.Resources.Str03276;
                        break;
                    case 4:
                        sChanged = J3Main.Properties.Resources.Str03275;
                        break;
                    case 5:
                        sChanged = J3Main.Properties.Resources.Str00488;
                        break;
                }
                sHis += DateTime.Now.ToString("yyyyMMdd HHmmss") + " 주문상태변경 -> " + sChanged + "\n";
            }
            TableBase.ChangedAssign(row, "s_order_his", sHis);

            TableBase.ChangedAssign(row, "tracking_number", txt_tracking_number.Text);

            TableBase.ChangedAssign(row, "consignee_name", txt_consignee_name.Text);
            TableBase.ChangedAssign(row, "consignee_telno", txt_consignee_telno.Text);
            TableBase.ChangedAssign(row, "consignee_hpno", txt_consignee_hpno.Text);
            TableBase.ChangedAssign(row, "consignee_zipcode", txt_consignee_zipcode.Text);
            TableBase.ChangedAssign(row, "consignee_addr_m", txt_consignee_addr_m.Text);
            TableBase.ChangedAssign(row, "consignee_addr_d", txt_consignee_addr_d.Text);
            TableBase.ChangedAssign(row, "transport_msg", txt_transport_msg.Text);
            TableBase.ChangedAssign(row, "remarks", txt_remarks.Text);

            // Maps the form state back to the stored ordstate: 0 and 1 become 0, 2 becomes 1, 3
            // becomes 2, 4 becomes 3. Cancelled (5) leaves ordstate as loaded, since cancellation
            // is stored in ord_cancel.
            switch (m_iAssignState)
            {
                case 0:
                case 1:
                    TableBase.ChangedAssign(row, "ordstate", 0);
                    break;
                case 2:
                    TableBase.ChangedAssign(row, "ordstate", 1);
                    break;
                case 3:
                    TableBase.ChangedAssign(row, "ordstate", 2);
                    break;
                case 4:
                    TableBase.ChangedAssign(row, "ordstate", 3);
                    break;
            }

            //수정자는 DbUpdate()에서 넣어줌
            return true;
        }
        #endregion
        #region 영수증 입력창
        //저장 버튼
        void btnSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Moving focus to the button first makes the field being edited lose focus before
            // AssignData reads the control values.
            if (!btnSave.IsFocused) { btnSave.Focus(); }

            //소스 분리
            if (!AssignData()) { return; }
            // IsValid checks the row AssignData just filled, so the order matters. A failed check
            // leaves the row changed in memory, and the close check then sees it as modified.
            if (!IsValid()) { return; }
            // DbUpdate sets the updater fields and writes the row; any false result shows the
            // save-failure message and keeps the window open.
            if (!DbUpdate())
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            // Uses the same index shift as cmbOrdState_SelectionChanged, so the number passed is
            // the new state from 0 to 5.
            SaleOrderShopTable.TransNotice(GVar.Db, m_dtTable.Rows[0]["od_id"].ToString(), cmbOrdState.SelectedIndex - 1);

            // With the "confirm export on save" config off ("0"), the window closes at once.
            // Otherwise an order not yet exported gets an export prompt, and Yes runs
            // btnExportToSale_Click, which sets DialogResult itself only when the export marks the
            // order.
            if (GVar.ConfigDB.GetValue("쇼핑몰_저장시완납여부확인","0") == "0")
            {
                //완료 메세지 수정.
                FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
                DialogResult = true;
            }
            else
            {
                if (!this.m_bExported)
                {
                    //완납 처리?
                    if (MsgBox.ShowYesNo(this, J3Main.Properties.Resources.MSG_SAVE_SUCC + "\n완납처리 하시겠습니까?", "완납처리") == System.Windows.MessageBoxResult.Yes)
                    {
                        ControlsUtil.PerformClick(btnExportToSale);
                        e.Handled = true;
                    }
                    else DialogResult = true;
                }
                else DialogResult = true;
            }

        }
        /// <summary>
        /// Runs the table object's own validation on row 0, then asks yes/no about soft gaps that
        /// depend on the state. It returns false when validation fails or the user answers No.
        /// </summary>
        private bool IsValid()
        {
            int iVal = 0;
            string sMsg = string.Empty;

            //입력값 검증
            if (!m_dbObject.IsValidInput(SaveMode.EDIT, m_dtTable.Rows[0]))
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }
                // Looks up the control bound to the failing field name so the focus can land on
                // the field the error refers to.
                System.Windows.Controls.Control ctrl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);

                if (ctrl != null)
                    if (ctrl.Focusable == true) ctrl.Focus();
                return false; //입력검증 실패
            }
            
            // Payment checks for states 1 to 4. iVal collects the gaps: 1 zero amount, 2 no date,
            // 3 both. For example an amount of 0 and an empty date give 3 and the combined
            // message. On No, focus goes to the date only for 2, otherwise to the amount.
            if (m_iAssignState > 0 && m_iAssignState != 5)
            {
                //입금상태, 완료전표, 취소가 아닐 때
                iVal = 0;
                sMsg = string.Empty;

                if (Double.Parse(txt_deposit_price.Text) == 0)
                {
                    iVal = 1;
                    sMsg = "입금금액이 0 입니다. 그래도 저장하시겠습니까?";
                }
                if (txt_deposit_time.EditValue == null)
                {
                    if (iVal == 1)
                    {
                        iVal = 3;
                        sMsg = "입금금액이 0이며 입금일자가 공백입니다.\n\n그래도 저장하시겠습니까?";
                    }
                    else
                    {
                        iVal = 2;
                        sMsg = "입금일자가 공백입니다. 그래도 저장하시겠습니까?";
                    }
                }

                // A No answer switches to the first tab so the focused field is visible.
                if (iVal > 0)
                {
                    if (MsgBox.ShowYesNo(sMsg, J3Main.Properties.Resources.Str01055) == MessageBoxResult.No)
                    {
                        tabMain.SelectedIndex = 0;
                        if (iVal == 2)
                            txt_deposit_time.Focus();
                        else txt_deposit_price.Focus();
                        return false; //저장 취소
                    }
                }
            }

            // Shipping checks for states 3 and 4, with the same scheme: 1 no carrier, 2 no
            // tracking number, 3 both. A No answer opens the second tab and focuses the tracking
            // box only for 2, otherwise the carrier combo.
            if (m_iAssignState > 2 && m_iAssignState != 5)
            {
                //배송중, 배송완료일 때
                iVal = 0;
                sMsg = string.Empty;
                if (cmb_deli_company.Text == "")
                {
                    iVal = 1;
                    sMsg = "배송회사를 선택하지 않았습니다. 그래도 저장하시겠습니까?";
                }
                if (txt_tracking_number.Text == "")
                {
                    if (iVal == 1)
                    {
                        iVal = 3;
                        sMsg = "배송회사, 운송장번호 모두 입력이 되지 않았습니다.\n\n그래도 저장하시겠습니까?";
                    }
                    else
                    {
                        iVal = 2;
                        sMsg = "운송장번호를 입력하지 않았습니다. 그래도 저장하시겠습니까?";
                    }
                }

                if (iVal > 0)
                {
                    if (MsgBox.ShowYesNo(sMsg, J3Main.Properties.Resources.Str01055) == MessageBoxResult.No)
                    {
                        tabMain.SelectedIndex = 1;
                        if (iVal == 2)
                            txt_tracking_number.Focus();
                        else cmb_deli_company.Focus();
                        return false; //저장 취소
                    }
                }
            }



            return true;
        }

        private bool DbUpdate()
        {
            // The updater fields are filled here and not in AssignData, so the close-time change
            // check is not triggered by them. UpdateRow's result becomes the save result.
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
        }

        void cmbOrdState_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means no earlier selection, as with the first selection made
            // during loading. The state then stays at the loaded value.
            if (e.RemovedItems.Count == 0) return;

            // The combo's first item is "모두", so SelectedIndex 1..6 stands for states 0..5 only if
            // the combo index lines up with state_number plus one; here the index minus one is
            // stored, so "미입금" gives 0 and "주문취소" gives 5.
            m_iAssignState = cmbOrdState.SelectedIndex - 1;
        }
        #endregion
        #region 우편번호 찾기 서비스 이용
        private void btnConsigneeZipCode_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The zip-code dialog fills the consignee zip, main address and detail address boxes.
            ZipCodeFinder.ShowDialog(txt_consignee_zipcode, txt_consignee_addr_m, txt_consignee_addr_d);
        }

        private void txt_consignee_zipcode_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter on a changed, non-empty zip code opens the finder instead of moving focus. Any
            // other key goes to the shared focus-move helper, which marks the key handled when it
            // acts on it.
            if (e.Key == System.Windows.Input.Key.Return && txt_consignee_zipcode.Text != string.Empty && txt_consignee_zipcode.IsModified)
            {
                e.Handled = true;
                ZipCodeFinder.ShowDialog(txt_consignee_zipcode, txt_consignee_addr_m, txt_consignee_addr_d);
                return;
            }

            if (ControlsUtil.MyMoveFocus(sender, e))
            {
                e.Handled = true;
                return;
            }
        }
        #endregion
        #region 입금 정보

        private void chk_deposit_price_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Copies the shown payable amount as text; unchecking leaves the deposit amount as it
            // is.
            if (chk_deposit_price.IsChecked == true)
            {
                txt_deposit_price.Text = txt_pay_price.Text;
            }
        }
        private void chk_deposit_time_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Stamps the current time into the deposit date; unchecking does not clear it.
            if (chk_deposit_time.IsChecked == true)
            {
                txt_deposit_time.EditValue = DateTime.Now;
            }
        }

        #endregion
        #region 배송 정보

        private void chk_deli_company_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // For these three users the checkbox state is saved to the form config and a fixed
            // carrier is filled in. Other users get the carrier stored in the shop configuration
            // under deli_company, and only when checking the box.
            if (GVar.Db.DbUser == "tenant_b" || GVar.Db.DbUser == "tenant_e"|| GVar.Db.DbUser == "tenant_c")
            {
                m_cfgForm.SetValue("쇼핑몰_기본배송사설정", chk_deli_company.IsChecked.ToString());
                SetDeilCompany();
            }
            else
            {
                if (chk_deli_company.IsChecked == true)
                {
                    cmb_deli_company.Text = SaleOrderShopTable.GetCfgShopValue(GVar.Db, "shop_config_shop", "deli_company", "");
                }
            }
        }

        void SetDeilCompany()
        {
            // Only a checked box changes the combo; unchecking leaves the current carrier text.
            if (chk_deli_company.IsChecked == true)
            {
                cmb_deli_company.Text = "롯데택배";
            }
        }

        #endregion
        #region 주문내역 컨트롤 이벤트
        private void chkCartListView_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Saves the option and requeries only the line grid; the order fields are not
            // reloaded.
            m_cfgForm.SetValue("chkCartListView", chkCartListView.IsChecked.ToString());
            //여기서 리프레쉬... 한다..
            RefreshData_Grid(Code);
        }
        //라디오,체크박스 이벤트
        private void RadioButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // idx 0 stands for the cart view and 1 for the order-detail view; Window_Loaded
            // restores the second view when the stored value is "1".
            int idx = 0;

            if (radView_type2.IsChecked == true) idx = 1;

            m_cfgForm.SetValue("radView_Index", idx.ToString());
            //여기서 리프레쉬... 한다..
            RefreshData_Grid(Code);
        }
        //완납처리전 확인
        private void btnExportToSale_Click(object sender, RoutedEventArgs e)
        {
            // Recomputed on every click, so a config change between clicks takes effect on the
            // next export.
            m_bNoPayExportYn = false;
            if (GVar.ConfigDB.GetValue("쇼핑몰_미입금주문완납처리", "0") == "1")
            {
                m_bNoPayExportYn = true; //설정이 됐을때만.. 
            }

            //완납 유효성 체크.
            WaitDialog wait = new WaitDialog(Application.Current.MainWindow, "완납 유효성 체크중..");

            // The wait dialog is closed on both paths. Validation shows its own message before
            // returning false.
            if (!ExportToSaleValid())
            {
                wait.Close();
                this.Focus(); //Show()후 왜 포커스가 없는지 다시 포커스..
                return;
            }
            wait.Close();

            // The wait cursor covers the date dialog and the whole export.
            this.Cursor = Cursors.Wait;
            ExportToSaleBatch_Mast();
            this.Cursor = Cursors.Arrow;
            // m_bExported turns true only inside UpdateExportCheck. A cancelled dialog or an
            // ineligible order returns here with the window still open.
            if (!m_bExported) return;
            MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            this.DialogResult = true;


        }
        private bool ExportToSaleValid()
        {
            // With no export row nothing can be checked, so the method fails without a message.
            if (ExportRow == null) return false;

            //완납 유효성 체크.
            int iGeabul = 0;

            // Counts whether the single export row is eligible, so iGeabul ends at 0 or 1. The
            // state must be in the accepted set (which includes unpaid only with the flag on),
            // salestate must equal the resource text, and with the order-management add-on the
            // row's office must be the user's office.
            if (m_bNoPayExportYn)
            {
                if (ExportRow["state"].ToString() == "미입금" || ExportRow["state"].ToString() == "입금" || ExportRow["state"].ToString() == "배송준비중" || ExportRow["state"].ToString() == "배송중" || ExportRow["state"].ToString() == "배송완료")
                {
                    if (ExportRow["salestate"].ToString() == J3Main.Properties.Resources.Str00491)
                    {
                        if (GVar.ConfigDB.AddonShopOrderManageYn)
                        {
                            if (GVar.LoginUser.OfficeCode == int.Parse(ExportRow["ocode"].ToString()))
                                iGeabul++;
                        }
                        else iGeabul++;
                    }
                }
            }
            else
            {
                if (ExportRow["state"].ToString() == "입금" || ExportRow["state"].ToString() == "배송준비중" || ExportRow["state"].ToString() == "배송중" || ExportRow["state"].ToString() == "배송완료")
                {
                    if (ExportRow["salestate"].ToString() == J3Main.Properties.Resources.Str00491)
                    {
                        if (GVar.ConfigDB.AddonShopOrderManageYn)
                        {
                            if (GVar.LoginUser.OfficeCode == int.Parse(ExportRow["ocode"].ToString()))
                                iGeabul++;
                        }
                        else iGeabul++;
                    }
                }
            }

            // The message tells the user which cases are excluded, in four versions: by add-on
            // (other offices) and by flag (unpaid). For example, with the flag off an unpaid order
            // gives 0 and the version naming unpaid and cancelled orders.
            if (iGeabul == 0)
            {
                if (GVar.ConfigDB.AddonShopOrderManageYn)
                {
                    if (m_bNoPayExportYn)
                        System.Windows.MessageBox.Show("선택한 주문자료 중 미납자료가 없거나\n타 사업장의 자료이거나\n취소 상태건은 제외됩니다.", J3Main.Properties.Resources.Str01055);
                    else System.Windows.MessageBox.Show("선택한 주문자료 중 미납자료가 없거나\n타 사업장의 자료이거나\n미입금,취소 상태건은 제외됩니다.", J3Main.Properties.Resources.Str01055);
                }
                else
                {
                    if (m_bNoPayExportYn)
                        System.Windows.MessageBox.Show("선택한 주문자료 중 미납자료가 없거나\n취소 상태건은 제외됩니다.", J3Main.Properties.Resources.Str01055);
                    else System.Windows.MessageBox.Show("선택한 주문자료 중 미납자료가 없거나\n미입금,취소 상태건은 제외됩니다.", J3Main.Properties.Resources.Str01055);
                }
                return false;
            }
            return true;
        }
        #endregion
        #region 쇼핑몰자료 완납처리
        /// <summary>
        /// 쇼핑몰자료 매출로 완납처리하기
        /// </summary>
        private void ExportToSaleBatch_Mast()
        {
            //영수증자료 생성시 사용될 자료 양식 가져오기
            LoadDataReceipt();

            //쇼핑몰 전용 일자선택 대화창 보여주기
            ShopMallOrderToSaleDialog DlgShow = new ShopMallOrderToSaleDialog(false, true, true);
            // Called after LoadDataReceipt has loaded the empty receipt table that SaveRecv
            // copies. The date dialog is owned by this window's owner and gets the office code it
            // works with.
            DlgShow.Owner = this.Owner;

            int _iOcode = ocode;
            // -1 stands for "use the login office"; for example, with ocode -1 and login office 3,
            // the dialog gets 3.
            if (_iOcode == -1) _iOcode = GVar.LoginUser.OfficeCode;
            DlgShow.m_iOcode = _iOcode;

            // Cancelling the dialog returns before anything is written, and no completion message
            // is shown.
            if (DlgShow.ShowDialog() != true)
            {
                return;
            }

            // The chosen date, whether to use that date or the order date, and the target
            // storehouse all pass through to ExportToSaleBatch_Det unchanged.
            DateTime _destDate = DlgShow.ResultDate;
            int _IDateType = DlgShow.ResultDateType;
            int _sCode = DlgShow.ResultStorehouseCode;

            int iRecIdx = -1;

            //단건일때 완납처리
            if (ExportRow != null)
            {
                // Only one row is ever processed here, so the progress dialog has a maximum of 1
                // and is advanced once up front.
                double maxCnt = 1;

                ProgressDialog progDlg = new ProgressDialog();
                progDlg.Show(this.Owner, "일괄완납처리중...", maxCnt);
                progDlg.Increase();

                // The eligibility test from ExportToSaleValid is repeated here before anything is
                // written. Each branch calls ExportToSaleBatch_Det, possibly SaveRecv, and
                // UpdateExportCheck.
                if (m_bNoPayExportYn)
                {
                    if (ExportRow["state"].ToString() == "미입금" || ExportRow["state"].ToString() == "입금" || ExportRow["state"].ToString() == "배송준비중" || ExportRow["state"].ToString() == "배송중" || ExportRow["state"].ToString() == "배송완료")
                    {
                        if (ExportRow["salestate"].ToString() == J3Main.Properties.Resources.Str00491)
                        {
                            if (GVar.ConfigDB.AddonShopOrderManageYn)
                            {
                                if (GVar.LoginUser.OfficeCode == int.Parse(ExportRow["ocode"].ToString()))
                                {
                                    iRecIdx = -1;

                                    if (ExportToSaleBatch_Det(ExportRow["midx"].ToString(), _destDate, _IDateType, _sCode,
                                        System.Convert.ToInt32(ExportRow["vattype"]), int.Parse(ExportRow["charge_code"].ToString()), out iRecIdx))
                                    {
                                        // A receipt is made only when the order is marked
                                        // deposited and deposit_price + use_point is not zero. For
                                        // example deposit True, amount 0 and 1500 points give
                                        // 1500, so a receipt is made. With the order-management
                                        // add-on, prepayment must also be "0".
                                        if (ExportRow["deposit"].ToString() == "True" && (GMod.ConvertToDouble(ExportRow["deposit_price"].ToString()) + GMod.ConvertToDouble(ExportRow["use_point"].ToString())) != 0)
                                        {
                                            if (GVar.ConfigDB.AddonShopOrderManageYn)
                                            {
                                                if (ExportRow["prepayment"].ToString() == "0")
                                                    SaveRecv(iRecIdx, ExportRow, _destDate);
                                            }
                                            else SaveRecv(iRecIdx, ExportRow, _destDate); // 매출처리이후 입금자료 생성
                                        }
                                    }

                                    // The export mark depends only on whether a sale key came
                                    // back, not on whether a receipt was created.
                                    if (iRecIdx != -1)
                                    {
                                        UpdateExportCheck(ExportRow["midx"].ToString(), iRecIdx.ToString());
                                    }
                                }
                            }
                            else
                            {
                                iRecIdx = -1;
                                if (ExportToSaleBatch_Det(ExportRow["midx"].ToString(), _destDate, _IDateType, _sCode,
                                    System.Convert.ToInt32(ExportRow["vattype"]), int.Parse(ExportRow["charge_code"].ToString()), out iRecIdx))
                                {
                                    if (ExportRow["deposit"].ToString() == "True" && (GMod.ConvertToDouble(ExportRow["deposit_price"].ToString()) + GMod.ConvertToDouble(ExportRow["use_point"].ToString())) != 0)
                                    {
                                        if (GVar.ConfigDB.AddonShopOrderManageYn)
                                        {
                                            if (ExportRow["prepayment"].ToString() == "0")
                                                SaveRecv(iRecIdx, ExportRow, _destDate);
                                        }
                                        else SaveRecv(iRecIdx, ExportRow, _destDate); // 매출처리이후 입금자료 생성
                                    }
                                    else if (GVar.ConfigDB.GetValue("쇼핑몰_미입금주문완납처리", "0") == "1")
                                    {
                                        if (GVar.ConfigDB.GetValue("쇼핑몰_완납시포인트내역선입금처리", "0") == "1")
                                        {
                                            if (ExportRow["deposit"].ToString() == "False" && (GMod.ConvertToDouble(ExportRow["deposit_price"].ToString()) == 0) && GMod.ConvertToDouble(ExportRow["use_point"].ToString()) != 0)
                                            {
                                                if (GVar.ConfigDB.AddonShopOrderManageYn)
                                                {
                                                    if (ExportRow["prepayment"].ToString() == "0")
                                                        SaveRecv(iRecIdx, ExportRow, _destDate);
                                                }
                                                else SaveRecv(iRecIdx, ExportRow, _destDate); // 매출처리이후 입금자료 생성
                                            }
                                        }
                                    }
                                }
                                if (iRecIdx != -1)
                                {
                                    UpdateExportCheck(ExportRow["midx"].ToString(), iRecIdx.ToString());
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without the unpaid flag, the same steps run only for paid, preparing,
                    // in-transit and delivered orders.
                    if (ExportRow["state"].ToString() == "입금" || ExportRow["state"].ToString() == "배송준비중" || ExportRow["state"].ToString() == "배송중" || ExportRow["state"].ToString() == "배송완료")
                    {
                        if (ExportRow["salestate"].ToString() == J3Main.Properties.Resources.Str00491)
                        {
                            if (GVar.ConfigDB.AddonShopOrderManageYn)
                            {
                                if (GVar.LoginUser.OfficeCode == int.Parse(ExportRow["ocode"].ToString()))
                                {
                                    iRecIdx = -1;
                                    if (ExportToSaleBatch_Det(ExportRow["midx"].ToString(), _destDate, _IDateType, _sCode,
                                    System.Convert.ToInt32(ExportRow["vattype"]), int.Parse(ExportRow["charge_code"].ToString()), out iRecIdx))
                                    {
                                        if (ExportRow["deposit"].ToString() == "True" && (GMod.ConvertToDouble(ExportRow["deposit_price"].ToString()) + GMod.ConvertToDouble(ExportRow["use_point"].ToString())) != 0)
                                        {
                                            if (GVar.ConfigDB.AddonShopOrderManageYn)
                                            {
                                                if (ExportRow["prepayment"].ToString() == "0")
                                                    SaveRecv(iRecIdx, ExportRow, _destDate);
                                            }
                                            else SaveRecv(iRecIdx, ExportRow, _destDate); // 매출처리이후 입금자료 생성
                                        }
                                    }

                                    if (iRecIdx != -1)
                                    {
                                        UpdateExportCheck(ExportRow["midx"].ToString(), iRecIdx.ToString());
                                    }
                                }
                            }
                            else
                            {
                                iRecIdx = -1;
                                if (ExportToSaleBatch_Det(ExportRow["midx"].ToString(), _destDate, _IDateType, _sCode,
                                System.Convert.ToInt32(ExportRow["vattype"]), int.Parse(ExportRow["charge_code"].ToString()), out iRecIdx))
                                {
                                    if (ExportRow["deposit"].ToString() == "True" && (GMod.ConvertToDouble(ExportRow["deposit_price"].ToString()) + GMod.ConvertToDouble(ExportRow["use_point"].ToString())) != 0)
                                    {
                                        if (GVar.ConfigDB.AddonShopOrderManageYn)
                                        {
                                            if (ExportRow["prepayment"].ToString() == "0")
                                                SaveRecv(iRecIdx, ExportRow, _destDate);
                                        }
                                        else SaveRecv(iRecIdx, ExportRow, _destDate); // 매출처리이후 입금자료 생성
                                    }
                                }
                                if (iRecIdx != -1)
                                {
                                    UpdateExportCheck(ExportRow["midx"].ToString(), iRecIdx.ToString());
                                }
                            }
                        }
                    }
                }

                progDlg.Close();

            }

            // Shown once the single-row branch ends, whether or not a slip was made for the row.
            FloatMsg.Show(J3Main.Properties.Resources.Str04060, this, false, 1000);
        }
        private bool ExportToSaleBatch_Det(string _sMidx, DateTime _destDate, int _IDateType, int _sCode, int _iVatType, int _iCharge_code, out int _iSaleKey)
        {
            // Starting at -1 means any early return reports no sale key, and the caller then skips
            // UpdateExportCheck.
            _iSaleKey = -1;

            // Loads the master and detail rows into the cached fields. The master query excludes
            // orders that already have a shopexport_code, so an exported order stops here.
            if (!GetOrderToSaleTable(_sMidx))
            {
                return false;
            }

            //0:선택일자 /1:주문자료일자
            DateTime _destDate_term = DateTime.Now;

            // Date type 0 uses the date from the dialog; any other value uses the order's own
            // orddate.
            if (_IDateType == 0)
            {
                _destDate_term = _destDate;
            }
            else
            {
                _destDate_term = (DateTime)m_dtRowOrdMst["orddate"];
            }

            //완료전표 마스터/디테일 생성
            DataRow pRowSaleMst = null;
            DataRow pRowSaleDet = null;

            int iSaleKey = -1; //매출키

            //매출마스터 생성
            SaleMstTable dbSaleMst = new SaleMstTable(GVar.Db, BizMode.SALE);
            DataTable dtTableSaleMst = GVar.Db.GetEmptyDataTable(dbSaleMst.TableName);
            pRowSaleMst = dbSaleMst.GetNewRow(dtTableSaleMst);

            // Builds and inserts the sales master row; on any failure it returns -1 after showing
            // its own message.
            iSaleKey = ExportToSaleMaster(dbSaleMst, pRowSaleMst, _destDate_term);

            _iSaleKey = iSaleKey;
            if (iSaleKey == -1) return false;

            //주문출고상세 생성
            SaleOrderDetTable dbOrdDet = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

            // Only lines with something left to ship, remainder_qty = qty - out_tot_qty, are
            // taken, in seq order. For example qty 5 with 2 already shipped exports 3.
            string sFilter = "remainder_qty > 0";
            string sSort = "seq";
            DataRow[] rows = m_dtTableOrdDet.Select(sFilter, sSort);

            if (rows.Length == 0)
            {
                // With no line to ship, the just-inserted master is deleted again before returning
                // false.
                dbSaleMst.DeleteEmptyMaster(_iSaleKey);
                return false;
            }

            SaleDetTable dbSaleDet = null;
            DataTable dtTableSaleDet = null;

            dbSaleDet = new SaleDetTable(GVar.Db, BizMode.SALE);
            dtTableSaleDet = GVar.Db.GetEmptyDataTable(dbSaleDet.TableName);

            //매출마스터 복합경비
            if (_iCharge_code != -1)
            {
                // The charge code is set on the cached master row and accepted in memory only.
                // ExportToSaleDetail copies it into each line's charge_code; -1 keeps the stored
                // value.
                m_dtRowOrdMst["charge_code"] = _iCharge_code;
                m_dtRowOrdMst.AcceptChanges();
            }

            for (int i = 0; i < rows.Length; i++)
            {
                // Each line exports its whole remaining quantity; the cast needs the computed
                // column to come back as a double.
                double _dTmpQty = (double)rows[i]["remainder_qty"];

                pRowSaleDet = dbSaleDet.GetNewRow(dtTableSaleDet);

                // Sales line numbers run 1, 2, 3 in the order of the filtered rows. The same
                // number is passed to OrderDelivery below so the two records line up.
                if (ExportToSaleDetail(i + 1, rows[i], pRowSaleDet, pRowSaleMst, dbSaleDet, _dTmpQty, _sCode, _iVatType, _iCharge_code) == false)
                {
                    return false;
                }

                //쇼핑몰 주문서 주문출고량 처리
                if ((dbOrdDet.OrderDelivery(rows[i], _dTmpQty, OrderProceedType.Delivery, _destDate_term, string.Empty, iSaleKey, i + 1, false, true) <= 0))
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// receive 테이블 스키마 저장하기
        /// </summary>
        private void LoadDataReceipt()
        {
            // Selecting nidx = -1 gives an empty table with the receipt columns, including the
            // derived and joined ones. SaveRecv copies it for each receipt it builds.
            m_dtTableRecTemp = null;

            // Derived columns: oldtot = amount + dc + usepoint and oldpoint = usepoint -
            // savepoint. The customer balances are taken as cur_arrear - cur_recvbl and its
            // reverse, so a new row starts with the same column set as the receipt screen.
            string sQuery = " select  m.nidx, m.dealdate,  m.ocode, m.ccode, c.comp_alias, c.comp_name,  m.amount, m.total, m.dc, m.dealtype,  m.fee, m.subcode, m.submemo,  m.expiredate, m.charge_code,  e3.name as charge_name, m.remarks,  m.dealidx, m.input_type,  m.billnote_code, bi.code as billnote_name,  m.card_code, cc.name as card_name,  m.bankbook_code, bb.name as bank_name,  m.`savepoint`,  m.usepoint,  m.amount + m.dc + m.usepoint as oldtot,  m.usepoint - m.`savepoint` as oldpoint, m.gcode, ct.const_name as const_name, m.accountbook_code, m.data_creator, e2.name as data_creator_name,  m.data_updater, e3.name as data_updater_name,  m.data_updated, m.data_created, c.cur_arrear - c.cur_recvbl as cur_arrear, c.cur_recvbl - c.cur_arrear  as cur_recvbl, m.ret_pair_nidx, m.approvaltype, 0 as vat, '00' as allot, m.changemoney, m.userstype";

            if (GVar.Db.DbUser == "tenant_a" || GVar.Db.DbUser == "tenant_b" || GVar.Db.DbUser == "tenant_c")
            {
                sQuery += " , m.use_predeposit";
            }

            sQuery += " from receive as m  inner join customers as c on m.ccode = c.code  left join employees as e1 on m.data_updater = e1.code  left join employees as e2 on m.data_creator = e2.code  left join employees as e3 on m.charge_code = e3.code  LEFT JOIN billnote as bi ON m.billnote_code = bi.code  LEFT JOIN credit_card as cc on m.card_code = cc.nidx  LEFT JOIN bankbook as bb on m.bankbook_code = bb.nidx  LEFT JOIN constrt as ct ON m.gcode = ct.code  where m.nidx = -1 ";
            m_dtTableRecTemp = GVar.Db.GetDataTable(sQuery, true, false);

        }
        /// <summary>
        /// 주문 완납시 receive테이블 저장하기
        /// </summary>
        /// <param name="_iSaleKey"></param>
        /// <param name="nRow"></param>
        /// <param name="_DestDate"></param>
        private void SaveRecv(int _iSaleKey, DataRow nRow, DateTime _DestDate, int _iCharge_code = 0)
        {
            // Builds one receipt row for a just-exported order, linked to the new sale through
            // dealidx. The payment method and amounts come from the order row, and the fee and
            // code fields from SetReceiptCode. If the "no receipt on export" config is on, it
            // returns first.
            RecvPayTable dbRecv = new RecvPayTable(GVar.Db);

            DataTable dtTableRecv = null;

            //영수증 생성 안하기.
            if (GVar.ConfigDB.GetValue("쇼핑몰_완납시입금전표미생성", "0") == "1")
            {
                return;
            }

            //제품의 사업장 코드값 가져오가(주문서에 있는 정보는 삭제된 정보일 수 있음..)
            SetReceiptCode(int.Parse(nRow["ocode"].ToString()));

            string sQuery = string.Empty;
            DataTable dtTableBank = null;
            string sBankbook_code = string.Empty;
            string sName = string.Empty;

            double dFee = 0;
            double dSavePoint = 0;

            // Bank-deposit orders need the bankbook row whose nidx is in s_app_no. A null or empty
            // result returns without a receipt.
            if (nRow["pay_type"].ToString() == "무통장")
            {
                sQuery = "SELECT a.nidx, a.bankcode, a.acntnumber, a.name";
                sQuery += " FROM bankbook AS a ";
                sQuery += " WHERE ";
                sQuery += " a.nidx = " + ToSqlKey(nRow["s_app_no"].ToString());
                dtTableBank = GVar.Db.GetDataTable(sQuery, true, false);

                if (dtTableBank == null) return;

                if (dtTableBank.Rows.Count > 0)
                {
                    sBankbook_code = dtTableBank.Rows[0]["nidx"].ToString();
                    sName = dtTableBank.Rows[0]["name"].ToString();
                }
                else return;
            }
            // Works on a copy, so the empty template stays reusable. No template means no receipt.
            if (m_dtTableRecTemp != null)
                dtTableRecv = m_dtTableRecTemp.Copy();

            if (dtTableRecv == null) return;

            //입금할 금액 입력 선택방식
            //가상계좌인 경우에는 입금액에 포인트 금액이 포함되어서 건별 맞춤조정 필요
            double dParamTotal = 0;
            // Both branches give the deposit_price value: when it differs from pay_price it is
            // used directly, and when it equals pay_price they are the same number. For example
            // pay 29500 with deposit 28000 gives 28000.
            if (double.Parse(nRow["deposit_price"].ToString()) != double.Parse(nRow["pay_price"].ToString()))
            {
                dParamTotal = double.Parse(nRow["deposit_price"].ToString());
            }
            else
            {
                dParamTotal = double.Parse(nRow["pay_price"].ToString());
            }

            // The new row is accepted at once, so it starts unchanged before the field assignments
            // below.
            dbRecv.GetNewRow(dtTableRecv);
            dtTableRecv.Rows[0].AcceptChanges();

            DataRow row = dtTableRecv.Rows[0];
            //전잔금은 쇼핑몰 주문서 생성시 잔금 가져옴 												
            if (GVar.Db.DbUser == "tenant_a" || GVar.Db.DbUser == "tenant_b" || GVar.Db.DbUser == "tenant_c")
            {
                //포인트 포함 총액(입금액 + 사용포인트)
                TableBase.ChangedAssign(row, "cur_recvbl", Get_cur(nRow["ccode"].ToString(), double.Parse(nRow["deposit_price"].ToString()) + double.Parse(nRow["use_point"].ToString())));
            }
            else
            {
                // Both branches set cur_recvbl to the customer's current balance minus (deposit +
                // points). For example 100000 - (28000 + 1500) = 70500.
                TableBase.ChangedAssign(row, "cur_recvbl", Get_cur(nRow["ccode"].ToString(), double.Parse(nRow["deposit_price"].ToString()) + double.Parse(nRow["use_point"].ToString())));
            }
           

            TableBase.ChangedAssign(row, "ocode", int.Parse(nRow["ocode"].ToString()));

            // The receipt date is the date part of deposit_time, or the chosen export date when
            // the order has none.
            if (nRow["deposit_time"] == DBNull.Value)
            {
                TableBase.ChangedAssign(row, "dealdate", _DestDate);
            }
            else
            {
                TableBase.ChangedAssign(row, "dealdate", GMod.ConvertToDateTimeAfterFilter(nRow["deposit_time"]).ToString("yyyy-MM-dd"));
            }

            TableBase.ChangedAssign(row, "ccode", int.Parse(nRow["ccode"].ToString()));
            TableBase.ChangedAssign(row, "gcode", 0); //받을금 계정

            // dealtype 2 for bank deposit, 0 for account transfer, and 1 for every other pay type,
            // including card and virtual account.
            if (nRow["pay_type"].ToString() == "무통장")
            {
                TableBase.ChangedAssign(row, "dealtype", 2);
            }
            else if (nRow["pay_type"].ToString() == "계좌이체")
            {
                TableBase.ChangedAssign(row, "dealtype", 0);
            }
            else TableBase.ChangedAssign(row, "dealtype", 1);

            TableBase.ChangedAssign(row, "amount", dParamTotal); //입금금액
            TableBase.ChangedAssign(row, "dc", 0); //할인액 
            TableBase.ChangedAssign(row, "usepoint", double.Parse(nRow["use_point"].ToString())); //포인트 사용액

            // amount holds only the deposit while total adds the points. For example 28000 paid
            // with 1500 points gives amount 28000 and total 29500.
            TableBase.ChangedAssign(row, "total", double.Parse(nRow["deposit_price"].ToString()) + double.Parse(nRow["use_point"].ToString())); //총액은 입금액+포인트

            // Bank deposit uses the cash point rate (type 0) and the bankbook found above, with
            // fee 0. Card, virtual account and transfer use the card rate (type 1) and the
            // matching shop code and fee. Any other pay type keeps savepoint 0 and sets no code.
            if (nRow["pay_type"].ToString() == "무통장")
            {
                dSavePoint = GetSavePoint(nRow["ccode"].ToString(), dParamTotal, 0);

                TableBase.ChangedAssign(row, "fee", dFee);
                TableBase.ChangedAssign(row, "bankbook_code", sBankbook_code);
                TableBase.ChangedAssign(row, "subcode", sBankbook_code);
                TableBase.ChangedAssign(row, "submemo", sName);
            }
            else if (nRow["pay_type"].ToString() == "카드")
            {
                dSavePoint = GetSavePoint(nRow["ccode"].ToString(), dParamTotal, 1);

                TableBase.ChangedAssign(row, "fee", m_dShopCardFee);
                TableBase.ChangedAssign(row, "card_code", m_sShopCardCode);
                TableBase.ChangedAssign(row, "subcode", m_sShopCardCode);
                TableBase.ChangedAssign(row, "submemo", m_sShopCardText);
            }
            else if (nRow["pay_type"].ToString() == "가상계좌")
            {
                dSavePoint = GetSavePoint(nRow["ccode"].ToString(), dParamTotal, 1);

                TableBase.ChangedAssign(row, "fee", m_dShopVirtualFee);
                TableBase.ChangedAssign(row, "card_code", m_sShopVirtualCode);
                TableBase.ChangedAssign(row, "subcode", m_sShopVirtualCode);
                TableBase.ChangedAssign(row, "submemo", m_sShopVirtualText);
            }
            else if (nRow["pay_type"].ToString() == "계좌이체")
            {
                dSavePoint = GetSavePoint(nRow["ccode"].ToString(), dParamTotal, 1);

                TableBase.ChangedAssign(row, "fee", m_dShopTransFee);
                TableBase.ChangedAssign(row, "card_code", m_sShopTransCode);
                TableBase.ChangedAssign(row, "subcode", m_sShopTransCode);
                TableBase.ChangedAssign(row, "submemo", m_sShopTransText);
            }

            TableBase.ChangedAssign(row, "savepoint", dSavePoint);
            // Callers never pass a charge code here, so the default 0 is written.
            TableBase.ChangedAssign(row, "charge_code", _iCharge_code);

            // The gateway payment info is copied into the remarks only when present.
            if (nRow["s_app_info"].ToString() != "")
            {
                TableBase.ChangedAssign(row, "remarks", "쇼핑몰 입금내역 : " + nRow["s_app_info"].ToString());
            }

            TableBase.ChangedAssign(row, "dealidx", _iSaleKey);
            TableBase.ChangedAssign(row, "input_type", DataInputPath.BASIC);
            TableBase.ChangedAssign(row, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(row, "data_creator_name", GVar.LoginUser.UserName);
            TableBase.ChangedAssign(row, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(row, "data_updater_name", GVar.LoginUser.UserName);

            // The ledger update runs only when the insert succeeded.
            if (dbRecv.InsertRow_Biz(row, true, BizMode.SALE, false) == true)
            {
                dbRecv.SetAccount(GVar.Db, dtTableRecv, BizMode.SALE, SaveMode.ADDNEW, -1, false, false);
            }
        }
        /// <summary>
        /// 수출결과 flag 업데이트
        /// </summary>
        /// <param name="_sOrdNo"></param>
        /// <param name="_sSaleNO"></param>
        private void UpdateExportCheck(string _sOrdNo, string _sSaleNO)
        {
            // Writes the sale key into the order's shopexport_code. GetOrderToSaleTable and
            // Window_Loaded treat a non-empty value as already exported. m_bExported is set after
            // the silent update, whatever that call did.
            _sOrdNo = ToSqlKey(_sOrdNo);
            _sSaleNO = ToSqlKey(_sSaleNO);

            string sQuery = string.Empty;
            //완료전표 관리키 업데이트
            sQuery = "";
            sQuery += "UPDATE sale_ord_m SET";
            sQuery += " shopexport_code = '" + _sSaleNO + "'";
            sQuery += " WHERE";
            sQuery += " midx = " + _sOrdNo;
            GVar.Db.ExecuteNonQuerySilent(sQuery);
            m_bExported = true;
        }
        /// <summary>
        /// 쿼리에 넣을 정수 키값 (숫자가 아니면 -1)
        /// </summary>
        private static string ToSqlKey(string _value)
        {
            // Whitespace around digits is accepted and anything else becomes "-1". For example
            // "123" gives "123", " 45" gives "45", and "12a" gives "-1".
            long lValue;
            return long.TryParse(_value, out lValue) ? lValue.ToString() : "-1";
        }
        private bool GetOrderToSaleTable(string _sMidx)
        {
            // Clears the three cached fields first, so a failed load leaves nothing from an
            // earlier order behind.
            _sMidx = ToSqlKey(_sMidx);

            string sQuery = string.Empty;

            m_dtTableOrdMst = null;
            m_dtTableOrdDet = null;
            m_dtRowOrdMst = null;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // syncccode and syncocode come from the shop-to-main customer mapping when the
            // (sccode, bccode) pair appears exactly once. Otherwise IFNULL falls back to the
            // order's own ccode and ocode.
            sb.Append("SELECT s.*, IFNULL(b.bccode, s.ccode) AS syncccode, IFNULL(b.ocode, s.ocode) AS syncocode");
            sb.Append(" FROM sale_ord_m AS s");
            sb.Append(" LEFT JOIN (");
            sb.Append(" SELECT a.sccode, a.bccode, b.ocode, COUNT(*) AS cnt");
            sb.Append(" FROM shop_cust_sync AS a");
            sb.Append(" INNER JOIN customers AS b ON a.bccode = b.code");
            sb.Append(" GROUP BY a.sccode, a.bccode");
            sb.Append(" HAVING COUNT(*) = 1) AS b ON s.ccode = b.sccode");
            sb.AppendFormat(" WHERE s.midx={0}", _sMidx);
            // Only orders without a sales slip are returned; an already exported order yields zero
            // rows and false.
            sb.Append(" AND s.shopexport_code = ''");

            sQuery = sb.ToString();

            m_dtTableOrdMst = GVar.Db.GetDataTable(sQuery, true, false);

            if (m_dtTableOrdMst == null) return false;
            if (m_dtTableOrdMst.Rows.Count == 0) return false;

            m_dtRowOrdMst = m_dtTableOrdMst.Rows[0];

            System.Text.StringBuilder _sb = new System.Text.StringBuilder();

            _sb.Append("select a.*");
            // remainder_qty is what is left to ship. Pack quantities come from product_m for the
            // box split in ExportToSaleDetail. The INNER JOIN drops lines whose product no longer
            // exists.
            _sb.Append(",(a.qty - a.out_tot_qty) as remainder_qty, b.packqty, b.bowlpackqty");
            _sb.AppendFormat(" from {0} as a", "sale_ord_d");
            _sb.Append(" INNER JOIN product_m as b on a.pcode = b.code");
            _sb.AppendFormat(" where a.midx={0}", _sMidx);

            sQuery = _sb.ToString();

            m_dtTableOrdDet = GVar.Db.GetDataTable(sQuery, true, false);

            if (m_dtTableOrdDet == null) return false;
            if (m_dtTableOrdDet.Rows.Count == 0) return false;

            return true;
        }
        private int ExportToSaleMaster(TableBase _dbMst, DataRow _dtRowMst, DateTime _destDate)
        {
            int iCcode = 0, iOcode = 0;

            // With the mapped-customer config on, the slip goes to the mapped main-system customer
            // and office instead of the shop order's own.
            if (GVar.ConfigDB.GetValue("쇼핑몰_완납시매핑거래처사용", "0") == "1")
            {
                iCcode = int.Parse(m_dtRowOrdMst["syncccode"].ToString());
                iOcode = int.Parse(m_dtRowOrdMst["syncocode"].ToString());
            }
            else
            {
                iCcode = int.Parse(m_dtRowOrdMst["ccode"].ToString());
                iOcode = int.Parse(m_dtRowOrdMst["ocode"].ToString());
            }

            _dtRowMst["dealdate"] = _destDate;
            _dtRowMst["ccode"] = iCcode;
            _dtRowMst["ocode"] = iOcode;
            _dtRowMst["input_type"] = (int)DataInputPath.ORDER_EXPORT;
            // Marks the slip as coming from the shop order; the listed users may append the
            // delivery memo below.
            _dtRowMst["remarks"] = "[쇼핑몰 주문자료]";

            //배송비/안내사항 전표메모 추가
            if (GVar.Db.DbUser == "tenant_f" || GVar.Db.DbUser == "tenant_a" || GVar.Db.DbUser == "tenant_g" || GVar.Db.DbUser == "tenant_h" || GVar.Db.DbUser == "tenant_i")
            {
                if (GVar.ConfigDB.GetValue("쇼핑몰_완납시전표비고에배송메모추가", "0") == "1")
                {
                    if (!string.IsNullOrEmpty(m_dtRowOrdMst["transport_msg"].ToString()))
                    {
                        // The memo is appended right after the bracketed marker with no separator.
                        _dtRowMst["remarks"] += m_dtRowOrdMst["transport_msg"].ToString();
                    }
                }
            }
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // Shows the table's own message or a generic one, and returns -1 so no details are
            // added.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                //입력검증 실패
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    System.Windows.MessageBox.Show(_dbMst.LastInvalidErrMessage, J3Main.Properties.Resources.Str01055);
                }
                else
                {
                    System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str03985, J3Main.Properties.Resources.Str01055);
                }
                return -1;
            }

            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }

            // The new midx is read back from the row after the insert and becomes the sale key for
            // the detail lines, OrderDelivery and the receipt.
            return (int)_dtRowMst["midx"];
        }
        private bool ExportToSaleDetail(int _saleSeq, DataRow _dtRowSourceDet, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet, double _qty, int _scode, int _iVatType, int _iCharge_Code = -1)
        {
            // These five fields are copied as they are; quantities, tax and amounts are worked out
            // below.
            string[] arFieldName = { "pcode", "pname", "pnorm", "price", "remarks" };

            for (int i = 0; i < arFieldName.Length; i++)
            {
                _dtRowSaleDet[arFieldName[i]] = _dtRowSourceDet[arFieldName[i]];
            }

            //출고일자선택이 주문서와 다를 때. 세액금액/금액들을 다시 구한다.
            TaxCalculateType setTaxCalcYn = (TaxCalculateType)Convert.ToSByte(_iVatType);
            TaxType calcOriTaxType = (TaxType)Convert.ToSByte(_dtRowSourceDet["tax_type"]);
            TaxType setTaxType;


            // A zero-rate slip changes only normally taxed lines to zero rate. Exempt or other tax
            // types keep their own type, as does every line on other slip types.
            if (setTaxCalcYn == TaxCalculateType.ZERO_TAX)
            {
                if (calcOriTaxType == TaxType.NORMAL_TAX)
                {
                    setTaxType = TaxType.ZERO_TAX;
                }
                else
                {
                    //일반 외 이므로.
                    setTaxType = calcOriTaxType;
                }
            }
            else
            {
                setTaxType = calcOriTaxType;
            }

            double dTransSupplyAmt, dTransVat, dTransDc, dTransTotalAmt, dTransBoxQty, dTransBowlQty, dTransPceQty_1;
            double dOriSupplyAmt, dOriDc, dOriTotalAmt;

            int iPackQty, iBowlPackQty;

            double dCalcBox = 0, dCalcBowl = 0, dCalcPce = 0;


            dOriSupplyAmt = (double)_dtRowSourceDet["sup_amt"];
            dTransVat = (double)_dtRowSourceDet["vat"];
            dOriDc = (double)_dtRowSourceDet["dc"];
            dOriTotalAmt = (double)_dtRowSourceDet["tot_amt"];
            
            dTransBoxQty = (double)_dtRowSourceDet["box_qty"];
            dTransBowlQty = (double)_dtRowSourceDet["bowl_qty"];
            dTransPceQty_1 = (double)_dtRowSourceDet["pce_qty"];

            //기본 수량방식
            double dOriQty = (double)_dtRowSourceDet["qty"];

            iPackQty = (int)_dtRowSourceDet["packqty"];
            iBowlPackQty = (int)_dtRowSourceDet["bowlpackqty"];

            //수량기반으로 박스/본/개 수량 환산
            GMod.CalculateQtyToBox(dOriQty, iPackQty, iBowlPackQty, out dCalcBox, out dCalcBowl, out dCalcPce);

            if (dCalcBox != dTransBoxQty)
            {
                dTransBoxQty = dCalcBox;
                _dtRowSourceDet["box_qty"] = dCalcBox;
            }
            if (dCalcBowl != dTransBowlQty)
            {
                dTransBowlQty = dCalcBowl;
                _dtRowSourceDet["bowl_qty"] = dCalcBowl;
            }
            if (dCalcPce != dTransPceQty_1)
            {
                dTransPceQty_1 = dCalcPce;
                _dtRowSourceDet["pce_qty"] = dCalcPce;
            }

            // A partial quantity scales everything by _qty / qty, with rounding. For example qty
            // 10, shipping 4, dc 1000 and box 5 give dc 400 and box 2. The amounts are then
            // recomputed from price × 4, with tax, for the original tax type. When the whole
            // quantity ships, the stored amounts and VAT are kept.
            if ((double)dOriQty != _qty)
            {
                //수량변경에 따른 출고공급가액/출고세액/총액 계산
                double dPrice = (double)_dtRowSourceDet["price"];

                dTransBoxQty = Math.Round((double)_dtRowSourceDet["box_qty"] / dOriQty * _qty);
                dTransBowlQty = Math.Round((double)_dtRowSourceDet["bowl_qty"] / dOriQty * _qty);
                dTransPceQty_1 = Math.Round((double)_dtRowSourceDet["pce_qty"] / dOriQty * _qty);

                double dSourceCalcAmt = dPrice * _qty;
                dTransDc = Math.Round((double)_dtRowSourceDet["dc"] / dOriQty * _qty);

                FnPrice.GetAmtVatTot(dSourceCalcAmt, calcOriTaxType, setTaxCalcYn, out dTransSupplyAmt, out dTransVat, out dTransTotalAmt, dTransDc, BizMode.SALE);
            }
            else
            {
                dTransSupplyAmt = dOriSupplyAmt;
                dTransDc = dOriDc;
                dTransTotalAmt = dOriTotalAmt;
            }

            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = _saleSeq;
            _dtRowSaleDet["tax_type"] = setTaxType;                //변경한 과세구분값 넣기
            _dtRowSaleDet["qty"] = _qty;
            _dtRowSaleDet["sup_amt"] = dTransSupplyAmt;
            _dtRowSaleDet["vat"] = dTransVat;
            _dtRowSaleDet["dc"] = dTransDc;
            _dtRowSaleDet["tot_amt"] = dTransTotalAmt;

            _dtRowSaleDet["box_qty"] = dTransBoxQty;
            _dtRowSaleDet["bowl_qty"] = dTransBowlQty;
            _dtRowSaleDet["pce_qty"] = dTransPceQty_1;

            // Storehouse chosen in the export dialog; it is the same for every line of the slip.
            _dtRowSaleDet["scode"] = _scode;

            //기타 추가값 넣기
            _dtRowSaleDet["charge_code"] = m_dtRowOrdMst["charge_code"];
            _dtRowSaleDet["gcode"] = m_dtRowOrdMst["gcode"];

            // shop_charge_code is set only with the order-management add-on and when a charge code
            // was passed.
            if (GVar.ConfigDB.AddonShopOrderManageYn && _iCharge_Code != -1)
            {
                _dtRowSaleDet["shop_charge_code"] = _iCharge_Code;
            }

            #region 배송지 정보 매칭
            // With the delivery add-on, each sales line carries the order's consignee and freight
            // data.
            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                _dtRowSaleDet["consignee_name"] = m_dtRowOrdMst["consignee_name"].ToString();
                _dtRowSaleDet["consignee_zipcode"] = m_dtRowOrdMst["consignee_zipcode"].ToString();
                _dtRowSaleDet["consignee_addr_m"] = m_dtRowOrdMst["consignee_addr_m"].ToString();
                _dtRowSaleDet["consignee_addr_d"] = m_dtRowOrdMst["consignee_addr_d"].ToString();
                _dtRowSaleDet["consignee_telno"] = m_dtRowOrdMst["consignee_telno"].ToString();
                _dtRowSaleDet["consignee_hpno"] = m_dtRowOrdMst["consignee_hpno"].ToString();
                _dtRowSaleDet["transport_msg"] = m_dtRowOrdMst["transport_msg"].ToString();
                _dtRowSaleDet["tracking_number"] = m_dtRowOrdMst["tracking_number"].ToString();
                _dtRowSaleDet["freight_term"] = m_dtRowOrdMst["freight_term"].ToString();
            }
            #endregion

            _dtRowSaleDet["pricetype"] = "쇼핑몰 완납처리";
            _dtRowSaleDet["input_type"] = (int)DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["shop_type"] = (int)ShopType.SHOPMALL;

            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            // The buy price is looked up by product and the slip's office, only when the target
            // table has that column.
            if (_dtRowSaleDet.Table.Columns.Contains("cost_self"))
            {
                _dtRowSaleDet["cost_self"] = ((SaleDetTable)_dbSaleDet).selectBuyprice(int.Parse(_dtRowSaleDet["pcode"].ToString()), int.Parse(_dtRowSaleMst["ocode"].ToString()));
            }

            // A validation failure shows a message and returns false, which stops
            // ExportToSaleBatch_Det's loop.
            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                //입력검증 실패
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                {
                    System.Windows.MessageBox.Show(_dbSaleDet.LastInvalidErrMessage, J3Main.Properties.Resources.Str01055);
                }
                else
                {
                    System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str03985, J3Main.Properties.Resources.Str01055);
                }
                return false;
            }

            if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 쇼핑몰 카드/계좌/가상계좌 정보 갖고오기
        /// </summary>
        private void SetReceiptCode(int _iOcode)
        {
            // Finds the office's three shop payment codes in credit_card: biztype 1, named card,
            // virtual account and transfer. A missing entry is created with fee 0. All nine fields
            // are cleared first, so a failed lookup and insert leaves empty codes.
            string sQuery = string.Empty;
            DataTable dtTable = null;

            m_sShopCardCode = string.Empty;                      //쇼핑몰 카드코드
            m_sShopCardText = string.Empty;                      //쇼핑몰 카드명
            m_dShopCardFee = 0;                                  //쇼핑몰 카드수수료

            m_sShopVirtualCode = string.Empty;                  //쇼핑몰 가상계좌코드
            m_sShopVirtualText = string.Empty;                  //쇼핑몰 가상계좌명
            m_dShopVirtualFee = 0;                                //쇼핑몰 가상계좌수수료

            m_sShopTransCode = string.Empty;                    //쇼핑몰 계좌이체코드
            m_sShopTransText = string.Empty;                    //쇼핑몰 계좌이체명
            m_dShopTransFee = 0;                                  //쇼핑몰 계좌이체수수료

            //카드정보 가져오기
            sQuery = "";
            sQuery = "SELECT a.*";
            sQuery += " FROM credit_card AS a";
            sQuery += " WHERE";
            sQuery += " a.ocode = " + _iOcode.ToString();
            sQuery += " AND a.biztype = 1 "; //입금카드로 만들어논 자료 기준으로...
            sQuery += " AND a.name = '쇼핑몰카드'";

            dtTable = GVar.Db.GetDataTable(sQuery, true, false);

            if (dtTable != null)
            {
                if (dtTable.Rows.Count > 0)
                {
                    m_sShopCardCode = dtTable.Rows[0]["nidx"].ToString();
                    m_sShopCardText = dtTable.Rows[0]["name"].ToString();
                    // The fee is read as text and parsed, so a stored fee of 3.5 becomes 3.5.
                    m_dShopCardFee = Double.Parse(dtTable.Rows[0]["fee"].ToString());
                }
                else
                {
                    // Type 0 means card, 1 virtual account and 2 transfer, the same codes
                    // InsertReceiptCode uses for the name and the field set.
                    InsertReceiptCode(_iOcode, 0);
                }
            }
            else
            {
                InsertReceiptCode(_iOcode, 0);
            }

            dtTable = null;

            //가상계좌 정보 가져오기
            sQuery = "";
            sQuery = "SELECT a.*";
            sQuery += " FROM credit_card AS a";
            sQuery += " WHERE";
            sQuery += " a.ocode = " + _iOcode.ToString();
            sQuery += " AND a.biztype = 1 "; //입금카드로 만들어논 자료 기준으로...
            sQuery += " AND a.name = '쇼핑몰가상계좌'";

            dtTable = GVar.Db.GetDataTable(sQuery, true, false);

            if (dtTable != null)
            {
                if (dtTable.Rows.Count > 0)
                {
                    m_sShopVirtualCode = dtTable.Rows[0]["nidx"].ToString();
                    m_sShopVirtualText = dtTable.Rows[0]["name"].ToString();
                    m_dShopVirtualFee = Double.Parse(dtTable.Rows[0]["fee"].ToString());
                }
                else
                {
                    InsertReceiptCode(_iOcode, 1);
                }
            }
            else
            {
                InsertReceiptCode(_iOcode, 1);
            }

            dtTable = null;

            //계좌이체 정보 가져오기
            sQuery = "";
            sQuery = "SELECT a.*";
            sQuery += " FROM credit_card AS a";
            sQuery += " WHERE";
            sQuery += " a.ocode = " + _iOcode.ToString();
            sQuery += " AND a.biztype = 1 "; //입금카드로 만들어논 자료 기준으로...
            sQuery += " AND a.name = '쇼핑몰계좌이체'";

            dtTable = GVar.Db.GetDataTable(sQuery, true, false);

            if (dtTable != null)
            {
                if (dtTable.Rows.Count > 0)
                {
                    m_sShopTransCode = dtTable.Rows[0]["nidx"].ToString();
                    m_sShopTransText = dtTable.Rows[0]["name"].ToString();
                    m_dShopTransFee = Double.Parse(dtTable.Rows[0]["fee"].ToString());
                }
                else
                {
                    InsertReceiptCode(_iOcode, 2);
                }
            }
            else
            {
                InsertReceiptCode(_iOcode, 2);
            }

        }
        /// <summary>
        /// 쇼핑몰 카드/계좌/가상계좌 입력하기
        /// </summary>
        private void InsertReceiptCode(int _iOcode, int _iType)
        {
            // Inserts one credit_card row for the office from an empty template (nidx = -1). It
            // fills the matching cached fields with the new nidx, the fixed name and fee 0. A type
            // other than 0, 1 or 2 sets no name and fills no field.
            string sQuery = string.Empty;
            CreditCardTable dbCard = new CreditCardTable(GVar.Db);

            DataTable dtTable = null;

            sQuery = " select ";
            sQuery += " a.nidx,  ";
            sQuery += " a.ocode,  ";
            sQuery += " a.biztype,  ";
            sQuery += " a.name, ";
            sQuery += " a.cardnumber, ";
            sQuery += " a.fee, ";
            sQuery += " a.setday, ";
            sQuery += " a.remarks, ";
            sQuery += " a.hidden, ";
            sQuery += " a.data_created, ";
            sQuery += " a.data_creator, ";
            sQuery += " a.data_updated, ";
            sQuery += " a.data_updater, ";
            sQuery += " c.name as data_creator_name, ";
            sQuery += " d.name as data_updater_name ";
            sQuery += " from  ";
            sQuery += " credit_card a  ";
            sQuery += " left join employees c on a.data_creator = c.code ";
            sQuery += " left join employees d on a.data_updater = d.code ";
            sQuery += " WHERE a.nidx = -1";

            dtTable = GVar.Db.GetDataTable(sQuery, true, false);

            if (dtTable != null)
            {
                dbCard.GetNewRow(dtTable);
                DataRow pRow = dtTable.Rows[0];

                TableBase.ChangedAssign(pRow, "ocode", _iOcode);
                TableBase.ChangedAssign(pRow, "biztype", 1);

                if (_iType == 0)
                {
                    TableBase.ChangedAssign(pRow, "name", "쇼핑몰카드");
                }
                else if (_iType == 1)
                {
                    TableBase.ChangedAssign(pRow, "name", "쇼핑몰가상계좌");
                }
                else if (_iType == 2)
                {
                    TableBase.ChangedAssign(pRow, "name", "쇼핑몰계좌이체");
                }

                TableBase.ChangedAssign(pRow, "remarks", "쇼핑몰전용 [카드/가상계좌/계좌이체] 코드값");

                TableBase.ChangedAssign(pRow, "data_creator", GVar.LoginUser.UserCode);
                TableBase.ChangedAssign(pRow, "data_creator_name", GVar.LoginUser.UserName);
                TableBase.ChangedAssign(pRow, "data_updater", GVar.LoginUser.UserCode);
                TableBase.ChangedAssign(pRow, "data_updater_name", GVar.LoginUser.UserName);

                // The row is accepted before InsertRow, so it starts unchanged when handed over.
                pRow.AcceptChanges();

                if (dbCard.InsertRow(pRow, true))
                {
                    if (_iType == 0)
                    {
                        // The code is the nidx found in the row after InsertRow; SaveRecv writes
                        // it into card_code and subcode.
                        m_sShopCardCode = pRow["nidx"].ToString();
                        m_sShopCardText = "쇼핑몰카드";
                        m_dShopCardFee = 0;
                    }
                    else if (_iType == 1)
                    {
                        m_sShopVirtualCode = pRow["nidx"].ToString();
                        m_sShopVirtualText = "쇼핑몰가상계좌";
                        m_dShopVirtualFee = 0;
                    }
                    else if (_iType == 2)
                    {
                        m_sShopTransCode = pRow["nidx"].ToString();
                        m_sShopTransText = "쇼핑몰계좌이체";
                        m_dShopTransFee = 0;
                    }
                }
            }
        }
        /// <summary>
        /// 전잔금 계산하기
        /// </summary>
        /// <param name="_ccode"></param>
        /// <param name="_dTotal"></param>
        /// <returns></returns>
        private string Get_cur(string _ccode, double _dTotal)
        {
            // Returns the customer's cur_recvbl minus _dTotal as text, or "0" when the customer is
            // missing. For example 50000 with a total of 12000 gives "38000".
            string sQuery;
            double cur = 0;

            sQuery = " SELECT cur_arrear, cur_recvbl FROM customers ";
            sQuery += " WHERE code = " + int.Parse(_ccode).ToString();
            DataTable dt = GVar.Db.GetDataTable(sQuery, true, false);

            if (dt.Rows.Count > 0)
            {
                cur = double.Parse(dt.Rows[0]["cur_recvbl"].ToString()) - _dTotal;
            }
            return cur.ToString();
        }
        /// <summary>
        /// 포인트 적립금액 계산하기
        /// </summary>
        /// <param name="_ccode"></param>
        /// <param name="_dTotal"></param>
        /// <param name="_iRateType">0 무통장 ="pt_cash", 1 카드,가상계좌,계좌이체 ="pt_card"</param>
        /// <returns></returns>
        private double GetSavePoint(string _ccode, double _dTotal, int _iRateType)
        {
            // Points are earned only when pt_index is 1, as a percentage: pt_cash for rate type 0,
            // pt_card for any other. Math.Round rounds halves to even. For example 28000 × 1.5 /
            // 100 = 420, and 1050 × 5 / 100 = 52.5 becomes 52. Any other pt_index, or no customer
            // row, gives 0.
            string sQuery = string.Empty;
            DataTable dtTable = null;

            double dPoint = 0;

            sQuery = "SELECT a.pt_index, a.pt_cash, a.pt_card";
            sQuery += " FROM customers AS a";
            sQuery += " WHERE";
            sQuery += " a.code = " + int.Parse(_ccode).ToString();

            dtTable = GVar.Db.GetDataTable(sQuery, true, false);

            if (dtTable.Rows.Count > 0)
            {
                DataRow dRow = dtTable.Rows[0];

                int iPt_index = int.Parse(dRow["pt_index"].ToString());
                double dPt_cash = double.Parse(dRow["pt_cash"].ToString());
                double dPt_card = double.Parse(dRow["pt_card"].ToString());

                //적립포인트 계산
                if (iPt_index == 1) //1:율적립 
                {
                    if (_iRateType == 0)
                    {
                        dPoint = Math.Round(_dTotal * (dPt_cash / 100));
                    }
                    else
                    {
                        dPoint = Math.Round(_dTotal * (dPt_card / 100));
                    }
                }
            }

            return dPoint;
        }

        private void btnhelp_Click(object sender, RoutedEventArgs e)
        {
            // Explains how to edit and then export through the save prompt, since saving offers
            // export only when that config is on.
            System.Windows.MessageBox.Show("내용을 수정하시고 완납 처리를 하시려면 [저장 시 완납 여부 확인] 설정을 체크하시고, 저장 버튼을 누른 후 완납 처리 메시지를 통해 완납 처리해주시기 바랍니다.");
        }
        #endregion
        #region 주문내역 규격/재고 보기
        private void chkNormView_Click(object sender, RoutedEventArgs e)
        {
            // The spec column is both shown and selected only when checked, so the grid is
            // requeried after the visibility change.
            m_cfgForm.SetValue("chkNormView", chkNormView.IsChecked.ToString());
            if (chkNormView.IsChecked == true)
            {
                dataGrid.Columns.GetColumnByFieldName("pnorm").Visible = true;
            }
            else
            {
                dataGrid.Columns.GetColumnByFieldName("pnorm").Visible = false;
            }
            //여기서 리프레쉬... 한다..
            RefreshData_Grid(Code);
        }
        private void chkJqtyView_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox alone sets column visibility; the requery selects jqty only when
            // m_bStockViewYn is also true.
            m_cfgForm.SetValue("chkJqtyView", chkJqtyView.IsChecked.ToString());
            if (chkJqtyView.IsChecked == true)
            {
                dataGrid.Columns.GetColumnByFieldName("jqty").Visible = true;
            }
            else
            {
                dataGrid.Columns.GetColumnByFieldName("jqty").Visible = false;
            }
            //여기서 리프레쉬... 한다..
            RefreshData_Grid(Code);
        }
        private void btnJqtyHelp_Click(object sender, RoutedEventArgs e)
        {
            String sQuery = string.Empty;

            // Names the storehouse from the scode read by the last grid refresh.
            sQuery = "SELECT s.name FROM storehouses AS s WHERE s.code = " + scode.ToString();

            System.Windows.MessageBox.Show("해당 상품의 최종재고를 보여주며 세트상품인 경우엔 재고 표시가 되지 않습니다. 쇼핑몰 환경설정에서 설정된 창고의 재고가 표시됩니다.(현재 설정된 창고:" + GVar.Db.ExecuteScalar(sQuery, false) + ")");
        }
        #endregion
        #region 주문내역 - 출하제한 정보
        /// <summary>
        /// 주문내역 - 출하제한 정보
        /// </summary>
        /// <param name="_code"></param>
        void RefreshData_Grid_Deli(string _code)
        {
            // Builds one row per delivery box for this order from the box tables, where midx_sale
            // is the order key. Box weight = summed item weight + the packing box's base weight.
            // For example 4.2 + 0.3 = 4.5, or 4.2 + 0 with no box row. Rows are sorted by delivery
            // type, then by item count, largest first.
            _code = ToSqlKey(_code);

            string sQuery = string.Empty;

            sQuery = "SELECT";
            sQuery += " b.pname,";
            sQuery += " a.sum_weight,";
            sQuery += " IFNULL(d.base_weight, 0) AS base_weight,";
            sQuery += " a.sum_weight + IFNULL(d.base_weight, 0) AS sum_weight_box,";
            sQuery += " a.sum_volume,";
            sQuery += " a.deli_price,";
            sQuery += " a.add_price,";
            sQuery += " a.deli_type,";
            // When no packing-box row matches, a fixed default name is shown instead of NULL.
            sQuery += " IFNULL(d.box_name, '경동택배') AS box_name,";
            sQuery += " c.qty";
            sQuery += " FROM";
            sQuery += " zalletra_box_space_m AS a";
            sQuery += " INNER JOIN(";
            // Lists each box's items as "name(count개)", joined with ", ". For example two of one
            // product and one of another gives "X(2개), Y(1개)", with per-product counts summed
            // first in the inner query.
            sQuery += " SELECT a.midx, GROUP_CONCAT(CONCAT(a.pname, '(', a.total_qty, '개)') SEPARATOR ', ') AS pname";
            sQuery += " FROM(";
            sQuery += " SELECT";
            sQuery += " b.midx, p.name AS pname, SUM(b.qty) AS total_qty";
            sQuery += " FROM zalletra_box_space_m AS a";
            sQuery += " INNER JOIN zalletra_box_space_d AS b ON(a.midx = b.midx AND a.midx_sale = " + _code;
            sQuery += " )";
            sQuery += " INNER JOIN product_m AS p ON b.pcode = p.code";
            sQuery += " WHERE";
            sQuery += " a.midx_sale = " + _code;
            sQuery += " GROUP BY b.midx, p.name";
            sQuery += " ) AS a";
            sQuery += " GROUP BY a.midx) AS b ON a.midx = b.midx";
            sQuery += " INNER JOIN";
            // Total item count per box, used for the qty column and its sort order.
            sQuery += " (SELECT b.midx, SUM(b.qty) AS qty FROM zalletra_box_space_m AS a";
            sQuery += " INNER JOIN zalletra_box_space_d AS b ON a.midx = b.midx";
            sQuery += " WHERE";
            sQuery += " a.midx_sale = " + _code;
            sQuery += " GROUP BY b.midx) AS c ON a.midx = c.midx";
            sQuery += " LEFT JOIN zalletra_pakingboxlist AS d ON a.pakingbox_code = d.code";
            sQuery += " WHERE";
            sQuery += " a.midx_sale = " + _code;

            sQuery += " ORDER BY a.deli_type, c.qty DESC"; //sql 쿼리 정렬 순서 변경

            // The previous table is disposed before the new result is bound, as in
            // RefreshData_Grid.
            if (m_dtTable_Deli != null)
                m_dtTable_Deli.Dispose();

            m_dtTable_Deli = GVar.Db.GetDataTable(sQuery, true, false);
            dataGrid_Deli.ItemsSource = m_dtTable_Deli;
        }
        #endregion
    }
}
