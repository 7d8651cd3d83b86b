/*
 * Lays out one half-A4 receipt page of product rows, then totals, then a fixed notice, by adding
 * positioned text cells (and, in one barcode mode, an image) to the preview window's document. The
 * outer loop makes up to two passes, one for the upper half and one for the lower half, and
 * PrintA4HalfPaperUpDown chooses which halves are drawn. Both passes start at the same
 * _startIndex, so each drawn half holds the same products. Each pass draws at most 13 short rows
 * or 6 tall rows and fills the rest of a fixed 13-row area with totals and blank space, so the
 * closing notice always lands at the same height. The return value is the index of the first
 * product not drawn.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using J3Main.BaseClasses.Report;
using J3Main.DbObject;
using Microsoft.Win32;
using MjLib;
using MjWpfForms;
using MjWpfForms.ZipCode;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Concurrent;
using System.Printing;
using System.Data;
using System.IO;
using System.IO.Ports;
using System.Net.Http;
using System.Runtime.Caching;
using System.Security.Cryptography;
using System.Speech.Synthesis;
using System.Web;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using System.Windows;
using System.Xaml;

namespace J3Main.BaseClasses
{
	public partial class ReceiptPrint
	{

		// ===================================================================================================================
		private int ReceiptPrintA4HalfProduct_ChukSan(PrintPreviewWindow _win, PrintData _data, int _pageIndex, int _startIndex, int _lastIndex, int _productLineNumber = 15)
		{

			// Set after every drawn row to i + 1. It stays 0 when _startIndex is at or past the
			// end of ProductList, so in that case the method returns 0 rather than the list count.
			int _nextIndex = 0;

			// Row colour shared by the name, spec, unit and price cells. It is not reset at the
			// top of each row, so a red set by a return line or the mileage line lasts until one
			// of the resets after the row.
			Color _LetterColor = Colors.Black;

			// Page origin: the fixed offsets plus the user-set print margins. Every cell x below
			// is measured from _left, and every y from _top.
			double _left = 18.5 + m_receiptOptions.marginX;//page margin
			double _top = 12.5 + m_receiptOptions.marginY;//page margin

			double _ProdNameFontSize = m_receiptOptions.ProdNameFontSize;

			// Row height. Rows in the 7-line layout are twice as tall (8.5) as the normal 4.25
			// rows, and the blank-row count below is worked out in 4.25 units.
			double _productRows = 0;

			if (_productLineNumber == 7)
			{
				_productRows = 8.5;
			}
			else
			{
				_productRows = 4.25;
			}

			// Pass 0 is the upper half and pass 1 is the lower half. Mode 2 skips the upper pass,
			// mode 1 stops after it, and any other mode draws both.
			for (int _col = 0; _col < 2; _col++)//column
			{
				if ((_col == 0) && (m_receiptOptions.PrintA4HalfPaperUpDown == 2))
				{
					continue;
				}
				else if ((_col == 1) && (m_receiptOptions.PrintA4HalfPaperUpDown == 1))
				{
					break;
				}
				else if ((_col == 1) && !(m_receiptOptions.PrintA4HalfPaperUpDown == 1))
				{
					// Moves the lower pass down by 148. When mode is 2 and m_bPrintBack is set, no
					// offset is added, so the only pass drawn is placed at the upper-half
					// position.
					if (((m_receiptOptions.PrintA4HalfPaperUpDown == 0) || (_win.m_bPrintBack == false)))
					{
						_top += 148d;//bottom line.
					}
				}

				// All six column tops start 50.5 below the half's top and move down together by
				// one row height per product. After the loop _qty_top therefore equals _name_top,
				// and the totals reuse it as their running y.
				double _name_top = _top + 50.5;//page margin
				double _norm_top = _top + 50.5;//page margin
				double _qty_top = _top + 50.5;
				double _price_top = _top + 50.5;
				double _amt_top = _top + 50.5;
				double _vat_top = _top + 50.5;

				// Passed by ref to getPntDealDate for every row of this pass, so whatever it keeps
				// there carries over from one row to the next and is cleared only when the next
				// pass starts.
				string _pntLine = string.Empty;

				// Row budget counter. Each product adds 1, or 2 in the 7-line layout, and the loop
				// breaks when the counter reaches its limit before the increment.
				int iPrintedLine = 0;

				// Starts from _startIndex in both passes, which is why the upper and lower halves
				// list the same products.
				for (int i = _startIndex; i < _data.ProductList.Count; i++)//line
				{
					ProductInfo _prd = _data.ProductList[i];

					Color _txtColor = _LetterColor;

					// Return colouring. _txtColor, used by the quantity cell and with
					// ReturnColorType 2 also by the amount and VAT cells, turns red for any
					// negative quantity. Only with ReturnColorType 0 does the shared _LetterColor
					// turn red, which makes the whole row red.
					if ((_prd.Qty < 0) && m_receiptOptions.IsReturnColor == true)
					{
						_txtColor = System.Windows.Media.Colors.Red;

						if (m_receiptOptions.ReturnColorType == 0)
						{
							_LetterColor = Colors.Red;
						}
					}
					else
					{
						// Any non-return row, including every row when IsReturnColor is off,
						// starts black, which clears a red left over from the row before.
						_LetterColor = Colors.Black;
						_txtColor = Colors.Black;
					}

					// The mileage line is forced red here, and the AddonMelsavia reset after the
					// line turns it black again.
					if (GVar.ConfigDB.AddonMelsavia == true && _prd.Code == 1 && _prd.Name == "사용마일리지")
					{
						_LetterColor = System.Windows.Media.Colors.Red;
					}

					string _pntName = string.Empty;

					if (m_receiptOptions.IsPrintDealSeq == true)
					{
						// Uses the position in the whole list, not on the page. For example, index
						// 4 prints "05 ", and a second page starting at index 13 begins with "14
						// ".
						_pntName += string.Format("{0:00} ", (i + 1));
					}

					// The deal date is added when the option is on and the date range covers more
					// than one day. For the two listed DB users it is added whenever the option is
					// on.
					if ((m_receiptOptions.IsPrintDealdate == true && !_data.DealdateFrom.Equals(_data.DealdateTo)) || (m_receiptOptions.IsPrintDealdate == true && (GVar.Db.DbUser == "dbuser_a" || GVar.Db.DbUser == "dbuser_b")))
					{
						string __pntFromMask = string.Empty;
						getPntDealDate(ref _pntLine, ref __pntFromMask, ref _pntName, ref _prd, m_receiptOptions.IsAllDealdate);
					}

					if (m_receiptOptions.IsPrintBarcode == true && !_prd.Barcode.Equals(string.Empty))
					{
						// Barcode image mode, used only in the 7-line layout with PrintBarcodeType
						// 4. It renders a barcode report for this product to a PNG file and places
						// the image at the front of the name cell.
						if ((m_receiptOptions.PrintBarcodeType == 4) && _productLineNumber == 7)
						{
							XtraReport _report = null;
							string imageBarPath = string.Empty;
							// Builds the report's one-row data table from product_m by product
							// code: a constant num, the name, and pce_bcode1.
							_report = new BarCodePrint_Receipt(m_db.GetDataTable("SELECT 1 as num, name as name_1, pce_bcode1 as pce_bcode_1 FROM product_m WHERE code = " + _prd.Code.ToString(), true, false), 0);
							imageBarPath = AppDomain.CurrentDomain.BaseDirectory + "BarcodeImages\\";

							// Creates the BarcodeImages folder under the application base
							// directory. A failure is only written to the console, so a missing
							// folder then shows up as an error from ExportToImage.
							try
							{
								DirectoryInfo _di = new DirectoryInfo(imageBarPath);
								_di.Create();
							}
							catch (Exception e)
							{
								Console.WriteLine(e.Message);
							}

							// One file per product code. A later row or receipt with the same code
							// writes over the earlier image.
							imageBarPath = imageBarPath + _prd.Code.ToString() + ".png";

							_report.ExportToImage(imageBarPath);

							// Pads the name with spaces so the text starts to the right of the
							// image: 17 spaces, plus 2 for each font size from 14 down to
							// ProdNameFontSize, plus 1 more at size 9. At size 10 the loop runs
							// for 14, 13, 12, 11 and 10, giving 17 + 10 = 27 spaces. At size 9 it
							// gives 17 + 12 + 1 = 30 spaces.
							_pntName += string.Format("                 ", new object[0]);
							for (double i_fs = 14; i_fs >= _ProdNameFontSize; i_fs--)
							{
								_pntName += string.Format("  ", new object[0]);
							}
							if (_ProdNameFontSize == 9)
							{
								_pntName += string.Format(" ", new object[0]);
							}

							//제일 앞
							_win.Document.AddImage(_win.Image(_left - 75.3, _name_top / 2 + 0.1, 300, 6, imageBarPath, _LetterColor, 14, TextAlignment.Left, false, true, false, true, true));
							// The barcode digits go in a small font-8 cell 5.3 below the row top,
							// under the image and inside the tall 8.5 row.
							_win.Document.AddBorder(_win.Border(_left + 1, _name_top + 5.3, 300, 4, _prd.Barcode_Only.ToString(), _LetterColor, 8, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, string.Empty, VerticalAlignment.Center));


						}
						else
						{
							// Outside image mode the barcode text is just placed before the name,
							// with a separating space.
							_pntName = _pntName + string.Format("{0} ", new object[] { _prd.Barcode });
						}
					}
					_pntName = _pntName + string.Format("{0}", _prd.Name);

					// Spec column text is the product's Norm, with PRemarks added after a space
					// when that option is on.
					string _wPntName = _prd.Norm;

					if (m_receiptOptions.IsPrintNormSideRemarks == true)
					{
						_wPntName = _wPntName + string.Format(" {0}", new object[] { _prd.PRemarks });
					}

					// Column grid relative to _left. Name cell at +1, width 48. Spec at +51, width
					// 27. Unit at +80, width 9.5. Quantity at +91.5, width 18.5. Price at +112.
					// Amount at +133.5. VAT or remarks column at +160.
					double _distance = 29.0;
					double _name_width = 79 - _distance;

					if (_productLineNumber == 7) //boun print
                    {
						// In the 7-line layout the name is first passed through KorPad with width
						// 60, and auto font sizing is not applied.
						_win.Document.AddBorder(_win.Border(_left + 1, _name_top, _name_width - 2, _productRows, KorPad(_pntName, 60, false), _LetterColor, _ProdNameFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, String.Empty, VerticalAlignment.Center));
					}
					else
					{
						if (m_receiptOptions.IsAutoFontSize)
						{
							// GMod.AutoFontSize picks the size from the name font size, the cell
							// width and the name text. Without the option the fixed
							// ProdNameFontSize is used.
							double _fontsize = GMod.AutoFontSize(_ProdNameFontSize, _name_width - 2, _pntName);

							_win.Document.AddBorder(_win.Border(_left + 1, _name_top, _name_width - 2, _productRows, _pntName, _LetterColor, _fontsize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, String.Empty, VerticalAlignment.Center));
						}
						else
						{
							_win.Document.AddBorder(_win.Border(_left + 1, _name_top, _name_width - 2, _productRows, _pntName, _LetterColor, _ProdNameFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, String.Empty, VerticalAlignment.Center));
						}
					}

					//SPEC
					if (_productLineNumber == 7)
					{
						if (m_receiptOptions.IsAutoFontSize)
						{
							// In the 7-line layout the padded spec text is both measured and
							// printed, so the auto size is worked out on the KorPad(…, 29) result
							// and not on the raw text.
							double _fontsize = GMod.AutoFontSize(m_receiptOptions.PriceAmtFontSize, _distance - 2, KorPad(_wPntName, 29, false));

							_win.Document.AddBorder(_win.Border(_left + _name_width + 1, _norm_top, _distance - 2, _productRows, KorPad(_wPntName, 29, false), _LetterColor, _fontsize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, String.Empty, VerticalAlignment.Center));
						}
						else
						{
							_win.Document.AddBorder(_win.Border(_left + _name_width + 1, _norm_top, _distance - 2, _productRows, KorPad(_wPntName, 29, false), _LetterColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, String.Empty, VerticalAlignment.Center));
						}
					}
					else
					{
						if (m_receiptOptions.IsAutoFontSize)
						{
							double _fontsize = GMod.AutoFontSize(m_receiptOptions.PriceAmtFontSize, _distance - 2, _wPntName);

							_win.Document.AddBorder(_win.Border(_left + _name_width + 1, _norm_top, _distance - 2, _productRows, _wPntName, _LetterColor, _fontsize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, String.Empty, VerticalAlignment.Center));
						}
						else
						{
							_win.Document.AddBorder(_win.Border(_left + _name_width + 1, _norm_top, _distance - 2, _productRows, _wPntName, _LetterColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, String.Empty, VerticalAlignment.Center));
						}
					}

					string _pntUnit = string.Empty;

					if (m_receiptOptions.IsPrintUnit == true)
					{
						// The unit cell is still drawn when IsPrintUnit is off, but it is empty.
						_pntUnit = _prd.Unit;
					}

					_win.Document.AddBorder(_win.Border(_left + 80, _qty_top, 9.5, _productRows, _pntUnit, _LetterColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, String.Empty, VerticalAlignment.Center));

					string _qtyString = string.Empty;
					// A zero quantity prints as an empty cell. Other values are rounded to
					// OptQtyDecNum places, with halves rounded away from zero, then passed to
					// SetComma. The two non-zero branches give the same text and differ only in
					// setting _txtColor.
					if (_prd.Qty == 0)
					{
						_qtyString = string.Empty;
					}
					else if ((_prd.Qty < 0) && m_receiptOptions.IsReturnColor == true)
					{
						_txtColor = System.Windows.Media.Colors.Red;
						_qtyString = _win.SetComma(Math.Round(_prd.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
					}
					else
					{
						_qtyString = _win.SetComma(Math.Round(_prd.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
					}

					// Box view replaces the text built above with "box/piece(total)", using raw
					// ToString values without rounding or commas. For example, BoxQty 2, PceQty 3
					// and Qty 27 give "2/3(27)".
					if (m_receiptOptions.IsBoxQtyView == true && GVar.IsBoxUse == true && GVar.IsBowlUse == false)
					{
						if (m_receiptOptions.IsBoxZeroView == true)
						{
							_qtyString = _prd.BoxQty.ToString();
						}
						else if (_prd.BoxQty != 0)
						{
							_qtyString = _prd.BoxQty.ToString();
						}
						else
						{
							// A zero box count with IsBoxZeroView off leaves the box part empty.
							// The string then starts with "/", and the check below replaces it
							// with the plain total quantity.
							_qtyString = string.Empty;
						}
						_qtyString += "/";

						if (m_receiptOptions.IsPceZeroView == true)
						{
							_qtyString += _prd.PceQty.ToString();
						}
						else if (_prd.PceQty != 0)
						{
							_qtyString += _prd.PceQty.ToString();
						}

						_qtyString = _qtyString + "(" + _prd.Qty.ToString() + ")";

						if (_qtyString[0].ToString() == "/")
						{
							_qtyString = _prd.Qty.ToString();
						}

						// Quantity text longer than 11 characters is drawn at font 10 in a wider
						// cell that starts 2.5 further left, so a string like "12/345(1234)" still
						// fits.
						if (_qtyString.Length > 11)
						{
							_win.Document.AddBorder(_win.Border(_left + 89, _qty_top, 23, _productRows, _qtyString, _txtColor, 10, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, false, true, String.Empty, VerticalAlignment.Center));
						}
						else
						{
							_win.Document.AddBorder(_win.Border(_left + 91.5, _qty_top, 18.5, _productRows, _qtyString, _txtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, false, true, String.Empty, VerticalAlignment.Center));
						}
					}
					else if (m_receiptOptions.IsBoxQtyView == true && GVar.IsBoxUse == true && GVar.IsBowlUse == true)
					{
						// Bowl-enabled box view builds "box/bowl/piece(total)". It falls back to
						// the plain total only when both the box and bowl parts are empty, that is
						// when the string starts with "//".
						if (m_receiptOptions.IsBoxZeroView == true)
						{
							_qtyString = _prd.BoxQty.ToString();
						}
						else if (_prd.BoxQty != 0)
						{
							_qtyString = _prd.BoxQty.ToString();
						}
						else
						{
							_qtyString = string.Empty;
						}
						_qtyString += "/";

						if (m_receiptOptions.IsBowlZeroView == true)
						{
							_qtyString += _prd.BowlQty.ToString();
						}
						else if (_prd.BowlQty != 0)
						{
							_qtyString += _prd.BowlQty.ToString();
						}
						_qtyString += "/";

						if (m_receiptOptions.IsPceZeroView == true)
						{
							_qtyString += _prd.PceQty.ToString();
						}
						else if (_prd.PceQty != 0)
						{
							_qtyString += _prd.PceQty.ToString();
						}

						_qtyString = _qtyString + "(" + _prd.Qty.ToString() + ")";

						if (_qtyString[0].ToString() == "/")
						{
							if (_qtyString[1].ToString() == "/")
							{
								_qtyString = _prd.Qty.ToString();
							}
						}

						// Same overflow rule as the box-only case, but shifted 1 unit further left
						// to make room for the longer three-part text.
						if (_qtyString.Length > 11)
						{
							_win.Document.AddBorder(_win.Border(_left + 88, _qty_top, 23, _productRows, _qtyString, _txtColor, 10, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, false, true, String.Empty, VerticalAlignment.Center));
						}
						else
						{
							_win.Document.AddBorder(_win.Border(_left + 90.5, _qty_top, 18.5, _productRows, _qtyString, _txtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, false, true, String.Empty, VerticalAlignment.Center));
						}
					}
					else
					{
						// Without box view the cell shows the rounded, comma-formatted quantity
						// built earlier.
						_win.Document.AddBorder(_win.Border(_left + 91.5, _qty_top, 18.5, _productRows, _qtyString, _txtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, false, true, String.Empty, VerticalAlignment.Center));
					}

					if (m_receiptOptions.IsPrintPrice == true)
					{
						// Prices are shown in sale mode, and in other modes only when the user may
						// see buy prices. The amount and VAT columns below use the same test.
						if (IsBizMode == BizMode.SALE || GVar.Auth.IsShowBuyPrice == true)
						{

							// With the AddonMarsaYn option and box view, the price cell reads
							// "boxprice/unitprice". Otherwise it holds the unit price alone, and
							// both forms follow the same zero and VAT rules.
							if (GVar.ConfigDB.AddonMarsaYn == true)
							{
								string _priceString = string.Empty;
								string _bPriceString = string.Empty;

								if (m_receiptOptions.IsBoxQtyView == true && GVar.IsBoxUse == true)
								{
									if (_prd.Price == 0)
									{
										if (m_receiptOptions.IsShowZeroAmount == true)
										{
											_priceString = "0";
										}
										else
										{
											_priceString = string.Empty;
										}
									}
									else
									{
										// For the two listed DB users the unit price is printed
										// without VAT, unless IsPriceADDVat is set. Every other
										// user sees Price rounded to OptPriceDecNum.
										if (GVar.Db.DbUser.Equals("dbuser_c") || GVar.Db.DbUser.Equals("dbuser_d"))
										{
											double __taxExclAmt = 0;
											if (m_receiptOptions.IsPriceADDVat == false)
											{
												double __totAmt = 0, __vat = 0, __taxFreeAmt = 0;
												// GetAmtVatTot supplies the VAT part of the unit
												// price for this product's tax type and the
												// customer's VAT type. Only __vat is used. For
												// example, a 1,100 price with a returned VAT of 100
												// prints as 1,000.
												FnPrice.GetAmtVatTot(_prd.Price, (TaxType)_prd.Tax_type, (TaxCalculateType)_data.To.Cust_VATType, out __totAmt, out __vat, out __taxFreeAmt, 0, IsBizMode);

												// For customer VAT type 2 the price is printed as
												// stored, and the VAT that was just worked out is
												// not subtracted.
												if (_data.To.Cust_VATType == 2)
												{
													__taxExclAmt = _prd.Price;
												}
												else
												{
													__taxExclAmt = (_prd.Price - __vat);
												}

											}
											else
											{
												__taxExclAmt = _prd.Price;
											}

											_priceString = _win.SetComma(Math.Round(__taxExclAmt, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
										}
										else
										{
											_priceString = _win.SetComma(Math.Round(_prd.Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
										}
									}

									if (_prd.Box_Price == 0)
									{
										if (m_receiptOptions.IsShowZeroAmount == true)
										{
											_bPriceString = "0";
										}
										else
										{
											_bPriceString = string.Empty;
										}
									}
									else
									{
										_bPriceString = _win.SetComma(Math.Round(_prd.Box_Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
									}

									// The box price always comes first. A zero box price with
									// IsShowZeroAmount off gives a leading "/", for example
									// "/1,000".
									_priceString = _bPriceString + "/" + _priceString;
								}
								else
								{
									if (_prd.Price == 0)
									{
										if (m_receiptOptions.IsShowZeroAmount == true)
										{
											_priceString = "0";
										}
										else
										{
											_priceString = string.Empty;
										}
									}
									else
									{
										if (GVar.Db.DbUser.Equals("dbuser_c") || GVar.Db.DbUser.Equals("dbuser_d"))
										{
											double __taxExclAmt = 0;
											if (m_receiptOptions.IsPriceADDVat == false)
											{
												double __totAmt = 0, __vat = 0, __taxFreeAmt = 0;
												FnPrice.GetAmtVatTot(_prd.Price, (TaxType)_prd.Tax_type, (TaxCalculateType)_data.To.Cust_VATType, out __totAmt, out __vat, out __taxFreeAmt, 0, IsBizMode);

												if (_data.To.Cust_VATType == 2)
												{
													__taxExclAmt = _prd.Price;
												}
												else
												{
													__taxExclAmt = (_prd.Price - __vat);
												}

											}
											else
											{
												__taxExclAmt = _prd.Price;
											}

											_priceString = _win.SetComma(Math.Round(__taxExclAmt, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
										}
										else
										{
											_priceString = _win.SetComma(Math.Round(_prd.Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
										}
									}
								}

								_win.Document.AddBorder(_win.Border(_left + 112, _price_top, 19.5d, _productRows, _priceString, _LetterColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, false, true, String.Empty, VerticalAlignment.Center));

							}
							else
							{

								// Without AddonMarsaYn only the unit price is printed, with the
								// same zero handling and the same VAT removal for the two listed
								// DB users.
								string _priceString = string.Empty;

								if (_prd.Price == 0)
								{
									if (m_receiptOptions.IsShowZeroAmount == true)
									{
										_priceString = "0";
									}
									else
									{
										_priceString = string.Empty;
									}
								}
								else
								{
									if (GVar.Db.DbUser.Equals("dbuser_c") || GVar.Db.DbUser.Equals("dbuser_d"))
									{
										double __taxExclAmt = 0;
										if (m_receiptOptions.IsPriceADDVat == false)
										{
											double __totAmt = 0, __vat = 0, __taxFreeAmt = 0;
											FnPrice.GetAmtVatTot(_prd.Price, (TaxType)_prd.Tax_type, (TaxCalculateType)_data.To.Cust_VATType, out __totAmt, out __vat, out __taxFreeAmt, 0, IsBizMode);

											if (_data.To.Cust_VATType == 2)
											{
												__taxExclAmt = _prd.Price;
											}
											else
											{
												__taxExclAmt = (_prd.Price) - __vat;
											}

										}
										else
										{
											__taxExclAmt = _prd.Price;
										}

										_priceString = _win.SetComma(Math.Round(__taxExclAmt, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
									}
									else
									{
										_priceString = _win.SetComma(Math.Round(_prd.Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
									}
								}

								_win.Document.AddBorder(_win.Border(_left + 112, _price_top, 19.5d, _productRows, _priceString, _LetterColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, false, true, String.Empty, VerticalAlignment.Center));


							}

						}

					}

					if (m_receiptOptions.IsPrintAmount == true)
					{
						if (IsBizMode == BizMode.SALE || GVar.Auth.IsShowBuyPrice == true)
						{
							double _amount = 0;

							// Line amount, with the line VAT added when IsAddVat is on. For
							// example, Amount 10,000 and Vat 1,000 print as 11,000. Zero prints
							// "0" or nothing, depending on IsShowZeroAmount.
							_amount = _prd.Amount;

							if (m_receiptOptions.IsAddVat == true)
							{
								_amount = _amount + _prd.Vat;
							}

							string _amountString = string.Empty;

							if (_amount == 0)
							{
								if (m_receiptOptions.IsShowZeroAmount == true)
								{
									_amountString = "0";
								}
								else
								{
									_amountString = string.Empty;
								}
							}
							else
							{
								_amountString = _win.SetComma(Math.Round(_amount, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
							}

							// Only ReturnColorType 2 gives the amount the red return colour
							// through _txtColor. With type 0 the row colour is already red, and
							// other types leave the amount black.
							if (m_receiptOptions.IsReturnColor && m_receiptOptions.ReturnColorType == 2)
							{
								_win.Document.AddBorder(_win.Border(_left + 133.5, _amt_top, 24.5d, _productRows, _amountString, _txtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, false, true, String.Empty, VerticalAlignment.Center));
							}
							else
							{
								_win.Document.AddBorder(_win.Border(_left + 133.5, _amt_top, 24.5d, _productRows, _amountString, _LetterColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, false, true, String.Empty, VerticalAlignment.Center));

							}

						}

					}

					// This last column is shared. PrintVatRemarksType chooses what goes in it: 0
					// is the line VAT, 4 and 7 are previous sale prices from GetPrevSalePrice
					// (with true and false), 5 is DetConstName, 6 is VatBarcode, 8 is
					// CustProductBigo, and any other value is Remarks. Only type 0 is
					// right-aligned.
					if (m_receiptOptions.IsPrintVat == true)
					{
						if (IsBizMode == BizMode.SALE || GVar.Auth.IsShowBuyPrice == true)
						{
							if (m_receiptOptions.PrintVatRemarksType == 0)
							{
								// Line VAT is printed only when the amount column is printed too.
								// A zero VAT gives an empty cell unless IsShowZeroAmount is on.
								if (m_receiptOptions.IsPrintAmount == true && (IsBizMode == BizMode.SALE || GVar.Auth.IsShowBuyPrice == true))
								{
									string vatStr = string.Empty;

									if (_prd.Vat == 0)
									{
										if (m_receiptOptions.IsShowZeroAmount == true)
										{
											vatStr = "0";
										}
									}
									else
									{
										vatStr = _win.SetComma(Math.Round(_prd.Vat, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
									}

									if (m_receiptOptions.IsReturnColor && m_receiptOptions.ReturnColorType == 2)
									{
										_win.Document.AddBorder(_win.Border(_left + 160, _vat_top, 23.5, _productRows, vatStr, _txtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, false, true, String.Empty, VerticalAlignment.Center));
									}
									else
									{
										_win.Document.AddBorder(_win.Border(_left + 160, _vat_top, 23.5, _productRows, vatStr, _LetterColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, false, true, String.Empty, VerticalAlignment.Center));
									}
								}
							}
							else if (m_receiptOptions.PrintVatRemarksType == 4)
							{

								ToInfo _to = _data.To;
								_win.Document.AddBorder(_win.Border(_left + 160, _vat_top, 23.5, _productRows, GetPrevSalePrice(_to, _prd, true), _LetterColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, String.Empty, VerticalAlignment.Center));
							}
							else if (m_receiptOptions.PrintVatRemarksType == 5)
							{
								_win.Document.AddBorder(_win.Border(_left + 160, _vat_top, 23.5, _productRows, _prd.DetConstName, _LetterColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, String.Empty, VerticalAlignment.Center));
							}
							else if (m_receiptOptions.PrintVatRemarksType == 6)
							{

								_win.Document.AddBorder(_win.Border(_left + 160, _vat_top, 23.5, _productRows, _prd.VatBarcode, _LetterColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, String.Empty, VerticalAlignment.Center));
							}
							else if (m_receiptOptions.PrintVatRemarksType == 7)
							{

								ToInfo _to = _data.To;
								_win.Document.AddBorder(_win.Border(_left + 160, _vat_top, 23.5, _productRows, GetPrevSalePrice(_to, _prd, false), _LetterColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, String.Empty, VerticalAlignment.Center));
							}
							else if (m_receiptOptions.PrintVatRemarksType == 8)
							{

								_win.Document.AddBorder(_win.Border(_left + 160, _vat_top, 23.5, _productRows, _prd.CustProductBigo, _LetterColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, String.Empty, VerticalAlignment.Center));
							}
							else
							{
								_win.Document.AddBorder(_win.Border(_left + 160, _vat_top, 23.5, _productRows, _prd.Remarks, _LetterColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true, String.Empty, VerticalAlignment.Center));
							}
						}
					}
					// All column tops move down by the same row height, which keeps them level and
					// keeps _qty_top usable as the y for the totals.
					_name_top = _name_top + _productRows;
					_norm_top = _norm_top + _productRows;
					_qty_top = _qty_top + _productRows;
					_price_top = _price_top + _productRows;
					_amt_top = _amt_top + _productRows;
					_vat_top = _vat_top + _productRows;

					_nextIndex = i + 1;

					// Clears the whole-row red of a return line. The Melsavia reset next clears
					// the red set for the mileage line.
					if (m_receiptOptions.IsReturnColor && m_receiptOptions.ReturnColorType == 0)
					{
						_LetterColor = Colors.Black;
					}

					if (GVar.ConfigDB.AddonMelsavia == true)
					{
						_LetterColor = System.Windows.Media.Colors.Black;
					}

					// Row limits per pass. In the 15-row layout the counter reads 0 to 12, so the
					// 13th row breaks the loop (13 × 4.25 = 55.25). In the 7-line layout it steps
					// by 2 and breaks on reaching 10, which is the 6th row (6 × 8.5 = 51). The row
					// that meets the limit is drawn before the break.
					if (_productLineNumber == 7)
					{
						if (iPrintedLine == 10)
						{
							iPrintedLine++;
							break;
						}
					}
					else
					{
						if (iPrintedLine == 12)
						{
							iPrintedLine++;
							break;
						}
					}

					iPrintedLine++;

					if (_productLineNumber == 7)
					{
						iPrintedLine++;
					}
				}

				// Counts the rows of the 13-row area (in 4.25 units) that are still free. For
				// example, 13 short rows leave 0 free, 6 tall rows use 51 / 4.25 = 12 and leave 1,
				// and 3 short rows leave 10.
				int iBlankCount = 13;

				iBlankCount = iBlankCount - Convert.ToInt32((_name_top - (_top + 50.5)) / 4.25);

				// Each total row below is printed only while a blank row remains, and each one
				// uses up a row. The IsPrint* flags are set only in the bottom-half pass, or in the
				// top-half pass in top-only mode, so the top half prints the same totals again.
				if (iBlankCount > 0 && m_receiptOptions.IsDcChangeTotal == true && _data.Total.Dc != 0 && !_data.Total.IsPrintDc)
				{
					// The discount total is printed in the amount column on the next free row. It
					// uses the shared row colour, which is black after the last row's reset.
					string _totalDc = string.Format("DC : {0}", _win.SetComma(Math.Round(_data.Total.Dc, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString()));

					_win.Document.AddBorder(_win.Border(_left + 133.5, _qty_top, 24.5d, 4.25, _totalDc, _LetterColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true, String.Empty, VerticalAlignment.Center));

					if (_col == 1 || m_receiptOptions.PrintA4HalfPaperUpDown == 1)
					{
						_data.Total.IsPrintDc = true;
					}

					// Each total row moves _qty_top down one 4.25 row, so the next total, the end
					// marker and the notice are placed below it.
					_qty_top += 4.25;

					iBlankCount--;
					iPrintedLine++;
				}

				// Quantity total row. It is drawn when the total is non-zero, or when it is zero
				// and IsQntSumZeroView is on, and it uses the same box, bowl and overflow formats
				// as a product line.
				if (iBlankCount > 0 && m_receiptOptions.IsPrintQntSum == true && (!_data.Total.IsPrintQty))
				{
					if ((_data.Total.Qty != 0) || m_receiptOptions.IsQntSumZeroView == true)
					{
						string _qtyString = string.Empty;


						Color _txtColor = _LetterColor;

						// With IsQntSumZeroView on, a zero total prints "0", unlike product lines,
						// which leave zero blank.
						if (Convert.ToDouble(_data.Total.Qty) == 0)
						{
							if (m_receiptOptions.IsQntSumZeroView == true)
							{
								_qtyString = "0";
							}
							else
							{
								_qtyString = string.Empty;
							}
						}
						else if ((_data.Total.Qty < 0) && m_receiptOptions.IsReturnColor == true)
						{
							_txtColor = System.Windows.Media.Colors.Red;
							_qtyString = _win.SetComma(Math.Round(_data.Total.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
						}
						else
						{
							_qtyString = _win.SetComma(Math.Round(_data.Total.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
						}

						// Label at the left of the total row. It is drawn in the total's colour,
						// and unlike the other cells it is never bold.
						_win.Document.AddBorder(_win.Border(_left + 1, _qty_top, 79, 4.25, "[수량합계]", _txtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, false, false, false, true, true, String.Empty, VerticalAlignment.Center));

						if (m_receiptOptions.IsBoxQtyView == true && GVar.IsBoxUse == true && GVar.IsBowlUse == false)
						{
							if (m_receiptOptions.IsBoxZeroView == true)
							{
								_qtyString = _data.Total.BoxQty.ToString();
							}
							else if (_data.Total.BoxQty != 0)
							{
								_qtyString = _data.Total.BoxQty.ToString();
							}
							else
							{
								_qtyString = string.Empty;
							}
							_qtyString += "/";

							if (m_receiptOptions.IsPceZeroView == true)
							{
								_qtyString += _data.Total.PceQty.ToString();
							}
							else if (_data.Total.PceQty != 0)
							{
								_qtyString += _data.Total.PceQty.ToString();
							}

							_qtyString = _qtyString + "(" + _data.Total.Qty.ToString() + ")";

							if (_qtyString[0].ToString() == "/")
							{
								_qtyString = _data.Total.Qty.ToString();
							}

							if (_qtyString.Length > 11)
							{
								_win.Document.AddBorder(_win.Border(_left + 89, _qty_top, 23, 4.25, _qtyString, _txtColor, 10, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true, String.Empty, VerticalAlignment.Center));
							}
							else
							{
								_win.Document.AddBorder(_win.Border(_left + 91.5, _qty_top, 18.5, 4.25, _qtyString, _txtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true, String.Empty, VerticalAlignment.Center));
							}
						}
						else if (m_receiptOptions.IsBoxQtyView == true && GVar.IsBoxUse == true && GVar.IsBowlUse == true)
						{
							if (m_receiptOptions.IsBoxZeroView == true)
							{
								_qtyString = _data.Total.BoxQty.ToString();
							}
							else if (_data.Total.BoxQty != 0)
							{
								_qtyString = _data.Total.BoxQty.ToString();
							}
							else
							{
								_qtyString = string.Empty;
							}
							_qtyString += "/";

							if (m_receiptOptions.IsBowlZeroView == true)
							{
								_qtyString += _data.Total.BowlQty.ToString();
							}
							else if (_data.Total.BowlQty != 0)
							{
								_qtyString += _data.Total.BowlQty.ToString();
							}
							_qtyString += "/";

							if (m_receiptOptions.IsPceZeroView == true)
							{
								_qtyString += _data.Total.PceQty.ToString();
							}
							else if (_data.Total.PceQty != 0)
							{
								_qtyString += _data.Total.PceQty.ToString();
							}

							_qtyString = _qtyString + "(" + _data.Total.Qty.ToString() + ")";

							if (_qtyString[0].ToString() == "/")
							{
								if (_qtyString[1].ToString() == "/")
								{
									_qtyString = _data.Total.Qty.ToString();
								}
							}

							if (_qtyString.Length > 11)
							{
								_win.Document.AddBorder(_win.Border(_left + 88, _qty_top, 23, 4.25, _qtyString, _txtColor, 10, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true, String.Empty, VerticalAlignment.Center));
							}
							else
							{
								_win.Document.AddBorder(_win.Border(_left + 90.5, _qty_top, 18.5, 4.25, _qtyString, _txtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true, String.Empty, VerticalAlignment.Center));
							}
						}
						else
						{
							_win.Document.AddBorder(_win.Border(_left + 91.5, _qty_top, 18.5, 4.25, _qtyString, _txtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true, String.Empty, VerticalAlignment.Center));
						}

						if (_col == 1 || m_receiptOptions.PrintA4HalfPaperUpDown == 1)
						{
							_data.Total.IsPrintQty = true;
						}

						_qty_top += 4.25;

						iBlankCount--;
						iPrintedLine++;
					}
				}

				// Receive row, shown when any received or offset amount exists. Its text and
				// amounts use _data.ReceiveTxtColor instead of the row colour.
				if (iBlankCount > 0 && m_receiptOptions.IsPrintReceive)
				{
					if ((_data.Total.ReceiveTotal != 0) || (_data.Total.ReceiveTotal_OffSet != 0))
					{
						if (!_data.Total.IsPrintReceive)
						{
							var _receivePntString = string.Empty;

							// Reads the receive record by the total's Nidx, joining bankbook and
							// bank. Only column 4 (dealdate) of the first row is used, and only
							// when the deal-date option is on.
							DataTable _dt = GVar.Db.GetDataTable("SELECT dealtype, b.name, r.amount , r.usepoint ,r.dealdate FROM receive AS r LEFT JOIN bankbook AS bb ON r.bankbook_code = bb.nidx LEFT JOIN bank AS b on bb.bankcode = b.code WHERE r.nidx = " + _data.Total.Nidx.ToString(), true, false);

							if (m_receiptOptions.IsPrintReceiveDealDate == true)
							{
								// Takes six characters starting at index 5 of the date's text form
								// as a prefix for the label.
								_receivePntString = _dt.Rows[0][4].ToString().Substring(5, 6);
							}

							// Offset zero means a plain deposit, and its label is added after the
							// date prefix. Offset equal to the total, or a mix of both, gets a
							// label that replaces the prefix, so the date is shown only for plain
							// deposits.
							if (_data.Total.ReceiveTotal_OffSet == 0)
							{
								_receivePntString += "[ 입  금 ]";
							}
							else if (_data.Total.ReceiveTotal_OffSet == _data.Total.ReceiveTotal)
							{
								_receivePntString = "[ 상  계 ]";
							}
							else
							{
								_receivePntString = "[ 입금 + 상계 ]";
							}

							// These amounts use the "#,##0" format, so they carry no decimals,
							// whatever the OptAmtDecNum setting.
							string _rpntTotal = _data.Total.ReceiveTotal.ToString("#,##0");
							string _rpntAmount = _data.Total.ReceiveAmount.ToString("#,##0");
							string _rpntDC = _data.Total.ReceiveDC.ToString("#,##0");

							// With IsReceiveDC on, the row shows the received amount in the amount
							// column and the deposit discount at +159. Without it, the row shows
							// only the receive total.
							if (m_receiptOptions.IsReceiveDC == true)
							{
								_win.Document.AddBorder(_win.Border(_left + 1, _qty_top, 79, 4.25, _receivePntString, _data.ReceiveTxtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, String.Empty, VerticalAlignment.Center));

								_win.Document.AddBorder(_win.Border(_left + 133.5, _qty_top, 24.5, 4.25, _rpntAmount, _data.ReceiveTxtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true, String.Empty, VerticalAlignment.Center));
								_win.Document.AddBorder(_win.Border(_left + 159, _qty_top, 24.5, 4.25, "입금DC: " + _rpntDC, _data.ReceiveTxtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true, String.Empty, VerticalAlignment.Center));
							}
							else
							{
								_win.Document.AddBorder(_win.Border(_left + 1, _qty_top, 79, 4.25, _receivePntString, _data.ReceiveTxtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true, String.Empty, VerticalAlignment.Center));

								_win.Document.AddBorder(_win.Border(_left + 133.5, _qty_top, 24.5, 4.25, _rpntTotal, _data.ReceiveTxtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true, String.Empty, VerticalAlignment.Center));
							}

							if (_col == 1 || m_receiptOptions.PrintA4HalfPaperUpDown == 1)
							{
								_data.Total.IsPrintReceive = true;
							}

							_qty_top += 4.25;

							iBlankCount--;
							iPrintedLine++;
						}
					}
				}

				// The end-of-list marker needs at least two free rows, so one free row is never
				// filled by it and stays blank.
				if (iBlankCount > 1)
				{
					string _endpage = "==== 이 하 여 백 ====";

					_win.Document.AddBorder(_win.Border(_left, _qty_top, 79.5, 4.25, _endpage, _LetterColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, m_receiptOptions.IsPrintRcptBold, false, false, true, true, String.Empty, VerticalAlignment.Center));
					_qty_top = _qty_top + 4.25;

					iBlankCount--;
					iPrintedLine++;
				}

				// Skips the rows still free, so the notice always starts 13 rows (55.25) below the
				// first row. For a half whose _top is T, it sits at T + 105.75, and its second
				// line at T + 110.
				_qty_top += 4.25 * iBlankCount;
				// Fixed two-line country-of-origin labelling notice, printed at font 11 across the
				// full width (184.5) of every drawn half.
				string content = "『원산지 표시 의무 이행 통보 : ";
				_win.Document.AddBorder(_win.Border(_left + 2, _qty_top, 184.5, 4.25, content, _LetterColor, 11, TextAlignment.Left, false, false, false, true, true, String.Empty, VerticalAlignment.Center));
				_qty_top = _qty_top + 4.25;
				content = " 매입한 물품은 최종 판매단계까지 한글 원산지 표시를 이행토록 해야하며 특히 제3자 양도시는 동 사항을 서면으로 통보해야 함』";
				_win.Document.AddBorder(_win.Border(_left + 2, _qty_top, 184.5, 4.25, content, _LetterColor, 11, TextAlignment.Left, false, false, false, true, true, String.Empty, VerticalAlignment.Center));

			}
			// Both passes cover the same range, so the value is the index just after the last
			// product drawn. It equals ProductList.Count when the whole remaining list fit on this
			// page.
			return _nextIndex;
		}
	}
}
