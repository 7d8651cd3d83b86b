/*
 * Lists sale or purchase orders that match the chosen dates, customer, employee, product or
 * category, outstanding state and publish state, shows the lines of the focused order, and prints
 * the selected orders as one document each. The constructor picks the master and detail tables by
 * BizMode. Window_Loaded runs shared setup and InitControls, and ContentRendered runs the first
 * RefreshSheet; moving the focus in the master grid drives RefreshSheet2 for the detail grid. When
 * the weblink addon is on and a product or category filter is set, RefreshSheet first offers to
 * move the matching lines of partly matching orders into new orders (SetSearchProdNewOrder,
 * NewOrderData, DataMoveMaster, DataMoveDetail). It then lists only orders whose every line
 * matches. Filter choices persist in the per-user form config and printer choices persist in
 * application settings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Linq;
using System.Printing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using Clipboard = System.Windows.Clipboard;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;

namespace J3Main
{
    /// <summary>
    /// 발주서다중인쇄창.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleOrderMultiPrintWindow : Window
    {
        #region Fields

        /// <summary>
        /// Master and detail table names, fixed once in the constructor by BizMode and spliced
        /// directly into every SQL string built here.
        /// </summary>
        private readonly string MST_TABLE_NAME;
        private readonly string DET_TABLE_NAME;

        /// <summary>
        /// Result of the last RefreshSheet, bound to dataGrid1; it is disposed and replaced on each
        /// query, and btnPrint_Click clones its schema to hold the selected rows.
        /// </summary>
        private DataTable m_dtMast;
        /// <summary>
        /// Lines of the currently focused order, bound to dataGrid2; ClearDetailGrids empties it
        /// and RefreshSheet2_1 replaces it.
        /// </summary>
        private DataTable m_dtDet;

        private BizMode m_bizMode;
        /// <summary>
        /// Per-user form settings keyed by class name and biz mode; they hold the saved row-limit
        /// radio and combo indexes, and the grid settings in m_cfgGrid are looked up through its
        /// ID.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Customer passed in by the caller; a nonzero code pre-fills the customer finder in
        /// InitControls so the first query is already limited to it.
        /// </summary>
        private int m_iCcode;
        private string m_sCname;

        private SaleOrderMstTable m_dbMst;
        private SaleOrderDetTable m_dbDet;

        #endregion

        #region Constructor

        /// <summary>
        /// Takes the biz mode that decides which tables are read, plus an optional customer used
        /// only as the initial filter.
        /// </summary>
        public SaleOrderMultiPrintWindow(BizMode _bizMode, int _ccode, string _cname)
        {
            this.InitializeComponent();

            // -1 means no order was chosen; only DataSelect replaces it before closing with a true
            // DialogResult.
            this.ResultMasterIdx = -1;

            m_bizMode = _bizMode;
            // BUY selects the buy_ord tables and its own title; every other mode falls to the
            // sale_ord tables.
            if (m_bizMode == BizMode.BUY)
            {
                this.Title = Properties.Resources.Str04267;
                this.Name = BizMode.BUY.ToString();

                MST_TABLE_NAME = "buy_ord_m";
                DET_TABLE_NAME = "buy_ord_d";
            }
            else
            {
                this.Name = BizMode.SALE.ToString();

                MST_TABLE_NAME = "sale_ord_m";
                DET_TABLE_NAME = "sale_ord_d";
            }

            // The key is the class name, an underscore and the enum name, for example
            // SaleOrderMultiPrintWindow_SALE, so buy and sale screens keep separate filter
            // settings.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizMode, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_iCcode = _ccode;
            m_sCname = _cname;

            m_dbMst = new SaleOrderMstTable(GVar.Db, m_bizMode);
            m_dbDet = new SaleOrderDetTable(GVar.Db, m_bizMode, BelnenorMakeType.BASIC);
        }

        #endregion

        #region Properties

        //추가창 오픈용
        public int ResultMasterIdx { get; private set; }

        #endregion

        #region Event Handler

        /// <summary>
        /// A false result from the shared window setup or from InitControls closes the window
        /// before any query runs.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }

            if (InitControls() == false)
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// 창이 윈도우에 렌더될 무렵에 한번만 호출
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The first query runs here instead of in Loaded, after InitControls has restored the
            // saved filters and printer choices.
            RefreshSheet();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saves form state through the shared helper and then the master grid column layout,
            // so both are restored next time.
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Esc and F5 act only with no modifier key held, and they go through PerformClick so the
        /// same button handlers run as for a mouse click.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(this.btnClose);

                            e.Handled = true;
                        }
                    }
                    break;
                case Key.F5:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(this.btnQuery);

                            e.Handled = true;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A null new item means the grid has no focused row, so the detail grid is emptied instead
        /// of queried.
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (e.NewItem == null)
            {
                ClearDetailGrids();
            }
            else
            {
                RefreshSheet2(e.NewItem as DataRowView);
            }
        }

        /// <summary>
        /// Fills the unbound status column for each detail row from fields that RefreshSheet2_1
        /// selects. A positive remainder gives 미납, else cancel_qty at least qty gives 취소, else 완납.
        /// Example: qty 10, remainder 3 → 미납; qty 10, cancel 10, remainder 0 → 취소; qty 10, cancel
        /// 0, remainder 0 → 완납.
        /// </summary>
        private void dataGrid2_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            if (e.IsGetData == true && e.Column == col2_ord_status)
            {
                string sOrderStatus = string.Empty;

                // A null qty leaves the status as an empty string; a null remainder counts as 0.
                if (e.GetListSourceFieldValue("qty") != DBNull.Value)
                {
                    double qty = Convert.ToDouble(e.GetListSourceFieldValue("qty"));
                    double cancel_qty = Convert.ToDouble(e.GetListSourceFieldValue("cancel_qty"));
                    double rem_qty = (e.GetListSourceFieldValue("remainder_qty") == DBNull.Value) ? 0 : Convert.ToDouble(e.GetListSourceFieldValue("remainder_qty"));

                    if (rem_qty > 0)
                        sOrderStatus = Properties.Resources.Str00491;              // 미납
                    else if (cancel_qty >= qty)
                        sOrderStatus = Properties.Resources.Str00488;              // 취소
                    else
                        sOrderStatus = Properties.Resources.Str00495;              // 완납
                }

                e.Value = sOrderStatus;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet(); 
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            DataSelect();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Stores 1 when rdoLimit1 is checked and 0 otherwise; RefreshSheet adds the 10-row limit
        /// only while rdoLimit0 is checked.
        /// </summary>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            int index = 0;
            if (rdoLimit1.IsChecked == true)
                index = 1;

            //조회건수 설정 저장
            m_cfgForm.SetValue("rdoLimit_Index", index.ToString());

            ControlsUtil.PerformClick(this.btnQuery);
        }

        /// <summary>
        /// An empty RemovedItems means the first selection, such as the one InitControls sets, so
        /// no query is fired for it.
        /// </summary>
        private void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            ControlsUtil.PerformClick(this.btnQuery);
        }

        /// <summary>
        /// Enter runs the query and puts focus back in the text box; any other key is passed to the
        /// shared focus-moving helper.
        /// </summary>
        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
                textBox.Focus();
                return;
            }
            ControlsUtil.MyMoveFocus(sender, e);
        }

        /// <summary>
        /// Re-queries only after a successful find, so a cancelled lookup keeps the current list.
        /// </summary>
        private void fb_AfterFind(object sender, bool succ)
        {
            if (succ == false)
                return;

            ControlsUtil.PerformClick(this.btnQuery);
        }
        #endregion

        #region Custom Methods

        /// <summary>
        /// Restores saved filters, sets defaults and configures both grids and the printer lists.
        /// It returns true on every path shown, but Window_Loaded still checks the result.
        /// </summary>
        private bool InitControls()
        {
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL);

            //조회조건 저장 복원
            if (m_cfgForm.GetValue("rdoLimit_Index", "0") == "1")
                this.rdoLimit1.IsChecked = true;

            // The default range runs from yesterday to today: ToDay sets both ends and the start
            // is then moved back one day.
            termDate.ToDay();
            termDate.SelectedDate1 = DateTime.Now.AddDays(-1);

            // Both finders allow multi-select, which fills ResultMutiCode; RefreshSheet and
            // GetPcodeSearchQuery treat that differently from a single Code.
            CustomersFindWindow.Params fbcparam = new CustomersFindWindow.Params("");
            fbcparam.BizMode = m_bizMode;
            fbcparam.IsAllowMultiSelect = true;
            this.fbCustomer.Parms = fbcparam;

            ProductFindWindow.Params fbpparam = new ProductFindWindow.Params("");
            fbpparam.IsAllowMultiSelect = true;
            fbpparam.IsMultiQtyView = false;
            this.fbProduct.Parms = fbpparam;

            InitSpread();
            InitSpread2();

            //매입일때 
            if (m_bizMode == BizMode.BUY && GVar.Auth.IsShowBuyPrice == false)
                dataGrid1.SetColumnHidden("sumtot", true);


            // Index 0 to 3 here must match the cases of the employee switch in RefreshSheet:
            // customer charge, order charge, order delivery charge and customer second charge.
            List<KeyValuePair<int, string>> ffff = new List<KeyValuePair<int, string>>();

            ffff.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str02132));
            ffff.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str04983));
            ffff.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str00479));
            ffff.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str05646));
            this.CmbUserType.ItemsSource = ffff;
            // The saved value is parsed with int.Parse, so the stored string has to be a whole
            // number; the default is 0.
            this.CmbUserType.SelectedIndex = int.Parse(m_cfgForm.GetValue("주문다중인쇄_담당자구분", "0"));

            // Indexes 0, 1 and 2 map to all, outstanding and fully delivered; RefreshSheet and
            // GetPcodeSearchQuery turn 1 and 2 into HAVING clauses.
            List<KeyValuePair<int, string>> f3f = new List<KeyValuePair<int, string>>();
            f3f.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));              // 전체
            f3f.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00491));              // 미납
            f3f.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str00495));              // 완납
            this.cmbRemainder.ItemsSource = f3f;
            this.cmbRemainder.SelectedIndex = int.Parse(m_cfgForm.GetValue("수주다중인쇄_미납상태", "0").ToString()); ;

            // Indexes 1 and 2 become print_yn values 0 and 1 in RefreshSheet (index minus one),
            // and index 0 adds no condition.
            List<KeyValuePair<int, string>> f4f = new List<KeyValuePair<int, string>>();
            f4f.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));              // 전체
            f4f.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00022));              // 미발행
            f4f.Add(new KeyValuePair<int, string>(2, "발행"));
            this.cmbPublishYN.ItemsSource = f4f;
            this.cmbPublishYN.SelectedIndex = int.Parse(m_cfgForm.GetValue("수주다중인쇄_발행여부", "0").ToString()); ;

            // A zero customer code means no customer preset.
            if (m_iCcode != 0)
            {
                this.fbCustomer.SetTextCode(m_iCcode, m_sCname);
            }

            // Runs last so the printer combos are filled before the window can print.
            SetPrint();
            
            return true;
        }

        /// <summary>
        /// Fills both printer combos with installed printer names and selects the saved printer for
        /// normal orders and for new_midx orders. A blank saved name falls back to the system
        /// default queue.
        /// </summary>
        private void SetPrint()
        {
            string defaultPrinter = String.Empty;

            // The same list goes into both combos, so each order type can be routed to any
            // installed printer.
            foreach (String printer in PrinterSettings.InstalledPrinters)
            {
                cmbPrint_Setting.Items.Add(printer);
                cmbPrint_Setting2.Items.Add(printer);
            }

            //Set default printer name
            if (GMod.DrivePrintYn())
            {
                LocalPrintServer defPrintServer = new LocalPrintServer();
                PrintQueue defq = defPrintServer.DefaultPrintQueue;
                defaultPrinter = defq.FullName;
            }
            // Setting SelectedItem here fires the SelectionChanged handlers with no removed items,
            // so they do not write the setting back.
            if (Settings.Default.Printer_Order1 == "")
            {
                cmbPrint_Setting.SelectedItem = defaultPrinter;
            }
            else
            {
                cmbPrint_Setting.SelectedItem = Settings.Default.Printer_Order1;
            }


            if (Settings.Default.Printer_Order2 == "")
            {
                cmbPrint_Setting2.SelectedItem = defaultPrinter;
            }
            else
            {
                cmbPrint_Setting2.SelectedItem = Settings.Default.Printer_Order2;
            }

        }

        /// <summary>
        /// Applies the saved grid style, feeds the employee list to the creator and updater combo
        /// columns, and sets decimal places for the total columns from company config.
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);

            //콤보박스 항목 채우기
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db); //담당자
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db); //담당자

            dataGrid1.SetColumnTypeNumber("sumqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("sumtot", GVar.ConfigDB.OptAmtDecNum);
        }
        /// <summary>
        /// Hides box, pack and piece columns unless box use is enabled and the bowl column unless
        /// bowl use is enabled. It then styles the detail grid and sets number formats; box, bowl
        /// and piece counts show no decimals.
        /// </summary>
        private void InitSpread2()
        {
            dataGrid2.SetColumnHidden("packqty", !GVar.IsBoxUse);
            dataGrid2.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid2.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid2.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            dataGrid2.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);

            dataGrid2.SetColumnTypeNumber("box_qty", 0);
            dataGrid2.SetColumnTypeNumber("bowl_qty", 0);
            dataGrid2.SetColumnTypeNumber("pce_qty", 0);
            dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid2.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("remainder_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("delivery_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("cancel_qty", GVar.ConfigDB.OptQtyDecNum);
        }

        /// <summary>
        /// 조회된 주문 데이터로 신규 주문 생성
        /// </summary>
        /// <param name="dt_p"></param>
        /// <param name="bDelOrdDetdata"></param>
        private bool NewOrderData(DataTable dt_p, bool bDelOrdDetdata = false)
        {

            string sOldMidx = string.Empty;
            int mastIndex;
            ProgressDialog ppd = new ProgressDialog();
            // The progress maximum is the row count, while Increase is called once per order
            // group.
            ppd.Show(this.Owner, Properties.Resources.Str05330, dt_p.Rows.Count);


            for (int i = 0; i < dt_p.Rows.Count; i++)
            {
                DataRow dr = dt_p.Rows[i];
                // The first row of each midx group supplies the header fields for the new master
                // row.
                if (sOldMidx != dr["midx"].ToString())
                {
                    sOldMidx = dr["midx"].ToString();

                    DataTable dtMast;
                    DataRow drMast;
                    TableBase _dbMst;

                    _dbMst = new SaleOrderMstTable(GVar.Db, m_bizMode);
                    dtMast = GVar.Db.GetEmptyDataTable(_dbMst.TableName);

                    drMast = _dbMst.GetNewRow(dtMast);


                    // new_midx = 1 marks the copy; RefreshSheet shows such orders as the second
                    // print number and sorts them first, and btnPrint_Click sends them to the
                    // second printer.
                    if(bDelOrdDetdata)
                        drMast["new_midx"] = 1;

                    mastIndex = DataMoveMaster(_dbMst, drMast, dr);

                    // Any failure shows a message, closes the progress dialog and returns false;
                    // orders already written in earlier iterations are not undone here.
                    if (mastIndex == -1)
                    {
                        MessageBox.Show(Properties.Resources.Str05329);
                        ppd.Close();
                        return false;
                    }


                    DataRow[] drDet;
                    //1번씩 검색하기
                    drDet = dt_p.Select("midx = " + sOldMidx);


                    TableBase _dbDet;
                    _dbDet = new SaleOrderDetTable(GVar.Db, m_bizMode, BelnenorMakeType.BASIC); 

                    if (!DataMoveDetail(mastIndex, drMast, _dbDet, drDet, bDelOrdDetdata))
                    {
                        MessageBox.Show(Properties.Resources.Str05329);
                        ppd.Close();
                        return false;
                    }

                    //읽었던 주문 상세 삭제하기
                    if(bDelOrdDetdata)
                    {
                        foreach (DataRow dr2 in drDet)
                        {
                            if (!_dbDet.DeleteRow(sOldMidx, dr2["seq"].ToString(), true))
                            {
                                MessageBox.Show(Properties.Resources.Str05331);
                                ppd.Close();
                                return false;
                            }
                        }
                    }


                    ppd.Increase();
                    // Skips the rest of this group: with rows for midx 5, 5, 5, 8 the first group
                    // sets i to 0 + 3 - 1 = 2, and the loop's i++ then lands on 3, the first row
                    // of midx 8.
                    i = i + drDet.Length - 1; //내부에서 한번씩 검색하기때문에
                }

            }

            ppd.Close();
            return true;
        }

        /// <summary>
        /// 주문 마스터 복사 저장
        /// </summary>
        /// <param name="_dbMst"></param>
        /// <param name="_dtRowMst"></param>
        /// <param name="_insRowMst"></param>
        private int DataMoveMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _insRowMst)
        {

            _dtRowMst["orddate"] = _insRowMst["orddate"];               // 주문일자
            _dtRowMst["deliverydate"] = _insRowMst["deliverydate"];     // 납기일자
            _dtRowMst["ccode"] = _insRowMst["ccode"];                   // 거래처코드
            _dtRowMst["ocode"] = _insRowMst["ocode"];                   // 지사코드


            _dtRowMst["charge_code"] = _insRowMst["charge_code"];       // 담당자코드
            // The new order is tagged with its own input path instead of the source order's
            // input_type.
            _dtRowMst["input_type"] = DataInputPath.PRODUCTNEWORDER;    // 입력경로
            _dtRowMst["gcode"] = _insRowMst["gcode"];                   // 창고코드
            _dtRowMst["remarks"] = _insRowMst["remarks"];

            _dtRowMst["consignee_name"] = _insRowMst["consignee_name"];
            _dtRowMst["tracking_number"] = _insRowMst["tracking_number"];
            _dtRowMst["consignee_telno"] = _insRowMst["consignee_telno"];
            _dtRowMst["consignee_hpno"] = _insRowMst["consignee_hpno"];
            _dtRowMst["consignee_zipcode"] = _insRowMst["consignee_zipcode"];
            _dtRowMst["consignee_addr_m"] = _insRowMst["consignee_addr_m"];
            _dtRowMst["consignee_addr_d"] = _insRowMst["consignee_addr_d"];
            _dtRowMst["transport_msg"] = _insRowMst["transport_msg"];




            // Creator and updater become the current user, while the creation time is carried over
            // from the source order.
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;        // 데이터 작성자
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;        // 데이터 갱신자
            _dtRowMst["data_created"] = _insRowMst["data_created"];     // 데이터 작성시간

            // charge_code_delivery is only copied under the weblink addon, which is also the only
            // case where the new-order query selects it.
            if (GVar.ConfigDB.AddonWeblink)
                _dtRowMst["charge_code_delivery"] = _insRowMst["charge_code_delivery"];                   // 배송담당


            // A specific validation message from the table object is preferred; the generic
            // resource message is shown only when it is empty.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != String.Empty)
                {
                    MessageBox.Show(_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return -1;
            }

            ((SaleOrderMstTable)_dbMst).isOldCreated = true;
            if (_dbMst.InsertRow(_dtRowMst, true) == false)
            {
                return -1;
            }
            ((SaleOrderMstTable)_dbMst).isOldCreated = false;

            // The new key is read back from the row after InsertRow, so the insert must have
            // filled midx into it.
            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// 주문 상세 복사 저장
        /// </summary>
        /// <param name="_mastIndex"></param>
        /// <param name="_dtRowMst"></param>
        /// <param name="_dbDet"></param>
        /// <param name="_detRows"></param>
        /// <param name="_bDelOrdDetdata"></param>
        private bool DataMoveDetail(int _mastIndex, DataRow _dtRowMst, TableBase _dbDet, DataRow[] _detRows, bool _bDelOrdDetdata = false)
        {
            DataTable dtDetailGridRaw = GVar.Db.GetEmptyDataTable(_dbDet.TableName);
            // Only these columns plus fish_qty under the weblink addon are copied; the shipping
            // and cancel progress columns are handled by the UPDATE further down.
            string[] sCopyRow = new string[] { "pcode", "pname", "pnorm", "qty", "price", "sup_amt", "vat", "dc", "tot_amt", "tax_type", "box_qty", "bowl_qty", "pce_qty", "remarks", "data_created" };

            for (int i = 0; i < _detRows.Length; i++)
            {
                DataRow newRow = _dbDet.GetNewRow(dtDetailGridRaw);
                for (int j = 0; j < sCopyRow.Length; j++)
                {
                    newRow[sCopyRow[j]] = _detRows[i][sCopyRow[j]];
                }

                if (GVar.ConfigDB.AddonWeblink)
                    newRow["fish_qty"] = _detRows[i]["fish_qty"];

                newRow["midx"] = _mastIndex;
                // seq is renumbered by position, so source lines with seq 2, 5 and 7 become 1, 2
                // and 3 in the new order.
                newRow["seq"] = i + 1;

                newRow["input_type"] = DataInputPath.PRODUCTNEWORDER;   // 입력경로

                newRow["data_creator"] = GVar.LoginUser.UserCode;       // 데이터 작성자
                newRow["data_updater"] = GVar.LoginUser.UserCode;       // 데이터 갱신자

                //입력값이 유효한지 체크
                if (!_dbDet.IsValidInput(SaveMode.ADDNEW, newRow))
                {
                    if (_dbDet.LastInvalidErrMessage != String.Empty)
                    {
                        MessageBox.Show(_dbDet.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                    return false;
                }

                //신규로 입력
                ((SaleOrderDetTable)_dbDet).isOldCreated = true;
                // The master row is passed along with the line, and isOldCreated brackets the
                // insert the same way as in DataMoveMaster.
                if (_dbDet.InsertRow(newRow, _dtRowMst, true, false) == false)
                {
                    return false;
                }
                ((SaleOrderDetTable)_dbDet).isOldCreated = false;

                //불러온 주문의 수량 정보를 옮겨준다
                if (_bDelOrdDetdata)
                {
                    StringBuilder query = new StringBuilder();

                    query.AppendFormat("UPDATE {0} SET ", this.DET_TABLE_NAME);
                    query.AppendFormat("out_tot_qty = {0}", _detRows[i]["out_tot_qty"]);
                    query.AppendFormat(", delivery_qty = {0}", _detRows[i]["delivery_qty"]);
                    query.AppendFormat(", cancel_qty = {0}", _detRows[i]["cancel_qty"]);
                    query.AppendFormat(", keep_qty = {0}", _detRows[i]["keep_qty"]);
                    query.AppendFormat(", delay_qty = {0}", _detRows[i]["delay_qty"]);

                    query.AppendFormat(" WHERE midx = {0} AND seq = {1}", newRow["midx"], newRow["seq"]);


                    // An update that touches no row counts as a failure, as does an error reported
                    // as zero or less.
                    if (GVar.Db.ExecuteNonQuery(query.ToString()) <= 0)
                    {
                        return false;
                    }
                }


            }

            return true;

        }

        /// <summary>
        /// 조회에 해당 midx 를 찾는 공통 상품코드 조건 쿼리
        /// 신규주문 true, false는 조회
        /// </summary>
        /// <param name="_sWHERE"></param>
        /// <param name="bNewOrder"></param>
        private string GetPcodeSearchQuery(string _sWHERE, bool bNewOrder)
        {
            string sQ = string.Empty;

            if(bNewOrder)
            {
                sQ = sQ + " SELECT m.orddate, m.deliverydate, m.ccode, m.ocode, m.charge_code";
                sQ = sQ + ", m.input_type, m.gcode, m.remarks, m.consignee_name, m.tracking_number";
                sQ = sQ + ", m.consignee_telno, m.consignee_hpno, m.consignee_zipcode, m.consignee_addr_m, m.consignee_addr_d";
                sQ = sQ + ", m.transport_msg";
                if (GVar.ConfigDB.AddonWeblink)
                {
                    sQ = sQ + ", m.charge_code_delivery";
                    sQ = sQ + ", m.new_midx";
                }

                sQ = sQ + ", d.* FROM ";
                // The outer query joins master and detail again so the new orders get all detail
                // columns through d.*.
                sQ = sQ + this.MST_TABLE_NAME + " AS m INNER JOIN " + this.DET_TABLE_NAME + " AS d ON m.midx = d.midx";

                // The category tables are joined only when a category is chosen, because only then
                // does the outer filter refer to pc.
                if (this.cmbProductCategory.SelectedIndex > 0)
                {
                    sQ = sQ + " INNER JOIN product_m AS p ON d.pcode = p.code";
                    sQ = sQ + " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
                }



                // sub query 부분

                sQ = sQ + " WHERE m.midx IN (";
                sQ = sQ + @" SELECT pmidx.midx ";
                // Subquery a counts, per order, the lines that pass _sWHERE, which already
                // contains the date, customer, office, employee, product and publish filters.
                sQ = sQ + @" FROM (SELECT a.midx, a.cnt_p, b.cnt_all";


                sQ = sQ + @"  FROM 
                                                        (SELECT m.midx, count(*) AS cnt_p 
                                                        FROM " + this.MST_TABLE_NAME + " AS m";
                sQ = sQ + @"    INNER JOIN " + this.DET_TABLE_NAME + " AS d ON m.midx = d.midx";
                sQ = sQ + @"    INNER JOIN customers AS c ON m.ccode = c.code";

                  sQ = sQ + @"    INNER JOIN product_m AS p ON d.pcode = p.code";

                if (this.cmbProductCategory.SelectedIndex > 0)
                {
                    sQ = sQ + @"    INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
                }


                // _sWHERE starts with WHERE, so it is spliced in right after the joins and before
                // GROUP BY.
                sQ = sQ + _sWHERE;


                sQ = sQ + @" GROUP BY m.midx 

                                                       ) AS a";

                // Subquery b counts all lines (cnt_all) of each order that has at least one line
                // passing _sWHERE; its inner part also counts lines still outstanding (qty minus
                // out_tot_qty above zero) as sumwcnt.
                sQ = sQ + @" 
                    INNER JOIN (

                                             SELECT a.midx, count(*) as cnt_all
                                             FROM " + this.DET_TABLE_NAME + @" AS a 
                                             INNER JOIN (
                                                     SELECT m.midx, SUM(IF((d.qty - d.out_tot_qty) > 0, 1, 0)) AS sumwcnt
                                                        FROM " + this.MST_TABLE_NAME + " AS m";
                sQ = sQ + @"    INNER JOIN " + this.DET_TABLE_NAME + " AS d ON m.midx = d.midx";
                sQ = sQ + @"    INNER JOIN customers AS c ON m.ccode = c.code";



                sQ = sQ + @"    INNER JOIN product_m AS p ON d.pcode = p.code";

                if (this.cmbProductCategory.SelectedIndex > 0)
                {
                    sQ = sQ + @"    INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
                }

                sQ = sQ + _sWHERE;

                sQ = sQ + @" GROUP BY m.midx";

                // Outstanding keeps orders with at least one matching outstanding line; fully
                // delivered keeps orders with none.
                if (this.cmbRemainder.SelectedIndex == 1)
                {
                    sQ = sQ + @" HAVING sumwcnt > 0 ";
                }
                else if (this.cmbRemainder.SelectedIndex == 2)
                {
                    sQ = sQ + @" HAVING sumwcnt <= 0";
                }


                sQ = sQ + @"                                     ) AS b on a.midx = b.midx";
                sQ = sQ + @"                                     GROUP BY a.midx";
                sQ = sQ + @"                              ) AS b on a.midx = b.midx";
                sQ = sQ + @"                  ) AS pmidx ";
                sQ = sQ + @"   WHERE pmidx.cnt_p <> pmidx.cnt_all)";

                // 상품코드 조건검색 조회 조건 추가
                if (fbProduct.ResultMutiCode == null || fbProduct.ResultMutiCode == "")
                {
                    if (this.fbProduct.Code != string.Empty)
                        sQ = sQ + @" AND d.pcode = '" + fbProduct.Code.Replace("'", "''") + "'";
                    else
                    {
                        if (this.cmbProductCategory.SelectedIndex > 0)
                        {
                            sQ = sQ + @" AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString().Replace("'", "''") + "%'";
                        }
                    }
                }
                else
                {
                    sQ = sQ + @" AND d.pcode " + fbProduct.ResultMutiCode;
                }


                sQ = sQ + @" ORDER BY m.midx, d.seq";
            }
            else
            {
                sQ = @" SELECT pmidx.midx 
                    FROM (SELECT a.midx, a.cnt_p, b.cnt_all";


                sQ = sQ + @"  FROM 
                                                        (SELECT m.midx, count(*) AS cnt_p 
                                                        FROM " + this.MST_TABLE_NAME + " AS m";
                sQ = sQ + @"    INNER JOIN " + this.DET_TABLE_NAME + " AS d ON m.midx = d.midx";
                sQ = sQ + @"    INNER JOIN customers AS c ON m.ccode = c.code";


                sQ = sQ + @"    INNER JOIN product_m AS p ON d.pcode = p.code";

                if (this.cmbProductCategory.SelectedIndex > 0)
                {
                    sQ = sQ + @"    INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
                }
                sQ = sQ + _sWHERE;


                sQ = sQ + @" GROUP BY m.midx 

                                                       ) AS a";

                sQ = sQ + @" 
                    INNER JOIN (

                                             SELECT a.midx, count(*) as cnt_all
                                             FROM " + this.DET_TABLE_NAME + @" AS a 
                                             INNER JOIN (
                                                     SELECT m.midx, SUM(IF((d.qty - d.out_tot_qty) > 0, 1, 0)) AS sumwcnt
                                                        FROM " + this.MST_TABLE_NAME + " AS m";
                sQ = sQ + @"    INNER JOIN " + this.DET_TABLE_NAME + " AS d ON m.midx = d.midx";
                sQ = sQ + @"    INNER JOIN customers AS c ON m.ccode = c.code";



                sQ = sQ + @"    INNER JOIN product_m AS p ON d.pcode = p.code";
                if (this.cmbProductCategory.SelectedIndex > 0)
                {
                    sQ = sQ + @"    INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
                }
                sQ = sQ + _sWHERE;


                sQ = sQ + @" GROUP BY m.midx";

                if (this.cmbRemainder.SelectedIndex == 1)
                {
                    sQ = sQ + @" HAVING sumwcnt > 0 ";
                }
                else if (this.cmbRemainder.SelectedIndex == 2)
                {
                    sQ = sQ + @" HAVING sumwcnt <= 0";
                }


                sQ = sQ + @"                                     ) AS b on a.midx = b.midx";
                sQ = sQ + @"                                     GROUP BY a.midx";
                sQ = sQ + @"                              ) AS b on a.midx = b.midx";
                sQ = sQ + @"                  ) AS pmidx ";
                sQ = sQ + @"   WHERE pmidx.cnt_p = pmidx.cnt_all";

            }
            return sQ;

        }

        /// <summary>
        /// Runs the new-order query and, if any partly matching orders exist, asks the user before
        /// moving their matching lines into new orders. After that it refreshes the order entry
        /// panel.
        /// </summary>
        private void SetSearchProdNewOrder(string _sWHERE)
        {
            string sQ = string.Empty;
            sQ = GetPcodeSearchQuery(_sWHERE, true);

            DataTable dt = GVar.Db.GetDataTable(sQ);
            if (dt != null && dt.Rows.Count > 0)
            {
                string sMsg = Properties.Resources.Str06757 + "\n\n";
                sMsg += Properties.Resources.Str05545;
                if (MsgBox.ShowYesNo(this, sMsg) == MessageBoxResult.Yes)
                {
                    // true removes the moved lines from the source orders, so a later list query
                    // sees each new order as fully matching.
                    if (!NewOrderData(dt, true))
                        return;

                    // The order entry panel is found by its tag, for example SaleOrderSaveUC_SALE;
                    // if that panel is not open the refresh is skipped.
                    string sTabName = string.Format("{0}_{1}", "SaleOrderSaveUC", this.m_bizMode);
                    SaleOrderSaveUC uc = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(sTabName) as SaleOrderSaveUC; //주문입력

                    if (uc == null)
                        return;
                    uc.RefreshDataTable(uc.MasterIndex, false);
                }
            }

        }

        /// <summary>
        /// Builds one WHERE clause (sbKey) from all filters, runs the aggregated order query and
        /// binds it to the master grid. Under the weblink addon with a product or category filter,
        /// it first runs the new-order offer. It then keeps only orders whose every line matches
        /// the filter.
        /// </summary>
        private void RefreshSheet()
        {
            string sQ = string.Empty;

            string sOver = string.Empty;

            //키 생성
            StringBuilder sbKey = new StringBuilder();

            //날짜
            string[] arrDate = new string[] { "m.orddate", "m.deliverydate" };
            // cmbDateType index 0 filters on order date and 1 on delivery date; the range bounds
            // are the date control's text values.
            sbKey.AppendFormat(" WHERE {0} BETWEEN '{1}' AND '{2}'",
                arrDate[cmbDateType.SelectedIndex],
                termDate.Text1,
                termDate.Text2);


            //판매처제한
            if (this.fbCustomer.Code != string.Empty)
            {
                // A single customer code is quoted with quotes doubled; a multi-select result is
                // appended as a ready-made predicate.
                if (fbCustomer.ResultMutiCode == "" || fbCustomer.ResultMutiCode == null)
                {
                    sbKey.AppendFormat(" AND m.ccode = '{0}'", fbCustomer.Code.Replace("'", "''"));
                }
                else
                {
                    sbKey.AppendFormat(" AND m.ccode {0}", fbCustomer.ResultMutiCode);
                }
            }

            //지사제한

            sbKey.AppendFormat(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);

            // 담당자
            if (this.fbEmployees.Code != string.Empty)
            {
                // The employee field is compared against one of four columns depending on
                // CmbUserType; an index outside 0 to 3 adds no condition.
                switch (this.CmbUserType.SelectedIndex)
                {
                    case 0: //담당자
                        sbKey.AppendFormat(" AND c.charge_code = '{0}'", fbEmployees.Code.Replace("'", "''"));
                        break;

                    case 1: //주문-담당자
                        sbKey.AppendFormat(" AND m.charge_code = '{0}'", fbEmployees.Code.Replace("'", "''"));
                        break;
                    case 2: //주문-배송담당자
                        sbKey.AppendFormat(" AND m.charge_code_delivery = '{0}'", fbEmployees.Code.Replace("'", "''"));
                        break;

                    case 3: //담당2
                        sbKey.AppendFormat(" AND c.charge_code2 = '{0}'", this.fbEmployees.Code.Replace("'", "''"));
                        break;

                    default:
                        break;
                }
            }

            // 담당자 제한
            if (GVar.ConfigDB.AddonMarsaYn == true)
            {
                //담당자 제한
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                    sbKey.AppendFormat(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
            }
            else
            {
                //다른 담당자의 거래를 모두 조회한다.
                if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true) == false)
                {
                    sbKey.AppendFormat(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                    sbKey.AppendFormat(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
                }
            }

            // 상품검색 조회 조건 추가
            if (fbProduct.ResultMutiCode == null || fbProduct.ResultMutiCode == "")
            {
                if (this.fbProduct.Code != string.Empty)
                    sbKey.AppendFormat(" AND d.pcode = '{0}'", this.fbProduct.Code.Replace("'", "''"));
                else
                {
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        sbKey.AppendFormat(" AND pc.code2 LIKE '{0}%'", cmbProductCategory.SelectedValue?.ToString().Replace("'", "''"));
                    }
                }
            }
            else
            {
                sbKey.AppendFormat(" AND d.pcode {0}", this.fbProduct.ResultMutiCode);
            }

            //발행여부
            if (cmbPublishYN.SelectedIndex > 0)
            {
                sbKey.AppendFormat(" AND m.print_yn = '{0}'", ((cmbPublishYN.SelectedIndex - 1)));
            }


            // sOver is kept because the same filter text is later passed to GetPcodeSearchQuery
            // for the midx list.
            sOver = sbKey.ToString();

            if (GVar.ConfigDB.AddonWeblink)
            {
                // The new-order offer runs before the main query, so orders it creates or shrinks
                // are already reflected in the list below.
                if (cmbProductCategory.SelectedIndex > 0 || fbProduct.Code != string.Empty)
                {
                    //신규주문을 위해 주문에 국한되지 않은 검색조건을 넘기도록 한다.
                    SetSearchProdNewOrder(sbKey.ToString());

                    // The main query is opened as a derived table here and closed after its ORDER
                    // BY, where it is joined to the fully matching midx list.
                    sQ = sQ + "SELECT * FROM (";
                }

            }

            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT m.midx, m.orddate, m.deliverydate, m.ccode, m.remarks, m.data_created, m.data_creator, m.data_updated, m.data_updater");
            sb.Append(", m.consignee_name, m.consignee_zipcode, m.consignee_addr_m, m.consignee_addr_d, m.consignee_telno");
            sb.Append(", m.consignee_hpno, m.transport_msg, m.print_yn");

            sb.Append(", m.ocode");
            sb.Append(", c.comp_name, c.comp_alias");
            // One row per order with its line count, total quantity and total amount.
            sb.Append(", COUNT(*) AS cnt, SUM(d.qty) AS sumqty, SUM(d.tot_amt) AS sumtot");

            // 완납, 미납 판단
            sb.Append(", IF((ABS(SUM(d.qty)) <= ABS(SUM(d.out_tot_qty)) AND SUM(d.delivery_qty) <> 0), '완납', '미납') AS sttext");

            // Under the weblink addon the delivery employee name and new_midx are added, and
            // printnum shows 1번 for original orders and 2번 for split ones.
            if (GVar.ConfigDB.AddonWeblink)
            {
                sb.Append(", e.name AS charge_name_delivery");
                sb.Append(", m.new_midx");
                sb.Append(", CASE WHEN m.new_midx = 0 THEN '1번' ELSE '2번' END AS printnum");
            }

            sb.AppendFormat(", c.memo AS memo");
            sb.AppendFormat(", c.charge_code2, em.name AS charge_name, ed.name AS charge_name2");




            sb.AppendFormat(" FROM {0} AS m", MST_TABLE_NAME);
            sb.AppendFormat(" INNER JOIN {0} AS d ON m.midx = d.midx", DET_TABLE_NAME);

            //판매처
            sb.Append(" INNER JOIN customers AS c ON m.ccode = c.code");

            // Product and category are always joined so the pc and d conditions in sOver resolve.
            sb.Append(" INNER JOIN product_m AS p ON d.pcode = p.code");
            sb.Append(" INNER JOIN product_category as pc ON p.prod_cate_code = pc.code");

            //배송담당자
            sb.Append(" INNER JOIN employees as e ON m.charge_code_delivery = e.code");

            //판매처 담당자
            sb.Append(" INNER JOIN employees as em ON c.charge_code = em.code");
            sb.Append(" INNER JOIN employees as ed ON c.charge_code2 = ed.code");
            

            sQ = sQ + sb.ToString() + sOver; 

            sb = new StringBuilder();
            sb.Append(" GROUP BY m.midx, m.orddate, m.deliverydate, m.ccode, m.remarks, m.data_created, m.data_creator, m.data_updated, m.data_updater");
            sb.Append(", m.print_yn");
            sb.Append(", c.comp_name, c.comp_alias");

            if (GVar.ConfigDB.AddonWeblink)
            {
                sb.Append(", e.name");
                sb.Append(", m.new_midx");
            }

            // Filters on the status alias computed above, after grouping.
            if (cmbRemainder.SelectedIndex == 1)        // 미납
                sb.Append(" HAVING sttext = '미납'");
            else if (cmbRemainder.SelectedIndex == 2)   // 완납
                sb.Append(" HAVING sttext = '완납'");

            // Split orders (new_midx 1) sort before original ones, then newest midx first.
            if (GVar.ConfigDB.AddonWeblink)
                sb.Append(" ORDER BY m.new_midx DESC, m.midx DESC");
            else
                sb.Append(" ORDER BY m.midx DESC");

            sQ = sQ + sb.ToString();



            if (GVar.ConfigDB.AddonWeblink)
            {
                if (cmbProductCategory.SelectedIndex > 0 || fbProduct.Code != string.Empty)
                {
                    // Keeps only orders where all lines match the product filter, using the same
                    // filter text as the main query.
                    sQ = sQ + ") AS a INNER JOIN (" + GetPcodeSearchQuery(sOver, false) + ") AS b ON (a.midx = b.midx)";
                }

            }

            //디폴트 조회건수 제한
            if (rdoLimit0.IsChecked == true)
                sQ = GVar.Db.MakeSqlLimit(sQ, 10);

            if (m_dtMast != null)
            {
                m_dtMast.Dispose();
            }
            m_dtMast = GVar.Db.GetDataTable(sQ);

            dataGrid1.ItemsSource = m_dtMast;

            // On an empty result the grid stays bound to the empty table, and focus does not move
            // to it.
            if (m_dtMast.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL);
                return;
            }

            //조회된 그리드로 포커스 이동
            dataGrid1.View.Focus();
        }

        /// <summary>
        /// Empties the detail table without unbinding it, so dataGrid2 shows no rows until
        /// RefreshSheet2_1 supplies a new table.
        /// </summary>
        private void ClearDetailGrids()
        {
            if (m_dtDet != null)
                m_dtDet.Clear();
        }

        /// <summary>
        /// Clears first so a failed or null selection never leaves another order's lines visible.
        /// </summary>
        private void RefreshSheet2(DataRowView _rowv)
        {
            ClearDetailGrids();

            if (_rowv == null)
                return;

            int iMidx = (int)_rowv["midx"];
            RefreshSheet2_1(iMidx);
        }

        /// <summary>
        /// Loads the lines of one order in seq order, joined to product data for units and codes.
        /// </summary>
        private void RefreshSheet2_1(int _midx)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT d.pname, d.pnorm, d.box_qty, d.pce_qty, d.qty, d.price, d.dc, d.sup_amt, d.remarks");
            sb.Append(", d.delivery_qty, d.cancel_qty, d.seq, p.unit");

            // remainder_qty is qty minus shipped quantity and drives the status column; for
            // example qty 10 with 7 shipped gives 3.
            sb.Append(", d.qty - d.out_tot_qty AS remainder_qty");
            sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty");
            sb.Append(", p.bowlpackqty");

            sb.AppendFormat(" FROM {0} d", DET_TABLE_NAME);
            sb.Append(" INNER JOIN product_m p ON d.pcode=p.code");
            sb.AppendFormat(" WHERE d.midx = {0}", _midx);
            sb.Append(" ORDER BY d.seq");

            string sQ = sb.ToString();
            if (m_dtDet != null)
            {
                m_dtDet.Dispose();
            }
            m_dtDet = GVar.Db.GetDataTable(sQ);

            dataGrid2.ItemsSource = m_dtDet;
        }

        /// <summary>
        /// Returns the focused order to the caller through ResultMasterIdx; a negative row handle
        /// means nothing or a non-data row is focused.
        /// </summary>
        private void DataSelect()
        {
            int iRow = dataview.FocusedRowHandle;
            if (iRow < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            DataRowView rowv = dataGrid1.GetRow(iRow) as DataRowView;
            if (rowv == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            this.ResultMasterIdx = (int)rowv.Row["midx"];
            // Setting DialogResult closes a window opened with ShowDialog and hands back true.
            this.DialogResult = true;
        }


        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
        }

        /// <summary>
        /// Prints every selected order as its own grid document with a header built from the order
        /// and customer data. It then marks the printed orders as published and refreshes the order
        /// entry panel.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true)) {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            if (dataGrid1.VisibleRowCount <= 0)
            {
                MsgBox.ShowExclamation(this, Properties.Resources.Str05365);
                return;
            }
            if (dataGrid1.SelectedItems.Count <= 0)
            {
                MsgBox.ShowExclamation(this, Properties.Resources.Str05366);
                return;
            }
            // The three arrays are indexed together, one slot per selected order, and filled in
            // the sorted order below.
            MjDataGridPrintContent[] dgpc = new MjDataGridPrintContent[dataGrid1.SelectedItems.Count];
            SaleOrderSaveUC[] prt_sheetsET = new SaleOrderSaveUC[dataGrid1.SelectedItems.Count];
            MjDataGrid[] prt_sheets = new MjDataGrid[dataGrid1.SelectedItems.Count];

            string sMidxList = string.Empty;

            DataTable dt;
            // Clone copies only the schema, so dt holds just the selected rows in the same columns
            // as the master grid.
            dt = m_dtMast.Clone();

            // 선택한 로우들만 dt 에 넣어준다.
            foreach (DataRowView dr in dataGrid1.SelectedItems)
            {
                dt.ImportRow(dr.Row);
            }

            // Split orders print first, then newest midx first, matching the list order under the
            // weblink addon.
            dt.DefaultView.Sort = "new_midx DESC, midx DESC";
            dt = dt.DefaultView.ToTable();


            int i = 0;
            foreach (DataRow dr in dt.Rows)
            {
                //Header/Footer 생성 설정
                dgpc[i] = new MjDataGridPrintContent();

                dgpc[i].Header.Title = Properties.Resources.Str04275;
                dgpc[i].Header.LeftHTML = true;
                dgpc[i].AutoFitToPagesWidth = 0;
                dgpc[i].LeftHeaderOnly = true;
                dgpc[i].PageFooterView = false;
                dgpc[i].Margin.Left = 5;
                dgpc[i].Margin.Right = 5;

                dgpc[i].IsUseHeaderTop(13);
                dgpc[i].Header.FontSize = 9;
                dgpc[i].Header_Top.LeftText += "\n" + Properties.Resources.Str04274 + dr["comp_alias"]?.ToString(); // 판매처 추가

                // When the order has no consignee name and no consignee address, phone and address
                // come from the customer record; otherwise they come from the order's consignee
                // fields.
                if (dr["consignee_name"].ToString() == string.Empty && dr["consignee_addr_m"].ToString() == string.Empty && dr["consignee_addr_d"].ToString() == string.Empty)
                {
                    DataRow drinfo = GVar.Db.GetDataRow("SELECT comp_alias, addr_m, addr_d, telno, hpno FROM customers WHERE code = " + dr["ccode"]);

                    dgpc[i].Header.LeftText += Properties.Resources.Str04272 + string.Format("{0:yyyy-MM-dd HH:mm}", dr["data_created"]) + "\n";
                    dgpc[i].Header.LeftText += Properties.Resources.Str04273 + drinfo["telno"]?.ToString() + "\n";
                    dgpc[i].Header.LeftText += Properties.Resources.Str04277 + drinfo["hpno"]?.ToString() + "\n";
                    dgpc[i].Header.LeftText += Properties.Resources.Str04278 + drinfo["addr_m"]?.ToString() + " " + drinfo["addr_d"]?.ToString() + "\n";
                    if (GVar.ConfigDB.AddonWeblink)
                        dgpc[i].Header.LeftText += "---------------------------------------\n";

                }
                else
                {//화물정보 불러오기

                    dgpc[i].Header.LeftText += Properties.Resources.Str04272 + string.Format("{0:yyyy-MM-dd HH:mm}", dr["data_created"]) + "\n";
                    dgpc[i].Header.LeftText += Properties.Resources.Str04273 + dr["consignee_telno"]?.ToString() + "\n";
                    dgpc[i].Header.LeftText += Properties.Resources.Str04277 + dr["consignee_hpno"]?.ToString() + "\n";
                    dgpc[i].Header.LeftText += Properties.Resources.Str04278 + dr["consignee_addr_m"]?.ToString() + " " + dr["consignee_addr_d"]?.ToString() + "\n";
                    if (GVar.ConfigDB.AddonWeblink)
                        dgpc[i].Header.LeftText += "---------------------------------------\n";

                }




                //비고
                if (dr["remarks"].ToString().Trim().Equals(String.Empty))
                    dgpc[i].Header.LeftText += Properties.Resources.Str04276 + "\n";
                else
                    dgpc[i].Header.LeftText += Properties.Resources.Str04276 + "\n" + " " + dr["remarks"]?.ToString() + "\n";
                if (GVar.ConfigDB.AddonWeblink)
                    dgpc[i].Header.LeftText += "---------------------------------------\n";
                //운반비 
                if (dr["transport_msg"].ToString().Trim().Equals(String.Empty))
                    dgpc[i].Header.LeftText += Properties.Resources.Str04279 + "\n";
                else
                    dgpc[i].Header.LeftText += Properties.Resources.Str04279 + "\n" + " " + dr["transport_msg"]?.ToString() + "\n";

                //메모 불러오기
                if (!String.IsNullOrEmpty(dr["memo"].ToString()))
                {
                    List<string> memo_ = Regex.Split(dr["memo"].ToString(), "\r\n").ToList();

                    string salesmemo_ = "";

                    int line_cut = 0;
                    foreach (string sm_ in memo_)
                    {
                        if (line_cut >= 5) //최대 5줄까지 출력
                            break;

                        if (!String.IsNullOrEmpty(sm_))
                            salesmemo_ = salesmemo_ + sm_ + System.Environment.NewLine;

                        line_cut++;
                    }

                    dgpc[i].Header.LeftText += "---------------------------------------\n";
                    dgpc[i].Header.LeftText += Properties.Resources.Str10061 + "\n" + " " + salesmemo_;
                }
                else
                {
                    dgpc[i].Header.LeftText += "---------------------------------------\n";
                    dgpc[i].Header.LeftText += Properties.Resources.Str10061 + "\n";

                }

                // Orders with new_midx above zero go to the second printer combo's choice as print
                // number 2; all others go to the first printer as print number 1.
                if (GMod.ConvertToInt(dr["new_midx"]) > 0)
                {
                    dgpc[i].sPrinterName = this.cmbPrint_Setting2.SelectedItem.ToString();
                    dgpc[i].iPrintNum = 2;
                }
                else
                {
                    dgpc[i].sPrinterName = this.cmbPrint_Setting.SelectedItem.ToString();
                    dgpc[i].iPrintNum = 1;
                }

                dgpc[i].IsLandscape = false;

                // Page width and height come from the default queue's default ticket, not from the
                // printer chosen for the order.
                LocalPrintServer localPrintServer = new LocalPrintServer();
                PrintTicket pt = localPrintServer.DefaultPrintQueue.DefaultPrintTicket;
                dgpc[i].PageX = (int)(double)pt.PageMediaSize.Width.Value;
                dgpc[i].PageY = (int)(double)pt.PageMediaSize.Height.Value;
                // A SaleOrderSaveUC is created per order only to reuse its grid, its column setup
                // and its detail SQL for printing.
                prt_sheetsET[i] = new SaleOrderSaveUC(this.m_bizMode);

                //데이터그리드 레이아웃 가져오기
                IConfigManager m_cfgForm2 = GMod.GetUserConfig(prt_sheetsET[i].GetType().Name + "_" + m_bizMode, 1);
                IConfigManager m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm2.GetID());

                prt_sheets[i] = prt_sheetsET[i].dataGrid1;
                prt_sheetsET[i].InitSpread(prt_sheets[i]);
                // The detail query is built for the order's own office and midx; see
                // PrintDatagrids for the appended WHERE.
                prt_sheets[i].ItemsSource = PrintDatagrids(prt_sheetsET[i].GetSqlSelect((int)dr["ocode"]), int.Parse(dr["midx"].ToString()));
                //출력여부 mater ['midx']
                sMidxList += dr["midx"]?.ToString() + ",";
                i++;
            }


            // PrintDialog prints all prepared documents; PrintYN afterwards tells whether printing
            // took place.
            dataGrid1.PrintDialog(
                dgpc,                 prt_sheets,                 dataGrid1.SelectedItems.Count,                 true                );
            if (dataGrid1.PrintYN)
            {
                string sqlQuery = string.Empty;
                // Drops the trailing comma, so 12,15, becomes 12,15 for the IN list.
                sMidxList = sMidxList.Substring(0, sMidxList.Length - 1);
                if (dataGrid1.PrintYN)
                {
                    // All printed orders are marked in one statement; the list itself is not
                    // re-queried here, unlike btnPublish_Click.
                    sqlQuery = "UPDATE " + MST_TABLE_NAME + " SET print_yn = True WHERE midx in (" + sMidxList + ")";
                    if (GVar.Db.ExecuteNonQuery(sqlQuery) <= 0)
                    {
                        MsgBox.ShowError(this, Properties.Resources.Str04280, "");
                        return;
                    }

                    //주문입력탭 조회
                    string sTabName2 = string.Format("{0}_{1}", "SaleOrderSaveUC", m_bizMode.ToString());
                    SaleOrderSaveUC uc2 = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(sTabName2) as SaleOrderSaveUC; //주문입력

                    if (uc2 == null)
                        return;

                    uc2.RefreshDataTable(uc2.MasterIndex, false);
                }
            }
        }


        /// <summary>
        /// 인쇄용 주문 상세 테이블 생성하여 리턴
        /// </summary>
        /// <param name="_GetSqlSelect"></param>
        /// <param name="_mastIndex"></param>
        /// <returns></returns>
        private DataTable PrintDatagrids(String _GetSqlSelect, int _mastIndex)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(_GetSqlSelect);
            sb.AppendFormat(" where a.midx={0}", _mastIndex);
            sb.Append(" order by a.seq");
            DataTable dtt;
            string sQ = sb.ToString();
            dtt = GVar.Db.GetDataTable(sQ);

            // The blank row is added after the query, so it is always the last row of the printed
            // grid.
            dtt.Rows.Add(dtt.NewRow());//합계자리 만들려고 추가한것입니다.


            return dtt;

        }

        /// <summary>
        /// A real category change only unbinds the master grid; the list stays empty until the next
        /// query.
        /// </summary>
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            //수주를 조회중에 다른 총판을 눌렀을때 오류가 되기 때문에 넣엇..
            dataGrid1.ItemsSource = null;
        }

        /// <summary>
        /// A category picked in the popup is applied by its code value, which RefreshSheet uses as
        /// a LIKE prefix on pc.code2.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow pw = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            pw.Owner = this.Owner;
            var rv = pw.ShowDialog();

            if (rv == true)
            {
                cmbProductCategory.SelectedValue = pw.Code2_Sub_Result;

                //수주를 조회중에 다른 총판을 눌렀을때 오류가 되기 때문에 넣엇..
                dataGrid1.ItemsSource = null;
            }
        }

        /// <summary>
        /// Marks the selected orders as published after confirmation, one UPDATE per order, then
        /// re-queries the list and the order entry panel.
        /// </summary>
        private void btnPublish_Click(object sender, RoutedEventArgs e)
        {
            //발행

            if (dataGrid1.VisibleRowCount == 0)
            {
                MessageBox.Show(this, Properties.Resources.Str05368);
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(this, Properties.Resources.Str05371);
                return;
            }

            string sMessage = string.Format(Properties.Resources.Str04025, Properties.Resources.Str05369, dataGrid1.SelectedItems.Count);
            if (MsgBox.ShowYesNo(this, sMessage, Properties.Resources.Str02081) == MessageBoxResult.No)
                return;

            string sqlQuery = string.Empty;
            foreach (DataRowView dr in dataGrid1.SelectedItems)
            {
                sqlQuery = "UPDATE " + MST_TABLE_NAME + " SET print_yn = True WHERE midx = " + dr.Row["midx"].ToString() + "";

                // The first failed update shows an error and stops; orders updated before it stay
                // published.
                if (GVar.Db.ExecuteNonQuery(sqlQuery) <= 0)
                {
                    MsgBox.ShowError(this, Properties.Resources.Str04280, "");
                    return;
                }
            }

            RefreshSheet();

            //주문입력탭 조회
            string sTabName2 = string.Format("{0}_{1}", "SaleOrderSaveUC", m_bizMode.ToString());
            SaleOrderSaveUC uc2 = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(sTabName2) as SaleOrderSaveUC; //주문입력

            if (uc2 == null)
                return;

            uc2.RefreshDataTable(uc2.MasterIndex, false);
        }

        /// <summary>
        /// Saves the outstanding filter index under the same key InitControls reads, but skips the
        /// initial selection.
        /// </summary>
        private void cmbRemainder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            //콤보박스 상태값 저장
            m_cfgForm.SetValue("수주다중인쇄_미납상태", this.cmbRemainder.SelectedIndex.ToString());
        }

        /// <summary>
        /// Saves the first printer choice to application settings at once, so it survives restarts;
        /// the initial selection from SetPrint is skipped.
        /// </summary>
        private void cmbPrint_Setting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            if (cmbPrint_Setting.SelectedItem != null)
            {
                //cbmbox 내용 str에 기억하기
                Settings.Default.Printer_Order1 = cmbPrint_Setting.SelectedItem.ToString();

                Settings.Default.Save();
            }

        }

        /// <summary>
        /// Same as the first printer, for the printer used by orders with new_midx set.
        /// </summary>
        private void cmbPrint_Setting2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            if (cmbPrint_Setting2.SelectedItem != null)
            {
                //cbmbox 내용 str에 기억하기
                Settings.Default.Printer_Order2 = cmbPrint_Setting2.SelectedItem.ToString();

                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Saves the publish filter index under the key InitControls restores, ignoring the first
        /// selection.
        /// </summary>
        private void cmbPublishYN_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                    return;
            //콤보박스 상태값 저장
            m_cfgForm.SetValue("수주다중인쇄_발행여부", this.cmbPublishYN.SelectedIndex.ToString());
        }

        /// <summary>
        /// Deletes the selected orders' master rows after the delete permission check and a
        /// confirmation, then re-queries the list.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            //권한설정 - 삭제
            if (!GVar.Auth.CheckAuth(GetType().Name, this.m_bizMode.ToString(), AuthorityType.DEL, false, true, true))
            {
                return;
            }

            string sMessage = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid1.SelectedItems.Count);
            if (MsgBox.ShowYesNo(this, sMessage, Properties.Resources.Str00267) == MessageBoxResult.No)
                return;

            //마감일자에 따른 삭제 방지
            if (DateTime.Compare(this.termDate.SelectedDate1, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MsgBox.ShowInformation(this, Properties.Resources.MSG_DATA_CLOSED);
                return;
            }

            ProgressDialog ppd=null;
            // The progress dialog is created only when something is selected, and every later use
            // checks it for null.
            if(dataGrid1.SelectedItems.Count > 0 )
            {
                ppd = new ProgressDialog();
                ppd.Show(this.Owner, Properties.Resources.Str04026, dataGrid1.SelectedItems.Count);
            }

            foreach(DataRowView rv in dataGrid1.SelectedItems)
            {
                DataRow dr = rv.Row;
                string sQ = string.Empty;
                sQ = string.Format("DELETE FROM {0} WHERE midx = {1}", MST_TABLE_NAME, dr["midx"]);
                // Each order is deleted by its own statement, and the affected-row count is not
                // checked.
                GVar.Db.ExecuteNonQuery(sQ);

                if (ppd != null)
                    ppd.Increase();
            }
            if (ppd != null)
                ppd.Close();

            RefreshSheet();
        }
        #endregion
    }
}
