/*
 * Shows three grids for one product code over a date range: its purchase lines, its sale lines,
 * and its sales to one chosen customer. Refresh stores the product code, clears all grids and then
 * runs the three loaders in turn. The purchase and sale loaders share one query builder, which
 * reads the product code, date range, office filter and a sort setting, so Refresh_Buy must load
 * that setting before the sale query is built. Each loader disposes its previous table before it
 * queries. Double-clicking a row opens the slip that holds it, and closing saves the grid layouts
 * and column widths to the user config.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using Newtonsoft.Json.Linq;

namespace J3Main
{
    public partial class PriceFindFluctuation2 : UserControl
    {
		/// <summary>
		/// m_cfgForm holds this control's own settings and column widths, m_cfgForm2 is the
		/// "ProductQuickWindow" config and is read only for the sort order, and m_cfgGrid feeds the
		/// layout of all three grids.
		/// </summary>
		private IConfigManager m_cfgForm;
		private IConfigManager m_cfgForm2;
		private IConfigManager m_cfgGrid;

        /// <summary>
        /// One table per grid, kept so that the next refresh can dispose it before replacing it.
        /// </summary>
        private DataTable m_dtTableBuy;
        private DataTable m_dtTableSale;
        private DataTable m_dtTableCustSale;

		/// <summary>
		/// A value of 0 sorts lines that share a date in ascending slip and line order, and any
		/// other value sorts them descending. Refresh_Buy sets it and select_SQL reads it.
		/// </summary>
		private int cmbinnertradesort;

        /// <summary>
        /// Every query filters on this product code. It is public so a host can set it before
        /// calling Refresh(), and Refresh(int) overwrites it.
        /// </summary>
        public int pcode;

        /// <summary>
        /// Set to false in InitControls and not changed here, so each query is limited to the login
        /// user's office.
        /// </summary>
        private bool bAllOfficeView;

        public PriceFindFluctuation2()
        {
            // In the designer the constructor stops before InitializeComponent, so no config is
            // loaded.
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
			m_cfgForm2 = GMod.GetUserConfig("ProductQuickWindow");
			// The grid config is keyed by m_cfgForm's ID, so it must be loaded after m_cfgForm.
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            InitControls();
        }

        private bool InitControls()
        {
            InitSpread();

            dtpDate.SelectedDate2 = DateTime.Now;
            // By default the range covers the 365 days up to today.
            dtpDate.SelectedDate1 = dtpDate.SelectedDate2.AddDays(-365);

            bAllOfficeView = false;
            // Purchase prices are hidden only on the purchase grid, and only when the user may not
            // see buy prices.
            if (GVar.Auth.IsShowBuyPrice == false)
            {
                dataGrid1.SetColumnHidden("price", true);
            }

			J3Main.DbObject.ProductTable.DataFind.ApplyPrice = -1;


			// The customer finder for the customer-sales grid searches sale customers and cannot
			// add new ones.
			CustomersFindWindow.Params parms = new CustomersFindWindow.Params("");
			parms.BizMode = BizMode.SALE;
			parms.IsAllowAddNew = false;

			fbCustomer.Parms = parms;

            return true;
        }

        private void InitSpread() {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
			dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true);
            dataGrid2.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
			dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
			dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true);
            dataGrid4.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
			dataGrid4.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
			dataGrid4.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true);

			// Stored widths are used as star weights, and a missing or zero value keeps the XAML
			// width. For example, saved widths of 300 and 600 make column 2 twice as wide as
			// column 1 at any window size.
			double width = GMod.ConvertToDouble(m_cfgForm.GetValue("gridcol1Width", "0"));
			if (width != 0) gridcol1.Width = new GridLength(width, GridUnitType.Star);

			double width2 = GMod.ConvertToDouble(m_cfgForm.GetValue("gridcol2Width", "0"));
			if (width2 != 0) gridcol2.Width = new GridLength(width2, GridUnitType.Star);

			double width3 = GMod.ConvertToDouble(m_cfgForm.GetValue("gridcol3Width", "0"));
			if (width3 != 0) gridcol3.Width = new GridLength(width3, GridUnitType.Star);
		}

        /// <summary>
        /// The public overload below does the same saving for callers that have no event to pass.
        /// </summary>
        private void window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
			dataGrid1.MjSaveLayout();
			dataGrid2.MjSaveLayout();
			dataGrid4.MjSaveLayout();
            SaveColumnDefinition();
		}

        public void window_Closing()
        {
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
            dataGrid4.MjSaveLayout();
            SaveColumnDefinition();
        }

        private void SaveColumnDefinition()
        {
			// These pixel widths come back as star weights in InitSpread, so the columns keep
			// their proportions rather than their exact sizes.
			m_cfgForm.SetValue("gridcol1Width", gridcol1.ActualWidth.ToString());
			m_cfgForm.SetValue("gridcol2Width", gridcol2.ActualWidth.ToString());
			m_cfgForm.SetValue("gridcol3Width", gridcol3.ActualWidth.ToString());
		}

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
			Refresh(this.pcode);
        }

        public void Refresh_Clear()
        {
            dataGrid1.ItemsSource = null;
			dataGrid2.ItemsSource = null;
			dataGrid4.ItemsSource = null;
        }

        public void Refresh()
        {
			Refresh(this.pcode);
        }

        /// <summary>
        /// pcode is stored first because every loader reads it. Refresh_Buy runs before
        /// Refresh_Sale because it loads the sort setting that select_SQL also applies to sales.
        /// </summary>
        public void Refresh(int _pcode)
        {
			pcode = _pcode;
            Refresh_Clear();
            Refresh_Buy();
            Refresh_Sale();
			Refresh_CustSale();
        }

        private void Refresh_Buy() {

			// 그리드_동일내거래정렬순서    보기=0,최근 날짜/시간=1(기본값)
            cmbinnertradesort = int.Parse(m_cfgForm2.GetValue("그리드_동일내거래정렬순서", "1"));    // 0 최근날짜보기, 1 최근날짜역순보기

            dataGrid1.ItemsSource = null;
            lblTotQty1.Content = string.Empty;

			String sql = select_SQL("buy_m", "buy_d");

            if(m_dtTableBuy != null)
            {
			    m_dtTableBuy.Dispose();
            }

			this.Cursor = Cursors.Wait;
			m_dtTableBuy = GVar.Db.GetDataTable(sql);
            // When no rows come back, the grid and total label stay blank and the cursor is reset
            // before returning.
            if(m_dtTableBuy == null || m_dtTableBuy.Rows.Count == 0)
            {
				this.Cursor = Cursors.Arrow;
                return;
            }

            dataGrid1.ItemsSource = m_dtTableBuy;
            // Shows the sum of qty over the returned rows; for example, rows with 3 and 5 give 8.
            lblTotQty1.Content = m_dtTableBuy.Compute("SUM(qty)", string.Empty);
			this.Cursor = Cursors.Arrow;
		}

        private void Refresh_Sale()
        {
			dataGrid2.ItemsSource = null;
			lblTotQty2.Content = string.Empty;

			String sql = select_SQL("sale_m", "sale_d");

            if (m_dtTableSale != null)
            {
                m_dtTableSale.Dispose();
            }

            this.Cursor = Cursors.Wait;
			m_dtTableSale = GVar.Db.GetDataTable(sql);
            if (m_dtTableSale == null || m_dtTableSale.Rows.Count == 0)
			{
                this.Cursor = Cursors.Arrow;
                return;
			}

			dataGrid2.ItemsSource = m_dtTableSale;
			lblTotQty2.Content = m_dtTableSale.Compute("SUM(qty)", string.Empty);
			this.Cursor = Cursors.Arrow;
		}

		private void Refresh_CustSale() {
			dataGrid4.ItemsSource = null;

			if(m_dtTableCustSale != null) {
			    m_dtTableCustSale.Dispose();
            }

            // With no customer chosen, the grid stays cleared and no query runs.
            if(fbCustomer.Text == string.Empty) { return; }
			

			string sql = string.Empty;


			// midx and seq are selected so that OpenSlipForm can find the slip and line.
			sql  = @" SELECT d.midx, d.seq, m.dealdate, d.price , d.qty";
			sql += " FROM sale_m AS m";
			sql += " INNER JOIN sale_d AS d ON m.midx = d.midx";
			sql += $@" WHERE m.dealdate BETWEEN '{dtpDate.Text1}' AND '{dtpDate.Text2}'";
			sql += " AND m.ccode = " + fbCustomer.GetCodeToInt(0).ToString();
			sql += " AND d.pcode = " + pcode.ToString();
			if(bAllOfficeView == false) {
				sql += $" AND m.ocode = {GVar.LoginUser.OfficeCode}";
			}
			// Always newest first, whatever the sort setting.
			sql += " ORDER BY m.dealdate desc, m.midx desc, d.seq desc";


			this.Cursor = Cursors.Wait;
            m_dtTableCustSale = GVar.Db.GetDataTable(sql);
			this.Cursor = Cursors.Arrow;
            if (m_dtTableCustSale == null || m_dtTableCustSale.Rows.Count == 0)
            {
                return;
            }

            dataGrid4.ItemsSource = m_dtTableCustSale;
		}

		/// <summary>
		/// Builds the shared query for one master/detail table pair, joined to customers on
		/// m.ccode. BETWEEN includes both end dates, which are formatted as yyyy-MM-dd.
		/// </summary>
		private String select_SQL(string mstTb, string detTb)
		{
			String sql = string.Empty;
			sql = @" SELECT m.dealdate, d.price , d.qty, c.comp_name, c.comp_alias, m.ccode";
			sql += ", d.midx, d.seq";
			sql += " , c.telno, c.hpno ";
			sql += " FROM " + mstTb + " AS m";
			sql += " INNER JOIN " + detTb + " AS d ON m.midx = d.midx";
			sql += " INNER JOIN customers AS c ON m.ccode = c.code";
			sql += " WHERE d.pcode = " + pcode.ToString();
			if(bAllOfficeView == false) {
				sql += $" AND m.ocode = {GVar.LoginUser.OfficeCode}";
			}
			sql += $@" AND m.dealdate BETWEEN '{dtpDate.SelectedDate1.ToString("yyyy-MM-dd")}' AND '{dtpDate.SelectedDate2.ToString("yyyy-MM-dd")}'";
			sql += " ORDER BY m.dealdate desc ";
            if (cmbinnertradesort == 0)
            {
                sql += " , m.midx asc, d.seq asc";
            }
            else
            {
                sql += " , m.midx desc, d.seq desc";
            }
			return sql;
		}

        /// <summary>
        /// Only left double-clicks open a slip. The purchase grid opens slips in BUY mode and both
        /// sale grids in SALE mode.
        /// </summary>
        private void dataview4_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

			this.OpenSlipForm(dataGrid4, BizMode.SALE);
		}

		private void dataview1_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
			if (e.ChangedButton != MouseButton.Left)
			{
				return;
			}

			this.OpenSlipForm(dataGrid1, BizMode.BUY);
		}

		private void dataview2_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
		{
			if (e.ChangedButton != MouseButton.Left)
			{
				return;
			}

			this.OpenSlipForm(dataGrid2, BizMode.SALE);
		}




        /// <summary>
        /// A successful find reloads only the customer-sales grid, and a failed find leaves it
        /// unchanged.
        /// </summary>
        private void fb_AfterFind(object sender, bool succ) {
            if(succ == false) {
                return;
            }
            Refresh_CustSale();
        }



		private void OpenSlipForm(MjDataGrid _dataGrid, BizMode _bizMode)
        {
            // The focused row must expose integer midx and seq columns, since the casts below
            // throw otherwise.
            var row = _dataGrid.GetRow(_dataGrid.View.FocusedRowHandle) as DataRowView;

            if (row == null)
            {
                return;
            }


            int midx = (int)row["midx"];
            int seq = (int)row["seq"];

            MdiChildCommon userControl;
            MdiChildCommon userControl2;
            // A PC setting of "0", which is also the default, picks SaleSaveUC with the line
            // number. Any other value picks SaleSaveUC2 with the slip only.
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
            {
                userControl = new SaleSaveUC(_bizMode, midx, seq);
                userControl2 = ((MainWindow)Application.Current.MainWindow).MdiChildShow(userControl);
                // When MdiChildShow returns a non-null instance other than the one just created,
                // that instance is asked to reload slip midx.
                if (userControl2 != null && userControl2 != userControl)
                {
                    ((SaleSaveUC)userControl2).RefreshDataTable(midx);
                }
            }
            else
            {
                userControl = new SaleSaveUC2(_bizMode, midx);
                userControl2 = ((MainWindow)Application.Current.MainWindow).MdiChildShow(userControl);
                if (userControl2 != null && userControl2 != userControl)
                {
                    ((SaleSaveUC2)userControl2).RefreshDataTable(midx);
                }
            }

			var window = Window.GetWindow(this);
		}
	}
}
