/*
 * Turns rows of the sheet shown in dataGridExcel into pending-sale rows for two mall layouts, and
 * holds the control check for a third. For each field, the grid column is picked by a per-layout
 * combo box whose SelectedIndex is used directly as the column index; index 0 is the "[ * ]"
 * placeholder. For layout 18, IsValidControls_18 checks the file, the row range and the required
 * combos first. IsValidExcelData_18 then checks the three timestamp columns before
 * IsValidDataType_18 parses them. Both data-type methods call LoadBase, show a progress dialog,
 * then fill one new m_dtTableDet row per grid row through the shared m_dbDet and m_dtRowDet
 * fields.
 */
using System;
using System.Data.OleDb;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;
using Oracle.ManagedDataAccess.Client;

namespace J3Main
{
    /// <summary>
    /// 마르샤대기매출 가져오기
    /// </summary>
    public partial class BramezaSaleStayImportUC : MdiChildCommon
    {

        #region// 유효성 체크: bool IsValidDataType_17()<마르샤대기가져오기<타향골>
        // 마르샤 대기매출 가져오기<타향골>
        bool IsValidDataType_17()
        {
            // Only LoadBase can make this method return false; nothing in the row loop changes
            // result.
            bool result = true;

            // LoadBase runs before the progress dialog is created, so a failure here returns
            // without showing or needing to close a dialog.
            if (!LoadBase())
            {
                return false;
            }

            // The dialog maximum is the end index m_toIndex converted to double, and pd.Increase
            // is called once per processed row.
            double max = double.Parse(m_toIndex.ToString());

            ProgressDialog pd = new ProgressDialog();

            string sProgressMsg = string.Empty;
            sProgressMsg = "대기매출";
            pd.Show(this.Owner, sProgressMsg + Properties.Resources.Str04407, max);

            // m_fromIndex is a 1-based inclusive start and m_toIndex a 1-based inclusive end,
            // while i is the 0-based grid row index; for example from 3 and to 5 give i = 2, 3, 4,
            // which is three rows.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                pd.Increase();

                // All locals are reset for each row, so a field this layout never reads is written
                // below as an empty string or 0 rather than as a value left over from the previous
                // row.
                string sDealdate             = string.Empty; //매출일자
                string sMk_ordtime           = string.Empty; //주문일시
                string sMk_paytime           = string.Empty; //결제일시 
                string sMk_coltime           = string.Empty; //주문접수일시
                string sMk_site              = string.Empty; //제휴쇼핑몰
                string sMk_pname             = string.Empty; //제품명
                string sMk_pcode             = string.Empty; //제품상세코드
                string sMk_opname            = string.Empty; //옵션명 
                double dMk_qnt               = 0;            //주문수량
                double dMk_total             = 0;            //총 판매금액
                string sMk_buyid             = string.Empty; //구매자ID
                string sMk_buyname           = string.Empty; //구매자명
                string sMk_buytelno          = string.Empty; //구매자전화번호
                string sMk_buyhpno           = string.Empty; //구매자핸드폰번호
                string sMk_receivname        = string.Empty; //받는분명
                string sMk_receivtelno       = string.Empty; //받는분전화번호
                string sMk_receivhpno        = string.Empty; //받는분핸드폰번호
                string sMk_deltype           = string.Empty; //배송유형
                double dMk_delprice          = 0;            //배송비
                string sMk_delzip            = string.Empty; //수령지우편
                string sMk_deladdr           = string.Empty; //수령지주소
                string sMk_deladdr_m         = string.Empty; //수령지주소_도로명 
                string sMk_deladdr_d         = string.Empty; //수령지주소_상세주소
                string sMk_delmsg            = string.Empty; //배송메시지
                string sMk_delname           = string.Empty; //배송완료자명
                string sMk_invoice           = string.Empty; //송장번호
                string sMk_caution           = string.Empty; //비고
                string sMk_ordno             = string.Empty; //주문번호
                string sMk_sitecode          = string.Empty; //스마트스토어 == 옥션 일반몰 일 때만 쓰임
                string sMk_siteordno         = string.Empty; //제휴쇼핑몰 주문번호
                string sMk_sitepcode         = string.Empty; //제휴쇼핑몰 상품번호
                string sMk_add               = string.Empty; //추가 옵션
                double dMk_opprice           = 0;            //추가 옵션 금액
                double dMk_addprice          = 0;            //배송비 + 도선료 + 입점료 + 제주추가
                double dMk_price             = 0;            //고객 구매 금액 (추가 옵션 금액 + 주문 수량 당 금액)
                double dMk_amount            = 0;            //입금액 (고객 결제 금액 (추가 옵션 금액 + 주문 수량 당 금액 - 할인금액))

                // A new MarsaSaleStayTable over GVar.Db is created for every row and stored in the
                // m_dbDet field, so after the loop that field holds the object from the last row.
                m_dbDet = new DbObject.MarsaSaleStayTable(GVar.Db);

                // Every row of this layout gets the same fixed mall name in mk_site; the sheet has
                // no site column here.
                sMk_site = "타향골(고향사랑)";
                // The order number combo is read with no SelectedIndex check, so its value is
                // taken as whatever column the combo points at.
                sMk_siteordno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_siteordno_17.SelectedIndex]).ToString();

                // None of the three timestamps comes from the sheet in this layout: the sale date
                // is today and the order and collection times are the current clock, so rows
                // imported together share them.
                sDealdate = DateTime.Now.ToString("yyyy-MM-dd");                
                sMk_ordtime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                sMk_coltime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");           
                // The buyer name and phone, product name and product number are read with no
                // SelectedIndex check, unlike quantity, price and delivery message below.
                sMk_buyname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buyname_17.SelectedIndex]).ToString();
                sMk_buyhpno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buyhpno_17.SelectedIndex]).ToString();
                sMk_pname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_pname_17.SelectedIndex]).ToString();
                sMk_sitepcode = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_sitepcode_17.SelectedIndex]).ToString();

                // Quantity is read only when a real column is chosen and the cell is not empty;
                // otherwise dMk_qnt stays 0 and 0 is written to mk_qnt.
                if (cmbMk_qnt_17.SelectedIndex > 0)
                {
                    string sMk_qnt = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_qnt_17.SelectedIndex]).ToString();
                    if (sMk_qnt != "")
                        dMk_qnt = GMod.ConvertToDouble(sMk_qnt);
                }

                // Price follows the same rule as quantity: with no column chosen or an empty cell,
                // mk_price is written as 0.
                if (cmbMk_price_17.SelectedIndex > 0)
                {
                    string sMk_price = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_price_17.SelectedIndex]).ToString();
                    if (sMk_price != "")
                        dMk_price = GMod.ConvertToDouble(sMk_price);
                }

                sMk_receivname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivname_17.SelectedIndex]).ToString();
                sMk_receivhpno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivhpno_17.SelectedIndex]).ToString();
                // Hyphens are removed from the postal code, so "123-45" is stored as "12345".
                sMk_delzip = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delzip_17.SelectedIndex]).ToString().Replace("-", ""); ;
                sMk_deladdr = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_deladdr_17.SelectedIndex]).ToString();
                // The delivery message is optional: with the placeholder selected, mk_delmsg gets
                // an empty string.
                if (cmbMk_delmsg_17.SelectedIndex > 0)
                    sMk_delmsg = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delmsg_17.SelectedIndex]).ToString();

                // Each grid row gets its own row object from m_dbDet for m_dtTableDet, kept in the
                // m_dtRowDet field while its columns are filled.
                m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);

                // input_type is set to the same constant for every row of both layouts in this
                // file.
                m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;

                // The inflow type 17 matches the _17 suffix of the combos and methods used for
                // this layout.
                m_dtRowDet["inflow_type"] = 17; //유입구분
                m_dtRowDet["dealdate"] = sDealdate; //매출일자 
                m_dtRowDet["mk_site"] = sMk_site; //제휴몰명
                m_dtRowDet["mk_pname"] = sMk_pname; //제품명
                m_dtRowDet["mk_opname"] = sMk_opname; //옵션명                

                // sMk_ordtime and sMk_coltime are always set from DateTime.Now above, so these two
                // assignments always run; sMk_paytime stays empty, so mk_paytime is left as the
                // new row provides it.
                if (sMk_ordtime != "")
                    m_dtRowDet["mk_ordtime"] = sMk_ordtime; //주문일시

                if (sMk_paytime != "")
                    m_dtRowDet["mk_paytime"] = sMk_paytime; //결제일시

                if (sMk_coltime != "")
                    m_dtRowDet["mk_coltime"] = sMk_coltime; //주문접수일시


                // mk_total, mk_buyid, mk_buytelno, mk_deltype, mk_delprice and the later ordno,
                // pcode, sitecode, add, opprice, addprice and amount columns are written with
                // their initial empty or zero values because this layout reads no column for them.
                m_dtRowDet["mk_qnt"] = dMk_qnt; //주문수량
                m_dtRowDet["mk_total"] = dMk_total; //총 판매금액
                m_dtRowDet["mk_buyid"] = sMk_buyid; //구매자ID
                m_dtRowDet["mk_buyname"] = sMk_buyname; //구매자명
                m_dtRowDet["mk_buytelno"] = sMk_buytelno; //구매자전화번호
                m_dtRowDet["mk_buyhpno"] = sMk_buyhpno; //구매자핸드폰번호
                m_dtRowDet["mk_receivname"] = sMk_receivname; //받는분
                // sMk_receivtelno is never read from the sheet here, so it is always empty and
                // mk_receivtelno always receives the mobile number instead.
                if (sMk_receivtelno == "")
                {
                    m_dtRowDet["mk_receivtelno"] = sMk_receivhpno; //받는분전화번호
                }
                else
                {
                    m_dtRowDet["mk_receivtelno"] = sMk_receivtelno; //받는분전화번호
                }

                // The mobile column falls back to the phone column when empty; since the phone is
                // always empty here, an empty mobile number leaves both columns empty, and a
                // filled one puts the same number in both.
                if (sMk_receivhpno == "")
                {
                    m_dtRowDet["mk_receivhpno"] = sMk_receivtelno; //받는분핸드폰번호
                }
                else
                {
                    m_dtRowDet["mk_receivhpno"] = sMk_receivhpno; //받는분핸드폰번호
                }

                m_dtRowDet["mk_deltype"] = sMk_deltype; //배송유형
                m_dtRowDet["mk_delprice"] = dMk_delprice; //배송비

                // AddrSeparation2 splits the full address into the road part and the detail part;
                // the unsplit address is still stored in mk_deladdr alongside them.
                AddrSeparation2(sMk_deladdr, out sMk_deladdr_m, out sMk_deladdr_d);
                m_dtRowDet["mk_delzip"] = sMk_delzip;//수령지우편
                m_dtRowDet["mk_deladdr"] = sMk_deladdr; //수령지주소
                m_dtRowDet["mk_deladdr_m"] = sMk_deladdr_m; //수령지주소_도로명
                m_dtRowDet["mk_deladdr_d"] = sMk_deladdr_d; //수령지주소_상세주소

                m_dtRowDet["mk_delmsg"] = sMk_delmsg; //배송메시지
                m_dtRowDet["mk_delname"] = sMk_delname; //배송완료자명
                m_dtRowDet["mk_invoice"] = sMk_invoice; //송장번호
                m_dtRowDet["mk_caution"] = sMk_caution; //비고
                m_dtRowDet["mk_ordno"] = sMk_ordno; //주문번호
                m_dtRowDet["mk_pcode"] = sMk_pcode; //제품상세코드
                m_dtRowDet["mk_sitecode"] = sMk_sitecode; //스마트스토어 == 옥션 일반몰 일 때만 쓰임
                m_dtRowDet["mk_siteordno"] = sMk_siteordno; //제휴쇼핑몰 주문번호
                m_dtRowDet["mk_sitepcode"] = sMk_sitepcode; //제휴쇼핑몰 상품번호
                m_dtRowDet["mk_add"] = sMk_add; //추가 옵션
                m_dtRowDet["mk_opprice"] = dMk_opprice; //추가 옵션 금액
                m_dtRowDet["mk_addprice"] = dMk_addprice; //배송비 + 도선료 + 입점료 + 제주추가
                m_dtRowDet["mk_price"] = dMk_price; //고객 구매 금액 (추가 옵션 금액 + 주문 수량 당 금액)
                m_dtRowDet["mk_amount"] = dMk_amount; //입금액 (고객 결제 금액 (추가 옵션 금액 + 주문 수량 당 금액 - 할인금액))    

            }

            // The dialog is closed after the loop finishes; an exception inside the loop would
            // leave it open.
            pd.Close();
            // Rows are not rejected here, so this returns true whenever LoadBase succeeded.
            return result;

        }
        #endregion

        #region// 유효성 체크1: bool IsValidControls_18()<마르샤대기가져오기1><떠리몰>
        //마르샤 대기매출 가져오기 시작<떠리몰>
        bool IsValidControls_18()
        {
            // The gates run in a fixed order (file, row range, required combos) and stop at the
            // first failure, so a later check is never reached when an earlier one fails.
            if (!IsValidExcelFile()) return false;
            if (!IsValidRange()) return false;
            if (!IsValidMustComboBox_18()) return false;

            return true;
        }

        /// <summary>
        /// Each required combo must point at a real column rather than the placeholder at index 0;
        /// the checks run in a fixed order, and only the first missing field is reported before
        /// returning false.
        /// </summary>
        bool IsValidMustComboBox_18()
        {

            // The delivery message and delivery name combos are not checked here, which is why
            // IsValidDataType_18 reads them only when their index is above 0.
            if (cmbMk_siteordno_18.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_buyname_18.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }


            if (cmbMk_buyhpno_18.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자연락처는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_sitepcode_18.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_pname_18.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            // The option name is required for this layout, unlike layout 17, where mk_opname is
            // always empty.
            if (cmbMk_opname_18.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("옵션명:옵션값은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_qnt_18.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_price_18.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("판매가(할인적용가)는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_receivname_18.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_receivhpno_18.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자연락처는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_delzip_18.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("우편번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_deladdr_18.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            // The three timestamp combos are required because IsValidDataType_18 reads and parses
            // them with no SelectedIndex check.
            if (cmbMk_ordtime_18.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문일시는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_paytime_18.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("결제일시는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_coltime_18.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문접수일시는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            // Reaching here means all fifteen required combos point at real columns.
            return true;
        }
        #endregion

        #region// 유효성 체크2: bool IsValidExcelData_18()<마르샤대기가져오기2><떠리몰>
        /// <summary>
        /// Runs after IsValidControls_18 has passed, since both checks below read the columns that
        /// the required combos select.
        /// </summary>
        bool IsValidExcelData_18()
        {
            // The date check must come first: IsValidDataType_18 calls DateTime.Parse on the same
            // three columns, so they are checked with IsDate before that parse.
            if (!IsValidDealDate_18()) return false;
            if (!IsValidDataType_18()) return false;
            return true;
        }
        #endregion

        #region// 유효성 체크3: bool IsValidDataType_18()<마르샤대기가져오기3><떠리몰>
        /// <summary>
        /// Despite the region label, this method only checks that the order, payment and collection
        /// timestamp cells of each row in range are dates; it writes nothing.
        /// </summary>
        bool IsValidDealDate_18()
        {

            bool result = true;
            string sBaseDate = string.Empty;

            // Uses the same 1-based m_fromIndex to m_toIndex range as the data-type methods, so
            // both see the same rows.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                // The SelectedIndex guards are always true after IsValidMustComboBox_18, which
                // requires all three timestamp combos.
                if (cmbMk_ordtime_18.SelectedIndex > 0)
                {
                    string sMk_ordtime = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_ordtime_18.SelectedIndex]).ToString();
                    // A run of 14 digits in the form yyyyMMddHHmmss is rewritten to "yyyy-MM-dd
                    // HH:mm:ss"; a value that already has separators holds no such run and passes
                    // through unchanged.
                    sMk_ordtime = System.Text.RegularExpressions.Regex.Replace(sMk_ordtime, @"(\d{4})(\d{2})(\d{2})(\d{2})(\d{2})(\d{2})", "$1-$2-$3 $4:$5:$6");
                    DateTime dMk_ordtime = default(DateTime);
                    // IsDate fills dMk_ordtime by ref, but the parsed value is discarded; only
                    // pass or fail matters here.
                    if (!IsDate(sMk_ordtime, ref dMk_ordtime))
                    {
                        result = false;
                        // The bad cell is logged as a data error with its 0-based row index and
                        // the combo that chose the column, and the method returns at once, so
                        // later fields and rows are not checked.
                        AddLog(ImportErrorType.DATA, i, cmbMk_ordtime_18);
                        return result;
                    }
                }

                if (cmbMk_paytime_18.SelectedIndex > 0)
                {
                    // The payment time goes through the same 14-digit rewrite and IsDate check as
                    // the order time.
                    string sMk_paytime = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_paytime_18.SelectedIndex]).ToString();
                    sMk_paytime = System.Text.RegularExpressions.Regex.Replace(sMk_paytime, @"(\d{4})(\d{2})(\d{2})(\d{2})(\d{2})(\d{2})", "$1-$2-$3 $4:$5:$6");
                    DateTime dMk_paytime = default(DateTime);
                    if (!IsDate(sMk_paytime, ref dMk_paytime))
                    {
                        result = false;
                        AddLog(ImportErrorType.DATA, i, cmbMk_paytime_18);
                        return result;
                    }
                }

                if (cmbMk_coltime_18.SelectedIndex > 0)
                {
                    // The collection time is checked the same way; a failure here is logged
                    // against cmbMk_coltime_18.
                    string sMk_coltime = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_coltime_18.SelectedIndex]).ToString();
                    sMk_coltime = System.Text.RegularExpressions.Regex.Replace(sMk_coltime, @"(\d{4})(\d{2})(\d{2})(\d{2})(\d{2})(\d{2})", "$1-$2-$3 $4:$5:$6");
                    DateTime dMk_coltime = default(DateTime);
                    if (!IsDate(sMk_coltime, ref dMk_coltime))
                    {
                        result = false;
                        AddLog(ImportErrorType.DATA, i, cmbMk_coltime_18);
                        return result;
                    }
                }
            }

            // Returns true only when every timestamp in every row of the range passed IsDate.
            return result;
        }

        /// <summary>
        /// Follows the same per-row pattern as IsValidDataType_17, but reads the three timestamps
        /// and the option name from the sheet and also reads an optional delivery name.
        /// </summary>
        bool IsValidDataType_18()
        {
            bool result = true;

            // Returns before the progress dialog is created when LoadBase fails.
            if (!LoadBase())
            {
                return false;
            }

            double max = double.Parse(m_toIndex.ToString());

            ProgressDialog pd = new ProgressDialog();

            string sProgressMsg = string.Empty;
            sProgressMsg = "대기매출";
            pd.Show(this.Owner, sProgressMsg + Properties.Resources.Str04407, max);

            // Same 1-based inclusive range as IsValidDealDate_18, which has already checked these
            // rows' timestamps.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                pd.Increase();

                string sDealdate             = string.Empty; //매출일자
                string sMk_ordtime           = string.Empty; //주문일시
                string sMk_paytime           = string.Empty; //결제일시 
                string sMk_coltime           = string.Empty; //주문접수일시
                string sMk_site              = string.Empty; //제휴쇼핑몰
                string sMk_pname             = string.Empty; //제품명
                string sMk_pcode             = string.Empty; //제품상세코드
                string sMk_opname            = string.Empty; //옵션명 
                double dMk_qnt               = 0;            //주문수량
                double dMk_total             = 0;            //총 판매금액
                string sMk_buyid             = string.Empty; //구매자ID
                string sMk_buyname           = string.Empty; //구매자명
                string sMk_buytelno          = string.Empty; //구매자전화번호
                string sMk_buyhpno           = string.Empty; //구매자핸드폰번호
                string sMk_receivname        = string.Empty; //받는분명
                string sMk_receivtelno       = string.Empty; //받는분전화번호
                string sMk_receivhpno        = string.Empty; //받는분핸드폰번호
                string sMk_deltype           = string.Empty; //배송유형
                double dMk_delprice          = 0;            //배송비
                string sMk_delzip            = string.Empty; //수령지우편
                string sMk_deladdr           = string.Empty; //수령지주소
                string sMk_deladdr_m         = string.Empty; //수령지주소_도로명 
                string sMk_deladdr_d         = string.Empty; //수령지주소_상세주소
                string sMk_delmsg            = string.Empty; //배송메시지
                string sMk_delname           = string.Empty; //배송완료자명
                string sMk_invoice           = string.Empty; //송장번호
                string sMk_caution           = string.Empty; //비고
                string sMk_ordno             = string.Empty; //주문번호
                string sMk_sitecode          = string.Empty; //스마트스토어 == 옥션 일반몰 일 때만 쓰임
                string sMk_siteordno         = string.Empty; //제휴쇼핑몰 주문번호
                string sMk_sitepcode         = string.Empty; //제휴쇼핑몰 상품번호
                string sMk_add               = string.Empty; //추가 옵션
                double dMk_opprice           = 0;            //추가 옵션 금액
                double dMk_addprice          = 0;            //배송비 + 도선료 + 입점료 + 제주추가
                double dMk_price             = 0;            //고객 구매 금액 (추가 옵션 금액 + 주문 수량 당 금액)
                double dMk_amount            = 0;            //입금액 (고객 결제 금액 (추가 옵션 금액 + 주문 수량 당 금액 - 할인금액))

                // A new table object replaces m_dbDet for every row, as in the layout 17 method.
                m_dbDet = new DbObject.MarsaSaleStayTable(GVar.Db);

                // Every row of this layout gets this fixed mall name in mk_site.
                sMk_site = "떠리몰";
                sMk_siteordno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_siteordno_18.SelectedIndex]).ToString();

                // Only the sale date is set to today here; the three times below come from the
                // sheet.
                sDealdate = DateTime.Now.ToString("yyyy-MM-dd");
                // The cell is rewritten by the same 14-digit regex used in IsValidDealDate_18,
                // parsed, and formatted back as "yyyy-MM-dd HH:mm:ss", so separated and all-digit
                // inputs end up in one format.
                sMk_ordtime = DateTime.Parse(System.Text.RegularExpressions.Regex.Replace(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_ordtime_18.SelectedIndex]).ToString(), @"(\d{4})(\d{2})(\d{2})(\d{2})(\d{2})(\d{2})", "$1-$2-$3 $4:$5:$6")).ToString("yyyy-MM-dd HH:mm:ss");
                sMk_paytime = DateTime.Parse(System.Text.RegularExpressions.Regex.Replace(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_paytime_18.SelectedIndex]).ToString(), @"(\d{4})(\d{2})(\d{2})(\d{2})(\d{2})(\d{2})", "$1-$2-$3 $4:$5:$6")).ToString("yyyy-MM-dd HH:mm:ss");
                sMk_coltime = DateTime.Parse(System.Text.RegularExpressions.Regex.Replace(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_coltime_18.SelectedIndex]).ToString(), @"(\d{4})(\d{2})(\d{2})(\d{2})(\d{2})(\d{2})", "$1-$2-$3 $4:$5:$6")).ToString("yyyy-MM-dd HH:mm:ss");
                sMk_buyname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buyname_18.SelectedIndex]).ToString();
                sMk_buyhpno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buyhpno_18.SelectedIndex]).ToString();
                sMk_pname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_pname_18.SelectedIndex]).ToString();
                // The option name comes from its required column, unlike layout 17, which leaves
                // it empty.
                sMk_opname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_opname_18.SelectedIndex]).ToString();
                sMk_sitepcode = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_sitepcode_18.SelectedIndex]).ToString();

                // Quantity and price stay 0 when their cell is empty, even though both combos are
                // required.
                if (cmbMk_qnt_18.SelectedIndex > 0)
                {
                    string sMk_qnt = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_qnt_18.SelectedIndex]).ToString();
                    if (sMk_qnt != "")
                        dMk_qnt = GMod.ConvertToDouble(sMk_qnt);
                }

                if (cmbMk_price_18.SelectedIndex > 0)
                {
                    string sMk_price = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_price_18.SelectedIndex]).ToString();
                    if (sMk_price != "")
                        dMk_price = GMod.ConvertToDouble(sMk_price);
                }

                sMk_receivname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivname_18.SelectedIndex]).ToString();
                sMk_receivhpno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivhpno_18.SelectedIndex]).ToString();
                // Hyphens are removed from the postal code, as in layout 17.
                sMk_delzip = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delzip_18.SelectedIndex]).ToString().Replace("-", "");
                sMk_deladdr = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_deladdr_18.SelectedIndex]).ToString();
                // The delivery message and delivery name are optional, so they are read only when
                // a real column is chosen; otherwise they are written as empty strings.
                if (cmbMk_delmsg_18.SelectedIndex > 0)
                    sMk_delmsg = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delmsg_18.SelectedIndex]).ToString();
                if (cmbMk_delname_18.SelectedIndex > 0)
                    sMk_delname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delname_18.SelectedIndex]).ToString();

                // The row for this grid line is taken from m_dbDet and held in m_dtRowDet while
                // its columns are filled.
                m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);

                m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;

                // The inflow type 18 matches the _18 suffix of this layout's combos and methods.
                m_dtRowDet["inflow_type"] = 18; //유입구분
                m_dtRowDet["dealdate"] = sDealdate; //매출일자 
                m_dtRowDet["mk_site"] = sMk_site; //제휴몰명
                m_dtRowDet["mk_pname"] = sMk_pname; //제품명
                m_dtRowDet["mk_opname"] = sMk_opname; //옵션명                

                // Each timestamp string is a formatted DateTime result, so it is never empty and
                // these three assignments always run.
                if (sMk_ordtime != "")
                    m_dtRowDet["mk_ordtime"] = sMk_ordtime; //주문일시

                if (sMk_paytime != "")
                    m_dtRowDet["mk_paytime"] = sMk_paytime; //결제일시

                if (sMk_coltime != "")
                    m_dtRowDet["mk_coltime"] = sMk_coltime; //주문접수일시


                // As in layout 17, total, buyer ID and phone, delivery type and price, and the
                // later code and amount columns have no source column and are written as empty or
                // 0.
                m_dtRowDet["mk_qnt"] = dMk_qnt; //주문수량
                m_dtRowDet["mk_total"] = dMk_total; //총 판매금액
                m_dtRowDet["mk_buyid"] = sMk_buyid; //구매자ID
                m_dtRowDet["mk_buyname"] = sMk_buyname; //구매자명
                m_dtRowDet["mk_buytelno"] = sMk_buytelno; //구매자전화번호
                m_dtRowDet["mk_buyhpno"] = sMk_buyhpno; //구매자핸드폰번호
                m_dtRowDet["mk_receivname"] = sMk_receivname; //받는분
                // sMk_receivtelno is never read in this layout either, so mk_receivtelno always
                // takes the mobile number.
                if (sMk_receivtelno == "")
                {
                    m_dtRowDet["mk_receivtelno"] = sMk_receivhpno; //받는분전화번호
                }
                else
                {
                    m_dtRowDet["mk_receivtelno"] = sMk_receivtelno; //받는분전화번호
                }

                // With the mobile number empty, the fallback is the always-empty phone value, so
                // both receiver columns end up empty.
                if (sMk_receivhpno == "")
                {
                    m_dtRowDet["mk_receivhpno"] = sMk_receivtelno; //받는분핸드폰번호
                }
                else
                {
                    m_dtRowDet["mk_receivhpno"] = sMk_receivhpno; //받는분핸드폰번호
                }

                m_dtRowDet["mk_deltype"] = sMk_deltype; //배송유형
                m_dtRowDet["mk_delprice"] = dMk_delprice; //배송비

                // Splits the address into the road part and the detail part for mk_deladdr_m and
                // mk_deladdr_d, while the full text still goes to mk_deladdr.
                AddrSeparation2(sMk_deladdr, out sMk_deladdr_m, out sMk_deladdr_d);
                m_dtRowDet["mk_delzip"] = sMk_delzip;//수령지우편
                m_dtRowDet["mk_deladdr"] = sMk_deladdr; //수령지주소
                m_dtRowDet["mk_deladdr_m"] = sMk_deladdr_m; //수령지주소_도로명
                m_dtRowDet["mk_deladdr_d"] = sMk_deladdr_d; //수령지주소_상세주소

                m_dtRowDet["mk_delmsg"] = sMk_delmsg; //배송메시지
                m_dtRowDet["mk_delname"] = sMk_delname; //배송완료자명
                m_dtRowDet["mk_invoice"] = sMk_invoice; //송장번호
                m_dtRowDet["mk_caution"] = sMk_caution; //비고
                m_dtRowDet["mk_ordno"] = sMk_ordno; //주문번호
                m_dtRowDet["mk_pcode"] = sMk_pcode; //제품상세코드
                m_dtRowDet["mk_sitecode"] = sMk_sitecode; //스마트스토어 == 옥션 일반몰 일 때만 쓰임
                m_dtRowDet["mk_siteordno"] = sMk_siteordno; //제휴쇼핑몰 주문번호
                m_dtRowDet["mk_sitepcode"] = sMk_sitepcode; //제휴쇼핑몰 상품번호
                m_dtRowDet["mk_add"] = sMk_add; //추가 옵션
                m_dtRowDet["mk_opprice"] = dMk_opprice; //추가 옵션 금액
                m_dtRowDet["mk_addprice"] = dMk_addprice; //배송비 + 도선료 + 입점료 + 제주추가
                m_dtRowDet["mk_price"] = dMk_price; //고객 구매 금액 (추가 옵션 금액 + 주문 수량 당 금액)
                m_dtRowDet["mk_amount"] = dMk_amount; //입금액 (고객 결제 금액 (추가 옵션 금액 + 주문 수량 당 금액 - 할인금액))    

            }

            // Closed only after every row is processed; any rejection has to happen before this
            // method is called.
            pd.Close();
            // Returns true whenever LoadBase succeeded, because no row sets result to false.
            return result;

        }

        #endregion

        #region// 유효성 체크1: bool IsValidControls_19()<마르샤대기가져오기1>
        //마르샤 대기매출 가져오기 시작
        bool IsValidControls_19()
        {
            // Uses the same gate order as IsValidControls_18 and ends in the layout 19 combo
            // check.
            if (!IsValidExcelFile()) return false;
            if (!IsValidRange()) return false;
            // The first gate that fails ends the check, so true is returned only when all three
            // pass.
            if (!IsValidMustComboBox_19()) return false;

            return true;
        }
        #endregion
    }

}
