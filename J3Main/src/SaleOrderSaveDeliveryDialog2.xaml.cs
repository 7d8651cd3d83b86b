/*
 * Runs a delivery dialog for one sale or purchase order. It lists the order's detail lines that
 * still have undelivered quantity, lets the user enter a delivery quantity per line, and on apply
 * records each delivery against the order lines. When the export checkbox is on, the same apply
 * first creates one sales-slip master and then one slip detail per delivered line, and each order
 * delivery is linked to that slip's master and detail indexes. RefreshSheet fills the shared table
 * m_dtTableDet, which IsValid, ExportToSaleAllMain and the closing check all read, so it must run
 * before them. The checkbox state is kept in the form's user config.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Windows;

using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.Properties;
using J3Main.Modules;
using J3Main.DbObject;

namespace J3Main
{
	/// <summary>
	/// 거래납품 팝업 : SaleOrderSaveDeliveryDialog2.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class SaleOrderSaveDeliveryDialog2 : System.Windows.Window
	{
		public bool bZeroQty { get; private set; }
		/// <summary>
		/// Name of the order detail table that RefreshSheet queries; it is set only in the
		/// constructor and stays null for a mode other than BUY or SALE.
		/// </summary>
		private readonly string DET_TABLE_NAME;
		private IConfigManager m_cfgForm;
		private IConfigManager m_cfgGrid;
		private BizMode m_bizMode;
		private int m_midx;
		private SaleOrderMstTable m_dbOrderMst;
		private SaleOrderDetTable m_dbOrderDet;
		/// <summary>
		/// The order master row passed in by the caller; its customer, staff and consignee fields
		/// feed the new slip, and its ordstate is changed in place after delivery.
		/// </summary>
		private DataRow m_dtRowMst;
		/// <summary>
		/// Editable order lines bound to the grid; each RefreshSheet call replaces this table.
		/// </summary>
		private DataTable m_dtTableDet;

		public SaleOrderSaveDeliveryDialog2(BizMode _bizMode, DataRow _mastRow)
		{
			this.InitializeComponent();

			m_bizMode = _bizMode;
			m_dtRowMst = _mastRow;
			m_midx = (int)_mastRow["midx"];

			m_dbOrderMst = new SaleOrderMstTable(GVar.Db, m_bizMode);
			m_dbOrderDet = new SaleOrderDetTable(GVar.Db, m_bizMode, BelnenorMakeType.BASIC);

			// The config key joins the type name and the mode, so BUY and SALE keep separate
			// settings such as the export checkbox.
			m_cfgForm = GMod.GetUserConfig(GetType().Name + "_" + _bizMode.ToString(), 1);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

			switch (m_bizMode)
			{
				case BizMode.BUY: DET_TABLE_NAME = "buy_ord_d";
					chkExportToSale.Content = Properties.Resources.Str04251; break;
				case BizMode.SALE: DET_TABLE_NAME = "sale_ord_d"; break;
				default: MessageBox.Show(Properties.Resources.Str04250); break;
			}
		}

		private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }
			if (!InitControls()) { Close(); return; }
		}

		private bool InitControls()
		{
			InitSpread(dataGrid1);
			// The grid query must succeed before the other controls are set up; if it fails,
			// Window_Loaded closes the window.
			if (!RefreshSheet()) return false;
			dtpDate.ToDay();
			FillComboBoxUtil.Fill(
				cmbStoreHouses,
				J3Main.DbObject.StoreHousesTable.GetFillComboBoxData((int)m_dtRowMst["ocode"], ""),
				FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);
			// The rack list depends on the selected storehouse, so it is filled only after the
			// storehouse combo has its default selection.
			if (GVar.ConfigDB.AddonWms)
			{
				pnlRack.Visibility = System.Windows.Visibility.Visible;
				FillComboBoxUtil.Fill(cmbRack,
				J3Main.DbObject.WmsRackTable.GetFillComboBoxData((int)cmbStoreHouses.SelectedValue, ""),
				FillComboBoxUtil.TopItemType.NONE, null);
			}

			// The value is stored as the text of a bool?; a missing key defaults to checked, and
			// any text other than "True" leaves the box unchecked.
			chkExportToSale.IsChecked = ((m_cfgForm.GetValue("매출전표자동생성", "True") == "True") ? true : false);
			return true;
		}

		private void InitSpread(MjWpfControls.MjDataGrid _grid)
		{
			_grid.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.SUM);
			_grid.SetColumnTypeNumber("qty", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
			_grid.SetColumnTypeNumber("remainder_qty", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
			_grid.SetColumnTypeNumber("out_qty", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
			return;
		}

		// 주어진 폼이 화면에서 닫힐 때 발생
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (m_dtTableDet != null)
			{
				// GetChanges returns null when no row is in the Modified state, so only out_qty
				// edits made since the last RefreshSheet count as unsaved input.
				DataTable dtbl = m_dtTableDet.GetChanges(DataRowState.Modified);
				if (!(DialogResult == true) && dtbl != null && dtbl.Rows.Count > 0)
				{
					// Answering No cancels the close and also skips saving the window config.
					if (MsgBox.ShowYesNo(this, "입력 수량은 저장되지 않습니다. 그래도 닫겠습니까?") == MessageBoxResult.No) { e.Cancel = true; return; }					
				}
			}
			GMod.WindowClosingCommon(this, m_cfgForm);
		}

		// [ 적용 ] 버튼
		private void btnApply_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// The user confirms first; validation messages appear only after a Yes.
			if (MsgBox.ShowYesNo("정말 적용하시겠습니까?") == MessageBoxResult.No) return;
			if (!IsValid()) return; // dialog validation체크

			int ret = ExportToSaleAllMain();

			// With the checkbox off, -1 is the normal result because no slip master index is ever
			// set, so the dialog still closes as accepted.
			if (ret == -1)
			{
				if (!chkExportToSale.IsChecked.Value)
				{
					// 거래납품전표에 전표를 수정한 경우 이므로
					DialogResult = true;
				}

				RefreshSheet(); // 거래납품수량에 저장된 수량만 제외하는 효과.
			}
			else
			{
				DialogResult = true;
			}
		}

		/// <summary>
		/// Returns the new slip master index, or -1 when no slip was requested or a step fails. The
		/// order of work is slip master first, then per line the slip detail followed by the order
		/// delivery, and then the order master state.
		/// </summary>
		private int ExportToSaleAllMain()
		{
			int iMasterIndex = -1;
			int iDetailIndex = -1;
			int iStoreHouse = (int)cmbStoreHouses.SelectedValue;
			int iRcode = 0;
			bool bAddOne = chkExportToSale.IsChecked.Value;

			if (GVar.ConfigDB.AddonWms)
			{
				// The rack is read only when WMS is on; otherwise 0 is passed on.
				iRcode = (int)cmbRack.SelectedValue;
			}

			DataRow dtSaleMstRow = null;

			if (bAddOne)
			{
				// 1. 매출전표마스트에 디비 열 추가
				TableBase dbSaleMst = new SaleMstTable(GVar.Db, m_bizMode);
				DataTable dtSaleMstTable = GVar.Db.GetEmptyDataTable(dbSaleMst.TableName);
				dtSaleMstRow = dbSaleMst.GetNewRow(dtSaleMstTable);

				iMasterIndex = ExportToSaleMaster(dbSaleMst, dtSaleMstRow, dtpDate.DateTime);
				if (iMasterIndex == -1)
				{
					return iMasterIndex;
				}
			}

			// 2. 매출전표디테일에 디비 열 추가
			TableBase dbSaleDet = null;
			DataTable dtSaleDetTable = null;
			// Slip detail seq numbers start at 1.
			int iAddSaleSeq = 1;
            if (bAddOne)
            {
                dbSaleDet = new SaleDetTable(GVar.Db, m_bizMode);
                dtSaleDetTable = GVar.Db.GetEmptyDataTable(dbSaleDet.TableName);
            }

			MjWpfForms.ProgressDialog progDlg = new MjWpfForms.ProgressDialog();
			// The progress total counts every row, including zero-quantity rows, which also
			// advance it.
			progDlg.Show(this.Owner, Properties.Resources.Str04348, m_dtTableDet.Rows.Count);

			for (int iRow = 0; iRow < m_dtTableDet.Rows.Count; iRow++)
			{
				double dOutQty = (double)m_dtTableDet.Rows[iRow]["out_qty"];
				// A zero-quantity line gets no slip detail and no delivery record.
				if(dOutQty == 0)
				{
					progDlg.Increase();
					continue;
				}
				if (bAddOne)
				{
					// The seq follows the row position, not a running count: if rows 0 and 2 are
					// delivered and row 1 is zero, the seqs are 1 and 3.
					iDetailIndex = iRow + iAddSaleSeq;
					DataRow dtSaleDetRow = dbSaleDet.GetNewRow(dtSaleDetTable);
					if (!ExportToSaleDetail(iDetailIndex, m_dtTableDet.Rows[iRow], dtSaleDetRow, dtSaleMstRow, dbSaleDet, dOutQty, iStoreHouse, iRcode))
					{
						return -1;
					}
				}
				// Without a slip, iMasterIndex and iDetailIndex stay -1 and are passed to
				// OrderDelivery as -1.
				if (m_dbOrderDet.OrderDelivery(m_dtTableDet.Rows[iRow], dOutQty, OrderProceedType.Delivery,
						dtpDate.DateTime, string.Empty, iMasterIndex, iDetailIndex,false) <= 0) 
				{
					return -1;
				}
				progDlg.Increase();
			}
			progDlg.Close();

			// Only a SALE order whose ordstate is below 1 advances. The new state comes from the
			// sale order form's "완납시진행상태" setting, with "1" as the default, and a false result
			// from the assignment returns -1 before the master is written.
			if (m_bizMode == BizMode.SALE && Convert.ToSByte(m_dtRowMst["ordstate"]) < 1)
			{
				int ordstate = Convert.ToInt32(GMod.GetUserConfig("SaleOrderSaveUC_" + m_bizMode.ToString(), 1).GetValue("완납시진행상태", "1"));
				if (!TableBase.ChangedAssign(m_dtRowMst, "ordstate", ordstate))
				{
					return -1;
				}
				UpdateMaster("ordstate");
			}

			FloatMsg.Show(Properties.Resources.Str04060, this, false);

			return iMasterIndex;
		}

		/// <summary>
		/// Stamps the current user as the updater, validates the whole master row for editing, then
		/// writes only the named field. For data_updated, an assignment that reports false ends the
		/// method with true and nothing is written.
		/// </summary>
		private bool UpdateMaster(string _fieldName)
		{
			TableBase.ChangedAssign(m_dtRowMst, "data_updater", GVar.LoginUser.UserCode);
			TableBase.ChangedAssign(m_dtRowMst, "data_updater_name", GVar.LoginUser.UserName);

			if (_fieldName == "data_updated")
			{
				if (!TableBase.ChangedAssign(m_dtRowMst, "data_updated", DateTime.Now)) return true;
			}

			if (!m_dbOrderMst.IsValidInput(SaveMode.EDIT, m_dtRowMst))
			{
				if (m_dbOrderMst.LastInvalidErrMessage != string.Empty)
				{
					MessageBox.Show(m_dbOrderMst.LastInvalidErrMessage);
				}
				else
				{
					MessageBox.Show(Properties.Resources.Str03985);
				}
				return false;
			}

			if (!m_dbOrderMst.UpdateField(m_dtRowMst, _fieldName, true)) return false;
			return true;
		}

		/// <summary>
		/// Fills the new slip master from the order master and the chosen date, validates it as a
		/// new row and inserts it.
		/// </summary>
		private int ExportToSaleMaster(TableBase _dbMst, DataRow _dtRowMst, DateTime _destDate)
		{
			_dtRowMst["dealdate"] = _destDate;
			_dtRowMst["ccode"] = m_dtRowMst["ccode"];
			_dtRowMst["ocode"] = m_dtRowMst["ocode"];
			_dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
			_dtRowMst["remarks"] = m_dtRowMst["remarks"];
			_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
			_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

			if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
			{
				if (_dbMst.LastInvalidErrMessage != string.Empty)
				{
					MessageBox.Show(_dbMst.LastInvalidErrMessage);
				}
				else
				{
					MessageBox.Show(Properties.Resources.Str03985);
				}
				return -1;
			}

			if (!_dbMst.InsertRow(_dtRowMst, true)) return -1;
			// midx is read back from the row after InsertRow, so the caller depends on the insert
			// filling this key.
			return (int)_dtRowMst["midx"];
		}

		/// <summary>
		/// Builds one slip detail from an order line and the delivery quantity _outQty, then
		/// validates it and inserts it under _dtRowSaleMst. _scode and _rcode are the storehouse
		/// and rack chosen in the dialog.
		/// </summary>
		private bool ExportToSaleDetail(int _saleSeq, DataRow _dtRowSourceDet, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst,
										TableBase _dbSaleDet, double _outQty, int _scode, int _rcode)
		{

			// 전표일자는 매출전표형식에 따라서 주어져야 하는 문제가 있음.
			// (반품/교환/판매등..)
			string[] fieldNames = { "pcode", "pname", "pnorm", "price", "remarks" };
			// The customer's vattype decides how tax is calculated; it is queried once for each
			// delivered line.
			string strSql = string.Format("SELECT vattype FROM customers WHERE code = {0}", GMod.ConvertToInt(m_dtRowMst["ccode"]));
			TaxCalculateType taxTypeCalWith = (TaxCalculateType)Convert.ToSByte(GVar.Db.ExecuteScalarObject(strSql));
			TaxType detailTaxType = (TaxType)Convert.ToSByte(_dtRowSourceDet["tax_type"]);

			TaxType destTaxType;
			int scode;
			int rcode = 0;
			// A negative SALE quantity with the return-storehouse option goes to the configured
			// return storehouse with rack 0; every other case uses the dialog's storehouse and
			// rack.
			if (m_bizMode == BizMode.SALE && _outQty < 0 && GVar.ConfigDB.OptReturnStoreHouseUse)
			{
				scode = GVar.ConfigDB.OptReturnStoreHouseCode;
				if (GVar.ConfigDB.AddonWms)
				{
					rcode = 0;
				}
			}
			else
			{
				scode = _scode;
				if (GVar.ConfigDB.AddonWms)
				{
					rcode = _rcode;
				}
			}

			// Product identity, unit price and remarks are copied unchanged.
			for (int i = 0; i < fieldNames.Length; i++)
			{
				_dtRowSaleDet[fieldNames[i]] = _dtRowSourceDet[fieldNames[i]];
			}

			if(GVar.ConfigDB.AddonBoxPrice) {
				_dtRowSaleDet["box_price"] = _dtRowSourceDet["box_price"];
			}

            if (GVar.ConfigDB.AddonWeblink)
            {
                _dtRowSaleDet["fish_qty"] = _dtRowSourceDet["fish_qty"] ;
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                _dtRowSaleDet["dc_bigo"] = _dtRowSourceDet["dc_bigo"];
            }

			// The column check guards against a slip table that has no such column. The remark is
			// looked up only when both the product code and the customer code are positive, and an
			// empty string is stored when no remark exists.
			if(GVar.ConfigDB.AddonCustomerProductBigo && _dtRowSaleDet.Table.Columns.Contains("cust_product_bigo"))
			{
				int pcode = GMod.ConvertToInt(_dtRowSourceDet["pcode"]);
				int ccode = GMod.ConvertToInt(m_dtRowMst["ccode"]);
				if (pcode > 0 && ccode > 0)
				{
					string bigo = GVar.Db.ExecuteScalar(
						string.Format("SELECT remarks FROM customer_x_product_bigo WHERE pcode = {0} AND ccode = {1} LIMIT 1", pcode, ccode),
						false
					);
					_dtRowSaleDet["cust_product_bigo"] = bigo ?? string.Empty;
				}
			}

			// A zero-tax customer turns a normally taxed line into a zero-tax line; any other
			// combination keeps the line's own tax type.
			if (taxTypeCalWith == TaxCalculateType.ZERO_TAX && detailTaxType == TaxType.NORMAL_TAX)
			{
				destTaxType = TaxType.ZERO_TAX;
			}
			else
			{
				destTaxType = detailTaxType;
			}

			// 세금계산방법이 과세인 경우 주문서부분생성/거래납품등로그인하여 진행한 건에 대해서
			// 부가세의 반올림단위와 무관하게 로그인한 슈퍼의 값으로 부가세 계산이 진행됨.
			// ==> 잡음만 발생하며 데이터 정합성에 문제 없다고 판단.

			double destSupAmt;
			double destVat;
			double discount;
			double destTotAmt;
			double boxQty;
			double bowlQty;
			double pceQty;
			double srcQty = (double)_dtRowSourceDet["qty"];


			double newQty = _outQty;


			// A partial quantity scales the order line by newQty/srcQty. The box/bowl/pce
			// counts are rounded after scaling: box_qty 5, qty 10, out 4 gives round(2)=2.
			// The discount is rounded after scaling: dc 100, qty 3,
			// out 1 gives round(33.3)=33. Amount and VAT are then recomputed from price * newQty.
			if (srcQty != newQty)// 부분수량입력
			{
				double price =  (double)_dtRowSourceDet["price"];
				boxQty = Math.Round((double)_dtRowSourceDet["box_qty"] / srcQty * newQty);
				bowlQty = Math.Round((double)_dtRowSourceDet["bowl_qty"] / srcQty * newQty);
				pceQty = Math.Round((double)_dtRowSourceDet["pce_qty"] / srcQty * newQty);
				double destAmt = price * newQty;
				discount = Math.Round((double)_dtRowSourceDet["dc"] / srcQty * newQty);
				FnPrice.GetAmtVatTot(destAmt, detailTaxType, taxTypeCalWith, out destSupAmt, out destVat,
										out destTotAmt, discount, m_bizMode);
			}
			else // 전체수량입력
			{
				// A full-quantity delivery copies the stored amounts, VAT, discount and unit
				// counts as they are, with no recalculation.
				destSupAmt = (double)_dtRowSourceDet["sup_amt"];
				destVat = (double)_dtRowSourceDet["vat"];
				discount = (double)_dtRowSourceDet["dc"];
				destTotAmt = (double)_dtRowSourceDet["tot_amt"];
				boxQty = (double)_dtRowSourceDet["box_qty"];
				bowlQty = (double)_dtRowSourceDet["bowl_qty"];
				pceQty = (double)_dtRowSourceDet["pce_qty"];
			}

			// The slip key comes from the master row inserted earlier, so the master must exist
			// before any detail is added.
			_dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
			_dtRowSaleDet["seq"] = _saleSeq;
			_dtRowSaleDet["tax_type"] = destTaxType;
			_dtRowSaleDet["qty"] = _outQty;
			_dtRowSaleDet["sup_amt"] = destSupAmt;
			_dtRowSaleDet["vat"] = destVat;
			_dtRowSaleDet["dc"] = discount;
			_dtRowSaleDet["tot_amt"] = destTotAmt;
			_dtRowSaleDet["box_qty"] = boxQty;
			_dtRowSaleDet["bowl_qty"] = bowlQty;
			_dtRowSaleDet["pce_qty"] = pceQty;
			_dtRowSaleDet["scode"] = scode;
			if(GVar.ConfigDB.AddonWms)
			{
				_dtRowSaleDet["rcode"] = rcode;
			}
			_dtRowSaleDet["charge_code"] = (int)m_dtRowMst["charge_code"];
			_dtRowSaleDet["gcode"] = (int)m_dtRowMst["gcode"];
			_dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
			_dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
			_dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;
			// Consignee and shipping fields come from the order master only when the delivery
			// addon is on.
			if (GVar.ConfigDB.AddonSaleDelivery)
			{
				_dtRowSaleDet["consignee_name"] = m_dtRowMst["consignee_name"];
				_dtRowSaleDet["consignee_zipcode"] = m_dtRowMst["consignee_zipcode"];
				_dtRowSaleDet["consignee_addr_m"] = m_dtRowMst["consignee_addr_m"];
				_dtRowSaleDet["consignee_addr_d"] = m_dtRowMst["consignee_addr_d"];
				_dtRowSaleDet["consignee_telno"] = m_dtRowMst["consignee_telno"];
				_dtRowSaleDet["consignee_hpno"] = m_dtRowMst["consignee_hpno"];
				_dtRowSaleDet["transport_msg"] = m_dtRowMst["transport_msg"];
				_dtRowSaleDet["tracking_number"] = m_dtRowMst["tracking_number"];
			}

			// Shop order numbers are carried over only in SALE mode and only when both addons are
			// on.
			if (GVar.ConfigDB.AddonGodo5 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
			{
				_dtRowSaleDet["godo5_orderno_mast"] = _dtRowSourceDet["godo5_orderno_mast"];
				_dtRowSaleDet["godo5_orderno_det"] = _dtRowSourceDet["godo5_orderno_det"];
			}

			if (GVar.ConfigDB.AddonCafe24 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
			{
				_dtRowSaleDet["cafe24_orderno_mast"] = _dtRowSourceDet["cafe24_orderno_mast"];
				_dtRowSaleDet["cafe24_orderno_det"] = _dtRowSourceDet["cafe24_orderno_det"];
			}

			if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
			{
				if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
				{
					MessageBox.Show(_dbSaleDet.LastInvalidErrMessage);
				}
				else
				{
					MessageBox.Show(Properties.Resources.Str03985);
				}
				return false;
			}

			if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false)) return false;
			return true;
		}

		/// <summary>
		/// 화면 디스플레이
		/// </summary>
		/// <returns></returns>
		private bool RefreshSheet()
		{
			// Loads only the lines that still have undelivered quantity, sorted by seq. Both
			// remainder_qty and out_qty start as qty minus out_tot_qty, so each line defaults to a
			// full delivery: qty 10 with 3 already out shows remainder 7 and out 7.
			string strSql = "";
			System.Text.StringBuilder str = new System.Text.StringBuilder();
			str.Append("select a.*");
			str.Append(", a.qty - a.out_tot_qty remainder_qty");
			str.Append(", a.qty - a.out_tot_qty out_qty");
			str.AppendFormat(" from {0} a", DET_TABLE_NAME);
			str.AppendFormat(" where a.midx={0}", m_midx);
			str.Append(" and a.qty > a.out_tot_qty");
			str.Append(" order by a.seq");
			strSql = str.ToString();

			// Replacing the table discards any pending edits, and the grid then shows only what is
			// still undelivered.
			if (m_dtTableDet != null) m_dtTableDet.Dispose();
			m_dtTableDet = GVar.Db.GetDataTable(strSql);
			if (m_dtTableDet == null) return false;

			dataGrid1.ItemsSource = m_dtTableDet;
			return true;
		}

		private bool IsValid()
		{
			// The slip date must fall strictly after the last closing date, so a date equal to the
			// closing date is also rejected.
			if (dtpDate.DateTime.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
			{
				MsgBox.ShowInformation(string.Format(Properties.Resources.Str04017, DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)));
				return false;
			}
            // At least one line must carry a non-zero quantity.
            if((int)m_dtTableDet.Compute("COUNT(seq)", "out_qty <> 0") == 0) {
                MsgBox.ShowInformation("납품수량이 입력된 건이 없습니다.");
                return false;
            }
			for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
			{
				DataRow row = m_dtTableDet.Rows[i];
				// The row number shown in the messages is the grid's row handle for this list
				// index, so it follows the grid's display.
				int rowIndex = dataGrid1.GetRowHandleByListIndex(i);
				// Each quantity must lie between 0 and the remainder; a remainder of 7 allows
				// values from 0 to 7.
				if ((double)row["out_qty"] > (double)row["remainder_qty"])
				{
					MsgBox.ShowInformation(rowIndex.ToString() + "번째줄의 납품수량이 미납수량보다 큽니다.");
					return false;
				}
				else if ((double)row["out_qty"] < 0)
				{
					MsgBox.ShowInformation(rowIndex.ToString() + "번째줄의 납품수량이 음수입니다.");
					return false;
				}
			}
			return true;
		}

        // 엑셀버튼
        private void btnExcel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1,false, "", false, false, false, true, false);
        }

		private void dataGrid1_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
		{
            // Reacts only while Enter drives the navigation; moves made with the mouse or Tab pass
            // through unchanged.
            if (!IsInitialized) return;
            if (!System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.Return) 
                && !dataGrid1.IsEnterKeyPressed) return;
            
            // 수량에서 다음셀로 이동 시 개수 옮겨감으로인해 다시 Enter
            // 셀이동을 하게 될 경우 그리드수량 변경 현상
            // 수량이 Edit상태가 되면 그리드에 수량셀에서 탭키로 셀을 이동해 줌.
            if (e.OldColumn.FieldName == "out_qty" && e.NewColumn.FieldName != "out_qty")
            {
                // Stepping back and then down keeps the cursor in the out_qty column, so repeated
                // Enter presses walk down the quantities.
                dataGrid1.View.MovePrevCell();
                dataGrid1.View.MoveNextRow();
            }
		}		

		private void cmbStoreHouses_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// An empty RemovedItems means the first selection made by filling the combo, and
			// InitControls already fills the rack list for it.
			if (e.RemovedItems.Count == 0) return;
			if (!GVar.ConfigDB.AddonWms) return;
			SetRackCom();
		}

		private void SetRackCom()
		{
			if (cmbStoreHouses.SelectedValue != null)
			{
				FillComboBoxUtil.Fill(cmbRack,
				J3Main.DbObject.WmsRackTable.GetFillComboBoxData((int)cmbStoreHouses.SelectedValue, ""),
				FillComboBoxUtil.TopItemType.NONE, null);
			}
		}

		// 매출전표자동생성 체크박스 클릭이벤트
		private void chkExportToSale_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// Unchecking asks for confirmation, with the checkbox caption placed in the message,
			// and No restores the check; the final state is saved to config in either case.
			if (chkExportToSale.IsChecked == false)
			{
				string msg = string.Format(Properties.Resources.Str04253 + "\n\n" + Properties.Resources.Str04252, chkExportToSale.Content);
				if (MsgBox.ShowYesNo(msg) == MessageBoxResult.No) { chkExportToSale.IsChecked = true; return; }
			}
			m_cfgForm.SetValue("매출전표자동생성", chkExportToSale.IsChecked.ToString());
		}
	}
}
