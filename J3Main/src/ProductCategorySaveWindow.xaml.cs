/*
 * A WPF dialog that adds or edits one product_category row. Window_Loaded loads the row selected
 * by Code twice, into m_dtTable and m_dtTable_temp. In ADDNEW mode it also requests a new row in
 * each table, and RefreshData then copies the row into the controls. Saving runs in this order:
 * Insert_text (ADDNEW only) works out code2 and the parent names, AssignData copies the controls
 * into the row, IsValid checks it, and DbInsert or DbUpdate writes it. A "continue save" flag kept
 * in the user config decides whether the window stays open after an insert.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.Modules;
using J3Main.DbObject;

namespace J3Main
{
	public partial class ProductCategorySaveWindow : Window
	{
		// 상수
		private const int CODE_MAX_LENGTH = 4;

		// 멤버 변수
		private ProductCategoryTable m_dbObject;
		private DataTable m_dtTable;
		/// <summary>
		/// Loaded by the same query as m_dtTable, but AssignData writes only name and remarks into
		/// it, so Window_Closing's unsaved-changes check reacts to those two fields alone.
		/// </summary>
		private DataTable m_dtTable_temp;
		/// <summary>
		/// Set true after an insert made with continue-save on, and false on the insert path that
		/// closes the window; btnClose_Click reads it to report success to the caller.
		/// </summary>
		private bool C_Save_type;
		private IConfigManager m_cfgForm;
		private SaveMode m_saveMode;  //현재 모드 - ADDNEW, EDIT

		// 프로퍼티
		public string Code { get; set; }


		// 생성자
		public ProductCategorySaveWindow(SaveMode _saveMode)
		{
			InitializeComponent();

			m_saveMode = _saveMode;
			m_dbObject = new ProductCategoryTable(GVar.Db);
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name);

			// "-1" still parses as a long in LoadDataTable, so the query runs; in EDIT mode, a
			// Code that matches no row makes the load fail and the window close.
			this.Code = "-1";
			this.C_Save_type = false;
		}


		// 윈도우 로딩 완료
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if (!GMod.WindowLoadedCommon(this, m_cfgForm))
			{
				this.Close();
				return;
			}

			txtCategoryName.MaxLength         = 50;
			txtRemark.MaxLength               = 100;

			// Must run before the mode switch, because GetNewRow below works on the tables that
			// this call fills.
			if (!LoadDataTable(this.Code))
			{
				Close();
				return;
			}

			switch (m_saveMode)
			{
				case SaveMode.ADDNEW:
					this.Title += J3Main.Properties.Resources.Str04012;
					this.Product_Category_Mast.Visibility = Visibility.Collapsed;
					this.Product_Category_Det.Visibility = Visibility.Visible;
					this.chkContinueSave.Visibility = Visibility.Visible;

					// RefreshData and AssignData read Rows[0] of both tables, and ADDNEW does not
					// require a stored row, so these calls must provide that row.
					m_dbObject.GetNewRow(m_dtTable);
					m_dbObject.GetNewRow(m_dtTable_temp);
					break;
				case SaveMode.EDIT:
					this.Title += J3Main.Properties.Resources.Str04013;
					this.Product_Category_Mast.Visibility = Visibility.Visible;
					break;
			}


			if (!RefreshData())
			{
				Close();
				return;
			}

			this.txtCategoryName.Focus();

			// 계속입력 여부.
			if (m_cfgForm.GetValue("chkContinueSave", false.ToString()) == false.ToString())
			{
				this.chkContinueSave.IsChecked = false;
			}
			else
			{
				this.chkContinueSave.IsChecked = true;
			}

			// In ADDNEW mode RefreshData does not write txtLv, so lv is whatever text the control
			// already holds.
			var lv = txtLv.Text;
			
			if (GVar.ConfigDB.AddonGarmelin && lv == "0")
			{
				chkCustRateYn.Visibility = Visibility.Visible;
			}

			if (GVar.ConfigDB.AddonWeblink && lv == "0")
            {
				chkOrdnouseyn.Visibility = Visibility.Visible;
				labOrdlineup.Visibility  = Visibility.Visible;
				txtOrdineup.Visibility   = Visibility.Visible;
			}

			// The sort panel is shown only for level 2 categories.
			if (lv == "2")
			{
                dpSort.Visibility           = Visibility.Visible;
            }

		}

		/// <summary>
		/// 윈도우 닫히는 중
		/// </summary>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The prompt appears only when the dialog was not accepted and a row is loaded;
			// AssignData first pushes the current name and remarks into the temp row so that its
			// RowState can show whether they changed.
			if (DialogResult != true && m_dtTable != null && m_dtTable.Rows.Count > 0)
			{
				// 변경사항 확인
				if (
					AssignData()
					&& m_dtTable_temp.Rows[0].RowState == DataRowState.Modified
					&& MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011) == System.Windows.MessageBoxResult.No
				)
				{
					// Answering No keeps the window open; Yes falls through to the common closing
					// step.
					e.Cancel = true;
					return;
				}
			}
			GMod.WindowClosingCommon(this, m_cfgForm);
		}

		/// <summary>
		/// 프리뷰 키 다운
		/// </summary>
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// F2 with no modifier keys runs the same path as clicking Save.
			if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				//저장
				ControlsUtil.PerformClick(this.btnSave);
				e.Handled = true;
				return;
			}
		}

		/// <summary>
		/// 컨텐츠 랜더링 완료.
		/// </summary>
		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// The permission check uses the category management window's name, and the window
			// closes if input rights are missing.
			if (!GVar.Auth.CheckAuth("ProductCategoryManageWindow", AuthorityType.INPUT, false, true, true))
			{
				Close();
				return;
			}
		}

		// 데이터를 변경해야 하면 원본 DataRow의 참조를 없애고 바꾸어 주어야 합니다.
		private bool LoadDataTable(string _code)
		{
			long code;
			// The code is parsed as a number before it is concatenated into the SQL, so
			// non-numeric text fails the load.
			if (!long.TryParse(_code, out code)) return false;

			// cate_path is empty for level 0, cate1_name for level 1, and "cate1 > cate2"
			// otherwise; code2 is cut into three 3-character parts, so "001002003" gives "001",
			// "002" and "003".
			string strSql = " select a.*, ";
			strSql += " case a.lv when 0 then ";
			strSql += " '' ";
			strSql += " when 1 then ";
			strSql += " a.cate1_name ";
			strSql += " else  ";
			strSql += " concat(a.cate1_name ,' > ',a.cate2_name)  ";
			strSql += " end as cate_path,  ";
			strSql += " left(code2,3) as selfcode0, ";
			strSql += " mid(code2,4,3) as selfcode1, ";
			strSql += " right(code2,3) as selfcode2, ";
			strSql += " b.name AS data_updater_name, c.name AS data_creator_name ";

			// custpriceyn is selected only with this addon, matching the addon check in
			// RefreshData that reads it.
			if (GVar.ConfigDB.AddonGarmelin)
            {
				strSql += " , a.custpriceyn";
            }

			strSql += " from ((product_category a  ";
			// Both joins are inner joins, so a row whose creator or updater has no employees
			// record is not returned.
			strSql += " inner join employees b on a.data_updater=b.code) ";
			strSql += " inner join employees c on a.data_creator=c.code) ";
			strSql += " where a.code = " + code;

			m_dtTable = GVar.Db.GetDataTable(strSql);
			// A second, separate fetch gives an independent copy, so edits to m_dtTable do not
			// affect the comparison row.
			m_dtTable_temp = GVar.Db.GetDataTable(strSql);

			// A null result fails here, and so does an empty table in edit mode; for a new record
			// the row that RefreshData reads is added in Window_Loaded.
			if (m_dtTable == null) return false;
			if (m_saveMode == SaveMode.EDIT && m_dtTable.Rows.Count == 0) return false;

			return true;
		}

		/// <summary>
		/// 폼 객체에 테이블의 데이터를 표시합니다.
		/// </summary>
		private bool RefreshData()
		{
			// Window_Loaded only calls this after LoadDataTable and, in ADDNEW, GetNewRow, so
			// Rows[0] is expected to exist.
			DataRow dr = m_dtTable.Rows[0];

			txtNamePath.Text                     = dr["cate_path"].ToString();

			txtCode0.Text                        = dr["selfcode0"].ToString();
			txtCode1.Text                        = dr["selfcode1"].ToString();
			txtCode2.Text                        = dr["selfcode2"].ToString();
			txtCategoryName.Text                 = dr["name"].ToString();
			txtRemark.Text                       = dr["remarks"].ToString();

			if (GVar.ConfigDB.AddonGarmelin)
            {
				// The cast requires a non-null boolean in the column.
				this.chkCustRateYn.IsChecked     = (bool)dr["custpriceyn"];
			}

			if (GVar.ConfigDB.AddonWeblink)
			{
				this.chkOrdnouseyn.IsChecked     = (bool)dr["ordnouseyn"];
				this.txtOrdineup.Text            = dr["ordlineup"].ToString();
			}

			txtSort.Text                         = dr["sort"].ToString();

			// In ADDNEW mode the level, parent and category name boxes keep their current
			// contents; Insert_text fills the names at save time.
			if (m_saveMode != SaveMode.ADDNEW)
			{
				txtLv.Text                       = dr["lv"].ToString();
				txtParent_code.Text              = dr["parent_code"].ToString();
				txtCate1_name.Text               = dr["cate1_name"].ToString();
				txtCate2_name.Text               = dr["cate2_name"].ToString();

				this.txtDataCreated.Text         = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_created"]);
				this.txtDataCreatorName.Text     = dr["data_creator_name"].ToString();
				this.txtDataCreator.Text         = string.Format(" ({0})", dr["data_creator"]);
				this.txtDataUpdated.Text         = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_updated"]);
				this.txtDataUpdaterName.Text     = dr["data_updater_name"].ToString();
				this.txtDataUpdater.Text         = string.Format(" ({0})", dr["data_updater"]);
			}

            return true;
		}

		private bool DbInsert()
		{
			// A new row gets the logged-in user as both creator and updater; the name columns are
			// set too, so the row matches the joined columns of the query.
			m_dtTable.Rows[0]["data_creator"]      = GVar.LoginUser.UserCode;
			m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
			m_dtTable.Rows[0]["data_updater"]      = GVar.LoginUser.UserCode;
			m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

			if (!m_dbObject.InsertRow(m_dtTable.Rows[0], true))
			{
				return false;
			}

			// Code is read back from the row after InsertRow, so callers see whatever code value
			// the row holds once the insert is done.
			this.Code = m_dtTable.Rows[0]["code"].ToString();

			return true;
		}

		private bool DbUpdate()
		{
			// An update changes only the updater; the creator fields are left as they were loaded.
			m_dtTable.Rows[0]["data_updater"]      = GVar.LoginUser.UserCode;
			m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

			return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			// DialogResult is set true only in ADDNEW mode, with continue-save on and at least one
			// such save done; otherwise this handler leaves it alone.
			if (this.m_cfgForm.GetValue("chkContinueSave", false.ToString()) == true.ToString()
				&& this.m_saveMode == SaveMode.ADDNEW
				&& this.C_Save_type == true)
			{
				this.DialogResult = true;
			}
		}

		/// <summary>
		/// 폼의 객체에서 테이블로 데이터 이동
		/// </summary>
		private bool AssignData()
		{
			DataRow dr      = m_dtTable.Rows[0];
			DataRow dr_temp = m_dtTable_temp.Rows[0];

			// Only a new row takes its code from txtCode: empty text stores DBNull, and
			// non-numeric text makes int.Parse throw.
			if (m_saveMode == SaveMode.ADDNEW)
			{
				//코드
				if (txtCode.Text == string.Empty)
					TableBase.ChangedAssign(dr, "code", DBNull.Value);
				else
					TableBase.ChangedAssign(dr, "code", int.Parse(txtCode.Text));
			}

			// In ADDNEW mode this text was just filled by Insert_text; an empty result from there
			// is stored as empty text.
			TableBase.ChangedAssign(dr, "code2", txtCode2_Total.Text);

			// With an empty parent box, parent_code keeps its loaded value.
			if (txtParent_code.Text != string.Empty)
				TableBase.ChangedAssign(dr, "parent_code", int.Parse(txtParent_code.Text));
			TableBase.ChangedAssign(dr, "cate1_name", txtCate1_name.Text);
			TableBase.ChangedAssign(dr, "cate2_name", txtCate2_name.Text);
			// int.Parse throws if txtLv is empty or not a number.
			TableBase.ChangedAssign(dr, "lv", int.Parse(txtLv.Text));
			TableBase.ChangedAssign(dr, "name", txtCategoryName.Text);
			TableBase.ChangedAssign(dr, "remarks", txtRemark.Text);

			// The temp row receives only these two fields, so they alone drive the close prompt.
			TableBase.ChangedAssign(dr_temp, "name", txtCategoryName.Text);
			TableBase.ChangedAssign(dr_temp, "remarks", txtRemark.Text);

			if (GVar.ConfigDB.AddonGarmelin)
			{
				TableBase.ChangedAssign(dr, "custpriceyn", chkCustRateYn.IsChecked);
			}

			if (GVar.ConfigDB.AddonWeblink)
			{
				TableBase.ChangedAssign(dr, "ordnouseyn", chkOrdnouseyn.IsChecked);
				TableBase.ChangedAssign(dr, "ordlineup", txtOrdineup.Value);
            }

		    TableBase.ChangedAssign(dr, "sort", this.txtSort.Text.Trim());
			return true;
		}

		/// <summary>
		/// 저장 버튼 클릭
		/// </summary>
		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			// Moves focus off any control being edited before its values are read.
			if (!btnSave.IsFocused) btnSave.Focus();

			switch (m_saveMode)
			{
				// 신규 입력
				case SaveMode.ADDNEW:
					// Has to come before AssignData, which reads the code2 and parent name boxes
					// that this call fills.
					if (!Insert_text()) return;
					break;
			}

			if (!this.AssignData())
				return;

			// 11. 유효성 검사
			if (!IsValid())
				return;

			// 12. DB 삽입/수정
			bool fault = true;
			// fault starts as true, so a mode matching neither case is reported as a failed save.
			switch (m_saveMode)
			{
				case SaveMode.ADDNEW:
					fault = !DbInsert();
					break;
				case SaveMode.EDIT:
					fault = !DbUpdate();
					break;
			}

			if (fault)
			{
				MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
				return;
			}

			// 13. 신규입력 - 계속 저장
			if (this.m_saveMode == SaveMode.ADDNEW)
			{
				if (this.m_cfgForm.GetValue("chkContinueSave", false.ToString()) == false.ToString())
				{
					this.C_Save_type = false;
					DialogResult = true;
					return;
				}

				// 신규 입력 - 계속 저장
				else
				{
					// With continue-save on, the window stays open after a success message, and
					// only name and remarks are cleared for the next entry.
					FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this);

					this.txtCategoryName.Text = "";
					this.txtRemark.Text = "";

					this.txtCategoryName.Focus();

					this.C_Save_type = true;
					return;
				}
			}

			// 수정 시
			else
			{
				DialogResult = true;
			}
		}

		/// <summary>
		/// IsValidInput()에서 지나치지 못한 유효성 검사를 수행합니다.
		/// </summary>
		private bool IsValid()
		{
			// On failure, the table object's last error message is shown and the control mapped to
			// its failing field name gets focus.
			if (!m_dbObject.IsValidInput(this.m_saveMode, m_dtTable.Rows[0]))
			{
				if (m_dbObject.LastInvalidErrMessage != string.Empty)
					MessageBox.Show(m_dbObject.LastInvalidErrMessage);

				//필드에 해당하는 컨트롤 포커스
				Control ctrl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
				if (ctrl != null && ctrl.Focusable)
					ctrl.Focus();

				return false;
			}

			return true;
		}

		private bool Insert_text()
		{
			string Lv_Select;
			string Parent_Code_Select;
			DbDataReader dr = null;
			long parentCode;

			Lv_Select          = txtLv.Text;
			// A parent code that is not numeric becomes the literal NULL in the SQL, so the parent
			// lookups find no row.
			Parent_Code_Select = long.TryParse(txtParent_code.Text, out parentCode) ? parentCode.ToString() : "NULL";

			if (Lv_Select == "0")
			{
				// Takes the first three characters of every code2, adds one to the largest, pads
				// to three digits and appends six zeros; for example, a largest prefix of "004"
				// gives "005000000".
				string sqlInsert = " select concat(lpad(max(a.code2) + 1,3,0),'000000') as new_code2 from (";
				sqlInsert       += " select left(code2,3) as code2 from product_category";
				sqlInsert       += " group by left(code2,3)) as a";
				if (GVar.Db.ExecuteReader(sqlInsert, out dr, true))
				{
					if (dr.Read())
					{
						txtCode2_Total.Text = dr["new_code2"] == DBNull.Value ? string.Empty : dr["new_code2"].ToString();
					}
					dr.Close();
				}
			}
			else if (Lv_Select == "1")
			{
				// Within the parent's three-character prefix, increments the largest middle part;
				// prefix "005" with largest middle "002" gives "005003000". The second query reads
				// the parent's name into cate1_name.
				string sqlInsert = " select concat(MAX(left(code2,3)), lpad(max(mid(code2,4,3)) + 1,3,0),'000') as new_code2 from product_category";
				sqlInsert       += " where ";
				sqlInsert       += " code2 like concat((select ";
				sqlInsert       += " left(code2,3) from product_category ";
				sqlInsert       += " where ";
				sqlInsert       += " code = " + Parent_Code_Select;
				sqlInsert       += "),'%') ";
				sqlInsert       += " group by left(code2,3) ";

				string sqlSelect = " select name from product_category";
				sqlSelect       += " where ";
				sqlSelect       += " code = " + Parent_Code_Select;

				if (GVar.Db.ExecuteReader(sqlInsert, out dr, false))
				{
					if (dr.Read())
					{
						txtCode2_Total.Text = dr["new_code2"] == DBNull.Value ? string.Empty : dr["new_code2"].ToString();
					}
					dr.Close();
				}
				if (GVar.Db.ExecuteReader(sqlSelect, out dr, true))
				{
					if (dr.Read())
					{
						txtCate1_name.Text = dr["name"] == DBNull.Value ? string.Empty : dr["name"].ToString();
					}
					dr.Close();
				}
			}
			else if (Lv_Select == "2")
			{
				// Within the parent's six-character prefix, increments the largest last part;
				// "005003" with largest "007" gives "005003008". The second query returns the
				// grandparent's name as name1 and the parent's name as name2.
				string sqlInsert = " select concat(MAX(left(code2,6)), lpad(max(right(code2,3)) + 1,3,0)) as new_code2 from product_category";
				sqlInsert       += " where ";
				sqlInsert       += " code2 like concat((select ";
				sqlInsert       += " left(code2,6) from product_category ";
				sqlInsert       += " where ";
				sqlInsert       += " code = " + Parent_Code_Select;
				sqlInsert       += "),'%') ";
				sqlInsert       += " group by left(code2,6) ";

				string sqlSelect = " select a.name as name1, b.name2 as name2 from product_category as a,";
				sqlSelect       += " (select name as name2, parent_code from product_category where ";
				sqlSelect       += " code = " + Parent_Code_Select;
				sqlSelect       += ") as b ";
				sqlSelect       += " where a.code = b.parent_code";

				if (GVar.Db.ExecuteReader(sqlInsert, out dr, false))
				{
					if (dr.Read())
					{
						txtCode2_Total.Text = dr["new_code2"] == DBNull.Value ? string.Empty : dr["new_code2"].ToString();
					}
					dr.Close();
				}
				if (GVar.Db.ExecuteReader(sqlSelect, out dr, true))
				{
					if (dr.Read())
					{
						txtCate1_name.Text = dr["name1"] == DBNull.Value ? string.Empty : dr["name1"].ToString();
						txtCate2_name.Text = dr["name2"] == DBNull.Value ? string.Empty : dr["name2"].ToString();
					}
					dr.Close();
				}
			}
			if (dr != null)
			{
				dr.Close();
			}

			return true;
		}

		/// <summary>
		/// Saved immediately, so Window_Loaded, btnSave_Click and btnClose_Click all read the same
		/// stored text.
		/// </summary>
		private void chkContinueSave_Click(object sender, RoutedEventArgs e)
		{
			// 계속입력 여부는 일반 Flag
			m_cfgForm.SetValue("chkContinueSave", this.chkContinueSave.IsChecked.ToString());
		}
	}
}
