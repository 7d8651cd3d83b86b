// Members of SaleSaveUC that its other files call (its view wires the handlers) and no file of the class defines:
// the amount/price/VAT recalculation of an edited line, the product line entry and the slip loading. Written after
// SaleSaveUC2, the same sale/purchase slip as a ledger (장부식), whose files hold the same members over the same
// columns; SaleSaveUC keeps one slip (m_dtRowMst) where SaleSaveUC2 keeps several.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    public partial class SaleSaveUC
    {
		/// <summary>
		/// 수량과 단가를 합계를 변경할때 처리
		/// </summary>
		/// <returns></returns>
		private bool CellValueChanged_QtyOrPrice(DataRow _dtRow, string _columnName)
		{
			// The office starts as the login office. With AddonMarsaYn it is replaced below by the
			// office combo's value.
			int iOcode = GVar.LoginUser.OfficeCode; //판매사업장

			// bFlag selects reverse mode, where price, supply and VAT are derived from the
			// existing total instead of the total from price. It is set only for qty edits, with
			// AddonMarsaYn on and the form setting 수정특수기능사용 True.
			bool bFlag = false; //수정 (수량 >> 단가)

			if (GVar.ConfigDB.AddonMarsaYn)
			{
				if (_columnName == "qty")
				{
					bFlag = (m_cfgForm.GetValue("수정특수기능사용", "False") == "True");
				}

				iOcode = (int)cmbOffice.SelectedValue;
			}

			if (!bFlag)
			{
				double dbSupAmt = 0;	// 공급가액
				double dbVAT = 0;		// VAT
				double dbTotAmt = 0;	// 합계액
				double dbBefDC = 0;		// D/C 튕기기전 D/C율
				string str689DcText = "";   //이벤트 D/C %
				double dbPrice = (double)_dtRow["price"];		// 단가
				DateTime dtSaleDate = (DateTime)_dtRow["dealdate"];	// 판매일자

				// A zero price skips all pricing, so sup_amt, vat, dc and tot_amt are all written
				// as 0 below.
				if (dbPrice != 0d)
				{
					int iCCode = fbCustomer.GetCodeToInt(0);			// 거래처코드
					int iPCode = (int)_dtRow["pcode"];		// 상품코드
					double dbQty = (double)_dtRow["qty"];       // 수량
                    double dbStampPrice = 0;

                    // With box pricing the amount is box_qty×box_price +
                    // bowlpackqty×bowl_qty×price + pce_qty×price; qty itself is not used. Example:
                    // 2 boxes at 12000, 6×1 bowl at 1000 and 3 pieces at 1000 give 24000+6000+3000
                    // = 33000.
                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        int iPackQty = (int)_dtRow["packqty"];
                        int iBowlPackQty = (int)_dtRow["bowlpackqty"];
                        double dBoxQty = (double)_dtRow["box_qty"];
                        double dBowlQty = (double)_dtRow["bowl_qty"];
                        double dPceQty = (double)_dtRow["pce_qty"];

                        double dBowlPackCal = 0;
                        double dPcePackCal = 0;

                        double dboxpriceamt = dBoxQty * (double)_dtRow["box_price"];
                        dBowlPackCal = (iBowlPackQty * dBowlQty) * dbPrice;
                        dPcePackCal = dPceQty * dbPrice;

                        dbStampPrice = Math.Round(dboxpriceamt + dBowlPackCal + dPcePackCal , GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
						// qty×price rounded to OptAmtDecNum with halves away from zero. Example
						// with 0 decimals: 3 × 1500.5 = 4501.5 becomes 4502.
						dbStampPrice = Math.Round(dbQty * dbPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
					}

					
					// The stamped amount is split into supply, VAT and total by the line's tax
					// type and the VAT combo's calculation type, with no discount yet.
					FnPrice.GetAmtVatTot(dbStampPrice,
											(TaxType)Convert.ToSByte(_dtRow["tax_type"]),
											(TaxCalculateType)this.cmbVattype.SelectedIndex,
											out dbSupAmt, out dbVAT, out dbTotAmt, 0d, m_bizMode);

					double dbSpecPrice = FnPrice.GetSpecialPrice(GVar.Db, iPCode, iCCode, m_bizMode, dtSaleDate, true);
					// The special price is looked up only to know whether the current price equals
					// it. That result is passed to GetAllDiscount.
					bool bDbPriceChangeN = (dbPrice == dbSpecPrice);

					double dbMultiPrice = 0;
					bool bMultiPriceYN = false;
					bool bPosPrice = false;
					// Products entered through InputProduct are listed in m_iTmpPcode. For them
					// the current price counts as the multi price; every other product queries its
					// multi price, with the POS flag set when the customer is the POS base
					// customer.
					if (!(m_iTmpPcode.Contains((int)_dtRow["pcode"])))
					{
						if(m_dtRowCust["code"].ToString() == CustomersTable.GetPosBaseCCode())
						{
							bPosPrice = true;
						}
						dbMultiPrice = FnPrice.GetMultiPrice(GVar.Db, iPCode, cmbMultiPrice.SelectedIndex, m_bizMode, iOcode,
							GMod.ConvertDbToDouble(_dtRow["buyprice"]),
							GMod.ConvertDbToDouble(_dtRow["saleprice"]),
							GMod.ConvertDbToDouble(_dtRow["baseprice"]), bPosPrice);						
					}
					else {
						dbMultiPrice = dbPrice;
					}
					bMultiPriceYN = (dbPrice == dbMultiPrice);

					// With AddonHanForYu in SALE mode, an event discount replaces the usual
					// discount. A non-zero one is recomputed from qty×price, even under box
					// pricing, using BizMode.BOTH.
					if ((GVar.ConfigDB.AddonHanForYu) && m_bizMode == BizMode.SALE)
					{
						dbBefDC = FnPrice.HanGetEventDc(GVar.Db, iPCode, iOcode,
							dbQty, dtSaleDate, (double)_dtRow["price"], out str689DcText);

						if (dbBefDC != 0D)
						{
							dbStampPrice = Math.Round(dbQty * dbPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);

							FnPrice.GetAmtVatTot(dbStampPrice,
														(TaxType)Convert.ToSByte(_dtRow["tax_type"]),
														(TaxCalculateType)this.cmbVattype.SelectedIndex,
														out dbSupAmt, out dbVAT, out dbTotAmt, dbBefDC, BizMode.BOTH);
						}
					}
					else { 
						// D/C에 따른 From 절
						// DC 우선순위 기획서 참조
						bool bNewSePriceYN = false;		// 최초 특판단가등록된건지 체크
						// GetAllDiscount takes txtDcRate's text converted to double (non-numeric
						// text throws). When the flag comes back true, its result is a replacement
						// unit price; otherwise it is a discount.
						double dbTmp = FnPrice.GetAllDiscount(GVar.Db, m_bizMode, dtSaleDate, iCCode, iPCode, System.Convert.ToDouble(txtDcRate.Text), dbQty, (double)_dtRow["price"], bDbPriceChangeN, dbTotAmt, out bNewSePriceYN, bMultiPriceYN);
						if (bNewSePriceYN == true)
						{
							string confirmMsg = "할인금액이 존재합니다. 할인 적용하시겠습니까?";
							// The replacement price is applied only on a price edit with a
							// positive result and a Yes answer. A qty edit or a No keeps the
							// amounts computed at the start.
							if (_columnName == "price" && dbTmp > 0)
							{
								if (MsgBox.ShowYesNo(confirmMsg, "할인적용") == MessageBoxResult.Yes)
								{
									dbPrice = dbTmp;
									dbStampPrice = Math.Round(dbQty * dbPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
									FnPrice.GetAmtVatTot(dbStampPrice,
															(TaxType)Convert.ToSByte(_dtRow["tax_type"]),
															(TaxCalculateType)this.cmbVattype.SelectedIndex,
															out dbSupAmt, out dbVAT, out dbTotAmt, 0d, BizMode.BOTH);

									_dtRow["price"] = dbPrice;
									bNewSpecialPriceYN = false;
								}
							}
						}
						else
						{
							// In the discount case a non-zero value recomputes the amounts with
							// it; zero keeps them as they were.
							dbBefDC = dbTmp;
							if (dbBefDC != 0d)
							{
								FnPrice.GetAmtVatTot(dbStampPrice,
														(TaxType)Convert.ToSByte(_dtRow["tax_type"]),
														(TaxCalculateType)this.cmbVattype.SelectedIndex,
														out dbSupAmt, out dbVAT, out dbTotAmt, dbBefDC, m_bizMode);
							}
						}
					}
				}

				_dtRow["sup_amt"] = dbSupAmt;
				_dtRow["vat"] = dbVAT;
				// dc is overwritten on every forward recalculation, so a line with no applicable
				// discount ends with dc 0.
				_dtRow["dc"] = dbBefDC;
				_dtRow["tot_amt"] = dbTotAmt;

				if (GVar.ConfigDB.AddonHanForYu && m_bizMode == BizMode.SALE)
				{
					_dtRow["han_eventdc_name"] = str689DcText;
				}
			}
			else
			{
				// Reverse mode keeps the stored total and quantity and derives the rest from them.
				double dbQty = (double)_dtRow["qty"];			// 수량
                double dbTotAmt = (double)_dtRow["tot_amt"];	// 합계액


                double dbPrice = 0;			// 단가
				double dbSupAmt = 0;	// 공급가액
				double dbVAT = 0;		// VAT

				int iPCode = (int)_dtRow["pcode"];		// 상품코드

				double stampDc = (double)_dtRow["dc"];
				if (stampDc != 0)
				{
					// The discount is cleared, so the row does not carry a discount next to a
					// price derived from the total.
					_dtRow["dc"] = 0;
				}

				TaxType curTax = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
				TaxCalculateType taxCal = (TaxCalculateType)this.cmbVattype.SelectedIndex;				

				FnPrice.GetPriceAmtVatByTotal(dbTotAmt, dbQty, curTax, taxCal, out dbPrice, out dbSupAmt, out dbVAT);

				_dtRow["price"] = dbPrice;
				_dtRow["sup_amt"] = dbSupAmt;
				_dtRow["vat"] = dbVAT;

                // The box price follows the derived unit price: price×packqty rounded when packqty
                // > 0, otherwise the unit price itself. Example: 1000 with packqty 12 gives 12000.
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    if ((int)_dtRow["packqty"] > 0)
                    {
                        _dtRow["box_price"] = Math.Round(dbPrice * (int)_dtRow["packqty"], GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        _dtRow["box_price"] = dbPrice;
                    }
                }
            }
			return true;
		}

		/// <summary>
		/// 수정 전에 공급가액 필드를 클릭했을때
		/// </summary>
		/// <param name="_dtRow"></param>
		private bool CellValueChanged_Amount(DataRow _dtRow)
		{
			double dbSupAmt = 0;		// 공급가액
			double dbVAT = 0;			// VAT
			double dbTotAmt = 0;		// 합계액
			 
			// When the form setting 부가세_공급가액잠금 is True, supply edits are refused entirely.
			if (m_cfgForm.GetValue("부가세_공급가액잠금", "False") == "True")
			{
				MsgBox.ShowInformation(Properties.Resources.Str10162);
				return false;
			}

			//공급가액이 변경되지 않는다면
			if ((double)_dtRow["price"] == 0)
			{
				// When the line has no price, the typed supply becomes the base, and VAT and total
				// are derived from it.
				TaxType curTax = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
				TaxCalculateType taxCal = (TaxCalculateType)this.cmbVattype.SelectedIndex;

				double dbInSupAmt = (double)_dtRow["sup_amt"];
				FnPrice.GetAmtVatTot(dbInSupAmt, curTax, taxCal, out dbSupAmt, out dbVAT, out dbTotAmt, 0d, m_bizMode);

                double dQty = (double)_dtRow["qty"];    //수량
                // A unit price is derived only for lines with a box or bowl pack size and a
                // positive quantity. Example: supply 10000 with qty 4 gives 2500, rounded to
                // OptPriceDecNum.
                if ((int)_dtRow["packqty"] > 0 || (int)_dtRow["bowlpackqty"] > 0) //1박스당수량
                {
                    if (dQty > 0) //수량
                    {
                        double dAdjPrice = Math.Round(dbInSupAmt / dQty, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
                        _dtRow["price"] = dAdjPrice;
                    }
                }

                // The box price is rebuilt from the row's price by the same rule used after qty or
                // price edits.
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    if ((int)_dtRow["packqty"] > 0)
                    {
                        _dtRow["box_price"] = Math.Round((double)_dtRow["price"] * (int)_dtRow["packqty"], GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        _dtRow["box_price"] =(double)_dtRow["price"];
                    }
                }

				_dtRow["sup_amt"] = dbSupAmt;
				_dtRow["vat"] = dbVAT;
				_dtRow["tot_amt"] = dbTotAmt;

			}
			else
			{
				// When a price exists, a non-admin in SALE mode is refused if OptLockAmount is on.
				// Otherwise the typed supply stays as it is.
				if (m_bizMode == BizMode.SALE && GVar.ConfigDB.OptLockAmount && !GVar.LoginUser.IsAdmin)
				{
					MsgBox.ShowInformation(Properties.Resources.Str04076);
					return false;
				}

				dbSupAmt = (double)_dtRow["sup_amt"];
				dbVAT = (double)_dtRow["vat"];
				// Only the total is adjusted: supply plus the VAT already on the line. Example:
				// 10000 + 1000 gives 11000, and the price is left unchanged.
				dbTotAmt = dbSupAmt + dbVAT;
				_dtRow["tot_amt"] = dbTotAmt;

				
			}
			return true;
		}

        /// <summary>
        /// Returns true without touching the row.
        /// </summary>
        private bool CellValueChanged_Amount_2(DataRow _dtRow)
        {
            return true;
        }


		/// <summary>
		/// 부가세 필드를 수정했을때
		/// </summary>
		/// <param name="_dtRow"></param>
		private bool CellValueChanged_Vat(DataRow _dtRow)
		{
			// The same amount lock as a supply edit with a price applies to VAT edits in SALE
			// mode.
			if (m_bizMode == BizMode.SALE && GVar.ConfigDB.OptLockAmount && !GVar.LoginUser.IsAdmin)
			{
				MsgBox.ShowInformation(Properties.Resources.Str04076);
				return false;
			}

			// This form-level lock shows its own message, Str10163.
			if (m_cfgForm.GetValue("부가세_공급가액잠금", "False") == "True")
			{
				MsgBox.ShowInformation(Properties.Resources.Str10163);
				return false;
			}

			double dbSupAmt = (double)_dtRow["sup_amt"];
			double dbVAT = (double)_dtRow["vat"];
			// The total is rebuilt from the stored supply and the typed VAT; supply and price stay
			// as they are.
			double dbTotAmt = dbSupAmt + dbVAT;
			_dtRow["tot_amt"] = dbTotAmt;


			return true;
		}

		/// <summary>
		/// 할인율 필드를 수정했을때
		/// </summary>
		/// <param name="_dtRow"></param>
		private bool CellValueChanged_DC(DataRow _dtRow)
		{

			TaxType curTax = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
			TaxCalculateType taxCal = (TaxCalculateType)this.cmbVattype.SelectedIndex;

			double dbQty = (double)_dtRow["qty"];		// 수량
			double dbPrice = (double)_dtRow["price"];	// 단가
			double dbDc = (double)_dtRow["dc"];			// 할인율

			// A zero quantity is refused, so a discount cannot be applied to an empty amount.
			if (dbQty == 0)
			{
				MsgBox.ShowInformation(Properties.Resources.Str04300);
				return false;
			}
            
			double dbSupAmt;
			double dbVAT;
			double dbTotAmt;
			// The amounts are recomputed from the rounded qty×price with the typed discount passed
			// to GetAmtVatTot.
			FnPrice.GetAmtVatTot(Math.Round(dbQty * dbPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero),
									curTax, taxCal, out dbSupAmt, out dbVAT, out dbTotAmt, dbDc, m_bizMode);

			_dtRow["sup_amt"] = dbSupAmt;
			_dtRow["vat"] = dbVAT;
			_dtRow["tot_amt"] = dbTotAmt;

			return true;
		}

		/// <summary>
		/// 합계 필드를 수정했을때
		/// </summary>
		/// <param name="_dtRow"></param>
		private bool CellValueChanged_Total(DataRow _dtRow)
		{
			double dbQty = (double)_dtRow["qty"];		// 수량
			double dbPrice = 0;			// 단가
			double dbSupAmt = 0;	// 공급가액
			double dbVAT = 0;		// VAT
			double dbTotAmt = (double)_dtRow["tot_amt"];	// 합계액
			int iPCode = (int)_dtRow["pcode"];		// 상품코드

			// When the form setting 합계입력잠금 is True, total edits are refused.
			if (m_cfgForm.GetValue("합계입력잠금", "False") == "True")
			{
				MsgBox.ShowInformation(Properties.Resources.Str07031);
				return false;
			}

			// A zero quantity is refused before any price is derived from the total.
			if (dbQty == 0)
			{
				MsgBox.ShowInformation(Properties.Resources.Str04301);
				return false;
			}

			double stampDc = (double)_dtRow["dc"];
			if (stampDc != 0)
			{
				_dtRow["dc"] = 0;
			}

			TaxType curTax = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
			TaxCalculateType taxCal = (TaxCalculateType)this.cmbVattype.SelectedIndex;

			// The unit price, supply and VAT are all derived from the typed total, the quantity,
			// the tax type and the VAT combo's calculation type.
			FnPrice.GetPriceAmtVatByTotal(dbTotAmt, dbQty, curTax, taxCal, out dbPrice, out dbSupAmt, out dbVAT);


			_dtRow["price"] = dbPrice;
			_dtRow["sup_amt"] = dbSupAmt;
			_dtRow["vat"] = dbVAT;


			// 기본단가 자동 저장 여부. 단품만 저장.
			if (iPCode > 1 && dbPrice > 0d)
			{
				if (((m_bizMode == BizMode.SALE && GVar.ConfigDB.OptCngBasicUnit_Sale) ||
					 (m_bizMode == BizMode.BUY && GVar.ConfigDB.OptCngBasicUnit_Buy)))
				{
					if (GVar.ConfigDB.AddonMarsaYn)
					{
						// With AddonMarsaYn, a purchase saves only when the quantity is positive,
						// so return lines do not change the base price. Sales always save.
						if (m_bizMode == BizMode.BUY)
						{
							if (dbQty > 0)
							{
								DbObject.ProductTable.SaveBasePrice(GVar.Db, dbPrice, iPCode, m_bizMode);
							}
						}
						else {
							DbObject.ProductTable.SaveBasePrice(GVar.Db, dbPrice, iPCode, m_bizMode);
						}
					}
					else { 
						DbObject.ProductTable.SaveBasePrice(GVar.Db, dbPrice, iPCode, m_bizMode);
					}

					// With AddonOneFood, purchases entered at office 1 also pass the new price to
					// m_dbFee.UpdateAllOfficeBuypriceByFee.
					if (GVar.ConfigDB.AddonOneFood && GVar.LoginUser.OfficeCode == 1)
					{
						if (m_bizMode == BizMode.BUY)
						{
							m_dbFee.UpdateAllOfficeBuypriceByFee(iPCode, dbPrice);
						}
					}
				}
			}

            // The box price follows the derived unit price by the same rule as a qty or price
            // edit.
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                if ((int)_dtRow["packqty"] > 0)
                {
                    _dtRow["box_price"] = Math.Round(dbPrice * (int)_dtRow["packqty"], GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }
                else
                {
                    _dtRow["box_price"] = dbPrice;
                }
            }

            return true;
		}

		/// <summary>
		/// 품명을 수정했을때
		/// </summary>
		/// <param name="_dtRow"></param>
		/// <param name="_listindex"></param>
		/// <returns></returns>
		private bool CellValueChanged_Norm(DataRow _dtRow, int _listindex)
		{
			// Comment lines, blank specs and the Weblink addon leave the line as it is.
			if ((int)_dtRow["pcode"] == 1) return true; // 상품코드에 수정이 일어나 1개로 변경되었을 때, 리턴
			if (string.IsNullOrWhiteSpace(_dtRow["pnorm"].ToString())) return true;
			if (GVar.ConfigDB.AddonWeblink) return true;

			// The product is looked up by name and spec. A result of 1, or the line's own code,
			// means no change is needed.
			int iItem = DbObject.ProductTable.GetPCodeByName(_dtRow["pname"].ToString(), _dtRow["pnorm"].ToString(), GVar.Db);
			if (iItem == 1 || iItem == (int)_dtRow["pcode"]) return true;

			// On success, GetProductFindWindowResult leaves the product in row 0 of
			// m_prodFindedTable, and InputProduct rewrites the line from it.
			if (this.GetProductFindWindowResult(_dtRow, iItem))
				InputProduct(_listindex, m_prodFindedTable.Rows[0], false);
		
			return true;
		}
		private void tableView1_GotFocus(object sender, RoutedEventArgs e)
		{
			// When the grid gains focus with rows present and no editor open, an editor opens at
			// once. m_bShowEditorNo is raised only for the duration of that call.
			if (m_dtTableDet != null && m_dtTableDet.Rows.Count >= 1)
			{
				if ((object)tableView1.ActiveEditor == null)
				{
					m_bShowEditorNo = true;
					tableView1.ShowEditor(true);
					m_bShowEditorNo = false;
				}
			}

			// m_bFirstGridFocus is cleared on every focus, whether or not an editor was opened.
			m_bFirstGridFocus = false;
		}
		private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
		{
			dataGrid1.RowChangedSelection(e);

			// With no current item, the stock display and the detail panel are cleared.
			if (e.NewItem == null)
			{
				ClearStock();
				ClearDetailPanel();
				return;
			}
			else if (e.OldItem != null)
			{
				DisplayStock();
				RefreshDetailPanel(tableView1.FocusedRowHandle);
				DisplayTotProfit();

				if (e.NewItem == dataGrid1.GetRowByListIndex(m_dtTableDet.Rows.Count - 1))
				{
					// Pressing Down into the last (entry) row moves the current column to the
					// first tab-stop column, so typing in the new line starts there.
					if (Keyboard.IsKeyDown(Key.Down))
					{
						//상품명칼럼으로 생성
						DevExpress.Xpf.Grid.GridColumn col = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
						if (dataGrid1.CurrentColumn != col)
						{
							dataGrid1.CurrentColumn = col;
						}
					}
				}
			}
		}

		private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
		{
			bool bUpdateProfitRate = false;
			double dbCost = 0;
			double dbAmount2 = 0;

			// The unbound columns are computed only when read; writes are ignored.
			if (e.IsSetData)
			{
				return;
			}
			// Lines with a null or non-positive key, such as the blank entry row, get no computed
			// values.
			if (e.GetListSourceFieldValue(m_dbDet.KeyField2) == null)
			{
				return;
			}
			if ((int)e.GetListSourceFieldValue(m_dbDet.KeyField2) <= 0)
			{
				return;
			}

			// The sale profit column has no value in BUY mode, and a cost_amt of -1 leaves the
			// cell empty.
			if (e.Column == col_profit_rate)
			{
				if (m_bizMode == BizMode.BUY)
				{
					return;
				}
				dbCost = (double)e.GetListSourceFieldValue("cost_amt");
				if (dbCost == -1)
				{
					return;
				}

				// With the form setting 이익률단가기준 True, the cost and the price are compared per
				// unit. Example: cost_amt 6000 with qty 3 gives 2000, set against the price.
				// Otherwise cost_amt is set against tot_amt.
				if (m_cfgForm.GetValue("이익률단가기준", "False") == "True")
				{
					double dbQty = (double)e.GetListSourceFieldValue("qty");
					if (dbQty == 0)
					{
						return;
					}
					dbCost = dbCost / dbQty;
					dbAmount2 = (double)e.GetListSourceFieldValue("price");
				}
				else
				{
					dbAmount2 = (double)e.GetListSourceFieldValue("tot_amt");
				}
				bUpdateProfitRate = true;
			}
			else if (e.Column == col_buy_profit_rate)
			{
				if (m_bizMode == BizMode.BUY)
				{
					// In BUY mode the cost is the purchase price (cost_self when m_bCostSelfYn)
					// and the comparison amount is the sale price, per unit or multiplied by qty.
					if (m_cfgForm.GetValue("이익률단가기준", "False") == "True")
					{
						if (m_bCostSelfYn)
						{
							dbCost = (double)e.GetListSourceFieldValue("cost_self");
						}
						else
						{
							dbCost = (double)e.GetListSourceFieldValue("price");
						}
						dbAmount2 = (double)e.GetListSourceFieldValue("saleprice");
					}
					else
					{
						if (m_bCostSelfYn)
						{
							dbCost = (double)e.GetListSourceFieldValue("cost_self") * (double)e.GetListSourceFieldValue("qty");
						}
						else
						{
							dbCost = (double)e.GetListSourceFieldValue("tot_amt");
						}
						dbAmount2 = (double)e.GetListSourceFieldValue("saleprice") * (double)e.GetListSourceFieldValue("qty");
					}
				}
				else
				{
					// In SALE mode the cost is cost_self or buyprice and the comparison amount is
					// the line's price or tot_amt; the non-unit basis multiplies the cost by qty.
					if (m_cfgForm.GetValue("이익률단가기준", "False") == "True")
					{
						if (m_bCostSelfYn)
						{
							dbCost = (double)e.GetListSourceFieldValue("cost_self");
						}
						else
						{
							dbCost = (double)e.GetListSourceFieldValue("buyprice");
						}
						dbAmount2 = (double)e.GetListSourceFieldValue("price");
					}
					else
					{
						if (m_bCostSelfYn)
						{
							dbCost = (double)e.GetListSourceFieldValue("cost_self") * (double)e.GetListSourceFieldValue("qty");
						}
						else
						{
							dbCost = (double)e.GetListSourceFieldValue("buyprice") * (double)e.GetListSourceFieldValue("qty");
						}
						dbAmount2 = (double)e.GetListSourceFieldValue("tot_amt");
					}
				}
				bUpdateProfitRate = true;
			}
			else if (e.Column == col_color_display)
			{
				if (e.IsGetData)
				{
					// The int color_code is split into its four bytes in memory order, which
					// become A, R, G and B. On a little-endian machine the lowest byte is alpha.
					byte[] colorBytes = BitConverter.GetBytes((int)e.GetListSourceFieldValue("color_code"));
					e.Value = Color.FromArgb(colorBytes[0], colorBytes[1], colorBytes[2], colorBytes[3]);
				}
			}
			else if (e.Column == col_allalor_difference_qty)
			{
				if (!GVar.ConfigDB.AddonAllalor) return;
				if (m_bizMode != BizMode.BUY) return;
				double dbQty = (double)e.GetListSourceFieldValue("qty");
				double dbAllalorOrderQty = GMod.ConvertToDouble(e.GetListSourceFieldValue("allalor_order_qty").ToString());

				// Shows ordered minus entered quantity. Example: 10 ordered and 7 entered gives 3.
				e.Value = dbAllalorOrderQty - dbQty;
			}
			else if (e.Column == col_transfer_yn_visible)
			{
				if (!GVar.ConfigDB.AddonRenlevik) return;

				// Only "1" and "0" produce text; any other value leaves the cell empty.
				if (e.GetListSourceFieldValue("transfer_yn").ToString().Equals("1"))
				{
					e.Value = "전송";
				}
				else if (e.GetListSourceFieldValue("transfer_yn").ToString().Equals("0"))
				{
					e.Value = "미전송";
				}

			}
			else if (e.Column == col_out_sync_yn_allalor_name)
			{
				if (!GVar.ConfigDB.AddonAllalor) return;
				if (m_bizMode != BizMode.BUY) return;

				if (e.GetListSourceFieldValue("out_sync_yn_allalor").ToString().Equals("1"))
				{
					e.Value = "연동처리";
				}
				else if (e.GetListSourceFieldValue("out_sync_yn_allalor").ToString().Equals("0"))
				{
					e.Value = "미연동";
				}
			}
			else if (e.Column == col_faxyn) 
			{
				//전송 - 바이즈모아 처리함.
				if (e.GetListSourceFieldValue("bizmoa_code").ToString().Equals("0"))
				{
					e.Value = "미전송";
				}
				else
				{
					e.Value = "전송";
				}
			}

			if (bUpdateProfitRate)
			{
				// 마진율
				object profitRate = null;
				// There are four formula types: 0 (amount−cost)/amount, 1 (amount−cost)/cost, 2
				// amount/cost, 3 cost/amount. Example with amount 10000 and cost 7000: 30,
				// 42.857…, 142.857…, 70. A zero divisor leaves the cell empty.
				if (GVar.ConfigDB.OptProfitFormulaType == 0)
				{
					if (dbAmount2 != 0)
					{
						profitRate = (dbAmount2 - dbCost) / dbAmount2;
					}
				}
				else if (GVar.ConfigDB.OptProfitFormulaType == 1)
				{
					if (dbCost != 0)
					{
						profitRate = (dbAmount2 - dbCost) / dbCost;
					}
				}
				else if (GVar.ConfigDB.OptProfitFormulaType == 2)
				{
					if (dbCost != 0)
					{
						profitRate = dbAmount2 / dbCost;
					}
				}
				else if (GVar.ConfigDB.OptProfitFormulaType == 3)
				{
					if (dbAmount2 != 0)
					{
						profitRate = dbCost / dbAmount2;
					}
				}

				if (profitRate != null)
				{
					// The ratio is shown as a percentage.
					e.Value = ((double)profitRate * 100);
				}
			}

			// m_iFocusProd is moved from -1 to 0 by any read that passes the key checks, whichever
			// column it was for.
			if (m_iFocusProd == -1 ) m_iFocusProd = 0;
		}

		private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor = false)
		{
			// The customer lock is refreshed first. If another user holds it, the screen turns
			// read-only and no product is entered.
			if (!this.CustRefreshLock())
			{
				return false;
			}
			DataRow detRow = this.m_dtTableDet.Rows[_listindex];
			// A positive detail key marks a saved line being changed; zero or less is a new line.
			bool isEdit = (int)detRow[this.m_dbDet.KeyField2] > 0;
			bool specialEdit = false;
			if (GVar.ConfigDB.AddonMarsaYn && isEdit)
			{
				// specialEdit keeps the line's existing price and amounts. It applies only to
				// edits with AddonMarsaYn and the form setting 수정특수기능사용 True.
				specialEdit = (this.m_cfgForm.GetValue("수정특수기능사용", "False") == "True");
			}
			DateTime dealDate = (DateTime)detRow["dealdate"];
			int ocode = (int)detRow["ocode"];
			int ccode = this.fbCustomer.GetCodeToInt(0);
			int multiPriceNo = this.cmbMultiPrice.SelectedIndex;
			int pcode = (int)_prodFindedRow["code"];
			double qty;
			if (isEdit)
			{
				// An edit keeps the line's quantity unless the PC option 기본수량0_수정 forces 0.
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
				// A new line takes the found row's qty, which GetProductFindWindowResult defaults
				// to 0. A zero then becomes this customer's last quantity for the product when the
				// m_ConfigKey1 option is on.
				qty = Convert.ToDouble(_prodFindedRow["qty"]);
				if (qty == 0.0 && GVar.ConfigPC.GetValue(this.m_ConfigKey1, "False") == "True")
				{
					qty = this.m_dbDet.GetLastQty(ccode, pcode);
				}
				this.IsMdiActiveYn = false;
			}
			int packQty = (int)_prodFindedRow["packqty"];
			int bowlPackQty = (int)_prodFindedRow["bowlpackqty"];
			double boxQty;
			double bowlQty;
			double pceQty;
			// The quantity is split into boxes, bowls and pieces using the product's pack sizes.
			// The box-pricing amount below uses these parts.
			GMod.CalculateQtyToBox(qty, packQty, bowlPackQty, out boxQty, out bowlQty, out pceQty);
			double setCount = 0.0;
			if (boxQty > 0.0 || bowlQty > 0.0)
			{
				setCount = qty * (double)bowlPackQty;
			}
			else
			{
				setCount = pceQty;
			}
			// Unless the user holds the no-stock permission or is admin, stock is checked in the
			// line's storehouse and office. A set product checks each child, and the first child
			// that fails stops entry with its name.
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
						if (!this.ChecKCurrentQty(GMod.ConvertToInt(setChildren.Rows[i]["code"].ToString()), GMod.ConvertToInt(detRow["scode"].ToString()), GMod.ConvertToInt(detRow["ocode"].ToString())))
						{
							MsgBox.ShowInformation(setChildren.Rows[i]["name"].ToString() + "\n" + Properties.Resources.Str10122, "");
							return false;
						}
					}
				}
				else if (!this.ChecKCurrentQty(pcode, GMod.ConvertToInt(detRow["scode"].ToString()), GMod.ConvertToInt(detRow["ocode"].ToString())))
				{
					MsgBox.ShowInformation(Properties.Resources.Str10122, "");
					return false;
				}
			}
			double price = 0.0;
			bool isSpecialPrice = false;
			bool isMultiPrice = false;
			bool autoPriceChanged = false;
			// Slip types 0, 10 and 11 are priced. Types 20–22 get price 0 and price type 9. Any
			// other type keeps price 0 with no price type recorded.
			int slipType = Convert.ToSByte(detRow["slip_type"]);
			if (slipType == 0 || slipType == 10 || slipType == 11)
			{
				if (specialEdit)
				{
					// specialEdit keeps the line's price and records price type 2.
					price = (double)detRow["price"];
					isSpecialPrice = false;
					ProductTable.inputPriceType(detRow, 2, "", 0, BizMode.BOTH);
				}
				else
				{
					// GetCustPrice chooses the price. FnPrice.LastPriceKind, iMultiPriceNo and
					// ApplyPriceType are read afterwards to learn which source it used, so they
					// must be read before another price call.
					price = FnPrice.GetCustPrice(GVar.Db, pcode, ccode, this.m_bizMode, ocode, dealDate, multiPriceNo, (double)_prodFindedRow["buyprice"], (double)_prodFindedRow["saleprice"], (double)_prodFindedRow["baseprice"], false, false, true);
					if (GVar.ConfigDB.AddonLebj6307 && FnPrice.LastPriceKind == FnPrice.PriceKind.AUTO)
					{
						autoPriceChanged = true;
					}
					// With the config 단가변동표무조건띄움 on, a multi price records type 3 and keeps its
					// number either globally or locally depending on g_iMPriceSelection; any other
					// price kind records type 1.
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
								multiPriceNo = FnPrice.iMultiPriceNo;
							}
						}
						else
						{
							ProductTable.inputPriceType(detRow, 1, "", 0, BizMode.BOTH);
						}
					}
					else
					{
						// Otherwise a special price records type 2, and any other kind records
						// type 1.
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
				// These calls follow the earlier ones, so multi (3), event (4) and automatic (6)
				// price types are recorded last.
				isMultiPrice = (FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI);
				if (isMultiPrice)
				{
					if (GVar.ConfigDB.g_iMPriceSelection == 1)
					{
						ProductTable.inputPriceType(detRow, 3, "", GVar.ConfigDB.g_iMultiPriceNo, this.m_bizMode);
					}
					else
					{
						ProductTable.inputPriceType(detRow, 3, "", multiPriceNo, this.m_bizMode);
					}
				}
				if (FnPrice.LastPriceKind == FnPrice.PriceKind.EVENT)
				{
					ProductTable.inputPriceType(detRow, 4, "", 0, BizMode.BOTH);
				}
				if (GVar.ConfigDB.AddonLebj6307 & autoPriceChanged)
				{
					ProductTable.inputPriceType(detRow, 6, "", 0, BizMode.BOTH);
				}
				if (FnPrice.ApplyPriceType != null && FnPrice.ApplyPriceType != string.Empty)
				{
					detRow["pricetype"] = FnPrice.ApplyPriceType;
				}
				// The product joins intermediate_list, and m_iTmpPcode is rebuilt from it.
				// CellValueChanged_QtyOrPrice then treats this product's price as its multi price.
				// The same code can be added more than once.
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
			// The cost comes from ProductTable.GetPrice with kind 0. It is stored in buyprice, and
			// in cost_self for sales, rather than the found row's buyprice.
			cost = ProductTable.GetPrice(GVar.Db, pcode, ocode, 0);
			// The tax type comes from the product's tax_yn. The line's tax_type may differ later
			// if the zero-tax calculation type applies.
			TaxType taxType = (TaxType)Convert.ToSByte(_prodFindedRow["tax_yn"]);
			TaxCalculateType taxCalculateType = (TaxCalculateType)this.cmbVattype.SelectedIndex;
			if (!specialEdit)
			{
				if (GVar.ConfigDB.AddonBoxPrice)
				{
					// A product without a box size uses the unit price as its box price.
					if (packQty != 0)
					{
						detRow["box_price"] = Math.Round(price * packQty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
					}
					else
					{
						detRow["box_price"] = price;
					}
				}
				if (price != 0.0)
				{
					double amount = 0.0;
					if (GVar.ConfigDB.AddonBoxPrice)
					{
						double bowlAmt = 0.0;
						double pceAmt = 0.0;
						// Same three-part box amount as CellValueChanged_QtyOrPrice: boxes at
						// box_price, bowls at bowl size × price, and pieces at price.
						double boxAmt = boxQty * (double)detRow["box_price"];
						bowlAmt = bowlPackQty * bowlQty * price;
						pceAmt = pceQty * price;
						amount = Math.Round(boxAmt + bowlAmt + pceAmt, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
					}
					else
					{
						amount = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
					}
					FnPrice.GetAmtVatTot(amount, taxType, taxCalculateType, out supAmt, out vat, out totAmt, 0.0, this.m_bizMode);
					if (GVar.ConfigDB.AddonHanForYu && this.m_bizMode == BizMode.SALE)
					{
						// A non-zero event discount recomputes the amounts from qty×price with
						// BizMode.BOTH, and its name is kept for han_eventdc_name.
						dc = FnPrice.HanGetEventDc(GVar.Db, pcode, ocode, qty, dealDate, price, out eventDcName);
						if (dc != 0.0)
						{
							amount = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
							FnPrice.GetAmtVatTot(amount, taxType, taxCalculateType, out supAmt, out vat, out totAmt, dc, BizMode.BOTH);
						}
					}
					else
					{
						bool applyDcToPrice;
						// GetAllDiscount returns either a replacement unit price (applyDcToPrice true) or a
						// discount amount (applyDcToPrice false).
						double allDiscount = FnPrice.GetAllDiscount(GVar.Db, this.m_bizMode, dealDate, ccode, pcode, Convert.ToDouble(this.txtDcRate.Text), qty, price, isSpecialPrice, totAmt, out applyDcToPrice, isMultiPrice);
						if (applyDcToPrice)
						{
							// dc is still 0 in this branch, so the replacement price is applied
							// with no further discount. It records price type 5.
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
				// The credit check uses only the added amount: the new total minus the old one for
				// an edit, or the whole total for a new line. Example: old 50000 and new 80000
				// check 30000. A failure leaves the product columns below unwritten.
				double oldTotAmt = (detRow["tot_amt"] == DBNull.Value) ? 0.0 : ((double)detRow["tot_amt"]);
				double addedAmt = isEdit ? (totAmt - oldTotAmt) : totAmt;
				if (this.m_bizMode == BizMode.SALE && CustomersTable.IsOverCreditLimit(this.m_dtRowCust, (double)this.m_dtRowCust["cur_baln"], addedAmt, false))
				{
					return false;
				}
			}
			else
			{
				// specialEdit keeps the line's stored amounts unchanged.
				supAmt = (double)detRow["sup_amt"];
				vat = (double)detRow["vat"];
				dc = (double)detRow["dc"];
				totAmt = (double)detRow["tot_amt"];
			}
			// In SALE mode a price below the sale price, the buy price (only for users who may see
			// it) or the base price shows a warning, and entry still continues.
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
			// With AddonMarsaYn, a negative sale quantity on a slip type other than 10 must pass
			// ProdReturnCheck, or entry stops here.
			if (GVar.ConfigDB.AddonMarsaYn && this.m_bizMode == BizMode.SALE && qty < 0.0 && int.Parse(detRow["slip_type"].ToString()) != 10 && !CustomersTable.ProdReturnCheck(this.m_dtRowCust["code"].ToString(), pcode.ToString(), _prodFindedRow["name"].ToString(), qty, int.Parse(detRow["midx"].ToString()), int.Parse(detRow["seq"].ToString()), true))
			{
				return false;
			}
			// Every check is done by this point, and the product's data is written into the line.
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
			if (GVar.Db.DbUser.Equals("dbuser_a") || GVar.Db.DbUser.Equals("dbuser_b") || GVar.Db.DbUser.Equals("dbuser_c"))
			{
				// stock_qty is copied only for these database users.
				detRow["stock_qty"] = _prodFindedRow["stock_qty"];
			}
			if (GVar.IsBowlUse)
			{
				detRow["bowl_bcode1"] = _prodFindedRow["bowl_bcode1"];
				detRow["bowl_bcode2"] = _prodFindedRow["bowl_bcode2"];
				detRow["bowl_bcode3"] = _prodFindedRow["bowl_bcode3"];
			}
			if (_isActiveEditor)
			{
				// With the name cell's editor open, the name goes into the editor's value instead
				// of the row.
				this.dataGrid1.View.ActiveEditor.EditValue = _prodFindedRow["name"];
			}
			else
			{
				detRow["pname"] = _prodFindedRow["name"];
			}
			detRow["pnorm"] = _prodFindedRow["norm"];
			detRow["tax_yn"] = _prodFindedRow["tax_yn"];
			// A zero-tax calculation type makes a normally taxed product zero-tax on this line.
			// tax_yn still keeps the product's own value.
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
			// The quantity is written for new lines, or when it was forced to 0. An ordinary edit
			// keeps the quantity its amounts were computed from.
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
				// On Yes, or when the prompt is off, the storehouse changes. With AddonWms the
				// rack and cell are reset to unassigned.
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
			// In BUY mode with the form setting 매출가바로적용 True, the sale price is read fresh with
			// GetPrice kind 1 instead of taken from the found row.
			if (this.m_bizMode == BizMode.BUY && this.m_cfgForm.GetValue("매출가바로적용", "False") == "True")
			{
				detRow["saleprice"] = ProductTable.GetPrice(GVar.Db, pcode, ocode, 1);
			}
			else
			{
				detRow["saleprice"] = _prodFindedRow["saleprice"];
			}
			// The account name is queried only when the account database is licensed and its
			// column is visible. The mode chooses between the buy and sale account code.
			if (GVar.License.IsAcntDbLicensed && this.col_acntname.Visible)
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append("SELECT ac.name AS acntname FROM product_d pd");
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
			// With the PC setting 매출시첫거래상품알림 on, a notice appears when this customer has never
			// bought the product before; entry still continues.
			if (this.m_bizMode == BizMode.SALE && pcode != 0 && GVar.ConfigPC.GetValue("매출시첫거래상품알림", "False") == "True" && this.m_dbDet.IsFirstSalesProduct(ccode, pcode))
			{
				MsgBox.ShowInformation(string.Format(Properties.Resources.Str06776, _prodFindedRow["name"]) + string.Format(Properties.Resources.Str06777, Properties.Resources.Str00352, Properties.Resources.Str06775), "");
			}
			if (this.m_cfgForm.GetValue("상품중복알림", "False") == "True" && this.m_dtTableDet.Rows.Count >= 2 && pcode > 1 && detRow["midx"] != DBNull.Value)
			{
				int midx = (int)detRow["midx"];
				// The Select looks for other lines of the same slip with the same product. A match
				// only shows a notice.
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
					// In BUY mode the udi comes from the found row when that column exists.
					// Otherwise an existing udi is cleared and the line's stored UDI records are
					// deleted; SALE does the same with mdeqsuply.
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
				// A fixed-term product gets an expiry date of the deal date plus expriation_day
				// days, for example 30 days after the deal date.
				if (GMod.ConvertToInt(_prodFindedRow["expriation_yn"]) == 1 && GMod.ConvertToInt(_prodFindedRow["expriation_type"]) == 1)
				{
					detRow["expriation_date"] = dealDate.AddDays((double)GMod.ConvertToInt(_prodFindedRow["expriation_day"]));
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
			if (GVar.ConfigDB.AddonCustomerProductBigo && detRow.Table.Columns.Contains("cust_product_bigo") && ccode > 0 && pcode > 0)
			{
				string custRemarks = GVar.Db.ExecuteScalar(string.Format("SELECT remarks FROM customer_x_product_bigo WHERE pcode = {0} AND ccode = {1} LIMIT 1", pcode, ccode), false);
				detRow["cust_product_bigo"] = (custRemarks ?? string.Empty);
			}
			// LoadCategory fills the three class names from m_dtCategory, which InitCategory must
			// have loaded.
			if (this.m_cfgForm.GetValue("전표분류명표기", "True") == "True")
			{
				this.LoadCategory(detRow);
			}
			// In SALE mode with storehouse places in use, UpdateLoadPlace sets the line's delivery
			// place.
			if (this.m_bUseStoreHousePlace && this.m_bizMode == BizMode.SALE)
			{
				this.UpdateLoadPlace(detRow);
			}
			if (GVar.ConfigDB.AddonLebj6307 & autoPriceChanged)
			{
				this.LebAutoPriceChangeBigo(detRow, FnPrice.LabAutoBigo);
			}
			return true;
		}
		private void LebAutoPriceChangeBigo(DataRow _dtRow, string _sMsg)
		{
			// The text box gets the message even without a master row. The master's remarks are
			// replaced and saved only when a row exists.
			this.txtRemarks.Text = _sMsg;
			if (m_dtRowMst == null)
			{
				return;
			}
			m_dtRowMst["remarks"] = this.txtRemarks.Text;
			this.UpdateMaster("remarks");
		}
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
			// The origin keys tie this return line to the line it returns.
			detRow["origin_midx"] = _returnFindedRow["midx"];
			detRow["origin_seq"] = _returnFindedRow["seq"];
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
			// With the serial addon, serialno is appended to the copied columns.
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
			// tax_yn takes the origin line's tax_type, so a zero-tax origin stays zero-tax.
			detRow["tax_yn"] = detRow["tax_type"];
			detRow["set_yn"] = _returnFindedRow["set_yn"];
			if (GVar.ConfigDB.AddonCp2201Yn)
			{
				detRow["cp2201_lot"] = _returnFindedRow["cp2201_lot"];
			}
			if (GVar.ConfigDB.AddonWeblink)
			{
				// The weight is negated, like the quantities.
				detRow["fish_qty"] = (double)_returnFindedRow["fish_qty"] * -1.0;
			}
			if (GVar.ConfigDB.AddonAllalor)
			{
				detRow["dc_bigo"] = _returnFindedRow["dc_bigo"];
			}
			// A full return, where qty equals input_qty, negates every quantity and amount.
			// Example: qty 10 and tot_amt 11000 become -10 and -11000.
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
				// A partial return uses -input_qty, splits it into boxes and pieces, then reprices
				// through CellValueChanged_QtyOrPrice as a qty edit.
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
				// Slip type 10 sets supply flag 2 and type 11 sets 3; other types keep the current
				// flag.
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
			// The origin's price type is kept, with a return/discard suffix added.
			detRow["pricetype"] = _returnFindedRow["pricetype"] + "-반품/폐기";
			return true;
		}
		private bool GetProductFindWindowResult(DataRow _dtRow, int _pcode)
		{
			DateTime dealDate = (DateTime)_dtRow["dealdate"];
			// PC settings pick which find window supplies the SQL. The window is built only to get
			// its select, closed at once, and the select is narrowed to the exact code.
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
			if (this.m_prodFindedTable != null && this.m_prodFindedTable.Rows.Count > 0)
			{
				// A qty column defaulting to 0 is added, so InputProduct reads 0 and may fall back
				// to the last quantity.
				DataColumn qtyColumn = new DataColumn("qty", typeof(double));
				qtyColumn.DefaultValue = 0;
				this.m_prodFindedTable.Columns.Add(qtyColumn);
				return true;
			}
			// When no product row is found, a message with the code is shown and false is
			// returned.
			MsgBox.ShowInformation(string.Format(Properties.Resources.Str04299, _pcode), "");
			return false;
		}

        private void ShowFindWindow()
        {
            // Only one find window is kept. A new one is built only when none exists or the old
            // one is hidden; otherwise the open one is brought forward.
            if (_SearchLineFindWindow == null || !_SearchLineFindWindow.IsVisible)
            {
                _SearchLineFindWindow = new SearchLineFindWindow(this);
                _SearchLineFindWindow.SetCaller();
                // Each search request searches the pname column from the last match.
                _SearchLineFindWindow.SearchRequested += (searchText) => FindAndFocusRow(searchText, "pname");
                _SearchLineFindWindow.Show();  // 처음에 호출될 때 창을 띄움
            }
            else
            {
                _SearchLineFindWindow.Activate();  // 이미 활성화된 창이 있으면 포커스 이동
            }
        }

        private void RefreshSheetLotCodeSaleRow(DataRow _nRow)
        {
            // Does nothing unless lot management is on.
            if (!GVar.ConfigDB.AddonLotManage)
                return;

            int i;
            String strQuery = String.Empty; ;
            String strLotCodeTemp = String.Empty;
            String strLotCode = String.Empty;
            SaleType nSaleType = (SaleType)Convert.ToSByte(_nRow["slip_type"]);
            // A return line reads incoming lot stock (in_type 4) linked to it. Other lines read
            // their own lot rows.
            if (nSaleType == SaleType.Return)
            {
                strQuery = "SELECT * FROM mj_lot_stock AS a";
                strQuery += " WHERE";
                strQuery += " a.in_type = 4";
                strQuery += " AND a.link_key_mast = " + _nRow["midx"].ToString();
                strQuery += " AND a.link_key_det = " + _nRow["seq"].ToString();
                strQuery += " ORDER BY a.link_key_mast, a.link_key_det, a.lot_code";
            }
            else
            {
                strQuery = "SELECT * FROM sale_d_mj_lot AS a";
                strQuery += " WHERE";
                strQuery += " a.midx = " + _nRow["midx"].ToString();
                strQuery += " AND a.seq = " + _nRow["seq"].ToString();
                strQuery += " ORDER BY a.midx, a.seq, a.lot_code, a.lot_code_seq";
            }
            DataTable table = GVar.Db.GetDataTable(strQuery);
            if (table == null)
            {
                _nRow["lot_code_sale"] = "등록/보기";
                _nRow.AcceptChanges();
                return;
            }
            if (table.Rows.Count == 0)
            {
                _nRow["lot_code_sale"] = "등록/보기";
                _nRow.AcceptChanges();
                return;
            }

            // Lots are joined as "code[qty]" separated by commas, for example "A[3],B[1.5]".
            // Return lines get a prefix.
            for (i = 0; i < table.Rows.Count; i++)
            {
                strLotCodeTemp = string.Empty;
                if (nSaleType == SaleType.Return)
                    strLotCodeTemp = table.Rows[i]["lot_code"].ToString() + "[" + string.Format("{0:#,##0.####}", table.Rows[i]["f_qty"]) + "]";
                else
                    strLotCodeTemp = table.Rows[i]["lot_code"].ToString() + "[" + string.Format("{0:#,##0.####}", table.Rows[i]["qty"]) + "]";

                if (strLotCode == "")
                    strLotCode = strLotCodeTemp;
                else
                    strLotCode = strLotCode + "," + strLotCodeTemp;
            }

            if (strLotCode != "")
            {
                if (nSaleType == SaleType.Return)
                    _nRow["lot_code_sale"] = "[반입]:" + strLotCode;
                else
                    _nRow["lot_code_sale"] = strLotCode;
                // AcceptChanges runs on every path, so the display text is not left as a pending
                // change.
                _nRow.AcceptChanges();
                return;
            }

            _nRow["lot_code_sale"] = "등록/보기";
            _nRow.AcceptChanges();
        }

        private void LotCodeButtonClick()
        {
            int focusedRowHandle = tableView1.FocusedRowHandle;
            var view = dataGrid1.GetRow(focusedRowHandle) as System.Data.DataRowView;
            DataRow nRow = view.Row;

            // 반입여부 체크
            bool bIsReturn = false;
            if (Convert.ToSByte(nRow["slip_type"]) == (sbyte)SaleType.Return) bIsReturn = true;

            int nMidx = 0;
            int nSeq = 0;

            nSeq = int.Parse(nRow["seq"].ToString());
            // A seq of 0 means the line has not been saved yet, so lots cannot be assigned.
            if (nSeq == 0)
            {
                MessageBox.Show("상품을 먼저 입력하여 주십시오.", "확인");
                return;
            }

            nMidx = int.Parse(nRow["midx"].ToString());

            MjLotOutWindow nDlg = new MjLotOutWindow(1, nMidx, nSeq, bIsReturn) { Owner = this.Owner };
            var nResult = nDlg.ShowDialog();
            // The lot text is refreshed only when the lot window returns OK.
            if (nResult == true) RefreshSheetLotCodeSaleRow(nRow);

            //현재 컬럼명이 lot_code_sale 이고
            //제품이 선택되었을 경우 
            //엔터가 작동되게끔조치
            if (GVar.ConfigDB.AddonLotManage)
            {
                // When the lot column is a tab stop and the line has a name, the grid moves on to
                // the next cell as if Enter were pressed.
                if (IsTabStopColumn("lot_code_sale"))
                {
                    if (dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "pname").ToString() != "")
                    {
                        dataGrid1.IsEnterKeyPressed = true;
                        tableView1.MoveNextCell();
                    }
                }
            }
        }

        private void LotCodeExemptionT()
        {
            bool bAuth = false;
            string strError = String.Empty;
            string strRows = String.Empty;
            bool bReturn = false;
            int nSet_yn = 0;

            if (!GVar.ConfigDB.AddonLotManage)
                return;
            if (m_bizMode == BizMode.SALE)
            {
                int[] rowhandles = dataGrid1.GetSelectedRowHandles();
                foreach (int row in rowhandles)
                {
                    var view = dataGrid1.GetRow(row) as DataRowView;
                    SaleType nSaleType = (SaleType)Convert.ToSByte(view["slip_type"]);

                    // A set product always counts as lot-managed. An individual product counts
                    // only when mj_lot_yn is 1.
                    if (int.Parse(view["set_yn"].ToString()) == 0)//개별상품
                        nSet_yn = Convert.ToSByte(view.Row["mj_lot_yn"]);
                    else//세트상품
                        nSet_yn = 1;

                    if (nSet_yn == 1)
                    {
                        // Sale lots are checked by return or outgoing rules. Every failing row
                        // handle is collected.
                        if (nSaleType == SaleType.Return)
                        {
                            // bReturn is set by any lot-managed return line, even one that passes,
                            // and it chooses the message below.
                            bReturn = true;
                            if (!MjLotStockTable.DBCheckSaleReturnFunctionYn(GVar.Db, out strError, view.Row["midx"].ToString(), view.Row["seq"].ToString()))
                            {
                                bAuth = true;
                                if (strRows == "")
                                    strRows = row.ToString();
                                else
                                    strRows = strRows + "," + row.ToString();
                            }
                        }
                        else
                        {
                            if (!MjLotStockTable.DBCheckSaleFunctionYn(GVar.Db, out strError, view.Row["midx"].ToString(), view.Row["seq"].ToString()))
                            {
                                bAuth = true;
                                if (strRows == "")
                                    strRows = row.ToString();
                                else
                                    strRows = strRows + "," + row.ToString();
                            }
                        }
                    }
                }
            }
            else
            {
                int[] rowhandles = dataGrid1.GetSelectedRowHandles();
                foreach (int row in rowhandles)
                {
                    var view = dataGrid1.GetRow(row) as DataRowView;

                    // In purchase mode, lines that are lot-managed and already have an mj_lot_midx
                    // are collected.
                    if (Convert.ToSByte(view.Row["mj_lot_yn"]) == 1 && view.Row["mj_lot_midx"].ToString() != "")
                    {
                        bAuth = true;
                        if (strRows == "")
                            strRows = row.ToString();
                        else
                            strRows = strRows + "," + row.ToString();
                    }
                }
            }

            if (bAuth)
            {
                if (m_bizMode == BizMode.SALE)
                {
                    if (bReturn)
                        MessageBox.Show("[로트번호제품] 반품입고내역은 해당기능에서 제외됩니다.", "확인");
                    else
                        MessageBox.Show("[로트번호제품] 출고내역은 해당기능에서 제외됩니다.", "확인");
                }
                else
                    MessageBox.Show("[로트번호제품] 입고내역은 해당기능에서 제외됩니다.", "확인");

                // The collected handles are removed from the selection, so the function that
                // called this skips them.
                if (strRows != "")
                {
                    string[] selectRows = strRows.Split(',');
                    for (int i = 0; i < selectRows.Length; i++)
                        dataGrid1.UnselectItem(int.Parse(selectRows[i]));
                }
            }
        }

        bool CheckSettlementDayOverSaleInput(DateTime _baseDate)
        {
            // Only these two database users are checked; all others pass.
            if (!GVar.Db.DbUser.Equals("demo_test") && !GVar.Db.DbUser.Equals("demo_user01"))
                return true;

            if (m_bizMode != BizMode.SALE)
                return true;

            if (m_dtRowCust == null)
                return true;

            int nCcode = GMod.ConvertToInt(m_dtRowCust["code"]);
            if (nCcode <= 0)
                return true;

            int nSettlementDay = GMod.ConvertToInt(GVar.Db.ExecuteScalar(
                "SELECT settlement_day FROM customers WHERE code = " + nCcode.ToString(), false));

            // Only a settlement day from 1 to 31 is checked; any other value passes.
            if (nSettlementDay <= 0 || nSettlementDay > 31)
                return true;

            DateTime nBaseDate = _baseDate.Date;
            DateTime nCurrentMonthStartDate = new DateTime(nBaseDate.Year, nBaseDate.Month, 1);
            int nDaysInMonth = DateTime.DaysInMonth(nBaseDate.Year, nBaseDate.Month);
            // The day is clamped to the month's length, so day 31 in a 30-day month becomes the
            // 30th.
            DateTime nCurrentMonthSettlementDate = new DateTime(
                nBaseDate.Year, nBaseDate.Month, Math.Min(nSettlementDay, nDaysInMonth));

            // A date on or before this month's settlement date passes.
            if (nBaseDate <= nCurrentMonthSettlementDate)
                return true;

            DateTime nPrevMonthEndDate = nCurrentMonthStartDate.AddDays(-1);
            // The balance left from the previous month, after receipts since then, must be zero or
            // less to pass.
            double nRemainAmtBalance = GetRemainingSettlementBalance(nPrevMonthEndDate, nBaseDate);
            if (nRemainAmtBalance <= 0)
                return true;

            string strCompName = m_dtRowCust["comp_alias"].ToString();
            if (string.IsNullOrEmpty(strCompName))
                strCompName = m_dtRowCust["comp_name"].ToString();

            string strRemain = string.Format("{0:#,##0.#####}", nRemainAmtBalance);
            string strMsg =
                strCompName + "의 결제일이 초과되었습니다.\n" +
                "전월 미수금액: " + strRemain;

            // Admins, office admins and permitted users may confirm and continue; everyone else is
            // blocked with a message.
            if (GVar.LoginUser.IsAdmin ||
                GVar.LoginUser.IsAdminOrOfficeAdmin ||
                GVar.Auth.CheckAuth("SaleSaveUC_AllowOverSettlementDay", AuthorityType.VIEW_OR_USE, false, true, false))
            {
                strMsg += "\n\n그래도 처리하시겠습니까?";
                strMsg += "\n(관리자 또는 권한이 있는 직원만 처리가능)";
                return MsgBox.ShowYesNo(strMsg, "결제일초과", true) == MessageBoxResult.Yes;
            }

            MessageBox.Show(strMsg, "결제일초과", MessageBoxButton.OK, MessageBoxImage.Information);
            return false;
        }

		/// <summary>
		/// 해당 거래처 Refresh 하여 사용여부 확인
		/// </summary>
		/// <returns></returns>
		private Boolean CustRefreshLock()
        {
            Boolean bResult = true;

            // With the lock option off, every refresh succeeds.
            if (!m_bOptLock)
            {
                return true;
            }

            int nCcode = -1;
            if (m_dtRowCust != null)
            {
                nCcode = int.Parse(m_dtRowCust["code"].ToString());
            }

            if (nCcode != -1)
            {
                if (m_LockUuid != "" || m_LockUuid != null)
                {
                    // If the lock cannot be refreshed, the screen becomes read-only and the caller
                    // stops.
                    if (!m_dbLock.RefreshLock(nCcode, m_LockUuid))
                    {
                        MessageBox.Show("해당 거래처는 다른사용자가 해당창에서 사용중에 있습니다.\n읽기모드로 전환됩니다.");
                        bResult = false;
                        SetReadOnlyAuth(true);
                    }
                }
            }

            return bResult;
        }

		/// <summary>
		/// 거래처 락
		/// </summary>
		private void CustLockAcqurie()
        {
            // Acquires the lock for the current customer and keeps its id in m_LockUuid for the
            // later refresh and release.
            if (!m_bOptLock)
            {
                return;
            }

            int nCcode = -1;
            if (m_dtRowCust != null)
            {
                nCcode = int.Parse(m_dtRowCust["code"].ToString());
            }
            if (nCcode != -1)
            {
                m_LockUuid = m_dbLock.LockAcqurie(nCcode, GVar.LoginUser.UserCode);
            }
            // An empty or null id makes the screen read-only. A valid one makes it editable.
            if (m_LockUuid == null || m_LockUuid == "")
            {
                MessageBox.Show("해당 거래처는 다른사용자가 해당창에서 사용중에 있습니다.\n읽기모드로 전환됩니다.");
                SetReadOnlyAuth(true);
            }
            else
              SetReadOnlyAuth(false);
        }

		/// <summary>
		/// 거래처 언락
		/// </summary>
		private void CustReleaseLock()
		{
            // Releases the lock held for the customer in m_dtRowCust, so it must run before
            // m_dtRowCust is cleared.
            if (!m_bOptLock)
            {
                return;
            }

            int nCcode = -1;
			if (m_dtRowCust != null)
			{
				nCcode = int.Parse(m_dtRowCust["code"].ToString());
			}
			if (nCcode != -1)
			{
				if (m_LockUuid != "" || m_LockUuid != null)
				{
					m_dbLock.ReleaseLock(nCcode, m_LockUuid);
				}
			}
		}

		private void btnCalcMargin_Click(object sender, RoutedEventArgs e)
		{
            if (m_dtTableDet != null && m_dtTableDet.Rows.Count > 0)
			{
                // The trailing entry row is unselected so it is never priced.
                var nSumRowIndex = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
                dataGrid1.UnselectItem(nSumRowIndex);
            }
            
            if (dataGrid1.SelectedItems.Count == 0)
            {
                return;
            }

            // The margin is applied to cost_self, so that column must exist.
            if (!m_dtTableDet.Columns.Contains("cost_self"))
            {
                MsgBox.ShowError("수동원가 설정을 활성화 해주세요.", "");
                return;
            }

            var nValue = InputBox.ShowNumeric(this.Owner, "마진률(%)을 입력해주세요.", 0, "마진률(%)", 1);
            if (!nValue.HasValue || nValue.Value == 0)
            {
                return;
            }

            // The percent becomes a multiplier. Example: 20 gives 1.2, so cost 5000 becomes price
            // 6000. Math.Round here uses its default mode, which rounds halves to even.
            double nDblValue = 1 + (nValue.Value / 100D);
            dataGrid1.BeginDataUpdate();
            // isCellValueChangedNotEvent is raised for the loop, inside a Begin/EndDataUpdate
            // batch.
            dataGrid1.isCellValueChangedNotEvent = true;
            foreach (int row in dataGrid1.GetSelectedRowHandles())
            {
                var nRow = dataGrid1.GetRow(row) as DataRowView;
                var nDrow = nRow.Row;
                var nCostSelf = GMod.ConvertToDouble(nDrow["cost_self"]);

                // Lines with no cost_self are skipped.
                if (nCostSelf != 0)
                {
                    double dblPrice = Math.Round(nCostSelf * nDblValue, GVar.ConfigDB.OptAmtDecNum);
                    nDrow["price"] = dblPrice;
                    if (!UpdateDetail(nDrow, "price", dataGrid1.GetListIndexByRowHandle(row)))
                    {
                        // When UpdateDetail fails, only that line is rolled back, and the loop
                        // continues.
                        RowRejectChanges(nDrow, row);
                    }
                }
            }
            dataGrid1.isCellValueChangedNotEvent = false;
            dataGrid1.EndDataUpdate();
        }

        /// <summary>
        /// 제품에 올바른 제품의 납품장소가 들어갈 수 있게 하는 로직에서 사용
        /// </summary>
        private void UpdateLoadPlace(DataRow _row)
        {
            // With no cached places, GetLoadProdPlace loads and applies places to every line,
            // including this one.
            if (m_dtCustomerLoadPlace.Rows.Count == 0)
            {
                GetLoadProdPlace();
                return;
            }
            // Otherwise the first cached place for the same product code is copied.
            for (int i = 0; i < m_dtCustomerLoadPlace.Rows.Count; i++)
            {
                var row = m_dtCustomerLoadPlace.Rows[i];
                if (row["pcode"].ToString().Equals(_row["pcode"].ToString()))
                {
                    _row["loadplace"] = row["loadplace"];
                    return;
                }
            }
        }

        private void SelectSumView()
        {
            var SumSupAmt = (double)0;
            var SumVat = (double)0;
            var SumTotAmt = (double)0;

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var item in dataGrid1.SelectedItems)
                {
                    var rowView = (DataRowView)item;

                    // Deleted and detached rows are skipped in the sum.
                    if (rowView.Row != null && rowView.Row.RowState != DataRowState.Deleted && rowView.Row.RowState != DataRowState.Detached)
                    {
                        SumSupAmt += GMod.ConvertToDouble(rowView.Row["sup_amt"]);
                        SumVat += GMod.ConvertToDouble(rowView.Row["vat"]);
                        SumTotAmt += GMod.ConvertToDouble(rowView.Row["tot_amt"]);
                    }
                }
            }

            txt_Sup.Text = string.Format("{0:#,##0.#####}", SumSupAmt);
            txt_Vat.Text = string.Format("{0:#,##0.#####}", SumVat);
            txt_Total.Text = string.Format("{0:#,##0.#####}", SumTotAmt);
        }

        private bool IsValidSlipType()
        {
            // Returns false when any selected line is a return or discard line.
            foreach (int i in dataGrid1.GetSelectedRowHandles())
            {
                SaleType slipType = (SaleType)Convert.ToSByte(((DataRowView)dataGrid1.GetRow(i)).Row["slip_type"]);
                if (slipType == SaleType.Return)
                {
                    return false;
                }
                if (slipType == SaleType.Discard)
                {
                    return false;
                }
            }

            return true;
        }

        //로트번호 예외처리 함수    
        private void LotNumExemptionT()
        {
            // Applies only with the Belnenor addon.
            if (!GVar.ConfigDB.AddonBelnenor) return;       // 애드온 체크

            bool isExistMoot = false;
            string sSQL = string.Empty;
            string checkedMootRows = string.Empty;

            if (m_bizMode != BizMode.SALE)
            {
                foreach (int i in dataGrid1.GetSelectedRowHandles())
                {
                    DataRowView drv = (DataRowView)dataGrid1.GetRow(i);

                    // Outside SALE mode, lot lines that already have a lot_midx are collected and
                    // unselected.
                    if (Convert.ToSByte(drv.Row["lot_yn"]) == 1 && drv.Row["lot_midx"].ToString() != "")
                    {
                        isExistMoot = true;
                        if (checkedMootRows == "")
                        {
                            checkedMootRows = i.ToString();
                        }
                        else
                        {
                            checkedMootRows = checkedMootRows + "," + i.ToString();
                        }
                    }
                }
            }

            if (isExistMoot == true)
            {
                if (m_bizMode != BizMode.SALE)
                {
                    MessageBox.Show("[로트번호] 입고내역은 해당기능에서 제외됩니다.", "확인");
                }

                if (checkedMootRows != "")
                {
                    string[] Rows = checkedMootRows.Split(',');

                    for (int i = 0; i < Rows.Length; i++)
                    {
                        dataGrid1.UnselectItem(int.Parse(Rows[i]));
                    }
                }
            }
        }

        /* -- 대분류, 중분류, 소분류 로드 -- */
        //카테고리 로드
        private void LoadCategory(DataRow _dr)
        {
            // Copies the three class names of the line's category. An unknown category leaves the
            // names unchanged.
            DataRow[] rows = m_dtCategory.Select(" code = " + _dr["prod_cate_code"].ToString());
            if (rows.Length != 0)
            {
                _dr["pclassnm1"] = rows[0]["pclassnm1"];
                _dr["pclassnm2"] = rows[0]["pclassnm2"];
                _dr["pclassnm3"] = rows[0]["pclassnm3"];
            }
        }

        //카테고리 데이터 테이블 초기화
        private void InitCategory()
        {
            string sSQL = string.Empty;
            //기존 프로시져명과 달리 대,중,소를 합친 값이다.(단, 대분류,중분류,소분류 명칭 순서대로)
            sSQL = " SELECT CASE lv WHEN 0 THEN name WHEN 1 THEN cate1_name WHEN 2 THEN cate1_name END AS pclassnm1, CASE lv WHEN 0 THEN '' WHEN 1 THEN name WHEN 2 THEN cate2_name END AS pclassnm2, CASE lv WHEN 0 THEN '' WHEN 1 THEN '' WHEN 2 THEN name END AS pclassnm3, code";
            sSQL += " FROM product_category";

            m_dtCategory = GVar.Db.GetDataTable(sSQL, true, false);
        }

        //로드 카테고리
        private void LoadCategory()
        {
            // Runs the same query fresh and applies it to every line, then accepts each changed
            // line.
            DataTable dt = new DataTable();
            string sSQL = string.Empty;
            //기존 프로시져명과 달리 대,중,소를 합친 값이다.(단, 대분류,중분류,소분류 명칭 순서대로)
            sSQL = " SELECT CASE lv WHEN 0 THEN name WHEN 1 THEN cate1_name WHEN 2 THEN cate1_name END AS pclassnm1, CASE lv WHEN 0 THEN '' WHEN 1 THEN name WHEN 2 THEN cate2_name END AS pclassnm2, CASE lv WHEN 0 THEN '' WHEN 1 THEN '' WHEN 2 THEN name END AS pclassnm3, code";
            sSQL += " FROM product_category";

            dt = GVar.Db.GetDataTable(sSQL, true, false);

            foreach (DataRow _dr in m_dtTableDet.Rows)
            {
                DataRow[] rows = dt.Select(" code = " + _dr["prod_cate_code"].ToString());
                if (rows.Length != 0)
                {
                    _dr["pclassnm1"] = rows[0]["pclassnm1"];
                    _dr["pclassnm2"] = rows[0]["pclassnm2"];
                    _dr["pclassnm3"] = rows[0]["pclassnm3"];

                    _dr.AcceptChanges();
                }
            }
        }

        private void btnChangeBrinelixPrintType_Click(object sender, RoutedEventArgs e)
        {
            int rowIndx = -1;
            string sTitle = "출력차수변경";

            // The checks and the confirmation come before any line is changed.
            if (IsValidChangePrintYn(sTitle) == false)
            {
                return;
            }

            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04311, sTitle, dataGrid1.SelectedItems.Count), sTitle) == MessageBoxResult.No)
            {
                return;
            }

            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(Application.Current.MainWindow, "[출력차수]일괄변경중...", dataGrid1.SelectedItems.Count);

            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                DataRow detRow = drv.Row;
                rowIndx = m_dtTableDet.Rows.IndexOf(drv.Row);

                detRow["brinelix_print_type"] = Int32.Parse(cmbChangeBrinelixPrintType.SelectedValue.ToString());

                // Processing stops at the first line UpdateDetail rejects, and that line is rolled
                // back. Lines already processed keep the new type.
                if (UpdateDetail(detRow, "brinelix_print_type", rowIndx) == false)
                {
                    drv.Row.RejectChanges();
                    break;
                }
                dlg.Increase();
            }

            dlg.Close();
        }

        private bool IsValidChangePrintYn(string _sTitle)
        {
            // Empty lines are deleted first, so only real lines and the entry row remain.
            m_dbDet.DeleteAllEmptyRows(m_dtTableDet);

            if (m_dtTableDet == null || m_dtTableDet.Rows.Count <= 1)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04308, _sTitle);
                return false;
            }

            if (CheckEditable(0, true, true) == false)
            {
                return false;
            }

            int newRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04308, _sTitle);
                return false;
            }

            // A selection holding only the entry row counts as no selection.
            if (dataGrid1.SelectedItems.Count == 1 && dataGrid1.GetSelectedRowHandles()[0] == newRowHandle)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04308, _sTitle);
                return false;
            }

            // The entry row is unselected, so it is never processed.
            dataGrid1.UnselectItem(newRowHandle);

            return true;
        }

        //컨트롤확장시 그리드 및 사이드패널 넓이 조정.
        private void ExpanderPannel()
        {
            // The form setting expander1 chooses between two fixed widths for the master area and
            // the side panel.
            if (bool.Parse(m_cfgForm.GetValue("expander1", false.ToString())))
            {
                gridColMst.Width = new GridLength(744);
                gridColPan1.Width = new GridLength(240);
            }
            else
            {
                gridColMst.Width = new GridLength(544);
                gridColPan1.Width = new GridLength(180);
            }
        }
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
            ExpanderPannel();
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
            ExpanderPannel();
        }

        private double GetProductSetStock(int _ocode, int _scode, int _pcode)
        {
            // Counts how many complete sets the stock allows, as the smallest floor(stock/child
            // qty) over the children. Example: needing 2 with 7 in stock gives 3, and needing 1
            // with 5 gives 5, so the result is 3.
            double dbMinSetQty = double.MaxValue;
            string query = "SELECT ps.child_pcode, ps.child_seq, ps.child_qty, IFNULL(SUM(sc.qty), 0) as stock_current_qty";
            query += " FROM product_set ps";
            // The left join keeps children with no stock_current row at this office and
            // storehouse, so such a child counts as zero stock and lowers the minimum.
            query += $" LEFT JOIN stock_current sc ON ps.child_pcode = sc.pcode AND sc.ocode = {_ocode} AND sc.scode = {_scode}";
            query += $" WHERE ps.parent_pcode = {_pcode}";
            query += " GROUP BY ps.child_pcode, ps.child_seq, ps.child_qty";
            query += " ORDER BY ps.child_seq";
            
            var resultTable = GVar.Db.GetDataTable(query);

            foreach (DataRow row in resultTable.Rows)
            {
                double childQty = GMod.ConvertDbToDouble(row["child_qty"]);
                double stockCurrentQty = GMod.ConvertDbToDouble(row["stock_current_qty"]);

                // A child quantity of zero or less makes the whole set count 0.
                if (childQty <= 0)
                {
                    dbMinSetQty = 0;
                    break;
                }

                // Negative stock counts as 0.
                if (stockCurrentQty < 0)
                {
                    stockCurrentQty = 0;
                }

                double setCandidate = Math.Floor(stockCurrentQty / childQty);

                if (setCandidate < dbMinSetQty)
                {
                    dbMinSetQty = setCandidate;
                }
            }

            // No rows means the product has no children; the sentinel is turned into 0
            // so that double.MaxValue never reaches the caller.
            if (dbMinSetQty == double.MaxValue)
            {
                dbMinSetQty = 0;
            }

            return Math.Round(dbMinSetQty, 0);
        }

        // 컬럼 검색
        private void FindAndFocusRow(string searchText, string columnName)
        {
            // The search resumes after the last match and wraps to the top. Example: with 10
            // visible rows and the last match at 4, it scans 5–9 and then 0–4.
            int startRowIndex = _lastFoundRowIndex + 1;

            // 다음 행부터 검색 시작
            for (int rowIndex = startRowIndex; rowIndex < dataGrid1.VisibleRowCount; rowIndex++)
            {
                if (FindRowAndFocus(rowIndex, searchText, columnName))
                    return;  // 해당 행을 찾았으면 함수 종료
            }

            // 끝까지 도달했으면 처처음부터 다시 검색
            for (int rowIndex = 0; rowIndex < startRowIndex; rowIndex++)
            {
                if (FindRowAndFocus(rowIndex, searchText, columnName))
                    return;  // 해당 행을 찾았으면 함수 종료
            }
        }

        private bool FindRowAndFocus(int rowIndex, string searchText, string columnName)
        {
            var cellValue = dataGrid1.GetCellValue(dataGrid1.GetRowHandleByVisibleIndex(rowIndex), columnName);
            // The match is a case-sensitive substring test on the cell's text.
            if (cellValue != null && cellValue.ToString().Contains(searchText))
            {
                // The selection is cleared, the match is remembered for the next search, and focus
                // and scrolling move to that row and column.
                dataGrid1.SelectedItems.Clear();
                _lastFoundRowIndex = rowIndex;

                // DataGrid에서 해당 행으로 포커스 이동
                dataGrid1.View.FocusedRowHandle = dataGrid1.GetRowHandleByVisibleIndex(rowIndex);
                dataGrid1.View.ScrollIntoView(dataGrid1.View.FocusedRowHandle);

                // 컬럼 포커스도 설정 (optional)
                dataGrid1.CurrentColumn = dataGrid1.Columns[columnName];

                return true;
            }
            return false;
        }

        private void GetLoadProdPlace()
        {
            string query = string.Empty;
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

            // Every line's product code goes into an IN list, so one query fetches all places.
            var productCodes = m_dtTableDet.AsEnumerable()
            .Where(r => r["pcode"] != DBNull.Value)
            .Select(r => r["pcode"].ToString())
            .ToList();

            strBuilder.Clear();
            strBuilder.Append("SELECT c.code, c.comp_name, s.name AS sname, pl.loadplace, c.scode, pl.pcode");
            strBuilder.Append(" FROM customers AS c");
            strBuilder.Append(" INNER JOIN storehouses AS s ON c.scode = s.code");
            strBuilder.Append(" INNER JOIN product_loadplace AS pl ON c.scode = pl.scode");
            strBuilder.Append(" INNER JOIN product_m AS p ON pl.pcode = p.code");
            strBuilder.Append(" WHERE");

            // The customer is taken from the loaded master row when one exists, otherwise from the
            // customer box.
            if (m_dtTableMst != null && m_dtTableMst.Rows.Count > 0)
            {
                strBuilder.AppendFormat(" c.code = {0}", m_dtTableMst.Rows[0]["ccode"].ToString());
            }
            else
            {
                strBuilder.AppendFormat(" c.code = {0}", fbCustomer.Code);
            }
            strBuilder.Append(" AND c.ocode = pl.ocode");

            if (productCodes.Count > 0)
            {
                strBuilder.AppendFormat(" AND p.code in ({0})", string.Join(",", productCodes));
            }
            query = strBuilder.ToString();

            m_dtCustomerLoadPlace = GVar.Db.GetDataTable(query);
            if (m_dtCustomerLoadPlace != null && m_dtCustomerLoadPlace.Rows.Count > 0)
            {
                // Only the first place per product is kept, and each line with that product gets
                // it.
                var priceDictionary = m_dtCustomerLoadPlace.AsEnumerable()
                .Where(r => r["pcode"] != DBNull.Value)
                .GroupBy(r => r["pcode"].ToString())
                .ToDictionary(g => g.Key, g => g.First()["loadplace"]);

                foreach (DataRow detailRow in m_dtTableDet.Rows)
                {
                    if (detailRow["pcode"] != DBNull.Value)
                    {
                        string pcode = detailRow["pcode"].ToString();
                        object loadPlace;
                        if (priceDictionary.TryGetValue(pcode, out loadPlace))
                        {
                            detailRow["loadplace"] = loadPlace;
                        }
                    }
                }
            }
        }

        double GetRemainingSettlementBalance(DateTime _balanceBaseDate, DateTime _baseDate)
        {
            // Only these two database users are computed; others get 0.
            if (!GVar.Db.DbUser.Equals("demo_test") && !GVar.Db.DbUser.Equals("demo_user01"))
                return 0;

            if (m_dtRowCust == null)
                return 0;

            int nCcode = GMod.ConvertToInt(m_dtRowCust["code"]);
            if (nCcode <= 0)
                return 0;

            // The balance is taken as of the given date, normally the previous month's end.
            double dblBalanceAmt = CustomersTable.GetCurnBalance(GVar.Db, nCcode, BizMode.SALE, _balanceBaseDate);
            dblBalanceAmt = Math.Round(dblBalanceAmt, GVar.ConfigDB.OptAmtDecNum);

            if (dblBalanceAmt <= 0)
                return 0;

            DateTime nPeriodStartDate = _balanceBaseDate.AddDays(1);
            string strQuery = string.Empty;
            strQuery = "SELECT IFNULL(SUM(a.amount + a.dc + a.usepoint), 0) AS recv_amt";
            strQuery += " FROM receive AS a";
            strQuery += " WHERE a.ccode = " + nCcode.ToString();
            // Receipts, discounts and used points from the next day through _baseDate are
            // subtracted. Example: 500000 less 200000 gives 300000, and never less than 0.
            strQuery += " AND a.dealdate BETWEEN '" + nPeriodStartDate.ToString("yyyy-MM-dd") + "' AND '" + _baseDate.ToString("yyyy-MM-dd") + "'";

            DataTable nTable = GVar.Db.GetDataTable(strQuery, true, false);
            double dblRecvAmt = 0;
            if (nTable != null && nTable.Rows.Count > 0)
                dblRecvAmt = GMod.ConvertToDouble(nTable.Rows[0]["recv_amt"]);

            double dblRemainAmt = dblBalanceAmt - dblRecvAmt;
            if (dblRemainAmt < 0)
                dblRemainAmt = 0;

            return Math.Round(dblRemainAmt, GVar.ConfigDB.OptAmtDecNum);
        }

        private void cmbMultiPrice_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Changes from nothing or to nothing, and changes with no customer, are ignored.
            if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0) return;
            if (fbCustomer.Code == string.Empty) return;

            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04337, ((KeyValuePair<int, string>)e.AddedItems[0]).Value), Properties.Resources.Str04334, false) == MessageBoxResult.No) {
                // On No, the old item is restored with the handler detached, so restoring does not
                // prompt again.
                cmbMultiPrice.SelectionChanged -= cmbMultiPrice_SelectionChanged;
                cmbMultiPrice.SelectedItem = e.RemovedItems[0];
                cmbMultiPrice.SelectionChanged += cmbMultiPrice_SelectionChanged;
                return;
            }
            string columnName;
            if (m_bizMode == BizMode.BUY) columnName = "buy_price_no"; else columnName = "sale_price_no";
            // On Yes, the selected index is saved as the customer's price number for the mode, and
            // the change is logged.
            GVar.Db.ExecuteNonQuery("UPDATE customers SET {0} = {1} WHERE code = {2}", columnName, cmbMultiPrice.SelectedIndex, fbCustomer.GetCodeToInt(0));
            if (m_bizMode == BizMode.BUY) CustomersTable.WriteUpdatedLogRow("매입다중단가", e.RemovedItems[0].ToString(), cmbMultiPrice.SelectedItem.ToString(), fbCustomer.Code, "전표등록_콤보박스수정");
            else CustomersTable.WriteUpdatedLogRow("매출다중단가", e.RemovedItems[0].ToString(), cmbMultiPrice.SelectedItem.ToString(), fbCustomer.Code, "전표등록_콤보박스수정");
        }

        private void cmbVattype_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ComboBox cmb = sender as ComboBox;
            // The flag is false when the change was made with the dropdown open. DropDownClosed
            // then skips its own recalculation.
            m_bHandleCmbVattype = !cmb.IsDropDownOpen;
            if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0) return;
            if (fbCustomer.Code == string.Empty) return;

            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04332, ((ComboBoxItem)e.AddedItems[0]).Content.ToString()), Properties.Resources.Str04067, false) == MessageBoxResult.No) {
                cmbVattype.SelectionChanged -= cmbVattype_SelectionChanged;
                cmbVattype.SelectedItem = e.RemovedItems[0];
                cmbVattype.SelectionChanged += cmbVattype_SelectionChanged;
                return;
            }
            GVar.Db.ExecuteNonQuery("UPDATE customers SET vattype = {0} WHERE code = {1}", cmbVattype.SelectedIndex, fbCustomer.GetCodeToInt(0));
            // ComboBoxItem.ToString gives "type: content", so the text after ':' is logged. A
            // logging failure only shows a message.
            try { CustomersTable.WriteUpdatedLogRow("부가세구분", e.RemovedItems[0].ToString().Split(':')[1].Trim(), cmbVattype.SelectedItem.ToString().Split(':')[1].Trim(), fbCustomer.Code, "전표등록_콤보박스수정"); } catch (Exception) { MsgBox.ShowInformation("거래처 수정로그 작성에 실패하였습니다.", ""); }
            // The new type is applied to selected lines without asking again.
            reCalcVat(false);
        }

        private void cmbVattype_DropDownClosed(object sender, EventArgs e) {
            if (!m_bHandleCmbVattype) {
                m_bHandleCmbVattype = true;
                return;
            }
            if (fbCustomer.Code == string.Empty) return;
            // Closing the dropdown without choosing asks first, then reapplies the current type to
            // the selected lines.
            reCalcVat(true);
        }

        private bool UpdateMasterGCodeAll(DataRow _dtRow) {
            // Nothing happens without real lines.
            if (m_dtTableDet == null) return true;
            if (m_dtTableDet.Rows.Count <= 1) return true;

            int gcode = (int)_dtRow["gcode"];
            string gCName = _dtRow["const_name"].ToString();
            int midx = (int)_dtRow["midx"];
            int seq = (int)_dtRow["seq"];
            DataRow dr_mst = m_dtTableMst.Rows.Find(midx);
            DataRow[] drFind = m_dtTableDet.Select(string.Format("midx = {0}", midx));
            // Every line of the same slip with a different gcode gets the edited line's code and
            // name.
            foreach (DataRow dr in drFind) {
                if ((int)dr["gcode"] != (int)_dtRow["gcode"]) {
                    dr["gcode"] = gcode;
                    dr["const_name"] = gCName;
                    dr["data_updater"] = GVar.LoginUser.UserCode;
                }
            }
            // If saving fails, the other modified saved lines are rolled back. The edited line
            // itself is left as it is.
            if (m_dbDet.UpdateAllRows(midx, "gcode", _dtRow) == false) {
                foreach (DataRow dr in drFind) {
                    if ((int)dr["seq"] > 0 && (int)dr["seq"] != seq && dr.RowState == DataRowState.Modified) {
                        dr.RejectChanges();
                    }
                }
                return false;
            }

            // On success, each changed line is stamped and accepted, and a saved master is
            // touched.
            foreach (DataRow dr in drFind) {
                if (dr.RowState == DataRowState.Modified) {
                    dr["data_updated"] = DateTime.Now;
                    dr.AcceptChanges();
                }
            }
            if (!m_isNewMaster) {
                UpdateMaster("data_updated");
            }
            return true;
        }

        
        private void col_udi_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                // Enter is handled here; the UDI list opens only in SALE mode.
                if(m_bizMode == BizMode.SALE)
                    LoadRenlevikUdiListWindow(null, true);
            }
        }

        /// <summary>
        /// 데이터 그리드의 셀값이 변경될때 발생하는 이벤트
        /// </summary>
        private void tableView1_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // Only the Renlevik addon reacts to these edits.
            if (GVar.ConfigDB.AddonRenlevik == false) return;
            
            DataRowView rowview = (DataRowView)e.Row;
            if (e.Column.FieldName == "isdiffdvyfg" && !String.IsNullOrEmpty(rowview["udi"].ToString()))
            {
                // Checking isdiffdvyfg on a line with a udi opens the delivery-place column and an
                // editor in it. Unchecking makes that column read-only again.
                if ((bool)e.Value)
                {
                    col_dvyfgPlaceBcncName.ReadOnly = false;
                    col_dvyfgPlaceBcncName.AllowEditing = DevExpress.Utils.DefaultBoolean.True;

                    dataGrid1.CurrentColumn = col_dvyfgPlaceBcncName;

                    this.tableView1.FocusedRowHandle = e.RowHandle;
                    if (tableView1.ActiveEditor == null)
                        this.tableView1.ShowEditor(true);
                }
                else
                {
                    col_dvyfgPlaceBcncName.ReadOnly = true;
                }
            }
            // Changing udi focuses that row.
            if (e.Column.FieldName == "udi" && e.OldValue != e.Value)
            {
                this.tableView1.FocusedRowHandle = e.RowHandle;
            }
            // QR코드 앞자리 01이 들어오면 일시적으로 영어로 변환
            if(e.Column.FieldName == "pname" && e.Value != null)
            {
                
                if (e.Value.Equals("(01)") || e.Value.Equals("01"))
                {
                    InputMethod.Current.ImeConversionMode = ImeConversionModeValues.Alphanumeric;
                
                }
            }
        }
        private void GridColumn_suplyFlagCode_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (GVar.ConfigDB.AddonRenlevik == false) return;

            String value = (e.Value == null) ? String.Empty : e.Value.ToString();

            DataRow row = ((DataRowView)e.Row).Row;
            // Return and discard lines (types 10, 11) cannot change their supply flag.
            if (Int32.Parse(row["slip_type"].ToString()) == 10 || Int32.Parse(row["slip_type"].ToString()) == 11)
            {
                MessageBox.Show("반품과 폐기는 공급 구분을 바꿀 수 없습니다..");
                dataGrid1.View.HideEditor();
                return;
            }
            // Values 2 and 3 are refused, as they belong to return and discard lines, and so is 5.
            if(value.Equals("2") || value.Equals("3"))
            {
                MessageBox.Show("반품과 폐기는 선택할 수 없습니다.");
                dataGrid1.View.HideEditor();
                return;
            }
            if (value.Equals("5"))
            {
                MessageBox.Show("회수기능은 지원예정입니다.");
                dataGrid1.View.HideEditor();
                return;
            }
        }

        private void RefreshRowRenlevikSuply(System.Data.DataRow _dtRow)
        {
            //udi 조회
            string selectComure = string.Format("SELECT MIN(udi) AS udi, COUNT(udi_seq) - 1 AS udi_count FROM sale_d_udi WHERE midx = {0} AND seq = {1}",
                                                _dtRow["midx"],
                                                _dtRow["seq"]);

            // The query aggregates every UDI entry of the line into a single row, which is
            // returned even when no entry exists.
            System.Data.DataRow UdiReadrow = GVar.Db.GetDataRow(selectComure);
            if (UdiReadrow == null) return;

            // udi_count is COUNT−1. So 0 means one UDI, shown as is; -1 means none, shown as
            // empty; larger values show "first 외 n 건". Example: 3 UDIs give "first 외 2 건".
            if (UdiReadrow["udi_count"].ToString().Equals("0"))
            {
                _dtRow["mdeqsuply"] = UdiReadrow["udi"];
            }
            else if (UdiReadrow["udi_count"].ToString().Equals("-1"))
            {
                _dtRow["mdeqsuply"] = "";
            }
            else
            {
                _dtRow["mdeqsuply"] = UdiReadrow["udi"]?.ToString() + " 외 " + UdiReadrow["udi_count"]?.ToString() + " 건";
            }
            // In BUY mode with a DI set, m_modmdeq's DI is updated to this product's DI, and its
            // result goes into the focused row's udi cell.
            if (m_bizMode == BizMode.BUY && !m_modmdeq.m_UDI_Di.Equals(""))
            {
                selectComure = string.Format("SELECT udi_di FROM product_m WHERE code = {0}", _dtRow["pcode"]);
                string UDI_DI = GVar.Db.ExecuteScalar(selectComure, false);
                if (!m_modmdeq.m_UDI_Di.Equals(UDI_DI))
                    m_modmdeq.m_UDI_Di = UDI_DI;

                dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_udi, m_modmdeq.m_result);
            }

            // The display values are accepted and are not left as pending changes.
            _dtRow.AcceptChanges();
        }

        private void reCalcVat(bool _isAsk) {
            if (m_dtTableDet == null) return;
            if (m_dtTableDet.Rows.Count <= 1) return;

            // The entry row and other empty rows are unselected before counting the selection.
            int mLast_row_hd = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);//빈칸 선택 막기
            dataGrid1.UnselectItem(mLast_row_hd);
            m_dbDet.UnSelectEmptyRows(m_dtTableDet, dataGrid1);

            if (dataGrid1.SelectedItems.Count == 0) return;

            if (_isAsk && MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04335, ((ComboBoxItem)cmbVattype.SelectedItem).Content.ToString()), Properties.Resources.Str04333, false) == MessageBoxResult.No) return;

            // Nothing is recalculated unless the slip is editable.
            if (!CheckEditable(0)) return;

            foreach (DataRowView drv in dataGrid1.SelectedItems) {
                int rowIndex = m_dtTableDet.Rows.IndexOf(drv.Row);
                // Each selected line is updated under "c.vattype". The first failure rolls that
                // line back and stops.
                if (!UpdateDetail(drv.Row, "c.vattype", rowIndex)) {
                    m_dtTableDet.Rows[rowIndex].RejectChanges();
                    return;
                }
            }

            // One slip on this screen: its master is touched once.
            if (!m_isNewMaster) UpdateMaster("data_updated");
            dataGrid1.UnselectAll();
            // Only the focused line stays selected afterwards.
            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
            System.Windows.MessageBox.Show(Properties.Resources.Str04069);
            dataGrid1.View.Focus();
        }

        private void RefreshCustomerInfo(int _customerCode, bool _isClearDetail = false, bool _isShowWin = false) {
            // Clearing first also releases the previous customer's lock. A code of zero or less
            // only refreshes the balance.
            ClearCustomerInfo(_isClearDetail);
            if (_customerCode <= 0) { RefreshBalance(); return; }
            StringBuilder sb = new StringBuilder();
            sb.Append("select c.code, c.comp_alias, c.charge_code, c.charge_code2, c.ceo_name, c.comp_sn, c.telno, c.hpno, c.faxno, c.tradestop_yn, c.vattype, c.limit_amt, c.limit_amt_off_yn, LEFT(c.memo, 1) AS `memo`");

            // price_no, dcrate and cur_baln come from buy or sale columns, depending on the mode.
            if (m_bizMode == BizMode.BUY) sb.Append(", c.buy_price_no AS price_no, c.buy_dcrate AS dcrate, c.cur_arrear AS cur_baln"); else sb.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate, c.cur_recvbl AS cur_baln");
            // cur_bal is the net balance, with its sign set by mode. Example in SALE: 300000
            // receivable less 100000 payable gives 200000.
            if (m_bizMode == BizMode.SALE) sb.Append(", c.cur_recvbl - c.cur_arrear AS cur_bal "); else sb.Append(", c.cur_arrear - c.cur_recvbl AS cur_bal ");
            sb.Append(", c.biztype ");

            if (GVar.ConfigDB.AddonCp2201Yn) sb.Append(", c.memo as memo_real");
            sb.Append(", c.addr_m, c.addr_d, c.biz_status, c.biz_item, c.comp_name");
            sb.Append(", e1.name AS charge_name");
            if (GVar.ConfigDB.AddonRenlevik) sb.Append(", c.bcnccode, c.bcnccobdetailname, c.bcnccobflagcodenm, c.suplytypecode");
            sb.Append(", c.ocode, c.custshare");
            if (GVar.ConfigDB.AddonAnimalTrace) sb.Append(", c.animal_type");
            if (GVar.ConfigDB.AddonHanForYu) sb.Append(", c.han_deposit_amt");
            if (GVar.ConfigDB.AddonSionsa8904) sb.Append(", cc1.name AS cust_cate_name");
         if (GVar.ConfigDB.AddonModuSign) {
            sb.Append(", IFNULL(c.ms_doc_id, '') AS ms_doc_id");
            sb.Append(", IFNULL(c.ms_doc_status, '') AS ms_doc_status");
         }
         if (GVar.ConfigDB.AddonBrinelix1937Yn) sb.Append(", c.brinelix_temp_allow");
            sb.Append(" from customers c");
            // The inner joins drop a customer whose charge code, or category with AddonSionsa8904,
            // has no match. The method then returns with the screen cleared.
            sb.Append(" inner join employees e1 on c.charge_code = e1.code");
            if (GVar.ConfigDB.AddonSionsa8904) sb.Append(" inner join customer_category cc1 on c.cust_cate_code = cc1.code");
            sb.AppendFormat(" where c.code = {0}", _customerCode);

            DataTable tableInfo = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (tableInfo == null || tableInfo.Rows.Count == 0) return;
            m_dtRowCust = tableInfo.Rows[0];
            if (GVar.ConfigDB.AddonMarsaYn) {
                m_DoNewSlipNo = true;
                cmbOffice.SelectedValue = (int)m_dtRowCust["ocode"];
                m_DoNewSlipNo = false;
                SetOfficeSel();
            }

            txtCeoName.Text = m_dtRowCust["ceo_name"].ToString();
            txtTelNo1.Text = m_dtRowCust["telno"].ToString();
            txtHpNo.Text = m_dtRowCust["hpno"].ToString();
            txtFaxNo.Text = m_dtRowCust["faxno"].ToString();
            // ClearCustomerInfo set both combos to -1 first, so these assignments carry no removed
            // item, and the handlers return without prompting or writing.
            cmbVattype.SelectedIndex = Convert.ToInt32(m_dtRowCust["vattype"]);
            fbEmployee.SetTextCode(m_dtRowCust["charge_code"], m_dtRowCust["charge_name"]);
            cmbMultiPrice.SelectedIndex = (int)m_dtRowCust["price_no"];
            txtDcRate.Text = m_dtRowCust["dcrate"].ToString();
            txtBusinessNo.Visibility = Visibility.Visible;
            txtBusinessNo.Content = string.Format(Properties.Resources.Str09282, m_dtRowCust["comp_sn"].ToString());
            txtCustAddr.Visibility = Visibility.Visible;
            txtCustAddr.Content = string.Format(Properties.Resources.Str10186, m_dtRowCust["addr_m"].ToString() + " " + m_dtRowCust["addr_d"].ToString());

            if (GVar.ConfigDB.AddonSionsa8904) {
                txtCustCategory1.Visibility = Visibility.Visible;
                txtCustCategory1.Content = string.Format("분류1 : {0}", m_dtRowCust["cust_cate_name"]);
            }

            EnabledCustomerInfo(true);

            if (m_dtRowCust["biztype"].ToString() == "2" && m_cfgForm.GetValue("현상계잔액보기", "False") == "True")
            {
                if (m_bizMode == BizMode.BUY)
                {
                    lblBalanceCaption.Content = Properties.Resources.Str04208 + "(" + Properties.Resources.Str01714 + ")";
                }
                else
                {
                    lblBalanceCaption.Content = Properties.Resources.Str01049 + "(" + Properties.Resources.Str01714 + "):";
                }
            }
            else
            {
                if (m_bizMode == BizMode.BUY)
                {
                    lblBalanceCaption.Content = Properties.Resources.Str04208;
                }
                else
                {
                    lblBalanceCaption.Content = Properties.Resources.Str00098;
                }
            }

            {
                // With OptRealBalanceYn the balance comes from RepairListTable; otherwise it is
                // cur_baln. m_cur_bal is kept for RefreshBalance.
                double dCpBala = GVar.ConfigDB.OptRealBalanceYn ? RepairListTable.LastValue(_customerCode, m_bizMode, -1) : (double)m_dtRowCust["cur_baln"];
                dCpBala = Math.Round(dCpBala, GVar.ConfigDB.OptAmtDecNum);
                m_cur_bal = (double)m_dtRowCust["cur_bal"];
                if (m_dtRowCust["biztype"].ToString() == "2" && m_cfgForm.GetValue("현상계잔액보기", "False") == "True")
                {
                    txtBalance.Content = string.Format("{0:#,##0.#####}({1:#,##0.#####})", dCpBala, m_cur_bal);
                }
                else
                {
                    txtBalance.Content = string.Format("{0:#,##0.#####}", dCpBala);
                }
            }

            SetIndicateCustMemo(m_dtRowCust["memo"].ToString() != string.Empty);
            RefreshCustomerMemoWindow(_isShowWin, _customerCode, m_dtRowCust["comp_alias"].ToString());
            // The copy button, disabled by ClearCustomerInfo, is enabled again only when several
            // offices exist and a linked office is found.
            if (OfficesTable.GetCountAll(GVar.Db, false) > 1) {
                int fromOcode, toOcode;
                string toOname;
                if (GVar.ConfigDB.AddonMarsaYn) {
                    if (SaleOfficeCopy2Dialog.GetLinkOCode(GVar.Db, m_bizMode, (int)cmbOffice.SelectedValue, _customerCode, out fromOcode, out toOcode, out toOname)) btnCopyToOffie.IsEnabled = true;
                } else {
                    if (SaleOfficeCopy2Dialog.GetLinkOCode(GVar.Db, m_bizMode, GVar.LoginUser.OfficeCode, _customerCode, out fromOcode, out toOcode, out toOname)) btnCopyToOffie.IsEnabled = true;
                }
            }
            fbProduct.IsEnabled = true;
            fbProduct.ClearTextAndCode();
            // The cast must match the find window type fbProduct was set up for; the same PC
            // settings choose it here.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"))) {//코파스는 약식으로 인풋값이 다르다.
                ProductDalvazoFindWindow.Params po = (ProductDalvazoFindWindow.Params) fbProduct.Parms;   //코파스상품창용   
                po.Ccode = fbCustomer.GetCodeToInt(0);
                if (GVar.ConfigDB.AddonMarsaYn) po.Ocode = (int)cmbOffice.SelectedValue;
                else if (m_dtRowCust == null) po.Ocode = GVar.LoginUser.OfficeCode;
                else po.Ocode = (int)m_dtRowCust["ocode"];
            } else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"))) {
                ProductFindWindow.Params po = (ProductFindWindow.Params)fbProduct.Parms;
                po.Ccode = fbCustomer.GetCodeToInt(0);
                if (GVar.ConfigDB.AddonMarsaYn) po.Ocode = (int)cmbOffice.SelectedValue;
                else if (m_dtRowCust == null) po.Ocode = GVar.LoginUser.OfficeCode;
                else po.Ocode = (int)m_dtRowCust["ocode"];
            } else {
                ProductInformalFindWindow.Params po = (ProductInformalFindWindow.Params) fbProduct.Parms;
                po.Ccode = fbCustomer.GetCodeToInt(0);
                if (GVar.ConfigDB.AddonMarsaYn) po.Ocode = (int)cmbOffice.SelectedValue;
                else if (m_dtRowCust == null) po.Ocode = GVar.LoginUser.OfficeCode;
                else po.Ocode = (int)m_dtRowCust["ocode"];
            }
            if (ucSaleCustomerInfoPanel != null) ucSaleCustomerInfoPanel.ChangeCustomer(_customerCode.ToString(), m_dtRowCust["comp_alias"].ToString());
            if (GVar.ConfigDB.AddonCp2201Yn) txtMemo_Cp2201.Text = m_dtRowCust["memo_real"].ToString();

            // Renlevik sale lines with supply type -1 take the customer's type, and the whole
            // table is then accepted.
            if (GVar.ConfigDB.AddonRenlevik && m_bizMode == BizMode.SALE && m_dtTableDet != null) {
                for (int i = 0; i < m_dtTableDet.Rows.Count; i++) {
                    if (m_dtTableDet.Rows[i]["suplyTypeCode"].ToString() == "-1") {
                        m_dtTableDet.Rows[i]["suplyTypeCode"] = m_dtRowCust["suplyTypeCode"];
                    }
                }
                m_dtTableDet.AcceptChanges();
            }
            // The lock is acquired last, because CustLockAcqurie reads the code from m_dtRowCust.
            CustLockAcqurie();
        }

        private void ClearCustomerInfo(bool _isClearDetail) {
            // The lock is released before m_dtRowCust is cleared, since the release reads the code
            // from it.
            CustReleaseLock();
            EnabledCustomerInfo(false);
            m_dtRowCust = null;
            txtCeoName.Text = string.Empty;
            txtTelNo1.Text = string.Empty;
            txtHpNo.Text = string.Empty;
            txtFaxNo.Text = string.Empty;
            SetIndicateCustMemo(false);
            cmbVattype.SelectedIndex = -1;
            fbEmployee.Text = string.Empty;
            cmbMultiPrice.SelectedIndex = -1;
            txtDcRate.Text = "0";
            txtBalance.Content = string.Empty;
            txtPreBala.Content = string.Empty;
            if (GVar.ConfigDB.AddonCp2201Yn) txtMemo_Cp2201.Text = string.Empty;
            ClearTotProfit();
            if (_isClearDetail && m_dtTableDet != null) m_dtTableDet.Clear();
            btnCopyToOffie.IsEnabled = false;
            txtBusinessNo.Visibility = Visibility.Hidden;
            txtCustAddr.Visibility = Visibility.Hidden;
            txtRemarks.Text = string.Empty;

            if (GVar.ConfigDB.AddonSionsa8904) {
                txtCustCategory1.Visibility = Visibility.Hidden;
            }
        }

        public void RefreshBalance() {
            // With no customer and the setting 전체거래처집계생략 on (the default), no total is shown.
            if (fbCustomer.Code == string.Empty && m_cfgForm.GetValue("전체거래처집계생략", "True") == "True") return;
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT");
            if (m_bizMode == BizMode.BUY) sb.Append(" SUM(c.cur_arrear) AS cur_baln"); else sb.Append(" SUM(c.cur_recvbl) AS cur_baln");
            sb.Append(" FROM customers c");
            // The sum covers one customer, or every customer of the office when none is chosen.
            if (fbCustomer.Code != string.Empty) sb.AppendFormat(" WHERE c.code = {0}", fbCustomer.GetCodeToInt()); else if (GVar.ConfigDB.AddonMarsaYn) sb.AppendFormat(" WHERE c.ocode = {0}", (int)cmbOffice.SelectedValue); else sb.AppendFormat(" WHERE c.ocode = {0}", GVar.LoginUser.OfficeCode);

            object balance = GVar.Db.ExecuteScalarObject(sb.ToString());
            if (balance == null || balance == DBNull.Value) return;
            double dCpBala = 0;
            if (fbCustomer.Code != string.Empty) {
                dCpBala = GVar.ConfigDB.OptRealBalanceYn ? RepairListTable.LastValue(fbCustomer.GetCodeToInt(0), m_bizMode, -1) : (double)balance;
                dCpBala = Math.Round(dCpBala, GVar.ConfigDB.OptAmtDecNum);
                if (m_dtRowCust["biztype"].ToString() == "2" && m_cfgForm.GetValue("현상계잔액보기", "False") == "True") {
                    txtBalance.Content = string.Format("{0:#,##0.#####}({1:#,##0.#####})", dCpBala, m_cur_bal);
                } else {
                    txtBalance.Content = string.Format("{0:#,##0.#####}", dCpBala);
                }
                // The customer's cached balance is updated, so later credit checks use it.
                if (m_dtRowCust != null) m_dtRowCust["cur_baln"] = dCpBala;
            } else {
                dCpBala = Math.Round((double)balance, GVar.ConfigDB.OptAmtDecNum);
                txtBalance.Content = string.Format("{0:#,##0.#####}", dCpBala);
            }
        }

        private void EnabledCustomerInfo(bool _isEnabled) {
            // The VAT combo stays disabled without customer-edit permission or when the config
            // fixes the type. Otherwise it follows _isEnabled.
            if (!GVar.Auth.GetValue("CustomersManageUC", AuthorityType.INPUT, false, true)) { cmbVattype.IsEnabled = false; } else if (GVar.ConfigDB.GetValue("부가세구분고정", "0").ToString() == "1") { cmbVattype.IsEnabled = false; } else cmbVattype.IsEnabled = _isEnabled;
            fbEmployee.IsEnabled = _isEnabled;
            cmbMultiPrice.IsEnabled = _isEnabled;
        }
    }
}
