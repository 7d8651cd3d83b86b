// ETaxV3ManageUC: the parts of the e-tax issue list (국세청 전송 전자세금계산서 관리) that its first-commit
// fragments call and no file had: constructor, fields, load/close, the list read from the e-tax server
// (the tn_eaaa/tn_eaab tables ModETax_OpenNet reads), the amended-invoice tables (as SaleTaxManageUC /
// ReceiveTaxManageUC build them) and the program's own copies (sale_tax_m/d) of invoices the server
// issued. The e-tax server is an outside service: where it cannot be reached the calls say so.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Windows;
using System.Windows.Input;
using MjLib;
using MjLib.DB;
using MjWpfForms.PhpBridge;
using J3Main.BaseClasses;

namespace J3Main
{
    public partial class ETaxV3ManageUC : MdiChildCommon
    {
        /// <summary>프로그램 코드: 이 프로그램이 발행한 계산서에 남기는 APP_CODE (tn_eaaa_mjdata)</summary>
        enum IMS { SP = 53 }

        /// <summary>
        /// Per-user settings for this form, keyed by the class name. Its ID also keys both grid
        /// layouts. Window_Loaded reads the auto-query and name-search options from it, and
        /// Window_Closing saves it through ClosingCommon.
        /// </summary>
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        /// <summary>
        /// Grid layout kept under the form config ID plus the suffix "_mail_cust_user_grid", so it
        /// is stored apart from the main list's layout.
        /// </summary>
        IConfigManager m_cfgGridMail;
        /// <summary>
        /// Table helper on GVar.Db. Right after each sale_tax_m insert its GetLastID gives the new
        /// midx. GetNextTaxSerial gets its next and highest numbers from it.
        /// </summary>
        DbObject.SaleTaxTable m_dbObject;

        DataTable m_dtTable;                // 조회 목록 (인쇄시에는 인쇄 자료)
        /// <summary>
        /// Zero means no login has run yet. Window_Loaded logs in only while it is zero, and
        /// RefreshSheet filters the server list by it.
        /// </summary>
        long m_nBIZNO_ID = 0;               // 전자세금계산서 서버의 공급자 번호 (로그인 후)
        bool m_bIsManualQuery = false;      // 로그인 시 자동조회 안함
        bool m_bChangeDeleteSaleTax = false;// 수정계산서 발행시 기존 계산서 미발행 처리
        bool m_bRemoveQuesion = true;       // 내부 계산서 삭제 전에 묻는다
        /// <summary>
        /// EtaxRemoveDBUpdate resets both flags after every call. A caller that sets
        /// m_bRemoveQuesion to false and m_bRemove to true beforehand skips the question for that
        /// one call only.
        /// </summary>
        bool m_bRemove = false;             // 내부 계산서 삭제 승인
        bool b_BottomMjView = false;        // 하단 광고문구 표시안함

        // 수정세금계산서: 사유, 당초 승인번호, 당초 작성일자(yyyyMMdd), 프로그램의 당초 계산서 번호
        string m_sTaxCngReason = "";
        string m_sTaxCngAPPV = "";
        string m_sTaxCngDate = "";
        /// <summary>
        /// Stays empty unless CheckAutoMinusTax finds the original invoice together with its detail
        /// rows. An empty value copied into midx makes SaveAutoMinusTax fall back to
        /// SaveAutoNewTax.
        /// </summary>
        string m_midx_change = "";

        // 인쇄 설정 (SetPrnSetting)
        bool m_bchkSMS, m_bchkSeal, m_bchkFreeTaxForm, m_bchkSkipPreview, m_bchkPrnSerial, m_bchkPrnBookNo;
        bool m_bchkZeroTaxForm, m_bchkCPPrn, m_bchkDamDang, m_bchk_Phone, m_bchkTaxZero, m_bchkPrintBigo;
        bool m_bchkEtaxType, m_bDetDateExcept;
        int m_iSealKInd, m_iPaperStyle, m_iPrintDateType, m_iDealDateType;
        double m_dFontSize, m_dUpMargin, m_dLeftMargin;
        string m_sBankAccount = "";

        public ETaxV3ManageUC()
        {
            // bool.Parse throws a FormatException if the stored value is anything other than True
            // or False (case ignored). The default "False" keeps the ad line shown.
            b_BottomMjView = bool.Parse(GVar.ConfigDB.GetValue("엠제이광고표시안함", "False"));

            InitializeComponent();

            m_dbObject = new DbObject.SaleTaxTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // Both grid configs take their keys from m_cfgForm.GetID(), so the form config has to
            // be created first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_cfgGridMail = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_mail_cust_user_grid");
        }

        /// <summary>
        /// Runs in this order: the common load check, the config options, the combo boxes and grid
        /// columns, then the server login, the basic data and the optional first query.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load check fails, the window closes before any login is tried.
            if (LoadedCommon(m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            // This option comes from the per-user form config. The amended-invoice option on the
            // next line comes from the shared database config.
            m_bIsManualQuery = bool.Parse(m_cfgForm.GetValue("국세청_전자세금계산서_로그인_자동조회_사용안함", false.ToString()));
            m_bChangeDeleteSaleTax = bool.Parse(GVar.ConfigDB.GetValue("국세청_전자세금계산서_수정계산서발행시기존계산서미발행처리", false.ToString()));

            // Index 1 makes RefreshSheet read the past database name (EBILL_OLD_DB_NAME) instead
            // of the current one.
            cmbDBtype.ItemsSource = new List<string> { "현재DB", "과거DB" };
            cmbDBtype.SelectedIndex = 0;
            cmbCName.ItemsSource = new List<string> { "포함", "시작" };
            // Index 0 means the name may occur anywhere (leading and trailing %). Index 1 means it
            // must come first (trailing % only). int.Parse throws if the stored value is not a
            // number.
            cmbCName.SelectedIndex = int.Parse(m_cfgForm.GetValue("거래처명_검색조건", "0"));
            chkDBChk.IsChecked = bool.Parse(m_cfgForm.GetValue("chkDBChk", false.ToString()));
            dtpDate.ThisMonth();

            // The three amount columns get number formatting and a grid total, both with the
            // decimal places set in OptPriceDecNum.
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            dataGrid1.SetColumnTypeNumber("sup_amt_sm", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("tx_sm", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddTotalSummary("sup_amt_sm", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddTotalSummary("tx_sm", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddTotalSummary("tot_amt", GVar.ConfigDB.OptPriceDecNum);

            // SetResult may have logged in already (the caller hands over invoices right after opening).
            if (m_nBIZNO_ID == 0)
            {
                // If the login fails or is cancelled, the window closes, and the server is never
                // queried.
                if (!ModETax_OpenNet.OPNET_LogIn(this.Owner, false))
                {
                    this.Close();
                    return;
                }

                // Must run before RefreshSheet because the list query filters on m_nBIZNO_ID,
                // which this call sets.
                Refresh_BasicDate();

                if (!m_bIsManualQuery)
                    RefreshSheet();
            }
        }

        /// <summary>
        /// Saves the form settings and the grid layout, so the column order and widths come back on
        /// the next open.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnSendMail_Click(object sender, RoutedEventArgs e)
        {
            // Mail goes only to the rows picked in the grid. With none picked, only a message is
            // shown.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("먼저 자료를 선택하세요", Properties.Resources.Str01055);
                return;
            }

            SendMail(false, true);
        }

        /// <summary>
        /// 로그인한 사업자의 기본정보: 서버의 공급자 번호, 사업자번호, 남은 포인트
        /// </summary>
        private void Refresh_BasicDate()
        {
            // A null business number becomes "", so the lookup, the formatting and the display
            // below still run.
            string sSaUpNo = ModETax_OpenNet.OPNET_GetSaUpNum() ?? "";

            m_nBIZNO_ID = ModETax_OpenNet.Get_Bizno_Id(sSaUpNo);
            txtOCompSn.Text = ModETax_OpenNet.OPNET_FormatNumb(sSaUpNo);

            long lPoint;
            // If the point lookup fails, the field shows 0. The "#,##0" format prints 1234567 as
            // "1,234,567".
            if (!PhpBridgeDialog.GetCurTotalPoint(this.Owner, ModETax_OpenNet.OPNET_GetUserID(), out lPoint, false))
                lPoint = 0;
            txtPoint.Text = lPoint.ToString("#,##0");
        }

        /// <summary>
        /// 전자세금계산서 서버에서 발행내역을 읽는다. _sAppvNos('승인번호','승인번호'...)가 있으면 그 계산서만,
        /// 없으면 작성일자 기간과 거래처명/종사업장번호 조건으로.
        /// </summary>
        private void RefreshSheet(string _sAppvNos = "")
        {
            // The combo index picks the database. Index 1 reads the past-data database, and any
            // other index reads the current one.
            string sDbName = cmbDBtype.SelectedIndex == 1 ? ModETax_OpenNet.EBILL_OLD_DB_NAME : ModETax_OpenNet.EBILL_DB_NAME;

            Database db = new DbMySQL();
            // The database name, user and password are stored encrypted and decrypted with
            // GVar.CRYPT_KEY just for this connection. If the connection fails, the previous list
            // stays in the grid.
            if (db.OpenDB(ModETax_OpenNet.EBILL_DB_HOST, Crypto.DecryptAES128(sDbName, GVar.CRYPT_KEY), Crypto.DecryptAES128(ModETax_OpenNet.EBILL_DB_USER, GVar.CRYPT_KEY), Crypto.DecryptAES128(ModETax_OpenNet.EBILL_DB_PWD, GVar.CRYPT_KEY), ";allow user variables=true;") == false)
            {
                db.CloseDB(true);
                MessageBox.Show("전자세금계산서 서버접속중 오류가 발행하였습니다.\n\n잠시후 다시 시도하여 주십시오.", Properties.Resources.Str01055);
                return;
            }

            List<DbParameter> lstParam = new List<DbParameter>();
            // Every query is limited to invoices whose supplier id equals the logged-in business's
            // server id.
            lstParam.Add(db.CreateDbParameter("@bizid", m_nBIZNO_ID));

            // write_dt is stored as yyyyMMdd text. Here it is turned into a date for the grid,
            // while the WHERE clause still compares the raw text.
            string sql = "select a.etaxbil_appv_no, str_to_date(a.write_dt,'%Y%m%d') as write_dt, a.isu_dt as isu_date";
            sql += ", a.etaxbil_cl_cd, a.etaxbil_knd_cd, a.etaxbil_rvs_cs_cd, a.srvc_busn_mgmt_no, a.etaxbil_note, a.snd_status_cd";
            // The amounts and the party number and name are stored encoded. They are decoded in
            // the query and cast to signed integers or text, so the grid receives plain values.
            sql += ", convert(decode(a.sup_amt_sm,'12345678'), signed) as sup_amt_sm";
            sql += ", convert(decode(a.tx_sm,'12345678'), signed) as tx_sm";
            sql += ", convert(decode(a.tot_amt,'12345678'), signed) as tot_amt";
            sql += ", convert(decode(b.busnid,'12345678'), char) as busnid";
            sql += ", convert(decode(b.trade_nm,'12345678'), char) as trade_nm";
            sql += ", b.main_tx_offcr_email_addr";
            // Left join, so an invoice with no tn_eaaa_mjdata row gets empty app_code and app_name
            // instead of being dropped. app_name is the code and version joined by a space.
            sql += ", ifnull(c.app_code,'') as app_code, ifnull(concat(c.app_code,' ',c.app_ver),'') as app_name";
            sql += " from (tn_eaaa as a";
            // The inner join keeps only invoices that have a party row with busn_knd_cd '02'. That
            // row supplies the customer number, name and email.
            sql += " inner join tn_eaab as b on b.etaxbil_appv_no = a.etaxbil_appv_no and b.busn_knd_cd = '02')";
            sql += " left join tn_eaaa_mjdata as c on c.etaxbil_appv_no = a.etaxbil_appv_no";
            sql += " where a.supler_busnid_id = @bizid";

            // Given approval numbers replace the date, name and sub-office filters. Each
            // comma-separated item is stripped of spaces and single quotes and bound as @appv0,
            // @appv1 and so on. For example, "'A','B'" gives "in (@appv0,@appv1)".
            if (_sAppvNos != "")
            {
                List<string> lstName = new List<string>();
                foreach (string sNo in _sAppvNos.Split(','))
                {
                    string sName = "@appv" + lstName.Count;
                    lstName.Add(sName);
                    lstParam.Add(db.CreateDbParameter(sName, sNo.Trim().Trim('\'')));
                }
                sql += " and a.etaxbil_appv_no in (" + string.Join(",", lstName.ToArray()) + ")";
            }
            else
            {
                // yyyyMMdd text sorts the same way as dates, so the string BETWEEN works as an
                // inclusive date range covering both selected days.
                sql += " and a.write_dt between @from and @to";
                lstParam.Add(db.CreateDbParameter("@from", dtpDate.SelectedDate1.ToString("yyyyMMdd")));
                lstParam.Add(db.CreateDbParameter("@to", dtpDate.SelectedDate2.ToString("yyyyMMdd")));

                if (txtCName.Text.Trim() != "")
                {
                    sql += " and convert(decode(b.trade_nm,'12345678'), char) like @cname";
                    // With index 0 and the text "abc", the pattern is "%abc%". With index 1 it is
                    // "abc%".
                    lstParam.Add(db.CreateDbParameter("@cname", (cmbCName.SelectedIndex == 1 ? "" : "%") + txtCName.Text.Trim() + "%"));
                }

                // 발행당시 공급자 종사업장번호
                if (txtOSubCompSn.Text.Trim() != "")
                {
                    // Checks the supplier-side party row ('01') so the sub-office number filters
                    // on what was recorded when the invoice was issued.
                    sql += " and exists (select 1 from tn_eaab as s where s.etaxbil_appv_no = a.etaxbil_appv_no and s.busn_knd_cd = '01' and s.sub_bd_no = @subno)";
                    lstParam.Add(db.CreateDbParameter("@subno", txtOSubCompSn.Text.Trim()));
                }
            }
            sql += " order by a.write_dt, a.etaxbil_appv_no";

            // The connection is closed before the result is checked. A null result leaves the
            // current list and m_dtTable untouched.
            Cursor = Cursors.Wait;
            DataTable dt = db.GetDataTable(sql, lstParam.ToArray());
            db.CloseDB(true);
            Cursor = Cursors.Arrow;

            if (dt == null) return;

            // Display columns filled below. indbcheck and dbcheck start as "False" and 0, and only
            // ViewInDBCheack changes them.
            dt.Columns.Add("txknd", typeof(string));
            dt.Columns.Add("nts_tx", typeof(string));
            dt.Columns.Add("indbcheck", typeof(string));
            dt.Columns.Add("dbcheck", typeof(int));
            dt.Columns.Add("tax_midx", typeof(int));

            foreach (DataRow dr in dt.Rows)
            {
                // 종류: 구분코드 01/02 과세, 03/04 면세; 종류코드 02 수정
                bool bFree = dr["etaxbil_cl_cd"].ToString() == "03" || dr["etaxbil_cl_cd"].ToString() == "04";
                bool bChange = dr["etaxbil_knd_cd"].ToString() == "02";
                if (bChange)
                    dr["txknd"] = bFree ? "수정 면세" : "수정 세금계산서";
                else
                    dr["txknd"] = bFree ? Properties.Resources.Str00911 : "일반세금계산서";

                // 국세청 전송상태: 전송을 마친 건(S)만 전송성공
                dr["nts_tx"] = dr["snd_status_cd"].ToString() == "S" ? Properties.Resources.Str02544 : dr["snd_status_cd"].ToString();
                dr["indbcheck"] = "False";
                dr["dbcheck"] = 0;
            }
            // Accepting changes here keeps the filled-in display columns from counting as user
            // edits.
            dt.AcceptChanges();

            m_dtTable = dt;

            // The check against the program's own invoices runs only when the option is ticked and
            // rows came back. Its marks are accepted in the same way.
            if (chkDBChk.IsChecked == true && m_dtTable.Rows.Count > 0)
            {
                ViewInDBCheack();
                m_dtTable.AcceptChanges();
            }

            dataGrid1.ItemsSource = m_dtTable;
        }

        #region 수정세금계산서 자료

        /// <summary>
        /// 계산서 자료(Get_EtaxSql 구조, 날짜 yyyyMMdd)를 화면 표시용(Get_EtaxDisPlaySql 구조, 날짜/금액 형식)으로 옮긴다.
        /// </summary>
        private DataTable GetEtaxChangeDisPlayTable(DataTable _mDtTable)
        {
            // The structure query's first row is removed so that only the columns remain. The two
            // DateTime columns receive the yyyyMMdd dates for display.
            DataTable dtDisplay = GVar.Db.GetDataTable(ModETax_OpenNet.Get_EtaxDisPlaySql());
            dtDisplay.Columns.Add(new DataColumn("writedate", typeof(DateTime)));
            dtDisplay.Columns.Add(new DataColumn("dealdate", typeof(DateTime)));
            dtDisplay.Rows.RemoveAt(0);

            foreach (DataRow drSrc in _mDtTable.Rows)
            {
                DataRow drNew = dtDisplay.NewRow();
                foreach (DataColumn col in dtDisplay.Columns)
                {
                    // Display columns with no match in the source stay DBNull.
                    if (!_mDtTable.Columns.Contains(col.ColumnName)) continue;

                    string sValue = drSrc[col.ColumnName].ToString();
                    // Text must be exactly yyyyMMdd, otherwise ParseExact throws. Empty text
                    // leaves the date DBNull.
                    if (col.DataType == typeof(DateTime))
                    {
                        if (sValue != "")
                            drNew[col] = DateTime.ParseExact(sValue, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else if (col.DataType == typeof(double) || col.DataType == typeof(decimal))
                        drNew[col] = double.Parse(sValue == "" ? "0" : sValue);
                    else
                        drNew[col] = sValue;
                }
                dtDisplay.Rows.Add(drNew);
            }

            return dtDisplay;
        }

        /// <summary>
        /// 당초 계산서 자료를 그 자리에서 마이너스(취소분) 수정계산서 자료로 바꾼다: 수정사유, 당초 승인번호/작성일자,
        /// 수정 종류(01/02→02, 03/04→04), 금액은 부호를 바꾼다.
        /// </summary>
        private DataTable GetEtaxChangeTable(DataTable _mDtTable)
        {
            // The rows are changed in place and the same table is returned. On an unknown kind,
            // null comes back after earlier rows have already been altered.
            foreach (DataRow dr in _mDtTable.Rows)
            {
                dr["midx"] = m_midx_change;
                dr["changereason"] = m_sTaxCngReason;
                dr["changebillappv"] = m_sTaxCngAPPV;
                dr["changebilldate"] = m_sTaxCngDate;

                // The first two characters give the invoice class and the next two are kept. For
                // example, "0101" becomes "0201" and "0301" becomes "0401". tax_type needs at
                // least four characters.
                string sKind = dr["tax_type"].ToString().Substring(0, 2);
                if (sKind == "01" || sKind == "02")
                    dr["tax_type"] = "02" + dr["tax_type"].ToString().Substring(2, 2);
                else if (sKind == "03" || sKind == "04")
                    dr["tax_type"] = "04" + dr["tax_type"].ToString().Substring(2, 2);
                else
                {
                    MessageBox.Show(Properties.Resources.Str06065 + "\n\ntax_type = " + sKind, Properties.Resources.Str01055);
                    return null;
                }

                // Every amount, the quantity and the unit price are negated: "1000" becomes
                // "-1000", and "-300" becomes "300".
                dr["sup_amt_sum"] = (double.Parse(dr["sup_amt_sum"].ToString()) * -1).ToString();
                dr["vat_sum"] = (double.Parse(dr["vat_sum"].ToString()) * -1).ToString();
                dr["qty"] = (double.Parse(dr["qty"].ToString()) * -1).ToString();
                dr["price"] = (double.Parse(dr["price"].ToString()) * -1).ToString();
                dr["sup_amt"] = (double.Parse(dr["sup_amt"].ToString()) * -1).ToString();
                dr["vat"] = (double.Parse(dr["vat"].ToString()) * -1).ToString();
            }

            return _mDtTable;
        }

        /// <summary>
        /// 화면에서 고친 표시용 자료를 전송할 계산서 자료(Get_EtaxSql 구조)로 되돌린다. 수정사유와 당초 승인번호/작성일자는
        /// 지금 처리중인 수정계산서의 것으로 채운다.
        /// </summary>
        private DataTable GetEtaxChangeSendTable(DataTable _mDtTable)
        {
            DataTable dtSend = GVar.Db.GetDataTable(ModETax_OpenNet.Get_EtaxSql());
            dtSend.Rows.RemoveAt(0);

            foreach (DataRow drSrc in _mDtTable.Rows)
            {
                // Rows deleted on screen are left out of what is sent.
                if (drSrc.RowState == DataRowState.Deleted) continue;

                DataRow drNew = dtSend.NewRow();
                foreach (DataColumn col in dtSend.Columns)
                {
                    if (!_mDtTable.Columns.Contains(col.ColumnName)) continue;

                    object oValue = drSrc[col.ColumnName];
                    // DateTime values go back to yyyyMMdd text. Everything else becomes its string
                    // form, with DBNull as "".
                    if (oValue is DateTime)
                        drNew[col] = ((DateTime)oValue).ToString("yyyyMMdd");
                    else
                        drNew[col] = oValue.ToString();
                }

                // The current amended-invoice fields fill only blank cells, so values already in a
                // row are kept.
                if (drNew["midx"].ToString() == "") drNew["midx"] = m_midx_change;
                if (drNew["changereason"].ToString() == "") drNew["changereason"] = m_sTaxCngReason;
                if (drNew["changebillappv"].ToString() == "") drNew["changebillappv"] = m_sTaxCngAPPV;
                if (drNew["changebilldate"].ToString() == "") drNew["changebilldate"] = m_sTaxCngDate;

                dtSend.Rows.Add(drNew);
            }

            return dtSend;
        }

        /// <summary>
        /// 당초 계산서(서비스관리번호 _sPubcode)를 프로그램이 가지고 있으면(상세 포함) m_midx_change에 그 번호를 둔다.
        /// </summary>
        private void CheckAutoMinusTax(string _sPubcode)
        {
            // Cleared first so that any early return leaves "no original found".
            m_midx_change = "";

            if (string.IsNullOrEmpty(_sPubcode)) return;

            DataTable dtTax = GVar.Db.GetDataTable("select midx from sale_tax_m where etax_srvc_no = @pubcode",
                new DbParameter[] { GVar.Db.CreateDbParameter("@pubcode", _sPubcode) });
            if (dtTax == null || dtTax.Rows.Count == 0) return;

            // Only the first sale_tax_m row with this service number is used.
            int iMidx = GMod.ConvertToInt(dtTax.Rows[0]["midx"]);
            // A header with no detail rows counts as not found, because the minus copy in
            // SaveAutoMinusTax copies its lines from sale_tax_d.
            if (GVar.Db.GetDataTable("select seq from sale_tax_d where midx = " + iMidx.ToString()).Rows.Count == 0) return;

            m_midx_change = iMidx.ToString();
        }

        #endregion

        #region 내부용 세금계산서

        /// <summary>
        /// 마이너스(취소분) 수정계산서의 내부용 계산서: 당초 계산서를 프로그램이 가지고 있으면(midx) 그 머리를 새 번호로
        /// 복사하고 상세는 수량/금액의 부호를 바꿔 복사한다. 없으면 전송한 자료 그대로 만든다.
        /// </summary>
        private void SaveAutoMinusTax(DataTable _dTable)
        {
            // Only the first row's midx, sappvno, pubcode and changereason are read. The copied
            // header takes everything else from the original.
            DataRow drFirst = _dTable.Rows[0];
            if (drFirst["midx"].ToString() == "")
            {
                SaveAutoNewTax(_dTable, false);
                return;
            }

            int iOrgMidx = int.Parse(drFirst["midx"].ToString());
            // The new invoice is numbered within the original's office and year of writing. If the
            // original is missing, the method returns without a message.
            DataRow drOrg = GVar.Db.GetDataRow("select ocode, date_format(writedate,'%Y') as wyear from sale_tax_m where midx = " + iOrgMidx.ToString());
            if (drOrg == null) return;

            int iTaxSn, iBookNo1, iBookNo2;
            GetNextTaxSerial(GMod.ConvertToInt(drOrg["ocode"]), drOrg["wyear"].ToString(), out iTaxSn, out iBookNo1, out iBookNo2);

            string sql = "insert into sale_tax_m (ocode, taxsn, bookno1, bookno2, immd_yn, tax_type, ccode, writedate,";
            sql += " issue_dttime, blank, remarks, recved_yn, card_yn, etax_appv_no, etax_srvc_no, cng_reason, data_created, data_creator, data_updater)";
            // The header is copied from the original with immd_yn set to 1. The new numbers, the
            // approval and service numbers and the reason replace the original's.
            sql += " select a.ocode, @taxsn, @bookno1, @bookno2, 1, a.tax_type, a.ccode, a.writedate,";
            sql += " a.issue_dttime, a.blank, a.remarks, a.recved_yn, a.card_yn, @appvno, @pubcode, @reason, NOW(), @user, @user";
            sql += " from sale_tax_m as a where a.midx = @midx";
            DbParameter[] param = new DbParameter[] {
                GVar.Db.CreateDbParameter("@taxsn", iTaxSn), GVar.Db.CreateDbParameter("@bookno1", iBookNo1), GVar.Db.CreateDbParameter("@bookno2", iBookNo2),
                GVar.Db.CreateDbParameter("@appvno", drFirst["sappvno"].ToString()), GVar.Db.CreateDbParameter("@pubcode", drFirst["pubcode"].ToString()),
                GVar.Db.CreateDbParameter("@reason", drFirst["changereason"].ToString()), GVar.Db.CreateDbParameter("@user", GVar.LoginUser.UserCode),
                GVar.Db.CreateDbParameter("@midx", iOrgMidx) };
            if (GVar.Db.ExecuteNonQuery(sql, param) <= 0)
            {
                MessageBox.Show(Properties.Resources.Str06050, Properties.Resources.Str01055);
                return;
            }
            int iNewMidx = m_dbObject.GetLastID();

            sql = "insert into sale_tax_d (midx, seq, dealdate, pname, pnorm, unit, qty, price, sup_amt, vat, remarks, data_created, data_creator, data_updater)";
            // Quantity, supply amount and VAT are negated while the unit price is kept. For
            // example, 3 × 1000 = 3000 with VAT 300 becomes -3, 1000, -3000, -300.
            sql += " select @newmidx, seq, dealdate, pname, pnorm, unit, -qty, price, -sup_amt, -vat, remarks, NOW(), @user, @user";
            sql += " from sale_tax_d where midx = @midx";
            if (GVar.Db.ExecuteNonQuery(sql, new DbParameter[] { GVar.Db.CreateDbParameter("@newmidx", iNewMidx),
                GVar.Db.CreateDbParameter("@user", GVar.LoginUser.UserCode), GVar.Db.CreateDbParameter("@midx", iOrgMidx) }) <= 0)
            {
                // If no detail rows could be copied, the new header is removed so no invoice is
                // left without lines.
                DeleteInnerTax(iNewMidx);
                MessageBox.Show(Properties.Resources.Str06050, Properties.Resources.Str01055);
            }
        }

        /// <summary>
        /// 전송한 계산서 자료(_dTable, 승인번호는 sappvno)로 내부용 계산서를 만든다. 사업장과 거래처는 당초 계산서(midx)가
        /// 있으면 그것에서, 없으면 공급자/공급받는자 사업자번호로 찾는다. _bInsSale: 매출이 바뀌는 계산서(공급가액변동,
        /// 환입)라 거래원장에도 기록한다.
        /// </summary>
        private void SaveAutoNewTax(DataTable _dTable, bool _bInsSale)
        {
            DataRow drFirst = _dTable.Rows[0];
            int iOcode, iCcode;

            // When the original is known, the office and customer come from it and the
            // business-number lookups are skipped.
            if (drFirst["midx"].ToString() != "")
            {
                DataRow drOrg = GVar.Db.GetDataRow("select ocode, ccode from sale_tax_m where midx = " + int.Parse(drFirst["midx"].ToString()).ToString());
                if (drOrg == null) return;
                iOcode = GMod.ConvertToInt(drOrg["ocode"]);
                iCcode = GMod.ConvertToInt(drOrg["ccode"]);
            }
            else
            {
                // The first visible office whose business number matches the formatted supplier
                // number is used.
                DataRow drOffice = FirstRow(GVar.Db.GetDataTable("select code from offices where comp_sn = @sn and hidden = 0",
                    new DbParameter[] { GVar.Db.CreateDbParameter("@sn", ModETax_OpenNet.OPNET_FormatNumb(drFirst["o_comp_sn"].ToString())) }));
                if (drOffice == null)
                {
                    MessageBox.Show(Properties.Resources.Str06164, Properties.Resources.Str01055);
                    return;
                }
                string sCustSn = ModETax_OpenNet.OPNET_FormatNumb(drFirst["c_comp_sn"].ToString());
                // If several visible customers share the number, the lowest code is used.
                DataRow drCust = FirstRow(GVar.Db.GetDataTable("select code from customers where comp_sn = @sn and hidden = 0 order by code",
                    new DbParameter[] { GVar.Db.CreateDbParameter("@sn", sCustSn) }));
                if (drCust == null)
                {
                    MessageBox.Show(string.Format(Properties.Resources.Str06163, sCustSn), Properties.Resources.Str01055);
                    return;
                }
                iOcode = GMod.ConvertToInt(drOffice["code"]);
                iCcode = GMod.ConvertToInt(drCust["code"]);
            }

            DateTime dtWrite = DateTime.ParseExact(drFirst["writedate"].ToString(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
            int iTaxSn, iBookNo1, iBookNo2;
            // The serial is taken for the year of the write date within the chosen office.
            GetNextTaxSerial(iOcode, dtWrite.ToString("yyyy"), out iTaxSn, out iBookNo1, out iBookNo2);

            // 과세구분: 00 면세 0, 01 과세 1, 02 영세 2
            int iTaxType = GMod.ConvertToInt(drFirst["tax_type_real"]);

            string sql = "insert into sale_tax_m (ocode, taxsn, bookno1, bookno2, immd_yn, tax_type, ccode, writedate,";
            sql += " issue_dttime, blank, remarks, recved_yn, card_yn, etax_appv_no, etax_srvc_no, cng_reason, data_created, data_creator, data_updater)";
            sql += " values (@ocode, @taxsn, @bookno1, @bookno2, 1, @taxtype, @ccode, @writedate,";
            // The issue time is the write date, and blank and remarks are empty. A recved_yn of
            // "01" is stored as 1, any other value as 0.
            sql += " @writedate, 0, '', @recved, 0, @appvno, @pubcode, @reason, NOW(), @user, @user)";
            DbParameter[] param = new DbParameter[] {
                GVar.Db.CreateDbParameter("@ocode", iOcode), GVar.Db.CreateDbParameter("@taxsn", iTaxSn),
                GVar.Db.CreateDbParameter("@bookno1", iBookNo1), GVar.Db.CreateDbParameter("@bookno2", iBookNo2),
                GVar.Db.CreateDbParameter("@taxtype", iTaxType), GVar.Db.CreateDbParameter("@ccode", iCcode),
                GVar.Db.CreateDbParameter("@writedate", dtWrite), GVar.Db.CreateDbParameter("@recved", drFirst["recved_yn"].ToString() == "01" ? 1 : 0),
                GVar.Db.CreateDbParameter("@appvno", drFirst["sappvno"].ToString()), GVar.Db.CreateDbParameter("@pubcode", drFirst["pubcode"].ToString()),
                GVar.Db.CreateDbParameter("@reason", drFirst["changereason"].ToString()), GVar.Db.CreateDbParameter("@user", GVar.LoginUser.UserCode) };
            if (GVar.Db.ExecuteNonQuery(sql, param) <= 0)
            {
                MessageBox.Show(Properties.Resources.Str06050, Properties.Resources.Str01055);
                return;
            }
            int iNewMidx = m_dbObject.GetLastID();

            // Lines are numbered from 1 in the order the rows come. An empty deal date takes the
            // write date.
            for (int i = 0; i < _dTable.Rows.Count; i++)
            {
                DataRow dr = _dTable.Rows[i];
                DateTime dtDeal = dr["dealdate"].ToString() == "" ? dtWrite
                    : DateTime.ParseExact(dr["dealdate"].ToString(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);

                sql = "insert into sale_tax_d (midx, seq, dealdate, pname, pnorm, unit, qty, price, sup_amt, vat, remarks, data_created, data_creator, data_updater)";
                sql += " values (@midx, @seq, @dealdate, @pname, @pnorm, @unit, @qty, @price, @supamt, @vat, @remarks, NOW(), @user, @user)";
                param = new DbParameter[] {
                    GVar.Db.CreateDbParameter("@midx", iNewMidx), GVar.Db.CreateDbParameter("@seq", i + 1), GVar.Db.CreateDbParameter("@dealdate", dtDeal),
                    GVar.Db.CreateDbParameter("@pname", dr["pname"].ToString()), GVar.Db.CreateDbParameter("@pnorm", dr["pnorm"].ToString()),
                    GVar.Db.CreateDbParameter("@unit", dr["unit"].ToString()), GVar.Db.CreateDbParameter("@qty", GMod.ConvertToDouble(dr["qty"])),
                    GVar.Db.CreateDbParameter("@price", GMod.ConvertToDouble(dr["price"])), GVar.Db.CreateDbParameter("@supamt", GMod.ConvertToDouble(dr["sup_amt"])),
                    GVar.Db.CreateDbParameter("@vat", GMod.ConvertToDouble(dr["vat"])), GVar.Db.CreateDbParameter("@remarks", dr["remarks_d"].ToString()),
                    GVar.Db.CreateDbParameter("@user", GVar.LoginUser.UserCode) };
                // A failed line deletes the header and the lines saved before it, so nothing is
                // left half-saved.
                if (GVar.Db.ExecuteNonQuery(sql, param) <= 0)
                {
                    DeleteInnerTax(iNewMidx);
                    MessageBox.Show(Properties.Resources.Str06050, Properties.Resources.Str01055);
                    return;
                }
            }

            // Only invoices that change sales (the _bInsSale case) are also written to the account
            // book.
            if (_bInsSale)
                InsertAccountbook(iNewMidx);
        }

        /// <summary>
        /// 사업장/연도의 다음 세금계산서 번호: 일련번호, 책번호(권), 호 (호가 999를 넘으면 다음 권 1호)
        /// </summary>
        private void GetNextTaxSerial(int _iOcode, string _sYear, out int _iTaxSn, out int _iBookNo1, out int _iBookNo2)
        {
            // Rows are matched by office and by writedate starting with the year. int.Parse throws
            // on a year that is not a number.
            string sWhere = " ocode = " + _iOcode.ToString() + " and writedate like '" + int.Parse(_sYear).ToString() + "%'";

            // The serial runs on through the whole year. The book is the highest used so far, with
            // a minimum of 1.
            _iTaxSn = int.Parse(m_dbObject.GetNextCode(sWhere, "taxsn", 6));
            _iBookNo1 = Math.Max(1, int.Parse(m_dbObject.GetMaxCode(sWhere, "bookno1", 3)));
            _iBookNo2 = int.Parse(m_dbObject.GetNextCode(sWhere + " and bookno1 = " + _iBookNo1.ToString(), "bookno2", 3));
            // For example, if book 4 already has number 999, the next number would be 1000, so
            // book 5 number 1 is used instead.
            if (_iBookNo2 > 999)
            {
                _iBookNo1++;
                _iBookNo2 = 1;
            }
        }

        private static DataRow FirstRow(DataTable _dt)
        {
            return (_dt != null && _dt.Rows.Count > 0) ? _dt.Rows[0] : null;
        }

        /// <summary>
        /// Detail rows are deleted first, then the header.
        /// </summary>
        private void DeleteInnerTax(int _iMidx)
        {
            GVar.Db.ExecuteNonQuery("delete from sale_tax_d where midx = " + _iMidx.ToString());
            GVar.Db.ExecuteNonQuery("delete from sale_tax_m where midx = " + _iMidx.ToString());
        }

        /// <summary>
        /// 서비스관리번호 _sPubcode의 내부용 계산서를 지우고(거래원장 기록 포함) 매출과의 연결을 풀어 미발행으로 돌린다.
        /// m_bRemoveQuesion이면 먼저 묻고, 승인(m_bRemove)되었을 때만 지운다.
        /// </summary>
        private void EtaxRemoveDBUpdate(string _sPubcode)
        {
            // When asked, the answer is stored in m_bRemove. When not asked, whatever m_bRemove
            // the caller set decides.
            if (m_bRemoveQuesion)
            {
                m_bRemove = MessageBox.Show("기존 세금계산서를 삭제하고 미발행 처리하시겠습니까?", Properties.Resources.Str01055,
                    MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
            }

            if (m_bRemove && !string.IsNullOrEmpty(_sPubcode))
            {
                DataTable dtTax = GVar.Db.GetDataTable("select midx, accountbook_code from sale_tax_m where etax_srvc_no = @pubcode",
                    new DbParameter[] { GVar.Db.CreateDbParameter("@pubcode", _sPubcode) });

                // Every header with this service number is removed, not only the first.
                foreach (DataRow dr in dtTax.Rows)
                {
                    int iMidx = GMod.ConvertToInt(dr["midx"]);
                    int iAcnt = GMod.ConvertToInt(dr["accountbook_code"]);

                    // The account-book entry is deleted before the header that refers to it.
                    if (iAcnt > 0) DeleteAccountbook(iAcnt);
                    // Sales lines linked to this invoice lose their link, which puts them back to
                    // not issued.
                    GVar.Db.ExecuteNonQuery("update sale_d set taxno = null where taxno = " + iMidx.ToString());
                    DeleteInnerTax(iMidx);
                }
            }

            // Resetting here makes the next call ask again and start from no approval.
            m_bRemoveQuesion = true;
            m_bRemove = false;
        }

        #endregion
    }
}
