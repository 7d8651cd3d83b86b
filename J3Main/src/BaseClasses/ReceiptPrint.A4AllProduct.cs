/*
 * Draws one page of an A4 product-list receipt into the preview window's document and returns how
 * far into the product list it got. Each row of the loop writes absolutely positioned text boxes
 * for name, unit, quantity, price, amount and a VAT or remarks column. Those boxes go left to
 * right across the page, and lineY steps down one row at a time. The loop stops at the page's row
 * limit or early on the page reserved for a notice block. After the loop, remainLines tracks the
 * free rows, which take the notice or sum block and then, while rows remain, the DC, quantity-sum
 * and receipt lines and a closing marker. The IsPrintDc, IsPrintQty and IsPrintReceive flags on
 * _data.Total are set here, so across repeated calls for later pages each of those summaries is
 * drawn once.
 */
using J3Main.DbObject;
using MjLib;
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Windows;
using System.Windows.Media;

namespace J3Main.BaseClasses
{
	public partial class ReceiptPrint
	{
		/// <summary>
		/// _productLineNumber selects the layout: 21 gives double-height rows and any other value
		/// gives single rows. The code counts on 42 in a few spots. Starting at _startIndex, it
		/// returns one past the index of the last product drawn, or 0 if the loop never runs.
		/// </summary>
		private int ReceiptPrintA4AllProduct(PrintPreviewWindow _win, PrintData _data, int _productLineNumber, int _pageIndex, int _startIndex, int _lastIndex)
		{
			// color persists across loop iterations and is only reset at specific points, so one
			// row's red can carry into the post-loop summary lines that also use it.
			Color color = Colors.Black;
			bool isDoubleLine = false;
			// Fixed offsets plus the user margins. Every box below is placed relative to x_Pos and
			// y_Pos, so changing the margins moves the whole page.
			double x_Pos = 13.0 + m_receiptOptions.marginX;
			double y_Pos = 25.0 + m_receiptOptions.marginY;
			double prodFontSize = m_receiptOptions.ProdNameFontSize;
			int result = 0;
			// Product rows start 50.5 below y_Pos. Row count is later recovered from (lineY -
			// (y_Pos + 50.5)) / height, so this start value must stay in step with the remainLines
			// calculation.
			double lineY = y_Pos + 50.5;
			// Declared outside the loop and passed by ref to getPntDealDate, so its value carries
			// from one product row to the next.
			string pntDate = string.Empty;
			double height = 0.0;
			// Both layouts fill the same vertical span: 21 rows × 8.5 = 178.5 and 42 rows × 4.25 =
			// 178.5.
			if (_productLineNumber == 21)
			{
				height = 8.5;
				isDoubleLine = true;
			}
			else
			{
				height = 4.25;
			}
			int lineCount = 0;
			int noticePageIndex;
			// The notice or sum block appears on one page only: the last page when the option is
			// set, otherwise page 0.
			if (m_receiptOptions.IsLastPageUseNoticeView)
			{
				noticePageIndex = _lastIndex;
			}
			else
			{
				noticePageIndex = 0;
			}
			// For two specific database users in SALE mode, a barcode of the deal number is drawn
			// in the page header.
			if (GVar.Db.DbUser == "store_a01" || GVar.Db.DbUser == "store_b02")
			{
				if (IsBizMode == BizMode.SALE)
				{
					Report.BarCodePrint_Receipt barCodePrint_Receipt = null;
					string barcodePath = string.Empty;
					// The deal number is embedded in the SQL text with single quotes doubled. The
					// resulting one-row table feeds the barcode report.
					barCodePrint_Receipt = new Report.BarCodePrint_Receipt(m_db.GetDataTable("SELECT 1 as num, dealnum as name_1, dealnum AS pce_bcode_1 FROM sale_m WHERE dealnum = '" + _data.DealnumFrom.Replace("'", "''") + "'"));
					barcodePath = AppDomain.CurrentDomain.BaseDirectory + "BarcodeImages\\";
					// A failure to create the image folder is only written to the console.
					// Execution continues, and ExportToImage then runs against that path
					// regardless.
					try
					{
						new System.IO.DirectoryInfo(barcodePath).Create();
					}
					catch (Exception ex)
					{
						Console.WriteLine(ex.Message);
					}
					// The image file is named after the deal number, so printing the same deal
					// again writes to the same file.
					barcodePath = barcodePath + _data.DealnumFrom + ".png";
					barCodePrint_Receipt.ExportToImage(barcodePath);
					_win.Document.AddImage(_win.Image(x_Pos - 71.3, 6.0, 300.0, 8.0, barcodePath, color, 14f, TextAlignment.Left, false, true, false, true, true));
					// Formats the deal number as 6-4-2 characters, for example 123456789012
					// becomes 123456-7890-12. Substring requires DealnumFrom to be at least 12
					// characters long.
					_win.Document.AddBorder(_win.Border(x_Pos + 9.0, 20.0, 300.0, 4.0, _data.DealnumFrom.Substring(0, 6) + "-" + _data.DealnumFrom.Substring(6, 4) + "-" + _data.DealnumFrom.Substring(10, 2), color, 11f, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
				}
			}
			// lineCount is the row number within this page, while i is the absolute product index.
			for (int i = _startIndex; i < _data.ProductList.Count; i++)
			{
				ProductInfo productInfo = _data.ProductList[i];
				Color qtyColor = color;
				// For returns (negative quantity) with return colouring on, the quantity turns
				// red. With ReturnColorType 0 the whole row turns red, and that is reset to black
				// after the row is drawn.
				if (productInfo.Qty < 0.0 && m_receiptOptions.IsReturnColor)
				{
					qtyColor = Colors.Red;
					if (m_receiptOptions.ReturnColorType == 0)
					{
						color = Colors.Red;
					}
				}
				else
				{
					color = Colors.Black;
					qtyColor = Colors.Black;
				}
				// Under this add-on, the product with code 1 and exactly this name is drawn in
				// red. color is reset to black at the end of the iteration.
				if (GVar.ConfigDB.AddonMelsavia && productInfo.Code == 1 && productInfo.Name == "사용마일리지")
				{
					color = Colors.Red;
				}
				string str = string.Empty;
				if (m_receiptOptions.IsPrintDealSeq)
				{
					// Adds a two-digit sequence number from the absolute index, e.g. i = 4 gives
					// "05 ".
					str += $"{i + 1:00} ";
				}
				// The deal date goes into the row text when the printed range covers more than one
				// date, or for two database users whenever date printing is on.
				if ((m_receiptOptions.IsPrintDealdate && !_data.DealdateFrom.Equals(_data.DealdateTo)) || (m_receiptOptions.IsPrintDealdate && (GVar.Db.DbUser == "store_c03" || GVar.Db.DbUser == "store_d04")))
				{
					string dealDateText = string.Empty;
					getPntDealDate(ref pntDate, ref dealDateText, ref str, ref productInfo, m_receiptOptions.IsAllDealdate);
				}
				if (m_receiptOptions.IsPrintBarcode && !productInfo.Barcode.Equals(string.Empty))
				{
					// Barcode type 4 on the 21-row layout renders a barcode image for each
					// product. It shifts the name text 36 units right to make room. Other types
					// add the barcode as text instead.
					if (m_receiptOptions.PrintBarcodeType == 4 && _productLineNumber == 21)
					{
						Report.BarCodePrint_Receipt prodBarcodeReport = null;
						string prodBarcodePath = string.Empty;
						// The product code is concatenated into the query as a number. Each image
						// is written to BarcodeImages\<code>.png, so repeated products overwrite
						// the same file.
						prodBarcodeReport = new Report.BarCodePrint_Receipt(m_db.GetDataTable("SELECT 1 as num, name as name_1, pce_bcode1 as pce_bcode_1 FROM product_m WHERE code = " + productInfo.Code.ToString()));
						prodBarcodePath = AppDomain.CurrentDomain.BaseDirectory + "BarcodeImages\\";
						try
						{
							new System.IO.DirectoryInfo(prodBarcodePath).Create();
						}
						catch (Exception ex2)
						{
							Console.WriteLine(ex2.Message);
						}
						prodBarcodePath = prodBarcodePath + productInfo.Code.ToString() + ".png";
						prodBarcodeReport.ExportToImage(prodBarcodePath);
						// The image sits at half the current row's Y plus 0.1. Its readable
						// barcode value goes 5.3 below the row's top.
						_win.Document.AddImage(_win.Image(x_Pos - 72.6, lineY / 2.0 + 0.1, 300.0, 6.0, prodBarcodePath, color, 14f, TextAlignment.Left, false, true, false, true, true));
						_win.Document.AddBorder(_win.Border(x_Pos + 1.0, lineY + 5.3, 300.0, 4.0, productInfo.Barcode_Only.ToString(), color, 8f, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
					}
					else
					{
						str += $"{productInfo.Barcode} ";
					}
				}
				str += $"{productInfo.Name}";
				// With tax marking on, rows with Tax_type 0 get "* " and all others get two
				// spaces, so names stay aligned.
				if (m_receiptOptions.IsTaxProductMark)
				{
					if (productInfo.Tax_type == 0)
					{
						str = "* " + str;
					}
					else
					{
						str = "  " + str;
					}
				}
				string normText = productInfo.Norm;
				// normText can gain a leading space and the remarks even when Norm is empty.
				if (m_receiptOptions.IsPrintNormSideRemarks)
				{
					normText += $" {productInfo.PRemarks}";
				}
				double normLen = m_receiptOptions.NormLen;
				// Splits the 79-unit name area between name and norm columns. For example, NormLen
				// 20 gives a name box at x+1 of width 77 and a norm box at x+21 of width 18. The
				// 2-unit gutters come from the +1 and -2 offsets.
				double nameWidth = 79.0 - normLen;
				// In split mode the norm (or the lot field) gets its own column. Otherwise it is
				// appended in parentheses to the name.
				if (m_receiptOptions.IsProdSplitNorm || m_receiptOptions.IsProdLot_Cp2201)
				{
					// Lot mode needs both the receipt option and the config add-on. When only the
					// option is set, control falls to the ordinary split-norm branches below,
					// which print normText in the right column.
					if (m_receiptOptions.IsProdLot_Cp2201 && GVar.ConfigDB.AddonCp2201Yn)
					{
						if (m_receiptOptions.PrintBarcodeType == 4 && _productLineNumber == 21 && m_receiptOptions.IsPrintBarcode)
						{
							_win.Document.AddBorder(_win.Border(x_Pos + 36.0, lineY, nameWidth - 36.0, height, KorPad(str + normText, 24), color, prodFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true));
							_win.Document.AddBorder(_win.Border(x_Pos + nameWidth + 1.0, lineY, normLen - 2.0, height, productInfo.Lot_Cp2201, color, 11f, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true));
						}
						else if (_productLineNumber != 21 && m_receiptOptions.IsAutoFontSize)
						{
							// The name box is nameWidth - 2 wide, but its size is computed for
							// nameWidth - 36. The lot column gets its own size, computed from an
							// 11pt base.
							double fontSize = GMod.AutoFontSize(prodFontSize, nameWidth - 36.0, str + normText);
							_win.Document.AddBorder(_win.Border(x_Pos + 1.0, lineY, nameWidth - 2.0, height, str + normText, color, fontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true));
							fontSize = GMod.AutoFontSize(11.0, normLen - 2.0, productInfo.Lot_Cp2201);
							_win.Document.AddBorder(_win.Border(x_Pos + nameWidth + 1.0, lineY, normLen - 2.0, height, productInfo.Lot_Cp2201, color, fontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true));
						}
						else
						{
							_win.Document.AddBorder(_win.Border(x_Pos + 1.0, lineY, nameWidth - 2.0, height, str + normText, color, prodFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true));
							_win.Document.AddBorder(_win.Border(x_Pos + nameWidth + 1.0, lineY, normLen - 2.0, height, productInfo.Lot_Cp2201, color, 11f, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true));
						}
					}
					else if (m_receiptOptions.PrintBarcodeType == 4 && _productLineNumber == 21 && m_receiptOptions.IsPrintBarcode)
					{
						_win.Document.AddBorder(_win.Border(x_Pos + 36.0, lineY, nameWidth - 36.0, height, KorPad(str, 24), color, prodFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true));
						_win.Document.AddBorder(_win.Border(x_Pos + nameWidth + 1.0, lineY, normLen - 2.0, height, normText, color, prodFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true));
					}
					else if (_productLineNumber != 21 && m_receiptOptions.IsAutoFontSize)
					{
						double fontSize = GMod.AutoFontSize(prodFontSize, nameWidth - 2.0, str);
						_win.Document.AddBorder(_win.Border(x_Pos + 1.0, lineY, nameWidth - 2.0, height, str, color, fontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true));
						fontSize = GMod.AutoFontSize(prodFontSize, normLen - 2.0, normText);
						_win.Document.AddBorder(_win.Border(x_Pos + nameWidth + 1.0, lineY, normLen - 2.0, height, normText, color, fontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true));
					}
					else
					{
						_win.Document.AddBorder(_win.Border(x_Pos + 1.0, lineY, nameWidth - 2.0, height, str, color, prodFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true));
						_win.Document.AddBorder(_win.Border(x_Pos + nameWidth + 1.0, lineY, normLen - 2.0, height, normText, color, prodFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true));
					}
				}
				else
				{
					// Empty norm text is omitted entirely rather than printed as "()".
					if (!normText.Equals(string.Empty))
					{
						str += $"({normText})";
					}
					// With the barcode image on the left, the name box shrinks to 43 wide starting
					// at x+36. KorPad there gets 44 instead of 84.
					if (m_receiptOptions.PrintBarcodeType == 4 && _productLineNumber == 21 && m_receiptOptions.IsPrintBarcode)
					{
						_win.Document.AddBorder(_win.Border(x_Pos + 36.0, lineY, 43.0, height, KorPad(str, 44), color, prodFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true));
					}
					else if (_productLineNumber != 21 && m_receiptOptions.IsAutoFontSize)
					{
						// The size is computed from the same KorPad(str, 84) text that is drawn,
						// so both see identical content.
						double fontSize = GMod.AutoFontSize(prodFontSize, 77.0, KorPad(str, 84));
						_win.Document.AddBorder(_win.Border(x_Pos + 1.0, lineY, 77.0, height, KorPad(str, 84), color, fontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true));
					}
					else
					{
						_win.Document.AddBorder(_win.Border(x_Pos + 1.0, lineY, 77.0, height, KorPad(str, 84), color, prodFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true));
					}
				}
				string unitText = string.Empty;
				if (m_receiptOptions.IsPrintUnit)
				{
					unitText = productInfo.Unit;
				}
				// The unit column is still drawn, with empty text, when units are off, so the
				// column layout doesn't shift.
				_win.Document.AddBorder(_win.Border(x_Pos + 80.0, lineY, 9.5, height, unitText, color, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
				string qtyText;
				// A zero quantity prints as blank. The box-quantity branches below can still
				// overwrite qtyText.
				if (productInfo.Qty == 0.0)
				{
					qtyText = string.Empty;
				}
				else if (productInfo.Qty < 0.0 && m_receiptOptions.IsReturnColor)
				{
					qtyColor = Colors.Red;
					qtyText = _win.SetComma(Math.Round(productInfo.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
				}
				else
				{
					qtyText = _win.SetComma(Math.Round(productInfo.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
				}
				// Box view builds "box/pce(total)". For example, BoxQty 2, PceQty 5 and Qty 29
				// give "2/5(29)". A hidden zero box count gives "/5(29)", which the leading-slash
				// test collapses to just "29".
				if (m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse && !GVar.IsBowlUse)
				{
					if (m_receiptOptions.IsBoxZeroView)
					{
						qtyText = productInfo.BoxQty.ToString();
					}
					else if (productInfo.BoxQty != 0.0)
					{
						qtyText = productInfo.BoxQty.ToString();
					}
					else
					{
						qtyText = string.Empty;
					}
					qtyText += "/";
					if (m_receiptOptions.IsPceZeroView)
					{
						qtyText += productInfo.PceQty.ToString();
					}
					else if (productInfo.PceQty != 0.0)
					{
						qtyText += productInfo.PceQty.ToString();
					}
					// Qty is appended with plain ToString, without the rounding and SetComma used
					// for the normal quantity.
					qtyText = qtyText + "(" + productInfo.Qty.ToString() + ")";
					if (qtyText[0].ToString() == "/")
					{
						qtyText = productInfo.Qty.ToString();
					}
					// Strings over 11 characters get a wider 23-unit box at 10pt instead of the
					// 18.5-unit box at the configured size.
					if (qtyText.Length > 11)
					{
						_win.Document.AddBorder(_win.Border(x_Pos + 89.0, lineY, 23.0, height, qtyText, qtyColor, 10f, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
					}
					else
					{
						_win.Document.AddBorder(_win.Border(x_Pos + 91.5, lineY, 18.5, height, qtyText, qtyColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
					}
				}
				else if (m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse && GVar.IsBowlUse)
				{
					// With bowls as well, the text is "box/bowl/pce(total)". Falling back to the
					// bare total needs both box and bowl to be blank, e.g. "//3(3)" becomes "3",
					// while "/1/3(7)" is kept.
					if (m_receiptOptions.IsBoxZeroView)
					{
						qtyText = productInfo.BoxQty.ToString();
					}
					else if (productInfo.BoxQty != 0.0)
					{
						qtyText = productInfo.BoxQty.ToString();
					}
					else
					{
						qtyText = string.Empty;
					}
					qtyText += "/";
					if (m_receiptOptions.IsBowlZeroView)
					{
						qtyText += productInfo.BowlQty.ToString();
					}
					else if (productInfo.BowlQty != 0.0)
					{
						qtyText += productInfo.BowlQty.ToString();
					}
					qtyText += "/";
					if (m_receiptOptions.IsPceZeroView)
					{
						qtyText += productInfo.PceQty.ToString();
					}
					else if (productInfo.PceQty != 0.0)
					{
						qtyText += productInfo.PceQty.ToString();
					}
					qtyText = qtyText + "(" + productInfo.Qty.ToString() + ")";
					// Only a "//" prefix triggers the fallback here, unlike the single-slash test
					// in the box-only branch.
					if (qtyText[0].ToString() == "/")
					{
						if (qtyText[1].ToString() == "/")
						{
							qtyText = productInfo.Qty.ToString();
						}
					}
					if (qtyText.Length > 11)
					{
						_win.Document.AddBorder(_win.Border(x_Pos + 88.0, lineY, 23.0, height, qtyText, qtyColor, 10f, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
					}
					else
					{
						_win.Document.AddBorder(_win.Border(x_Pos + 90.5, lineY, 18.5, height, qtyText, qtyColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
					}
				}
				else
				{
					_win.Document.AddBorder(_win.Border(x_Pos + 91.5, lineY, 18.5, height, qtyText, qtyColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, isDoubleLine, true));
				}
				// Prices appear only in non-zero business modes, or when the user is authorised to
				// see buy prices. The amount and VAT columns use the same gate.
				if (m_receiptOptions.IsPrintPrice && ((int)IsBizMode != 0 || GVar.Auth.IsShowBuyPrice))
				{
					if (GVar.ConfigDB.AddonMarsaYn)
					{
						string priceText = string.Empty;
						string boxPriceText = string.Empty;
						// Under this add-on with box view, the price cell reads "boxPrice/price".
						// Either side may be "0" or empty depending on IsShowZeroAmount.
						if (m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse)
						{
							if (productInfo.Price == 0.0)
							{
								if (m_receiptOptions.IsShowZeroAmount)
								{
									priceText = "0";
								}
								else
								{
									priceText = string.Empty;
								}
							}
							else if (GVar.Db.DbUser.Equals("store_e05") || GVar.Db.DbUser.Equals("store_f06"))
							{
								// For two database users without the VAT-included option, the VAT
								// from FnPrice.GetAmtVatTot is subtracted from the unit price. For
								// example, if it yields vat 1000 for price 11000, then 10000
								// prints. Cust_VATType 2 keeps the price unchanged.
								double price = 0.0;
								if (!m_receiptOptions.IsPriceADDVat)
								{
									double sup_amt = 0.0;
									double vat = 0.0;
									double tot = 0.0;
									FnPrice.GetAmtVatTot(productInfo.Price, (TaxType)productInfo.Tax_type, (TaxCalculateType)_data.To.Cust_VATType, out sup_amt, out vat, out tot, 0.0, IsBizMode);
									if (_data.To.Cust_VATType == 2)
									{
										price = productInfo.Price;
									}
									else
									{
										price = productInfo.Price - vat;
									}
								}
								else
								{
									price = productInfo.Price;
								}
								priceText = _win.SetComma(Math.Round(price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
							}
							else
							{
								priceText = _win.SetComma(Math.Round(productInfo.Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
							}
							if (productInfo.Box_Price == 0.0)
							{
								if (m_receiptOptions.IsShowZeroAmount)
								{
									boxPriceText = "0";
								}
								else
								{
									boxPriceText = string.Empty;
								}
							}
							else
							{
								boxPriceText = _win.SetComma(Math.Round(productInfo.Box_Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
							}
							// The box price comes first. With both prices zero and zero display
							// off, the cell shows just "/".
							priceText = boxPriceText + "/" + priceText;
						}
						else if (productInfo.Price == 0.0)
						{
							if (m_receiptOptions.IsShowZeroAmount)
							{
								priceText = "0";
							}
						}
						else if (GVar.Db.DbUser.Equals("store_e05") || GVar.Db.DbUser.Equals("store_f06"))
						{
							double price = 0.0;
							if (!m_receiptOptions.IsPriceADDVat)
							{
								double sup_amt = 0.0;
								double vat = 0.0;
								double tot = 0.0;
								FnPrice.GetAmtVatTot(productInfo.Price, (TaxType)productInfo.Tax_type, (TaxCalculateType)_data.To.Cust_VATType, out sup_amt, out vat, out tot, 0.0, IsBizMode);
								if (_data.To.Cust_VATType == 2)
								{
									price = productInfo.Price;
								}
								else
								{
									price = productInfo.Price - vat;
								}
							}
							else
							{
								price = productInfo.Price;
							}
							priceText = _win.SetComma(Math.Round(price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
						}
						else
						{
							priceText = _win.SetComma(Math.Round(productInfo.Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
						}
						// The customer's NoPrintAmt flag blanks the price, and the same check
						// later blanks amount and VAT, leaving the columns present but empty.
						if (GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1)
						{
							priceText = string.Empty;
						}
						_win.Document.AddBorder(_win.Border(x_Pos + 112.0, lineY, 19.5, height, priceText, color, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
					}
					else
					{
						string priceText = string.Empty;
						if (productInfo.Price == 0.0)
						{
							if (m_receiptOptions.IsShowZeroAmount)
							{
								priceText = "0";
							}
						}
						else if (GVar.Db.DbUser.Equals("store_e05") || GVar.Db.DbUser.Equals("store_f06"))
						{
							double price = 0.0;
							if (!m_receiptOptions.IsPriceADDVat)
							{
								double sup_amt = 0.0;
								double vat = 0.0;
								double tot = 0.0;
								FnPrice.GetAmtVatTot(productInfo.Price, (TaxType)productInfo.Tax_type, (TaxCalculateType)_data.To.Cust_VATType, out sup_amt, out vat, out tot, 0.0, IsBizMode);
								if (_data.To.Cust_VATType == 2)
								{
									price = productInfo.Price;
								}
								else
								{
									price = productInfo.Price - vat;
								}
							}
							else
							{
								price = productInfo.Price;
							}
							priceText = _win.SetComma(Math.Round(price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
						}
						else
						{
							priceText = _win.SetComma(Math.Round(productInfo.Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
						}
						if (GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1)
						{
							priceText = string.Empty;
						}
						_win.Document.AddBorder(_win.Border(x_Pos + 112.0, lineY, 19.5, height, priceText, color, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
					}
				}
				if (m_receiptOptions.IsPrintAmount && ((int)IsBizMode != 0 || GVar.Auth.IsShowBuyPrice))
				{
					// With IsAddVat the line amount includes VAT, e.g. Amount 10000 + Vat 1000
					// prints 11000 rounded to OptAmtDecNum places.
					double amount = productInfo.Amount;
					if (m_receiptOptions.IsAddVat)
					{
						amount += productInfo.Vat;
					}
					string amountText;
					if (amount == 0.0)
					{
						if (m_receiptOptions.IsShowZeroAmount)
						{
							amountText = "0";
						}
						else
						{
							amountText = string.Empty;
						}
					}
					else
					{
						amountText = _win.SetComma(Math.Round(amount, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
					}
					if (GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1)
					{
						amountText = string.Empty;
					}
					// ReturnColorType 2 colours only quantity, amount and VAT red for returns.
					// Type 0 already coloured the whole row through color.
					if (m_receiptOptions.IsReturnColor && m_receiptOptions.ReturnColorType == 2)
					{
						_win.Document.AddBorder(_win.Border(x_Pos + 133.5, lineY, 24.5, height, amountText, qtyColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
					}
					else
					{
						_win.Document.AddBorder(_win.Border(x_Pos + 133.5, lineY, 24.5, height, amountText, color, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
					}
				}
				if (m_receiptOptions.IsPrintVat)
				{
					// The column at x+160 is shared. Type 0 shows VAT (only when amounts are
					// visible), 4 and 7 show a previous sale price with different flags, 5, 6 and
					// 8 show product fields, and any other type shows Remarks.
					if (m_receiptOptions.PrintVatRemarksType == 0)
					{
						if (m_receiptOptions.IsPrintAmount && ((int)IsBizMode != 0 || GVar.Auth.IsShowBuyPrice))
						{
							string vatText = string.Empty;
							if (productInfo.Vat == 0.0)
							{
								if (m_receiptOptions.IsShowZeroAmount)
								{
									vatText = "0";
								}
							}
							else
							{
								vatText = _win.SetComma(Math.Round(productInfo.Vat, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
							}
							if (GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1)
							{
								vatText = string.Empty;
							}
							if (m_receiptOptions.IsReturnColor && m_receiptOptions.ReturnColorType == 2)
							{
								_win.Document.AddBorder(_win.Border(x_Pos + 160.0, lineY, 23.5, height, vatText, qtyColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
							}
							else
							{
								_win.Document.AddBorder(_win.Border(x_Pos + 160.0, lineY, 23.5, height, vatText, color, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
							}
						}
					}
					else if (m_receiptOptions.PrintVatRemarksType == 4)
					{
						// GetPrevSalePrice receives the customer and product, with true here and
						// false for type 7.
						ToInfo to = _data.To;
						_win.Document.AddBorder(_win.Border(x_Pos + 160.0, lineY, 23.5, height, GetPrevSalePrice(to, productInfo, true), color, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
					}
					else if (m_receiptOptions.PrintVatRemarksType == 5)
					{
						_win.Document.AddBorder(_win.Border(x_Pos + 160.0, lineY, 23.5, height, productInfo.DetConstName, color, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
					}
					else if (m_receiptOptions.PrintVatRemarksType == 6)
					{
						_win.Document.AddBorder(_win.Border(x_Pos + 160.0, lineY, 23.5, height, productInfo.VatBarcode, color, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
					}
					else if (m_receiptOptions.PrintVatRemarksType == 7)
					{
						ToInfo to = _data.To;
						_win.Document.AddBorder(_win.Border(x_Pos + 160.0, lineY, 23.5, height, GetPrevSalePrice(to, productInfo, false), color, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
					}
					else if (m_receiptOptions.PrintVatRemarksType == 8)
					{
						_win.Document.AddBorder(_win.Border(x_Pos + 160.0, lineY, 23.5, height, productInfo.CustProductBigo, color, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
					}
					else
					{
						_win.Document.AddBorder(_win.Border(x_Pos + 160.0, lineY, 23.5, height, productInfo.Remarks, color, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
					}
				}
				// Advancing lineY by exactly one row height per product is what lets the row count
				// be recovered after the loop.
				lineY += height;
				// Updated before the break checks, so an early break still returns the index after
				// the row just drawn.
				result = i + 1;
				int breakIndex = 0;
				// The row where the loop stops is a count within the page, not an absolute
				// product index. Examples: 21 - 3 = 18 and 42 - 5 = 37. When a notice and a memo are
				// both present under this add-on, it is moved up 3 or 5 more rows.
				breakIndex = ((_productLineNumber == 21) ? (_productLineNumber - 3) : (_productLineNumber - 5));
				// Only when both notice and memo are present is the stop row moved further up.
				// With just one of them, the standard stop row is used.
				if (GVar.ConfigDB.AddonMarsaYn && m_receiptOptions.IsUseNotice && m_receiptOptions.Notice.Length != 0 && m_receiptOptions.IsUseNote_Brameza && _data.To.CustMemo2.Length != 0)
				{
					if (_productLineNumber == 21)
					{
						breakIndex -= 3;
					}
					else
					{
						breakIndex -= 5;
					}
				}
				// Undo the row-wide return red and the add-on red so the next product starts
				// black. qtyColor is recomputed per row.
				if (m_receiptOptions.IsReturnColor && m_receiptOptions.ReturnColorType == 0)
				{
					color = Colors.Black;
				}
				if (GVar.ConfigDB.AddonMelsavia)
				{
					color = Colors.Black;
				}
				// The loop breaks after drawing row breakIndex, i.e. breakIndex + 1 rows. For
				// example, 18 + 1 = 19 rows × 8.5 = 161.5, and 37 + 1 = 38 × 4.25 = 161.5, so rows
				// end at y_Pos + 212, exactly where the notice block begins.
				if (GVar.ConfigDB.AddonMarsaYn)
				{
					if (_pageIndex == noticePageIndex && lineCount == breakIndex && ((m_receiptOptions.IsUseNotice && m_receiptOptions.Notice.Length != 0) || (m_receiptOptions.IsUseNote_Brameza && _data.To.CustMemo2.Length != 0)))
					{
						break;
					}
				}
				else if (_pageIndex == noticePageIndex && lineCount == breakIndex && (m_receiptOptions.IsUseNotice && m_receiptOptions.Notice.Length != 0 || m_receiptOptions.IsSumAmt))
				{
					break;
				}
				// Stops after _productLineNumber rows, the page limit, when no early break
				// applied.
				if (lineCount == _productLineNumber - 1)
				{
					break;
				}
				lineCount++;
			}
			// remainLines starts at the page's row count. The notice and sum blocks take off their
			// reserved rows, and later the drawn product rows are subtracted.
			int remainLines = _productLineNumber;
			if (GVar.ConfigDB.AddonMarsaYn)
			{
				double noticeY = 0.0;
				int useNotice = 0;
				int useMemo = 0;
				int useBoth = 0;
				if (m_receiptOptions.IsUseNotice && m_receiptOptions.Notice.Length != 0)
				{
					useNotice = 1;
				}
				if (m_receiptOptions.IsUseNote_Brameza && _data.To.CustMemo2.Length != 0)
				{
					useMemo = 1;
				}
				// With both notice and memo, the two blocks are stacked with vertical labels
				// starting at y_Pos + 199.25, three 4.25 cells each.
				if (useNotice != 0 && useMemo != 0)
				{
					useBoth = 1;
					noticeY = 199.25;
				}
				if (_pageIndex == noticePageIndex && useBoth != 0)
				{
					_win.Document.AddBorder(_win.Border(x_Pos, y_Pos + noticeY, 11.0, 4.25, "알", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true));
					noticeY += 4.25;
					_win.Document.AddBorder(_win.Border(x_Pos, y_Pos + noticeY, 11.0, 4.25, "림", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true));
					noticeY += 4.25;
					_win.Document.AddBorder(_win.Border(x_Pos, y_Pos + noticeY, 11.0, 4.25, "판", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true));
					noticeY += 4.25;
					// Splitting on both CR and LF with RemoveEmptyEntries means a CRLF never
					// yields an empty line, and blank lines in the text are dropped.
					string[] lines = m_receiptOptions.Notice.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
					double lineOffset = 0.0;
					int len = 0;
					int idx = 0;
					for (idx = 0; idx < lines.Length; idx++)
					{
						if (idx > 0)
						{
							lineOffset += 4.25;
						}
						len = 56;
						// Each line is cut to at most 56 characters, and only the first lines fit
						// the 11-unit-high boxes spaced 4.25 apart.
						if (lines[idx].Length < 56)
						{
							len = lines[idx].Length;
						}
						_win.Document.AddBorder(_win.Border(x_Pos + 11.0, y_Pos + 195.0 + lineOffset, 173.7, 11.0, lines[idx].Substring(0, len), m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, true, false, false, true, true));
					}
					// Each block reserves 2 rows on the 21-row layout or 4 on the 42-row layout.
					// With both blocks here, 4 or 8 rows are taken.
					if (_productLineNumber == 21)
					{
						remainLines -= 2;
					}
					else
					{
						remainLines -= 4;
					}
					_win.Document.AddBorder(_win.Border(x_Pos, y_Pos + noticeY, 11.0, 4.25, "메", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true));
					noticeY += 4.25;
					_win.Document.AddBorder(_win.Border(x_Pos, y_Pos + noticeY, 11.0, 4.25, "", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true));
					noticeY += 4.25;
					_win.Document.AddBorder(_win.Border(x_Pos, y_Pos + noticeY, 11.0, 4.25, "모", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true));
					noticeY += 4.25;
					lines = _data.To.CustMemo2.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
					lineOffset = 0.0;
					len = 0;
					idx = 0;
					for (idx = 0; idx < lines.Length; idx++)
					{
						if (idx > 0)
						{
							lineOffset += 4.25;
						}
						len = 56;
						if (lines[idx].Length < 56)
						{
							len = lines[idx].Length;
						}
						_win.Document.AddBorder(_win.Border(x_Pos + 11.0, y_Pos + 208.5 + lineOffset, 173.7, 11.0, lines[idx].Substring(0, len), m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, true, false, false, true, true));
					}
					if (_productLineNumber == 21)
					{
						remainLines -= 2;
					}
					else
					{
						remainLines -= 4;
					}
				}
				else if (_pageIndex == noticePageIndex)
				{
					// With only one block, its labels sit at 212, 216.25 and 220.5, the same rows
					// the product loop stopped short of. The notice wins if both flags are somehow
					// set.
					if (useNotice != 0)
					{
						_win.Document.AddBorder(_win.Border(x_Pos, y_Pos + 212.0, 11.0, 4.25, "알", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true));
						_win.Document.AddBorder(_win.Border(x_Pos, y_Pos + 216.25, 11.0, 4.25, "림", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true));
						_win.Document.AddBorder(_win.Border(x_Pos, y_Pos + 220.5, 11.0, 4.5, "판", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true));
						string[] noticeLines = m_receiptOptions.Notice.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
						double lineOffset = 0.0;
						int len = 0;
						for (int j = 0; j < noticeLines.Length; j++)
						{
							if (j > 0)
							{
								lineOffset += 4.25;
							}
							len = 56;
							if (noticeLines[j].Length < 56)
							{
								len = noticeLines[j].Length;
							}
							_win.Document.AddBorder(_win.Border(x_Pos + 11.0, y_Pos + 208.5 + lineOffset, 173.7, 11.0, noticeLines[j].Substring(0, len), m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, true, false, false, true, true));
						}
						if (_productLineNumber == 21)
						{
							remainLines -= 2;
						}
						else
						{
							remainLines -= 4;
						}
					}
					else if (useMemo != 0)
					{
						_win.Document.AddBorder(_win.Border(x_Pos, y_Pos + 212.0, 11.0, 4.25, "메", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true));
						_win.Document.AddBorder(_win.Border(x_Pos, y_Pos + 216.25, 11.0, 4.25, "", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true));
						_win.Document.AddBorder(_win.Border(x_Pos, y_Pos + 220.5, 11.0, 4.5, "모", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, true, false, false, true, true));
						string[] memoLines = _data.To.CustMemo2.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
						double lineOffset = 0.0;
						int len = 0;
						for (int k = 0; k < memoLines.Length; k++)
						{
							if (k > 0)
							{
								lineOffset += 4.25;
							}
							len = 56;
							if (memoLines[k].Length < 56)
							{
								len = memoLines[k].Length;
							}
							_win.Document.AddBorder(_win.Border(x_Pos + 11.0, y_Pos + 208.5 + lineOffset, 173.7, 11.0, memoLines[k].Substring(0, len), m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, true, false, false, true, true));
						}
						if (_productLineNumber == 21)
						{
							remainLines -= 2;
						}
						else
						{
							remainLines -= 4;
						}
					}
				}
			}
			else
			{
				// Outside the add-on, the notice uses NoticeFontSize. It shares the reserved rows
				// with the sum block drawn to its right.
				if (_pageIndex == noticePageIndex && m_receiptOptions.IsUseNotice && m_receiptOptions.Notice.Length != 0)
				{
					_win.Document.AddBorder(_win.Border(x_Pos, y_Pos + 212.0, 11.0, 4.25, "알", m_receiptOptions.NoticeColor, m_receiptOptions.NoticeFontSize, TextAlignment.Center, true, false, false, true, true));
					_win.Document.AddBorder(_win.Border(x_Pos, y_Pos + 216.25, 11.0, 4.25, "림", m_receiptOptions.NoticeColor, m_receiptOptions.NoticeFontSize, TextAlignment.Center, true, false, false, true, true));
					_win.Document.AddBorder(_win.Border(x_Pos, y_Pos + 220.5, 11.0, 4.5, "판", m_receiptOptions.NoticeColor, m_receiptOptions.NoticeFontSize, TextAlignment.Center, true, false, false, true, true));
					string[] noticeLines = m_receiptOptions.Notice.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
					double lineOffset = 0.0;
					int padLen = 0;
					// The KorPad width shrinks when a sum block occupies the right side: 80 with
					// the three-line per-tax sums, 88 with the short sums, and 112 with no sums.
					if (m_receiptOptions.IsSumAmt)
					{
						if (m_receiptOptions.IsSumAmtEach)
						{
							padLen = 80;
						}
						else
						{
							padLen = 88;
						}
					}
					else
					{
						padLen = 112;
					}
					for (int l = 0; l < noticeLines.Length; l++)
					{
						if (l > 0)
						{
							lineOffset += 4.25;
						}
						_win.Document.AddBorder(_win.Border(x_Pos + 11.0, y_Pos + 208.5 + lineOffset, 173.7, 11.0, KorPad(noticeLines[l], padLen), m_receiptOptions.NoticeColor, m_receiptOptions.NoticeFontSize, TextAlignment.Left, true, false, false, true, true));
					}
					if (_productLineNumber == 21)
					{
						remainLines -= 2;
					}
					else
					{
						remainLines -= 4;
					}
				}
				// Two layouts of three label/value rows, aligned with the notice label rows. The
				// per-tax layout shows taxable supply, taxable VAT and tax-free supply. The short
				// layout shows the taxable total, the tax-free total and Amount + Vat.
				if (_pageIndex == noticePageIndex && m_receiptOptions.IsSumAmt)
				{
					if (m_receiptOptions.IsSumAmtEach)
					{
						_win.Document.AddBorder(_win.Border(x_Pos + 108.0, y_Pos + 212.0, 50.0, 4.25, "과세 공급가액 합계", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true));
						_win.Document.AddBorder(_win.Border(x_Pos + 160.0, y_Pos + 212.0, 23.5, 4.25, $"{_data.Total.Tot_TaxY_SupAmt:#,##0}", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true));
						_win.Document.AddBorder(_win.Border(x_Pos + 108.0, y_Pos + 216.25, 50.0, 4.25, "과세 부가세액 합계", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true));
						_win.Document.AddBorder(_win.Border(x_Pos + 160.0, y_Pos + 216.25, 23.5, 4.25, $"{_data.Total.Tot_TaxY_Vat:#,##0}", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true));
						_win.Document.AddBorder(_win.Border(x_Pos + 108.0, y_Pos + 220.5, 50.0, 4.25, "면세 공급가액 합계", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true));
						_win.Document.AddBorder(_win.Border(x_Pos + 160.0, y_Pos + 220.5, 23.5, 4.25, $"{_data.Total.Tot_TaxN_SupAmt:#,##0}", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true));
					}
					else
					{
						_win.Document.AddBorder(_win.Border(x_Pos + 143.0, y_Pos + 212.0, 15.0, 4.25, "과세합계", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true));
						_win.Document.AddBorder(_win.Border(x_Pos + 163.0, y_Pos + 212.0, 20.0, 4.25, $"{_data.Total.Tot_TaxY:#,##0}", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true));
						_win.Document.AddBorder(_win.Border(x_Pos + 143.0, y_Pos + 216.25, 15.0, 4.25, "면세합계", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true));
						_win.Document.AddBorder(_win.Border(x_Pos + 163.0, y_Pos + 216.25, 20.0, 4.25, $"{_data.Total.Tot_TaxN:#,##0}", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true));
						_win.Document.AddBorder(_win.Border(x_Pos + 143.0, y_Pos + 220.5, 15.0, 4.5, "총  합계", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true));
						_win.Document.AddBorder(_win.Border(x_Pos + 163.0, y_Pos + 220.5, 20.0, 4.25, $"{_data.Total.Amount + _data.Total.Vat:#,##0}", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true));
					}
					// Reserves the rows only if the notice hasn't already done so. For example,
					// with a notice on the 21 layout remainLines is already 19, so it isn't
					// reduced again.
					if (_productLineNumber == 21)
					{
						if (remainLines == 21)
						{
							remainLines -= 2;
						}
					}
					else if (remainLines == 42)
					{
						remainLines -= 4;
					}
				}
			}
			// Subtracts the product rows actually drawn. For example, 19 rows on the 21 layout
			// give 161.5 / 8.5 = 19, and with 2 rows reserved remainLines becomes 0, so no further
			// summary lines fit on that page.
			remainLines -= Convert.ToInt32((lineY - (y_Pos + 50.5)) / height);
			// The DC line prints once per receipt. Setting IsPrintDc on the shared total stops
			// later pages from repeating it, and while rows are full it is postponed to a later
			// call.
			if (remainLines > 0 && m_receiptOptions.IsDcChangeTotal && _data.Total.Dc != 0.0 && !_data.Total.IsPrintDc)
			{
				string dcText = $"DC : {_win.SetComma(Math.Round(_data.Total.Dc, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString())}";
				_win.Document.AddBorder(_win.Border(x_Pos + 133.5, lineY, 24.5, height, dcText, color, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
				_data.Total.IsPrintDc = true;
				lineY += height;
				remainLines--;
			}
			// The quantity sum is shown when the total is non-zero or zero display is on, and
			// IsPrintQty keeps it to one print.
			if (remainLines > 0 && m_receiptOptions.IsPrintQntSum && !_data.Total.IsPrintQty && (_data.Total.Qty != 0.0 || m_receiptOptions.IsQntSumZeroView))
			{
				string qtySumText;
				Color qtySumColor = color;
				if (Convert.ToDouble(_data.Total.Qty) == 0.0)
				{
					if (m_receiptOptions.IsQntSumZeroView)
					{
						qtySumText = "0";
					}
					else
					{
						qtySumText = string.Empty;
					}
				}
				else if (_data.Total.Qty < 0.0 && m_receiptOptions.IsReturnColor)
				{
					qtySumColor = Colors.Red;
					qtySumText = _win.SetComma(Math.Round(_data.Total.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
				}
				else
				{
					qtySumText = _win.SetComma(Math.Round(_data.Total.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
				}
				_win.Document.AddBorder(_win.Border(x_Pos + 1.0, lineY, 79.0, height, "[수량합계]", qtySumColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
				if (m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse && !GVar.IsBowlUse)
				{
					if (m_receiptOptions.IsBoxZeroView)
					{
						qtySumText = _data.Total.BoxQty.ToString();
					}
					else if (_data.Total.BoxQty != 0.0)
					{
						qtySumText = _data.Total.BoxQty.ToString();
					}
					else
					{
						qtySumText = string.Empty;
					}
					qtySumText += "/";
					if (m_receiptOptions.IsPceZeroView)
					{
						qtySumText += _data.Total.PceQty.ToString();
					}
					else if (_data.Total.PceQty != 0.0)
					{
						qtySumText += _data.Total.PceQty.ToString();
					}
					// The totals use the same box/bowl/piece text rules and 11-character width
					// switch as the product rows.
					qtySumText = qtySumText + "(" + _data.Total.Qty.ToString() + ")";
					if (qtySumText[0].ToString() == "/")
					{
						qtySumText = _data.Total.Qty.ToString();
					}
					if (qtySumText.Length > 11)
					{
						_win.Document.AddBorder(_win.Border(x_Pos + 89.0, lineY, 23.0, height, qtySumText, qtySumColor, 10f, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
					}
					else
					{
						_win.Document.AddBorder(_win.Border(x_Pos + 91.5, lineY, 18.5, height, qtySumText, qtySumColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
					}
				}
				else if (m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse && GVar.IsBowlUse)
				{
					if (m_receiptOptions.IsBoxZeroView)
					{
						qtySumText = _data.Total.BoxQty.ToString();
					}
					else if (_data.Total.BoxQty != 0.0)
					{
						qtySumText = _data.Total.BoxQty.ToString();
					}
					else
					{
						qtySumText = string.Empty;
					}
					qtySumText += "/";
					if (m_receiptOptions.IsBowlZeroView)
					{
						qtySumText += _data.Total.BowlQty.ToString();
					}
					else if (_data.Total.BowlQty != 0.0)
					{
						qtySumText += _data.Total.BowlQty.ToString();
					}
					qtySumText += "/";
					if (m_receiptOptions.IsPceZeroView)
					{
						qtySumText += _data.Total.PceQty.ToString();
					}
					else if (_data.Total.PceQty != 0.0)
					{
						qtySumText += _data.Total.PceQty.ToString();
					}
					qtySumText = qtySumText + "(" + _data.Total.Qty.ToString() + ")";
					if (qtySumText[0].ToString() == "/")
					{
						if (qtySumText[1].ToString() == "/")
						{
							qtySumText = _data.Total.Qty.ToString();
						}
					}
					if (qtySumText.Length > 11)
					{
						_win.Document.AddBorder(_win.Border(x_Pos + 88.0, lineY, 23.0, height, qtySumText, qtySumColor, 10f, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
					}
					else
					{
						_win.Document.AddBorder(_win.Border(x_Pos + 90.5, lineY, 18.5, height, qtySumText, qtySumColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
					}
				}
				else
				{
					_win.Document.AddBorder(_win.Border(x_Pos + 91.5, lineY, 18.5, height, qtySumText, qtySumColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
				}
				_data.Total.IsPrintQty = true;
				lineY += height;
				remainLines--;
			}
			// The receipt summary needs a non-zero receive or offset total. It is skipped when the
			// bigo-point variant is on.
			if (remainLines > 0 && m_receiptOptions.IsPrintReceive && (_data.Total.ReceiveTotal != 0.0 || _data.Total.ReceiveTotal_OffSet != 0.0) && !_data.Total.IsPrintReceive && !m_receiptOptions.IsPrintReceiveBigoPoint)
			{
				string receiveTotalText = _win.SetComma(Math.Round(_data.Total.ReceiveTotal, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
				string receiveAmountText = _win.SetComma(Math.Round(_data.Total.ReceiveAmount, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
				string receiveDcText = _win.SetComma(Math.Round(_data.Total.ReceiveDC, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
				string receiveTitle = string.Empty;
				// Offset 0 means plain receipts. A total equal to the offset means pure offset,
				// and anything else is a mix of both.
				if (_data.Total.ReceiveTotal_OffSet == 0.0)
				{
					if (!_data.Total.Compnidx)
					{
						receiveTitle = "[ 입  금(복합결제) ]";
					}
					else
					{
						// Looks up the single receive row for Nidx. The columns used are 0 deal
						// type, 1 bank name, 2 amount, 3 used points and 4 deal date.
						DataTable dataTable = GVar.Db.GetDataTable("SELECT dealtype, b.name, r.amount, r.usepoint ,r.dealdate  FROM receive AS r LEFT JOIN bankbook AS bb ON r.bankbook_code = bb.nidx LEFT JOIN bank AS b on bb.bankcode = b.code WHERE r.nidx = " + _data.Total.Nidx);
						if (m_receiptOptions.IsPrintReceiveDealDate)
						{
							// Takes six characters starting at index 5 of the date's string form
							// as a prefix for the title.
							receiveTitle = dataTable.Rows[0][4].ToString().Substring(5, 6);
						}
						// A zero amount with non-zero used points is labelled as points before the
						// deal type is checked. Type 0 is cash, 1 card, 2 bankbook with the bank
						// name, and other types are looked up in code table 6.
						if (dataTable.Rows[0][2].ToString() == "0" && dataTable.Rows[0][3].ToString() != "0")
						{
							receiveTitle += "[ 입  금(포인트)]";
						}
						else if (dataTable.Rows[0][0].ToString() == "0")
						{
							receiveTitle += "[ 입  금(현금)]";
						}
						else if (dataTable.Rows[0][0].ToString() == "1")
						{
							receiveTitle += "[ 입  금(카드)]";
						}
						else if (dataTable.Rows[0][0].ToString() == "2")
						{
							if (dataTable.Rows[0][1] != null)
							{
								receiveTitle = "[ 입  금(통장 " + dataTable.Rows[0][1].ToString() + ")]";
							}
							else
							{
								receiveTitle = "[ 입  금(통장 " + dataTable.Rows[0][1].ToString() + " 등)]";
							}
						}
						else
						{
							receiveTitle += "[ 입  금(";
							string nameOrCode = CodeDciotionaryTable.GetNameOrCode(GVar.Db, 6, dataTable.Rows[0][0].ToString());
							receiveTitle = receiveTitle + nameOrCode + ")]";
						}
					}
				}
				else if (_data.Total.ReceiveTotal_OffSet == _data.Total.ReceiveTotal)
				{
					receiveTitle = "[ 상  계 ]";
				}
				else
				{
					receiveTitle = "[ 입금 + 상계 ]";
				}
				// The single summary line is used when receipts are combined or per-type listing
				// is off. Otherwise only a title row is drawn here, and the itemised rows follow
				// below.
				if (_data.Total.Compnidx || !m_receiptOptions.IsReceiveDealType)
				{
					if (m_receiptOptions.IsReceiveDC)
					{
						if (_productLineNumber == 42)
						{
							// On the 42-row layout a blank row is skipped when the remaining count
							// is odd. The receipt line then uses taller boxes (1.5× and 2×
							// height), yet it still decrements remainLines by one only.
							if (remainLines % 2 == 1)
							{
								lineY += height;
							}
							_win.Document.AddBorder(_win.Border(x_Pos + 1.0, lineY, 79.0, height * 1.5, receiveTitle, _data.ReceiveTxtColor, 11f, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
							_win.Document.AddBorder(_win.Border(x_Pos + 133.5, lineY, 24.5, height * 2.0, receiveAmountText, _data.ReceiveTxtColor, 11f, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
							_win.Document.AddBorder(_win.Border(x_Pos + 159.0, lineY, 24.5, height * 2.0, "입금DC: " + receiveDcText, _data.ReceiveTxtColor, 11f, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
						}
						else
						{
							_win.Document.AddBorder(_win.Border(x_Pos + 1.0, lineY, 79.0, height, receiveTitle, _data.ReceiveTxtColor, 11f, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
							_win.Document.AddBorder(_win.Border(x_Pos + 133.5, lineY, 24.5, height, receiveAmountText, _data.ReceiveTxtColor, 11f, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
							_win.Document.AddBorder(_win.Border(x_Pos + 159.0, lineY, 24.5, height, "입금DC: " + receiveDcText, _data.ReceiveTxtColor, 11f, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
						}
					}
					else
					{
						_win.Document.AddBorder(_win.Border(x_Pos + 1.0, lineY, 79.0, height, receiveTitle, _data.ReceiveTxtColor, 11f, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
						_win.Document.AddBorder(_win.Border(x_Pos + 133.5, lineY, 24.5, height, receiveTotalText, _data.ReceiveTxtColor, 11f, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
					}
					_data.Total.IsPrintReceive = true;
					lineY += height;
					remainLines--;
				}
				else
				{
					// This path draws a title with an empty amount and doesn't set IsPrintReceive,
					// so it is drawn again on any later call that reaches it.
					_win.Document.AddBorder(_win.Border(x_Pos + 1.0, lineY, 79.0, 4.25, receiveTitle, _data.ReceiveTxtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
					_win.Document.AddBorder(_win.Border(x_Pos + 133.5, lineY, 24.5, height, string.Empty, _data.ReceiveTxtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
					lineY += height;
					remainLines--;
				}
			}
			// The receive lines are drawn on the last page only, and only while remainLines has free
			// rows.
			if (remainLines > 0 && !_data.Total.Compnidx && m_receiptOptions.IsReceiveDealType && _data.Total.Nidxs != null && _pageIndex == _lastIndex)
			{
				// GetReceiveInfo columns used: 0 date (six characters from index 5 when dates are
				// on), 1 amount, 3 label. The loop stops when the page has no rows left, even if
				// receipts remain.
				string receiveLineTitle = string.Empty;
				DataTable receiveInfo = GetReceiveInfo(_data.Total.Nidxs);
				receiveLineTitle = string.Empty;
				string receiveLineAmount = string.Empty;
				for (int m = 0; m < receiveInfo.Rows.Count && remainLines > 0; m++)
				{
					receiveLineTitle = string.Empty;
					if (m_receiptOptions.IsPrintReceiveDealDate)
					{
						receiveLineTitle = receiveInfo.Rows[m][0].ToString().Substring(5, 6);
					}
					receiveLineTitle += receiveInfo.Rows[m][3].ToString();
					receiveLineAmount = _win.SetComma(Math.Round(GMod.ConvertDbToDouble(receiveInfo.Rows[m][1]), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
					_win.Document.AddBorder(_win.Border(x_Pos + 1.0, lineY, 79.0, 4.25, receiveLineTitle, _data.ReceiveTxtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
					_win.Document.AddBorder(_win.Border(x_Pos + 133.5, lineY, 24.5, 4.25, receiveLineAmount, _data.ReceiveTxtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
					lineY += height;
					remainLines--;
				}
			}
			// Leftover rows get a centred closing marker right after the last line drawn. When
			// remainLines is zero or below, nothing is added.
			if (remainLines > 0)
			{
				string blankText = "==== 이 하 여 백 ====";
				_win.Document.AddBorder(_win.Border(x_Pos, lineY, 79.5, 4.25, blankText, color, 11f, TextAlignment.Center, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
			}
			return result;
		}
	}
}
