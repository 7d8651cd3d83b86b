/*
 * Keeps the POS sale detail grid (m_dtTableDet) and its amounts in step with edits, and applies
 * bonus-event ("N+N") discounts to the lines. UpdateNewDetail prices a single row: it computes
 * supply amount, VAT and total, then optionally a discount. DcEvent_Gift looks up active bonus
 * events for the edited product and sums the event products' quantities in the grid. It then
 * either adds a discount line (pcode 1, bundle "G") or hands off to MarkingDcItems, which re-tags
 * the event rows and recomputes that line's amount. Both read the shared grid table, MasterIndex
 * (-1 when the slip is not yet saved) and the "POS_동일상품한건처리" user setting. The smaller handlers
 * sync the remarks box, IME mode, row focus, the customer memo window and the column totals in
 * m_total.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using J3Main;
using J3Main.Modules;
using J3Main.UserControls;
using J3Main.DbObject;
using J3Main.Properties;
using MjWpfControls;
using System.Speech.Synthesis;

using MjLib;
using System.Windows.Threading;
using DevExpress.XtraReports.UI;

namespace J3Main
{
    /// <summary>
    /// PosWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosWindow : Window
    {
        #region Grid

        #region Hot-key Inner Method

        /// <summary>
        /// The focused row handle is turned into a list index, and that index is used directly as a
        /// position in m_dtTableDet.Rows.
        /// </summary>
        void dataGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            // With no detail rows, Rows[...] below would throw, so the handler stops here.
            if (m_dtTableDet.Rows.Count == 0) return;

            DataRow curRow = m_dtTableDet.Rows[dataGrid.GetListIndexByRowHandle(dataGrid.View.FocusedRowHandle)];

            // 비고가 디테일(Detail)인 경우 선택된 행의 비고 표시
            if (cmbRemarks.SelectedIndex == 1)
            {
                // Only remarks mode 1 (detail) shows the focused row's remarks; in master mode the
                // box keeps the master remarks.
                txtRemarks.Text = curRow["remarks"].ToString();
            }
        }

        #endregion Hot-key Inner Method

        #region 금액 계산

        /// <summary>
        /// 새로운 디테일(Detail) 데이터가 있을 시 업데이트(Update)한다.
        /// </summary>
        /// <param name="_dtRow">
        /// 디테일(Detail) 데이터
        /// </param>
        /// <param name="_bNoDCYn">
        /// 할인 계산 함수 호출 여부 (기본값: false = 할인 계산 함수 호출)
        /// </param>
        private void UpdateNewDetail(DataRow _dtRow, bool _bNoDCYn = false)
        {
            // 매입매출 거래처 코드
            int iCustCode = fbCustomer.GetCodeToInt();

            // 상품 코드
            int iProdCode = (int)_dtRow["pcode"];

            // 수량
            double dbQty = (double)_dtRow["qty"];

            // 단가
            double dbPrice = (double)_dtRow["price"];

            // 판매 금액
            double dbSaleAmt = dbQty * dbPrice;

            // 과세형태
            TaxType vatType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);

            // 계산서발행유형
            TaxCalculateType vatCalcType = (TaxCalculateType)cmbVattype.SelectedIndex;

            // These receive the no-discount amounts first; they are overwritten below only when a
            // non-zero discount is found, otherwise the row keeps these base values.
            double dbSupAmtCal, dbVatCal, dbTotalCal;

            // 기본 부가세 계산
            FnPrice.GetAmtVatTot(dbSaleAmt, vatType, vatCalcType, out dbSupAmtCal, out dbVatCal, out dbTotalCal, 0, BizMode.BOTH);

            //특별단가
            double specialPrice = FnPrice.GetSpecialPrice(GVar.Db, iProdCode, iCustCode, BizMode.SALE, dtpTradeDate.DateTime, true);
            //특별단가 넣었는지 확인
            bool isSpPrice = dbPrice == specialPrice;
            //우리 단가 가져오기
            var sql = "";
            // Reads this product's own buy, sale and base prices so they can be passed to the
            // customer price lookup below.
            sql += "SELECT p.buyprice, p.saleprice, p.baseprice FROM product_d AS p";
            sql += " WHERE";

            // The office filter depends on the add-on setting: the logged-in user's office
            // normally, or m_iOcode when AddonUniqueSilver is on.
            if (!GVar.ConfigDB.AddonUniqueSilver)
            {
                sql += $" p.pcode = {iProdCode} AND p.ocode = {GVar.LoginUser.OfficeCode}";
            }
            else
            {
                sql += $" p.pcode = {iProdCode} AND p.ocode = {m_iOcode}";
            }

            // GetDataTable may return null, which is checked before any row is read.
            var dt = GVar.Db.GetDataTable(sql, true, false);

            // All three prices stay 0 when the product has no row for the chosen office.
            double buyprice = 0;
            double saleprice = 0;
            double baseprice = 0;
            if (dt != null && dt.Rows.Count > 0)
            {
                // DBNull.ToString() gives an empty string, and double.Parse throws a
                // FormatException on it, so these columns need values.
                buyprice = double.Parse(dt.Rows[0]["buyprice"].ToString());
                saleprice = double.Parse(dt.Rows[0]["saleprice"].ToString());
                baseprice = double.Parse(dt.Rows[0]["baseprice"].ToString());
            }

            // FnPrice.LastPriceKind is read on the next line straight after this call, so the two
            // statements must stay in this order.
            var aDt = FnPrice.GetCustPrice(GVar.Db, iProdCode, iCustCode, BizMode.SALE, GVar.LoginUser.OfficeCode, dtpTradeDate.DateTime, Convert.ToInt32(m_dtRowCust["price_no"].ToString()), buyprice, saleprice, baseprice, false, true, false);

            // A multi-level price is passed to GetAllDiscount so the general discount can take it
            // into account.
            bool isMultyPrice = FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI;

            // The discount stays 0 when _bNoDCYn is true or when no discount function yields an
            // amount.
            double dbDCAmt = 0; // 할인 금액
            System.String sDC_Nm = string.Empty; //상품할인 pss_No
            // When _bNoDCYn is true, the base amounts from the first GetAmtVatTot call are written
            // to the row unchanged.
            if (!_bNoDCYn)// 할인금액
            {
                // With the HanForYu add-on, the event discount uses the master's office code, and
                // the event name comes back in sDC_Nm.
                if (GVar.ConfigDB.AddonHanForYu)
                {
                    // A direct (int) cast unboxes, so the master's ocode column must hold an
                    // Int32.
                    int iOCode = (int)m_dtRowMst["ocode"];
                    dbDCAmt = FnPrice.HanGetEventDc(GVar.Db, iProdCode, iOCode, dbQty, dtpTradeDate.DateTime, dbPrice, out sDC_Nm);
                    // The sale amount is rounded to OptAmtDecNum decimals with halves away from
                    // zero, e.g. 2.5 becomes 3 with 0 decimals. The discount is then passed in so
                    // supply, VAT and total are rebuilt net of it.
                    if (dbDCAmt != 0)
                        FnPrice.GetAmtVatTot(Math.Round(dbQty * dbPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero),
                        vatType, vatCalcType, out dbSupAmtCal, out dbVatCal, out dbTotalCal, dbDCAmt, BizMode.BOTH);//할인액 포함한 공급금액 부가세 합계가 변경됨
                }
                else
                {
                    // GetAllDiscount receives the customer's dcrate, whether the special price was
                    // used, the current total and the multi-price flag, and reports through
                    // bDC_NoSupAmt.
                    bool bDC_NoSupAmt;
                    double dcSaleAmt = FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, dtpTradeDate.DateTime, iCustCode, iProdCode, Convert.ToDouble(m_dtRowCust["dcrate"].ToString()), dbQty, dbPrice
                        , isSpPrice, dbTotalCal, !m_DcFieldUse, out bDC_NoSupAmt, isMultyPrice);
                    // When bDC_NoSupAmt comes back true, this code drops the computed discount,
                    // and dc stays 0 with the base amounts kept.
                    if (!bDC_NoSupAmt)
                    {
                        dbDCAmt = dcSaleAmt;
                        if (dbDCAmt != 0)
                            FnPrice.GetAmtVatTot(Math.Round(dbQty * dbPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero),
                            vatType, vatCalcType, out dbSupAmtCal, out dbVatCal, out dbTotalCal, dbDCAmt, BizMode.BOTH);//할인액 포함한 공급금액 부가세 합계가 변경됨
                    }
                }
            }

            // Only the four amount columns are written; qty and price in the row are left as they
            // were.
            _dtRow["sup_amt"] = dbSupAmtCal;
            _dtRow["vat"] = dbVatCal;
            _dtRow["dc"] = dbDCAmt;
            _dtRow["tot_amt"] = dbTotalCal;
        }

        #endregion 금액 계산

        #endregion Grid

        #region IME 모드 설정

        /// <summary>
        /// The setting defaults to "2" when unset. Only 0 (English) and 1 (Korean) change the IME,
        /// so 2 or any other number leaves the current mode alone. Int32.Parse throws if the stored
        /// value is not numeric.
        /// </summary>
        private void SetIMEMode() // 인스턴스화된 경우에만 호출
        {
            string mCodeType = GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_상품검색란기본값설정", "2");

            switch (Int32.Parse(mCodeType))
            {
                case 0: // 영문 설정
                    InputMethod.Current.ImeConversionMode = ImeConversionModeValues.Alphanumeric;
                    break;

                case 1: // 한글 설정
                    InputMethod.Current.ImeConversionMode = ImeConversionModeValues.Native;
                    break;

            }

        }

        /// <summary>
        /// The IME mode is re-applied on every focus of the input box, so a user change made
        /// elsewhere is reset here.
        /// </summary>
        private void txtInput_GotFocus(object sender, RoutedEventArgs e)
        {
            SetIMEMode();
        }

        #endregion IME 모드 설정

        #region Row Focus 처리

        /// <summary>
        /// 신규 마스터(Master) 행(Row)의 바인딩 이슈 처리 - 자바 스크립트의 polyfill 처리 방식과 유사
        /// </summary>
        /// <param name="_listIndex">
        /// DataView 리스트(List) 인덱스
        /// </param>
        private void SetFocusRow(int _listIndex)
        {
            // 리스트(List) 인덱스에 해당하는 행(Row)에 대한 포커싱 처리
            dataGrid.SelectedItem = dataGrid.GetRowByListIndex(_listIndex);
            // The handle is taken by list index separately from the row object, because focusing
            // and selecting below work on handles.
            var handle = dataGrid.GetRowHandleByListIndex(_listIndex);

            // 선택된 행에 대한 포커싱 처리
            dataGrid.UnselectAll();
            // Clearing the selection first leaves only this row selected after the move, with
            // focus and selection on the same handle.
            dataGrid.View.MoveFocusedRow(handle);
            dataGrid.SelectItem(handle);
        }

        #endregion Row Focus 처리


        #region 세트상품 표시 보류
        /// <summary>
        /// Any row with a non-empty bundle_midx counts as part of a set or event. DBNull.ToString()
        /// is empty, so a null bundle_midx counts as not set.
        /// </summary>
        private bool CheckSetBundleRow(DataRow row)
        {
            var isSetProduct = false;
            if (row != null && !string.IsNullOrEmpty(row["bundle_midx"].ToString()))
            {
                isSetProduct = true;
            }
            return isSetProduct;
        }

        /// <summary>
        /// Also requires an empty bigo. Event rows tagged in this file get bigo "할인적용" while the
        /// generated discount line gets bigo "", so this matches the discount line and not the
        /// tagged items.
        /// </summary>
        private bool CheckSetBundleRowParent(DataRow row)
        {
            var isSetProduct = false;
            if (row != null && string.IsNullOrEmpty(row["bigo"].ToString()) &&
                !string.IsNullOrEmpty(row["bundle_midx"].ToString()))
            {
                isSetProduct = true;
            }
            return isSetProduct;
        }

        #endregion

        private void btnMemo_Click(object sender, RoutedEventArgs e)
        {
            // Passing true makes the memo window open if none exists yet, instead of only
            // refreshing an open one.
            RefreshCustomerMemoWindow(true, fbCustomer.GetCodeToInt(), fbCustomer.Text);
            return;
        }

        /// <summary>
        /// 거래처메모 창 갱신하기.
        /// </summary>
        /// <param name="_isShowWindow">창이 없는 경우 열지 닫을지 여부</param>
        private void RefreshCustomerMemoWindow(bool _isShowWindow, int _ccode, string _cname)
        {
            // Only one CustomerMemoWindow is kept. An existing one is switched to the new customer
            // and focused instead of opening a second.
            Window window = ControlsUtil.GetExistWindow(typeof(CustomerMemoWindow));
            if (window == null)
            {
                if (_isShowWindow)
                {
                    window = new CustomerMemoWindow(_ccode, _cname);
                    // The new window is owned by this window's owner, not by the POS window
                    // itself.
                    window.Owner = this.Owner;
                    window.Show();
                }
            }
            else
            {
                ((CustomerMemoWindow)window).ChangeCustomer(_ccode, _cname);
                window.Focus();
            }

        }


        /// <summary>
        /// 마스터 테이블 합계 구해서 총합 넣기.
        /// </summary>
        private void Setm_total()
        {
            // The name array only fixes the count and order of the five totals: supply, VAT,
            // discount, total, quantity.
            string[] arr = { "sum_sup", "sum_vat", "sum_dc", "sum_tot", "sum_qty" };
            m_total = new double[arr.Length];
            // A new array starts as all zeros, so an empty grid leaves every total at 0. The
            // (double) casts require these columns to be double.
            if (m_dtTableDet.Rows.Count > 0)
            {
                m_total[0] = (double)m_dtTableDet.Compute("SUM(sup_amt)", string.Empty);
                m_total[1] = (double)m_dtTableDet.Compute("SUM(vat)", string.Empty);
                m_total[2] = (double)m_dtTableDet.Compute("SUM(dc)", string.Empty);
                m_total[3] = (double)m_dtTableDet.Compute("SUM(tot_amt)", string.Empty);
                m_total[4] = (double)m_dtTableDet.Compute("SUM(qty)", string.Empty);
            }
        }


        private void cmbCustProject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems is the initial selection, so nothing is switched then; the
            // guard also waits until cmbRemarks has items.
            if (e.RemovedItems.Count == 0 || cmbRemarks.Items.Count == 0)
            {
                return;
            }

            // Index 0 shows the customer finder and any other index shows the project finder; only
            // one of the two is visible at a time.
            if (cmbCustProject.SelectedIndex == 0)
            {
                fbProject.Visibility = System.Windows.Visibility.Collapsed;
                fbCustomer.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                fbProject.Visibility = System.Windows.Visibility.Visible;
                fbCustomer.Visibility = System.Windows.Visibility.Collapsed;
            }
        }


        /// <summary>
        /// 비고(마스터/디테일) 선택 변경
        /// </summary>
        private void cmbRemarks_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The same guard as the project combo skips the initial selection before the combos
            // are filled.
            if (e.RemovedItems.Count == 0 || cmbRemarks.Items.Count == 0)
            {
                return;
            }

            // The choice is stored in the PC config before the box is refilled, so it persists
            // even when the text update returns early below.
            GVar.ConfigPC.SetValue("POS비고형식", cmbRemarks.SelectedIndex.ToString());


            // Index 0 reads the master row; every other index is treated as detail mode.
            switch (cmbRemarks.SelectedIndex)
            {
                case 0: // 마스터(Master)
                    {
                        // The null check is on the master table, while the text comes from
                        // m_dtRowMst.
                        if (m_dtTableMst == null)
                        {
                            txtRemarks.Text = string.Empty;
                            return;
                        }

                        txtRemarks.Text = m_dtRowMst["remarks"].ToString();  // Master Table의 필드

                        break;
                    }

                default: // 디테일(Detail)
                    {
                        // With no detail rows there is no focused row to read, so the box is
                        // cleared.
                        if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0)
                        {
                            txtRemarks.Text = string.Empty;
                            return;
                        }

                        DataRow curRow = m_dtTableDet.Rows[dataGrid.GetListIndexByRowHandle(dataGrid.View.FocusedRowHandle)];
                        txtRemarks.Text = curRow["remarks"].ToString(); // Detail Table의 필드
                        break;
                    }

            }
        }

        /// <summary>
        /// Runs for the edited row curRow with its new quantity _qty. It counts the event products
        /// on the slip and either creates the event's discount line or re-marks rows through
        /// MarkingDcItems, then recalculates the sums.
        /// </summary>
        private void DcEvent_Gift(DataRow curRow, double _qty)
        {
            string sql = "";
            // The inner select finds every event midx that contains the current pcode. The outer
            // join then returns every product of those events with the event name and quantity;
            // "total" is the event quantity bm.qty. Only events whose start and end dates include
            // the trade date, compared as yyyy-MM-dd strings, are kept.
            sql = " SELECT bm.midx AS midx, bm.qty AS qty, bd1.pcode, bm.name AS NAME, bm.qty AS total";
            sql += " FROM ((bonus_event_d AS bd1 ";
            sql += " INNER JOIN (";
            sql += " SELECT bd.midx FROM bonus_event_d AS bd ";
            sql += " WHERE ";
            sql += $"bd.pcode = {curRow["pcode"]} ";
            sql += ") AS bd2 ON bd1.midx = bd2.midx) ";
            sql += "INNER JOIN bonus_event_m AS bm ON bd1.midx = bm.midx) ";
            sql += "where ";
            sql += $"bm.start_date <= '{dtpTradeDate.DateTime.ToString("yyyy-MM-dd")}' AND bm.end_date >= '{dtpTradeDate.DateTime.ToString("yyyy-MM-dd")}'";
            DataTable dt = GVar.Db.GetDataTable(sql,true,false);

            // If the product is in no active event, the grid is left untouched and the sums are
            // not recalculated here.
            if (dt != null && dt.Rows.Count > 0)
            {
                var isSetDC = false;
                var where = "";
                var gridData1 = "";
                // Builds an OR filter of the event's products, e.g. pcodes 10 and 20 give "(pcode
                // = 10 or pcode = 20" before the closing parenthesis is added.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (!string.IsNullOrEmpty(where))
                    {
                        where += " or ";
                    }
                    else
                    {
                        where = "(";
                    }
                    where += $"pcode = {dt.Rows[i]["pcode"]}";
                }

                // With one-line-per-product on, both filters are the same. Otherwise the first
                // filter also requires an empty bundle, so gridData leaves out rows already
                // tagged, while gridData2 keeps every event row.
                if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_동일상품한건처리", false.ToString()) == true.ToString())
                {
                    gridData1 = where + ")";
                    where += ")";
                }
                else
                {
                    gridData1 = where + ")";
                    where += ") and bundle = ''";
                }

                //행사제품(동일한제품포함)
                var gridData = m_dtTableDet.Select(where).ToList();
                //순수 행사제품만
                var gridData2 = m_dtTableDet.Select(gridData1).ToList();

                //행사수량
                var dtTotalQty = Int32.Parse(dt.Rows[0]["total"].ToString());
                //매출수량
                double dtSaleQty = 0;

                // For the grid row with the same product name as the edited row, when _qty is 0 or
                // less, the edited row's qty is counted in place of that row's qty.
                if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_동일상품한건처리", false.ToString()) == true.ToString())
                {
                    for (int i = 0; i < gridData.Count; i++)
                    {
                        if (gridData[i]["pname"].ToString() == curRow["pname"].ToString() && _qty <= 0)
                        {
                            dtSaleQty += Double.Parse(curRow["qty"].ToString());
                        }
                        else
                        {
                            dtSaleQty += Double.Parse(gridData[i]["qty"].ToString());
                        }

                    }
                }
                else
                {
                    for (int i = 0; i < gridData2.Count; i++)
                    {
                        if (gridData2[i]["pname"].ToString() == curRow["pname"].ToString() && _qty <= 0)
                        {
                            dtSaleQty += Double.Parse(curRow["qty"].ToString());
                        }
                        else
                        {
                            dtSaleQty += Double.Parse(gridData2[i]["qty"].ToString());
                        }

                    }
                }

                // The quotient of sale quantity and event quantity is turned into text and parsed
                // as an integer. For example, 4 sold with an event quantity of 2 gives "2", which
                // parses (result 2), while 3 sold gives "1.5", which fails.
                int result;
                //매출 수량을 행사 수량으로 나눈 몫이 정수이면 할인 처리
                bool isQtyResult = Int32.TryParse((dtSaleQty / dtTotalQty).ToString(), out result);
                List<string> sequence = new List<string>();
                List<string> Midxes = new List<string>();

                // An existing discount line for this event is a row with pcode 1, bundle "G" and
                // this event's midx in bundle_midx. Finding one sets isSetDC.
                var dcRow = m_dtTableDet.Select($"pcode = 1 and bundle='G' AND bundle_midx = '{dt.Rows[0]["midx"]}'");
                foreach (DataRow dr in dcRow)
                {
                    isSetDC = true;
                    var dcs = GMod.ConvertToDecimal(dr["dc"].ToString());
                }

                //1+1행사상품
                if (isQtyResult && dtSaleQty > 0)
                {
                    // Each event row gets dc 0, tot_amt = price × qty (both via ConvertToInt) and
                    // the event tags. bundle_seq grows as it goes, e.g. seqs 3 then 5 give "3"
                    // then "3, 5".
                    for (int i = 0; i < gridData.Count; i++)
                    {
                        sequence.Add(gridData[i]["seq"].ToString());
                        gridData[i]["dc"] = 0;
                        gridData[i]["tot_amt"] = GMod.ConvertToInt(gridData[i]["price"]) * GMod.ConvertToInt(gridData[i]["qty"]);
                        gridData[i]["bigo"] = "할인적용";
                        gridData[i]["bundle"] = "G";
                        gridData[i]["bundle_midx"] = dt.Rows[0]["midx"];
                        gridData[i]["bundle_total"] = result;
                        gridData[i]["bundle_seq"] = string.Join(", ", sequence.ToArray());

                    }

                    //N + N Event
                    if (!isSetDC)
                    {
                        // The discount line gets the next free seq. Field<int> needs the seq
                        // column to be an Int32.
                        var maxSeq = m_dtTableDet.AsEnumerable().Max(row => row.Field<int>("seq")) + 1;
                        var newRow1 = m_dtTableDet.NewRow();
                        //일단 한 줄에 대한 모든 정보를 가져온다.
                        newRow1.ItemArray = gridData[0].ItemArray.Clone() as object[];
                        //상품코드 1로 변경 
                        newRow1["pcode"] = "1";
                        //수량 0
                        newRow1["qty"] = 0;
                        //마지막 시퀀스 + 1
                        newRow1["seq"] = maxSeq;
                        newRow1["midx"] = dt.Rows[0]["midx"];
                        //이벤트 이름으로 변경
                        newRow1["pname"] = $"N+N할인[{dt.Rows[0]["name"]}]";
                        // The discount line takes one unit of the edited row's price: with price
                        // 1500, tot_amt is -1500 and dc is 1500. Supply, VAT and price are 0.
                        newRow1["tot_amt"] = GMod.ConvertToDecimal(curRow["price"].ToString()) * -1;
                        //할인금액 +로 변경
                        newRow1["dc"] = GMod.ConvertToDecimal(curRow["price"].ToString());
                        newRow1["sup_amt"] = 0;
                        newRow1["vat"] = 0;
                        newRow1["price"] = 0;
                        newRow1["slip_type"] = gridData[0]["slip_type"];

                        newRow1["pcode1"] = "000000";
                        newRow1["pce_bcode1"] = "";
                        newRow1["bigo"] = "";
                        newRow1["bundle"] = "G";
                        newRow1["bundle_midx"] = dt.Rows[0]["midx"];
                        newRow1["bundle_total"] = result;
                        newRow1["bundle_seq"] = string.Join(", ", sequence.ToArray());
                        //그리드에 삽입
                        m_dtTableDet.Rows.Add(newRow1);
                        //수정모드면
                        if (MasterIndex != -1)
                        {
                            //디테일에 상품코드 1인 데이터 데이터삽입(증정상품 매출-1로변경)
                            InsertDetail(newRow1);
                        }
                        // After the line is added (and written to the detail table when the slip
                        // is already saved), the grid is re-sorted so bundle rows stay grouped.
                        BundleGridSort();
                    }
                    else
                    {
                        // With a discount line already present, a row edited to quantity 0 is
                        // deleted. A saved slip (MasterIndex not -1) deletes it in the database
                        // and then updates the master unless it is new; otherwise it is removed
                        // from the view only. A non-zero quantity re-marks the rows instead.
                        if (GMod.ConvertToDouble(curRow["qty"].ToString()) == 0)
                        {
                            if (MasterIndex != -1)
                            {
                                if (DeleteDetailPer() > 0)
                                {
                                    MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
                                    if (!m_isNewMaster)
                                    {
                                        UpdateMaster("data_updated");
                                    }

                                }
                            }
                            else
                            {
                                DeleteDetailPerView();
                            }

                        }
                        else
                        {
                            MarkingDcItems(dt);
                        }
                    }

                }
                else if (!isSetDC)
                {
                    // With no discount line yet and no exact multiple, at least one full set still
                    // counts, e.g. 3 sold with event quantity 2 gives 1.5. Below one set, a
                    // zero-quantity edited row is deleted as above.
                    if (dtSaleQty / dtTotalQty >= 1)
                    {
                        MarkingDcItems(dt);
                    }
                    else
                    {
                        if (GMod.ConvertToDouble(curRow["qty"].ToString()) == 0)
                        {
                            if (MasterIndex != -1)
                            {
                                if (DeleteDetailPer() > 0)
                                {
                                    MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
                                    if (!m_isNewMaster)
                                    {
                                        UpdateMaster("data_updated");
                                    }

                                }
                            }
                            else
                            {
                                DeleteDetailPerView();
                            }

                        }
                    }
                }
                else
                {
                    // With a discount line present and no exact multiple, MarkingDcItems
                    // recomputes the tags and the discount amount.
                    if (dtSaleQty / dtTotalQty >= 1)
                    {
                        MarkingDcItems(dt);
                    }
                    else
                    {
                        MarkingDcItems(dt);
                    }

                }

                //합계
                AddSumGridSale();
            }
        }

        /// <summary>
        /// Returns "B" for a bundle discount or "G" for a bonus event, whichever active entry for
        /// the product in the login office has the higher rate, or an empty string when there is
        /// none.
        /// </summary>
        private string CheckBonusBundle(int ipcode)
        {
            var eType = "";
            var sql = "";
            sql = "SELECT * ";
            sql += "FROM( ";
            // Bundle rate is the share saved per unit. For example, sale price 1000 with a bundle
            // price of 1800 for qty 2 plus 1 free gives 600 per unit and a rate of 0.4. IFNULL
            // turns a NULL rate into 0.
            sql += "SELECT 'B' as etype, a.name, a.start_date, a.end_date, b.pcode, IFNULL((pd.saleprice - (a.price / (a.qty + a.discount_qty))) / pd.saleprice, 0) AS rate ";
            sql += "FROM (bundle_discount_m a ";
            sql += "INNER JOIN bundle_discount_d b ON a.midx = b.midx) ";
            sql += "INNER JOIN product_d AS pd ON b.pcode = pd.pcode ";
            sql += $"WHERE b.pcode = {ipcode} ";
            sql += $"AND pd.ocode={GVar.LoginUser.OfficeCode} ";
            sql += "AND ";
            sql += $"a.start_date <= '{dtpTradeDate.DateTime.ToString("yyyy-MM-dd")}' AND a.end_date >= '{dtpTradeDate.DateTime.ToString("yyyy-MM-dd")}'";
            sql += " UNION ALL ";
            // The bonus rate simplifies to one unit out of the event quantity, e.g. 0.5 for a
            // quantity of 2.
            sql += "SELECT 'G' as etype, a.name, a.start_date, a.end_date, b.pcode, IFNULL(((pd.saleprice * a.qty) - (pd.saleprice * (a.qty - 1))) / (pd.saleprice * a.qty), 0) AS rate ";
            sql += "FROM (bonus_event_m a ";
            sql += "INNER JOIN bonus_event_d b ON a.midx = b.midx) ";
            sql += "INNER JOIN product_d AS pd ON b.pcode = pd.pcode ";
            sql += $"WHERE b.pcode = {ipcode} ";
            sql += $"AND pd.ocode={GVar.LoginUser.OfficeCode} ";
            sql += "AND ";
            sql += $"a.start_date <= '{dtpTradeDate.DateTime.ToString("yyyy-MM-dd")}' AND a.end_date >= '{dtpTradeDate.DateTime.ToString("yyyy-MM-dd")}'";
            sql += ") AS z ";
            // Highest rate first, so the first row decides the type returned below.
            sql += "ORDER BY rate desc";
            DataTable dt = GVar.Db.GetDataTable(sql, true, false);

            if (dt.Rows.Count > 0)
            {
                eType = dt.Rows[0]["etype"].ToString();
            }
            else
            {
                eType = string.Empty;
            }

            return eType;
        }

        /// <summary>
        /// Walks the event's product rows in table order and carries leftover quantity from row to
        /// row. Each completed set of "total" units adds one unit price to the discount, which is
        /// then written to the event's pcode-1 discount line.
        /// </summary>
        private void MarkingDcItems(DataTable _dt)
        {
            // Builds an IN list such as "10,20", with the trailing comma trimmed.
            string pCodes = string.Empty;
            for (int r = 0; r < _dt.Rows.Count; r++)
            {
                pCodes += _dt.Rows[r]["pcode"].ToString() + ",";
            }
            pCodes = pCodes.TrimEnd(',');

            List<string> sequence = new List<string>();
            double repeatCount = 0;
            double gridDataCount = 0;
            double dcAmount = 0;
            int curQty = 0;
            int i = 0;
            // isBreak starts true, so rows are tagged until a zero-quantity row clears it.
            bool isBreak = true;

            //동일상품 한건처리 활성화
            if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_동일상품한건처리", false.ToString()) == true.ToString())
            {
                // Per-row carry counting: curQty holds units not yet used in a set.
                DataRow[] gridData = m_dtTableDet.Select(" pcode IN (" + pCodes + ")");
                curQty = 0;

                for (int j = 0; j < gridData.Length; j++)
                {
                    DataRow gridRow = gridData[j];
                    sequence.Add(gridRow["seq"].ToString());
                    i = Convert.ToInt32(gridRow["Qty"]);
                    // A zero-quantity row triggers deletion of the current detail (database or
                    // view, as in DcEvent_Gift) and stops tagging through isBreak.
                    if (i == 0)
                    {
                        if (MasterIndex != -1)
                        {
                            if (DeleteDetailPer() > 0)
                            {
                                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
                                if (!m_isNewMaster)
                                {
                                    UpdateMaster("data_updated");
                                }

                            }
                        }
                        else
                        {
                            DeleteDetailPerView();
                        }

                        isBreak = false;
                    }
                    if (curQty + i >= GMod.ConvertToInt(_dt.Rows[0]["total"].ToString()))
                    {
                        if (isBreak)
                        {
                            gridRow["dc"] = 0;
                            gridRow["tot_amt"] = GMod.ConvertToInt(gridRow["price"]) * GMod.ConvertToInt(gridRow["qty"]);
                            gridRow["bigo"] = "할인적용";
                            gridRow["bundle"] = "G";
                            gridRow["bundle_midx"] = _dt.Rows[0]["midx"].ToString();
                            gridRow["bundle_total"] = _dt.Rows[0]["total"].ToString();
                            gridRow["bundle_seq"] = string.Join(", ", sequence);
                            isBreak = true;
                            // Both operands are integers, so the division truncates. Example with
                            // total 2: a row of qty 1 (price 1000) is tagged with carry 1. The
                            // next row of qty 3 (price 1200) makes 4, adds 1200 × 2 = 2400 and
                            // leaves carry 0.
                            dcAmount += GMod.ConvertToInt(gridRow["price"].ToString()) * ((curQty + i) / GMod.ConvertToInt(_dt.Rows[0]["total"].ToString()));
                        }
                        else
                        {
                            gridRow["bigo"] = "";
                            gridRow["bundle"] = "";
                            gridRow["bundle_midx"] = "";
                            gridRow["bundle_total"] = "";
                            gridRow["bundle_seq"] = "";
                            isBreak = false;
                        }

                        // The remainder is carried to the next row; 4 units with total 2 leave 0.
                        curQty = (curQty + i) % GMod.ConvertToInt(_dt.Rows[0]["total"].ToString());

                    }
                    else
                    {
                        curQty += i;
                        // A last row that does not complete a set has its tags cleared; earlier
                        // incomplete rows stay tagged because a later row may complete their set.
                        if (j + 1 == gridData.Length)
                        {
                            gridRow["bigo"] = "";
                            gridRow["bundle"] = "";
                            gridRow["bundle_midx"] = "";
                            gridRow["bundle_total"] = "";
                            gridRow["bundle_seq"] = "";
                            isBreak = false;
                        }
                        else
                        {
                            gridRow["dc"] = 0;
                            gridRow["tot_amt"] = GMod.ConvertToInt(gridRow["price"]) * GMod.ConvertToInt(gridRow["qty"]);
                            gridRow["bigo"] = "할인적용";
                            gridRow["bundle"] = "G";
                            gridRow["bundle_midx"] = _dt.Rows[0]["midx"].ToString();
                            gridRow["bundle_total"] = _dt.Rows[0]["total"].ToString();
                            gridRow["bundle_seq"] = string.Join(", ", sequence);
                            isBreak = true;
                        }
                    }
                }
                // The discount line is set to quantity 0, a negative total and a positive dc. It
                // is removed by seq when the discount is 0 as an integer.
                foreach (DataRow dr in m_dtTableDet.Select("pcode = 1 and bundle='G' and bundle_midx = '" + _dt.Rows[0]["midx"].ToString() + "'"))
                {
                    dr["qty"] = 0;
                    dr["tot_amt"] = dcAmount * -1;
                    dr["dc"] = dcAmount;
                    dr["bundle_seq"] = string.Join(", ", sequence);

                    if (GMod.ConvertToInt(dr["dc"].ToString()) == 0)
                    {
                            GVar.Db.DataRowDelete(m_dtTableDet, dr["seq"].ToString());                            
                    }

                }

                // AcceptChanges sets every row back to Unchanged after the tag and amount edits.
                m_dtTableDet.AcceptChanges();
                AddSumGridSale();
            }
            else
            {
                // Per-row counting mode: the discount uses the same carry arithmetic, but each row
                // is tagged on its own quantity.
                curQty = 0;
                DataRow[] gridData = m_dtTableDet.Select(" pcode IN (" + pCodes + ") ");
                repeatCount = gridData.Count();
                gridDataCount = repeatCount;
                bool isSetZero = false;

                foreach (DataRow gridRow in gridData)
                {
                    //수량이 0이면
                    if (GMod.ConvertToInt(gridRow["qty"].ToString()) == 0)
                    {
                        isSetZero = true;
                    }

                    i = Convert.ToInt32(gridRow["Qty"]);
                    if (curQty + i >= GMod.ConvertToInt(_dt.Rows[0]["total"].ToString()))
                    {
                        if (isBreak)
                        {
                            // The price is read as a double here, but the set count is still an
                            // integer quotient, e.g. 5 units with total 2 give 2 sets.
                            dcAmount += Convert.ToDouble(gridRow["price"].ToString()) * ((curQty + i) / GMod.ConvertToInt(_dt.Rows[0]["total"].ToString()));
                        }
                        curQty = (curQty + i) % GMod.ConvertToInt(_dt.Rows[0]["total"].ToString());

                    }
                    else
                    {
                        curQty += i;
                    }

                    sequence.Add(gridRow["seq"].ToString());
                    if (repeatCount == 0)
                    {
                        repeatCount = GMod.ConvertToInt(_dt.Rows[0]["total"].ToString());
                    }

                    if (gridDataCount > repeatCount)
                    {
                        gridRow["dc"] = 0;
                        //tot_amt 단가 * 수량
                        gridRow["tot_amt"] = GMod.ConvertToInt(gridRow["price"]) * GMod.ConvertToInt(gridRow["qty"]);
                        gridRow["bigo"] = "할인적용";
                        gridRow["bundle"] = "G";
                        gridRow["bundle_midx"] = _dt.Rows[0]["midx"].ToString();
                        gridRow["bundle_total"] = _dt.Rows[0]["total"].ToString();
                        gridRow["bundle_seq"] = string.Join(", ", sequence);
                    }
                    else if (GMod.ConvertToInt(i) >= GMod.ConvertToInt(_dt.Rows[0]["total"].ToString()))
                    {
                        // A row whose own quantity reaches the event total is tagged with dc 0 and
                        // total price × qty.
                        gridRow["dc"] = 0;
                        gridRow["tot_amt"] = GMod.ConvertToInt(gridRow["price"]) * GMod.ConvertToInt(gridRow["qty"]);
                        gridRow["bigo"] = "할인적용";
                        gridRow["bundle"] = "G";
                        gridRow["bundle_midx"] = _dt.Rows[0]["midx"].ToString();
                        gridRow["bundle_total"] = _dt.Rows[0]["total"].ToString();
                        gridRow["bundle_seq"] = string.Join(", ", sequence);
                    }
                    else
                    {
                        // A row below the event total on its own has every event tag cleared.
                        gridRow["bigo"] = "";
                        gridRow["bundle"] = "";
                        gridRow["bundle_midx"] = "";
                        gridRow["bundle_total"] = "";
                        gridRow["bundle_seq"] = "";
                    }
                    gridDataCount--;
                    repeatCount--;
                }
                // A zero-quantity row anywhere in the list deletes the current detail once, after
                // the loop.
                if (isSetZero)
                {
                    if (MasterIndex != -1)
                    {
                        if (DeleteDetailPer() > 0)
                        {
                            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
                            if (!m_isNewMaster)
                            {
                                UpdateMaster("data_updated");
                            }

                        }
                    }
                    else
                    {
                        DeleteDetailPerView();
                    }

                }

                {
                    // For each discount line, bundle_seq such as "3, 5" is split into "3" and "5".
                    // If every listed seq equals the first discount line's own seq, or the
                    // discount is 0, the line is deleted. Otherwise it gets quantity 0, total
                    // -dcAmount, dc dcAmount and the new seq list.
                    bool isDCRowOne = false;
                    var gridData1 = m_dtTableDet.Select("pcode = 1 and bundle='G' and bundle_midx = '" + _dt.Rows[0]["midx"].ToString() + "'");
                    foreach (DataRow dr in gridData1)
                    {
                        string[] arrBundleSeq = new string[0];
                        arrBundleSeq = dr["bundle_seq"].ToString().Replace(" ", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                        for (var s = 0; s < arrBundleSeq.Count(); s++)
                        {
                            isDCRowOne = true;
                            if (arrBundleSeq[s].ToString() != gridData1[0]["seq"].ToString() && dcAmount != 0)
                            {
                                isDCRowOne = false;
                                break;
                            }
                        }

                        if (isDCRowOne)
                        {
                            GVar.Db.DataRowDelete(m_dtTableDet, dr["seq"].ToString());
                        }
                        else
                        {
                            dr["qty"] = 0;
                            dr["tot_amt"] = dcAmount * -1;
                            dr["dc"] = dcAmount;
                            dr["bundle_seq"] = string.Join(", ", sequence);
                        }
                    }
                    m_dtTableDet.AcceptChanges();
                    //합계
                    AddSumGridSale();
                }



            }

            // Both counting modes end with a re-sort, so tagged rows and their discount line stay
            // grouped in the grid.
            BundleGridSort();
        }
    }
}
