/*
 * A dialog that adds or edits one product_package_type row. The constructor fixes the mode; Loaded
 * loads the row for Code and copies it into the text boxes, and ContentRendered then closes the
 * window if the user lacks input authority. Saving copies the boxes back into the row
 * (AssignData), checks the row (IsValid), then inserts or updates it through the table object. It
 * then reports Code to CallerHandler and either closes with DialogResult true or resets for
 * another entry. Code must be set before the window loads; in add mode Rows[0] is the row made by
 * GetNewRow.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjWpfForms;

namespace J3Main
{
	/// <summary>
	/// ProductPackageTypeSaveWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class ProductPackageTypeSaveWindow : Window
	{
		/// <summary>
		/// Table object that supplies new rows, input validation and the insert/update for
		/// product_package_type.
		/// </summary>
		private DbObject.ProductPackageTypeTable m_dbObject;
		/// <summary>
		/// Holds the single row being edited; every method works on Rows[0], and LoadDataTable
		/// replaces the whole table.
		/// </summary>
		private DataTable m_dtTable;
		/// <summary>
		/// Per-form user settings, keyed by the class name; they hold the continuous-save choice
		/// and are passed to the common load and closing helpers.
		/// </summary>
		private IConfigManager m_cfgForm;
		private SaveMode m_saveMode;

		private const int CODE_MAX_LENGTH = 4;

		/// <summary>
		/// Set by the caller before showing; "-1" is the unsaved default, and after an insert it
		/// holds the stored code.
		/// </summary>
		public string Code { get; set; }
		/// <summary>
		/// Only reveals the continuous-save box in ADDNEW mode.
		/// </summary>
		public bool IsShowContinue { private get; set; }

		/// <summary>
		/// Called after every successful save, so with continuous entry it fires once per saved
		/// row.
		/// </summary>
		public SaveWindowDelegate CallerHandler { private get; set; }

		public ProductPackageTypeSaveWindow(SaveMode _saveMode)
		{
			InitializeComponent();
			m_saveMode = _saveMode;

			m_dbObject = new DbObject.ProductPackageTypeTable(GVar.Db);
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			Code = "-1";
		}

		/// <summary>
		/// Initialization : Load event handler
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Loaded runs before ContentRendered, so a failed load closes the window before the
			// authority check.
			if (!InitControls())
			{
				this.Close();
				return;
			}
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// 인가되지 않은 사용자의 접근 차단
			if (!GVar.Auth.CheckAuth("ProductPackageTypeManageWindow", DbObject.AuthorityType.INPUT, false, true, true))
			{
				this.Close();
				return;
			}
		}

		/// <summary>
		/// 저장 하지 않았을 때 사용자에게 확인창 출력
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The prompt appears only if the dialog was not saved, a row exists, the boxes copy
			// into it without a code parse error, and the row is Modified. Answering No cancels
			// the close; a failed parse skips the prompt.
			if ((DialogResult != true)
				&& m_dtTable != null && m_dtTable.Rows.Count > 0
				&& AssignData()
				&& m_dtTable.Rows[0].RowState == DataRowState.Modified
				&& MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No )
			{
				e.Cancel = true;
				return;
			}

			// Runs for every close that is not cancelled, including the one caused by DialogResult
			// = true.
			GMod.WindowClosingCommon(this, m_cfgForm);
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// F2 Key를 누르면 Save 기능 작동
			if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				Modules.ControlsUtil.PerformClick(btnSave);
				e.Handled = true;
			}
		}

		private void chkCodeAuto_Click(object sender, RoutedEventArgs e)
		{
			// When checked, the box is read-only and cleared, so AssignData stores DBNull for code
			// and IsValid skips the required-code check.
			txtCode.IsReadOnly = chkCodeAuto.IsChecked.GetValueOrDefault();
			if (txtCode.IsReadOnly)
			{
				txtCode.Text = string.Empty;
			}
		}

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			DataSave();
		}

		/// <summary>
		/// 화면 초기화
		/// </summary>
		/// <returns></returns>
		private bool InitControls()
		{
			if (!GMod.WindowLoadedCommon(this, m_cfgForm))
				return false;

			// control setting : Max length
			txtCode.MaxLength = CODE_MAX_LENGTH;
			txtName.MaxLength = 50;
			txtRemarks.MaxLength = 100;

			// Code is parsed inside LoadDataTable; a non-numeric Code fails the load and the
			// window closes.
			if (!LoadDataTable(Code))
			{
				return false;
			}

			switch (m_saveMode)
			{
				case SaveMode.ADDNEW :
					this.Title += Properties.Resources.Str04012;
					// AcceptChanges marks the new row unchanged, so the closing prompt sees
					// Modified only after the user's edits.
					m_dbObject.GetNewRow(m_dtTable);
					m_dtTable.Rows[0].AcceptChanges();
					break;
				case SaveMode.EDIT :
					this.Title += Properties.Resources.Str04013;
					// Code is fixed in edit mode; AssignData writes code only in ADDNEW.
					chkCodeAuto.Visibility = System.Windows.Visibility.Collapsed;
					break;
			}

			if (!RefreshData())
				return false;

			txtName.Focus();

			if (m_saveMode == SaveMode.ADDNEW && IsShowContinue)
			{
				chkContinueSave.Visibility = System.Windows.Visibility.Visible;
				// The setting is stored as bool.ToString(). A missing key defaults to "False" and
				// leaves the box unchecked; a stored "True" checks it.
				if (m_cfgForm.GetValue("chkContinueSave", false.ToString()) == false.ToString())
				{
					chkContinueSave.IsChecked = false;
				}
				else
				{
					chkContinueSave.IsChecked = true;
				}
			}
			else
				chkContinueSave.Visibility = System.Windows.Visibility.Collapsed;

			return true;
		}

		/// <summary>
		/// DataTable 초기화
		/// </summary>
		private bool LoadDataTable(string _code)
		{
			int codeValue;
			// A non-numeric code returns false, which makes InitControls close the window.
			if (!int.TryParse(_code, out codeValue))
			{
				return false;
			}

			string sqlQuery = string.Empty;
			sqlQuery += "SELECT a.*, b.name AS data_updater_name, c.name AS data_creator_name ";
			sqlQuery += " FROM product_package_type AS a";
			sqlQuery += " LEFT JOIN employees AS b ON a.data_updater = b.code ";
			sqlQuery += " LEFT JOIN employees AS c ON a.data_creator = c.code ";

			sqlQuery += " WHERE a.code = " + codeValue;

			m_dtTable = GVar.Db.GetDataTable(sqlQuery, true, false);

			if (m_dtTable == null)
			{
				return false;
			}
			// In ADDNEW an empty result is accepted because a new row is added next; EDIT needs
			// the stored row.
			if (m_saveMode == SaveMode.EDIT && m_dtTable.Rows.Count == 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 자료 결합 : DataRow -> Controls
		/// </summary>
		private bool RefreshData()
		{
			// Assumes a row exists: in EDIT mode LoadDataTable refuses a code that matches no
			// stored type.
			DataRow row = m_dtTable.Rows[0];

			txtCode.Text = row["code"].ToString();
			txtName.Text = row["name"].ToString();
			txtRemarks.Text = row["remarks"].ToString();

			// DataRowState.Added인 경우 Update관련 정보가 없음.
			if (m_saveMode != SaveMode.ADDNEW)
			{
				txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_created"]);
				txtDataCreatorName.Text = row["data_creator_name"].ToString();
				// Shows the employee code in parentheses after the name, e.g. " (12)".
				txtDataCreator.Text = string.Format(" ({0})", row["data_creator"]);
				txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_updated"]);
				txtDataUpdaterName.Text = row["data_updater_name"].ToString();
				txtDataUpdater.Text = string.Format(" ({0})", row["data_updater"]);
			}

			return true;
		}

		/// <summary>
		/// 자료 입력
		/// </summary>
		private void DataSave()
		{
			if (!btnSave.IsFocused)
			{
				btnSave.Focus();
			}

			// AssignData must run first, because IsValid and the table object check the row, not
			// the boxes.
			if (!AssignData())
				return;

			if (!IsValid())
				return;

			bool result = false;

			switch (m_saveMode)
			{
				case SaveMode.ADDNEW :
					result = DbInsert();
					break;
				case SaveMode.EDIT :
					result = DbUpdate();
					break;
			}

			// On failure the window stays open with the entered data intact.
			if (!result)
			{
				MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
				return;
			}

			FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);

			// Receives the code read back after the insert.
			if (CallerHandler != null)
				CallerHandler(Code, m_saveMode);

			// Continuous entry applies only to new rows; otherwise DialogResult = true closes the
			// dialog.
			if (chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW)
				ContinueAddNew();
			else
				DialogResult = true;
		}

		/// <summary>
		/// 연속입력 설정이 체크되어 있을 때,
		/// </summary>
		private void ContinueAddNew()
		{
			// Returns to the unsaved default; the table is reused, not re-queried, so
			// LoadDataTable does not run again.
			Code = "-1";

			// Clearing removes the saved row, so the fresh row from GetNewRow becomes Rows[0].
			m_dtTable.Rows.Clear();
			m_dbObject.GetNewRow(m_dtTable);
			m_dtTable.Rows[0].AcceptChanges();

			if (!RefreshData())
			{
				this.Close();
				return;
			}

			txtName.Focus();
		}


		/// <summary>
		/// 입력창의 내용을 DataRow에 저장
		/// </summary>
		/// <returns></returns>
		private bool AssignData()
		{
			DataRow row = m_dtTable.Rows[0];

			// 신규생성일 때, 코드 입력
			if (m_saveMode == SaveMode.ADDNEW)
			{
				// An empty box, as with auto code, stores DBNull rather than a number.
				if (txtCode.Text == string.Empty)
				{
					DbObject.TableBase.ChangedAssign(row, "code", DBNull.Value);
				}
				else
				{
					// The code box takes up to 4 characters; non-digit text is refused here
					// before IsValid runs.
					int nCode;
					// Input such as "12a" shows a message, focuses the box and returns false,
					// which stops the save or skips the closing prompt.
					if (!int.TryParse(txtCode.Text, out nCode))
					{
						MessageBox.Show(Properties.Resources.Str00270);
						txtCode.Focus();
						return false;
					}
					DbObject.TableBase.ChangedAssign(row, "code", nCode);
				}
			}

			DbObject.TableBase.ChangedAssign(row, "name", txtName.Text);
			DbObject.TableBase.ChangedAssign(row, "remarks", txtRemarks.Text);

			return true;
		}

		/// <summary>
		/// 사용자 입력 값 체크
		/// </summary>
		private bool IsValid()
		{
			// 코드가 지정되지 않으면 입력을 할 수 없음.
			if (m_saveMode == SaveMode.ADDNEW && txtCode.IsReadOnly == false)
			{
				if (Modules.ControlsUtil.IsEmptyControl(txtCode, Properties.Resources.Str00270, true))
					return false;
			}

			// db객체에 입력 조건 확인
			if (!m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]))
			{
				if (m_dbObject.LastInvalidErrMessage != string.Empty)
					MessageBox.Show(m_dbObject.LastInvalidErrMessage);

				Control focusCtrl = Modules.ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
				if (focusCtrl != null && focusCtrl.Focusable)
				{
					focusCtrl.Focus();
				}

				return false;
			}

			return true;
		}

		/// <summary>
		/// DataTable -> DB모듈 이용하여 DB의 자료 변경
		/// </summary>
		/// <returns></returns>
		private bool DbInsert()
		{
			// On insert both creator and updater are the current user; DbUpdate sets only the
			// updater.
			DbObject.TableBase.ChangedAssign(m_dtTable.Rows[0], "data_creator", GVar.LoginUser.UserCode);
			DbObject.TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);

			if (!m_dbObject.InsertRow(m_dtTable.Rows[0], true))
				return false;

			// Whatever InsertRow leaves in the code column becomes Code, so an auto-assigned code
			// reaches CallerHandler.
			Code = m_dtTable.Rows[0]["code"].ToString();

			return true;
		}

		private bool DbUpdate()
		{
			DbObject.TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);
			return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
		}

		private void chkContinueSave_Click(object sender, RoutedEventArgs e)
		{
			// Saved immediately on each click and read back in InitControls the next time the
			// window opens.
			m_cfgForm.SetValue("chkContinueSave", chkContinueSave.IsChecked.ToString());
		}
	}
}
