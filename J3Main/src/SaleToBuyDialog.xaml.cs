/*
 * Creates purchase (buy) slips automatically from sale lines. The caller passes a BuyMaster with
 * the office, deal date and timestamps, plus an array of BuyItem lines. The export runs when OK is
 * clicked, or on its own after rendering when IsOk was set beforehand. Validation rejects deal
 * dates on or before the last closing date and resolves each item's supplier from product_d. The
 * user may fix a missing supplier in the product editor. The export sorts items by sale midx and
 * then by supplier, starts a new buy master whenever either one changes, prices each line through
 * FnPrice, inserts the detail rows, and records each sale-to-buy link in sale_buy_sd.
 */
using DevExpress.Xpf.Printing;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using J3Main;
using J3Main.DbObject;
using J3Main.Modules;


namespace J3Main
{
    /// <summary>
    /// SaleToBuyDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleToBuyDialog : Window
    {
        /// <summary>창이 생성된 모드</summary>
        public enum CreateModes
        {
            /// <summary>매입매출일괄 요청 후 추가모드</summary>
            APPEND_MODE,
            /// <summary>그냥 생성된 모드</summary>
            NEW_MODE
        }

        /// <summary>
        /// Header values shared by every buy master the dialog creates. data_created and
        /// data_updated are cast to DateTime only when the buy-first-date flag is set.
        /// </summary>
        public class BuyMaster
        {
            /// <summary>창이 생성된 모드</summary>
            public CreateModes CreateMode
            {
                get;
                set;
            }

            /// <summary>매입 요청한 거래처</summary>
            public int OfficeCode
            {
                get;
                set;
            }

            /// <summary>거래일자</summary>
            public DateTime DealDate
            {
                get;
                set;
            }
            //생성자입력자
            public Object data_created
            {
                get;
                set;
            }
            public Object data_updated
            {
                get;
                set;
            }
        }

        /// <summary>
        /// One sale line to be turned into a buy detail. The price and amount properties have
        /// private setters and are filled only by CalcBuyPrice, which must run before
        /// CreateBuyDetail reads them.
        /// </summary>
        public class BuyItem
        {
            /// <summary>
            /// Passed to GetAmtVatTot for the VAT split and stored as the detail's tax_type.
            /// </summary>
            public TaxType TaxType;

            //거래처코드
            public int BuyCcode
            {
                get;
                set;
            }

            //제품코드
            public int ProductCode
            {
                get;
                set;
            }

            //제품명
            public string ProductName
            {
                get;
                set;
            }

            //제품규격
            public string ProductNorm
            {
                get;
                set;
            }

            //수량
            public double Quantity
            {
                get;
                set;
            }

            //박스
            public double BoxQty
            {
                get;
                set;
            }

            //그릇
            public double BowlQty
            {
                get;
                set;
            }

            //개
            public double PieceQty
            {
                get;
                set;
            }

            //비고
            public string Remarks
            {
                get;
                set;
            }

            //단가
            public double Price
            {
                get; private set;
            }

            //공급가
            public double SupAmt
            {
                get; private set;
            }

            //세액
            public double VatAmt
            {
                get; private set;
            }

            //할인or할증금액
            public double DcAmt
            {
                get; private set;
            }

            //합계금액
            public double Total
            {
                get; private set;
            }

            //담당자코드
            public int ChargeCode
            {
                get;
                set;
            }

            //창고 코드
            public int scode
            {
                get;
                set;
            }

            public int midx
            {
                get;
                set;
            }

            public int seq
            {
                get;
                set;
            }
            //생성자입력자
            public Object data_created
            {
                get;
                set;
            }
            public Object data_updated
            {
                get;
                set;
            }

            //금액계산 성공여부
            private bool IsCalcFinished
            {
                get;
                set;
            }

            /// <summary>
            /// A positive BuyCcode is kept as is. Otherwise the supplier comes from cust_buy_code_d
            /// for this product and office. Only a DBNull result counts as missing: the user may
            /// then open the product editor, and the lookup is repeated once after the editor is
            /// saved. A second DBNull shows a message and fails.
            /// </summary>
            public bool GetBuyCustomer(Database _db, Window _thisWin, int _officeCode)
            {
                if (this.BuyCcode > 0)
                    return true;

                string strQuery = string.Format("SELECT cust_buy_code_d FROM product_d WHERE pcode = {0} AND ocode = {1}", this.ProductCode, _officeCode);
                object objResult = _db.ExecuteScalarObject(strQuery);

                if (objResult == DBNull.Value)
                {
                    if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str05367, this.ProductName), Properties.Resources.Str04352, true) == MessageBoxResult.No)
                        return false;

                    ProductSaveWindow winSave = new ProductSaveWindow(SaveMode.EDIT);
                    winSave.Owner = _thisWin;
                    winSave.Code = ProductCode.ToString();
                    bool? bResult = winSave.ShowDialog();
                    // Closing the editor without saving (null or false) fails the lookup without
                    // querying again.
                    if (bResult == null || bResult == false)
                        return false;

                    objResult = _db.ExecuteScalarObject(strQuery);
                    if (objResult == DBNull.Value)
                    {
                        MsgBox.ShowInformation(string.Format(Properties.Resources.Str05370, this.ProductName), Properties.Resources.Str04352);
                        return false;
                    }
                }

                // The column value is unboxed directly to int, so the stored value must be an int.
                this.BuyCcode = (int)objResult;
                return true;
            }

            /// <summary>
            /// The unit price comes from the supplier's price_no and the product's three prices for
            /// the office. The first amount pass uses no discount, and its total feeds
            /// GetAllDiscount. The discount either replaces the unit price (bDcIsPriceAdj) or is a
            /// DC amount; in both cases the amounts are computed again with the result. A zero DC
            /// amount keeps the first pass. The method always returns true.
            /// </summary>
            public bool CalcBuyPrice(DataRow _dtRowCust, int _officeCode, DateTime _dealDate)
            {
                TaxCalculateType custVatType = (TaxCalculateType)Convert.ToSByte(_dtRowCust["vattype"]);
                int nCcode = (int)_dtRowCust["code"];
                int nPcode = this.ProductCode;
                double fQty = this.Quantity;
                double fPrice = 0.0;
                double fDcAmt = 0.0;
                bool bIsSpecialPrice = false;
                double[] dSellPrices = ProductTable.GetAllPrices(GVar.Db, nPcode, _officeCode);

                //단가 계산				
                fPrice = FnPrice.GetCustPrice(GVar.Db, nPcode, nCcode, BizMode.BUY, _officeCode, _dealDate, (int)_dtRowCust["price_no"], dSellPrices[0], dSellPrices[1], dSellPrices[2]);
                
                // LastPriceKind reflects the most recent GetCustPrice call, so this line must
                // follow that call directly and come before any other pricing call.
                bIsSpecialPrice = DbObject.FnPrice.LastPriceKind == DbObject.FnPrice.PriceKind.SPECIAL;

                TaxType _TaxType = this.TaxType;

                double dSupAmt1, dVatAmt1, dTotalAmt1;
                // 공급가액, 부가세 계산 (할인액은 0으로 : 이후 할인액 계산한다)
                DbObject.FnPrice.GetAmtVatTot(Math.Round((fQty * fPrice), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero),
                    _TaxType, custVatType, out dSupAmt1, out dVatAmt1, out dTotalAmt1);

                // 할인액 계산
                bool bDcIsPriceAdj;
                double schPrice = DbObject.FnPrice.GetAllDiscount(GVar.Db, BizMode.BUY, _dealDate, nCcode, nPcode,
                        (double)_dtRowCust["dcrate"], fQty, fPrice, bIsSpecialPrice
                        , dTotalAmt1, out bDcIsPriceAdj);

                if (bDcIsPriceAdj) // 할인금액이 단가조정일 경우
                {
                    // In the price-adjust case the adjusted price replaces the unit price stored
                    // in Price, and DC is forced to zero.
                    fPrice = schPrice;
                    fDcAmt = 0;

                    DbObject.FnPrice.GetAmtVatTot(Math.Round((fQty * fPrice), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero),
                        _TaxType, custVatType, out dSupAmt1, out dVatAmt1, out dTotalAmt1, fDcAmt);
                }
                else // 할인금액이 DC금액일 경우
                {
                    fDcAmt = schPrice;
                    if (fDcAmt != 0) // DC금액이 0이 아니면
                    {
                        DbObject.FnPrice.GetAmtVatTot(Math.Round((fQty * fPrice), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero),
                        _TaxType, custVatType, out dSupAmt1, out dVatAmt1, out dTotalAmt1, fDcAmt);
                    }
                }

                this.Price = fPrice;
                this.SupAmt = dSupAmt1;
                this.VatAmt = dVatAmt1;
                this.DcAmt = fDcAmt;
                this.Total = dTotalAmt1;

                this.IsCalcFinished = true;
                return true;
            }
        }

        /// <summary>
        /// m_buyItems is replaced by a sorted copy during export. IsOk must be set before the
        /// window renders to trigger the automatic export. m_bBuyFirstDate enables the timestamp
        /// rewrite on inserted rows.
        /// </summary>
        IConfigManager m_cfgForm;
        BuyMaster m_buyMast;
        BuyItem[] m_buyItems;
        public bool IsOk=false;
        bool m_bBuyFirstDate = false;
        public SaleToBuyDialog(BuyMaster _Master, BuyItem[] _Items,bool bBuyFirstDate = false)
        {
            InitializeComponent();

            this.m_buyMast = _Master;
            this.m_buyItems = _Items;
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 0);
            this.m_bBuyFirstDate = bBuyFirstDate;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            InitControls();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without input rights on the buy slip screen the dialog closes before any item is
            // checked or written.
            if (!GVar.Auth.CheckAuth(typeof(SaleSaveUC).Name, BizMode.BUY.ToString(), DbObject.AuthorityType.INPUT, false, true, true))
            {
                Close();
                return;
            }

            // 제품이 DB에 등록되어 있지 않은 경우 알림
            foreach (var item in m_buyItems)
            {
                // The check runs before validation or writes, so one such item closes the dialog
                // with nothing created.
                if (item.ProductCode == 1)
                {
                    MsgBox.ShowInformation(string.Format(Properties.Resources.Str05375, item.ProductName), "");
                    this.Close();
                    return;
                }
            }

            if (IsOk)
            {
                // In automatic mode both buttons are hidden, so the user cannot start a second
                // export while the first runs.
                btnOK.Visibility = Visibility.Collapsed;
                btnClose.Visibility = Visibility.Collapsed;
                StartAutoBuy();
            }
        }

        /// <summary>
        /// DialogResult is set only after a successful export. On failure the dialog stays open,
        /// with the OK button still available in manual mode.
        /// </summary>
        public void StartAutoBuy()
        {
            if (!DoExportToBuy())
                return;

            DialogResult = true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            StartAutoBuy();
        }

        private bool InitControls()
        {
            // DoExportToBuy reads the date back from this picker, so a date edited by the user
            // overrides the one the caller passed.
            this.dtpDate.DateTime = m_buyMast.DealDate;

            return true;
        }

        private bool IsValid()
        {
            // CompareTo <= 0 also rejects a deal date equal to the closing date.
            if (m_buyMast.DealDate.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str05377, DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)), "");
                return false;
            }

            // All suppliers are resolved before anything is written, so a failure for any item
            // aborts with no rows inserted.
            foreach (BuyItem buyItem in m_buyItems)
            {
                if (!buyItem.GetBuyCustomer(GVar.Db, this, this.m_buyMast.OfficeCode))
                    return false;
            }

            return true;
        }

        //실제 데이타 입력
        private bool DoExportToBuy()
        {
            this.m_buyMast.DealDate = dtpDate.DateTime;
            if (!this.IsValid())
                return false;

            if (!ExportToBuyMain())
                return false;

            return true;
        }

        /// <summary>
        /// 매입전표 자동생성 메인 메소드
        /// </summary>
        /// <returns></returns>
        private bool ExportToBuyMain()
        {
            DataRow drCustomer = null;
            int buyMasterKey;

            StringBuilder sbQuery = new StringBuilder();

            TableBase dbBuyMst = new SaleMstTable(GVar.Db, BizMode.BUY);
            TableBase dbBuyDet = new SaleDetTable(GVar.Db, BizMode.BUY);

            DataTable dtBuyMst = GVar.Db.GetEmptyDataTable(dbBuyMst.TableName);
            DataTable dtBuyDet = GVar.Db.GetEmptyDataTable(dbBuyDet.TableName);

            DataRow drBuyMst = null;
            DataRow drBuyDet;

            ProgressDialog form = new ProgressDialog();
            form.Show(this.Owner, Properties.Resources.Str05376, m_buyItems.Length);

            // midx별로 정렬 후, 고객코드별로 정렬
            m_buyItems = m_buyItems.OrderBy(i => i.midx).ThenBy(i => i.BuyCcode).ToArray();

            int nPrevSalemidx = 0;
            buyMasterKey = -1;

            foreach (BuyItem buyItem in m_buyItems)
            {
                // 1. 매입전표 하나의 매출처(쇼핑몰별로 매입처가 다르다) 에 관하여, 매입전표 생성
                if (drCustomer == null || (int)drCustomer["code"] != buyItem.BuyCcode)
                {
                    // The previous supplier row's table is disposed before the next lookup
                    // replaces it.
                    if (drCustomer != null)
                        drCustomer.Table.Dispose();
                    // 1-1. 고객코드 검사
                    sbQuery.Clear();
                    sbQuery.Append("SELECT c.code, c.charge_code, c.vattype, c.buy_price_no AS price_no, c.buy_dcrate AS dcrate");
                    sbQuery.Append(" FROM customers c");
                    sbQuery.AppendFormat(" WHERE c.code = {0}", buyItem.BuyCcode);
                    drCustomer = GVar.Db.GetDataRow(sbQuery.ToString());

                    // 1-2. 매입전표생성
                    drBuyMst = dbBuyMst.GetNewRow(dtBuyMst);

                    buyMasterKey = CreateBuyMaster(dbBuyMst, drBuyMst, drCustomer);
                }
                else if (nPrevSalemidx != buyItem.midx) // 한 매출전표에 다수의 제품이 있다면...
                {
                    drBuyMst = dbBuyMst.GetNewRow(dtBuyMst);

                    buyMasterKey = CreateBuyMaster(dbBuyMst, drBuyMst, drCustomer);
                }

                // A failed master insert stops the loop. Nothing written for earlier items is
                // rolled back here.
                if (buyMasterKey == -1)
                    return false;

                // The key is re-read from the master row that InsertRow filled in, so consecutive
                // items in the same group use the existing master.
                buyMasterKey = (int)drBuyMst["midx"];
                nPrevSalemidx = buyItem.midx;

                // 2. 매입전표 상세항목을 추가하여 준다.
                if (!buyItem.CalcBuyPrice(drCustomer, this.m_buyMast.OfficeCode, this.m_buyMast.DealDate))
                    return false;

                drBuyDet = dbBuyDet.GetNewRow(dtBuyDet);

                if (!CreateBuyDetail(drBuyMst, drBuyDet, dbBuyDet, buyItem))
                    return false;

                string strQuery = string.Empty;

                // seq is read from the detail row after CreateBuyDetail has inserted it.
                int detseq = (int)drBuyDet["seq"];
                // DB에 백업시점이 되는 매입전표번호와 매출전표번호, 시퀀스 기록해 놓기. 세무사에서 이용예정
                strQuery = string.Format("INSERT INTO sale_buy_sd (midx, seq, subseq, dealdate, dealqty, dest_midx, dest_seq) VALUES ( {0}, {1}, {2}, NOW(), {3}, {4}, {5})"
                                    , buyItem.midx, buyItem.seq, 1, buyItem.Quantity, buyMasterKey, detseq);

                GVar.Db.ExecuteNonQuery(strQuery);

                // The progress dialog was sized to the item count, so it advances once per item.
                form.Increase();

            }
            form.Close();

            if (drCustomer != null)
                drCustomer.Table.Dispose();

            FloatMsg.Show(Properties.Resources.Str04060 /* 저장 완료 */, this);

            return true;
        }

        /// <summary>
        /// 같은 날짜에 같은 거래처의 매입 전표가 있다면 해당 row 리턴, 없으면 null 리턴
        /// </summary>
        /// <param name="_buyCustCode"></param>
        /// <returns>
        /// null => case NEW_MODE : 중복 매입전표 없음, case APPEND_MODE : 에러
        /// row  => case NEW_MODE : 중복 매입전표 있음, case APPEND_MODE : 정상적으로 찾음
        /// </returns>
        private DataRow GetSameSaleM(int _buyCustCode)
        {
            // MAX(midx) picks the newest buy_m row for this office, supplier and deal date. An
            // aggregate over no matching rows yields NULL, which is returned here as null.
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append("SELECT MAX(midx) FROM buy_m");
            sbQuery.AppendFormat(" WHERE ocode = {0}", m_buyMast.OfficeCode);
            sbQuery.AppendFormat(" AND ccode = {0}", _buyCustCode);
            sbQuery.AppendFormat(" AND dealdate = '{0}'", DateTimeUtil.GetDate(m_buyMast.DealDate));

            object objResult = GVar.Db.ExecuteScalarObject(sbQuery.ToString());

            if (objResult == DBNull.Value)
                return null;

            return GVar.Db.GetDataRow("buy_m", "midx", objResult.ToString(), true);
        }
        ////매입 전표마스터 생성
        private int CreateBuyMaster(TableBase _dbBuyMst, DataRow _dtRowBuyMst, DataRow _dtRowCust)
        {
            _dtRowBuyMst["dealdate"] = m_buyMast.DealDate;
            _dtRowBuyMst["ccode"] = _dtRowCust["code"];
            _dtRowBuyMst["ocode"] = m_buyMast.OfficeCode;
            _dtRowBuyMst["input_type"] = DataInputPath.SALE_AUTO_BUY;
            _dtRowBuyMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowBuyMst["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbBuyMst.IsValidInput(SaveMode.ADDNEW, _dtRowBuyMst))
            {
                if (_dbBuyMst.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(_dbBuyMst.LastInvalidErrMessage);
                else
                    MessageBox.Show(Properties.Resources.Str03985);

                return -1;
            }

            if (!_dbBuyMst.InsertRow(_dtRowBuyMst, true))
                return -1;
            
            // The new master's timestamps are set to one second before the caller's values; for
            // example, 10:00:00 becomes 09:59:59. Each cast throws if the value is not a boxed
            // DateTime.
            if(m_bBuyFirstDate)
            {
                DateTime buyCreated = (DateTime)m_buyMast.data_created;
                DateTime buyupdated = (DateTime)m_buyMast.data_updated;

                buyCreated = buyCreated.AddSeconds(-1);
                buyupdated = buyupdated.AddSeconds(-1);

                string strtmp = string.Empty;
                strtmp = string.Format(" UPDATE buy_m SET data_created = '{0:yyyy-MM-dd HH:mm:ss}', data_updated = '{1:yyyy-MM-dd HH:mm:ss}' WHERE midx = {2}", buyCreated, buyupdated,_dtRowBuyMst["midx"]);
                GVar.Db.ExecuteNonQuery(strtmp);
            }

            return (int)_dtRowBuyMst["midx"];
        }

        //매입전표 상세 생성
        private bool CreateBuyDetail(DataRow _dtRowMst, DataRow _dtRowDet, TableBase _dbBuyDet, BuyItem _buyItem)
        {
            int nMidx = (int)_dtRowMst["midx"];

            _dtRowDet["midx"] = nMidx;
            _dtRowDet["pcode"] = _buyItem.ProductCode;
            _dtRowDet["pname"] = _buyItem.ProductName;
            _dtRowDet["pnorm"] = _buyItem.ProductNorm;
            _dtRowDet["qty"] = _buyItem.Quantity;
            _dtRowDet["price"] = _buyItem.Price;
            _dtRowDet["sup_amt"] = _buyItem.SupAmt;
            _dtRowDet["vat"] = _buyItem.VatAmt;
            _dtRowDet["dc"] = _buyItem.DcAmt;
            _dtRowDet["tot_amt"] = _buyItem.Total;
            _dtRowDet["tax_type"] = _buyItem.TaxType;
            _dtRowDet["box_qty"] = _buyItem.BoxQty;
            _dtRowDet["bowl_qty"] = _buyItem.BowlQty;
            _dtRowDet["pce_qty"] = _buyItem.PieceQty;
            _dtRowDet["remarks"] = _buyItem.Remarks;
            _dtRowDet["input_type"] = DataInputPath.SALE_AUTO_BUY;
            _dtRowDet["charge_code"] = _buyItem.ChargeCode;
            _dtRowDet["scode"] = _buyItem.scode;
            _dtRowDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowDet["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbBuyDet.IsValidInput(SaveMode.ADDNEW, _dtRowDet))
            {
                if (_dbBuyDet.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(_dbBuyDet.LastInvalidErrMessage);
                else
                    MessageBox.Show(Properties.Resources.Str03985);

                return false;
            }

            // 7. 전표 상세 정보 입력
            if (!_dbBuyDet.InsertRow(_dtRowDet, _dtRowMst, true, false))
                return false;

            // This applies the same one-second shift, written in the same format as the master
            // update.
            if (m_bBuyFirstDate)
            {
                // Uses the item's own timestamps rather than the master's, and targets only this
                // line through midx and seq.
                DateTime buyCreated = (DateTime)_buyItem.data_created;
                DateTime buyupdated = (DateTime)_buyItem.data_updated;

                string strtmp = string.Empty;
                strtmp = string.Format(" UPDATE buy_d SET data_created = '{0:yyyy-MM-dd HH:mm:ss}', data_updated = '{1:yyyy-MM-dd HH:mm:ss}' WHERE midx = {2} AND seq = {3}", buyCreated.AddSeconds(-1), buyupdated.AddSeconds(-1), _dtRowDet["midx"], _dtRowDet["seq"]);
                GVar.Db.ExecuteNonQuery(strtmp);
            }

            return true;
        }
    }
}
