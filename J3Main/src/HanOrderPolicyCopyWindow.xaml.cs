/*
 * A window for copying one customer's order-policy rows to other customers picked from a grid.
 * Querying lists the customers linked to the login user's office, leaving out the source customer,
 * and applies optional filters for hidden status, name and three category levels. Saving asks for
 * confirmation and then walks the selected customers. For each source row it looks up an existing
 * han_customer_x_product record by customer and product, updating it if found or inserting a new
 * one otherwise. Check_Save_Mode must run before each row is written, because it refills
 * m_dtTable_Save, which the write step then reads.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfForms;
using J3Main.Properties;

namespace J3Main
{
	/// <summary>
	/// HanOrderPolicyCopyWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	[DesignTimeVisible(false)]
	public partial class HanOrderPolicyCopyWindow : Window
	{
		private HanCustomerXProductTable m_dbObject;
		private DataTable m_dtTable;
		/// <summary>
		/// Holds the result of the latest Check_Save_Mode lookup: either the existing record to
		/// update, or an empty table whose schema is used to build a new row.
		/// </summary>
		private DataTable m_dtTable_Save;
		private IConfigManager m_cfgForm;
		private IConfigManager m_cfgGrid;
		/// <summary>
		/// Source policy rows; each must carry pcode, ord_price and ord_qty.
		/// </summary>
		private DataTable m_dtSP;
		/// <summary>
		/// Code of the source customer, kept out of the query results so it cannot be copied onto
		/// itself.
		/// </summary>
		private int m_strPreCode;
		private string m_strPreName;
		private string m_Title_Name;


		public HanOrderPolicyCopyWindow(DataTable _dtTable, string _preName, int _PreCode)
		{
			InitializeComponent();
			m_dtSP = _dtTable;
			m_strPreName = _preName;
			m_strPreCode = _PreCode;
			m_dbObject = new HanCustomerXProductTable(GVar.Db);
			m_cfgForm = GMod.GetUserConfig(GetType().Name);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
			// Used as the authority key checked in Window_ContentRendered.
			m_Title_Name = "HanOrderPolicyManageUC";

			InitControls();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// If the common load step fails, the window closes before the grid is set up.
			if (!GMod.WindowLoadedCommon(this, m_cfgForm))
			{
				Close();
				return;
			}

			InitSpread();

			txtPreName.Content = m_strPreName;

			// The setting is stored as "True"/"False". With the "False" default the box starts
			// unchecked, and any other stored value checks it.
			if (m_cfgForm.GetValue("chkHide", false.ToString()) == false.ToString())
			{
				chkHide.IsChecked = false;
			}
			else
			{
				chkHide.IsChecked = true;
			}
		}

		private void InitSpread()
		{
			dataGrid1.SetMjStyle(m_cfgGrid, this);
		}
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			GMod.WindowClosingCommon(this, m_cfgForm);
			dataGrid1.MjSaveLayout();
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// View permission is checked once the content has rendered; after that, the first
			// query runs by raising the query button's Click.
			if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.VIEW_OR_USE))
			{
				Close();
				return;
			}

			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// F2 saves, F5 queries and Esc closes, but only when no modifier key is held.
			if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				ControlsUtil.PerformClick(btnSave);
				e.Handled = true;
			}
			else if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				ControlsUtil.PerformClick(btnQuery);
				e.Handled = true;
			}
			else if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				ControlsUtil.PerformClick(btnClose);
				e.Handled = true;
			}
		}

		private void InitControls()
		{
			//거래처분류1
			FillComboBoxUtil.Fill(cmbCustCateCode, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str01661);
			FillComboBoxUtil.Fill(cmbCustCate2Code, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str01663);
			FillComboBoxUtil.Fill(cmbCustCate3Code, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str01664);
		}
		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			string strSql = GetSqlSelect();
			string strWhere = string.Empty;

			// Hidden customers are left out unless the checkbox is checked.
			if (chkHide.IsChecked == false)
				strWhere += string.Format(" AND a.hidden = {0}", 0);

			if (txtName.Text != string.Empty)
				strWhere += string.Format(" AND a.comp_name like '%{0}%' ", txtName.Text.Replace("'", "''"));

			// This clause is always added, so strWhere is never empty by the time the WHERE is
			// built.
			strWhere += string.Format(" AND a.code <> {0}", m_strPreCode);

			// Index 0 applies no filter; only a selection past the first item narrows the query.
			if (cmbCustCateCode.SelectedIndex > 0)
				strWhere += string.Format(" AND a.cust_cate_code = {0}", cmbCustCateCode.SelectedValue);
			
			if (cmbCustCate2Code.SelectedIndex > 0)
				strWhere += string.Format(" AND a.cust_cate2_code = {0}", cmbCustCate2Code.SelectedValue);

			if (cmbCustCate3Code.SelectedIndex > 0)
				strWhere += string.Format(" AND a.cust_cate3_code = {0}", cmbCustCate3Code.SelectedValue);

			if (strWhere != string.Empty)
				strSql += @" WHERE" + strWhere.Substring(4);
			strSql += @" ORDER BY a.code";

            // The previous result table is disposed before a new one replaces it as the grid
            // source.
            if (m_dtTable != null)
			    m_dtTable.Dispose();

			m_dtTable = GVar.Db.GetDataTable(strSql);
			dataGrid1.ItemsSource = m_dtTable;

			if (m_dtTable.Rows.Count == 0)
				FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);

            
		}

		/// <summary>
		/// The subquery takes customers joined through ocustlink whose ocode_from is the login
		/// office. The outer LEFT JOIN adds the category name, which is null when a customer has no
		/// matching category.
		/// </summary>
		private string GetSqlSelect()
		{
			string strSql = string.Empty;
			
			strSql += "SELECT a.code, a.code1, a.cust_cate_code,";
			strSql += " b.name AS cust_cate_name,a.comp_name, ";
			strSql += " a.comp_alias, a.remarks, a.hidden";
			strSql += " FROM";
			strSql += " (";
			strSql += " SELECT b.* FROM ocustlink AS a";
			strSql += " INNER JOIN customers AS b ON a.ccode = b.code";
			strSql += " WHERE";
			strSql += " a.ocode_from = " + GVar.LoginUser.OfficeCode;
			strSql += " ) AS a";
			strSql += " LEFT JOIN customer_category b ON a.cust_cate_code = b.code";
			

			return strSql;
		}

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			Cursor = Cursors.Wait;

			Copy_OrderPolicy_Mast();

			Cursor = Cursors.Arrow;
		}

		private void Copy_OrderPolicy_Mast()
		{
			int iRowIndex;

			bool bTrue = false;
			string strSelectComp;

			strSelectComp = "";

			// The selected-row count is also used as the progress dialog's maximum.
			iRowIndex = dataGrid1.SelectedItems.Count;

			if (iRowIndex == 0)
			{
				MsgBox.ShowInformation("선택된 타 가맹점이 없습니다.", "확인");
				return;
			}

			// Only the first selected row is used to build the label. With three rows selected and
			// the first named A, the loop breaks at once, giving "[A" + Str04418 + 2 + Str04417 +
			// "]".
			foreach (DataRowView row in dataGrid1.SelectedItems)
			{
				strSelectComp = row.Row["comp_name"].ToString();

				if (dataGrid1.SelectedItems.Count > 1)
				{
					strSelectComp = "[" + strSelectComp + Properties.Resources.Str04418 + (dataGrid1.SelectedItems.Count - 1) + Properties.Resources.Str04417 + "]";
					break;
				}

				else
				{
					strSelectComp = "[" + strSelectComp + "]";
				}
			}

			if (MsgBox.ShowYesNo(String.Format("정말 발주정책표를 {0} 가맹점에 복사하시겠습니까?", strSelectComp), "발주정책복사") == MessageBoxResult.No)
			{
				return;
			}


			ProgressDialog progress = new ProgressDialog();
			progress.Show(Owner, Properties.Resources.Str05393, double.Parse(iRowIndex.ToString()));

			// Customers are copied one at a time, and the loop stops at the first failure.
			// Customers written before that failure keep their changes.
			foreach (DataRowView row in dataGrid1.SelectedItems)
			{
				bTrue = Copy_OrderPolicy(int.Parse(row.Row["code"].ToString()));

				progress.Increase();

				if (bTrue == false)
				{
					progress.Close();
					break;
				}
			}

			progress.Close();

			// The selection is non-empty at this point, so bTrue is false only when a copy
			// returned false.
			if (bTrue == false)
			{
				MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
				return;
			}

			FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
		}

		private bool Copy_OrderPolicy(int _Code)
		{
			// Each source row becomes an update or an insert, and the first failed assign or write
			// returns false.
			for (int i = 0; i < m_dtSP.Rows.Count; i++)
			{
				DataRow row_sp = m_dtSP.Rows[i];

				if (Check_Save_Mode(_Code, int.Parse(row_sp["pcode"].ToString())))
				{
					// Check_Save_Mode has just filled m_dtTable_Save with the matching record.
					DataRow dataRow = m_dtTable_Save.Rows[0];

					if (!AssignData(dataRow, row_sp, _Code, int.Parse(row_sp["pcode"].ToString())))
					{
						return false;
					}

					if (!m_dbObject.UpdateRow(dataRow))
					{
						return false;
					}
				}
				else
				{
					// The lookup came back empty, but m_dtTable_Save still has the table's
					// columns, so the new row is built from it.
					DataRow dataRow = m_dbObject.GetNewRow(m_dtTable_Save);

					if (!AssignData(dataRow, row_sp, _Code, int.Parse(row_sp["pcode"].ToString())))
					{
						return false;
					}

					if (!m_dbObject.InsertRow(dataRow))
					{
						return false;
					}
				}
			}

			return true;
		}

		private bool Check_Save_Mode(int _Code, int _Pcode)
		{
			// Returns true when a record already exists for this customer and product pair, and
			// leaves the lookup result in m_dtTable_Save.
			string strSql = @"SELECT " + "a.ccode, a.pcode, a.ord_price, a.ord_qty, a.data_created, a.data_creator, a.data_updated, a.data_updater FROM han_customer_x_product AS a";
			strSql += @" WHERE a.ccode = " + _Code;
			strSql += @" and a.pcode = " + _Pcode;

            if(m_dtTable_Save != null)
                m_dtTable_Save.Dispose();

			m_dtTable_Save = GVar.Db.GetDataTable(strSql);

			if (m_dtTable_Save.Rows.Count > 0)
				return true;
			else
				return false;
		}

		private bool AssignData(DataRow dtRow, DataRow dtRow_A, int _Code, int _Pcode)
		{
			// Sets both data_creator and data_updater to the current user; data_created and
			// data_updated are not assigned here. The method always returns true.
			TableBase.ChangedAssign(dtRow, "pcode", _Pcode);
			TableBase.ChangedAssign(dtRow, "ccode", _Code);
			TableBase.ChangedAssign(dtRow, "ord_price", dtRow_A["ord_price"]);
			TableBase.ChangedAssign(dtRow, "ord_qty", dtRow_A["ord_qty"]);
			TableBase.ChangedAssign(dtRow, "data_creator", GVar.LoginUser.UserCode);
			TableBase.ChangedAssign(dtRow, "data_updater", GVar.LoginUser.UserCode);

			return true;
		}

		private void chkHide_Click(object sender, RoutedEventArgs e)
		{
			// Saves the checkbox state as "True"/"False" and then runs the query again.
			m_cfgForm.SetValue("chkHide", chkHide.IsChecked.ToString());
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void btnSelectClear_Click(object sender, RoutedEventArgs e)
		{
			// Wrapping the change in BeginSelection/EndSelection applies it as one selection
			// change.
			dataGrid1.BeginSelection();
			dataGrid1.UnselectAll();
			dataGrid1.EndSelection();
		}

		/// <summary>
		/// Inverts the selection: it records the codes of the selected rows, selects everything,
		/// then unselects rows whose code was recorded. Group rows are skipped. For example, with
		/// rows 1, 2 and 3 and row 2 selected, rows 1 and 3 end up selected.
		/// </summary>
		private void btnSelectBan_Click(object sender, RoutedEventArgs e)
		{
			string[] Save_Select = new string[m_dtTable.Rows.Count];

			int i = 0;

			dataGrid1.BeginSelection();

			foreach (DataRowView row in dataGrid1.SelectedItems)
			{
				Save_Select[i] = row["code"].ToString();
				i++;
			}

			dataGrid1.SelectAll();

			for (int j = 0; j < dataGrid1.VisibleRowCount; ++j)
			{
				int rowHandle = dataGrid1.GetRowHandleByVisibleIndex(j);

				if (dataGrid1.IsGroupRowHandle(rowHandle))
					continue;

				int nCode = (int)dataGrid1.GetCellValue(rowHandle, dataGrid1.Columns["code"]);

				for (int j2 = 0; j2 < i; j2++)
				{
					if (nCode.ToString() == Save_Select[j2])
					{
						dataGrid1.UnselectItem(rowHandle);
					}
				}
			}

			dataGrid1.EndSelection();
		}

		private void txtName_KeyDown(object sender, KeyEventArgs e)
		{
			// Pressing Enter in the name box runs the query.
			if (e.Key == Key.Return)
				btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void cmbCustCateCode_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// When a selection is first set, RemovedItems is empty, so no query runs; a real
			// change re-queries.
			if (e.RemovedItems.Count == 0)
				return;
			ControlsUtil.PerformClick(btnQuery);
		}

		private void cmbCustCate2Code_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
				return;
			ControlsUtil.PerformClick(btnQuery);
		}

		private void cmbCustCate3Code_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
				return;
			ControlsUtil.PerformClick(btnQuery);
		}
	}
}
