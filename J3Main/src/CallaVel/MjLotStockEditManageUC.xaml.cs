/*
 * Lists the current stock of lot-managed products for each office and storehouse, and also for
 * each rack and rack case when the WMS add-on is on. For each row it compares that stock with the
 * remaining quantity tracked by lots, then lets the user enter type-3 lot rows for the selected
 * product to close the gap. Filter changes raise a query click, which runs RefreshSheet_Main; that
 * method builds and loads the main table and then adds exp_qty and dif_qty through
 * RefreshSheetExpStock and GetExpStockTotal. Focusing a main row stores it in m_dtRowMain, and
 * RefreshData_Exp then loads that product's lot rows followed by one blank entry row. Saving or
 * deleting a lot row calls RefreshSheetEachExpStock, which recomputes the stored main row and
 * copies its new difference into the entry row. The insert, delete and sort handlers all assume
 * that the entry row is the last row of m_dtTable_Exp.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Utils;
using DevExpress.Data;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using CallaVel.DbObject;
using System.Windows.Controls.Primitives;
using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace CallaVel
{
    /// <summary>
    /// 로트재고조정입력 관리 및 검색하는 화면
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class MjLotStockEditManageUC : MdiChildCommon
    {
        #region 1. 생성자 및 멤버 변수

        /// <summary>
        /// Main-grid table loaded by RefreshSheet_Main and bound to dataGrid1. After each load it
        /// gains the computed exp_qty and dif_qty columns; each query disposes the previous table
        /// and replaces it.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// Lot rows of type 3 for the focused main row, with one unsaved entry row kept at the end;
        /// bound to dataGrid_Exp and disposed and replaced on every row change.
        /// </summary>
        DataTable m_dtTable_Exp;
        /// <summary>
        /// Focused main-grid row. It supplies the product, office, storehouse and rack keys to
        /// GetExpStockTotal(true), RefreshData_Exp and AddNewRow_Exp, and it receives the per-row
        /// totals from RefreshSheetEachExpStock.
        /// </summary>
        DataRow m_dtRowMain;

        /// <summary>
        /// Per-user form settings: saved pane widths, product-group selections and the checkbox
        /// that includes unlinked outbound rows.
        /// </summary>
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        /// <summary>
        /// 초기화
        /// </summary>
        public MjLotStockEditManageUC()
        {
            InitializeComponent();

            // The grid configuration is looked up by the form configuration's ID, so the form
            // configuration must be loaded first.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        /// <summary>
        /// 폼 로드
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the screen closes before any combo box or grid is set
            // up.
            if (LoadedCommon(m_cfgForm) == false)
            {
                Close();
                return;
            }
           

            #region A. 콤보박스

            // The office list gets an ALL entry at index 0 and starts on the login user's office.
            // Across this screen, SelectedIndex 0 means "no office filter".
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);

            //권한 설정값에따라
            if (GVar.LoginUser.IsAdmin == false
                && OfficesTable.GetCountAll(GVar.Db, false) > 1
                && GVar.Auth.AllOfficeStockView == false
                )
            {
                // A non-admin user who lacks all-office stock view, on a database with more than
                // one office, is locked to their own office. The explanation prompt is shown each
                // time until the user answers Yes, which stores false in the PC setting so it no
                // longer appears.
                if (bool.Parse(GVar.ConfigPC.GetValue("재고조회 권한설명", bool.TrueString)) == true)
                {
                    if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04904, GVar.LoginUser.UserName), Properties.Resources.Str04901, false) == MessageBoxResult.Yes)
                    {
                        GVar.ConfigPC.SetValue("재고조회 권한설명", bool.FalseString);
                    }
                }
                // Disabling the combo keeps the query restricted to the preselected office,
                // because RefreshSheet_Main reads only the combo's selection.
                cmbOffice.IsEnabled = false;
            }

            //상품분류
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, null);
            //창고
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(Int32.Parse(cmbOffice.SelectedValue.ToString()), ""), FillComboBoxUtil.TopItemType.ALL, null);

            //상품그룹
            FillComboBoxUtil.Fill(cmbProductCategory2, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("로트상품재고조정_상품그룹1", "-1"));
            // Both product-group combos start on the values saved by their SelectionChanged
            // handlers; -1 is the default when nothing has been saved.
            FillComboBoxUtil.Fill(cmbProductCategory3, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("로트상품재고조정_상품그룹2", "-1"));

            // The rack and rack-case filters exist only with the WMS add-on. The rack-case list is
            // built from the rack combo's current value, so the rack combo must be filled first.
            if( GVar.ConfigDB.AddonWms)
            {
                dck_Rack.Visibility = Visibility.Visible;
                // The first rack list uses the login user's storehouse code rather than the
                // storehouse combo. cmbStoreHouses_SelectionChanged refills it from the combo
                // later.
                FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(GVar.LoginUser.StoreHouseCode, ""), FillComboBoxUtil.TopItemType.ALL, null);
                dck_RackCase.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData((int)cmbRack.SelectedValue, ""), FillComboBoxUtil.TopItemType.ALL, null);
            }

            #endregion
            

            //상품검색환경설정
            if(bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출","False")))
            {
                // Three PC settings choose one of three search-window parameter types for the
                // product box. The first setting wins, then the negated short-form setting, then
                // the short form itself. Every choice allows multi-select and hides box, set and
                // multi-quantity data. fbProduct_GotFocus checks the same settings again.
                ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params("");
                param.IsAllowMultiSelect = true;
                param.IsShowBoxData = false;
                param.IsShowSetData = false;
                param.IsMultiQtyView = false;

                fbProduct.Parms = param;
            }
            else  if(!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출","False")))
            {
                // Used when the first setting is off and the short-form setting is also off.
                ProductFindWindow.Params param = new ProductFindWindow.Params("");
                param.IsAllowMultiSelect = true;
                param.IsShowBoxData = false;
                param.IsShowSetData = false;
                param.IsMultiQtyView = false;
               
                fbProduct.Parms = param;
            }
            else
            {
                // Used only when the short-form search setting is on.
                ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params("");
                param.IsAllowMultiSelect = true;
                param.IsShowBoxData = false;
                param.IsShowSetData = false;
                param.IsMultiQtyView = false;

                fbProduct.Parms = param;
            }


            // Restores the checkbox that GetExpStockTotal reads. When it is checked, sale and move
            // rows that have no lot link also reduce the remaining lot quantity.
            chkNoLotCodeYn.IsChecked = bool.Parse(m_cfgForm.GetValue("로트재고조정_수동출고내역포함",false.ToString())); 
            // Runs after the combo boxes are filled, because InitSpread_Main reads configuration
            // flags but not the combos.
            InitSpread();
        }

        /// <summary>
        /// 스프래드 초기화 
        /// </summary>
        private void InitSpread()
        {
             // Restores the widths of the left and right panes. The text "-1" means nothing was
             // saved, and the defaults are then 1* and 0.4*. Saved text comes from
             // GridLength.ToString in Window_Closing (for example "0.4*"), which
             // GridLengthConverter parses back.
             GridLengthConverter converer = new GridLengthConverter();
            //창 높이
          
            if (m_cfgForm.GetValue("cdf_left", "-1") == "-1")
            {
                // Default: the left pane takes the remaining width at star weight 1.
                cdf_left.Width = (GridLength)converer.ConvertFromString("1*");
            }
            else
            {
                // Restores the saved left pane width.
                cdf_left.Width = (GridLength)converer.ConvertFromString(m_cfgForm.GetValue("cdf_left", "0").ToString());
            }

            // The right pane is sized the same way as the left one.
            if (m_cfgForm.GetValue("cdf_right", "-1") == "-1")
            {
                // Default right pane star weight 0.4, so with both defaults the right pane gets
                // about 0.4 / 1.4 of the star width.
                cdf_right.Width = (GridLength)converer.ConvertFromString("0.4*");
            }
            else
            {
                // Restores the saved right pane width.
                cdf_right.Width = (GridLength)converer.ConvertFromString(m_cfgForm.GetValue("cdf_right", "0").ToString());
            }


            // The main grid is set up before the lot grid. Both receive the same grid
            // configuration object.
            InitSpread_Main();
            InitSpread_Sub();
        }

        /// <summary>
        /// 스프래드 초기화 
        /// </summary>
        private void InitSpread_Main()
        {
            // Hides the box, bowl and piece columns according to the global box and bowl flags.
            // piece_qty follows the box flag, because pieces are what is left after boxes.
            dataGrid1.SetColumnHidden("packqty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("piece_qty", !GVar.IsBoxUse);

            // Applies the read-only VIEW style with a row-count summary to the main grid.
            dataGrid1.SetMjStyle(m_cfgGrid,this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjWpfControls.MjDataGrid.CustomSummaryType.COUNT);

            // Quantity columns use the database's configured decimal places. The box, bowl and
            // piece counts below use 0 because the query produces them by integer division.
            dataGrid1.SetColumnTypeNumber("cur_qty", GVar.ConfigDB.OptQtyDecNum, false,false);
            dataGrid1.SetColumnTypeNumber("exp_qty", GVar.ConfigDB.OptQtyDecNum, false,false);
            dataGrid1.SetColumnTypeNumber("dif_qty", GVar.ConfigDB.OptQtyDecNum, false,false);
            dataGrid1.SetColumnTypeNumber("packqty", GVar.ConfigDB.OptQtyDecNum, false,false);
            dataGrid1.SetColumnTypeNumber("bowlpackqty", GVar.ConfigDB.OptQtyDecNum, false, false);
            dataGrid1.SetColumnTypeNumber("box_qty", 0,false,false);
            dataGrid1.SetColumnTypeNumber("bowl_qty", 0, false, false);
            dataGrid1.SetColumnTypeNumber("piece_qty", 0, false, false);

            // The rack name columns come from the query only with the WMS add-on. Without it they
            // are hidden and also removed from the column chooser, so users cannot bring them
            // back.
            if (GVar.ConfigDB.AddonWms == false)
            {
                dataGrid1.Columns.GetColumnByFieldName("rname").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rname").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname").ShowInColumnChooser = false;
            }
        }

        /// <summary>
        /// Sets up the editable lot grid with the NORMAL style and no summary row.
        /// </summary>
        private void InitSpread_Sub()
        {
            dataGrid_Exp.SetMjStyle(m_cfgGrid,this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.None);

            // The incoming quantity (f_qty) and c_qty columns use the configured quantity decimal
            // places.
            dataGrid_Exp.SetColumnTypeNumber("f_qty", GVar.ConfigDB.OptQtyDecNum, false,false);
            dataGrid_Exp.SetColumnTypeNumber("c_qty", GVar.ConfigDB.OptQtyDecNum, false,false);
        }

        /// <summary>
        /// 폼 보여짐
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 폼 권한 설정
            if (GVar.Auth.CheckAuth(GetType().Name
                    , AuthorityType.VIEW_OR_USE
                    , false
                    , true
                    , true) == false)
            {
                // A user without view or use permission for this screen gets no further setup.
                Close();
                return;
            }

            // Without input permission, lot_code and f_qty are made read-only. These are the only
            // tab-stop columns, and a lot_code edit is the only thing that inserts a row.
            if (GVar.Auth.CheckAuth(GetType().Name
                , AuthorityType.INPUT
                , false
                , true
                , true) == false)
            {
                dataGrid_Exp.Columns["lot_code"].AllowEditing = DefaultBoolean.False;
                dataGrid_Exp.Columns["f_qty"].AllowEditing = DefaultBoolean.False;
            }

            // Initial focus goes to the product search box.
            fbProduct.Focus();
        }

        /// <summary>
        /// 폼 닫기
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Runs the common close step, then saves the layout of both grids and the pane widths
            // that InitSpread reads on the next open.
            ClosingCommon(m_cfgForm);

            dataGrid1.MjSaveLayout();
            dataGrid_Exp.MjSaveLayout();

            // GridLength.ToString produces text such as "1*", which GridLengthConverter accepts on
            // the next load.
            m_cfgForm.SetValue("cdf_left", cdf_left.Width.ToString());
            m_cfgForm.SetValue("cdf_right", cdf_right.Width.ToString());
        }

        void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea)
        {
            // On tab activation, passes the main grid and the office combo to BugFixGridFocus.
            BugFixGridFocus(dataGrid1, cmbOffice);
        }

        /// <summary>
        /// 폼 키다운
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keyboard shortcuts, active only with no modifier keys: F4 delete, F5 query, F7
            // print, F8 Excel, Esc close. Each shortcut goes through its button's click so that
            // the same permission and commit steps run.
            switch (e.Key)
            {
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    // While a lot-grid cell editor is open, Esc is left unhandled, so the editor
                    // can cancel its edit instead of the screen closing.
                    if (dataGrid_Exp.View.ActiveEditor != null)
                    {
                        return;
                    }
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }


        #endregion
        #region 4. 도구모음 버튼


        /// <summary>
        /// 인쇄 버튼  클릭
        /// </summary>
        private void btnPrint_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // 권한 확인
            if (GVar.Auth.GetValue("(GV)PrintYn"
               , AuthorityType.VIEW_OR_USE
               , false
               , true) == false)
            {
                // Printing needs its own permission, separate from this screen's view permission.
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            // Commits any open lot-grid cell first. This runs CellValueChanged and saves the edit
            // and the updated main-row quantities before printing.
            CommitExpGrid();

            MjDataGridPrintContent pcontent = new MjDataGridPrintContent();
            pcontent.Header.Title = Title;
            // The main grid is printed in landscape under the screen title; the lot grid is not
            // printed.
            pcontent.IsLandscape = true;
            dataGrid1.PrintDialog(pcontent, false);
        }




        /// <summary>
        /// 엑셀로 내보내기 버튼  클릭
        /// </summary>
        private void btnExcel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Commits pending lot-grid edits before exporting, so the exported exp_qty and dif_qty
            // reflect them.
            CommitExpGrid();

            GMod.ExportToExcel(dataGrid1);
        }

        /// <summary>
        /// 닫기 버튼 클릭
        /// </summary>
        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Commits pending lot-grid edits so that a typed value is saved before the screen
            // closes.
            CommitExpGrid();

            Close();
        }

        #endregion


        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Every filter handler raises this click, so pending lot edits are always committed
            // before the main table is replaced.
            CommitExpGrid();

            RefreshSheet_Main();
        }

        /// <summary>
        /// 메인 Spread의 Sheet 새로 고침
        /// </summary>
        private void RefreshSheet_Main()
        {
            // Builds one SQL text by concatenation. Its joins and conditions depend on whether a
            // single office is chosen (SelectedIndex > 0), whether a single storehouse is chosen,
            // on the WMS add-on and on the product search box. It then loads m_dtTable, adds the
            // lot comparison columns and binds the grid.
            string sql = string.Empty;
            sql += @"SELECT p.prod_cate_code, pc.name AS category_name, p.code AS pcode";
            sql += @", p.code1 AS pcode1, p.code2 As pcode2, p.pce_bcode1, p.name AS pname, p.norm, p.unit";
            sql += @", d.ocode, o.comp_name AS officename, sh.name AS storehouse";
            sql += @", sh.code AS scode, p.packqty, p.bowlpackqty, IFNULL(i.qty, 0) as cur_qty";
            sql += @", d.buyprice, p.code2, p.pce_bcode1 AS barcode, d.saleprice, d.baseprice, p.stock_mng_yn, i.qty * d.buyprice as buy_stockprice, i.qty * d.saleprice as sale_stockprice";

            
            // Splits stock into box, bowl and piece counts. For example, qty 27 with packqty 10
            // and bowlpackqty 3 gives 2 boxes, then 7 left gives 2 bowls and 1 piece. Without
            // bowls it gives 2 boxes and 7 pieces.
            if (GVar.IsBowlUse)
            {
                sql += @", i.qty DIV p.packqty as box_qty, MOD(i.qty, p.packqty) DIV p.bowlpackqty as bowl_qty";
                sql += @",  MOD(MOD(i.qty, p.packqty), p.bowlpackqty) as piece_qty";
                // loadplace comes from product_loadplace only when a single office is chosen,
                // because that LEFT JOIN is added only in that case. Otherwise an empty text
                // column keeps the field present for the grid.
                if (cmbOffice.SelectedIndex > 0)
                {
                    sql += @", pl.loadplace as loadplace";
                }
                else
                {
                    sql += @", '' as loadplace";
                }
            }
            else
            {
                // Used when bowls are off: box_qty is whole packs and piece_qty is everything left
                // over.
                sql += @", i.qty DIV p.packqty as box_qty, MOD(i.qty, p.packqty) as piece_qty";
                if (cmbOffice.SelectedIndex > 0)
                {
                    sql += @", pl.loadplace as loadplace";
                }
                else
                {
                    sql += @", '' as loadplace";
                }
            }

            sql += @", pm.name AS prod_maker ";
            sql += @" ,p.remarks";

            // rcode and rccode must be selected when WMS is on, because RefreshSheetExpStock,
            // AddNewRow_Exp and RefreshData_Exp filter on them.
            if (GVar.ConfigDB.AddonWms)
            {
                sql += @",i.rcode AS rcode, IFNULL(wr.name,'') AS rname";
                sql += @",i.rccode AS rccode, IFNULL(wrc.name,'') AS rcname";
            }

            // FROM (왼쪽)
            sql += @" FROM product_m AS p INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            // With a single office, product_d is joined only for that office. With ALL, every
            // office's product_d row gives its own result row.
            sql += @" INNER JOIN product_d AS d ON (p.code = d.pcode";
            if (cmbOffice.SelectedIndex > 0)
            {
                sql += @" AND d.ocode = " + cmbOffice.SelectedValue.ToString();
            }
            sql += @")";
            sql += @" INNER JOIN product_maker AS pm ON ( p.maker_code = pm.code ) ";

            // The office/category restriction applies only when both the database flag and the
            // form flag are on. The office used is the selected one, or the login user's office
            // under ALL. The join is added only when GetOfficeXProudctCateogry returns true for
            // that office.
            if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"))
            && bool.Parse(m_cfgForm.GetValue("최종재고현황_사업장별지정상품소분류만검색", "True")) == true)
            {
                int nOfficesCode = 0;
                if (cmbOffice.SelectedIndex > 0)
                {
                    nOfficesCode = GMod.ConvertToInt(cmbOffice.SelectedValue.ToString());
                }
                else
                {
                    nOfficesCode = GVar.LoginUser.OfficeCode;
                }
                if (ProductCategoryTable.GetOfficeXProudctCateogry(nOfficesCode))
                {
                    sql += @" INNER JOIN office_x_product_category AS op ON ( pc.code = op.prod_cate_code AND op.ocode = " + nOfficesCode.ToString() + ")";
                }
            }

            // With a single office, office_x_storehouse is limited to that office, and also to the
            // chosen storehouse when there is one. Under ALL offices, os is tied to the product's
            // office through d.ocode = os.ocode instead.
            if (cmbOffice.SelectedIndex > 0)
            {
                sql = sql + " CROSS JOIN office_x_storehouse os ON (os.ocode = " + cmbOffice.SelectedValue?.ToString();

                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    sql = sql + " AND os.scode = " + cmbStoreHouses.SelectedValue?.ToString() + ") ";
                }
                else
                {
                    sql += @")";
                }

                sql += @" INNER JOIN storehouses sh ON (os.scode = sh.code)  ";
            }
            else
            {
                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    sql = sql + " CROSS JOIN office_x_storehouse os INNER JOIN  storehouses sh ON (os.scode = sh.code AND d.ocode = os.ocode AND sh.code = " + cmbStoreHouses.SelectedValue?.ToString() + ") ";

                }
                else
                {
                    sql += @" CROSS JOIN office_x_storehouse os  INNER JOIN storehouses sh ON (os.scode = sh.code AND d.ocode = os.ocode)  ";
                }
            }

            // Tying the office to both os and d keeps each row's office, storehouse and product_d
            // prices consistent.
            sql += @" INNER JOIN offices AS o ON ( os.ocode = o.code AND o.code = d.ocode) ";
            // The stock_current join is built in pieces. Its office and storehouse conditions are
            // either literal selected codes or column equalities when ALL is chosen. The ON clause
            // is closed only after the rack conditions.
            sql += @" INNER JOIN stock_current AS i ON  ( p.code = i.pcode ";

            if (cmbStoreHouses.SelectedIndex > 0)
            {
                // With a chosen storehouse, both this column equality and the literal code below
                // are added; they limit i to the same storehouse.
                sql += @"  AND i.scode = sh.code ";

            }

            if (cmbOffice.SelectedIndex > 0)
            {
                sql = sql + " AND i.ocode = " + cmbOffice.SelectedValue.ToString();
            }
            else
            {
                sql += @" AND i.ocode = o.code";
            }
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                sql = sql + " AND i.scode = " + cmbStoreHouses.SelectedValue.ToString();
            }
            else
            {
                sql += @" AND os.scode = i.scode ";
            }


            // The rack and rack-case filters go inside the stock_current ON clause, so they limit
            // which stock rows join.
            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbRack.SelectedIndex > 0)
                {
                    sql = sql + " AND i.rcode = " + cmbRack.SelectedValue.ToString();
                }
                if (cmbRackCase.SelectedIndex > 0)
                {
                    sql = sql + " AND i.rccode = " + cmbRackCase.SelectedValue.ToString();
                }
            }
            // Closes the stock_current ON clause opened above.
            sql += @") ";

            if (GVar.ConfigDB.AddonWms)
            {
                // These are inner joins, so stock rows whose rack or rack case has no matching row
                // do not appear, even though the selected names are wrapped in IFNULL.
                sql += " INNER JOIN wms_rack AS wr ON (i.rcode = wr.code)";
                sql += " INNER JOIN wms_rack_case AS wrc ON (i.rccode = wrc.code)";
            }

            if (cmbOffice.SelectedIndex > 0)
            {
                // Load places are looked up only for a single office. This matches the
                // pl.loadplace column selected above; under ALL that column is the empty literal.
                sql += @" LEFT JOIN product_loadplace AS pl ON ( d.pcode = pl.pcode ";
                if (cmbOffice.SelectedIndex > 0)
                {
                    sql += @" AND os.scode = pl.scode"
                        + @"  AND d.ocode = pl.ocode";
                    sql = sql + " AND pl.ocode = " + cmbOffice.SelectedValue.ToString();
                }
                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    sql += @" AND sh.code = pl.scode ";
                    sql = sql + " AND pl.scode = " + cmbStoreHouses.SelectedValue.ToString();
                }
                sql += @")";
            }

            // WHERE 1 = 1 lets every later condition begin with AND. The fixed conditions keep
            // only lot-managed, visible, non-set products.
            sql += @" WHERE 1 = 1";
            sql += @" AND p.mj_lot_yn = true";

            //보이는 상품
            sql += @" AND p.hidden = 0";
            sql += @" AND p.set_yn = 0 ";

            // The product filter has a priority order. A multi-select result is used first.
            // Otherwise a positive single code is used. Otherwise the typed name and the category
            // prefix are used.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    // A single chosen product ignores the name text and the category combo.
                    sql = sql + " AND d.pcode = " + fbProduct.Code;
                }
                else
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        // Backslashes and single quotes are doubled so that the typed text stays
                        // one SQL string. No wildcards are added, so the name must match the whole
                        // text unless the user types % or _.
                        sql = sql + " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
                    }
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        // Category is a prefix match on code2. For example, a selected value A1
                        // matches code2 values A1 and A105.
                        sql = sql + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                    }
                }
            }
            else
            {
                // ResultMutiCode is appended directly after p.code, so it must already contain the
                // comparison operator and its values.
                sql += String.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
            }


            if (cmbProductCategory2.SelectedIndex > 0)
            {
                // The product-group filters apply in every search mode, including the
                // single-product and multi-select modes.
                sql = sql + " AND p.prod_cate_code2 = " + cmbProductCategory2.SelectedValue?.ToString();

            }
            if (cmbProductCategory3.SelectedIndex > 0)
            {
                sql = sql + " AND p.prod_cate_code3 = " + cmbProductCategory3.SelectedValue?.ToString();
            }


            // Hidden office-product rows are excluded only when both the database flag and the
            // form flag are on.
            if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"))
           && bool.Parse(m_cfgForm.GetValue("최종재고현황_사업장별지정상품만검색", "True")) == true)
            {
                sql += @" AND d.hidden = 0";

            }

            // Hidden storehouses are always excluded. The order groups rows by category, then
            // product, then storehouse, and with WMS then by rack and rack case.
            sql += @" AND sh.hidden = 0";
            sql += @" ORDER BY pc.name, p.prod_cate_code, p.name, p.norm, p.code, sh.name, sh.code";
            if (GVar.ConfigDB.AddonWms)
            {
                sql += @",i.rcode";
                sql += @",i.rccode";
            }


            try
            {
                // The previous table is disposed before the new query replaces it.
                if (m_dtTable != null)
                {
                    m_dtTable.Dispose();
                }
                m_dtTable = GVar.Db.GetDataTable(sql);
            }
            catch (Exception err)
            {
                // On a query failure the error is reported and the method returns before the grid
                // is rebound.
                GMod.ExceptionCommon(err);
                return;
            }
              
            if (m_dtTable.Rows.Count == 0)
            {
                // An empty result shows a short message but still binds, so the grid empties.
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
            }

            //임시 추가 컬럼 처리
            if (m_dtTable.Columns.IndexOf("exp_qty") == -1)
            {
                DataColumn col = new DataColumn("exp_qty", typeof(double));
                col.DefaultValue = 0;
                m_dtTable.Columns.Add(col);
            }
            if (m_dtTable.Columns.IndexOf("dif_qty") == -1)
            {
                DataColumn col = new DataColumn("dif_qty", typeof(double));
                col.DefaultValue = 0;
                m_dtTable.Columns.Add(col);
            }




            //잔량 업데이트
            RefreshSheetExpStock();

            // Binding happens after the computed columns are filled, so the grid shows the final
            // values immediately.
            dataGrid1.ItemsSource = m_dtTable;

            // 포커스
            dataGrid1.Focus();
        }

        /// <summary>
        /// Computes lot totals for all keys in a single query and matches each main row with
        /// DataTable.Select on product, office and storehouse (and rack and rack case with WMS).
        /// For example, cur_qty 50 with remain_qty 42 gives exp_qty 42 and dif_qty 8. A row with no
        /// match keeps exp_qty 0, so dif_qty equals cur_qty.
        /// </summary>
        private void RefreshSheetExpStock()
        {
            if (m_dtTable == null) { return; }
            if (m_dtTable.Rows.Count == 0) { return; }


            string sql = string.Empty;
            string filter = string.Empty;
            DataTable dtResult = null;
            sql = GetExpStockTotal();
            dtResult = GVar.Db.GetDataTable(sql);
            // With a null result the method returns before any dif_qty is computed, so dif_qty
            // stays at its default of 0.
            if (dtResult == null) {
                return;
            }
            // With no lot totals at all, every row's difference is its current quantity minus the
            // default exp_qty of 0.
            if (dtResult.Rows.Count == 0)
            {
                foreach (DataRow dr in m_dtTable.Rows)
                {
                    dr["dif_qty"] = double.Parse(dr["cur_qty"].ToString()) - double.Parse(dr["exp_qty"].ToString());
                }
                return;
            }

            foreach (DataRow dr in m_dtTable.Rows)
            {
                filter = "pcode = " + dr["pcode"].ToString();
                filter = filter + " AND ocode = " + dr["ocode"].ToString();
                filter = filter + " AND scode = " + dr["scode"].ToString();
                if (GVar.ConfigDB.AddonWms)
                {
                    filter = filter + " AND rcode = " + dr["rcode"].ToString();
                    filter = filter + " AND rccode = " + dr["rccode"].ToString();
                }

                // The filter values are numeric codes taken from the row, so the Select expression
                // compares numbers without quoting.
                DataRow[] selectRows = dtResult.Select(filter);

                if (selectRows.Length == 0)
                {
                    dr["dif_qty"] = double.Parse(dr["cur_qty"].ToString()) - double.Parse(dr["exp_qty"].ToString());
                    continue;
                }
                else
                {

                    // Only an exact single match is applied. The outer GROUP BY in
                    // GetExpStockTotal gives one row per key, and any other count leaves the row
                    // unchanged.
                    if (selectRows.Length == 1)
                    {

                        dr["exp_qty"] = double.Parse(selectRows[0]["remain_qty"].ToString());
                        dr["dif_qty"] = double.Parse(dr["cur_qty"].ToString()) - double.Parse(selectRows[0]["remain_qty"].ToString());

                        // AcceptChanges stops these computed values from leaving the main row in a
                        // modified state.
                        dr.AcceptChanges();
                    }
                }


            }

        }

        /// <summary>
        /// Remaining lot quantity per key: lot-stock quantities (f_qty) minus lot-linked sale
        /// quantities minus lot-linked move quantities, each summed in its own UNION ALL branch and
        /// then regrouped. For example, f_qty 100, s_qty 30 and m_qty 20 give remain_qty 50. With
        /// _bEachYn every branch is limited to m_dtRowMain's keys, so m_dtRowMain must be set
        /// first.
        /// </summary>
        private string GetExpStockTotal(bool _bEachYn = false)
        {
            string sql = string.Empty;
            sql = @"SELECT";
            sql += @" a.pcode, a.ocode, a.scode";

            if(GVar.ConfigDB.AddonWms)
            {
                sql += @" ,a.rcode, a.rccode";
            }

            sql += @" ,SUM(a.f_qty) AS f_qty";
            sql += @" ,SUM(a.s_qty) AS s_qty";
            sql += @" ,SUM(a.m_qty) AS m_qty";
            // remain_qty is computed after the outer regroup, so all three sources for a key
            // combine into one figure.
            sql += @" ,SUM(a.f_qty) - SUM(a.s_qty) - SUM(a.m_qty) AS remain_qty";
            sql += @" FROM(";

            #region 입고수량
            sql += @" SELECT";
            sql += @" a.pcode, a.ocode, a.scode";
            if (GVar.ConfigDB.AddonWms)
            {
                sql += @" , a.rcode, a.rccode";
            }

            sql += @" , SUM(a.f_qty) f_qty";
            sql += @" , 0 AS s_qty";
            sql += @" , 0 AS m_qty";
            sql += @" FROM mj_lot_stock AS a";
            sql += @" WHERE 1 = 1";
            // The per-row filter is applied inside each branch before grouping, so only the
            // selected product's rows are summed.
            if (_bEachYn)
            {
                sql = sql + " AND a.pcode = " + m_dtRowMain["pcode"].ToString();
                sql = sql + " AND a.ocode = " + m_dtRowMain["ocode"].ToString();
                sql = sql + " AND a.scode = " + m_dtRowMain["scode"].ToString();
                if (GVar.ConfigDB.AddonWms)
                {
                    sql = sql + " AND a.rcode = " + m_dtRowMain["rcode"].ToString();
                    sql = sql + " AND a.rccode =" + m_dtRowMain["rccode"].ToString();
                }
            }
           
            sql += @" GROUP BY a.pcode, a.ocode, a.scode";
            if (GVar.ConfigDB.AddonWms)
            {
                sql += @" ,a.rcode, a.rccode";
            }
             
            #endregion
            #region 판매수량
            sql += @" UNION all";
            sql += @" SELECT";
            sql += @" a.pcode, s.ocode, d.scode";

            if (GVar.ConfigDB.AddonWms)
            {
                sql += @" , d.rcode, d.rccode";
            }
            sql += @" , 0 AS f_qty";
            sql += @" , SUM(a.qty) AS s_qty";
            sql += @" , 0 AS m_qty";
            sql += @" FROM sale_d_mj_lot AS a";
            sql += @" INNER JOIN sale_m AS s ON a.midx = s.midx";
            sql += @" INNER JOIN sale_d AS d ON a.midx = d.midx AND a.seq = d.seq";
            sql += @" WHERE 1 = 1";
            // When the checkbox is unchecked, only sale rows linked to a lot (mj_lot_midx not
            // null) count. Checking it also counts sale rows that have no lot link.
            if (chkNoLotCodeYn.IsChecked == false)
            {
                sql += @" AND a.mj_lot_midx IS NOT NULL";
            }
            if (_bEachYn)
            {
                sql = sql + " AND a.pcode = " + m_dtRowMain["pcode"].ToString();
                sql = sql + " AND s.ocode = " + m_dtRowMain["ocode"].ToString();
                sql = sql + " AND d.scode = " + m_dtRowMain["scode"].ToString();
                if (GVar.ConfigDB.AddonWms)
                {
                    sql = sql + " AND d.rcode = " + m_dtRowMain["rcode"].ToString();
                    sql = sql + " AND d.rccode =" + m_dtRowMain["rccode"].ToString();
                }
            }
          
            sql += @" GROUP BY a.pcode, s.ocode, d.scode";
            if (GVar.ConfigDB.AddonWms)
            {
                sql += @",d.rcode, d.rccode";
            }
            #endregion
            #region 이고수량
            sql += @" UNION all";
            sql += @" SELECT";
            // Moves are counted against their source office, storehouse and rack (the _o columns),
            // so moved stock leaves the source key's remaining quantity.
            sql += @" a.pcode, b.ocode_o AS ocode, b.scode_o AS scode";
            if (GVar.ConfigDB.AddonWms)
            {
                sql += @" , b.rcode_o AS rcode, b.rccode_o AS rccode";
            }
            sql += @" , 0 AS f_qty";
            sql += @" , 0 AS s_qty";
            sql += @" , SUM(a.qty) AS m_qty";
            sql += @" FROM stock_move_mj_lot AS a";
            sql += @" INNER JOIN stock_move AS b ON a.midx = b.nidx";
            sql += @" WHERE 1 = 1";
            // The same checkbox rule as for sales applies to move rows.
            if (chkNoLotCodeYn.IsChecked == false)
            {
                sql += @" AND a.mj_lot_midx IS NOT NULL";
            }
            if (_bEachYn)
            {
                sql = sql + " AND a.pcode = " + m_dtRowMain["pcode"].ToString();
                sql = sql + " AND b.ocode_o = " + m_dtRowMain["ocode"].ToString();
                sql = sql + " AND b.scode_o = " + m_dtRowMain["scode"].ToString();
                if (GVar.ConfigDB.AddonWms)
                {
                    sql = sql + " AND b.rcode_o = " + m_dtRowMain["rcode"].ToString();
                    sql = sql + " AND b.rccode_o =" + m_dtRowMain["rccode"].ToString();
                }
            }

            sql += @" GROUP BY a.pcode, b.ocode_o, b.scode_o";
            if (GVar.ConfigDB.AddonWms)
            {
                sql += @" , b.rcode_o, b.rccode_o";
            }
            #endregion
            // The outer query merges the three branches, so a key that appears in any one of them
            // yields a single row, with 0 for the branches that do not contain it.
            sql += @" ) AS a";
            sql += @" GROUP BY a.pcode, a.ocode, a.scode";
            if (GVar.ConfigDB.AddonWms)
            {
                sql += @" ,a.rcode, a.rccode";
            }
            return sql;
        }

        

        #region 3. 콤보박스
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No removed item means nothing was selected before, as when a combo is first filled,
            // so no refresh runs.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Clears the grid before refilling the storehouse list, so rows from the old office
            // are not shown while the lists change.
            dataGrid1.ItemsSource = null;
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(Int32.Parse(cmbOffice.SelectedValue.ToString()), ""), FillComboBoxUtil.TopItemType.ALL, null);

            // Under ALL offices, the office name column is shown just left of the storehouse
            // column. With a single office it is hidden, since every row has the same office.
            if (cmbOffice.SelectedIndex == 0)
            {
                dataGrid1.Columns["officename"].VisibleIndex = dataGrid1.Columns["storehouse"].VisibleIndex - 1;
                dataGrid1.Columns["officename"].Visible = true;
            }
            else
            {
                dataGrid1.Columns["officename"].VisibleIndex = 0;
                dataGrid1.Columns["officename"].Visible = false;
            }
            // Raising the click runs btnQuery_Click, which commits lot edits and reloads the main
            // table with the new filter.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            dataGrid1.ItemsSource = null;
            // With WMS, the rack list is rebuilt for the newly selected storehouse. A null
            // selection leaves the old rack list in place.
            if(GVar.ConfigDB.AddonWms)
            {
                if (cmbStoreHouses.SelectedValue != null)
                {
                    int storehouseCode = int.Parse(cmbStoreHouses.SelectedValue.ToString());
                    FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(storehouseCode, ""), FillComboBoxUtil.TopItemType.ALL, null);
                }                
            }
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }


        private void cmbRack_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            dataGrid1.ItemsSource = null;
            // With WMS, the rack-case list is rebuilt from the newly selected rack.
            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbRack.SelectedValue != null)
                {
                    int rackCode = int.Parse(cmbRack.SelectedValue.ToString());
                    FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData(rackCode, ""), FillComboBoxUtil.TopItemType.ALL, null);
                }
            }
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbRackCase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            // A rack case only narrows the stock_current join, so no dependent list needs
            // rebuilding.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }


        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category picker and, on OK, selects the returned code2 in the category
            // combo, then runs the query.
            ProductCategoryPopUpWindow dialog = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            dialog.Owner = Owner;
            if (dialog.ShowDialog() == true)
            {
                cmbProductCategory.SelectedValue = dialog.Code2_Sub_Result;
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private void cmbProductCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            // Saves the group so Window_Loaded preselects it next time. A null selection just
            // writes the stored value back unchanged.
            if (cmbProductCategory2.SelectedValue != null)
            {
                m_cfgForm.SetValue("로트상품재고조정_상품그룹1", cmbProductCategory2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("로트상품재고조정_상품그룹1", m_cfgForm.GetValue("로트상품재고조정_상품그룹1", "-1"));
            }
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        private void cmbProductCategory3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            // Same saving rule as for the first group, under the second group's key.
            if (cmbProductCategory3.SelectedValue != null)
            {
                m_cfgForm.SetValue("로트상품재고조정_상품그룹2", cmbProductCategory3.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("로트상품재고조정_상품그룹2", m_cfgForm.GetValue("로트상품재고조정_상품그룹2", "-1"));
            }
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // A successful product search reloads the main grid. A failed search empties it
            // instead of leaving old rows.
            if (succ)
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
            else
            {
                dataGrid1.ItemsSource = null;
            }
        }

        /// <summary>
        /// Reapplies the search-window parameters when the PC settings have changed since load. It
        /// compares the parameter object's type name text ("Namespace.Outer+Inner" form), so the
        /// string literals must follow any rename of those classes.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            if(bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    //상품검색창 변경
                    ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params("");
                    param.IsAllowMultiSelect = true;
                    param.IsShowBoxData = false;
                    param.IsShowSetData = false;
                    param.IsMultiQtyView = false;

                    fbProduct.Parms = param;
                }

            }
            else if(!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출","False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    //상품검색창 변경
                    ProductFindWindow.Params param = new ProductFindWindow.Params("");
                    param.IsAllowMultiSelect = true;
                    param.IsShowBoxData = false;
                    param.IsShowSetData = false;
                    param.IsMultiQtyView = false;

                    fbProduct.Parms = param;
                }
            }
            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    //상품검색창 변경
                    ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params("");
                    param.IsAllowMultiSelect = true;
                    param.IsShowBoxData = false;
                    param.IsShowSetData = false;
                    param.IsMultiQtyView = false;

                    fbProduct.Parms = param;
                }
            }
        }
        #endregion
        #region 5. 메인 Grid 관련 메소드

        /// <summary>
        /// Sheet의 Cell의 Row이 바뀌었을 때
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Cleared first so that no later step uses the previous row if the new item is not a
            // data row.
            m_dtRowMain = null;
            dataGrid1.RowChangedSelection(e);

            // Without a routed event the method returns after the selection update, leaving
            // m_dtRowMain null and the lot grid as it was.
            if (e.RoutedEvent == null)
            {
                return;
            }

            if (e.NewItem is DataRowView row)
            {
                DataRow r = row.Row;
                // The stored row is the live DataRow of m_dtTable, so RefreshSheetEachExpStock
                // updates the visible main-grid row directly.
                m_dtRowMain = r;
               
                RefreshData_Exp();
            }
          
        }
        #endregion

        #region ● 로트 입고내역

        private void RefreshData_Exp()
        {
            //초기화 한다
            if (m_dtRowMain == null)
            {
                m_dtTable_Exp.Clear();
                lab_pcode.Content = Properties.Resources.Str05409;
                lab_pname.Content = Properties.Resources.Str05410;
                lab_norm.Content = Properties.Resources.Str05408;
 
            }
            else
            {
                // Loads only type-3 lot rows for the focused row's product, office, storehouse
                // and, with WMS, rack and rack case. Insert, update and delete on this screen also
                // pass type 3.
                string sql = GetSqlSelect_Exp();

                sql += @" WHERE 1 = 1";
                sql += @" AND e.in_type = 3";
                sql = sql + " AND e.pcode = " + m_dtRowMain["pcode"].ToString();
                sql = sql + " AND e.ocode = " + m_dtRowMain["ocode"].ToString();
                sql = sql + " AND e.scode = " + m_dtRowMain["scode"].ToString();
                
                if (GVar.ConfigDB.AddonWms)
                {
                    sql = sql + " AND e.rcode = " + m_dtRowMain["rcode"].ToString();
                    sql = sql + " AND e.rccode =" + m_dtRowMain["rccode"].ToString();

                }
                // Ordering by midx shows rows in insertion order, with the entry row added after
                // them.
                sql += @" ORDER BY e.midx";

                if (m_dtTable_Exp != null)
                {
                    // The previous lot table is disposed before being replaced.
                    m_dtTable_Exp.Dispose();
                }

                m_dtTable_Exp = GVar.Db.GetDataTable(sql);

                // midx becomes the primary key, so DeleteDetail can remove a local row by its midx
                // text through DataRowDelete.
                GVar.Db.CreateTablePrimaryKey(m_dtTable_Exp, "midx");

                dataGrid_Exp.ItemsSource = m_dtTable_Exp;

              
            }

            // The header labels show the product's code1, name and spec for the focused row.
            lab_pcode.Content = Properties.Resources.Str02105 + " " + m_dtRowMain["pcode1"]?.ToString();
            lab_pname.Content = Properties.Resources.Str00509 + " " + m_dtRowMain["pname"]?.ToString();
            lab_norm.Content = Properties.Resources.Str02106 + " " + m_dtRowMain["norm"]?.ToString();

            // Appends the blank entry row, which CellValueChanged, DeleteDetail, the custom sort
            // and RefreshSheetEachExpStock all treat as the last row.
            AddNewRow_Exp();
            // Moves to the entry row and focuses its first tab-stop column, so typing a lot code
            // starts a new record.
            dataview_Exp.MoveLastRow();

            // 포커스(탭이 가능한 첫번째 Column)
            dataGrid_Exp.CurrentColumn = dataGrid_Exp.GetFirstTabColumn(IsTabStopColumn_Exp);
            dataGrid_Exp.SelectItem(dataGrid_Exp.View.FocusedRowHandle);
        }

        /// <summary>
        /// 새로운 Row 추가
        /// </summary>
        private DataRow AddNewRow_Exp()
        {
            // CellValueChanged treats a midx of -1 as this unsaved entry row, and it is not stored
            // until a lot_code is entered.
            DataRow newRow = MjLotStockTable.GetNewRow_Each(m_dtTable_Exp);
            newRow["dealdate"] = DateTime.Today;
            newRow["in_type"] = 3;
            newRow["pcode"] = m_dtRowMain["pcode"];
            newRow["ocode"] = m_dtRowMain["ocode"];
            newRow["scode"] = m_dtRowMain["scode"];
            // f_qty starts as the row's gap between current and lot-tracked stock. For example,
            // cur_qty 50 with remaining 42 proposes 8, so entering just a lot code records the
            // missing quantity.
            newRow["f_qty"] = m_dtRowMain["dif_qty"];
            newRow["c_qty"] = 0;
            // Link keys are empty because these rows are manual adjustments, not tied to another
            // document.
            newRow["link_key_mast"] = "";
            newRow["link_key_det"] = "";

            if (GVar.ConfigDB.AddonWms)
            {
                newRow["rcode"] = m_dtRowMain["rcode"];
                newRow["rccode"] = m_dtRowMain["rccode"];

            }
           
            return newRow;
        }
        /// <summary>
        /// select 문 생성
        /// </summary>
        private string GetSqlSelect_Exp()
        {
            // Returns only SELECT and FROM; RefreshData_Exp appends the WHERE and ORDER BY. The
            // inner join with product_m drops lot rows whose product no longer exists.
            string sql = string.Empty;
            sql = @"SELECT";
            sql += @" e.midx, e.dealdate, e.pcode, e.ocode, e.scode";
                
            if (GVar.ConfigDB.AddonWms)
            {
                sql += @", e.rcode, e.rccode";

            }
            sql += @" , e.lot_code, e.f_qty, e.c_qty";
            sql += @" , e.in_type, e.link_key_mast, e.link_key_det, e.data_updated";
            sql += @" FROM mj_lot_stock AS e";
            sql += @" INNER JOIN product_m AS p ON e.pcode = p.code";
            return sql;
        }
        #endregion
        #region 서브 그리드들 관련 메소드

        /// <summary>
        /// Only lot_code and f_qty are tab stops; RefreshData_Exp uses this to place the first
        /// focus on the entry row.
        /// </summary>
        private bool IsTabStopColumn_Exp(string _fieldName)
        {
            if (_fieldName == "lot_code" || _fieldName== "f_qty")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// CellValue 가 바뀌었을 때
        /// </summary>
        private void dataview_Exp_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Saves each edited lot cell straight to the database. On the entry row only a
            // lot_code edit inserts (and a new entry row follows). On saved rows the update is
            // refused if DBCheckUpdateOrDeleteYn returns false, and the edit is rolled back on any
            // failure. Any successful save recomputes the focused main row's totals.
            bool bSuccess = false;
            object objNewValue = e.Value;
            DataRow dtRowExp = ((DataRowView)e.Row).Row;

            #region A. 유효값 채크

            // DBNULL 체크
            if (objNewValue == System.DBNull.Value)
            {
                // A cleared cell is replaced by the column type's non-null value and written back
                // into the row, so the stored row never holds DBNull.
                objNewValue = GVar.Db.GetDbNotNullValue(m_dtTable_Exp.Columns[e.Column.FieldName].DataType);
                dtRowExp[e.Column.FieldName] = objNewValue;
            }

            // 같은 값
            if (e.OldValue == objNewValue || e.OldValue.Equals(objNewValue))
            {
                return;
            }
            
            #endregion

            int newCode = int.Parse(dtRowExp["midx"].ToString());

            #region B. Insert & Update

            if (newCode == -1)
            {
                // 새 코드 값
                if (e.Column.FieldName != "lot_code") { return; }

                    // An f_qty change on the entry row stays local. It is inserted together with
                    // the row once lot_code is entered.
                    bSuccess = MjLotStockTable.DBInsert(GVar.Db, 3, dtRowExp);
                // The insert returns true only on success. The saved row keeps its place and a
                // fresh entry row is added after it.
                if (bSuccess == true)
                {
                    // 새로운 Row 추가
                    AddNewRow_Exp();
                }
            }
            else
            {
                // A row can be Unchanged while still holding a proposed value. EndEdit commits
                // that value so the update below writes it.
                if (dtRowExp.RowState == DataRowState.Unchanged)
                {
                    // 다른곳에서 같이 수정한 경우 인것 같다. row State 는 Unchanged 이지만 ProposedValue 는 바뀌어 있다.
                    if (dtRowExp.HasVersion(DataRowVersion.Proposed))
                    {
                        dtRowExp.EndEdit();
                    }
                }
                
                string sLStockMasterlink = string.Empty;
                // Rows that DBCheckUpdateOrDeleteYn rejects show the returned message and revert,
                // so the database is not changed.
                if (MjLotStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 3, out sLStockMasterlink, dtRowExp["midx"].ToString(), false) == false)
                {
                    MessageBox.Show(sLStockMasterlink, "확인");
                    dtRowExp.RejectChanges();  
                    return;
                }

                // Update
                bSuccess = UpdateDetail_Exp(dtRowExp, e.Column.FieldName);
                if(bSuccess == false)
                {
                    //변경취소
                    dtRowExp.RejectChanges();
                }
            }

            #endregion

            #region C. 성공
            // Only a successful insert or update triggers the per-row recomputation.
            if(bSuccess)
            {
                //잔량 업데이트
                RefreshSheetEachExpStock();
            }

            #endregion

           
        }
        /// <summary>
        /// Recomputes exp_qty and dif_qty for m_dtRowMain alone through GetExpStockTotal(true),
        /// taking the first result row. With no result, exp_qty becomes 0 and dif_qty equals
        /// cur_qty. For example, cur 50 and remaining 45 give 5. The new difference is then copied
        /// into the entry row's f_qty as the next proposal.
        /// </summary>
        private void RefreshSheetEachExpStock()
        {
            bool bSuccess = false;
     
            if (m_dtRowMain == null) { return; }
            string sql = string.Empty;
            DataTable dtResult = null;
            sql = GetExpStockTotal(true);
            dtResult = GVar.Db.GetDataTable(sql);
            if (dtResult != null && dtResult.Rows.Count > 0)
            {
                bSuccess = true;
            }
         

            if (bSuccess)
            {
                    // The per-row query groups by the full key, so one row is expected and only
                    // the first is read.
                    m_dtRowMain["exp_qty"] = double.Parse(dtResult.Rows[0]["remain_qty"].ToString());
                    m_dtRowMain["dif_qty"] = double.Parse(m_dtRowMain["cur_qty"].ToString()) - double.Parse(dtResult.Rows[0]["remain_qty"].ToString());
                    m_dtRowMain.AcceptChanges();

            }
            else
            {
                m_dtRowMain["exp_qty"] = 0;
                m_dtRowMain["dif_qty"] = double.Parse(m_dtRowMain["cur_qty"].ToString()) - double.Parse(m_dtRowMain["exp_qty"].ToString());
                m_dtRowMain.AcceptChanges();
            }

            // Relies on the entry row being the last row of the lot table; AcceptChanges then
            // keeps that proposal from showing as an edit.
            m_dtTable_Exp.Rows[m_dtTable_Exp.Rows.Count - 1]["f_qty"] = m_dtRowMain["dif_qty"];
            m_dtTable_Exp.AcceptChanges();
        }
        /// <summary>
        /// Writes one column of a saved lot row; returns false when DBUpdateField fails so the
        /// caller can reject the change.
        /// </summary>
        private bool UpdateDetail_Exp(DataRow _dtRow,string _sField)
        {
            if (MjLotStockTable.DBUpdateField(GVar.Db, 3, _dtRow,_sField) == false)
            {
                return false;
            }

            return true;
        }

        #endregion
        #region 삭제 관련 메소드

        /// <summary>
        /// 삭제 버튼 클릭
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Delete needs its own permission on this screen.
            if (GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL, false, true, true) == false)
            {
                return;
            }

            if(m_dtTable_Exp != null && m_dtTable_Exp.Rows.Count> 0)
            {
                // Commits any open editor first, so an in-progress value is saved before rows are
                // removed.
                dataview_Exp.CommitEditing();
            }
            this.Cursor = Cursors.Wait;

            int nDelCount = DeleteDetail(false);

            // Totals are recomputed only when at least one row was deleted.
            if (nDelCount > 0)
            {
                // 메세지
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
                //잔량 업데이트
                RefreshSheetEachExpStock();
            }

            // 포커스
            dataGrid_Exp.View.Focus();

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 상품정보 내역 삭제
        /// </summary>
        /// <param name="_isAllDelete">(모두 선택)</param>
        /// <returns>삭제된 Row 수</returns>
        private int DeleteDetail(bool _isAllDelete)
        {
            // Deletes the selected saved lot rows and returns how many were removed. The entry row
            // is never deleted, and rows that DBCheckUpdateOrDeleteYn rejects are left out of the
            // selection. A selection made here is cleared again when the method stops early.
            bool bStockLink = false;
            string sLStockMasterlink = string.Empty;
            string sInx = string.Empty;
            #region A. Check

            // With one row or fewer, the table holds only the entry row, so there is nothing to
            // delete.
            if (m_dtTable_Exp == null || m_dtTable_Exp.Rows.Count <= 1)
            {
                return 0;
            }
            bool unselectYn = false;
            // 선택되지 않았으면 CurrentRow를 선택한다
            if (_isAllDelete == false)
            {
                // With nothing selected, the focused row is selected. unselectYn records this so
                // the selection can be cleared if the user cancels.
                if (dataGrid_Exp.SelectedItems.Count == 0)
                {
                    dataGrid_Exp.SelectItem(dataview_Exp.FocusedRowHandle);
                    unselectYn = true;
                }
            }
            else
            {
                dataGrid_Exp.SelectAll();
                unselectYn = true;
            }

            // 마지막 Row 를 선택한다면 선택취소 한다.
            int lastHandle = dataGrid_Exp.GetRowHandleByListIndex(m_dtTable_Exp.Rows.Count - 1);
            // Selecting only the entry row shows a message and deletes nothing.
            if (dataGrid_Exp.SelectedItems.Count == 1 && dataGrid_Exp.GetSelectedRowHandles()[0] == lastHandle)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DEL_LAST_ROW, "");
                if (unselectYn)
                {
                    dataGrid_Exp.UnselectAll();
                }
                return 0;
            }

            // In a larger selection the entry row is quietly dropped.
            dataGrid_Exp.UnselectItem(lastHandle);

            //출고내역유무
            foreach (int _index in dataGrid_Exp.GetSelectedRowHandles())
            {
                var selectItem= (dataGrid_Exp.GetRow(_index) as DataRowView);
                // Collects the handles of rows that DBCheckUpdateOrDeleteYn refuses as
                // comma-separated text, for example "2,5", to unselect after the message.
                if (MjLotStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 3, out sLStockMasterlink, selectItem.Row["midx"].ToString(), false)==false)
                {
                    bStockLink = true;
                    if (sInx == "")
                    {
                        sInx = _index.ToString();
                    }
                    else
                    {
                        sInx += "," + _index.ToString();
                    }                
                }
            }
            
            if(bStockLink)
            {
                System.Windows.MessageBox.Show("출고내역이 있는자료는 삭제에서 제외됩니다.", "확인");
                if (sInx != "")
                {
                    string [] inx = sInx.Split(',');
                    for (int idx = 0;idx< inx.Length;idx++)
                    {
                        dataGrid_Exp.UnselectItem(int.Parse(inx[idx]));
                    }
                }
                // If every selected row was refused, nothing is deleted.
                if (dataGrid_Exp.SelectedItems.Count == 0)
                {
                    return 0;
                }
            }

            #endregion

            if (!_isAllDelete)
            {
                // Single-delete mode asks for confirmation with the selected row count; answering
                // No clears any selection made here and returns 0.
                if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid_Exp.SelectedItems.Count), Properties.Resources.Str02600, false) == MessageBoxResult.No)
                {
                    if (unselectYn)
                    {
                        this.dataGrid_Exp.UnselectAll();
                    }
                    return 0;
                }
            }
            else
            {
                if (MsgBox.ShowYesNo(string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN), Properties.Resources.Str00003, false) == MessageBoxResult.No)
                {
                    if (unselectYn)
                    {
                        dataGrid_Exp.UnselectAll();
                    }
                    return 0;
                }
            }

            #region C. 삭제 진행

            // 삭제 midx
            string[] arrMidx = new string[dataGrid_Exp.SelectedItems.Count];
            // midx values are collected before deleting, because removing rows changes the grid's
            // selection.
            int i = 0;
            foreach (DataRowView row in dataGrid_Exp.SelectedItems)
            {
                arrMidx[i++] = row["midx"].ToString();
            }

            ProgressDialog dialog = null;
            // A progress dialog is shown only when more than one row is deleted.
            if (arrMidx.Length > 1)
            {
                dialog = new ProgressDialog();
                dialog.Show(Owner, Properties.Resources.Str04026, arrMidx.Length);
            }

            int nCount = 0;
            for (int j = 0; j < arrMidx.Length; ++j)
            {
                // The database row is removed first. On the first failure the method returns the
                // number deleted so far and skips the rest.
                if (MjLotStockTable.DBDeleteMidxKey(GVar.Db, 3, arrMidx[j]) == false)
                {
                    return nCount;

                }

                nCount++;
                // Removes the local row by its midx primary key after the database delete
                // succeeds.
                GVar.Db.DataRowDelete(m_dtTable_Exp, arrMidx[j]);


                if (dialog != null)
                {
                    dialog.Increase();
                }
            }

            if (dialog != null)
            {
                dialog.Close();
            }
            #endregion

            // The caller uses this count to decide whether to recompute the main row.
            return nCount;
        }
        #endregion

        #region 7. 실험
        private void dataview_Exp_ShownEditor(object sender, EditorEventArgs e)
        {
            // The select-all is deferred through the dispatcher so it runs after the editor has
            // loaded its text.
            Dispatcher.BeginInvoke(new Action(() => e.Editor.SelectAll()));
        }
        /// <summary>
        /// Keeps the entry row at the bottom in both sort directions. When it is the first operand,
        /// the result is 1 for ascending and -1 for descending; these are mirrored when it is the
        /// second operand. Other row pairs fall back to the default comparison.
        /// </summary>
        private void dataGrid_Exp_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {

            int nLastIndex = m_dtTable_Exp.Rows.Count - 1;
            e.Handled = true;
            if (e.ListSourceRowIndex1 == nLastIndex)
            {
                // 신규 추가 된 Row
                e.Result = e.SortOrder == ColumnSortOrder.Ascending ? 1 : -1;
            }
            else if (e.ListSourceRowIndex2 == nLastIndex)
            {
                // 신규 추가 된 Row
                e.Result = e.SortOrder == ColumnSortOrder.Ascending ? -1 : 1;
            }
            else
            {
                e.Handled = false;
            }
        }
        #endregion

        private void ButtonEditSettings_LotCodeButtonClick(object sender, RoutedEventArgs e)
        {
            // Deferred so the button's click finishes before the modal window opens.
            Dispatcher.BeginInvoke(new Action(LotCodeButtonClick));
        }

        private void LotCodeButtonClick()
        {
            // Opens MjLotInOutWindow for the main grid's focused row, not for the lot grid's row.
            int handle = dataview1.FocusedRowHandle;
            MjLotInOutWindow window = new MjLotInOutWindow((dataGrid1.GetRow(handle) as DataRowView).Row);
            window.Owner = Owner;
            window.ShowDialog();
        }

        private void chkNoLotCodeYn_Click(object sender, RoutedEventArgs e)
        {
            // Only saves the checkbox state. The totals change only when a new query or a save
            // runs GetExpStockTotal again.
            m_cfgForm.SetValue("로트재고조정_수동출고내역포함", chkNoLotCodeYn.IsChecked.ToString());
        }

        /// <summary>
        /// When the lot table holds only the entry row, focusing the grid opens its editor at once
        /// so a lot code can be typed directly.
        /// </summary>
        private void dataview_Exp_GotFocus(object sender, RoutedEventArgs e)
        {
            //로트정보가 없으면 추가 입력값을 다시 띄운다.
            if (m_dtTable_Exp != null && m_dtTable_Exp.Rows.Count == 1)
            {
                if (dataview_Exp.ActiveEditor == null)
                {
                    dataview_Exp.ShowEditor();

                }

            }
        }
        /// <summary>
        /// Commits the lot grid's open editor, which runs CellValueChanged and its database save.
        /// Any exception is ignored so that the calling toolbar action still proceeds.
        /// </summary>
        private void CommitExpGrid()
        {
            try
            {
                if (m_dtTable_Exp != null && m_dtTable_Exp.Rows.Count > 0)
                {
                    dataview_Exp.CommitEditing();
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
