/*
 * Builds the customer management screen entirely in code: a toolbar of buttons, a row of search
 * controls, a row of count labels and a grid whose columns are each kept in a field.
 * InitializeComponent drives everything, calling AddButton and AddColumn in screen order and
 * attaching every event handler as the controls are created. Once all columns exist it creates the
 * table view, then makes one reflection pass over the fields that binds each col_ column to the
 * data field named after its suffix and marks three display columns as unbound strings. It ends by
 * attaching the shared MdiChildCommon lifecycle handlers and setting the DockPanel as Content, so
 * the fields are only usable after it returns.
 */
namespace J3Main
{
    using DevExpress.Xpf.Grid;
    using DevExpress.Xpf.LayoutControl;
    using FluentFTP;
    using J3Main.UserControls;
    using MjLib;
    using MjWpfControls;
    using MjWpfForms;
    using MjWpfForms.ZipCode;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    /// <summary>
    /// CustomersManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomersManageUC : MdiChildCommon
    {
        #region : Declaration and Constructor :

        /// <summary>
        /// Each value is fixed explicitly, so reordering or inserting members does not change the
        /// number an existing name maps to.
        /// </summary>
        private enum OrderMode : int
        {
            /// <summary>
            /// Numbers 0 to 2 are fixed, so a value stored or compared as an int keeps naming the
            /// same member; for example, 1 is always NAME.
            /// </summary>
            CODE = 0,
            NAME = 1,
            CODE2 = 2,
        }


        #endregion : Declaration and Constructor :

        #region : Layout :

        /// <summary>
        /// Root panel that becomes Content. The toolbar, the search panel and the count panel are
        /// docked to the top in that order, and dataGrid1, added last without a dock setting, fills
        /// the remaining space.
        /// </summary>
        internal System.Windows.Controls.DockPanel backPanel;
        /// <summary>
        /// Each toolbar button is created by AddButton with its Click handler already attached, in
        /// the order the fields are listed, so btnQuery is the leftmost item.
        /// </summary>
        internal System.Windows.Controls.Button btnQuery;
        internal System.Windows.Controls.Button btnClose;
        internal System.Windows.Controls.Button btnAdd;
        internal System.Windows.Controls.Button btnEdit;
        internal System.Windows.Controls.Button btnDel;
        internal System.Windows.Controls.Button btnPrint;
        internal System.Windows.Controls.Button btnExcel;
        internal System.Windows.Controls.Button btnImport;
        internal System.Windows.Controls.Button btnCategory;
        internal System.Windows.Controls.Button btnBasePoint;
        internal System.Windows.Controls.Button btnOption;
        internal System.Windows.Controls.Button btnCopy;
        internal System.Windows.Controls.Button btnRenlevikCustMatch;
        internal System.Windows.Controls.Button btnCustEditLog;
        internal System.Windows.Controls.Button btnOfficeXCustomerMoveBalanceManage;
        /// <summary>
        /// This separator is a field, unlike the other toolbar parts, so it can be shown or hidden
        /// together with btnBrinelixCustSync and btnFtpImgUpload.
        /// </summary>
        internal System.Windows.Controls.Separator sepBrinelix;
        internal System.Windows.Controls.Button btnBrinelixCustSync;
        internal System.Windows.Controls.Button btnFtpImgUpload;
        /// <summary>
        /// Kept as a field so it can be toggled with btnModuSign.
        /// </summary>
        internal System.Windows.Controls.Separator sepModuSign;
        internal System.Windows.Controls.Button btnModuSign;
        /// <summary>
        /// Kept as a field so it can be toggled with btnLebjFirstTrading.
        /// </summary>
        internal System.Windows.Controls.Separator sepLebj;
        internal System.Windows.Controls.Button btnLebjFirstTrading;
        /// <summary>
        /// cmbOffice and cmbOrderBY are the only search combo boxes with SelectionChanged handlers
        /// attached here; the category and charge boxes get no handler in this file.
        /// </summary>
        internal MjWpfControls.MjComboBox cmbOffice;
        internal MjWpfControls.MjComboBox cmbOrderBY;
        internal DevExpress.Xpf.Editors.ComboBoxEdit cmbCustomerCategory;
        internal DevExpress.Xpf.Editors.ComboBoxEdit cmbCustomerCategory2;
        internal DevExpress.Xpf.Editors.ComboBoxEdit cmbCustomerCategory3;
        internal MjWpfControls.MjComboBox cmbCharge;
        /// <summary>
        /// Set to search employees before AfterFind is attached, and placed after cmbCharge in the
        /// search panel.
        /// </summary>
        internal J3Main.UserControls.FindBox fbEmployees;
        /// <summary>
        /// KeyDown is routed to txtFind_KeyDown, so key handling in the find box happens there.
        /// </summary>
        internal System.Windows.Controls.TextBox txtFind;
        internal System.Windows.Controls.Button btnFindSetup;
        internal J3Main.UserControls.SearchLimitBox searchLimitBox;
        /// <summary>
        /// Its three items are added in a fixed order, so SelectedIndex 0, 1 and 2 always mean 전체,
        /// 보임 and 숨김; inserting an item would shift those indexes.
        /// </summary>
        internal MjWpfControls.MjComboBox cmbHideData;
        internal System.Windows.Controls.CheckBox chkViewRenlevik;
        internal System.Windows.Controls.CheckBox chkHeadofferyn;
        /// <summary>
        /// Together with rdoSale and rdoBoth this forms one exclusive group through their shared
        /// parent panel.
        /// </summary>
        internal System.Windows.Controls.RadioButton rdoBuy;
        /// <summary>
        /// rdoSale and rdoBoth each have their own Click handler, and none of the three is checked
        /// when the screen is built.
        /// </summary>
        internal System.Windows.Controls.RadioButton rdoSale;
        internal System.Windows.Controls.RadioButton rdoBoth;
        /// <summary>
        /// The five count TextBlocks sit in one horizontal StackPanel in the order they are
        /// declared, starting with txtDataCntAll.
        /// </summary>
        internal System.Windows.Controls.TextBlock txtDataCntAll;
        internal System.Windows.Controls.TextBlock txtBuyDataCntAll;
        internal System.Windows.Controls.TextBlock txtSaleDataCntAll;
        internal System.Windows.Controls.TextBlock txtBothDataCntAll;
        internal System.Windows.Controls.TextBlock txtDataCntActive;
        /// <summary>
        /// Holds every col_ field below. These references stay valid only while the columns remain
        /// in this grid's Columns collection.
        /// </summary>
        internal MjWpfControls.MjDataGrid dataGrid1;
        /// <summary>
        /// Bound to "code1". The reflection pass sets each column's FieldName to the field name
        /// minus the four-character "col_" prefix, so renaming this field also changes the data
        /// column it shows.
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_code1;
        internal DevExpress.Xpf.Grid.GridColumn col_code2;
        internal DevExpress.Xpf.Grid.GridColumn col_comp_name;
        internal DevExpress.Xpf.Grid.GridColumn col_comp_alias;
        internal DevExpress.Xpf.Grid.GridColumn col_sale_dcrate;
        /// <summary>
        /// Bound to "cust_cate_name" like any other column. Only three columns are made unbound, so
        /// a name ending in _name does not make a column unbound by itself.
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_cust_cate_name;
        internal DevExpress.Xpf.Grid.GridColumn col_cust_cate2_name;
        internal DevExpress.Xpf.Grid.GridColumn col_cust_cate3_name;
        internal DevExpress.Xpf.Grid.GridColumn col_cust_cate_code_sgdream_name;
        internal DevExpress.Xpf.Grid.GridColumn col_ceo_name;
        internal DevExpress.Xpf.Grid.GridColumn col_charge_name;
        internal DevExpress.Xpf.Grid.GridColumn col_charge2_name;
        internal DevExpress.Xpf.Grid.GridColumn col_telno;
        internal DevExpress.Xpf.Grid.GridColumn col_telno2;
        internal DevExpress.Xpf.Grid.GridColumn col_telno3;
        internal DevExpress.Xpf.Grid.GridColumn col_telno4;
        internal DevExpress.Xpf.Grid.GridColumn col_hpno;
        internal DevExpress.Xpf.Grid.GridColumn col_faxno;
        internal DevExpress.Xpf.Grid.GridColumn col_comp_sn;
        /// <summary>
        /// Follows the same naming rule as every col_ field, so this column reads "cur_bal" from
        /// the grid's data source.
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_cur_bal;
        internal DevExpress.Xpf.Grid.GridColumn col_begin_arrear;
        internal DevExpress.Xpf.Grid.GridColumn col_begin_recvbl;
        internal DevExpress.Xpf.Grid.GridColumn col_cur_arrear;
        internal DevExpress.Xpf.Grid.GridColumn col_cur_recvbl;
        internal DevExpress.Xpf.Grid.GridColumn col_settlement_day;
        internal DevExpress.Xpf.Grid.GridColumn col_zipcode;
        internal DevExpress.Xpf.Grid.GridColumn col_addr_m;
        internal DevExpress.Xpf.Grid.GridColumn col_addr_d;
        internal DevExpress.Xpf.Grid.GridColumn col_biz_status;
        internal DevExpress.Xpf.Grid.GridColumn col_biz_item;
        internal DevExpress.Xpf.Grid.GridColumn col_buy_price_no;
        /// <summary>
        /// Editor settings object owned by col_buy_price_no alone. Sharing one instance between
        /// columns would tie their editors together.
        /// </summary>
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmb_buy_price_no;
        internal DevExpress.Xpf.Grid.GridColumn col_sale_price_no;
        /// <summary>
        /// Created just after col_sale_price_no and assigned as its EditSettings. Its name does not
        /// start with col_, so the reflection pass never touches it.
        /// </summary>
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmb_sale_price_no;
        internal DevExpress.Xpf.Grid.GridColumn col_vattype;
        internal DevExpress.Xpf.Grid.GridColumn col_email;
        internal DevExpress.Xpf.Grid.GridColumn col_login_id;
        internal DevExpress.Xpf.Grid.GridColumn col_remarks;
        internal DevExpress.Xpf.Grid.GridColumn col_memo;
        internal DevExpress.Xpf.Grid.GridColumn col_limit_amt;
        internal DevExpress.Xpf.Grid.GridColumn col_limit_amt_off_yn;
        internal DevExpress.Xpf.Grid.GridColumn col_min_order_amt;
        internal DevExpress.Xpf.Grid.GridColumn col_opendate;
        internal DevExpress.Xpf.Grid.GridColumn col_tax_charge_name;
        internal DevExpress.Xpf.Grid.GridColumn col_tax_charge_email;
        internal DevExpress.Xpf.Grid.GridColumn col_tax_charge_hpno;
        internal DevExpress.Xpf.Grid.GridColumn col_tax_charge_name2;
        internal DevExpress.Xpf.Grid.GridColumn col_tax_charge_email2;
        internal DevExpress.Xpf.Grid.GridColumn col_tax_charge_hpno2;
        internal DevExpress.Xpf.Grid.GridColumn col_biztype;
        /// <summary>
        /// Assigned to col_biztype right after that column is added, which is why the assignment
        /// has to follow the AddColumn call that creates the column.
        /// </summary>
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmb_biztype;
        internal DevExpress.Xpf.Grid.GridColumn col_acnt_code_sale;
        internal DevExpress.Xpf.Grid.GridColumn col_account_name_sale;
        internal DevExpress.Xpf.Grid.GridColumn col_acnt_code_buy;
        internal DevExpress.Xpf.Grid.GridColumn col_account_name_buy;
        internal DevExpress.Xpf.Grid.GridColumn col_acnt_code_dc_sale;
        internal DevExpress.Xpf.Grid.GridColumn col_account_name_dc_sale;
        internal DevExpress.Xpf.Grid.GridColumn col_acnt_code_dc_buy;
        internal DevExpress.Xpf.Grid.GridColumn col_account_name_dc_buy;
        internal DevExpress.Xpf.Grid.GridColumn col_smsnonuse_yn;
        internal DevExpress.Xpf.Grid.GridColumn col_cust_bankname;
        internal DevExpress.Xpf.Grid.GridColumn col_cust_bankbook;
        internal DevExpress.Xpf.Grid.GridColumn col_cust_accountholder;
        internal DevExpress.Xpf.Grid.GridColumn col_cust_bank_remarks;
        internal DevExpress.Xpf.Grid.GridColumn col_cms_bankname;
        internal DevExpress.Xpf.Grid.GridColumn col_cms_acntnumber;
        internal DevExpress.Xpf.Grid.GridColumn col_cms_accountholder;
        internal DevExpress.Xpf.Grid.GridColumn col_cms_bank_remarks;
        internal DevExpress.Xpf.Grid.GridColumn col_sub_comp_sn;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define1;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define2;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define3;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define4;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define5;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define6;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define7;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define8;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define9;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define10;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define11;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define12;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define13;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define14;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define15;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define16;
        internal DevExpress.Xpf.Grid.GridColumn col_wlcharge_name1;
        internal DevExpress.Xpf.Grid.GridColumn col_wlcharge_name2;
        internal DevExpress.Xpf.Grid.GridColumn col_wlcharge_name3;
        internal DevExpress.Xpf.Grid.GridColumn col_wlcharge_name4;
        internal DevExpress.Xpf.Grid.GridColumn col_wlcharge_name5;
        internal DevExpress.Xpf.Grid.GridColumn col_wlcharge_name6;
        internal DevExpress.Xpf.Grid.GridColumn col_wlcharge_name7;
        internal DevExpress.Xpf.Grid.GridColumn col_wlcharge_name8;
        internal DevExpress.Xpf.Grid.GridColumn col_data_created;
        internal DevExpress.Xpf.Grid.GridColumn col_data_creator;
        /// <summary>
        /// Owned by col_data_creator; cmbColDataUpdator is a separate instance for
        /// col_data_updater.
        /// </summary>
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbColDataCreator;
        internal DevExpress.Xpf.Grid.GridColumn col_data_updated;
        internal DevExpress.Xpf.Grid.GridColumn col_data_updater;
        /// <summary>
        /// Kept separate from cmbColDataCreator, so items given to one editor do not show up in the
        /// other.
        /// </summary>
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbColDataUpdator;
        internal DevExpress.Xpf.Grid.GridColumn col_taxptype;
        /// <summary>
        /// Like the other ComboBoxEditSettings fields, it is excluded by the reflection pass
        /// because it is not a GridColumn.
        /// </summary>
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbTaxptype;
        internal DevExpress.Xpf.Grid.GridColumn col_usesmartphone;
        internal DevExpress.Xpf.Grid.GridColumn col_place_nm;
        internal DevExpress.Xpf.Grid.GridColumn col_type_nm;
        internal DevExpress.Xpf.Grid.GridColumn col_ship_base_type_nm;
        internal DevExpress.Xpf.Grid.GridColumn col_tradestop_yn;
        internal DevExpress.Xpf.Grid.GridColumn col_headofferyn;
        internal DevExpress.Xpf.Grid.GridColumn col_hills_channel_nm;
        internal DevExpress.Xpf.Grid.GridColumn col_han_delivery_name;
        internal DevExpress.Xpf.Grid.GridColumn col_han_delivery_seq;
        internal DevExpress.Xpf.Grid.GridColumn col_han_deposit_amt;
        /// <summary>
        /// Made unbound with UnboundType String after the binding pass, so its cells are filled
        /// through dataGrid1_CustomUnboundColumnData, which is attached when dataGrid1 is created.
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_shopsyncyn_name;
        internal DevExpress.Xpf.Grid.GridColumn col_stockgroup;
        internal DevExpress.Xpf.Grid.GridColumn col_stockgroupname;
        internal DevExpress.Xpf.Grid.GridColumn col_quickorder_id;
        internal DevExpress.Xpf.Grid.GridColumn col_usequickorder;
        internal DevExpress.Xpf.Grid.GridColumn col_sms_ok;
        internal DevExpress.Xpf.Grid.GridColumn col_mail_ok;
        internal DevExpress.Xpf.Grid.GridColumn col_deli_free;
        internal DevExpress.Xpf.Grid.GridColumn col_per_biz_type;
        /// <summary>
        /// Owned only by col_per_biz_type and assigned right after that column is created.
        /// </summary>
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbPer_biz_type;
        internal DevExpress.Xpf.Grid.GridColumn col_mb_lv;
        /// <summary>
        /// Owned only by col_mb_lv and assigned right after that column is created.
        /// </summary>
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbMb_lv;
        /// <summary>
        /// Reads "cur_point" from the data source through the naming rule; it has no editor
        /// settings of its own.
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_cur_point;
        internal DevExpress.Xpf.Grid.GridColumn col_print_recvbl;
        /// <summary>
        /// Owned only by col_print_recvbl and assigned right after that column is created.
        /// </summary>
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbPrint_recvbl;
        internal DevExpress.Xpf.Grid.GridColumn col_oname;
        internal DevExpress.Xpf.Grid.GridColumn col_noprintamt;
        internal DevExpress.Xpf.Grid.GridColumn col_last_dealdate;
        internal DevExpress.Xpf.Grid.GridColumn col_last_dealdate2;
        internal DevExpress.Xpf.Grid.GridColumn col_brinelix_temp_allow;
        internal DevExpress.Xpf.Grid.GridColumn col_ms_doc_id;
        /// <summary>
        /// One of the three unbound string columns, so its values come from the unbound-data
        /// handler and not from a field called "ms_doc_status_name".
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_ms_doc_status_name;
        /// <summary>
        /// The third unbound string column; the same UnboundType assignment covers all three in a
        /// single statement.
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_lebj_autopricedc_name;
        /// <summary>
        /// Added last, so it is the rightmost column, and the view is created only after this call.
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_first_trading_date;
        /// <summary>
        /// Created last in InitializeComponent, after all columns. RowDoubleClick is attached
        /// before the view is set on dataGrid1.
        /// </summary>
        internal DevExpress.Xpf.Grid.TableView dataview;

        /// <summary>
        /// Builds the whole visual tree in code. The order of steps matters. dataGrid1 must exist
        /// before any AddColumn call, because AddColumn adds to dataGrid1.Columns and would throw a
        /// NullReferenceException otherwise. Columns and toolbar buttons appear in the order they
        /// are added, so moving a line moves it on screen.
        /// </summary>
        private void InitializeComponent()
        {
            backPanel = new System.Windows.Controls.DockPanel();

            // 버튼 영역
            var toolBar = new System.Windows.Controls.ToolBar();
            System.Windows.Controls.DockPanel.SetDock(toolBar, System.Windows.Controls.Dock.Top);
            backPanel.Children.Add(toolBar);

            btnQuery = AddButton(toolBar, btnQuery_Click);
            btnClose = AddButton(toolBar, btnClose_Click);
            btnAdd = AddButton(toolBar, btnAdd_Click);
            btnEdit = AddButton(toolBar, btnEdit_Click);
            btnDel = AddButton(toolBar, btnDel_Click);
            btnPrint = AddButton(toolBar, btnPrint_Click);
            btnExcel = AddButton(toolBar, btnExcel_Click);
            btnImport = AddButton(toolBar, btnImport_Click);
            btnCategory = AddButton(toolBar, btnCategory_Click);
            btnBasePoint = AddButton(toolBar, btnBasePoint_Click);
            btnOption = AddButton(toolBar, btnOption_Click);
            btnCopy = AddButton(toolBar, btnCopy_Click);
            btnRenlevikCustMatch = AddButton(toolBar, btnRenlevikCustMatch_Click);
            btnCustEditLog = AddButton(toolBar, btnCustEditLog_Click);
            btnOfficeXCustomerMoveBalanceManage = AddButton(toolBar, btnOfficeXCustomerMoveBalanceManage_Click);
            sepBrinelix = new System.Windows.Controls.Separator();
            toolBar.Items.Add(sepBrinelix);
            btnBrinelixCustSync = AddButton(toolBar, btnBrinelixCustSync_Click);
            btnFtpImgUpload = AddButton(toolBar, btnFtpImgUpload_Click);
            sepModuSign = new System.Windows.Controls.Separator();
            toolBar.Items.Add(sepModuSign);
            btnModuSign = AddButton(toolBar, btnModuSign_Click);
            sepLebj = new System.Windows.Controls.Separator();
            toolBar.Items.Add(sepLebj);
            btnLebjFirstTrading = AddButton(toolBar, btnLebjFirstTrading_Click);

            // 조회 조건 영역
            var findPanel = new System.Windows.Controls.WrapPanel();
            System.Windows.Controls.DockPanel.SetDock(findPanel, System.Windows.Controls.Dock.Top);
            backPanel.Children.Add(findPanel);

            cmbOffice = new MjWpfControls.MjComboBox();
            cmbOffice.SelectionChanged += cmbOffice_SelectionChanged;
            findPanel.Children.Add(cmbOffice);
            cmbOrderBY = new MjWpfControls.MjComboBox();
            cmbOrderBY.SelectionChanged += cmbOrderBY_SelectionChanged;
            findPanel.Children.Add(cmbOrderBY);
            cmbCustomerCategory = new DevExpress.Xpf.Editors.ComboBoxEdit();
            findPanel.Children.Add(cmbCustomerCategory);
            cmbCustomerCategory2 = new DevExpress.Xpf.Editors.ComboBoxEdit();
            findPanel.Children.Add(cmbCustomerCategory2);
            cmbCustomerCategory3 = new DevExpress.Xpf.Editors.ComboBoxEdit();
            findPanel.Children.Add(cmbCustomerCategory3);
            cmbCharge = new MjWpfControls.MjComboBox();
            findPanel.Children.Add(cmbCharge);
            fbEmployees = new J3Main.UserControls.FindBox { FindTypes = J3Main.UserControls.FindBox.FindBoxFindType.Employees };
            fbEmployees.AfterFind += fbEmployees_AfterFind;
            findPanel.Children.Add(fbEmployees);
            txtFind = new System.Windows.Controls.TextBox();
            txtFind.KeyDown += txtFind_KeyDown;
            findPanel.Children.Add(txtFind);
            btnFindSetup = new System.Windows.Controls.Button();
            btnFindSetup.Click += btnFindSetup_Click;
            findPanel.Children.Add(btnFindSetup);
            searchLimitBox = new J3Main.UserControls.SearchLimitBox();
            findPanel.Children.Add(searchLimitBox);
            cmbHideData = new MjWpfControls.MjComboBox();
            cmbHideData.Items.Add("전체");
            cmbHideData.Items.Add("보임");
            cmbHideData.Items.Add("숨김");
            cmbHideData.SelectionChanged += cmbHideData_SelectionChanged;
            findPanel.Children.Add(cmbHideData);
            chkViewRenlevik = new System.Windows.Controls.CheckBox();
            chkViewRenlevik.Click += chkViewRenlevik_Click;
            findPanel.Children.Add(chkViewRenlevik);
            chkHeadofferyn = new System.Windows.Controls.CheckBox();
            chkHeadofferyn.Click += chkHeadofferyn_Click;
            findPanel.Children.Add(chkHeadofferyn);
            rdoBuy = new System.Windows.Controls.RadioButton();
            rdoBuy.Click += rdoBuy_Click;
            findPanel.Children.Add(rdoBuy);
            rdoSale = new System.Windows.Controls.RadioButton();
            rdoSale.Click += rdoSale_Click;
            findPanel.Children.Add(rdoSale);
            rdoBoth = new System.Windows.Controls.RadioButton();
            rdoBoth.Click += rdoBoth_Click;
            findPanel.Children.Add(rdoBoth);

            // 건수 영역
            var countPanel = new System.Windows.Controls.StackPanel();
            countPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
            System.Windows.Controls.DockPanel.SetDock(countPanel, System.Windows.Controls.Dock.Top);
            backPanel.Children.Add(countPanel);

            txtDataCntAll = new System.Windows.Controls.TextBlock();
            countPanel.Children.Add(txtDataCntAll);
            txtBuyDataCntAll = new System.Windows.Controls.TextBlock();
            countPanel.Children.Add(txtBuyDataCntAll);
            txtSaleDataCntAll = new System.Windows.Controls.TextBlock();
            countPanel.Children.Add(txtSaleDataCntAll);
            txtBothDataCntAll = new System.Windows.Controls.TextBlock();
            countPanel.Children.Add(txtBothDataCntAll);
            txtDataCntActive = new System.Windows.Controls.TextBlock();
            countPanel.Children.Add(txtDataCntActive);

            // 그리드
            dataGrid1 = new MjWpfControls.MjDataGrid();
            dataGrid1.PreviewKeyDown += dataGrid1_PreviewKeyDown;
            dataGrid1.CustomUnboundColumnData += dataGrid1_CustomUnboundColumnData;
            backPanel.Children.Add(dataGrid1);

            col_code1 = AddColumn();
            col_code2 = AddColumn();
            col_comp_name = AddColumn();
            col_comp_alias = AddColumn();
            col_sale_dcrate = AddColumn();
            col_cust_cate_name = AddColumn();
            col_cust_cate2_name = AddColumn();
            col_cust_cate3_name = AddColumn();
            col_cust_cate_code_sgdream_name = AddColumn();
            col_ceo_name = AddColumn();
            col_charge_name = AddColumn();
            col_charge2_name = AddColumn();
            col_telno = AddColumn();
            col_telno2 = AddColumn();
            col_telno3 = AddColumn();
            col_telno4 = AddColumn();
            col_hpno = AddColumn();
            col_faxno = AddColumn();
            col_comp_sn = AddColumn();
            col_cur_bal = AddColumn();
            col_begin_arrear = AddColumn();
            col_begin_recvbl = AddColumn();
            col_cur_arrear = AddColumn();
            col_cur_recvbl = AddColumn();
            col_settlement_day = AddColumn();
            col_zipcode = AddColumn();
            col_addr_m = AddColumn();
            col_addr_d = AddColumn();
            col_biz_status = AddColumn();
            col_biz_item = AddColumn();
            col_buy_price_no = AddColumn();
            cmb_buy_price_no = new DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings();
            col_buy_price_no.EditSettings = cmb_buy_price_no;
            col_sale_price_no = AddColumn();
            cmb_sale_price_no = new DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings();
            col_sale_price_no.EditSettings = cmb_sale_price_no;
            col_vattype = AddColumn();
            col_email = AddColumn();
            col_login_id = AddColumn();
            col_remarks = AddColumn();
            col_memo = AddColumn();
            col_limit_amt = AddColumn();
            col_limit_amt_off_yn = AddColumn();
            col_min_order_amt = AddColumn();
            col_opendate = AddColumn();
            col_tax_charge_name = AddColumn();
            col_tax_charge_email = AddColumn();
            col_tax_charge_hpno = AddColumn();
            col_tax_charge_name2 = AddColumn();
            col_tax_charge_email2 = AddColumn();
            col_tax_charge_hpno2 = AddColumn();
            col_biztype = AddColumn();
            cmb_biztype = new DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings();
            col_biztype.EditSettings = cmb_biztype;
            col_acnt_code_sale = AddColumn();
            col_account_name_sale = AddColumn();
            col_acnt_code_buy = AddColumn();
            col_account_name_buy = AddColumn();
            col_acnt_code_dc_sale = AddColumn();
            col_account_name_dc_sale = AddColumn();
            col_acnt_code_dc_buy = AddColumn();
            col_account_name_dc_buy = AddColumn();
            col_smsnonuse_yn = AddColumn();
            col_cust_bankname = AddColumn();
            col_cust_bankbook = AddColumn();
            col_cust_accountholder = AddColumn();
            col_cust_bank_remarks = AddColumn();
            col_cms_bankname = AddColumn();
            col_cms_acntnumber = AddColumn();
            col_cms_accountholder = AddColumn();
            col_cms_bank_remarks = AddColumn();
            col_sub_comp_sn = AddColumn();
            col_user_define1 = AddColumn();
            col_user_define2 = AddColumn();
            col_user_define3 = AddColumn();
            col_user_define4 = AddColumn();
            col_user_define5 = AddColumn();
            col_user_define6 = AddColumn();
            col_user_define7 = AddColumn();
            col_user_define8 = AddColumn();
            col_user_define9 = AddColumn();
            col_user_define10 = AddColumn();
            col_user_define11 = AddColumn();
            col_user_define12 = AddColumn();
            col_user_define13 = AddColumn();
            col_user_define14 = AddColumn();
            col_user_define15 = AddColumn();
            col_user_define16 = AddColumn();
            col_wlcharge_name1 = AddColumn();
            col_wlcharge_name2 = AddColumn();
            col_wlcharge_name3 = AddColumn();
            col_wlcharge_name4 = AddColumn();
            col_wlcharge_name5 = AddColumn();
            col_wlcharge_name6 = AddColumn();
            col_wlcharge_name7 = AddColumn();
            col_wlcharge_name8 = AddColumn();
            col_data_created = AddColumn();
            col_data_creator = AddColumn();
            cmbColDataCreator = new DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings();
            col_data_creator.EditSettings = cmbColDataCreator;
            col_data_updated = AddColumn();
            col_data_updater = AddColumn();
            cmbColDataUpdator = new DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings();
            col_data_updater.EditSettings = cmbColDataUpdator;
            col_taxptype = AddColumn();
            cmbTaxptype = new DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings();
            col_taxptype.EditSettings = cmbTaxptype;
            col_usesmartphone = AddColumn();
            col_place_nm = AddColumn();
            col_type_nm = AddColumn();
            col_ship_base_type_nm = AddColumn();
            col_tradestop_yn = AddColumn();
            col_headofferyn = AddColumn();
            col_hills_channel_nm = AddColumn();
            col_han_delivery_name = AddColumn();
            col_han_delivery_seq = AddColumn();
            col_han_deposit_amt = AddColumn();
            col_shopsyncyn_name = AddColumn();
            col_stockgroup = AddColumn();
            col_stockgroupname = AddColumn();
            col_quickorder_id = AddColumn();
            col_usequickorder = AddColumn();
            col_sms_ok = AddColumn();
            col_mail_ok = AddColumn();
            col_deli_free = AddColumn();
            col_per_biz_type = AddColumn();
            cmbPer_biz_type = new DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings();
            col_per_biz_type.EditSettings = cmbPer_biz_type;
            col_mb_lv = AddColumn();
            cmbMb_lv = new DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings();
            col_mb_lv.EditSettings = cmbMb_lv;
            col_cur_point = AddColumn();
            col_print_recvbl = AddColumn();
            cmbPrint_recvbl = new DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings();
            col_print_recvbl.EditSettings = cmbPrint_recvbl;
            col_oname = AddColumn();
            col_noprintamt = AddColumn();
            col_last_dealdate = AddColumn();
            col_last_dealdate2 = AddColumn();
            col_brinelix_temp_allow = AddColumn();
            col_ms_doc_id = AddColumn();
            col_ms_doc_status_name = AddColumn();
            col_lebj_autopricedc_name = AddColumn();
            col_first_trading_date = AddColumn();

            dataview = new DevExpress.Xpf.Grid.TableView();
            dataview.RowDoubleClick += dataview_RowDoubleClick;
            dataGrid1.View = dataview;

            // 열 col_X의 필드는 X다. 화면이 채우는 열(_name으로 끝나는 상태/구분 표시)은 unbound로 둔다.
            foreach (var fi in GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
                if (fi.FieldType == typeof(DevExpress.Xpf.Grid.GridColumn) && fi.Name.StartsWith("col_"))
                    ((DevExpress.Xpf.Grid.GridColumn)fi.GetValue(this)).FieldName = fi.Name.Substring(4);
            col_shopsyncyn_name.UnboundType = col_ms_doc_status_name.UnboundType = col_lebj_autopricedc_name.UnboundType = DevExpress.Data.UnboundColumnType.String;

            Loaded += MdiChildCommon_Loaded;
            ContentRendered += MdiChildCommon_ContentRendered;
            Closing += MdiChildCommon_Closing;
            PreviewKeyDown += MdiChildCommon_PreviewKeyDown;
            Content = backPanel;
        }

        /// <summary>
        /// Creates a toolbar button with its click handler attached before it is added. Each call
        /// appends, so call order is toolbar order. The handler is never detached, so it lives as
        /// long as the button.
        /// </summary>
        private System.Windows.Controls.Button AddButton(System.Windows.Controls.ToolBar toolBar, RoutedEventHandler handler)
        {
            var button = new System.Windows.Controls.Button();
            // The handler is attached before the button joins the toolbar, so the button can be
            // clicked only after it has a handler.
            button.Click += handler;
            // Items.Add appends, so for example the third call puts its button third on the
            // toolbar, and separators added in between keep their place.
            toolBar.Items.Add(button);
            return button;
        }

        /// <summary>
        /// Appends a new column to dataGrid1 and returns it. dataGrid1 must already be assigned.
        /// Each call adds a distinct column, so calling it twice for one field yields two columns.
        /// </summary>
        private DevExpress.Xpf.Grid.GridColumn AddColumn()
        {
            var column = new DevExpress.Xpf.Grid.GridColumn();
            // The column is added with no FieldName. That is set later, when the reflection pass
            // matches the field the caller stores this column in.
            dataGrid1.Columns.Add(column);
            return column;
        }

        #endregion : Layout :
    }
}
