/*
 * Fills one detail row of the sale or purchase slip grid, either from a looked-up product row or
 * from an original slip line being returned. InputProduct is the main path. It checks stock,
 * resolves the unit price and price type through FnPrice, and computes amount, VAT and discount.
 * It then checks the customer credit limit and copies product attributes into the row.
 * FnPrice.LastPriceKind is static state: GetCustPrice sets it, and the branches that follow read
 * it. GetProductFindWindowResult loads a single product into m_prodFindedTable and adds the qty
 * column that InputProduct reads from the found row.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Properties;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows;
namespace J3Main
{
	/// <summary>
	/// SaleSaveUC2.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class SaleSaveUC2 : MdiChildCommon, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
	{
		/// <summary>
		/// Writes the found product into row _listindex of m_dtTableDet and returns true. It
		/// returns false when the refresh lock fails, a stock check fails, the credit limit is
		/// exceeded or the return check refuses. The price-type writes and box_price made before
		/// those points stay in the row. _isActiveEditor routes the product name through the open
		/// grid editor instead of the row.
		/// </summary>
		private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor = false)
		{
			// Nothing has been read or written yet when this exit is taken.
			if (!this.CustRefreshLock())
			{
				return false;
			}
			DataRow detRow = this.m_dtTableDet.Rows[_listindex];
			// A positive value in the KeyField2 column marks an existing line being edited, as
			// opposed to a new one.
			bool isEdit = (int)detRow[this.m_dbDet.KeyField2] > 0;
			bool isSpecialEdit = false;
			// Special edit keeps the line's stored price and amounts instead of recalculating
			// them. It needs both the addon flag and the form setting, and it applies only to
			// existing lines.
			if (GVar.ConfigDB.AddonMarsaYn && isEdit)
			{
				isSpecialEdit = (this.m_cfgForm.GetValue("수정특수기능사용", "False") == "True");
			}
			DateTime dealDate = (DateTime)detRow["dealdate"];
			int ocode = (int)detRow["ocode"];
			int custCode = this.fbCustomer.GetCodeToInt(0);
			int multiPriceIndex = this.cmbMultiPrice.SelectedIndex;
			int pcode = (int)_prodFindedRow["code"];
			double qty;
			// An edited line keeps its stored quantity unless the PC setting forces 0. A new line
			// takes the found row's qty. When that is 0 and the m_ConfigKey1 setting is on, it
			// falls back to the last quantity sold to this customer for this product.
			if (isEdit)
			{
				if (GVar.ConfigPC.GetValue("기본수량0_수정", "False") == "True")
				{
					qty = 0.0;
				}
				else
				{
					qty = (double)detRow["qty"];
				}
			}
			else
			{
				qty = Convert.ToDouble(_prodFindedRow["qty"]);
				if (qty == 0.0 && GVar.ConfigPC.GetValue(this.m_ConfigKey1, "False") == "True")
				{
					qty = this.m_dbDet.GetLastQty(custCode, pcode);
				}
				this.IsMdiActiveYn = false;
			}
			int packQty = (int)_prodFindedRow["packqty"];
			int bowlPackQty = (int)_prodFindedRow["bowlpackqty"];
			double boxQty;
			double bowlQty;
			double pceQty;
			// The box, bowl and piece parts returned here feed the stock check, the box-price
			// amount and the box_qty, bowl_qty and pce_qty columns.
			GMod.CalculateQtyToBox(qty, packQty, bowlPackQty, out boxQty, out bowlQty, out pceQty);
			double setCount = 0.0;
			// setCount is the quantity handed to the stock checks below. It is qty times
			// bowlPackQty when any box or bowl part exists, and the piece count otherwise.
			if (boxQty > 0.0 || bowlQty > 0.0)
			{
				setCount = qty * (double)bowlPackQty;
			}
			else
			{
				setCount = pceQty;
			}
			// The stock check is skipped for admins and for users holding this authority. For a
			// set product, meaning one with rows in product_set under this parent code, each child
			// is checked against the line's store and office. The first child found short is named
			// in the message. A product with no children is checked itself.
			if (!GVar.Auth.CheckAuth("SaleSaveNotRegisterForNoStock", AuthorityType.VIEW_OR_USE, false, true, false) && !GVar.LoginUser.IsAdmin)
			{
				string strSql = string.Empty;
				strSql = "SELECT pm.code, pm.name FROM product_m AS pm ";
				strSql += " INNER JOIN (";
				strSql += " SELECT p.child_pcode FROM product_set AS p";
				strSql += " WHERE";
				strSql = strSql + " p.parent_pcode =" + pcode.ToString();
				strSql += " ) AS pp ON pm.code = pp.child_pcode";
				DataTable setChildren = GVar.Db.GetDataTable(strSql, true, false);
				if (setChildren.Rows.Count > 0)
				{
					for (int i = 0; i < setChildren.Rows.Count; i++)
					{
						if (!this.ChecKCurrentQty(GMod.ConvertToInt(setChildren.Rows[i]["code"].ToString()), GMod.ConvertToInt(detRow["scode"].ToString()), GMod.ConvertToInt(detRow["ocode"].ToString()), 0.0, setCount))
						{
							MsgBox.ShowInformation(setChildren.Rows[i]["name"].ToString() + "\n" + Properties.Resources.Str10122, "");
							return false;
						}
					}
				}
				else if (!this.ChecKCurrentQty(pcode, GMod.ConvertToInt(detRow["scode"].ToString()), GMod.ConvertToInt(detRow["ocode"].ToString()), 0.0, setCount))
				{
					MsgBox.ShowInformation(Properties.Resources.Str10122, "");
					return false;
				}
			}
			// Only slip types 0, 10 and 11 go through price lookup. Types 20 to 22 get price 0 and
			// price type 9. Any other type keeps price 0 without a price-type call.
			double price = 0.0;
			bool isSpecialPrice = false;
			bool isMultiPrice = false;
			bool isAutoPrice = false;
			int slipType = Convert.ToSByte(detRow["slip_type"]);
			if (slipType == 0 || slipType == 10 || slipType == 11)
			{
				if (isSpecialEdit)
				{
					price = (double)detRow["price"];
					isSpecialPrice = false;
					ProductTable.inputPriceType(detRow, 2, "", 0, BizMode.BOTH);
				}
				else
				{
					// GetCustPrice also sets FnPrice.LastPriceKind, iMultiPriceNo and
					// ApplyPriceType, which every check below reads. Another FnPrice price call
					// placed before them would change what they see.
					price = FnPrice.GetCustPrice(GVar.Db, pcode, custCode, this.m_bizMode, ocode, dealDate, multiPriceIndex, (double)_prodFindedRow["buyprice"], (double)_prodFindedRow["saleprice"], (double)_prodFindedRow["baseprice"], false, false, true);
					if (GVar.ConfigDB.AddonLebj6307 && FnPrice.LastPriceKind == FnPrice.PriceKind.AUTO)
					{
						isAutoPrice = true;
					}
					// When this DB setting is on, a multi price gets type 3 and its number is
					// stored. It goes globally when g_iMPriceSelection is 1, otherwise into the
					// local multiPriceIndex used at the type-3 call below. Any other kind gets
					// type 1, and isSpecialPrice stays false on this path.
					if (bool.Parse(GVar.ConfigDB.GetValue("단가변동표무조건띄움", false.ToString(), true)))
					{
						if (FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI)
						{
							ProductTable.inputPriceType(detRow, 3, "", FnPrice.iMultiPriceNo, this.m_bizMode);
							if (GVar.ConfigDB.g_iMPriceSelection == 1)
							{
								GVar.ConfigDB.g_iMultiPriceNo = FnPrice.iMultiPriceNo;
							}
							else
							{
								multiPriceIndex = FnPrice.iMultiPriceNo;
							}
						}
						else
						{
							ProductTable.inputPriceType(detRow, 1, "", 0, BizMode.BOTH);
						}
					}
					else
					{
						isSpecialPrice = (FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL);
						if (isSpecialPrice)
						{
							ProductTable.inputPriceType(detRow, 2, "", 0, BizMode.BOTH);
						}
						else
						{
							ProductTable.inputPriceType(detRow, 1, "", 0, BizMode.BOTH);
						}
					}
				}
				// Multi price writes type 3 again after the branches above, using the global
				// number when selection mode is 1 and the local index otherwise.
				isMultiPrice = (FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI);
				if (isMultiPrice)
				{
					if (GVar.ConfigDB.g_iMPriceSelection == 1)
					{
						ProductTable.inputPriceType(detRow, 3, "", GVar.ConfigDB.g_iMultiPriceNo, this.m_bizMode);
					}
					else
					{
						ProductTable.inputPriceType(detRow, 3, "", multiPriceIndex, this.m_bizMode);
					}
				}
				// Event and auto price kinds each add their own price-type call after the ones
				// above: 4 for event, 6 for auto.
				if (FnPrice.LastPriceKind == FnPrice.PriceKind.EVENT)
				{
					ProductTable.inputPriceType(detRow, 4, "", 0, BizMode.BOTH);
				}
				if (GVar.ConfigDB.AddonLebj6307 & isAutoPrice)
				{
					ProductTable.inputPriceType(detRow, 6, "", 0, BizMode.BOTH);
				}
				// A non-empty ApplyPriceType from the last price lookup overwrites the pricetype
				// column directly.
				if (FnPrice.ApplyPriceType != null && FnPrice.ApplyPriceType != string.Empty)
				{
					detRow["pricetype"] = FnPrice.ApplyPriceType;
				}
				// Each priced product code is appended, and the array snapshot is rebuilt from the
				// whole list every time.
				this.intermediate_list.Add(pcode);
				this.m_iTmpPcode = this.intermediate_list.ToArray();
			}
			else if (slipType >= 20 && slipType <= 22)
			{
				price = 0.0;
				ProductTable.inputPriceType(detRow, 9, "", 0, BizMode.BOTH);
				isSpecialPrice = false;
			}
			double supAmt = 0.0;
			double vat = 0.0;
			double totAmt = 0.0;
			double dc = 0.0;
			string eventDcName = string.Empty;
			double cost = 0.0;
			// Cost is read with price kind 0 for this product and office. It is stored as buyprice
			// and, for sales, as cost_self.
			cost = ProductTable.GetPrice(GVar.Db, pcode, ocode, 0);
			TaxType taxType = (TaxType)Convert.ToSByte(_prodFindedRow["tax_yn"]);
			TaxCalculateType taxCalculateType = (TaxCalculateType)this.cmbVattype.SelectedIndex;
			if (!isSpecialEdit)
			{
				// Example of box price: price 1200 with packQty 10 gives box_price 12000, rounded
				// to OptAmtDecNum decimals. A packQty of 0 stores the unit price itself.
				if (GVar.ConfigDB.AddonBoxPrice)
				{
					if (packQty != 0)
					{
						detRow["box_price"] = Math.Round(price * packQty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
					}
					else
					{
						detRow["box_price"] = price;
					}
				}
				// A zero price leaves supply amount, VAT, total and dc at 0.
				if (price != 0.0)
				{
					double amount = 0.0;
					// Example with box pricing: boxQty 2, bowlQty 0, pceQty 3, price 1200 and
					// box_price 12000 give 24000 + 0 + 3600 = 27600 before VAT split.
					if (GVar.ConfigDB.AddonBoxPrice)
					{
						double bowlAmount = 0.0;
						double pceAmount = 0.0;
						double boxAmount = boxQty * (double)detRow["box_price"];
						bowlAmount = bowlPackQty * bowlQty * price;
						pceAmount = pceQty * price;
						amount = Math.Round(boxAmount + bowlAmount + pceAmount, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
					}
					else
					{
						amount = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
					}
					// This first split runs without discount. Its totAmt is passed to
					// GetAllDiscount below.
					FnPrice.GetAmtVatTot(amount, taxType, taxCalculateType, out supAmt, out vat, out totAmt, 0.0, this.m_bizMode);
					// The event-discount path recalculates from qty times price, not from the
					// box-price amount. It applies dc with BizMode.BOTH and records the event name
					// for han_eventdc_name.
					if (GVar.ConfigDB.AddonHanForYu && this.m_bizMode == BizMode.SALE)
					{
						dc = FnPrice.HanGetEventDc(GVar.Db, pcode, ocode, qty, dealDate, price, out eventDcName);
						if (dc != 0.0)
						{
							amount = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
							FnPrice.GetAmtVatTot(amount, taxType, taxCalculateType, out supAmt, out vat, out totAmt, dc, BizMode.BOTH);
						}
					}
					else
					{
						bool isDcToPrice;
						// GetAllDiscount returns either a replacement unit price (isDcToPrice true) or a
						// discount amount (isDcToPrice false).
						double allDiscount = FnPrice.GetAllDiscount(GVar.Db, this.m_bizMode, dealDate, custCode, pcode, Convert.ToDouble(this.txtDcRate.Text), qty, price, isSpecialPrice, totAmt, out isDcToPrice, isMultiPrice);
						// When the discount returns a price, dc stays 0 and the amounts are
						// recalculated from the new price, marked as price type 5. Otherwise a
						// non-zero dc triggers a recalculation with the discount.
						if (isDcToPrice)
						{
							price = allDiscount;
							amount = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
							FnPrice.GetAmtVatTot(amount, taxType, taxCalculateType, out supAmt, out vat, out totAmt, dc, this.m_bizMode);
							ProductTable.inputPriceType(detRow, 5, "", 0, BizMode.BOTH);
						}
						else
						{
							dc = allDiscount;
							if (dc != 0.0)
							{
								amount = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
								FnPrice.GetAmtVatTot(amount, taxType, taxCalculateType, out supAmt, out vat, out totAmt, dc, this.m_bizMode);
							}
						}
					}
				}
				// Only the change counts toward credit on an edit. Example: an old total of 5000
				// and a new total of 8000 add 3000 to the balance check. A null old total counts
				// as 0.
				double oldTotAmt = (detRow["tot_amt"] == DBNull.Value) ? 0.0 : ((double)detRow["tot_amt"]);
				double creditAmt = isEdit ? (totAmt - oldTotAmt) : totAmt;
				if (this.m_bizMode == BizMode.SALE && CustomersTable.IsOverCreditLimit(this.m_dtRowCust, (double)this.m_dtRowCust["cur_baln"], creditAmt, false))
				{
					return false;
				}
			}
			else
			{
				supAmt = (double)detRow["sup_amt"];
				vat = (double)detRow["vat"];
				dc = (double)detRow["dc"];
				totAmt = (double)detRow["tot_amt"];
			}
			// These low-price alarms only inform. Each compares the final price to the product's
			// sale, buy or base price, and none of them stops the input.
			if (GVar.ConfigDB.OptLowPriceAlarm && this.m_bizMode == BizMode.SALE && price < (double)_prodFindedRow["saleprice"])
			{
				MsgBox.ShowInformation(string.Format(Properties.Resources.Str07023, Properties.Resources.Str01399), "");
			}
			if (GVar.ConfigDB.OptLowPriceAlarmBuy && GVar.Auth.IsShowBuyPrice && this.m_bizMode == BizMode.SALE && price < (double)_prodFindedRow["buyprice"])
			{
				MsgBox.ShowInformation(string.Format(Properties.Resources.Str07023, Properties.Resources.Str01397), "");
			}
			if (GVar.ConfigDB.OptLowPriceAlarmBase && this.m_bizMode == BizMode.SALE && price < (double)_prodFindedRow["baseprice"])
			{
				MsgBox.ShowInformation(string.Format(Properties.Resources.Str07023, Properties.Resources.Str01374), "");
			}
			// Under this addon a negative sales quantity, except on slip type 10, must pass the
			// customer's product return check, or the row is left without product data.
			if (GVar.ConfigDB.AddonMarsaYn && this.m_bizMode == BizMode.SALE && qty < 0.0 && int.Parse(detRow["slip_type"].ToString()) != 10 && !CustomersTable.ProdReturnCheck(this.m_dtRowCust["code"].ToString(), pcode.ToString(), _prodFindedRow["name"].ToString(), qty, int.Parse(detRow["midx"].ToString()), int.Parse(detRow["seq"].ToString()), true))
			{
				return false;
			}
			// From here on, all checks have passed and the row is filled.
			detRow["pcode"] = pcode;
			detRow["pcode1"] = _prodFindedRow["code1"];
			detRow["pcode2"] = _prodFindedRow["code2"];
			detRow["pce_bcode1"] = _prodFindedRow["pce_bcode1"];
			detRow["box_bcode1"] = _prodFindedRow["box_bcode1"];
			detRow["pce_bcode2"] = _prodFindedRow["pce_bcode2"];
			detRow["box_bcode2"] = _prodFindedRow["box_bcode2"];
			detRow["pce_bcode3"] = _prodFindedRow["pce_bcode3"];
			detRow["box_bcode3"] = _prodFindedRow["box_bcode3"];
			detRow["prod_cate_code"] = _prodFindedRow["prod_cate_code"];
			detRow["set_yn"] = _prodFindedRow["set_yn"];
			// stock_qty is copied only for these three database user names.
			if (GVar.Db.DbUser.Equals("dbuser_a") || GVar.Db.DbUser.Equals("dbuser_b") || GVar.Db.DbUser.Equals("dbuser_c"))
			{
				detRow["stock_qty"] = _prodFindedRow["stock_qty"];
			}
			if (GVar.IsBowlUse)
			{
				detRow["bowl_bcode1"] = _prodFindedRow["bowl_bcode1"];
				detRow["bowl_bcode2"] = _prodFindedRow["bowl_bcode2"];
				detRow["bowl_bcode3"] = _prodFindedRow["bowl_bcode3"];
			}
			// While the grid cell editor is open, the name is set through the editor's value
			// instead of the pname column.
			if (_isActiveEditor)
			{
				this.dataGrid1.View.ActiveEditor.EditValue = _prodFindedRow["name"];
			}
			else
			{
				detRow["pname"] = _prodFindedRow["name"];
			}
			detRow["pnorm"] = _prodFindedRow["norm"];
			detRow["tax_yn"] = _prodFindedRow["tax_yn"];
			// A normal-tax product on a zero-tax slip is stored with tax_type ZERO_TAX, while
			// tax_yn keeps the product's own value.
			if (taxCalculateType == TaxCalculateType.ZERO_TAX && taxType == TaxType.NORMAL_TAX)
			{
				detRow["tax_type"] = TaxType.ZERO_TAX;
			}
			else
			{
				detRow["tax_type"] = _prodFindedRow["tax_yn"];
			}
			if (GVar.ConfigDB.AddonCp2201Yn)
			{
				detRow["cp2201_lot"] = _prodFindedRow["cp2201_lot"];
			}
			if (GVar.ConfigDB.AddonAllalor)
			{
				detRow["dc_bigo"] = string.Empty;
			}
			detRow["unit_det"] = _prodFindedRow["unit"];
			detRow["maker_name"] = _prodFindedRow["maker_code_name"];
			detRow["packqty"] = packQty;
			detRow["bowlpackqty"] = bowlPackQty;
			detRow["box_qty"] = boxQty;
			detRow["bowl_qty"] = bowlQty;
			detRow["pce_qty"] = pceQty;
			// The quantity is written for new lines and when the forced-zero setting applies.
			// Otherwise an edited line keeps its stored qty.
			if (!isEdit || GVar.ConfigPC.GetValue("기본수량0_수정", "False") == "True")
			{
				detRow["qty"] = qty;
			}
			detRow["stock_mng_yn"] = _prodFindedRow["stock_mng_yn"];
			detRow["price"] = price;
			detRow["sup_amt"] = supAmt;
			detRow["vat"] = vat;
			detRow["dc"] = dc;
			detRow["tot_amt"] = totAmt;
			detRow["buyprice"] = cost;
			detRow["prod_remarks"] = _prodFindedRow["remarks"];
			detRow["prod_wt"] = _prodFindedRow["prod_wt"];
			detRow["color_name"] = _prodFindedRow["color_name"];
			detRow["color_code"] = _prodFindedRow["color_code"];
			detRow["user_define1"] = _prodFindedRow["user_define1"];
			detRow["user_define2"] = _prodFindedRow["user_define2"];
			detRow["user_define3"] = _prodFindedRow["user_define3"];
			detRow["user_define4"] = _prodFindedRow["user_define4"];
			detRow["user_define5"] = _prodFindedRow["user_define5"];
			detRow["user_define6"] = _prodFindedRow["user_define6"];
			detRow["user_define7"] = _prodFindedRow["user_define7"];
			detRow["user_define8"] = _prodFindedRow["user_define8"];
			detRow["user_define9"] = _prodFindedRow["user_define9"];
			detRow["user_define10"] = _prodFindedRow["user_define10"];
			if (GVar.ConfigDB.AddonMelsavia)
			{
				detRow["package_code"] = _prodFindedRow["package_code"];
				detRow["package_name"] = _prodFindedRow["package_name"];
				detRow["sortorder"] = _prodFindedRow["sortorder"];
			}
			// Returns go to the configured return warehouse unless the line already uses it. The
			// confirmation prompt is skipped only when OptReturnStoreHouseUseNoMsg is set.
			if (qty < 0.0 && GVar.ConfigDB.OptReturnStoreHouseUse && GVar.ConfigDB.OptReturnStoreHouseCode != (int)detRow["scode"])
			{
				// With WMS, the rcode and rccode fields are reset to 0 with the fixed label once
				// the warehouse changes.
				if (GVar.ConfigDB.OptReturnStoreHouseUseNoMsg || MsgBox.ShowYesNo(Properties.Resources.Str06783, Properties.Resources.Str06784, true) == MessageBoxResult.Yes)
				{
					detRow["scode"] = GVar.ConfigDB.OptReturnStoreHouseCode;
					detRow["sname"] = StoreHousesTable.GetName(GVar.ConfigDB.OptReturnStoreHouseCode.ToString(), GVar.Db);
					if (GVar.ConfigDB.AddonWms)
					{
						detRow["rcode"] = 0;
						detRow["rname"] = "(미지정)";
						detRow["rccode"] = 0;
						detRow["rcname"] = "(미지정)";
					}
				}
			}
			// On purchases with this form setting, saleprice is read fresh with price kind 1 for
			// the office. Otherwise it comes from the found row.
			if (this.m_bizMode == BizMode.BUY && this.m_cfgForm.GetValue("매출가바로적용", "False") == "True")
			{
				detRow["saleprice"] = ProductTable.GetPrice(GVar.Db, pcode, ocode, 1);
			}
			else
			{
				detRow["saleprice"] = _prodFindedRow["saleprice"];
			}
			if (GVar.License.IsAcntDbLicensed && this.col_acntname.Visible)
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append("SELECT ac.name AS acntname FROM product_d pd");
				// The account column depends on mode: acnt_code_buy for purchases, acnt_code_sale
				// for sales.
				stringBuilder.AppendFormat(" inner join accounts ac on pd.{0}=ac.code", (this.m_bizMode == BizMode.BUY) ? "acnt_code_buy" : "acnt_code_sale");
				stringBuilder.AppendFormat(" WHERE pd.pcode = {0} AND pd.ocode = {1}", pcode, ocode);
				detRow["acntname"] = GVar.Db.ExecuteScalarObject(stringBuilder.ToString());
			}
			detRow["loadplace"] = _prodFindedRow["loadplace"];
			detRow["baseprice"] = _prodFindedRow["baseprice"];
			if (this.m_bizMode == BizMode.SALE)
			{
				detRow["cost_self"] = cost;
			}
			// The first-sale notice appears only on sales when the PC setting is on and this
			// customer has no earlier sale of the product.
			if (this.m_bizMode == BizMode.SALE && pcode != 0 && GVar.ConfigPC.GetValue("매출시첫거래상품알림", "False") == "True" && this.m_dbDet.IsFirstSalesProduct(custCode, pcode))
			{
				MsgBox.ShowInformation(string.Format(Properties.Resources.Str06776, _prodFindedRow["name"]) + string.Format(Properties.Resources.Str06777, Properties.Resources.Str00352, Properties.Resources.Str06775), "");
			}
			// Warns when another row of the same master (midx) holds the same product under a
			// different seq. It needs at least two rows, a product code above 1 and a set midx.
			if (this.m_cfgForm.GetValue("상품중복알림", "False") == "True" && this.m_dtTableDet.Rows.Count >= 2 && pcode > 1 && detRow["midx"] != DBNull.Value)
			{
				int midx = (int)detRow["midx"];
				if (this.m_dtTableDet.Select(string.Format("pcode = {0} AND midx = {1} and seq <> {2}", pcode, midx, detRow["seq"])).Length >= 1)
				{
					MsgBox.ShowInformation(string.Format("중복된 상품이 있습니다.\n중복상품: [{0}] {1} {2}", _prodFindedRow["code1"], _prodFindedRow["name"], _prodFindedRow["norm"]), "");
				}
			}
			detRow["cust_buy_name"] = _prodFindedRow["cust_buy_name"];
			if (GVar.ConfigDB.AddonRenlevik)
			{
				detRow["meddevItemSeq"] = _prodFindedRow["meddevItemSeq"];
				detRow["mdeqseq"] = _prodFindedRow["seq"];
				detRow["udiDiSeq"] = _prodFindedRow["udiDiSeq"];
				detRow["udi_di"] = _prodFindedRow["udi_di"];
				detRow["suplyFlagCode"] = 1;
				detRow["suplyTypeCode"] = this.m_dtRowCust["suplytypecode"];
				detRow["transfer_yn"] = "0";
				detRow["indvdlzsuplyqty"] = "0";
				if (this.m_bizMode == BizMode.BUY)
				{
					// On purchases the udi value is copied when the found row has that column.
					// Otherwise any existing udi is cleared and its stored records for this midx
					// and seq are deleted. Sales do the same with mdeqsuply.
					if (_prodFindedRow.Table.Columns.Contains("udi"))
					{
						detRow["udi"] = _prodFindedRow["udi"];
					}
					else if (detRow["udi"].ToString() != string.Empty)
					{
						detRow["udi"] = string.Empty;
						this.m_dbDet.DeleteProduct_Udi(GVar.Db, detRow["midx"].ToString(), detRow["seq"].ToString(), false);
					}
				}
				if (this.m_bizMode == BizMode.SALE)
				{
					if (_prodFindedRow.Table.Columns.Contains("mdeqsuply"))
					{
						detRow["mdeqsuply"] = _prodFindedRow["mdeqsuply"];
					}
					else if (detRow["mdeqsuply"].ToString() != string.Empty)
					{
						detRow["mdeqsuply"] = string.Empty;
						this.m_dbDet.DeleteProduct_Udi(GVar.Db, detRow["midx"].ToString(), detRow["seq"].ToString(), false);
					}
				}
			}
			if (GVar.ConfigDB.AddonExpriation)
			{
				detRow["expriation_yn"] = _prodFindedRow["expriation_yn"];
				detRow["expriation_type"] = _prodFindedRow["expriation_type"];
				detRow["expriation_day"] = _prodFindedRow["expriation_day"];
				// When both flags are 1, the expiry date is the deal date plus expriation_day. For
				// example, 30 days after a deal on the 1st falls on the 31st of a 31-day month.
				if (GMod.ConvertToInt(_prodFindedRow["expriation_yn"]) == 1 && GMod.ConvertToInt(_prodFindedRow["expriation_type"]) == 1)
				{
					DateTime expriationDate = dealDate.AddDays((double)GMod.ConvertToInt(_prodFindedRow["expriation_day"]));
					detRow["expriation_date"] = expriationDate;
				}
			}
			if (GVar.ConfigDB.AddonLotManage)
			{
				detRow["mj_lot_yn"] = _prodFindedRow["mj_lot_yn"];
			}
			if (GVar.ConfigDB.AddonLotManage)
			{
				detRow["mj_lot_yn"] = _prodFindedRow["mj_lot_yn"];
			}
			if (GVar.ConfigDB.AddonAnimalTrace)
			{
				detRow["animal_type"] = _prodFindedRow["animal_type"];
			}
			if (GVar.ConfigDB.AddonBelnenor)
			{
				detRow["lot_yn"] = _prodFindedRow["lot_yn"];
			}
			if (GVar.ConfigDB.AddonBoxManage2)
			{
				detRow["n_boru_qty"] = _prodFindedRow["boru_qty"];
				detRow["n_box_qty"] = _prodFindedRow["box_qty"];
			}
			if (GVar.ConfigDB.AddonHanForYu && this.m_bizMode == BizMode.SALE)
			{
				detRow["han_eventdc_name"] = eventDcName;
			}
			if (GVar.ConfigDB.AddonCustomerProductBigo && detRow.Table.Columns.Contains("cust_product_bigo") && custCode > 0 && pcode > 0)
			{
				// A missing remark row yields an empty string instead of null.
				string custProductBigo = GVar.Db.ExecuteScalar(string.Format("SELECT remarks FROM customer_x_product_bigo WHERE pcode = {0} AND ccode = {1} LIMIT 1", pcode, custCode), false);
				detRow["cust_product_bigo"] = (custProductBigo ?? string.Empty);
			}
			if (this.m_cfgForm.GetValue("전표분류명표기", "True") == "True")
			{
				this.LoadCategory(detRow);
			}
			if (this.m_bUniqueYn)
			{
				// The office name is shown as the code in parentheses followed by the name, such
				// as "(3)" plus the name.
				detRow["officename"] = "(" + ocode.ToString() + ")" + OfficesTable.GetName(ocode.ToString(), GVar.Db);
			}
			if (this.m_bUseStoreHousePlace && this.m_bizMode == BizMode.SALE)
			{
				this.UpdateLoadPlace(detRow);
			}
			if (GVar.ConfigDB.AddonLebj6307 & isAutoPrice)
			{
				this.LebAutoPriceChangeBigo(detRow, FnPrice.LabAutoBigo);
			}
			return true;
		}
		/// <summary>
		/// Puts the auto-price message into the remarks box and, when the line's master row is
		/// found by midx, into that row's remarks. It then saves the master row through
		/// UpdateMaster. Without a master row only the text box changes.
		/// </summary>
		private void LebAutoPriceChangeBigo(DataRow _dtRow, string _sMsg)
		{
			this.txtRemarks.Text = _sMsg;
			DataRow mstRow = this.m_dtTableMst.Rows.Find(_dtRow["midx"]);
			if (mstRow == null)
			{
				return;
			}
			mstRow["remarks"] = this.txtRemarks.Text;
			this.UpdateMaster("remarks", mstRow);
		}
		/// <summary>
		/// Fills row _listindex as a return of an earlier slip line. The origin_midx and origin_seq
		/// fields link it to that line. It always returns true.
		/// </summary>
		private bool InputReturnSlip(int _listindex, DataRow _returnFindedRow, bool _isActiveEditor)
		{
			DataRow detRow = this.m_dtTableDet.Rows[_listindex];
			if (_isActiveEditor)
			{
				this.dataGrid1.View.ActiveEditor.EditValue = _returnFindedRow["pname"];
			}
			else
			{
				detRow["pname"] = _returnFindedRow["pname"];
			}
			detRow["origin_midx"] = _returnFindedRow["midx"];
			detRow["origin_seq"] = _returnFindedRow["seq"];
			// Each of these names, and serialno when added, must exist as a column in both the
			// return row and the detail row.
			string[] copyColumns = new string[]
			{
				"pcode",
				"pcode1",
				"pcode2",
				"pce_bcode1",
				"box_bcode1",
				"pnorm",
				"tax_type",
				"unit_det",
				"maker_name",
				"packqty",
				"bowlpackqty",
				"stock_mng_yn",
				"price",
				"buyprice",
				"baseprice",
				"prod_remarks",
				"prod_wt",
				"color_name",
				"color_code",
				"user_define1",
				"user_define2",
				"user_define3",
				"user_define4",
				"user_define5",
				"user_define6",
				"user_define7",
				"user_define8",
				"user_define9",
				"user_define10",
				"pce_bcode2",
				"pce_bcode3",
				"box_bcode2",
				"box_bcode3"
			};
			if (GVar.ConfigDB.AddonSerialManager)
			{
				Array.Resize<string>(ref copyColumns, copyColumns.Length + 1);
				copyColumns[copyColumns.Length - 1] = "serialno";
			}
			for (int i = 0; i < copyColumns.Length; i++)
			{
				detRow[copyColumns[i]] = _returnFindedRow[copyColumns[i]];
			}
			if (GVar.ConfigDB.AddonExpriation && this.m_bizMode == BizMode.BUY)
			{
				DataRow productExpriationRow = ExpriationStockTable.GetProductExpriationRow(GVar.Db, detRow["pcode"].ToString());
				if (productExpriationRow != null)
				{
					detRow["expriation_yn"] = productExpriationRow["expriation_yn"];
					detRow["expriation_type"] = productExpriationRow["expriation_type"];
					detRow["expriation_day"] = productExpriationRow["expriation_day"];
				}
			}
			if (this.m_bizMode == BizMode.SALE)
			{
				detRow["cost_self"] = _returnFindedRow["cost_self"];
			}
			if (GVar.ConfigDB.AddonBoxPrice)
			{
				detRow["box_price"] = _returnFindedRow["box_price"];
			}
			// tax_yn takes the tax_type value just copied from the original line.
			detRow["tax_yn"] = detRow["tax_type"];
			detRow["set_yn"] = _returnFindedRow["set_yn"];
			if (GVar.ConfigDB.AddonCp2201Yn)
			{
				detRow["cp2201_lot"] = _returnFindedRow["cp2201_lot"];
			}
			if (GVar.ConfigDB.AddonWeblink)
			{
				detRow["fish_qty"] = (double)_returnFindedRow["fish_qty"] * -1.0;
			}
			if (GVar.ConfigDB.AddonAllalor)
			{
				detRow["dc_bigo"] = _returnFindedRow["dc_bigo"];
			}
			// A full return negates every quantity and amount, so qty 5 becomes -5 with all
			// amounts mirrored. Otherwise qty becomes the negated input_qty: qty 10 with input_qty
			// 4 gives -4. The parts are split again, and CellValueChanged_QtyOrPrice recalculates
			// the amounts.
			if ((double)_returnFindedRow["qty"] == (double)_returnFindedRow["input_qty"])
			{
				string[] negatedColumns = new string[]
				{
					"box_qty",
					"bowl_qty",
					"pce_qty",
					"qty",
					"sup_amt",
					"vat",
					"dc",
					"tot_amt"
				};
				for (int j = 0; j < negatedColumns.Length; j++)
				{
					detRow[negatedColumns[j]] = (double)_returnFindedRow[negatedColumns[j]] * -1.0;
				}
			}
			else
			{
				detRow["qty"] = (double)_returnFindedRow["input_qty"] * -1.0;
				int packQty = (int)detRow["packqty"];
				int bowlPackQty = (int)detRow["bowlpackqty"];
				double boxQty;
				double bowlQty;
				double pceQty;
				GMod.CalculateQtyToBox((double)detRow["qty"], packQty, bowlPackQty, out boxQty, out bowlQty, out pceQty);
				detRow["box_qty"] = boxQty;
				detRow["bowl_qty"] = bowlQty;
				detRow["pce_qty"] = pceQty;
				this.CellValueChanged_QtyOrPrice(detRow, "qty");
			}
			if (GVar.ConfigDB.AddonRenlevik)
			{
				// Slip type 10 sets suplyFlagCode 2 and type 11 sets 3. Other types leave it
				// unchanged.
				if (int.Parse(detRow["slip_type"].ToString()) == 10)
				{
					detRow["suplyFlagCode"] = 2;
				}
				else if (int.Parse(detRow["slip_type"].ToString()) == 11)
				{
					detRow["suplyFlagCode"] = 3;
				}
				detRow["udi_di"] = _returnFindedRow["udi_di"];
				detRow["udi"] = _returnFindedRow["udi"];
				detRow["transfer_yn"] = "0";
				detRow["suplyTypeCode"] = this.m_dtRowCust["suplyTypeCode"];
			}
			// The original price type is kept with the return suffix appended.
			detRow["pricetype"] = _returnFindedRow["pricetype"] + "-반품/폐기";
			return true;
		}
		/// <summary>
		/// Looks up one product by code with the same SELECT that the configured finder window
		/// would use. The window is built only to get that SQL and is closed at once. The first PC
		/// setting picks the Dalvazo window, the second the informal one, and otherwise the
		/// standard one is used. All three receive the same customer, mode, office, store and deal
		/// date.
		/// </summary>
		private bool GetProductFindWindowResult(DataRow _dtRow, int _pcode)
		{
			DateTime dealDate = (DateTime)_dtRow["dealdate"];
			if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
			{
				ProductDalvazoFindWindow productDalvazoFindWindow = new ProductDalvazoFindWindow(new ProductDalvazoFindWindow.Params(string.Empty)
				{
					Ccode = this.fbCustomer.GetCodeToInt(0),
					BizMode = this.m_bizMode,
					Ocode = (int)_dtRow["ocode"],
					Scode = (int)_dtRow["scode"],
					IsGetByBarCode = true,
					DealDate = dealDate
				});
				string sqlSelect = productDalvazoFindWindow.GetSqlSelect();
				productDalvazoFindWindow.Close();
				sqlSelect += string.Format(" WHERE a.code = {0}", _pcode);
				this.m_prodFindedTable = GVar.Db.GetDataTable(sqlSelect, true, false);
			}
			else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
			{
				ProductFindWindow productFindWindow = new ProductFindWindow(new ProductFindWindow.Params(string.Empty)
				{
					Ccode = this.fbCustomer.GetCodeToInt(0),
					BizMode = this.m_bizMode,
					Ocode = (int)_dtRow["ocode"],
					Scode = (int)_dtRow["scode"],
					IsGetByBarCode = true,
					DealDate = dealDate
				});
				string sqlSelect = productFindWindow.GetSqlSelect();
				productFindWindow.Close();
				sqlSelect += string.Format(" WHERE a.code = {0}", _pcode);
				this.m_prodFindedTable = GVar.Db.GetDataTable(sqlSelect, true, false);
			}
			else
			{
				ProductInformalFindWindow productInformalFindWindow = new ProductInformalFindWindow(new ProductInformalFindWindow.Params(string.Empty)
				{
					Ccode = this.fbCustomer.GetCodeToInt(0),
					BizMode = this.m_bizMode,
					Ocode = (int)_dtRow["ocode"],
					Scode = (int)_dtRow["scode"],
					IsGetByBarCode = true,
					DealDate = dealDate
				});
				string sqlSelect = productInformalFindWindow.GetSqlSelect();
				productInformalFindWindow.Close();
				sqlSelect += string.Format(" WHERE a.code = {0}", _pcode);
				this.m_prodFindedTable = GVar.Db.GetDataTable(sqlSelect, true, false);
			}
			// Each call loads a new table, so the qty column is added once per table. Its default
			// of 0 gives new lines a zero quantity, which lets InputProduct's last-quantity
			// fallback apply.
			if (this.m_prodFindedTable != null && this.m_prodFindedTable.Rows.Count > 0)
			{
				DataColumn qtyColumn = new DataColumn("qty", typeof(double));
				qtyColumn.DefaultValue = 0;
				this.m_prodFindedTable.Columns.Add(qtyColumn);
				return true;
			}
			// Not found: the code is shown in the message, and m_prodFindedTable keeps whatever
			// the query returned.
			MsgBox.ShowInformation(string.Format(Properties.Resources.Str04299, _pcode), "");
			return false;
		}
	}
}
