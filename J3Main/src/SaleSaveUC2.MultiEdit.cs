/*
 * Runs the bulk actions on selected sales detail rows (multi-edit, splitting rows into a new
 * master, moving rows to another date, changing the customer) and holds the date helpers and the
 * product-lookup callback for the same grid. Each bulk action follows the same path. It checks the
 * selection with IsValidSelectedEdit and lets the add-on Exemption methods drop rows from
 * dataGrid1's selection. It then asks the user to confirm and hands copied master and detail
 * tables to a dialog. Only if the dialog returns true does it update or trim the source masters
 * and refresh the grid. All of them share dataGrid1's selection, m_dtTableMst, m_dtTableDet and
 * m_dbDet.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using J3Main.DbObject;
using J3Main.Stockrasing;
using J3Main.SerialAndDate;
using J3Main.Modules;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using MjLib;
using MjWpfControls;

using System.Linq;
using System.Windows.Markup;
namespace J3Main {
	/// <summary>
	/// SaleSaveUC2.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class SaleSaveUC2 : MdiChildCommon {

		#region Method's
		/// <summary>
		/// The Exemption calls can shrink the selection, so its count is checked after them. Past
		/// the dialog, only masters that already exist get their data_updated stamp refreshed
		/// through UpdateMaster.
		/// </summary>
		private bool MutilEdit() {
			string sCaption = J3Main.Properties.Resources.Str00055;
			if (!IsValidSelectedEdit(sCaption, false))
				return false;

			//선택된 항목 중 유효기간 노출이 불가한 항목 removal
			if(GVar.ConfigDB.AddonExpriation) {
				ExpriationExemptionT();
			}

			//선택된 항목 중 LOT 노출이 불가한 항목 removal
			if(GVar.ConfigDB.AddonLotManage) {
				LotCodeExemptionT();
			}

			//선택된 항목 중 일련번호가 발생한 항목 removal
			if(GVar.ConfigDB.AddonBelnenor) {
				LotNumExemptionT();
			}

			// Every selected row may have been dropped by the add-on filters; in that case there
			// is nothing left to edit.
			if (dataGrid1.SelectedItems.Count == 0) { return false; }				// 전체수정하기

			if (bAllalor2023)
			{
				AllalorExemptionT();
				// AllalorExemptionT can also empty the selection, so the count is checked again.
				if (dataGrid1.SelectedItems.Count == 0) { return false; }
			}

			DataRowView firstSelectedDrv = (DataRowView)dataGrid1.SelectedItems[0];
			if (MsgBox.ShowYesNo(string.Format(J3Main.Properties.Resources.Str04311, sCaption, dataGrid1.SelectedItems.Count), sCaption, false) == MessageBoxResult.No) {
				return false;
			}
			// The master indices of the selected rows are copied into dtMasters, and the selected
			// details into dtDetails; the dialog works on these tables.
			int[]		midxs = GetMidxsSelectedRows();
			DataTable 	dtMasters = CopyMasterRows(midxs);

			DataTable	dtDetails = CopySelectedRows();

			SaleDetMutilSaveWindow f = new SaleDetMutilSaveWindow(m_bizMode, dtMasters, dtDetails);
			f.Owner = this.Owner;
			// ShowDialog returns a nullable bool, so both false and null (closed without a result)
			// stop the method here.
			if (f.ShowDialog() != true) {
				return false;
			}

			// Masters for which IsNewMaster is true are skipped; only existing ones get
			// UpdateMaster on data_updated.
			for (int i = 0; i < dtMasters.Rows.Count; i++) {
				DataRow dr = dtMasters.Rows[i];
				if (!IsNewMaster(dr)) {
					UpdateMaster("data_updated", dr);
				}
			}
			RefreshSheetKeep(-1, false);
			return true;
		}

		/// <summary>
		/// Moves the selected detail rows of one master into a new master made by InsertMaster. The
		/// selection must lie in a single master and must not cover all of its rows. Example: if
		/// master 10 has 5 rows and 2 are selected, those 2 move; if all 5 are selected, Str07082
		/// is shown instead.
		/// </summary>
		private bool DetailsSplit() {
			string sCaption = J3Main.Properties.Resources.Str07081;
			if (!IsValidSelectedEdit(sCaption, true)) return false;

			if (!IsOneMidxSelectedRows()) {
				MsgBox.ShowInformation(J3Main.Properties.Resources.Str07043);
				return false;
			}
			int[] rowHandles = dataGrid1.GetSelectedRowHandles();
			if (rowHandles == null || rowHandles.Length == 0) return false;

			int fromMidx = GetRowMidx(rowHandles[0]);
			int fullseqs = GetSeqCount(fromMidx);
			// Selecting every row of the master would leave the source empty, so this case is
			// refused.
			if (dataGrid1.SelectedItems.Count == fullseqs) {
				MsgBox.ShowInformation(J3Main.Properties.Resources.Str07082);
				return false;
			}
			if (MsgBox.ShowYesNo(string.Format(J3Main.Properties.Resources.Str04311, sCaption, dataGrid1.SelectedItems.Count), sCaption, false) == MessageBoxResult.No) {
				return false;
			}
			DataRow fromDr = ((DataRowView)dataGrid1.SelectedItems[0]).Row;
			DataRow toDr = InsertMaster(fromDr);
			// A null result means the new master could not be made; no detail row has moved yet.
			if (toDr == null) return false;

			int toMidx = (int)toDr["midx"];
			m_dbDet.IsSkipLog = IsNewMaster(fromMidx);		//신규 입력 중인 전표라면 원본으로 log를 남길 필요가 없다
			foreach (DataRowView drv in dataGrid1.SelectedItems) {
				DataRow newDr = drv.Row;
				// Each row is re-pointed to toMidx in memory first, then UpdateMidx writes it.
				// finalSeq is passed by ref, so the call may change it.
				newDr["midx"] = toMidx;
				int finalSeq = (int)newDr["seq"];
				if (!m_dbDet.UpdateMidx(null, newDr, ref finalSeq, DataInputPath.NONE)) {
					// The rows moved before the failure stay under the new master, and the refresh
					// below still runs.
					break;      //progress를 표시하는 화면이 아니므로 여기서 멈추어야 한다
				}

				// This accounting block runs once per moved row. Example with 3 rows: the first
				// pass finds accountbook_code 0 and creates a book. Once that succeeds, the code
				// is no longer 0, so the next two passes take the else branch and update the
				// existing book if acnt_stat is 2.
				if (GVar.License.IsAcntDbLicensed && GMod.ConvertToInt(toDr["acnt_stat"]) > 0) {
					//분할된 원본 전표의 상태를 확인하여 수정
					SaleMstTable dbMst1 = new SaleMstTable(GVar.Db, m_bizMode);
					// When the source master's acnt_stat is 2, its account book is updated to
					// reflect the rows taken from it.
					if (System.Convert.ToSByte(dbMst1.GetDataRow(fromMidx.ToString())["acnt_stat"]) == 2) {
						SaleMstTable dbMstFrom = new SaleMstTable(GVar.Db, m_bizMode);
						dbMstFrom.UpdateAccountbook(fromMidx);
					}

					if (GMod.ConvertToInt(toDr["accountbook_code"]) == 0) {
						int editidx = GMod.ConvertToInt(toDr["midx"]);
						int accountbookCode = dbMst1.CreateAccountbook(editidx);

						// A non-positive code leaves toDr untouched, so the next row tries to
						// create the book again.
						if (accountbookCode > 0) {
							DbObject.TableBase.ChangedAssign(toDr, "acnt_stat", 2);
							DbObject.TableBase.ChangedAssign(toDr, "accountbook_code", accountbookCode);
							DbObject.TableBase.ChangedAssign(toDr, "data_updater", GVar.LoginUser.UserCode);
							DbObject.TableBase.ChangedAssign(toDr, "data_updated", DateTime.Now);

							// AcceptChanges leaves the assigned master values marked as unchanged
							// in the in-memory row.
							toDr.AcceptChanges();
						}
					}
					else {
						if (GMod.ConvertToInt(toDr["acnt_stat"]) == 2) {
							SaleMstTable dbMst2 = new SaleMstTable(GVar.Db, m_bizMode);
							dbMst2.UpdateAccountbook(toMidx);
						}
					}
				}
			}
			RefreshSheetKeep(-1, false);
			return true;
		}

		/// <summary>
		/// Moves the selected rows to another date through SaleMoveDialog. This takes delete
		/// authority, and every source master must accept deleting the selected rows.
		/// </summary>
		private bool DetailsDateChange() {
			string sCaption = J3Main.Properties.Resources.Str00057;
			if (!IsValidSelectedEdit(sCaption, false))
				return false;
			// 전체 신규 입력인 경우 판정 수정
			if (!GVar.Auth.CheckAuth("SaleSaveUC", m_bizMode.ToString(), AuthorityType.DEL, false, true, true))
				return false;

			//선택된 항목 중 유효기간 노출이 불가한 항목 removal
			if(GVar.ConfigDB.AddonExpriation) {
				ExpriationExemptionT();
			}

			//선택된 항목 중 LOT 노출이 불가한 항목 removal
			if(GVar.ConfigDB.AddonLotManage) {
				LotCodeExemptionT();
			}

			//선택된 항목 중 일련번호가 발생한 항목 removal
			if(GVar.ConfigDB.AddonBelnenor) {
				LotNumExemptionT();
			}

			if (bAllalor2023)
			{
				AllalorExemptionT();
			}

			// A null result means no master could be taken from the selection.
			int[] midxs = GetMidxsSelectedRows();
			if (midxs == null) {
				return false;
			}
			for (int i = 0; i < midxs.Length; i++) {
				// Every master involved must pass the delete check; one failure stops the whole
				// action.
				if (!m_dbDet.IsValidDeleteSelectedRows(this.dataGrid1, midxs[i], (short)1)) {
					return false;
				}
			}

			//선택한 행의 개수에 따라 전표에서 삭제를 결정한다
			bool isFullDeleted = midxs.Length == 1 && GetSelectedItemsCount(midxs[0]) == GetSeqCount(midxs[0]);
			if (MsgBox.ShowYesNo(string.Format(J3Main.Properties.Resources.Str04311, sCaption, dataGrid1.SelectedItems.Count), sCaption, false) == MessageBoxResult.No) {
				return false;
			}
			DataTable	dtMasters = CopyMasterRows(midxs);
			DataTable	dtDetails = CopySelectedRows();

			SaleMoveDialog f = new SaleMoveDialog(m_bizMode, dtMasters, dtDetails, isFullDeleted, this);
			f.Owner = this.Owner;
			if (f.ShowDialog() != true) {
				return false;
			}

			// The dialog reports the master that received the rows. Every other source master has
			// the moved rows removed by DeleteDetail2, and a positive count marks it updated.
			int newMasterIdx = f.NewMasterIndex;
			for (int i = 0; i < midxs.Length; i++) {
				if (midxs[i] != newMasterIdx && DeleteDetail2(midxs[i]) > 0) {
					DataRow dr = m_dtTableMst.Rows.Find(midxs[i]);
					if (!IsNewMaster(dr)) {
						UpdateMaster("data_updated", dr);
					}
				}
			}
			// A second prompt chooses between reloading around the new master and keeping the
			// current view.
			if (MsgBox.ShowYesNo(J3Main.Properties.Resources.Str04310, J3Main.Properties.Resources.Str04312, true) == MessageBoxResult.Yes) {
				RefreshDataTable(newMasterIdx);
			}
			else {
				RefreshSheetKeep(-1, false);
			}
			return true;
		}

		/// <summary>
		/// Moves the selected rows to another customer. midx stays -1 when nothing is selected.
		/// </summary>
		private bool DetailsCutomerChange() {
			int midx = -1;

			//선택된 항목이 있을 경우 그 항목을 기준으로 필터링
			int[] selRows = dataGrid1.GetSelectedRowHandles();

            // When this form setting is false, the whole voucher of the chosen row is selected
            // automatically below.
            bool m_bCustomerSelect = Convert.ToBoolean(m_cfgForm.GetValue("거래처변경시개별전표선택", "False"));

            if (selRows != null && selRows.Length > 0)
            {
                if (!IsOneMidxSelectedRows())
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str07043);
                    return false;
                }

                //입력 설정에서 일자별로 그리드를 표시할 경우에는 입력할 키가 유효한 행을 선택해야 한다
                if (GMod.ConvertToInt(m_cfgForm.GetValue("전표일자별표기", "0")) > 0)
                {
                    // Only non-negative row handles are data rows here. The loop takes the first
                    // one and falls back to handle 0 if every selected handle is negative.
                    int firstValidRow = -1;
                    for (int ri = 0; ri < selRows.Length; ri++)
                    {
                        firstValidRow = selRows[ri];
                        if (firstValidRow >= 0) break;
                    }
                    if (firstValidRow < 0) firstValidRow = 0;

                    midx = GetRowMidx(firstValidRow);
                }
                else
                {
                    midx = GetRowMidx(selRows[0]);
                }

               // Every visible row with the same midx and seq > 0 is added to the selection, so
               // the whole voucher moves. Rows with a DBNull midx are passed over.
               if (!m_bCustomerSelect)
                {
                    for (int i = 0; i < dataGrid1.VisibleRowCount; i++)
                    {
                        DataRowView drv = (DataRowView)dataGrid1.GetRow(i);
                        if (drv != null)
                        {
                            if (drv["midx"] != System.DBNull.Value)
                            {
                                if ( (int)drv["midx"] == midx && (int)drv["seq"] > 0 )
                                {
                                    dataGrid1.SelectItem(i);
                                }
                            }
                        }
                    }
                }
            }

            //세금계산서 발행된 전표는 거래처변경을 할 수 없다
            string sCaption = J3Main.Properties.Resources.Str00056;
			if (!IsValidSelectedEdit(sCaption, false))
				return false;

			//선택된 항목 중 유효기간 노출이 불가한 항목 removal
			if(GVar.ConfigDB.AddonExpriation) {
				ExpriationExemptionT();
			}

			//선택된 항목 중 LOT 노출이 불가한 항목 removal
			if(GVar.ConfigDB.AddonLotManage) {
				LotCodeExemptionT();
			}

			//선택된 항목 중 일련번호가 발생한 항목 removal
			if(GVar.ConfigDB.AddonBelnenor) {
				LotNumExemptionT();
			}

			if (dataGrid1.SelectedItems.Count == 0)		// 전체수정하기
				return false;

			if (bAllalor2023)
			{
				AllalorExemptionT();
				if (dataGrid1.SelectedItems.Count == 0) { return false; } 
			}

			//선택된 항목을 기준으로 거래처변경을 할 경우 필터된 목록에 선택항목이 다 나타나는지 체크한다
			if (m_dtTableDet.Rows.Count != dataGrid1.VisibleRowCount && dataGrid1.FilterString != "")
			{
				MsgBox.ShowInformation(J3Main.Properties.Resources.Str07044);
				return false;
			}	

			
			if(!IsValidSlipType())
			{
				MsgBox.ShowInformation("반품/폐기 자료는 거래처 변경할 수 없습니다.");
				return false;
			}	

			int seqcnt = GetSeqCount(midx);
			// A full selection (e.g. 4 of 4 rows) skips the delete authority and delete checks,
			// and the source master is not trimmed after the dialog.
			bool isFullDeleted = dataGrid1.SelectedItems.Count == seqcnt;
			if (!isFullDeleted) {
				// 전체 신규 입력인 경우 판정 수정
				if (!GVar.Auth.CheckAuth("SaleSaveUC", m_bizMode.ToString(), AuthorityType.DEL, false, true, true))
					return false;
				if (!m_dbDet.IsValidDeleteSelectedRows(this.dataGrid1, midx, 0)) {
					return false;
				}
			}
			if (MsgBox.ShowYesNo(string.Format(J3Main.Properties.Resources.Str04311, sCaption, dataGrid1.SelectedItems.Count), sCaption, false) == MessageBoxResult.No) {
				return false;
			}
			DataTable	dtDetails = CopySelectedRows();
			DataRowView drvf = (DataRowView)dataGrid1.SelectedItems[0];
			// The master is found by the first selected row's midx, which the one-master rule
			// makes common to all the rows.
			DataRow		drMst = m_dtTableMst.Rows.Find(drvf["midx"]);
            SaleCustChangeDialog f = new SaleCustChangeDialog(m_bizMode, drMst, dtDetails, isFullDeleted);

            f.Owner = this.Owner;
			if (f.ShowDialog() != true) {
				return false;
			}

			int newMasterIdx = f.NewMasterIndex;
			// Only a partial move removes the moved rows from the source master; a full move
			// leaves that to the dialog's result.
			if (!isFullDeleted && DeleteDetail2(midx) > 0) {
				if (!IsNewMaster(drMst)) {
					UpdateMaster("data_updated", drMst);
				}
			}
            // The grid is refreshed around the master that the dialog reports.
            RefreshSheet(newMasterIdx, -1, -1, false);
			return true;
		}

		/// <summary>
		/// The button shows the year and two-digit month ("yyyy-MM"). The picker's Tag holds "R"
		/// only while its DateTime is set, and goes back to null straight after.
		/// </summary>
		private void ChangeDealdateValue(DateTime _dealDate) {
			this.btnDate.Content = _dealDate.ToString("yyyy-MM");
			this.dtpDate.Tag = "R";
			this.dtpDate.DateTime = _dealDate;
			this.dtpDate.Tag = null;
		}


		#region 생성된 전표들의 일자 가져오기
		/// <summary>
		/// A negative handle, or a row that is not a DataRowView, gives today's date instead of a
		/// dealdate.
		/// </summary>
		private DateTime GetRowDate(int _rowHandle) {
			if (_rowHandle < 0)
				return DateTime.Today;

			DataRowView drv = dataGrid1.GetRow(_rowHandle) as DataRowView;
			if (drv == null)
				return DateTime.Today;
			return (DateTime)drv.Row["dealdate"];
		}

		/// <summary>
		/// With no focused row, today is returned.
		/// </summary>
		private DateTime GetFocusedRowDate() {
			DataRowView drv = (DataRowView)dataGrid1.GetFocusedRow();
			if (drv == null)
				return DateTime.Today;
			return (DateTime)drv["dealdate"];
		}

		/// <summary>
		/// The search starts from DateTime.MaxValue, so the first selected row always replaces it.
		/// An empty selection falls back to the focused row's date.
		/// </summary>
		private DateTime MinDateSelectedRows() {
			if (dataGrid1.SelectedItems.Count == 0)
				return GetFocusedRowDate();

			DateTime date = DateTime.MaxValue;
			foreach (DataRowView drv in dataGrid1.SelectedItems) {
				DateTime d = (DateTime)drv["dealdate"];
				if (date.CompareTo(d) > 0) {
					date = d;
				}
			}
			return date;
		}

		/// <summary>
		/// Mirror of the minimum search: it starts from DateTime.MinValue, so any dealdate replaces
		/// it.
		/// </summary>
		private DateTime MaxDateSelectedRows() {
			if (dataGrid1.SelectedItems.Count == 0)
				return GetFocusedRowDate();

			DateTime date = DateTime.MinValue;
			foreach (DataRowView drv in dataGrid1.SelectedItems) {
				DateTime d = (DateTime)drv["dealdate"];
				if (date.CompareTo(d) < 0) {
					date = d;
				}
			}
			return date;
		}

		/// <summary>
		/// Rows with receipt_yn true take priority; only when none are selected do all the selected
		/// rows count. Example: A (true, day 5), B (false, day 1) and C (true, day 9) give min day
		/// 5 and max day 9, and B is ignored.
		/// </summary>
		private void MinMaxDateSelectedRows(out DateTime _minDate, out DateTime _maxDate) {
			if (dataGrid1.SelectedItems.Count == 0) {
				_minDate = GetFocusedRowDate();
				_maxDate = _minDate;
				return;
			}

			// Clone copies only the schema of the grid's source table, so dt starts empty and gets
			// just the imported receipt rows.
			DataTable dt = ((DataTable)dataGrid1.ItemsSource).Clone();

			foreach (DataRowView drv in dataGrid1.SelectedItems) {
				if (Convert.ToBoolean(drv["receipt_yn"])) {
					dt.ImportRow(drv.Row);
				}
			}

			if (dt == null || dt.Rows.Count == 0) {
				_minDate = (DateTime)((DataRowView)dataGrid1.SelectedItems[0])["dealdate"];
				_maxDate = _minDate;
				for (int i = 1; i < dataGrid1.SelectedItems.Count; i++) {
					DateTime d = (DateTime)((DataRowView)dataGrid1.SelectedItems[i])["dealdate"];
					if (_minDate.CompareTo(d) > 0) {
						// Since _minDate never exceeds _maxDate, a value below the minimum cannot
						// also be above the maximum, so else-if is enough.
						_minDate = d;
					}
					else if (_maxDate.CompareTo(d) < 0) {
						_maxDate = d;
					}
				}
			}
			else {
				_minDate = (DateTime)dt.Rows[0]["dealdate"];
				_maxDate = _minDate;
				for (int i = 1; i < dt.Rows.Count; i++) {
					DateTime d = (DateTime)dt.Rows[i]["dealdate"];
					if (_minDate.CompareTo(d) > 0) {
						_minDate = d;
					} else if (_maxDate.CompareTo(d) < 0) {
						_maxDate = d;
					}
				}
			}
		}
		#endregion 생성된 전표들의 일자 가져오기

		#region 조회조건의 일자
		/// <summary>
		/// Index 0 is month mode: the button text plus "-01" is the first day of the month, and
		/// GetDateText2/GetDate2 return that month's last day. In other modes, both ends come from
		/// the same picker value.
		/// </summary>
		private string GetDateText1() {
			if (this.cmbDateKind.SelectedIndex == 0) {
				return this.btnDate.Content.ToString() + "-01";
			}
			return this.dtpDate.DateText;
		}

		private DateTime GetDate1() {
			if (this.cmbDateKind.SelectedIndex == 0) {
				// This parse only works while the button holds "yyyy-MM" text, as
				// ChangeDealdateValue writes it.
				return DateTime.Parse(this.btnDate.Content.ToString() + "-01");
			}
			return this.dtpDate.DateTime;
		}

		private string GetDateText2() {
			if (this.cmbDateKind.SelectedIndex == 0) {
				return DateTimeUtil.LastDayOfMonth(GetDate1()).ToString("yyyy-MM-dd");
			}
			return this.dtpDate.DateText;
		}

		private DateTime GetDate2() {
			if (this.cmbDateKind.SelectedIndex == 0) {
				return DateTimeUtil.LastDayOfMonth(GetDate1());
			}
			return this.dtpDate.DateTime;
		}
		#endregion 조회조건의 일자

		/// <summary>
		/// A date equal to the last closing date also counts as closed.
		/// </summary>
		private bool IsClosedDate(DateTime _date) {
			if (DateTime.Compare(_date, GVar.ConfigDB.LastClosingDate) <= 0)
				return true;
			
			return false;
		}

		/// <summary>
		/// Callback for a product search. Results whose uuid differs from m_sProdUuid are ignored,
		/// and the uuid is cleared on a match, so a repeated delivery is dropped. A negative
		/// _iIndex falls back to the focused row. An empty result puts the pname editor back on
		/// that row.
		/// </summary>
		public void ReturnProdDataTable(DataTable _dtTable, int _iIndex, bool _isUpdateMode, string sUuid)
		{
			bool isNextMove = false;
			if (m_sProdUuid != sUuid)
				return;

			m_sProdUuid = string.Empty;

			if (_iIndex < 0 && dataGrid1.View.FocusedRowHandle > -1)
				_iIndex = dataGrid1.View.FocusedRowHandle;

			var focusedRow = dataGrid1.GetRow(_iIndex);

			if (_dtTable != null && _dtTable.Rows.Count > 0)
			{
				m_prodFindedTable = null;
				m_prodFindedTable = _dtTable.Copy();
                m_prodFindedReturnTable = null;
					
				// Rows with a loadplace look up the storehouse by that name. Rows without one get
				// the login user's storehouse. If the lookup finds nothing, scode keeps its
				// default of 1 and sname stays empty.
				if (GVar.ConfigDB.AddonSoltelio)
				{
					DataColumn dc	= new DataColumn("scode", typeof(int));
					dc.DefaultValue	= 1;
					m_prodFindedTable.Columns.Add(dc);

					dc	= new DataColumn("sname", typeof(string));
					m_prodFindedTable.Columns.Add(dc);

					foreach (DataRow dr in m_prodFindedTable.Rows)
					{
						if (dr["loadplace"].ToString() != string.Empty) {
                            // Single quotes in the name are doubled before it is placed inside the
                            // quoted SQL literal.
                            string sCommand = $"SELECT code, name FROM storehouses WHERE name = '{ dr["loadplace"]?.ToString().Replace("'", "''") }'";
                            DataRow drTmp	= GVar.Db.GetDataRow(sCommand);
							if (drTmp != null) {
								dr["scode"]	= drTmp["code"];
								dr["sname"]	= drTmp["name"];
							}
						}
						else {
							dr["scode"]	= GVar.LoginUser.StoreHouseCode;
							dr["sname"]	= GVar.LoginUser.StoreHouseName;
						}
					}
				}

				DataColumn dc2	= new DataColumn("pricetype", typeof(string));
				m_prodFindedTable.Columns.Add(dc2);

				// Only the first result row is used. If InputProduct refuses it, the editor
				// returns to pname on the same row for re-entry.
				if (!InputProduct(_iIndex, m_prodFindedTable.Rows[0], false))
				{
					m_bForceCellValueChanged = false;
					dataGrid1.View.HideEditor();
					dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];
					tableView1.FocusedRowHandle = _iIndex;
					if (tableView1.ActiveEditor == null)
						tableView1.ShowEditor(true);
				}
				else
				{
					if (_isUpdateMode)
					{
						m_dtTableDet.Rows[_iIndex].EndEdit();
                    }
					else
					{
						// SetAdded works only on a row in the Unchanged state, so AcceptChanges
						// runs first; the row is then marked Added again as a fresh insert.
						m_dtTableDet.Rows[_iIndex].AcceptChanges();
						m_dtTableDet.Rows[_iIndex].SetAdded();
					}

					ProdCellValueChanged(_iIndex, m_dtTableDet.Rows[_iIndex], m_prodFindedTable);
					// isNextMove is never set in update mode. In insert mode it is set only when
					// there are no tab stops or only pname, and then focus jumps to the last row.
					if (_isUpdateMode)
					{
						isNextMove = false ;
					}
					else
					{
						if (m_gridTabStops == null)
							isNextMove = true ;
						else if (m_gridTabStops.Length == 1)			// "pname" 만 있음 주의
							isNextMove = true ;
					}
					int curTabIdx = 0;
					int tabIdx = 0;
					if (!isNextMove) 
					{
						m_bTabCheck = true;
						if (IsTabStopColumn(dataGrid1.CurrentColumn.FieldName))
						{
							// The loop keeps the last index that matches the current column, and
							// moves to the tab stop after it if one exists.
							for (tabIdx = 0; tabIdx < m_gridTabStops.Length; tabIdx++) {
								if (m_gridTabStops[tabIdx] == dataGrid1.CurrentColumn.FieldName)
									curTabIdx = tabIdx;
							}
							if (curTabIdx + 1 < m_gridTabStops.Length)
							{
								dataGrid1.Focus();
								tableView1.FocusedRowHandle = dataGrid1.View.FocusedRowHandle;
								dataGrid1.CurrentColumn = dataGrid1.Columns[m_gridTabStops[curTabIdx + 1]];
								if (tableView1.ActiveEditor == null)
									tableView1.ShowEditor(true);
							}
							else
							{
								// The current column is the last tab stop, so focus moves on and
								// lands on the first tab-stop column.
								tableView1.MoveNextCell();
								dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
								tableView1.FocusedRowHandle = dataGrid1.View.FocusedRowHandle;
								if (tableView1.ActiveEditor == null)
									tableView1.ShowEditor(true);
								dataGrid1.Focus();
							}
						}
						else
						{
							dataGrid1.Focus();
							tableView1.FocusedRowHandle = dataGrid1.View.FocusedRowHandle;
							dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
							if (tableView1.ActiveEditor == null)
							{
								tableView1.CloseEditor();
								tableView1.ShowEditor(true);
							}
						}

						// m_bTabCheck is true only while focus is moved in the block above.
						m_bTabCheck = false;

						if (m_bMoveLastRow)
							TriggerCurrentColumnChanged();
					}
					else
					{

                        dataGrid1.Focus();
			            tableView1.MoveLastRow();
						dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
						dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
						if (tableView1.ActiveEditor == null)
							tableView1.ShowEditor( true);
					}
					
					if (GVar.ConfigDB.AddonSerialManager == true)
					{
						if (Utill.CheckUseSerial(GMod.ConvertToInt(m_dtTableDet.Rows[_iIndex]["pcode"])) == true)
							InsertFirstSerial(m_dtTableDet.Rows[_iIndex], "new");
					}
					// Only in SALE mode, and only if CheckUsingData(2, ...) is false. If
					// ChecKStockNo returns a row, that earlier midx/seq is linked to this row
					// through Update; a null or empty result inserts a new Buy entry with
					// stocktype 1.
					if (GVar.ConfigDB.AddonStockraising)
					{
						DateTime date=new DateTime();
						date =(DateTime)m_dtTableDet.Rows[_iIndex]["dealdate"];
						int stocktype =0;

						if (m_bizMode == BizMode.SALE)
						{
							stocktype = 1;
							if (StockRasingUtill.CheckUsingData(2, GMod.ConvertToInt(m_dtTableDet.Rows[_iIndex]["midx"]), GMod.ConvertToInt(m_dtTableDet.Rows[_iIndex]["seq"]))==false)
							{
								DataTable dtSp=StockRasingUtill.ChecKStockNo(GMod.ConvertToInt(m_dtTableDet.Rows[_iIndex]["midx"]), GMod.ConvertToInt(m_dtTableDet.Rows[_iIndex]["seq"]), StockType.Buy, fbCustomer.Code);
								if (dtSp != null)
								{
									if (dtSp.Rows.Count > 0)
									{
										int beforemidx = GMod.ConvertToInt(dtSp.Rows[0]["midx"]);
										int beforeseq = GMod.ConvertToInt(dtSp.Rows[0]["seq"]);
										StockRasingUtill.Update(beforemidx, beforeseq, GMod.ConvertToInt(m_dtTableDet.Rows[_iIndex]["midx"]), GMod.ConvertToInt(m_dtTableDet.Rows[_iIndex]["seq"]), fbCustomer.Code, GMod.ConvertToInt(dtSp.Rows[0]["scode"]), GMod.ConvertToInt(m_dtTableDet.Rows[_iIndex]["pcode"]), dtSp.Rows[0]["stockno"].ToString(), GMod.ConvertToDouble(m_dtTableDet.Rows[_iIndex]["qty"]), (int)stocktype, "");
									}
									else
									{
										StockRasingUtill.Insert(GMod.ConvertToInt(m_dtTableDet.Rows[_iIndex]["pcode"]), GMod.ConvertToDouble(m_dtTableDet.Rows[_iIndex]["qty"]), fbCustomer.Code, GMod.ConvertToInt(m_dtTableDet.Rows[_iIndex]["scode"]), date.ToString("yyyy-MM-dd"), GMod.ConvertToInt(m_dtTableDet.Rows[_iIndex]["midx"]), GMod.ConvertToInt(m_dtTableDet.Rows[_iIndex]["seq"]), StockType.Buy, "", 0, (int)stocktype, -1);
									}

								}
								else
								{
									StockRasingUtill.Insert(GMod.ConvertToInt(m_dtTableDet.Rows[_iIndex]["pcode"]), GMod.ConvertToDouble(m_dtTableDet.Rows[_iIndex]["qty"]), fbCustomer.Code, GMod.ConvertToInt(m_dtTableDet.Rows[_iIndex]["scode"]), date.ToString("yyyy-MM-dd"), GMod.ConvertToInt(m_dtTableDet.Rows[_iIndex]["midx"]), GMod.ConvertToInt(m_dtTableDet.Rows[_iIndex]["seq"]), StockType.Buy, "", 0, (int)stocktype, -1);
								}
							}
						}
					}		
					if(GVar.ConfigDB.AddonRenlevik){
                        // The Renlevik refresh is skipped while midx is still empty.
                        if (!m_dtTableDet.Rows[_iIndex]["midx"].ToString().Equals("")) {
                            RefreshRowRenlevikSuply(m_dtTableDet.Rows[_iIndex]);
                        }
                    }
				}
				// m_iFocusProd is -1 after a product was delivered and 0 when the search returned
				// nothing.
				m_iFocusProd = -1;
				
			}
			else
			{
				dataGrid1.View.HideEditor();
				dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];
				tableView1.FocusedRowHandle = _iIndex;
				if (dataGrid1.View.ActiveEditor == null)
					dataGrid1.View.ShowEditor(true);
				m_iFocusProd = 0;
			}

		}

		/// <summary>
		/// Calls the column-changed handler directly with a null old column. m_bFirstGridFocus is
		/// true only for the length of that call.
		/// </summary>
		private void TriggerCurrentColumnChanged()
		{
			DevExpress.Xpf.Grid.ColumnBase currentColumn = dataGrid1.CurrentColumn;
			DevExpress.Xpf.Grid.GridColumnBase oldColumn = null;
			DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs args = new DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs(dataGrid1, oldColumn, (DevExpress.Xpf.Grid.GridColumnBase)currentColumn);
			m_bFirstGridFocus = true;
			dataGrid1_CurrentColumnChanged(dataGrid1, args);
			m_bFirstGridFocus = false;
		}
		#endregion Method's
	}
}
