/*
 * Shows a product's recent buy prices, its sale prices to all customers, its buy or sale history
 * with one customer, and its multi-price tiers, in four grids. The window can also return a price
 * chosen from any of these grids. Startup runs in three stages: the constructor fixes the business
 * mode, product, customer and office; Loaded sets up the controls, date range and checkboxes;
 * ContentRendered checks authority and then runs Refresh. Refresh clears the display and then
 * fills the product header, customer, buy grid, sale grids and multi-price grid in that order.
 * Focus, double-click and current-item events record which grid is active, and DataSelect reads
 * that to set the public price and m_iReturnNo.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Xpf.Grid;

using J3Main.Modules;

using MjLib;

using MjWpfControls;

using Color = System.Drawing.Color;

namespace J3Main
{
	/// <summary>
	/// 단가변동표.
	/// </summary>
	public partial class PriceFluctuationWindow : Window
	{
		//-----------------------------------------------------------
		//	멤버 변수.
		//-----------------------------------------------------------
        // 화면별 설정.
        private IConfigManager m_cfgForm;
		// Grid별 설정.
		private IConfigManager m_cfgGrid;

		/// <summary>
		/// Results of the last query for each section. Each Refresh_* method disposes its old table
		/// before it queries again.
		/// </summary>
		private DataTable m_dtTableProd;
		private DataTable m_dtTableCust;
		private DataTable m_dtTableBuy1;
		private DataTable m_dtTableSale1;
		private DataTable m_dtTableMultiPrice;
		
		/// <summary>
		/// Chooses the buy or sale tables, labels and config keys. It also goes into the
		/// multi-price filter as an integer biztype.
		/// </summary>
		private BizMode m_BizMode;
		private int pcode;
		private int ccode;
		/// <summary>
		/// Lets the first Refresh_Prod run with the product code passed to the constructor while
		/// the product finder is still empty. Later runs with an empty finder stop with a message.
		/// </summary>
		private bool m_firstRefresh = true;
		/// <summary>
		/// Set by Refresh_Prod to "BuyPrice", "SalePrice" or "BasePrice". PriceCal reads it to know
		/// which base price the multi-price tiers apply to.
		/// </summary>
		private string m_sPriceCal = string.Empty;
		double m_fBasePrice;

		/// <summary>
		/// 1 disables the product finder and shows the select button. 0 hides the select button and
		/// disables the customer finder. Any other value hides the select button and leaves the
		/// customer finder enabled.
		/// </summary>
		private int formMode = 0;	//0- 파인드박스가 레이블로 고정되어 출력 //1- 파인드박스 사용가능
		/// <summary>
		/// Public result read after the dialog closes with DialogResult true. DataSelect and the
		/// grid-4 double-click path set it to a computed tier price or a history price.
		/// </summary>
		public double price;
        // 화면별 설정.
        private IConfigManager m_cfgForm_PriceFluctuation;
        /// <summary>
        /// Office whose product prices, stock and history are read. It defaults to the login
        /// office; when AddonMarsaYn is set, the constructor replaces it with the customer's
        /// office.
        /// </summary>
        public int m_iOcode;
        /// <summary>
        /// The multi-price seq of the chosen tier, or -1 when the price came from one of the three
        /// history grids.
        /// </summary>
        public int m_iReturnNo = 0;	//단가변동에서 선택된 순번, 리턴해줌

		// 선택된 그리드와 뷰.
		private TableView selectedtableView;
		/// <summary>
		/// Last grid the user focused, moved onto or double-clicked. DataSelect uses this pair, so
		/// Enter and the select button act on that grid.
		/// </summary>
		private MjDataGrid selecteddatagrid;

		//-----------------------------------------------------------
		//	생성자.
		//-----------------------------------------------------------
        /// <summary>
        /// 생성자.
        /// </summary>
        public PriceFluctuationWindow(BizMode _bizmode, int _pcode, int _ccode, int _formMode = 0)
		{
			// Controls must exist before the mode switch below changes their Title, visibility and
			// enabled state.
			InitializeComponent();

            // 설정.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			// Grid layout settings are keyed by the form config's ID, so each window's grids keep
			// their own layout.
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            this.m_BizMode = _bizmode;
            this.pcode = _pcode;
            this.ccode = _ccode;
			this.formMode = _formMode;
			// With formMode 0 the window only shows data, so there is no select button and the
			// customer is fixed. With formMode 1 the product is fixed and a price can be picked.
			if (formMode == 1)
			{
				Title = Properties.Resources.Str04734;
				fbProduct.IsEnabled = false;
			}
			else if (formMode == 0)
			{
				Title = Properties.Resources.Str00951;
				btnSelect.Visibility = Visibility.Collapsed;
				sep1.Visibility = Visibility.Collapsed;
				fbCustomers.IsEnabled = false;
			}
			else
			{
				Title = Properties.Resources.Str00951;
				btnSelect.Visibility = Visibility.Collapsed;
				sep1.Visibility = Visibility.Collapsed;
				fbCustomers.IsEnabled = true;
			}

			// Under AddonMarsaYn the customer's own ocode replaces the login office. Every later
			// office filter and stock lookup then uses that customer's office.
			m_iOcode = GVar.LoginUser.OfficeCode;
			if (GVar.ConfigDB.AddonMarsaYn)
			{
				string sql = string.Empty;
				string company_ocode = string.Empty;

				// Takes the customer's ocode from the customers table. The office code is replaced
				// only when that lookup returns a non-empty string.
				if (ccode.ToString() != "")
				{
					sql = "SELECT a.ocode FROM customers AS a WHERE a.code = " + ccode.ToString();
					company_ocode = GVar.Db.ExecuteScalar(sql, true);
				}

				if (company_ocode != "")
				{
					m_iOcode = Int32.Parse(company_ocode);
				}
			}
		}

		//-----------------------------------------------------------
		//	이벤트 처리기.
		//-----------------------------------------------------------
		// UI가 초기화됨.
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// 시스템 공통 초기화.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }

			// UI를 초기화합니다.
			if (!InitControls()) { Close(); return; }
		}

		// UI 형상이 종료됨.
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Splitter sizes are read before the common closing logic runs, while the grid rows
			// and columns still report their actual sizes.
			SaveSplitterPositions();

			// 시스템 공통 종료.
            GMod.WindowClosingCommon(this, m_cfgForm);

            // Each grid's column layout is saved separately from the window config.
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
            dataGrid3.MjSaveLayout();
            dataGrid4.MjSaveLayout();

			// 시작일자를 [ ] 동적 고정[마지막시작일자] 시 마지막 시작일자 설정 
			if (bool.Parse(m_cfgForm.GetValue("단가변동조회_시작일자설정사용", bool.FalseString))== true)
            {
				if (GMod.ConvertToInt(m_cfgForm.GetValue("단가변동조회_시작일자설정", "0")) == 0)
                {
                    m_cfgForm.SetValue("단가변동조회_마지막시작일자", dtpDate.Text1);
                }
            }
		}

		// 컨텐츠 랜더가 끝났을 때.
		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// Authority is checked after rendering and before any data query. A user without
			// view/use rights sees the window close before Refresh runs.
			if (!GVar.Auth.CheckAuth(this.GetType().Name, m_BizMode.ToString(), DbObject.AuthorityType.VIEW_OR_USE, false, true, true))
			{
				this.Close();
				return;
			}

			// 초기화.
			Refresh();
            RestoreSplitterPositions();

            dataGrid2.Focus();
		}

		// 전체 컨트롤에 대한 미리보기 키다운 이벤트.
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Window-wide shortcuts, each only without modifier keys: Enter selects, Escape closes
			// and marks the key handled, F5 queries again.
			switch (e.Key)
			{
				case Key.Return:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(btnSelect);
					}
					break;
				case Key.Escape:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(btnClose);
						e.Handled = true;
					}
					break;
                case Key.F5:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                    }
                    break;
			}
		}

		// 초기화.
		private Boolean InitControls()
		{
			// Number formats and column visibility must be set before any grid is bound in
			// Refresh.
			InitSpread();

			// 단가 시작일자 설정.
			dtpDate.SelectedDate2 = DateTime.Now;
            if (bool.Parse(m_cfgForm.GetValue("단가변동조회_시작일자설정사용", bool.FalseString)) == true)
            {
                switch (GMod.ConvertToInt(m_cfgForm.GetValue("단가변동조회_시작일자설정", "0")))
                {
                    case 0:
                        {
                            if (DateTime.TryParse(m_cfgForm.GetValue("단가변동조회_마지막시작일자", ""), out DateTime date))
                            {
                                dtpDate.SelectedDate1 = date;
                            }
                            else
                            {
                                dtpDate.SelectedDate1 = dtpDate.SelectedDate2.AddDays(-365);
                            }
                            break;
                        }
                    case 1:
                        {
                            dtpDate.SelectedDate1 = dtpDate.SelectedDate2.AddYears(-1);
                            break;
                        }
                    case 2:
                        {
                            dtpDate.SelectedDate1 = dtpDate.SelectedDate2.AddYears(-2);
                            break;
                        }
                    case 3:
                        {
                            dtpDate.SelectedDate1 = dtpDate.SelectedDate2.AddYears(-3);
                            break;
                        }
                    case 4:
                        {
                            dtpDate.SelectedDate1 = dtpDate.SelectedDate2.AddYears(-4);
                            break;
                        }
                    case 5:
                        {
                            dtpDate.SelectedDate1 = dtpDate.SelectedDate2.AddYears(-5);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            else
            {
                dtpDate.SelectedDate1 = dtpDate.SelectedDate2.AddDays(-365);
            }
            
			if (m_BizMode == BizMode.BUY)
			{
				dataGrid2_Name.Content = Properties.Resources.Str13034;
			}
			else
			{
				dataGrid2_Name.Content = Properties.Resources.Str00940;
			}

            // 화면별 설정.
            m_cfgForm_PriceFluctuation = GMod.GetUserConfig("PriceFluctuation", 1);
            // Both checkboxes keep their last state through a config shared under the fixed name
            // "PriceFluctuation", not this window's own config.
            chkAllOffice.IsChecked = bool.Parse(m_cfgForm_PriceFluctuation.GetValue("단가변동표_전체거래처보기", bool.FalseString));
            chkOnlyCngView.IsChecked = bool.Parse(m_cfgForm_PriceFluctuation.GetValue("단가변동표_변동시점만보기", bool.FalseString));
			// Users who are neither office admin nor admin cannot view all offices, whatever value
			// was saved.
			if (GVar.LoginUser.IsOfficeAdmin == false && GVar.LoginUser.IsAdmin == false)
			{
				chkAllOffice.IsEnabled = false;
				chkAllOffice.IsChecked = false;
			}

            // 매입단가 숨김
            if (GVar.Auth.IsShowBuyPrice == false && GVar.ConfigDB.BuyMultiPriceBaseType.ToString() == "BuyPrice")
            {
                dock_buy.Visibility = Visibility.Collapsed;
                dock_buy_hide.Visibility = Visibility.Visible;
            }
            if (GVar.Auth.IsShowBuyPrice == false)
            {
                dataGrid1.SetColumnHidden("price", true);
            }

			// The customer finder is limited to the office and business mode this window uses.
			if (GVar.ConfigDB.AddonMarsaYn == true)
			{
				CustomersFindWindow.Params p = new CustomersFindWindow.Params("");
				p.Ocode = m_iOcode;
				p.BizMode = m_BizMode;
				fbCustomers.Parms = p;
			}

			return true;
		}

		/// <summary>
		/// Applies the shared grid style and the configured decimal places for quantities and
		/// prices. Grid 1 gets extra number-format flags and grid 4 formats both the raw and the
		/// computed tier price.
		/// </summary>
		private void InitSpread()
		{
			dataGrid1.SetMjStyle(m_cfgGrid, this);
			dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, true, true, false);
			dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, true, true, false);

            dataGrid2.SetMjStyle(m_cfgGrid, this);
			dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
			dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);

            dataGrid3.SetMjStyle(m_cfgGrid, this);
			dataGrid3.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
			dataGrid3.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);

            dataGrid4.SetMjStyle(m_cfgGrid, this);
			dataGrid4.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
			dataGrid4.SetColumnTypeNumber("price_cal", GVar.ConfigDB.OptPriceDecNum);

			if (GVar.ConfigDB.AddonMarsaYn == true && GVar.ConfigDB.AddonExpriation == true)
			{
				// The expiry column is shown, and offered in the column chooser, only in buy mode.
				// Refresh_Buy selects that field only under the same addon flags and mode.
				dataGrid1.Columns["expriation_date"].ShowInColumnChooser = (m_BizMode == BizMode.BUY);
				dataGrid1.Columns["expriation_date"].Visible = (m_BizMode == BizMode.BUY);
			}
		}

		// 조회 버튼.
		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			Refresh();
		}

		// 닫기 버튼.
		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		// 선택 버튼.
		private void btnSelect_Click(object sender, RoutedEventArgs e)
		{
			// The window closes only when DataSelect found a focused row and set the result.
			if (DataSelect(selectedtableView, selecteddatagrid))
			{
				this.Close();
			}
		}

		/// <summary>
		/// Each double-click handler first makes its own grid the selected one and then runs the
		/// select button, so the choice uses the row that was clicked. Only the left mouse button
		/// counts.
		/// </summary>
		private void dataview1_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
		{
			if (e.ChangedButton != MouseButton.Left)
			{
				return;
			}

			selecteddatagrid = dataGrid1;
			selectedtableView = dataview1;

			ControlsUtil.PerformClick(btnSelect);
		}

		private void dataview2_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
		{
			if (e.ChangedButton != MouseButton.Left)
			{
				return;
			}

			selecteddatagrid = dataGrid2;
			selectedtableView = dataview2;

			ControlsUtil.PerformClick(btnSelect);
		}

		private void dataview3_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
		{
			if (e.ChangedButton != MouseButton.Left)
			{
				return;
			}

			selecteddatagrid = dataGrid3;
			selectedtableView = dataview3;

			ControlsUtil.PerformClick(btnSelect);
		}

		private void dataview4_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
		{
			if (e.ChangedButton != MouseButton.Left)
			{
				return;
			}

			selecteddatagrid = dataGrid4;
			selectedtableView = dataview4;

			// Grid 4's handler also has a path for the show-only mode 0, where the select button
			// is hidden. When the "multi-price double click" option is on, it returns the focused
			// tier's price_cal and seq directly.
			ControlsUtil.PerformClick(btnSelect);
			if (formMode == 0)		//단가변동제품 조회화면(매입,매출 - 거래참조) 에서만
			{
				if (bool.Parse(m_cfgForm.GetValue("단가변동조회_다중단가더블클릭", bool.FalseString))==true)
                {
					DataRowView p = dataGrid4.GetRow(dataview4.FocusedRowHandle) as DataRowView;

					if (p == null)
					{
						System.Windows.MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
						return;
					}
					price = Convert.ToDouble(p.Row["price_cal"]);
					m_iReturnNo = GMod.ConvertToInt(p.Row["seq"]);
					DialogResult = true;
				}
			}
		}

		private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
		{
		}

		//-----------------------------------------------------------
		//	메소드.
		//-----------------------------------------------------------
		/// <summary>
		/// 화면 내용 초기화.
		/// </summary>
        private void Refresh_New()
        {
            // Grid 4 is not cleared here; Referesh_MulPriceList clears it itself. The price, stock
            // and unit boxes are emptied so that a failed product lookup leaves them blank.
            dataGrid1.ItemsSource = null;
			dataGrid2.ItemsSource = null;
			dataGrid3.ItemsSource = null;
			txtPrice.Text = string.Empty;
			txtStock.Text = string.Empty;
			txtUnit.Text = string.Empty;
        }

		// 새로고침.
		private void Refresh()
		{
            Refresh_New();

            // Refresh_Prod runs first because it sets pcode and m_sPriceCal and fills txtPrice,
            // which the queries and PriceCal that follow depend on. If it returns early, the other
            // steps still run with the current pcode.
            Refresh_Prod();
			Refresh_CustInfo();
			Refresh_Buy();
			Refresh_Sale();
			Referesh_MulPriceList();
		}

		/// <summary>
		/// Loads the product's name, unit and prices for the chosen office. It picks which price
		/// column is the base for the multi-price tiers and shows that value in txtPrice.
		/// </summary>
		private void Refresh_Prod()
		{
			string sql = string.Empty;
			string sCalPrice = string.Empty;
			// A product picked in the finder overrides the pcode given to the constructor.
			if (fbProduct.Code != string.Empty)
			{
				pcode = Int32.Parse(fbProduct.Code);
			}
			else
			{
				if (m_firstRefresh == true)
				{
					m_firstRefresh = false;
				}
				else
				{
					MessageBox.Show(Properties.Resources.Str04164);
					return;
				}
			}

            // The same mapping is used for both modes, driven by that mode's base-type setting.
            // For example, a base type of "SalePrice" selects the saleprice column, shows the buy
            // panel and hides the sale panel. An unknown base type leaves sCalPrice empty.
            if (m_BizMode == BizMode.SALE)
			{
				switch (GVar.ConfigDB.SaleMultiPriceBaseType.ToString())
				{
					case "BuyPrice":
						{
							lblPriceName.Content = Properties.Resources.Str02882;
							sCalPrice = "buyprice";
							m_sPriceCal = "BuyPrice";

							dock_buy_content.Visibility = Visibility.Collapsed;
							dock_sale_content.Visibility = Visibility.Visible;
							break;
						}
					case "SalePrice":
						{
							lblPriceName.Content = Properties.Resources.Str02873;
							sCalPrice = "saleprice";
							m_sPriceCal = "SalePrice";

							dock_buy_content.Visibility = Visibility.Visible;
							dock_sale_content.Visibility = Visibility.Collapsed;
							break;
						}
					case "BasePrice":
						{
							lblPriceName.Content = Properties.Resources.Str00937;
							sCalPrice = "baseprice";
							m_sPriceCal = "BasePrice";
							
							dock_buy_content.Visibility = Visibility.Visible;
							dock_sale_content.Visibility = Visibility.Visible;
							break;
						}
					default:
						break;
				}
			}
			else
			{
				switch (GVar.ConfigDB.BuyMultiPriceBaseType.ToString())
				{
					case "BuyPrice":
						{
                            lblPriceName.Content = Properties.Resources.Str02882;
                            sCalPrice = "buyprice";
							m_sPriceCal = "BuyPrice";
							
							dock_buy_content.Visibility = Visibility.Collapsed;
							dock_sale_content.Visibility = Visibility.Visible;
							break;
						}
					case "SalePrice":
						{
							lblPriceName.Content = Properties.Resources.Str02873;
							sCalPrice = "saleprice";
							m_sPriceCal = "SalePrice";
							
							dock_buy_content.Visibility = Visibility.Visible;
							dock_sale_content.Visibility = Visibility.Collapsed;
							break;
						}
					case "BasePrice":
						{
							lblPriceName.Content = Properties.Resources.Str00937;
							sCalPrice = "baseprice";
							m_sPriceCal = "BasePrice";
							
							dock_buy_content.Visibility = Visibility.Visible;
							dock_sale_content.Visibility = Visibility.Visible;
							break;
						}
					default:
						break;
				}
            }

			lblPriceName2.Content = lblPriceName.Content;

            sql =
                " SELECT m.code," +
                "	      m.name," +
                "	      m.norm," +
                "	      m.unit," +
				"	      m.prod_cate_code," +
				"         d.buyprice," +
                "         d.saleprice," +
                "         d.baseprice";
            sql +=
                " FROM product_m AS m";
            sql +=
                " INNER JOIN product_d AS d ON m.code = d.pcode";
            sql +=
				" WHERE m.code = " + pcode.ToString();
			// Product prices depend on the office: the addon uses the customer's office, otherwise
			// the login office is used.
			if (GVar.ConfigDB.AddonMarsaYn == true)
			{
                sql += " AND d.ocode = " + m_iOcode.ToString();
			}
			else
			{
				sql += " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
			}

			m_dtTableProd = GVar.Db.GetDataTable(sql, true);
			if (m_dtTableProd.Rows.Count > 0)
			{
				// The finder shows "name(norm)" when a norm exists. For example, name Bolt with
				// norm M8 shows as "Bolt(M8)".
				string sSearchName = m_dtTableProd.Rows[0]["name"].ToString();
				if (m_dtTableProd.Rows[0]["norm"].ToString() != "")
				{
					sSearchName = sSearchName + "(" + m_dtTableProd.Rows[0]["norm"].ToString() + ")";
				}
				fbProduct.SetTextCode(m_dtTableProd.Rows[0]["code"].ToString(), sSearchName);
				m_fBasePrice = Double.Parse(m_dtTableProd.Rows[0][sCalPrice].ToString());
                txtPrice.Text = m_fBasePrice.ToString();
                // The masked box gets the same base price, so the hidden-buy-price panel still
                // holds the value.
                txtBuyPrice_Hide.Password = txtPrice.Text;
				txtUnit.Text = m_dtTableProd.Rows[0]["unit"].ToString();
				txtSalePrice.Text = m_dtTableProd.Rows[0]["saleprice"].ToString();
				txtBuyPrice.Text = m_dtTableProd.Rows[0]["buyprice"].ToString();
			}
			// Stock is looked up even when no product row was found, using the login user's
			// storehouse.
			SetStockQnt(pcode, GVar.LoginUser.StoreHouseCode);
		}

		/// <summary>
		/// Gets the current stock for the product, office and storehouse. It uses m_iOcode under
		/// the addon and the login office otherwise.
		/// </summary>
		private void SetStockQnt(Int32 _iPcode, Int32 _iScode)
		{
			double dStockQnt = 0;
			if (GVar.ConfigDB.AddonMarsaYn == true)
			{
				dStockQnt = DbObject.StockCurrentTable.GetQty(GVar.Db, _iPcode, m_iOcode, _iScode);
			}
			else
			{
				dStockQnt = DbObject.StockCurrentTable.GetQty(GVar.Db, _iPcode, GVar.LoginUser.OfficeCode, _iScode);
			}
			
			// The format adds thousands separators and up to five decimals with no trailing zeros.
			// For example, 1234.5 shows as "1,234.5" and 1000 shows as "1,000".
			txtStock.Text = string.Format("{0:#,##0.#####}", dStockQnt);
		}

		/// <summary>
		/// Reads the customer's name, alias and the price-number column for the current mode
		/// (buy_price_no or sale_price_no). It then puts the alias into the customer finder.
		/// </summary>
		private void Refresh_CustInfo()
		{
			string sql = string.Empty;
			if (m_dtTableCust != null)
			{
				m_dtTableCust.Dispose();
			}
            string sPriceNo;
            if (m_BizMode == BizMode.BUY)
            {
                sPriceNo = "buy_price_no";
            }
            else 
            {
                sPriceNo = "sale_price_no";
            }
			sql += 
				" SELECT comp_name, comp_alias, " + sPriceNo;
			sql +=
				" FROM customers ";
			sql +=
				" WHERE code = " + ccode.ToString();
			m_dtTableCust = GVar.Db.GetDataTable(sql, true);
            if (m_dtTableCust.Rows.Count > 0)
            {
                fbCustomers.SetTextCode(ccode, m_dtTableCust.Rows[0]["comp_alias"].ToString());
            }
		}

		/// <summary>
		/// Fills grid 1 with the product's purchase lines in the date range, newest first. The
		/// expiry date is added when the addon flags and buy mode allow it.
		/// </summary>
		private void Refresh_Buy()
		{
			dataGrid1.ItemsSource = null;

			string sql = string.Empty;
			if (GVar.ConfigDB.AddonMarsaYn == true && GVar.ConfigDB.AddonExpriation == true && m_BizMode == BizMode.BUY)
			{
				sql = select_SQL("buy_m", "buy_d", ", d.expriation_date");
			}
			else
			{
				sql = select_SQL("buy_m", "buy_d");
			}

			if (m_dtTableBuy1 != null)
			{
				m_dtTableBuy1.Dispose();
			}

			this.Cursor = Cursors.Wait;

			m_dtTableBuy1 = GVar.Db.GetDataTable(sql, true);
			if (m_dtTableBuy1 == null || m_dtTableBuy1.Rows.Count == 0)
			{
				this.Cursor = Cursors.Arrow;
				return;
			}

			dataGrid1.ItemsSource = m_dtTableBuy1;
            // If the query returned no rows, the grid stays unbound and the cursor is reset before
            // returning.
            DataTable tmp = m_dtTableBuy1.Copy();

            // 변동시점만 보기.
            if (chkOnlyCngView.IsChecked == true)
            {
                DataTable newTable = OnlyChngView(m_dtTableBuy1);

                dataGrid1.ItemsSource = newTable;
            }

			this.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// Fills grid 3 with the product's sales to all customers. It fills grid 2 with the current
		/// mode's history filtered to the selected customer.
		/// </summary>
		private void Refresh_Sale()
		{
			dataGrid2.ItemsSource = null;
			dataGrid3.ItemsSource = null;

			string sql = string.Empty;
			sql = select_SQL("sale_m", "sale_d");

            if (m_dtTableBuy1 != null)
			{
				m_dtTableBuy1.Dispose();
			}

			this.Cursor = Cursors.Wait;

			m_dtTableSale1 = GVar.Db.GetDataTable(sql, true);
			// With no sale rows this returns early, so grid 2 also stays empty, even in buy mode.
			if (m_dtTableSale1 == null || m_dtTableSale1.Rows.Count == 0)
            {
				this.Cursor = Cursors.Arrow;
				return;
			}

			dataGrid3.ItemsSource = m_dtTableSale1;

			DataRow[]	dr2;

			sql = string.Empty;
            if (m_BizMode == BizMode.BUY)
            {
				sql = select_SQL("buy_m", "buy_d");
			}
			else
            {
				sql = select_SQL("sale_m", "sale_d");
			}
			DataTable dt2 = GVar.Db.GetDataTable(sql, true);

			// 거래처에 따른 선택.
			dr2 = dt2.Select("ccode = " + ccode.ToString());
			if (dr2.Length != 0)
			{
				DataTable dtb = dr2.CopyToDataTable();

				// 변동시점만 보기.
				if (chkOnlyCngView.IsChecked == true)
				{
					DataTable newDtb = OnlyChngView(dtb);

					dataGrid2.ItemsSource = newDtb;
				}
				else
				{
					dataGrid2.ItemsSource = dtb;
				}
			}
			this.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// Builds the history query shared by the buy and sale grids: header and detail joined on
		/// midx, the customer joined for names, and a filter on pcode. The office filter applies
		/// unless "all offices" is checked, the date range is inclusive, and rows come newest
		/// first. _addSelectField is appended directly after ccode, so it must start with a comma.
		/// </summary>
		private string select_SQL(string mstTb, string detTb, string _addSelectField = "")
		{
			string sql = string.Empty;
			sql +=
				" SELECT m.dealdate, d.price , d.qty, c.comp_name, c.comp_alias, m.ccode";
			if (_addSelectField != "")
			{
				sql += _addSelectField;
			}
            sql +=
                " FROM " + mstTb + " AS m";
            sql +=
                " INNER JOIN " + detTb + " AS d ON m.midx = d.midx";
			sql +=
				" INNER JOIN customers AS c ON m.ccode = c.code";
            sql +=
                " WHERE d.pcode = " + pcode.ToString();
			// The office filter uses the same office choice as Refresh_Prod, and the "all offices"
			// checkbox drops it.
			if (GVar.ConfigDB.AddonMarsaYn == true)
			{
				if (chkAllOffice.IsChecked == false)
				{
					sql += " AND m.ocode = " + m_iOcode.ToString();
				}
			}
			else
			{
				if (chkAllOffice.IsChecked == false)
                {
                    sql += " AND m.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                }
			}

			sql +=
				string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.SelectedDate1.ToString("yyyy-MM-dd"), dtpDate.SelectedDate2.ToString("yyyy-MM-dd"));
			sql +=
				" ORDER BY m.dealdate desc";


			return sql;
		}

		/// <summary>
		/// Lists the product's multi-price tiers for the current business mode and login office,
		/// ordered by seq. It then fills each tier's computed price.
		/// </summary>
		private void Referesh_MulPriceList()
		{
			dataGrid4.ItemsSource = null;

			string sql = GetSqlMutilPriceName();
			string where = string.Empty;

			where += string.Format(" and a.pcode = {0}", pcode);
			where += string.Format(" and a.biztype = {0}", (int)m_BizMode);
			where += string.Format(" and a.ocode = {0}", GVar.LoginUser.OfficeCode);

			// Every condition starts with " and", so Substring(4) removes only the first one. For
			// example, " and a.pcode = 7 and ..." becomes " WHERE a.pcode = 7 and ...".
			if (where != string.Empty)
			{
				sql += " WHERE" + where.Substring(4);
			}
			sql += " order by a.seq";
            
			if (m_dtTableMultiPrice != null)
			{
				m_dtTableMultiPrice.Dispose();
			}

			this.Cursor = Cursors.Wait;

			m_dtTableMultiPrice = GVar.Db.GetDataTable(sql, true);
			if (m_dtTableMultiPrice == null || m_dtTableMultiPrice.Rows.Count == 0)
			{
				this.Cursor = Cursors.Arrow;
				return;
			}

			dataGrid4.ItemsSource = m_dtTableMultiPrice;

			// PriceCal runs only after binding and only when rows exist, because it walks
			// m_dtTableMultiPrice.
			PriceCal();

			this.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// A tier with no name, or whose name row is hidden, keeps its row through the LEFT JOIN
		/// and gets a name built from its seq. price_type 0, 1 and 2 become readable labels.
		/// price_cal starts at 0 and PriceCal fills it in.
		/// </summary>
		private string GetSqlMutilPriceName()
		{
			string sbsql = string.Empty;

			sbsql = " SELECT " +
						" a.nidx, "+
						" if(ifnull(b.pricename,'') = '',concat(a.seq,'번 단가'),b.pricename) as pricename, "+
						" case when a.price_type = 0 then '단가=' "+
						" when a.price_type = 1 then '단가+' "+
						" when a.price_type = 2 then '단가%' end as price_typename, "+
						" price_type, a.price, 0 as price_cal, a.seq "  +
					" FROM multi_price as a " +
						" LEFT JOIN multi_price_name as b on (a.biztype = b.biztype and a.seq = b.seq" +
						" AND b.hidden = 0)";

			return sbsql;
		}

		/// <summary>
		/// Computes each tier's final price from the base price in txtPrice. Type 0 uses the tier
		/// price as is, type 1 adds it, and type 2 takes that percentage of the base. For example,
		/// with a base of 1000, a tier of 50 gives 1050 for type 1, and a tier of 90 gives 900 for
		/// type 2.
		/// </summary>
		private void PriceCal()
		{
			int iType;
			double dPrice, dPrice_cal;

			double dCalPrice;

			if (m_sPriceCal == "BuyPrice" && GVar.Auth.IsShowBuyPrice == true)
			{
				Double.TryParse(txtPrice.Text, out dCalPrice);
			}
			else if (m_sPriceCal == "SalePrice")
			{
				Double.TryParse(txtPrice.Text, out dCalPrice);
			}
			else
			{
				Double.TryParse(txtPrice.Text, out dCalPrice);
			}

			// dPrice_cal is not reset inside the loop, so a row with a type other than 0, 1 or 2
			// carries the previous row's result.
			dPrice_cal = 0;
			for (var i = 0; i < m_dtTableMultiPrice.Rows.Count; i++)
			{
				DataRow row = m_dtTableMultiPrice.Rows[i];

				iType = Int32.Parse(row["price_type"].ToString());
				dPrice = Double.Parse(row["price"].ToString());

				if (iType == 0)	//단가=
				{
					dPrice_cal = dPrice;
				}
				else if (iType == 1)	//단가+
				{
					dPrice_cal = dCalPrice + dPrice;
				}
				else if (iType == 2)	//단가%
				{
					dPrice_cal = Math.Round(dCalPrice * (dPrice / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
				}

                int iRoundingType = 0;
                int iRoundingPos = 0;
                if (Int32.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out int temp))
                {
                    iRoundingType = temp;
                }
                if (Int32.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out temp))
                {
                    iRoundingPos = temp;
                }
                // Fixed (type 0) prices are never rounded. For the others, the unit is
                // 10^(1+|pos|): a position of 1 gives a unit of 100. For example, 1234 becomes
                // 1200 with rounding, 1300 with ceiling and 1200 with floor.
                if (iType != 0 && iRoundingType != 0)
                {					
                    decimal dDigit = (decimal)Math.Pow(10, 1 + Math.Abs(iRoundingPos));

                    switch (iRoundingType)
                    {
                        // 기존단가 + 다중단가 결과 값이 원단위 설정에 따라 계산 될수 있도록 적용
                        case 1: // 반올림
                            dPrice_cal = Math.Round(dPrice_cal / (double)dDigit, MidpointRounding.AwayFromZero) * (double)dDigit;
                            break;
                        case 2: //올림
                            dPrice_cal = Math.Ceiling(dPrice_cal / (double)dDigit) * (double)dDigit;
                            break;
                        case 3: //내림
                            dPrice_cal = Math.Floor(dPrice_cal / (double)dDigit) * (double)dDigit;
                            break;
                        default:
                            break;
                    }
                }

                row["price_cal"] = dPrice_cal;
                // AcceptChanges keeps the computed values from showing as pending edits in the
                // bound table.
                row.AcceptChanges();
            }
        }

        /// <summary>
        /// 변동시점만보기.
        /// </summary>
        private DataTable OnlyChngView(DataTable dt)
        {
            // dt 구조 복사.
            DataTable newDt = dt.Clone();
            newDt.Clear();

            if (dt.Rows.Count > 0)
			{
				double price = 0;
                foreach (DataRow dr in dt.Rows)
				{
					if (price != Double.Parse(dr["price"].ToString()))
					{
						price = Double.Parse(dr["price"].ToString());
						// The row's values are copied into the cloned schema, because a DataRow
						// cannot belong to two tables.
						newDt.Rows.Add(dr.ItemArray);
                    }
                }
            }

            return newDt;
        }


		/// <summary>
		/// 제품선택 후.
		/// </summary>
		private void fbProduct_AfterFind(object sender, bool succ)
		{
			// An empty finder clears pcode without querying again, so the grids keep their current
			// data until the next query.
			if(fbProduct.Code != string.Empty)
			{
				pcode = Int32.Parse(fbProduct.Code);
				Refresh();
			}
			else
			{
				pcode = 0;
			}
		}

		/// <summary>
		/// 거래처 선택 후.
		/// </summary>
		private void fbCustomers_AfterFind(object sender, bool succ)
		{
			// A new customer queries all sections again. Clearing the finder only sets ccode to 0.
			if (fbCustomers.Code != string.Empty)
			{
				ccode = Int32.Parse(fbCustomers.Code);
				Refresh();
			}
			else
			{
				ccode = 0;
			}
		}

		/// <summary>
		/// 선택.
		/// </summary>
		private Boolean DataSelect(TableView tableView, MjDataGrid datagrid)
		{
			// Fails with the same "not selected" message when no grid was active, no row is
			// focused (negative handle) or the row is not a DataRowView.
			if (tableView == null || datagrid == null)
			{
				MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
				return false;
			}

			int RowHandle = tableView.FocusedRowHandle;

			if (RowHandle < 0)
			{
				MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);

				return false;
			}

			DataRowView p = datagrid.GetRow(RowHandle) as DataRowView;
			if (p == null)
			{
				MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);

				return false;
			}

			// Grid 4 returns the computed tier price and its seq. The history grids return the raw
			// line price with -1, because they have no tier.
			if (datagrid == dataGrid4)
			{
				price = Convert.ToDouble(p.Row["price_cal"]);
				m_iReturnNo = GMod.ConvertToInt(p.Row["seq"]);  // 단가변동에서 선택된 순번
			}
			else 
			{
				price = (double)p.Row["price"];
				m_iReturnNo = -1;  // 단가변동에서 선택된 순번
			}
			
			// Setting DialogResult closes a modal dialog, and the caller reads price and
			// m_iReturnNo afterwards.
			DialogResult = true;
			return true;
		}

		/// <summary>
		/// 변동시점만 보기 클릭.
		/// </summary>
		private void chkOnlyCngView_Click(object sender, RoutedEventArgs e)
		{
            //화면별 설정.
            var cfgGrid = GMod.GetUserGridConfig("PriceFluctuation");
            // The choice is saved, and then only the buy and sale grids are queried again. The
            // product header and multi-price grid are not affected by this filter.
            m_cfgForm_PriceFluctuation.SetValue("단가변동표_변동시점만보기", chkOnlyCngView.IsChecked.ToString());

			Refresh_Buy();
			Refresh_Sale();
		}

		/// <summary>
		/// 선택된 항목 변경 이벤트[매입 단가].
		/// </summary>
		private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
		{
			selecteddatagrid = dataGrid1;
			selectedtableView = dataview1;
		}

		/// <summary>
		/// 선택된 항목 변경 이벤트[매출 단가].
		/// </summary>
		private void dataGrid2_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
		{
			selecteddatagrid = dataGrid2;
			selectedtableView = dataview2;
		}

		/// <summary>
		/// 선택된 항목 변경 이벤트["선택 품목의 전체 거래처 판매 이력"].
		/// </summary>
		private void dataGrid3_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
		{
			selecteddatagrid = dataGrid3;
			selectedtableView = dataview3;
		}

		private void chkAllOffice_Click(object sender, RoutedEventArgs e)
		{
			// Only saves the setting. The office filter in select_SQL takes effect on the next
			// query.
			m_cfgForm_PriceFluctuation.SetValue("단가변동표_전체거래처보기", chkAllOffice.IsChecked.ToString());
		}

		/// <summary>
		/// Grid 2 starts with focus, so it handles Enter and F5 itself as well.
		/// </summary>
		private void dataGrid2_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Return:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(btnSelect);
					}
					break;
                case Key.F5:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                    }
                    break;
			}
		}

		private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			DataRowView p = dataGrid1.GetRow(dataview1.FocusedRowHandle) as DataRowView;	
			DataTable dtList = (DataTable)dataGrid1.ItemsSource;
			

			// Left on the first visible column or Right on the last one moves focus between grids
			// in a ring: Right goes 1 to 2, 2 to 3, 3 to 4 and 4 to 1, and Left goes the reverse
			// way. The same rule is used in all four grids' handlers.
			switch (e.Key)
			{
				case Key.Left:
					{
						if (dataGrid1.CurrentColumn.Header.ToString() == dataview1.VisibleColumns[0].Header.ToString())
						{
							dataGrid4.Focus();
						}
						break;
					}
				case Key.Right:
					{
						if (dataGrid1.CurrentColumn.Header.ToString() == dataview1.VisibleColumns[dataview1.VisibleColumns.Count -1].Header.ToString())
						{
							dataGrid2.Focus();
						}
						break;
					}
				default:
					break;
			}
		}

		private void dataGrid2_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			DataRowView p = dataGrid2.GetRow(dataview2.FocusedRowHandle) as DataRowView;
			DataTable dtList = (DataTable)dataGrid2.ItemsSource;

			switch (e.Key)
			{
				case Key.Left:
					{
						if (dataGrid2.CurrentColumn.Header.ToString() == dataview2.VisibleColumns[0].Header.ToString())
						{
							dataGrid1.Focus();
						}
						break;
					}
				case Key.Right:
					{
						if (dataGrid2.CurrentColumn.Header.ToString() == dataview2.VisibleColumns[dataview2.VisibleColumns.Count - 1].Header.ToString())
						{
							dataGrid3.Focus();
						}
						break;
					}
				default:
					break;
			}
		}
		
		private void dataGrid3_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			DataRowView p = dataGrid3.GetRow(dataview3.FocusedRowHandle) as DataRowView;
			DataTable dtList = (DataTable)dataGrid3.ItemsSource;

			switch (e.Key)
			{
				case Key.Left:
					{
						if (dataGrid3.CurrentColumn.Header.ToString() == dataview3.VisibleColumns[0].Header.ToString())
						{
							dataGrid2.Focus();
						}
						break;
					}
				case Key.Right:
					{
						if (dataGrid3.CurrentColumn.Header.ToString() == dataview3.VisibleColumns[dataview3.VisibleColumns.Count - 1].Header.ToString())
						{
							dataGrid4.Focus();
						}
						break;
					}
				default:
					break;
			}
		}

        private void dataGrid4_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
		{
			selecteddatagrid = dataGrid4;
			selectedtableView = dataview4;
		}

		private void dataGrid4_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			DataRowView p = dataGrid4.GetRow(dataview4.FocusedRowHandle) as DataRowView;
			DataTable dtList = (DataTable)dataGrid4.ItemsSource;

			switch (e.Key)
			{
				case Key.Left:
					{
						if (dataGrid4.CurrentColumn.Header.ToString() == dataview4.VisibleColumns[0].Header.ToString())
						{
							dataGrid3.Focus();
						}
						break;
					}
				case Key.Right:
					{
						if (dataGrid4.CurrentColumn.Header.ToString() == dataview4.VisibleColumns[dataview4.VisibleColumns.Count - 1].Header.ToString())
						{
							dataGrid1.Focus();
						}
						break;
					}
				// Up on the first row wraps to the last row, and Down on the last row wraps to the
				// first. The key is marked handled so the grid does not move again.
				case Key.Up:
					{
						if (dataview4.FocusedRowHandle == dataGrid4.GetRowHandleByVisibleIndex(0))
						{
							e.Handled = true;
							dataview4.MoveLastRow();
						}
						break;
					}
				case Key.Down:
					{
						if (dataview4.FocusedRowHandle == dataGrid4.GetRowHandleByVisibleIndex(dataGrid4.VisibleRowCount - 1))
						{
							e.Handled = true;
							dataview4.MoveFirstRow();
						}
						break;
					}
				default:
					break;
			}
		}

		private void dataGrid1_GotFocus(object sender, RoutedEventArgs e)
		{
			selecteddatagrid = dataGrid1;
			selectedtableView = dataview1;
		}

		private void dataGrid2_GotFocus(object sender, RoutedEventArgs e)
		{
			selecteddatagrid = dataGrid2;
			selectedtableView = dataview2;
		}

		private void dataGrid3_GotFocus(object sender, RoutedEventArgs e)
		{
			selecteddatagrid = dataGrid3;
			selectedtableView = dataview3;
		}

		private void dataGrid4_GotFocus(object sender, RoutedEventArgs e)
		{
			selecteddatagrid = dataGrid4;
			selectedtableView = dataview4;
		}

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The options dialog gets this window's config and mode. InitControls and
            // Window_Closing read its start-date settings.
            var win = new PriceFluctuationSearchOptionWindow(m_cfgForm, m_BizMode);
            win.Owner = this.Owner;
            win.ShowDialog();
        }

        private void btnExcelMultySheet_Click(object sender, RoutedEventArgs e)
		{
			// Exports only when at least one grid has visible rows. The four grids go to sheets in
			// the order given, each with the title at the same position.
			if (dataGrid1.VisibleRowCount > 0 || dataGrid2.VisibleRowCount > 0 || dataGrid3.VisibleRowCount > 0 || dataGrid4.VisibleRowCount > 0)
            {
                string[] sheetNames = new string[] { "최근 매입이력", "선택 품목의 선택된 업체의 최근 판매 이력", "선택 품목의 전체 거래처 판매 이력", "다중단가 정보" };
                GMod.ExportToExcel_Multy(new MjDataGrid[]{ dataGrid1, dataGrid2, dataGrid3, dataGrid4}, sheetNames);
            }
            else
            {
                MessageBox.Show(Properties.Resources.Str06702 + "\n" + Properties.Resources.Str06703, Properties.Resources.Str04134);
            }
        }

        //-------------------------------------------------------------
        //	분할 위치 저장/복원.
        //-------------------------------------------------------------
        private void SaveSplitterPositions()
        {
            // Saves each splitter as the actual sizes of the two panes on either side of it
            // (indexes 0 and 2; index 1 is the splitter). A pair is skipped when both sizes are 0,
            // and any exception is ignored so the window still closes.
            try
            {
                double width1 = gridSub1.ColumnDefinitions[0].ActualWidth;
                double width2 = gridSub1.ColumnDefinitions[2].ActualWidth;
                if (width1 + width2 > 0)
                {
                    m_cfgForm.SetValue("단가변동표_상단_좌측넓이", width1.ToString("F2"));
                    m_cfgForm.SetValue("단가변동표_상단_우측넓이", width2.ToString("F2"));
                }

                double height1 = gridMain.RowDefinitions[0].ActualHeight;
                double height2 = gridMain.RowDefinitions[2].ActualHeight;
                if (height1 + height2 > 0)
                {
                    m_cfgForm.SetValue("단가변동표_상단_높이", height1.ToString("F2"));
                    m_cfgForm.SetValue("단가변동표_하단_높이", height2.ToString("F2"));
                }

                double width3 = gridSub2.ColumnDefinitions[0].ActualWidth;
                double width4 = gridSub2.ColumnDefinitions[2].ActualWidth;
                if (width3 + width4 > 0)
                {
                    m_cfgForm.SetValue("단가변동표_하단_좌측넓이", width3.ToString("F2"));
                    m_cfgForm.SetValue("단가변동표_하단_우측넓이", width4.ToString("F2"));
                }
            }
            catch (Exception)
            {
            }
        }

        private void RestoreSplitterPositions()
        {
            try
            {
                // The saved pixel sizes are restored as star weights, which keeps their ratio
                // rather than their size. For example, 300 and 600 give a one-third to two-thirds
                // split at any window size.
                var savedWidth1 = m_cfgForm.GetValue("단가변동표_상단_좌측넓이", "");
                var savedWidth2 = m_cfgForm.GetValue("단가변동표_상단_우측넓이", "");
                if (!string.IsNullOrEmpty(savedWidth1) && !string.IsNullOrEmpty(savedWidth2))
                {
                    var w1 = GMod.ConvertToDouble(savedWidth1);
                    var w2 = GMod.ConvertToDouble(savedWidth2);
                    // Weights are floored at 0.0001 so a collapsed pane still gets a positive star
                    // value. The splitter track is reset to 10 pixels.
                    if (w1 < 0.0001) { w1 = 0.0001; }
                    if (w2 < 0.0001) { w2 = 0.0001; }
                    gridSub1.ColumnDefinitions[0].Width = new GridLength(w1, GridUnitType.Star);
                    gridSub1.ColumnDefinitions[1].Width = new GridLength(10, GridUnitType.Pixel);
                    gridSub1.ColumnDefinitions[2].Width = new GridLength(w2, GridUnitType.Star);
                }

                var savedHeight1 = m_cfgForm.GetValue("단가변동표_상단_높이", "");
                var savedHeight2 = m_cfgForm.GetValue("단가변동표_하단_높이", "");
                if (!string.IsNullOrEmpty(savedHeight1) && !string.IsNullOrEmpty(savedHeight2))
                {
                    var h1 = GMod.ConvertToDouble(savedHeight1);
                    var h2 = GMod.ConvertToDouble(savedHeight2);
                    if (h1 < 0.0001) { h1 = 0.0001; }
                    if (h2 < 0.0001) { h2 = 0.0001; }
                    gridMain.RowDefinitions[0].Height = new GridLength(h1, GridUnitType.Star);
                    gridMain.RowDefinitions[1].Height = new GridLength(10, GridUnitType.Pixel);
                    gridMain.RowDefinitions[2].Height = new GridLength(h2, GridUnitType.Star);
                }

                var savedWidth3 = m_cfgForm.GetValue("단가변동표_하단_좌측넓이", "");
                var savedWidth4 = m_cfgForm.GetValue("단가변동표_하단_우측넓이", "");
                if (!string.IsNullOrEmpty(savedWidth3) && !string.IsNullOrEmpty(savedWidth4))
                {
                    var w3 = GMod.ConvertToDouble(savedWidth3);
                    var w4 = GMod.ConvertToDouble(savedWidth4);
                    if (w3 < 0.0001) { w3 = 0.0001; }
                    if (w4 < 0.0001) { w4 = 0.0001; }
                    gridSub2.ColumnDefinitions[0].Width = new GridLength(w3, GridUnitType.Star);
                    gridSub2.ColumnDefinitions[1].Width = new GridLength(10, GridUnitType.Pixel);
                    gridSub2.ColumnDefinitions[2].Width = new GridLength(w4, GridUnitType.Star);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
