/*
 * Shows, for the product key passed to the constructor, each distinct pack sequence and creation
 * time found in the buy and sale logs, and lists the buy and sale rows belonging to the selected
 * one. The constructor loads the user form and grid configuration. Loaded styles the three grids,
 * and ContentRendered then fills the main grid. Moving the main grid's current row reloads both
 * detail grids. Edit, reached by button, F3 or a left double-click, asks for confirmation, stores
 * the chosen value in m_sPackSqn and sets DialogResult so the caller can read it. Closing saves
 * each grid's layout.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;

using MjLib;
using MjWpfControls;

namespace J3Main
{
	/// <summary>
	/// BramezaPackQtyRestoreWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class BramezaPackQtyRestoreWindow : Window
	{
#pragma warning disable CA1051, CA1707, CA1303, CA1307
		/// <summary>
		/// Main grid source, disposed and replaced on each RefreshSheet call; the Buy and Sale
		/// tables below follow the same pattern in their own refresh methods.
		/// </summary>
		DataTable			m_dtTable;
		DataTable			m_dtTable_Buy;
		DataTable			m_dtTable_Sale;

		/// <summary>
		/// The grid configuration is looked up by this form configuration's ID, so the form
		/// configuration must be loaded first in the constructor.
		/// </summary>
		IConfigManager		m_cfgForm;
		IConfigManager		m_cfgGrid;

		string				m_sKey;

		/// <summary>
		/// Output for the caller: it is cleared at the start of every edit attempt and holds a pack
		/// sequence only after a confirmed edit.
		/// </summary>
		public string		m_sPackSqn;
#pragma warning restore CA1051, CA1707, CA1303, CA1307

		public BramezaPackQtyRestoreWindow(string _sKey)
		{
			InitializeComponent();

			// user 폼설정 가져오기
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			// user 폼설정에 대한 그리드설정 가져오기
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

			m_sKey = _sKey;
		}

		/// <summary>
		/// ContentRendered is raised after Loaded, so the grid styles from InitSpread are already
		/// applied when the main data is bound.
		/// </summary>
		private void Window_ContentRendered(object sender, EventArgs e)
		{
			RefreshSheet();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// When the common load check fails, the window closes and the grids are never set up.
			if(GMod.WindowLoadedCommon(this, m_cfgForm) == false)
			{
				this.Close();
				return;
			}

			InitSpread();
		}

		private void InitSpread()
		{
			InitSpread_Main();
			InitSpread_Buy();
			InitSpread_Sale();
		}

		private void InitSpread_Main()
		{
			dataGrid_Main.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
		}

		private void InitSpread_Buy()
		{
			dataGrid_Buy.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
			// packqty is shown with no decimals, while quantity, price and amount columns use the
			// decimal counts from the database configuration.
			dataGrid_Buy.SetColumnTypeNumber("packqty", 0, false);
			dataGrid_Buy.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
			dataGrid_Buy.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
			dataGrid_Buy.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
			dataGrid_Buy.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
			dataGrid_Buy.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
			dataGrid_Buy.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
		}

		private void InitSpread_Sale()
		{
			dataGrid_Sale.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
			dataGrid_Sale.SetColumnTypeNumber("packqty", 0, false);
			dataGrid_Sale.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
			dataGrid_Sale.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
			dataGrid_Sale.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
			dataGrid_Sale.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
			dataGrid_Sale.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
			dataGrid_Sale.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			GMod.WindowClosingCommon(this, m_cfgForm);

			dataGrid_Main.MjSaveLayout();
			dataGrid_Buy.MjSaveLayout();
			dataGrid_Sale.MjSaveLayout();
		}

		/// <summary>
		/// F3 acts as Edit and Escape as Close, but only with no modifier held; any other key or
		/// combination passes through unhandled.
		/// </summary>
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.F3:
					if (Keyboard.Modifiers == ModifierKeys.None)
					{
						Modules.ControlsUtil.PerformClick(btnEdit);
						e.Handled = true;
						return;
					}
					break;

				case Key.Escape:
					if (Keyboard.Modifiers == ModifierKeys.None)
					{
						Modules.ControlsUtil.PerformClick(btnClose);
						e.Handled = true;
						return;
					}
					break;
			}
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Parses with the invariant culture, allowing surrounding spaces, a sign and a decimal
		/// point, but not thousands separators or exponents. For example, " 12.50" gives "12.50",
		/// while "1,200" or null gives "NULL", which makes an "= NULL" comparison that matches no
		/// rows.
		/// </summary>
		private static string ToSqlNumber(string _sValue)
		{
			decimal dValue;
			NumberStyles styles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint;
			if (decimal.TryParse(_sValue, styles, CultureInfo.InvariantCulture, out dValue) == false)
				return "NULL";

			return dValue.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The inner UNION ALL gathers (packsqn, data_created) pairs for this product from both
		/// logs, and the outer GROUP BY collapses a pair that appears in both into one row.
		/// </summary>
		private void RefreshSheet()
		{
			String sSql = String.Empty;
			string sKey = ToSqlNumber(m_sKey);

			// 일자와 pcode별 1자료라인을 보여준다.
			sSql = "SELECT a.packsqn, a.data_created";
			sSql += " FROM";
			sSql += " (SELECT packsqn, data_created";
			sSql += " FROM sale_log";
			sSql += " WHERE";
			sSql += " pcode = " + sKey;
			sSql += " AND packsqn IS NOT NULL";
			sSql += " GROUP BY packsqn, data_created UNION ALL";
			sSql += " SELECT packsqn, data_created";
			sSql += " FROM buy_log";
			sSql += " WHERE";
			sSql += " pcode = " + sKey;
			sSql += " AND packsqn IS NOT NULL";
			sSql += " GROUP BY packsqn, data_created) AS a";
			sSql += " GROUP BY a.packsqn, a.data_created";

			// The previous table is disposed before it is replaced, so repeated refreshes don't
			// keep old tables alive.
			m_dtTable?.Dispose();
			m_dtTable = GVar.Db.GetDataTable(sSql);

			dataGrid_Main.ItemsSource = m_dtTable;
		}

        private void dataGrid_Main_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            if (e.RoutedEvent == null)		// 다른 객체에 의해 호출된 경우
                return;

            DataRowView dvRow = e.NewItem as DataRowView;
            if (dvRow == null)                // 선택된 자료가 없으면
                return;

            // The same pack sequence drives both detail grids, so they always show the same point.
            string sPackSqn = dvRow.Row["packsqn"].ToString();

            RefreshSheet_Buy(sPackSqn);
            RefreshSheet_Sale(sPackSqn);
        }

        /// <summary>
        /// The inner joins drop any buy row whose product, product detail for that ocode, or
        /// customer has no match, and rows are ordered by logno.
        /// </summary>
        private void RefreshSheet_Buy(string _sPackSqn)
        {
            String sSql = String.Empty;

            sSql = "SELECT";
            sSql += " a.dealdate, c.code1 AS ccode1, c.comp_alias, c.comp_name,";
            sSql += " p.name AS pname, p.norm AS pnorm,";
            sSql += " a.qty, a.price, a.sup_amt, a.vat, a.tot_amt,";
            sSql += " a.dc, a.midx, a.seq, a.logno, a.packqty";
            sSql += " FROM buy_log AS a";
            sSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
            sSql += " INNER join product_d pd on p.code = pd.pcode and pd.ocode = a.ocode";
            sSql += " INNER JOIN customers c on c.code = a.ccode";
            sSql += " WHERE";
            sSql += " a.packsqn = " + ToSqlNumber(_sPackSqn);
            sSql += " ORDER BY a.logno";

            m_dtTable_Buy?.Dispose();
            m_dtTable_Buy = GVar.Db.GetDataTable(sSql);

            dataGrid_Buy.ItemsSource = m_dtTable_Buy;
        }

        /// <summary>
        /// Mirrors RefreshSheet_Buy against sale_log, with the same joins, filter and ordering.
        /// </summary>
        private void RefreshSheet_Sale(string _sPackSqn)
        {
            String sSql = String.Empty;

            sSql = "SELECT";
            sSql += " a.dealdate, c.code1 AS ccode1, c.comp_alias, c.comp_name,";
            sSql += " p.name AS pname, p.norm AS pnorm,";
            sSql += " a.qty, a.price, a.sup_amt, a.vat, a.tot_amt,";
            sSql += " a.dc, a.midx, a.seq, a.logno, a.packqty";
            sSql += " FROM sale_log AS a";
            sSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
            sSql += " INNER join product_d pd on p.code = pd.pcode and pd.ocode = a.ocode";
            sSql += " INNER JOIN customers c on c.code = a.ccode";
            sSql += " WHERE";
            sSql += " a.packsqn = " + ToSqlNumber(_sPackSqn);
            sSql += " ORDER BY a.logno";

            m_dtTable_Sale?.Dispose();
            m_dtTable_Sale = GVar.Db.GetDataTable(sSql);

            dataGrid_Sale.ItemsSource = m_dtTable_Sale;
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
		{
			// Cleared first so that a missing selection or a No answer leaves the caller with an
			// empty value.
			m_sPackSqn = string.Empty;

			string sPackSqn = GetRowKey(dataGrid_Main.View.FocusedRowHandle);
			if(sPackSqn == null)
			{
				System.Windows.MessageBox.Show("복원할 지점을 선택하여 주십시오.", "확인");
				return;
			}

			if(MsgBox.ShowYesNo("정말 선택한 복원지점으로 매입/매출 자료를\n\n일괄 변경하시겠습니까?\n\n매입/매출 자료량에 따라 다소 시간이 소요 될 수 있습니다.", "확인") == MessageBoxResult.No)
				return;

			m_sPackSqn = sPackSqn;
			// Setting DialogResult closes the window when it was opened with ShowDialog.
			DialogResult = true;
		}

        private string GetRowKey(int _rowHandle)
        {
            // A negative handle means no usable data row; the null return is what btnEdit_Click
            // treats as no selection.
            if (_rowHandle < 0)
                return null;

            return ((dataGrid_Main.GetRow(_rowHandle) as DataRowView).Row["packsqn"].ToString());
        }

        private void dataview_Main_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
		{
			// Only a left-button double-click acts as Edit.
			if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
				return;

			Modules.ControlsUtil.PerformClick(btnEdit);
		}
	}
}
