/*
 * Drives a picking-confirmation screen for sales orders: RefreshSheet builds one SQL query from
 * the filter controls, or from a single order or picking number, and binds the result to dataGrid1
 * through m_dtTable, which every later action reads. Selected grid rows then feed three flows.
 * EdiTransMain sends them to a parcel carrier and writes the returned invoice numbers back to the
 * order tables; BatchSale turns their open quantities into deliveries and optional sale documents;
 * the PackingPrint methods print one packing report per order. The scan popup opened by
 * btnPickingConfirm_Click calls back into SaveWindowHandler, which chains a requery, the carrier
 * transfer and packing printing. m_sPrintinvoice and m_dtTable_Err are shared working state that
 * each run rebuilds and that the printing and error-dialog helpers read.
 */
#pragma warning disable 1591
#pragma warning disable 1587

namespace J3Main
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Printing;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using J3Main.BaseClasses;
    using J3Main.DbObject;
    using J3Main.BaseClasses.Report;
    using J3Main.Modules;
    using J3Main.Properties;
    using System.Windows.Media;

    using DevExpress.Xpf.Grid;
    using DevExpress.XtraReports.UI;

    using MjLib;
    using MjWpfControls;
    using MjWpfForms;

    [DesignTimeVisible(false)]
    public partial class AllalorOrderPickingConFirmManageUC : MdiChildCommon
    {
        #region 멤버 변수 : 기업별 쿼리처리용
        //기업별 쿼리처리용 : Start --------------------------------

        string m_TableName_Sub = string.Empty;

        //기업별 쿼리처리용 : End   --------------------------------
        #endregion

        #region 멤버 변수 : General Members Variable

        DataTable m_dtTable;
        /// <summary>
        /// Business mode fixed by the constructor; it selects the table names and the order entry
        /// panel that a double-click opens, and it is passed to every table object and permission
        /// check.
        /// </summary>
        BizMode m_BizMode;
        
        /// <summary>
        /// m_TableName_M and m_TableName_D hold the order master and detail table names chosen in
        /// the constructor. RefreshSheet, the scan lookups, the batch sale and the invoice
        /// write-back splice them directly into SQL text, so they must stay plain table names.
        /// </summary>
        string m_TableName_M;
        string m_TableName_D;
        /// <summary>
        /// Per-user settings for this form and for its grid. Both are loaded in the constructor;
        /// the selection handlers and the closing handler write back to them, so filters, check
        /// states and the grid layout come back on the next opening.
        /// </summary>
        IConfigManager m_cfgForm = null;
        IConfigManager m_cfgGrid = null;

        /// <summary>
        /// Parameters handed to the project and customer finder boxes. m_parm is created only when
        /// the project add-on is on, and fbCustomersBuy_AfterFind narrows it to the chosen
        /// customer.
        /// </summary>
        ProjectFindWindow.Params m_parm;
        CustomersFindWindow.Params m_CustParams;

        #region 송장출력변수 선언
        /// <summary>
        /// 검색부분 적용코드
        /// </summary>
        int m_iOcode = 0;
        /// <summary>
        /// 일로젠 택배사로 송장번호 요청시 송하인 매장코드
        /// </summary>
        string m_sInvoiceCompanySno = "10";
        /// <summary>
        /// 자동 송장인쇄 설정
        /// </summary>
        bool m_bAutoInvoicePrint = false;
        /// <summary>
        /// Comma-separated list of quoted invoice numbers, such as 'X', 'Y'. The print button and
        /// both EDI methods rebuild it, and IlogenInvoicePrint and CjInvoicePrint insert it into
        /// SQL IN lists; when it is empty both print methods return at once.
        /// </summary>
        string m_sPrintinvoice = string.Empty;
        /// <summary>
        /// Error rows collected during one EDI or batch run. Each run clears it first,
        /// SetErrDataTable fills it and ShowErrDataTable displays it; InitControls gives it its
        /// columns.
        /// </summary>
        DataTable m_dtTable_Err = null;
        DataTable m_dtTable_CjKey = null;
        /// <summary>
        /// External shop keys that SetApiCodeSetting_Each loads per transfer row. UpdateGodo5_Order
        /// does nothing while m_sPartner_key is empty, so the keys must be loaded before each order
        /// update.
        /// </summary>
        string m_sPartner_key = string.Empty;
        string m_sApi_key = string.Empty;
        #endregion
        #region 수주또는 매출 DbObject 선언
        /// <summary>
        /// Order table objects for the current mode; BatchSale_Mast records each delivery against
        /// an order line through m_dbDet.OrderDelivery.
        /// </summary>
        SaleOrderMstTable m_dbMst;
        SaleOrderDetTable m_dbDet;
        #endregion

        /// <summary>
        /// The three shipment-state checkboxes in a fixed order. Index i is saved under the config
        /// key "chkOutType" + i, so reordering the array would swap the stored states between
        /// boxes.
        /// </summary>
        CheckBox[] m_chkOutTypes = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the form for a business mode: it picks the master and detail table names, creates
        /// the order table objects and loads the per-user configuration keyed by this class's type
        /// name. BUY is accepted here, but MdiChildCommon_ContentRendered closes the form for any
        /// mode other than SALE.
        /// </summary>
        public AllalorOrderPickingConFirmManageUC(BizMode _bizmode)
        {
            InitializeComponent();

            this.m_dtTable_Err = null;

            this.m_BizMode = _bizmode;
            this.Name = m_BizMode.ToString();

            // The switch assigns m_BizMode again before testing it. Any mode other than BUY,
            // including an unlisted value, falls through to the sales tables.
            switch (m_BizMode = _bizmode)
            {
                case BizMode.BUY:
                    m_TableName_M = "buy_ord_m";
                    m_TableName_D = "buy_ord_d";

                    //기업별 쿼리처리용 : Start --------------------------------
                    m_TableName_Sub = "buy_ord_sd";
                    //기업별 쿼리처리용 : End   --------------------------------

                    this.Title = "피킹확정관리";
                    break;

                case BizMode.SALE:
                default:
                    m_TableName_M = "sale_ord_m";
                    m_TableName_D = "sale_ord_d";

                    //기업별 쿼리처리용 : Start --------------------------------
                    m_TableName_Sub = "sale_ord_sd";
                    //기업별 쿼리처리용 : End   --------------------------------

                    this.Title = "피킹확정관리";
                    break;
            }

            this.m_dbMst = new SaleOrderMstTable(GVar.Db, m_BizMode);
            this.m_dbDet = new SaleOrderDetTable(GVar.Db, m_BizMode, BelnenorMakeType.BASIC);

            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            // The grid configuration is looked up by the form configuration's ID, so m_cfgForm has
            // to be loaded first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #endregion

        #region Event Handler

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // When InitControls returns false, which happens only when LoadedCommon fails, the
            // form closes before any query runs.
            if (!InitControls())
                this.Close();
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            this.ClosingCommon(m_cfgForm);

            // The out-type states are saved only when at least one box is checked. An
            // all-unchecked state is therefore never stored, and the next opening restores the
            // last saved set instead.
            if (IsExistChecked())
            {
                for (int i = 0; i < m_chkOutTypes.Length; i++)
                {
                    m_cfgForm.SetValue("chkOutType" + i, m_chkOutTypes[i].IsChecked.ToString());
                }
            }

            dataGrid1.MjSaveLayout();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5, F7 and F8 act only with no modifier key held. They click the query, print and
            // Excel buttons so that the same permission checks and validation run as for a mouse
            // click; F6 is caught but does nothing.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(btnQuery);
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(btnPrint);
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(btnExcel);
                    break;

                case Key.F6:
                    break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing the grid needs the print permission; without it an information message is
            // shown and nothing prints.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068, "");
                return;
            }
            MjDataGridPrintContent printContent = new MjDataGridPrintContent();

            printContent.Header.Title = this.Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            // The header's centre line joins a label and the selected date range. When a customer
            // is chosen its name is appended, and the line always ends with " )".
            printContent.Header.CenterText = J3Main.Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString();
            if (fbCustomersBuy.Code != string.Empty)
                printContent.Header.CenterText += (J3Main.Properties.Resources.Str05450 + " " + fbCustomersBuy.Text);
            printContent.Header.CenterText += (" )");
            printContent.IsLandscape = true;
            dataGrid1.PrintDialog(printContent);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void searchManageBox_Query(object sender, EventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        #endregion

        #region Initialize Control, DB Prepared.

        /// <summary>
        /// Prepares the filter controls from the stored user configuration and returns false only
        /// when LoadedCommon fails. The carrier combo is set up before InitFormConfig and
        /// InitSpread run, and the checkbox array is built before the stored states are applied to
        /// it.
        /// </summary>
        private bool InitControls()
        {
            if (!LoadedCommon(m_cfgForm))
                return false;

            // 고도5전환 추가
            if (GVar.ConfigDB.AddonGodo5 == true)
            {
                FillComboBoxUtil.Fill(cmbGodo5_Key, Godo5KeyTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE);
            }

            // The carrier combo is shown whenever at least one carrier add-on is enabled. With
            // both add-ons it defaults to index 0 and stays editable; with only one it is fixed to
            // that carrier's index, 0 or 1, and disabled. With neither, the panel's visibility is
            // left as the markup declares. Throughout this class index 0 routes to the
            // ilogen-named methods and index 1 to the Cj-named ones.
            if (GVar.ConfigDB.AddonDeliveryilogen == true && GVar.ConfigDB.AddonDeliveryCj == true)
            {
                dck_DeliveryType.Visibility = Visibility.Visible;
                cmbDeliveryType.SelectedIndex = 0;  //로젠택배 초기값
            }
            else if (GVar.ConfigDB.AddonDeliveryilogen == true && GVar.ConfigDB.AddonDeliveryCj == false)
            {
                dck_DeliveryType.Visibility = Visibility.Visible;
                cmbDeliveryType.SelectedIndex = 0;  //로젠택배 초기값
                cmbDeliveryType.IsEnabled = false;
            }
            else if (GVar.ConfigDB.AddonDeliveryilogen == false && GVar.ConfigDB.AddonDeliveryCj == true)
            {
                dck_DeliveryType.Visibility = Visibility.Visible;
                cmbDeliveryType.SelectedIndex = 1;  //CJ 택배 초기값
                cmbDeliveryType.IsEnabled = false;
            }
            InitFormConfig();    //양식환경변수 가져오기
            InitSpread();

            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1),
                                                       FillComboBoxUtil.TopItemType.ALL);

            FillComboBoxUtil.Fill(cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), J3Main.Properties.Resources.Str02258,
                m_cfgForm.GetValue("일자별주문현황_상품그룹1", "-1"));
            FillComboBoxUtil.Fill(cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), J3Main.Properties.Resources.Str02259,
                m_cfgForm.GetValue("일자별주문현황_상품그룹2", "-1"));

            // Each box is restored from its stored "True"/"False" text, and a box with no stored
            // value keeps its markup state.
            m_chkOutTypes = new CheckBox[3]
            {
                chkOutType1, chkOutType2, chkOutType3
            };

            for (int i = 0; i < m_chkOutTypes.Length; i++)
            {
                m_chkOutTypes[i].IsChecked = (m_cfgForm.GetValue("chkOutType" + i, m_chkOutTypes[i].IsChecked.ToString()) == "True");
            }

            // When chkShowRectangle is unchecked or was never stored, the grid uses multi-row
            // selection and keeps the selection when the user clicks outside the checkbox column.
            // When it is checked, the grid uses single-row selection. chkShowRectangle_Click
            // applies the same pair of settings.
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

            // The period-type items are id 0 for order date and id 1 for delivery date.
            // RefreshSheet reads SelectedIndex, not the id, so the item order must match the ids.
            List<KeyValuePair<int, string>> FillItem = new List<KeyValuePair<int, string>>();
            FillItem.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str00493));   //주문일 
            FillItem.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str00494));   //납품일
            cmbType.ItemsSource = FillItem;
            cmbType.SelectedIndex = int.Parse(m_cfgForm.GetValue("일자별주문현황_기간구분", "0"));

            // ToDay is called first and the start date is then moved back to yesterday, so the
            // first query covers yesterday through the end date that ToDay set.
            dtpDate.ToDay();
            dtpDate.SelectedDate1 = DateTime.Now.AddDays(-1);

            m_CustParams = new CustomersFindWindow.Params("");
            m_CustParams.Ocode = GVar.LoginUser.OfficeCode;
            m_CustParams.IsAllowMultiSelect = true;
            m_CustParams.BizMode = m_BizMode;
            fbCustomersBuy.Parms = m_CustParams;

            if (GVar.ConfigDB.AddonProjectManage)
            {
                this.m_parm = new ProjectFindWindow.Params("");
                this.m_parm.Ocode = GVar.LoginUser.OfficeCode;
                fbProject.Parms = m_parm;
                pnlFbProject.Visibility = Visibility.Visible;
            }
            else
            {
                pnlFbProject.Visibility = Visibility.Collapsed;
            }

            // The product finder uses either the full or the informal search window, depending on
            // a per-PC setting. fbProduct_GotFocus checks the setting again later and swaps the
            // parameter type if the setting has changed.
            if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                ProductFindWindow.Params parms = new ProductFindWindow.Params("");
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                fbProduct.Parms = parms;
            }
            else
            {
                ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params("");
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                fbProduct.Parms = parms;
            }

            // A copy of the shop-linker error template gives m_dtTable_Err its columns, which must
            // include the midx and msg columns that SetErrDataTable writes.
            this.m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();

            return true;
        }

        private void InitSpread()
        {
            // Applies the saved grid style, then number formats taken from the configured decimal
            // places. shipcharge, box_qty and pce_qty always use zero decimals; the project column
            // and the box/piece columns are shown only when their features are on.
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);

            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("delivery_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("cancel_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("non_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("shipcharge", 0);
            dataGrid1.SetColumnTypeNumber("box_qty", 0);
            dataGrid1.SetColumnTypeNumber("pce_qty", 0);

            if (GVar.ConfigDB.AddonProjectManage)
            {
                col_const_name.Visible = true;
                col_const_name.AllowPrinting = true;
                col_const_name.ShowInColumnChooser = true;
            }
            else
            {
                col_const_name.Visible = false;
                col_const_name.AllowPrinting = false;
                col_const_name.ShowInColumnChooser = false;
            }

            if (GVar.IsBoxUse == true)
            {
                dataGrid1.SetColumnHidden("box_qty", false);
                dataGrid1.SetColumnHidden("pce_qty", false);
            }
            else
            {
                dataGrid1.SetColumnHidden("box_qty", true);
                dataGrid1.SetColumnHidden("pce_qty", true);
            }

            // Both audit columns show employee names through the same combo items source, filled
            // once when the form opens.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            //DocumentPanel Header Back Color
            ControlsUtil.SetDocumentPanelBackground(backPanel, m_BizMode, true);
        }

        #endregion


        /// <summary>
        /// 출력 쿼리실행 메서드
        /// </summary>
        private void RefreshSheet(bool isSkipMsgBox = false, bool _bConfirmYn = false, string _sMidx = "", string _sPickingNum = "")
        {
            // Rebuilds m_dtTable from the database and rebinds the grid. Rows are chosen in
            // priority order: a non-empty _sPickingNum filters on that picking number alone,
            // otherwise a non-empty _sMidx filters on that order alone, otherwise every filter
            // control applies. _bConfirmYn picks the grid theme: scan lookups pass true, while
            // ordinary queries pass false, which also clears both scan text boxes.
            SetConfirmSpread(_bConfirmYn);

            string sSql = string.Empty;
            string sSqlJoin = string.Empty;

            // The FROM clause wraps every join in parentheses. The fixed text opens seven, one for
            // each of the seven fixed joins, and each optional join (project, product group 1,
            // product group 2) adds one opening parenthesis here and closes it in its own join
            // text below. With both product groups chosen and no project add-on, sSqlJoin is "(("
            // and the two extra INNER JOIN lines supply the closers, so these tests must match the
            // join conditions further down.
            if (GVar.ConfigDB.AddonProjectManage)
                sSqlJoin += "(";
            if (this.cmbProductGroup1.SelectedIndex > 0)
                sSqlJoin += "(";
            if (this.cmbProductGroup2.SelectedIndex > 0)
                sSqlJoin += "(";

            // The grid is unbound and m_dtTable cleared before the query runs. If the query then
            // fails, m_dtTable stays null, and callers that test for null do nothing.
            dataGrid1.ItemsSource = null;
            m_dtTable = null;
            Cursor = Cursors.Wait;

            // 쿼리 생성

            sSql = " SELECT DATE_FORMAT(m.orddate, '%Y-%m-%d') as orddate, m.deliverydate, m.midx, d.seq, m.route, m.ordstate";
            //송장번호(정렬용)
            sSql += ", d.picking_num";
            // A missing confirmation sequence reads as 0, both in this column and in the ORDER BY
            // clause.
            sSql += ", IFNULL(d.picking_confirm_seq, 0) AS picking_confirm_seq";
            //송장번호(병합용)
            sSql += ", '1' as invoicenum";
            sSql += ", d.picking_confirm";
            // picking_confirm 0 maps to the unconfirmed label and any other value to the confirmed
            // label. PackingPrint_Valid and PackingPrint_Mast treat only the value 1 as confirmed.
            sSql += ", CASE d.picking_confirm when 0 then '미확정' ELSE '확정' END AS picking_confirm_name";
            sSql += ", d.picking_date";
            sSql += ", c.comp_name, c.comp_alias, m.remarks as master_remarks, e.name as ord_charge_name, d.pname, d.pnorm";
            sSql += ", m.ccode, c.code2 AS ccode2";
            sSql += ", c.code1 AS ccode1";
            // non_qty is the still-open quantity, qty minus out_tot_qty, and remain_amt is that
            // quantity times the price; for example, qty 10 with out_tot_qty 4 gives non_qty 6.
            // BatchSale processes only rows whose non_qty is above zero.
            sSql += " , d.qty, d.delivery_qty, d.cancel_qty, d.delay_qty, d.keep_qty, d.qty - d.out_tot_qty as non_qty, d.price, d.tot_amt, (d.qty - d.out_tot_qty) * price AS remain_amt, d.remarks AS detail_remarks, pd.loadplace, d.out_tot_qty";
            sSql += " , m.consignee_name, m.consignee_telno, m.consignee_hpno, CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) as consignee_address";
            sSql += " , m.transport_msg, m.tracking_number, cd.name as freight_term_name";
            sSql += " , m.consignee_zipcode, m.consignee_addr_m, m.consignee_addr_d, m.freight_term ";

            sSql += " , m.ocode, p.code as pcode, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, pd.buyprice AS buy_price, pd.saleprice AS sale_price";
            if (GVar.ConfigDB.AddonProjectManage)
                sSql += ", g.const_name";

            sSql += ", d.box_qty, d.pce_qty";

            sSql += ", d.data_created, d.data_creator, d.data_updated, d.data_updater";

            sSql += ", d.input_type";

            sSql += ", p.unit";

            // shipcharge is 2650 for freight_term 0 or 1, 0 for freight_term 2, and NULL for any
            // other value.
            sSql += ", CASE m.freight_term WHEN 0 THEN 2650 WHEN 1 THEN 2650 WHEN 2 THEN 0 END as shipcharge";
            sSql += ", d.invoiceno_det_moto";
            sSql += ", 0 qtycheck";

            // The external shop order columns are selected only for sales and only when their
            // add-ons are on. Edi_Ilogen_After and UpdateGodo5_Order later read them from
            // m_dtTable rows, so those reads need the same add-ons to be enabled.
            if (GVar.ConfigDB.AddonGodo5 == true)
            {
                if (m_BizMode == BizMode.SALE)
                {
                    sSql += ", d.godo5_orderno_mast, d.godo5_orderno_det, d.godo5_key_c";
                }
            }
            if (GVar.ConfigDB.AddonCafe24 == true)
            {
                if (GVar.ConfigDB.AddonAllalor == true)
                {
                    if (m_BizMode == BizMode.SALE)
                    {
                        sSql += ", d.cafe24_orderno_mast, d.cafe24_orderno_det, d.cafe24_key_c";
                    }
                }
            }
            // ordstate -1 to 3 get display names and any other value gives NULL; the cmbOrdState
            // filter below maps its indexes onto the same range.
            sSql += ", CASE m.ordstate WHEN -1 THEN '작성' WHEN 0 THEN '신청'";
            sSql += " WHEN 1 THEN '접수'WHEN 2 THEN '배송'WHEN 3 THEN '도착'";
            sSql += " END as ordstatename";
            if (GVar.ConfigDB.AddonAllalor == true)
                sSql += ", m.out_stock";

            // Master and detail rows are joined on midx, so each grid row is one order line
            // carrying its order's master fields.
            sSql += " FROM " + sSqlJoin + "(((((((" + m_TableName_M + " AS m";
            sSql += " INNER JOIN " + m_TableName_D + " AS d ON (m.midx = d.midx))";
            sSql += " INNER JOIN customers AS c ON (m.ccode = c.code))";
            //기업별 쿼리처리용 - left join 직원 : Start -------------------------
            sSql += " INNER JOIN employees AS e ON (m.charge_code = e.code))";
            //기업별 쿼리처리용 - left join 직원 : End -------------------------
            sSql += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
            // product_d is joined only for the logged-in office. Because the join is inner, an
            // order line whose product has no product_d row for that office drops out of the
            // result.
            sSql += " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            // Freight-term names come from dictionary category 16 of the table that
            // GMod.GetTransTable returns, and GMod.GetTransWhr adds its own condition on alias cd.
            sSql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd ON (cd.cate_code = 16 AND cd.code = m.freight_term" + GMod.GetTransWhr("cd") + "))";
            sSql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";

            if (this.cmbProductGroup1.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category2 AS pc2 ON (p.prod_cate_code2 = pc2.code))";
            }
            if (this.cmbProductGroup2.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category3 AS pc3 ON (p.prod_cate_code3 = pc3.code))";
            }

            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                sSql += " LEFT JOIN constrt AS g ON (m.gcode = g.code))";
            }

            sSql += " WHERE ";
            // Every branch limits rows to the logged-in office.
            sSql += " m.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            if (_sPickingNum != "")
            {
                // A picking number filter replaces all other filters; the scan popup callback uses
                // this branch to show exactly one picking list.
                sSql += " AND d.picking_num = '" + GMod.CnvSQLData(_sPickingNum, false) + "'";
            }
            else if (_sMidx == "")
            {
                if (this.cmbType.SelectedIndex == 0)
                {
                    sSql += " AND m.orddate";
                }
                else
                {
                    sSql += " AND m.deliverydate";
                }

                // The chosen date column is bounded by the two date-picker texts, inclusive at
                // both ends.
                sSql += string.Format(" BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

                // When ResultMutiCode is set it is a ready SQL fragment placed directly after
                // m.ccode, so it carries its own operator. Otherwise a single customer code is
                // compared with '='. The customer's-employee filter applies only when no customer
                // is chosen at all, and it matches either of the customer's two charge codes.
                if ((this.fbCustomersBuy.ResultMutiCode == "" || this.fbCustomersBuy.ResultMutiCode == null))
                {
                    if (!this.fbCustomersBuy.Code.Equals(string.Empty) && this.fbCustomersBuy.Code != null)
                    {
                        sSql += string.Format(" AND m.ccode = {0}", this.fbCustomersBuy.Code);
                    }
                }
                else
                {
                    sSql += string.Format(" AND m.ccode {0}", this.fbCustomersBuy.ResultMutiCode);
                }
                if (this.fbCustomersBuy.Code == string.Empty)
                {
                    if ((this.fbCustomersBuy.ResultMutiCode == "" || this.fbCustomersBuy.ResultMutiCode == null))
                    {
                        if (this.fbEmployees_cust.Code != string.Empty)
                        {
                            sSql += " AND (c.charge_code = " + this.fbEmployees_cust.Code + " OR c.charge_code2 = " + this.fbEmployees_cust.Code + ")";
                        }
                    }
                }
                if (this.fbProject.Code != string.Empty)
                {
                    sSql += " AND m.gcode = " + this.fbProject.Code;
                }
                if (this.fbEmployees_ord.Code != string.Empty)
                {
                    sSql += " AND m.charge_code = " + this.fbEmployees_ord.Code;
                }

                // A multi-select product result replaces every other product condition. A single
                // product code must parse as an integer, and only a value above zero filters by
                // code. Without a code, the typed name is matched with LIKE exactly as entered,
                // since no wildcards are added, and the category and group filters apply; the
                // group conditions depend on the pc2/pc3 joins that were added above under the
                // same SelectedIndex > 0 tests.
                if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
                {
                    if (this.fbProduct.Code != string.Empty && Int32.Parse(this.fbProduct.Code) > 0)
                    {
                        sSql += " AND p.code = " + this.fbProduct.Code;
                    }
                    else
                    {
                        if (this.fbProduct.Text != string.Empty)
                        {
                            sSql += " AND p.name LIKE '" + GMod.CnvSQLData(this.fbProduct.Text, false) + "'";
                        }
                        if (this.cmbProductCategory.SelectedIndex > 0)
                        {
                            // Matches every category whose code2 begins with the selected value.
                            sSql += " AND pc.code2 LIKE '" + this.cmbProductCategory.SelectedValue?.ToString() + "%'";
                        }
                        if (this.cmbProductGroup1.SelectedIndex > 0)
                        {
                            sSql += " AND pc2.code = " + this.cmbProductGroup1.SelectedValue?.ToString();
                        }
                        if (this.cmbProductGroup2.SelectedIndex > 0)
                        {
                            sSql += " AND pc3.code = " + this.cmbProductGroup2.SelectedValue?.ToString();
                        }
                    }
                }
                else
                {
                    sSql += string.Format(" AND p.code  {0}", this.fbProduct.ResultMutiCode);
                }

                if (this.txtMemo.Text != string.Empty)
                    sSql += " AND m.remarks LIKE '%" + GMod.CnvSQLData(this.txtMemo.Text, false) + "%'";

                if (this.txtConsignee_name.Text != string.Empty)
                    sSql += " AND m.consignee_name LIKE '%" + GMod.CnvSQLData(this.txtConsignee_name.Text, false) + "%'";

                // Index 0 means no state filter; index n filters on ordstate n - 2. For example,
                // index 1 selects -1 and index 5 selects 3, the range that ordstatename labels.
                if (this.cmbOrdState.SelectedIndex > 0)
                    sSql += string.Format(" AND m.ordstate = {0}", this.cmbOrdState.SelectedIndex - 2);

                // With the Allalor add-on, customers of category 2 are always left out of the
                // normal query.
                if (GVar.ConfigDB.AddonAllalor)
                {
                    sSql += string.Format(" AND c.cust_cate_code <> 2");
                }

                // The shipment-state filter is added only when some but not all boxes are checked.
                // All three checked means no filter, and none checked also adds nothing because
                // bAdded stays false. Each checked box adds one condition joined by OR, and the
                // group is parenthesised when more than one box is checked. With boxes 1 and 3
                // checked the text becomes AND ( (ABS(d.qty) > ABS(d.out_tot_qty) OR d.qty = 0) OR
                // d.cancel_qty <> 0).
                int iCheckedCount = GetCheckedCount();
                if (iCheckedCount < m_chkOutTypes.Length)
                {
                    bool bAdded = false;
                    string strWhere = "";
                    if (chkOutType1.IsChecked == true)
                    {
                        bAdded = true;
                        // Box 1 compares absolute values so that negative quantities count the
                        // same way, and it also matches lines whose quantity is zero.
                        strWhere += " (ABS(d.qty) > ABS(d.out_tot_qty) OR d.qty = 0)";
                    }
                    if (chkOutType2.IsChecked == true)
                    {
                        if (bAdded)
                            strWhere += " OR ";
                        else
                            bAdded = true;
                        // Box 2 matches lines shipped in full that still show a delivered
                        // quantity.
                        strWhere += " (ABS(d.qty) <= ABS(d.out_tot_qty) AND d.delivery_qty <> 0)";
                    }
                    if (chkOutType3.IsChecked == true)
                    {
                        if (bAdded)
                            strWhere += " OR ";
                        else
                            bAdded = true;
                        strWhere += "d.cancel_qty <> 0";
                    }

                    if (bAdded)
                    {
                        sSql += " AND ";
                        if (iCheckedCount > 1)
                            sSql += " (";

                        sSql += strWhere;

                        if (iCheckedCount > 1)
                            sSql += ")";
                    }
                }
            }
            else
            {
                // The single-order branch skips every filter control; it is used by the
                // invoice-scan lookups.
                sSql = sSql + " AND m.midx  = " + _sMidx;
            }

            // 피킹확정관리탭에만.
            // 피킹리스트번호 1건이라도 생성된 주문자료들만 조회
            sSql += " AND d.picking_num <> ''";

            // Rows are grouped by picking number, then by confirmation sequence, date, order and
            // line. Positions in m_dtTable follow this order, and the scan and callback code uses
            // those positions when selecting rows.
            sSql += " ORDER BY d.picking_num, IFNULL(d.picking_confirm_seq, 0), m.orddate, m.midx, d.seq";

            try
            {
                // On a query error, GMod.ExceptionCommon handles the exception and the method
                // returns early, leaving the grid unbound and m_dtTable null.
                m_dtTable = GVar.Db.GetDataTable(sSql, true);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }

            Cursor = Cursors.Arrow;
            dataGrid1.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count > 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_VIEW_SUCC, false, 1000);
            }
            else
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, false, 1000);
            }
        }

        /// <summary>
        /// 출고상태에 선택된 갯수 Get
        /// </summary>
        /// <returns>체크된 갯수</returns>
        private int GetCheckedCount()
        {
            // RefreshSheet compares this count with the array length to decide whether a
            // shipment-state filter is needed at all.
            int count = 0;
            for (int i = 0; i < m_chkOutTypes.Length; i++)
            {
                if (m_chkOutTypes[i].IsChecked == true)
                    count++;
            }

            return count;
        }

        /// <summary>
        /// 환경설정 파일 Save전 선택된 항목이 존재하는지 여부 체크
        /// </summary>
        private bool IsExistChecked()
        {
            // Returns at the first checked box and false when none is checked; the closing handler
            // uses it to decide whether to save the states.
            for (int i = 0; i < m_chkOutTypes.Length; i++)
            {
                if (m_chkOutTypes[i].IsChecked == true)
                    return true;
            }

            return false;
        }

        private void SetConfirmSpread(bool _bYn)
        {
            // Scan lookups show the grid in the VS2010 theme; ordinary queries reset it to Default
            // and clear both scan boxes.
            if (_bYn)
            {
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(this.dataGrid1, "VS2010");
            }
            else
            {
                txtSearchInvoice.Text = "";
                txtSearchProd.Text = "";
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(this.dataGrid1, "Default");
            }
        }

        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            // Choosing a customer clears the project box and limits the project search to that
            // customer; without the project add-on m_parm is null and this step is skipped.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                fbProject.ClearTextAndCode();
                this.m_parm.CCode = this.fbCustomersBuy.GetCodeToInt();
                fbProject.Parms = this.m_parm;
            }
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // Only the sales mode may use this screen; any other mode shows a message and closes.
            // The permission check runs next, and the first query runs only after both checks
            // pass.
            if (m_BizMode != BizMode.SALE)
            {
                System.Windows.MessageBox.Show("수주(매출주문)자료만 송장출력기능을 사용 할 수 있습니다.\n\n확인 후 다시 시도하여 주십시오.", "확인");
                this.Close();
                return;
            }

            if (GVar.Auth.CheckAuth(GetType().Name, m_BizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                this.Close();
                return;
            }

            RefreshSheet();
            dtpDate.Focus();
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int iRemovedCnt = e.RemovedItems.Count;
        }

        private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when the combo is first filled, so only a real user change is
            // saved. A null selection writes back the value already stored.
            if (e.RemovedItems.Count == 0)
                return;

            if (this.cmbProductGroup1.SelectedValue != null)
            {
                m_cfgForm.SetValue("일자별주문현황_상품그룹1",
                    this.cmbProductGroup1.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("일자별주문현황_상품그룹1",
                    m_cfgForm.GetValue("일자별주문현황_상품그룹1", "-1"));
            }
        }

        private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            if (this.cmbProductGroup2.SelectedValue != null)
            {
                m_cfgForm.SetValue("일자별주문현황_상품그룹2",
                    this.cmbProductGroup2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("일자별주문현황_상품그룹2",
                    m_cfgForm.GetValue("일자별주문현황_상품그룹2", "-1"));
            }
        }

        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Saves the period type only on a user change; InitControls restores it by index.
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("일자별주문현황_기간구분",
                this.cmbType.SelectedIndex.ToString());
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow window = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);

            window.Owner = this.Owner;
            if (window.ShowDialog() == true)
            {
                // After a category is picked, the grid is unbound so that results no longer
                // matching the filter stay hidden until the next query.
                this.cmbProductCategory.SelectedValue = window.Code2_Sub_Result;

                dataGrid1.ItemsSource = null;
            }
        }

        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicks on the two invoice columns are ignored so those cells do not open the
            // order panel; only a left button on a row with a midx opens it.
            if (this.dataGrid1.CurrentColumn == this.col_invoicenum || this.dataGrid1.CurrentColumn == this.col_invoiceno_det_moto)
                return;

            if (e.ChangedButton != MouseButton.Left)
                return;

            System.Data.DataRowView drv = dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle) as System.Data.DataRowView;

            if (drv == null)
                return;

            if ((drv["midx"].ToString() == string.Empty))
                return;

            // The tag name chosen by mode finds an open order entry panel; an existing panel is
            // refreshed to this order, otherwise a new one is created and shown.
            string winName = string.Empty;
            if (this.m_BizMode == BizMode.BUY)
            {
                winName = "SaleOrderSaveUC_BUY";
            }
            else if (this.m_BizMode == BizMode.SALE)
            {
                winName = "SaleOrderSaveUC_SALE";
            }

            if (drv != null)
            {
                // 수주서등록 화면을 띄움
                SaleOrderSaveUC uc = null;
                uc = (Application.Current.MainWindow as MainWindow).GetPanelByTagName(winName, true) as SaleOrderSaveUC;

                if (uc == null)
                {
                    uc = new SaleOrderSaveUC(m_BizMode, int.Parse(drv["midx"].ToString()));
                    (Application.Current.MainWindow as MainWindow).MdiChildShow(uc);
                }
                else
                {
                    uc.RefreshDataTable(int.Parse(drv["midx"].ToString()));
                }
            }
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            this.dataGrid1.ItemsSource = null;
        }

        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                // Compares the Params object's ToString text, which is the nested type's full name
                // unless the type overrides ToString, and swaps the finder parameters when the
                // per-PC setting has changed since the form loaded.
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params")
                {
                    ProductFindWindow.Params parms = new ProductFindWindow.Params("");
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    fbProduct.Parms = parms;
                }
            }
            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params("");
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    fbProduct.Parms = parms;
                }
            }
        }

        private void dataview_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            object editValue = e.Value;
            DataRow drRow = ((System.Data.DataRowView)e.Row).Row;

            // An unchanged value leaves the row alone. A real change is accepted at once so that
            // the DataTable keeps no pending edit; nothing here writes to the database.
            if (e.OldValue == editValue || e.OldValue.Equals(editValue))
                return;

            drRow.AcceptChanges();
        }

        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTable != null)
            {
                // When exactly one row is listed, focusing the grid opens its editor directly.
                if (m_dtTable.Rows.Count == 1 && dataview.ActiveEditor == null)
                {
                    dataview.ShowEditor();
                }
            }
        }

        private void dataview_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
        }

        private void btnPrintOption_ilogen_Click(object sender, RoutedEventArgs e)
        {
            // The option window edits the same form configuration, so InitFormConfig runs
            // afterwards to pick up a changed auto-print flag.
            Godo5InvoiceOutputOptionWindow window = new Godo5InvoiceOutputOptionWindow(m_cfgForm, 0);
            window.Owner = this.Owner;
            window.ShowDialog();

            InitFormConfig();
        }

        private void InitFormConfig()
        {
            // Only the auto-print flag is read here; bool.Parse throws if the stored text is not a
            // boolean.
            this.m_bAutoInvoicePrint  = bool.Parse(m_cfgForm.GetValue("송장인쇄_송장출력시자동인쇄", false.ToString()));
        }

        private void btnPrint_ilogen_Click(object sender, RoutedEventArgs e)
        {
            // Reprints invoices for rows that already have one. The list is built only from
            // selected rows with a non-empty invoiceno_det_moto; rows without one are skipped, and
            // the user is told when none remain.
            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("검색된 주문자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }
            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("인쇄할 주문자료가 선택되지 않았습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            this.m_sPrintinvoice = string.Empty;
            foreach (object obj in dataGrid1.SelectedItems)
            {
                DataRow drRow = ((System.Data.DataRowView)obj).Row;

                if (drRow["invoiceno_det_moto"].ToString() == "")
                {
                    continue;
                }

                if (this.m_sPrintinvoice == "")
                {
                    this.m_sPrintinvoice = "'" + GMod.CnvSQLData(drRow["invoiceno_det_moto"].ToString(), false) + "'";
                }
                else
                {
                    this.m_sPrintinvoice = this.m_sPrintinvoice + ", '" + GMod.CnvSQLData(drRow["invoiceno_det_moto"].ToString(), false) + "'";
                }
            }

            if (this.m_sPrintinvoice == "")
            {
                System.Windows.MessageBox.Show("송장번호가 있는 자료가 선택되지 않았습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            #region 인쇄
            // The carrier index picks the print method; any index other than 0 or 1 prints
            // nothing.
            if (this.cmbDeliveryType.SelectedIndex == 0)    //로젠
            {
                this.IlogenInvoicePrint();
            }
            else if (this.cmbDeliveryType.SelectedIndex == 1)   //CJ
            {
                this.CjInvoicePrint();                
            }
            #endregion
        }

        private void IlogenInvoicePrint()
        {
            DataTable dtTable;
            string sSql = string.Empty;

            // Uses the list in m_sPrintinvoice and does nothing when it is empty.
            if (this.m_sPrintinvoice == string.Empty)
                return;

            #region 해당송장번호에 인쇄이력 체크
            bool bChkInvoicePrintState = false;
            // The inner query groups the listed invoices' print flags, so the outer count is 1
            // when any listed invoice has been printed and 0 otherwise; a positive count asks the
            // user before printing again. This query and the update below use sale_ord_d directly,
            // which is this form's table because only the sales mode stays open.
            sSql = "SELECT COUNT(*) AS cnt FROM(";
            sSql += " SELECT a.invoiceno_printyn from sale_ord_d AS a";
            sSql += " WHERE";
            sSql = sSql + " a.invoiceno_det_moto IN (" + this.m_sPrintinvoice + ")";
            sSql += " GROUP BY a.invoiceno_printyn) AS a";
            sSql += " WHERE";
            sSql += " a.invoiceno_printyn = 1";
            //송장번호에 인쇄이력이 있으면..
            if (int.Parse(GVar.Db.ExecuteScalar(sSql)) > 0)
            {
                bChkInvoicePrintState = true;
            }

            if (bChkInvoicePrintState == true)
            {
                if (System.Windows.MessageBox.Show("기출력된 송장번호가 존재합니다.\n\n그래도 출력하시겠습니까?", J3Main.Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    return;
                }
            }
            #endregion


            sSql = "SELECT";
            sSql += " a.invoice,";
            sSql += " a.sndCustNm, a.sndTelNo, a.sndHandNo, a.sndZipCd, a.sndZipSeq, a.sndCustAddr1, a.sndCustAddr2,";
            sSql += " a.rcvCustNm, a.rcvTelNo, a.rcvHandNo, a.rcvZipCd, a.rcvZipSeq, a.rcvCustAddr1, a.rcvCustAddr2,";
            sSql += " a.goodsNm, a.a1, a.a2, a.a3, a.a4, a.a5, a.a6, a.a7, a.freightcode, a.takeDt, a.remarks,";
            sSql += " a.rcvCustNm_Real, a.rcvTelNo_Real, a.rcvHandNo_Real, a.goodscnt, a.takesn, a.salesnm, a.bran_cd, a.bran_nm, a.sales_cd, a.sales_nm";
            if (GVar.ConfigDB.AddonAllalor)
            {
                sSql += ", a.printname_allalor";
            }
            sSql += " FROM ilogen_invoice AS a ";
            sSql += " WHERE ";
            sSql = sSql + " a.invoice IN (" + this.m_sPrintinvoice + ")";
            // Only invoice rows marked useyn = 2 are printed, the value that Edi_Ilogen_Print sets
            // after a successful transfer, and they print in takesn order.
            sSql += " AND a.useyn = 2";
            sSql += " ORDER BY a.takesn";

            dtTable = GVar.Db.GetDataTable(sSql);

            if (dtTable != null)
            {
                if (dtTable.Rows.Count > 0)
                {
                    this.InvoicePrintInit(dtTable);

                    // The print flag is set only after InvoicePrintInit returns, that is, after
                    // the preview dialog closes, and only on rows still at 0. data_updated is
                    // assigned its own value so the stored timestamp stays as it was.
                    sSql = "UPDATE sale_ord_d AS a SET";
                    sSql += " a.invoiceno_printyn = 1";
                    sSql += " , a.data_updated = a.data_updated";
                    sSql += " WHERE";
                    sSql = sSql + " a.invoiceno_det_moto IN (" + this.m_sPrintinvoice + ")";
                    sSql += " AND a.invoiceno_printyn = 0";
                    GVar.Db.ExecuteNonQuerySilent(sSql);
                }
            }
        }

        /// <summary>
        /// 송장양식 출력호출
        /// </summary>
        /// <param name="_dtTable"></param>
        private void InvoicePrintInit(DataTable _dtTable)
        {
            // The printer is Settings.Default.Printer_Invoice when one is set. Otherwise it is the
            // default queue name, found only when GMod.DrivePrintYn is true, and an empty name in
            // all other cases.
            string strSpoolPrint = string.Empty;
            PrintPreviewWindow frmPre = new PrintPreviewWindow(true);
            frmPre.Owner = this.Owner;
            
            if (GMod.DrivePrintYn())
            {
                LocalPrintServer ps = new LocalPrintServer();
                strSpoolPrint = ps.DefaultPrintQueue?.FullName ?? string.Empty;
            }

            if (Settings.Default.Printer_Invoice == "")
            {
                frmPre.m_PrintName = strSpoolPrint;
            }
            else
            {
                frmPre.m_PrintName = Settings.Default.Printer_Invoice;
            }
            frmPre.m_bPreviewSkip = false;
            frmPre.m_bAllalorInvoicePrintYn = true;

            this.Cursor = Cursors.Wait;

            // ModGodo5.IlogenInvoicePrint lays out the invoice rows into the preview window while
            // the wait cursor is shown; the dialog then opens modally.
            ModGodo5.IlogenInvoicePrint(frmPre, _dtTable);

            this.Cursor = Cursors.Arrow;
            frmPre.ShowDialog();
        }

        /// <summary>
        /// EDI연동 송장출력 호출
        /// </summary>
        private void btnEdi_ilogen_Click(object sender, RoutedEventArgs e)
        {
            // Sending to the carrier needs the INPUT permission for this form and mode.
            if (GVar.Auth.CheckAuth(GetType().Name, m_BizMode.ToString(), AuthorityType.INPUT, false, true, true) == false)
                return;
            this.EdiTransMain();
        }

        /// <summary>
        /// EDI연동 송장출력 처리
        /// </summary>
        private void EdiTransMain()
        {
            int i;
            // Checks for results and a selection, loads the shipper details, copies the selected
            // rows into a clone of m_dtTable, asks for confirmation and then hands both tables to
            // the carrier method chosen by cmbDeliveryType.
            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("검색된 주문자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }
            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("처리할 주문자료가 선택되지 않았습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            DataTable dtOrderTable;
            // Without the office's shipper row the transfer stops; GetOrderTable has already shown
            // the message.
            if (this.GetOrderTable(out dtOrderTable) == false)
            {
                return;
            }

            // The selected rows are copied column by column into a table with m_dtTable's schema,
            // so the carrier methods work on a snapshot of the selection.
            DataTable dtTable = m_dtTable.Clone();
            foreach (object obj in dataGrid1.SelectedItems)
            {
                DataRow drRow = ((System.Data.DataRowView)obj).Row;
                DataRow tRow = dtTable.NewRow();
                for (i = 0; i < m_dtTable.Columns.Count; i++)
                {
                    tRow[m_dtTable.Columns[i].ColumnName] = drRow[m_dtTable.Columns[i].ColumnName];
                }
                dtTable.Rows.Add(tRow);
            }
            if (dtTable.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show("[송장출력]을 처리할 자료가 선택되지 않았습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            string sMsgStr = string.Empty;
            // Index 0 only needs a confirmation text; index 1 first loads the carrier key setting
            // and stops silently when it returns no rows. With any other index the message stays
            // empty and nothing is sent.
            if (this.cmbDeliveryType.SelectedIndex == 0)    //로젠
            {
                sMsgStr = "정말 선택한 주문자료에 한해 송장출력을 하시겠습니까?\n" +
                           "이미 송장번호가 있는경우에는 현재정보\n" +
                           "기준으로 로젠택배사로 전송됩니다.";
            }
            else if (this.cmbDeliveryType.SelectedIndex == 1)   //CJ
            {
                //CJ 제휴사키 Get
                this.m_dtTable_CjKey = null;
                this.m_dtTable_CjKey = ModGodo5.GetCjDeliveryKeySetting(true).Copy();

                if (this.m_dtTable_CjKey == null)
                    return;

                if (this.m_dtTable_CjKey.Rows.Count == 0)
                    return;


                sMsgStr = "정말 선택한 주문자료에 한해 송장출력을 하시겠습니까?\n" +
                           "이미 송장번호가 있는경우에는 현재정보\n" +
                           "기준으로 CJ택배사로 전송됩니다.";
            }

            if (MsgBox.ShowYesNo(sMsgStr, "송장출력[EDI연동]", false) == MessageBoxResult.No)
            {
                return;
            }

            if (this.cmbDeliveryType.SelectedIndex == 0)    //로젠
            {
                this.Edi_Ilogen_Print(dtTable, dtOrderTable);
            }
            else if (this.cmbDeliveryType.SelectedIndex == 1)
            {
                this.Edi_Cj_Print(dtTable, dtOrderTable);
            }
        }

        private bool GetOrderTable(out DataTable _dtTable)
        {
            // Reads the logged-in office's name, address and phone numbers as the shipper. It
            // returns false with a message when no row comes back, and the out parameter then
            // holds null or an empty table.
            _dtTable = null;
            bool bRet = true;
            string strSql = string.Empty;
            //송하인 정보
            strSql = string.Empty;
            strSql = "SELECT a.comp_name, a.zipcode, a.addr_m, a.addr_d, a.telno1, a.telno2, a.hpno";
            strSql += " FROM offices AS a";
            strSql += " WHERE";
            strSql = strSql + " a.code = " + GVar.LoginUser.OfficeCode.ToString();
            _dtTable = GVar.Db.GetDataTable(strSql);

            if (_dtTable == null)
            {
                System.Windows.MessageBox.Show("해당 사업장의 송하인정보를 가져오지 못하였습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                return false;
            }

            if (_dtTable.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show("해당 사업장의 송하인정보를 가져오지 못하였습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                return false;
            }
            return bRet;
        }

        /// <summary>
        /// 로젠택배-EDI연동에 송장출력 호출
        /// </summary>
        /// <param name="_dtTable"></param>
        private void Edi_Ilogen_Print(DataTable _dtTable, DataTable _dtOrderTable)
        {
            // Sets the company number that UpdateGodo5_Order sends when the shop's own detail row
            // has none.
            this.m_sInvoiceCompanySno = "10";
            this.m_sInvoiceCompanySno = "10";
            string strErr = string.Empty;
            int i;
            int iTemp = 0;

            DataTable dtTable_Trans = null;

            string szDate = string.Empty;
            string szDate_now = string.Empty;

            // The invoice serial is a per-day counter stored in the database configuration:
            // "송장접수일자" holds the day and "송장NO" the last number used that day.
            szDate = GVar.ConfigDB.GetValue("송장접수일자", "");
            szDate_now = System.DateTime.Now.ToString("yyyy-MM-dd");

            this.m_dtTable_Err.Clear();
            double dTotCnt;
            double dCnt;

            #region 로젠
            //주문덩어리를 분류해서 송장번호 받기가능하도록 처리..
            //ABCD, ABC 로 오더가 넘어올 경우 ABCD에 대한 송장번호, ABC에 대한 송장번호 받기.
            WaitDialog waitDlg = new WaitDialog(this.Owner, "송장출력자료 생성중...");
            // ModGodo5.ilogen_DeliveryTrans_Ord_Total groups the selected lines into one transfer
            // row per shipment, so that each group gets its own invoice number.
            bool bResult = ModGodo5.ilogen_DeliveryTrans_Ord_Total(_dtTable, _dtOrderTable, out dtTable_Trans, false);
            waitDlg.Close();
            if (bResult == true)
            {
                if (dtTable_Trans != null)
                {
                    // m_sPrintinvoice is rebuilt from the invoices sent successfully in this run,
                    // so the auto-print step prints only those.
                    this.m_sPrintinvoice = string.Empty;
                    dTotCnt = double.Parse(dtTable_Trans.Rows.Count.ToString());
                    dCnt = 0;
                    ProgressDialog dialog = new ProgressDialog();
                    dialog.Show(this.Owner, "송장출력[EDI연동]중...", dTotCnt);

                    for (i = 0; i < dtTable_Trans.Rows.Count; i++)
                    {
                        DataRow nRow = dtTable_Trans.Rows[i];
                        
                        // An invoice number is requested first with true and then with false when
                        // the first call returns nothing. If both return empty, the run stops with
                        // a message; rows already sent stay sent and the summary is skipped.
                        if (nRow["invoice"].ToString() == "")
                        {
                            nRow["invoice"] = ModIlogen.GetSlipNo(true); //대량
                        }

                        if (nRow["invoice"].ToString() == "")
                        {
                            nRow["invoice"] = ModIlogen.GetSlipNo(false); //비대량
                        }

                        //송장번호를 못받았을경우 진행하지 않도록 막음.
                        if (nRow["invoice"].ToString() == "")
                        {
                            System.Windows.MessageBox.Show("로젠택배사로 부터 송장번호를 부여받지 못하였습니다\n\n확인 후 다시 시도하여 주십시오.", "확인");
                            dialog.Close();
                            return;
                        }

                        // On the stored day the serial is the stored number plus 1, for example 5
                        // gives 6. On a new day the stored date is reset, the counter is set to 0
                        // and this row gets 1. The counter is saved only after a successful send,
                        // so a failed row's number is used again by the next row.
                        if (szDate == szDate_now)
                        {
                            iTemp = int.Parse(GVar.ConfigDB.GetValue("송장NO", "0"));
                            iTemp++;
                        }
                        else
                        {
                            GVar.ConfigDB.SetValue("송장접수일자", szDate_now);
                            GVar.ConfigDB.SetValue("송장NO", "0");
                            szDate = szDate_now;
                            iTemp = 1;
                        }

                        // 내부 채번 처리
                        nRow["takesn"] = iTemp;
                        nRow.AcceptChanges();

                        #region 송장번호 전송...

                        strErr = string.Empty;
                        // On success the invoice joins the print list, the counter is saved, the
                        // row is marked useyn = 2 and Edi_Ilogen_After writes it to the local
                        // tables. On failure the error is logged and the invoice number is handed
                        // back through IlogenInvoiceTable.BackInvoice.
                        if (ModIlogen.W_PHP_Tx_Order_Save(nRow, out strErr) == true)
                        {
                            if (this.m_sPrintinvoice == "")
                            {
                                this.m_sPrintinvoice = "'" + GMod.CnvSQLData(nRow["invoice"].ToString(), false) + "'";
                            }
                            else
                            {
                                this.m_sPrintinvoice = this.m_sPrintinvoice + ", '" + GMod.CnvSQLData(nRow["invoice"].ToString(), false) + "'";
                            }

                            GVar.ConfigDB.SetValue("송장NO", nRow["takesn"].ToString());
                            nRow["useyn"] = 2;
                            nRow.AcceptChanges();
                            // 판매이력 저장
                            this.Edi_Ilogen_After(nRow);

                            dCnt++;
                        }
                        else
                        {
                            this.SetErrDataTable(nRow, strErr);

                            // 전송 실패 시 송장번호 원복
                            IlogenInvoiceTable.BackInvoice(nRow["invoice"].ToString());
                        }
                        #endregion
                    }
                    dialog.Close();

                    // Full success shows a short floating message; otherwise the error dialog
                    // lists the failed rows with the success count.
                    if (dTotCnt == dCnt)
                    {
                        FloatMsg.Show("※ 처리대상 " + dTotCnt.ToString() + "건 중 " + dCnt.ToString() + "건 성공", this, false, 1000);
                        dataGrid1.Focus();
                    }
                    else
                    {
                        ShowErrDataTable("※ 처리대상 " + dTotCnt.ToString() + "건 중 " + dCnt.ToString() + "건 성공");
                    }


                    // With auto print on and at least one success, the new invoices print straight
                    // away from m_sPrintinvoice.
                    if (dCnt > 0 && this.m_bAutoInvoicePrint == true)
                    {
                        this.IlogenInvoicePrint();
                    }
                }
            }
            else
            {
                System.Windows.MessageBox.Show("송장출력정보가 생성되지 않았습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
            }
            #endregion
        }

        /// <summary>
        /// 판매로 추가하는 로직
        /// </summary>
        /// <param name="_nRow"></param>
        private void Edi_Ilogen_After(DataRow _nRow)
        {
            // Stores the transfer row in ilogen_invoice, inserting it when no row has that invoice
            // number and updating it otherwise. It then writes the invoice number onto every
            // matching order line and its order master, and pushes the status to the enabled
            // external shops.
            string sSql = string.Empty;
            string strSql = string.Empty;

            #region 보낸시각, 도착시각이 empty로 insert되어 추가
            J3Main.DbObject.TableBase dbClass_logen = new J3Main.DbObject.IlogenInvoiceTable(GVar.Db);
            
            if (GVar.Db.GetRowCount("ilogen_invoice", "invoice = '" + GMod.CnvSQLData(_nRow["invoice"].ToString(), false) + "'", false) == 0)
            {
                dbClass_logen.InsertRow(_nRow);
            }
            else
            {
                dbClass_logen.UpdateRow(_nRow);
            }


            #endregion
            #region API를 통해 다시 주문정보 가져와서 상품코드별로 detail_sno 얻기(API 수정건 반영하기 위함)
            // Loads the external shop keys for this row's key code before any shop update runs; a
            // row with no key code leaves them empty.
            SetApiCodeSetting_Each(_nRow);
            // detail_sno_temp holds the order line seq values covered by this invoice, separated
            // by ';', and orderNo holds the order's midx.
            string[] _sDetailSno = _nRow["detail_sno_temp"].ToString().Split(';');

            if (_sDetailSno.Length > 0)
            {
                for (int iI = 0; iI < _sDetailSno.Length; iI++)
                {
                    strSql = string.Empty;
                    strSql += "midx = " + _nRow["orderNo"].ToString();
                    strSql += " AND seq = " + _sDetailSno[iI].ToString();
                    // Only an order line present in m_dtTable is updated, so a line outside the
                    // current grid result keeps its invoice unchanged.
                    DataRow[] drArrS = m_dtTable.Select(strSql);
                    if (drArrS.Length == 1)
                    {
                        sSql = "UPDATE " + this.m_TableName_D + " SET";
                        sSql += " invoiceno_det_moto = '" + GMod.CnvSQLData(_nRow["invoice"].ToString(), false) + "'";

                        if (GVar.ConfigDB.AddonAllalor == true)
                        {
                            sSql += " , printname_allalor = '" + GMod.CnvSQLData(GVar.LoginUser.UserName, false) + "'";
                        }

                        sSql += " WHERE";
                        sSql += " midx = " + drArrS[0]["midx"].ToString();
                        sSql += " AND seq = " + drArrS[0]["seq"].ToString();

                        // When the detail update changes a row, the grid row is updated to match,
                        // and the master then gets the invoice as its tracking number and ordstate
                        // 1.
                        if (GVar.Db.ExecuteNonQuery(sSql) > 0)
                        {
                            drArrS[0]["invoiceno_det_moto"] = _nRow["invoice"].ToString();
                            drArrS[0].AcceptChanges();

                            sSql = "UPDATE " + this.m_TableName_M + " SET";
                            sSql += " tracking_number = '" + GMod.CnvSQLData(_nRow["invoice"].ToString(), false) + "'";
                            sSql += " , ordstate = 1";
                            sSql += " WHERE";
                            sSql += " midx = " + drArrS[0]["midx"].ToString();
                            GVar.Db.ExecuteNonQuerySilent(sSql);

                            if (GVar.ConfigDB.AddonGodo5 == true)
                                this.UpdateGodoAndCafe_Order(drArrS[0]);
                            // With the Cafe24 add-on, the order's status is changed with type 1
                            // and, when the row has a master order number, the status sync is sent
                            // with the new tracking number.
                            if (GVar.ConfigDB.AddonCafe24 == true)
                            {
                                this.UpdateCafe24_Order(drArrS[0], 1);

                                #region 배송준비중 Sync
                                string sOrderNo = string.Empty;
                                string sTrackingNo = string.Empty;

                                sOrderNo = drArrS[0]["cafe24_orderno_mast"].ToString();
                                sTrackingNo = _nRow["invoice"].ToString();

                                if (sOrderNo.Trim() != "")
                                {
                                    ModGodo5.SetAllalorCafe24SyncStatus(0, sOrderNo, sTrackingNo);
                                }
                                #endregion

                            }
                        }
                    }
                } //end for
            }
            #endregion
        }

        private void UpdateGodoAndCafe_Order(DataRow _nRow, int _iType = 0)
        {
            UpdateGodo5_Order(_nRow, _iType);
        }

        private void UpdateGodo5_Order(DataRow _nRow, int _iType = 0)
        {
            // Pushes the invoice and a shipping status for one order line to the external shop. It
            // needs keys loaded by SetApiCodeSetting_Each and both shop order numbers on the row;
            // any missing piece, or any exception, ends it silently.
            if (this.m_sPartner_key == "")
            {
                return;
            }

            try
            {
                DataTable dtTable = null;

                string sXmlVal = string.Empty;

                string szOrderNo = string.Empty;
                string szDetailSno = string.Empty;
                string szInvoiceCompanySno = string.Empty;
                string szOrderStatus = string.Empty;
                string szInvoiceNo = string.Empty;

                szOrderNo = _nRow["godo5_orderno_mast"].ToString();
                szDetailSno = _nRow["godo5_orderno_det"].ToString();
                szInvoiceNo = _nRow["invoiceno_det_moto"].ToString();
                if (szOrderNo == "")
                {
                    return;
                }

                if (szDetailSno == "")
                {
                    return;
                }

                // The shop's current order details are fetched, and the line matching both the
                // order number and detail_sno must be unique before anything is sent.
                dtTable = ModGodo5.GodoOrderSearchDetail(this.m_sPartner_key, this.m_sApi_key, szOrderNo);
                if (dtTable == null)
                {
                    return;
                }

                if (dtTable.Rows.Count == 0)
                {
                    return;
                }

                string sWhr = string.Empty;
                sWhr = string.Empty;
                sWhr += "orderNo = '" + szOrderNo + "'";
                sWhr += " AND detail_sno = '" + szDetailSno + "'";

                DataRow[] drTemp = dtTable.Select(sWhr);

                if (drTemp.Length == 1)
                {
                    szOrderStatus = string.Empty;
                    szInvoiceCompanySno = drTemp[0]["detail_invoiceCompanySno"].ToString();
                    szOrderStatus = drTemp[0]["detail_orderStatusCode"].ToString();
                    // A missing or zero company number falls back to m_sInvoiceCompanySno.
                    if (szInvoiceCompanySno == "" || szInvoiceCompanySno == "0")
                    {
                        szInvoiceCompanySno = this.m_sInvoiceCompanySno;
                    }

                    // A line already in status d1, d2 or s1 keeps its status; any other line is
                    // sent as d1, together with the company and invoice numbers.
                    if (szOrderStatus == "d1" || szOrderStatus == "d2" || szOrderStatus == "s1")
                    {
                        szOrderStatus = drTemp[0]["detail_orderStatusCode"].ToString();
                    }
                    else
                    {
                        string sQty = _nRow["qty"].ToString();
                        string sOut_tot_qty = _nRow["out_tot_qty"].ToString();
                        string sDelivery_qty = _nRow["delivery_qty"].ToString();
                        double dQty = 0;

                        if (sQty != "") { dQty = double.Parse(sQty); }
                        if (sOut_tot_qty != "") { dQty = dQty - double.Parse(sOut_tot_qty); }
                        if (sDelivery_qty != "") { dQty = dQty - double.Parse(sDelivery_qty); }

                        szOrderStatus = "d1";
                    }
                    //*****고도몰 출고정보 Update
                    ModGodo5.GodoOrderUpdate(this.m_sPartner_key, this.m_sApi_key, out sXmlVal, szOrderStatus, szOrderNo, szDetailSno, szInvoiceCompanySno, szInvoiceNo);
                }
            }
            catch (Exception)
            {
            }
        }

        private void UpdateCafe24_Order(DataRow _nRow, int _iType = 0)     //0: 송장, 1: 송장출력
        {
            // Delegates to ModCafe24 with the row and type; Edi_Ilogen_After passes 1.
            ModCafe24.Instance.Cafe24StatusChange(GVar.Db, _nRow, _iType);
        }

        private void SetApiCodeSetting()
        {
            string sSql = string.Empty;
            DataTable dtTable = null;

            // Loads the keys for the entry chosen in cmbGodo5_Key. The keys are cleared and
            // m_iOcode is reset to the login office first, so an empty selection or a missing row
            // leaves empty keys.
            this.m_sPartner_key = string.Empty;
            this.m_sApi_key = string.Empty;
            
            this.m_iOcode = GVar.LoginUser.OfficeCode;

            //고도몰 api 셋팅값 Get
            if (this.cmbGodo5_Key.SelectedValue == null)
            {
                return;
            }
            sSql = "SELECT a.partner_key, a.api_key, a.ocode  FROM godo5_key AS a";
            sSql += " WHERE";
            if (this.cmbGodo5_Key.SelectedValue == null)
            {
                sSql += " a.code = -1";
            }
            else
            {
                sSql += " a.code = " + this.cmbGodo5_Key.SelectedValue?.ToString();
            }
            dtTable = GVar.Db.GetDataTable(sSql);

            if (dtTable == null)
            {
                return;
            }

            if (dtTable.Rows.Count == 0)
            {
                return;
            }

            this.m_sPartner_key = dtTable.Rows[0]["partner_key"].ToString();
            this.m_sApi_key = dtTable.Rows[0]["api_key"].ToString();
            this.m_iOcode = int.Parse(dtTable.Rows[0]["ocode"].ToString());
        }

        private void SetApiCodeSetting_Each(DataRow _nRow)
        {
            string sSql = string.Empty;
            DataTable dtTable = null;

            // Same loading as SetApiCodeSetting but driven by the row's godo5_key_c. An empty key
            // code skips the query and leaves the keys empty, which turns the shop update off for
            // that row.
            this.m_sPartner_key = string.Empty;
            this.m_sApi_key = string.Empty;
            
            this.m_iOcode = GVar.LoginUser.OfficeCode;

            //고도몰 api 셋팅값 Get
            if (_nRow["godo5_key_c"].ToString() == "")
            {
                dtTable = null;
            }
            else
            {
                sSql = "SELECT a.partner_key, a.api_key, a.ocode  FROM godo5_key AS a";
                sSql += " WHERE";
                sSql += " a.code = " + _nRow["godo5_key_c"].ToString();
                dtTable = GVar.Db.GetDataTable(sSql);
            }

            if (dtTable == null)
            {
                return;
            }

            if (dtTable.Rows.Count == 0)
            {
                return;
            }

            this.m_sPartner_key = dtTable.Rows[0]["partner_key"].ToString();
            this.m_sApi_key = dtTable.Rows[0]["api_key"].ToString();
            this.m_iOcode = int.Parse(dtTable.Rows[0]["ocode"].ToString());
        }

        /// <summary>
        /// ERR목록 추가 - 성공/실패처리 방식이 달라 별도처리 한다.
        /// </summary>
        /// <param name="_nRow"></param>
        /// <param name="_sMsg"></param>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow nRow = m_dtTable_Err.NewRow();
            // Transfer rows carry the order number in orderNo while grid rows use midx; either
            // becomes the midx of the error entry.
            if (_nRow.Table.Columns.Contains("orderNo"))
                nRow["midx"] = _nRow["orderNo"].ToString();
            else
                nRow["midx"] = _nRow["midx"].ToString();
            nRow["msg"] = _sMsg;

            m_dtTable_Err.Rows.Add(nRow);
        }

        /// <summary>
        /// Err구역 출력
        /// </summary>
        /// <param name="_sMsg"></param>
        private void ShowErrDataTable(string _sMsg)
        {
            // The dialog shows the shared error table with the summary text; ShowDialog blocks
            // until it closes.
            SLinkerErrDialog OptionDlg = new SLinkerErrDialog(3);

            OptionDlg.m_dtTable = this.m_dtTable_Err;
            OptionDlg.m_TotalMsg = _sMsg;
            OptionDlg.Owner = this.Owner;

            OptionDlg.ShowDialog();
        }

        private void txtSearchInvoice_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the invoice box runs the scan lookup with a popup.
            if (e.Key == Key.Enter)
            {
                this.SearchInvoiceAfter();
            }
        }
        
        /// <summary>
        /// 송장번호 바코드 스캔시 조회시 다음라인으로 커서이동
        /// </summary>
        private void SearchInvoiceBackUp()
        {
            // Looks up the order that holds the scanned invoice and shows only that order. When
            // rows are found, focus moves to the product scan box so that the items can be scanned
            // next.
            string sSql = string.Empty;
            string sMidx = string.Empty;

            if (this.txtSearchInvoice.Text.ToString() != string.Empty)
            {
                //송장번호로 조회
                sSql = "";
                sSql = "SELECT a.midx FROM " + this.m_TableName_D + " AS a";
                sSql += " WHERE";
                sSql = sSql + " a.invoiceno_det_moto = '" + GMod.CnvSQLData(this.txtSearchInvoice.Text.ToString(), false) + "'";
                sSql += " GROUP BY a.midx";
                sMidx = GVar.Db.ExecuteScalar(sSql, false);
                if (sMidx != "")
                {
                    this.RefreshSheet(false, true, sMidx);
                    if (m_dtTable != null)
                    {
                        if (m_dtTable.Rows.Count > 0)
                        {
                            this.txtSearchProd.Text = "";
                            this.txtSearchProd.Focus();
                            return;
                        }
                    }
                    else
                    {
                        this.txtSearchInvoice.Text = "";
                        this.txtSearchInvoice.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// 송장번호 바코드 스캔시 조회후 팝업
        /// </summary>
        private void SearchInvoiceAfter()
        {
            string sSql = string.Empty;
            string sMidx = string.Empty;
            bool? bResult;

            if (this.txtSearchInvoice.Text.ToString() != string.Empty)
            {
                // The check window opens with the scanned text before the grid is refreshed; its
                // result only decides whether the scan box is cleared afterwards.
                OrderInvoiceCheckWindow oWin = new OrderInvoiceCheckWindow(this.txtSearchInvoice.Text.ToString());
                oWin.Owner = this.Owner;
                bResult = oWin.ShowDialog();

                sSql = "";
                // The text is tried first as an invoice number and then as a midx. Either match
                // reloads the grid with only that order and the scan theme, and a text that
                // matches neither leaves the grid unchanged.
                sSql = "SELECT a.midx FROM " + this.m_TableName_D + " AS a";
                sSql += " WHERE";
                sSql = sSql + " a.invoiceno_det_moto = '" + GMod.CnvSQLData(this.txtSearchInvoice.Text.ToString(), false) + "'";
                sSql += " GROUP BY a.midx";
                sMidx = GVar.Db.ExecuteScalar(sSql, false);
                if (sMidx != "")
                {
                    this.RefreshSheet(false, true, sMidx);
                }
                else
                {
                    //주문번호로 조회
                    sSql = "";
                    sSql = "SELECT a.midx FROM " + this.m_TableName_D + " AS a";
                    sSql += " WHERE";
                    sSql = sSql + " a.midx = '" + GMod.CnvSQLData(this.txtSearchInvoice.Text.ToString(), false) + "'";
                    sSql += " GROUP BY a.midx";
                    sMidx = GVar.Db.ExecuteScalar(sSql, false);

                    if (sMidx != "")
                    {
                        this.RefreshSheet(false, true, sMidx);
                    }
                }

                // Only when the check window returns true is the scan box cleared and refocused
                // for the next scan.
                if (bResult == true)
                {
                    this.txtSearchInvoice.Text = "";
                    this.txtSearchInvoice.Focus();
                }
            }
        }

        private void txtSearchProd_KeyDown(object sender, KeyEventArgs e)
        {
            string sWhr = string.Empty;
            string sSql = string.Empty;
            string sBarcodeWhr = string.Empty;
            DataTable dtTable = null;
            
            if (e.Key == Key.Enter)
            {
                // A product scan needs a listed order; otherwise the box is cleared.
                if (m_dtTable == null)
                {
                    this.txtSearchProd.Text = "";
                    return;
                }
                if (m_dtTable.Rows.Count == 0)
                {
                    this.txtSearchProd.Text = "";
                    return;
                }
                if (this.txtSearchProd.Text.ToString() != string.Empty)
                {
                    sSql = "";
                    sSql = "SELECT a.code FROM product_m AS a";
                    sSql += " WHERE";
                    sSql += " 1 = 1";

                    sBarcodeWhr = "";
                    // The scanned text is trimmed and matched against piece and box barcodes 1 to
                    // 3, plus bowl barcodes 1 to 3 when bowls are in use, plus numbers 4 to 20 of
                    // each kind when the Allalor add-on is on.
                    if (GVar.IsBowlUse == false)
                    {
                        sBarcodeWhr += " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        sBarcodeWhr += " OR a.pce_bcode2 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        sBarcodeWhr += " OR a.pce_bcode3 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        sBarcodeWhr += " OR a.box_bcode1 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        sBarcodeWhr += " OR a.box_bcode2 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        sBarcodeWhr += " OR a.box_bcode3 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        if (GVar.ConfigDB.AddonAllalor == true)   //기타 바코드 처리
                        {
                            sBarcodeWhr += " OR a.pce_bcode4 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode5 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode6 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode7 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode8 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode9 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode10 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode11 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode12 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode13 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode14 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode15 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode16 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode17 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode18 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode19 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode20 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";

                            sBarcodeWhr += " OR a.box_bcode4 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode5 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode6 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode7 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode8 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode9 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode10 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode11 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode12 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode13 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode14 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode15 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode16 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode17 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode18 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode19 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode20 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        }
                        sBarcodeWhr += ")";
                    }
                    else    //bowl추가
                    {
                        sBarcodeWhr += " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        sBarcodeWhr += " OR a.pce_bcode2 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        sBarcodeWhr += " OR a.pce_bcode3 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        sBarcodeWhr += " OR a.box_bcode1 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        sBarcodeWhr += " OR a.box_bcode2 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        sBarcodeWhr += " OR a.box_bcode3 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";

                        sBarcodeWhr += " OR a.bowl_bcode1 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        sBarcodeWhr += " OR a.bowl_bcode2 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        sBarcodeWhr += " OR a.bowl_bcode3 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        if (GVar.ConfigDB.AddonAllalor == true)   //기타 바코드 처리
                        {
                            sBarcodeWhr += " OR a.pce_bcode4 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode5 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode6 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode7 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode8 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode9 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode10 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode11 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode12 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode13 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode14 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode15 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode16 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode17 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode18 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode19 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.pce_bcode20 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";

                            sBarcodeWhr += " OR a.box_bcode4 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode5 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode6 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode7 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode8 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode9 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode10 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode11 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode12 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode13 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode14 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode15 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode16 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode17 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode18 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode19 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.box_bcode20 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";

                            sBarcodeWhr += " OR a.bowl_bcode4 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.bowl_bcode5 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.bowl_bcode6 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.bowl_bcode7 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.bowl_bcode8 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.bowl_bcode9 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.bowl_bcode10 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.bowl_bcode11 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.bowl_bcode12 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.bowl_bcode13 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.bowl_bcode14 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.bowl_bcode15 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.bowl_bcode16 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.bowl_bcode17 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.bowl_bcode18 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.bowl_bcode19 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            sBarcodeWhr += " OR a.bowl_bcode20 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        }
                        sBarcodeWhr += ")";
                    }

                    sSql += sBarcodeWhr;

                    // If the lookup fails, the box is cleared and the current selection is kept.
                    dtTable = GVar.Db.GetDataTable(sSql);
                    if (dtTable == null)
                    {
                        this.txtSearchProd.Text = "";
                        return;
                    }
                    if (dtTable.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtTable.Rows.Count; i++)
                        {
                            DataRow nRow = dtTable.Rows[i];

                            sWhr = string.Empty;
                            sWhr += " pcode = " + nRow["code"].ToString();

                            // Every grid row of a matched product is selected by walking the grid
                            // rows and comparing each row's DataRow with the match, so scanning
                            // adds to the selection and never removes from it.
                            DataRow[] drArrS = m_dtTable.Select(sWhr);
                            if (drArrS.Length > 0)
                            {
                                for (int iI = 0; iI < drArrS.Length; iI++)
                                {
                                    DataRow drSelect = drArrS[iI];
                                    for (int iJ = 0; iJ < m_dtTable.Rows.Count; iJ++)
                                    {
                                        DataRowView drv = dataGrid1.GetRow(iJ) as DataRowView;

                                        if (drSelect == drv.Row)
                                        {
                                            this.dataGrid1.SelectItem(iJ);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    this.txtSearchProd.Text = "";

                    // Once every listed row is selected, the batch sale starts automatically, with
                    // its validation messages suppressed.
                    if (m_dtTable.Rows.Count == dataGrid1.SelectedItems.Count)
                    {
                        this.BatchSale(false);
                    }
                }
            }
        }

        private void btnBatchSale_Click(object sender, RoutedEventArgs e)
        {
            this.BatchSale();
        }

        private void BatchSale(bool _bValidCheckYn = true)
        {
            long lTemp = 0;

            // With _bValidCheckYn false, as in the scan path, the checks still stop the run but
            // show no message.
            if (dataGrid1.SelectedItems.Count <= 0)
            {
                if (_bValidCheckYn == true)
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str05005);
                }
                return;
            }

            foreach (object obj in dataGrid1.SelectedItems)
            {
                // Counts selected rows that still have an open quantity; this count is the
                // progress total and the expected success count in BatchSale_Mast. The cast
                // requires non_qty to be a double.
                if ((double)((System.Data.DataRowView)obj)["non_qty"] > 0)
                {
                    lTemp = lTemp + 1;
                }
            }

            if (lTemp == 0)
            {
                if (_bValidCheckYn == true)
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str05563);
                }
                return;
            }

            if (MsgBox.ShowYesNo(J3Main.Properties.Resources.Str05576) == MessageBoxResult.No)
            {
                return;
            }

            this.BatchSale_Mast(lTemp);
        }

        private void BatchSale_Mast(long _totCnt)
        {
            string sWmidk = string.Empty;
            string sMidk = string.Empty;

            int iCnt = 0;
            int iTotCnt = int.Parse(_totCnt.ToString());

            // A new, unattached row carrying today's date and the office is only a template for
            // the options dialog; it is never added to m_dtTable.
            DataRow drRow = m_dtTable.NewRow();
            drRow["deliverydate"] = DateTime.Now.ToString("yyyy-MM-dd");
            drRow["ocode"] = GVar.LoginUser.OfficeCode;
            // 매출로 내보내기 처리에 대한 스토어하우스 지정 팝업
            SaleOrderSaveDeliveryAllDialog saveDliveryAllDlg = new SaleOrderSaveDeliveryAllDialog(m_BizMode, drRow, true, "", "", true);
            saveDliveryAllDlg.Owner = this.Owner;
            if (saveDliveryAllDlg.ShowDialog() != true)
            {
                return;
            }

            this.m_dtTable_Err.Clear();

            // The dialog supplies the delivery date, whether to create sale documents, the
            // storehouse and, with WMS on, the rcode.
            DateTime resultDate = saveDliveryAllDlg.ResultDate;
            bool isExportSale = saveDliveryAllDlg.ResultIsExportSale;
            int scode = saveDliveryAllDlg.ResultStorehouseCode;
            int rcode = 0;
            if (GVar.ConfigDB.AddonWms)
            {
                rcode = saveDliveryAllDlg.ResultRcodeCode;
            }

            // saleMidx is -1 until a sale master exists for the current order. Without sale export
            // it stays -1, and OrderDelivery receives -1 as the sale midx.
            int saleMidx = -1;
            int iWseq = -1;

            int saleSeq = 0;
            ProgressDialog dialog = new ProgressDialog();
            dialog.Show(this.Owner, J3Main.Properties.Resources.Str04348, _totCnt);

            try
            {
                DataRow drRowSale = null;
                int iCntI = 1;
                foreach (object obj in dataGrid1.SelectedItems)
                {
                    DataRow row = ((System.Data.DataRowView)obj).Row;
                    sMidk = row["midx"].ToString();
                    // A change of midx between consecutive selected rows starts a new order, so
                    // only neighbouring rows of the same order share one sale master.
                    if (sMidk != sWmidk)
                    {
                        saleMidx = -1;
                        sWmidk = sMidk;
                    }

                    if ((double)row["non_qty"] > 0)
                    {
                        if (saleMidx == -1)       //새로운 주문이면..
                        {
                            iCntI = 1;
                            saleSeq = 0;
                            drRowSale = null;

                            if (isExportSale == true)
                            {
                                TableBase dbSaleMst = new SaleMstTable(GVar.Db, this.m_BizMode);

                                DataTable dtSaleMst = null;
                                if (drRowSale == null)
                                {
                                    dtSaleMst = GVar.Db.GetEmptyDataTable(dbSaleMst.TableName);
                                    drRowSale = dbSaleMst.GetNewRow(dtSaleMst);
                                    // A failed master insert logs an error and skips the row.
                                    // saleMidx stays -1, so the next row of the same order tries
                                    // to create the master again.
                                    saleMidx = ExportToSaleMaster(dbSaleMst, drRowSale, resultDate, int.Parse(row["ccode"].ToString()), int.Parse(row["ocode"].ToString()), row);
                                    if (saleMidx == -1)
                                    {
                                        continue;
                                    }
                                }
                            }
                        }

                        TableBase dbSaleDet = null;
                        DataTable dtSaleDet = null;

                        if (isExportSale == true)
                        {
                            dbSaleDet = new SaleDetTable(GVar.Db, this.m_BizMode);
                            dtSaleDet = GVar.Db.GetEmptyDataTable(dbSaleDet.TableName);
                        }

                        StringBuilder sb = new StringBuilder();
                        sb.Append(this.GetSqlSelect_Ord());
                        // Each line is read again from the database and processed only while qty
                        // still exceeds out_tot_qty, so lines delivered since the query are
                        // reported as missing.
                        sb.AppendFormat(" where a.midx={0} and a.seq={1} and ABS(qty) - ABS(out_tot_qty) > 0"
                            , row["midx"].ToString(), row["seq"].ToString());
                        sb.Append(" order by a.seq");

                        string sSql = sb.ToString();
                        DataTable dtSource = GVar.Db.GetDataTable(sSql);

                        if (dtSource != null)
                        {
                            if (dtSource.Rows.Count == 1)
                            {
                                DataRow drRowSourceDet = dtSource.Rows[0];
                                double dRemainderQty = (double)drRowSourceDet["remainder_qty"];

                                if (isExportSale == true)
                                {
                                    // The sale line number is saleSeq + 1: an order's first
                                    // exported line is 1, its second 2, and so on.
                                    iWseq = saleSeq + iCntI;
                                    DataRow drRowSaleDet = dbSaleDet.GetNewRow(dtSaleDet);
                                    if (!ExportToSaleDetail(iWseq, drRowSourceDet, drRowSaleDet, drRowSale, dbSaleDet, dRemainderQty, scode, row, rcode))
                                    {
                                        this.SetErrDataTable(row, "주문번호 :  [" + row["midx"].ToString() + "], 주문상세번호 [" + row["midx"].ToString() + "] 완납처리시 오류발생");
                                        continue;
                                    }
                                }

                                // The grid row is closed in place (non_qty 0, delivered quantity
                                // raised by the remainder) before the delivery is recorded.
                                row["non_qty"] = 0;
                                row["delivery_qty"] = (double)row["delivery_qty"] + dRemainderQty;
                                row.AcceptChanges();

                                saleSeq++;

                                // A failed delivery record stops the whole batch at once, without
                                // the result summary.
                                if (m_dbDet.OrderDelivery(drRowSourceDet, dRemainderQty, OrderProceedType.Delivery, resultDate, string.Empty, saleMidx, saleSeq, false, true) <= 0)
                                {
                                    return;
                                }

                                iCnt++;
                                dialog.Increase();
                            }
                            else
                            {
                                this.SetErrDataTable(row, "주문번호 :  [" + row["midx"].ToString() + "], 주문상세번호 [" + row["midx"].ToString() + "] 주문자료가 없습니다.");
                                continue;
                            }
                        }
                        else
                        {
                            this.SetErrDataTable(row, "주문번호 :  [" + row["midx"].ToString() + "], 주문상세번호 [" + row["midx"].ToString() + "] 주문자료가 없습니다.");
                            continue;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception is reported and the progress dialog closed, after which the summary
                // still runs and counts the lines finished before the error.
                GMod.ExceptionCommon(ex);
                dialog.Close();
            }
            dialog.Close();


            // Equal counts mean every open selected line was delivered; otherwise the error dialog
            // shows what failed.
            if (iTotCnt == iCnt)
            {
                FloatMsg.Show("※ 처리대상 " + iTotCnt.ToString() + "건 중 " + iCnt.ToString() + "건 성공", this, false, 1000);
                dataGrid1.Focus();
            }
            else
            {
                // 받아오는 데이터값이 성공시와 실패시 방식이 다름
                this.ShowErrDataTable("※ 처리대상 " + iTotCnt.ToString() + "건 중 " + iCnt.ToString() + "건 성공");
            }

        }

        private string GetSqlSelect_Ord()
        {
            // Selects every column of the detail line plus remainder_qty, which is qty minus
            // out_tot_qty, and the product codes, barcode, pack quantity and unit.
            StringBuilder sb = new StringBuilder();
            sb.Append("select a.*, (a.qty - a.out_tot_qty) as remainder_qty");

            sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty");

            sb.Append(", p.unit");

            sb.AppendFormat(" from {0} a", this.m_TableName_D);
            sb.Append(" inner join product_m p on a.pcode=p.code");

            return sb.ToString();
        }

        private int ExportToSaleMaster(TableBase _dbMst, DataRow _dtRowMst, DateTime _destDate, int _ccode, int _ocode, DataRow _nRow)
        {
            // Fills the new sale master from the dialog date and the order's customer and office
            // and marks it as exported from an order. It returns the midx that the row holds after
            // insertion, or -1 after a validation or insert failure.
            _dtRowMst["dealdate"] = _destDate;
            _dtRowMst["ccode"] = _ccode;
            _dtRowMst["ocode"] = _ocode;
            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowMst["remarks"] = "";
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // A validation failure logs the table object's own message, or a general message when
            // it has none.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["midx"].ToString() + "] - " + _dbMst.LastInvalidErrMessage);
                }
                else
                {
                    SetErrDataTable(_nRow, "주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["midx"].ToString() + "] - " + J3Main.Properties.Resources.Str03985);
                }
                return -1;
            }

            if (!_dbMst.InsertRow(_dtRowMst))
            {
                return -1;
            }

            return (int)_dtRowMst["midx"];
        }

        private bool ExportToSaleDetail(int _saleSeq, DataRow _dtRowSourceDet, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst,
                                        TableBase _dbSaleDet, double _qty, int _scode, DataRow _nRow, int _rcode = 0)
        {
            // These detail columns are copied unchanged from the order line; the quantity is
            // replaced by the open remainder, and the storehouse comes from the dialog.
            string[] detColumns = { "pcode", "pname", "pnorm", "price", "sup_amt", "vat", "dc", "tot_amt", "tax_type", "box_qty", "pce_qty", "remarks" };
            for (int k = 0; k < detColumns.Length; k++)
            {
                _dtRowSaleDet[detColumns[k]] = _dtRowSourceDet[detColumns[k]];
            }
            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = _saleSeq;
            _dtRowSaleDet["qty"] = _qty;
            _dtRowSaleDet["scode"] = _scode;

            if (GVar.ConfigDB.AddonWms)
            {
                _dtRowSaleDet["rcode"] = _rcode;
            }

            // The project code comes from the search box on this screen, not from the order.
            _dtRowSaleDet["gcode"] = this.fbProject.GetCodeToInt();

            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["midx"].ToString() + "] - " + _dbSaleDet.LastInvalidErrMessage);
                }
                else
                {
                    SetErrDataTable(_nRow, "주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["midx"].ToString() + "] - " + J3Main.Properties.Resources.Str03985);
                }
                return false;
            }

            // The insert receives the master row together with the detail row.
            if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst))
            {
                return false;
            }

            return true;
        }

        private void chkShowRectangle_Click(object sender, RoutedEventArgs e)
        {
            // The new state is saved first and then applied, using the same mapping as
            // InitControls.
            m_cfgForm.SetValue("chkShowRectangle", this.chkShowRectangle.IsChecked.ToString());

            if (this.chkShowRectangle.IsChecked == true)
            {
                dataGrid1.SelectionMode = MultiSelectMode.Row;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
            }
            else
            {
                dataGrid1.SelectionMode = MultiSelectMode.MultipleRow;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
            }
        }

        private void btnOutTypeAll_Click(object sender, RoutedEventArgs e)
        {
            // Checking all three boxes removes the shipment-state filter from the next query.
            chkOutType1.IsChecked = true;
            chkOutType2.IsChecked = true;
            chkOutType3.IsChecked = true;
        }

        private void cmbOrdState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A user change of the order state re-runs the query at once; the initial fill is
            // ignored.
            if (e.RemovedItems.Count == 0)
                return;

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// CJ-EDI연동에 송장출력 호출
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <param name="_dtOrderTable"></param>
        private void Edi_Cj_Print(DataTable _dtTable, DataTable _dtOrderTable)
        {
            int i;
            string strErr = string.Empty;

            DataTable dtTable_Trans = null;

            // Sends each grouped shipment to the carrier at index 1 through ModOracleConn. A
            // shipment that ModOracleConn.CheckCjinvc_No reports as already handled has that text
            // written into INVC_NO and is not sent.
            this.m_dtTable_Err.Clear();
            double dTotCnt;
            double dCnt;

            WaitDialog waitDlg = new WaitDialog(this.Owner, "송장출력자료 생성중...");
            bool bResult = ModGodo5.Cj_DeliveryTrans_Ord_Total(_dtTable, _dtOrderTable, out dtTable_Trans);
            waitDlg.Close();
            if (bResult == true)
            {
                if (dtTable_Trans != null)
                {
                    this.m_sPrintinvoice = string.Empty;
                    dTotCnt = double.Parse(dtTable_Trans.Rows.Count.ToString());
                    dCnt = 0;
                    // The external connection stays open for the whole loop and is closed after
                    // it, and also at once when a receipt save fails.
                    ModOracleConn.OpenDb_OPENDBT();

                    ProgressDialog dialog = new ProgressDialog();
                    dialog.Show(this.Owner, "송장출력[EDI연동]중...", dTotCnt);
                    for (i = 0; i < dtTable_Trans.Rows.Count; i++)
                    {
                        DataRow nRow = dtTable_Trans.Rows[i];
                        
                        //기처리된건
                        strErr = string.Empty;
                        strErr = ModOracleConn.CheckCjinvc_No(nRow);
                        if (strErr == "")
                        {
                            //송장번호채번
                            nRow["INVC_NO"] = ModGodo5.Getinvc_No();
                            nRow.AcceptChanges();
                            // An empty invoice number skips the shipment without counting it as
                            // sent.
                            if (nRow["INVC_NO"].ToString() == "")
                            {
                                continue;
                            }
                            else
                            {
                                //입력
                                if (ModOracleConn.SaveCjRcpt(nRow) == false)
                                {
                                    // A failed receipt save stops the loop, and the remaining
                                    // shipments are not sent.
                                    ModOracleConn.CloseDb_OPENDBT();
                                    break;
                                }
                                // Each sent shipment is stored in the local invoice table and
                                // added to the print list.
                                new CjInvoiceTable(GVar.Db).InsertRow(nRow, false);
                                if (this.m_sPrintinvoice == "")
                                {
                                    this.m_sPrintinvoice = "'" + GMod.CnvSQLData(nRow["INVC_NO"].ToString(), false) + "'";
                                }
                                else
                                {
                                    this.m_sPrintinvoice = this.m_sPrintinvoice + ", '" + GMod.CnvSQLData(nRow["INVC_NO"].ToString(), false) + "'";
                                }
                                dCnt++;
                            }
                        }
                        else
                        {
                            nRow["INVC_NO"] = strErr;
                            nRow.AcceptChanges();
                        }
                    }
                    ModOracleConn.CloseDb_OPENDBT();

                    dialog.Close();

                    if (dTotCnt == dCnt)
                    {
                        FloatMsg.Show("※ 처리대상 " + dTotCnt.ToString() + "건 중 " + dCnt.ToString() + "건 성공", this, false, 1000);
                        dataGrid1.Focus();
                    }
                    else
                    {
                        ShowErrDataTable("※ 처리대상 " + dTotCnt.ToString() + "건 중 " + dCnt.ToString() + "건 성공");
                    }

                    // With auto print on and at least one shipment sent, the new invoices print
                    // straight away.
                    if (dCnt > 0 && this.m_bAutoInvoicePrint == true)
                    {
                        this.CjInvoicePrint();
                    }
                }
            }
            else
            {
                System.Windows.MessageBox.Show("송장출력정보가 생성되지 않았습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
            }

        }

        private void CjInvoicePrint()
        {
            DataTable dtTable;
            string sSql = string.Empty;

            // Uses m_sPrintinvoice and does nothing when it is empty.
            if (this.m_sPrintinvoice == string.Empty)
                return;

            // Loads the listed invoices from cj_invoice in invoice-number order. printcnt,
            // reprintcnt and box are fixed label texts, not table data.
            sSql = "SELECT";
            sSql += " a.cust_id, a.invc_no, a.takeDt,";
            sSql += " '출력매수' AS printcnt, '재출력매수' AS reprintcnt,";
            sSql += " a.p_clsfcd, a.p_subclsfcd,";
            sSql += " a.rcvCustNm, a.rcvTelNo, a.rcvHandNo,";
            sSql += " a.rcvZipCd, a.rcvZipSeq, a.rcvCustAddr1, a.rcvCustAddr2,";
            sSql += " a.p_clsfaddr, a.sndCustNm, a.sndTelNo, a.sndHandNo,";
            sSql += " '소 D1 1' AS box, a.shipcharge, a.freightcode,";
            sSql += " a.sndZipCd, a.sndZipSeq, a.sndCustAddr1, a.sndCustAddr2,";
            sSql += " a.goodsNm, a.p_clsfaddr, a.remarks,";
            sSql += " a.p_clldlcbranshortnm, a.p_clldlvempnm, a.p_clldlvempnicknm";
            sSql += " FROM cj_invoice AS a";
            sSql += " WHERE ";
            sSql = sSql + " a.invc_no IN (" + this.m_sPrintinvoice + ")";
            sSql += " ORDER BY a.invc_no";

            dtTable = GVar.Db.GetDataTable(sSql);

            if (dtTable != null)
            {
                if (dtTable.Rows.Count > 0)
                {
                    this.CjInvoicePrintInit(dtTable);
                }
            }
        }

        private void CjInvoicePrintInit(DataTable _dtTable)
        {
            // Chooses the printer by the same rules as InvoicePrintInit and lays the rows out with
            // ModGodo5.CjInvoicePrint before showing the preview.
            string strSpoolPrint = string.Empty;
            PrintPreviewWindow frmPre = new PrintPreviewWindow(true);
            frmPre.Owner = this.Owner;

            if (GMod.DrivePrintYn())
            {
                LocalPrintServer ps = new LocalPrintServer();
                strSpoolPrint = ps.DefaultPrintQueue?.FullName ?? string.Empty;
            }

            if (Settings.Default.Printer_Invoice == "")
            {
                frmPre.m_PrintName = strSpoolPrint;
            }
            else
            {
                frmPre.m_PrintName = Settings.Default.Printer_Invoice;
            }
            frmPre.m_bPreviewSkip = false;
            frmPre.m_bAllalorInvoicePrintYn = true;

            this.Cursor = Cursors.Wait;

            ModGodo5.CjInvoicePrint(frmPre, _dtTable);

            this.Cursor = Cursors.Arrow;
            frmPre.ShowDialog();
        }

        private void btnPickingConfirm_Click(object sender, RoutedEventArgs e)
        {
            AllalorOrderPickingScanCheckWindow popup = new AllalorOrderPickingScanCheckWindow();
            popup.Owner = this.Owner;
            // The scan popup reports a finished picking list through SaveWindowHandler.
            popup.CallerHandler = SaveWindowHandler;
            popup.ShowDialog();
        }

        private void SaveWindowHandler(string _sPinkingNum, SaveMode _saveMode)
        {
            // Handles a confirmed picking list: it shows only that list's lines, runs the carrier
            // transfer on the lines the EDI dialog returns, and then prints packing reports when
            // enabled.
            if (_sPinkingNum == "")
            {
                return;
            }

            // The grid is reloaded with only this picking number; with no rows nothing else
            // happens.
            this.RefreshSheet(false, true, "", _sPinkingNum);

            if (m_dtTable == null)
                return;
            if (m_dtTable.Rows.Count == 0)
                return;

            int iI = 0;
            int iRow = 0;
            int iCol = 0;

            #region 송장출력
            DataTable dtResult = null;
            if (ShowConfirmDialog_Edi(2, "", _sPinkingNum, out dtResult) == true)
            {
                // 건별이 아니고 피킹리스트 전체처리니까 전체 해제 필요
                this.dataGrid1.UnselectAll();

                // Each returned line's invoice and shipping charge are copied onto its grid row,
                // which is then selected using its position in m_dtTable as the grid row index, so
                // EdiTransMain sends exactly these lines.
                if (dtResult != null && dtResult.Rows.Count > 0)
                {
                    foreach (DataRow drRow in dtResult.Rows)
                    {
                        DataRow[] drs = m_dtTable.Select("midx = " + drRow["midx"].ToString() + " AND seq = " + drRow["seq"].ToString());
                        if (drs.Length == 1)
                        {
                            drs[0]["invoicenum"] = drRow["invoicenum"];
                            drs[0]["shipcharge"] = drRow["shipcharge"];
                            drs[0].AcceptChanges();

                            iI = m_dtTable.Rows.IndexOf(drs[0]);
                            this.dataGrid1.SelectItem(iI);
                        }
                    }

                    // For one specific registration ID the transfer is replaced by a message, so
                    // rows are selected and updated but nothing is sent.
                    if (GVar.License.RegisterID == "tkekcomtest")  //테스트ID인 경우
                    {
                        MessageBox.Show("테스트id인경우 송장출력을 했다 치고 넘어가도록 함");
                    }
                    else
                    {
                        this.EdiTransMain();
                    }

                }
            }
            #endregion

            #region 포장리스트 출력
            string sMidx = "";
            // Packing printing runs only when the scan window's stored packing flag is "True" and
            // the type-3 dialog is confirmed.
            if ((GMod.GetUserConfig("AllalorOrderPickingScanCheckWindow").GetValue("chkPackingPrintYn", false.ToString()) == true.ToString()) &&
                (ShowConfirmDialog(3, "", _sPinkingNum, out sMidx) == true))
            {
                this.dataGrid1.UnselectAll();
                if (sMidx != "")
                {
                    // The dialog returns midx values separated by commas; all lines of each order
                    // are selected before PackingPrint_Mast collects them.
                    string[] sTmpArr = sMidx.Split(new char[] { ',' });
                    for (iI = 0; iI < sTmpArr.Length; iI++)
                    {
                        DataRow[] drs = m_dtTable.Select("midx = " + sTmpArr[iI]);
                        if (drs.Length > 0)
                        {
                            for (iRow = 0; iRow < drs.Length; iRow++)
                            {
                                iCol = m_dtTable.Rows.IndexOf(drs[iRow]);
                                this.dataGrid1.SelectItem(iCol);
                            }
                        }
                    }

                    this.Cursor = Cursors.Wait;

                    this.PackingPrint_Mast();

                    this.Cursor = Cursors.Arrow;
                }
            }
            #endregion

        }

        private void btnPackingPrint_Click(object sender, RoutedEventArgs e)
        {
            // Validation runs first, and printing happens only when it passes.
            if (this.PackingPrint_Valid() == false)
                return;

            this.Cursor = Cursors.Wait;

            this.PackingPrint_Mast();

            this.Cursor = Cursors.Arrow;
        }

        private bool PackingPrint_Valid()
        {
            bool bPickingConfirm = false;

            #region 프린트 검사
            // At least one print queue must exist before anything else is checked.
            PrintServer localPrintServer = new PrintServer();
            if (localPrintServer.GetPrintQueues().Count() == 0)
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str04062, J3Main.Properties.Resources.Str01055);
                return false;
            }
            #endregion

            if (m_dtTable == null)
            {
                MsgBox.ShowInformation("출력할 주문자료를 선택하여 주십시오.");
                return false;
            }
            if (m_dtTable.Rows.Count == 0)
            {
                MsgBox.ShowInformation("출력할 주문자료를 선택하여 주십시오.");
                return false;
            }
            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("출력할 주문자료를 선택하여 주십시오.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            // At least one selected row must be picking-confirmed; unconfirmed rows are later
            // ignored by PackingPrint_Mast.
            foreach (object obj in dataGrid1.SelectedItems)
            {
                if (int.Parse(((System.Data.DataRowView)obj).Row["picking_confirm"].ToString()) == 1)
                {
                    bPickingConfirm = true;
                    break;
                }
            }
            if (bPickingConfirm == false)
            {
                System.Windows.MessageBox.Show("선택한 주문자료 중 피킹확정된 자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        private void PackingPrint_Mast()
        {
            string sMidx = "";
            string[] strMasterArray;

            // Collects the distinct midx values of confirmed selected rows; for example, rows with
            // midx 10, 10 and 12 give "10,12". The Split/Contains test prevents duplicates.
            foreach (object obj in dataGrid1.SelectedItems)
            {
                DataRow drRow = ((System.Data.DataRowView)obj).Row;
                if (int.Parse(drRow["picking_confirm"].ToString()) == 1)
                {
                    if (sMidx == "")
                    {
                        sMidx = drRow["midx"].ToString();
                    }
                    else
                    {
                        if (sMidx.Split(',').Contains(drRow["midx"].ToString()) == false)
                        {
                            sMidx = sMidx + "," + drRow["midx"].ToString();
                        }
                    }
                }
            }

            if (sMidx == string.Empty)
                return;

            // The joined string is split again into one key per order for the report loop.
            strMasterArray = sMidx.Split(new char[] { ',' });

            this.PackingPrint_Det(strMasterArray);
        }

        private void PackingPrint_Det(string[] _sMidx_Keys)
        {
            int count = _sMidx_Keys.Length;

            // One report is built per order, each page numbered within its own order, and all
            // pages are gathered into a single report for one preview.
            XtraReport report = new XtraReport();

            XtraReport[] reprot_temp = new XtraReport[count];

            ProgressDialog dialog = new ProgressDialog();
            dialog.Show(this.Owner, "피킹리스트 출력중..", count);

            for (int iCountI = 0; iCountI < count; iCountI++)
            {
                reprot_temp[iCountI] = new AllalorOrderPackingPrint_Kr(_sMidx_Keys[iCountI]);

                reprot_temp[iCountI].PrintingSystem.ContinuousPageNumbering = true;
                reprot_temp[iCountI].PaperKind = System.Drawing.Printing.PaperKind.A4;
                reprot_temp[iCountI].CreateDocument();

                report.Pages.AddRange(reprot_temp[iCountI].Pages);

                dialog.Increase();
            }

            dialog.Close();

            // Continuous numbering is turned off on the combined report, so the page numbers
            // already drawn by each order's report are kept.
            report.PrintingSystem.ContinuousPageNumbering = false;


            DevExpress.Xpf.Printing.DocumentPreviewWindow window = new DevExpress.Xpf.Printing.DocumentPreviewWindow();

            window.Owner = Window.GetWindow(this);

            // The preview opens maximized, with open, save, document map and send hidden.
            MjWpfControls.MjXtraReportPreviewModel model = new MjWpfControls.MjXtraReportPreviewModel(report, window);

            model.IsOpenButtonVisible = false;
            model.IsSaveButtonVisible = false;
            model.IsDocumentMapVisible = false;
            model.IsSendVisible = false;

            window.Model = model;

            window.WindowState = WindowState.Maximized;
            window.ShowDialog();
        }

        private bool ShowConfirmDialog(int _iType, string _sMsg, string _sPickingNum, out string _sMidx)
        {
            // Returns false when the dialog is cancelled, leaving _sMidx empty; otherwise it
            // returns the dialog's comma-separated midx list.
            _sMidx = "";
            AllalorPickingConfirmDialog popup = new AllalorPickingConfirmDialog(_iType, _sMsg, _sPickingNum);
            popup.Owner = this.Owner;
            if (popup.ShowDialog() != true)
                return false;

            _sMidx = popup.m_Midx;
            return true;
        }

        private bool ShowConfirmDialog_Edi(int _iType, string _sMsg, string _sPickingNum, out DataTable _dtTable)
        {
            _dtTable = null;
            AllalorPickingConfirmEdiDialog popup = new AllalorPickingConfirmEdiDialog(_sMsg, _sPickingNum);
            popup.Owner = this.Owner;
            if (popup.ShowDialog() != true)
                return false;

            // The returned table is copied, so the caller's rows do not depend on the dialog after
            // it closes; a null result still counts as confirmed.
            if (popup.m_dtTable_Return != null)
            {
                _dtTable = popup.m_dtTable_Return.Copy();
            }

            return true;
        }
    }
}
