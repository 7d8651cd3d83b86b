/*
 * Lays out a two-copy paper tax invoice for a print preview and also handles actions for
 * electronic invoices. Print_Header_Data draws the parties, dates, serial, totals and remarks from
 * the first row of m_dtTable_Print. Print_Product_Data draws item lines from every row. Both draw
 * the same content twice, with the second copy shifted down by a fixed offset, and both place each
 * box at an absolute position shifted by the shared m_dLeftMargin and m_dUpMargin fields. The
 * transaction helpers send raw autocommit, commit and rollback statements through GVar.Db, and the
 * button handlers either open or feed the electronic invoice management screen or show a
 * placeholder message.
 */
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.DbObject;
using System;
using System.Data;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;

namespace J3Main
{
	public partial class SaleTaxBatchManageUC : MdiChildCommon
	{
		#region 프린트 관련
		/// <summary>
		/// Reads only Rows[0] of m_dtTable_Print, so the table must hold at least one row. Every
		/// box is placed relative to dLPos/dVPos, which start at fixed offsets plus the margin
		/// fields, so changing a margin moves the whole form.
		/// </summary>
		private void Print_Header_Data(PrintPreviewWindow _wnd)
		{
			Color clr = Colors.Black;

			double dLPos = 25; //인쇄 x시작 점
			double dVPos = 8; //인쇄 y시작 점
			double dLastPos = 148; //인쇄 올라가는 y값

			dLPos += m_dLeftMargin; //여백 좌
			dVPos += m_dUpMargin; //여백 상
			DataRow dr = m_dtTable_Print.Rows[0];
			bool bSave = false;

			// int.Parse throws if tax_type is empty or not an integer. A tax_type of 0 leaves
			// bSave false and any other value sets it true; bSave is used later only to pick the
			// remarks box position.
			if (int.Parse(dr["tax_type"].ToString()) == 0)
			{
				bSave = false;
			}
			else
			{
				bSave = true;
			}

			// Two passes draw the same invoice twice on one page. Pass 0 is the upper copy and
			// pass 1 the lower copy; only the phone line and the person-in-charge line differ
			// between them.
			for (int Copy_Print = 0; Copy_Print < 2; Copy_Print++)
			{
				if (Copy_Print == 1)
				{
					// dVPos is never reset, so this addition happens once and the lower copy sits
					// 148 below the upper one. For example, with m_dUpMargin 2 the top moves from
					// 10 to 158.
					dVPos += dLastPos;
				}

				//전화번호, 팩스번호 출력하기
				if (m_bchk_Phone)
				{
					// The upper copy shows telno/faxno and the lower copy shows otelno1/ofaxno,
					// each in the same 80-wide box at the copy's top-left.
					if (Copy_Print == 0)//첫째줄
					{
						string sTelNo = "[수신 T:" + dr["telno"].ToString() + " F:" + dr["faxno"].ToString() + "]";
						_wnd.Document.AddBorder(_wnd.Border(dLPos + 1, dVPos, 80, 4, sTelNo, clr, 11, TextAlignment.Left, false, false, false, true, true));
					}
					else
					{
						string sTelNo = "[송신 T:" + dr["otelno1"].ToString() + " F:" + dr["ofaxno"].ToString() + "]";
						_wnd.Document.AddBorder(_wnd.Border(dLPos + 1, dVPos, 80, 4, sTelNo, clr, 11, TextAlignment.Left, false, false, false, true, true));
					}
				}

				//담당자 이름 출력
				if (m_bchkDamDang && Copy_Print == 0)
				{
					// Printed only on the upper copy, 130 below its top.
					string sDamDang = "담당자 : " + dr["charge_name"].ToString();
					_wnd.Document.AddBorder(_wnd.Border(dLPos + 1, dVPos + 130, 80, 5, sDamDang, clr, 11, TextAlignment.Left, false, false, false, true, true));
				}

				//책번호 출력
				if (m_bchkPrnBookNo)
				{
					// bookno1 and bookno2 go in two 8-wide boxes at the top right of each copy, at
					// x+147 and x+160.
					_wnd.Document.AddBorder(_wnd.Border(dLPos + 147, dVPos, 8, (6.5), dr["bookno1"].ToString(), clr, 14, TextAlignment.Center, false, false, false, true, true));
					_wnd.Document.AddBorder(_wnd.Border(dLPos + 160, dVPos, 8, (6.5), dr["bookno2"].ToString(), clr, 14, TextAlignment.Center, false, false, false, true, true));
				}

				//도장출력
				if (m_bchkSeal)
				{
					// With m_iSealKInd 0, the seal path comes from OfficesTable for the office
					// code stored under the config key, using the login user's office code as the
					// default value; int.Parse throws if the stored code is not numeric. Any other
					// kind uses the path stored directly in config.
					if (m_iSealKInd == 0)
					{
						_wnd.Document.AddBorder(
							_wnd.Border(dLPos + 74.5, (dVPos + 18), 15, 15, OfficesTable.GetSealFilePath(GVar.Db, int.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_사업장설정", GVar.LoginUser.OfficeCode.ToString()))), clr, 14, TextAlignment.Center, false, true, false, true, true));
					}
					else
					{
						_wnd.Document.AddBorder(
							_wnd.Border(dLPos + 74.5, (dVPos + 18), 15, 15, GVar.ConfigPC.GetValue("세금계산서인쇄_도장", "").ToString(), clr, 14, TextAlignment.Center, false, true, false, true, true));
					}
				}

				//일련번호 출력
				double dx = 4.2;
				// taxsn is split into six single-character cells 4.2 apart, and Substring throws
				// if taxsn has fewer than six characters. dx is set back to 4.2 on each pass
				// because the supply amount step below changes it to 4.25.
				if (m_bchkPrnSerial)
				{
					for (int inc = 0; inc < 6; inc++)
					{
						_wnd.Document.AddBorder(_wnd.Border(dLPos + 147 + dx * inc, dVPos + (6.5), dx, 6, dr["taxsn"].ToString().Substring(inc, 1), clr, 14, TextAlignment.Center, false, false, false, true, true));
					}
				}

				//공급자 정보 출력
				if (m_bchkCPPrn)
				{
					// An empty sub_ocomp_sn prints ocomp_sn alone; otherwise the two are joined
					// with a slash, as in "A/B".
					if (dr["sub_ocomp_sn"].ToString() == "")
					{
						_wnd.Document.AddBorder(_wnd.Border(dLPos + 21.5, (dVPos + 13), 62.5, 9, dr["ocomp_sn"].ToString(), clr, 16, TextAlignment.Center, true, false, false, true, true));
					}
					else
					{
						_wnd.Document.AddBorder(_wnd.Border(dLPos + 21.5, (dVPos + 13), 62.5, 9, dr["ocomp_sn"].ToString() + "/" + dr["sub_ocomp_sn"].ToString(), clr, 16, TextAlignment.Center, true, false, false, true, true));
					}
					// Each supplier text field goes through KorPad with its own length argument
					// (43, 20, 78, 32 and 37 in turn).
					_wnd.Document.AddBorder(_wnd.Border(dLPos + 21.5, (dVPos + 20.8), 38, 9, KorPad(dr["ocomp_name"].ToString(), 43, false), clr, 11, TextAlignment.Left, false, false, false, true, true));
					_wnd.Document.AddBorder(_wnd.Border(dLPos + 63.8, (dVPos + 20.8), 16, 9, KorPad(dr["oceo_name"].ToString(), 20, false), clr, 11, TextAlignment.Center, false, false, false, true, true));
					_wnd.Document.AddBorder(_wnd.Border(dLPos + 21.5, (dVPos + 29.5), 62.5, 9, KorPad(dr["oaddr"].ToString(), 78, false), clr, 11, TextAlignment.Left, false, false, false, true, true));
					_wnd.Document.AddBorder(_wnd.Border(dLPos + 21.5, (dVPos + 37.62), 27, 9, KorPad(dr["obiz_status"].ToString(), 32, false), clr, 11, TextAlignment.Left, false, false, false, true, true));
					_wnd.Document.AddBorder(_wnd.Border(dLPos + 53.5, (dVPos + 37.62), 31, 9, KorPad(dr["obiz_item"].ToString(), 37, false), clr, 11, TextAlignment.Left, false, false, false, true, true));
				}


				//거래처 정보 출력
				if (dr["sub_comp_sn"].ToString() == "")
				{
					// The buyer block is drawn on both copies whether or not m_bchkCPPrn is set.
					// The same slash rule applies to comp_sn and sub_comp_sn.
					_wnd.Document.AddBorder(_wnd.Border(dLPos + 106.5, (dVPos + 13), 66, 9, dr["comp_sn"].ToString(), clr, 16, TextAlignment.Center, true, false, false, true, true));
				}
				else
				{
					_wnd.Document.AddBorder(_wnd.Border(dLPos + 106.5, (dVPos + 13), 66, 9, dr["comp_sn"].ToString() + "/" + dr["sub_comp_sn"].ToString(), clr, 16, TextAlignment.Center, true, false, false, true, true));
				}

				// Buyer fields use slightly larger KorPad lengths than the matching supplier
				// fields: 45 vs 43 for the name, 82 vs 78 for the address, and 40 vs 37 for the
				// item.
				_wnd.Document.AddBorder(_wnd.Border(dLPos + 106.5, (dVPos + 20.8), 38, 9, KorPad(dr["comp_name"].ToString(), 45, false), clr, 11, TextAlignment.Left, false, false, false, true, true));
				_wnd.Document.AddBorder(_wnd.Border(dLPos + 149, (dVPos + 20.8), 18, 9, KorPad(dr["ceo_name"].ToString(), 20, false), clr, 11, TextAlignment.Center, false, false, false, true, true));
				_wnd.Document.AddBorder(_wnd.Border(dLPos + 106.5, (dVPos + 29.5), 66, 9, KorPad(dr["addr"].ToString(), 82, false), clr, 11, TextAlignment.Left, false, false, false, true, true));
				_wnd.Document.AddBorder(_wnd.Border(dLPos + 106.5, (dVPos + 37.62), 27, 9, KorPad(dr["biz_status"].ToString(), 32, false), clr, 11, TextAlignment.Left, false, false, false, true, true));
				_wnd.Document.AddBorder(_wnd.Border(dLPos + 138, (dVPos + 37.62), 34.5, 9, KorPad(dr["biz_item"].ToString(), 40, false), clr, 11, TextAlignment.Left, false, false, false, true, true));

				//작성일 출력
				if (m_iPrintDateType == 1)
				{
					// m_iPrintDateType 1 prints year, month and day, 2 prints year and month only,
					// and any other value prints no date.
					_wnd.Document.AddBorder(_wnd.Border(dLPos, dVPos + 55, (9.3), (8.5), dr["writeyear"].ToString(), clr, 14, TextAlignment.Center, false, false, false, true, true));
					_wnd.Document.AddBorder(_wnd.Border(dLPos + 9.8, dVPos + 55, (7.9), (8.5), dr["writemonth"].ToString(), clr, 14, TextAlignment.Center, false, false, false, true, true));
					_wnd.Document.AddBorder(_wnd.Border(dLPos + 18.2, dVPos + 55, (8), (8.5), dr["writeyday"].ToString(), clr, 14, TextAlignment.Center, false, false, false, true, true));
				}
				else if (m_iPrintDateType == 2)
				{
					_wnd.Document.AddBorder(_wnd.Border(dLPos, dVPos + 55, (9.3), (8.5), dr["writeyear"].ToString(), clr, 14, TextAlignment.Center, false, false, false, true, true));
					_wnd.Document.AddBorder(_wnd.Border(dLPos + 9.8, dVPos + 55, (7.9), (8.5), dr["writemonth"].ToString(), clr, 14, TextAlignment.Center, false, false, false, true, true));
				}

				//공급가액 출력
				int iblank = 0;
				// The value in the blank-count box is 11 minus the digit count of total_sup after
				// parsing. For example, 1500000 has 7 digits, so 4 is printed; a minus sign would
				// also count toward the length.
				iblank = 11 - long.Parse(dr["total_sup"].ToString()).ToString().Length;
				_wnd.Document.AddBorder(_wnd.Border(dLPos + 27, dVPos + 55, (11.5), (8.5), iblank.ToString(), clr, 14, TextAlignment.Center, false, false, false, true, true));
				dx = 4.25;
				// Each of the first 11 characters of the raw total_sup string goes in its own
				// 4.25-wide cell, so the string must have at least 11 characters or Substring
				// throws.
				for (int inc = 0; inc < 11; inc++)
				{
					_wnd.Document.AddBorder(_wnd.Border(dLPos + 39 + dx * inc, dVPos + 55, (4), (8.5), dr["total_sup"].ToString().Substring(inc, 1), clr, 14, TextAlignment.Center, false, false, false, true, true));
				}

				//총 부가세액 출력
				if (int.Parse(dr["tax_type"].ToString()) != 0)
				{
					if (m_bchkTaxZero)
					{
						for (int inc = 0; inc < 10; inc++)
						{
							// Uses 10 cells at the 4.25 pitch set above, so total_vat must have at
							// least 10 characters.
							_wnd.Document.AddBorder(_wnd.Border(dLPos + 85.5 + dx * inc, dVPos + 55, (4), (8.5), dr["total_vat"].ToString().Substring(inc, 1), clr, 14, TextAlignment.Center, false, false, false, true, true));
						}
					}
					else
					{
						if (dr["total_vat"] != null && double.Parse(dr["total_vat"].ToString()) != 0)
						{
							for (int inc = 0; inc < 10; inc++)
							{
								_wnd.Document.AddBorder(_wnd.Border(dLPos + 85.5 + dx * inc, dVPos + 55, (4), (8.5), dr["total_vat"].ToString().Substring(inc, 1), clr, 14, TextAlignment.Center, false, false, false, true, true));
							}
						}					
					}
				}

				//비고 출력
				//미등록은 전화번호 팩스번호자리를 비고로 대체함(좌표 변경)
				if (m_bchkPrintBigo)
				{
					// When bSave is false, remarks go in a wide box at x+86.3 with width 86. When
					// bSave is true, the box moves right to x+127.8 with width 44.5, but the
					// KorPad length stays 84 in both cases.
					if (bSave == false)
					{
						_wnd.Document.AddBorder(_wnd.Border(dLPos + 86.3, (dVPos + 51), 86, (12.7), KorPad(dr["remarks"].ToString(), 84, false), clr, 12, TextAlignment.Left, false, false, false, true, true));
					}
					else
					{
						_wnd.Document.AddBorder(_wnd.Border(dLPos + 127.8, (dVPos + 51), (44.5), (12.7), KorPad(dr["remarks"].ToString(), 84, false), clr, 12, TextAlignment.Left, false, false, false, true, true));
					}
				}

				//합계금액 출력
				_wnd.Document.AddBorder(_wnd.Border(dLPos + 1, dVPos + 114.5, (25), 7, "￦" + _wnd.SetComma(dr["total"].ToString()), clr, 12, TextAlignment.Right, false, false, false, true, true));

				//빈칸출력
				_wnd.Document.AddBorder(_wnd.Border(dLPos + 27, dVPos + 114.5, (25.5), 7, "", clr, 12, TextAlignment.Right, false, false, false, true, true));
				// Together with the box at x+27, these four empty boxes follow the total along the
				// same row at y+114.5 and carry no text.
				_wnd.Document.AddBorder(_wnd.Border(dLPos + 53.8, dVPos + 114.5, (25.5), 7, "", clr, 12, TextAlignment.Right, false, false, false, true, true));
				_wnd.Document.AddBorder(_wnd.Border(dLPos + 80, dVPos + 114.5, (25.5), 7, "", clr, 12, TextAlignment.Right, false, false, false, true, true));
				_wnd.Document.AddBorder(_wnd.Border(dLPos + 107, dVPos + 114.5, (26), 7, "", clr, 12, TextAlignment.Right, false, false, false, true, true));

				//청구인 출력
				_wnd.Document.AddBorder(_wnd.Border(dLPos + 152.0, dVPos + 112.5, (14.5), 7, dr["recved_name"].ToString(), clr, 14, TextAlignment.Center, false, false, false, true, true));
			}
		}
		/// <summary>
		/// Draws item lines for the rows of m_dtTable_Print in both copies, at an 8.5 pitch
		/// starting 67.5 below each copy's top. The first three rows each get their own line; from
		/// four rows on, the fourth line sums every remaining row. An empty table draws only the
		/// end marker, on the first line.
		/// </summary>
		private void Print_Product_Data(PrintPreviewWindow _wnd)
		{
			Color clr = Colors.Black;

			double dLPos = 25; //인쇄 x시작 점
			double dVPos = 8; //인쇄 y시작 점
			double dLastPos = 148; //인쇄 올라가는 y값

			dLPos += m_dLeftMargin; //여백 좌
			dVPos += m_dUpMargin; //여백 상
			int iRow = 0;
			iRow = m_dtTable_Print.Rows.Count;

			double dQty = 0;
			double dPrice = 0;
			double dSup = 0;
			double dVat = 0;

			string sDate = string.Empty;
			string sPname = string.Empty;
			string sDealDate = string.Empty;
			string sUnit = string.Empty;

			for (int Copy_Print = 0; Copy_Print < 2; Copy_Print++)
			{
				if (Copy_Print == 1)
				{
					dVPos += dLastPos;
				}

				double dy = 8.5;

				for (int inc = 0; inc < iRow; inc++)
				{
					DataRow dr = m_dtTable_Print.Rows[inc];
					// m_iDealDateType 0 leaves the date cell blank, 1 prints dealdate, and 2
					// prints dealmonth followed by the month suffix. Any other value keeps the
					// previous row's text, because sDealDate is not cleared between rows.
					if (m_iDealDateType == 0)
					{
						sDealDate = string.Empty;
					}
					else if (m_iDealDateType == 1)
					{
						sDealDate = dr["dealdate"].ToString();
					}
					else if (m_iDealDateType == 2)
					{
						sDealDate = dr["dealmonth"].ToString() + "월";
					}

					// Rows 0 to 2 are printed as they are. A qty or price that formats to "0" is
					// shown blank, while sup_amt is always shown.
					if (inc < 3)
					{
						_wnd.Document.AddBorder(_wnd.Border(dLPos + 0.8, (dVPos + 67.5 + dy * inc), 9.5, 9, sDealDate, clr, 12, TextAlignment.Center, false, false, false, true, true));
						_wnd.Document.AddBorder(_wnd.Border(dLPos + 11.5, (dVPos + 67.5 + dy * inc), 52, 9, dr["pname"].ToString(), clr, m_dFontSize, TextAlignment.Left, false, false, false, true, true));
						_wnd.Document.AddBorder(_wnd.Border(dLPos + (63.5), (dVPos + 67.5 + dy * inc), 8, 9, dr["unit"].ToString(), clr, 12, TextAlignment.Center, false, false, false, true, true));
						_wnd.Document.AddBorder(_wnd.Border(dLPos + (72.5), (dVPos + 67.5 + dy * inc), 16.5, 9, _wnd.SetComma(dr["qty"].ToString()).Equals("0") ? string.Empty : _wnd.SetComma(dr["qty"].ToString()), clr, 12, TextAlignment.Right, false, false, false, true, true));
						_wnd.Document.AddBorder(_wnd.Border(dLPos + (90), (dVPos + 67.5 + dy * inc), 24.5, 9, _wnd.SetComma(dr["price"].ToString()).Equals("0") ? string.Empty : _wnd.SetComma(dr["price"].ToString()), clr, 12, TextAlignment.Right, false, false, false, true, true));
						_wnd.Document.AddBorder(_wnd.Border(dLPos + (115.5), (dVPos + 67.5 + dy * inc), 27, 9, _wnd.SetComma(dr["sup_amt"].ToString()), clr, 12, TextAlignment.Right, false, false, false, true, true));

						if (int.Parse(dr["tax_type"].ToString()) != 0)
						{
							if (m_bchkTaxZero)
							{
								_wnd.Document.AddBorder(_wnd.Border(dLPos + 143.5, (dVPos + 67.5 + dy * inc), 28.5, 9, _wnd.SetComma(dr["vat"].ToString()), clr, 12, TextAlignment.Right, false, false, false, true, true));
							}
							else
							{
								if (dr["vat"] != null && double.Parse(dr["vat"].ToString()) != 0)
								{
									_wnd.Document.AddBorder(_wnd.Border(dLPos + 143.5, (dVPos + 67.5 + dy * inc), 28.5, 9, _wnd.SetComma(dr["vat"].ToString()), clr, 12, TextAlignment.Right, false, false, false, true, true));
								}
							}
						}
					}
					else if (iRow < 4)
					{
						_wnd.Document.AddBorder(_wnd.Border(dLPos + 0.8, (dVPos + 67.5 + dy * inc), 9.5, 9, sDealDate, clr, 12, TextAlignment.Center, false, false, false, true, true));
						_wnd.Document.AddBorder(_wnd.Border(dLPos + 11.5, (dVPos + 67.5 + dy * inc), 52, 9, dr["pname"].ToString(), clr, m_dFontSize, TextAlignment.Left, false, false, false, true, true));
						_wnd.Document.AddBorder(_wnd.Border(dLPos + (63.5), (dVPos + 67.5 + dy * inc), 8, 9, dr["unit"].ToString(), clr, 12, TextAlignment.Center, false, false, false, true, true));
						_wnd.Document.AddBorder(_wnd.Border(dLPos + (72.5), (dVPos + 67.5 + dy * inc), 16.5, 9, _wnd.SetComma(dr["qty"].ToString()).Equals("0") ? string.Empty : _wnd.SetComma(dr["qty"].ToString()), clr, 12, TextAlignment.Right, false, false, false, true, true));
						_wnd.Document.AddBorder(_wnd.Border(dLPos + (90), (dVPos + 67.5 + dy * inc), 24.5, 9, _wnd.SetComma(dr["price"].ToString()).Equals("0") ? string.Empty : _wnd.SetComma(dr["price"].ToString()), clr, 12, TextAlignment.Right, false, false, false, true, true));
						_wnd.Document.AddBorder(_wnd.Border(dLPos + (115.5), (dVPos + 67.5 + dy * inc), 27, 9, _wnd.SetComma(dr["sup_amt"].ToString()), clr, 12, TextAlignment.Right, false, false, false, true, true));

						if (int.Parse(dr["tax_type"].ToString()) != 0)
						{
							if (m_bchkTaxZero)
							{
								_wnd.Document.AddBorder(_wnd.Border(dLPos + 143.5, (dVPos + 67.5 + dy * inc), 28.5, 9, _wnd.SetComma(dr["vat"].ToString()), clr, 12, TextAlignment.Right, false, false, false, true, true));
							}
							else
							{
								if (dr["vat"] != null && double.Parse(dr["vat"].ToString()) != 0)
								{
									_wnd.Document.AddBorder(_wnd.Border(dLPos + 143.5, (dVPos + 67.5 + dy * inc), 28.5, 9, _wnd.SetComma(dr["vat"].ToString()), clr, 12, TextAlignment.Right, false, false, false, true, true));
								}
							}
						}
					}
					else
					{
						// From the fourth row on, rows are merged. Row 3 seeds the name, unit and
						// running sums, and each later row adds its qty, price, sup_amt and vat.
						// The date text is overwritten each time, so the merged line shows the
						// last row's date.
						if (inc == 3)
						{
							if (m_iDealDateType == 0)
							{
								sDate = string.Empty;
							}
							else if (m_iDealDateType == 1)
							{
								sDate = dr["dealdate"].ToString();
							}
							else if (m_iDealDateType == 2)
							{
								sDate = dr["dealmonth"].ToString() + "월";
							}

							sPname = dr["pname"].ToString();
							// double.Parse throws on empty or non-numeric qty, price, sup_amt or
							// vat. The first three lines, by contrast, pass qty, price and sup_amt
							// to SetComma as text.
							dQty = double.Parse(dr["qty"].ToString());
							dPrice = double.Parse(dr["price"].ToString());
							dSup = double.Parse(dr["sup_amt"].ToString());
							dVat = double.Parse(dr["vat"].ToString());
							sUnit = dr["unit"].ToString();
						}
						else
						{
							if (m_iDealDateType == 0)
							{
								sDate = string.Empty;
							}
							else if (m_iDealDateType == 1)
							{
								sDate = dr["dealdate"].ToString();
							}
							else if (m_iDealDateType == 2)
							{
								sDate = dr["dealmonth"].ToString() + "월";
							}

							dQty += double.Parse(dr["qty"].ToString());
							dPrice += double.Parse(dr["price"].ToString());
							dSup += double.Parse(dr["sup_amt"].ToString());
							dVat += double.Parse(dr["vat"].ToString());
						}
						// The merged line is drawn once, when the last row is reached, and always
						// in slot 3.
						if (inc == iRow - 1)
						{
							if (iRow - 4 != 0)
							{
								// The suffix counts the rows beyond the fourth. With 6 rows, rows
								// 3 to 5 are merged and the name gets "외 2건"; with exactly 4 rows
								// no suffix is added.
								sPname = sPname + "외 " + (iRow - 4).ToString() + "건";
							}

							_wnd.Document.AddBorder(_wnd.Border(dLPos + 0.8, (dVPos + 67.5 + dy * 3), 9.5, 9, sDate, clr, 12, TextAlignment.Center, false, false, false, true, true));
							_wnd.Document.AddBorder(_wnd.Border(dLPos + 11.5, (dVPos + 67.5 + dy * 3), 52, 9, sPname, clr, m_dFontSize, TextAlignment.Left, false, false, false, true, true));
	
							// When more than one row was merged, unit and price are drawn as empty
							// boxes. With exactly four rows, the fourth row's own unit and price
							// appear.
							if(iRow-4 != 0)
							{
								_wnd.Document.AddBorder(_wnd.Border(dLPos + (63.5), (dVPos + 67.5 + dy * 3), 8, 9, "", clr, 12, TextAlignment.Center, false, false, false, true, true));
							}
							else
							{
								_wnd.Document.AddBorder(_wnd.Border(dLPos + (63.5), (dVPos + 67.5 + dy * 3), 8, 9, sUnit, clr, 12, TextAlignment.Center, false, false, false, true, true));
							}
							_wnd.Document.AddBorder(_wnd.Border(dLPos + (72.5), (dVPos + 67.5 + dy * 3), 16.5, 9, _wnd.SetComma(dQty.ToString()).Equals("0") ? string.Empty : _wnd.SetComma(dQty.ToString()), clr, 12, TextAlignment.Right, false, false, false, true, true));

							if (iRow -4 != 0)
							{
								_wnd.Document.AddBorder(_wnd.Border(dLPos + (90), (dVPos + 67.5 + dy * 3), 24.5, 9, "", clr, 12, TextAlignment.Right, false, false, false, true, true));
							}
							else
							{
								_wnd.Document.AddBorder(_wnd.Border(dLPos + (90), (dVPos + 67.5 + dy * 3), 24.5, 9, _wnd.SetComma(dPrice.ToString()), clr, 12, TextAlignment.Right, false, false, false, true, true));
							}
							_wnd.Document.AddBorder(_wnd.Border(dLPos + (115.5), (dVPos + 67.5 + dy * 3), 27, 9, _wnd.SetComma(dSup.ToString()), clr, 12, TextAlignment.Right, false, false, false, true, true));

							// The VAT check uses the last row's tax_type and the summed dVat. A
							// zero sum is left blank unless m_bchkTaxZero is set.
							if (int.Parse(dr["tax_type"].ToString()) != 0)
							{
								if (m_bchkTaxZero)
								{
									_wnd.Document.AddBorder(_wnd.Border(dLPos + 143.5, (dVPos + 67.5 + dy * 3), 28.5, 9, _wnd.SetComma(dVat.ToString()), clr, 12, TextAlignment.Right, false, false, false, true, true));
								}
								else
								{
									if (dVat != 0)
									{
										_wnd.Document.AddBorder(_wnd.Border(dLPos + 143.5, (dVPos + 67.5 + dy * 3), 28.5, 9, _wnd.SetComma(dVat.ToString()), clr, 12, TextAlignment.Right, false, false, false, true, true));
									}
								}
							}
						}
					}
				}

				//이하여백 출력
				if (iRow < 4)
				{
					// The end marker goes on the line after the last printed item; with 2 rows,
					// for example, it goes in slot 2. With four or more rows it always goes in
					// slot 4, just below the merged line.
					_wnd.Document.AddBorder(_wnd.Border(dLPos + 11, (dVPos + 67.5 + dy * iRow), 52, 9, "====이하여백====", clr, 14, TextAlignment.Center, false, false, false, true, true));
				}
				else
				{
					_wnd.Document.AddBorder(_wnd.Border(dLPos + 11, (dVPos + 67.5 + dy * 4), 52, 9, "====이하여백====", clr, 14, TextAlignment.Center, false, false, false, true, true));
				}

			}
		}

		#endregion

		#region 전자세금계산서 발송 관련 함수들
		
		#region 트랜잭션 처리
		/// <summary>
		/// Sends the statement as raw SQL through GVar.Db. Together with SetUnAutoCommit, SetCommit
		/// and SetRollback, this controls transactions on whichever database session GVar.Db runs
		/// the statement on.
		/// </summary>
		private void SetAutoCommit()
		{
			string sSql = string.Empty;
			sSql = "SET AUTOCOMMIT = 1";
			GVar.Db.ExecuteNonQuery(sSql);
		}

		/// <summary>
		/// After this call, changes stay uncommitted until SetCommit or SetRollback runs on the
		/// same session. Autocommit stays off until SetAutoCommit is called.
		/// </summary>
		private void SetUnAutoCommit()
		{
			string sSql = string.Empty;
			sSql = "SET AUTOCOMMIT = 0";
			GVar.Db.ExecuteNonQuery(sSql);
		}

		/// <summary>
		/// A commit only has an effect on work done since autocommit was turned off; with
		/// autocommit on, each statement is already committed on its own.
		/// </summary>
		private void SetCommit()
		{
			string sSql = string.Empty;
			sSql = "commit";
			GVar.Db.ExecuteNonQuery(sSql);
		}

		/// <summary>
		/// Discards the changes made since the last commit while autocommit was off.
		/// </summary>
		private void SetRollback()
		{
			string sSql = string.Empty;
			sSql = "rollback";
			GVar.Db.ExecuteNonQuery(sSql);
		}
		#endregion

		#region ETax > 전자세금계산서 관리 클릭
		/// <summary>
		/// Returns without doing anything if the OpenNet login fails. When the reprint radio is
		/// checked, it gathers the etax_appv_no values of the selected grid rows. With no numbers,
		/// it opens a fresh management screen; otherwise it hands the list to an open screen or
		/// creates one.
		/// </summary>
		private void btnETaxManage_Nts_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			if (!BaseClasses.ModETax_OpenNet.OPNET_LogIn(this.Owner, false))
			{
				return;
			}
			string sBillList = string.Empty;
			// Only the reprint-take mode collects numbers. In any other mode sBillList stays empty
			// and a plain management screen opens.
			if (rdoRePrn_Take.IsChecked == true)
			{
				if ((m_dtTable != null) && (dataGrid1.SelectedItems.Count > 0))
				{
					foreach (DataRowView drv in dataGrid1.SelectedItems)
					{
						// Rows with an empty etax_appv_no are skipped. Each kept number is wrapped
						// in single quotes and joined with commas in selection order, as in
						// 'A1','B2'.
						if (drv.Row["etax_appv_no"].ToString() != string.Empty)
						{
							if (sBillList == "")
							{
								sBillList = "'" + drv.Row["etax_appv_no"].ToString() + "'";
							}
							else
							{
								sBillList = sBillList + ",'" + drv.Row["etax_appv_no"].ToString() + "'";
							}
						}
					}
				}
			}
			
			if (sBillList == "")
			{
				MdiChildCommon _child = new ETaxV3ManageUC();
				((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(_child);
			}
			else
			{
				MdiChildCommon _child = null;
				// Looks for an already open panel tagged "ETaxV3ManageUC_", so the list goes to
				// that instance instead of a second one being opened.
				_child = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName("ETaxV3ManageUC_", true);
				if (_child != null)
				{
					((ETaxV3ManageUC)_child).SetResult(sBillList);
				}
				else
				{
					// The panel is created by type name through reflection and shown before
					// SetResult is called, so the list is applied to a panel already placed in the
					// main window.
					_child = Activator.CreateInstance(Type.GetType("J3Main.ETaxV3ManageUC")) as MdiChildCommon;
					((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(_child);
					((ETaxV3ManageUC)_child).SetResult(sBillList);
				}
			}
		}
		#endregion

		#region ETax > 전자세금계산서 발송 클릭
		private void btnETaxManage_Email_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// Shows only an in-preparation message box; nothing is sent.
			MessageBox.Show("준비중입니다","확인");
		}
		#endregion

		#endregion
	}
}
