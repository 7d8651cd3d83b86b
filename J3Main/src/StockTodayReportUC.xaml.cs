/*
 * Builds a stock report of products moved by sale lines in a date range and lists, per product,
 * the sold quantity next to its stock broken into boxes, bowls and pieces. The filters are office,
 * store house, optional rack and rack case, customer categories, employee, load places, product
 * group and product choices. Loading fills the filter controls from saved user and PC settings.
 * Changing most filters clears the grid, so rows never stay on screen under filters they were not
 * queried with. RefreshSheet builds one SQL text, runs it and optionally merges a current-stock
 * column per store house before binding the table. Closing saves the request-status choice, the
 * form settings and the grid layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using System.Data.Common;

using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.Modules;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// StockTodayReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class StockTodayReportUC : MdiChildCommon
    {
        /// <summary>
        /// Result of the last RefreshSheet query and the table bound to dataGrid1; when current
        /// stock is shown it also gains a cur_qty column.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// Per-user settings store for this form, keyed by the class name. It keeps the product
        /// group choices, the request-status selection and the check box states between sessions.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid settings looked up by the ID of m_cfgForm and later applied to dataGrid1 through
        /// SetMjStyle in InitSpread.
        /// </summary>
        IConfigManager m_cfgGrid;

        /// <summary>
        /// The form settings must be loaded before the grid settings, because the grid settings are
        /// found through m_cfgForm.GetID().
        /// </summary>
        public StockTodayReportUC()
        {
            InitializeComponent();
            // The second argument selects which settings set is read for this form name; the form
            // and grid settings both depend on this call.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            //기본설정
            //사용자설정
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        /// <summary>
        /// Runs InitControls first so that every combo box is filled before the product finder gets
        /// its search parameters.
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // A false result from InitControls means LoadedCommon refused the form, so the window
            // is asked to close.
            if (!InitControls())
            {
                Close();
            }
            // The search window type is chosen from PC settings, with the Dalvazo window first, then
            // the informal window, then the default window.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params("");
                parms.IsShowBoxData = false;
                parms.IsShowSetData = false;
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                parms.IsStockReportYn = true;
                fbProduct.Parms = parms;

            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params("");
                parms.IsShowBoxData = false;
                parms.IsShowSetData = false;
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                parms.IsStockReportYn = true;
                fbProduct.Parms = parms;

            }
            else
            {
                ProductFindWindow.Params parms = new ProductFindWindow.Params("");
                parms.IsShowBoxData = false;
                parms.IsShowSetData = false;
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                parms.IsStockReportYn = true;
                fbProduct.Parms = parms;

            }
        }

        /// <summary>
        /// Saves settings that have to survive the session, while the combo boxes still hold the
        /// user's choices.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            //메시지 도착 요청상태 
            if (GVar.ConfigDB.AddonChltmdans)
            {
                var selectedCodes = cmbRequestStatus.SelectedItems.Cast<System.Data.DataRowView>().Select(drv => drv.Row[cmbRequestStatus.ValueMember].ToString());

                string v = string.Join(",", selectedCodes);
                m_cfgForm.SetValue("요청상태선택내역", v);
            }

            // ClosingCommon receives the same settings object that LoadedCommon read in
            // InitControls, so form-level state is stored in one place.
            ClosingCommon(m_cfgForm);
            //창 설정 저장
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Function keys act as shortcuts for the toolbar buttons, and they fire only when no
        /// modifier key is held. For example, Ctrl+F5 does nothing here.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    // PerformClick runs the button's own Click handler, so the keyboard path
                    // passes the same permission checks as a mouse click.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnQuery);
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnPrint);
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnExcel);
                    break;
                case Key.F6:
                    // F6 is caught but has no action, which leaves it free without passing on any
                    // special meaning.
                    break;
            }
        }

        /// <summary>
        /// Prints the grid as it is currently shown, but only for users whose authority includes
        /// the print right; everyone else gets an information message and nothing is printed.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            //출력
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            //프린트 기능 사용
            MjDataGridPrintContent c = new MjDataGridPrintContent();
            // The print header repeats the form title, the login office and the active filters, so
            // a printed sheet can be matched to its query.
            c.Header.Title = this.Title;
            c.Header.LeftText = GVar.LoginUser.OfficeName;
            // With the WMS add-on the header also lists the rack and rack case filter texts;
            // otherwise only office and store house follow the date range.
            if (GVar.ConfigDB.AddonWms)
                c.Header.CenterText = Properties.Resources.Str04903 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString()
                    + ", " + cmbOffice.Text + ", " + cmbStoreHouses.Text + ", " + cmbRack.Text + ", " + cmbRackCase.Text + ")";
            else
                c.Header.CenterText = Properties.Resources.Str04903 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString()
                    + ", " + cmbOffice.Text + ", " + cmbStoreHouses.Text + ")";
            // Landscape is forced because the grid has many columns (codes, quantities, ten
            // user-defined fields and more).
            c.IsLandscape = true;
            dataGrid1.PrintDialog(c);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports dataGrid1 through the shared helper, so hidden columns and layout follow
            // that helper's rules.
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The grid is rebuilt from scratch on every click; nothing is cached between queries.
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Routes the search box's query event through the query button so that one code path runs
        /// the report.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        #region Custom Methods     
        /// <summary>
        /// Fills every filter control in a fixed order and returns false only when LoadedCommon
        /// fails. The order matters: store houses depend on the login office, racks depend on the
        /// store house, rack cases depend on the selected rack, and load places depend on office
        /// and store house.
        /// </summary>
        private bool InitControls()
        {
            // Returning false here lets the Loaded handler close the form before any data query
            // runs.
            if (!LoadedCommon(m_cfgForm)) return false;

            FillComboBoxUtil.Fill(cmbProductCategory
                , ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL);
            // Product group combos restore the last saved value; "-1" is the default passed in
            // when no saved value exists.
            FillComboBoxUtil.Fill(cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("당일출고분재고_상품그룹1", "-1"));
            FillComboBoxUtil.Fill(cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("당일출고분재고_상품그룹2", "-1"));

            // The office list is filled with a different second argument depending on the
            // offices-director add-on, and the login user's office is preselected in both cases.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }

            // A non-admin user in a database with more than one office and without the all-office
            // stock right is locked to the login office. The office combo is disabled after the
            // optional notice below.
            if (!GVar.LoginUser.IsAdmin
                && OfficesTable.GetCountAll(GVar.Db) > 1
                && !GVar.Auth.AllOfficeStockView)
            {
                // The explanatory notice is shown while the PC setting holds true, which is its
                // default. Answering Yes stores false, so the notice stops appearing on this PC.
                if (bool.Parse(GVar.ConfigPC.GetValue("재고조회 권한설명", true.ToString())))
                {
                    if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04904, GVar.LoginUser.UserName),
                                        Properties.Resources.Str04901, false) == MessageBoxResult.Yes)
                    {
                        GVar.ConfigPC.SetValue("재고조회 권한설명", false.ToString());

                    }
                }
                // Disabling the combo keeps the preselected login office in every query this user
                // runs.
                cmbOffice.IsEnabled = false;
            }

            // Store houses are loaded for the login office, and the user's own store house is
            // preselected; the top item stands for all store houses.
            FillComboBoxUtil.Fill(cmbStoreHouses
                , StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);

            // Rack and rack case filters exist only with the WMS add-on; without it their panels
            // keep their default visibility and the combos stay unfilled.
            if (GVar.ConfigDB.AddonWms)
            {
                dck_Rack.Visibility = System.Windows.Visibility.Visible;
                FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(GVar.LoginUser.StoreHouseCode), FillComboBoxUtil.TopItemType.ALL);

                dck_RackCase.Visibility = System.Windows.Visibility.Visible;
                // Rack cases are loaded for whatever rack the combo holds right after it was
                // filled, so the two lists start out consistent.
                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData((int)cmbRack.SelectedValue, ""), FillComboBoxUtil.TopItemType.ALL);
            }
            FillComboBoxUtil.Fill(cmbCustomerCategory,
                                      CustomerCategoryTable.GetFillComboBoxData("customer_category"));
            FillComboBoxUtil.Fill(cmbCustomerCategory2,
                CustomerCategoryTable.GetFillComboBoxData("customer_category2"));
            FillComboBoxUtil.Fill(cmbCustomerCategory3,
                CustomerCategoryTable.GetFillComboBoxData("customer_category3"));

            // The employee-match choices. Index 0 matches the customer's charge employee, and
            // indexes 1 and 2 match the sale line's charge employee in RefreshSheet.
            List<KeyValuePair<int, string>> l = new List<KeyValuePair<int, string>>();
            l.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str02132));
            l.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str04983));
            l.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str04982));
            CmbUserType.ItemsSource = l;
            CmbUserType.SelectedIndex = 0;

            //메시지 도착 요청 상태 -> 출고쪽 항목
            if (GVar.ConfigDB.AddonChltmdans)
            {
                // The request-status filter and the "request only" check box are shown only with
                // this add-on, because they act only on the sale_request branch of the query.
                dpRequestStatus.Visibility = System.Windows.Visibility.Visible;
                dpRequestOnly.Visibility = System.Windows.Visibility.Visible;
                DataTable t = new DataTable();
                t.Columns.Add("code", typeof(string));
                t.Columns.Add("name", typeof(string));

                // Status codes are stored as strings taken from the SlipStatus enum, so the values
                // written into the SQL IN list and into settings match the sr.status numbers.
                t.Rows.Add(((int)SaleRequestTable.SlipStatus.SALE_REQUEST).ToString(), "출고요청");
                t.Rows.Add(((int)SaleRequestTable.SlipStatus.SALE_CONFIRM).ToString(), "출고확정");
                t.Rows.Add(((int)SaleRequestTable.SlipStatus.PACK_START).ToString(), "패킹중");
                t.Rows.Add(((int)SaleRequestTable.SlipStatus.PACK_DONE).ToString(), "패킹완료");
                t.Rows.Add(((int)SaleRequestTable.SlipStatus.SALE_FINISH).ToString(), "출고완료");
                // Code 5 has no enum member here and is added as a plain number.
                t.Rows.Add(5.ToString(), "수동출고");

                cmbRequestStatus.ItemsSource = t;
                cmbRequestStatus.ValueMember = "code";
                cmbRequestStatus.DisplayMember = "name";
                // The saved comma list is restored. When nothing was saved, every status is
                // selected so that the first query applies no status restriction.
                var saveval = m_cfgForm.GetValue("요청상태선택내역", "");
                if (string.IsNullOrEmpty(saveval))
                {
                    cmbRequestStatus.SelectAllItems();
                }
                else
                {
                    // Clearing first makes sure the restored codes replace the editor's current
                    // selection rather than adding to it.
                    cmbRequestStatus.SelectedItems.Clear();
                    // Splitting, trimming and dropping blanks turns a saved value such as "0,
                    // 1,,4" into ["0","1","4"], which is then given to the editor as its value.
                    string[] seel = saveval.Split(',').Select(x => x.Trim()).Where(x => !string.IsNullOrEmpty(x)).ToArray();
                    cmbRequestStatus.EditValue = seel;
                }



            }


            // Load places are filled after office and store house exist, because both selected
            // values narrow the load-place query.
            InitLoadPlace(cmbOffice.SelectedValue, cmbStoreHouses.SelectedValue);

            // Any saved value other than the exact text "False" turns the current-stock option on.
            // When there is no saved value, the default "False" leaves it off.
            if (m_cfgForm.GetValue("chkShowStockNow", false.ToString()) == false.ToString())
                chkShowStockNow.IsChecked = false;
            else
                chkShowStockNow.IsChecked = true;

            // Column setup runs after all combos are filled. The purchase-customer column is then
            // hidden for users who may not see customer purchase information.
            InitSpread();
            if (!GVar.Auth.IsVisibleCustBuyInfo)
                dataGrid1.SetColumnHidden("comp_name", true);



            return true;
        }

        #region Spread 초기화
        /// <summary>
        /// Prepares column visibility, number formats, totals and headers. The WMS and
        /// request-status columns are hidden when their add-ons are off, and the request-status
        /// columns are formatted as numbers.
        /// </summary>
        private void InitSpread()
        {
            //박스 사용여부에 따른 항목 표시
            dataGrid1.SetColumnHidden("packqty", !GVar.IsBoxUse);
            // Box and piece columns follow the box setting, and bowl columns follow the bowl
            // setting, so the split columns match what the query produces.
            dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);

            //박스사용여부
            dataGrid1.Columns["box_qty"].Visible = GVar.IsBoxUse;
            // Visible and AllowPrinting are set together, so a hidden column is also left out of
            // printouts.
            dataGrid1.Columns["box_qty"].AllowPrinting = GVar.IsBoxUse;
            dataGrid1.Columns["piece_qty"].Visible = GVar.IsBoxUse;
            dataGrid1.Columns["piece_qty"].AllowPrinting = GVar.IsBoxUse;



            // The saved user grid layout is applied here. Settings made after this call override
            // that layout.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
            dataview.AllowEditing = true;
            // The name column is the only editable one, yet it is read-only. Its editor can open
            // so the text can be selected, but the value cannot be changed.
            col_name.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
            col_name.ReadOnly = true;
            // Quantity columns use the database's quantity-decimal setting, while box, piece,
            // safety and bowl columns use the helper's default number format.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("fqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("piece_qty");
            dataGrid1.SetColumnTypeNumber("box_qty");
            dataGrid1.SetColumnTypeNumber("safe_min_qty");
            dataGrid1.SetColumnTypeNumber("safe_max_qty");
            dataGrid1.SetColumnTypeNumber("cur_qty", GVar.ConfigDB.OptQtyDecNum);

            // Totals are added only for the sold quantity and the averaged stock quantity.
            dataGrid1.AddTotalSummary("qty"
                , GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddTotalSummary("fqty"
                , GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("bowl_qty");
            // Each of the ten user-defined product columns takes its header from database settings
            // when a name is set there; an empty setting keeps the default header.
            if (GVar.ConfigDB.GetValue("상품추가항목명칭_1", "") != string.Empty)
                dataGrid1.Columns["user_define1"].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_1", "");
            if (GVar.ConfigDB.GetValue("상품추가항목명칭_2", "") != string.Empty)
                dataGrid1.Columns["user_define2"].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_2", "");
            if (GVar.ConfigDB.GetValue("상품추가항목명칭_3", "") != string.Empty)
                dataGrid1.Columns["user_define3"].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_3", "");
            if (GVar.ConfigDB.GetValue("상품추가항목명칭_4", "") != string.Empty)
                dataGrid1.Columns["user_define4"].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_4", "");
            if (GVar.ConfigDB.GetValue("상품추가항목명칭_5", "") != string.Empty)
                dataGrid1.Columns["user_define5"].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_5", "");
            if (GVar.ConfigDB.GetValue("상품추가항목명칭_6", "") != string.Empty)
                dataGrid1.Columns["user_define6"].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_6", "");
            if (GVar.ConfigDB.GetValue("상품추가항목명칭_7", "") != string.Empty)
                dataGrid1.Columns["user_define7"].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_7", "");
            if (GVar.ConfigDB.GetValue("상품추가항목명칭_8", "") != string.Empty)
                dataGrid1.Columns["user_define8"].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_8", "");
            if (GVar.ConfigDB.GetValue("상품추가항목명칭_9", "") != string.Empty)
                dataGrid1.Columns["user_define9"].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_9", "");
            if (GVar.ConfigDB.GetValue("상품추가항목명칭_10", "") != string.Empty)
                dataGrid1.Columns["user_define10"].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_10", "");

            //기본설정일 때에는 숨겨져야 할 열들
            if (!GVar.ConfigDB.AddonWms)
            {
                // Without WMS the rack and rack case name columns are hidden and also removed from
                // the column chooser, so users cannot bring them back.
                dataGrid1.Columns.GetColumnByFieldName("rname").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rname").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("rcname").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname").ShowInColumnChooser = false;
            }
            // The current-stock column stays selectable in the chooser, because it is only filled
            // when the current-stock option is checked.
            dataGrid1.Columns.GetColumnByFieldName("cur_qty").ShowInColumnChooser = true;
            // Without the request add-on, the request-stage columns are hidden, removed from the
            // chooser and formatted, and the method returns early.
            if (!GVar.ConfigDB.AddonChltmdans)
            {
                dataGrid1.Columns.GetColumnByFieldName("request_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("request_qty").ShowInColumnChooser = false;
                dataGrid1.SetColumnTypeNumber("request_qty", GVar.ConfigDB.OptQtyDecNum);
                dataGrid1.Columns.GetColumnByFieldName("confirm_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("confirm_qty").ShowInColumnChooser = false;
                dataGrid1.SetColumnTypeNumber("confirm_qty", GVar.ConfigDB.OptQtyDecNum);
                dataGrid1.Columns.GetColumnByFieldName("packstart_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("packstart_qty").ShowInColumnChooser = false;
                dataGrid1.SetColumnTypeNumber("packstart_qty", GVar.ConfigDB.OptQtyDecNum);
                dataGrid1.Columns.GetColumnByFieldName("packdone_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("packdone_qty").ShowInColumnChooser = false;
                dataGrid1.SetColumnTypeNumber("packdone_qty", GVar.ConfigDB.OptQtyDecNum);
                dataGrid1.Columns.GetColumnByFieldName("finish_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("finish_qty").ShowInColumnChooser = false;
                dataGrid1.SetColumnTypeNumber("finish_qty", GVar.ConfigDB.OptQtyDecNum);
                dataGrid1.Columns.GetColumnByFieldName("avail_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("avail_qty").ShowInColumnChooser = false;
                dataGrid1.SetColumnTypeNumber("avail_qty", GVar.ConfigDB.OptQtyDecNum);
                // Returning here skips the formatting block below, because that work is already
                // done in this branch.
                return;
            }

            // With the add-on active, the request-stage columns keep their layout visibility and
            // only get the quantity format.
            dataGrid1.SetColumnTypeNumber("request_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("confirm_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("packstart_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("packdone_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("finish_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("avail_qty", GVar.ConfigDB.OptQtyDecNum);
        }
        #endregion
        /// <summary>
        /// Builds the SQL text from the current filters, runs it, shows a notice when no rows come
        /// back and optionally adds current stock before binding. A failed query leaves the
        /// previous grid contents in place.
        /// </summary>
        private void RefreshSheet(bool isSkipMsgBox = false)
        {
            string query = string.Empty;
            bool IsSetProd = false;
            // Either the product-set add-on or the second box-management add-on switches to the
            // wrapped query. Sale lines are then combined with set component lines through UNION
            // ALL and regrouped.
            if (GVar.ConfigDB.AddonProductSet || GVar.ConfigDB.AddonBoxManage2)
                IsSetProd = true;
            #region 조건에 따른 쿼리 구문 작성(WMS 관리와 SET 상품 관리)
            // In wrapped mode the outer SELECT reads from derived table A. This means the inner
            // branches below must produce the same column list in the same order.
            if (IsSetProd)
            {
                // The outer query regroups the union by product columns and sums qty. A product
                // sold directly (qty 3) and inside a set (qty 2) in the same store house therefore
                // ends up as one row with qty 5.
                query += " SELECT A.prod_cate_code, A.prod_cate_name, A.pcode1, A.pcode, A.pcode2, A.pce_bcode1, A.name, A.norm, A.scode, A.sname, ";
                query += " A.loadplace, A.unit, A.stock_mng_yn, A.fqty, SUM(A.qty) AS qty, A.packqty, A.bowlpackqty, A.box_qty, A.bowl_qty,";
                query += " A.piece_qty, A.comp_name, A.user_define1, A.user_define2, A.user_define3, A.user_define4, A.user_define5, A.user_define6, A.user_define7, A.user_define8, A.user_define9, A.user_define10, A.prod_remarks, A.safe_min_qty, A.safe_max_qty";
                if (GVar.ConfigDB.AddonChltmdans)
                {
                    // Request-stage quantities come only from the sale_request branch. The other
                    // branches supply 0, so these sums total the request rows of each product.
                    query += ", SUM(IFNULL(A.request_qty, 0)) AS request_qty";
                    query += ", SUM(IFNULL(A.confirm_qty, 0)) AS confirm_qty";
                    query += ", SUM(IFNULL(A.packstart_qty, 0)) AS packstart_qty";
                    query += ", SUM(IFNULL(A.packdone_qty, 0)) AS packdone_qty";
                    query += ", SUM(IFNULL(A.finish_qty, 0)) AS finish_qty";
                    // Available quantity is stock minus confirmed requests. For example, stock 100
                    // and confirmed 30 give avail_qty 70; AVG is used because fqty repeats on
                    // every union row of a product.
                    query += ", (AVG(IFNULL(A.fqty, 0)) - SUM(IFNULL(A.confirm_qty, 0))) AS avail_qty";
                    // The non_qty figure subtracts every open stage except finished. For example,
                    // stock 100 with request 10, confirm 30, pack start 5 and pack done 5 gives
                    // 100 − 50 = 50.
                    query += ", AVG(IFNULL(A.fqty, 0)) - (SUM(IFNULL(A.request_qty, 0)) + SUM(IFNULL(A.confirm_qty, 0)) + SUM(IFNULL(A.packstart_qty, 0)) + SUM(IFNULL(A.packdone_qty, 0))) AS non_qty";
                    // IFNULL never returns null, so this COUNT counts every derived row in the
                    // group.
                    query += ", COUNT(IFNULL(A.req_cnt, 0)) AS req_cnt";
                }


                query += " FROM (";
            }
            // The stock row is joined once per sale line, so AVG returns one stock value. For
            // example, three sale lines each joined to stock 40 give fqty 40, where SUM would give
            // 120; a missing stock row counts as 0.
            query += " SELECT p.prod_cate_code, pc.name as prod_cate_name, p.code1 as pcode1, p.code as pcode, p.code2 as pcode2, p.pce_bcode1, p.name, p.norm, i.scode, sh.name as sname, pl.loadplace, p.unit, p.stock_mng_yn, AVG(IFNULL(i.qty,0)) as fqty, SUM(sd.qty) as qty, p.packqty, p.bowlpackqty";

            if (GVar.IsBowlUse)
            {
                // Splits averaged stock into boxes, bowls and pieces. For example, stock 53 with
                // packqty 12 and bowlpackqty 5 gives box 53 DIV 12 = 4, remainder 5, bowl 5 DIV 5
                // = 1 and piece 0.
                query += ", ROUND(AVG(i.qty),5) DIV p.packqty as box_qty, MOD(ROUND(AVG(i.qty),5), p.packqty) DIV p.bowlpackqty as bowl_qty,  MOD(MOD(ROUND(AVG(i.qty),5), p.packqty), p.bowlpackqty) as piece_qty";
            }
            else
            {
                // Without bowls, stock is split only into boxes and pieces. For example, 53 with
                // packqty 12 gives box 4 and piece 5, and bowl_qty is the constant 0.
                query += ", ROUND(AVG(i.qty),5) DIV p.packqty as box_qty, 0 as bowl_qty,  MOD(ROUND(AVG(i.qty), 5), p.packqty) as piece_qty";
            }
            query += " , c.comp_name";
            query += " , p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10, p.remarks AS prod_remarks, pd.min_optimum_qty AS safe_min_qty, pd.max_optimum_qty AS safe_max_qty";
            // Rack and rack case codes and names are added only with WMS; IFNULL turns a missing
            // name into an empty string.
            if (GVar.ConfigDB.AddonWms)
            {
                query += " ,sd.rcode, IFNULL(wr.name,'') AS rname";
                query += " ,sd.rccode, IFNULL(wrc.name,'') AS rcname";
            }
            // These zero placeholders keep the branch's column count and order equal to the
            // request branch, which UNION ALL requires.
            if (GVar.ConfigDB.AddonChltmdans)
            {
                query += ", 0 AS request_qty";
                query += ", 0 AS confirm_qty";
                query += ", 0 AS packstart_qty";
                query += ", 0 AS packdone_qty";
                query += ", 0 AS finish_qty";
                query += ", 0 AS req_cnt";
            }
            // Rows start from sale headers and lines, so only products with at least one matching
            // sale line in the range appear.
            query += " FROM sale_m as sm";
            query += " INNER JOIN sale_d as sd on (sm.midx = sd.midx)";
            query += " INNER JOIN product_m as p on (sd.pcode = p.code)";
            // Product detail is joined per office of the sale, which supplies the safety
            // quantities and the purchase-customer code.
            query += " INNER JOIN product_d as pd on (p.code = pd.pcode AND pd.ocode = sm.ocode)";
            query += " INNER JOIN product_category as pc on (p.prod_cate_code = pc.code)";
            query += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
            query += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
            query += " INNER JOIN storehouses as sh on (sd.scode = sh.code)";
            query += " INNER JOIN customers as cu on (sm.ccode = cu.code)";
            if (GVar.ConfigDB.AddonWms)
            {
                query += " INNER JOIN wms_rack AS wr ON (sd.rcode = wr.code)";
                query += " INNER JOIN wms_rack_case AS wrc ON (sd.rccode = wrc.code)";
                // With WMS, stock is matched down to rack and rack case, so each rack location
                // gets its own stock value.
                query += " LEFT JOIN stock_current as i on (i.pcode = sd.pcode AND i.ocode = sm.ocode AND i.scode = sd.scode AND i.rcode = sd.rcode AND i.rccode = sd.rccode) ";
            }
            else
            {
                // Without WMS, stock is matched by product, office and store house only.
                query += " LEFT JOIN stock_current as i on (i.pcode = sd.pcode AND i.ocode = sm.ocode AND i.scode = sd.scode) ";
            }
            // The load place is optional per product and store house; LEFT JOIN keeps products
            // that have none.
            query += " LEFT JOIN product_loadplace AS pl ON (pd.pcode = pl.pcode AND pd.ocode = pl.ocode AND sd.scode = pl.scode) ";
            query += " LEFT JOIN (SELECT code, comp_name FROM customers) AS c ON (c.code = pd.cust_buy_code_d)";
            // The date range comes from the date picker texts and is compared against the sale
            // header's deal date, with both ends included.
            query += " WHERE sm.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
            // Any selected office index uses the chosen office value; with no selection the query
            // uses the logged-in user's office.
            if (cmbOffice.SelectedIndex >= 0)
                query += " AND sm.ocode = " + cmbOffice.SelectedValue?.ToString();
            else
                query += " AND sm.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            // Index 0 is the top item added by TopItemType.ALL, so no store-house condition is
            // added for it; the same SelectedIndex > 0 rule applies to rack and rack case.
            if (cmbStoreHouses.SelectedIndex > 0) query += " AND sd.scode = " + cmbStoreHouses.SelectedValue?.ToString();
            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbRack.SelectedIndex > 0) query += " AND sd.rcode = " + cmbRack.SelectedValue?.ToString();
                if (cmbRackCase.SelectedIndex > 0) query += " AND sd.rccode = " + cmbRackCase.SelectedValue?.ToString();
            }
            query += " AND sd.slip_type <> 11"; //메모등록은 제외
            // The employee filter is applied only when an employee is chosen, and the user-type
            // combo decides whether the customer's or the sale line's charge employee is compared.
            if (!fbEmployees.Code.Equals(string.Empty))
            {
                //전체(0), 일반거래처(1), 반입대거래처(2)
                switch (this.CmbUserType.SelectedIndex)
                {
                    // "All" matches on the employee responsible for the customer record.
                    case 0:
                        query += " AND cu.charge_code = " + fbEmployees.Code;
                        break;
                    // Indexes 1 and 2 produce the same condition on the sale line's charge
                    // employee.
                    case 1:
                        query += " AND sd.charge_code = " + fbEmployees.Code;
                        break;
                    case 2:
                        query += " AND sd.charge_code = " + fbEmployees.Code;
                        break;
                }
            }
            // A customer-category condition is added only when the helper reports a usable
            // selection, and the helper supplies the operator and value list.
            if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory))
            {
                query += $" AND cu.cust_cate_code {FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory, false)}";
            }
            if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory2))
            {
                query += $" AND cu.cust_cate2_code {FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2, false)}";
            }
            if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory3))
            {
                query += $" AND cu.cust_cate3_code {FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3, false)}";
            }
            // Load places narrow the result only when some, but not all, are selected; see
            // HasLoadPlaceFilter.
            if (HasLoadPlaceFilter())
            {
                query += GetLoadPlaceWhere();
            }

            // Products with stock management turned off are always excluded.
            query += " AND p.stock_mng_yn <> 0";
            // A multi-product selection takes precedence over every single-product, name and
            // category filter. Its text is appended right after the column, so it must carry its
            // own operator and list.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                // A positive product code selects exactly one product. Otherwise the typed text is
                // matched by name and the category filter applies.
                if (!fbProduct.Code.Equals(string.Empty) && int.Parse(fbProduct.Code) > 0)
                    query += " AND sd.pcode = " + fbProduct.Code;
                else
                {
                    // The name is escaped and compared with LIKE without added wildcards, so it
                    // matches exactly unless the user typed % or _ themselves.
                    if (!fbProduct.Text.Equals(string.Empty)) query += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                    // The category condition is a prefix match on code2. Choosing category "01"
                    // therefore also includes sub-categories such as "0102".
                    if (cmbProductCategory.SelectedIndex > 0) query += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";                  
                }
            }
            else
            {
                // The multi-product fragment is matched against the sale line's product code.
                query += $" AND sd.pcode  {fbProduct.ResultMutiCode}";
              
            }

            //그룹1
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                query += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            }

            //그룹2
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                query += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
            }

            // Groups per product, store house, load place and purchase customer; WMS adds rack and
            // rack case to the grouping below.
            query += " GROUP BY p.prod_cate_code, pc.name, p.code1, p.code, p.name, p.norm, i.scode, sh.name, pl.loadplace, p.unit, p.stock_mng_yn, c.comp_name";
            if (GVar.ConfigDB.AddonWms)
            {
                query += " ,sd.rcode, wr.name";
                query += " ,sd.rccode, wrc.name";
            }

            // Without set handling, the single query is ordered here and is complete.
            if (!IsSetProd)
            {
                query += " ORDER BY pc.name, p.prod_cate_code, p.name, p.norm, i.pcode, sh.name, i.scode";
                if (GVar.ConfigDB.AddonWms)
                {
                    query += " , wr.name, i.rcode";
                    query += " , wrc.name, i.rccode";
                }
            }
            else
            {
                // The second branch reports the components of set products. Each component line in
                // sale_d_set is tied to its parent sale line by midx and seq.
                query += " UNION ALL ";
                query += " SELECT p.prod_cate_code, pc.name as prod_cate_name, p.code1 as pcode1, p.code as pcode, p.code2 as pcode2, p.pce_bcode1, p.name, p.norm, i.scode, sh.name as sname, pl.loadplace, p.unit, ";
                // Component quantities are summed and rounded to five decimals so fractional
                // component counts do not add float noise.
                query += " p.stock_mng_yn, AVG(IFNULL(i.qty,0)) as fqty, ROUND(SUM(ds.qty), 5) as qty, p.packqty, p.bowlpackqty";
                if (GVar.IsBowlUse)
                {
                    query += ", ROUND(AVG(i.qty),5) DIV p.packqty as box_qty, MOD(ROUND(AVG(i.qty),5), p.packqty) DIV p.bowlpackqty as bowl_qty,  MOD(MOD(ROUND(AVG(i.qty),5), p.packqty), p.bowlpackqty) as piece_qty";
                }
                else
                {
                    query += ", ROUND(AVG(i.qty),5) DIV p.packqty as box_qty, 0 as bowl_qty,  MOD(ROUND(AVG(i.qty), 5), p.packqty) as piece_qty";
                }
                query += ", c.comp_name";
                query += " , p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10, p.remarks AS prod_remarks, pd.min_optimum_qty AS safe_min_qty, pd.max_optimum_qty AS safe_max_qty";
                if (GVar.ConfigDB.AddonWms)
                {
                    query += " ,sd.rcode, IFNULL(wr.name,'') AS rname";
                    query += " ,sd.rccode, IFNULL(wrc.name,'') AS rcname";
                }
                if (GVar.ConfigDB.AddonChltmdans)
                {
                    query += ", 0 AS request_qty";
                    query += ", 0 AS confirm_qty";
                    query += ", 0 AS packstart_qty";
                    query += ", 0 AS packdone_qty";
                    query += ", 0 AS finish_qty";
                    query += ", 0 AS req_cnt";
                }
                query += " FROM sale_m as sm";
                query += " INNER JOIN sale_d as sd on (sm.midx = sd.midx)";
                // Filters and grouping in this branch use ds.pcode, the component product, in
                // place of the set's own product code.
                query += " INNER JOIN sale_d_set as ds on (sd.midx = ds.midx AND sd.seq = ds.seq)";
                // Product data, categories and stock are joined on the component product, so
                // components are reported as products in their own right.
                query += " INNER JOIN product_m as p on (ds.pcode = p.code)";
                query += " INNER JOIN product_d as pd on (p.code = pd.pcode AND pd.ocode = sm.ocode)";
                query += " INNER JOIN product_category as pc on (p.prod_cate_code = pc.code)";
                query += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                query += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                query += " INNER JOIN storehouses as sh on (sd.scode = sh.code)";
                query += " INNER JOIN customers as cu on (sm.ccode = cu.code)";
                if (GVar.ConfigDB.AddonWms)
                {
                    query += " INNER JOIN wms_rack AS wr ON (sd.rcode = wr.code)";
                    query += " INNER JOIN wms_rack_case AS wrc ON (sd.rccode = wrc.code)";
                    query += " LEFT JOIN stock_current as i on (i.pcode = ds.pcode AND i.ocode = sm.ocode AND i.scode = sd.scode AND i.rcode = sd.rcode AND i.rccode = sd.rccode) ";
                }
                else
                {
                    query += " LEFT JOIN stock_current as i on (i.pcode = ds.pcode AND i.ocode = sm.ocode AND i.scode = sd.scode) ";
                }
                query += " LEFT JOIN product_loadplace AS pl ON (pd.pcode = pl.pcode AND pd.ocode = pl.ocode AND sd.scode = pl.scode) ";
                query += " LEFT JOIN (SELECT code, comp_name FROM customers) AS c ON (c.code = pd.cust_buy_code_d) ";
                // This branch repeats the filters of the first branch, so both halves of the union
                // cover the same office, store house, customers, load places and products.
                query += " WHERE sm.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
                if (cmbOffice.SelectedIndex >= 0)
                    query += " AND sm.ocode = " + cmbOffice.SelectedValue?.ToString();
                else
                    query += " AND sm.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                if (cmbStoreHouses.SelectedIndex > 0) query += " AND sd.scode = " + cmbStoreHouses.SelectedValue?.ToString();
                if (GVar.ConfigDB.AddonWms)
                {
                    if (cmbRack.SelectedIndex > 0) query += " AND sd.rcode = " + cmbRack.SelectedValue?.ToString();
                    if (cmbRackCase.SelectedIndex > 0) query += " AND sd.rccode = " + cmbRackCase.SelectedValue?.ToString();
                }
                if (!fbEmployees.Code.Equals(string.Empty))
                {
                    //전체(0), 일반거래처(1), 반입대거래처(2)
                    switch (this.CmbUserType.SelectedIndex)
                    {
                        case 0:
                            query += " AND cu.charge_code = " + fbEmployees.Code;
                            break;
                        case 1:
                            query += " AND sd.charge_code = " + fbEmployees.Code;
                            break;
                        case 2:
                            query += " AND sd.charge_code = " + fbEmployees.Code;
                            break;
                    }
                }
                if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory))
                {
                    query += $" AND cu.cust_cate_code {FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory, false)}";
                }
                if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory2))
                {
                    query += $" AND cu.cust_cate2_code {FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2, false)}";
                }
                if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory3))
                {
                    query += $" AND cu.cust_cate3_code {FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3, false)}";
                }
                if (HasLoadPlaceFilter())
                {
                    query += GetLoadPlaceWhere();
                }
                query += " AND sd.slip_type <> 11"; //메모등록은 제외
                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    if (!fbProduct.Code.Equals(string.Empty) && int.Parse(fbProduct.Code) > 0)
                        query += " AND ds.pcode = " + fbProduct.Code;
                    else
                    {
                        if (!fbProduct.Text.Equals(string.Empty)) query += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                        if (cmbProductCategory.SelectedIndex > 0) query += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";                       
                    }
                }
                else
                {
                    query += $" AND ds.pcode  {fbProduct.ResultMutiCode}";
                }
                //그룹1
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    query += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                }

                //그룹2
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    query += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                }
                query += " GROUP BY p.prod_cate_code, pc.name, p.code1, p.code, p.name, p.norm, i.scode, sh.name, pl.loadplace, p.unit, p.stock_mng_yn, c.comp_name";
                if (GVar.ConfigDB.AddonWms)
                {
                    query += " ,sd.rcode, wr.name";
                    query += " ,sd.rccode, wrc.name";
                }
                // The request branch is added only with the request add-on and when the
                // store-house value converts to 1 or less. This branch reads fixed office 1 and
                // store house 1.
                if (GVar.ConfigDB.AddonChltmdans && GMod.ConvertToInt(cmbStoreHouses.SelectedValue) <= 1)
                {
                    query += " UNION ALL ";
                    // Request rows contribute qty 0 and their own stock values, so they add
                    // request-stage columns without changing sold quantities.
                    query += " SELECT p.prod_cate_code, pc.name as prod_cate_name, p.code1 as pcode1, p.code as pcode, p.code2 as pcode2, p.pce_bcode1, p.name, p.norm, i.scode, sh.name as sname, pl.loadplace, p.unit, ";
                    // fqty here comes from stock in office 1 and store house 1, the same location
                    // the request branch joins to.
                    query += " p.stock_mng_yn, AVG(IFNULL(i.qty,0)) as fqty, 0 as qty, p.packqty, p.bowlpackqty";
                    if (GVar.IsBowlUse)
                    {
                        query += ", ROUND(AVG(i.qty),5) DIV p.packqty as box_qty, MOD(ROUND(AVG(i.qty),5), p.packqty) DIV p.bowlpackqty as bowl_qty,  MOD(MOD(ROUND(AVG(i.qty),5), p.packqty), p.bowlpackqty) as piece_qty";
                    }
                    else
                    {
                        query += ", ROUND(AVG(i.qty),5) DIV p.packqty as box_qty, 0 as bowl_qty,  MOD(ROUND(AVG(i.qty), 5), p.packqty) as piece_qty";
                    }
                    query += ", c.comp_name";
                    query += " , p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10, p.remarks AS prod_remarks, pd.min_optimum_qty AS safe_min_qty, pd.max_optimum_qty AS safe_max_qty";
                    if (GVar.ConfigDB.AddonWms)
                    {
                        // Request rows have no rack location, so NULL codes and empty names keep
                        // the column list aligned with the WMS branches.
                        query += " ,NULL AS rcode, '' AS rname";
                        query += " ,NULL AS rccode, '' AS rcname";
                    }
                    //sr.status 매핑
                    //SALE_REQUEST = 0,
                    //SALE_CONFIRM = 1,
                    //PACK_START = 2,
                    //PACK_DONE = 3,
                    //SALE_FINISH = 4
                    query += $", SUM(CASE WHEN sr.status = {(int)SaleRequestTable.SlipStatus.SALE_REQUEST} THEN sr.qty ELSE 0 END) AS request_qty";
                    // Each CASE sums quantities for one status number from SlipStatus. A request
                    // row of 4 units in status SALE_CONFIRM therefore adds 4 to confirm_qty and 0
                    // to the others.
                    query += $", SUM(CASE WHEN sr.status = {(int)SaleRequestTable.SlipStatus.SALE_CONFIRM} THEN sr.qty ELSE 0 END) AS confirm_qty";
                    query += $", SUM(CASE WHEN sr.status = {(int)SaleRequestTable.SlipStatus.PACK_START} THEN sr.qty ELSE 0 END) AS packstart_qty";
                    query += $", SUM(CASE WHEN sr.status = {(int)SaleRequestTable.SlipStatus.PACK_DONE} THEN sr.qty ELSE 0 END) AS packdone_qty";
                    query += $", SUM(CASE WHEN sr.status = {(int)SaleRequestTable.SlipStatus.SALE_FINISH} THEN sr.qty ELSE 0 END) AS finish_qty";
                    // req_cnt counts the request rows per group; the request-only filter uses it
                    // to keep products that have requests.
                    query += ", COUNT(*) AS req_cnt";
                    //다른사업장의 재고를 보여주어야 해서, ocode 조건 제외
                    query += " FROM sale_request AS sr";
                    query += " INNER JOIN product_m AS p ON (sr.pcode = p.code)";
                    // Product detail, store house, stock and load place are all tied to office 1
                    // and store house 1.
                    query += " INNER JOIN product_d AS pd ON (p.code = pd.pcode AND pd.ocode = 1)";
                    query += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                    query += " INNER JOIN product_category2 AS pc2 ON (p.prod_cate_code2 = pc2.code)";
                    query += " INNER JOIN product_category3 AS pc3 ON (p.prod_cate_code3 = pc3.code)";
                    // A constant join condition attaches store house 1 to every request row, so
                    // they group under that store house.
                    query += " INNER JOIN storehouses AS sh ON (sh.code = 1)";
                    query += " INNER JOIN customers AS cu ON (sr.ccode = cu.code)";
                    query += " LEFT JOIN stock_current AS i ON (i.pcode = sr.pcode AND i.ocode = 1 AND i.scode = 1)";
                    query += " LEFT JOIN product_loadplace AS pl ON (pd.pcode = pl.pcode AND pd.ocode = pl.ocode AND pl.scode = 1)";
                    query += " LEFT JOIN (SELECT code, comp_name FROM customers) AS c ON (c.code = pd.cust_buy_code_d)";
                    // Requests are filtered by their own deal date, using the same picker range as
                    // the sales.
                    query += " WHERE sr.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
                    //요청상태별 필터추가
                    string strval = "";
                    // The selected status codes are joined into a comma list. For example, codes 0
                    // and 1 give the condition "sr.status IN (0,1)".
                    var selectedCodes = cmbRequestStatus.SelectedItems.Cast<System.Data.DataRowView>().Select(drv => drv.Row[cmbRequestStatus.ValueMember].ToString());
                    strval = string.Join(",", selectedCodes);
                    // TrimEnd and Split turn the joined text back into separate codes; joining
                    // them again gives the same comma list.
                    string[] value = strval.TrimEnd(',').Split(',');
                    // No status condition is added when the joined text equals "ALL"; any other
                    // text becomes an IN list.
                    if (strval != "ALL")
                    {
                        string ins = string.Join(",", value);
                        // The codes are numbers from the status table, so they are written into
                        // the IN list without quotes.
                        query += " AND sr.status IN (" + ins + ")";
                    }

                    if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory))
                    {
                        query += $" AND cu.cust_cate_code {FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory, false)}";
                    }
                    if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory2))
                    {
                        query += $" AND cu.cust_cate2_code {FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2, false)}";
                    }
                    if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory3))
                    {
                        query += $" AND cu.cust_cate3_code {FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3, false)}";
                    }
                    if (HasLoadPlaceFilter())
                    {
                        query += GetLoadPlaceWhere();
                    }

                    // The product filter matches sr.pcode, the requested product.
                    if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                    {
                        if (!fbProduct.Code.Equals(string.Empty) && int.Parse(fbProduct.Code) > 0)
                            query += " AND sr.pcode = " + fbProduct.Code;
                        else
                        {
                            if (!fbProduct.Text.Equals(string.Empty)) query += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                            if (cmbProductCategory.SelectedIndex > 0) query += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                        }
                    }
                    else
                    {
                        query += $" AND sr.pcode  {fbProduct.ResultMutiCode}";
                    }
                    //그룹1
                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        query += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                    }

                    //그룹2
                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        query += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                    }
                    query += " GROUP BY p.prod_cate_code, pc.name, p.code1, p.code, p.name, p.norm, i.scode, sh.name, pl.loadplace, p.unit, p.stock_mng_yn, c.comp_name";
                }
                // Closes derived table A; the WHERE, GROUP BY and ORDER BY below act on the union
                // rows.
                query += " ) AS A ";
                //requestonly
                if (GVar.ConfigDB.AddonChltmdans)
                {
                    // "Request only" keeps derived rows with req_cnt above 0. Only the request
                    // branch produces such rows, so only products with request rows remain.
                    if (chkRequestOnly.IsChecked == true)
                    {
                        // This WHERE runs before the outer grouping, so the sold quantities from
                        // the other branches are dropped for the affected products as well.
                        query += " WHERE req_cnt > 0";
                    }
                }
                // The outer grouping lists the non-summed columns of the outer SELECT. Set and
                // direct rows with equal values in all these columns merge into one line.
                query += " GROUP BY  A.prod_cate_code, A.prod_cate_name, A.pcode1, A.pcode, A.pcode2, A.pce_bcode1, A.name, A.norm, A.scode, A.sname, A.loadplace, A.unit, A.comp_name";
                query += " , A.stock_mng_yn, A.fqty, A.packqty, A.bowlpackqty, A.box_qty, A.bowl_qty ";
                query += " , A.piece_qty, A.comp_name, A.user_define1, A.user_define2, A.user_define3, A.user_define4, A.user_define5 ";
                query += " , A.user_define6, A.user_define7, A.user_define8, A.user_define9, A.user_define10, A.prod_remarks, A.safe_min_qty, A.safe_max_qty ";
                if (GVar.ConfigDB.AddonWms)
                {
                    query += " ,A.rcode, A.rname";
                    query += " ,A.rccode, A.rcname";
                }

                // The wrapped result is sorted by product name first, with rack columns added
                // under WMS.
                query += " ORDER BY A.name, A.prod_cate_code, A.name, A.norm, A.pcode, A.name, A.scode";
                if (GVar.ConfigDB.AddonWms)
                {
                    query += " ,A.rcode, A.rname";
                    query += " ,A.rccode, A.rcname";
                }

            }
            #endregion
            // A failed query is reported through the common exception handler. The method then
            // returns, so the grid keeps its earlier contents.
            try
            {
                m_dtTable = GVar.Db.GetDataTable(query);
            }
            catch (Exception ex)
            {
                // The second argument is passed as true, as it is elsewhere in this form where
                // errors are reported.
                GMod.ExceptionCommon(ex, true);
                return;
            }

            // An empty result shows a floating notice but still continues, so the grid is rebound
            // to the empty table.
            if (m_dtTable.Rows.Count.Equals(0))
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
            // A primary key is requested on the "code" column of the result table.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });

            // When checked, stock as of the range's end date is read separately and written into
            // cur_qty. This is stock at a point in time, next to the averaged stock from the
            // query.
            if (chkShowStockNow.IsChecked == true)
            {
                string loadplaceWhere = string.Empty;
                string prodCateCode = string.Empty;
                string loadplaceFrom = string.Empty;
                string loadplaceData = string.Empty;
                string pcode = fbProduct.Code;

                // An empty product code or a multi-product selection is passed as -1, so GetStock
                // uses the multi-code text or the category filter instead of one product.
                if (string.IsNullOrEmpty(pcode) == true || !string.IsNullOrEmpty(fbProduct.ResultMutiCode))
                    pcode = "-1";

                #region 전체가 아닌 창고별 재고
                // With one store house chosen, a single stock read covers it, and JoinTwoTables
                // copies cur_qty by pcode into the result.
                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    // The load-place join and filter are passed to GetStock only when a partial
                    // load-place selection is active, and the join is tied to the chosen store
                    // house.
                    if (HasLoadPlaceFilter())
                    {
                        loadplaceWhere += GetLoadPlaceWhere();
                        loadplaceFrom += " LEFT JOIN product_loadplace AS pl ON ( d.pcode = pl.pcode AND m.ocode = pl.ocode ";
                        loadplaceFrom += " AND pl.scode = " + cmbStoreHouses.SelectedValue.ToString();
                        loadplaceFrom += ")";
                    }
                    if (cmbProductCategory.SelectedIndex > 0)
                        prodCateCode = cmbProductCategory.SelectedValue.ToString();
                    // The stock read uses the end date of the picker, the chosen office and store
                    // house, and the same product, category and load-place narrowing as the
                    // report.
                    System.Data.DataTable sCurTable = StockCurrentTable.GetStock(GVar.Db, dtpDate.SelectedDate2, (int)cmbOffice.SelectedValue, (int)cmbStoreHouses.SelectedValue, GMod.ConvertToInt(pcode), prodCateCode, loadplaceWhere, loadplaceFrom, loadplaceData, fbProduct.ResultMutiCode);
                    if (sCurTable != null)
                        GVar.Db.CreateTablePrimaryKey(sCurTable, new string[] { "pcode" });
                    // A primary key on pcode lets the helper match stock rows to report rows by
                    // product code.
                    if (sCurTable != null && m_dtTable != null)
                        GVar.Db.JoinTwoTables(m_dtTable, sCurTable, "pcode", new string[] { "cur_qty" });
                }
                #endregion
                else
                {
                    // With all store houses chosen, cur_qty is added by hand and filled store
                    // house by store house. Rows with no matching stock keep a null value.
                    m_dtTable.Columns.Add("cur_qty", typeof(double));
                    // Each store-house combo item is read through its row's "code" column; entries
                    // with code -1 are skipped.
                    for (int i = 0; i < cmbStoreHouses.Items.Count; i++)
                    {
                        int scode = int.Parse(((cmbStoreHouses.Items[i] as System.Data.DataRowView).Row)["code"].ToString());
                        // For every real store house, the load-place join is rebuilt for that
                        // store house before the stock read.
                        if (scode != -1)
                        {
                            if (HasLoadPlaceFilter())
                            {
                                loadplaceWhere = GetLoadPlaceWhere();
                                loadplaceFrom = " LEFT JOIN product_loadplace AS pl ON ( d.pcode = pl.pcode AND m.ocode = pl.ocode ";
                                loadplaceFrom += " AND pl.scode = " + scode.ToString();
                                loadplaceFrom += ")";
                            }
                            if (cmbProductCategory.SelectedIndex > 0)
                                prodCateCode = cmbProductCategory.SelectedValue.ToString();
                            System.Data.DataTable sCurTable = StockCurrentTable.GetStock(GVar.Db, dtpDate.SelectedDate2, (int)cmbOffice.SelectedValue, scode, GMod.ConvertToInt(pcode), prodCateCode, loadplaceWhere, loadplaceFrom, loadplaceData, fbProduct.ResultMutiCode);
                            if (sCurTable != null)
                                GVar.Db.CreateTablePrimaryKey(sCurTable, new string[] { "pcode" });
                            if (sCurTable != null && m_dtTable != null)
                            {
                                // Only report rows of this store house are updated. A product in
                                // store houses 1 and 2 thus gets each store house's own stock.
                                DataRow[] drsFilter = m_dtTable.Select(string.Format("scode = {0}", scode));
                                for (int j = 0; j < drsFilter.Length; j++)
                                {
                                    int pcd = int.Parse(drsFilter[j]["pcode"].ToString());
                                    // The first stock row with the same product code supplies
                                    // cur_qty; products absent from the stock table stay null.
                                    DataRow[] drs2 = sCurTable.Select(string.Format("pcode = {0}", pcd));
                                    if (drs2.Length > 0)
                                        drsFilter[j]["cur_qty"] = drs2[0]["cur_qty"];
                                }
                            }
                        }
                    }
                }
            }
            // Binding the table shows the rows; later filter changes set ItemsSource to null until
            // the next query.
            dataGrid1.ItemsSource = m_dtTable;

        }

        /// <summary>
        /// Converts text to an int. For example, "12" gives 12, "True" gives 1, while "False", an
        /// empty string, null and other text give 0.
        /// </summary>
        private int ConvertInt(string value)
        {
            int ret = 0;
            if (value == null || value.Length == 0)
                return 0;

            // TryParse leaves ret at 0 on failure, so only the two boolean words are mapped after
            // it.
            if (!int.TryParse(value, out ret))
            {
                if (value == "True")
                    ret = 1;
                else if (value == "False")
                    ret = 0;
            }
            return ret;
        }
        #endregion

        /// <summary>
        /// Opens the category picker in search mode. After a confirmed choice, the category combo
        /// takes the chosen code2 value and the grid is cleared.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow wnd = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            wnd.Owner = this.Owner;
            if (wnd.ShowDialog() == true)
            {
                // Setting SelectedValue raises the category combo's SelectionChanged event, which
                // also clears the grid when the selection really changed.
                cmbProductCategory.SelectedValue = wnd.Code2_Sub_Result;
                dataGrid1.ItemsSource = null;
            }
        }

        /// <summary>
        /// Any product lookup, successful or not, clears the grid so the shown rows cannot belong
        /// to another product.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            dataGrid1.ItemsSource = null;
        }

        /// <summary>
        /// Checks that the product finder's parameter type still matches the search-window setting
        /// on this PC. A parameter type of another kind is replaced with the right one before the
        /// search opens.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // Params has no ToString override here, so ToString returns the nested type's full
                // name with a '+'. Comparing those names shows which window's parameters are
                // currently set.
                if ((fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params") || (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params"))
                {
                    ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params("");
                    parms.IsShowBoxData = false;
                    parms.IsShowSetData = false;
                    parms.IsMultiQtyView = false;
                    parms.IsStockReportYn = true;
                    fbProduct.Parms = parms;
                    return;
                }
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                if ((fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params") || (fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params"))
                {
                    ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params("");
                    parms.IsShowBoxData = false;
                    parms.IsShowSetData = false;
                    parms.IsMultiQtyView = false;
                    parms.IsStockReportYn = true;
                    fbProduct.Parms = parms;
                    return;
                }
            }
            else
            {
                if ((fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params") || (fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params"))
                {
                    ProductFindWindow.Params parms = new ProductFindWindow.Params("");
                    parms.IsShowBoxData = false;
                    parms.IsShowSetData = false;
                    parms.IsMultiQtyView = false;
                    parms.IsStockReportYn = true;
                    fbProduct.Parms = parms;

                }
            }
        }

        /// <summary>
        /// A selection change with no removed item is the first fill of the combo and is ignored; a
        /// real change clears the grid.
        /// </summary>
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The same first-fill guard is used by every SelectionChanged handler in this form.
            if (e.RemovedItems.Count.Equals(0))
                return;
            dataGrid1.ItemsSource = null;
        }

        /// <summary>
        /// A new office reloads its store houses, preselects the login user's store house and
        /// refreshes the load places.
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count.Equals(0))
                return;
            // SelectedValue is parsed as an integer, so the office combo's values must be numeric.
            int officeCode = int.Parse(cmbOffice.SelectedValue.ToString());
            // Refilling the store houses may raise their own SelectionChanged, which clears the
            // grid and reloads racks.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(officeCode), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);
            InitLoadPlace(cmbOffice.SelectedValue, cmbStoreHouses.SelectedValue);
        }

        /// <summary>
        /// Clears the grid, reloads load places for the current office and store house, and under
        /// WMS reloads racks for the new store house.
        /// </summary>
        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count.Equals(0))
                return;

            dataGrid1.ItemsSource = null;
            InitLoadPlace(cmbOffice.SelectedValue, cmbStoreHouses.SelectedValue);

            // Rack cases are not reloaded here; they follow once the rack combo's own selection
            // changes.
            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbStoreHouses.SelectedValue != null)
                {
                    int storehouse = int.Parse(cmbStoreHouses.SelectedValue.ToString());
                    FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(storehouse), FillComboBoxUtil.TopItemType.ALL);
                }
            }
        }

        /// <summary>
        /// A new rack reloads its rack cases, and the grid is cleared even when the rack value is
        /// null.
        /// </summary>
        private void cmbRack_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count.Equals(0))
                return;

            if (cmbRack.SelectedValue != null)
            {
                int rack = int.Parse(cmbRack.SelectedValue.ToString());
                // Rack cases are filled for the rack with the top "all" item.
                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData(rack), FillComboBoxUtil.TopItemType.ALL);
            }
            dataGrid1.ItemsSource = null;
        }

        /// <summary>
        /// Rack case changes only clear the grid; nothing depends on the rack case.
        /// </summary>
        private void cmbRackCase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count.Equals(0))
                return;

            dataGrid1.ItemsSource = null;
        }

        /// <summary>
        /// Only a normal popup close counts as a confirmed load-place choice; a cancelled popup
        /// leaves the grid as it is.
        /// </summary>
        private void cmbLoadPlace_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            if (e.CloseMode == DevExpress.Xpf.Editors.PopupCloseMode.Normal)
            {
                dataGrid1.ItemsSource = null;
            }
        }
        /// <summary>
        /// True only for a partial selection of load places. For example, 3 of 5 selected gives
        /// true, while all 5 or none give false and add no condition.
        /// </summary>
        private bool HasLoadPlaceFilter()
        {
            int selected = cmbLoadPlace.SelectedItems.Count;
            int total = (cmbLoadPlace.ItemsSource as List<string>)?.Count ?? 0;
            // The total comes from the List<string> set by InitLoadPlace; with any other source or
            // none, the total is 0 and no filter is applied.
            return selected > 0 && selected < total;
        }

        /// <summary>
        /// Builds the load-place condition from the selected names, or returns an empty string when
        /// HasLoadPlaceFilter is false.
        /// </summary>
        private string GetLoadPlaceWhere()
        {
            if (!HasLoadPlaceFilter()) return string.Empty;
            var list = new List<string>();
            foreach (var item in cmbLoadPlace.SelectedItems)
                list.Add("'" + item.ToString().Replace("'", "''") + "'");
            return " AND pl.loadplace IN (" + string.Join(",", list) + ")";
        }

        /// <summary>
        /// Prepares text for a quoted SQL literal; null becomes an empty string.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            if (value == null) return string.Empty;
            // Backslashes are doubled before quotes are doubled. For example, a\b'c becomes
            // a\\b''c.
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// After the first render, users without view-or-use authority for this form are closed
        /// out; everyone else starts in the product finder.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // The authority key is the class name, the same key used to load the form settings.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }

            fbProduct.Focus();
        }

        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {

        }

        /// <summary>
        /// Changing the employee-match type clears the grid. It queries again only when an employee
        /// is chosen, because without one the type adds no condition.
        /// </summary>
        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count.Equals(0))
                return;
            dataGrid1.ItemsSource = null;
            // RefreshSheet is called directly here, so this path does not pass through the query
            // button.
            if (!fbEmployees.Code.Equals(string.Empty))
                RefreshSheet();
        }

        private void fbEmployees_AfterFind(object sender, bool succ)
        {

        }

        /// <summary>
        /// Saves the chosen product group so InitControls restores it next time, and clears the
        /// grid.
        /// </summary>
        private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count.Equals(0))
                return;
            dataGrid1.ItemsSource = null;
            // When the selection is null, the stored value is written back unchanged, so a cleared
            // combo does not erase the saved group.
            if (cmbProductGroup1.SelectedValue != null)
                m_cfgForm.SetValue("당일출고분재고_상품그룹1", cmbProductGroup1.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("당일출고분재고_상품그룹1", m_cfgForm.GetValue("당일출고분재고_상품그룹1", "-1"));

        }

        /// <summary>
        /// Same as the first group handler, with its own settings key.
        /// </summary>
        private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count.Equals(0))
                return;
            dataGrid1.ItemsSource = null;

            if (cmbProductGroup2.SelectedValue != null)
                m_cfgForm.SetValue("당일출고분재고_상품그룹2", cmbProductGroup2.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("당일출고분재고_상품그룹2", m_cfgForm.GetValue("당일출고분재고_상품그룹2", "-1"));
        }

        private void CmbUserType_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Fills the load-place combo with distinct non-empty load places. An office or store-house
        /// code of 0 or less, or a null value, drops that condition; for example, office 2 with no
        /// store house lists all load places of office 2.
        /// </summary>
        private void InitLoadPlace(object _ocode, object _scode)
        {
            // Null arguments stay 0, so no office or store-house condition is added for them.
            int ocode = 0, scode = 0;
            if (_ocode != null)
                ocode = int.Parse(_ocode.ToString());
            if (_scode != null)
                scode = int.Parse(_scode.ToString());

            string query = string.Empty;
            query = "SELECT DISTINCT loadplace FROM product_loadplace ";
            query += " WHERE 1=1 ";
            // Only positive codes narrow the list; a store-house value of -1 or below lists every
            // store house of the office.
            if (ocode > 0)
                query += " AND ocode = " + ocode.ToString();
            // Empty load places are left out, so the combo shows only usable names.
            query += " AND loadplace <> '' ";
            if (scode > 0)
                query += " AND scode = " + scode.ToString();
            query += " ORDER BY loadplace ";

            List<string> list = new List<string>();
            DbDataReader dr = null;
            try
            {
                // When the reader cannot be opened, the method returns and the combo keeps its
                // previous items.
                if (GVar.Db.ExecuteReader(query, out dr) == false) return;

                while (dr.Read())
                {
                    list.Add(dr["loadplace"].ToString());
                }
                // A List<string> is assigned on purpose, because HasLoadPlaceFilter counts the
                // total through that exact type.
                cmbLoadPlace.ItemsSource = list;
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
            }
            finally
            {
                // The reader is disposed on every path, including errors and the early return.
                if (dr != null)
                    dr.Dispose();
            }
        }

        /// <summary>
        /// A left double-click on a row opens the product edit window for that row's product; an
        /// empty product code only returns focus to the grid.
        /// </summary>
        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left) return;
            // The product code comes from the focused row's pcode column of the bound table.
            string pcode = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView).Row["pcode"].ToString();
            if (pcode.Equals(string.Empty))
            {
                dataGrid1.Focus();
                return;
            }

            // The edit window is modal, so the message below appears only after it closes.
            ProductSaveWindow wnd = new ProductSaveWindow(SaveMode.EDIT);
            wnd.Owner = this.Owner;
            wnd.Code = pcode;
            wnd.ShowDialog();


            // After editing, a message built from two resource strings is shown; its answer is not
            // used.
            MsgBox.ShowYesNo(Properties.Resources.Str06717 + '\n' + Properties.Resources.Str06716, GMod.GetApplicationProductName(), true);

            dataGrid1.Focus();
        }

        /// <summary>
        /// Blocks editors on every column except the name column; together with ReadOnly, the name
        /// can be selected and copied but not changed.
        /// </summary>
        private void dataview_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
            if (e.Column != col_name)
                e.Cancel = true;
        }


        /// <summary>
        /// A click on a name cell makes it the current column and opens its editor, so a single
        /// click is enough to select the name.
        /// </summary>
        private void dataview_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var hitInfo = dataview.CalcHitInfo(e.GetPosition(dataview));
            if (hitInfo == null || hitInfo.Column != this.col_name)
                return;
            // BeginInvoke runs after the grid has finished its own click handling, so the grid
            // cannot move focus or close the editor again afterwards.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                dataGrid1.CurrentColumn = this.col_name;
                if(dataview.ActiveEditor == null)
                    dataview.ShowEditor();
            }));
        }

        /// <summary>
        /// When the name editor opens, its text is focused and fully selected, ready to copy.
        /// </summary>
        private void dataview_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            if (e.Column != col_name)
                return;

            // Input priority delays the selection until the editor has loaded, so SelectAll acts
            // on the text.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                var te = this.dataview.ActiveEditor as DevExpress.Xpf.Editors.TextEdit;
                if (te != null)
                {
                    te.Focus();
                    te.SelectAll();
                }
            }), System.Windows.Threading.DispatcherPriority.Input);
        }

        /// <summary>
        /// Stores the check state as "True" or "False", the text InitControls compares against when
        /// restoring.
        /// </summary>
        private void chkShowStockNow_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkShowStockNow", chkShowStockNow.IsChecked.ToString());
        }

        /// <summary>
        /// A confirmed customer-category choice clears the grid; categories 2 and 3 below do the
        /// same.
        /// </summary>
        private void cmbCustomerCategory_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            if (e.CloseMode == DevExpress.Xpf.Editors.PopupCloseMode.Normal)
            {
                dataGrid1.ItemsSource = null;
            }
        }

        private void cmbCustomerCategory2_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            if (e.CloseMode == DevExpress.Xpf.Editors.PopupCloseMode.Normal)
            {
                dataGrid1.ItemsSource = null;
            }
        }

        private void cmbCustomerCategory3_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            if (e.CloseMode == DevExpress.Xpf.Editors.PopupCloseMode.Normal)
            {
                dataGrid1.ItemsSource = null;
            }
        }
        /// <summary>
        /// An empty request-status selection is turned back into select-all, so the request branch
        /// never gets an empty IN list.
        /// </summary>
        private void cmbRequestStatus_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            if (e.CloseMode == DevExpress.Xpf.Editors.PopupCloseMode.Normal)
            {
                // Only a normal close runs this check; a cancelled popup keeps whatever selection
                // it had.
                if (cmbRequestStatus.SelectedItems.Count == 0)
                {
                    cmbRequestStatus.SelectAllItems();
                }
            }
        }

        /// <summary>
        /// Stores the "request only" state in the form settings under its own key.
        /// </summary>
        private void chkRequestOnly_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkRequestOnly", chkRequestOnly.IsChecked.ToString());
        }
    }
}
