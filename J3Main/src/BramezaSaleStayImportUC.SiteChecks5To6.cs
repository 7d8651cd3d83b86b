/*
 * Reads the grid rows from m_fromIndex to m_toIndex and builds one new row of m_dtTableDet per
 * grid row, through MarsaSaleStayTable, for import flow 5 and for import flow 6. Each field is
 * found by using a mapping combo box's SelectedIndex directly as the column index into
 * dataGridExcel.Columns, and index 0 is the "*" entry that means the field is not mapped.
 * IsValidDealDate_5 checks the same order-date column that IsValidDataType_5 parses. For flow 6,
 * IsValidControls_6 checks the file, the range and the required mappings, and IsValidExcelData_6
 * checks dates before it builds rows. Both row builders need LoadBase to succeed first, and both
 * write through the shared fields m_dbDet, m_dtRowDet and m_dtTableDet.
 */
using J3Main.DbObject;
using J3Main.Properties;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfForms.ZipCode;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    public partial class BramezaSaleStayImportUC : MdiChildCommon
    {
        /// <summary>
        /// Builds one detail row per selected grid row for flow 5, with the site name fixed to a
        /// literal and inflow_type fixed at 6. Nothing inside the loop sets b to false, so the
        /// method returns false only when LoadBase fails and returns true once the loop finishes.
        /// </summary>
        bool IsValidDataType_5()
        {
            bool b = true;

            // LoadBase runs before the progress dialog is created and shown, so a failure returns
            // with no dialog left open.
            if (!LoadBase()) return false;

            // The dialog's maximum is m_toIndex itself, while Increase runs once per row starting
            // at m_fromIndex; for rows 3 to 10 the maximum is 10 and the bar gets 8 steps.
            double i = double.Parse(m_toIndex.ToString());
            ProgressDialog p = new ProgressDialog();
            string cmp = string.Empty;

            cmp = "대기매출";

            p.Show(Owner, cmp + Properties.Resources.Str04407, i);

            // m_fromIndex is one-based and m_toIndex is inclusive, so a range of 3 to 10 visits
            // the zero-based grid rows 2 through 9.
            for (int n = m_fromIndex - 1; n < m_toIndex; n++)
            {
                p.Increase();

                // A new table object is made for every row, and in this method it is used only to
                // create the new row from m_dtTableDet.
                m_dbDet = new MarsaSaleStayTable(GVar.Db);

                string dealdate = string.Empty; // 발주일
                string mk_site = string.Empty; // 거래처
                string mk_pname = string.Empty; // 상품명
                string mk_opname = string.Empty; // 옵션명
                string mk_ordtime = string.Empty; // 주문시간
                string mk_paytime = string.Empty; // 결제시간
                string mk_coltime = string.Empty; // 집하시간
                double mk_qnt = 0; // 수량
                double mk_total = 0; // 총판매금액
                string mk_buyid = string.Empty; // 주문자아이디
                string mk_buyname = string.Empty; // 주문자명
                string mk_buytelno = string.Empty; // 주문자 연락처
                string mk_buyhpno = string.Empty; // 주문자 핸드폰
                string mk_receivname = string.Empty; // 수령자명
                string mk_receivtelno = string.Empty; // 수령자연락처
                string mk_receivhpno = string.Empty; // 수령자핸드폰
                string mk_deltype = string.Empty; // 배송구분
                double mk_delprice = 0; // 배송비
                string mk_delzip = string.Empty; // 배송지우편번호
                string mk_deladdr = string.Empty; // 배송지주소
                string mk_deladdr_m = string.Empty; // 배송지주소1
                string mk_deladdr_d = string.Empty; // 배송지주소2
                string mk_delmsg = string.Empty; // 배송메시지
                string mk_delname = string.Empty; // 배송인
                string mk_invoice = string.Empty; // 송장번호
                string mk_caution = string.Empty; // 메모
                string mk_ordno = string.Empty; // 주문번호
                string mk_pcode = string.Empty; // 상품코드
                string mk_sitecode = string.Empty; // 거래처코드
                string mk_siteordno = string.Empty; // 거래처주문번호
                string mk_sitepcode = string.Empty; // 거래처상품코드
                string mk_add = string.Empty; // 추가금액
                double mk_opprice = 0; // 옵션금액 (구매가의 세후금액)
                double mk_addprice = 0; //추가금액 (배송비의 세후금액)
                double mk_price = 0; // 판매가
                double mk_amount = 0; // 구매가

                string returnValue = string.Empty;

                // The site name is the same literal for every flow-5 row, unlike flow 6 where it
                // follows cmbCompare.
                mk_site = "서브원";
                // Columns that are read without a guard use whatever the combo's SelectedIndex is;
                // the optional ones below are read only when their combo is above 0, the "*"
                // entry.
                mk_sitepcode = ((dataGridExcel.GetCellValue(n,
                                               dataGridExcel.Columns[cmbMk_sitepcode_5.SelectedIndex]))).ToString();
                mk_pname = ((dataGridExcel.GetCellValue(n,
                                               dataGridExcel.Columns[cmbMk_pname_5.SelectedIndex]))).ToString();
                // A blank or unmapped numeric cell leaves the value at 0 instead of being passed
                // to GMod.ConvertToDouble.
                if (cmbMk_qnt_5.SelectedIndex > 0)
                {
                    string r_qnt = ((dataGridExcel.GetCellValue(n,
                                                 dataGridExcel.Columns[cmbMk_qnt_5.SelectedIndex]))).ToString();

                    if (r_qnt != "") mk_qnt = GMod.ConvertToDouble(r_qnt);
                }
                if (cmbMk_price_5.SelectedIndex > 0)
                {
                    string r_price = ((dataGridExcel.GetCellValue(n,
                                                 dataGridExcel.Columns[cmbMk_price_5.SelectedIndex]))).ToString();

                    if (r_price != "") mk_price = GMod.ConvertToDouble(r_price);
                }
                if (cmbMk_total_5.SelectedIndex > 0)
                {
                    string r_total = ((dataGridExcel.GetCellValue(n,
                                                 dataGridExcel.Columns[cmbMk_total_5.SelectedIndex]))).ToString();

                    if (r_total != "") mk_total = GMod.ConvertToDouble(r_total);
                }
                mk_receivname = ((dataGridExcel.GetCellValue(n,
                                                    dataGridExcel.Columns[cmbMk_receivname_5.SelectedIndex]))).ToString();
                mk_deladdr = ((dataGridExcel.GetCellValue(n,
                                                 dataGridExcel.Columns[cmbMk_deladdr_5.SelectedIndex]))).ToString();
                mk_receivtelno = ((dataGridExcel.GetCellValue(n,
                                                    dataGridExcel.Columns[cmbMk_receivtelno_5.SelectedIndex]))).ToString();
                mk_receivhpno = ((dataGridExcel.GetCellValue(n,
                                                    dataGridExcel.Columns[cmbMk_receivhpno_5.SelectedIndex]))).ToString();

                // TryParseExact with the invariant culture accepts only these two date-only forms,
                // so a cell that also carries a time falls through to the IsDate path below.
                string[] ordFormats = new string[] { "yyyyMMdd", "yyyy-MM-dd" };
                DateTime wDtOrd;
                // If the cell matches neither format, it is read the same way IsValidDealDate_5
                // checks it, and both dealdate and mk_ordtime are then built from that value.
                string r_ordtime = ((dataGridExcel.GetCellValue(n,
                                                 dataGridExcel.Columns[cmbMk_ordtime_5.SelectedIndex]))).ToString();
                // The regex splits the first run of eight digits, so 12345678 becomes 1234-56-78
                // before IsDate reads it, and an already dashed value has no such run and passes
                // unchanged.
                if (!DateTime.TryParseExact(r_ordtime, ordFormats, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out wDtOrd))
                    IsDate(Regex.Replace(r_ordtime, @"(\d{4})(\d{2})(\d{2})", "$1-$2-$3"), ref wDtOrd);

                // dealdate keeps only the date part, and mk_ordtime keeps the same date with the
                // cell's time, or 00:00:00 when the cell carries none.
                dealdate = wDtOrd.ToString("yyyy-MM-dd");
                mk_ordtime = wDtOrd.ToString("yyyy-MM-dd HH:mm:ss");
                mk_ordno = ((dataGridExcel.GetCellValue(n,
                                                   dataGridExcel.Columns[cmbMk_ordno_5.SelectedIndex]))).ToString();
                mk_buyname = ((dataGridExcel.GetCellValue(n,
                                                     dataGridExcel.Columns[cmbMk_buyname_5.SelectedIndex]))).ToString();
                mk_siteordno = ((dataGridExcel.GetCellValue(n,
                                                 dataGridExcel.Columns[cmbMk_siteordno_5.SelectedIndex]))).ToString();
                // The delivery message is optional and stays an empty string when its combo is at
                // the "*" entry.
                if (cmbMk_delmsg_5.SelectedIndex > 0)
                {
                    mk_delmsg = ((dataGridExcel.GetCellValue(n,
                                                     dataGridExcel.Columns[cmbMk_delmsg_5.SelectedIndex]))).ToString();
                }
                mk_delzip = ((dataGridExcel.GetCellValue(n,
                                                 dataGridExcel.Columns[cmbMk_delzip_5.SelectedIndex]))).ToString();


                // m_dtRowDet is reassigned on every pass, so after the loop it refers to the row
                // built from the last grid row in the range.
                m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);

                // Every flow-5 row is tagged with the Brameza Excel input path and inflow type 6,
                // while flow 6 stores the cmbCompare index instead.
                m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;
                m_dtRowDet["inflow_type"] = 6;
                m_dtRowDet["dealdate"] = dealdate; // 발주일
                m_dtRowDet["mk_site"] = mk_site; // 거래처
                m_dtRowDet["mk_pname"] = mk_pname; // 상품명
                m_dtRowDet["mk_opname"] = mk_opname; // 옵션명
                m_dtRowDet["mk_ordtime"] = mk_ordtime; // 주문시간
                // mk_paytime and mk_coltime are never read from the grid in this flow, so both
                // stay empty and these two guarded writes are skipped.
                if (mk_paytime != "") m_dtRowDet["mk_paytime"] = mk_paytime; // 결제시간
                if (mk_coltime != "") m_dtRowDet["mk_coltime"] = mk_coltime; // 집하시간
                m_dtRowDet["mk_qnt"] = mk_qnt; // 수량
                m_dtRowDet["mk_total"] = mk_total; // 총판매금액
                m_dtRowDet["mk_buyid"] = mk_buyid; // 주문자아이디
                m_dtRowDet["mk_buyname"] = mk_buyname; // 주문자명
                m_dtRowDet["mk_buytelno"] = mk_buytelno; // 주문자 연락처
                m_dtRowDet["mk_buyhpno"] = mk_buyhpno; // 주문자 핸드폰
                m_dtRowDet["mk_receivname"] = mk_receivname; // 수령자명
                // Each receiver phone column falls back to the other when its own cell is blank;
                // with a blank telephone cell and a mobile value A, both columns receive A.
                if(mk_receivtelno == "")
                    m_dtRowDet["mk_receivtelno"] = mk_receivhpno; // 수령자연락처
                else
                    m_dtRowDet["mk_receivtelno"] = mk_receivtelno; // 수령자연락처
                if(mk_receivhpno == "")
                    m_dtRowDet["mk_receivhpno"] = mk_receivtelno; // 수령자핸드폰
                else
                    m_dtRowDet["mk_receivhpno"] = mk_receivhpno; // 수령자핸드폰

                m_dtRowDet["mk_deltype"] = mk_deltype; // 배송구분
                m_dtRowDet["mk_delprice"] = mk_delprice; // 배송비
                // AddrSeparation2 fills mk_deladdr_m and mk_deladdr_d from the full address
                // through out parameters, so it has to run before the address columns below are
                // written.
                AddrSeparation2(mk_deladdr, out mk_deladdr_m, out mk_deladdr_d);
                m_dtRowDet["mk_delzip"] = mk_delzip; // 배송지우편번호
                m_dtRowDet["mk_deladdr"] = mk_deladdr; // 배송지주소
                m_dtRowDet["mk_deladdr_m"] = mk_deladdr_m; // 배송지주소1
                m_dtRowDet["mk_deladdr_d"] = mk_deladdr_d; // 배송지주소2
                m_dtRowDet["mk_delmsg"] = mk_delmsg; // 배송메시지
                m_dtRowDet["mk_delname"] = mk_delname; // 배송인
                m_dtRowDet["mk_invoice"] = mk_invoice; // 송장번호
                m_dtRowDet["mk_caution"] = mk_caution; // 메모
                m_dtRowDet["mk_ordno"] = mk_ordno; // 주문번호
                // Fields that this flow never reads from the grid, such as mk_opname, mk_buytelno,
                // mk_delprice, mk_invoice, mk_pcode and mk_amount, are written with their initial
                // empty string or 0.
                m_dtRowDet["mk_pcode"] = mk_pcode; // 상품코드
                m_dtRowDet["mk_sitecode"] = mk_sitecode; // 거래처코드
                m_dtRowDet["mk_siteordno"] = mk_siteordno; // 거래처주문번호
                m_dtRowDet["mk_sitepcode"] = mk_sitepcode; // 거래처상품코드
                m_dtRowDet["mk_add"] = mk_add; // 추가금액
                m_dtRowDet["mk_opprice"] = mk_opprice; // 옵션금액 (구매가의 세후금액)
                m_dtRowDet["mk_addprice"] = mk_addprice; // 추가금액 (배송비의 세후금액)
                m_dtRowDet["mk_price"] = mk_price; // 판매가
                m_dtRowDet["mk_amount"] = mk_amount; // 구매가
            }

            p.Close();

            return b;
        }

        /// <summary>
        /// Checks the order-date cell of each selected row with IsDate, after the same eight-digit
        /// split that IsValidDataType_5 uses. It stops at the first failure: it logs that
        /// zero-based row and the combo through AddLog with ImportErrorType.DATA and returns false,
        /// so later bad rows are not logged. When the order-date combo is at 0, no row is checked
        /// and the result is true.
        /// </summary>
        bool IsValidDealDate_5()
        {
            bool b = true;
            string strMessage = string.Empty;


            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                if (cmbMk_ordtime_5.SelectedIndex > 0)
                {
                    string mk_ordtime = ((dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_ordtime_5.SelectedIndex]))).ToString();
                    // Only the first eight-digit run is split, so 12345678123456 becomes
                    // 1234-56-78123456, and the remaining six digits are too short for a second
                    // match.
                    mk_ordtime = Regex.Replace(mk_ordtime, @"(\d{4})(\d{2})(\d{2})", "$1-$2-$3");

                    DateTime wDt = new DateTime();
                    if (!IsDate(mk_ordtime, ref wDt))
                    {
                        b = false;
                        AddLog(ImportErrorType.DATA, i, cmbMk_ordtime_5);

                        return b;
                    }
                }
            }

            return b;
        }

       /// <summary>
       /// Runs the flow-6 control checks in a fixed order and stops at the first one that fails, so
       /// the user sees one problem at a time: first the Excel file, then the row range, then the
       /// required column mappings.
       /// </summary>
       bool IsValidControls_6()
        {
            if (!IsValidExcelFile()) return false;
            if (!IsValidRange()) return false;

            if (!IsValidMustComboBox_6()) return false;

            return true;
        }

        /// <summary>
        /// Requires a mapping other than the "*" entry at index 0 for fifteen fields, checked in a
        /// fixed order; the first unmapped one shows a message naming it and returns false. The
        /// separate time column cmbMk_ordtime_detail_6 is not among them, and IsValidDataType_6
        /// falls back to a 00:00:00 time when that cell does not parse.
        /// </summary>
        bool IsValidMustComboBox_6()
        {
            if (cmbMk_siteordno_6.SelectedIndex == 0)
            {
                // Each message names the required field and asks for a field other than [ * ], and
                // every check below repeats the same pattern.
                MsgBox.ShowInformation("주문번호는 필수 입니다.\n" + "[ " + "*" + " ]" + "이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_ordno_6.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상세주문번호는 필수 입니다.\n" + "[ " + "*" + " ]" + "이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_buyname_6.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자는 필수 입니다.\n" + "[ " + "*" + " ]" + "이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_buytelno_6.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자연락처는 필수 입니다.\n" + "[ " + "*" + " ]" + "이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_sitepcode_6.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품번호는 필수 입니다.\n" + "[ " + "*" + " ]" + "이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_pname_6.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품명은 필수 입니다.\n" + "[ " + "*" + " ]" + "이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_price_6.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("판매가는 필수 입니다.\n" + "[ " + "*" + " ]" + "이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_qnt_6.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("판매수량은 필수 입니다.\n" + "[ " + "*" + " ]" + "이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_delprice_6.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송비는 필수 입니다.\n" + "[ " + "*" + " ]" + "이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_total_6.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("구매금액은 필수 입니다.\n" + "[ " + "*" + " ]" + "이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_ordtime_6.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문일은 필수 입니다.\n" + "[ " + "*" + " ]" + "이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_receivname_6.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자는 필수 입니다.\n" + "[ " + "*" + " ]" + "이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_receivtelno_6.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("전화번호는 필수 입니다.\n" + "[ " + "*" + " ]" + "이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_delzip_6.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("우편번호는 필수 입니다.\n" + "[ " + "*" + " ]" + "이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_deladdr_6.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주소는 필수 입니다.\n" + "[ " + "*" + " ]" + "이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            return true;
        }

       /// <summary>
       /// Dates are checked before rows are built, so a failed date check returns before LoadBase
       /// runs or the progress dialog opens.
       /// </summary>
       bool IsValidExcelData_6()
        {
            if (!IsValidDealDate_6())
                return false;
            if (!IsValidDataType_6()) return false;

            return true;
        }

       /// <summary>
       /// Builds flow-6 rows like IsValidDataType_5, but the site name and inflow_type come from
       /// cmbCompare, more columns are mapped, and the order date and order time come from two
       /// separate columns. Nothing in the loop sets b to false, so the method returns false only
       /// when LoadBase fails.
       /// </summary>
       bool IsValidDataType_6()
        {
            bool b = true;

            // As in flow 5, LoadBase runs first so that a failure leaves no progress dialog open.
            if (!LoadBase()) return false;

            double i = double.Parse(m_toIndex.ToString());
            ProgressDialog p = new ProgressDialog();
            string cmp = string.Empty;

            cmp = "대기매출";

            p.Show(Owner, cmp + Properties.Resources.Str04407, i);

            // The same inclusive range is used as in flow 5, with one progress step per grid row.
            for (int n = m_fromIndex - 1; n < m_toIndex; n++)
            {
                p.Increase();

                // A new table object is made per row and is used only to create the new row from
                // m_dtTableDet.
                m_dbDet = new MarsaSaleStayTable(GVar.Db);

                string dealdate = string.Empty; // 발주일
                string mk_site = string.Empty; // 거래처
                string mk_pname = string.Empty; // 상품명
                string mk_opname = string.Empty; // 옵션명
                string mk_ordtime = string.Empty; // 주문시간
                string mk_paytime = string.Empty; // 결제시간
                string mk_coltime = string.Empty; // 집하시간
                double mk_qnt = 0; // 수량
                double mk_total = 0; // 총판매금액
                string mk_buyid = string.Empty; // 주문자아이디
                string mk_buyname = string.Empty; // 주문자명
                string mk_buytelno = string.Empty; // 주문자 연락처
                string mk_buyhpno = string.Empty; // 주문자 핸드폰
                string mk_receivname = string.Empty; // 수령자명
                string mk_receivtelno = string.Empty; // 수령자연락처
                string mk_receivhpno = string.Empty; // 수령자핸드폰
                string mk_deltype = string.Empty; // 배송구분
                double mk_delprice = 0; // 배송비
                string mk_delzip = string.Empty; // 배송지우편번호
                string mk_deladdr = string.Empty; // 배송지주소
                string mk_deladdr_m = string.Empty; // 배송지주소1
                string mk_deladdr_d = string.Empty; // 배송지주소2
                string mk_delmsg = string.Empty; // 배송메시지
                string mk_delname = string.Empty; // 배송인
                string mk_invoice = string.Empty; // 송장번호
                string mk_caution = string.Empty; // 메모
                string mk_ordno = string.Empty; // 주문번호
                string mk_pcode = string.Empty; // 상품코드
                string mk_sitecode = string.Empty; // 거래처코드
                string mk_siteordno = string.Empty; // 거래처주문번호
                string mk_sitepcode = string.Empty; // 거래처상품코드
                string mk_add = string.Empty; // 추가금액
                double mk_opprice = 0; // 옵션금액 (구매가의 세후금액)
                double mk_addprice = 0; //추가금액 (배송비의 세후금액)
                double mk_price = 0; // 판매가
                double mk_amount = 0; // 구매가

                string returnValue = string.Empty;

                // Only cmbCompare index 7 picks the first literal and every other index picks the
                // second; the same index is later stored as inflow_type, so rows imported with
                // index 7 get inflow_type 7.
                if (cmbCompare.SelectedIndex == 7)
                    mk_site = "온누리남양";
                else
                    mk_site = "온통대전";

                // These columns are among those IsValidMustComboBox_6 requires, so they are read
                // without the > 0 guard used for the optional ones.
                mk_siteordno = ((dataGridExcel.GetCellValue(n,
                                                    dataGridExcel.Columns[cmbMk_siteordno_6.SelectedIndex]))).ToString();
                mk_ordno = ((dataGridExcel.GetCellValue(n,
                                                    dataGridExcel.Columns[cmbMk_ordno_6.SelectedIndex]))).ToString();
                mk_buyname = ((dataGridExcel.GetCellValue(n,
                                                    dataGridExcel.Columns[cmbMk_buyname_6.SelectedIndex]))).ToString();
                mk_buytelno = ((dataGridExcel.GetCellValue(n,
                                                    dataGridExcel.Columns[cmbMk_buytelno_6.SelectedIndex]))).ToString();
                mk_sitepcode = ((dataGridExcel.GetCellValue(n,
                                                dataGridExcel.Columns[cmbMk_sitepcode_6.SelectedIndex]))).ToString();
                mk_pname = ((dataGridExcel.GetCellValue(n,
                                                dataGridExcel.Columns[cmbMk_pname_6.SelectedIndex]))).ToString();
                mk_opname = ((dataGridExcel.GetCellValue(n,
                                                dataGridExcel.Columns[cmbMk_opname_6.SelectedIndex]))).ToString();

                // Blank cells leave price, quantity, delivery fee and total at 0, as in flow 5,
                // and only non-blank text goes to GMod.ConvertToDouble.
                if (cmbMk_price_6.SelectedIndex > 0)
                {
                    string r_price = ((dataGridExcel.GetCellValue(n,
                                                 dataGridExcel.Columns[cmbMk_price_6.SelectedIndex]))).ToString();

                    if (r_price != "") mk_price = GMod.ConvertToDouble(r_price);
                }
                if (cmbMk_qnt_6.SelectedIndex > 0)
                {
                    string r_qnt = ((dataGridExcel.GetCellValue(n,
                                                 dataGridExcel.Columns[cmbMk_qnt_6.SelectedIndex]))).ToString();

                    if (r_qnt != "") mk_qnt = GMod.ConvertToDouble(r_qnt);
                }
                if (cmbMk_delprice_6.SelectedIndex > 0)
                {
                    string r_delprice = ((dataGridExcel.GetCellValue(n,
                                               dataGridExcel.Columns[cmbMk_delprice_6.SelectedIndex]))).ToString();

                    if (r_delprice != "") mk_delprice = GMod.ConvertToDouble(r_delprice);
                }
                if (cmbMk_total_6.SelectedIndex > 0)
                {
                    string r_total = ((dataGridExcel.GetCellValue(n,
                                                 dataGridExcel.Columns[cmbMk_total_6.SelectedIndex]))).ToString();

                    if (r_total != "") mk_total = GMod.ConvertToDouble(r_total);
                }

                // DateTime.Parse reads the order-date cell with the current culture and throws
                // FormatException on text it cannot read; only the date part is kept, so any time
                // in this cell is dropped.
                dealdate = DateTime.Parse(((dataGridExcel.GetCellValue(n, dataGridExcel.Columns[cmbMk_ordtime_6.SelectedIndex]))).ToString()).ToString("yyyy-MM-dd");

                // The time comes from its own column, and its text is joined to dealdate below
                // rather than being stored directly.
                mk_ordtime = ((dataGridExcel.GetCellValue(n,
                                                 dataGridExcel.Columns[cmbMk_ordtime_detail_6.SelectedIndex]))).ToString();

                DateTime wDtHD;
                // The time column is joined to dealdate and may be "H:mm:ss" or "H:mm", for
                // example "09:05:00" or "9:05". Any other form keeps dealdate with a 00:00:00 time.
                if (!DateTime.TryParseExact(dealdate + " " + mk_ordtime, new string[] { "yyyy-MM-dd H:mm:ss", "yyyy-MM-dd H:mm" }, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out wDtHD))
                    wDtHD = DateTime.ParseExact(dealdate, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                // The fallback parse reads back dealdate, which was just written in the same
                // yyyy-MM-dd pattern, and the stored value is normalised to two-digit hours, so
                // 9:05 is stored as 09:05:00.
                mk_ordtime = wDtHD.ToString("yyyy-MM-dd HH:mm:ss");
                // The delivery message and the sender name are optional and stay empty strings
                // when their combos are at the "*" entry.
                if (cmbMk_delmsg_6.SelectedIndex > 0)
                {
                    mk_delmsg = ((dataGridExcel.GetCellValue(n,
                                                        dataGridExcel.Columns[cmbMk_delmsg_6.SelectedIndex]))).ToString();
                }
                if (cmbMk_delname_6.SelectedIndex > 0)
                {
                    mk_delname = ((dataGridExcel.GetCellValue(n,
                                                        dataGridExcel.Columns[cmbMk_delname_6.SelectedIndex]))).ToString();
                }
                if (cmbMk_delprice_6.SelectedIndex > 0)
                {
                    mk_invoice = ((dataGridExcel.GetCellValue(n,
                                                   dataGridExcel.Columns[cmbMk_invoice_6.SelectedIndex]))).ToString();
                }
                mk_receivname = ((dataGridExcel.GetCellValue(n,
                                                    dataGridExcel.Columns[cmbMk_receivname_6.SelectedIndex]))).ToString();
                mk_receivtelno = ((dataGridExcel.GetCellValue(n,
                                                    dataGridExcel.Columns[cmbMk_receivtelno_6.SelectedIndex]))).ToString();
                mk_delzip = ((dataGridExcel.GetCellValue(n,
                                                    dataGridExcel.Columns[cmbMk_delzip_6.SelectedIndex]))).ToString();
                mk_deladdr = ((dataGridExcel.GetCellValue(n,
                                                    dataGridExcel.Columns[cmbMk_deladdr_6.SelectedIndex]))).ToString();

                // As in flow 5, m_dtRowDet is reassigned on every pass and ends up referring to
                // the row built from the last grid row.
                m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);

                m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;
                m_dtRowDet["inflow_type"] = cmbCompare.SelectedIndex;
                m_dtRowDet["dealdate"] = dealdate; // 발주일
                m_dtRowDet["mk_site"] = mk_site; // 거래처
                m_dtRowDet["mk_pname"] = mk_pname; // 상품명
                m_dtRowDet["mk_opname"] = mk_opname; // 옵션명
                m_dtRowDet["mk_ordtime"] = mk_ordtime; // 주문시간
                // Pay time and collection time are not read in this flow either, so these guarded
                // writes are skipped.
                if (mk_paytime != "") m_dtRowDet["mk_paytime"] = mk_paytime; // 결제시간
                if (mk_coltime != "") m_dtRowDet["mk_coltime"] = mk_coltime; // 집하시간
                m_dtRowDet["mk_qnt"] = mk_qnt; // 수량
                m_dtRowDet["mk_total"] = mk_total; // 총판매금액
                m_dtRowDet["mk_buyid"] = mk_buyid; // 주문자아이디
                m_dtRowDet["mk_buyname"] = mk_buyname; // 주문자명
                m_dtRowDet["mk_buytelno"] = mk_buytelno; // 주문자 연락처
                m_dtRowDet["mk_buyhpno"] = mk_buyhpno; // 주문자 핸드폰
                m_dtRowDet["mk_receivname"] = mk_receivname; // 수령자명
                // mk_receivhpno is never read in this flow, so the mobile column takes
                // mk_receivtelno and both phone columns hold the same value, which is empty when
                // the telephone cell is blank.
                if (mk_receivtelno == "")
                    m_dtRowDet["mk_receivtelno"] = mk_receivhpno; // 수령자연락처
                else
                    m_dtRowDet["mk_receivtelno"] = mk_receivtelno; // 수령자연락처
                if (mk_receivhpno == "")
                    m_dtRowDet["mk_receivhpno"] = mk_receivtelno; // 수령자핸드폰
                else
                    m_dtRowDet["mk_receivhpno"] = mk_receivhpno; // 수령자핸드폰
                m_dtRowDet["mk_deltype"] = mk_deltype; // 배송구분
                m_dtRowDet["mk_delprice"] = mk_delprice; // 배송비
                // The address is split through out parameters before the address columns are
                // written, as in flow 5.
                AddrSeparation2(mk_deladdr, out mk_deladdr_m, out mk_deladdr_d);
                m_dtRowDet["mk_delzip"] = mk_delzip; // 배송지우편번호
                m_dtRowDet["mk_deladdr"] = mk_deladdr; // 배송지주소
                m_dtRowDet["mk_deladdr_m"] = mk_deladdr_m; // 배송지주소1
                m_dtRowDet["mk_deladdr_d"] = mk_deladdr_d; // 배송지주소2
                m_dtRowDet["mk_delmsg"] = mk_delmsg; // 배송메시지
                m_dtRowDet["mk_delname"] = mk_delname; // 배송인
                m_dtRowDet["mk_invoice"] = mk_invoice; // 송장번호
                m_dtRowDet["mk_caution"] = mk_caution; // 메모
                // Fields not read in this flow, such as mk_buyid, mk_deltype, mk_caution,
                // mk_pcode, mk_sitecode, mk_opprice and mk_amount, are written with their initial
                // empty string or 0.
                m_dtRowDet["mk_ordno"] = mk_ordno; // 주문번호
                m_dtRowDet["mk_pcode"] = mk_pcode; // 상품코드
                m_dtRowDet["mk_sitecode"] = mk_sitecode; // 거래처코드
                m_dtRowDet["mk_siteordno"] = mk_siteordno; // 거래처주문번호
                m_dtRowDet["mk_sitepcode"] = mk_sitepcode; // 거래처상품코드
                m_dtRowDet["mk_add"] = mk_add; // 추가금액
                m_dtRowDet["mk_opprice"] = mk_opprice; // 옵션금액 (구매가의 세후금액)
                m_dtRowDet["mk_addprice"] = mk_addprice; // 추가금액 (배송비의 세후금액)
                m_dtRowDet["mk_price"] = mk_price; // 판매가
                m_dtRowDet["mk_amount"] = mk_amount; // 구매가
            }

            p.Close();

            // Reaching this point means every row in the range was mapped without an exception, so
            // the result is true.
            return b;
        }
    }
}
