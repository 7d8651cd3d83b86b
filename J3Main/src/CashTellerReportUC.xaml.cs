/*
 * Builds a dated cash ledger in a grid from three sources: payment rows as money out, receive rows
 * as money in, and cashbook income and outlay rows, all pulled through one UNION ALL query.
 * RefreshSheet assembles that SQL from the period, office, account kind and cashbook account
 * filters, then hands the table to AddBeginningBalance and RefreshBalance. AddBeginningBalance
 * puts an opening-balance row first, and RefreshBalance runs a cumulative balance down from it.
 * Dates are then numbered into groups, and the grid adds per-date subtotal rows and a grand total
 * row. Load, first render, key presses, the find box and SettermDate all lead into the same
 * RefreshSheet path.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Timers;

namespace J3Main
{
	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class CashTellerReportUC : MdiChildCommon
	{
        /// <summary>
        /// Per-user form settings keyed by this class name; they are passed to LoadedCommon and
        /// ClosingCommon.
        /// </summary>
        IConfigManager m_cfgForm = null;
        /// <summary>
        /// Per-user grid layout looked up by the form config's ID, so it must be created after
        /// m_cfgForm.
        /// </summary>
        IConfigManager m_cfgGrid = null;
        private bool m_bFrormFundAccounts = false;

        /// <summary>
        /// Timer used only by SettermDate to apply dates once after a delay; it is disposed in its
        /// first Elapsed handler.
        /// </summary>
        private System.Timers.Timer _timer;

        public CashTellerReportUC()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);            
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #region SettermDate
        /// <summary>
        /// Sets the period after a 500 ms delay instead of at once. InitControls calls
        /// termDate.ToDay() when the form loads, which would replace dates set directly before that
        /// point.
        /// </summary>
        public void SettermDate(DateTime mSelectedDate1, DateTime mSelectedDate2)
        {
            _timer = new System.Timers.Timer();
            _timer.Interval = 500;
            // The lambda captures both dates, so the handler gets the values passed to this call.
            _timer.Elapsed += (sender, e) => { _timer_Elapsed(mSelectedDate1, mSelectedDate2); };
            _timer.Enabled = true;
        }

        private void _timer_Elapsed(DateTime mSelectedDate1, DateTime mSelectedDate2)
        {
            // Elapsed fires on a thread-pool thread, so touching the date control and grid has to
            // be marshalled to the UI dispatcher.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.termDate.SelectedDate1 = mSelectedDate1;
                this.termDate.SelectedDate2 = mSelectedDate2;
                this.RefreshSheet();
            }));

            // Disposing the timer inside its first tick makes it act as a one-shot.
            _timer.Close();
            _timer.Enabled = false;
            _timer.Dispose();
        }
        #endregion
        #region InitControls
        /// <summary>
        /// A failure in setup closes the form before it is used.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (InitControls() == false)
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// Fills the filter controls and grid settings and selects today as the period; returns
        /// false only when LoadedCommon fails.
        /// </summary>
        private bool InitControls()
        {
            if (LoadedCommon(m_cfgForm) == false)
            {
                return false;
            }

            // With the office-director add-on the office list is fetched with mode 1 instead of 0.
            // In both cases an "all" item goes on top and the user's own office is preselected.
            if (GVar.ConfigDB.AddonOfficesDirector == true)
            {
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }

            // RefreshSheet reads the selected index, not the key: 0 pulls payments, receipts and
            // cashbook; 1 pulls payments and receipts only; 2 pulls cashbook only.
            List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
            list.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));
            list.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str04542));
            list.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str04543));
            this.cmbAcnt.ItemsSource = list;
            this.cmbAcnt.SelectedIndex = 0;

            InitSpread();

            this.termDate.ToDay();
                       

            return true;
        }

        private void InitSpread()
     {
			this.dataGrid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

			// Amount and balance columns show the configured number of decimal places.
			this.dataGrid.SetColumnTypeNumber("inmoney", GVar.ConfigDB.OptAmtDecNum, false);
			this.dataGrid.SetColumnTypeNumber("outmoney", GVar.ConfigDB.OptAmtDecNum, false);
			this.dataGrid.SetColumnTypeNumber("balance", GVar.ConfigDB.OptAmtDecNum, false);
		}
        #endregion
        #region Form

        /// <summary>
        /// Closes the form after rendering if the user lacks view/use rights for it.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE,
                false, true, true) == false)
            {
                this.Close();
                return;
            }
        }


        /// <summary>
        /// Saves the form settings and the grid layout so the next opening restores them.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            this.dataGrid.MjSaveLayout();
        }

        /// <summary>
        /// Shortcut keys act only with no modifier held: F5 queries, F7 prints, F8 exports to Excel
        /// and Esc closes. Marking the event handled stops the key from going further.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
            }
            else if (e.Key == Key.F7 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnPrint);
                e.Handled = true;
            }
            else if (e.Key == Key.F8 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnExcel);
                e.Handled = true;
            }
            else if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnClose);
                e.Handled = true;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        /// <summary>
        /// Stops with a message if the period is longer than a year; otherwise it builds the query,
        /// adds the balance and total rows and binds the result.
        /// </summary>
        private void RefreshSheet()
        {
			if (this.termDate.IsMoreThenOneYear() == true)
			{
				MsgBox.ShowInformation(Properties.Resources.MSG_VIEW_OVER_YEAR, "");
				return;
			}

			this.Cursor = Cursors.Wait;

			StringBuilder query = new StringBuilder();

            // Payments are added with the amount as outmoney and receipts with it as inmoney. Both
            // get the same fixed account label, padded to 50 characters.
            if (cmbAcnt.SelectedIndex < 2)
            {                
                query.Append("SELECT s.dealdate, '" + Properties.Resources.Str04542.PadRight(50) + "' AS acntname");
                query.Append(", c.comp_alias AS detail, 0 AS inmoney, s.amount AS outmoney");
                query.Append(" FROM payment AS s INNER JOIN customers AS c ON s.ccode = c.code");
                // With the director add-on, the join to office_x_office keeps only rows whose
                // office is a sub-office of the logged-in user's office.
                if (GVar.ConfigDB.AddonOfficesDirector == true)
                {
                     query.AppendFormat(" INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = {0})", GVar.LoginUser.OfficeCode);
                }
                query.AppendFormat(" WHERE s.dealdate BETWEEN '{0}' AND '{1}'", this.termDate.Text1, this.termDate.Text2);
                // Index 0 is the "all" item at the top, so no office filter is added for it.
                if (cmbOffice.SelectedIndex > 0)
                {
                    query.AppendFormat(" AND s.ocode = {0}", this.cmbOffice.SelectedValue);
                }
                query.Append(" AND s.amount <> 0");
                query.Append(" AND s.dealtype = 0");
                query.Append(" UNION ALL ");
                query.Append("SELECT s.dealdate, '" + Properties.Resources.Str04542.PadRight(50) + "' AS acntname");
                query.Append(", c.comp_alias AS detail, s.amount AS inmoney, 0 AS outmoney");
                query.Append(" FROM receive AS s INNER JOIN customers AS c ON s.ccode = c.code");
                if (GVar.ConfigDB.AddonOfficesDirector == true)
                {
                    query.AppendFormat(" INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = {0})", GVar.LoginUser.OfficeCode);
                }
                query.AppendFormat(" WHERE s.dealdate BETWEEN '{0}' AND '{1}'", this.termDate.Text1, this.termDate.Text2);
                if (this.cmbOffice.SelectedIndex > 0)
                {
                    query.AppendFormat(" AND s.ocode = {0}", this.cmbOffice.SelectedValue);
                }
                query.Append(" AND s.amount <> 0");
                query.Append(" AND s.dealtype = 0");
            }

            if (cmbAcnt.SelectedIndex != 1)
            {
                // The UNION ALL is needed only when the payment and receipt part was already
                // written, which is only the case for index 0.
                if (cmbAcnt.SelectedIndex == 0)
                {
                    query.Append(" UNION ALL ");
                }
                query.Append(" SELECT s.sdate AS dealdate, a.name AS acntname");
                query.Append(", s.detail, s.income AS inmoney, s.outlay AS outmoney");
                query.Append(" FROM cashbook AS s INNER JOIN cashbook_accounts AS a ON s.acntcode = a.code");
                if (GVar.ConfigDB.AddonOfficesDirector == true)
                {
                    query.AppendFormat(" INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = {0})", GVar.LoginUser.OfficeCode);
                }
                query.AppendFormat(" WHERE s.sdate BETWEEN '{0}' AND '{1}'", this.termDate.Text1, this.termDate.Text2);
                if (this.cmbOffice.SelectedIndex > 0)
                {
                    query.AppendFormat(" AND s.ocode = {0}", this.cmbOffice.SelectedValue);
                }
                query.Append(" AND s.ctype = 0");
                // Rows are limited to one cashbook account only when the find box holds a code.
                if (this.fbCashbookAcnt.Code != string.Empty)
                {
                    query.AppendFormat(" AND s.acntcode = {0}", this.fbCashbookAcnt.GetCodeToInt(0));
                }
            }
            // Ordinal sort on date, then account name, then detail, so rows with the same date are
            // next to each other for the date grouping below.
            query.Append(" ORDER BY 1, 2, 3");

            var sqlSelect = query.ToString();

            DataTable table = GVar.Db.GetDataTable(sqlSelect, true);

            // These columns are not in the query; they are filled here by AddBeginningBalance and
            // RefreshBalance.
            table.Columns.Add("balance", typeof(double));
            table.Columns.Add("rowtype", typeof(sbyte));

            // The opening row goes in at index 0, so the running balance starts at index 1.
            // Example: an opening balance of 1000, then in 200, then out 50, gives 1200 and 1150.
            AddBeginningBalance(table);
            RefreshBalance(table, 1);

            table.AcceptChanges();
            this.dataGrid.ItemsSource = table;

            if (table.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }

            if (table.Rows.Count > 0)
			{
				this.Cursor = Cursors.Wait;

				string[] summaryColumns = new string[] { "inmoney", "outmoney" };

				string groupField = "dateGroup";
				string lastDealdate = string.Empty;
				// Row 0 is the opening row and has no date, so the first date to compare with
				// comes from row 1.
				if (table.Rows.Count > 1)
				{
					lastDealdate = table.Rows[1]["dealdate"].ToString();
				}
				DataColumn col = new DataColumn("dateGroup", typeof(int));
				col.DefaultValue = 1;
				table.Columns.Add(col);
				int groupRank = 1;
				// Gives each distinct date its own group number, counting up from 1 each time the
				// date changes from the row before. Dates A, A, B get 1, 1, 2. Rows with an empty
				// date, such as the opening row, are left untouched.
				foreach (DataRow row in table.Rows)
				{
					if (row["dealdate"].ToString() != string.Empty)
					{
						if (lastDealdate != string.Empty && lastDealdate != row["dealdate"].ToString())
						{
							row["dateGroup"] = ++groupRank;
							lastDealdate = row["dealdate"].ToString();
						}
						else
						{
							row["dateGroup"] = groupRank;
						}
					}
				}

				// Subtotal rows per dateGroup and a grand total row are added; the label strings
				// passed here are what the loop below uses to find those rows.
				this.dataGrid.AddSubTotalRowSingleIndicate(table, groupField, summaryColumns, Properties.Resources.Str04549, "acntname");
                this.dataGrid.AddGrandTotalSummaryRow(table, groupField, summaryColumns, Properties.Resources.Str04450, "acntname");
                
                // A summary row takes the balance of the row above it, so a subtotal shows the
                // running balance at the end of its date. prevBalance then follows every row,
                // summary rows included.
                double prevBalance = 0.0;
                foreach (DataRow row in table.Rows)
                {
                    if (row["acntname"].ToString() == Properties.Resources.Str04450)
                    {
                        row["balance"] = prevBalance;
                    }
                    else if (row["acntname"].ToString() == Properties.Resources.Str04549)
                    {
                        row["balance"] = prevBalance;
                    }                    
                    prevBalance = GMod.ConvertToDouble(row["balance"].ToString()); 
                }

				table.AcceptChanges();
				this.dataGrid.ItemsSource = table;
				FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, false);
			}

			this.Cursor = Cursors.Arrow;
		}

        /// <summary>
        /// Asks CashBookTable for the balance at the period's start date, for the chosen office (0
        /// when "all" is selected) and the find box's account code (0 when empty). The result is
        /// stored in a dateless labelled row with rowtype 0.
        /// </summary>
        private void AddBeginningBalance(DataTable _dtTable)
        {
            DateTime dateDealDate = this.termDate.SelectedDate1;
            int ocode = 0;
            if (this.cmbOffice.SelectedIndex > 0)
            {
                ocode = (int)this.cmbOffice.SelectedValue;
            }
            double beginningBalanceAmt = CashBookTable.GetBeginningBalance(GVar.Db, dateDealDate, 0, 0, this.fbCashbookAcnt.GetCodeToInt(0), ocode, true);
            DataRow row = _dtTable.NewRow();
            row["acntname"] = Properties.Resources.Str05055;
            row["rowtype"] = (sbyte)0;
            row["balance"] = beginningBalanceAmt;
            // Inserting at index 0 puts this row first, ahead of every query row, which
            // RefreshBalance relies on.
            _dtTable.Rows.InsertAt(row, 0);            
        }

        /// <summary>
        /// Precondition: startRowIndex is at least 1, and the row before it holds a double balance
        /// to start from. Each later row's balance is the previous balance plus inmoney minus
        /// outmoney.
        /// </summary>
        private void RefreshBalance(DataTable _dtTable, int startRowIndex)
        {
            double balance = (double)_dtTable.Rows[startRowIndex - 1]["balance"];
            double inmoney;
            double outmoney;
            for (int i = startRowIndex; i < _dtTable.Rows.Count; i++)
            {
                // A null amount counts as 0. The casts need the amount columns to come back as
                // double.
                inmoney = _dtTable.Rows[i]["inmoney"] == DBNull.Value ? 0.0 : (double)_dtTable.Rows[i]["inmoney"];
                outmoney = _dtTable.Rows[i]["outmoney"] == DBNull.Value ? 0.0 : (double)_dtTable.Rows[i]["outmoney"];
                balance += inmoney - outmoney;
                _dtTable.Rows[i]["balance"] = balance;
                _dtTable.Rows[i].AcceptChanges();
            }

        }

		/// <summary>
		/// Printing needs the (GV)PrintYn permission. The page header shows the form title, the
		/// user's office name and the selected period.
		/// </summary>
		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE) == false)
			{
				MsgBox.ShowInformation(Properties.Resources.Str11068, "");
				return;
			}

			MjDataGridPrintContent pc = new MjDataGridPrintContent();
			pc.Header.Title = this.Title;
			pc.Header.LeftText = GVar.LoginUser.OfficeName;
			pc.Header.CenterText = string.Format(Properties.Resources.Str04019, this.termDate.Text1, this.termDate.Text2);

			this.dataGrid.PrintDialog(pc);
		}



        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(this.dataGrid);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        /// <summary>
        /// Runs the query again only after a find that succeeded, so the new account filter is
        /// applied.
        /// </summary>
        private void findbox_AfterFind(object sender, bool succ)
        {
            if (succ == false)
            {
                return;
            }
            ControlsUtil.PerformClick(this.btnQuery);
        }
    }
}
