using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using MjWpfForms;
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Media;

namespace J3Main.BaseClasses {
    public partial class ReceiptPrint {
		/// <summary>
		/// Draws one page of a half-A4 statement and returns the index just past the last product
		/// drawn, so the caller can start the next page there. If _startIndex is already at or past
		/// the end of ProductList, nothing is drawn in the loop and 0 is returned.
		/// _productLineNumber is the number of rows in the product area: 7 means double-height
		/// rows, any other value uses single-height rows.
		/// </summary>
		private int ReceiptPrintA4HalfProduct(PrintPreviewWindow _win, PrintData _data, int _pageIndex, int _startIndex, int _lastIndex, int _productLineNumber = 15) {
			Color black = Colors.Black;
			// num and num2 are the page origin in document units, shifted by the user's margins.
			// Every cell below is placed relative to these two values.
			double num = 18.5 + this.m_receiptOptions.marginX;
			double num2 = 12.5 + this.m_receiptOptions.marginY;
			double prodNameFontSize = this.m_receiptOptions.ProdNameFontSize;
			// num3 holds the return value. It is set after each product row, so it ends up one
			// past the last product actually placed on this page.
			int num3 = 0;
			int num4 = 0;
			// num4 is the page that gets the notice, memo and tax totals: the last page when
			// IsLastPageUseNoticeView is set, otherwise the first page (0).
			if (this.m_receiptOptions.IsLastPageUseNoticeView) {
				num4 = _lastIndex;
			}
			else {
				num4 = 0;
			}
			// num5 is a row index on this page, counted from 0. When the notice or
			// totals go on this page, the product loop stops after row num5 so the bottom rows
			// stay free for them.
			int num5 = 11;
			bool flag = false;
			double num6 = 0.0;
			// In 7-line mode each row is twice as tall (8.5 instead of 4.25), fewer products fit
			// before the notice (up to index 5), and the cells are drawn with flag set.
			if (_productLineNumber == 7) {
				num6 = 8.5;
				num5 = 5;
				flag = true;
			}
			else {
				num6 = 4.25;
			}
			// When the notice and the customer memo are both printed, they take three more rows,
			// so the product cut-off index moves up by 3.
			if (GVar.ConfigDB.AddonMarsaYn && this.m_receiptOptions.IsUseNotice && this.m_receiptOptions.Notice.Length > 0 && this.m_receiptOptions.IsUseNote_Brameza && _data.To.CustMemo2.Length > 0) {
				num5 -= 3;
			}
			// i = 0 is the upper half of the A4 sheet and i = 1 is the lower half. The same
			// products are drawn in both halves, giving two copies per sheet.
			for (int i = 0; i < 2; i++) {
				// PrintA4HalfPaperUpDown: 2 skips the upper half, 1 prints only the upper half,
				// and any other value prints both halves.
				if (i != 0 || this.m_receiptOptions.PrintA4HalfPaperUpDown != 2) {
					if (i == 1 && this.m_receiptOptions.PrintA4HalfPaperUpDown == 1) {
						break;
					}
					if (i == 1 && this.m_receiptOptions.PrintA4HalfPaperUpDown != 1) {
						// The lower half is moved down by 148, half of A4's 297 height. In mode 2
						// with m_bPrintBack set, it is drawn at the upper position instead. num2
						// is shifted only once because i == 1 happens once.
						if (this.m_receiptOptions.PrintA4HalfPaperUpDown == 0 || !_win.m_bPrintBack) {
							num2 += 148.0;
						}
					}
					// Product rows start 50.5 below the top of the half, under the header area.
					// The remaining-row count further down is measured from this same start.
					double num7 = num2 + 50.5;
					string text = string.Empty;
					// num8 counts the rows drawn in this half. It stops the loop after
					// _productLineNumber rows.
					int num8 = 0;
					int num9;
					for (int j = _startIndex; j < _data.ProductList.Count; j++) {
						ProductInfo productInfo = _data.ProductList[j];
						// color is the colour for the quantity and amount of this row. black is
						// the colour for the rest of the row; despite its name, it can be red for
						// one row and is reset to black after the row is drawn.
						Color color = black;
						// A negative quantity marks a return line. With ReturnColorType 0 the
						// whole row turns red; with other types only the cells drawn with color
						// turn red.
						if (productInfo.Qty < 0.0 && this.m_receiptOptions.IsReturnColor) {
							color = Colors.Red;
							if (this.m_receiptOptions.ReturnColorType == 0) {
								black = Colors.Red;
							}
						}
						else {
							black = Colors.Black;
							color = Colors.Black;
						}
						if (GVar.ConfigDB.AddonMelsavia) {
							if (productInfo.Code == 1 && productInfo.Name == "사용마일리지") {
								black = Colors.Red;
							}
						}
						// Builds the name cell text in this order: optional sequence number,
						// optional deal date, optional barcode, then the name. The tax mark is put
						// in front of all of these.
						string str = string.Empty;
						if (this.m_receiptOptions.IsPrintDealSeq) {
							// The sequence number is the 1-based index in the whole product list,
							// not the row on this page, so numbering carries across pages. For
							// example, j = 15 prints "16 ".
							str += string.Format("{0:00} ", j + 1);
						}
						// The deal date is added per line only when the statement covers more than
						// one date, or for the listed database users.
						if ((this.m_receiptOptions.IsPrintDealdate && !_data.DealdateFrom.Equals(_data.DealdateTo)) || (this.m_receiptOptions.IsPrintDealdate && (GVar.Db.DbUser == "sample_user1" || GVar.Db.DbUser == "sample_user2"))) {
							string pNTDEALDATE = string.Empty;
							getPntDealDate(ref text, ref pNTDEALDATE, ref str, ref productInfo, this.m_receiptOptions.IsAllDealdate);
						}
						if (this.m_receiptOptions.IsPrintBarcode && !productInfo.Barcode.Equals(string.Empty)) {
							// Barcode type 4 in 7-line mode renders a real barcode image into the
							// tall row. Otherwise the barcode is printed as text in front of the
							// name.
							if (this.m_receiptOptions.PrintBarcodeType == 4 && _productLineNumber == 7) {
								XtraReport xtraReport = null;
								string text2 = string.Empty;
								xtraReport = new J3Main.BaseClasses.Report.BarCodePrint_Receipt(this.m_db.GetDataTable("SELECT 1 as num, name as name_1, pce_bcode1 as pce_bcode_1 FROM product_m WHERE code = " + productInfo.Code.ToString(), true, false), 0);
								// The image is written to a BarcodeImages folder under the
								// application directory, named by product code. The same file is
								// rewritten each time that product is printed.
								text2 = AppDomain.CurrentDomain.BaseDirectory + "BarcodeImages\\";
								// If the folder cannot be created, the error is only written to
								// the console and the export below is still attempted.
								try {
									System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(text2);
									directoryInfo.Create();
								}
								catch (Exception ex) {
									Console.WriteLine(ex.Message);
								}
								text2 = text2 + productInfo.Code.ToString() + ".png";
								xtraReport.ExportToImage(text2);
								// The image is placed at num - 75.3 and num7 / 2.0. These are the
								// values the image helper takes, so they do not follow the same
								// coordinates as the border cells.
								_win.Document.AddImage(_win.Image(num - 75.3, num7 / 2.0 + 0.1, 300.0, 6.0, text2, black, 14.0, TextAlignment.Left, false, true, false, true, true));
								_win.Document.AddBorder(_win.Border(num + 1.0, num7 + 5.3, 300.0, 4.0, productInfo.Barcode_Only.ToString(), black, 8.0, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else {
								str += string.Format("{0} ", productInfo.Barcode);
							}
						}
						str += string.Format("{0}", productInfo.Name);
						if (this.m_receiptOptions.IsTaxProductMark) {
							if (productInfo.Tax_type == 0) {
								// Products with Tax_type 0 get a "* " prefix. All other products
								// get two spaces so their names stay aligned with the marked ones.
								str = "* " + str;
							}
							else {
								str = "  " + str;
							}
						}
						// str2 is the spec text, optionally followed by the product remarks. It is
						// printed in the upper copy only when IsPrintFromNorm is set, and in the
						// lower copy only when IsPrintToNorm is set.
						string str2 = productInfo.Norm;
						if (this.m_receiptOptions.IsPrintNormSideRemarks) {
							str2 += string.Format(" {0}", productInfo.PRemarks);
						}
						double normLen = this.m_receiptOptions.NormLen;
						// The name column is 79 wide minus the spec column width. For example,
						// NormLen 25 gives 54 for the name and 25 for the spec, which starts at
						// num + 54 + 1.
						double num10 = 79.0 - normLen;
						// For these database users the name cell is widened to 400, so in this
						// branch the spec cell is placed far to the right.
						if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "prilalin1981") {
							num10 = 400.0;
						}
						// With a split spec or lot column, the name and the spec/lot go into
						// separate cells. Otherwise the spec is added to the name in brackets.
						if (this.m_receiptOptions.IsProdSplitNorm || this.m_receiptOptions.IsProdLot_Cp2201) {
							// In the lot variant the spec text is added to the name, and the lot
							// number takes the spec column.
							if (this.m_receiptOptions.IsProdLot_Cp2201 && GVar.ConfigDB.AddonCp2201Yn) {
								string text3 = string.Empty;
								if (i == 0 && this.m_receiptOptions.IsPrintFromNorm && !str2.Equals(string.Empty)) {
									text3 = str2;
								}
								if (i == 1 && this.m_receiptOptions.IsPrintToNorm && !str2.Equals(string.Empty)) {
									text3 = str2;
								}
								if (_productLineNumber == 7) {
									// With a barcode image in the row, the name cell starts at
									// +36, to the right of the image, and is cut shorter (24
									// instead of 60).
									if (this.m_receiptOptions.PrintBarcodeType == 4 && _productLineNumber == 7 && this.m_receiptOptions.IsPrintBarcode) {
										_win.Document.AddBorder(_win.Border(num + 36.0, num7, num10 - 36.0, num6, KorPad(str + text3, 24, false), black, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
									else {
										_win.Document.AddBorder(_win.Border(num + 1.0, num7, num10 - 2.0, num6, KorPad(str + text3, 60, false), black, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
								}
								else if (this.m_receiptOptions.IsAutoFontSize) {
									// AutoFontSize picks a font size so the text fits the given
									// width, starting from the configured name font size.
									double num11 = GMod.AutoFontSize(prodNameFontSize, num10 - 2.0, str + text3);
									_win.Document.AddBorder(_win.Border(num + 1.0, num7, num10 - 2.0, num6, str + text3, black, num11, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								else {
									_win.Document.AddBorder(_win.Border(num + 1.0, num7, num10 - 2.0, num6, str + text3, black, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								if (_productLineNumber == 7) {
									_win.Document.AddBorder(_win.Border(num + num10 + 1.0, num7, normLen - 2.0, num6, KorPad(productInfo.Lot_Cp2201, 17, false), black, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								else if (this.m_receiptOptions.IsAutoFontSize) {
									double num12 = GMod.AutoFontSize(prodNameFontSize, normLen - 2.0, productInfo.Lot_Cp2201);
									_win.Document.AddBorder(_win.Border(num + num10 + 1.0, num7, normLen - 2.0, num6, productInfo.Lot_Cp2201, black, num12, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								else {
									_win.Document.AddBorder(_win.Border(num + num10 + 1.0, num7, normLen - 2.0, num6, productInfo.Lot_Cp2201, black, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
							}
							else {
								if (_productLineNumber == 7) {
									if (this.m_receiptOptions.PrintBarcodeType == 4 && _productLineNumber == 7 && this.m_receiptOptions.IsPrintBarcode) {
										_win.Document.AddBorder(_win.Border(num + 36.0, num7, num10 - 36.0, num6, KorPad(str, 24, false), black, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
									else {
										_win.Document.AddBorder(_win.Border(num + 1.0, num7, num10 - 2.0, num6, KorPad(str, 60, false), black, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
								}
								else if (this.m_receiptOptions.IsAutoFontSize) {
									double num13 = GMod.AutoFontSize(prodNameFontSize, num10 - 2.0, str);
									_win.Document.AddBorder(_win.Border(num + 1.0, num7, num10 - 2.0, num6, str, black, num13, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								else {
									_win.Document.AddBorder(_win.Border(num + 1.0, num7, num10 - 2.0, num6, str, black, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								if (i == 0 && this.m_receiptOptions.IsPrintFromNorm && !str2.Equals(string.Empty)) {
									if (_productLineNumber == 7) {
										_win.Document.AddBorder(_win.Border(num + num10 + 1.0, num7, normLen - 2.0, num6, KorPad(str2, 17, false), black, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
									else if (this.m_receiptOptions.IsAutoFontSize) {
										double num14 = GMod.AutoFontSize(prodNameFontSize, normLen - 2.0, str2);
										_win.Document.AddBorder(_win.Border(num + num10 + 1.0, num7, normLen - 2.0, num6, str2, black, num14, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
									else {
										_win.Document.AddBorder(_win.Border(num + num10 + 1.0, num7, normLen - 2.0, num6, str2, black, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
								}
								if (i == 1 && this.m_receiptOptions.IsPrintToNorm && !str2.Equals(string.Empty)) {
									if (_productLineNumber == 7) {
										_win.Document.AddBorder(_win.Border(num + num10 + 1.0, num7, normLen - 2.0, num6, KorPad(str2, 17, false), black, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
									else if (this.m_receiptOptions.IsAutoFontSize) {
										double num15 = GMod.AutoFontSize(prodNameFontSize, normLen - 2.0, str2);
										_win.Document.AddBorder(_win.Border(num + num10 + 1.0, num7, normLen - 2.0, num6, str2, black, num15, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
									else {
										_win.Document.AddBorder(_win.Border(num + num10 + 1.0, num7, normLen - 2.0, num6, str2, black, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
								}
							}
						}
						else {
							if (i == 0 && this.m_receiptOptions.IsPrintFromNorm && !str2.Equals(string.Empty)) {
								str += string.Format("({0})", str2);
							}
							if (i == 1 && this.m_receiptOptions.IsPrintToNorm && !str2.Equals(string.Empty)) {
								str += string.Format("({0})", str2);
							}
							// In 7-line mode the text is cut with KorPad to a fixed width.
							// Otherwise it is drawn whole and left to the cell, or auto-sized.
							if (_productLineNumber == 7) {
								if (this.m_receiptOptions.PrintBarcodeType == 4 && _productLineNumber == 7 && this.m_receiptOptions.IsPrintBarcode) {
									if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "prilalin1981") {
										_win.Document.AddBorder(_win.Border(num + 36.0, num7, 200.0, num6, str, black, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
									else {
										_win.Document.AddBorder(_win.Border(num + 36.0, num7, 42.0, num6, KorPad(str, 44, false), black, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
								}
								else if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "prilalin1981") {
									_win.Document.AddBorder(_win.Border(num + 1.0, num7, 200.0, num6, str, black, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								else if (GVar.Db.DbUser == "sample_user3" || GVar.Db.DbUser == "elnodor24") {
									_win.Document.AddBorder(_win.Border(num + 1.0, num7, 78.0, num6, KorPad(str, 100, false), black, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								else {
									_win.Document.AddBorder(_win.Border(num + 1.0, num7, 78.0, num6, KorPad(str, 84, false), black, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
							}
							else if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "prilalin1981") {
								if (this.m_receiptOptions.IsAutoFontSize) {
									double num16 = GMod.AutoFontSize(prodNameFontSize, 200.0, str);
									_win.Document.AddBorder(_win.Border(num + 1.0, num7, 200.0, num6, str, black, num16, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								else {
									_win.Document.AddBorder(_win.Border(num + 1.0, num7, 200.0, num6, str, black, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
							}
							else if (this.m_receiptOptions.IsAutoFontSize) {
								double num17 = GMod.AutoFontSize(prodNameFontSize, 78.0, str);
								_win.Document.AddBorder(_win.Border(num + 1.0, num7, 78.0, num6, str, black, num17, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else {
								_win.Document.AddBorder(_win.Border(num + 1.0, num7, 78.0, num6, str, black, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
						}
						string strUnit = string.Empty;
						if (this.m_receiptOptions.IsPrintUnit) {
							strUnit = productInfo.Unit;
						}
						// The unit column is at +80 with width 9.5, just right of the 79-wide name
						// area.
						if (!this.m_receiptOptions.IsAutoFontSize) {
							_win.Document.AddBorder(_win.Border(num + 80.0, num7, 9.5, num6, strUnit, black, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
						}
						else {
							double aSize = GMod.AutoFontSize(this.m_receiptOptions.PriceAmtFontSize, 9.5, strUnit);
							_win.Document.AddBorder(_win.Border(num + 80.0, num7, 9.5, num6, strUnit, black, aSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
						}
						string str3;
						// A zero quantity prints an empty cell instead of "0".
						if (productInfo.Qty == 0.0) {
							str3 = string.Empty;
						}
						else if (productInfo.Qty < 0.0 && this.m_receiptOptions.IsReturnColor) {
							color = Colors.Red;
							// Quantities are rounded away from zero to OptQtyDecNum places. For
							// example, 2.5 with 0 places prints "3", and -2.5 prints "-3".
							str3 = _win.SetComma(Math.Round(productInfo.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
						}
						else {
							str3 = _win.SetComma(Math.Round(productInfo.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
						}
						// Box view writes box/piece(total). For example, BoxQty 2, PceQty 3 and
						// Qty 27 give "2/3(27)". If the box part is empty, the text starts with
						// "/" and only the plain total is printed.
						if (this.m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse && !GVar.IsBowlUse) {
							if (this.m_receiptOptions.IsBoxZeroView) {
								str3 = productInfo.BoxQty.ToString();
							}
							else if (productInfo.BoxQty != 0.0) {
								str3 = productInfo.BoxQty.ToString();
							}
							else {
								str3 = string.Empty;
							}
							str3 += "/";
							if (this.m_receiptOptions.IsPceZeroView) {
								str3 += productInfo.PceQty.ToString();
							}
							else if (productInfo.PceQty != 0.0) {
								str3 += productInfo.PceQty.ToString();
							}
							str3 = str3 + "(" + productInfo.Qty.ToString() + ")";
							if (str3[0].ToString() == "/") {
								str3 = productInfo.Qty.ToString();
							}
							// Text longer than 11 characters gets a wider cell that starts further
							// left, with a fixed 10pt font, so it does not spill into the price
							// column.
							if (str3.Length > 11) {
								_win.Document.AddBorder(_win.Border(num + 89.0, num7, 23.0, num6, str3, color, 10.0, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, flag, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else {
								_win.Document.AddBorder(_win.Border(num + 91.5, num7, 18.5, num6, str3, color, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, flag, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
						}
						else if (this.m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse && GVar.IsBowlUse) {
							if (this.m_receiptOptions.IsBoxZeroView) {
								str3 = productInfo.BoxQty.ToString();
							}
							else if (productInfo.BoxQty != 0.0) {
								str3 = productInfo.BoxQty.ToString();
							}
							else {
								str3 = string.Empty;
							}
							str3 += "/";
							if (this.m_receiptOptions.IsBowlZeroView) {
								str3 += productInfo.BowlQty.ToString();
							}
							else if (productInfo.BowlQty != 0.0) {
								str3 += productInfo.BowlQty.ToString();
							}
							str3 += "/";
							if (this.m_receiptOptions.IsPceZeroView) {
								str3 += productInfo.PceQty.ToString();
							}
							else if (productInfo.PceQty != 0.0) {
								str3 += productInfo.PceQty.ToString();
							}
							str3 = str3 + "(" + productInfo.Qty.ToString() + ")";
							// str3 always has at least two characters here because of the two "/"
							// separators, so str3[1] is within range.
							if (str3[0].ToString() == "/" && str3[1].ToString() == "/") {
								str3 = productInfo.Qty.ToString();
							}
							if (str3.Length > 11) {
								_win.Document.AddBorder(_win.Border(num + 88.0, num7, 23.0, num6, str3, color, 10.0, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, flag, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else {
								_win.Document.AddBorder(_win.Border(num + 90.5, num7, 18.5, num6, str3, color, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, flag, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
						}
						else {
							_win.Document.AddBorder(_win.Border(num + 91.5, num7, 18.5, num6, str3, color, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, flag, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
						}
						// Price, amount and VAT are shown when IsBizMode is nonzero or the user
						// may see buy prices.
						if (this.m_receiptOptions.IsPrintPrice && ((int)IsBizMode != 0 || GVar.Auth.IsShowBuyPrice)) {
							if (GVar.ConfigDB.AddonMarsaYn) {
								string str4 = string.Empty;
								string str5 = string.Empty;
								// With box view, the price cell shows box price/unit price. For
								// example, 12,000 and 1,000 give "12,000/1,000".
								if (this.m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse) {
									if (productInfo.Price == 0.0) {
										if (this.m_receiptOptions.IsShowZeroAmount) {
											str4 = "0";
										}
										else {
											str4 = string.Empty;
										}
									}
									else if (GVar.Db.DbUser.Equals("quamevik") || GVar.Db.DbUser.Equals("nenaratest")) {
										double num18 = 0.0;
										if (!this.m_receiptOptions.IsPriceADDVat) {
											double num19 = 0.0;
											double num20 = 0.0;
											double num21 = 0.0;
											J3Main.DbObject.FnPrice.GetAmtVatTot(productInfo.Price, (TaxType)productInfo.Tax_type, (TaxCalculateType)_data.To.Cust_VATType, out num19, out num20, out num21, 0.0, IsBizMode);
											if (_data.To.Cust_VATType == 2) {
												num18 = productInfo.Price;
											}
											else {
												num18 = productInfo.Price - num20;
											}
										}
										else {
											num18 = productInfo.Price;
										}
										str4 = _win.SetComma(Math.Round(num18, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
									}
									else {
										str4 = _win.SetComma(Math.Round(productInfo.Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
									}
									if (productInfo.Box_Price == 0.0) {
										if (this.m_receiptOptions.IsShowZeroAmount) {
											str5 = "0";
										}
										else {
											str5 = string.Empty;
										}
									}
									else {
										str5 = _win.SetComma(Math.Round(productInfo.Box_Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
									}
									str4 = str5 + "/" + str4;
								}
								else if (productInfo.Price == 0.0) {
									if (this.m_receiptOptions.IsShowZeroAmount) {
										str4 = "0";
									}
									else {
										str4 = string.Empty;
									}
								}
								else if (GVar.Db.DbUser.Equals("quamevik") || GVar.Db.DbUser.Equals("nenaratest")) {
									double num22 = 0.0;
									if (!this.m_receiptOptions.IsPriceADDVat) {
										double num23 = 0.0;
										double num24 = 0.0;
										double num25 = 0.0;
										J3Main.DbObject.FnPrice.GetAmtVatTot(productInfo.Price, (TaxType)productInfo.Tax_type, (TaxCalculateType)_data.To.Cust_VATType, out num23, out num24, out num25, 0.0, IsBizMode);
										if (_data.To.Cust_VATType == 2) {
											num22 = productInfo.Price;
										}
										else {
											num22 = productInfo.Price - num24;
										}
									}
									else {
										num22 = productInfo.Price;
									}
									str4 = _win.SetComma(Math.Round(num22, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
								}
								else {
									str4 = _win.SetComma(Math.Round(productInfo.Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
								}
								_win.Document.AddBorder(_win.Border(num + 112.0, num7, 19.5, num6, str4, black, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, flag, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else {
								string str6 = string.Empty;
								if (productInfo.Price == 0.0) {
									if (this.m_receiptOptions.IsShowZeroAmount) {
										str6 = "0";
									}
									else {
										str6 = string.Empty;
									}
								}
								else if (GVar.Db.DbUser.Equals("quamevik") || GVar.Db.DbUser.Equals("nenaratest")) {
									double num26 = 0.0;
									if (!this.m_receiptOptions.IsPriceADDVat) {
										double num27 = 0.0;
										double num28 = 0.0;
										double num29 = 0.0;
										J3Main.DbObject.FnPrice.GetAmtVatTot(productInfo.Price, (TaxType)productInfo.Tax_type, (TaxCalculateType)_data.To.Cust_VATType, out num27, out num28, out num29, 0.0, IsBizMode);
										if (_data.To.Cust_VATType == 2) {
											num26 = productInfo.Price;
										}
										else {
											num26 = productInfo.Price - num28;
										}
									}
									else {
										num26 = productInfo.Price;
									}
									str6 = _win.SetComma(Math.Round(num26, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
								}
								else {
									str6 = _win.SetComma(Math.Round(productInfo.Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
								}
								// The customer's NoPrintAmt flag hides the price, amount and VAT
								// cells under this add-on. Empty cells are still drawn so the grid
								// stays the same.
								if (GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1) {
									str6 = string.Empty;
								}
								_win.Document.AddBorder(_win.Border(num + 112.0, num7, 19.5, num6, str6, black, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, flag, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
						}
						if (this.m_receiptOptions.IsPrintAmount && ((int)IsBizMode != 0 || GVar.Auth.IsShowBuyPrice)) {
							double num30 = productInfo.Amount;
							// When IsAddVat is set, the amount column shows the amount plus VAT.
							// For example, 10,000 and 1,000 print as 11,000.
							if (this.m_receiptOptions.IsAddVat) {
								num30 += productInfo.Vat;
							}
							string str7;
							if (num30 == 0.0) {
								if (this.m_receiptOptions.IsShowZeroAmount) {
									str7 = "0";
								}
								else {
									str7 = string.Empty;
								}
							}
							else {
								str7 = _win.SetComma(Math.Round(num30, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
							}
							if (GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1) {
								str7 = string.Empty;
							}
							// Only ReturnColorType 2 carries the return colour into the amount and
							// VAT cells. Other types use the row colour.
							if (this.m_receiptOptions.IsReturnColor) {
								if (this.m_receiptOptions.ReturnColorType == 2) {
									_win.Document.AddBorder(_win.Border(num + 133.5, num7, 24.5, num6, str7, color, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, flag, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								else {
									_win.Document.AddBorder(_win.Border(num + 133.5, num7, 24.5, num6, str7, black, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, flag, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
							}
							else {
								_win.Document.AddBorder(_win.Border(num + 133.5, num7, 24.5, num6, str7, black, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, flag, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
						}
						if (this.m_receiptOptions.IsPrintVat && ((int)IsBizMode != 0 || GVar.Auth.IsShowBuyPrice)) {
							// The last column depends on PrintVatRemarksType: 0 is VAT, 4 and 7
							// are previous sale prices, 5, 6 and 8 are product fields, and any
							// other value is the remarks.
							if (this.m_receiptOptions.PrintVatRemarksType == 0) {
								if (this.m_receiptOptions.IsPrintVat && ((int)IsBizMode != 0 || GVar.Auth.IsShowBuyPrice)) {
									string str8 = string.Empty;
									if (productInfo.Vat == 0.0) {
										if (this.m_receiptOptions.IsShowZeroAmount) {
											str8 = "0";
										}
									}
									else {
										str8 = _win.SetComma(Math.Round(productInfo.Vat, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
									}
									if (GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1) {
										str8 = string.Empty;
									}
									if (this.m_receiptOptions.IsReturnColor && this.m_receiptOptions.ReturnColorType == 2) {
										_win.Document.AddBorder(_win.Border(num + 160.0, num7, 23.5, num6, str8, color, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, flag, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
									else {
										_win.Document.AddBorder(_win.Border(num + 160.0, num7, 23.5, num6, str8, black, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, flag, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
								}
							}
							else if (this.m_receiptOptions.PrintVatRemarksType == 4) {
								ToInfo to = _data.To;
								_win.Document.AddBorder(_win.Border(num + 160.0, num7, 23.5, num6, this.GetPrevSalePrice(to, productInfo, true), black, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, flag, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else if (this.m_receiptOptions.PrintVatRemarksType == 5) {
								_win.Document.AddBorder(_win.Border(num + 160.0, num7, 23.5, num6, productInfo.DetConstName, black, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, flag, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else if (this.m_receiptOptions.PrintVatRemarksType == 6) {
								_win.Document.AddBorder(_win.Border(num + 160.0, num7, 23.5, num6, productInfo.VatBarcode, black, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, flag, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else if (this.m_receiptOptions.PrintVatRemarksType == 7) {
								ToInfo to4 = _data.To;
								_win.Document.AddBorder(_win.Border(num + 160.0, num7, 23.5, num6, this.GetPrevSalePrice(to4, productInfo, false), black, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, flag, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else if (this.m_receiptOptions.PrintVatRemarksType == 8) {
								_win.Document.AddBorder(_win.Border(num + 160.0, num7, 23.5, num6, productInfo.CustProductBigo, black, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, flag, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else if (_productLineNumber == 7) {
								// At font size 12 the remarks are cut shorter (26 instead of 32)
								// so they fit the 23.5-wide cell.
								if (this.m_receiptOptions.PriceAmtFontSize == 12.0) {
									_win.Document.AddBorder(_win.Border(num + 160.0, num7, 23.5, num6, KorPad(productInfo.Remarks, 26, false), black, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, flag, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								else {
									_win.Document.AddBorder(_win.Border(num + 160.0, num7, 23.5, num6, KorPad(productInfo.Remarks, 32, false), black, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, flag, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
							}
							else {
								_win.Document.AddBorder(_win.Border(num + 160.0, num7, 23.5, num6, productInfo.Remarks, black, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
						}
						// Move down one row. The remaining-row count below is derived from how far
						// num7 has moved.
						num7 += num6;
						num3 = j + 1;
						// Reset the row colour so that a red return line or mileage line does not
						// carry over to the next product.
						if (this.m_receiptOptions.IsReturnColor && this.m_receiptOptions.ReturnColorType == 0) {
							black = Colors.Black;
						}
						if (GVar.ConfigDB.AddonMelsavia) {
							black = Colors.Black;
						}
						if (GVar.ConfigDB.AddonMarsaYn) {
							// This stop happens only on the notice page, and only when something
							// will be printed in the reserved rows. On other pages, products fill
							// every row.
							if (_pageIndex == num4 && j - _startIndex == num5 && ((this.m_receiptOptions.IsUseNotice && this.m_receiptOptions.Notice.Length > 0) || (this.m_receiptOptions.IsUseNote_Brameza && _data.To.CustMemo2.Length != 0))) {
								break;
							}
						}
						else if (_pageIndex == num4 && j - _startIndex == num5 && (this.m_receiptOptions.IsUseNotice && this.m_receiptOptions.Notice.Length > 0 || this.m_receiptOptions.IsSumAmt)) {
							break;
						}
						// Stop once the half is full. num8 starts at 0, so this allows exactly
						// _productLineNumber rows.
						if (num8 == _productLineNumber - 1) {
							break;
						}
						num8++;
					}
					// num9 is the number of free rows left in this half for summary lines. It
					// starts at the full row count and is reduced by the notice blocks and by the
					// product rows used.
					num9 = _productLineNumber;
					if (GVar.ConfigDB.AddonMarsaYn) {
						double num31 = 0.0;
						bool flag2 = false;
						bool flag3 = false;
						bool flag4 = false;
						if (this.m_receiptOptions.IsUseNotice && this.m_receiptOptions.Notice.Length > 0) {
							flag2 = true;
						}
						if (this.m_receiptOptions.IsUseNote_Brameza && _data.To.CustMemo2.Length > 0) {
							flag3 = true;
						}
						if (flag2 && flag3) {
							flag4 = true;
							// When both the notice and the memo are printed, their label letters
							// start at num2 + 88.75 and run down in steps of 4.25. The notice text
							// starts at +84.5 and the memo text at +97.5.
							num31 = 88.75;
						}
						if (_pageIndex == num4 && flag4) {
							_win.Document.AddBorder(_win.Border(num, num2 + num31, 12.0, 4.25, "알", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							num31 += 4.25;
							_win.Document.AddBorder(_win.Border(num, num2 + num31, 12.0, 4.25, "림", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							num31 += 4.25;
							_win.Document.AddBorder(_win.Border(num, num2 + num31, 12.0, 4.25, "판", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							num31 += 4.25;
							// Splitting on both CR and LF with RemoveEmptyEntries drops blank
							// lines. Each line after the first moves down 4.25.
							string[] array = this.m_receiptOptions.Notice.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
							double num32 = 0.0;
							int num33 = 0;
							for (int k = 0; k < array.Length; k++) {
								if (k > 0) {
									num32 += 4.25;
								}
								// Each notice or memo line is cut to at most 56 characters.
								// Shorter lines are printed whole.
								num33 = 56;
								if (array[k].Length < 56) {
									num33 = array[k].Length;
								}
								_win.Document.AddBorder(_win.Border(num + 11.0, num2 + 84.5 + num32, 173.7, 12.0, array[k].Substring(0, num33), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							// Each printed block uses one double-height row in 7-line mode, or
							// three single rows in 15-line mode.
							if (_productLineNumber == 7) {
								num9--;
							}
							else {
								num9 -= 3;
							}
							_win.Document.AddBorder(_win.Border(num, num2 + num31, 12.0, 4.25, "메", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							num31 += 4.25;
							_win.Document.AddBorder(_win.Border(num, num2 + num31, 12.0, 4.25, string.Empty, this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							num31 += 4.25;
							_win.Document.AddBorder(_win.Border(num, num2 + num31, 12.0, 4.25, "모", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							num31 += 4.25;
							string[] array2 = _data.To.CustMemo2.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
							num32 = 0.0;
							num33 = 0;
							for (int l = 0; l < array2.Length; l++) {
								if (l > 0) {
									num32 += 4.25;
								}
								num33 = 56;
								if (array2[l].Length < 56) {
									num33 = array2[l].Length;
								}
								_win.Document.AddBorder(_win.Border(num + 11.0, num2 + 97.5 + num32, 173.7, 12.0, array2[l].Substring(0, num33), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							if (_productLineNumber == 7) {
								num9--;
							}
							else {
								num9 -= 3;
							}
						}
						else if (_pageIndex == num4) {
							if (flag2) {
								_win.Document.AddBorder(_win.Border(num, num2 + 101.5, 12.0, 4.25, "알", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(num, num2 + 105.75, 12.0, 4.25, "림", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(num, num2 + 110.0, 12.0, 4.5, "판", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								string[] array3 = this.m_receiptOptions.Notice.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
								double num34 = 0.0;
								int num35 = 0;
								for (int m = 0; m < array3.Length; m++) {
									if (m > 0) {
										num34 += 4.25;
									}
									num35 = 56;
									if (array3[m].Length < 56) {
										num35 = array3[m].Length;
									}
									_win.Document.AddBorder(_win.Border(num + 11.0, num2 + 97.5 + num34, 173.7, 12.0, array3[m].Substring(0, num35), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								if (_productLineNumber == 7) {
									num9--;
								}
								else {
									num9 -= 3;
								}
							}
							else if (flag3) {
								_win.Document.AddBorder(_win.Border(num, num2 + 101.5, 12.0, 4.25, "메", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(num, num2 + 105.75, 12.0, 4.25, string.Empty, this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(num, num2 + 110.0, 12.0, 4.5, "모", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								string[] array4 = _data.To.CustMemo2.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
								double num36 = 0.0;
								int num37 = 0;
								for (int n = 0; n < array4.Length; n++) {
									if (n > 0) {
										num36 += 4.25;
									}
									num37 = 56;
									if (array4[n].Length < 56) {
										num37 = array4[n].Length;
									}
									_win.Document.AddBorder(_win.Border(num + 11.0, num2 + 97.5 + num36, 173.7, 12.0, array4[n].Substring(0, num37), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								if (_productLineNumber == 7) {
									num9--;
								}
								else {
									num9 -= 3;
								}
							}
						}
					}
					else {
						if (_pageIndex == num4 && this.m_receiptOptions.IsUseNotice && this.m_receiptOptions.Notice.Length > 0) {
							_win.Document.AddBorder(_win.Border(num, num2 + 101.5, 12.0, 4.25, "알", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.NoticeFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							_win.Document.AddBorder(_win.Border(num, num2 + 105.75, 12.0, 4.25, "림", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.NoticeFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							_win.Document.AddBorder(_win.Border(num, num2 + 110.0, 12.0, 4.5, "판", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.NoticeFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							string[] array5 = this.m_receiptOptions.Notice.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
							double num38 = 0.0;
							int num39 = 0;
							// The notice width shrinks when the tax totals share the same rows: 80
							// with per-tax totals, 88 with simple totals, and 112 when no totals
							// are printed.
							if (this.m_receiptOptions.IsSumAmt) {
								if (this.m_receiptOptions.IsSumAmtEach) {
									num39 = 80;
								}
								else {
									num39 = 88;
								}
							}
							else {
								num39 = 112;
							}
							for (int num40 = 0; num40 < array5.Length; num40++) {
								if (num40 > 0) {
									num38 += 4.25;
								}
								_win.Document.AddBorder(_win.Border(num + 11.0, num2 + 97.5 + num38, 173.7, 12.0, KorPad(array5[num40], num39, false), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.NoticeFontSize, TextAlignment.Left, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							if (_productLineNumber == 7) {
								num9--;
							}
							else {
								num9 -= 3;
							}
						}
						// The totals sit in the same three rows as the notice, on the right side.
						if (_pageIndex == num4 && this.m_receiptOptions.IsSumAmt) {
							if (this.m_receiptOptions.IsSumAmtEach) {
								_win.Document.AddBorder(_win.Border(num + 108.0, num2 + 101.5, 50.0, 4.25, "과세 공급가액 합계", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(num + 160.0, num2 + 101.5, 23.5, 4.25, string.Format("{0:#,##0}", _data.Total.Tot_TaxY_SupAmt), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(num + 108.0, num2 + 105.75, 50.0, 4.25, "과세 부가세액 합계", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(num + 160.0, num2 + 105.75, 23.5, 4.25, string.Format("{0:#,##0}", _data.Total.Tot_TaxY_Vat), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(num + 108.0, num2 + 110.0, 50.0, 4.25, "면세 공급가액 합계", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(num + 160.0, num2 + 110.0, 23.5, 4.25, string.Format("{0:#,##0}", _data.Total.Tot_TaxN_SupAmt), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else {
								_win.Document.AddBorder(_win.Border(num + 145.0, num2 + 101.5, 15.0, 4.25, "과세합계", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(num + 163.0, num2 + 101.5, 20.0, 4.25, string.Format("{0:#,##0}", _data.Total.Tot_TaxY), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(num + 145.0, num2 + 105.75, 15.0, 4.25, "면세합계", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(num + 163.0, num2 + 105.75, 20.0, 4.25, string.Format("{0:#,##0}", _data.Total.Tot_TaxN), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(num + 145.0, num2 + 110.0, 15.0, 4.5, "총  합계", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(num + 163.0, num2 + 110.0, 20.0, 4.25, string.Format("{0:#,##0}", _data.Total.Amount + _data.Total.Vat), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							// The rows are taken off only if the notice has not already taken
							// them, which is checked by num9 still being the full count.
							if (_productLineNumber == 7) {
								if (num9 == 7) {
									num9--;
								}
							}
							else if (num9 == 15) {
								num9 -= 3;
							}
						}
					}
					// Subtract the product rows used. For example, 15 lines with 4 rows of 4.25
					// give (17 / 4.25) = 4, so 11 rows remain, or 8 after a notice.
					num9 -= Convert.ToInt32((num7 - (num2 + 50.5)) / num6);
					// The DC, quantity total and receipt lines are each printed once per
					// statement, on the first page with room. The printed flag is set only after
					// the last copy drawn (i == 1, or the upper copy when only that is printed),
					// so both halves show the line.
					if (num9 > 0 && this.m_receiptOptions.IsDcChangeTotal && _data.Total.Dc != 0.0 && !_data.Total.IsPrintDc) {
						string text4 = string.Format("DC : {0}", _win.SetComma(Math.Round(_data.Total.Dc, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString()));
						_win.Document.AddBorder(_win.Border(num + 133.5, num7, 24.5, 4.25, text4, black, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
						if (i == 1 || this.m_receiptOptions.PrintA4HalfPaperUpDown == 1) {
							_data.Total.IsPrintDc = true;
						}
						num7 += num6;
						num9--;
					}
					if (num9 > 0 && this.m_receiptOptions.IsPrintQntSum && !_data.Total.IsPrintQty) {
						if (_data.Total.Qty != 0.0 || this.m_receiptOptions.IsQntSumZeroView) {
							string str9;
							Color color2 = black;
							// A zero total prints "0" only when IsQntSumZeroView is set. The outer
							// condition already skips the whole line when the total is zero and
							// that option is off.
							if (Convert.ToDouble(_data.Total.Qty) == 0.0) {
								if (this.m_receiptOptions.IsQntSumZeroView) {
									str9 = "0";
								}
								else {
									str9 = string.Empty;
								}
							}
							else if (_data.Total.Qty < 0.0 && this.m_receiptOptions.IsReturnColor) {
								color2 = Colors.Red;
								str9 = _win.SetComma(Math.Round(_data.Total.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
							}
							else {
								str9 = _win.SetComma(Math.Round(_data.Total.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
							}
							_win.Document.AddBorder(_win.Border(num + 1.0, num7, 79.0, 4.25, "[수량합계]", color2, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							if (this.m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse && !GVar.IsBowlUse) {
								if (this.m_receiptOptions.IsBoxZeroView) {
									str9 = _data.Total.BoxQty.ToString();
								}
								else if (_data.Total.BoxQty != 0.0) {
									str9 = _data.Total.BoxQty.ToString();
								}
								else {
									str9 = string.Empty;
								}
								str9 += "/";
								if (this.m_receiptOptions.IsPceZeroView) {
									str9 += _data.Total.PceQty.ToString();
								}
								else if (_data.Total.PceQty != 0.0) {
									str9 += _data.Total.PceQty.ToString();
								}
								str9 = str9 + "(" + _data.Total.Qty.ToString() + ")";
								if (str9[0].ToString() == "/") {
									str9 = _data.Total.Qty.ToString();
								}
								if (str9.Length > 11) {
									_win.Document.AddBorder(_win.Border(num + 89.0, num7, 23.0, 4.25, str9, color2, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								else {
									_win.Document.AddBorder(_win.Border(num + 91.5, num7, 18.5, 4.25, str9, color2, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
							}
							else if (this.m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse && GVar.IsBowlUse) {
								if (this.m_receiptOptions.IsBoxZeroView) {
									str9 = _data.Total.BoxQty.ToString();
								}
								else if (_data.Total.BoxQty != 0.0) {
									str9 = _data.Total.BoxQty.ToString();
								}
								else {
									str9 = string.Empty;
								}
								str9 += "/";
								if (this.m_receiptOptions.IsBowlZeroView) {
									str9 += _data.Total.BowlQty.ToString();
								}
								else if (_data.Total.BowlQty != 0.0) {
									str9 += _data.Total.BowlQty.ToString();
								}
								str9 += "/";
								if (this.m_receiptOptions.IsPceZeroView) {
									str9 += _data.Total.PceQty.ToString();
								}
								else if (_data.Total.PceQty != 0.0) {
									str9 += _data.Total.PceQty.ToString();
								}
								str9 = str9 + "(" + _data.Total.Qty.ToString() + ")";
								if (str9[0].ToString() == "/" && str9[1].ToString() == "/") {
									str9 = _data.Total.Qty.ToString();
								}
								if (str9.Length > 11) {
									_win.Document.AddBorder(_win.Border(num + 88.0, num7, 23.0, 4.25, str9, color2, 10.0, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								else {
									_win.Document.AddBorder(_win.Border(num + 90.5, num7, 18.5, 4.25, str9, color2, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
							}
							else {
								_win.Document.AddBorder(_win.Border(num + 91.5, num7, 18.5, 4.25, str9, color2, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							if (i == 1 || this.m_receiptOptions.PrintA4HalfPaperUpDown == 1) {
								_data.Total.IsPrintQty = true;
							}
							num7 += num6;
							num9--;
						}
					}
					// The receipt line is printed only when something was received or offset. The
					// label shows the payment kind: split payment, a single payment looked up by
					// Nidx, offset only, or payment plus offset.
					if (num9 > 0 && this.m_receiptOptions.IsPrintReceive && (_data.Total.ReceiveTotal != 0.0 || _data.Total.ReceiveTotal_OffSet != 0.0) && !_data.Total.IsPrintReceive) {
						string text5 = string.Empty;
						if (_data.Total.ReceiveTotal_OffSet == 0.0) {
							if (!_data.Total.Compnidx) {
								text5 = "[ 입  금(복합결제) ]";
							}
							else {
								DataTable dataTable = GVar.Db.GetDataTable("SELECT dealtype, b.name, r.amount , r.usepoint ,r.dealdate FROM receive AS r LEFT JOIN bankbook AS bb ON r.bankbook_code = bb.nidx LEFT JOIN bank AS b on bb.bankcode = b.code WHERE r.nidx = " + _data.Total.Nidx.ToString(), true, false);
								if (this.m_receiptOptions.IsPrintReceiveDealDate) {
									// Substring(5, 6) takes characters 5 to 10 of the deal date
									// text. It needs at least 11 characters, and the query needs
									// to return a row.
									text5 = dataTable.Rows[0][4].ToString().Substring(5, 6);
								}
								// Zero amount with nonzero points is labelled as a point payment.
								// Otherwise dealtype 0, 1 and 2 select the label, and any other
								// dealtype is looked up by name.
								if (dataTable.Rows[0][2].ToString() == "0" && dataTable.Rows[0][3].ToString() != "0") {
									text5 += "[ 입  금(포인트)]";
								}
								else if (dataTable.Rows[0][0].ToString() == "0") {
									text5 += "[ 입  금(현금)]";
								}
								else if (dataTable.Rows[0][0].ToString() == "1") {
									text5 += "[ 입  금(카드)]";
								}
								else if (dataTable.Rows[0][0].ToString() == "2") {
									if (dataTable.Rows[0][1] != null) {
										text5 = "[ 입  금(통장 " + dataTable.Rows[0][1].ToString() + ")]";
									}
									else {
										text5 = "[ 입  금(통장 " + dataTable.Rows[0][1].ToString() + " 등)]";
									}
								}
								else {
									text5 += "[ 입  금(";
									string text6 = J3Main.DbObject.CodeDciotionaryTable.GetNameOrCode(GVar.Db, 6, dataTable.Rows[0][0].ToString(), false, false);
									// The name is measured in bytes of the system default
									// encoding, so wide characters count as more than one. Names
									// over 25 bytes are cut with KorPad.
									if (Encoding.Default.GetBytes(text6).Length > 25) {
										text6 = GMod.KorPad(text6, 25, false);
									}
									text5 = text5 + text6 + ")]";
								}
							}
						}
						else if (_data.Total.ReceiveTotal_OffSet == _data.Total.ReceiveTotal) {
							text5 = "[ 상  계 ]";
						}
						else {
							text5 = "[ 입금 + 상계 ]";
						}
						string text7 = _data.Total.ReceiveTotal.ToString("#,##0");
						string text8 = _data.Total.ReceiveAmount.ToString("#,##0");
						string text9 = _data.Total.ReceiveDC.ToString("#,##0");
						if (_data.Total.Compnidx || !this.m_receiptOptions.IsReceiveDealType) {
							if (this.m_receiptOptions.IsReceiveDC) {
								// The DC receipt cells are 8.5 tall. In 15-line mode with an even
								// number of rows left, one row is skipped first.
								if (_productLineNumber == 15 && num9 % 2 == 0) {
									num7 += num6;
								}
								_win.Document.AddBorder(_win.Border(num + 1.0, num7, 79.0, 6.375, text5, _data.ReceiveTxtColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(num + 133.5, num7, 24.5, 8.5, text8, _data.ReceiveTxtColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(num + 159.0, num7, 24.5, 8.5, "입금DC: " + text9, _data.ReceiveTxtColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else {
								_win.Document.AddBorder(_win.Border(num + 1.0, num7, 79.0, 4.25, text5, _data.ReceiveTxtColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(num + 133.5, num7, 24.5, 4.25, text7, _data.ReceiveTxtColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							if (i == 1 || this.m_receiptOptions.PrintA4HalfPaperUpDown == 1) {
								_data.Total.IsPrintReceive = true;
							}
							num7 += num6;
							num9--;
						}
						else {
							_win.Document.AddBorder(_win.Border(num + 1.0, num7, 79.0, 4.25, text5, _data.ReceiveTxtColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							_win.Document.AddBorder(_win.Border(num + 133.5, num7, 24.5, 4.25, string.Empty, _data.ReceiveTxtColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							num7 += num6;
							num9--;
						}
					}
					// Lists each receipt record on its own line. These lines are printed only while
					// free rows remain, and only once per statement.
					if (num9 > 0 && !_data.Total.Compnidx && this.m_receiptOptions.IsReceiveDealType && _data.Total.Nidxs != null && !_data.Total.IsPrintReceive) {
						string txt = string.Empty;
						DataTable receiveInfo = this.GetReceiveInfo(_data.Total.Nidxs);
						txt = string.Empty;
						string value = string.Empty;
						for (int num41 = 0; num41 < receiveInfo.Rows.Count && num9 > 0; num41++) {
							txt = string.Empty;
							if (this.m_receiptOptions.IsPrintReceiveDealDate) {
								txt = receiveInfo.Rows[num41][0].ToString().Substring(5, 6);
							}
							txt += receiveInfo.Rows[num41][3].ToString();
							value = _win.SetComma(Math.Round(GMod.ConvertDbToDouble(receiveInfo.Rows[num41][1]), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
							_win.Document.AddBorder(_win.Border(num + 1.0, num7, 79.0, 4.25, txt, _data.ReceiveTxtColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							_win.Document.AddBorder(_win.Border(num + 133.5, num7, 24.5, 4.25, value, _data.ReceiveTxtColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							num7 += num6;
							num9--;
						}
						if (i == 1 || this.m_receiptOptions.PrintA4HalfPaperUpDown == 1) {
							_data.Total.IsPrintReceive = true;
						}
					}
					// Adds the closing line under the last row only when a free row is left in
					// this half.
					if (num9 > 0) {
						string text10 = "==== 이 하 여 백 ====";
						_win.Document.AddBorder(_win.Border(num, num7, 79.5, 4.25, text10, black, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
					}
				}
			}
			return num3;
		}
    }
}
