/*
 * Runs the shared logic behind the find windows. It builds and runs a SELECT, loads the result
 * into m_dtTable with a primary key on the table object's key field, and binds it to the grid. It
 * then decides from the row count and the parameters whether to pick the single row, show the
 * dialog, offer to register a new item, or close. The usual order is: a RefreshSheetCommon
 * overload fills m_dtTable, then FormShownCommon reads it and stores the parameters. Later,
 * DataSelectCommon uses those parameters and the key to copy the chosen rows into
 * SelectedDataTable and closes the window. The optional AddLocalColumnsHandler is applied to every
 * loaded table before it is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MjLib;
using MjWpfControls;
using System.Windows;
using MjWpfForms;

namespace J3Main.BaseClasses
{
    class FindWindowHelper
    {
        /// <summary>
        /// Outcome that FormShownCommon returns for the calling window to act on. The member order
        /// must match FindWindowParamsBase.FindResult, because a value from the parameters is cast
        /// into this enum by its number.
        /// </summary>
        public enum FindResult
        {
            NONE,
            CLOSE,
            SELECTED,
            SHOW_DIALOG,
            SHOW_ADDNEW,
            SHOW_PRODADDNEW,
            SHOW_OPTIONADDNEW
        }
        FindSetupWindow m_FindSetupWindow;
        DbObject.TableBase m_dbObject;
        IConfigManager m_cfgForm;
        AddLocalColumnsHandler m_addLocalColumnsHandler;
        Window m_window;
        MjDataGrid m_dataGrid;
        string m_caption;
        string m_tblAlias;
        public System.Data.DataTable SelectedDataTable { get; set; }
        public string CallType { get; set; }

        /// <summary>
        /// The grid's current data, keyed on the key field. It is disposed and replaced by each
        /// RefreshSheetCommon overload and read by FormShownCommon and DataSelectCommon, so one of
        /// those overloads must run first.
        /// </summary>
        public System.Data.DataTable m_dtTable { get; set; }

        FindWindowParamsBase m_parms;
        /// <summary>
        /// Filled by InitStoreHouses only when RefreshSheetRowCommon is asked for storehouse
        /// columns.
        /// </summary>
        System.Data.DataTable m_dtStoreHouses;
        /// <summary>
        /// Static, so every helper shares it and each InitMutilPrice call replaces it for all of
        /// them.
        /// </summary>
        static System.Data.DataTable m_dtMutilPrice;

        /// <summary>
        /// _tblAlias is put in front of the code column in the WHERE and ORDER BY clauses that this
        /// helper generates.
        /// </summary>
        public FindWindowHelper(Window _win, MjDataGrid _mjDataGrid, string _caption, DbObject.TableBase _dbObject, FindSetupWindow _setupWindow, IConfigManager _config, string _tblAlias = "a", AddLocalColumnsHandler _addLocalColumnsHandler = null)
        {
            m_window = _win;
            m_dataGrid = _mjDataGrid;
            m_caption = _caption;
            m_dbObject = _dbObject;
            m_FindSetupWindow = _setupWindow;
            m_cfgForm = _config;
            m_tblAlias = _tblAlias;
            m_addLocalColumnsHandler = _addLocalColumnsHandler;
        }

        /// <summary>
        /// Needs m_dtTable already loaded, and stores _parms for DataSelectCommon. One row together
        /// with a search word or IsFilterCCode is chosen at once. A single row with neither of
        /// those falls through to the final SHOW_DIALOG. Zero rows go to the register-or-close
        /// branches below, and any other count shows the dialog.
        /// </summary>
        public FindResult FormShownCommon(FindWindowParamsBase _parms, string _sErrorMessage = "")
        {

            m_parms = _parms;
            if (m_dtTable.Rows.Count == 1)
            {
                //값없는 카드검색 창열리지 않으며 하나 선택됨.
                if (!string.IsNullOrEmpty(_parms.FindText) || _parms.IsFilterCCode)
                {
                    //상품검색에서 체크 헤제되었을때 검색된 상품이 한개일때 바로 선택 될수 있도록 => 옵션주어 1건 활성화 시킬때 
                    if (bool.Parse(GVar.ConfigPC.GetValue("상품검색시1건활성화", "False")))
                    {
                        // Reached only when the PC setting 상품검색시1건활성화 parses as true; bool.Parse
                        // throws on any value other than True or False. In the listed product
                        // windows the dialog opens instead, so the single match is shown rather
                        // than taken.
                        if (m_window.GetType() == typeof(ProductFindWindow) || m_window.GetType() == typeof(ProductInformalFindWindow) || m_window.GetType() == typeof(ProductFindWindow_Quick) || m_window.GetType() == typeof(ProductInformalFindWindow_Quick) || m_window.GetType() == typeof(ProductDalvazoFindWindow)) return FindResult.SHOW_DIALOG;
                    }

                    return FindResult.SELECTED;
                }
            }

            if (m_dtTable.Rows.Count == 0)
            {
                // An empty result with no search word shows an error and keeps the dialog.
                // _sErrorMessage replaces the default resource text when it is given.
                if (string.IsNullOrEmpty(_parms.FindText))
                {
                    if (_sErrorMessage == "")
                    {
                        MessageBox.Show(J3Main.Properties.Resources.Str03665);
                    }
                    else
                    {
                        MessageBox.Show(_sErrorMessage);
                    }
                    return FindResult.SHOW_DIALOG;
                }

                // Tested before IsAllowProdAddNew and IsAllowOptionAddNew, so it wins when several
                // of these flags are set.
                if (_parms.IsAllowAddNew)
                {
                    // 상품 등록 
                    if (GVar.License.bWelrarioAgencyYn)
                        if (m_window.GetType() == typeof(ProductFindWindow) || m_window.GetType() == typeof(ProductFindWindow_Quick) || m_window.GetType() == typeof(ProductInformalFindWindow) || m_window.GetType() == typeof(ProductInformalFindWindow_Quick))
                        {
                            // With that license flag, the four product windows listed only report
                            // the missing word and close, without offering registration.
                            MessageBox.Show(string.Format(Properties.Resources.Str03664, _parms.FindText, m_caption));
                            return FindResult.CLOSE;
                        }

                    // Yes leads to SHOW_ADDNEW; No or dismissing the box leads to CLOSE.
                    if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str03664 + "\n" + Properties.Resources.Str03700, _parms.FindText, m_caption), m_caption + " " + Properties.Resources.Str01260/*등록*/) == MessageBoxResult.Yes)
                        return FindResult.SHOW_ADDNEW;
                    else
                        return FindResult.CLOSE;
                }
                else
                {
                    if (_parms.IsAllowProdAddNew)
                    {
                        // In product windows the answer comes from the parameters instead of a
                        // prompt. When m_FindResultReturnYn is false, control leaves this branch
                        // and reaches the final SHOW_DIALOG.
                        if (m_window.GetType() == typeof(ProductFindWindow) || m_window.GetType() == typeof(ProductFindWindow_Quick) || m_window.GetType() == typeof(ProductInformalFindWindow) || m_window.GetType() == typeof(ProductInformalFindWindow_Quick) || m_window.GetType() == typeof(ProductDalvazoFindWindow))
                        {
                            if (_parms.m_FindResultReturnYn)
                            {
                                return (FindResult)_parms.m_FindResultReturn;
                            }
                        }
                        else
                        {
                            // Cancel, or closing the box, gives CLOSE.
                            MessageBoxResult msr = MsgBox.ShowYesNoCancel(string.Format(Properties.Resources.Str03664 + "\n\n" + Properties.Resources.Str03701, _parms.FindText, m_caption), m_caption + " " + Properties.Resources.Str01260/*등록*/);
                            if (msr == MessageBoxResult.Yes)//기본코드등록 하기
                                return FindResult.SHOW_ADDNEW;
                            else if (msr == MessageBoxResult.No)//상품검색창에 찾은단어 넣어주기
                                return FindResult.SHOW_PRODADDNEW;
                            else
                                return FindResult.CLOSE;
                        }
                    }
                    else
                    {
                        if (_parms.IsAllowOptionAddNew)
                        {
                            MessageBoxResult msr = MsgBox.ShowYesNoCancel(string.Format(Properties.Resources.Str03664 + "\n\n" + Properties.Resources.Str14244, _parms.FindText, m_caption), m_caption + " " + Properties.Resources.Str01260/*등록*/);
                            if (msr == MessageBoxResult.Yes)//기본코드등록 하기
                                return FindResult.SHOW_ADDNEW;
                            else if (msr == MessageBoxResult.No)
                                return FindResult.SHOW_OPTIONADDNEW;
                            else
                                return FindResult.CLOSE;
                        }
                        else
                        {
                            // AcntBriefsFindWindow closes without a message; every other window
                            // first reports the search word and caption.
                            if (m_window.GetType() != typeof(AcntBriefsFindWindow)) MessageBox.Show(string.Format(Properties.Resources.Str03664, _parms.FindText, m_caption));
                            return FindResult.CLOSE;
                        }
                    }
                }
            }
            return FindResult.SHOW_DIALOG;
        }

        /// <summary>
        /// Copies the chosen rows into SelectedDataTable, then closes the window with DialogResult
        /// true. It returns false and leaves the window open when no row is focused or selected. It
        /// reads m_parms, so FormShownCommon must have run first.
        /// </summary>
        public bool DataSelectCommon()
        {
            if (!m_parms.IsAllowMultiSelect)
            {
                int rowHandle = m_dataGrid.View.FocusedRowHandle;
                if (rowHandle < 0)
                {
                    MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                    return false;
                }
                // Clone copies the structure but no rows, so ImportRow below fills it with only
                // the chosen rows.
                SelectedDataTable = m_dtTable.Clone();
                string sRowKey = GetRowKey(rowHandle);
                if (sRowKey == null)
                {
                    MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                    return false;
                }

                // Rows.Find relies on the primary key that the RefreshSheetCommon overloads create
                // on the key field.
                SelectedDataTable.ImportRow(m_dtTable.Rows.Find(sRowKey));
            }
            else
            {
                // In multi-select mode with nothing checked, the focused row is selected, so a
                // plain pick still returns one row.
                if (m_dataGrid.SelectedItems.Count == 0)
                {
                    if (m_dataGrid.View.FocusedRowHandle < 0)
                    {
                        MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                        return false;
                    }

                    m_dataGrid.SelectItem(m_dataGrid.View.FocusedRowHandle);
                }

                SelectedDataTable = m_dtTable.Clone();

                string sRowKey;
                foreach (System.Data.DataRowView drv in m_dataGrid.SelectedItems)
                {
                    // Each selected item is a DataRowView over m_dtTable, and its key is looked up
                    // again in that table.
                    sRowKey = drv.Row[m_dbObject.KeyField].ToString();
                    if (sRowKey == null)
                    {
                        MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                        return false;
                    }
                    SelectedDataTable.ImportRow(m_dtTable.Rows.Find(sRowKey));
                }
            }

            m_window.DialogResult = true;
            m_window.Close();
            return true;
        }

        /// <summary>
        /// Returns the key field of the grid row at the handle as text, or null for a negative
        /// handle.
        /// </summary>
        public string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0) return null;
            return (m_dataGrid.GetRow(_rowHandle) as System.Data.DataRowView).Row[m_dbObject.KeyField].ToString();
        }

        /// <summary>
        /// Re-reads one saved record and puts it into the grid. ADDNEW and COPY import it as a new
        /// row; EDIT overwrites the matching row through GVar.Db.DataRowOverwrite. Before that, the
        /// fresh table gets the extra columns the flags ask for, all defaulting to zero, and the
        /// local-columns handler runs on it. Only the first returned row is used.
        /// </summary>
        public void RefreshSheetRowCommon(string _sqlSelect, string _code, SaveMode _savemode, string _columnname = "", bool _bAddProdctCol = false, bool _bStoreHouses = false, bool _bMutilPrice = false, int _iBizMode = 1, string _extraWhere = "")
        {
            string sql;
            // Without a column name, the match is on the alias's code column. For example, select
            // S, alias a, code 15 and extra " AND a.x=1" give "S WHERE a.code = 15 AND a.x=1".
            // _code is inserted as it is, and _extraWhere must start with its own connector.
            if (_columnname == string.Empty)
                sql = string.Format("{0} WHERE {1}.code = {2}{3}", _sqlSelect, m_tblAlias, _code, _extraWhere);
            else
                sql = string.Format("{0} WHERE {1} = {2}{3}", _sqlSelect, _columnname, _code, _extraWhere);

            System.Data.DataTable dataTable = GVar.Db.GetDataTable(sql, true, false);
            // An empty or null result returns early and leaves m_dtTable unchanged.
            if (dataTable == null || dataTable.Rows.Count < 1)
                return;
            
            // Adds the product quantity columns. The columns for the shop-manage and Cp2201
            // add-ons are added only when those config flags are on.
            if (_bAddProdctCol)
            {
                System.Data.DataColumn column = new System.Data.DataColumn("qty", typeof(double)); column.DefaultValue = 0;
                dataTable.Columns.Add(column);

                column = new System.Data.DataColumn("bowl", typeof(double)); column.DefaultValue = 0;
                dataTable.Columns.Add(column);

                column = new System.Data.DataColumn("box", typeof(double)); column.DefaultValue = 0;
                dataTable.Columns.Add(column);
                
                column = new System.Data.DataColumn("piece", typeof(double)); column.DefaultValue = 0;
                dataTable.Columns.Add(column);
                                
                column = new System.Data.DataColumn("box_jqty", typeof(double)); column.DefaultValue = 0;
                dataTable.Columns.Add(column);
                
                column = new System.Data.DataColumn("bowl_jqty", typeof(double)); column.DefaultValue = 0;
                dataTable.Columns.Add(column);

                column = new System.Data.DataColumn("piece_jqty", typeof(double)); column.DefaultValue = 0;
                dataTable.Columns.Add(column);

                System.Data.DataColumn saveQty = new System.Data.DataColumn("jqty", typeof(double)); saveQty.DefaultValue = 0;
                dataTable.Columns.Add(saveQty);

                if (GVar.ConfigDB.AddonShopManage)
                {
                    column = new System.Data.DataColumn("p_use", typeof(double)); column.DefaultValue = 0;
                    dataTable.Columns.Add(column);

                    column = new System.Data.DataColumn("rep_yn", typeof(double)); column.DefaultValue = false;
                    dataTable.Columns.Add(column);

                    column = new System.Data.DataColumn("opt_yn", typeof(double)); column.DefaultValue = false;
                    dataTable.Columns.Add(column);
                }

                if (GVar.ConfigDB.AddonCp2201Yn)
                {
                    System.Data.DataColumn blQty = new System.Data.DataColumn("blqty", typeof(double)); blQty.DefaultValue = 0;
                    dataTable.Columns.Add(blQty);
                }
                
            }

            if (_bStoreHouses)
            {
                //선택된 창고명을 Column으로 추가
                InitStoreHouses();
                System.Data.DataColumn dataColum = new System.Data.DataColumn();
                // Columns are numbered from 1, one for each storehouse of the login office. Three
                // storehouses give addstore_1, addstore_2 and addstore_3.
                for(int i = 1 ; i <= m_dtStoreHouses.Rows.Count; i++)
                {
                    dataColum = new System.Data.DataColumn("addstore_" + i.ToString(), typeof(double)); dataColum.DefaultValue = 0;
                    dataTable.Columns.Add(dataColum);
                }
            }

            if (_bMutilPrice)
            {
                // Column names use each price's seq, not its position, and only rows whose hidden
                // value reads "0" get a column. With seq 1 and 3 visible and seq 2 hidden, the
                // columns are addMutil_1 and addMutil_3.
                InitMutilPrice(_iBizMode);
                for (int i = 0; i < m_dtMutilPrice.Rows.Count; i++)
                {
                    System.Data.DataRow dr = m_dtMutilPrice.Rows[i];
                    if (dataTable != null && dr["hidden"].ToString() == "0")
                    {
                        System.Data.DataColumn dataColum = new System.Data.DataColumn("addMutil_" + dr["seq"].ToString(), typeof(double)); dataColum.DefaultValue = 0;
                        dataTable.Columns.Add(dataColum);
                    }
                }             
            }   

            if (m_addLocalColumnsHandler != null)
            {
                m_addLocalColumnsHandler(dataTable);
            }

            System.Data.DataRow dataRow = dataTable.Rows[0];
            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                case SaveMode.COPY:
                    m_dtTable.ImportRow(dataRow);
                    // When the imported row is the only one in the table, it is made the grid's
                    // selected item.
                    if (m_dtTable.Rows.Count == 1)
                    {
                        m_dataGrid.SelectedItem = m_dataGrid.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    }
                    break;
                case SaveMode.EDIT:
                    GVar.Db.DataRowOverwrite(dataRow, m_dtTable);
                    break;
            }
        }
        /// <summary>
        /// Builds the search query and reloads the grid. Each condition fragment starts with "
        /// AND", and the first four characters are cut off when WHERE is added, so _sqlWhere and
        /// _FindSetupAdd must also start with a four-character connector such as " AND". Example:
        /// setup condition X for the word "abc" and _sqlWhere " AND a.use=1" give "select WHERE (X)
        /// AND a.use=1 ORDER BY a.code".
        /// </summary>
        public void RefreshSheetCommon(
            string _sqlSelect, string _sqlWhere, string _findWord, J3Main.UserControls.SearchLimitBox _searchLimitBox, bool isFirstQuery = false
            , string _orderBy = "", bool _IsAllowProdAddNew = false, string _FindSetupAdd = "", string sOldCodeKey = "",List<string> sOldCodeList = null, bool bOnlyCheckItem = false,bool _isIgnoreSpace = false, bool _isNoAliasUse = false, bool _isSpaceCut = false, bool _bFocustYn = true)
        {
            string sql;
            string sWhere = string.Empty;
            string csOldCodeList = string.Empty;

            /*선택된 코드 넘기기*/
            if (sOldCodeList != null)
            {
                // Joins the passed codes with commas for an IN list: ["3","7"] becomes "3,7",
                // inserted without quotes.
                foreach (string codenlower in sOldCodeList)
                {
                    if (csOldCodeList != string.Empty)
                        csOldCodeList += ",";
                    csOldCodeList += codenlower;
                }
            }

            sql = _sqlSelect;
            // When product add-new is allowed, the search word does not become a condition. No
            // condition is added either when the setup window has no field chosen.
            if (_IsAllowProdAddNew != true)
            {
                if (_findWord != string.Empty)
                {
                    if (m_FindSetupWindow.SelCount() > 0)
                    {
                        sWhere += " AND (" + m_FindSetupWindow.GetSQL(_findWord, _isIgnoreSpace, _isSpaceCut);

                        // Runs only when the word itself holds a backslash: every run of eight
                        // backslashes in the condition becomes four.
                        if(_findWord.Contains("\\"))
                        {
                            sWhere = sWhere.Replace("\\" + "\\" + "\\" + "\\" + "\\" + "\\" + "\\" + "\\", "\\" + "\\" + "\\" + "\\");
                        }

                        if (_FindSetupAdd != string.Empty)
                            sWhere += _FindSetupAdd;

                        sWhere += ")";
                    }

                }
            }
           sWhere += _sqlWhere;
            // bOnlyCheckItem drops every other condition and lists only the passed codes. With no
            // codes, it matches sOldCodeKey = -1.
            if (bOnlyCheckItem)  //임시테이블 
            {
                if (csOldCodeList != "")
                    sql += string.Format(" WHERE {0} in ({1})", sOldCodeKey, csOldCodeList);
                else
                    sql += string.Format(" WHERE {0} = {1}", sOldCodeKey, -1);
            }
            else if (!string.IsNullOrEmpty(sWhere))
                sql += " WHERE" + sWhere.Substring(4);
            if (_orderBy == string.Empty)
            {
                // Orders by the first selected column instead of the alias's code column.
                if (_isNoAliasUse)
                {
                    sql += " ORDER BY 1";
                }
                else
                {
                    sql += " ORDER BY " + m_tblAlias + ".code";
                }
            }
            else
                sql += " ORDER BY " + _orderBy;

            // The row limit is applied last, to the finished statement that already contains ORDER
            // BY.
            if (_searchLimitBox != null && _searchLimitBox.IsChecked) sql = GVar.Db.MakeSqlLimit(sql, _searchLimitBox.GetIntValue());

            // The old table is disposed before it is replaced, and the grid is then rebound to the
            // new one.
            if (m_dtTable != null)
                m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sql, true, false);
            if (m_addLocalColumnsHandler != null)
            {
                m_addLocalColumnsHandler(m_dtTable);
            }
            // This key is what lets DataSelectCommon and RefreshSheetRowCommon find rows by key.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { m_dbObject.KeyField });
            m_dataGrid.ItemsSource = m_dtTable;

            /*선택된 코드 넘긴거 체크 표시하기*/
            if (csOldCodeList != string.Empty)
            {
                // Checks the passed codes again in the new grid. Each match is removed from the
                // caller's sOldCodeList, so that list ends up holding only the codes the result
                // did not contain. The break right after Remove is required, because continuing
                // the foreach over a changed list throws.
                for (int i = 0; i < m_dtTable.Rows.Count; i++)
                {
                    foreach (string codenlower in sOldCodeList)
                    {
                        if (m_dtTable.Rows[i]["code"].ToString().Equals(codenlower))
                        {
                            m_dataGrid.SelectItem(m_dataGrid.GetRowHandleByListIndex(i));
                            sOldCodeList.Remove(codenlower);
                            break;
                        }
                    }
                }
            }

            // An empty result shows a short floating message, except on the first query. Focus
            // moves to the grid only when rows exist and _bFocustYn is set.
            if (m_dtTable.Rows.Count == 0)
            {
                if (!isFirstQuery)
                    FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL,false, 1000);
            }
            else if (_bFocustYn)
            {
                m_dataGrid.View.Focus();
            }
        }

        /// 전달된 sql 문을 그대로 실행하는 구문
        public void RefreshSheetCommon(string _sql, bool isFirstQuery = false)
        {
            // Same load steps as the query-building overload, but the grid always takes focus when
            // rows exist.
            if (m_dtTable != null)
                m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(_sql, true, false);
            if (m_addLocalColumnsHandler != null)
            {
                m_addLocalColumnsHandler(m_dtTable);
            }
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { m_dbObject.KeyField });
            m_dataGrid.ItemsSource = m_dtTable;
            if (m_dtTable.Rows.Count == 0)
            {
                if (!isFirstQuery)
                    FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false, 1000);
            }
            else
            {
                m_dataGrid.View.Focus();
            }
        }

        public void RefreshSheetCommon(System.Data.DataTable _dtTable, bool isFirstQuery = false)
        {
            if (m_dtTable != null)
                m_dtTable.Dispose();
            // Works on a copy, so disposing m_dtTable on the next refresh and adding local columns
            // never touch the caller's table.
            m_dtTable = _dtTable.Copy();
            if (m_addLocalColumnsHandler != null)
            {
                m_addLocalColumnsHandler(m_dtTable);
            }
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { m_dbObject.KeyField });
            m_dataGrid.ItemsSource = m_dtTable;
            if (m_dtTable.Rows.Count == 0)
            {
                if (!isFirstQuery)
                    FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false, 1000);
            }
            else
            {
                m_dataGrid.View.Focus();
            }
        }

        /// <summary>
        /// Returns the first chosen row, or null when no selection has been made. A multi-select
        /// result needs SelectedDataTable itself.
        /// </summary>
        public System.Data.DataRow GetResultRowCommon()
        {
            if (SelectedDataTable != null && SelectedDataTable.Rows.Count > 0)
            {
                return SelectedDataTable.Rows[0];
            }
            return null;
        }

        /// <summary>
        /// DataSelectCommon reads SelectedItems only when the parameters allow multi-select, so
        /// this grid mode and IsAllowMultiSelect must agree.
        /// </summary>
        public void InitMultiSelectGrid()
        {
            m_dataGrid.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.Row;
            ((DevExpress.Xpf.Grid.TableView)m_dataGrid.View).ShowCheckBoxSelectorColumn = true;
        }

        public void InitOneSelectGrid()
        {
            m_dataGrid.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.None;
            ((DevExpress.Xpf.Grid.TableView)m_dataGrid.View).RetainSelectionOnClickOutsideCheckBoxSelector = true;
            ((DevExpress.Xpf.Grid.TableView)m_dataGrid.View).ShowCheckBoxSelectorColumn  = false;
        }

        /// <summary>
        /// Loads the storehouses linked to the login user's office, ordered by code. The row count
        /// sets how many addstore_ columns are added.
        /// </summary>
        private void InitStoreHouses()
        {
            string sql = string.Empty; 
            sql = "";
            sql = "SELECT b.code, b.name";
            sql += " FROM office_x_storehouse AS a";
            sql += " INNER JOIN storehouses AS b ON a.scode = b.code";
            sql += " WHERE";
            sql += " a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sql += " ORDER BY b.code";
            m_dtStoreHouses = GVar.Db.GetDataTable(sql, true, false);
        }

        /// <summary>
        /// Loads the visible multi-price entries for the login office and business type, ordered by
        /// seq; mode 2 reads the type-1 prices. An empty price name is shown as 다중단가 followed by
        /// the seq.
        /// </summary>
        private static void InitMutilPrice(int _BizMode)
        {
            string sql = string.Empty;
            sql = "";
            sql += "SELECT a.seq,";
            sql += " CASE a.pricename WHEN '' THEN CONCAT('다중단가', CAST(a.seq AS CHAR)) ELSE a.pricename END AS pricename, a.hidden";
            sql += " FROM";
            sql += " (SELECT a.ocode, a.biztype, IFNULL(b.pricename, '') AS pricename, a.seq, IFNULL(b.viewyn, 0) AS viewyn, b.hidden";
            sql += " FROM multi_price AS a";
            sql += " LEFT JOIN multi_price_name AS b ON a.biztype = b.biztype AND a.seq = b.seq";
            sql += " WHERE";
            sql += " a.ocode = " + GVar.LoginUser.OfficeCode.ToString(); 
            if (_BizMode == 2)
            {
                sql += " AND a.biztype = 1";
            }
            else
            {
                sql += " AND a.biztype = " + _BizMode.ToString(); 
            }
            sql += " GROUP BY a.ocode, a.biztype, IFNULL(b.pricename, ''), a.seq, IFNULL(b.viewyn, 1), b.hidden) AS a";
            sql += " WHERE";
            sql += " a.viewyn = 1";
            sql += " ORDER BY a.seq ASC";
            m_dtMutilPrice = GVar.Db.GetDataTable(sql, true, false);
        }
    }
}
