/*
 * Loads the order lines tied to one invoice number, or to an all-digit order number when no
 * invoice matches, and lets the user scan product barcodes against them. A line is posted as a
 * completed sale as soon as its scan count reaches its open quantity. Window_Loaded prepares the
 * grid, then Window_ContentRendered calls RefreshSheet to fill m_dtTable. The grid, the scan
 * handler, the bulk button and CheckClose all read that table and change its rows in place. A scan
 * or the bulk button passes a line to BatchSale, which reuses or creates a sale master, writes one
 * sale detail for the line's whole remainder, records the delivery against the order and reloads
 * the line through RefreshSheetRow. CheckClose ends the window with DialogResult true once every
 * loaded line counts as shipped.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using MjLib;
using MjLib.DB;
using System.ComponentModel;
using DevExpress.Xpf.Grid;
using DevExpress.Data;
using J3Main.Modules;
using J3Main.DbObject;
using MjWpfForms;

namespace J3Main
{
	// 청구서(거래명세서)~출고내역(송장번호임포트.xls)으로 작업한정보 불러와서 완납처리해주는 기능임.
	// 기존 송장확인과 동일하되 바코드는 1pce 바코드만 스캔해도 출고수량이 기하급수적으로 증가하지 못하게 막아 놓음.
    public partial class OrderInvoiceCheckWindow : Window
    {
		/// <summary>
		/// Order lines found for the invoice, one row per order detail (midx, seq). The grid is
		/// bound to this table, scans and deliveries edit its rows in place, and qtycheck starts at
		/// 0 because the query selects it as a constant.
		/// </summary>
		private DataTable m_dtTable = null;
		/// <summary>
		/// Per-user settings for this window, handed to GMod's common load and close helpers.
		/// </summary>
		private IConfigManager m_cfgForm = null;
		/// <summary>
		/// Per-user grid layout settings, looked up by the form config's ID, so they can only be
		/// loaded after m_cfgForm.
		/// </summary>
		private IConfigManager m_cfgGrid = null;
		/// <summary>
		/// Order detail table helper. It supplies the two key field names used for the table key
		/// and the grid lookups, and BatchSale records deliveries through it.
		/// </summary>
		private SaleOrderDetTable m_dbDet = null;
		/// <summary>
		/// Search value passed in by the caller. RefreshSheet tries it as an invoice number first
		/// and, when it is all digits, as an order midx.
		/// </summary>
		private string m_Invoiceno = null;
		/// <summary>
		/// midx of the first loaded row, set by SetInfoTop.
		/// </summary>
		private int MasterIndex;

		/// <summary>
		/// Only stores settings and the search value; no order data is read until the window has
		/// rendered.
		/// </summary>
		public OrderInvoiceCheckWindow(string _Invoiceno)
		{
			InitializeComponent();

			m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
			// The grid config key comes from the form config, so this line must follow the one
			// above.
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // The helper is bound to the shared database connection in sale mode; its KeyField and
            // KeyField2 name the order detail keys used later.
            m_dbDet = new SaleOrderDetTable(GVar.Db, BizMode.SALE);
            m_Invoiceno = _Invoiceno;

		}

		/// <summary>
		/// Runs after Window_Loaded, so the grid columns are already formatted when the data is
		/// bound. An empty or failed load closes the window before SetInfo reads Rows[0].
		/// </summary>
		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// RefreshSheet leaves m_dtTable null when the query throws or when the search value is
			// empty, and both cases lead to the same message below.
			RefreshSheet();

			if (m_dtTable == null)
			{
				MessageBox.Show("해당 송장번호로 검색된 주문내역이 없습니다.", "확인");
				this.Close();
				return;
			}
			else if (m_dtTable.Rows.Count == 0)
			{
				MessageBox.Show("해당 송장번호로 검색된 주문내역이 없습니다.", "확인");
				this.Close();
				return;
			}

			// Gives the loaded table a primary key on the order detail's two key fields, so each
			// line can be identified by its (midx, seq) values.
			GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { m_dbDet.KeyField, m_dbDet.KeyField2 });

			SetInfo();

			// Focus goes to the scan box so a barcode reader can be used right away.
			txtSearchProd.Focus();
		}

        /// <summary>
        /// If the shared load helper rejects the window, it closes before any grid setup runs.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
			if (! GMod.WindowLoadedCommon(this, m_cfgForm))
			{
				this.Close();
				return;
			}

			// The picked date becomes the deal date of any sale master created and the date
			// GetSaleMidx searches on.
			dtpDate.ToDay();

			DevExpress.Xpf.Core.ThemeManager.SetThemeName(dataGrid1, "Default");

			InitSpread();
        }

		private void InitSpread()
		{
			// Applies the per-user grid layout in view style before the individual column formats
			// below are set.
			dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);

			// Quantity columns use the configured quantity decimals with the extra flag turned
			// off, while price and amount columns use the library default. Box and piece counts
			// always show whole numbers.
			dataGrid1.SetColumnTypeNumber(col_qtycheck.FieldName, GVar.ConfigDB.OptQtyDecNum, false);
			dataGrid1.SetColumnTypeNumber(col_qty.FieldName, GVar.ConfigDB.OptQtyDecNum, false);
			dataGrid1.SetColumnTypeNumber(col_price.FieldName, GVar.ConfigDB.OptPriceDecNum);
			dataGrid1.SetColumnTypeNumber(col_tot_amt.FieldName, GVar.ConfigDB.OptAmtDecNum);
			dataGrid1.SetColumnTypeNumber(col_delivery_qty.FieldName, GVar.ConfigDB.OptQtyDecNum, false);
			dataGrid1.SetColumnTypeNumber(col_cancel_qty.FieldName, GVar.ConfigDB.OptQtyDecNum, false);
			dataGrid1.SetColumnTypeNumber(col_non_qty.FieldName, GVar.ConfigDB.OptQtyDecNum, false);
			dataGrid1.SetColumnTypeNumber(col_box_qty.FieldName, 0, false);
			dataGrid1.SetColumnTypeNumber(col_pce_qty.FieldName, 0, false);

			// The project column is shown or hidden together with its print and column-chooser
			// settings, and both states are set explicitly so a saved layout cannot leave it half
			// visible.
			if (GVar.ConfigDB.AddonProjectManage)
			{
				col_const_name.Visible = true;
				col_const_name.AllowPrinting = true;
				col_const_name.ShowInColumnChooser = true;
			}
			else
			{
				col_const_name.Visible = false;
				col_const_name.AllowPrinting = false;
				col_const_name.ShowInColumnChooser = false;
			}

			// Box and piece count columns are only meaningful when box units are in use.
			if (GVar.IsBoxUse == false)
			{
				dataGrid1.SetColumnHidden(col_box_qty.FieldName, true);
				dataGrid1.SetColumnHidden(col_pce_qty.FieldName, true);
			}
			else
			{
				dataGrid1.SetColumnHidden(col_box_qty.FieldName, false);
				dataGrid1.SetColumnHidden(col_pce_qty.FieldName, false);
			}
		}

		/// <summary>
		/// Saves the window settings and the grid layout each time the window closes, whatever way
		/// it was closed.
		/// </summary>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			GMod.WindowClosingCommon(this, m_cfgForm);

			dataGrid1.MjSaveLayout();
		}

		/// <summary>
		/// Escape with no modifier keys goes through the Close button's click, so it behaves
		/// exactly like the button. Marking it handled stops the key from reaching the focused
		/// control.
		/// </summary>
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				ControlsUtil.PerformClick(btnClose);
				e.Handled = true;
			}
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		// EVENT
		#region [ SetInfo ]
		private void SetInfo()
		{
			SetInfoTop();
			SetInfoGrid();
		}

		/// <summary>
		/// Header labels take their values only from the first row. Because of the query's
		/// ordering, that is the earliest order when lines of several orders were loaded.
		/// </summary>
		private void SetInfoTop()
		{
			// Safe to index because Window_ContentRendered closes the window on an empty table
			// before SetInfo runs.
			var _row = m_dtTable.Rows[0];

			txt_data0.Content = _row["invoiceno_det_moto"].ToString();
			txt_data1.Content = _row["consignee_name"].ToString();
			txt_data2.Content = _row["consignee_hpno"].ToString();
			txt_data3.Content = _row["consignee_address"].ToString();
			txt_data4.Content = _row["transport_msg"].ToString();

			if (GVar.ConfigDB.AddonAllalor == true)
			{
				bool move = true;
				// With AddonAllalor the order's own outbound storehouse is preselected when set.
				// Otherwise the user's default storehouse is used.
				if (_row["out_stock"] != null && _row["out_stock"].ToString() != "")
				{
					// The order's out_stock value, converted to an int, becomes the preselected
					// storehouse among those of the order's office (ocode).
					FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData((int)_row["ocode"]), FillComboBoxUtil.TopItemType.NONE, GMod.ConvertToInt(_row["out_stock"].ToString()));
					move = false;
				}
				if (move == true)
				{
					FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData((int)_row["ocode"]), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);
				}
			}
			else
			{
				// Without AddonAllalor, the order's outbound storehouse is not selected, so the
				// user's default storehouse is always preselected.
				FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData((int)_row["ocode"]), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);
			}

			// Taken from the same first row as the header labels.
			MasterIndex = (int)_row["midx"];
		}

		private void SetInfoGrid()
		{
			// Binding the table directly means the row edits made by scans and by BatchSale show
			// in the grid without rebinding.
			dataGrid1.ItemsSource = m_dtTable;
		}
		#endregion

		#region [ 송장번호 스캔 후 로직처리 부분 ]
		/// <summary>
		/// Only Enter acts; other keys just type. The scanned text is looked up in product_m across
		/// every barcode slot allowed by the settings, then each matching product is matched by
		/// pcode to the loaded lines, and the first line with open quantity receives the scan. The
		/// box is cleared after each Enter that had text, whether or not anything matched.
		/// </summary>
		private void txtSearchProd_KeyDown(object sender, KeyEventArgs e)
		{

			string strSQL = string.Empty;
			string strWhere = string.Empty;
			string strWhereSelect = string.Empty;
			string strArg = string.Empty;
			int nBcodeType = 0;
			// Units added per scan. It stays 1 for piece barcodes and becomes the pack quantity
			// for box or bowl barcodes.
			int nQty = 1;
			DataTable dt = null;
			DataRow[] dr_custom;

            if (e.Key == Key.Return)
			{
				// Without loaded lines a scan has nothing to match, so the text is dropped.
				if (m_dtTable == null)
				{
					txtSearchProd.Text = "";
					return;
				}
				if (m_dtTable.Rows.Count == 0)
				{
					txtSearchProd.Text = "";
					return;
				}

				if (txtSearchProd.Text.ToString() != string.Empty)
				{
					#region [ SQL ]

					// The pack quantities are selected alongside the barcode columns because a box
					// or bowl scan adds a whole pack.
					strSQL = "";

					strSQL = "SELECT a.code,  ";
					strSQL = strSQL + " a.pce_bcode1, a.pce_bcode2, a.pce_bcode3,  ";
					strSQL = strSQL + " a.box_bcode1, a.box_bcode2, a.box_bcode3,  ";
					strSQL = strSQL + " a.bowl_bcode1, a.bowl_bcode2, a.bowl_bcode3,  ";
					strSQL = strSQL + " a.packqty, a.bowlpackqty ";
					strSQL = strSQL + " FROM product_m AS a";
					strSQL = strSQL + " WHERE";
					strSQL = strSQL + " 1 = 1";

					strWhere = "";

					// When bowl units are off, bowl barcode slots are not searched, so a bowl
					// barcode finds no product.
					if (GVar.IsBowlUse == false)
					{
						// The same trimmed text is compared against every barcode slot. Slots 4–20
						// are searched only when AddonAllalor is on.
						strWhere = strWhere + " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
						strWhere = strWhere + " OR a.pce_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
						strWhere = strWhere + " OR a.pce_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";

						strWhere = strWhere + " OR a.box_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
						strWhere = strWhere + " OR a.box_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
						strWhere = strWhere + " OR a.box_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";

						if (GVar.ConfigDB.AddonAllalor == true)
						{
							strWhere = strWhere + " OR a.pce_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";

							strWhere = strWhere + " OR a.box_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
						}
						strWhere = strWhere + ")";
					}
					else
					{
						// Same search as above, with bowl slots 1 to 3 added and, when
						// AddonAllalor is on, bowl slots 4 to 20.
						strWhere = strWhere + " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
						strWhere = strWhere + " OR a.pce_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
						strWhere = strWhere + " OR a.pce_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";

						strWhere = strWhere + " OR a.box_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
						strWhere = strWhere + " OR a.box_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
						strWhere = strWhere + " OR a.box_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";

						strWhere = strWhere + " OR a.bowl_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
						strWhere = strWhere + " OR a.bowl_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
						strWhere = strWhere + " OR a.bowl_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";

						if (GVar.ConfigDB.AddonAllalor == true)
						{
							strWhere = strWhere + " OR a.pce_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.pce_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";

							strWhere = strWhere + " OR a.box_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.box_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";

							strWhere = strWhere + " OR a.bowl_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.bowl_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.bowl_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.bowl_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.bowl_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.bowl_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.bowl_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.bowl_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.bowl_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.bowl_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.bowl_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.bowl_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.bowl_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.bowl_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.bowl_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.bowl_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
							strWhere = strWhere + " OR a.bowl_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
						}
						strWhere = strWhere + ")";
					}
					strSQL = strSQL + strWhere;
					// Each row of dt is one product whose barcode slots contain the scanned text;
					// more than one product can match the same text.
					dt = GVar.Db.GetDataTable(strSQL, true, false);
					#endregion [ SQL ]

					#region [ CHK ]

					// A failed lookup clears the scan box and ends the scan without touching any
					// order line.
					if (dt == null)
					{
						txtSearchProd.Text = "";
						return;
					}
					if (dt.Rows.Count > 0)
					{
						// Set once a line has been updated. It stops all three loops, so one scan
						// changes at most one order line even when several products or lines
						// match.
						bool isLoop = false;
						for (int i = 0; i < dt.Rows.Count; i++)
						{
							// Break 처리.
							if (isLoop == true) break;

							DataRow dr = dt.Rows[i];
							// The type is taken from the product row, and it decides below how
							// many units this scan adds.
							nBcodeType = GetBcodeType(dr);        // 바코드의 Type을 획득(0: PCE, 1: BOWL, 2: BOX)
							strWhereSelect = string.Empty;
							// DataTable.Select filter on the product code. A product can appear on
							// several loaded lines, for example lines of different orders.
							strWhereSelect = strWhereSelect + " pcode = " + dr["code"].ToString();

							// 행선 Sheet에 등록한 값과, 바코드에 등록한 Sheet 값이 일치하는지 확인.
							dr_custom = m_dtTable.Select(strWhereSelect);
							if (dr_custom.Length > 0)
							{
								for (int j = 0; j < dr_custom.Length; j++)
								{
									if (isLoop == true) break;
									DataRow dr_loop = dr_custom[j];
									// Each candidate line is located by its position in the loaded
									// table. isLoop ensures one scan updates at most one line.
									for (int k = 0; k < m_dtTable.Rows.Count; k++)
									{
										var value = m_dtTable.Rows[k];
										if (dr_loop == value)
										{
											// Lines with no open quantity are passed over, so the
											// scan falls through to the next line with the same
											// product.
											if (Convert.ToDouble(dr_loop["non_qty"]) > 0)
											{
												// The bowl and box pack sizes come from the product
												// row found by the barcode lookup, not from the
												// order line.
												if (nBcodeType == 1) nQty = int.Parse(dr["bowlpackqty"].ToString());
												else if (nBcodeType == 2) nQty = int.Parse(dr["packqty"].ToString());
												else nQty = 1;

												// A pack size of 0 would add nothing, so such a scan
												// counts as a single piece.
												if (nQty == 0) nQty = 1;

                                                // A scan that would overshoot the open quantity is
                                                // clamped. qtycheck becomes non_qty (a fraction is
                                                // rounded to the whole count qtycheck holds) and the line is
                                                // posted at once. Example: non_qty 5, qtycheck 3,
                                                // box scan of packqty 12 gives 5, not 15.
                                                if ((int.Parse(dr_loop["qtycheck"].ToString()) + nQty) > Convert.ToDouble(dr_loop["non_qty"]))
												{
													// The clamped value is the open quantity, and
													// BatchSale posts the line's whole remainder anyway.
													dr_loop["qtycheck"] = dr_loop["non_qty"];
                                                    // Marks the edited row as unchanged in the DataTable
                                                    // right after the change.
                                                    dr_loop.AcceptChanges();
                                                    // Messages stay on here, so BatchSale ends with a
                                                    // floating notice and RefreshSheetRow's focus and
                                                    // CheckClose step.
                                                    BatchSale(dr_loop);
                                                    isLoop = true;
                                                    break;
												}
                                                else
                                                {
                                                    // Example: qtycheck 2 plus one piece scan gives 3.
                                                    // If non_qty is also 3, the comparison below matches
                                                    // and the line is posted.
                                                    dr_loop["qtycheck"] = int.Parse(dr_loop["qtycheck"].ToString()) + nQty;
                                                    dr_loop.AcceptChanges();

                                                    isLoop = true;
                                                    //출고요청 최대 수량에 도달하면 바로 출고하게끔 처리.
                                                    if (dr_loop["non_qty"].ToString() == dr_loop["qtycheck"].ToString())
                                                    {
                                                        BatchSale(dr_loop);
                                                        break;
                                                    }
                                                }
											}
										}
									}
								}
							}
						}
					}
					#endregion [ CHK ]

					// Clearing the box readies it for the next scan.
					txtSearchProd.Text = "";
				}
			}
		}
		/// <summary>
		/// Maps the scanned text to a unit type by checking slots 1 to 3 in order: piece, then box,
		/// then bowl, with the first match winning. A barcode found only in slots 4 to 20 matches
		/// none of these checks and returns 0, so it counts as a single piece.
		/// </summary>
		private int GetBcodeType(System.Data.DataRow _nRow)
		{
			int _nNum = 0;
			string _sBcode = string.Empty;

			// Uses the same converted, trimmed text that the product query compared against.
			_sBcode = GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim());

			// type획득
			if (_nRow["pce_bcode1"].ToString() == _sBcode) _nNum = 0;
			else if (_nRow["pce_bcode2"].ToString() == _sBcode) _nNum = 0;
			else if (_nRow["pce_bcode3"].ToString() == _sBcode) _nNum = 0;
			else if (_nRow["box_bcode1"].ToString() == _sBcode) _nNum = 2;
			else if (_nRow["box_bcode2"].ToString() == _sBcode) _nNum = 2;
			else if (_nRow["box_bcode3"].ToString() == _sBcode) _nNum = 2;
			else if (_nRow["bowl_bcode1"].ToString() == _sBcode) _nNum = 1;
			else if (_nRow["bowl_bcode2"].ToString() == _sBcode) _nNum = 1;
			else if (_nRow["bowl_bcode3"].ToString() == _sBcode) _nNum = 1;
			return _nNum;
		}

		/// <summary>
		/// Posts the whole open remainder of one order line as a sale. It reuses the sale master
		/// already made for this order and date, or creates one, then adds one sale detail, updates
		/// the grid row, records the delivery on the order and reloads the line. With _bMsgYn
		/// false, the floating notice and the focus and CheckClose step are left out, so the bulk
		/// button can run it once per row.
		/// </summary>
		private void BatchSale(System.Data.DataRow _nRow, bool _bMsgYn = true)
		{
			int sale_midx = -1;
			int sale_seq = -1;
			System.Data.DataRow dtRowSaleMst = null;

			// Deal date and storehouse are read from the window controls at call time, so changing
			// them between scans changes later postings.
			var _destDate = dtpDate.DateTime;
			// The combo value is cast straight to int, which relies on SetInfoTop having filled
			// and selected the storehouse list.
			var _scode = (int)cmbStoreHouses.SelectedValue;
			bool orderCompleteProceedAllDoneYn = true;

            // The completion setting is read from the order entry screen's user config with a
            // default of "1". When it is "1", OrderDelivery receives false as its last argument.
            var configAllDone = GMod.GetUserConfig("SaleOrderSaveUC_SALE");
			if (configAllDone.GetValue("완납시진행상태", "1") == "1")
			{
				orderCompleteProceedAllDoneYn = false;
			}

			// 미출고 잔량이 1 이상일 경우
			if ((double)_nRow["non_qty"] > 0)
			{
				// Lines delivered under the same order on the same date share one sale master when
				// GetSaleMidx finds one still eligible.
				dtRowSaleMst = GetSaleMidx(_nRow);
				if (dtRowSaleMst == null)
				{
					DbObject.TableBase dbSaleMst = new DbObject.SaleMstTable(GVar.Db, BizMode.SALE);
					DataTable dtTblSaleMst = null;
					if (dtRowSaleMst == null)
					{
						// Builds a fresh master row on an empty table with the sale master's
						// schema, ready for ExportToSaleMaster to fill and insert.
						dtTblSaleMst = GVar.Db.GetEmptyDataTable(dbSaleMst.TableName);
						dtRowSaleMst = dbSaleMst.GetNewRow(dtTblSaleMst);
						// The master takes its customer and office from the order line. The
						// returned midx is the key assigned on insert.
						sale_midx = ExportToSaleMaster(dbSaleMst, dtRowSaleMst, _destDate, int.Parse(_nRow["ccode"].ToString()), int.Parse(_nRow["ocode"].ToString()), _nRow);
						// A validation or insert failure has already been reported or stopped
						// inside ExportToSaleMaster, so nothing further is posted.
						if (sale_midx == -1) return;
					}
				}
				else
				{
					// midx of the master found by GetSaleMidx.
					sale_midx = int.Parse(dtRowSaleMst["midx"].ToString());
				}

                DbObject.SaleDetTable _dbSaleDet = null;
                DataTable _dstTableSaleDet = null;
                _dbSaleDet = new DbObject.SaleDetTable(GVar.Db, BizMode.SALE);
                // An empty sale detail table gives the new detail row its schema.
                _dstTableSaleDet = GVar.Db.GetEmptyDataTable(_dbSaleDet.TableName);

                #region [ Sail D Query ]

                string sql = GetSqlSelect_Ord();

                string strWhere = string.Empty;
                // The order line is re-read from the database rather than trusted from the grid.
                // The ABS condition keeps it only while it still owes quantity, so a line
                // completed elsewhere since loading returns no row and nothing is posted.
                strWhere = " where a.midx=" + _nRow["midx"].ToString();
                strWhere = strWhere + " and a.seq=" + _nRow["seq"].ToString() + " and ABS(qty) - ABS(out_tot_qty) > 0";
                sql = sql + strWhere;
                sql = sql + " order by a.seq";

                // A failed read or any row count other than one leaves the line untouched with no
                // message.
                DataTable dtTable = GVar.Db.GetDataTable(sql, true, false);

                #endregion

                if (dtTable != null)
                {
                    // 출고 진행
                    if (dtTable.Rows.Count == 1)
                    {
                        // This row carries a.* from sale_ord_d, plus consignee fields when
                        // AddonSaleDelivery is on, which ExportToSaleDetail copies.
                        DataRow dr = dtTable.Rows[0];

                        // Remainder is qty minus out_tot_qty, e.g. qty 10 with 4 already out gives
                        // 6, and the sale line is written for all 6 regardless of qtycheck.
                        double nQty = (double)dr["remainder_qty"];

                        // Placeholder sequence for the new detail; the real seq is read back from
                        // the row after it is inserted.
                        sale_seq = 0;
                        System.Data.DataRow dtRowSaleDet = _dbSaleDet.GetNewRow(_dstTableSaleDet);
                        // A false result means validation or the insert failed, so the grid row
                        // and the order are left unchanged.
                        if (ExportToSaleDetail(sale_seq, dr, dtRowSaleDet, dtRowSaleMst, _dbSaleDet, nQty, _scode, _nRow) == false)
                        {
                            MessageBox.Show("주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["seq"].ToString() + "] 완납처리시 오류발생", "확인");
                            return;
                        }

                        //강제변경 
                        _nRow["qtycheck"] = 0;
                        // The grid row is closed locally, with its scan count and open quantity
                        // zeroed and the posted amount added to delivery_qty, before the order
                        // itself is updated.
                        _nRow["non_qty"] = 0;
                        _nRow["delivery_qty"] = (double)_nRow["delivery_qty"] + nQty;
                        _nRow.AcceptChanges();

                        // Reads the detail seq set during the insert so the delivery record can
                        // point at this sale line.
                        sale_seq = (int)dtRowSaleDet["seq"];

                        // Records the delivery against the order line, linking it to sale master
                        // and detail. A result of 0 or less stops before the notice and the
                        // reload.
                        if (m_dbDet.OrderDelivery(dr, nQty, OrderProceedType.Delivery, _destDate, "", sale_midx, sale_seq, false, orderCompleteProceedAllDoneYn) <= 0)
                            return;

                        if (_bMsgYn == true)
                            FloatMsg.Show("완납이 처리되었습니다.", this, false);

                        // Replaces the edited grid row with fresh database values for this line.
                        RefreshSheetRow((int)_nRow["midx"], (int)_nRow["seq"], _bMsgYn);

                    }
                }
            }
        }
		/// <summary>
		/// Finds a sale master that this order's deliveries on the picked date can reuse, or
		/// returns null. The first query takes the largest dest_midx among this order's sub-detail
		/// records with dealtype 0 on that date. The second query returns that master only while it
		/// still has the same date, customer and office, an input_type of 41 or 45, and receipt_yn
		/// 0.
		/// </summary>
		private System.Data.DataRow GetSaleMidx(DataRow _nRow)
		{
			StringBuilder sb = new StringBuilder();
			TableBase _dbSaleOrd = new SaleOrderSubDetTable(GVar.Db, BizMode.SALE);
			sb.Append("SELECT MAX(sd.dest_midx)");
			sb.AppendFormat(" FROM {0} sd", _dbSaleOrd.TableName);
			sb.AppendFormat(" WHERE sd.midx = {0}", _nRow["midx"]);
			sb.AppendFormat(" AND sd.dealdate = '{0}'", dtpDate.DateText);
			sb.Append(" AND sd.dealtype = 0");

			// sale_d에 연결된 sale_m중 최대값을 구한다.

			var sale_midx = GVar.Db.ExecuteScalarObject(sb.ToString());
			// No linked master, a NULL aggregate or 0 all mean there is nothing to reuse, and
			// BatchSale then creates a new master.
			if (sale_midx == null || sale_midx == DBNull.Value || (int)sale_midx == 0)
			{
				return null;
			}

			TableBase _dbSaleMst = new SaleMstTable(GVar.Db, BizMode.SALE);
			// The builder is reused for the second query, so it must be cleared first.
			sb.Clear();
			sb.AppendFormat("SELECT * FROM {0}", _dbSaleMst.TableName);
			sb.AppendFormat(" WHERE midx = {0}", sale_midx);
			sb.AppendFormat(" AND dealdate = '{0}'", dtpDate.DateText);
			sb.AppendFormat(" AND ccode = {0}", _nRow["ccode"]);
			sb.AppendFormat(" AND ocode = {0}", _nRow["ocode"]);
			sb.AppendFormat(" AND input_type IN ({0}, {1})", 41, 45);
			sb.Append(" AND receipt_yn = 0");

			// BatchSale treats a null row as no reusable master.
			return GVar.Db.GetDataRow(sb.ToString());
		}

		#region [ 출고시에 사용하기 위한 SQL문 작성(Ord) ]
		/// <summary>
		/// Reads an order line with everything needed to build a sale detail. remainder_qty is qty
		/// minus out_tot_qty. The master table is joined, and its consignee columns added, only
		/// when AddonSaleDelivery is on, which matches the fields ExportToSaleDetail copies under
		/// the same flag. Callers append their own WHERE and ORDER BY.
		/// </summary>
		private string GetSqlSelect_Ord()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("select a.*, (a.qty - a.out_tot_qty) as remainder_qty");
			sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty");
			sb.Append(", p.unit");
			if (GVar.ConfigDB.AddonSaleDelivery)
			{
				sb.Append(", m.consignee_name, m.consignee_zipcode, m.consignee_addr_m");
				sb.Append(", m.consignee_addr_d, m.consignee_telno");
				sb.Append(", m.consignee_hpno, m.transport_msg, m.tracking_number");
			}
			sb.AppendFormat(" from {0} a", "sale_ord_d");
			sb.Append(" inner join product_m p on a.pcode=p.code");
			if (GVar.ConfigDB.AddonSaleDelivery)
			{
				sb.AppendFormat(" inner join {0} as m on a.midx = m.midx", "sale_ord_m");
			}

			return sb.ToString();
		}
		#endregion [ 출고시에 사용하기 위한 SQL문 작성(Ord) ]

		/// <summary>
		/// Fills a new sale master row from the deal date, customer, office and the current user,
		/// then validates and inserts it. It returns the midx assigned during the insert, or -1 on
		/// either failure. A validation failure is shown with the order midx and seq, using the
		/// table's own message when it has one.
		/// </summary>
		private int ExportToSaleMaster(TableBase _dbMst, DataRow _dtRowMst, DateTime _destDate, int _ccode, int _ocode, DataRow _nRow)
		{
			_dtRowMst["dealdate"] = _destDate;
			_dtRowMst["ccode"] = _ccode;
			_dtRowMst["ocode"] = _ocode;
			_dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
			_dtRowMst["remarks"] = "";
			_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
			_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

			if (_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst) == false)
			{
				// 메시지에 주문상세번호 추가부분 소스수정.
				if (_dbMst.LastInvalidErrMessage != string.Empty)
				{
					MessageBox.Show("주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["seq"].ToString() + "] - " + _dbMst.LastInvalidErrMessage, "확인");
				}
				else
				{
					MessageBox.Show("주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["seq"].ToString() + "] - " + J3Main.Properties.Resources.Str03985, "확인");
				}
				return -1;
			}

			// An insert failure returns -1 without a message of its own here.
			if (_dbMst.InsertRow(_dtRowMst, true) == false)
				return -1;

			return (int)_dtRowMst["midx"];
		}

		/// <summary>
		/// Copies the listed product, price and amount fields from the order line into the new sale
		/// detail, then sets keys, quantity, storehouse, input type and user stamps. Delivery and
		/// marketplace fields are copied under the same add-on flags that put them into the source
		/// query. It returns false after validation or insert failure, and true only when the
		/// insert succeeds.
		/// </summary>
		private bool ExportToSaleDetail(int _saleSeq, DataRow _dtRowSourceDet, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, SaleDetTable _dbSaleDet, double _qty, int _scode, DataRow _nRow)
		{
			// Every listed name must exist in both rows. The source has them through the a.* of
			// GetSqlSelect_Ord.
			string[] fields = new string[] { "pcode", "pname", "pnorm", "price", "sup_amt", "vat", "dc", "tot_amt", "tax_type", "box_qty", "pce_qty", "remarks" };

			for (int i = 0; i < fields.Length; i++)
			{
				_dtRowSaleDet[fields[i]] = _dtRowSourceDet[fields[i]];
			}

			// Links the detail to the master chosen or created in BatchSale.
			_dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
			_dtRowSaleDet["seq"] = _saleSeq;
			// The quantity is the remainder passed in by BatchSale, not the line's original order
			// quantity.
			_dtRowSaleDet["qty"] = _qty;
			// Storehouse chosen in the combo box at the time of posting.
			_dtRowSaleDet["scode"] = _scode;
			_dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
			_dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
			_dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

			if (GVar.ConfigDB.AddonSaleDelivery)
			{
				_dtRowSaleDet["consignee_name"] = _dtRowSourceDet["consignee_name"];
				_dtRowSaleDet["consignee_zipcode"] = _dtRowSourceDet["consignee_zipcode"];
				_dtRowSaleDet["consignee_addr_m"] = _dtRowSourceDet["consignee_addr_m"];
				_dtRowSaleDet["consignee_addr_d"] = _dtRowSourceDet["consignee_addr_d"];
				_dtRowSaleDet["consignee_telno"] = _dtRowSourceDet["consignee_telno"];
				_dtRowSaleDet["consignee_hpno"] = _dtRowSourceDet["consignee_hpno"];
				_dtRowSaleDet["transport_msg"] = _dtRowSourceDet["transport_msg"];
				// Under Godo5 with Allalor the tracking number is taken from the line's invoice
				// number rather than the master's tracking field.
				if (GVar.ConfigDB.AddonGodo5 == true && GVar.ConfigDB.AddonAllalor == true)
				{
					_dtRowSaleDet["tracking_number"] = _dtRowSourceDet["invoiceno_det_moto"];
				}
				else
				{
					_dtRowSaleDet["tracking_number"] = _dtRowSourceDet["tracking_number"];
				}
			}

			// The order numbers come from the a.* columns of the order detail row.
			if (GVar.ConfigDB.AddonGodo5 == true && GVar.ConfigDB.AddonAllalor == true)
			{
				_dtRowSaleDet["godo5_orderno_mast"] = _dtRowSourceDet["godo5_orderno_mast"];
				_dtRowSaleDet["godo5_orderno_det"] = _dtRowSourceDet["godo5_orderno_det"];
			}

			if (GVar.ConfigDB.AddonCafe24 == true && GVar.ConfigDB.AddonAllalor == true)
			{
				_dtRowSaleDet["cafe24_orderno_mast"] = _dtRowSourceDet["cafe24_orderno_mast"];
				_dtRowSaleDet["cafe24_orderno_det"] = _dtRowSourceDet["cafe24_orderno_det"];
			}

			if (_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet) == false)
			{
				// 메시지에 주문상세번호 추가부분 소스수정.
				if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
				{
					MessageBox.Show("주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["seq"].ToString() + "] - " + _dbSaleDet.LastInvalidErrMessage, "확인");
				}
				else
				{
					MessageBox.Show("주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["seq"].ToString() + "] - " + J3Main.Properties.Resources.Str03985, "확인");
				}

				return false;
			}

			// The master row is passed along with the detail, and both trailing flags are true.
			if (_dbSaleDet.InsertRow_Allalor(_dtRowSaleDet, _dtRowSaleMst, true, true) == false)
				return false;

			return true;
		}

		/// <summary>
		/// Loads m_dtTable for the search value. The value is first counted against
		/// invoiceno_det_moto. If there is no match and it consists only of digits, it is counted
		/// against order midx instead, and the field that matched becomes the filter. An unmatched
		/// value still filters on invoiceno_det_moto and so returns no rows. An empty search value
		/// skips the query, leaving m_dtTable null.
		/// </summary>
		private void RefreshSheet()
		{
			string strSQL = string.Empty;
			string joinSQL = string.Empty;
			string sale_ord_m = "sale_ord_m";
			string sale_ord_d = "sale_ord_d";
			string searchCodeField = string.Empty;

			// The grid is detached and the table reset before loading, so a failed query leaves
			// nothing stale on screen.
			dataGrid1.ItemsSource = null;
			m_dtTable = null;

			if (GVar.ConfigDB.AddonProjectManage)
			{
				// The extra opening parenthesis pairs with the closing one at the end of the LEFT
				// JOIN clause added under the same flag.
				joinSQL = joinSQL + "(";
			}

			this.Cursor = Cursors.Wait;

			if (m_Invoiceno != "")
			{
				// A null search value is treated as empty text.
				string invoiceNo = GMod.CnvSQLData(m_Invoiceno ?? string.Empty);

				strSQL = "";
				strSQL = "SELECT COUNT(*) AS cnt FROM " + sale_ord_d + " AS a";
				strSQL = strSQL + " WHERE";
				strSQL = strSQL + " a.invoiceno_det_moto = '" + invoiceNo + "'";
				// The scalar count comes back as text, so any count other than "0" means at least
				// one line carries this invoice number.
				if (GVar.Db.ExecuteScalar(strSQL, false) != "0")
				{
					searchCodeField = "a.invoiceno_det_moto";
				}

				// 일치하는 송장번호를 찾지 못했을 경우에는 주문번호(Midx)로 처리.
				if (searchCodeField == "" && invoiceNo.Length > 0 && invoiceNo.All(c => c >= '0' && c <= '9'))
				{
					// Example: "12345" matching no invoice but an existing order midx 12345 loads
					// every line of that order.
					strSQL = "";
					strSQL = "SELECT COUNT(*) AS cnt FROM " + sale_ord_d + " AS a";
					strSQL = strSQL + " WHERE";
					strSQL = strSQL + " a.midx = '" + invoiceNo + "'";
					if (GVar.Db.ExecuteScalar(strSQL, false) != "0")
					{
						searchCodeField = "a.midx";
					}
				}

				// Falling back to the invoice field makes the main query return an empty table,
				// which Window_ContentRendered reports.
				if (searchCodeField == "")
				{
					searchCodeField = "a.invoiceno_det_moto";
				}

				strSQL = "";
				strSQL = " SELECT DATE_FORMAT(m.orddate, '%Y-%m-%d') as orddate, m.deliverydate, m.midx, d.seq, m.route, m.ordstate";
				strSQL = strSQL + ", c.comp_name, c.comp_alias, m.remarks as master_remarks, e.name as ord_charge_name, d.pname, d.pnorm";
				strSQL = strSQL + ", m.ccode, c.code2 AS ccode2";
				strSQL = strSQL + ", c.code1 AS ccode1";
				// non_qty is the open quantity, qty minus out_tot_qty. For example, qty 10 with 4
				// shipped gives 6, which the scan loop and BatchSale check.
				strSQL = strSQL + " , d.qty, d.delivery_qty, d.cancel_qty, d.delay_qty, d.keep_qty, d.qty - d.out_tot_qty as non_qty, d.price, d.tot_amt, (d.qty - out_tot_qty) * price AS remain_amt, d.out_tot_qty,  d.remarks AS detail_remarks, pd.loadplace";
				strSQL = strSQL + " , m.consignee_name, m.consignee_telno, m.consignee_hpno, CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) as consignee_address";
				strSQL = strSQL + " , m.transport_msg, m.tracking_number, cd.name as freight_term_name";
				strSQL = strSQL + " , m.consignee_zipcode, m.consignee_addr_m, m.consignee_addr_d, m.freight_term ";
				strSQL = strSQL + " , m.ocode, p.code as pcode, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, pd.buyprice AS buy_price, pd.saleprice AS sale_price";

				if (GVar.ConfigDB.AddonProjectManage)
				{
					strSQL = strSQL + ", g.const_name";
				}
				strSQL = strSQL + ", d.box_qty, d.pce_qty";
				strSQL = strSQL + ", d.data_created, d.data_creator, d.data_updated, d.data_updater";
				strSQL = strSQL + ", d.input_type";
				strSQL = strSQL + ", p.unit";
				strSQL = strSQL + ", d.invoiceno_det_moto";
				// Constant scan counter column, so every loaded line starts at 0 scanned.
				strSQL = strSQL + ", 0 qtycheck";

				if (GVar.ConfigDB.AddonGodo5 == true)
				{
					strSQL = strSQL + ", d.godo5_orderno_mast, d.godo5_orderno_det, d.godo5_key_c";
				}
				if (GVar.ConfigDB.AddonCafe24 == true && GVar.ConfigDB.AddonAllalor == true)
				{
					strSQL = strSQL + ", d.cafe24_orderno_mast, d.cafe24_orderno_det, d.cafe24_key_c";
				}

				// These barcode columns come after p.pce_bcode1 was already selected above, so
				// pce_bcode1 appears twice in the select list.
				strSQL = strSQL + ", p.pce_bcode1, p.pce_bcode2, p.pce_bcode3, p.box_bcode1, p.box_bcode2, p.box_bcode3";
				if (GVar.ConfigDB.AddonAllalor == true)
				{
					strSQL = strSQL + ", m.out_stock";
				}
				// The eight opening parentheses are closed one by one by the eight join clauses
				// that follow, up to the inv join.
				strSQL = strSQL + " FROM " + joinSQL + "((((((((" + sale_ord_m + " AS m";
				strSQL = strSQL + " INNER JOIN " + sale_ord_d + " AS d ON (m.midx = d.midx))";
				strSQL = strSQL + " INNER JOIN customers AS c ON (m.ccode = c.code))";
				strSQL = strSQL + " INNER JOIN employees AS e ON (m.charge_code = e.code))";
				strSQL = strSQL + " INNER JOIN product_m AS p ON (d.pcode = p.code))";
				// Product details are joined for the logged-in user's office only, so a product
				// without a product_d row for that office drops its order line from the result.
				strSQL = strSQL + " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
				strSQL = strSQL + " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd ON (cd.cate_code = 16 AND cd.code = m.freight_term" + GMod.GetTransWhr("cd") + "))";
				strSQL = strSQL + " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
				// The grouped subquery yields each (midx, seq) whose chosen search field equals
				// the value, and the inner join keeps only those detail lines.
				strSQL = strSQL + " INNER JOIN(SELECT a.midx, a.seq FROM " + sale_ord_d + " AS a";
				strSQL = strSQL + " WHERE";
				strSQL = strSQL + " " + searchCodeField + " = '" + invoiceNo + "'";
				strSQL = strSQL + " GROUP BY a.midx, a.seq) AS inv ON inv.midx = d.midx AND inv.seq = d.seq)";

				if (GVar.ConfigDB.AddonProjectManage)
				{
					strSQL = strSQL + " LEFT JOIN constrt AS g ON (m.gcode = g.code))";
				}

				// The ordering makes Rows[0], used for the header labels, the earliest order's
				// first line.
				strSQL = strSQL + " ORDER BY m.orddate, m.midx, d.seq";

				try
				{
					m_dtTable = GVar.Db.GetDataTable(strSQL, true, false);
				}
				catch (Exception _ex)
				{
					// The cursor is not reset on this path.
					GMod.ExceptionCommon(_ex);
					return;
				}
			}

			this.Cursor = Cursors.Arrow;
		}
		
		private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
		{
			// Runs the cell button action through the dispatcher so it executes after the current
			// click has finished being processed by the grid.
			this.Dispatcher.BeginInvoke(new Action(CellButtonClick));
		}

		/// <summary>
		/// Handles the status cell button. Before opening the sub-detail window, it checks that the
		/// line's shipped quantity in the grid still equals the database value. A mismatch shows an
		/// information message and stops, so the window never opens on outdated figures. When the
		/// window closes with true, the line is reloaded.
		/// </summary>
		private void CellButtonClick()
		{
			int nRowHandle = dataview_Main.FocusedRowHandle;

			var row = dataGrid1.GetRow(nRowHandle) as DataRowView;

			// Clicks outside a data row give no DataRowView and are ignored.
			if (row == null) return;

			int sale_ord_m_key = (int)row[m_dbDet.KeyField];
			int sale_ord_d_idx = (int)row[m_dbDet.KeyField2];

			// A seq of 0 is treated as no detail line.
			if (sale_ord_d_idx == 0) return;

			if (dataGrid1.CurrentColumn.FieldName == col_ord_status.FieldName)
			{
				var OutQty = (double)row["out_tot_qty"];
				var strSQL = string.Format("SELECT out_tot_qty FROM {0} WHERE midx={1} AND seq={2}", "sale_ord_d", row[m_dbDet.KeyField], row[m_dbDet.KeyField2]);
				// Reads the stored shipped quantity for the same (midx, seq) to compare with the
				// grid's copy.
				var dbOutQty = GVar.Db.ExecuteScalarObject(strSQL);

				if (OutQty != (double)dbOutQty)
				{
					MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04357);
					return;
				}

				var windowX = new SaleOrderSubDetailWindow(BizMode.SALE, sale_ord_m_key, sale_ord_d_idx);
				// The child window is owned by this window's owner rather than by this window.
				windowX.Owner = this.Owner;
				if (windowX.ShowDialog() == true)
				{
					// The default message flag is used, so a successful edit also refocuses the
					// scan box and runs CheckClose.
					RefreshSheetRow(sale_ord_m_key, sale_ord_d_idx);
				}
			}
		}

		/// <summary>
		/// Builds the same column list and joins as RefreshSheet, always filtered on
		/// invoiceno_det_moto, with no ORDER BY and no midx fallback.
		/// </summary>
		public string GetSqlSelect()
		{
			string strSQL = string.Empty;
			string joinSQL = string.Empty;
			string sale_ord_m = "sale_ord_m";
			string sale_ord_d = "sale_ord_d";

			if (GVar.ConfigDB.AddonProjectManage)
			{
				joinSQL = joinSQL + "(";
			}

			strSQL = " SELECT DATE_FORMAT(m.orddate, '%Y-%m-%d') as orddate, m.deliverydate, m.midx, d.seq, m.route, m.ordstate";
			strSQL = strSQL + ", c.comp_name, c.comp_alias, m.remarks as master_remarks, e.name as ord_charge_name, d.pname, d.pnorm";
			strSQL = strSQL + ", m.ccode, c.code2 AS ccode2";
			strSQL = strSQL + ", c.code1 AS ccode1";
			strSQL = strSQL + " , d.qty, d.delivery_qty, d.cancel_qty, d.delay_qty, d.keep_qty, d.qty - d.out_tot_qty as non_qty, d.price, d.tot_amt, (d.qty - out_tot_qty) * price AS remain_amt, d.out_tot_qty,  d.remarks AS detail_remarks, pd.loadplace";
			strSQL = strSQL + " , m.consignee_name, m.consignee_telno, m.consignee_hpno, CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) as consignee_address";
			strSQL = strSQL + " , m.transport_msg, m.tracking_number, cd.name as freight_term_name";
			strSQL = strSQL + " , m.consignee_zipcode, m.consignee_addr_m, m.consignee_addr_d, m.freight_term ";
			strSQL = strSQL + " , m.ocode, p.code as pcode, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, pd.buyprice AS buy_price, pd.saleprice AS sale_price";

			if (GVar.ConfigDB.AddonProjectManage)
			{
				strSQL = strSQL + ", g.const_name";
			}
			strSQL = strSQL + ", d.box_qty, d.pce_qty";
			strSQL = strSQL + ", d.data_created, d.data_creator, d.data_updated, d.data_updater";
			strSQL = strSQL + ", d.input_type";
			strSQL = strSQL + ", p.unit";
			strSQL = strSQL + ", d.invoiceno_det_moto";
			strSQL = strSQL + ", 0 qtycheck";

			if (GVar.ConfigDB.AddonGodo5 == true)
			{
				strSQL = strSQL + ", d.godo5_orderno_mast, d.godo5_orderno_det, d.godo5_key_c";
			}
			if (GVar.ConfigDB.AddonCafe24 == true && GVar.ConfigDB.AddonAllalor == true)
			{
				strSQL = strSQL + ", d.cafe24_orderno_mast, d.cafe24_orderno_det, d.cafe24_key_c";
			}

			strSQL = strSQL + ", p.pce_bcode1, p.pce_bcode2, p.pce_bcode3, p.box_bcode1, p.box_bcode2, p.box_bcode3";
			if (GVar.ConfigDB.AddonAllalor == true)
			{
				strSQL = strSQL + ", m.out_stock";
			}
			strSQL = strSQL + " FROM " + joinSQL + "((((((((" + sale_ord_m + " AS m";
			strSQL = strSQL + " INNER JOIN " + sale_ord_d + " AS d ON (m.midx = d.midx))";
			strSQL = strSQL + " INNER JOIN customers AS c ON (m.ccode = c.code))";
			strSQL = strSQL + " INNER JOIN employees AS e ON (m.charge_code = e.code))";
			strSQL = strSQL + " INNER JOIN product_m AS p ON (d.pcode = p.code))";
			strSQL = strSQL + " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
			strSQL = strSQL + " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd ON (cd.cate_code = 16 AND cd.code = m.freight_term" + GMod.GetTransWhr("cd") + "))";
			strSQL = strSQL + " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
			strSQL = strSQL + " INNER JOIN(SELECT a.midx, a.seq FROM " + sale_ord_d + " AS a";
			strSQL = strSQL + " WHERE";
			strSQL = strSQL + " a.invoiceno_det_moto = '" + GMod.CnvSQLData(m_Invoiceno ?? string.Empty) + "'";
			strSQL = strSQL + " GROUP BY a.midx, a.seq) AS inv ON inv.midx = d.midx AND inv.seq = d.seq)";

			if (GVar.ConfigDB.AddonProjectManage)
			{
				strSQL = strSQL + " LEFT JOIN constrt AS g ON (m.gcode = g.code))";
			}

			return strSQL;
		}

		/// <summary>
		/// Same columns and joins as the loading query but without the invoice filter, so it opens
		/// seven parentheses for the seven joins. The caller appends its WHERE clause.
		/// </summary>
		private string GetSqlSelect_Each()
		{
			string strSQL = string.Empty;
			string joinSQL = string.Empty;
			string sale_ord_m = "sale_ord_m";
			string sale_ord_d = "sale_ord_d";

			if (GVar.ConfigDB.AddonProjectManage)
			{
				joinSQL = joinSQL + "(";
			}

			strSQL = " SELECT DATE_FORMAT(m.orddate, '%Y-%m-%d') as orddate, m.deliverydate, m.midx, d.seq, m.route, m.ordstate";
			strSQL = strSQL + ", c.comp_name, c.comp_alias, m.remarks as master_remarks, e.name as ord_charge_name, d.pname, d.pnorm";
			strSQL = strSQL + ", m.ccode, c.code2 AS ccode2";
			strSQL = strSQL + ", c.code1 AS ccode1";
			strSQL = strSQL + " , d.qty, d.delivery_qty, d.cancel_qty, d.delay_qty, d.keep_qty, d.qty - d.out_tot_qty as non_qty, d.price, d.tot_amt, (d.qty - out_tot_qty) * price AS remain_amt, d.out_tot_qty,  d.remarks AS detail_remarks, pd.loadplace";
			strSQL = strSQL + " , m.consignee_name, m.consignee_telno, m.consignee_hpno, CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) as consignee_address";
			strSQL = strSQL + " , m.transport_msg, m.tracking_number, cd.name as freight_term_name";
			strSQL = strSQL + " , m.consignee_zipcode, m.consignee_addr_m, m.consignee_addr_d, m.freight_term ";
			strSQL = strSQL + " , m.ocode, p.code as pcode, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, pd.buyprice AS buy_price, pd.saleprice AS sale_price";

			if (GVar.ConfigDB.AddonProjectManage)
			{
				strSQL = strSQL + ", g.const_name";
			}
			strSQL = strSQL + ", d.box_qty, d.pce_qty";
			strSQL = strSQL + ", d.data_created, d.data_creator, d.data_updated, d.data_updater";
			strSQL = strSQL + ", d.input_type";
			strSQL = strSQL + ", p.unit";
			strSQL = strSQL + ", d.invoiceno_det_moto";
			strSQL = strSQL + ", 0 qtycheck";

			if (GVar.ConfigDB.AddonGodo5 == true)
			{
				strSQL = strSQL + ", d.godo5_orderno_mast, d.godo5_orderno_det, d.godo5_key_c";
			}
			if (GVar.ConfigDB.AddonCafe24 == true && GVar.ConfigDB.AddonAllalor == true)
			{
				strSQL = strSQL + ", d.cafe24_orderno_mast, d.cafe24_orderno_det, d.cafe24_key_c";
			}

			strSQL = strSQL + ", p.pce_bcode1, p.pce_bcode2, p.pce_bcode3, p.box_bcode1, p.box_bcode2, p.box_bcode3";
			if (GVar.ConfigDB.AddonAllalor == true)
			{
				strSQL = strSQL + ", m.out_stock";
			}
			strSQL = strSQL + " FROM " + joinSQL + "(((((((" + sale_ord_m + " AS m";
			strSQL = strSQL + " INNER JOIN " + sale_ord_d + " AS d ON (m.midx = d.midx))";
			strSQL = strSQL + " INNER JOIN customers AS c ON (m.ccode = c.code))";
			strSQL = strSQL + " INNER JOIN employees AS e ON (m.charge_code = e.code))";
			strSQL = strSQL + " INNER JOIN product_m AS p ON (d.pcode = p.code))";
			strSQL = strSQL + " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
			strSQL = strSQL + " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd ON (cd.cate_code = 16 AND cd.code = m.freight_term" + GMod.GetTransWhr("cd") + "))";
			strSQL = strSQL + " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";

			if (GVar.ConfigDB.AddonProjectManage)
			{
				strSQL = strSQL + " LEFT JOIN constrt AS g ON (m.gcode = g.code))";
			}

			return strSQL;
		}

		/// <summary>
		/// Reloads one order line from the database and writes it over the matching row in
		/// m_dtTable. With _bMsgYn true it refocuses the scan box and runs CheckClose. The bulk
		/// path passes false, so CheckClose runs only once, after all rows are done.
		/// </summary>
		private void RefreshSheetRow(int _midx, int _seq, bool _bMsgYn = true)
		{
			StringBuilder sb = new StringBuilder();
			
			sb.Append(GetSqlSelect_Each());
			sb.AppendFormat(" WHERE d.midx={0} AND d.seq={1}", _midx, _seq);

			var strSQL = sb.ToString();
			DataTable dt = GVar.Db.GetDataTable(strSQL, true, false);

			// A line that no longer satisfies the joins is left as it is in the grid.
			if (dt == null || dt.Rows.Count == 0) return;

			// DataRowOverwrite receives the fresh row and the whole table, and the table's (midx,
			// seq) key set in Window_ContentRendered identifies which loaded line this data
			// belongs to.
			GVar.Db.DataRowOverwrite(dt.Rows[0], m_dtTable);

			if (_bMsgYn == true)
			{
				txtSearchProd.Focus();
				CheckClose();
			}
		}

		/// <summary>
		/// Computes the unbound status text from qty, cancel_qty and out_tot_qty. A line with qty
		/// 0, or with less shipped than ordered, gets the first status. Otherwise a line whose
		/// cancellation covers the order gets the second, and the rest get the third. A NULL qty
		/// leaves the cell empty.
		/// </summary>
		private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
		{
			if (e.IsGetData && e.Column == col_ord_status)
			{
				string strValue = string.Empty;

				if (e.GetListSourceFieldValue(col_qty.FieldName) != DBNull.Value)
				{
					// 주문수량, 취소수량, 매출수량 
					var qty = Convert.ToDouble(e.GetListSourceFieldValue(col_qty.FieldName));
					var cancelQty = Convert.ToDouble(e.GetListSourceFieldValue(col_cancel_qty.FieldName));
					var outQty = Convert.ToDouble(e.GetListSourceFieldValue("out_tot_qty"));

					// Example: qty 10, shipped 4 gives the first status. Qty 10, shipped 10,
					// cancelled 0 gives the third.
					if (qty == 0 || Math.Abs(outQty) < Math.Abs(qty))
					{
						strValue = J3Main.Properties.Resources.Str00491;
					}
					else if (Math.Abs(cancelQty) >= Math.Abs(qty))
					{
						strValue = J3Main.Properties.Resources.Str00488;
					}
					else
					{
						strValue = J3Main.Properties.Resources.Str00495;
					}
				}
				e.Value = strValue;
			}
		}

		/// <summary>
		/// With exactly one loaded line, focusing the grid opens its editor directly, unless one is
		/// already active.
		/// </summary>
		private void dataview_Main_GotFocus(object sender, RoutedEventArgs e)
		{
			if (m_dtTable == null || m_dtTable.Rows.Count != 1 || dataview_Main.ActiveEditor != null) return;

			dataview_Main.ShowEditor();
		}

		private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
		{
			// Delegates selection tracking on row change to the grid's own helper.
			dataGrid1.RowChangedSelection(e);
		}

		/// <summary>
		/// Counts the lines that are complete and closes the window with DialogResult true when all
		/// of them are. A line counts only when qty is non-zero, the absolute shipped amount
		/// reaches the absolute ordered amount, and cancellation is below the order. Example: three
		/// lines with qty 5, out 5 and cancel 0 on each give 3 of 3 complete; one line still at out
		/// 4 keeps the window open.
		/// </summary>
		private void CheckClose()
		{
			int _nAll = 0;
			int _nAllComp = 0;
			double _nQty = 0;
			double _nCensel = 0;
			double _nOut = 0;

			if (m_dtTable == null) return;
			if (m_dtTable.Rows.Count == 0) return;

			_nAll = m_dtTable.Rows.Count;

			for (int i = 0; i < m_dtTable.Rows.Count; i++)
			{
				var row = m_dtTable.Rows[i];
				_nQty = Convert.ToDouble(row[col_qty.FieldName]);
				_nCensel = Convert.ToDouble(row[col_cancel_qty.FieldName]);
				_nOut = Convert.ToDouble(row["out_tot_qty"]);

				// The same conditions the status column uses for its first two states, so only
				// lines shown with the third status are counted.
				if (_nQty == 0 || Math.Abs(_nOut) < Math.Abs(_nQty) || Math.Abs(_nCensel) >= Math.Abs(_nQty)) continue;

				_nAllComp++;

			}

			if (_nAllComp == _nAll)
			{
				// Setting DialogResult ends a window opened with ShowDialog and reports true to
				// the caller.
				this.DialogResult = true;
			}
		}
		#endregion
		/// <summary>
		/// Posts every loaded line that still has open quantity, with messages off, and advances a
		/// progress bar once per row, including rows that are skipped. CheckClose runs once at the
		/// end, so the window closes only if every line ended up complete.
		/// </summary>
		private void btnExportToSaleAll_Click(object sender, RoutedEventArgs e)
		{
			ProgressDialog _pro = new ProgressDialog();
			// The progress maximum is the total row count, which matches the one Increase call per
			// row below.
			_pro.Show(System.Windows.Application.Current.MainWindow, "일괄완납 진행중..", double.Parse(m_dtTable.Rows.Count.ToString()));

			for (int i = 0; i < m_dtTable.Rows.Count; i++)
			{
				var row = m_dtTable.Rows[i];

				// Rows already at zero open quantity are skipped. non_qty is read as a double
				// here, so fractional remainders are handled.
				if (Convert.ToDouble(row["non_qty"]) > 0)
				{
					// Each call re-reads its line from the database, so a line that an earlier
					// scan already posted is skipped inside BatchSale as well.
					BatchSale(row, false);
				}
				_pro.Increase();
			}

			// The progress dialog is closed before CheckClose may close this window.
			_pro.Close();

			CheckClose();
		}
	}


}
