/*
 * Manages production, pack and box-pack records in one MDI child form, with one tab and one grid
 * for each. Filter controls are turned into SQL text, and each result is loaded into a DataTable
 * keyed by midx and bound to its grid. Batch buttons turn selected production rows into pack rows,
 * group unboxed packs into boxes, move boxes to another storehouse, print lot barcodes, and cancel
 * packs or boxes. Each batch inserts new records through DbObject tables, then updates the linked
 * source rows with UPDATE statements and patches or requeries the grids. Grouping batches first
 * fill a work table (m_dtTable_SumPackPrc or m_dtTable_BoxPackPrc) and then insert one record per
 * group. Failures are gathered in m_dtTable_Err, and panel sizes, chosen categories and the
 * barcode option persist in the per-user m_cfgForm.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Data;
using DevExpress.XtraReports.UI;

namespace J3Main
{
    /// <summary>
    /// 생산/포장/박스포장 관리 사용자컨트롤
    /// </summary>
    [DesignTimeVisible(false)]
	public partial class MakePackManageUC : MdiChildCommon
	{
        /// <summary>
        /// Index 0 is Make, 1 Pack and 2 BoxPack grid layouts.
        /// </summary>
        private MjLib.IConfigManager[] m_cfgGrids = new MjLib.IConfigManager[3];        //그리드 환경 리스트
        /// <summary>
        /// Created once in the constructor and reused for the life of the form. InitControls_Make
        /// registers its searchable columns, RefreshSheet_Make asks it for the free-text search
        /// condition, and the Closing handler closes it.
        /// </summary>
        private MjWpfForms.FindSetupWindow m_FindSetupWindow_Make;  //생산내역 찾기설정 윈도우폼
        /// <summary>
        /// Per-user settings for this form. It holds panel heights, auto-hide flags, the remembered
        /// category of each tab and the pack-barcode option. Values are read during InitControls
        /// and written back either when a control changes or in the Closing handler.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm;

        #region 사용자 지정 멤버
        /// <summary>
        /// Last height, as whole-pixel text, that the Make search panel had while visible.
        /// SizeChanged updates it and the docking handlers reapply it. Empty means no height is
        /// known, and the handlers then do nothing.
        /// </summary>
        private string m_MakeH = string.Empty;                // 생산 DocLayoutPanel 현재 height
        /// <summary>
        /// Same role as m_MakeH, for the Pack tab search panel.
        /// </summary>
        private string m_PackH = string.Empty;                // 포장 DocLayoutPanel 현재 height
        /// <summary>
        /// Same role as m_MakeH, for the BoxPack tab search panel.
        /// </summary>
        private string m_BoxPackH = string.Empty;             // 박스포장 DocLayoutPanel 현재 height
        #endregion
        #region 데이터 테이블 필드
        /// <summary>
        /// Replaced on every Make query, with the previous table disposed first. It is null until
        /// the first query, which is why the action handlers test it before using the selection.
        /// </summary>
        private DataTable m_dtTable_Make = null;                // 생산 테이블
        /// <summary>
        /// Pack grid source. The box batches, the pack cancel and the box cancel update its rows in
        /// place, so it has to stay bound to dataGrid_Pack between queries.
        /// </summary>
        private DataTable m_dtTable_Pack = null;                // 포장 테이블
        /// <summary>
        /// BoxPack grid source. The box cancel removes rows from it and the stock move marks rows
        /// in it as moved.
        /// </summary>
        private DataTable m_dtTable_BoxPack = null;             // 박스포장 테이블
        #region 통합포장 테이블
        /// <summary>
        /// Grouping table for the combined pack batch. It is cleared at the start of each run and
        /// holds one row per group, with the summed remaining quantity and a comma list of source
        /// production midx values.
        /// </summary>
        private DataTable m_dtTable_SumPackPrc = null;          // 통합포장 대상 테이블
        /// <summary>
        /// Grouping table shared by the auto box batch and the combined box batch. It is cleared at
        /// the start of each run, and each row becomes one box record.
        /// </summary>
        private DataTable m_dtTable_BoxPackPrc = null;          // 박스포장 테이블
        #endregion
        /// <summary>
        /// Gets its schema in InitControls. SetErrDataTable adds key/message rows, and
        /// ShowErrDataTable hands the whole table to the error dialog.
        /// </summary>
        private DataTable m_dtTable_Err = null;
        #endregion
        #region 컨트롤 생성자 및 이벤트 정의
        /// <summary>
        /// Loads the form config first, because the three grid config keys and the find-setup
        /// config key are built from its ID. For example, the ID plus "_Make" names the production
        /// grid layout. No database rows are read here; the work tables and combos are set up later
        /// in InitControls.
        /// </summary>
        public MakePackManageUC()
        {
            InitializeComponent();
            
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrids[0] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Make");
            m_cfgGrids[1] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Pack");
            m_cfgGrids[2] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_BoxPack");
            m_FindSetupWindow_Make = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup_Make", 1));
            m_dtTable_Err = null;
        }
        /// <summary>
        /// Checks view-or-use permission once the content is rendered. Without it the form closes
        /// before the user can query or run any batch.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.VIEW_OR_USE)) { Close(); return; }
        }

        /// <summary>
        /// 컨텐츠 로드
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // A false result from InitControls, which comes only from LoadedCommon refusing,
            // closes the form before any control is filled.
            if (InitControls() == false) { Close(); }
        }

        /// <summary>
        /// 실제 창이 종료될 때 발생함
        /// </summary>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Writes the panel heights and auto-hide flags into m_cfgForm before ClosingCommon
            // receives that config. The three grid layouts are saved separately, and the
            // find-setup window this form created is closed with it.
            CloseDockSetting();
            ClosingCommon(m_cfgForm);
            dataGrid_Make.MjSaveLayout();
            dataGrid_Pack.MjSaveLayout();
            dataGrid_BoxPack.MjSaveLayout();
            m_FindSetupWindow_Make.Close();
        }

        /// <summary>
        /// 창에 키가 눌려졌을 때 발생함
        /// 미리보기 함수이기 때문에 커서가 컨텐츠에 있을 경우 호출되는 함수임
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MdiChildCommon_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only unmodified keys act: F5 runs the query for the current tab and F9 prints
            // barcodes. Both go through the buttons with PerformClick, so they follow the same
            // path as a mouse click. Because this is the preview event, the keys work while focus
            // is inside a grid or a text box.
            switch (e.Key)
            {
                case System.Windows.Input.Key.F5:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) { Modules.ControlsUtil.PerformClick(btnQuery); }
                    break;
                case System.Windows.Input.Key.F9: if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) { Modules.ControlsUtil.PerformClick(btnPrint_Barcode); } break;       //출력
            }
        }

        //컨트롤 초기화 함수
        private bool InitControls()
        {
            // LoadedCommon must accept the form config before anything else runs. Returning false
            // here makes the Loaded handler close the form.
            if (LoadedCommon(m_cfgForm) == false) { return false; }

            //사업장관련 필터 콤보 필드 설정
            Modules.FillComboBoxUtil.Fill(cmbOffice, DbObject.OfficesTable.GetFillComboBoxData(false), Modules.FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            // The storehouse filter starts with the login user's office storehouses, matching the
            // office combo's initial selection. cmbOffice_SelectionChanged reloads this list when
            // the office changes.
            Modules.FillComboBoxUtil.Fill(cmbStoreHouses, DbObject.StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), Modules.FillComboBoxUtil.TopItemType.ALL, null);
            //창고입고관련 필터 콤보 필드 설정
            Modules.FillComboBoxUtil.Fill(cmbStockOff_In, DbObject.OfficesTable.GetFillComboBoxData(false), Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            // cmbStockOff_In was just filled with no "all" item and with the user's office
            // preselected, so its SelectedValue is an int and the cast succeeds. The stock-in
            // storehouse list is then loaded for that office.
            Modules.FillComboBoxUtil.Fill(cmbStockHouse_In, DbObject.StoreHousesTable.GetFillComboBoxData((int)cmbStockOff_In.SelectedValue), Modules.FillComboBoxUtil.TopItemType.NONE, null);

            // The setting is stored as bool text; any value other than "False" turns the option
            // on.
            if (m_cfgForm.GetValue("chkPackWithBcode", false.ToString()) == false.ToString()) { chkPackWithBcode.IsChecked = false; } else { chkPackWithBcode.IsChecked = true; }

            // The order matters. The two work tables and all combos exist before the grids are
            // styled, and the stored panel heights are applied last. The error table is created
            // after these steps, and every batch that clears or fills m_dtTable_Err depends on it
            // having been set here.
            InitSumPackTable();
            InitBoxPackTable();
            InitControls_Main();
            InitSpread_Main();
            dockFindSetting();

            // Error rows are keyed by lot or product code and shown together after a batch.
            m_dtTable_Err = J3Main.BaseClasses.ModShopLinker.GetSLErrEmptyTable().Copy();

            return true;
        }



        /// <summary>
        /// 통합포장 대상 테이블 초기화 함수
        /// </summary>
        /// <returns></returns>
        private void InitSumPackTable()
        {
            // One row per group of product, office, storehouse and equipment. pcode and ocode are
            // int, while scode and equip_code are double, and the Select filter in
            // AddSumPackTable_Row compares all four as numbers. packqty holds the summed
            // remainder, and midx_temp holds the comma list of production midx values later used
            // in an IN clause.
            m_dtTable_SumPackPrc = new DataTable();

            DataColumn dataCol = null;

            dataCol = new DataColumn();
            dataCol.ColumnName = "pcode";
            dataCol.DataType = typeof(int);
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_SumPackPrc.Columns.Add(dataCol);

            dataCol = new DataColumn();
            dataCol.ColumnName = "ocode";
            dataCol.DataType = typeof(int);
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_SumPackPrc.Columns.Add(dataCol);

            dataCol = new DataColumn();
            dataCol.ColumnName = "scode";
            dataCol.DataType = typeof(double);
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_SumPackPrc.Columns.Add(dataCol);

            dataCol = new DataColumn();
            dataCol.ColumnName = "equip_code";
            dataCol.DataType = typeof(double);
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_SumPackPrc.Columns.Add(dataCol);

            dataCol = new DataColumn();
            dataCol.ColumnName = "packqty";
            dataCol.DataType = typeof(double);
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_SumPackPrc.Columns.Add(dataCol);

            dataCol = new DataColumn();
            dataCol.ColumnName = "midx_temp";
            dataCol.DataType = typeof(string);
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_SumPackPrc.Columns.Add(dataCol);
        }

        private void InitBoxPackTable()
        {
            // Shared by the auto box and combined box batches. packqty sums the quantities of the
            // packs in a group, and cst_pack_box_qty holds the box capacity, which is filled only
            // by the auto box grouping. midx_temp lists the pack midx values, and packsumqty
            // counts the packs.
            m_dtTable_BoxPackPrc = new DataTable();

            DataColumn dataCol = null;

            dataCol = new DataColumn();
            dataCol.ColumnName = "pcode";
            dataCol.DataType = typeof(int);
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_BoxPackPrc.Columns.Add(dataCol);

            dataCol = new DataColumn();
            dataCol.ColumnName = "packqty";
            dataCol.DataType = typeof(double);
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_BoxPackPrc.Columns.Add(dataCol);

            dataCol = new DataColumn();
            dataCol.ColumnName = "cst_pack_box_qty";
            dataCol.DataType = typeof(double);
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_BoxPackPrc.Columns.Add(dataCol);

            dataCol = new DataColumn();
            dataCol.ColumnName = "midx_temp";
            dataCol.DataType = typeof(string);
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_BoxPackPrc.Columns.Add(dataCol);

            dataCol = new DataColumn();
            dataCol.ColumnName = "packsumqty";
            dataCol.DataType = typeof(double);
            // packsumqty counts the packs in a group and starts from zero.
            dataCol.DefaultValue = 0;
            m_dtTable_BoxPackPrc.Columns.Add(dataCol);
        }

        /// <summary>
        /// 검색
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e) { RefreshSheetMain(); }

        /// <summary>
        /// 바코드 출력
        /// </summary>
        private void btnPrint_Barcode_Click(object sender, RoutedEventArgs e) { PrintBarcodeMain(); }

        /// <summary>
        /// 닫기
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e) { Close(); }
        #endregion
        #region 사용자 함수
        /// <summary>
        /// DockLayoutPanel 초기값 세팅
        /// </summary>
        private void dockFindSetting()
        {
            // Restores each panel's stored height first (default 90 px) and then its auto-hide
            // flag. A flag of "1", or no stored value, means hidden.
            dockFindSetting_Make();
            dockFindSetting_Pack();
            dockFindSetting_BoxPack();

            //검색창 자동 화면 설정
            if (m_cfgForm.GetValue("lap_Make_Hidden", "1") == "1") { lap_Make.AutoHidden = true; } else { lap_Make.AutoHidden = false; }
            if (m_cfgForm.GetValue("lap_Pack_Hidden", "1") == "1") { lap_Pack.AutoHidden = true; } else { lap_Pack.AutoHidden = false; }
            if (m_cfgForm.GetValue("lap_BoxPack_Hidden", "1") == "1") { lap_BoxPack.AutoHidden = true; } else { lap_BoxPack.AutoHidden = false; }
        }

        /// <summary>
        /// DockLayoutPanel 설정 저장
        /// </summary>
        private void CloseDockSetting()
        {
            // Heights are truncated to whole pixels so that dockFindSetting can read them back
            // with int.Parse. For example, 123.6 is stored as "123". Auto-hide is stored as "1" or
            // "0".
            m_cfgForm.SetValue("lap_Make", ((int)lap_Make.ItemHeight.Value).ToString());
            m_cfgForm.SetValue("lap_Pack", ((int)lap_Pack.ItemHeight.Value).ToString());
            m_cfgForm.SetValue("lap_BoxPack", ((int)lap_BoxPack.ItemHeight.Value).ToString());

            //검색창 자동 화면 설정
            if (lap_Make.AutoHidden) { m_cfgForm.SetValue("lap_Make_Hidden", "1"); } else { m_cfgForm.SetValue("lap_Make_Hidden", "0"); }
            if (lap_Pack.AutoHidden) { m_cfgForm.SetValue("lap_Pack_Hidden", "1"); } else { m_cfgForm.SetValue("lap_Pack_Hidden", "0"); }
            if (lap_BoxPack.AutoHidden) { m_cfgForm.SetValue("lap_BoxPack_Hidden", "1"); } else { m_cfgForm.SetValue("lap_BoxPack_Hidden", "0"); }
        }

        private void dockFindSetting_Make()
        {
            // Besides setting the panel height, this seeds m_MakeH, so the docking handlers have a
            // height to restore even before the first SizeChanged event.
            string sH = string.Empty;

            sH = m_cfgForm.GetValue("lap_Make", "90");
            // Stored heights are whole-pixel text, as int.Parse needs.
            lap_Make.ItemHeight = new GridLength(int.Parse(sH), GridUnitType.Pixel);
            m_MakeH = sH;
        }

        private void dockFindSetting_Pack()
        {
            string sH = string.Empty;

            sH = m_cfgForm.GetValue("lap_Pack", "90");
            lap_Pack.ItemHeight = new GridLength(int.Parse(sH), GridUnitType.Pixel);
            m_PackH = sH;
        }

        private void dockFindSetting_BoxPack()
        {
            string sH = string.Empty;

            sH = m_cfgForm.GetValue("lap_BoxPack", "90");
            lap_BoxPack.ItemHeight = new GridLength(int.Parse(sH), GridUnitType.Pixel);
            m_BoxPackH = sH;
        }

        /// <summary>
        /// Records the new height only while the panel is shown. Collapsing or hiding the panel
        /// therefore does not overwrite the remembered height; the docking handlers later reapply
        /// it.
        /// </summary>
        private void lap_Make_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                if (lap_Make.IsHidden == false)
                {
                    m_MakeH = ((int)e.NewSize.Height).ToString();
                }
            }
        }

        /// <summary>
        /// Dock 사이즈 변경 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dockManager_Make_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Restores the last visible height so docking or hiding does not reset the search
            // panel.
            if (m_MakeH != "") { lap_Make.ItemHeight = new GridLength(int.Parse(m_MakeH), GridUnitType.Pixel); }
        }

        /// <summary>
        /// Reapplies the remembered height when the panel is hidden, so it reopens at that height
        /// instead of a reset one.
        /// </summary>
        private void dockManager_Make_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            if (m_MakeH != "") { lap_Make.ItemHeight = new GridLength(int.Parse(m_MakeH), GridUnitType.Pixel); }
        }

        /// <summary>
        /// Same height tracking as lap_Make_SizeChanged, feeding m_PackH.
        /// </summary>
        private void lap_Pack_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                if (lap_Pack.IsHidden == false)
                {
                    m_PackH = ((int)e.NewSize.Height).ToString();
                }
            }
        }

        /// <summary>
        /// Dock 사이즈 변경 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dockManager_Pack_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            if (m_PackH != "") { lap_Pack.ItemHeight = new GridLength(int.Parse(m_PackH), GridUnitType.Pixel); }
        }

        /// <summary>
        /// Reapplies m_PackH when the Pack search panel is hidden.
        /// </summary>
        private void dockManager_Pack_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            if (m_PackH != "") { lap_Pack.ItemHeight = new GridLength(int.Parse(m_PackH), GridUnitType.Pixel); }
        }

        /// <summary>
        /// Same height tracking as lap_Make_SizeChanged, feeding m_BoxPackH.
        /// </summary>
        private void lap_BoxPack_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                if (lap_BoxPack.IsHidden == false)
                {
                    m_BoxPackH = ((int)e.NewSize.Height).ToString();
                }
            }
        }

        /// <summary>
        /// Dock 사이즈 변경 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dockManager_BoxPack_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            if (m_BoxPackH != "") { lap_BoxPack.ItemHeight = new GridLength(int.Parse(m_BoxPackH), GridUnitType.Pixel); }
        }

        /// <summary>
        /// Reapplies m_BoxPackH when the BoxPack search panel is hidden.
        /// </summary>
        private void dockManager_BoxPack_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            if (m_BoxPackH != "") { lap_BoxPack.ItemHeight = new GridLength(int.Parse(m_BoxPackH), GridUnitType.Pixel); }
        }

        /// <summary>
        /// 컨트롤 초기화 함수
        /// </summary>
        private void InitControls_Main()
        {
            // Sets up each tab's filter controls; each tab's product finder chooses its dialog
            // type separately from the same PC settings.
            InitControls_Make();
            InitControls_Pack();
            InitControls_BoxPack();
        }

        private void InitControls_Make()
        {
            dtpDate_Make.ToDay();

            // Chooses one of three product finder dialogs. The first PC setting wins when true;
            // otherwise the second setting chooses the full finder when false and the informal one
            // when true. Each stored value must be "True" or "False", because bool.Parse throws on
            // any other text. All three variants allow multi-select and hide the quantity column.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())) == true)
            {
                ProductDalvazoFindWindow.Params fbProdParms = new ProductDalvazoFindWindow.Params("");    // 초기값 세팅
                fbProdParms.IsAllowMultiSelect = true;            // 다중 품목검색 허용 유무
                fbProdParms.IsMultiQtyView = false;
                fbProduct_Make.Parms = fbProdParms;
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())) == false)
            {
                ProductFindWindow.Params fbProdParms = new ProductFindWindow.Params("");    // 초기값 세팅
                fbProdParms.IsAllowMultiSelect = true;              // 다중 품목검색 허용 유무
                fbProdParms.IsMultiQtyView = false;
                fbProduct_Make.Parms = fbProdParms;
            }
            else
            {
                ProductInformalFindWindow.Params fbProdParms = new ProductInformalFindWindow.Params("");    // 초기값 세팅
                fbProdParms.IsAllowMultiSelect = true;            // 다중 품목검색 허용 유무
                fbProdParms.IsMultiQtyView = false;
                fbProduct_Make.Parms = fbProdParms;
            }

            #region 품목분류 콤보필드 설정
            // The category list is loaded for the office code stored in a DB setting (default
            // "1"), which must parse as an int. The category last chosen on this tab, default
            // "-1", is then preselected from m_cfgForm.
            Modules.FillComboBoxUtil.Fill(cmbProduct_Make,
                                            DbObject.ProductCategoryTable.GetFillComboBoxData(
                                                                                                
                                                                                                 _iOcode: int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"))
                                                                                             )
                                            , Modules.FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct_Make", "-1"));
            #endregion

            #region 찾기설정 창 초기화
            // Registers the searchable columns with their operators: the two code columns match
            // exactly, while name and norm use LIKE. LoadRecentSetting restores which of them the
            // user had ticked. SelCount, checked in RefreshSheet_Make, counts those ticked columns
            // before the search text is used.
            m_FindSetupWindow_Make.AddA("p.code1", J3Main.Properties.Resources.Str00081, MjWpfForms.FindSetupWindow.OperatorType.EQUAL);
            m_FindSetupWindow_Make.AddA("p.code2", J3Main.Properties.Resources.Str00085, MjWpfForms.FindSetupWindow.OperatorType.EQUAL);
            m_FindSetupWindow_Make.AddA("p.name", J3Main.Properties.Resources.Str00086, MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_Make.AddA("p.norm", J3Main.Properties.Resources.Str00083, MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_Make.LoadRecentSetting();
            m_FindSetupWindow_Make.Owner = Owner;
            #endregion

            // The pack place and employee combos have no "all" item. Their selected values are
            // written into every pack row that the auto pack and combined pack batches insert.
            Modules.FillComboBoxUtil.Fill(cmbPackPlace, DbObject.MakePackPlaceCategoryTable.GetFillComboBoxData(), Modules.FillComboBoxUtil.TopItemType.NONE, null);
            Modules.FillComboBoxUtil.Fill(cmbPackEmployees, DbObject.MakePackEmployeesCategoryTable.GetFillComboBoxData(), Modules.FillComboBoxUtil.TopItemType.NONE, null);
        }

        private void InitControls_Pack()
        {
            // The box date picker belongs to the Pack tab controls. Its DateTime becomes
            // boxpackdate in every box the box batches insert.
            dtpBoxPackDate.ToDay();
            dtpDate_Pack.ToDay();

            #region 품목분류 콤보필드 설정
            // Same category list and remembered-value setup as the Make tab, kept under the key
            // "cmbProduct_Pack".
            Modules.FillComboBoxUtil.Fill(cmbProduct_Pack,
                                            DbObject.ProductCategoryTable.GetFillComboBoxData(
                                                                                                
                                                                                                 _iOcode: int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"))
                                                                                             )
                                            , Modules.FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct_Pack", "-1"));
            #endregion

            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())) == true)
            {
                ProductDalvazoFindWindow.Params fbProdParms = new ProductDalvazoFindWindow.Params("");    // 초기값 세팅
                fbProdParms.IsAllowMultiSelect = true;            // 다중 품목검색 허용 유무
                fbProdParms.IsMultiQtyView = false;
                fbProduct_Pack.Parms = fbProdParms;
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())) == false)
            {
                ProductFindWindow.Params fbProdParms = new ProductFindWindow.Params("");    // 초기값 세팅
                fbProdParms.IsAllowMultiSelect = true;              // 다중 품목검색 허용 유무
                fbProdParms.IsMultiQtyView = false;
                fbProduct_Pack.Parms = fbProdParms;
            }
            else
            {
                ProductInformalFindWindow.Params fbProdParms = new ProductInformalFindWindow.Params("");    // 초기값 세팅
                fbProdParms.IsAllowMultiSelect = true;            // 다중 품목검색 허용 유무
                fbProdParms.IsMultiQtyView = false;
                fbProduct_Pack.Parms = fbProdParms;
            }

            // Box place and employee combos supply boxpackplace and boxpackemp to the auto,
            // individual and combined box inserts.
            Modules.FillComboBoxUtil.Fill(cmbBoxPackPlace, DbObject.MakePackPlaceCategoryTable.GetFillComboBoxData(), Modules.FillComboBoxUtil.TopItemType.NONE, null);
            Modules.FillComboBoxUtil.Fill(cmbBoxPackEmployees, DbObject.MakePackEmployeesCategoryTable.GetFillComboBoxData(), Modules.FillComboBoxUtil.TopItemType.NONE, null);
        }

        private void InitControls_BoxPack()
        {
            dtpDate_BoxPack.ToDay();

            #region 품목분류 콤보필드 설정
            // Same category list setup for the BoxPack tab, remembered under the key
            // "cmbProduct_BoxPack".
            Modules.FillComboBoxUtil.Fill(cmbProduct_BoxPack,
                                            DbObject.ProductCategoryTable.GetFillComboBoxData(
                                                                                                
                                                                                                 _iOcode: int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"))
                                                                                             )
                                            , Modules.FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct_BoxPack", "-1"));
            #endregion

            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())) == true)
            {
                ProductDalvazoFindWindow.Params fbProdParms = new ProductDalvazoFindWindow.Params("");    // 초기값 세팅
                fbProdParms.IsAllowMultiSelect = true;            // 다중 품목검색 허용 유무
                fbProdParms.IsMultiQtyView = false;
                fbProduct_BoxPack.Parms = fbProdParms;
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())) == false)
            {
                ProductFindWindow.Params fbProdParms = new ProductFindWindow.Params("");    // 초기값 세팅
                fbProdParms.IsAllowMultiSelect = true;              // 다중 품목검색 허용 유무
                fbProdParms.IsMultiQtyView = false;
                fbProduct_BoxPack.Parms = fbProdParms;
            }
            else
            {
                ProductInformalFindWindow.Params fbProdParms = new ProductInformalFindWindow.Params("");    // 초기값 세팅
                fbProdParms.IsAllowMultiSelect = true;            // 다중 품목검색 허용 유무
                fbProdParms.IsMultiQtyView = false;
                fbProduct_BoxPack.Parms = fbProdParms;
            }
        }

        /// <summary>
        /// Spread 초기화 함수
        /// </summary>
        private void InitSpread_Main()
        {
            InitSpread_Make();
            InitSpread_Pack();
            InitSpread_BoxPack();
        }

        private void InitSpread_Make()
        {
            // SetMjStyle applies the saved layout from m_cfgGrids[0]. The three quantity columns
            // then show the number of decimals configured in the database.
            dataGrid_Make.SetMjStyle(m_cfgGrids[0], this);
            dataGrid_Make.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_Make.SetColumnTypeNumber("pack_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_Make.SetColumnTypeNumber("sum_pack_qty", GVar.ConfigDB.OptQtyDecNum);
        }

        private void InitSpread_Pack()
        {
            dataGrid_Pack.SetMjStyle(m_cfgGrids[1], this);
            // Pack grid layout from m_cfgGrids[1]; only packqty gets the quantity number format.
            dataGrid_Pack.SetColumnTypeNumber("packqty", GVar.ConfigDB.OptQtyDecNum);
        }

        private void InitSpread_BoxPack()
        {
            // BoxPack grid layout from m_cfgGrids[2]. The unbound sum_boxpackqty column is
            // formatted like the stored quantities.
            dataGrid_BoxPack.SetMjStyle(m_cfgGrids[2], this);
            dataGrid_BoxPack.SetColumnTypeNumber("boxpackqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_BoxPack.SetColumnTypeNumber("sum_boxpackqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_BoxPack.SetColumnTypeNumber("packsumqty", GVar.ConfigDB.OptQtyDecNum);
        }

        /// <summary>
        /// Tab Control SelectionChanged 이벤트 함수
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void myTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Resizes the tab headers each time the selected tab changes.
            SetTabCtrlSize();
        }

        /// <summary>
        /// TabControl Header 크기 조정,,
        ///         //지우지 말아라..
        /// </summary>
        private void SetTabCtrlSize()
        {
            // The selected tab header grows to 50 and the other two shrink to 30. The pack-barcode
            // checkbox is visible only on the box tab, the only place PrintBarcodeBoxPack reads
            // it. Any other index leaves the headers as they are.
            switch (myTabCtrl.SelectedIndex)
            {
                case 0:  //생산내역

                    TabMake.Height = 50;
                    TabPack.Height = 30;
                    TabBoxPack.Height = 30;
                    chkPackWithBcode.Visibility = System.Windows.Visibility.Hidden;
                    break;
                case 1:  //포장내역

                    TabMake.Height = 30;
                    TabPack.Height = 50;
                    TabBoxPack.Height = 30;
                    chkPackWithBcode.Visibility = System.Windows.Visibility.Hidden;
                    break;
                case 2:  //박스포장내역

                    TabMake.Height = 30;
                    TabPack.Height = 30;
                    TabBoxPack.Height = 50;
                    chkPackWithBcode.Visibility = System.Windows.Visibility.Visible;
                    break;
                default: break;
            }
        }

        private void cmbProduct_Make_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the first selection during fill, so loading the combo does not start a
            // query.
            if (e.RemovedItems.Count == 0) { return; }
            // A selected category is saved as this tab's remembered value; with no selection, the
            // stored value is written back unchanged. The query then runs by raising the button's
            // Click event, the same path as pressing it, and focus moves to the grid.
            if (cmbProduct_Make.SelectedValue != null) { m_cfgForm.SetValue("cmbProduct_Make", cmbProduct_Make.SelectedValue.ToString()); }
            else if (cmbProduct_Make.SelectedValue == null) { m_cfgForm.SetValue("cmbProduct_Make", m_cfgForm.GetValue("cmbProduct_Make", "-1")); }
            btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
            dataGrid_Make.View.Focus();
        }

        private void cmbProduct_Pack_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            // Same save-then-query behavior as the Make category combo, for the Pack tab.
            if (cmbProduct_Pack.SelectedValue != null) { m_cfgForm.SetValue("cmbProduct_Pack", cmbProduct_Pack.SelectedValue.ToString()); }
            else if (cmbProduct_Pack.SelectedValue == null) { m_cfgForm.SetValue("cmbProduct_Pack", m_cfgForm.GetValue("cmbProduct_Pack", "-1")); }
            btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
            dataGrid_Pack.View.Focus();
        }

        private void cmbProduct_BoxPack_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            // Same save-then-query behavior as the Make category combo, for the BoxPack tab.
            if (cmbProduct_BoxPack.SelectedValue != null) { m_cfgForm.SetValue("cmbProduct_BoxPack", cmbProduct_BoxPack.SelectedValue.ToString()); }
            else if (cmbProduct_BoxPack.SelectedValue == null) { m_cfgForm.SetValue("cmbProduct_BoxPack", m_cfgForm.GetValue("cmbProduct_BoxPack", "-1")); }
            btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
            dataGrid_BoxPack.View.Focus();
        }

        private void btnProduct_Make_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category picker in search mode, and only an accepted dialog applies its
            // result. Setting SelectedValue changes the combo's selection, so the combo's own
            // SelectionChanged handler can also run when an earlier item was selected.
            ProductCategoryPopUpWindow win = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            win.Owner = this.Owner;
            if (win.ShowDialog().Equals(true))
            {
                cmbProduct_Make.SelectedValue = win.Code2_Sub_Result;
                if (cmbProduct_Make.SelectedValue != null) { m_cfgForm.SetValue("cmbProduct_Make", cmbProduct_Make.SelectedValue.ToString()); }
                else if (cmbProduct_Make.SelectedValue == null) { m_cfgForm.SetValue("cmbProduct_Make", m_cfgForm.GetValue("cmbProduct_Make", "-1")); }
                btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
                dataGrid_Make.View.Focus();
            }
        }

        private void cmbPackStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This status filter feeds RefreshSheet_Make (0 means all, 1 fully packed, 2 not fully
            // packed). Changing it requeries the current tab.
            if (e.RemovedItems.Count == 0) { return; }
            btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
            dataGrid_Make.View.Focus();
        }

        private void btnProduct_Pack_Click(object sender, RoutedEventArgs e)
        {
            // Same picker flow as btnProduct_Make_Click, applied to the Pack category combo.
            ProductCategoryPopUpWindow win = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            win.Owner = this.Owner;
            if (win.ShowDialog().Equals(true))
            {
                cmbProduct_Pack.SelectedValue = win.Code2_Sub_Result;
                if (cmbProduct_Pack.SelectedValue != null) { m_cfgForm.SetValue("cmbProduct_Pack", cmbProduct_Pack.SelectedValue.ToString()); }
                else if (cmbProduct_Pack.SelectedValue == null) { m_cfgForm.SetValue("cmbProduct_Pack", m_cfgForm.GetValue("cmbProduct_Pack", "-1")); }
                btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
                dataGrid_Pack.View.Focus();
            }
        }

        private void btnProduct_BoxPack_Click(object sender, RoutedEventArgs e)
        {
            // Same picker flow as btnProduct_Make_Click, applied to the BoxPack category combo.
            ProductCategoryPopUpWindow win = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            win.Owner = this.Owner;
            if (win.ShowDialog().Equals(true))
            {
                cmbProduct_BoxPack.SelectedValue = win.Code2_Sub_Result;
                if (cmbProduct_BoxPack.SelectedValue != null) { m_cfgForm.SetValue("cmbProduct_BoxPack", cmbProduct_BoxPack.SelectedValue.ToString()); }
                else if (cmbProduct_BoxPack.SelectedValue == null) { m_cfgForm.SetValue("cmbProduct_BoxPack", m_cfgForm.GetValue("cmbProduct_BoxPack", "-1")); }
                btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
                dataGrid_BoxPack.View.Focus();
            }
        }

        private void cmbBoxPackStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The box status filter belongs to the Pack query. Index 1 selects packbox_state 1 and
            // index 2 selects packbox_state 0.
            if (e.RemovedItems.Count == 0) { return; }
            btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
            dataGrid_Pack.View.Focus();
        }

        private void cmbPackMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The pack mode filter belongs to the Pack query. Index 1 selects normal packs
            // (packmode 0) and index 2 selects combined packs (packmode 1).
            if (e.RemovedItems.Count == 0) { return; }
            btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
            dataGrid_Pack.View.Focus();
        }

        private void fbProduct_Make_AfterFind(object sender, bool succ)
        {
            // Requeries only when the finder reports a successful pick, so a cancelled search
            // leaves the grid unchanged.
            if (succ) { btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Button.ClickEvent)); }
        }

        private void fbProduct_Pack_AfterFind(object sender, bool succ)
        {
            if (succ) { btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Button.ClickEvent)); }
        }

        private void fbProduct_BoxPack_AfterFind(object sender, bool succ)
        {
            if (succ) { btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Button.ClickEvent)); }
        }

        private void txtFind_Make_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter runs the query through PerformClick and marks the key handled. If the query
            // returns no rows, focus goes back to the search box for another try; this reads
            // m_dtTable_Make as that query just set it.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                Modules.ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
                if (m_dtTable_Make.Rows.Count == 0) { txtFind_Make.Focus(); }
            }
        }

        private void btnFindSetup_Make_Click(object sender, RoutedEventArgs e)
        {
            // Opens the search-column setup next to its button. The columns ticked there decide
            // what txtFind_Make searches.
            m_FindSetupWindow_Make.ShowDialog(btnFindSetup_Make, System.Windows.HorizontalAlignment.Center);
        }

        /// <summary>
        /// SQL 문자열 리터럴에 넣을 값 이스케이프
        /// </summary>
        private static string SqlText(string _sText)
        {
            // Null becomes an empty string. Example: the input ab'c\ becomes ab'c\\ after the
            // first Replace and ab''c\\ after the second. The result is used inside quoted LIKE
            // literals by the three RefreshSheet methods.
            if (_sText == null) { return string.Empty; }
            // Backslashes are doubled before quotes so a trailing backslash cannot escape the
            // closing quote in a MySQL-style literal.
            return _sText.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// 현재 선택된 탭에 따라 리스트 조회 함수 호출
        /// </summary>
        private void RefreshSheetMain()
        {
            // Runs the query for the selected tab under a wait cursor. An index outside 0 to 2
            // does nothing.
            switch (myTabCtrl.SelectedIndex)
            {
                case 0:
                    this.Cursor = System.Windows.Input.Cursors.Wait;
                    RefreshSheet_Make();
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    break;
                case 1:
                    this.Cursor = System.Windows.Input.Cursors.Wait;
                    RefreshSheet_Pack();
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    break;
                case 2:
                    this.Cursor = System.Windows.Input.Cursors.Wait;
                    RefreshSheet_BoxPack();
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 생산내역 리스트 조회 함수
        /// </summary>
        private void RefreshSheet_Make()
        {
            // Each filter is appended as " AND ...", then the first " AND" is stripped. The date
            // range is always added, so the WHERE clause is never empty. The table is then
            // replaced and, when it has rows, grouped by order number.
            string sSql = GetSqlSelect_Make();
            string sWhere = string.Empty;

            #region 컨트롤 값에 따른 Where문 설정
            //상품검색창의 코드로 조회하는 경우
            if (string.IsNullOrEmpty(fbProduct_Make.ResultMutiCode))
            {
                // A positive product code filters exactly; otherwise the typed text is a LIKE
                // pattern with no wildcards added.
                if (fbProduct_Make.Code != string.Empty && int.Parse(fbProduct_Make.Code) > 0) { sWhere += " AND p.code = " + fbProduct_Make.Code.ToString(); }
                else if (fbProduct_Make.Text != string.Empty) { sWhere += " AND p.name LIKE '" + SqlText(fbProduct_Make.Text) + "'"; }
            }
            else
            {
                // ResultMutiCode is appended directly after "p.code", so it must carry its own
                // comparison, such as an IN list. When it is set, the single code and the typed
                // name are ignored.
                sWhere += string.Format(" AND p.code {0}", fbProduct_Make.ResultMutiCode);
            }

            //품목분류 조회 조건
            if (cmbProduct_Make.SelectedIndex > 0) { sWhere += " AND pc.code2 LIKE '" + cmbProduct_Make.SelectedValue?.ToString() + "%'"; }
            //생산일 조회 조건
            sWhere += string.Format(" AND a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate_Make.Text1, dtpDate_Make.Text2);
            //사업장 조회조건
            if (cmbOffice.SelectedIndex > 0) { sWhere += " AND a.ocode = " + cmbOffice.SelectedValue?.ToString(); }
            //창고 조회조건
            if (cmbStoreHouses.SelectedIndex > 0) { sWhere += " AND a.scode = " + cmbStoreHouses.SelectedValue?.ToString(); }
            //검색어 조회조건
            if (txtFind_Make.Text != string.Empty && m_FindSetupWindow_Make.SelCount() > 0) { sWhere += " AND (" + m_FindSetupWindow_Make.GetSQL(txtFind_Make.Text, false, false) + ")"; }
            //포장완료조건
            if (cmbPackStatus.SelectedIndex == 1) { sWhere += " AND (a.qty - a.pack_qty - a.sum_pack_qty) = 0"; }
            else if (cmbPackStatus.SelectedIndex == 2) { sWhere += " AND (a.qty - a.pack_qty - a.sum_pack_qty) <> 0"; }

            // Every condition starts with " AND", so removing four characters turns the first into
            // the start of the WHERE clause.
            if (sWhere != string.Empty) { sSql += " WHERE" + sWhere.Substring(4); }
            // Production rows without an order sort with empty order_no and orderseq -1, so they
            // come first within a date.
            sSql += " ORDER BY a.dealdate, IFNULL(b.order_no,''), IFNULL(b.orderseq,-1)";
            #endregion

            // The previous table is disposed before the new result replaces it as the grid's
            // ItemsSource.
            if (m_dtTable_Make != null) { m_dtTable_Make.Dispose(); }
            m_dtTable_Make = GVar.Db.GetDataTable(sSql, true);

            // midx becomes the primary key, which RefreshSheet_MakeRow and the midx Select lookups
            // in AfterSumPackPrc use to find single rows.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Make, new string[] { "midx" });
            dataGrid_Make.ItemsSource = m_dtTable_Make;

            //레코드 수가 0이면 그룹바에 그룹지을 항목이 없으므로 Catched exception 발생 방지
            if (m_dtTable_Make.Rows.Count > 0)
            {
                // Rows are grouped by order_no, which is empty for production rows without an
                // order.
                dataGrid_Make.Columns["order_no"].GroupIndex = 0;   // 그리드 그룹처리
                dataGrid_Make.ExpandAllGroups();                    // 그리드 그룹 모두 열기
            }

        }

        /// <summary>
        /// Production rows joined to office, product, category and storehouse with inner joins, so
        /// a row missing any of these never appears. Order and equipment are left joins; without
        /// them, equip_code reads 0 and the name a placeholder. diff is the unpacked remainder,
        /// e.g. qty 100 minus pack_qty 80 minus sum_pack_qty 0 gives 20. The pack batches read
        /// pcode1, pname, order_lot and cst_pack_qty from these columns.
        /// </summary>
        private string GetSqlSelect_Make()
        {
            string sSql = string.Empty;

            sSql =  //생산내역 조회 "SELECT" 쿼리문

@"SELECT" +
@" a.dealdate," +
@" a.midx, a.ocode, o.comp_name AS oname," +
@" a.scode, s.name AS sname," +
@" a.pcode, p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm," +
@" a.qty, a.pack_qty, a.sum_pack_qty," +
@" IFNULL(b.equip_code, 0) AS equip_code, IFNULL(e.equip_name, '미지정') AS equip_name," +
@" a.makeord_midx, a.makeord_seq," +
@" IFNULL(b.order_no, '') AS order_no, IFNULL(b.orderseq, -1) AS orderseq," +
@" IFNULL(CONCAT(b.order_no, '_L', b.orderseq), '') AS order_lot, p.cst_pack_qty, (a.qty - a.pack_qty - a.sum_pack_qty) AS diff" +
@" FROM makelist_m AS a" +
@" INNER JOIN offices AS o ON a.ocode = o.code" +
@" INNER JOIN product_m AS p ON a.pcode = p.code" +
@" INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code" +
@" INNER JOIN storehouses AS s ON a.scode = s.code" +
@" LEFT JOIN prod_order AS b ON a.makeord_midx = b.midx" +
@" LEFT JOIN equip AS e ON b.equip_code = e.equip_code";

            return sSql;
        }

        /// <summary>
        /// 생산내역 현재 행 리스트 조회 함수
        /// </summary>
        /// <param name="_nRow">조회할 행</param>
        private void RefreshSheet_MakeRow(DataRow _nRow)
        {
            // Rereads a single production row by midx and overwrites it in the loaded table,
            // keeping grid position and grouping.
            string sSql = string.Format("{0} WHERE a.midx = {1}", GetSqlSelect_Make(), _nRow["midx"].ToString());

            // A null result leaves the loaded row as it was. Otherwise DataRowOverwrite copies the
            // fresh values into m_dtTable_Make, whose key is midx.
            DataRow dRow = GVar.Db.GetDataRow(sSql);
            if (dRow == null) { return; }
            GVar.Db.DataRowOverwrite(dRow, m_dtTable_Make);
        }

        /// <summary>
        /// 포장내역 리스트 조회 함수
        /// </summary>
        private void RefreshSheet_Pack()
        {
            // Same filter building as RefreshSheet_Make, against makepacklist and its pack date.
            // The office and storehouse combos are shared with the Make tab, so one setting
            // filters both tabs.
            string sSql = GetSqlSelect_Pack();
            string sWhere = string.Empty;

            #region 컨트롤 값에 따른 Where문 설정
            //상품검색창의 코드로 조회하는 경우
            if (fbProduct_Pack.ResultMutiCode == "" || fbProduct_Pack.ResultMutiCode == null)
            {
                if (fbProduct_Pack.Code != string.Empty && int.Parse(fbProduct_Pack.Code) > 0) { sWhere += " AND p.code = " + fbProduct_Pack.Code.ToString(); }
                else if (fbProduct_Pack.Text != string.Empty) { sWhere += " AND p.name LIKE '" + SqlText(fbProduct_Pack.Text) + "'"; }
            }
            else
            {
                // A multi-code result replaces the single code and name filters, exactly as on the
                // Make tab.
                sWhere += string.Format(" AND p.code {0}", fbProduct_Pack.ResultMutiCode);
            }

            //품목분류 조회 조건
            if (cmbProduct_Pack.SelectedIndex > 0) { sWhere += " AND pc.code2 LIKE '" + cmbProduct_Pack.SelectedValue?.ToString() + "%'"; }
            //포장일 조회 조건
            sWhere += string.Format(" AND a.packdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate_Pack.Text1, dtpDate_Pack.Text2);
            //사업장 조회 조건
            if (cmbOffice.SelectedIndex > 0) { sWhere += " AND a.ocode = " + cmbOffice.SelectedValue?.ToString(); }
            //창고 조회조건
            if (cmbStoreHouses.SelectedIndex > 0) { sWhere += " AND a.scode = " + cmbStoreHouses.SelectedValue?.ToString(); }
            //박스포장여부는 완료,준비로 검색
            if (cmbBoxPackStatus.SelectedIndex == 1) { sWhere += " AND a.packbox_state = 1"; }
            else if (cmbBoxPackStatus.SelectedIndex == 2) { sWhere += " AND a.packbox_state = 0"; }
            //포장모드는 일반포장(=개), 통합포장
            if (cmbPackMode.SelectedIndex == 1) { sWhere += " AND a.packmode = 0"; }
            else if (cmbPackMode.SelectedIndex == 2) { sWhere += " AND a.packmode = 1"; }
            // The date range is always present, so sWhere is never empty and Substring(4) only
            // strips the leading " AND".
            if (sWhere != string.Empty) { sSql += " WHERE" + sWhere.Substring(4); }
            sSql += " ORDER BY a.packdate, a.midx";
            #endregion

            // The old table is disposed before the new one is bound. Box batches and cancels later
            // update rows of this new table in place.
            if (m_dtTable_Pack != null) { m_dtTable_Pack.Dispose(); }
            m_dtTable_Pack = GVar.Db.GetDataTable(sSql, true);

            GVar.Db.CreateTablePrimaryKey(m_dtTable_Pack, new string[] { "midx" });
            dataGrid_Pack.ItemsSource = m_dtTable_Pack;

            //레코드 수가 0이면 그룹바에 그룹지을 항목이 없으므로 Catched exception 발생 방지
            if (m_dtTable_Pack.Rows.Count > 0)
            {
                // Groups by the combined product label built in GetSqlSelect_Pack, so all packs of
                // one product appear under a single header.
                dataGrid_Pack.Columns["pname_total"].GroupIndex = 0;   // 그리드 그룹처리
                dataGrid_Pack.ExpandAllGroups();                       // 그리드 그룹 모두 열기
            }
        }

        /// <summary>
        /// pname_total joins code, name and norm into one label used as the grid group key, for
        /// example "[A01] Soap 1kg". cst_pack_qty and cst_pack_box_qty come from the product, and
        /// AddBoxPackTable_Row reads them to work out box capacity. boxpackno links a pack to its
        /// box and stays empty until the pack is boxed.
        /// </summary>
        private string GetSqlSelect_Pack()
        {
            string sSql = string.Empty;

            sSql =  //포장내역 조회 "SELECT" 쿼리문

@"SELECT" +
@" a.midx," +
@" a.packlot, a.packdate," +
@" a.ocode, o.comp_name AS oname," +
@" a.scode, s.name AS sname," +
@" a.pcode, p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm," +
@" CONCAT('[', p.code1, '] ', p.name, ' ', p.norm) AS pname_total," +
@" a.packqty, a.makeno, a.packbox_state, a.packmode," +
@" a.packemp, a.nightyn, a.packtype," +
@" p.cst_pack_qty, p.cst_pack_box_qty, a.boxpackno" +
@" FROM makepacklist AS a" +
@" INNER JOIN offices AS o ON a.ocode = o.code" +
@" INNER JOIN product_m AS p ON a.pcode = p.code" +
@" INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code" +
@" INNER JOIN storehouses AS s ON a.scode = s.code";

            return sSql;
        }

        /// <summary>
        /// 박스포장내역 리스트 조회 함수
        /// </summary>
        private void RefreshSheet_BoxPack()
        {
            // Box rows carry no office or storehouse column, so the shared office and storehouse
            // combos do not filter this tab. Only the product, category and box date filters
            // apply.
            string sSql = GetSqlSelect_BoxPack();
            string sWhere = string.Empty;

            #region 컨트롤 값에 따른 Where문 설정
            //상품검색창의 코드로 조회하는 경우
            if (fbProduct_BoxPack.ResultMutiCode == "" || fbProduct_BoxPack.ResultMutiCode == null)
            {
                if (fbProduct_BoxPack.Code != string.Empty && int.Parse(fbProduct_BoxPack.Code) > 0) { sWhere += " AND p.code = " + fbProduct_BoxPack.Code.ToString(); }
                else if (fbProduct_BoxPack.Text != string.Empty) { sWhere += " AND p.name LIKE '" + SqlText(fbProduct_BoxPack.Text) + "'"; }
            }
            else
            {
                sWhere += string.Format(" AND p.code {0}", fbProduct_BoxPack.ResultMutiCode);
            }

            //품목분류 조회 조건
            if (cmbProduct_BoxPack.SelectedIndex > 0) { sWhere += " AND pc.code2 LIKE '" + cmbProduct_BoxPack.SelectedValue?.ToString() + "%'"; }
            //박스포장일 검색 조건
            sWhere += string.Format(" AND a.boxpackdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate_BoxPack.Text1, dtpDate_BoxPack.Text2);

            if (sWhere != string.Empty) { sSql += " WHERE" + sWhere.Substring(4); }
            sSql += " ORDER BY a.boxpackdate, a.midx";
            #endregion

            if (m_dtTable_BoxPack != null) { m_dtTable_BoxPack.Dispose(); }
            m_dtTable_BoxPack = GVar.Db.GetDataTable(sSql, true);

            GVar.Db.CreateTablePrimaryKey(m_dtTable_BoxPack, new string[] { "midx" });
            // No grouping is set on this grid; the rows stay ordered by box date and midx.
            dataGrid_BoxPack.ItemsSource = m_dtTable_BoxPack;
        }

        /// <summary>
        /// Box rows joined only to product and category. packsumqty is the number of packs in the
        /// box, and cst_pack_qty lets the unbound column turn the box quantity into a pack count.
        /// </summary>
        private string GetSqlSelect_BoxPack()
        {
            string sSql = string.Empty;

            sSql =  //박스포장내역 조회 "SELECT" 쿼리문

@"SELECT" +
@" a.midx," +
@" a.boxpacklot, a.boxpackdate," +
@" a.pcode, p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm," +
@" a.boxpackqty, a.boxpackbox_state, a.boxpackplace, a.boxpackemp, a.nightyn," +
@" p.cst_pack_qty, p.cst_pack_box_qty, a.packsumqty" +
@" FROM makeboxpacklist AS a" +
@" INNER JOIN product_m AS p ON a.pcode = p.code" +
@" INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";

            return sSql;
        }
        #region 사용자 함수(출력)
        /// <summary>
        /// 바코드 출력까지 한번에 처리
        /// </summary>
        private void PrintBarcodeMain()
        {
            // Only the Pack and BoxPack tabs print. On the Make tab, F9 and the button do nothing.
            switch (myTabCtrl.SelectedIndex)
            {
                case 1: PrintBarcodePack(); break;
                case 2: PrintBarcodeBoxPack(); break;
            }
        }

        /// <summary>
        /// 포장내역 바코드 출력
        /// </summary>
        private void PrintBarcodePack()
        {
            // Builds a one-column table of lot numbers, one row per selected pack in selection
            // order, and passes it to PrintBacode.
            DataTable dtTemp = null;

            // Each of the three empty cases (no query yet, no rows, no selection) shows the same
            // message and prints nothing.
            if (m_dtTable_Pack == null) { System.Windows.MessageBox.Show("바코드를 출력할 포장내역을 선택하여 주십시오.", Properties.Resources.Str01055); return; }
            if (m_dtTable_Pack.Rows.Count == 0) { System.Windows.MessageBox.Show("바코드를 출력할 포장내역을 선택하여 주십시오.", Properties.Resources.Str01055); return; }
            if (dataGrid_Pack.SelectedItems.Count == 0) { System.Windows.MessageBox.Show("바코드를 출력할 포장내역을 선택하여 주십시오.", Properties.Resources.Str01055); return; }

            #region 바코드 출력 데이터테이블 설정
            dtTemp = new DataTable();
            DataColumn dataCol = null;

            dataCol = new DataColumn();
            dataCol.ColumnName = "lotno";
            dataCol.DataType = typeof(string);
            dataCol.DefaultValue = DBNull.Value;
            dtTemp.Columns.Add(dataCol);

            foreach (var item in dataGrid_Pack.SelectedItems)
            {
                DataRow dataRowS = ((System.Data.DataRowView)item).Row;

                #region 바코드 출력 데이터테이블 데이터 삽입
                DataRow dataRowD = dtTemp.NewRow();
                // packlot is copied as it is; a DBNull lot stays DBNull in the label table.
                dataRowD["lotno"] = dataRowS["packlot"];
                dtTemp.Rows.Add(dataRowD);
                #endregion
            }

            #endregion

            if (dtTemp.Rows.Count > 0) { PrintBacode(dtTemp); }
        }

        /// <summary>
        /// 박스포장내역 바코드 출력
        /// </summary>
        private void PrintBarcodeBoxPack()
        {
            // Builds the label list for the selected boxes. Each box's own lot comes first,
            // optionally followed by the lots of the packs inside it, and all labels go to
            // PrintBacode in one report.
            string sSql = string.Empty;
            DataTable dtTemp = null;
            int i = 0;

            // The same three empty checks as PrintBarcodePack, with a message for boxes.
            if (m_dtTable_BoxPack == null) { System.Windows.MessageBox.Show("바코드를 출력할 박스포장내역을 선택하여 주십시오.", Properties.Resources.Str01055); return; }
            if (m_dtTable_BoxPack.Rows.Count == 0) { System.Windows.MessageBox.Show("바코드를 출력할 박스포장내역을 선택하여 주십시오.", Properties.Resources.Str01055); return; }
            if (dataGrid_BoxPack.SelectedItems.Count == 0) { System.Windows.MessageBox.Show("바코드를 출력할 박스포장내역을 선택하여 주십시오.", Properties.Resources.Str01055); return; }

            #region 바코드 출력 데이터테이블 설정
            dtTemp = new DataTable();
            DataColumn dataCol = null;

            dataCol = new DataColumn();
            dataCol.ColumnName = "lotno";
            dataCol.DataType = typeof(string);
            dataCol.DefaultValue = DBNull.Value;
            dtTemp.Columns.Add(dataCol);

            foreach (var item in dataGrid_BoxPack.SelectedItems)
            {
                DataRow dataRowS = ((System.Data.DataRowView)item).Row;

                #region 박스바코드 출력
                DataRow dataRowD = dtTemp.NewRow();
                dataRowD["lotno"] = dataRowS["boxpacklot"].ToString();
                dtTemp.Rows.Add(dataRowD);
                #endregion
                #region 박스에 담긴 소포장내역 바코드 추가 출력
                // With the option on, each box label is followed by the labels of its packs sorted
                // by packlot.
                if (chkPackWithBcode.IsChecked == true)
                {
                    // Finds the packs whose boxpackno is this box's midx. Example: a box holding
                    // 12 packs adds 12 pack labels after its own label.
                    sSql = "SELECT a.packlot FROM makepacklist AS a WHERE";
                    sSql += " a.boxpackno = " + dataRowS["midx"].ToString();
                    sSql += " ORDER BY a.packlot";

                    DataTable dtTemp1 = GVar.Db.GetDataTable(sSql, true);
                    // A box with no linked packs prints only its own label.
                    if (dtTemp1 != null && dtTemp1.Rows.Count > 0)
                    {
                        for (i = 0; i < dtTemp1.Rows.Count; i++)
                        {
                            DataRow dataRowC = dtTemp.NewRow();
                            dataRowC["lotno"] = dtTemp1.Rows[i]["packlot"].ToString();
                            dtTemp.Rows.Add(dataRowC);
                        }
                    }
                }
                #endregion
            }

            #endregion

            if (dtTemp.Rows.Count > 0) { PrintBacode(dtTemp); }
        }

        /// <summary>
        /// 바코드 출력 처리
        /// </summary>
        private void PrintBacode(DataTable _dtTable)
        {
            // Stops with a message when the local print server lists no print queues. Otherwise
            // the report goes to the printer named in the barcode printer setting.
            System.Printing.PrintServer pServer = new System.Printing.PrintServer();
            if (pServer.GetPrintQueues().Count() == 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
                return;
            }

            int ipTop_Margin = 0, ipLeft_Margin = 0;
            // Top and left offsets come from application settings through GMod.ConvertToInt.
            ipTop_Margin = GMod.ConvertToInt(Properties.Settings.Default.Printer_BritetiaBrcode_UpMargin);
            ipLeft_Margin = GMod.ConvertToInt(Properties.Settings.Default.Printer_BritetiaBrcode_LeftMargin);
            // Negative margin settings are clamped to zero so they can only move the label right
            // or down.
            if (ipTop_Margin < 0) { ipTop_Margin = 0; }
            if (ipLeft_Margin < 0) { ipLeft_Margin = 0; }

            DevExpress.XtraReports.UI.XtraReport _report = new DevExpress.XtraReports.UI.XtraReport();
            // Setting 0 picks the ProdBarcode layout; any other value uses ProdBarcode_8.
            if (Properties.Settings.Default.Printer_BritetiaBrcode_Lable == 0)
            {
                _report = new BaseClasses.Report.ProdBarcode(_dtTable);
                // Left and top margins are the report's own plus the setting offset, while right
                // and bottom are set to 0. Example: a report left margin of 20 and a setting of 5
                // give 25.
                _report.Margins = new System.Drawing.Printing.Margins(_report.Margins.Left + ipLeft_Margin, 0, _report.Margins.Top + ipTop_Margin, 0);
                _report.Print(Properties.Settings.Default.Printer_BritetiaBrcode);//출력
            }
            else { 
                _report = new BaseClasses.Report.ProdBarcode_8(_dtTable);
                _report.Margins = new System.Drawing.Printing.Margins(_report.Margins.Left + ipLeft_Margin, 0, _report.Margins.Top + ipTop_Margin, 0);
                _report.Print(Properties.Settings.Default.Printer_BritetiaBrcode);//출력
            }
        }

        //Dummy
        private void PrintMain()
        {
            switch (myTabCtrl.SelectedIndex)
            {
                case 0: Print_Make(); break;
                case 1: Print_Pack(); break;
            }
        }

        private void Print_Make() { }
        private void Print_Pack() { }
        #endregion

        /// <summary>
        /// 엑셀 내보내기 함수
        /// </summary>
        private void ExcelMain()
        {
            // Exports the grid of the selected tab to Excel through GMod.ExportToExcel; an index
            // outside 0 to 2 exports nothing.
            switch (myTabCtrl.SelectedIndex)
            {
                case 0: GMod.ExportToExcel(dataGrid_Make); break;
                case 1: GMod.ExportToExcel(dataGrid_Pack); break;
                case 2: GMod.ExportToExcel(dataGrid_BoxPack); break;
            }
        }

        private void dockManager_Make_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            // The menu may not be an ItemContextMenu; then the as-cast yields null and
            // SetMenuState does nothing.
            DevExpress.Xpf.Docking.ItemContextMenu menu = e.Menu as DevExpress.Xpf.Docking.ItemContextMenu;
            SetMenuState(menu);
        }

        private void dockManager_Pack_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            // Same menu adjustment for the Pack search panel.
            DevExpress.Xpf.Docking.ItemContextMenu menu = e.Menu as DevExpress.Xpf.Docking.ItemContextMenu;
            SetMenuState(menu);
        }

        private void dockManager_BoxPack_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            // Same menu adjustment for the BoxPack search panel.
            DevExpress.Xpf.Docking.ItemContextMenu menu = e.Menu as DevExpress.Xpf.Docking.ItemContextMenu;
            SetMenuState(menu);
        }

        private void SetMenuState(DevExpress.Xpf.Docking.ItemContextMenu _Menu)
        {
            if (_Menu != null)
            {
                // Depends on the fixed item order of the docking context menu. Items 0 and 2 are
                // relabelled and must be BarCheckItemLink instances, while items 1 and 3 are
                // hidden.
                DevExpress.Xpf.Bars.BarCheckItemLink chkAutoSave = _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[0] as DevExpress.Xpf.Bars.BarCheckItemLink;
                chkAutoSave.Item.Content = J3Main.Properties.Resources.Str03182;                                    // 자동 저장
                DevExpress.Xpf.Bars.BarCheckItemLink chkCollapse = _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[2] as DevExpress.Xpf.Bars.BarCheckItemLink;
                chkCollapse.Item.Content = J3Main.Properties.Resources.Str04496;                                   // 자동 닫기

                _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[1].IsVisible = false;   //최대화. 미사용
                _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[3].IsVisible = false;   //사용자 지정. 미사용
            }
        }

        #region 사용자 함수(포장처리)
        /// <summary>
        /// 자동포장 처리
        /// </summary>
        private void btnAutoPackPrc_Click(object sender, RoutedEventArgs e)
        {
            // Requires input permission, then a loaded Make table with rows, then a selection,
            // then a Yes answer. The batch runs under a wait cursor.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.INPUT, false, true, true)) { return; }

            if (m_dtTable_Make == null) { System.Windows.MessageBox.Show("포장처리할 생산내역을 선택하여 주십시오.", Properties.Resources.Str01055); return; }
            if (m_dtTable_Make.Rows.Count == 0) { System.Windows.MessageBox.Show("포장처리할 생산내역을 선택하여 주십시오.", Properties.Resources.Str01055); return; }
            if (dataGrid_Make.SelectedItems.Count == 0) { System.Windows.MessageBox.Show("포장처리할 생산내역을 선택하여 주십시오.", Properties.Resources.Str01055); return; }

            if (MjLib.MsgBox.ShowYesNo("정말 자동포장 처리를 하겠습니까?", "자동포장처리", false) == MessageBoxResult.No) { return; }

            this.Cursor = System.Windows.Input.Cursors.Wait;
            AutoPackPrc_Mst();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void AutoPackPrc_Mst()
        {
            // Clears old errors so the dialog shows only this run. Each selected row is handled on
            // its own, and one failure does not stop the loop.
            m_dtTable_Err.Clear();

            double dTotal = double.Parse(dataGrid_Make.SelectedItems.Count.ToString());
            int iSucc = 0;
            int iTarget = 0;

            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();
            // The progress dialog's maximum is the selection count, and it advances once per row
            // whether the row succeeds or fails.
            progress.Show(Owner, "자동포장 처리중...", dTotal);

            foreach (var item in dataGrid_Make.SelectedItems)
            {
                DataRow dataRow = ((System.Data.DataRowView)item).Row;
                iTarget++;
                if (AutoPackPrc_Det(dataRow)) { iSucc++; }
                progress.Increase();
            }
            progress.Close();

            // Success count equal to target means nothing failed; otherwise the error table is
            // shown only if failures were recorded.
            if (iTarget == iSucc)
            {
                MjWpfForms.FloatMsg.Show("※ 처리대상 " + iTarget.ToString() + "건 중 " + iSucc.ToString() + "건 성공", this, false, 1000);
                dataGrid_Make.Focus();
                return;
            }

            if (m_dtTable_Err.Rows.Count > 0) { ShowErrDataTable("※ 처리대상 " + iTarget.ToString() + "건 중 " + iSucc.ToString() + "건 성공"); }
        }

        /// <summary>
        /// 생산내역 1건을 상품의 포장수량 단위로 포장처리
        /// </summary>
        private bool AutoPackPrc_Det(DataRow _nRow)
        {
            bool bResult = false;
            // The direct casts require these columns to hold doubles; a DBNull value would throw
            // here.
            double dQty = (double)_nRow["qty"];
            double dPackQty = (double)_nRow["pack_qty"];
            double dSumPackQty = (double)_nRow["sum_pack_qty"];
            double dCstPack = (double)_nRow["cst_pack_qty"];
            // dRemain is the unpacked quantity, the same value as the grid's diff column at load
            // time.
            double dRemain = dQty - (dPackQty + dSumPackQty);
            double dPackedQty = 0;
            int iPackCnt = 0;

            // A zero pack size would make the division infinite, so the row is rejected and
            // reported before any insert.
            if (dCstPack == 0)
            {
                // The error is keyed by order_lot, which is empty for production rows without an
                // order.
                SetErrDataTable(_nRow["order_lot"].ToString(), " 해당 상품명 : [" + _nRow["pcode1"].ToString() + "]" + _nRow["pname"].ToString() + "의 포장수량이 0 입니다. 상품정보의 포장수량을 변경하여 주십시오.");
                return false;
            }

            // Only whole packs of cst_pack_qty are made; the remainder stays unpacked. Example:
            // qty 105, already packed 20, cst_pack_qty 10 gives remain 85 and 8 packs (80),
            // leaving 5 for a later combined pack.
            iPackCnt = int.Parse(Math.Floor(dRemain / dCstPack).ToString());
            // A row with less than one full pack remaining counts as a failure but records no
            // error row, so the summary dialog may be skipped for it.
            if (iPackCnt == 0) { return false; }

            // Each pack is a separate makepacklist row; a failed insert only reduces dPackedQty,
            // so pack_qty is raised by the amount actually saved.
            for (int i = 0; i < iPackCnt; i++)
            {
                if (AutoPackSave(_nRow, dCstPack)) { dPackedQty += dCstPack; }
            }

            if (dPackedQty > 0)
            {
                bResult = true;
                // The production row is updated once with the total of the saved packs, not once
                // per pack.
                AfterPackPrc(_nRow, dPackedQty, 0);
            }

            return bResult;
        }

        private bool AutoPackSave(DataRow _nRow, double _dCstPack)
        {
            DataRow dataRow = null;
            // Creates one makepacklist row through MakePackTable, using an empty table of its
            // schema to get a new row. makeno stores the production midx so a later cancel can
            // subtract from that row. packmode 0 marks a normal pack, and packbox_state 0 means
            // not yet boxed.
            DbObject.TableBase table = new DbObject.MakePackTable(GVar.Db);
            DataTable dtEmpty = GVar.Db.GetEmptyDataTable(table.TableName);

            dataRow = table.GetNewRow(dtEmpty);
            // The pack date comes from the separate pack date picker, not from the Make tab's
            // search range.
            dataRow["packdate"] = dtpPackDate.DateTime;
            dataRow["ocode"] = _nRow["ocode"];
            dataRow["scode"] = _nRow["scode"];
            dataRow["pcode"] = _nRow["pcode"];
            dataRow["equip_code"] = _nRow["equip_code"];
            dataRow["packqty"] = _dCstPack;
            dataRow["makeno"] = _nRow["midx"];
            dataRow["packbox_state"] = 0;
            dataRow["packmode"] = 0;
            dataRow["packplace"] = cmbPackPlace.SelectedValue;
            dataRow["packemp"] = cmbPackEmployees.SelectedValue;
            // nightyn and packtype store combo indexes, not values. The Pack grid's unbound column
            // shows packtype 0 and 1 as its two labels.
            dataRow["nightyn"] = cmbPackNightYn.SelectedIndex;
            dataRow["packtype"] = cmbPackType.SelectedIndex;
            dataRow["data_creator"] = GVar.LoginUser.UserCode;
            dataRow["data_updater"] = GVar.LoginUser.UserCode;

            // The validation message, when there is one, is added in brackets, and the error is
            // keyed by the production row's order_lot.
            if (table.IsValidInput(SaveMode.ADDNEW, dataRow) == false)
            {
                if (table.LastInvalidErrMessage != string.Empty) { SetErrDataTable(_nRow["order_lot"].ToString(), "포장처리시 유효성점검실패[" + table.LastInvalidErrMessage + "]"); }
                else { SetErrDataTable(_nRow["order_lot"].ToString(), "포장처리시 유효성점검실패"); }
                return false;
            }

            // A failed insert returns false here without adding an error row.
            if (table.InsertRow(dataRow, true) == false) { return false; }

            return true;
        }

        /// <summary>
        /// 포장처리 후 생산내역의 포장수량 반영
        /// </summary>
        /// <param name="_iType">0:일반포장, 그외:통합포장</param>
        private void AfterPackPrc(DataRow _nRow, double _dCstPack, int _iType = 0)
        {
            string sSql = string.Empty;

            // Adds the quantity inside SQL (column = column + n), so the new total builds on the
            // stored value rather than on the grid. _iType 0 updates pack_qty and any other value
            // updates sum_pack_qty. Example: pack_qty 20 plus 80 gives 100. The grid row is reread
            // only when the UPDATE reports a changed row.
            sSql = "UPDATE makelist_m AS a";
            sSql += " SET";
            if (_iType == 0) { sSql += " a.pack_qty = a.pack_qty + " + _dCstPack.ToString(); }
            else { sSql += " a.sum_pack_qty = a.sum_pack_qty + " + _dCstPack.ToString(); }
            sSql += " , a.data_updater = " + GVar.LoginUser.UserCode.ToString();
            sSql += " WHERE";
            sSql += " a.midx = " + _nRow["midx"].ToString();

            if (GVar.Db.ExecuteNonQuery(sSql) > 0) { RefreshSheet_MakeRow(_nRow); }
        }

        /// <summary>
        /// 통합포장 처리
        /// </summary>
        private void btnSumPackPrc_Click(object sender, RoutedEventArgs e)
        {
            // Same permission, table and selection checks as the auto pack button, followed by its
            // own confirmation.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.INPUT, false, true, true)) { return; }

            if (m_dtTable_Make == null) { System.Windows.MessageBox.Show("포장처리할 생산내역을 선택하여 주십시오.", Properties.Resources.Str01055); return; }
            if (m_dtTable_Make.Rows.Count == 0) { System.Windows.MessageBox.Show("포장처리할 생산내역을 선택하여 주십시오.", Properties.Resources.Str01055); return; }
            if (dataGrid_Make.SelectedItems.Count == 0) { System.Windows.MessageBox.Show("포장처리할 생산내역을 선택하여 주십시오.", Properties.Resources.Str01055); return; }

            if (MjLib.MsgBox.ShowYesNo("정말 통합포장 처리를 하겠습니까?", "통합포장처리", false) == MessageBoxResult.No) { return; }

            this.Cursor = System.Windows.Input.Cursors.Wait;
            SumPackPrc_Mst();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void SumPackPrc_Mst()
        {
            // Works in two phases: first group the selection into m_dtTable_SumPackPrc, then
            // insert one combined pack per group in SumPackPrc_Det1.
            m_dtTable_SumPackPrc.Clear();

            double dTotal = double.Parse(dataGrid_Make.SelectedItems.Count.ToString());

            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();
            progress.Show(Owner, "통합포장 대상체크중...", dTotal);

            foreach (var item in dataGrid_Make.SelectedItems)
            {
                DataRow dataRow = ((System.Data.DataRowView)item).Row;
                AddSumPackTable_Row(dataRow);
                progress.Increase();
            }
            progress.Close();

            if (m_dtTable_SumPackPrc.Rows.Count == 0)
            {
                // When every selected row is already fully packed, no group is made and only this
                // short message appears.
                MjWpfForms.FloatMsg.Show("통합포장을 처리할 대상이 없습니다.", false, 1000);
                return;
            }

            SumPackPrc_Det1();
        }

        /// <summary>
        /// 상품/사업장/창고/설비별로 남은 생산수량을 통합포장 대상 테이블에 합산
        /// </summary>
        private void AddSumPackTable_Row(DataRow _nRow)
        {
            string sFilter = string.Empty;
            // Example: two rows of product 7 at the same office, storehouse and equipment, with
            // remainders 5 and 3, become one group with packqty 8 and midx_temp "11,12".
            double dQty = (double)_nRow["qty"];
            double dPackQty = (double)_nRow["pack_qty"];
            double dSumPackQty = (double)_nRow["sum_pack_qty"];
            double dRemain = dQty - (dPackQty + dSumPackQty);

            // Rows already fully packed, or over-packed, add nothing to a combined pack.
            if (dRemain <= 0) { return; }

            // The empty-table branch and the no-match branch add identical new groups; the first
            // simply skips the Select.
            if (m_dtTable_SumPackPrc.Rows.Count == 0)
            {
                DataRow dataRowN = m_dtTable_SumPackPrc.NewRow();
                dataRowN["pcode"] = _nRow["pcode"];
                dataRowN["ocode"] = _nRow["ocode"];
                dataRowN["scode"] = _nRow["scode"];
                dataRowN["equip_code"] = _nRow["equip_code"];
                dataRowN["packqty"] = dRemain;
                dataRowN["midx_temp"] = _nRow["midx"].ToString();
                m_dtTable_SumPackPrc.Rows.Add(dataRowN);
                return;
            }

            // Rows merge only when product, office, storehouse and equipment all match, so one
            // combined pack never mixes these keys.
            sFilter = " pcode = " + _nRow["pcode"].ToString();
            sFilter += " AND ocode = " + _nRow["ocode"].ToString();
            sFilter += " AND scode = " + _nRow["scode"].ToString();
            sFilter += " AND equip_code = " + _nRow["equip_code"].ToString();

            // equip_code is 0 for production rows without order equipment, so such rows group with
            // each other.
            DataRow[] arrRows = m_dtTable_SumPackPrc.Select(sFilter);
            if (arrRows.Length == 0)
            {
                DataRow dataRowN = m_dtTable_SumPackPrc.NewRow();
                dataRowN["pcode"] = _nRow["pcode"];
                dataRowN["ocode"] = _nRow["ocode"];
                dataRowN["scode"] = _nRow["scode"];
                dataRowN["equip_code"] = _nRow["equip_code"];
                dataRowN["packqty"] = dRemain;
                dataRowN["midx_temp"] = _nRow["midx"].ToString();
                m_dtTable_SumPackPrc.Rows.Add(dataRowN);
                return;
            }

            // Quantities add up and the source midx values collect as a comma list, later used in
            // an IN clause to mark every merged production row.
            arrRows[0]["packqty"] = double.Parse(arrRows[0]["packqty"].ToString()) + dRemain;
            arrRows[0]["midx_temp"] = arrRows[0]["midx_temp"].ToString() + "," + _nRow["midx"].ToString();
            // AcceptChanges keeps this work table free of pending edits; it is never written to
            // the database.
            arrRows[0].AcceptChanges();
        }

        private void SumPackPrc_Det1()
        {
            // Clears old errors, then inserts one pack per group. The dialog opens whenever any
            // group fails, even when no error row was written.
            m_dtTable_Err.Clear();

            double dTotal = double.Parse(m_dtTable_SumPackPrc.Rows.Count.ToString());
            int iSucc = 0;
            int iTarget = 0;

            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();
            progress.Show(Owner, "통합포장 처리진행중...", dTotal);

            // Index loop over the work table; SumPackPrc_Det2 does not add or remove work rows, so
            // the count stays fixed during the loop.
            for (int i = 0; i < m_dtTable_SumPackPrc.Rows.Count; i++)
            {
                DataRow dataRow = m_dtTable_SumPackPrc.Rows[i];
                iTarget++;
                if (SumPackPrc_Det2(dataRow)) { iSucc++; }
                progress.Increase();
            }
            progress.Close();

            if (iTarget == iSucc)
            {
                MjWpfForms.FloatMsg.Show("※ 처리대상 " + iTarget.ToString() + "건 중 " + iSucc.ToString() + "건 성공", this, false, 1000);
                dataGrid_Make.Focus();
                return;
            }

            ShowErrDataTable("※ 처리대상 " + iTarget.ToString() + "건 중 " + iSucc.ToString() + "건 성공");
        }

        private bool SumPackPrc_Det2(DataRow _nRow)
        {
            DataRow dataRow = null;
            // packmode 1 marks a combined pack. No makeno is set, because the pack covers several
            // production rows; they point to it through makelist_m.packno instead.
            DbObject.TableBase table = new DbObject.MakePackTable(GVar.Db);
            DataTable dtEmpty = GVar.Db.GetEmptyDataTable(table.TableName);

            dataRow = table.GetNewRow(dtEmpty);
            dataRow["packdate"] = dtpPackDate.DateTime;
            dataRow["ocode"] = _nRow["ocode"];
            dataRow["scode"] = _nRow["scode"];
            dataRow["pcode"] = _nRow["pcode"];
            dataRow["equip_code"] = _nRow["equip_code"];
            // packqty is the group's summed remainder, not a multiple of the product pack size.
            // Example: remainders 5 and 3 give a single pack of 8.
            dataRow["packqty"] = _nRow["packqty"];
            dataRow["packbox_state"] = 0;
            dataRow["packmode"] = 1;
            dataRow["packplace"] = cmbPackPlace.SelectedValue;
            dataRow["packemp"] = cmbPackEmployees.SelectedValue;
            dataRow["nightyn"] = cmbPackNightYn.SelectedIndex;
            dataRow["packtype"] = cmbPackType.SelectedIndex;
            dataRow["data_creator"] = GVar.LoginUser.UserCode;
            dataRow["data_updater"] = GVar.LoginUser.UserCode;

            if (table.IsValidInput(SaveMode.ADDNEW, dataRow) == false)
            {
                // Errors are keyed by pcode, because a group has no single order lot.
                if (table.LastInvalidErrMessage != string.Empty) { SetErrDataTable(dataRow["pcode"].ToString(), "통합포장처리시 유효성점검실패[" + table.LastInvalidErrMessage + "]"); }
                else { SetErrDataTable(dataRow["pcode"].ToString(), "통합포장처리시 유효성점검실패"); }
                return false;
            }

            if (table.InsertRow(dataRow, true) == false) { return false; }

            // The new pack's midx is read back from the row after InsertRow and becomes packno on
            // the merged production rows.
            AfterSumPackPrc(_nRow, dataRow["midx"].ToString());
            return true;
        }

        /// <summary>
        /// 통합포장 처리 후 대상 생산내역에 포장번호 및 통합포장수량 반영
        /// </summary>
        private void AfterSumPackPrc(DataRow _nRow, string _sMidx)
        {
            // Example: qty 105 and pack_qty 100 give sum_pack_qty 5, so diff becomes 0. The IN
            // list is midx_temp as built during grouping, for example "11,12".
            string sSql = string.Empty;

            sSql = "UPDATE makelist_m AS a";
            sSql += " SET";
            sSql += " a.packno = " + _sMidx;
            // sum_pack_qty is set to everything not covered by normal packs, so after this the
            // row's remaining quantity is zero.
            sSql += " , a.sum_pack_qty =  (a.qty - a.pack_qty) ";
            sSql += " , a.data_updater = " + GVar.LoginUser.UserCode.ToString();
            sSql += " WHERE";
            sSql += " a.midx in (" + _nRow["midx_temp"].ToString() + ")";

            if (GVar.Db.ExecuteNonQuery(sSql) > 0)
            {
                // Only rows still present in the loaded grid table are refreshed; midx values
                // filtered out of the grid are skipped.
                string[] arrMidx = _nRow["midx_temp"].ToString().Split(',');
                for (int i = 0; i < arrMidx.Length; i++)
                {
                    // Select finds the row by its midx key; rows filtered out of the grid are
                    // skipped.
                    DataRow[] arrRows = m_dtTable_Make.Select("midx = " + arrMidx[i].ToString());
                    if (arrRows.Length != 0) { RefreshSheet_MakeRow(arrRows[0]); }
                }
            }
        }
        #endregion

        #region 사용자 함수(박스포장처리)
        /// <summary>
        /// 자동박스포장 처리
        /// </summary>
        private void btnAutoPackBoxPrc_Click(object sender, RoutedEventArgs e)
        {
            // Requires input permission, a loaded Pack table with rows and a selection before the
            // confirmation.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.INPUT, false, true, true)) { return; }

            if (m_dtTable_Pack == null) { System.Windows.MessageBox.Show("박스포장을 처리할 내역을 선택하여 주십시오.", Properties.Resources.Str01055); return; }
            if (m_dtTable_Pack.Rows.Count == 0) { System.Windows.MessageBox.Show("박스포장을 처리할 내역을 선택하여 주십시오.", Properties.Resources.Str01055); return; }
            if (dataGrid_Pack.SelectedItems.Count == 0) { System.Windows.MessageBox.Show("박스포장을 처리할 내역을 선택하여 주십시오.", Properties.Resources.Str01055); return; }

            if (MjLib.MsgBox.ShowYesNo("정말 자동박스포장 처리를 하겠습니까?\n\n※상품정보에 설정된 [박스포장수량]만큼 소포장으로 처리하여 박스포장을 처리합니다.", "자동박스처리", false) == MessageBoxResult.No) { return; }

            this.Cursor = System.Windows.Input.Cursors.Wait;
            AutoPackBoxPrc_Mst();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void AutoPackBoxPrc_Mst()
        {
            // Only unboxed packs (packbox_state 0) are grouped; boxed packs in the selection are
            // passed over. Groups fill in the grid's selection order, which decides which packs
            // share a box.
            m_dtTable_BoxPackPrc.Clear();

            double dTotal = double.Parse(dataGrid_Pack.SelectedItems.Count.ToString());

            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();
            progress.Show(Owner, "자동박스포장 대상체크중...", dTotal);

            foreach (var item in dataGrid_Pack.SelectedItems)
            {
                DataRow dataRow = ((System.Data.DataRowView)item).Row;
                // packbox_state must parse as an int; a DBNull value would throw here.
                if (int.Parse(dataRow["packbox_state"].ToString()) == 0) { AddBoxPackTable_Row(dataRow); }
                progress.Increase();
            }
            progress.Close();

            if (m_dtTable_BoxPackPrc.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show("자동박스포장할 대상이 없습니다.", false, 1000);
                return;
            }

            AutoPackBoxPrc_Det1();
        }

        /// <summary>
        /// 박스 1개 분량(포장수량 x 박스포장수량)이 찰 때까지 상품별로 소포장을 합산
        /// </summary>
        private void AddBoxPackTable_Row(DataRow _nRow)
        {
            // The first pack of an empty work table opens a group at once, with its capacity
            // worked out from that pack's product values.
            if (m_dtTable_BoxPackPrc.Rows.Count == 0)
            {
                DataRow dataRowN = m_dtTable_BoxPackPrc.NewRow();
                dataRowN["pcode"] = _nRow["pcode"];
                dataRowN["packqty"] = _nRow["packqty"];
                // Box capacity is pack size times packs per box. Example: cst_pack_qty 10 and
                // cst_pack_box_qty 12 give a box of 120.
                dataRowN["cst_pack_box_qty"] = double.Parse(_nRow["cst_pack_qty"].ToString()) * double.Parse(_nRow["cst_pack_box_qty"].ToString());
                dataRowN["midx_temp"] = _nRow["midx"].ToString();
                dataRowN["packsumqty"] = 1;
                m_dtTable_BoxPackPrc.Rows.Add(dataRowN);
                return;
            }

            // A pack joins only an open group of the same product whose total has not reached a
            // full box; a full group is closed and the next pack starts a new one.
            DataRow[] arrRows = m_dtTable_BoxPackPrc.Select(" packqty <> cst_pack_box_qty AND pcode = " + _nRow["pcode"].ToString());
            // Example: box capacity 120 and packs of 10 each. The group reaches 120 after 12
            // packs, and the 13th pack finds no open group and starts a new one.
            if (arrRows.Length == 0)
            {
                DataRow dataRowN = m_dtTable_BoxPackPrc.NewRow();
                dataRowN["pcode"] = _nRow["pcode"];
                dataRowN["packqty"] = _nRow["packqty"];
                dataRowN["cst_pack_box_qty"] = double.Parse(_nRow["cst_pack_qty"].ToString()) * double.Parse(_nRow["cst_pack_box_qty"].ToString());
                dataRowN["midx_temp"] = _nRow["midx"].ToString();
                dataRowN["packsumqty"] = 1;
                m_dtTable_BoxPackPrc.Rows.Add(dataRowN);
                return;
            }

            // Packs are added without checking capacity, so a group can pass the box size and then
            // never equal it.
            arrRows[0]["packqty"] = double.Parse(arrRows[0]["packqty"].ToString()) + double.Parse(_nRow["packqty"].ToString());
            arrRows[0]["midx_temp"] = arrRows[0]["midx_temp"].ToString() + "," + _nRow["midx"].ToString();
            arrRows[0]["packsumqty"] = double.Parse(arrRows[0]["packsumqty"].ToString()) + 1;
            // AcceptChanges commits the edit in the in-memory work table; this table is never
            // saved.
            arrRows[0].AcceptChanges();
        }

        private void AutoPackBoxPrc_Det1()
        {
            // Clears old errors and inserts a box only for groups whose total equals the capacity
            // exactly. The doubles are compared as strings, so 120 against 120 matches while a 60
            // group is counted as a target but never inserted.
            m_dtTable_Err.Clear();

            double dTotal = double.Parse(m_dtTable_BoxPackPrc.Rows.Count.ToString());
            int iSucc = 0;
            int iTarget = 0;

            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();
            progress.Show(Owner, "자동박스포장 처리진행중...", dTotal);

            for (int i = 0; i < m_dtTable_BoxPackPrc.Rows.Count; i++)
            {
                DataRow dataRow = m_dtTable_BoxPackPrc.Rows[i];
                iTarget++;
                //박스 1개 분량이 찬 대상만 처리
                if (dataRow["packqty"].ToString() == dataRow["cst_pack_box_qty"].ToString() && AutoPackBoxPrc_Det2(dataRow)) { iSucc++; }
                progress.Increase();
            }
            progress.Close();

            // The message counts only boxes made; groups skipped for being incomplete are not
            // reported as errors.
            MjWpfForms.FloatMsg.Show("자동박스포장 총" + iSucc.ToString() + "건 성공", this, false, 1000);
        }

        private bool AutoPackBoxPrc_Det2(DataRow _nRow)
        {
            // Shared by the auto box and combined box batches. boxpackqty is the group's summed
            // pack quantity and packsumqty its pack count. boxpackbox_state 0 means not yet moved
            // to stock. After InsertRow, the new box midx is read from the row and passed to
            // AfterBoxPackPrc.
            double dBoxPackQty = (double)_nRow["packqty"];
            double dPackSumQty = (double)_nRow["packsumqty"];
            DataRow dataRow = null;
            DbObject.TableBase table = new DbObject.MakeBoxPackTable(GVar.Db);
            DataTable dtEmpty = GVar.Db.GetEmptyDataTable(table.TableName);

            dataRow = table.GetNewRow(dtEmpty);
            // The box date comes from dtpBoxPackDate, and place, employee and night values come
            // from the box combos on the Pack tab.
            dataRow["boxpackdate"] = dtpBoxPackDate.DateTime;
            dataRow["pcode"] = _nRow["pcode"];
            dataRow["boxpackqty"] = dBoxPackQty;
            dataRow["boxpackbox_state"] = 0;
            dataRow["boxpackplace"] = cmbBoxPackPlace.SelectedValue;
            dataRow["boxpackemp"] = cmbBoxPackEmployees.SelectedValue;
            dataRow["nightyn"] = cmbBoxPackNightYn.SelectedIndex;
            dataRow["packsumqty"] = dPackSumQty;
            dataRow["data_creator"] = GVar.LoginUser.UserCode;
            dataRow["data_updater"] = GVar.LoginUser.UserCode;

            if (table.IsValidInput(SaveMode.ADDNEW, dataRow) == false)
            {
                // Errors are keyed by pcode, the only identifier a group has.
                if (table.LastInvalidErrMessage != string.Empty) { SetErrDataTable(dataRow["pcode"].ToString(), "박스포장처리시 유효성점검실패[" + table.LastInvalidErrMessage + "]"); }
                else { SetErrDataTable(dataRow["pcode"].ToString(), "박스포장처리시 유효성점검실패"); }
                return false;
            }

            if (table.InsertRow(dataRow, true) == false) { return false; }

            AfterBoxPackPrc(_nRow, dataRow["midx"].ToString());
            return true;
        }

        /// <summary>
        /// 박스포장 처리 후 대상 소포장내역에 박스번호 반영
        /// </summary>
        private void AfterBoxPackPrc(DataRow _nRow, string _sMidx)
        {
            string sSql = string.Empty;

            // All packs of the group are updated in one statement through the midx_temp IN list,
            // then patched in the Pack grid by midx.
            sSql = "UPDATE makepacklist AS a";
            sSql += " SET";
            sSql += " a.boxpackno = " + _sMidx;
            // packbox_state 1 marks the packs as boxed, which blocks pack cancel and excludes them
            // from later boxing.
            sSql += " , a.packbox_state = 1";
            sSql += " , a.data_updater = " + GVar.LoginUser.UserCode.ToString();
            sSql += " WHERE";
            sSql += " a.midx in (" + _nRow["midx_temp"].ToString() + ")";

            if (GVar.Db.ExecuteNonQuery(sSql) > 0)
            {
                string[] arrMidx = _nRow["midx_temp"].ToString().Split(',');
                for (int i = 0; i < arrMidx.Length; i++)
                {
                    // The grid rows are updated in place instead of requerying, so the Pack tab
                    // shows the new state at once.
                    DataRow[] arrRows = m_dtTable_Pack.Select("midx = " + arrMidx[i].ToString());
                    if (arrRows.Length != 0)
                    {
                        arrRows[0]["packbox_state"] = 1;
                        arrRows[0]["boxpackno"] = _sMidx;
                        arrRows[0].AcceptChanges();
                    }
                }
            }
        }

        /// <summary>
        /// 개별박스포장 처리
        /// </summary>
        private void btnEachPackBoxPrc_Click(object sender, RoutedEventArgs e)
        {
            // Same permission, table and selection checks as the auto box button, followed by its
            // own confirmation.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.INPUT, false, true, true)) { return; }

            if (m_dtTable_Pack == null) { System.Windows.MessageBox.Show("박스포장을 처리할 내역을 선택하여 주십시오.", Properties.Resources.Str01055); return; }
            if (m_dtTable_Pack.Rows.Count == 0) { System.Windows.MessageBox.Show("박스포장을 처리할 내역을 선택하여 주십시오.", Properties.Resources.Str01055); return; }
            if (dataGrid_Pack.SelectedItems.Count == 0) { System.Windows.MessageBox.Show("박스포장을 처리할 내역을 선택하여 주십시오.", Properties.Resources.Str01055); return; }

            if (MjLib.MsgBox.ShowYesNo("정말 개별박스포장 처리를 하겠습니까?\n\n※선택된 소포장내역 그대로 1박스씩 개별 처리합니다.", "개별박스처리", false) == MessageBoxResult.No) { return; }

            this.Cursor = System.Windows.Input.Cursors.Wait;
            EachPackBoxPrc_Mst();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void EachPackBoxPrc_Mst()
        {
            // Each unboxed selected pack becomes a box of its own, so no work table is used. Only
            // packs with packbox_state 0 count as targets.
            m_dtTable_Err.Clear();

            double dTotal = double.Parse(dataGrid_Pack.SelectedItems.Count.ToString());
            int iSucc = 0;
            int iTarget = 0;

            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();
            progress.Show(Owner, "개별박스 포장중...", dTotal);

            foreach (var item in dataGrid_Pack.SelectedItems)
            {
                DataRow dataRow = ((System.Data.DataRowView)item).Row;
                if (int.Parse(dataRow["packbox_state"].ToString()) == 0)
                {
                    iTarget++;
                    if (EachPackBoxPrc_Det(dataRow)) { iSucc++; }
                }
                progress.Increase();
            }
            progress.Close();

            MjWpfForms.FloatMsg.Show("개별박스포장 총" + iSucc.ToString() + "건 성공", this, false, 1000);
        }

        private bool EachPackBoxPrc_Det(DataRow _nRow)
        {
            // The box quantity is the pack's own quantity, and packsumqty is fixed at 1.
            double dBoxPackQty = (double)_nRow["packqty"];
            DataRow dataRow = null;
            DbObject.TableBase table = new DbObject.MakeBoxPackTable(GVar.Db);
            DataTable dtEmpty = GVar.Db.GetEmptyDataTable(table.TableName);

            dataRow = table.GetNewRow(dtEmpty);
            dataRow["boxpackdate"] = dtpBoxPackDate.DateTime;
            dataRow["pcode"] = _nRow["pcode"];
            dataRow["boxpackqty"] = dBoxPackQty;
            dataRow["boxpackbox_state"] = 0;
            dataRow["boxpackplace"] = cmbBoxPackPlace.SelectedValue;
            dataRow["boxpackemp"] = cmbBoxPackEmployees.SelectedValue;
            dataRow["nightyn"] = cmbBoxPackNightYn.SelectedIndex;
            dataRow["packsumqty"] = 1;
            dataRow["data_creator"] = GVar.LoginUser.UserCode;
            dataRow["data_updater"] = GVar.LoginUser.UserCode;

            if (table.IsValidInput(SaveMode.ADDNEW, dataRow) == false)
            {
                if (table.LastInvalidErrMessage != string.Empty) { SetErrDataTable(dataRow["pcode"].ToString(), "통합포장처리시 유효성점검실패[" + table.LastInvalidErrMessage + "]"); }
                else { SetErrDataTable(dataRow["pcode"].ToString(), "통합포장처리시 유효성점검실패"); }
                return false;
            }

            // On success, the new box's midx read from the inserted row links the pack to that
            // box.
            if (table.InsertRow(dataRow, true) == false) { return false; }

            AfterEachBoxPackPrc(_nRow, dataRow["midx"].ToString());
            return true;
        }

        private void AfterEachBoxPackPrc(DataRow _nRow, string _sMidx)
        {
            string sSql = string.Empty;

            // Sets the box number and boxed state on the one pack; the grid row is the DataRow
            // passed in, so it is updated directly.
            sSql = "UPDATE makepacklist AS a";
            sSql += " SET";
            sSql += " a.boxpackno = " + _sMidx;
            sSql += " , a.packbox_state = 1";
            sSql += " , a.data_updater = " + GVar.LoginUser.UserCode.ToString();
            sSql += " WHERE";
            sSql += " a.midx = " + _nRow["midx"].ToString();

            if (GVar.Db.ExecuteNonQuery(sSql) > 0)
            {
                _nRow["packbox_state"] = 1;
                _nRow["boxpackno"] = _sMidx;
                _nRow.AcceptChanges();
            }
        }

        /// <summary>
        /// 통합박스포장 처리
        /// </summary>
        private void btnSumPackBoxPrc_Click(object sender, RoutedEventArgs e)
        {
            // Same permission, table and selection checks as the other box buttons.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.INPUT, false, true, true)) { return; }

            if (m_dtTable_Pack == null) { System.Windows.MessageBox.Show("통합박스포장을 처리할 내역을 선택하여 주십시오.", Properties.Resources.Str01055); return; }
            if (m_dtTable_Pack.Rows.Count == 0) { System.Windows.MessageBox.Show("통합박스포장을 처리할 내역을 선택하여 주십시오.", Properties.Resources.Str01055); return; }
            if (dataGrid_Pack.SelectedItems.Count == 0) { System.Windows.MessageBox.Show("통합박스포장을 처리할 내역을 선택하여 주십시오.", Properties.Resources.Str01055); return; }

            if (MjLib.MsgBox.ShowYesNo("정말 통합박스포장 처리를 하겠습니까?\n\n※선택된 소포장을 통합[상품별]하여 1박스로 처리합니다.", "통합박스처리", false) == MessageBoxResult.No) { return; }

            this.Cursor = System.Windows.Input.Cursors.Wait;
            SumPackBoxPrc_Mst();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void SumPackBoxPrc_Mst()
        {
            // Groups the unboxed selected packs by product in m_dtTable_BoxPackPrc, then
            // SumPackBoxPrc_Det1 inserts one box per product.
            m_dtTable_BoxPackPrc.Clear();

            double dTotal = double.Parse(dataGrid_Pack.SelectedItems.Count.ToString());

            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();
            progress.Show(Owner, "통합박스포장 대상체크중...", dTotal);

            foreach (var item in dataGrid_Pack.SelectedItems)
            {
                DataRow dataRow = ((System.Data.DataRowView)item).Row;
                if (int.Parse(dataRow["packbox_state"].ToString()) == 0) { AddSumBoxPackTable_Row(dataRow); }
                progress.Increase();
            }
            progress.Close();

            if (m_dtTable_BoxPackPrc.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show("통합박스포장할 대상이 없습니다.", false, 1000);
                return;
            }

            SumPackBoxPrc_Det1();
        }

        /// <summary>
        /// 상품별로 소포장을 합산
        /// </summary>
        private void AddSumBoxPackTable_Row(DataRow _nRow)
        {
            // Example: packs of product 7 with quantities 10, 10 and 5 become one group with
            // packqty 25, packsumqty 3 and midx_temp "21,22,23". cst_pack_box_qty stays DBNull in
            // this mode.
            if (m_dtTable_BoxPackPrc.Rows.Count == 0)
            {
                DataRow dataRowN = m_dtTable_BoxPackPrc.NewRow();
                dataRowN["pcode"] = _nRow["pcode"];
                dataRowN["packqty"] = _nRow["packqty"];
                dataRowN["midx_temp"] = _nRow["midx"].ToString();
                dataRowN["packsumqty"] = 1;
                m_dtTable_BoxPackPrc.Rows.Add(dataRowN);
                return;
            }

            // Combined boxing groups by product only, with no size limit, so all selected unboxed
            // packs of one product go into one box.
            DataRow[] arrRows = m_dtTable_BoxPackPrc.Select(" pcode = " + _nRow["pcode"].ToString());
            if (arrRows.Length == 0)
            {
                DataRow dataRowN = m_dtTable_BoxPackPrc.NewRow();
                dataRowN["pcode"] = _nRow["pcode"];
                dataRowN["packqty"] = _nRow["packqty"];
                dataRowN["midx_temp"] = _nRow["midx"].ToString();
                dataRowN["packsumqty"] = 1;
                m_dtTable_BoxPackPrc.Rows.Add(dataRowN);
                return;
            }

            arrRows[0]["packqty"] = double.Parse(arrRows[0]["packqty"].ToString()) + double.Parse(_nRow["packqty"].ToString());
            arrRows[0]["midx_temp"] = arrRows[0]["midx_temp"].ToString() + "," + _nRow["midx"].ToString();
            arrRows[0]["packsumqty"] = double.Parse(arrRows[0]["packsumqty"].ToString()) + 1;
            arrRows[0].AcceptChanges();
        }

        private void SumPackBoxPrc_Det1()
        {
            // Every group is inserted, whatever its size; the message reports only the number of
            // boxes created.
            m_dtTable_Err.Clear();

            double dTotal = double.Parse(m_dtTable_BoxPackPrc.Rows.Count.ToString());
            int iSucc = 0;
            int iTarget = 0;

            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();
            progress.Show(Owner, "통합박스포장 처리진행중...", dTotal);

            for (int i = 0; i < m_dtTable_BoxPackPrc.Rows.Count; i++)
            {
                DataRow dataRow = m_dtTable_BoxPackPrc.Rows[i];
                iTarget++;
                // The combined box reuses the auto-box insert; its packqty total and packsumqty
                // count come from the grouping above.
                if (AutoPackBoxPrc_Det2(dataRow)) { iSucc++; }
                progress.Increase();
            }
            progress.Close();

            MjWpfForms.FloatMsg.Show("통합박스포장 총" + iSucc.ToString() + "건 성공", this, false, 1000);
        }
        #endregion

        #region 사용자 함수(오류표시)
        /// <summary>
        /// The key goes into the error table's midx column, whatever the caller passes: an order
        /// lot, a product code, a pack lot or a box lot. Rows pile up until the next Clear.
        /// </summary>
        private void SetErrDataTable(string _sKey, string _sMsg)
        {
            DataRow dataRow = m_dtTable_Err.NewRow();
            dataRow["midx"] = _sKey;
            dataRow["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(dataRow);
        }

        private void ShowErrDataTable(string _sMsg)
        {
            // The dialog takes m_dtTable_Err as filled by the last batch; each batch clears it at
            // the start.
            SLinkerErrDialog dlg = new SLinkerErrDialog(5);
            dlg.m_dtTable = m_dtTable_Err;
            dlg.m_TotalMsg = _sMsg;
            dlg.Owner = Owner;
            dlg.ShowDialog();
        }
        #endregion

        /// <summary>
        /// Only the storehouse list is reloaded here. The office value must parse as an int, and
        /// the refill can change the storehouse selection, which in turn can requery through
        /// cmbStoreHouses_SelectionChanged.
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            // Reloading the storehouses resets that combo, which means the storehouse filter
            // matches the selected office.
            Modules.FillComboBoxUtil.Fill(cmbStoreHouses, DbObject.StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice.SelectedValue.ToString())), Modules.FillComboBoxUtil.TopItemType.ALL, null);
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the selection made while the list is filled, then requeries whichever tab is
            // selected.
            if (e.RemovedItems.Count == 0) { return; }
            RefreshSheetMain();
        }

        /// <summary>
        /// 포장내역 그리드 언바운드 컬럼 표시
        /// </summary>
        private void dataGrid_Pack_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // Fills the text-only columns from numeric codes in the row: box state, pack mode and
            // pack type. DBNull or an unknown code shows an empty string. Each branch returns, so
            // only the requested column is filled on each call.
            if (e.IsGetData)
            {
                if (e.Column == colP_packbox_state_name)
                {
                    string sName = string.Empty;
                    if (e.GetListSourceFieldValue("packbox_state") != DBNull.Value)
                    {
                        int iState = Convert.ToInt32(e.GetListSourceFieldValue("packbox_state"));
                        if (iState == 0) { sName = "준비"; }
                        else if (iState == 1) { sName = "완료"; }
                    }
                    e.Value = sName;
                    return;
                }

                if (e.Column == colP_packmode_name)
                {
                    string sName = string.Empty;
                    if (e.GetListSourceFieldValue("packmode") != DBNull.Value)
                    {
                        int iMode = Convert.ToInt32(e.GetListSourceFieldValue("packmode"));
                        if (iMode == 0) { sName = "일반"; }
                        else if (iMode == 1) { sName = "통합"; }
                    }
                    e.Value = sName;
                    return;
                }

                if (e.Column == colP_packtype_name)
                {
                    string sName = string.Empty;
                    if (e.GetListSourceFieldValue("packtype") != DBNull.Value)
                    {
                        int iType = Convert.ToInt32(e.GetListSourceFieldValue("packtype"));
                        if (iType == 0) { sName = "자동"; }
                        else if (iType == 1) { sName = "수동"; }
                    }
                    e.Value = sName;
                }
            }
        }

        /// <summary>
        /// 박스포장내역 그리드 언바운드 컬럼 표시
        /// </summary>
        private void dataGrid_BoxPack_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // Shows the box state as text, 0 and 1 mapping to the two labels. It also works out
            // packs per box for the unbound count column.
            if (e.IsGetData)
            {
                if (e.Column == colBP_boxpackbox_state_name)
                {
                    string sName = string.Empty;
                    if (e.GetListSourceFieldValue("boxpackbox_state") != DBNull.Value)
                    {
                        int iState = Convert.ToInt32(e.GetListSourceFieldValue("boxpackbox_state"));
                        if (iState == 0) { sName = "미처리"; }
                        else if (iState == 1) { sName = "처리"; }
                    }
                    e.Value = sName;
                    return;
                }

                if (e.Column == colBP_sum_boxpackqty)
                {
                    double dPackCnt = 0;
                    if (e.GetListSourceFieldValue("boxpackqty") != DBNull.Value)
                    {
                        // boxpackqty is parsed only when it is not DBNull; cst_pack_qty is read
                        // from the same row.
                        double dBoxPackQty = double.Parse(e.GetListSourceFieldValue("boxpackqty").ToString());
                        double dCstPack = double.Parse(e.GetListSourceFieldValue("cst_pack_qty").ToString());
                        // Packs per box equals box quantity over pack size, for example 120 / 10 =
                        // 12; a zero pack size shows 0.
                        if (dCstPack != 0) { dPackCnt = dBoxPackQty / dCstPack; }
                    }
                    e.Value = dPackCnt;
                }
            }
        }

        #region 사용자 함수(포장취소)
        private void btnPackDel_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling packs needs delete permission.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.DEL, false, true, true)) { return; }
            PackDel();
        }

        private void PackDel()
        {
            double dTotal;
            int iSucc, iTarget;
            string sMidxList = string.Empty;

            // Validate, confirm, then delete each unboxed selected pack and restore its production
            // quantities. Deleted rows are removed from the Pack grid, the Make grid is requeried
            // when anything succeeded, and the result is reported.
            if (PackDelValid() == false) { return; }
            if (MjLib.MsgBox.ShowYesNo("정말 선택한 내역의 포장을 취소하시겠습니까?\n\n박스포장한 자료는 취소가 불가합니다.", "포장취소", false) == MessageBoxResult.No) { return; }

            dTotal = double.Parse(dataGrid_Pack.SelectedItems.Count.ToString());
            iSucc = 0;
            iTarget = 0;

            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();
            progress.Show(Owner, "포장취소중...", dTotal);

            if (dataGrid_Pack.SelectedItems.Count > 0)
            {
                foreach (var item in dataGrid_Pack.SelectedItems)
                {
                    DataRow dataRow = ((System.Data.DataRowView)item).Row;
                    // Boxed packs are skipped and not counted as targets, so they never show as
                    // failures.
                    if (dataRow["packbox_state"].ToString() != "1")
                    {
                        iTarget++;
                        if (PackDelete(dataRow))
                        {
                            iSucc++;
                            // Successful midx values collect with leading commas, e.g. ",31,32".
                            // They are removed from the grid only after the loop, so the selection
                            // being enumerated does not change while it is read.
                            sMidxList += string.Format(",{0}", dataRow["midx"].ToString());
                        }
                    }
                    progress.Increase();
                }
            }
            progress.Close();

            //취소된 행 그리드에서 제거
            if (iSucc > 0 && sMidxList != string.Empty)
            {
                // sMidxList starts with a comma, so the first character is dropped before
                // splitting.
                string[] arrMidx = sMidxList.Substring(1).Split(',');
                progress = new MjWpfForms.ProgressDialog();
                progress.Show(Owner, "포장취소 그리드에 적용중..", double.Parse(arrMidx.Length.ToString()));
                for (int i = 0; i < arrMidx.Length; i++)
                {
                    progress.Increase();
                    // DataRowDelete removes the pack row from m_dtTable_Pack by its midx.
                    GVar.Db.DataRowDelete(m_dtTable_Pack, arrMidx[i]);
                }
                progress.Close();
            }

            if (iSucc > 0)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                // The production grid is requeried so the restored quantities become visible.
                RefreshSheet_Make();
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }

            if (iTarget == iSucc)
            {
                MjWpfForms.FloatMsg.Show("※ 처리대상 " + iTarget.ToString() + "건 중 " + iSucc.ToString() + "건 성공", this, false, 1000);
                dataGrid_Pack.Focus();
                return;
            }

            ShowErrDataTable("※ 처리대상 " + iTarget.ToString() + "건 중 " + iSucc.ToString() + "건 성공");
        }

        /// <summary>
        /// Fails with a message when nothing is loaded, when nothing is selected, or when every
        /// selected pack is already boxed (packbox_state "1").
        /// </summary>
        private bool PackDelValid()
        {
            int iCount = 0;

            if (m_dtTable_Pack == null) { System.Windows.MessageBox.Show("검색된 포장자료가 없습니다.", Properties.Resources.Str01055); return false; }
            if (dataGrid_Pack.SelectedItems.Count == 0) { System.Windows.MessageBox.Show("취소할 내역을 선택하여 주십시오.", Properties.Resources.Str01055); return false; }

            iCount = 0;
            if (dataGrid_Pack.SelectedItems.Count > 0)
            {
                foreach (var item in dataGrid_Pack.SelectedItems)
                {
                    if (((System.Data.DataRowView)item).Row["packbox_state"].ToString() != "1") { iCount++; }
                }
            }

            if (iCount == 0) { System.Windows.MessageBox.Show("[포장취소]를 처리할 자료가 없습니다.\n박스포장 자료는 취소가 불가합니다.", Properties.Resources.Str01055); return false; }

            return true;
        }

        private bool PackDelete(DataRow _nRow)
        {
            string sSql = string.Empty;
            DataTable dtTemp;
            // The midx is turned into an int once and reused in the check, the delete and the
            // restore.
            int iMidx = GMod.ConvertToInt(_nRow["midx"].ToString());

            sSql = "SELECT a.midx, a.packqty, a.makeno, a.packmode";
            sSql += " FROM makepacklist AS a";
            sSql += " WHERE";
            sSql += " a.midx = " + iMidx.ToString();
            // The database state is checked again, since another user may have boxed the pack
            // after the grid was loaded.
            sSql += " AND a.packbox_state = 0";

            dtTemp = GVar.Db.GetDataTable(sSql, true);
            // A missing or already boxed pack is reported under its packlot and not deleted.
            if (dtTemp == null) { SetErrDataTable(_nRow["packlot"].ToString(), "취소할 자료가 없거나 이미 박스포장이 되었습니다."); return false; }
            if (dtTemp.Rows.Count == 0) { SetErrDataTable(_nRow["packlot"].ToString(), "취소할 자료가 없거나 이미 박스포장이 되었습니다."); return false; }

            // The pack row is deleted before the production quantities are restored; if the update
            // that follows fails, nothing reports it.
            if (new DbObject.MakePackTable(GVar.Db).DeleteRow(iMidx.ToString(), true) == false)
            {
                SetErrDataTable(_nRow["packlot"].ToString(), "포장취소중 오류가 발생하였습니다.");
                return false;
            }

            //생산내역 포장수량 원복
            sSql = "UPDATE makelist_m AS a SET";
            // packmode 0 restores pack_qty on the single source row through makeno; a combined
            // pack resets sum_pack_qty on every row whose packno points to it.
            if (dtTemp.Rows[0]["packmode"].ToString() == "0")
            {
                // Example: deleting a normal pack of 10 made from production row 5 changes that
                // row's pack_qty from 80 to 70.
                sSql += " a.pack_qty = a.pack_qty - " + dtTemp.Rows[0]["packqty"].ToString();
                sSql += " , a.data_updater = " + GVar.LoginUser.UserCode.ToString();
                sSql += " WHERE";
                sSql += " a.midx = " + dtTemp.Rows[0]["makeno"].ToString();
            }
            else
            {
                // Every production row whose packno is this pack gets sum_pack_qty 0, so its whole
                // remainder counts as unpacked again. Only sum_pack_qty and data_updater change;
                // packno keeps its value.
                sSql += " a.sum_pack_qty = 0";
                sSql += " , a.data_updater = " + GVar.LoginUser.UserCode.ToString();
                sSql += " WHERE";
                sSql += " a.packno= " + iMidx.ToString();
            }
            // The silent execute's result is not checked, and the method returns true once the
            // delete has succeeded.
            GVar.Db.ExecuteNonQuerySilent(sSql);

            return true;
        }
        #endregion

        #region 사용자 함수(박스포장취소)
        private void btnBoxPackDel_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling boxes needs delete permission.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.DEL, false, true, true)) { return; }
            BoxPackDel();
        }

        private void BoxPackDel()
        {
            double dTotal;
            int iSucc, iTarget;
            string sMidxList = string.Empty;

            // Validate, confirm, then delete each selected box not yet moved to stock. Removed
            // boxes leave the BoxPack grid, and any Pack grid rows pointing at them are freed as
            // well.
            if (BoxPackDelValid() == false) { return; }
            if (MjLib.MsgBox.ShowYesNo("정말 선택한 내역의 박스포장을 취소하시겠습니까?\n\n창고이동한 자료는 취소가 불가합니다.", "박스포장취소", false) == MessageBoxResult.No) { return; }

            dTotal = double.Parse(dataGrid_BoxPack.SelectedItems.Count.ToString());
            iSucc = 0;
            iTarget = 0;

            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();
            progress.Show(Owner, "박스포장취소중...", dTotal);

            if (dataGrid_BoxPack.SelectedItems.Count > 0)
            {
                foreach (var item in dataGrid_BoxPack.SelectedItems)
                {
                    DataRow dataRow = ((System.Data.DataRowView)item).Row;
                    // Boxes already moved to a storehouse, state 1, cannot be cancelled and are
                    // not counted.
                    if (dataRow["boxpackbox_state"].ToString() != "1")
                    {
                        iTarget++;
                        if (BoxPackDelete(dataRow))
                        {
                            iSucc++;
                            // Collected as in PackDel, with a leading comma dropped before
                            // splitting.
                            sMidxList += string.Format(",{0}", dataRow["midx"].ToString());
                        }
                    }
                    progress.Increase();
                }
            }
            progress.Close();

            //취소된 행 그리드에서 제거 및 소포장내역 원복
            if (iSucc > 0 && sMidxList != string.Empty)
            {
                string[] arrMidx = sMidxList.Substring(1).Split(',');
                progress = new MjWpfForms.ProgressDialog();
                progress.Show(Owner, "박스포장취소 그리드에 적용중..", double.Parse(arrMidx.Length.ToString()));
                for (int i = 0; i < arrMidx.Length; i++)
                {
                    progress.Increase();
                    // Removes the cancelled box from m_dtTable_BoxPack by midx.
                    GVar.Db.DataRowDelete(m_dtTable_BoxPack, arrMidx[i]);

                    // The Pack grid may never have been queried; then only the box grid changes.
                    if (m_dtTable_Pack == null) { continue; }
                    DataRow[] arrRows = m_dtTable_Pack.Select("boxpackno = " + arrMidx[i].ToString());
                    if (arrRows.Length != 0)
                    {
                        for (int j = 0; j < arrRows.Length; j++)
                        {
                            // Locally freed packs get boxpackno 0, while the database update sets
                            // NULL.
                            arrRows[j]["boxpackno"] = 0;
                            arrRows[j]["packbox_state"] = 0;
                            arrRows[j].AcceptChanges();
                        }
                    }
                }
                progress.Close();
            }

            if (iTarget == iSucc)
            {
                MjWpfForms.FloatMsg.Show("※ 처리대상 " + iTarget.ToString() + "건 중 " + iSucc.ToString() + "건 성공", this, false, 1000);
                dataGrid_BoxPack.Focus();
                return;
            }

            ShowErrDataTable("※ 처리대상 " + iTarget.ToString() + "건 중 " + iSucc.ToString() + "건 성공");
        }

        /// <summary>
        /// Fails with a message when nothing is loaded, when nothing is selected, or when every
        /// selected box has already been moved (boxpackbox_state "1").
        /// </summary>
        private bool BoxPackDelValid()
        {
            int iCount = 0;

            if (m_dtTable_BoxPack == null) { System.Windows.MessageBox.Show("검색된 박스포장자료가 없습니다.", Properties.Resources.Str01055); return false; }
            if (dataGrid_BoxPack.SelectedItems.Count == 0) { System.Windows.MessageBox.Show("취소할 내역을 선택하여 주십시오.", Properties.Resources.Str01055); return false; }

            iCount = 0;
            if (dataGrid_BoxPack.SelectedItems.Count > 0)
            {
                foreach (var item in dataGrid_BoxPack.SelectedItems)
                {
                    if (((System.Data.DataRowView)item).Row["boxpackbox_state"].ToString() != "1") { iCount++; }
                }
            }

            if (iCount == 0) { System.Windows.MessageBox.Show("[박스포장취소]를 처리할 자료가 없습니다.\n창고이동한 자료는 취소가 불가합니다.", Properties.Resources.Str01055); return false; }

            return true;
        }

        private bool BoxPackDelete(DataRow _nRow)
        {
            string sSql = string.Empty;
            DataTable dtTemp;
            // The box is checked again in the database, with boxpackbox_state 0, so a box moved
            // after the grid loaded is refused.
            int iMidx = GMod.ConvertToInt(_nRow["midx"].ToString());

            sSql = "SELECT a.midx";
            sSql += " FROM makeboxpacklist AS a";
            sSql += " WHERE";
            sSql += " a.midx = " + iMidx.ToString();
            sSql += " AND a.boxpackbox_state = 0";

            dtTemp = GVar.Db.GetDataTable(sSql, true);
            // Refused boxes are reported under their boxpacklot.
            if (dtTemp == null) { SetErrDataTable(_nRow["boxpacklot"].ToString(), "취소할 자료가 없거나 이미 창고이동이 되었습니다."); return false; }
            if (dtTemp.Rows.Count == 0) { SetErrDataTable(_nRow["boxpacklot"].ToString(), "취소할 자료가 없거나 이미 창고이동이 되었습니다."); return false; }

            if (new DbObject.MakeBoxPackTable(GVar.Db).DeleteRow(iMidx.ToString(), true) == false)
            {
                SetErrDataTable(_nRow["boxpacklot"].ToString(), "박스포장취소중 오류가 발생하였습니다.");
                return false;
            }

            //박스에 담긴 소포장내역 원복
            sSql = "UPDATE makepacklist AS a SET";
            // Every pack that pointed at the deleted box becomes unboxed again and can be boxed or
            // cancelled.
            sSql += " a.boxpackno = NULL";
            sSql += " , a.packbox_state = 0";
            sSql += " , a.data_updater = " + GVar.LoginUser.UserCode.ToString();
            sSql += " WHERE";
            sSql += " a.boxpackno = " + iMidx.ToString();
            // The result of the silent update is not checked; a box with no linked packs changes
            // no rows.
            GVar.Db.ExecuteNonQuerySilent(sSql);

            return true;
        }
        #endregion

        private void chkPackWithBcode_Click(object sender, RoutedEventArgs e)
        {
            // Stores the checkbox state as its bool text; InitControls treats any stored value
            // other than "False" as checked.
            m_cfgForm.SetValue("chkPackWithBcode", chkPackWithBcode.IsChecked.ToString());
        }

        private void cmbStockOff_In_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            // The cast assumes the office combo has int values; the target combos have no "all"
            // item, so a value is always selected.
            int iOffice = (int)cmbStockOff_In.SelectedValue;
            // Only the stock-in storehouse list follows the stock-in office; no query runs here.
            Modules.FillComboBoxUtil.Fill(cmbStockHouse_In, DbObject.StoreHousesTable.GetFillComboBoxData(iOffice), Modules.FillComboBoxUtil.TopItemType.NONE, null);
        }

        #region 사용자 함수(입고창고이동)
        private void btnStockMove_Click(object sender, RoutedEventArgs e)
        {
            // Moving boxes to stock needs input permission.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.INPUT, false, true, true)) { return; }
            StockMove();
        }

        private void StockMove()
        {
            double dTotal;
            int iSucc, iTarget;
            string sMidxList = string.Empty;

            // Validate and confirm, then move each selected box with boxpackbox_state "0". Each
            // moved box's grid row is marked in AfterStockMove, and the progress dialog is the
            // only feedback on the count.
            if (StockMoveValid() == false) { return; }
            if (MjLib.MsgBox.ShowYesNo("정말 선택한 내역의 입고창고이동을 처리하시겠습니까?", "입고창고이동", false) == MessageBoxResult.No) { return; }

            dTotal = double.Parse(dataGrid_BoxPack.SelectedItems.Count.ToString());
            iSucc = 0;
            iTarget = 0;

            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();
            progress.Show(Owner, "입고창고이동중...", dTotal);

            if (dataGrid_BoxPack.SelectedItems.Count > 0)
            {
                foreach (var item in dataGrid_BoxPack.SelectedItems)
                {
                    DataRow dataRow = ((System.Data.DataRowView)item).Row;
                    // Only state "0" boxes are moved; rows with any other value are ignored.
                    if (dataRow["boxpackbox_state"].ToString() == "0")
                    {
                        iTarget++;
                        if (StockMove_Det(dataRow))
                        {
                            iSucc++;
                            sMidxList += string.Format(",{0}", dataRow["midx"].ToString());
                        }
                    }
                    progress.Increase();
                }
            }
            progress.Close();
        }

        /// <summary>
        /// Fails with a message when nothing is loaded, when nothing is selected, or when no
        /// selected box has state "0".
        /// </summary>
        private bool StockMoveValid()
        {
            int iCount = 0;

            if (m_dtTable_BoxPack == null) { System.Windows.MessageBox.Show("검색된 박스포장자료가 없습니다.", Properties.Resources.Str01055); return false; }
            if (dataGrid_BoxPack.SelectedItems.Count == 0) { System.Windows.MessageBox.Show("창고이동할 내역을 선택하여 주십시오.", Properties.Resources.Str01055); return false; }

            iCount = 0;
            if (dataGrid_BoxPack.SelectedItems.Count > 0)
            {
                foreach (var item in dataGrid_BoxPack.SelectedItems)
                {
                    if (((System.Data.DataRowView)item).Row["boxpackbox_state"].ToString() == "0") { iCount++; }
                }
            }

            if (iCount == 0) { System.Windows.MessageBox.Show("[입고창고이동]을 처리할 자료가 없습니다.", Properties.Resources.Str01055); return false; }

            return true;
        }

        /// <summary>
        /// 박스에 담긴 소포장의 사업장/창고에서 입고사업장/창고로 재고이동 등록
        /// </summary>
        private bool StockMove_Det(DataRow _nRow)
        {
            DataTable dtTemp = null;
            string sSql = string.Empty;

            // The source office and storehouse come from the first group of the box's packs; if
            // packs came from several locations, only one is used as the source.
            sSql = "SELECT a.ocode, a.scode";
            sSql += " FROM makepacklist AS a";
            sSql += " WHERE";
            sSql += " a.boxpackno = " + _nRow["midx"].ToString();
            sSql += " GROUP BY a.ocode, a.scode";

            dtTemp = GVar.Db.GetDataTable(sSql, true);
            // A box with no linked packs cannot name a source location and is skipped as a
            // failure.
            if (dtTemp == null) { return false; }
            if (dtTemp.Rows.Count == 0) { return false; }

            // Office and storehouse codes must parse as ints; they come from the first row of the
            // grouped result.
            int iOcodeOut = int.Parse(dtTemp.Rows[0]["ocode"].ToString());
            int iScodeOut = int.Parse(dtTemp.Rows[0]["scode"].ToString());
            // The target office and storehouse come from the stock-in combos, which were filled
            // with no "all" item.
            int iOcodeIn = (int)cmbStockOff_In.SelectedValue;
            int iScodeIn = (int)cmbStockHouse_In.SelectedValue;
            int iPcode = int.Parse(_nRow["pcode"].ToString());
            double dQty = double.Parse(_nRow["boxpackqty"].ToString());

            // A move to the same office and storehouse is skipped as a failure without a message.
            if (iOcodeOut == iOcodeIn && iScodeOut == iScodeIn) { return false; }

            int iNidx;
            DataRow dataRow = null;
            DbObject.TableBase table = new DbObject.StockMoveTable(GVar.Db);
            DataTable dtEmpty = null;

            // Creates one transfer row through StockMoveTable, using an empty table of its schema
            // for the new row.
            dtEmpty = GVar.Db.GetEmptyDataTable(table.TableName);
            dataRow = table.GetNewRow(dtEmpty);
            dataRow["dealdate"] = dtpStockDate.DateTime;
            dataRow["ocode_o"] = iOcodeOut;
            dataRow["scode_o"] = iScodeOut;
            dataRow["ocode_i"] = iOcodeIn;
            dataRow["scode_i"] = iScodeIn;
            dataRow["pcode"] = iPcode;
            dataRow["qty_box"] = 0;
            dataRow["qty_bowl"] = 0;
            // The whole box quantity goes in as single units, with box and bowl counts at zero and
            // price zero.
            dataRow["qty_ea"] = dQty;
            dataRow["qty"] = dQty;
            dataRow["price"] = 0;
            dataRow["remarks"] = "포장박스자료";
            dataRow["data_creator"] = GVar.LoginUser.UserCode;
            dataRow["data_updater"] = GVar.LoginUser.UserCode;

            // Validation and insert failures return false with no error row.
            if (table.IsValidInput(SaveMode.ADDNEW, dataRow) == false) { return false; }
            if (table.InsertRow(dataRow, true) == false) { return false; }

            // nidx is read from the inserted row and stored on the box as stock_nidx, linking it
            // to the transfer.
            iNidx = (int)dataRow["nidx"];
            AfterStockMove(_nRow, iNidx);
            return true;
        }

        private void AfterStockMove(DataRow _nRow, int _iNidx_Move)
        {
            string sSql = string.Empty;

            // Stores the transfer's nidx on the box, which ties the box to its stock movement.
            sSql = "UPDATE makeboxpacklist AS a";
            sSql += " SET";
            // State 1 locks the box against cancel and against another move.
            sSql += " a.boxpackbox_state = 1";
            sSql += " , a.stock_nidx = " + _iNidx_Move.ToString();
            sSql += " WHERE";
            sSql += " a.midx = " + _nRow["midx"].ToString();

            // The grid row is marked as moved only when the UPDATE reports a changed row.
            if (GVar.Db.ExecuteNonQuerySilent(sSql) > 0)
            {
                _nRow["boxpackbox_state"] = 1;
                _nRow.AcceptChanges();
            }
        }
        #endregion

        /// <summary>
        /// 포장장소 관리
        /// </summary>
        private void btnPackPlace_Click(object sender, RoutedEventArgs e)
        {
            // After the place manager dialog is accepted, both the pack and box place combos are
            // refilled, keeping their current selections.
            MakePackPlaceCategoryManageWindow win = new MakePackPlaceCategoryManageWindow();
            win.Owner = Owner;
            if (win.ShowDialog().Equals(true))
            {
                Modules.FillComboBoxUtil.Fill(cmbPackPlace, DbObject.MakePackPlaceCategoryTable.GetFillComboBoxData(), Modules.FillComboBoxUtil.TopItemType.NONE, cmbPackPlace.SelectedValue);
                Modules.FillComboBoxUtil.Fill(cmbBoxPackPlace, DbObject.MakePackPlaceCategoryTable.GetFillComboBoxData(), Modules.FillComboBoxUtil.TopItemType.NONE, cmbBoxPackPlace.SelectedValue);
            }
        }

        /// <summary>
        /// 포장자 관리
        /// </summary>
        private void btnPackEmployees_Click(object sender, RoutedEventArgs e)
        {
            // After the employee manager dialog is accepted, both the pack and box employee combos
            // are refilled, keeping their current selections.
            MakePackEmployeesCategoryManageWindow win = new MakePackEmployeesCategoryManageWindow();
            win.Owner = Owner;
            if (win.ShowDialog().Equals(true))
            {
                Modules.FillComboBoxUtil.Fill(cmbPackEmployees, DbObject.MakePackEmployeesCategoryTable.GetFillComboBoxData(), Modules.FillComboBoxUtil.TopItemType.NONE, cmbPackEmployees.SelectedValue);
                Modules.FillComboBoxUtil.Fill(cmbBoxPackEmployees, DbObject.MakePackEmployeesCategoryTable.GetFillComboBoxData(), Modules.FillComboBoxUtil.TopItemType.NONE, cmbBoxPackEmployees.SelectedValue);
            }
        }
        #endregion
    }
}
