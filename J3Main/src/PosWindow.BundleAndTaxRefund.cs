/*
 * Handles several point-of-sale window actions on the sale detail table m_dtTableDet. It applies
 * bundle discounts by stamping member lines and keeping one negative discount row per bundle,
 * reassigns the project code on detail lines, replaces or clears the office logo, and pushes a
 * changed trade date to stored sale and receipt records. It also runs a tax-refund flow: a toggle
 * first checks the office data, then a passport dialog feeds a caret-delimited request sent over
 * WinHTTP, and the JSONP-style reply is parsed into tags. Many handlers branch on MasterIndex:
 * when it is not -1 changes go to the database, otherwise only in-memory rows change.
 */
using System.Data;
using System.Linq;

namespace J3Main {
	public partial class PosWindow : System.Windows.Window {

		#region DC EVENT
		/// <summary>
		/// Applies the bundle discount for the bundle containing pcode. Every bundle row returned
		/// contributes its member pcodes, but set size, price, midx and name come only from the
		/// first row. So when several active bundles contain the product, their members are counted
		/// together against the first bundle's terms.
		/// </summary>
		private void DcEvent_Bundle(int pcode) {
			string		sql;

			sql = "";
			// The self-join returns one row per member product of each bundle that includes pcode,
			// each carrying that bundle's master fields; total (qty plus discount_qty) is the
			// number of units that make one set.
			sql += " SELECT bm.midx AS midx, bm.qty AS qty, bm.discount_qty AS discount_qty, bm.price, bd1.pcode, bm.name AS NAME, (bm.qty + bm.discount_qty) AS total";
			sql += " FROM ((bundle_discount_d AS bd1 ";
			sql += " INNER JOIN (";
			sql += " SELECT bd.midx FROM bundle_discount_d AS bd ";
			sql += " WHERE ";
			sql += $"bd.pcode = {pcode} ";
			sql += ") AS bd2 ON bd1.midx = bd2.midx) ";
			sql += "INNER JOIN bundle_discount_m AS bm ON bd1.midx = bm.midx) ";
			sql += "where ";
			// Both date bounds are inclusive and are compared as yyyy-MM-dd text taken from the
			// trade date picker.
			sql += $"bm.start_date <= '{ dtpTradeDate.DateTime.ToString("yyyy-MM-dd") }' AND bm.end_date >= '{ dtpTradeDate.DateTime.ToString("yyyy-MM-dd") }'";
			System.Data.DataTable bundleM = GVar.Db.GetDataTable(sql, true, false);			
			
			// No active bundle contains this product, so no rows, totals or grid order change.
			if(bundleM.Rows.Count == 0) {
				return;
			}
			System.Collections.Generic.List<string> ls = new System.Collections.Generic.List<string>();
			int totalQty = J3Main.GMod.ConvertToInt(bundleM.Rows[0]["total"].ToString());
			decimal price = J3Main.GMod.ConvertToInt(bundleM.Rows[0]["price"].ToString());
			string sb = string.Empty;
			for(int i = 0; i <bundleM.Rows.Count; ++i) {
				// Builds the IN list for the detail filter, e.g. members 101, 102 and 103 give
				// "101,102,103".
				sb += bundleM.Rows[i]["pcode"].ToString() + ",";
			}
			sb = sb.TrimEnd(',');
			
			int seqNumber = 0;
			int qty = 0;
			if (bundleM != null && bundleM.Rows.Count > 0) {
				System.Data.DataRow[] list = m_dtTableDet.Select(" pcode IN (" + sb + ")");
				System.Collections.Generic.Dictionary<int, int> dic = new System.Collections.Generic.Dictionary<int, int>();

				foreach(System.Data.DataRow row in list) {
					// Despite its name, qty sums line amounts (qty times price), not units; e.g.
					// lines of 2 at 1000 and 1 at 1000 give 3000. It is the base the discount is
					// cut from.
					qty += System.Convert.ToInt32(row["qty"]) * System.Convert.ToInt32(row["price"]);
					// Zero-quantity member lines are removed: through DeleteDetailPer for a stored
					// sale (with a master update when the master is not new), otherwise through
					// DeleteDetailPerView.
					if(System.Convert.ToInt32(row["qty"]) == 0) {
						if(MasterIndex != -1) {
							if(DeleteDetailPer() > 0) {
								MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
								if(!m_isNewMaster) {
									this.UpdateMaster("data_updated");
								}
							}
						}
						else {
							DeleteDetailPerView();
						}
					}
					else {
						// dic maps each line's seq to its units, so rows sharing a seq are added
						// together.
						seqNumber = System.Convert.ToInt32(row["seq"]);
						if(dic.ContainsKey(seqNumber)) {
							dic[seqNumber] += System.Convert.ToInt32(row["qty"]);
						}
						else {
							dic[seqNumber] = System.Convert.ToInt32(row["qty"]);
						}
					}
				}
				decimal totHal = 0;
				int updateQty = 0;
				// updateQty is a running unit count over seqs in dictionary order, and ls collects
				// the seqs counted so far. Once the running count reaches a set, totHal is
				// recomputed and all member rows are restamped on every later key, so the final
				// values reflect every counted seq.
				foreach(int key in dic.Keys) {
					if(dic[key] > 0) {
						updateQty += dic[key];
						ls.Add(key.ToString());
					}
					// 달성함
					if(updateQty >= totalQty) {
						// Only units in complete sets are discounted: their share of the line
						// total minus price/totalQty per unit; e.g. qty 3000 total, updateQty 3,
						// price 2000, totalQty 3 gives 3000 - 3*(2000/3) = 1000.
						int setQty = (updateQty / totalQty) * totalQty;
						totHal = ((decimal)qty * setQty / updateQty) - (setQty * (price / totalQty));
						System.Data.DataRow[] keyRow = m_dtTableDet.Select("seq = " + key.ToString());
						// Every member line gets dc cleared, tot_amt reset to price times qty, and
						// the bundle marker, midx, set size and seq list, so BundleGridSort can
						// group them.
						foreach(System.Data.DataRow row in list) {
							row["dc"] = 0;
							row["tot_amt"] = J3Main.GMod.ConvertToInt(row["price"]) * J3Main.GMod.ConvertToInt(row["qty"]);
							row["bundle"] = "B";
							row["bundle_midx"] = bundleM.Rows[0]["midx"];
							row["bundle_total"] = totalQty;
							row["bundle_seq"] = string.Join(", ", ls.ToArray());
						}
					}
				}

				// The bundle's existing discount row, if any, is the one with pcode 1, marker B
				// and this bundle's midx.
				System.Data.DataRow[] selected	= m_dtTableDet.Select(string.Format("pcode = 1 AND bundle='B' AND bundle_midx = '{0}'", bundleM.Rows[0]["midx"]));
				bool isDiscountYN				= false;
				bool isChangedYN				= false;
				// Fewer units than one set means the bundle no longer applies; any existing
				// discount row is then deleted by its seq.
				if(totalQty > updateQty) {
					isChangedYN = true;
				}
				if(isChangedYN && selected.Length != 0) {
					GVar.Db.DataRowDelete(m_dtTableDet, selected[0]["seq"].ToString());
				}
				else {
					// isDiscountYN only records whether a discount row already exists.
					foreach(System.Data.DataRow row in selected) {
						isDiscountYN = true;
					}
					if(updateQty >= totalQty) {
						if(!isDiscountYN) {
							// The new discount row takes the next seq after the highest one in the
							// table.
							int maxOrder = m_dtTableDet.AsEnumerable().Max(row => row.Field<int>("seq")) + 1;
							System.Data.DataRow newRow = m_dtTableDet.NewRow();
							// Columns not set below keep the values copied from the first detail
							// row.
							newRow.ItemArray	 = m_dtTableDet.Rows[0].ItemArray.Clone() as object[];
							newRow["pcode"]		 = "1";
							newRow["qty"]		 = 0;
							newRow["seq"]		 = maxOrder;
							newRow["midx"]		 = bundleM.Rows[0]["midx"];
							newRow["pname"]		 = $"묶음할인[{bundleM.Rows[0]["name"]}]";
							// The discount is stored negative in tot_amt and positive in dc, e.g.
							// totHal 1000 gives tot_amt -1000, so summing tot_amt lowers the sale
							// total.
							newRow["tot_amt"]	 = totHal * -1;
							newRow["dc"]		 = totHal;
							newRow["sup_amt"]	 = 0;
							newRow["vat"]		 = 0;
							newRow["price"]		 = 0;
							newRow["slip_type"]	 = 0;
							newRow["pcode1"]	 = "000000";
							newRow["pce_bcode1"] = "";
							newRow["bigo"]		 = "";
							newRow["bundle"]	 = "B";
							newRow["bundle_midx"]	= bundleM.Rows[0]["midx"];
							newRow["bundle_total"]	= totalQty;
							newRow["bundle_seq"]	= string.Join(", ", ls.ToArray());

							m_dtTableDet.Rows.Add(newRow);
							// For a stored sale the new row is also inserted into the database; an
							// unsaved sale keeps it in memory only.
							if(MasterIndex != -1) {
								this.InsertDetail(newRow);
							}
						}
						else {
							// The existing discount row is updated only in m_dtTableDet here; no
							// database write follows in this method.
							System.Data.DataRow selectedRow = selected[0];
							selectedRow["tot_amt"]		= totHal * -1;
							selectedRow["dc"]			= totHal;
							selectedRow["bundle_seq"]	= string.Join(", ", ls.ToArray());
						}
					}
				}

				// All rows are marked unchanged before totals are recomputed and the grid is
				// resorted.
				m_dtTableDet.AcceptChanges();
				this.AddSumGridSale();
				this.BundleGridSort();
			}
		}
		
		// 묶음할인 selectedlist 유지
		private void BundleGridSort() {
			// Sorting moves rows, so the selected item is remembered here and refocused after the
			// sort. The order is bundle, midx, dc, then seq, which places a bundle's discount row
			// (dc above 0) after its members (dc 0).
			var currentSelection = dataGrid.SelectedItem;

			dataGrid.SortInfo.ClearAndAddRange(new DevExpress.Xpf.Grid.GridSortInfo[] {
				new DevExpress.Xpf.Grid.GridSortInfo(
					"bundle",
					System.ComponentModel.ListSortDirection.Ascending) ,
				new DevExpress.Xpf.Grid.GridSortInfo(
					"bundle_midx",
					System.ComponentModel.ListSortDirection.Ascending) ,
				new DevExpress.Xpf.Grid.GridSortInfo(
					"dc",
					System.ComponentModel.ListSortDirection.Ascending),
				new DevExpress.Xpf.Grid.GridSortInfo(
					"seq", 
					System.ComponentModel.ListSortDirection.Ascending)
			});
			// Scans visible row handles for the remembered item; if it is not found, focus stays
			// where the grid left it.
			for(int rh = 0; rh < dataGrid.VisibleRowCount; rh++) {
				if(dataGrid.GetRow(rh) == currentSelection) {
					dataGrid.View.FocusedRowHandle = rh;
					break;
				}
			}
		}
		
		/// <summary>
		/// Applies the chosen project code to detail lines in order, stopping at the first line
		/// that already has that code, so lines after it keep their old code. For a stored sale
		/// only sale_d is updated by midx and seq, and the in-memory gcode is left as it was.
		/// </summary>
		private void fbProject_AfterFind(object sender, bool succ) {
			string	sql = "";
			for(int i = 0; i < m_dtTableDet.Rows.Count; i++) {
				if((int)m_dtTableDet.Rows[i]["gcode"] == fbProject.GetCodeToInt(0)) {
					return;
				}
				if(MasterIndex != -1) {
					sql = string.Format("UPDATE sale_d AS s SET s.gcode = {0} WHERE s.midx = {1} AND s.seq = {2}", fbProject.GetCodeToInt(0), MasterIndex, (int)m_dtTableDet.Rows[i]["seq"]);
					GVar.Db.ExecuteNonQuery(sql);
				}
				else {
					m_dtTableDet.Rows[i]["gcode"] = fbProject.GetCodeToInt(0);
				}
			}
		}

		#endregion
		/// <summary>
		/// 회사 로고 이미지
		/// </summary>
		#region 회사 로고 이미지
		private void DockPanel_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// A popup returning false ends the handler. Otherwise the office row is reloaded
			// first, so both the delete path and the replace path edit fresh data.
			var menuPop = new LogoSavePopUpWindow();
			menuPop.ShowDialog();

			//팝업창에서 취소 한 경우
			if (menuPop.DialogResult == false)
			{
				return;
			}

			//추가버튼을 눌렀을경우
			LoadLogoImage();

			//삭제버튼을 눌렀을경우
			if (menuPop.m_DelYn)
			{
				// The delete path clears the cached office row, the displayed logo and both
				// database columns, and then stops.
				m_dtRowOffices["logo_img1"]		= System.DBNull.Value;
				m_dtRowOffices["logo_img1_type"]= "";
				DbObject.TableBase.BlobToImageBrush(null, UserLogo);
				GVar.Db.ExecuteNonQuery(string.Format("UPDATE offices SET logo_img1 = null, logo_img1_type = '' WHERE code = {0}", GVar.LoginUser.OfficeCode));
				return;
			}

			string contentType;
			string fileFilter	= "Pictures (*.jpg;*.gif;*.png;*.bmp)|*.jpg;*.gif;*png;*bmp";
			byte[] buffer		= DbObject.TableBase.OpenImageFileDialog(out contentType, Properties.Resources.Str04123, fileFilter, 65535);
			
			// A null buffer ends the handler before anything is changed.
			if (buffer == null) { return; }
			m_dtRowOffices["logo_img1"]			= buffer;
			m_dtRowOffices["logo_img1_type"]	= contentType;
			DbObject.TableBase.BlobToImageBrush(buffer, UserLogo);
			this.PosViewSync(5, "0");

			var param = new System.Data.Common.DbParameter[1];
			// The image bytes go as a parameter, while the type column is appended from the values
			// just put into m_dtRowOffices.
			param[0]		= GVar.Db.CreateDbParameter("@logo_img1", buffer);

			var updateSql	= new System.Text.StringBuilder();
			string sql		= "UPDATE offices SET ";
			GVar.Db.UpdateAppendN(updateSql, "logo_img1",		"@logo_img1");
			GVar.Db.UpdateAppendA(updateSql, m_dtRowOffices, "logo_img1_type");

			updateSql.AppendFormat(" WHERE code={0}", GVar.LoginUser.OfficeCode);
			sql += updateSql.ToString();
			GVar.Db.ExecuteNonQuery(sql, param);
		}
		/// <summary>
		/// Reloads the login office's row into m_dtRowOffices, which the logo handler then edits;
		/// DBNull in logo_img1 shows no image.
		/// </summary>
		private void LoadLogoImage()
		{
			var sql = new System.Text.StringBuilder();
			sql.Append(string.Format("SELECT a.* FROM offices AS a where code = {0}", GVar.LoginUser.OfficeCode));
			m_dtRowOffices = GVar.Db.GetDataRow(sql.ToString());
			DbObject.TableBase.BlobToImageBrush(m_dtRowOffices["logo_img1"] == System.DBNull.Value ? null : (byte[])m_dtRowOffices["logo_img1"], UserLogo);
		}
		#endregion

		#region 거래일자날짜 수정 
		private void dtpTradeDate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e) {
			// Ignored while m_isRefreshMaster is set. Only a stored sale is written here; an
			// unsaved sale just keeps the picker value, which DcEvent_Bundle reads directly.
			if (m_isRefreshMaster) { return; }

			string sql		= "";
			if (MasterIndex != -1)
			{
				//입력된 날짜가 date형인가?
			    System.DateTime tempDate = new System.DateTime();
			    string cDate = dtpTradeDate.Text;
				IsDate(cDate, ref tempDate);
			    // Closed data blocks the change with a message, and neither table is written.
			    if (m_isClosedData)
			    {
			        MjLib.MsgBox.ShowInformation(this, J3Main.Properties.Resources.MSG_DATA_CLOSED
                        , J3Main.GMod.GetApplicationProductName());
			        return;
			    }

				var masterParam = new System.Data.Common.DbParameter[1];
				masterParam[0] = GVar.Db.CreateDbParameter("@dealdate", cDate);
				sql = string.Format("UPDATE sale_m AS s SET s.dealdate = @dealdate WHERE s.midx = {0}", MasterIndex);
				GVar.Db.ExecuteNonQuery(sql, masterParam);
				//영수증도 수정
				if (m_bRecved) {
					var receiveParam = new System.Data.Common.DbParameter[1];
					receiveParam[0] = GVar.Db.CreateDbParameter("@dealdate", cDate);
					sql = string.Format("UPDATE receive AS r SET r.dealdate = @dealdate WHERE r.dealidx = {0}", MasterIndex);
					GVar.Db.ExecuteNonQuery(sql, receiveParam);
				}
			}
		}
		/// <summary>
		/// 글짜를 ====> Date형식으로 변환 
		/// </summary>
		/// <param name="obj">변환할 글짜</param>
		/// <param name="datevalue">변환된 Date형</param>
		/// <returns>변환에 성공했으면 true return</returns>
		/// <remarks>
		/// POSWindow.CS에서 사용됨 
		/// </remarks>
		private bool IsDate(object obj, ref System.DateTime datevalue) {
            System.DateTime tempDate = new System.DateTime();
            // TryParse uses the current culture; on failure datevalue keeps whatever the caller
            // passed in.
            if (System.DateTime.TryParse(obj.ToString(), out tempDate))
            {
                datevalue = tempDate;
                return true;
            }
            else
            {
                return false;
            }
		}
		#endregion

		#region 개별면세환급 체크

		private void btn_CheckTaxRefund_Clicked(object sender, System.Windows.RoutedEventArgs e) {
			this.CheckQntZero();
		}

		private void btnPay_TaxRefund_Switch_Click(object sender, System.Windows.RoutedEventArgs e) {
			// Only the first office row is checked. Any empty required field shows an error and
			// leaves the state unchanged. A null table skips all checks.
			if(m_dtOfficeTaxRefund != null) {
				if(string.IsNullOrEmpty(m_dtOfficeTaxRefund.Rows[0]["comp_sn"].ToString())) {
					MjLib.MsgBox.ShowError("사업자번호가 빠져있습니다.\n사업장정보를 확인해주세요.\n필수값 : 사업자번호, 사업장명, 대표자명, 주소, 전화번호", "");
					return;
				}
				if(string.IsNullOrEmpty(m_dtOfficeTaxRefund.Rows[0]["comp_name"].ToString())) {
					MjLib.MsgBox.ShowError("사업장명이 빠져있습니다.\n사업장정보를 확인해주세요.\n필수값 : 사업자번호, 사업장명, 대표자명, 주소, 전화번호", "");
					return;
				}
				if(string.IsNullOrEmpty(m_dtOfficeTaxRefund.Rows[0]["ceo_name"].ToString())) {
					MjLib.MsgBox.ShowError("대표자가 빠져있습니다.\n사업장정보를 확인해주세요.\n필수값 : 사업자번호, 사업장명, 대표자명, 주소, 전화번호", "");
					return;
				}
				if(string.IsNullOrEmpty(m_dtOfficeTaxRefund.Rows[0]["addr"].ToString())) {
					MjLib.MsgBox.ShowError("주소가 빠져있습니다.\n사업장정보를 확인해주세요.\n필수값 : 사업자번호, 사업장명, 대표자명, 주소, 전화번호", "");
					return;
				}
				if(string.IsNullOrEmpty(m_dtOfficeTaxRefund.Rows[0]["telno1"].ToString())) {
					MjLib.MsgBox.ShowError("전화번호가 빠져있습니다.\n사업장정보를 확인해주세요.\n필수값 : 사업자번호, 사업장명, 대표자명, 주소, 전화번호", "");
					return;
				}
			}
			
			// Flips m_bIsTaxRefundState and shows it: red with white text when on, light gray with
			// black text when off.
			if(m_bIsTaxRefundState) {
				btnPay_TaxRefund_Switch.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 233, 234, 236));
				lbTaxRefund.Foreground = System.Windows.Media.Brushes.Black;
				m_bIsTaxRefundState = false;
			}
			else {
				btnPay_TaxRefund_Switch.Background = System.Windows.Media.Brushes.Red;
				lbTaxRefund.Foreground = System.Windows.Media.Brushes.White;
				m_bIsTaxRefundState = true;
			}
		}

		private void btnPay_CheckTaxRefund_Click(object sender, System.Windows.RoutedEventArgs e) {
			// 총액
			double totPrice = double.Parse(txtTot.Text.Replace(",", ""));
			//버튼 상태일 때만 체크
			if(
				GVar.ConfigDB.AddonTaxRefund 
				&& J3Main.Properties.Settings.Default.POS_Van == (int)GVar.eVanType.Kicc_IC 
				&& m_bIsTaxRefundState 
				&& !CheckTaxRefundPossible()
			) {
				return;
			}

			// The passport and request step runs only with the state on and the first tax total at
			// 15000 or more; otherwise the click does nothing further.
			if(m_dTaxPriceTotalList[0] >= 15000 && m_bIsTaxRefundState ){
				J3Main.ZALRORIA.TaxRefund.CheckPassPortDialog cpd = new J3Main.ZALRORIA.TaxRefund.CheckPassPortDialog(txtTot.Text);
				var parentWindow = System.Windows.Window.GetWindow(this);
				if(parentWindow != null) {
					cpd.Owner = parentWindow;
				}
				cpd.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
				cpd.ShowInTaskbar = false;
				var result = cpd.ShowDialog();
				if(result == true) {
					m_sPassPortNumber = cpd.m_sPassPortNumber;
					m_sPassPortName = cpd.m_sName;
					m_sPassPortCountry = cpd.m_sCountry;

					// 조회재발행 결과 전송 문자열 생성
					string sRequest = "";
					// The request is a fixed sequence of caret-terminated fields, so field
					// position matters and each field, the last included, ends with ^.
					sRequest += "T8" + "^";										// 전신타입
					sRequest += System.DateTime.Now.ToString("yyyyMMdd") + "^";	// 단말기 일자
					sRequest += m_dTaxPriceTotalList[0].ToString() + "^";		// 총여기
					sRequest += "00" + "^";										// 조회구분
					sRequest += "" + "^";										// 단말기 id
					sRequest += "" + "^";										// 단말기 시간
					sRequest += "" + "^";										// 결재시작일자
					sRequest += "" + "^";										// 결재시작시간
					sRequest += "" + "^";										// 계산서 발급번호
					sRequest += "" + "^";										// 결재승인 번호
					sRequest += "" + "^";										// 지류구분자
					sRequest += "30" + "^";										// 내외국적구분
					sRequest += "" + "^";										// 여권번호 원본 불필요
					sRequest += "" + "^";										// 포인트 정보
					sRequest += "" + "^";										// 할인정보
					sRequest += "PR" + "^";										// 여권리딩모듈
					sRequest += "" + "^";										// V키
					// Name, number and country share one field joined by #, which is later escaped
					// to %23 in the URL.
					sRequest += string.Format("{0}#{1}#{2}", m_sPassPortName, m_sPassPortNumber, m_sPassPortCountry) + "^";	// .net version 공백 자리수 부족
					sRequest += "" + "^";										// WOORI 카드 번호 RSA
					sRequest += "" + "^";										// 우리카드 IC CARD SEQ
					sRequest += "" + "^";										// SOHING 일련번호
					sRequest += "" + "^";										// SOHING SAP 출고번호
					sRequest += "" + "^";										// SOHING 단말기 일련번호
					sRequest += "" + "^";										// SOHING 블루투스주소(ICCRM)
					sRequest += "" + "^";										// SOHING RFID주소
					sRequest += "" + "^";										// SOHING 리딩 방식
					sRequest += "" + "^";										// SOHING 전자서명 활성화됨, 암호화
					sRequest += "" + "^";										// SOHING 전자서명 방식
					sRequest += "" + "^";										// SOHING 전자서명 이미지
					sRequest += "" + "^";										// SOHING 단축번호
					sRequest += "" + "^";										// SOHING 채번방식, "호출 인증 방법(기본값:HTTP 인증 방식)
					sRequest += "" + "^";										// SOHING 변과세 구분
					sRequest += "" + "^";										// SOHING 판매장정보
					sRequest += "" + "^";										// SOHING 제로택스 번호
					sRequest += "" + "^";										// SOHING 제로택스 번호 타입
					sRequest += "" + "^";										// EMAIL 전송을 위한 SSE-KMS KEY

					string sUrl = "";
					// % is escaped first so that the escapes added after it are not encoded twice;
					// e.g. "A B" becomes "A%20B".
					sRequest = sRequest.Replace("%", "%25").Replace("&", "%26").Replace("+", "%2B").Replace(" ", "%20");
					// The URL is tb_url, then cb, then REQ= followed by the escaped request.
					sUrl = string.Format("{0}?{1}&REQ={2}", tb_url, cb, sRequest);
					sUrl = sUrl.Replace("#", "%23");

					// WinHTTP is reached by late binding through its COM ProgID, so its members
					// are resolved at run time.
					dynamic xhr = System.Activator.CreateInstance(System.Type.GetTypeFromProgID("WinHttp.WinHttpRequest.5.1"));

					// 재조외발행기능
					xhr.SetTimeouts(60000, 60000, 60000, 60000);
					// The request is opened asynchronously, but WaitForResponse blocks until a
					// reply arrives, within the 60000 ms timeouts set above.
					xhr.Open("POST", sUrl, true);

					// 데이터 송신
					xhr.Send();

					// 응답까지 대기
					xhr.WaitForResponse();

					// 전문 받아오기
					string sReceive = System.Text.Encoding.Default.GetString(xhr.ResponseBody);
					// Reset before parsing so every non-success path leaves the refund amount at
					// 0.
					m_dReturnPrice = 0;
					if(!string.IsNullOrEmpty(sReceive)) {
						// A reply not wrapped as name({...}) yields no tags and is reported as a
						// failure below.
						var data = ParseJsonp(sReceive);
						//결과코드
						var sResultCode	= GetTagValue(data, "RS04");
						//환급액
						var sReturnPrice= GetTagValue(data, "RS10");
						//사유메시지
						var sMessage	= GetTagValue(data, "RS16");

						// 성공
						if(sResultCode.Equals("0000")) {
							// Result code 0000 takes this branch: the RS10 amount is shown against
							// the total. txtTaxRefund is set only if the dialog returns true, and
							// "#,###" prints 12345 as "12,345" but 0 as an empty string.
							m_dReturnPrice = J3Main.GMod.ConvertToDouble(sReturnPrice);
							var taxRefundResult = new J3Main.ZALRORIA.TaxRefund.TaxRefundResultDialog();
							taxRefundResult.m_dTotalReturnPrice = m_dReturnPrice;
							taxRefundResult.m_dTotalPrice = double.Parse(txtTot.Text.Replace(",", ""));
							var taxRefundResult_Result = taxRefundResult.ShowDialog();
							if(taxRefundResult_Result == true) {
								txtTaxRefund.Text = string.Format("{0:#,###}", m_dReturnPrice);
							}
						}
						// 임계치 초과 -> 지류
						else if(sResultCode.Equals("9175")) {
							// Code 9175 with a message containing 한도초과 shows a zero refund with
							// that message. Otherwise, a total of 6000000 or more shows the refund
							// as the sum of every line's vat. Any other case shows nothing.
							if(!string.IsNullOrEmpty(sMessage)) {
								// 21.06.28 200만원 초과시 지류 3개만 들어옴
								if(sMessage.Contains("한도초과")) {
									var taxRefundResult = new J3Main.ZALRORIA.TaxRefund.TaxRefundResultDialog();
									taxRefundResult.m_dTotalReturnPrice = 0;
									taxRefundResult.m_dTotalPrice = double.Parse(txtTot.Text.Replace(",", ""));
									taxRefundResult.m_sMessage = sMessage;
									taxRefundResult.ShowDialog();
								}
								// 임계치초과 시 자동지류
								else if(double.Parse(txtTot.Text.Replace(",", "")) >= 6000000) {
									var taxRefundResult = new J3Main.ZALRORIA.TaxRefund.TaxRefundResultDialog();
									for(int hj = 0; hj < m_dtTableDet.Rows.Count; hj++) {
										System.Data.DataRow row = m_dtTableDet.Rows[hj];
										taxRefundResult.m_dTotalReturnPrice += double.Parse(row["vat"].ToString());
									}

									taxRefundResult.m_dTotalPrice	= double.Parse(txtTot.Text.Replace(",", ""));
									taxRefundResult.ShowDialog();
								}
							}
						}
						else {
							// Any other code shows the reply message and resets the displayed
							// refund to 0.
							MjLib.MsgBox.ShowError(sMessage, "여권리딩 결과");
							txtTaxRefund.Text = "0";
						}
					}
				}
			}
		}

		// 금액 합계와 부가세 합계를 배열로 리턴
		private double[] GetTaxFreeTotalPrice() {
			// Index 0 sums tot_amt and index 1 sums vat over every detail line, so bundle discount
			// rows lower index 0. An empty or DBNull cell makes double.Parse throw.
			double[] totalFreePrice = new double[2];
			for(int hj = 0; hj < m_dtTableDet.Rows.Count; hj++) {
				System.Data.DataRow row = m_dtTableDet.Rows[hj];
				if(row != null) {
					double calcTaxFree	= double.Parse(row["vat"].ToString());
					double calcAmt		= double.Parse(row["tot_amt"].ToString());
					totalFreePrice[0] += calcAmt;
					totalFreePrice[1] += calcTaxFree;
				}
			}
			return totalFreePrice;
		}

		/// <summary>
		/// The greedy pattern spans from the first { to the last } before a closing parenthesis,
		/// and because . does not match newlines the reply must be on one line. For example,
		/// cb({'RS04':'0000','RS10':'1000'}) gives RS04 0000 and RS10 1000.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, string> ParseJsonp(string jsonp) {

			// Only single-quoted 'key':'value' pairs are read; a value with an escaped quote is
			// cut at that quote, and repeated keys keep the last value. A reply not wrapped as
			// name({...}) gives an empty result, so callers report it as a failure.
			var regex		= new System.Text.RegularExpressions.Regex(@"\w+\((?<json>\{.*\})\)");
			var match		= regex.Match(jsonp);
			if(!match.Success) {
				return new System.Collections.Generic.Dictionary<string, string>();
			}

			string jsonPart = match.Groups["json"].Value;

			var result		= new System.Collections.Generic.Dictionary<string, string>();

			var valueMatches = System.Text.RegularExpressions.Regex.Matches(
	jsonPart,
	@"'(?<key>.*?)':'(?<value>.*?)'"
);

			foreach(System.Text.RegularExpressions.Match valueMatch in valueMatches) {
				string key		= valueMatch.Groups["key"].Value;
				string value	= valueMatch.Groups["value"].Value;
				result[key]		= value; // Store the key-value pair in the dictionary
			}
			
			return result;
		}

		// data에 해당하는 태그의 값이 있는 경우 그 값, 없으면 빈 문자열
		private string GetTagValue(System.Collections.Generic.Dictionary<string, string> data, string tag) {
			// A missing tag yields an empty string, so callers can compare the result without a
			// null check.
			if(data.ContainsKey(tag)) {
				return data[tag];
			}
			return "";
		}

		/// <summary>
		/// Counts detail lines, not units, and caps the count at 50; e.g. 73 lines give "50" and 12
		/// lines give "12".
		/// </summary>
		private string TaxRefund_TotalQty() {
			double taxRefundableQty = 0.0;
			// 50개까지 상제 한도로 체크 
			// 현재는 50으로 넘어가면 50을 리턴함.

			// 품목 건수가 50을 넘어가는 경우
			if(m_dtTableDet.Rows.Count > 50) {
				taxRefundableQty = 50;
			}
			// 품목 건수가 50을 넘치 않는 경우
			else {
				taxRefundableQty = m_dtTableDet.Rows.Count;
			}
			return taxRefundableQty.ToString();
		}
		#endregion
	}
}
