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
		/// Fills detail row _listindex from a found product row: quantity, price, tax and discount,
		/// credit check and product data. Returns false and stops partway when the customer lock,
		/// stock check, credit limit or return check fails, so fields written before the failing
		/// check stay set.
		/// </summary>
		private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor = false)
		{
			if (!this.CustRefreshLock())
			{
				return false;
			}
			DataRow dataRow = this.m_dtTableDet.Rows[_listindex];
			// A positive KeyField2 means the line is already saved, so it is being edited rather
			// than newly entered.
			bool flag = (int)dataRow[this.m_dbDet.KeyField2] > 0;
			bool flag2 = false;
			if (GVar.ConfigDB.AddonMarsaYn && flag)
			{
				// The special edit mode needs both the add-on and an existing line. In that mode
				// the stored price and amounts are kept instead of being recalculated.
				flag2 = (this.m_cfgForm.GetValue("수정특수기능사용", "False") == "True");
			}
			DateTime dateTime = (DateTime)dataRow["dealdate"];
			int num = (int)dataRow["ocode"];
			int codeToInt = this.fbCustomer.GetCodeToInt(0);
			int selectedIndex = this.cmbMultiPrice.SelectedIndex;
			int pcode = (int)_prodFindedRow["code"];
			double num2;
			if (flag)
			{
				// On edit, this PC option resets the quantity to 0. Otherwise the line keeps its
				// current quantity.
				if (GVar.ConfigPC.GetValue("기본수량0_수정", "False") == "True")
				{
					num2 = 0.0;
				}
				else
				{
					num2 = (double)dataRow["qty"];
				}
			}
			else
			{
				num2 = Convert.ToDouble(_prodFindedRow["qty"]);
				// A new line with no quantity from the lookup takes this customer's last quantity
				// for the product, when the form's option is on.
				if (num2 == 0.0 && GVar.ConfigPC.GetValue(this.m_ConfigKey1, "False") == "True")
				{
					num2 = this.m_dbDet.GetLastQty(codeToInt, pcode);
				}
				this.IsMdiActiveYn = false;
			}
			int num3 = (int)_prodFindedRow["packqty"];
			int num4 = (int)_prodFindedRow["bowlpackqty"];
			double boxQty;
			double num5;
			double num6;
			GMod.CalculateQtyToBox(num2, num3, num4, out boxQty, out num5, out num6);
			double setCount = 0.0;
			// Worked numbers, assuming a quantity of 25 splits into 2 boxes, 1 bowl and 3 pieces
			// with bowlpackqty 4. The stock check then uses 25 * 4 = 100, not the 3 loose pieces.
			// The loose count is used only when there are no boxes or bowls.
			if (boxQty > 0.0 || num5 > 0.0)
			{
				setCount = num2 * (double)num4;
			}
			else
			{
				setCount = num6;
			}
			// Users without the no-stock authority, and who are not admins, cannot add a line that
			// the stock check rejects.
			if (!GVar.Auth.CheckAuth("SaleSaveNotRegisterForNoStock", AuthorityType.VIEW_OR_USE, false, true, false) && !GVar.LoginUser.IsAdmin)
			{
				string strSql = string.Empty;
				strSql = "SELECT pm.code, pm.name FROM product_m AS pm ";
				strSql += " INNER JOIN (";
				strSql += " SELECT p.child_pcode FROM product_set AS p";
				strSql += " WHERE";
				strSql = strSql + " p.parent_pcode =" + pcode.ToString();
				strSql += " ) AS pp ON pm.code = pp.child_pcode";
				DataTable dataTable = GVar.Db.GetDataTable(strSql, true, false);
				// For a set product each child product is checked and the first short child is
				// named. A product with no children is checked by itself.
				if (dataTable.Rows.Count > 0)
				{
					for (int i = 0; i < dataTable.Rows.Count; i++)
					{
						if (!this.ChecKCurrentQty(GMod.ConvertToInt(dataTable.Rows[i]["code"].ToString()), GMod.ConvertToInt(dataRow["scode"].ToString()), GMod.ConvertToInt(dataRow["ocode"].ToString()), 0.0, setCount))
						{
							MsgBox.ShowInformation(dataTable.Rows[i]["name"].ToString() + "\n" + Properties.Resources.Str10122, "");
							return false;
						}
					}
				}
				else if (!this.ChecKCurrentQty(pcode, GMod.ConvertToInt(dataRow["scode"].ToString()), GMod.ConvertToInt(dataRow["ocode"].ToString()), 0.0, setCount))
				{
					MsgBox.ShowInformation(Properties.Resources.Str10122, "");
					return false;
				}
			}
			double num7 = 0.0;
			bool flag3 = false;
			bool flag4 = false;
			bool flag5 = false;
			int b = Convert.ToSByte(dataRow["slip_type"]);
			// Slip types 0, 10 and 11 are priced. Types 20 to 22 get price 0 and price type 9. Any
			// other type keeps price 0 and adds no price type.
			if (b == 0 || b == 10 || b == 11)
			{
				// In the special edit mode the stored price is kept and marked as price type 2.
				if (flag2)
				{
					num7 = (double)dataRow["price"];
					flag3 = false;
					ProductTable.inputPriceType(dataRow, 2, "", 0, BizMode.BOTH);
				}
				else
				{
					num7 = FnPrice.GetCustPrice(GVar.Db, pcode, codeToInt, this.m_bizMode, num, dateTime, selectedIndex, (double)_prodFindedRow["buyprice"], (double)_prodFindedRow["saleprice"], (double)_prodFindedRow["baseprice"], false, false, true);
					// FnPrice.LastPriceKind is read after GetCustPrice, and the flags below depend
					// on that call having set it.
					if (GVar.ConfigDB.AddonLebj6307 && FnPrice.LastPriceKind == FnPrice.PriceKind.AUTO)
					{
						flag5 = true;
					}
					if (bool.Parse(GVar.ConfigDB.GetValue("단가변동표무조건띄움", false.ToString(), true)))
					{
						if (FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI)
						{
							ProductTable.inputPriceType(dataRow, 3, "", FnPrice.iMultiPriceNo, this.m_bizMode);
							// Under selection mode 1, the multi-price number found is stored in
							// the shared config. Otherwise it replaces the local combo index used
							// further down.
							if (GVar.ConfigDB.g_iMPriceSelection == 1)
							{
								GVar.ConfigDB.g_iMultiPriceNo = FnPrice.iMultiPriceNo;
							}
							else
							{
								selectedIndex = FnPrice.iMultiPriceNo;
							}
						}
						else
						{
							ProductTable.inputPriceType(dataRow, 1, "", 0, BizMode.BOTH);
						}
					}
					else
					{
						flag3 = (FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL);
						if (flag3)
						{
							ProductTable.inputPriceType(dataRow, 2, "", 0, BizMode.BOTH);
						}
						else
						{
							ProductTable.inputPriceType(dataRow, 1, "", 0, BizMode.BOTH);
						}
					}
				}
				// Set after both price branches, so the multi-price type is written whenever the
				// last price kind is MULTI, even when a type was already written above.
				flag4 = (FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI);
				if (flag4)
				{
					if (GVar.ConfigDB.g_iMPriceSelection == 1)
					{
						ProductTable.inputPriceType(dataRow, 3, "", GVar.ConfigDB.g_iMultiPriceNo, this.m_bizMode);
					}
					else
					{
						ProductTable.inputPriceType(dataRow, 3, "", selectedIndex, this.m_bizMode);
					}
				}
				if (FnPrice.LastPriceKind == FnPrice.PriceKind.EVENT)
				{
					ProductTable.inputPriceType(dataRow, 4, "", 0, BizMode.BOTH);
				}
				if (GVar.ConfigDB.AddonLebj6307 & flag5)
				{
					ProductTable.inputPriceType(dataRow, 6, "", 0, BizMode.BOTH);
				}
				if (FnPrice.ApplyPriceType != null && FnPrice.ApplyPriceType != string.Empty)
				{
					dataRow["pricetype"] = FnPrice.ApplyPriceType;
				}
				// Records each priced product code and refreshes the array copy. A product entered
				// twice appears twice.
				this.intermediate_list.Add(pcode);
				this.m_iTmpPcode = this.intermediate_list.ToArray();
			}
			else if (b >= 20 && b <= 22)
			{
				num7 = 0.0;
				ProductTable.inputPriceType(dataRow, 9, "", 0, BizMode.BOTH);
				flag3 = false;
			}
			double num8 = 0.0;
			double num9 = 0.0;
			double num10 = 0.0;
			double num11 = 0.0;
			string eventDcName = string.Empty;
			double num12 = 0.0;
			// Cost read with price kind 0. It is stored as buyprice and, for sales, as cost_self.
			num12 = ProductTable.GetPrice(GVar.Db, pcode, num, 0);
			TaxType taxType = (TaxType)Convert.ToSByte(_prodFindedRow["tax_yn"]);
			TaxCalculateType taxCalculateType = (TaxCalculateType)this.cmbVattype.SelectedIndex;
			// Amounts are recalculated only outside the special edit mode. In that mode the stored
			// amounts are copied back into the locals below.
			if (!flag2)
			{
				if (GVar.ConfigDB.AddonBoxPrice)
				{
					// Box price is unit price times packqty, rounded away from zero. A packqty of
					// 0 makes the box price equal the unit price.
					if (num3 != 0)
					{
						dataRow["box_price"] = Math.Round(num7 * num3, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
					}
					else
					{
						dataRow["box_price"] = num7;
					}
				}
				// A zero price leaves supply, VAT, discount and total at 0.
				if (num7 != 0.0)
				{
					double num13 = 0.0;
					if (GVar.ConfigDB.AddonBoxPrice)
					{
						double num14 = 0.0;
						double num15 = 0.0;
						// With box pricing, the total is boxes * box_price + bowls * bowlpackqty *
						// price + pieces * price. Example: 2 * 1200 + 1 * 4 * 100 + 3 * 100 =
						// 3100.
						double num16 = boxQty * (double)dataRow["box_price"];
						num14 = num4 * num5 * num7;
						num15 = num6 * num7;
						num13 = Math.Round(num16 + num14 + num15, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
					}
					else
					{
						num13 = Math.Round(num2 * num7, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
					}
					FnPrice.GetAmtVatTot(num13, taxType, taxCalculateType, out num8, out num9, out num10, 0.0, this.m_bizMode);
					if (GVar.ConfigDB.AddonHanForYu && this.m_bizMode == BizMode.SALE)
					{
						num11 = FnPrice.HanGetEventDc(GVar.Db, pcode, num, num2, dateTime, num7, out eventDcName);
						// A nonzero event discount recomputes the amount as qty * price, which
						// drops the box-price split, and passes the discount in.
						if (num11 != 0.0)
						{
							num13 = Math.Round(num2 * num7, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
							FnPrice.GetAmtVatTot(num13, taxType, taxCalculateType, out num8, out num9, out num10, num11, BizMode.BOTH);
						}
					}
					else
					{
						bool flag6;
						// GetAllDiscount returns either a replacement unit price (flag6 true) or a
						// discount amount (flag6 false).
						double allDiscount = FnPrice.GetAllDiscount(GVar.Db, this.m_bizMode, dateTime, codeToInt, pcode, Convert.ToDouble(this.txtDcRate.Text), num2, num7, flag3, num10, out flag6, flag4);
						if (flag6)
						{
							// A replacement price is written back as the line price and marked as
							// price type 5. The discount stays as it was.
							num7 = allDiscount;
							num13 = Math.Round(num2 * num7, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
							FnPrice.GetAmtVatTot(num13, taxType, taxCalculateType, out num8, out num9, out num10, num11, this.m_bizMode);
							ProductTable.inputPriceType(dataRow, 5, "", 0, BizMode.BOTH);
						}
						else
						{
							num11 = allDiscount;
							if (num11 != 0.0)
							{
								num13 = Math.Round(num2 * num7, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
								FnPrice.GetAmtVatTot(num13, taxType, taxCalculateType, out num8, out num9, out num10, num11, this.m_bizMode);
							}
						}
					}
				}
				double val = (dataRow["tot_amt"] == DBNull.Value) ? 0.0 : ((double)dataRow["tot_amt"]);
				// When editing, only the increase over the old total counts toward the credit
				// limit. Example: old total 5000 and new total 7000 check 2000.
				double num17 = flag ? (num10 - val) : num10;
				if (this.m_bizMode == BizMode.SALE && CustomersTable.IsOverCreditLimit(this.m_dtRowCust, (double)this.m_dtRowCust["cur_baln"], num17, false))
				{
					return false;
				}
			}
			else
			{
				num8 = (double)dataRow["sup_amt"];
				num9 = (double)dataRow["vat"];
				num11 = (double)dataRow["dc"];
				num10 = (double)dataRow["tot_amt"];
			}
			// These alerts only inform the user. The line is still entered below the sale, buy or
			// base price.
			if (GVar.ConfigDB.OptLowPriceAlarm && this.m_bizMode == BizMode.SALE && num7 < (double)_prodFindedRow["saleprice"])
			{
				MsgBox.ShowInformation(string.Format(Properties.Resources.Str07023, Properties.Resources.Str01399), "");
			}
			if (GVar.ConfigDB.OptLowPriceAlarmBuy && GVar.Auth.IsShowBuyPrice && this.m_bizMode == BizMode.SALE && num7 < (double)_prodFindedRow["buyprice"])
			{
				MsgBox.ShowInformation(string.Format(Properties.Resources.Str07023, Properties.Resources.Str01397), "");
			}
			if (GVar.ConfigDB.OptLowPriceAlarmBase && this.m_bizMode == BizMode.SALE && num7 < (double)_prodFindedRow["baseprice"])
			{
				MsgBox.ShowInformation(string.Format(Properties.Resources.Str07023, Properties.Resources.Str01374), "");
			}
			// Negative sale quantities on any slip type other than 10 must pass the return check
			// against past sales, or the line is rejected before any product field is written.
			if (GVar.ConfigDB.AddonMarsaYn && this.m_bizMode == BizMode.SALE && num2 < 0.0 && int.Parse(dataRow["slip_type"].ToString()) != 10 && !CustomersTable.ProdReturnCheck(this.m_dtRowCust["code"].ToString(), pcode.ToString(), _prodFindedRow["name"].ToString(), num2, int.Parse(dataRow["midx"].ToString()), int.Parse(dataRow["seq"].ToString()), true))
			{
				return false;
			}
			dataRow["pcode"] = pcode;
			dataRow["pcode1"] = _prodFindedRow["code1"];
			dataRow["pcode2"] = _prodFindedRow["code2"];
			dataRow["pce_bcode1"] = _prodFindedRow["pce_bcode1"];
			dataRow["box_bcode1"] = _prodFindedRow["box_bcode1"];
			dataRow["pce_bcode2"] = _prodFindedRow["pce_bcode2"];
			dataRow["box_bcode2"] = _prodFindedRow["box_bcode2"];
			dataRow["pce_bcode3"] = _prodFindedRow["pce_bcode3"];
			dataRow["box_bcode3"] = _prodFindedRow["box_bcode3"];
			dataRow["prod_cate_code"] = _prodFindedRow["prod_cate_code"];
			dataRow["set_yn"] = _prodFindedRow["set_yn"];
			if (GVar.Db.DbUser.Equals("dbuser_a") || GVar.Db.DbUser.Equals("dbuser_b") || GVar.Db.DbUser.Equals("dbuser_c"))
			{
				dataRow["stock_qty"] = _prodFindedRow["stock_qty"];
			}
			if (GVar.IsBowlUse)
			{
				dataRow["bowl_bcode1"] = _prodFindedRow["bowl_bcode1"];
				dataRow["bowl_bcode2"] = _prodFindedRow["bowl_bcode2"];
				dataRow["bowl_bcode3"] = _prodFindedRow["bowl_bcode3"];
			}
			// When the grid editor is active, the name goes through the editor, so the editor
			// commit writes pname instead of the row.
			if (_isActiveEditor)
			{
				this.dataGrid1.View.ActiveEditor.EditValue = _prodFindedRow["name"];
			}
			else
			{
				dataRow["pname"] = _prodFindedRow["name"];
			}
			dataRow["pnorm"] = _prodFindedRow["norm"];
			dataRow["tax_yn"] = _prodFindedRow["tax_yn"];
			// A normal-tax product on a zero-tax slip is stored as zero tax. tax_yn still keeps
			// the product's own type.
			if (taxCalculateType == TaxCalculateType.ZERO_TAX && taxType == TaxType.NORMAL_TAX)
			{
				dataRow["tax_type"] = TaxType.ZERO_TAX;
			}
			else
			{
				dataRow["tax_type"] = _prodFindedRow["tax_yn"];
			}
			if (GVar.ConfigDB.AddonCp2201Yn)
			{
				dataRow["cp2201_lot"] = _prodFindedRow["cp2201_lot"];
			}
			if (GVar.ConfigDB.AddonAllalor)
			{
				dataRow["dc_bigo"] = string.Empty;
			}
			dataRow["unit_det"] = _prodFindedRow["unit"];
			dataRow["maker_name"] = _prodFindedRow["maker_code_name"];
			dataRow["packqty"] = num3;
			dataRow["bowlpackqty"] = num4;
			dataRow["box_qty"] = boxQty;
			dataRow["bowl_qty"] = num5;
			dataRow["pce_qty"] = num6;
			// When an edited line keeps its quantity, qty is left alone, but the box, bowl and
			// piece split above is still rewritten from it.
			if (!flag || GVar.ConfigPC.GetValue("기본수량0_수정", "False") == "True")
			{
				dataRow["qty"] = num2;
			}
			dataRow["stock_mng_yn"] = _prodFindedRow["stock_mng_yn"];
			dataRow["price"] = num7;
			dataRow["sup_amt"] = num8;
			dataRow["vat"] = num9;
			dataRow["dc"] = num11;
			dataRow["tot_amt"] = num10;
			dataRow["buyprice"] = num12;
			dataRow["prod_remarks"] = _prodFindedRow["remarks"];
			dataRow["prod_wt"] = _prodFindedRow["prod_wt"];
			dataRow["color_name"] = _prodFindedRow["color_name"];
			dataRow["color_code"] = _prodFindedRow["color_code"];
			dataRow["user_define1"] = _prodFindedRow["user_define1"];
			dataRow["user_define2"] = _prodFindedRow["user_define2"];
			dataRow["user_define3"] = _prodFindedRow["user_define3"];
			dataRow["user_define4"] = _prodFindedRow["user_define4"];
			dataRow["user_define5"] = _prodFindedRow["user_define5"];
			dataRow["user_define6"] = _prodFindedRow["user_define6"];
			dataRow["user_define7"] = _prodFindedRow["user_define7"];
			dataRow["user_define8"] = _prodFindedRow["user_define8"];
			dataRow["user_define9"] = _prodFindedRow["user_define9"];
			dataRow["user_define10"] = _prodFindedRow["user_define10"];
			if (GVar.ConfigDB.AddonMelsavia)
			{
				dataRow["package_code"] = _prodFindedRow["package_code"];
				dataRow["package_name"] = _prodFindedRow["package_name"];
				dataRow["sortorder"] = _prodFindedRow["sortorder"];
			}
			// Returns go to the configured return warehouse unless the line already uses it. The
			// confirmation prompt is skipped only when OptReturnStoreHouseUseNoMsg is set.
			if (num2 < 0.0 && GVar.ConfigDB.OptReturnStoreHouseUse && GVar.ConfigDB.OptReturnStoreHouseCode != (int)dataRow["scode"])
			{
				if (GVar.ConfigDB.OptReturnStoreHouseUseNoMsg || MsgBox.ShowYesNo(Properties.Resources.Str06783, Properties.Resources.Str06784, true) == MessageBoxResult.Yes)
				{
					dataRow["scode"] = GVar.ConfigDB.OptReturnStoreHouseCode;
					dataRow["sname"] = StoreHousesTable.GetName(GVar.ConfigDB.OptReturnStoreHouseCode.ToString(), GVar.Db);
					// Under WMS, the old location codes no longer fit the new warehouse, so they
					// are cleared to 0.
					if (GVar.ConfigDB.AddonWms)
					{
						dataRow["rcode"] = 0;
						dataRow["rname"] = "(미지정)";
						dataRow["rccode"] = 0;
						dataRow["rcname"] = "(미지정)";
					}
				}
			}
			// For purchases with this form option, the sale price is read fresh with price kind 1
			// instead of taken from the lookup row.
			if (this.m_bizMode == BizMode.BUY && this.m_cfgForm.GetValue("매출가바로적용", "False") == "True")
			{
				dataRow["saleprice"] = ProductTable.GetPrice(GVar.Db, pcode, num, 1);
			}
			else
			{
				dataRow["saleprice"] = _prodFindedRow["saleprice"];
			}
			if (GVar.License.IsAcntDbLicensed && this.col_acntname.Visible)
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append("SELECT ac.name AS acntname FROM product_d pd");
				// The account column is taken from the buy or sale account depending on the mode.
				// The query returns a single value.
				stringBuilder.AppendFormat(" inner join accounts ac on pd.{0}=ac.code", (this.m_bizMode == BizMode.BUY) ? "acnt_code_buy" : "acnt_code_sale");
				stringBuilder.AppendFormat(" WHERE pd.pcode = {0} AND pd.ocode = {1}", pcode, num);
				dataRow["acntname"] = GVar.Db.ExecuteScalarObject(stringBuilder.ToString());
			}
			dataRow["loadplace"] = _prodFindedRow["loadplace"];
			dataRow["baseprice"] = _prodFindedRow["baseprice"];
			if (this.m_bizMode == BizMode.SALE)
			{
				dataRow["cost_self"] = num12;
			}
			if (this.m_bizMode == BizMode.SALE && pcode != 0 && GVar.ConfigPC.GetValue("매출시첫거래상품알림", "False") == "True" && this.m_dbDet.IsFirstSalesProduct(codeToInt, pcode))
			{
				MsgBox.ShowInformation(string.Format(Properties.Resources.Str06776, _prodFindedRow["name"]) + string.Format(Properties.Resources.Str06777, Properties.Resources.Str00352, Properties.Resources.Str06775), "");
			}
			// pcode > 1 keeps codes 0 and 1 out of the duplicate check. The check ignores this
			// line's own seq within the same master.
			if (this.m_cfgForm.GetValue("상품중복알림", "False") == "True" && this.m_dtTableDet.Rows.Count >= 2 && pcode > 1 && dataRow["midx"] != DBNull.Value)
			{
				int num18 = (int)dataRow["midx"];
				if (this.m_dtTableDet.Select(string.Format("pcode = {0} AND midx = {1} and seq <> {2}", pcode, num18, dataRow["seq"])).Length >= 1)
				{
					MsgBox.ShowInformation(string.Format("중복된 상품이 있습니다.\n중복상품: [{0}] {1} {2}", _prodFindedRow["code1"], _prodFindedRow["name"], _prodFindedRow["norm"]), "");
				}
			}
			dataRow["cust_buy_name"] = _prodFindedRow["cust_buy_name"];
			if (GVar.ConfigDB.AddonRenlevik)
			{
				dataRow["meddevItemSeq"] = _prodFindedRow["meddevItemSeq"];
				dataRow["mdeqseq"] = _prodFindedRow["seq"];
				dataRow["udiDiSeq"] = _prodFindedRow["udiDiSeq"];
				dataRow["udi_di"] = _prodFindedRow["udi_di"];
				dataRow["suplyFlagCode"] = 1;
				dataRow["suplyTypeCode"] = this.m_dtRowCust["suplytypecode"];
				dataRow["transfer_yn"] = "0";
				dataRow["indvdlzsuplyqty"] = "0";
				if (this.m_bizMode == BizMode.BUY)
				{
					// When the lookup carries no UDI column, a UDI stored on the line is cleared
					// and its saved UDI rows are deleted. Sales handle mdeqsuply the same way.
					if (_prodFindedRow.Table.Columns.Contains("udi"))
					{
						dataRow["udi"] = _prodFindedRow["udi"];
					}
					else if (dataRow["udi"].ToString() != string.Empty)
					{
						dataRow["udi"] = string.Empty;
						this.m_dbDet.DeleteProduct_Udi(GVar.Db, dataRow["midx"].ToString(), dataRow["seq"].ToString(), false);
					}
				}
				if (this.m_bizMode == BizMode.SALE)
				{
					if (_prodFindedRow.Table.Columns.Contains("mdeqsuply"))
					{
						dataRow["mdeqsuply"] = _prodFindedRow["mdeqsuply"];
					}
					else if (dataRow["mdeqsuply"].ToString() != string.Empty)
					{
						dataRow["mdeqsuply"] = string.Empty;
						this.m_dbDet.DeleteProduct_Udi(GVar.Db, dataRow["midx"].ToString(), dataRow["seq"].ToString(), false);
					}
				}
			}
			if (GVar.ConfigDB.AddonExpriation)
			{
				dataRow["expriation_yn"] = _prodFindedRow["expriation_yn"];
				dataRow["expriation_type"] = _prodFindedRow["expriation_type"];
				dataRow["expriation_day"] = _prodFindedRow["expriation_day"];
				// An expiry of type 1 is the deal date plus expriation_day days. Example: deal
				// date plus 30 gives 30 days later.
				if (GMod.ConvertToInt(_prodFindedRow["expriation_yn"]) == 1 && GMod.ConvertToInt(_prodFindedRow["expriation_type"]) == 1)
				{
					DateTime dateTime2 = dateTime.AddDays((double)GMod.ConvertToInt(_prodFindedRow["expriation_day"]));
					dataRow["expriation_date"] = dateTime2;
				}
			}
			if (GVar.ConfigDB.AddonLotManage)
			{
				dataRow["mj_lot_yn"] = _prodFindedRow["mj_lot_yn"];
			}
			if (GVar.ConfigDB.AddonLotManage)
			{
				dataRow["mj_lot_yn"] = _prodFindedRow["mj_lot_yn"];
			}
			if (GVar.ConfigDB.AddonAnimalTrace)
			{
				dataRow["animal_type"] = _prodFindedRow["animal_type"];
			}
			if (GVar.ConfigDB.AddonBelnenor)
			{
				dataRow["lot_yn"] = _prodFindedRow["lot_yn"];
			}
			if (GVar.ConfigDB.AddonBoxManage2)
			{
				dataRow["n_boru_qty"] = _prodFindedRow["boru_qty"];
				dataRow["n_box_qty"] = _prodFindedRow["box_qty"];
			}
			if (GVar.ConfigDB.AddonHanForYu && this.m_bizMode == BizMode.SALE)
			{
				dataRow["han_eventdc_name"] = eventDcName;
			}
			if (GVar.ConfigDB.AddonCustomerProductBigo && dataRow.Table.Columns.Contains("cust_product_bigo") && codeToInt > 0 && pcode > 0)
			{
				string text = GVar.Db.ExecuteScalar(string.Format("SELECT remarks FROM customer_x_product_bigo WHERE pcode = {0} AND ccode = {1} LIMIT 1", pcode, codeToInt), false);
				dataRow["cust_product_bigo"] = (text ?? string.Empty);
			}
			if (this.m_cfgForm.GetValue("전표분류명표기", "True") == "True")
			{
				this.LoadCategory(dataRow);
			}
			if (this.m_bUniqueYn)
			{
				dataRow["officename"] = "(" + num.ToString() + ")" + OfficesTable.GetName(num.ToString(), GVar.Db);
			}
			if (this.m_bUseStoreHousePlace && this.m_bizMode == BizMode.SALE)
			{
				this.UpdateLoadPlace(dataRow);
			}
			// Done last so the remarks reflect the automatic price change found during pricing.
			if (GVar.ConfigDB.AddonLebj6307 & flag5)
			{
				this.LebAutoPriceChangeBigo(dataRow, FnPrice.LabAutoBigo);
			}
			return true;
		}
		/// <summary>
		/// Puts the message into the remarks box, then into the master row of this line, and saves
		/// it. The master update is skipped when no master row matches midx.
		/// </summary>
		private void LebAutoPriceChangeBigo(DataRow _dtRow, string _sMsg)
		{
			this.txtRemarks.Text = _sMsg;
			DataRow dataRow = this.m_dtTableMst.Rows.Find(_dtRow["midx"]);
			if (dataRow == null)
			{
				return;
			}
			dataRow["remarks"] = this.txtRemarks.Text;
			this.UpdateMaster("remarks", dataRow);
		}
		/// <summary>
		/// Fills detail row _listindex from a past slip line being returned or discarded.
		/// Quantities and amounts are negated and the line is linked back to its origin row.
		/// </summary>
		private bool InputReturnSlip(int _listindex, DataRow _returnFindedRow, bool _isActiveEditor)
		{
			DataRow dataRow = this.m_dtTableDet.Rows[_listindex];
			if (_isActiveEditor)
			{
				this.dataGrid1.View.ActiveEditor.EditValue = _returnFindedRow["pname"];
			}
			else
			{
				dataRow["pname"] = _returnFindedRow["pname"];
			}
			dataRow["origin_midx"] = _returnFindedRow["midx"];
			dataRow["origin_seq"] = _returnFindedRow["seq"];
			string[] array = new string[]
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
			// The serial number is copied only when the serial add-on is on, since the column list
			// is extended just for it.
			if (GVar.ConfigDB.AddonSerialManager)
			{
				Array.Resize<string>(ref array, array.Length + 1);
				array[array.Length - 1] = "serialno";
			}
			for (int i = 0; i < array.Length; i++)
			{
				dataRow[array[i]] = _returnFindedRow[array[i]];
			}
			if (GVar.ConfigDB.AddonExpriation && this.m_bizMode == BizMode.BUY)
			{
				DataRow productExpriationRow = ExpriationStockTable.GetProductExpriationRow(GVar.Db, dataRow["pcode"].ToString());
				if (productExpriationRow != null)
				{
					dataRow["expriation_yn"] = productExpriationRow["expriation_yn"];
					dataRow["expriation_type"] = productExpriationRow["expriation_type"];
					dataRow["expriation_day"] = productExpriationRow["expriation_day"];
				}
			}
			if (this.m_bizMode == BizMode.SALE)
			{
				dataRow["cost_self"] = _returnFindedRow["cost_self"];
			}
			if (GVar.ConfigDB.AddonBoxPrice)
			{
				dataRow["box_price"] = _returnFindedRow["box_price"];
			}
			// Written after the copy loop, so tax_yn mirrors the tax_type copied from the origin
			// line.
			dataRow["tax_yn"] = dataRow["tax_type"];
			dataRow["set_yn"] = _returnFindedRow["set_yn"];
			if (GVar.ConfigDB.AddonCp2201Yn)
			{
				dataRow["cp2201_lot"] = _returnFindedRow["cp2201_lot"];
			}
			if (GVar.ConfigDB.AddonWeblink)
			{
				dataRow["fish_qty"] = (double)_returnFindedRow["fish_qty"] * -1.0;
			}
			if (GVar.ConfigDB.AddonAllalor)
			{
				dataRow["dc_bigo"] = _returnFindedRow["dc_bigo"];
			}
			// Full return: when the whole input quantity is returned, all stored quantities and
			// amounts are negated unchanged, so rounding matches the origin.
			if ((double)_returnFindedRow["qty"] == (double)_returnFindedRow["input_qty"])
			{
				string[] array2 = new string[]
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
				for (int j = 0; j < array2.Length; j++)
				{
					dataRow[array2[j]] = (double)_returnFindedRow[array2[j]] * -1.0;
				}
			}
			else
			{
				// Partial return: only input_qty is negated, the box split is rebuilt, and the
				// amounts are recalculated through the quantity-change handler.
				dataRow["qty"] = (double)_returnFindedRow["input_qty"] * -1.0;
				int num = (int)dataRow["packqty"];
				int num2 = (int)dataRow["bowlpackqty"];
				double value;
				double value2;
				double value3;
				GMod.CalculateQtyToBox((double)dataRow["qty"], num, num2, out value, out value2, out value3);
				dataRow["box_qty"] = value;
				dataRow["bowl_qty"] = value2;
				dataRow["pce_qty"] = value3;
				this.CellValueChanged_QtyOrPrice(dataRow, "qty");
			}
			if (GVar.ConfigDB.AddonRenlevik)
			{
				// Slip type 10 maps to supply flag 2 and type 11 to flag 3. Any other type keeps
				// the existing flag.
				if (int.Parse(dataRow["slip_type"].ToString()) == 10)
				{
					dataRow["suplyFlagCode"] = 2;
				}
				else if (int.Parse(dataRow["slip_type"].ToString()) == 11)
				{
					dataRow["suplyFlagCode"] = 3;
				}
				dataRow["udi_di"] = _returnFindedRow["udi_di"];
				dataRow["udi"] = _returnFindedRow["udi"];
				dataRow["transfer_yn"] = "0";
				dataRow["suplyTypeCode"] = this.m_dtRowCust["suplyTypeCode"];
			}
			// The suffix marks the price type as coming from a return or discard.
			dataRow["pricetype"] = _returnFindedRow["pricetype"] + "-반품/폐기";
			return true;
		}
		/// <summary>
		/// Loads the single product _pcode using the same SELECT as the configured search window,
		/// into m_prodFindedTable. The windows are only built to get their SQL and are closed at
		/// once.
		/// </summary>
		private bool GetProductFindWindowResult(DataRow _dtRow, int _pcode)
		{
			DateTime dateTime = (DateTime)_dtRow["dealdate"];
			if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
			{
				ProductDalvazoFindWindow productDalvazoFindWindow = new ProductDalvazoFindWindow(new ProductDalvazoFindWindow.Params(string.Empty)
				{
					Ccode = this.fbCustomer.GetCodeToInt(0),
					BizMode = this.m_bizMode,
					Ocode = (int)_dtRow["ocode"],
					Scode = (int)_dtRow["scode"],
					IsGetByBarCode = true,
					DealDate = dateTime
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
					DealDate = dateTime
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
					DealDate = dateTime
				});
				string sqlSelect = productInformalFindWindow.GetSqlSelect();
				productInformalFindWindow.Close();
				sqlSelect += string.Format(" WHERE a.code = {0}", _pcode);
				this.m_prodFindedTable = GVar.Db.GetDataTable(sqlSelect, true, false);
			}
			if (this.m_prodFindedTable != null && this.m_prodFindedTable.Rows.Count > 0)
			{
				// Adds a qty column defaulting to 0, so InputProduct sees a quantity of 0 and can
				// fall back to the last quantity.
				DataColumn dataColumn = new DataColumn("qty", typeof(double));
				dataColumn.DefaultValue = 0;
				this.m_prodFindedTable.Columns.Add(dataColumn);
				return true;
			}
			MsgBox.ShowInformation(string.Format(Properties.Resources.Str04299, _pcode), "");
			return false;
		}
	}
}
