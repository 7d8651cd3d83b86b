/*
 * Turns a prepared buy order header and item list into saved purchase order rows once the user
 * confirms. The constructor only stores the header, items and config. Window_Loaded fills the date
 * pickers and checkboxes, and Window_ContentRendered checks input authority and the items. On OK
 * the path is btnOK_Click → DoExportToBuy → IsValid → ExportToBuyMain, which creates or reuses a
 * master per buy customer and inserts one priced detail row per item. The two checkbox states are
 * saved under fixed keys on closing and reloaded on the next load.
 */
#region using from namespace
using System;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using MjLib;
using System.Data;
using System.Text;
using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.Modules;
using MjWpfForms;
using DevExpress.Xpf.Editors;
using WC = System.Windows.Controls;
using MjWpfControls;
#endregion

namespace J3Main {
    /// <summary>
    /// SaleOrderToBuyOrderDialog.xaml 디자인.
    /// 수주영수증(출고처리)시 자동발주기능에 의해 발주
    /// 화면을 띄우고 셋팅하는 클래스 입니다.
    /// </summary>
    public partial class SaleOrderToBuyOrderDialog : Window {
        #region Members
        /// <summary>
        /// Built in the constructor from m_cfgForm; InitControls and Window_Closing must use the
        /// same setting keys, or the saved checkbox state is never read back.
        /// </summary>
        OptionWindowHelper m_helper;
        IConfigManager m_cfgForm;
        #region OtherMembers
        /// <summary>
        /// Shared header: DoExportToBuy overwrites its dates from the pickers before IsValid,
        /// GetSameBuyOrder and CreateBuyMaster read them.
        /// </summary>
        BuyOrderMaster m_buyOrdMast;
        /// <summary>
        /// Each item is mutated during export: GetBuyCustomer fills BuyCcode and CalcBuyPrice fills
        /// the amounts. Item order matters, because the customer row and new master change only
        /// when BuyCcode differs from the previous item. For example, with new orders checked,
        /// customers A, B, A give three masters, two of them for A.
        /// </summary>
        BuyOrderItem[] m_buyOrdItems;
        /// <summary>
        /// Only NEW_MODE is tested, as the fallback value handed to LoadSettingCheckBox for
        /// chkNewBuyOrder.
        /// </summary>
        public enum CreateModes {
            APPEND_MODE = 0x0000,
            NEW_MODE    = 0x0001
        }
        CreateModes m_defaultCreateMode { get; set; }
        #endregion
        #endregion
        #region Constructor
        /// <summary>
        /// No database or control work happens here; controls are filled later in Window_Loaded,
        /// after InitializeComponent has created them.
        /// </summary>
        public SaleOrderToBuyOrderDialog(BuyOrderMaster _ordMaster, BuyOrderItem[] _ordItems, IConfigManager _cfgForm, CreateModes _defaultCreateMode) {
            InitializeComponent();
            m_buyOrdMast = _ordMaster;
            m_buyOrdItems = _ordItems;
            m_cfgForm = _cfgForm;
            m_helper = new OptionWindowHelper(m_cfgForm);
            m_defaultCreateMode = _defaultCreateMode;           
        }
        #endregion
        #region public class BuyOrderMaster
        /// <summary>
        /// OfficeCode filters every SQL query and is written to the master row; Remarks is copied
        /// only when it is not null.
        /// </summary>
        public class BuyOrderMaster {
            public int OfficeCode { get; set; }
            public DateTime OrderDate { get; set; }
            public DateTime DlivDate { get; set; }
            public string Remarks { get; set; }
        }

        #endregion

        #region public class BuyOrderItem
        /// <summary>
        /// Carries one product line: the caller supplies product, quantities and pack sizes, and
        /// this class fills the buy customer and all price and amount fields.
        /// </summary>
        public class BuyOrderItem {

            #region Members
            /// <summary>
            /// A public field, not a property; it feeds GetAmtVatTot and is stored in the tax_type
            /// column.
            /// </summary>
            public TaxType TaxType;
            public int BuyCcode { get; set; }
            public int ProductCode { get; set; }
            public string ProductName { get; set; }
            public string ProductNorm { get; set; }
            /// <summary>
            /// Quantity drives pricing when AddonBoxPrice is off and the discount recalculations;
            /// BoxQty, BowlQty and PieceQty drive the total when it is on.
            /// </summary>
            public double Quantity { get; set; }
            public double BoxQty { get; set; }
            public double BowlQty { get; set; }
            public double PieceQty { get; set; }
            public string Remarks { get; set; }
            /// <summary>
            /// Price through Total are set only by CalcBuyPrice, so CreateBuyDetail must run after
            /// it or the detail row gets zeros.
            /// </summary>
            public double Price { get; private set; }
            public string PriceType { get; private set; }
            public double Box_Price { get; private set; }
            public int PackQty { get; set; }
            public int BowlPackQty { get; set; }
            public double SupAmt { get; private set; }
            public double VatAmt { get; private set; }
            public double DcAmt { get; private set; }
            public double Total { get; private set; }

            private bool IsCalcFinished { get; set; }

            public string unit_det { get; set; }
            /// <summary>
            /// Zero means no sale order customer and is written as DBNull by CreateBuyDetail.
            /// </summary>
            public int Sale_Ord_Ccode { get; set; }

            #endregion

            #region Methods
            /// <summary>
            /// Keeps an existing positive BuyCcode. Otherwise it reads the product's buy customer
            /// for the office and, if none is set, lets the user edit the product and queries
            /// again. A false result stops IsValid.
            /// </summary>
            public bool GetBuyCustomer(MjLib.DB.Database _db, Window _thisWin, int _officeCode) {
                if (BuyCcode > 0) {
                    return true;
                }

                string sql = string.Format("SELECT cust_buy_code_d FROM product_d WHERE pcode = {0} AND ocode = {1}"
                    , ProductCode, _officeCode);
                object scalar = _db.ExecuteScalarObject(sql);
                // DBNull here means the product row has no buy customer for this office.
                if (scalar == DBNull.Value) {

                    if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04376, ProductName), Properties.Resources.Str04352) == MessageBoxResult.No) {
                        return false;
                    }

                    ProductSaveWindow productSaveWin = new ProductSaveWindow(SaveMode.EDIT);
                    productSaveWin.Owner = _thisWin;
                    productSaveWin.Code = ProductCode.ToString();

                    // ShowDialog returns a nullable bool, so a cancelled or closed window, not
                    // only an explicit false, aborts.
                    if (productSaveWin.ShowDialog() != true) {
                        return false;
                    }

                    // Repeats the same query because the edit window may have saved a buy customer
                    // for the product.
                    scalar = _db.ExecuteScalarObject(sql);
                    if (scalar == DBNull.Value) {
                        MsgBox.ShowInformation(string.Format(Properties.Resources.Str04375, ProductName), Properties.Resources.Str04352);
                        return false;
                    }
                }

                // The direct cast requires the column to come back as an int.
                BuyCcode = (int)scalar;

                return true;
            }
            /// <summary>
            /// 출력계산(단가계산 포함)
            /// </summary>
            /// <param name="_dtRowCust">거래처 데이타 행</param>
            /// <param name="_officeCode">발주할 사업자 코드</param>
            /// <param name="_orderDate">발주일자</param>
            /// <returns></returns>
            public bool CalcBuyPrice(DataRow _dtRowCust, int _officeCode, DateTime _orderDate) {
                //매입 거래처
                TaxCalculateType vatCalcType = (TaxCalculateType)Convert.ToSByte(_dtRowCust["vattype"]);
                // The customer row must carry code, vattype, price_no and dcrate, which
                // ExportToBuyMain selects under those alias names.
                int ccode = (int)_dtRowCust["code"];
                int pcode = this.ProductCode;
                double qty = this.Quantity;
                double price = 0;               //단가
                bool isSpecialPrice = false;    //특별단가 여부
                string priceType = string.Empty;
                //옵션
                int packQty = this.PackQty;
                int bowlPackQty = this.BowlPackQty;

                double box_qty = this.BoxQty;
                double bowl_qty = this.BowlQty;
                double pce_qty = this.PieceQty;
                double box_price_cal = 0;
                double calc_total = 0;


                // GetCustPrice sets the static LastPriceKind as a side effect, so the kind checks
                // below must follow it with no other FnPrice call in between.
                double[] productPrices = ProductTable.GetAllPrices(GVar.Db, pcode, _officeCode);
                price = FnPrice.GetCustPrice(GVar.Db, pcode, ccode, BizMode.BUY, _officeCode, _orderDate, (int)_dtRowCust["price_no"], productPrices[0], productPrices[1], productPrices[2]);
                isSpecialPrice = FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL;

                bool isMultiPrice = FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI;
                bool isPromotionPrice = FnPrice.LastPriceKind == FnPrice.PriceKind.EVENT;
                // Maps the price kind to the label stored in the pricetype column; any kind other
                // than special, multi or event gets the basic label.
                if (isSpecialPrice) {
                    priceType = "특별단가";
                } else if (isMultiPrice) {
                    priceType = "다중단가";
                } else if (isPromotionPrice) {
                    priceType = "행사단가";
                } else {
                    priceType = "기본단가";
                }

            
                TaxType taxType = this.TaxType;   

                //박스당 입수량을 곱하여 가격을 산출한다.
                if (GVar.ConfigDB.AddonBoxPrice) {
                    // Box price is the unit price times units per box, rounded to OptAmtDecNum
                    // with halves away from zero. For example, price 1200 and packQty 10 give
                    // 12000. A packQty of 0 falls back to the unit price.
                    if (packQty != 0) {
                        
                        box_price_cal = Math.Round(price * packQty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    } else
                        box_price_cal = price;
                
                }

                // In box mode the total is boxes at box price plus bowls times units per bowl plus
                // pieces, all at unit price, rounded once. For example, price 1200, packQty 10,
                // bowlPackQty 4, 2 boxes, 1 bowl and 3 pieces give 24000 + 4800 + 3600 = 32400;
                // Quantity is ignored here.
                if (GVar.ConfigDB.AddonBoxPrice) {
                    double box_qty_cal = 0;
                    double bowl_qty_cal = 0;
                    //박스
                    box_qty_cal = (box_qty * box_price_cal);
                    //볼
                    bowl_qty_cal = (bowl_qty * bowlPackQty) * price;
                    //개별
                    double pce_qty_cal = (pce_qty) * price;

                    //총합계 
                    calc_total = Math.Round(box_qty_cal + bowl_qty_cal + pce_qty_cal, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);

                } else {
                    // Without box pricing the total is simply Quantity times unit price, rounded
                    // the same way.
                    calc_total = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }

                
                double sup_amt;         //공급가액
                double vat_amt;         //부가세액
                double dc_amt;          //할인액
                double tot_amt;         //합계
                
                // First split of the total into supply, VAT and total by item tax type and
                // customer VAT method; tot_amt feeds the discount lookup below.
                FnPrice.GetAmtVatTot(calc_total, taxType, vatCalcType, out sup_amt, out vat_amt, out tot_amt);

                bool criClosed;     //강제로 닫혔는지 여부. 할인증검에서 100% 선택 후 닫기를 누르면 true
                // The discount uses the customer's buy discount rate, the price kind and the first
                // total; the cast needs dcrate to be a double column.
                double disc_amt = FnPrice.GetAllDiscount(GVar.Db, BizMode.BUY, _orderDate, ccode, pcode, (double)_dtRowCust["dcrate"], qty, price, isSpecialPrice, tot_amt, out criClosed, false);

                // In the forced-close case the returned value becomes the new unit price, and the
                // total is rebuilt from Quantity with a zero discount.
                if (criClosed) {
                    //강제로 닫힌 경우. 100% 할인이 실행되었다는 것임.
                    price = disc_amt;
                    dc_amt = 0;

                    calc_total = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    //단가가 바뀌었으니 다시 계산 해준다.
                    FnPrice.GetAmtVatTot(calc_total, taxType, vatCalcType, out sup_amt, out vat_amt, out tot_amt, dc_amt);//어차피 할인월녹에서 계산한 액수가 tot이니까.강제로 100%면 소계에서 다 까고 VAT에서 다 깐다

                    priceType = "할인단가";
                } else {
                    // A zero discount keeps the first split. A non-zero one rebuilds the total
                    // from Quantity times price and passes the discount into the split.
                    dc_amt = disc_amt;
                    
                    if (dc_amt != 0) {
                        calc_total = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                        FnPrice.GetAmtVatTot(calc_total, taxType, vatCalcType, out sup_amt, out vat_amt, out tot_amt, dc_amt);
                    }
                }

                this.Price = price;
                this.PriceType = priceType;

                // Outside box mode Box_Price is not assigned and keeps its earlier value.
                if (GVar.ConfigDB.AddonBoxPrice) {
                    //조견표 저장을 위해 박스당 가격을 추가..
                    Box_Price = box_price_cal;
                }

                this.SupAmt = sup_amt;
                this.VatAmt = vat_amt;
                this.DcAmt = dc_amt;
                this.Total = tot_amt;
                this.IsCalcFinished = true;

                return true;
            }

            #endregion

        }
        #endregion

        #region Event

        /// <summary>
        /// If the shared load routine fails, the window closes before InitControls runs.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {

            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close(); return;
            }

            InitControls();
        }

        /// <summary>
        /// Needs input authority on the buy order screen. Closing here without a DialogResult makes
        /// the caller's ShowDialog return false.
        /// </summary>
        void Window_ContentRendered(object sender, EventArgs e) {
            if (!GVar.Auth.CheckAuth(typeof(SaleOrderSaveUC).Name, BizMode.BUY.ToString(), DbObject.AuthorityType.INPUT, false, true, true)) {
                this.Close();
                return;
            }
            foreach (BuyOrderItem item in m_buyOrdItems) {
                // One item with product code 1 rejects the whole batch before the user can
                // confirm.
                if (item.ProductCode == 1) {
                    MsgBox.ShowInformation(string.Format(Properties.Resources.Str04378, item.ProductName));

                    this.Close();
                    return;
                }
            }

        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            // Runs on every close, including after OK, using the same keys that InitControls
            // reads.
            m_helper.SaveSettingCheckBox(this.chkNewBuyOrder, "자동발주시새발주서");
            m_helper.SaveSettingCheckBox(this.chkMoveBuyOrder, "발주화면으로이동");

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e) {
            // On failure the dialog stays open, so the user can change dates or retry.
            if(!DoExportToBuy()) return;

            // Setting DialogResult on a modal WPF window also closes it, which fires
            // Window_Closing.
            this.DialogResult = true;
        }
        #endregion
        #region Method
        /// <summary>
        /// 화면을 셋팅합니다.
        /// </summary>
        /// <returns></returns>
        bool InitControls() {
            // The pickers start from the header dates; DoExportToBuy copies the edited values
            // back.
            this.dtpDate.DateTime = m_buyOrdMast.OrderDate;
            this.dtpDlivDate.DateTime = m_buyOrdMast.DlivDate;

            m_helper.LoadSettingCheckBox(this.chkNewBuyOrder, "자동발주시새발주서", m_defaultCreateMode == CreateModes.NEW_MODE);
            m_helper.LoadSettingCheckBox(this.chkMoveBuyOrder, "발주화면으로이동");
            
            return true;
        }
        /// <summary>
        /// 무결성 검사를 합니다.
        /// </summary>
        /// <returns></returns>
        bool IsValid() {
            // The order date must fall strictly after the last closing date, so an order dated on
            // the closing day itself is rejected.
            if (m_buyOrdMast.OrderDate.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0) {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04377, DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)));
                return false;
            }

            // Stops at the first item that fails; items checked before it keep the BuyCcode they
            // were given.
            foreach (BuyOrderItem iItem in m_buyOrdItems) {
                if (!iItem.GetBuyCustomer(GVar.Db, this, m_buyOrdMast.OfficeCode)) return false;
            }

            return true;
        }
        /// <summary>
        /// 매입발주를 실행합니다.
        /// ExportBuyMain을 실행하며, _dtiMst, _dtiDet 데이타테이블 행을 DB에 별도로 쓰지 않습니다.
        /// </summary>
        /// <returns></returns>
        bool DoExportToBuy() {

            // Dates are copied back before validation, so the closing-date check and master
            // lookups use what the user picked.
            m_buyOrdMast.OrderDate = this.dtpDate.DateTime;
            m_buyOrdMast.DlivDate = this.dtpDlivDate.DateTime;

            if (!IsValid()) return false;
            if (!ExportToBuyMain()) return false;
  
            return true;
        }
        /// <summary>
        /// 각 데이타 테이블의 행을 넘겨받아 발주의 데이타테이블에 생성합니다.
        /// _dtiDets에 넘겨지는 행수만큼 수주테이블의 카운트를 증가시킵니다.
        /// </summary>
        /// <returns></returns>
        bool ExportToBuyMain() {
            #region 변수 선언
            // dtRowCust is cached across items; midx ends as the last master used, which
            // MoveBuyOrderUC opens.
            DataRow dtRowCust = null;
            int midx = -1;
            StringBuilder sb = new StringBuilder();

            // Order tables in BUY mode; the empty DataTables give new rows the right schema for
            // GetNewRow.
            TableBase dbBuyMst = new J3Main.DbObject.SaleOrderMstTable(GVar.Db, BizMode.BUY);
            TableBase dbBuyDet = new J3Main.DbObject.SaleOrderDetTable(GVar.Db, BizMode.BUY, BelnenorMakeType.BASIC);

            DataTable dtbMst = GVar.Db.GetEmptyDataTable(dbBuyMst.TableName);
            DataTable dtbDet = GVar.Db.GetEmptyDataTable(dbBuyDet.TableName);

            DataRow dtRowMst = null, dtRowDet;
            bool bRowMstNew = false;
            #endregion

            // The progress range is the item count, and the dialog is closed on every return path
            // below.
            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(this.Owner, Properties.Resources.Str04353, m_buyOrdItems.Length);
            foreach (var buyItem in m_buyOrdItems) {
                // The customer row is reloaded only when BuyCcode changes, its old table is
                // disposed, and the change marks that a new master is needed.
                if (dtRowCust == null || (int)dtRowCust["code"] != buyItem.BuyCcode) {
                    if (dtRowCust != null) dtRowCust.Table.Dispose();

                    sb.Clear();
                    sb.Append("SELECT c.code, c.charge_code, c.vattype, c.buy_price_no AS price_no, c.buy_dcrate AS dcrate");
                    sb.Append(" FROM customers c");
                    sb.AppendFormat(" WHERE c.code = {0}", buyItem.BuyCcode);

                    dtRowCust = GVar.Db.GetDataRow(sb.ToString());
                    bRowMstNew = true;
                }

                // With new orders unchecked, each item is added to the latest matching existing
                // order, and the flag is cleared so a found row is reused.
                if (chkNewBuyOrder.IsChecked == false) {
                    dtRowMst = GetSameBuyOrder(buyItem.BuyCcode);
                    bRowMstNew = false;
                }

                // With no matching row, or a new customer in new-order mode, a master is inserted
                // right away so that its midx exists for the detail.
                if (dtRowMst != null && !bRowMstNew) {
                    //마스터DB에 이미 생성된 경우
                    midx = (int)dtRowMst["midx"];
                } else {
                    //마스터DB에 아직 생성되어 있지 않을 경우, 새로 생성.
                    dtRowMst = dbBuyMst.GetNewRow(dtbMst);
                    midx = this.CreateBuyMaster(dbBuyMst, dtRowMst, dtRowCust);
                    // Returning here leaves any masters and details already inserted for
                    // earlier items in the database.
                    if (midx == -1) {
                        dlg.Close();
                        return false;
                    }
                }
                // Pricing needs the customer row, so it runs per item after the master is settled.
                if (!buyItem.CalcBuyPrice(dtRowCust, m_buyOrdMast.OfficeCode, m_buyOrdMast.OrderDate)) {
                    dlg.Close();
                    return false; // 구매단가산출 오류.
                }

                dtRowDet = dbBuyDet.GetNewRow(dtbDet);
                // Inserts the detail immediately against dtRowMst, whether that master was just
                // created or fetched.
                if (!this.CreateBuyDetail(dtRowMst, dtRowDet, dbBuyDet, buyItem)) {
                    dlg.Close();
                    return false; // 구매상세 오류.
                }

                dlg.Increase();
                // Clearing the flag lets the following items for the same customer join this
                // master in new-order mode.
                bRowMstNew = false;

            }
            dlg.Close();
            if (dtRowCust != null) {
                dtRowCust.Table.Dispose();
            }

            FloatMsg.Show(Properties.Resources.Str04060, this, false, 1000);

            // Only the last master used is opened, so with several customers only the final one is
            // shown.
            if (this.chkMoveBuyOrder.IsChecked == true) {
                this.MoveBuyOrderUC(midx);
            }

            return true;
        }
        /// <summary>
        /// 거래처별 가장 마지막에 생성된 매입발주를 가져옵니다.
        /// </summary>
        /// <returns></returns>
        DataRow GetSameBuyOrder(int _buyCustCode) {
            // Finds the highest midx for the same office, customer, order date and delivery date,
            // with dates formatted by DateTimeUtil.GetDate.
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT MAX(midx) FROM buy_ord_m");
            sb.AppendFormat(" WHERE ocode = {0}", m_buyOrdMast.OfficeCode);
            sb.AppendFormat(" AND ccode = {0}", _buyCustCode);
            sb.AppendFormat(" AND orddate = '{0}'", DateTimeUtil.GetDate(m_buyOrdMast.OrderDate));
            sb.AppendFormat(" AND deliverydate = '{0}'", DateTimeUtil.GetDate(m_buyOrdMast.DlivDate));

            object maxRow = GVar.Db.ExecuteScalarObject(sb.ToString());
            // MAX returns NULL when no order matches, which becomes a null row and leads to a new
            // master.
            if (maxRow == DBNull.Value) {
                return null;
            }
            // Loads the full master row, because CreateBuyDetail reads its midx and passes it to
            // InsertRow.
            return GVar.Db.GetDataRow("buy_ord_m", "midx", maxRow.ToString(), true);
        }
        /// <summary>
        /// 매입발주 마스터 생성
        /// </summary>
        /// <param name="_dbBuyMst">행</param>
        /// <param name="_dtRowMst">데이타테이블 행</param>
        /// <param name="_dtRowCust">매입처 데이타테이블 행</param>
        /// <returns>생성한 마스터 행의 시퀀스</returns>
        private int CreateBuyMaster(TableBase _dbBuyMst, DataRow _dtRowMst, DataRow _dtRowCust) {

            // Fills the master from the header and buy customer row; both creator and updater are
            // the logged-in user.
            _dtRowMst["orddate"] = this.m_buyOrdMast.OrderDate;
            _dtRowMst["deliverydate"] = this.m_buyOrdMast.DlivDate;
            _dtRowMst["ccode"] = _dtRowCust["code"];
            _dtRowMst["ocode"] = this.m_buyOrdMast.OfficeCode;

            if (this.m_buyOrdMast.Remarks != null) {
                _dtRowMst["remarks"] = this.m_buyOrdMast.Remarks;
            }

            _dtRowMst["charge_code"] = (int)_dtRowCust["charge_code"];
            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;

            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;


            // Validation errors show the table's own message, or a generic one when it is empty,
            // and -1 signals failure.
            if (!_dbBuyMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst)) {
                if (_dbBuyMst.LastInvalidErrMessage != string.Empty) {
                    MessageBox.Show(_dbBuyMst.LastInvalidErrMessage);
                } else {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return -1;
            }

            // midx is read from the row after InsertRow, so the insert must have set the key on
            // the row.
            if (!_dbBuyMst.InsertRow(_dtRowMst, true)) {
                return -1;
            }

            return (int)_dtRowMst["midx"];
        }
        /// <summary>
        /// 데이타테이블에 행을 생성
        /// </summary>
        /// <param name="_dtRowMst"></param>
        /// <param name="_dtRowDet"></param>
        /// <param name="_dbBuyDet"></param>
        /// <param name="_buyItem"></param>
        /// <returns></returns>
        private bool CreateBuyDetail(DataRow _dtRowMst, DataRow _dtRowDet, TableBase _dbBuyDet, BuyOrderItem _buyItem) {
            // Links the detail to the master through midx, which must already be set on the master
            // row.
            int midx = (int)_dtRowMst["midx"];

            _dtRowDet["midx"] = midx;
            _dtRowDet["pcode"] = _buyItem.ProductCode;
            _dtRowDet["pname"] = _buyItem.ProductName;
            _dtRowDet["pnorm"] = _buyItem.ProductNorm;
            _dtRowDet["qty"] = _buyItem.Quantity;

            _dtRowDet["price"] = _buyItem.Price;
            _dtRowDet["pricetype"] = _buyItem.PriceType;
            if (GVar.ConfigDB.AddonBoxPrice) {
                _dtRowDet["box_price"] = _buyItem.Box_Price;
            }

            _dtRowDet["sup_amt"] = _buyItem.SupAmt;
            _dtRowDet["vat"] = _buyItem.VatAmt;
            _dtRowDet["dc"] = _buyItem.DcAmt;
            _dtRowDet["tot_amt"] = _buyItem.Total;
            _dtRowDet["tax_type"] = _buyItem.TaxType;

            _dtRowDet["box_qty"] = _buyItem.BoxQty;
            _dtRowDet["bowl_qty"] = _buyItem.BowlQty;
            _dtRowDet["pce_qty"] = _buyItem.PieceQty;
            _dtRowDet["remarks"] = _buyItem.Remarks;
            _dtRowDet["input_type"] = DataInputPath.ORDER_EXPORT;

            _dtRowDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowDet["data_updater"] = GVar.LoginUser.UserCode;

            // A null unit_det is stored as an empty string instead of a null value.
            if (_buyItem.unit_det == null) {
                _dtRowDet["unit_det"] = "";
            } else {
                _dtRowDet["unit_det"] = _buyItem.unit_det;
            }
            // sale_ord_ccode 컬럼에 수주거래처 코드 값 넣어줌.
            if (GVar.ConfigDB.AddonAutoBuyOrder) {
                // sale_ord_ccode is written only when AddonAutoBuyOrder is on, and a zero code
                // becomes DBNull.
                if (_buyItem.Sale_Ord_Ccode == 0) {
                    _dtRowDet["sale_ord_ccode"] = DBNull.Value;
                } else {
                    _dtRowDet["sale_ord_ccode"] = _buyItem.Sale_Ord_Ccode;
                }
            }


            if (!_dbBuyDet.IsValidInput(SaveMode.ADDNEW, _dtRowDet)) {
                if (_dbBuyDet.LastInvalidErrMessage != string.Empty) {
                    MessageBox.Show(_dbBuyDet.LastInvalidErrMessage);
                } else {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }

            // The master row is passed along with the detail row to InsertRow.
            if (!_dbBuyDet.InsertRow(_dtRowDet, _dtRowMst, true, false)) {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 매입발주를 등록할 경우, 매입발주 폼을 해당 문서로 이동.
        /// </summary>
        /// <param name="_midx">문서키</param>
        void MoveBuyOrderUC(int _midx) {
            // Reuses an open buy order panel found by tag and refreshes it to the new order;
            // otherwise it creates one for that midx and shows it as an MDI child.
            string strTag = "SaleOrderSaveUC_" + BizMode.BUY.ToString(); 
            MainWindow mw = (MainWindow)Application.Current.MainWindow;
            SaleOrderSaveUC ordSave = mw.GetPanelByTagName(strTag, true) as SaleOrderSaveUC;

            if (ordSave == null) {
                ordSave = new SaleOrderSaveUC(BizMode.BUY, _midx, 0, 0);
                mw.MdiChildShow(ordSave);
            } else {
                ordSave.RefreshDataTable(_midx, false);
            }
        }
        #endregion
    }
}
