/*
 * Lets a user pick the lines of one sale order into a staging location, by barcode scan or by
 * typing picking rows. The upper grid binds the order lines of sale_ord_d in m_dtTable. The lower
 * grid binds the picking records of sale_ord_out in m_dtTable_Check, whose last row is always a
 * blank entry row. A scan adds units to an order line's screen-only count, and once the remainder
 * is reached BatchCheckRow inserts a picking record, records a stock move and marks the order line
 * picked. Typed picking rows are saved on cell change and get a linked order line through
 * AddSaleOrd; deleting a picking row undoes its order-line state and its stock move. Loaded must
 * style the grids before ContentRendered loads both tables, and most handlers assume both tables
 * are loaded.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.Properties;
using J3Main.SerialAndDate;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using J3Main.Stockrasing;

namespace J3Main
{
    /// <summary>
    /// WmsSaleOrderOutWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class WmsSaleOrderOutWindow : Window
    {
        /// <summary>
        /// Order lines of the single order m_sMidx, rebuilt by RefreshSheet_Ord with seq as primary
        /// key. It also carries the screen-only qtycheck column that counts scanned units. It is
        /// null before the first load and after a failed query, and the scan handler and CheckClose
        /// test for that.
        /// </summary>
        DataTable m_dtTable;                // 출고 데이터 테이블
        /// <summary>
        /// Picking records (sale_ord_out) linked to this order, keyed by midx. AddEmptyCheckRow
        /// keeps one blank entry row at the end, so a count of 1 means no saved records, and most
        /// handlers treat "last list index" as "the unsaved entry row".
        /// </summary>
        DataTable m_dtTable_Check;          // 피킹 데이터 테이블

        /// <summary>
        /// Window settings looked up by this class's name; its ID in turn selects m_cfgGrid, so
        /// this one has to be read first.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings that both grids share through SetMjStyle in InitSpread.
        /// </summary>
        IConfigManager m_cfgGrid;

        /// <summary>
        /// Table object for sale_ord_out. It creates the blank entry row, inserts, updates and
        /// deletes picking rows, and its KeyField names the key column that DeleteCheck reads from
        /// the selected rows.
        /// </summary>
        SaleOrdOutTable m_dbCheckMst;       
        /// <summary>
        /// Assigned in RecSaveCheck right after a new picking row is inserted, then passed straight
        /// on to AddSaleOrd; no other member reads it.
        /// </summary>
        DataRow m_dtRowCheckMst;            // 마지막으로 저장된 피킹 행
        /// <summary>
        /// Order key kept as text because it is spliced directly into the WHERE clauses of
        /// RefreshSheet_Ord, GetSqlSelect and GetSelectSql_Check.
        /// </summary>
        string m_sMidx;

        /// <summary>
        /// Rows chosen in the last product search from GridColumn_Pname_Validate. The first row
        /// fills the current picking row there, and tableView_Check_CellValueChanged walks the
        /// remaining rows to save one picking row per product.
        /// </summary>
        DataTable m_prodFindedTable;    // 상품검색창으로 부터 받은 DataTable

        bool m_bShowEditorNo = false;       // true = 첫번째 Row가 선택되더라도 편집기를 보여준다. 

        #region < 생성시 처리 / F(X):WindowClosing >
        /// <summary>
        /// An empty key becomes -1, so the queries run but match no order.
        /// </summary>
        public WmsSaleOrderOutWindow(string _sMidx)
        {
            InitializeComponent();

            // The window config has to exist before its ID can key the grid config on the next
            // line.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Created in the constructor so AddEmptyCheckRow can build the blank row during the
            // first refresh in ContentRendered.
            m_dbCheckMst = new SaleOrdOutTable(GVar.Db);

            m_sMidx = "-1";

            // Only the exact empty string keeps the -1 default; any other text, including
            // whitespace, becomes the order key as it stands.
            if (_sMidx != "")
            {
                m_sMidx = _sMidx;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The data is loaded in ContentRendered, after InitSpread in Loaded. SetInfo needs
            // m_dtTable, which is null before this reload.
            RefreshSheet_Main();
            SetInfo();

            // Focus goes to the scan box, so a barcode reader that sends the code followed by
            // Enter reaches txtSearchProd_KeyDown without a click.
            txtSearchProd.Focus();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared loading logic refuses the window, it is closed and InitSpread is
            // skipped, so no grid setup runs on a window that is going away.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            // The date picker starts at today; BatchCheckRow reads it at pick time as the outbound
            // date of each new picking record.
            dtpDate.ToDay();

            // Both grids are forced to the Default theme before SetMjStyle applies the saved
            // layout to them.
            ThemeManager.SetThemeName(dataGrid1, "Default");
            ThemeManager.SetThemeName(dataGrid1_Check, "Default");

            // Column formats and visibility are set here, before ContentRendered binds any data to
            // the grids.
            InitSpread();
        }

        /// <summary>
        /// 스프레드 초기화 F(X):InitSpread
        /// </summary>
        void InitSpread()
        {
            /// 주문 테이블
            dataGrid1.SetMjStyle(m_cfgGrid, this,
                MjDataGrid.MjDataGridStyle.VIEW);

            // Quantity columns use the configured quantity decimals and price and amount columns
            // use their own settings; the four flags after the decimals are passed unchanged to
            // the MjDataGrid helper.
            dataGrid1.SetColumnTypeNumber("qtycheck", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("delivery_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("cancel_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("non_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            // In the order grid the box and piece columns are always shown with 0 decimals, unlike
            // the picking grid, which uses the quantity decimals for them.
            dataGrid1.SetColumnTypeNumber("box_qty", 0, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("pce_qty", 0, false, false, true, false);

            // const_name is filled only when project management is on, because RefreshSheet_Ord
            // selects g.const_name only in that case; the column is hidden otherwise.
            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                dataGrid1.Columns["const_name"].Visible = true;
                dataGrid1.Columns["const_name"].AllowPrinting = true;
                dataGrid1.Columns["const_name"].ShowInColumnChooser = true;
            }
            else
            {
                // Hiding also removes the column from printing and from the column chooser, so the
                // user cannot bring back an empty column.
                dataGrid1.Columns["const_name"].Visible = false;
                dataGrid1.Columns["const_name"].AllowPrinting = false;
                dataGrid1.Columns["const_name"].ShowInColumnChooser = false;
            }

            // Without box use the unit split columns are hidden and taken out of the column
            // chooser, so a saved layout cannot show them again.
            if (GVar.IsBoxUse == false)
            {
                this.dataGrid1.SetColumnHidden("box_qty", true);
                this.dataGrid1.SetColumnHidden("pce_qty", true);
                dataGrid1.Columns["box_qty"].ShowInColumnChooser = false;
                dataGrid1.Columns["pce_qty"].ShowInColumnChooser = false;
            }

            /// 피킹 테이블
            dataGrid1_Check.SetMjStyle(m_cfgGrid, this,
                MjDataGrid.MjDataGridStyle.VIEW);

            // The picking grid formats box, bowl and piece counts with the quantity decimal
            // setting, since InputProduct and CellValueChanged can store fractional unit counts
            // there.
            dataGrid1_Check.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1_Check.SetColumnTypeNumber("box_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1_Check.SetColumnTypeNumber("bowl_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1_Check.SetColumnTypeNumber("pce_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

            // The pack-size columns are hidden only while they are still visible, so a layout in
            // which the user already hid them is left as it is.
            if (GVar.IsBoxUse == false && dataGrid1_Check.Columns["packqty"].Visible == true)
            {
                this.dataGrid1_Check.SetColumnHidden("packqty", true);
            }
            // The same visibility test applies to the bowl pack size, which depends only on bowl
            // use.
            if (GVar.IsBowlUse == false && dataGrid1_Check.Columns["bowlpackqty"].Visible == true)
            {
                this.dataGrid1_Check.SetColumnHidden("bowlpackqty", true);
            }
            // Box and piece counts only make sense with box use; the matching pack size column is
            // handled above.
            if (GVar.IsBoxUse == false)
            {
                this.dataGrid1_Check.SetColumnHidden("box_qty", true);
                this.dataGrid1_Check.SetColumnHidden("pce_qty", true);
                dataGrid1_Check.Columns["box_qty"].ShowInColumnChooser = false;
                dataGrid1_Check.Columns["pce_qty"].ShowInColumnChooser = false;
            }
            // Bowl counts depend only on bowl use, so they can stay hidden while box and piece
            // counts are shown.
            if (GVar.IsBowlUse == false)
            {
                this.dataGrid1_Check.SetColumnHidden("bowl_qty", true);
                dataGrid1_Check.Columns["bowl_qty"].ShowInColumnChooser = false;
            }
        }

        /// <summary>
        /// Runs on every close, including the DialogResult close from CheckClose and Escape through
        /// btnClose.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Shared closing logic runs before the two grids save their own layouts.
            GMod.WindowClosingCommon(this, m_cfgForm);
            // Each grid saves its layout separately, and InitSpread restores it through SetMjStyle
            // on the next opening.
            dataGrid1.MjSaveLayout();
            dataGrid1_Check.MjSaveLayout();
        }
        #endregion

        #region < Event Command - F(X):Window_PreviewKeyDown, F(X):btnClose_Click , >
        /// <summary>
        /// A preview handler sees keys before the focused grid or text box, so Escape and F5 work
        /// wherever the focus is inside the window.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:        // Escape 입력시 현 스크린 '닫기'버튼 강제 실행
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        // Escape is marked handled so no editor in the grid also reacts to it once
                        // the close has started.
                        e.Handled = true;
                    }
                    break;

                // F5 runs the picking delete for the selected or focused picking rows, exactly as
                // the delete button would.
                case Key.F5:            // F5 입력시 피킹 삭제 버튼 강제 실행
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnCheckDel);
                    }
                    // F5 is not marked handled, so the focused control still receives the key
                    // after the delete has run.
                    break;
            }
        }

        /// <summary>
        ///  창닫기 F(X):btnClose_Click()
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region < 기초 정보 셋팅 F(X):SetInfo >
        /// <summary>
        /// Fills the header and the location combos. The source office is fixed to the order's
        /// office (or the user's office when the order has no lines), and the staging office
        /// defaults to the user's office.
        /// </summary>
        private void SetInfo()
        {
            // Only the source office is locked; warehouse, rack and the staging fields stay
            // editable.
            cmbOffice.IsEnabled = false;

            // Needs m_dtTable loaded. Every row belongs to the one order, so the first row is
            // enough for the header labels and the office.
            if (m_dtTable.Rows.Count > 0)
            {
                var drCurrent = this.m_dtTable.Rows[0];

                // The header shows the order key, the customer name and the order date, which
                // RefreshSheet_Ord already formats as yyyy-MM-dd text.
                txt_data0.Content = drCurrent["midx"].ToString();
                txt_data1.Content = drCurrent["comp_name"].ToString();
                txt_data2.Content = drCurrent["orddate"].ToString();

                /// 출고창고 배치[출고 사업장과 출고 창고는 수정 불가]
                if (GVar.ConfigDB.AddonOfficesDirector == true)
                {
                    // With the offices-director add-on the office list is fetched with mode 1,
                    // otherwise with mode 0; in both cases the order's ocode is preselected.
                    FillComboBoxUtil.Fill(cmbOffice, 
                        OfficesTable.GetFillComboBoxData(false, 1,""), 
                        FillComboBoxUtil.TopItemType.NONE, (int)drCurrent["ocode"]);

                }
                else
                {
                    // The order's ocode is unboxed as int, so the column has to come back from the
                    // query as an int.
                    FillComboBoxUtil.Fill(cmbOffice,
                        OfficesTable.GetFillComboBoxData(false, 0, ""),
                        FillComboBoxUtil.TopItemType.NONE, (int)drCurrent["ocode"]);
                }

                // Cascades from the selected office to its warehouses and racks. These casts need
                // every combo to have a selected value.
                FillComboBoxUtil.Fill(cmbStoreHouses,
                    StoreHousesTable.GetFillComboBoxData((int)cmbOffice.SelectedValue, ""),
                    FillComboBoxUtil.TopItemType.NONE,null);

                // The rack list follows the first warehouse the previous fill selected. The
                // staging warehouse list below is also built from cmbOffice, the source office,
                // not from cmbOffice_In.
                FillComboBoxUtil.Fill(cmbRack,
                    WmsRackTable.GetFillComboBoxData((int)cmbStoreHouses.SelectedValue, ""),
                    FillComboBoxUtil.TopItemType.NONE, null);

                /// 대기창고 배치
                FillComboBoxUtil.Fill(cmbStoreHouses_In,
                    StoreHousesTable.GetFillComboBoxData((int)cmbOffice.SelectedValue, ""),
                    FillComboBoxUtil.TopItemType.NONE, null);
            }
            else
            {
                /// 출고창고 배치[출고 사업장과 출고 창고는 수정 불가]
                if (GVar.ConfigDB.AddonOfficesDirector == true)
                {
                    // An order with no lines, including the -1 key, falls back to the logged-in
                    // user's office for the source side.
                    FillComboBoxUtil.Fill(cmbOffice,
                        OfficesTable.GetFillComboBoxData(false, 1, ""),
                        FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);

                }
                else
                {
                    FillComboBoxUtil.Fill(cmbOffice,
                        OfficesTable.GetFillComboBoxData(false, 0, ""),
                        FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
                }

                // The same cascade as above: warehouses of the selected office, then racks of the
                // selected warehouse.
                FillComboBoxUtil.Fill(cmbStoreHouses,
                    StoreHousesTable.GetFillComboBoxData((int)cmbOffice.SelectedValue, ""),
                    FillComboBoxUtil.TopItemType.NONE, null);

                // cmbStoreHouses must hold a selected value here, or the int cast throws.
                FillComboBoxUtil.Fill(cmbRack,
                    WmsRackTable.GetFillComboBoxData((int)cmbStoreHouses.SelectedValue, ""),
                    FillComboBoxUtil.TopItemType.NONE, null);

                /// 대기창고 배치
                FillComboBoxUtil.Fill(cmbStoreHouses_In,
                    StoreHousesTable.GetFillComboBoxData((int)cmbOffice.SelectedValue, ""),
                    FillComboBoxUtil.TopItemType.NONE, null);
            }

            /// 대기창고 배치  - 사업장이 무조건 로케이션의 기본 사업장이다.
            if (GVar.ConfigDB.AddonOfficesDirector == true)
            {
                // The staging office is always the user's office. When it differs from the source
                // office, cmbStoreHouses_In still lists the source office's warehouses until the
                // user changes cmbOffice_In, because its first fill skips the cascade.
                FillComboBoxUtil.Fill(cmbOffice_In,
                    OfficesTable.GetFillComboBoxData(false, 1, ""),
                    FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);

            }
            else
            {
                // The same mode 0 or 1 rule as the source office combo, with the user's office
                // preselected.
                FillComboBoxUtil.Fill(cmbOffice_In,
                    OfficesTable.GetFillComboBoxData(false, 0, ""),
                    FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
        }
        #endregion

        #region < 피킹 >

        /// <summary>
        /// 출고, 대기 창고가 다른지 확인한다.
        /// </summary>
        /// <returns></returns>
        bool IsValidSearch()
        {
            /// 출고 사업장
            int iOfficeOut = int.Parse(this.cmbOffice.SelectedValue.ToString());

            /// 출고 창고 
            int iStoreOut = int.Parse(this.cmbStoreHouses.SelectedValue.ToString());

            /// 출고 랙
            int iRackOut = int.Parse(this.cmbRack.SelectedValue.ToString());

            /// 대기 사업장 
            int iOfficeIn = int.Parse(this.cmbOffice_In.SelectedValue.ToString());

            /// 대기 창고 
            int iStoreIn = int.Parse(this.cmbStoreHouses_In.SelectedValue.ToString());

            /// 대기 랙 
            int iRackIn = 0;

            /// 출고 사업장, 출고 창고, 대기 사업장, 대기 창고가 같고 출고 랙이 0의 경우 진행 여부 확인
            if (iOfficeOut == iOfficeIn && iStoreOut == iStoreIn && iRackOut == iRackIn)
            {
                // The staging rack is fixed at 0, so the prompt appears only when the source rack
                // is 0 and the offices and warehouses match. It is asked again on every scan,
                // because this check runs on each Enter.
                if (MsgBox.ShowYesNo("피킹창고위치와 대기창고위치가 같습니다.\n피킹여부만 변경되며 창고이동은 실행되지 않습니다.\n그래도 진행 하시겠습니까?", "확인", true) == MessageBoxResult.Yes)
                {
                    return true;
                }
                else
                {
                    // Answering No makes the caller clear the scan box, so the item must be
                    // scanned again after the locations are changed.
                    return false;
                }
            }

            // Different locations go ahead without a prompt. All five combos must have a
            // selection, since each SelectedValue is turned into text and parsed.
            return true;
        }

        /// <summary>
        /// F(X):txtSearchProd_KeyDown -> 주문 내역를 가지고 와서 반복문 확인 및 바코드 확인 및 집계
        /// </summary>
        #region < F(X):txtSearchProd_KeyDown(object sender, KeyEventArgs e) >
        private void txtSearchProd_KeyDown(object sender, KeyEventArgs e)
        {
            /// 변수
            string strSql = string.Empty;           /// 쿼리
            string strWhr = string.Empty;           /// 조건
            DataTable dt = null;                    /// 쿼리를 가지고 온 테이블
            string strSrhFilter = string.Empty;     /// 검색 필터
            // Units one scan adds to qtycheck: the bowl or box pack size of the matched product,
            // or 1 for a piece barcode.
            int iPackQty = 0;       /// 바코드 종류에 따른 입수
            // Holds GetBcodeType's result (0 piece, 1 bowl, 2 box). It is reassigned for each
            // matched product before it is read, so the starting value has no effect.
            int iPcePackQty = 1;       /// 바코드 종류(0:낱개, 1:볼, 2:박스)

            /// 초기화
            strSql = ""; strWhr = ""; dt = null;

            /// Scan Box, Enter key일 경우 처리
            if (e.Key == Key.Return)
            {
                /// 피킹 출고, 대기 창고 위치 확인
                if (IsValidSearch() == false)
                {
                    // Declining the same-location prompt throws the scan away.
                    txtSearchProd.Text = "";
                    return;
                }

                // No order table means the load failed; the scan is dropped instead of searching
                // the products.
                if (m_dtTable == null)
                {
                    txtSearchProd.Text = "";
                    return;
                }
                // An empty order (for example key -1) has no line to count against, so the scan is
                // cleared.
                if (m_dtTable.Rows.Count == 0)
                {
                    txtSearchProd.Text = "";
                    return;
                }
                /// 바코드 스캔
                if (txtSearchProd.Text.ToString() != string.Empty)
                {
                    #region < 쿼리문 생성 >

                    // Every barcode slot is selected so GetBcodeType can tell which unit the code
                    // matched, together with both pack sizes for the count step.
                    strSql = ""; strSql = "SELECT a.code, ";
                    strSql += " a.pce_bcode1, a.pce_bcode2, a.pce_bcode3, ";
                    strSql += " a.box_bcode1, a.box_bcode2, a.box_bcode3, ";
                    strSql += " a.bowl_bcode1, a.bowl_bcode2, a.bowl_bcode3, ";
                    strSql += " a.packqty, a.bowlpackqty ";
                    // The select list and the WHERE below must both follow AddonAllalor, because
                    // GetBcodeType reads slots 4 to 20 under the same flag.
                    if (GVar.ConfigDB.AddonAllalor == true)
                    {
                        // Adds three columns per slot, 4 to 20, so the select list grows by 51
                        // columns with the add-on.
                        for (int k = 4; k <= 20; k++)
                        {
                            strSql += ", a.pce_bcode" + k + ", a.box_bcode" + k + ", a.bowl_bcode" + k;
                        }
                    }
                    // Only product_m is read; whether the product belongs to this order is checked
                    // afterwards against m_dtTable.
                    strSql += " FROM product_m AS a";
                    strSql += " WHERE";
                    // "1 = 1" lets the barcode group start with AND whichever branch builds it.
                    strSql += " 1 = 1";
                    strWhr = "";
                    // Bowl barcodes are searched only when bowls are in use. AddonAllalor widens the
                    // search from three to twenty barcodes per unit, and GetBcodeType then checks
                    // slots 4 to 20 as well.
                    if (GVar.IsBowlUse == false)
                    {
                        // Each comparison uses the trimmed text passed through CnvSQLData.
                        // GetBcodeType applies the same conversion, so its equality test agrees
                        // with what the query matched.
                        strWhr = strWhr + " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strWhr = strWhr + " OR a.pce_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strWhr = strWhr + " OR a.pce_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strWhr = strWhr + " OR a.box_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strWhr = strWhr + " OR a.box_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strWhr = strWhr + " OR a.box_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        if (GVar.ConfigDB.AddonAllalor == true)
                        {
                            strWhr = strWhr + " OR a.pce_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        }
                        // Closes the OR group, so the barcode alternatives are combined into one
                        // condition after "1 = 1".
                        strWhr = strWhr + ")";
                    }
                    else
                    {
                        // With bowls in use the same comparisons are made, plus the bowl barcode
                        // slots.
                        strWhr = strWhr + " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strWhr = strWhr + " OR a.pce_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strWhr = strWhr + " OR a.pce_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strWhr = strWhr + " OR a.box_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strWhr = strWhr + " OR a.box_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strWhr = strWhr + " OR a.box_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strWhr = strWhr + " OR a.bowl_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strWhr = strWhr + " OR a.bowl_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strWhr = strWhr + " OR a.bowl_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        // The extended slots are compared in the WHERE only when they are also
                        // selected, matching the select list above.
                        if (GVar.ConfigDB.AddonAllalor == true)
                        {
                            strWhr = strWhr + " OR a.pce_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.pce_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.box_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.bowl_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.bowl_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.bowl_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.bowl_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.bowl_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.bowl_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.bowl_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.bowl_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.bowl_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.bowl_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.bowl_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.bowl_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.bowl_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.bowl_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.bowl_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.bowl_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            strWhr = strWhr + " OR a.bowl_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        }
                        // Closes the OR group of the bowl branch in the same way.
                        strWhr = strWhr + ")";
                    }
                    // The finished query is the select list plus one bracketed OR condition over
                    // all barcode slots that apply.
                    strSql += strWhr;

                    #endregion

                    #region < 쿼리 실행 >
                    // One barcode can match several products. Each one is tried in order, and the
                    // method returns after the first order line that takes the count.
                    dt = GVar.Db.GetDataTable(strSql, true, false);

                    // A null result means the query failed; the text is cleared and nothing is
                    // counted.
                    if (dt == null)
                    {
                        this.txtSearchProd.Text = "";
                        return;
                    }

                    // No matching product falls through to the final clear with no message.
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // The loop runs over the matched product rows in the order the
                            // database returned them.
                            DataRow nRowX = dt.Rows[i];
                            // The unit is worked out for each matched product, since the same code
                            // can sit in a piece slot of one product and a box slot of another.
                            iPcePackQty = this.GetBcodeType(nRowX);

                            #region < 대상: 상품코드 >
                            strSrhFilter = string.Empty;
                            // The product code is inserted without quotes, so the DataTable filter
                            // compares it as a number against pcode.
                            strSrhFilter += " pcode = " + nRowX["code"].ToString();
                            #endregion

                            // Every order line of this product in the loaded order; a product
                            // ordered on several lines gives several candidates, tried in this
                            // order.
                            DataRow[] drps = m_dtTable.Select(strSrhFilter);
                            // A product that is not on this order is skipped, and the next matched
                            // product is tried.
                            if (drps.Length != 0)
                            {
                                #region < 테이블 확인 >
                                for (int x = 0; x < drps.Length; x++)
                                {
                                    DataRow nRow = drps[x];

                                    // Walks the grid rows by position to find the same DataRow, so
                                    // the match depends on the grid's current order and filter.
                                    // The row is only counted when the grid shows it.
                                    for (int j = 0; j < m_dtTable.Rows.Count; j++) // Row Count가 Zero가 아닌 상태
                                    {
                                        DataRowView dr = dataGrid1.GetRow(j) as DataRowView;
                                        if (dr != null && nRow.Equals(dr.Row))
                                        {
                                            // Lines with nothing left, or already marked picked
                                            // (check_state 2), ignore scans and the search moves
                                            // on to the next matching line.
                                            if (double.Parse(nRow["non_qty"].ToString()) > 0 && int.Parse(nRow["check_state"].ToString()) != 2)
                                            {
                                                // The scan step depends on the unit. For example, a
                                                // box barcode with packqty 12 adds 12, a bowl
                                                // barcode with bowlpackqty 4 adds 4, and a piece
                                                // barcode adds 1.
                                                if (iPcePackQty == 1)
                                                {
                                                    iPackQty = int.Parse(nRowX["bowlpackqty"].ToString());
                                                }
                                                else if (iPcePackQty == 2)
                                                {
                                                    iPackQty = int.Parse(nRowX["packqty"].ToString());
                                                }
                                                else
                                                {
                                                    // A piece barcode, or a code that matched no slot in
                                                    // GetBcodeType, counts as a single unit.
                                                    iPackQty = 1;
                                                }

                                                // A pack size of 0 or missing would count nothing,
                                                // so it falls back to 1 piece per scan.
                                                if (iPackQty == 0)
                                                {
                                                    iPackQty = 1;
                                                }
                                                /// 수량 확인
                                                if (double.Parse(nRow["qtycheck"].ToString()) + iPackQty > double.Parse(nRow["non_qty"].ToString()))
                                                {
                                                    /// 남은 수량을 넘어서면 남은 수량으로 맞춘 후 피킹 처리
                                                    nRow["qtycheck"] = nRow["non_qty"];

                                                    // AcceptChanges keeps this screen-only count from
                                                    // marking the row as modified, since qtycheck is not
                                                    // a stored column.
                                                    nRow.AcceptChanges();

                                                    // Overshoot case. With non_qty 10, qtycheck 4 and a
                                                    // box of 12, 4 + 12 > 10, so qtycheck is capped at
                                                    // 10 and the line is picked at once. BatchCheckRow
                                                    // then reads the remainder from the database itself.
                                                    BatchCheckRow(nRow, true);

                                                    // The box is cleared after each counted scan, ready
                                                    // for the next code.
                                                    this.txtSearchProd.Text = "";

                                                    return;
                                                }
                                                else
                                                {
                                                    /// 수량 추가
                                                    nRow["qtycheck"] = (int.Parse(nRow["qtycheck"].ToString()) + iPackQty);
                                                    
                                                    // Normal case. With non_qty 10, qtycheck 4 and a
                                                    // piece scan, qtycheck becomes 5 and the line waits
                                                    // for more scans.
                                                    nRow.AcceptChanges();
                                                    /// 수량 끝까지 되었는지 확인
                                                    if (nRow["non_qty"].ToString()
                                                        == nRow["qtycheck"].ToString())
                                                    {
                                                        /// 피킹 추가
                                                        BatchCheckRow(nRow, true);
                                                        /// 초기화
                                                        this.txtSearchProd.Text = "";

                                                        // The two values are compared as text, so the pick
                                                        // fires here only when both format alike, for
                                                        // example "10" and "10".
                                                        return;
                                                    }
                                                    else
                                                    {
                                                        // A partial count: nothing is written to the
                                                        // database until the line's remainder is reached.
                                                        this.txtSearchProd.Text = "";
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                #endregion
                            }
                        }
                    }
                    #endregion
                    // Reached when no matched product has an open line shown in the grid; the code
                    // is dropped silently.
                    this.txtSearchProd.Text = "";
                }
            }
        }
        #endregion

        /// <summary>
        /// 바코드 체크(EA) 체크 - 필드 별 처리
        /// </summary>
        /// <param name="_nRow">바코드 검색 결과 행</param>
        /// <returns>박스 바코드는 2, 볼 바코드는 1, 그외 0</returns>
        #region < F(X):GetBcodeType(DataRow _nRow), -> 박스 및 낱개의 바코드 체크 >
        int GetBcodeType(DataRow _nRow)
        {
            // The default 0 also covers a code that matches no slot, so an unmatched code is
            // counted as pieces.
            int iReturn = 0;

            string sBarcode = string.Empty;
            // Converted with the same CnvSQLData call as the query, so both compare the same text.
            sBarcode = GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false);

            /// pce
            if (_nRow["pce_bcode1"].ToString() == sBarcode)
            {
                // Piece slots are checked first, then box, then bowl. If one code is stored in two
                // unit slots, the earlier check wins.
                iReturn = 0;
            }
            else if (_nRow["pce_bcode2"].ToString() == sBarcode)
            {
                iReturn = 0;
            }
            else if (_nRow["pce_bcode3"].ToString() == sBarcode)
            {
                iReturn = 0;
            }
            /// box
            else if (_nRow["box_bcode1"].ToString() == sBarcode)
            {
                // Box slots return 2, which the caller turns into packqty units.
                iReturn = 2;
            }
            else if (_nRow["box_bcode2"].ToString() == sBarcode)
            {
                iReturn = 2;
            }
            else if (_nRow["box_bcode3"].ToString() == sBarcode)
            {
                iReturn = 2;
            }
            /// bowl
            else if (_nRow["bowl_bcode1"].ToString() == sBarcode)
            {
                // Bowl slots are checked even when bowls are not in use; the query then matched on
                // a piece or box slot, which is checked first.
                iReturn = 1;
            }
            else if (_nRow["bowl_bcode2"].ToString() == sBarcode)
            {
                iReturn = 1;
            }
            else if (_nRow["bowl_bcode3"].ToString() == sBarcode)
            {
                iReturn = 1;
            }
            else if (GVar.ConfigDB.AddonAllalor == true)
            {
                // Extended slots are checked only after the first nine miss. Each group returns at
                // once, again in piece, box, bowl order.
                for (int k = 4; k <= 20; k++)
                {
                    if (_nRow["pce_bcode" + k].ToString() == sBarcode)
                    {
                        return 0;
                    }
                }
                // Box slots 4 to 20 are reached only when no piece slot matched.
                for (int k = 4; k <= 20; k++)
                {
                    if (_nRow["box_bcode" + k].ToString() == sBarcode)
                    {
                        return 2;
                    }
                }
                // Bowl slots 4 to 20 come last, so an extended piece or box match takes
                // precedence.
                for (int k = 4; k <= 20; k++)
                {
                    if (_nRow["bowl_bcode" + k].ToString() == sBarcode)
                    {
                        return 1;
                    }
                }
            }

            // Reached when no slot matched, or when a first-nine slot matched, which sets iReturn
            // without returning early.
            return iReturn;
        }
        #endregion

        /// <summary>
        /// 피킹 기능
        /// </summary>
        #region < F(X):BatchCheckRow(DataRow _nRow, bool _bMsgYn = true >
        /// <summary>
        /// 행 처리
        /// </summary>
        /// <param name="_nRow">필터로 부터 행을 가지고 옴.</param>
        /// <param name="_bMsgYn">메시지 사용 여부</param>
        void BatchCheckRow(DataRow _nRow, bool _bMsgYn = true)
        {
            // Stays -1 unless ExportToMake inserts the picking record and returns its key.
            int iMidx = -1;         /// 마스터 키
            // The outbound date is read from the picker at the moment of picking, not when the
            // window opened.
            DateTime destDate = this.dtpDate.DateTime;     /// 출고 일자
            int iScode, iRcode, iOcode_in, iScode_in, iRcode_in;
            double dLeftQty;
            // Gets InsertStockMove's result: a stock_move key, 0 for no move, or -1 for a failure.
            int iMoveKey = -1;
            /// 출고 창고
            iScode = int.Parse(this.cmbStoreHouses.SelectedValue.ToString());
            // Source warehouse and rack and the staging office and warehouse come from the combos
            // at the time of the call; all four must have a selection.
            iRcode = int.Parse(this.cmbRack.SelectedValue.ToString());
            iOcode_in = int.Parse(this.cmbOffice_In.SelectedValue.ToString());
            iScode_in = int.Parse(this.cmbStoreHouses_In.SelectedValue.ToString());
            // The staging rack is always 0, so every move made from this screen lands on rack 0 of
            // the chosen staging warehouse.
            iRcode_in = 0;

            /// 미출고된 수량이 있는 경우
            if (Convert.ToDouble(_nRow["non_qty"]) > 0)
            {
                /// 검색하여 테이블을 가지고 온다.
                StringBuilder sb = new StringBuilder();

                // GetSqlSelect_Ord supplies remainder_qty and the product's pack sizes, which the
                // in-memory order row may not have up to date.
                sb.Append(this.GetSqlSelect_Ord());

                // Re-reads the line from the database instead of trusting the grid. The ABS
                // comparison keeps lines with negative quantities: a line of qty -5 with
                // out_tot_qty -2 still has 3 left and is selected.
                sb.AppendFormat(" where a.midx={0} and a.seq={1} and ABS(qty) - ABS(out_tot_qty) > 0", _nRow["midx"].ToString(), _nRow["seq"].ToString());
                // With midx and seq both given at most one line should match; the ordering only
                // matters if more do.
                sb.Append(" order by a.seq");

                string sql = sb.ToString();

                // Both keys are spliced as text from the order row into the query.
                DataTable dt = GVar.Db.GetDataTable(sql);

                // Only proceeds when exactly one row comes back. If nothing is left, or if more
                // than one row matches, nothing is created and the scan count stays as it was.
                if (dt != null && dt.Rows.Count == 1)
                {
                    // The one order line read back from the database; its remainder, not the scan
                    // count, decides the picked quantity.
                    DataRow drr = dt.Rows[0];

                    // remainder_qty is qty - out_tot_qty from GetSqlSelect_Ord. The full remainder
                    // is picked in one go, regardless of how many units were scanned in qtycheck.
                    dLeftQty = Convert.ToDouble(drr["remainder_qty"]);

                    // Convert.ToInt32 cannot take DBNull, so both pack sizes must be set on the
                    // product for a pick to go through.
                    int iPackQty = Convert.ToInt32(drr["packqty"]);
                    int iBowlPackQty = Convert.ToInt32(drr["bowlpackqty"]);

                    double dIn_box_qty, dIn_Bowl_qty, dIn_Pce_qty;
                    // Splits the remainder into box, bowl and piece counts using the product's
                    // pack sizes. For example, 25 units with packqty 10 may give 2 boxes and 5
                    // pieces; the exact rule is inside GMod.
                    GMod.CalculateQtyToBox(dLeftQty, iPackQty, iBowlPackQty, out dIn_box_qty, out dIn_Bowl_qty, out dIn_Pce_qty);

                    DataRow dtRowMst = null;
                    // A separate table object is used here rather than m_dbCheckMst, with its own
                    // empty schema table.
                    TableBase dbMst = new SaleOrdOutTable(GVar.Db);
                    // The empty table only supplies the sale_ord_out columns for the new row.
                    DataTable dtSource = GVar.Db.GetEmptyDataTable(dbMst.TableName);

                    // The new row is filled in ExportToMake and inserted there; it is not added to
                    // m_dtTable_Check.
                    dtRowMst = dbMst.GetNewRow(dtSource);
                    #region < 출고(1.피킹) - midx 값을 얻는 코딩 >
                    // The source office is taken from the order line; the warehouse, rack and
                    // staging fields are taken from the combos.
                    iMidx = ExportToMake(dbMst, dtRowMst, destDate, _nRow, iScode, iRcode, iOcode_in, iScode_in, iRcode_in, dLeftQty, dIn_box_qty, dIn_Pce_qty, dIn_Bowl_qty);
                    // On -1 nothing else happens and qtycheck keeps its value. On success the
                    // record is linked to a move, the order line is set to check_state 2 so later
                    // scans skip it, and the new record is shown in the picking grid.
                    if (iMidx != -1)
                    {
                        /// 수량 초기화
                        _nRow["qtycheck"] = 0;
                        // The reset is accepted at once, so the screen-only count does not leave
                        // the row marked as modified.
                        _nRow.AcceptChanges();

                        /// 2. wms 재고 상품 이동 처리
                        iMoveKey = InsertStockMove(iMidx, dLeftQty, dIn_box_qty, dIn_Pce_qty, dIn_Bowl_qty);
                        // -1 means the move failed: the outbound row stays, but its check_state is
                        // put back to 0 so it can be confirmed again later. 0 means the source and
                        // destination are identical, so no move exists and nidx_move stays DBNull.
                        if (iMoveKey == -1)     
                            this.UpdateOutState(iMidx, 0);      /// 실패할 경우, check_state = 0
                        else if (iMoveKey != 0)
                            UpdateOutMoveKey(iMidx, iMoveKey);
                        
                        /// 3. sale_ord_d에 피킹 완료 자료로 체크함
                        UpdateCheckRow(_nRow, false, iMidx);

                        /// 4. 새로운 행이 추가되었기 때문에 피킹 테이블에 행을 추가함.
                        InsertCheckRow(iMidx);
                    }
                    #endregion
                }
            }
        }
        #endregion

        /// <summary>
        /// 주문 상세의 피킹 상태 갱신
        /// </summary>
        /// <param name="_nRow">대상 데이터 행</param>
        /// <param name="_bCheckDelYn">피킹 취소 여부</param>
        /// <param name="_iCheckKey">피킹 키</param>
        /// <param name="_bMainRowYn">메인 행 업데이트 여부</param>
        /// <returns></returns>
        bool UpdateCheckRow(DataRow _nRow, bool _bCheckDelYn, int _iCheckKey, bool _bMainRowYn = true)
        {
            // Stays false unless the UPDATE reports at least one changed row.
            bool bRet = false;

            string strSql = string.Empty;

            #region < 테이블 체크 - 업데이트 처리 >
            strSql = "";
            // Only check_state is written: 0 when a pick is cancelled, 2 when a line is picked.
            strSql = "UPDATE sale_ord_d SET";
            #region < 피킹 상태 >
            if (_bCheckDelYn == true)
            {
                strSql += " check_state = 0";
            }
            else
            {
                strSql += " check_state = 2";
            }
            #endregion
            strSql += " WHERE";
            #region < 어떤 행을 기준으로 체크를 할 것인가 >
            // In order-row mode the row is a sale_ord_d row; otherwise it is a picking row
            // carrying the link to its order line.
            if (_bMainRowYn == true)
            {
                // Order-row callers are BatchCheckRow and UpdateSaleOrdCheck, whose rows carry
                // midx and seq of the order line.
                strSql = strSql + " midx = " + _nRow["midx"].ToString();
                strSql = strSql + " AND seq = " + _nRow["seq"].ToString();
            }
            else
            {
                // CheckAllDet passes its picking row, whose ord_midx and ord_seq point to the
                // order line it was created for.
                strSql = strSql + " midx = " + _nRow["ord_midx"].ToString();
                strSql = strSql + " AND seq = " + _nRow["ord_seq"].ToString();
            }
            #endregion

            // An update that changes no row, for example on an unknown key, returns false and
            // leaves memory as it is.
            if (GVar.Db.ExecuteNonQuery(strSql) > 0)
            {
                // Cancelling only changes the database here; UpdateSaleOrdCheck resets the
                // in-memory order rows itself.
                if (_bCheckDelYn == false)
                {
                    #region < 피킹에서 추가 한 경우는 무조건 check_state 체크 처리 >
                    // The in-memory row is updated only in order-row mode. Picking-row callers
                    // would otherwise write 2 into the picking row's own check_state, which uses a
                    // different scale.
                    if (_bMainRowYn == true)
                    {
                        _nRow["check_state"] = 2;
                        _nRow.AcceptChanges();
                    }
                    #endregion
                }

                // True means the database row changed, whether or not the in-memory row was
                // touched.
                bRet = true;
            }
            #endregion

            return bRet;
        }
    
        /// <summary>
        /// 새로 추가된 자료에 행삽입을 실행한다.
        /// </summary>
        /// <param name="_iKey">출고 마스터 키</param>
        #region < F(X):InsertCheckRow(int _iKey),//기초 데이터에 대한 정보 >
        void InsertCheckRow(int _iKey)
        {
            string strSql = string.Empty;
            DataTable dt = null;

            // false selects by the picking record's own midx, so the query returns only the record
            // just inserted.
            strSql = GetSelectSql_Check(_iKey.ToString(), false);

            // A failed query leaves the grid as it was; the record still exists and appears on the
            // next refresh.
            dt = GVar.Db.GetDataTable(strSql);
            if (dt == null)
                return;

            // No row can come back when one of the INNER JOINs in GetSelectSql_Check finds no
            // location name for the record.
            if (dt.Rows.Count > 0)
            {
                // The joined row already carries the display names the picking grid shows.
                DataRow nRow = dt.Rows[0];
                /// Check Table에 현재의 행을  추가 
                GVar.Db.DataRowDelete(this.m_dtTable_Check, 0);
                // The old entry row, which has key 0, is removed first and the new record is
                // imported; AddEmptyCheckRow then appends a fresh entry row, so the blank row
                // stays last.
                this.m_dtTable_Check.ImportRow(nRow);
                // Rebuilding the entry row also rebinds the grid and moves focus to the newly
                // added record.
                AddEmptyCheckRow();
            }
        }
        #endregion

        #region < 피킹 후 상품 이동 등 > 
        /// <summary>
        /// 출고로 인한 창고 이동 처리
        /// </summary>
        /// <param name="_iKey">sale_ord_out 마스터 키</param>
        /// <returns>stock_move의 nidx, 이동이 필요 없으면 0, 실패시 -1</returns>
        int InsertStockMove(int _iKey, double _dQty, double _dbox_qty, double _dpce_qty, double _dbowl_qty)
        {
            string strSql = string.Empty;
            DataTable dt = null;

            // Reads the outbound record back from the database so the move uses its stored
            // locations and quantities.
            strSql = "SELECT a.* FROM sale_ord_out AS a WHERE a.midx = " + _iKey.ToString();
            dt = GVar.Db.GetDataTable(strSql);

            // A failed query counts as a failed move.
            if (dt == null)
            {
                return -1;
            }

            if (dt.Rows.Count == 0)
            {
                return -1;
            }

            // Quantities for the move come from this stored row; the quantity arguments of the
            // method are not read.
            DataRow drr = dt.Rows[0];

            // The values are compared as text, so a DBNull location compares equal only to another
            // DBNull.
            if (drr["ocode"].ToString() == drr["ocode_in"].ToString()
                && drr["scode"].ToString() == drr["scode_in"].ToString()
                && drr["rcode"].ToString() == drr["rcode_in"].ToString())
            {
                return 0;
            }

            // The move row is built from an empty stock_move schema table and inserted alone.
            DataRow nRow = null;
            TableBase dbObj = new StockMoveTable(GVar.Db);

            DataTable dtSource = null;
            dtSource = GVar.Db.GetEmptyDataTable(dbObj.TableName);
            nRow = dbObj.GetNewRow(dtSource);

            // The move is dated with the outbound date of the picking record.
            nRow["dealdate"] = drr["outdate"];
            nRow["ocode_o"] = drr["ocode"];
            nRow["scode_o"] = drr["scode"];
            nRow["rcode_o"] = drr["rcode"];
            nRow["ocode_i"] = drr["ocode_in"];
            nRow["scode_i"] = drr["scode_in"];
            nRow["rcode_i"] = drr["rcode_in"];
            nRow["pcode"] = drr["pcode"];
            // Box, bowl and piece counts are copied as stored, so the move repeats the split made
            // for the picking record.
            nRow["qty_box"] = drr["box_qty"];
            nRow["qty_bowl"] = drr["bowl_qty"];
            nRow["qty_ea"] = drr["pce_qty"];
            // The total quantity is copied from the picking record, for example the full remainder
            // of 6 that BatchCheckRow picked.
            nRow["qty"] = drr["qty"];
            // Price and movetype are fixed at 0 for every move created here.
            nRow["price"] = 0;
            nRow["movetype"] = 0;
            nRow["remarks"] = "WMS 주문 피킹자료";
            nRow["data_creator"] = GVar.LoginUser.UserCode;
            nRow["data_updater"] = GVar.LoginUser.UserCode;

            // Validation failure returns -1, and BatchCheckRow then puts the picking record back
            // to check_state 0.
            if (dbObj.IsValidInput(SaveMode.ADDNEW, nRow) == false)
            {
                return -1;
            }

            // Insert failure returns -1 in the same way.
            if (dbObj.InsertRow(nRow, true) == false)
            {
                return -1;
            }

            // nidx is available here because InsertRow was called with true, which the code relies
            // on to fill the generated key back into the row.
            return (int)nRow["nidx"];
        }

        /// <summary>
        /// wms출고 테이블 피킹 상태 컬럼 값 갱신
        /// </summary>
        /// <param name="_iKey">wms 출고 자료 테이블 마스터 키</param>
        /// <param name="_iType">피킹 상태 </param>
        void UpdateOutState(int _iKey, int _iType)
        {
            string strSql = string.Empty;

            strSql = "UPDATE sale_ord_out SET";
            // The type is written as given: BatchCheckRow passes 0 after a failed move and
            // CheckAllDet passes 1.
            strSql = strSql + " check_state = " + _iType.ToString();
            strSql += " WHERE";
            strSql = strSql + " midx = " + _iKey.ToString();

            // The affected-row count is not checked, so a failed update is not reported to the
            // caller.
            GVar.Db.ExecuteNonQuery(strSql);               
        }

        /// <summary>
        /// 이동 후 이동 마스터 키 값 갱신
        /// </summary>
        /// <param name="_iKey">wms 출고 마스터 키</param>
        /// <param name="_iMoveKey">상품 이동 마스터 키</param>
        void UpdateOutMoveKey(int _iKey, int _iMoveKey)
        {
            string strSql = string.Empty;

            // Stores the stock_move key on the picking record, so DeleteCheck can find the move
            // and reverse it later.
            strSql = "UPDATE sale_ord_out SET";
            strSql = strSql + " nidx_move = " + _iMoveKey.ToString();
            strSql += " WHERE";
            strSql = strSql + " midx = " + _iKey.ToString();

            // As with UpdateOutState, the result of the update is not checked.
            GVar.Db.ExecuteNonQuery(strSql);
        }

        /// <summary>
        /// 피킹 자료에 연결된 주문 키 갱신
        /// </summary>
        /// <param name="_nRow">피킹 자료 행</param>
        /// <param name="_nOrdRow">주문 상세 행</param>
        void UpdateSyncOrd(DataRow _nRow, DataRow _nOrdRow)
        {
            string strSql = string.Empty;

            // Links a typed picking record to the order line that AddSaleOrd created for it, so a
            // later delete can reset that line.
            strSql = "UPDATE sale_ord_out SET";
            strSql = strSql + " ord_midx = " + _nOrdRow["midx"].ToString();
            strSql = strSql + " , ord_seq = " + _nOrdRow["seq"].ToString();
            strSql += " WHERE";
            strSql = strSql + " midx = " + _nRow["midx"].ToString();

            // The in-memory picking row is updated only when the database update changed a row.
            if (GVar.Db.ExecuteNonQuery(strSql) > 0)
            {
                // Written as text into the row; the DataTable column converts the value to its own
                // type.
                _nRow["ord_midx"] = _nOrdRow["midx"].ToString();
                _nRow["ord_seq"] = _nOrdRow["seq"].ToString();
                _nRow.AcceptChanges();
            }
        }
        #endregion

        /// <summary>
        ///  주문 상세 조회 쿼리 F(X):GetSqlSelect_Ord
        /// </summary>
        /// <returns>주문 조회</returns>
        #region < F(X):GetSqlSelect_Ord(), >        
        string GetSqlSelect_Ord()
        {
            StringBuilder strSbSql = new StringBuilder();

            // remainder_qty is the unshipped part; for qty 10 and out_tot_qty 4 it is 6.
            strSbSql.Append("select a.*, (a.qty - a.out_tot_qty) as remainder_qty");
            // Product columns come from product_m; BatchCheckRow uses packqty and bowlpackqty to
            // split the remainder.
            strSbSql.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty, p.bowlpackqty");
            strSbSql.Append(", p.unit");
            strSbSql.AppendFormat(" from {0} a", "sale_ord_d");
            // Inner join: an order line whose product is missing from product_m returns no row,
            // and BatchCheckRow then creates nothing.
            strSbSql.Append(" inner join product_m p on a.pcode=p.code");

            // Callers append their own WHERE and ORDER BY clauses.
            return strSbSql.ToString();
        }
        #endregion
        
        /// <summary> 
        /// 피킹 출고 자료 생성
        /// F(X) : ExportToMake
        /// </summary>
        /// <param name="_dbMst"> 출고 수행 테이블 </param>
        /// <param name="_dtRowMst"> 출고 수행 테이블의 데이터 행 </param>
        /// <param name="_nRow">주문 테이블</param>
        /// <returns>마스터 키</returns>
        #region < F(X):ExportToMake(_dbMst, _dtRowMst, _nRow) >

        int ExportToMake(TableBase _dbMst, DataRow _dtRowMst, DateTime _destDate, DataRow _nRow, int _iScode, int _iRcode, int _iOcode_in, int _iScode_in, int _iRcode_in, double _dQty, double _dBox_qty, double _dPce_qty, double _dBowl_qty)
        {
            // ord_midx and ord_seq tie the picking record to its order line; UpdateSaleOrdCheck
            // follows them when the record is deleted.
            _dtRowMst["ord_midx"] = _nRow["midx"];
            _dtRowMst["ord_seq"] = _nRow["seq"];
            // The outbound date is the date picker value passed in by BatchCheckRow.
            _dtRowMst["outdate"] = _destDate;
            // The source office always comes from the order line, not from cmbOffice, which is
            // disabled in SetInfo.
            _dtRowMst["ocode"] = _nRow["ocode"];
            // Source warehouse and rack are the combo selections, not the order line's values.
            _dtRowMst["scode"] = _iScode;
            _dtRowMst["rcode"] = _iRcode;
            // The staging rack passed in is 0, so InsertStockMove compares rack 0 against the
            // source rack.
            _dtRowMst["ocode_in"] = _iOcode_in;
            _dtRowMst["scode_in"] = _iScode_in;
            _dtRowMst["rcode_in"] = _iRcode_in;
            _dtRowMst["ccode"] = _nRow["ccode"];
            _dtRowMst["pcode"] = _nRow["pcode"];
            _dtRowMst["pname"] = _nRow["pname"];
            _dtRowMst["pnorm"] = _nRow["pnorm"];
            // The quantity is the full remainder from the database, not the number of scanned
            // units.
            _dtRowMst["qty"] = _dQty;
            _dtRowMst["box_qty"] = _dBox_qty;
            _dtRowMst["pce_qty"] = _dPce_qty;
            _dtRowMst["bowl_qty"] = _dBowl_qty;
            // check_state 1 on a picking record, which the picking grid shows with its own label;
            // the order line itself gets 2.
            _dtRowMst["check_state"] = 1;
            _dtRowMst["input_type"] = DataInputPath.BASIC;
            // No move is linked yet; UpdateOutMoveKey fills this key after InsertStockMove
            // succeeds.
            _dtRowMst["nidx_move"] = DBNull.Value;
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // The table's own validation message is shown when there is one; otherwise a generic
            // resource message, both prefixed with the order key and line number.
            if (_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst) == false)
            {
                // The message names the order and its line so the user knows which line of a batch
                // failed.
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show("주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" 
                        + _nRow["seq"].ToString() + "] - " + _dbMst.LastInvalidErrMessage, "확인");
                }
                else
                {
                    MessageBox.Show("주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["seq"].ToString() + "] - " + Properties.Resources.Str03985, "확인");
                }
                return -1;
            }

            // Passing true makes InsertRow fill the generated midx back into the row, which the
            // next line reads.
            if (_dbMst.InsertRow(_dtRowMst, true) == false)
            {
                return -1;
            }

            // The key is read straight from the row, so it must be a boxed int.
            return (int)_dtRowMst["midx"];
        }
        #endregion

        #region < 피킹 스프레드 체크 신규행 추가 및 출고 사업장 스프레드 집계 프로세스 처리 시퀀스 소스 >
        /// <summary>
        /// 화면의 그리드에 출고됨으로써 갱신된 값을 표시한다.
        /// </summary>
        private void RefreshSheet_Main()
        {
            // The wait cursor covers both reloads and is restored afterwards; both loaders catch
            // their own exceptions.
            this.Cursor = Cursors.Wait;

            #region < 실 주문 처리 단계 >
            // Orders are loaded first, because RefreshSheet_Check's blank row copies its defaults
            // from the first order line.
            RefreshSheet_Ord();
            #endregion

            #region < 출고 완료 스프레드 >
            // The picking grid is rebuilt from the database, which drops any unsaved values in the
            // old entry row.
            RefreshSheet_Check();
            #endregion

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 주문 자료를 가져오는 함수
        /// </summary>
        private void RefreshSheet_Ord()
        {
            string strSql = string.Empty;
            string strSql_Pre = string.Empty;
            // The table names are kept in variables and joined into the FROM clause below.
            string strSql_Dbname = "sale_ord_m";
            string strSql_Dbname2 = "sale_ord_d";          

            // The grid is detached before the table is replaced so the grid never binds to a table
            // that is halfway rebuilt. On a query failure both stay null, and later null checks
            // stop scans and batch work.
            dataGrid1.ItemsSource = null;
            // Cleared before the query, so a failure leaves null and not the previous order.
            m_dtTable = null;
            
            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                // Each INNER JOIN closes one opening bracket. The optional constrt join needs an
                // extra bracket in front, so the number of "(" must change whenever a join is
                // added or removed.
                strSql_Pre += "(";
            }

            #region < 쿼리 조합 >

            strSql = "";
            // The order date is returned already formatted as yyyy-MM-dd text, which SetInfo shows
            // as it is.
            strSql = " SELECT DATE_FORMAT(m.orddate, '%Y-%m-%d') as orddate, m.deliverydate, m.midx, d.seq, m.route, m.ordstate";
            strSql += ", c.comp_name, c.comp_alias, m.remarks as master_remarks, e.name as ord_charge_name, d.pname, d.pnorm";
            strSql += ", m.ccode, c.code2 AS ccode2";
            /// 그림 이름으로 사용
            strSql += ", c.code1 AS ccode1";
            // non_qty is qty - out_tot_qty and remain_amt is non_qty × price; for example 6 left
            // at price 1500 gives 9000.
            strSql += " , d.qty, d.delivery_qty, d.cancel_qty, d.delay_qty, d.keep_qty, d.qty - d.out_tot_qty as non_qty, d.price, d.tot_amt, (d.qty - out_tot_qty) * price AS remain_amt, d.out_tot_qty,  d.remarks AS detail_remarks, pd.loadplace";
            strSql += " , m.consignee_name, m.consignee_telno, m.consignee_hpno, CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) as consignee_address";
            strSql += " , m.transport_msg, m.tracking_number, cd.name as freight_term_name";
            strSql += " , m.consignee_zipcode, m.consignee_addr_m, m.consignee_addr_d, m.freight_term ";
            // pcode comes from product_m; the scan handler filters m_dtTable on this column.
            strSql += " , m.ocode, p.code as pcode, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, pd.buyprice AS buy_price, pd.saleprice AS sale_price";
            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                strSql += ", g.const_name";
            }
            // The order line's own box and piece split, as stored; it is not recomputed here.
            strSql += ", d.box_qty, d.pce_qty";
            strSql += ", d.data_created, d.data_creator, d.data_updated, d.data_updater";
            strSql += ", d.input_type";
            strSql += ", p.unit";
            // qtycheck starts at 0 on every reload, so scans that have not yet reached a full pick
            // are lost whenever the order grid refreshes.
            strSql += ", 0 qtycheck";
            // Only the first three piece and box barcodes are brought into the grid; scanning
            // reads all slots from product_m itself.
            strSql += ", p.pce_bcode1, p.pce_bcode2, p.pce_bcode3, p.box_bcode1, p.box_bcode2, p.box_bcode3";
            strSql += ", o.comp_name AS oname";
            // check_state drives the status column and the scan skip for already picked lines.
            strSql += ", d.check_state, d.state_qty";
            // Customer tax and price settings are copied into the blank picking row by
            // AddEmptyCheckRow.
            strSql += ", c.vattype, c.sale_price_no, c.buy_price_no";

            // Eight opening brackets for the eight INNER JOINs below; the optional prefix adds a
            // ninth for the constrt join.
            strSql = strSql + " FROM " + strSql_Pre + "((((((((" + strSql_Dbname + " AS m";

            strSql = strSql + " INNER JOIN " + strSql_Dbname2 + " AS d ON (m.midx = d.midx))";
            strSql += " INNER JOIN customers AS c ON (m.ccode = c.code))";
            strSql += " INNER JOIN employees AS e ON (m.charge_code = e.code))";
            strSql += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
            // Product prices come from the logged-in user's office. An order line for a product
            // with no product_d row for that office drops out of the list.
            strSql = strSql + " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            // The freight term is looked up in code_dictionary category 16 through the translation
            // helpers; an order whose freight_term has no entry there drops out of the list.
            strSql = strSql + " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd ON (cd.cate_code = 16 AND cd.code = m.freight_term" + GMod.GetTransWhr("cd") + "))";
            // The product category join adds no columns but removes lines whose product has no
            // category row.
            strSql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            // Gives the office name as oname, which AddEmptyCheckRow copies into the blank picking
            // row.
            strSql += " INNER JOIN offices AS o ON(m.ocode = o.code))";

            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                // LEFT JOIN keeps orders without a project; const_name is then null.
                strSql += " LEFT JOIN constrt AS g ON (m.gcode = g.code))";

            }
            // Only the lines of this one order are read.
            strSql = strSql + " WHERE m.midx = " + this.m_sMidx;
            // Lines come back in seq order, which is also the order m_dtTable.Select returns
            // candidates in during scanning.
            strSql += " ORDER BY m.orddate, m.midx, d.seq";
            #endregion

            #region < 쿼리 실행 >
            try
            {
                // An exception here leaves m_dtTable null and the grid unbound.
                m_dtTable = GVar.Db.GetDataTable(strSql);
                // seq is the primary key, which is valid only because the query is limited to a
                // single order (midx).
                GVar.Db.CreateTablePrimaryKey(this.m_dtTable, "seq");
                // The grid is bound only after the key is set, so it never shows a half-built
                // table.
                this.dataGrid1.ItemsSource = this.m_dtTable;

            }
            catch (Exception ex)
            {
                // Errors are reported through the shared exception handler instead of being thrown
                // on to ContentRendered.
                GMod.ExceptionCommon(ex, true, "");
            }
            #endregion
        }

        /// <summary>
        /// 피킹 자료를 로드한다.
        /// F(X):RefreshSheet_Check
        /// </summary>
        private void RefreshSheet_Check()
        {
            string strSql = string.Empty;

            // The grid is detached first, as in RefreshSheet_Ord.
            dataGrid1_Check.ItemsSource = null;
            m_dtTable_Check = null;

            // Order-key mode: every picking record whose ord_midx is this order.
            strSql = GetSelectSql_Check(this.m_sMidx);

            #region < 쿼리 실행 >
            try
            {
                m_dtTable_Check = GVar.Db.GetDataTable(strSql);
                // midx is the picking record's own key, so each record appears once.
                GVar.Db.CreateTablePrimaryKey(this.m_dtTable_Check, "midx");
                // AddEmptyCheckRow both appends the blank entry row and binds the grid, so no
                // binding is done here.
                this.AddEmptyCheckRow();
            }
            catch (Exception ex)
            {
                // On failure m_dtTable_Check can stay null, and the delete and confirm buttons
                // test for that.
                GMod.ExceptionCommon(ex, true, "");
            }
            #endregion
        }

        /// <summary>
        /// F:RefreshSheet_Check함수에서 출고 스프레드 체크 테이블
        /// </summary>
        /// <param name="_sMidx">주문 마스터 키 또는 출고 마스터 키</param>
        /// <param name="_bBaseYn">true면 주문 키, false면 출고 키로 조회</param>
        /// <returns>쿼리 문자열</returns>
        string GetSelectSql_Check(string _sMidx, bool _bBaseYn = true)
        {
            string strSql = string.Empty;
            // Picking records are stored in sale_ord_out.
            string strSql_Dbname = "sale_ord_out";

            // Columns from sale_ord_out plus display names and product and customer settings.
            strSql = "SELECT";
            strSql += " a.*,";
            // Pack sizes are needed by ShowingEditor and IsTabStopColumn to lock box and bowl
            // editing.
            strSql += " p.packqty, p.bowlpackqty,";
            strSql += " c.comp_name AS cname,";
            strSql += " o.comp_name AS oname,";
            strSql += " s.name AS sname,";
            strSql += " r.name AS rname,";
            strSql += " oi.comp_name AS oname_in,";
            strSql += " si.name AS sname_in,";
            // tax_yn, vattype and the price numbers are read by ExportToOrdDetail when a typed
            // record gets its order line.
            strSql += " p.tax_yn, c.vattype,";
            strSql += " c.sale_price_no, c.buy_price_no";
            // Inner joins throughout: a record whose customer, office, warehouse or rack does not
            // resolve is not shown.
            strSql = strSql + " FROM " + strSql_Dbname + " AS a";
            strSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
            strSql += " INNER JOIN customers AS c ON a.ccode = c.code";
            strSql += " INNER JOIN offices AS o ON a.ocode = o.code";
            strSql += " INNER JOIN storehouses AS s ON a.scode = s.code";
            // The rack is joined on rcode, and rname shows the source rack being picked from.
            strSql += " INNER JOIN wms_rack AS r ON a.rcode = r.code";
            // The staging office and warehouse are joined; the staging rack has no join and no
            // name column.
            strSql += " INNER JOIN offices AS oi ON a.ocode_in = oi.code";
            strSql += " INNER JOIN storehouses AS si ON a.scode_in = si.code";
            // true lists all records of an order through ord_midx; false fetches a single record
            // by its own midx, as InsertCheckRow does.
            if (_bBaseYn == true)
            {
                strSql += " WHERE";
                strSql = strSql + " a.ord_midx  = " + _sMidx;
            }
            else
            {
                // Outbound-key mode, used by InsertCheckRow right after a new record is inserted.
                strSql += " WHERE";
                strSql = strSql + " a.midx  = " + _sMidx;
            }
            // Records are shown in key order, so newer inserts come later.
            strSql += " ORDER BY a.midx";

            return strSql;
        }

        /// <summary>
        /// 출고 테이블 신규 행 추가하는 함수
        /// </summary>
        private void AddEmptyCheckRow()
        {
            #region 데이터 그리드 셋팅 수정 2013-08-25

            // Changes are batched between BeginDataUpdate and EndDataUpdate so the grid refreshes
            // once.
            this.dataGrid1_Check.BeginDataUpdate();

            // The grid is unbound while the new row is added and rebound below.
            if (dataGrid1_Check.ItemsSource != null)
            {
                dataGrid1_Check.ItemsSource = null;
            }

            // GetNewRow_Each gives the row that becomes the table's last row, which the rest of
            // the screen treats as the entry row.
            DataRow nRowNew = m_dbCheckMst.GetNewRow_Each(this.m_dtTable_Check);
            // Defaults come from the order's first line when one exists, otherwise from the
            // logged-in user. The warehouse always comes from the user.
            if (m_dtTable == null)
            {
                // No order table: office and staging office default to the user's office, and the
                // customer is left empty, so a save needs a customer to be chosen first.
                nRowNew["ocode"] = GVar.LoginUser.OfficeCodeStr;
                nRowNew["oname"] = GVar.LoginUser.OfficeName;
                // 출고 사업장과 로케이션 배치표 사업장은 동일한다.
                nRowNew["ocode_in"] = GVar.LoginUser.OfficeCodeStr;
                nRowNew["oname_in"] = GVar.LoginUser.OfficeName;
                nRowNew["ccode"] = DBNull.Value;
                nRowNew["cname"] = string.Empty;
            }
            else if (m_dtTable.Rows.Count > 0)
            {
                // With order lines loaded, office and customer come from the first line, so a
                // typed pick defaults to this order's customer and joins this order in AddSaleOrd.
                nRowNew["ocode"] = m_dtTable.Rows[0]["ocode"];
                nRowNew["oname"] = m_dtTable.Rows[0]["oname"];
                nRowNew["ocode_in"] = m_dtTable.Rows[0]["ocode"];
                nRowNew["oname_in"] = m_dtTable.Rows[0]["oname"];
                nRowNew["ccode"] = m_dtTable.Rows[0]["ccode"];
                nRowNew["cname"] = m_dtTable.Rows[0]["comp_name"];
                // Tax and price settings are copied as well, since ExportToOrdDetail reads them
                // from the picking row.
                nRowNew["vattype"] = m_dtTable.Rows[0]["vattype"];
                nRowNew["sale_price_no"] = m_dtTable.Rows[0]["sale_price_no"];
                nRowNew["buy_price_no"] = m_dtTable.Rows[0]["buy_price_no"];
            }
            else
            {
                nRowNew["ocode"] = GVar.LoginUser.OfficeCodeStr;
                nRowNew["oname"] = GVar.LoginUser.OfficeName;
                // 출고 사업장과 로케이션 배치표 사업장은 동일한다.
                nRowNew["ocode_in"] = GVar.LoginUser.OfficeCodeStr;
                nRowNew["oname_in"] = GVar.LoginUser.OfficeName;
                nRowNew["ccode"] = DBNull.Value;
                nRowNew["cname"] = string.Empty;
            }
            // The warehouse on both sides is the user's default warehouse, whatever the order line
            // says.
            nRowNew["scode"] = GVar.LoginUser.StoreHouseCode;
            nRowNew["sname"] = GVar.LoginUser.StoreHouseName;
            nRowNew["scode_in"] = GVar.LoginUser.StoreHouseCode;
            nRowNew["sname_in"] = GVar.LoginUser.StoreHouseName;
            // Rack 0 with the "(미지정)" label is the unassigned rack, the same value a warehouse
            // change resets to.
            nRowNew["rcode"] = 0;
            nRowNew["rname"] = "(미지정)";
            nRowNew["rcode_in"] = 0;
            // The date is set as yyyy-MM-dd text; RecSaveCheck later reads it back as a DateTime.
            nRowNew["outdate"] = DateTime.Now.ToString("yyyy-MM-dd");
            // State 0 keeps the row editable; the Validate and CellValueChanged handlers lock rows
            // with any other state.
            nRowNew["check_state"] = 0;
            nRowNew["data_creator"] = GVar.LoginUser.UserCode;
            nRowNew["data_updater"] = GVar.LoginUser.UserCode;
            nRowNew["pcode"] = DBNull.Value;
            // All quantities start at 0, so InputProduct falls back to the searched product's
            // quantity.
            nRowNew["qty"] = 0;
            nRowNew["box_qty"] = 0;
            nRowNew["pce_qty"] = 0;
            nRowNew["bowl_qty"] = 0;
            nRowNew["input_type"] = DataInputPath.BASIC;
            // The row has no order link yet; UpdateSyncOrd sets it after AddSaleOrd has created
            // the order line.
            nRowNew["ord_midx"] = DBNull.Value;
            nRowNew["ord_seq"] = DBNull.Value;
            nRowNew["nidx_move"] = DBNull.Value;

            // Rebinding here also binds the grid for the first time after RefreshSheet_Check.
            dataGrid1_Check.ItemsSource = this.m_dtTable_Check;

            // Focuses the last saved row when one exists. Otherwise it focuses the blank row and
            // puts the cursor in the product column.
            if (this.m_dtTable_Check.Rows.Count > 1)
            {
                dataGrid1_Check.View.FocusedRowHandle = (m_dtTable_Check.Rows.Count - 2);
            }
            else
            {
                dataGrid1_Check.View.FocusedRowHandle = (m_dtTable_Check.Rows.Count - 1);
                // The column is looked up in dataGrid1, the order grid, while the current column
                // is set on dataGrid1_Check.
                dataGrid1_Check.CurrentColumn = dataGrid1.Columns["pname"];
                dataGrid1_Check.View.Focus();
            }

            // Ends the batch opened at the top, refreshing the grid once with the new row and
            // focus.
            dataGrid1_Check.EndDataUpdate();
            #endregion
        }

        /// <summary>
        /// 주문 조회 쿼리
        /// </summary>
        /// <returns>쿼리 문자열</returns>
        public string GetSqlSelect()
        {
            // Builds the same order query as RefreshSheet_Ord without the office join and the
            // later columns, and returns it unexecuted.
            string strSql = string.Empty;
            string strSql_Pre = string.Empty;
            string strSql_Dbname = "sale_ord_m";
            string strSql_Dbname2 = "sale_ord_d";

            // The same optional bracket for the constrt join as in RefreshSheet_Ord.
            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                strSql_Pre += "(";
            }

            strSql = " SELECT DATE_FORMAT(m.orddate, '%Y-%m-%d') as orddate, m.deliverydate, m.midx, d.seq, m.route, m.ordstate";
            strSql += ", c.comp_name, c.comp_alias, m.remarks as master_remarks, e.name as ord_charge_name, d.pname, d.pnorm";
            strSql += ", m.ccode, c.code2 AS ccode2";
            strSql += ", c.code1 AS ccode1";
            strSql += " , d.qty, d.delivery_qty, d.cancel_qty, d.delay_qty, d.keep_qty, d.qty - d.out_tot_qty as non_qty, d.price, d.tot_amt, (d.qty - out_tot_qty) * price AS remain_amt, d.out_tot_qty,  d.remarks AS detail_remarks, pd.loadplace";
            strSql += " , m.consignee_name, m.consignee_telno, m.consignee_hpno, CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) as consignee_address";
            strSql += " , m.transport_msg, m.tracking_number, cd.name as freight_term_name";
            strSql += " , m.consignee_zipcode, m.consignee_addr_m, m.consignee_addr_d, m.freight_term ";
            strSql += " , m.ocode, p.code as pcode, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, pd.buyprice AS buy_price, pd.saleprice AS sale_price";
            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                strSql += ", g.const_name";
            }
            strSql += ", d.box_qty, d.pce_qty";
            strSql += ", d.data_created, d.data_creator, d.data_updated, d.data_updater";
            strSql += ", d.input_type";
            strSql += ", p.unit";
            strSql += ", 0 qtycheck";
            strSql += ", p.pce_bcode1, p.pce_bcode2, p.pce_bcode3, p.box_bcode1, p.box_bcode2, p.box_bcode3";

            // Seven opening brackets for the seven INNER JOINs here, one fewer than
            // RefreshSheet_Ord, which also joins offices.
            strSql = strSql + " FROM " + strSql_Pre + "(((((((" + strSql_Dbname + " AS m";
            strSql = strSql + " INNER JOIN " + strSql_Dbname2 + " AS d ON (m.midx = d.midx))";
            strSql += " INNER JOIN customers AS c ON (m.ccode = c.code))";
            strSql += " INNER JOIN employees AS e ON (m.charge_code = e.code))";
            strSql += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
            // Prices again come from the user's office, so lines without a product_d row for it
            // are left out.
            strSql = strSql + " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            strSql = strSql + " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd ON (cd.cate_code = 16 AND cd.code = m.freight_term" + GMod.GetTransWhr("cd") + "))";
            strSql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                strSql += " LEFT JOIN constrt AS g ON (m.gcode = g.code))";
            }
            // No ORDER BY is added, so row order is up to the database.
            strSql = strSql + " WHERE m.midx = " + this.m_sMidx;

            return strSql;
        }

        #endregion

        #region 출고 스프레드 체크 테이블 행 탭 셋팅
        /// <summary>
        /// Tab navigation in the picking grid skips read-only columns. It also skips box or bowl
        /// quantity when the focused product has no pack size for that unit, matching
        /// ShowingEditor, which blocks those editors.
        /// </summary>
        bool IsTabStopColumn(string _fieldName)
        {
            // Used as the delegate for GetFirstTabColumn in CellValueChanged when focus is moved
            // back after a rejected change.
            bool isTab = true;

            // An unknown field is never a tab stop.
            if (dataGrid1_Check.Columns[_fieldName] == null)
            {
                return false;
            }

            // Columns whose AllowEditing is explicitly False are skipped; other values leave the
            // column as a tab stop.
            if ((DevExpress.Utils.DefaultBoolean)dataGrid1_Check.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty)
                == DevExpress.Utils.DefaultBoolean.False)
            {
                isTab = false;
            }

            if (isTab == true)
            {
                // Box quantity is a tab stop only when the focused product has a box pack size.
                if (_fieldName == "box_qty")
                {
                    // Reads the focused row, so the answer depends on where the focus is, not on
                    // the column alone.
                    DataRowView drv = dataGrid1_Check.GetFocusedRow() as DataRowView;

                    // DBNull is tested before the cast, because the int cast of DBNull would
                    // throw.
                    if (drv["packqty"] == System.DBNull.Value ||
                        (int)drv["packqty"] == 0)
                    {
                        isTab = false;
                    }
                }
                else if (_fieldName == "bowl_qty")
                {
                    // The same check for bowls, using bowlpackqty.
                    DataRowView drv = dataGrid1_Check.GetFocusedRow() as DataRowView;

                    if (drv["bowlpackqty"] == System.DBNull.Value ||
                        (int)drv["bowlpackqty"] == 0)
                    {
                        isTab = false;
                    }
                }
            }

            // True unless one of the tests above ruled the column out.
            return isTab;
        }
        #endregion
        #endregion

        #region < 스프레드 포커스 및 셀 편집 및 수정 이벤트 처리 부분 >

        #region < 주문 DataRow >
        /// <summary>
        /// 그리드 셀 조회 처리 F(X):dataGrid1_CustomUnboundColumnData
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Only value reads are handled; the status columns are never written back.
            if (e.IsGetData)
            {
                // Order status is worked out from the list source values, not stored.
                if (e.Column == col_ord_status)
                {
                    string strOrdState = string.Empty;

                    // A line without a quantity shows an empty status.
                    if (e.GetListSourceFieldValue("qty") != DBNull.Value)
                    {
                        double qty = Convert.ToDouble(e.GetListSourceFieldValue("qty"));          //수주수량
                        double cancel_qty = Convert.ToDouble(e.GetListSourceFieldValue("cancel_qty"));  //취소수량
                        double out_tot_qty = Convert.ToDouble(e.GetListSourceFieldValue("out_tot_qty"));///출고 피킹 수량

                        // Order status: unshipped while out_tot_qty is below qty in absolute value
                        // (or qty is 0), then settled when the cancellation covers qty, otherwise
                        // shipped. Using absolute values keeps negative (return) lines consistent.
                        if (qty == 0 || Math.Abs(out_tot_qty) < Math.Abs(qty))
                        {
                            // Example: qty 10 with out_tot_qty 4 is unshipped; qty 10, out_tot_qty
                            // 10 and cancel_qty 0 is shipped.
                            strOrdState = Properties.Resources.Str00491;
                        }
                        else if (Math.Abs(cancel_qty) >= Math.Abs(qty))
                        {
                            // A line counts as settled only once fully shipped and cancelled by at
                            // least its quantity.
                            strOrdState = Properties.Resources.Str00488;            //청산완료
                        }
                        else
                        {
                            strOrdState = Properties.Resources.Str00495;            //출고완료
                        }
                    }
                    // Set on every read, so a DBNull quantity gives an empty text rather than a
                    // stale one.
                    e.Value = strOrdState;

                }
                else if (e.Column == col_check_state_name)
                {
                    string strOrdState = string.Empty;

                    // Picking state of the order line: 0 means open, 1 and other values use their
                    // own labels.
                    if (e.GetListSourceFieldValue("check_state") != DBNull.Value)
                    {
                        // Parsed from text, so the stored value must be an integer.
                        int ordstate = int.Parse(e.GetListSourceFieldValue("check_state").ToString());
                        if (ordstate == 0)                        
                        {
                            strOrdState = Properties.Resources.Str08470;
                        }
                        else if (ordstate == 1)                      
                        {
                            strOrdState = Properties.Resources.Str08471;
                        }
                        else
                        {
                            strOrdState = Properties.Resources.Str08472;
                        }
                        // Set only for non-null states; a null state leaves the cell value unset.
                        e.Value = strOrdState;
                    }
                }                

            }

        }
        #endregion

        #region < 출고 테이블 Focus 셀 에디팅 >
        /// <summary>
        /// F(X):dataview_Main_GotFocus
        /// </summary>
        #region < F(X):dataview_Main_GotFocus >
        private void dataview_Main_GotFocus(object sender, RoutedEventArgs e)
        {
            // Only single-line orders open the editor on focus, so the one line is ready for
            // editing without a click.
            if (m_dtTable != null && m_dtTable.Rows.Count == 1 && dataview_Main.ActiveEditor == null)
            {
                // ShowEditor opens the editor on the focused cell of the order view.
                dataview_Main.ShowEditor();
            }
        }
        #endregion

        #endregion

        #region < 주문 행 / 열 이벤트 >
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Row selection follows the current row through the MjLib grid helper.
            this.dataGrid1.RowChangedSelection(e);      // 그리드 현재 행 체크박스 처리
        }
        #endregion

        #region < 오더 프로세스 함수 F(X):CheckClose >
        /// <summary>
        /// 모든 주문 행이 출고 완료되었으면 창을 닫는다.
        /// </summary>
        void CheckClose()
        {
            // rowCount is the number of lines and colCount the number that count as shipped.
            int rowCount = 0;
            int colCount = 0;
            double tmpQty = 0;
            double tmpCanQty = 0;
            double tmpOutTotQty = 0;

            #region < 검사 >
            // No order table means there is nothing to check.
            if (m_dtTable == null)
            {
                return;
            }

            if (m_dtTable.Rows.Count == 0)
            {
                return;
            }
            #endregion

            // Every line has to count as shipped for the window to close.
            rowCount = m_dtTable.Rows.Count;

            // Reads the in-memory values, so it reflects the last reload, not the database.
            for (int r = 0; r < m_dtTable.Rows.Count; r++)
            {
                DataRow drCurrent = m_dtTable.Rows[r];
                tmpQty = Convert.ToDouble(drCurrent["qty"]);
                tmpCanQty = Convert.ToDouble(drCurrent["cancel_qty"]);
                tmpOutTotQty = Convert.ToDouble(drCurrent["out_tot_qty"]);
                // A zero-quantity line is never counted, so an order containing one does not close
                // here.
                if (tmpQty != 0)
                {
                    // A line counts when |out_tot_qty| >= |qty| and |cancel_qty| < |qty|; for
                    // example qty 5, out 5 and cancel 0.
                    if (!(Math.Abs(tmpOutTotQty) < Math.Abs(tmpQty)) && !(Math.Abs(tmpCanQty) >= Math.Abs(tmpQty)))
                    {
                        colCount += 1;
                    }
                }
            }

            // For example three lines, all shipped: 3 == 3 and the window closes.
            if (colCount == rowCount)
            {
                // Setting DialogResult closes a window opened with ShowDialog and returns true to
                // its caller.
                DialogResult = true;
            }
        }
        #endregion

        #region < 일괄 피킹처리 F:btnExportToCheckAll_Click >
        /// <summary>
        /// 전체 행 처리
        /// </summary>
        private void btnExportToCheckAll_Click(object sender, RoutedEventArgs e)
        {
            // The progress maximum is the number of order lines, so m_dtTable must be loaded.
            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();
            progress.Show(Application.Current.MainWindow, "일괄피킹 진행중..",
                double.Parse(m_dtTable.Rows.Count.ToString()));

            // Lines are visited in table order, which is seq order from the query.
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow nRow = m_dtTable.Rows[i];

                // The same non_qty > 0 and check_state != 2 test is repeated inside BatchCheck, so
                // a line whose state changed during this loop is skipped there as well.
                if (double.Parse(nRow["non_qty"].ToString()) > 0
                    && int.Parse(nRow["check_state"].ToString()) != 2)
                {
                    // The flag passed is not read by BatchCheck, so failures still show
                    // ExportToMake's messages one by one.
                    BatchCheck(nRow, false);
                }

                // Progress advances for skipped lines too, so it reaches its maximum.
                progress.Increase();
            }

            // The order grid is not reloaded, but picked lines already show check_state 2 from
            // UpdateCheckRow.
            progress.Close();
        }

        void BatchCheck(DataRow _nRow, bool _bMsgYn = true)
        {
            // Repeats the caller's test so a single call from elsewhere skips picked or finished
            // lines too.
            if (Convert.ToDouble(_nRow["non_qty"]) > 0 && int.Parse(_nRow["check_state"].ToString()) != 2)
            {
                // Messages default to on, but the flag is not passed on; BatchCheckRow's own
                // messages follow their own rules.
                BatchCheckRow(_nRow);
            }
        }
        #endregion

        #region < 셀 버튼 처리 F:ButtonEditSettingsCheck_DefaultButtonClick , F:CellButtonCheckClick >
        private void ButtonEditSettingsCheck_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Deferred with BeginInvoke so the button click finishes first. The editor is then
            // reopened with a changed value, which sets off the cell's Validate handler and its
            // search window.
            Dispatcher.BeginInvoke(new Action(CellButtonCheckClick));
        }

        /// <summary>
        /// 셀 버튼 클릭시 편집값을 바꿔 검색창이 호출되도록 한다.
        /// </summary>
        private void CellButtonCheckClick()
        {
            // Without an active editor there is no value to change and no search to open.
            if (dataGrid1_Check.View.ActiveEditor == null)
            {
                return;
            }
            // An empty value is first set to 1, so the next change to empty counts as a real edit.
            if (dataGrid1_Check.View.ActiveEditor.EditValue == null || dataGrid1_Check.View.ActiveEditor.EditValue.ToString() == string.Empty)
            {
                // 값이 없어도 검색창이 호출되도록 값을 바꿔준다.
                dataGrid1_Check.View.ActiveEditor.EditValue = 1;
            }
            // The editor then holds an empty value that differs from the previous one.
            dataGrid1_Check.View.ActiveEditor.EditValue = string.Empty;
            // Closing the editor commits the changed value, which runs the column's Validate
            // handler and its search window.
            dataGrid1_Check.View.CloseEditor();
            // The editor is reopened so the user stays in the cell after the search.
            dataGrid1_Check.View.ShowEditor();
        }
        #endregion

        #region < 피킹 테이블 셀 조회 / 검증 >
        /// <summary>
        /// 피킹 그리드 셀 조회 처리
        /// </summary>
        private void dataGrid1_Check_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Only the picking state column of the picking grid is computed here.
            if (e.IsGetData && e.Column == colc_check_state_name)
            {
                string strCheckState = string.Empty;

                // A null state leaves the text empty.
                if (e.GetListSourceFieldValue("check_state") != DBNull.Value)
                {
                    // Picking states: 0 open, 1 after picking, 2 and other values each with their
                    // own label.
                    int iCheckState = Convert.ToInt32(e.GetListSourceFieldValue("check_state"));
                    if (iCheckState == 0)
                    {
                        strCheckState = Properties.Resources.Str08470;
                    }
                    else if (iCheckState == 1)
                    {
                        strCheckState = Properties.Resources.Str08472;
                    }
                    else if (iCheckState == 2)
                    {
                        // Value 2 on a picking record has its own label, separate from the 2 used
                        // on order lines.
                        strCheckState = Properties.Resources.Str08483;
                    }
                    else
                    {
                        strCheckState = Properties.Resources.Str08484;
                    }
                }
                // Written on every read, so a null state always shows empty text.
                e.Value = strCheckState;
            }
        }

        /// <summary>
        /// An empty date is replaced with today, so outdate is never blank when saving.
        /// </summary>
        private void GridColumn_checkdate_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Empty input is rejected; the date is reset instead of left empty.
            if (e.Value == null || e.Value.ToString() == string.Empty)
            {
                // The user is told first, then the editor is set to today's date.
                MessageBox.Show(Properties.Resources.Str04973, GMod.GetApplicationProductName());
                // The new value goes into the editor, so the row gets today's date when the edit
                // is committed.
                dataGrid1_Check.View.ActiveEditor.EditValue = DateTime.Today;
                e.Handled = true;
            }
        }

        private void GridColumnOname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // The last list index is the blank entry row. Every other row is a saved row, and a
            // saved row that is no longer state 0 cannot be re-pointed.
            bool bSavedRow = !(dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle) == m_dtTable_Check.Rows.Count - 1);
            // e.Row is the row view behind the edited cell.
            DataRowView drv = (DataRowView)e.Row;

            // The saved row is found by list index in m_dtTable_Check, so list order and table
            // order must agree.
            if (bSavedRow && int.Parse(m_dtTable_Check.Rows[dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle)]["check_state"].ToString()) != 0)
            {
                MessageBox.Show("피킹완료 자료는 사업장을 수정할 수 없습니다.", Properties.Resources.Str01055);
                dataGrid1_Check.View.HideEditor();
                return;
            }

            // The typed text seeds the office search; an empty cell opens the search unfiltered.
            FindWindowParamsBase findParams = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            // The search window is owned by this window, and null means the user cancelled.
            DataRow drFind = TableBase.ShowFindWindow(new OfficesTable.DataFind(), findParams, Window.GetWindow(this));
            if (drFind != null)
            {
                // The name goes into the editor and the code into the row. CellValueChanged
                // ignores oname, so the change is saved only with the row's next save.
                dataGrid1_Check.View.ActiveEditor.EditValue = drFind["comp_name"];
                // The office code is written to the row view directly, outside the editor.
                drv["ocode"] = drFind["code"];
                return;
            }

            // A cancelled search closes the editor, leaving the old value.
            dataGrid1_Check.View.HideEditor();
            // On Enter the cursor stays in the same cell instead of moving on.
            if (dataGrid1_Check.IsEnterKeyPressed)
            {
                dataGrid1_Check.StayCurrentCell(e);
            }
        }

        private void GridColumn_Sname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Saved means not the last row, the same test as the office handler.
            bool bSavedRow = !(dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle) == m_dtTable_Check.Rows.Count - 1);
            DataRowView drv = (DataRowView)e.Row;

            if (bSavedRow && int.Parse(m_dtTable_Check.Rows[dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle)]["check_state"].ToString()) != 0)
            {
                MessageBox.Show("피킹완료 자료는 창고를 수정할 수 없습니다.", Properties.Resources.Str01055);
                dataGrid1_Check.View.HideEditor();
                return;
            }

            StoreHousesFindWindow.Params findParams = new StoreHousesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            // The warehouse search is limited to the row's office, which must be stored as an int
            // for the cast.
            findParams.Ocode = (int)dataGrid1_Check.GetCellValue(dataGrid1_Check.View.FocusedRowHandle, dataGrid1_Check.Columns["ocode"]);
            DataRow drFind = TableBase.ShowFindWindow(new StoreHousesTable.DataFind(), findParams, Window.GetWindow(this));
            if (drFind != null)
            {
                dataGrid1_Check.View.ActiveEditor.EditValue = drFind["name"];
                // The warehouse code is written to the underlying DataRow, not the view.
                drv.Row["scode"] = drFind["code"];
                // A rack belongs to a warehouse, so changing the warehouse resets the rack to
                // unassigned (code 0).
                drv.Row["rname"] = "(미지정)";
                drv.Row["rcode"] = 0;
                return;
            }

            // A cancelled search leaves the warehouse and rack as they were.
            dataGrid1_Check.View.HideEditor();
            if (dataGrid1_Check.IsEnterKeyPressed)
            {
                dataGrid1_Check.StayCurrentCell(e);
            }
        }

        private void GridColumn_Rname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // The same saved-row test as the other location handlers.
            bool bSavedRow = !(dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle) == m_dtTable_Check.Rows.Count - 1);
            DataRowView drv = (DataRowView)e.Row;

            if (bSavedRow && int.Parse(m_dtTable_Check.Rows[dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle)]["check_state"].ToString()) != 0)
            {
                MessageBox.Show("피킹완료 자료는 랙을 수정할 수 없습니다.", Properties.Resources.Str01055);
                dataGrid1_Check.View.HideEditor();
                return;
            }

            WmsRackFindWindow.Params findParams = new WmsRackFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            // The rack search is limited to the row's source warehouse, so the warehouse has to be
            // chosen first.
            findParams.Scode = (int)dataGrid1_Check.GetCellValue(dataGrid1_Check.View.FocusedRowHandle, dataGrid1_Check.Columns["scode"]);
            DataRow drFind = TableBase.ShowFindWindow(new WmsRackTable.DataFind(), findParams, Window.GetWindow(this));
            if (drFind != null)
            {
                dataGrid1_Check.View.ActiveEditor.EditValue = drFind["name"];
                // Only the rack code is written here; the name is committed through the editor.
                drv.Row["rcode"] = drFind["code"];
                return;
            }

            dataGrid1_Check.View.HideEditor();
            if (dataGrid1_Check.IsEnterKeyPressed)
            {
                dataGrid1_Check.StayCurrentCell(e);
            }
        }

        private void GridColumnOname_in_Validate(object sender, GridCellValidationEventArgs e)
        {
            // The same lock for the staging office as for the source side.
            bool bSavedRow = !(dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle) == m_dtTable_Check.Rows.Count - 1);
            DataRowView drv = (DataRowView)e.Row;

            if (bSavedRow && int.Parse(m_dtTable_Check.Rows[dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle)]["check_state"].ToString()) != 0)
            {
                MessageBox.Show("피킹완료 자료는 대기사업장을 수정할 수 없습니다.", Properties.Resources.Str01055);
                dataGrid1_Check.View.HideEditor();
                return;
            }

            // Any office can be chosen for staging; no link to the source office is checked here.
            FindWindowParamsBase findParams = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            DataRow drFind = TableBase.ShowFindWindow(new OfficesTable.DataFind(), findParams, Window.GetWindow(this));
            if (drFind != null)
            {
                dataGrid1_Check.View.ActiveEditor.EditValue = drFind["comp_name"];
                // Changing the staging office does not reset the staging warehouse, so the row can
                // keep a warehouse of another office until it is changed too.
                drv["ocode_in"] = drFind["code"];
                return;
            }

            dataGrid1_Check.View.HideEditor();
            if (dataGrid1_Check.IsEnterKeyPressed)
            {
                dataGrid1_Check.StayCurrentCell(e);
            }
        }

        private void GridColumn_Sname_in_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Staging warehouse edits follow the same lock rule.
            bool bSavedRow = !(dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle) == m_dtTable_Check.Rows.Count - 1);
            DataRowView drv = (DataRowView)e.Row;

            if (bSavedRow && int.Parse(m_dtTable_Check.Rows[dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle)]["check_state"].ToString()) != 0)
            {
                MessageBox.Show("피킹완료 자료는 대기창고를 수정할 수 없습니다.", Properties.Resources.Str01055);
                dataGrid1_Check.View.HideEditor();
                return;
            }

            StoreHousesFindWindow.Params findParams = new StoreHousesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            // The staging warehouse search is limited to the staging office.
            findParams.Ocode = (int)dataGrid1_Check.GetCellValue(dataGrid1_Check.View.FocusedRowHandle, dataGrid1_Check.Columns["ocode_in"]);
            DataRow drFind = TableBase.ShowFindWindow(new StoreHousesTable.DataFind(), findParams, Window.GetWindow(this));
            if (drFind != null)
            {
                dataGrid1_Check.View.ActiveEditor.EditValue = drFind["name"];
                // The staging rack stays 0, since no column handler changes rcode_in.
                drv.Row["scode_in"] = drFind["code"];
                return;
            }

            dataGrid1_Check.View.HideEditor();
            if (dataGrid1_Check.IsEnterKeyPressed)
            {
                dataGrid1_Check.StayCurrentCell(e);
            }
        }

        private void GridColumn_Cname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // The customer can be changed only on the entry row or on rows still at state 0.
            bool bSavedRow = !(dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle) == m_dtTable_Check.Rows.Count - 1);
            DataRowView drv = (DataRowView)e.Row;

            if (bSavedRow && int.Parse(m_dtTable_Check.Rows[dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle)]["check_state"].ToString()) != 0)
            {
                MessageBox.Show("피킹완료 자료는 거래처를 수정할 수 없습니다.", Properties.Resources.Str01055);
                dataGrid1_Check.View.HideEditor();
                return;
            }

            // The typed text seeds the customer search.
            CustomersFindWindow.Params findParams = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            // The customer search is limited to the row's source office.
            findParams.Ocode = (int)dataGrid1_Check.GetCellValue(dataGrid1_Check.View.FocusedRowHandle, dataGrid1_Check.Columns["ocode"]);
            // The customer search runs in BUY mode, while ExportToOrdDetail prices these rows
            // with BizMode.SALE and sale_price_no.
            findParams.BizMode = BizMode.BUY;
            // The search window may create a new customer, which comes back like a found one.
            findParams.IsAllowAddNew = true;
            DataRow drFind = TableBase.ShowFindWindow(new CustomersTable.DataFind(), findParams, Window.GetWindow(this));
            if (drFind != null)
            {
                dataGrid1_Check.View.ActiveEditor.EditValue = drFind["comp_name"];
                // The customer code goes into the row; its name goes in through the editor.
                drv["ccode"] = drFind["code"];
                // Tax type and price numbers are copied too, because ExportToOrdDetail prices the
                // order line from them.
                drv["vattype"] = drFind["vattype"];
                drv["sale_price_no"] = drFind["sale_price_no"];
                drv["buy_price_no"] = drFind["buy_price_no"];
                return;
            }

            dataGrid1_Check.View.HideEditor();
            if (dataGrid1_Check.IsEnterKeyPressed)
            {
                dataGrid1_Check.StayCurrentCell(e);
            }
        }

        private void GridColumn_Pname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // All six location and customer names must be filled before a product can be chosen;
            // the first empty one stops the search with its own message.
            if (dataGrid1_Check.GetFocusedRowCellValue("oname").ToString() == string.Empty)
            {
                MessageBox.Show("[피킹]사업장명은 공백을 허용하지 않습니다.", GMod.GetApplicationProductName());
                dataGrid1_Check.View.HideEditor();
                if (dataGrid1_Check.IsEnterKeyPressed)
                {
                    dataGrid1_Check.StayCurrentCell(e);
                }
                return;
            }
            // Source warehouse is checked after the office and before the rack.
            if (dataGrid1_Check.GetFocusedRowCellValue("sname").ToString() == string.Empty)
            {
                MessageBox.Show("[피킹]창고명은 공백을 허용하지 않습니다.", GMod.GetApplicationProductName());
                dataGrid1_Check.View.HideEditor();
                if (dataGrid1_Check.IsEnterKeyPressed)
                {
                    dataGrid1_Check.StayCurrentCell(e);
                }
                return;
            }
            if (dataGrid1_Check.GetFocusedRowCellValue("rname").ToString() == string.Empty)
            {
                MessageBox.Show("[피킹]랙명은 공백을 허용하지 않습니다.", GMod.GetApplicationProductName());
                dataGrid1_Check.View.HideEditor();
                if (dataGrid1_Check.IsEnterKeyPressed)
                {
                    dataGrid1_Check.StayCurrentCell(e);
                }
                return;
            }
            if (dataGrid1_Check.GetFocusedRowCellValue("oname_in").ToString() == string.Empty)
            {
                MessageBox.Show("[대기]사업장명은 공백을 허용하지 않습니다.", GMod.GetApplicationProductName());
                dataGrid1_Check.View.HideEditor();
                if (dataGrid1_Check.IsEnterKeyPressed)
                {
                    dataGrid1_Check.StayCurrentCell(e);
                }
                return;
            }
            if (dataGrid1_Check.GetFocusedRowCellValue("sname_in").ToString() == string.Empty)
            {
                MessageBox.Show("[대기]창고명은 공백을 허용하지 않습니다.", GMod.GetApplicationProductName());
                dataGrid1_Check.View.HideEditor();
                if (dataGrid1_Check.IsEnterKeyPressed)
                {
                    dataGrid1_Check.StayCurrentCell(e);
                }
                return;
            }
            // The customer check comes last, using a resource message.
            if (dataGrid1_Check.GetFocusedRowCellValue("cname").ToString() == string.Empty)
            {
                MessageBox.Show(Properties.Resources.Str08416, GMod.GetApplicationProductName());
                dataGrid1_Check.View.HideEditor();
                if (dataGrid1_Check.IsEnterKeyPressed)
                {
                    dataGrid1_Check.StayCurrentCell(e);
                }
                return;
            }

            // The list index identifies the row in m_dtTable_Check.
            int iListIndex = dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle);
            // Saved means not the last row, the same rule as the location handlers.
            bool bSavedRow = !(iListIndex == m_dtTable_Check.Rows.Count - 1);

            // Only the entry row or rows still at state 0 can take another product.
            if (bSavedRow && int.Parse(m_dtTable_Check.Rows[dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle)]["check_state"].ToString()) != 0)
            {
                MessageBox.Show("[피킹완료] 자료는 상품을 수정할 수 없습니다.", Properties.Resources.Str01055);
                dataGrid1_Check.View.HideEditor();
                return;
            }

            // Two PC settings choose among three product search windows; both default to "False",
            // which gives the standard ProductFindWindow.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params findParams = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                // No box data is requested, and barcode lookup lets a scanned code find its
                // product.
                findParams.IsShowBoxData = false;
                // IsGetByBarCode lets a barcode typed into the cell find the product directly.
                findParams.IsGetByBarCode = true;
                // The product search is limited to the row's source office.
                findParams.Ocode = (int)dataGrid1_Check.GetCellValue(dataGrid1_Check.View.FocusedRowHandle, dataGrid1_Check.Columns["ocode"]);
                if (GVar.ConfigDB.AddonProductSet)
                {
                    // Saved rows take a single product. The blank row may take several, and each
                    // extra product becomes its own saved row in CellValueChanged.
                    findParams.IsProdSetNoSelect = bSavedRow && GVar.ConfigDB.ProductSetType == 0;
                    findParams.IsProdSetMulti = true;
                }
                // Multi-select is allowed only on the entry row, where each extra product becomes
                // its own record.
                findParams.IsAllowMultiSelect = !bSavedRow;
                IFindBox findBox = new ProductTable.DataFind();
                // The result is kept in the field so CellValueChanged can save the extra products.
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(findBox, findParams, Window.GetWindow(this));
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                // The standard window takes the same parameters as the first branch.
                ProductFindWindow.Params findParams = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                findParams.IsShowBoxData = false;
                findParams.IsGetByBarCode = true;
                findParams.Ocode = (int)dataGrid1_Check.GetCellValue(dataGrid1_Check.View.FocusedRowHandle, dataGrid1_Check.Columns["ocode"]);
                if (GVar.ConfigDB.AddonProductSet)
                {
                    findParams.IsProdSetNoSelect = bSavedRow && GVar.ConfigDB.ProductSetType == 0;
                    findParams.IsProdSetMulti = true;
                }
                findParams.IsAllowMultiSelect = !bSavedRow;
                IFindBox findBox = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(findBox, findParams, Window.GetWindow(this));
            }
            else
            {
                // The short-form window also takes the same parameters.
                ProductInformalFindWindow.Params findParams = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                findParams.IsShowBoxData = false;
                findParams.IsGetByBarCode = true;
                findParams.Ocode = (int)dataGrid1_Check.GetCellValue(dataGrid1_Check.View.FocusedRowHandle, dataGrid1_Check.Columns["ocode"]);
                if (GVar.ConfigDB.AddonProductSet)
                {
                    findParams.IsProdSetNoSelect = bSavedRow && GVar.ConfigDB.ProductSetType == 0;
                    findParams.IsProdSetMulti = true;
                }
                findParams.IsAllowMultiSelect = !bSavedRow;
                IFindBox findBox = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(findBox, findParams, Window.GetWindow(this));
            }

            // At least one product chosen: the first fills the current row through the editor.
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                iListIndex = dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle);
                // The list index is read again after the search window closes, before the row is
                // filled.
                InputProduct(iListIndex, m_prodFindedTable.Rows[0], true);
                return;
            }

            // A cancelled search closes the editor without touching the row.
            dataGrid1_Check.View.HideEditor();
            if (dataGrid1_Check.IsEnterKeyPressed)
            {
                dataGrid1_Check.StayCurrentCell(e);
            }
        }

        /// <summary>
        /// 선택된 상품 정보를 피킹 행에 입력
        /// </summary>
        /// <param name="_listindex">피킹 테이블의 행 번호</param>
        /// <param name="_prodFindedRow">상품검색창에서 선택된 행</param>
        /// <param name="_isActiveEditor">현재 편집기에 상품명을 입력할지 여부</param>
        bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            // The row is addressed by list index, which the caller has taken from the grid.
            DataRow drCheck = m_dtTable_Check.Rows[_listindex];
            // The last list index is the entry row; every other row is a saved record.
            bool bSavedRow = !(_listindex == m_dtTable_Check.Rows.Count - 1);

            // The row changes are batched into one grid refresh.
            dataGrid1_Check.BeginDataUpdate();

            // The product code, tax flag and spec are copied first; the name follows through the
            // editor or directly.
            drCheck["pcode"] = _prodFindedRow["code"];
            drCheck["tax_yn"] = _prodFindedRow["tax_yn"];
            drCheck["pnorm"] = _prodFindedRow["norm"];

            // Quantity rule: a saved row keeps its qty, the entry row keeps a non-zero typed qty,
            // otherwise the searched row's qty is used. For example qty 0 on the entry row with 3
            // in the search row gives 3.
            double dQty = 1;
            if (bSavedRow)
            {
                // The cast expects the qty column to hold a double.
                dQty = (double)drCheck["qty"];
            }
            else if (drCheck["qty"] != DBNull.Value && GMod.ConvertDbToDouble(drCheck["qty"]) != 0)
            {
                dQty = (double)drCheck["qty"];
            }
            else
            {
                // Each product of a multi-select can carry its own quantity from the search
                // window.
                dQty = Convert.ToDouble(_prodFindedRow["qty"]);
            }

            // Pack sizes are unboxed as int, so the search result must not hold DBNull there.
            int iPackQty = (int)_prodFindedRow["packqty"];
            int iBowlPackQty = (int)_prodFindedRow["bowlpackqty"];

            double dBox_qty, dBowl_qty, dPce_qty;
            // The quantity is split into box, bowl and piece counts by GMod using the product's
            // pack sizes.
            GMod.CalculateQtyToBox(dQty, iPackQty, iBowlPackQty, out dBox_qty, out dBowl_qty, out dPce_qty);

            drCheck["box_qty"] = dBox_qty;
            drCheck["bowl_qty"] = dBowl_qty;
            drCheck["pce_qty"] = dPce_qty;
            // The total is written after the split, so all four values describe the same quantity.
            drCheck["qty"] = dQty;

            if (_isActiveEditor)
            {
                // Through the editor the name is committed by the grid, which sets off
                // CellValueChanged for pname and with it the save.
                dataGrid1_Check.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else
            {
                // For extra products of a multi-select there is no editor, so the name is written
                // to the row directly.
                drCheck["pname"] = _prodFindedRow["name"];
            }

            // The pack sizes are stored on the row for ShowingEditor and the quantity
            // recalculation.
            drCheck["packqty"] = _prodFindedRow["packqty"];
            drCheck["bowlpackqty"] = _prodFindedRow["bowlpackqty"];

            // Ends the batch started above.
            dataGrid1_Check.EndDataUpdate();

            // Always true; the callers do not check the result.
            return true;
        }

        /// <summary>
        /// 신규 입력 행은 정렬과 관계없이 항상 마지막에 둔다.
        /// </summary>
        private void dataGrid1_Check_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // The entry row is the last list index, whatever the sort.
            int iLastIndex = m_dtTable_Check.Rows.Count - 1;

            // The comparison is claimed first and given back below for ordinary pairs.
            e.Handled = true;

            // Ascending returns 1 and descending -1 for the entry row, so it sorts last either
            // way.
            if (e.ListSourceRowIndex1 == iLastIndex)
            {
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? 1 : -1;
                return;
            }
            // The mirror case when the entry row is the second operand.
            if (e.ListSourceRowIndex2 == iLastIndex)
            {
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? -1 : 1;
                return;
            }

            // Pairs without the entry row use the grid's default comparison.
            e.Handled = false;
        }
        #endregion

        #region < 피킹 테이블 값 변경 및 저장 >
        private void tableView_Check_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // The values are compared as boxed objects (reference equality), so equal values in
            // separate boxes still go on to the save.
            if (e.OldValue == e.Value)
            {
                return;
            }

            // Name columns are set by the Validate handlers, together with their codes, and are
            // not saved on their own.
            if (e.Column.FieldName == "oname" || e.Column.FieldName == "cname" || e.Column.FieldName == "sname"
                || e.Column.FieldName == "rname" || e.Column.FieldName == "oname_in" || e.Column.FieldName == "sname_in")
            {
                // Their code changes reach the database with the row's next save.
                return;
            }

            bool bSavedRow;
            double dQty = 0;
            double dBox_qty = 0;
            double dBowl_qty = 0;
            double dPce_qty = 0;
            int iPackQty = 0;
            int iBowlPackQty = 0;

            // drv and drCurrent both point to the edited row: one through the grid, one through
            // the event.
            DataRowView drv = (DataRowView)dataGrid1_Check.GetRow(e.RowHandle);
            DataRow drCurrent = ((DataRowView)e.Row).Row;
            // Later writes address the row by list index in m_dtTable_Check.
            int iListIndex = dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle);

            // A row counts as saved when it has a non-zero midx. This differs from the last-index
            // test used by the Validate handlers.
            if (drCurrent["midx"] == null || drCurrent["midx"].ToString() == "0" || drCurrent["midx"].ToString() == "")
            {
                bSavedRow = false;
            }
            else
            {
                bSavedRow = true;
            }

            // A saved record past state 0 is locked; the old value is put back in place.
            if (bSavedRow && drv.Row["check_state"].ToString() != "0")
            {
                MessageBox.Show("피킹완료 내역은 수정 할 수 없습니다.", Properties.Resources.Str01055);
                // Restoring the old value raises this event again, and that pass ends at the
                // locked check too.
                drv.Row[e.Column.FieldName] = e.OldValue;
                // Focus moves to the first editable column of the current row.
                dataGrid1_Check.CurrentColumn = dataGrid1_Check.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                dataGrid1_Check.SelectItem(dataGrid1_Check.View.FocusedRowHandle);
                return;
            }

            // The four quantity fields are kept in step with each other below.
            bool bQtyField = e.Column.FieldName == "box_qty" || e.Column.FieldName == "bowl_qty"
                || e.Column.FieldName == "pce_qty" || e.Column.FieldName == "qty";

            #region < 신규 행 입력 조건 확인 >
            if (bQtyField && e.Value.ToString() != string.Empty)
            {
                // The prerequisite checks apply only to unsaved rows; saved rows already passed
                // them.
                if (drv.Row["midx"] == null || drv.Row["midx"].ToString() == "0" || drv.Row["midx"].ToString() == "")
                {
                    // Checked in order: office, warehouse, rack, staging office, staging
                    // warehouse, customer, product. The first missing one undoes the edit and
                    // names the field to fill.
                    if (drv.Row["oname"] == null || drv.Row["oname"].ToString() == "")
                    {
                        MessageBox.Show("[피킹]사업장을 먼저 선택하여 주십시오.", Properties.Resources.Str01055);
                        drv.Row[e.Column.FieldName] = e.OldValue;
                        dataGrid1_Check.CurrentColumn = dataGrid1_Check.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                        dataGrid1_Check.SelectItem(dataGrid1_Check.View.FocusedRowHandle);
                        return;
                    }
                    if (drv.Row["sname"] == null || drv.Row["sname"].ToString() == "")
                    {
                        MessageBox.Show("[피킹]창고를 먼저 선택하여 주십시오.", Properties.Resources.Str01055);
                        drv.Row[e.Column.FieldName] = e.OldValue;
                        dataGrid1_Check.CurrentColumn = dataGrid1_Check.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                        dataGrid1_Check.SelectItem(dataGrid1_Check.View.FocusedRowHandle);
                        return;
                    }
                    if (drv.Row["rname"] == null || drv.Row["rname"].ToString() == "")
                    {
                        MessageBox.Show("[피킹]랙을 먼저 선택하여 주십시오.", Properties.Resources.Str01055);
                        drv.Row[e.Column.FieldName] = e.OldValue;
                        dataGrid1_Check.CurrentColumn = dataGrid1_Check.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                        dataGrid1_Check.SelectItem(dataGrid1_Check.View.FocusedRowHandle);
                        return;
                    }
                    if (drv.Row["oname_in"] == null || drv.Row["oname_in"].ToString() == "")
                    {
                        MessageBox.Show("[대기]사업장을 먼저 선택하여 주십시오.", Properties.Resources.Str01055);
                        drv.Row[e.Column.FieldName] = e.OldValue;
                        dataGrid1_Check.CurrentColumn = dataGrid1_Check.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                        dataGrid1_Check.SelectItem(dataGrid1_Check.View.FocusedRowHandle);
                        return;
                    }
                    if (drv.Row["sname_in"] == null || drv.Row["sname_in"].ToString() == "")
                    {
                        MessageBox.Show("[대기]창고를 먼저 선택하여 주십시오.", Properties.Resources.Str01055);
                        drv.Row[e.Column.FieldName] = e.OldValue;
                        dataGrid1_Check.CurrentColumn = dataGrid1_Check.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                        dataGrid1_Check.SelectItem(dataGrid1_Check.View.FocusedRowHandle);
                        return;
                    }
                    if (drv.Row["cname"] == null || drv.Row["cname"].ToString() == "")
                    {
                        MessageBox.Show("거래처명을 먼저 선택하여 주십시오.", Properties.Resources.Str01055);
                        drv.Row[e.Column.FieldName] = e.OldValue;
                        dataGrid1_Check.CurrentColumn = dataGrid1_Check.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                        dataGrid1_Check.SelectItem(dataGrid1_Check.View.FocusedRowHandle);
                        return;
                    }
                    // The product check uses a resource message instead of a literal text.
                    if (drv.Row["pname"] == null || drv.Row["pname"].ToString() == "")
                    {
                        MessageBox.Show(Properties.Resources.Str08420, Properties.Resources.Str01055);
                        drv.Row[e.Column.FieldName] = e.OldValue;
                        dataGrid1_Check.CurrentColumn = dataGrid1_Check.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                        dataGrid1_Check.SelectItem(dataGrid1_Check.View.FocusedRowHandle);
                        return;
                    }
                }
            }
            #endregion

            #region < 수량 계산 >
            // Unit fields recompute the total; the total field recomputes the units. Without pack
            // sizes the piece count is taken as the whole quantity.
            if (bQtyField && e.Value.ToString() != string.Empty)
            {
                // Pack sizes are read from the row; a missing value converts to 0 through
                // GMod.ConvertToInt.
                iPackQty = GMod.ConvertToInt(m_dtTable_Check.Rows[iListIndex]["packqty"].ToString());
                iBowlPackQty = GMod.ConvertToInt(m_dtTable_Check.Rows[iListIndex]["bowlpackqty"].ToString());

                // A unit field changed: the total is rebuilt from the box, bowl and piece cells.
                if (e.Column.FieldName == "box_qty" || e.Column.FieldName == "bowl_qty" || e.Column.FieldName == "pce_qty")
                {
                    /// 박스, 볼, 낱개 수량으로 전체 수량 계산
                    if (GVar.IsBowlUse)
                    {
                        // With neither pack size the piece count is the total, for example 7
                        // pieces give qty 7.
                        if (iPackQty <= 0 && iBowlPackQty <= 0)
                        {
                            // The piece cell is parsed directly, so it must hold a number here.
                            dQty = double.Parse(dataGrid1_Check.GetCellValue(e.RowHandle, "pce_qty").ToString());
                        }
                        else
                        {
                            string sBoxQty = dataGrid1_Check.GetCellValue(e.RowHandle, "box_qty").ToString();
                            string sBowlQty = dataGrid1_Check.GetCellValue(e.RowHandle, "bowl_qty").ToString();
                            string sPceQty = dataGrid1_Check.GetCellValue(e.RowHandle, "pce_qty").ToString();

                            // An empty cell counts as 0.
                            dBox_qty = sBoxQty == string.Empty ? 0 : double.Parse(sBoxQty);
                            dBowl_qty = sBowlQty == string.Empty ? 0 : double.Parse(sBowlQty);
                            dPce_qty = sPceQty == string.Empty ? 0 : double.Parse(sPceQty);

                            // GMod combines the counts with the pack sizes to get the total.
                            GMod.CalculateBoxToQty(iPackQty, iBowlPackQty, dBox_qty, dBowl_qty, dPce_qty, out dQty);
                        }
                    }
                    else
                    {
                        // Without bowl use only the box pack size matters.
                        if (iPackQty <= 0)
                        {
                            dQty = double.Parse(dataGrid1_Check.GetCellValue(e.RowHandle, "pce_qty").ToString());
                        }
                        else
                        {
                            string sBoxQty = dataGrid1_Check.GetCellValue(e.RowHandle, "box_qty").ToString();
                            string sPceQty = dataGrid1_Check.GetCellValue(e.RowHandle, "pce_qty").ToString();

                            // Empty cells count as 0, as in the bowl branch.
                            dBox_qty = sBoxQty == string.Empty ? 0 : GMod.ConvertToDouble(sBoxQty);
                            dPce_qty = sPceQty == string.Empty ? 0 : GMod.ConvertToDouble(sPceQty);

                            // The two-unit overload of the same helper is used without bowls.
                            GMod.CalculateBoxToQty(iPackQty, dBox_qty, dPce_qty, out dQty);
                        }
                    }
                }
                else
                {
                    /// 전체 수량으로 박스, 볼, 낱개 수량 계산
                    dQty = double.Parse(e.Value.ToString());
                    // The total changed: it is split into units instead.
                    if (GVar.IsBowlUse)
                    {
                        // Split into box, bowl and piece counts with both pack sizes.
                        GMod.CalculateQtyToBox(dQty, iPackQty, iBowlPackQty, out dBox_qty, out dBowl_qty, out dPce_qty);
                    }
                    else
                    {
                        // Without bowls the split gives only box and piece counts.
                        GMod.CalculateQtyToBox(dQty, iPackQty, out dBox_qty, out dPce_qty);
                    }
                }
            }

            if (bQtyField && e.Value.ToString() != string.Empty)
            {
                // The unit writes are batched into one grid refresh.
                dataGrid1_Check.BeginDataUpdate();
                if (GVar.IsBowlUse)
                {
                    m_dtTable_Check.Rows[iListIndex]["box_qty"] = dBox_qty;
                    m_dtTable_Check.Rows[iListIndex]["bowl_qty"] = dBowl_qty;
                    m_dtTable_Check.Rows[iListIndex]["pce_qty"] = dPce_qty;
                }
                else
                {
                    // Without bowls the bowl count is left as it was.
                    m_dtTable_Check.Rows[iListIndex]["box_qty"] = dBox_qty;
                    m_dtTable_Check.Rows[iListIndex]["pce_qty"] = dPce_qty;
                }
                dataGrid1_Check.EndDataUpdate();
                // qty is written after EndDataUpdate. Writing it raises CellValueChanged again,
                // and the second pass is cut short only if the value is unchanged.
                m_dtTable_Check.Rows[iListIndex]["qty"] = dQty;
            }
            #endregion

            #region < 저장 >
            // A new row is saved only once the product name is committed. A multi-select saves the
            // first product, then fills the new blank row with each further product and saves that
            // too.
            if (!bSavedRow)
            {
                // A new row is saved only when the product name changes; the other fields wait.
                if (e.Column.FieldName != "pname")
                {
                    return;
                }

                // Counts the products of the last search saved so far.
                int iProdIndex = 0;
                MjWpfForms.ProgressDialog progress = null;

                // m_prodFindedTable comes from the most recent product search. A pname change that
                // did not come from that search reuses the old result.
                if (m_prodFindedTable.Rows.Count > 1)
                {
                    // A progress dialog appears only for multi-select, over the number of products
                    // chosen.
                    progress = new MjWpfForms.ProgressDialog();
                    progress.Show(Owner, Properties.Resources.Str08341, (double)m_prodFindedTable.Rows.Count);
                }

                // Stays true unless a save fails.
                bool bSaved = true;
                // One pass per chosen product, stopped by the count or by a failure.
                while (true)
                {
                    // The last row is saved each time. After each insert AddEmptyCheckRow appends
                    // a new entry row, so the next product goes into that new last row.
                    if (!RecSaveCheck(m_dtTable_Check.Rows[m_dtTable_Check.Rows.Count - 1], e.Column.FieldName))
                    {
                        // A failed save stops the loop, and the products not yet saved are
                        // dropped.
                        bSaved = false;
                        break;
                    }

                    // Example with 3 products: save product 0, fill and save 1, fill and save 2,
                    // then the index reaches 3 and the loop ends.
                    iProdIndex++;
                    if (iProdIndex >= m_prodFindedTable.Rows.Count)
                    {
                        break;
                    }

                    // The new entry row, appended by the save that just succeeded.
                    iListIndex = m_dtTable_Check.Rows.Count - 1;
                    // The product is written straight into the row, because no editor belongs to
                    // the new row.
                    InputProduct(iListIndex, m_prodFindedTable.Rows[iProdIndex], false);

                    if (progress != null)
                    {
                        progress.Increase();
                    }
                }

                if (progress != null)
                {
                    progress.Close();
                }

                // One float message for the whole batch, shown for 1 second.
                MjWpfForms.FloatMsg.Show(bSaved ? Properties.Resources.MSG_SAVE_SUCC : Properties.Resources.MSG_SAVE_FAIL, false, 1000);
            }
            else
            {
                // An edit still pending as a proposed version is committed first, so the save sees
                // the new value.
                if (drCurrent.RowState == DataRowState.Unchanged && drCurrent.HasVersion(DataRowVersion.Proposed))
                {
                    drCurrent.EndEdit();
                }

                // Saving a known record passes the changed field to UpdateRow.
                if (RecSaveCheck(drCurrent, e.Column.FieldName))
                {
                    MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, false, 1000);
                }
                else
                {
                    MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, false, 1000);
                }
            }
            #endregion

            // All picking rows are marked unchanged after the save.
            m_dtTable_Check.AcceptChanges();
            // The order grid is reloaded because inserts may have added order lines through
            // AddSaleOrd. This also resets every scan count to 0.
            RefreshSheet_Ord();
        }

        /// <summary>
        /// 피킹 행 저장(신규는 추가, 기존은 수정)
        /// </summary>
        /// <param name="_CurrentRow">저장할 행</param>
        /// <param name="_sField">변경된 필드명</param>
        /// <returns>저장 결과</returns>
        bool RecSaveCheck(DataRow _CurrentRow, string _sField)
        {
            // The date must be a DateTime here, or the cast throws.
            DateTime dtOutDate = (DateTime)_CurrentRow["outdate"];

            // The date is turned into text and parsed back before it is accepted.
            if (!IsDate(dtOutDate.ToString("yyyy-MM-dd")))
            {
                MessageBox.Show(Properties.Resources.Str04719, GMod.GetApplicationProductName());
                return false;
            }

            // A missing office, warehouse, rack, staging location, customer or product ends the
            // save with no message; the caller then shows the failed-save message.
            if (_CurrentRow["ocode"].ToString() == string.Empty)
            {
                return false;
            }
            if (_CurrentRow["scode"].ToString() == string.Empty)
            {
                return false;
            }
            if (_CurrentRow["rcode"].ToString() == string.Empty)
            {
                return false;
            }
            if (_CurrentRow["ocode_in"].ToString() == string.Empty)
            {
                return false;
            }
            if (_CurrentRow["scode_in"].ToString() == string.Empty)
            {
                return false;
            }
            if (_CurrentRow["rcode_in"].ToString() == string.Empty)
            {
                return false;
            }
            // The customer has to be set; the blank row leaves it empty when the order has no
            // lines.
            if (_CurrentRow["ccode"].ToString() == string.Empty)
            {
                return false;
            }
            // The product has to be set, which the pname save path has just done.
            if (_CurrentRow["pcode"].ToString() == string.Empty)
            {
                return false;
            }

            string sMidx = string.Empty;
            // A missing key is treated as 0, which matches no stored record, so the row is
            // inserted.
            if (_CurrentRow["midx"] == null || _CurrentRow["midx"].ToString() == string.Empty)
            {
                sMidx = "0";
            }
            else
            {
                sMidx = _CurrentRow["midx"].ToString();
            }

            // The key goes into the WHERE text as a number.
            string strWhr = string.Format("midx = {0}", sMidx);

            // Whether the record already exists decides between update and insert.
            if (GVar.Db.GetRowCount("sale_ord_out", strWhr, false) > 0)
            {
                // Only the updater is stamped on updates; the creator stays as first saved.
                _CurrentRow["data_updater"] = GVar.LoginUser.UserCode;
                // Only the changed field is passed to UpdateRow.
                if (!m_dbCheckMst.UpdateRow(_CurrentRow, _sField))
                {
                    return false;
                }
            }
            else if (m_dbCheckMst.InsertRow(_CurrentRow, false))
            {
                // Remembered as the last saved record before being turned into an order line.
                m_dtRowCheckMst = _CurrentRow;
                // Every new record gets an order line: in this order, or in a new order for a
                // different office or customer.
                AddSaleOrd(m_dtRowCheckMst);
                // A fresh entry row follows, which the multi-select loop fills with the next
                // product.
                AddEmptyCheckRow();
            }
            else
            {
                // A failed insert leaves the row unsaved as the entry row.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 피킹에서 추가된 자료를 주문에 추가한다.
        /// </summary>
        /// <param name="_nRow">피킹 자료 행</param>
        void AddSaleOrd(DataRow _nRow)
        {
            // By default a new order master is made for the record.
            bool bNewOrdYn = true;

            // Same office and customer as the loaded order: the record becomes a new line of this
            // order. For example, loaded order customer 50 and record customer 51 gives a new
            // order.
            if (m_dtTable != null && m_dtTable.Rows.Count > 0
                && m_dtTable.Rows[0]["ocode"].ToString() == _nRow["ocode"].ToString()
                && m_dtTable.Rows[0]["ccode"].ToString() == _nRow["ccode"].ToString())
            {
                bNewOrdYn = false;
            }

            // The result of the order creation is not checked here; a failure leaves the record
            // without an order link.
            TransOrdMain(_nRow, bNewOrdYn);
        }
        #endregion

        #region < 피킹 테이블 편집기 이벤트 >
        private void tableView_Check_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter is handled; other keys pass through.
            if (e.Key != Key.Return)
            {
                return;
            }

            // These are the search-driven columns. Enter on an empty cell changes the value back
            // and forth so validation still opens the search window.
            if (!new string[] { "oname", "cname", "pallet_name", "pname" }.Contains(dataGrid1_Check.CurrentColumn.FieldName))
            {
                return;
            }

            // The cell value and editor value are compared, both as text.
            string sFocusedValue = string.Empty;
            string sEditValue = string.Empty;

            // GetFocusedValue can be null on an empty cell.
            if (dataGrid1_Check.GetFocusedValue() != null)
            {
                sFocusedValue = dataGrid1_Check.GetFocusedValue().ToString();
            }

            if (dataGrid1_Check.View.ActiveEditor != null && dataGrid1_Check.View.ActiveEditor.EditValue != null)
            {
                sEditValue = dataGrid1_Check.View.ActiveEditor.EditValue.ToString();
            }

            // Only when both the cell and the editor are empty is the value toggled, so an Enter
            // on a blank search column still opens the search.
            if (sFocusedValue == string.Empty && sEditValue == string.Empty && dataGrid1_Check.View.ActiveEditor != null)
            {
                // 값이 없어도 검색창이 호출되도록 값을 바꿔준다.
                dataGrid1_Check.View.ActiveEditor.EditValue = 1;
                // The toggle leaves the editor empty but marked as changed.
                dataGrid1_Check.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        private void tableView_Check_GotFocus(object sender, RoutedEventArgs e)
        {
            // The editor opens on focus whenever the picking table has any row, including the
            // entry row alone.
            if (m_dtTable_Check != null && m_dtTable_Check.Rows.Count >= 1 && tableView_Check.ActiveEditor == null)
            {
                // Reserved for ShowingEditor; it is set and cleared around ShowEditor but not read
                // elsewhere.
                m_bShowEditorNo = true;
                // ShowEditor opens the focused cell for editing.
                tableView_Check.ShowEditor();
                m_bShowEditorNo = false;
            }
        }

        private void tableView_Check_ShownEditor(object sender, EditorEventArgs e)
        {
            // Deferred so the editor has its value before everything is selected, letting typing
            // replace the whole cell.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        private void tableView_Check_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // The row view holds the pack sizes of the row being edited.
            DataRowView drv = (DataRowView)e.Row;

            // Box editing is refused when the product has no box pack size; IsTabStopColumn skips
            // the column for the same reason.
            if (e.Column == colc_box_qty)
            {
                if (drv["packqty"] == DBNull.Value || (int)drv["packqty"] == 0)
                {
                    e.Cancel = true;
                }
            }
            else if (e.Column == colc_bowl_qty)
            {
                // Bowl editing is refused the same way when there is no bowl pack size.
                if (drv["bowlpackqty"] == DBNull.Value || (int)drv["bowlpackqty"] == 0)
                {
                    e.Cancel = true;
                }
            }
        }

        bool IsDate(string date)
        {
            DateTime dtResult;
            // Parsed with the current culture's rules.
            if (DateTime.TryParse(date, out dtResult))
            {
                return true;
            }
            return false;
        }
        #endregion

        #region < 피킹 삭제 >
        private void btnCheckDel_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is loaded, so there is nothing to delete.
            if (m_dtTable_Check == null)
            {
                return;
            }
            if (m_dtTable_Check.Rows.Count == 0)
            {
                return;
            }

            // A message appears only when at least one record was deleted; a cancelled or refused
            // delete stays silent.
            if (DeleteCheck(false) > 0)
            {
                // The float message is shown over this window for 1 second.
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
            }
        }

        /// <summary>
        /// 선택된 피킹 자료 삭제
        /// </summary>
        /// <param name="_isAllDelete">전체 삭제 여부</param>
        /// <returns>삭제 건수</returns>
        int DeleteCheck(bool _isAllDelete)
        {
            string strSql = string.Empty;
            int iDelCnt = 0;

            // Only the entry row is left, so there is nothing to delete.
            if (m_dtTable_Check.Rows.Count <= 1)
            {
                return iDelCnt;
            }

            bool bAutoSelected = false;
            // With no selection the focused row is selected and remembered, so it can be
            // unselected if the delete does not go ahead.
            if (!_isAllDelete)
            {
                // An explicit selection is used as it is.
                if (dataGrid1_Check.SelectedItems.Count == 0)
                {
                    dataGrid1_Check.SelectItem(tableView_Check.FocusedRowHandle);
                    bAutoSelected = true;
                }
            }
            else
            {
                // Full delete selects every row, including the entry row, which is removed from
                // the selection below.
                dataGrid1_Check.SelectAll();
                bAutoSelected = true;
            }

            // The row handle of the entry row, used to keep it out of the delete.
            int iLastRowHandle = dataGrid1_Check.GetRowHandleByListIndex(m_dtTable_Check.Rows.Count - 1);

            // A single selection gets two checks: the entry row, or an unsaved row with a negative
            // key.
            if (dataGrid1_Check.SelectedItems.Count == 1)
            {
                // Only the entry row selected: an information message, and no delete.
                if (dataGrid1_Check.GetSelectedRowHandles()[0] == iLastRowHandle)
                {
                    MsgBox.ShowInformation(Properties.Resources.MSG_DEL_LAST_ROW, "");
                    if (bAutoSelected)
                    {
                        dataGrid1_Check.UnselectAll();
                    }
                    // The auto-selection is undone before returning.
                    return 0;
                }

                // A negative key marks a row that exists only in memory. It is dropped locally
                // with no confirmation.
                int iKey = (int)(dataGrid1_Check.SelectedItems[0] as DataRowView)[m_dbCheckMst.KeyField];
                // A negative key marks a row not yet stored, which is dropped locally without
                // asking.
                if (iKey < 0)
                {
                    GVar.Db.DataRowDelete(m_dtTable_Check, iKey);
                    return 0;
                }
            }

            // The entry row is unselected, so the confirmation count covers only records.
            dataGrid1_Check.UnselectItem(iLastRowHandle);

            string sTitle, sMsg;
            // The prompt text depends on partial or full delete; both state that shipped records
            // are not deleted.
            if (!_isAllDelete)
            {
                sTitle = Properties.Resources.Str02600;
                sMsg = string.Format(Properties.Resources.Str04025 + "\n\n※출고완료된 자료는 삭제가 되지 않습니다.", Properties.Resources.MSG_DEL_YN, dataGrid1_Check.SelectedItems.Count);
            }
            else
            {
                sTitle = Properties.Resources.Str00003 + "\n\n※출고완료된 자료는 삭제가 되지 않습니다.";
                sMsg = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }

            // Declining undoes an automatic selection and deletes nothing.
            if (MsgBox.ShowYesNo(sMsg, sTitle, false) == MessageBoxResult.No)
            {
                if (bAutoSelected)
                {
                    dataGrid1_Check.UnselectAll();
                }
                return 0;
            }

            // Sized for all selected rows; only the first iKeyCnt entries are filled.
            string[] arrKeys = new string[dataGrid1_Check.SelectedItems.Count];
            int iKeyCnt = 0;
            foreach (DataRowView drv in dataGrid1_Check.SelectedItems)
            {
                // Rows with check_state 3 are left out, matching the prompt's note about shipped
                // records.
                if (int.Parse(drv.Row["check_state"].ToString()) != 3)
                {
                    arrKeys[iKeyCnt] = drv[m_dbCheckMst.KeyField].ToString();
                    iKeyCnt++;
                }
            }

            // All selected rows were state 3, so nothing is deleted.
            if (iKeyCnt == 0)
            {
                return 0;
            }

            // Each record is handled fully, in selection order, before the next one starts.
            for (int i = 0; i < iKeyCnt; i++)
            {
                // The link to the order line and to the stock move is read before the delete,
                // because afterwards the row can no longer be fetched.
                strSql = "SELECT a.ord_midx, a.ord_seq, a.qty, a.nidx_move FROM sale_ord_out AS a WHERE a.midx = " + arrKeys[i].ToString();
                DataTable dtOut = GVar.Db.GetDataTable(strSql, true, false);

                // A failed delete stops here; records deleted before it stay deleted and are
                // counted.
                if (!m_dbCheckMst.DeleteRow(arrKeys[i], false))
                {
                    return iDelCnt;
                }

                // The cleanup runs only when the record's links were read before the delete.
                if (dtOut != null && dtOut.Rows.Count > 0)
                {
                    // First the order line goes back to check_state 0, then the stock move is
                    // reversed.
                    UpdateSaleOrdCheck(dtOut.Rows[0]);
                    // Reversal needs nidx_move; a record without a move skips it.
                    DelSyncStockMove(dtOut.Rows[0]);
                }

                // The record is also removed from the in-memory picking table.
                GVar.Db.DataRowDelete(m_dtTable_Check, arrKeys[i]);
                iDelCnt++;
            }

            // Returns the number of records deleted, which decides whether the caller shows a
            // message.
            return iDelCnt;
        }

        /// <summary>
        /// 삭제된 피킹 자료의 주문 상세 피킹 상태 원복
        /// </summary>
        /// <param name="_nRow">삭제된 피킹 자료</param>
        void UpdateSaleOrdCheck(DataRow _nRow)
        {
            string sOrdMidx = string.Empty;
            string sOrdSeq = string.Empty;

            // An unlinked record, with empty ord_midx or ord_seq, has no order line to reset.
            sOrdMidx = _nRow["ord_midx"].ToString();
            sOrdSeq = _nRow["ord_seq"].ToString();

            // Both link values are needed to find the order line.
            if (sOrdMidx != string.Empty && sOrdSeq != string.Empty)
            {
                string strSql = string.Empty;
                DataTable dt = null;

                strSql = "SELECT a.midx, a.seq ";
                strSql += " FROM sale_ord_d AS a ";
                strSql = strSql + " WHERE a.midx = " + sOrdMidx;
                strSql = strSql + " AND a.seq = " + sOrdSeq;

                // The order line must still exist before its state is reset.
                dt = GVar.Db.GetDataTable(strSql, true, false);
                if (dt == null)
                {
                    return;
                }

                if (dt.Rows.Count > 0)
                {
                    DataRow drOrd = dt.Rows[0];
                    // Order-row mode with cancel set writes check_state 0 to that line.
                    if (UpdateCheckRow(drOrd, true, 0, true))
                    {
                        // The matching in-memory order lines are reset too, so scanning accepts
                        // the line again without a reload.
                        DataRow[] drs = m_dtTable.Select(" midx = " + drOrd["midx"].ToString() + " AND seq = " + drOrd["seq"].ToString());
                        if (drs.Length != 0)
                        {
                            for (int i = 0; i < drs.Length; i++)
                            {
                                // The reset is accepted at once, so the row is not left marked as
                                // modified.
                                drs[i]["check_state"] = 0;
                                drs[i].AcceptChanges();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 삭제된 피킹 자료의 재고 이동 삭제 및 재고 원복
        /// </summary>
        /// <param name="_nRow">삭제된 피킹 자료</param>
        void DelSyncStockMove(DataRow _nRow)
        {
            string sMoveKey = string.Empty;

            // Empty when the record had no move, for example when both locations were the same or
            // the move failed.
            sMoveKey = _nRow["nidx_move"].ToString();

            // Without a move key there is nothing to reverse.
            if (sMoveKey != string.Empty)
            {
                string strSql = string.Empty;
                DataTable dt = null;

                strSql = "SELECT * FROM stock_move AS a ";
                strSql = strSql + " WHERE a.nidx = " + sMoveKey;

                // The move row is read before its delete, because its values drive the stock
                // reversal.
                dt = GVar.Db.GetDataTable(strSql, true, false);
                if (dt == null)
                {
                    return;
                }

                // Stock is reversed only when the move row existed and was deleted.
                if (dt.Rows.Count > 0 && new StockMoveTable(GVar.Db).DeleteRow(sMoveKey, false))
                {
                    // Quantity, product and both locations come from the deleted move row.
                    double dQty = double.Parse(dt.Rows[0]["qty"].ToString());
                    int iPcode = int.Parse(dt.Rows[0]["pcode"].ToString());
                    int iScode_o = int.Parse(dt.Rows[0]["scode_o"].ToString());
                    int iScode_i = int.Parse(dt.Rows[0]["scode_i"].ToString());
                    int iOcode_o = int.Parse(dt.Rows[0]["ocode_o"].ToString());
                    int iOcode_i = int.Parse(dt.Rows[0]["ocode_i"].ToString());
                    int iRcode_o = int.Parse(dt.Rows[0]["rcode_o"].ToString());
                    int iRcode_i = int.Parse(dt.Rows[0]["rcode_i"].ToString());

                    // With serial management on, the move's serial and date records are removed as
                    // well.
                    if (GVar.ConfigDB.AddonSerialManager)
                    {
                        // The move key, product and both office and warehouse pairs identify the
                        // records to remove.
                        SerialAndDate.Utill.StockMoveDel(int.Parse(sMoveKey), iPcode, iOcode_i, iScode_i, iOcode_o, iScode_o);
                    }

                    if (GVar.ConfigDB.AddonStockraising)
                    {
                        string strRaisingSql = "";
                        strRaisingSql = "SELECT sd.midx, sd.seq, sd.qnt FROM stock_raising_d AS sd ";
                        strRaisingSql += " WHERE";
                        // Raising details are tied to the move by slip_type. 6 holds the outgoing
                        // side and is removed with a negated quantity; 20 holds the incoming side
                        // and keeps its sign.
                        strRaisingSql += string.Format(" sd.slip_midx = {0} AND sd.slip_seq = {1} AND sd.slip_type = {2}", int.Parse(sMoveKey), 0, 6);

                        // Outgoing-side raising details of this move, with slip_seq 0.
                        DataTable dtRaisingOut = GVar.Db.GetDataTable(strRaisingSql, true, false);
                        if (dtRaisingOut.Rows.Count > 0)
                        {
                            foreach (DataRow drRaising in dtRaisingOut.Rows)
                            {
                                StockRasingUtill.DeleteDetail(GMod.ConvertToInt(drRaising["midx"]), GMod.ConvertToInt(drRaising["seq"]), GMod.ConvertToDouble(drRaising["qnt"]) * -1);
                            }
                        }

                        strRaisingSql = "";
                        strRaisingSql = "SELECT sd.midx, sd.seq, sd.qnt FROM stock_raising_d AS sd ";
                        strRaisingSql += " WHERE";
                        // Incoming-side details use slip_type 20 with the same move key and
                        // slip_seq 0.
                        strRaisingSql += string.Format(" sd.slip_midx = {0} AND sd.slip_seq = {1} AND sd.slip_type = {2}", int.Parse(sMoveKey), 0, 20);

                        DataTable dtRaisingIn = GVar.Db.GetDataTable(strRaisingSql, true, false);
                        if (dtRaisingIn.Rows.Count > 0)
                        {
                            foreach (DataRow drRaising in dtRaisingIn.Rows)
                            {
                                // The incoming side's quantity is passed unchanged.
                                StockRasingUtill.DeleteDetail(GMod.ConvertToInt(drRaising["midx"]), GMod.ConvertToInt(drRaising["seq"]), GMod.ConvertToDouble(drRaising["qnt"]));
                            }
                        }
                    }

                    // Reversal: for qty 6 the staging location loses 6 and the source location
                    // below gets 6 back.
                    StockCurrentTable.UpdateQty(GVar.Db, iPcode, dQty * -1, iScode_i, iOcode_i, false, false, iRcode_i, -1, -1);
                    // The source location gets the quantity back, with its rack taken from the
                    // move.
                    StockCurrentTable.UpdateQty(GVar.Db, iPcode, dQty, iScode_o, iOcode_o, false, false, iRcode_o, -1, -1);
                }
            }
        }
        #endregion

        #region < 피킹 완료 처리 >
        private void btnCheckAll_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is loaded, so there is nothing to confirm.
            if (m_dtTable_Check == null)
            {
                return;
            }
            if (m_dtTable_Check.Rows.Count == 0)
            {
                return;
            }

            // The order grid is reloaded only when at least one record was confirmed.
            if (CheckAll(false) > 0)
            {
                MjWpfForms.FloatMsg.Show("자료가 피킹완료되었습니다.", this, false, 1000);
                // Reloading also resets every scan count to 0.
                RefreshSheet_Ord();
            }
        }

        /// <summary>
        /// 선택된 피킹 자료를 피킹 완료 처리
        /// </summary>
        /// <param name="_isAllCheck">전체 처리 여부</param>
        /// <returns>처리 건수</returns>
        int CheckAll(bool _isAllCheck)
        {
            double dTargetCnt = 0;
            int iCheckCnt = 0;

            // Only the entry row is left, so there is nothing to confirm.
            if (m_dtTable_Check.Rows.Count <= 1)
            {
                return iCheckCnt;
            }

            bool bAutoSelected = false;
            // Selection handling matches DeleteCheck: the focused row is used when nothing is
            // selected.
            if (!_isAllCheck)
            {
                if (dataGrid1_Check.SelectedItems.Count == 0)
                {
                    dataGrid1_Check.SelectItem(tableView_Check.FocusedRowHandle);
                    bAutoSelected = true;
                }
            }
            else
            {
                dataGrid1_Check.SelectAll();
                bAutoSelected = true;
            }

            // The row handle of the entry row, kept out of the confirmation.
            int iLastRowHandle = dataGrid1_Check.GetRowHandleByListIndex(m_dtTable_Check.Rows.Count - 1);

            // A selection made up only of the blank row means there is nothing to confirm.
            if (dataGrid1_Check.SelectedItems.Count == 1 && dataGrid1_Check.GetSelectedRowHandles()[0] == iLastRowHandle)
            {
                if (bAutoSelected)
                {
                    dataGrid1_Check.UnselectAll();
                }
                return 0;
            }

            // The entry row is unselected before the rows are counted.
            dataGrid1_Check.UnselectItem(iLastRowHandle);

            // Only records still at state 0 are counted as targets.
            foreach (object item in dataGrid1_Check.SelectedItems)
            {
                if (((DataRowView)item).Row["check_state"].ToString() == "0")
                {
                    dTargetCnt++;
                }
            }

            // With no state-0 rows there is nothing to confirm and no prompt.
            if (dTargetCnt == 0)
            {
                return iCheckCnt;
            }

            string sTitle, sMsg;
            if (!_isAllCheck)
            {
                sTitle = Properties.Resources.Str08422;
                // The prompt counts all selected rows, including those already confirmed.
                sMsg = string.Format(Properties.Resources.Str04025, "선택된 자료를 정말로 [피킹처리] 하시겠습니까?", dataGrid1_Check.SelectedItems.Count);
            }
            else
            {
                sTitle = Properties.Resources.Str08424;
                sMsg = string.Format("{0}", "전체 내역을 정말로 [피킹처리] 하시겠습니까?");
            }

            // Declining undoes an automatic selection.
            if (MsgBox.ShowYesNo(sMsg, sTitle, false) == MessageBoxResult.No)
            {
                if (bAutoSelected)
                {
                    dataGrid1_Check.UnselectAll();
                }
                return 0;
            }

            // The progress dialog runs over the state-0 targets only.
            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();
            progress.Show(Owner, "일괄피킹처리중...", dTargetCnt);

            // Rows are re-tested, because only state-0 records are confirmed.
            foreach (object item in dataGrid1_Check.SelectedItems)
            {
                DataRow drCheck = ((DataRowView)item).Row;
                if (drCheck["check_state"].ToString() == "0")
                {
                    // Progress advances before each attempt, so failures still count toward the
                    // maximum.
                    progress.Increase();
                    // Only successes are counted in the returned number.
                    if (CheckAllDet(drCheck))
                    {
                        iCheckCnt++;
                    }
                }
            }

            progress.Close();

            // Returns the number of records confirmed, which decides whether the caller refreshes.
            return iCheckCnt;
        }

        /// <summary>
        /// 피킹 자료 한 건의 재고 이동 및 피킹 상태 처리
        /// </summary>
        /// <param name="_nRow">피킹 자료 행</param>
        /// <returns>처리 결과</returns>
        bool CheckAllDet(DataRow _nRow)
        {
            int iMoveKey = -1;

            // The casts expect these columns to be typed int and double; other types throw. A
            // failed move leaves the row at state 0.
            iMoveKey = InsertStockMove((int)_nRow["midx"], (double)_nRow["qty"], (double)_nRow["box_qty"], (double)_nRow["pce_qty"], (double)_nRow["bowl_qty"]);
            // A failed move leaves the record at state 0 and not counted.
            if (iMoveKey == -1)
            {
                return false;
            }

            // 0 means identical locations and no move, so no key is stored.
            if (iMoveKey != 0)
            {
                UpdateOutMoveKey((int)_nRow["midx"], iMoveKey);
            }

            // The in-memory state is set first so the grid shows the record as locked.
            _nRow["check_state"] = 1;
            // The database state is written to match.
            UpdateOutState((int)_nRow["midx"], 1);
            // Order-line mode is off, so ord_midx/ord_seq of the picking row select the order
            // line.
            UpdateCheckRow(_nRow, false, (int)_nRow["midx"], false);

            return true;
        }

        /// <summary>
        /// 발주 상세에 피킹 코드가 사용되었는지 확인
        /// </summary>
        /// <param name="_iCheckCode">피킹 코드</param>
        bool GetBuyOrdCheckYn(int _iCheckCode)
        {
            string strSql = string.Empty;

            // Counts purchase order lines whose check_code equals the given code.
            strSql = "SELECT COUNT(*) AS cnt FROM buy_ord_d AS a WHERE a.check_code = " + _iCheckCode.ToString();

            // ExecuteScalar's result is parsed as an int; any count above 0 gives true.
            if (int.Parse(GVar.Db.ExecuteScalar(strSql, false)) > 0)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region < 피킹 추가 자료의 주문 생성 >
        /// <summary>
        /// 피킹에서 추가된 자료로 주문 마스터/상세를 만든다.
        /// </summary>
        /// <param name="_nRow">피킹 자료 행</param>
        /// <param name="_bNewOrdYn">새 주문 마스터 생성 여부</param>
        bool TransOrdMain(DataRow _nRow, bool _bNewOrdYn)
        {
            int iMidx = -1;

            // A new order: master first, then a detail line under it.
            if (_bNewOrdYn)
            {
                DataRow dtRowMst = null;
                // The master table object is built for sale mode.
                TableBase dbMst = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
                DataTable dtSourceMst = GVar.Db.GetEmptyDataTable(dbMst.TableName);
                dtRowMst = dbMst.GetNewRow(dtSourceMst);

                // -1 means the master failed validation or insert, and no detail is made.
                iMidx = ExportToOrdMaster(dbMst, dtRowMst, _nRow);
                if (iMidx == -1)
                {
                    return false;
                }

                TableBase dbDet = null;
                DataTable dtSourceDet = null;
                // The detail table object is built for sale mode with the BASIC make type.
                dbDet = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);
                dtSourceDet = GVar.Db.GetEmptyDataTable(dbDet.TableName);
                DataRow dtRowDet = dbDet.GetNewRow(dtSourceDet);

                // The new master row goes with the detail insert, as InsertRow requires.
                if (!ExportToOrdDetail(dtRowDet, dtRowMst, _nRow, iMidx, dbDet))
                {
                    return false;
                }

                // The picking record is linked to the new order line.
                UpdateSyncOrd(_nRow, dtRowDet);
            }
            else
            {
                // The loaded order's key comes from its first line.
                iMidx = (int)m_dtTable.Rows[0]["midx"];
                if (iMidx == -1)
                {
                    return false;
                }

                TableBase dbDet = null;
                DataTable dtSourceDet = null;
                dbDet = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);
                dtSourceDet = GVar.Db.GetEmptyDataTable(dbDet.TableName);
                DataRow dtRowDet = dbDet.GetNewRow(dtSourceDet);

                // The first loaded order line is passed where the master row goes, since it
                // carries the master's columns from the join.
                if (!ExportToOrdDetail(dtRowDet, m_dtTable.Rows[0], _nRow, iMidx, dbDet))
                {
                    return false;
                }

                UpdateSyncOrd(_nRow, dtRowDet);
            }

            return true;
        }

        /// <summary>
        /// 주문 마스터 입력
        /// </summary>
        /// <returns>주문 마스터 키, 실패시 -1</returns>
        int ExportToOrdMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _nRow)
        {
            // Order and delivery dates both take the picking record's outbound date.
            _dtRowMst["orddate"] = _nRow["outdate"];
            _dtRowMst["deliverydate"] = _nRow["outdate"];
            // route and input_type are fixed at 0 for orders created here.
            _dtRowMst["route"] = 0;
            _dtRowMst["ccode"] = _nRow["ccode"];
            _dtRowMst["ocode"] = _nRow["ocode"];
            _dtRowMst["input_type"] = 0;
            // The remark marks the order as made from a picking record.
            _dtRowMst["remarks"] = "피킹추가 주문자료";
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // Validation failure returns -1 to TransOrdMain.
            if (_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst) == false)
            {
                return -1;
            }

            // true makes InsertRow fill the new midx into the row.
            if (_dbMst.InsertRow(_dtRowMst, true) == false)
            {
                return -1;
            }

            // The new key, read back from the row.
            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// 주문 상세 입력
        /// </summary>
        /// <returns>처리 결과</returns>
        bool ExportToOrdDetail(DataRow _dtRowOrdDet, DataRow _dtRowOrdMst, DataRow _nRow, int _iMidx, TableBase _dbOrdDet)
        {
            double dTotAmt, dSupAmt, dVat, dPrice, dDc;
            double dBox_qty = 0;
            double dBowl_qty = 0;
            double dPce_qty = 0;
            double dQty = 0;
            int iPackQty = 0;
            int iBowlPackQty = 0;

            // The quantity must be a boxed double.
            dQty = (double)_nRow["qty"];

            // The product's prices for the record's office; the first three are passed to the
            // customer price lookup.
            double[] arrPrices = ProductTable.GetAllPrices(GVar.Db, int.Parse(_nRow["pcode"].ToString()), int.Parse(_nRow["ocode"].ToString()));

            // Customer price in sale mode on the outbound date, using the customer's sale price
            // number.
            dPrice = FnPrice.GetCustPrice(GVar.Db, int.Parse(_nRow["pcode"].ToString()), int.Parse(_nRow["ccode"].ToString()), BizMode.SALE,
                int.Parse(_nRow["ocode"].ToString()), (DateTime)_nRow["outdate"], (int)_nRow["sale_price_no"],
                arrPrices[0], arrPrices[1], arrPrices[2], false, false, false);
            // No discount is applied to these lines.
            dDc = 0;
            // Total is qty × price, for example 3 × 1200 = 3600.
            dTotAmt = dQty * dPrice;

            // Pack sizes are parsed from text, so they must hold integers.
            iPackQty = int.Parse(_nRow["packqty"].ToString());
            iBowlPackQty = int.Parse(_nRow["bowlpackqty"].ToString());

            // The unit split follows bowl use, as in CellValueChanged.
            if (GVar.IsBowlUse)
            {
                GMod.CalculateQtyToBox(dQty, iPackQty, iBowlPackQty, out dBox_qty, out dBowl_qty, out dPce_qty);
            }
            else
            {
                GMod.CalculateQtyToBox(dQty, iPackQty, out dBox_qty, out dPce_qty);
            }

            // The product's tax flag picks the tax type.
            TaxType taxType = (TaxType)Convert.ToSByte(_nRow["tax_yn"]);
            TaxCalculateType taxCalcType = (TaxCalculateType)Convert.ToInt32(_nRow["vattype"]);
            // The total is split into unit price, supply amount and VAT; dPrice is replaced by the
            // price this returns.
            FnPrice.GetPriceAmtVatByTotal(dTotAmt, dQty, taxType, taxCalcType, out dPrice, out dSupAmt, out dVat);

            // The detail line goes under the given master key.
            _dtRowOrdDet["midx"] = _iMidx;
            _dtRowOrdDet["pcode"] = _nRow["pcode"];
            _dtRowOrdDet["pname"] = _nRow["pname"];
            _dtRowOrdDet["pnorm"] = _nRow["pnorm"];
            _dtRowOrdDet["qty"] = dQty;
            // The stored price is the one returned by the VAT split.
            _dtRowOrdDet["price"] = dPrice;
            _dtRowOrdDet["sup_amt"] = dSupAmt;
            _dtRowOrdDet["vat"] = dVat;
            _dtRowOrdDet["dc"] = dDc;
            _dtRowOrdDet["tot_amt"] = dTotAmt;
            // The product's tax flag is stored as the line's tax type.
            _dtRowOrdDet["tax_type"] = _nRow["tax_yn"];
            _dtRowOrdDet["box_qty"] = dBox_qty;
            _dtRowOrdDet["bowl_qty"] = dBowl_qty;
            _dtRowOrdDet["pce_qty"] = dPce_qty;
            _dtRowOrdDet["remarks"] = "피킹추가 주문자료";
            _dtRowOrdDet["input_type"] = DataInputPath.BASIC;
            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;

            if (_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet) == false)
            {
                return false;
            }

            // Inserted together with its master row; the two flags are passed to the table class
            // unchanged.
            if (_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true, false) == false)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region < 콤보박스 이벤트 >
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the first fill, which is skipped so SetInfo's own
            // cascade is not run twice.
            if (e.RemovedItems.Count == 0)
            {
                // Skipped on the first fill, which SetInfo cascades itself.
                return;
            }

            // The office value is unboxed as int, so it must be set.
            int iOcode = (int)cmbOffice.SelectedValue;
            // Only the source warehouse list is refilled here.
            FillComboBoxUtil.Fill(cmbStoreHouses,
                StoreHousesTable.GetFillComboBoxData(iOcode, ""),
                FillComboBoxUtil.TopItemType.NONE, null);
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // A cleared warehouse selection leaves the rack list as it was.
            if (cmbStoreHouses.SelectedValue != null)
            {
                // The rack list follows the newly chosen source warehouse.
                int iScode = int.Parse(cmbStoreHouses.SelectedValue.ToString());
                FillComboBoxUtil.Fill(cmbRack,
                    WmsRackTable.GetFillComboBoxData(iScode, ""),
                    FillComboBoxUtil.TopItemType.NONE, null);
            }
        }

        private void cmbOffice_In_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Changing the staging office refills the staging warehouses from that office,
            // replacing the source office's list SetInfo loaded.
            int iOcode = (int)cmbOffice_In.SelectedValue;
            FillComboBoxUtil.Fill(cmbStoreHouses_In,
                StoreHousesTable.GetFillComboBoxData(iOcode, ""),
                FillComboBoxUtil.TopItemType.NONE, null);
        }
        #endregion

        #endregion
    }
}
