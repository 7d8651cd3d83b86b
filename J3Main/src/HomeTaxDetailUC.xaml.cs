/*
 * Shows one tax invoice, picked by approval number, in a dialog window, and for purchase invoices
 * turns it into internal records. The constructor picks the buy or sale table pair from the
 * BizMode, Window_Loaded sets up the controls, and RefreshSheet fills the header fields and the
 * line grid. Each processing button reloads the invoice lines from buy_h_tax_m/buy_h_tax_d with
 * the customer and product mapping joins, lets the user map a missing customer (and products on
 * the full path), and then writes a purchase slip, a purchase tax invoice, an accounting voucher,
 * or only a -1 marker into buy_h_tax_m. Once h_taxno, h_cashno or h_accountbook_code is set, the
 * invoice no longer passes the loading query, and SetBuyEnabel turns the action controls off. The
 * handlers share two fields: bDialogYn becomes the window's DialogResult, and immdacc carries the
 * last voucher id from InsertAccountbook_Det to HomeTaxSaveImmdTax.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// HomeTaxDetailUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class HomeTaxDetailUC : System.Windows.Window
    {
        /// <summary>
        /// Organisation code that filters the warehouse combo, the customer and product mapping
        /// joins and the product_d lookup. The opener sets it through this property after the
        /// constructor returns, so it must hold its value before the window loads.
        /// </summary>
        public int m_Ocode { get; set; }
        /// <summary>
        /// The form settings key is the class name plus the BizMode text, for example
        /// "HomeTaxDetailUC" + "BUY", so the buy and sale views keep separate window and grid
        /// settings. The grid settings are then looked up by this form config's ID.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;
        /// <summary>
        /// Chooses the table pair in the constructor and the header field mapping in
        /// RefreshSheet_Main. Only BUY and SALE have cases.
        /// </summary>
        private BizMode m_BizMode;
        /// <summary>
        /// Approval number of the invoice shown. Each query built from it passes it through
        /// GMod.CnvSQLData before quoting it into the SQL text.
        /// </summary>
        private string m_Code;

        /// <summary>
        /// Header and detail table names read only by RefreshSheet_Main and RefreshSheet_Det; the
        /// processing methods name the buy_* tables directly. For any mode other than BUY or SALE
        /// both stay empty.
        /// </summary>
        private string MainTable = string.Empty;
        private string MainTable_Det = string.Empty;
        /// <summary>
        /// Holds the class name followed by "_BUY" or "_SALE", set in the constructor.
        /// </summary>
        private string m_Title_Name = string.Empty;

        /// <summary>
        /// Returned as DialogResult by btnConfirm_Click. Each processing path that completes sets
        /// it to true, so the opener gets true when anything was written in this window and false
        /// otherwise.
        /// </summary>
        private bool bDialogYn = false;

        /// <summary>
        /// 위하고프랜차이즈매장 연동처리 사용여부
        /// </summary>
        private bool m_bWeblinkYn = false;

        /// <summary>
        /// Assigned only when the database user matches one of two fixed names; each later use sits
        /// behind the same check, so outside those users it stays null and is never touched.
        /// </summary>
        private J3Main.BaseClasses.modAmaranth10 m_ModAmaranth10;
        
        /// <summary>
        /// Takes the invoice approval number and the buy/sale mode; loading and display wait until
        /// Window_Loaded.
        /// </summary>
        public HomeTaxDetailUC(string _code, BizMode _bizMode)
        {
            this.InitializeComponent();

            // The second argument 1 is passed to GMod.GetUserConfig as given; the grid config is
            // then read with the ID of the form config just obtained.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + _bizMode.ToString(), 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_BizMode = _bizMode;
            m_Code = _code;

            // BUY reads buy_h_tax_m/buy_h_tax_d and SALE reads sale_h_tax_m/sale_h_tax_d, and each
            // case also sets the window Name to the mode text.
            switch (m_BizMode)
            {
                case BizMode.BUY:
                    this.Name = BizMode.BUY.ToString();
                    m_Title_Name = this.GetType().Name + "_" + "BUY";

                    MainTable = "buy_h_tax_m";
                    MainTable_Det = "buy_h_tax_d";
                    break;
                case BizMode.SALE:
                    this.Name = BizMode.SALE.ToString();
                    m_Title_Name = this.GetType().Name + "_" + "SALE";

                    MainTable = "sale_h_tax_m";
                    MainTable_Det = "sale_h_tax_d";
                    break;
                // Other modes leave MainTable, MainTable_Det and m_Title_Name at their empty
                // defaults.
                default:
                    break;
            }

            // The singleton instance is fetched only for these two database users; ExportToAccount
            // and HomeTaxSaveImmdTax repeat this test before calling TransInsert.
            if (GVar.Db.DbUser == "demo_user1" || GVar.Db.DbUser == "demo_user2")
            {
                m_ModAmaranth10 = J3Main.BaseClasses.modAmaranth10.Instance;
            }
        }

        #region 윈도우내장이벤트

        /// <summary>
        /// Runs the shared load logic first, then sets mode flags, the warehouse combo and the
        /// account button, and only then builds the grid and loads the data.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared load step fails, the window closes at once and the return skips grid
            // setup and data loading.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            #region 위하고 연동처리 여부 확인
            // Copies the add-on setting into m_bWeblinkYn; HomeTaxAccountbook reads it to decide
            // whether to let the user change the debit and credit account codes before posting.
            if (GVar.ConfigDB.AddonWeblink == true)
            {
                m_bWeblinkYn = true;
            }
            else
            {
                m_bWeblinkYn = false;
            }
            #endregion

            // Only BUY mode shows the purchase panel and fills cmbSname with the warehouses of
            // m_Ocode, with no extra top item. btnBuySave and btnImmd later parse the selected
            // value as an int warehouse code, so they depend on this fill.
            if (m_BizMode == BizMode.BUY)
            {
                this.dcpBuy.Visibility = Visibility.Visible;
                J3Main.Modules.FillComboBoxUtil.Fill(cmbSname, StoreHousesTable.GetFillComboBoxData(m_Ocode), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, null);
            }

            #region AdDon_Right05-[아마란스회계연동]
            // The account button follows the accounting licence here, but RefreshSheet runs
            // afterwards and may call SetBuyEnabel, which turns it off again for an invoice
            // already handled.
            if (GVar.License.IsAcntLicensed == true)
            {
                this.btnAccount.IsEnabled = true;
            }
            else
            {
                this.btnAccount.IsEnabled = false;
            }
            #endregion
            // The grid gets its style and number formats before RefreshSheet_Det binds the detail
            // table to it.
            this.InitSpread();
            this.RefreshSheet();
        }

        /// <summary>
        /// Applies the shared detail-grid style with no summary row, then sets the number columns
        /// of the detail query.
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.DETAIL,
                                           MjDataGrid.CustomSummaryType.None);

            // qty uses the quantity decimal setting, while price, sup_amt and vat use the price
            // decimal setting; the remaining boolean flags are passed to SetColumnTypeNumber the
            // same way for all four.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true, false, true);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, true, false, true);

            dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptPriceDecNum, true, false, true);
            dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptPriceDecNum, true, false, true);
        }

        /// <summary>
        /// Hands the window to the shared closing routine together with its form config.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// F9 with no modifier key acts as a click on btnBuySave, and the key is marked handled so
        /// no other control sees it.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.F9) && (e.KeyboardDevice.Modifiers == ModifierKeys.None))
            {
                ControlsUtil.PerformClick(this.btnBuySave);
                e.Handled = true;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// In a window shown with ShowDialog, setting DialogResult closes it, so this button closes
        /// the window and returns bDialogYn to the opener.
        /// </summary>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = bDialogYn;
        }

        /// <summary>
        /// Turns off every action control: both purchase save buttons, the warehouse combo, cash
        /// book, account and arbitrary-issue buttons. Nothing in this class turns them back on, so
        /// once called the window stays read-only until it is reopened.
        /// </summary>
        private void SetBuyEnabel()
        {
            this.btnBuySave.IsEnabled = false;
            this.cmbSname.IsEnabled = false;
            this.btnBuySaveEach.IsEnabled = false;
            this.btnCashBook.IsEnabled = false;
            this.btnAccount.IsEnabled = false;
            this.btnImmd.IsEnabled = false;
            
        }

        /// <summary>
        /// The header loads first and the lines second; either step may end in SetBuyEnabel.
        /// </summary>
        private void RefreshSheet()
        {
            this.RefreshSheet_Main();
            this.RefreshSheet_Det();
        }

        /// <summary>
        /// Reads the header row for m_Code from MainTable and copies it into the form; when the
        /// query returns null or no row, the fields keep their designer values.
        /// </summary>
        private void RefreshSheet_Main()
        {
            string sSql = string.Empty;
            string _sforamt = string.Empty;
            DataTable _dtTable = null;

            sSql = "SELECT";
            sSql += " a.h_appv_no, a.h_writedate, a.h_issuedate, ";
            sSql += " a.h_transdate, a.h_comp_sn, a.h_comp_name, a.h_ceo_name, a.h_sub_comp_sn, ";
            sSql += " a.h_addr, a.h_sup_amt, a.h_vat, a.h_tot_amt, a.h_remarks, a.h_recved_yn,";
            sSql += " a.h_biz_status, a.h_biz_item, a.h_comp_name_add, a.h_ceo_name_add, a.h_comp_sn_add, ";
            sSql += " a.h_sub_comp_sn_add, a.h_addr_add, a.h_biz_status_add, a.h_biz_item_add, a.h_taxno, a.h_cashno, a.h_accountbook_code";
            sSql += " FROM " + MainTable + " AS a";
            sSql += " WHERE";
            // Filters on the approval number only; the header is expected to be unique per number,
            // and only Rows[0] is read.
            sSql += " a.h_appv_no = '" + GMod.CnvSQLData(m_Code, false) + "'";

            _dtTable = GVar.Db.GetDataTable(sSql, true);
            if (_dtTable == null)
            {
                return;
            }

            if (_dtTable.Rows.Count > 0)
            {
                // Every value below comes from this single header row.
                DataRow _nDTRow = _dtTable.Rows[0];

                //승인번호
                _sforamt = string.Empty;
                // A non-empty approval number is expected to hold at least 24 characters, split
                // 8-8-8 with dashes: "111111112222222233333333" becomes
                // "11111111-22222222-33333333". An empty value is shown empty.
                _sforamt = _nDTRow["h_appv_no"].ToString();

                if (_sforamt != "")
                {
                    _sforamt = _sforamt.Substring(0, 8) + "-" + _sforamt.Substring(8, 8) + "-" + _sforamt.Substring(16, 8);
                }
                
                LabTaxCngAPPV.Content = _sforamt;

                // In BUY mode the "o" fields show the plain h_* columns and the "c" fields show
                // the *_add columns; SALE mode below swaps the two sets.
                if (m_BizMode == BizMode.BUY)
                {
                    _sforamt = string.Empty;
                    // Registration numbers are dashed by length: 10 characters as 3-2-5
                    // ("1234567890" becomes "123-45-67890"), 13 characters as 6-7 ("1234561234567"
                    // becomes "123456-1234567"); any other length is shown unchanged.
                    _sforamt = _nDTRow["h_comp_sn"].ToString();
                    if (_sforamt != "")
                    {
                        if (_sforamt.Length == 10)
                {
                    _sforamt = _sforamt.Substring(0, 3) + "-" + _sforamt.Substring(3, 2) + "-" + _sforamt.Substring(5, 5);
                }
                else if (_sforamt.Length == 13)
                {
                    _sforamt = _sforamt.Substring(0, 6) + "-" + _sforamt.Substring(6, 7);
                }
                    }
                    txt_o_comp_sn.Text = _sforamt;
                txt_o_comp_name.Text = _nDTRow["h_comp_name"].ToString();
                txt_o_ceo_name.Text = _nDTRow["h_ceo_name"].ToString();
                    txt_o_sub_comp_sn.Text = _nDTRow["h_sub_comp_sn"].ToString();
                    txt_o_addr.Text = _nDTRow["h_addr"].ToString();
                    txt_o_biz_status.Text = _nDTRow["h_biz_status"].ToString();
                    txt_o_biz_item.Text = _nDTRow["h_biz_item"].ToString();

                    _sforamt = string.Empty;
                    // Same length-based dashing for the second party's registration number.
                    _sforamt = _nDTRow["h_comp_sn_add"].ToString();
                    if (_sforamt != "")
                    {
                        if (_sforamt.Length == 10)
                {
                    _sforamt = _sforamt.Substring(0, 3) + "-" + _sforamt.Substring(3, 2) + "-" + _sforamt.Substring(5, 5);
                }
                else if (_sforamt.Length == 13)
                {
                    _sforamt = _sforamt.Substring(0, 6) + "-" + _sforamt.Substring(6, 7);
                }
                    }
                    txt_c_comp_sn.Text = _sforamt;
                txt_c_comp_name.Text = _nDTRow["h_comp_name_add"].ToString();
                txt_c_ceo_name.Text = _nDTRow["h_ceo_name_add"].ToString();
                    txt_c_sub_comp_sn.Text = _nDTRow["h_sub_comp_sn_add"].ToString();
                    txt_c_addr.Text = _nDTRow["h_addr_add"].ToString();
                    txt_c_biz_status.Text = _nDTRow["h_biz_status_add"].ToString();
                    txt_c_biz_item.Text = _nDTRow["h_biz_item_add"].ToString();

                    // Each of the three link columns marks the invoice as already handled: h_taxno
                    // holds a tax invoice key or -1 from BuyCheckEach, h_cashno holds a cash
                    // record or -1 from CashCheckEach, and h_accountbook_code holds a voucher id.
                    // Any non-empty one turns the actions off.
                    if(_nDTRow["h_taxno"].ToString() != string.Empty)
                    {
                        this.SetBuyEnabel();
                    }

                    if (_nDTRow["h_cashno"].ToString() != string.Empty)
                    {
                        this.SetBuyEnabel();
                    }

                    if (_nDTRow["h_accountbook_code"].ToString() != string.Empty)
                    {
                        this.SetBuyEnabel();
                    }
                }
                else if (m_BizMode == BizMode.SALE)
                {
                    // SALE mode fills the "o" fields from the *_add columns and the "c" fields
                    // from the plain h_* columns, the reverse of BUY, using the same 10/13-length
                    // dashing.
                    _sforamt = string.Empty;
                    _sforamt = _nDTRow["h_comp_sn_add"].ToString();
                    if (_sforamt != "")
                    {
                        if (_sforamt.Length == 10)
                        {
                            _sforamt = _sforamt.Substring(0, 3) + "-" + _sforamt.Substring(3, 2) + "-" + _sforamt.Substring(5, 5);
                        }
                        else if (_sforamt.Length == 13)
                        {
                            _sforamt = _sforamt.Substring(0, 6) + "-" + _sforamt.Substring(6, 7);
                        }
                    }
                    txt_o_comp_sn.Text = _sforamt;
                    txt_o_comp_name.Text = _nDTRow["h_comp_name_add"].ToString();
                    txt_o_ceo_name.Text = _nDTRow["h_ceo_name_add"].ToString();
                    txt_o_sub_comp_sn.Text = _nDTRow["h_sub_comp_sn_add"].ToString();
                    txt_o_addr.Text = _nDTRow["h_addr_add"].ToString();
                    txt_o_biz_status.Text = _nDTRow["h_biz_status_add"].ToString();
                    txt_o_biz_item.Text = _nDTRow["h_biz_item_add"].ToString();

                    _sforamt = string.Empty;
                    _sforamt = _nDTRow["h_comp_sn"].ToString();
                    if (_sforamt != "")
                    {
                        if (_sforamt.Length == 10)
                        {
                            _sforamt = _sforamt.Substring(0, 3) + "-" + _sforamt.Substring(3, 2) + "-" + _sforamt.Substring(5, 5);
                        }
                        else if (_sforamt.Length == 13)
                        {
                            _sforamt = _sforamt.Substring(0, 6) + "-" + _sforamt.Substring(6, 7);
                        }
                    }
                    txt_c_comp_sn.Text = _sforamt;
                    txt_c_comp_name.Text = _nDTRow["h_comp_name"].ToString();
                    txt_c_ceo_name.Text = _nDTRow["h_ceo_name"].ToString();
                    txt_c_sub_comp_sn.Text = _nDTRow["h_sub_comp_sn"].ToString();
                    txt_c_addr.Text = _nDTRow["h_addr"].ToString();
                    txt_c_biz_status.Text = _nDTRow["h_biz_status"].ToString();
                    txt_c_biz_item.Text = _nDTRow["h_biz_item"].ToString();
                }
                // h_writedate is converted from its string form and shown as yyyy-MM-dd, so the
                // column must hold a parseable date.
                this.txt_writedate.Text = Convert.ToDateTime(_nDTRow["h_writedate"].ToString()).ToString("yyyy-MM-dd");
                // The three totals are shown as stored, without number formatting.
                this.txt_sup_amt_sum.Text = _nDTRow["h_sup_amt"].ToString();
                this.txt_vat_sum.Text = _nDTRow["h_vat"].ToString();
                this.txt_sum_total.Text = _nDTRow["h_tot_amt"].ToString();
                this.txt_remarks_m.Text = _nDTRow["h_remarks"].ToString();
                _sforamt = string.Empty;
                // "0" and "1" map to two resource strings; any other value, including an empty
                // one, leaves the field empty.
                string strsub = _nDTRow["h_recved_yn"].ToString();
                switch (strsub)
                {
                    case "0":
                        _sforamt = Properties.Resources.Str02477;
                        break;
                    case "1":
                        _sforamt = Properties.Resources.Str02479;
                        break;
                }
                this.txt_recved_yn.Text = _sforamt;
            }
        }

        /// <summary>
        /// Loads the invoice lines for m_Code ordered by seq and binds them to the grid.
        /// </summary>
        private void RefreshSheet_Det()
        {
            string sSql = string.Empty;
            DataTable _dtTable = null;

            sSql = "SELECT";
            // A stored quantity of 0 is shown as 1, the same substitution the export queries use
            // when computing unit prices.
            sSql += " a.seq, a.dealdate, a.pname, IF(a.qty = 0, 1, a.qty) AS qty, a.price, a.sup_amt, a.vat, a.remarks";

            sSql += " FROM " + MainTable_Det + " AS a";
            sSql += " WHERE";
            sSql += " a.h_appv_no = '" + GMod.CnvSQLData(m_Code, false) + "'";
            sSql += " ORDER BY a.seq";

            _dtTable = GVar.Db.GetDataTable(sSql, true);

            // seq becomes the primary key of the bound table, so seq values are expected to be
            // unique within one approval number.
            GVar.Db.CreateTablePrimaryKey(_dtTable, new string[] { "seq" });

            this.dataGrid1.ItemsSource = _dtTable;

            // In BUY mode an invoice with no lines gets its actions turned off, because the export
            // queries INNER JOIN the lines and would return no rows for it anyway.
            if (m_BizMode == BizMode.BUY)
            {
                if (_dtTable.Rows.Count == 0)
                {
                    this.SetBuyEnabel();
                }
            }
        }

        /// <summary>
        /// Offers three choices: Yes runs the full sync, which creates a purchase slip and a
        /// purchase tax invoice; No only marks the invoice as handled without creating them; Cancel
        /// does nothing.
        /// </summary>
        private void btnBuySave_Click(object sender, RoutedEventArgs e)
        {
            string _sMsg = string.Empty;
            MessageBoxResult _messres = MsgBox.ShowYesNoCancel("일반연동처리\n[매입전표 및 매입세금계산서가 생성]\n처리시 [예]를\n\n" +
                                                               "임의연동처리\n[매입전표 및 매입세금계산서가 생성하지 않고]\n처리시 [아니요]를\n\n" +
                                                               "연동처리를 취소하실려면 [취소]를 누르세요.",
                                                               "매입연동처리");
            if (_messres == MessageBoxResult.Yes)
            {
                // A wait dialog stays open for the whole sync and is closed afterwards; focus then
                // returns to this window.
                WaitDialog _wDlg = new WaitDialog(this, "매입연동처리중...");

                this.BuySyncMain();

                _wDlg.Close();
                this.Focus();
            }
            else if (_messres == MessageBoxResult.No)
            {
                // No writes the -1 marker into h_taxno without creating any records.
                this.BuyCheckEach();
            }
            
        }

        /// <summary>
        /// Runs ExportToTax for the current invoice and the chosen warehouse; on failure it shows
        /// the message and leaves the controls and bDialogYn unchanged.
        /// </summary>
        private void BuySyncMain()
        {
            string _sMsg = string.Empty;
            // The warehouse combo's selected value is parsed as an int and becomes scode on every
            // purchase detail row, so a warehouse must be selected in BUY mode.
            if (!this.ExportToTax(m_Code, Int32.Parse(this.cmbSname.SelectedValue.ToString()), out _sMsg))
            {
                System.Windows.MessageBox.Show(_sMsg, "확인");
                return;
            }

            // After success the actions are turned off and bDialogYn is set, so closing returns
            // true.
            this.SetBuyEnabel();

            this.bDialogYn = true;

            MjWpfForms.FloatMsg.Show("연동처리가 완료되었습니다.", this, false, 1000);
        }

        // 홈텍스 매입,매출 데이터 -> 매입세금계산서 자료로 변경
        private bool ExportToTax(string _sAppNo, int _iScode, out string _sMsg)
        {
            // Loads the invoice lines, makes sure a customer and a product are mapped, resolves
            // the customer row, writes the purchase slip through HomeTaxSaveBuy and then the
            // purchase tax invoice through HomeTaxSaveBuyTax. It returns false at the first failed
            // step, with _sMsg set by this method or the step.
            bool _bRv = false;

            DataTable _dtTable = null;
            DataTable _clsTable = null;

            string ssql = string.Empty;

            _sMsg = string.Empty;

            #region [ 1. 소스 데이터 체크 ]
            // [ 계산서 상세 가져오기 ]
            ssql = "";
            // One row per invoice line, each carrying the header columns together with the mapped
            // customer code, product code and computed amounts.
            ssql = "SELECT";
            ssql += " a.h_appv_no, a.h_tax_type, a.h_writedate, a.h_issuedate, a.h_transdate,";
            ssql += " a.h_comp_name, a.h_ceo_name, a.h_comp_sn, a.h_sub_comp_sn, a.h_addr,";
            ssql += " a.h_email, a.h_biz_status, a.h_biz_item, a.h_kind, a.h_recved_yn,";
            ssql += " a.h_remarks, a.h_changereason,";
            ssql += " b.seq, b.dealdate, b.pname, IF(b.qty = 0, 1, b.qty) AS qty, b.price, b.sup_amt, b.vat, b.remarks AS remarks_det, ";
            // A missing customer or product mapping comes back as -1 rather than NULL;
            // HomeTaxCust_Sync and HomeTaxProd_Sync test for that sentinel.
            ssql += " IFNULL(c.ccode,-1) AS ccode, IFNULL(p.pcode,-1) AS pcode, ";
            // Tax-inclusive unit price with zero quantity read as 1: sup_amt 10000 and vat 1000
            // with qty 4 give price_cal 2750 and total 11000; with qty 0 both price_cal and total
            // are 11000.
            ssql += " ((b.sup_amt + b.vat) / IF(b.qty = 0, 1, b.qty)) as price_cal,";
            ssql += " (b.sup_amt + b.vat) as total, a.h_sup_amt, a.h_vat, a.h_tot_amt";
            // temp_ccode is the customer found through customers_h_sync2 by registration number,
            // and comp_sn is the registration number of the customer matched by name.
            ssql += " , c.comp_sn, d.ccode AS temp_ccode";
            
            ssql += " FROM (((buy_h_tax_m AS a";
            ssql += " INNER JOIN buy_h_tax_d AS b ON a.h_appv_no = b.h_appv_no)";
            // Name match: customers_h_sync entries whose customer belongs to m_Ocode and has no
            // customers_h_sync2 row are joined on the invoice's company name.
            ssql += " LEFT JOIN";
            ssql += " (";
            ssql += " SELECT a.ccode, a.custname, b.comp_sn";
            ssql += " FROM customers_h_sync AS a";
            ssql += " INNER JOIN customers AS b ON a.ccode = b.code";
            ssql += " AND b.ocode = " + this.m_Ocode.ToString();
            ssql += " LEFT JOIN customers_h_sync2 AS c ON a.ccode = c.ccode WHERE c.midx IS NULL";
            ssql += " ) AS c ON a.h_comp_name = c.custname)";
            // Registration-number match: customers_h_sync2 entries for customers of m_Ocode are
            // joined on h_comp_sn.
            ssql += " LEFT JOIN";
            ssql += " (";
            ssql += " SELECT dd.ccode, dd.custname, dd.comp_sn, cc.ocode";
            ssql += " FROM customers AS cc";
            ssql += " INNER JOIN customers_h_sync2 AS dd ON dd.ccode = cc.code";
            ssql += " WHERE cc.ocode = " + this.m_Ocode.ToString();
            ssql += " ) AS d ON d.comp_sn = a.h_comp_sn";
            // Products are matched on the line's product name through product_h_sync.
            ssql += " LEFT JOIN product_h_sync AS p ON b.pname = p.pname)";

            ssql += " WHERE";
            ssql += " a.h_appv_no = '" + GMod.CnvSQLData(_sAppNo, false) + "'";
            // Only invoices with all three link columns NULL qualify, so a handled invoice,
            // including one marked with -1, yields no rows and ends with the "already processed"
            // message.
            ssql += " and a.h_taxno is null";
            ssql += " and a.h_cashno is null";
            ssql += " and a.h_accountbook_code is null";
            ssql += " ORDER BY b.seq";
            // [ 데이터 확인 - 거래처 있는지 확인, 상품 있는지 확인 ]
            _dtTable = GVar.Db.GetDataTable(ssql, true);

            // A null result and an empty result get the same message, covering both a missing
            // detail and an invoice already handled.
            if (_dtTable == null)
            {
                _sMsg = "해당 계산서의 상세내역이 없거나 이미 연동처리된 계산서 입니다.";
                return _bRv;
            }

            if (_dtTable.Rows.Count == 0)
            {
                _sMsg = "해당 계산서의 상세내역이 없거나 이미 연동처리된 계산서 입니다.";
                return _bRv;
            }
            #endregion

            #region [ 2. 거래처 & 상품 체크 ]
            // [ 거래처 체크 ]
            if (this.HomeTaxCust_Sync(_dtTable, out _sMsg) == false)
            {
                // HomeTaxCust_Sync has already set _sMsg when it returns false.
                return _bRv;
            }

            // [ 매핑된 상품 체크 ]
            if (this.HomeTaxProd_Sync(_dtTable, out _sMsg) == false)
            {
                // HomeTaxProd_Sync has already set _sMsg, and the pcode values of lines mapped
                // before the failure stay changed only in this in-memory table.
                return _bRv;
            }
            #endregion

            #region [ 3. 소스 데이터 재점검 ]

            // 소스데이터 새로 갱신 1
            if (_dtTable.Rows[0]["temp_ccode"] != System.DBNull.Value)
            {
                // A registration-number match overrides the name match, but only on the first row;
                // the customer lookup below, the purchase master and the tax invoice master all
                // read ccode from row 0.
                _dtTable.Rows[0]["ccode"] = _dtTable.Rows[0]["temp_ccode"].ToString();
            }

            // 소스데이터 재갱신 2
            ssql = "";
            // vattype from this row is what ExportToBuyDetail uses to decide on the zero-rate
            // case.
            ssql = "SELECT a.code, a.code1, a.comp_name, a.vattype FROM customers AS a";
            ssql += " WHERE";
            ssql += " a.code = " + _dtTable.Rows[0]["ccode"].ToString();

            _clsTable = GVar.Db.GetDataTable(ssql, true);

            // With no customer row, nothing is written and the method returns false with this
            // message.
            if (_clsTable == null)
            {
                _sMsg = "매핑된 거래처의 기본정보를 가져오지 못했습니다.";
                return _bRv;
            }

            if (_clsTable.Rows.Count <= 0)
            {
                _sMsg = "매핑된 거래처의 기본정보를 가져오지 못했습니다.";
                return _bRv;
            }

            
            #endregion

            // HomeTaxSaveBuy returns the midx of the new purchase master, or -1 with _sMsg set.
            int _midx = this.HomeTaxSaveBuy(_dtTable, _clsTable.Rows[0], _iScode, out _sMsg);
            if (_midx == -1)
            {
                return _bRv;
            }

            // The purchase midx is passed on so the new tax invoice key can be written into that
            // slip's detail rows.
            if (this.HomeTaxSaveBuyTax(_dtTable, _midx, out _sMsg) == -1)
            {
                return _bRv;
            }

            _bRv = true;
            return _bRv;
        }

        #region [ 거래처 동기화 ]
        private bool HomeTaxCust_Sync(DataTable _dtTable, out string _sMsg)
        {
            // Returns false only when the user refuses to map or when saving the mapping fails;
            // every other path returns true, with ccode on the rows possibly replaced.
            bool _bRv = true;
            string ssqlcust = string.Empty;

            int iKey = -1;
            
            _sMsg = string.Empty;

            // 거래처가 조회 되지 않은 상태에서 데이터 저장시도
            if (_dtTable.Rows[0]["ccode"].ToString() == "-1")
            {
                // ccode is -1 (no name match) but a registration-number match exists; that is
                // enough, because the caller copies temp_ccode into ccode afterwards.
                if (_dtTable.Rows[0]["temp_ccode"].ToString() != "")
                {
                    return _bRv;
                }
                else
                {
                    // With neither match, the user is asked whether to pick or register a
                    // customer; No ends the process with a message naming the company.
                    if (MsgBox.ShowYesNo("거래처명 : [" + _dtTable.Rows[0]["h_comp_name"].ToString() + "]는(은) 매핑된 거래처가 없습니다." + "\n\n"
                        + "매핑된 거래처가 없는경우에는 자료처리가 되지 않습니다." + "\n\n"
                        + "거래처를 신규로 등록 하거나 거래처를 선택하시겠습니까?", Properties.Resources.Str00100, true) == MessageBoxResult.No)
                    {
                        _sMsg = "거래처명 : [" + _dtTable.Rows[0]["h_comp_name"].ToString() + "]는(은) 매핑된 거래처가 없습니다.";
                        return false;
                    }
                    else
                    {
                        iKey = -1;
                        // The customer search opens in BUY mode for m_Ocode and allows adding a
                        // new customer; closing it without a selection leaves iKey at -1.
                        CustomersFindWindow.Params _prms = new CustomersFindWindow.Params("");

                        _prms.Ocode = this.m_Ocode;
                        _prms.BizMode = BizMode.BUY;
                        _prms.IsAllowAddNew = true;
                        DataRow _nDataRow_geo = J3Main.DbObject.TableBase.ShowFindWindow(new CustomersTable.DataFind(), _prms, System.Windows.Window.GetWindow(this));
                        if (_nDataRow_geo != null)
                        {
                            iKey = int.Parse(_nDataRow_geo["code"].ToString());
                        }

                        if (iKey == -1)
                        {
                            _sMsg = "거래처명 : [" + _dtTable.Rows[0]["h_comp_name"].ToString() + "]는(은) 매핑된 거래처가 없습니다.";
                            return false;
                        }
                        else
                        {
                            int i = 0;

                            // The chosen customer is recorded as the mapping for this company name
                            // and registration number; when that fails the process stops.
                            if (!GetCrnRequest.InsertHotaxCustMapping(iKey, _dtTable.Rows[0]["h_comp_name"].ToString(), _dtTable.Rows[0]["h_comp_sn"].ToString()))
                            {
                                _sMsg = "거래처명 : [" + _dtTable.Rows[0]["h_comp_name"].ToString() + "] 매핑시 오류가 발생하였습니다.";
                                return false;
                            }

                            // Every row gets the chosen code, not only row 0, and AcceptChanges
                            // keeps these in-memory edits from counting as pending changes.
                            for (i = 0; i < _dtTable.Rows.Count; i++)
                            {
                                _dtTable.Rows[i]["ccode"] = iKey;
                            }
                            _dtTable.AcceptChanges();
                        }
                    }
                }
            }
            else
            {
                // A name match without a registration-number match also records the mapping for
                // this name and number; the result of that call is not checked.
                if (_dtTable.Rows[0]["temp_ccode"].ToString() == "")  // 기등록된 매핑테이블 거래처가 있다면
                {
                    GetCrnRequest.InsertHotaxCustMapping(int.Parse(_dtTable.Rows[0]["ccode"].ToString()), _dtTable.Rows[0]["h_comp_name"].ToString(), _dtTable.Rows[0]["h_comp_sn"].ToString());
                }
            }

            return _bRv;
        }
        #endregion

        #region [ 상품 동기화 ]
        private bool HomeTaxProd_Sync(DataTable _dtTable, out string _sMsg)
        {
            // Walks every line and resolves each pcode of -1, either to a chosen product code or
            // to 1, the arbitrary-product code. It stops with false at the first line the user
            // leaves unmapped or whose mapping cannot be saved.
            bool _bRv = true;
            string ssqlprod = string.Empty;

            int iKey = -1;
            DataRow _nDataRow_geo = null;

            _sMsg = string.Empty;

            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow _nProdRow = _dtTable.Rows[i];

                // 상품이 조회 되지 않은 상태에서 데이터 저장시도
                if (_nProdRow["pcode"].ToString() == "-1")
                {
                    if (MsgBox.ShowYesNo("상품명 : [" + _nProdRow["pname"].ToString() + "]는(은) 매핑된 상품이 없습니다." + "\n\n"
                        + "매핑된 상품이 없는경우에는 자료처리가 되지 않습니다." + "\n\n"
                        + "상품을 신규로 등록 하거나 상품을 선택하시겠습니까?" + "\n\n" + "※ 선택한 상품이 없을경우 임의상품으로 등록가능합니다.", Properties.Resources.Str00100, true) == MessageBoxResult.No)
                    {
                        _sMsg = "상품명 : [" + _nProdRow["pname"].ToString() + "]는(은) 매핑된 상품이 없습니다.";
                        return false;
                    }
                    else
                    {
                        iKey = -1;

                        _nDataRow_geo = null;

                        // Which product search window opens depends on two per-PC settings parsed
                        // with bool.Parse, each defaulting to "False"; all three open with the
                        // line's product name as the search text, single selection, adding
                        // allowed, and m_Ocode.
                        if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
                        {
                            ProductDalvazoFindWindow.Params _prms = new ProductDalvazoFindWindow.Params(_nProdRow["pname"].ToString());

                            _prms.IsAllowMultiSelect = false;
                            _prms.IsAllowProdAddNew = true;
                            _prms.Ocode = m_Ocode;

                            _nDataRow_geo = J3Main.DbObject.TableBase.ShowFindWindow(new ProductTable.DataFind(), _prms, System.Windows.Window.GetWindow(this));
                        }
                        else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                        {
                            ProductFindWindow.Params _prms = new ProductFindWindow.Params(_nProdRow["pname"].ToString());

                            _prms.IsAllowMultiSelect = false;
                            _prms.IsAllowProdAddNew = true;
                            _prms.Ocode = m_Ocode;

                            _nDataRow_geo = J3Main.DbObject.TableBase.ShowFindWindow(new ProductTable.DataFind(), _prms, System.Windows.Window.GetWindow(this));
                        }
                        else
                        {
                            ProductInformalFindWindow.Params _prms = new ProductInformalFindWindow.Params(_nProdRow["pname"].ToString());

                            _prms.IsAllowMultiSelect = false;
                            _prms.IsAllowProdAddNew = true;
                            _prms.Ocode = m_Ocode;

                            _nDataRow_geo = J3Main.DbObject.TableBase.ShowFindWindow(new ProductTable.DataFind(), _prms, System.Windows.Window.GetWindow(this));
                        }

                        // A selected row supplies its code; no selection leaves iKey at -1.
                        if (_nDataRow_geo != null)
                        {
                            iKey = int.Parse(_nDataRow_geo["code"].ToString());
                        }

                        // With nothing selected, the user may still accept the line as an
                        // arbitrary product, which uses product code 1; refusing stops the
                        // process.
                        if (iKey == -1)
                        {
                            if (MsgBox.ShowYesNo("상품명 : [" + _nProdRow["pname"].ToString() + "]는(은) 매핑된 상품이 없습니다." + "\n\n"
                                                    + "임의상품으로 등록하시겠습니까?", Properties.Resources.Str00100, true) == MessageBoxResult.No)
                            {
                                _sMsg = "상품명 : [" + _nProdRow["pname"].ToString() + "]는(은) 매핑된 상품이 없습니다.";
                                return false;
                            }
                            else
                            {
                                iKey = 1;
                            }
                        }

                        // A mapping is saved only for a real product; code 1 is not mapped to the
                        // product name, so the same name prompts again next time.
                        if (iKey != 1)
                        {
                            if (!GetCrnRequest.InsertHotaxProdMapping(iKey, _nProdRow["pname"].ToString()))
                            {
                                _sMsg = "상품명 : [" + _nProdRow["pname"].ToString() + "] 매핑시 오류가 발생하였습니다.";
                                return false;
                            }
                        }

                        // The resolved code goes onto the row, where ExportToBuyDetail reads it to
                        // look up the product.
                        _nProdRow["pcode"] = iKey;

                        _nProdRow.AcceptChanges();
                    }
                }
            }

            return _bRv;
        }
        #endregion

        #region [ 매입전표 생성 ]
        private int HomeTaxSaveBuy(DataTable _dtTable, DataRow _nCustRow, int _iScode, out string _sMsg)
        {
            // Creates one purchase master and one purchase detail per invoice line, returning the
            // master's midx or -1 with a message.
            _sMsg = string.Empty;

            // _scodetype is the warehouse code from cmbSname, written as scode on each detail row.
            int _scodetype = _iScode;

            int _rv = -1;

            DataRow _nClsRow = null;

            // A SaleMstTable in BUY mode supplies the table name for an empty DataTable and a new
            // row in it, which ExportToBuyMaster fills and inserts.
            J3Main.DbObject.TableBase _clsTableMst = new J3Main.DbObject.SaleMstTable(GVar.Db, BizMode.BUY);
            DataTable _dtTableMst = GVar.Db.GetEmptyDataTable(_clsTableMst.TableName);
            _nClsRow = _clsTableMst.GetNewRow(_dtTableMst);

            // The master takes its date and customer from the first line row, since those columns
            // are the same header values on every row.
            _rv = this.ExportToBuyMaster(_clsTableMst, _nClsRow, _dtTable.Rows[0]);
            if (_rv == -1)
            {
                _sMsg = "매입자료(MAST) 생성시 오류가 발생하였습니다.";
                return _rv;
            }

            J3Main.DbObject.TableBase _dbBuyDet = null;
            DataTable _dtBuyDet = null;

            _dbBuyDet = new J3Main.DbObject.SaleDetTable(GVar.Db, BizMode.BUY);
            _dtBuyDet = GVar.Db.GetEmptyDataTable(_dbBuyDet.TableName);

            #region [ 3. 소스 데이터 iter ]
            // ***** 3. 소스 데이터를 반복하면서 재고, 장부에 저장 *****
            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                // Each line gets its own new detail row; purchase seq is numbered 1..n from the
                // loop index, not copied from the invoice line's seq.
                DataRow _dtRowBuyDet = _dbBuyDet.GetNewRow(_dtBuyDet);
                if (!(ExportToBuyDetail(i + 1, _dtTable.Rows[i], _dtRowBuyDet, _nClsRow, _dbBuyDet, _nCustRow, _scodetype)))
                {
                    _sMsg = "매입자료(DET) 생성시 오류가 발생하였습니다.";
                    return -1;
                }
            }
            #endregion

            // _rv still holds the master midx returned by ExportToBuyMaster.
            return _rv;
        }

        #region [ 매입_매출전표 MST ]

        private int ExportToBuyMaster(J3Main.DbObject.TableBase _dbMst, DataRow _dtRowMst, DataRow _dtRowMain)
        {
            // The invoice write date becomes the deal date, and the customer is the ccode already
            // resolved on the source row.
            _dtRowMst["dealdate"] = _dtRowMain["h_writedate"];
            _dtRowMst["ccode"] = _dtRowMain["ccode"];
            _dtRowMst["ocode"] = m_Ocode;
            // The remarks text is fixed and creator and updater both get the logged-in user.
            _dtRowMst["input_type"] = DataInputPath.BASIC;
            _dtRowMst["remarks"] = "국세청홈텍스자료";
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // Validation runs before the insert; a non-empty validation message is shown to the
            // user, and either way -1 is returned.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    System.Windows.MessageBox.Show(_dbMst.LastInvalidErrMessage, Properties.Resources.Str01055);
                }
                return -1;
            }

            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }

            // The int cast expects midx to hold the new key once InsertRow has succeeded.
            return (int)_dtRowMst["midx"];
        }

        private bool ExportToBuyDetail(int _BuySeq, DataRow _dtRowSourceDet, DataRow _dtRowBuyDet, DataRow _dtRowBuyMst, J3Main.DbObject.TableBase _dbBuyDet, DataRow _dtRowCust, int _scode)
        {
            // Reads the mapped product for the current organisation, decides the tax type from the
            // product and the customer's VAT type, fills the detail row from the invoice line and
            // inserts it under the master row.
            string ssql = string.Empty;

            string sPCode = string.Empty;
            string sPName = string.Empty;
            string sPNorm = string.Empty;

            DataTable _dtTblPdt = null;

            ssql = "";
            // The INNER JOIN to product_d with b.ocode = m_Ocode means a product with no product_d
            // row for this organisation is not found, and the line fails with a message.
            ssql = "SELECT a.code, a.name, a.norm, a.tax_yn, b.buyprice";
            ssql += " FROM (product_m AS a";
            ssql += " INNER JOIN product_d AS b ON (a.code = b.pcode";
            ssql += " AND b.ocode = " + this.m_Ocode.ToString() + "))";
            ssql += " WHERE";
            ssql += " a.code = " + _dtRowSourceDet["pcode"].ToString();

            _dtTblPdt = GVar.Db.GetDataTable(ssql, true);

            if (_dtTblPdt == null)
            {
                System.Windows.MessageBox.Show("매핑된 상품정보를 가져오지 못햇습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (_dtTblPdt.Rows.Count <= 0)
            {
                System.Windows.MessageBox.Show("매핑된 상품정보를 가져오지 못햇습니다.", Properties.Resources.Str01055);
                return false;
            }

            // The customer's VAT type comes from the row read in ExportToTax.
            sbyte _customerTaxType = System.Convert.ToSByte(_dtRowCust["vattype"]);
            TaxType _prodTaxType = TaxType.FREE_TAX;

            // Product code 1 is the arbitrary product chosen in HomeTaxProd_Sync: the line keeps
            // its own name, no spec is set, and the tax type follows the line's VAT, with 0 giving
            // FREE_TAX and anything else NORMAL_TAX.
            if (_dtTblPdt.Rows[0]["code"].ToString() == "1")
            {
                sPCode = "1";
                sPName = _dtRowSourceDet["pname"].ToString();
                sPNorm = string.Empty;
                if (double.Parse(_dtRowSourceDet["vat"].ToString()) == 0)
                {
                    _prodTaxType = TaxType.FREE_TAX;
                }
                else
                {
                    _prodTaxType = TaxType.NORMAL_TAX;
                }
            }
            else
            {
                // A real product supplies its own name, spec and tax_yn, which is cast directly to
                // TaxType.
                sPCode = _dtTblPdt.Rows[0]["code"].ToString();
                sPName = _dtTblPdt.Rows[0]["name"].ToString();
                sPNorm = _dtTblPdt.Rows[0]["norm"].ToString();
                _prodTaxType = (TaxType)System.Convert.ToSByte(_dtTblPdt.Rows[0]["tax_yn"]);

            }

            TaxType _taxType;
            int _iTscode = _scode;

            // A customer with VAT type 3 turns a NORMAL_TAX line into ZERO_TAX; FREE_TAX lines,
            // and all lines for other VAT types, keep the product's tax type.
            if (_customerTaxType == 3 && _prodTaxType == TaxType.NORMAL_TAX)
            {
                _taxType = TaxType.ZERO_TAX;
            }
            else
            {
                _taxType = _prodTaxType;
            }

            // The detail links to its master through the master row's midx, filled by the earlier
            // insert.
            _dtRowBuyDet["midx"] = _dtRowBuyMst["midx"];
            _dtRowBuyDet["seq"] = _BuySeq;
           
            _dtRowBuyDet["pcode"] = sPCode;
            _dtRowBuyDet["pname"] = sPName;
            _dtRowBuyDet["pnorm"] = sPNorm;

            // The purchase price is the tax-inclusive price_cal, not the invoice's unit price
            // column.
            _dtRowBuyDet["price"] = _dtRowSourceDet["price_cal"];
            _dtRowBuyDet["remarks"] = _dtRowSourceDet["remarks_det"];

            _dtRowBuyDet["tax_type"] = _taxType;
            // The whole quantity counts as pieces, with box and bowl quantities zero, and no
            // discount is applied.
            _dtRowBuyDet["qty"] = _dtRowSourceDet["qty"];
            _dtRowBuyDet["sup_amt"] = _dtRowSourceDet["sup_amt"];
            _dtRowBuyDet["vat"] = _dtRowSourceDet["vat"];
            _dtRowBuyDet["dc"] = 0;
            // tot_amt is the invoice line's sup_amt plus vat.
            _dtRowBuyDet["tot_amt"] = _dtRowSourceDet["total"];

            _dtRowBuyDet["box_qty"] = 0;
            _dtRowBuyDet["bowl_qty"] = 0;
            _dtRowBuyDet["pce_qty"] = _dtRowSourceDet["qty"];

            _dtRowBuyDet["scode"] = _iTscode;
            _dtRowBuyDet["charge_code"] = GVar.LoginUser.UserCode;
            _dtRowBuyDet["input_type"] = DataInputPath.BASIC;
            _dtRowBuyDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowBuyDet["data_updater"] = GVar.LoginUser.UserCode;

            // Falls back to a generic resource message when validation fails without a message of
            // its own.
            if (!_dbBuyDet.IsValidInput(SaveMode.ADDNEW, _dtRowBuyDet))
            {
                if (_dbBuyDet.LastInvalidErrMessage != string.Empty)
                {
                    System.Windows.MessageBox.Show(_dbBuyDet.LastInvalidErrMessage);
                }
                else
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                }

                return false;
            }

            // The master row is passed along with the detail row to InsertRow.
            if (!_dbBuyDet.InsertRow(_dtRowBuyDet, _dtRowBuyMst, true, false))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 매출_매입세금계산서 MST & DET
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <param name="_sMsg"></param>
        /// <returns></returns>
        private int HomeTaxSaveBuyTax(DataTable _dtTable, int _iBuyKey, out string _sMsg)
        {
            // Inserts a buy_tax_m header and buy_tax_d lines copied from the invoice, links the
            // purchase slip's details to the new key, stamps h_taxno on the invoice, and
            // optionally posts a voucher. It returns the new key, or -1 with a message when an
            // insert affects no row.
            string ssql = string.Empty;
            _sMsg = string.Empty;
            int iTaxKey = -1;
            string strBType;
            
            J3Main.DbObject.SaleTaxTable _nClsSaleTax = new J3Main.DbObject.SaleTaxTable(GVar.Db);

            // Tax type: h_tax_type "0" gives "0"; otherwise zero header VAT gives "2" and any
            // other VAT gives "1". For example, h_tax_type 1 with h_vat 0 gives "2".
            if (_dtTable.Rows[0]["h_tax_type"].ToString() == "0")
            {
                strBType = "0";
            }
            else
            {
                if (double.Parse(_dtTable.Rows[0]["h_vat"].ToString()) == 0)
                {
                    strBType = "2";
                }
                else
                {
                    strBType = "1";
                }
            }

            // The header row copies customer, date, remarks, received flag and approval number
            // from row 0; immd_yn 0 sets this apart from HomeTaxSaveImmdTax, which writes 1, and
            // blank, card_yn and cng_reason get fixed values.
            ssql = "INSERT INTO buy_tax_m (ocode, immd_yn, tax_type, ccode, writedate, ";
            ssql += "blank, remarks, recved_yn, card_yn, etax_appv_no, cng_reason, ";
            ssql += "data_created, data_creator,data_updater) VALUES (";
            ssql += this.m_Ocode.ToString();
            ssql += ", " + 0.ToString();
            ssql += ", " + strBType;
            ssql += ", " + _dtTable.Rows[0]["ccode"].ToString();
            ssql += ", '" + GMod.ConvertDateTimeToStringFormat(_dtTable.Rows[0]["h_writedate"].ToString(), "yyyy-MM-dd") + "'";
            ssql += ", " + 0.ToString();
            ssql += ", '" + GMod.CnvSQLData(_dtTable.Rows[0]["h_remarks"].ToString(), false) + "'";
            ssql += ", " + _dtTable.Rows[0]["h_recved_yn"].ToString();
            ssql += ", " + 0.ToString();
            ssql += ", '" + GMod.CnvSQLData(_dtTable.Rows[0]["h_appv_no"].ToString(), false) + "'";
            ssql += ", ''";
            ssql += ", NOW()";
            ssql += ", " + GVar.LoginUser.UserCode.ToString();
            ssql += ", " + GVar.LoginUser.UserCode.ToString();
            ssql += " )";

            if (GVar.Db.ExecuteNonQuery(ssql) <= 0)
            {
                _sMsg = "매입세금계산서[MAST] 생성시 오류가 발생하였습니다.";
                return iTaxKey;
            }

            // The new header key is read back through SaleTaxTable.GetLastID right after the
            // insert, before any other insert runs.
            iTaxKey = _nClsSaleTax.GetLastID();

            // Each invoice line becomes a buy_tax_d row under the new key, keeping its original
            // seq, date, name and remarks, with empty spec and unit.
            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow _dtRow = _dtTable.Rows[i];

                ssql = string.Empty;
                ssql = "INSERT INTO buy_tax_d ( midx, seq, dealdate, pname, pnorm, unit, ";
                ssql += "qty, price, sup_amt, vat, remarks, ";
                ssql += "data_created, data_creator,data_updater) VALUES (";

                ssql += " " + iTaxKey.ToString();
                ssql += ", " + _dtRow["seq"].ToString();
                ssql += ", '" + GMod.ConvertDateTimeToStringFormat(_dtRow["dealdate"].ToString(), "yyyy-MM-dd") + "'";

                ssql += ", '" + GMod.CnvSQLData(_dtRow["pname"].ToString(), false) + "'";
                ssql += ", ''";
                ssql += ", ''";
                ssql += ", " + _dtRow["qty"].ToString();
                // Here price is the invoice's own unit price, while the purchase slip used
                // price_cal.
                ssql += ", " + _dtRow["price"].ToString();
                ssql += ", " + _dtRow["sup_amt"].ToString();
                ssql += ", " + _dtRow["vat"].ToString();
                ssql += ", '" + GMod.CnvSQLData(_dtRow["remarks_det"].ToString(), false) + "'";
                ssql += ", NOW()";
                ssql += ", " + GVar.LoginUser.UserCode.ToString();
                ssql += ", " + GVar.LoginUser.UserCode.ToString();
                ssql += " )";

                if (GVar.Db.ExecuteNonQuery(ssql) <= 0)
                {
                    _sMsg = "매입세금계산서[DET] 생성시 오류가 발생하였습니다.";
                    return - 1;
                }

            }

            // [ 매입 자료 연결 ]
            ssql = "";
            // Every detail row of the purchase slip created by HomeTaxSaveBuy gets the new tax
            // invoice key in taxno; InsertAccountbook_Det and UpdateAcntStat_BaseTax later find
            // those slips through it.
            ssql = "UPDATE buy_m AS a";
            ssql += " INNER JOIN buy_d AS b ON a.midx = b.midx SET";
            ssql += " b.taxno = " + iTaxKey.ToString();
            ssql += " WHERE";
            ssql += " a.midx = " + _iBuyKey.ToString();

            GVar.Db.ExecuteNonQuery(ssql);

            //매입 홈텍스 매핑 midx 갱신
            ssql = "";
            // Stamping h_taxno keeps this invoice out of later loading queries and makes
            // RefreshSheet_Main turn the actions off; the match also checks h_tax_type. The
            // affected row counts of both updates are not checked.
            ssql = "UPDATE buy_h_tax_m SET";
            ssql += " h_taxno = " + iTaxKey.ToString();
            ssql += " WHERE";
            ssql += " h_appv_no = '" + GMod.CnvSQLData(_dtTable.Rows[0]["h_appv_no"].ToString(), false) + "'";
            ssql += " AND h_tax_type = " + _dtTable.Rows[0]["h_tax_type"].ToString();

            GVar.Db.ExecuteNonQuery(ssql);

            // The voucher is posted unless the purchase auto-accounting setting is stored as
            // something other than "True"; an absent setting counts as "True".
            if ((GVar.ConfigDB.GetValue("세금계산서회계자동생성(매입)", bool.TrueString)) == bool.TrueString)
            {
                InsertAccountbook_Det(iTaxKey);
            }

            return iTaxKey;
        }

        #endregion


        #endregion

        private void btnBuySaveEach_Click(object sender, RoutedEventArgs e)
        {
            // Opens the per-line purchase dialog for this invoice.
            this.BuySaveEach();
        }

        private void BuySaveEach()
        {
            // The dialog gets the approval number and organisation code and shares this window's
            // owner; only a true result counts as done.
            HomeTaxSaleBuyFindWindow _vTempDialog = new HomeTaxSaleBuyFindWindow(this.m_Code);
            _vTempDialog.m_Ocode = this.m_Ocode;
            _vTempDialog.Owner = this.Owner;
            bool? dialogResult = _vTempDialog.ShowDialog();
            if (dialogResult == true)
            {
                // On success the actions are turned off and bDialogYn is set, as on the other
                // processing paths.
                this.SetBuyEnabel();

                this.bDialogYn = true;
                MjWpfForms.FloatMsg.Show("연동처리가 완료되었습니다.", this, false, 1000);
            }
            
        }

        private void btnCashBook_Click(object sender, RoutedEventArgs e)
        {
            // Without input rights for the cash book screen the handler ends silently.
            if(GVar.Auth.GetValue("CashBookSaveUC", AuthorityType.INPUT, false, true) == false)
            {
                return ;
            }

            string _sMsg = string.Empty;
            MessageBoxResult _messres = MsgBox.ShowYesNoCancel("임의경비\n[경비자료를 생성하지 않고 경비처리진행]\n처리시 [예]를\n\n" +
                                                               "일반경비\n[경비자료를 생성하고 경비처리진행]\n처리시 [아니요]를\n\n" +
                                                               "경비처리를 취소하실려면 [취소]를 누르세요.",
                                                               "경비처리");
            // The button order is the reverse of btnBuySave: here Yes only writes the -1 marker
            // into h_cashno, and No opens the full cash dialog.
            if (_messres == MessageBoxResult.Yes)
           {
                this.CashCheckEach();
            }
            else if (_messres == MessageBoxResult.No)
            {
                this.CashSaveEach();
            }
        }

        private void CashSaveEach()
        {
            // The cash dialog receives the approval number and m_Ocode; a true result turns the
            // actions off and sets bDialogYn.
            HomeTaxCashSaveWindow _vTempDialog = new HomeTaxCashSaveWindow(this.m_Code);

            _vTempDialog.m_Ocode = this.m_Ocode;

            _vTempDialog.Owner = this.Owner;
            bool? dialogResult = _vTempDialog.ShowDialog();
            if (dialogResult == true)
            {
                this.SetBuyEnabel();

                this.bDialogYn = true;
                MjWpfForms.FloatMsg.Show("경비처리가 완료되었습니다.", this, false, 1000);
            }
        }

        private void CashCheckEach()
        {
            // Marks the invoice as handled by cash with h_cashno = -1 and creates no cash record;
            // the -1 keeps it out of the loading queries.
            string ssql = string.Empty;
            string _sMsg = string.Empty;

            ssql = "";
            ssql = "UPDATE buy_h_tax_m SET";
            ssql += " h_cashno = -1";
            ssql += " WHERE";
            ssql += " h_appv_no = '" + GMod.CnvSQLData(this.m_Code, false) + "'";

            // Only a negative result counts as failure, so an update that touches zero rows is
            // still reported as done.
            if (GVar.Db.ExecuteNonQuery(ssql) < 0)
            {
                MjWpfForms.FloatMsg.Show("경비처리를 실패하였습니다.", this, false, 1000);
                return;
            }

            this.SetBuyEnabel();

            this.bDialogYn = true;

            MjWpfForms.FloatMsg.Show("경비처리가 완료되었습니다.", this, false, 1000);
        }

        private void BuyCheckEach()
        {
            // Marks the invoice as purchase-handled with h_taxno = -1 and creates no purchase slip
            // or tax invoice; the same failure rule as CashCheckEach applies.
            string ssql = string.Empty;
            string _sMsg = string.Empty;
           
            ssql = "";
            ssql = "UPDATE buy_h_tax_m SET";
            ssql += " h_taxno = -1";
            ssql += " WHERE";
            ssql += " h_appv_no = '" + GMod.CnvSQLData(this.m_Code, false) + "'";

            if (GVar.Db.ExecuteNonQuery(ssql) < 0)
            {
                MjWpfForms.FloatMsg.Show("임의매입처리가 실패하였습니다.", this, false, 1000);
                return;
            }

            this.SetBuyEnabel();

            this.bDialogYn = true;

            MjWpfForms.FloatMsg.Show("임의매입처리가 완료되었습니다.", this, false, 1000);
        }

        #region AdDon_Right12. [회계 전표 생성]
        /// <param name="_iNidx">매입마스터</param>
        /// <param name="_bOption">수동</param>
        private void InsertAccountbook_Det(int _iNidx, bool _bOption = false)
        {
            // Posts one voucher for purchase tax invoice _iNidx: debit the customer's tax-invoice
            // purchase account for the supply amount, debit "13500" for any VAT, credit the
            // customer's purchase account for both together. The voucher id goes into
            // buy_tax_m.accountbook_code and into immdacc. Amounts already handled on linked slips
            // with acnt_stat 2 are subtracted first.
            var ssql = string.Empty;

            string strBuyCode = string.Empty;
            string strBuyetaxCode = string.Empty;

            int accid;
            DataTable _dtTable;
            J3Main.DbObject.AccountBookCreate clsAcnt = new J3Main.DbObject.AccountBookCreate(GVar.Db);

            bool _bChkEA = false;

            DataTable _dtTableCustMst;
            DataTable _dtTableMstLnq;
            double _dTotSupAmt = 0;  // 공급가
            double _dTotVatAmt = 0; // 성가
            double _dTempSupAmt = 0; // 임의매입공급가
            double _dTempVatAmt = 0; // 임의매입세가

            System.DateTime datetime;

            #region [ 계산서에서 수동으로 회계처리한 데이터 마이너스 처리 ]
            // _bOption true skips the check for linked slips with acnt_stat 2 and, at the end, the
            // acnt_stat update; callers in this class pass the default false.
            if (_bOption == true)
            {
                _bChkEA = false;
            }
            else
            {
                _bChkEA = this.GetSaleAccountbookYn(_iNidx);
            }

            #endregion

            #region [ 데이터 체크 - 전표 중복 생성 ]
            // The voucher date is the tax invoice's writedate; with no header row the method ends
            // without posting.
            ssql = "SELECT a.writedate FROM buy_tax_m AS a WHERE a.midx = " + _iNidx.ToString();
            _dtTable = GVar.Db.GetDataTable(ssql, true);

            if (_dtTable == null)
            {
                return;
            }
            if (_dtTable.Rows.Count == 0)
            {
                return;
            }

            // The direct cast requires writedate to come back as a DateTime value.
            datetime = (System.DateTime)_dtTable.Rows[0]["writedate"];

            string _strCommTitle = string.Empty;
            int _cntrow = 0;

            // The default title is a resource prefix, the tax key and "]"; the line queries below
            // replace it when they return rows.
            _strCommTitle = Properties.Resources.Str05660 + _iNidx.ToString() + "]";


            // When linked slips with acnt_stat 2 exist, the title comes from the linked slips that
            // are not in that state, and their stat-2 totals are read so they can be subtracted.
            if (_bChkEA == true)
            {
                DataTable _dtSale;
                ssql = "SELECT d.pname";
                ssql += " FROM buy_m AS m";
                ssql += " INNER JOIN buy_d AS d ON m.midx = d.midx";
                ssql += " WHERE d.taxno = " + _iNidx.ToString();
                ssql += " AND m.acnt_stat <> 2";
                ssql += " ORDER BY d.seq";
                _dtSale = GVar.Db.GetDataTable(ssql, true);

                if (_dtSale != null)
                {
                    _cntrow = _dtSale.Rows.Count;
                    if (_cntrow > 0)
                    {
                        // With several lines the title is the first name, a resource word, the
                        // count of the remaining lines and another resource word; three lines give
                        // the first name plus Str04418, "2" and Str03460.
                        _strCommTitle = _dtSale.Rows[0]["pname"].ToString();
                        if (_cntrow > 1)
                        {
                            _cntrow--;
                            _strCommTitle = _strCommTitle + Properties.Resources.Str04418 + _cntrow.ToString() + Properties.Resources.Str03460;
                        }

                    }
                }

                // Sums the supply amount and VAT of the linked slips with acnt_stat 2; their
                // customer must have an account_cust row, or the subtraction stays zero.
                ssql = "SELECT a.midx, a.ccode, b.code, a.sumamt, a.sumvat";
                ssql += " FROM";
                ssql += " (SELECT d.taxno AS midx, m.ccode, SUM(d.sup_amt) AS sumamt, SUM(d.vat) AS sumvat";
                ssql += " FROM buy_m AS m";
                ssql += " INNER JOIN buy_d AS d ON m.midx = d.midx";
                ssql += " WHERE d.taxno = " + _iNidx.ToString();
                ssql += " AND m.acnt_stat = 2";
                ssql += " GROUP BY d.taxno, m.ccode) as a";
                ssql += " INNER JOIN account_cust AS b ON a.ccode = b.ccode";

                _dtTableMstLnq = GVar.Db.GetDataTable(ssql, true);
                if (_dtTableMstLnq != null && _dtTableMstLnq.Rows.Count > 0)
                {
                    _dTempSupAmt = (double)_dtTableMstLnq.Rows[0]["sumamt"];
                    _dTempVatAmt = (double)_dtTableMstLnq.Rows[0]["sumvat"];
                }
                
            }
            else
            {
                // Without such slips, the title comes from the tax invoice's own lines in seq
                // order.
                DataTable _dtSale;
                ssql = "SELECT d.pname";
                ssql += " FROM buy_tax_m AS m";
                ssql += " INNER JOIN buy_tax_d AS d ON m.midx = d.midx";
                ssql += " WHERE";
                ssql += " m.midx = " + _iNidx.ToString();
                ssql += " ORDER BY d.seq";
                _dtSale = GVar.Db.GetDataTable(ssql, true);

                if (_dtSale != null)
                {
                    _cntrow = _dtSale.Rows.Count;
                    if (_cntrow > 0)
                    {
                        _strCommTitle = _dtSale.Rows[0]["pname"].ToString();
                        if (_cntrow > 1)
                        {
                            _cntrow--;
                            _strCommTitle = _strCommTitle + Properties.Resources.Str04418 + _cntrow.ToString() + Properties.Resources.Str03460;
                        }

                    }
                }
            }

            #endregion


            #region [ 거래처 회계연동 ]

            // Starting values; the customer row read below replaces both before any entry is
            // posted.
            strBuyCode = "25100";

            strBuyetaxCode = "14600";

            #endregion

            #region [ 계산서내용과 데이터와 합 -부가세제외 ]
            // Sums the tax invoice lines and fetches the customer's account codes; the INNER JOINs
            // mean a customer without an account_cust row yields nothing, and the method ends
            // without posting.
            ssql = "SELECT a.midx, a.ccode, b.code, a.sumamt, a.sumvat, c.acnt_code_buy, c.acnt_etax_buy";
            ssql += " FROM";
            ssql += " (((SELECT m.midx, m.ccode, SUM(sup_amt) AS sumamt, SUM(vat) AS sumvat";
            ssql += " FROM buy_tax_m AS m";
            ssql += " INNER JOIN buy_tax_d AS d ON m.midx = d.midx";
            ssql += " WHERE m.midx = " + _iNidx.ToString();
            ssql += " GROUP BY m.midx, m.ccode) AS a";
            ssql += " INNER JOIN account_cust AS b ON a.ccode = b.ccode)";
            ssql += " INNER JOIN customers AS c ON a.ccode = c.code)";

            _dtTableCustMst = GVar.Db.GetDataTable(ssql, true);

            if (_dtTableCustMst == null)
            {
                return;
            }
            if (_dtTableCustMst.Rows.Count == 0)
            {
                return;
            }

            // The direct casts expect both sums to come back as double.
            _dTotSupAmt = (double)_dtTableCustMst.Rows[0]["sumamt"];
            _dTotVatAmt = (double)_dtTableCustMst.Rows[0]["sumvat"];

            // Amounts already on stat-2 slips are taken off: 100000 supply with 10000 VAT, less
            // 30000 and 3000, leaves 70000 and 7000 to post.
            _dTotSupAmt -= _dTempSupAmt;
            _dTotVatAmt -= _dTempVatAmt;

            // When the stat-2 slips account for the whole invoice, nothing is left and no voucher
            // is created.
            if (_bChkEA == true && (_dTotSupAmt + _dTotVatAmt) == 0)
            {
                return;
            }
            #endregion

            // The customer's own purchase and tax-invoice purchase account codes are the ones
            // posted.
            strBuyCode = _dtTableCustMst.Rows[0]["acnt_code_buy"].ToString();
            strBuyetaxCode = _dtTableCustMst.Rows[0]["acnt_etax_buy"].ToString();

            #region [ 전표 생성 ]
            // 매입
            accid = clsAcnt.CreateMaster(datetime, this.m_Ocode, DataInputPath.ACNT_AUTO_TAX_BUY, -1, "");
            // The debits of supply and VAT equal the single credit of supply plus VAT, so the
            // voucher balances; the VAT debit is skipped when VAT is zero, and the partner is the
            // account_cust code.
            clsAcnt.AddDetail(AccountBookType.Debit, strBuyetaxCode, _dTotSupAmt, 0, _strCommTitle.ToString(), _dtTableCustMst.Rows[0]["code"].ToString(), -1, 0);
            if (_dTotVatAmt != 0)
            {
                clsAcnt.AddDetail(AccountBookType.Debit, "13500", _dTotVatAmt, 0, _strCommTitle, _dtTableCustMst.Rows[0]["code"].ToString(), -1, 0);
            }
            clsAcnt.AddDetail(AccountBookType.Credit, strBuyCode, _dTotSupAmt + _dTotVatAmt, 0, _strCommTitle, _dtTableCustMst.Rows[0]["code"].ToString(), -1, 0);
            
            // The voucher id is stored on the tax invoice header; the update result is not
            // checked.
            ssql = "update buy_tax_m set";
            ssql += " accountbook_code = " + accid.ToString();
            ssql += " where";
            ssql += " midx = " + _iNidx.ToString();

            GVar.Db.ExecuteNonQuery(ssql);

            // immdacc keeps this voucher id for the window's lifetime; HomeTaxSaveImmdTax writes
            // it into h_accountbook_code.
            this.immdacc = accid;

            if(_bOption == false)
            {
                // Linked purchase slips still at acnt_stat 0 are moved to 1 once the voucher
                // exists.
                this.UpdateAcntStat_BaseTax(_iNidx);
            }
            #endregion

        }

        /// <summary>
        /// 판매 수동 자료 확인
        /// </summary>
        /// <param name="_iNidx"></param>
        /// <returns></returns>
        private bool GetSaleAccountbookYn(int _iNidx)
        {
            // Returns true when at least one purchase slip whose detail carries taxno _iNidx has
            // acnt_stat 2; a null result, or anything but one count row, gives false.
            string ssql = string.Empty;
            DataTable _dtTable = null;

            #region [ 중복자료 확인 ]
            ssql = "";
            ssql += "SELECT COUNT(*) AS cnt";
            ssql += " FROM buy_m AS m";
            ssql += " INNER JOIN buy_d AS d ON m.midx = d.midx";
            ssql += " WHERE";
            ssql += " d.taxno = " + _iNidx.ToString();
            ssql += " AND m.acnt_stat = 2";

            _dtTable = GVar.Db.GetDataTable(ssql, true);

            if (_dtTable == null)
            {
                return false;
            }

            if (_dtTable.Rows.Count == 1)
            {
                if ((int.Parse(_dtTable.Rows[0]["cnt"].ToString())) > 0)
                {
                    return true;
                }
                return false;
            }

            #endregion

            return false;
        }

        private void UpdateAcntStat_BaseTax(int _iNidx)
        {
            // Sets acnt_stat to 1 on each purchase slip linked through buy_d.taxno that is still
            // at 0, one UPDATE per slip, with results not checked.
            string ssql = string.Empty;
            DataTable _dtTable = null;

            ssql = "";
            ssql += "SELECT m.midx";
            ssql += " FROM buy_m AS m";
            ssql += " INNER JOIN buy_d AS d ON m.midx = d.midx";
            ssql += " WHERE";
            ssql += " d.taxno = " + _iNidx.ToString();
            ssql += " AND m.acnt_stat = 0";
            // GROUP BY gives one row per slip even when several of its detail lines carry the same
            // taxno.
            ssql += " GROUP BY m.midx";

            _dtTable = GVar.Db.GetDataTable(ssql, true);

            if (_dtTable == null)
            {
                return;
            }

            if (_dtTable.Rows.Count > 0)
            {
                for (int i = 0; i < _dtTable.Rows.Count; i++)
                {
                    DataRow _dtRow = _dtTable.Rows[i];
                    ssql = "";
                    ssql += "UPDATE buy_m SET";
                    ssql += " acnt_stat = 1";
                    ssql += " WHERE";
                    ssql += " midx = " + _dtRow["midx"].ToString();

                    GVar.Db.ExecuteNonQuery(ssql);
                }
            }
        }

        private bool DeleteAccountbook(int _iMstIdx)
        {
            // Returns exactly what AccountBookCreate.DeleteMaster reports for voucher _iMstIdx.
            J3Main.DbObject.AccountBookCreate clsAcnt = new J3Main.DbObject.AccountBookCreate(GVar.Db);
            if (clsAcnt.DeleteMaster(_iMstIdx))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region AdDon_Right05-[아마란스회계연동]
        private void btnAccount_Click(object sender, RoutedEventArgs e)
        {
            // Posts a voucher straight from the invoice, without a purchase slip or tax invoice,
            // and on success turns the actions off and sets bDialogYn.
            string _sMsg = string.Empty;
            if (!this.ExportToAccount(m_Code, out _sMsg))
            {
                System.Windows.MessageBox.Show(_sMsg, "확인");
                return;
            }

            this.SetBuyEnabel();

            this.bDialogYn = true;

            MjWpfForms.FloatMsg.Show("회계연동처리가 완료되었습니다.", this, false, 1000);
        }

        // 홈텍스 매입,매출 데이터 -> 회계 자료로 변경
        private bool ExportToAccount(string _sAppNo, out string _sMsg)
        {
            // Uses the same loading query and customer step as ExportToTax but skips product
            // mapping, because only amounts are posted. It then needs the customer's account_cust
            // row, posts through HomeTaxAccountbook, and stamps h_accountbook_code on the invoice.
            bool _bRv = false;

            DataTable _dtTable = null;
            DataTable _dtAccnt_Client = null;

            string ssql = string.Empty;

            _sMsg = string.Empty;

            #region [ 1. 소스 데이터 체크 ]
            // [ 계산서 상세 가져오기 ]
            ssql = "";
            ssql = "SELECT";
            ssql += " a.h_appv_no, a.h_tax_type, a.h_writedate, a.h_issuedate, a.h_transdate,";
            ssql += " a.h_comp_name, a.h_ceo_name, a.h_comp_sn, a.h_sub_comp_sn, a.h_addr,";
            ssql += " a.h_email, a.h_biz_status, a.h_biz_item, a.h_kind, a.h_recved_yn,";
            ssql += " a.h_remarks, a.h_changereason,";
            ssql += " b.seq, b.dealdate, b.pname, IF(b.qty = 0, 1, b.qty) AS qty, b.price, b.sup_amt, b.vat, b.remarks AS remarks_det, ";
            ssql += " IFNULL(c.ccode,-1) AS ccode, IFNULL(p.pcode,-1) AS pcode, ";
            ssql += " ((b.sup_amt + b.vat) / IF(b.qty = 0, 1, b.qty)) as price_cal,";
            ssql += " (b.sup_amt + b.vat) as total, a.h_sup_amt, a.h_vat, a.h_tot_amt";
            ssql += " , c.comp_sn, d.ccode AS temp_ccode";

            ssql += " FROM (((buy_h_tax_m AS a";
            ssql += " INNER JOIN buy_h_tax_d AS b ON a.h_appv_no = b.h_appv_no)";
            ssql += " LEFT JOIN";
            ssql += " (";
            ssql += " SELECT a.ccode, a.custname, b.comp_sn";
            ssql += " FROM customers_h_sync AS a";
            ssql += " INNER JOIN customers AS b ON a.ccode = b.code";
            ssql += " AND b.ocode = " + this.m_Ocode.ToString();
            ssql += " LEFT JOIN customers_h_sync2 AS c ON a.ccode = c.ccode WHERE c.midx IS NULL";
            ssql += " ) AS c ON a.h_comp_name = c.custname)";
            ssql += " LEFT JOIN";
            ssql += " (";
            ssql += " SELECT dd.ccode, dd.custname, dd.comp_sn, cc.ocode";
            ssql += " FROM customers AS cc";
            ssql += " INNER JOIN customers_h_sync2 AS dd ON dd.ccode = cc.code";
            ssql += " WHERE cc.ocode = " + this.m_Ocode.ToString();
            ssql += " ) AS d ON d.comp_sn = a.h_comp_sn";
            ssql += " LEFT JOIN product_h_sync AS p ON b.pname = p.pname)";

            ssql += " WHERE";
            ssql += " a.h_appv_no = '" + GMod.CnvSQLData(_sAppNo, false) + "'";
            ssql += " and a.h_taxno is null";
            ssql += " and a.h_cashno is null";
            ssql += " and a.h_accountbook_code is null";
            ssql += " ORDER BY b.seq";
            // [ 데이터 확인 - 거래처 있는지 확인, 상품 있는지 확인 ]
            _dtTable = GVar.Db.GetDataTable(ssql, true);

            if (_dtTable == null)
            {
                _sMsg = "해당 계산서의 상세내역이 없거나 이미 연동처리된 계산서 입니다.";
                return _bRv;
            }

            if (_dtTable.Rows.Count == 0)
            {
                _sMsg = "해당 계산서의 상세내역이 없거나 이미 연동처리된 계산서 입니다.";
                return _bRv;
            }
            #endregion

            #region [ 2. 거래처 체크 ]
            // [ 거래처 체크 ]
            if (this.HomeTaxCust_Sync(_dtTable, out _sMsg) == false)
            {
                // _sMsg was set by HomeTaxCust_Sync.
                return _bRv;
            }
            #endregion

            #region [ 3. 소스 데이터 재점검 ]

            // 소스데이터 새로 갱신 1
            if (_dtTable.Rows[0]["temp_ccode"] != System.DBNull.Value)
            {
                // As in ExportToTax, a registration-number match replaces ccode on row 0, which
                // the lookup below reads.
                _dtTable.Rows[0]["ccode"] = _dtTable.Rows[0]["temp_ccode"].ToString();
            }

            // 소스데이터 재갱신 2
            ssql = "";
            // The INNER JOIN with account_cust means a customer with no accounting partner row
            // fails here; b_code is that partner code, used on each voucher line.
            ssql = "SELECT c.code, c.code1, c.comp_name, c.vattype, c.acnt_code_buy, c.acnt_etax_buy, a.code AS b_code FROM account_cust AS a";
            ssql += " INNER JOIN customers AS c ON a.ccode = c.code";
            ssql += " WHERE";
            ssql += " c.code = " + _dtTable.Rows[0]["ccode"].ToString();

            _dtAccnt_Client = GVar.Db.GetDataTable(ssql, true);

            if (_dtAccnt_Client == null)
            {
                _sMsg = "매핑된 거래처의 기본정보를 가져오지 못했습니다.";
                return _bRv;
            }

            if (_dtAccnt_Client.Rows.Count <= 0)
            {
                _sMsg = "매핑된 거래처의 기본정보를 가져오지 못했습니다.";
                return _bRv;
            }


            // HomeTaxAccountbook returns the new voucher id, or -1 when the invoice totals cannot
            // be read.
            int _midx = this.HomeTaxAccountbook(_dtTable, _dtAccnt_Client.Rows[0], out _sMsg);
            if (_midx == -1)
            {
                // The message from HomeTaxAccountbook is replaced by this fixed one.
                _sMsg = "회계전표 생성시 오류가 발생하였습니다.";
                return _bRv;
            }

            ssql = "";
            // Stamping h_accountbook_code keeps the invoice out of later loading queries and makes
            // RefreshSheet_Main turn the actions off.
            ssql = "UPDATE buy_h_tax_m SET";
            ssql += " h_accountbook_code = " + _midx.ToString();
            ssql += " WHERE";
            ssql += " h_appv_no = '" + GMod.CnvSQLData(_sAppNo, false) + "'";

            GVar.Db.ExecuteNonQuery(ssql);



            #endregion

            #region [ 아마란스연동 ]
            // For the two fixed database users the new voucher is also passed to
            // m_ModAmaranth10.TransInsert.
            if (GVar.Db.DbUser == "demo_user1" || GVar.Db.DbUser == "demo_user2")
            {
                this.m_ModAmaranth10.TransInsert( _midx);
            }
            #endregion

            _bRv = true;
            return _bRv;
        }

        /// <summary>
        /// 매입세금계산서 회계전표 생성
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <param name="_nCustRow"></param>
        /// <param name="_sMsg"></param>
        /// <returns></returns>
        private int HomeTaxAccountbook(DataTable _dtTable, DataRow _nCustRow, out string _sMsg)
        {
            // [ 전표 생성 ]
            string ssql = string.Empty;
            // Builds a title from the line names, sums the invoice lines, takes the customer's
            // account codes (optionally changed by the user), and posts a balanced three-line
            // voucher dated at h_writedate; returns the voucher id or -1.
            string _strBuyCode = string.Empty;
            string _strBuyEtaxCode = string.Empty;
            string _strcmmtitle = string.Empty;
            DataTable _dtTableMst;
            double _dTotSupAmt = 0;  // 공급가
            double _dTotVatAmt = 0; // 성가
            _sMsg = string.Empty;

            int immd_nidx = -1;

            #region [ 매입 or 매출 ]
            int _cntrow=0;

            // The cast requires h_writedate to come back as a DateTime value.
            DateTime datetime = (DateTime)_dtTable.Rows[0]["h_writedate"];

            if (_dtTable != null)
            {
                // Same title rule as InsertAccountbook_Det: the first line's name, plus the count
                // of the remaining lines between two resource words when there is more than one
                // line.
                _cntrow = _dtTable.Rows.Count;
                if (_cntrow > 0)
                {
                    _strcmmtitle = _dtTable.Rows[0]["pname"].ToString();
                    if (_cntrow > 1)
                    {
                        _cntrow--;
                        _strcmmtitle = _strcmmtitle + Properties.Resources.Str04418 + _cntrow.ToString() + Properties.Resources.Str03460;
                    }

                }
            }

            J3Main.DbObject.AccountBookCreate clsAcnt = new J3Main.DbObject.AccountBookCreate(GVar.Db);

            // Placeholder; the customer's acnt_code_buy replaces it before posting.
            _strBuyCode = "25100";

            // Totals come from the invoice lines in buy_h_tax_d rather than the header's h_sup_amt
            // and h_vat columns.
            ssql = "SELECT sum(b.sup_amt) AS sum_amt, SUM(b.vat) AS vat FROM buy_h_tax_m AS a";
            ssql += " INNER JOIN buy_h_tax_d AS b ON a.h_appv_no = b.h_appv_no";
            ssql += " where";
            ssql += " a.h_appv_no = '" + GMod.CnvSQLData(_dtTable.Rows[0]["h_appv_no"].ToString(), false) + "'";

            _dtTableMst = GVar.Db.GetDataTable(ssql, true);

            if (_dtTableMst == null)
            {
                return immd_nidx;
            }
            if (_dtTableMst.Rows.Count == 0)
            {
                return immd_nidx;
            }

            // The direct casts expect both sums to come back as double.
            _dTotSupAmt = (double)_dtTableMst.Rows[0]["sum_amt"];
            _dTotVatAmt = (double)_dtTableMst.Rows[0]["vat"];

            _strBuyCode = _nCustRow["acnt_code_buy"].ToString();
            _strBuyEtaxCode = _nCustRow["acnt_etax_buy"].ToString();


            #region [ #weblink 차변 대변 변경기능 ]

            // When the add-on is on, a popup shows the tax-invoice purchase code and the purchase
            // code and may return new ones; cancelling keeps the customer's codes.
            if (this.m_bWeblinkYn == true)
            {
                HomeTaxAbPopUpWindow _vTempDialog = new HomeTaxAbPopUpWindow(_strBuyEtaxCode, _strBuyCode);

                bool? dialogResult = _vTempDialog.ShowDialog();
                if (dialogResult == true)
                {
                    _strBuyEtaxCode = _vTempDialog.Result_AcntCode_Left;
                    _strBuyCode = _vTempDialog.Result_AcntCode_Right;
                }

            }

            #endregion

            int _immdacc;
            // The voucher is dated at the invoice write date and tagged as an automatic purchase
            // tax-invoice entry.
            _immdacc = clsAcnt.CreateMaster(datetime, this.m_Ocode, DataInputPath.ACNT_AUTO_TAX_BUY, -1, "");

            // Debit supply and, when non-zero, VAT on "13500", then credit their sum, so the
            // voucher balances; each line carries the account_cust partner code b_code.
            clsAcnt.AddDetail(AccountBookType.Debit, _strBuyEtaxCode, _dTotSupAmt, 0, _strcmmtitle.ToString(), _nCustRow["b_code"].ToString(), -1, 0);

            if (_dTotVatAmt != 0)
            {
                clsAcnt.AddDetail(AccountBookType.Debit, "13500", _dTotVatAmt, 0, _strcmmtitle, _nCustRow["b_code"].ToString(), -1, 0);
            }
            clsAcnt.AddDetail(AccountBookType.Credit, _strBuyCode, _dTotSupAmt + _dTotVatAmt, 0, _strcmmtitle, _nCustRow["b_code"].ToString(), -1, 0);

            immd_nidx = _immdacc;
            #endregion
            return immd_nidx;
        }
        #endregion

        #region AdDon_Right09. [임의발행]
        /// <summary>
        /// Last voucher id set by InsertAccountbook_Det in this window; zero until one is posted.
        /// HomeTaxSaveImmdTax writes it to h_accountbook_code when it is above zero and NULL
        /// otherwise.
        /// </summary>
        int immdacc;
        private void btnImmd_Click(object sender, RoutedEventArgs e)
        {
            // Issues a purchase tax invoice without a purchase slip; like btnBuySave it parses the
            // selected warehouse, so a warehouse must be chosen.
            string _sMsg = string.Empty;
            if (!this.ExportToImmdTax(m_Code, Int32.Parse(this.cmbSname.SelectedValue.ToString()), out _sMsg))
            {
                System.Windows.MessageBox.Show(_sMsg, "확인");
                return;
            }

            this.SetBuyEnabel();

            this.bDialogYn = true;

            MjWpfForms.FloatMsg.Show("임의발행이 완료되었습니다.", this, false, 1000);
        }

        // 홈텍스 매입,매출 데이터 -> 매입세금계산서 자료로 변경
        private bool ExportToImmdTax(string _sAppNo, int _iScode, out string _sMsg)
        {
            // Same loading query and customer step as ExportToTax, with no product mapping and no
            // purchase slip; it checks that the resolved customer exists and then writes only the
            // tax invoice through HomeTaxSaveImmdTax.
            bool _bRv = false;

            DataTable _dtTable = null;
            DataTable _dtTableclass = null;

            string ssql = string.Empty;

            _sMsg = string.Empty;

            #region [ 1. 소스 데이터 체크 ]
            // [ 계산서 상세 가져오기 ]
            ssql = "";
            ssql = "SELECT";
            ssql += " a.h_appv_no, a.h_tax_type, a.h_writedate, a.h_issuedate, a.h_transdate,";
            ssql += " a.h_comp_name, a.h_ceo_name, a.h_comp_sn, a.h_sub_comp_sn, a.h_addr,";
            ssql += " a.h_email, a.h_biz_status, a.h_biz_item, a.h_kind, a.h_recved_yn,";
            ssql += " a.h_remarks, a.h_changereason,";
            ssql += " b.seq, b.dealdate, b.pname, IF(b.qty = 0, 1, b.qty) AS qty, b.price, b.sup_amt, b.vat, b.remarks AS remarks_det, ";
            ssql += " IFNULL(c.ccode,-1) AS ccode, IFNULL(p.pcode,-1) AS pcode, ";
            ssql += " ((b.sup_amt + b.vat) / IF(b.qty = 0, 1, b.qty)) as price_cal,";
            ssql += " (b.sup_amt + b.vat) as total, a.h_sup_amt, a.h_vat, a.h_tot_amt";
            ssql += " , c.comp_sn, d.ccode AS temp_ccode";

            ssql += " FROM (((buy_h_tax_m AS a";
            ssql += " INNER JOIN buy_h_tax_d AS b ON a.h_appv_no = b.h_appv_no)";
            ssql += " LEFT JOIN";
            ssql += " (";
            ssql += " SELECT a.ccode, a.custname, b.comp_sn";
            ssql += " FROM customers_h_sync AS a";
            ssql += " INNER JOIN customers AS b ON a.ccode = b.code";
            ssql += " AND b.ocode = " + this.m_Ocode.ToString();
            ssql += " LEFT JOIN customers_h_sync2 AS c ON a.ccode = c.ccode WHERE c.midx IS NULL";
            ssql += " ) AS c ON a.h_comp_name = c.custname)";
            ssql += " LEFT JOIN";
            ssql += " (";
            ssql += " SELECT dd.ccode, dd.custname, dd.comp_sn, cc.ocode";
            ssql += " FROM customers AS cc";
            ssql += " INNER JOIN customers_h_sync2 AS dd ON dd.ccode = cc.code";
            ssql += " WHERE cc.ocode = " + this.m_Ocode.ToString();
            ssql += " ) AS d ON d.comp_sn = a.h_comp_sn";
            ssql += " LEFT JOIN product_h_sync AS p ON b.pname = p.pname)";

            ssql += " WHERE";
            ssql += " a.h_appv_no = '" + GMod.CnvSQLData(_sAppNo, false) + "'";
            ssql += " and a.h_taxno is null";
            ssql += " and a.h_cashno is null";
            ssql += " and a.h_accountbook_code is null";
            ssql += " ORDER BY b.seq";
            // [ 데이터 확인 - 거래처 있는지 확인, 상품 있는지 확인 ]
            _dtTable = GVar.Db.GetDataTable(ssql, true);

            if (_dtTable == null)
            {
                _sMsg = "해당 계산서의 상세내역이 없거나 이미 연동처리된 계산서 입니다.";
                return _bRv;
            }

            if (_dtTable.Rows.Count == 0)
            {
                _sMsg = "해당 계산서의 상세내역이 없거나 이미 연동처리된 계산서 입니다.";
                return _bRv;
            }
            #endregion

            #region [ 2. 거래처 & 상품 체크 ]
            // [ 거래처 체크 ]
            if (this.HomeTaxCust_Sync(_dtTable, out _sMsg) == false)
            {
                // _sMsg was set by HomeTaxCust_Sync.
                return _bRv;
            }

            #endregion

            #region [ 3. 소스 데이터 재점검 ]

            // 소스데이터 새로 갱신 1
            if (_dtTable.Rows[0]["temp_ccode"] != System.DBNull.Value)
            {
                // The registration-number match replaces ccode on row 0, the row both the lookup
                // below and the tax invoice header read.
                _dtTable.Rows[0]["ccode"] = _dtTable.Rows[0]["temp_ccode"].ToString();
            }

            // 소스데이터 재갱신 2
            ssql = "";
            // The customer row is only checked for existence here; HomeTaxSaveImmdTax takes ccode
            // from _dtTable.
            ssql = "SELECT a.code, a.code1, a.comp_name, a.vattype FROM customers AS a";
            ssql += " WHERE";
            ssql += " a.code = " + _dtTable.Rows[0]["ccode"].ToString();

            _dtTableclass = GVar.Db.GetDataTable(ssql, true);

            if (_dtTableclass == null)
            {
                _sMsg = "매핑된 거래처의 기본정보를 가져오지 못했습니다.";
                return _bRv;
            }

            if (_dtTableclass.Rows.Count <= 0)
            {
                _sMsg = "매핑된 거래처의 기본정보를 가져오지 못했습니다.";
                return _bRv;
            }
            #endregion


            // -1 is passed as the purchase key since no purchase slip exists on this path.
            if (this.HomeTaxSaveImmdTax(_dtTable, -1, out _sMsg) == -1)
            {
                return _bRv;
            }

            _bRv = true;
            return _bRv;
        }

        /// <summary>
        /// 매출_매입세금계산서 MST & DET
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <param name="_sMsg"></param>
        /// <returns></returns>
        private int HomeTaxSaveImmdTax(DataTable _dtTable, int _iBuyKey, out string _sMsg)
        {
            // Same header and line inserts as HomeTaxSaveBuyTax but with immd_yn 1 and no
            // purchase-slip link; the voucher step runs before the invoice is stamped, so immdacc
            // is set by the time h_accountbook_code is written.
            string ssql = string.Empty;

            _sMsg = string.Empty;

            int iTaxKey = -1;
            string strBType;

            J3Main.DbObject.SaleTaxTable _nClsSaleTax = new J3Main.DbObject.SaleTaxTable(GVar.Db);

            // Same tax type rule as HomeTaxSaveBuyTax: "0" stays "0", otherwise zero VAT gives "2"
            // and any other VAT gives "1".
            if (_dtTable.Rows[0]["h_tax_type"].ToString() == "0")
            {
                strBType = "0";
            }
            else
            {
                if (double.Parse(_dtTable.Rows[0]["h_vat"].ToString()) == 0)
                {
                    strBType = "2";
                }
                else
                {
                    strBType = "1";
                }
            }

            ssql = "INSERT INTO buy_tax_m (ocode, immd_yn, tax_type, ccode, writedate, ";
            ssql += "blank, remarks, recved_yn, card_yn, etax_appv_no, cng_reason, ";
            ssql += "data_created, data_creator,data_updater) VALUES (";
            ssql += this.m_Ocode.ToString();
            // immd_yn 1 marks this header as arbitrarily issued, unlike the 0 written by
            // HomeTaxSaveBuyTax.
            ssql += ", " + 1.ToString();
            ssql += ", " + strBType;
            ssql += ", " + _dtTable.Rows[0]["ccode"].ToString();
            ssql += ", '" + GMod.ConvertDateTimeToStringFormat(_dtTable.Rows[0]["h_writedate"].ToString(), "yyyy-MM-dd") + "'";
            ssql += ", " + 0.ToString();
            ssql += ", '" + GMod.CnvSQLData(_dtTable.Rows[0]["h_remarks"].ToString(), false) + "'";
            ssql += ", " + _dtTable.Rows[0]["h_recved_yn"].ToString();
            ssql += ", " + 0.ToString();
            ssql += ", '" + GMod.CnvSQLData(_dtTable.Rows[0]["h_appv_no"].ToString(), false) + "'";
            ssql += ", ''";
            ssql += ", NOW()";
            ssql += ", " + GVar.LoginUser.UserCode.ToString();
            ssql += ", " + GVar.LoginUser.UserCode.ToString();
            ssql += " )";

            if (GVar.Db.ExecuteNonQuery(ssql) <= 0)
            {
                _sMsg = "매입세금계산서[MAST] 생성시 오류가 발생하였습니다.";
                return iTaxKey;
            }

            // The key is read through SaleTaxTable.GetLastID right after the header insert, before
            // the line inserts.
            iTaxKey = _nClsSaleTax.GetLastID();

            // Lines are copied exactly as in HomeTaxSaveBuyTax, keeping the invoice's seq and unit
            // price.
            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow _dtRow = _dtTable.Rows[i];

                ssql = string.Empty;
                ssql = "INSERT INTO buy_tax_d ( midx, seq, dealdate, pname, pnorm, unit, ";
                ssql += "qty, price, sup_amt, vat, remarks, ";
                ssql += "data_created, data_creator,data_updater) VALUES (";

                ssql += " " + iTaxKey.ToString();
                ssql += ", " + _dtRow["seq"].ToString();
                ssql += ", '" + GMod.ConvertDateTimeToStringFormat(_dtRow["dealdate"].ToString(), "yyyy-MM-dd") + "'";

                ssql += ", '" + GMod.CnvSQLData(_dtRow["pname"].ToString(), false) + "'";
                ssql += ", ''";
                ssql += ", ''";
                ssql += ", " + _dtRow["qty"].ToString();
                ssql += ", " + _dtRow["price"].ToString();
                ssql += ", " + _dtRow["sup_amt"].ToString();
                ssql += ", " + _dtRow["vat"].ToString();
                ssql += ", '" + GMod.CnvSQLData(_dtRow["remarks_det"].ToString(), false) + "'";
                ssql += ", NOW()";
                ssql += ", " + GVar.LoginUser.UserCode.ToString();
                ssql += ", " + GVar.LoginUser.UserCode.ToString();
                ssql += " )";

                if (GVar.Db.ExecuteNonQuery(ssql) <= 0)
                {
                    _sMsg = "매입세금계산서[DET] 생성시 오류가 발생하였습니다.";
                    return -1;
                }

            }

            // The voucher is posted under the same setting as HomeTaxSaveBuyTax, with an absent
            // setting counting as "True".
            if ((GVar.ConfigDB.GetValue("세금계산서회계자동생성(매입)", bool.TrueString)) == bool.TrueString)
            {
                InsertAccountbook_Det(iTaxKey);

                #region [ 아마란스연동 ]
                // For the two fixed database users, the voucher id just stored on buy_tax_m is
                // read back and passed to TransInsert; when no header row comes back, that step is
                // skipped.
                if (GVar.Db.DbUser == "demo_user1" || GVar.Db.DbUser == "demo_user2")
                {
                    var ssqlACt = string.Empty;
                    ssqlACt = "SELECT accountbook_code FROM buy_tax_m WHERE midx = " + iTaxKey.ToString();
                    DataRow _dsr = GVar.Db.GetDataRow(ssqlACt);
                    if (_dsr != null)
                    {
                        m_ModAmaranth10.TransInsert(GMod.ConvertToInt(_dsr["accountbook_code"]));
                    }

                }
                #endregion
            }

            //매입 홈텍스 매핑 midx 갱신
            ssql = "";
            // Stamps both the tax key and the voucher id on the invoice in one update matched on
            // approval number and tax type, which keeps it out of later loading queries; the
            // result is not checked.
            ssql = "UPDATE buy_h_tax_m SET";
            ssql += " h_taxno = " + iTaxKey.ToString();
            ssql += ", h_accountbook_code = " + (this.immdacc > 0 ? this.immdacc.ToString() : "NULL");
            ssql += " WHERE";
            ssql += " h_appv_no = '" + GMod.CnvSQLData(_dtTable.Rows[0]["h_appv_no"].ToString(), false) + "'";
            ssql += " AND h_tax_type = " + _dtTable.Rows[0]["h_tax_type"].ToString();

            GVar.Db.ExecuteNonQuery(ssql);


            return iTaxKey;
        }
        #endregion
    }
}
