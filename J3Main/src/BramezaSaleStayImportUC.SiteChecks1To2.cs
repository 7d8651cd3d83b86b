/*
 * Turns the selected rows of the Excel grid into sale-stay detail rows, reading each cell through
 * the column that the user picked in the matching combo box. For the _1 layout, IsValidDataType_1
 * calls LoadBase, then walks rows m_fromIndex to m_toIndex of dataGridExcel and builds m_dtRowDet
 * from m_dbDet and m_dtTableDet for each row; AddrSeparation2 splits the delivery address. For the
 * _2 layout, IsValidExcelData_2 runs the date check and then IsValidDataType_2, and stops at the
 * first failure. The date check logs the first bad cell through AddLog and stops there.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using DevExpress.Xpf.Scheduler;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;

using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;

using J3Main.DbObject;

using System.Web;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Net.Http.Headers;

namespace J3Main
{
    /// <summary>
    /// BramezaSaleStayImportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BramezaSaleStayImportUC : MdiChildCommon
    {
        /// <summary>
        /// 필요 데이타 유효성 체크
        /// </summary>
        bool IsValidDataType_1()
        {
            bool bValid = true;

            // LoadBase must succeed before any row is read; on failure the method returns before
            // the progress dialog is shown.
            if (LoadBase() == false)
            {
                return false;
            }

            // The progress maximum is m_toIndex itself, the last 1-based row number of the range.
            double maxCount = double.Parse(m_toIndex.ToString());

            ProgressDialog pDlg = new ProgressDialog();
                        string strdealType = string.Empty;

                        strdealType = "대기매출";
                        pDlg.Show(Owner, strdealType + Properties.Resources.Str04407, maxCount);

            // m_fromIndex and m_toIndex are 1-based and inclusive, so subtracting 1 gives 0-based
            // grid rows; for example, from 1 to 5 visits rows 0 through 4.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                pDlg.Increase();

                // Fields that no cell feeds in this layout keep these defaults, empty or 0, and
                // are still written into the row.
                string mk_dealdate = string.Empty;
                string mk_ordtime = string.Empty;
                string mk_paytime = string.Empty;
                string mk_coltime = string.Empty;
                string mk_site = string.Empty;
                string mk_opname = string.Empty;

                string mk_pname = string.Empty;

                string mk_delname = string.Empty;

                double mk_qnt = 0;

                double mk_total = 0;

                string mk_buyid = string.Empty;
                string mk_buyname = string.Empty;
                string mk_buytelno = string.Empty;
                string mk_buyhpno = string.Empty;

                string mk_receivname = string.Empty;
                string mk_receivtelno = string.Empty;
                string mk_receivhpno = string.Empty;

                string mk_delzip = string.Empty;
                string mk_deladdr = string.Empty;
                string mk_deladdr_m = string.Empty;
                string mk_deladdr_d = string.Empty;

                string mk_delmsg = string.Empty;
                string mk_deltype = string.Empty;
                double mk_delprice = 0;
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

                // A fresh MarsaSaleStayTable on GVar.Db is created for every grid row and is then
                // used to make that row's new detail row.
                m_dbDet = new MarsaSaleStayTable(GVar.Db);

                // Every row of this layout gets the same fixed site name rather than a value from
                // the sheet.
                mk_site = "한빛유업3PL-누리샵-새봄";

                // The deal date and the order time both come from the order-time column, one as
                // the date alone and one with the time. DateTime.Parse uses the current culture
                // and throws FormatException on text it cannot parse.
                mk_dealdate = DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_ordtime_1.SelectedIndex]).ToString()).ToString("yyyy-MM-dd");
                mk_ordtime = DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_ordtime_1.SelectedIndex]).ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                // Text columns are read without a range check, so a combo selection of 0 reads
                // grid column 0.
                mk_siteordno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_siteordno_1.SelectedIndex]).ToString();
                mk_buyname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buyname_1.SelectedIndex]).ToString();
                mk_buytelno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buytelno_1.SelectedIndex]).ToString();
                mk_buyhpno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buyhpno_1.SelectedIndex]).ToString();
                mk_sitepcode = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_sitepcode_1.SelectedIndex]).ToString();
                mk_pname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_pname_1.SelectedIndex]).ToString();

                // Numeric cells are read only when a column is chosen (index above 0) and the cell
                // text is not empty; otherwise the value stays 0.
                if (cmbMk_price_1.SelectedIndex > 0)
                {
                    var p3Text = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_price_1.SelectedIndex]).ToString();

                    if (p3Text != "")
                    {
                        mk_price = GMod.ConvertToDouble(p3Text);
                    }
                }

                if (cmbMk_qnt_1.SelectedIndex > 0)
                {
                    var p4Text = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_qnt_1.SelectedIndex]).ToString();

                    if (p4Text != "")
                    {
                        mk_qnt = GMod.ConvertToDouble(p4Text);
                    }
                }

                if (cmbMk_delprice_1.SelectedIndex > 0)
                {
                    var p5Text = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delprice_1.SelectedIndex]).ToString();

                    if (p5Text != "")
                    {
                        mk_delprice = GMod.ConvertToDouble(p5Text);
                    }
                }

                // The delivery type is read with no index check, like the text columns above.
                mk_deltype = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_deltype_1.SelectedIndex]).ToString();

                if (cmbMk_total_1.SelectedIndex > 0)
                {
                    var p7Text = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_total_1.SelectedIndex]).ToString();

                    if (p7Text != "")
                    {
                        mk_total = GMod.ConvertToDouble(p7Text);
                    }
                }

                mk_receivname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivname_1.SelectedIndex]).ToString();
                mk_receivtelno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivtelno_1.SelectedIndex]).ToString();
                mk_receivhpno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivhpno_1.SelectedIndex]).ToString();
                mk_delzip = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delzip_1.SelectedIndex]).ToString();
                mk_deladdr = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_deladdr_1.SelectedIndex]).ToString();
                mk_delmsg = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delmsg_1.SelectedIndex]).ToString();

                // m_dtRowDet is replaced on every pass, so it holds the current grid row's detail
                // row only while that pass runs.
                m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);

                // input_type tags the row with the Brameza Excel import path, and inflow_type is
                // fixed at 1 for this layout.
                m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;
                m_dtRowDet["inflow_type"] = 1;
                m_dtRowDet["dealdate"] = mk_dealdate;
                m_dtRowDet["mk_site"] = mk_site;
                m_dtRowDet["mk_pname"] = mk_pname;
                m_dtRowDet["mk_opname"] = mk_opname;
                m_dtRowDet["mk_ordtime"] = mk_ordtime;
                // Pay time and collect time are never filled in this layout, so these columns are
                // skipped and keep whatever GetNewRow gave them.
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

                // Each receiver phone column falls back to the other when it is empty; if only the
                // mobile number is given, both columns get it, and if both are empty both stay
                // empty.
                if (mk_receivtelno == "")
                {
                    m_dtRowDet["mk_receivtelno"] = mk_receivhpno;
                }
                else
                {
                    m_dtRowDet["mk_receivtelno"] = mk_receivtelno;
                }
                if (mk_receivhpno == "")
                {
                    m_dtRowDet["mk_receivhpno"] = mk_receivtelno;
                }
                else
                {
                    m_dtRowDet["mk_receivhpno"] = mk_receivhpno;
                }
                m_dtRowDet["mk_deltype"] = mk_deltype;
                m_dtRowDet["mk_delprice"] = mk_delprice;

                // The full address is stored as-is, and its main and detail parts come from
                // splitting it at the last space.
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

            pDlg.Close();

            // Reaching this point means every row in the range was read; parse errors are not
            // caught here and pass to the caller.
            return bValid;
        }

        // 주소 분리 (마지막 공백 기준)
        void AddrSeparation2(string _sAddr, out string _sDeladdr_m, out string _sDeladdr_d)
        {
            // Splits only when the last space is past index 0, and trims both sides; "A B C" gives
            // "A B" and "C". With no space, or only a leading one as in " ABC", the whole input
            // becomes the main part and the detail is empty. A trailing space, as in "A B ", gives
            // "A B" and an empty detail.
            _sDeladdr_m = string.Empty;
            _sDeladdr_d = string.Empty;

            string sAddr = _sAddr;

            int lastIndex = sAddr.LastIndexOf(' ');

            if (lastIndex > 0)
            {
                _sDeladdr_m = sAddr.Substring(0, lastIndex).Trim(); // 주소
                _sDeladdr_d = sAddr.Substring(lastIndex + 1).Trim(); // 상세주소
            }
            else
            {
                _sDeladdr_m = sAddr;
                _sDeladdr_d = "";
            }
        }

        /// <summary>
        /// 엑셀 읽기 유효성 체크
        /// </summary>
        bool IsValidExcelData_2()
        {
            // Dates are checked first, so a bad date cell stops the import before
            // IsValidDataType_2 runs.
            if (IsValidDealDate_2() == false)
            {
                return false;
            }

            if (IsValidDataType_2() == false)
            {
                return false;
            }

            return true;
        }

        // 일자 유효성 체크
        bool IsValidDealDate_2()
        {
            bool bValid = true;

            // Rows are visited in the same 1-based inclusive range as the _1 import, translated to
            // 0-based grid rows.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                // Only date columns that the user mapped (index above 0) are checked, in the order
                // collect time, order time, then pay time.
                if (cmbMk_coltime_2.SelectedIndex > 0)
                {
                    var msgText = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_coltime_2.SelectedIndex]).ToString();
                    // IsDate fills temp with the parsed value, which is not used here; only the
                    // pass or fail result matters.
                    DateTime temp = default(DateTime);

                    if (IsDate(msgText, ref temp) == false)
                    {
                        // On the first bad cell the row index and its combo are logged and the
                        // method returns at once, so later columns and rows are not checked.
                        bValid = false;
                        AddLog(ImportErrorType.DATA, i, cmbMk_coltime_2);

                        return bValid;
                    }
                }

                // Same check for the order-time column, reached only after the collect-time cell
                // of this row passed.
                if (cmbMk_ordtime_2.SelectedIndex > 0)
                {
                    var msgText = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_ordtime_2.SelectedIndex]).ToString();
                    DateTime temp = default(DateTime);

                    if (IsDate(msgText, ref temp) == false)
                    {
                        bValid = false;
                        AddLog(ImportErrorType.DATA, i, cmbMk_ordtime_2);

                        return bValid;
                    }
                }

                // Same check for the pay-time column, the last date column tested in each row.
                if (cmbMk_paytime_2.SelectedIndex > 0)
                {
                    var msgText = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_paytime_2.SelectedIndex]).ToString();
                    DateTime temp = default(DateTime);

                    if (IsDate(msgText, ref temp) == false)
                    {
                        bValid = false;
                        AddLog(ImportErrorType.DATA, i, cmbMk_paytime_2);

                        return bValid;
                    }
                }
            }

            // True only when every mapped date cell in every row of the range parsed as a date.
            return bValid;
        }
    }
}
