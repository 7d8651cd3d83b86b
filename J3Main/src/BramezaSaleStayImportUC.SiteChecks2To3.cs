/*
 * Copies the mapped columns of the rows shown in dataGridExcel into sale-stay detail rows, and
 * checks a second layout's order times before import. Each combo box holds the column index picked
 * for one field, and an index of 0 leaves an optional field at its default. Both layouts walk the
 * same zero-based range, from m_fromIndex - 1 up to but not including m_toIndex. IsValidDataType_2
 * fills the shared m_dtRowDet from the shared m_dtTableDet once LoadBase has succeeded.
 * IsValidExcelData_3 runs the date check before the type check and stops at the first failure.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using J3Main.DbObject;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// BramezaSaleStayImportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BramezaSaleStayImportUC : MdiChildCommon
    {
        /// <summary>
        /// Returns false only when LoadBase fails. Every row in range is then read and written, so
        /// it returns true unless a parse throws.
        /// </summary>
        private bool IsValidDataType_2()
        {
            bool b = true;

            // The base data must load before any row is built. If it does not, no progress dialog
            // is opened and no rows are read.
            if (!this.LoadBase())
            {
                return false;
            }

            //진행사항 표시
            double dMax = double.Parse(m_toIndex.ToString());
            // The dialog's maximum is m_toIndex, and it is advanced once for each row the loop
            // visits.
            ProgressDialog progress = new ProgressDialog();
            string strProgMsg = string.Empty;
            strProgMsg = "대기매출";
            progress.Show(this.Owner, strProgMsg + Properties.Resources.Str04407, dMax);  //검사 중입니다.

            // m_fromIndex is one-based, so it is shifted down by one, while m_toIndex is used as
            // an exclusive bound. For example, a range of 3 to 5 reads grid rows 2, 3 and 4.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                progress.Increase();

                string strOrdTime = string.Empty;
                string strOrdTime2 = string.Empty;
                string strPayTime = string.Empty;
                string strColTime = string.Empty;
                string strSiteOrdNo = string.Empty;
                string strSiteName = string.Empty;
                string strPName = string.Empty;
                string strOpName = string.Empty;
                double dQnt = 0;
                double dPrice = 0;
                double dTotal = 0;
                string strBuyId = string.Empty;
                string strBuyName = string.Empty;
                string strBuyTelNo = string.Empty;
                string strBuyHpNo = string.Empty;
                string strReceivName = string.Empty;
                string strReceivTelNo = string.Empty;
                string strReceivHpNo = string.Empty;
                string strDelType = string.Empty;
                double dDelPrice = 0;
                string strDelZip = string.Empty;
                string strDelAddr = string.Empty;
                string strMByAddress = string.Empty;
                string strDByAddress = string.Empty;
                string strDelMsg = string.Empty;
                string strDelName = string.Empty;
                string strInvoice = string.Empty;
                string strCaution = string.Empty;
                string strMarsaOrdNo = string.Empty;
                string strSitePCode = string.Empty;
                string strAdd = string.Empty;
                double dOpPrice = 0;
                double dAddPrice = 0;

                double dGetAmount = 0;

                // A fresh table object is created for each row, and it supplies the new row from
                // m_dtTableDet further down.
                m_dbDet = new MarsaSaleStayTable(GVar.Db);

                // The same order-time cell is read twice: once cut to a date for dealdate, and
                // once kept at full time for mk_ordtime. These date columns are read without a
                // SelectedIndex guard, so DateTime.Parse throws on a cell it cannot read.
                strOrdTime = DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_ordtime_2.SelectedIndex]).ToString()).ToString("yyyy-MM-dd");      //주문일
                strOrdTime2 = DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_ordtime_2.SelectedIndex]).ToString()).ToString("yyyy-MM-dd HH:mm:ss");     //주문시간
                // A parsed and formatted time is never empty. The checks further down therefore
                // set mk_paytime and mk_coltime whenever parsing succeeded.
                strPayTime = DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_paytime_2.SelectedIndex]).ToString()).ToString("yyyy-MM-dd HH:mm:ss");         //입금/결제일시
                strColTime = DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_coltime_2.SelectedIndex]).ToString()).ToString("yyyy-MM-dd HH:mm:ss");          //수집시간
                strSiteOrdNo = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_siteordno_2.SelectedIndex]).ToString();     //사이트 상세주문번호
                strSiteName = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_site_2.SelectedIndex]).ToString();           //사이트명
                strMarsaOrdNo = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_ordno_2.SelectedIndex]).ToString();        //Marsa 일련번호 @
                strSitePCode = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_sitepcode_2.SelectedIndex]).ToString();     //상품코드
                strPName = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_pname_2.SelectedIndex]).ToString();            //서비스명
                strOpName = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_opname_2.SelectedIndex]).ToString();          //옵션명

                // Numeric columns are read only when one is mapped (index above 0) and its cell is
                // not empty. Otherwise the value stays 0, so a blank price cell is stored as 0
                // rather than being rejected.
                if (cmbMk_price_2.SelectedIndex > 0)
                {
                    string strPrice = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_price_2.SelectedIndex]).ToString();       //매입단가
                    if (strPrice != "")
                    {
                        dPrice = GMod.ConvertToDouble(strPrice);
                    }
                }

                if (cmbMk_amount_2.SelectedIndex > 0)
                {
                    string strAmount = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_amount_2.SelectedIndex]).ToString();   //매입금액
                    if (strAmount != "")
                    {
                        dGetAmount = GMod.ConvertToDouble(strAmount);
                    }
                }

                if (cmbMk_total_2.SelectedIndex > 0)
                {
                    string strTotal = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_total_2.SelectedIndex]).ToString();   //매출금액
                    if (strTotal != "")
                    {
                        dTotal = GMod.ConvertToDouble(strTotal);
                    }
                }

                if (cmbMk_qnt_2.SelectedIndex > 0)
                {
                    string strQnt = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_qnt_2.SelectedIndex]).ToString();         //수량
                    if (strQnt != "")
                    {
                        dQnt = GMod.ConvertToDouble(strQnt);
                    }
                }


                // 배송방법 (O 정상배송 / F 무료배송 / R 무료배송(지역대체) / P 유료배송 / S 서비스/해외배송
                strDelType = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_deltype_2.SelectedIndex]).ToString();   //배송방법

                // The delivery charge follows the same rule: an unmapped column or a blank cell
                // leaves it at 0.
                if (cmbMk_delprice_2.SelectedIndex > 0)
                {
                    string strDelPrice = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delprice_2.SelectedIndex]).ToString();   //배송비
                    if (strDelPrice != "")
                    {
                        dDelPrice = GMod.ConvertToDouble(strDelPrice);
                    }
                }

                strBuyId = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buyid_2.SelectedIndex]).ToString();           //구매자 아이디
                strBuyName = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buyname_2.SelectedIndex]).ToString();        //구매자명
                strBuyTelNo = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buytelno_2.SelectedIndex]).ToString();      //구매자 전화번호
                strBuyHpNo = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buyhpno_2.SelectedIndex]).ToString();        //구매자 핸드폰번호
                strReceivName = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivname_2.SelectedIndex]).ToString();  //수령자명
                strReceivTelNo = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivtelno_2.SelectedIndex]).ToString();//수령자 전화번호
                strReceivHpNo = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivhpno_2.SelectedIndex]).ToString();  //수령자 핸드폰번호

                strDelZip = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delzip_2.SelectedIndex]).ToString();          //우편번호
                strDelAddr = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_deladdr_2.SelectedIndex]).ToString();        //배송지 주소
                strDelMsg = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delmsg_2.SelectedIndex]).ToString();          //메시지
                strDelName = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delname_2.SelectedIndex]).ToString();        //배송지명

                // The invoice number is optional and stays an empty string when no column is
                // mapped.
                if (cmbMk_invoice_2.SelectedIndex > 0)
                {
                    strInvoice = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_invoice_2.SelectedIndex]).ToString();        //운송장번호
                }


                // GetNewRow receives the shared detail table, and m_dtRowDet is overwritten on
                // every pass, so the loop writes through it one row at a time.
                m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);
                m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;
                // Every row from this layout is tagged with the same input_type and inflow_type 2,
                // whatever its contents.
                m_dtRowDet["inflow_type"] = 2;
                m_dtRowDet["dealdate"] = strOrdTime;
                m_dtRowDet["mk_site"] = strSiteName;
                m_dtRowDet["mk_pname"] = strPName;
                m_dtRowDet["mk_opname"] = strOpName;
                m_dtRowDet["mk_ordtime"] = strOrdTime2;
                if (strPayTime != "")
                {
                    m_dtRowDet["mk_paytime"] = strPayTime;
                }
                if (strColTime != "")
                {
                    m_dtRowDet["mk_coltime"] = strColTime;
                }
                m_dtRowDet["mk_qnt"] = dQnt;
                m_dtRowDet["mk_total"] = dTotal;
                m_dtRowDet["mk_buyid"] = strBuyId;
                m_dtRowDet["mk_buyname"] = strBuyName;
                m_dtRowDet["mk_buytelno"] = strBuyTelNo;
                m_dtRowDet["mk_buyhpno"] = strBuyHpNo;
                m_dtRowDet["mk_receivname"] = strReceivName;
                // Each receiver phone column falls back to the other when it is empty. For
                // example, tel "" and mobile "010-1" store "010-1" in both columns. If both are
                // empty, both stay empty.
                if (strReceivTelNo == "")
                {
                    m_dtRowDet["mk_receivtelno"] = strReceivHpNo;
                }
                else
                {
                    m_dtRowDet["mk_receivtelno"] = strReceivTelNo;
                }
                if (strReceivHpNo == "")
                {
                    m_dtRowDet["mk_receivhpno"] = strReceivTelNo;
                }
                else
                {
                    m_dtRowDet["mk_receivhpno"] = strReceivHpNo;
                }
                m_dtRowDet["mk_deltype"] = strDelType;
                m_dtRowDet["mk_delprice"] = dDelPrice;
                // The full address is split into two parts before the fields are stored. The raw
                // address is kept in mk_deladdr alongside the _m and _d parts.
                AddrSeparation2(strDelAddr, out strMByAddress, out strDByAddress);
                m_dtRowDet["mk_delzip"] = strDelZip;
                m_dtRowDet["mk_deladdr"] = strDelAddr;
                m_dtRowDet["mk_deladdr_m"] = strMByAddress;
                m_dtRowDet["mk_deladdr_d"] = strDByAddress;
                m_dtRowDet["mk_delmsg"] = strDelMsg;
                m_dtRowDet["mk_delname"] = strDelName;
                m_dtRowDet["mk_invoice"] = strInvoice;
                // Caution, extra text and the two option/add prices are never read from the grid
                // in this layout. They keep their initial empty or 0 values.
                m_dtRowDet["mk_caution"] = strCaution;
                m_dtRowDet["mk_ordno"] = strMarsaOrdNo;
                // The product code and site code are written as empty strings. Only the site's own
                // product code and order number come from the sheet.
                m_dtRowDet["mk_pcode"] = "";
                m_dtRowDet["mk_sitecode"] = "";
                m_dtRowDet["mk_siteordno"] = strSiteOrdNo;
                m_dtRowDet["mk_sitepcode"] = strSitePCode;
                m_dtRowDet["mk_add"] = strAdd;

                //매입단가
                m_dtRowDet["mk_opprice"] = dOpPrice;
                //매입금액
                m_dtRowDet["mk_addprice"] = dAddPrice;

                //마켓 단가
                m_dtRowDet["mk_price"] = dPrice;
                //마켓 금액
                m_dtRowDet["mk_amount"] = dGetAmount;
            }

            //progress 종료 박스
            progress.Close();

            // b is never changed after it is set, so reaching this point means true.
            return b;
        }

        /// <summary>
        /// The date check runs first, so a bad order time stops the import before the per-row type
        /// check runs.
        /// </summary>
        private bool IsValidExcelData_3()
        {
            if (!IsValidDealDate_3())
            {
                return false;
            }
            if (!IsValidDataType_3())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Scans the same zero-based row range as the other checks. The first unreadable order time
        /// logs an error and returns false at once, so any later bad rows are not logged.
        /// </summary>
        private bool IsValidDealDate_3()
        {
            bool b = true;
            string strOrdTime = string.Empty;

            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                // When no order-time column is mapped (index 0), nothing is checked and the method
                // returns true.
                if (cmbMk_ordtime_3.SelectedIndex > 0)
                {
                    strOrdTime = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_ordtime_3.SelectedIndex]).ToString();      //주문시간

                    DateTime now_datetime = default(DateTime);
                    // IsDate fills now_datetime through ref, but only its success result is used
                    // here.
                    if (!IsDate(strOrdTime, ref now_datetime))
                    //주문시간
                    {
                        b = false;
                        // The log entry records the zero-based grid row and the order-time combo
                        // box, which shows where the failure is.
                        AddLog(ImportErrorType.DATA, i, cmbMk_ordtime_3);
                        return b;
                    }
                }
            }

            // Reached only when every row passed or the column is unmapped.
            return b;
        }
    }
}
