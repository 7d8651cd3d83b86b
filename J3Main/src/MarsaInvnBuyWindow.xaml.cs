/*
 * Records one product's quantity either as a purchase (a master row and a detail row in the sale
 * tables in buy mode) or as a purchase order (the order tables), depending on the type passed to
 * the constructor: 0 selects purchase, any other value selects order. On load it runs the common
 * window setup, sets the date to today, limits the customer finder to buy mode for the given
 * office, fills the quantity with the absolute stock quantity, and loads the product, office and
 * storehouse labels, closing the window if the product cannot be read. The button or F3 then
 * checks the date against the last closing date, requires a customer and a numeric quantity, reads
 * the customer row, inserts the master row and then a detail row carrying the master's midx.
 * m_dtProd (loaded once) and m_dtCust (reloaded on each save) are shared state whose row 0 the
 * export methods read. Success sets DialogResult to true, which closes the window when it was
 * opened with ShowDialog.
 */
namespace J3Main
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using MjLib;
    using J3Main.DbObject;
    using DevExpress.Xpf.Grid;
    using J3Main.Modules;

    /// <summary>
    /// MarsaInvnBuyWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    /// 
    [DesignTimeVisible(false)]
    public partial class MarsaInvnBuyWindow : Window
    {
        #region < Member Variables >

        /// <summary>
        /// Per-user settings for this window, keyed by the class name; its ID also selects the grid
        /// settings, and the common load and closing helpers receive it.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Product, office and storehouse codes are kept as text and parsed to int only where a
        /// query or price call needs a number.
        /// </summary>
        private string              m_sPcode;
        private string              m_sOcode;
        private string              m_sScode;
        /// <summary>
        /// Only the absolute value is used, as the default quantity shown in txtQty.
        /// </summary>
        private double              m_dStockQty;
        /// <summary>
        /// Chosen once at construction; btnSaleBuy_Click branches on it, 0 going to InsertBuy and
        /// any other value to InsertBuyOrd.
        /// </summary>
        private int                 m_InvnPerType;

        /// <summary>
        /// Product row read in GetProdInfo; row 0 supplies code, name, norm, pack sizes and tax
        /// flag to both detail exports.
        /// </summary>
        private DataTable           m_dtProd;
        /// <summary>
        /// Reloaded by GetCustInfo on every save attempt; null when the customer code is not an
        /// integer, so callers check null and row count before the exports read row 0.
        /// </summary>
        private DataTable           m_dtCust;

        #endregion

        /// <summary>
        /// Sets the title, group header and button caption for the chosen mode; the data loading
        /// waits until Window_Loaded.
        /// </summary>
        public MarsaInvnBuyWindow(string _sPcode, string _sOcode, string _sScode, string _sCcode, double _dStockQty, int _InvnPerType)
        {
            InitializeComponent();

            // Must run before the next line, because the grid settings are looked up by this
            // configuration's ID.
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            this.m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            this.m_sPcode = _sPcode;
            this.m_sOcode = _sOcode;
            this.m_sScode = _sScode;

            this.m_dStockQty = _dStockQty;

            m_InvnPerType = _InvnPerType;

            if (m_InvnPerType == 0)
            {
                this.Title = "상품매입처리";
                this.grp_Main.Header = "매입처리";
                this.labSaleBuy.Content = "매입처리(F3)";
            }
            else
            {
                this.Title = "상품발주처리";
                this.grp_Main.Header = "발주처리";
                this.labSaleBuy.Content = "발주처리(F3)";
            }
        }

        #region < Window Event Handler >
        /// <summary>
        /// Runs common setup first; if that helper returns false the window closes before any query
        /// runs.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            this.dtpDealdate.ToDay();
            
            // The finder only offers buy-mode customers of this window's office; int.Parse here
            // expects m_sOcode to hold an integer.
            CustomersFindWindow.Params param = new CustomersFindWindow.Params("");
            param.BizMode = BizMode.BUY;
            param.Ocode = int.Parse(m_sOcode);

            this.fbCustomers.Parms = param;

            // Math.Abs turns a negative stock quantity into a positive default, e.g. -12 is shown
            // as 12.
            this.txtQty.Text = Math.Abs(m_dStockQty).ToString();

            // Loaded last so the controls above are set even if the product query then fails and
            // the window closes.
            if (!this.GetProdInfo())
            {
                this.Close();
                return;
            }            
        }

        /// <summary>
        /// Returns false with the same message for three cases: a non-integer product code, a null
        /// table and an empty table. The code goes into the query text only after parsing, so the
        /// WHERE clause always holds a number.
        /// </summary>
        private bool GetProdInfo()
        {
            string strQuery = string.Empty;

            int iPcode;
            if (!int.TryParse(this.m_sPcode, out iPcode))
            {
                MessageBox.Show("상품정보를 가져오지 못하였습니다.", "확인");
                return false;
            }

            strQuery = "SELECT a.code, a.code1, a.name AS pname, a.norm AS pnorm, a.packqty, a.bowlpackqty, a.tax_yn";
            strQuery += " FROM product_m AS a";
            strQuery += " WHERE";
            strQuery += " a.code = " + iPcode;

            m_dtProd = GVar.Db.GetDataTable(strQuery);
            if (m_dtProd == null)
            {
                MessageBox.Show("상품정보를 가져오지 못하였습니다.", "확인");
                return false;
            }
            if (m_dtProd.Rows.Count == 0)
            {
                MessageBox.Show("상품정보를 가져오지 못하였습니다.", "확인");
                return false;
            }

            // Only row 0 is used; the exports later read the pack quantities and tax flag from the
            // same row.
            this.labName.Content = m_dtProd.Rows[0]["pname"].ToString();
            this.labNorm.Content = m_dtProd.Rows[0]["pnorm"].ToString();

            // The scalar result is shown as returned by ExecuteScalar.
            this.labOffince.Content = GVar.Db.ExecuteScalar("SELECT a.comp_name FROM offices AS a WHERE a.code = " + int.Parse(m_sOcode));

            int iScode;
            // A storehouse code that is not an integer leaves the label empty instead of running
            // the query.
            this.labStoreHouse.Content = int.TryParse(m_sScode, out iScode) ? GVar.Db.ExecuteScalar("SELECT a.name FROM storehouses AS a WHERE a.code = " + iScode) : null;

            return true;
        }

        /// <summary>
        /// Only a bare F3 triggers the save; with Shift, Ctrl or Alt held it is ignored. Marking
        /// the event handled keeps F3 from reaching the focused control.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F3 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                this.btnSaleBuy.PerformClick();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Hands the form settings to the common closing helper.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        #endregion

        /// <summary>
        /// The wait cursor covers the synchronous database work of either path and is reset once it
        /// returns.
        /// </summary>
        private void btnSaleBuy_Click(object sender, RoutedEventArgs e)
        {
            if (m_InvnPerType == 0)
            {
                this.Cursor = Cursors.Wait;

                this.InsertBuy();

                this.Cursor = Cursors.Arrow;
            }
            else
            {
                this.Cursor = Cursors.Wait;

                this.InsertBuyOrd();

                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Checks run in this order: closing date, customer, quantity; each failure shows a
        /// message, moves focus where relevant and writes nothing to the database.
        /// </summary>
        private void InsertBuy()
        {
            if (!ValidPeference()){
                return;
            }

            if (this.fbCustomers.Code == string.Empty)
            {
                MessageBox.Show("매입거래처를 입력하여 주십시오.", "확인");
                this.fbCustomers.Focus();
                return;
            }

            double dQty;
            if (!double.TryParse(this.txtQty.Text, out dQty))
            {
                MessageBox.Show("수량을 입력하여 주십시오.", "확인");
                this.txtQty.Focus();
                return;
            }

            if (!this.InsertBuy_Det())
            {
                return;
            }

            MessageBox.Show("매입처리가 완료되었습니다.", "확인");

            // Reached only when both master and detail rows were inserted.
            this.DialogResult = true;
        }

        /// <summary>
        /// The customer row must be loaded before the master export, since ExportToMaster and
        /// ExportToDetail read m_dtCust row 0; the master goes first because the detail copies its
        /// midx.
        /// </summary>
        private bool InsertBuy_Det()
        {
            this.GetCustInfo();
            if (m_dtCust == null)
            {
                MessageBox.Show("거래처 정보를 가져오지 못하였습니다.", "확인");
                return false;
            }
            if (m_dtCust.Rows.Count == 0)
            {
                MessageBox.Show("거래처 정보를 가져오지 못하였습니다.", "확인");
                return false;
            }

            DataRow dtRowMst = null;

            // An empty table of the master's schema is fetched so GetNewRow yields a row with the
            // right columns.
            TableBase dbMst = new SaleMstTable(GVar.Db, BizMode.BUY);
            DataTable dtMst = GVar.Db.GetEmptyDataTable(dbMst.TableName);
            dtRowMst = dbMst.GetNewRow(dtMst);

            if (this.ExportToMaster(dbMst, dtRowMst) == -1)
            {
                MessageBox.Show("매입자료 생성시 오류가 발생하였습니다.", "확인");
                return false;
            }

            TableBase dbDet = null;
            DataTable dtDet = null;

            dbDet = new SaleDetTable(GVar.Db, BizMode.BUY);
            dtDet = GVar.Db.GetEmptyDataTable(dbDet.TableName);
            DataRow dtRowDet = dbDet.GetNewRow(dtDet);

            if (!this.ExportToDetail(dtRowDet, dtRowMst, dbDet))
            {
                MessageBox.Show("매입자료 생성시 오류가 발생하였습니다.", "확인");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns -1 if validation or the insert fails; otherwise returns the midx read back from
        /// the row after InsertRow, the value ExportToDetail copies into the detail row.
        /// </summary>
        private int ExportToMaster(TableBase _dbMst, DataRow _dtRowMst)
        {
            _dtRowMst["dealdate"] = this.dtpDealdate.DateTime;
            _dtRowMst["ccode"] = m_dtCust.Rows[0]["code"];
            _dtRowMst["ocode"] = m_sOcode;
            _dtRowMst["input_type"] = DataInputPath.BASIC;
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst)) { return -1; }

            // ////////////////////////////////////////////////////
            // 자료를 테이블에 입력한다.
            if (!_dbMst.InsertRow(_dtRowMst, true)) { return -1; }

            // The direct (int) cast needs midx to be an Int32 in the row once InsertRow returns.
            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// Price comes from GetCustPrice using the product's first three prices from GetAllPrices,
        /// the customer's buy price number and the deal date. The total is qty × price − discount,
        /// and GetPriceAmtVatByTotal then splits that total by the product tax type and customer
        /// VAT method, overwriting price and filling supply and VAT amounts. Example: qty 10 at
        /// price 1100 gives tot 11000, which is the figure split into sup and vat.
        /// </summary>
        private bool ExportToDetail(DataRow _dtRowDet, DataRow _dtRowMst, TableBase _dbDet)
        {
            double sup = 0, vat = 0, tot = 0, price = 0, dcAmt = 0;
            double qty = Convert.ToDouble(this.txtQty.Text);

            DateTime dtFactStd = this.dtpDealdate.DateTime;
            int buyPriceNo = (int)m_dtCust.Rows[0]["buy_price_no"];

            double[] dblPrices = ProductTable.GetAllPrices(GVar.Db, int.Parse(m_sPcode), int.Parse(m_sOcode));
            
            price = FnPrice.GetCustPrice(GVar.Db, int.Parse(m_sPcode), int.Parse(m_dtCust.Rows[0]["code"].ToString()), BizMode.BUY, int.Parse(m_sOcode), dtFactStd, buyPriceNo, dblPrices[0], dblPrices[1], dblPrices[2], false, false);

            // The direct (int) casts need both columns to come back as Int32.
            int iPack = (int)m_dtProd.Rows[0]["packqty"];
            int iBox = (int)m_dtProd.Rows[0]["bowlpackqty"];

            double box, bowl, pce;
            // Splits the quantity into box, bowl and piece counts from the two pack sizes; the
            // three results are stored next to qty.
            GMod.CalculateQtyToBox(qty, iPack, iBox, out box, out bowl, out pce);


            // The discount is always 0 here, so tot is simply qty × price.
            dcAmt = 0;

            // 합계
            tot = (qty * price) - dcAmt;

            // 표준세액을 포함하는 경우
            TaxType tax_yn = (TaxType)Convert.ToSByte(m_dtProd.Rows[0]["tax_yn"]);
            // The VAT calculation method comes from the customer row, the tax type from the
            // product row.
            TaxCalculateType vattype = (TaxCalculateType)Convert.ToInt32(m_dtCust.Rows[0]["vattype"]);

            // 부가세 포함여부
            FnPrice.GetPriceAmtVatByTotal(tot, qty, tax_yn, vattype, out price, out sup, out vat);

            // Links the detail to the master inserted just before.
            _dtRowDet["midx"] = _dtRowMst["midx"];
            _dtRowDet["pcode"] = m_dtProd.Rows[0]["code"];
            _dtRowDet["pname"] = m_dtProd.Rows[0]["pname"];
            _dtRowDet["pnorm"] = m_dtProd.Rows[0]["pnorm"];

            _dtRowDet["qty"] = qty;
            _dtRowDet["price"] = price;
            _dtRowDet["sup_amt"] = sup;
            _dtRowDet["vat"] = vat;
            _dtRowDet["dc"] = dcAmt;
            _dtRowDet["tot_amt"] = tot;
            // Stores the product's raw tax_yn value, not the TaxType cast above.
            _dtRowDet["tax_type"] = m_dtProd.Rows[0]["tax_yn"];
            _dtRowDet["box_qty"] = box;
            _dtRowDet["bowl_qty"] = bowl;
            _dtRowDet["pce_qty"] = pce;

            // Only the purchase detail records the storehouse; the order detail writes remarks
            // instead.
            _dtRowDet["scode"] = this.m_sScode;
            _dtRowDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowDet["data_updater"] = GVar.LoginUser.UserCode;

            // 저장시 오류 검증
            if (!_dbDet.IsValidInput(SaveMode.ADDNEW, _dtRowDet)) { return false; }

            // ////////////////////////////////////////////////////
            // 자료를 테이블에 입력한다.
            if (!_dbDet.InsertRow(_dtRowDet, _dtRowMst, true, false)) { return false; }

            return true;
        }

        /// <summary>
        /// Leaves m_dtCust null when the finder's code is not an integer; otherwise stores whatever
        /// GetDataTable returns, which callers still check for null and no rows.
        /// </summary>
        private void GetCustInfo()
        {
            string strQuery = string.Empty;

            int iCcode;
            if (!int.TryParse(this.fbCustomers.Code, out iCcode))
            {
                m_dtCust = null;
                return;
            }

            strQuery = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no, a.buy_price_no FROM customers AS a";
            strQuery += " WHERE ";
            strQuery += " a.code = " + iCcode;

            m_dtCust = GVar.Db.GetDataTable(strQuery, true);
        }

        /// <summary>
        /// Same checks and flow as InsertBuy, with order wording and InsertBuyOrd_Det as the insert
        /// step.
        /// </summary>
        private void InsertBuyOrd()
        {
            if (!ValidPeference())
            {
                return;
            }

            if (this.fbCustomers.Code == string.Empty)
            {
                MessageBox.Show("발주거래처를 입력하여 주십시오.", "확인");
                this.fbCustomers.Focus();
                return;
            }

            double dQty;
            if (!double.TryParse(this.txtQty.Text, out dQty))
            {
                MessageBox.Show("수량을 입력하여 주십시오.", "확인");
                this.txtQty.Focus();
                return;
            }

            if (!this.InsertBuyOrd_Det())
            {
                return;
            }

            MessageBox.Show("발주처리가 완료되었습니다.", "확인");

            this.DialogResult = true;
        }

        /// <summary>
        /// Same order as InsertBuy_Det: customer row, then master, then detail, since the detail
        /// needs the master's midx.
        /// </summary>
        private bool InsertBuyOrd_Det()
        {
            this.GetCustInfo();
            if (m_dtCust == null)
            {
                MessageBox.Show("거래처 정보를 가져오지 못하였습니다.", "확인");
                return false;
            }
            if (m_dtCust.Rows.Count == 0)
            {
                MessageBox.Show("거래처 정보를 가져오지 못하였습니다.", "확인");
                return false;
            }

            DataRow dtRowMst = null;

            // Order tables in buy mode; the detail table is also given BelnenorMakeType.BASIC.
            TableBase dbMst = new SaleOrderMstTable(GVar.Db, BizMode.BUY);
            DataTable dtMst = GVar.Db.GetEmptyDataTable(dbMst.TableName);
            dtRowMst = dbMst.GetNewRow(dtMst);

            if (this.ExportToOrdMaster(dbMst, dtRowMst) == -1)
            {
                MessageBox.Show("발주자료 생성시 오류가 발생하였습니다.", "확인");
                return false;
            }

            TableBase dbDet = null;
            DataTable dtDet = null;

            dbDet = new SaleOrderDetTable(GVar.Db, BizMode.BUY, BelnenorMakeType.BASIC);
            dtDet = GVar.Db.GetEmptyDataTable(dbDet.TableName);
            DataRow dtRowDet = dbDet.GetNewRow(dtDet);

            if (!this.ExportToOrdDetail(dtRowDet, dtRowMst, dbDet))
            {
                MessageBox.Show("발주자료 생성시 오류가 발생하였습니다.", "확인");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Both order date and delivery date take the selected date; route and input_type are
        /// written as 0. Returns -1 on failure, else the new midx.
        /// </summary>
        private int ExportToOrdMaster(TableBase _dbMst, DataRow _dtRowMst)
        {
            _dtRowMst["orddate"] = this.dtpDealdate.DateTime;
            _dtRowMst["deliverydate"] = this.dtpDealdate.DateTime;
            _dtRowMst["route"] = 0;
            _dtRowMst["ccode"] = m_dtCust.Rows[0]["code"];
            _dtRowMst["ocode"] = m_sOcode;
            _dtRowMst["input_type"] = 0;
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst)) { return -1; }

            // ////////////////////////////////////////////////////
            // 자료를 테이블에 입력한다.
            if (!_dbMst.InsertRow(_dtRowMst, true)) { return -1; }

            // Same Int32 requirement on midx as in ExportToMaster.
            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// Repeats ExportToDetail's price, quantity split and tax calculation, so a change to
        /// pricing there has to be made here as well; the row differs only by remarks instead of
        /// scode.
        /// </summary>
        private bool ExportToOrdDetail(DataRow _dtRowDet, DataRow _dtRowMst, TableBase _dbDet)
        {
            double sup = 0, vat = 0, tot = 0, price = 0, dcAmt = 0;
            double qty = Convert.ToDouble(this.txtQty.Text);

            DateTime dtFactStd = this.dtpDealdate.DateTime;
            int buyPriceNo = (int)m_dtCust.Rows[0]["buy_price_no"];

            double[] dblPrices = ProductTable.GetAllPrices(GVar.Db, int.Parse(m_sPcode), int.Parse(m_sOcode));

            price = FnPrice.GetCustPrice(GVar.Db, int.Parse(m_sPcode), int.Parse(m_dtCust.Rows[0]["code"].ToString()), BizMode.BUY, int.Parse(m_sOcode), dtFactStd, buyPriceNo, dblPrices[0], dblPrices[1], dblPrices[2], false, false);

            int iPack = (int)m_dtProd.Rows[0]["packqty"];
            int iBox = (int)m_dtProd.Rows[0]["bowlpackqty"];

            double box, bowl, pce;
            GMod.CalculateQtyToBox(qty, iPack, iBox, out box, out bowl, out pce);

            // As in the purchase path, no discount is applied, so tot equals qty × price.
            dcAmt = 0;

            // 합계
            tot = (qty * price) - dcAmt;

            // 표준세액을 포함하는 경우
            TaxType tax_yn = (TaxType)Convert.ToSByte(m_dtProd.Rows[0]["tax_yn"]);
            TaxCalculateType vattype = (TaxCalculateType)Convert.ToInt32(m_dtCust.Rows[0]["vattype"]);

            // 부가세 포함여부
            FnPrice.GetPriceAmtVatByTotal(tot, qty, tax_yn, vattype, out price, out sup, out vat);

            _dtRowDet["midx"] = _dtRowMst["midx"];
            _dtRowDet["pcode"] = m_dtProd.Rows[0]["code"];
            _dtRowDet["pname"] = m_dtProd.Rows[0]["pname"];
            _dtRowDet["pnorm"] = m_dtProd.Rows[0]["pnorm"];

            _dtRowDet["qty"] = qty;
            _dtRowDet["price"] = price;
            _dtRowDet["sup_amt"] = sup;
            _dtRowDet["vat"] = vat;
            _dtRowDet["dc"] = dcAmt;
            _dtRowDet["tot_amt"] = tot;
            _dtRowDet["tax_type"] = m_dtProd.Rows[0]["tax_yn"];
            _dtRowDet["box_qty"] = box;
            _dtRowDet["bowl_qty"] = bowl;
            _dtRowDet["pce_qty"] = pce;

            _dtRowDet["remarks"] = "";
            _dtRowDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowDet["data_updater"] = GVar.LoginUser.UserCode;

            // 저장시 오류 검증
            if (!_dbDet.IsValidInput(SaveMode.ADDNEW, _dtRowDet)) { return false; }

            // ////////////////////////////////////////////////////
            // 자료를 테이블에 입력한다.
            if (!_dbDet.InsertRow(_dtRowDet, _dtRowMst, true, false)) { return false; }

            return true;
        }

        /// <summary>
        /// Refuses any deal date on or before GVar.ConfigDB.LastClosingDate; a date equal to it is
        /// also refused, so only strictly later dates pass.
        /// </summary>
        private bool ValidPeference()
        {

            // 게시일 최종 마감월 확인
            if (DateTime.Compare(this.dtpDealdate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                // The message joins two resource strings on separate lines, with the application
                // product name as the caption.
                MessageBox.Show(J3Main.Properties.Resources.Str06698 + "\n" + J3Main.Properties.Resources.Str06699, GMod.GetApplicationProductName());
                return false;
            }

            return true;
        }
    }
}
