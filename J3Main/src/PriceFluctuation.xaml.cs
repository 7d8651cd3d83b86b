/*
 * Shows the price and trading history of one product, chosen by the public pcode and ccode fields,
 * in up to nine grid panels for either buy or sale mode. The constructor picks the user settings.
 * InitControls and InitSpread then format the grids, and RefreshPosition uses those settings to
 * decide which panels show and how many layout columns they take. Refresh clears everything and
 * reloads the product header and the buy and sale history, then loads only the optional panels
 * whose label is currently visible. Each loader builds SQL text, runs it on GVar.Db and binds the
 * resulting DataTable to its grid, and double clicks open reports or voucher screens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using CurrentColumnChangedEventArgs = DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs;
using GridColumnDataEventArgs = DevExpress.Xpf.Grid.GridColumnDataEventArgs;

namespace J3Main;

public partial class PriceFluctuation : UserControl, IComponentConnector
{
	/// <summary>
	/// Form-level settings store. Every option key read in this control is looked up here, most of
	/// them with m_BizType appended so buy and sale mode keep separate values.
	/// </summary>
	private IConfigManager m_cfgForm;

	/// <summary>
	/// Grid layout settings handed to every SetMjStyle call in InitSpread; when the per-screen
	/// option is on, its ID is derived from m_cfgForm's ID.
	/// </summary>
	private IConfigManager m_cfgGrid;

	/// <summary>
	/// Product row loaded by Refresh_Prod for the login office; its name and its base, sale and buy
	/// prices fill the header labels.
	/// </summary>
	private DataTable m_dtTableProd;

	/// <summary>
	/// Full buy history returned by Refresh_Buy. In BUY mode its rows for ccode are also copied
	/// into dataGrid2.
	/// </summary>
	private DataTable m_dtTableBuy1;

	/// <summary>
	/// Full sale history returned by Refresh_Sale. In SALE mode its rows for ccode are copied into
	/// dataGrid2.
	/// </summary>
	private DataTable m_dtTableSale1;

	/// <summary>
	/// Multi-price rows for the product, mode and office; PriceCal writes the computed price and
	/// percent back into these rows in place.
	/// </summary>
	private DataTable m_dtTableMultiPrice;

	/// <summary>
	/// Per-storehouse stock rows built by GetSqlStoreHouse and bound to dataGrid5.
	/// </summary>
	private DataTable m_dtTableStoreHouses;

	/// <summary>
	/// At most two rows built by Refresh_Brameza from the sale history, the highest-priced line
	/// first and the lowest-priced second.
	/// </summary>
	private DataTable m_dtTableMaxMinPirice;

	private DataTable m_dtTableMakeList;

	private DataTable m_dtTableSaleRequest;

	/// <summary>
	/// Sales to the current customer of products in the same category, loaded by
	/// Refresh_SaleCategoryList for dataGrid9.
	/// </summary>
	private DataTable m_dtTableCategory;

	private BizMode m_BizMode;

	/// <summary>
	/// Suffix appended to most option keys. It is empty in SALE mode and set in BUY mode, so the
	/// same option can hold a different value per mode.
	/// </summary>
	private string m_BizType = string.Empty;

	/// <summary>
	/// Selects which header label PriceCal parses as its base. Refresh_Prod sets it from the mode's
	/// multi-price base type; any other value, including the initial empty string, makes PriceCal
	/// use txtPrice.
	/// </summary>
	private string m_sPriceCal = string.Empty;

	/// <summary>
	/// Product code of the current query. The argument-less Refresh reuses it, and Refresh loads
	/// nothing when it is 0 or negative.
	/// </summary>
	public int pcode;

	/// <summary>
	/// Customer code. It filters dataGrid2, the last-price label and the category panel, and the
	/// category panel loads nothing when it is 0.
	/// </summary>
	public int ccode;

	/// <summary>
	/// Base price parsed from the product row in Refresh_Prod and shown in txtPrice after rounding.
	/// </summary>
	private double m_fBasePrice;

	/// <summary>
	/// When false, every history query adds m.ocode equal to the login office. It is read again
	/// after the options dialog closes with OK.
	/// </summary>
	private bool bAllOfficeView;

	/// <summary>
	/// When true, history in the current mode matches every product with the same name instead of
	/// only pcode, and dataGrid2 shows its code, norm and name columns.
	/// </summary>
	private bool bPNameRef;

	/// <summary>
	/// Order for rows that share a deal date, read again each time a history query is built: 0
	/// sorts voucher and line ascending, any other value descending, with 1 as the default.
	/// </summary>
	private int cmbinnertradesort;

	/// <summary>
	/// When true, the sale history adds a UNION of sales in which the product was a set component.
	/// It is forced false unless the AddonProductSet option is on.
	/// </summary>
	private bool bIncludeSetProdSaleHistory;

	/// <summary>
	/// Set after the first time the control becomes visible, so Border_IsVisibleChanged runs its
	/// setup and refresh only once.
	/// </summary>
	private bool isCreated;

	/// <summary>
	/// Design-time instances return before InitializeComponent, so the designer makes no database
	/// or config calls. With the per-screen setting on, options come from the config named by
	/// _FormName and grid layouts from its ID plus a fixed suffix, so each hosting screen keeps its
	/// own layout. Otherwise every host shares the config named after this type.
	/// </summary>
	public PriceFluctuation(BizMode _bizMode = BizMode.SALE, string _FormName = null)
	{
		if (DesignerProperties.GetIsInDesignMode(this))
		{
			return;
		}
		InitializeComponent();
		m_BizMode = _bizMode;
		if (m_BizMode == BizMode.BUY)
		{
			m_BizType = "_매입";
		}
		if (bool.Parse(GVar.ConfigDB.GetValue("단가변동창_설정각화면별저장", "False")))
		{
			m_cfgForm = GMod.GetUserConfig(_FormName);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_PriceFluctuation");
		}
		else
		{
			m_cfgForm = GMod.GetUserConfig(GetType().Name);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
		}
		InitControls();
	}

	/// <summary>
	/// Reads the option flags, formats the grids, sets a date range and applies permission-based
	/// hiding. It runs from the constructor and again on first visibility, so the date range is
	/// reset to the default at that point. It always returns true.
	/// </summary>
	private bool InitControls()
	{
		bPNameRef = bool.Parse(m_cfgForm.GetValue("단가변동표_판매이력상품명조회" + m_BizType, false.ToString()));
		if (GVar.ConfigDB.AddonProductSet)
		{
			// The set-history option is honoured only with the product-set add-on; without it the
			// flag stays false even if a true value was saved earlier.
			bIncludeSetProdSaleHistory = bool.Parse(m_cfgForm.GetValue("단가변동_세트상품_판매이력_포함", false.ToString()));
		}
		else
		{
			bIncludeSetProdSaleHistory = false;
		}
		searchLimitBox.Setting(m_cfgForm);
		InitSpread();
		// The end date is set first because the start date is computed from it, 365 days earlier,
		// giving a one-year window that ends now.
		dtpDate.SelectedDate2 = DateTime.Now;
		dtpDate.SelectedDate1 = dtpDate.SelectedDate2.AddDays(-365.0);
		bAllOfficeView = bool.Parse(m_cfgForm.GetValue("단가변동표_전체거래처보기" + m_BizType, false.ToString()));
		// Users who may not see buy prices lose both buy-price docks and the price column of the
		// buy history grid. Refresh_Prod keeps the hidden dock collapsed for them later.
		if (!GVar.Auth.IsShowBuyPrice)
		{
			dock_buy.Visibility = Visibility.Collapsed;
			dock_buy_hide.Visibility = Visibility.Collapsed;
			dataGrid1.SetColumnHidden("price", hidden: true);
		}
		// The office combo gets an all-offices item at the top and then selects the login user's
		// office, so index 0 later means all offices in GetSqlStoreHouse.
		FillComboBoxUtil.Fill(cmbOffice, DbObject.OfficesTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
		// Users who are not admins, work with more than one office and lack the all-office stock
		// right get the combo locked to their own office. The explanation box shows while the PC
		// setting is still true. Answering Yes stores false so it is not shown again, and No
		// leaves it to show next time.
		if (!GVar.LoginUser.IsAdmin && OfficesTable.GetCountAll(GVar.Db) > 1 && !GVar.Auth.AllOfficeStockView)
		{
			if (bool.Parse(GVar.ConfigPC.GetValue("재고조회 권한설명", true.ToString())) && MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04904, GVar.LoginUser.UserName), Properties.Resources.Str04901) == MessageBoxResult.Yes)
			{
				GVar.ConfigPC.SetValue("재고조회 권한설명", false.ToString());
			}
			cmbOffice.IsEnabled = false;
		}
		if (GVar.ConfigDB.AddonMarsaYn)
		{
			dock_lastprice.Visibility = Visibility.Visible;
		}
		// The summary footers of four grid views follow this per-mode option. Refresh_Buy and
		// Refresh_Sale apply the same rule again after each load.
		if (m_cfgForm.GetValue("단가정보하단탭감추기" + m_BizType, "False") == "True")
		{
			dataview1.ShowTotalSummary = false;
			dataview2.ShowTotalSummary = false;
			dataview3.ShowTotalSummary = false;
			dataview5.ShowTotalSummary = false;
		}
		else
		{
			dataview1.ShowTotalSummary = true;
			dataview2.ShowTotalSummary = true;
			dataview3.ShowTotalSummary = true;
			dataview5.ShowTotalSummary = true;
		}
		// The second title shows a different resource text in BUY mode than in SALE mode.
		lbTitle2.Content = ((m_BizMode == BizMode.BUY) ? Properties.Resources.Str13034 : Properties.Resources.Str00940);
		return true;
	}

	/// <summary>
	/// Applies the shared VIEW style, decimal places from the database config and sum footers to
	/// the grids, and hides columns for add-ons that are off. It ends with RefreshPosition, so the
	/// panel layout and label visibility exist before any Refresh reads them.
	/// </summary>
	private void InitSpread()
	{
		dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
		dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
		dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
		dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptPriceDecNum);
		dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptPriceDecNum);
		// The product identity columns of the customer grid show only with name matching, because
		// only then can its rows come from several product codes.
		dataGrid2.SetColumnHidden("code1", !bPNameRef);
		dataGrid2.SetColumnHidden("code2", !bPNameRef);
		dataGrid2.SetColumnHidden("norm", !bPNameRef);
		dataGrid2.SetColumnHidden("name", !bPNameRef);
		dataGrid2.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
		dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
		dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
		dataGrid2.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptPriceDecNum);
		dataGrid2.SetColumnTypeNumber("vat", GVar.ConfigDB.OptPriceDecNum);
		dataGrid3.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
		dataGrid3.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
		dataGrid3.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
		dataGrid3.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptPriceDecNum);
		dataGrid3.SetColumnTypeNumber("vat", GVar.ConfigDB.OptPriceDecNum);
		dataGrid4.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
		dataGrid4.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
		dataGrid4.SetColumnTypeNumber("price_cal", GVar.ConfigDB.OptPriceDecNum);
		dataGrid4.SetColumnTypePercent("percent", 2);
		dataGrid5.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
		dataGrid5.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
		dataGrid5.SetColumnTypeNumber("box_qty", GVar.ConfigDB.OptQtyDecNum);
		dataGrid5.SetColumnTypeNumber("pce_qty", GVar.ConfigDB.OptQtyDecNum);
		// Without the box-price add-on, the box columns are hidden in grids 1, 2, 3, 6 and 9. With
		// it they get number formats and are offered in the column chooser, so users can show
		// them.
		if (!GVar.ConfigDB.AddonBoxPrice)
		{
			dataGrid1.SetColumnHidden("box_price", hidden: true);
			dataGrid1.SetColumnHidden("box_qty", hidden: true);
			dataGrid1.SetColumnHidden("pce_qty", hidden: true);
			dataGrid2.SetColumnHidden("box_price", hidden: true);
			dataGrid2.SetColumnHidden("box_qty", hidden: true);
			dataGrid2.SetColumnHidden("pce_qty", hidden: true);
			dataGrid3.SetColumnHidden("box_price", hidden: true);
			dataGrid3.SetColumnHidden("box_qty", hidden: true);
			dataGrid3.SetColumnHidden("pce_qty", hidden: true);
			dataGrid6.SetColumnHidden("box_price", hidden: true);
			dataGrid6.SetColumnHidden("box_qty", hidden: true);
			dataGrid6.SetColumnHidden("pce_qty", hidden: true);
			dataGrid9.SetColumnHidden("box_price", hidden: true);
			dataGrid9.SetColumnHidden("box_qty", hidden: true);
			dataGrid9.SetColumnHidden("pce_qty", hidden: true);
		}
		else
		{
			dataGrid1.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum);
			dataGrid1.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
			dataGrid1.SetColumnTypeNumber("box_qty", GVar.ConfigDB.OptPriceDecNum);
			dataGrid1.Columns.GetColumnByFieldName("box_qty").ShowInColumnChooser = true;
			dataGrid1.SetColumnTypeNumber("pce_qty", GVar.ConfigDB.OptPriceDecNum);
			dataGrid1.Columns.GetColumnByFieldName("pce_qty").ShowInColumnChooser = true;
			dataGrid2.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum);
			dataGrid2.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
			dataGrid2.SetColumnTypeNumber("box_qty", GVar.ConfigDB.OptPriceDecNum);
			dataGrid2.Columns.GetColumnByFieldName("box_qty").ShowInColumnChooser = true;
			dataGrid2.SetColumnTypeNumber("pce_qty", GVar.ConfigDB.OptPriceDecNum);
			dataGrid2.Columns.GetColumnByFieldName("pce_qty").ShowInColumnChooser = true;
			dataGrid3.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum);
			dataGrid3.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
			dataGrid3.SetColumnTypeNumber("box_qty", GVar.ConfigDB.OptPriceDecNum);
			dataGrid3.Columns.GetColumnByFieldName("box_qty").ShowInColumnChooser = true;
			dataGrid3.SetColumnTypeNumber("pce_qty", GVar.ConfigDB.OptPriceDecNum);
			dataGrid3.Columns.GetColumnByFieldName("pce_qty").ShowInColumnChooser = true;
			dataGrid5.SetColumnTypeNumber("box_qty", GVar.ConfigDB.OptPriceDecNum);
			dataGrid5.Columns.GetColumnByFieldName("box_qty").ShowInColumnChooser = true;
			dataGrid5.SetColumnTypeNumber("pce_qty", GVar.ConfigDB.OptPriceDecNum);
			dataGrid5.Columns.GetColumnByFieldName("pce_qty").ShowInColumnChooser = true;
			dataGrid6.SetColumnTypeNumber("box_qty", GVar.ConfigDB.OptPriceDecNum);
			dataGrid6.Columns.GetColumnByFieldName("box_qty").ShowInColumnChooser = true;
			dataGrid6.SetColumnTypeNumber("pce_qty", GVar.ConfigDB.OptPriceDecNum);
			dataGrid6.Columns.GetColumnByFieldName("pce_qty").ShowInColumnChooser = true;
			dataGrid9.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum);
			dataGrid9.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
			dataGrid9.SetColumnTypeNumber("box_qty", GVar.ConfigDB.OptPriceDecNum);
			dataGrid9.Columns.GetColumnByFieldName("box_qty").ShowInColumnChooser = true;
			dataGrid9.SetColumnTypeNumber("pce_qty", GVar.ConfigDB.OptPriceDecNum);
			dataGrid9.Columns.GetColumnByFieldName("pce_qty").ShowInColumnChooser = true;
		}
		dataGrid6.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
		dataGrid6.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
		dataGrid6.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
		dataGrid6.SetColumnTypeNumber("percent", 2);
		// Sum footers for the three history grids. Their total column is unbound and filled by the
		// CustomUnboundColumnData handlers.
		dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
		dataGrid1.AddTotalSummary("sup_amt", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
		dataGrid1.AddTotalSummary("vat", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
		dataGrid1.AddTotalSummary("total", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
		dataGrid2.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
		dataGrid2.AddTotalSummary("sup_amt", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
		dataGrid2.AddTotalSummary("vat", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
		dataGrid2.AddTotalSummary("total", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
		dataGrid3.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
		dataGrid3.AddTotalSummary("sup_amt", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
		dataGrid3.AddTotalSummary("vat", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
		dataGrid3.AddTotalSummary("total", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
		// Project, expiry and lot columns are hidden when their add-ons are off; select_SQL still
		// returns empty expiry and lot columns in that case.
		if (!GVar.ConfigDB.AddonProjectManage)
		{
			dataGrid1.SetColumnHidden("const_name", hidden: true);
			dataGrid2.SetColumnHidden("const_name", hidden: true);
			dataGrid3.SetColumnHidden("const_name", hidden: true);
		}
		if (!GVar.ConfigDB.AddonExpriation)
		{
			dataGrid1.SetColumnHidden("expriation_date", hidden: true);
		}
		if (!GVar.ConfigDB.AddonLotManage)
		{
			dataGrid1.SetColumnHidden("lot_code", hidden: true);
		}
		dataGrid7.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
		dataGrid7.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
		dataGrid7.AddTotalSummary("badqty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
		dataGrid7.AddTotalSummary("recyleqty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
		dataGrid7.AddTotalSummary("pccost", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
		// The set-component details column is offered in the chooser only when the product-set
		// add-on is on.
		dataGrid2.Columns["details"].ShowInColumnChooser = GVar.ConfigDB.AddonProductSet;
		dataGrid3.Columns["details"].ShowInColumnChooser = GVar.ConfigDB.AddonProductSet;
		// The request grid is styled only with its add-on, and Refresh loads it only under the
		// same add-on.
		if (GVar.ConfigDB.AddonChltmdans)
		{
			dataGrid8.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
			dataGrid8.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
		}
		dataGrid9.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
		dataGrid9.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
		dataGrid9.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
		dataGrid9.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptPriceDecNum);
		dataGrid9.SetColumnTypeNumber("vat", GVar.ConfigDB.OptPriceDecNum);
		dataGrid9.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
		dataGrid9.AddTotalSummary("sup_amt", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
		dataGrid9.AddTotalSummary("vat", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
		dataGrid9.AddTotalSummary("total", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
		RefreshPosition();
	}

	/// <summary>
	/// Builds the layout used when more than three panels are enabled: 17 columns that alternate
	/// star-sized panel columns with 10-pixel splitter columns. The nine panels sit at columns 0,
	/// 2, … 16 and splitters 1 to 8 at columns 1, 3, … 15, and all of them are made visible.
	/// </summary>
	private void ResetPosion()
	{
		gridMain.ColumnDefinitions.Clear();
		ColumnDefinition col1 = new ColumnDefinition
		{
			Width = new GridLength(1.0, GridUnitType.Star)
		};
		ColumnDefinition col2 = new ColumnDefinition
		{
			Width = new GridLength(10.0, GridUnitType.Pixel)
		};
		ColumnDefinition col3 = new ColumnDefinition
		{
			Width = new GridLength(1.0, GridUnitType.Star)
		};
		ColumnDefinition col4 = new ColumnDefinition
		{
			Width = new GridLength(10.0, GridUnitType.Pixel)
		};
		ColumnDefinition col5 = new ColumnDefinition
		{
			Width = new GridLength(1.0, GridUnitType.Star)
		};
		ColumnDefinition col6 = new ColumnDefinition
		{
			Width = new GridLength(10.0, GridUnitType.Pixel)
		};
		ColumnDefinition col7 = new ColumnDefinition
		{
			Width = new GridLength(1.0, GridUnitType.Star)
		};
		ColumnDefinition col8 = new ColumnDefinition
		{
			Width = new GridLength(10.0, GridUnitType.Pixel)
		};
		ColumnDefinition col9 = new ColumnDefinition
		{
			Width = new GridLength(1.0, GridUnitType.Star)
		};
		ColumnDefinition col10 = new ColumnDefinition
		{
			Width = new GridLength(10.0, GridUnitType.Pixel)
		};
		ColumnDefinition col11 = new ColumnDefinition
		{
			Width = new GridLength(1.0, GridUnitType.Star)
		};
		ColumnDefinition col12 = new ColumnDefinition
		{
			Width = new GridLength(10.0, GridUnitType.Pixel)
		};
		ColumnDefinition col13 = new ColumnDefinition
		{
			Width = new GridLength(1.0, GridUnitType.Star)
		};
		ColumnDefinition col14 = new ColumnDefinition
		{
			Width = new GridLength(10.0, GridUnitType.Pixel)
		};
		ColumnDefinition col15 = new ColumnDefinition
		{
			Width = new GridLength(1.0, GridUnitType.Star)
		};
		ColumnDefinition col16 = new ColumnDefinition
		{
			Width = new GridLength(10.0, GridUnitType.Pixel)
		};
		ColumnDefinition col17 = new ColumnDefinition
		{
			Width = new GridLength(1.0, GridUnitType.Star)
		};
		gridMain.ColumnDefinitions.Add(col1);
		gridMain.ColumnDefinitions.Add(col2);
		gridMain.ColumnDefinitions.Add(col3);
		gridMain.ColumnDefinitions.Add(col4);
		gridMain.ColumnDefinitions.Add(col5);
		gridMain.ColumnDefinitions.Add(col6);
		gridMain.ColumnDefinitions.Add(col7);
		gridMain.ColumnDefinitions.Add(col8);
		gridMain.ColumnDefinitions.Add(col9);
		gridMain.ColumnDefinitions.Add(col10);
		gridMain.ColumnDefinitions.Add(col11);
		gridMain.ColumnDefinitions.Add(col12);
		gridMain.ColumnDefinitions.Add(col13);
		gridMain.ColumnDefinitions.Add(col14);
		gridMain.ColumnDefinitions.Add(col15);
		gridMain.ColumnDefinitions.Add(col16);
		gridMain.ColumnDefinitions.Add(col17);
		lbl1.Visibility = Visibility.Visible;
		pnl1.Visibility = Visibility.Visible;
		lbl2.Visibility = Visibility.Visible;
		pnl2.Visibility = Visibility.Visible;
		lbl3.Visibility = Visibility.Visible;
		pnl3.Visibility = Visibility.Visible;
		splitter1.Visibility = Visibility.Visible;
		splitter2.Visibility = Visibility.Visible;
		lbl4.Visibility = Visibility.Visible;
		pnl4.Visibility = Visibility.Visible;
		splitter3.Visibility = Visibility.Visible;
		lbl5.Visibility = Visibility.Visible;
		pnl5.Visibility = Visibility.Visible;
		splitter4.Visibility = Visibility.Visible;
		lbl6.Visibility = Visibility.Visible;
		pnl6.Visibility = Visibility.Visible;
		splitter5.Visibility = Visibility.Visible;
		lbl7.Visibility = Visibility.Visible;
		pnl7.Visibility = Visibility.Visible;
		splitter6.Visibility = Visibility.Visible;
		lbl8.Visibility = Visibility.Visible;
		pnl8.Visibility = Visibility.Visible;
		splitter7.Visibility = Visibility.Visible;
		lbl9.Visibility = Visibility.Visible;
		pnl9.Visibility = Visibility.Visible;
		splitter8.Visibility = Visibility.Visible;
		// Each label shares its panel's column, so the pair moves together; only the splitters
		// occupy the odd columns.
		Grid.SetColumn(lbl1, 0);
		Grid.SetColumn(pnl1, 0);
		Grid.SetColumn(splitter1, 1);
		Grid.SetColumn(pnl2, 2);
		Grid.SetColumn(lbl2, 2);
		Grid.SetColumn(splitter2, 3);
		Grid.SetColumn(pnl3, 4);
		Grid.SetColumn(lbl3, 4);
		Grid.SetColumn(splitter3, 5);
		Grid.SetColumn(pnl4, 6);
		Grid.SetColumn(lbl4, 6);
		Grid.SetColumn(splitter4, 7);
		Grid.SetColumn(pnl5, 8);
		Grid.SetColumn(lbl5, 8);
		Grid.SetColumn(splitter5, 9);
		Grid.SetColumn(pnl6, 10);
		Grid.SetColumn(lbl6, 10);
		Grid.SetColumn(splitter6, 11);
		Grid.SetColumn(pnl7, 12);
		Grid.SetColumn(lbl7, 12);
		Grid.SetColumn(splitter7, 13);
		Grid.SetColumn(pnl8, 14);
		Grid.SetColumn(lbl8, 14);
		Grid.SetColumn(splitter8, 15);
		Grid.SetColumn(pnl9, 16);
		Grid.SetColumn(lbl9, 16);
	}

	/// <summary>
	/// Decides from the settings which of the nine panels show and lays them out. It runs from
	/// InitSpread and after the options dialog, and Refresh later loads only the panels whose label
	/// it left visible.
	/// </summary>
	private void RefreshPosition()
	{
		List<GridDef> defs = new List<GridDef>
		{
			new GridDef
			{
				// Each entry pairs a panel's option key and default text with its label and
				// content. CheckPriceLimit marks the panels the price-info limit can hide.
				ConfigKey = "그리드_최근매입이력",
				Default = "True",
				CheckPriceLimit = true,
				Lbl = lbl1,
				Pnl = pnl1
			},
			new GridDef
			{
				ConfigKey = "그리드_최근판매이력",
				Default = "True",
				CheckPriceLimit = false,
				Lbl = lbl2,
				Pnl = pnl2
			},
			new GridDef
			{
				ConfigKey = "그리드_거래처판매이력",
				Default = "True",
				CheckPriceLimit = false,
				Lbl = lbl3,
				Pnl = pnl3
			},
			new GridDef
			{
				ConfigKey = "그리드_다중단가",
				Default = "false",
				CheckPriceLimit = true,
				Lbl = lbl4,
				Pnl = pnl4
			},
			new GridDef
			{
				ConfigKey = "그리드_창고별재고",
				Default = "false",
				CheckPriceLimit = false,
				Lbl = lbl5,
				Pnl = pnl5
			},
			new GridDef
			{
				ConfigKey = "그리드_단가[최대/최소]",
				Default = "false",
				CheckPriceLimit = false,
				Lbl = lbl6,
				Pnl = pnl6
			},
			new GridDef
			{
				ConfigKey = "그리드_최근생산이력",
				Default = "false",
				CheckPriceLimit = false,
				Lbl = lbl7,
				Pnl = pnl7
			},
			new GridDef
			{
				ConfigKey = "그리드_출고요청이력",
				Default = "false",
				CheckPriceLimit = false,
				Lbl = lbl8,
				Pnl = pnl8
			},
			new GridDef
			{
				ConfigKey = "그리드_소분류판매이력",
				Default = "false",
				CheckPriceLimit = false,
				Lbl = lbl9,
				Pnl = pnl9
			}
		};
		// Splitters are used in order: the splitter placed before the i-th visible panel is
		// splitters[i-1], whichever panels it separates in the wide layout.
		GridSplitter[] splitters = new GridSplitter[8] { splitter1, splitter2, splitter3, splitter4, splitter5, splitter6, splitter7, splitter8 };
		foreach (GridDef def in defs)
		{
			// A panel counts as visible only when the stored text is exactly "True". The
			// comparison is case-sensitive, so a panel whose default is "false" stays hidden until
			// the option stores "True".
			bool visible = m_cfgForm.GetValue(def.ConfigKey + m_BizType, def.Default) == "True";
			// A panel flagged CheckPriceLimit (purchase history, multi price) is forced hidden for
			// a user with the price-info limit, but only when the AddonSionsa8904 option is on;
			// the saved setting itself is not changed.
			if (visible && def.CheckPriceLimit && GVar.ConfigDB.AddonSionsa8904 && GVar.LoginUser.IsPriceInfoLimit)
			{
				visible = false;
			}
			def.Visible = visible;
		}
		// ResetPosion runs even when the compact layout follows, so every element starts out
		// visible and is then collapsed as needed.
		ResetPosion();
		List<GridDef> visibleDefs = defs.Where((GridDef d) => d.Visible).ToList();
		// With four or more visible panels the method stops here and keeps the 17-column layout
		// from ResetPosion.
		if (visibleDefs.Count > 3)
		{
			return;
		}
		// Compact layout: two visible panels give the columns star, 10 px, star, with the first
		// panel at 0, splitter1 at 1 and the second panel at 2. Three panels give five columns,
		// and none leaves no columns at all.
		gridMain.ColumnDefinitions.Clear();
		int column = 0;
		for (int i = 0; i < visibleDefs.Count; i++)
		{
			if (i > 0)
			{
				gridMain.ColumnDefinitions.Add(new ColumnDefinition
				{
					Width = new GridLength(10.0, GridUnitType.Pixel)
				});
				GridSplitter splitter = splitters[i - 1];
				splitter.Visibility = Visibility.Visible;
				Grid.SetColumn(splitter, column++);
			}
			gridMain.ColumnDefinitions.Add(new ColumnDefinition
			{
				Width = new GridLength(1.0, GridUnitType.Star)
			});
			Grid.SetColumn(visibleDefs[i].Lbl, column);
			Grid.SetColumn(visibleDefs[i].Pnl, column);
			visibleDefs[i].Lbl.Visibility = Visibility.Visible;
			visibleDefs[i].Pnl.Visibility = Visibility.Visible;
			column++;
		}
		// Collapses the splitters not used above. With k visible panels the first k-1 are in use,
		// so the loop starts at k-1, or at 0 when no panel is visible; for two panels it collapses
		// splitter2 through splitter8.
		for (int j = Math.Max(visibleDefs.Count - 1, 0); j < splitters.Length; j++)
		{
			splitters[j].Visibility = Visibility.Collapsed;
		}
		// Disabled panels are collapsed last, after ResetPosion made every panel visible.
		foreach (GridDef hiddenDef in defs.Where((GridDef d) => !d.Visible))
		{
			hiddenDef.Lbl.Visibility = Visibility.Collapsed;
			hiddenDef.Pnl.Visibility = Visibility.Collapsed;
		}
	}

	/// <summary>
	/// Unbinds all nine grids and empties the product name and base price labels.
	/// </summary>
	public void Refresh_Clear()
	{
		dataGrid1.ItemsSource = null;
		dataGrid2.ItemsSource = null;
		dataGrid3.ItemsSource = null;
		dataGrid4.ItemsSource = null;
		dataGrid5.ItemsSource = null;
		dataGrid6.ItemsSource = null;
		dataGrid7.ItemsSource = null;
		dataGrid8.ItemsSource = null;
		dataGrid9.ItemsSource = null;
		txtPrice.Content = string.Empty;
		txtProdName.Content = string.Empty;
	}

	/// <summary>
	/// Reloads with the stored mode and codes, for callers that set pcode and ccode directly.
	/// </summary>
	public void Refresh()
	{
		Refresh(m_BizMode, pcode, ccode);
	}

	/// <summary>
	/// Stores the mode and codes, clears the grids, then loads data. Nothing loads when pcode is 0
	/// or below. The product, buy and sale data always load; each optional panel loads only when
	/// its label is Visible, some also need their add-on, and the category panel also needs SALE
	/// mode.
	/// </summary>
	public void Refresh(BizMode _bizmode, int _pcode, int _ccode)
	{
		m_BizMode = _bizmode;
		pcode = _pcode;
		ccode = _ccode;
		Refresh_Clear();
		if (pcode > 0)
		{
			// Refresh_Prod runs first because it sets m_sPriceCal and the price labels that
			// PriceCal parses for the multi-price panel.
			Refresh_Prod();
			// Buy history loads before sale history. In BUY mode Refresh_Buy fills dataGrid2 with
			// this customer's buy rows, and in SALE mode Refresh_Sale fills it with sale rows.
			Refresh_Buy();
			Refresh_Sale();
			if (lbl4.Visibility == Visibility.Visible)
			{
				Referesh_MulPriceList();
			}
			if (lbl5.Visibility == Visibility.Visible)
			{
				Refresh_StoreHouse();
			}
			if (lbl6.Visibility == Visibility.Visible && GVar.ConfigDB.AddonMarsaYn)
			{
				Refresh_Brameza();
			}
			if (lbl7.Visibility == Visibility.Visible && GVar.ConfigDB.AddonJejoPro)
			{
				Refresh_MakeList();
			}
			if (lbl8.Visibility == Visibility.Visible && GVar.ConfigDB.AddonChltmdans)
			{
				Refresh_SaleRequestList();
			}
			if (lbl9.Visibility == Visibility.Visible && GVar.ConfigDB.AddonWeblink && m_BizMode == BizMode.SALE)
			{
				Refresh_SaleCategoryList();
			}
		}
	}

	/// <summary>
	/// Loads the product header for the login office. The base, sale and, with rights, buy prices
	/// are rounded to OptPriceDecNum away from zero and shown with group separators; for example
	/// 1234.5 with 0 decimals shows "1,235". It then sets the special price label and, with the
	/// add-on, the last price.
	/// </summary>
	private void Refresh_Prod()
	{
		string sql = string.Empty;
		string baseType = string.Empty;
		if (m_BizMode == BizMode.BUY)
		{
			baseType = GVar.ConfigDB.BuyMultiPriceBaseType.ToString();
		}
		else
		{
			baseType = GVar.ConfigDB.SaleMultiPriceBaseType.ToString();
		}
		// The mode's multi-price base type picks the caption and m_sPriceCal. A value outside the
		// three cases leaves both unchanged from the previous call.
		switch (baseType)
		{
		case "BuyPrice":
			txtMultiPrice.Content = Properties.Resources.Str01365;
			m_sPriceCal = "BuyPrice";
			break;
		case "SalePrice":
			txtMultiPrice.Content = Properties.Resources.Str01368;
			m_sPriceCal = "SalePrice";
			break;
		case "BasePrice":
			txtMultiPrice.Content = Properties.Resources.Str01374;
			m_sPriceCal = "BasePrice";
			break;
		}
		sql = " SELECT m.code,  m.name, m.norm, m.unit, m.prod_cate_code, d.buyprice, d.saleprice, d.baseprice";
		sql += " FROM product_m AS m";
		sql += " INNER JOIN product_d AS d ON m.code = d.pcode";
		sql = sql + " WHERE m.code = " + pcode;
		sql = sql + " AND d.ocode = " + GVar.LoginUser.OfficeCode;
		// With the limit box checked, the statement goes through MakeSqlLimit with the number from
		// the box.
		if (searchLimitBox.IsChecked)
		{
			sql = GVar.Db.MakeSqlLimit(sql, searchLimitBox.GetIntValue());
		}
		m_dtTableProd = GVar.Db.GetDataTable(sql);
		// With no product_d row for the login office, the header labels are not updated.
		if (m_dtTableProd.Rows.Count > 0)
		{
			txtProdName.Content = m_dtTableProd.Rows[0]["name"].ToString();
			// baseprice is parsed through its string form, while saleprice and buyprice are
			// unboxed straight to double, so those two columns have to come back as double values.
			m_fBasePrice = double.Parse(m_dtTableProd.Rows[0]["baseprice"].ToString());
			txtPrice.Content = string.Format("{0:#,##0.#####}", Math.Round(m_fBasePrice, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero));
			txtSalePrice.Content = string.Format("{0:#,##0.#####}", Math.Round((double)m_dtTableProd.Rows[0]["saleprice"], GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero));
			if (GVar.Auth.IsShowBuyPrice)
			{
				dock_buy_hide.Visibility = Visibility.Visible;
				txtBuyPrice_Hide.Content = string.Format("{0:#,##0.#####}", Math.Round((double)m_dtTableProd.Rows[0]["buyprice"], GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero));
			}
			else
			{
				dock_buy_hide.Visibility = Visibility.Collapsed;
			}
		}
		SetStockQnt(pcode, GVar.LoginUser.StoreHouseCode);
		// A result of -1 is treated as no special price for this product, customer, mode and time,
		// and the label is emptied. Any other value is shown without the OptPriceDecNum rounding
		// used above.
		double specialPrice = FnPrice.GetSpecialPrice(GVar.Db, pcode, ccode, m_BizMode, DateTime.Now);
		if (specialPrice != -1.0)
		{
			txtSpecialPrice.Content = string.Format("{0:#,##0.#####}", specialPrice);
		}
		else
		{
			txtSpecialPrice.Content = string.Empty;
		}
		if (GVar.ConfigDB.AddonMarsaYn)
		{
			// The last-price lookup receives ccode, so it reports the last nonzero price charged
			// to the current customer.
			InitDisPlay_Brameza_FinalPrice(pcode, ccode, m_BizMode);
		}
	}

	private void SetStockQnt(int _iPcode, int _iScode)
	{
		StockCurrentTable.GetQty(GVar.Db, _iPcode, GVar.LoginUser.OfficeCode, _iScode);
	}

	/// <summary>
	/// Loads the product's buy history into dataGrid1, reduced to price-change rows when that
	/// option is on. With an empty result it returns early, leaving dataGrid1 and, in BUY mode,
	/// dataGrid2 empty from the earlier clear. The wait cursor is reset on both paths.
	/// </summary>
	private void Refresh_Buy()
	{
		dataGrid1.ItemsSource = null;
		string sql = select_SQL("buy_m", "buy_d", "buy_d_set");
		if (m_dtTableBuy1 != null)
		{
			m_dtTableBuy1.Dispose();
		}
		base.Cursor = Cursors.Wait;
		m_dtTableBuy1 = GVar.Db.GetDataTable(sql);
		if (m_dtTableBuy1 == null || m_dtTableBuy1.Rows.Count == 0)
		{
			base.Cursor = Cursors.Arrow;
			return;
		}
		dataGrid1.ItemsSource = m_dtTableBuy1;
		// The change filter works on a copy, so m_dtTableBuy1 keeps every row for the customer
		// split below, which is filtered on its own.
		DataTable viewTable = m_dtTableBuy1.Copy();
		if (m_cfgForm.GetValue("단가변동표_변동시점만보기" + m_BizType, "False") == "True")
		{
			viewTable = OnlyChngView(viewTable);
			dataGrid1.ItemsSource = viewTable;
		}
		if (m_BizMode == BizMode.BUY)
		{
			dataGrid2.ItemsSource = null;
			// ccode is inserted into a DataTable.Select filter. With no matching rows, dataGrid2
			// stays unbound.
			DataRow[] customerRows = m_dtTableBuy1.Select("ccode = " + ccode);
			if (customerRows.Length != 0)
			{
				DataTable customerTable = customerRows.CopyToDataTable();
				if (m_cfgForm.GetValue("단가변동표_변동시점만보기" + m_BizType, "False") == "True")
				{
					customerTable = OnlyChngView(customerTable);
				}
				dataGrid2.ItemsSource = customerTable;
			}
		}
		if (m_cfgForm.GetValue("단가정보하단탭감추기" + m_BizType, "False") == "True")
		{
			dataview1.ShowTotalSummary = false;
			dataview2.ShowTotalSummary = false;
			dataview3.ShowTotalSummary = false;
			dataview5.ShowTotalSummary = false;
		}
		else
		{
			dataview1.ShowTotalSummary = true;
			dataview2.ShowTotalSummary = true;
			dataview3.ShowTotalSummary = true;
			dataview5.ShowTotalSummary = true;
		}
		base.Cursor = Cursors.Arrow;
	}

	/// <summary>
	/// Loads the sale history into dataGrid3, possibly limited to the user's own sales. In SALE
	/// mode it also fills dataGrid2 with this customer's sales, reduced to price changes when that
	/// option is on.
	/// </summary>
	private void Refresh_Sale()
	{
		dataGrid3.ItemsSource = null;
		string sql = select_SQL("sale_m", "sale_d", "sale_d_set");
		if (m_dtTableBuy1 != null)
		{
			m_dtTableBuy1.Dispose();
		}
		base.Cursor = Cursors.Wait;
		m_dtTableSale1 = GVar.Db.GetDataTable(sql);
		if (m_dtTableSale1 == null || m_dtTableSale1.Rows.Count == 0)
		{
			base.Cursor = Cursors.Arrow;
			return;
		}
		// Without the right to view other staff's sales, dataGrid3 keeps only rows whose
		// charge_code equals the login user's code. When no row matches, the grid stays empty.
		if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE))
		{
			DataRow[] chargeRows = m_dtTableSale1.Select($"charge_code={GVar.LoginUser.UserCode}");
			if (chargeRows.Length != 0)
			{
				DataTable chargeTable = chargeRows.CopyToDataTable();
				dataGrid3.ItemsSource = chargeTable;
			}
			else
			{
				dataGrid3.ItemsSource = null;
			}
		}
		else
		{
			dataGrid3.ItemsSource = m_dtTableSale1;
		}
		if (m_BizMode == BizMode.SALE)
		{
			dataGrid2.ItemsSource = null;
			// This customer split is taken from the full sale table, not from the charge-filtered
			// rows shown in dataGrid3.
			DataRow[] customerRows = m_dtTableSale1.Select("ccode = " + ccode);
			if (customerRows.Length != 0)
			{
				DataTable customerTable = customerRows.CopyToDataTable();
				if (m_cfgForm.GetValue("단가변동표_변동시점만보기" + m_BizType, "False") == "True")
				{
					customerTable = OnlyChngView(customerTable);
				}
				dataGrid2.ItemsSource = customerTable;
			}
		}
		if (m_cfgForm.GetValue("단가정보하단탭감추기" + m_BizType, "False") == "True")
		{
			dataview1.ShowTotalSummary = false;
			dataview2.ShowTotalSummary = false;
			dataview3.ShowTotalSummary = false;
			dataview5.ShowTotalSummary = false;
		}
		else
		{
			dataview1.ShowTotalSummary = true;
			dataview2.ShowTotalSummary = true;
			dataview3.ShowTotalSummary = true;
			dataview5.ShowTotalSummary = true;
		}
		base.Cursor = Cursors.Arrow;
	}

	/// <summary>
	/// Builds the history query shared by buy and sale. mstTb and detTb are the master and detail
	/// tables, and setTb names the set-component table. Lines are joined to customer, product and
	/// construction, filtered by product, office and date range, and sorted newest first. A second
	/// SELECT is appended with UNION ALL only when set history is on and setTb is "sale_d_set", so
	/// the buy query never gets one.
	/// </summary>
	private string select_SQL(string mstTb, string detTb, string setTb)
	{
		// The same-date sort order is read here on every build, so a changed option takes effect
		// on the next query.
		cmbinnertradesort = int.Parse(m_cfgForm.GetValue("동일내거래정렬순서" + m_BizType, "1"));
		string sql = string.Empty;
		sql = " SELECT m.dealdate, d.price , d.qty, c.comp_name, c.comp_alias, m.ccode, p.name, p.norm, p.code2, p.code, p.code1, p.pce_bcode1";
		sql += ", m.midx";
		sql += ", d.seq";
		if (bIncludeSetProdSaleHistory && setTb == "sale_d_set")
		{
			sql += ", '' AS details";
		}
		// Box columns are selected only with the box-price add-on, matching the columns InitSpread
		// hides or formats.
		if (GVar.ConfigDB.AddonBoxPrice)
		{
			sql += ", d.box_price, d.box_qty, d.pce_qty";
		}
		sql += ", ct.const_name";
		sql += ", CASE WHEN c.vattype = 0 THEN '안함' WHEN c.vattype = 1 THEN '포함' WHEN c.vattype = 2 THEN '별도' WHEN c.vattype = 1 THEN '영세' END AS vattype";
		sql += ", d.sup_amt, d.vat";
		sql += ", d.percentprice";
		// Without the expiry or lot add-on, empty constant columns keep the result shape the same
		// for the grids.
		if (GVar.ConfigDB.AddonExpriation)
		{
			sql += ", d.expriation_date";
		}
		else
		{
			sql += ", '' as expriation_date";
		}
		if (GVar.ConfigDB.AddonLotManage)
		{
			sql += ", d.lot_code";
		}
		else
		{
			sql += ", '' as lot_code";
		}
		sql += " , c.telno, c.hpno ";
		sql += " , d.charge_code";
		sql += ", d.remarks";
		sql = sql + " FROM ((((" + mstTb + " AS m";
		sql = sql + " INNER JOIN " + detTb + " AS d ON m.midx = d.midx)";
		sql += " INNER JOIN customers AS c ON m.ccode = c.code)";
		sql += " INNER JOIN product_m AS p ON d.pcode = p.code)";
		sql += " INNER JOIN constrt AS ct ON ct.code = d.gcode)";
		// Name matching applies only when the table matches the mode, so in SALE mode the buy
		// query still filters by pcode. It gathers every product code whose name equals this
		// product's name; codes 12 and 40, for example, give "d.pcode IN (12,40)". It also takes
		// lines with pcode 1 whose stored pname equals that name.
		if (((mstTb == "sale_m" && m_BizMode == BizMode.SALE) || (mstTb == "buy_m" && m_BizMode == BizMode.BUY)) && bPNameRef && pcode > 0)
		{
			string prodName = GVar.Db.ExecuteScalar(" SELECT name FROM product_m WHERE code = " + pcode);
			string query = "SELECT code FROM product_m WHERE name = '" + GMod.CnvSQLData(prodName) + "'";
			DataTable codeTable = GVar.Db.GetDataTable(query);
			string codes = string.Join(",", (from row in codeTable.AsEnumerable()
				select row.Field<object>("code")?.ToString()).Where((string s) => !string.IsNullOrEmpty(s)));
			sql = sql + " WHERE (d.pcode IN (" + codes + ")";
			sql = sql + " OR (d.pcode = 1 AND d.pname = '" + GMod.CnvSQLData(prodName) + "')";
			sql += ")";
		}
		else
		{
			sql = sql + " WHERE d.pcode = " + pcode;
		}
		if (!bAllOfficeView)
		{
			sql = sql + " AND m.ocode = " + GVar.LoginUser.OfficeCode;
		}
		// BETWEEN includes both the start and end dates, formatted as yyyy-MM-dd.
		sql += $" AND m.dealdate BETWEEN '{dtpDate.SelectedDate1:yyyy-MM-dd}' AND '{dtpDate.SelectedDate2:yyyy-MM-dd}'";
		if (bIncludeSetProdSaleHistory && setTb == "sale_d_set")
		{
			// Adds one row per set-component line equal to the product. The price comes from
			// product_d.saleprice for the deal's office instead of the sold line, the quantity
			// from the set table, and details from the set product's name followed by a resource
			// text.
			sql += " UNION ALL";
			sql += " SELECT m.dealdate, pd.saleprice  AS price, s.qty, c.comp_name, c.comp_alias, m.ccode, p.name, p.norm, p.code2, p.code, p.code1, p.pce_bcode1";
			sql += ", m.midx";
			sql += ", d.seq";
			sql = sql + ", CONCAT(p.name, ' " + Properties.Resources.Str14140 + "') AS details";
			if (GVar.ConfigDB.AddonBoxPrice)
			{
				sql += ", d.box_price, d.box_qty, d.pce_qty";
			}
			sql += ", ct.const_name";
			sql += ", CASE WHEN c.vattype = 0 THEN '안함' WHEN c.vattype = 1 THEN '포함' WHEN c.vattype = 2 THEN '별도' WHEN c.vattype = 1 THEN '영세' END AS vattype";
			sql += ", d.sup_amt, d.vat";
			sql += ", d.percentprice";
			if (GVar.ConfigDB.AddonExpriation)
			{
				sql += ", d.expriation_date";
			}
			else
			{
				sql += ", '' as expriation_date";
			}
			if (GVar.ConfigDB.AddonLotManage)
			{
				sql += ", d.lot_code";
			}
			else
			{
				sql += ", '' as lot_code";
			}
			sql += " , c.telno, c.hpno ";
			sql += " , d.charge_code";
			sql += ", d.remarks";
			sql = sql + " FROM (((((((" + mstTb + " AS m";
			sql = sql + " INNER JOIN " + detTb + " AS d ON m.midx = d.midx)";
			sql = sql + " INNER JOIN " + setTb + " AS s ON m.midx = s.midx)";
			sql += " INNER JOIN product_d AS pd ON pd.pcode = s.pcode)";
			sql += " INNER JOIN product_m AS p2 ON pd.pcode = p2.code)";
			sql += " INNER JOIN customers AS c ON m.ccode = c.code)";
			sql += " INNER JOIN product_m AS p ON d.pcode = p.code)";
			sql += " INNER JOIN constrt AS ct ON ct.code = d.gcode)";
			// In the set part, name matching depends only on the table name and not on the mode,
			// and it filters on the component code s.pcode.
			if (mstTb == "sale_m" && bPNameRef && pcode > 0)
			{
				string setProdName = GVar.Db.ExecuteScalar(" SELECT name FROM product_m WHERE code = " + pcode);
				string setQuery = "SELECT code FROM product_m WHERE name = '" + GMod.CnvSQLData(setProdName) + "'";
				DataTable setCodeTable = GVar.Db.GetDataTable(setQuery);
				string setCodes = string.Join(",", (from row in setCodeTable.AsEnumerable()
					select row.Field<object>("code")?.ToString()).Where((string s) => !string.IsNullOrEmpty(s)));
				sql = sql + " WHERE s.pcode IN (" + setCodes + ")";
			}
			else
			{
				sql = sql + " WHERE s.pcode = " + pcode;
			}
			if (!bAllOfficeView)
			{
				sql = sql + " AND m.ocode = " + GVar.LoginUser.OfficeCode;
			}
			sql += $" AND m.dealdate BETWEEN '{dtpDate.SelectedDate1:yyyy-MM-dd}' AND '{dtpDate.SelectedDate2:yyyy-MM-dd}'";
			// Matching d.seq to s.seq ties each component row to its own detail line within the
			// voucher.
			sql += " AND d.seq = s.seq";
			// Takes the component's price from the product_d row of the office that made the sale.
			sql += " AND pd.ocode = m.ocode";
			// ORDER BY after a UNION sorts the whole result, so it names output columns without
			// table aliases, unlike the single-SELECT branch below.
			sql += " ORDER BY dealdate desc ";
			if (cmbinnertradesort == 0)
			{
				sql += ", midx asc ,  seq asc ";
			}
			else
			{
				sql += ", midx desc , seq desc ";
			}
		}
		else
		{
			sql += " ORDER BY m.dealdate desc ";
			if (cmbinnertradesort == 0)
			{
				sql += ", d.midx asc ,  d.seq asc ";
			}
			else
			{
				sql += ", d.midx desc , d.seq desc ";
			}
		}
		// The limit is applied to the finished statement, including any UNION part.
		if (searchLimitBox.IsChecked)
		{
			sql = GVar.Db.MakeSqlLimit(sql, searchLimitBox.GetIntValue());
		}
		return sql;
	}

	/// <summary>
	/// Loads the product's multi-price rows for this mode and login office in seq order into
	/// dataGrid4, then lets PriceCal fill in the computed columns. With no rows, the grid stays
	/// empty and PriceCal is not called.
	/// </summary>
	private void Referesh_MulPriceList()
	{
		dataGrid4.ItemsSource = null;
		string sql = GetSqlMutilPriceName();
		string where = string.Empty;
		where += $" and a.pcode = {pcode}";
		where += $" and a.biztype = {(int)m_BizMode}";
		where += $" and a.ocode = {GVar.LoginUser.OfficeCode}";
		if (where != string.Empty)
		{
			// Each condition starts with " and"; Substring(4) drops the first one, so " and
			// a.pcode = 5 and …" becomes "WHERE a.pcode = 5 and …".
			sql = sql + " WHERE" + where.Substring(4);
		}
		sql += " order by a.seq";
		if (m_dtTableMultiPrice != null)
		{
			m_dtTableMultiPrice.Dispose();
		}
		base.Cursor = Cursors.Wait;
		m_dtTableMultiPrice = GVar.Db.GetDataTable(sql);
		if (m_dtTableMultiPrice == null || m_dtTableMultiPrice.Rows.Count == 0)
		{
			base.Cursor = Cursors.Arrow;
			return;
		}
		dataGrid4.ItemsSource = m_dtTableMultiPrice;
		PriceCal();
		base.Cursor = Cursors.Arrow;
	}

	/// <summary>
	/// Selects the multi-price rows with a display name and a type label. When no visible name row
	/// exists for the mode and seq, the name falls back to the seq number plus a fixed suffix.
	/// price_cal and percent start at 0 as placeholders for PriceCal.
	/// </summary>
	private string GetSqlMutilPriceName()
	{
		return " SELECT " + " a.nidx, " + " if(ifnull(b.pricename,'') = '',concat(a.seq,'번 단가'),b.pricename) as pricename, " + " case when a.price_type = 0 then '단가=' " + " when a.price_type = 1 then '단가+' " + " when a.price_type = 2 then '단가%' end as price_typename, " + " price_type, a.price, 0 as price_cal, a.seq  " + " , 0.0 AS percent" + " FROM multi_price as a  " + " LEFT JOIN multi_price_name as b on (a.biztype = b.biztype and a.seq = b.seq" + " AND b.hidden = 0)";
	}

	/// <summary>
	/// Fills price_cal and percent in every multi-price row from a base price chosen by
	/// m_sPriceCal. Type 0 uses the stored price as it is, type 1 adds it to the base, and type 2
	/// takes that percentage of the base, rounded to OptPriceDecNum; a base of 10000 with 90 gives
	/// 9000.
	/// </summary>
	private void PriceCal()
	{
		double percent = 0.0;
		double basePrice;
		if (m_sPriceCal == "BuyPrice" && GVar.Auth.IsShowBuyPrice)
		{
			// The base is parsed back from the label text that Refresh_Prod wrote, so it is the
			// value already rounded to OptPriceDecNum and formatted with thousands separators. An
			// empty or unset label reads as 0, and Referesh_MulPriceList is only called after
			// Refresh_Prod. The buy price is used only when the user may see it; otherwise the
			// base price label is used.
			double.TryParse(txtBuyPrice_Hide.Content as string, out basePrice);
		}
		else if (m_sPriceCal == "SalePrice")
		{
			double.TryParse(txtSalePrice.Content as string, out basePrice);
		}
		else
		{
			double.TryParse(txtPrice.Content as string, out basePrice);
		}
		double calcPrice = 0.0;
		for (int i = 0; i < m_dtTableMultiPrice.Rows.Count; i++)
		{
			DataRow dataRow = m_dtTableMultiPrice.Rows[i];
			int priceType = int.Parse(dataRow["price_type"].ToString());
			double price = double.Parse(dataRow["price"].ToString());
			switch (priceType)
			{
			case 0:
				calcPrice = price;
				break;
			case 1:
				calcPrice = basePrice + price;
				break;
			case 2:
				calcPrice = Math.Round(basePrice * (price / 100.0), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
				break;
			}
			int parsed = 0;
			int roundType = 0;
			int roundDigits = 0;
			int optProfitFormulaType = 2;
			optProfitFormulaType = GVar.ConfigDB.OptProfitFormulaType;
			if (int.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out parsed))
			{
				roundType = parsed;
			}
			if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out parsed))
			{
				roundDigits = parsed;
			}
			// Rounding applies only to derived prices (types 1 and 2), and only when the
			// configured mode is nonzero. The unit is 10 to the power of |digits|+1, so digits 1
			// gives 100 and 12345 becomes 12300 in mode 1 (nearest), 12400 in mode 2 (up) or 12300
			// in mode 3 (down).
			if (priceType != 0 && roundType != 0)
			{
				double unit = Math.Pow(10.0, Math.Abs(roundDigits) + 1);
				switch (roundType)
				{
				case 1:
					calcPrice = Math.Round(calcPrice / unit, MidpointRounding.AwayFromZero) * unit;
					break;
				case 2:
					calcPrice = Math.Ceiling(calcPrice / unit) * unit;
					break;
				case 3:
					calcPrice = Math.Floor(calcPrice / unit) * unit;
					break;
				}
			}
			// The percent follows OptProfitFormulaType, and each formula gives 0 when its divisor
			// is 0. With base 10000 and price 12000, type 0 gives 16.67, type 1 gives 20, type 2
			// gives 120 and type 3 gives 83.33.
			switch (optProfitFormulaType)
			{
			case 0:
				if (calcPrice == 0.0)
				{
					percent = 0.0;
				}
				else
				{
					percent = (calcPrice - basePrice) / calcPrice * 100.0;
				}
				break;
			case 1:
				if (basePrice == 0.0)
				{
					percent = 0.0;
				}
				else
				{
					percent = (calcPrice - basePrice) / basePrice * 100.0;
				}
				break;
			case 2:
				if (basePrice == 0.0)
				{
					percent = 0.0;
				}
				else
				{
					percent = calcPrice / basePrice * 100.0;
				}
				break;
			case 3:
				if (calcPrice == 0.0)
				{
					percent = 0.0;
				}
				else
				{
					percent = basePrice / calcPrice * 100.0;
				}
				break;
			}
			dataRow["percent"] = percent;
			dataRow["price_cal"] = calcPrice;
			// AcceptChanges marks the row unchanged again, so the computed values do not leave the
			// table with pending modifications.
			dataRow.AcceptChanges();
		}
	}

	/// <summary>
	/// Loads stock per storehouse for the product through GetSqlStoreHouse and binds it to
	/// dataGrid5. With no rows, the grid stays empty and no total row is added.
	/// </summary>
	private void Refresh_StoreHouse()
	{
		dataGrid5.ItemsSource = null;
		GetSqlStoreHouse();
		base.Cursor = Cursors.Wait;
		if (m_dtTableStoreHouses == null || m_dtTableStoreHouses.Rows.Count == 0)
		{
			base.Cursor = Cursors.Arrow;
			return;
		}
		dataGrid5.ItemsSource = m_dtTableStoreHouses;
		if (m_dtTableStoreHouses.Rows.Count > 0)
		{
			string[] summaryColumns = new string[3] { "qty", "box_qty", "pce_qty" };
			// Appends a grand-total row summing qty, box_qty and pce_qty, with the resource text
			// in the storehousename column.
			dataGrid1.AddGrandTotalSummaryRow(m_dtTableStoreHouses, "storehousename", summaryColumns, Properties.Resources.Str04450, "storehousename");
		}
		base.Cursor = Cursors.Arrow;
	}

	/// <summary>
	/// Builds and runs the per-storehouse stock query. Combo index 0 is the all-offices item: then
	/// every office's storehouses are crossed with the product and stock is matched through the
	/// offices join. Any other index restricts product, storehouses and stock to the selected
	/// office.
	/// </summary>
	private void GetSqlStoreHouse()
	{
		string sql = string.Empty;
		// Boxes and pieces come from integer division and remainder by packqty; for example qty 27
		// with packqty 12 gives 2 boxes and 3 pieces.
		sql = " SELECT sh.name AS storehousename, p.packqty, IFNULL(i.qty, 0) as qty, i.qty DIV p.packqty as box_qty, MOD(i.qty, p.packqty) as pce_qty";
		sql += " FROM product_m AS p";
		sql += " INNER JOIN product_d AS d ON (p.code = d.pcode";
		if (cmbOffice.SelectedIndex > 0)
		{
			sql = sql + " AND d.ocode = " + cmbOffice.SelectedValue;
		}
		sql += ")";
		if (cmbOffice.SelectedIndex > 0)
		{
			sql = sql + " CROSS JOIN office_x_storehouse os ON (os.ocode = " + cmbOffice.SelectedValue;
			sql += ")";
		}
		else
		{
			sql += " CROSS JOIN office_x_storehouse os";
		}
		sql += " LEFT JOIN offices AS o ON ( os.ocode = o.code AND o.code = d.ocode) ";
		sql += " INNER JOIN storehouses sh ON (os.scode = sh.code)";
		sql += " LEFT JOIN stock_current AS i ON (p.code = i.pcode AND os.scode = i.scode";
		if (cmbOffice.SelectedIndex > 0)
		{
			sql = sql + " AND i.ocode = " + cmbOffice.SelectedValue;
		}
		else
		{
			sql += " AND i.ocode = o.code";
		}
		sql += ") ";
		sql += " WHERE 1=1";
		sql += " AND p.stock_mng_yn = true";
		// This condition drops storehouses without a stock_current row or with zero quantity, so
		// only storehouses that hold stock are listed. Hidden products, set products, products
		// without stock management and hidden storehouses are excluded too.
		sql += " AND i.qty <> 0";
		sql += " AND p.hidden = 0";
		sql += " AND p.set_yn = 0 ";
		sql += " AND sh.hidden = 0";
		sql = sql + " AND d.pcode = " + pcode;
		sql += " ORDER BY p.code";
		if (m_dtTableStoreHouses != null)
		{
			m_dtTableStoreHouses.Dispose();
		}
		m_dtTableStoreHouses = GVar.Db.GetDataTable(sql);
	}

	/// <summary>
	/// On the first change to visible, it reruns setup and loads data, then sets isCreated so later
	/// visibility changes do nothing.
	/// </summary>
	private void Border_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
	{
		if ((bool)e.NewValue && !isCreated)
		{
			InitControls();
			Refresh(m_BizMode, pcode, ccode);
			isCreated = true;
		}
	}

	/// <summary>
	/// Saves the layouts of grids 1 to 4 when the control unloads.
	/// </summary>
	private void Border_Unloaded(object sender, RoutedEventArgs e)
	{
		dataGrid1.MjSaveLayout();
		dataGrid2.MjSaveLayout();
		dataGrid3.MjSaveLayout();
		dataGrid4.MjSaveLayout();
	}

	private void btnQuery_Click(object sender, RoutedEventArgs e)
	{
		Refresh(m_BizMode, pcode, ccode);
	}

	/// <summary>
	/// When the options dialog returns OK, it rebuilds the panel layout and reads the office,
	/// name-matching and set-history flags again before reloading. Without the product-set add-on,
	/// the set-history flag keeps its earlier value.
	/// </summary>
	private void btnOption_Click(object sender, RoutedEventArgs e)
	{
		if (new PriceFluctuationOptionWindow(m_cfgForm, m_BizMode).ShowDialog() == true)
		{
			RefreshPosition();
			bAllOfficeView = bool.Parse(m_cfgForm.GetValue("단가변동표_전체거래처보기" + m_BizType, false.ToString()));
			bPNameRef = bool.Parse(m_cfgForm.GetValue("단가변동표_판매이력상품명조회" + m_BizType, false.ToString()));
			if (GVar.ConfigDB.AddonProductSet)
			{
				bIncludeSetProdSaleHistory = bool.Parse(m_cfgForm.GetValue("단가변동_세트상품_판매이력_포함", false.ToString()));
			}
			Refresh(m_BizMode, pcode, ccode);
		}
	}

	/// <summary>
	/// Each grid saves its layout whenever the current column changes or the mouse leaves it; the
	/// same pair of handlers repeats for the other grids.
	/// </summary>
	private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
	{
		dataGrid1.MjSaveLayout();
	}

	private void dataGrid1_MouseLeave(object sender, MouseEventArgs e)
	{
		dataGrid1.MjSaveLayout();
	}

	private void dataGrid2_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
	{
		dataGrid2.MjSaveLayout();
	}

	private void dataGrid2_MouseLeave(object sender, MouseEventArgs e)
	{
		dataGrid2.MjSaveLayout();
	}

	private void dataGrid3_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
	{
		dataGrid3.MjSaveLayout();
	}

	private void dataGrid3_MouseLeave(object sender, MouseEventArgs e)
	{
		dataGrid3.MjSaveLayout();
	}

	private void dataGrid4_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
	{
		dataGrid4.MjSaveLayout();
	}

	private void dataGrid4_MouseLeave(object sender, MouseEventArgs e)
	{
		dataGrid4.MjSaveLayout();
	}

	private void dataGrid5_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
	{
		dataGrid5.MjSaveLayout();
	}

	private void dataGrid5_MouseLeave(object sender, MouseEventArgs e)
	{
		dataGrid5.MjSaveLayout();
	}

	/// <summary>
	/// Double click on the buy history always works in BUY mode, whatever the control's mode. By
	/// default it opens the buy report for the row's customer on that one deal date, closing any
	/// such report already open. When the navigation option is not "False", it opens the buy
	/// voucher instead.
	/// </summary>
	private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
	{
		DataRowView dataRowView = dataGrid1.SelectedItem as DataRowView;
		if (dataRowView == null)
		{
			return;
		}
		// Column 0 is the deal date because dealdate is the first column the history query
		// selects.
		DateTime dealDate = (DateTime)dataRowView[0];
		if (m_cfgForm.GetValue("더블클릭_화면이동" + m_BizType, "False") == "False")
		{
			MdiChildCommon openReport = GVar.MainWindow.GetPanelByTagName("BuySaleTypeReportUC_BUY", true);
			openReport?.Close();
			BuySaleTypeReportUC buySaleTypeReportUC = new BuySaleTypeReportUC(BizMode.BUY);
			buySaleTypeReportUC.RefreshSheetFromCustomerBalance(dataRowView["ccode"].ToString(), dataRowView["comp_name"].ToString(), false, GVar.LoginUser.OfficeCode.ToString(), dealDate, dealDate);
			GVar.MainWindow.MdiChildShow(buySaleTypeReportUC);
			return;
		}
		// The PC setting picks the voucher screen. At "0", SaleSaveUC is reused when already open
		// and otherwise created; any other value uses SaleSaveUC2 in the same way.
		if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
		{
			SaleSaveUC saleSaveUC = GVar.MainWindow.GetPanelByTagName("SaleSaveUC_BUY", true) as SaleSaveUC;
			if (dataRowView["midx"].ToString() == string.Empty)
			{
				return;
			}
			if (saleSaveUC == null)
			{
				saleSaveUC = new SaleSaveUC(BizMode.BUY, int.Parse(dataRowView["midx"].ToString()));
				GVar.MainWindow.MdiChildShow(saleSaveUC, false, true);
			}
			else
			{
				saleSaveUC.RefreshDataTable(int.Parse(dataRowView["midx"].ToString()));
			}
			return;
		}
		SaleSaveUC2 saleSaveUC2 = GVar.MainWindow.GetPanelByTagName("SaleSaveUC2_BUY", false) as SaleSaveUC2;
		if (saleSaveUC2 == null)
		{
			saleSaveUC2 = new SaleSaveUC2(BizMode.BUY, int.Parse(dataRowView["midx"].ToString()));
			GVar.MainWindow.MdiChildShow(saleSaveUC2, false, true);
		}
		else
		{
			saleSaveUC2.RefreshDataTable(int.Parse(dataRowView["midx"].ToString()));
		}
	}

	/// <summary>
	/// Same as the buy history double click, but in the control's current mode, because dataGrid2
	/// holds the customer's rows for that mode; the panel tag names get the mode name appended.
	/// </summary>
	private void dataGrid2_MouseDoubleClick(object sender, MouseButtonEventArgs e)
	{
		DataRowView dataRowView = dataGrid2.SelectedItem as DataRowView;
		if (dataRowView == null)
		{
			return;
		}
		DateTime dealDate = (DateTime)dataRowView[0];
		string modeName = ((m_BizMode == BizMode.BUY) ? "BUY" : "SALE");
		if (m_cfgForm.GetValue("더블클릭_화면이동" + m_BizType, "False") == "False")
		{
			MdiChildCommon openReport = GVar.MainWindow.GetPanelByTagName("BuySaleTypeReportUC_" + modeName, true);
			openReport?.Close();
			BuySaleTypeReportUC buySaleTypeReportUC = new BuySaleTypeReportUC(m_BizMode);
			buySaleTypeReportUC.RefreshSheetFromCustomerBalance(dataRowView["ccode"].ToString(), dataRowView["comp_name"].ToString(), false, GVar.LoginUser.OfficeCode.ToString(), dealDate, dealDate);
			GVar.MainWindow.MdiChildShow(buySaleTypeReportUC);
			return;
		}
		if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
		{
			SaleSaveUC saleSaveUC = GVar.MainWindow.GetPanelByTagName("SaleSaveUC_" + modeName, true) as SaleSaveUC;
			if (dataRowView["midx"].ToString() == string.Empty)
			{
				return;
			}
			if (saleSaveUC == null)
			{
				saleSaveUC = new SaleSaveUC(m_BizMode, int.Parse(dataRowView["midx"].ToString()));
				GVar.MainWindow.MdiChildShow(saleSaveUC, false, true);
			}
			else
			{
				saleSaveUC.RefreshDataTable(int.Parse(dataRowView["midx"].ToString()));
			}
			return;
		}
		SaleSaveUC2 saleSaveUC2 = GVar.MainWindow.GetPanelByTagName("SaleSaveUC2_" + modeName, false) as SaleSaveUC2;
		if (saleSaveUC2 == null)
		{
			saleSaveUC2 = new SaleSaveUC2(m_BizMode, int.Parse(dataRowView["midx"].ToString()));
			GVar.MainWindow.MdiChildShow(saleSaveUC2, false, true);
		}
		else
		{
			saleSaveUC2.RefreshDataTable(int.Parse(dataRowView["midx"].ToString()));
		}
	}

	/// <summary>
	/// Same as the buy history double click, but always in SALE mode, because dataGrid3 holds sale
	/// history.
	/// </summary>
	private void dataGrid3_MouseDoubleClick(object sender, MouseButtonEventArgs e)
	{
		DataRowView dataRowView = dataGrid3.SelectedItem as DataRowView;
		if (dataRowView == null)
		{
			return;
		}
		DateTime dealDate = (DateTime)dataRowView[0];
		if (m_cfgForm.GetValue("더블클릭_화면이동" + m_BizType, "False") == "False")
		{
			MdiChildCommon openReport = GVar.MainWindow.GetPanelByTagName("BuySaleTypeReportUC_SALE", true);
			openReport?.Close();
			BuySaleTypeReportUC buySaleTypeReportUC = new BuySaleTypeReportUC(BizMode.SALE);
			buySaleTypeReportUC.RefreshSheetFromCustomerBalance(dataRowView["ccode"].ToString(), dataRowView["comp_name"].ToString(), false, GVar.LoginUser.OfficeCode.ToString(), dealDate, dealDate);
			GVar.MainWindow.MdiChildShow(buySaleTypeReportUC);
			return;
		}
		if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
		{
			SaleSaveUC saleSaveUC = GVar.MainWindow.GetPanelByTagName("SaleSaveUC_SALE", true) as SaleSaveUC;
			if (dataRowView["midx"].ToString() == string.Empty)
			{
				return;
			}
			if (saleSaveUC == null)
			{
				saleSaveUC = new SaleSaveUC(BizMode.SALE, int.Parse(dataRowView["midx"].ToString()));
				GVar.MainWindow.MdiChildShow(saleSaveUC, false, true);
			}
			else
			{
				saleSaveUC.RefreshDataTable(int.Parse(dataRowView["midx"].ToString()));
			}
			return;
		}
		SaleSaveUC2 saleSaveUC2 = GVar.MainWindow.GetPanelByTagName("SaleSaveUC2_SALE", false) as SaleSaveUC2;
		if (saleSaveUC2 == null)
		{
			saleSaveUC2 = new SaleSaveUC2(BizMode.SALE, int.Parse(dataRowView["midx"].ToString()));
			GVar.MainWindow.MdiChildShow(saleSaveUC2, false, true);
		}
		else
		{
			saleSaveUC2.RefreshDataTable(int.Parse(dataRowView["midx"].ToString()));
		}
	}

	/// <summary>
	/// A selection with no removed item, such as the first selection made when the combo is filled,
	/// does not reload stock; later office changes do.
	/// </summary>
	private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		if (e.RemovedItems.Count != 0)
		{
			Refresh_StoreHouse();
		}
	}

	/// <summary>
	/// Shows the last nonzero price of the product for the given customer code in the given mode.
	/// It finds the highest voucher midx with such a line, then the highest line seq in it, then
	/// that line's price. When no voucher or line is found, the label shows 0.
	/// </summary>
	private void InitDisPlay_Brameza_FinalPrice(int _iPcode, int _iScode, BizMode _bizmode)
	{
		string sql = string.Empty;
		string mstTable = string.Empty;
		string detTable = string.Empty;
		string maxMidx = string.Empty;
		string maxSeq = string.Empty;
		string lastPrice = string.Empty;
		double price = 0.0;
		if (_bizmode == BizMode.SALE)
		{
			mstTable = "sale_m";
			detTable = "sale_d";
		}
		else
		{
			mstTable = "buy_m";
			detTable = "buy_d";
		}
		sql = "SELECT IFNULL(MAX(m.midx), 0) AS maxmidx";
		sql = sql + " FROM " + mstTable + " AS m";
		sql = sql + " INNER JOIN " + detTable + " AS d ON m.midx = d.midx";
		sql += " WHERE";
		sql = sql + " d.pcode = " + _iPcode;
		sql = sql + " AND m.ccode = " + _iScode;
		sql += " AND d.price <> 0";
		maxMidx = GVar.Db.ExecuteScalar(sql);
		if (maxMidx != "0")
		{
			sql = "SELECT IFNULL(MAX(d.seq),0) AS maxseq";
			sql = sql + " FROM " + detTable + " AS d";
			sql += " WHERE";
			sql = sql + " d.midx = " + maxMidx;
			sql = sql + " AND d.pcode = " + _iPcode;
			sql += " AND d.price <> 0";
			maxSeq = GVar.Db.ExecuteScalar(sql);
			if (maxSeq != "0")
			{
				sql = "SELECT d.price";
				sql = sql + " FROM " + detTable + " AS d";
				sql += " WHERE";
				sql = sql + " d.midx = " + maxMidx;
				sql = sql + " AND d.seq = " + maxSeq;
				lastPrice = GVar.Db.ExecuteScalar(sql);
				if (lastPrice != "")
				{
					price = double.Parse(lastPrice);
				}
			}
		}
		txtLastPrice.Content = string.Format("{0:#,##0.#####}", price);
	}

	private void dataGrid6_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
	{
		dataGrid6.MjSaveLayout();
	}

	private void dataGrid6_MouseLeave(object sender, MouseEventArgs e)
	{
		dataGrid6.MjSaveLayout();
	}

	/// <summary>
	/// Builds the highest and lowest sale prices of the product within the date range and login
	/// office, counting only lines with positive quantity. Sale tables are used in both modes; only
	/// the base price column follows the mode's base type.
	/// </summary>
	private void Refresh_Brameza()
	{
		dataGrid6.ItemsSource = null;
		m_dtTableMaxMinPirice = null;
		string sql = string.Empty;
		string priceColumn = string.Empty;
		DataTable dataTable = null;
		int i = 0;
		string optMultiPriceBaseType = string.Empty;
		if (m_BizMode == BizMode.BUY)
		{
			optMultiPriceBaseType = GVar.ConfigDB.BuyMultiPriceBaseType.ToString();
		}
		else
		{
			optMultiPriceBaseType = GVar.ConfigDB.SaleMultiPriceBaseType.ToString();
		}
		switch (optMultiPriceBaseType)
		{
		case "BuyPrice":
			priceColumn = "pd.buyprice";
			break;
		case "SalePrice":
			priceColumn = "pd.saleprice";
			break;
		case "BasePrice":
			priceColumn = "pd.baseprice";
			break;
		}
		sql = "SELECT";
		sql += " '' AS typename,";
		sql += " 0 AS percent,";
		sql += " m.midx, d.seq, d.qty, d.price, d.box_price,";
		sql += " d.box_qty, d.bowl_qty, d.pce_qty, m.dealdate, ";
		sql += " c.comp_name, c.comp_alias,";
		sql = sql + priceColumn + " as basep";
		sql += " FROM sale_m AS m";
		sql += " INNER JOIN sale_d AS d ON m.midx = d.midx";
		sql += " INNER JOIN customers AS c ON m.ccode = c.code";
		sql = sql + " INNER JOIN product_d AS pd ON d.pcode = pd.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode;
		sql += " WHERE";
		sql += $" m.dealdate BETWEEN '{dtpDate.SelectedDate1:yyyy-MM-dd}' AND '{dtpDate.SelectedDate2:yyyy-MM-dd}'";
		sql = sql + " AND m.ocode = " + GVar.LoginUser.OfficeCode;
		sql += " AND d.qty > 0";
		sql = sql + " AND d.pcode = " + pcode;
		// Sorting by price descending puts the highest price first and the lowest last; ties are
		// broken by customer code.
		sql += " ORDER BY d.price DESC, m.ccode ASC";
		base.Cursor = Cursors.Wait;
		dataTable = GVar.Db.GetDataTable(sql);
		if (dataTable == null)
		{
			base.Cursor = Cursors.Arrow;
			return;
		}
		if (dataTable.Rows.Count > 0)
		{
			m_dtTableMaxMinPirice = dataTable.Clone();
			// The first row becomes the highest and the last the lowest. With a single sale line,
			// that line is imported twice and appears as both.
			for (i = 0; i < dataTable.Rows.Count; i++)
			{
				DataRow dataRow = dataTable.Rows[i];
				if (i == 0)
				{
					m_dtTableMaxMinPirice.ImportRow(dataRow);
					m_dtTableMaxMinPirice.Rows[0]["typename"] = "최고가";
					if (dataRow["basep"].ToString() != "0")
					{
						// percent holds the ratio price / base, not a value times 100: a price of
						// 1200 on a base of 1000 stores 1.2. A base of exactly "0" leaves the
						// column at its selected 0.
						m_dtTableMaxMinPirice.Rows[0]["percent"] = double.Parse(dataRow["price"].ToString()) / double.Parse(dataRow["basep"].ToString());
					}
				}
				if (i == dataTable.Rows.Count - 1)
				{
					m_dtTableMaxMinPirice.ImportRow(dataRow);
					m_dtTableMaxMinPirice.Rows[1]["typename"] = "최저가";
					if (dataRow["basep"].ToString() != "0")
					{
						m_dtTableMaxMinPirice.Rows[1]["percent"] = double.Parse(dataRow["price"].ToString()) / double.Parse(dataRow["basep"].ToString());
					}
				}
			}
			if (m_dtTableMaxMinPirice == null || m_dtTableMaxMinPirice.Rows.Count == 0)
			{
				base.Cursor = Cursors.Arrow;
				return;
			}
			dataGrid6.ItemsSource = m_dtTableMaxMinPirice;
		}
		base.Cursor = Cursors.Arrow;
	}

	/// <summary>
	/// Handles only left-button double clicks, and only when the navigation option is exactly
	/// "True"; it then opens the sale voucher of the row's midx.
	/// </summary>
	private void dataGrid6_MouseDoubleClick(object sender, MouseButtonEventArgs e)
	{
		if (e.ChangedButton != MouseButton.Left)
		{
			return;
		}
		DataRowView dataRowView = dataGrid6.SelectedItem as DataRowView;
		if (dataRowView == null)
		{
			return;
		}
		if (m_cfgForm.GetValue("더블클릭_화면이동" + m_BizType, "False") != "True")
		{
			return;
		}
		if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
		{
			SaleSaveUC saleSaveUC = GVar.MainWindow.GetPanelByTagName("SaleSaveUC_SALE", true) as SaleSaveUC;
			if (dataRowView["midx"].ToString() == string.Empty)
			{
				return;
			}
			if (saleSaveUC == null)
			{
				saleSaveUC = new SaleSaveUC(BizMode.SALE, int.Parse(dataRowView["midx"].ToString()));
				GVar.MainWindow.MdiChildShow(saleSaveUC, false, true);
			}
			else
			{
				saleSaveUC.RefreshDataTable(int.Parse(dataRowView["midx"].ToString()));
			}
			return;
		}
		SaleSaveUC2 saleSaveUC2 = GVar.MainWindow.GetPanelByTagName("SaleSaveUC2_SALE", false) as SaleSaveUC2;
		if (saleSaveUC2 == null)
		{
			saleSaveUC2 = new SaleSaveUC2(BizMode.SALE, int.Parse(dataRowView["midx"].ToString()));
			GVar.MainWindow.MdiChildShow(saleSaveUC2, false, true);
		}
		else
		{
			saleSaveUC2.RefreshDataTable(int.Parse(dataRowView["midx"].ToString()));
		}
	}

	/// <summary>
	/// Keeps only the rows where the price differs from the last kept price, in the table's
	/// existing order. Prices 100, 100, 120, 120, 100 keep the first, third and fifth rows. Since
	/// the comparison starts from 0, a leading row priced 0 is not kept.
	/// </summary>
	private DataTable OnlyChngView(DataTable dt)
	{
		DataTable changes = dt.Clone();
		changes.Clear();
		if (dt.Rows.Count > 0)
		{
			double lastPrice = 0.0;
			foreach (DataRow row in dt.Rows)
			{
				if (lastPrice != double.Parse(row["price"].ToString()))
				{
					lastPrice = double.Parse(row["price"].ToString());
					changes.Rows.Add(row.ItemArray);
				}
			}
		}
		return changes;
	}

	/// <summary>
	/// The unbound total column is sup_amt plus vat, formatted as text; for example 10000 and 1000
	/// give "11,000". The same handler repeats for grids 2, 3 and 9.
	/// </summary>
	private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
	{
		if (e.Column.FieldName == "total" && e.IsGetData)
		{
			e.Value = string.Format("{0:#,##0.#####}", Convert.ToDouble(e.GetListSourceFieldValue("sup_amt")) + Convert.ToDouble(e.GetListSourceFieldValue("vat")));
		}
	}

	private void dataGrid2_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
	{
		if (e.Column.FieldName == "total" && e.IsGetData)
		{
			e.Value = string.Format("{0:#,##0.#####}", Convert.ToDouble(e.GetListSourceFieldValue("sup_amt")) + Convert.ToDouble(e.GetListSourceFieldValue("vat")));
		}
	}

	private void dataGrid3_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
	{
		if (e.Column.FieldName == "total" && e.IsGetData)
		{
			e.Value = string.Format("{0:#,##0.#####}", Convert.ToDouble(e.GetListSourceFieldValue("sup_amt")) + Convert.ToDouble(e.GetListSourceFieldValue("vat")));
		}
	}

	/// <summary>
	/// Loads production records for the product in the date range and login office with positive
	/// quantity, newest first. With no rows, dataGrid7 stays unbound.
	/// </summary>
	private void Refresh_MakeList()
	{
		dataGrid7.ItemsSource = null;
		m_dtTableMakeList = null;
		string sql = string.Empty;
		DataTable dataTable = null;
		sql = "SELECT";
		sql += " m.dealdate, sh.name AS sname, l.name as line_name, m.qty_box, m.qty_bowl, m.qty_ea, m.qty, m.pcucost, m.pccost, m.badqty, m.recyleqty, m.price ";
		sql += " FROM makelist_m AS m";
		sql += " INNER JOIN makeline_m AS l ON m.line_code = l.code";
		sql = sql + " INNER JOIN product_d AS pd ON m.pcode = pd.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode;
		sql += " INNER JOIN storehouses AS sh ON m.scode=sh.code ";
		sql += " WHERE";
		sql += $" m.dealdate BETWEEN '{dtpDate.SelectedDate1:yyyy-MM-dd}' AND '{dtpDate.SelectedDate2:yyyy-MM-dd}'";
		sql = sql + " AND m.ocode = " + GVar.LoginUser.OfficeCode;
		sql += " AND m.qty > 0";
		sql = sql + " AND m.pcode = " + pcode;
		sql += " ORDER BY m.dealdate DESC";
		base.Cursor = Cursors.Wait;
		dataTable = GVar.Db.GetDataTable(sql);
		if (dataTable == null)
		{
			base.Cursor = Cursors.Arrow;
			return;
		}
		if (dataTable.Rows.Count > 0)
		{
			dataGrid7.ItemsSource = dataTable;
		}
		base.Cursor = Cursors.Arrow;
	}

	private void dataGrid7_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
	{
		dataGrid7.MjSaveLayout();
	}

	private void dataGrid7_MouseLeave(object sender, MouseEventArgs e)
	{
		dataGrid7.MjSaveLayout();
	}

	/// <summary>
	/// Acts only on left-button double clicks, and only when the navigation option is exactly
	/// "True".
	/// </summary>
	private void dataGrid7_MouseDoubleClick(object sender, MouseButtonEventArgs e)
	{
		if (e.ChangedButton != MouseButton.Left)
		{
			return;
		}
		DataRowView dataRowView = dataGrid7.SelectedItem as DataRowView;
		if (dataRowView == null)
		{
			return;
		}
		if (m_cfgForm.GetValue("더블클릭_화면이동" + m_BizType, "False") != "True")
		{
			return;
		}
		if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
		{
			SaleSaveUC saleSaveUC = GVar.MainWindow.GetPanelByTagName("SaleSaveUC_SALE", true) as SaleSaveUC;
			if (dataRowView["midx"].ToString() == string.Empty)
			{
				return;
			}
			if (saleSaveUC == null)
			{
				saleSaveUC = new SaleSaveUC(BizMode.SALE, int.Parse(dataRowView["midx"].ToString()));
				GVar.MainWindow.MdiChildShow(saleSaveUC, false, true);
			}
			else
			{
				saleSaveUC.RefreshDataTable(int.Parse(dataRowView["midx"].ToString()));
			}
			return;
		}
		SaleSaveUC2 saleSaveUC2 = GVar.MainWindow.GetPanelByTagName("SaleSaveUC2_SALE", false) as SaleSaveUC2;
		if (saleSaveUC2 == null)
		{
			saleSaveUC2 = new SaleSaveUC2(BizMode.SALE, int.Parse(dataRowView["midx"].ToString()));
			GVar.MainWindow.MdiChildShow(saleSaveUC2, false, true);
		}
		else
		{
			saleSaveUC2.RefreshDataTable(int.Parse(dataRowView["midx"].ToString()));
		}
	}

	/// <summary>
	/// Loads sale requests in the date range for the product and for any product linked to it as a
	/// set parent or child, newest first. With no rows, dataGrid8 stays unbound.
	/// </summary>
	private void Refresh_SaleRequestList()
	{
		dataGrid8.ItemsSource = null;
		m_dtTableSaleRequest = null;
		string sql = string.Empty;
		DataTable dataTable = null;
		sql = "SELECT";
		sql += " a.dealdate, c.comp_name, c.comp_alias, a.status, a.qty ";
		sql += " , order_name, receiver_name ";
		sql += " FROM sale_request AS a";
		sql += " INNER JOIN customers AS c ON a.ccode=c.code ";
		sql += " WHERE";
		sql += $" a.dealdate BETWEEN '{dtpDate.SelectedDate1:yyyy-MM-dd}' AND '{dtpDate.SelectedDate2:yyyy-MM-dd}'";
		sql = sql + " AND a.pcode IN (" + GetRelatedProductSetPcodes(pcode) + ")";
		// Requests with status 4 or 5 are excluded.
		sql += $" AND a.status NOT IN ({4}, {5})";
		sql += " ORDER BY a.dealdate DESC";
		base.Cursor = Cursors.Wait;
		dataTable = GVar.Db.GetDataTable(sql);
		if (dataTable == null)
		{
			base.Cursor = Cursors.Arrow;
			return;
		}
		if (dataTable.Rows.Count > 0)
		{
			dataGrid8.ItemsSource = dataTable;
		}
		base.Cursor = Cursors.Arrow;
	}

	/// <summary>
	/// Returns a comma list of the product code and every code linked to it through product_set in
	/// either direction; UNION removes duplicates. Product 10 with parent 50 and children 11 and
	/// 12, for example, gives "10,50,11,12". When the query returns no table or no rows, the list
	/// is just the product code.
	/// </summary>
	private string GetRelatedProductSetPcodes(int _pcode)
	{
		string sql = string.Empty;
		sql = sql + " SELECT " + _pcode + " AS pcode";
		sql = sql + " UNION SELECT parent_pcode FROM product_set WHERE child_pcode = " + _pcode;
		sql = sql + " UNION SELECT child_pcode FROM product_set WHERE parent_pcode = " + _pcode;
		DataTable dataTable = GVar.Db.GetDataTable(sql);
		List<string> pcodes = new List<string>();
		if (dataTable != null)
		{
			foreach (DataRow row in dataTable.Rows)
			{
				pcodes.Add(row["pcode"].ToString());
			}
		}
		if (pcodes.Count == 0)
		{
			pcodes.Add(_pcode.ToString());
		}
		return string.Join(",", pcodes);
	}

	private void dataGrid8_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
	{
		dataGrid8.MjSaveLayout();
	}

	private void dataGrid8_MouseLeave(object sender, MouseEventArgs e)
	{
		dataGrid8.MjSaveLayout();
	}

	/// <summary>
	/// Acts only on left-button double clicks, and only when the navigation option is exactly
	/// "True".
	/// </summary>
	private void dataGrid8_MouseDoubleClick(object sender, MouseButtonEventArgs e)
	{
		if (e.ChangedButton != MouseButton.Left)
		{
			return;
		}
		DataRowView dataRowView = dataGrid8.SelectedItem as DataRowView;
		if (dataRowView == null)
		{
			return;
		}
		if (m_cfgForm.GetValue("더블클릭_화면이동" + m_BizType, "False") != "True")
		{
			return;
		}
		if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
		{
			SaleSaveUC saleSaveUC = GVar.MainWindow.GetPanelByTagName("SaleSaveUC_SALE", true) as SaleSaveUC;
			if (dataRowView["midx"].ToString() == string.Empty)
			{
				return;
			}
			if (saleSaveUC == null)
			{
				saleSaveUC = new SaleSaveUC(BizMode.SALE, int.Parse(dataRowView["midx"].ToString()));
				GVar.MainWindow.MdiChildShow(saleSaveUC, false, true);
			}
			else
			{
				saleSaveUC.RefreshDataTable(int.Parse(dataRowView["midx"].ToString()));
			}
			return;
		}
		SaleSaveUC2 saleSaveUC2 = GVar.MainWindow.GetPanelByTagName("SaleSaveUC2_SALE", false) as SaleSaveUC2;
		if (saleSaveUC2 == null)
		{
			saleSaveUC2 = new SaleSaveUC2(BizMode.SALE, int.Parse(dataRowView["midx"].ToString()));
			GVar.MainWindow.MdiChildShow(saleSaveUC2, false, true);
		}
		else
		{
			saleSaveUC2.RefreshDataTable(int.Parse(dataRowView["midx"].ToString()));
		}
	}

	private void dataGrid9_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
	{
		dataGrid9.MjSaveLayout();
	}

	private void dataGrid9_MouseLeave(object sender, MouseEventArgs e)
	{
		dataGrid9.MjSaveLayout();
	}

	private void dataGrid9_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
	{
		if (e.Column.FieldName == "total" && e.IsGetData)
		{
			e.Value = string.Format("{0:#,##0.#####}", Convert.ToDouble(e.GetListSourceFieldValue("sup_amt")) + Convert.ToDouble(e.GetListSourceFieldValue("vat")));
		}
	}

	/// <summary>
	/// Unlike the other panels, this double click skips the navigation option and always opens the
	/// sale voucher of the row's midx.
	/// </summary>
	private void dataGrid9_MouseDoubleClick(object sender, MouseButtonEventArgs e)
	{
		if (!(dataGrid9.SelectedItem is DataRowView dataRowView))
		{
			return;
		}
		if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
		{
			SaleSaveUC saleSaveUC = GVar.MainWindow.GetPanelByTagName("SaleSaveUC_SALE", true) as SaleSaveUC;
			if (dataRowView["midx"].ToString() == string.Empty)
			{
				return;
			}
			if (saleSaveUC == null)
			{
				saleSaveUC = new SaleSaveUC(BizMode.SALE, int.Parse(dataRowView["midx"].ToString()));
				GVar.MainWindow.MdiChildShow(saleSaveUC, false, true);
			}
			else
			{
				saleSaveUC.RefreshDataTable(int.Parse(dataRowView["midx"].ToString()));
			}
			return;
		}
		SaleSaveUC2 saleSaveUC2 = GVar.MainWindow.GetPanelByTagName("SaleSaveUC2_SALE", false) as SaleSaveUC2;
		if (saleSaveUC2 == null)
		{
			saleSaveUC2 = new SaleSaveUC2(BizMode.SALE, int.Parse(dataRowView["midx"].ToString()));
			GVar.MainWindow.MdiChildShow(saleSaveUC2, false, true);
		}
		else
		{
			saleSaveUC2.RefreshDataTable(int.Parse(dataRowView["midx"].ToString()));
		}
	}

	/// <summary>
	/// Loads this customer's sales of products in the same category as the current product. It
	/// returns with an empty grid when either pcode or ccode is 0, after disposing the previous
	/// table.
	/// </summary>
	private void Refresh_SaleCategoryList()
	{
		if (m_dtTableCategory != null)
		{
			m_dtTableCategory.Dispose();
		}
		dataGrid9.ItemsSource = null;
		if (pcode == 0 || ccode == 0)
		{
			return;
		}
		string sql = GetSaleCategorySQL("sale_m", "sale_d", "sale_d_set");
		base.Cursor = Cursors.Wait;
		m_dtTableCategory = GVar.Db.GetDataTable(sql);
		if (m_dtTableCategory == null || m_dtTableCategory.Rows.Count == 0)
		{
			base.Cursor = Cursors.Arrow;
		}
		else
		{
			dataGrid9.ItemsSource = m_dtTableCategory;
			base.Cursor = Cursors.Arrow;
		}
	}

	/// <summary>
	/// Builds the category history query. It has the same column list and sort rules as select_SQL,
	/// but filters by customer instead of by product, and by the current product's prod_cate_code
	/// instead of its code.
	/// </summary>
	private string GetSaleCategorySQL(string mstTb, string detTb, string setTb)
	{
		cmbinnertradesort = int.Parse(m_cfgForm.GetValue("동일내거래정렬순서" + m_BizType, "1"));
		string sql = string.Empty;
		sql = " SELECT m.dealdate, d.price , d.qty, c.comp_name, c.comp_alias, m.ccode, p.name, p.norm, p.code2, p.code, p.code1, p.pce_bcode1";
		sql += ", m.midx";
		sql += ", d.seq";
		// Here the details column depends only on the flag; the UNION below also requires setTb to
		// be "sale_d_set", which the only caller always passes.
		if (bIncludeSetProdSaleHistory)
		{
			sql += ", '' AS details";
		}
		if (GVar.ConfigDB.AddonBoxPrice)
		{
			sql += ", d.box_price, d.box_qty, d.pce_qty";
		}
		sql += ", ct.const_name";
		sql += ", CASE WHEN c.vattype = 0 THEN '안함' WHEN c.vattype = 1 THEN '포함' WHEN c.vattype = 2 THEN '별도' WHEN c.vattype = 1 THEN '영세' END AS vattype";
		sql += ", d.sup_amt, d.vat";
		sql += ", d.percentprice";
		if (GVar.ConfigDB.AddonExpriation)
		{
			sql += ", d.expriation_date";
		}
		else
		{
			sql += ", '' as expriation_date";
		}
		if (GVar.ConfigDB.AddonLotManage)
		{
			sql += ", d.lot_code";
		}
		else
		{
			sql += ", '' as lot_code";
		}
		sql += " , c.telno, c.hpno ";
		sql += " , d.charge_code";
		sql += ", d.remarks";
		sql = sql + " FROM ((((" + mstTb + " AS m";
		sql = sql + " INNER JOIN " + detTb + " AS d ON m.midx = d.midx)";
		sql += " INNER JOIN customers AS c ON m.ccode = c.code)";
		// The derived table p holds every product whose prod_cate_code equals the current
		// product's, so the join keeps lines for any product in that category.
		sql += " INNER JOIN (SELECT a.* FROM product_m AS a";
		sql += " INNER JOIN(";
		sql += " SELECT a.code, a.prod_cate_code from product_m AS a";
		sql += " WHERE";
		sql = sql + " a.code = " + pcode;
		sql += " ) AS b ON a.prod_cate_code = b.prod_cate_code) AS p ON d.pcode = p.code";
		sql += " )";
		sql += " INNER JOIN constrt AS ct ON ct.code = d.gcode)";
		sql += " WHERE 1 = 1";
		sql = sql + " AND m.ccode = " + ccode;
		if (!bAllOfficeView)
		{
			sql = sql + " AND m.ocode = " + GVar.LoginUser.OfficeCode;
		}
		sql += $" AND m.dealdate BETWEEN '{dtpDate.SelectedDate1:yyyy-MM-dd}' AND '{dtpDate.SelectedDate2:yyyy-MM-dd}'";
		if (bIncludeSetProdSaleHistory && setTb == "sale_d_set")
		{
			// Adds set-component rows whose component is in the same category, priced from
			// product_d.saleprice for the deal's office, with details from the set product's name.
			sql += " UNION ALL";
			sql += " SELECT m.dealdate, pd.saleprice  AS price, s.qty, c.comp_name, c.comp_alias, m.ccode, p.name, p.norm, p.code2, p.code, p.code1, p.pce_bcode1";
			sql += ", m.midx";
			sql += ", d.seq";
			sql = sql + ", CONCAT(p.name, ' " + Properties.Resources.Str14140 + "') AS details";
			if (GVar.ConfigDB.AddonBoxPrice)
			{
				sql += ", d.box_price, d.box_qty, d.pce_qty";
			}
			sql += ", ct.const_name";
			sql += ", CASE WHEN c.vattype = 0 THEN '안함' WHEN c.vattype = 1 THEN '포함' WHEN c.vattype = 2 THEN '별도' WHEN c.vattype = 1 THEN '영세' END AS vattype";
			sql += ", d.sup_amt, d.vat";
			sql += ", d.percentprice";
			if (GVar.ConfigDB.AddonExpriation)
			{
				sql += ", d.expriation_date";
			}
			else
			{
				sql += ", '' as expriation_date";
			}
			if (GVar.ConfigDB.AddonLotManage)
			{
				sql += ", d.lot_code";
			}
			else
			{
				sql += ", '' as lot_code";
			}
			sql += " , c.telno, c.hpno ";
			sql += " , d.charge_code";
			sql += ", d.remarks";
			sql = sql + " FROM (((((((" + mstTb + " AS m";
			sql = sql + " INNER JOIN " + detTb + " AS d ON m.midx = d.midx)";
			sql = sql + " INNER JOIN " + setTb + " AS s ON m.midx = s.midx)";
			sql += " INNER JOIN product_d AS pd ON pd.pcode = s.pcode)";
			sql += " INNER JOIN (SELECT a.* FROM product_m AS a";
			sql += " INNER JOIN(";
			sql += " SELECT a.code, a.prod_cate_code from product_m AS a";
			sql += " WHERE";
			sql = sql + " a.code = " + pcode;
			sql += " ) AS b ON a.prod_cate_code = b.prod_cate_code) AS p2 ON pd.pcode = p2.code";
			sql += " )";
			sql += " INNER JOIN customers AS c ON m.ccode = c.code)";
			sql += " INNER JOIN product_m AS p ON d.pcode = p.code)";
			sql += " INNER JOIN constrt AS ct ON ct.code = d.gcode)";
			sql += " WHERE 1 = 1";
			sql = sql + " AND m.ccode = " + ccode;
			if (!bAllOfficeView)
			{
				sql = sql + " AND m.ocode = " + GVar.LoginUser.OfficeCode;
			}
			sql += $" AND m.dealdate BETWEEN '{dtpDate.SelectedDate1:yyyy-MM-dd}' AND '{dtpDate.SelectedDate2:yyyy-MM-dd}'";
			sql += " AND d.seq = s.seq";
			sql += " AND pd.ocode = m.ocode";
			sql += " ORDER BY dealdate desc ";
			if (cmbinnertradesort == 0)
			{
				sql += ", midx asc ,  seq asc ";
			}
			else
			{
				sql += ", midx desc , seq desc ";
			}
		}
		else
		{
			sql += " ORDER BY m.dealdate desc ";
			if (cmbinnertradesort == 0)
			{
				sql += ", d.midx asc ,  d.seq asc ";
			}
			else
			{
				sql += ", d.midx desc , d.seq desc ";
			}
		}
		if (searchLimitBox.IsChecked)
		{
			sql = GVar.Db.MakeSqlLimit(sql, searchLimitBox.GetIntValue());
		}
		return sql;
	}

	/// <summary>
	/// One panel's entry for RefreshPosition: its option key and default text, whether the
	/// price-info limit can hide it, its label and content elements, and the visibility worked out
	/// from these.
	/// </summary>
	private class GridDef
	{
		public string ConfigKey;

		public string Default;

		public bool CheckPriceLimit;

		public FrameworkElement Lbl;

		public FrameworkElement Pnl;

		/// <summary>
		/// Set by RefreshPosition after the option and the price-info limit are applied; it drives
		/// the column layout and the collapsing.
		/// </summary>
		public bool Visible;
	}
}
