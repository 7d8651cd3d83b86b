/*
 * Issues sales tax invoices, cancels them, and books them to the accounting ledger in a MySQL
 * database, with each instance doing one job on a worker thread. ThreadPoolCallback picks the job
 * from the type code. Type 0 groups rows of a caller-supplied DataTable by a pipe-separated key
 * into one sale_tax_m master with sale_tax_d lines, then stamps the source sale_d lines with the
 * new invoice id. Type 1 deletes an invoice and clears those stamps, and type 2 creates the ledger
 * voucher for an existing invoice. Each job opens its own connection into m_db, runs, and closes
 * it before the done event is set. Results are read from m_bSuccYn and the *_Return properties
 * after the event fires, and type-0 jobs add each new master id to a bag shared with the caller.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using J3Main;
using J3Main.DbObject;
using J3Main.Modules;

namespace CallaVel.BaseClasses
{
    /// <summary>
    /// The constructor fills the fields once. PrnTax_Det overwrites m_sKey and appends to m_sPrnno,
    /// so after a type-0 run m_sKey_Return holds the processed mkey values rather than the input
    /// key.
    /// </summary>
    public class ModTaxMutilThread
    {
        /// <summary>
        /// Job selector read by ThreadPoolCallback: 0 issues, 1 cancels, 2 books to the ledger. Any
        /// other value leaves the result false.
        /// </summary>
        private int m_iType;
        /// <summary>
        /// Its format depends on the job. For type 0 it is
        /// gcode|code|dealdate_real|tax_name|comp_name_real2, where a gcode of "-1" stands for an
        /// empty gcode. For types 1 and 2 it is the invoice midx as text.
        /// </summary>
        private string m_sKey;
        /// <summary>
        /// Starts null and receives ",&lt;midx&gt;" for the invoice created by PrnTax_Det, so a
        /// caller joining results sees a leading comma.
        /// </summary>
        private string m_sPrnno;
        public bool m_bSuccYn { get { return _bSuccYn; } }
        /// <summary>
        /// Written only by ThreadPoolCallback; several methods keep a local flag with the same name
        /// that is separate from this field.
        /// </summary>
        private bool _bSuccYn;
        /// <summary>
        /// Text form of the new sale_tax_m midx, set once a type-0 job has inserted a master.
        /// </summary>
        private string m_SnewCode;
        public string m_sKey_Return { get { return m_sKey; } }
        public string m_sPrnno_Return { get { return m_sPrnno; } }
        public string m_SnewCode_Return { get { return m_SnewCode; } }
        /// <summary>
        /// Source rows for type 0. They must carry the columns PrnTax_Det reads, such as code,
        /// tax_name, tax_yn, qty, price, sup_amt, vat, tot_amt, shop_yn, dealdate, remarks and
        /// mkey.
        /// </summary>
        private DataTable m_dtTable;
        private string m_sOcode;
        private string m_sOcode_Up;
        private bool m_bWritedate_yn;
        private DateTime m_dWritedate;
        private int m_iRecveid_yn;
        private int m_iCard_yn;
        private bool m_bDealdate_yn;
        private DateTime m_dDealdate;
        private bool m_bPrnSum;
        private bool m_bProjectView;
        /// <summary>
        /// -1 means a normal issue using the date-range and view filters in SalePrn_Check. Any
        /// other value restricts marking to that one sale_m midx and skips the zero-amount and shop
        /// filters.
        /// </summary>
        private int m_SaleMastUpdateNo;
        private string m_sSdate;
        private string m_sEdate;
        private int m_AcntType_Stand;
        /// <summary>
        /// When 0, the SQL built in SalePrn_Check leaves out sale_d lines whose tot_amt is 0.
        /// </summary>
        private int m_0Skip;
        /// <summary>
        /// Grid-mode flags. If any of the five is set, SalePrn_Check hands the row to
        /// UpdateIssueTargets.
        /// </summary>
        private bool m_rdoGrid_Sum;
        private bool m_rdoGrid_Detail;
        private bool m_rdoGrid_Product;
        private bool m_rdoGrid_Dealnum;
        private bool m_rdoGrid_DealnumSum;
        private string m_sYear;
        private string m_sPname_TaxY;
        private string m_sPname_TaxN;
        private int m_iCard_View;
        private int m_iCash_View;
        private bool m_bDelLine;
        /// <summary>
        /// Serials written into the master insert. PrnTax_Det sets all three to 1, and
        /// SetStartSerial computes them from existing rows of the same issuer and year.
        /// </summary>
        private int m_iTaxsn;
        private int m_iBookno1;
        private int m_iBookno2;
        private int m_iTaxclassification = 0;
        private int m_iShop_View = 0;

        /// <summary>
        /// Set at the end of ThreadPoolCallback so the code that queued the job can wait on it.
        /// </summary>
        private ManualResetEvent _doneEvent;
        /// <summary>
        /// Connection owned by this instance, created in DB_Open and closed in DB_Close. Every
        /// query in the class goes through it, so each worker has its own session.
        /// </summary>
        private MjLib.DB.Database m_db;
        /// <summary>
        /// Shared across jobs by the caller; ConcurrentBag allows Add from several threads at once.
        /// </summary>
        public readonly ConcurrentBag<int> m_MidxBag;

        //생성자
        public ModTaxMutilThread(int _iType, string _sKey, ManualResetEvent doneEvent, DataTable _dataTable = null, string _sOcode = "", bool _bWritedate_yn = false, DateTime _dWritedate = new DateTime(), int _iRecveid_yn = 0, int _iCard_yn = 0, bool _bDealdate_yn = false, DateTime _dDealdate = new DateTime(), bool _bPrnSum = false, bool _bProjectView = false, int _SaleMastUpdateNo = -1, string _sSdate = "", string _sEdate = "", int _AcntType_Stand = 0, int _0Skip = 0, bool _rdoGrid_Sum = false, bool _rdoGrid_Detail = false, bool _rdoGrid_Product = false, bool _rdoGrid_Dealnum = false, bool _rdoGrid_DealnumSum = false, string _sYear = "", string _sOcode_Up = "", string _sPname_TaxY = "", string _sPname_TaxN = "", int _CardView = 0, int _CashView = 0, int _Taxclassification = 0, bool _bDelLine = false, int _ShopView = 0, ConcurrentBag<int> _createdMidxBag = null)
        {
            m_iType = _iType;
            m_sKey = _sKey;

            _doneEvent = doneEvent;

            //테이블정보
            m_dtTable = _dataTable;
            //발급사
            m_sOcode = _sOcode;
            //작성일자 선택
            m_bWritedate_yn = _bWritedate_yn;
            m_dWritedate = _dWritedate;
            //영수청구선택
            m_iRecveid_yn = _iRecveid_yn;
            m_iCard_yn = _iCard_yn;
            //일자별선택
            m_bDealdate_yn = _bDealdate_yn;
            m_dDealdate = _dDealdate;
            //합산발행
            m_bPrnSum = _bPrnSum;
            //매출관리(프로젝트) 화면 리스트
            m_bProjectView = _bProjectView;
            m_SaleMastUpdateNo = _SaleMastUpdateNo;
            m_sSdate = _sSdate;
            m_sEdate = _sEdate;
            m_AcntType_Stand = _AcntType_Stand;
            m_0Skip = _0Skip;
            m_rdoGrid_Sum = _rdoGrid_Sum;
            m_rdoGrid_Detail = _rdoGrid_Detail;
            m_rdoGrid_Product = _rdoGrid_Product;
            m_rdoGrid_Dealnum = _rdoGrid_Dealnum;
            m_rdoGrid_DealnumSum = _rdoGrid_DealnumSum;
            m_sYear = _sYear;
            m_sOcode_Up = _sOcode_Up;
            m_sPname_TaxY = _sPname_TaxY;
            m_sPname_TaxN = _sPname_TaxN;
            m_iCard_View = _CardView;
            m_iCash_View = _CashView;
            m_iTaxclassification = _Taxclassification;
            m_bDelLine = _bDelLine;
            m_iShop_View = _ShopView;
            // Other job types drop the bag even if one is passed, so only issuing jobs can add to
            // it.
            m_MidxBag = (m_iType == 0) ? _createdMidxBag : null;
        }

        /// <summary>
        /// Runs on a pool thread. threadContext must be a boxed int, or the cast throws. An empty
        /// key makes the result false without opening a connection. The result is stored before the
        /// event is set, so a reader that waited on the event sees it.
        /// </summary>
        public void ThreadPoolCallback(Object threadContext) //쓰레드 실행 함수
        {
            int threadIndex = (int)threadContext;

            if (m_iType == 0)
            {
                if (m_sKey == string.Empty)
                {
                    _bSuccYn = false;
                }
                else
                {
                    _bSuccYn = PrnTax_Mast();
                }
            }
            else if (m_iType == 1)
            {
                if (m_sKey == string.Empty)
                {
                    _bSuccYn = false;
                }
                else
                {
                    _bSuccYn = UnPrnTax_Mast();
                }
            }
            else if (m_iType == 2)
            {
                if (m_sKey == string.Empty)
                {
                    _bSuccYn = false;
                }
                else
                {
                    _bSuccYn = InsertAccount_Mast();
                }
            }

            _doneEvent.Set();
        }

        /// <summary>
        /// Wraps PrnTax_Det in an open/close pair. A failed connection returns false before any SQL
        /// runs, and the connection is closed whether PrnTax_Det returns true or false.
        /// </summary>
        public bool PrnTax_Mast()
        {
            if (!DB_Open())
            {
                return false;
            }

            bool bReturn = PrnTax_Det();

            DB_Close();

            return bReturn;
        }

        /// <summary>
        /// Builds one invoice from every table row that matches the key. The first row supplies the
        /// sale_tax_m master, and each row adds one sale_tax_d line. All lines go in one multi-row
        /// INSERT, then SalePrn_Check stamps the source sale_d lines, and the ledger voucher may be
        /// created. Returns false as soon as the master or detail insert affects no rows or a row
        /// fails to be marked.
        /// </summary>
        public bool PrnTax_Det()
        {
            bool _bSuccYn = false;
            string sDataC = string.Empty;
            string sInsertDet = string.Empty;
            double dQty = 0, dPrice = 0, d매출금액 = 0, d부가세금액 = 0;

            int i발행분subcnt, iPrcSubCount;
            int i_midx = 0;
            string issueTargetSeq = string.Empty;
            int i_ChkV_d;
            string scode = string.Empty;
            int iScode;

            string dealdateToState = string.Empty;

            // A key such as "-1|15|..." splits into five parts. Part 0 selects the gcode filter,
            // and part 1 must parse as int or int.Parse throws.
            string[] sV = m_sKey.Split('|');

            DataRow _rowv;
            DataRow[] _sRVarr;

            sInsertDet = "INSERT INTO sale_tax_d ( midx, seq, dealdate, pname, pname_trans, pnorm, unit,";
            sInsertDet += "qty, price, sup_amt, vat, remarks,";
            sInsertDet += "data_created, data_creator,data_updater) VALUES ";
            i발행분subcnt = 0;
            i_midx = 0;
            if (sV.Length > 0)
            {
                // Cleared here so it can collect the mkey of each row marked further down.
                m_sKey = "";

                // A leading "-1" matches rows with an empty gcode; any other first part is matched
                // as text.
                if (sV[0].ToString() == "-1")
                {
                    scode = "";
                    scode += " gcode = ''";
                    scode = scode + " AND code = " + int.Parse(sV[1].ToString()).ToString();
                    // The dealdate_real filter is left out only when a write date was chosen and
                    // the database user is one of the three listed. In every other case, rows must
                    // also match the third key part.
                    if (!m_bWritedate_yn || (m_bWritedate_yn && (GVar.Db.DbUser != "dbuser1" && GVar.Db.DbUser != "dbuser2" && GVar.Db.DbUser != "dbuser3")))
                    {
                        // Single quotes are doubled because the value goes into a DataTable.Select
                        // filter literal.
                        scode = scode + " AND dealdate_real = '" + sV[2].ToString().Replace("'", "''") + "'";
                    }
                    scode = scode + " AND tax_name = '" + sV[3].ToString().Replace("'", "''") + "'";
                    scode = scode + " AND comp_name_real2 = '" + sV[4].ToString().Replace("'", "''") + "'";
                }
                else
                {
                    scode = "";
                    scode = scode + " gcode = '" + sV[0].ToString().Replace("'", "''") + "'";
                    scode = scode + " AND code = " + int.Parse(sV[1].ToString()).ToString();
                    if (!m_bWritedate_yn || (m_bWritedate_yn && (GVar.Db.DbUser != "dbuser1" && GVar.Db.DbUser != "dbuser2" && GVar.Db.DbUser != "dbuser3")))
                    {
                        scode = scode + " AND dealdate_real = '" + sV[2].ToString().Replace("'", "''") + "'";
                    }
                    scode = scode + " AND tax_name = '" + sV[3].ToString().Replace("'", "''") + "'";
                    scode = scode + " AND comp_name_real2 = '" + sV[4].ToString().Replace("'", "''") + "'";
                }

                // DataTable.Select evaluates the filter in memory. An empty result skips all
                // inserts, and the method returns false.
                _sRVarr = m_dtTable.Select(scode);

                if (_sRVarr.Length > 0)
                {
                    J3Main.DbObject.SaleTaxTable _dbMastInsert = new J3Main.DbObject.SaleTaxTable(m_db);
                    //거래명세서 전표번호(마스터 Key)
                    for (iPrcSubCount = 0; iPrcSubCount < _sRVarr.Length; iPrcSubCount++)
                    {
                        _rowv = _sRVarr[iPrcSubCount];
                        iScode = int.Parse(_rowv["code"].ToString());
                        string s_Taxname = _rowv["tax_name"].ToString();
                        string sTaxYn = _rowv["tax_yn"].ToString();
                        dQty = double.Parse(_rowv["qty"].ToString());
                        dPrice = double.Parse(_rowv["price"].ToString());
                        d매출금액 = double.Parse(_rowv["sup_amt"].ToString());
                        d부가세금액 = double.Parse(_rowv["vat"].ToString());
                        double dTotAmtTemp = double.Parse(_rowv["tot_amt"].ToString());
                        int i_Shop_yn = int.Parse(_rowv["shop_yn"].ToString());

                        string s_dealdate_1 = string.Empty;

                        // Only the first matching row creates the master, so ccode, tax_type,
                        // shop_yn and the derived write date all come from it.
                        if (iPrcSubCount == 0)
                        {
                            // Fixed serial values on this path, reset on the first row.
                            m_iTaxsn = 1;
                            m_iBookno1 = 1;
                            m_iBookno2 = 1;
                            dealdateToState = string.Empty;

                            i발행분subcnt = 0;
                            sDataC = "INSERT INTO sale_tax_m ( ocode, taxsn, bookno1, bookno2, immd_yn, tax_type, ccode, writedate, ";
                            sDataC += "issue_dttime, blank, remarks, recved_yn, card_yn, etax_appv_no, etax_srvc_no, cng_reason, ";
                            sDataC += "shop_yn, ";
                            // The column list and the value list test the same two conditions.
                            // Both must be changed together, or the INSERT gets mismatched column
                            // and value counts.
                            if (!m_bDelLine && GVar.ConfigDB.GetValue("전자세금계산서_내부발행값구분", false.ToString()) == true.ToString())
                            {
                                sDataC += "data_created, data_creator, data_updater, etax_inner) VALUES (";
                            }
                            else
                            {
                                sDataC += "data_created, data_creator,data_updater) VALUES (";
                            }
                            sDataC += m_sOcode;
                            sDataC = sDataC + ", " + m_iTaxsn.ToString();
                            sDataC = sDataC + ", " + m_iBookno1.ToString();
                            sDataC = sDataC + ", " + m_iBookno2.ToString();
                            sDataC = sDataC + ", " + 0.ToString();
                            sDataC = sDataC + ", " + sTaxYn;
                            sDataC = sDataC + ", " + iScode.ToString();
                            // The write date is the chosen date if one was given. Otherwise it
                            // comes from the first row's dealdate: today if that date falls in the
                            // current month, else the last day of its month. dealdateToState keeps
                            // the result for the per-line dates below.
                            if (m_bWritedate_yn)
                            {
                                sDataC = sDataC + ", '" + m_dWritedate.ToString("yyyy-MM-dd") + "'";
                                dealdateToState = m_dWritedate.ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                //미입력 시에는 현재월의 일수와 같게
                                if (DateTime.Today.ToString("yyyyMM") == DateTime.Parse(_rowv["dealdate"].ToString()).ToString("yyyyMM"))
                                {
                                    dealdateToState = DateTime.Today.ToString("yyyy-MM-dd");
                                }
                                else
                                {
                                    dealdateToState = DateTimeUtil.LastDayOfMonthToString(DateTime.Parse(_rowv["dealdate"].ToString()));
                                }
                                sDataC = sDataC + ", '" + dealdateToState + "'";
                            }
                            sDataC += ", NOW()";
                            sDataC = sDataC + ", " + 0.ToString();
                            sDataC = sDataC + ", '" + GMod.CnvSQLData(_rowv["remarks"].ToString()) + "'";
                            sDataC = sDataC + ", " + m_iRecveid_yn.ToString();
                            sDataC = sDataC + ", " + m_iCard_yn.ToString();
                            sDataC += ", ''";
                            sDataC += ", ''";
                            sDataC += ", ''";
                            sDataC = sDataC + ", " + i_Shop_yn.ToString();
                            sDataC += ", NOW()";
                            sDataC = sDataC + ", " + GVar.LoginUser.UserCode.ToString();
                            sDataC = sDataC + ", " + GVar.LoginUser.UserCode.ToString();
                            if (!m_bDelLine && GVar.ConfigDB.GetValue("전자세금계산서_내부발행값구분", false.ToString()) == true.ToString())
                            {
                                sDataC += ", 1";
                            }
                            sDataC += " )";

                            // A result of 0 or less returns false before any detail line is built
                            // into the database.
                            if (m_db.ExecuteNonQuerySilent(sDataC) <= 0)
                            {
                                return false;
                            }

                            // Called on the same connection right after the insert so it returns
                            // this master's id. That id keys the detail lines, the sale_d stamps
                            // and the voucher.
                            i_midx = _dbMastInsert.GetLastID();

                            //외상매출금발행
                            if (i_midx > 0 && m_iType == 0)
                            {
                                // Lets the caller collect every invoice id created across all
                                // workers of a batch.
                                m_MidxBag.Add(i_midx);
                            }
                        }
                        else
                        {
                            // Later rows overwrite the master's remarks only when their own
                            // remarks are non-empty. The stored remarks therefore come from the
                            // last such row, or from the first row if no later row has any.
                            if (_rowv["remarks"].ToString() != "")
                            {
                                sDataC = string.Empty;
                                sDataC = "update sale_tax_m set";
                                sDataC = sDataC + " remarks = '" + GMod.CnvSQLData(_rowv["remarks"].ToString()) + "'";
                                sDataC = sDataC + " where ";
                                sDataC = sDataC + " midx = " + i_midx.ToString();
                                m_db.ExecuteNonQuerySilent(sDataC);
                            }
                        }
                        // seq runs 1, 2, 3 and so on, in the order Select returned the rows.
                        i발행분subcnt++;

                        // Each line is a comma-separated value tuple; the column list is put in
                        // front after the loop.
                        if (issueTargetSeq != "")
                        {
                            issueTargetSeq += ",";
                        }
                        issueTargetSeq += " (";
                        //발행분 디테일처리
                        issueTargetSeq = issueTargetSeq + " " + i_midx.ToString();
                        issueTargetSeq = issueTargetSeq + ", " + i발행분subcnt.ToString();
                        // The line date is the fixed deal date if one was chosen. For combined
                        // issue it uses the same month rule as the write date. Otherwise it is the
                        // row's own dealdate.
                        if (m_bDealdate_yn)
                        {
                            issueTargetSeq = issueTargetSeq + ", '" + m_dDealdate.ToString("yyyy-MM-dd") + "'";
                        }
                        else if (m_bPrnSum)
                        {
                            if (DateTime.Today.ToString("yyyyMM") == DateTime.Parse(_rowv["dealdate"].ToString()).ToString("yyyyMM"))
                            {
                                s_dealdate_1 = DateTime.Today.ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                s_dealdate_1 = DateTimeUtil.LastDayOfMonthToString(DateTime.Parse(_rowv["dealdate"].ToString()));
                            }
                            // For combined issue, a line date later than the master date in the
                            // same month is pulled back to the master date. Example: the master
                            // date is day 10 (a chosen write date) and a current-month row gives
                            // today, day 20. days is -10 and the months match, so the line uses
                            // day 10.
                            TimeSpan days = Convert.ToDateTime(dealdateToState) - Convert.ToDateTime(s_dealdate_1);
                            DateTime _ss = Convert.ToDateTime(dealdateToState);
                            DateTime _ff = Convert.ToDateTime(s_dealdate_1);
                            if (_ss.Month == _ff.Month && days.Days < 0)
                            {
                                s_dealdate_1 = dealdateToState;
                            }

                            issueTargetSeq = issueTargetSeq + ", '" + s_dealdate_1 + "'";
                        }
                        else
                        {
                            issueTargetSeq = issueTargetSeq + ", '" + DateTime.Parse(_rowv["dealdate"].ToString()).ToString("yyyy-MM-dd") + "'";
                        }
                        // pname keeps the row's name. The next value fills pname_trans with the
                        // taxable override when tax_yn is "1", the tax-free override when it is
                        // "0", and the same name otherwise.
                        issueTargetSeq = issueTargetSeq + ", '" + GMod.CnvSQLData(_rowv["pname"].ToString()) + "'";    //품목명
                        if (m_sPname_TaxY != "" && sTaxYn == "1")       //과세품목명
                        {
                            issueTargetSeq = issueTargetSeq + ", '" + GMod.CnvSQLData(m_sPname_TaxY) + "'";
                        }
                        else if (m_sPname_TaxN != "" && sTaxYn == "0")  //면세품목명
                        {
                            issueTargetSeq = issueTargetSeq + ", '" + GMod.CnvSQLData(m_sPname_TaxN) + "'";
                        }   //품목명(영문)
                        else{
                            issueTargetSeq = issueTargetSeq + ", '" + GMod.CnvSQLData(_rowv["pname"].ToString()) + "'";
                        }
                        issueTargetSeq = issueTargetSeq + ", '" + GMod.CnvSQLData(_rowv["pnorm"].ToString()) + "'";
                        issueTargetSeq = issueTargetSeq + ", '" + GMod.CnvSQLData(_rowv["unit"].ToString()) + "'";
                        issueTargetSeq = issueTargetSeq + ", " + dQty.ToString();
                        issueTargetSeq = issueTargetSeq + ", " + dPrice.ToString();
                        issueTargetSeq = issueTargetSeq + ", " + d매출금액.ToString();
                        issueTargetSeq = issueTargetSeq + ", " + d부가세금액.ToString();
                        // The remarks column takes const_name in project view and remarks_det
                        // otherwise.
                        if (m_bProjectView)
                        {
                            issueTargetSeq = issueTargetSeq + ", '" + GMod.CnvSQLData(_rowv["const_name"].ToString()) + "'";
                        }
                        else
                        {
                            issueTargetSeq = issueTargetSeq + ", '" + GMod.CnvSQLData(_rowv["remarks_det"].ToString()) + "'";
                        }
                        issueTargetSeq += ", NOW()";
                        issueTargetSeq = issueTargetSeq + ", " + GVar.LoginUser.UserCode.ToString();
                        issueTargetSeq = issueTargetSeq + ", " + GVar.LoginUser.UserCode.ToString();
                        issueTargetSeq += " )";
                    }
                    // All lines are sent as a single multi-row INSERT, and a result of 0 or less
                    // returns false.
                    if (issueTargetSeq != "")
                    {
                        issueTargetSeq = sInsertDet + issueTargetSeq;

                        if (m_db.ExecuteNonQuery(issueTargetSeq) <= 0)
                        {
                            return false;
                        }
                    }

                    // i_midx stays 0 only when no master id was obtained.
                    if (i_midx != 0)
                    {
                        m_SnewCode = i_midx.ToString();
                        m_sPrnno += string.Format(",{0}", i_midx);
                        bool bSaleChk = true;

                        //발행분 반영처리
                        for (i_ChkV_d = 0; i_ChkV_d < _sRVarr.Length; i_ChkV_d++)
                        {
                            // Marks the source lines row by row and stops at the first failure.
                            // Only rows marked before that point add their mkey to m_sKey.
                            if (!SalePrn_Check(_sRVarr[i_ChkV_d], i_midx))
                            {
                                bSaleChk = false;
                                break;
                            }
                            else
                            {
                                m_sKey += string.Format(",{0}", _sRVarr[i_ChkV_d]["mkey"].ToString());
                            }
                        }

                        _bSuccYn = bSaleChk;

                        // 세금계산서회계자동생성 체크 여부
                        if (_bSuccYn)
                        {
                            // The voucher is created unless the config value is false; true is
                            // passed as the default. Its result does not change the value this
                            // method returns.
                            if (GVar.ConfigDB.GetValue("세금계산서회계자동생성(매출)", true.ToString()) == true.ToString()) {
                                InsertAccount_Det(i_midx.ToString());
                            }
                        }
                    }
                }
            }

            return  _bSuccYn;
        }

        /// <summary>
        /// Computes serials for the issuer and year. taxsn is the next code, bookno1 is the highest
        /// existing book (001 when none exists), and bookno2 is the next number within that book.
        /// If the returned bookno2 text is longer than three characters, e.g. 1000, the book rolls
        /// to bookno1 + 1 padded to three digits and bookno2 restarts at 001.
        /// </summary>
        private void SetStartSerial(J3Main.DbObject.SaleTaxTable _dbObject)
        {
            string s_western_year;
            string sSiyang;
            string sWhere;

            string _taxsn = "0";
            string _bookno1 = "0";
            string _bookno2 = "0";

            // 일련번호 가져오기
            sWhere = " ocode = " + m_sOcode;
            // m_sYear is matched as a prefix of writedate.
            sWhere = sWhere + " and writedate like '" + m_sYear + "%'";
            _taxsn = _dbObject.GetNextCode(sWhere, "taxsn", 6).ToString();
            sSiyang = _dbObject.GetMaxCode(sWhere, "bookno1", 3).ToString();
            if (int.Parse(sSiyang) == 0)
            {
                _bookno1 = "001";
            }
            else
            {
                _bookno1 = sSiyang;
            }

            sWhere = sWhere + " and bookno1 = " + int.Parse(_bookno1).ToString();
            s_western_year = _dbObject.GetNextCode(sWhere, "bookno2", 3).ToString();
            if (s_western_year.Length > 3)
            {
                _bookno1 = (int.Parse(_bookno1) + 1).ToString().PadLeft(3, '0');
                s_western_year = "001";
            }
            _bookno2 = s_western_year;

            m_iTaxsn = int.Parse(_taxsn);
            m_iBookno1 = int.Parse(_bookno1);
            m_iBookno2 = int.Parse(_bookno2);
        }

        /// <summary>
        /// Stamps the sale_d lines behind one invoice row with the new invoice id. Any grid flag
        /// sends the row to UpdateIssueTargets, which uses explicit midx:seq keys. The rest
        /// assembles an UPDATE from the filter clause in sValue, optional join fragments and the
        /// block for each mode flag. It returns true only if that UPDATE changes at least one line.
        /// </summary>
        private bool SalePrn_Check(DataRow _rowv, int _iNewCode)
        {
            bool _bSuccYn = false;
            string sValue = string.Empty;
            string sh차량번호 = string.Empty;
            string sh입금현황 = string.Empty;
            string s_ShopYN = string.Empty;
            string sBackup = string.Empty;

            if (m_rdoGrid_Sum || m_rdoGrid_Product || m_rdoGrid_DealnumSum || m_rdoGrid_Detail || m_rdoGrid_Dealnum)
            {
                return UpdateIssueTargets(_rowv, _iNewCode);
            }

            sValue = "";
            sValue = " where";
            sValue = sValue + " b.taxno is null ";

            // Re-issue mode skips every range and view filter and targets the single sale_m given.
            if (m_SaleMastUpdateNo != -1)
            {
                // 재발행 시 조회한 그대로 업데이트
                sValue = sValue + " and a.midx = " + m_SaleMastUpdateNo.ToString();
            }
            else
            {
                // m_sSdate and m_sEdate go in unchanged, so they must already be in a date format
                // the database accepts.
                sValue = sValue + string.Format(" and a.dealdate between '{0}' and '{1}'", m_sSdate, m_sEdate);

                if (m_sOcode_Up != "")
                {
                    sValue = sValue + string.Format(" AND a.ocode = {0}", m_sOcode_Up);
                }

                // 1 keeps masters with acnt_stat 2, 2 keeps those with acnt_stat 0, and any other
                // value adds no filter.
                if (m_AcntType_Stand == 1)
                {
                    // 회계전표 생성
                    sValue = sValue + string.Format(" and a.acnt_stat = 2");
                }
                else if (m_AcntType_Stand == 2)
                {
                    // 회계전표 미생성
                    sValue = sValue + string.Format(" and a.acnt_stat = 0");
                }

                #region CardViewInit
                // Card view LEFT JOINs a subquery rr of sale masters for this customer that have a
                // receive row with a card_code. Mode 1 keeps masters absent from rr, mode 2 keeps
                // only those present, and other positive values add the join with no condition.
                if (m_iCard_View > 0)
                {
                    switch (m_iCard_View)
                    {
                        case 1:
                            //미입력만  
                            sValue = sValue + " and rr.dealidx is null";
                            break;
                        case 2:
                            // 입력만 
                            sValue = sValue + " and rr.dealidx is not null";
                            break;
                    }
                    sh차량번호 += " LEFT join ( ";
                    sh차량번호 += " SELECT DISTINCT r.dealidx ";
                    sh차량번호 += " FROM ((((sale_m AS a ";
                    sh차량번호 += " INNER JOIN sale_d AS b ON a.midx = b.midx)";
                    sh차량번호 += " INNER JOIN customers AS c ON a.ccode = c.code)";
                    sh차량번호 += " INNER JOIN employees AS e ON c.charge_code = e.code)";
                    sh차량번호 += " INNER JOIN receive AS r ON a.midx = r.dealidx)";
                    sh차량번호 += " WHERE  ";
                    sh차량번호 += " 1 = 1  ";
                    sh차량번호 += " AND b.taxno IS NULL ";
                    if (!string.IsNullOrEmpty(m_sOcode_Up))
                    {
                        sh차량번호 += string.Format(" AND r.ocode = {0}", m_sOcode_Up);
                    }
                    sh차량번호 += string.Format(" and r.ccode = {0}", int.Parse(_rowv["code"].ToString()));
                    sh차량번호 += " AND r.card_code IS NOT NULL ";
                    sh차량번호 += " ) AS rr ON a.midx = rr.dealidx ";
                }
                #endregion

                #region CashViewInit
                // Cash view follows the same pattern with rr2, built from receive rows whose
                // approvaltype is not 0 or 4.
                if (m_iCash_View > 0)
                {
                    switch (m_iCash_View)
                    {
                        case 1:
                            //미입력만  
                            sValue = sValue + " and rr2.dealidx is null";
                            break;
                        case 2:
                            // 입력만 
                            sValue = sValue + " and rr2.dealidx is not null";
                            break;
                    }
                    sh입금현황 = " LEFT join ( ";
                    sh입금현황 += " SELECT DISTINCT r.dealidx ";
                    sh입금현황 += " FROM ((((sale_m AS a ";
                    sh입금현황 += " INNER JOIN sale_d AS b ON a.midx = b.midx)";
                    sh입금현황 += " INNER JOIN customers AS c ON a.ccode = c.code)";
                    sh입금현황 += " INNER JOIN employees AS e ON c.charge_code = e.code)";
                    sh입금현황 += " INNER JOIN receive AS r ON a.midx = r.dealidx)";
                    sh입금현황 += " WHERE  ";
                    sh입금현황 += " 1 = 1  ";
                    sh입금현황 += " AND b.taxno IS NULL ";
                    if (!string.IsNullOrEmpty(m_sOcode_Up))
                    {
                        sh입금현황 += string.Format(" AND r.ocode = {0}", m_sOcode_Up);
                    }
                    sh입금현황 += string.Format(" and r.ccode = {0}", int.Parse(_rowv["code"].ToString()));
                    sh입금현황 += " AND r.approvaltype NOT IN (0, 4) ";
                    sh입금현황 += " ) AS rr2 ON a.midx = rr2.dealidx ";
                }
                #endregion

                #region  ShopViewInit
                // Filters on sale_d.shop_type: 1 keeps 0, and 2 keeps anything else. The fragment
                // is appended only outside re-issue mode.
                if (m_iShop_View > 0)
                {
                    switch (m_iShop_View)
                    {
                        case 1:
                            //art전체만  
                            s_ShopYN += " AND b.shop_type = 0";
                            break;
                        case 2:
                            // shop만 
                            s_ShopYN += " AND b.shop_type <> 0";
                            break;
                    }
                }
                #endregion
            }

            // Combined mode marks every unissued line of this customer that passes the filters in
            // sValue, narrowed by tax type, project group and exclusions.
            if (m_rdoGrid_Sum)
            {
                //거래명세서번호 그룹(합산발행)
                sBackup = "";
                sBackup = " update sale_m as a ";
                sBackup = sBackup + " inner join sale_d as b on a.midx = b.midx  ";
                sBackup = sBackup + sh차량번호;   //차량번호 관련
                sBackup = sBackup + sh입금현황;   //입금현황 관련
                sBackup = sBackup + " SET ";                                 //세산서발행처리
                sBackup = sBackup + " b.taxno = " + _iNewCode.ToString();

                // Assigning the column to itself keeps its value. In MySQL an explicit assignment
                // also stops an ON UPDATE timestamp column from refreshing.
                sBackup = sBackup + " , b.data_updated = b.data_updated";

                sBackup = sBackup + sValue;

                sValue = sBackup;
                sValue = sValue + " and a.ccode = " + int.Parse(_rowv["code"].ToString()).ToString();

                // This applies to tax_yn "0" or "2". If it differs from tax_yn_real and the row's
                // vat is 0, only zero-vat lines are taken. If the two match, lines of that
                // tax_type are taken. A difference with non-zero vat adds no tax filter.
                if (_rowv["tax_yn"].ToString() == "0")
                {
                    if (_rowv["tax_yn"].ToString() != _rowv["tax_yn_real"].ToString())
                    {
                        // 면세
                        if (double.Parse(_rowv["vat"].ToString()) == 0)
                        {
                            sValue = sValue + " and b.vat = 0";
                        }
                    }
                    else
                    {
                        sValue = sValue + " and b.tax_type = " + int.Parse(_rowv["tax_yn"].ToString()).ToString();
                    }
                }
                else if (_rowv["tax_yn"].ToString() == "2")
                {
                    // 영세
                    if (_rowv["tax_yn"].ToString() != _rowv["tax_yn_real"].ToString())
                    {
                        if (double.Parse(_rowv["vat"].ToString()) == 0)
                        {
                            sValue = sValue + " and b.vat = 0";
                        }
                    }
                    else
                    {
                        sValue = sValue + " and b.tax_type = " + int.Parse(_rowv["tax_yn"].ToString());
                    }
                }
                else
                {
                    sValue = sValue + " and b.tax_type = " + int.Parse(_rowv["tax_yn"].ToString()).ToString();
                }

                if (m_bProjectView)
                {
                    sValue = sValue + " and b.gcode = " + int.Parse(_rowv["gcode"].ToString());
                }

                if (m_SaleMastUpdateNo == -1)
                {
                    if (m_0Skip == 0)
                    {
                        sValue += string.Format(" and b.tot_amt <> 0");
                    }
                    sValue += s_ShopYN; // Shop, Art
                }

                // except_midx is optional. When present it must be a comma list of ints, or the
                // whole mark fails.
                if (_rowv.Table.Columns.Contains("except_midx") && !string.IsNullOrEmpty(_rowv["except_midx"].ToString()))
                {
                    string sExceptMidx;
                    if (!TryGetIdList(_rowv["except_midx"].ToString(), out sExceptMidx))
                    {
                        return false;
                    }
                    sValue = sValue + " AND a.midx NOT IN (" + sExceptMidx + ")";
                }
            }

            // Item mode targets exactly one line by midx and seq.
            if (m_rdoGrid_Detail)
            {
                //거래명세서 (품목단위)
                sBackup = "";
                sBackup = " update sale_m as a ";
                sBackup = sBackup + " inner join sale_d as b on a.midx = b.midx set ";     //세산서발행처리
                sBackup = sBackup + " b.taxno = " + _iNewCode.ToString();

                sBackup = sBackup + " , b.data_updated = b.data_updated";

                sBackup = sBackup + " where";
                sBackup = sBackup + "     b.midx = " + int.Parse(_rowv["midx"].ToString()).ToString();
                sBackup = sBackup + " and b.seq = " + int.Parse(_rowv["seq"].ToString()).ToString();

                sValue = sBackup;
                if (m_bProjectView)
                {
                    sValue = sValue + " and b.gcode = " + int.Parse(_rowv["gcode"].ToString());
                }
                if (m_SaleMastUpdateNo == -1)
                {
                    if (m_0Skip == 0)
                    {
                        sValue += string.Format(" and b.tot_amt <> 0");
                    }
                    sValue += s_ShopYN; // Shop, Art
                }
            }

            // Product mode also matches pname_real, pnorm and pcode; AddSlashes escapes the text
            // for MySQL.
            if (m_rdoGrid_Product)
            {
                //거래명세서 (품목/규격/단위별)
                sBackup = "";
                sBackup = " update sale_m as a ";
                sBackup = sBackup + " inner join sale_d as b on a.midx = b.midx ";
                sBackup = sBackup + sh차량번호;   //차량번호 관련
                sBackup = sBackup + sh입금현황;   //입금현황 관련
                sBackup = sBackup + " SET ";                                 //세산서발행처리
                sBackup = sBackup + " b.taxno = " + _iNewCode.ToString();
                
                sBackup = sBackup + " , b.data_updated = b.data_updated";
                
                sBackup = sBackup + sValue;
                
                sValue = sBackup;
                sValue = sValue + " and a.ccode = " + int.Parse(_rowv["code"].ToString()).ToString();
                
                // Any tax_yn other than "1" uses the mismatch and zero-vat rule described above.
                if (_rowv["tax_yn"].ToString() != "1")
                {
                    if (_rowv["tax_yn"].ToString() != _rowv["tax_yn_real"].ToString())
                    {
                        // 면세
                        if (double.Parse(_rowv["vat"].ToString()) == 0)
                        {
                            sValue = sValue + " and b.vat = 0";
                        }
                    }
                    else
                    {
                        sValue = sValue + " and b.tax_type = " + int.Parse(_rowv["tax_yn"].ToString()).ToString();
                    }
                }
                else
                {
                    sValue = sValue + " and b.tax_type = " + int.Parse(_rowv["tax_yn"].ToString()).ToString();
                }

                sValue = sValue + " and b.pname = '" + GVar.Db.AddSlashes(_rowv["pname_real"].ToString()) + "'";
                sValue = sValue + " and b.pnorm = '" + GVar.Db.AddSlashes(_rowv["pnorm"].ToString()) + "'";
                sValue = sValue + " and b.pcode = " + int.Parse(_rowv["pcode"].ToString()).ToString();
                if (m_bProjectView)
                {
                    sValue = sValue + " and b.gcode = " + int.Parse(_rowv["gcode"].ToString());
                }
                if (m_SaleMastUpdateNo == -1)
                {
                    if (m_0Skip == 0)
                    {
                        sValue += string.Format(" and b.tot_amt <> 0");
                    }
                    sValue += s_ShopYN; // Shop, Art
                }
            }

            // Per-slip mode also targets one line by midx and seq.
            if (m_rdoGrid_Dealnum)
            {
                //거래명세서번호별
                sBackup = "";
                sBackup = " update sale_m as a ";
                sBackup = sBackup + " inner join sale_d as b on a.midx = b.midx set ";     //세산서발행처리
                sBackup = sBackup + " b.taxno = " + _iNewCode.ToString();
                
                sBackup = sBackup + " , b.data_updated = b.data_updated";
                
                sBackup = sBackup + " where";
                sBackup = sBackup + "     b.midx = " + int.Parse(_rowv["midx"].ToString()).ToString();
                sBackup = sBackup + " and b.seq = " + int.Parse(_rowv["seq"].ToString()).ToString();
                
                sValue = sBackup;
                if (m_bProjectView)
                {
                    sValue = sValue + " and b.gcode = " + int.Parse(_rowv["gcode"].ToString());
                }
                if (m_SaleMastUpdateNo == -1)
                {
                    if (m_0Skip == 0)
                    {
                        sValue += string.Format(" and b.tot_amt <> 0");
                    }
                    sValue += s_ShopYN; // Shop, Art
                }
            }

            // Per-slip combined mode marks every line of one sale_m. gcode is read with
            // GMod.ConvertToInt here rather than int.Parse.
            if (m_rdoGrid_DealnumSum)
            {
                //거래명세서번호별(합산발행)
                sBackup = "";
                sBackup = " update sale_m as a ";
                sBackup = sBackup + " inner join sale_d as b on a.midx = b.midx ";
                sBackup = sBackup + sh차량번호;   //차량번호 관련
                sBackup = sBackup + sh입금현황;   //입금현황 관련
                sBackup = sBackup + " SET ";                                 //세산서발행처리
                sBackup = sBackup + " b.taxno = " + _iNewCode.ToString();
                
                sBackup = sBackup + " , b.data_updated = b.data_updated";
                
                sBackup = sBackup + " where";
                sBackup = sBackup + "     b.midx = " + int.Parse(_rowv["midx"].ToString()).ToString();

                sValue = sBackup;
                if (m_bProjectView)
                {
                    sValue = sValue + " and b.gcode = " + GMod.ConvertToInt(_rowv["gcode"]).ToString();
                }
                if (m_SaleMastUpdateNo == -1)
                {
                    if (m_0Skip == 0)
                    {
                        sValue += string.Format(" and b.tot_amt <> 0");
                    }
                    sValue += s_ShopYN; // Shop, Art
                }
            }

            // A count of 0 means nothing matched, for example when the lines already carry a
            // taxno.
            if (m_db.ExecuteNonQuerySilent(sValue) <= 0)
            {
                return false;
            }
            _bSuccYn = true;

            return _bSuccYn;
        }

        /// <summary>
        /// Normalises a comma list of ids; for example, " 12, 7,,3" gives "12,7,3". A part that is
        /// not an int, or a list with no parts, returns false with idList empty.
        /// </summary>
        private static bool TryGetIdList(string value, out string idList)
        {
            idList = string.Empty;
            List<string> ids = new List<string>();
            foreach (string part in value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int id;
                if (!int.TryParse(part.Trim(), out id))
                {
                    return false;
                }
                ids.Add(id.ToString());
            }
            if (ids.Count == 0)
            {
                return false;
            }
            idList = string.Join(",", ids.ToArray());
            return true;
        }

        /// <summary>
        /// Marks the exact sale_d lines listed in issue_target_keys as "midx:seq" pairs. Pairs are
        /// grouped by midx into sorted, de-duplicated sets, and the resulting OR-ed clauses are
        /// packed so each UPDATE covers at most 100 seqs and stays under about 8000 characters. All
        /// UPDATEs run in one transaction, which commits only if the rows changed equal the number
        /// of distinct pairs. A missing column, an empty list, a malformed pair or any exception
        /// returns false.
        /// </summary>
        private bool UpdateIssueTargets(DataRow row, int newCode) {
            if (!row.Table.Columns.Contains("issue_target_keys")) {
                return false;
            }

            var keys = row["issue_target_keys"].ToString().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            if (keys.Length == 0) {
                return false;
            }

            SortedDictionary<int, SortedSet<int>> details = new SortedDictionary<int, SortedSet<int>>();

            foreach (var key in keys) {
                var pair = key.Split(':');
                int midx, seq;

                // "12:3" is accepted; "12", "12:3:4" or a non-numeric part fails the whole call.
                if (pair.Length != 2 || !int.TryParse(pair[0], out midx) || !int.TryParse(pair[1], out seq)) {
                    return false;
                }

                if (!details.ContainsKey(midx)) {
                    details.Add(midx, new SortedSet<int>());
                }

                details[midx].Add(seq);
            }

            var orderList = new List<string>();
            var sb = new System.Text.StringBuilder();
            int accNo1 = 0;

            foreach (var detail in details) {
                var seqList = detail.Value.ToArray();

                // The seqs of one midx are cut into chunks of at most 100; for example, midx 5
                // with 150 seqs gives a clause of 100 and a clause of 50.
                for (int seqIndex = 0; seqIndex < seqList.Length; seqIndex += 100) {
                    int numChunk = Math.Min(100, seqList.Length - seqIndex);
                    string order = "(midx = " + detail.Key + " AND seq IN (" +
                        string.Join(",", seqList.Skip(seqIndex).Take(numChunk).ToArray()) + "))";

                    if (sb.Length > 0) {
                        // A new batch starts when adding the chunk would pass 100 seqs or the
                        // length limit. In the example the 50-seq chunk cannot join the 100, so
                        // two UPDATEs result. By contrast, midx 3 {1,2} and midx 4 {7} share one:
                        // (midx = 3 AND seq IN (1,2)) OR (midx = 4 AND seq IN (7)).
                        if (accNo1 + numChunk > 100 || sb.Length + order.Length + 4 > 8000) {
                            orderList.Add(sb.ToString());
                            sb.Clear();
                            accNo1 = 0;
                        }
                    }

                    if (sb.Length > 0) {
                        sb.Append(" OR ");
                    }

                    sb.Append(order);
                    accNo1 += numChunk;
                }
            }

            if (sb.Length > 0) {
                orderList.Add(sb.ToString());
            }

            using (var tr = m_db.BeginTransaction()) {
                try {
                    int prevCounts = 0;

                    foreach (var order in orderList) {
                        string sqlUpdate = "UPDATE sale_d SET taxno = " + newCode + ", data_updated = data_updated";
                        // taxno IS NULL stops lines already issued from being taken over. Such a
                        // line lowers the count and causes the rollback below.
                        sqlUpdate += " WHERE taxno IS NULL AND (" + order + ")";

                        prevCounts += m_db.ExecuteNonQuery(sqlUpdate, tr);
                    }

                    // The sets merged any duplicates, so the expected count is the number of
                    // distinct pairs.
                    if (prevCounts != details.Sum(x => x.Value.Count)) {
                        tr.Rollback();

                        return false;
                    }

                    tr.Commit();

                    return true;
                } catch {
                    tr.Rollback();
                    return false;
                }
            }
        }

        /// <summary>
        /// Same open, run and close pattern as PrnTax_Mast, here for cancelling.
        /// </summary>
        public bool UnPrnTax_Mast()
        {
            if (!DB_Open())
            {
                return false;
            }

            bool bReturn = UnPrnTax_Det();

            DB_Close();

            return bReturn;
        }

        /// <summary>
        /// Cancels the invoice whose midx is in m_sKey. The affected sale masters and the stored
        /// ledger code are read first, because both lookups depend on rows that are cleared or
        /// deleted afterwards. The detail and master deletes must each remove at least one row,
        /// while clearing taxno on sale_d may affect none.
        /// </summary>
        public bool UnPrnTax_Det()
        {
            bool _bSuccYn = false;
            string ssDataC = string.Empty;
            string s_Act_Code = string.Empty;
            System.Data.DataTable _dtChk = null;

            int iKey;
            // A non-numeric key returns false; parsing also normalises text such as "007" to "7".
            if (!int.TryParse(m_sKey, out iKey))
            {
                return false;
            }
            string sKey = iKey.ToString();

            ssDataC = "";
            ssDataC += "SELECT a.midx FROM sale_m AS a INNER JOIN sale_d AS b ON a.midx = b.midx";
            ssDataC += " WHERE";
            ssDataC = ssDataC + " b.taxno = " + sKey;
            ssDataC += " GROUP BY a.midx";
            _dtChk = m_db.GetDataTable(ssDataC, true, true);

            ssDataC = "select accountbook_code from sale_tax_m where midx = " + sKey;
            s_Act_Code = m_db.ExecuteScalar(ssDataC);

            ssDataC = string.Empty;
            ssDataC = "delete from sale_tax_d ";
            ssDataC = ssDataC + " where midx = " + sKey;
            if (m_db.ExecuteNonQuerySilent(ssDataC) <= 0) {
                return false;
            }
            _bSuccYn = true;

            ssDataC = string.Empty;
            ssDataC = "delete from sale_tax_m ";
            ssDataC = ssDataC + " where midx = " + sKey;
            if (m_db.ExecuteNonQuerySilent(ssDataC) <= 0) {
                return false;
            }
            _bSuccYn = true;

            if (_dtChk != null && _dtChk.Rows.Count > 0)
            {
                ssDataC = string.Empty;
                ssDataC = "update sale_d set taxno = null ";
                ssDataC = ssDataC + ", data_updated = data_updated";
                ssDataC = ssDataC + " where taxno = " + sKey;
                // Only a negative result counts as failure here.
                if (m_db.ExecuteNonQuerySilent(ssDataC) < 0) {
                    return false;
                }
                _bSuccYn = true;
            }
            else
            {
                _bSuccYn = true;
            }

            // Only an invoice with a stored ledger code removes a voucher and reverts acnt_stat;
            // int.Parse requires that code to be numeric.
            if (s_Act_Code != string.Empty)
            {
                this.DeleteAccountbook(int.Parse(s_Act_Code));
                this.UpdateAcntStat_BaseNoTax(_dtChk);
            }

            return _bSuccYn;
        }

        /// <summary>
        /// Deletes the voucher through AccountBookCreate.DeleteMaster and passes its result back.
        /// </summary>
        private bool DeleteAccountbook(int _iMstIdx)
        {
            J3Main.DbObject.AccountBookCreate _obj = new J3Main.DbObject.AccountBookCreate(m_db);

            if (_obj.DeleteMaster(_iMstIdx))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// For each sale master that had lines on the cancelled invoice, counts the lines that
        /// still carry any taxno. When none remain, acnt_stat goes from 1 back to 0, and masters at
        /// any other acnt_stat are left as they are.
        /// </summary>
        private void UpdateAcntStat_BaseNoTax(System.Data.DataTable _dtTable)
        {
            string _sData = string.Empty;

            if (_dtTable == null)
            {
                return;
            }
            if (_dtTable.Rows.Count == 0)
            {
                return;
            }

            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                _sData = string.Empty;
                _sData = "SELECT COUNT(*) AS cnt";
                _sData += " FROM sale_d AS a";
                _sData += " WHERE";
                _sData = _sData + " a.midx = " + _dtTable.Rows[i]["midx"]?.ToString();
                _sData += " AND a.taxno IS NOT NULL";
                double _cnt = Convert.ToDouble(m_db.ExecuteScalar(_sData).ToString());
                if (_cnt == 0)
                {
                    _sData = string.Empty;
                    _sData = "UPDATE sale_m SET";
                    _sData += " acnt_stat = 0";
                    _sData += " WHERE";
                    _sData = _sData + " midx = " + _dtTable.Rows[i]["midx"]?.ToString();
                    _sData += " and acnt_stat = 1";
                    m_db.ExecuteNonQuerySilent(_sData);
                }
            }
        }

        /// <summary>
        /// Opens a connection, books the invoice whose midx is in m_sKey, then closes the
        /// connection.
        /// </summary>
        public bool InsertAccount_Mast()
        {
            if (!DB_Open())
            {
                return false;
            }

            bool bReturn = InsertAccount_Det(m_sKey);
            DB_Close();

            return bReturn;
        }

        /// <summary>
        /// 세금계산서 매출 테이블 insert
        /// </summary>
        public bool InsertAccount_Det(string _m_sKey)
        {
            // Sums the invoice's sup_amt and vat and subtracts what linked sale masters at
            // acnt_stat 2 already hold. The remainder is posted as a debit of the total to the
            // customer's acnt_code_sale account, with credits to 40100 for supply and 25500 for
            // vat. Example: an invoice of 1000 + 100 with linked 400 + 40 gives a debit of 660 and
            // credits of 600 and 60. The voucher id is then saved on sale_tax_m.
            string _sData = string.Empty;

            bool _bLinkData = false;
            string _sRemarks = string.Empty;
            DateTime _dWritedate;
            System.Data.DataTable _dtData;
            int _iMidx;

            J3Main.DbObject.AccountBookCreate _dbInsert = new J3Main.DbObject.AccountBookCreate(m_db);
            System.Data.DataTable _dtSaleLink;
            System.Data.DataTable _dtSaleCustInfo;
            double _dSaleLink_sumamt = 0;
            double _dSaleLink_sumvat = 0;
            double _dSaleCust_sumamt = 0;
            double _dSaleCust_sumvat = 0;
            string acntGubun = string.Empty;
            int subCnt;

            int iKey;
            // A non-numeric key returns false before any query runs.
            if (!int.TryParse(_m_sKey, out iKey))
            {
                return false;
            }
            _m_sKey = iKey.ToString();

            // 전자세금계산서에 있는 midx는 매출연동으로 발급된건지 체크
            _bLinkData = GetSaleAccountbookYn(_m_sKey);

            //전표일자 데이터 가져오기
            _sData = "SELECT a.writedate FROM sale_tax_m AS a WHERE a.midx = " + _m_sKey;
            _dtData = m_db.GetDataTable(_sData, true, true);
            // No invoice with that midx means no voucher is created.
            if (_dtData == null)
            {
                return false;
            }
            if (_dtData.Rows.Count == 0)
            {
                return false;
            }
            // The direct cast expects the column to come back as DateTime.
            _dWritedate = (DateTime)_dtData.Rows[0]["writedate"];

            // Default description, used when no line names are found.
            acntGubun = CallaVel.Properties.Resources.Str05660 + _m_sKey.ToString() + "]";

            // A linked invoice takes its description from sale lines not yet booked (acnt_stat <>
            // 2); any other invoice takes it from its own lines.
            if (_bLinkData)
            {
                _sData = "SELECT d.pname";
                _sData += " FROM sale_m AS m";
                _sData += " INNER JOIN sale_d AS d ON m.midx = d.midx";
                _sData = _sData + " WHERE d.taxno = " + _m_sKey;
                _sData += " AND m.acnt_stat <> 2";
                _sData += " ORDER BY d.seq";
                System.Data.DataTable _dtSaledtl = m_db.GetDataTable(_sData, true, true);
                if (_dtSaledtl != null)
                {
                    subCnt = _dtSaledtl.Rows.Count;
                    if (subCnt > 0)
                    {
                        // The description is the first name plus the count of remaining lines;
                        // three lines give the first name with 2.
                        acntGubun = _dtSaledtl.Rows[0]["pname"].ToString();
                        if (subCnt > 1)
                        {
                            subCnt--;
                            acntGubun = acntGubun + " 외 " + subCnt.ToString() + "건";
                        }
                    }
                }

                //매출연동 데이터에서 가져오기
                _sData = "SELECT a.midx, a.ccode, b.code, a.sumamt, a.sumvat";
                // Totals already booked through linked sales; the join needs the customer in
                // account_cust. With no row, both stay 0 and the full invoice amount is posted.
                _sData += " FROM";
                _sData += " (SELECT d.taxno AS midx, m.ccode, SUM(d.sup_amt) AS sumamt, SUM(d.vat) AS sumvat";
                _sData += " FROM sale_m AS m";
                _sData += " INNER JOIN sale_d AS d ON m.midx = d.midx";
                _sData = _sData + " WHERE d.taxno = " + _m_sKey;
                _sData += " AND m.acnt_stat = 2";
                _sData += " GROUP BY d.taxno, m.ccode) as a";
                _sData += " INNER JOIN account_cust AS b ON a.ccode = b.ccode";
                _dtSaleLink = m_db.GetDataTable(_sData, true, true);
                if (_dtSaleLink != null)
                {
                    if (_dtSaleLink.Rows.Count > 0)
                    {
                        // Only the first row is used, and the cast expects double columns.
                        _dSaleLink_sumamt = (double)_dtSaleLink.Rows[0]["sumamt"];
                        _dSaleLink_sumvat = (double)_dtSaleLink.Rows[0]["sumvat"];
                    }
                }
            } else {
                _sData = "SELECT d.pname";
                _sData += " FROM sale_tax_m AS m";
                _sData += " INNER JOIN sale_tax_d AS d ON m.midx = d.midx";
                _sData += " WHERE";
                _sData = _sData + " m.midx = " + _m_sKey;
                _sData += " ORDER BY d.seq";
                System.Data.DataTable _dtSaledtl = m_db.GetDataTable(_sData, true, true);
                if (_dtSaledtl != null)
                {
                    subCnt = _dtSaledtl.Rows.Count;
                    if (subCnt > 0)
                    {
                        acntGubun = _dtSaledtl.Rows[0]["pname"].ToString();
                        if (subCnt > 1)
                        {
                            subCnt--;
                            acntGubun = acntGubun + " 외 " + subCnt.ToString() + "건";
                        }
                    }
                }
            }

            //세금계산서 데이터에서 가져오기
            _sData = "SELECT a.midx, a.ccode, b.code, a.sumamt, a.sumvat, c.acnt_code_sale";
            _sData += " FROM";
            _sData += " (((SELECT m.midx, m.ccode, SUM(sup_amt) AS sumamt, SUM(vat) AS sumvat";
            _sData += " FROM sale_tax_m AS m";
            _sData += " INNER JOIN sale_tax_d AS d ON m.midx = d.midx";
            _sData = _sData + " WHERE m.midx = " + _m_sKey;
            _sData += " GROUP BY m.midx, m.ccode) AS a";
            _sData += " INNER JOIN account_cust AS b ON a.ccode = b.ccode)";
            _sData += " INNER JOIN customers AS c ON a.ccode = c.code)";
            _dtSaleCustInfo = m_db.GetDataTable(_sData, true, true);
            // The customer must exist in both account_cust and customers; otherwise no voucher is
            // made.
            if (_dtSaleCustInfo == null)
            {
                return false;
            }
            if (_dtSaleCustInfo.Rows.Count == 0)
            {
                return false;
            }
            _dSaleCust_sumamt = (double)_dtSaleCustInfo.Rows[0]["sumamt"];
            _dSaleCust_sumvat = (double)_dtSaleCustInfo.Rows[0]["sumvat"];

            // What remains to post after the linked amounts are taken off.
            _dSaleCust_sumamt = _dSaleCust_sumamt - _dSaleLink_sumamt;
            _dSaleCust_sumvat = _dSaleCust_sumvat - _dSaleLink_sumvat;

            if (_bLinkData)     //이미 매출에 의한 발급이 있다면
            {
                if (_dSaleCust_sumamt + _dSaleCust_sumvat == 0)     //공급가와 부가세의 합이 0이면 나감
                {
                    return false;
                }
            }
            _sRemarks = "10800";
            // The debit account is the customer's acnt_code_sale value.
            _sRemarks = _dtSaleCustInfo.Rows[0]["acnt_code_sale"].ToString();

            //회계데이터 insert
            _iMidx = _dbInsert.CreateMaster(_dWritedate, GVar.LoginUser.OfficeCode, DataInputPath.ACNT_AUTO_TAX_SALE, -1, "");
            
            // CreateMaster returns the new voucher id, which the detail lines join and sale_tax_m
            // stores below.
            _dbInsert.AddDetail(AccountBookType.Debit, _sRemarks
                                                    , _dSaleCust_sumamt + _dSaleCust_sumvat
                                                    , 0
                                                    , acntGubun
                                                    , _dtSaleCustInfo.Rows[0]["code"].ToString()
                                                    , -1
                                                    , m_iTaxclassification);
            
            _dbInsert.AddDetail(AccountBookType.Credit, "40100"
                                                     , _dSaleCust_sumamt
                                                     , 0
                                                     , acntGubun
                                                     , _dtSaleCustInfo.Rows[0]["code"].ToString()
                                                     , -1
                                                     , m_iTaxclassification);

            // A remaining vat of zero posts no vat credit line, and the voucher still balances
            // with debit equal to supply.
            if (_dSaleCust_sumvat != 0)
            {
                _dbInsert.AddDetail(AccountBookType.Credit, "25500"
                                                         , _dSaleCust_sumvat
                                                         , 0
                                                         , acntGubun
                                                         , _dtSaleCustInfo.Rows[0]["code"].ToString()
                                                         , -1
                                                         , m_iTaxclassification);
            }
            
            // 세금계산서 매출 업데이트
            _sData = "update sale_tax_m set";
            // Storing the voucher id lets UnPrnTax_Det find and delete the voucher later.
            _sData = _sData + " accountbook_code = " + _iMidx.ToString();
            _sData += " where";
            _sData = _sData + " midx = " + _m_sKey;
            m_db.ExecuteNonQuerySilent(_sData);

            // 매출 미완료 변경
            UpdateAcntStat_BaseTax(_m_sKey);

            return true;
        }

        /// <summary>
        /// 매출연동 발행처리건 확인
        /// </summary>
        private bool GetSaleAccountbookYn(string _m_sKey)
        {
            // True when at least one sale_d line with this taxno belongs to a sale master at
            // acnt_stat 2. A failed query counts as false.
            bool bSReturn = false;
            string _sData = string.Empty;
            System.Data.DataTable _dtValue = null;

            _sData = "";
            _sData += "SELECT COUNT(*) AS cnt";
            _sData += " FROM sale_m AS m";
            _sData += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            _sData += " WHERE";
            _sData = _sData + " d.taxno = " + _m_sKey;
            _sData += " AND m.acnt_stat = 2";
            _dtValue = m_db.GetDataTable(_sData, true, true);
            if (_dtValue == null)
            {
                return false;
            }
            if (_dtValue.Rows.Count == 1)
            {
                if (int.Parse(_dtValue.Rows[0]["cnt"].ToString()) > 0)
                {
                    bSReturn = true;
                }
                else
                {
                    bSReturn = false;
                }
            }
            else
            {
                bSReturn = false;
            }
            return bSReturn;
        }

        /// <summary>
        /// 세금계산서생성시 매출테이블 회계전표 미생성으로 되돌림(처리)
        /// </summary>
        private void UpdateAcntStat_BaseTax(string _m_sKey)
        {
            // Moves every distinct sale master with lines on this invoice from acnt_stat 0 to 1;
            // masters at 1 or 2 are not touched.
            string _sData = string.Empty;
            System.Data.DataTable _dtSale = null;

            _sData = "";
            _sData += "SELECT m.midx";
            _sData += " FROM sale_m AS m";
            _sData += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            _sData += " WHERE";
            _sData = _sData + " d.taxno = " + _m_sKey;
            _sData += " AND m.acnt_stat = 0";
            _sData += " GROUP BY m.midx";
            _dtSale = m_db.GetDataTable(_sData, true, true);
            if (_dtSale == null)
            {
                return;
            }
            if (_dtSale.Rows.Count > 0)
            {
                for (int i = 0; i < _dtSale.Rows.Count; i++)
                {
                    DataRow _dr = _dtSale.Rows[i];
                    _sData = "";
                    _sData += "UPDATE sale_m SET";
                    _sData += " acnt_stat = 1";
                    _sData += " WHERE";
                    _sData = _sData + " midx = " + _dr["midx"]?.ToString();
                    m_db.ExecuteNonQuerySilent(_sData);
                }
            }
        }

        /// <summary>
        /// Creates a fresh MySQL client for this instance and connects to the licensed host and
        /// database as user RegisterID + "_tmp", with the stored password AES-decrypted using
        /// GVar.CRYPT_KEY. The connection string allows user variables and uses utf8. It also sets
        /// a command timeout of 0, which the MySQL connector treats as no limit.
        /// </summary>
        private bool DB_Open()
        {
            string sDbp = CallaVel.Properties.Settings.Default.DB_PASSWD;

            m_db = new MjLib.DB.DbMySQL();
            if (sDbp == string.Empty) {
                sDbp = "ENCRYPTED_DB_PASSWORD_PLACEHOLDER";
            }
            sDbp = MjLib.Crypto.DecryptAES128(sDbp, GVar.CRYPT_KEY);

            if (!m_db.OpenDB(GVar.License.RegisterDbIp, GVar.License.RegisterDbName, GVar.License.RegisterID + "_tmp", sDbp, ";allow user variables=true;CharSet=utf8;default command timeout=0;"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Errors from closing are swallowed so they cannot replace the job result.
        /// </summary>
        private void DB_Close()
        {
            try
            {
                m_db.CloseDB(true);
            }
            catch (Exception)
            {
            }
        }
    }
}
