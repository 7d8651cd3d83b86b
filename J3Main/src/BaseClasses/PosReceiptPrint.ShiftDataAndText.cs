/*
 * Builds the shift-settlement summary for a POS close key and provides the low-level receipt
 * output helpers around it. GetDataWorkshift fills a fixed-row, seven-column in-memory table from
 * the receive table, grouped by deal, and from sale_m/sale_d totals that have no receipt.
 * InitDrivePrint creates the preview window m_wnd and applies margins to the shared m_x/m_y. The
 * drawing helpers either add bordered text rows to m_wnd.Document, advancing the shared row
 * counter m_ih, or send text through ModSerialPrint, depending on m_bPrintDriveTypeYn. In driver
 * mode InitDrivePrint must therefore run first. KorPad, WrapReceiptProductText, SetJuso and
 * GetKorCnt fit text to a byte or measured width, and OpenCashDrawer chooses between the dongle
 * and serial drawer paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Data;
using MjLib;
using MjLib.DB;
using System.Printing;
using System.Windows.Controls;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// 포스 영수증 프린트
    /// </summary>
    public static partial class PosReceiptPrint
    {
        /// <summary>
        /// 포스 영수증 정산 내역 데이터
        /// 출력할 포스 영수증에 사용할 데이터 
        /// 근무시점이기 때문에 현재 포스 매출 대상의 데이터만 처리
        /// 수금 , 반품(수금) 은 'receive' 에서 처리  ,  
        /// 수금이 아닌 판매원장은 'sale_m' 에서 처리 
        /// </summary>
        /// <param name="_iKey"></param>
        /// <returns></returns>
        private static DataTable GetDataWorkshift(Int32 _iKey)
        {
            //결제 타입에 따라서 SQL 을 나눈다

            string _Query = string.Empty;

            // 현금 금액
            double dDoublecash = 0;
            // 카드 금액
            double dCard = 0;
            // 기타 금액
            double dBank = 0;
            // Discount and point sums of the current receive group; they are overwritten on each
            // loop pass rather than accumulated.
            double dDC = 0;
            double dPT = 0;
            double dTaxRefund = 0; // 택스리펀드 환급금액 합계값
            
            #region [근무시점 테이블 Data Table 생성]
            // 근무시점테이블을 임시로 생성하여 table 를 메모리에 올림
            // 6 row(택스리펀드 사용시 7 row) 7 COL 로 테이블 생성

            DataTable m_dtSourceWork = null;
            // m_dtReceiveWork receives sales that have no receipt, and m_dtReceiveWorkSet receives
            // receipts summed per dealidx. The flag below chooses column pair 1 (group linked to a
            // deal) or pair 2 (group with dealidx -1).
            DataTable m_dtReceiveWork = null;
            DataTable m_dtReceiveWorkSet = null;
            bool m_dtReceiveWorkSetRefund = false;
            double cash_Cnt = 0;
            double card_Cnt = 0;
            double bank_Cnt = 0;

            _Query = "";
            // The always-false condition returns no rows, only the seven-column schema, so rows
            // can be added locally. Column types come from the database, which is why every later
            // update reads the value back through ToString and double.Parse.
            _Query = " select '' as rtype, 0 as cnt1, 0 as amount1,  0 as cnt2,0 as amount2, 0 as cnt3, 0 as amount3 from dual where 1 = 2 ";
            m_dtSourceWork = GVar.Db.GetDataTable(_Query);

            // Row positions are fixed: 0 cash, 1 card, 2 other, 3 other sales, 4 D/C, 5 points,
            // and 6 refund amount only when AddonTaxRefund is on. All later code indexes rows by
            // these numbers, so reordering the cases breaks the totals, and row 6 may only be
            // touched under the same setting.
            int iRows = 6;
            if (GVar.ConfigDB.AddonTaxRefund) {
                iRows = 7;
            }
            for (int ir = 0; ir < iRows; ir++)
            {
                DataRow temp = m_dtSourceWork.NewRow();

                switch (ir)
                {
                    case 0:
                        temp["rtype"] = Properties.Resources.Str00245;      //"현금";
                        break;
                    case 1:
                        temp["rtype"] = Properties.Resources.Str00894;      //"카드";
                        break;
                    case 2:
                        temp["rtype"] = Properties.Resources.Str01223;      //"기타";
                        break;
                    case 3:
                        temp["rtype"] = Properties.Resources.Str09099;      //"기타매출";
                        break;
                    case 4:
                        temp["rtype"] = Properties.Resources.Str00456;      //"D/C";
                        break;
                    case 5:
                        temp["rtype"] = Properties.Resources.Str01755;      //"포인트";
                        break;
                    case 6:
                        temp["rtype"] = "환급금액";
                        break;
                }

                // Seeding zeros lets the first double.Parse(...ToString()) succeed, because an
                // unset DBNull value would turn into an empty string and throw FormatException.
                temp["cnt1"] = 0;
                temp["amount1"] = 0;
                temp["cnt2"] = 0;
                temp["amount2"] = 0;
                temp["cnt3"] = 0;
                temp["amount3"] = 0;

                m_dtSourceWork.Rows.Add(temp);
            }
            #endregion

            #region [수금사용 결제 수단 금액과 건수]
            // 수금 해당 데이터
            _Query = "";
            // One result row per dealidx, with receipts that have no dealidx collapsed into the -1
            // group. Amounts and counts are split by dealtype (0 cash, 1 card, 2 bank), and points
            // and discounts are summed separately.
            _Query += " select ";
            _Query += "  ifnull(r.dealidx,-1) as dealidx, ";   //계산서번호
            _Query += "  SUM(IF(r.dealtype = 0, r.amount, 0)) AS sum_cash, ";
            _Query += "  SUM(IF(r.dealtype = 1, r.amount, 0)) AS sum_card, ";
            _Query += " SUM(IF(r.dealtype = 2, r.amount, 0)) AS sum_bank, ";
            _Query += "  SUM(usepoint) AS sum_pt, ";
            _Query += "  SUM(dc) AS sum_dc ";
            _Query += ", COUNT(case when r.dealtype = 0 then 1 END) AS sum_cash_count";
            _Query += ", COUNT(case when r.dealtype = 1 then 1 END) AS sum_card_count";
            _Query += ", COUNT(case when r.dealtype = 2 then 1 END) AS sum_bank_count";
            if (GVar.ConfigDB.AddonTaxRefund)
            {
                // This column exists only in tax-refund mode, so the read of sum_TaxRefund below
                // must stay under the same condition or it fails on a missing column.
                _Query += ", SUM(r.taxRefund) as sum_TaxRefund";
            }
            _Query += "  from receive as r ";
            _Query += "  where ";
            // The filter keeps only POS and offline-POS input that is not cancelled, belongs to
            // this close key, and whose amount plus points plus discount is nonzero. The NOT
            // EXISTS subquery below repeats exactly these conditions.
            _Query += "  r.input_type in (" + ((int)DataInputPath.POS) + "," + ((int)DataInputPath.OFFLINE_POS) + ")";
            _Query += "  and r.cancel_flag = 0 ";
            _Query += "  and r.pos_close_key = " + _iKey.ToString();
            _Query += "  and (r.amount + r.usepoint + r.dc) <> 0 ";
            _Query += "  group by ifnull(r.dealidx,-1) ";

            m_dtReceiveWorkSet = GVar.Db.GetDataTable(_Query);

            if(m_dtReceiveWorkSet.Rows.Count > 0){

            	for (int k = 0; k < m_dtReceiveWorkSet.Rows.Count; k++) {
                DataRow rx = m_dtReceiveWorkSet.Rows[k];

                // Any real dealidx marks the group for column pair 1. The -1 group, meaning
                // receipts without a deal, uses column pair 2.
                if (Int32.Parse(rx["dealidx"].ToString()) == -1) {
                    m_dtReceiveWorkSetRefund = false;
                }
                else {
                    m_dtReceiveWorkSetRefund = true;
                }
                // These unboxing casts require the provider to return the sums as Double. Any
                // other boxed numeric type throws InvalidCastException.
                dDoublecash = (Double)rx["sum_cash"];
                dCard = (Double)rx["sum_card"];
                dBank = (Double)rx["sum_bank"];
                dDC = (Double)rx["sum_dc"];
                dPT = (Double)rx["sum_pt"];
                if (GVar.ConfigDB.AddonTaxRefund) {
                    dTaxRefund = (Double)rx["sum_TaxRefund"];
                }

                cash_Cnt = GMod.ConvertToDouble(rx["sum_cash_count"]);
                card_Cnt = GMod.ConvertToDouble(rx["sum_card_count"]);
                bank_Cnt = GMod.ConvertToDouble(rx["sum_bank_count"]);

                #region [결제수단에 따른 금액과 건수 처리]
                // When exactly one payment kind is nonzero, its query count and amount go into
                // column 3 and into column 1 or 2. Example: dealidx 15 with cash 10000 in 2
                // receipts gives row 0 cnt3 +2, amount3 +10000, cnt1 +2, amount1 +10000.
                if (dDoublecash != 0 && dCard == 0 && dBank == 0)
                {
                    //현금
                    // '기타매출 금액 (현금)
                    m_dtSourceWork.Rows[0]["cnt3"] = double.Parse(m_dtSourceWork.Rows[0]["cnt3"].ToString()) + cash_Cnt;
                    m_dtSourceWork.Rows[0]["amount3"] = double.Parse(m_dtSourceWork.Rows[0]["amount3"].ToString()) + dDoublecash;
                    m_dtSourceWork.Rows[0].AcceptChanges();
                    //반품여부가 참일경우 사용 
                    if (m_dtReceiveWorkSetRefund)
                    {
                        m_dtSourceWork.Rows[0]["cnt1"] = double.Parse(m_dtSourceWork.Rows[0]["cnt1"].ToString()) + cash_Cnt;
                        m_dtSourceWork.Rows[0]["amount1"] = double.Parse(m_dtSourceWork.Rows[0]["amount1"].ToString()) + dDoublecash;
                        m_dtSourceWork.Rows[0].AcceptChanges();
                    }
                    else
                    {
                        m_dtSourceWork.Rows[0]["cnt2"] = double.Parse(m_dtSourceWork.Rows[0]["cnt2"].ToString()) + cash_Cnt;
                        m_dtSourceWork.Rows[0]["amount2"] = double.Parse(m_dtSourceWork.Rows[0]["amount2"].ToString()) + dDoublecash;
                        m_dtSourceWork.Rows[0].AcceptChanges();
                    }
                }
                else if (dDoublecash == 0 && dCard != 0 && dBank == 0)
                {
                    //카드
                    // '기타매출 금액 (카드)
                    m_dtSourceWork.Rows[1]["cnt3"] = double.Parse(m_dtSourceWork.Rows[1]["cnt3"].ToString()) + card_Cnt;
                    m_dtSourceWork.Rows[1]["amount3"] = double.Parse(m_dtSourceWork.Rows[1]["amount3"].ToString()) + dCard;
                    m_dtSourceWork.Rows[1].AcceptChanges();
                    //반품여부가 참일경우 사용 
                    if (m_dtReceiveWorkSetRefund)
                    {
                        m_dtSourceWork.Rows[1]["cnt1"] = double.Parse(m_dtSourceWork.Rows[1]["cnt1"].ToString()) + card_Cnt;
                        m_dtSourceWork.Rows[1]["amount1"] = double.Parse(m_dtSourceWork.Rows[1]["amount1"].ToString()) + dCard;
                        m_dtSourceWork.Rows[1].AcceptChanges();
                    }
                    else
                    {
                        m_dtSourceWork.Rows[1]["cnt2"] = double.Parse(m_dtSourceWork.Rows[1]["cnt2"].ToString()) + card_Cnt;
                        m_dtSourceWork.Rows[1]["amount2"] = double.Parse(m_dtSourceWork.Rows[1]["amount2"].ToString()) + dCard;
                        m_dtSourceWork.Rows[1].AcceptChanges();
                    }

                }
                else if (dDoublecash == 0 && dCard == 0 && dBank != 0)
                {
                    //기타
                    // '기타매출 금액 (기타)
                    m_dtSourceWork.Rows[2]["cnt3"] = double.Parse(m_dtSourceWork.Rows[2]["cnt3"].ToString()) + bank_Cnt;
                    m_dtSourceWork.Rows[2]["amount3"] = double.Parse(m_dtSourceWork.Rows[2]["amount3"].ToString()) + dBank;
                    m_dtSourceWork.Rows[2].AcceptChanges();
                    //반품여부가 참일경우 사용 
                    if (m_dtReceiveWorkSetRefund)
                    {
                        m_dtSourceWork.Rows[2]["cnt1"] = double.Parse(m_dtSourceWork.Rows[2]["cnt1"].ToString()) + bank_Cnt;
                        m_dtSourceWork.Rows[2]["amount1"] = double.Parse(m_dtSourceWork.Rows[2]["amount1"].ToString()) + dBank;
                        m_dtSourceWork.Rows[2].AcceptChanges();
                    }
                    else
                    {
                        m_dtSourceWork.Rows[2]["cnt2"] = double.Parse(m_dtSourceWork.Rows[2]["cnt2"].ToString()) + bank_Cnt;
                        m_dtSourceWork.Rows[2]["amount2"] = double.Parse(m_dtSourceWork.Rows[2]["amount2"].ToString()) + dBank;
                        m_dtSourceWork.Rows[2].AcceptChanges();
                    }
                }
                else if (m_dtReceiveWorkSetRefund)
                {
                    if (dDoublecash != 0)
                    {
                        m_dtSourceWork.Rows[0]["cnt3"] = double.Parse(m_dtSourceWork.Rows[0]["cnt3"].ToString()) + 1;
                        m_dtSourceWork.Rows[0]["amount3"] = double.Parse(m_dtSourceWork.Rows[0]["amount3"].ToString()) + dDoublecash;
                        m_dtSourceWork.Rows[0]["cnt1"] = double.Parse(m_dtSourceWork.Rows[0]["cnt1"].ToString()) + 1;
                        m_dtSourceWork.Rows[0]["amount1"] = double.Parse(m_dtSourceWork.Rows[0]["amount1"].ToString()) + dDoublecash;
                        m_dtSourceWork.Rows[0].AcceptChanges();
                    }
                    if (dCard != 0)
                    {
                        m_dtSourceWork.Rows[1]["cnt3"] = double.Parse(m_dtSourceWork.Rows[1]["cnt3"].ToString()) + 1;
                        m_dtSourceWork.Rows[1]["amount3"] = double.Parse(m_dtSourceWork.Rows[1]["amount3"].ToString()) + dCard;
                        m_dtSourceWork.Rows[1]["cnt1"] = double.Parse(m_dtSourceWork.Rows[1]["cnt1"].ToString()) + 1;
                        m_dtSourceWork.Rows[1]["amount1"] = double.Parse(m_dtSourceWork.Rows[1]["amount1"].ToString()) + dCard;
                        m_dtSourceWork.Rows[1].AcceptChanges();
                    }
                    if (dBank != 0)
                    {

                        m_dtSourceWork.Rows[2]["cnt3"] = double.Parse(m_dtSourceWork.Rows[2]["cnt3"].ToString()) + 1;
                        m_dtSourceWork.Rows[2]["amount3"] = double.Parse(m_dtSourceWork.Rows[2]["amount3"].ToString()) + dBank;
                        m_dtSourceWork.Rows[2]["cnt1"] = double.Parse(m_dtSourceWork.Rows[2]["cnt1"].ToString()) + 1;
                        m_dtSourceWork.Rows[2]["amount1"] = double.Parse(m_dtSourceWork.Rows[2]["amount1"].ToString()) + dBank;
                        m_dtSourceWork.Rows[2].AcceptChanges();

                    }
                }
                else
                {
                    //교환포함
                    m_dtSourceWork.Rows[0]["cnt3"] = double.Parse(m_dtSourceWork.Rows[0]["cnt3"].ToString()) + cash_Cnt;
                    m_dtSourceWork.Rows[0]["amount3"] = double.Parse(m_dtSourceWork.Rows[0]["amount3"].ToString()) + dDoublecash;
                    m_dtSourceWork.Rows[0]["cnt2"] = double.Parse(m_dtSourceWork.Rows[0]["cnt2"].ToString()) + cash_Cnt;
                    m_dtSourceWork.Rows[0]["amount2"] = double.Parse(m_dtSourceWork.Rows[0]["amount2"].ToString()) + dDoublecash;
                    m_dtSourceWork.Rows[0].AcceptChanges();

                    m_dtSourceWork.Rows[1]["cnt3"] = double.Parse(m_dtSourceWork.Rows[1]["cnt3"].ToString()) + card_Cnt;
                    m_dtSourceWork.Rows[1]["amount3"] = double.Parse(m_dtSourceWork.Rows[1]["amount3"].ToString()) + dCard;
                    m_dtSourceWork.Rows[1]["cnt2"] = double.Parse(m_dtSourceWork.Rows[1]["cnt2"].ToString()) + card_Cnt;
                    m_dtSourceWork.Rows[1]["amount2"] = double.Parse(m_dtSourceWork.Rows[1]["amount2"].ToString()) + dCard;
                    m_dtSourceWork.Rows[1].AcceptChanges();

                    m_dtSourceWork.Rows[2]["cnt3"] = double.Parse(m_dtSourceWork.Rows[2]["cnt3"].ToString()) + bank_Cnt;
                    m_dtSourceWork.Rows[2]["amount3"] = double.Parse(m_dtSourceWork.Rows[2]["amount3"].ToString()) + dBank;
                    m_dtSourceWork.Rows[2]["cnt2"] = double.Parse(m_dtSourceWork.Rows[2]["cnt2"].ToString()) + bank_Cnt;
                    m_dtSourceWork.Rows[2]["amount2"] = double.Parse(m_dtSourceWork.Rows[2]["amount2"].ToString()) + dBank;
                    m_dtSourceWork.Rows[2].AcceptChanges();

                }

                #region 택스 리펀드 
                // Only deal-linked groups contribute to the refund row: count 1 and the group's
                // refund sum, in columns 1 and 3. The -1 group adds nothing to row 6.
                if (GVar.ConfigDB.AddonTaxRefund) {
                    if (m_dtReceiveWorkSetRefund) {
                        m_dtSourceWork.Rows[6]["cnt1"] = double.Parse(m_dtSourceWork.Rows[6]["cnt1"].ToString()) + 1;
                        m_dtSourceWork.Rows[6]["amount1"] = double.Parse(m_dtSourceWork.Rows[6]["amount1"].ToString()) + dTaxRefund;
                        
                        m_dtSourceWork.Rows[6]["cnt3"] = double.Parse(m_dtSourceWork.Rows[6]["cnt3"].ToString()) + 1;
                        m_dtSourceWork.Rows[6]["amount3"] = double.Parse(m_dtSourceWork.Rows[6]["amount3"].ToString()) + dTaxRefund;
                        m_dtSourceWork.Rows[6].AcceptChanges();
                    }
                }
                #endregion


                #region [할인과 포인트]
                //할인
                m_dtSourceWork.Rows[4]["amount3"] = double.Parse(m_dtSourceWork.Rows[4]["amount3"].ToString()) + dDC;
                if (dDC != 0 && dDoublecash == 0 && dCard == 0 && dPT == 0)
                    m_dtSourceWork.Rows[4]["cnt3"] = double.Parse(m_dtSourceWork.Rows[4]["cnt3"].ToString()) + 1;
                //포인트
                m_dtSourceWork.Rows[5]["amount3"] = double.Parse(m_dtSourceWork.Rows[5]["amount3"].ToString()) + dPT;
                if (dPT != 0 && dDoublecash == 0 && dCard == 0 && dDC == 0)
                    m_dtSourceWork.Rows[5]["cnt3"] = double.Parse(m_dtSourceWork.Rows[5]["cnt3"].ToString()) + 1;

                if (m_dtReceiveWorkSetRefund)
                {
                    m_dtSourceWork.Rows[4]["amount1"] = double.Parse(m_dtSourceWork.Rows[4]["amount1"].ToString()) + dDC;
                    if (dDC != 0 && dDoublecash == 0 && dCard == 0 && dPT == 0)
                        m_dtSourceWork.Rows[4]["cnt1"] = double.Parse(m_dtSourceWork.Rows[4]["cnt1"].ToString()) + 1;
                    //포인트
                    m_dtSourceWork.Rows[5]["amount1"] = double.Parse(m_dtSourceWork.Rows[5]["amount1"].ToString()) + dPT;
                    if (dPT != 0 && dDoublecash == 0 && dCard == 0 && dDC == 0)
                        m_dtSourceWork.Rows[5]["cnt1"] = double.Parse(m_dtSourceWork.Rows[5]["cnt1"].ToString()) + 1;

                }
                else
                {
                    //할인
                    m_dtSourceWork.Rows[4]["amount2"] = double.Parse(m_dtSourceWork.Rows[4]["amount2"].ToString()) + dDC;
                    if (dDC != 0 && dDoublecash == 0 && dCard == 0 && dPT == 0)
                        m_dtSourceWork.Rows[4]["cnt2"] = double.Parse(m_dtSourceWork.Rows[4]["cnt2"].ToString()) + 1;
                    //포인트
                    m_dtSourceWork.Rows[5]["amount2"] = double.Parse(m_dtSourceWork.Rows[5]["amount2"].ToString()) + dPT;
                    if (dPT != 0 && dDoublecash == 0 && dCard == 0 && dDC == 0)
                        m_dtSourceWork.Rows[5]["cnt2"] = double.Parse(m_dtSourceWork.Rows[5]["cnt2"].ToString()) + 1;
                }

                // AcceptChanges marks the edited rows Unchanged, so the returned table carries no
                // pending row modifications.
                m_dtSourceWork.Rows[4].AcceptChanges();
                m_dtSourceWork.Rows[5].AcceptChanges();
                #endregion
                #endregion
            }

            }
            #endregion

            #region [수금이 하나도 없는 매출건 판매원장]


            // 수금이 하나도 없는 매출건 판매원장
            _Query = "";
            // Finds sales under this close key for the login office, from POS input, with no
            // receive row that matches the receipt filter above. Each sale is summed over its
            // detail lines, and zero totals are dropped.
            _Query+="    select ";
            _Query+="    a.midx, ";
            _Query+="    sum(b.tot_amt) as tot_amt ";
            _Query+="    from sale_m as a ";
            _Query+="    inner join sale_d as b ";
            _Query+="       on a.midx = b.midx ";
            _Query+="    where ";
            // Unlike the receive query, this one is also restricted to the logged-in user's office
            // code.
            _Query+="    a.ocode = " +  GVar.LoginUser.OfficeCode.ToString()+ " ";
            _Query+="    and  a.input_type in (  "+ ((int)DataInputPath.POS)+"," + ((int)DataInputPath.OFFLINE_POS) +")";                                  // 판매 
            _Query+="    and  a.pos_close_key = "+  _iKey.ToString()+ " ";
            _Query+="    and NOT EXISTS ( ";
            _Query+="        select ";
            _Query+="            1 ";
            _Query+="        from receive as r ";
            _Query+="        where ";
            _Query+="        a.midx = r.dealidx ";
            _Query+="        and r.input_type in (  "+ ((int)DataInputPath.POS)+"," + ((int)DataInputPath.OFFLINE_POS)+") ";
            _Query+="        and r.cancel_flag = 0 ";
            _Query+="        and r.pos_close_key =  "+ _iKey.ToString()+" ";
            _Query+="        and (r.amount + r.usepoint + r.dc) <> 0  ";
            _Query+="    ) ";
            _Query+="    group by a.midx ";
            _Query+="    having sum(b.tot_amt) <> 0 ";

            m_dtReceiveWork = GVar.Db.GetDataTable(_Query);

			if(m_dtReceiveWork.Rows.Count > 0){
            	for (int j = 0; j < m_dtReceiveWork.Rows.Count; j++)
	            {
	                DataRow ry = m_dtReceiveWork.Rows[j];
	
	               
	                //  기타 매출(판매원장 발생분)
	                //  기타(판매원장 발생분)  
	                m_dtSourceWork.Rows[3]["cnt3"] = double.Parse(m_dtSourceWork.Rows[3]["cnt3"].ToString()) + 1;
	                // Each such sale adds one count and its total to row 3 in columns 3 and 1.
	                // Example: two sales of 3000 and 4500 give cnt3 2 and amount3 7500. The cast
	                // again needs a Double from the provider.
	                m_dtSourceWork.Rows[3]["amount3"] = double.Parse(m_dtSourceWork.Rows[3]["amount3"].ToString()) + (Double)ry["tot_amt"];
	                m_dtSourceWork.Rows[3]["cnt1"] = double.Parse(m_dtSourceWork.Rows[3]["cnt1"].ToString()) + 1;
	                m_dtSourceWork.Rows[3]["amount1"] = double.Parse(m_dtSourceWork.Rows[3]["amount1"].ToString()) + (Double)ry["tot_amt"];
	                m_dtSourceWork.Rows[3].AcceptChanges();
	            }
            }
            #endregion

            // The caller receives 6 or 7 rows, depending on AddonTaxRefund, with counts and
            // amounts held as numbers that were parsed and re-added as double.
            return m_dtSourceWork;
        }

        /// <summary>
        /// 출력 도구 설정
        /// </summary>
        private static void InitDrivePrint(Window win)
        {
            string sPrintName = string.Empty;

            // A new window replaces any earlier m_wnd. All later AddBorder calls in driver mode
            // draw into the document this window initializes.
            m_wnd = new PrintPreviewWindow(true);
            m_wnd.Owner = win;

            // The system default queue name is looked up only when driver printing is enabled.
            // Otherwise sPrintName stays empty.
            if (GMod.DrivePrintYn())
            {
                LocalPrintServer printServer = new LocalPrintServer();
                sPrintName = printServer.DefaultPrintQueue?.FullName ?? string.Empty;
            }

            // A saved receipt-printer name wins. An empty setting falls back to the default queue
            // name found above, or to empty.
            if (Properties.Settings.Default.Printer_PosReceipt == "")
                m_wnd.m_PrintName = sPrintName;
            else
                m_wnd.m_PrintName = Properties.Settings.Default.Printer_PosReceipt;

            //화면으로 뿌리지 않고 바로 인쇄
            m_wnd.m_bPreviewSkip = true;
            // The number of copies comes from the shared m_iCopy, which must be set before this
            // call.
            m_wnd.m_PageCount = m_iCopy;

            if (GVar.Db.DbUser == "dralenia2019")
            {
                m_wnd.m_bDocumentPaginatorExYn = true;
                m_wnd.m_bPrintFontChange = true;
            }


            // InitializeDocument is called only after the printer name, preview skip, copy count
            // and optional flags have been assigned.
            m_wnd.InitializeDocument();

            m_CMainColor = Colors.Black;

            // The margins are added to the current m_x/m_y rather than assigned, so a second call
            // without resetting them shifts the output twice. A non-numeric setting makes
            // double.Parse throw.
            m_x = m_x + double.Parse(Properties.Settings.Default.POS_LeftMargin);
            m_y = m_y + double.Parse(Properties.Settings.Default.POS_UpMargin);
        }


        /// <summary>
        /// 제품명(규격) 텍스트를 줄 폭(바이트 단위)에 맞게 나눈다.
        /// 한글 등 다중 바이트 문자는 열 폭을 2로 계산해 중간에서 잘리지 않도록 한다.
        /// 빈칸에서 줄바꿈하도록 하되, 단어 하나가 줄 폭보다 길면 강제로 자른다.
        /// </summary>
        private static IEnumerable<string> WrapReceiptProductText(string text, int lineWidth)
        {
            // A width of zero or less yields no lines at all, which also avoids an endless loop
            // below.
            if (lineWidth <= 0)
                yield break;

            text = text ?? string.Empty;
            // Normalizing CRLF and lone CR to LF makes every source line wrap on its own, and
            // empty source lines survive as blank output lines.
            foreach (string rawLine in text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n'))
            {
                string rest = rawLine;
                if (rest.Length == 0)
                {
                    // 빈 줄도 그대로 한 줄로 출력한다.
                    yield return string.Empty;
                    continue;
                }

                while (rest.Length > 0)
                {
                    int accumBytes = 0;
                    int i = 0;
                    int lastWhitespaceCut = -1;        // 마지막으로 본 공백 위치

                    for (; i < rest.Length; i++)
                    {
                        // Each character's width is its byte count under Encoding.Default, so the
                        // measure follows whatever encoding that property returns on the running
                        // platform.
                        int charBytes = Encoding.Default.GetByteCount(new[] { rest[i] });
                        // The i > 0 guard always takes at least one character, so a character
                        // wider than lineWidth still produces a line instead of stalling.
                        if (i > 0 && accumBytes + charBytes > lineWidth)
                            break;

                        accumBytes += charBytes;
                        if (Char.IsWhiteSpace(rest[i]))
                            lastWhitespaceCut = i;
                    }

                    int cutIndex = i;
                    // A whitespace break is used only when the line overflowed and a space was
                    // seen after position 0. Example: "AB CD EF" at width 5 stops at i = 5 with
                    // the last space at 2, giving "AB", then "CD EF".
                    if (i < rest.Length && lastWhitespaceCut > 0)
                    {
                        cutIndex = lastWhitespaceCut;
                    }
                    // If no usable cut was found, one character is forced so that rest always
                    // shrinks.
                    if (cutIndex <= 0)
                        cutIndex = 1;

                    // Trimming at both sides of the cut drops the break space, so runs of spaces
                    // at a line boundary disappear.
                    yield return rest.Substring(0, cutIndex).TrimEnd();
                    rest = rest.Substring(cutIndex).TrimStart();
                }
            }
        }

        /// <summary>
        /// 제품명(규격)을 줄 폭에 맞게 나눠 출력한다.
        /// mergeProductTail 이면 마지막 줄의 끝부분을 상세 줄의 앞 빈칸에 붙여 돌려준다.
        /// </summary>
        private static string PrintWrappedReceiptProductName(
            string fullName,
            string norm,
            string detailLine,
            int productWidth,
            bool mergeProductTail)
        {
            // A null name is treated as empty, and a non-empty norm is appended in parentheses
            // before wrapping.
            string productName = fullName ?? string.Empty;
            if (!string.IsNullOrEmpty(norm))
            {
                productName = productName + "(" + norm + ")";
            }

            // Wrapping always uses the full receipt width m_iTotalLength. productWidth matters
            // only for the tail merge below.
            var productLines = WrapReceiptProductText(productName, m_iTotalLength).ToList();

            // The merge runs only when the name wrapped to several lines and detailLine starts
            // with at least productWidth spaces, which guarantees the Substring(productWidth)
            // below is in range.
            if (mergeProductTail
                && productLines.Count > 1
                && productWidth > 0
                && detailLine.Length >= productWidth
                && detailLine.StartsWith(new string(' ', productWidth), StringComparison.Ordinal))
            {
                int tailIndex = productLines.Count - 1;
                string tail = productLines[tailIndex];
                int splitByte = tail.Length;
                // Scans back from the end for the longest suffix of the last line whose byte count
                // fits productWidth. splitByte is a character index. Example: "ABCDEFG" with width
                // 3 stops at 4, so the suffix "EFG" moves.
                while (splitByte > 0
                    && Encoding.Default.GetByteCount(tail.Substring(splitByte - 1)) <= productWidth)
                {
                    splitByte--;
                }

                if (splitByte < tail.Length)
                {
                    // The moved suffix, padded to productWidth, replaces the leading blanks of
                    // detailLine. The remaining head replaces the last line, or the line is
                    // dropped if nothing is left.
                    string remainder = tail.Substring(splitByte).TrimStart();
                    if (remainder.Length > 0)
                    {
                        detailLine = KorPad(remainder, productWidth, false)
                            + detailLine.Substring(productWidth);
                        string head = tail.Substring(0, splitByte).TrimEnd();
                        if (head.Length == 0)
                            productLines.RemoveAt(tailIndex);
                        else
                            productLines[tailIndex] = head;
                    }
                }
            }

            foreach (string line in productLines)
            {
                // Each line is padded or cut to m_iTotalLength bytes. Driver mode draws it at row
                // m_ih and advances the row counter, while serial mode sends it straight to the
                // printer.
                string text = KorPad(line, m_iTotalLength, false);
                if (m_bPrintDriveTypeYn)
                {
                    m_wnd.Document.AddBorder(m_wnd.Border(
                        m_x, m_y + m_ih_base * m_ih, m_w, m_h,
                        text, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                    m_ih++;
                }
                else
                {
                    ModSerialPrint.PrintDrawText(text, false, false, true);
                }
            }

            // The returned detail line may now carry the name tail, and the caller is expected to
            // print it.
            return detailLine;
        }



        /// <summary>
        /// Pads or truncates text to exactly length bytes under Encoding.Default. Left alignment is
        /// the default, isLeftPad right-aligns, and isCenterPad takes precedence over isLeftPad.
        /// </summary>
        private static string KorPad(string text, int length, bool isLeftPad = false, bool isCenterPad = false)
        {
            // A length of 0 returns an empty string, and a null text returns length spaces.
            if (length == 0)
                return "";

            byte[] strBuffer;
            // The output buffer starts as all spaces, and the text bytes are copied over it.
            byte[] pad = new byte[length];

            for (int i = 0; i < pad.Length; i++)
            {
                pad[i] = Encoding.Default.GetBytes(" ")[0];
            }

            if (text == null)
                return Encoding.Default.GetString(pad, 0, pad.Length);

            try
            {
                strBuffer = Encoding.Default.GetBytes(text);
            }
            catch (Exception)
            {
                return "";
            }

            // Center example: length 10 with 4 text bytes gives iCenter 3, so the text occupies
            // bytes 3 to 6 and an odd leftover space goes to the right.
            if (strBuffer.Length <= length)
            {
                if (isCenterPad)
                {
                    //가운데 정렬
                    int iCenter = (length - strBuffer.Length) / 2;
                    Array.Copy(strBuffer, 0, pad, iCenter, strBuffer.Length);
                }
                else if (isLeftPad)
                {
                    // Right alignment places the text at the end, with spaces before it.
                    Array.Copy(strBuffer, 0, pad, length - strBuffer.Length, strBuffer.Length);
                }
                else
                {
                    Array.Copy(strBuffer, 0, pad, 0, strBuffer.Length);
                }
            }
            else
            {
                //한글길이를 구해서 길면 줄인다.
                int j = 0;

                // Counts the run of high-bit bytes ending at the cut position. With two-byte
                // characters, an odd run means the last kept byte is the first half of a
                // character, so it becomes a space. Example: length 5 over "AB" plus two such
                // characters keeps A, B, h1, h2, h1, so j is 3 and byte 4 is blanked.
                for (int i = length - 1; i >= 0; i--)
                {
                    if ((strBuffer[i] & 0x80) == 0)
                        break;

                    j++;
                }

                if (j % 2 == 1)
                {
                    strBuffer[length - 1] = Encoding.Default.GetBytes(" ")[0];
                }

                Array.Copy(strBuffer, 0, pad, 0, length);
            }

            try
            {
                // The buffer is decoded back with the same encoding, and a decoding failure
                // returns an empty string.
                return Encoding.Default.GetString(pad, 0, pad.Length);
            }
            catch (Exception)
            {
                return "";
            }

        }

        /// <summary>
        /// 영수증 프린트 라인 
        /// </summary>
        private static void PrintSplitLisnes()
        {
            // PadLeft on a single dash produces m_iTotalLength dashes, drawn as a bordered row in
            // driver mode or sent to the serial printer otherwise.
            if (m_bPrintDriveTypeYn)
            {
                string _str = "-".PadLeft(m_iTotalLength, '-');
                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, _str, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                m_ih = m_ih + 1;
            }
            else
            {
                string _str = "-".PadLeft(m_iTotalLength, '-');

                ModSerialPrint.PrintDrawText(_str, false, false, true);
            }
        }

        /// <summary>
        /// 영수증에 주소를 넣기 위해 사용
        /// 영수증에 연속으로 주소가 들어가면 출력이 안돼서 들여쓰기 처리
        /// </summary>
        /// <param name="_sTemp"></param>
        /// <param name="_iLen"></param>
        /// <param name="_sJuso1"></param>
        /// <param name="_sJuso2"></param>
        /// <param name="_sJuso3"></param>
        private static void SetJuso(string _sTemp, int _iLen, out string _sJuso1, out string _sJuso2, out string _sJuso3)
        {
            _sJuso1 = string.Empty;
            _sJuso2 = string.Empty;
            _sJuso3 = string.Empty;

            int i = 0;
            int j = 0;
            int k = 0;
            string _sCTemp = string.Empty;

            // GetKorCnt returns a character cut index. A result of 0 means no cut is needed, or
            // none fits, and the whole text goes into the first line.
            i = _sTemp.Length;
            k = GetKorCnt(_sTemp, _iLen);
            if (k == 0)
            {
                _sJuso1 = _sTemp;
                return;
            }

            _sJuso1 = _sTemp.Substring(0, k);
            // The second line is empty when the cut fell exactly at the end.
            if (i == k)
                return;

            _sJuso2 = _sTemp.Substring(k, i - k);
            //연속으로 주소가 들어가면 출력이 안돼서 들여쓰기
            _sJuso2 = "           " + _sJuso2;
            _sCTemp = _sJuso2;
            j = _sCTemp.Length;
            k = GetKorCnt(_sCTemp, _iLen);
            if (k == 0)
            {
                _sJuso2 = _sCTemp;
                return;
            }

            _sJuso2 = _sCTemp.Substring(0, k);
            if (j == k)
                return;
            // The third line takes whatever is left, with no further width check, so it can exceed
            // _iLen.
            _sJuso3 = _sCTemp.Substring(k, j - k);
            //연속으로 주소가 들어가면 출력이 안돼서 들여쓰기
            _sJuso3 = "           " + _sJuso3;

        }

        private static int GetKorCnt(string _sTemp, int _iLen)
        {
            string _sCTemp = string.Empty;
            int i = 0;
            int j = 0;
            int k = 0;

            j = _sTemp.Length;
            // Tries prefixes of even length 2, 4, 6 and so on, measured by
            // MjLib.StringUtil.GetKoreanLength. At the first prefix whose measure reaches _iLen it
            // returns that length minus 2. Example: if the measure first reaches _iLen at length
            // 10, the cut is 8. If no prefix reaches it, or the first hit is at length 2, the
            // result is 0.
            for (k = 0; k < j; k = k + 2)
            {
                _sCTemp = _sTemp.Substring(0, k);
                if (_sCTemp != "" && MjLib.StringUtil.GetKoreanLength(_sCTemp) >= _iLen)
                {
                    i = k - 2;
                    break;
                }
            }

            return i;
        }


        /// <summary>
        /// 금전통 버튼 설정 되어있으며, 사용 가능한 상태인 경우,
        /// 시리얼 포트를 열어
        /// 금전통을 연다.
        /// </summary>
        /// <param name="_bMsgYn">true 이면 금전통이 설정 되지 않은경우 메시지 처리</param>
        public static void OpenCashDrawer(bool _bMsgYn = false)
        {
            bool bIsEnable = false;

            // A manual request (_bMsgYn true) checks POS_OpenCD, and an automatic one checks
            // POS_OpenCD_Auto, so the two can be enabled separately.
            if (_bMsgYn)
                bIsEnable = Properties.Settings.Default.POS_OpenCD;
            else
                bIsEnable = Properties.Settings.Default.POS_OpenCD_Auto;

            if (!bIsEnable)
            {
                // A disabled drawer is reported only for manual requests. Automatic calls return
                // silently.
                if (_bMsgYn)
                    MessageBox.Show(Properties.Resources.Str09107, Properties.Resources.Str01055);   //금전통 오픈 사용 설정에서 [사용]으로 설정해주세요."	"금전통 오픈"
                return;
            }

            // Van setting 4 opens the drawer through the FDK dongle and skips the serial port
            // entirely.
            if (Properties.Settings.Default.POS_Van == 4)
            {
                ModFDK_Dongle.FDK_CashBoxOpen();
                return;
            }

            // A port failure is always reported by a message box, even for automatic calls.
            if (ModSerialPrint.OpenPortCashSerial() == false)
            {
                MessageBox.Show(Properties.Resources.Str09108, Properties.Resources.Str01055);  //포트 오류입니다!! 시리얼 포트를 확인하십시요...	"금전통 오픈"
                return;
            }

            ModSerialPrint.OpenCashDrawer();
        }


    }

   

}
