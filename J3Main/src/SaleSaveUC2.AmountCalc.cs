using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using J3Main.DbObject;
using MjLib;
using MjWpfControls;
using J3Main.Properties;
using System.Windows.Input;
using System.Windows.Media;
using MjWpfForms;
using J3Main.UserControls;
using MjWpfForms.ZipCode;
using System.Windows;
using System.Windows.Controls;


namespace J3Main
{
	/// <summary>
	/// 판매할떄 상품을 저장할 폼
	/// </summary>
	public partial class SaleSaveUC2 : MdiChildCommon
	{
		/// <summary>
		/// 수량과 단가를 합계를 변경할때 처리
		/// </summary>
		/// <returns></returns>
		private bool CellValueChanged_QtyOrPrice(DataRow _dtRow, string _columnName)
		{
			int iOcode = GVar.LoginUser.OfficeCode; //판매사업장

			// When this becomes true, a qty edit keeps the row's existing total and derives price,
			// supply and VAT back from it (the else branch below). It is set only when
			// AddonMarsaYn is on, the changed column is "qty", and the form setting stored under
			// that key reads "True". Otherwise the amounts are recomputed forward from qty ×
			// price.
			bool bFlag = false; //수정 (수량 >> 단가)

			if (GVar.ConfigDB.AddonMarsaYn)
			{
				if (_columnName == "qty")
				{
					bFlag = (m_cfgForm.GetValue("수정특수기능사용", "False") == "True");
				}

				// Under AddonMarsaYn the office used for the multi-price and event-discount
				// lookups comes from the office combo's selected value. Otherwise it stays the
				// login office unless m_bUniqueYn substitutes m_iOcode.
				iOcode = (int)cmbOffice.SelectedValue;
			}
			else
			{
				if (m_bUniqueYn) iOcode = m_iOcode;
			}

			if (!bFlag)
			{
				// These start at zero. When the row price is 0 the whole pricing block is skipped,
				// so sup_amt, vat, dc and tot_amt are all written back as 0.
				double dbSupAmt = 0;	// 공급가액
				double dbVAT = 0;		// VAT
				double dbTotAmt = 0;	// 합계액
				double dbBefDC = 0;		// D/C 튕기기전 D/C율
				string str689DcText = "";   //이벤트 D/C %
				double dbPrice = (double)_dtRow["price"];		// 단가
				DateTime dtSaleDate = (DateTime)_dtRow["dealdate"];	// 판매일자

				if (dbPrice != 0d)
				{
					int iCCode = fbCustomer.GetCodeToInt(0);			// 거래처코드
					int iPCode = (int)_dtRow["pcode"];		// 상품코드
					double dbQty = (double)_dtRow["qty"];       // 수량
                    double dbStampPrice = 0;

                    // In box-price mode the stamped amount is built from three parts rather than
                    // qty: box_qty × box_price, plus bowlpackqty × bowl_qty × price, plus pce_qty
                    // × price. For example 2 × 10000 + 6 × 1 × 500 + 3 × 500 = 24500, which is
                    // then rounded to OptAmtDecNum places.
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
						// Plain mode rounds qty × price away from zero, e.g. qty 3, price 1234.5
						// and 0 decimal places give 3703.5, which becomes 3704.
						dbStampPrice = Math.Round(dbQty * dbPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
					}

					
					// This first split applies no discount and uses the row's tax type and the VAT
					// mode from cmbVattype's index. Its outputs are the final amounts unless a
					// discount branch below overwrites them, and dbTotAmt is also passed into
					// GetAllDiscount.
					FnPrice.GetAmtVatTot(dbStampPrice,
											(TaxType)Convert.ToSByte(_dtRow["tax_type"]),
											(TaxCalculateType)this.cmbVattype.SelectedIndex,
											out dbSupAmt, out dbVAT, out dbTotAmt, 0d, m_bizMode);

					double dbSpecPrice = FnPrice.GetSpecialPrice(GVar.Db, iPCode, iCCode, m_bizMode, dtSaleDate, true);
					// True when the entered price equals the special price found for this product,
					// customer and sale date. GetAllDiscount receives it as an input.
					bool bDbPriceChangeN = (dbPrice == dbSpecPrice);

					double dbMultiPrice = 0;
					bool bMultiPriceYN = false;
					bool bPosPrice = false;
					// Products listed in m_iTmpPcode skip the tier lookup and count as matching
					// their multi price. For other products the POS flag is raised when the
					// current customer's code equals the POS base customer code.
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
					// True when the entered price equals the tier price chosen by cmbMultiPrice's
					// index. It is passed to GetAllDiscount alongside bDbPriceChangeN.
					bMultiPriceYN = (dbPrice == dbMultiPrice);

					// In HanForYu sale mode the event discount replaces the general discount
					// chain. A non-zero event rate re-stamps the amount from qty × price, even in
					// box-price mode, and splits it again with the rate under BizMode.BOTH. The
					// event label is written to han_eventdc_name further down.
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
						double dbTmp = FnPrice.GetAllDiscount(GVar.Db, m_bizMode, dtSaleDate, iCCode, iPCode, System.Convert.ToDouble(txtDcRate.Text), dbQty, (double)_dtRow["price"], bDbPriceChangeN, dbTotAmt, out bNewSePriceYN, bMultiPriceYN);
						if (bNewSePriceYN == true)
						{
							string str = "할인금액이 존재합니다. 할인 적용하시겠습니까?";
							// The new price is offered only when the price column was edited and
							// the value is positive. If the user answers No, or the edit came from
							// another column, the undiscounted amounts from the first split stay
							// and dc remains 0.
							if (_columnName == "price" && dbTmp > 0)
							{
								if (MsgBox.ShowYesNo(str, "할인적용") == MessageBoxResult.Yes)
								{
									dbPrice = dbTmp;
									dbStampPrice = Math.Round(dbQty * dbPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
									FnPrice.GetAmtVatTot(dbStampPrice,
															(TaxType)Convert.ToSByte(_dtRow["tax_type"]),
															(TaxCalculateType)this.cmbVattype.SelectedIndex,
															out dbSupAmt, out dbVAT, out dbTotAmt, 0d, BizMode.BOTH);

									// The accepted price replaces the typed price in the row, so
									// the grid shows the discounted unit price while dc stays 0.
									_dtRow["price"] = dbPrice;
									bNewSpecialPriceYN = false;
								}
							}
						}
						else
						{
							// A non-zero rate re-splits the same stamped amount with the rate
							// applied. A zero rate keeps the undiscounted figures from the first
							// split.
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

				// The dc column receives the applied rate, or 0 when no rate applied or a new
				// price was accepted instead.
				_dtRow["sup_amt"] = dbSupAmt;
				_dtRow["vat"] = dbVAT;
				_dtRow["dc"] = dbBefDC;
				_dtRow["tot_amt"] = dbTotAmt;

				if (GVar.ConfigDB.AddonHanForYu && m_bizMode == BizMode.SALE)
				{
					_dtRow["han_eventdc_name"] = str689DcText;
				}
			}
			else
			{
				// Reverse path: the stored total stays fixed, and price, supply and VAT are
				// derived from it and qty. This is the same calculation that
				// CellValueChanged_Total performs.
				double dbQty = (double)_dtRow["qty"];			// 수량
                double dbTotAmt = (double)_dtRow["tot_amt"];	// 합계액


                double dbPrice = 0;			// 단가
				double dbSupAmt = 0;	// 공급가액
				double dbVAT = 0;		// VAT

				int iPCode = (int)_dtRow["pcode"];		// 상품코드

				// An existing discount rate is cleared so the derived price already reflects the
				// kept total and is not discounted a second time.
				double stampDc = (double)_dtRow["dc"];
				if (stampDc != 0)
				{
					_dtRow["dc"] = 0;
				}

				TaxType curTax = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
				TaxCalculateType taxCal = (TaxCalculateType)this.cmbVattype.SelectedIndex;				

				FnPrice.GetPriceAmtVatByTotal(dbTotAmt, dbQty, curTax, taxCal, out dbPrice, out dbSupAmt, out dbVAT);

				_dtRow["price"] = dbPrice;
				_dtRow["sup_amt"] = dbSupAmt;
				_dtRow["vat"] = dbVAT;

                // box_price follows the derived unit price. It is price × packqty rounded (e.g.
                // 1250 × 12 = 15000), or the unit price itself when packqty is 0 or less.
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
			// This handler has no rejecting path and always reports true.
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
			 
			// When the supply/VAT lock setting is on, the edit is refused with a message and false
			// is returned.
			if (m_cfgForm.GetValue("부가세_공급가액잠금", "False") == "True")
			{
				MsgBox.ShowInformation(Properties.Resources.Str10162);
				return false;
			}

			//공급가액이 변경되지 않는다면
			if ((double)_dtRow["price"] == 0)
			{
				// Row price is 0 here, so the typed sup_amt is run through the same tax split that
				// forward pricing uses, giving supply, VAT and total.
				TaxType curTax = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
				TaxCalculateType taxCal = (TaxCalculateType)this.cmbVattype.SelectedIndex;

				double dbInSupAmt = (double)_dtRow["sup_amt"];
				FnPrice.GetAmtVatTot(dbInSupAmt, curTax, taxCal, out dbSupAmt, out dbVAT, out dbTotAmt, 0d, m_bizMode);

                double dQty = (double)_dtRow["qty"];    //수량
                // A unit price is back-derived only for packed products with positive qty. It is
                // the typed amount divided by qty, rounded to OptPriceDecNum, e.g. 10000 / 3 with
                // 2 places gives 3333.33.
                if ((int)_dtRow["packqty"] > 0 || (int)_dtRow["bowlpackqty"] > 0) //1박스당수량
                {
                    if (dQty > 0) //수량
                    {
                        double dAdjPrice = Math.Round(dbInSupAmt / dQty, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
                        _dtRow["price"] = dAdjPrice;
                    }
                }

                // box_price follows the row price, which is still 0 when no unit price was
                // back-derived above.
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
				// With a non-zero price only the total is rebuilt, as typed supply plus existing
				// VAT, e.g. 10000 + 1000 = 11000. In sale mode the amount lock refuses non-admin
				// users first.
				if (m_bizMode == BizMode.SALE && GVar.ConfigDB.OptLockAmount && !GVar.LoginUser.IsAdmin)
				{
					MsgBox.ShowInformation(Properties.Resources.Str04076);
					return false;
				}

				dbSupAmt = (double)_dtRow["sup_amt"];
				dbVAT = (double)_dtRow["vat"];
				dbTotAmt = dbSupAmt + dbVAT;
				_dtRow["tot_amt"] = dbTotAmt;

				
			}
			return true;
		}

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
			// The same sale-mode amount lock and supply/VAT lock used by the amount handler refuse
			// the edit before anything changes.
			if (m_bizMode == BizMode.SALE && GVar.ConfigDB.OptLockAmount && !GVar.LoginUser.IsAdmin)
			{
				MsgBox.ShowInformation(Properties.Resources.Str04076);
				return false;
			}

			if (m_cfgForm.GetValue("부가세_공급가액잠금", "False") == "True")
			{
				MsgBox.ShowInformation(Properties.Resources.Str10163);
				return false;
			}

			// Price and supply are left untouched. Only the total is rebuilt from the existing
			// supply plus the typed VAT.
			double dbSupAmt = (double)_dtRow["sup_amt"];
			double dbVAT = (double)_dtRow["vat"];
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

			// A zero quantity is refused because the amounts are rebuilt from qty × price.
			if (dbQty == 0)
			{
				MsgBox.ShowInformation(Properties.Resources.Str04300);
				return false;
			}
            
			double dbSupAmt;
			double dbVAT;
			double dbTotAmt;
			// The undiscounted qty × price is rounded first, and the row's dc rate is then handed
			// to the tax split. For example qty 2 and price 5000 stamp 10000 before dc is applied.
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

			// When the total-entry lock setting is on, the edit is refused before any value is
			// derived.
			if (m_cfgForm.GetValue("합계입력잠금", "False") == "True")
			{
				MsgBox.ShowInformation(Properties.Resources.Str07031);
				return false;
			}

			// A zero quantity is refused because the unit price is derived from the total spread
			// over qty.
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

					// Under AddonOneFood, only office 1 in buy mode pushes the new buy price to
					// every office through m_dbFee.
					if (GVar.ConfigDB.AddonOneFood && GVar.LoginUser.OfficeCode == 1)
					{
						if (m_bizMode == BizMode.BUY)
						{
							m_dbFee.UpdateAllOfficeBuypriceByFee(iPCode, dbPrice);
						}
					}
				}
			}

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
			// The row is left alone when it has product code 1, a blank pnorm, or the Weblink
			// addon is on.
			if ((int)_dtRow["pcode"] == 1) return true; // 상품코드에 수정이 일어나 1개로 변경되었을 때, 리턴
			if (string.IsNullOrWhiteSpace(_dtRow["pnorm"].ToString())) return true;
			if (GVar.ConfigDB.AddonWeblink) return true;

			int iItem = DbObject.ProductTable.GetPCodeByName(_dtRow["pname"].ToString(), _dtRow["pnorm"].ToString(), GVar.Db);
			// A lookup result of 1 is treated like no match, and a result equal to the current
			// code means nothing changes. Otherwise the find window's first result replaces the
			// row's product.
			if (iItem == 1 || iItem == (int)_dtRow["pcode"]) return true;

			if (this.GetProductFindWindowResult(_dtRow, iItem))
				InputProduct(_listindex, m_prodFindedTable.Rows[0], false);
		
			return true;
		}
		#region 상세 Panel 그리드(상품명/수량 등 상단 좌측 그리드)에서 이벤트 처리		
		private void tableView1_GotFocus(object sender, RoutedEventArgs e)
		{
			if (m_dtTableDet != null && m_dtTableDet.Rows.Count >= 1)
			{
				// m_bShowEditorNo is true only for the duration of this ShowEditor call, so
				// handlers triggered by it can tell the editor was opened on focus. It must be
				// reset afterwards.
				if ((object)tableView1.ActiveEditor == null)
				{
					m_bShowEditorNo = true;
					tableView1.ShowEditor(true);
					m_bShowEditorNo = false;
				}
			}

			m_bFirstGridFocus = false;
		}
		private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
		{
			// Selection is synced before any early return so that clearing the focus still updates
			// the grid's selection.
			dataGrid1.RowChangedSelection(e);

			// When no row is focused, the stock and detail displays are cleared.
			if (e.NewItem == null)
			{
				ClearStock();
				ClearDetailPanel();
				return;
			}
			else if (e.OldItem != null)
			{
				// The panels refresh only when moving from one row to another. The first focus
				// (OldItem null) only syncs selection.
				DisplayStock();
                MasterPanneltxtRemarks();//판매정보 입력폼 - 비고 데이터 정보 보이기
				RefreshDetailPanel(tableView1.FocusedRowHandle);
				RefreshSumGridAll(false, true, true);
				DisplayTotProfit(false);

				// Holding Down on the last row moves the current column to the first tab-stop
				// column, which the comment below names as the product-name column.
				if (e.NewItem == dataGrid1.GetRowByListIndex(m_dtTableDet.Rows.Count - 1))
				{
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
		#endregion

		/// <summary>
		/// 판매정보 입력폼 - 비고 수정
		/// </summary>
		private void MasterPanneltxtRemarks()
		{
			// A negative focused handle or a missing focused row leaves txtRemarks showing its
			// previous text.
			if (tableView1.FocusedRowHandle < 0)
			{
				return;
			}
			System.Data.DataRowView row = (System.Data.DataRowView)dataGrid1.GetFocusedRow();

			if (row == null)
			{
				return;
			}
			string rmks = GetRowRemarks(row.Row);

			this.txtRemarks.Text = rmks;
		}

		private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
		{
			bool bUpdateProfitRate = false;
			double dbCost = 0;
			double dbAmount2 = 0;

			// This handler only supplies values. Edits written into unbound columns are ignored.
			if (e.IsSetData)
			{
				return;
			}
			// Rows whose KeyField2 is null or not positive get no unbound values at all.
			if (e.GetListSourceFieldValue(m_dbDet.KeyField2) == null)
			{
				return;
			}
			if ((int)e.GetListSourceFieldValue(m_dbDet.KeyField2) <= 0)
			{
				return;
			}

			if (e.Column == col_profit_rate)
			{
				if (m_bizMode == BizMode.BUY)
				{
					return;
				}
				dbCost = (double)e.GetListSourceFieldValue("cost_amt");
				// A cost_amt of -1 leaves the profit-rate cell empty.
				if (dbCost == -1)
				{
					return;
				}

				if (m_cfgForm.GetValue("이익률단가기준", "False") == "True")
				{
					// In per-unit mode the cost is divided by qty and compared to price, e.g. cost
					// 6000 over qty 3 gives 2000 against a price of 2500. In total mode the whole
					// cost is compared to tot_amt.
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
				// In buy mode the revenue side is saleprice, and cost is cost_self or the row
				// price. In sale mode cost is cost_self or buyprice, and revenue is price. In
				// total mode unit figures are multiplied by qty, except tot_amt, which is used as
				// is.
				if (m_bizMode == BizMode.BUY)
				{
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
					// The four bytes of color_code, in BitConverter order, become alpha, red,
					// green and blue.
					byte[] array = BitConverter.GetBytes((int)e.GetListSourceFieldValue("color_code"));
					e.Value = Color.FromArgb(array[0], array[1], array[2], array[3]);
				}
			}
			else if (e.Column == col_allalor_difference_qty)
			{
				if (!GVar.ConfigDB.AddonAllalor) return;
				if (m_bizMode != BizMode.BUY) return;
				double dbQty = (double)e.GetListSourceFieldValue("qty");
				double dbAllalorOrderQty = GMod.ConvertToDouble(e.GetListSourceFieldValue("allalor_order_qty").ToString());

				// Shows ordered minus entered quantity, e.g. 10 ordered and 7 entered shows 3.
				e.Value = dbAllalorOrderQty - dbQty;
			}
			else if (e.Column == col_transfer_yn_visible)
			{
				if (!GVar.ConfigDB.AddonRenlevik) return;

				// Only "1" and "0" get a label. Any other value leaves the cell's value unset.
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
			else if (e.Column == col_decide_state_name)
			{
				if (!GVar.ConfigDB.AddonHanForYu) return;
				if (m_bizMode != BizMode.SALE) return;
				if (GVar.LoginUser.OfficeCode != 1) return;

				string curName = string.Empty;
				// decide 0 with receipt 1, decide 0 with receipt 0, and decide 2 each map to a
				// label. Any other state, or a DBNull decide_state, shows an empty string.
				if (e.GetListSourceFieldValue("decide_state") != DBNull.Value)
				{
					int iDecide = Convert.ToInt32(e.GetListSourceFieldValue("decide_state"));
					int iReceipt = Convert.ToInt32(e.GetListSourceFieldValue("receipt_yn"));
					if (iDecide == 0 && iReceipt == 1)
					{
						curName = "출고";
					}
					else if (iDecide == 0 && iReceipt == 0)
					{
						curName = "출고대기";
					}
					else if (iDecide == 2)
					{
						curName = "검수";
					}
				}
					
				e.Value = curName;
            }
            else if (e.Column == col_receipt_d_yn_text)
            {
                DataRowView drv = dataGrid1.GetRowByListIndex(e.ListSourceRowIndex) as DataRowView;
                if (drv != null)
                {
                    DataRow dr2 = drv.Row;
                    if (dr2.Table.Columns.Contains("receipt_d_yn"))
                    {
                        // Any value other than "0" shows as issued, and a table lacking the column
                        // shows not issued.
                        e.Value = dr2["receipt_d_yn"].ToString() == "0" ? "미발행" : "발행";
                    }
                    else
                    {
                        e.Value = "미발행";
                    }
                }
            }
			else if (e.Column == col_send_yn)
            {
                DataRowView drv = dataGrid1.GetRowByListIndex(e.ListSourceRowIndex) as DataRowView;
                if (drv != null)
                {
                    DataRow dr1 = drv.Row;
                    if (dr1.Table.Columns.Contains("send_yn"))
                    {
                        // Only "Y" shows "Y". Other values, or a missing column, show "N".
                        e.Value = dr1["send_yn"].ToString() == "Y" ? "Y" : "N";
                    }
                    else
                    {
                        e.Value = "N";
                    }
                }
            }
			else if (e.Column == col_faxyn) 
			{
				//전송 - 바이즈모아 처리함.
				if (e.GetListSourceFieldValue("bizmoa_code").ToString().Equals("0"))
				{
					// bizmoa_code "0" shows as not sent; any other code shows as sent.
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
				object var = null;
				// Formula 0 is (amount − cost) / amount, formula 1 is (amount − cost) / cost,
				// formula 2 is amount / cost, and formula 3 is cost / amount. With amount 2500 and
				// cost 2000 the results are 20, 25, 125 and 80 percent. A zero divisor or any
				// other type leaves the cell unset.
				if (GVar.ConfigDB.OptProfitFormulaType == 0)
				{
					if (dbAmount2 != 0)
					{
						var = (dbAmount2 - dbCost) / dbAmount2;
					}
				}
				else if (GVar.ConfigDB.OptProfitFormulaType == 1)
				{
					if (dbCost != 0)
					{
						var = (dbAmount2 - dbCost) / dbCost;
					}
				}
				else if (GVar.ConfigDB.OptProfitFormulaType == 2)
				{
					if (dbCost != 0)
					{
						var = dbAmount2 / dbCost;
					}
				}
				else if (GVar.ConfigDB.OptProfitFormulaType == 3)
				{
					if (dbAmount2 != 0)
					{
						var = dbCost / dbAmount2;
					}
				}

				if (var != null)
				{
					e.Value = ((double)var * 100);
				}
			}

			// Every call that gets past the early returns lifts m_iFocusProd from -1 to 0.
			if (m_iFocusProd == -1 ) m_iFocusProd = 0;
		}
		private void dataGridSum_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
		{
			if (e.IsSetData)
			{
				return;
			}

			// The summary quantity joins box, bowl, piece and total with "/", e.g. "2/1/3/27".
			// Null parts show "0", the bowl part appears only when IsBowlUse is set, and rows with
			// a null sum_qty get no value.
			if (e.Column == col_sum_cur_qty)
			{
				DataRowView drv = dataGridSum.GetRowByListIndex(e.ListSourceRowIndex) as DataRowView;
				if (drv != null)
				{
					DataRow dr = drv.Row;
					if (dr["sum_qty"] != DBNull.Value)
					{
                        if (GVar.IsBowlUse)
                        {
                            e.Value = (dr.IsNull("sum_box_qty") ? "0" : dr["sum_box_qty"].ToString()) + "/" +
                                    (dr.IsNull("sum_bowl_qty") ? "0" : dr["sum_bowl_qty"].ToString()) + "/" +
                                    (dr.IsNull("sum_piece_qty") ? "0" : dr["sum_piece_qty"].ToString()) + "/" +
                                    (dr.IsNull("sum_qty") ? "0" : dr["sum_qty"].ToString());
                        }
                        else
                        {
                            e.Value = (dr.IsNull("sum_box_qty") ? "0" : dr["sum_box_qty"].ToString()) + "/" +
                                    (dr.IsNull("sum_piece_qty") ? "0" : dr["sum_piece_qty"].ToString()) + "/" +
								(dr.IsNull("sum_qty") ? "0" : dr["sum_qty"].ToString());
                        }
                    }
				}
			}
		}
    }
}
