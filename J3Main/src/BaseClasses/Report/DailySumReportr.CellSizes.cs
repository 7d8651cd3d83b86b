using System;
using System.Drawing;
using System.Windows.Controls;
using DevExpress.XtraReports.UI;
using DevExpress.Utils;
using MjLib;
using MjLib.DB;

namespace J3Main.BaseClasses.Report
{
    public partial class DailySumReportr : DevExpress.XtraReports.UI.XtraReport
    {
        private void SetCellSize()
        {
            //매입
            CellWidthResize(m_CellWidth[0], ph_cname);
            CellWidthResize(m_CellWidth[1], ph_sale);
            CellWidthResize(m_CellWidth[2], ph_dc);
            CellWidthResize(m_CellWidth[3], ph_cash);
            CellWidthResize(m_CellWidth[4], ph_bank);
            CellWidthResize(m_CellWidth[5], ph_card);
            CellWidthResize(m_CellWidth[6], ph_bill);
            CellWidthResize(m_CellWidth[7], ph_totrecv);
            CellWidthResize(m_CellWidth[8], ph_sangge);

            CellWidthResize(m_CellWidth[0], d_cname);
            CellWidthResize(m_CellWidth[1], d_sale);
            CellWidthResize(m_CellWidth[2], d_dc);
            CellWidthResize(m_CellWidth[3], d_cash);
            CellWidthResize(m_CellWidth[4], d_bank);
            CellWidthResize(m_CellWidth[5], d_card);
            CellWidthResize(m_CellWidth[6], d_bill);
            CellWidthResize(m_CellWidth[7], d_totrecv);
            CellWidthResize(m_CellWidth[8], d_sangge);

            //매출
            CellWidthResize(m_CellWidth[0], ph_cname2);
            CellWidthResize(m_CellWidth[1], ph_sale2);
            CellWidthResize(m_CellWidth[2], ph_dc2);
            CellWidthResize(m_CellWidth[3], ph_cash2);
            CellWidthResize(m_CellWidth[4], ph_bank2);
            CellWidthResize(m_CellWidth[5], ph_card2);
            CellWidthResize(m_CellWidth[6], ph_bill2);
            CellWidthResize(m_CellWidth[7], ph_totrecv2);
            CellWidthResize(m_CellWidth[8], ph_sangge2);

            CellWidthResize(m_CellWidth[0], d_cname2);
            CellWidthResize(m_CellWidth[1], d_sale2);
            CellWidthResize(m_CellWidth[2], d_dc2);
            CellWidthResize(m_CellWidth[3], d_cash2);
            CellWidthResize(m_CellWidth[4], d_bank2);
            CellWidthResize(m_CellWidth[5], d_card2);
            CellWidthResize(m_CellWidth[6], d_bill2);
            CellWidthResize(m_CellWidth[7], d_totrecv2);
            CellWidthResize(m_CellWidth[8], d_sangge2);

            if ((Boolean)m_Items["일계표(일반)_매입금액인쇄"] && (Boolean)m_Items["일계표(일반)_D/C금액인쇄"])
            {
                CellWidthResize(m_CellWidth[1] + m_CellWidth[2], income_1);
                CellWidthResize(m_CellWidth[1] + m_CellWidth[2], income_1_d);
                CellWidthResize(m_CellWidth[1] + m_CellWidth[2], outlay_1);
                CellWidthResize(m_CellWidth[1] + m_CellWidth[2], outlay_1_d);
            }
            else if (!(Boolean)m_Items["일계표(일반)_매입금액인쇄"])
            {
                CellWidthResize2(ph_dc, income_1);
                CellWidthResize2(ph_dc, income_1_d);
                CellWidthResize2(ph_dc, outlay_1);
                CellWidthResize2(ph_dc, outlay_1_d);
            }
            else if (!(Boolean)m_Items["일계표(일반)_D/C금액인쇄"])
            {
                CellWidthResize2(ph_sale, income_1);
                CellWidthResize2(ph_sale, income_1_d);
                CellWidthResize2(ph_sale, outlay_1);
                CellWidthResize2(ph_sale, outlay_1_d);
            }
            CellWidthResize2(ph_cname, income_acntname_H);
            CellWidthResize2(ph_cname, income_acntname);
            CellWidthResize2(ph_cname, outlay_acntname_H);
            CellWidthResize2(ph_cname, outlay_acntname);
            CellWidthResize2(d_cash, income_cash_H);
            CellWidthResize2(d_cash, income_cash);
            CellWidthResize2(d_cash, outlay_cash_H);
            CellWidthResize2(d_cash, outlay_cash);
            CellWidthResize2(d_bank, income_bank_H);
            CellWidthResize2(d_bank, income_bank);
            CellWidthResize2(d_bank, outlay_bank_H);
            CellWidthResize2(d_bank, outlay_bank);
            CellWidthResize2(ph_card, income_card_H);
            CellWidthResize2(ph_card, income_card);
            CellWidthResize2(ph_card, outlay_card_H);
            CellWidthResize2(ph_card, outlay_card);
            CellWidthResize2(ph_bill, income_tot_H);
            CellWidthResize2(ph_bill, income_tot);
            CellWidthResize2(ph_bill, outlay_tot_H);
            CellWidthResize2(ph_bill, outlay_tot);

            if ((Boolean)m_Items["일계표(일반)_세로인쇄"])
            {
                txtThedayCash.LocationFloat = new PointFloat((float)(txtThedayCash.LocationF.X - 20f), txtThedayCash.LocationFloat.Y);
                txtThedayBank.LocationFloat = new PointFloat((float)(txtThedayBank.LocationF.X - 20f), txtThedayBank.LocationFloat.Y);
                txtThedayUnpaid.LocationFloat = new PointFloat((float)(txtThedayUnpaid.LocationF.X - 20f), txtThedayUnpaid.LocationFloat.Y);
                txtThedayArrear.LocationFloat = new PointFloat((float)(txtThedayArrear.LocationF.X - 20f), txtThedayArrear.LocationFloat.Y);
                xrLabel6.LocationF = new System.Drawing.PointF(xrLabel6.LocationF.X - 30f, xrLabel6.LocationF.Y);
                xrLabel7.LocationF = new System.Drawing.PointF(xrLabel7.LocationF.X - 30f, xrLabel7.LocationF.Y);
                xrLabel8.LocationF = new System.Drawing.PointF(xrLabel8.LocationF.X - 30f, xrLabel8.LocationF.Y);
                xrLabel9.LocationF = new System.Drawing.PointF(xrLabel9.LocationF.X - 30f, xrLabel9.LocationF.Y);

                txtLastdayCash.LocationFloat = new PointFloat((float)(txtLastdayCash.LocationF.X - 40f), txtLastdayCash.LocationFloat.Y);
                txtLastdayBank.LocationFloat = new PointFloat((float)(txtLastdayBank.LocationF.X - 40f), txtLastdayBank.LocationFloat.Y);
                txtLastdayUnpaid.LocationFloat = new PointFloat((float)(txtLastdayUnpaid.LocationF.X - 40f), txtLastdayUnpaid.LocationFloat.Y);
                txtLastdayArrear.LocationFloat = new PointFloat((float)(txtLastdayArrear.LocationF.X - 40f), txtLastdayArrear.LocationFloat.Y);
                xrLabel10.LocationF = new System.Drawing.PointF(xrLabel10.LocationF.X - 60f, xrLabel10.LocationF.Y);
                xrLabel11.LocationF = new System.Drawing.PointF(xrLabel11.LocationF.X - 60f, xrLabel11.LocationF.Y);
                xrLabel12.LocationF = new System.Drawing.PointF(xrLabel12.LocationF.X - 60f, xrLabel12.LocationF.Y);
                xrLabel13.LocationF = new System.Drawing.PointF(xrLabel13.LocationF.X - 60f, xrLabel13.LocationF.Y);

                txtAllCash.LocationFloat = new PointFloat((float)(txtAllCash.LocationF.X - 60f), txtAllCash.LocationFloat.Y);
                txtAllBank.LocationFloat = new PointFloat((float)(txtAllBank.LocationF.X - 60f), txtAllBank.LocationFloat.Y);
                txtAllUnpaid.LocationFloat = new PointFloat((float)(txtAllUnpaid.LocationF.X - 60f), txtAllUnpaid.LocationFloat.Y);
                txtAllArrear.LocationFloat = new PointFloat((float)(txtAllArrear.LocationF.X - 60f), txtAllArrear.LocationFloat.Y);
            }
        }
        private void SetCellSize2()
        {
            double dSum = 0;
            double dSum2 = 0;
            double dSum3 = 0;
            double dSum4 = 0;

            int iCount = 0;
            int iCount2 = 0;
            int iCount3 = 0;
            int iCount4 = 0;

            for (int i = 0; i < m_CellWidth.Length; i++)
            {
                dSum += m_CellWidth[i];

                if (m_DeleteColumn[i]) iCount++;
            }

            for (int i = 0; i < m_CellWidth2.Length; i++)
            {
                dSum2 += m_CellWidth2[i];

                if (m_DeleteColumn2[i]) iCount2++;
            }

            for (int i = 0; i < m_CellWidth3.Length; i++)
            {
                dSum3 += m_CellWidth3[i];

                if (m_DeleteColumn3[i]) iCount3++;
            }

            for (int i = 0; i < m_CellWidth4.Length; i++)
            {
                dSum4 += m_CellWidth4[i];

                if (m_DeleteColumn4[i]) iCount4++;
            }

            //매입리스트
            {
                for (int i = 0; i < m_CellWidth.Length; i++)
                {
                    if (!m_DeleteColumn[i])
                    {
                        CellWidthResize(m_CellWidth[i], xRTableCellKey_H[i], m_PrintGridWidth);
                        CellWidthResize(m_CellWidth[i], xRTableCellKey_D[i], m_PrintGridWidth);
                    }
                }
            }

            //매출리스트
            {
                for (int i = 0; i < m_CellWidth2.Length; i++)
                {
                    if (!m_DeleteColumn2[i])
                    {
                        CellWidthResize(m_CellWidth2[i], xRTableCellKey_H2[i], m_PrintGridWidth2);
                        CellWidthResize(m_CellWidth2[i], xRTableCellKey_D2[i], m_PrintGridWidth2);
                    }
                }
            }

            for (int i = 0; i < m_CellWidth3.Length; i++)
            {
                if (i < m_CellWidth3.Length && !m_DeleteColumn3[i])
                {
                    CellWidthResize(m_CellWidth3[i], xRTableCellKey_H3[i], m_PrintGridWidth3);
                    CellWidthResize(m_CellWidth3[i], xRTableCellKey_D3[i], m_PrintGridWidth3);
                }
            }

            for (int i = 0; i < m_CellWidth4.Length; i++)
            {
                if (i < m_CellWidth4.Length && !m_DeleteColumn4[i])
                {
                    CellWidthResize(m_CellWidth4[i], xRTableCellKey_H4[i], m_PrintGridWidth4);
                    CellWidthResize(m_CellWidth4[i], xRTableCellKey_D4[i], m_PrintGridWidth4);
                }
            }

            if ((Boolean)m_Items["일계표(일반)_세로인쇄"])
            {
                txtThedayCash.LocationFloat = new PointFloat((float)(txtThedayCash.LocationF.X - 20f), txtThedayCash.LocationFloat.Y);
                txtThedayBank.LocationFloat = new PointFloat((float)(txtThedayBank.LocationF.X - 20f), txtThedayBank.LocationFloat.Y);
                txtThedayUnpaid.LocationFloat = new PointFloat((float)(txtThedayUnpaid.LocationF.X - 20f), txtThedayUnpaid.LocationFloat.Y);
                txtThedayArrear.LocationFloat = new PointFloat((float)(txtThedayArrear.LocationF.X - 20f), txtThedayArrear.LocationFloat.Y);
                xrLabel6.LocationF = new System.Drawing.PointF(xrLabel6.LocationF.X - 30f, xrLabel6.LocationF.Y);
                xrLabel7.LocationF = new System.Drawing.PointF(xrLabel7.LocationF.X - 30f, xrLabel7.LocationF.Y);
                xrLabel8.LocationF = new System.Drawing.PointF(xrLabel8.LocationF.X - 30f, xrLabel8.LocationF.Y);
                xrLabel9.LocationF = new System.Drawing.PointF(xrLabel9.LocationF.X - 30f, xrLabel9.LocationF.Y);

                txtLastdayCash.LocationFloat = new PointFloat((float)(txtLastdayCash.LocationF.X - 40f), txtLastdayCash.LocationFloat.Y);
                txtLastdayBank.LocationFloat = new PointFloat((float)(txtLastdayBank.LocationF.X - 40f), txtLastdayBank.LocationFloat.Y);
                txtLastdayUnpaid.LocationFloat = new PointFloat((float)(txtLastdayUnpaid.LocationF.X - 40f), txtLastdayUnpaid.LocationFloat.Y);
                txtLastdayArrear.LocationFloat = new PointFloat((float)(txtLastdayArrear.LocationF.X - 40f), txtLastdayArrear.LocationFloat.Y);
                xrLabel10.LocationF = new System.Drawing.PointF(xrLabel10.LocationF.X - 60f, xrLabel10.LocationF.Y);
                xrLabel11.LocationF = new System.Drawing.PointF(xrLabel11.LocationF.X - 60f, xrLabel11.LocationF.Y);
                xrLabel12.LocationF = new System.Drawing.PointF(xrLabel12.LocationF.X - 60f, xrLabel12.LocationF.Y);
                xrLabel13.LocationF = new System.Drawing.PointF(xrLabel13.LocationF.X - 60f, xrLabel13.LocationF.Y);

                txtAllCash.LocationFloat = new PointFloat((float)(txtAllCash.LocationF.X - 60f), txtAllCash.LocationFloat.Y);
                txtAllBank.LocationFloat = new PointFloat((float)(txtAllBank.LocationF.X - 60f), txtAllBank.LocationFloat.Y);
                txtAllUnpaid.LocationFloat = new PointFloat((float)(txtAllUnpaid.LocationF.X - 60f), txtAllUnpaid.LocationFloat.Y);
                txtAllArrear.LocationFloat = new PointFloat((float)(txtAllArrear.LocationF.X - 60f), txtAllArrear.LocationFloat.Y);
            }
        }
        /// <summary>
        /// Cell 넓이 변경
        /// </summary>
        /// <param name="_cellWith"></param>
        /// <param name="xrtCell"></param>
        private void CellWidthResize(double _cellWith, XRTableCell xrtCell)
        {
            try
            {
                float _CellWidthF = 0;

                if (_cellWith == 0)
                    _CellWidthF = 0f;
                else
                    _CellWidthF = (float)(((double)m_xrTableWidth * _cellWith) / m_PrintGridWidth);

                xrtCell.WidthF = _CellWidthF;

                double dTest = Math.Truncate(xrtCell.WidthF);
                double dTest2 = Math.Truncate(_CellWidthF);
            }
            catch { }
        }
        private void CellWidthResize(double _cellWith, XRTableCell xrtCell, double gridWidth)
        {
            try
            {
                float _CellWidthF = 0;

                if (_cellWith == 0)
                    _CellWidthF = 0f;
                else
                    _CellWidthF = (float)(((double)m_xrTableWidth * _cellWith) / gridWidth);

                xrtCell.WidthF = _CellWidthF;

                double dTest = Math.Truncate(xrtCell.WidthF);
                double dTest2 = Math.Truncate(_CellWidthF);
            }
            catch { }
        }
        private void CellWidthResize2(XRTableCell beforexrtCell, XRTableCell xrtCell)
        {
            try
            {
                xrtCell.WidthF = beforexrtCell.WidthF;
                if (beforexrtCell.WidthF == 2)
                    xrtCell.WidthF = 0;
            }
            catch { }
        }
        private void CellWidthResize3(XRTableCell beforexrtCell, XRTableCell beforexrtCell2, XRTableCell xrtCell)
        {
            try
            {
                float A = (float)beforexrtCell.WidthF;
                float B = (float)beforexrtCell2.WidthF;
                xrtCell.WidthF = 149;
            }
            catch { }
        }
        private void SetKeyValue()
        {
            sItemsKey = new string[]{"일계표(일반)_매입처인쇄",
            "일계표(일반)_매입금액인쇄",
            "일계표(일반)_D/C금액인쇄",
            "일계표(일반)_현금지불인쇄",
            "일계표(일반)_통장지불인쇄",
            "일계표(일반)_카드지불인쇄",
            "일계표(일반)_기타지불인쇄",
            "일계표(일반)_지불합계인쇄",
            "일계표(일반)_상계금액인쇄"};

            sItemsKey2 = new string[]{"일계표(일반)_매출처인쇄",
            "일계표(일반)_매출금액인쇄",
            "일계표(일반)_D/C금액인쇄_매출",
            "일계표(일반)_현금수금인쇄",
            "일계표(일반)_통장수금인쇄",
            "일계표(일반)_카드수금인쇄",
            "일계표(일반)_기타수금인쇄",
            "일계표(일반)_수금합계인쇄",
            "일계표(일반)_상계금액인쇄_매출"};

            sItemsKey3 = new string[]{
            "일계표(일반)_수입내역인쇄",
            "일계표(일반)_계정명인쇄",
            "일계표(일반)_현금수입인쇄",
            "일계표(일반)_통장수입인쇄",
            "일계표(일반)_카드수입인쇄",
            "일계표(일반)_수입합계인쇄"};

            sItemsKey4 = new string[]{
            "일계표(일반)_지출내역인쇄",
            "일계표(일반)_계정명인쇄_지출",
            "일계표(일반)_현금지출인쇄",
            "일계표(일반)_통장지출인쇄",
            "일계표(일반)_카드지출인쇄",
            "일계표(일반)_지출합계인쇄"};

            xRTableCellKey_H = new XRTableCell[] { ph_cname, ph_sale, ph_dc, ph_cash, ph_bank, ph_card, ph_bill, ph_totrecv, ph_sangge };
            xRTableCellKey_H2 = new XRTableCell[] { ph_cname2, ph_sale2, ph_dc2, ph_cash2, ph_bank2, ph_card2, ph_bill2, ph_totrecv2, ph_sangge2 };
            xRTableCellKey_H3 = new XRTableCell[] { income_acntname_H, income_1, income_cash_H, income_bank_H, income_card_H, income_tot_H };
            xRTableCellKey_H4 = new XRTableCell[] { outlay_acntname_H, outlay_1, outlay_cash_H, outlay_bank_H, outlay_card_H, outlay_tot_H };

            xRTableCellKey_D = new XRTableCell[] { d_cname, d_sale, d_dc, d_cash, d_bank, d_card, d_bill, d_totrecv, d_sangge };
            xRTableCellKey_D2 = new XRTableCell[] { d_cname2, d_sale2, d_dc2, d_cash2, d_bank2, d_card2, d_bill2, d_totrecv2, d_sangge2 };
            xRTableCellKey_D3 = new XRTableCell[] { income_acntname, income_1_d, income_cash, income_bank, income_card, income_tot };
            xRTableCellKey_D4 = new XRTableCell[] { outlay_acntname, outlay_1_d, outlay_cash, outlay_bank, outlay_card, outlay_tot };
        }

        /// <summary>
        /// 사용한 리소스를 모두 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
