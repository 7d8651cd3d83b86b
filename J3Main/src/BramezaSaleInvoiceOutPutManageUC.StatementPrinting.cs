namespace J3Main
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using J3Main.DbObject;
    using J3Main.BaseClasses;
    using MjLib;

	/// <summary>
	/// 거래명세표 인쇄 구분UserControl.
	/// </summary>
	public partial class BramezaSaleInvoiceOutPutManageUC : MdiChildCommon
	{
		#region 인쇄
		/// <summary>
		/// 인쇄데이터를 가져온다.
		/// </summary>
		/// <param name="_dtTable"> 매입자료Table</param>
		/// <param name="_dtProdTable">		매입품목Table</param>
		/// <param name="_printDatas">		인쇄데이터</param>
		/// <param name="_productLineNumber">	각 IRS295, IRS415 별 한줄에 프린트 할수 있는 품목수 </param>
		/// <param name="_dicInvoiceNumberPageNumbers"></param>
		/// <returns>
		/// 인쇄할 전표 수
		/// </returns>
		private int GetPrintData(DataTable _dtTable, DataTable _dtProdTable, DataTable _mssTable, List<PrintData> _printDatas, Dictionary<string, string> _dicInvoiceNumberPageNumbers = null, int _productLineNumber = -1)
		{
			var printDetailCount = 0;
			for (int i = 0; i < _dtTable.Rows.Count; i++)
			{
				var dr_mst = _dtTable.Rows[i];
				var sInvc_no_mst = dr_mst["invc_no"].ToString();
				// A master row is skipped when no header row in _mssTable matches its midx, or
				// when it has no detail rows for its invoice number.
				if (_mssTable.Select(string.Format("m_midx = '{0}'", GMod.ConvertToInt(dr_mst["midx"]))) == null ||
					_mssTable.Select(string.Format("m_midx = '{0}'", GMod.ConvertToInt(dr_mst["midx"]))).Length == 0) continue;
				
				var dr_head = _mssTable.Select(string.Format("m_midx = '{0}'", GMod.ConvertToInt(dr_mst["midx"])));
				if (dr_head == null || dr_head.Length == 0) continue;
				var sMKSite = dr_head[0]["mk_site"].ToString();
				var sDealdate = GMod.ConvertToDateTimeString(dr_head[0]["m_dealdate"].ToString(), "yyyy-MM-dd");
				var detRows = _dtProdTable.Select("invoiceno_det_moto = '" + sInvc_no_mst + "'", "midx, pname");
				if (detRows == null || detRows.Length == 0) continue;

					// Throws KeyNotFoundException if a page map is passed but lacks this invoice
					// number; a null map means no page number is printed.
					string sPageNumber = _dicInvoiceNumberPageNumbers == null ? string.Empty : _dicInvoiceNumberPageNumbers[sInvc_no_mst].ToString();
				// 인수처 정보를 저장한다.
					FromInfo fromInfo = new FromInfo();
				// 거래처 정보를 저장한다.
					ToInfo toInfo = new ToInfo();
				// 프린트에 사용할 품목데이터를 저장한다.
					var printProductList = new List<ProductInfo>();
				// 건별 총액정보를 저장한다.
					var totalInfo = new TotalInfo();

				int iPreTaxType = -1;
				int iTotalVatTypeIndex = -1;

				fromInfo.CompName = sMKSite;
				fromInfo.AddrM = dr_mst["sndCustAddr1"].ToString();
				fromInfo.AddrD = dr_mst["sndCustAddr2"].ToString();
				fromInfo.Telno = dr_mst["sndTelNo"].ToString();
				fromInfo.Hpno = dr_mst["sndHandNo"].ToString();

				toInfo.Biztype = BizMode.SALE;
				toInfo.CompName = dr_mst["rcvCustNm"].ToString();
				toInfo.AddrM = dr_mst["rcvCustAddr1"].ToString();
				toInfo.AddrD = dr_mst["rcvCustAddr2"].ToString();
				toInfo.Telno = dr_mst["rcvTelNo"].ToString();
				toInfo.Hpno = dr_mst["rcvHandNo"].ToString();

				#region 품목 정보를 저장한다.

				for (var nRow = 0; nRow < detRows.Length; nRow++)
				{
					var dr_product = detRows[nRow];
					ProductInfo productInfo = GetProductInfo(detRows[nRow]);

					if (productInfo != null)
					{
						// Totals are summed before merging, so merging identical items later does
						// not change the statement totals.
						totalInfo.Dc += productInfo.Dc;
						totalInfo.Qty += productInfo.Qty;
						totalInfo.Amount += productInfo.Amount;
						totalInfo.Vat += productInfo.Vat;
						totalInfo.BoxQty += productInfo.BoxQty;
						totalInfo.PceQty += productInfo.PceQty;
						totalInfo.BowlQty += productInfo.BowlQty;

						// Tax type 0 goes to the tax-free totals; any other value goes to the
						// taxable totals, including VAT.
						if (Convert.ToInt32(dr_product["tax_type"]) == 0)
						{
							totalInfo.Tot_TaxN += GMod.ConvertToDouble(dr_product["tot_amt"].ToString());
							totalInfo.Tot_TaxN_SupAmt += GMod.ConvertToDouble(dr_product["sup_amt"].ToString());
						}
						else
						{
							totalInfo.Tot_TaxY += GMod.ConvertToDouble(dr_product["tot_amt"].ToString());
							totalInfo.Tot_TaxY_SupAmt += GMod.ConvertToDouble(dr_product["sup_amt"].ToString());
							totalInfo.Tot_TaxY_Vat += GMod.ConvertToDouble(dr_product["vat"].ToString());
						}

						// 공급구분 체크
						if (m_receiptOptions.IsVatTypeView && iPreTaxType == GMod.ConvertToInt(dr_product["tax_type"]))
						{
							switch (iPreTaxType)
							{
								case 0:
									iTotalVatTypeIndex = 0;
									break;
								case 1:
									if (iPreTaxType == 1)
									{
										// 과세품목에 부가세 제외상품이 섞여있으면 0, 모두 부가세 제외이면 1
										if (GMod.ConvertToDouble(dr_product["price"]) * GMod.ConvertToDouble(dr_product["qty"]) - GMod.ConvertToDouble(dr_product["dc"]) == GMod.ConvertToDouble(dr_product["tot_amt"]))
											iTotalVatTypeIndex = 1;
										else
											iTotalVatTypeIndex = 2;
									}

									break;
								case 2:
									iTotalVatTypeIndex = 3;
									break;
								default:
									break;
							}

						}

						printProductList.Add(productInfo);
					}
				}

				// 통합출력 N버전
				if (m_receiptOptions.IsPrintSameNorm)
				{
					// Merging happens after totals are taken and before the line count, so the
					// line count reflects the merged rows.
					printProductList = GetMergeProductList(printProductList);
				}

				// 프린트할 총 품목 수량 계산
				CalPrintProductCount(printProductList.Count, _productLineNumber, totalInfo, toInfo);

				#endregion
				// Each statement counts as 1 toward the returned total, so the result equals the
				// number of PrintData entries added, one per master row that reaches this point.
				int nSlipClassType = 1; // IRS 영수증( 기본값 : 1->매출거래명세서 )
				string sPageInvc = string.Format("송장번호 : {0}", sInvc_no_mst);
					if (!string.IsNullOrEmpty(sPageNumber))
					{
						sPageInvc += string.Format(", 페이지번호 : {0}", sPageNumber);
					}
					var printData = new PrintData(m_receiptOptions, string.Empty, nSlipClassType, fromInfo, toInfo,
						printProductList, totalInfo, sDealdate, sDealdate, string.Empty, string.Empty, string.Empty,
						sPageInvc);

				printDetailCount += nSlipClassType;

				_printDatas.Add(printData);

			}
			return printDetailCount;
		}

		/// <summary>
		/// MSS 품목정보를 얻어온다.
		/// </summary>
		/// <param name="_row"> 프로젝트 DB에서 얻은 마스터 정보</param>
		/// <returns> MSS 품목 정보.</returns>
		private ProductInfo GetProductInfo(DataRow _row)
		{
			// 품목정보
			int nCode = Convert.ToInt32(_row["pcode"]);
			string sDealDate = Convert.ToString(_row["dealdate"]);
			string sProdName = Convert.ToString(_row["pname"]);
			string sProdNorm = Convert.ToString(_row["pnorm"]);
			string sProdUnit = Convert.ToString(_row["punit"]);
			double dQty = Convert.ToDouble(_row["qty"]);
			double dPrice = Convert.ToDouble(_row["price"]);
			double dDc = Convert.ToDouble(_row["dc"]);
			double dSupAmt = Convert.ToDouble(_row["sup_amt"]);
			double dVat = Convert.ToDouble(_row["vat"]);
			double dPceAmt = Convert.ToDouble(_row["tot_amt"]);
			// 박스수량
			double dBoxQty = Convert.ToDouble(_row["box_qty"]);
			// 바구니수량
			double dBowlQty = Convert.ToDouble(_row["bowl_qty"]);
			// 낱개수량
			double dPceQty = Convert.ToDouble(_row["pce_qty"]);
			// 바코드번호
			string sBCode = Convert.ToString(_row["pce_bcode1"]);
			#region Variable
			string sBowlName = string.Empty;
			string sCustPnameSub = string.Empty;
			string sDcRateName = string.Empty;
			double dBoxPrice = 0d;
			string sBowlNm = "";
			string sProductCode = string.Empty;
			string sProductName = string.Empty;
			string sPackstdNm = string.Empty;
			double dPackQty = 0;
			double dBuyPrice = 0;
			string sEdiGoodCode = string.Empty;
			int nIsSpecial = -1;
			double dEndUnitCost = 0;
			string sLCauleCont = string.Empty;
			#endregion
			// 반품 박스가격 추가
			if (GVar.ConfigDB.AddonBoxPrice && _row["box_price"] != null)
			{
				dBoxPrice = Convert.ToDouble(_row["box_price"]);
			}

			// 바코드의 중복되지 않고 바코드의 종류에 따라 출력을 변경해준다.
			// 0 보루, 1 낱개, 2 박스
			string sBarcodeGubun = string.Empty;
			if (m_receiptOptions.IsPrintBarcode)
			{
				switch (m_receiptOptions.PrintBarcodeType)
				{
					case 0:
					case 4:
						#region 바코드 번호 사용자선택
						switch (m_receiptOptions.PrintBarcodeNo)
						{
							case 0:
								sBarcodeGubun = string.Format(" {0}", Convert.ToString(_row["pce_bcode1"]));
								break;
							case 1:
								sBarcodeGubun = string.Format(" {0}", Convert.ToString(_row["pce_bcode2"]));
								break;
							case 2:
								sBarcodeGubun = string.Format(" {0}", Convert.ToString(_row["pce_bcode3"]));
								break;
							case 3:
								sBarcodeGubun = string.Format(" {0}", Convert.ToString(_row["box_bcode1"]));
								break;
							case 4:
								sBarcodeGubun = string.Format(" {0}", Convert.ToString(_row["box_bcode2"]));
								break;
							case 5:
								sBarcodeGubun = string.Format(" {0}", Convert.ToString(_row["box_bcode3"]));
								break;
							default:
								break;
						}
						// Writes the chosen barcode back into the source row, so the later
						// _row["pce_bcode1"] argument carries the selected code, not the original.
						_row["pce_bcode1"] = sBarcodeGubun.Trim();
						sBCode = sBarcodeGubun.Trim();
						break;
						#endregion
					case 1:
						sBarcodeGubun = string.Format(" {0}", Convert.ToString(_row["pcode2"]));
						break;
					case 2:
						sBarcodeGubun = string.Format(" {0}", Convert.ToString(_row["pcode1"]));
						break;
					case 3:
						// 제조회사명 출력
						var makerGubun = string.Empty;
						if (GMod.ConvertToInt(_row["maker_code"]) != 0)
						{
							makerGubun = Convert.ToString(_row["maker_name"]);
						}
						sBarcodeGubun = string.Format(" {0}", makerGubun);
						break;
					default:
						break;
				}
			}

			// 정의한 규격 표시 길이 만큼만 출력
			int i = m_receiptOptions.NormLen2;
			if (i < sProdNorm.Length)
				sProdNorm = sProdNorm.Substring(0, i);


			if (m_receiptOptions.IsVatInclude)
			{
				// 부가세 포함일때
				// 할인 가격이 있고 건별 할인이 아니고 부가세가 영으로 저장되어 있다면 부가세 재계산
				// 할인 가격이 없어도 부가세가 영으로 저장되어 있다면 부가세 재계산
				// 현재는 할인 가격이 있어도 부가세가 영으로 저장되어 있다면 총금액을 사용해 부가세 재계산 
				if (dDc != 0 && !m_receiptOptions.IsDcChangeTotal || dVat == 0)
				{
					// When discount is applied per slip, the discount is added back so supply and
					// VAT are split from the pre-discount amount.
					if (m_receiptOptions.IsDcChangeTotal)
						dPceAmt += dDc;

					dSupAmt = FnPrice.CalcSupply(dPceAmt);
					dVat = dPceAmt - dSupAmt;
				}
			}
			else
			{
				// 부가세 별도의 경우
				// 할인 가격이 있고 건별 할인이 아니고 부가세가 영으로 저장되어 있다면 부가세 재계산하고
				// 할인 가격이 없어도 부가세가 영으로 저장되어 있다면 부가세 재계산하고
				if (dDc != 0 && !m_receiptOptions.IsDcChangeTotal)
				{
					// With VAT excluded and a stored VAT of zero, the whole total is treated as
					// supply and VAT stays zero.
					if (dVat == 0)
					{
						dSupAmt = dPceAmt;
					}
					else
					{
						dSupAmt = FnPrice.CalcSupply(dPceAmt);
						dVat = dPceAmt - dSupAmt;
					}
				}
			}

			return new ProductInfo(nCode, sDealDate, sBarcodeGubun, sProdName, sProdNorm, sProdUnit,
				dQty, dPrice, dSupAmt,
				dVat, dDc, sProductCode, sProductName, dBoxQty, dPceQty, dBowlQty,
				_row["user_define1"].ToString(),
				sBCode,
				sBowlName,
				dBoxPrice,
				sCustPnameSub,
				_row["user_define2"].ToString(),
				_row["user_define3"].ToString(),
				_row["user_define4"].ToString(),
				_row["user_define5"].ToString(),
				_row["user_define6"].ToString(),
				_row["user_define7"].ToString(),
				_row["user_define8"].ToString(),
				_row["user_define9"].ToString(),
				_row["user_define10"].ToString(),
				string.Empty,
				_row["remarks"].ToString(),
				sBowlNm,
				sDcRateName,
				sPackstdNm,
				dPackQty,
				sEdiGoodCode,
				string.Empty,
				string.Empty,
				dBuyPrice,
				_row["pce_bcode1"].ToString(),
				nIsSpecial,
				dEndUnitCost,
				sLCauleCont,
				0,
				0,
				"");
		}

		/// <summary>
		/// 품목정보를 합쳐준다.
		/// </summary>
		/// <param name="_productList"></param>
		/// <returns></returns>
		private List<ProductInfo> GetMergeProductList(List<ProductInfo> _productList)
		{
			var returnData = new List<ProductInfo>();
			for (int nRow = 0; nRow < _productList.Count; nRow++)
			{
				var productInfo = _productList[nRow];
				bool bFind = false;
				// No break after a match, so one incoming row can be added into every earlier row
				// that matches it.
				for (int i = 0; i < returnData.Count; i++)
				{
					var returnInfo = returnData[i];

					// Rows merge only when name, unit and unit price all match; the first matching
					// row absorbs the quantities and amounts, and later rows are dropped.
					if (returnInfo.Name.Equals(productInfo.Name) && returnInfo.Unit.Equals(productInfo.Unit) && returnInfo.Price == productInfo.Price)
					{
						if (m_receiptOptions.IsReturnProduct)
						{
							// 품목명과 품목단위가 같은 경우
							// "현금/기타/외상매출 -(-10)<->정상출고(+10)"과 "정상출고(+10)<->거래처반품(+10)", "현금/기타/외상매출 -(-10)<->거래처반품(-10)는 합침
							if (returnInfo.DetSlipType.Equals(productInfo.DetSlipType) &&
								(productInfo.DetSlipType == 10d || productInfo.DetSlipType == 0d) &&
								Math.Sign(returnInfo.Qty).Equals(Math.Sign(productInfo.Qty)))
							{
								// When different product codes merge, the spec text of each
								// absorbed row is appended, e.g. "500g" then "500g, 1kg".
								if (returnInfo.Code != productInfo.Code)
									returnInfo.Norm += string.Format(", {0}", productInfo.Norm);
								returnInfo.Qty += productInfo.Qty;
								returnInfo.Amount += productInfo.Amount;
								returnInfo.Vat += productInfo.Vat;
								returnInfo.BoxQty += productInfo.BoxQty;
								returnInfo.PceQty += productInfo.PceQty;
								returnInfo.BowlQty += productInfo.BowlQty;
								bFind = true;
							}
							// 출고전표에 겹치는 항목이 있는 경우
							// 출고 + 출고 = 출고
							// 출고 - 출고	= 출고( 프로그램 로직상 음수로 저장)
							// 반품 - 반품 = 반품( 프로그램 로직상 음수로 저장)
							// 반품 + 반품	= 출고??? 이런경우 있나
							// 출고 - 반품 = 출고( 프로그램 로직상 음수로 저장), 이경우는 +,- 부호 체크로 가능하나
							// 반품 + 출고	= 힘듦 누적처리가 불가능
							// 반품 - 출고	= 반품( 프로그램 로직상 음수로 저장) 이경우도 누적 처리 불가가능
							// 하여 저장된 값이 - 이면 출고 + 반품 같은 반품인 경우를 체크하고 저장된 값이 + 이면 -를 통해 묶어준다.
							else if (returnInfo.Qty < 0 && productInfo.Qty < 0)
							{
								if (returnInfo.Code != productInfo.Code)
									returnInfo.Norm += string.Format(", {0}", productInfo.Norm);
								returnInfo.Qty += productInfo.Qty;
								returnInfo.Amount += productInfo.Amount;
								returnInfo.Vat += productInfo.Vat;
								returnInfo.BoxQty += productInfo.BoxQty;
								returnInfo.PceQty += productInfo.PceQty;
								returnInfo.BowlQty += productInfo.BowlQty;
								bFind = true;
							}
						}
						else
						{
							if (returnInfo.Code != productInfo.Code)
								returnInfo.Norm += string.Format(", {0}", productInfo.Norm);
							returnInfo.Qty += productInfo.Qty;
							returnInfo.Amount += productInfo.Amount;
							returnInfo.Vat += productInfo.Vat;
							returnInfo.BoxQty += productInfo.BoxQty;
							returnInfo.PceQty += productInfo.PceQty;
							returnInfo.BowlQty += productInfo.BowlQty;
							bFind = true;
						}
					}
				}
				if (!bFind)
				{
					returnData.Add(productInfo);
				}
			}

			return returnData;
		}

		/// <summary>
		/// 인쇄 품목수량 계산
		/// </summary>
		/// <param name="_productCount"> 인쇄 품목 총수량 </param>
		/// <param name="_productLineNumber"> 품목 라인수 </param>
		/// <param name="_totalInfo">합계정보</param>
		/// <param name="_toInfo">거래처정보</param>
		/// <returns> 계산된 수량</returns>
		private int CalPrintProductCount(int _productCount, int _productLineNumber, TotalInfo _totalInfo, ToInfo _toInfo)
		{
			int nPrintProductCount = _productCount;

			//1. 별도 계산하지 않음 
			if (GVar.ConfigDB.AddonToolSmart)
			{
				return nPrintProductCount;
			}


			if (GVar.ConfigDB.AddonMarsaYn)
			{
				//비고 기준(비고가 Empty 체크)을 우선한 후 적요 기준(적요가 Empty 체크)으로 한다.
				//비고에 대한 Yn 비고 값부여 안됨. 폼출력시 체크.
				bool bNotice = false;
				bool bRemark = false;
				bool bYn = false;
				bool bYn2 = false;
				//비고 우선 기준
				if (m_receiptOptions.IsUseNotice && m_receiptOptions.Notice.Length > 0)
				{
					bNotice = true;
				}
				if (m_receiptOptions.IsUseNote_Brameza && _toInfo.CustMemo2.Length > 0)
				{
					bRemark = true;
				}

				// Every branch sets bYn, so one notice block is always counted; a second one is
				// added only when both the notice and the customer memo are present.
				if (bNotice && bRemark)
				{
					bYn = true;
					bYn2 = true;
				}
				else if (bNotice && !bRemark)
				{
					bYn = true;
				}
				else if (!bNotice && bRemark)
				{
					bYn = true;
				}
				else if (!bNotice && !bRemark)
				{
					bYn = true;
				}

				if (bYn)
				{
					// 비고출력시 1줄
					switch (_productLineNumber)
					{
						// 7행
						case 7:
							nPrintProductCount++;
							break;

						// 15행
						case 15:
							nPrintProductCount += 3;
							break;

						// 42행
						case 42:
							nPrintProductCount += 4;
							break;

						// 62행
						case 21:
							nPrintProductCount += 2;
							break;
					}
				}

				if (bYn2)
				{
					// 비고출력시 1줄
					switch (_productLineNumber)
					{
						// 7행
						case 7:
							nPrintProductCount++;
							break;

						// 15행
						case 15:
							nPrintProductCount += 3;
							break;

						// 42행
						case 42:
							nPrintProductCount += 4;
							break;

						// 62행
						case 21:
							nPrintProductCount += 2;
							break;
					}
				}

			}
			else
			{
				bool bIsUseNotice = false;
				if (m_receiptOptions.IsUseNotice && m_receiptOptions.Notice.Length > 0)
				{
					switch (_productLineNumber)
					{
						// 7행
						case 7:
							nPrintProductCount++;
							break;

						// 15행
						case 15:
							nPrintProductCount += 3;
							break;

						// 42행
						case 42:
							nPrintProductCount += 4;
							break;

						// 62행
						case 21:
							nPrintProductCount += 2;
							break;
					}

					// 비고 인쇄와 품목금액 합계 인쇄가 중복되므로 예외처리
					if (_productLineNumber > 0)
					{
						bIsUseNotice = true;
					}
				}

				// 공급가액합과 VAT합을 인쇄하는 경우 라인 수 1 추가
				// 비고를 계산한 경우 이미 라인 수가 증가되어 있으므로 추가하지 않는다.
				if (!bIsUseNotice && m_receiptOptions.IsSumAmt)
				{
					switch (_productLineNumber)
					{
						// 7행
						case 7:
							nPrintProductCount++;
							break;

						// 15행
						case 15:
							nPrintProductCount += 3;
							break;

						// 42행
						case 42:
							nPrintProductCount += 4;
							break;

						// 62행
						case 21:
							nPrintProductCount += 2;
							break;
					}
				}
			}
			// 할인 합계 인쇄하는 경우 라인 수 1 추가
			if (m_receiptOptions.IsDcChangeTotal && _totalInfo.Dc != 0)
			{
				nPrintProductCount++;
			}
			// 수량 합계 인쇄하는 경우 라인 수 1 추가
			if (m_receiptOptions.IsPrintQntSum)
			{
				nPrintProductCount++;
			}
			// 입금액 합계 인쇄하는 경우 라인 수 1 추가
			if (m_receiptOptions.IsPrintReceive && _totalInfo.ReceiveTotal != 0)
			{
				nPrintProductCount++;
			}

			return nPrintProductCount;
		}
		#endregion
		#region 이벤트

		private void btnPrintPublish_Click(object sender, RoutedEventArgs e)
		{
			if (m_dtTable == null)
			{
				MessageBox.Show("검색된 매출자료가 없습니다.", Properties.Resources.Str01055);
				return;
			}

			if (dataGrid1.SelectedItems.Count == 0)
			{
				MessageBox.Show("인쇄할 매출자료가 선택되지 않았습니다.", Properties.Resources.Str01055);
				return;
			}

			m_sPrintinvoice = string.Empty;
			foreach (var r in dataGrid1.SelectedItems)
			{
				var loRow = ((System.Data.DataRowView)r).Row;
				if (loRow["invoiceno_det_moto"].ToString() != "")
				{
					// Backslashes and single quotes are escaped because the numbers are joined
					// into a quoted SQL IN list used by the queries below.
					string sInvoiceNo = loRow["invoiceno_det_moto"].ToString().Replace("\\", "\\\\").Replace("'", "''");
					if (m_sPrintinvoice == "")
					{
						m_sPrintinvoice = "'" + sInvoiceNo + "'";
					}
					else
					{
						// Duplicates are found by substring search, so a number contained inside
						// an earlier one is also treated as already listed.
						if (m_sPrintinvoice.IndexOf(sInvoiceNo) < 0)
						{
							m_sPrintinvoice = m_sPrintinvoice + ", '" + sInvoiceNo + "'";
						}
					}
				}
			}

			if (m_sPrintinvoice == "")
			{
				MessageBox.Show("송장번호가 있는 자료가 선택되지 않았습니다.", Properties.Resources.Str01055);
				return;
			}

			var dtMst = GetPrintInvoiceData(m_sPrintinvoice);
			if (dtMst == null || dtMst.Rows.Count == 0)
			{
				MessageBox.Show("인쇄가능한 자료가 선택되지 않았습니다.", Properties.Resources.Str01055);
				return;
			}

			var dtDet = GetPrintInvoiceProductData(m_sPrintinvoice);
			this.PrintReceipt(dtMst, dtDet);
		}

		private void btnCustomerInvoiceCountShow_Click(object sender, RoutedEventArgs e)
		{
			var invoiceCountWindow = new BramezaCustomerInvoiceCountWindow();
			invoiceCountWindow.Owner = this.Owner;
			invoiceCountWindow.ShowDialog();
		}

		private void cmbInvoiceType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// An empty RemovedItems means the first selection during load, which is ignored.
			if (e.RemovedItems.Count == 0)
			{
				return;
			}


			int nCJType = GMod.ConvertToInt(cmbOffices.SelectedValue);
			if (!ModCjDelivery.GetCjDeliveryKeySetting(out m_dtTable_CjKey, true, nCJType, cmbInvoiceType.SelectedIndex))
			{
				// If no key setting loads for the new selection, the combo flips to the other of
				// the first two indexes without raising this handler, and that index is loaded once.
				cmbInvoiceType.SelectionChanged -= cmbInvoiceType_SelectionChanged;
				cmbInvoiceType.SelectedIndex = cmbInvoiceType.SelectedIndex == 1 ? 0 : 1;
				cmbInvoiceType.SelectionChanged += cmbInvoiceType_SelectionChanged;
				ModCjDelivery.GetCjDeliveryKeySetting(out m_dtTable_CjKey, true, nCJType, cmbInvoiceType.SelectedIndex);
				return;
			}
		}

		private void cmbOffices_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
			{
				return;
			}

			// Changing office resets the invoice type, which raises the invoice type handler and
			// reloads the key setting for the new office; when it is already 0 the setting is loaded here.
			if (cmbInvoiceType.SelectedIndex == 0)
			{
				if (!ModCjDelivery.GetCjDeliveryKeySetting(out m_dtTable_CjKey, true, GMod.ConvertToInt(cmbOffices.SelectedValue), 0))
					cmbInvoiceType.SelectedIndex = 1;
				return;
			}
			cmbInvoiceType.SelectedIndex = 0;
		}
		#endregion

		/// <summary>
		/// 지정 제휴사는 특별단가 기준으로 금액과 부가세를 다시 계산한다.
		/// </summary>
		/// <param name="_dtMssTable"> MSS 헤더</param>
		/// <param name="_dtProdTable"> MSS 상품테이블</param>
		private void UpdateSpecialPrice(DataTable _dtMssTable, DataTable _dtProdTable)
		{
			List<string> mkSites = new List<string>();
			mkSites.Add("바이오봄");

			// 제휴사 송장번호 가져오기
			var invNos = _dtMssTable.AsEnumerable().Where(r => mkSites.Contains(r.Field<string>("mk_site"))).Select(r => r.Field<string>("mk_invoice")).Distinct();
			if (invNos == null || invNos.Count() == 0)
			{
				return;
			}
      
			// 제휴사별 가격의 거래처 품목코드를 가져오기
			foreach (var invNoRow in invNos)
			{
				var detRows = _dtProdTable.Select("invoiceno_det_moto = '" + invNoRow + "'", "midx, pname");
				if (detRows != null && detRows.Length > 0)
				{
					foreach (var detRow in detRows)
					{
						int nCcode = GMod.ConvertToInt(detRow["ccode"]);
						int nPCode = GMod.ConvertToInt(detRow["pcode"]);
						double dQty = GMod.ConvertToDouble(detRow["qty"]);
						double dBoxQty = GMod.ConvertToDouble(detRow["box_qty"]);
						double dBowlQty = GMod.ConvertToDouble(detRow["bowl_qty"]);
						double dPceQty = GMod.ConvertToDouble(detRow["pce_qty"]);
						double dPackQty = GMod.ConvertToDouble(detRow["packqty"]);
						double dBowlPackQty = GMod.ConvertToDouble(detRow["bowlpackqty"]);

						double dSup_amt = 0;
						double dVat_amt = 0;
						double dTot_tmt = 0;
						double dDc = 0;

						DateTime dtm = GMod.ConvertToDateTimeAfterFilter(detRow["dealdate"]);
						double dPrice = FnPrice.GetSpecialPrice(GVar.Db, nPCode, nCcode, BizMode.SALE, dtm, true);
						double dBoxPrice = 0;
						double dPceAmt = 0;
						TaxType tPceType = (TaxType)GMod.ConvertToInt(detRow["tax_type"]);
						TaxCalculateType iVatType = (TaxCalculateType)CustomersTable.GetVatType(GVar.Db, nCcode);



						// 거래처 할인율
						double dDcRate = CustomersTable.GetDcRate(GVar.Db, nCcode, BizMode.SALE);

						if (GVar.ConfigDB.AddonBoxPrice)
						{
							if (dPackQty > 0)
							{
								// Box price is unit price times pack quantity, rounded to the
								// configured decimals; e.g. 1,200 × 10 = 12,000.
								dBoxPrice = Math.Round(dPrice * dPackQty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
							}
							else
							{
								dBoxPrice = dPrice;
							}

							double dAmt1 = 0;
							double dAmt2 = 0;
							double dAmt3 = 0;
							dAmt1 = dBoxQty * dBoxPrice;
							// The bowl amount multiplies bowl count by units per bowl and unit
							// price; e.g. 2 boxes at 12,000, 1 bowl of 5 at 1,200 and 3 pieces at
							// 1,200 total 24,000 + 6,000 + 3,600 = 33,600.
							dAmt2 = dBowlPackQty * dBowlQty * dPrice;
							dAmt3 = dPceQty * dPrice;

							dPceAmt = Math.Round(dAmt1 + dAmt2 + dAmt3, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
						}
						else
						{
							dBoxPrice = dPrice;
							dPceAmt = Math.Round(dQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
						}

						FnPrice.GetAmtVatTot(dPceAmt, tPceType, iVatType, out dSup_amt, out dVat_amt, out dTot_tmt, dDc, BizMode.SALE);
						// The result is either a replacement unit price when a special price
						// applies or a discount amount otherwise, so amounts are recomputed per
						// case.
						double dTotalPrice = FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, dtm, nCcode, nPCode, dDcRate, dQty, dPrice, true, dTot_tmt, out bool isSpecialprice, false);
						if (isSpecialprice)
						{
							dPrice = dTotalPrice;
							dDc = 0;
							dPceAmt = Math.Round(dQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
							FnPrice.GetAmtVatTot(dPceAmt, tPceType, iVatType, out dSup_amt, out dVat_amt, out dTot_tmt, dDc, BizMode.SALE);
						}
						else
						{
							dDc = dTotalPrice;
							if (dDc != 0)
							{
								dPceAmt = Math.Round(dQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
								FnPrice.GetAmtVatTot(dPceAmt, tPceType, iVatType, out dSup_amt, out dVat_amt, out dTot_tmt, dDc, BizMode.SALE);
							}
						}

						// The detail rows are overwritten in place, so everything read from
						// _dtProdTable afterwards sees the recalculated prices.
						detRow["box_price"] = dBoxPrice;
						detRow["price"] = dPrice;
						detRow["sup_amt"] = dSup_amt;
						detRow["vat"] = dVat_amt;
						detRow["tot_amt"] = dTot_tmt;
						detRow["dc"] = dDc;
					}
				}
			}
		}
		
		private DataTable GetPnameOrderTable(string _invoicenos)
		{
			string sSql = "";
			sSql += "SELECT a.midx, a.invoiceno_det_moto, b.pname, a.p_clsfcd";
			sSql += " FROM brameza_sale_invoiceno_m AS a";
			sSql += " INNER JOIN (";

			// <!-- 원결과 값 -->
			sSql += "SELECT a.midx, GROUP_CONCAT(CONCAT(a.pname, ' ', a.pnorm, ' (', a.total_qty, ')') ORDER BY a.pname SEPARATOR ', ') AS pname";
			sSql += " FROM (";
			sSql += " SELECT t.midx, t.pcode, t.pname, t.pnorm, SUM(t.qty) AS total_qty";
			sSql += " FROM (";

			// <!-- 세트구분이 일반인 경우 -->
			sSql += " SELECT m.midx, b.pcode, p.name AS pname, p.norm AS pnorm, b.qty";
			sSql += " FROM brameza_sale_invoiceno_m AS m";
			sSql += " INNER JOIN customers AS c ON m.ccode = c.code";
			sSql += " INNER JOIN brameza_sale_invoiceno_d AS b ON m.midx = b.midx";
			sSql += " INNER JOIN product_m AS p ON b.pcode = p.code";
			sSql += " WHERE p.set_yn = 0 AND m.invoiceno_det_moto IN (" + _invoicenos + ")";
			// 1st UNION
			sSql += " UNION ALL";

			// <!-- 세트구분이 모음인 경우 -->
			sSql += " SELECT m.midx, pc.code AS pcode, pc.name AS pname, pc.norm AS pnorm, b.qty * ps.child_qty AS qty";
			sSql += " FROM brameza_sale_invoiceno_m AS m";
			sSql += " INNER JOIN customers AS c ON m.ccode = c.code";
			sSql += " INNER JOIN brameza_sale_invoiceno_d AS b ON m.midx = b.midx";
			sSql += " INNER JOIN product_m AS p ON b.pcode = p.code";
			sSql += " INNER JOIN product_set ps ON p.code = ps.parent_pcode";
			sSql += " INNER JOIN product_m pc ON ps.child_pcode = pc.code";
			sSql += " WHERE p.set_yn <> 0 AND m.invoiceno_det_moto IN (" + _invoicenos + ")";
			// END 1st UNION
			sSql += ") AS t";
			sSql += " GROUP BY t.midx, t.pcode, t.pname, t.pnorm";
			sSql += ") AS a";
			sSql += " GROUP BY a.midx";
			// END <!-- 원결과 값 -->

			sSql += ") AS b ON a.midx = b.midx";
			sSql += " WHERE a.invoiceno_det_moto IN (" + _invoicenos + ")";
			// Shipments are ordered by the joined product text, then by p_clsfcd.
			sSql += " ORDER BY b.pname, a.p_clsfcd";

			return GVar.Db.GetDataTable(sSql, true, false);
		}

		public DataTable GetPnameOrderMst(string _invoicenos, DataTable _mstTable)
		{
			DataTable pnameTable = GetPnameOrderTable(_invoicenos);

			// 2. _mstTable을 invc_no 기준으로 딕셔너리 변환
			Dictionary<string, DataRow> mstMap = _mstTable.AsEnumerable()
				.ToDictionary(r => r.Field<string>("invc_no"));

			// 3. pnameTable을 순회하면서 _mstTable과 조인하여 결과 생성
			List<string> sInvNoList = new List<string>();
			// Clone copies only the schema; rows are added by ImportRow in the loop below.
			DataTable result = _mstTable.Clone(); // _mstTable의 구조를 복제
			foreach (DataRow pnameRow in pnameTable.Rows)
			{
				string sInvcNo = pnameRow["invoiceno_det_moto"].ToString();

				// invoice_no가 일치하는 경우 결과 테이블에 추가
				if (mstMap.ContainsKey(sInvcNo) && !sInvNoList.Contains(sInvcNo))
				{
					result.ImportRow(mstMap[sInvcNo]);
					sInvNoList.Add(sInvcNo);
				}
			}

			return result;
		}


	}
}
