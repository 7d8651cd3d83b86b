/*
 * Turns a chosen range of rows from a spreadsheet grid into detail rows for two shops: shop 14 and
 * shop 15. Each shop has three parts. A column check makes sure every required combo box points at
 * a real column. A row loop reads those columns for each grid row and fills a new row obtained
 * from m_dbDet.GetNewRow(m_dtTableDet). Shop 15 also has an outer check that tests the deal date
 * before the loop runs. The loops read Columns[SelectedIndex] directly, so the required-column
 * checks need to pass before a loop runs. Without them, a combo left at index 0 reads grid column
 * 0. Both loops share m_fromIndex, m_toIndex, m_dtTableDet, m_dtRowDet and m_dbDet with the rest
 * of the class.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using MjLib;
using MjWpfForms;
using DevExpress.Xpf.Docking;

namespace J3Main
{
    /// <summary>
    /// UC_MarsaSaleStayUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BramezaSaleStayImportUC : MdiChildCommon
    {
        #region [-----------14. 백년밥상--------------------------------------------------------------------]

        /// <summary>
        /// 판단
        /// </summary>
        private Boolean IsValidDataType_14()
        {
            Boolean bReturn = true;

            // If LoadBase fails, the method returns before the progress dialog is shown, so no
            // dialog is left open and no row is built.
            if (!this.LoadBase())
            {
                return false;
            }

            // The progress maximum is m_toIndex, not the number of rows in the range, so when
            // m_fromIndex is above 1 the bar stops short of full.
            double nDivisionCount = double.Parse(m_toIndex.ToString());

            // The dialog is owned by this.Owner and gets its title from a fixed Korean prefix plus
            // a resource string. Increase is called once per loop pass.
            MjWpfForms.ProgressDialog ad = new MjWpfForms.ProgressDialog();
            ad.Show(this.Owner, "대기매출" + Properties.Resources.Str04407, nDivisionCount);

            // m_fromIndex and m_toIndex are 1-based and inclusive, and grid rows are 0-based. A
            // range of 3 to 5 reads grid rows 2, 3 and 4.
            for (int intIndex = m_fromIndex - 1; intIndex < m_toIndex; intIndex++)
            {
                // The counter moves before the row's cells are read, so it also counts a row whose
                // reads throw.
                ad.Increase();

                //전체
                string dealdate = string.Empty;
                // All locals are declared inside the loop, so every row starts from empty strings
                // and zeros. Nothing carries over from the previous row. For shop 14, mk_opname,
                // mk_sitecode, mk_pcode, mk_deltype, mk_caution, mk_ordno, mk_invoice and mk_add
                // are never read from the sheet, so they are written as empty strings.
                string ordtime = string.Empty;
                string paytime = string.Empty;
                string coltime = string.Empty;
                string mk_site = string.Empty;
                string mk_pname = string.Empty;
                string mk_opname = string.Empty;
                string mk_sitecode = string.Empty;
                string mk_pcode = string.Empty;
                string mk_deltype = string.Empty;
                string mk_caution = string.Empty;
                string mk_siteordno = string.Empty;
                string mk_ordno = string.Empty;
                string mk_invoice = string.Empty;
                string mk_sitepcode = string.Empty;
                string mk_add = string.Empty;

                //주문금액
                double mk_qnt = 0;
                // For shop 14 only mk_qnt can change from 0. The totals and prices below are
                // always written as 0.
                double mk_total = 0;
                double mk_opprice = 0;
                double mk_addprice = 0;
                double mk_price = 0;
                double mk_delprice = 0;
                double mk_amount = 0;

                //배송정보
                string mk_buyid = string.Empty;
                // mk_buyid, mk_buytelno, mk_receivtelno and mk_delname are never read for shop 14
                // and stay empty.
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
                string mk_delname = string.Empty;


                // A new table object is made for every row. Every row is then added through
                // GetNewRow on the shared m_dtTableDet.
                m_dbDet = new DbObject.MarsaSaleStayTable(GVar.Db);

                ////* 쇼핑몰
                mk_site = "백년밥상";

                ////* 주문번호
                mk_siteordno = dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_siteordno_14.SelectedIndex]).ToString();



                ////* 주문일시
                string[] arrFormats = { "yyMMdd", "yyyy-MM-dd", "yyyyMMddHHmmss" };

                // Only the yyMMdd entry of arrFormats can match. The substring is always six
                // characters, and the other two formats need ten and fourteen.
                DateTime TempDate;
                // The order date for this shop is taken from the order number itself: six
                // characters starting at index 3 are parsed as yyMMdd. For example, an order
                // number whose characters 3 to 8 are "240315" gives 2024-03-15. An order number
                // shorter than nine characters is treated like one that doesn't parse.
                if (mk_siteordno.Length < 9 || !DateTime.TryParseExact(
                       mk_siteordno.Substring(3, 6),
                       arrFormats,
                       System.Globalization.CultureInfo.InvariantCulture,
                       System.Globalization.DateTimeStyles.None,
                       out TempDate) || TempDate == DateTime.MinValue)
                {
                    // If the six characters don't parse, the row is still imported, dated with the
                    // current local time, so a bad order number gives no error and shows the
                    // import time as the order date.
                    TempDate = DateTime.Now;
                }

                // dealdate keeps only the date part, and ordtime keeps the full time stamp. Parsed
                // yyMMdd values always have 00:00:00 as their time, so only the DateTime.Now
                // fallback carries a real time of day.
                dealdate = TempDate.ToString("yyyy-MM-dd");
                ordtime = TempDate.ToString("yyyy-MM-dd HH:mm:ss");


                ////* 쇼핑몰 상품코드
                mk_sitepcode = dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_sitepcode_14.SelectedIndex]).ToString();

                ////* 상품명
                mk_pname = dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_pname_14.SelectedIndex]).ToString();

                ////* 수량
                if (cmbMk_qnt_14.SelectedIndex > 0)
                {
                    string tempQnt = dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_qnt_14.SelectedIndex]).ToString();
                    // An empty quantity cell leaves mk_qnt at 0 rather than passing an empty
                    // string to GMod.ConvertToDouble.
                    if (tempQnt != "")
                    {
                        // This conversion runs only when the quantity combo is past index 0 and
                        // the cell text is not empty.
                        mk_qnt = GMod.ConvertToDouble(tempQnt);
                    }
                }

                ////* 주문자
                mk_buyname = dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_buyname_14.SelectedIndex]).ToString();

                ////* 주문자전화번호
                mk_buyhpno = dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_buyhpno_14.SelectedIndex]).ToString();

                ////* 수령인
                mk_receivname = dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_receivname_14.SelectedIndex]).ToString();

                ////* 수령인전화
                mk_receivhpno = dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_receivhpno_14.SelectedIndex]).ToString();


                ////* 주소
                mk_deladdr = dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_deladdr_14.SelectedIndex]).ToString();

                ////* 우편번호
                mk_delzip = dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_delzip_14.SelectedIndex]).ToString().Replace("-", ""); ;


                ////* 배송 메시지
                mk_delmsg = cmbMk_delmsg_14.SelectedIndex > 0 ? dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_delmsg_14.SelectedIndex]).ToString() : string.Empty;


                // The row is requested only after every cell for it has been read. A read that
                // throws earlier in the pass therefore stops the loop before GetNewRow is called
                // for that grid row.
                m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);

                #region [-----------m_dtRow--------------------------------------------------------------------]
                ////*
                m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;

                ////* 
                m_dtRowDet["inflow_type"] = 14;
                // dealdate is a yyyy-MM-dd string, either from the order number or from the
                // DateTime.Now fallback.
                m_dtRowDet["dealdate"] = dealdate;  //주문일(접수일과 같음)
                m_dtRowDet["mk_site"] = mk_site;
                m_dtRowDet["mk_pname"] = mk_pname;
                m_dtRowDet["mk_opname"] = mk_opname;

                ////* 날짜
                m_dtRowDet["mk_ordtime"] = ordtime;

                // paytime and coltime are never set for this shop, so these columns are left at
                // their table defaults.
                if (paytime != "")
                {
                    m_dtRowDet["mk_paytime"] = paytime;
                }

                if (coltime != "")
                {
                    m_dtRowDet["mk_coltime"] = coltime;
                }

                ////* 금액
                m_dtRowDet["mk_qnt"] = mk_qnt;            //수량
                // mk_total is never computed for shop 14, so it is written as 0.
                m_dtRowDet["mk_total"] = mk_total;

                ////* 주문자정보
                m_dtRowDet["mk_buyid"] = mk_buyid;
                m_dtRowDet["mk_buyname"] = mk_buyname;
                // For shop 14, mk_buytelno is always empty here, and the only buyer phone number
                // lands in mk_buyhpno.
                m_dtRowDet["mk_buytelno"] = mk_buytelno;          //주문자전화번호
                m_dtRowDet["mk_buyhpno"] = mk_buyhpno;            //주문자전화번호
                m_dtRowDet["mk_receivname"] = mk_receivname;

                ////* 수령인연락처1/2
                if (mk_receivtelno == "")
                {
                    // For shop 14, mk_receivtelno is never read from the sheet, so this branch
                    // always runs. The mobile number then fills both receiver phone columns.
                    m_dtRowDet["mk_receivtelno"] = mk_receivhpno;
                }
                else
                {
                    m_dtRowDet["mk_receivtelno"] = mk_receivtelno;
                }

                // When both numbers are empty, both columns get an empty string. When both are
                // present, each column keeps its own value.
                if (mk_receivhpno == "")
                {
                    m_dtRowDet["mk_receivhpno"] = mk_receivtelno;
                }
                else
                {
                    m_dtRowDet["mk_receivhpno"] = mk_receivhpno;
                }

                ////* 배송주소
                m_dtRowDet["mk_deltype"] = mk_deltype;
                // For shop 14, mk_deltype is empty and mk_delprice is 0, because neither has a
                // combo here.
                m_dtRowDet["mk_delprice"] = mk_delprice;

                // The full address is kept in mk_deladdr, and AddrSeparation2 fills the main and
                // detail parts from it.
                AddrSeparation2(mk_deladdr, out mk_deladdr_m, out mk_deladdr_d); //주소

                // The zip code was stripped of hyphens when it was read, so a cell such as
                // "123-45" is stored as "12345".
                m_dtRowDet["mk_delzip"] = mk_delzip;
                m_dtRowDet["mk_deladdr"] = mk_deladdr;
                m_dtRowDet["mk_deladdr_m"] = mk_deladdr_m;
                m_dtRowDet["mk_deladdr_d"] = mk_deladdr_d;
                m_dtRowDet["mk_delmsg"] = mk_delmsg;
                m_dtRowDet["mk_delname"] = mk_delname;
                // mk_invoice and mk_caution are always empty for this import. mk_delname is also
                // empty for shop 14.
                m_dtRowDet["mk_invoice"] = mk_invoice;
                m_dtRowDet["mk_caution"] = mk_caution;


                ////* 
                m_dtRowDet["mk_ordno"] = mk_ordno;  //주문번호
                // mk_pcode stays empty. Only the shop's own product code in mk_sitepcode is filled
                // from the sheet.
                m_dtRowDet["mk_pcode"] = mk_pcode;


                m_dtRowDet["mk_sitecode"] = mk_sitecode;          //사이트코드		
                // The order number is stored as read, including the six characters used above to
                // work out the date.
                m_dtRowDet["mk_siteordno"] = mk_siteordno;        //사이트 주문번호
                m_dtRowDet["mk_sitepcode"] = mk_sitepcode;        //사이트 상품코드
                m_dtRowDet["mk_add"] = mk_add;                    //옵션

                // The option, extra, product and total amounts are all 0 for shop 14, because no
                // column feeds them.
                m_dtRowDet["mk_opprice"] = mk_opprice;            //옵션금액
                m_dtRowDet["mk_addprice"] = mk_addprice;          //추가금액
                m_dtRowDet["mk_price"] = mk_price;                //상품금액
                m_dtRowDet["mk_amount"] = mk_amount;              //전체금액
                #endregion
            }

            // An exception inside the loop skips this Close call, and the progress dialog stays
            // open.
            ad.Close();

            // bReturn is never set to false, so once LoadBase succeeds the method returns true
            // whatever the rows hold.
            return bReturn;
        }

        /// <summary>
        /// 검증(필드)
        /// </summary>
        private Boolean IsValidControls_14()
        {
            // The checks run in order and stop at the first failure, so only one message is shown
            // each time.
            if (!this.IsValidExcelFile())
            {
                // IsValidExcelFile is checked first. If it fails, the range and combo checks don't
                // run.
                return false;
            }

            // The row loops use m_fromIndex and m_toIndex, so this range check comes before any
            // column check.
            if (!this.IsValidRange())
            {
                return false;
            }

            // The combo check runs last and shows at most one message, naming the first required
            // field still at index 0.
            if (!this.IsValidMustComboBox_14())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///  콤보박스 필드 검증
        /// </summary>
        /// <returns></returns>
        private Boolean IsValidMustComboBox_14()
        {



            // SelectedIndex 0 is the "[ * ]" placeholder meaning no column was chosen. The import
            // reads these columns without checking them, so every column read unguarded has to
            // stay in this list.
            if (this.cmbMk_siteordno_14.SelectedIndex == 0)
            {
                // The order number matters most for this shop, because the order date is also
                // parsed out of it.
                MsgBox.ShowInformation("주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_sitepcode_14.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문상품고유번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            // Whatever the message calls it, this combo feeds mk_pname in the import.
            if (this.cmbMk_pname_14.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("고객선택옵션은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            // Quantity is required here even though the import itself allows a missing quantity
            // column.
            if (this.cmbMk_qnt_14.SelectedIndex == 0)
            {
                // Its message is shown only after the order number, product code and name combos
                // have all passed.
                MsgBox.ShowInformation("주문수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            // Buyer name and buyer phone are required. The buyer's landline has no combo for this
            // shop.
            if (this.cmbMk_buyname_14.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_buyhpno_14.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자연락처는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_receivname_14.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령인명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            // Only the receiver's mobile number is required, and the import copies it into both
            // receiver phone columns.
            if (this.cmbMk_receivhpno_14.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령인연락처는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            // The address is required because the import passes it to AddrSeparation2 to fill the
            // main and detail parts.
            if (this.cmbMk_deladdr_14.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_delzip_14.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("우편번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                // The delivery message combo is not checked, because the import reads it only when
                // its index is above 0.
                return false;
            }

            // Reaching this line means every column the shop 14 loop reads without a guard points
            // past index 0.
            return true;
        }
        #endregion

        #region [-----------15. 타향골--------------------------------------------------------------------]

        /// <summary>
        /// 판단
        /// </summary>
        private Boolean IsValidExcelData_15()
        {
            // The deal date is checked before any rows are loaded. If it fails, no rows are built.
            if (!this.IsValidDealDate_15())
            {
                return false;
            }
            // IsValidDataType_15 runs only after the deal date passes. This method doesn't call
            // IsValidControls_15 itself, so the required-column check has to pass before this is
            // called.
            if (!this.IsValidDataType_15())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 판단
        /// </summary>
        private Boolean IsValidDataType_15()
        {
            Boolean bReturn = true;

            // A LoadBase failure returns false before the progress dialog opens.
            if (!this.LoadBase())
            {
                return false;
            }

            // As with shop 14, the progress maximum is m_toIndex rather than the number of rows
            // read.
            double nDivisionCount = double.Parse(m_toIndex.ToString());

            MjWpfForms.ProgressDialog ad = new MjWpfForms.ProgressDialog();
            ad.Show(this.Owner, "대기매출" + Properties.Resources.Str04407, nDivisionCount);

            // Same 1-based, inclusive range as shop 14: a range of 3 to 5 reads grid rows 2, 3 and
            // 4.
            for (int intIndex = m_fromIndex - 1; intIndex < m_toIndex; intIndex++)
            {
                // Advances once per grid row, before any cell of that row is read.
                ad.Increase();

                //전체
                string dealdate = string.Empty;
                // Every local starts empty or 0 on each pass. Shop 15 leaves mk_sitecode,
                // mk_pcode, mk_deltype, mk_caution, mk_ordno, mk_invoice, mk_add and mk_buyid
                // unread, so those are written as empty strings.
                string ordtime = string.Empty;
                string paytime = string.Empty;
                string coltime = string.Empty;
                string mk_site = string.Empty;
                string mk_pname = string.Empty;
                string mk_opname = string.Empty;
                string mk_sitecode = string.Empty;
                string mk_pcode = string.Empty;
                string mk_deltype = string.Empty;
                string mk_caution = string.Empty;
                string mk_siteordno = string.Empty;
                string mk_ordno = string.Empty;
                string mk_invoice = string.Empty;
                string mk_sitepcode = string.Empty;
                string mk_add = string.Empty;

                //주문금액
                double mk_qnt = 0;
                double mk_total = 0;
                double mk_opprice = 0;
                double mk_addprice = 0;
                double mk_price = 0;
                double mk_delprice = 0;
                double mk_amount = 0;

                //배송정보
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
                string mk_delname = string.Empty;


                // As for shop 14, a new table object is made each pass before any cell is read.
                m_dbDet = new DbObject.MarsaSaleStayTable(GVar.Db);

                ////* 쇼핑몰
                mk_site = "타향골";

                ////* 주문번호
                mk_siteordno = dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_siteordno_15.SelectedIndex]).ToString();

                ////* 주문일시
                dealdate = Convert.ToDateTime(dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_ordtime_15.SelectedIndex]).ToString()).ToString("yyyy-MM-dd");
                // The same cell is parsed twice, once for the date only and once for the full time
                // stamp.
                ordtime = Convert.ToDateTime(dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_ordtime_15.SelectedIndex]).ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                // Convert.ToDateTime uses the current culture. A cell that is blank or can't be
                // parsed throws and stops the whole import, unlike shop 14, which falls back to
                // the current time.
                coltime = Convert.ToDateTime(dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_coltime_15.SelectedIndex]).ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                // All four time stamps must parse for a row to be kept. Collection and payment
                // times are formatted with seconds, while dealdate keeps only the date.
                paytime = Convert.ToDateTime(dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_paytime_15.SelectedIndex]).ToString()).ToString("yyyy-MM-dd HH:mm:ss");

                ////* 쇼핑몰 상품코드
                mk_sitepcode = dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_sitepcode_15.SelectedIndex]).ToString();

                ////* 상품명
                mk_pname = dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_pname_15.SelectedIndex]).ToString();

                ////* 옵션
                mk_opname = cmbMk_opname_15.SelectedIndex > 0 ? dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_opname_15.SelectedIndex]).ToString() : string.Empty;



                ////* 수량
                if (cmbMk_qnt_15.SelectedIndex > 0)
                {
                    // A quantity cell that is present but empty leaves mk_qnt at 0.
                    string tempQnt = dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_qnt_15.SelectedIndex]).ToString();
                    if (tempQnt != "")
                    {
                        mk_qnt = GMod.ConvertToDouble(tempQnt);
                    }
                }

                ////* 배송비
                if (cmbMk_delprice_15.SelectedIndex > 0)
                {
                    // The delivery price is optional. With the combo at index 0 or an empty cell,
                    // mk_delprice stays 0.
                    string tempDelprice = dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_delprice_15.SelectedIndex]).ToString();
                    if (tempDelprice != "")
                    {
                        // Unlike shop 14, this value can be non-zero, and it is written to
                        // mk_delprice below.
                        mk_delprice = GMod.ConvertToDouble(tempDelprice);
                    }
                }



                ////* 주문자
                mk_buyname = dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_buyname_15.SelectedIndex]).ToString();

                ////* 주문자전화번호
                mk_buytelno = dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_buytelno_15.SelectedIndex]).ToString();

                ////* 주문자전화번호
                mk_buyhpno = dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_buyhpno_15.SelectedIndex]).ToString();

                ////* 수령인
                mk_receivname = dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_receivname_15.SelectedIndex]).ToString();

                ////* 수령인전화
                mk_receivtelno = dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_receivtelno_15.SelectedIndex]).ToString();

                ////* 수령인전화
                mk_receivhpno = dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_receivhpno_15.SelectedIndex]).ToString();

                ////* 우편번호
                mk_delzip = dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_delzip_15.SelectedIndex]).ToString().Replace("-", ""); ;

                ////* 주소
                mk_deladdr = dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_deladdr_15.SelectedIndex]).ToString();

                ////* 배송 메시지
                mk_delmsg = cmbMk_delmsg_15.SelectedIndex > 0 ? dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_delmsg_15.SelectedIndex]).ToString() : string.Empty;

                ////* 배송자명
                mk_delname = cmbMk_delname_15.SelectedIndex > 0 ? dataGridExcel.GetCellValue(intIndex, dataGridExcel.Columns[cmbMk_delname_15.SelectedIndex]).ToString() : string.Empty;


                // GetNewRow is called only after every cell of the row has been read and every
                // date has parsed.
                m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);

                #region [-----------m_dtRow--------------------------------------------------------------------]
                ////*
                m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;

                ////* 
                m_dtRowDet["inflow_type"] = 15;
                // dealdate comes from the order-time cell, so it always matches the date part of
                // mk_ordtime.
                m_dtRowDet["dealdate"] = dealdate;  //주문일(접수일과 같음)
                m_dtRowDet["mk_site"] = mk_site;
                m_dtRowDet["mk_pname"] = mk_pname;
                m_dtRowDet["mk_opname"] = mk_opname;

                ////* 날짜
                m_dtRowDet["mk_ordtime"] = ordtime;

                // Both times always come from Convert results, so these checks never skip the
                // assignment for this shop.
                if (paytime != "")
                {
                    m_dtRowDet["mk_paytime"] = paytime;
                }

                if (coltime != "")
                {
                    m_dtRowDet["mk_coltime"] = coltime;
                }

                ////* 금액
                m_dtRowDet["mk_qnt"] = mk_qnt;            //수량
                // mk_total is not read for shop 15 either and is written as 0.
                m_dtRowDet["mk_total"] = mk_total;

                ////* 주문자정보
                m_dtRowDet["mk_buyid"] = mk_buyid;
                // Buyer landline and mobile are read from separate required columns and are stored
                // separately, with no fallback between them.
                m_dtRowDet["mk_buyname"] = mk_buyname;
                m_dtRowDet["mk_buytelno"] = mk_buytelno;          //주문자전화번호
                m_dtRowDet["mk_buyhpno"] = mk_buyhpno;            //주문자전화번호
                m_dtRowDet["mk_receivname"] = mk_receivname;

                ////* 수령인연락처1/2
                if (mk_receivtelno == "")
                {
                    // Both receiver numbers are read for shop 15. If one cell is empty, the other
                    // number fills it: an empty landline and a mobile of "A" put "A" in both
                    // columns.
                    m_dtRowDet["mk_receivtelno"] = mk_receivhpno;
                }
                else
                {
                    m_dtRowDet["mk_receivtelno"] = mk_receivtelno;
                }

                if (mk_receivhpno == "")
                {
                    // If both cells are empty, both columns stay empty. Being required only means
                    // a column was chosen, not that the cell has text.
                    m_dtRowDet["mk_receivhpno"] = mk_receivtelno;
                }
                else
                {
                    m_dtRowDet["mk_receivhpno"] = mk_receivhpno;
                }

                ////* 배송주소
                m_dtRowDet["mk_deltype"] = mk_deltype;
                // mk_deltype stays empty, while mk_delprice holds the converted delivery price or
                // 0.
                m_dtRowDet["mk_delprice"] = mk_delprice;

                // The full address is stored unchanged in mk_deladdr, and the main and detail
                // parts come from AddrSeparation2.
                AddrSeparation2(mk_deladdr, out mk_deladdr_m, out mk_deladdr_d); //주소

                // Hyphens were removed when the zip code was read, as for shop 14.
                m_dtRowDet["mk_delzip"] = mk_delzip;
                m_dtRowDet["mk_deladdr"] = mk_deladdr;
                m_dtRowDet["mk_deladdr_m"] = mk_deladdr_m;
                m_dtRowDet["mk_deladdr_d"] = mk_deladdr_d;
                m_dtRowDet["mk_delmsg"] = mk_delmsg;
                // mk_delname comes from an optional combo and is empty when that combo is at index
                // 0.
                m_dtRowDet["mk_delname"] = mk_delname;
                m_dtRowDet["mk_invoice"] = mk_invoice;
                m_dtRowDet["mk_caution"] = mk_caution;


                ////* 
                m_dtRowDet["mk_ordno"] = mk_ordno;  //주문번호
                // mk_ordno and mk_pcode are never filled for shop 15, so only the mk_site* codes
                // carry identifiers.
                m_dtRowDet["mk_pcode"] = mk_pcode;


                m_dtRowDet["mk_sitecode"] = mk_sitecode;          //사이트코드		
                m_dtRowDet["mk_siteordno"] = mk_siteordno;        //사이트 주문번호
                m_dtRowDet["mk_sitepcode"] = mk_sitepcode;        //사이트 상품코드
                m_dtRowDet["mk_add"] = mk_add;                    //옵션

                // Option, extra, product and total amounts are always 0 for this shop.
                m_dtRowDet["mk_opprice"] = mk_opprice;            //옵션금액
                m_dtRowDet["mk_addprice"] = mk_addprice;          //추가금액
                m_dtRowDet["mk_price"] = mk_price;                //상품금액
                m_dtRowDet["mk_amount"] = mk_amount;              //전체금액
                #endregion
            }

            // Reached only when every row in the range was read without an exception.
            ad.Close();

            // Like shop 14, this is true whenever LoadBase succeeded and no row threw.
            return bReturn;
        }

        /// <summary>
        /// 검증(필드)
        /// </summary>
        private Boolean IsValidControls_15()
        {
            // Same order as shop 14: file, then range, then required columns, stopping at the
            // first failure.
            if (!this.IsValidExcelFile())
            {
                return false;
            }

            if (!this.IsValidRange())
            {
                return false;
            }

            // Only the combo checks differ between shops. The file and range checks are shared.
            if (!this.IsValidMustComboBox_15())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///  콤보박스 필드 검증
        /// </summary>
        /// <returns></returns>
        private Boolean IsValidMustComboBox_15()
        {



            // Collection, order and payment dates are all required here, because every one of them
            // goes through Convert.ToDateTime.
            if (this.cmbMk_coltime_15.SelectedIndex == 0)
            {
                // The three date combos come first, so a missing date column is reported before
                // any other missing field.
                MsgBox.ShowInformation("주문수집일은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_ordtime_15.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문일은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_paytime_15.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("결제완료일은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            // The order number is required, but unlike shop 14 no date is taken from it.
            if (this.cmbMk_siteordno_15.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("쇼핑몰주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_sitepcode_15.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("쇼핑몰상품코드는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            // The option name, delivery message and delivery name combos are not checked. The
            // import reads each of them only when its index is above 0.
            if (this.cmbMk_pname_15.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("온라인상품명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            // Quantity is required even though the import can handle a missing quantity column.
            if (this.cmbMk_qnt_15.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_buyname_15.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            // Both buyer numbers are required, because the import reads each one without a guard.
            if (this.cmbMk_buytelno_15.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자전화번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_buyhpno_15.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자휴대폰번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_receivname_15.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            // Both receiver numbers are required for the same reason. The fallback between them
            // applies only to empty cell values.
            if (this.cmbMk_receivtelno_15.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자전화번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_receivhpno_15.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자휴대폰번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            // Zip code is checked before address here, the reverse of the shop 14 order, so the
            // message shown first differs when both are missing.
            if (this.cmbMk_delzip_15.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("우편번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (this.cmbMk_deladdr_15.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            // Reaching this line means every column the shop 15 loop reads without a guard points
            // past index 0.
            return true;
        }
        #endregion
    }
}
