/*
 * Validates the rows of a spreadsheet loaded into dataGridExcel before a sale-stay import, picking
 * a per-site routine from the selection in cmbCompare. For the first site group, every row in the
 * chosen range first has its payment-time cell checked with IsDate. Then LoadBase runs and each
 * row's mapped columns are read, converted and written into a row taken from
 * m_dbDet.GetNewRow(m_dtTableDet), with the delivery address split into zip, main and detail parts
 * by AddrSeparation1. The date check always runs before the row-building pass, and the first
 * failure in either stops the rest. Both dealdate and mk_ordtime come from the payment-time
 * column, one formatted as a date and the other as a date-time.
 */
using System;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.DbObject;

namespace J3Main
{
	/// <summary>
	/// BramezaSaleStayImportUC.xaml에 대한 상호 작용 논리
	/// </summary>
    public partial class BramezaSaleStayImportUC : MdiChildCommon
	{
        /// <summary>
        /// Routes on cmbCompare.SelectedIndex to one validator per site. Several indexes share a
        /// validator: 1 and 11 use _0, 7 and 8 use _6, and 0, 16 and 19 use _13, so index 0 does
        /// not map to _0. An index not listed, such as -1 with nothing selected or anything above
        /// 29, falls through every branch.
        /// </summary>
        private bool IsValidExcelData()
        {
            // Starts false so an unmatched index fails validation and the import does not proceed.
            bool isValid = false;

            if (this.cmbCompare.SelectedIndex == 1 || this.cmbCompare.SelectedIndex == 11)
            {
                isValid = this.IsValidExcelData_0();
            }
            else if (this.cmbCompare.SelectedIndex == 2)
            {
                isValid = this.IsValidExcelData_1();
            }
            else if (this.cmbCompare.SelectedIndex == 3)
            {
                isValid = this.IsValidExcelData_2();
            }
            else if (this.cmbCompare.SelectedIndex == 4)
            {
                isValid = this.IsValidExcelData_3();
            }
            else if (this.cmbCompare.SelectedIndex == 5)
            {
                isValid = this.IsValidExcelData_4();
            }
            else if (this.cmbCompare.SelectedIndex == 6)
            {
                isValid = this.IsValidExcelData_5();
            }
            else if (this.cmbCompare.SelectedIndex == 7 || this.cmbCompare.SelectedIndex == 8)
            {
                isValid = this.IsValidExcelData_6();
            }
            else if (this.cmbCompare.SelectedIndex == 9)
            {
                isValid = this.IsValidExcelData_7();
            }
            else if (this.cmbCompare.SelectedIndex == 10)
            {
                isValid = this.IsValidExcelData_8();
            }
            else if (this.cmbCompare.SelectedIndex == 12)
            {
                isValid = this.IsValidExcelData_9();
            }
            else if (this.cmbCompare.SelectedIndex == 13)
            {
                isValid = this.IsValidExcelData_10();
            }
            else if (this.cmbCompare.SelectedIndex == 14)
            {
                isValid = this.IsValidExcelData_11();
            }
            else if (this.cmbCompare.SelectedIndex == 15)
            {
                isValid = this.IsValidExcelData_12();
            }
            else if (this.cmbCompare.SelectedIndex == 0 || this.cmbCompare.SelectedIndex == 16 || this.cmbCompare.SelectedIndex == 19)
            {
                isValid = this.IsValidExcelData_13();
            }
            else if (this.cmbCompare.SelectedIndex == 17)
            {
                isValid = this.IsValidExcelData_14();
            }
            else if (this.cmbCompare.SelectedIndex == 18)
            {
                isValid = this.IsValidExcelData_15();
            }
            else if (this.cmbCompare.SelectedIndex == 20)
            {
                isValid = this.IsValidExcelData_16();
            }
            else if (this.cmbCompare.SelectedIndex == 21)
            {
                isValid = this.IsValidExcelData_17();
            }
            else if (this.cmbCompare.SelectedIndex == 22)
            {
                isValid = this.IsValidExcelData_18();
            }
            else if (this.cmbCompare.SelectedIndex == 23)
            {
                isValid = this.IsValidExcelData_19();
            }
            else if (this.cmbCompare.SelectedIndex == 24)
            {
                isValid = this.IsValidExcelData_20();
            }
            else if (this.cmbCompare.SelectedIndex == 25)
            {
                isValid = this.IsValidExcelData_21();
            }
            else if (this.cmbCompare.SelectedIndex == 26)
            {
                isValid = this.IsValidExcelData_22();
            }
            else if (this.cmbCompare.SelectedIndex == 27)
            {
                isValid = this.IsValidExcelData_23();
            }
            else if (this.cmbCompare.SelectedIndex == 28)
            {
                isValid = this.IsValidExcelData_24();
            }
            else if (this.cmbCompare.SelectedIndex == 29)
            {
                isValid = this.IsValidExcelData_25();
            }

            return isValid;
        }

        #region 서울우유3PL - 나100샵
        /// <summary>
        /// The date pass runs first and short-circuits, so the row-building pass never runs when
        /// any payment-time cell fails.
        /// </summary>
        private bool IsValidExcelData_0()
        {
            if (!this.IsValidDealDate_0())
                return false;

            if (!this.IsValidDataType_0())
                return false;

            return true;
        }

        /// <summary>
        /// The range m_fromIndex..m_toIndex is 1-based and inclusive; starting at m_fromIndex - 1
        /// turns it into grid row indexes. With from 2 and to 4 it checks grid rows 1, 2 and 3.
        /// </summary>
        private bool IsValidDealDate_0()
        {
            bool isValid = true;

            string sValue = string.Empty;

            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                // A SelectedIndex of 0 skips the check; otherwise the combo index is used directly
                // as the grid column index.
                if (cmbMk_paytime_0.SelectedIndex > 0)
                {
                    sValue = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_paytime_0.SelectedIndex]).ToString();

                    DateTime dtValue = new DateTime();
                    // Only the pass/fail result of IsDate matters here; the value it writes into
                    // dtValue is not used.
                    if (!IsDate(sValue, ref dtValue))
                    {
                        isValid = false;

                        // Logs the 0-based grid row and the combo box whose column failed, then
                        // returns at once, so at most one date error is reported per run.
                        AddLog(ImportErrorType.DATA, i, cmbMk_paytime_0);

                        return isValid;
                    }
                }
            }

            return isValid;
        }

         private bool IsValidDataType_0()
        {
            // This returns false when LoadBase fails or a row's address cannot be split. Other row
            // problems surface as exceptions, not as a false result.
            bool isValid = true;

            // A failing LoadBase returns before the progress dialog is created, so there is
            // nothing to close.
            if (!this.LoadBase())
                return false;

            // The progress maximum is m_toIndex while the loop runs m_toIndex - m_fromIndex + 1
            // times; with from 3 and to 10 the maximum is 10 and Increase is called 8 times.
            double cnt = double.Parse(m_toIndex.ToString());
            ProgressDialog pDialog = new ProgressDialog();
            string title = string.Empty;
            title = "대기매출";
            pDialog.Show(Owner, title + J3Main.Properties.Resources.Str04407, cnt);

            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                // Advances once per row, before that row's cells are read.
                pDialog.Increase();

                string mk_dealdate = string.Empty;
                string mk_ordtime = string.Empty;
                string mk_paytime = string.Empty;
                string mk_coltime = string.Empty;
                string mk_site = string.Empty;
                string mk_pname = string.Empty;
                string mk_opname = string.Empty;
                double mk_qnt = 0;
                double mk_total = 0;
                double mk_delprice = 0;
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
                double mk_opprice = 0;
                double mk_addprice = 0;
                double mk_price = 0;
                double mk_amount = 0;





                // A new MarsaSaleStayTable bound to GVar.Db is created on each pass; after the
                // loop m_dbDet holds the last one.
                m_dbDet = new MarsaSaleStayTable(GVar.Db);

                // This method is reached for index 1 and 11, so only 1 gets the first site label
                // and 11 always gets the second.
                if (this.cmbCompare.SelectedIndex == 1)
                {
                    mk_site = "서울우유3PL-나100샵";
                }
                else
                {
                    mk_site = "향천-나100샵";
                }


                // 결제일시
                mk_dealdate = DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_paytime_0.SelectedIndex]).ToString()).ToString("yyyy-MM-dd");


                // 주문일시
                mk_ordtime = DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_paytime_0.SelectedIndex]).ToString()).ToString("yyyy-MM-dd HH:mm:ss");


                // 구매자
                mk_buyname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buyname_0.SelectedIndex]).ToString();
                // 구매자ID
                mk_buyid = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buyid_0.SelectedIndex]).ToString();





                // 주문번호
                mk_ordno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_ordno_0.SelectedIndex]).ToString();

                // 마켓사이트주문번호
                mk_siteordno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_siteordno_0.SelectedIndex]).ToString();

                // 마켓사이트상품코드
                mk_sitecode = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_sitecode_0.SelectedIndex]).ToString();

                // 마켓사이트상품코드
                mk_sitepcode = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_sitepcode_0.SelectedIndex]).ToString();



                // 마켓사이트상품명
                mk_pname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_pname_0.SelectedIndex]).ToString();

                // 마켓사이트옵션명
                mk_opname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_opname_0.SelectedIndex]).ToString();





                // Numeric columns are optional: a SelectedIndex of 0 or an empty cell leaves the
                // value at 0, otherwise GMod.ConvertToDouble converts the text. The text columns
                // above are read without such a guard.
                if (cmbMk_qnt_0.SelectedIndex > 0)
                {
                    // 수량
                    string _data = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_qnt_0.SelectedIndex]).ToString();

                    if (_data != "")
                        mk_qnt = GMod.ConvertToDouble(_data);
                }


                // Same optional pattern; the price is read as given and not derived from quantity.
                if (cmbMk_price_0.SelectedIndex > 0)
                {
                    // 상품금액
                    string _data = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_price_0.SelectedIndex]).ToString();

                    if (_data != "")
                        mk_price = GMod.ConvertToDouble(_data);
                }


                // Same optional pattern for the delivery charge.
                if (cmbMk_delprice_0.SelectedIndex > 0)
                {
                    // 배송비
                    string _data = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delprice_0.SelectedIndex]).ToString();

                    if (_data != "")
                        mk_delprice = GMod.ConvertToDouble(_data);
                }


                // The paid total is stored as read, not computed from price, quantity and delivery
                // charge.
                if (cmbMk_total_0.SelectedIndex > 0)
                {
                    // 결제금액
                    string _data = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_total_0.SelectedIndex]).ToString();

                    if (_data != "")
                        mk_total = GMod.ConvertToDouble(_data);
                }


                // 우체국 파일 업로드시 상품명 
                mk_delname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delname_0.SelectedIndex]).ToString();


                // Invoice is optional and stays an empty string when no column is mapped.
                if (cmbMk_invoice_0.SelectedIndex > 0)
                {
                    // 송장번호
                    mk_invoice = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_invoice_0.SelectedIndex]).ToString();
                }


                // 받는사람
                mk_receivname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivname_0.SelectedIndex]).ToString();

                // 전화번호 
                mk_receivtelno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivtelno_0.SelectedIndex]).ToString();

                // 배송지
                mk_deladdr = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_deladdr_0.SelectedIndex]).ToString();


                // 우체국 파일 업로드시 메시지
                mk_delmsg = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delmsg_0.SelectedIndex]).ToString();
                



                // The row is obtained before the address is split, so an address failure further
                // down returns false after this row has been partly filled.
                m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);

                // input_type tags the row as coming from this Excel path; inflow_type is fixed at
                // 0.
                m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;
                m_dtRowDet["inflow_type"] = 0;
                m_dtRowDet["dealdate"] = mk_dealdate;
                m_dtRowDet["mk_site"] = mk_site;
                m_dtRowDet["mk_pname"] = mk_pname;
                m_dtRowDet["mk_opname"] = mk_opname;
                m_dtRowDet["mk_ordtime"] = mk_ordtime;

                // mk_paytime and mk_coltime keep their empty initial values in this method, so
                // these guards leave both columns unwritten.
                if (mk_paytime != "")
                    m_dtRowDet["mk_paytime"] = mk_paytime;

                if (mk_coltime != "")
                    m_dtRowDet["mk_coltime"] = mk_coltime;
                    
                m_dtRowDet["mk_qnt"] = mk_qnt;
                m_dtRowDet["mk_total"] = mk_total;
                m_dtRowDet["mk_buyid"] = mk_buyid;
                m_dtRowDet["mk_buyname"] = mk_buyname;

                // Buyer phone fields are never read from the sheet here and are stored empty.
                m_dtRowDet["mk_buytelno"] = mk_buytelno;
                m_dtRowDet["mk_buyhpno"] = mk_buyhpno;

                m_dtRowDet["mk_receivname"] = mk_receivname;

                // Each receiver phone column falls back to the other when blank. mk_receivhpno is
                // not read from the sheet, so when the telephone cell holds A both columns end up
                // as A.
                if (mk_receivtelno == "")
                    m_dtRowDet["mk_receivtelno"] = mk_receivhpno;
                else
                    m_dtRowDet["mk_receivtelno"] = mk_receivtelno;

                if (mk_receivhpno == "")
                    m_dtRowDet["mk_receivhpno"] = mk_receivtelno;
                else
                    m_dtRowDet["mk_receivhpno"] = mk_receivhpno;
                    
                // Delivery type is not read here and is stored empty.
                m_dtRowDet["mk_deltype"] = mk_deltype;
                m_dtRowDet["mk_delprice"] = mk_delprice;
                // Only ArgumentException is caught, which is what AddrSeparation1 throws for a
                // non-matching address; the dialog is closed before returning false.
                try
                {
                    this.AddrSeparation1(mk_deladdr, out mk_delzip, out mk_deladdr_m, out mk_deladdr_d);
                }
                catch (ArgumentException)
                {
                    AddLog(ImportErrorType.DATA, i, cmbMk_deladdr_0);
                    pDialog.Close();
                    return false;
                }
                // mk_deladdr keeps the full original address text next to its split parts.
                m_dtRowDet["mk_delzip"] = mk_delzip;
                m_dtRowDet["mk_deladdr"] = mk_deladdr;
                m_dtRowDet["mk_deladdr_m"] = mk_deladdr_m;
                m_dtRowDet["mk_deladdr_d"] = mk_deladdr_d;
                m_dtRowDet["mk_delmsg"] = mk_delmsg;
                m_dtRowDet["mk_delname"] = mk_delname;
                m_dtRowDet["mk_invoice"] = mk_invoice;
                // Caution, product code, add-on text, option price, add-on price and amount keep
                // their initial empty or zero values.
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

            // Closes the progress dialog after the last row on the normal path.
            pDialog.Close();

            return isValid;
        }

        /// <summary>
        /// Splits text of the form "(zip) address (detail)". For "(12345) Main Road 10 (Apt 3)" it
        /// yields zip 12345, main "Main Road 10" and detail "Apt 3"; for "(12345) Main Road 10" it
        /// yields main "Main Road" and detail "10".
        /// </summary>
        private void AddrSeparation1(string _sAddr, out string _sDelzip, out string _sDeladdr_m, out string _sDeladdr_d)
        {
            // Every out parameter is set to empty first so each return path has them assigned.
            _sDelzip = string.Empty;
            _sDeladdr_m = string.Empty;
            _sDeladdr_d = string.Empty;

            // 정규표현식: (12345) 도로명주소 (상세주소) 형태 매칭
            string pattern = @"^\((\d{5})\)\s+(.+?)(?:\s*\((.+)\))?$";
            // The zip must be exactly five digits in parentheses at the start, followed by at
            // least one whitespace character. The lazy address group leaves a trailing
            // parenthetical to the optional third group.
            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(_sAddr, pattern);

            if (m.Success)
            {
                _sDelzip = m.Groups[1].Value;
                string addr = m.Groups[2].Value.Trim();
                string detail = m.Groups[3].Success ? m.Groups[3].Value.Trim() : "";
                // detail이 비어있는 경우, addr 마지막 하위 주소 분리
                if (string.IsNullOrEmpty(detail))
                {
                    // addr is trimmed, so any space found is interior; the last word becomes the
                    // detail part.
                    int idx = addr.LastIndexOf(' ');
                    if (idx > 0)
                    {
                        _sDeladdr_m = addr.Substring(0, idx).Trim();
                        _sDeladdr_d = addr.Substring(idx + 1).Trim();
                    }
                    else
                    {
                        // A single word with no space goes entirely to the main part and the
                        // detail stays empty.
                        _sDeladdr_m = addr;
                        _sDeladdr_d = "";
                    }
                }
                else
                {
                    // When a parenthetical detail exists, the address before it is kept whole as
                    // the main part.
                    _sDeladdr_m = addr;
                    _sDeladdr_d = detail;
                }
            }
            else
            {
                // A non-matching address throws instead of returning blanks. IsValidDataType_0
                // catches it, logs the row and stops the import before anything is saved.
                throw new ArgumentException("주소 형식이 올바르지 않습니다.");
            }
        }
        #endregion

        #region mar2mar-뱅뱅숍-나100샵
        /// <summary>
        /// Uses the same order as the first group: the date pass must succeed before the data-type
        /// pass runs.
        /// </summary>
        private bool IsValidExcelData_1()
        {
            if (!this.IsValidDealDate_1())
                return false;

            if (!this.IsValidDataType_1())
                return false;

            return true;
        }

        /// <summary>
        /// Works like IsValidDealDate_0 over the same 1-based range but checks the order-time
        /// column mapped by cmbMk_ordtime_1, skipping when its index is 0.
        /// </summary>
        private bool IsValidDealDate_1()
        {
            bool isValid = true;

            string sValue = string.Empty;

            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                if (cmbMk_ordtime_1.SelectedIndex > 0)
                {
                    sValue = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_ordtime_1.SelectedIndex]).ToString();

                    DateTime dtValue = new DateTime();
                    // As above, only whether the cell parses as a date matters; the parsed value
                    // is discarded.
                    if (!IsDate(sValue, ref dtValue))
                    {
                        isValid = false;

                        // Logs the first failing row with cmbMk_ordtime_1 and stops, so later rows
                        // are not checked.
                        AddLog(ImportErrorType.DATA, i, cmbMk_ordtime_1);

                        return isValid;
                    }
                }
            }

            return isValid;
        }
        #endregion
	}
}
