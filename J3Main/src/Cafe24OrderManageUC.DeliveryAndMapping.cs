/*
 * Turns loaded Cafe24 order rows into sales or orders when an invoice number is entered, and
 * resolves each order line to an internal product through mapping tables. Pressing Enter in either
 * invoice box calls SaleOrOrderDelivery. It selects every grid row, counts the unprocessed rows
 * carrying that invoice, validates them with TransValid_Delivery, asks for dates and a storehouse
 * in a dialog and hands each matching row to Trans_Main. GetCafe24TableValid builds an order's
 * detail rows and looks each line up first in cafe24_prod, then in cafe24_prod_sync by name and
 * option, and last through SearchSyncProd, which lets the user pick a product and stores that
 * pairing. The methods share the grid selection, m_dtTable, the error table and the
 * delivery-product fields, and every SQL statement is assembled as text with string values passed
 * through SqlText.
 */
namespace J3Main {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Web;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Input;
	using System.Windows.Media.Effects;
	using MjLib;
	using MjWpfForms;
	using J3Main.DbObject;
	using System.Data.SqlClient;
	using J3Main.BaseClasses;


	/// <summary>
	/// Cafe24OrderManageUC.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class Cafe24OrderManageUC : MdiChildCommon {

		#region (버튼컨트롤)

		/// <summary>
		/// 상세설정 버튼이벤트
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnOption_Click(object sender, RoutedEventArgs e) {
			// Opens the detail-settings dialog over the same owner window and hands it the form
			// configuration m_cfgForm.
			var fWindow = new Cafe24OrderOptionWindow(m_cfgForm) {
				Owner = this.Owner
			};
			// ShowDialog returns a nullable bool; only an explicit true leads to InitFormConfig,
			// while false or null from cancelling or closing does nothing.
			if (fWindow.ShowDialog() == true) {
				InitFormConfig();
			}
		}

		/// <summary>
		/// 카페24상품, 배송비 매핑 버튼이벤트
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnMapping_Click(object sender, RoutedEventArgs e) {
			// The mapping dialog gets the same form configuration; its result is not acted on
			// here.
			var fWindow = new Cafe24OrderMappingWindow(m_cfgForm) {
				Owner = this.Owner
			};
			if (fWindow.ShowDialog() == true) {
			}
		}

		#endregion

		#region (폼설정)
		private void InitFormConfig() {
		}
		#endregion

		/// <summary>
		/// 송장번호 입력 > 매출 이벤트
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtSaleDelivery_KeyDown(object sender, KeyEventArgs e) {
			// Only Enter with a non-empty box starts the transfer; passing true selects the sale
			// path in SaleOrOrderDelivery.
			if (e.Key == Key.Return && txtSaleDelivery.Text.ToString() != string.Empty) {
				//매출넘기기
				SaleOrOrderDelivery(true, txtSaleDelivery.Text.ToString());

				// Runs whatever the outcome. SaleOrOrderDelivery selects every row, so clearing
				// the selection and the box returns the grid to its normal state and readies it
				// for the next invoice.
				dataGrid1.UnselectAll();
				txtSaleDelivery.Text = string.Empty;
			}
		}
		/// <summary>
		/// 송장번호 입력 > 주문 이벤트
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtOrderDelivery_KeyDown(object sender, KeyEventArgs e) {
			// Same as the sale box, but passing false sends SaleOrOrderDelivery down the order
			// path.
			if (e.Key == Key.Return && txtOrderDelivery.Text.ToString() != string.Empty) {
				//주문넘기기
				SaleOrOrderDelivery(false, txtOrderDelivery.Text.ToString());

				dataGrid1.UnselectAll();
				txtOrderDelivery.Text = string.Empty;
			}
		}

		/// <summary>
		/// 송장번호 입력 > 매출/주문 이벤트
		/// </summary>
		/// <param name="_bSaleYn"></param>
		/// <param name="_sDeliveryNum"></param>
		private void SaleOrOrderDelivery(bool _bSaleYn, string _sDeliveryNum) {
			// Without a loaded result table there is nothing to match, so the user is told and
			// nothing is selected.
			if (m_dtTable == null) {
				MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
				return;
			}
			// Selecting all rows makes every loaded row a candidate. The count below,
			// TransValid_Delivery and the processing loop all walk dataGrid1.SelectedItems, so
			// this must run before them.
			dataGrid1.SelectAll();
			int iCnt = 0;
			foreach (var row in dataGrid1.SelectedItems) {
				DataRow nRow = (row as System.Data.DataRowView).Row;
				// A row counts only if sale_midx and ord_midx are both empty and its
				// delivery_invoice equals the entered text exactly. For example, three rows with
				// invoice 123, one of which already has a sale_midx, give iCnt = 2.
				if (nRow["sale_midx"].ToString() == "" && nRow["ord_midx"].ToString() == "" && nRow["delivery_invoice"].ToString() == _sDeliveryNum) {
					iCnt++;
				}
			}
			if (iCnt == 0) {
				MessageBox.Show("해당 송장번호로 조회된 주문내역이 없거나\n\n이미 매출/주문 처리를 하였습니다.", "확인");
				return;
			}

			// The error table is emptied before validation and processing, so the list shown at
			// the end starts fresh for this invoice.
			m_dtTable_Err.Clear();
			// Validation covers the unprocessed rows with this invoice.
			if (!TransValid_Delivery(_sDeliveryNum)) return;
			ShopMallOrderToSaleDialog inputDialog = new ShopMallOrderToSaleDialog(true, true
				, true
				);
			inputDialog.Owner = this.Owner;
			// The dialog is switched to order mode only when this is not a sale.
			if (!_bSaleYn) inputDialog.m_bOrdYn = true;
			// OCODE는 무조건 문서설정 관할사업장으로 바인딩
			inputDialog.m_iOcode = int.Parse(GVar.ConfigDB.GetValue("카페24관할사업장", "1"));
			var dialogResult = inputDialog.ShowDialog();
			// Anything but an accepted dialog stops here, after validation but before any row is
			// processed.
			if (dialogResult != true) {
				return;
			}
			// 매출일자
			DateTime resultDate = inputDialog.ResultDate;
			// 수주일자 or 출고일자 구분값 (1 = 수주, 2 = 출고)
			int resultDateType = inputDialog.ResultDateType;
			// 사업장
			int resultStorehouseCode = inputDialog.ResultStorehouseCode;

			// 메인 로직
			double dbWork = double.Parse(dataGrid1.SelectedItems.Count.ToString());
			int iCount = 0;
			// The progress maximum is the number of selected rows, which after SelectAll is every
			// grid row, while Increase is called only for matching rows.
			var progress = new ProgressDialog();
			progress.Show(this.Owner, "주문자료처리중...", dbWork);
			if (dataGrid1.SelectedItems.Count > 0) {
				foreach (var row in dataGrid1.SelectedItems) {
					DataRow nRow = (row as System.Data.DataRowView).Row;
					// Re-applies the same filter as the count, so rows for other invoices and
					// already processed rows are passed over. A match adds to iCount only when
					// Trans_Main returns true.
					if (nRow["sale_midx"].ToString() == "" && nRow["ord_midx"].ToString() == "" && nRow["delivery_invoice"].ToString() == _sDeliveryNum) {
						progress.Increase();
						if (Trans_Main(nRow, resultDate, resultDateType, resultStorehouseCode, _bSaleYn)) {
							iCount += 1;
						}
					}
				}
			}
			progress.Close();

			// A short floating message appears only when every counted row went through. Otherwise
			// the error table is shown with the tally; for example, 3 matched and 2 succeeded
			// gives "처리대상 3건 중 2건 성공".
			if (iCnt == iCount) {
				FloatMsg.Show("※ 처리대상 " + iCnt.ToString() + "건 중 " + iCount.ToString() + "건 성공", this, false, 1000);
				dataGrid1.Focus();
			} else {
				ShowErrDataTable("※ 처리대상 " + iCnt.ToString() + "건 중 " + iCount.ToString() + "건 성공");
			}
		}

		#region (송장번호 입력-매출/주문 validation)
		/// <summary>
		/// 매출/주문 validation 체크
		/// </summary>
		/// <param name="_sDeliveryNum"></param>
		/// <returns></returns>
		private bool TransValid_Delivery(string _sDeliveryNum) {
			int iCnt = 0;

			//주문자료 체크
			if (m_dtTable == null) {
				MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
				return false;
			}
			// When called after SelectAll in SaleOrOrderDelivery, this check trips only for an
			// empty grid.
			if (dataGrid1.SelectedItems.Count == 0) {
				MessageBox.Show("[매출/주문 넘김] 처리할 주문자료가 없습니다.", Properties.Resources.Str01055);
				return false;
			}
			iCnt = 0;
			if (dataGrid1.SelectedItems.Count > 0) {
				foreach (var row in dataGrid1.SelectedItems) {
					DataRow nRow = (row as System.Data.DataRowView).Row;
					// Only unprocessed rows with the entered invoice are checked. The first row
					// whose customer check returns -1 stops validation with the orderer's name, so
					// later rows are not examined.
					if (nRow["sale_midx"].ToString() == "" && nRow["ord_midx"].ToString() == "" && nRow["delivery_invoice"].ToString() == _sDeliveryNum) { // 미처리분만
						if (this.GetCafe24_Cust_Valid(nRow) == -1) {
							MessageBox.Show("주문자명: [" + nRow["ordername"]?.ToString() + "]에 대한 거래처를 설정하지 않았습니다.", Properties.Resources.Str01055);
							return false;
						}
						iCnt++;
					}
				}
			}
			// Zero here means the selection held no unprocessed row for this invoice.
			if (iCnt == 0) {
				MessageBox.Show("매출/주문으로 처리할 자료가 없습니다.", Properties.Resources.Str01055);
				return false;
			}
			return true;
		}
		#endregion

		#region (주문코드하나에 대한 상세주문자료 자료테이블로 호출 & 상품자료테이블 생성)
		/// <summary>
		/// 주문코드하나에 대한 상세주문자료 자료테이블로 호출 & 상품자료테이블 호출한것에 매핑상품 코드부여
		/// </summary>
		/// <param name="_nRow"></param>
		/// <param name="_dtReturn"></param>
		/// <returns></returns>
		private bool GetCafe24TableValid(DataRow _nRow, out DataTable _dtReturn) {
			bool bProdCode = false;
			bool bResult = false;
			string sSql;
			int j;
			// Status codes a detail line must carry to be mapped; any other code, including the
			// empty one, is reported as not processable.
			var m_stWorkType = new List<string>() {
				"N10"   //상품준비중
				,"N20"  //배송준비중
				,"N21"  //배송대기
				,"N22"  //배송보류
				,"N30"  //배송중
				,"N40"  //배송완료
				,"N50"  //구매확정
			};

			// With the AddonChltmdans flag set, detail rows are built locally from the JSON items
			// attached to the order row instead of being fetched through Cafe24OrderSearchDetail.
			if (GVar.ConfigDB.AddonChltmdans) {
				// Copy gives a separate table, so rows added here do not go into the table
				// returned by GetCafe24OrderDetailSerchEmptyTable.
				_dtReturn = m_modCafe24.GetCafe24OrderDetailSerchEmptyTable().Copy();

				// The as-cast yields null when items is absent or not a JToken array. In that case
				// no row is added, and the empty-table check below reports the order.
				Newtonsoft.Json.Linq.JToken[] o = _nRow["items"] as Newtonsoft.Json.Linq.JToken[];


				if (o != null) {
					// Each item becomes one detail row. Order-level values are repeated from _nRow
					// on every row, while shop, prices, codes and quantity come from the item
					// itself.
					foreach (var item in o) {
						var dr = _dtReturn.NewRow();

						dr["shop_no"] = item["shop_no"].ToString();
						dr["order_id"] = _nRow["order_id"].ToString();
						// DBNull dates become DateTime.MinValue and DBNull amounts become 0, so
						// these columns are always filled.
						dr["order_date"] = _nRow["order_date"] != System.DBNull.Value ? (DateTime)_nRow["order_date"] : DateTime.MinValue;
						dr["payment_date"] = _nRow["payment_date"] != DBNull.Value ? (DateTime)_nRow["payment_date"] : DateTime.MinValue;
						dr["payment_method_name"] = _nRow["payment_method_name"].ToString();
						dr["billing_name"] = _nRow["billing_name"].ToString();
						dr["order_price_amount"] = _nRow["order_price_amount"] != System.DBNull.Value ? Convert.ToDouble(_nRow["order_price_amount"]) : 0;
						dr["shipping_fee"] = _nRow["shipping_fee"] != System.DBNull.Value ? Convert.ToDouble(_nRow["shipping_fee"]) : 0;
						dr["points_spent_amount"] = _nRow["points_spent_amount"] != System.DBNull.Value ? Convert.ToDouble(_nRow["points_spent_amount"]) : 0;
						dr["credits_spent_amount"] = _nRow["credits_spent_amount"] != System.DBNull.Value ? Convert.ToDouble(_nRow["credits_spent_amount"]) : 0;
						dr["coupon_shipping_fee_amount"] = _nRow["coupon_shipping_fee_amount"] != System.DBNull.Value ? Convert.ToDouble(_nRow["coupon_shipping_fee_amount"]) : 0;
						dr["membership_discount_amount"] = _nRow["membership_discount_amount"] != System.DBNull.Value ? Convert.ToDouble(_nRow["membership_discount_amount"]) : 0;
						dr["shipping_fee_discount_amount"] = _nRow["shipping_fee_discount_amount"] != System.DBNull.Value ? Convert.ToDouble(_nRow["shipping_fee_discount_amount"]) : 0;
						dr["app_discount_amount"] = _nRow["app_discount_amount"] != System.DBNull.Value ? Convert.ToDouble(_nRow["app_discount_amount"]) : 0;
						dr["point_incentive_amount"] = _nRow["point_incentive_amount"] != System.DBNull.Value ? Convert.ToDouble(_nRow["point_incentive_amount"]) : 0;
						dr["total_amount_due"] = _nRow["total_amount_due"] != System.DBNull.Value ? Convert.ToDouble(_nRow["total_amount_due"]) : 0;
						dr["payment_amount"] = _nRow["payment_amount"] != System.DBNull.Value ? Convert.ToDouble(_nRow["payment_amount"]) : 0;
						// The coupon discount is kept only when positive; zero or negative values
						// are stored as 0.
						dr["coupon_discount_total"] = GMod.ConvertToDouble(item["coupon_discount_total"]) > 0 ? GMod.ConvertToDouble(item["coupon_discount_total"]) : 0;
						dr["product_price"] = item["product_price"].ToString();
						dr["option_price"] = item["option_price"].ToString();
						dr["member_email"] = _nRow["member_email"].ToString();
						dr["member_id"] = _nRow["member_id"].ToString();
						dr["orderName"] = _nRow["orderName"].ToString();
						dr["orderPhone"] = _nRow["orderPhone"].ToString();
						dr["orderCellphone"] = _nRow["orderCellphone"].ToString();
						dr["receiverName"] = _nRow["receiverName"].ToString();
						dr["receiverPhone"] = _nRow["receiverPhone"].ToString();
						dr["receiverCellPhone"] = _nRow["receiverCellPhone"].ToString();
						dr["shipping_message"] = _nRow["shipping_message"].ToString();
						// Item fields missing from the JSON become empty strings, and a missing
						// quantity becomes 0.
						dr["order_item_code"] = item["order_item_code"] != null ? item["order_item_code"].ToString() : string.Empty;
						dr["product_no"] = item["product_no"] != null ? item["product_no"].ToString() : string.Empty;
						dr["product_code"] = item["product_code"] != null ? item["product_code"].ToString() : string.Empty;
						dr["product_name"] = item["product_name"] != null ? item["product_name"].ToString() : string.Empty;
						dr["custom_product_code"] = item["custom_product_code"] != null ? item["custom_product_code"].ToString() : string.Empty;
						dr["custom_variant_code"] = item["custom_variant_code"] != null ? item["custom_variant_code"].ToString() : string.Empty;
						dr["quantity"] = item["quantity"] != null ? Convert.ToDouble(item["quantity"]) : 0;

						// Converts the item's status text into the same codes listed in
						// m_stWorkType. Unrecognised text gives an empty code, which the status
						// check below rejects.
						var sValue = item["status_text"] != null ? item["status_text"].ToString() : string.Empty;
						string sStatusCode = string.Empty;
						switch (sValue) {
							case "상품준비중":
								sStatusCode = "N10";
								break;
							case "배송준비중":
								sStatusCode = "N20";
								break;
							case "배송대기":
								sStatusCode = "N21";
								break;
							case "배송보류":
								sStatusCode = "N22";
								break;
							case "배송중":
								sStatusCode = "N30";
								break;
							case "배송완료":
								sStatusCode = "N40";
								break;
							case "구매확정":
								sStatusCode = "N50";
								break;
							default:
								sStatusCode = string.Empty;
								break;
						}
						dr["order_status"] = sStatusCode;

						_dtReturn.Rows.Add(dr);
					}
				}
			} else {
				// Otherwise the details are fetched by order id and cafe24_key using dtpDate.Text1
				// and Text2, with the last argument fixed to "1".
				_dtReturn = m_modCafe24.Cafe24OrderSearchDetail(
					GVar.Db, _nRow["order_id"].ToString(), "",
					dtpDate.Text1, dtpDate.Text2, "", "", "", "",
					false, _nRow["cafe24_key"].ToString(), "1");
			}




			// A null or empty result is logged against the order and ends the method with false.
			if (_dtReturn == null) {
				SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]에 상세자료를 가져오지 못하였습니다.");
				return false;
			}
			if (_dtReturn.Rows.Count == 0) {
				SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]에 상세자료를 가져오지 못하였습니다.");
				return false;
			}
			// Missing header columns are added, then filled from the order row on every detail
			// row. Each line then carries its own cafe24_key, ocode, ccode, sync_type, shop_name
			// and mall_id.
			if (_dtReturn != null && _dtReturn.Rows.Count > 0) {
				if (!_dtReturn.Columns.Contains("cafe24_key")) { _dtReturn.Columns.Add("cafe24_key", typeof(System.String)); }
				if (!_dtReturn.Columns.Contains("ocode")) { _dtReturn.Columns.Add("ocode", typeof(System.String)); }
				if (!_dtReturn.Columns.Contains("sync_type")) { _dtReturn.Columns.Add("sync_type", typeof(System.String)); }
				if (!_dtReturn.Columns.Contains("shop_name")) { _dtReturn.Columns.Add("shop_name", typeof(System.String)); }
				if (!_dtReturn.Columns.Contains("mall_id")) { _dtReturn.Columns.Add("mall_id", typeof(System.String)); }
				if (!_dtReturn.Columns.Contains("ccode")) { _dtReturn.Columns.Add("ccode", typeof(System.String)); }

				foreach (DataRow nRow in _dtReturn.Rows) {
					nRow["cafe24_key"] = _nRow["cafe24_key"];
					nRow["ocode"] = _nRow["ocode"].ToString();
					nRow["ccode"] = _nRow["ccode"].ToString();
					nRow["sync_type"] = _nRow["sync_type"].ToString();
					nRow["shop_name"] = _nRow["shop_name"].ToString();
					nRow["mall_id"] = _nRow["mall_id"].ToString();
				}
			}
			for (j = 0; j < _dtReturn.Rows.Count; j++) {
				DataRow nRow = _dtReturn.Rows[j];
				// Lines are resolved in three steps, each accepted only when it returns exactly
				// one product: the cafe24_prod mapping, the cafe24_prod_sync name-and-option
				// mapping, and finally an interactive pick in SearchSyncProd.
				if (m_stWorkType.Contains(nRow["order_status"].ToString())) {
					bProdCode = false;
					sSql = "SELECT b.code, b.code1, b.name, b.norm, b.tax_yn, b.cafe24_code, b.code2, b.packqty, b.bowlpackqty ";
					sSql += ", b.hidden";
					sSql += " FROM cafe24_prod AS a";
					sSql += " INNER JOIN product_m AS b ON a.pcode = b.code";
					sSql += " WHERE";
					// The key from the order row is placed in the SQL unquoted, and product_code
					// narrows the match only when it is present.
					sSql += " a.c24_kcode =" + _nRow["cafe24_key"]?.ToString();
					sSql += " AND a.product_no = '" + SqlText(nRow["product_no"].ToString()) + "'";
					if (nRow["product_code"].ToString() != "") {
						sSql += " AND a.product_code = '" + SqlText(nRow["product_code"].ToString()) + "'";
					}
					// The option code comes from custom_variant_code when present. Otherwise, if
					// option_id and option_value are both set, it is product_code followed by
					// option_id; for example, P0001 and 000A give P0001000A. With neither,
					// option_code is not filtered.
					if (nRow["custom_variant_code"].ToString() != "") {
						sSql += " AND a.option_code = '" + SqlText(nRow["custom_variant_code"].ToString()) + "'";
					} else if (nRow["option_id"].ToString() != "" && nRow["option_value"].ToString() != "") {
						sSql += " AND a.option_code = '" + SqlText(nRow["product_code"].ToString() + nRow["option_id"].ToString()) + "'";
					}
					DataTable dt = GVar.Db.GetDataTable(sSql, true, false);
					if (dt != null && dt.Rows.Count == 1) {
						bProdCode = true;
					}
					// The fallback matches on product name and option value text alone, without
					// the cafe24 key.
					if (!bProdCode) {
						sSql = "SELECT b.code, b.code1, b.name, b.norm, b.tax_yn, b.cafe24_code, b.code2, b.packqty, b.bowlpackqty";
						sSql += ", b.hidden";
						sSql += " FROM cafe24_prod_sync AS a";
						sSql += " INNER JOIN product_m AS b ON a.pcode = b.code";
						sSql += " WHERE";
						sSql += " a.prodname = '" + SqlText(nRow["product_name"].ToString()) + "'";
						sSql += " AND a.optionname = '" + SqlText(nRow["option_value"].ToString()) + "'";
						dt = GVar.Db.GetDataTable(sSql, true, false);
						if (dt != null && dt.Rows.Count == 1) {
							bProdCode = true;
						}
						if (!bProdCode) {
							dt = null;
							// SearchSyncProd may open a window for the user. A cancelled pick
							// returns false and leaves the line unmapped, and a pick whose query
							// yields anything other than one row is treated as unmapped too.
							if (SearchSyncProd(nRow["product_name"].ToString(), nRow["option_value"].ToString(), out dt)) {
								if (dt != null && dt.Rows.Count == 1) {
									bProdCode = true;
								}
							} else {
								bProdCode = false;
							}
						}
					}
					// Unmapped and hidden products are logged and skipped without stopping the
					// loop; only lines that pass get detail_pcode and the other detail fields.
					if (!bProdCode) { //cafe24 판매할 상품기본 정보를 설정하고 상품관리에서 이곳에 설정한 상품코드로 셋팅
						SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "], 상세주문번호 : [" + nRow["order_item_code"].ToString() + "]에 매핑상품이 없기때문에 해당 상품은 건너뜁니다.");
					} else if (GMod.ConvertToInt(dt.Rows[0]["hidden"]) == 1) {
						SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "], 상세주문번호 : [" + nRow["order_item_code"].ToString() + "] " + System.Environment.NewLine + "매핑된 상품코드 [" + dt.Rows[0]["code1"].ToString() + "]가 숨김 상태이기 때문에 해당 상품은 건너뜁니다.");
					} else {
						nRow["detail_pcode"] = dt.Rows[0]["code"].ToString();
						nRow["detail_pname"] = dt.Rows[0]["name"].ToString();
						nRow["detail_pnorm"] = dt.Rows[0]["norm"].ToString();
						nRow["detail_tax_type"] = dt.Rows[0]["tax_yn"].ToString();
						nRow["packqty"] = dt.Rows[0]["packqty"].ToString();
						nRow["bowlpackqty"] = dt.Rows[0]["bowlpackqty"].ToString();
						// AcceptChanges commits these edits in the DataTable, so the row's state
						// is Unchanged afterwards.
						nRow.AcceptChanges();
					}
				} else {
					// A line whose status is outside m_stWorkType is logged and left without
					// detail_pcode.
					SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "] 는 자료를 처리할 주문상태가 아닙니다.\n처리가능주문상태 : 상품준비중, 배송준비중, 배송대기, 배송보류, 배송중, 배송완료");
				}
			}
			// The result is true as soon as one line has a product code, so an order with some
			// skipped lines still succeeds; it is false only when no line mapped.
			for (j = 0; j < _dtReturn.Rows.Count; j++) {
				if (_dtReturn.Rows[j]["detail_pcode"].ToString() != "") {
					bResult = true;
					break;
				}
			}

			return bResult;
		}
		#endregion

		#region (싱크된 매핑테이블에서도 찾이못하였을때 판단불가 처리)
		/// <summary>
		/// [판단불가] cafe24_prod_sync 테이블에 상품명&옵션명으로 검색하였을 경우, 매핑팝업을 호출하여 매핑테이블에 없을경우 추가시켜주고
		/// 매출넘김 과 동시에 해당 cafe24_prod 매핑테이블에 등록시켜줌
		/// </summary>
		/// <param name="_sPname">검색어1([판단불가] 상품명)</param>
		/// <param name="_sOptionName">검색어2([판단불가] 옵션명)</param>
		/// <param name="dtTable"></param>
		/// <returns></returns>
		private bool SearchSyncProd(string _sPname, string _sOptionName, out DataTable dtTable) {
			int iPcode = -1;
			dtTable = null;
			DataRow fRow = null;
			string sTitle = string.Empty;
			string sSql = string.Empty;
			// The prompt names the product and adds the option only when one is given; for
			// example, name A with no option gives "매핑할 상품명:A".
			if (_sOptionName == "") {
				sTitle = "매핑할 상품명:" + _sPname;
			} else {
				sTitle = "매핑할 상품명:" + _sPname + ", 옵션명" + _sOptionName;
			}

			MsgBox.ShowInformation(sTitle, Properties.Resources.Str01067);
			// The PC setting chooses between the full product finder and the informal one. Both
			// allow a single pick with no new products and use the login user's office code.
			// bool.Parse throws on anything other than True or False.
			if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"))) {
				var pWindow = new ProductFindWindow.Params("");
				pWindow.IsAllowMultiSelect = false;
				pWindow.IsAllowProdAddNew = false;
				pWindow.MarsaProdTitle = sTitle;
				pWindow.Ocode = GVar.LoginUser.OfficeCode;
				fRow = DbObject.TableBase.ShowFindWindow(new DbObject.ProductTable.DataFind(), pWindow, Window.GetWindow(this));
			} else {
				var pWindow = new ProductInformalFindWindow.Params("");
				pWindow.IsAllowMultiSelect = false;
				pWindow.IsAllowProdAddNew = false;
				pWindow.BramezaProdTitle = sTitle;
				pWindow.Ocode = GVar.LoginUser.OfficeCode;
				fRow = DbObject.TableBase.ShowFindWindow(new DbObject.ProductTable.DataFind(), pWindow, Window.GetWindow(this));
			}

			// A null row means nothing was picked, so iPcode stays -1 and the method returns false
			// with dtTable null.
			if (fRow != null) {
				iPcode = int.Parse(fRow["code"].ToString());
			}
			if (iPcode != -1) {
				// The chosen product is first recorded in cafe24_prod_sync and then read back by
				// code, name and option, giving the caller the same columns as its own sync
				// lookup. GetCafe24TableValid accepts the result only when it has exactly one row.
				InsertImProdMapping(iPcode, _sPname, _sOptionName);
				sSql = "SELECT b.code, b.code1, b.name, b.norm, b.tax_yn, b.cafe24_code, b.code2, b.packqty, b.bowlpackqty";
				sSql += ", b.hidden";
				sSql += " FROM cafe24_prod_sync AS a";
				sSql += " INNER JOIN product_m AS b ON a.pcode = b.code";
				sSql += " WHERE";
				sSql += " a.pcode = " + iPcode.ToString();
				sSql += " AND a.prodname = '" + SqlText(_sPname) + "'";
				sSql += " AND a.optionname = '" + SqlText(_sOptionName) + "'";
				dtTable = GVar.Db.GetDataTable(sSql, true, false);
			} else {
				return false;
			}
			return true;
		}


		/// <summary>
		/// [판단불가] 상품미매핑 상품 확인후 매핑 입력
		/// </summary>
		/// <param name="_iPcode">검색된 상품마스터 코드</param>
		/// <param name="_sPname">검색어1([판단불가] 상품명)</param>
		/// <param name="_sOptionName">검색어2([판단불가] 옵션명)</param>
		private void InsertImProdMapping(int _iPcode, string _sPname, string _sOptionName) {
			string sSql = string.Empty;
			// Identifiers are quoted with backticks, the product code is written as a number, and
			// the name and option pass through SqlText.
			sSql = "INSERT INTO `cafe24_prod_sync` (`pcode`, `prodname`, `optionname`) VALUES (";
			sSql += string.Format("{0}, '{1}', '{2}')", _iPcode, SqlText(_sPname), SqlText(_sOptionName));
			GVar.Db.ExecuteNonQuerySilent(sSql);
		}
		#endregion

		#region (cafe24출력 테이블 key 찾기)

		private void SetCafeKey() {
			string sSql = string.Empty;
		}
		#endregion

		#region (배송비 매핑된 제품 가져오기)
		/// <summary>
		/// 배송비 매핑된 제품 가져오기
		/// </summary>
		private void GetCafe24DeliveryItem(string _cafe24_Key) {
			string sSql = string.Empty;
			// The delivery-fee product is stored in cafe24_prod_sync as a mapping whose product
			// and option names are both 배송비매핑_ followed by the key; for example, key 3 gives
			// 배송비매핑_3.
			sSql = "SELECT a.pcode, b.name ";
			sSql += " FROM cafe24_prod_sync as a ";
			sSql += " INNER JOIN product_m as b on a.pcode=b.code ";
			sSql += " WHERE a.prodname = '배송비매핑_" + SqlText(_cafe24_Key) + "'";
			sSql += " AND a.optionname = '배송비매핑_" + SqlText(_cafe24_Key) + "'";
			var dt = GVar.Db.GetDataTable(sSql, true, false);
			// A failed query or no matching row resets the fields to -1 and empty; with several
			// rows, the first one is used.
			if (dt == null) {
				m_iPcode_Delivery = -1;
				m_sPname_Delivery = string.Empty;
				return;
			} else if (dt.Rows.Count > 0) {
				m_iPcode_Delivery = int.Parse(dt.Rows[0]["pcode"].ToString());
				m_sPname_Delivery = dt.Rows[0]["name"].ToString();
			} else {
				m_iPcode_Delivery = -1;
				m_sPname_Delivery = "";
			}
		}
		#endregion

		#region (매출주문으로넘김_마춤)
		/// <summary>
		/// 확인효율을 위해 매핑체크만 우선 테이블 생성, 매핑된상품판단은 trans
		/// </summary>
		/// <returns></returns>
		private DataTable OrderProdMapingCheck() {
			// Only prodname and optionname are filled for the rows added below; the other columns
			// stay empty here.
			DataTable dtFind = new DataTable();
			dtFind.Columns.Add(new DataColumn("code", typeof(string)));
			dtFind.Columns.Add(new DataColumn("pcode", typeof(string)));
			dtFind.Columns.Add(new DataColumn("code1", typeof(string)));
			dtFind.Columns.Add(new DataColumn("pname", typeof(string)));
			dtFind.Columns.Add(new DataColumn("pnorm", typeof(string)));
			dtFind.Columns.Add(new DataColumn("prodname", typeof(string)));
			dtFind.Columns.Add(new DataColumn("optionname", typeof(string)));

			bool bProdCode = false;
			string sSql = string.Empty;
			DataTable dt;
			DataTable dt2 = new DataTable();
			var m_stWorkType = new List<string>() {
				"N10"   //상품준비중
				,"N20"  //배송준비중
				,"N21"  //배송대기
				,"N22"  //배송보류
				,"N30"  //배송중
				,"N40"  //배송완료
				,"N50"  //구매확정
			};
			// Unlike GetCafe24TableValid, this always fetches details with the row's shop_no and
			// never opens a picker, so it only gathers which name/option pairs lack a mapping.
			foreach (var row in dataGrid1.SelectedItems) {
				DataRow nRow = (row as System.Data.DataRowView).Row;
				dt = m_modCafe24.Cafe24OrderSearchDetail(GVar.Db, nRow["order_id"].ToString(), ""
					, dtpDate.Text1, dtpDate.Text2, "", "", "", "", false, nRow["cafe24_key"].ToString(), nRow["shop_no"].ToString());
				if (dt == null) {
					SetErrDataTable(nRow, "주문번호: [" + nRow["order_id"].ToString() + "]에 상세자료를 가져오지 못하였습니다.");
					continue;
				}
				if (dt.Rows.Count == 0) {
					SetErrDataTable(nRow, "주문번호: [" + nRow["order_id"].ToString() + "]에 상세자료를 가져오지 못하였습니다.");
					continue;
				}

				for (int j = 0; j < dt.Rows.Count; j++) {
					DataRow nRow1 = dt.Rows[j];
					// Uses the same status filter and the same cafe24_prod lookup rules as
					// GetCafe24TableValid, including how option_code is built.
					if (m_stWorkType.Contains(nRow1["order_status"].ToString())) {
						bProdCode = false;
						dt2 = null;
						sSql = "SELECT b.code, b.code1, b.name, b.norm, b.tax_yn, b.cafe24_code, b.code2, b.packqty, b.bowlpackqty FROM cafe24_prod AS a";
						sSql += " INNER JOIN product_m AS b ON a.pcode = b.code";
						sSql += " WHERE";
						sSql += " a.c24_kcode=" + nRow["cafe24_key"].ToString();
						sSql += " AND a.product_no = '" + SqlText(nRow1["product_no"].ToString()) + "'";
						if (nRow1["product_code"].ToString() != "") {
							sSql += " AND a.product_code = '" + SqlText(nRow1["product_code"].ToString()) + "'";
						}
						if (nRow1["custom_variant_code"].ToString() != "") {
							sSql += " AND a.option_code = '" + SqlText(nRow1["custom_variant_code"].ToString()) + "'";
						} else if (nRow1["option_id"].ToString() != "" && nRow1["option_value"].ToString() != "") {
							sSql += " AND a.option_code = '" + SqlText(nRow1["product_code"].ToString() + nRow1["option_id"].ToString()) + "'";
						}
						DataTable dtChk = GVar.Db.GetDataTable(sSql, true, false);
						if (dtChk != null && dtChk.Rows.Count == 1) {
							bProdCode = true;
						}
						if (!bProdCode) {
							sSql = "SELECT a.pcode, a.prodname, a.optionname ";
							sSql += ", b.code, b.code1, b.name, b.norm, b.tax_yn, b.cafe24_code, b.code2, b.packqty, b.bowlpackqty";
							sSql += " FROM cafe24_prod_sync AS a ";
							sSql += " INNER JOIN product_m AS b ON a.pcode = b.code";
							// Shipping-fee mappings begin with the five characters 배송비매핑, so
							// LEFT(prodname, 5) keeps them from matching an ordinary product.
							sSql += " WHERE LEFT(prodname, 5) <> '배송비매핑' ";      //잠시 숨막기위해 추가함
							sSql += " AND prodname = '" + SqlText(nRow1["product_name"].ToString()) + "'";
							sSql += " AND optionname = '" + SqlText(nRow1["option_value"].ToString()) + "'";
							dt2 = GVar.Db.GetDataTable(sSql, true, false);
							// When the sync lookup finds nothing, the name/option pair is added to
							// dtFind and the line is skipped without an error entry.
							if (dt2 == null) {
								DataRow dr = dtFind.NewRow();
								dr["prodname"] = nRow1["product_name"].ToString();
								dr["optionname"] = nRow1["option_value"].ToString();
								dtFind.Rows.Add(dr);
								continue;
							} else if (dt2.Rows.Count == 0) {
								DataRow dr = dtFind.NewRow();
								dr["prodname"] = nRow1["product_name"].ToString();
								dr["optionname"] = nRow1["option_value"].ToString();
								dtFind.Rows.Add(dr);
								continue;
							} else if (dt2 != null && dt2.Rows.Count == 1) {
								bProdCode = true;
							}
						}

						// This branch is reached without a mapping only when the sync lookup
						// returned more than one row; that line is logged as unmapped.
						if (!bProdCode) { //Cafe24 판매할 상품기본 정보를 설정하고 상품관리에서 이곳에 설정한 상품코드로 셋팅
							SetErrDataTable(nRow1, "주문번호: [" + nRow1["order_id"].ToString() + "], 상세주문번호 : [" + nRow1["order_item_code"].ToString() + "]에 매핑상품이 없기때문에 해당 상품은 건너뜁니다.");
							continue;
						} else {
							// dt2 holds a row only when the sync lookup ran. A direct cafe24_prod
							// match leaves dt2 null, so the else branch copies from dtChk.
							if (dt2 != null && dt2.Rows.Count > 0) {
								nRow1["detail_pcode"] = dt2.Rows[0]["code"].ToString();
								nRow1["detail_pname"] = dt2.Rows[0]["name"].ToString();
								nRow1["detail_pnorm"] = dt2.Rows[0]["norm"].ToString();
								nRow1["detail_tax_type"] = dt2.Rows[0]["tax_yn"].ToString();
								nRow1["packqty"] = dt2.Rows[0]["packqty"].ToString();
								nRow1["bowlpackqty"] = dt2.Rows[0]["bowlpackqty"].ToString();
							} else {
								nRow1["detail_pcode"] = dtChk.Rows[0]["code"].ToString();
								nRow1["detail_pname"] = dtChk.Rows[0]["name"].ToString();
								nRow1["detail_pnorm"] = dtChk.Rows[0]["norm"].ToString();
								nRow1["detail_tax_type"] = dtChk.Rows[0]["tax_yn"].ToString();
								nRow1["packqty"] = dtChk.Rows[0]["packqty"].ToString();
								nRow1["bowlpackqty"] = dtChk.Rows[0]["bowlpackqty"].ToString();
							}
							nRow1.AcceptChanges();
						}
					} else {
						// Lines with a status outside the list are logged against the grid row and
						// get no product fields.
						SetErrDataTable(nRow, "주문번호: [" + nRow1["order_id"].ToString() + "] 는 자료를 처리할 주문상태가 아닙니다.\n처리가능주문상태 : 상품준비중, 배송준비중, 배송대기, 배송보류, 배송중, 배송완료");
					}
				}
				for (int j = 0; j < dt.Rows.Count; j++) {
					if (dt.Rows[j]["detail_pcode"].ToString() != "") {
						break;
					}
				}
			}

			// The returned table lists unmapped name/option pairs, one row per line that lacks a
			// mapping, so the same pair can appear more than once.
			return dtFind;
		}
		#endregion

		#region (카페24 제외주문번호)
		private void InsertExceptOrd(string _sOrderNo, string _sDetail_Sno) {
			string sSql = string.Empty;
			// Inserts the order number and detail number only when the exclusion table has no row
			// for that pair, so repeated calls leave a single entry.
			if (GVar.Db.GetRowCount("allalor_except_order_cafe24", "orderNo = '" + SqlText(_sOrderNo) + "' AND detail_sno = '" + SqlText(_sDetail_Sno) + "'", true) == 0) {
				sSql = "INSERT INTO `allalor_except_order_cafe24` (`orderNo`, `detail_sno`) VALUES (";
				sSql += string.Format("'{0}', '{1}')", SqlText(_sOrderNo), SqlText(_sDetail_Sno));
				GVar.Db.ExecuteNonQuerySilent(sSql);
			}
		}

		/// <summary>
		/// 카페24 제외 주문번호 여부( 해당 주문번호 자료가 있으면 매출 건너뜀 오류도 없이 건너뜀)
		/// </summary>
		/// <param name="_sOrderNo"></param>
		/// <param name="_sDetail_Sno"></param>
		/// <returns></returns>
		private bool ExceptOrdYn(string _sOrderNo, string _sDetail_Sno) {
			// Any matching row counts as excluded.
			if (GVar.Db.GetRowCount("allalor_except_order_cafe24", "orderNo = '" + SqlText(_sOrderNo) + "' AND detail_sno = '" + SqlText(_sDetail_Sno) + "'", true) > 0) {
				return true;
			}
			return false;
		}
		#endregion

		/// <summary>
		/// SQL 문자열 리터럴용 이스케이프
		/// </summary>
		/// <param name="_sValue"></param>
		/// <returns></returns>
		private static string SqlText(string _sValue) {
			// Doubles backslashes and single quotes for use inside a quoted SQL literal, and turns
			// null into an empty string; for example, a'b\c becomes a''b\\c.
			return _sValue == null ? string.Empty : _sValue.Replace("\\", "\\\\").Replace("'", "''");
		}

		private void cmbOrderStatus_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e) {
			if (e.CloseMode == DevExpress.Xpf.Editors.PopupCloseMode.Normal) {
				// An empty selection is replaced by all items, so all statuses are saved rather
				// than nothing.
				if (cmbOrderStatus.SelectedItems.Count == 0) {
					cmbOrderStatus.SelectAllItems();
				}

				string sValue = string.Empty;
				string sValue_Total = string.Empty;
				var SelectArray = cmbOrderStatus.SelectedItems;

				for (int i = 0; i < SelectArray.Count; i++) {
					// The first column of each selected row is joined with commas and the trailing
					// comma is removed; for example, rows A and B give "A,B".
					sValue = (SelectArray[i] as System.Data.DataRowView).Row.ItemArray[0].ToString();
					sValue_Total = sValue_Total + sValue + ",";
				}
				sValue_Total = sValue_Total.Substring(0, sValue_Total.Length - 1);
				// Saved under the form setting 카페24_주문상태 only on a normal close; other close modes
				// keep the previous value.
				m_cfgForm.SetValue("카페24_주문상태", sValue_Total);
			}
		}
	}
}
