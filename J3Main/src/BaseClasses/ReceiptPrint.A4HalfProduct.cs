/*
 * Draws the product rows and bottom summary lines of one page of a sales statement onto a print
 * preview document, as up to two copies placed on the upper and lower halves of an A4 sheet. The
 * outer loop picks which halves are drawn and shifts the origin for the lower copy. Each copy
 * walks the same product range from _startIndex until its row limit or the notice stop row, then
 * fills the bottom rows with the notice, memo or tax totals on the chosen page, then with the DC,
 * quantity-total and receipt lines. Those last lines are printed once per statement: flags on
 * _data.Total record them across calls, so pages must be drawn in order. The method returns the
 * index of the first product left for the next page.
 */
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
		/// Parameters: _pageIndex is the page being drawn and _lastIndex is compared with it as the
		/// final page number. _productLineNumber is the number of product rows per half; 7 switches
		/// to double-height rows, and any other value uses single rows with the 15-row limits
		/// below. Every cell is added to _win.Document through _win.Border or _win.Image, so
		/// nothing is returned but the next product index.
		/// </summary>
		private int ReceiptPrintA4HalfProduct(PrintPreviewWindow _win, PrintData _data, int _pageIndex, int _startIndex, int _lastIndex, int _productLineNumber = 15) {
			// rowColor is shared across rows and halves rather than reset per row, so each branch
			// that turns it red also sets it back after the row.
			Color rowColor = Colors.Black;
			// originX and originY are the page origin in document units, shifted by the user's margins.
			// Every cell below is placed relative to these two values.
			double originX = 18.5 + this.m_receiptOptions.marginX;
			double originY = 12.5 + this.m_receiptOptions.marginY;
			// prodNameFontSize is the base size for the name, spec and lot cells; the auto-size
			// branches shrink it to fit their cell width.
			double prodNameFontSize = this.m_receiptOptions.ProdNameFontSize;
			// nextIndex is the return value. It is set after each product row, so it ends up one
			// past the last product actually placed on this page.
			int nextIndex = 0;
			// The notice page is picked by index, so with IsLastPageUseNoticeView set, a
			// single-page statement (_lastIndex 0) still gets the notice on page 0.
			int noticePageIndex = 0;
			// noticePageIndex is the page that gets the notice, memo and tax totals: the last page when
			// IsLastPageUseNoticeView is set, otherwise the first page (0).
			if (this.m_receiptOptions.IsLastPageUseNoticeView) {
				noticePageIndex = _lastIndex;
			}
			else {
				noticePageIndex = 0;
			}
			// stopRow is a row index on this page, counted from 0. When the notice or
			// totals go on this page, the product loop stops after row stopRow so the bottom rows
			// stay free for them.
			int stopRow = 11;
			// isDoubleLine is passed into the quantity, price, amount and VAT cells, and the
			// 7-line branches pass true in the same argument position for name and spec cells.
			bool isDoubleLine = false;
			double rowHeight = 0.0;
			// In 7-line mode each row is twice as tall (8.5 instead of 4.25), fewer products fit
			// before the notice (up to index 5), and the cells are drawn with isDoubleLine set.
			if (_productLineNumber == 7) {
				rowHeight = 8.5;
				stopRow = 5;
				isDoubleLine = true;
			}
			else {
				rowHeight = 4.25;
			}
			// When both the notice and the memo are printed, three more product rows are given up.
			// With 15 rows, stopRow 8 keeps rows 0 to 8 (9 rows), leaving 6 rows for the two
			// three-row blocks; with 7 rows, stopRow 2 keeps 3 rows.
			if (GVar.ConfigDB.AddonMarsaYn && this.m_receiptOptions.IsUseNotice && this.m_receiptOptions.Notice.Length > 0 && this.m_receiptOptions.IsUseNote_Brameza && _data.To.CustMemo2.Length > 0) {
				stopRow -= 3;
			}
			// i is 0 for the upper copy and 1 for the lower copy. PrintA4HalfPaperUpDown 1 draws
			// only the upper copy (the loop breaks at i == 1), 2 skips i == 0 so only the second
			// copy is drawn, and 0 draws both.
			for (int i = 0; i < 2; i++) {
				if (i != 0 || this.m_receiptOptions.PrintA4HalfPaperUpDown != 2) {
					if (i == 1 && this.m_receiptOptions.PrintA4HalfPaperUpDown == 1) {
						break;
					}
					if (i == 1 && this.m_receiptOptions.PrintA4HalfPaperUpDown != 1) {
						// The lower half is moved down by 148, half of A4's 297 height. In mode 2
						// with m_bPrintBack set, it is drawn at the upper position instead. originY
						// is shifted only once because i == 1 happens once.
						if (this.m_receiptOptions.PrintA4HalfPaperUpDown == 0 || !_win.m_bPrintBack) {
							originY += 148.0;
						}
					}
					// Product rows start 50.5 below the origin of the half, so the lower copy's
					// rows land at originY + 148 + 50.5.
					double lineY = originY + 50.5;
					// prevDealdate is reset for each half and passed by reference to
					// getPntDealDate, so each copy treats its first row's date the same way.
					string prevDealdate = string.Empty;
					// lineCount counts the rows drawn in this half. It stops the loop after
					// _productLineNumber rows.
					int lineCount = 0;
					int remainLines;
					// Both copies start at _startIndex and use the same stop conditions, which
					// depend only on j, not on i, so the upper and lower copies list the same
					// products and nextIndex ends the same in either half.
					for (int j = _startIndex; j < _data.ProductList.Count; j++) {
						ProductInfo productInfo = _data.ProductList[j];
						// qtyColor is the colour for the quantity and amount of this row. rowColor is
						// the colour for the rest of the row; it can be red for
						// one row and is reset to black after the row is drawn.
						Color qtyColor = rowColor;
						// A negative quantity marks a return line. With ReturnColorType 0 the
						// whole row turns red; with other types only the cells drawn with qtyColor
						// turn red.
						if (productInfo.Qty < 0.0 && this.m_receiptOptions.IsReturnColor) {
							qtyColor = Colors.Red;
							if (this.m_receiptOptions.ReturnColorType == 0) {
								rowColor = Colors.Red;
							}
						}
						else {
							rowColor = Colors.Black;
							qtyColor = Colors.Black;
						}
						// With AddonMelsavia on, a product with Code 1 and exactly this name is
						// drawn in red; rowColor is reset to black after the row when that flag is
						// on.
						if (GVar.ConfigDB.AddonMelsavia) {
							if (productInfo.Code == 1 && productInfo.Name == "사용마일리지") {
								rowColor = Colors.Red;
							}
						}
						string nameText = string.Empty;
						// The name cell text is built in order: two-digit sequence (row 0 gives
						// "01 "), then the deal date from getPntDealDate, then the barcode text,
						// then the product name.
						if (this.m_receiptOptions.IsPrintDealSeq) {
							nameText += string.Format("{0:00} ", j + 1);
						}
						// The deal date is added when it is enabled and the statement covers more
						// than one date (DealdateFrom differs from DealdateTo), or for a fixed
						// list of database users regardless of the range.
						if ((this.m_receiptOptions.IsPrintDealdate && !_data.DealdateFrom.Equals(_data.DealdateTo)) || (this.m_receiptOptions.IsPrintDealdate && (GVar.Db.DbUser == "sample_user1" || GVar.Db.DbUser == "sample_user2"))) {
							string dealDateText = string.Empty;
							getPntDealDate(ref prevDealdate, ref dealDateText, ref nameText, ref productInfo, this.m_receiptOptions.IsAllDealdate);
						}
						if (this.m_receiptOptions.IsPrintBarcode && !productInfo.Barcode.Equals(string.Empty)) {
							// In 7-line mode with barcode type 4, the barcode is rendered as an
							// image instead of text. The name cell then starts at originX + 36 so
							// it sits to the right of the image.
							if (this.m_receiptOptions.PrintBarcodeType == 4 && _productLineNumber == 7) {
								XtraReport xtraReport = null;
								string barcodePath = string.Empty;
								// The report is given a one-row table with the product's name and
								// first barcode, looked up by product code.
								xtraReport = new J3Main.BaseClasses.Report.BarCodePrint_Receipt(this.m_db.GetDataTable("SELECT 1 as num, name as name_1, pce_bcode1 as pce_bcode_1 FROM product_m WHERE code = " + productInfo.Code.ToString(), true, false), 0);
								barcodePath = AppDomain.CurrentDomain.BaseDirectory + "BarcodeImages\\";
								// Directory creation errors are only written to the console; the
								// export below still runs and writes the image file named after
								// the product code, replacing any earlier file for the same code.
								try {
									System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(barcodePath);
									directoryInfo.Create();
								}
								catch (Exception ex) {
									Console.WriteLine(ex.Message);
								}
								barcodePath = barcodePath + productInfo.Code.ToString() + ".png";
								xtraReport.ExportToImage(barcodePath);
								// The image is placed at originX - 75.3 and lineY / 2.0. These are the
								// values the image helper takes, so they do not follow the same
								// coordinates as the border cells.
								_win.Document.AddImage(_win.Image(originX - 75.3, lineY / 2.0 + 0.1, 300.0, 6.0, barcodePath, rowColor, 14.0, TextAlignment.Left, false, true, false, true, true));
								// Below the image, the plain barcode digits (Barcode_Only) are
								// printed 5.3 under the row top in an 8-point cell.
								_win.Document.AddBorder(_win.Border(originX + 1.0, lineY + 5.3, 300.0, 4.0, productInfo.Barcode_Only.ToString(), rowColor, 8.0, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else {
								nameText += string.Format("{0} ", productInfo.Barcode);
							}
						}
						nameText += string.Format("{0}", productInfo.Name);
						// With the tax mark option, tax type 0 gets a "* " prefix and every other
						// type gets two spaces, so names in both groups start at the same column.
						if (this.m_receiptOptions.IsTaxProductMark) {
							if (productInfo.Tax_type == 0) {
								nameText = "* " + nameText;
							}
							else {
								nameText = "  " + nameText;
							}
						}
						// normText is the spec text, optionally followed by the product remarks. It is
						// printed in the upper copy only when IsPrintFromNorm is set, and in the
						// lower copy only when IsPrintToNorm is set.
						string normText = productInfo.Norm;
						if (this.m_receiptOptions.IsPrintNormSideRemarks) {
							normText += string.Format(" {0}", productInfo.PRemarks);
						}
						// NormLen sets the spec column width, and the spec cell is drawn 2
						// narrower than that, at originX + nameWidth + 1.
						double normLen = this.m_receiptOptions.NormLen;
						// The name column is 79 wide minus the spec column width. For example,
						// NormLen 25 gives 54 for the name and 25 for the spec, which starts at
						// originX + 54 + 1.
						double nameWidth = 79.0 - normLen;
						// For a fixed list of database users the name width becomes 400, which
						// lets the name cell run past the spec and later columns.
						if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "prilalin1981") {
							nameWidth = 400.0;
						}
						// Two layouts follow. With IsProdSplitNorm or IsProdLot_Cp2201 the name
						// and spec (or lot) get separate cells; otherwise the spec is appended in
						// parentheses to the name and only one cell is drawn.
						if (this.m_receiptOptions.IsProdSplitNorm || this.m_receiptOptions.IsProdLot_Cp2201) {
							// In the lot layout (IsProdLot_Cp2201 with AddonCp2201Yn) the spec
							// text is appended straight after the name, and the spec column shows
							// Lot_Cp2201 instead. The spec is appended only in the copy whose
							// IsPrintFromNorm (upper) or IsPrintToNorm (lower) flag is set.
							if (this.m_receiptOptions.IsProdLot_Cp2201 && GVar.ConfigDB.AddonCp2201Yn) {
								string normSuffix = string.Empty;
								if (i == 0 && this.m_receiptOptions.IsPrintFromNorm && !normText.Equals(string.Empty)) {
									normSuffix = normText;
								}
								if (i == 1 && this.m_receiptOptions.IsPrintToNorm && !normText.Equals(string.Empty)) {
									normSuffix = normText;
								}
								// In 7-line mode the text goes through KorPad with a fixed length
								// (24 when the barcode image takes the left part, 60 otherwise)
								// and the double-line argument is true; in other modes the text is
								// passed as is, optionally with an auto-sized font.
								if (_productLineNumber == 7) {
									if (this.m_receiptOptions.PrintBarcodeType == 4 && _productLineNumber == 7 && this.m_receiptOptions.IsPrintBarcode) {
										_win.Document.AddBorder(_win.Border(originX + 36.0, lineY, nameWidth - 36.0, rowHeight, KorPad(nameText + normSuffix, 24, false), rowColor, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
									else {
										_win.Document.AddBorder(_win.Border(originX + 1.0, lineY, nameWidth - 2.0, rowHeight, KorPad(nameText + normSuffix, 60, false), rowColor, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
								}
								else if (this.m_receiptOptions.IsAutoFontSize) {
									double fontSize = GMod.AutoFontSize(prodNameFontSize, nameWidth - 2.0, nameText + normSuffix);
									_win.Document.AddBorder(_win.Border(originX + 1.0, lineY, nameWidth - 2.0, rowHeight, nameText + normSuffix, rowColor, fontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								else {
									_win.Document.AddBorder(_win.Border(originX + 1.0, lineY, nameWidth - 2.0, rowHeight, nameText + normSuffix, rowColor, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								if (_productLineNumber == 7) {
									_win.Document.AddBorder(_win.Border(originX + nameWidth + 1.0, lineY, normLen - 2.0, rowHeight, KorPad(productInfo.Lot_Cp2201, 17, false), rowColor, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								else if (this.m_receiptOptions.IsAutoFontSize) {
									double fontSize = GMod.AutoFontSize(prodNameFontSize, normLen - 2.0, productInfo.Lot_Cp2201);
									_win.Document.AddBorder(_win.Border(originX + nameWidth + 1.0, lineY, normLen - 2.0, rowHeight, productInfo.Lot_Cp2201, rowColor, fontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								else {
									_win.Document.AddBorder(_win.Border(originX + nameWidth + 1.0, lineY, normLen - 2.0, rowHeight, productInfo.Lot_Cp2201, rowColor, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
							}
							else {
								// The split layout without lots: the name cell is drawn first,
								// then the spec cell only for the copy whose spec flag is set, so
								// one copy can leave the spec column empty.
								if (_productLineNumber == 7) {
									if (this.m_receiptOptions.PrintBarcodeType == 4 && _productLineNumber == 7 && this.m_receiptOptions.IsPrintBarcode) {
										_win.Document.AddBorder(_win.Border(originX + 36.0, lineY, nameWidth - 36.0, rowHeight, KorPad(nameText, 24, false), rowColor, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
									else {
										_win.Document.AddBorder(_win.Border(originX + 1.0, lineY, nameWidth - 2.0, rowHeight, KorPad(nameText, 60, false), rowColor, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
								}
								else if (this.m_receiptOptions.IsAutoFontSize) {
									double fontSize = GMod.AutoFontSize(prodNameFontSize, nameWidth - 2.0, nameText);
									_win.Document.AddBorder(_win.Border(originX + 1.0, lineY, nameWidth - 2.0, rowHeight, nameText, rowColor, fontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								else {
									_win.Document.AddBorder(_win.Border(originX + 1.0, lineY, nameWidth - 2.0, rowHeight, nameText, rowColor, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								if (i == 0 && this.m_receiptOptions.IsPrintFromNorm && !normText.Equals(string.Empty)) {
									if (_productLineNumber == 7) {
										_win.Document.AddBorder(_win.Border(originX + nameWidth + 1.0, lineY, normLen - 2.0, rowHeight, KorPad(normText, 17, false), rowColor, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
									else if (this.m_receiptOptions.IsAutoFontSize) {
										double fontSize = GMod.AutoFontSize(prodNameFontSize, normLen - 2.0, normText);
										_win.Document.AddBorder(_win.Border(originX + nameWidth + 1.0, lineY, normLen - 2.0, rowHeight, normText, rowColor, fontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
									else {
										_win.Document.AddBorder(_win.Border(originX + nameWidth + 1.0, lineY, normLen - 2.0, rowHeight, normText, rowColor, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
								}
								if (i == 1 && this.m_receiptOptions.IsPrintToNorm && !normText.Equals(string.Empty)) {
									if (_productLineNumber == 7) {
										_win.Document.AddBorder(_win.Border(originX + nameWidth + 1.0, lineY, normLen - 2.0, rowHeight, KorPad(normText, 17, false), rowColor, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
									else if (this.m_receiptOptions.IsAutoFontSize) {
										double fontSize = GMod.AutoFontSize(prodNameFontSize, normLen - 2.0, normText);
										_win.Document.AddBorder(_win.Border(originX + nameWidth + 1.0, lineY, normLen - 2.0, rowHeight, normText, rowColor, fontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
									else {
										_win.Document.AddBorder(_win.Border(originX + nameWidth + 1.0, lineY, normLen - 2.0, rowHeight, normText, rowColor, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
								}
							}
						}
						else {
							// The appended spec is wrapped in parentheses, so a name "A" with spec
							// "B" prints as "A(B)" in the copy whose spec flag is set.
							if (i == 0 && this.m_receiptOptions.IsPrintFromNorm && !normText.Equals(string.Empty)) {
								nameText += string.Format("({0})", normText);
							}
							if (i == 1 && this.m_receiptOptions.IsPrintToNorm && !normText.Equals(string.Empty)) {
								nameText += string.Format("({0})", normText);
							}
							// In 7-line mode the single name cell width is 78 (42 beside a barcode
							// image); the fixed database-user lists switch to width 200 or a
							// KorPad length of 100 instead of 84.
							if (_productLineNumber == 7) {
								if (this.m_receiptOptions.PrintBarcodeType == 4 && _productLineNumber == 7 && this.m_receiptOptions.IsPrintBarcode) {
									if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "prilalin1981") {
										_win.Document.AddBorder(_win.Border(originX + 36.0, lineY, 200.0, rowHeight, nameText, rowColor, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
									else {
										_win.Document.AddBorder(_win.Border(originX + 36.0, lineY, 42.0, rowHeight, KorPad(nameText, 44, false), rowColor, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
								}
								else if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "prilalin1981") {
									_win.Document.AddBorder(_win.Border(originX + 1.0, lineY, 200.0, rowHeight, nameText, rowColor, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								else if (GVar.Db.DbUser == "sample_user3" || GVar.Db.DbUser == "elnodor24") {
									_win.Document.AddBorder(_win.Border(originX + 1.0, lineY, 78.0, rowHeight, KorPad(nameText, 100, false), rowColor, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								else {
									_win.Document.AddBorder(_win.Border(originX + 1.0, lineY, 78.0, rowHeight, KorPad(nameText, 84, false), rowColor, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
							}
							else if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "prilalin1981") {
								if (this.m_receiptOptions.IsAutoFontSize) {
									double fontSize = GMod.AutoFontSize(prodNameFontSize, 200.0, nameText);
									_win.Document.AddBorder(_win.Border(originX + 1.0, lineY, 200.0, rowHeight, nameText, rowColor, fontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								else {
									_win.Document.AddBorder(_win.Border(originX + 1.0, lineY, 200.0, rowHeight, nameText, rowColor, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
							}
							else if (this.m_receiptOptions.IsAutoFontSize) {
								double fontSize = GMod.AutoFontSize(prodNameFontSize, 78.0, nameText);
								_win.Document.AddBorder(_win.Border(originX + 1.0, lineY, 78.0, rowHeight, nameText, rowColor, fontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else {
								_win.Document.AddBorder(_win.Border(originX + 1.0, lineY, 78.0, rowHeight, nameText, rowColor, prodNameFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
						}
						// The unit cell sits at originX + 80, right after the 79-wide name area,
						// and is left blank when IsPrintUnit is off so the column still gets its
						// cell.
						string strUnit = string.Empty;
						if (this.m_receiptOptions.IsPrintUnit) {
							strUnit = productInfo.Unit;
						}
						if (!this.m_receiptOptions.IsAutoFontSize) {
							_win.Document.AddBorder(_win.Border(originX + 80.0, lineY, 9.5, rowHeight, strUnit, rowColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
						}
						else {
							double aSize = GMod.AutoFontSize(this.m_receiptOptions.PriceAmtFontSize, 9.5, strUnit);
							_win.Document.AddBorder(_win.Border(originX + 80.0, lineY, 9.5, rowHeight, strUnit, rowColor, aSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
						}
						string qtyText;
						// A zero quantity prints as blank; other quantities are rounded to
						// OptQtyDecNum places with halves away from zero, then passed to SetComma.
						// The return branch differs only in setting qtyColor red.
						if (productInfo.Qty == 0.0) {
							qtyText = string.Empty;
						}
						else if (productInfo.Qty < 0.0 && this.m_receiptOptions.IsReturnColor) {
							qtyColor = Colors.Red;
							qtyText = _win.SetComma(Math.Round(productInfo.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
						}
						else {
							qtyText = _win.SetComma(Math.Round(productInfo.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
						}
						// Box view replaces the quantity with "box/piece(total)". For example
						// BoxQty 2, PceQty 5, Qty 29 gives "2/5(29)". With zero boxes hidden,
						// BoxQty 0 and PceQty 5 give "/5(5)", which starts with "/" and so falls
						// back to the plain Qty "5".
						if (this.m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse && !GVar.IsBowlUse) {
							if (this.m_receiptOptions.IsBoxZeroView) {
								qtyText = productInfo.BoxQty.ToString();
							}
							else if (productInfo.BoxQty != 0.0) {
								qtyText = productInfo.BoxQty.ToString();
							}
							else {
								qtyText = string.Empty;
							}
							qtyText += "/";
							if (this.m_receiptOptions.IsPceZeroView) {
								qtyText += productInfo.PceQty.ToString();
							}
							else if (productInfo.PceQty != 0.0) {
								qtyText += productInfo.PceQty.ToString();
							}
							qtyText = qtyText + "(" + productInfo.Qty.ToString() + ")";
							if (qtyText[0].ToString() == "/") {
								qtyText = productInfo.Qty.ToString();
							}
							// Texts longer than 11 characters get a wider cell (23 instead of
							// 18.5, starting 2.5 further left) and a fixed 10-point font so the
							// longer box text fits.
							if (qtyText.Length > 11) {
								_win.Document.AddBorder(_win.Border(originX + 89.0, lineY, 23.0, rowHeight, qtyText, qtyColor, 10.0, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else {
								_win.Document.AddBorder(_win.Border(originX + 91.5, lineY, 18.5, rowHeight, qtyText, qtyColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
						}
						else if (this.m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse && GVar.IsBowlUse) {
							if (this.m_receiptOptions.IsBoxZeroView) {
								qtyText = productInfo.BoxQty.ToString();
							}
							else if (productInfo.BoxQty != 0.0) {
								qtyText = productInfo.BoxQty.ToString();
							}
							else {
								qtyText = string.Empty;
							}
							qtyText += "/";
							if (this.m_receiptOptions.IsBowlZeroView) {
								qtyText += productInfo.BowlQty.ToString();
							}
							else if (productInfo.BowlQty != 0.0) {
								qtyText += productInfo.BowlQty.ToString();
							}
							qtyText += "/";
							if (this.m_receiptOptions.IsPceZeroView) {
								qtyText += productInfo.PceQty.ToString();
							}
							else if (productInfo.PceQty != 0.0) {
								qtyText += productInfo.PceQty.ToString();
							}
							qtyText = qtyText + "(" + productInfo.Qty.ToString() + ")";
							// qtyText always has at least two characters here because of the two "/"
							// separators, so qtyText[1] is within range.
							if (qtyText[0].ToString() == "/" && qtyText[1].ToString() == "/") {
								qtyText = productInfo.Qty.ToString();
							}
							if (qtyText.Length > 11) {
								_win.Document.AddBorder(_win.Border(originX + 88.0, lineY, 23.0, rowHeight, qtyText, qtyColor, 10.0, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else {
								_win.Document.AddBorder(_win.Border(originX + 90.5, lineY, 18.5, rowHeight, qtyText, qtyColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
						}
						else {
							_win.Document.AddBorder(_win.Border(originX + 91.5, lineY, 18.5, rowHeight, qtyText, qtyColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
						}
						// Unit price, amount and VAT are shown only when their option is on and
						// either IsBizMode is nonzero or the user may see buy prices.
						if (this.m_receiptOptions.IsPrintPrice && ((int)IsBizMode != 0 || GVar.Auth.IsShowBuyPrice)) {
							if (GVar.ConfigDB.AddonMarsaYn) {
								string priceText = string.Empty;
								string boxPriceText = string.Empty;
								// In the AddonMarsaYn path with box view, the price cell shows
								// "boxPrice/unitPrice", each part blank or "0" when zero depending
								// on IsShowZeroAmount.
								if (this.m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse) {
									if (productInfo.Price == 0.0) {
										if (this.m_receiptOptions.IsShowZeroAmount) {
											priceText = "0";
										}
										else {
											priceText = string.Empty;
										}
									}
									else if (GVar.Db.DbUser.Equals("quamevik") || GVar.Db.DbUser.Equals("nenaratest")) {
										double price = 0.0;
										if (!this.m_receiptOptions.IsPriceADDVat) {
											double supAmt = 0.0;
											double vat = 0.0;
											double tot = 0.0;
											J3Main.DbObject.FnPrice.GetAmtVatTot(productInfo.Price, (TaxType)productInfo.Tax_type, (TaxCalculateType)_data.To.Cust_VATType, out supAmt, out vat, out tot, 0.0, IsBizMode);
											if (_data.To.Cust_VATType == 2) {
												price = productInfo.Price;
											}
											else {
												price = productInfo.Price - vat;
											}
										}
										else {
											price = productInfo.Price;
										}
										priceText = _win.SetComma(Math.Round(price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
									}
									else {
										priceText = _win.SetComma(Math.Round(productInfo.Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
									}
									if (productInfo.Box_Price == 0.0) {
										if (this.m_receiptOptions.IsShowZeroAmount) {
											boxPriceText = "0";
										}
										else {
											boxPriceText = string.Empty;
										}
									}
									else {
										boxPriceText = _win.SetComma(Math.Round(productInfo.Box_Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
									}
									priceText = boxPriceText + "/" + priceText;
								}
								else if (productInfo.Price == 0.0) {
									if (this.m_receiptOptions.IsShowZeroAmount) {
										priceText = "0";
									}
									else {
										priceText = string.Empty;
									}
								}
								else if (GVar.Db.DbUser.Equals("quamevik") || GVar.Db.DbUser.Equals("nenaratest")) {
									double price = 0.0;
									if (!this.m_receiptOptions.IsPriceADDVat) {
										double supAmt = 0.0;
										double vat = 0.0;
										double tot = 0.0;
										J3Main.DbObject.FnPrice.GetAmtVatTot(productInfo.Price, (TaxType)productInfo.Tax_type, (TaxCalculateType)_data.To.Cust_VATType, out supAmt, out vat, out tot, 0.0, IsBizMode);
										if (_data.To.Cust_VATType == 2) {
											price = productInfo.Price;
										}
										else {
											price = productInfo.Price - vat;
										}
									}
									else {
										price = productInfo.Price;
									}
									priceText = _win.SetComma(Math.Round(price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
								}
								else {
									priceText = _win.SetComma(Math.Round(productInfo.Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
								}
								_win.Document.AddBorder(_win.Border(originX + 112.0, lineY, 19.5, rowHeight, priceText, rowColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else {
								string priceText = string.Empty;
								if (productInfo.Price == 0.0) {
									if (this.m_receiptOptions.IsShowZeroAmount) {
										priceText = "0";
									}
									else {
										priceText = string.Empty;
									}
								}
								else if (GVar.Db.DbUser.Equals("quamevik") || GVar.Db.DbUser.Equals("nenaratest")) {
									double price = 0.0;
									if (!this.m_receiptOptions.IsPriceADDVat) {
										double supAmt = 0.0;
										double vat = 0.0;
										double tot = 0.0;
										J3Main.DbObject.FnPrice.GetAmtVatTot(productInfo.Price, (TaxType)productInfo.Tax_type, (TaxCalculateType)_data.To.Cust_VATType, out supAmt, out vat, out tot, 0.0, IsBizMode);
										if (_data.To.Cust_VATType == 2) {
											price = productInfo.Price;
										}
										else {
											price = productInfo.Price - vat;
										}
									}
									else {
										price = productInfo.Price;
									}
									priceText = _win.SetComma(Math.Round(price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
								}
								else {
									priceText = _win.SetComma(Math.Round(productInfo.Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
								}
								// With AddonBrinelix1937Yn and NoPrintAmt 1 on the customer,
								// price, amount and VAT cells are still drawn but with empty text,
								// so the column borders remain.
								if (GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1) {
									priceText = string.Empty;
								}
								_win.Document.AddBorder(_win.Border(originX + 112.0, lineY, 19.5, rowHeight, priceText, rowColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
						}
						if (this.m_receiptOptions.IsPrintAmount && ((int)IsBizMode != 0 || GVar.Auth.IsShowBuyPrice)) {
							// With IsAddVat the amount column shows Amount + Vat; a zero result
							// prints as "0" or blank depending on IsShowZeroAmount, otherwise it
							// is rounded to OptAmtDecNum places.
							double amount = productInfo.Amount;
							if (this.m_receiptOptions.IsAddVat) {
								amount += productInfo.Vat;
							}
							string amountText;
							if (amount == 0.0) {
								if (this.m_receiptOptions.IsShowZeroAmount) {
									amountText = "0";
								}
								else {
									amountText = string.Empty;
								}
							}
							else {
								amountText = _win.SetComma(Math.Round(amount, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
							}
							if (GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1) {
								amountText = string.Empty;
							}
							// Return colouring by type: type 0 turns the whole row red through
							// rowColor, type 2 colours quantity, amount and VAT with qtyColor, and
							// any other type leaves only the quantity cell red.
							if (this.m_receiptOptions.IsReturnColor) {
								if (this.m_receiptOptions.ReturnColorType == 2) {
									_win.Document.AddBorder(_win.Border(originX + 133.5, lineY, 24.5, rowHeight, amountText, qtyColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								else {
									_win.Document.AddBorder(_win.Border(originX + 133.5, lineY, 24.5, rowHeight, amountText, rowColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
							}
							else {
								_win.Document.AddBorder(_win.Border(originX + 133.5, lineY, 24.5, rowHeight, amountText, rowColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
						}
						if (this.m_receiptOptions.IsPrintVat && ((int)IsBizMode != 0 || GVar.Auth.IsShowBuyPrice)) {
							// The column at originX + 160 is chosen by PrintVatRemarksType: 0 is
							// VAT, 4 and 7 are GetPrevSalePrice with true or false, 5 is
							// DetConstName, 6 is VatBarcode, 8 is CustProductBigo left-aligned,
							// and any other value prints Remarks.
							if (this.m_receiptOptions.PrintVatRemarksType == 0) {
								if (this.m_receiptOptions.IsPrintVat && ((int)IsBizMode != 0 || GVar.Auth.IsShowBuyPrice)) {
									string vatText = string.Empty;
									if (productInfo.Vat == 0.0) {
										if (this.m_receiptOptions.IsShowZeroAmount) {
											vatText = "0";
										}
									}
									else {
										vatText = _win.SetComma(Math.Round(productInfo.Vat, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
									}
									if (GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1) {
										vatText = string.Empty;
									}
									if (this.m_receiptOptions.IsReturnColor && this.m_receiptOptions.ReturnColorType == 2) {
										_win.Document.AddBorder(_win.Border(originX + 160.0, lineY, 23.5, rowHeight, vatText, qtyColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
									else {
										_win.Document.AddBorder(_win.Border(originX + 160.0, lineY, 23.5, rowHeight, vatText, rowColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
									}
								}
							}
							else if (this.m_receiptOptions.PrintVatRemarksType == 4) {
								ToInfo to = _data.To;
								_win.Document.AddBorder(_win.Border(originX + 160.0, lineY, 23.5, rowHeight, this.GetPrevSalePrice(to, productInfo, true), rowColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else if (this.m_receiptOptions.PrintVatRemarksType == 5) {
								_win.Document.AddBorder(_win.Border(originX + 160.0, lineY, 23.5, rowHeight, productInfo.DetConstName, rowColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else if (this.m_receiptOptions.PrintVatRemarksType == 6) {
								_win.Document.AddBorder(_win.Border(originX + 160.0, lineY, 23.5, rowHeight, productInfo.VatBarcode, rowColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else if (this.m_receiptOptions.PrintVatRemarksType == 7) {
								ToInfo to = _data.To;
								_win.Document.AddBorder(_win.Border(originX + 160.0, lineY, 23.5, rowHeight, this.GetPrevSalePrice(to, productInfo, false), rowColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else if (this.m_receiptOptions.PrintVatRemarksType == 8) {
								_win.Document.AddBorder(_win.Border(originX + 160.0, lineY, 23.5, rowHeight, productInfo.CustProductBigo, rowColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else if (_productLineNumber == 7) {
								// In 7-line mode Remarks is cut by KorPad to 26 at a 12-point font
								// and to 32 at any other size, so larger text gets fewer
								// characters.
								if (this.m_receiptOptions.PriceAmtFontSize == 12.0) {
									_win.Document.AddBorder(_win.Border(originX + 160.0, lineY, 23.5, rowHeight, KorPad(productInfo.Remarks, 26, false), rowColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								else {
									_win.Document.AddBorder(_win.Border(originX + 160.0, lineY, 23.5, rowHeight, KorPad(productInfo.Remarks, 32, false), rowColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
							}
							else {
								_win.Document.AddBorder(_win.Border(originX + 160.0, lineY, 23.5, rowHeight, productInfo.Remarks, rowColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
						}
						// Move down one row. The remaining-row count below is derived from how far
						// lineY has moved.
						lineY += rowHeight;
						// nextIndex is updated before the stop checks, so the row that triggers a
						// break is counted as printed.
						nextIndex = j + 1;
						if (this.m_receiptOptions.IsReturnColor && this.m_receiptOptions.ReturnColorType == 0) {
							rowColor = Colors.Black;
						}
						if (GVar.ConfigDB.AddonMelsavia) {
							rowColor = Colors.Black;
						}
						if (GVar.ConfigDB.AddonMarsaYn) {
							// Example with 15 rows and stopRow 11: on the notice page the loop
							// breaks after j - _startIndex reaches 11, so 12 rows are drawn and 3
							// remain for the notice. In the AddonMarsaYn path the memo alone also
							// triggers the stop, while the tax totals (IsSumAmt) do not.
							if (_pageIndex == noticePageIndex && j - _startIndex == stopRow && ((this.m_receiptOptions.IsUseNotice && this.m_receiptOptions.Notice.Length > 0) || (this.m_receiptOptions.IsUseNote_Brameza && _data.To.CustMemo2.Length != 0))) {
								break;
							}
						}
						else if (_pageIndex == noticePageIndex && j - _startIndex == stopRow && (this.m_receiptOptions.IsUseNotice && this.m_receiptOptions.Notice.Length > 0 || this.m_receiptOptions.IsSumAmt)) {
							break;
						}
						// Stop once the half is full. lineCount starts at 0, so this allows exactly
						// _productLineNumber rows.
						if (lineCount == _productLineNumber - 1) {
							break;
						}
						lineCount++;
					}
					// remainLines is the number of free rows left in this half for summary lines. It
					// starts at the full row count and is reduced by the notice blocks and by the
					// product rows used.
					remainLines = _productLineNumber;
					// The bottom block is drawn only on the notice page. In the AddonMarsaYn path
					// it can hold the notice, the memo, or both; the other path holds the notice
					// and the tax totals side by side.
					if (GVar.ConfigDB.AddonMarsaYn) {
						double labelOffset = 0.0;
						bool useNotice = false;
						bool useMemo = false;
						bool useBoth = false;
						if (this.m_receiptOptions.IsUseNotice && this.m_receiptOptions.Notice.Length > 0) {
							useNotice = true;
						}
						if (this.m_receiptOptions.IsUseNote_Brameza && _data.To.CustMemo2.Length > 0) {
							useMemo = true;
						}
						if (useNotice && useMemo) {
							useBoth = true;
							// When both the notice and the memo are printed, their label letters
							// start at originY + 88.75 and run down in steps of 4.25. The notice text
							// starts at +84.5 and the memo text at +97.5.
							labelOffset = 88.75;
						}
						// Six label cells run down the left edge from 88.75 to 110.0 in steps of
						// 4.25: three for the notice, then three for the memo, the middle memo
						// cell left blank.
						if (_pageIndex == noticePageIndex && useBoth) {
							_win.Document.AddBorder(_win.Border(originX, originY + labelOffset, 12.0, 4.25, "알", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							labelOffset += 4.25;
							_win.Document.AddBorder(_win.Border(originX, originY + labelOffset, 12.0, 4.25, "림", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							labelOffset += 4.25;
							_win.Document.AddBorder(_win.Border(originX, originY + labelOffset, 12.0, 4.25, "판", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							labelOffset += 4.25;
							// Splitting on both CR and LF with empty entries removed makes a CRLF
							// pair a single break and drops blank lines, so each remaining line
							// gets its own 4.25 step.
							string[] noticeLines = this.m_receiptOptions.Notice.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
							double lineOffset = 0.0;
							int lineLength = 0;
							for (int k = 0; k < noticeLines.Length; k++) {
								if (k > 0) {
									lineOffset += 4.25;
								}
								// Each line is cut to at most 56 characters; for example a
								// 70-character line prints only its first 56, and a 30-character
								// line prints whole.
								lineLength = 56;
								if (noticeLines[k].Length < 56) {
									lineLength = noticeLines[k].Length;
								}
								_win.Document.AddBorder(_win.Border(originX + 11.0, originY + 84.5 + lineOffset, 173.7, 12.0, noticeLines[k].Substring(0, lineLength), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							// Each printed block costs one row in 7-line mode (rows are 8.5 high
							// there) or three rows in 15-line mode, matching the rows held back by
							// stopRow.
							if (_productLineNumber == 7) {
								remainLines--;
							}
							else {
								remainLines -= 3;
							}
							_win.Document.AddBorder(_win.Border(originX, originY + labelOffset, 12.0, 4.25, "메", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							labelOffset += 4.25;
							_win.Document.AddBorder(_win.Border(originX, originY + labelOffset, 12.0, 4.25, string.Empty, this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							labelOffset += 4.25;
							_win.Document.AddBorder(_win.Border(originX, originY + labelOffset, 12.0, 4.25, "모", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							labelOffset += 4.25;
							string[] memoLines = _data.To.CustMemo2.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
							lineOffset = 0.0;
							lineLength = 0;
							for (int l = 0; l < memoLines.Length; l++) {
								if (l > 0) {
									lineOffset += 4.25;
								}
								lineLength = 56;
								if (memoLines[l].Length < 56) {
									lineLength = memoLines[l].Length;
								}
								_win.Document.AddBorder(_win.Border(originX + 11.0, originY + 97.5 + lineOffset, 173.7, 12.0, memoLines[l].Substring(0, lineLength), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							if (_productLineNumber == 7) {
								remainLines--;
							}
							else {
								remainLines -= 3;
							}
						}
						else if (_pageIndex == noticePageIndex) {
							// When only one of the two is used, it takes the same single position:
							// labels at 101.5, 105.75 and 110.0 and text from originY + 97.5.
							if (useNotice) {
								_win.Document.AddBorder(_win.Border(originX, originY + 101.5, 12.0, 4.25, "알", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(originX, originY + 105.75, 12.0, 4.25, "림", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(originX, originY + 110.0, 12.0, 4.5, "판", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								string[] noticeLines = this.m_receiptOptions.Notice.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
								double lineOffset = 0.0;
								int lineLength = 0;
								for (int m = 0; m < noticeLines.Length; m++) {
									if (m > 0) {
										lineOffset += 4.25;
									}
									lineLength = 56;
									if (noticeLines[m].Length < 56) {
										lineLength = noticeLines[m].Length;
									}
									_win.Document.AddBorder(_win.Border(originX + 11.0, originY + 97.5 + lineOffset, 173.7, 12.0, noticeLines[m].Substring(0, lineLength), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								if (_productLineNumber == 7) {
									remainLines--;
								}
								else {
									remainLines -= 3;
								}
							}
							else if (useMemo) {
								_win.Document.AddBorder(_win.Border(originX, originY + 101.5, 12.0, 4.25, "메", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(originX, originY + 105.75, 12.0, 4.25, string.Empty, this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(originX, originY + 110.0, 12.0, 4.5, "모", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								string[] memoLines = _data.To.CustMemo2.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
								double lineOffset = 0.0;
								int lineLength = 0;
								for (int n = 0; n < memoLines.Length; n++) {
									if (n > 0) {
										lineOffset += 4.25;
									}
									lineLength = 56;
									if (memoLines[n].Length < 56) {
										lineLength = memoLines[n].Length;
									}
									_win.Document.AddBorder(_win.Border(originX + 11.0, originY + 97.5 + lineOffset, 173.7, 12.0, memoLines[n].Substring(0, lineLength), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								if (_productLineNumber == 7) {
									remainLines--;
								}
								else {
									remainLines -= 3;
								}
							}
						}
					}
					else {
						// Outside AddonMarsaYn the notice uses NoticeFontSize instead of
						// PriceAmtFontSize, and its lines are passed through KorPad rather than
						// cut at 56.
						if (_pageIndex == noticePageIndex && this.m_receiptOptions.IsUseNotice && this.m_receiptOptions.Notice.Length > 0) {
							_win.Document.AddBorder(_win.Border(originX, originY + 101.5, 12.0, 4.25, "알", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.NoticeFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							_win.Document.AddBorder(_win.Border(originX, originY + 105.75, 12.0, 4.25, "림", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.NoticeFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							_win.Document.AddBorder(_win.Border(originX, originY + 110.0, 12.0, 4.5, "판", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.NoticeFontSize, TextAlignment.Center, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							string[] noticeLines = this.m_receiptOptions.Notice.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
							double lineOffset = 0.0;
							int padLen = 0;
							// The notice pad length shrinks as the totals take width on the right:
							// 112 with no totals, 88 with the three combined totals at originX +
							// 145, 80 with the itemised totals starting at originX + 108.
							if (this.m_receiptOptions.IsSumAmt) {
								if (this.m_receiptOptions.IsSumAmtEach) {
									padLen = 80;
								}
								else {
									padLen = 88;
								}
							}
							else {
								padLen = 112;
							}
							for (int lineIndex = 0; lineIndex < noticeLines.Length; lineIndex++) {
								if (lineIndex > 0) {
									lineOffset += 4.25;
								}
								_win.Document.AddBorder(_win.Border(originX + 11.0, originY + 97.5 + lineOffset, 173.7, 12.0, KorPad(noticeLines[lineIndex], padLen, false), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.NoticeFontSize, TextAlignment.Left, true, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							if (_productLineNumber == 7) {
								remainLines--;
							}
							else {
								remainLines -= 3;
							}
						}
						// IsSumAmtEach prints taxable supply, taxable VAT and exempt supply
						// totals; otherwise it prints the taxable total, the exempt total and
						// Amount + Vat. The "#,##0" format rounds each value to a whole number
						// with thousands separators.
						if (_pageIndex == noticePageIndex && this.m_receiptOptions.IsSumAmt) {
							if (this.m_receiptOptions.IsSumAmtEach) {
								_win.Document.AddBorder(_win.Border(originX + 108.0, originY + 101.5, 50.0, 4.25, "과세 공급가액 합계", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(originX + 160.0, originY + 101.5, 23.5, 4.25, string.Format("{0:#,##0}", _data.Total.Tot_TaxY_SupAmt), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(originX + 108.0, originY + 105.75, 50.0, 4.25, "과세 부가세액 합계", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(originX + 160.0, originY + 105.75, 23.5, 4.25, string.Format("{0:#,##0}", _data.Total.Tot_TaxY_Vat), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(originX + 108.0, originY + 110.0, 50.0, 4.25, "면세 공급가액 합계", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(originX + 160.0, originY + 110.0, 23.5, 4.25, string.Format("{0:#,##0}", _data.Total.Tot_TaxN_SupAmt), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else {
								_win.Document.AddBorder(_win.Border(originX + 145.0, originY + 101.5, 15.0, 4.25, "과세합계", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(originX + 163.0, originY + 101.5, 20.0, 4.25, string.Format("{0:#,##0}", _data.Total.Tot_TaxY), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(originX + 145.0, originY + 105.75, 15.0, 4.25, "면세합계", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(originX + 163.0, originY + 105.75, 20.0, 4.25, string.Format("{0:#,##0}", _data.Total.Tot_TaxN), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(originX + 145.0, originY + 110.0, 15.0, 4.5, "총  합계", this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(originX + 163.0, originY + 110.0, 20.0, 4.25, string.Format("{0:#,##0}", _data.Total.Amount + _data.Total.Vat), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							// The rows are taken off only if the notice has not already taken
							// them, which is checked by remainLines still being the full count.
							if (_productLineNumber == 7) {
								if (remainLines == 7) {
									remainLines--;
								}
							}
							else if (remainLines == 15) {
								remainLines -= 3;
							}
						}
					}
					// The product rows used are recovered from lineY. Example: 12 rows of 4.25
					// move lineY by 51, and 51 / 4.25 = 12, so 15 - 3 (notice) - 12 leaves 0 and
					// nothing more is printed. Convert.ToInt32 rounds to the nearest integer,
					// absorbing floating-point drift in the sum.
					remainLines -= Convert.ToInt32((lineY - (originY + 50.5)) / rowHeight);
					// The DC, quantity total and receipt lines are each printed once per
					// statement, on the first page with room. The printed flag is set only after
					// the last copy drawn (i == 1, or the upper copy when only that is printed),
					// so both halves show the line.
					if (remainLines > 0 && this.m_receiptOptions.IsDcChangeTotal && _data.Total.Dc != 0.0 && !_data.Total.IsPrintDc) {
						// DC is shown only with IsDcChangeTotal and a nonzero total DC, rounded to
						// OptAmtDecNum places and placed in the amount column. Each summary line
						// moves lineY by rowHeight even though its cell is 4.25 high, so in 7-line
						// mode it uses a full double row.
						string dcText = string.Format("DC : {0}", _win.SetComma(Math.Round(_data.Total.Dc, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString()));
						_win.Document.AddBorder(_win.Border(originX + 133.5, lineY, 24.5, 4.25, dcText, rowColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
						if (i == 1 || this.m_receiptOptions.PrintA4HalfPaperUpDown == 1) {
							_data.Total.IsPrintDc = true;
						}
						lineY += rowHeight;
						remainLines--;
					}
					// The quantity total needs a nonzero total or IsQntSumZeroView. Its label goes
					// in the name column and its value follows the same box, bowl and 11-character
					// rules as the product rows.
					if (remainLines > 0 && this.m_receiptOptions.IsPrintQntSum && !_data.Total.IsPrintQty) {
						if (_data.Total.Qty != 0.0 || this.m_receiptOptions.IsQntSumZeroView) {
							string qtySumText;
							Color qtySumColor = rowColor;
							if (Convert.ToDouble(_data.Total.Qty) == 0.0) {
								if (this.m_receiptOptions.IsQntSumZeroView) {
									qtySumText = "0";
								}
								else {
									qtySumText = string.Empty;
								}
							}
							else if (_data.Total.Qty < 0.0 && this.m_receiptOptions.IsReturnColor) {
								qtySumColor = Colors.Red;
								qtySumText = _win.SetComma(Math.Round(_data.Total.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
							}
							else {
								qtySumText = _win.SetComma(Math.Round(_data.Total.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
							}
							_win.Document.AddBorder(_win.Border(originX + 1.0, lineY, 79.0, 4.25, "[수량합계]", qtySumColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							if (this.m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse && !GVar.IsBowlUse) {
								if (this.m_receiptOptions.IsBoxZeroView) {
									qtySumText = _data.Total.BoxQty.ToString();
								}
								else if (_data.Total.BoxQty != 0.0) {
									qtySumText = _data.Total.BoxQty.ToString();
								}
								else {
									qtySumText = string.Empty;
								}
								qtySumText += "/";
								if (this.m_receiptOptions.IsPceZeroView) {
									qtySumText += _data.Total.PceQty.ToString();
								}
								else if (_data.Total.PceQty != 0.0) {
									qtySumText += _data.Total.PceQty.ToString();
								}
								qtySumText = qtySumText + "(" + _data.Total.Qty.ToString() + ")";
								if (qtySumText[0].ToString() == "/") {
									qtySumText = _data.Total.Qty.ToString();
								}
								if (qtySumText.Length > 11) {
									_win.Document.AddBorder(_win.Border(originX + 89.0, lineY, 23.0, 4.25, qtySumText, qtySumColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								else {
									_win.Document.AddBorder(_win.Border(originX + 91.5, lineY, 18.5, 4.25, qtySumText, qtySumColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
							}
							else if (this.m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse && GVar.IsBowlUse) {
								if (this.m_receiptOptions.IsBoxZeroView) {
									qtySumText = _data.Total.BoxQty.ToString();
								}
								else if (_data.Total.BoxQty != 0.0) {
									qtySumText = _data.Total.BoxQty.ToString();
								}
								else {
									qtySumText = string.Empty;
								}
								qtySumText += "/";
								if (this.m_receiptOptions.IsBowlZeroView) {
									qtySumText += _data.Total.BowlQty.ToString();
								}
								else if (_data.Total.BowlQty != 0.0) {
									qtySumText += _data.Total.BowlQty.ToString();
								}
								qtySumText += "/";
								if (this.m_receiptOptions.IsPceZeroView) {
									qtySumText += _data.Total.PceQty.ToString();
								}
								else if (_data.Total.PceQty != 0.0) {
									qtySumText += _data.Total.PceQty.ToString();
								}
								qtySumText = qtySumText + "(" + _data.Total.Qty.ToString() + ")";
								if (qtySumText[0].ToString() == "/" && qtySumText[1].ToString() == "/") {
									qtySumText = _data.Total.Qty.ToString();
								}
								if (qtySumText.Length > 11) {
									_win.Document.AddBorder(_win.Border(originX + 88.0, lineY, 23.0, 4.25, qtySumText, qtySumColor, 10.0, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
								else {
									_win.Document.AddBorder(_win.Border(originX + 90.5, lineY, 18.5, 4.25, qtySumText, qtySumColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								}
							}
							else {
								_win.Document.AddBorder(_win.Border(originX + 91.5, lineY, 18.5, 4.25, qtySumText, qtySumColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							if (i == 1 || this.m_receiptOptions.PrintA4HalfPaperUpDown == 1) {
								_data.Total.IsPrintQty = true;
							}
							lineY += rowHeight;
							remainLines--;
						}
					}
					// The receipt line needs a nonzero receipt or offset total. Its title depends
					// on the offset: no offset means a plain receipt, an offset equal to the whole
					// total means an offset only, and anything else means both.
					if (remainLines > 0 && this.m_receiptOptions.IsPrintReceive && (_data.Total.ReceiveTotal != 0.0 || _data.Total.ReceiveTotal_OffSet != 0.0) && !_data.Total.IsPrintReceive) {
						string receiveTitle = string.Empty;
						if (_data.Total.ReceiveTotal_OffSet == 0.0) {
							// Without Compnidx a fixed composite-payment title is used; with it,
							// the single receipt record for Nidx is read to name the payment kind
							// from its dealtype column.
							if (!_data.Total.Compnidx) {
								receiveTitle = "[ 입  금(복합결제) ]";
							}
							else {
								// Column order of this query matters below: 0 is dealtype, 1 the
								// bank name, 2 the amount, 3 the used points and 4 the deal date.
								DataTable receiveTable = GVar.Db.GetDataTable("SELECT dealtype, b.name, r.amount , r.usepoint ,r.dealdate FROM receive AS r LEFT JOIN bankbook AS bb ON r.bankbook_code = bb.nidx LEFT JOIN bank AS b on bb.bankcode = b.code WHERE r.nidx = " + _data.Total.Nidx.ToString(), true, false);
								if (this.m_receiptOptions.IsPrintReceiveDealDate) {
									// With IsPrintReceiveDealDate the title starts with six
									// characters of the date text taken from index 5, and the
									// payment kind is appended after it.
									receiveTitle = receiveTable.Rows[0][4].ToString().Substring(5, 6);
								}
								// Points take priority: an amount of "0" with nonzero used points
								// is labelled as points before dealtype is checked. Dealtype 0, 1
								// and 2 get fixed labels; the bank-book case builds its title from
								// the bank name and does not keep the date prefix.
								if (receiveTable.Rows[0][2].ToString() == "0" && receiveTable.Rows[0][3].ToString() != "0") {
									receiveTitle += "[ 입  금(포인트)]";
								}
								else if (receiveTable.Rows[0][0].ToString() == "0") {
									receiveTitle += "[ 입  금(현금)]";
								}
								else if (receiveTable.Rows[0][0].ToString() == "1") {
									receiveTitle += "[ 입  금(카드)]";
								}
								else if (receiveTable.Rows[0][0].ToString() == "2") {
									if (receiveTable.Rows[0][1] != null) {
										receiveTitle = "[ 입  금(통장 " + receiveTable.Rows[0][1].ToString() + ")]";
									}
									else {
										receiveTitle = "[ 입  금(통장 " + receiveTable.Rows[0][1].ToString() + " 등)]";
									}
								}
								else {
									receiveTitle += "[ 입  금(";
									// Other deal types are named from dictionary group 6; names
									// longer than 25 bytes in Encoding.Default are cut by KorPad
									// to 25 so the title fits the 79-wide cell.
									string dealTypeName = J3Main.DbObject.CodeDciotionaryTable.GetNameOrCode(GVar.Db, 6, receiveTable.Rows[0][0].ToString(), false, false);
									if (Encoding.Default.GetBytes(dealTypeName).Length > 25) {
										dealTypeName = GMod.KorPad(dealTypeName, 25, false);
									}
									receiveTitle = receiveTitle + dealTypeName + ")]";
								}
							}
						}
						else if (_data.Total.ReceiveTotal_OffSet == _data.Total.ReceiveTotal) {
							receiveTitle = "[ 상  계 ]";
						}
						else {
							receiveTitle = "[ 입금 + 상계 ]";
						}
						// Receipt figures are formatted with "#,##0", so they print as whole
						// numbers with thousands separators regardless of OptAmtDecNum.
						string receiveTotalText = _data.Total.ReceiveTotal.ToString("#,##0");
						string receiveAmountText = _data.Total.ReceiveAmount.ToString("#,##0");
						string receiveDcText = _data.Total.ReceiveDC.ToString("#,##0");
						// This branch prints the receipt as one total line. The else branch, used
						// without Compnidx when IsReceiveDealType is on, prints only the title
						// with an empty amount and leaves IsPrintReceive unset so the per-record
						// lines below follow it.
						if (_data.Total.Compnidx || !this.m_receiptOptions.IsReceiveDealType) {
							if (this.m_receiptOptions.IsReceiveDC) {
								// With IsReceiveDC in 15-line mode, an even remainLines first
								// moves lineY down one row; the title cell is 6.375 high and the
								// amount and DC cells 8.5, so they span two single rows while
								// remainLines is reduced by one.
								if (_productLineNumber == 15 && remainLines % 2 == 0) {
									lineY += rowHeight;
								}
								_win.Document.AddBorder(_win.Border(originX + 1.0, lineY, 79.0, 6.375, receiveTitle, _data.ReceiveTxtColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(originX + 133.5, lineY, 24.5, 8.5, receiveAmountText, _data.ReceiveTxtColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(originX + 159.0, lineY, 24.5, 8.5, "입금DC: " + receiveDcText, _data.ReceiveTxtColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							else {
								_win.Document.AddBorder(_win.Border(originX + 1.0, lineY, 79.0, 4.25, receiveTitle, _data.ReceiveTxtColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
								_win.Document.AddBorder(_win.Border(originX + 133.5, lineY, 24.5, 4.25, receiveTotalText, _data.ReceiveTxtColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							}
							if (i == 1 || this.m_receiptOptions.PrintA4HalfPaperUpDown == 1) {
								_data.Total.IsPrintReceive = true;
							}
							lineY += rowHeight;
							remainLines--;
						}
						else {
							_win.Document.AddBorder(_win.Border(originX + 1.0, lineY, 79.0, 4.25, receiveTitle, _data.ReceiveTxtColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							_win.Document.AddBorder(_win.Border(originX + 133.5, lineY, 24.5, 4.25, string.Empty, _data.ReceiveTxtColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							lineY += rowHeight;
							remainLines--;
						}
					}
					// Lists each receipt record on its own line. These lines are printed only while
					// free rows remain, and only once per statement.
					if (remainLines > 0 && !_data.Total.Compnidx && this.m_receiptOptions.IsReceiveDealType && _data.Total.Nidxs != null && !_data.Total.IsPrintReceive) {
						string txt = string.Empty;
						// GetReceiveInfo returns one row per receipt record for Nidxs; column 0 is
						// used as the date, 1 as the amount and 3 as the text of each line.
						DataTable receiveInfo = this.GetReceiveInfo(_data.Total.Nidxs);
						txt = string.Empty;
						string value = string.Empty;
						// The loop also stops when remainLines reaches 0. IsPrintReceive is set
						// afterwards either way, so records that did not fit are not printed on a
						// later page.
						for (int receiveRow = 0; receiveRow < receiveInfo.Rows.Count && remainLines > 0; receiveRow++) {
							txt = string.Empty;
							if (this.m_receiptOptions.IsPrintReceiveDealDate) {
								txt = receiveInfo.Rows[receiveRow][0].ToString().Substring(5, 6);
							}
							txt += receiveInfo.Rows[receiveRow][3].ToString();
							value = _win.SetComma(Math.Round(GMod.ConvertDbToDouble(receiveInfo.Rows[receiveRow][1]), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
							_win.Document.AddBorder(_win.Border(originX + 1.0, lineY, 79.0, 4.25, txt, _data.ReceiveTxtColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							_win.Document.AddBorder(_win.Border(originX + 133.5, lineY, 24.5, 4.25, value, _data.ReceiveTxtColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
							lineY += rowHeight;
							remainLines--;
						}
						if (i == 1 || this.m_receiptOptions.PrintA4HalfPaperUpDown == 1) {
							_data.Total.IsPrintReceive = true;
						}
					}
					// Any free row left after the summary lines gets a centred end-of-list marker
					// across the name column, one per copy.
					if (remainLines > 0) {
						string blankText = "==== 이 하 여 백 ====";
						_win.Document.AddBorder(_win.Border(originX, lineY, 79.5, 4.25, blankText, rowColor, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, string.Empty, VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
					}
				}
			}
			// nextIndex stays 0 when no product row was drawn, for example when _startIndex is
			// already at or past the end of ProductList.
			return nextIndex;
		}
    }
}
