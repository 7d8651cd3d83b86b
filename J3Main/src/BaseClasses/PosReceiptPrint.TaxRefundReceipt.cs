/*
 * Prints a tax-refund receipt on the serial receipt printer for a sale, or a cancellation copy of
 * one when taxRefundCancelNidx is positive. The method reads refund data, shop data and sale items
 * into DataTables. It picks a line width of 42 or 48 columns from the POS settings, then chooses
 * one of two layouts based on refund_type. Printing runs in a fixed order: OpenPortSerial,
 * PrintInit, then text and barcode lines, then PrintEnd and ClosePortSerial. The line width is
 * kept in the shared static m_iTotalLength, which every separator and padded total reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using MjLib;

namespace J3Main.BaseClasses
{
	public static partial class PosReceiptPrint
	{
		/// <summary>
		/// iKey and _RecvCancelYn are passed through to the refund and sale-item lookups. Any
		/// taxRefundCancelNidx above zero switches to cancellation mode, where failures throw
		/// instead of returning quietly. listPassPort is read only in the immediate-refund layout
		/// outside cancellation mode.
		/// </summary>
		private static void PrintRcptTaxRefund(int iKey, System.Windows.Window win, bool _RecvCancelYn = false, List<string> listPassPort = null, int taxRefundCancelNidx = -1)
		{
			DataTable dtPar1 = null;
			DataTable dtPar2 = null;
			DataTable dtPar3 = null;
			DataTable dtPar4 = null;

			string str제목 = "";

			// Both lookups must return at least one row. Every later step reads Rows[0] of the
			// refund data (dtPar2) and the shop data (dtPar4) without checking again.
			DataTable dt01 = GetTaxRefundExData(iKey, _RecvCancelYn, taxRefundCancelNidx);
			DataTable dt02 = GetTaxRefundOffice();

			if (dt01 == null || dt01.Rows.Count == 0 || dt02 == null || dt02.Rows.Count == 0)
			{
				// 자동 취소에서는 폐기 목적이므로 정상적으로 throw 처리: 2023-11-10 : #5392 (MCS-3150)
				if (taxRefundCancelNidx > 0)
				{
					// In cancellation mode the caller receives an exception, so a missing receipt
					// is not mistaken for a printed one. In normal mode the method just returns
					// without printing.
					throw new InvalidOperationException("취소 입금에 연결된 텍스리펀 자료 또는 사업장 정보가 없습니다.");
				}
				return;
			}

			// 2016-02-02 : 출력자료 원래 데이터(매출전표 품목) 기준으로 변경 : #4100 (MCS-2522)
			DataTable dt_SaleEx = null;

			// In cancellation mode the item list comes from the sale linked to the receive row,
			// not from iKey.
			if (taxRefundCancelNidx > 0)
			{
				// 원본 매출 품목이 조회되는지: 2023-11-04 : #5392 (MCS-3150)
				string strSqlSaleCheck = "SELECT dealidx FROM receive WHERE nidx = " + taxRefundCancelNidx.ToString();
				DataTable dtSaleCheck = GVar.Db.GetDataTable(strSqlSaleCheck, true, false);
				// The DBNull check comes before ConvertToInt, so a receive row with no linked sale
				// skips the item lookup. It then falls through to the placeholder table below.
				if (dtSaleCheck != null && dtSaleCheck.Rows.Count > 0 && dtSaleCheck.Rows[0]["dealidx"] != DBNull.Value)
				{
					int int해당매출 = GMod.ConvertToInt(dtSaleCheck.Rows[0]["dealidx"].ToString());
					if (int해당매출 > 0)
					{
						// The second argument is always true here, whatever _RecvCancelYn was
						// passed in.
						dt_SaleEx = GetSaleExData(int해당매출, true);
					}
				}


				// When no items can be loaded for a cancellation, a one-row table is built. Its
				// column names match what the printing loops read (pname, qty, real_amt, tot_amt),
				// so the layout code needs no special case.
				if (dt_SaleEx == null || dt_SaleEx.Rows.Count == 0)
				{
					dt_SaleEx = new DataTable();
					dt_SaleEx.Columns.Add("pname", typeof(string));
					dt_SaleEx.Columns.Add("qty", typeof(string));
					dt_SaleEx.Columns.Add("real_amt", typeof(string));
					dt_SaleEx.Columns.Add("tot_amt", typeof(string));

					string str금액 = dt01.Rows[0]["recv_tot_price"].ToString();
					// The placeholder row has quantity -1 and uses recv_tot_price for both
					// amounts. For example, recv_tot_price 55000 prints one line at -55,000 (after
					// the sign forcing below), and the total is also -55000.
					dt_SaleEx.Rows.Add(new object[] { "결제취소", "-1", str금액, str금액 });
				}
			}
			else
			{
				dt_SaleEx = GetSaleExData(iKey, _RecvCancelYn);
			}

			// Outside cancellation mode, a sale with no items ends the method before the printer
			// port is opened.
			if (dt_SaleEx == null || dt_SaleEx.Rows.Count == 0)
			{
				return;
			}


			dtPar1 = dt_SaleEx.Copy();
			dtPar2 = dt01.Copy();
			dtPar4 = dt02.Copy();

			dtPar3 = GetReceiptType().Copy();

			if (dtPar3.Rows.Count > 0)
			{
				m_iTotalLength = GMod.ConvertToInt(dtPar3.Rows[0]["total_length"].ToString());
			}

			if (m_iTotalLength == 0)
			{
				m_iTotalLength = 42;
			}

			// The POS settings decide the final width. It is 48 for the listed VAN and terminal
			// combinations (VAN 4, 5, 7, 8, 9, or VAN 10 with POS_Ksnet1030 == 0, or VAN 0 on the
			// first condition) and 42 otherwise.
			if (J3Main.Properties.Settings.Default.POS_Van == 0 && J3Main.Properties.Settings.Default.POS_KsnetTermianl == 1 && J3Main.Properties.Settings.Default.POS_Ksnet1030 == 0 && J3Main.Properties.Settings.Default.POS_PrintYn)
			{
				m_iTotalLength = 48;
			}
			else if (J3Main.Properties.Settings.Default.POS_Van == 4 || J3Main.Properties.Settings.Default.POS_Van == 5 || J3Main.Properties.Settings.Default.POS_Van == 7 || J3Main.Properties.Settings.Default.POS_Van == 8 || J3Main.Properties.Settings.Default.POS_Van == 9)
			{
				m_iTotalLength = 48;
			}
			else if (J3Main.Properties.Settings.Default.POS_Van == 10)
			{
				if (J3Main.Properties.Settings.Default.POS_Ksnet1030 == 0)
				{
					m_iTotalLength = 48;
				}
				else
				{
					m_iTotalLength = 42;
				}
			}
			else
			{
				m_iTotalLength = 42;
			}

			// When m_bPrintDriveTypeYn is set, only VAN 10 with POS_Ksnet1030 == 0 keeps 48
			// columns. Every other setting gets 42, even where the block above chose 48.
			if (m_bPrintDriveTypeYn)
			{
				if (J3Main.Properties.Settings.Default.POS_Van == 10)
				{
					if (J3Main.Properties.Settings.Default.POS_Ksnet1030 == 0)
					{
						m_iTotalLength = 48;
					}
					else
					{
						m_iTotalLength = 42;
					}
				}
				else
				{
					m_iTotalLength = 42;
				}
			}

			// 사후환급/즉시환급 여부
			int iRefundType = Convert.ToInt32(dtPar2.Rows[0]["refund_type"].ToString());

			// refund_type 0 selects the first layout, which has the customs-verification and
			// card/e-mail blocks. Any other value selects the second layout, which prints the
			// price after the refund. Convert.ToInt32 throws if the column is not numeric.
			if (iRefundType == 0)
			{
				str제목 = taxRefundCancelNidx > 0 ? "[사후환급 취소]" : "[사후환급]";
			}
			else
			{
				str제목 = taxRefundCancelNidx > 0 ? "[즉시환급 취소]" : "[즉시환급]";
			}

			double dbl금액합계 = 0.0;
			// In cancellation mode every item amount, quantity and the total are forced negative,
			// whatever sign the stored values have.
			bool bln마이너스 = taxRefundCancelNidx > 0;

			string myKey = "";

			double dbl세액 = 0.0;

			// DateTime.Parse uses the current culture, so data_created must be in a form that
			// culture accepts.
			DateTime dtimSale = DateTime.Parse(dtPar2.Rows[0]["data_created"].ToString());

			// The tax total adds the three tax columns. For example, recv_vat 10000, dpl_tax 0 and
			// ic_tax 0 give 10000. Each column must parse as a double, or the method throws before
			// the port is opened.
			dbl세액 = double.Parse(dtPar2.Rows[0]["recv_vat"].ToString()) + double.Parse(dtPar2.Rows[0]["dpl_tax"].ToString()) + double.Parse(dtPar2.Rows[0]["ic_tax"].ToString());

			// The total is built from tot_amt, while the item lines below print real_amt, so the
			// two can differ. For example, tot_amt values 30000 and 25000 give 55000 normally and
			// -55000 in cancellation mode.
			for (int iLoop = 0; iLoop < dtPar1.Rows.Count; iLoop++)
			{
				double dbl금액 = double.Parse(dtPar1.Rows[iLoop]["tot_amt"].ToString());

				dbl금액합계 += (bln마이너스 ? (-Math.Abs(dbl금액)) : dbl금액);
			}

			// The header widths add up to the line width: 25 + 4 + 19 = 48 and 19 + 4 + 19 = 42.
			if (m_iTotalLength == 48)
			{
				myKey = KorPad("품목", 25, false, false);
				myKey += KorPad("수량", 4, true, false);
				myKey += KorPad("세포함판매가격", 19, true, false);
			}
			else
			{
				myKey = KorPad("품목", 19, false, false);
				myKey += KorPad("수량", 4, true, false);
				myKey += KorPad("세포함판매가격", 19, true, false);
			}

			// The port is opened only after all data has been loaded and parsed, so lookup or
			// parse failures never leave the port open.
			if (!ModSerialPrint.OpenPortSerial(false, 0))
			{
				// 자동 취소에서는 폐기 목적이므로 정상적으로 throw 처리: 2023-11-10 : #5392 (MCS-3150)
				if (taxRefundCancelNidx > 0)
				{
					throw new InvalidOperationException("영수증 프린터 포트를 열지 못했습니다. 출력 설정과 프린터 연결을 확인해 주세요.");
				}
				return;
			}

			ModSerialPrint.PrintInit();

			// The title and its blank line use different flag values from the body lines. The
			// meaning of those flags is decided by PrintDrawText.
			ModSerialPrint.PrintDrawText(str제목, true, true, true);
			ModSerialPrint.PrintDrawText(" ", true, true, true);

			if (iRefundType == 0)
			{
				ModSerialPrint.PrintDrawText("Tax Free From(ETRS)", false, false, false);
				ModSerialPrint.PrintDrawText("This document is authorized by Korea NTS", false, false, false);
				ModSerialPrint.PrintDrawText("국세청장이 인정한 것임", false, false, false);

				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				
				// In this layout the SerialNumber barcode is printed near the top and again at the
				// bottom of the slip.
				ModSerialPrint.PrintBarCode(dtPar2.Rows[0]["SerialNumber"].ToString(), -1, 2, 60, 2);
	
				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				ModSerialPrint.PrintDrawText("www.global-taxfree.com", false, false, false);
				ModSerialPrint.PrintDrawText("Tel. +82-2-518-0837", false, false, false);

				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				ModSerialPrint.PrintDrawText(string.Format("단말기ID : {0}", dtPar2.Rows[0]["terminalID"].ToString()), false, false, false);
				ModSerialPrint.PrintDrawText(string.Format("구매일련번호 : {0}", dtPar2.Rows[0]["SerialNumber"].ToString()), false, false, false);
				ModSerialPrint.PrintDrawText(string.Format("구매승인번호 : {0}", dtPar2.Rows[0]["agreeno"].ToString()), false, false, false);

				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				ModSerialPrint.PrintDrawText("판매자/RETAILER", false, false, true);

				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				ModSerialPrint.PrintDrawText(string.Format("상호 : {0}", dtPar4.Rows[0]["comp_name"].ToString()), false, false, true);
				ModSerialPrint.PrintDrawText(string.Format("대표자 : {0}", dtPar4.Rows[0]["ceo_name"].ToString()), false, false, true);
				ModSerialPrint.PrintDrawText(string.Format("사업자번호 : {0}", dtPar4.Rows[0]["comp_sn"].ToString()), false, false, true);
				ModSerialPrint.PrintDrawText(string.Format("주소 : {0}", dtPar4.Rows[0]["addr"].ToString()), false, false, true);
				ModSerialPrint.PrintDrawText(string.Format("연락처 : {0}", dtPar4.Rows[0]["telno1"].ToString()), false, false, true);

				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				ModSerialPrint.PrintDrawText(string.Format("Date of sale : {0}", dtimSale.ToString("yyyy-MM-dd HH:mm:ss")), false, false, false);

				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				ModSerialPrint.PrintDrawText("물품구매내역 Description of Goods", false, false, true);

				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				ModSerialPrint.PrintDrawText(myKey, false, false, true);
				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);

				// Item rows are always 20 + 3 + 19 = 42 columns, even when the header and
				// separators are 48 wide.
				for (int iLoop = 0; iLoop < dtPar1.Rows.Count; iLoop++)
				{
					DataRow dataRow = dtPar1.Rows[iLoop];

					string str수량 = dataRow["qty"].ToString();
					double dbl금액 = double.Parse(dataRow["real_amt"].ToString());

					if (bln마이너스)
					{
						// The format drops trailing zeros. A stored quantity of 2 becomes "-2" and
						// 1.5 becomes "-1.5". A quantity that does not parse as a double throws
						// here, while the port is open.
						str수량 = (-Math.Abs(double.Parse(str수량))).ToString("0.################");
						dbl금액 = -Math.Abs(dbl금액);
					}

					string str전체 =
							 KorPad(dataRow["pname"].ToString(), 20, false, false) +
							 KorPad(str수량, 3, true, false) +
							 KorPad(GMod.NumberFormat(dbl금액, 0, false, false), 19, true, false);

					ModSerialPrint.PrintDrawText(str전체, false, false, true);
				}

				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				// The pad width is the line width minus the label's printed width, counting each
				// Hangul character as two columns. Here that is 8 + 1 + 12 = 21, so at 48 columns
				// the amount is right-aligned in the remaining 27 and the line fills the width
				// exactly.
				ModSerialPrint.PrintDrawText("판매가격 Total Amount" + KorPad(GMod.NumberFormat(dbl금액합계, 0, false, false), m_iTotalLength - 21, true, false), false, false, true);

				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				// The same rule applies to the other labels. This one is 6 + 1 + 5 = 12, and the
				// education-tax label is 6 + 1 + 3 = 10.
				ModSerialPrint.PrintDrawText("부가세 V.A.T" + KorPad(GMod.NumberFormat(double.Parse(dtPar2.Rows[0]["recv_vat"].ToString()), 0, false, false), m_iTotalLength - 12, true, false), false, false, true);
				ModSerialPrint.PrintDrawText("개소세 V.A.T" + KorPad(GMod.NumberFormat(double.Parse(dtPar2.Rows[0]["ic_tax"].ToString()), 0, false, false), m_iTotalLength - 12, true, false), false, false, true);
				ModSerialPrint.PrintDrawText("교육세 E.T" + KorPad(GMod.NumberFormat(double.Parse(dtPar2.Rows[0]["dpl_tax"].ToString()), 0, false, false), m_iTotalLength - 10, true, false), false, false, true);
				// The tax total prints the sum computed earlier, not a separate column.
				ModSerialPrint.PrintDrawText("합계 Tax Total" + KorPad(GMod.NumberFormat(dbl세액, 0, false, false), m_iTotalLength - 14, true, false), false, false, true);
				
				// refund_price is printed as stored. It is not negated in cancellation mode,
				// unlike the item amounts and the total.
				ModSerialPrint.PrintDrawText("환급액 Refund value" + KorPad(GMod.NumberFormat(double.Parse(dtPar2.Rows[0]["refund_price"].ToString()), 0, false, false), m_iTotalLength - 19, true, false), false, false, true);
				
				ModSerialPrint.PrintDrawText("반출유효기간/Export expiry date", false, false, true);
				
				// The expiry is the sale timestamp plus three calendar months. AddMonths clamps
				// the day, so a sale on the 31st becomes the last day of a shorter target month.
				DateTime dtimValid = dtimSale.AddMonths(3);
				ModSerialPrint.PrintDrawText(KorPad(dtimValid.ToString("yyyy-MM-dd"), m_iTotalLength, true, false), false, false, true);

				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				ModSerialPrint.PrintDrawText("구매자 CUSTOMER", false, false, true);
				ModSerialPrint.PrintDrawText("(Your Passport Info in English)", false, false, true);
				ModSerialPrint.PrintDrawText("Passport Full Name: ", false, false, true);
				ModSerialPrint.PrintDrawText(" ", false, false, true);
				ModSerialPrint.PrintDrawText("PassPort NO. : ", false, false, true);
				ModSerialPrint.PrintDrawText("Nationality : ", false, false, true);
				ModSerialPrint.PrintDrawText("Address : ", false, false, true);
				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);

				// 2016-01-25 : Credit Card No. or E-mail for TaxRefund
				ModSerialPrint.PrintDrawText("Credit Card No. or E-mail for TaxRefund", false, false, true);
				ModSerialPrint.PrintDrawText(" ", false, false, true);

				ModSerialPrint.PrintDrawText("서명 Signature", false, false, true);
				ModSerialPrint.PrintDrawText(" ", false, false, true);
				ModSerialPrint.PrintDrawText(" ", false, false, true);
				ModSerialPrint.PrintDrawText(" ", false, false, true);
				ModSerialPrint.PrintDrawText("I agree above info is used only for Refund", false, false, true);
				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				ModSerialPrint.PrintDrawText("세관 반출확인란/CUSTOMS VERIFICATION", false, false, true);
				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				ModSerialPrint.PrintDrawText(" ", false, false, true);
				ModSerialPrint.PrintDrawText(" ", false, false, true);
				ModSerialPrint.PrintDrawText(" ", false, false, true);
				ModSerialPrint.PrintDrawText(" ", false, false, true);
				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				ModSerialPrint.PrintDrawText("(고객용)", false, false, true);

				// The closing barcode repeats SerialNumber so both ends of the slip carry it.
				ModSerialPrint.PrintBarCode(dtPar2.Rows[0]["SerialNumber"].ToString(), -1, 2, 60, 2);
			}
			else
			{
				// The second layout reuses the same header, seller block, item loop and pad-width
				// rule as the first, without the customs and card/e-mail sections.
				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				ModSerialPrint.PrintDrawText("www.global-taxfree.com", false, false, false);
				ModSerialPrint.PrintDrawText("Tel. +82-2-518-0837", false, false, false);
				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				ModSerialPrint.PrintDrawText(string.Format("단말기ID : {0}", dtPar2.Rows[0]["terminalID"].ToString()), false, false, false);
				ModSerialPrint.PrintDrawText(string.Format("구매일련번호 : {0}", dtPar2.Rows[0]["SerialNumber"].ToString()), false, false, false);
				ModSerialPrint.PrintDrawText(string.Format("구매승인번호 : {0}", dtPar2.Rows[0]["agreeno"].ToString()), false, false, false);
				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				ModSerialPrint.PrintDrawText("판매자/RETAILER", false, false, true);
				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);

				ModSerialPrint.PrintDrawText(string.Format("상호 : {0}", dtPar4.Rows[0]["comp_name"].ToString()), false, false, true);
				ModSerialPrint.PrintDrawText(string.Format("대표자 : {0}", dtPar4.Rows[0]["ceo_name"].ToString()), false, false, true);
				ModSerialPrint.PrintDrawText(string.Format("사업자번호 : {0}", dtPar4.Rows[0]["comp_sn"].ToString()), false, false, true);
				ModSerialPrint.PrintDrawText(string.Format("주소 : {0}", dtPar4.Rows[0]["addr"].ToString()), false, false, true);
				ModSerialPrint.PrintDrawText(string.Format("연락처 : {0}", dtPar4.Rows[0]["telno1"].ToString()), false, false, true);
				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				ModSerialPrint.PrintDrawText(string.Format("Date of sale : {0}", dtimSale.ToString("yyyy-MM-dd HH:mm:ss")), false, false, false);
				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				ModSerialPrint.PrintDrawText("물품구매내역 Description of Goods", false, false, true);
				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				ModSerialPrint.PrintDrawText(myKey, false, false, true);
				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);

				for (int iLoop = 0; iLoop < dtPar1.Rows.Count; iLoop++)
				{
					DataRow dataRow = dtPar1.Rows[iLoop];

					string str수량 = dataRow["qty"].ToString();
					double dbl금액 = double.Parse(dataRow["real_amt"].ToString());

					if (bln마이너스)
					{
						str수량 = (-Math.Abs(double.Parse(str수량))).ToString("0.################");
						dbl금액 = -Math.Abs(dbl금액);
					}

					string str전체 =
							 KorPad(dataRow["pname"].ToString(), 20, false, false) +
							 KorPad(str수량, 3, true, false) +
							 KorPad(GMod.NumberFormat(dbl금액, 0, false, false), 19, true, false);

					ModSerialPrint.PrintDrawText(str전체, false, false, true);
				}

				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				ModSerialPrint.PrintDrawText("판매가격 Total Amount" + KorPad(GMod.NumberFormat(dbl금액합계, 0, false, false), m_iTotalLength - 21, true, false), false, false, true);

				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				ModSerialPrint.PrintDrawText("부가세 V.A.T" + KorPad(GMod.NumberFormat(double.Parse(dtPar2.Rows[0]["recv_vat"].ToString()), 0, false, false), m_iTotalLength - 12, true, false), false, false, true);
				// 8 + 1 + 12 = 21 columns for this label.
				ModSerialPrint.PrintDrawText("즉시환급 Refund value" + KorPad(GMod.NumberFormat(double.Parse(dtPar2.Rows[0]["refund_price"].ToString()), 0, false, false), m_iTotalLength - 21, true, false), false, false, true);
				// The purchase price is the item total minus refund_price. For example, 110000 -
				// 7000 prints 103,000. In cancellation mode the total is negative while
				// refund_price is not, so -110000 - 7000 prints -117,000.
				ModSerialPrint.PrintDrawText("결제금액 Purchase Price" + KorPad(GMod.NumberFormat(dbl금액합계 - double.Parse(dtPar2.Rows[0]["refund_price"].ToString()), 0, false, false), m_iTotalLength - 23, true, false), false, false, true);
				ModSerialPrint.PrintDrawText("환급유효기간/Expiry Date", false, false, true);

				DateTime 
				dtVaild = dtimSale.AddMonths(3);
				ModSerialPrint.PrintDrawText(KorPad(dtVaild.ToString("yyyy-MM-dd"), m_iTotalLength, true, false), false, false, true);

				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				ModSerialPrint.PrintDrawText("구매자 CUSTOMER", false, false, true);
				ModSerialPrint.PrintDrawText("(Your Passport Info in English)", false, false, true);

				// Cancellation copies take the passport details from the stored refund row,
				// because no passport list is supplied on that path.
				if (taxRefundCancelNidx > 0)
				{
					string strName = "";
					string strNumber = "";
					string strCountryCode = "";

					try
					{
						// Decryption runs in order: name, then number, then nationality. If any
						// step fails, that field and the later ones stay empty while earlier
						// fields keep their text, and the slip still prints.
						strName = Crypto.DecryptDES(dtPar2.Rows[0]["passport_Name"].ToString(), "<DESKEY>");
						strNumber = Crypto.DecryptDES(dtPar2.Rows[0]["passport_Number"].ToString(), "<DESKEY>");
						strCountryCode = Crypto.DecryptDES(dtPar2.Rows[0]["passport_NA"].ToString(), "<DESKEY>");
					}
					catch
					{
					}

					ModSerialPrint.PrintDrawText("Passport Full Name : " + strName, false, false, true);
					ModSerialPrint.PrintDrawText("PassPort NO. : " + strNumber, false, false, true);
					ModSerialPrint.PrintDrawText("Nationality : " + strCountryCode, false, false, true);
				}
				else
				{
					ModSerialPrint.PrintDrawText("Passport Full Name : ", false, false, true);
					// Outside cancellation mode listPassPort must be non-null with at least three
					// entries: index 1 is the name, 0 the number and 2 the nationality. Otherwise
					// the indexing throws while the port is open. Here the name goes on its own
					// line, unlike the cancellation branch.
					ModSerialPrint.PrintDrawText(Crypto.DecryptDES(listPassPort[1], "<DESKEY>"), false, false, true);
					ModSerialPrint.PrintDrawText("PassPort NO. : " + Crypto.DecryptDES(listPassPort[0], "<DESKEY>"), false, false, true);
					ModSerialPrint.PrintDrawText("Nationality : " + Crypto.DecryptDES(listPassPort[2], "<DESKEY>"), false, false, true);
				}

				ModSerialPrint.PrintDrawText("Address : ", false, false, true);
				ModSerialPrint.PrintDrawText("".PadLeft(m_iTotalLength, '-'), false, false, true);
				ModSerialPrint.PrintDrawText("I agree to provide personal information" , false, false, true);
				ModSerialPrint.PrintDrawText(" ", false, false, true);
				ModSerialPrint.PrintDrawText("서명/Signature", false, false, true);
				ModSerialPrint.PrintDrawText(" ", false, false, true);
				ModSerialPrint.PrintDrawText(" ", false, false, true);
				ModSerialPrint.PrintDrawText(" ", false, false, true);
				ModSerialPrint.PrintDrawText("(고객용)", false, false, true);

				ModSerialPrint.PrintBarCode(dtPar2.Rows[0]["SerialNumber"].ToString(), -1, 2, 60, 2);
			}

			// The three blank lines feed paper past the cutter position before the print is
			// finished.
			ModSerialPrint.PrintDrawText(" ", false, false, true);
			ModSerialPrint.PrintDrawText(" ", false, false, true);
			ModSerialPrint.PrintDrawText(" ", false, false, true);

			// PrintEnd must come before ClosePortSerial so the buffered job is finished before the
			// port is released.
			ModSerialPrint.PrintEnd();
			ModSerialPrint.ClosePortSerial();
		}
	}
}
