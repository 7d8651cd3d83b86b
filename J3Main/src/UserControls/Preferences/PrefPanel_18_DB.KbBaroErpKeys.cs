/*
 * Manages two editable preference grids, one for talk-channel accounts and one for Kookmin Bank
 * BaroERP login keys per office, plus a KDEXP combo visibility toggle and a BaroERP client path
 * and connection check. In both grids a row whose key reads -1 is treated as new, while edits to
 * saved rows are written to the database as soon as a cell value changes. Deletion runs in three
 * steps: a validity check that counts selected saved rows, a yes/no confirmation, and then one
 * database delete per row. The office column's cell validation opens the office search window, and
 * the shared m_OfficeNoFindYn flag lets one validation pass skip that search. BaroERP passwords
 * are decrypted when loaded and are encrypted in the row only while a save call runs.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;


namespace J3Main.UserControls.Preferences {
	/// <summary>
	/// PrefPanel_18_DB.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class PrefPanel_18_DB : System.Windows.Controls.UserControl, BaseClasses.IPreferences {
		/// <summary>
		/// Rows with midx above 0 are updated; the two key pairs use dedicated calls that resend
		/// both fields of the pair, so editing access_secret_enc also resends the current
		/// access_key_enc. Any other field rewrites the whole row. Rows with midx 0 or below are
		/// validated and inserted. Any failed write rejects the row's pending edits and returns
		/// false.
		/// </summary>
		private bool SaveChatAccount(DataRow _nRow, string changedField) {
			if (Convert.ToInt32(_nRow["midx"]) > 0) {
				if (changedField == "access_key_enc" || changedField == "access_secret_enc") {
					if (!this.m_dbObjectChatAccount.UpdateApiKeys(
						Convert.ToInt32(_nRow["midx"]),
						_nRow["access_key_enc"].ToString(),
						_nRow["access_secret_enc"].ToString()
					)) {
						_nRow.RejectChanges();
						return false;
					}
				} else if (changedField == "jwt_token" || changedField == "channel_secret") {
					if (!this.m_dbObjectChatAccount.UpdateSenomixKeys(
						Convert.ToInt32(_nRow["midx"]),
						_nRow["jwt_token"].ToString(),
						_nRow["channel_secret"].ToString()
					)) {
						_nRow.RejectChanges();
						return false;
					}
				} else if (!this.m_dbObjectChatAccount.UpdateRow(_nRow, true)) {
					_nRow.RejectChanges();
					return false;
				}
			} else {
				// A new row needs a hook_key and an office. If the row is still in the Added
				// state, RejectChanges drops it from the table, which is why a blank row is added
				// again and focused afterwards.
				if (_nRow["hook_key"].ToString().Trim() == "") {
					MessageBox.Show("[웹훅키]를 먼저 입력하여 주십시오.", "확인");
					_nRow.RejectChanges();
					this.AddNewRow_ChatAccount();
					this.dataview_ChatAccount.MoveLastRow();
					return false;
				} else if (_nRow["ocode"] == DBNull.Value || _nRow["ocode"].ToString().Trim() == "") {
					MessageBox.Show("[관할사업장]을 선택하여 주십시오.", "확인");
					_nRow.RejectChanges();
					this.AddNewRow_ChatAccount();
					this.dataview_ChatAccount.MoveLastRow();
					return false;
				}

				// Only one talk-channel setting is allowed per office. A non-null result for this
				// office cancels the insert.
				if (this.m_dbObjectChatAccount.GetRowByOcode(Convert.ToInt32(_nRow["ocode"])) != null) {
					MessageBox.Show("해당 사업장에 이미 등록된 톡채널 설정이 있습니다.", "확인");
					_nRow.RejectChanges();
					this.AddNewRow_ChatAccount();
					this.dataview_ChatAccount.MoveLastRow();
					return false;
				}

				if (!this.m_dbObjectChatAccount.InsertRow(_nRow, true)) {
					_nRow.RejectChanges();
					return false;
				}
				// The grid is reloaded only after an insert; updates leave the loaded rows as they
				// are.
				RefreshData_ChatAccount();
			}
			return true;
		}

		private void btnChatAccountKeyDel_Click(object sender, RoutedEventArgs e) {
			this.DelChatAccountKey();
		}

		/// <summary>
		/// 톡채널 설정 삭제
		/// </summary>
		private void DelChatAccountKey() {
			int iDelCnt = 0;

			if (!this.DelChatAccountKeyValidity(out iDelCnt)) {
				return;
			}

			// The wait cursor covers the confirmation and the deletes, and focus returns to the
			// grid whatever the outcome.
			this.Cursor = Cursors.Wait;
			this.DataDelete_ChatAccount();
			this.Cursor = Cursors.Arrow;

			this.dataGrid_ChatAccount.View.Focus();
		}

		/// <summary>
		/// 톡채널 설정 삭제시, 유효성 체크
		/// </summary>
		/// <param name="_iDelCnt">선택된 삭제행의 갯수를 가져온다</param>
		/// <returns></returns>
		private bool DelChatAccountKeyValidity(out int _iDelCnt) {
			_iDelCnt = 0;

			if (this.dataGrid_ChatAccount.SelectedItems.Count == 0) {
				MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
				return false;
			}

			// Blank new rows (midx "-1") are not counted. Selecting two saved rows plus the blank
			// row gives 2, and selecting only the blank row gives 0, which is reported like an
			// empty selection.
			foreach (DataRowView item in this.dataGrid_ChatAccount.SelectedItems) {
				if (item["midx"].ToString() != "-1") {
					_iDelCnt++;
				}
			}

			if (_iDelCnt == 0) {
				MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
				return false;
			}

			return true;
		}

		/// <summary>
		/// 키 정보 데이타 베이스 값 삭제
		/// </summary>
		/// <returns>처리결과</returns>
		private bool DataDelete_ChatAccount() {
			bool blRslt = true;
			string sNIdx = string.Empty;

			// Answering No returns before any row is touched.
			if (MsgBox.ShowYesNo(J3Main.Properties.Resources.MSG_DEL_YN, "KEY삭제") == MessageBoxResult.No) return false;

			// Rows are deleted one at a time by midx, and the loop stops at the first failure.
			// Rows deleted before that stay deleted, but no success message or reload follows.
			foreach (DataRowView dataRowView in this.dataGrid_ChatAccount.SelectedItems) {
				sNIdx = dataRowView.Row["midx"].ToString();

				if (sNIdx == "-1") continue;
				if (!this.m_dbObjectChatAccount.DeleteRow(sNIdx, false)) {
					this.Cursor = Cursors.Arrow;
					blRslt = false;
					break;
				}
			}

			if (blRslt) {
				FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this);
				this.RefreshData_ChatAccount();
			}

			return blRslt;
		}
		private void GridColumnOname_ValidateChatAccount(object sender, GridCellValidationEventArgs e) {
			// The flag is consumed here: a single validation pass returns without searching and
			// resets it.
			if (m_OfficeNoFindYn) { m_OfficeNoFindYn = false; return; }
			// An office can only be chosen after a hook_key has been entered. The editor is
			// closed, and on Enter the caret stays in the cell.
			if (this.dataGrid_ChatAccount.GetFocusedRowCellValue("hook_key").ToString().Trim() == "") {
				MessageBox.Show("[웹훅키]부터 입력하여 주십시오.", "확인");
				this.dataGrid_ChatAccount.View.HideEditor();
				if (this.dataGrid_ChatAccount.IsEnterKeyPressed) dataGrid_ChatAccount.StayCurrentCell(e);
				return;
			}
			// The typed text becomes the initial search term; only one office can be picked, and
			// adding a new office from the window is allowed.
			OfficesFindWindow.Params param = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
			param.IsAllowAddNew = true;
			param.IsAllowMultiSelect = false;

			DataRow nRow = DbObject.TableBase.ShowFindWindow(new DbObject.OfficesTable.DataFind(), param, System.Windows.Window.GetWindow(this));
			if (nRow != null) {
				// ocode is set in the same step, so by the time the oname change reaches the
				// cell-changed handler the row already carries the office that the insert checks
				// need.
				this.dataGrid_ChatAccount.View.ActiveEditor.EditValue = nRow["comp_name"];
				this.dataGrid_ChatAccount.SetFocusedRowCellValue("ocode", nRow["code"]);

			} else {
				this.dataGrid_ChatAccount.View.HideEditor();
				if (this.dataGrid_ChatAccount.IsEnterKeyPressed) dataGrid_ChatAccount.StayCurrentCell(e);
			}
		}

		private void dataview_ChatAccount_CellValueChanged(object sender, CellValueChangedEventArgs e) {
			if (this.dataGrid_ChatAccount.isCellValueChangedNotEvent) return;
			// Changes are compared as text, so a value retyped unchanged is not saved.
			if (e.OldValue.ToString() == e.Value.ToString()) return;

			if (new string[] { "platform", "channel_name", "hook_key", "channel_id", "access_key_enc", "access_secret_enc", "jwt_token", "channel_secret", "session_idle_min", "session_max_min", "auto_register_yn", "use_yn", "oname" }.Contains(e.Column.FieldName)) {
				var irow = this.dataGrid_ChatAccount.GetRow(e.RowHandle) as DataRowView;

				// On the new row, editing any field before hook_key rejects the row and re-adds a
				// blank one. Once hook_key is set, saving waits until an office is also present.
				// For example, typing only a hook_key keeps the row unsaved until an office is
				// picked.
				if (irow.Row["midx"].ToString() == "-1") {
					if (irow.Row["hook_key"].ToString().Trim() == "" && e.Column.FieldName != "hook_key") {
						MessageBox.Show("[웹훅키]부터 입력하여 주십시오.", "확인");
						irow.Row.RejectChanges();
						this.AddNewRow_ChatAccount();
						this.dataview_ChatAccount.MoveLastRow();
						return;
					} else {
						bool chk1 = irow.Row["hook_key"].ToString().Trim() != "";
						bool chk2 = irow.Row["ocode"] != DBNull.Value && irow.Row["ocode"].ToString() != "";
						if (!chk1 || !chk2) return;
					}
				}

				// The field name is passed through so that key-pair edits take the dedicated
				// update calls.
				this.SaveChatAccount(irow.Row, e.Column.FieldName);
			}


		}

		private void dataview_ChatAccount_GotFocus(object sender, RoutedEventArgs e) {
			// The editor opens only when the table has at least one row and no editor is already
			// active.
			if (this.m_dtTableChatAccount != null && this.m_dtTableChatAccount.Rows.Count >= 1 && this.dataview_ChatAccount.ActiveEditor == null) this.dataview_ChatAccount.ShowEditor();
		}

		private void dataview_ChatAccount_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
			// The handler only acts on Enter in the oname column.
			if (e.Key != System.Windows.Input.Key.Return) return;
			if (new string[] { "oname" }.Contains(this.dataGrid_ChatAccount.CurrentColumn.FieldName) == false) return;

			string sCurText = this.dataGrid_ChatAccount.GetFocusedValue() != null ? this.dataGrid_ChatAccount.GetFocusedValue().ToString() : string.Empty;
			string sEdtText = this.dataGrid_ChatAccount.View.ActiveEditor != null && this.dataGrid_ChatAccount.View.ActiveEditor.EditValue != null ? this.dataGrid_ChatAccount.View.ActiveEditor.EditValue.ToString() : string.Empty;
			// When both the stored value and the editor text are empty, the editor value is
			// assigned 1 and then empty, so it ends empty after two assignments.
			if (sCurText == string.Empty && sEdtText == string.Empty) {
				if (this.dataGrid_ChatAccount.View.ActiveEditor != null) {
					this.dataGrid_ChatAccount.View.ActiveEditor.EditValue = 1;
					this.dataGrid_ChatAccount.View.ActiveEditor.EditValue = string.Empty;
				}
			}

		}

		private void dataview_ChatAccount_ShownEditor(object sender, EditorEventArgs e) {
			// The auto-register, use and platform columns keep their default editor behaviour.
			if (e.Column == col_chat_auto_reg || e.Column == col_chat_use_yn || e.Column == col_chat_platform) {
			} else {
				// The platform value decides which key pair can be edited: with 1 the access key
				// and secret editors are closed, with 0 the JWT token and channel secret editors
				// are closed, and any other value leaves all of them editable.
				int nPlatform = GMod.ConvertToInt(dataGrid_ChatAccount.GetFocusedRowCellValue("platform"));
				if(nPlatform == 1) {
					if (e.Column == col_chat_access_key || e.Column == col_chat_access_secret) {
						this.dataview_ChatAccount.HideEditor();
						return;
					}
				} else if(nPlatform == 0) {
					if (e.Column == col_chat_jwt_token || e.Column == col_chat_channel_secret) {
						this.dataview_ChatAccount.HideEditor();
						return;
					}
				}
				// SelectAll is queued on the dispatcher so it runs after the current editor-shown
				// handling completes.
				Dispatcher.BeginInvoke(new Action(() => {
					e.Editor.SelectAll();
				}));

			}
		}

		private void chkCostBuyPrice_MouseMove(object sender, MouseEventArgs e) {
			// Passes the sender and a fixed tag string to GMod.MsgDevelopmentNumber.
			GMod.MsgDevelopmentNumber(sender, "#22379");
		}

		private void cmbKdexpVersion_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			// RemovedItems is empty when nothing was selected before, so an initial selection does
			// not trigger the visibility update.
			if (e.RemovedItems.Count == 0) return;
			this.SetViewCmbKdexp();
		}

		private void SetViewCmbKdexp() {
			// Index 0 hides cmbKdexpWH; any other index shows it.
			if (this.cmbKdexpVersion.SelectedIndex == 0) {
				cmbKdexpWH.Visibility = Visibility.Collapsed;
			} else {
				cmbKdexpWH.Visibility = Visibility.Visible;			
			}
		}

		private void btnKbSelectExe_Click(object sender, RoutedEventArgs e) {
			var dlg = new Microsoft.Win32.OpenFileDialog();
			dlg.Title = "국민은행 바로ERP 클라이언트(BaroERP.exe) 선택";
			dlg.Filter = "실행파일(*.exe)|*.exe";
			// The path box is only written when the dialog returns true.
			if (dlg.ShowDialog() == true)
				txtKbExePath.Text = dlg.FileName;
		}
		private void btnKbConn_Click(object sender, RoutedEventArgs e) {
			string path = txtKbExePath.Text.Trim();
			// An empty path or a file that does not exist stops the check before anything is
			// saved.
			if (string.IsNullOrEmpty(path) || System.IO.File.Exists(path) == false) {
				MjLib.MsgBox.ShowExclamation("클라이언트(BaroERP.exe) 경로가 올바르지 않습니다.", "국민은행 바로ERP");
				return;
			}
			// The path is saved before the account lookup, so it is kept even when the later steps
			// stop, as the information message states.
			GVar.ConfigPC.SetValue("국민은행_바로ERP_설치경로", path);

			// Takes the first bankbook nidx for the login user's office with bankcode '004'. An
			// empty result is treated as having no such account registered.
			string sql = "SELECT nidx FROM bankbook WHERE ocode = " + GVar.LoginUser.OfficeCode + " AND bankcode = '004' LIMIT 1";
			string nidx = GVar.Db.ExecuteScalar(sql);
			if (string.IsNullOrEmpty(nidx)) {
				MjLib.MsgBox.ShowInformation("연동확인을 하려면 계좌관리에서 국민은행 계좌를 먼저 등록해야 합니다.\r\n계좌 등록 후 다시 시도하세요.\r\n(설치 경로는 저장되었습니다.)", "국민은행 바로ERP");
				return;
			}
			// If loading the auth info fails, the method stops without a message here.
			if (modKookminBank.LoadAuthInfo(GVar.Db, int.Parse(nidx)) == false) return;

			var result = modKookminBank.GetWithdrawAccountList();
			if (result == null) return;	// API 호출 실패
			// A message is shown only when rtn_code is "0000"; any other code shows nothing from
			// this method.
			if (result["rtn_code"]?.ToString() == "0000") {
				System.Windows.MessageBox.Show("국민은행 바로ERP 연동에 성공하였습니다.", "국민은행 바로ERP 연동", MessageBoxButton.OK, MessageBoxImage.Information);
			}
		}

		#region ===== 국민은행 바로ERP KEY값(KbBaroErpOfficeKeyTable) 기능 메소드 =====

		/// <summary>
		/// 국민은행 바로ERP KEY값 등록 스프레드 초기화 및 스프레드 데이터 로드
		/// </summary>
		private void LoadDataKbBaroErp() {
			this.InitSpread_KbBaroErp();

			this.Cursor = Cursors.Wait;
			this.RefreshData_KbBaroErp();
			this.Cursor = Cursors.Arrow;
		}

		private void InitSpread_KbBaroErp() {

			this.dataGrid_KbBaroErp.SetMjStyle(
				this.m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.None
			);

			// Only the ID and password columns are tab stops, and GetFirstTabColumn uses this list
			// to pick the starting column.
			this.m_gridTabStopsKbBaroErp = "bank_login_id;bank_login_pwd".Split(';');

		}

		/// <summary>
		/// 국민은행 바로ERP KEY값(KbBaroErpOfficeKeyTable) 스프레드 데이터 불러오기
		/// </summary>
		private void RefreshData_KbBaroErp() {
			string sSqlCommand = this.GetSqlSelect_KbBaroErp();

			sSqlCommand += " ORDER BY a.code ";

			// The previous table is disposed before it is replaced.
			if (this.m_dtTableKbBaroErp != null) this.m_dtTableKbBaroErp.Dispose();
			this.m_dtTableKbBaroErp = GVar.Db.GetDataTable(sSqlCommand, true);

			// Stored passwords are decrypted for display and editing, while empty values are left
			// as they are.
			foreach (DataRow drRow in m_dtTableKbBaroErp.Rows) {
				if(string.IsNullOrEmpty(drRow["bank_login_pwd"].ToString()) == false) {
					drRow["bank_login_pwd"] = Crypto.DecryptAES128(drRow["bank_login_pwd"].ToString(), GVar.CRYPT_KEY);
				}
			}

			// Accepting here keeps the decryption from counting as a pending edit. A later
			// RejectChanges therefore restores the plain text rather than the stored ciphertext.
			this.m_dtTableKbBaroErp.AcceptChanges();

			GVar.Db.CreateTablePrimaryKey(this.m_dtTableKbBaroErp, new[] { "code" });

			this.dataGrid_KbBaroErp.ItemsSource = this.m_dtTableKbBaroErp;

			// A blank row is appended after the loaded rows, focused, and given the first tab-stop
			// column. The editor is then opened after a short delay.
			this.AddNewRow_KbBaroErp();
			this.dataview_KbBaroErp.MoveLastRow();

			this.dataGrid_KbBaroErp.CurrentColumn = this.dataGrid_KbBaroErp.GetFirstTabColumn(this.IsTabStopColumn_KbBaroErp);
			this.ShowEditor_KbBaroErp();
		}


		/// <summary>
		/// DevEx Grid의 열에서 셀 값 변경 이벤트
		/// </summary>
		private void dataview_KbBaroErp_CellValueChanged(object sender, CellValueChangedEventArgs e) {
			if (this.dataGrid_KbBaroErp.isCellValueChangedNotEvent) return;
			// The null-conditional calls let a null old or new value compare as null.
			if (e.OldValue?.ToString() == e.Value?.ToString()) return;

			if (e.Column.FieldName == "bank_login_id" || e.Column.FieldName == "bank_login_pwd" || e.Column.FieldName == "oname") {
				var irow = this.dataGrid_KbBaroErp.GetRow(e.RowHandle) as DataRowView;

				// The blank row (code "-1") needs a login ID first. Because that row was added
				// after AcceptChanges, RejectChanges removes it, so a new blank row is appended
				// and focused. For example, typing a password first on the blank row discards it.
				if (irow.Row["code"].ToString() == "-1" && string.IsNullOrEmpty(irow.Row["bank_login_id"].ToString()) ) {
					MessageBox.Show("[인터넷뱅킹ID]부터 입력하여 주십시오.", "확인");
					irow.Row.RejectChanges();
					this.AddNewRow_KbBaroErp();
					this.dataview_KbBaroErp.MoveLastRow();
					return;
				}

				// Every other change saves at once. On the blank row, entering the ID alone
				// inserts it, with an empty password.
				this.SaveKbBaroErpKey(irow.Row);
			}
		}

		private string GetSqlSelect_KbBaroErp() {
			string sSqlCommand = string.Empty;

			// The LEFT JOIN keeps keys that have no office, which come back with null ocode and
			// oname.
			sSqlCommand = "SELECT"
					+ " a.code, a.bank_login_id, a.bank_login_pwd,"
					+ " o.code AS ocode, o.comp_name AS oname"
				+ " FROM kb_baroerp_office_key AS a"
				+ " LEFT JOIN offices AS o ON a.ocode = o.code";

			return sSqlCommand;
		}
		private bool IsTabStopColumn_KbBaroErp(string _fieldName) {
			return this.m_gridTabStopsKbBaroErp.Contains(_fieldName);
		}
		private void AddNewRow_KbBaroErp() {
			DataRow nRow = this.m_dtTableKbBaroErp.NewRow();

			// Code -1 marks the row as new for the save, delete and validation checks.
			nRow["code"] = -1;
			nRow["bank_login_id"] = string.Empty;
			nRow["bank_login_pwd"] = string.Empty;
			nRow["ocode"] = DBNull.Value;

			this.m_dtTableKbBaroErp.Rows.Add(nRow);
		}

		private void btnKbBaroErpKeyDel_Click(object sender, RoutedEventArgs e) {
			this.DelKbBaroErpKey();
		}

		/// <summary>
		/// 국민은행 바로ERP KEY값 삭제
		/// </summary>
		private void DelKbBaroErpKey() {
			int iDelCnt = 0;

			if (!this.DelKbBaroErpKeyValidity(out iDelCnt)) {
				return;
			}

			this.Cursor = Cursors.Wait;
			this.DataDelete_KbBaroErp(iDelCnt);
			this.Cursor = Cursors.Arrow;

			this.dataGrid_KbBaroErp.View.Focus();
		}

		/// <summary>
		/// 국민은행 바로ERP KEY값 삭제시, 유효성 체크
		/// </summary>
		/// <param name="_iDelCnt">선택된 삭제행의 갯수를 가져온다</param>
		/// <returns></returns>
		private bool DelKbBaroErpKeyValidity(out int _iDelCnt) {
			_iDelCnt = 0;

			if (this.dataGrid_KbBaroErp.SelectedItems.Count == 0) {
				MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
				return false;
			}

			// The count works as in the talk-channel grid: the blank row is skipped, and if only
			// the blank row is selected the count is 0.
			foreach (DataRowView item in this.dataGrid_KbBaroErp.SelectedItems) {
				if (item["code"].ToString() != "-1") {
					_iDelCnt++;
				}
			}

			if (_iDelCnt == 0) {
				MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
				return false;
			}

			return true;
		}

		/// <summary>
		/// 키 정보 데이타 베이스 값 삭제
		/// </summary>
		/// <returns>처리결과</returns>
		private bool DataDelete_KbBaroErp(int _iMaxCnt) {
			bool blRslt = true;
			string sCode = string.Empty;
			string sDelIdx = string.Empty;

			if (MsgBox.ShowYesNo(J3Main.Properties.Resources.MSG_DEL_YN, "KEY삭제") == MessageBoxResult.No) return false;

			// Each saved row is deleted by code, and the codes deleted so far are collected as
			// text, for example ",3,7".
			foreach (DataRowView drvRow in this.dataGrid_KbBaroErp.SelectedItems) {
				sCode = drvRow.Row["code"].ToString();

				if (sCode != "-1") {
					if (!this.m_dbObjectKbBaroErp.DeleteRow(sCode, false)) {
						this.Cursor = Cursors.Arrow;
						blRslt = false;
						break;
					} else {
						sDelIdx += string.Format(",{0}", sCode);
					}
				}

			}

			// Substring(1) drops the leading comma, so ",3,7" becomes ["3","7"]. These rows are
			// then removed from the in-memory table rather than reloading it, and this also
			// happens when the loop stopped at a failure.
			if (sDelIdx != string.Empty) {
				string[] sArrIdx = sDelIdx.Substring(1).Split(',');
				for (int i = 0; i < sArrIdx.Length; i++) {
					GVar.Db.DataRowDelete(this.m_dtTableKbBaroErp, sArrIdx[i]);
				}
			}

			if (blRslt) {
				FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this);
			} else {
				return false;
			}

			return blRslt;
		}

		private void GridColumnOname_ValidateKbBaroErp(object sender, GridCellValidationEventArgs e) {
			if (m_OfficeNoFindYn) { m_OfficeNoFindYn = false; return; }
			// A row that has not been saved yet cannot take an office, so the login ID has to be
			// entered and saved first.
			if (this.dataGrid_KbBaroErp.GetFocusedRowCellValue("code").ToString() == "-1") {
				MessageBox.Show("[인터넷뱅킹ID]부터 입력하여 주십시오.", "확인");
				this.dataGrid_KbBaroErp.View.HideEditor();
				if (this.dataGrid_KbBaroErp.IsEnterKeyPressed) dataGrid_KbBaroErp.StayCurrentCell(e);
				return;
			}
			OfficesFindWindow.Params param = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
			param.IsAllowAddNew = true;
			param.IsAllowMultiSelect = false;

			DataRow nRow = DbObject.TableBase.ShowFindWindow(new DbObject.OfficesTable.DataFind(), param, System.Windows.Window.GetWindow(this));
			if (nRow != null) {
				// Each office may be linked to only one key. The count includes the current row
				// too, so picking the office the row already holds is also refused.
				if(GVar.Db.GetRowCount("kb_baroerp_office_key", "ocode = " + nRow["code"]?.ToString()) == 0) {
					this.dataGrid_KbBaroErp.View.ActiveEditor.EditValue = nRow["comp_name"];
					this.dataGrid_KbBaroErp.SetFocusedRowCellValue("ocode", nRow["code"]);
				} else {
					MessageBox.Show("선택한 사업장은 이미 다른계정과 연결되어 있습니다.\n\n계정과 사업장은 1대1 구조로 매핑입니다.", "확인");
					this.dataGrid_KbBaroErp.View.HideEditor();
					if (this.dataGrid_KbBaroErp.IsEnterKeyPressed) dataGrid_KbBaroErp.StayCurrentCell(e);
				}

			} else {
				this.dataGrid_KbBaroErp.View.HideEditor();
				if (this.dataGrid_KbBaroErp.IsEnterKeyPressed) dataGrid_KbBaroErp.StayCurrentCell(e);
			}
		}
		// 버튼 클릭 시 이벤트
		private void ButtonEditSettings_DefaultButtonClick_KbBaroErp(object sender, RoutedEventArgs e) {
			// The cell-button click is queued on the dispatcher, and the office clearing runs
			// after the click handling finishes.
			Dispatcher.BeginInvoke(new Action(CellButtonClick_KbBaroErp));
		}

		// 버튼 클릭 명령 실행
		private void CellButtonClick_KbBaroErp() {
			// A negative handle means no data row is focused.
			if (this.dataGrid_KbBaroErp.View.FocusedRowHandle < 0) return;	//선택행이 없을시 무시

			int handle = this.dataGrid_KbBaroErp.View.FocusedRowHandle;

			// The focused row handle is resolved through the grid, so sorting and filtering do
			// not affect which DataTable row is used.
			DataRow row = (this.dataGrid_KbBaroErp.GetRow(handle) as DataRowView).Row;
			// Blank rows and rows without an office are ignored.
			if (row["code"].ToString() == "-1") return;	//새로추가하는 행은 무시

			if (row["ocode"].ToString() == "") return;	//사업장이 없어도 무시

			if(MessageBox.Show("정말 해당계정과 연결된 사업장을 삭제하시겠습니까?", "사업장삭제", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;

			// The office is cleared in both the display and the key column, and the cleared values
			// are accepted before the row is saved.
			row["oname"] = "";
			row["ocode"] = DBNull.Value;

			row.AcceptChanges();
			SaveKbBaroErpKey(row);
			// The flag makes the next oname validation, reached after the editor is cleared,
			// return without opening the office search.
			m_OfficeNoFindYn = true;
			this.dataGrid_KbBaroErp.View.ActiveEditor.EditValue = "";
		}

		private void dataview_KbBaroErp_PreviewKeyDown(object sender, KeyEventArgs e) {
			if (e.Key != Key.Return) return;
			if (new string[] { "oname" }.Contains(this.dataGrid_KbBaroErp.CurrentColumn.FieldName) == false) return;

			string sCurText = string.Empty;
			if (this.dataGrid_KbBaroErp.GetFocusedValue() != null) sCurText = this.dataGrid_KbBaroErp.GetFocusedValue().ToString();

			string sEdtText = string.Empty;
			if (this.dataGrid_KbBaroErp.View.ActiveEditor != null && this.dataGrid_KbBaroErp.View.ActiveEditor.EditValue != null) sEdtText = this.dataGrid_KbBaroErp.View.ActiveEditor.EditValue.ToString();

			// As in the talk-channel grid: with the stored and editor text both empty, the editor
			// value is assigned 1 and then empty.
			if (sCurText == string.Empty && sEdtText == string.Empty) {
				if (this.dataGrid_KbBaroErp.View.ActiveEditor != null) {
					this.dataGrid_KbBaroErp.View.ActiveEditor.EditValue = 1;
					this.dataGrid_KbBaroErp.View.ActiveEditor.EditValue = string.Empty;
				}
			}
			return;
		}

		private bool SaveKbBaroErpKey(DataRow _nRow) {

			// A code above 0 means update; otherwise the row is inserted.
			bool isEdit = (int)_nRow["code"] > 0;

			string origPwd = _nRow["bank_login_pwd"].ToString();
			// The row holds the encrypted password only for the database call. The plain text is
			// put back afterwards on both outcomes.
			_nRow["bank_login_pwd"] = Crypto.EncryptAES128(origPwd, GVar.CRYPT_KEY);
			bool result = false;

			if (isEdit) {
				result = this.m_dbObjectKbBaroErp.UpdateRow(_nRow, true);
			} else {
				result = this.m_dbObjectKbBaroErp.InsertRow(_nRow, true);
			}

			if (!result) {
				// The plain text is restored before RejectChanges, which then returns the row to
				// its last accepted values.
				_nRow["bank_login_pwd"] = origPwd;
				_nRow.RejectChanges();
				return false;
			} else {
				_nRow["bank_login_pwd"] = origPwd;
				// Accepting keeps the plain-text password as the row's unmodified value.
				_nRow.AcceptChanges();
				// After an insert the former blank row is now a saved row, so a new blank row is
				// appended.
				if (!isEdit) {
					AddNewRow_KbBaroErp();
				}
			}
			return true;
		}

		private void dataview_KbBaroErp_GotFocus(object sender, RoutedEventArgs e) {
			// The editor opens only when the table has at least one row and no editor is already
			// active.
			if (this.m_dtTableKbBaroErp != null && this.m_dtTableKbBaroErp.Rows.Count >= 1 && this.dataview_KbBaroErp.ActiveEditor == null) this.dataview_KbBaroErp.ShowEditor();
		}

		private void dataview_KbBaroErp_ShownEditor(object sender, EditorEventArgs e) {
			// SelectAll is queued so it runs after the editor is shown, for every column.
			Dispatcher.BeginInvoke(new Action(() => {
				e.Editor.SelectAll();
			}));
		}

		private void ShowEditor_KbBaroErp() {
			// The timer fires once: the handler stops it on the first tick. The Tick handler is
			// attached after Start, which still comes before any tick, because ticks are raised on
			// this same dispatcher thread.
			DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
			timer.Start();
			timer.Tick += (sender2, args) => {
				timer.Stop();

				if (this.dataview_KbBaroErp.ActiveEditor == null) this.dataview_KbBaroErp.ShowEditor();
			};
		}
		#endregion ===== 국민은행 바로ERP KEY값(KbBaroErpOfficeKeyTable) 기능 메소드 =====
	}
}
