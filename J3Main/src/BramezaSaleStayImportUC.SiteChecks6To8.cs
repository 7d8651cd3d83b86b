/*
 * Checks a spreadsheet-import screen's column mappings and the rows loaded into dataGridExcel for
 * several import layouts, and for layout 7 builds detail rows from those cells. Each
 * IsValidControls_N checks the file, then the row range, then that layout's required combo boxes.
 * Each IsValidExcelData_N checks the order-date column over the range first, then calls the
 * layout's data step. All of them share m_fromIndex and m_toIndex, the grid, and the combo boxes,
 * whose SelectedIndex is used directly as a grid column index. The layout 7 builder also writes to
 * the shared m_dbDet, m_dtRowDet and m_dtTableDet fields.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfForms.ZipCode;
using MjWpfControls;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;

namespace J3Main
{
	/// <summary>
	/// BramezaSaleStayImportUC.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class BramezaSaleStayImportUC : MdiChildCommon
	{
        /// <summary>
        /// Checks layout 6's order-time cells row by row. It returns false at the first cell IsDate
        /// rejects and logs that row through AddLog, so later rows are not checked. If no column is
        /// mapped (index 0), every row is skipped and the result is true.
        /// </summary>
        private bool IsValidDealDate_6()
        {
            bool retVal = true;
            string dealDate = string.Empty;

            // m_fromIndex is 1-based and m_toIndex is inclusive, so from 2 to 5 visits zero-based
            // grid rows 1, 2, 3 and 4.
            for (int nRowIndex = m_fromIndex - 1; nRowIndex < m_toIndex; nRowIndex++)
            {
                // Index 0 is the "[ * ]" placeholder item, so a cell is read only when a real
                // column is chosen; item i maps to grid column i.
                if (this.cmbMk_ordtime_6.SelectedIndex > 0)
                {
                    string cellValue = this.dataGridExcel.GetCellValue(nRowIndex, this.dataGridExcel.Columns[this.cmbMk_ordtime_6.SelectedIndex]).ToString();

                    DateTime dt = new DateTime();
                    // IsDate fills dt through the ref argument, but only its boolean result is
                    // used here.
                    if (!IsDate(cellValue, ref dt))
                    {
                        retVal = false;
                        AddLog(ImportErrorType.DATA, nRowIndex, cmbMk_ordtime_6);
                        return retVal;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// The checks run in a fixed order and stop at the first failure. The required-combo
        /// message therefore appears only after the file and range checks have passed.
        /// </summary>
        private bool IsValidControls_7()
        {
            if (!IsValidExcelFile())
                return false;

            if (!IsValidRange())
                return false;

            if (!IsValidMustComboBox_7())
                return false;

            return true;
        }

        /// <summary>
        /// Checks the fifteen fields layout 7 needs and stops at the first one still set to the "[
        /// * ]" placeholder. It shows a single message naming that field, so a user who left
        /// several unset sees them one call at a time. Invoice is not in this list and is read
        /// conditionally later.
        /// </summary>
        private bool IsValidMustComboBox_7()
        {
            if (this.cmbMk_ordtime_7.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("주문일시는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_siteordno_7.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_buyname_7.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("주문자는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_buyid_7.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("아이디는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_receivname_7.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("수령인은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_pname_7.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("상품명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_sitepcode_7.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("상품코드는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_price_7.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("상품가격은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_qnt_7.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_total_7.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("상품결제금액은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_delprice_7.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("배송비는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_deladdr_7.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("수령인 주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_delzip_7.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("수령인 우편번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_receivtelno_7.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("수령인 전화번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_ordno_7.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("주문상세번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The date check runs first, so a row whose order-time cell IsDate rejects is logged
        /// through AddLog and stops the import before IsValidDataType_7 calls DateTime.Parse on the
        /// same cells.
        /// </summary>
        private bool IsValidExcelData_7()
        {
            if (!IsValidDealDate_7())
                return false;

            if (!IsValidDataType_7())
                return false;

            return true;
        }

        /// <summary>
        /// Builds one detail row per grid row in the range, after LoadBase succeeds. If LoadBase
        /// fails, it returns false before any progress dialog is shown. Cells for the required
        /// fields are read without an index guard, because this method relies on
        /// IsValidMustComboBox_7 having already rejected placeholder mappings. Once every row has
        /// been processed, it returns true.
        /// </summary>
        private bool IsValidDataType_7()
        {
            bool retVal = true;
            
            if (!LoadBase())
            {
                return false;
            }

            // The dialog's maximum is m_toIndex, obtained by a round trip through a string, and
            // Increase is called once per visited row.
            double maxValue = double.Parse(m_toIndex.ToString());
            MjWpfForms.ProgressDialog progressDialog = new ProgressDialog();
            string excelKind = string.Empty;
            excelKind = "대기매출";
            progressDialog.Show(this.Owner, excelKind + J3Main.Properties.Resources.Str04407, maxValue);

            // Every local below is reset for each row. Fields never read from the sheet in this
            // layout (payment time, option name, buyer phones, delivery type and others) keep
            // their empty or zero defaults and are written as such.
            for (int nRowIndex = m_fromIndex - 1; nRowIndex < m_toIndex; nRowIndex++)
            {
                progressDialog.Increase();

                string dealdate = string.Empty;
                string mk_ordtime = string.Empty;
                string mk_paytime = string.Empty;
                string mk_coltime = string.Empty;
                string mk_site = string.Empty;
                string mk_pname = string.Empty;
                string mk_opname = string.Empty;
                string mk_buyid = string.Empty;
                string mk_buyname = string.Empty;
                string mk_buytelno = string.Empty;
                string mk_buyhpno = string.Empty;
                string mk_receivname = string.Empty;
                string mk_receivtelno = string.Empty;
                string mk_receivhpno = string.Empty;
                string mk_deltype = string.Empty;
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
                double mk_qnt = 0;
                double mk_total = 0;
                double mk_opprice = 0;
                double mk_addprice = 0;
                double mk_delprice = 0;
                double mk_price = 0;
                double mk_amount = 0;

                // A new table helper over GVar.Db is created on each pass and assigned to the
                // shared m_dbDet field used by GetNewRow below.
                m_dbDet = new MarsaSaleStayTable(GVar.Db);

                #region 고정값

                // Layout 7 has no site column, so every row gets this fixed site name.
                mk_site = "웅진마켓";

                #endregion 고정값

                #region 엑셀바인딩

                // Both values come from the same order-time cell: dealdate keeps only the
                // yyyy-MM-dd part, while mk_ordtime keeps the full timestamp with 24-hour time.
                // DateTime.Parse uses the current culture and throws on text it cannot parse.
                dealdate = DateTime.Parse((this.dataGridExcel.GetCellValue(nRowIndex, this.dataGridExcel.Columns[this.cmbMk_ordtime_7.SelectedIndex])).ToString()).ToString("yyyy-MM-dd");
                mk_ordtime = DateTime.Parse((this.dataGridExcel.GetCellValue(nRowIndex, this.dataGridExcel.Columns[this.cmbMk_ordtime_7.SelectedIndex])).ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                mk_siteordno = (this.dataGridExcel.GetCellValue(nRowIndex, this.dataGridExcel.Columns[this.cmbMk_siteordno_7.SelectedIndex])).ToString();
                mk_buyname = (this.dataGridExcel.GetCellValue(nRowIndex, this.dataGridExcel.Columns[this.cmbMk_buyname_7.SelectedIndex])).ToString();
                mk_buyid = (this.dataGridExcel.GetCellValue(nRowIndex, this.dataGridExcel.Columns[this.cmbMk_buyid_7.SelectedIndex])).ToString();
                mk_receivname = (this.dataGridExcel.GetCellValue(nRowIndex, this.dataGridExcel.Columns[this.cmbMk_receivname_7.SelectedIndex])).ToString();
                mk_pname = (this.dataGridExcel.GetCellValue(nRowIndex, this.dataGridExcel.Columns[this.cmbMk_pname_7.SelectedIndex])).ToString();
                mk_sitepcode = (this.dataGridExcel.GetCellValue(nRowIndex, this.dataGridExcel.Columns[this.cmbMk_sitepcode_7.SelectedIndex])).ToString();

                // The numeric fields are guarded twice: a placeholder mapping or an empty cell
                // leaves the value at 0. For example, a blank quantity cell stores mk_qnt as 0
                // rather than calling GMod.ConvertToDouble.
                if (this.cmbMk_price_7.SelectedIndex > 0)
                {
                    string cellText = (this.dataGridExcel.GetCellValue(nRowIndex, this.dataGridExcel.Columns[this.cmbMk_price_7.SelectedIndex])).ToString();
                    if (cellText != "")
                    {
                        mk_price = GMod.ConvertToDouble(cellText);
                    }
                }
                if (this.cmbMk_qnt_7.SelectedIndex > 0)
                {
                    string cellText = (this.dataGridExcel.GetCellValue(nRowIndex, this.dataGridExcel.Columns[this.cmbMk_qnt_7.SelectedIndex])).ToString();
                    if (cellText != "")
                    {
                        mk_qnt = GMod.ConvertToDouble(cellText);
                    }
                }
                if (this.cmbMk_total_7.SelectedIndex > 0)
                {
                    string cellText = (this.dataGridExcel.GetCellValue(nRowIndex, this.dataGridExcel.Columns[this.cmbMk_total_7.SelectedIndex])).ToString();
                    if (cellText != "")
                    {
                        mk_total = GMod.ConvertToDouble(cellText);
                    }
                }
                if (this.cmbMk_delprice_7.SelectedIndex > 0)
                {
                    string cellText = (this.dataGridExcel.GetCellValue(nRowIndex, this.dataGridExcel.Columns[this.cmbMk_delprice_7.SelectedIndex])).ToString();
                    if (cellText != "")
                    {
                        mk_delprice = GMod.ConvertToDouble(cellText);
                    }
                }

                // Invoice is optional in layout 7, so without a mapped column mk_invoice stays
                // empty.
                if (this.cmbMk_invoice_7.SelectedIndex > 0)
                {
                    mk_invoice = (this.dataGridExcel.GetCellValue(nRowIndex, this.dataGridExcel.Columns[this.cmbMk_invoice_7.SelectedIndex])).ToString();
                }
                // These four fields are required by IsValidMustComboBox_7 and are read without a
                // guard.
                mk_deladdr = (this.dataGridExcel.GetCellValue(nRowIndex, this.dataGridExcel.Columns[this.cmbMk_deladdr_7.SelectedIndex])).ToString();
                mk_delzip = (this.dataGridExcel.GetCellValue(nRowIndex, this.dataGridExcel.Columns[this.cmbMk_delzip_7.SelectedIndex])).ToString();
                mk_receivtelno = (this.dataGridExcel.GetCellValue(nRowIndex, this.dataGridExcel.Columns[this.cmbMk_receivtelno_7.SelectedIndex])).ToString();
                mk_ordno = (this.dataGridExcel.GetCellValue(nRowIndex, this.dataGridExcel.Columns[this.cmbMk_ordno_7.SelectedIndex])).ToString();

                #endregion 엑셀바인딩

                #region 집어넣기

                // m_dtRowDet is replaced on each pass and then filled column by column from the
                // locals above.
                m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);

                #region add

                m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;
                m_dtRowDet["inflow_type"] = 9;
                m_dtRowDet["dealdate"] = dealdate;
                m_dtRowDet["mk_site"] = mk_site;
                m_dtRowDet["mk_pname"] = mk_pname;
                m_dtRowDet["mk_opname"] = mk_opname;
                m_dtRowDet["mk_ordtime"] = mk_ordtime;
                // Payment and collection times are never read in this layout, so they stay empty
                // and these two columns are not assigned here.
                if (mk_paytime != "")
                {
                    m_dtRowDet["mk_paytime"] = mk_paytime;
                }
                if (mk_coltime != "")
                {
                    m_dtRowDet["mk_coltime"] = mk_coltime;
                }
                m_dtRowDet["mk_qnt"] = mk_qnt;
                m_dtRowDet["mk_total"] = mk_total;
                m_dtRowDet["mk_buyid"] = mk_buyid;
                m_dtRowDet["mk_buyname"] = mk_buyname;
                m_dtRowDet["mk_buytelno"] = mk_buytelno;
                m_dtRowDet["mk_buyhpno"] = mk_buyhpno;
                m_dtRowDet["mk_receivname"] = mk_receivname;
                // Each receiver phone column falls back to the other when its own value is empty.
                // mk_receivhpno is never read from the sheet in layout 7, so the mapped telephone
                // cell ends up in both columns, and both are empty when that cell is empty.
                if (mk_receivtelno == "")
                {
                    m_dtRowDet["mk_receivtelno"] = mk_receivhpno; // 수령인전화번호
                }
                else
                {
                    m_dtRowDet["mk_receivtelno"] = mk_receivtelno; // 수령인전화번호
                }
                if(mk_receivhpno == "")
                {
                    m_dtRowDet["mk_receivhpno"] = mk_receivtelno; // 수령인핸드폰번호
                }
                else
                {
                    m_dtRowDet["mk_receivhpno"] = mk_receivhpno; // 수령인핸드폰번호
                }
                
                
                m_dtRowDet["mk_deltype"] = mk_deltype;
                m_dtRowDet["mk_delprice"] = mk_delprice;
                // The split address parts come back through out parameters. The call sits before
                // the three address columns are written so that mk_deladdr_m and mk_deladdr_d hold
                // their split values.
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

                #endregion add
            }
            progressDialog.Close();
            #endregion

            // retVal is never cleared inside the loop, so reaching this line means every row in
            // the range was built.
            return retVal;
        }

        /// <summary>
        /// Same check as the layout 6 version, applied to layout 7's order-time mapping. The first
        /// row rejected by IsDate is logged and ends the check.
        /// </summary>
        private bool IsValidDealDate_7()
        {
            bool retVal = true;
            string dealDate = string.Empty;

            for (int nRowIndex = m_fromIndex - 1; nRowIndex < m_toIndex; nRowIndex++)
            {
                if (this.cmbMk_ordtime_7.SelectedIndex > 0)
                {
                    string cellValue = this.dataGridExcel.GetCellValue(nRowIndex, this.dataGridExcel.Columns[this.cmbMk_ordtime_7.SelectedIndex]).ToString();

                    DateTime dt = new DateTime();
                    if (!IsDate(cellValue, ref dt))
                    {
                        retVal = false;
                        AddLog(ImportErrorType.DATA, nRowIndex, cmbMk_ordtime_7);
                        return retVal;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Same short-circuit order as layout 7: file, range, then the required combos for layout
        /// 8.
        /// </summary>
        private bool IsValidControls_8()
        {
            if (!IsValidExcelFile())
                return false;

            if (!IsValidRange())
                return false;

            if (!IsValidMustComboBox_8())
                return false;

            return true;
        }

        /// <summary>
        /// Layout 8 requires nine mappings, including both receiver contact columns, whereas layout
        /// 7 requires only the telephone column. The first placeholder found produces the only
        /// message shown.
        /// </summary>
        private bool IsValidMustComboBox_8()
        {
            if (this.cmbMk_ordtime_8.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("발주일은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_siteordno_8.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("상품주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_pname_8.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("상품명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_qnt_8.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_receivname_8.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("수취인명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_receivtelno_8.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("수취인연락처1은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_receivhpno_8.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("수취인연락처2는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_delzip_8.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("우편번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_deladdr_8.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("배송지는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Order dates are checked before IsValidDataType_8 runs, so a bad date row stops the
        /// import with a log entry first.
        /// </summary>
        private bool IsValidExcelData_8()
        {
            if (!IsValidDealDate_8())
                return false;

            if (!IsValidDataType_8())
                return false;

            return true;
        }

        /// <summary>
        /// Like the layout 6 and 7 checks, except that compact digit dates are normalised before
        /// IsDate sees them. The first rejected row is logged and ends the check.
        /// </summary>
        private bool IsValidDealDate_8()
        {
            bool retVal = true;
            string dealDate = string.Empty;

            for (int nRowIndex = m_fromIndex - 1; nRowIndex < m_toIndex; nRowIndex++)
            {
                if (this.cmbMk_ordtime_8.SelectedIndex > 0)
                {
                    string cellValue = this.dataGridExcel.GetCellValue(nRowIndex, this.dataGridExcel.Columns[this.cmbMk_ordtime_8.SelectedIndex]).ToString();
                    // The pattern is not anchored and Regex.Replace rewrites every match, so any
                    // run of eight digits becomes dashed. For example, YYYYMMDD becomes
                    // YYYY-MM-DD, a fourteen-digit YYYYMMDDhhmmss becomes YYYY-MM-DDhhmmss, and an
                    // already dashed value has no eight-digit run and is unchanged. Only this
                    // local copy is changed; the grid cell keeps its original text.
                    cellValue = Regex.Replace(cellValue, @"(\d{4})(\d{2})(\d{2})", @"$1-$2-$3");

                    DateTime dt = new DateTime();
                    // IsDate judges the normalised text, so a compact digit date that reformats
                    // cleanly is accepted here even though the raw cell has no separators.
                    if (!IsDate(cellValue, ref dt))
                    {
                        retVal = false;
                        AddLog(ImportErrorType.DATA, nRowIndex, cmbMk_ordtime_8);
                        return retVal;
                    }
                }
            }

            return retVal;
        }
    }
}
