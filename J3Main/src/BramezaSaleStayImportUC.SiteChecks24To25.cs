/*
 * Reads rows from a loaded Excel grid for two pending-sales import types, 24 and 25, and turns
 * each row into a detail row for the sale-stay table. For each type, combo boxes map grid columns
 * to fields. IsValidControls_NN checks the file, the row range and that every mandatory combo is
 * set, and type 25 also checks its order-date cells. IsValidDataType_NN then calls LoadBase, walks
 * the one-based row range and fills a new row per grid row from the mapped cells, fixed values and
 * defaults. SplitNameAddr is a standalone helper that splits a slash-separated "receiver/site
 * order number" string and pulls an order date out of it.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data.OleDb;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    ///  판매 대기매출 엑셀 가져오기
    /// </summary>
    public partial class BramezaSaleStayImportUC : MdiChildCommon
    {
        #region.성명, 주소 분할

        /// <summary>
        /// Splits sValue at '/' into a receiver name and a site order number, then searches for a
        /// date in yyyyMMdd or letters+yyMMdd form. For example, "Kim/A141229-77" gives "Kim",
        /// "A141229-77" and "20141229", and "Lee/20141229/001" gives "Lee", "20141229/001" and
        /// "20141229".
        /// </summary>
        public void SplitNameAddr(string sValue, out string receiveNm, out string siteOrdno, out string orderDate)
        {
            // All three outputs start empty, so a caller gets empty strings rather than stale
            // values on the early return and whenever no date pattern matches.
            receiveNm = string.Empty;
            siteOrdno = string.Empty;
            orderDate = string.Empty;

            // A null or empty input returns at once with all three outputs empty, before Split or
            // Regex is reached.
            if (string.IsNullOrEmpty(sValue))
            {
                return;
            }

            // Split keeps empty pieces, so "/123" gives an empty receiver and "123" as the site
            // order number.
            string[] parts = sValue.Split('/');

            // 받는이는 일반적으로 맨 처음이므로 첫 요소
            if (parts.Length >= 2)
            {
                // Only the first piece is the receiver; the rest are rejoined with '/' so an order
                // number that itself contains slashes survives whole.
                receiveNm = parts[0].Trim();
                // 사이트주문번호는 두 번째 이후 요소들을 합친 값 여러 '/'를 포함할 수 있으니 모두 합침
                siteOrdno = string.Join("/", parts, 1, parts.Length - 1).Trim();
            }
            else
            {
                // With no slash there is only one part, so the whole trimmed value becomes the
                // receiver and the date search below falls back to the raw sValue.
                receiveNm = sValue.Trim();
                siteOrdno = string.Empty;
            }

            // 주문일자 추출 (sValue나 siteOrdno 둘 중 하나에서 처리)
            string target = string.IsNullOrEmpty(siteOrdno) ? sValue : siteOrdno;

            // 정규식: 숫자 8자리 (YYYYMMDD) 또는 문자+숫자6자리(YYMMDD) 찾기
            // 예) A141229 -> YYMMDD, 20141229 -> YYYYMMDD

            Match matchFull = Regex.Match(target, @"(20[0-9]{2})(0[1-9]|1[0-2])(0[1-9]|[1-2][0-9]|3[0-1])");
            // The pattern is not anchored and the first match wins, so "X20141229Y" still yields
            // "20141229". It only matches years 2000–2099, months 01–12 and days 01–31, with no
            // check of the day against the month.
            if (matchFull.Success)
            {
                // YYYYMMDD 형태
                orderDate = matchFull.Value;
            }
            else
            {
                // Runs only when no 8-digit date was found, and needs at least one letter directly
                // before the six digits. In "A141229" the groups capture "14", "12" and "29",
                // while "141229" with no leading letter does not match.
                Match matchShort = Regex.Match(target, @"[A-Za-z]+([0-9]{2})(0[1-9]|1[0-2])(0[1-9]|[1-2][0-9]|3[0-1])");
                if (matchShort.Success)
                {
                    // YYMMDD 형태
                    string yy = matchShort.Groups[1].Value;
                    string mm = matchShort.Groups[2].Value;
                    string dd = matchShort.Groups[3].Value;
                    // The century is always taken as "20", so "A991231" becomes "20991231".
                    orderDate = "20" + yy + mm + dd;  // YYYYMMDD 형식으로 변환
                }
            }
        }
        #endregion

        #region.24.대기매출 유효성 검사
        /// <summary>
        /// .대기매출 유효성 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidControls_24()
        {
            // Checks run in order (file, row range, mandatory field mapping) and stop at the first
            // failure. Type 24 has no date check because its dates are taken from the clock during
            // import.
            if (!IsValidExcelFile())
            {
                return false;
            }

            if (!IsValidRange())
            {
                return false;
            }

            #region.24.가져오기
            // Runs only after the file and range checks pass, so its messages about unmapped
            // fields appear only for a usable file and range.
            if (!IsValidMustComboBox_24())
            {
                return false;
            }
            #endregion

            return true;
        }
        /// <summary>
        /// 24 필드선택 유효성 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidMustComboBox_24()
        {
            // Index 0 is the "[ * ]" placeholder meaning no column chosen. The checks run in a
            // fixed order and only the first unmapped field is reported. Delivery message and site
            // order number are not checked, because they are optional.
            if (this.cmbMk_pname_24.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문선택사항은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (this.cmbMk_qnt_24.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (this.cmbMk_receivname_24.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (this.cmbMk_receivtelno_24.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자전화번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (this.cmbMk_receivhpno_24.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자휴대폰번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (this.cmbMk_delzip_24.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("우편번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (this.cmbMk_deladdr_24.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            return true;
        }
        #endregion

        #region.엑셀파일 데이터 검사
        /// <summary>
        /// 엑셀 데이터 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidExcelData_24()
        {
            // Wraps the row conversion so that its result decides whether the import continues.
            if (!IsValidDataType_24())
            {
                return false;
            }

            return true;
        }
        #endregion

        #region.데이터타입 검사
        /// <summary>
        /// 선택된 엑셀데이터 타입 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidDataType_24()
        {
            bool bResult = true;
            // LoadBase has to succeed before any rows are built, because the loop uses m_dbDet and
            // m_dtTableDet; if it fails, nothing is converted.
            if (!LoadBase())
            {
                return false;
            }
            // The progress maximum is m_toIndex, not the row count. A range from 3 to 10 makes 8
            // Increase calls against a maximum of 10.
            double dMax = double.Parse(m_toIndex.ToString());
            ProgressDialog progressWorking = new ProgressDialog();
            string sTitle = "대기매출";
            progressWorking.Show(base.Owner, sTitle + Properties.Resources.Str04407, dMax);
            // m_fromIndex and m_toIndex are a one-based inclusive range, while grid rows are
            // zero-based. From 3 to 10 visits i = 2 through 9.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                progressWorking.Increase();
                string dealdate = string.Empty;
                string mk_site = string.Empty;
                string mk_pname = string.Empty;
                string mk_opname = string.Empty;
                string mk_ordtime = string.Empty;
                string mk_paytime = string.Empty;
                string mk_coltime = string.Empty;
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
                string vAddr_m = string.Empty;
                string vAddr_d = string.Empty;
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

                // A new table object is made on every pass, and GetNewRow below uses the one from
                // the current pass.
                m_dbDet = new DbObject.MarsaSaleStayTable(GVar.Db);

                //사이트정보 
                mk_site = "가나상회"; //사이트
                // Type 24 maps no date column, so the deal date and order time come from the clock
                // as each row is processed, not from the sheet.
                dealdate = DateTime.Now.ToString("yyyy-MM-dd");
                mk_ordtime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                //상정보
                mk_pname = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmbMk_pname_24.SelectedIndex]).ToString(); //상품명

                // A blank quantity cell leaves mk_qnt at 0. Anything else goes through
                // GMod.ConvertToDouble.
                if (this.cmbMk_qnt_24.SelectedIndex > 0)
                {
                    string sqnt = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmbMk_qnt_24.SelectedIndex]).ToString(); //주문수량
                    if (sqnt != "")
                    {
                        mk_qnt = GMod.ConvertToDouble(sqnt);
                    }
                }

                //수령자정보
                mk_receivname = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmbMk_receivname_24.SelectedIndex]).ToString(); //수령자명
                // Each combo's SelectedIndex is used directly as the grid column index, so the
                // combo items must list the columns in grid order.
                mk_receivtelno = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmbMk_receivtelno_24.SelectedIndex]).ToString(); //수령자전화번호
                mk_receivhpno = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmbMk_receivhpno_24.SelectedIndex]).ToString(); //수령자휴대폰번호
                // Hyphens are removed from the postal code, so "123-456" is stored as "123456".
                mk_delzip = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmbMk_delzip_24.SelectedIndex]).ToString().Replace("-", ""); //우편번호
                mk_deladdr = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmbMk_deladdr_24.SelectedIndex]).ToString(); //배송지주소
                // Delivery message and site order number are optional. They are read only when a
                // column other than the placeholder is mapped, and otherwise stay empty.
                if (this.cmbMk_delmsg_24.SelectedIndex > 0)
                {
                    mk_delmsg = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmbMk_delmsg_24.SelectedIndex]).ToString(); //배송메시지
                }
                if (this.cmbMk_siteordno_24.SelectedIndex > 0)
                {
                    mk_siteordno = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmbMk_siteordno_24.SelectedIndex]).ToString(); //사이트주문번호 
                }


                #region..
                // A row is obtained from m_dbDet for m_dtTableDet, and every column below is
                // assigned explicitly, most of them with the empty-string or zero defaults
                // declared above.
                m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);

                // input_type records the Excel import path and inflow_type records which import
                // layout made the row, here 24.
                m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;
                m_dtRowDet["inflow_type"] = 24;

                m_dtRowDet["dealdate"] = dealdate;
                m_dtRowDet["mk_site"] = mk_site;
                m_dtRowDet["mk_pname"] = mk_pname;
                m_dtRowDet["mk_opname"] = mk_opname;

                m_dtRowDet["mk_ordtime"] = mk_ordtime;
                // mk_paytime and mk_coltime are never filled in this loop, so these branches are
                // skipped and those columns are left unassigned.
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

                // Each phone field falls back to the other when empty. A telephone-only row gets
                // the telephone number in both columns, and if both are empty both stay empty.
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

                // AddrSeparation2 splits the full delivery address into a main part and a detail
                // part, which are stored next to the unsplit address.
                AddrSeparation2(mk_deladdr, out vAddr_m, out vAddr_d);
                m_dtRowDet["mk_delzip"] = mk_delzip;
                m_dtRowDet["mk_deladdr"] = mk_deladdr;
                m_dtRowDet["mk_deladdr_m"] = vAddr_m;
                m_dtRowDet["mk_deladdr_d"] = vAddr_d;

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
                #endregion
            }
            // bResult is never set to false inside the loop, so once LoadBase succeeds this
            // returns true.
            progressWorking.Close();
            return bResult;
        }
        #endregion

        #region.-------------------------------------------------------------------------【대기매출】-------------------------------------------------------------------------
        #region.25.콤보박스 초기화
        /// <summary>
        /// 대기매출 콤보박스 초기화 시키기
        /// </summary>
        private bool InitComboBox_25()
        {
            try
            {
                // Each Tag pairs the label text with the database column name for that combo. Only
                // these six combos get a Tag for type 25. Any exception, for example a label with
                // null Content, is shown to the user and makes this return false.
                this.cmbMk_ordtime_25.Tag = new BramezaSaleStayImportUC.ComboBoxTag(lblMk_ordtime_25.Content.ToString(), "mk_ordtime");
                this.cmbMk_pname_25.Tag = new BramezaSaleStayImportUC.ComboBoxTag(lblMk_pname_25.Content.ToString(), "mk_pname");
                this.cmbMk_qnt_25.Tag = new BramezaSaleStayImportUC.ComboBoxTag(lblMk_qnt_25.Content.ToString(), "mk_qnt");
                this.cmbMk_receivname_25.Tag = new BramezaSaleStayImportUC.ComboBoxTag(lblMk_receivname_25.Content.ToString(), "mk_receivname");
                this.cmbMk_receivhpno_25.Tag = new BramezaSaleStayImportUC.ComboBoxTag(lblMk_receivhpno_25.Content.ToString(), "mk_receivhpno");
                this.cmbMk_deladdr_25.Tag = new BramezaSaleStayImportUC.ComboBoxTag(lblMk_deladdr_25.Content.ToString(), "mk_deladdr");
            }
            catch (Exception ex)
            {
                // The exception message is shown and false is returned, so a failed setup is
                // reported to the caller instead of being thrown.
                MsgBox.ShowInformation(ex.Message, "");
                return false;
            }
            return true;
        }
        #endregion

        #region.25.유효성 검사
        /// <summary>
        /// .대기매출 유효성 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidControls_25()
        {
            // For type 25 the order-date cells are checked before the mandatory mapping. That
            // check is skipped when the date combo is still on the placeholder, so an unmapped
            // date column is reported by IsValidMustComboBox_25 instead.
            if (!IsValidExcelFile())
            {
                return false;
            }

            if (!IsValidRange())
            {
                return false;
            }

            if (!IsValidDealDate_25())
            {
                return false;
            }

            #region.25.가져오기
            // Runs last, after the file, range and date checks have passed.
            if (!IsValidMustComboBox_25())
            {
                return false;
            }
            #endregion

            return true;
        }
        /// <summary>
        /// 25 필드선택 유효성 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidMustComboBox_25()
        {
            // As in the type 24 check, index 0 is the "[ * ]" placeholder and only the first
            // unmapped field is reported. Type 25 needs the order date but has no telephone or
            // postal-code field.
            if (this.cmbMk_ordtime_25.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문일은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (this.cmbMk_pname_25.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (this.cmbMk_qnt_25.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (this.cmbMk_receivname_25.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (this.cmbMk_receivhpno_25.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자휴대폰번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (this.cmbMk_deladdr_25.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송지주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            return true;
        }
        /// <summary>
        /// 판매일자 유효성 검사
        /// 형식/길이 잘못되었을 경우 로그메시지로 전달함.
        /// </summary>
        private bool IsValidDealDate_25()
        {
            // Walks the same one-based inclusive row range as the import loop, converted to
            // zero-based grid rows.
            bool bResult = true;
            string dateValue = string.Empty;
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                // With no date column mapped, no row is checked and the method returns true.
                if (this.cmbMk_ordtime_25.SelectedIndex > 0) //주문일
                {
                    // Each cell is converted to text and tested with IsDate.
                    dateValue = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmbMk_ordtime_25.SelectedIndex]).ToString();
                    DateTime dt = default(DateTime);
                    if (!IsDate(dateValue, ref dt))
                    {
                        bResult = false;
                        // Stops at the first cell that is not a valid date and logs a data error
                        // naming that grid row and the order-date combo, so later bad rows are
                        // reported only after this one is corrected.
                        AddLog(ImportErrorType.DATA, i, this.cmbMk_ordtime_25);
                        return bResult;
                    }
                }
            }
            return bResult;
        }
        #endregion

        #region.엑셀파일 데이터 검사
        /// <summary>
        /// 엑셀 데이터 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidExcelData_25()
        {
            // Like the type 24 wrapper, this returns the row conversion's result directly.
            if (!IsValidDataType_25())
            {
                return false;
            }

            return true;
        }
        #endregion

        #region.데이터타입 검사
        /// <summary>
        /// 선택된 엑셀데이터 타입 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidDataType_25()
        {
            bool bResult = true;
            // As for type 24, LoadBase must succeed first, because the loop writes through m_dbDet
            // into m_dtTableDet.
            if (!LoadBase())
            {
                return false;
            }
            double dMax = double.Parse(m_toIndex.ToString());
            ProgressDialog progressWorking = new ProgressDialog();
            // 주문일, 판매처주문번호, 받는사람, 휴대전화, 주소, 상품번호, 상품명, 수량, 발송메시지, 배송일, 단가, 금액
            // 대기매출업로드 양식 (판매일자-dt.Dealdate, 사이트-mk_site, 상품명-mk_pname, 옵션명-mk_opname, 주문일시-mk_ordtime, 결제일시-mk_paytime, 수취일시-mk_coltime, 전체수량-mk_qnt, 전체금액-mk_total, 구매자id-mk_buyid, 구매자이름-mk_buyname, 구매자전화-mk_buytelno, 구매자핸드폰-mk_buyhpno, 수령자이름-mk_receivname, 수령자전화-mk_receivtelno, 수령자핸드폰-mk_receivhpno, 배송타입-mk_deltype, 배송비-mk_delprice, 배송지주소-mk_deladdr, 수령자메세지-mk_delmsg, 배송자이름-mk_delname, 송장번호-mk_invoice, 주의사항-mk_caution, 주문번호-mk_ordno, 상품코드-mk_pcode, 사이트코드-mk_sitecode, 사이트주문번호-mk_siteordno, 사이트상품코드-mk_sitepcode, 기타-mk_add, 옵션가격-mk_opprice, 추가옵션가격-mk_addprice, 금액-mk_price, 수량-mk_qnt)

            string sTitle = "대기매출";
            // The progress bar again uses m_toIndex as its maximum, while Increase is called once
            // per row from m_fromIndex.
            progressWorking.Show(base.Owner, sTitle + Properties.Resources.Str04407, dMax);
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                progressWorking.Increase();
                string dealdate = string.Empty;
                string mk_site = string.Empty;
                string mk_pname = string.Empty;
                string mk_opname = string.Empty;
                string mk_ordtime = string.Empty;
                string mk_paytime = string.Empty;
                string mk_coltime = string.Empty;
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
                string vAddr_m = string.Empty;
                string vAddr_d = string.Empty;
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

                // A fresh table object is made for each row, as in the type 24 loop.
                m_dbDet = new DbObject.MarsaSaleStayTable(GVar.Db);

                //사이트정보 
                mk_site = "다라상사"; //사이트
                // DateTime.Parse throws on text it cannot read. IsValidDealDate_25, run from
                // IsValidControls_25, has already checked these cells with IsDate. A cell
                // "2014-12-29 13:05" gives dealdate "2014-12-29" and mk_ordtime "2014-12-29
                // 13:05:00".
                dealdate = DateTime.Parse(this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmbMk_ordtime_25.SelectedIndex]).ToString()).ToString("yyyy-MM-dd");
                mk_ordtime = DateTime.Parse(this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmbMk_ordtime_25.SelectedIndex]).ToString()).ToString("yyyy-MM-dd HH:mm:ss");

                //상정보
                mk_pname = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmbMk_pname_25.SelectedIndex]).ToString(); //상품명

                // The quantity combo is mandatory, so this branch normally runs. A blank cell
                // still leaves the quantity at 0.
                if (this.cmbMk_qnt_25.SelectedIndex > 0)
                {
                    string sqnt = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmbMk_qnt_25.SelectedIndex]).ToString(); //주문수량
                    if (sqnt != "")
                    {
                        mk_qnt = GMod.ConvertToDouble(sqnt);
                    }
                }

                //수령자정보
                mk_receivname = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmbMk_receivname_25.SelectedIndex]).ToString(); //수령자명
                // Type 25 maps no telephone column, so mk_receivtelno stays empty.
                mk_receivhpno = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmbMk_receivhpno_25.SelectedIndex]).ToString(); //수령자휴대폰번호
                mk_deladdr = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmbMk_deladdr_25.SelectedIndex]).ToString(); //배송지주소

                #region..
                m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);

                m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;
                // inflow_type 25 marks rows from this layout, as 24 does for the other.
                m_dtRowDet["inflow_type"] = 25;

                m_dtRowDet["dealdate"] = dealdate;
                m_dtRowDet["mk_site"] = mk_site;
                m_dtRowDet["mk_pname"] = mk_pname;
                m_dtRowDet["mk_opname"] = mk_opname;

                m_dtRowDet["mk_ordtime"] = mk_ordtime;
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

                // Because the telephone is always empty for type 25, the mobile number is written
                // into both phone columns.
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

                // Type 25 has no postal-code mapping, so mk_delzip is stored empty, and the
                // address is still split into main and detail parts.
                AddrSeparation2(mk_deladdr, out vAddr_m, out vAddr_d);
                m_dtRowDet["mk_delzip"] = mk_delzip;
                m_dtRowDet["mk_deladdr"] = mk_deladdr;
                m_dtRowDet["mk_deladdr_m"] = vAddr_m;
                m_dtRowDet["mk_deladdr_d"] = vAddr_d;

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
                #endregion
            }

            // The progress dialog is closed only after the loop finishes. An exception from
            // DateTime.Parse leaves it open and skips the return.
            progressWorking.Close();
            return bResult;
        }
        #endregion
        #endregion
    }
}
