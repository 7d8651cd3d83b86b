/*
 * Shows special prices held per customer and product for buying, selling or both, with filters for
 * office, customer categories, product category, customers, products and a date rule.
 * Window_Loaded fills the filters from saved settings, and InitSpread sets up the grid.
 * btnQuery_Click builds one SQL statement from GetSqlSelect plus a WHERE clause and binds the
 * result to dataGrid1 after setPercentage adds margin columns. Most filter changes save their
 * value to m_cfgForm under a key ending in the business mode, then start the same query.
 * DataDelete removes selected rows from the database by nidx and then from m_dtTable.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using J3Main.UserControls;
namespace J3Main
{
	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class SpecialPriceReportUC : MdiChildCommon
	{
		/// <summary>
		/// Row access for the special_price table; DataDelete uses it for deletes, and GetRowKey
		/// uses it for the key column name.
		/// </summary>
		SpecialpriceTable m_dbObject;

		String MainTable = String.Empty;

		/// <summary>
		/// Result of the last query and the grid's ItemsSource; it is replaced on every query, and
		/// DataDelete removes rows from it by nidx.
		/// </summary>
		DataTable m_dtTable = null;
		/// <summary>
		/// Per-user form settings, keyed by class name plus business mode, so BUY, SALE and BOTH
		/// windows each keep their own values.
		/// </summary>
		IConfigManager m_cfgForm = null;
		/// <summary>
		/// Grid layout settings, tied to the form settings through their ID; saved again when the
		/// window closes.
		/// </summary>
		IConfigManager m_cfgGrid = null;
		BizMode m_BizMode = BizMode.BOTH;

		/// <summary>
		/// Name used for permission checks; set only in BUY and SALE modes.
		/// </summary>
		String m_Title_Name = String.Empty;
		public SpecialPriceReportUC(BizMode _bizMode = BizMode.BOTH)
		{
			InitializeComponent();
			m_dbObject = new SpecialpriceTable(GVar.Db);
			// The key is built from the mode passed in, not from m_BizMode, which is assigned only
			// after this line.
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name + _bizMode.ToString(), 1);
			m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
			
			m_BizMode = _bizMode;

			// Only BUY and SALE change background, title and Name; BOTH keeps what the markup
			// defines.
			switch (m_BizMode)
			{
				case BizMode.BUY:
					ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY);
					Title = Properties.Resources.Str08054;
					Name = BizMode.BUY.ToString();
					m_Title_Name = this.GetType().Name + "_BUY";
					break;
				case BizMode.SALE:
					ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE);
					Title = Properties.Resources.Str08055;
					Name = BizMode.SALE.ToString();
					m_Title_Name = this.GetType().Name + "_SALE";
					break;
			}
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// LoadedCommon gets the form settings; if it fails, the window closes before any
			// filter is filled.
			if (!LoadedCommon(m_cfgForm))
			{
				Close();
				return;
			}

			//0005438: 거래처지점에 따른 관리자사용자 여부
			// 대리점관리자 설정인 경우 : 해당대리점만 조회
			if (GVar.ConfigDB.AddonOfficesDirector == true)
			{
				// The second argument is 1 when the director add-on is on and 0 otherwise, and the
				// login user's office is preselected in both cases.
				FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
			}
			else
			{
				FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
			}

			// 관리자가 아니면 지점선택 불가
			if (GVar.LoginUser.IsAdmin == true)
			{
				// The office combo is only ever enabled here, for admins; for other users it keeps
				// whatever state the markup gives it.
				cmbOffice.IsEnabled = true;
			}

			// 거래처
			CustomersFindWindow.Params cParam = new CustomersFindWindow.Params();
			// Customer lookup allows several picks, starts in the user's office and is limited to
			// this business mode.
			cParam.IsAllowMultiSelect = true;
			cParam.Ocode = GVar.LoginUser.OfficeCode;
			cParam.BizMode = m_BizMode;
			fbCustomers.Parms = cParam;

			// Date rules by index: 0 means no date filter, 1 means the price period overlaps the
			// chosen range, 2 means the start date falls in the range, 3 means the end date falls
			// in the range (see btnQuery_Click).
			List<KeyValuePair<int, string>> datatype = new List<KeyValuePair<int, string>>();
			datatype.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05510));
			datatype.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00374));
			datatype.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str02521));
			datatype.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str02607));
			cmbType.ItemsSource = datatype;
			// The saved rule defaults to 1, the overlap rule; int.Parse throws if the stored text
			// is not a number.
			cmbType.SelectedIndex = int.Parse(m_cfgForm.GetValue("날짜구분_" + m_BizMode, "1"));

			// With rule 0 the date picker is hidden because no date condition is added.
			if (cmbType.SelectedIndex == 0)
			{
				dtpDate.Visibility = System.Windows.Visibility.Collapsed;
			}
			else
			{
				dtpDate.Visibility = System.Windows.Visibility.Visible;
			}

			// 상품
			if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())) == true)
			{
				ProductDalvazoFindWindow.Params pParam = new ProductDalvazoFindWindow.Params();
				pParam.IsAllowMultiSelect = true;
				pParam.IsMultiQtyView = false;
				fbProduct.Parms = pParam;
			}
			else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())) == true)
			{
				ProductInformalFindWindow.Params pParam = new ProductInformalFindWindow.Params();
				pParam.IsAllowMultiSelect = true;
				pParam.IsMultiQtyView = false;
				fbProduct.Parms = pParam;
			}
			else
			{
				ProductFindWindow.Params pParam = new ProductFindWindow.Params();
				pParam.IsAllowMultiSelect = true;
				pParam.IsMultiQtyView = false;
				fbProduct.Parms = pParam;
			}

			// 조회기간
			dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
			// Moves the second date to the last day of its month: 17 March goes to 17 April, minus
			// 17 days gives 31 March; 31 January goes to 28 February, minus 28 gives 31 January.
			dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1).AddDays(-(dtpDate.SelectedDate2.AddMonths(1).Day));

			// 고객분류
			FillComboBoxUtil.Fill(this.cmbGroup1, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str01661, m_cfgForm.GetValue("cmbGroup1_" + m_BizMode, "-1"));
			FillComboBoxUtil.Fill(this.cmbGroup2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str01663, m_cfgForm.GetValue("cmbGroup2_" + m_BizMode, "-1"));
			FillComboBoxUtil.Fill(this.cmbGroup3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str01664, m_cfgForm.GetValue("cmbGroup3_" + m_BizMode, "-1"));

			FillComboBoxUtil.Fill(this.cmbProduct, ProductCategoryTable.GetFillComboBoxData(true),
				 FillComboBoxUtil.TopItemType.ALL,
				m_cfgForm.GetValue("cmbProduct_" + m_BizMode, "-1"));

			// The expander's saved state defaults to collapsed.
			this.expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1_" + m_BizMode, false.ToString()));
			
			// Spread
			InitSpread();
		}


		void InitSpread()
		{
			// Sets the grid to read-only view style with the saved layout; the column type
			// settings below apply on top of it.
			dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

			dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);


			// Creator and updater columns show employee names through their own combo columns,
			// each filled from a separate fetch.
			cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

			cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);


			dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum);
			dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum);

			// Percent columns for the margins that setPercentage adds after each query.
			dataGrid1.SetColumnTypePercent("pPercentage");
			dataGrid1.SetColumnTypePercent("spPercentage");

			//20180802 추가 : 마지막거래일 추가
			if (((GVar.Db.DbUser == "demouser") || (GVar.Db.DbUser == "demotrader") ) && m_BizMode != BizMode.BUY)
			{
			}
			else
			{
				// lastdate stays visible only for the two named database users outside BUY mode;
				// GetSqlSelect selects it only for those users in SALE mode.
				dataGrid1.SetColumnHidden("lastdate", true);
			}
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// Runs after the first render; without VIEW_OR_USE permission on m_Title_Name the
			// window closes.
			if (GVar.Auth.CheckAuth(this.m_Title_Name, AuthorityType.VIEW_OR_USE) == false)
			{
				Close();
				return;
			}

			dtpDate.Focus();
		}

		private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
		{
			// Saves form settings and then the grid layout for the next opening.
			ClosingCommon(m_cfgForm);
			dataGrid1.MjSaveLayout();
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Function keys work only with no modifiers, and each is marked handled so the key
			// goes no further: F4 delete, Esc close, F5 query, F7 print, F8 Excel.
			if (e.Key == Key.F4 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				ControlsUtil.PerformClick(btnDel);
				e.Handled = true;
			}
			if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				ControlsUtil.PerformClick(btnClose);
				e.Handled = true;
			}
			if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				ControlsUtil.PerformClick(btnQuery);
				e.Handled = true;
			}
			if (e.Key == Key.F7 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				ControlsUtil.PerformClick(btnPrint);
				e.Handled = true;
			}
			if (e.Key == Key.F8 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				ControlsUtil.PerformClick(btnExcel);
				e.Handled = true;
			}
		}

		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			// Printing needs the separate "(GV)PrintYn" permission; without it an information
			// message is shown and nothing prints.
			if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
			{
				MsgBox.ShowInformation(Properties.Resources.Str11068);
				return;
			}

			MjDataGridPrintContent content = new MjDataGridPrintContent();

			content.Header.Title = this.Title;
			content.Header.LeftText = GVar.LoginUser.OfficeName;
			// Prints the grid in landscape, with the window title as the header and the user's
			// office on the left.
			content.IsLandscape = true;

			dataGrid1.PrintDialog(content, false);
		}

		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
			GMod.ExportToExcel(this.dataGrid1, false);
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			Cursor = Cursors.Wait;
			// A wait dialog stays open for the whole query and is closed at the end together with
			// the cursor reset.
			MjWpfForms.WaitDialog wait = new MjWpfForms.WaitDialog(Owner, Properties.Resources.Str04546);
			
			String SQL = GetSqlSelect();
			String Where = String.Empty;

			// Every condition starts with " AND"; the business mode condition is always present,
			// so Where is never empty.
			Where += " AND s.biztype = " + (int)m_BizMode;

			// Any selected office filters by customer office; no "all" item is skipped here.
			if (cmbOffice.SelectedIndex > -1)
			{
				Where += " AND c.ocode = " + cmbOffice.SelectedValue;
			}

			// Index 0 is the ALL item; otherwise products match by category code2 prefix, so
			// choosing "A1" matches "A1", "A101" and so on.
			if (cmbProduct.SelectedIndex > 0)
			{
				Where += " AND f.code2 LIKE '" + Convert.ToString(cmbProduct.SelectedValue).Replace("'", "''") + "%'";
			}

			// Index 0 of each category combo is its top item and adds no condition.
			if (cmbGroup1.SelectedIndex > 0)
			{
				Where += " AND c.cust_cate_code = " + cmbGroup1.SelectedValue;
			}

			if (cmbGroup2.SelectedIndex > 0)
			{
				Where += " AND c.cust_cate2_code = " + cmbGroup2.SelectedValue;
			}

			if (cmbGroup3.SelectedIndex > 0)
			{
				Where += " AND c.cust_cate3_code = " + cmbGroup3.SelectedValue;
			}

			// A multi-pick result takes priority over a single code; it is added right after the
			// column with no operator, so it must contain its own comparison.
			if (String.IsNullOrEmpty(fbCustomers.ResultMutiCode) == true)
			{
				if (String.IsNullOrEmpty(fbCustomers.Code) == false)
				{
					Where += " AND s.ccode = " + fbCustomers.Code;
				}
			}
			else
			{
				Where += " AND s.ccode " + fbCustomers.ResultMutiCode;
			}

			if (String.IsNullOrEmpty(fbProduct.ResultMutiCode) == true)
			{
				if (String.IsNullOrEmpty(fbProduct.Code) == false)
				{
					Where += " AND s.pcode = " + fbProduct.Code;
				}
			}
			else
			{
				Where += " AND s.pcode " + fbProduct.ResultMutiCode;
			}


			// Rule 1 keeps prices whose period overlaps [Text1, Text2], with an open end date
			// counting as never ending; rules 2 and 3 check the start or end date alone.
			if (cmbType.SelectedIndex == 1)
			{
				Where += " AND s.start_date <= '" + dtpDate.Text2 + "'";
				Where += " AND (s.end_date is null OR s.end_date >= '" + dtpDate.Text1 + "')";
			}
			else if (cmbType.SelectedIndex == 2)
			{
				Where += " AND s.start_date between '" + dtpDate.Text1 + "' and '" + dtpDate.Text2 + "'";
			}
			else if (cmbType.SelectedIndex == 3)
			{
				Where += " AND s.end_date between '" + dtpDate.Text1 + "' and '" + dtpDate.Text2 + "'";
			}

			// Limits product_d to the login user's office, which keeps one buy and sale price row
			// per product.
			Where += " AND d.ocode = " + GVar.LoginUser.OfficeCode;

			if (Where != string.Empty)
			{
				// Substring(4) drops the leading " AND", so " AND s.biztype = 1" becomes " WHERE
				// s.biztype = 1".
				SQL += " WHERE" + Where.Substring(4);
			}
			SQL += " ORDER BY p.name, p.norm, p.code, c.comp_alias, c.comp_name, c.code";

			// The previous table is disposed before the new result is bound.
			if (m_dtTable != null) m_dtTable.Dispose();

			m_dtTable = GVar.Db.GetDataTable(SQL);
			// nidx becomes the primary key so that DataDelete can remove rows by key.
			GVar.Db.CreateTablePrimaryKey(m_dtTable, new String[] { "nidx" });

			// Adds the margin columns before binding so the grid sees them.
			setPercentage(m_dtTable);
			this.dataGrid1.ItemsSource = m_dtTable;

			if (m_dtTable.Rows.Count == 0)
			{
				MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
			}
			wait.Close();
			Cursor = Cursors.Arrow;
		}

		string GetSqlSelect()
		{
			// Builds SELECT and FROM only; btnQuery_Click adds WHERE and ORDER BY, and every alias
			// it uses (s, p, c, f, d) is defined here.
			string stg = string.Empty;

			stg = " SELECT ";
			stg += " s.pcode, p.code1 AS pcode1, p.code2 AS pcode2, p.name AS pname, p.norm AS pnorm, ";
			stg += " s.ccode, c.comp_name, c.comp_alias, c.code1 AS ccode1, c.code2 AS ccode2, ";
			stg += " s.price, s.start_date, s.end_date, s.nidx ";
			stg += " , s.data_created, s.data_creator, s.data_updated, s.data_updater ";
			stg += " , d.buyprice, d.saleprice ";

			// lastdate is selected only in SALE mode for the two named database users, and the
			// LEFT JOIN below is added under the same condition, so the column and the join stay
			// in step.
			if (m_BizMode == BizMode.SALE)
			{
				if (GVar.Db.DbUser == "demouser" || GVar.Db.DbUser == "demotrader")
				{
					stg += ", lt.lastdate ";
				}
			}

			stg += " FROM special_price AS s ";
			stg += " INNER JOIN product_m AS p ON s.pcode = p.code ";
			stg += " INNER JOIN customers AS c ON s.ccode = c.code ";
			stg += " INNER JOIN product_category as f ON f.code = p.prod_cate_code";
			stg += " INNER JOIN product_d as d ON p.code = d.pcode ";
			
			if (m_BizMode == BizMode.SALE)
			{
				if (GVar.Db.DbUser == "demouser" || GVar.Db.DbUser == "demotrader")
				{
					//최근거래일
					stg += " LEFT JOIN ( ";
					stg += " SELECT sd.pcode , sm.ccode,  MAX(sm.dealdate) AS lastdate ";
					stg += " FROM sale_m AS sm ";
					stg += " INNER JOIN sale_d AS sd ON sm.midx = sd.midx ";
					// The subquery finds the latest deal date per product and customer in the
					// office selected in cmbOffice, narrowed by the same customer filter as the
					// main query.
					stg += " WHERE sm.ocode = " + cmbOffice.SelectedValue;

					if (String.IsNullOrEmpty(fbCustomers.ResultMutiCode) == true)
					{
						if (String.IsNullOrEmpty(fbCustomers.Code) == false)
						{
							stg += " AND sm.ccode = " + fbCustomers.Code;
						}
					}
					else
					{
						stg += " AND sm.ccode " + fbCustomers.ResultMutiCode;
					}

					stg += " GROUP BY sd.pcode, sm.ccode ";
					stg += " ) AS lt ON s.pcode = lt.pcode AND s.ccode = lt.ccode ";
				}
			}

			return stg;
		}

		private void btnDel_Click(object sender, RoutedEventArgs e)
		{
			// Without DEL permission on m_Title_Name, deletion stops silently.
			if (GVar.Auth.CheckAuth(this.m_Title_Name, AuthorityType.DEL) == false)
			{
				return;
			}
			// With nothing selected, a message is shown and nothing is deleted.
			if (dataGrid1.SelectedItems.Count == 0)
			{
				MessageBox.Show(Properties.Resources.Str05398, Properties.Resources.Str01055);
				return;
			}

			Cursor = Cursors.Wait;

			
				DataDelete();
			
			Cursor = Cursors.Arrow;
		}




		/// <summary>
		/// Deletes the selected rows one by one from the database, stops at the first failure, and
		/// removes rows from m_dtTable only if all of them succeed.
		/// </summary>
		void DataDelete()
		{
			bool isSuccess = true;
			bool Check = false;
			String delKey = String.Empty;
			double count1 = 0;
			//nidx 배열 생성
			
			int N = 0;
			object[] aParam;

			// First pass: counts the rows that have a key, which sizes the key array and the
			// progress dialog.
			foreach (DataRowView DRV in dataGrid1.SelectedItems)
			{

				if ((DRV.Row["nidx"].ToString() != String.Empty) ||
					   (DRV.Row["nidx"].ToString() != ""))
				{
					count1 += 1;
					Check = true;
				}

			}
			aParam = new object[(int)count1];


			// The count happens before the check, so with no keyed rows the method returns before
			// any confirmation.
			if (Check == false)
			{
				MjWpfForms.FloatMsg.Show(Properties.Resources.Str05400, this);
				return;
			}

			if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str05425, false) == MessageBoxResult.No)
			{
				return;
			}

			MjWpfForms.ProgressDialog dlg = new MjWpfForms.ProgressDialog();
			dlg.Show(Owner, Properties.Resources.Str05424, count1);
			// Second pass: each key is stored and deleted; a failed DeleteRow closes the progress
			// dialog and ends the loop.
			foreach (DataRowView DRV in dataGrid1.SelectedItems)
			{
				if ((DRV.Row["nidx"].ToString() != String.Empty) ||
					(DRV.Row["nidx"].ToString() != ""))
				{
					delKey = DRV.Row["nidx"].ToString();
					aParam[N] = DRV.Row["nidx"].ToString();
					dlg.Increase();
					N += 1;
					if (!m_dbObject.DeleteRow(delKey, true))
					{
						Cursor = Cursors.Arrow;
						dlg.Close();
						isSuccess = false;
						break;
					}
				}

			}
			dlg.Close();

			if (isSuccess == true)
			{
				MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
				N = 0;
				// Local rows are removed only after the loop over SelectedItems has ended, working
				// from the stored keys, so the selection is not changed while it is being walked.
				for (N = 0; N < count1; N++)
				{
					GVar.Db.DataRowDelete(m_dtTable, aParam[N]);
				}

				dataGrid1.View.Focus();
			}
			else
			{
				MessageBox.Show(Properties.Resources.Str05428, Properties.Resources.Str01055);
			}
		}

		
		/// <summary>
		/// Runs the query through the button's Click event, so it takes the same path as a click.
		/// </summary>
		void searchManageBox_Query(object sender, EventArgs e)
		{
			this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// A change that removes nothing, such as the first selection set while the list fills,
			// starts no query.
			if (e.RemovedItems.Count == 0)
				return;

			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
				return;

			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		/// <summary>
		/// Returns null for a negative handle and otherwise the row's value in the key column as
		/// text.
		/// </summary>
		string GetRowKey(int _rowHandle)
		{
			if (_rowHandle < 0)
				return null;

			// Assumes the handle maps to a data row; a row that is not a DataRowView gives null
			// here.
			DataRowView drv = dataGrid1.GetRow(_rowHandle) as DataRowView;
			return drv.Row[m_dbObject.KeyField].ToString();
		}

		/// <summary>
		/// A finished lookup reruns the query whether or not it succeeded.
		/// </summary>
		private void fbCustomers_AfterFind(object sender, bool succ)
		{
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void fbProduct_AfterFind(object sender, bool succ)
		{
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}


		private void cmbGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0 || cmbGroup1.Items.Count == 0)
				return;

			// A null selection writes back the stored value, which keeps the previous setting; the
			// same pattern is used for cmbGroup2, cmbGroup3 and cmbProduct.
			if (cmbGroup1.SelectedValue != null)
				m_cfgForm.SetValue("cmbGroup1_" + m_BizMode, cmbGroup1.SelectedValue.ToString());
			else
				m_cfgForm.SetValue("cmbGroup1_" + m_BizMode, m_cfgForm.GetValue("cmbGroup1_" + m_BizMode, "-1"));

			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}


		private void cmbGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0 || cmbGroup2.Items.Count == 0)
				return;

			if (cmbGroup2.SelectedValue != null)
				m_cfgForm.SetValue("cmbGroup2_" + m_BizMode, cmbGroup2.SelectedValue.ToString());
			else
				m_cfgForm.SetValue("cmbGroup2_" + m_BizMode, m_cfgForm.GetValue("cmbGroup2_" + m_BizMode, "-1"));

			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void cmbGroup3_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0 || cmbGroup3.Items.Count == 0)
				return;

			if (cmbGroup3.SelectedValue != null)
				m_cfgForm.SetValue("cmbGroup3_" + m_BizMode, cmbGroup3.SelectedValue.ToString());
			else
				m_cfgForm.SetValue("cmbGroup3_" + m_BizMode, m_cfgForm.GetValue("cmbGroup3_" + m_BizMode, "-1"));

			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0 || cmbOffice.Items.Count == 0)
				return;

			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		/// <summary>
		/// Collapsing and expanding both save the current state under the mode-specific key.
		/// </summary>
		private void expander1_Collapsed(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("expander1_" + this.m_BizMode, expander1.IsExpanded.ToString());
		}

		private void expander1_Expanded(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("expander1_" + this.m_BizMode, expander1.IsExpanded.ToString());
		}

		private void cmbProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0 || cmbProduct.Items.Count == 0)
				return;

			if (cmbProduct.SelectedValue != null)
				m_cfgForm.SetValue("cmbProduct_" + this.m_BizMode, cmbProduct.SelectedValue.ToString());
			else
				m_cfgForm.SetValue("cmbProduct_" + this.m_BizMode, m_cfgForm.GetValue("cmbProduct_" + this.m_BizMode, "-1"));

			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void btnProduct_Click(object sender, RoutedEventArgs e)
		{
			// The category popup sets cmbProduct to the chosen code2; cmbProduct_SelectionChanged
			// may also run a query for that change before the explicit query below.
			ProductCategoryPopUpWindow popup = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
			popup.Owner = this.Owner;

			bool? result = popup.ShowDialog();
			if (result == true)
			{
				this.cmbProduct.SelectedValue = popup.Code2_Sub_Result;
				btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
			}
		}

		private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0 || cmbType.Items.Count == 0)
				return;

			// Shows or hides the date picker as Window_Loaded does, then saves the rule index and
			// requeries.
			if (cmbType.SelectedIndex == 0)
			{
				dtpDate.Visibility = System.Windows.Visibility.Collapsed;
			}
			else
			{
				dtpDate.Visibility = System.Windows.Visibility.Visible;
			}

			m_cfgForm.SetValue("날짜구분_" + this.m_BizMode, cmbType.SelectedIndex.ToString());

			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
		{
			// Passes current-row changes to the grid's own selection handling.
			dataGrid1.RowChangedSelection(e);
		}


		/// <summary>
		/// Adds pPercentage and spPercentage to a newly fetched table; Columns.Add throws on a name
		/// that already exists, so each table must get this call only once.
		/// </summary>
		void setPercentage(DataTable Table)
		{
			Table.Columns.Add("pPercentage", typeof(Double));
			Table.Columns.Add("spPercentage", typeof(Double));

			for (int i = 0; i < Table.Rows.Count; i++)
			{
				double buyprice = 0;
				double saleprice = 0;

				if (Table.Rows[i]["buyprice"].ToString() != string.Empty || Table.Rows[i]["buyprice"].ToString() != "")
				{
					buyprice = double.Parse(Table.Rows[i]["buyprice"].ToString());
				}

				if (Table.Rows[i]["saleprice"].ToString() != string.Empty || Table.Rows[i]["saleprice"].ToString() != "")
				{
					saleprice = double.Parse(Table.Rows[i]["saleprice"].ToString());
				}


				// The special price is read with GMod.ConvertToDouble, while buy and sale prices
				// go through double.Parse.
				double price = GMod.ConvertToDouble(Table.Rows[i]["price"].ToString());

				// pPercentage is the normal margin on the sale price and spPercentage the margin
				// on the special price: with buy 800, sale 1000 and special 900, the results are
				// 20 and about 11.11.
				double percent = ((saleprice - buyprice) / saleprice * 100);
				double spercent = ((price - buyprice) / price * 100);

				// A zero divisor gives NaN or infinity, and those cells are stored as DBNull, so
				// they show empty instead of a number.
				if (double.IsNaN(percent) == false && double.IsInfinity(percent) == false)
				{
					Table.Rows[i]["pPercentage"] = percent;
				}
				else
				{
					Table.Rows[i]["pPercentage"] = DBNull.Value;
				}

				if (double.IsNaN(spercent) == false && double.IsInfinity(spercent) == false)
				{
					Table.Rows[i]["spPercentage"] = spercent;
				}
				else
				{
					Table.Rows[i]["spPercentage"] = DBNull.Value;
				}
			}
		}


	}
}
