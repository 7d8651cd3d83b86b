/*
 * Searches production-order lines, tracks each line through its manufacturing process steps, and
 * turns a line whose last step is finished into a production record. Refresh_MakeOrdMain fills the
 * main grid from makeord_m/makeord_d. Focusing a row stores it in m_RowMst and loads two dependent
 * grids: the recorded steps (makeordlist_m) in dataGrid_Pm and the extra components
 * (makeordlist_d) in dataGrid_Pd. Each of these grids ends with a pending Added row that is saved
 * when the user edits it or presses its cell button. Finishing the step whose next name is "생산처리"
 * calls MakeListOut, which writes makelist_m and makelist_d and locks the line's components. The
 * batch buttons advance or cancel one step for every selected main row.
 */
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class MakeOrdResultManageUC : MdiChildCommon
    {
        /// <summary>
        /// Passed to GVar.Auth.CheckAuth in Window_ContentRendered; no shown code assigns it, so
        /// the check runs with an empty title.
        /// </summary>
        private string m_Title_Name = string.Empty;

        /// <summary>
        /// Data object for makeordlist_m, the recorded process steps of one order line; its insert,
        /// update, validation and delete calls back the Pm grid.
        /// </summary>
        private MakeOrdListMstTable m_dbObject_Main = null;
        /// <summary>
        /// Data object for makeordlist_d, the extra components of an order line, used by the Pd
        /// grid and by InsetComponent.
        /// </summary>
        private MakeOrdListDetTable m_dbObject_Det = null;
        /// <summary>
        /// Search result bound to dataGrid_Main, keyed on (midx, seq), so one row is one order-line
        /// detail and not one order header.
        /// </summary>
        private DataTable m_MainTable = null;
        /// <summary>
        /// Main-grid row last focused by the user. NextMftName, AddNewRow_NextMft, CellButtonClick
        /// and the batch refreshes all read it, so a main row must have been focused before the Pm
        /// grid can act.
        /// </summary>
        private DataRow m_RowMst = null;
        /// <summary>
        /// Steps of the focused line with the computed next and lastyn columns, keyed on wseq;
        /// TotalNextMft_Det clones its schema, so it must have been loaded once.
        /// </summary>
        private DataTable m_MakeOrdList_M_Table = null;
        /// <summary>
        /// Components of the focused line, keyed on pcode, always ending with a blank entry row
        /// added by AddNewRow_Pd.
        /// </summary>
        private DataTable m_MakeOrdList_D_Table = null;

        /// <summary>
        /// Rows chosen in the product finder during name validation. The CellValueChanged handler
        /// reads it later to insert the second and later chosen products into the following grid
        /// rows.
        /// </summary>
        private DataTable m_prodFindedTable = null;

        /// <summary>
        /// Set by the name validator when a product is picked for a row that already has one, so
        /// the CellValueChanged handler still saves it when the displayed name text did not change;
        /// the handler clears it.
        /// </summary>
        private bool m_bForceCellValueChanged = false;
        private bool m_bFirstGridFocus = false;
        /// <summary>
        /// Per-user form settings, holding the saved combo choices, the splitter width and the row
        /// height; m_cfgGrid is looked up from this form's ID.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;

        private bool m_bSetUseYn = false;
        private bool m_bBoxUseYn = false;

        /// <summary>
        /// Chooses which makemode rows are queried, which job paths AddComponent reads, and the
        /// panel background colour.
        /// </summary>
        private BomMode m_BomMode;

        /// <summary>
        /// True once a makelist_m record references the focused line. While it holds, edits and
        /// deletes in the component grid are refused and reverted.
        /// </summary>
        private bool m_isReadOnly_MakeDetYn = false;

        /// <summary>
        /// Builds the data objects and loads the stored settings before Window_Loaded runs, because
        /// LoadedCommon and the grid setup both need m_cfgForm and m_cfgGrid.
        /// </summary>
        public MakeOrdResultManageUC(BomMode _bomMode)
        {
            this.InitializeComponent();

            this.m_BomMode = _bomMode;

            this.m_dbObject_Main = new MakeOrdListMstTable(GVar.Db);
            this.m_dbObject_Det = new MakeOrdListDetTable(GVar.Db);

            // The form settings are keyed by the runtime type name, so every instance of this
            // control shares one stored configuration.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            SetBomModeChange();
            m_isReadOnly_MakeDetYn = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // LoadedCommon takes the form settings; when it fails the control closes before any
            // combo or grid is filled.
            if (LoadedCommon(m_cfgForm) == false) // 라이센스 체크 및 인증 체크
            {
                Close();
                return;
            }

            m_bSetUseYn = GVar.ConfigDB.AddonProductSet;
            m_bBoxUseYn = GVar.ConfigDB.AddonBoxManage2;
                
            // ComboBox 초기화
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // The office list is filled with the login user's office preselected; only the
                // second argument to OfficesTable.GetFillComboBoxData differs between the two
                // branches.
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            
            // Two PC-level flags pick one of three product finders; the same choice is repeated in
            // GridColumn_name_Validate so that the filter box and the grid cell open the same
            // window.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                ProductDalvazoFindWindow.Params parms1 = new ProductDalvazoFindWindow.Params("");
                parms1.IsAllowMultiSelect = true;
                parms1.IsMultiQtyView = false;
                this.fbProduct.Parms = parms1;
            }
            else
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
                {
                    ProductFindWindow.Params parms1 = new ProductFindWindow.Params("");
                    parms1.IsAllowMultiSelect = true;
                    parms1.IsMultiQtyView = false;
                    this.fbProduct.Parms = parms1;
                }
                else
                {
                    ProductInformalFindWindow.Params parms2 = new ProductInformalFindWindow.Params("");
                    parms2.IsAllowMultiSelect = true;
                    parms2.IsMultiQtyView = false;
                    this.fbProduct.Parms = parms2;
                }
            }
            
            // Moves the start date back to day 1 of its month. Example: the 17th gives AddDays(1 -
            // 17), which lands on the 1st.
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            // Moves the end date to the last day of its month. Example: March 17 goes to April 17,
            // then back 17 days to March 31. For January 31, AddMonths gives February 28 (29 in a
            // leap year), and subtracting that day count returns to January 31.
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1).AddDays(-dtpDate.SelectedDate2.AddMonths(1).Day);

            // Both filters restore their last saved value, with "-1" when nothing has been saved;
            // their SelectionChanged handlers ignore this first fill because it removes no item.
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProductCategory", "-1"));
            FillComboBoxUtil.Fill(cmbMftType, MakeFtMstTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbMftType", "-1"));         

            // Spread 초기화
            InitSpread_Main();
        }

        /// <summary>
        /// Styles the three grids, then restores the product panel width and the step-row height
        /// that Window_Closing saved.
        /// </summary>
        private void InitSpread_Main()
        {
            InitSpread_MakeOrdMain();
            InitSpread_Pm();
            InitSpread_Pd();


            GridLengthConverter gridLengthConverter = new GridLengthConverter();
            // A stored value of "-1" means no width has been saved yet, so the panel sizes to its
            // content.
            if (m_cfgForm.GetValue("cdf_Prod", "-1") == "-1")
            {
                this.cdf_Prod.Width = GridLength.Auto;
            }
            else
            {
                // The stored text is the GridLength.ToString output written in Window_Closing, so
                // GridLengthConverter parses it back into the same pixel, star or Auto length.
                this.cdf_Prod.Width = (GridLength)gridLengthConverter.ConvertFromString(m_cfgForm.GetValue("cdf_Prod", "0").ToString());
            }

            // When nothing is stored, the row height defaults to 200.
            this.rowjob.Height = (GridLength)gridLengthConverter.ConvertFromString(m_cfgForm.GetValue("rowjob", "200").ToString());
        }

        private void InitSpread_MakeOrdMain()
        {
            this.dataGrid_Main.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.None);
        }

        private void InitSpread_Pm()
        {
            this.dataGrid_Pm.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.None);

            // Quantity and bad quantity show the number of decimals set in the database option
            // OptQtyDecNum; the same setting is applied to the component quantity.
            this.dataGrid_Pm.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
            this.dataGrid_Pm.SetColumnTypeNumber("badqty", GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
        }

        private void InitSpread_Pd()
        {
            this.dataGrid_Pd.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.None);
            this.dataGrid_Pd.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
        }

        /// <summary>
        /// Closes the control once it has rendered if the user has neither view nor use permission
        /// for m_Title_Name.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 사용권한(보기 또는 사용)이 없는 경우는 Close..
            if (GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.VIEW_OR_USE) == false)
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// Persists the three grid layouts, the panel width and the row height so that
        /// InitSpread_Main can restore them next time.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);

            this.dataGrid_Main.MjSaveLayout();
            this.dataGrid_Pm.MjSaveLayout();
            this.dataGrid_Pd.MjSaveLayout();

            m_cfgForm.SetValue("cdf_Prod", cdf_Prod.Width.ToString());
            m_cfgForm.SetValue("rowjob", rowjob.Height.ToString());
        }

        /// <summary>
        /// Esc closes and F5 re-runs the search, both by pressing the real buttons and only when no
        /// modifier key is held, so Ctrl+F5 or Shift+Esc pass through.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:    // ESC key : Close
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:    // F5 key : Refresh
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
            }
        }

        #region MakeOrdMain

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Shows a wait cursor around the synchronous search.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;

            Refresh_MakeOrdMain();

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Rebuilds the main result from the filters. The step and component grids are cleared
        /// first because they belonged to the previously focused row; m_RowMst keeps its old value
        /// until another row is focused.
        /// </summary>
        private void Refresh_MakeOrdMain()
        {
            // Clearing the lock here means the component grid stays editable until a row is
            // focused and RefreshMftOrdDet recomputes it.
            m_isReadOnly_MakeDetYn = false;
            this.m_MakeOrdList_M_Table = null;
            this.m_MakeOrdList_D_Table = null;
            this.dataGrid_Pm.ItemsSource = null;
            this.dataGrid_Pd.ItemsSource = null;

            string sql = GetSqlSelect_MakeOrd();

            string cond = string.Empty;

            // The mode filter and the non-zero process filter are always added, so cond is never
            // empty when the WHERE clause is built.
            cond += " AND m.makemode = " + ((int)m_BomMode).ToString();
            cond += " AND d.mft_code <> 0";

            // Index 0 is the ALL item added by FillComboBoxUtil, so only a real office choice adds
            // a filter; the same rule holds for the process-type and category combos.
            if (cmbOffice.SelectedIndex > 0)
            {
                cond += string.Format(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            }

            // Both dates are compared as text in the form that dtpDate renders them.
            cond += string.Format(" AND m.dealdate BETWEEN '{0}' AND '{1}'", dtpDate.Text1, dtpDate.Text2);

            if (cmbMftType.SelectedIndex > 0)
            {
                cond += string.Format(" AND d.mft_code = {0}", cmbMftType.SelectedValue);
            }

            // A multi-selection from the finder takes priority over every other product filter;
            // the category filter only applies when neither a code nor a multi-selection is set.
            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                // A typed code filters by exact product; the code is parsed, so it must be numeric
                // whenever it is not empty.
                if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
                {
                    cond += " AND d.pcode = " + this.fbProduct.Code;
                }
                else
                {
                    if (this.fbProduct.Text != string.Empty)
                    {
                        // Quotes are doubled so the typed name stays inside the literal; no
                        // wildcards are added, so the match is exact unless the user types them.
                        cond += " AND p.name LIKE '" + this.fbProduct.Text.Replace("'", "''") + "'";
                    }

                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        // The category filter matches every category whose code2 starts with the
                        // chosen code, so a parent category also brings in all of its children.
                        cond += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
                    }
                }
            }
            else
            {
                // The multi-code text is appended directly after d.pcode with no operator of its
                // own, so the whole comparison comes from that text.
                cond += string.Format(" AND d.pcode  {0}", this.fbProduct.ResultMutiCode);
            }

            // Index 1 keeps lines that already have a production record, index 2 keeps those that
            // do not, and any other index keeps both.
            if(cmbMkListYn.SelectedIndex == 1)
            {
                cond += " AND mk.midx is not null";
            }
            else if (cmbMkListYn.SelectedIndex == 2)
            {
                cond += " AND mk.midx is null";
            }

            if (cond != string.Empty)
            {
                // Substring(4) removes the leading " AND". Example: cond " AND m.makemode = 0 AND
                // d.mft_code <> 0" becomes " WHERE m.makemode = 0 AND d.mft_code <> 0".
                sql += " WHERE" + cond.Substring(4);
            }

            sql += " ORDER BY d.midx, d.seq";

            if (m_MainTable != null)
            {
                m_MainTable.Dispose();
            }

            m_MainTable = GVar.Db.GetDataTable(sql, true, false);
            // The primary key (midx, seq) is what keeps one order line per grid row.
            GVar.Db.CreateTablePrimaryKey(m_MainTable, "midx", "seq");

            // The step names are filled in before the table is bound, so the grid never shows the
            // blank placeholder column.
            Add_SetMftName();

            dataGrid_Main.ItemsSource = m_MainTable;

            // An empty result still binds the table and only shows a floating notice.
            if (m_MainTable.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this);
            }

        }

        /// <summary>
        /// Builds the SELECT and FROM part of the search. For each line, mftkey is its highest
        /// recorded step number, or 1 when no step exists; makelistyn turns the presence of a
        /// makelist_m row into the label "미처리" or "처리완료". pre_mftname is an empty column that
        /// Add_SetMftName fills in.
        /// </summary>
        private string GetSqlSelect_MakeOrd()
        {
            string sql = string.Empty;

            sql =  "SELECT" +
                   " m.dealdate, p.code1, p.name AS pname, p.norm AS pnorm, mft.name AS mft_name," +
                   " d.mft_code, '' AS pre_mftname, d.midx, d.seq, d.pcode, d.qty," +
                   " IFNULL(d.ord_ccode, 0) AS ord_ccode," +
                   " IFNULL(c.comp_name, '') AS comp_name," +
                   " IFNULL(mord.wseq, 1) AS mftkey," +
                   " CASE WHEN IFNULL(mk.midx, -1) = -1 THEN '미처리' ELSE '처리완료' END AS makelistyn" +

                   " FROM (((((((makeord_m AS m" +
                   " INNER JOIN makeord_d AS d ON m.midx = d.midx)" +
                   " INNER JOIN product_m AS p ON d.pcode = p.code)" +
                   " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code)" +
                   " INNER JOIN mft_process_m AS mft ON d.mft_code = mft.code)" +
                   " LEFT JOIN customers AS c ON m.ccode = c.code)" +

                   " LEFT JOIN(" +
                   " SELECT a.midx, a.seq, MAX(a.wseq) AS wseq" +
                   " FROM makeordlist_m AS a" +
                   " GROUP BY a.midx, a.seq) AS mord ON(d.midx = mord.midx AND d.seq = mord.seq))" +
                   " LEFT JOIN makelist_m AS mk ON(d.midx = mk.makeord_midx AND d.seq = mk.makeord_seq))";


            return sql;
        }

        /// <summary>
        /// Fills pre_mftname and mftkey for every result row. All process-step names are read once
        /// into memory, and each row is then matched on (mft_code, mftkey). A row with no recorded
        /// steps gets a blank name and mftkey 0.
        /// </summary>
        private void Add_SetMftName()
        {
            string sql = string.Empty;

            DataTable dt = new DataTable();

            sql = " SELECT mft_code, code, name FROM mft_process_d";

            dt = GVar.Db.GetDataTable(sql, true, false);

            foreach (DataRow dr in m_MainTable.Rows)
            {
                // This runs one row-count query per result row to decide whether the line has any
                // recorded steps.
                if(GetMakeordListDataYn(int.Parse(dr["midx"].ToString()), int.Parse(dr["seq"].ToString())))
                {
                    // mftkey here still holds MAX(wseq) from the search, so the lookup finds the
                    // name of the latest recorded step.
                    DataRow[] dr_Named = dt.Select(" mft_code = " + dr["mft_code"].ToString() + " AND code = " + dr["mftkey"].ToString());

                    if(dr_Named.Length > 0)
                    {
                        dr["pre_mftname"] = dr_Named[0]["name"];
                        dr["mftkey"] = dr_Named[0]["code"];
                        // AcceptChanges keeps these filled-in values from marking the row as
                        // modified.
                        dr.AcceptChanges();
                    }
                }
                else
                {
                    dr["pre_mftname"] = "";
                    dr["mftkey"] = 0;
                    dr.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// True when at least one makeordlist_m step exists for the order line; the step grid and
        /// the name validator both use this as "has the process started".
        /// </summary>
        private bool GetMakeordListDataYn(int _iMidx, int _iSeq)
        {
            if (GVar.Db.GetRowCount("makeordlist_m", "midx = " + _iMidx.ToString() + " AND seq = " + _iSeq.ToString(), true) > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Saves the new category choice and re-runs the search. The first fill removes no item, so
        /// it is ignored and no search runs during loading.
        /// </summary>
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbProductCategory.Items.Count == 0)
            {
                return;
            }

            if (cmbProductCategory.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProductCategory", cmbProductCategory.SelectedValue.ToString());
            }
            else
            {
                // When the selection becomes null, the value already stored is written back
                // unchanged.
                m_cfgForm.SetValue("cmbProductCategory", m_cfgForm.GetValue("cmbProductCategory", "-1"));
            }

            this.btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Opens the category picker as a search; on OK the chosen sub-category code becomes the
        /// combo value and the search runs again.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow wnd = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            wnd.Owner = this.Owner;
            bool? dlgResult = wnd.ShowDialog();

            if (dlgResult == true)
            {
                cmbProductCategory.SelectedValue = wnd.Code2_Sub_Result;
                
                this.btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            }
        }
        #endregion

        #region MakeOrdDet
        // 상품코드 리턴
        private string GetRowKey_Prod(int _rowHandle)
        {
            // A negative handle is a DevExpress non-data row, which has no product code, so null
            // is returned; any other handle returns the code column of that Pd row.
            if (_rowHandle < 0)
                return null;

            return (dataGrid_Pd.GetRow(_rowHandle) as DataRowView).Row["code"].ToString();
        }
        #endregion

        /// <summary>
        /// Only JEONG and YEO change the panel background, to the sale and purchase colours; any
        /// other mode keeps the default.
        /// </summary>
        private void SetBomModeChange()
        {
            switch (this.m_BomMode)
            {
                case BomMode.JEONG:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
                    break;
                case BomMode.YEO:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
                    break;
            }
        }

        /// <summary>
        /// Focusing a main row records it in m_RowMst and reloads its steps and components. Changes
        /// without a routed event, and rows whose midx is blank, are ignored.
        /// </summary>
        private void dataGrid_Main_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (e.RoutedEvent == null)
            {
                return;
            }

            DataRowView dataRowView = e.NewItem as DataRowView;

            if (dataRowView != null)
            {
                if(dataRowView.Row["midx"].ToString() == "")
                {
                    return;
                }

                m_RowMst = dataRowView.Row;

                RefreshOrdListMain(dataRowView.Row);
            }
        }

        /// <summary>
        /// Only the process column counts as a tab stop in the main grid.
        /// </summary>
        private bool IsTabStopColumn_Main(string _fieldName)
        {
                if (_fieldName == "mft_code") // 공정명
                    return true;

            return false;
        }

        /// <summary>
        /// Deletes the whole makeord header by midx, then marks the grid row with midx 0 so
        /// DeleteDetail_Pm and others treat it as gone; returns false and leaves the row as it was
        /// when the delete fails.
        /// </summary>
        private bool DeleteDetail_Main(DataRow _dtRow)
        {
            if (m_dbObject_Main.DeleteRow(_dtRow["midx"].ToString(), true) == false)
                return false;

            _dtRow["midx"] = 0;
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// When the main grid gets focus with data loaded, the cell editor opens straight away.
        /// </summary>
        private void dataview_Main_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (m_MainTable != null && this.dataview_Main.ActiveEditor == null)
            {
                this.dataview_Main.ShowEditor();
            }
        }

        #region MakeOrdDet
        /// <summary>
        /// Loads the components of one order line into dataGrid_Pd, adds the blank entry row, and
        /// recomputes the read-only lock. It must run after any change that creates makelist_m, so
        /// that the lock follows.
        /// </summary>
        private void RefreshMftOrdDet(DataRow _nRow)
        {
            string sql = string.Empty;

            string midx = _nRow["midx"].ToString();
            string seq = _nRow["seq"].ToString();

            sql = "SELECT";
            sql += " a.midx, a.seq, a.pcode, a.qty,";
            sql += " b.code1, b.code2, b.name, b.norm,";
            sql += " a.data_created, a.data_creator, a.data_updated, a.data_updater";
            sql += " FROM makeordlist_d AS a";
            sql += " INNER JOIN product_m AS b ON a.pcode = b.code";
            sql += " WHERE";
            sql += " a.midx = " + midx;
            sql += " AND a.seq = " + seq;
            sql += " ORDER BY b.code1";

            if (m_MakeOrdList_D_Table != null)
            {
                m_MakeOrdList_D_Table.Dispose();
            }

            m_MakeOrdList_D_Table = GVar.Db.GetDataTable(sql, true, false);
            // pcode alone is the key because every row here shares the same midx and seq;
            // GVar.Db.DataRowDelete in DeleteDetail_Pd removes rows by this key.
            GVar.Db.CreateTablePrimaryKey(m_MakeOrdList_D_Table, "pcode");

            dataGrid_Pd.ItemsSource = m_MakeOrdList_D_Table;

            // The blank row is added after binding, so the grid always ends with an empty row
            // where the next product can be typed.
            AddNewRow_Pd(_nRow["midx"].ToString(), _nRow["seq"].ToString());

            // The lock is set after loading, so validation and CellValueChanged refuse edits once
            // a production record exists.
            m_isReadOnly_MakeDetYn = CheckMakeListYn(_nRow);
        }

        /// <summary>
        /// Creates the trailing blank entry row for a line. It is stamped with the line keys and
        /// the current user, while its product stays unset until a product is chosen.
        /// </summary>
        private DataRow AddNewRow_Pd(string _sMidx, string _sSeq)
        {
            DataRow dr = m_dbObject_Det.GetNewRow_Each(m_MakeOrdList_D_Table);

            dr["midx"] = _sMidx;
            dr["seq"] = _sSeq;
            dr["data_creator"] = GVar.LoginUser.UserCode;
            dr["data_updater"] = GVar.LoginUser.UserCode;

            return dr;
        }

        /// <summary>
        /// Runs when the product-name cell is committed. A refusal closes the editor and, if Enter
        /// was pressed, keeps focus on the same cell; otherwise the chosen product's data is
        /// written into the row.
        /// </summary>
        private void GridColumn_name_Validate(object sender, GridCellValidationEventArgs e)
        {
            var rowView = (DataRowView)e.Row;

            // A line that already has a production record cannot change its components.
            if (m_isReadOnly_MakeDetYn == true)
            {
                dataGrid_Pd.View.HideEditor();
                if (dataGrid_Pd.IsEnterKeyPressed == true)
                {
                    dataGrid_Pd.StayCurrentCell(e);
                }
                return;
            }

            // Components can only be added once at least one step is recorded for the line;
            // otherwise Str08288 is shown and the edit is refused.
            if (GetMakeordListDataYn((int)rowView["midx"], (int)rowView["seq"]) == false)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str08288, Properties.Resources.Str01055);
                dataGrid_Pd.View.HideEditor();
                if (dataGrid_Pd.IsEnterKeyPressed == true)
                {
                    dataGrid_Pd.StayCurrentCell(e);
                }

                return;
            }

            int nListIndex = dataGrid_Pd.GetListIndexByRowHandle(e.RowHandle);

            // A row with pcode above 0 already holds a product, so the finder allows only one
            // pick; the blank row (pcode 0) allows several, and they spread across new rows.
            bool isPrimaryKeyYn = (int)rowView["pcode"] > 0 ? true : false;
            string name = e.Value == null ? string.Empty : e.Value.ToString();

            // The typed name is the search text; new-product creation is turned off, and the
            // search is limited to the login user's office.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params(name);
                parms.IsAllowMultiSelect = !isPrimaryKeyYn;
                parms.IsAllowProdAddNew = false;
                parms.Ocode = GVar.LoginUser.OfficeCode;
                IFindBox find = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(find, parms, System.Windows.Window.GetWindow(this));
            }
            else
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
                {
                    ProductFindWindow.Params parms = new ProductFindWindow.Params(name);
                    parms.IsAllowMultiSelect = !isPrimaryKeyYn;
                    parms.IsAllowProdAddNew = false;
                    parms.Ocode = GVar.LoginUser.OfficeCode;
                    IFindBox find = new ProductTable.DataFind();
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow(find, parms, System.Windows.Window.GetWindow(this));
                }
                else
                {
                    ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params(name);
                    parms.IsAllowMultiSelect = !isPrimaryKeyYn;
                    parms.IsAllowProdAddNew = false;
                    parms.Ocode = GVar.LoginUser.OfficeCode;
                    IFindBox find = new ProductTable.DataFind();
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow(find, parms, System.Windows.Window.GetWindow(this));
                }
            }

            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                if (isPrimaryKeyYn == true)
                {
                    // Picking a product for an existing row may leave the displayed name
                    // unchanged, so the flag makes CellValueChanged save it anyway.
                    m_bForceCellValueChanged = true; // 강제로 CellValueChanged 이벤트 발생
                }

                // Only the first chosen product goes into the current row. The rest stay in
                // m_prodFindedTable for the CellValueChanged loop.
                if (InputProduct(nListIndex, m_prodFindedTable.Rows[0]/* 검색된 첫번째 행 */, true) == false)
                {
                    dataGrid_Pd.View.HideEditor();
                    if (dataGrid_Pd.IsEnterKeyPressed == true)
                    {
                        dataGrid_Pd.StayCurrentCell(e);
                        return;
                    }
                }
            }
            else
            {
                // Cancelling the finder, or finding nothing, leaves the row as it was and closes
                // the editor.
                dataGrid_Pd.View.HideEditor();
                if (dataGrid_Pd.IsEnterKeyPressed == true)
                {
                    dataGrid_Pd.StayCurrentCell(e);
                }
            }
        }

        // must FocusedView
        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            // _listindex is a list index into the table, not a grid row handle, so the caller
            // converts the handle first. The method always returns true.
            DataRow dr = m_MakeOrdList_D_Table.Rows[_listindex]; // 선택된 ROW
            int primaryProdID = (int)dr["pcode"]; // 선택된ROW의 PK
            int findedProdID = (int)_prodFindedRow["code"]; // 검색된 상품의 PK

            // pcode is part of the key; the old value stays in the Original version, which
            // UpdateDetail_Det needs.
            dr["pcode"] = findedProdID; // 입력

            // Text 강제 입력...
            if (_isActiveEditor == true)
            {
                // With the editor open, the name is written into the editor so the commit raises
                // CellValueChanged; for rows filled by the insert loop, it is written straight
                // into the row.
                dataGrid_Pd.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else
            {
                dr["name"] = _prodFindedRow["name"];
            }

            dr["code1"] = _prodFindedRow["code1"];
            dr["code2"] = _prodFindedRow["code2"];
            dr["norm"] = _prodFindedRow["norm"];

            return true;
        }

        /// <summary>
        /// Enter on an empty product-name cell would otherwise commit nothing, so no search would
        /// start. The toggle below makes the grid see an edit, so the commit path runs with an
        /// empty search text.
        /// </summary>
        private void dataview_Pd_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            if (dataGrid_Pd.View.ActiveEditor == null)
            {
                return;
            }

            // Only the name column has this behaviour.
            string[] FirstKeyFields = new string[1] { "name" };

            if (FirstKeyFields.Contains<string>(dataGrid_Pd.CurrentColumn.FieldName) == false)
            {
                return;
            }

            string value = string.Empty;
            string editValue = string.Empty;

            if (dataGrid_Pd.GetFocusedValue() != null)
            {
                value = dataGrid_Pd.GetFocusedValue().ToString();
            }

            if (dataGrid_Pd.View.ActiveEditor != null && dataGrid_Pd.View.ActiveEditor.EditValue != null)
            {
                editValue = dataGrid_Pd.View.ActiveEditor.EditValue.ToString();
            }

            // 강제 CellValueChanged 를 발생 시키기 위해 강제 입력
            if (value == string.Empty && editValue == string.Empty)
            {
                // Setting 1 and then an empty string leaves the value empty but registers a change
                // in the editor.
                dataGrid_Pd.View.ActiveEditor.EditValue = 1;
                dataGrid_Pd.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// Saves a component edit. On the blank Added row, a name change inserts it together with
        /// any further products chosen in the finder; on a saved row, the change is written as an
        /// update keyed on the original product.
        /// </summary>
        private void dataview_Pd_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object newValue = e.Value;
            var rowView = (DataRowView)e.Row;
            DataRow row = rowView.Row;

            // The change is reverted in the row and a message is shown.
            if (m_isReadOnly_MakeDetYn == true)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str08289, Properties.Resources.Str01055);
                row[e.Column.FieldName] = e.OldValue;
                return;
            }

            // A cleared cell is replaced by the column type's non-null default, both in the row
            // and for the comparison below.
            if (newValue == System.DBNull.Value)
            {
                newValue = GVar.Db.GetDbNotNullValue(m_MakeOrdList_D_Table.Columns[e.Column.FieldName].DataType);
                row[e.Column.FieldName] = newValue;
            }

            // An unchanged value exits unless the validator forced a save; the flag is cleared in
            // either case once this point is passed.
            if (e.OldValue == newValue || e.OldValue.Equals(newValue))
            {
                if (m_bForceCellValueChanged == false)
                {
                    return;
                }
            }

            m_bForceCellValueChanged = false;

            int nListIndex = dataGrid_Pd.GetListIndexByRowHandle(e.RowHandle);

            // Only the blank entry row is still in the Added state, and only a change to its name
            // column starts an insert.
            if (row.RowState == DataRowState.Added)
            {
                if (e.Column.FieldName != "name")
                    return;

                ProgressDialog prgWnd = null;
                // The progress window only appears when more than one product was chosen.
                if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 1)
                {
                    prgWnd = new ProgressDialog();
                    prgWnd.Show(this.Owner, Properties.Resources.Str04074, (double)m_prodFindedTable.Rows.Count);
                }

                int nInsertedRows = 0;
                int nFindedRowIndex = 0;
                DataRow dr = row;

                // Inserts the current row, then moves on to the next grid row and the next chosen
                // product. Example: three products chosen on the blank row at index 4 of 5 rows.
                // Index 4 is inserted and a blank row added (6 rows), product 2 fills index 5 and
                // is inserted, another blank row is added, product 3 fills index 6 and is
                // inserted, a blank row is added, and the loop ends.
                while (true)
                {
                    // A failed check reverts only the current row's name and ends the loop; rows
                    // inserted before it stay saved.
                    if (m_dbObject_Det.IsValidInput(SaveMode.ADDNEW, dr) == false)
                    {
                        if (m_dbObject_Det.LastInvalidErrMessage != string.Empty)
                        {
                            System.Windows.MessageBox.Show(m_dbObject_Det.LastInvalidErrMessage);
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                        }

                        dr[e.Column.FieldName] = e.OldValue;
                        break;
                    }

                    if (m_dbObject_Det.InsertRow(dr, true) == false)
                        break;

                    nInsertedRows++;

                    // add new row
                    if (nListIndex == m_MakeOrdList_D_Table.Rows.Count - 1)
                    {
                        AddNewRow_Pd(dr["midx"].ToString(), dr["seq"].ToString());
                    }

                    // The loop stops once every chosen product has been placed; a null finder
                    // result means a single insert.
                    if (m_prodFindedTable == null || ++nFindedRowIndex >= m_prodFindedTable.Rows.Count)
                        break;

                    nListIndex++;
                    // The next row is the blank row added just above, or an existing row when the
                    // insert started above the end.
                    dr = m_MakeOrdList_D_Table.Rows[nListIndex];

                    if (InputProduct(nListIndex, m_prodFindedTable.Rows[nFindedRowIndex], false) == false)
                        break;

                    if (prgWnd != null) { prgWnd.Increase(); }
                }

                if (prgWnd != null) { prgWnd.Close(); }
            }
            else
            {
                // A saved row with an edit still pending is ended first, so the update sees the
                // proposed value.
                if (row.RowState == DataRowState.Unchanged)
                {
                    if (row.HasVersion(DataRowVersion.Proposed))
                        row.EndEdit();
                }

                // On failure RejectChanges restores the row's original values.
                if (UpdateDetail_Det(row) == false)
                {
                    row.RejectChanges();
                }
            }
        }

        /// <summary>
        /// Writes an edited component row. The original pcode is passed along because a changed
        /// product also changes the row's key, so the update must address the stored record by its
        /// old code.
        /// </summary>
        private bool UpdateDetail_Det(DataRow _dtRow)
        {
            int oldProdCode = (int)_dtRow["pcode", DataRowVersion.Original];
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            if (m_dbObject_Det.IsValidInput(SaveMode.EDIT, _dtRow) == false)
            {
                if (m_dbObject_Det.LastInvalidErrMessage != string.Empty)
                {
                    System.Windows.MessageBox.Show(m_dbObject_Det.LastInvalidErrMessage);
                }
                else
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                }

                return false;
            }
            if (m_dbObject_Det.UpdateRow_New(_dtRow, oldProdCode, true) == false)
                return false;

            return true;
        }

        /// <summary>
        /// When the grid holds only the blank row, its editor opens on focus so typing can start
        /// right away.
        /// </summary>
        private void dataview_Pd_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // 현재 행이 1개이면서 Focused 상태이도록...
            if (m_MakeOrdList_D_Table != null && m_MakeOrdList_D_Table.Rows.Count == 1 && this.dataview_Pd.ActiveEditor == null)
            {
                this.dataview_Pd.ShowEditor();
            }
            m_bFirstGridFocus = false;
        }
        #endregion

        //생산계획 공정리스트
        private void RefreshOrdListMain(DataRow _nRow)
        {
            // Clears the component grid, then reloads steps and then components, because the
            // component load also sets the read-only lock.
            this.Cursor = System.Windows.Input.Cursors.Wait;

            this.m_MakeOrdList_D_Table = null;
            this.dataGrid_Pd.ItemsSource = null;

            RefreshMftOrdMain(_nRow);
            RefreshMftOrdDet(_nRow);

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Loads the recorded steps of one order line in wseq order, fills in each step's next
        /// name, and appends the pending row for the next step. next and lastyn are placeholder
        /// columns filled in memory.
        /// </summary>
        private void RefreshMftOrdMain(DataRow _nRow)
        {
            string sql = string.Empty;

            string midx = _nRow["midx"].ToString();
            string seq = _nRow["seq"].ToString();
            string mftcode = _nRow["mft_code"].ToString();

            sql = "SELECT";
            sql += " a.midx, a.seq, a.wseq, a.trun, a.wname, a.qty, a.badqty,";
            sql += " a.data_created, a.data_creator, a.data_updated, a.data_updater, '' as next, 0 as lastyn";
            sql += " FROM makeordlist_m AS a";
            sql += " WHERE";
            sql += " a.midx = " + midx;
            sql += " AND a.seq = " + seq;
            sql += " ORDER BY a.wseq";

            if (m_MakeOrdList_M_Table != null)
            {
                m_MakeOrdList_M_Table.Dispose();
            }

            m_MakeOrdList_M_Table = GVar.Db.GetDataTable(sql, true, false);
            // wseq holds the mft_process_d step code of each recorded step, so it is unique within
            // one line and can serve as the key.
            GVar.Db.CreateTablePrimaryKey(m_MakeOrdList_M_Table, "wseq");

            dataGrid_Pm.ItemsSource = m_MakeOrdList_M_Table;
            
            //다음공정리스트 명칭 조회
            SetNextView();

            // This appends a new Added row that stays unsaved until its cell button is pressed or
            // one of its cells is edited.
            AddNewRow_NextMft();
        }

        /// <summary>
        /// Sets next for each recorded step to the name of the following step, and lastyn to 1 when
        /// that name is "생산처리". Example: steps 1 "A" and 2 "B": A gets next "B"; B looks up a step
        /// code above 2, and when none exists gets "생산처리" and lastyn 1.
        /// </summary>
        private void SetNextView()
        {
            int rCnt = 0;
            string sNext = string.Empty;

            if (m_MakeOrdList_M_Table != null && m_MakeOrdList_M_Table.Rows.Count > 0)
            {
                rCnt = m_MakeOrdList_M_Table.Rows.Count;

                for (int i = 0; i < m_MakeOrdList_M_Table.Rows.Count; i++)
                {
                    sNext = string.Empty;

                    // Every step except the last takes its next name from the row after it.
                    if (i + 1 < rCnt)
                    {
                        sNext = m_MakeOrdList_M_Table.Rows[i + 1]["wname"].ToString();

                        m_MakeOrdList_M_Table.Rows[i]["next"] = sNext;

                        if(sNext == "생산처리")
                        {
                            m_MakeOrdList_M_Table.Rows[i]["lastyn"] = 1;
                        }
                    }
                    else
                    {
                        // The last recorded step has no following row, so its next name comes from
                        // the process definition.
                        sNext = NextMftName(m_MakeOrdList_M_Table.Rows[i]);

                        m_MakeOrdList_M_Table.Rows[i]["next"] = sNext;

                        if (sNext == "생산처리")
                        {
                            m_MakeOrdList_M_Table.Rows[i]["lastyn"] = 1;
                        }
                    }
                }

                // Accepting changes keeps these computed columns from marking saved steps as
                // modified, since the CellValueChanged handler treats unchanged and Added rows
                // differently.
                m_MakeOrdList_M_Table.AcceptChanges();
            }
        }

        /// <summary>
        /// Returns the name of the first process step whose code is above the given step's wseq, or
        /// "생산처리" when none exists. The process code comes from m_RowMst and not from the row
        /// passed in.
        /// </summary>
        private string NextMftName(DataRow _nRow)
        {
            string sNext = "생산처리";
            string sql = string.Empty;
            DataTable dt = null;

            sql = "";
            sql = "SELECT a.code, a.name FROM mft_process_d AS a";
            sql += " WHERE";
            sql += " a.mft_code = " + m_RowMst["mft_code"].ToString();
            sql += " AND a.code > " + _nRow["wseq"].ToString();
            sql += " ORDER BY a.code asc";

            dt = GVar.Db.GetDataTable(sql, true, false);

            if (dt != null && dt.Rows.Count > 0)
            {
                sNext = dt.Rows[0]["name"].ToString();
            }

            return sNext;
        }

        /// <summary>
        /// Appends the pending row for the next step of m_RowMst. Its quantity is the good quantity
        /// of the latest step (qty - badqty), or the order quantity when no step exists. Example:
        /// order 100, latest step qty 100 with badqty 5, so the new step gets qty 95. When no
        /// higher step code exists, no row is added.
        /// </summary>
        private void AddNewRow_NextMft()
        {
            string sql = string.Empty;
            DataTable dt = null;
            DataTable dt_mftList = null;

            int iWseq = 0;
            string sWname = string.Empty;
            string sNext = "생산처리";
            double dQty = 0;

            dQty = double.Parse(m_RowMst["qty"].ToString());

            sql = "";
            sql = "SELECT a.wseq, a.qty, a.badqty, a.qty - a.badqty AS difqty";
            sql += " FROM makeordlist_m AS a";
            sql += " WHERE";
            sql += " a.midx = " + m_RowMst["midx"].ToString();
            sql += " AND a.seq = " + m_RowMst["seq"].ToString();
            sql += " ORDER BY a.wseq DESC";

            dt = GVar.Db.GetDataTable(sql, true, false);

            // With the DESC order, the first row is the latest step; its difference becomes the
            // quantity carried forward.
            if (dt != null && dt.Rows.Count > 0)
            {
                iWseq = int.Parse(dt.Rows[0]["wseq"].ToString());
                dQty = double.Parse(dt.Rows[0]["difqty"].ToString());
            }

            sql = "";
            sql = "SELECT a.code, a.name FROM mft_process_d AS a";
            sql += " WHERE";
            sql += " a.mft_code = " + m_RowMst["mft_code"].ToString();
            sql += " AND a.code > " + iWseq.ToString();
            sql += " ORDER BY a.code asc";

            dt_mftList = GVar.Db.GetDataTable(sql, true, false);

            if (dt_mftList != null && dt_mftList.Rows.Count > 0)
            {
                // A second remaining step supplies the pending row's next name; with only one
                // remaining, next stays "생산처리" and the row becomes the last step.
                if (dt_mftList.Rows.Count > 1)
                {
                    sNext = dt_mftList.Rows[1]["name"].ToString();
                }

                iWseq = int.Parse(dt_mftList.Rows[0]["code"].ToString());
                sWname = dt_mftList.Rows[0]["name"].ToString();

                // The row is created in the bound step table, so it shows at the end of
                // dataGrid_Pm as an Added row.
                DataRow drNew = m_dbObject_Main.GetNewRow(m_MakeOrdList_M_Table);

                drNew["next"] = sNext;
                if (sNext == "생산처리")
                {
                    drNew["lastyn"] = 1;
                }
                else
                {
                    drNew["lastyn"] = 0;
                }
                
                drNew["midx"] = m_RowMst["midx"];
                drNew["seq"] = m_RowMst["seq"];
                drNew["wseq"] = iWseq;
                drNew["wname"] = sWname;
                drNew["qty"] = dQty;
                drNew["badqty"] = 0;
                drNew["data_creator"] = GVar.LoginUser.UserCode;
                drNew["data_updater"] = GVar.LoginUser.UserCode;
            }
        }        

        /// <summary>
        /// Deletes the selected components unless the line is locked by a production record.
        /// </summary>
        private void btnDel_Pd_Click(object sender, RoutedEventArgs e)
        {
            if (m_isReadOnly_MakeDetYn == true)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str08290, Properties.Resources.Str01055);
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;

            if (DeleteDetail_Pd(false) > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
            }

            this.dataGrid_Pd.View.Focus();

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Deletes the selected component rows, or all of them, from the database and the local
        /// table. The trailing blank row is never deleted. Processing stops at the first failed
        /// check or delete, and the number removed so far is returned.
        /// </summary>
        private int DeleteDetail_Pd(bool _isAllDelete)
        {
            // The blank entry row is always present, so a count of 1 or less means there are no
            // real components.
            if (m_MakeOrdList_D_Table == null || m_MakeOrdList_D_Table.Rows.Count <= 1)//공란 때문에 RowCount == 1이 Empty임
                return 0;

            bool isTempSelectedMode = false;
            if (_isAllDelete == false)
            {
                // 선택된게 없으면 현재 Row를 선택하도록...
                if (dataGrid_Pd.SelectedItems.Count == 0)
                {
                    // With nothing selected, the focused row is selected temporarily; the
                    // temporary selection is cleared again if the delete is refused or cancelled.
                    dataGrid_Pd.SelectItem(this.dataview_Pd.FocusedRowHandle);
                    isTempSelectedMode = true;
                }
            }
            else
            {
                dataGrid_Pd.SelectAll();
                isTempSelectedMode = true;
            }

            // Check for delete last row
            int lastRowHandle = dataGrid_Pd.GetRowHandleByListIndex(m_MakeOrdList_D_Table.Rows.Count - 1);

            // If DataRowView has not index then is effectively new row.
            if (dataGrid_Pd.SelectedItems.Count == 1 && dataGrid_Pd.GetSelectedRowHandles()[0] == lastRowHandle)
            {
                // Selecting only the blank last row is refused with a notice.
                MjLib.MsgBox.ShowInformation(Properties.Resources.MSG_DEL_LAST_ROW, "");
                if (isTempSelectedMode == true)
                {
                    dataGrid_Pd.UnselectAll();
                }
                return 0;
            }
            
            // The blank row is dropped from a wider selection, so the count in the confirmation
            // excludes it.
            dataGrid_Pd.UnselectItem(lastRowHandle);

            string caption;
            string msg;
            if (_isAllDelete == false)
            {
                caption = Properties.Resources.Str02600;                // 삭제 확인
                msg = string.Format(Properties.Resources.Str04025, 
                    Properties.Resources.MSG_DEL_YN, dataGrid_Pd.SelectedItems.Count);
            }
            else
            {
                caption = Properties.Resources.Str00003;                               // 전체삭제
                msg = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }

            if (MjLib.MsgBox.ShowYesNo(msg, caption) == MessageBoxResult.No)
            {
                if (isTempSelectedMode == true)
                {
                    dataGrid_Pd.UnselectAll();
                }
                return 0;
            }

            // 키 리스트 가져오기
            string[] FirstKeys = new string[dataGrid_Pd.SelectedItems.Count];
            // Each component is addressed by (midx, seq, pcode); the keys are copied before
            // deleting so the loop does not depend on the grid selection.
            string[] SecondKeys = new string[dataGrid_Pd.SelectedItems.Count];
            string[] ThredKeys = new string[dataGrid_Pd.SelectedItems.Count];

            int index = 0;
            int index2 = 0;
            int index3 = 0;

            foreach (DataRowView dr in dataGrid_Pd.SelectedItems)
            {
                FirstKeys[index++] = dr["midx"].ToString();
                SecondKeys[index2++] = dr["seq"].ToString();
                ThredKeys[index3++] = dr["pcode"].ToString();
            }

            ProgressDialog prgWnd = null;
            // The progress window only appears for more than one row.
            if (SecondKeys.Length > 1)
            {
                prgWnd = new ProgressDialog();
                prgWnd.Show(this.Owner, Properties.Resources.Str04026, (double)SecondKeys.Length);
            }

            int deletedRows = 0;
            for (int i = 0; i < SecondKeys.Length; ++i)
            {
                if (m_dbObject_Det.IsValidDelete(FirstKeys[i], SecondKeys[i], ThredKeys[i])== false)
                {
                    if (m_dbObject_Det.LastInvalidErrMessage != string.Empty)
                    {
                        System.Windows.MessageBox.Show(m_dbObject_Det.LastInvalidErrMessage);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                    }

                    return deletedRows;
                }

                // Each database delete is followed by removing the local row by its pcode key, so
                // the grid stays in step with what was deleted.
                if (m_dbObject_Det.DeleteRow(FirstKeys[i], SecondKeys[i], ThredKeys[i], true) == false)
                {
                    return deletedRows;
                }

                deletedRows++;

                // 행 DELETE
                GVar.Db.DataRowDelete(m_MakeOrdList_D_Table, ThredKeys[i]);

                if (prgWnd != null) { prgWnd.Increase(); }
            }

            if (prgWnd != null) { prgWnd.Close(); }
            return deletedRows;
        }

        /// <summary>
        /// Deletes the whole order for each selected main row after confirmation. Rows already
        /// marked with midx "0" are skipped, and the step and component grids are then reloaded for
        /// the last row deleted.
        /// </summary>
        private int DeleteDetail_Pm(bool _isAllDelete)
        {
            bool isTempSelectedMode = false;
            if (_isAllDelete == false)
            {
                // 선택된게 없으면 현재 Row를 선택하도록...
                if (dataGrid_Main.SelectedItems.Count == 0)
                {
                    // As in DeleteDetail_Pd, a temporary selection of the focused row is undone on
                    // cancel.
                    dataGrid_Main.SelectItem(this.dataview_Main.FocusedRowHandle);
                    isTempSelectedMode = true;
                }
            }
            else
            {
                dataGrid_Main.SelectAll();
                isTempSelectedMode = true;
            }

            string caption;
            string msg;
            if (_isAllDelete == false)
            {
                caption = Properties.Resources.Str02600;                // 삭제 확인
                msg = string.Format(Properties.Resources.Str04025,
                    Properties.Resources.MSG_DEL_YN, dataGrid_Main.SelectedItems.Count);
            }
            else
            {
                caption = Properties.Resources.Str00003;                               // 전체삭제
                msg = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }

            if (MjLib.MsgBox.ShowYesNo(msg, caption) == MessageBoxResult.No)
            {
                if (isTempSelectedMode == true)
                {
                    dataGrid_Main.UnselectAll();
                }
                return 0;
            }

            // 키 리스트 가져오기
            string[] FirstKeys = new string[dataGrid_Main.SelectedItems.Count];
            int index = 0;

            foreach (DataRowView dr in dataGrid_Main.SelectedItems)
            {
                FirstKeys[index++] = dr["midx"].ToString();
            }

            ProgressDialog prgWnd = null;
            if (FirstKeys.Length > 1)
            {
                prgWnd = new ProgressDialog();
                prgWnd.Show(this.Owner, Properties.Resources.Str04026, (double)FirstKeys.Length);
            }

            int deletedRows = 0;
            DataRow RefreshRow = null;

            foreach (object item in dataGrid_Main.SelectedItems)
            {
                DataRow m_dr = ((DataRowView)item).Row;

                // A midx of "0" marks a row whose order was already deleted.
                if(m_dr["midx"].ToString() != "0")
                {
                    if (m_dbObject_Main.IsValidDelete(m_dr["midx"].ToString()) == false)
                    {
                        if (m_dbObject_Main.LastInvalidErrMessage != string.Empty)
                        {
                            System.Windows.MessageBox.Show(m_dbObject_Main.LastInvalidErrMessage);
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                        }

                        return deletedRows;
                    }

                    if (m_dbObject_Main.DeleteRow(m_dr["midx"].ToString(), true) == false)
                    {
                        return deletedRows;
                    }

                    deletedRows++;
                    // The row stays in the grid, with midx and mft_code set to 0 to show it no
                    // longer matches a stored order.
                    m_dr["midx"] = 0;
                    m_dr["mft_code"] = 0;
                    m_dr.AcceptChanges();

                    RefreshRow = m_dr;
                }

                if (prgWnd != null) { prgWnd.Increase(); }
            }

            if (prgWnd != null) { prgWnd.Close(); }
            if (RefreshRow != null)
            {
                RefreshMftOrdMain(RefreshRow);
                RefreshMftOrdDet(RefreshRow);
            }
            return deletedRows;
        }

        /// <summary>
        /// Saves the process-type choice and re-runs the search, ignoring the first fill in the
        /// same way as the category combo.
        /// </summary>
        private void cmbMftType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbMftType.Items.Count == 0)
            {
                return;
            }

            if (cmbMftType.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbMftType", cmbMftType.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbMftType", m_cfgForm.GetValue("cmbMftType", "-1"));
            }

            this.btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // The cell-button work is queued on the dispatcher so it runs after the grid has
            // finished handling the click.
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick));
        }

        /// <summary>
        /// Handles the step row's cell button. A pending Added row is saved as a finished step,
        /// which updates the master's step name, queues the following step and adds its job-path
        /// components. When the step is the last one, the production record is created unless one
        /// already exists.
        /// </summary>
        private void CellButtonClick()
        {
            bool isLastMft = false;
            int handle = this.dataview_Pm.FocusedRowHandle;
            DataRow dr = (dataGrid_Pm.GetRow(handle) as DataRowView).Row;

            // lastyn was set by SetNextView or AddNewRow_NextMft, and is 1 when nothing follows
            // this step.
            if (dr["lastyn"].ToString() == "1")
            {
                isLastMft = true;
            }

            if (dr.RowState == DataRowState.Added)
            {
                DataRow dr_NewDoq = dr;

                if (m_dbObject_Main.IsValidInput(SaveMode.ADDNEW, dr_NewDoq) == false)
                {
                    if (m_dbObject_Main.LastInvalidErrMessage != string.Empty)
                    {
                        System.Windows.MessageBox.Show(m_dbObject_Main.LastInvalidErrMessage);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                    }

                    return;
                }

                if (m_dbObject_Main.InsertRow(dr_NewDoq, true) == true)
                {
                    m_RowMst["pre_mftname"] = dr_NewDoq["wname"];
                    m_RowMst.AcceptChanges();

                    // Only a non-final step gets a pending successor row.
                    if (isLastMft == false)
                    {
                        AddNewRow_NextMft();
                    }

                    // The step's components are added before any production record is made, so
                    // MakeListOut's InsertMakeDetail_Add sees them.
                    AddComponent(dr_NewDoq, m_RowMst);

                    // For the final step, an existing production record shows Str08292; a
                    // successful output shows Str08291.
                    if (isLastMft == true)
                    {
                        if (CheckMakeListYn(dr_NewDoq) == false)
                        {
                            if (MakeListOut(dr_NewDoq, m_RowMst) == true)
                            {
                                System.Windows.MessageBox.Show(Properties.Resources.Str08291, Properties.Resources.Str01055);
                                return;
                            }
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(Properties.Resources.Str08292, Properties.Resources.Str01055);
                            return;
                        }
                    }
                }
            }
            else
            {
                // A final step that is already saved can still be pressed, to create the
                // production record that was not made earlier.
                if (isLastMft == true)
                {
                    if (CheckMakeListYn(dr) == false)
                    {
                        if (MakeListOut(dr, m_RowMst) == true)
                        {
                            System.Windows.MessageBox.Show(Properties.Resources.Str08291, Properties.Resources.Str01055);
                            return;
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.Str08292, Properties.Resources.Str01055);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the production record (makelist_m plus makelist_d) for a finished order line,
        /// prices it, and adds the quantity to makeord_d.makeqty. _bNoMsg suppresses every message
        /// and the wait dialog, for batch use. It returns false, writing nothing, when the order
        /// quantity is not positive or the order line is not found exactly once.
        /// </summary>
        private bool MakeListOut(DataRow _nRow, DataRow _nMstRow, bool _bNoMsg = false)
        {
            string sql = string.Empty;
            // The quantity produced is the order line's full quantity; the bad quantity is stored
            // separately and subtracted only for materials and unit price.
            double makeQty = double.Parse(_nMstRow["qty"].ToString());
            double makeBadQty = 0;
            DataTable dt = null;
            DataTable dt2 = null;

            // Bad quantities of all recorded steps are summed. Example: step badqty 3 and 2 give
            // makeBadQty 5.
            sql = "SELECT SUM(a.badqty) AS badqty";
            sql += " FROM makeordlist_m AS a";
            sql += " WHERE";
            sql += " a.midx = " + _nRow["midx"].ToString();
            sql += " AND a.seq = " + _nRow["seq"].ToString();

            dt = GVar.Db.GetDataTable(sql, true, false);

            if(dt != null && dt.Rows.Count > 0)
            {
                makeBadQty = (double)dt.Rows[0]["badqty"];
            }

            if (makeQty <= 0)
            {
                if(_bNoMsg == false)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str08293, Properties.Resources.Str01055);
                }
                return false;
            }

            // Reads the order line together with its office, warehouse, product, packing counts
            // and customer; inner joins mean a missing office, warehouse or category leaves no
            // row.
            sql = "SELECT";
            sql += " m.midx, d.seq, m.dealdate,";
            sql += " m.ocode, o.comp_name AS oname, d.scode,";
            sql += " s.name AS sname, p.code AS pcode, p.name AS pname,";
            sql += " p.code1 AS pcode1, p.code2 AS pcode2,";
            sql += " p.norm, p.unit, p.packqty, p.bowlpackqty, m.maketype,";
            sql += " d.bomtype, d.bomtype_seq,";
            sql += " IFNULL(d.ord_ccode, 0) AS ord_ccode,";
            sql += " IFNULL(m.ccode, 0) AS ccode,";
            sql += " IFNULL(c.comp_name, '') AS comp_name,";
            sql += " IFNULL(c.comp_alias, '') AS comp_alias";

            sql += " FROM((((((makeord_m AS m";
            sql += " INNER JOIN makeord_d AS d ON m.midx = d.midx)";
            sql += " INNER JOIN product_m AS p ON d.pcode = p.code)";
            sql += " INNER JOIN offices AS o ON m.ocode = o.code)";
            sql += " INNER JOIN storehouses AS s ON d.scode = s.code)";
            sql += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code)";
            sql += " LEFT JOIN customers AS c ON m.ccode = c.code)";

            sql += " WHERE";
            sql += " m.midx = " + _nRow["midx"].ToString();
            sql += " AND d.seq = " + _nRow["seq"].ToString();

            sql += " ORDER BY o.code, s.code, p.code";

            dt2 = GVar.Db.GetDataTable(sql, true, false);


            if(dt2 == null)
            {
                if(_bNoMsg == false)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str08294, Properties.Resources.Str01055);
                }

                return false;
            }

            WaitDialog dialog = null;
            if(_bNoMsg == false)
            {
                dialog = new WaitDialog(Application.Current.MainWindow, Properties.Resources.Str08295);
            }

            // Exactly one row is required, since (midx, seq) names a single line; zero rows lead
            // to the same message as a failed query.
            if (dt2.Rows.Count == 1)
            {
                DataRow dr = dt2.Rows[0];

                int packQty = 0;
                int bunQty = 0;

                double qty = 0;
                double boxQty = 0;
                double chilledBowlQty = 0;
                double remainderBowlQty = 0;

                double totPrice = 0;

                packQty = GMod.ConvertToInt(dr["packqty"].ToString());
                bunQty = GMod.ConvertToInt(dr["bowlpackqty"].ToString());

                qty = makeQty;

                // The quantity is split by the product's pack count and bowl-pack count into the
                // box, bowl and remainder figures stored on the record.
                GMod.CalculateQtyToBox(qty, packQty, bunQty, out boxQty, out chilledBowlQty, out remainderBowlQty);

                // The make price is looked up for the product at the order's office.
                double pqPrice = ProductTable.GetMakePrice(GVar.Db, (int)dr["pcode"], (int)dr["ocode"]);

                // The production record is always created with BomMode.JEONG, whatever mode this
                // control was opened with.
                MakeListMstTable m_dbObject_MakeListMst = new MakeListMstTable(GVar.Db, BomMode.JEONG);
                DataTable tbMst = m_dbObject_MakeListMst.GetEmptyDataTable();
                DataRow drMst = m_dbObject_MakeListMst.GetNewRow(tbMst);

                // The production date comes from dtpOutdate, not from the order date.
                drMst["dealdate"] = this.dtpOutdate.DateTime.ToString("yyyy-MM-dd");
                drMst["ocode"] = dr["ocode"];
                drMst["scode"] = dr["scode"];
                drMst["ccode"] = dr["ccode"];
                drMst["pcode"] = dr["pcode"];
                drMst["qty_box"] = boxQty;
                drMst["qty_bowl"] = chilledBowlQty;
                drMst["qty_ea"] = remainderBowlQty;
                drMst["qty"] = qty;

                // Cost figures are filled only for maketype 1; every other type stores zero cost.
                if (int.Parse(dr["maketype"].ToString()) == 1)
                {
                    drMst["pcucost"] = pqPrice;
                    drMst["pccost"] = qty * pqPrice;
                }
                else
                {
                    drMst["pcucost"] = 0;
                    drMst["pccost"] = 0;
                }
                drMst["badqty"] = makeBadQty;
                drMst["recyleqty"] = 0;
                drMst["maketype"] = dr["maketype"];
                drMst["makeord_midx"] = dr["midx"];
                drMst["makeord_seq"] = dr["seq"];
                // makemode is always 0 on the new record.
                drMst["makemode"] = 0;
                drMst["ord_ccode"] = dr["ord_ccode"];
                drMst["bomtype"] = dr["bomtype"];
                drMst["bomtype_seq"] = dr["bomtype_seq"];
                drMst["data_creator"] = GVar.LoginUser.UserCode;
                drMst["data_updater"] = GVar.LoginUser.UserCode;

                // A failed check or insert closes the wait dialog and returns without any message,
                // even when messages are enabled.
                if (m_dbObject_MakeListMst.IsValidInput(SaveMode.ADDNEW, drMst) == false)
                {
                    if (dialog != null)
                    {
                        dialog.Close();
                    }
                    return false;
                }

                if (m_dbObject_MakeListMst.InsertRow(drMst, true) == false)
                {
                    if (dialog != null)
                    {
                        dialog.Close();
                    }
                    return false;
                }

                //생산리스트 원재 입력
                InsertMakeDetail(int.Parse(drMst["midx"].ToString()), qty - makeBadQty, dr);
                // Materials use the good quantity (qty - makeBadQty); the extra components are
                // added at their entered amounts.
                InsertMakeDetail_Add(int.Parse(drMst["midx"].ToString()), dr);
                //생산리스트 단가 업뎃
                sql = "SELECT ";
                // The total material cost is the sum of qty × price over the detail rows just
                // inserted, or 0 when there are none.
                sql += " IFNULL(SUM(a.qty * a.price),0) AS tot_price ";
                sql += " FROM makelist_d AS a WHERE a.midx = " + int.Parse(drMst["midx"].ToString()).ToString();

                totPrice = double.Parse(GVar.Db.ExecuteScalar(sql, true));

                // The unit price is the total cost spread over the good quantity. Example: total
                // 5000, qty 100, badqty 0 gives a price of 50.
                sql = "UPDATE makelist_m SET";
                sql += " price = (" + totPrice.ToString() + " / (qty - badqty))";
                sql += " WHERE";
                sql += " midx = " + int.Parse(drMst["midx"].ToString()).ToString();

                GVar.Db.ExecuteNonQuerySilent(sql);

                //생산계획에 처리수량 입력
                sql = "UPDATE makeord_d SET makeqty = makeqty + " + qty.ToString() + " WHERE midx = " + dr["midx"].ToString() + " AND seq = " + dr["seq"].ToString();

                // The full produced quantity, bad units included, is added to the order line's
                // processed quantity.
                GVar.Db.ExecuteNonQuerySilent(sql);

                // The label matches the "처리완료" text produced by the search query, so the grid
                // matches a fresh search without reloading.
                _nMstRow["makelistyn"] = "처리완료";
                _nMstRow.AcceptChanges();
            }
            else
            {
                if (dialog != null)
                {
                    dialog.Close();
                }
                if (_bNoMsg == false)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str08294, Properties.Resources.Str01055);
                }
                return false;
            }

            // Recomputing the lock makes the component grid read-only for the line that now has a
            // record.
            m_isReadOnly_MakeDetYn = CheckMakeListYn(_nRow);

            if (dialog != null)
            {
                dialog.Close();
            }
            return true;
        }

        /// <summary>
        /// Adds one production detail row for every BOM material stored on the order line in
        /// makeord_w, in wseq order. Each material is priced with its buy price at its own office,
        /// and _qty is the good quantity that scales the unit amounts.
        /// </summary>
        private void InsertMakeDetail(int _iMidx, double _qty, DataRow _nRow)
        {
            string sql = string.Empty;

            DataTable dt = null;

            int makeOrdMidx = -1;
            int makeOrdSeq = -1;
            int makePcode = -1;
            makeOrdMidx = int.Parse(_nRow["midx"].ToString());
            makeOrdSeq = int.Parse(_nRow["seq"].ToString());
            makePcode = int.Parse(_nRow["pcode"].ToString());

            // The inner join on product_d leaves out any material that has no price row for its
            // office.
            sql = "";
            sql = "SELECT";
            sql += " a.pcode, a.unitqty, a.ocode, a.scode, b.buyprice";
            sql += " FROM makeord_w AS a";
            sql += " INNER JOIN product_d AS b on a.pcode = b.pcode AND a.ocode = b.ocode";
            sql += " WHERE";
            sql += " a.midx = " + makeOrdMidx.ToString();
            sql += " AND a.seq = " + makeOrdSeq.ToString();
            sql += " ORDER BY a.wseq";

            dt = GVar.Db.GetDataTable(sql, true, false);

            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];

                    InsertMakeDetail_Det(_iMidx, _qty, dr);
                }
            }
        }

        /// <summary>
        /// Inserts one material row. Its quantity is the good quantity times the material's unit
        /// amount. Example: 95 good units at unitqty 0.2 give 19. A failed check or insert is
        /// skipped with no message.
        /// </summary>
        private void InsertMakeDetail_Det(int _iMidx, double _qty, DataRow _nRow)
        {
            double qty = 0;

            qty = _qty * double.Parse(_nRow["unitqty"].ToString());

            MakeListDetTable m_dbObject_MakeListDet = new MakeListDetTable(GVar.Db, BomMode.JEONG);

            DataTable tb = m_dbObject_MakeListDet.GetEmptyDataTable();

            DataRow dr = m_dbObject_MakeListDet.GetNewRow(tb);

            dr["midx"] = _iMidx;
            dr["pcode"] = _nRow["pcode"];
            dr["ocode"] = _nRow["ocode"];
            dr["scode"] = _nRow["scode"];
            dr["unitqty"] = _nRow["unitqty"];
            dr["qty"] = qty;
            dr["price"] = _nRow["buyprice"];
            dr["data_creator"] = GVar.LoginUser.UserCode;
            dr["data_updater"] = GVar.LoginUser.UserCode;

            if (m_dbObject_MakeListDet.IsValidInput(SaveMode.ADDNEW, dr) == false)
            {
                return;
            }

            if (m_dbObject_MakeListDet.InsertRow(dr, null, true, false) == false)
            {
                return;
            }

        }

        /// <summary>
        /// Adds the line's extra components from makeordlist_d to the new production record, priced
        /// with the buy price at the order's office.
        /// </summary>
        private void InsertMakeDetail_Add(int _iMidx, DataRow _nRow)
        {
            string sql = string.Empty;

            DataTable dt = null;

            int makeOrdMidx = -1;
            int makeOrdSeq = -1;
            makeOrdMidx = int.Parse(_nRow["midx"].ToString());
            makeOrdSeq = int.Parse(_nRow["seq"].ToString());

            sql = "";
            sql = "SELECT a.pcode, a.qty, b.buyprice";
            sql += " FROM makeordlist_d AS a";
            sql += " INNER JOIN product_d AS b ON a.pcode = b.pcode AND b.ocode = " + _nRow["ocode"].ToString();
            sql += " WHERE";
            sql += " a.midx = " + makeOrdMidx.ToString();
            sql += " AND a.seq = " + makeOrdSeq.ToString();
            sql += " ORDER BY a.pcode";

            dt = GVar.Db.GetDataTable(sql, true, false);

            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow tmp = dt.Rows[i];

                    InsertMakeDetail_Det_Add(_iMidx, tmp, _nRow);
                }
            }
        }

        /// <summary>
        /// Inserts one extra component unless the production record already has a row for that
        /// product, for example from the BOM materials; in that case the component's quantity is
        /// not added. The quantity is taken as entered, with unitqty 1, and is not scaled by the
        /// produced amount.
        /// </summary>
        private void InsertMakeDetail_Det_Add(int _iMidx, DataRow _nRow_Prod, DataRow _nRow_Info)
        {
            string sql = string.Empty;
            DataTable dt = null;
            bool isCheckData = false;
            double qty = 0;

            qty = double.Parse(_nRow_Prod["qty"].ToString());

            sql = "SELECT a.midx, a.seq, a.pcode FROM makelist_d AS a";
            sql += " WHERE";
            sql += " a.midx = " + _iMidx.ToString();
            sql += " AND a.pcode = " + _nRow_Prod["pcode"].ToString();

            dt = GVar.Db.GetDataTable(sql, true, false);

            if (dt != null && dt.Rows.Count > 0)
            {
                isCheckData = true;
            }

            MakeListDetTable m_dbObject_MakeListDet = new MakeListDetTable(GVar.Db, BomMode.JEONG);

            if (isCheckData == false)
            {
                DataTable tb = m_dbObject_MakeListDet.GetEmptyDataTable();

                DataRow dr = m_dbObject_MakeListDet.GetNewRow(tb);

                dr["midx"] = _iMidx;
                dr["pcode"] = _nRow_Prod["pcode"];
                dr["ocode"] = _nRow_Info["ocode"];
                dr["scode"] = _nRow_Info["scode"];
                dr["unitqty"] = 1;
                dr["qty"] = qty;
                dr["price"] = _nRow_Prod["buyprice"];
                dr["data_creator"] = GVar.LoginUser.UserCode;
                dr["data_updater"] = GVar.LoginUser.UserCode;

                if (m_dbObject_MakeListDet.IsValidInput(SaveMode.ADDNEW, dr) == false)
                {
                    return;
                }

                if (m_dbObject_MakeListDet.InsertRow(dr, null, true, false) == false)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Queues the cancel work on the dispatcher, so it runs after the grid has finished the
        /// click.
        /// </summary>
        private void ButtonEditSettings1_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick_Cancel));
        }

        /// <summary>
        /// Cancels a step. A pending Added row has no database record, so only its bad quantity is
        /// reset. A saved step is refused when a production record exists; otherwise it is removed
        /// along with every later step.
        /// </summary>
        private void CellButtonClick_Cancel()
        {
            int handle = this.dataview_Pm.FocusedRowHandle;
            DataRow dr = (dataGrid_Pm.GetRow(handle) as DataRowView).Row;

            if (dr.RowState == DataRowState.Added)
            {
                dr["badqty"] = 0;

                dr.AcceptChanges();
                return;
            }

            if (CheckMakeListYn(dr) == true)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str08297, Properties.Resources.Str01055);
                return;
            }

            DelMakeOrdList_M_Mst(dr);

        }

        /// <summary>
        /// Deletes the given step and every later step of the line, latest first, after a yes/no
        /// prompt whose text depends on whether one or several steps go. Success or failure both
        /// end by refreshing the master row's step name and reloading the grids from m_RowMst.
        /// </summary>
        private void DelMakeOrdList_M_Mst(DataRow _nRow)
        {
            int dr_Cnt = 0;
            int i = 0;
            DataTable dt = null;
            string sql = string.Empty;
            string msg = string.Empty;

            sql = "";
            sql = "SELECT a.midx, a.seq, a.wseq FROM makeordlist_m AS a";
            sql += " WHERE";
            sql += " a.midx = " + _nRow["midx"].ToString();
            sql += " AND a.seq = " + _nRow["seq"].ToString();
            // wseq >= removes the chosen step together with every step recorded after it, so the
            // recorded steps stay a continuous prefix of the process.
            sql += " AND a.wseq >= " + _nRow["wseq"].ToString();
            sql += " ORDER BY a.wseq desc";

            dt = GVar.Db.GetDataTable(sql, true, false);

            if(dt != null)
            {
                dr_Cnt = dt.Rows.Count;

                if(dr_Cnt > 0)
                {
                    if(dr_Cnt > 1)
                    {
                        msg = Properties.Resources.Str08298;
                    }
                    else
                    {
                        msg = Properties.Resources.Str08299;
                    }

                    if (MjLib.MsgBox.ShowYesNo(msg, "취소") == MessageBoxResult.Yes)
                    {
                        for(i = 0; i < dt.Rows.Count; i++)
                        {
                            DataRow nDel = dt.Rows[i];

                            // A failed delete stops the loop with the steps above it already gone;
                            // the refresh then shows what remains.
                            if(DelMakeOrdList_M_Det(nDel) == false)
                            {
                                System.Windows.MessageBox.Show(Properties.Resources.Str08300, Properties.Resources.Str01055);
                                ChangeMftName(m_RowMst);
                                RefreshMftOrdMain(m_RowMst);
                                RefreshMftOrdDet(m_RowMst);
                                return;
                            }
                        }

                        FloatMsg.Show(Properties.Resources.Str08301, this);

                        ChangeMftName(m_RowMst);
                        RefreshMftOrdMain(m_RowMst);
                        RefreshMftOrdDet(m_RowMst);
                        return;
                    }
                }
                else
                {
                    // Str08302 is shown when no stored step matches the row.
                    System.Windows.MessageBox.Show(Properties.Resources.Str08302, Properties.Resources.Str01055);
                    return;
                }
            }
            else
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str08302, Properties.Resources.Str01055);
            }
        }

        /// <summary>
        /// Deletes one step record by (midx, seq, wseq) and reports true only when the database
        /// removed at least one row.
        /// </summary>
        private bool DelMakeOrdList_M_Det(DataRow _nRow)
        {
            bool isDelYn = false;
            string sql = string.Empty;

            sql = "";
            sql = "DELETE FROM makeordlist_m";
            sql += " WHERE";
            sql += " midx = " + _nRow["midx"].ToString();
            sql += " AND seq = " + _nRow["seq"].ToString();
            sql += " AND wseq = " + _nRow["wseq"].ToString();

            if (GVar.Db.ExecuteNonQuery(sql) > 0)
            {
                isDelYn = true;
            }

            return isDelYn;
        }

        /// <summary>
        /// Resets a master row's pre_mftname and mftkey to the name and code of its latest
        /// remaining step, or to blank and 0 when no step remains.
        /// </summary>
        private void ChangeMftName(DataRow _nRowMst)
        {
            string sql = string.Empty;
            string wseq = "1";

            if (GetMakeordListDataYn(int.Parse(_nRowMst["midx"].ToString()), int.Parse(_nRowMst["seq"].ToString())))
            {
                DataTable dt = new DataTable();

                // IFNULL falls back to step 1; the text result is placed directly into the next
                // query.
                sql = "SELECT IFNULL(MAX(a.wseq),1) AS wseq FROM makeordlist_m AS a WHERE a.midx = " + _nRowMst["midx"].ToString() + " AND a.seq = " + _nRowMst["seq"].ToString();

                wseq = GVar.Db.ExecuteScalar(sql, false);

                // The name is only updated when exactly one process step matches.
                sql = "SELECT mft_code, code, name FROM mft_process_d";
                sql += " WHERE";
                sql += " mft_code = " + _nRowMst["mft_code"].ToString();
                sql += " AND code = " + wseq;

                dt = GVar.Db.GetDataTable(sql, true, false);

                if (dt != null)
                {
                    if (dt.Rows.Count == 1)
                    {
                        _nRowMst["pre_mftname"] = dt.Rows[0]["name"].ToString();
                        _nRowMst["mftkey"] = int.Parse(dt.Rows[0]["code"].ToString());
                        _nRowMst.AcceptChanges();
                    }
                }
            }
            else
            {
                _nRowMst["pre_mftname"] = "";
                _nRowMst["mftkey"] = 0;
                _nRowMst.AcceptChanges();
            }

        }

        /// <summary>
        /// True when a makelist_m record points at this order line through makeord_midx and
        /// makeord_seq. It accepts step rows and master rows alike, since both carry midx and seq.
        /// </summary>
        private bool CheckMakeListYn(DataRow _nRow)
        {
            bool checkYn = false;

            if (GVar.Db.GetRowCount("makelist_m", "makeord_midx = " + _nRow["midx"].ToString() + " AND makeord_seq = " + _nRow["seq"].ToString(), false) > 0)
            {
                checkYn = true;
            }

            return checkYn;
        }

        /// <summary>
        /// Adds the components that the job path defines for this product, process and step to the
        /// order line's component list. The component grid is reloaded only when something was
        /// added and _bRefreshYn is true; the batch path passes false, since the grid shows only
        /// the focused row.
        /// </summary>
        private void AddComponent(DataRow _nRow, DataRow _nRowMst, bool _bRefreshYn = true)
        {
            bool mftOrdDetYn = false;

            DataTable dt = null;
            string sql = string.Empty;

            string mftcode = _nRowMst["mft_code"].ToString();
            string pcode = _nRowMst["pcode"].ToString();
            string seq = _nRow["wseq"].ToString();

            sql = "SELECT b.pcode, b.qty FROM makejobpath_m AS a";
            sql += " INNER JOIN makejobpath_d AS b ON a.midx = b.midx";
            sql += " WHERE";
            sql += " a.makemode = " + ((int)m_BomMode).ToString();
            sql += " AND a.pcode = " + pcode;
            sql += " AND a.mft_code = " + mftcode;
            // The job-path rows are matched on b.seq equal to the step's wseq, so components are
            // tied to process step codes.
            sql += " AND b.seq = " + seq;

            dt = GVar.Db.GetDataTable(sql, true, false);

            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow nR = dt.Rows[i];

                    if(InsetComponent(nR, _nRowMst))
                    {
                        mftOrdDetYn = true;
                    }

                }
            }

            // Components already on the line are skipped, so a step whose components all exist
            // leads to no reload.
            if (mftOrdDetYn == true)
            {
                if (_bRefreshYn == true)
                {
                    RefreshMftOrdDet(_nRowMst);
                }
            }
        }

        /// <summary>
        /// Inserts one job-path component into makeordlist_d for the master row's line and returns
        /// true only if a new row was written. It is built in an empty table, so the bound
        /// component grid is not touched.
        /// </summary>
        private bool InsetComponent(DataRow nRow, DataRow _nRowMst)
        {
            string midx = _nRowMst["midx"].ToString();
            string seq = _nRowMst["seq"].ToString();

            // A product already listed for the line is not added again and its quantity is left as
            // it is.
            if(GVar.Db.GetRowCount("makeordlist_d", "midx = " + midx + " AND seq = " + seq + " AND pcode = " + nRow["pcode"].ToString(), true) > 0)
            {
                return false;
            }

            DataTable tb = m_dbObject_Det.GetEmptyDataTable();

            DataRow dr = m_dbObject_Det.GetNewRow_Each(tb);

            dr["midx"] = midx;
            dr["seq"] = seq;
            dr["pcode"] = nRow["pcode"];
            dr["qty"] = double.Parse(nRow["qty"].ToString());
            dr["data_creator"] = GVar.LoginUser.UserCode;
            dr["data_updater"] = GVar.LoginUser.UserCode;

            if (m_dbObject_Det.IsValidInput(SaveMode.ADDNEW, dr) == false)
            {
                return false;
            }

            if (m_dbObject_Det.InsertRow(dr, true) == false)
            {
                return false;
            }

            return true;
        }

        private void dataview_Pm_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            if (dataGrid_Pm.View.ActiveEditor == null)
            {
                return;
            }

        }

        /// <summary>
        /// Saves a step-row edit. Editing a cell of the pending Added row saves it as a finished
        /// step, the same way the cell button does, but never creates a production record. Edits to
        /// saved steps are written as updates.
        /// </summary>
        private void dataview_Pm_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            bool isLastMft = false;

            object newValue = e.Value;
            var rowView = (DataRowView)e.Row;
            DataRow row = rowView.Row;

            // A cleared cell is replaced by the column type's non-null default, both in the row
            // and for the comparison below.
            if (newValue == System.DBNull.Value)
            {
                newValue = GVar.Db.GetDbNotNullValue(m_MakeOrdList_M_Table.Columns[e.Column.FieldName].DataType);
                row[e.Column.FieldName] = newValue;
            }

            // Unlike the component grid, there is no forced-save flag here, so an unchanged value
            // always exits.
            if (e.OldValue == newValue || e.OldValue.Equals(newValue))
            {
                return;
            }

            int nListIndex = dataGrid_Pm.GetListIndexByRowHandle(e.RowHandle);

            if(row["lastyn"].ToString() == "1")
            {
                isLastMft = true;
            }

            if (row.RowState == DataRowState.Added)
            {
                DataRow dr_NewMain = row;

                if (m_dbObject_Main.IsValidInput(SaveMode.ADDNEW, dr_NewMain) == false)
                {
                    if (m_dbObject_Main.LastInvalidErrMessage != string.Empty)
                    {
                        System.Windows.MessageBox.Show(m_dbObject_Main.LastInvalidErrMessage);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                    }

                    // A failed check on the pending row restores the edited cell.
                    dr_NewMain[e.Column.FieldName] = e.OldValue;

                    return;
                }

                // Only a successful insert updates the master row's step name and queues the next
                // step.
                if (m_dbObject_Main.InsertRow(dr_NewMain, true) == true)
                {
                    m_RowMst["pre_mftname"] = dr_NewMain["wname"];
                    m_RowMst.AcceptChanges();
                    
                    if(isLastMft == false)
                    {
                        AddNewRow_NextMft();
                    }

                    AddComponent(dr_NewMain, m_RowMst);
            }
            }
            else
            {
                // A pending edit is ended before the update, as in the component grid.
                if (row.RowState == DataRowState.Unchanged)
                {
                    if (row.HasVersion(DataRowVersion.Proposed))
                        row.EndEdit();
                }

                if (UpdateDetail_Mftm(row) == false)
                {
                    row.RejectChanges();
                }
            }
        }

        /// <summary>
        /// Stamps the current user and writes an edited step, after validation.
        /// </summary>
        private bool UpdateDetail_Mftm(DataRow _dtRow)
        {
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            if (m_dbObject_Main.IsValidInput(SaveMode.EDIT, _dtRow) == false)
            {
                if (m_dbObject_Main.LastInvalidErrMessage != string.Empty)
                {
                    System.Windows.MessageBox.Show(m_dbObject_Main.LastInvalidErrMessage);
                }
                else
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                }

                return false;
            }

            if (m_dbObject_Main.UpdateRow(_dtRow, true) == false)
                return false;

            return true;
        }

        private void btnBf_Click(object sender, RoutedEventArgs e)
        {
            PackageMakeProc(0);
        }

        private void btnAf_Click(object sender, RoutedEventArgs e)
        {
            PackageMakeProc(1);
        }

        /// <summary>
        /// 0 cancels the latest step and 1 advances one step, for every selected main row, after
        /// checking that there is a result and a selection.
        /// </summary>
        private void PackageMakeProc(int _iType)
        {
            if (IsValidPackgeMakeProc_Main() == false)
            {
                return;
            }
            if(_iType == 0)
            {
                TotalCancleMft_Mst();
            }
            else
            {
                TotalNextMft_Mst();
            }
        }

        /// <summary>
        /// Advances each selected order line by one step and counts the successes; the step and
        /// component grids are reloaded once at the end, for the focused row only.
        /// </summary>
        private void TotalNextMft_Mst()
        {
            int allCnt = 0;
            int sucCnt = 0;
            allCnt = dataGrid_Main.SelectedItems.Count;

            // The progress dialog counts every selected row, whether or not its advance succeeds.
            ProgressDialog prgWnd = new ProgressDialog();
            prgWnd.Show(Owner, Properties.Resources.Str08306, (double)allCnt);

            foreach (DataRowView drv in dataGrid_Main.SelectedItems)
            {
                if (TotalNextMft_Det(drv.Row))
                {
                    sucCnt++;

                }
                prgWnd.Increase();
            }
            prgWnd.Close();

            // m_RowMst must refer to a focused row for this refresh.
            if(sucCnt > 0)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;

                RefreshMftOrdMain(m_RowMst);
                RefreshMftOrdDet(m_RowMst);

                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Advances one order line: it records the next process step as finished, carrying forward
        /// the good quantity, or creates the production record when no step is left. Example:
        /// process codes 1, 2, 3 with steps 1 and 2 recorded inserts step 3 with step 2's qty -
        /// badqty; a later call finds no code above 3 and outputs step 3.
        /// </summary>
        private bool TotalNextMft_Det(DataRow _nRow)
        {
            string sql = string.Empty;
            DataTable dt = null;
            DataTable dt_mftList = null;
            DataTable copyTb = null;
            DataRow dr_NewMft = null;

            int iWseqChk = 0;
            string sWname = string.Empty;
            string sNext = "생산처리";
            double dQty = 0;

            // With no recorded steps, the first step receives the order quantity.
            dQty = double.Parse(_nRow["qty"].ToString());

            sql = "";
            sql = "SELECT a.wseq, a.qty, a.badqty, a.qty - a.badqty AS difqty";
            sql += " FROM makeordlist_m AS a";
            sql += " WHERE";
            sql += " a.midx = " + _nRow["midx"].ToString();
            sql += " AND a.seq = " + _nRow["seq"].ToString();
            sql += " ORDER BY a.wseq DESC";

            dt = GVar.Db.GetDataTable(sql, true, false);

            if (dt != null && dt.Rows.Count > 0)
            {
                iWseqChk = int.Parse(dt.Rows[0]["wseq"].ToString());
                dQty = double.Parse(dt.Rows[0]["difqty"].ToString());
            }

            // The remaining steps are those with a code above the latest recorded wseq.
            sql = "";
            sql = "SELECT a.code, a.name FROM mft_process_d AS a";
            sql += " WHERE";
            sql += " a.mft_code = " + _nRow["mft_code"].ToString();
            sql += " AND a.code > " + iWseqChk.ToString();
            sql += " ORDER BY a.code asc";

            dt_mftList = GVar.Db.GetDataTable(sql, true, false);

            if (dt_mftList != null && dt_mftList.Rows.Count > 0)
            {
                if (dt_mftList.Rows.Count > 1)
                {
                    sNext = dt_mftList.Rows[1]["name"].ToString();
                }

                iWseqChk = int.Parse(dt_mftList.Rows[0]["code"].ToString());
                sWname = dt_mftList.Rows[0]["name"].ToString();

                // Cloning the bound step table gives the same schema without adding the row to
                // dataGrid_Pm. It needs m_MakeOrdList_M_Table to have been loaded by focusing a
                // main row.
                copyTb = m_MakeOrdList_M_Table.Clone();

                dr_NewMft = m_dbObject_Main.GetNewRow_Each(copyTb);

                dr_NewMft["next"] = sNext;
                if (sNext == "생산처리")
                {
                    dr_NewMft["lastyn"] = 1;
                }
                else
                {
                    dr_NewMft["lastyn"] = 0;
                }

                dr_NewMft["midx"] = _nRow["midx"];
                dr_NewMft["seq"] = _nRow["seq"];
                dr_NewMft["wseq"] = iWseqChk;
                dr_NewMft["wname"] = sWname;
                dr_NewMft["qty"] = dQty;
                dr_NewMft["badqty"] = 0;
                dr_NewMft["data_creator"] = GVar.LoginUser.UserCode;
                dr_NewMft["data_updater"] = GVar.LoginUser.UserCode;

                if(dr_NewMft != null)
                {
                    if(m_dbObject_Main.IsValidInput(SaveMode.ADDNEW, dr_NewMft) == false)
                    {
                        return false;
                    }

                    // After the insert, the grid row's step name and key show the new step, and
                    // job-path components are added without reloading the grid.
                    if (m_dbObject_Main.InsertRow(dr_NewMft, true) == true)
                    {
                        _nRow["pre_mftname"] = dr_NewMft["wname"];
                        _nRow["mftkey"] = dr_NewMft["wseq"];
                        _nRow.AcceptChanges();


                        AddComponent(dr_NewMft, _nRow, false);
                    }
                }
            }

            // A null new row here means no process step was left, so the latest recorded step is
            // the final one.
            if (dr_NewMft == null)
            {
                // A line with no recorded steps (wseq 0) gets neither a step nor a production
                // record.
                if (iWseqChk > 0)
                {
                    sql = "SELECT";
                    sql += " a.midx, a.seq, a.wseq, a.trun, a.wname, a.qty, a.badqty,";
                    sql += " a.data_created, a.data_creator, a.data_updated, a.data_updater, '' as next, 0 as lastyn";
                    sql += " FROM makeordlist_m AS a";
                    sql += " WHERE";
                    sql += " a.midx = " + _nRow["midx"]?.ToString();
                    sql += " AND a.seq = " + _nRow["seq"]?.ToString();
                    sql += " AND a.wseq = " + iWseqChk.ToString();
                    sql += " ORDER BY a.wseq";

                    dt = GVar.Db.GetDataTable(sql, true, false);

                    if (dt != null)
                    {
                        if (dt.Rows.Count > 0)
                        {
                            // Output runs with messages off. A line that already has a record
                            // counts as a failure; a failed output still returns true.
                            if (CheckMakeListYn(dt.Rows[0]) == false)
                            {
                                MakeListOut(dt.Rows[0], _nRow, true);
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }

                }
            }

            return true;
        }

        /// <summary>
        /// Removes the latest step from each selected order line, then reloads the grids for the
        /// focused row if at least one removal succeeded.
        /// </summary>
        private void TotalCancleMft_Mst()
        {
            int allCnt = 0;
            int sucCnt = 0;
            allCnt = dataGrid_Main.SelectedItems.Count;
            ProgressDialog prgWnd = new ProgressDialog();
            prgWnd.Show(Owner, Properties.Resources.Str08307, (double)allCnt);

            foreach (DataRowView drv in dataGrid_Main.SelectedItems)
            {
                if (TotalCancleMft_Det(drv.Row))
                {
                    sucCnt++;

                }
                prgWnd.Increase();
            }
            prgWnd.Close();

            if (sucCnt > 0)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;

                RefreshMftOrdMain(m_RowMst);
                RefreshMftOrdDet(m_RowMst);

                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Removes the highest-numbered step of one order line and resets the master row's step
        /// name. It returns false when there is no step, when the step row cannot be read, when a
        /// production record exists, or when the delete removes nothing.
        /// </summary>
        private bool TotalCancleMft_Det(DataRow _nRow)
        {
            int maxWseq = 0;
            string sql = string.Empty;
            DataTable dt = null;

            sql = "SELECT";
            sql += " IFNULL(MAX(a.wseq), 0) AS wseq";
            sql += " FROM makeordlist_m AS a";
            sql += " WHERE";
            sql += " a.midx = " + _nRow["midx"].ToString();
            sql += " AND a.seq = " + _nRow["seq"].ToString();

            // IFNULL turns a line with no steps into 0.
            maxWseq = int.Parse(GVar.Db.ExecuteScalar(sql, true));

            if (maxWseq == 0)
            {
                return false;
            }

            sql = "SELECT";
            sql += " a.midx, a.seq, a.wseq, a.trun, a.wname, a.qty, a.badqty,";
            sql += " a.data_created, a.data_creator, a.data_updated, a.data_updater, '' as next, 0 as lastyn";
            sql += " FROM makeordlist_m AS a";
            sql += " WHERE";
            sql += " a.midx = " + _nRow["midx"]?.ToString();
            sql += " AND a.seq = " + _nRow["seq"]?.ToString();
            sql += " AND a.wseq = " + maxWseq.ToString();
            sql += " ORDER BY a.wseq";

            dt = GVar.Db.GetDataTable(sql, true, false);

            if (dt == null)
            {
                return false;
            }

            if(dt.Rows.Count == 0)
            {
                return false;
            }

            // A line already output keeps all of its steps.
            if(CheckMakeListYn(dt.Rows[0]) == true)
            {
                return false;
            }

            if (DelMakeOrdList_M_Det(dt.Rows[0]) == false)
            {
                return false;
            }

            ChangeMftName(_nRow);

            return true;
        }

        /// <summary>
        /// Batch actions need a searched, non-empty result and at least one selected row; each
        /// missing condition shows its own message.
        /// </summary>
        private bool IsValidPackgeMakeProc_Main()
        {
            if (m_MainTable == null)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str08308, Properties.Resources.Str01055);
                return false;
            }

            if (m_MainTable.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str08308, Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid_Main.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str08315, Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        #region 콤보박스

        /// <summary>
        /// Any change to a real office choice re-runs the search; the first fill is ignored.
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbOffice.Items.Count == 0)
            {
                return;
            }

            this.btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        #endregion

        #region btnQuery_Click 처리

        /// <summary>
        /// A finished product search re-runs the main search, whatever its result.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            this.btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        /// <summary>
        /// The production-record filter re-runs the search on every real change, with no setting
        /// saved.
        /// </summary>
        private void cmbMkListYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            this.btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        #endregion
    }
}
