/*
 * Builds the header area of a statement page on a print preview by creating positioned text and
 * image boxes with _win.Border and adding each one to _win.Document through AddBorder. A two-pass
 * loop draws an upper copy and a lower copy, each offset from a base point that includes the
 * configured page margins. Which boxes appear, their text and their font sizes come from
 * m_receiptOptions, the global settings in GVar and GMod, and the PrintData passed in. The method
 * returns nothing; its effects are the added boxes and the cmbcust field, which it reloads from
 * m_cfgForm. Layout type 0 also prints the VAT type and a deal-number barcode, while type 1 omits
 * them and shows the project name and slip note differently.
 */
using System;
using System.Linq;
using System.Text;
using MjLib;
using PdfSharp;
using System.Data;
using System.Windows;
using System.Windows.Xps.Packaging;
using System.Speech.Synthesis;
using System.Printing;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing.Imaging;
using System.Data.SqlClient;
using System.Security.Policy;
using ZXing;

namespace J3Main.BaseClasses
{
	public partial class ReceiptPrint
	{
		#region 거래명세표 출력
		/// <summary>
		/// Adds the header boxes for one page. pageIndex is zero-based and only feeds the "(x/n)"
		/// label. top_type selects the layout: 0 and 1 each have their own branch, and any other
		/// value adds nothing.
		/// </summary>
		private void ReceiptPrintA4HalfHeader(PrintPreviewWindow _win, PrintData _data, int pageIndex, int top_type)
		{
			if (top_type == 0)
			{
				Color foregroundRgb = Colors.Black;

				// Every box position below is an offset from this base point, so changing the
				// margin options moves the whole header together. Only tmpY changes later, for the
				// lower copy.
				double tmpX = 18.5 + m_receiptOptions.marginX;
				double tmpY = 12.5 + m_receiptOptions.marginY;

				// Pass 0 draws the upper copy and pass 1 the lower copy. PrintA4HalfPaperUpDown
				// picks which passes run: 2 skips the upper one, 1 stops before the lower one, and
				// any other value runs both.
				for (int i = 0; i < 2; i++)
				{
					if (i == 0 && m_receiptOptions.PrintA4HalfPaperUpDown == 2) //아래만 인쇄
					{
						continue;
					}

					if (i == 1 && m_receiptOptions.PrintA4HalfPaperUpDown == 1) //위만 인쇄
					{
						break;
					}

					// The lower copy moves down 148 only when the option is 0 or the window's
					// m_bPrintBack is false. For example, with option 2 and m_bPrintBack true,
					// pass 0 is skipped and pass 1 keeps tmpY at 12.5 + marginY, so the lower copy
					// lands where the upper one would be. The shift is never undone, which holds
					// because pass 1 is the last pass.
					if (i == 1 && m_receiptOptions.PrintA4HalfPaperUpDown != 1)
					{
						if (m_receiptOptions.PrintA4HalfPaperUpDown == 0 || _win.m_bPrintBack == false)
						{
							tmpY += 148;
						}
					}

					// pageIndex counts from zero, so the first of three pages reads "(1/3)". The
					// label sits 10 above the base line and is drawn only in layout 0.
					string pagestr = string.Format("({0}/{1})", pageIndex + 1, _data.PageCount);

					// 페이지 (x/n)
					_win.Document.AddBorder(_win.Border(tmpX + 160, tmpY - 10, 20, 5, pagestr, foregroundRgb, 13, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));

					// 거래일자
					if (m_receiptOptions.IsPrintIssueDate)
					{
						// 발행날짜(a4를 절반으로 줄여서 인쇄하는 옵션)
						string sisueDate;
						// The issue date comes either from the fixed FreeIssueDate option or from
						// the data's DealdateTo. Dashes are stripped so that both forms reduce to
						// the same digit string.
						if (m_receiptOptions.IsFreeIssueDate)
						{
							sisueDate = m_receiptOptions.FreeIssueDate.Replace("-", string.Empty);
						}
						else
						{
							sisueDate = _data.DealdateTo.Replace("-", string.Empty);
						}

						// 날짜->요일 표기
						DateTime dt = DateTime.ParseExact(sisueDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
						// ParseExact above throws FormatException unless the stripped string is
						// exactly in yyyyMMdd form. Nothing in this method catches it, so a
						// malformed date ends the whole call before any later box is added.
						string dayOfWeek = string.Empty;
						// With IsDayofweek set, the parsed date's weekday becomes a single Korean
						// character, from 월 for Monday to 일 for Sunday. Otherwise dayOfWeek stays
						// empty.
						if (m_receiptOptions.IsDayofweek == true)
						{
							if (dt.DayOfWeek == DayOfWeek.Monday)
							{
								dayOfWeek = "월";
							}
							else if (dt.DayOfWeek == DayOfWeek.Tuesday)
							{
								dayOfWeek = "화";
							}
							else if (dt.DayOfWeek == DayOfWeek.Wednesday)
							{
								dayOfWeek = "수";
							}
							else if (dt.DayOfWeek == DayOfWeek.Thursday)
							{
								dayOfWeek = "목";
							}
							else if (dt.DayOfWeek == DayOfWeek.Friday)
							{
								dayOfWeek = "금";
							}
							else if (dt.DayOfWeek == DayOfWeek.Saturday)
							{
								dayOfWeek = "토";
							}
							else if (dt.DayOfWeek == DayOfWeek.Sunday)
							{
								dayOfWeek = "일";
							}
						}

						// The day is cut from the digit string before the string is overwritten
						// with the "yyyy년 MM월" form, so these two lines must stay in this order.
						// The substring positions rely on the eight-digit layout that ParseExact
						// has already accepted.
						string day = sisueDate.Substring(6, 2);
						sisueDate = string.Format("{0}년 {1}월", sisueDate.Substring(0, 4), sisueDate.Substring(4, 2));

						if (m_receiptOptions.IsPrintIssueDay)
						{
							sisueDate += " " + string.Format("{0}일", day);
						}

						// The weekday is always appended after a space. With IsDayofweek off, the
						// text therefore ends in a trailing space, e.g. "yyyy년 MM월 dd일 ".
						sisueDate += " " + string.Format("{0}", dayOfWeek);

						// 거래번호
						string dealno = string.Empty;
						// The deal number appears only with IsPrintDealNum and a non-empty
						// DealnumTo. It keeps characters 6–9 and 10–11 joined by a dash, so a
						// twelve-character value "ABCDEFGHIJKL" prints as "GHIJ-KL". A value
						// shorter than twelve characters makes Substring throw
						// ArgumentOutOfRangeException. Because this code sits inside the
						// IsPrintIssueDate block, turning the date off also hides the deal number.
						if (m_receiptOptions.IsPrintDealNum && !_data.DealnumTo.Equals(string.Empty))
						{
							dealno = _data.DealnumTo;
							dealno = string.Format("{0}-{1}", dealno.Substring(6, 4), dealno.Substring(10, 2));
						}

						// 발행날짜, 거래번호
						_win.Document.AddBorder(_win.Border(tmpX + 12, tmpY, 50, 8, sisueDate + "  " + dealno, foregroundRgb, 13, TextAlignment.Center, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
					}

					// 공급자(from) 회사명, 사업자번호, 대표자명, 주소, 업태, 종목
					FromInfo _from = _data.From;

					// Every font size option is stored as an offset and gets 10 added here, so an
					// option value of 3 prints at size 13.
					double fontsz_CompSn = m_receiptOptions.CompSnFontSize + 10;
					double fontsz_Comp = m_receiptOptions.FromFontSize + 10;
					double fontsz_Memo = m_receiptOptions.CustMemoFontSize + 10;

					// 사업자번호
					if (m_receiptOptions.IsPrintFromInfo)
					{
						// The supplier's registration number, name, representative, address,
						// business type and item are drawn only with IsPrintFromInfo. Each text
						// field goes through KorPad with its own width, for example 52 for the
						// name and 84 for the combined main and detail address.
						_win.Document.AddBorder(_win.Border(tmpX + 12, tmpY + 8, 72.5, 8.5, _from.CompSn, foregroundRgb, fontsz_CompSn, TextAlignment.Center, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
						// 공급자(from) 사업자명, 대표자명, 주소, 업태, 종목
						_win.Document.AddBorder(_win.Border(tmpX + 12, tmpY + 16.5, 45, 8.5, KorPad(_from.CompName, 52, false), foregroundRgb, fontsz_Comp, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
						_win.Document.AddBorder(_win.Border(tmpX + 65, tmpY + 16.5, 23, 8.5, KorPad(_from.CeoName, 24, false), foregroundRgb, fontsz_Comp, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
						_win.Document.AddBorder(_win.Border(tmpX + 12, tmpY + 25, 72.5, 8.5, KorPad(_from.AddrM + " " + _from.AddrD, 84, false), foregroundRgb, fontsz_Comp, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
						_win.Document.AddBorder(_win.Border(tmpX + 12, tmpY + 33.5, 28, 8.5, KorPad(_from.BizStats, 32, false), foregroundRgb, fontsz_Comp, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
						_win.Document.AddBorder(_win.Border(tmpX + 46.0, tmpY + 33.5, 38.5, 8.5, KorPad(_from.BizItem, 44, false), foregroundRgb, fontsz_Comp, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
					}



					// 회사 직인(그리기)
					if (m_receiptOptions.IsPrintSeal)
					{
						// The seal box is square, SealSize * 10 on each side. It takes m_SealPath
						// in the argument slot that the other boxes use for text, with a different
						// flag pattern after the alignment. Its position overlaps the supplier
						// representative box.
						_win.Document.AddBorder(_win.Border(tmpX + 76, tmpY + 14.75, m_receiptOptions.SealSize * 10, m_receiptOptions.SealSize * 10, m_SealPath, foregroundRgb, 14, TextAlignment.Left, false, true, false, true, true, ""));
					}

					// 공급받는자(To) 회사명, 사업자번호, 대표자명, 주소, 업태, 종목
					ToInfo _to = _data.To;

					string constNameStr = string.Empty;
					// The project name is used only when the project add-on and IsProjectNameView
					// are on, and either the per-project lookup user setting holds exactly "True"
					// or the database user is one of three fixed names. The setting is compared
					// with true.ToString(), so a stored lower-case "true" does not match.
					if (GVar.ConfigDB.AddonProjectManage && m_receiptOptions.IsProjectNameView)
					{
						if (GMod.GetUserConfig("ReceiptManageUC", 1).GetValue("거래명세표_프로젝트별조회", false.ToString()) == true.ToString() || GVar.Db.DbUser == "user01" || GVar.Db.DbUser == "user02" || GVar.Db.DbUser == "user03")
						{
							constNameStr = _to.ConstName;

							// "(미지정)" marks an unassigned project and is treated as no project, so
							// no project box is drawn with that text and nothing from it is
							// appended.
							if (constNameStr == "(미지정)")
							{
								constNameStr = string.Empty;
							}

							// 프로젝트명이 길면 작은 글씨로 출력
							if (m_receiptOptions.ProjectNamePoint == 0)
							{
								// With ProjectNamePoint 0 the name goes at the top right. Its
								// length is counted in Encoding.Default bytes, so under a
								// multibyte code page one non-ASCII character can count as several
								// bytes. Above 21 bytes it prints at size 10 with KorPad width 49;
								// otherwise it prints unpadded at size 13.
								if (Encoding.Default.GetByteCount(constNameStr) > 21)
								{
									_win.Document.AddBorder(_win.Border(tmpX + 146.5, tmpY, 37, 8, KorPad(constNameStr, 49, false), foregroundRgb, 10, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
								}
								else
								{
									_win.Document.AddBorder(_win.Border(tmpX + 146.5, tmpY, 37, 8, constNameStr, foregroundRgb, 13, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
								}
							}
							else if (m_receiptOptions.ProjectNamePoint == 1)
							{
								// With ProjectNamePoint 1 the name is centred 7 above the base
								// line instead. Any other value draws no separate project box.
								_win.Document.AddBorder(_win.Border(tmpX + 122.0d, tmpY-7.0d, 38, 8, constNameStr, foregroundRgb, 13, TextAlignment.Center, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
							}

							// Whatever getPrintProjectName returns is appended directly after the
							// customer name below, with no separator added here. Its result
							// therefore decides whether and how the project shows in the name box.
							constNameStr = getPrintProjectName(constNameStr);
						}
					}

					// The customer fields always print, unlike the supplier fields, which depend
					// on IsPrintFromInfo. They use ToFontSize, while the registration number
					// shares the supplier's CompSnFontSize.
					double fontsz_To = m_receiptOptions.ToFontSize + 10;

					// 사업자번호
					_win.Document.AddBorder(_win.Border(tmpX + 97.5, tmpY + 8, 85, 8.5, _to.CompSn, foregroundRgb, fontsz_CompSn, TextAlignment.Center, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
					// 공급받는자(To) 사업자명, 대표자명, 주소, 업태, 종목
					string compName = "";

					// Each copy chooses between the customer alias and the full name on its own:
					// IsCustAbbreviation1 governs the upper copy and IsCustAbbreviation2 the lower
					// one.
					if (i == 0)
					{
						compName = m_receiptOptions.IsCustAbbreviation1 == true ? _to.CompAlias : _to.CompName;
					}
					else
					{
						compName = m_receiptOptions.IsCustAbbreviation2 == true ? _to.CompAlias : _to.CompName;
					}

					// cmbcust is a field, so this line re-reads the "거래처코드" form setting on every
					// pass and keeps the parsed value after the method returns. The default is
					// "1"; a non-numeric stored value makes Int32.Parse throw FormatException.
					cmbcust = Int32.Parse(m_cfgForm.GetValue("거래처코드", "1"));

					string compName2 = string.Empty;
					// With IsPrintCustCode2 on, a customer code is put before the name.
					// IsPrintCustCode2Supplier 0 adds it on both copies, 1 only on the upper copy,
					// and any other value on neither. cmbcust 0 picks Code1 and any other value
					// picks Code2, giving Code2 + " " + name + project text.
					if (m_receiptOptions.IsPrintCustCode2)
					{
						if ((m_receiptOptions.IsPrintCustCode2Supplier == 1 && i == 0) || m_receiptOptions.IsPrintCustCode2Supplier == 0)
						{
							//상단인쇄
							if (cmbcust == 0)
							{
								compName2 = _to.Code1 + " " + compName + constNameStr;
							}
							else
							{
								compName2 = _to.Code2 + " " + compName + constNameStr;
							}
						}
						else
						{
							compName2 = compName + constNameStr;
						}
					}
					else
					{
						compName2 = compName + constNameStr;
					}

					_win.Document.AddBorder(_win.Border(tmpX + 97.5, tmpY + 16.5, 45, 8.5, KorPad(compName2, 52, false), foregroundRgb, fontsz_To, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
					_win.Document.AddBorder(_win.Border(tmpX + 150.5, tmpY + 16.5, 34, 8.5, KorPad(_to.CeoName, 36, false), foregroundRgb, fontsz_To, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
					// The address joins AddrM and a trimmed AddrD with one space, so an empty
					// AddrD leaves a trailing space before KorPad pads the text to width 100.
					_win.Document.AddBorder(_win.Border(tmpX + 97.5, tmpY + 25, 86, 8.5, KorPad(_to.AddrM + " " + _to.AddrD.Trim(), 100, false), foregroundRgb, fontsz_To, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
					_win.Document.AddBorder(_win.Border(tmpX + 97.5, tmpY + 33.5, 30, 8.5, KorPad(_to.BizStats, 32, false), foregroundRgb, fontsz_To, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
					_win.Document.AddBorder(_win.Border(tmpX + 135.5, tmpY + 33.5, 48, 8.5, KorPad(_to.BizItem, 52, false), foregroundRgb, fontsz_To, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));




					// A signature box is added whenever Sign_nidx is not zero. The index is passed
					// to Border as a string in a later argument, while the text argument is empty.
					if (_data.Sign_nidx.ToString() != "0")
					{
						_win.Document.AddBorder(_win.Border(tmpX + 180, tmpY, 8, 8, "", foregroundRgb, 14, TextAlignment.Left, false, true, false, true, true, "", VerticalAlignment.Center, 0.0d, 0.0d, _data.Sign_nidx.ToString(), false, false, false, false));
					}

					// 통장정보
					if (i == 0)
					{
						// Everything up to the matching else belongs to the upper copy only; the
						// lower copy builds its account line and footer differently. With
						// IsA4HalfPrintBankBook, the upper copy shows the supplier's full account
						// list 12 above the base line.
						if (m_receiptOptions.IsA4HalfPrintBankBook)
						{
							var tmpFontSize = m_receiptOptions.BankbookFontSize + 10;
							// 공급자(보관용) / 계좌 정보
							_win.Document.AddBorder(_win.Border(tmpX + 1, tmpY - 12, 162.5, 5, _data.MultiBankAccountFullInfo, foregroundRgb, tmpFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
						}

						// When the project gate passes, the customer phone and the project's
						// customer contact take the place of the ordinary phone and staff lines.
						// isProjectInfoPrinted then skips the fallback block, so those spots are
						// not drawn twice.
						bool isProjectInfoPrinted = false;
						if (GVar.ConfigDB.AddonProjectManage && m_receiptOptions.IsProjectInfoView)
						{
							if (GMod.GetUserConfig("ReceiptManageUC", 1).GetValue("거래명세표_프로젝트별조회", false.ToString()) == true.ToString() || GVar.Db.DbUser == "user01" || GVar.Db.DbUser == "user02" || GVar.Db.DbUser == "user03")
							{
								// 공급받는자(보관용) /전화번호
								_win.Document.AddBorder(_win.Border(tmpX + 1, tmpY - 7, 61, 7, _to.PrintTel, foregroundRgb, m_dTelFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));

								// 하단 프로젝트 담당자
								string tmpCharge = string.Format("담당자: {0} ", _to.ConstCustChargeName);
								_win.Document.AddBorder(_win.Border(tmpX + 1, tmpY + 130, 40, 5, tmpCharge, foregroundRgb, 11, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));

								isProjectInfoPrinted = true;
							}
						}

						if (!isProjectInfoPrinted)
						{
							// On the upper copy, PrintToTelLoc 0 or 2 shows the customer phone and
							// PrintFromTelLoc 1 or 2 shows the supplier phone. Both use the same
							// box 7 above the base line, so with both enabled the two numbers are
							// drawn at one spot.
							if (m_receiptOptions.IsPrintToTel)
							{
								if (m_receiptOptions.PrintToTelLoc == 0 || m_receiptOptions.PrintToTelLoc == 2)
								{
									// 공급받는자(보관용) /전화번호
									_win.Document.AddBorder(_win.Border(tmpX + 1, tmpY - 7, 61, 7, _to.PrintTel, foregroundRgb, m_dTelFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
								}
							}

							if (m_receiptOptions.IsPrintFromTel)
							{
								if (m_receiptOptions.PrintFromTelLoc == 1 || m_receiptOptions.PrintFromTelLoc == 2)
								{
									// 공급자(보관용)  /전화번호
									_win.Document.AddBorder(_win.Border(tmpX + 1, tmpY - 7, 61, 7, _from.PrintTel, foregroundRgb, m_dTelFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
								}
							}

							// 하단 담당자 담당자
							if (m_receiptOptions.IsPrintFromCharge)
							{
								// This bottom-left staff line uses the data's ChargeName, whereas
								// the project branch above uses the project's customer contact
								// name.
								string tmpCharge = string.Format("담당자: {0} ", _data.ChargeName);
								_win.Document.AddBorder(_win.Border(tmpX + 1, tmpY + 130, 40, 5, tmpCharge, foregroundRgb, 11, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
							}
						}

						// 하단 인쇄횟수
						if (IsBizMode == BizMode.SALE)
						{
							// The print counter shows only in sale mode and only for three fixed
							// database users. It adds one to Print_Cnt, so a statement already
							// printed twice shows "인쇄횟수 : 3".
							if (GVar.Db.DbUser == "user04" || GVar.Db.DbUser == "user05" || GVar.Db.DbUser == "user06")
							{
								string printCountFormat = "인쇄횟수 : {0}";
								int printCount = _data.Print_Cnt + 1;
								string tmpPrintCount = string.Format(printCountFormat, printCount.ToString());
								_win.Document.AddBorder(_win.Border(tmpX + 160, tmpY + 130, 20, 5, tmpPrintCount, foregroundRgb, 11, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
							}
						}

						// 하단 인쇄시간 노출
						if (m_receiptOptions.IsPrintA4HalfIssueDateTime)
						{
							// DateTime.Now is read when this method runs, not taken from the data.
							// The format keeps only month, day, hour and minute.
							string tmpdt = string.Format("출력: {0:MM/dd HH:mm}", DateTime.Now);
							_win.Document.AddBorder(_win.Border(tmpX + 70, tmpY + 130, 44.5, 5, tmpdt, foregroundRgb, 11, TextAlignment.Center, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
						}

						// The project remarks and the customer memo share the bottom-right box.
						// The project remarks are drawn when the same gate as above passes, and
						// the memo is tried only when they were not. They also differ in font: a
						// fixed 11 for the project remarks and CustMemoFontSize + 10 for the memo.
						bool isConstRemarksPrinted = false;
						if (GVar.ConfigDB.AddonProjectManage && m_receiptOptions.IsProjectInfoView)
						{
							if (GMod.GetUserConfig("ReceiptManageUC", 1).GetValue("거래명세표_프로젝트별조회", false.ToString()) == true.ToString() || GVar.Db.DbUser == "user01" || GVar.Db.DbUser == "user02" || GVar.Db.DbUser == "user03")
							{
								// 하단 프로젝트 비고 출력
								_win.Document.AddBorder(_win.Border(tmpX + 119.5, tmpY + 130, 65, 5, KorPad(_to.ConstRemarks, 40, false), foregroundRgb, 11, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));

								isConstRemarksPrinted = true;
							}
						}

						if (!isConstRemarksPrinted && m_receiptOptions.IsPrintCustMemo)
						{
							// 하단 거래처 비고 출력
							_win.Document.AddBorder(_win.Border(tmpX + 119.5, tmpY + 130, 65, 5, KorPad(_to.CustRemarks, 40, false), foregroundRgb, fontsz_Memo, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
						}

						// The slip note is flattened to one line before it is printed. In the
						// upper copy of layout 0 it is limited to 62 characters, in a box 100
						// wide.
						if (m_receiptOptions.IsPrintSlipBigo)
						{
							string tmpslipbigo = string.Empty;

							bool printSlipBigoFontSizeYn = m_receiptOptions.SlipBigoFontSizeYn;
							double printSlipBigoFontSize = m_receiptOptions.SlipBigoFontSize + 10;

							if (_data.SlipBigo.Split('\n').Length != 0)
							{
								string tempConstNameStr = string.Empty;

								// Every line except the last loses a trailing '\r'. This drops
								// the '\r' of CRLF breaks, joining the lines with no separator.
								// For example, "ab\r\ncd" becomes "abcd".
								for (int j = 0; j < _data.SlipBigo.Split('\n').Length; j++)
								{
									if (j == _data.SlipBigo.Split('\n').Length - 1)
									{
										tempConstNameStr += _data.SlipBigo.Split('\n')[j];
									}
									else
									{
										// An empty interior line (a bare "\n\n") adds nothing.
										tempConstNameStr += _data.SlipBigo.Split('\n')[j].TrimEnd('\r');
									}
								}

								// A note of 62 characters or more is cut to exactly 62 UTF-16
								// characters; for example, a 70-character joined note prints its
								// first 62.
								if (tempConstNameStr.Length >= 62)
								{
									tempConstNameStr = tempConstNameStr.Substring(0, 62);
								}

								tmpslipbigo += tempConstNameStr;
							}
							else
							{
								tmpslipbigo += _data.SlipBigo;
							}

							// SlipBigoFontSizeYn selects the configured note size,
							// SlipBigoFontSize + 10. Otherwise the note prints at size 11.
							if (printSlipBigoFontSizeYn == true)
							{
								_win.Document.AddBorder(_win.Border(tmpX + 64, tmpY - 9, 100, 5, tmpslipbigo, foregroundRgb, printSlipBigoFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
							}
							else
							{
								_win.Document.AddBorder(_win.Border(tmpX + 64, tmpY - 9, 100, 5, tmpslipbigo, foregroundRgb, 11, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
							}
						}

						// 부가세 구분
						if (m_receiptOptions.IsVatTypeView && _data.VatType >= 0)
						{
							// VatType maps to a label: 0 tax-exempt (면세), 1 VAT included, 2 VAT
							// separate, 3 zero-rated (영세). Any other value, and any negative one
							// filtered out above, adds no box. Every case draws the same box and
							// only the text differs.
							string tmpvat = string.Empty;

							switch (_data.VatType)
							{
								case 0:
									tmpvat = "면세";
									//부가세 구분
									_win.Document.AddBorder(_win.Border(tmpX + 133, tmpY - 5, 30, 5, tmpvat, foregroundRgb, 11, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
									break;
								case 1:
									tmpvat = "부가세 포함";
									//부가세 구분
									_win.Document.AddBorder(_win.Border(tmpX + 133, tmpY - 5, 30, 5, tmpvat, foregroundRgb, 11, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
									break;
								case 2:
									tmpvat = "부가세 별도";
									//부가세 구분
									_win.Document.AddBorder(_win.Border(tmpX + 133, tmpY - 5, 30, 5, tmpvat, foregroundRgb, 11, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
									break;
								case 3:
									tmpvat = "영세";
									//부가세 구분
									_win.Document.AddBorder(_win.Border(tmpX + 133, tmpY - 5, 30, 5, tmpvat, foregroundRgb, 11, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
									break;
								default:
									break;
							}
						}

						// 거래번호 바코드
						if (GVar.ConfigDB.AddonSaleOutResult == true)
						{
							// The deal-number barcode prints only when the AddonSaleOutResult
							// setting is on. The options object is the QR-code subclass, but
							// Format is set to CODE_128 afterwards, so a Code 128 image of 300 by
							// 120 pixels with margin 1 is produced. PureBarcode asks ZXing for the
							// bars only, and the number is added as its own text box.
							BarcodeWriter barcodeWriter = new BarcodeWriter();
							barcodeWriter.Options = new ZXing.QrCode.QrCodeEncodingOptions
							{
								Width = 300,
								Height = 120,
								Margin = 1,
								PureBarcode = true
							};

							// 바코드 형식: CODE 128
							barcodeWriter.Format = ZXing.BarcodeFormat.CODE_128;
							var barcodeBitmap = barcodeWriter.Write(_data.DealnumTo.ToString());

							// The bitmap is passed as the last Border argument, with empty text.
							// The image box spans x+135 to x+188 and overlaps the number box,
							// which starts at x+110 and is 40 wide.
							_win.Document.AddBorder(_win.Border(tmpX + 135, tmpY + 125, 53, 8, "", foregroundRgb, 11, TextAlignment.Center, false, true, false, true, true, "", VerticalAlignment.Center, 0.0d, 0.0d, string.Empty, false, false, false, false, barcodeBitmap));
							_win.Document.AddBorder(_win.Border(tmpX + 110, tmpY + 128, 40, 5, _data.DealnumTo.ToString(), foregroundRgb, 15, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
						}
					}
					else
					{
						// The lower copy builds one line from parts. It starts with the staff name
						// when IsPrintToCharge is set, then adds the customer's own bank book if
						// that option is on and the value is non-empty, and otherwise the
						// supplier's accounts if IsPrintBankbook is set. With staff on and
						// supplier accounts chosen, the extra leading space yields "담당자: N
						// accounts ", with two spaces in between.
						string bankAccount = string.Empty;
						if (m_receiptOptions.IsPrintToCharge)
						{
							bankAccount = string.Format("담당자: {0} ", _data.ChargeName);
						}

						if (m_receiptOptions.IsCustBankBook && _data.To.CustBankBook != string.Empty)
						{
							bankAccount += string.Format("{0} ", _data.To.CustBankBook);
						}
						else if (m_receiptOptions.IsPrintBankbook)
						{
							if (m_receiptOptions.IsPrintToCharge)
							{
								bankAccount += string.Format(" {0} ", _data.MultiBankAccountFullInfo);
							}
							else
							{
								bankAccount += string.Format("{0} ", _data.MultiBankAccountFullInfo);
							}
						}

						// This line is drawn even when bankAccount is empty, in the same box the
						// upper copy uses for its account list.
						var tmpFontSize = m_receiptOptions.BankbookFontSize + 10;

						// 공급자(보관용) / 계좌 정보
						_win.Document.AddBorder(_win.Border(tmpX + 1, tmpY - 12, 162.5, 5, bankAccount, foregroundRgb, tmpFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));

						// The lower copy inverts the phone rules. PrintToTelLoc 0 shows the
						// customer phone only on the upper copy, PrintFromTelLoc 0 shows the
						// supplier phone only on the lower copy, and a value of 2 shows either
						// phone on both copies. Both phones again share one box.
						if (m_receiptOptions.IsPrintFromTel)
						{
							if (m_receiptOptions.PrintFromTelLoc == 0 || m_receiptOptions.PrintFromTelLoc == 2)
							{
								// 공급자(보관용)  /전화번호
								_win.Document.AddBorder(_win.Border(tmpX + 1, tmpY - 7, 61, 7, _from.PrintTel, foregroundRgb, m_dTelFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
							}
						}

						if (m_receiptOptions.IsPrintToTel)
						{
							if (m_receiptOptions.PrintToTelLoc == 1 || m_receiptOptions.PrintToTelLoc == 2)
							{
								// 공급받는자(보관용) /전화번호
								_win.Document.AddBorder(_win.Border(tmpX + 1, tmpY - 7, 61, 7, _to.PrintTel, foregroundRgb, m_dTelFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
							}
						}

						// The lower copy flattens the note the same way but keeps up to 180
						// characters, in a box 180 wide.
						if (m_receiptOptions.IsPrintSlipBigo)
						{
							string tmpslipbigo = string.Empty;

							bool printSlipBigoFontSizeYn = m_receiptOptions.SlipBigoFontSizeYn;
							double printSlipBigoFontSize = m_receiptOptions.SlipBigoFontSize + 10;

							if (_data.SlipBigo.Split('\n').Length != 0)
							{
								string tempConstNameStr = string.Empty;
								for (int j = 0; j < _data.SlipBigo.Split('\n').Length; j++)
								{
									if (j == _data.SlipBigo.Split('\n').Length - 1)
									{
										tempConstNameStr += _data.SlipBigo.Split('\n')[j];
									}
									else
									{
										tempConstNameStr += _data.SlipBigo.Split('\n')[j].TrimEnd('\r');
									}
								}

								if (tempConstNameStr.Length >= 180)
								{
									tempConstNameStr = tempConstNameStr.Substring(0, 180);
								}

								tmpslipbigo += tempConstNameStr;
							}
							else
							{
								tmpslipbigo += _data.SlipBigo;
							}

							if (printSlipBigoFontSizeYn == true)
							{
								_win.Document.AddBorder(_win.Border(tmpX + 64, tmpY - 9, 180, 5, tmpslipbigo, foregroundRgb, printSlipBigoFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
							}
							else
							{
								_win.Document.AddBorder(_win.Border(tmpX + 64, tmpY - 9, 180, 5, tmpslipbigo, foregroundRgb, 11, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
							}
						}

						// IsPrintCustMemoTo places the customer memo on the lower copy, 2.5 higher
						// than the upper copy's remarks box. The lower copy has no project-remarks
						// alternative.
						if (m_receiptOptions.IsPrintCustMemoTo)
						{
							_win.Document.AddBorder(_win.Border(tmpX + 119.5, tmpY + 127.5, 65, 5, KorPad(_to.CustRemarks, 40, false), foregroundRgb, fontsz_Memo, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
						}

						// 부가세 구분
						if (m_receiptOptions.IsVatTypeView && _data.VatType >= 0)
						{
							// These are the same VAT labels as the upper copy, at the same offset
							// from the base line, so both halves carry the VAT type.
							string tmpvat = string.Empty;

							switch (_data.VatType)
							{
								case 0:
									tmpvat = "면세";
									//부가세 구분
									_win.Document.AddBorder(_win.Border(tmpX + 133, tmpY - 5, 30, 5, tmpvat, foregroundRgb, 11, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
									break;
								case 1:
									tmpvat = "부가세 포함";
									//부가세 구분
									_win.Document.AddBorder(_win.Border(tmpX + 133, tmpY - 5, 30, 5, tmpvat, foregroundRgb, 11, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
									break;
								case 2:
									tmpvat = "부가세 별도";
									//부가세 구분
									_win.Document.AddBorder(_win.Border(tmpX + 133, tmpY - 5, 30, 5, tmpvat, foregroundRgb, 11, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
									break;
								case 3:
									tmpvat = "영세";
									//부가세 구분
									_win.Document.AddBorder(_win.Border(tmpX + 133, tmpY - 5, 30, 5, tmpvat, foregroundRgb, 11, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
									break;
								default:
									break;
							}
						}

						// 거래번호 바코드
						if (GVar.ConfigDB.AddonSaleOutResult == true)
						{
							// As on the upper copy, the barcode and its number text are repeated
							// on the lower copy when the add-on is on.
							BarcodeWriter barcodeWriter = new BarcodeWriter();
							barcodeWriter.Options = new ZXing.QrCode.QrCodeEncodingOptions
							{
								Width = 300,
								Height = 120,
								Margin = 1,
								PureBarcode = true
							};

							// 바코드 형식: CODE 128
							barcodeWriter.Format = ZXing.BarcodeFormat.CODE_128;
							var barcodeBitmap = barcodeWriter.Write(_data.DealnumTo.ToString());

							_win.Document.AddBorder(_win.Border(tmpX + 135, tmpY + 125, 53, 8, "", foregroundRgb, 11, TextAlignment.Center, false, true, false, true, true, "", VerticalAlignment.Center, 0.0d, 0.0d, string.Empty, false, false, false, false, barcodeBitmap));
							_win.Document.AddBorder(_win.Border(tmpX + 110, tmpY + 128, 40, 5, _data.DealnumTo.ToString(), foregroundRgb, 15, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
						}
					}
				}
			}

			else if (top_type == 1)
			{

				Color foregroundRgb = Colors.Black;

				// Layout 1 starts from the same base point and uses the same pass and offset
				// rules, so its halves line up with layout 0.
				double tmpX = 18.5 + m_receiptOptions.marginX;
				double tmpY = 12.5 + m_receiptOptions.marginY;

				for (int i = 0; i < 2; i++)
				{
					if (i == 0 && m_receiptOptions.PrintA4HalfPaperUpDown == 2) //아래만 인쇄
					{
						continue;
					}

					if (i == 1 && m_receiptOptions.PrintA4HalfPaperUpDown == 1) //위만 인쇄
					{
						break;
					}

					if (i == 1 && m_receiptOptions.PrintA4HalfPaperUpDown != 1)
					{
						if (m_receiptOptions.PrintA4HalfPaperUpDown == 0 || _win.m_bPrintBack == false)
						{
							tmpY += 148;
						}
					}

					string pagestr = string.Format("({0}/{1})", pageIndex + 1, _data.PageCount);

					// 거래일자
					if (m_receiptOptions.IsPrintIssueDate)
					{
						// 발행날짜(a4를 절반으로 줄여서 인쇄하는 옵션)
						string sisueDate;
						// The date and deal-number text follow the same rules as in layout 0. This
						// includes the exceptions thrown for a malformed date or for a deal number
						// shorter than twelve characters.
						if (m_receiptOptions.IsFreeIssueDate)
						{
							sisueDate = m_receiptOptions.FreeIssueDate.Replace("-", string.Empty);
						}
						else
						{
							sisueDate = _data.DealdateTo.Replace("-", string.Empty);                        
                        }

						// 날짜->요일 표기
						DateTime dt = DateTime.ParseExact(sisueDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
						string dayOfWeek = string.Empty;
						if (m_receiptOptions.IsDayofweek == true)
						{
							if (dt.DayOfWeek == DayOfWeek.Monday)
							{
								dayOfWeek = "월";
							}
							else if (dt.DayOfWeek == DayOfWeek.Tuesday)
							{
								dayOfWeek = "화";
							}
							else if (dt.DayOfWeek == DayOfWeek.Wednesday)
							{
								dayOfWeek = "수";
							}
							else if (dt.DayOfWeek == DayOfWeek.Thursday)
							{
								dayOfWeek = "목";
							}
							else if (dt.DayOfWeek == DayOfWeek.Friday)
							{
								dayOfWeek = "금";
							}
							else if (dt.DayOfWeek == DayOfWeek.Saturday)
							{
								dayOfWeek = "토";
							}
							else if (dt.DayOfWeek == DayOfWeek.Sunday)
							{
								dayOfWeek = "일";
							}
						}

						string day = sisueDate.Substring(6, 2);
						sisueDate = string.Format("{0}년 {1}월", sisueDate.Substring(0, 4), sisueDate.Substring(4, 2));

						if (m_receiptOptions.IsPrintIssueDay)
						{
							sisueDate += " " + string.Format("{0}일", day);
						}

						sisueDate += " " + string.Format("{0}", dayOfWeek);

						// 거래번호
						string dealno = string.Empty;
						if (m_receiptOptions.IsPrintDealNum && !_data.DealnumTo.Equals(string.Empty))
						{
							dealno = _data.DealnumTo;
							dealno = string.Format("{0}-{1}", dealno.Substring(6, 4), dealno.Substring(10, 2));
						}

						// 발행날짜, 거래번호
						_win.Document.AddBorder(_win.Border(tmpX + 12, tmpY, 50, 8, sisueDate + "  " + dealno, foregroundRgb, 13, TextAlignment.Center, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
					}

					// 공급자(from) 회사명, 사업자번호, 대표자명, 주소, 업태, 종목
					FromInfo _from = _data.From;

					double fontsz_CompSn = m_receiptOptions.CompSnFontSize + 10;
					double fontsz_Comp = m_receiptOptions.FromFontSize + 10;
					double fontsz_Memo = m_receiptOptions.CustMemoFontSize + 10;

					// 사업자번호
					if (m_receiptOptions.IsPrintFromInfo)
					{
						_win.Document.AddBorder(_win.Border(tmpX + 12, tmpY + 8, 72.5, 8.5, _from.CompSn, foregroundRgb, fontsz_CompSn, TextAlignment.Center, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
						// 공급자(from) 사업자명, 대표자명, 주소, 업태, 종목
						_win.Document.AddBorder(_win.Border(tmpX + 12, tmpY + 16.5, 45, 8.5, KorPad(_from.CompName, 52, false), foregroundRgb, fontsz_Comp, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
						_win.Document.AddBorder(_win.Border(tmpX + 65, tmpY + 16.5, 23, 8.5, KorPad(_from.CeoName, 24, false), foregroundRgb, fontsz_Comp, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
						_win.Document.AddBorder(_win.Border(tmpX + 12, tmpY + 25, 72.5, 8.5, KorPad(_from.AddrM + " " + _from.AddrD, 84, false), foregroundRgb, fontsz_Comp, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
						_win.Document.AddBorder(_win.Border(tmpX + 12, tmpY + 33.5, 28, 8.5, KorPad(_from.BizStats, 32, false), foregroundRgb, fontsz_Comp, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
						_win.Document.AddBorder(_win.Border(tmpX + 46.0, tmpY + 33.5, 38.5, 8.5, KorPad(_from.BizItem, 44, false), foregroundRgb, fontsz_Comp, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
					}



					// 회사 직인(그리기)
					if (m_receiptOptions.IsPrintSeal)
					{
						_win.Document.AddBorder(_win.Border(tmpX + 76, tmpY + 14.75, m_receiptOptions.SealSize * 10, m_receiptOptions.SealSize * 10, m_SealPath, foregroundRgb, 14, TextAlignment.Left, false, true, false, true, true, ""));
					}

					// 공급받는자(To) 회사명, 사업자번호, 대표자명, 주소, 업태, 종목
					ToInfo _to = _data.To;

					string constNameStr = string.Empty;
					if (GVar.ConfigDB.AddonProjectManage && m_receiptOptions.IsProjectNameView)
					{
						if (GMod.GetUserConfig("ReceiptManageUC", 1).GetValue("거래명세표_프로젝트별조회", false.ToString()) == true.ToString() || GVar.Db.DbUser == "user01" || GVar.Db.DbUser == "user02" || GVar.Db.DbUser == "user03")
						{
							constNameStr = _to.ConstName;

							if (constNameStr == "(미지정)")
							{
								constNameStr = string.Empty;
							}

							// In layout 1 the project name never gets its own box. It is only
							// passed through getPrintProjectName and appended to the customer
							// name, so ProjectNamePoint has no effect here.
							constNameStr = getPrintProjectName(constNameStr);
						}
					}

					double fontsz_To = m_receiptOptions.ToFontSize + 10;

					// 사업자번호
					_win.Document.AddBorder(_win.Border(tmpX + 97.5, tmpY + 8, 85, 8.5, _to.CompSn, foregroundRgb, fontsz_CompSn, TextAlignment.Center, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
					// 공급받는자(To) 사업자명, 대표자명, 주소, 업태, 종목
					string compName = "";

					if (i == 0)
					{
						compName = m_receiptOptions.IsCustAbbreviation1 == true ? _to.CompAlias : _to.CompName;
					}
					else
					{
						compName = m_receiptOptions.IsCustAbbreviation2 == true ? _to.CompAlias : _to.CompName;
					}

					cmbcust = Int32.Parse(m_cfgForm.GetValue("거래처코드", "1"));

					string compName2 = string.Empty;
					if (m_receiptOptions.IsPrintCustCode2)
					{
						if ((m_receiptOptions.IsPrintCustCode2Supplier == 1 && i == 0) || m_receiptOptions.IsPrintCustCode2Supplier == 0)
						{
							//상단인쇄
							if (cmbcust == 0)
							{
								compName2 = _to.Code1 + " " + compName + constNameStr;
							}
							else
							{
								compName2 = _to.Code2 + " " + compName + constNameStr;
							}
						}
						else
						{
							compName2 = compName + constNameStr;
						}
					}
					else
					{
						compName2 = compName + constNameStr;
					}

					_win.Document.AddBorder(_win.Border(tmpX + 97.5, tmpY + 16.5, 45, 8.5, KorPad(compName2, 52, false), foregroundRgb, fontsz_To, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
					_win.Document.AddBorder(_win.Border(tmpX + 150.5, tmpY + 16.5, 34, 8.5, KorPad(_to.CeoName, 36, false), foregroundRgb, fontsz_To, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
					_win.Document.AddBorder(_win.Border(tmpX + 97.5, tmpY + 25, 86, 8.5, KorPad(_to.AddrM + " " + _to.AddrD.Trim(), 100, false), foregroundRgb, fontsz_To, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
					_win.Document.AddBorder(_win.Border(tmpX + 97.5, tmpY + 33.5, 30, 8.5, KorPad(_to.BizStats, 32, false), foregroundRgb, fontsz_To, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
					_win.Document.AddBorder(_win.Border(tmpX + 135.5, tmpY + 33.5, 48, 8.5, KorPad(_to.BizItem, 52, false), foregroundRgb, fontsz_To, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));




					if (_data.Sign_nidx.ToString() != "0")
					{
						_win.Document.AddBorder(_win.Border(tmpX + 180, tmpY, 8, 8, "", foregroundRgb, 14, TextAlignment.Left, false, true, false, true, true, "", VerticalAlignment.Center, 0.0d, 0.0d, _data.Sign_nidx.ToString(), false, false, false, false));
					}

					// 통장정보
					if (i == 0)
					{
						// The upper-copy footer in this layout follows layout 0's rules for the
						// account list, phones, staff, print count, print time and remarks. The
						// VAT type and barcode are not drawn in this layout.
						if (m_receiptOptions.IsA4HalfPrintBankBook)
						{
							var tmpFontSize = m_receiptOptions.BankbookFontSize + 10;
							// 공급자(보관용) / 계좌 정보
							_win.Document.AddBorder(_win.Border(tmpX + 1, tmpY - 12, 162.5, 5, _data.MultiBankAccountFullInfo, foregroundRgb, tmpFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
						}

						bool isProjectInfoPrinted = false;
						if (GVar.ConfigDB.AddonProjectManage && m_receiptOptions.IsProjectInfoView)
						{
							if (GMod.GetUserConfig("ReceiptManageUC", 1).GetValue("거래명세표_프로젝트별조회", false.ToString()) == true.ToString() || GVar.Db.DbUser == "user01" || GVar.Db.DbUser == "user02" || GVar.Db.DbUser == "user03")
							{
								// 공급받는자(보관용) /전화번호
								_win.Document.AddBorder(_win.Border(tmpX + 1, tmpY - 7, 61, 7, _to.PrintTel, foregroundRgb, m_dTelFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));

								// 하단 프로젝트 담당자
								string tmpCharge = string.Format("담당자: {0} ", _to.ConstCustChargeName);
								_win.Document.AddBorder(_win.Border(tmpX + 1, tmpY + 130, 40, 5, tmpCharge, foregroundRgb, 11, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));

								isProjectInfoPrinted = true;
							}
						}

						if (!isProjectInfoPrinted)
						{
							if (m_receiptOptions.IsPrintToTel)
							{
								if (m_receiptOptions.PrintToTelLoc == 0 || m_receiptOptions.PrintToTelLoc == 2)
								{
									// 공급받는자(보관용) /전화번호
									_win.Document.AddBorder(_win.Border(tmpX + 1, tmpY - 7, 61, 7, _to.PrintTel, foregroundRgb, m_dTelFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
								}
							}

							if (m_receiptOptions.IsPrintFromTel)
							{
								if (m_receiptOptions.PrintFromTelLoc == 1 || m_receiptOptions.PrintFromTelLoc == 2)
								{
									// 공급자(보관용)  /전화번호
									_win.Document.AddBorder(_win.Border(tmpX + 1, tmpY - 7, 61, 7, _from.PrintTel, foregroundRgb, m_dTelFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
								}
							}

							// 하단 담당자 담당자
							if (m_receiptOptions.IsPrintFromCharge)
							{
								string tmpCharge = string.Format("담당자: {0} ", _data.ChargeName);
								_win.Document.AddBorder(_win.Border(tmpX + 1, tmpY + 130, 40, 5, tmpCharge, foregroundRgb, 11, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
							}
						}

						// 하단 인쇄횟수
						if (IsBizMode == BizMode.SALE)
						{
							if (GVar.Db.DbUser == "user04" || GVar.Db.DbUser == "user05" || GVar.Db.DbUser == "user06")
							{
								string printCountFormat = "인쇄횟수 : {0}";
								int printCount = _data.Print_Cnt + 1;
								string tmpPrintCount = string.Format(printCountFormat, printCount.ToString());
								_win.Document.AddBorder(_win.Border(tmpX + 160, tmpY + 130, 20, 5, tmpPrintCount, foregroundRgb, 11, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
							}
						}

						// 하단 인쇄시간 노출
						if (m_receiptOptions.IsPrintA4HalfIssueDateTime)
						{
							string tmpdt = string.Format("출력: {0:MM/dd HH:mm}", DateTime.Now);
							_win.Document.AddBorder(_win.Border(tmpX + 70, tmpY + 130, 44.5, 5, tmpdt, foregroundRgb, 11, TextAlignment.Center, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
						}

						bool isConstRemarksPrinted = false;
						if (GVar.ConfigDB.AddonProjectManage && m_receiptOptions.IsProjectInfoView)
						{
							if (GMod.GetUserConfig("ReceiptManageUC", 1).GetValue("거래명세표_프로젝트별조회", false.ToString()) == true.ToString() || GVar.Db.DbUser == "user01" || GVar.Db.DbUser == "user02" || GVar.Db.DbUser == "user03")
							{
								// 하단 프로젝트 비고 출력
								_win.Document.AddBorder(_win.Border(tmpX + 119.5, tmpY + 130, 65, 5, KorPad(_to.ConstRemarks, 40, false), foregroundRgb, 11, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));

								isConstRemarksPrinted = true;
							}
						}

						if (!isConstRemarksPrinted && m_receiptOptions.IsPrintCustMemo)
						{
							// 하단 거래처 비고 출력
							_win.Document.AddBorder(_win.Border(tmpX + 119.5, tmpY + 130, 65, 5, KorPad(_to.CustRemarks, 40, false), foregroundRgb, fontsz_Memo, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
						}

						// Layout 1 prints the upper-copy note in a box 180 wide rather than 100.
						// It also chooses the font size from the note's length.
						if (m_receiptOptions.IsPrintSlipBigo)
						{
							string tmpslipbigo = string.Empty;

							bool printSlipBigoFontSizeYn = m_receiptOptions.SlipBigoFontSizeYn;
							double printSlipBigoFontSize = m_receiptOptions.SlipBigoFontSize + 10;

							if (_data.SlipBigo.Split('\n').Length != 0)
							{
								string tempConstNameStr = string.Empty;

								// Here the joined note is cut to 62 characters after each line is
								// added and then to 60 once more. The printed note therefore never
								// exceeds 60 characters; for example, a 75-character note prints
								// its first 60.
								for (int j = 0; j < _data.SlipBigo.Split('\n').Length; j++)
								{
									if (j == _data.SlipBigo.Split('\n').Length - 1)
									{
										tempConstNameStr += _data.SlipBigo.Split('\n')[j];
									}
									else
									{
										tempConstNameStr += _data.SlipBigo.Split('\n')[j].TrimEnd('\r');
									}

									if (tempConstNameStr.Length >= 62)
									{
										tempConstNameStr = tempConstNameStr.Substring(0, 62);
									}
								}

								if (tempConstNameStr.Length >= 60)
								{
									tempConstNameStr = tempConstNameStr.Substring(0, 60);
								}

								tmpslipbigo += tempConstNameStr;
							}
							else
							{
								tmpslipbigo += _data.SlipBigo;
							}

							// A4 비고 길이가 길면 자동으로 작은 글씨
							if (printSlipBigoFontSizeYn == true)
							{
								// An empty note still adds a box: a "." at size 1, placed at x+150
								// instead of the note's usual x+64.
								if (tmpslipbigo.Length == 0)
								{
									_win.Document.AddBorder(_win.Border(tmpX + 150, tmpY - 9, 180, 5, ".", foregroundRgb, 1, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
								}
								else
								{
									_win.Document.AddBorder(_win.Border(tmpX + 64, tmpY - 9, 180, 5, tmpslipbigo, foregroundRgb, printSlipBigoFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
								}
							}
							else
							{
								// Without the fixed-size option, the size depends on length. More
								// than 30 characters prints at 10, zero characters gives the tiny
								// "." box, and 1 to 30 characters print at 11. A 45-character note
								// therefore drops to size 10.
								if (tmpslipbigo.Length > 30)
								{
									_win.Document.AddBorder(_win.Border(tmpX + 64, tmpY - 9, 180, 5, tmpslipbigo, foregroundRgb, 10, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
								}
								else if (tmpslipbigo.Length == 0)
								{
									_win.Document.AddBorder(_win.Border(tmpX + 150, tmpY - 9, 180, 5, ".", foregroundRgb, 1, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
								}
								else
								{
									_win.Document.AddBorder(_win.Border(tmpX + 64, tmpY - 9, 180, 5, tmpslipbigo, foregroundRgb, 11, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
								}
							}
						}
					}
					else
					{
						// The lower copy of layout 1 builds the same combined staff and account
						// line as the lower copy of layout 0.
						string bankAccount = string.Empty;
						if (m_receiptOptions.IsPrintToCharge)
						{
							bankAccount = string.Format("담당자: {0} ", _data.ChargeName);
						}

						if (m_receiptOptions.IsCustBankBook && _data.To.CustBankBook != string.Empty)
						{
							bankAccount += string.Format("{0} ", _data.To.CustBankBook);
						}
						else if (m_receiptOptions.IsPrintBankbook)
						{
							if (m_receiptOptions.IsPrintToCharge)
							{
								bankAccount += string.Format(" {0} ", _data.MultiBankAccountFullInfo);
							}
							else
							{
								bankAccount += string.Format("{0} ", _data.MultiBankAccountFullInfo);
							}
						}

						var tmpFontSize = m_receiptOptions.BankbookFontSize + 10;

						// 공급자(보관용) / 계좌 정보
						_win.Document.AddBorder(_win.Border(tmpX + 1, tmpY - 12, 162.5, 5, bankAccount, foregroundRgb, tmpFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));

						if (m_receiptOptions.IsPrintFromTel)
						{
							if (m_receiptOptions.PrintFromTelLoc == 0 || m_receiptOptions.PrintFromTelLoc == 2)
							{
								// 공급자(보관용)  /전화번호
								_win.Document.AddBorder(_win.Border(tmpX + 1, tmpY - 7, 61, 7, _from.PrintTel, foregroundRgb, m_dTelFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
							}
						}

						if (m_receiptOptions.IsPrintToTel)
						{
							if (m_receiptOptions.PrintToTelLoc == 1 || m_receiptOptions.PrintToTelLoc == 2)
							{
								// 공급받는자(보관용) /전화번호
								_win.Document.AddBorder(_win.Border(tmpX + 1, tmpY - 7, 61, 7, _to.PrintTel, foregroundRgb, m_dTelFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
							}
						}

						if (m_receiptOptions.IsPrintSlipBigo)
						{
							string tmpslipbigo = string.Empty;

							bool printSlipBigoFontSizeYn = m_receiptOptions.SlipBigoFontSizeYn;
							double printSlipBigoFontSize = m_receiptOptions.SlipBigoFontSize + 10;

							if (_data.SlipBigo.Split('\n').Length != 0)
							{
								string tempConstNameStr = string.Empty;
								for (int j = 0; j < _data.SlipBigo.Split('\n').Length; j++)
								{
									if (j == _data.SlipBigo.Split('\n').Length - 1)
									{
										tempConstNameStr += _data.SlipBigo.Split('\n')[j];
									}
									else
									{
										tempConstNameStr += _data.SlipBigo.Split('\n')[j].TrimEnd('\r');
									}
								}

								// Lower-copy notes in this layout keep at most 60 characters
								// instead of layout 0's 180, although the box is still 180 wide.
								if (tempConstNameStr.Length >= 60)
								{
									tempConstNameStr = tempConstNameStr.Substring(0, 60);
								}

								tmpslipbigo += tempConstNameStr;
							}
							else
							{
								tmpslipbigo += _data.SlipBigo;
							}

							// A4 비고 길이가 길면 자동으로 작은 글씨
							if (printSlipBigoFontSizeYn == true)
							{
								_win.Document.AddBorder(_win.Border(tmpX + 64, tmpY - 9, 180, 5, tmpslipbigo, foregroundRgb, printSlipBigoFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
							}
							else
							{
								// This uses the same length rule as the upper copy, except that an
								// empty note prints as an empty box at size 11 rather than the "."
								// marker.
								if (tmpslipbigo.Length > 30)
								{
									_win.Document.AddBorder(_win.Border(tmpX + 64, tmpY - 9, 180, 5, tmpslipbigo, foregroundRgb, 10, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
								}
								else
								{
									_win.Document.AddBorder(_win.Border(tmpX + 64, tmpY - 9, 180, 5, tmpslipbigo, foregroundRgb, 11, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, ""));
								}
							}
						}

						// As in layout 0, the customer memo on the lower copy depends only on
						// IsPrintCustMemoTo.
						if (m_receiptOptions.IsPrintCustMemoTo)
						{
							_win.Document.AddBorder(_win.Border(tmpX + 119.5, tmpY + 127.5, 65, 5, KorPad(_to.CustRemarks, 40, false), foregroundRgb, fontsz_Memo, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true, ""));
						}
					}
				}
			}
		}
		#endregion
	}
}
