/*
 * Edits one production request slip: a master row from makerequest_m and its detail rows from
 * makerequest_d, joined to product_m and shown in dataGrid1. A new slip exists only in memory
 * (MasterIndex -1) until a product is first entered in a detail row; then InsertMaster saves the
 * header. After that, each header edit is written at once through UpdateMaster with the changed
 * field name, and each detail edit is written per row. The grid keeps a trailing blank entry row
 * that is never saved, so a detail count of one or less means the slip has no real rows.
 * m_isRefreshMaster is raised while the screen is filled from data, so change handlers do not
 * write those values back. Selected rows can be turned into production orders, either all at once
 * (btnExportToMakeOrdAll) or one at a time from the ord_status cell button, and rows with a
 * nonzero ordqty are locked against editing.
 */
#undef DEBUG

using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Data;

using DevExpress.Utils;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;

using MjWpfControls;

using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.Modules;
using MjLib;
using System;
using MjWpfForms;
using MjLib.DB;

namespace J3Main
{	
	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class MakePlanManageUC : MdiChildCommon
	{
        /// <summary>
        /// Both table names are fixed in the constructor and formatted into every SQL string this
        /// form builds, so they must be set before any query runs.
        /// </summary>
        private readonly string MST_TABLE_NAME;
        private readonly string DET_TABLE_NAME;

		/// <summary>
		/// Table helpers that perform the actual inserts, updates and deletes for the master and
		/// detail rows.
		/// </summary>
		private MakePlanMstTable			m_dbMst;
		private MakeRequestDetTable		m_dbDet;

		/// <summary>
		/// Holds the result of LoadMaster: one master row for a saved slip, or no rows (only the
		/// schema) when MasterIndex is -1, which NewMaster then fills with a new row.
		/// </summary>
		private DataTable					m_dtTableMst;
		/// <summary>
		/// Bound to dataGrid1 as its ItemsSource; RefreshSheet gives it a primary key on seq so
		/// rows can be found and deleted by key.
		/// </summary>
		private DataTable					m_dtTableDet;
		/// <summary>
		/// Full result of the last product search; GridColumn_Pname_Validate writes its first row
		/// into the grid and tableView1_CellValueChanged walks the remaining rows to add one detail
		/// row per product.
		/// </summary>
		private DataTable					m_prodFindedTable;

        /// <summary>
        /// Current master row; for a new slip it is an unsaved row built by NewMaster, which
        /// becomes the saved master once InsertMaster succeeds.
        /// </summary>
        private DataRow						m_dtRowMst = null;
        /// <summary>
        /// Customer row read by RefreshCustomerInfo; it is null after ClearCustomerInfo or when the
        /// lookup finds nothing.
        /// </summary>
        private DataRow						m_dtRowCust = null;

		private IConfigManager				m_cfgForm;
		private IConfigManager				m_cfgGrid;

		/// <summary>
		/// True after NewMaster; only LoadMaster of an existing index sets it back to false, and
		/// InsertMaster leaves it unchanged. While it is true, detail changes skip stamping
		/// data_updated on the master.
		/// </summary>
		private bool						m_isNewMaster;
		/// <summary>
		/// Raised for the duration of RefreshMaster so that the date, remarks, radio and employee
		/// handlers ignore values the code itself puts on the screen.
		/// </summary>
		private bool						m_isRefreshMaster;
		/// <summary>
		/// Set in Window_ContentRendered when the user lacks INPUT authority; every write path
		/// checks it and shows a message instead of saving.
		/// </summary>
		private bool						m_isReadOnlyAuth;
        private double                      m_dOldQty;

		/// <summary>
		/// midx of the saved master, or -1 while the slip is new and unsaved.
		/// </summary>
		public int							MasterIndex { get; private set; }
        public int NeedRefreshState { get; set; }

		/// <summary>
		/// Chains with -1, so a window opened without an index starts as a new, empty slip.
		/// </summary>
		public MakePlanManageUC()
            :this(-1)
		{
		}

        public MakePlanManageUC(int _masterIndex)
        {
            this.InitializeComponent();

            this.MasterIndex = _masterIndex;
            m_isReadOnlyAuth = false;

            MST_TABLE_NAME = "makerequest_m";
            DET_TABLE_NAME = "makerequest_d";

            this.Title = J3Main.Properties.Resources.Str08179 ;

			this.Name = BizMode.SALE.ToString();
			m_dbMst = new MakePlanMstTable(GVar.Db);
			m_dbDet = new MakeRequestDetTable(GVar.Db);

			// The grid configuration is keyed by the form configuration's ID, so the form config
			// must be read first.
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            NeedRefreshState = 0;
        }

        /// <summary>
        /// Picks a background style from the make mode: rdoMakeMode1 (makemode 0) gets the SALE
        /// panel style and a warm fill, and any other mode gets the BUY style and a grey fill.
        /// </summary>
        private void SetWindowBackgroud()
		{
			System.Windows.Media.SolidColorBrush b = new System.Windows.Media.SolidColorBrush();

			if (rdoMakeMode1.IsChecked == true)
			{
				ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
				b.Color = System.Windows.Media.Color.FromArgb(255, 250, 235, 215);
			}
			else
			{
				ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
				b.Color = System.Windows.Media.Color.FromArgb(255, 238, 238, 238);
			}

			grb_Main.Background = b;
			borderSub.Background = b;
			wrpSub.Background = b;
		}

		/// <summary>
		/// Each setup step closes the window if it fails. The order matters: InitControls fills the
		/// office combo, which NewMaster and the customer finder read. RefreshDataTable then loads
		/// the slip, and a new slip (-1) comes back with no detail rows, so the blank entry row is
		/// added here and focused on pname.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			this.txtRemarks.MaxLength = 100;
			if (!this.LoadedCommon(m_cfgForm))
			{
				this.Close();
				return;
			}

			if (!this.InitControls())
			{
				this.Close();
				return;
			}

			if (!this.RefreshDataTable(this.MasterIndex))
			{
				this.Close();
				return;
			}
            if (this.m_dtTableDet.Rows.Count == 0)
            {
                this.AddNewRow();
                tableView1.MoveLastRow();
                this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["pname"];
            }
		}
		
		/// <summary>
		/// 입력모드에따라 컨트롤들의 초기 상태값을 설정한다.
		/// </summary>
		private bool InitControls()
		{
			// The AddonOfficesDirector option changes the argument passed to the office list
			// query; either way, the login user's office is preselected.
			if (GVar.ConfigDB.AddonOfficesDirector)
            {
				FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
			}
			else
            {
				FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
			}

			// Only administrators get the office combo enabled here; SetInputEnabled later applies
			// the same admin rule.
			if (GVar.LoginUser.IsAdmin)
			{
				cmbOfficeCategory.IsEnabled = true;
			}

            // The customer finder is limited to sales customers of the selected office;
            // Int32.Parse throws if the combo has no selected value.
            CustomersFindWindow.Params fcparam = new CustomersFindWindow.Params("");
            fcparam.BizMode = BizMode.SALE;
            fcparam.Ocode = Int32.Parse(cmbOfficeCategory.SelectedValue.ToString());

            this.fbCustomer.Parms = fcparam;

            InitSpread();

			return true;
		}

		// 스프레드 초기화
		private void InitSpread()
		{
            // Both creator and updater columns get the employee list as their combo source so the
            // stored codes display as names; qty decimal places come from the database
            // configuration.
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            this.cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            this.cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            this.dataGrid1.SetColumnTypeNumber(this.col_qty.FieldName, GVar.ConfigDB.OptQtyDecNum, false);
        }

		private void Window_ContentRendered(object sender, System.EventArgs e)
		{
            // Authority is checked once the content has rendered: without VIEW_OR_USE the window
            // closes, and without INPUT the form turns read-only and the new and delete buttons
            // are disabled.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                this.Close();
                return;
            }

            if (!GVar.Auth.GetValue(this.GetType().Name, AuthorityType.INPUT))
            {
                m_isReadOnlyAuth = true;
                this.SetInputEnabled(false);
                btnNew.IsEnabled = false;
                btnDel.IsEnabled = false;
                btnDelAll.IsEnabled = false;
            }
        }

        /// <summary>
        /// A saved master left with only the blank entry row (count one or less) is deleted on
        /// close so empty slips are not left in the database; layouts are saved afterwards.
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            if (MasterIndex != -1 && m_dtTableDet != null && m_dtTableDet.Rows.Count <= 1)
            {
                m_dbMst.DeleteEmptyMaster(MasterIndex);
            }

            this.ClosingCommon(m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }

        private void Window_MdiTabActivated(object sender, DockItemActivatedEventArgs ea)
        {
            BugFixGridFocus(this.dataGrid1, this.cmbOfficeCategory);
        }

        /// <summary>
        /// Function keys trigger the toolbar buttons only when no modifier is held: F2 new, F3
        /// find, F4 delete, F6 make request, F7 export to orders.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.F2:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(this.btnNew);
						e.Handled = true;
					}
					break;
				case Key.F3:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(this.btnFind);
						e.Handled = true;
					}
					break;
				case Key.F4:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(this.btnDel);
						e.Handled = true;
					}
					break;
                case Key.F6:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnMakeRequest);
                        e.Handled = true;
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnExportToMakeOrdAll);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
					// While a grid cell editor is open, Escape is left unhandled so the grid can
					// cancel the edit instead of closing the window.
					if (this.dataGrid1.View.ActiveEditor != null)
					{
						return;
					}

					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(this.btnClose);
						e.Handled = true;
					}
					break;
			}
		}

		private void btnNew_Click(object sender, RoutedEventArgs e)
		{
			this.DoNewSlip();
		}

		private void btnFind_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// The find window searches within the selected office; the slip is reloaded only on OK
			// with a positive master index.
			MakePlanFindWindow win = new MakePlanFindWindow();
			win.Owner = this.Owner;

			win.m_ocode = Int32.Parse(cmbOfficeCategory.SelectedValue.ToString());
            if (win.ShowDialog() == true && win.ResultMasterIdx > 0)
			{
                RefreshDataTable(win.ResultMasterIdx);
			}
		}

		/// <summary>
		/// DeleteDetail repeats the authority check; a positive count means rows were deleted from
		/// the database, and the master's data_updated stamp is then refreshed unless the slip is
		/// still marked new.
		/// </summary>
		private void btnDel_Click(object sender, System.Windows.RoutedEventArgs e)
		{
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL))
            {
                return;
            }

            if (this.DeleteDetail(false) > 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this);
                if (!m_isNewMaster)
                {
                    this.UpdateMaster("data_updated");
                }
            }
		}

		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
			GMod.ExportToExcel(dataGrid1, false);
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

        /// <summary>
        /// After deleting all rows only the blank row remains, so DoNewSlip's ClearScreen also
        /// deletes the now empty master before starting a new slip.
        /// </summary>
        private void btnDelAll_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL))
            {
                return;
            }

            if (this.DeleteDetail(true) > 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this);
                this.DoNewSlip();
            }
        }

        private void btnRowInsert_Click(object sender, RoutedEventArgs e)
        {
            if (m_isReadOnlyAuth)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str06250);
                return;
            }

            // The detail table helper decides where a row may be inserted relative to the focused
            // row; a negative index means no insert is allowed there.
            int listindex = m_dbDet.GetListIndexValidInsertRow(this.m_dtTableDet, this.dataGrid1, this.tableView1.FocusedRowHandle);
            if (listindex < 0)
            {
                return;
            }

            // After inserting, focus moves to the new row and an editor opens so typing can start
            // at once.
            this.AddNewRow(listindex);
            this.tableView1.FocusedRowHandle = this.dataGrid1.GetRowHandleByListIndex(listindex);
            if (this.tableView1.ActiveEditor == null)
            {
                this.tableView1.ShowEditor();
            }
        }

        /// <summary>
        /// Returns the KeyField2 value of the row as text, or null for negative row handles, which
        /// do not map to a data row.
        /// </summary>
        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0)
            {
                return null;
            }

            return (this.dataGrid1.GetRow(_rowHandle) as DataRowView).Row[this.m_dbDet.KeyField2].ToString();
        }

		/// <summary>
		/// 전표입력
		/// </summary>
		private bool DoNewSlip()
		{
			this.ClearScreen();

			this.NewMaster(0);
			if (!this.RefreshMaster(false))
			{
				return false;
			}

			this.fbCustomer.Focus();
			this.fbCustomer.SetTextCode("", "");

            if (this.m_dtTableDet.Rows.Count == 0)
            {
                this.AddNewRow();
                tableView1.MoveLastRow();
                this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["pname"];
            }

            return true;
        }

		/// <summary>
		/// Used by the find and make request windows and after an ordqty mismatch. ClearScreen must
		/// run before the new index is assigned, because it uses the old MasterIndex to decide
		/// whether to delete an empty master.
		/// </summary>
		public bool RefreshDataTable(int _masterIndex)
		{
			this.ClearScreen();
            this.MasterIndex = _masterIndex;

			// Master & Detail 데이타를 읽어온다.
			if (!this.LoadMaster())
			{
				return false;
			}

            // 화면 마스터 데이터
            if (!this.RefreshMaster(false))
            {
                return false;
            }

            // 화면 디테일 데이타
            if (!this.RefreshSheet())
            {
                return false;
            }

			return true;
		}

		/// <summary>
		/// The inner joins to employees on the updater, creator and make_charge_code mean a master
		/// whose codes match no employee returns no row and is reported as not found. With
		/// MasterIndex -1 the query returns no rows and only supplies the schema that NewMaster
		/// fills.
		/// </summary>
		private bool LoadMaster()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("select s.*");
            sb.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
            sb.Append(", e3.name AS charge_name");
            sb.AppendFormat(" from {0} s", MST_TABLE_NAME);
            sb.Append(" inner join employees e1 on s.data_updater=e1.code");
            sb.Append(" inner join employees e2 on s.data_creator=e2.code");
            sb.Append(" inner join employees e3 on s.make_charge_code=e3.code");
            sb.AppendFormat(" where s.midx = {0}", MasterIndex);

			string sqlstr = sb.ToString();
			// The previous table is disposed and the current row reference dropped before the new
			// table replaces it.
			if (m_dtTableMst != null)
			{
				m_dtRowMst = null;
				m_dtTableMst.Dispose();
			}
			m_dtTableMst = GVar.Db.GetDataTable(sqlstr);
			if (m_dtTableMst == null)
			{
				return false;
			}

			if (MasterIndex == -1)
			{
				this.NewMaster(0);
			}
			else
			{
				m_isNewMaster = false;
				if (m_dtTableMst.Rows.Count == 0)
				{
					MessageBox.Show(string.Format(J3Main.Properties.Resources.Str04066, MasterIndex));
					return false;
				}
				// Master Row Coloning
				m_dtRowMst = m_dtTableMst.Rows[0];
			}

			return true;
		}

		/// <summary>
		/// Fills a fresh unsaved master row with defaults: today's date, the selected office, basic
		/// input type, and the login user as creator and updater. AcceptChanges makes these
		/// defaults the row's original values, so later TableBase.ChangedAssign calls are compared
		/// against them.
		/// </summary>
		private void NewMaster(int _ccode = 0)
		{
			m_isNewMaster = true;
			if (MasterIndex != -1)
			{
				MasterIndex = -1;
			}

			m_dtTableMst.Clear();
			m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);
            m_dtRowMst["ord_code"] = DBNull.Value;
            m_dtRowMst["input_mode"] = 1;

            m_dtRowMst["makefrim_yn"] = 1;
            m_dtRowMst["makedate"] = DateTime.Today;
			m_dtRowMst["ocode"] = cmbOfficeCategory.SelectedValue;

			m_dtRowMst["input_type"] = DataInputPath.BASIC;
			m_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_updater_name"] = GVar.LoginUser.UserName;

            m_dtRowMst.AcceptChanges();
		}

		/// <summary>
		/// Shared select for detail rows, which callers extend with a where clause. The inner join
		/// on product_m supplies pcode1 and pcode2 and hides any detail row whose pcode has no
		/// product.
		/// </summary>
		private string GetSqlSelect()
		{
			StringBuilder sb = new StringBuilder();
			sb.Clear();
			sb.Append("select a.*, b.code1 AS pcode1, b.code2 AS pcode2 ");
            sb.AppendFormat(" FROM {0} AS a", DET_TABLE_NAME);
			sb.Append(" INNER JOIN product_m AS b ON a.pcode = b.code");

			return sb.ToString();
		}

		/// <summary>
		/// A saved slip gets the blank entry row appended here; a new slip (-1) returns without it,
		/// so Window_Loaded and DoNewSlip add it themselves.
		/// </summary>
		private bool RefreshSheet()
		{
			StringBuilder sb = new StringBuilder();
			sb.Clear();
			sb.Append(GetSqlSelect());
			sb.AppendFormat(" where a.midx = {0}", MasterIndex);
			sb.Append(" order by a.seq");

			string sqlstr = sb.ToString();
			if (m_dtTableDet != null)
			{
                m_dtTableDet.Dispose();
			}

            m_dtTableDet = GVar.Db.GetDataTable(sqlstr);
			if (m_dtTableDet == null)
			{
				return false;
			}

            // DataRow의 PK를 설정한다. 이 코드가 있어야 DataRow.Find가 가능하다.
            GVar.Db.CreateTablePrimaryKey(m_dtTableDet, new string[] { "seq" });

			// Rebinding the grid is required because the table object is replaced on every reload.
			dataGrid1.ItemsSource = m_dtTableDet;

            if (this.MasterIndex == -1)
            {
                return true;
            }

            this.AddNewRow();
            tableView1.MoveLastRow();
            this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["pname"];

            return true;
		}

		/// <summary>
		/// With _isInserted true (called right after InsertMaster), only the identity and audit
		/// fields are refreshed and the method returns, so the values the user has already entered
		/// on screen are not overwritten. On any exception it reports the error and returns false.
		/// </summary>
		private bool RefreshMaster(bool _isInserted)
		{
			m_isRefreshMaster = true;

			try
			{
                if (_isInserted || MasterIndex > 0)
				{
					this.txtMidx.Text = m_dtRowMst["midx"].ToString();
					this.txtMakenum.Text = m_dtRowMst["makenum"].ToString();
                    this.txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", m_dtRowMst["data_created"]);
                    this.txtDataCreatorName.Text = m_dtRowMst["data_creator_name"].ToString();
                    this.txtDataCreator.Text = string.Format("({0})", m_dtRowMst["data_creator"]);
                    this.RefreshMaster_DataUpdated();
                    
                    if (_isInserted)
					{
						return true;
					}
				}

				dtpMakedate.DateTime = (DateTime)m_dtRowMst["makedate"];
                // A DBNull ccode turns into an empty string and is skipped; the customer is
                // queried again only when it differs from the one the finder already shows.
                if (m_dtRowMst["ccode"].ToString() != "")
                {
                    int customerCode = (int)m_dtRowMst["ccode"];

                    if (customerCode > 0)
                        if (customerCode != fbCustomer.GetCodeToInt())
                        {
                            // 거래처정보
                            this.RefreshCustomerInfo(customerCode);
                            this.fbCustomer.SetTextCode(m_dtRowCust["code"], m_dtRowCust["comp_alias"]);
                            
                        }
                }

                // charge_name comes from the join in LoadMaster, so the employee is shown only for
                // a saved master.
                if (MasterIndex > 0)
                {
                    this.fbEmployee.SetTextCode(m_dtRowMst["make_charge_code"], m_dtRowMst["charge_name"]);
                }

                this.txtRemarks.Text = m_dtRowMst["remarks"].ToString();

                // makemode 0 selects rdoMakeMode1 and any other value selects rdoMakeMode2, the
                // same mapping AssignMasterData and the radio handlers write back.
                if (Int32.Parse(m_dtRowMst["makemode"].ToString()) == 0)
                {
                    this.rdoMakeMode1.IsChecked = true;
                }
                else
                {
                    this.rdoMakeMode2.IsChecked = true;
                }

                return true;
			}
			catch (Exception ex)
			{
				GMod.ExceptionCommon(ex);
				return false;
			}
			finally
			{
				// The flag is cleared in finally, so handlers resume writing even if filling the
				// screen threw.
				m_isRefreshMaster = false;
			}
		}

		private void SetInputEnabled(bool _isEnabled)
		{
			if (GVar.LoginUser.IsAdmin)
			{
				cmbOfficeCategory.IsEnabled = _isEnabled;
			}

			// Disabling panelMaster and grid editing is how read-only authority is enforced on
			// screen.
			panelMaster.IsEnabled = _isEnabled;

            // 그리드 항목 직접 수정을 허용하지 않는다.
            this.tableView1.AllowEditing = _isEnabled;
        }

		/* ==========================================================
		 선택된 거래처의 참고사항을 읽어옴.
		========================================================== */
        private void RefreshCustomerInfo(int _customerCode)
		{
			// 이전 거래처의 정보를 삭제한다.
            ClearCustomerInfo();

            // han_deposit_amt is selected only when the AddonHanForYu option is on. The inner join
            // to employees on charge_code means a customer without a matching employee is treated
            // as not found.
            StringBuilder sb = new StringBuilder();
            sb.Append("select c.code, c.comp_alias, c.charge_code, c.charge_code2, c.ceo_name, c.comp_sn, c.telno, c.hpno, c.faxno, c.tradestop_yn, c.vattype, c.limit_amt");
            sb.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate, c.cur_recvbl AS cur_baln");
            sb.Append(", e1.name AS charge_name");
            if (GVar.ConfigDB.AddonHanForYu)
            {
                sb.Append(", c.han_deposit_amt");
            }
            sb.Append(" from customers c");
            sb.Append(" inner join employees e1 on c.charge_code = e1.code");
            sb.AppendFormat(" where c.code = {0}", _customerCode);

            string sqlstr = sb.ToString();

            // A null result (query failure) leaves m_dtRowCust null and the finder unchanged,
            // while an empty result clears the customer finder.
            DataTable dtTable = GVar.Db.GetDataTable(sqlstr);
            if (dtTable == null)
                return;

            if (dtTable.Rows.Count > 0)
            {
                m_dtRowCust = dtTable.Rows[0];

                // Outside RefreshMaster, picking a customer also sets the responsible employee to
                // that customer's charge person; during a refresh the stored make_charge_code is
                // kept.
                if (!m_isRefreshMaster)
                {
                    fbEmployee.SetTextCode(m_dtRowCust["charge_code"], m_dtRowCust["charge_name"]);
                }
            }
            else
                fbCustomer.SetTextCode(string.Empty, string.Empty);
            
        }

		// 거래처정보 삭제
		private void ClearCustomerInfo()
		{
            m_dtRowCust = null;
        }

        // 마지막 변경일자
        private void RefreshMaster_DataUpdated()
		{
			this.txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", m_dtRowMst["data_updated"]);
			this.txtDataUpdaterName.Text = m_dtRowMst["data_updater_name"].ToString();
			this.txtDataUpdater.Text = string.Format("({0})", m_dtRowMst["data_updater"]);
		}

		/// <summary>
		/// If a saved master has only the blank row left, it is deleted before MasterIndex is reset
		/// to -1. The detail table is cleared rather than replaced, so the grid binding and schema
		/// survive for the next load.
		/// </summary>
		private void ClearScreen()
		{
			if (MasterIndex != -1)
			{
				if (m_dtTableDet != null)
				{
					if (m_dtTableDet.Rows.Count <= 1)
					{
                        m_dbMst.DeleteEmptyMaster(MasterIndex);
					}
				}
				MasterIndex = -1;
			}

			this.txtMidx.Text = string.Empty;
			this.txtMakenum.Text = string.Empty;
			this.dtpMakedate.ToDay();
			this.fbCustomer.ClearTextAndCode();
			this.ClearCustomerInfo();
			this.txtRemarks.Text = string.Empty;

            // Placeholder audit values shown until a saved master is displayed.
            this.txtDataCreated.Text = "0000-00-00 00:00:00";
			this.txtDataCreatorName.Text = Properties.Resources.Str00396; ;
			this.txtDataCreator.Text = "(0)";
			this.txtDataUpdated.Text = "0000-00-00 00:00:00";
			this.txtDataUpdaterName.Text = Properties.Resources.Str00396; ;
			this.txtDataUpdater.Text = "(0)";

			if (m_dtTableDet != null)
			{
				m_dtTableDet.Clear();
			}
        }

		/// <summary>
		/// Master 관련 이벤트핸들러
		/// </summary>

		private void fbCustomer_AfterFind(object sender, bool succ)
		{
            // for update.
            if (this.MasterIndex != -1)
            {
                // For a saved slip the new ccode is written at once, but only if it differs;
                // RefreshCustomerInfo is not called on this path, so the employee is not replaced.
                if (!TableBase.ChangedAssign(this.m_dtRowMst, "ccode", fbCustomer.GetCodeToInt()))
                {
                    return;
                }

                this.UpdateMaster("ccode");

                return;
            }
            // for Add New.
            else if (MasterIndex == -1)
            {
                // For a new slip the code is only kept in the unsaved row, where InsertMaster
                // picks it up. Loading the customer info also fills the employee from the
                // customer's charge person.
                TableBase.ChangedAssign(this.m_dtRowMst, "ccode", fbCustomer.GetCodeToInt());

                RefreshCustomerInfo(fbCustomer.GetCodeToInt());
                return;
            }
        }

		// 자동 저장
		private bool InsertMaster()
		{
            // Called from tableView1_CellValueChanged when the first product is entered on a new
            // slip. The midx is read back from the row after InsertRow, so the insert must set it;
            // the first detail row then gets this midx before it is inserted itself.
            if (m_isReadOnlyAuth)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            if (!this.AssignMasterData())
			{
				return false;
			}

            if (!this.m_dbMst.InsertRow(m_dtRowMst, false))
			{
				return false;
			}

			this.MasterIndex = (int)m_dtRowMst["midx"];

			this.RefreshMaster(true);

			m_dtTableDet.Rows[0]["midx"] = this.MasterIndex;

            return true;
        }

		/// <summary>
		/// Copies every header input into the master row before the first insert. Clearing
		/// txtRemarks.IsModified stops the remarks focus-loss handler from saving the same text a
		/// second time.
		/// </summary>
		private bool AssignMasterData()
		{
			TableBase.ChangedAssign(m_dtRowMst, "ocode", cmbOfficeCategory.SelectedValue);
            TableBase.ChangedAssign(m_dtRowMst, "ccode", fbCustomer.GetCodeToInt());
            TableBase.ChangedAssign(m_dtRowMst, "makedate", this.dtpMakedate.DateTime);
            TableBase.ChangedAssign(m_dtRowMst, "make_charge_code", this.fbEmployee.GetCodeToInt());
            TableBase.ChangedAssign(m_dtRowMst, "remarks", this.txtRemarks.Text);

            if (this.rdoMakeMode1.IsChecked == true)
            {
                TableBase.ChangedAssign(m_dtRowMst, "makemode", 0);
            }
            else
            {
                TableBase.ChangedAssign(m_dtRowMst, "makemode", 1);
            }

            this.txtRemarks.IsModified = false;

			return true;
		}

		/// <summary>
		/// Every update stamps the login user as updater. For "data_updated", the current time is
		/// assigned, and when TableBase.ChangedAssign reports no change the method returns true
		/// without saving. For any other field the named field is saved and the audit text
		/// refreshed.
		/// </summary>
		private bool UpdateMaster(string _fieldName)
		{ 
            if (m_isReadOnlyAuth)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            TableBase.ChangedAssign(m_dtRowMst, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(m_dtRowMst, "data_updater_name", GVar.LoginUser.UserName);
            if (_fieldName == "data_updated")
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, "data_updated", DateTime.Now))
                {
                    return true;
                }
            }

            if (!m_dbMst.UpdateRow(m_dtRowMst, _fieldName))
			{
				return false;
			}

			this.RefreshMaster_DataUpdated();

			return true;
		}

        /// <summary>
        /// For a new slip the date stays only on the control until AssignMasterData copies it at
        /// insert time.
        /// </summary>
        private void dtpMakedate_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (m_isRefreshMaster)
            {
                return;
            }

            // for update.
            if (this.MasterIndex != -1)
            {
                if (!TableBase.ChangedAssign(this.m_dtRowMst, "makedate", this.dtpMakedate.DateTime))
                {
                    return;
                }

                this.UpdateMaster("makedate");
            }
        }

		private void txtRemarks_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			// Remarks are saved on focus loss only for a saved slip, only when the text was
			// modified, and not during a refresh.
			if (MasterIndex != -1 && txtRemarks.IsModified && !m_isRefreshMaster)
			{
				if (!TableBase.ChangedAssign(m_dtRowMst, "remarks", this.txtRemarks.Text))
				{
					return;
				}

				this.UpdateMaster("remarks");

                this.txtRemarks.IsModified = false;
            }
		}

		/// <summary>
		/// Detail 관련 이벤트핸들러
		/// </summary>

		private int DeleteDetail(bool _isAllDelete)
		{
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL))
            {
                return 0;
            }

            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1)
			{
				return 0;
			}

			bool isFocusedRowSelect = false;

			if (!_isAllDelete)
			{
				// With nothing selected, the focused row is selected temporarily;
				// isFocusedRowSelect lets a cancel undo that selection.
				if (dataGrid1.SelectedItems.Count == 0)
				{
					dataGrid1.SelectItem(tableView1.FocusedRowHandle);
					isFocusedRowSelect = true;
				}
			}
			else
			{
				dataGrid1.SelectAll();
				isFocusedRowSelect = true;
			}

			int newRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);

			// A lone selection that is the trailing blank row is refused. A lone row with a
			// negative key was never saved, so it is removed only from the local table and 0 is
			// returned, meaning no success message is shown.
			if (dataGrid1.SelectedItems.Count == 1)
			{
				if (dataGrid1.GetSelectedRowHandles()[0] == newRowHandle)
				{
					MsgBox.ShowInformation(Properties.Resources.MSG_DEL_LAST_ROW);
					if (isFocusedRowSelect)
					{
						dataGrid1.UnselectAll();
					}
					return 0;
				}

				// 공란이면 바로 삭제
				int keyValue = (int)((DataRowView)dataGrid1.SelectedItems[0])[this.m_dbDet.KeyField2];
				if (keyValue < 0)
				{
					GVar.Db.DataRowDelete(m_dtTableDet, keyValue);
					return 0;
				}
			}
			
            // zero base 인 listindex 대신 handle인 1base로 된 숫자를 지정
			dataGrid1.UnselectItem(newRowHandle);

			string msg;
			string caption;
			if (!_isAllDelete)
			{
				caption = Properties.Resources.Str02600; ;
				msg = string.Format(J3Main.Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid1.SelectedItems.Count);
			}
			else
			{
				caption = Properties.Resources.Str00003; ;
				msg = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
			}

			if (MsgBox.ShowYesNo(msg, caption) == MessageBoxResult.No)
			{
				if (isFocusedRowSelect)
				{
					dataGrid1.UnselectAll();
				}
				return 0;
			}

			// 체크되어진 Key 값을 모두 string 배열에 담아둔다. Key는 이 실티이블에서 고유
			string[] keyValues = new string[dataGrid1.SelectedItems.Count];

			int k = 0;
			foreach (var row in dataGrid1.SelectedItems)
			{
				keyValues[k++] = ((DataRowView)row)[this.m_dbDet.KeyField2].ToString();
			}

			int deletedRowCount = 0;
			for (int i = 0; i < keyValues.Length; i++)
			{
				// Stops at the first database failure and returns the count deleted so far.
				if (!this.m_dbDet.DeleteRow(this.MasterIndex.ToString(), keyValues[i], false))
				{
					return deletedRowCount;
				}

				// 마지막에서 체크된 row를 삭제해 나가면 인덱스 오류는 없음.
                deletedRowCount += 1;
				GVar.Db.DataRowDelete(m_dtTableDet, keyValues[i]);
			}

			return deletedRowCount;
		}

        /// <summary>
        /// A call with no argument binds to this overload rather than to AddNewRow(int) with its
        /// optional position, so rows added this way do not get the qty = 0 default.
        /// </summary>
        private DataRow AddNewRow()
        {
            DataRow newRow = this.m_dbDet.GetNewRow(this.m_dtTableDet);
            newRow["midx"] = this.MasterIndex;
            newRow["data_creator"] = GVar.LoginUser.UserCode;
            newRow["data_updater"] = GVar.LoginUser.UserCode;
            return newRow;
        }

        /// <summary>
		/// Spread Event Handler
		/// </summary>

		private void tableView1_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key != Key.Return)
			{
				return;
			}

			if (this.dataGrid1.View.ActiveEditor == null)
			{
				return;
			}

			var fields = new[] { "pname" };
			if (!fields.Contains(this.dataGrid1.CurrentColumn.FieldName))
			{
				return;
			}

			string focusedText = string.Empty;
			string activeEditorText = string.Empty;
			if (this.dataGrid1.GetFocusedValue() != null)
			{
				focusedText = this.dataGrid1.GetFocusedValue().ToString();
			}
			if (this.dataGrid1.View.ActiveEditor != null && this.dataGrid1.View.ActiveEditor.EditValue != null)
			{
				activeEditorText = this.dataGrid1.View.ActiveEditor.EditValue.ToString();
			}

			if (focusedText == string.Empty && activeEditorText == string.Empty)
			{
				this.dataGrid1.View.ActiveEditor.EditValue = 1;
				this.dataGrid1.View.ActiveEditor.EditValue = string.Empty;
			}
		}

		// 전표 상품찾기
		private void GridColumn_Pname_Validate(object sender, GridCellValidationEventArgs e)
		{
			int listIndex = this.dataGrid1.GetListIndexByRowHandle(e.RowHandle);

			if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
			{
				ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
				param.IsAllowProdAddNew = false;
                param.Ccode = this.fbCustomer.GetCodeToInt();
				param.BizMode = BizMode.SALE;
				param.Ocode = (int)this.m_dtRowMst["ocode"];
				param.Scode = GVar.LoginUser.StoreHouseCode;
				var finder = new J3Main.DbObject.ProductTable.DataFind();
				this.m_prodFindedTable = TableBase.ShowMuitiFindWindow(finder, param, Window.GetWindow(this));
			}
			else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
			{
				ProductFindWindow.Params param = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
				param.IsAllowProdAddNew = false;
                param.Ccode = this.fbCustomer.GetCodeToInt();
                param.BizMode = BizMode.SALE;
				param.Ocode = (int)this.m_dtRowMst["ocode"];
				param.Scode = GVar.LoginUser.StoreHouseCode;
				var finder = new J3Main.DbObject.ProductTable.DataFind();
				this.m_prodFindedTable = TableBase.ShowMuitiFindWindow(finder, param, Window.GetWindow(this));
			}
			else
			{
				ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
				param.IsAllowProdAddNew = false;
                param.Ccode = this.fbCustomer.GetCodeToInt();
				param.BizMode = BizMode.SALE;
				param.Ocode = (int)this.m_dtRowMst["ocode"];
				param.Scode = GVar.LoginUser.StoreHouseCode;
				var finder = new J3Main.DbObject.ProductTable.DataFind();
				this.m_prodFindedTable = TableBase.ShowMuitiFindWindow(finder, param, Window.GetWindow(this));
			}

			// The first found product is written through the active editor; any further products
			// are added by tableView1_CellValueChanged from m_prodFindedTable. With no result the
			// editor closes and, after Enter, focus stays on the cell.
			if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
			{
                this.InputProduct(listIndex, m_prodFindedTable.Rows[0], true);
			}
			else
            {
				this.dataGrid1.View.HideEditor();
				if (this.dataGrid1.IsEnterKeyPressed)
				{
					this.dataGrid1.StayCurrentCell(e);
				}
			}
		}

		private void tableView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
            // 값이 변경되지 않았으니 종료
			if (e.OldValue == e.Value)
			{
				return;
			}

			DataRowView dr = (DataRowView)dataGrid1.GetRow(e.RowHandle);

			// Without input authority the old value is put back and the row is reselected instead
			// of saving.
			if (m_isReadOnlyAuth)
			{
				MsgBox.ShowInformation(Properties.Resources.Str04008);

				dr[e.Column.FieldName] = e.OldValue;

				dataGrid1.CurrentColumn = this.dataGrid1.GetFirstTabColumn(this.IsTabStopColumn);
				this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
				return;
			}

			int listIndex = this.dataGrid1.GetListIndexByRowHandle(e.RowHandle);
			DataRow row = m_dtTableDet.Rows[listIndex];

			// An Added row is not saved yet: only a pname change is accepted, and other columns
			// are reverted, so a product must be chosen first. A new slip saves its master here
			// before the detail insert.
			if (row.RowState == DataRowState.Added)
			{
				if (e.Column.FieldName != "pname")
				{
					row[e.Column.FieldName] = e.OldValue;
					return;
				}
				// Master.InserRow(), Row_Count=1 반드시 실행, Detail.InsertRow(0)
				// UpdateMaster("data_updated") 이런것을 할 필요가 없다.
				if (MasterIndex == -1)
				{
					if (!InsertMaster())
					{
						return;
					}
				}

				// Example for three products chosen on the blank last row: row 0 is inserted and a
				// blank row appended; product 2 goes into that last row, is inserted and another
				// blank row appended; the same happens for product 3, then i reaches 3 and the
				// loop ends with three saved rows plus a blank row. An insert failure ends the
				// loop early.
				DataRow nextrow = row;
				int i = 0;
				while (true)
				{
					if (!m_dbDet.InsertRow(nextrow, m_dtRowMst, true, false))
					{
						break;
					}

					// 그리드 마지막 로우이면 새로 만듬,
					if (listIndex == m_dtTableDet.Rows.Count - 1)
					{
						this.AddNewRow();
					}
					else
					{
						// Find창에서 다수가 선택되어 검색되었다면 다음번째 Row을 만듬.
						if (i < m_prodFindedTable.Rows.Count - 1)
						{
							this.AddNewRow(listIndex + 1);
						}
					}

					i++;

					if (i >= m_prodFindedTable.Rows.Count)
					{
						break;
					}

					listIndex = m_dtTableDet.Rows.Count - 1;
					nextrow = m_dtTableDet.Rows[listIndex];
					InputProduct(listIndex, m_prodFindedTable.Rows[i], false);
				}
            }
            else
            {
                // For a saved row, an edit the DataRow still holds as a proposed version is
                // committed first; if the database update fails, RejectChanges restores the stored
                // values.
                this.m_dOldQty = (double)row["qty"];

                if (row.RowState == DataRowState.Unchanged && row.HasVersion(DataRowVersion.Proposed))
                {
                    row.EndEdit();
                }

                int customerCode = fbCustomer.GetCodeToInt();

                if (!this.UpdateDetail(row, listIndex))
                {
                    row.RejectChanges();
                }
                
            }
		
              // Any detail change on a slip not marked new also stamps the master's data_updated.
              if (!m_isNewMaster)
                {
                    this.UpdateMaster("data_updated");
                }
        }
        /// <summary>
        /// Stamps the login user as updater on the row before saving it against the current master.
        /// </summary>
        private bool UpdateDetail(DataRow _dtRow, int _listindex)
        {
            if (m_isReadOnlyAuth)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;
            if (!m_dbDet.UpdateRow(_dtRow, m_dtRowMst, false))
            {
                return false;
            }
            
            return true;
        }

		/// <summary>
		/// oldPcode holds the row's KeyField2 value. A positive value (a saved row) keeps its qty,
		/// while a row with a value of 0 or less takes qty from the finder row. Example: a new row
		/// keyed -1 with finder qty 5 gets 5; a saved row keyed 3 with qty 10 keeps 10. The method
		/// always returns true.
		/// </summary>
		private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
		{
			DataRow dr = m_dtTableDet.Rows[_listindex];

			double oldQty = (double)dr["qty"];
			int oldPcode = (int)dr[this.m_dbDet.KeyField2];

			int master_ocode = (int)this.m_dtRowMst["ocode"];
			int customerCode = fbCustomer.GetCodeToInt();

			int newPcode = (int)_prodFindedRow["code"];

            double qty = 0;
            if (oldPcode > 0)
                qty = (double)dr["qty"];
            else
            {
                qty = Convert.ToDouble(_prodFindedRow["qty"]);
            }
            
            
            // While the cell is being edited, the name goes through the active editor so the grid
            // commits it as the cell's edit; otherwise it is written straight into the row.
            if (_isActiveEditor == true)
            {
                this.dataGrid1.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else
            {
                dr["pname"] = _prodFindedRow["name"];
            }
            dr["pcode"] = newPcode;
            dr["pcode1"] = _prodFindedRow["code1"];
            dr["pcode2"] = _prodFindedRow["code2"];
            dr["pnorm"] = _prodFindedRow["norm"];

            if (oldPcode <= 0)
            {
                dr["qty"] = qty;
            }

            return true;
		}

		private void tableView1_GotFocus(object sender, System.Windows.RoutedEventArgs e)
		{
			// 처음에 키보드가 안먹히므로 포커스를 다시잡아 준다.
			if (this.m_dtTableDet != null && this.m_dtTableDet.Rows.Count == 1 && this.tableView1.ActiveEditor == null)
			{
				this.tableView1.ShowEditor();
			}
		}

        /// <summary>
        /// A row whose ordqty is nonzero has already been turned into an order, so its product and
        /// quantity editors are cancelled.
        /// </summary>
        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            DataRowView dr = (DataRowView)e.Row;
            bool isOrders = false;

            if (double.Parse(dr["ordqty"].ToString()) != 0)
                isOrders = true;

            if (e.Column == this.col_pname)
            {
                if (isOrders)
                    e.Cancel = true;
            }
            else if (e.Column == this.col_qty)
            {
                if (isOrders)
                    e.Cancel = true;
            }
        }

        /// <summary>
        /// Only a saved slip saves the mode immediately (rdoMakeMode1 is 0, otherwise 1); a new
        /// slip picks it up in AssignMasterData.
        /// </summary>
        private void rdoMakeMode1_Click(object sender, RoutedEventArgs e)
        {

            if (MasterIndex != -1 && !m_isRefreshMaster)
            {
                int tmp = 0;

                if (this.rdoMakeMode1.IsChecked == true)
                {
                    tmp = 0;
                }
                else
                {
                    tmp = 1;
                }

                if (!TableBase.ChangedAssign(m_dtRowMst, "makemode", tmp))
                {
                    return;
                }

                this.UpdateMaster("makemode");
            }
        }

        /// <summary>
        /// Mirror of rdoMakeMode1_Click with rdoMakeMode2 mapping to 1; only an actual change is
        /// saved.
        /// </summary>
        private void rdoMakeMode2_Click(object sender, RoutedEventArgs e)
        {

            if (MasterIndex != -1 && !m_isRefreshMaster)
            {
                int tmp = 0;

                if (this.rdoMakeMode2.IsChecked == true)
                {
                    tmp = 1;
                }
                else
                {
                    tmp = 0;
                }

                if (!TableBase.ChangedAssign(m_dtRowMst, "makemode", tmp))
                {
                    return;
                }

                this.UpdateMaster("makemode");
            }
        }

        /// <summary>
        /// _insertPos is passed to the detail helper, with -1 as the default; unlike the
        /// parameterless overload, this one also sets qty to 0.
        /// </summary>
        private DataRow AddNewRow(int _insertPos = -1)
        {
            DataRow newRow = this.m_dbDet.GetNewRow(this.m_dtTableDet, _insertPos);
            newRow["midx"] = this.MasterIndex;
            newRow["qty"] = 0; 
            newRow["data_creator"] = GVar.LoginUser.UserCode;
            newRow["data_updater"] = GVar.LoginUser.UserCode;
            return newRow;
        }

        private void DataUpdate()
        {
            // The trailing blank row is excluded, so the progress maximum and the loop both stop
            // one short of the row count; rows that fail to update are rolled back and the loop
            // continues.
            double maxProgrCnt = (double)(m_dtTableDet.Rows.Count - 1);
            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(this.Owner, J3Main.Properties.Resources.Str06247, maxProgrCnt);

            for (int i = 0; i < m_dtTableDet.Rows.Count - 1; i++)
            {
                DataRow row = m_dtTableDet.Rows[i];
                if (!this.UpdateDetail(row, i))
                {
                    row.RejectChanges();
                }

                dlg.Increase();
            }

            dlg.Close();

            //// Detail에서 추가,삭제,변경된 것이 있으면 DataUpdated 정보를 업데이트 한다.
            if (!m_isNewMaster)
            {
                this.UpdateMaster("data_updated");
            }
        }
        
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (!IsInitialized)
            {
                return;
            }

            // Only a column change caused by Enter is handled. Moving to the next cell fires this
            // handler again, so non-editable columns are skipped one after another until an
            // editable one is reached.
            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid1.IsEnterKeyPressed)
            {
                return;
            }

            if (!IsTabStopColumn(e.NewColumn.FieldName))
            {
                tableView1.MoveNextCell();
            }
        }

        /// <summary>
        /// A column is a stop unless it is missing or its AllowEditing is explicitly False; Default
        /// and True both count as stops.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            bool isStop = true;

            if (dataGrid1.Columns[_fieldName] == null)
            {
                return false;
            }

            if ((DefaultBoolean)dataGrid1.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DefaultBoolean.False)
            {
                isStop = false;
            }

            return isStop;
        }

        /// <summary>
        /// 담당자를 찾았을 때 수행하는 이벤트 핸들러
        /// </summary>
        private void fbEmployee_AfterFind(object sender, bool succ)
        {
            // A failed search is ignored; a saved slip saves the new employee at once, while a new
            // slip collects it at insert.
            if (!succ)
            {
                return;
            }

            // for update.
            if (MasterIndex != -1 && !m_isRefreshMaster)
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, "make_charge_code", fbEmployee.GetCodeToInt()))
                {
                    return;
                }

                this.UpdateMaster("make_charge_code");
            }
        }

        private void btnMakeRequest_Click(object sender, RoutedEventArgs e)
        {
            MakeConfirmMovePlanWindow win = new MakeConfirmMovePlanWindow();
            win.Owner = this.Owner;

            // The window works within the selected office, and the slip is reloaded only on OK
            // with a positive master index.
            win.m_ocode = Int32.Parse(cmbOfficeCategory.SelectedValue.ToString());
            if (win.ShowDialog() == true && win.ResultMasterIdx > 0)
            {
                RefreshDataTable(win.ResultMasterIdx);
            }
        }

        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // 다른 위치에서 클릭처리 했으면 쿼리문도 못날리고 컨트롤도안됨.
            // 따라서 비동기 호출 핸들러로 아래 명령을 발생해서 강제로 선택된 셀클릭처리
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick));
        }

        private void CellButtonClick()
        {
            BomMode bomMode = BomMode.JEONG;

            if (this.MasterIndex == -1)
                return;

            int rowHandle = this.tableView1.FocusedRowHandle;

            DataRowView sourceViewRow = this.dataGrid1.GetRow(rowHandle) as DataRowView;
            if (sourceViewRow == null)
            {
                return;
            }

            int seq = (int)sourceViewRow[this.m_dbDet.KeyField2];
            // A seq not above 0 belongs to a row that has not been saved (행삽입 gives such rows keys
            // below 0), and such a row has nothing to order.
            if (seq <= 0)
            {
                return;
            }

            // Only a click in ord_status acts. If the row's ordqty on screen differs from the
            // database value, the whole slip is reloaded instead of opening the dialog.
            if (this.dataGrid1.CurrentColumn.FieldName == "ord_status")
            {
                double curOrderQty = (double)sourceViewRow["ordqty"];
                string sqlstr = string.Format("SELECT ordqty FROM {0} WHERE midx={1} AND seq={2}", DET_TABLE_NAME,
                    sourceViewRow[this.m_dbDet.KeyField], sourceViewRow[this.m_dbDet.KeyField2]);
                if (curOrderQty != (double)GVar.Db.ExecuteScalarObject(sqlstr))
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str08180);
                    this.RefreshDataTable(this.MasterIndex);
                    return;
                }
                
                // makemode 0 maps to BomMode.JEONG and any other value to BomMode.YEO.
                if (Int32.Parse(m_dtRowMst["makemode"].ToString()) == 0)
                {
                    bomMode = BomMode.JEONG;
                }
                else
                {
                    bomMode = BomMode.YEO;
                }

                string _sBundlenum = string.Empty;
                // In read-only mode this yields an empty bundle number after showing a message.
                _sBundlenum = BundLenRenewal();

                MakePlanOrderSaveDialog dlg = new MakePlanOrderSaveDialog(bomMode, this.MasterIndex, seq, _sBundlenum);
                dlg.Owner = this.Owner;
                if (dlg.ShowDialog() == true)
                {
                    // Only the one row is reloaded, so its new ordqty and status appear without
                    // reloading the slip.
                    this.ReloadRequestRow(this.MasterIndex, seq);
                }
            }
        }

        /// <summary>
        /// 특정 ROW에 정보를 최신 상태로 업데이트한다.
        /// </summary>
        private void ReloadRequestRow(int _midx, int _seq)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(GetSqlSelect());
            sb.AppendFormat(" WHERE a.midx={0} AND a.seq={1}", _midx, _seq);

            string sqlstr = sb.ToString();

            var table = GVar.Db.GetDataTable(sqlstr);
            if (table == null || table.Rows.Count == 0)
            {
                return;
            }

            GVar.Db.DataRowOverwrite(table.Rows[0], this.m_dtTableDet);

            this.dataGrid1.UnselectItem(this.tableView1.FocusedRowHandle);
            tableView1.MoveLastRow();
            this.dataGrid1.CurrentColumn = this.dataGrid1.GetFirstTabColumn(this.IsTabStopColumn);
        }

        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // ord_status is computed per row: empty when qty is null, Str08178 when ordqty is 0,
            // and Str08177 otherwise.
            if (e.IsGetData && e.Column == this.col_ord_status)
            {
                string val = string.Empty;

                if (e.GetListSourceFieldValue("qty") != DBNull.Value)
                {
                    double qty = Convert.ToDouble(e.GetListSourceFieldValue("qty"));
                    double orderQty = Convert.ToDouble(e.GetListSourceFieldValue("ordqty"));

                    if (orderQty == 0)
                    {
                        val = J3Main.Properties.Resources.Str08178;
                    }
                    else
                    {
                        val = J3Main.Properties.Resources.Str08177;
                    }
                }

                e.Value = val;
            }
        }

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            this.dataGrid1.RowChangedSelection(e);
        }

        private void btnExportToMakeOrdAll_Click(object sender, RoutedEventArgs e)
        {
            BomMode bomMode = BomMode.JEONG;
            string sqlstr;

            // Requires a saved slip with at least one real row besides the blank one.
            if (this.MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str08181);
                return;
            }

            // The trailing blank row and any empty rows are unselected so only real rows are
            // exported.
            int lastRowHandle = this.dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
            this.dataGrid1.UnselectItem(lastRowHandle);
            m_dbDet.UnSelectEmptyRows(this.m_dtTableDet, this.dataGrid1);

            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str06712);
                return;
            }

            // If any selected row already has a nonzero ordqty, the export stops and focus moves
            // to that row.
            foreach (DataRowView row in dataGrid1.SelectedItems)
            {
                if ((double)row["ordqty"] != 0)
                {
                    int listindex = this.m_dtTableDet.Rows.IndexOf(row.Row);
                    this.tableView1.FocusedRowHandle = this.dataGrid1.GetRowHandleByListIndex(listindex);
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str08182);
                    return;
                }
            }

            // The rows are copied to an array first because ReloadRequestRow changes the grid
            // selection during the loop.
            DataRow[] rowDets = this.dataGrid1.SelectedItems.Cast<DataRowView>().Select(dr => dr.Row).ToArray();
                

            if (Int32.Parse(m_dtRowMst["makemode"].ToString()) == 0)
            {
                bomMode = BomMode.JEONG;
            }
            else
            {
                bomMode = BomMode.YEO;
            }

            // 오더 일반사항을 입력하는 다이얼로그를 띄움.
            var dlg = new MakePlanOrderSaveAllDialog(bomMode, this.m_dtRowMst);
            dlg.Owner = this.Owner;
            if (dlg.ShowDialog() != true)
            {
                return;
            }

            DateTime dtOrderDate = dlg.ResultDate;
            int storehouseCode = dlg.ResultStorehouseCode;
            int makeType = dlg.ResultMakeType;
            int mftCode = dlg.ResultMftTypeCode;
            int orderType = dlg.ResultOrderType;
            int bomType = dlg.ResultBomType;
            int bomTypeSeq = dlg.ResultBomType_Seq;

            string _sBundlenum = string.Empty;
            // A single bundle number is fetched and shared by all rows in this export.
            _sBundlenum = BundLenRenewal();

            int errorCount = 0;
            int succCount = 0;
            ProgressDialog progrDlg = new ProgressDialog();
            progrDlg.Show(this.Owner, J3Main.Properties.Resources.Str08183, rowDets.Length);
            for (int i = 0; i < rowDets.Length; i++)
            {
                double curOrderQty = (double)rowDets[i]["ordqty"];
                sqlstr = string.Format("SELECT ordqty FROM {0} WHERE midx={1} AND seq={2}", DET_TABLE_NAME,
                    rowDets[i][this.m_dbDet.KeyField], rowDets[i][this.m_dbDet.KeyField2]);
                // A row whose ordqty on screen no longer matches the database is skipped; each
                // exported row is reloaded so its new ordqty and status show.
                if (curOrderQty != (double)GVar.Db.ExecuteScalarObject(sqlstr))
                {
                    errorCount += 1;
                }
                else if (this.ExportToMakeOrdAll(bomMode, dtOrderDate, rowDets[i], storehouseCode, makeType, mftCode, orderType
                          , bomType, _sBundlenum, bomTypeSeq))
                {
                    succCount += 1;
                    this.ReloadRequestRow(this.MasterIndex, (int)rowDets[i]["seq"]);
                    
                }

                // Progress 바는 항상 갱신
                progrDlg.Increase();
            }
            progrDlg.Close();
        }

        // 그리드의 값을 생산 오더에 입력하고 성공하면 최신 값을 반영
        // 생산오더 전표에 입력 시에 번들 숫자에 대한 리턴값을 반영하기 때문에 꼭 리턴 값을 테이블에 반영해줘야 함.
        private bool ExportToMakeOrdAll(BomMode _bomMode, DateTime _dtOrdDate, DataRow _RowDet, int _sCode, int _iMakeType, int _iMftTypeCode, int _iOrderType
                                        , int _iBomType, string _sBundlenum, int _iBoxType_Seq = 0)
        {
            // nG and nS come back from ExportToMakeOrd and identify the order just created; they
            // are passed to MakePlanOrder, and to DeleteToMakeOrd if MakePlanOrder returns 0 or
            // less.
            int nG = -1;
            int nS = -1;

            // 생산 전용 상품을 오더로 옮김
            if (!this.m_dbDet.ExportToMakeOrd(_bomMode, _dtOrdDate, m_dtRowMst, _RowDet, _sCode, _iOrderType, _iBomType, _iMftTypeCode, _iBoxType_Seq, _sBundlenum, out nG, out nS))
            {
                return false;
            }
            // 옮겨진 오더를 생산 지시로 설정
            if (this.m_dbDet.MakePlanOrder(_RowDet, _dtOrdDate, _iMakeType, string.Empty, nG, nS) <= 0)
            {
                // 생산지시 실패시에 오더도 삭제
                this.m_dbDet.DeleteToMakeOrd(_bomMode, nG, nS);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the next bundle number for the slip whose midx is shown in txtMidx; in read-only
        /// mode it shows a message and returns an empty string.
        /// </summary>
        private string BundLenRenewal()
        {
            if (m_isReadOnlyAuth)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04008);
                return string.Empty;
            }

            return this.m_dbDet.GetBundleNumNext(this.txtMidx.Text); ;
        }
    }
}
