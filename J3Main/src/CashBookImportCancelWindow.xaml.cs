/*
 * Lets the user pick an import log file for a chosen date and delete the cash book records listed
 * in it. The log files live in a folder under the working directory, and FillList shows those
 * whose names contain the selected date, both on first render and whenever the date changes.
 * DataDelete reads the selected file, with one "key;value" line per record, and collects the keys
 * in m_dtCancel. After the user confirms, it deletes each record that still exists and is dated
 * after the last closing date. It then removes the log file and reports how many records were
 * deleted and how many were skipped as closed.
 */
using MjLib;
using MjWpfForms;
using System;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.Modules;
using System.Windows.Controls;
using System.Linq;

namespace J3Main
{
	/// <summary>
	/// CashBookImportCancelWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class CashBookImportCancelWindow : Window
	{
		//Config
		private IConfigManager m_cfgForm;
		private IConfigManager m_cfgGrid;

		//DB Object
		private CashBookTable m_dbObject;

		//변수
		private DataTable m_dtCancel;
		private string path;

		public CashBookImportCancelWindow()
		{
			InitializeComponent();

			//로딩
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
			m_cfgGrid = GMod.GetUserGridConfig(this.GetType().Name);

			//db object 생성
			m_dbObject = new CashBookTable(GVar.Db);

			// Empty table with the cash book schema, reused as a scratch list of keys and cleared
			// at the start of each DataDelete.
			m_dtCancel = m_dbObject.GetEmptyDataTable();

			Title = Properties.Resources.Str14059 + " " + Properties.Resources.Str00488;
			// Built from the current working directory, so the folder moves if the process starts
			// elsewhere.
			path = Directory.GetCurrentDirectory() + "\\" + "DBS" + "\\" + "엑셀가져오기_로그";
		}

		#region ...................Window Event....................	
		//-----------------------------------------------------------------------
		// <summary>
		//     Window load시 호출 됩니다 </summary>
		// <param name="">
		//     * sender :            
		// </param>
		// <history>
		// </history>
		//-----------------------------------------------------------------------
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// If the shared load routine fails, the window closes at once.
			if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
			{
				this.Close();
				return;
			}

		}

		//-----------------------------------------------------------------------
		// <summary>
		//     Window unload시 호출 됩니다 </summary>
		// <param name="">
		//     * sender :            
		// </param>
		// <history>
		// </history>
		//-----------------------------------------------------------------------
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			GMod.WindowClosingCommon(this, m_cfgForm);
		}

		//-----------------------------------------------------------------------
		// <summary>
		//     Window Key Down event </summary>
		// <param name="">
		//     * sender :            
		// </param>
		// <history>            
		// </history>
		//-----------------------------------------------------------------------
		private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// F4 with no modifier acts as the delete button, and the key is marked handled so it
			// goes no further.
			if (e.Key == Key.F4 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				//삭제
				ControlsUtil.PerformClick(btnDel);
				e.Handled = true;
			}
		}

		//-----------------------------------------------------------------------
		// <summary>
		///    List에 아이템을 넣어줌</summary>
		// <param name="">             
		//     
		// </param>
		// <history>
		// </history>
		//-----------------------------------------------------------------------
		private void FillList()
		{
			// The list is rebuilt from disk each time, so it always matches the files currently in
			// the folder.
			lstList.Items.Clear();

			string strName = string.Empty;

			//폴더없으면 생성
			if (Directory.Exists(path) == false)
				Directory.CreateDirectory(path);

			string[] arrFile = Directory.GetFiles(path, Properties.Resources.Str01277 + "_*.log");
			for (int i = 0; i < arrFile.Length; i++)
			{
				strName = Path.GetFileName(arrFile[i]);
				// Only files whose names contain the selected date as six digits (two each for
				// year, month and day) are listed.
				if (strName.Contains(dtpDate.DateTime.ToString("yyMMdd")))
				{
					if (lstList.Items.Contains(strName) == false)
						lstList.Items.Add(strName);
				}
			}
		}
		#endregion

		#region ...................Control Event....................
		//-----------------------------------------------------------------------
		// <summary>
		//     Window load시 호출 됩니다</summary>
		// <param name="">
		//     * sender :            
		// </param>
		// <history>
		// </history>
		//-----------------------------------------------------------------------
		private void Window_ContentRendered(object sender, EventArgs e)
		{
			FillList();
		}

		//-----------------------------------------------------------------------
		// <summary>
		///     날짜 변경시 호출 됩니다.</summary>
		// <param name="">
		//     * sender :
		// </param>
		// <history>
		// </history>
		//-----------------------------------------------------------------------
		private void dtpDate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
		{
			FillList();
		}

		//-----------------------------------------------------------------------
		// <summary>
		///     삭제 버튼 클릭시 호출 됩니다.</summary>
		// <param name="">
		//     * sender :            
		// </param>
		// <history>
		// </history>
		//-----------------------------------------------------------------------
		private void btnDel_Click(object sender, RoutedEventArgs e)
		{
			this.Cursor = Cursors.Wait;
			//삭제
			DataDelete();
			this.Cursor = Cursors.Arrow;
		}
		#endregion

		#region ...................Function & 이벤트 연관 Method....................
		//-----------------------------------------------------------------------
		// <summary>
		///     삭제 버튼 클릭시 호출 됩니다.</summary>
		// <param name="">             
		//     
		// </param>
		// <history>
		// </history>
		//-----------------------------------------------------------------------
		private void DataDelete()
		{
			ProgressDialog p = null;

			try
			{
				if (lstList.SelectedItem == null || lstList.Items.Count == 0 || lstList.SelectedItem.ToString() == string.Empty)
					throw new Exception(Properties.Resources.Str04739);

				// A date equal to the last closing date also counts as closed, since Compare
				// returns 0.
				if (DateTime.Compare(dtpDate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
					throw new Exception(Properties.Resources.MSG_DATA_CLOSED);

				string path1 = path + "\\" + lstList.SelectedItem.ToString();
				string[] arrList = File.ReadAllLines(path1);
				int iKeyValue = 0;
				double iTotal = 0;

				m_dtCancel.Clear();
				DataRow drCancel;
				for (int i = 0; i < arrList.Length; i++)
				{
					// Every line must split on ';' into exactly two parts, and the first part must
					// be an integer. For example, "123;x" gives key 123. One malformed line aborts
					// the whole run before anything is deleted.
					string[] keyList = arrList[i].Split(';');

					if (keyList.Length != 2)
						throw new Exception(Properties.Resources.Str04616);

					if (int.TryParse(keyList[0], out iKeyValue) == false)
						throw new Exception(Properties.Resources.Str04616);

					drCancel = m_dbObject.GetNewRow(m_dtCancel);
					TableBase.ChangedAssign(drCancel, m_dbObject.KeyField, iKeyValue);
				}

				// The row count serves as both the progress maximum and the loop bound.
				iTotal = m_dtCancel.Rows.Count;
				if (iTotal == 0)
					throw new Exception(Properties.Resources.Str08302);

				// Declining throws an empty message, which the catch block shows nothing for, so
				// the run stops silently.
				if (MsgBox.ShowYesNo(Properties.Resources.Str04405) != MessageBoxResult.Yes)
					throw new Exception("");

				p = new ProgressDialog();
				p.Show(this, Properties.Resources.Str04610, iTotal);

				int iDeleted = 0;
				int iClosed = 0;
				for (int i = 0; i < iTotal; i++)
				{
					p.Increase();
					drCancel = m_dtCancel.Rows[i];
					iKeyValue = GMod.ConvertToInt(drCancel[m_dbObject.KeyField]);
					// The record is fetched again from the database. A null result means it is
					// already gone, and it is skipped without being counted.
					drCancel = m_dbObject.GetDataRow(iKeyValue.ToString());
					if (drCancel != null)
					{
						// Each record is checked against its own sdate. Records in the closed
						// period are counted separately and left in place.
						if (DateTime.Compare(DateTime.Parse(drCancel["sdate"].ToString()), GVar.ConfigDB.LastClosingDate) <= 0)
						{
							iClosed++;
							continue;
						}

						// A failed check throws and stops the loop. Rows deleted before it stay
						// deleted, and the log file is kept because file removal happens only
						// after the loop.
						if (m_dbObject.IsValidDelete(iKeyValue.ToString()) == false)
						{
							if (m_dbObject.LastInvalidErrMessage != string.Empty)
								throw new Exception(m_dbObject.LastInvalidErrMessage);

							throw new Exception(Properties.Resources.Str03985);
						}

						m_dbObject.DeleteRow(iKeyValue.ToString(), true);
						iDeleted++;
					}
				}

				p.Close();

				//파일 삭제 
				if (File.Exists(path1))
				{
					File.Delete(path1);
					lstList.Items.RemoveAt(lstList.SelectedIndex);
				}

				// The skipped-as-closed count is added on a second line only when at least one
				// record was skipped.
				if (iClosed == 0)
					MsgBox.ShowInformation(iDeleted.ToString() + Properties.Resources.Str04473, GMod.GetApplicationProductName());
				else
					MsgBox.ShowInformation(iDeleted.ToString() + Properties.Resources.Str04473 + "\n" + iClosed.ToString() + Properties.Resources.Str14063, GMod.GetApplicationProductName());
			}
			catch (Exception ex)
			{
				// The progress dialog may already be open if the failure happened inside the
				// delete loop.
				if (p != null)
					p.Close();

				// Empty messages are suppressed, which covers the user cancelling at the
				// confirmation prompt.
				if (string.IsNullOrEmpty(ex.Message) == false)
					MsgBox.ShowInformation(ex.Message, "");
			}
		}
		#endregion
	}
}
