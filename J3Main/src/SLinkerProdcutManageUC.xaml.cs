/*
 * Runs a WPF screen that maps local products to ShopLinker products and lists the products
 * registered on the malls. Setup happens in two handlers. The load handler builds the controls,
 * grids, dock heights, error table and price flags. The content-rendered handler checks ShopLinker
 * certification and view permission, fills the market combo and shows an empty product grid. Both
 * rely on m_cfgForm, which keeps each filter, panel height and combo choice between sessions.
 * Queries append a WHERE built from the filters to GetSqlSelect_SingleProd, and toolbar commands
 * dispatch on the selected tab. Mapping sends each selected row to ShopLinker as an insert or an
 * update, records the returned id in slinker_prod, collects failures in m_dtTable_Err and then
 * requeries the grid.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace J3Main {
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class SLinkerProdcutManageUC : J3Main.MdiChildCommon {
        #region Initialze

        #region [ Init members ]

        /// <summary>
        /// Product data object; in this class it serves only the delete path, where rows are
        /// removed by product code.
        /// </summary>
        private J3Main.DbObject.ProductTable            m_dbObject_Prod;
        /// <summary>
        /// Rows bound to dataGrid_SProd. Each query disposes and replaces it, and its primary key
        /// is code plus product_id.
        /// </summary>
        private System.Data.DataTable                   m_dtTable_Prod;
		/// <summary>
		/// Mall product list bound to dataGrid_MainProd. It is null when the last ShopLinker call
		/// failed, which is why txtShopCode_KeyDown checks it for null.
		/// </summary>
		private System.Data.DataTable                   m_dtTable_Shop;
        private MjWpfForms.FindSetupWindow              m_FindSetupWindow_P;
        private MjLib.IConfigManager					m_cfgForm;
		/// <summary>
		/// Grid layout configs: index 0 belongs to dataGrid_SProd and index 1 to dataGrid_MainProd.
		/// Each is keyed by the form config ID plus its own suffix.
		/// </summary>
		private MjLib.IConfigManager[]				    m_cfgGrids = new MjLib.IConfigManager[2];
        /// <summary>
        /// 1 when products map by code1 and 2 for any other mapping field. It is used as synctype
        /// when joining and writing slinker_prod, so mappings saved under one field do not show up
        /// under the other.
        /// </summary>
        private int                                     m_iSlinkerType;
        /// <summary>
        /// Last height of the product search panel as whole-pixel text, used to restore the panel
        /// when it docks or hides. It stays empty until dockFindSetting_Prod runs.
        /// </summary>
        private string                                  m_ProdH = string.Empty;
        private string                                  m_MainProdH = string.Empty;
        /// <summary>
        /// Name of the product row column whose value goes to ShopLinker as the partner product
        /// code and is used to look products up there.
        /// </summary>
        private string                                  m_ProdSyncField = string.Empty;
        /// <summary>
        /// Failures of one mapping run, one row per failed product. It is null until InitControls
        /// copies the empty template, and SLProdSycn clears it at the start of each run.
        /// </summary>
        private System.Data.DataTable                   m_dtTable_Err;
        /// <summary>
        /// Price flags read from config. 0 sends 0 for the market (base), sale or supply (buy)
        /// price; any other value sends the product's own price from the row.
        /// </summary>
        private int                                     m_iSyncBase;
        private int                                     m_iSyncSale;
        private int                                     m_iSyncBuy;
        #endregion

        #region < Sheet 관련>

        /// <summary>
        /// Creates the product data object, the form and grid configs and the search-setup window.
        /// Control setup is left to the Loaded and ContentRendered handlers.
        /// </summary>
        public SLinkerProdcutManageUC () {
			InitializeComponent();

            this.m_dbObject_Prod    = new J3Main.DbObject.ProductTable(GVar.Db);

            // The form config is loaded under the class name. Its ID then prefixes the two grid
            // config keys and the search-setup config key.
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            this.m_cfgGrids[0]      = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Prod");
			this.m_cfgGrids[1]		= GMod.GetUserGridConfig(m_cfgForm.GetID() + "_MProd");

			this.m_FindSetupWindow_P		= new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup_P", 1));
            // The error table stays null until InitControls runs, so no mapping error can be
            // recorded before the form has loaded.
            m_dtTable_Err = null;
		}
		/// <summary>
		/// loading 후에 초기 데이터를 조회/표시 한다.
		/// </summary>
		private void MdiChildCommon_ContentRendered(object sender, EventArgs e) {
            // Certification is attempted only when it is not already held, using the "샵링커연동코드"
            // config value. The state is read again after the attempt, and the screen closes if it
            // is still not certified.
            if (!J3Main.BaseClasses.ModShopLinker.GetShopLinkerCertYn()) {
                this.Cursor = Cursors.Wait;
                J3Main.BaseClasses.ModShopLinker.ShopLinkerCertYn(GVar.ConfigDB.GetValue("샵링커연동코드", ""), false);
                this.Cursor = Cursors.Arrow;
                if (!J3Main.BaseClasses.ModShopLinker.GetShopLinkerCertYn()) {
                    MessageBox.Show("샵링커 연결인증이 실패하였습니다.\n\n확인 후 다시 시도하여 주십시오", J3Main.Properties.Resources.Str01055);
                    this.Close();
                    return;
                }
            }
			// Permission is checked only after certification succeeds. If either check fails, the
			// screen closes before any ShopLinker list or product query runs.
			if(!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true, true)) { Close(); return; }

            // GetSqlSelect_SingleProd joins on m_iSlinkerType, which InitControls_SProd sets. The
            // empty first query therefore depends on the load handler having already run.
            SetMallTypeCombo();
            this.RefreshSheet_SingleProd_First();
		}

        /// <summary>
        /// 마켓코드 콤보박스 설정
        /// </summary>
        private void SetMallTypeCombo() {
            System.Data.DataTable dt = null;
            // Copy lets the sentinel row be inserted without changing the table that SLBasicCode
            // returned.
            dt = J3Main.BaseClasses.ModShopLinker.SLBasicCode("002", true).Copy();
            if (dt != null) {
                System.Data.DataRow dr = dt.NewRow();
                // Code -1 is the sentinel that RefreshSheet_MallProd turns into an empty mall
                // type, meaning no market filter.
                dr["code"] = "-1";
                dr["name"] = J3Main.Properties.Resources.Str00581;
                dt.Rows.InsertAt(dr, 0);
                this.cmbMallType.DisplayMemberPath = "name";
                this.cmbMallType.SelectedValuePath = "code";
                this.cmbMallType.ItemsSource = dt.DefaultView;
                // The saved choice is restored here. The first selection on an empty combo has no
                // removed items, so cmbMallType_SelectionChanged returns without saving or
                // querying.
                if (m_cfgForm.GetValue("cmbMallType", "-1") == "-1") {
                    this.cmbMallType.SelectedIndex = 0;
                } else {
                    this.cmbMallType.SelectedValue = m_cfgForm.GetValue("cmbMallType", "-1");
                }
            }
        }

        /// <summary>
        /// 화면 로딩시 컨트롤을 초기화한다. 실패하면 화면을 닫는다.
        /// </summary>
        private void MdiChildCommon_Loaded (object sender, RoutedEventArgs e) {
			// When InitControls reports failure, for example because LoadedCommon rejects the form
			// config, the screen closes instead of showing half-built controls.
			if(!this.InitControls()) { Close(); return; }
		}


		/// <summary>
		/// 설정정보를 저장한다.
		/// </summary>
		private void MdiChildCommon_Closing (object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e) {
            // Dock heights and hidden flags are written into m_cfgForm before ClosingCommon
            // receives it. The grids then save their own layouts, and the search-setup window is
            // closed with the screen.
            CloseDockSetting();
			this.ClosingCommon(this.m_cfgForm);
            this.dataGrid_SProd.MjSaveLayout();
            this.dataGrid_MainProd.MjSaveLayout();
            this.m_FindSetupWindow_P.Close();
        }

		/// <summary>
		/// 단축키(F3/F4/F5/F7/F8) 처리
		/// </summary>
		private void MdiChildCommon_PreviewKeyDown (object sender, System.Windows.Input.KeyEventArgs e) {
			// F3 edit, F4 delete, F5 query, F7 print and F8 Excel each fire only with no modifier
			// keys. They go through the toolbar buttons so that each command's own checks run. The
			// key is not marked handled.
			switch(e.Key) {
				case System.Windows.Input.Key.F3: { if(e.KeyboardDevice.Modifiers == ModifierKeys.None) { J3Main.Modules.ControlsUtil.PerformClick(this.btnEdit  ); } break; }
				case System.Windows.Input.Key.F4: { if(e.KeyboardDevice.Modifiers == ModifierKeys.None) { J3Main.Modules.ControlsUtil.PerformClick(this.btnDel   ); } break; }
				case System.Windows.Input.Key.F5: { if(e.KeyboardDevice.Modifiers == ModifierKeys.None) { J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery ); } break; }
                case System.Windows.Input.Key.F7: { if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { J3Main.Modules.ControlsUtil.PerformClick(this.btnPrint); } break; }
                case System.Windows.Input.Key.F8: { if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { J3Main.Modules.ControlsUtil.PerformClick(this.btnExcel); } break; }
            }
		}

		/// <summary>
		/// 폼에 컨트롤을 초기화 데이터 표시
		/// </summary>
		private bool InitControls() {
            // Returning false here makes the Loaded handler close the form.
            if (!LoadedCommon(this.m_cfgForm)) return false;

            //메인 컨트롤 초기화
            InitControls_Main();
            // Grids are set up after the controls because InitSpread_SProd reads m_ProdSyncField,
            // which InitControls_SProd assigns.
            InitSpread_Main();
            //검색조건 숨기기
            this.dockFindSetting();

            //에러테이블생성
            m_dtTable_Err = J3Main.BaseClasses.ModShopLinker.GetSLErrEmptyTable().Copy();

            // int.Parse throws on a non-numeric config value; a missing value falls back to "0",
            // which sends zero prices. SLProdSycn reads these flags again at every run.
            this.m_iSyncBase = int.Parse(GVar.ConfigDB.GetValue("샵링커상품_기준단가", "0"));
            this.m_iSyncSale = int.Parse(GVar.ConfigDB.GetValue("샵링커상품_매출단가", "0"));
            this.m_iSyncBuy = int.Parse(GVar.ConfigDB.GetValue("샵링커상품_매입단가", "0"));

           return true;
		}
        #endregion


        #region < ToolBar - 추가/삭제/수정/인쇄/EXCEEL >

        private void btnAdd_Click(object sender, RoutedEventArgs e) {
			//추가
			this.DataAddMain();
        }
		private void btnPrint_Click (object sender, RoutedEventArgs e) {
			//인쇄
			this.PrintMain();
        }
        private void btnExcel_Click (object sender, RoutedEventArgs e) {
			//엑셀
			this.ExcelMain();

        }
		private void btnQuery_Click(object sender, RoutedEventArgs e) {
			this.Cursor = System.Windows.Input.Cursors.Wait;
            // RefreshSheetMain queries only the list of the selected tab. The wait cursor covers
            // the database query or the ShopLinker call.
            this.RefreshSheetMain();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
		}

		private void btnEdit_Click (object sender, RoutedEventArgs e) {
			//수정
			this.DataEditMain();
        }
		private void btnDel_Click (object sender, RoutedEventArgs e) {
			//삭제
			this.DataDelMain();
		}

        #endregion

        #region < ToolBar - 종료 >
        private void btnClose_Click (object sender, RoutedEventArgs e) {
            this.Close();
        }

        #endregion
        #endregion


        #region < Controls SelectionChanged 관련>
        /// <summary>
        /// Heights are applied first and the auto-hide flags after. The default of "1" means both
        /// search panels start auto-hidden on first use.
        /// </summary>
        private void dockFindSetting () {
            this.dockFindSetting_Prod();
            this.dockFindSetting_MainProd();

            if(m_cfgForm.GetValue("lap_Prod_Hidden", "1") == "1") { this.lap_Prod.AutoHidden = true; } else { this.lap_Prod.AutoHidden = false; }
            if(m_cfgForm.GetValue("lap_MainProd_Hidden", "1") == "1") { this.lap_MainProd.AutoHidden = true; } else { this.lap_MainProd.AutoHidden = false; }
        }

        private void CloseDockSetting () {
            // ItemHeight is truncated to whole pixels, so the text can later be read back with
            // int.Parse. For example, 90.7 is stored as "90".
            this.m_cfgForm.SetValue("lap_Prod", ((int)this.lap_Prod.ItemHeight.Value).ToString());
            this.m_cfgForm.SetValue("lap_MainProd", ((int)this.lap_MainProd.ItemHeight.Value).ToString());
            if(this.lap_Prod.AutoHidden == true) { this.m_cfgForm.SetValue("lap_Prod_Hidden", "1"); } else { this.m_cfgForm.SetValue("lap_Prod_Hidden", "0"); }
            if(this.lap_MainProd.AutoHidden == true) { this.m_cfgForm.SetValue("lap_MainProd_Hidden", "1"); } else { this.m_cfgForm.SetValue("lap_MainProd_Hidden", "0"); }
        }

        private void dockFindSetting_Prod () {
            string sHeight = string.Empty;
            sHeight = this.m_cfgForm.GetValue("lap_Prod", "90");
            // The default height is 90 pixels. The text is kept in m_ProdH so the dock handlers
            // can restore it later.
            this.lap_Prod.ItemHeight = new System.Windows.GridLength(int.Parse(sHeight), GridUnitType.Pixel);
            this.m_ProdH = sHeight;
        }

        private void lap_Prod_SizeChanged (object sender, System.Windows.SizeChangedEventArgs e) {
            // Only height changes matter. While the panel is hidden its size is not recorded, so
            // the last docked height survives.
            if(e.HeightChanged == true) {
                //조회조건창이 최소화되지 않는 상태에서만 크기를 조절한다.
                if(this.lap_Prod.IsHidden == false) {
                    // The height is stored as text in whole pixels, so a fractional height such
                    // as 90.5 still parses when the panel is docked or hidden.
                    this.m_ProdH = ((int)e.NewSize.Height).ToString();
                }
            }
        }

        private void dockManager_Prod_DockItemStartDocking (object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e) {
            // When docking starts, the last remembered height is applied again. The check skips
            // the restore while no height has been stored yet.
            if(this.m_ProdH != "") {
                this.lap_Prod.ItemHeight = new System.Windows.GridLength(int.Parse(this.m_ProdH), GridUnitType.Pixel);
            }
        }

        private void dockManager_Prod_DockItemHidden (object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e) {
            // Hiding restores the same remembered height, so the panel returns at the size the
            // user last gave it.
            if(this.m_ProdH != "") {
                this.lap_Prod.ItemHeight = new System.Windows.GridLength(int.Parse(this.m_ProdH), GridUnitType.Pixel);
            }
        }

		/// <summary>
		/// Mirror of dockFindSetting_Prod for the mall product search panel, using the lap_MainProd
		/// key and m_MainProdH.
		/// </summary>
		private void dockFindSetting_MainProd () {
			string sHeight = string.Empty;
			sHeight = this.m_cfgForm.GetValue("lap_MainProd", "90");
			this.lap_MainProd.ItemHeight = new System.Windows.GridLength(int.Parse(sHeight), GridUnitType.Pixel);
			this.m_MainProdH = sHeight;
		}

		private void lap_MainProd_SizeChanged (object sender, System.Windows.SizeChangedEventArgs e) {
			if(e.HeightChanged == true) {
				//조회조건창이 최소화되지 않는 상태에서만 크기를 조절한다.
				if(this.lap_MainProd.IsHidden == false) {
					// Same whole-pixel truncation as the product panel, recorded only while the
					// panel is not hidden.
					this.m_MainProdH = ((int)e.NewSize.Height).ToString();
				}
			}
		}

		private void dockManager_MainProd_DockItemStartDocking (object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e) {
			// Restores the remembered mall panel height when docking starts, if one has been
			// stored.
			if(this.m_MainProdH != "") {
				this.lap_MainProd.ItemHeight = new System.Windows.GridLength(int.Parse(this.m_MainProdH), GridUnitType.Pixel);
			}
		}

		private void dockManager_MainProd_DockItemHidden (object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e) {
			// Restores the remembered mall panel height when the panel is hidden.
			if(this.m_MainProdH != "") {
				this.lap_MainProd.ItemHeight = new System.Windows.GridLength(int.Parse(this.m_MainProdH), GridUnitType.Pixel);
			}
		}

        #endregion


        #region < Controls 초기화 및 유효성 체크 >

        /// <summary>
		/// 폼에 컨트롤을 초기화 데이터 표시
		/// </summary>
		private void InitControls_Main () {
            // The product tab is set up before the mall tab. Only the product tab reads config
            // that later steps depend on.
            InitControls_SProd();
            InitControls_MallProd();
		}

        private void InitControls_SProd () {
            // The mapping field defaults to code1. Any other value, such as slinkercode, switches
            // the sync type to 2.
            this.m_ProdSyncField = GVar.ConfigDB.GetValue("샵링커매핑상품필드", "code1");
            if (this.m_ProdSyncField == "code1") { this.m_iSlinkerType = 1; } else { this.m_iSlinkerType = 2; }

            // The category list is limited to the business place in "샵링커관할사업장" (default 1), which
            // is the same value the product query filters on.
            J3Main.Modules.FillComboBoxUtil.Fill(this.cmbProduct_P, J3Main.DbObject.ProductCategoryTable.GetFillComboBoxData(true, int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"))), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, this.m_cfgForm.GetValue("cmbProduct_P", "-1"));
            J3Main.Modules.FillComboBoxUtil.Fill(this.cmbSaleStatus_P, J3Main.DbObject.ProductTable.GetFillSaleStatus(0), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, this.m_cfgForm.GetValue("cmbSaleStatus_P", "-1"));

            // The item keys 0, 1 and 2 match the index tests in RefreshSheet_SingleProd: all rows,
            // mapped rows only (non-empty product_id) and unmapped rows only.
            System.Collections.Generic.List<KeyValuePair<int, string>> lstData = new List<KeyValuePair<int, string>>();
            lstData.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str00428));
            lstData.Add(new KeyValuePair<int, string>(1, "매핑건만"));
            lstData.Add(new KeyValuePair<int, string>(2, "매핑안된건만"));
            this.cmbSycnYn_P.ItemsSource = lstData;
            // The filter is restored by position, because cmbSycnYn_P_SelectionChanged saves
            // SelectedIndex rather than a value.
            this.cmbSycnYn_P.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("cmbSycnYn_P", "0"));

            // The product finder allows one product at a time and shows box and set data.
            // RefreshSheet_SingleProd reads its Code as a single number.
            ProductFindWindow.Params prd = new ProductFindWindow.Params("");
            prd.IsAllowMultiSelect = false;
            prd.IsShowBoxData = true;
            prd.IsShowSetData = true;
            prd.IsMultiQtyView = false;
            this.fbProduct_P.Parms = prd;

            // The search fields use the aliases a (product_m) and s (slinker_prod) from
            // GetSqlSelect_SingleProd, so GetSQL output fits straight into its WHERE. The barcode
            // field matches exactly; the others use LIKE.
            this.m_FindSetupWindow_P.AddA("a.code1", J3Main.Properties.Resources.Str00081, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
            this.m_FindSetupWindow_P.AddA("a.code2", J3Main.Properties.Resources.Str00085, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
            this.m_FindSetupWindow_P.AddA("a.name", J3Main.Properties.Resources.Str00086, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
            this.m_FindSetupWindow_P.AddA("a.norm", J3Main.Properties.Resources.Str00083, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
            this.m_FindSetupWindow_P.AddA("a.pce_bcode1", J3Main.Properties.Resources.Str00082, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
            this.m_FindSetupWindow_P.AddA("s.product_id", "샵링커상품코드", MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
            this.m_FindSetupWindow_P.AddA("s.product_name", "샵링커상품명", MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
            this.m_FindSetupWindow_P.AddA("s.keyword", "샵링커상품약어", MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);

            // The search setup restores its saved settings and takes this screen's owner, so the
            // popup opens over the same main window.
            this.m_FindSetupWindow_P.LoadRecentSetting();
            this.m_FindSetupWindow_P.Owner = this.Owner;
        }

        private void InitControls_MallProd () {
            // The mall list date range starts at today.
            this.dtpDate_MainProd.ToDay();
        }

        #endregion


        #region < Sheet 초기화 및 유효성 체크 >

        /// <summary>
        /// UniSpread & Sheet 초기 셋팅
        /// </summary>
        private void InitSpread_Main () {
            InitSpread_SProd();
            InitSpread_MProd();
        }
			
		private void InitSpread_SProd () {
			// Grid 0 takes the layout config loaded in the constructor under the "_Prod" suffix.
			this.dataGrid_SProd.SetMjStyle(this.m_cfgGrids[0], this);

            // The local buy and sale prices and the ShopLinker supply and sale prices are shown
            // with the configured number of amount decimals.
            this.dataGrid_SProd.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            this.dataGrid_SProd.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            this.dataGrid_SProd.SetColumnTypeNumber("supply_price", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            this.dataGrid_SProd.SetColumnTypeNumber("sale_price", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);

            // The slinkercode column is shown only when products map by that column.
            if (this.m_ProdSyncField == "slinkercode") {
                this.colSp_slinkercode.Visible = true;
            } else {
                this.colSp_slinkercode.Visible = false;
            }

        }

		private void InitSpread_MProd () {
			// Grid 1 takes the "_MProd" layout config, and its three price columns use the same
			// decimal setting as grid 0.
			this.dataGrid_MainProd.SetMjStyle(this.m_cfgGrids[1], this);

			this.dataGrid_MainProd.SetColumnTypeNumber("sale_price", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
			this.dataGrid_MainProd.SetColumnTypeNumber("market_price", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
			this.dataGrid_MainProd.SetColumnTypeNumber("supply_price", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
		}

		private void myTabCtrl_SelectionChanged (object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            SetTabCtrlSize();
        }

        /// <summary>
        /// tabitem의 height 조절
        /// </summary>
        private void SetTabCtrlSize () {
            // The selected tab's header is raised to 50 and the others are set to 30. Index 2 is
            // the shop product tab; any other index leaves the heights as they are.
            switch (this.myTabCtrl.SelectedIndex) {
                case 0:
                    this.TabSingleProd.Height = 50;
                    this.TabMainProd.Height = 30;
                    this.TabShopProd.Height = 30;
                    break;
                case 1:
                    this.TabSingleProd.Height = 30;
                    this.TabMainProd.Height = 50;
                    this.TabShopProd.Height = 30;
                    break;
                case 2:
                    this.TabSingleProd.Height = 30;
                    this.TabMainProd.Height = 30;
                    this.TabShopProd.Height = 50;
                    break;
            }
        }

        /// <summary>
        /// 리턴키 누를시 상세팝업화면 표출
        /// </summary>
        private void dataGrid_SProd_PreviewKeyDown (object sender, System.Windows.Input.KeyEventArgs e) {
            // Enter on the product grid opens the edit dialog through the edit button. Marking the
            // key handled stops it from reaching the grid's own handling.
            if (e.Key == Key.Return) {
                J3Main.Modules.ControlsUtil.PerformClick(this.btnEdit);
                e.Handled = true;
            }
        }

        /// <summary>
        /// 더블클릭 상세팝업 화면 표출
        /// </summary>
        private void dataview_SProd_RowDoubleClick (object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e) {
            // Only left-button double clicks open the edit dialog.
            if (e.ChangedButton == MouseButton.Left) {
                J3Main.Modules.ControlsUtil.PerformClick(this.btnEdit);
            }
        }


		private void fbProduct_P_AfterFind (object sender, bool succ) {
            if(succ == true) {
                // After a successful product lookup, raising Click on btnQuery runs
                // btnQuery_Click, which queries the list of the current tab.
                this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }
        }

        private void cmbProduct_P_SelectionChanged (object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            // A selection with no removed items is the first fill of the combo, so nothing is
            // saved or queried then.
            if(e.RemovedItems.Count <= 0) return;

            if(this.cmbProduct_P.SelectedValue != null) {
                this.m_cfgForm.SetValue("cmbProduct_P", this.cmbProduct_P.SelectedValue.ToString());
            } else {
                // With no selected value, the previously saved category is written back unchanged.
                this.m_cfgForm.SetValue("cmbProduct_P", this.m_cfgForm.GetValue("cmbProduct_P", "-1"));
            }

            //조회버튼을 클릭하여 화면을 조회하도록 유도 한다.
            this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            // After the query, focus moves to the product grid so the keyboard shortcuts act on
            // the result.
            this.dataGrid_SProd.View.Focus();
        }
        /// <summary>
        /// fk 상품분류 팝업
        /// </summary>
        private void btnProduct_P_Click (object sender, RoutedEventArgs e) {
            // The category popup opens in search mode. A confirmed choice sets the combo's value
            // to the returned sub-code and then queries.
            ProductCategoryPopUpWindow Dlg = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            Dlg.Owner = this.Owner;
            bool? result = Dlg.ShowDialog();
            if(result == true) {
                // Setting SelectedValue can also raise cmbProduct_P_SelectionChanged, which saves
                // and queries the same way.
                this.cmbProduct_P.SelectedValue = Dlg.Code2_Sub_Result;
                if(this.cmbProduct_P.SelectedValue != null) {
                    this.m_cfgForm.SetValue("cmbProduct_P", this.cmbProduct_P.SelectedValue.ToString());
                } else {
                    this.m_cfgForm.SetValue("cmbProduct_P", this.m_cfgForm.GetValue("cmbProduct_P", "-1"));
                }
                //조회버튼을 클릭하여 화면을 조회하도록 유도 한다.
                this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                this.dataGrid_SProd.View.Focus();
            }
            Dlg = null;
        }

        private void txtFind_P_KeyDown (object sender, System.Windows.Input.KeyEventArgs e) {
            if(e.Key == Key.Return) {
                J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
                // When the search finds nothing, focus goes back to the search box so the user can
                // change the text.
                if(m_dtTable_Prod.Rows.Count == 0) this.txtFind_P.Focus();
            }
        }

        private void btnFindSetup_P_Click (object sender, RoutedEventArgs e) {
            // The search-field setup opens centred under its button. Its checked fields decide
            // which columns GetSQL searches.
            this.m_FindSetupWindow_P.ShowDialog(this.btnFindSetup_P, HorizontalAlignment.Center);
        }

        private void cmbSaleStatus_P_SelectionChanged (object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            // This also skips the call when the combo has no items, in addition to the first-fill
            // case.
            if(e.RemovedItems.Count <= 0 || this.cmbSaleStatus_P.Items.Count <= 0) return;

            if(this.cmbSaleStatus_P.SelectedValue != null) {
                this.m_cfgForm.SetValue("cmbSaleStatus_P", this.cmbSaleStatus_P.SelectedValue.ToString());
            } else {
                this.m_cfgForm.SetValue("cmbSaleStatus_P", this.m_cfgForm.GetValue("cmbSaleStatus_P", "-1"));
            }

            this.RefreshSheet_SingleProd();
        }

        private void cmbSycnYn_P_SelectionChanged (object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            if(e.RemovedItems.Count <= 0) return;
            
            // Saves the position (0, 1 or 2), which InitControls_SProd restores by index.
            this.m_cfgForm.SetValue("cmbSycnYn_P", this.cmbSycnYn_P.SelectedIndex.ToString());

            this.RefreshSheet_SingleProd();
        }

        #endregion


        #region < Sheet 조회조건 처리 >

		/// <summary>
		/// 조회
		/// </summary>
		private void RefreshSheetMain () {
            // Tab 0 queries local products, tab 1 queries ShopLinker mall products, and tab 2 has
            // no query here.
            switch (this.myTabCtrl.SelectedIndex) {
                case 0:
                    RefreshSheet_SingleProd();
                    break;
                case 1:
                    RefreshSheet_MallProd();
                    break;
            }
		}
        /// <summary>
        /// 화면 최초 오픈시 빈 조회결과로 그리드를 구성한다.
        /// </summary>
        private void RefreshSheet_SingleProd_First () {
            string sSql = "";
            sSql = GetSqlSelect_SingleProd();
            string sWhere = string.Empty;
            // No product has code -1, so this query returns the grid's full column set with no
            // rows.
            sWhere += " AND a.code = -1";
            // Substring(4) drops the leading " AND". For example, " AND a.code = -1" becomes "
            // WHERE a.code = -1".
            if(sWhere != string.Empty) { sSql += " WHERE" + sWhere.Substring(4); }
            if(m_dtTable_Prod != null) { m_dtTable_Prod.Dispose(); }
            m_dtTable_Prod = GVar.Db.GetDataTable(sSql, true, false);
            // Primary key columns may not hold nulls in a DataTable. The query returns product_id
            // through ifnull(...,'') so that unmapped products still fit this key.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Prod, new string[] { "code", "product_id" });
            this.dataGrid_SProd.ItemsSource = m_dtTable_Prod;
        }

		/// <summary>
		/// 상품 조회
		/// </summary>
		private void RefreshSheet_SingleProd () {
			string sSql = "";
			sSql = GetSqlSelect_SingleProd();
			string sWhere = string.Empty;
            // Rows are limited to the configured business place. This also fixes which price row
            // from product_d appears for each product.
            sWhere += string.Format(" AND b.ocode = {0}", int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1")));
            // Category codes match by prefix, so choosing "A1" adds c.code2 LIKE 'A1%', which
            // covers that category and all codes that extend it.
            if(this.cmbProduct_P.SelectedIndex > 0) { sWhere += " AND c.code2 LIKE '" + SqlStr(this.cmbProduct_P.SelectedValue) + "%'"; }
            // Product code 1 is always left out of this list.
            sWhere += " AND a.code <> 1";
            // A product chosen in the finder narrows the list to that single code.
            if(this.fbProduct_P.Code != string.Empty && int.Parse(this.fbProduct_P.Code) > 0) { sWhere += string.Format(" AND a.code = {0}", this.fbProduct_P.Code); }
            // Free text is searched only when at least one search field is checked. The fields are
            // ORed together inside one bracketed condition.
            if(this.txtFind_P.Text != string.Empty && this.m_FindSetupWindow_P.SelCount() > 0) { sWhere += " AND (" + this.m_FindSetupWindow_P.GetSQL(this.txtFind_P.Text, false, false) + ")"; }
            if(this.cmbSaleStatus_P.SelectedIndex > 0) { sWhere += string.Format(" AND s.sale_status = '{0}'", SqlStr(this.cmbSaleStatus_P.SelectedValue)); }

            // Index 1 keeps rows that have a ShopLinker product id and index 2 keeps rows without
            // one. IFNULL makes a missing slinker_prod row count as empty.
            if(this.cmbSycnYn_P.SelectedIndex == 1) {
                sWhere += " AND IFNULL(s.product_id,'') <> ''";
            } else if(this.cmbSycnYn_P.SelectedIndex == 2){
                sWhere += " AND IFNULL(s.product_id,'') = ''";
            }
            
			// Every filter adds a leading " AND", and the first one is cut so that WHERE begins
			// with a real condition.
			if(sWhere != string.Empty) { sSql += " WHERE" + sWhere.Substring(4); }
            sSql += " ORDER BY a.code";
            // The previous table is disposed before the new result replaces it as the grid source.
            if(m_dtTable_Prod != null) { m_dtTable_Prod.Dispose(); }
            m_dtTable_Prod = GVar.Db.GetDataTable(sSql, true, false);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Prod, new string[] { "code", "product_id" });
            this.dataGrid_SProd.ItemsSource = m_dtTable_Prod;
		}

		/// <summary>
		/// 상품 조회 쿼리
		/// </summary>
		private string GetSqlSelect_SingleProd () {
			string sSql = string.Empty;

			sSql = "SELECT";

			#region <기준의 상품정보>

			// Local product columns: code, the two codes, name, standard, category names, tax name
			// and the business place prices.
			sSql += " a.code, a.code1, a.code2,";
			sSql += " a.name AS pname, a.norm,";
			sSql += " c.name AS pclassnm1,";
			sSql += " e.name AS prod_cate_name2,";
			sSql += " f.name AS prod_cate_name3,";
			sSql += " h.name AS taxnm,";
			sSql += " b.buyprice, b.saleprice, b.baseprice,";
			sSql += " a.tax_yn as p_tax_yn,";
			#endregion


			#region <샵링커의 상품정보>
			// ShopLinker columns come from the optional slinker_prod row. Only product_id and the
			// two code names fall back to an empty string when no mapping exists.
			sSql += " ifnull(s.product_id,'') as product_id, s.product_name, s.keyword, s.sale_status, s.sale_price, s.supply_price, s.delivery_charge_type, s.tax_yn,";
            sSql += " ifnull(sc1.name,'') as sale_status_nm,";
            sSql += " ifnull(sc2.name,'') as tax_yn_nm,";
			#endregion
			// a.slinkercode is always selected, so the optional grid column and the slinkercode
			// mapping field both have data.
			sSql += " a.slinkercode";

			// The statement ends after the joins without a WHERE or ORDER BY. Each caller adds its
			// own.
			sSql += " FROM product_m AS a";
			sSql += " INNER JOIN product_d AS b ON a.code = b.pcode";
			sSql += " INNER JOIN product_category AS c ON a.prod_cate_code = c.code";
			sSql += " INNER JOIN product_category2 AS e ON a.prod_cate_code2 = e.code";
			sSql += " INNER JOIN product_category3 AS f ON a.prod_cate_code3 = f.code";
			// The tax name comes from the code dictionary category 4 through the translation table
			// and condition from GMod.
			sSql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS h ON a.tax_yn = h.code AND h.cate_code = 4" + GMod.GetTransWhr("h");
            // A LEFT JOIN keeps products that have no slinker_prod row for the current sync type.
            // Their ShopLinker columns come back null.
            sSql += " LEFT JOIN slinker_prod as s ON a.code = s.pcode AND s.synctype = " + this.m_iSlinkerType.ToString();
            // Display names for sale status come from slinker_code category 0, and those for tax
            // type come from category 2.
            sSql += " LEFT JOIN slinker_code as sc1 on sc1.cate_code = 0 and s.sale_status = sc1.code";
            sSql += " LEFT JOIN slinker_code as sc2 on sc2.cate_code = 2 and s.tax_yn = sc2.code ";

			return sSql;
		}

        /// <summary>
        /// SQL 문자열 값의 역슬래시와 따옴표를 이스케이프한다.
        /// </summary>
        private static string SqlStr (object _value) {
            // Null becomes an empty string. Backslashes are then doubled, and single quotes
            // doubled after that, so O'Neil\A turns into O''Neil\\A inside a quoted SQL literal.
            if (_value == null) return string.Empty;
            return _value.ToString().Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// 상품 리스트에서 1건 수정시 1건 조회
        /// </summary>
        private void RefreshSheet_SingleProdRow (string _sPCode, string _sSLCode, SaveMode _savemode) {
            string sSql = "";
            // Looks up one product in the configured business place by its code and ShopLinker
            // product id. _sPCode is inserted as a number without quoting.
            sSql = string.Format("{0} WHERE b.ocode = {1} and a.code = {2} and s.product_id = '{3}'", GetSqlSelect_SingleProd(), int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1")), _sPCode, SqlStr(_sSLCode));
            System.Data.DataRow dr = GVar.Db.GetDataRow(sSql);
            if (dr == null) return;
            // A fetched row overwrites the matching grid row only in edit mode. Add mode changes
            // nothing, and a missing row leaves the grid as it is.
            switch (_savemode) {
                case SaveMode.ADDNEW: {
                        break;
                    }
                case SaveMode.EDIT: {
                        GVar.Db.DataRowOverwrite(dr, m_dtTable_Prod);
                        break;
                    }
            }
        }

        /// <summary>
        /// saleinfo update시 갱신 할 로우의 조회컬럼을 리셋
        /// </summary>
        private void AddSLProdEmptyColumns () {
            // DataColumnCollection.Add throws when a column of the same name already exists. This
            // method therefore expects m_dtTable_Prod without these six columns.
            this.m_dtTable_Prod.Columns.Add(new System.Data.DataColumn("product_id", typeof(string)));
            this.m_dtTable_Prod.Columns.Add(new System.Data.DataColumn("product_name", typeof(string)));
            this.m_dtTable_Prod.Columns.Add(new System.Data.DataColumn("sale_status_nm", typeof(string)));
            this.m_dtTable_Prod.Columns.Add(new System.Data.DataColumn("tax_yn_nm", typeof(string)));
            this.m_dtTable_Prod.Columns.Add(new System.Data.DataColumn("supply_price", typeof(double)));
            this.m_dtTable_Prod.Columns.Add(new System.Data.DataColumn("sale_price", typeof(double)));

            // Each row makes one ShopLinker lookup by its mapping field value. Rows with no match
            // get empty text and zero prices.
            for (int i = 0; i < this.m_dtTable_Prod.Rows.Count; i++) {
                System.Data.DataRow dr = this.m_dtTable_Prod.Rows[i];
                System.Data.DataRow dr_sub = null;

                dr_sub = GetSLProdInfo(dr[this.m_ProdSyncField].ToString());
                if (dr_sub == null) {
                    dr["product_id"] = "";
                    dr["product_name"] = "";
                    dr["sale_status_nm"] = "";
                    dr["tax_yn_nm"] = "";
                    dr["supply_price"] = 0;
                    dr["sale_price"] = 0;
                } else {
                    dr["product_id"] = dr_sub["product_id"];
                    dr["product_name"] = dr_sub["product_name"];
                    dr["sale_status_nm"] = dr_sub["sale_status_nm"];
                    dr["tax_yn_nm"] = dr_sub["tax_yn_nm"];
                    dr["supply_price"] = dr_sub["supply_price"];
                    dr["sale_price"] = dr_sub["sale_price"];
                }
                // AcceptChanges keeps these filled-in values from counting as pending edits on the
                // row.
                dr.AcceptChanges();
            }
        }

        /// <summary>
        /// 상품코드로 마켓 상품정보객체 리턴
        /// </summary>
        private System.Data.DataRow GetSLProdInfo (string _sPcode) {
            System.Data.DataTable dt = null;
            System.Data.DataRow dr = null;
            // Only the partner code argument is filled. The first row found is returned, and null
            // means nothing was found.
            dt = J3Main.BaseClasses.ModShopLinker.SLProdSearch("", "", _sPcode);
            if (dt != null && dt.Rows.Count > 0) {
                dr = dt.Rows[0];
            }
            return dr;
        }

		/// <summary>
		/// 쇼핑몰 판매상품 조회
		/// </summary>
		private void RefreshSheet_MallProd () {
            string sRetMsg = string.Empty;
			string sFrom = string.Empty;
			string sTo = string.Empty;
            string sShopCode = string.Empty;
            string sMallType = string.Empty;

			// The picker's dashed dates are sent without dashes, so yyyy-MM-dd becomes yyyyMMdd.
			sFrom = this.dtpDate_MainProd.Text1.Replace("-", "");
			sTo = this.dtpDate_MainProd.Text2.Replace("-", "");
            sShopCode = this.txtShopCode.Text;
            // Sentinel -1 or no selection leaves the mall type empty, so no market filter is
            // applied.
            if (this.cmbMallType.ItemsSource != null && this.cmbMallType.SelectedValue != null && this.cmbMallType.SelectedValue.ToString() != "-1") { sMallType = this.cmbMallType.SelectedValue.ToString(); }

            if (this.m_dtTable_Shop != null) { this.m_dtTable_Shop.Dispose(); }
            // A null result means the call failed, and sRetMsg carries the text shown to the user.
            this.m_dtTable_Shop = J3Main.BaseClasses.ModShopLinker.SLMallProdList(sFrom, sTo, sShopCode, sMallType, false, out sRetMsg);
            // On failure the grid is unbound instead of keeping the previous list.
            if(this.m_dtTable_Shop == null) {
                MessageBox.Show(sRetMsg, J3Main.Properties.Resources.Str01055);
                this.dataGrid_MainProd.ItemsSource = null;
            } else {
                // Mall rows are keyed by mall_product_id.
                GVar.Db.CreateTablePrimaryKey(this.m_dtTable_Shop, new string[] { "mall_product_id" });
                this.dataGrid_MainProd.ItemsSource = this.m_dtTable_Shop;
                this.dataGrid_MainProd.View.Focus();
            }
		}

        #endregion


        #region < DATA Add Edit Refresh WorkingMothod J3 >

        /// <summary>
        /// 폼 기준의 추가
        /// </summary>
        private void DataAddMain () {
            // Adding works on the product tab only. The mall tab shows a not-supported notice with
            // contact numbers.
            switch (this.myTabCtrl.SelectedIndex) {
                case 0:
                    SingleProdDataAdd();
                    break;
                case 1:
                    MessageBox.Show("해당기능은 지원하지 않습니다.\n\n문의전화\n\n[판매사 고객센터] : 1500-0000\n[샵링커 고객센터] : 1544-4211", J3Main.Properties.Resources.Str01055);
                    break;
            }
        }

        /// <summary>
        /// 상품(단품) 추가
        /// </summary>
        private void SingleProdDataAdd () {
            // Opens the save window in add mode with argument 0, where the shop-product button
            // passes 1. The continue option lets several products be entered in one session.
            CallaVel.SLinkerProdcutSaveWindow Dlg = new CallaVel.SLinkerProdcutSaveWindow(SaveMode.ADDNEW, 0);
            Dlg.Owner = this.Owner;
            Dlg.IsShowContinue = true;
            // The grid is updated through SaveWindowHandler rather than through the dialog result,
            // which is not read.
            Dlg.CallerHandler = SaveWindowHandler;
            bool? result = Dlg.ShowDialog();
        }

        /// <summary>
        /// 코드입력창에서 저장후 핸들러
        /// </summary>
        private void SaveWindowHandler (string _code, SaveMode _saveMode) {
            // Passes the saved code and mode on so that only the affected row is fetched again.
            this.RefreshSheetRow_SingleProd(_code, _saveMode);
        }

        /// <summary>
        /// 폼 기준의 수정
        /// </summary>
        private void DataEditMain () {
            switch (this.myTabCtrl.SelectedIndex) {
                case 0:
                    ProdDataEdit_Main();
                    break;
                case 1:
                    MessageBox.Show("해당기능은 지원하지 않습니다.\n\n문의전화\n\n[판매사 고객센터] : 1500-0000\n[샵링커 고객센터] : 1544-4211", J3Main.Properties.Resources.Str01055);
                    break;
            }
        }

        /// <summary>
        /// 단품 수정
        /// </summary>
        private void ProdDataEdit_Main () {
            string sPcode = string.Empty;
            string sPcode1 = string.Empty;
            // Reads the product code and mapping field value from the focused row. No focused row
            // leaves the code empty, which shows the select-first message.
            GetRowKey_SingleProd(this.dataGrid_SProd.View.FocusedRowHandle, out sPcode, out sPcode1);
            if (string.IsNullOrEmpty(sPcode)) { MessageBox.Show(J3Main.Properties.Resources.MSG_EDIT_SELECT); return; }

            CallaVel.SLinkerProdcutSaveWindow Dlg = new CallaVel.SLinkerProdcutSaveWindow(SaveMode.EDIT, 0);
            // The window receives the product code and the mapping field value as two separate
            // fields.
            Dlg.m_sPCode = sPcode;
            Dlg.m_sPCode1 = sPcode1;
            Dlg.Owner = this.Owner;
            bool? result = Dlg.ShowDialog();
            // Only a confirmed dialog refetches the edited row. A cancel just returns focus to the
            // screen.
            if (result == true) {
                this.RefreshSheetRow_SingleProd(sPcode,SaveMode.EDIT);
            } else {
                this.Focus();
            }
        }

        #endregion


        #region < DATA Edit >

        /// <summary>
        /// 상품페이지 기준 상품 리스트 갱신
        /// </summary>
        private void RefreshSheetRow_SingleProd (string _code, SaveMode _savemode) {
            string sSql = string.Empty;
            // Fetches the product by code within the configured business place. _code is inserted
            // as a number without quoting.
            sSql = string.Format("{0} WHERE a.code = {1}" +
                                 " AND b.ocode = {2}", GetSqlSelect_SingleProd(), _code, GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));
            System.Data.DataRow dr = GVar.Db.GetDataRow(sSql);
            if (dr == null) { return; }
            switch (_savemode) {
                case SaveMode.ADDNEW: {
                        // ImportRow appends a copy of the fetched row at the end of the table,
                        // keeping its values.
                        this.m_dtTable_Prod.ImportRow(dr);
                        //추가하는 로우로 이동
                        this.dataGrid_SProd.SelectedItem = this.dataGrid_SProd.GetRowByListIndex(m_dtTable_Prod.Rows.Count - 1);
                        break;
                    }

                case SaveMode.EDIT: {
                        // In edit mode the fetched row replaces the matching row of
                        // m_dtTable_Prod.
                        GVar.Db.DataRowOverwrite(dr, m_dtTable_Prod);
                        break;
                    }
            }
        }

        private void RefreshSheetRow_Cust (string _code) {
        }

        /// <summary>
        /// 단품 그리드 GetRowKey
        /// </summary>
        private void GetRowKey_SingleProd (int _rowHandle, out string _sPcode, out string _sPcode1) {
            _sPcode = "";
            _sPcode1 = "";
            // A negative handle, such as no focused row, returns two empty strings.
            if (_rowHandle < 0) return;
            System.Data.DataRowView drv;
            drv = this.dataGrid_SProd.GetRow(_rowHandle) as System.Data.DataRowView;
            _sPcode = drv.Row["code"].ToString();
            // The second key is the value of whichever column m_ProdSyncField names, for example
            // code1.
            _sPcode1 = drv.Row[this.m_ProdSyncField].ToString();
        }

        #endregion


        #region < DATA Del J3>

        /// <summary>
        /// 폼 기준의 삭제
        /// </summary>
        private void DataDelMain () {
            // Deleting works on the product tab only; the other tabs do nothing.
            switch (this.myTabCtrl.SelectedIndex) {
                case 0:
                    CustDataDel_Main();
                    break;
            }
        }

        /// <summary>
        /// 상품 삭제
        /// </summary>
        private void CustDataDel_Main () {
            // Delete permission is checked before the selection, and the check shows its own
            // message on refusal.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.DEL, false, true, true)) { return; }
            // At least one selected grid row is required.
            if (this.dataGrid_SProd.SelectedItems.Count == 0) { MessageBox.Show("삭제할 회원을 선택하여 주십시오!"); return; }

            this.Cursor = Cursors.Wait;
            CustDataDel_Det();
            this.Cursor = Cursors.Arrow;
            this.dataGrid_SProd.View.Focus();
        }

        /// <summary>
        /// 상품 삭제 상세
        /// </summary>
        private bool CustDataDel_Det () {
            // Answering No ends the call with false before anything is deleted.
            if (MjLib.MsgBox.ShowYesNo(J3Main.Properties.Resources.MSG_DEL_YN, "회원 삭제") == MessageBoxResult.No) return false;

            bool bRet = true;
            string sCode = string.Empty;
            string sDelCodes = string.Empty;
            // The progress bar's total is the number of selected rows.
            double dTotal = double.Parse(this.dataGrid_SProd.SelectedItems.Count.ToString());
            MjWpfForms.ProgressDialog frm = new MjWpfForms.ProgressDialog();
            frm.Show(this.Owner, "회원삭제중...", dTotal);
            foreach (System.Data.DataRowView o in this.dataGrid_SProd.SelectedItems) {
                sCode = o.Row["code"].ToString();
                frm.Increase();
                // Products are deleted one at a time by code. The first failure stops the loop,
                // and products already deleted stay deleted.
                if (m_dbObject_Prod.DeleteRow(sCode) == false) {
                    this.Cursor = Cursors.Arrow;
                    frm.Close();
                    bRet = false;
                    break;
                }
                // Deleted codes build up as ",12,34". Substring(1).Split(',') later turns this
                // into {"12","34"}.
                sDelCodes += string.Format(",{0}", sCode);
            }
            frm.Close();
            // Grid rows are removed only after the loop over SelectedItems has ended, not while
            // the selection is being enumerated. This also covers a run that stopped early.
            if (sDelCodes != string.Empty) {
                // Bar밑 Grid에서 선택한 Row를 삭제한다.
                string[] aCodes = sDelCodes.Substring(1).Split(',');
                frm = new MjWpfForms.ProgressDialog();
                frm.Show(this.Owner, "회원삭제 그리드에 적용중..", double.Parse(aCodes.Length.ToString()));
                for (int i = 0; i < aCodes.Length; i++) {
                    frm.Increase();
                    // Each code that was deleted from the database is removed from m_dtTable_Prod.
                    GVar.Db.DataRowDelete(m_dtTable_Prod, aCodes[i]);
                }
                frm.Close();
            }
            // A success message appears only when every selected product was deleted.
            if (bRet) {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
                this.dataGrid_SProd.View.Focus();
            } else { return false; }
            return bRet;
        }
        #endregion

        #region DataPrint J3

        /// <summary>
        /// 폼 기준의 인쇄
        /// </summary>
        private void PrintMain () {
            switch (this.myTabCtrl.SelectedIndex) {
                case 0:
                    PrintCust();
                    break;
            }
        }

        /// <summary>
        /// 상품 인쇄
        /// </summary>
        private void PrintCust () {
            // Printing needs the "(GV)PrintYn" permission; without it an information message is
            // shown instead.
            if (!GVar.Auth.GetValue("(GV)PrintYn", J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true)) {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);
                return;
            }
            MjWpfControls.MjDataGridPrintContent pContent = new MjWpfControls.MjDataGridPrintContent();
            pContent.Header.Title = "쇼핑몰 회원 정보";
            // The product grid prints in landscape with a fixed title.
            pContent.IsLandscape = true; // 가로 인쇄로 설정
            this.dataGrid_SProd.PrintDialog(pContent, false, null, true);
        }
        #endregion

        #region < Excel Export >
        private void ExcelMain () {
            switch (this.myTabCtrl.SelectedIndex) {
                case 0:
                    // Only the product tab's grid is exported.
                    GMod.ExportToExcel(this.dataGrid_SProd);
                    break;
            }
        }
        #endregion

        #region << dockMangger 컨텍스트 내용 수정 >>
        private void dockManager_Prod_ShowingMenu (object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e) {
            DevExpress.Xpf.Docking.ItemContextMenu _Menu = e.Menu as DevExpress.Xpf.Docking.ItemContextMenu;
            // The context menus of both dock managers are adjusted the same way through
            // SetMenuState.
            SetMenuState(_Menu);
        }

        private void dockManager_MainProd_ShowingMenu (object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e) {
            DevExpress.Xpf.Docking.ItemContextMenu _Menu = e.Menu as DevExpress.Xpf.Docking.ItemContextMenu;
            SetMenuState(_Menu);
        }

        /// <summary>
        /// Expects at least four menu links. Links 0 and 2 must be BarCheckItemLink, because they
        /// are cast and relabelled. Links 1 and 3 are hidden.
        /// </summary>
        private void SetMenuState (DevExpress.Xpf.Docking.ItemContextMenu _Menu) {
            if (_Menu != null) {
                new DevExpress.Xpf.Bars.BarCheckItemLink();
                ((DevExpress.Xpf.Bars.BarCheckItemLink)_Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[0]).Item.Content = J3Main.Properties.Resources.Str03182;
                new DevExpress.Xpf.Bars.BarCheckItemLink();
                ((DevExpress.Xpf.Bars.BarCheckItemLink)_Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[2]).Item.Content = J3Main.Properties.Resources.Str04496;
                _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[1].IsVisible = false;
                _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[3].IsVisible = false;
            }
        }
        #endregion

        #region < Test(샵링커 인증관련) >

        private void btnTest1_Click (object sender, RoutedEventArgs e) {
            ShopLinkTest();
        }

        private void ShopLinkTest () {
            System.Data.DataTable dt = null;
            // Fills cmbTest from the same market code list as SetMallTypeCombo, with the -1
            // sentinel first, and always selects the sentinel.
            dt = J3Main.BaseClasses.ModShopLinker.SLBasicCode("002", true).Copy();
            if (dt != null) {
                System.Data.DataRow dr = dt.NewRow();
                dr["code"] = "-1";
                dr["name"] = J3Main.Properties.Resources.Str00581;
                dt.Rows.InsertAt(dr, 0);
                this.cmbTest.DisplayMemberPath = "name";
                this.cmbTest.SelectedValuePath = "code";
                this.cmbTest.ItemsSource = dt.DefaultView;
                this.cmbTest.SelectedIndex = 0;
            }
        }

        private void btnTest2_Click (object sender, RoutedEventArgs e) {
            ShopGroupList();
        }

        private void ShopGroupList () {
            // Nothing is sent while the sentinel is selected.
            if (this.cmbTest.SelectedValue.ToString() == "-1") { MessageBox.Show("쇼핑몰를 선택하시오", J3Main.Properties.Resources.Str01055); return; }

            System.Data.DataTable dt = null;
            // The group list returned for the chosen market is copied and given a -1 sentinel row
            // first. cmbTest2 uses group_name for display and group_id as its value.
            dt = J3Main.BaseClasses.ModShopLinker.SLGroupList(this.cmbTest.SelectedValue.ToString(), "sampleuser1", true).Copy();
            if (dt != null) {
                System.Data.DataRow dr = dt.NewRow();
                dr["group_id"] = "-1";
                dr["group_name"] = J3Main.Properties.Resources.Str00581;
                dt.Rows.InsertAt(dr, 0);
                this.cmbTest2.DisplayMemberPath = "group_name";
                this.cmbTest2.SelectedValuePath = "group_id";
                this.cmbTest2.ItemsSource = dt.DefaultView;
                this.cmbTest2.SelectedIndex = 0;
            }
        }

        private void btnTest3_Click (object sender, RoutedEventArgs e) {
            
        }

        private void ShopMallTransUpdateTest () {
            System.Data.DataRow dr = null;
            dr = J3Main.BaseClasses.ModShopLinker.SLProdSearch("", "", "000001_lite").Rows[0];
            J3Main.BaseClasses.ModShopLinker.SLProdRegUpdate("B614311901", "", "001", dr);
        }

        private void ShopMallTransTest () {
            System.Data.DataRow dr = null;
            dr = J3Main.BaseClasses.ModShopLinker.SLProdSearch("", "", "000001_lite").Rows[0];
            J3Main.BaseClasses.ModShopLinker.SLProdRegInsert("00000001", "APISHOP_0003", "sampleuser1", dr);
        }

        private void btnTest4_Click (object sender, RoutedEventArgs e) {
            CategoryList();
        }

        private void CategoryList () {
            // Asks ShopLinker for the category list of one market code.
            J3Main.BaseClasses.ModShopLinker.SLGetCategoryList("001");
        }
        private void ShopMallProdList () {
            string sRetMsg = string.Empty;
            string sFrom = string.Empty;
            string sTo = string.Empty;

            sFrom = this.dtpDate_P.Text1.Replace("-", "");
            sTo = this.dtpDate_P.Text2.Replace("-", "");

            if (this.fbProduct_P.Code != string.Empty && int.Parse(this.fbProduct_P.Code) > 0) { GVar.Db.ExecuteScalar("SELECT code1 FROM product_m WHERE code = " + this.fbProduct_P.Code); }

        }

        private void ShopMallProdUpdate () {
            string sRetMsg = string.Empty;
            string sFrom = string.Empty;
            string sTo = string.Empty;

            sFrom = this.dtpDate_P.Text1.Replace("-", "");
            sTo = this.dtpDate_P.Text2.Replace("-", "");

            if (this.fbProduct_P.Code != string.Empty && int.Parse(this.fbProduct_P.Code) > 0) { GVar.Db.ExecuteScalar("SELECT code1 FROM product_m WHERE code = " + this.fbProduct_P.Code); }

        }

        private void OpenMarketContinue () {
            J3Main.BaseClasses.ModShopLinker.SLOpenMarketContinue("A", "", "B614311901", "004", true);
        }

        #region << 주문리스트 조회 >>

        private void OrderList () {
            string sRetMsg = string.Empty;
            string sFrom = string.Empty;
            string sTo = string.Empty;

            sFrom = this.dtpDate_P.Text1.Replace("-", "");
            sTo = this.dtpDate_P.Text2.Replace("-", "");

            if (this.fbProduct_P.Code != string.Empty && int.Parse(this.fbProduct_P.Code) > 0) { GVar.Db.ExecuteScalar("SELECT code1 FROM product_m WHERE code = " + this.fbProduct_P.Code); }

        }

        private void OrderListDet () {
            J3Main.BaseClasses.ModShopLinker.SLOrderListDet("1550291764", "0340096832");
        }

        #endregion

        private void SLLinkDeliveryTest () {

        }

        private void SLDeliveryLinkageTest () {
            string sRetMsg = string.Empty;
            J3Main.BaseClasses.ModShopLinker.SLDeliveryLinkage(this.cmbTest.SelectedValue.ToString(), "sampleuser1", "sampleuser1", "0340096832");
        }

        private void SLOrderModify () {

        }

        #endregion
        #region < 매핑관련 이벤트 처리 >

        #region < 1단계 단품매핑 상품저장 클릭 >

        /// <summary>
        /// SLinker상품 매핑 처리
        /// </summary>
        private void btnSLProdSync_Click (object sender, RoutedEventArgs e) {
            // Mapping needs at least one selected product. The confirmation explains that unknown
            // products are registered and known ones updated.
            if (this.dataGrid_SProd.SelectedItems.Count == 0) { MessageBox.Show("매핑처리할 상품을 선택하여 주십시오.", J3Main.Properties.Resources.Str01055); return; }
            if (MjLib.MsgBox.ShowYesNo("정말 선택한 상품을 매핑처리 하시겠습니까?\n\n샵링커에 없는 상품일 경우에는 신규로 단품이 등록되며\n\n샵링커에 있는 상품일 경우에는 수정이 됩니다.", "매핑처리") == MessageBoxResult.No) { return; }
            this.Cursor = Cursors.Wait;
            // SLProdSycn covers the whole run under a wait cursor, including the progress dialog
            // and the result message.
            SLProdSycn();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 샵링커 단품상품을 선택한 단품정보를 활용하여 신규 등록 또는 수정한다.
        /// </summary>
        private void SLProdSycn () {
            // Runs SLProdSycn_Det for each selected row and counts successes. Every failure adds
            // one row to m_dtTable_Err, so 5 selected with 3 successes leaves 2 error rows.
            int iSucCnt;
            double dTotal = double.Parse(this.dataGrid_SProd.SelectedItems.Count.ToString());
            MjWpfForms.ProgressDialog frm = new MjWpfForms.ProgressDialog();
            frm.Show(this.Owner, "상품 샵링커 매핑작업중...", dTotal);

            // Clearing first means the error dialog lists only this run's failures.
            this.m_dtTable_Err.Clear();

            // The price flags are read again, so a config change made since the form loaded
            // applies to this run.
            this.m_iSyncBase = int.Parse(GVar.ConfigDB.GetValue("샵링커상품_기준단가", "0"));
            this.m_iSyncSale = int.Parse(GVar.ConfigDB.GetValue("샵링커상품_매출단가", "0"));
            this.m_iSyncBuy = int.Parse(GVar.ConfigDB.GetValue("샵링커상품_매입단가", "0"));

            iSucCnt = 0;
            foreach (System.Data.DataRowView o in this.dataGrid_SProd.SelectedItems) {
                System.Data.DataRow dr = o.Row;
                if (SLProdSycn_Det(dr)) { iSucCnt++; }
                frm.Increase();
            }
            frm.Close();
            // All rows succeeded: a plain message box. Some failed: the error dialog. Both of
            // these requery the grid. None succeeded: the error dialog only, with no requery.
            if (iSucCnt > 0) {
                if (dTotal == iSucCnt) {
                    MessageBox.Show("※ 총 " + dTotal.ToString() + "건 중 " + iSucCnt.ToString() + "건 전송성공", J3Main.Properties.Resources.Str01055);
                } else {
                    ShowErrDataTable("※ 총 " + dTotal.ToString() + "건 중 " + iSucCnt.ToString() + "건 전송성공");
                }
                this.RefreshSheet_SingleProd();
            } else {
                ShowErrDataTable("※ 총 " + dTotal.ToString() + "건 중 " + iSucCnt.ToString() + "건 전송성공");
            }
        }

        /// <summary>
        /// 선택한 단품을 샵링커에 등록 또는 수정하고 매핑정보를 저장한다.
        /// </summary>
        private bool SLProdSycn_Det (System.Data.DataRow _nRow) {
            // Registers or updates one local product in ShopLinker and then stores the mapping in
            // slinker_prod. The return value reflects only the ShopLinker call. The result of the
            // local slinker_prod write does not change it.
            bool bRet = true;
            bool bUpdateYn;
            System.Data.DataTable dtProd = null;
            System.Data.DataTable dtProdSearch = null;
            string sCode = string.Empty;
            string sPCode = string.Empty;
            string sSLCode = string.Empty;
            string sSql = string.Empty;
            string sTaxYn = string.Empty;
            double dCurQty = 0;

            sCode = _nRow["code"].ToString();
            sPCode = _nRow[this.m_ProdSyncField].ToString();
            sSLCode = _nRow["product_id"].ToString();

            // A product with an empty mapping field value cannot be matched in ShopLinker, so it
            // is reported and skipped.
            if (sPCode == "")
            {
                SetErrDataTable(_nRow, "매핑코드값이 공백입니다.");
                return false;
            }

            // Searches ShopLinker by the mapping value. No result (null or zero rows) means a new
            // registration. Exactly one row means an update of that product. More than one is
            // reported and skipped.
            dtProdSearch = J3Main.BaseClasses.ModShopLinker.SLProdSearch("", "", sPCode);
            if (dtProdSearch == null)
            {
                bUpdateYn = true;
            }
            else if (dtProdSearch.Rows.Count > 0)
            {
                // With several matches it is unclear which ShopLinker product to update, so the
                // row counts as a failure.
                if (dtProdSearch.Rows.Count > 1) { SetErrDataTable(_nRow, "매핑된 상품이 다중일경우에는 지원을 하지 않습니다."); return false; }
                bUpdateYn = false;
            }
            else
            {
                bUpdateYn = true;
            }

            // Current stock for the product in the configured business place is sent as the
            // quantity.
            dCurQty = J3Main.DbObject.StockCurrentTable.GetQty(GVar.Db, int.Parse(sCode.ToString()), int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1")), 1);
            string sRetvalue = string.Empty;
            // The request row is built on a copy of the empty ShopLinker product template, so it
            // has every column the insert and update calls read.
            dtProd = J3Main.BaseClasses.ModShopLinker.GetSLProdSerchEmptyTable().Copy();
            System.Data.DataRow nRow_Prod = dtProd.NewRow();
            // Despite its name, bUpdateYn is true on the new-registration path, and that path
            // calls SLProdInsert.
            if (bUpdateYn) {
                nRow_Prod["partner_product_id_t"] = sPCode;             //제휴사상품코드
                nRow_Prod["product_name"] = _nRow["pname"].ToString();  //상품명
                nRow_Prod["keyword"] = _nRow["pname"].ToString();       //상품명
                nRow_Prod["quantity"] = dCurQty;                        //재고수량
                // New products start with sale status "002" and price ratios of 0.
                nRow_Prod["sale_status"] = "002";                       //판매상태(사용)
                
                //샵링커 과세구분코드로 변경
                if(_nRow["p_tax_yn"].ToString() == "0") { sTaxYn = "002"; }     //과세
                else if(_nRow["p_tax_yn"].ToString() == "1") { sTaxYn = "001"; }    //면세
                else if (_nRow["p_tax_yn"].ToString() == "2") { sTaxYn = "005"; }    //영세
                // Local tax codes map as 0→"002", 1→"001" and 2→"005". Any other value leaves the
                // tax code empty.
                nRow_Prod["tax_yn"] = sTaxYn;                                       //과세구분코드

                nRow_Prod["market_price_p"] = 0;        //시중가비율
                nRow_Prod["sale_price_p"] = 0;          //판매가비율
                nRow_Prod["supply_price_p"] = 0;        //공급가비율

                //매출단가설정에 따라 매출단가를 사용할지 0으로 등록할지 결정한다. - 공급(매입)단가, 판매(매출)단가, 시중가(기준단가)
                if (this.m_iSyncBase == 0) {
                    // Each price follows its flag. A base flag of 0 sends 0, and any other value
                    // sends the row's baseprice as the market price.
                    nRow_Prod["market_price"] = 0;      //시중가
                } else {
                    nRow_Prod["market_price"] = GMod.ConvertToDouble(_nRow["baseprice"].ToString());        //기준단가를 시중가로
                }
                
                if(this.m_iSyncSale == 0) {
                    nRow_Prod["sale_price"] = 0;        //판매가
                } else {
                    nRow_Prod["sale_price"] = GMod.ConvertToDouble(_nRow["saleprice"].ToString());        //판매가
                }

                if(this.m_iSyncBuy == 0) {
                    nRow_Prod["supply_price"] = 0;      //공급가 (매입단가)
                } else {
                    nRow_Prod["supply_price"] = GMod.ConvertToDouble(_nRow["buyprice"].ToString());      //공급가
                }
            } else {
                // On update, the ShopLinker name, sale status and price ratios are kept. Prices
                // and tax type follow the local row and the flags.
                nRow_Prod["partner_product_id_t"] = sPCode;         //제휴사상품코드
                nRow_Prod["product_name"] = dtProdSearch.Rows[0]["product_name"].ToString();   //상품명
                // When the names differ, the keyword becomes the local name. For example, remote
                // "Pen A" with local "Pen B" sends keyword "Pen B". With equal names the remote
                // keyword is kept.
                if(dtProdSearch.Rows[0]["product_name"].ToString() != _nRow["pname"].ToString()) {
                    nRow_Prod["keyword"] = _nRow["pname"].ToString();       //상품명   
                } else {
                    nRow_Prod["keyword"] = dtProdSearch.Rows[0]["keyword"].ToString();       //상품명
                }
                nRow_Prod["quantity"] = dCurQty;                                //재고수량
                // The current ShopLinker sale status is sent back unchanged.
                nRow_Prod["sale_status"] = dtProdSearch.Rows[0]["sale_status"].ToString();      //판매상태(사용)
                nRow_Prod["market_price_p"] = GMod.ConvertToDouble(dtProdSearch.Rows[0]["market_price_p"].ToString());    //시중가비율
                nRow_Prod["sale_price_p"] = GMod.ConvertToDouble(dtProdSearch.Rows[0]["sale_price_p"].ToString());          //판매가비율
                nRow_Prod["supply_price_p"] = GMod.ConvertToDouble(dtProdSearch.Rows[0]["supply_price_p"].ToString());        //공급가비율

                //매출단가설정에 따라 매출단가를 사용할지 0으로 등록할지 결정한다. - 공급(매입)단가, 판매(매출)단가, 시중가(기준단가)
                if (this.m_iSyncBase == 0) {
                    nRow_Prod["market_price"] = 0;      //시중가
                } else {
                    nRow_Prod["market_price"] = GMod.ConvertToDouble(_nRow["baseprice"].ToString());        //기준단가를 시중가로
                }

                if (this.m_iSyncSale == 0) {
                    nRow_Prod["sale_price"] = 0;        //판매가
                } else {
                    nRow_Prod["sale_price"] = GMod.ConvertToDouble(_nRow["saleprice"].ToString());        //판매가
                }

                if (this.m_iSyncBuy == 0) {
                    nRow_Prod["supply_price"] = 0;      //공급가 (매입단가)
                } else {
                    nRow_Prod["supply_price"] = GMod.ConvertToDouble(_nRow["buyprice"].ToString());      //공급가
                }

                //샵링커 과세구분코드로 변경
                if (_nRow["p_tax_yn"].ToString() == "0") { sTaxYn = "002"; }     //과세
                else if (_nRow["p_tax_yn"].ToString() == "1") { sTaxYn = "001"; }    //면세
                else if (_nRow["p_tax_yn"].ToString() == "2") { sTaxYn = "005"; }    //영세
                nRow_Prod["tax_yn"] = sTaxYn;                             //과세구분코드
                // Delivery type, brand, model, model number, certification number and expiry date
                // are copied from the found product so the update keeps them.
                nRow_Prod["delivery_charge_type"] = dtProdSearch.Rows[0]["delivery_charge_type"].ToString();
                nRow_Prod["brand"] = dtProdSearch.Rows[0]["brand"].ToString();
                nRow_Prod["model"] = dtProdSearch.Rows[0]["model"].ToString();
                nRow_Prod["model_no"] = dtProdSearch.Rows[0]["model_no"].ToString();
                nRow_Prod["auth_no"] = dtProdSearch.Rows[0]["auth_no"].ToString();
                nRow_Prod["expirydate"] = dtProdSearch.Rows[0]["expirydate"].ToString();
            }

            // The row is added as the table's only row, and the insert and update calls receive
            // dtProd.Rows[0].
            dtProd.Rows.Add(nRow_Prod);

            if (bUpdateYn) {
                // On success, sRetvalue holds the ShopLinker product id, which becomes product_id
                // in slinker_prod.
                bRet = J3Main.BaseClasses.ModShopLinker.SLProdInsert(dtProd.Rows[0], false, out sRetvalue);
                if (bRet) {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    // The new mapping stores the local name as both name and keyword, status
                    // "002", an empty delivery type and the local sale and buy prices, whatever
                    // the flags sent.
                    sSql = string.Format("INSERT INTO  {0} (synctype, pcode, product_id, product_name, keyword, sale_status, sale_price,supply_price, delivery_charge_type, tax_yn, data_created, data_creator, data_updater) VALUES (", "slinker_prod");
                    sSql += " " + this.m_iSlinkerType.ToString();
                    sSql += ", " + sCode;
                    sSql += ", '" + SqlStr(sRetvalue) + "'";
                    sSql += ", '" + SqlStr(_nRow["pname"]) + "'";
                    sSql += ", '" + SqlStr(_nRow["pname"]) + "'";
                    sSql += ", '002'";
                    sSql += ", " + GMod.ConvertToDouble(_nRow["saleprice"].ToString()).ToString();
                    sSql += ", " + GMod.ConvertToDouble(_nRow["buyprice"].ToString()).ToString();
                    sSql += ", ''";
                    sSql += ", '" + sTaxYn + "'";
                    sSql += ", NOW()";
                    sSql += ", " + GVar.LoginUser.UserCode.ToString();
                    sSql += ", " + GVar.LoginUser.UserCode.ToString();
                    sSql += " )";
                    if (GVar.Db.ExecuteNonQuerySilent(sSql) > 0) {
                    }
                } else {
                    SetErrDataTable(_nRow, "샵링커 단품 등록시 오류가 발생하였습니다.");
                }
            } else {
                // The update's returned id decides whether a slinker_prod row with this product,
                // id and sync type already exists.
                bRet = J3Main.BaseClasses.ModShopLinker.SLProdUpdate(dtProd.Rows[0], false, out sRetvalue);
                if (bRet) {
                    //slinker_prod에 매핑정보가 등록되어 있는지 체크하여 있으면 update, 없으면 insert
                    if (GVar.Db.IsExistRow("slinker_prod", string.Format("pcode = {0} and product_id = '{1}' and synctype = {2}", sCode, SqlStr(sRetvalue), this.m_iSlinkerType)) == true) {
                        // The existing mapping row is refreshed from the values just sent.
                        System.Text.StringBuilder sb = new System.Text.StringBuilder();
                        sSql = string.Format("UPDATE slinker_prod SET ");
                        GVar.Db.UpdateAppendA(sb, "product_name", dtProd.Rows[0]["product_name"]);
                        GVar.Db.UpdateAppendA(sb, "keyword", dtProd.Rows[0]["keyword"]);
                        GVar.Db.UpdateAppendA(sb, "sale_status", dtProd.Rows[0]["sale_status"]);
                        // Sale and supply prices are written only when their flag equals 1. A flag
                        // of 0 leaves the stored prices unchanged.
                        if(this.m_iSyncSale == 1) { GVar.Db.UpdateAppendN(sb, "sale_price", dtProd.Rows[0]["sale_price"]); }
                        if(this.m_iSyncBuy == 1) { GVar.Db.UpdateAppendN(sb, "supply_price", dtProd.Rows[0]["supply_price"]); }
                        GVar.Db.UpdateAppendA(sb, "delivery_charge_type", dtProd.Rows[0]["delivery_charge_type"]);
                        GVar.Db.UpdateAppendA(sb, "tax_yn", dtProd.Rows[0]["tax_yn"]);
                        GVar.Db.UpdateAppendN(sb, "data_updater", GVar.LoginUser.UserCode);
                        // The WHERE uses the same product code, returned id and sync type as the
                        // existence check.
                        sb.AppendFormat(" WHERE pcode = '{0}' and product_id = '{1}' and synctype = {2}", sCode, SqlStr(sRetvalue), this.m_iSlinkerType);
                        sSql += sb.ToString();
                        if (GVar.Db.ExecuteNonQuerySilent(sSql) > 0) {
                        }
                    } else {
                        System.Text.StringBuilder sb = new System.Text.StringBuilder();
                        // A product that exists in ShopLinker but has no local mapping row gets
                        // one built from the values just sent.
                        sSql = string.Format("INSERT INTO  {0} (synctype, pcode, product_id, product_name, keyword, sale_status, sale_price,supply_price, delivery_charge_type, tax_yn, data_created, data_creator, data_updater) VALUES (", "slinker_prod");
                        sSql += " " + this.m_iSlinkerType.ToString();
                        sSql += ", " + sCode;
                        sSql += ", '" + SqlStr(sRetvalue) + "'";
                        sSql += ", '" + SqlStr(dtProd.Rows[0]["product_name"]) + "'";
                        sSql += ", '" + SqlStr(dtProd.Rows[0]["keyword"]) + "'";
                        sSql += ", '" + SqlStr(dtProd.Rows[0]["sale_status"]) + "'";
                        sSql += ", " + dtProd.Rows[0]["sale_price"]?.ToString();
                        sSql += ", " + dtProd.Rows[0]["supply_price"]?.ToString();
                        sSql += ", '" + SqlStr(dtProd.Rows[0]["delivery_charge_type"]) + "'";
                        sSql += ", '" + SqlStr(dtProd.Rows[0]["tax_yn"]) + "'";
                        sSql += ", NOW()";
                        sSql += ", " + GVar.LoginUser.UserCode.ToString();
                        sSql += ", " + GVar.LoginUser.UserCode.ToString();
                        sSql += " )";
                        if(GVar.Db.ExecuteNonQuerySilent(sSql) > 0) {
                        }
                    }
                } else {
                    SetErrDataTable(_nRow, "샵링커 단품 수정시 오류가 발생하였습니다.");
                }
            }
            // true when the ShopLinker call succeeded. Failures have already added their row to
            // m_dtTable_Err.
            return bRet;
        }

        #endregion

        #region <단품매핑 갱신버튼 클릭>

        /// <summary>
        /// SLinker상품 매핑정보 갱신
        /// </summary>
        private void btnProdSyncCheck_Click (object sender, RoutedEventArgs e) {
            // The grid must have loaded rows and at least one row must be selected. The three
            // checks show the same message.
            if (this.m_dtTable_Prod == null) { MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", J3Main.Properties.Resources.Str01055); return; }
            if (this.m_dtTable_Prod.Rows.Count == 0) { MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", J3Main.Properties.Resources.Str01055); return; }
            if (this.dataGrid_SProd.SelectedItems.Count == 0) { MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", J3Main.Properties.Resources.Str01055); return; }
            if (MjLib.MsgBox.ShowYesNo("정말 선택한 상품의 매핑정보를 갱신하겠습니까?\n\n샵링커 상품과 매핑정보가 다를경우 갱신하는 기능입니다.\n\n선택한 상품 수에 따라 처리시간이 다소 걸릴 수 있습니다.", "매핑갱신처리") == MessageBoxResult.No) { return; }

            // The whole check runs under a wait cursor. It can take a while, because each product
            // makes its own ShopLinker request.
            this.Cursor = Cursors.Wait;
            ProdSyncCheck();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 상품 코드명 서로틀릴 경우 샵링커 정보로 변경해준다.
        /// </summary>
        private void ProdSyncCheck () {
            // Each selected product's mapping value, code and mapping field name go to
            // ProdSyncCheckYn, which updates the mapping where it differs. Its result is not read.
            double dTotal = double.Parse(this.dataGrid_SProd.SelectedItems.Count.ToString());
            string sCode = string.Empty;
            string sSLCode = string.Empty;
            MjWpfForms.ProgressDialog frm = new MjWpfForms.ProgressDialog();
            frm.Show(this.Owner, "단품매핑갱신중...", dTotal);
            foreach(System.Data.DataRowView o in this.dataGrid_SProd.SelectedItems) {
                System.Data.DataRow dr = o.Row;
                sCode = dr["code"].ToString();
                string sSLPCode = dr[this.m_ProdSyncField].ToString();
                frm.Increase();
                J3Main.BaseClasses.ModShopLinker.ProdSyncCheckYn(sSLPCode, sCode, this.m_ProdSyncField);
            }
            frm.Close();

            // The grid is requeried afterwards, so the mapping columns show the checked state.
            this.RefreshSheet_SingleProd();
        }
        #endregion 

        #region < 2단계 샵 상품 등록(신규) 클릭 >

        private void btnInsertMainProd_Click (object sender, RoutedEventArgs e) {
            // Same save window as single-product add, but with argument 1. Saved rows come back
            // through SaveWindowHandler.
            CallaVel.SLinkerProdcutSaveWindow Dlg = new CallaVel.SLinkerProdcutSaveWindow(SaveMode.ADDNEW, 1);
            Dlg.Owner = this.Owner;
            Dlg.IsShowContinue = true;
            Dlg.CallerHandler = SaveWindowHandler;
            bool? result = Dlg.ShowDialog();
        }

        #endregion

        #region < 2단계 샵 매핑처리 도움말 >

        private void btnMainProdHelp_Click (object sender, RoutedEventArgs e) {
            // Explains that shop products are built from registered single products and are
            // managed afterwards in the ShopLinker admin pages.
            MjLib.MsgBox.ShowInformation("등록된 단품을 활용하여 각 쇼핑몰에서 사용할 상품을 등록하는 기능입니다.\n\n등록 후 해당 상품의 수정 또는 조회는 샵링커관리자 페이지에서\n\n확인이 가능합니다.", GMod.GetApplicationProductName());
        }
        #endregion

        #region <등록 된 상품리스트 에서 상세 클릭 >
        private void ButtonEditSettingsMall_DefaultButtonClick (object sender, RoutedEventArgs e) {
            // Queues CellButtonClick_Mall to run after this handler returns, instead of inside the
            // grid's button-click handling.
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick_Mall), new object[] { });
        }

        private void CellButtonClick_Mall () {
            // Nothing happens without a focused row.
            if (this.dataGrid_MainProd.View.FocusedRowHandle < 0) { return; }
            string sProductId = string.Empty;
            System.Data.DataRowView drv = this.dataGrid_MainProd.GetRow(this.dataGrid_MainProd.View.FocusedRowHandle) as System.Data.DataRowView;
            if (drv == null) { return; }
            // The row's mall_product_url is the address opened. An empty value shows a not-found
            // message instead.
            sProductId = drv.Row["mall_product_url"].ToString();
            if (sProductId == "") { MessageBox.Show("해당상품의 링크를 찾을수 없습니다.", J3Main.Properties.Resources.Str01055); return; }
            // Process.Start hands the address to the system to open.
            System.Diagnostics.Process.Start(sProductId);
        }
        #endregion

        #region < 마켓선택 콤보 선택 이벤트 >
        private void cmbMallType_SelectionChanged (object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            // Skips the first fill of the combo and any call while the combo is empty.
            if(e.RemovedItems.Count <= 0 || this.cmbMallType.Items.Count <= 0) return;

            if(this.cmbMallType.SelectedValue != null) {
                this.m_cfgForm.SetValue("cmbMallType", this.cmbMallType.SelectedValue.ToString());
            } else {
                this.m_cfgForm.SetValue("cmbMallType", this.m_cfgForm.GetValue("cmbMallType", "-1"));
            }

            // A market change reloads the mall list at once, whichever tab is selected.
            this.RefreshSheet_MallProd();
        }
        #endregion

        #region < 판매코드 리턴객체 입력 이벤트 >
        private void txtShopCode_KeyDown (object sender, System.Windows.Input.KeyEventArgs e) {
            if (e.Key == Key.Return) {
                J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
                // A failed or empty mall query keeps focus in the shop code box for another try.
                if (m_dtTable_Shop == null || m_dtTable_Shop.Rows.Count == 0) this.txtShopCode.Focus();
            }
        }
        #endregion
        #endregion


        #region < 표준에러 문구 처리 함수 >

        private void SetErrDataTable (System.Data.DataRow _nRow, string _sMsg) {
            System.Data.DataRow errRow = this.m_dtTable_Err.NewRow();
            // Errors are labelled with the product's code1 value, even when another column is the
            // mapping field.
            errRow["midx"] = _nRow["code1"].ToString();
            errRow["msg"] = _sMsg;
            this.m_dtTable_Err.Rows.Add(errRow);
        }

        private void ShowErrDataTable (string _sMsg) {
            // The dialog shows the collected error rows together with the summary line, such as "※
            // 총 5건 중 3건 전송성공".
            SLinkerErrDialog Dlg = new SLinkerErrDialog(1);
            Dlg.m_dtTable = this.m_dtTable_Err;
            Dlg.m_TotalMsg = _sMsg;
            Dlg.Owner = this.Owner;
            Dlg.ShowDialog();
        }
        #endregion

        #region < 샵링커 옵션 관리 > 
        private void btnOption_Click (object sender, RoutedEventArgs e) {
            // The option window edits settings through m_cfgForm. Its result is not acted on here,
            // and the mapping run reads its price flags from GVar.ConfigDB when it starts.
            SLinkerProdcutOptionWindow Dlg = new SLinkerProdcutOptionWindow(this.m_cfgForm);
            Dlg.Owner = this.Owner;
            bool? result = Dlg.ShowDialog();
            if(result == true) {
                
            }
            Dlg = null;
        }
        #endregion
    }
}
