/*
 * Moves sale or purchase detail lines between slips (masters) when a deal date changes, and writes
 * single master fields back to the database. UpdateMasterDealdate either re-dates the line's own
 * slip in place or moves the line into another slip for the new date, found in the loaded tables,
 * found as an empty master or newly inserted. UpdateMaster and the two multi-row wrappers write
 * one field per master after CheckEditable. CheckEditable is a chain of permission, closing, tax,
 * receipt and add-on gates that can prompt the user and reset receipt state. m_dtTableMst,
 * m_dtTableDet, the m_isAsked prompt flags and mIsNotUpdateSerial are shared across these calls,
 * and two cleanup routines act on masters that have no lines.
 */
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using FluentFTP;
using J3Main.DbObject;
using J3Main.SerialAndDate;
using J3Main.Stockrasing;
using MjLib;
using MjWpfForms;
using MjWpfForms.ZipCode;
using NAudio.MediaFoundation;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.VisualStyles;
using System.Windows.Resources;

namespace J3Main
{
	public partial class SaleSaveUC2 : MdiChildCommon, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
	{
		/// <summary>
		/// Returns false after showing a message when the date is blocked or a database step fails,
		/// and true once the line has been moved or its slip re-dated.
		/// </summary>
		public bool UpdateMasterDealdate(System.DateTime _dealdate, System.Data.DataRow _dtRowMstFrom, System.Data.DataRow _dtRowDet)
		{
			// Compare returns 0 for a date equal to the last closing date, so the closing day
			// itself is rejected along with every earlier day.
			if (System.DateTime.Compare(_dealdate, GVar.ConfigDB.LastClosingDate) <= 0)
			{
				MjLib.MsgBox.ShowInformation(string.Format(J3Main.Properties.Resources.Str04071, GVar.ConfigDB.LastClosingDate), "");
				return false;
			}
			if (IsClosedPastDay(_dealdate))
			{
				if (this.m_bizMode == J3Main.BizMode.SALE)
				{
					MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04340, "");
				}
				else
				{
					MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str14148, "");
				}
				return false;
			}
			// With the return-date add-on, the new date must be strictly earlier than the date of
			// the slip in m_iReturnMidx; when the query yields nothing, the check is skipped.
			if (GVar.ConfigDB.AddonChangeReturnDate)
			{
				string query = string.Format("SELECT m.dealdate FROM sale_m AS m WHERE m.midx = {0}", this.m_iReturnMidx);
				if (!string.IsNullOrEmpty(GVar.Db.ExecuteScalar(query, false)) && System.DateTime.Compare(_dealdate, System.Convert.ToDateTime(GVar.Db.ExecuteScalarObject(query))) >= 0)
				{
					MjLib.MsgBox.ShowInformation("원 전표건은 반품건 이후 일자로 입력할 수 없습니다", "");
					return false;
				}
			}
			if (GVar.ConfigDB.AddonMarsaYn && GVar.Auth.IsEnabledTermEditYn && IsClosedPastDay_MarsaYn(_dealdate))
			{
				if (this.m_bizMode == J3Main.BizMode.SALE)
				{
					MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04340, "");
				}
				else
				{
					MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str14148, "");
				}
				return false;
			}
			// The line's original midx and seq are read here because the row's keys are rewritten
			// further down.
			int orgMidx = (int)_dtRowDet["midx"];
			int orgSeq = (int)_dtRowDet["seq"];
			int orgSeqCount = this.GetSeqCount(orgMidx);
			System.Data.DataRow dtRowMstTo = null;
			int changeMasterOnly = 0;
			int newSeq = -1;
			// Looks for another slip in the loaded lines with the same date and office code that
			// is not receipted, excluding the line's own slip; when several match, MAX keeps the
			// highest midx.
			string filterExpression = string.Format("dealdate = '{0}' AND ocode = {1} AND receipt_yn = 0 AND midx <> {2}", new object[3]
			{
				_dealdate,
				_dtRowDet["ocode"],
				orgMidx
			});
			// Outside BUY mode the target slip must also have the same gcode as the line being
			// moved.
			if (this.m_bizMode != J3Main.BizMode.BUY)
			{
				filterExpression = filterExpression + string.Format(" AND gcode = {0}", _dtRowDet["gcode"]);
			}
			object objMstIdx = this.m_dtTableDet.Compute("MAX(midx)", filterExpression);
			if (objMstIdx == System.DBNull.Value)
			{
				// When no loaded line matches, FindEmptyMidx is tried; a DBNull result from either
				// lookup ends up as targetMidx 0, meaning no target.
				objMstIdx = FindEmptyMidx(_dealdate, (int)_dtRowDet["ocode"], orgMidx);
			}
			int targetMidx;
			if (objMstIdx == System.DBNull.Value)
			{
				targetMidx = 0;
			}
			else
			{
				targetMidx = (int)objMstIdx;
			}
			// A single-line slip with no target is re-dated as a whole instead of being split.
			// Example: orgSeqCount 1 and targetMidx 0 take the master-only path, while orgSeqCount
			// 3 and targetMidx 0 insert a new master and move the line into it.
			if (targetMidx <= 0 && orgSeqCount == 1)
			{
				changeMasterOnly = 1;
			}
			if (changeMasterOnly == 0)
			{
				// A new master is built from the detail row, and newSeq 1 is used because the line
				// will be its first.
				if (targetMidx == 0)
				{
					dtRowMstTo = InsertMaster(_dtRowDet);
					if (dtRowMstTo == null)
					{
						return false;
					}
					targetMidx = (int)dtRowMstTo["midx"];
					newSeq = 1;
				}
				else
				{
					dtRowMstTo = m_dtTableMst.Rows.Find(targetMidx);
				}
				// Setting seq below every other line's (unsaved lines hold 0 and below) marks the line as
				// unnumbered; UpdateMidx assigns the real seq under the target slip and returns it through
				// newSeq, so these three assignments must happen before that call.
				_dtRowDet["seq"] = DbObject.TableBase.GetKeyBelowAll(m_dtTableDet, "seq");
				_dtRowDet["midx"] = targetMidx;
				_dtRowDet["data_updater"] = GVar.LoginUser.UserCode;
				// A detached copy of the source master, with midx and dealdate taken from the
				// target, is passed to UpdateMidx so that _dtRowMstFrom itself stays unchanged.
				DataTable dtTableMst = m_dtTableMst.Clone();
				dtTableMst.ImportRow(_dtRowMstFrom);
				DataRow dtRowMstFrom = dtTableMst.Rows[0];
				dtRowMstFrom["midx"] = dtRowMstTo["midx"];
				dtRowMstFrom["dealdate"] = dtRowMstTo["dealdate"];
				// Logging is skipped when the original master is new, unless IsMdiActiveYn is set;
				// that flag is reset here, so the override applies to a single move.
				m_dbDet.IsSkipLog = IsNewMaster(orgMidx);
				if (m_dbDet.IsSkipLog && IsMdiActiveYn)
				{
					m_dbDet.IsSkipLog = false;
					IsMdiActiveYn = false;
				}
				if (!m_dbDet.UpdateMidx(dtRowMstFrom, _dtRowDet, ref newSeq, DataInputPath.NONE))
				{
					return false;
				}
				// The return line named by m_iReturnMidx and m_iReturnSeq is repointed at the
				// moved line, which is why this step must follow UpdateMidx, which supplies
				// newSeq.
				if (GVar.ConfigDB.AddonChangeReturnDate && m_iReturnMidx != 0 && m_iReturnSeq != 0)
				{
					string sqlOrigin = string.Format("UPDATE sale_d SET origin_midx = {0}, origin_seq = {1} WHERE midx = {2} AND seq = {3}", targetMidx, newSeq, m_iReturnMidx, m_iReturnSeq);
					GVar.Db.ExecuteNonQuery(sqlOrigin);
				}
				// Master columns are copied into the moved row, and AcceptChanges then keeps those
				// copies from counting as pending edits.
				RefreshMastColumnsInDetRow(_dtRowDet, targetMidx, true);
				_dtRowDet.AcceptChanges();
				// Queues a repair entry for the product on the line's date, in yyyy-MM-dd form;
				// demo users and installs with the repair option off skip it.
				if (!GVar.License.IsDemoUser && GVar.ConfigDB.OptRepairCollectYn)
				{
					J3Main.DbObject.RepairListTable.InsertList(GVar.Db, 4, (int)_dtRowDet["pcode"], ((System.DateTime)_dtRowDet["dealdate"]).ToString("yyyy-MM-dd"));
				}
			}
			else
			{
				// ChangedAssign reporting no change is treated as failure here, so nothing is
				// written for an unchanged date.
				if (!J3Main.DbObject.TableBase.ChangedAssign(_dtRowMstFrom, "dealdate", _dealdate))
				{
					return false;
				}
				if (!UpdateMaster("dealdate", _dtRowMstFrom))
				{
					return false;
				}
				if (J3Main.DbObject.TableBase.ChangedAssign(_dtRowDet, "data_updater", GVar.LoginUser.UserCode))
				{
					m_dbDet.UpdateRowUpdater(_dtRowDet);
				}
				m_dbDet.UpdateRowUpdated(_dtRowDet);
				// The table's last row, when it still carries the original midx, has its copied
				// master columns cleared.
				System.Data.DataRow dtRow = m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1];
				if (dtRow["midx"] != System.DBNull.Value && (int)dtRow["midx"] == orgMidx)
				{
					ClearMastColumnsInDetRow(dtRow);
				}
				if (!GVar.License.IsDemoUser && GVar.ConfigDB.OptRepairCollectYn)
				{
					J3Main.DbObject.RepairListTable.InsertList(GVar.Db, 4, (int)_dtRowDet["pcode"], ((System.DateTime)_dtRowDet["dealdate"]).ToString("yyyy-MM-dd"));
				}
			}
			return true;
		}

		/// <summary>
		/// Assigns _value to each listed master that exists and still has lines, with null meaning
		/// keep the current value and only write it, then writes the field for masters that are
		/// already saved. False comes only from a null array.
		/// </summary>
		private bool UpdateMasterRows(int[] _midxs, string _fieldName, object _value)
		{
			if (_midxs == null)
			{
				return false;
			}
			for (int i = 0; i < _midxs.Length; i++)
			{
				System.Data.DataRow dtRowMst = m_dtTableMst.Rows.Find(_midxs[i]);
				if (dtRowMst != null && GetSeqCount(_midxs[i]) != 0)
				{
					if (_value != null)
					{
						J3Main.DbObject.TableBase.ChangedAssign(dtRowMst, _fieldName, _value);
					}
					if (!IsNewMaster(dtRowMst))
					{
						UpdateMaster(_fieldName, dtRowMst);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Same per-master work as UpdateMasterRows, with the midxs taken from the selected grid
		/// rows; false only when no midx array is returned.
		/// </summary>
		private bool UpdateMasterSelectedRows(string _fieldName, object _value)
		{
			int[] idxs = GetMidxsSelectedRows();
			if (idxs == null)
			{
				return false;
			}
			for (int i = 0; i < idxs.Length; i++)
			{
				System.Data.DataRow dtRowMst = m_dtTableMst.Rows.Find(idxs[i]);
				if (dtRowMst != null && GetSeqCount(idxs[i]) != 0)
				{
					if (_value != null)
					{
						J3Main.DbObject.TableBase.ChangedAssign(dtRowMst, _fieldName, _value);
					}
					if (!IsNewMaster(dtRowMst))
					{
						UpdateMaster(_fieldName, dtRowMst);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Returns false rather than throwing when the master table has not been loaded.
		/// </summary>
		public bool IsExistMidx(int _midx)
		{
			if (m_dtTableMst == null)
			{
				return false;
			}
			return m_dtTableMst.Rows.Find(_midx) != null;
		}

		/// <summary>
		/// The steps run in a fixed order: edit gate, updater stamp, validation, snapshot of the
		/// row, field write, receipt reset, then per-line logs. The data_updated field skips the
		/// edit gate and the receipt reset.
		/// </summary>
		private bool UpdateMaster(string _fieldName, System.Data.DataRow _dtRowMst)
		{
			// CheckEditable is called with _dbUpdateReceiptState false, so any receipt reset it
			// makes stays in memory until the receipt_yn write below.
			if (_fieldName != "data_updated" && !CheckEditable(_dtRowMst, 0, _changeReceiptState: true, _dbUpdateReceiptState: false))
			{
				return false;
			}
			J3Main.DbObject.TableBase.ChangedAssign(_dtRowMst, "data_updater", GVar.LoginUser.UserCode);
			J3Main.DbObject.TableBase.ChangedAssign(_dtRowMst, "data_updater_name", GVar.LoginUser.UserName);
			// For data_updated, a timestamp assignment that reports no change means there is
			// nothing to write, and the method counts that as success.
			if (_fieldName == "data_updated" && !J3Main.DbObject.TableBase.ChangedAssign(_dtRowMst, "data_updated", System.DateTime.Now))
			{
				return true;
			}
			if (!m_dbMst.IsValidInput(SaveMode.EDIT, _dtRowMst))
			{
				// Prefers the validator's own message and falls back to a generic resource text.
				if (m_dbMst.LastInvalidErrMessage != string.Empty)
				{
					MessageBox.Show(m_dbMst.LastInvalidErrMessage);
				}
				else
				{
					MessageBox.Show(Properties.Resources.Str03985);
				}
				return false;
			}
			bool changedDealDate = false;
			DataTable dtTableMstOri = null;
			// A copy of a saved or receipted master row is taken before UpdateField when the date
			// changes; it is the first argument of every WriteUpdatedLog call below.
			if (!IsNewMaster(_dtRowMst) || (bool)_dtRowMst["receipt_yn"])
			{
				if (_fieldName == "dealdate")
				{
					changedDealDate = true;
					dtTableMstOri = m_dtTableMst.Clone();
					dtTableMstOri.ImportRow(_dtRowMst);
				}
			}
			if (!m_dbMst.UpdateField(_dtRowMst, _fieldName))
			{
				return false;
			}
			// With this option (default "True"), any write other than data_updated marks the slip
			// as not issued: flag false, receipt date cleared, publisher 0, persisted, and
			// mirrored into the slip's lines.
			if (bool.Parse(GVar.ConfigDB.GetValue("발행건수정시미발행", "True")) && _fieldName != "data_updated")
			{
				J3Main.DbObject.TableBase.ChangedAssign(_dtRowMst, "receipt_yn", false);
				J3Main.DbObject.TableBase.ChangedAssign(_dtRowMst, "receipt_date", System.DBNull.Value);
				J3Main.DbObject.TableBase.ChangedAssign(_dtRowMst, "receipt_publisher", 0);
				if (!m_dbMst.UpdateField(_dtRowMst, "receipt_yn"))
				{
					return false;
				}
				RefreshMastColumnInDetRows((int)_dtRowMst["midx"], "receipt_yn");
			}
			if (changedDealDate && m_dtTableDet.Rows.Count > 0)
			{
				// seq > 0 limits the logs to saved lines, since unsaved lines hold 0 and below.
				System.Data.DataRow[] updatedDetRows = m_dtTableDet.Select(string.Format("midx = {0} AND seq > 0", _dtRowMst["midx"]));
				MjWpfForms.ProgressDialog progressDlg = null;
				// The progress dialog is shown only when at least one line is logged.
				if (updatedDetRows.Length != 0)
				{
					progressDlg = new MjWpfForms.ProgressDialog();
					progressDlg.Show(Owner, Properties.Resources.Str04339, updatedDetRows.Length);
				}
				for (int i = 0; i < updatedDetRows.Length; i++)
				{
					m_dbDet.WriteUpdatedLog(dtTableMstOri.Rows[0], updatedDetRows[i], -1, DataInputPath.BASIC);
					if (progressDlg != null)
					{
						progressDlg.Increase();
					}
				}
				if (progressDlg != null)
				{
					progressDlg.Close();
				}
			}
			return true;
		}

		/// <summary>
		/// Checks each master behind the selected rows, skipping rows without a midx. prevMidx only
		/// skips consecutive repeats, so a selection with midx 5, 5, 7, 5 checks 5, 7 and 5 again.
		/// </summary>
		private bool CheckEditableSelectedRows(int _actionType = 0, bool _changeReceiptState = true, bool _dbUpdateReceiptState = true)
		{
			int prevMidx = -1;
			int[] rowHandles = dataGrid1.GetSelectedRowHandles();
			foreach (int rowHandle in rowHandles)
			{
				System.Data.DataRowView dtRowView = (System.Data.DataRowView)dataGrid1.GetRow(rowHandle);
				if (!(dtRowView["midx"] == System.DBNull.Value))
				{
					int midx = (int)dtRowView["midx"];
					if (prevMidx != midx)
					{
						System.Data.DataRow dtRowMst = m_dtTableMst.Rows.Find(midx);
						if (dtRowMst != null && !CheckEditable(dtRowMst, _actionType, _changeReceiptState, _dbUpdateReceiptState))
						{
							return false;
						}
						prevMidx = midx;
					}
					// With the Renlevik add-on, each selected row is checked on its own, even when
					// its master has already passed.
					if (GVar.ConfigDB.AddonRenlevik && RenlevikCheck(dtRowView))
					{
						MjLib.MsgBox.ShowInformation("의료기기 공급내역을 보고한 전표입니다. 수정/삭제할 수 없습니다.");
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Each gate shows a message and returns false on failure, and some ask yes/no. _actionType
		/// 1 uses delete permission and wording, and 2 bypasses the tax-issued gate. A null master
		/// takes its date from the focused grid row and is handled as new, with midx -1.
		/// </summary>
		private bool CheckEditable(System.Data.DataRow _dtRowMst, int _actionType = 0, bool _changeReceiptState = true, bool _dbUpdateReceiptState = true)
		{
			// The office code compared against the slip's ocode comes from the logged-in user, or
			// from the office combo when the Marsa add-on is on.
			int subOfficeCode = GVar.LoginUser.OfficeCode;
			if (GVar.ConfigDB.AddonMarsaYn)
			{
				subOfficeCode = (int)cmbOffice.SelectedValue;
			}
			string actionStr = Properties.Resources.Str01779;
			System.DateTime dealdate;
			int midx;
			bool isNewMaster;
			int receipt_print_cnt = 0;
			if (_dtRowMst != null)
			{
				dealdate = (System.DateTime)_dtRowMst["dealdate"];
				if (m_bizMode == J3Main.BizMode.SALE)
				{
					if (GVar.Db.DbUser == "pelreria" || GVar.Db.DbUser == "bratatra")
					{
						receipt_print_cnt = int.Parse(_dtRowMst["receipt_print_cnt"].ToString());
					}
				}
				isNewMaster = IsNewMaster(_dtRowMst);
				// A master without a midx gets -1, which the month and today prompts below treat
				// as unsaved.
				midx = ((!(_dtRowMst["midx"] == System.DBNull.Value)) ? ((int)_dtRowMst["midx"]) : (-1));
			}
			else
			{
				System.Data.DataRowView row = (System.Data.DataRowView)dataGrid1.GetFocusedRow();
				if (_dtRowMst != null && m_bizMode == J3Main.BizMode.SALE)
				{
					if (GVar.Db.DbUser == "pelreria" || GVar.Db.DbUser == "bratatra")
					{
						receipt_print_cnt = int.Parse(_dtRowMst["receipt_print_cnt"].ToString());
					}
				}
				dealdate = (System.DateTime)row["dealdate"];
				isNewMaster = true;
				midx = -1;
			}
			// The return and inspection blocks apply only to saved masters, and the inspection
			// test differs by mode: SALE also needs decide_state 2, BUY needs only s_nidx above 0.
			if (GVar.ConfigDB.AddonHanForYu && !isNewMaster)
			{
				if (m_bizMode == J3Main.BizMode.SALE)
				{
					if (GMod.ConvertToInt(_dtRowMst["return_yn"]) == 1)
					{
						MessageBox.Show("반품 처리된 자료는 수정/삭제/추가가 불가합니다.", "확인");
						return false;
					}
					if (GMod.ConvertToInt(_dtRowMst["s_nidx"]) > 0 && GMod.ConvertToInt(_dtRowMst["decide_state"]) == 2)
					{
						MessageBox.Show("검수가 완료된 자료는 수정/삭제/추가가 불가합니다.", "확인");
						return false;
					}
				}
				else if (m_bizMode == J3Main.BizMode.BUY)
				{
					if (GMod.ConvertToInt(_dtRowMst["s_nidx"]) > 0)
					{
						MessageBox.Show("검수가 완료된 자료는 수정/삭제/추가가 불가합니다.", "확인");
						return false;
					}
					if (GMod.ConvertToInt(_dtRowMst["return_yn"]) == 1)
					{
						MessageBox.Show("반품 처리된 자료는 수정/삭제/추가가 불가합니다.", "확인");
						return false;
					}
				}
			}
			// New masters need input permission; saved ones need delete permission for _actionType
			// 1 and edit permission otherwise.
			if (isNewMaster)
			{
				if (!GVar.Auth.CheckAuth("SaleSaveUC", m_bizMode.ToString(), J3Main.DbObject.AuthorityType.INPUT))
				{
					return false;
				}
			}
			else if (_actionType == 1)
			{
				if (!GVar.Auth.CheckAuth("SaleSaveUC", m_bizMode.ToString(), J3Main.DbObject.AuthorityType.DEL))
				{
					return false;
				}
				actionStr = Properties.Resources.Str00321;
			}
			else if (!GVar.Auth.CheckAuth("SaleSaveUC", m_bizMode.ToString(), J3Main.DbObject.AuthorityType.EDIT))
			{
				return false;
			}
			if (m_isReadOnlyAuth)
			{
				MjLib.MsgBox.ShowInformation(string.Format(Properties.Resources.Str04343, actionStr));
				return false;
			}
			if (IsClosedData(_dtRowMst))
			{
				MjLib.MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
				return false;
			}
			if (IsClosedPastDay(dealdate))
			{
				if (m_bizMode == J3Main.BizMode.SALE)
				{
					MjLib.MsgBox.ShowInformation(Properties.Resources.Str04341);
				}
				else
				{
					MjLib.MsgBox.ShowInformation(Properties.Resources.Str14146);
				}
				return false;
			}
			if (GVar.ConfigDB.AddonMarsaYn && GVar.Auth.IsEnabledTermEditYn && IsClosedPastDay_MarsaYn(dealdate))
			{
				if (m_bizMode == J3Main.BizMode.SALE)
				{
					MjLib.MsgBox.ShowInformation(Properties.Resources.Str04341);
				}
				else
				{
					MjLib.MsgBox.ShowInformation(Properties.Resources.Str14146);
				}
				return false;
			}
			// For a slip from another office, admins confirm once while m_isAsked[0] is false, and
			// non-admins are refused.
			if (!isNewMaster && (int)_dtRowMst["ocode"] != subOfficeCode)
			{
				if (GVar.LoginUser.IsAdmin)
				{
					if (!m_isAsked[0])
					{
						if (MjLib.MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04369, actionStr)) == System.Windows.MessageBoxResult.No)
						{
							return false;
						}
						m_isAsked[0] = true;
					}
				}
				else
				{
					MjLib.MsgBox.ShowInformation(string.Format(Properties.Resources.Str04366, actionStr));
					return false;
				}
			}
			// Tax-issued slips are refused under the lock option, require the taxed-edit
			// permission, and a delete also needs confirmation.
			if (GetTaxIssuedType(midx) != 0 && _actionType != 2)
			{
				if (GVar.ConfigDB.OptLockTaxedSale)
				{
					MjLib.MsgBox.ShowInformation(Properties.Resources.Str04367);
					return false;
				}
				if (!GVar.Auth.GetValue("SaleSaveUC_TAXED_EDIT_SALE", J3Main.DbObject.AuthorityType.VIEW_OR_USE))
				{
					MjLib.MsgBox.ShowInformation(Properties.Resources.Str04345);
					return false;
				}
				if (_actionType == 1 && MjLib.MsgBox.ShowYesNo(Properties.Resources.Str04344) == System.Windows.MessageBoxResult.No)
				{
					return false;
				}
			}
			// For issued BUY slips, and only for a few database users, the user must agree to mark
			// the slip not issued. The database write is skipped when _dbUpdateReceiptState is
			// false.
			if (_dtRowMst != null && (bool)_dtRowMst["receipt_yn"] && m_bizMode == J3Main.BizMode.BUY && ((GVar.Db.DbUser.Contains("norsario") || GVar.Db.DbUser.Contains("obvevan") || GVar.Db.DbUser.Equals("rennorex")) && _changeReceiptState && bool.Parse(GVar.ConfigDB.GetValue("발행건수정시미발행", "True"))))
			{
				if (MjLib.MsgBox.ShowYesNo(Properties.Resources.Str04365, Properties.Resources.Str04346, true) == System.Windows.MessageBoxResult.No)
				{
					return false;
				}
				J3Main.DbObject.TableBase.ChangedAssign(_dtRowMst, "receipt_yn", false);
				J3Main.DbObject.TableBase.ChangedAssign(_dtRowMst, "receipt_date", System.DBNull.Value);
				J3Main.DbObject.TableBase.ChangedAssign(_dtRowMst, "receipt_publisher", 0);
				if (_dbUpdateReceiptState && !m_dbMst.UpdateField(_dtRowMst, "receipt_yn"))
				{
					return false;
				}
				RefreshMastColumnInDetRows(midx, "receipt_yn");
			}
			// Issued SALE slips need the closed-edit permission; with the sale-out add-on, any
			// sale_out row for the midx blocks the edit.
			if (_dtRowMst != null && (bool)_dtRowMst["receipt_yn"] && m_bizMode == J3Main.BizMode.SALE)
			{
				if (!GVar.Auth.GetValue("SaleSaveUC_CLOSED_EDIT", J3Main.DbObject.AuthorityType.VIEW_OR_USE))
				{
					MjLib.MsgBox.ShowInformation(Properties.Resources.Str04368);
					return false;
				}
				if (GVar.ConfigDB.AddonSaleOutResult && m_bizMode == BizMode.SALE && GVar.Db.GetRowCount("sale_out", ("midx = " + _dtRowMst["midx"]), true) > 0)
				{
					MessageBox.Show("출고확정된 건은 출고취소 후 수정 및 삭제가 가능합니다.", Properties.Resources.Str01055);
					return false;
				}
				if (_changeReceiptState && bool.Parse(GVar.ConfigDB.GetValue("발행건수정시미발행", "True")))
				{
					if (MjLib.MsgBox.ShowYesNo(Properties.Resources.Str04365, Properties.Resources.Str04346, true) == System.Windows.MessageBoxResult.No)
					{
						return false;
					}
					J3Main.DbObject.TableBase.ChangedAssign(_dtRowMst, "receipt_yn", false);
					J3Main.DbObject.TableBase.ChangedAssign(_dtRowMst, "receipt_date", System.DBNull.Value);
					J3Main.DbObject.TableBase.ChangedAssign(_dtRowMst, "receipt_publisher", 0);
					if (_dbUpdateReceiptState && !m_dbMst.UpdateField(_dtRowMst, "receipt_yn"))
					{
						return false;
					}
					RefreshMastColumnInDetRows(midx, "receipt_yn");
				}
			}
			// Slips with acnt_stat above 0 need the accounting edit permission in SALE mode.
			if (_dtRowMst != null && int.Parse(_dtRowMst["acnt_stat"].ToString()) > 0 && m_bizMode == BizMode.SALE && !GVar.Auth.GetValue("SaleSaveUC_ACNT_EDIT_SALE", J3Main.DbObject.AuthorityType.VIEW_OR_USE))
			{
				MjLib.MsgBox.ShowInformation("회계전표 발행 된 자료를 수정/삭제할 권한이 없습니다.");
				return false;
			}
			if (!CustRefreshLock())
			{
				return false;
			}
			// Only the month numbers are compared, so a date in the same month of another year
			// raises no prompt.
			int dealdate_m = dealdate.Month;
			System.DateTime today = System.DateTime.Today;
			if (dealdate_m != today.Month && m_cfgForm.GetValue("이번달자료등록확인", "False") == "True")
			{
				bool doAsk = false;
				// Unsaved masters are asked every time, saved ones only while m_isAsked[1] is
				// false. Both date prompts set that same flag, so a yes to the month prompt also
				// silences the today prompt for saved masters.
				if (midx <= 0)
				{
					doAsk = true;
				}
				else if (!isNewMaster && !m_isAsked[1])
				{
					doAsk = true;
				}
				if (doAsk)
				{
					if (MjLib.MsgBox.ShowYesNo("이번 달 자료가 아닙니다. 그래도, 등록하시겠습니까?") == System.Windows.MessageBoxResult.No)
					{
						return false;
					}
					m_isAsked[1] = true;
				}
			}
			if (dealdate != System.DateTime.Today && m_cfgForm.GetValue("오늘자료등록확인", "False") == "True")
			{
				bool doAsk2 = false;
				if (midx <= 0)
				{
					doAsk2 = true;
				}
				else if (!isNewMaster && !m_isAsked[1])
				{
					doAsk2 = true;
				}
				if (doAsk2)
				{
					if (MjLib.MsgBox.ShowYesNo(Properties.Resources.Str07033) == System.Windows.MessageBoxResult.No)
					{
						return false;
					}
					m_isAsked[1] = true;
				}
			}
			if (GVar.ConfigDB.AddonSerialManager)
			{
				// This one-shot flag skips the serial, livestock and Melsavia checks for a single
				// call and is then cleared.
				if (mIsNotUpdateSerial)
				{
					mIsNotUpdateSerial = false;
					return true;
				}
				// The list is shared across the loop, so each CheckIsValid call gets the codes of
				// this row and every earlier selected row. BUY maps slip_type 0 to 2 and 10 to 15,
				// other modes map 0 to 12 and 10 to 5, and other types add nothing.
				List<int> list = new List<int>();
				System.Collections.IList selectedItems = dataGrid1.SelectedItems;
				foreach (System.Data.DataRowView item in selectedItems)
				{
					if (m_bizMode == J3Main.BizMode.BUY)
					{
						if (System.Convert.ToInt32(item["slip_type"]) == 0)
						{
							list.Add(2);
						}
						else if (System.Convert.ToInt32(item["slip_type"]) == 10)
						{
							list.Add(15);
						}
					}
					else if (System.Convert.ToInt32(item["slip_type"]) == 0)
					{
						list.Add(12);
					}
					else if (System.Convert.ToInt32(item["slip_type"]) == 10)
					{
						list.Add(5);
					}
					int getMidx = 0;
					int getSeq = 0;
					// Empty midx or seq values are passed on as 0.
					if (!string.IsNullOrEmpty(item["midx"].ToString()))
					{
						getMidx = System.Convert.ToInt32(item["midx"].ToString());
					}
					if (!string.IsNullOrEmpty(item["seq"].ToString()))
					{
						getSeq = System.Convert.ToInt32(item["seq"].ToString());
					}
					if (!J3Main.SerialAndDate.Utill.CheckIsValid(getMidx, getSeq, list, 0, -1))
					{
						MessageBox.Show("사용중인 시리얼이 있어 수정 및 삭제가 불가능 합니다");
						return false;
					}
				}
			}
			if (GVar.ConfigDB.AddonStockraising)
			{
				// BUY uses parent type 2 and every other mode uses 12.
				int parentType = 0;
				if (m_bizMode == J3Main.BizMode.BUY)
				{
					parentType = 2;
				}
				else
				{
					parentType = 12;
				}
				System.Collections.IList selectedItems2 = dataGrid1.SelectedItems;
				foreach (System.Data.DataRowView item2 in selectedItems2)
				{
					int getMidx2 = 0;
					int getSeq2 = 0;
					if (!string.IsNullOrEmpty(item2["midx"].ToString()))
					{
						getMidx2 = System.Convert.ToInt32(item2["midx"].ToString());
					}
					if (!string.IsNullOrEmpty(item2["seq"].ToString()))
					{
						getSeq2 = System.Convert.ToInt32(item2["seq"].ToString());
					}
					if (J3Main.Stockrasing.StockRasingUtill.CheckUsingData(parentType, getMidx2, getSeq2))
					{
						if (m_bizMode == J3Main.BizMode.SALE)
						{
							// In SALE mode a row with no stockno does not block, even when its
							// livestock data is reported as in use.
							if (string.IsNullOrEmpty(item2["stockno"].ToString()))
							{
								continue;
							}
							MessageBox.Show("사용중인 축산물이력이 있어 수정 및 삭제가 불가능 합니다");
							return false;
						}
						MessageBox.Show("사용중인 축산물이력이 있어 수정 및 삭제가 불가능 합니다");
						return false;
					}
				}
			}
			if (GVar.ConfigDB.AddonMelsavia && !m_dbMst.IsValidChanged_SignupIng(_dtRowMst))
			{
				MessageBox.Show("매출처리가 진행중이여서 수정 및 삭제가 불가능합니다.");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Removes masters with no lines from the table once the database delete reports success.
		/// They are gathered first because removing rows while a foreach walks the Rows collection
		/// throws.
		/// </summary>
		private void DeleteEmptyMasters()
		{
			if (m_dtTableMst == null)
			{
				return;
			}
			List<System.Data.DataRow> dtRowEmptyMasters = new List<System.Data.DataRow>();
			foreach (System.Data.DataRow dtRowMst in m_dtTableMst.Rows)
			{
				if (GetSeqCount((int)dtRowMst["midx"]) == 0 && m_dbMst.DeleteEmptyMaster((int)dtRowMst["midx"]))
				{
					dtRowEmptyMasters.Add(dtRowMst);
				}
			}
			for (int i = 0; i < dtRowEmptyMasters.Count; i++)
			{
				m_dtTableMst.Rows.Remove(dtRowEmptyMasters[i]);
			}
		}

		/// <summary>
		/// For each master with no lines, clears its deal index in receive/pay records and, with
		/// the PlayAuto add-on, deletes its row from a link table chosen by setting: "0" picks
		/// playauto20_sale_m, any other value playauto_sale_m. The master rows themselves are kept.
		/// </summary>
		private void ClearDealListNo()
		{
			if (m_dtTableMst == null)
			{
				return;
			}

			#region key-in 비우기(전표번호)
			foreach (System.Data.DataRow dtRowMst in m_dtTableMst.Rows)
			{
				if (GetSeqCount((int)dtRowMst["midx"]) == 0)
				{
					// A new RecvPayTable on the shared connection is created for each empty
					// master.
					J3Main.DbObject.RecvPayTable objDBRecvPay = new J3Main.DbObject.RecvPayTable(GVar.Db);
					objDBRecvPay.ClearDealIdx((int)dtRowMst["midx"], m_bizMode);
					if (GVar.ConfigDB.AddonPlayAuto)
					{
						// playauto 연동 삭제
						string TableName = "";
						if (GVar.ConfigDB.GetValue("플레이오토연동솔루션", "0") == "0")
						{
							TableName = "playauto20_sale_m" + "";
						}
						else
						{
							TableName = "playauto_sale_m" + "";
						}
						string temp = "";
						temp = "DELETE FROM " + TableName;
						temp = temp + " WHERE";
						temp = temp + " midx = " + Convert.ToString((int)dtRowMst["midx"]);

						GVar.Db.ExecuteNonQuerySilent(temp);
					}
				}
			}
			#endregion
		}
	}
}
