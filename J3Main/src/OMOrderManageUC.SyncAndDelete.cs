/*
 * Maps Coupang order lines to in-house products, records and removes the order and sale sync rows
 * that link orders to vouchers, opens an order's detail popup, and computes reward points.
 * Failures during mapping and deletion are written with SetErrDataTable into the shared error
 * table m_dtTable_Err, which ShowErrDataTable later shows. The current store key i_OmKey is set by
 * the store combo box and used by every query and insert here. Deleting runs in a fixed order:
 * TransDel_Link clears the errors, checks the selection with TransDelValid, asks for confirmation,
 * then calls SaleDel and OrdDel for each selected row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using MjLib.DB;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using J3Main.BaseClasses;
using J3Main.DbObject;

namespace J3Main {
	public partial class OMOrderManageUC : J3Main.MdiChildCommon {

		#region 상품 가져오기
		/// <summary>
		/// 주문건과 연결된 상품정보를 동기화하여 가져옵니다.
		/// </summary>
		/// <param name="_nRow">주문자료</param>
		/// <param name="_dtReturn">상품정보 리턴변수</param>
		/// <returns>처리결과확인</returns>
		private bool GetProdValid_Coupang(DataRow _nRow, out DataTable _dtReturn)
		{
			DataTable dt = null;
			string s_ExecQuery = string.Empty;
			int k_Code = -1;
			_dtReturn = null;

			// Fetches the order's detail lines for the current store. A null or empty result is
			// logged against the order and stops processing before any line is touched.
			_dtReturn = m_modCoupangApi.OrderSheetDetailSearch(GVar.Db, false, i_OmKey, _nRow["orderId"].ToString());

			if (_dtReturn == null || _dtReturn.Rows.Count == 0)
			{
				SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderId"].ToString() + "]에 상세자료를 가져오지 못하였습니다.");
				return false;
			}

			// Every detail line must have one of these statuses. The first line outside the list
			// fails the whole order, but lines handled before it keep the product data already
			// written to them.
			List<string> m_L_OfficeCode = new List<string>() {"ACCEPT", "INSTRUCT", "DEPARTURE", "DELIVERING", "FINAL_DELIVERY", "NONE_TRACKING" };	// 처리가능 주문상태확인 배열

			for (int i = 0; i < _dtReturn.Rows.Count; i++)
			{
				DataRow _dr = _dtReturn.Rows[i];
				if (m_L_OfficeCode.Contains(_dr["status"].ToString()))
				{
					// Looks up the product mapped to this line by store key, seller product id and
					// vendor item id. The two text values are escaped before they are put into the
					// SQL.
					s_ExecQuery = "SELECT b.code, b.code1, b.name, b.norm, b.tax_yn, b.packqty, b.bowlpackqty FROM om_prod_sync AS a";
					s_ExecQuery += " INNER JOIN product_m AS b ON a.pcode = b.code";
					s_ExecQuery += " WHERE";
					s_ExecQuery += " a.om_key = " + i_OmKey.ToString();
					s_ExecQuery += " AND a.om_pcode = '" + EscapeSqlText(_dr["sellerProductId"].ToString()) + "'";
					s_ExecQuery += " AND a.om_opcode = '" + EscapeSqlText(_dr["vendorItemId"].ToString()) + "'";

					dt = GVar.Db.GetDataTable(s_ExecQuery, true, false);
					if (dt == null || dt.Rows.Count == 0)
					{
						// If the user declines to map, k_Code stays -1 and the line ends in the
						// error at the bottom of the loop.
						if (MsgBox.ShowYesNo("주문번호: [" + _nRow["orderId"].ToString() + "] \r\n" + _dr["sellerProductName"].ToString() + " " + _dr["sellerProductItemName"].ToString() + "\r\n매핑된 상품이 없습니다. 매핑하시겠습니까? ", "상품매핑") == System.Windows.MessageBoxResult.Yes)
						{
							if (k_Code == -1)
							{
								// Repeats until the user cancels the search window, a mapping is
								// saved, or the user refuses to pick another product after a
								// duplicate.
								while (true)
								{
									//---------------------------------------------------------
									//상품검색창 분기 설정파일에 읽기 No=약식상품 Yes =정식상품
									//---------------------------------------------------------
									bool bIsLight = bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"));
									//---------------------------------------------------------
									//상품코드로 상품정보 가져오기
									//---------------------------------------------------------
									if (bIsLight == false)
									{
										var param = new ProductFindWindow.Params("");
										param.IsShowBoxData = false;                 // 패키지정보를 상품명에 보여줌
										param.IsGetByBarCode = true;                 // 입력문자와 상관없이 바코드로 상품을 검색함
										param.IsAllowMultiSelect = false;            // 한개의 상품정보만 추가할수 없음.
										param.Ocode = GVar.LoginUser.OfficeCode;     // 선택한 소속상품만 보여주기로 함.


										var retRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), param, Window.GetWindow(this));
										if (retRow == null)
										{
											break;
										}
										// The chosen product code becomes the mapping target. If
										// the mapping insert is refused, it is reset to -1 below.
										k_Code = int.Parse(retRow["code"].ToString());

										if (InsertSiteProductMapping(k_Code, _dr) == true)
										{
											break;  // 필요한 자료만 입력하기 위해 반복문 해제.
										}
										else
										{
											// Resetting to -1 means that if the user stops here,
											// the line falls through to the no-mapping error.
											k_Code = -1;
											retRow = null;
											if (MsgBox.ShowYesNo("이미 매핑된 상품입니다. 다른 상품을 선택하시겠습니까?", "매핑상품") != MessageBoxResult.Yes)
											{
												break;
											}
										}
									}
									else
									{
										var iparam = new ProductInformalFindWindow.Params("");
										iparam.IsShowBoxData = false;                 // 패키지정보를 상품명에 보여줌
										iparam.IsGetByBarCode = true;                 // 입력문자와 상관없이 바코드로 상품을 검색함
										iparam.IsAllowMultiSelect = false;            // 한개의 상품정보만 추가할수 없음.
										iparam.Ocode = GVar.LoginUser.OfficeCode;     // 선택한 소속상품만 보여주기로 함.


										var iretRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), iparam, Window.GetWindow(this));
										if (iretRow == null)
										{
											break;
										}
										k_Code = int.Parse(iretRow["code"].ToString());

										if (InsertSiteProductMapping(k_Code, _dr) == true)
										{
											break;  // 필요한 자료만 입력하기 위해 반복문 해제.
										}
										else
										{
											k_Code = -1;
											iretRow = null;
											if (MsgBox.ShowYesNo("이미 매핑된 상품입니다. 다른 상품을 선택하시겠습니까?", "매핑상품") != MessageBoxResult.Yes)
											{
												break;
											}
										}
									}
								}
							}
						}
					}

					// Applies only when the mapping already existed. A mapping created in the loop
					// above leaves dt as the empty lookup result, and that case is handled further
					// down.
					if (dt != null && dt.Rows.Count > 0) // 찾은코드가 있을때는 상품찾기 리스트로 넘어가지 않으므로, 이곳에서 맵핑 생산시켜줌.
					{
						k_Code = int.Parse(dt.Rows[0]["code"].ToString());

						///////////////////////////////////
						// 박스관리2 세트상품 분해
						if( GVar.ConfigDB.AddonBoxManage2  &&  GVar.ConfigDB.ProductSetType_BoxManage2 == 0 )
						{
							bool isSetPro = ProductTable.GetSetYn(k_Code, GVar.Db) == 2;   // 등록된 상품정보가 세트인지 체크

							// nRow is dt.Rows[0], so overwriting it below makes the detail_* copy
							// at the end of the loop use the child product instead of the set.
							DataRow nRow = dt.Rows[0];
						
							if( isSetPro == true  )
							{
								// Reads the child products of the set together with each child's
								// quantity. Only the first child row is used.
								s_ExecQuery = " SELECT m.* , s.child_qty";
								s_ExecQuery += " FROM (( product_m as m ";
								s_ExecQuery += " INNER JOIN product_set AS s ON m.code = s.child_pcode )";
								s_ExecQuery += " INNER JOIN product_m AS m2 ON s.parent_pcode = m2.code )";

								s_ExecQuery += string.Format(" WHERE m2.code = {0} ", k_Code );

								
								DataTable _temp = GVar.Db.GetDataTable( s_ExecQuery, true, false);
								if( _temp == null || _temp.Rows.Count==0)    
								{
									// A set with no children is treated as unmapped and fails the
									// order.
									k_Code = -1;
								}
								else
								{
									// 자식의 상품정보를 덮어씌움.
									nRow["code"] = _temp.Rows[0]["code"].ToString();
									nRow["name"] = _temp.Rows[0]["name"].ToString();
									nRow["norm"] = _temp.Rows[0]["norm"].ToString();
									nRow["tax_yn"] = _temp.Rows[0]["tax_yn"].ToString();
									nRow["packqty"] = _temp.Rows[0]["packqty"].ToString();
									nRow["bowlpackqty"] = _temp.Rows[0]["bowlpackqty"].ToString();

									// Converts set quantity into child quantity. For example, 3
									// sets with child_qty 4 give a shippingCount of 12.
									_dr["shippingCount"] = GMod.ConvertToDouble(_dr["shippingCount"].ToString()) * GMod.ConvertToDouble(_temp.Rows[0]["child_qty"].ToString()) ;    // 업체가 판매하는 상품수량에 연결된 상품의 수만큼 곱했다.


									// The mapping update and the detail fields below now refer to
									// the child code.
									k_Code = GMod.ConvertToInt(_temp.Rows[0]["code"].ToString());
								}
							}

						}

					}


					if (k_Code == -1)
					{
						SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderId"].ToString() + "], 상품명 : [" + _dr["sellerProductName"].ToString() + " " + _dr["sellerProductItemName"].ToString() + "]에 매핑상품이 없기때문에 처리할 수 없습니다.");
						return false;
					}

					// 매핑할 상품의 정보를 업데이트함.
					this.InsertProductInfoMapping(k_Code, _dr);

					// 기초설정에서 업체주문 상품을 연결해둔 경우 매핑할 상품을 찾지 않도록 수행함.
					if ( dt.Rows.Count == 0)
					{
						// Reached when the mapping was just created, so dt has no row. A row is
						// built from the product linked to k_Code for this store. If that lookup
						// returns null, the method returns false without logging an error.
						DataRow _nNewRow = GetSite_LinkProduct(k_Code.ToString(), i_OmKey);

						// NewRow takes the columns of the lookup query, so only those columns are
						// filled in.
						DataRow _nRowNew = dt.NewRow();

						if (_nNewRow == null)	// 기초설정에서 연결해둔 상품정보(홈텍스발행용)가 정확하지 않은경우
							return false;

						_nRowNew["code"] = k_Code;
						_nRowNew["name"] = _nNewRow["name"].ToString();
						_nRowNew["norm"] = _nNewRow["norm"].ToString();
						_nRowNew["tax_yn"] = _nNewRow["tax_yn"].ToString();
						_nRowNew["packqty"] = _nNewRow["packqty"].ToString();
						_nRowNew["bowlpackqty"] = _nNewRow["bowlpackqty"].ToString();

						dt.Rows.Add(_nRowNew);
					}

					// 매핑된 정보를 원본자료에 넣어줌.
					_dr["detail_pcode"] = dt.Rows[0]["code"].ToString();
					// Copies the mapped product into the detail line. AcceptChanges then keeps
					// these edits from counting as pending changes on the detail table.
					_dr["detail_pname"] = dt.Rows[0]["name"].ToString();
					_dr["detail_pnorm"] = dt.Rows[0]["norm"].ToString();
					_dr["detail_tax_type"] = dt.Rows[0]["tax_yn"].ToString();
					_dr["packqty"] = dt.Rows[0]["packqty"].ToString();
					_dr["bowlpackqty"] = dt.Rows[0]["bowlpackqty"].ToString();
					_dr.AcceptChanges();

					// Clears the code so the next detail line starts unmapped.
					k_Code = -1;
				}
				else
				{
					SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderId"].ToString() + "] 는 자료를 처리할 주문상태가 아닙니다.\n처리가능주문상태 : 결제완료, 상품준비중, 배송지시, 배송중, 배송완료, 업체직접배송");
					return false;
				}
			}

			// Reached only when every detail line had an allowed status and a product.
			return true;
		}

		#endregion 상품 가져오기

		#region 매출 매출(주문) 전송
		/////////////////////////////////////////////////////////
		/// <summary>
		/// 매출동기화DB에 INSERT
		/// </summary>
		/// <returns></returns>
		private bool InsertSaleSync(string _sMstTable, DataRow _nDetRow, DataRow _nRow)
		{
			string s_ExecQuery = string.Empty;

			// The table name is inserted as given, inside backticks. Only orderid is escaped,
			// because midx is a number.
			s_ExecQuery = "INSERT INTO `" + _sMstTable + "` (`om_key`, `midx`, `orderid`) VALUES (";
			s_ExecQuery += i_OmKey.ToString();
			s_ExecQuery += " ," + _nDetRow["midx"] + "";
			s_ExecQuery += " , '" + EscapeSqlText(_nRow[ORDER_ID_KEY].ToString()) + "'";
			s_ExecQuery += ")";

			// A negative result leaves the order row unchanged, so it still counts as
			// untransferred.
			if (GVar.Db.ExecuteNonQuery(s_ExecQuery) < 0)
				return false;

			// 성공시 주문자료테이블 업데이트)
			_nRow["sale_midx"] = _nDetRow["midx"];
			// A non-empty sale_midx is what TransDelValid and TransDel_Link later treat as a sale
			// mapping that can be deleted.
			_nRow["sale_trans"] = "처리";
			_nRow.AcceptChanges();

			return true;
		}

		/// <summary>
		/// 매출(주문)동기화DB에 INSERT
		/// </summary>
		/// <param name="_sMstTable"></param>
		/// <param name="_nDetRow"></param>
		/// <param name="_nRow"></param>
		/// <returns></returns>
		private bool InsertOrdSync(string _sMstTable, DataRow _nDetRow, DataRow _nRow)
		{
			string s_ExecQuery = string.Empty;

			// Same as InsertSaleSync but for the order sync table. It fills ord_midx and
			// order_trans, which the order-side delete reads.
			s_ExecQuery = "INSERT INTO `" + _sMstTable + "` (`om_key`, `midx`, `orderid` ) VALUES (";
			s_ExecQuery += i_OmKey.ToString();
			s_ExecQuery += " ," + _nDetRow["midx"] + "";
			s_ExecQuery += " , '" + EscapeSqlText(_nRow[ORDER_ID_KEY].ToString()) + "'";
			s_ExecQuery += ")";

			if (GVar.Db.ExecuteNonQuery(s_ExecQuery) < 0)
				return false;

			// 성공시 주문자료테이블 업데이트)
			_nRow["ord_midx"] = _nDetRow["midx"];
			_nRow["order_trans"] = "처리";
			_nRow.AcceptChanges();

			return true;
		}


		private void TransDel_Link(DataTable _dtTable, MjDataGrid _dataGrid)
		{
			// Clearing the error table first means ShowErrDataTable at the end lists only the
			// failures from this run.
			m_dtTable_Err.Clear();
			if (!this.TransDelValid(_dtTable, _dataGrid))
				return;

			if (MsgBox.ShowYesNo("정말 선택한 주문자료와 연결된 [주문/매출] 매핑자료를\n삭제 하시겠습니까?\n\n매핑전 자료는 건너뜁니다.", "매핑삭제") == MessageBoxResult.No)
				return;

			// The progress maximum is the number of selected rows, but the dialog advances once
			// for each sale or order mapping, so a row can advance it twice.
			double d_Cp = double.Parse(_dataGrid.SelectedItems.Count.ToString());
			int k_Cnt = 0;
			int k_Cnt2 = 0;
			ProgressDialog pDlg = new ProgressDialog();
			pDlg.Show(this.Owner, "매핑자료삭제중...", d_Cp);

			if (_dataGrid.SelectedItems.Count > 0)
			{
				foreach (DataRowView _rView in _dataGrid.SelectedItems)
				{
					DataRow _Row = _rView.Row;

					// Rows with no sale mapping are skipped, as the confirmation message says. The
					// same applies to order mappings below.
					if (_Row["sale_midx"].ToString() != "")
					{
						pDlg.Increase();
						k_Cnt2 += 1;

						if (this.SaleDel(_Row, i_SiteKey))
							k_Cnt += 1;
					}

					if (_Row["ord_midx"].ToString() != "")
					{
						pDlg.Increase();
						k_Cnt2 += 1;

						if (this.OrdDel(_Row, i_SiteKey))
							k_Cnt += 1;
					}
				}
			}
			pDlg.Close();

			// k_Cnt2 counts attempts and k_Cnt counts successes. For example, 3 rows each with
			// both mappings give 6 attempts; if one OrdDel fails, "5 of 6" opens the error grid
			// instead of the float message.
			if (k_Cnt2 == k_Cnt)
			{
				FloatMsg.Show("※ 처리대상 " + k_Cnt2.ToString() + "건 중 " + k_Cnt.ToString() + "건 성공", this);
				_dataGrid.Focus();
			}
			else
			{
				ShowErrDataTable("※ 처리대상 " + k_Cnt2.ToString() + "건 중 " + k_Cnt.ToString() + "건 성공"); // 에러데이터 그리드 조회
			}
		}

		private bool TransDelValid(DataTable _dtTable, MjDataGrid _dataGrid)
		{
			// Fails with a message box when nothing was searched, nothing is selected, or no
			// selected row has a sale or order mapping.
			int k_Cp = 0;

			if (_dtTable == null)
			{
				System.Windows.MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
				return false;
			}

			if (_dataGrid.SelectedItems.Count == 0)
			{
				System.Windows.MessageBox.Show("삭제할 주문자료를 선택하여 주십시오.", Properties.Resources.Str01055);
				return false;
			}

			k_Cp = 0;
			if (_dataGrid.SelectedItems.Count > 0)
			{
				foreach (DataRowView _rView in _dataGrid.SelectedItems)
				{
					DataRow _Row = _rView.Row;

					if (_Row["sale_midx"].ToString() != "" || _Row["ord_midx"].ToString() != "")
						k_Cp += 1;
				}
			}

			if (k_Cp == 0)
			{
				System.Windows.MessageBox.Show("[매출/주문]을 삭제처리할 자료가 없습니다.", Properties.Resources.Str01055);
				return false;
			}


			return true;
		}

		private void SaleDelAfter(string _sOrderMstTable, int _iOmKey, DataRow _nRow)
		{
			string s_ExecQuery = string.Empty;

			// Removes the sync row by store key and sale_midx, so sale_midx must hold a number.
			s_ExecQuery = "DELETE FROM " + _sOrderMstTable;
			s_ExecQuery += " WHERE";
			s_ExecQuery += " om_key = " + _iOmKey.ToString();
			s_ExecQuery += " AND midx = " + _nRow["sale_midx"].ToString();

			// The row is reset below whatever the silent delete returns.
			GVar.Db.ExecuteNonQuerySilent(s_ExecQuery);

			// Clearing sale_midx makes later delete passes skip this row.
			_nRow["sale_trans"] = "미처리";
			_nRow["sale_midx"] = "";
			_nRow.AcceptChanges();
		}

		private void OrdDelAfter(string _sOrderMstTable, int _iOmKey, DataRow _nRow)
		{
			string s_ExecQuery = string.Empty;

			// Order-side counterpart of SaleDelAfter, keyed on ord_midx.
			s_ExecQuery = "DELETE FROM " + _sOrderMstTable;
			s_ExecQuery += " WHERE";
			s_ExecQuery += " om_key = " + _iOmKey.ToString();
			s_ExecQuery += " AND midx = " + _nRow["ord_midx"].ToString();

			GVar.Db.ExecuteNonQuerySilent(s_ExecQuery);

			// Clearing ord_midx makes later delete passes skip this row.
			_nRow["order_trans"] = "미처리";
			_nRow["ord_midx"] = "";
			_nRow.AcceptChanges();
		} 
		#endregion 주문 매출(주문) 전송

		#region Event
		/// <summary>
		/// Double-clicking a row and pressing Return both open the same detail popup.
		/// </summary>
		private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
		{
			this.ViewOrdDetail((DevExpress.Xpf.Grid.TableView)sender);
		}

		private void dataGrid_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				this.ViewOrdDetail((DevExpress.Xpf.Grid.TableView)sender);
			}
		}

		private void ViewOrdDetail(DevExpress.Xpf.Grid.TableView _dataGrid)
		{
			// A negative handle means no data row is focused.
			if (_dataGrid.FocusedRowHandle < 0)
			{
				System.Windows.MessageBox.Show("상세내역을 볼 주문자료를 먼저 선택하여 주십시오.", "확인");
				return;
			}

			MjDataGrid _orderGrid = null;
			// The grid is chosen by site key, because the row handle belongs to that site's grid.
			switch (i_SiteKey)
			{
				case (int)OMKey.CODE.NAVER:
					_orderGrid = dataGrid_Naver;
					break;
				case (int)OMKey.CODE.ELEVEN_ST:
					_orderGrid = dataGrid_11st;
					break;
				case (int)OMKey.CODE.COUPANG:
					_orderGrid = dataGrid_Coupang;
					break;
			}

			// Resolves the focused handle to the underlying DataRow of the site grid.
			System.Data.DataRow _nRow = (_orderGrid.GetRow(_dataGrid.FocusedRowHandle) as System.Data.DataRowView).Row;

			var popup = new OMOrderSaveWindow();
			popup.Owner = this.Owner;
			// The popup receives the sub-order id, both keys and the grid's own DataRow.
			popup.m_sOrdNo = _nRow[SUB_ORDER_ID_KEY].ToString();
			popup.m_iOm_Key = i_OmKey;
			popup.m_iSite_key = i_SiteKey;
			popup.m_dtMainRow = _nRow;

			popup.ShowDialog();
		}
		#endregion the End

		#region 전체공통 Function
		/// <summary>
		/// 적립금가져오기
		/// </summary>
		/// <param name="_ccode">고객코드</param>
		/// <param name="_dTotal">객단가( 미수금/ 수량)</param>
		/// <returns></returns>
		private double GetSavePoint(string _ccode, double _dTotal, int _iRateType )
		{
			// Returns points only for customers whose pt_index is 1. It returns 0 when the
			// customer is missing or pt_index has another value.
			string s_ExecQuery = string.Empty;
			DataTable _dtTable = null;
			double d_Result = 0;

			s_ExecQuery = "SELECT a.pt_index, a.pt_cash, a.pt_card";
			s_ExecQuery += " FROM customers AS a";
			s_ExecQuery += " WHERE";
			// int.Parse throws if the customer code is not numeric.
			s_ExecQuery += " a.code = " + int.Parse(_ccode).ToString();

			_dtTable = GVar.Db.GetDataTable(s_ExecQuery, true, false);

			if (_dtTable.Rows.Count > 0)
			{
				DataRow _dr = _dtTable.Rows[0];

				int k_pt_index = int.Parse(_dr["pt_index"].ToString());
				double d_pt_cash = double.Parse(_dr["pt_cash"].ToString());
				double d_pt_card = double.Parse(_dr["pt_card"].ToString());

				if (k_pt_index == 1)
				{
					// Rate type 0 uses the cash rate and any other value uses the card rate. For
					// example, a total of 12,345 at 1 percent gives 123.45, which rounds to 123.
					if (_iRateType == 0)
					{
						d_Result = Math.Round(_dTotal * (d_pt_cash / 100));
					}
					else
					{

						d_Result = Math.Round(_dTotal * (d_pt_card / 100));
					}
				}
			}

			return d_Result;
		}
		#endregion the End

		private void cmbStoreName_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
            // Skips selection changes where nothing was deselected, such as the first selection,
            // so only a real switch of store reaches the code below.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            MjComboBox _cbo = sender as MjComboBox;

            if (_cbo == null)
            {
                return;
            }

            if (_cbo.SelectedValue != null)
            {
                // Only the store key changes here. The loaded grids are not requeried.
                i_OmKey = Convert.ToInt32(_cbo.SelectedValue);
            }
        }
	}
}
