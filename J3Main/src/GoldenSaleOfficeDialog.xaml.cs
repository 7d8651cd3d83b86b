/*
 * Records a stock move between two offices as a paired sale and buy. The sale is one sale master
 * with a detail row per product, and the buy is one buy master with a detail row per product whose
 * sale detail was inserted. The caller passes the buying office code and a product table. Choosing
 * a customer in fbCustomer runs fbCustomer_AfterFind, which (only when more than one office
 * exists) calls GetLinkOCode and then fills the selling office, the linked sale customer and each
 * office's lowest storehouse code into fields. DoCopy and StockMove_Office read those fields
 * afterwards. The sale pass writes buy_yn and buy_qty onto each product row and the buy pass reads
 * them, so the sale loop must finish first. Row errors collect in m_dtTable_Err, are shown in one
 * dialog at the end, and each master is deleted through DeleteEmptyMaster if it ends with no
 * detail rows.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using MjWpfForms;
using MjWpfControls;
using MjLib;
using MjLib.DB;
using J3Main.BaseClasses;
using J3Main.DbObject;

namespace J3Main
{
    public partial class GoldenSaleOfficeDialog : Window
    {
        /// <summary>
        /// Window settings loaded once in the constructor and handed to both the shared load and
        /// close helpers, so the two handlers work on the same object.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm = null;
        /// <summary>
        /// Product rows passed in by the caller. The code below reads pcode, pcode1, pname, norm,
        /// tax_yn, cur_qty, packqty, bowlpackqty and buy_yn from them, and ExportToSaleDetail
        /// writes buy_yn and buy_qty back into these same rows.
        /// </summary>
        private DataTable m_dtTable = null;
        /// <summary>
        /// Stock rows with qty &gt; 0 for the passed products in the selling office and storehouse,
        /// filled by DoCopy. ExportToSaleDetail looks up available quantity here, so a product
        /// absent from this table counts as out of stock.
        /// </summary>
        private DataTable m_dtProdList = null;
        /// <summary>
        /// Error rows with midx and msg columns, appended by SetErrDataTable and shown by
        /// ShowErrDataTable. It is null until InitControls runs.
        /// </summary>
        private DataTable m_dtTable_Err = null;

        /// <summary>
        /// Customer linked to the login user's office, found by GetLinkOCode. Its vattype column
        /// decides the tax calculation for sale details.
        /// </summary>
        private DataRow m_Dr_SaleCust = null;
        /// <summary>
        /// Row of the customer picked in fbCustomer. Its vattype column decides the tax calculation
        /// for buy details.
        /// </summary>
        private DataRow m_Dr_BuyCust = null;

        private BizMode m_bizModeFrom;
        /// <summary>
        /// Starts as the constructor argument. fbCustomer_AfterFind replaces it with the picked
        /// customer's ocode, but only after the storehouse query has used the earlier value.
        /// </summary>
        private int m_officeCodeBuy;
        /// <summary>
        /// Lowest storehouse code of the buying office, stored on every buy detail. It is reset to
        /// 0 when the office link lookup fails.
        /// </summary>
        private int m_storehouseCodeBuy;
        private int m_custCodeBuy;
        private string m_custNameBuy;

        private BizMode m_bizModeTo;
        /// <summary>
        /// Selling office, read from ocustlink.ocode_to in GetLinkOCode. It stays 0 until a
        /// customer with a link has been picked.
        /// </summary>
        private int m_officeCodeSale;
        /// <summary>
        /// Lowest storehouse code of the selling office. DoCopy filters stock on it and every sale
        /// detail stores it.
        /// </summary>
        private int m_storehouseCodeSale;
        private int m_custCodeSale;
        private string m_custNameSale;

        private DataView m_dtView = null;

        /// <summary>
        /// Stores the product table and buying office. Linking to a selling office waits until the
        /// user picks a customer.
        /// </summary>
        public GoldenSaleOfficeDialog(int _officeCodeBuy, DataTable _dtTable)
        {
            InitializeComponent();

            m_dtTable = _dtTable;
            m_officeCodeBuy = _officeCodeBuy;
            m_bizModeTo = (m_bizModeFrom == BizMode.BUY ? BizMode.SALE : BizMode.BUY);
            m_dtTable_Err = null;
            // Fetched here so that Window_Loaded and Window_Closing both work on the same settings
            // object.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Three gates run in order: shared load, input permission, control setup. The first
            // one that fails closes the window before the user can act.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            // 시작 전 상황에 대하여 체크
            if (!IsValidBefore())
            {
                this.Close();
                return;
            }

            // 컨트롤 초기화
            if (!InitControls())
            {
                this.Close();
                return;
            }
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult is set only after DoCopy succeeds. For a window opened with ShowDialog,
            // setting it closes the window and returns true to the caller.
            if (!DoCopy()) return;

            this.DialogResult = true;
        }

        /// <summary>
        /// Swaps one resource string for another in the title when the mode is BUY, then prepares
        /// the error table. It always returns true.
        /// </summary>
        private bool InitControls()
        {
            // 화면명칭 치환
            if (m_bizModeFrom == BizMode.BUY)
                Title = Title.Replace(Properties.Resources.Str01296, Properties.Resources.Str01295); // 매출 -> 매입으로 변경. 매출복제 -> 매입복제로 변경

            // 오류 테이블 생성
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();

            return true;
        }

        /// <summary>
        /// Checks INPUT authority under the SaleSaveUC type name. Returning false makes
        /// Window_Loaded close the dialog.
        /// </summary>
        private bool IsValidBefore()
        {
            // 입력관련 권한체크
            if (!GVar.Auth.CheckAuth(typeof(SaleSaveUC).Name, J3Main.DbObject.AuthorityType.INPUT, false, true, true)) return false;

            return true;
        }

        /// <summary>
        /// A picked customer is required. Any code that converts to zero or a negative number
        /// blocks the copy with a message.
        /// </summary>
        private bool IsValidAfter()
        {
            // 거래처 검사
            if (GMod.ConvertToInt(fbCustomer.Code) <= 0)
            {
                MessageBox.Show("먼저 [매입처]를 검색 후 진행바랍니다.");
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Refuses an empty product table, loads current stock for the selling side, checks the
        /// customer, then hands off to StockMove_Office. A false return leaves the dialog open.
        /// </summary>
        private bool DoCopy()
        {
            string strSQL = string.Empty;
            string pcodes = string.Empty;

            // 대상건수 파악
            if (m_dtTable.Rows.Count <= 0)
            {
                MessageBox.Show("사업장 입고할 대상이 없습니다!");
                return false;
            }

            // 대상 PCode 모음
            pcodes = string.Empty;
            // Builds a comma list from the pcodes, ending in a comma. For pcodes 12 and 34 this
            // gives "12,34,", which TrimEnd turns into "12,34" for the IN clause.
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                pcodes += GMod.ConvertToInt(m_dtTable.Rows[i]["pcode"]).ToString() + ",";
            }

            // Besides the stock columns, the query adds product name, norm and tax_yn, plus
            // constant buy_yn and buy_qty columns.
            strSQL = " SELECT a.*, b.name AS pname, b.norm AS norm, b.tax_yn, false AS buy_yn, 0 AS buy_qty";
            strSQL += " FROM stock_current AS a";
            strSQL += " INNER JOIN product_m AS b ON a.pcode = b.code";
            // Office and storehouse come from fields that fbCustomer_AfterFind fills. Before a
            // customer is picked they are still 0 here.
            strSQL += " WHERE ocode=" + m_officeCodeSale.ToString();
            strSQL += string.Format(" AND pcode IN ({0})", pcodes.TrimEnd(new char[] { ',' }));
            strSQL += string.Format(" AND scode = {0}", m_storehouseCodeSale);
            // Only positive stock is loaded, so items with zero or negative stock are later
            // reported as having no stock.
            strSQL += " AND qty > 0";
            m_dtProdList = GVar.Db.GetDataTable(strSQL, true, false);

            // 매입거래처 유효성 점검
            if (!IsValidAfter()) 
            {
                return false;
            }
            // 매출매입 처리
            if (!StockMove_Office())
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Inserts the sale master, then the buy master, then sale details, then buy details.
        /// Afterwards it drops any master left without details and shows collected errors. It
        /// returns false only when a master insert fails.
        /// </summary>
        private bool StockMove_Office()
        {
            ProgressDialog progressDlg = new ProgressDialog();
            // The progress maximum is twice the row count because each product advances once in
            // the sale loop and once in the buy loop. For example, 5 products give 10 steps.
            progressDlg.Show(this.Owner, Properties.Resources.Str04059, (m_dtTable.Rows.Count * 2));

            int iMidxSale = -1;
            DataRow drRowSaleMst = null;
            TableBase dbRowSaleMst = null;
            DataTable dtTableSaleMst = null;

            // An empty row from the sale master table schema is filled and inserted by
            // ExportToSaleMaster, which returns the new midx or -1.
            dbRowSaleMst = new SaleMstTable(GVar.Db, BizMode.SALE);
            dtTableSaleMst = GVar.Db.GetEmptyDataTable(dbRowSaleMst.TableName);
            drRowSaleMst = dbRowSaleMst.GetNewRow(dtTableSaleMst);

            // The sale master uses the date picker, the selling office and the customer linked to
            // the login office.
            iMidxSale = ExportToSaleMaster(dbRowSaleMst, drRowSaleMst, dtpBuyDate.DateTime, m_officeCodeSale, m_custCodeSale);
            if (iMidxSale == -1)
            {
                SetErrDataTable(null, "매출처리 중 오류발생!");
                progressDlg.Close();
                return false;
            }

            // 매입 생성
            int iMidxBuy = -1;
            DataRow drRowBuyMst = null;
            TableBase dbRowBuyMst = null;
            DataTable dtTableBuyMst = null;

            dbRowBuyMst = new SaleMstTable(GVar.Db, BizMode.BUY);
            dtTableBuyMst = GVar.Db.GetEmptyDataTable(dbRowBuyMst.TableName);
            drRowBuyMst = dbRowBuyMst.GetNewRow(dtTableBuyMst);

            // The buy master is for the buying office and the customer code currently in
            // fbCustomer.
            iMidxBuy = ExportToBuyMaster(dbRowBuyMst, drRowBuyMst, dtpBuyDate.DateTime, m_officeCodeBuy, GMod.ConvertToInt(fbCustomer.Code));
            if(iMidxBuy == -1)
            {
                SetErrDataTable(null, "매입처리 중 오류발생!");
                // The sale master was already inserted with no details, so SaleDelRollBack finds
                // no sale_d rows for it and deletes it before the method returns.
                SaleDelRollBack(iMidxSale);
                progressDlg.Close();
                return false;
            }

            int rseq = 0;
            foreach (DataRow nRow in m_dtTable.Rows)
            {
                // 매출 DataRow 생성
                TableBase dbRowSaleDet = null;
                DataTable dtTableSaleDet = null;

                dbRowSaleDet = new SaleDetTable(GVar.Db, BizMode.SALE);
                dtTableSaleDet = GVar.Db.GetEmptyDataTable(dbRowSaleDet.TableName);
                // The next seq is read from the database for each detail, filtered by the master
                // key, so it reflects the details inserted earlier in this loop.
                rseq = GVar.Db.GetNextSeq(dbRowSaleDet.TableName, dbRowSaleDet.KeyField2, dbRowSaleDet.KeyField + " = " + iMidxSale);

                DataRow drRowSaleDet = dbRowSaleDet.GetNewRow(dtTableSaleDet);

                // 상세
                if (!ExportToSaleDetail(rseq, nRow, drRowSaleDet, drRowSaleMst, dbRowSaleDet, m_storehouseCodeSale, m_Dr_SaleCust, this.dtpBuyDate.DateTime))
                {
                    // A failed product still advances the progress bar. ExportToSaleDetail sets
                    // buy_yn to true only after a successful insert, so a failure leaves that
                    // row's buy_yn as it was.
                    progressDlg.Increase();
                    continue;
                }
                progressDlg.Increase();
            }

            // Buy Det Insert
            foreach(DataRow bRow in m_dtTable.Rows)
            {
                // Only rows whose buy_yn is true get a buy detail, which normally means their sale
                // detail was inserted. The cast requires a bool value in that column.
                if(!(bool)bRow["buy_yn"])
                {
                    progressDlg.Increase();
                    continue;
                }

                // 매입 DataRow 생성
                TableBase dbRowBuyDet = null;
                DataTable dtTableBuyDet = null;

                // Each buy detail uses its own empty table and a new seq under the buy master's
                // midx, in the same way as the sale loop.
                dbRowBuyDet = new SaleDetTable(GVar.Db, BizMode.BUY);
                dtTableBuyDet = GVar.Db.GetEmptyDataTable(dbRowBuyDet.TableName);
                rseq = GVar.Db.GetNextSeq(dbRowBuyDet.TableName, dbRowBuyDet.KeyField2, dbRowBuyDet.KeyField + " = " + iMidxBuy);

                DataRow drRowBuyDet = dbRowBuyDet.GetNewRow(dtTableBuyDet);
                if (!ExportToBuyDetail(rseq, bRow, drRowBuyDet, drRowBuyMst, dbRowBuyDet, m_storehouseCodeBuy, m_Dr_BuyCust, this.dtpBuyDate.DateTime))
                {
                    progressDlg.Increase();
                    continue;
                }
                progressDlg.Increase();
            }

            // Both cleanups run even after a successful pass. Each deletes its master only if no
            // detail rows exist, for example when every product lacked stock or failed validation.
            SaleDelRollBack(iMidxSale);

            BuyDelRollBack(iMidxBuy);

            progressDlg.Close();
            FloatMsg.Show(Properties.Resources.Str04060, this, false, 1000);
            // All row errors from both passes are shown in one dialog. The table is then cleared
            // so that a later copy starts empty.
            if (m_dtTable_Err.Rows.Count > 0)
            {
                ShowErrDataTable("사업장입고 처리결과");
                m_dtTable_Err.Clear();
            }

            return true;
        }

        /// <summary>
        /// 지사매입처->본사로 연결된 지사 사업장 Parent 가져오기.(숫자)
        /// </summary>
        public bool GetLinkOCode(Database _db, int _searchOCode, int _searchCCode)
        {
            // 1. 지사매출처 -> 본사로 연결된 지사 사업장 가져오기
            StringBuilder sb = new StringBuilder();
            // The first query maps the picked customer, through ocustlink joined to customers with
            // biztype 2 or 0, to the office in ocode_to. A missing row returns false before any
            // field is touched.
            sb.Append("SELECT f.ocode_to FROM ocustlink AS f");
            sb.Append(" INNER JOIN customers AS c ON f.ccode = c.code");
            sb.AppendFormat(" WHERE f.ccode = {0}", _searchCCode);
            sb.AppendFormat(" AND (c.biztype = {0} OR c.biztype = {1})", 2, 0);
            object oRst_Ocode = _db.ExecuteScalarObject(sb.ToString());
            if (oRst_Ocode == null) return false;
            // The direct cast needs the database to return a boxed int for ocode_to.
            m_officeCodeSale = (int)oRst_Ocode;

            // 2. 본사로 연결된 지사 사업장 -> 연결된 거래처 & 사업장 가져오기
            sb.Clear();
            // The second query finds the customer linked to the login user's office, with biztype
            // 2 or 1. Its code and name become the customer on the sale master.
            sb.Append("SELECT c.ocode, k.ccode, c.comp_name, c.comp_alias, c.vattype FROM ocustlink AS k");
            sb.Append(" INNER JOIN customers AS c ON k.ccode = c.code");
            sb.AppendFormat(" WHERE ocode_to = {0}", GVar.LoginUser.OfficeCode);
            sb.AppendFormat(" AND (c.biztype = {0} OR c.biztype = {1})", 2, 1);
            m_Dr_SaleCust = _db.GetDataRow(sb.ToString());

            // Without that linked customer the lookup informs the user and returns false, and the
            // caller then clears the customer and labels.
            if(m_Dr_SaleCust == null)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04236, "");
                return false;
            }

            // Code and name are copied into fields here. The row itself stays in m_Dr_SaleCust,
            // and its vattype is read later in ExportToSaleDetail.
            m_custCodeSale = GMod.ConvertToInt(m_Dr_SaleCust["ccode"]);
            m_custNameSale = m_Dr_SaleCust["comp_name"].ToString();

            // Dispose
            m_Dr_SaleCust.Table.Dispose();

            return true;
        }

        private void cmbStoreHouses_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // An event with no removed items, such as the first selection, returns at once.
            if ((e.RemovedItems.Count == 0)) return;

            _ = GVar.ConfigDB.AddonWms;
        }

        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            // Runs only after a successful find, and only when more than one office exists.
            // Otherwise no selling-side fields are set.
            if(succ)
            {
                if (OfficesTable.GetCountAll(GVar.Db, false) > 1)              // 지사 사용 시 출고되는 사업장인지 확인
                {
                    //지사 쿼리
                    if (GetLinkOCode(GVar.Db, ((CustomersFindWindow.Params)fbCustomer.Parms).Ocode, GMod.ConvertToInt(fbCustomer.Code)) == false)
                    {
                        // On a failed link, the customer, office label and storehouse label and
                        // code are all cleared, so a later copy cannot use values from a previous
                        // customer.
                        MessageBox.Show("사업장-거래처 연결 후 재진행바랍니다.");
                        fbCustomer.ClearTextAndCode();
                        lblOffice.Content = "";
                        lblOffice.Tag = "";
                        m_storehouseCodeBuy = 0;
                        lblStoreHouse.Tag = "";
                        lblStoreHouse.Content = "";
                        return;
                    }

                    lblOffice.Content = OfficesTable.GetName(m_officeCodeBuy.ToString(), GVar.Db);

                    int iStore = 0;
                    string _sSql = string.Empty;

                    // Pairs the lowest storehouse code of the buying office with the lowest of the
                    // selling office, including both names. MakeSqlLimit keeps a single row.
                    _sSql = "SELECT";
                    _sSql += " a.ocode AS ocode_buy,";
                    _sSql += " a.scode AS scode_buy,";
                    _sSql += " s1.name AS sname_buy,";
                    _sSql += " b.ocode AS ocode_sale,";
                    _sSql += " b.scode AS scode_sale,";
                    _sSql += " s2.name AS sname_sale";
                    _sSql += " FROM";
                    _sSql += " (SELECT ocode, MIN(scode) AS scode";
                    _sSql += " FROM office_x_storehouse";
                    _sSql += string.Format(" WHERE ocode = {0}", m_officeCodeBuy);
                    _sSql += " GROUP BY ocode) AS a";
                    _sSql += " INNER JOIN";
                    _sSql += " (SELECT ocode, MIN(scode) AS scode";
                    _sSql += " FROM office_x_storehouse";
                    _sSql += string.Format(" WHERE ocode = {0}", m_officeCodeSale);
                    _sSql += " GROUP BY ocode) AS b";
                    _sSql += string.Format(" ON a.ocode = {0} AND b.ocode = {1}", m_officeCodeBuy, m_officeCodeSale);
                    _sSql += " INNER JOIN storehouses AS s1 ON a.scode = s1.code";
                    _sSql += " INNER JOIN storehouses AS s2 ON b.scode = s2.code";
                    _sSql = GVar.Db.MakeSqlLimit(_sSql, 1);

                    DataRow _drRst = GVar.Db.GetDataRow(_sSql);

                    // Reloads the picked customer so that its office, code, name and vattype are
                    // kept for the buy side.
                    _sSql = "SELECT code AS ccode, ocode, vattype, comp_name, comp_alias FROM customers WHERE code=" + GMod.ConvertToInt(fbCustomer.Code).ToString();
                    m_Dr_BuyCust = GVar.Db.GetDataRow(_sSql);

                    m_officeCodeBuy = GMod.ConvertToInt(m_Dr_BuyCust["ocode"]);
                    m_custCodeBuy = GMod.ConvertToInt(m_Dr_BuyCust["ccode"]);
                    m_custNameBuy = m_Dr_BuyCust["comp_name"].ToString();

                    iStore = GMod.ConvertToInt(_drRst["scode_buy"]);
                    // The buy-side storehouse goes to a field and the label. The sale-side
                    // storehouse is kept only in a field, for DoCopy and the sale details.
                    m_storehouseCodeSale = GMod.ConvertToInt(_drRst["scode_sale"]);

                    m_storehouseCodeBuy = iStore;
                    lblStoreHouse.Tag = iStore;
                    lblStoreHouse.Content = _drRst["sname_buy"].ToString();
                }
            }
            
        }

        /// <summary>
        /// Fills date, customer, office, input path, remarks and user fields, then validates and
        /// inserts. It returns midx read back from the row after InsertRow, or -1. Only a
        /// validation failure is logged to the error table.
        /// </summary>
        private int ExportToSaleMaster(TableBase _dbMst, DataRow _dtRowMst, DateTime _destDate, int _ocode, int _ccode)
        {
            // 매출일자
            _dtRowMst["dealdate"] = _destDate;

            // 거래처 코드 저장
            _dtRowMst["ccode"] = _ccode;
            // 매출 사업장
            _dtRowMst["ocode"] = _ocode;
            // 매출 입력 경로
            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
            // 비고
            _dtRowMst["remarks"] = "지사 출고분";
            // 입력자
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            // 수정자
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // 저장
            if (!(_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst)))
            {
                if(_dbMst.LastInvalidErrMessage != string.Empty)    SetErrDataTable(null, "매출등록 중 유효성점검실패[" + _dbMst.LastInvalidErrMessage + "]");
                else                                                SetErrDataTable(null, "매출등록 중 유효성점검실패");
                return -1;
            }
            if (!(_dbMst.InsertRow(_dtRowMst, true)))
            {
                return -1;
            }

            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// Writes one sale detail for a product. It caps quantity at available stock, prices it for
        /// the linked sale customer, applies tax and discount, and splits the quantity into packs.
        /// On success it records buy_yn and buy_qty on the source row for the buy pass.
        /// </summary>
        private bool ExportToSaleDetail(int _saleSeq, DataRow _nRow, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet, int _scode, DataRow _nRow_Cust, DateTime _destDate)
        {
            double dblSup = 0;
            double dblVat = 0;
            double dblTot = 0;
            double dblCal = 0;
            double dblPrice = 0;
            double dblQty = 0;
            double dblDc = 0;

            // Matches the product against the loaded stock list. No match logs a no-stock error
            // using pcode1 and skips the product.
            DataRow[] drQty = m_dtProdList.Select("pcode=" + GMod.ConvertToInt(_nRow["pcode"]).ToString());
            if (drQty.Length == 0)
            {
                SetErrDataTable(_nRow, "상품코드 : [" + _nRow["pcode1"].ToString() + "] 출고사업장 재고없음");
                return false;
            }

            // Requested quantity is cur_qty with its sign flipped. For example, cur_qty -10
            // becomes 10.
            dblQty = (GMod.ConvertToDouble(_nRow["cur_qty"].ToString()) * -1);
            // When stock is positive but below the request, the quantity is cut to the stock and
            // the partial copy is logged. For example, stock 6 against a request of 10 gives qty
            // 6, with the message showing 10 and 6 in "#,##0" format.
            if (GMod.ConvertToDouble(drQty[0]["qty"]) > 0 && GMod.ConvertToDouble(drQty[0]["qty"]) < dblQty)
            {
                SetErrDataTable(_nRow, string.Format("상품코드 : [{0}] 일부 입고처리. ({1}개 중 {2}개 입고처리)", _nRow["pcode1"].ToString(), string.Format("{0:#,##0}", dblQty), string.Format("{0:#,##0}", GMod.ConvertToDouble(drQty[0]["qty"]))));
                dblQty = GMod.ConvertToDouble(drQty[0]["qty"]);
            }

            double iBoxQty = 0;
            double iBowlQty = 0;
            double iPceQty = 0;
            int iPackQty = 0;
            int iBowlPackQty = 0;
            string sRemarks = string.Empty;

            dblPrice = 0;
            dblDc = 0;
            
            // Prices for the buying office supply the first three values that GetCustPrice
            // receives.
            double[] dblPrices = ProductTable.GetAllPrices(GVar.Db, int.Parse(_nRow["pcode"].ToString()), m_officeCodeBuy);

            // 판매단가 2012-07-17
            dblPrice = FnPrice.GetCustPrice(GVar.Db, GMod.ConvertToInt(_nRow["pcode"]), GMod.ConvertToInt(m_custCodeSale), BizMode.SALE, GMod.ConvertToInt(m_officeCodeSale), Convert.ToDateTime(_dtRowSaleMst["dealdate"]), -1, dblPrices[0], dblPrices[1], dblPrices[2]
                , true
                , false
                , false
                );
            dblDc = 0;
            dblCal = (dblQty * dblPrice) - dblDc;

            TaxType taxType = (TaxType)Convert.ToSByte(_nRow["tax_yn"]);
            TaxCalculateType taxCalType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);

            // The amount is qty × price, rounded to the configured decimals with midpoints going
            // away from zero. For example, 3 × 1,234.5 = 3,703.5 becomes 3,704 at 0 decimals.
            double dblAmt = Math.Round((dblQty * dblPrice), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
            FnPrice.GetAmtVatTot(dblAmt, taxType, taxCalType, out dblSup, out dblVat, out dblTot, 0, BizMode.SALE);

            // 할인 적용 2017-07-05 && 2017-12-07 ADD, 2018-1-26 ADD
            bool useDCPriceYN = false;
            double dblDcCal = FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, Convert.ToDateTime(_dtRowSaleMst["dealdate"]), (int)m_custCodeSale, GMod.ConvertToInt(_nRow["pcode"]), -1, dblQty, dblPrice, false, dblTot, out useDCPriceYN, false);
            if (useDCPriceYN)
            {
                // DC 제외한 단가로 적용
                dblPrice = dblDcCal;
                dblAmt = System.Math.Round((dblQty * dblPrice), GVar.ConfigDB.OptAmtDecNum, System.MidpointRounding.AwayFromZero);
                FnPrice.GetAmtVatTot(dblAmt, taxType, taxCalType, out dblSup, out dblVat, out dblTot, 0, BizMode.SALE);
            }
            else
            {
                // DC 금액으로 적용
                dblDc = dblDcCal;

                if (dblDc != 0)
                {
                    FnPrice.GetAmtVatTot(dblAmt, taxType, taxCalType, out dblSup, out dblVat, out dblTot, dblDc, BizMode.SALE);
                }
            }

            // The stored total is the total returned by GetAmtVatTot, which replaces the qty ×
            // price − dc value worked out earlier.
            dblCal = dblTot;

            iPackQty = GMod.ConvertToInt(_nRow["packqty"]);
            iBowlPackQty = GMod.ConvertToInt(_nRow["bowlpackqty"]);

            // BOW 사용 여부 2013-01-27
            if (GVar.IsBowlUse) GMod.CalculateQtyToBox(GMod.ConvertToDouble(dblQty), iPackQty, iBowlPackQty, out iBoxQty, out iBowlQty, out iPceQty);
            else GMod.CalculateQtyToBox(GMod.ConvertToDouble(dblQty), iPackQty, out iBoxQty, out iPceQty);
               

            // Detail Row에 정보 입력
            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];	                        // 메인 테이블의 인덱스
            _dtRowSaleDet["seq"] = _saleSeq;	                                    // 거래선별 매출/매입/반품/반출/입고 일련번호
            _dtRowSaleDet["pcode"] = _nRow["pcode"];	                            // 상품코드
            _dtRowSaleDet["pname"] = _nRow["pname"];	                            // 상품명
            _dtRowSaleDet["pnorm"] = _nRow["norm"];	                                // 규격

            _dtRowSaleDet["qty"] = dblQty;	                                        // 수량(낱개수량)
            _dtRowSaleDet["price"] = dblPrice;	                                    // 단가
            _dtRowSaleDet["sup_amt"] = dblSup;	                                    // 공급가액
            _dtRowSaleDet["vat"] = dblVat;	                                        // 세액
            _dtRowSaleDet["dc"] = dblDc;	                                        // 할인액
            _dtRowSaleDet["tot_amt"] = dblCal;	                                    // 총액           
            _dtRowSaleDet["tax_type"] = _nRow["tax_yn"];	                        // 품목.세금구분(상품TaxType)
            _dtRowSaleDet["box_qty"] = iBoxQty;	                                    // 박스 수량(Case 수량)
            _dtRowSaleDet["bowl_qty"] = iBowlQty;
            _dtRowSaleDet["pce_qty"] = iPceQty;	                                    // 낱개

            _dtRowSaleDet["remarks"] = sRemarks;	                                // 비고
            _dtRowSaleDet["scode"] = _scode;	                                    // 보관창고

            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;	            // 입력경로
            _dtRowSaleDet["shop_type"] = ShopType.PLAYAUTO;	                                // 연동,쇼핑몰 타입
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;                          // 생성자
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;                          // 수정자

            if (!(_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet)))
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty) SetErrDataTable(_nRow, "상품코드 : [" + _nRow["pcode1"].ToString() + "] 매출등록시 유효성점검실패[" + _dbSaleDet.LastInvalidErrMessage + "]");
                else SetErrDataTable(_nRow, "상품코드 : [" + _nRow["pcode1"].ToString() + "] 매출등록시 유효성점검실패");
                return false;
            }
            // The detail is inserted together with its master row. A failed insert returns false
            // without adding an error row.
            if (!(_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false)))
            {
                return false;
            }

            // The possibly reduced quantity is recorded, so the buy detail later matches what was
            // actually taken from the selling stock.
            _nRow["buy_yn"] = true;
            _nRow["buy_qty"] = dblQty;

            return true;
        }

        /// <summary>
        /// Reads the sale details joined to the master for the given midx. A null query result
        /// returns without deleting anything. Otherwise both branches end in the same check: the
        /// master goes to DeleteEmptyMaster only when sale_d has no rows for that midx, so a master
        /// with any detail is kept.
        /// </summary>
        private void SaleDelRollBack(int _iNidx)
        {
            string _sql = string.Empty;
            bool _bYn = false;

            DataTable _dt = null;
            _sql = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
            _sql += " FROM sale_m AS a";
            _sql += " INNER JOIN sale_d AS b ON a.midx = b.midx";
            _sql += " WHERE";
            _sql += " b.midx = " + _iNidx.ToString();

            _dt = GVar.Db.GetDataTable(_sql, true, false);
            if (_dt == null) return;
            if (_dt.Rows.Count == 0) _bYn = true;
            SaleMstTable _dbMst = new SaleMstTable(GVar.Db, BizMode.SALE);

            if (_bYn == true)
            {
                if (GVar.Db.GetRowCount("sale_d", "midx = " + _iNidx.ToString(), true) == 0)
                    _dbMst.DeleteEmptyMaster(_iNidx);

                return;
            }

            if(GVar.Db.GetRowCount("sale_d", "midx = " + _iNidx.ToString(), true) == 0)
                _dbMst.DeleteEmptyMaster(_iNidx);
        }

        /// <summary>
        /// Same as ExportToSaleMaster but for the buy master with its own remarks text. It returns
        /// the new midx or -1.
        /// </summary>
        private int ExportToBuyMaster(TableBase _dbMst, DataRow _dtRowMst, DateTime _destDate, int _ocode, int _ccode)
        {
            // 매입일자
            _dtRowMst["dealdate"] = _destDate;

            // 거래처 코드 저장
            _dtRowMst["ccode"] = _ccode;
            // 매입 사업장
            _dtRowMst["ocode"] = _ocode;
            // 매입 입력 경로
            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
            // 비고
            _dtRowMst["remarks"] = "본사 -> 지사 재고이동";
            // 입력자
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            // 수정자
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // 저장
            if (!(_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst)))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty) SetErrDataTable(null, "매입등록 중 유효성점검실패[" + _dbMst.LastInvalidErrMessage + "]");
                else SetErrDataTable(null, "매입등록 중 유효성점검실패");
                return -1;
            }
            if (!(_dbMst.InsertRow(_dtRowMst, true)))
            {
                return -1;
            }

            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// Writes one buy detail using the quantity the sale pass stored in buy_qty, without
        /// checking stock again. It uses the picked customer's prices, discounts and vattype, and
        /// the buying office and storehouse.
        /// </summary>
        private bool ExportToBuyDetail(int _buySeq, DataRow _nRow, DataRow _dtRowBuyDet, DataRow _dtRowBuyMst, TableBase _dbBuyDet, int _scode, DataRow _nRow_Cust, DateTime _destDate)
        {
            double dblSup = 0;
            double dblVat = 0;
            double dblTot = 0;
            double dblCal = 0;
            double dblPrice = 0;
            double dblQty = 0;
            double dblDc = 0;

            // buy_qty holds the quantity actually inserted on the sale side, after any reduction
            // to available stock.
            dblQty = GMod.ConvertToDouble(_nRow["buy_qty"].ToString());
            double iBoxQty = 0;
            double iBowlQty = 0;
            double iPceQty = 0;
            int iPackQty = 0;
            int iBowlPackQty = 0;
            string sRemarks = string.Empty;

            // Price lookups use the buying office and the picked customer, so the buy price can
            // differ from the sale price for the same product.
            double[] dblPrices = ProductTable.GetAllPrices(GVar.Db, GMod.ConvertToInt(_nRow["pcode"]), m_officeCodeBuy);

            // 판매단가 2012-07-17
            dblPrice = FnPrice.GetCustPrice(GVar.Db, GMod.ConvertToInt(_nRow["pcode"]), GMod.ConvertToInt(m_custCodeBuy), BizMode.BUY, GMod.ConvertToInt(m_officeCodeBuy), Convert.ToDateTime(_dtRowBuyMst["dealdate"]), -1, dblPrices[0], dblPrices[1], dblPrices[2]
                , true
                , false
                , false
                );
            dblDc = 0;
            dblCal = (dblQty * dblPrice) - dblDc;

            TaxType taxType = (TaxType)Convert.ToSByte(_nRow["tax_yn"]);
            TaxCalculateType taxCalType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);

            double dblAmt = Math.Round((dblQty * dblPrice), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);

            // 부가가치세 및 할인 금액 산출
            FnPrice.GetAmtVatTot(dblAmt, taxType, taxCalType, out dblSup, out dblVat, out dblTot, 0, BizMode.BUY);

            // 할인 적용 2017-07-05 && 2017-12-07 ADD, 2018-1-26 ADD 
            bool useDCPriceYN = false;
            // Discount handling follows the sale side: a returned replacement price triggers
            // recomputation, and a non-zero discount amount is passed into GetAmtVatTot.
            double dblDcCal = FnPrice.GetAllDiscount(GVar.Db, BizMode.BUY, Convert.ToDateTime(_dtRowBuyMst["dealdate"]), (int)m_custCodeBuy, GMod.ConvertToInt(_nRow["pcode"]), -1, dblQty, dblPrice, false, dblTot, out useDCPriceYN, false);
            if (useDCPriceYN)
            {
                // DC 제외한 단가로 적용
                dblPrice = dblDcCal;
                dblAmt = System.Math.Round((dblQty * dblPrice), GVar.ConfigDB.OptAmtDecNum, System.MidpointRounding.AwayFromZero);
                FnPrice.GetAmtVatTot(dblAmt, taxType, taxCalType, out dblSup, out dblVat, out dblTot, 0, BizMode.BUY);
            }
            else
            {
                // DC 금액으로 적용
                dblDc = dblDcCal;

                if (dblDc != 0)
                {
                    FnPrice.GetAmtVatTot(dblAmt, taxType, taxCalType, out dblSup, out dblVat, out dblTot, dblDc, BizMode.BUY);
                }
            }

            dblCal = dblTot;

            iPackQty = GMod.ConvertToInt(_nRow["packqty"].ToString());
            iBowlPackQty = GMod.ConvertToInt(_nRow["bowlpackqty"].ToString());

            // BOW 사용 여부 2013-01-27
            if (GVar.IsBowlUse) GMod.CalculateQtyToBox(GMod.ConvertToDouble(dblQty), iPackQty, iBowlPackQty, out iBoxQty, out iBowlQty, out iPceQty);
            else GMod.CalculateQtyToBox(GMod.ConvertToDouble(dblQty), iPackQty, out iBoxQty, out iPceQty);


            // Detail Row에 정보 입력
            _dtRowBuyDet["midx"] = _dtRowBuyMst["midx"];	                        // 메인 테이블의 인덱스
            _dtRowBuyDet["seq"] = _buySeq;	                                        // 거래선별 매출/매입/반품/반출/입고 일련번호
            _dtRowBuyDet["pcode"] = _nRow["pcode"];	                                // 상품코드
            _dtRowBuyDet["pname"] = _nRow["pname"];	                                // 상품명
            _dtRowBuyDet["pnorm"] = _nRow["norm"];	                                // 규격

            _dtRowBuyDet["qty"] = dblQty;	                                        // 수량(낱개수량)
            _dtRowBuyDet["price"] = dblPrice;	                                    // 단가
            _dtRowBuyDet["sup_amt"] = dblSup;	                                    // 공급가액
            _dtRowBuyDet["vat"] = dblVat;	                                        // 세액
            _dtRowBuyDet["dc"] = dblDc;	                                            // 할인액
            _dtRowBuyDet["tot_amt"] = dblCal;	                                    // 총액           
            _dtRowBuyDet["tax_type"] = _nRow["tax_yn"];	                            // 품목.세금구분(상품TaxType)
            _dtRowBuyDet["box_qty"] = iBoxQty;	                                    // 박스 수량(Case 수량)
            _dtRowBuyDet["bowl_qty"] = iBowlQty;
            _dtRowBuyDet["pce_qty"] = iPceQty;	                                    // 낱개

            _dtRowBuyDet["remarks"] = sRemarks;	                                    // 비고
            _dtRowBuyDet["scode"] = _scode;	                                    // 보관창고

            _dtRowBuyDet["input_type"] = DataInputPath.ORDER_EXPORT;                         // 입력경로
            _dtRowBuyDet["shop_type"] = ShopType.PLAYAUTO;	                                // 연동,쇼핑몰 타입
            _dtRowBuyDet["data_creator"] = GVar.LoginUser.UserCode;                          // 생성자
            _dtRowBuyDet["data_updater"] = GVar.LoginUser.UserCode;                          // 수정자

            if (!(_dbBuyDet.IsValidInput(SaveMode.ADDNEW, _dtRowBuyDet)))
            {
                if (_dbBuyDet.LastInvalidErrMessage != string.Empty) SetErrDataTable(_nRow, "상품코드 : [" + _nRow["pcode1"].ToString() + "] 매입등록시 유효성점검실패[" + _dbBuyDet.LastInvalidErrMessage + "]");
                else SetErrDataTable(_nRow, "상품코드 : [" + _nRow["pcode1"].ToString() + "] 매입등록시 유효성점검실패");
                return false;
            }
            // On success nothing is written back to the source row, because the buy pass is the
            // last step that reads it.
            if (!(_dbBuyDet.InsertRow(_dtRowBuyDet, _dtRowBuyMst, true, false)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mirrors SaleDelRollBack against buy_m and buy_d, using a SaleMstTable built in BUY mode
        /// to delete a buy master that has no detail rows.
        /// </summary>
        private void BuyDelRollBack(int _iNidx)
        {
            string _sql = string.Empty;
            bool _bYn = false;

            DataTable _dt = null;
            _sql = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
            _sql += " FROM buy_m AS a";
            _sql += " INNER JOIN buy_d AS b ON a.midx = b.midx";
            _sql += " WHERE";
            _sql += " b.midx = " + _iNidx.ToString();

            _dt = GVar.Db.GetDataTable(_sql, true, false);
            if (_dt == null) return;
            if (_dt.Rows.Count == 0) _bYn = true;
            SaleMstTable _dbMst = new SaleMstTable(GVar.Db, BizMode.BUY);

            if (_bYn == true)
            {
                if (GVar.Db.GetRowCount("buy_d", "midx = " + _iNidx.ToString(), true) == 0)
                    _dbMst.DeleteEmptyMaster(_iNidx);

                return;
            }

            if (GVar.Db.GetRowCount("buy_d", "midx = " + _iNidx.ToString(), true) == 0)
                _dbMst.DeleteEmptyMaster(_iNidx);
        }

        /// <summary>
        /// Errors at master level pass null, which leaves the midx column empty. Product errors
        /// place pcode1 in that column so the dialog can show which item failed.
        /// </summary>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow dr = m_dtTable_Err.NewRow();
            if (_nRow != null) dr["midx"] = _nRow["pcode1"].ToString();
            dr["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(dr);
        }

        /// <summary>
        /// Opens the error viewer modally, owned by this dialog's owner, with the collected rows
        /// and a summary caption.
        /// </summary>
        private void ShowErrDataTable(string _sMsg)
        {
            var dlg = new SLinkerErrDialog(3) { m_dtTable = m_dtTable_Err, m_TotalMsg = _sMsg, Owner = this.Owner };
            dlg.ShowDialog();
        }
    }
}
