/*
 * Checks the user's column mappings and turns a chosen range of Excel grid rows into pending-sale
 * detail rows, for two file layouts plus an entry point for a third. For each layout, an
 * IsValidControls method checks the file, the row range and the required combo boxes in that
 * order. An IsValidDataType method then runs LoadBase, walks rows m_fromIndex through m_toIndex of
 * dataGridExcel, and fills one new row per grid row into m_dtTableDet through m_dbDet. Fields the
 * layout does not read get fixed empty or zero values. In the layout-13 path,
 * IsValidMustComboBox_13 stores s_SiteNm, which IsValidDataType_13 writes as the site when
 * cmbCompare is at index 0, so the combo checks must run before that row loop.
 */
using System;
using System.Data;

using System.Windows;
using System.Windows.Controls;

using System.Windows.Threading;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// BramezaSaleStayImportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BramezaSaleStayImportUC : MdiChildCommon
    {
        #region 파일 양식이 일반적인 양식인 경우

        /// <summary>
        /// Returns false if LoadBase fails or a row's order number has no readable date prefix, and
        /// true once every row in the range has produced a detail row. The range is 1-based and
        /// inclusive: m_fromIndex 3 and m_toIndex 5 read grid indexes 2, 3 and 4.
        /// </summary>
        private bool IsValidDataType_12()
        {
            bool ret = true;

            // LoadBase runs before anything else, so when it fails no dialog is shown and no rows
            // are read.
            if (LoadBase() == false) return false;

            // The progress total is m_toIndex itself, not the number of rows in the range. For
            // example, from 3 to 5 gives a total of 5 while Increase is called 3 times.
            double limitTotalCnt = double.Parse(m_toIndex.ToString());
            ProgressDialog progressDialog = new ProgressDialog();
            string sBarDialogMsg = string.Empty;

            sBarDialogMsg = "대기매출";

            // The dialog is owned by this control's Owner window, and its caption joins a fixed
            // prefix with a resource string.
            progressDialog.Show(Owner, sBarDialogMsg + Properties.Resources.Str04407, limitTotalCnt);

            // Subtracting 1 turns the 1-based start row into a 0-based grid index, and the < test
            // keeps m_toIndex itself as the last 1-based row.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                progressDialog.Increase();

                //주문자에 대한 로컬변수
                string mk_dealdate = string.Empty;
                string mk_ordtime = string.Empty;
                string mk_paytime = string.Empty;
                string mk_coltime = string.Empty;
                string mk_site = string.Empty;
                string mk_pname = string.Empty;
                string mk_opname = string.Empty;
                // Numeric fields start at 0 and text fields start empty. Fields this layout never
                // reads, such as buyer id, option name, the price fields and the site codes, keep
                // these defaults when they are written into the row.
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

                // m_dbDet is replaced on every row, and the row built from it is held in
                // m_dtRowDet, so after the loop both fields refer to the last row processed.
                m_dbDet = new MarsaSaleStayTable(GVar.Db);

                //판매사이트
                mk_site = "이음몰";
                //주문번호
                mk_ordno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_ordno_12.SelectedIndex]).ToString();
                string[] sDateType = { "yyMMdd", "yyyy-MM-dd", "yyyyMMddHHmmss" };
                DateTime resultdate;
                // Only the first six characters of the order number are parsed, so only the yyMMdd
                // pattern can match; the other two patterns are longer than six characters. An
                // order number that is shorter than six characters or has no date prefix stops the
                // import.
                if (mk_ordno.Length < 6 || !DateTime.TryParseExact(mk_ordno.Substring(0, 6), sDateType, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out resultdate))
                {
                    // The message counts rows from 1. The break stops the remaining rows, while
                    // detail rows already built for earlier rows are left as they are, and the
                    // method returns false.
                    MsgBox.ShowInformation((i + 1) + "번째 행의 주문번호에서 주문일자를 확인할 수 없습니다.", "");
                    ret = false;
                    break;
                }
                // Both stamps come from the six-digit prefix alone, so the order time is always
                // midnight. For example, a prefix of 240315 gives dealdate 2024-03-15 and ordtime
                // 2024-03-15 00:00:00.
                mk_dealdate = resultdate.ToString("yyyy-MM-dd");
                mk_ordtime = resultdate.ToString("yyyy-MM-dd HH:mm:ss");

                //구매업체명
                mk_buyname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buyname_12.SelectedIndex]).ToString();
                //수령인
                mk_receivname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivname_12.SelectedIndex]).ToString();
                //상품번호
                mk_sitepcode = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_sitepcode_12.SelectedIndex]).ToString();
                //상품명
                mk_pname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_pname_12.SelectedIndex]).ToString();
                //박스
                if (cmbMk_qnt_12.SelectedIndex > 0)
                {
                    // The cell is converted only when it is non-empty, so a blank quantity cell
                    // stays 0. The > 0 guard also keeps the placeholder column from being read
                    // when the mapping was not set.
                    string qnt = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_qnt_12.SelectedIndex]).ToString();
                    if (qnt != "")
                        mk_qnt = GMod.ConvertToDouble(qnt);
                }
                //실판매가
                if (cmbMk_total_12.SelectedIndex > 0)
                {
                    // Like the quantity, a blank or unmapped settlement amount stays 0 in the row.
                    string total = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_total_12.SelectedIndex]).ToString();
                    if (total != "")
                        mk_total = GMod.ConvertToDouble(total);
                }
                //배송자
                if (cmbMk_delname_12.SelectedIndex > 0)
                    mk_delname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delname_12.SelectedIndex]).ToString();
                // The invoice column is optional in this layout, so an unmapped combo leaves
                // mk_invoice empty.
                if (cmbMk_invoice_12.SelectedIndex > 0)
                    mk_invoice = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_invoice_12.SelectedIndex]).ToString();
                //우편번호
                mk_delzip = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delzip_12.SelectedIndex]).ToString().Replace("-", "");
                //수령주소
                mk_deladdr = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_deladdr_12.SelectedIndex]).ToString();
                //수령인전화번호
                mk_receivtelno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivtelno_12.SelectedIndex]).ToString();
                //수령인핸드폰번호
                mk_receivhpno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivhpno_12.SelectedIndex]).ToString();
                //배송메세지
                if (cmbMk_delmsg_12.SelectedIndex > 0)
                    mk_delmsg = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delmsg_12.SelectedIndex]).ToString();

                // The row is created from m_dtTableDet's schema, and every column below is filled
                // from the locals collected above.
                m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);

                // input_type marks the row as coming from this Excel import, and inflow_type 12
                // tags it with this layout.
                m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;
                // Unlike layout 13, the inflow type here is a constant and does not depend on
                // cmbCompare.
                m_dtRowDet["inflow_type"] = 12;
                m_dtRowDet["dealdate"] = mk_dealdate;
                m_dtRowDet["mk_site"] = mk_site;
                m_dtRowDet["mk_pname"] = mk_pname;
                m_dtRowDet["mk_opname"] = mk_opname; 
                m_dtRowDet["mk_ordtime"] = mk_ordtime;
                // mk_paytime and mk_coltime are never assigned in this method, so these guards
                // always skip, and the two columns keep whatever value GetNewRow gave them.
                if (mk_paytime != "")
                    m_dtRowDet["mk_paytime"] = mk_paytime;
                if (mk_coltime != "")
                    m_dtRowDet["mk_coltime"] = mk_coltime;
                m_dtRowDet["mk_qnt"] = mk_qnt;
                m_dtRowDet["mk_total"] = mk_total;
                m_dtRowDet["mk_buyid"] = mk_buyid;
                m_dtRowDet["mk_buyname"] = mk_buyname;
                m_dtRowDet["mk_buytelno"] = mk_buytelno;
                m_dtRowDet["mk_buyhpno"] = mk_buyhpno;
                m_dtRowDet["mk_receivname"] = mk_receivname;
                // Each phone column falls back to the other when its own cell is blank. A blank
                // telephone with mobile X stores X in both columns, and when both are blank both
                // columns stay empty.
                if (mk_receivtelno == "")
                    m_dtRowDet["mk_receivtelno"] = mk_receivhpno;
                else
                    m_dtRowDet["mk_receivtelno"] = mk_receivtelno;
                if (mk_receivhpno == "")
                    m_dtRowDet["mk_receivhpno"] = mk_receivtelno;
                else
                    m_dtRowDet["mk_receivhpno"] = mk_receivhpno;
                m_dtRowDet["mk_deltype"] = mk_deltype;
                m_dtRowDet["mk_delprice"] = mk_delprice;
                //주소분리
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
                m_dtRowDet["mk_opprice"] =mk_opprice;
                m_dtRowDet["mk_addprice"] = mk_addprice;
                m_dtRowDet["mk_price"] = mk_price;
                m_dtRowDet["mk_amount"] = mk_amount;
            }
            // The dialog is closed both after a full pass and after the break on a bad order
            // number, because both paths leave the loop here.
            progressDialog.Close();

            return ret;
        }

        /// <summary>
        /// The checks short-circuit in this order, so a missing Excel file is reported before a bad
        /// range, and a bad range before any unmapped column.
        /// </summary>
        private bool IsValidControls_12()
        {
            if (IsValidExcelFile() == false) return false;
            if (IsValidRange() == false) return false;
            if (IsValidMustComboBox_12() == false) return false;

            return true;
        }

        /// <summary>
        /// Every column named here must point to a real column, not the "[ * ]" placeholder at
        /// index 0. Optional columns such as invoice, delivery name and message are not checked,
        /// and IsValidDataType_12 leaves them empty when they show the placeholder.
        /// </summary>
        private bool IsValidMustComboBox_12()
        {
            // The checks run in a fixed order and stop at the first unmapped column, so each call
            // shows at most one message.
            if (cmbMk_ordno_12.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_buyname_12.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("구매 업체명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_receivname_12.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령인명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_sitepcode_12.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품코드는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_pname_12.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            // The quantity and amount mappings are required here, even though the row loop in
            // IsValidDataType_12 still guards them with > 0.
            if (cmbMk_qnt_12.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("박스는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_total_12.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("정산금액은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_delzip_12.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("우편번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_deladdr_12.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_receivtelno_12.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("전화번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            // Both phone columns must be mapped, even though the row loop can fill either one from
            // the other when a cell is blank.
            if (cmbMk_receivhpno_12.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("핸드폰번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
           
            return true;
          
        }

        #endregion

        #region 파일 양식이 다른 경우

        /// <summary>
        /// Returns the result of IsValidDataType_13 unchanged.
        /// </summary>
        private bool IsValidExcelData_13()
        {
            if (!IsValidDataType_13()) return false;

            return true;
        }

        /// <summary>
        /// The inner loop never sets ret to false, so the method returns false only when LoadBase
        /// fails. Otherwise every row in the range produces a detail row.
        /// </summary>
        private bool IsValidDataType_13()
        {
            bool ret = true;

            if (LoadBase() == false) return false;

            // As in layout 12, the progress total is m_toIndex rather than the count of rows in
            // the range.
            double limitTotalCnt = double.Parse(m_toIndex.ToString());
            ProgressDialog progressDialog = new ProgressDialog();
            string sBarDialogMsg = string.Empty;

            sBarDialogMsg = "대기매출";

            progressDialog.Show(Owner, sBarDialogMsg + Properties.Resources.Str04407, limitTotalCnt);

            // The same 1-based inclusive range is used as in layout 12: grid index m_fromIndex - 1
            // up to m_toIndex - 1.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                progressDialog.Increase();

                //주문자에 대한 로컬변수
                string mk_dealdate = string.Empty;
                string mk_ordtime = string.Empty;
                string mk_paytime = string.Empty;
                string mk_coltime = string.Empty;
                string mk_site = string.Empty;
                string mk_pname = string.Empty;
                string mk_opname = string.Empty;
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
                // nMarsaKey holds the inflow type chosen below from cmbCompare and is written to
                // inflow_type for each row.
                int nMarsaKey = 0;

                m_dbDet = new MarsaSaleStayTable(GVar.Db);

                //판매사이트
                if (cmbCompare.SelectedIndex == 0)
                {
                    mk_site = s_SiteNm;
                    nMarsaKey = 17;
                }
                else if (cmbCompare.SelectedIndex == 16)
                {
                    mk_site = "아이씨푸드";
                    nMarsaKey = 13;
                }    
                else
                {
                    mk_site = "바이오봄";
                    nMarsaKey = 16;
                }

                // This layout reads no order date, so both stamps come from the clock when each
                // row is read, formatted as yyyy-MM-dd and yyyy-MM-dd HH:mm:ss.
                mk_dealdate = DateTime.Now.ToString("yyyy-MM-dd");
                mk_ordtime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                //상품명
                mk_pname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_pname_13.SelectedIndex]).ToString();
                //판매수량---------------
                if (cmbMk_qnt_13.SelectedIndex > 0)
                {
                    // A blank quantity cell leaves mk_qnt at 0. The conversion runs only on a
                    // non-empty string.
                    string qnt = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_qnt_13.SelectedIndex]).ToString();
                    if (qnt != "")
                        mk_qnt = GMod.ConvertToDouble(qnt);
                }
                //--------------------------
                //수령인
                mk_receivname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivname_13.SelectedIndex]).ToString();
                //수령인전화번호
                mk_receivtelno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivtelno_13.SelectedIndex]).ToString();
                //수령인핸드폰번호
                mk_receivhpno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivhpno_13.SelectedIndex]).ToString();                    
                //우편번호
                if (cmbMk_delzip_13.SelectedIndex > 0)
                    mk_delzip = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delzip_13.SelectedIndex]).ToString().Replace("-", "");
                //수령주소
                mk_deladdr = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_deladdr_13.SelectedIndex]).ToString();
                //배송메세지
                if (cmbMk_delmsg_13.SelectedIndex > 0)
                    mk_delmsg = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delmsg_13.SelectedIndex]).ToString();

                // The site order number and buyer name columns are optional here, and an unmapped
                // combo leaves each one empty.
                if (cmbMk_siteordno_13.SelectedIndex > 0)
                    mk_siteordno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_siteordno_13.SelectedIndex]).ToString();
                if (cmbMk_buyname_13.SelectedIndex > 0)
                    mk_buyname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buyname_13.SelectedIndex]).ToString();

                // mk_ordno, mk_total and the price fields are never read in this layout, so these
                // rows carry an empty order number and zero amounts.
                m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);

                m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;
                // Unlike layout 12, the inflow type depends on the cmbCompare choice made above.
                m_dtRowDet["inflow_type"] = nMarsaKey;
                m_dtRowDet["dealdate"] = mk_dealdate;
                m_dtRowDet["mk_site"] = mk_site;
                m_dtRowDet["mk_pname"] = mk_pname;
                m_dtRowDet["mk_opname"] = mk_opname;
                m_dtRowDet["mk_ordtime"] = mk_ordtime;
                if (mk_paytime != "")
                    m_dtRowDet["mk_paytime"] = mk_paytime;
                if (mk_coltime != "")
                    m_dtRowDet["mk_coltime"] = mk_coltime;
                m_dtRowDet["mk_qnt"] = mk_qnt;
                m_dtRowDet["mk_total"] = mk_total;
                m_dtRowDet["mk_buyid"] = mk_buyid;
                m_dtRowDet["mk_buyname"] = mk_buyname;
                m_dtRowDet["mk_buytelno"] = mk_buytelno;
                m_dtRowDet["mk_buyhpno"] = mk_buyhpno;
                m_dtRowDet["mk_receivname"] = mk_receivname;
                // The same phone fallback as layout 12 applies: each blank phone cell takes the
                // other number, and two blanks stay blank.
                if (mk_receivtelno == "")
                    m_dtRowDet["mk_receivtelno"] = mk_receivhpno;
                else
                    m_dtRowDet["mk_receivtelno"] = mk_receivtelno;
                if (mk_receivhpno == "")
                    m_dtRowDet["mk_receivhpno"] = mk_receivtelno;
                else
                    m_dtRowDet["mk_receivhpno"] = mk_receivhpno; 
                m_dtRowDet["mk_deltype"] = mk_deltype;
                m_dtRowDet["mk_delprice"] = mk_delprice;
                //주소분리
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
                m_dtRowDet["mk_opprice"] = mk_opprice;
                m_dtRowDet["mk_addprice"] = mk_addprice;
                m_dtRowDet["mk_price"] = mk_price;
                m_dtRowDet["mk_amount"] = mk_amount;
            }
            progressDialog.Close();

            return ret;
        }

        /// <summary>
        /// Same order as layout 12: file, then range, then the layout-13 column and customer
        /// checks, each stopping at the first failure.
        /// </summary>
        private bool IsValidControls_13()
        {
            if (IsValidExcelFile() == false) return false;
            if (IsValidRange() == false) return false;
            if (IsValidMustComboBox_13() == false) return false;

            return true;
        }

        /// <summary>
        /// When cmbCompare is at index 0, a customer is required and must resolve to a site name
        /// through SearchSyncCcode. The user can open the mapping window repeatedly until that
        /// lookup succeeds or is cancelled. After that, the remaining required column mappings are
        /// checked in order, and the first missing one ends the call.
        /// </summary>
        private bool IsValidMustComboBox_13()
        {
            if (cmbCompare.SelectedIndex == 0)
            {
                const string sSearchMsg = "공통항목일 경우 거래처 선택은 필수입니다.\n거래처를 선택해주십시오.";

                if (string.IsNullOrEmpty(fbCustomer.Code))
                {
                    MjLib.MsgBox.ShowInformation(sSearchMsg, "");
                    return false;
                }

                // fbCustomer.Code is non-empty by this point because of the check above, so this
                // block always runs for index 0.
                if (fbCustomer.Code != string.Empty || string.IsNullOrEmpty(s_SiteNm))
                {
                    DataRow drTrgt = SearchSyncCcode(fbCustomer.Code);

                    // The loop repeats while the lookup finds no row or the row's custname is null
                    // or empty. Each pass asks the user; answering No, or closing the mapping
                    // window without confirming, ends validation with false.
                    while (drTrgt == null || drTrgt["custname"] == DBNull.Value || drTrgt["custname"].ToString() == string.Empty)
                    {
                        if (MsgBox.ShowYesNo("거래처가 사이트와 매핑되지 않았습니다. \n사이트 매핑하시겠습니까? \n\n[예]사이트 매핑 \n[아니오]가져오기 취소", "", false) != MessageBoxResult.Yes)
                        {
                            return false;
                        }
                        else
                        {
                            // 판매처 등록 창
                            BramezaSaleImportPSOptionWindow Option = new BramezaSaleImportPSOptionWindow(m_cfgForm, false, true);
                            // The mapping window gets the same owner as this control, so it opens
                            // as a dialog over the same window.
                            Option.Owner = this.Owner;
                            if (fbCustomer.Code != string.Empty)
                            {
                                // The window's customer box is pre-filled with the code and text
                                // chosen on this screen.
                                Option.fbCustomer.SetTextCode(fbCustomer.Code, fbCustomer.Text);
                            }
                            if (Option.ShowDialog() != true)
                            {
                                return false;
                            }
                            else
                            {
                                // After the window is confirmed, the lookup runs again with the
                                // same customer code from this screen, and the loop condition
                                // decides whether to ask again.
                                drTrgt = SearchSyncCcode(fbCustomer.Code);
                            }
                        }
                    }

                    // The resolved name is kept in s_SiteNm, so IsValidDataType_13 can use it as
                    // the site name for every row when cmbCompare is at index 0.
                    s_SiteNm = drTrgt["custname"].ToString();

                    if (string.IsNullOrEmpty(s_SiteNm))
                    {
                        MjLib.MsgBox.ShowInformation("선택한 거래처와 연결된 판매사이트가 없습니다. \n다시 확인하여주십시오.", "");
                        return false;
                    }
                }
            }
            // The message depends on whether cmbCompare is at index 19, but the result is false in
            // both cases.
            if (cmbMk_pname_13.SelectedIndex == 0)
            {
                if (cmbCompare.SelectedIndex != 19)
                {
                    MjLib.MsgBox.ShowInformation("주문선택사항은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");

                }
                else
                {
                    MjLib.MsgBox.ShowInformation("옵션은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                }
                return false;
            }
            if (cmbMk_qnt_13.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("주문수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_receivname_13.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("수령자명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            // The telephone mapping is optional only when cmbCompare is at index 19. Every other
            // choice requires it.
            if (cmbCompare.SelectedIndex != 19 && cmbMk_receivtelno_13.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("수령자전화번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            // Unlike the telephone column, the mobile column is required for every cmbCompare
            // choice.
            if (cmbMk_receivhpno_13.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("수령자휴대폰번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_deladdr_13.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
           
            return true;
        }

        #endregion

        #region 파일 양식이 다른 경우(공통)


        /// <summary>
        /// Returns the result of IsValidDataType_14 unchanged, giving layout 14 the same entry
        /// shape as IsValidExcelData_13.
        /// </summary>
        private bool IsValidExcelData_14()
        {
            if (!IsValidDataType_14()) return false;

            return true;
        }

        #endregion

    }
}
