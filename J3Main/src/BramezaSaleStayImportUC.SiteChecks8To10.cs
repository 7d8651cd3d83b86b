/*
 * Checks the column mappings for three spreadsheet import layouts (8, 9 and 10) and turns each
 * chosen spreadsheet row into a pending-sale row. For each layout, the IsValidControls method
 * first checks the file, the row range and the required column combos, stopping at the first
 * failure. The IsValidExcelData methods then run per-row checks before the IsValidDataType pass.
 * That pass walks rows m_fromIndex to m_toIndex of dataGridExcel and copies the cells named by the
 * layout's combos into new rows of m_dtTableDet. The methods share the range fields, the grid,
 * m_dbDet and m_dtRowDet.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Properties;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// BramezaSaleStayImportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BramezaSaleStayImportUC : MdiChildCommon
    {
        /// <summary>
        /// Builds one pending-sale row per spreadsheet row for layout 8 and shows a progress dialog
        /// while it works. It returns false only when LoadBase fails; once the loop is reached, the
        /// result is always true.
        /// </summary>
        private bool IsValidDataType_8()
        {
            bool bResult = true;
            // LoadBase runs before the dialog opens, so a failed load returns without showing any
            // progress.
            if (!LoadBase())
                return false;

            // The dialog's maximum is the end of the range, not the number of rows in it. For a
            // range of 3 to 10, Increase is called 8 times against a maximum of 10.
            double maximumProgress = double.Parse(m_toIndex.ToString());
            ProgressDialog pd = new ProgressDialog();
            string strMessage = string.Empty;

            strMessage = "대기매출";
            pd.Show(Owner, strMessage + Properties.Resources.Str04407, maximumProgress);

            // m_fromIndex and m_toIndex are 1-based and inclusive, while grid rows are 0-based.
            // For a range of 1 to 5, the loop visits grid rows 0 through 4.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                pd.Increase();

                // Every field starts empty or zero on each row. Fields that layout 8 never reads
                // from the sheet are stored with these defaults, so no value carries over from the
                // previous row.
                string strDealDate = string.Empty;
                string strOrderTime = string.Empty;
                string strPayTime = string.Empty;
                string strCollTime = string.Empty;
                string strSite = string.Empty;
                string strPName = string.Empty;
                string strOpName = string.Empty;
                double dblQnt = 0;
                double dblTotal = 0;
                double dblDelPrice = 0;

                string strBuyId = string.Empty;
                string strBuyName = string.Empty;
                string strBuyTelno = string.Empty;
                string strBuyHpno = string.Empty;
                string strReceivName = string.Empty;
                string strReceivTelno = string.Empty;
                string strReceivHpno = string.Empty;
                string strDelType = string.Empty;
                string strDelZip = string.Empty;
                string strAddress = string.Empty;
                string strAddressM = string.Empty;
                string strAddressD = string.Empty;

                string strDelMsg = string.Empty;
                string strDelName = string.Empty;
                string strInvoice = string.Empty;
                string strCaution = string.Empty;
                string strOrdno = string.Empty;
                string strPCode = string.Empty;
                string strSitecode = string.Empty;
                string strSiteOrdno = string.Empty;
                string strSitePCode = string.Empty;
                string strAdd = string.Empty;
                double dblOpPrice = 0;
                double dblAddPrice = 0;
                double dblPrice = 0;
                double dblAmount = 0;

                // A new table object is created on every pass. GetNewRow is then called on it with
                // the shared m_dtTableDet.
                m_dbDet = new MarsaSaleStayTable(GVar.Db);

                strSite = "리쌤";
                // The same order-time cell supplies both the deal date (date only) and the full
                // order timestamp. DateTime.Parse throws if the cell text is not a date, and
                // nothing in this method catches that.
                strDealDate = DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_ordtime_8.SelectedIndex]).ToString()).ToString("yyyy-MM-dd");
                strOrderTime = DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_ordtime_8.SelectedIndex]).ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                strSiteOrdno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_siteordno_8.SelectedIndex]).ToString();
                strPName = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_pname_8.SelectedIndex]).ToString();
                // SelectedIndex 0 is the "[ * ]" no-mapping entry, so quantity is read only when a
                // real column is chosen. An empty cell also leaves quantity at 0.
                if (cmbMk_qnt_8.SelectedIndex > 0)
                {
                    string strCellData = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_qnt_8.SelectedIndex]).ToString();
                    if (strCellData != "")
                    {
                        dblQnt = GMod.ConvertToDouble(strCellData);
                    }
                }

                strReceivName = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivname_8.SelectedIndex]).ToString();
                strReceivTelno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivtelno_8.SelectedIndex]).ToString();
                strReceivHpno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivhpno_8.SelectedIndex]).ToString();
                // Hyphens are removed from the postal code, so "123-45" is stored as "12345".
                strDelZip = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delzip_8.SelectedIndex]).ToString().Replace("-", "");
                strAddress = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_deladdr_8.SelectedIndex]).ToString();
                // The delivery message and delivery name columns are optional. They stay empty
                // when their combo is at index 0.
                if (cmbMk_delmsg_8.SelectedIndex > 0)
                {
                    strDelMsg = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delmsg_8.SelectedIndex]).ToString();
                }
                if (cmbMk_delname_8.SelectedIndex > 0)
                {
                    strDelName = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delname_8.SelectedIndex]).ToString();
                }

                // The new row is held in the shared m_dtRowDet field. Each assignment below writes
                // into it by column name.
                m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);

                m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;
                m_dtRowDet["inflow_type"] = 10;
                m_dtRowDet["dealdate"] = strDealDate;
                m_dtRowDet["mk_site"] = strSite;
                m_dtRowDet["mk_pname"] = strPName;
                m_dtRowDet["mk_opname"] = strOpName;
                m_dtRowDet["mk_ordtime"] = strOrderTime;

                // Pay time and collection time are never read in this layout. Both stay empty, so
                // those two columns are left unassigned.
                if (strPayTime != string.Empty)
                    m_dtRowDet["mk_paytime"] = strPayTime;

                if (strCollTime != string.Empty)
                    m_dtRowDet["mk_coltime"] = strCollTime;

                m_dtRowDet["mk_qnt"] = dblQnt;
                m_dtRowDet["mk_total"] = dblTotal;
                m_dtRowDet["mk_buyid"] = strBuyId;
                m_dtRowDet["mk_buyname"] = strBuyName;
                m_dtRowDet["mk_buytelno"] = strBuyTelno;
                m_dtRowDet["mk_buyhpno"] = strBuyHpno;
                m_dtRowDet["mk_receivname"] = strReceivName;

                // When one receiver phone field is empty, the other fills in for it. A row with
                // only a mobile number stores that number in both the phone and mobile columns. If
                // both are empty, both columns are stored empty.
                if (strReceivTelno == "")
                    m_dtRowDet["mk_receivtelno"] = strReceivHpno;
                else
                    m_dtRowDet["mk_receivtelno"] = strReceivTelno;
                // This check uses the original strReceivTelno, not the value just written. The two
                // fallbacks are therefore independent.
                if (strReceivHpno == "")
                    m_dtRowDet["mk_receivhpno"] = strReceivTelno;
                else
                    m_dtRowDet["mk_receivhpno"] = strReceivHpno;

                m_dtRowDet["mk_deltype"] = strDelType;
                m_dtRowDet["mk_delprice"] = dblDelPrice;
                // AddrSeparation2 splits the full address into the two out values. The full
                // address is still stored unchanged alongside them.
                AddrSeparation2(strAddress, out strAddressM, out strAddressD);
                m_dtRowDet["mk_delzip"] = strDelZip;
                m_dtRowDet["mk_deladdr"] = strAddress;
                m_dtRowDet["mk_deladdr_m"] = strAddressM;
                m_dtRowDet["mk_deladdr_d"] = strAddressD;
                m_dtRowDet["mk_delmsg"] = strDelMsg;
                m_dtRowDet["mk_delname"] = strDelName;
                m_dtRowDet["mk_invoice"] = strInvoice;
                m_dtRowDet["mk_caution"] = strCaution;
                m_dtRowDet["mk_ordno"] = strOrdno;
                m_dtRowDet["mk_pcode"] = strPCode;
                m_dtRowDet["mk_sitecode"] = strSitecode;
                m_dtRowDet["mk_siteordno"] = strSiteOrdno;
                m_dtRowDet["mk_sitepcode"] = strSitePCode;
                m_dtRowDet["mk_add"] = strAdd;
                m_dtRowDet["mk_opprice"] = dblOpPrice;
                m_dtRowDet["mk_addprice"] = dblAddPrice;
                m_dtRowDet["mk_price"] = dblPrice;
                m_dtRowDet["mk_amount"] = dblAmount;
            }

            pd.Close();
            // bResult is never set to false inside the loop.
            return bResult;
        }

        /// <summary>
        /// Runs the layout 9 control checks in order: file, then range, then required combos. Each
        /// check returns on its first failure, so a later check runs only after the earlier ones
        /// pass.
        /// </summary>
        private bool IsValidControls_9()
        {
            if (!IsValidExcelFile())
            {
                return false;
            }

            if (!IsValidRange())
            {
                return false;
            }

            if (!IsValidMustComboBox_9())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requires a real column for each field listed below. Index 0 of every combo is the "[ *
        /// ]" placeholder. Only the first unmapped field is reported, in the order checked.
        /// </summary>
        private bool IsValidMustComboBox_9()
        {
            if (cmbMk_pname_9.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문선택사항은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_receivname_9.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_receivtelno_9.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자전화번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_receivhpno_9.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자휴대폰번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_delzip_9.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송지우편번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_deladdr_9.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송지주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The per-row product-name check must pass before the row-building pass starts. A blank
        /// product name therefore stops the import before any rows are built.
        /// </summary>
        private bool IsValidExcelData_9()
        {
            if (!IsValidBaseData_9())
            {
                return false;
            }
            if (!IsValidDataType_9())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds pending-sale rows for layout 9 and follows the same loop, progress and row layout
        /// as layout 8. It differs in how it reads the order time, product and option fields,
        /// prices, buyer fields, invoice and caution.
        /// </summary>
        private bool IsValidDataType_9()
        {
            bool bResult = true;

            if (!LoadBase())
                return false;

            double maximumProgress = double.Parse(m_toIndex.ToString());
            ProgressDialog pd = new ProgressDialog();
            string strMessage = string.Empty;

            strMessage = "대기매출";
            pd.Show(Owner, strMessage + Properties.Resources.Str04407, maximumProgress);

            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                pd.Increase();

                string strDealDate = string.Empty;
                string strOrderTime = string.Empty;
                string strPayTime = string.Empty;
                string strCollTime = string.Empty;
                string strSite = string.Empty;
                string strPName = string.Empty;
                string strOpName = string.Empty;
                double dblQnt = 0;
                double dblTotal = 0;
                double dblDelPrice = 0;

                string strBuyId = string.Empty;
                string strBuyName = string.Empty;
                string strBuyTelno = string.Empty;
                string strBuyHpno = string.Empty;
                string strReceivName = string.Empty;
                string strReceivTelno = string.Empty;
                string strReceivHpno = string.Empty;
                string strDelType = string.Empty;
                string strDelZip = string.Empty;
                string strAddress = string.Empty;
                string strAddressM = string.Empty;
                string strAddressD = string.Empty;

                string strDelMsg = string.Empty;
                string strDelName = string.Empty;
                string strInvoice = string.Empty;
                string strCaution = string.Empty;
                string strOrdno = string.Empty;
                string strPCode = string.Empty;
                string strSitecode = string.Empty;
                string strSiteOrdno = string.Empty;
                string strSitePCode = string.Empty;
                string strAdd = string.Empty;
                double dblOpPrice = 0;
                double dblAddPrice = 0;
                double dblPrice = 0;
                double dblAmount = 0;

                m_dbDet = new MarsaSaleStayTable(GVar.Db);

                strSite = "현대상사";
                // The null-conditional ToString turns an empty cell into null. TryParse returns
                // false for null as well as for text that is not a date, so both cases take the
                // else branch.
                if (DateTime.TryParse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_ordtime_9.SelectedIndex])?.ToString(), out DateTime dtOrderTime))
                {
                    strDealDate = dtOrderTime.ToString("yyyy-MM-dd");
                    // The order time is rebuilt from the date-only string, so the time of day is
                    // dropped. Any parsed order time is stored as that date at 00:00:00.
                    strOrderTime = DateTime.Parse(strDealDate).ToString("yyyy-MM-dd HH:mm:ss");
                }
                else
                {
                    // When the cell cannot be parsed, the current local date is used. Unlike the
                    // parsed case, this timestamp keeps the current time of day.
                    strDealDate = DateTime.Now.ToString("yyyy-MM-dd");
                    strOrderTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                }
                // The site order number is optional here. The site product code on the next line
                // is read without a placeholder check.
                if (cmbMk_siteordno_9.SelectedIndex > 0)
                {
                    strSiteOrdno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_siteordno_9.SelectedIndex]).ToString();
                }
                // The combo's selected index is used directly as the grid column index. At index
                // 0, this reads grid column 0.
                strSitePCode = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_sitepcode_9.SelectedIndex]).ToString();

                // The product cell holds combined text. OpnameSeparation, given layout 9, splits
                // it into a product code, product name, option name and quantity. The returned
                // code is not stored in the row.
                string strOpTextName = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_pname_9.SelectedIndex]).ToString();
                OpnameSeparation(strOpTextName, 9, out string strSepPCode, out strPName, out strOpName, out dblQnt);

                // Extra price and delivery price are optional. They stay 0 when unmapped or when
                // the cell is empty.
                if (cmbMk_addprice_9.SelectedIndex > 0)
                {
                    string strCellData = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_addprice_9.SelectedIndex]).ToString();
                    if (strCellData != "")
                    {
                        dblAddPrice = GMod.ConvertToDouble(strCellData);
                    }
                }
                if (cmbMk_delprice_9.SelectedIndex > 0)
                {
                    string strCellData = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delprice_9.SelectedIndex]).ToString();
                    if (strCellData != "")
                    {
                        dblDelPrice = GMod.ConvertToDouble(strCellData);
                    }
                }

                // These buyer combos are not required, so an unmapped one leaves its field empty.
                if (cmbMk_buyid_9.SelectedIndex > 0)
                {
                    strBuyId = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buyid_9.SelectedIndex]).ToString();
                }
                if (cmbMk_buyname_9.SelectedIndex > 0)
                {
                    strBuyName = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buyname_9.SelectedIndex]).ToString();
                }
                if (cmbMk_buytelno_9.SelectedIndex > 0)
                {
                    strBuyTelno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buytelno_9.SelectedIndex]).ToString();
                }
                if (cmbMk_buyhpno_9.SelectedIndex > 0)
                {
                    strBuyHpno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buyhpno_9.SelectedIndex]).ToString();
                }
                strReceivName = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivname_9.SelectedIndex]).ToString();
                strReceivTelno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivtelno_9.SelectedIndex]).ToString();
                strReceivHpno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivhpno_9.SelectedIndex]).ToString();
                strDelZip = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delzip_9.SelectedIndex]).ToString().Replace("-", "");
                strAddress = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_deladdr_9.SelectedIndex]).ToString();
                if (cmbMk_delmsg_9.SelectedIndex > 0)
                {
                    strDelMsg = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delmsg_9.SelectedIndex]).ToString();
                }
                if (cmbMk_delname_9.SelectedIndex > 0)
                {
                    strDelName = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delname_9.SelectedIndex]).ToString();
                }
                // Invoice and caution are read without the placeholder check, so a combo left at
                // index 0 reads grid column 0.
                strInvoice = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_invoice_9.SelectedIndex]).ToString();
                strCaution = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_caution_9.SelectedIndex]).ToString();

                m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);

                m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;
                m_dtRowDet["inflow_type"] = 10;
                m_dtRowDet["dealdate"] = strDealDate;
                m_dtRowDet["mk_site"] = strSite;
                m_dtRowDet["mk_pname"] = strPName;
                m_dtRowDet["mk_opname"] = strOpName;
                m_dtRowDet["mk_ordtime"] = strOrderTime;

                if (strPayTime != string.Empty)
                    m_dtRowDet["mk_paytime"] = strPayTime;

                if (strCollTime != string.Empty)
                    m_dtRowDet["mk_coltime"] = strCollTime;

                m_dtRowDet["mk_qnt"] = dblQnt;
                m_dtRowDet["mk_total"] = dblTotal;
                m_dtRowDet["mk_buyid"] = strBuyId;
                m_dtRowDet["mk_buyname"] = strBuyName;
                m_dtRowDet["mk_buytelno"] = strBuyTelno;
                m_dtRowDet["mk_buyhpno"] = strBuyHpno;
                m_dtRowDet["mk_receivname"] = strReceivName;

                // This uses the same two-way phone fallback as layout 8. A blank phone number
                // takes the mobile number, and a blank mobile number takes the phone number.
                if (strReceivTelno == "")
                    m_dtRowDet["mk_receivtelno"] = strReceivHpno;
                else
                    m_dtRowDet["mk_receivtelno"] = strReceivTelno;
                if (strReceivHpno == "")
                    m_dtRowDet["mk_receivhpno"] = strReceivTelno;
                else
                    m_dtRowDet["mk_receivhpno"] = strReceivHpno;

                m_dtRowDet["mk_deltype"] = strDelType;
                m_dtRowDet["mk_delprice"] = dblDelPrice;
                // The address is split the same way as in layout 8. The zip code had its hyphens
                // removed when it was read above.
                AddrSeparation2(strAddress, out strAddressM, out strAddressD);
                m_dtRowDet["mk_delzip"] = strDelZip;
                m_dtRowDet["mk_deladdr"] = strAddress;
                m_dtRowDet["mk_deladdr_m"] = strAddressM;
                m_dtRowDet["mk_deladdr_d"] = strAddressD;
                m_dtRowDet["mk_delmsg"] = strDelMsg;
                m_dtRowDet["mk_delname"] = strDelName;
                m_dtRowDet["mk_invoice"] = strInvoice;
                m_dtRowDet["mk_caution"] = strCaution;
                m_dtRowDet["mk_ordno"] = strOrdno;
                m_dtRowDet["mk_pcode"] = strPCode;
                m_dtRowDet["mk_sitecode"] = strSitecode;
                m_dtRowDet["mk_siteordno"] = strSiteOrdno;
                m_dtRowDet["mk_sitepcode"] = strSitePCode;
                m_dtRowDet["mk_add"] = strAdd;
                m_dtRowDet["mk_opprice"] = dblOpPrice;
                m_dtRowDet["mk_addprice"] = dblAddPrice;
                m_dtRowDet["mk_price"] = dblPrice;
                m_dtRowDet["mk_amount"] = dblAmount;
            }

            pd.Close();
            // As in layout 8, the result is false only when LoadBase fails.
            return bResult;
        }

        /// <summary>
        /// Checks that every row in the range has a non-blank product cell. The loop does not stop
        /// at the first blank, so every blank row gets its own log entry before false is returned.
        /// </summary>
        private bool IsValidBaseData_9()
        {
            bool result = true;

            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                // Unlike the row-building pass, this looks up the grid column by the combo's
                // selected value as a name, not by its index.
                string strCellData = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_pname_9.SelectedValue.ToString()]).ToString();
                // TrimEnd makes a cell of only spaces count as blank.
                if (strCellData.TrimEnd().Equals(string.Empty))
                {
                    result = false;
                    // Each blank row is logged with the DUPLICATION error type, the 0-based row
                    // index and the product-name combo.
                    AddLog(ImportErrorType.DUPLICATION, i, cmbMk_pname_9);
                }
            }

            return result;
        }

        /// <summary>
        /// Runs the same three ordered checks as layout 9: file, range, then layout 10's required
        /// combos.
        /// </summary>
        private bool IsValidControls_10()
        {
            if (!IsValidExcelFile())
            {
                return false;
            }

            if (!IsValidRange())
            {
                return false;
            }

            if (!IsValidMustComboBox_10())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Layout 10 requires 13 mapped columns and checks them in the order below, reporting only
        /// the first one left at the "[ * ]" entry. Unlike layout 9, the receiver mobile number is
        /// not required here.
        /// </summary>
        private bool IsValidMustComboBox_10()
        {
            // The order number and order time are checked first. With several fields unmapped, the
            // message names the earliest one in this list.
            if (cmbMk_ordno_10.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_ordtime_10.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문일시는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_receivname_10.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령인은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_delzip_10.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("우편번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_deladdr_10.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_receivtelno_10.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("전화번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_total_10.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("총 상품 가격은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_pname_10.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_sitepcode_10.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품코드는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_opname_10.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("옵션명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_price_10.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("판매가는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_qnt_10.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_siteordno_10.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("개별 주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The deal-date check runs first, so a failing date check stops layout 10 before its
        /// row-building pass starts.
        /// </summary>
        private bool IsValidExcelData_10()
        {
            if (!IsValidDealDate_10())
            {
                return false;
            }
            if (!IsValidDataType_10())
            {
                return false;
            }

            return true;
        }
    }
}
