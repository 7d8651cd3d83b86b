/*
 * Draws the totals band at the bottom of an A4 transaction statement into the preview window's
 * document, in one of two layouts chosen by bottom_type (0 or 1). Both layouts first decide
 * whether this page gets totals at all. They then build a currency prefix, decide whether
 * receivables print, and add one bordered, right-aligned box per amount at fixed offsets from the
 * receipt-option margins. Amounts are rounded with the configured decimal count and passed through
 * the window's SetComma. Layout 0 also places a project name box. Layout 1 adds a grand total that
 * includes prior receivables, and a received total.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Media;

namespace J3Main.BaseClasses {
    public partial class ReceiptPrint {

        /// <summary>
        /// A4 용지의 왼쪽, 하단을 나누어 프린트하는 형식
        /// </summary>
        /// <param name="_win">미리보기 윈도우</param>
        /// <param name="_data">출력 정보</param>
        /// <param name="pageIndex">페이지 인덱스</param>
        /// <param name="bottom_type">왼쪽(0), 하단(1)</param>
        private void ReceiptPrintA4AllBottom(PrintPreviewWindow _win, PrintData _data, int pageIndex, int bottom_type) {

            // Any bottom_type other than 0 or 1 draws nothing. Both branches use the same origin,
            // x = 13 + marginX and y = 25 + marginY, so with zero margins the amount row sits at y
            // 270.5 and the upper text row at 265.
            if(bottom_type == 0) {
                Color fontColor = Colors.Black;
                double x = 13 + this.m_receiptOptions.marginX;
                double y = 25 + this.m_receiptOptions.marginY;

                // 합계금액
                if(this.m_receiptOptions.IsPrintTotalAmount) {
                    // 페이지 합계
                    if(this.m_receiptOptions.PrintTotalAmountType == 0 && pageIndex != 0) {
                        // PrintTotalAmountType 0 keeps totals on the first page only. This return
                        // leaves the whole method, so it also skips the project name box further
                        // down.
                        return;
                    } else if(this.m_receiptOptions.PrintTotalAmountType == 1 && pageIndex != _data.PageCount - 1) {
                        // PrintTotalAmountType 1 keeps totals on the last page only: with
                        // PageCount 3, only pageIndex 2 continues. Any other type value prints
                        // totals on every page.
                        return;
                    }
                    string unit = string.Empty;

                    // A customer-specific currency unit is looked up only for a positive customer
                    // code. A code that converts to 0 or less falls through to the fixed unit from
                    // the options.
                    int ccd = GMod.ConvertToInt(_data.To.Code);
                    if(this.m_receiptOptions.UnitCust && ccd > 0) {
                        string sql = "SELECT currency_unit FROM customers where code=" + ccd.ToString();
                        // The value read from the customers table is used as is, without the
                        // trailing space that the option unit gets.
                        unit = GVar.Db.ExecuteScalar(sql, false);
                    } else if(!this.m_receiptOptions.Unit.TrimEnd().Equals(string.Empty)) {
                        // A unit option of "원" becomes the prefix "원 ", so each amount reads "원 "
                        // followed by the formatted number. A blank or all-space option leaves the
                        // prefix empty.
                        unit = this.m_receiptOptions.Unit.TrimEnd() + " ";
                    }

                    // iPrintReceivableType on the print data overrides the global option: 1 forces
                    // receivables on, 2 forces them off, and any other value defers to
                    // IsPrintReceivable.
                    bool _isPrintReceivable;
                    // 출력 형태에 매출(외상/현금)출력 체크 여부, BizMode 세팅
                    if(_data.iPrintReceivableType == 1) {   // 출력
                        _isPrintReceivable = true;
                    } else if(_data.iPrintReceivableType == 2) {    // 미출력
                        _isPrintReceivable = false;
                    } else {    // 미지정(전역 출력 옵션에 따름.)
                        _isPrintReceivable = this.m_receiptOptions.IsPrintReceivable;
                    }
                    bool _isPrintBeforeReceivable = this.m_receiptOptions.IsPrintBeforeReceivable;

                    // 합계 출력                    
                    if(this.m_receiptOptions.IsShowZeroAmount || _data.Total.Amount + _data.Total.Vat != 0d) {
                        if(IsBizMode != BizMode.BUY || GVar.Auth.IsShowBuyPrice) {
                            string total = unit;
                            // Rounding is away from zero at OptAmtDecNum digits, so with 0 digits
                            // 1234.5 becomes 1235 before it reaches SetComma.
                            total += _win.SetComma(Math.Round((_data.Total.Amount + _data.Total.Vat), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                            if(GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1) {
                                // When the AddonBrinelix1937Yn add-on is on and the customer's
                                // NoPrintAmt is 1, the text is blanked but the bordered box is
                                // still drawn. The same masking repeats for every amount below.
                                total = string.Empty;
                            }
                            _win.Document.AddBorder(_win.Border(80 + x, 245.5 + y, 30, 8.5, total, Colors.Black,
                                this.m_receiptOptions.BottomFontSize, TextAlignment.Right, true, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                        }
                    }

                    // Supply price and VAT share the total's row, to its left: x offsets 12 and
                    // 47.5, against 80 for the total.
                    if(this.m_receiptOptions.IsPrintSupplyPriceVat) {
                        if(IsBizMode != BizMode.BUY || GVar.Auth.IsShowBuyPrice) {
                            // 공급가액 출력
                            if(this.m_receiptOptions.IsShowZeroAmount || _data.Total.Amount != 0d) {
                                string supplyPriceTotal = unit + _win.SetComma(Math.Round(_data.Total.Amount, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                if(GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1) {
                                    supplyPriceTotal = string.Empty;
                                }
                                _win.Document.AddBorder(_win.Border(12 + x, 245.5 + y, 28.5, 8.5, supplyPriceTotal, Colors.Black,
                                    this.m_receiptOptions.BottomFontSize, TextAlignment.Right, true, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                            }
                            // 부가세 출력
                            if(this.m_receiptOptions.IsShowZeroAmount || _data.Total.Vat != 0d) {
                                if(IsBizMode != BizMode.BUY || GVar.Auth.IsShowBuyPrice) {
                                    string vat = unit + _win.SetComma(Math.Round(_data.Total.Vat, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                    if(GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1) {
                                        vat = string.Empty;
                                    }
                                    _win.Document.AddBorder(_win.Border(47.5 + x, 245.5 + y, 26, 8.5, vat, Colors.Black,
                                        this.m_receiptOptions.BottomFontSize, TextAlignment.Right, true, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                                }
                            }
                        }
                    }

                    // 전미수출력
                    if(_isPrintReceivable && IsBizMode == BizMode.SALE) { // 영업모드가 Sales일 때만 출력하게 제어
                        // Receivables print only in sales mode. The prior receivable goes on the
                        // upper row at y 240, left aligned with its own label, while the current
                        // amount goes into the amount row at x 120.
                        if(this.m_receiptOptions.IsShowZeroAmount || _data.Total.BeforeRecvbl != 0d) {
                            if(_isPrintBeforeReceivable) {
                                string beforeRecvbl = "전미수: " + unit + _win.SetComma(Math.Round(_data.Total.BeforeRecvbl, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                if(GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1) {
                                    beforeRecvbl = string.Empty;
                                }
                                _win.Document.AddBorder(_win.Border(14.5 + x, 240 + y, 55, 5, beforeRecvbl,
                                    Colors.Black,
                                    this.m_receiptOptions.BottomFontSize, TextAlignment.Left, true, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                            }
                        }
                        // 금회 매출금액
                        if(this.m_receiptOptions.IsShowZeroAmount || _data.Total.Recvbl != 0d) {
                            string weekRecvbl = unit + _win.SetComma(Math.Round(_data.Total.Recvbl, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                            if(GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1) {
                                weekRecvbl = string.Empty;
                            }
                            _win.Document.AddBorder(_win.Border(120 + x, 245.5 + y, 25, 8.5, weekRecvbl, Colors.Black, this.m_receiptOptions.BottomFontSize,
                                TextAlignment.Right, true, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                        }
                    }
                    // 포인트
                    if(this.m_receiptOptions.IsPrintPoint && GVar.ConfigDB.AddonPointManage) {
                        // Points use the fixed #,##0 pattern rather than OptAmtDecNum, so 12345
                        // shows as 12,345. This line shares the upper row with the prior
                        // receivable, starting at x 70.5.
                        string strPoint = string.Format("[포인트] 적립:{0} 사용:{1} 잔여:{2}", _data.Total.SavePoint.ToString("#,##0"), _data.Total.UsePoint.ToString("#,##0"), _data.Total.CurPont.ToString("#,##0"));
                        _win.Document.AddBorder(_win.Border(70.5 + x, 240 + y, 113, 5, strPoint, Colors.Black, this.m_receiptOptions.BottomFontSize, TextAlignment.Left, true, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                    }
                }

                ToInfo projectInfo = _data.To;

                string prjName = string.Empty;
                // 프로필트별 조회를 보이게 할지를 확인 / 거래명세서 - 옵션제어
                if(GVar.ConfigDB.AddonProjectManage && this.m_receiptOptions.IsProjectNameView && this.m_receiptOptions.ProjectNamePoint == 0) {
                    // The project name is filled only when project management, the view option and
                    // ProjectNamePoint 0 all hold. Even then, the ReceiptManageUC user setting
                    // must equal the string "True", or the database user must be one of the three
                    // listed accounts.
                    if(GMod.GetUserConfig("ReceiptManageUC", 1).GetValue("거래명세표_프로젝트별조회", false.ToString()) == true.ToString() ||
                        GVar.Db.DbUser == "demo_user1" || GVar.Db.DbUser == "demo_user2" || GVar.Db.DbUser == "demo_user3") {
                        prjName = projectInfo.ConstName;
                        // The placeholder "(미지정)" is cleared, so an unassigned project prints an
                        // empty box.
                        if(prjName == "(미지정)") {
                            prjName = string.Empty;
                        }
                    } else {
                        prjName = string.Empty;
                    }
                }
                // The length test counts bytes in the system default encoding, where a multibyte
                // Korean character counts as more than one. Names over 19 bytes go through KorPad
                // with width 45 at a fixed font size of 10 instead of the option font size.
                if(Encoding.Default.GetByteCount(prjName) > 19) {
                    _win.Document.AddBorder(_win.Border(154 + x, 245.5 + y, 30, 8, KorPad(prjName, 45, false), Colors.Black, 10,
                        TextAlignment.Center, true, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                } else {
                    // Short names, including the empty string, are drawn into the same rectangle
                    // twice. The two calls differ only in the bold flag, the second always being
                    // bold.
                    _win.Document.AddBorder(_win.Border(154 + x, 245.5 + y, 30, 8, prjName, Colors.Black, this.m_receiptOptions.BottomFontSize
                    , TextAlignment.Center, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, "", VerticalAlignment.Center, 0, 0, "0"));

                    // 프로젝트명 회색테두리
                    _win.Document.AddBorder(_win.Border(154 + x, 245.5 + y, 30, 8, prjName, Colors.Black, this.m_receiptOptions.BottomFontSize
                    , TextAlignment.Center, true, false, false, false, true, "", VerticalAlignment.Center, 0, 0, "0"));
                }
            } else if(bottom_type == 1) {
                // Layout 1 repeats the page filter, unit and receivable logic of layout 0; only
                // the boxes and their positions differ.
                Color fontColor = Colors.Black;
                double x = 13 + this.m_receiptOptions.marginX;
                double y = 25 + this.m_receiptOptions.marginY;

                // 합계금액
                if(this.m_receiptOptions.IsPrintTotalAmount) {
                    // 페이지 합계
                    if(this.m_receiptOptions.PrintTotalAmountType == 0 && pageIndex != 0) {
                        // Returning here also suppresses the point line, even though that block
                        // sits outside the IsPrintTotalAmount check.
                        return;
                    } else if(this.m_receiptOptions.PrintTotalAmountType == 1 && pageIndex != _data.PageCount - 1) {
                        return;
                    }

                    string unit = string.Empty;
                    int ccd = GMod.ConvertToInt(_data.To.Code);
                    if(this.m_receiptOptions.UnitCust && ccd > 0) {
                        string sql = "SELECT currency_unit FROM customers where code=" + ccd.ToString();
                        unit = GVar.Db.ExecuteScalar(sql, false);
                    } else if(!this.m_receiptOptions.Unit.TrimEnd().Equals(string.Empty)) {
                        unit = this.m_receiptOptions.Unit.TrimEnd() + " ";
                    }


                    bool _isPrintReceivable;
                    // 출력 형태에 매출(외상/현금)출력 체크 여부, BizMode 세팅
                    if(_data.iPrintReceivableType == 1) {   // 출력
                        _isPrintReceivable = true;
                    } else if(_data.iPrintReceivableType == 2) {    // 미출력
                        _isPrintReceivable = false;
                    } else {    // 미지정
                        _isPrintReceivable = this.m_receiptOptions.IsPrintReceivable;
                    }
                    bool _isPrintBeforeReceivable = this.m_receiptOptions.IsPrintBeforeReceivable;

                    #region 총 합계
                    // In this layout the statement total (supply plus VAT) sits at x 50.
                    if(this.m_receiptOptions.IsShowZeroAmount || (_data.Total.Amount + _data.Total.Vat) != 0d) {
                        if(IsBizMode != BizMode.BUY || GVar.Auth.IsShowBuyPrice) {
                            string total = unit;
                            total += _win.SetComma(Math.Round((_data.Total.Amount + _data.Total.Vat), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                            if(GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1) {
                                total = string.Empty;
                            }
                            _win.Document.AddBorder(_win.Border(50 + x, 245.5 + y, 27, 8.5, total, Colors.Black,
                                this.m_receiptOptions.BottomFontSize, TextAlignment.Right, true, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                        }
                    }
                    #endregion

                    #region 총금액
                    // The grand total adds the prior receivable: supply 1000, VAT 100 and prior
                    // 500 sum to 1600 before formatting. The box shows even when supply and VAT
                    // are zero, as long as the prior balance is not.
                    if(this.m_receiptOptions.IsShowZeroAmount || (_data.Total.Amount + _data.Total.Vat + _data.Total.BeforeRecvbl) != 0d) {
                        if(IsBizMode != BizMode.BUY || GVar.Auth.IsShowBuyPrice) {
                            string total = unit;
                            total += _win.SetComma(Math.Round((_data.Total.Amount + _data.Total.Vat + _data.Total.BeforeRecvbl), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                            if(GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1) {
                                total = string.Empty;
                            }
                            _win.Document.AddBorder(_win.Border(82 + x, 245.5 + y, 30.5, 8.5, total, Colors.Black,
                                this.m_receiptOptions.BottomFontSize, TextAlignment.Right, true, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                        }
                    }
                    #endregion

                    #region 총입금
                    // The received total is not gated by buy mode or by the receivable flags; only
                    // the zero rule and the masking apply to it.
                    if(this.m_receiptOptions.IsShowZeroAmount || _data.Total.ReceiveTotal != 0d) {
                        string receiveTotal = unit + _win.SetComma(Math.Round(_data.Total.ReceiveTotal, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                        if(GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1) {
                            receiveTotal = string.Empty;
                        }
                        _win.Document.AddBorder(_win.Border(116 + x, 245.5 + y, 30, 8.5, receiveTotal, Colors.Black,
                            this.m_receiptOptions.BottomFontSize, TextAlignment.Right, true, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                    }
                    #endregion

                    // 전미수출력
                    if(_isPrintReceivable && IsBizMode == BizMode.SALE) { // 영업모드가 Sales일 때만 출력하게 제어
                        if(this.m_receiptOptions.IsShowZeroAmount || _data.Total.BeforeRecvbl != 0d) {
                            if(_isPrintBeforeReceivable) {
                                // Unlike layout 0, the prior receivable here is an unlabelled,
                                // right-aligned amount in the amount row at x 15. The masking test
                                // is written inline as a conditional.
                                _win.Document.AddBorder(_win.Border(15 + x, 245.5 + y, 25.5, 8.5, (GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1) ? string.Empty : unit + _win.SetComma(Math.Round(_data.Total.BeforeRecvbl, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString()), Colors.Black, this.m_receiptOptions.BottomFontSize,
                                TextAlignment.Right, true, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                            }
                        }
                        // 금회 매출금액
                        if(this.m_receiptOptions.IsShowZeroAmount || _data.Total.Recvbl != 0d) {
                            // The current amount takes the rightmost box at x 156.5, the position
                            // where layout 0 keeps its project name.
                            _win.Document.AddBorder(_win.Border(156.5 + x, 245.5 + y, 26.5, 8.5, (GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1) ? string.Empty : unit + _win.SetComma(Math.Round(_data.Total.Recvbl, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString()), Colors.Black, this.m_receiptOptions.BottomFontSize,
                                TextAlignment.Right, true, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                        }
                    }
                }
                // 포인트
                if(this.m_receiptOptions.IsPrintPoint && GVar.ConfigDB.AddonPointManage) {
                    // Here the point line starts at x 14.5 on the upper row, the position that
                    // layout 0 gives the prior receivable.
                    string strPoint = string.Format("[포인트] 적립:{0} 사용:{1} 잔여:{2}", _data.Total.SavePoint.ToString("#,##0"), _data.Total.UsePoint.ToString("#,##0"), _data.Total.CurPont.ToString("#,##0"));
                    _win.Document.AddBorder(_win.Border(14.5 + x, 240 + y, 113, 5, strPoint, Colors.Black, this.m_receiptOptions.BottomFontSize, TextAlignment.Left, true, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                }
            }
        }
    }
}
