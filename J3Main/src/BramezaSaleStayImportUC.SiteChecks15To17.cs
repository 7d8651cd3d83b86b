/*
 * Checks the column mappings and row values of the spreadsheet shown in dataGridExcel for import
 * formats 15, 16 and 17, and turns format‑16 rows into sale‑stay detail rows. Each field has a
 * combo box whose SelectedIndex picks a grid column; index 0 is the "[ * ]" placeholder meaning
 * not mapped. The control checks run the shared file and range checks before the required‑mapping
 * checks. The row checks walk the sheet from m_fromIndex - 1 to m_toIndex - 1, log the first bad
 * cell through AddLog and stop there. fbCustomer_AfterFind uses SearchSyncCcode to fill s_SiteNm
 * from the sync table, or opens an option window when there is no sync entry.
 */
using DevExpress.Xpf.Printing;
using J3Main.DbObject;
using J3Main.UserControls;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Markup;
using ICSharpCode.SharpZipLib.Zip;
using System.Speech.Synthesis;
using MjLib.Email;
using System.Web.UI.WebControls;

namespace J3Main
{
    /// <summary>
    /// Interaction logic for BramezaSaleStayImportUC.xaml
    /// </summary>
    public partial class BramezaSaleStayImportUC : MdiChildCommon
    {
        /// <summary>
        /// Checks the order, payment and collection date columns for format 15, but only the ones
        /// that are mapped; a sheet with none of them mapped passes.
        /// </summary>
        private bool IsValidDealDate_15()
        {
            bool bRet = true;
            string fileName = string.Empty;

            // m_fromIndex is treated as 1-based and m_toIndex as an inclusive upper bound: for a
            // range from 3 to 5, i takes the zero-based grid rows 2, 3 and 4.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                // SelectedIndex 0 is the "[ * ]" placeholder, so only a mapped column is read;
                // that index is also the column position in dataGridExcel.Columns.
                if (cmbMk_ordtime_15.SelectedIndex > 0)
                {
                    // 주문일자
                    string sdate = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_ordtime_15.SelectedIndex]).ToString();
                    // A run of fourteen digits in yyyyMMddHHmmss form is rewritten as "yyyy-MM-dd
                    // HH:mm:ss" so that IsDate can read compact timestamps; values that already
                    // have separators do not match and are left as they are.
                    sdate = Regex.Replace(sdate, @"(\d{4})(\d{2})(\d{2})(\d{2})(\d{2})(\d{2})", "$1-$2-$3 $4:$5:$6");
                    DateTime dt = new DateTime();
                    // Only the success of IsDate is used here; the parsed DateTime in dt is thrown
                    // away.
                    if (!IsDate(sdate, ref dt))
                    {
                        bRet = false;
                        // AddLog gets the row index and the combo box so the log can point to the
                        // cell; returning at once means later rows and the other date columns are
                        // not checked.
                        AddLog(ImportErrorType.DATA, i, cmbMk_ordtime_15);
                        return bRet;
                    }
                }

                if (cmbMk_paytime_15.SelectedIndex > 0)
                {
                    // 결제일자
                    string sdate = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_paytime_15.SelectedIndex]).ToString();
                    // Same compact-timestamp rewrite as the order date, applied to the payment
                    // date cell.
                    sdate = Regex.Replace(sdate, @"(\d{4})(\d{2})(\d{2})(\d{2})(\d{2})(\d{2})", "$1-$2-$3 $4:$5:$6");
                    DateTime dt = new DateTime();
                    if (!IsDate(sdate, ref dt))
                    {
                        bRet = false;
                        AddLog(ImportErrorType.DATA, i, cmbMk_paytime_15);
                        return bRet;
                    }
                }

                if (cmbMk_coltime_15.SelectedIndex > 0)
                {
                    // 수집일자
                    string sdate = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_coltime_15.SelectedIndex]).ToString();
                    // Same rewrite for the collection date cell.
                    sdate = Regex.Replace(sdate, @"(\d{4})(\d{2})(\d{2})(\d{2})(\d{2})(\d{2})", "$1-$2-$3 $4:$5:$6");
                    DateTime dt = new DateTime();
                    if (!IsDate(sdate, ref dt))
                    {
                        bRet = false;
                        AddLog(ImportErrorType.DATA, i, cmbMk_coltime_15);
                        return bRet;
                    }
                }
            }

            return bRet;
        }



        // ------------------------------

        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            DataRow drSync = null;

            // s_SiteNm is cleared before anything else, so a lookup that fails or finds no name
            // leaves no name from the previous customer.
            s_SiteNm = string.Empty;

            // An empty customer code returns with the site name still cleared and opens no window.
            if (String.IsNullOrEmpty(fbCustomer.Code)) { return; }

            // 동기화 테이블 정보 null이면 회원동기화 사업자정보 창 오픈
            if (succ == false || SearchSyncCcode(fbCustomer.Code) == null)
            {
                // Reached when the find failed or when the customer has no row in the sync table;
                // the user is sent to the option window instead of the import going on with no
                // site name.
                BramezaSaleImportPSOptionWindow win = new BramezaSaleImportPSOptionWindow(m_cfgForm, false, true);

                win.Owner = Owner;
                if (fbCustomer.Code != String.Empty)
                {
                    // Fills in the window's customer finder with the code and text just searched,
                    // so the user does not have to pick the customer again.
                    win.fbCustomer.SetTextCode(fbCustomer.Code, fbCustomer.Text);
                }
                // The dialog is modal. The method then returns without looking up the customer
                // again, so s_SiteNm stays empty until the next find.
                win.ShowDialog();

                return;
            }
            else
            {
                // Runs the same query a second time to get the row the check above only tested;
                // s_SiteNm is set only when custname is non-empty.
                drSync = SearchSyncCcode(fbCustomer.Code);
                if (drSync != null && string.IsNullOrEmpty(drSync["custname"].ToString()) == false)
                {
                    s_SiteNm = drSync["custname"].ToString();
                }
            }
        }

        /// <summary>
        /// Looks up one customer code in marsa_cust_sync joined to customers (ccode = code). It
        /// returns the first matching row with the name, company, VAT type, price number and
        /// discount rates, or null when there is no match or GetDataTable returns null.
        /// </summary>
        private DataRow SearchSyncCcode(string _sCcode)
        {
            string sql = string.Empty;
            DataRow drRet = null;
            DataTable dt = null;

            sql = "SELECT a.ccode, a.custname, b.ocode, b.comp_name, b.code1, b.vattype, b.sale_price_no as price_no, b.buy_dcrate, b.sale_dcrate FROM marsa_cust_sync AS a";
            sql += " INNER JOIN customers AS b ON a.ccode = b.code";
            sql += " WHERE";
            // A null code is treated as empty, and single quotes are doubled so that the value
            // stays one SQL string literal.
            sql += " b.code = '" + (_sCcode ?? string.Empty).Replace("'", "''") + "'";

            dt = GVar.Db.GetDataTable(sql, true, false);

            if (dt == null) return drRet;

            if (dt.Rows.Count > 0)
            {
                drRet = dt.Rows[0];
            }

            return drRet;
        }




        /// <summary>
        /// Runs the checks in order and stops at the first failure, so the mapping messages only
        /// appear once a file and a valid row range are present.
        /// </summary>
        private bool IsValidControls_16()
        {
            if (!IsValidExcelFile()) { return false; }
            if (!IsValidRange()) { return false; }
            if (!IsValidMustComboBox_16()) { return false; }

            return true;
        }

        /// <summary>
        /// Checks the required format‑16 mappings one at a time and returns at the first unmapped
        /// one, so the user sees a single message per try. Sort order and product code are not
        /// among the required fields.
        /// </summary>
        private bool IsValidMustComboBox_16()
        {
            if (cmbMk_siteordno_16.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("사방넷주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            if (cmbMk_buyname_16.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자는s 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            if (cmbMk_buytelno_16.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자 전화번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            if (cmbMk_buyhpno_16.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자 핸드폰은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            if (cmbMk_receivname_16.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수취인 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            if (cmbMk_receivtelno_16.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수취인 전화번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            if (cmbMk_receivhpno_16.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수취인 핸드폰은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            if (cmbMk_delzip_16.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수취인 우편번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            if (cmbMk_deladdr_16.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수취인 주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            if (cmbMk_pname_16.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            if (cmbMk_opname_16.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("확정옵션은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            if (cmbMk_qnt_16.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            if (cmbMk_coltime_16.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수집일자는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            return true;
        }

        /// <summary>
        /// Format 16 validates only the collection date, because that is the only date column this
        /// format reads.
        /// </summary>
        private bool IsValidDealDate_16()
        {
            bool bRet = true;
            string fileName = string.Empty;

            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                if (cmbMk_coltime_16.SelectedIndex > 0)
                {
                    // 수집일자
                    string sdate = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_coltime_16.SelectedIndex]).ToString();
                    // Compact fourteen-digit timestamps are rewritten before IsDate, the same way
                    // as in format 15.
                    sdate = Regex.Replace(sdate, @"(\d{4})(\d{2})(\d{2})(\d{2})(\d{2})(\d{2})", "$1-$2-$3 $4:$5:$6");
                    DateTime dt = new DateTime();
                    if (!IsDate(sdate, ref dt))
                    {
                        bRet = false;
                        AddLog(ImportErrorType.DATA, i, cmbMk_coltime_16);
                        return bRet;
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Dates are checked before the rows are built, so a bad collection date is logged without
        /// starting the progress dialog.
        /// </summary>
        private bool IsValidExcelData_16()
        {

            if (!IsValidDealDate_16()) { return false; }
            if (!IsValidDataType_16()) { return false; }

            return true;
        }


        /// <summary>
        /// Builds one sale-stay detail row for each sheet row in the range from the mapped columns,
        /// after LoadBase succeeds. It returns false only when LoadBase fails; otherwise it returns
        /// true after every row is processed.
        /// </summary>
        private bool IsValidDataType_16()
        {
            bool bRet = true;
            
            if (!LoadBase()) { return false; }

            // The progress total is m_toIndex, not the number of rows in the range: for a range
            // from 3 to 5 the bar gets three Increase calls against a total of 5.
            double total = Double.Parse(m_toIndex.ToString());
            ProgressDialog dlgProg = new ProgressDialog();
            string text = string.Empty;

            text = "대기매출";

            dlgProg.Show(Owner, text + Properties.Resources.Str04407, total);

            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {

                dlgProg.Increase();

                string dealDate = string.Empty;
                string mk_ordtime = string.Empty;
                string mk_paytime = string.Empty;
                string mk_coltime = string.Empty;
                string mk_pname = string.Empty;
                string mk_opname = string.Empty;
                string mk_opname_new = string.Empty;
                double mk_qnt = 0;
                double mk_total = 0;
                string mk_buyid = string.Empty;
                string mk_buyname = string.Empty;
                string mk_buytelno = string.Empty;
                string mk_buyhpno = string.Empty;
                string mk_receivname = string.Empty;
                string mk_receivtelno = string.Empty;
                string mk_receivhpno = string.Empty;
                string mk_deltype = string.Empty;
                double mk_delprice = 0;
                string mk_delzip = string.Empty;
                string mk_deladdr = string.Empty;
                string mk_deladdr_m = string.Empty;
                string mk_deladdr_d = string.Empty;
                string mk_delmsg = string.Empty;
                string mk_delname = string.Empty;
                string mk_invoice = string.Empty;
                string mk_caution = string.Empty;
                string mk_ordno = string.Empty;
                string mk_pcode = string.Empty;
                string mk_sitecode = string.Empty;
                string mk_siteordno = string.Empty;
                string mk_sitepcode = string.Empty;
                string mk_add = string.Empty;
                double mk_opprice = 0;
                double mk_addprice = 0;
                double mk_price = 0;
                double mk_amount = 0;

                // A new MarsaSaleStayTable is created on every pass; the rows themselves come from
                // m_dtTableDet through GetNewRow.
                m_dbDet = new MarsaSaleStayTable(GVar.Db);


                // mk_site	
                string mk_site = "샘플마켓(사방넷)";

                //mk_siteordno

                mk_siteordno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_siteordno_16.SelectedIndex]).ToString();

                // MK_COLTIME	DATE	
                mk_coltime = (DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_coltime_16.SelectedIndex]).ToString())).ToString("yyyy-MM-dd HH:mm:ss");


                // Format 16 has no order-time column, so the order time copies the collection
                // time; mk_paytime stays empty and is skipped further down.
                mk_ordtime = mk_coltime;

                //수집일자
                dealDate = (DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_coltime_16.SelectedIndex]).ToString())).ToString("yyyy-MM-dd");



                mk_sitepcode = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_sitepcode_16.SelectedIndex]).ToString();

                // mk_pname
                mk_pname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_pname_16.SelectedIndex]).ToString();

                // mk_opname
                mk_opname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_opname_16.SelectedIndex]).ToString();

                // MK_QNT	NUMBER(13, 2)	
                if (cmbMk_qnt_16.SelectedIndex > 0)
                {
                    string _mk_qnt = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_qnt_16.SelectedIndex]).ToString();
                    // An empty quantity cell leaves mk_qnt at 0; any other text goes through
                    // GMod.ConvertToDouble.
                    if (_mk_qnt != "") { mk_qnt = GMod.ConvertToDouble(_mk_qnt); }
                }
                

                // MK_DELPRICE
                if (cmbMk_delprice_16.SelectedIndex > 0)
                {
                    string _mk_delprice = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delprice_16.SelectedIndex]).ToString();
                    // The delivery price is optional: it is 0 when the column is not mapped or the
                    // cell is empty.
                    if (_mk_delprice != "") { mk_delprice = GMod.ConvertToDouble(_mk_delprice); }
                }
                

                // MK_BUYNAME	VARCHAR2(20 Byte)	주문자.
                mk_buyname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buyname_16.SelectedIndex]).ToString();

                // MK_BUYTELNO	VARCHAR2(20 Byte)	주문자 전화번호
                mk_buytelno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buytelno_16.SelectedIndex]).ToString();

                // MK_BUYHPNO	VARCHAR2(20 Byte)	주문자 핸드폰번호
                mk_buyhpno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buyhpno_16.SelectedIndex]).ToString();

                // MK_RECEIVNAME	VARCHAR2(20 Byte)	수취인
                mk_receivname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivname_16.SelectedIndex]).ToString();

                // MK_RECEIVTELNO	VARCHAR2(20 Byte)	수취인 전화번호
                mk_receivtelno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivtelno_16.SelectedIndex]).ToString();

                // MK_RECEIVHPNO	VARCHAR2(20 Byte)	수취인 핸드폰번호
                mk_receivhpno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivhpno_16.SelectedIndex]).ToString();

                //우편번호 MK_DELZIP
                mk_delzip = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delzip_16.SelectedIndex]).ToString().Replace("-", "");

                // 주소 MK_DELADDR
                mk_deladdr = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_deladdr_16.SelectedIndex]).ToString();

                // 배송메시지 MK_DELMSG
                if (cmbMk_delmsg_16.SelectedIndex > 0)
                {
                    // The delivery message is optional and stays empty when it is not mapped.
                    mk_delmsg = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delmsg_16.SelectedIndex]).ToString();
                }

                // m_dtRowDet is a class field, so after the loop it holds the row built from the
                // last sheet row.
                m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);
                
                
                // input_type and inflow_type mark the row as an Excel import of format 16.
                m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;
                m_dtRowDet["inflow_type"] = 16;

                // dealdate
                m_dtRowDet["dealdate"] = dealDate;
                m_dtRowDet["mk_site"] = mk_site;

                m_dtRowDet["mk_pname"] = mk_pname;
                m_dtRowDet["mk_opname"] = mk_opname;

                // Empty time strings are not assigned, so those columns keep the value GetNewRow
                // gave them instead of receiving an empty string.
                if (mk_ordtime != "") { m_dtRowDet["mk_ordtime"] = mk_ordtime; }
                if (mk_paytime != "") { m_dtRowDet["mk_paytime"] = mk_paytime; }
                if (mk_coltime != "") { m_dtRowDet["mk_coltime"] = mk_coltime; }

                // 개수
                m_dtRowDet["mk_qnt"] = mk_qnt;

                // mk_total, mk_buyid and the other fields that format 16 does not map are written
                // as 0 or an empty string.
                m_dtRowDet["mk_total"] = mk_total;
                // 주문자 아이디
                m_dtRowDet["mk_buyid"] = mk_buyid;
                // 주문자
                m_dtRowDet["mk_buyname"] = mk_buyname;
                // 주문자 전화번호
                m_dtRowDet["mk_buytelno"] = mk_buytelno;
                // 주문자 핸드폰번호
                m_dtRowDet["mk_buyhpno"] = mk_buyhpno;


                // 수취인
                m_dtRowDet["mk_receivname"] = mk_receivname;
                //수취인 전화번호
                if (mk_receivtelno == "")
                {
                    // When the receiver phone is empty, the mobile number is used in its place;
                    // the mobile field below does the same the other way round, so one filled
                    // number ends up in both columns.
                    m_dtRowDet["mk_receivtelno"] = mk_receivhpno;
                }
                else
                {
                    m_dtRowDet["mk_receivtelno"] = mk_receivtelno;
                }

                //수취인 핸드폰번호
                if (mk_receivhpno == "")
                {
                    m_dtRowDet["mk_receivhpno"] = mk_receivtelno;
                }
                else
                {
                    m_dtRowDet["mk_receivhpno"] = mk_receivhpno;
                }

                // mk_deltype
                m_dtRowDet["mk_deltype"] = mk_deltype;

                // mk_delprice
                m_dtRowDet["mk_delprice"] = mk_delprice;

                // AddrSeparation2 splits the full delivery address into two parts, stored in
                // mk_deladdr_m and mk_deladdr_d, while mk_deladdr keeps the whole text.
                AddrSeparation2(mk_deladdr, out mk_deladdr_m, out mk_deladdr_d);

                m_dtRowDet["mk_delzip"] = mk_delzip;
                m_dtRowDet["mk_deladdr"] = mk_deladdr;
                m_dtRowDet["mk_deladdr_m"] = mk_deladdr_m;
                m_dtRowDet["mk_deladdr_d"] = mk_deladdr_d;
                m_dtRowDet["mk_delmsg"] = mk_delmsg;
                m_dtRowDet["mk_delname"] = mk_delname;
                m_dtRowDet["mk_invoice"] = mk_invoice;
                m_dtRowDet["mk_caution"] = mk_caution;
                m_dtRowDet["mk_ordno"] = mk_ordno;
                m_dtRowDet["mk_pcode"] = mk_pcode;
                m_dtRowDet["mk_sitecode"] = mk_sitecode;
                m_dtRowDet["mk_siteordno"] = mk_siteordno;
                m_dtRowDet["mk_sitepcode"] = mk_sitepcode;
                m_dtRowDet["mk_add"] = mk_add;

                // Format 16 maps no price columns, so all four price and amount fields are stored
                // as 0.
                m_dtRowDet["mk_opprice"] = mk_opprice;
                m_dtRowDet["mk_addprice"] = mk_addprice;
                m_dtRowDet["mk_price"] = mk_price;
                m_dtRowDet["mk_amount"] = mk_amount;
                
            }

            // The dialog is closed only after the loop finishes.
            dlgProg.Close();

            return bRet;
        }


        /// <summary>
        /// Same order as format 16: file, range, then the required format‑17 mappings, stopping at
        /// the first failure.
        /// </summary>
        private bool IsValidControls_17()
        {
            if (!IsValidExcelFile()) { return false; }
            if (!IsValidRange()) { return false; }
            if (!IsValidMustComboBox_17()) { return false; }

            return true;
        }

        /// <summary>
        /// Format 17 requires a different set of fields: unit price and product number are
        /// required, and receiver phone is a single mobile column.
        /// </summary>
        private bool IsValidMustComboBox_17()
        {
            if (cmbMk_siteordno_17.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            if (cmbMk_buyname_17.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            if (cmbMk_buyhpno_17.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자 핸드폰은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            if (cmbMk_pname_17.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품명(옵션)은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            if (cmbMk_sitepcode_17.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            if (cmbMk_qnt_17.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            if (cmbMk_price_17.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("개당 가격은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            if (cmbMk_receivname_17.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령인은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            if (cmbMk_receivhpno_17.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령인전화번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            if (cmbMk_delzip_17.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령인 우편번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            if (cmbMk_deladdr_17.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령인 주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike format 16, no separate date check runs before the data-type check.
        /// </summary>
        private bool IsValidExcelData_17()
        {
            if (!IsValidDataType_17()) { return false; }

            return true;
        }


    }
}
