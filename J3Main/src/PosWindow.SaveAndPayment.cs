/*
 * Saves a POS sale and starts its card or cash payment, and recalculates a line's price, tax and
 * discount when the line or one of its cells changes. A payment click calls SaleDataSave. That
 * method saves the master through InsertMaster and AssignMasterData, fills each line's cost, and
 * bulk-inserts the lines through InsertTable. It then opens PosCashPayWindow for the saved master
 * and resets the screen with NewSale after a confirmed payment. MasterIndex holds the saved master
 * key, and -1 means none is saved yet. Every step reads and writes the shared m_dtRowMst,
 * m_dtTableDet and m_isClosedData state, and cell edits go through UpdateDetail, which calls the
 * CellValueChanged helpers before validating and writing the row.
 */
using System;
using System.Data;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.UserControls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using MjWpfControls;
using NAudio.Wave;
using ICSharpCode.SharpZipLib.Zip;
using System.Data.SqlClient;

namespace J3Main
{
	/// <summary>
	/// POS 인터페이스
	/// </summary>
    /// <remarks>
    /// posmain/SALE_ADDNEW_POS restApi 수정시 반영
    ///  - PosWindowRest.SaveAddNewPos
    /// </remarks>
	public partial class PosWindow : Window
	{

		/// <summary>
		/// CustChangePrice
		/// </summary>
		/// <param name="_dtRow"></param>
		private void CustChangePrice(DataRow _dtRow)
		{
			DataTable dtPrice = null;
			string qStr = string.Empty;

			double buyPrice = 0;
			double salePrice = 0;
			double basePrice = 0;

			// These casts unbox directly, so a DBNull in ocode, price_no, pcode or qty throws
			// InvalidCastException before any pricing runs.
			int ocode = (int)m_dtRowMst["ocode"];
			int ccode = fbCustomer.GetCodeToInt();
			int pNo = (int)m_dtRowCust["price_no"];
			int pcode = (int)_dtRow["pcode"];
			double qty = (double)_dtRow["qty"];

			// Reads the product's buy, sale and base price for the master's ocode. The values are
			// used only when exactly one row comes back; otherwise all three stay 0 and are passed
			// to GetCustPrice that way.
			qStr = "";
			qStr += " select b.buyprice, b.saleprice, b.baseprice ";
			qStr += " from product_m as a  ";
			qStr += " inner join product_d as b on (a.code = b.pcode and b.ocode = " + ocode + ")";
			qStr += " where a.code = " + pcode;

			dtPrice = GVar.Db.GetDataTable(qStr, true, false);
			if (dtPrice != null && dtPrice.Rows.Count == 1) {
				buyPrice = (double)dtPrice.Rows[0]["buyprice"];
				salePrice = (double)dtPrice.Rows[0]["saleprice"];
				basePrice = (double)dtPrice.Rows[0]["baseprice"];
			}

			// LastPriceKind is read right after GetCustPrice so that it describes this lookup.
			// bSpecial is passed on to the discount lookup below.
			double retPrice = FnPrice.GetCustPrice(GVar.Db, pcode, ccode, BizMode.SALE, ocode, dtpTradeDate.DateTime, pNo, buyPrice, salePrice, basePrice, false, false, false);
			bool bSpecial = FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL;
			FnPrice.PriceKind enPriceKind = FnPrice.LastPriceKind;

			double supAmt = 0;
			double vat = 0;
			double totAmt = 0;
			double dc = 0;
			string eventDcName = string.Empty;

			// When the resolved price is 0, no amounts are computed, so the row is written back
			// with price 0 and zero supply, tax, discount and total.
			if (retPrice != 0) {

				TaxType taxType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
				TaxCalculateType taxCalType = (TaxCalculateType)cmbVattype.SelectedIndex;


				// The gross amount is qty × price, rounded to OptAmtDecNum decimals with ties away
				// from zero. For example, qty 3 at 333.5 with 0 decimals gives 1000.5, which
				// becomes 1001, not the banker's 1000. This first pass uses no discount, and its
				// totAmt is fed into the discount lookup.
				FnPrice.GetAmtVatTot(Math.Round(qty * retPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), taxType, taxCalType, out supAmt, out vat, out totAmt, 0f, BizMode.BOTH);

				// In this add-on branch the discount comes only from the event discount lookup,
				// which also returns the event's name. Amounts are recomputed only when that
				// discount is nonzero; otherwise the undiscounted first pass stands.
				if (GVar.ConfigDB.AddonHanForYu) {   // 07298 : 할인율 계산 방식 변경 DC
					dc = FnPrice.HanGetEventDc(GVar.Db, pcode, ocode, qty, dtpTradeDate.DateTime, retPrice, out eventDcName);
					if (dc != 0) {
						FnPrice.GetAmtVatTot(Math.Round(qty * retPrice, GVar.ConfigDB.OptAmtDecNum
							, MidpointRounding.AwayFromZero), taxType, taxCalType,
							out supAmt, out vat, out totAmt, dc, BizMode.BOTH);
					}
				} else {
					bool bDcMode;

					// GetAllDiscount returns one of two things, chosen by bDcMode: a discounted
					// unit price (true) or a discount amount (false). The customer's dcrate is
					// converted through ToString, so a DBNull becomes an empty string and fails
					// conversion.
					double dcPrice = FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, dtpTradeDate.DateTime, ccode, pcode, Convert.ToDouble(m_dtRowCust["dcrate"].ToString()), qty, retPrice, bSpecial, totAmt, !m_DcFieldUse, out bDcMode, false);

					// In unit-price mode the discounted price replaces retPrice and dc stays 0, so
					// the stored price is already net. In amount mode the price stays and the
					// discount goes to the dc column.
					if (bDcMode) {
						retPrice = dcPrice;
						FnPrice.GetAmtVatTot(Math.Round(qty * retPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), taxType, taxCalType, out supAmt, out vat, out totAmt, dc, BizMode.BOTH);
					} else {
						dc = dcPrice;
						if (dc != 0) {
							FnPrice.GetAmtVatTot(Math.Round(qty * retPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), taxType, taxCalType, out supAmt, out vat, out totAmt, dc, BizMode.BOTH);
						}
					}

				}
			}

			// All six fields are always written back, including qty, which is unchanged. A zero
			// price therefore clears any previous amounts on the line.
			_dtRow["qty"] = qty;
			_dtRow["price"] = retPrice;
			_dtRow["sup_amt"] = supAmt;
			_dtRow["vat"] = vat;
			_dtRow["dc"] = dc;
			_dtRow["tot_amt"] = totAmt;
			if (GVar.ConfigDB.AddonHanForYu) // 07298 : 할인율 계산 방식 변경 DC
			{
				_dtRow["han_eventdc_name"] = eventDcName;
			}
		}
        
        /// <summary>
        /// 자료저장
        /// </summary>
		private void SaleDataSave()
		{
			// A closed period blocks the save with a message, and nothing in the master or the
			// lines is touched.
			if (m_isClosedData) {
				MsgBox.ShowInformation(this, Properties.Resources.MSG_DATA_CLOSED, GMod.GetApplicationProductName());
				return;
			}

			if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0) {
				return;
			}

			// Saving happens only when no master exists yet. If MasterIndex is already set, this
			// method writes nothing, so lines added after the first save are not bulk-inserted
			// here.
			if (MasterIndex == -1) {
				if (!InsertMaster()) return;

				// The dialog's maximum is the line count. m_dbDet_DataEvent advances it during
				// InsertTable, so progWin must be created before that call.
				progWin = new ProgressDialog();
				progWin.Show(this, Properties.Resources.Str06953, m_dtTableDet.Rows.Count);

				// 07404 매출장/판매가등록 유틸-판매등록 속도가 느림
				if (m_dtTableDet.Columns.Contains("cost_self")) {
					// Each line's cost_self is looked up from its product and the master's ocode
					// before the insert, so it is saved with the line. A non-numeric pcode or
					// ocode makes int.Parse throw.
					foreach (DataRow dataRow in m_dtTableDet.Rows) {
						dataRow["cost_self"] = m_dbDet.selectBuyprice((int.Parse(dataRow["pcode"].ToString()) ), int.Parse(m_dtRowMst["ocode"].ToString()));
					}
				}

				// A failed insert closes the dialog here and falls through to the second Close
				// below, so Close must tolerate being called twice. The master left without lines
				// is deleted and MasterIndex reset, so payment stops instead of charging for it.
				if (!InsertTable(m_dtTableDet)) {
					progWin.Close();
					m_dbMst.DeleteEmptyMaster(MasterIndex);
					MasterIndex = -1;
					lblSaleNo.Content = Properties.Resources.Str02841;
				}

				progWin.Close();
			}
		}

		/// <summary>
		/// Steps the progress dialog once per event raised by the detail table. It relies on
		/// progWin having been created by SaleDataSave.
		/// </summary>
		void m_dbDet_DataEvent(object sender, DbObject.SaleDetTable.DataRowEvent e)
		{
			progWin.Increase();
		}

		private bool InsertMaster()
		{
			if (m_isClosedData) {
				MsgBox.ShowInformation(this, Properties.Resources.MSG_DATA_CLOSED, GMod.GetApplicationProductName());
				return false;
			}
			DateTime serverTime;
			// 07270 : 시스템상의 일자와 실제 날짜 불일치시 데이터를 저장 못하도록
			if (chkDate.IsChecked == false) {
				serverTime = GetSeverTime();
				// Only the calendar dates are compared, so a time part on either side does not
				// raise the prompt on the same calendar day.
				if (dtpTradeDate.DateTime.Date != serverTime.Date) {

					MessageBoxResult msgResult = MsgBox.ShowYesNoCancel("현재설정일자[" + dtpTradeDate.DateTime.ToString("yyyy-MM-dd") + "]와 서버일자[" + serverTime.ToString("yyyy-MM-dd") + "]가\n\n상이합니다.\n\n" +
						"서버일자[" + serverTime.ToString("yyyy-MM-dd") + "]로 등록을 원한경우 [예]를 선택\n\n" +
						"현재설정일자[" + dtpTradeDate.DateTime.ToString("yyyy-MM-dd") + "]로 등록을 원한경우 [아니요]를 선택\n\n" +
						"취소를 원하시면 [취소]를 선택하여 주십시오.", Properties.Resources.Str01055, 1);
					if (msgResult == MessageBoxResult.Yes) {
						dtpTradeDate.DateTime = serverTime;
						m_dtTableMst.Rows[0]["dealdate"] = dtpTradeDate.DateTime;
						m_dtTableMst.Rows[0].AcceptChanges();
					} else if (msgResult == MessageBoxResult.Cancel) {
						return false;
					}
				}
			}
			// AssignMasterData always returns true, so this guard never stops the insert in the
			// code shown.
			if (!AssignMasterData()) return false;

			if (!m_dbMst.IsValidInput(SaveMode.ADDNEW, m_dtRowMst)) {
				if (m_dbMst.LastInvalidErrMessage != string.Empty) {
					MessageBox.Show(m_dbMst.LastInvalidErrMessage);
					return false;
				} else {
					MessageBox.Show(Properties.Resources.Str03985);
					return false;
				}
			}

			// After a successful insert, the generated midx is read back from the master row. That
			// key becomes MasterIndex, which marks the sale as saved for the payment handlers.
			if (!m_dbMst.InsertRow(m_dtRowMst, true)) return false;
			MasterIndex = (int)m_dtRowMst["midx"];

			m_dbMst.PosCloseKeyUpdate(MasterIndex);
			RefreshMaster(true);

			// Every line gets the new master key before the bulk insert, which is what links the
			// lines to this master.
			for (int i = 0; i < m_dtTableDet.Rows.Count; i++) {
				m_dtTableDet.Rows[i]["midx"] = MasterIndex;
			}

			
			return true;
		}

        /// <summary>
        /// Writes one master field back after several checks. The write is refused when the period
        /// is closed, when m_itaxIssuedType is nonzero, or, under the add-on, when processing is in
        /// progress. The updater code and name are stamped on every call.
        /// </summary>
        private bool UpdateMaster(string _fieldName)
        {
            if (m_isClosedData)
            {
                MsgBox.ShowInformation(this, Properties.Resources.MSG_DATA_CLOSED, GMod.GetApplicationProductName());
                return false;
            }
            if (m_itaxIssuedType != 0)
            {
                MsgBox.ShowInformation(this, Properties.Resources.Str04364, GMod.GetApplicationProductName());
                return false;
            }
            if (GVar.ConfigDB.AddonMelsavia)
            {
                if (m_dbMst.IsValidChanged_SignupIng(m_dtRowMst) == false)
                {
                    MsgBox.ShowInformation(this, "매출처리가 진행중이여서 수정 및 삭제가 불가능합니다.", GMod.GetApplicationProductName());
                    return false;
                }
            }
            TableBase.ChangedAssign(m_dtRowMst, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(m_dtRowMst, "data_updater_name", GVar.LoginUser.UserName);
            // 07561 : 의도되지 않은 수정자가 표시되는 오류 수정            
            if (_fieldName == "data_updated")
            {
                // When ChangedAssign reports false for data_updated, the method returns success
                // without validating or writing anything.
                if (!TableBase.ChangedAssign(m_dtRowMst, "data_updated", System.DateTime.Now))
                {
                    return true;
                }
            }
            if (!m_dbMst.IsValidInput(SaveMode.EDIT, m_dtRowMst))
            {
                if (m_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                    return false;
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                    return false;
                }
            }

            // Only the named field is sent to UpdateField. The updater columns assigned above are
            // part of the row but are not named here.
            if (!m_dbMst.UpdateField(m_dtRowMst, _fieldName)) return false;

            return true;
        }

        /// <summary>
        /// 먼저 입력하여 처리중입니다.
        /// </summary>
        private bool InsertDetail(DataRow _dRow)
        {
            // The row is always validated. It is inserted only when no master exists or
            // bInsertTable is false; otherwise the method returns true without writing anything.
            if (!m_dbDet.IsValidInput(SaveMode.ADDNEW, _dRow))
            {
                if (m_dbDet.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                    return false;
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                    return false;
                }
            }
            if (MasterIndex == -1 || bInsertTable == false)
            {
                if (!m_dbDet.InsertRow(_dRow, m_dtRowMst, true)) return false;
            }
            return true;
        }

		private bool InsertTable(DataTable _dt)
		{
			// Under this add-on, a master whose processing is in progress cannot receive new
			// lines.
			if (GVar.ConfigDB.AddonMelsavia) {
				if (m_dbMst.IsValidChanged_SignupIng(m_dtRowMst) == false) {
					MsgBox.ShowInformation(this, "매출처리가 진행중이여서 수정 및 삭제가 불가능합니다.", GMod.GetApplicationProductName());
					return false;
				}
			}

			// Every row is validated before any is written, so the first invalid row shows its
			// message and stops the whole insert with nothing saved.
			foreach (DataRow dataRow in _dt.Rows) {
				if (!m_dbDet.IsValidInput(SaveMode.ADDNEW, dataRow)) {
					if (m_dbDet.LastInvalidErrMessage != string.Empty) {
						MessageBox.Show(m_dbDet.LastInvalidErrMessage);
						return false;
					} else {
						MessageBox.Show(Properties.Resources.Str03985);
						return false;
					}
				}
			}

			// The handler is attached before the insert so that the progress dialog advances while
			// InsertTable runs.
			m_dbDet.DataEvent += m_dbDet_DataEvent;
			if (!m_dbDet.InsertTable(_dt, m_dtRowMst, true)) return false;

			return true;
		}

		/// <summary>
		/// Fills the master row's date, customer and, under one add-on, ocode before validation. It
		/// always returns true.
		/// </summary>
		private bool AssignMasterData()
		{
			// 07648 수금일도 동일한 매출일로 저장 되도록
			if (GVar.Db.DbUser.Equals("sampleuser1") || GVar.Db.DbUser.Equals("sampleuser2")) {
				// "MM-dd" 넣을시 저장X
				string today = System.DateTime.Now.ToString("yyyy-MM-dd");
				TableBase.ChangedAssign(m_dtRowMst, "dealdate", today);
			} else {
				TableBase.ChangedAssign(m_dtRowMst, "dealdate", dtpTradeDate.DateTime);
			}
			TableBase.ChangedAssign(m_dtRowMst, "ccode", fbCustomer.GetCodeToInt());
			// The ocode is overwritten from m_iOcode only under this add-on; otherwise the row
			// keeps its existing ocode.
			if (GVar.ConfigDB.AddonUniqueSilver) {
				TableBase.ChangedAssign(m_dtRowMst, "ocode", m_iOcode);
			}
			// Clears the remarks box's modified flag once the master data has been assigned.
			txtRemarks.IsModified = false;
			return true;
		}
		
		/// <summary>
		/// Only the tax_type column is restricted. Its editor opens only when the row is a
		/// DataRowView, the period is open and the row's pcode is exactly 1. When the bundle add-on
		/// is on, the row must also have no bundle_midx. For example, a row with pcode 57 has the
		/// edit cancelled and a short floating message shown.
		/// </summary>
		private void dataGrid_ShowingEditor(object sender, ShowingEditorEventArgs e)
		{
			if (e.Column != col_tax_type) {
				return;
			}

			DataRowView selectR = e.Row as DataRowView;
			if (selectR == null) {
				e.Cancel = true;
				return;
			}
			if (m_isClosedData) {
				e.Cancel = true;
				MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DATA_CLOSED, false, 1000);
				return;
			}
			if (selectR["pcode"] == System.DBNull.Value || Convert.ToInt32(selectR["pcode"]) != 1) {
				e.Cancel = true;
				MjWpfForms.FloatMsg.Show(Properties.Resources.Str04305, false, 1000);
				return;
			}
			if (GVar.ConfigDB.AddonBundleDisCount && selectR["bundle_midx"] != System.DBNull.Value && selectR["bundle_midx"].ToString() != "") {
				e.Cancel = true;
				MjWpfForms.FloatMsg.Show(Properties.Resources.Str04305, false, 1000);
				return;
			}
		}
        
		/// <summary>
		/// Applies one edited cell to a saved line: it recalculates the dependent columns,
		/// validates the row and writes it, and refreshes the sums when the total changed. Lines
		/// with a taxno value, a closed period, or an in-progress master under the add-on are
		/// refused.
		/// </summary>
		private bool UpdateDetail(DataRow _dtRow, string _fieldName = "")
		{
			if (m_isClosedData) {
				MsgBox.ShowInformation(this, Properties.Resources.MSG_DATA_CLOSED, GMod.GetApplicationProductName());
				return false;
			}
			if (_dtRow["taxno"] != System.DBNull.Value) {
				MsgBox.ShowInformation(this, Properties.Resources.Str06954, GMod.GetApplicationProductName());
				return false;
			}
			
			if (GVar.ConfigDB.AddonMelsavia) {
				if (m_dbMst.IsValidChanged_SignupIng(m_dtRowMst) == false) {
					MsgBox.ShowInformation(this, "매출처리가 진행중이여서 수정 및 삭제가 불가능합니다.", GMod.GetApplicationProductName());
					return false;
				}
			}
			
			// The Original row version must exist, so the row must already have accepted changes
			// once; otherwise reading it throws. These original values are the baseline for the
			// quantity and total comparisons below.
			double oriTotAmt = (double)_dtRow["tot_amt", System.Data.DataRowVersion.Original];
			double oriQty = (double)_dtRow["qty", System.Data.DataRowVersion.Original];

		    int packQty = (int)_dtRow["packqty"];
		    double boxQty = (double)_dtRow["box_qty"];
            double pceQty = (double)_dtRow["pce_qty"];
			_dtRow["data_updater"] = GVar.LoginUser.UserCode;

			// Box or piece edits rebuild qty from packQty and recalculate only when the new qty
			// differs from the original. A qty edit splits qty back into boxes and pieces, then
			// recalculates. Edits to sup_amt or vat only re-add the total, dc recomputes the
			// amounts, and field names not listed here skip recalculation.
			switch (_fieldName) {
                case "box_qty":
                case "pce_qty": {
                    double newQty;
                    GMod.CalculateBoxToQty(packQty, boxQty, pceQty, out newQty);
                    if (newQty != oriQty) {
                        _dtRow["qty"] = newQty;
                        CellValueChanged_QtyOrPrice(_dtRow, "qty");
                    }                    
                    break;                    
                }
				case "qty":
					double newBoxQty, newPceQty;
					GMod.CalculateQtyToBox((double) _dtRow["qty"], packQty, out newBoxQty, out newPceQty);
					
                    if (newBoxQty != boxQty) {
                        _dtRow["box_qty"] = newBoxQty;
                    }
                    if (newPceQty != pceQty) {
                        _dtRow["pce_qty"] = newPceQty;
                    }
					CellValueChanged_QtyOrPrice(_dtRow, _fieldName);					
					break;
				case "price":					
				case "c.vattype":						
					CellValueChanged_QtyOrPrice(_dtRow, _fieldName);
					break;
				case "sup_amt":
				case "vat":					
					CellValueChanged_Amount(_dtRow);
					break;
				case "dc":					
					CellValueChanged_DC(_dtRow);
					break;
				case "remarks":
					CellValueChanged_Remarks(_dtRow);
					break;
			}
			// On invalid input, only the edited field is restored to its Original value. Columns
			// recalculated above keep their new values, and the method returns false.
			if (!m_dbDet.IsValidInput(SaveMode.EDIT, _dtRow)) {
				if (m_dbDet.LastInvalidErrMessage != string.Empty) {
					MessageBox.Show(m_dbDet.LastInvalidErrMessage);
				} else {
					MessageBox.Show(Properties.Resources.Str03985);
				}
				if (!string.IsNullOrEmpty(_fieldName)) {
					_dtRow[_fieldName] = _dtRow[_fieldName, System.Data.DataRowVersion.Original];
				}

				return false;
			}
			
			if (!m_dbDet.UpdateRow(_dtRow, m_dtRowMst, true, DataInputPath.POS)) return false;

			double newTotAmt = (double)_dtRow["tot_amt"];
			// The sum grid is refreshed only when the line total actually changed, for example
			// from 1000 to 1100, and not when only the remarks changed.
			if ((newTotAmt - oriTotAmt) != 0) {
				AddSumGridSale();
			}	
			return true;
		}
        
		/// <summary>
		/// 금액셀 변경시 
		/// </summary>
		/// <param name="_dtRow"></param>
		/// <returns></returns>
		private bool CellValueChanged_Amount(DataRow _dtRow)
		{
			// The total is simply supply plus tax, for example 1000 + 100 = 1100. Price, quantity
			// and discount are not re-derived.
			double supAmt = (double)_dtRow["sup_amt"];
			double vat = (double)_dtRow["vat"];
			double totAmt = supAmt + vat;
			_dtRow["tot_amt"] = totAmt;

			return true;
		}

		/// <summary>
		/// 할인액 셀 변경시
		/// </summary>
		/// <param name="_dtRow"></param>
		/// <returns></returns>
		private bool CellValueChanged_DC(DataRow _dtRow)
		{
			// The tax type comes from the row, and the calculation type comes from the combo's
			// selected index, cast straight to the enum.
			TaxType tType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
			TaxCalculateType ctType = (TaxCalculateType)(cmbVattype.SelectedIndex);

			double qty = (double)_dtRow["qty"];
			double price = (double)_dtRow["price"];
			double d = (double)_dtRow["dc"];

			double supAmt, vat, totAmt;

			// Uses the same rounding of qty × price as the pricing pass. For example, qty 2 at 500
			// gives 1000, which is split into supply and tax with the row's dc deducted.
			FnPrice.GetAmtVatTot(Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), tType, ctType, out supAmt, out vat, out totAmt, d, BizMode.BOTH);

			_dtRow["sup_amt"] = supAmt;
			_dtRow["vat"] = vat;
			_dtRow["tot_amt"] = totAmt;

			return true;
		}

		/// <summary>
		/// 비고란 셀 변경시
		/// </summary>
		/// <param name="_dtRow"></param>
		/// <returns></returns>
		private bool CellValueChanged_Remarks(DataRow _dtRow)
		{
			if (m_isClosedData) {
				MsgBox.ShowInformation(this, Properties.Resources.MSG_DATA_CLOSED, GMod.GetApplicationProductName());
				return false;
			}
			if (m_itaxIssuedType != 0) {
				MsgBox.ShowInformation(this, Properties.Resources.Str04364, GMod.GetApplicationProductName());
				return false;
			}
			

			if (GVar.ConfigDB.AddonMelsavia) {
				if (m_dbMst.IsValidChanged_SignupIng(_dtRow) == false) {
					MsgBox.ShowInformation(this, "매출처리가 진행중이여서 수정 및 삭제가 불가능합니다.", GMod.GetApplicationProductName());
					return false;
				}
			}
			
			// The remarks value is taken from the txtRemarks box, not from the grid cell.
			_dtRow["remarks"] = this.txtRemarks.Text;
			
			return true;
		}

        #region 결제 버튼 이벤트
		/// <summary>
		/// Card payment runs in this order: zero-quantity prompt, in-progress check, tax refund
		/// check, save, then dialog. That order makes sure a master exists, or that the user has
		/// accepted a payment without lines, before PosCashPayWindow opens.
		/// </summary>
		private void btnPay_C_Click(object sender, RoutedEventArgs e)
		{
            #region 카드 결제 시
			bool bMisuSave = false;

			IConfigManager configUser = GMod.GetUserConfig("PosSetUpWindow");
			// The user setting is stored as the text of a bool, so it is compared with "True".
			// When the setting is missing, the default "False" skips the zero-quantity prompt.
			if ((configUser.GetValue("POS_결제시수량0개체크", (false).ToString()) == (true).ToString()) && CheckQntZero() == true) {
				if (MessageBox.Show(Properties.Resources.Str10101, Properties.Resources.Str02637, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) {
					return;
				}
			}

			if (GVar.ConfigDB.AddonMelsavia) {
			    if (MasterIndex != -1) {
			        if (m_dbMst.IsValidChanged_SignupIng(MasterIndex) == false) {
			            MsgBox.ShowInformation(this, "매출처리가 진행중이여서 결제할 수 없습니다.", GMod.GetApplicationProductName());
			            txtInput.Focus();
			            return;
			        }
			    }
			}

		    // Tax refund checks apply only when the add-on is on and the POS_Van setting is 3, and
		    // they stop payment only when refund mode is on and the check fails.
		    if (GVar.ConfigDB.AddonTaxRefund && (J3Main.Properties.Settings.Default.POS_Van == 3))
		    {
                if (m_bIsTaxRefundState && CheckTaxRefundPossible() == false)
                    return;
            }
            
		    SaleDataSave();

		    // A master that has no lines is deleted, and the sale number label is reset, so it is
		    // never charged.
		    if (MasterIndex != -1) {
		        if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0) {
		            m_dbMst.DeleteEmptyMaster(MasterIndex);
		            MasterIndex = -1;
		            lblSaleNo.Content = Properties.Resources.Str02841;
		        }
		    }
		    
		    // With no master and no lines, the user may choose to continue, which sets bMisuSave.
		    // With lines but still no master, the save failed or was cancelled, so payment stops.
		    if (MasterIndex == -1) {
				if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0) {
					if (MessageBox.Show(Properties.Resources.Str06955, Properties.Resources.Str06956, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) {
						return;
					}
					bMisuSave = true;
				} else {
					return;
				}
			}
			
			PosCashPayWindow pay = new PosCashPayWindow(PosCashPayWindow.CashPayType.CARD);
			pay.Owner = this;

            pay.m_iCcode = fbCustomer.GetCodeToInt();
			pay.m_bMisuSave = bMisuSave;			

            // The refund totals are recalculated here, just before the dialog opens, so they match
            // the current lines.
            if (GVar.ConfigDB.AddonTaxRefund && (J3Main.Properties.Settings.Default.POS_Van == 3))
            {
				m_dTaxPriceTotalList = GetTaxFreeTotalPrice();
				pay.m_sTaxRefundPrice = txtTaxRefund.Text;
				pay.m_bUseTRS = m_bIsTaxRefundState;
				pay.m_sTaxRefund_Country = m_sPassPortCountry;
				pay.m_sTaxRefund_Name = m_sPassPortName;
				pay.m_sTaxRefund_PassPort = m_sPassPortNumber;
				pay.m_sProdList = TaxRefund_MakeProdList();
				pay.m_sProdListTotal = TaxRefund_TotalQty();
				pay.m_dTaxPriceTotalList = m_dTaxPriceTotalList;
			}

            if (GVar.ConfigDB.AddonProjectManage)
            {
                pay.m_ProjectCode = fbProject.GetCodeToInt();
            }
            pay.m_bCredit = m_bCredit;

			// m_iReceiveType records whether this payment runs without sale lines (1) or with them
			// (0).
			if (bMisuSave) {
				m_iReceiveType = 1;
			} else {
				m_iReceiveType = 0;
			}

			pay.ResultMasterIdx = MasterIndex;
            // If the dialog is cancelled or closed without success, the saved master stays open
            // and only the outstanding total is recalculated.
            if (pay.ShowDialog() != true)
            {
                CalTotalMisu();
                return;
            }

            // For the Android input path, the close key is updated again after payment.
            if ((int)m_iInputPath == (int)DataInputPath.ANDROID_APP) {
				m_dbMst.PosCloseKeyUpdate(MasterIndex);
			}
			
			// The paid master and its receipt type are remembered before NewSale resets the
			// screen.
			mIBeforeMast = MasterIndex;
			mIBeforeReceiptType = GMod.ConvertToInt(pay.cmbReceiptType.SelectedValue);

			NewSale();
			
			this.Focus();
			if (m_bIsFirstCursorCustomer) {
				fbCustomer.Focus();
			} else {
				txtInput.Focus();
			}
            #endregion
		}

		/// <summary>
		/// Same flow as the card handler but for cash. It differs only in the dialog's pay type,
		/// the prompt caption, and setting m_bCredit and ResultMasterIdx before the refund fields.
		/// </summary>
		private void btnPay_P_Click(object sender, RoutedEventArgs e)
		{
			#region 현금 결제 시
			bool bMisuSave = false;

			IConfigManager configUser = GMod.GetUserConfig("PosSetUpWindow");
			if (configUser.GetValue("POS_결제시수량0개체크", false.ToString()) == true.ToString() && CheckQntZero() == true) {
				if (MessageBox.Show(Properties.Resources.Str10101, Properties.Resources.Offline00002, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) {
					return;
				}
			}

			if (GVar.ConfigDB.AddonMelsavia) {
			    if (MasterIndex != -1) {
			        if (m_dbMst.IsValidChanged_SignupIng(MasterIndex) == false) {
			            MsgBox.ShowInformation(this, "매출처리가 진행중이여서 결제할 수 없습니다.", GMod.GetApplicationProductName());
			            txtInput.Focus();
			            return;
			        }
			    }
			}

		    if (GVar.ConfigDB.AddonTaxRefund && (J3Main.Properties.Settings.Default.POS_Van == 3))
		    {
                if (m_bIsTaxRefundState && CheckTaxRefundPossible() == false)
                    return;		        
            }
            
		    SaleDataSave();

		    if (MasterIndex != -1) {
		        if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0) {
		            m_dbMst.DeleteEmptyMaster(MasterIndex);
		            MasterIndex = -1;
		            lblSaleNo.Content = Properties.Resources.Str02841;
		        }
		    }

		    if (MasterIndex == -1) {
				if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0) {
					if (MessageBox.Show(Properties.Resources.Str06955, Properties.Resources.Str06956, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) {
						return;
					}
					bMisuSave = true;
				} else {
					return;
				}
			}

			PosCashPayWindow pay = new PosCashPayWindow(PosCashPayWindow.CashPayType.CASH);
			pay.Owner = this;

            pay.m_iCcode = fbCustomer.GetCodeToInt();
			pay.m_bMisuSave = bMisuSave;
			pay.m_bCredit = m_bCredit;

			pay.ResultMasterIdx = MasterIndex;

            if (GVar.ConfigDB.AddonTaxRefund && (J3Main.Properties.Settings.Default.POS_Van == 3))
            {
				m_dTaxPriceTotalList = GetTaxFreeTotalPrice();
				pay.m_sTaxRefundPrice = txtTaxRefund.Text;
				pay.m_bUseTRS = m_bIsTaxRefundState;
				pay.m_sTaxRefund_Country = m_sPassPortCountry;
				pay.m_sTaxRefund_Name = m_sPassPortName;
				pay.m_sTaxRefund_PassPort = m_sPassPortNumber;
				pay.m_sProdList = TaxRefund_MakeProdList();
				pay.m_sProdListTotal = TaxRefund_TotalQty();
				pay.m_dTaxPriceTotalList = m_dTaxPriceTotalList;
			}

            if (GVar.ConfigDB.AddonProjectManage)
            {
                pay.m_ProjectCode = fbProject.GetCodeToInt();
            }
			if (bMisuSave) {
				m_iReceiveType = 1;
			} else {
				m_iReceiveType = 0;
			}

            if (pay.ShowDialog() != true)
            {
                CalTotalMisu();
                return;
            }

            if ((int)m_iInputPath == (int)DataInputPath.ANDROID_APP) {
				m_dbMst.PosCloseKeyUpdate(MasterIndex);
			}
			
			mIBeforeMast = MasterIndex;
			mIBeforeReceiptType = GMod.ConvertToInt(pay.cmbReceiptType.SelectedValue);

			NewSale();
			
			this.Focus();
			if (m_bIsFirstCursorCustomer) {
				fbCustomer.Focus();
			} else {
				txtInput.Focus();
			}
			#endregion
		}
        #endregion

        /// <summary>
        /// 수량이 0개인 상품 있는지 체크
        /// </summary>
        private bool CheckQntZero() {
			// Convert.ToInt32 rounds half to even, so a quantity of 0.5 becomes 0 and counts as
			// zero, while 1.5 becomes 2. An empty table returns false.
			bool returnValue = false;
			for (int i = 0; i < m_dtTableDet.Rows.Count; i++) {
				if (Convert.ToInt32(m_dtTableDet.Rows[i]["qty"]) <= 0) {
					returnValue = true;
					break;
				}
			}
			return returnValue;
		}
	}
}
