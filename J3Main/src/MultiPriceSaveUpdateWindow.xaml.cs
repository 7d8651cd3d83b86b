/*
 * Shows and edits the multi-price slots of one product for either sales or purchases, storing each
 * slot as a row in the multi_price table. Opening the window or picking a product runs
 * Search_Grid, which fills m_dtTable in three steps: it gets the column layout, adds one blank row
 * per slot, and copies in the saved rows for the login office. Editing a cell saves that row
 * straight away, and in all-office mode the same change is copied to every other office, matched
 * through m_officePriceTable. In copy mode nothing is written; the edits stay in m_dtTable_Buy or
 * m_dtTable_Sale for the caller. The price_cal column is computed for each cell from txtBasePrice,
 * the row's amount type and the configured unit rounding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using MjLib;
using System.Data;
using J3Main.DbObject;
using J3Main.Modules;
using MjWpfForms;
using System.Windows.Threading;
using J3Main.UserControls;

namespace J3Main
{
    public partial class MultiPriceSaveUpdateWindow
    {
        /// <summary>
        /// Table gateway for multi_price. Every insert, update and delete in this window goes
        /// through this object.
        /// </summary>
        private MultpriceTable m_dbObject;
        /// <summary>
        /// The grid's ItemsSource. It holds one row per price slot, has a primary key on seq, and
        /// is rebuilt by each Search_Grid call.
        /// </summary>
        private DataTable m_dtTable;

        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private BizMode M_BizMode;
        /// <summary>
        /// Base prices for the three calculation bases. SetPrice copies the one matching
        /// cmbBasePrice into txtBasePrice. After_Product sets all three to 0 when the product
        /// lookup fails.
        /// </summary>
        public double m_bBuyPrice = 0;
        public double m_bSalePrice = 0;
        public double m_bBasePrice = 0;
        /// <summary>
        /// Stays true until Window_Loaded ends, so that setting cmbBasePrice during load does not
        /// run the confirm-and-persist logic in cmbBasePrice_SelectionChanged.
        /// </summary>
        private bool m_IsFirstLoad = true;
        public SaveMode m_saveMode;
        public int m_OrginPcode = 0;
        /// <summary>
        /// In copy mode Search_Grid points one of these at m_dtTable itself, so grid edits show up
        /// here without any database write.
        /// </summary>
        public DataTable m_dtTable_Buy;
        public DataTable m_dtTable_Sale;
        /// <summary>
        /// Set to true after any successful per-cell save, so the caller can tell whether anything
        /// was written.
        /// </summary>
        public bool m_bSaveYn = false;
        /// <summary>
        /// The cmbBasePrice index that was last accepted. The selection handler uses it to skip
        /// re-selecting the same entry and to restore the combo when a change is refused.
        /// </summary>
        private int m_BasePricePosition = 0;
        /// <summary>
        /// True only while a biz-type radio handler is setting cmbBasePrice, so that change does
        /// not count as a user change of the calculation base.
        /// </summary>
        private Boolean m_bizmodePriceYn = false;
        private bool m_bMultiPriceChange = false;

        
        public MultiPriceSaveUpdateWindow(BizMode _bizmode)
        {
            InitializeComponent();
            // Each window keeps its own form and grid configuration, looked up by the window's
            // type name.
            m_dbObject = new MultpriceTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            M_BizMode = _bizmode;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Closes the window at once if the shared load routine reports failure, before any
            // controls are set up.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            m_IsFirstLoad = true;
            if (M_BizMode == BizMode.SALE)
            {
                rdoSale.IsChecked = true;
                // Maps the configured base type to a combo index: 0 for buy price, 1 for sale
                // price, 2 for base price. Any other value leaves the combo's index as it was.
                switch (GVar.ConfigDB.SaleMultiPriceBaseType.ToString())
                {
                    case "BuyPrice": cmbBasePrice.SelectedIndex = 0; break;
                    case "SalePrice": cmbBasePrice.SelectedIndex = 1; break;
                    case "BasePrice": cmbBasePrice.SelectedIndex = 2; break;
                }
            }
            else
            {
                rdoBuy.IsChecked = true;
                switch (GVar.ConfigDB.BuyMultiPriceBaseType.ToString())
                {
                    case "BuyPrice": cmbBasePrice.SelectedIndex = 0; break;
                    case "SalePrice": cmbBasePrice.SelectedIndex = 1; break;
                    case "BasePrice": cmbBasePrice.SelectedIndex = 2; break;
                }
            }
            // Records the starting base so the first real selection change has something to
            // compare against and revert to.
            m_BasePricePosition = cmbBasePrice.SelectedIndex;
            InitSpread();

            // The all-office option is a stored setting, read as text and parsed as a bool, with
            // false as the default. Only admins can change it.
            this.chkAllOffice.IsChecked = bool.Parse(GVar.ConfigDB.GetValue("상품_모든사업장_다중단가_적용(일반)", false.ToString()));
            this.IsAllOffice = (this.chkAllOffice.IsChecked == true);

            if (!GVar.LoginUser.IsAdmin)
            {
                this.chkAllOffice.IsEnabled = false;
            }

            // One distinct office code means there are no other offices to copy to, so all-office
            // mode is forced off and locked. It is also locked when the query returns no table.
            m_officeTable = GVar.Db.GetDataTable("select code from offices group by code");
            if (m_officeTable == null || m_officeTable.Rows.Count == 1)
            {
                this.IsAllOffice = false;
                this.chkAllOffice.IsChecked = false;
                this.chkAllOffice.IsEnabled = false;
            }

            // From here on, changes to cmbBasePrice are treated as user actions.
            m_IsFirstLoad = false;
        }

        /// <summary>
        /// Sets up the grid's look and number formats. It also shows or hides the calculated-price
        /// column to match the selected base. A buy-price base hides it for users who may not see
        /// buy prices.
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("price_cal", GVar.ConfigDB.OptPriceDecNum);

            this.txtBasePrice.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;

            // Code group 22 supplies the price-type choices. dataGrid1_PreviewKeyDown lets keys 1
            // to 4 pick the first four of them.
            this.cmbPriceType.ItemsSource = GMod.GetCodeDictionary(22);

            if (cmbBasePrice.SelectedIndex == (int)0)
            {
                if (!GVar.Auth.IsShowBuyPrice)
                {
                    txtBasePrice.Visibility = Visibility.Hidden;
                    labBasePrice.Visibility = Visibility.Hidden;
                    dataGrid1.Columns.GetColumnByFieldName("price_cal").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("price_cal").ShowInColumnChooser = false;
                }
                else
                {
                    txtBasePrice.Visibility = Visibility.Visible;
                    labBasePrice.Visibility = Visibility.Visible;
                    dataGrid1.Columns.GetColumnByFieldName("price_cal").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("price_cal").ShowInColumnChooser = true;
                }
            }
            else if (cmbBasePrice.SelectedIndex == (int)1)
            {
                txtBasePrice.Visibility = Visibility.Visible;
                labBasePrice.Visibility = Visibility.Visible;
                dataGrid1.Columns.GetColumnByFieldName("price_cal").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("price_cal").ShowInColumnChooser = true;
            }
            else if (cmbBasePrice.SelectedIndex == (int)2)
            {
                txtBasePrice.Visibility = Visibility.Visible;
                labBasePrice.Visibility = Visibility.Visible;
                dataGrid1.Columns.GetColumnByFieldName("price_cal").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("price_cal").ShowInColumnChooser = true;
            }

            if (GVar.ConfigDB.AddonToolSmart && !GVar.LoginUser.IsAdmin)
            {
                dataGrid1.SetColumnHidden("data_created", true);
                dataGrid1.SetColumnHidden("data_updated", true);
            }

            // When the stored restriction is "True", the calculation base is fixed at what the
            // configuration says, and the combo cannot be used.
            m_bMultiPriceChange = Boolean.Parse(GVar.ConfigDB.GetValue("다중단가계산기준변경제한", "False"));
            if (m_bMultiPriceChange)
            {
                cmbBasePrice.IsEnabled = false;
            }
            else
            {
                cmbBasePrice.IsEnabled = true;
            }
        }

        /// <summary>
        /// All distinct office codes. Save_MutilPrice and MinusRow loop over them to reach the
        /// offices other than the login office.
        /// </summary>
        private DataTable m_officeTable;
        /// <summary>
        /// Every office's saved rows for the current product and biz type, ordered by ocode then
        /// seq. It is searched by ocode and seq when a change is copied to other offices.
        /// </summary>
        private DataTable m_officePriceTable;

        private bool IsAllOffice = false;


        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Users without view rights close the window. Users without input rights get the
            // editable columns locked, styled like the read-only nidx column, and cannot change
            // the calculation base.
            if (!GVar.Auth.CheckAuth("MultiPriceManageUC", AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close(); return;
            }
            if (!GVar.Auth.CheckAuth("MultiPriceManageUC", AuthorityType.INPUT, false, true, true))
            {
                dataGrid1.Columns["price"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid1.Columns["price_type"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid1.Columns["remarks"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid1.Columns["price"].CellStyle = dataGrid1.Columns["nidx"].CellStyle;
                dataGrid1.Columns["price_type"].CellStyle = dataGrid1.Columns["nidx"].CellStyle;
                dataGrid1.Columns["remarks"].CellStyle = dataGrid1.Columns["nidx"].CellStyle;
                cmbBasePrice.IsEnabled = false;
            }

            // Loads the grid if the caller set a product code before showing the window. Otherwise
            // it clears the grid and the base prices.
            if (this.fbProduct.Code != "")
            {
                After_Product(true);
            }
            else
            {
                After_Product(false);
            }
            // In copy mode the rows were just loaded from m_OrginPcode, so the product field is
            // cleared for the user to choose the target product.
            if (m_saveMode == SaveMode.COPY)
            {
                fbProduct.SetTextCode("", "");
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape with no modifier key goes through the close button, so it behaves the same as
            // a click.
            if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnClose);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Shared by the template query, the login-office query and the all-office query.
        /// SetDataTableRealValue copies exactly these columns, so any change here must be made
        /// there too.
        /// </summary>
        private string GetSqlSelect() //같이 쓰는곳 조심
        {
            return "select nidx, ocode, biztype, pcode, seq, price , price_type, remarks, data_created, data_creator, data_updated, data_updater from multi_price";
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Rebuilds m_dtTable for the current product and biz type. Outside copy mode there must be
        /// a product code. The first query only supplies the table's columns and key. FirstRowsSet
        /// adds the blank slot rows, and SetDataTableRealValue fills the ones that have saved data.
        /// </summary>
        private void Search_Grid()
        {
            if (m_saveMode != SaveMode.COPY && fbProduct.Code == "") return;

            string _strSQLSelect;
            _strSQLSelect = GetSqlSelect();
            string _strWhere = "";

            // pcode = -1 is a fixed filter, not the selected product. The product's own rows are
            // read later by SetDataTableRealValue.
            _strWhere += string.Format(" and pcode = {0}", -1);
            _strWhere += string.Format(" and biztype = {0}", (int)M_BizMode);

            if (_strWhere != "")
            {
                // Substring(4) strips the leading " and" from the first condition, so the clause
                // reads "WHERE pcode = -1 and biztype = ...".
                _strSQLSelect = _strSQLSelect + " WHERE" + _strWhere.Substring(4);
            }

            _strSQLSelect += " order by seq asc";
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }
            m_dtTable = GVar.Db.GetDataTable(_strSQLSelect);
            if (m_dtTable == null) return;
            // The key on seq makes each slot number unique in the table, and GVar.Db.DataRowDelete
            // in MinusRow finds rows by seq.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "seq" });
            dataGrid1.ItemsSource = m_dtTable;
            FirstRowsSet(M_BizMode);
            SetDataTableRealValue();
            // In copy mode the public table for the current biz type is given the same table the
            // grid edits.
            if(m_saveMode == SaveMode.COPY)
            {
                if (M_BizMode == BizMode.SALE)
                {
                    m_dtTable_Sale = m_dtTable;
                }
                else if (M_BizMode == BizMode.BUY)
                {
                    m_dtTable_Buy = m_dtTable;
                }
            }
            // Refreshed on every search, so copying to other offices always works from the rows of
            // the product now shown.
            SetAllOfficeMultiPriceData();
        }

        /// <summary>
        /// Adds as many blank rows as the larger of the highest seq used for this biz type and the
        /// number of named slots for it. For example, a max seq of 4 with 2 names gives 4 rows, and
        /// a max seq of 3 with 5 names gives 5. When both are 0 the grid still gets one blank row.
        /// </summary>
        private void FirstRowsSet(BizMode _bizMode)
        {
            int _maxseq = 0;
            int _nameCnt = 0;
            int _rowAddCount = 0;

            // ifnull turns an empty multi_price into 0, so int.Parse always gets a number.
            _maxseq = int.Parse(GVar.Db.ExecuteScalar("select ifnull(max(seq),0) from multi_price where biztype = " + (int)_bizMode));
            _nameCnt = int.Parse(GVar.Db.ExecuteScalar("select count(*) from multi_price_name where biztype = " + (int)_bizMode));

            if (_maxseq + _nameCnt == 0)
            {
                AddEmptyRow();
                return;
            }

            if (_maxseq > _nameCnt)
            {
                _rowAddCount = _maxseq;
            }
            else if (_nameCnt > _maxseq)
            {
                _rowAddCount = _nameCnt;
            }
            else if (_nameCnt == _maxseq)
            {
                _rowAddCount = _maxseq;
            }

            for (int i = 0; i < _rowAddCount; i++)
            {
                AddEmptyRow();
            }
        }


        /// <summary>
        /// Reads the login office's saved rows for the product and copies them into the blank rows
        /// with the same seq. In copy mode the product is m_OrginPcode; otherwise it is the product
        /// field's code. Saved rows whose seq has no blank row are ignored.
        /// </summary>
        private void SetDataTableRealValue()
        {
            DataTable _dt = null;
            String _strSQLSelect = GetSqlSelect();
            string _strWhere = "";

            _strWhere += string.Format(" and biztype = {0}", (int)M_BizMode);
            if (m_saveMode == SaveMode.COPY)
            {
                _strWhere += string.Format(" and pcode = {0}", m_OrginPcode);
            }
            else
            {
                _strWhere += string.Format(" and pcode = {0}", GMod.ConvertToInt(fbProduct.Code));
            }
            // Only the login office is loaded into the grid. Other offices' rows are loaded
            // separately into m_officePriceTable.
            _strWhere += string.Format(" and ocode = {0}", GVar.LoginUser.OfficeCode);

            if (_strWhere != "")
            {
                _strSQLSelect = _strSQLSelect + " WHERE" + _strWhere.Substring(4);
            }

            _strSQLSelect += " order by seq asc";

            _dt = GVar.Db.GetDataTable(_strSQLSelect);

            if (_dt == null) return;

            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                DataRow _nRow = _dt.Rows[i];
                for (int j = 0; j < m_dtTable.Rows.Count; j++)
                {
                    DataRow _cRow = m_dtTable.Rows[j];
                    // Matching compares seq as text, so it does not depend on the column types of
                    // the two tables.
                    if (_nRow["seq"].ToString() == _cRow["seq"].ToString())
                    {
                        _cRow["nidx"] = _nRow["nidx"];
                        _cRow["ocode"] = _nRow["ocode"];
                        _cRow["biztype"] = _nRow["biztype"];
                        _cRow["pcode"] = _nRow["pcode"];
                        _cRow["seq"] = _nRow["seq"];
                        _cRow["price"] = _nRow["price"];
                        _cRow["price_type"] = _nRow["price_type"];
                        _cRow["remarks"] = _nRow["remarks"];
                        _cRow["data_created"] = _nRow["data_created"];
                        _cRow["data_creator"] = _nRow["data_creator"];
                        _cRow["data_updated"] = _nRow["data_updated"];
                        _cRow["data_updater"] = _nRow["data_updater"];
                    }
                }
            }
            // Marks the filled rows as unchanged, so the loaded values are not treated as edits.
            m_dtTable.AcceptChanges();
        }

        /// <summary>
        /// Loads the product's rows for every office, because this query has no ocode filter.
        /// Save_MutilPrice and MinusRow search this table by ocode and seq to find each other
        /// office's matching slot.
        /// </summary>
        private void SetAllOfficeMultiPriceData()
        {
            string _strSQLSelect = GetSqlSelect();
            string _strWhere = "";

            _strWhere += string.Format(" and biztype = {0}", (int)M_BizMode);
            if (m_saveMode == SaveMode.COPY)
            {
                _strWhere += string.Format(" and pcode = {0}", m_OrginPcode);
            }
            else
            {
                _strWhere += string.Format(" and pcode = {0}", GMod.ConvertToInt(fbProduct.Code));
            }

            if (_strWhere != "")
            {
                _strSQLSelect = _strSQLSelect + " WHERE" + _strWhere.Substring(4);
            }

            _strSQLSelect += " order by ocode, seq";

            if (m_officePriceTable != null)
            {
                m_officePriceTable.Dispose();
                m_officePriceTable = null;
            }
            m_officePriceTable = GVar.Db.GetDataTable(_strSQLSelect);
        }

        /// <summary>
        /// Saves a row as soon as one of its cells changes. In copy mode it only accepts changes on
        /// the public table, with no database write. A row whose price is empty is not saved.
        /// </summary>
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (m_saveMode == SaveMode.COPY)
            {
                if (M_BizMode == BizMode.SALE)
                {
                    DataRow _nRow = m_dtTable_Sale.Rows[e.RowHandle];
                    m_dtTable_Sale.AcceptChanges();
                }
                else if (M_BizMode == BizMode.BUY)
                {
                    DataRow _nRow = m_dtTable_Buy.Rows[e.RowHandle];
                    m_dtTable_Buy.AcceptChanges();
                }
                return;
            }

            // The row handle is turned into a list index first, because sorting or filtering in
            // the grid can make handles differ from table positions.
            DataRow nRow = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)];
            if (nRow["price"].ToString() == string.Empty)
            {
                return;
            }

            if (!Save_MutilPrice(nRow))
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }
            m_bSaveYn = true;

            if (m_dtTable != null)
            {
                m_dtTable.AcceptChanges();
            }
        }

        /// <summary>
        /// Inserts a row whose nidx is -1, meaning a blank slot, and updates any other row. The
        /// result reflects only this first write. In all-office mode it then copies price, type and
        /// remarks to every other office's row with the same seq, or inserts a new row for an
        /// office that has none. Failures in that copying are not reported.
        /// </summary>
        private bool Save_MutilPrice(DataRow _nRow)
        {
            bool bSaveMod = false;

            if (_nRow["nidx"].ToString() == "-1")
                bSaveMod = true;
            else
                bSaveMod = false;


            if (bSaveMod == true)
            {
                if (!DbInsert(_nRow))
                {
                    return false;
                }
            }
            else
            {
                if (!DbUpdate(_nRow))
                {
                    return false;
                }
            }
            if (IsAllOffice && m_officePriceTable != null)
            {
                int lastR = m_officeTable.Rows.Count;
                int officecode = 0;

                for (int i = 0; i < lastR; i++)
                {
                    officecode = GMod.ConvertToInt(m_officeTable.Rows[i]["code"]);
                    // The login office was already written above, so the loop skips it.
                    if (officecode != GVar.LoginUser.OfficeCode)
                    {
                        DataRow[] _nRows = m_officePriceTable.Select(string.Format("ocode = {0} AND seq = {1}", officecode, _nRow["seq"]));
                        if (_nRows.Length > 0)
                        {
                            DataRow _nRowUpdate = _nRows[0];                            
                            _nRowUpdate["price"] = _nRow["price"];
                            _nRowUpdate["price_type"] = _nRow["price_type"];
                            _nRowUpdate["remarks"] = _nRow["remarks"];

                            // Accepts the copied row only after the database update succeeds. If
                            // the update fails, the cached row stays marked as changed.
                            if (DbUpdate(_nRowUpdate))
                            {
                                _nRowUpdate.AcceptChanges();
                            }
                        }
                        else
                        {
                            DataRow _newRow = m_officePriceTable.NewRow();

                            // Copies every column from the source row, then overrides nidx and
                            // ocode so the copy belongs to the other office.
                            _newRow.ItemArray = _nRow.ItemArray;
                            _newRow["nidx"] = 0;
                            _newRow["ocode"] = officecode;
                            m_officePriceTable.Rows.Add(_newRow);
                            // If the insert fails, the new row is removed from the cache, so a
                            // later search by ocode and seq will not find an office row that does
                            // not exist.
                            if (!DbInsert(_newRow))
                            {
                                m_officePriceTable.Rows.Remove(_newRow);
                            }
                        }
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Marks the login user as creator and updater, then accepts the row only if the insert
        /// succeeds. On failure the row keeps its pending state.
        /// </summary>
        private bool DbInsert(DataRow _nRow)
        {
            _nRow["data_creator"] = GVar.LoginUser.UserCode;
            _nRow["data_updater"] = GVar.LoginUser.UserCode;

            if (!m_dbObject.InsertRow(_nRow))
            {
                return false;
            }

            _nRow.AcceptChanges();
            return true;
        }

        private bool DbUpdate(DataRow _nRow)
        {
            // These static ProductTable values are set immediately before each update. Each update
            // therefore carries this window's name and a label made of the biz type and the row's
            // seq.
            ProductTable.window_name = GetType().Name;
            ProductTable.remarks = (M_BizMode == BizMode.SALE ? "매출" : "매입") + " 다중단가" + _nRow["seq"].ToString();
            _nRow["data_updater"] = GVar.LoginUser.UserCode;
            return m_dbObject.UpdateRow(_nRow);
        }

        /// <summary>
        /// Builds a blank slot row. nidx -1 marks a row that is not yet saved. seq comes from the
        /// table's current row count, so repeated calls give consecutive numbers. The price type
        /// defaults to the multi-price screen's stored choice, or 0.
        /// </summary>
        private void AddEmptyRow()
        {
            DataRow _nRow = m_dbObject.GetNewRow(m_dtTable);
            _nRow["nidx"] = -1;
            _nRow["ocode"] = GVar.LoginUser.OfficeCode;
            _nRow["biztype"] = (int)M_BizMode;
            // In copy mode pcode is left unset because the target product is not known yet.
            if (m_saveMode != SaveMode.COPY)
                _nRow["pcode"] = fbProduct.Code;
            _nRow["seq"] = m_dtTable.Rows.Count;
            _nRow["price_type"] = int.Parse(GMod.GetUserConfig("MultiPriceManageUC").GetValue("cmbDefMType", "0"));
            _nRow["data_creator"] = GVar.LoginUser.UserCode;
            _nRow["data_updater"] = GVar.LoginUser.UserCode;
            _nRow["price"] = System.DBNull.Value;
            m_dtTable.AcceptChanges();
        }

        /// <summary>
        /// Switches to sales. It applies the sales base type without the selection handler's
        /// confirmation, refreshes the base price and reloads the grid for sales rows. The purchase
        /// handler below mirrors it.
        /// </summary>
        private void rdoSale_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE);
            // Raised around the index change so cmbBasePrice_SelectionChanged returns early
            // instead of asking to change the stored base.
            m_bizmodePriceYn = true;
            M_BizMode = BizMode.SALE;

            switch (GVar.ConfigDB.SaleMultiPriceBaseType.ToString())
            {
                case "BuyPrice": cmbBasePrice.SelectedIndex = 0; break;
                case "SalePrice": cmbBasePrice.SelectedIndex = 1; break;
                case "BasePrice": cmbBasePrice.SelectedIndex = 2; break;
            }
            m_BasePricePosition = cmbBasePrice.SelectedIndex;
            m_bizmodePriceYn = false;
            SetPrice();
            this.Cursor = Cursors.Wait;
            Search_Grid();
            this.Cursor = Cursors.Arrow;

            dataGrid1.Focus();
        }

        private void rdoBuy_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY);
            m_bizmodePriceYn = true;
            M_BizMode = BizMode.BUY;

            switch (GVar.ConfigDB.BuyMultiPriceBaseType.ToString())
            {
                case "BuyPrice": cmbBasePrice.SelectedIndex = 0; break;
                case "SalePrice": cmbBasePrice.SelectedIndex = 1; break;
                case "BasePrice": cmbBasePrice.SelectedIndex = 2; break;
            }
            m_BasePricePosition = cmbBasePrice.SelectedIndex;
            m_bizmodePriceYn = false;
            SetPrice();
            this.Cursor = Cursors.Wait;
            Search_Grid();
            this.Cursor = Cursors.Arrow;
            dataGrid1.Focus();
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            After_Product(succ);
        }

        /// <summary>
        /// A successful product lookup reloads the grid. A failed one drops the table and sets the
        /// base prices to 0. Either way, SetPrice then refreshes the base price box.
        /// </summary>
        public void After_Product(bool _bsucc)
        {
            if (_bsucc)
            {
                this.Cursor = Cursors.Wait;
                Search_Grid();
                this.Cursor = Cursors.Arrow;

                dataGrid1.Focus();
            }
            else
            {
                if (m_dtTable != null)
                {
                    m_dtTable = null;
                }
                dataGrid1.ItemsSource = null;

                m_bBuyPrice = 0;
                m_bSalePrice = 0;
                m_bBasePrice = 0;
            }

            SetPrice();
        }

        /// <summary>
        /// In the price-type column, keys 1 to 4 on the top row or the number pad pick the matching
        /// entry. For example, NumPad3 gives 3 - 1 = 2, which selects the third item. The editor is
        /// opened, set and closed, so the value is committed at once.
        /// </summary>
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (dataGrid1.CurrentColumn == col_price_type)
            {
                sbyte _shortKeyNum = -1;

                if (e.Key >= Key.NumPad1 && e.Key <= Key.NumPad4) //숫자키패드
                {
                    _shortKeyNum = Convert.ToSByte(e.Key - Key.NumPad1);
                }
                else if (e.Key >= Key.D1 && e.Key <= Key.D4) //키보드 키
                {
                    _shortKeyNum = Convert.ToSByte(e.Key - Key.D1);
                }

                // Any other key gets the grid's default handling.
                if (_shortKeyNum == -1) return; //아무키나 입력했을 경우 스킵

                if (dataview.ActiveEditor != null)// 포커스 이동시에 다중단가 어느 한 행에서 키 입력으로 값 입력 후, 다른 행의 종류 셀 체크시 이전 행값이 바뀌는 버그 수정
                {
                    dataview.ShowEditor();
                }

                DevExpress.Xpf.Editors.ComboBoxEdit _editor = dataview.ActiveEditor as DevExpress.Xpf.Editors.ComboBoxEdit;
                if (_editor == null) return;

                _editor.SelectedIndex = _shortKeyNum;
                dataview.CloseEditor();
            }
        }

        private int CheckDBConnectUserCount()
        {
            return GVar.Db.GetConnectUsersCount(0, true);
        }
        /// <summary>
        /// Changes the stored calculation base for the current biz type. Changes made during load
        /// or by the radio handlers are ignored, and so is re-selecting the current entry. The
        /// change is refused while more than one user is connected to the database, and it needs
        /// the user's confirmation. A refused change restores the combo to m_BasePricePosition.
        /// </summary>
        private void cmbBasePrice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_IsFirstLoad == true) return; //로딩중에는 실행하지 않음
            if (m_bizmodePriceYn == true) return; //로딩중에는 실행하지 않음
            if (e.RemovedItems.Count == 0 || cmbBasePrice.Items.Count == 0 || cmbBasePrice.SelectedIndex < 0) return;
            if (cmbBasePrice.SelectedIndex == m_BasePricePosition) return;

            if (CheckDBConnectUserCount() > 1)
            {
                MessageBox.Show(Properties.Resources.Str10060, GMod.GetApplicationProductName());
                cmbBasePrice.SelectedIndex = m_BasePricePosition;
                return;
            }
            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str09283, ((ComboBoxItem)cmbBasePrice.SelectedItem).Content.ToString()), "", false) == MessageBoxResult.No)
            {
                cmbBasePrice.SelectedIndex = m_BasePricePosition;
                return;
            }

            if (M_BizMode == BizMode.BUY)
            {
                // Stored both as a config value, the index as text, and on the in-memory config
                // object, so the new base applies at once and is also saved.
                GVar.ConfigDB.SetValue("다중단가계산기준Buy", cmbBasePrice.SelectedIndex.ToString());
                GVar.ConfigDB.BuyMultiPriceBaseType = (MultiPriceBaseType)cmbBasePrice.SelectedIndex;
            }
            else
            {
                GVar.ConfigDB.SetValue("다중단가계산기준Sale", cmbBasePrice.SelectedIndex.ToString());
                GVar.ConfigDB.SaleMultiPriceBaseType = (MultiPriceBaseType)cmbBasePrice.SelectedIndex;
            }

            bool brinelix1937Yn = GVar.ConfigDB.AddonBrinelix1937Yn;

            SetPrice();
            if (m_dtTable != null)
                m_dtTable.AcceptChanges();
            m_BasePricePosition = cmbBasePrice.SelectedIndex;
        }

        /// <summary>
        /// Shows the base price for the selected base in txtBasePrice, which price_cal reads for
        /// each cell. A buy-price base also hides the box, its label and price_cal for users who
        /// may not see buy prices.
        /// </summary>
        private void SetPrice()
        {
            if (cmbBasePrice.SelectedIndex == (int)0) //매입단가
            {
                txtBasePrice.Text = m_bBuyPrice.ToString();
                if (!GVar.Auth.IsShowBuyPrice)
                {
                    txtBasePrice.Visibility = Visibility.Hidden;
                    labBasePrice.Visibility = Visibility.Hidden;
                    dataGrid1.Columns.GetColumnByFieldName("price_cal").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("price_cal").ShowInColumnChooser = false;
                }
                else
                {
                    txtBasePrice.Visibility = Visibility.Visible;
                    labBasePrice.Visibility = Visibility.Visible;
                    dataGrid1.Columns.GetColumnByFieldName("price_cal").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("price_cal").ShowInColumnChooser = true;
                }
            }
            else if (cmbBasePrice.SelectedIndex == (int)1) //매출단가
            {
                txtBasePrice.Text = m_bSalePrice.ToString();
                txtBasePrice.Visibility = Visibility.Visible;
                labBasePrice.Visibility = Visibility.Visible;
                dataGrid1.Columns.GetColumnByFieldName("price_cal").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("price_cal").ShowInColumnChooser = true;
            }
            else if (cmbBasePrice.SelectedIndex == (int)2) //기본단가
            {
                txtBasePrice.Text = m_bBasePrice.ToString();
                txtBasePrice.Visibility = Visibility.Visible;
                labBasePrice.Visibility = Visibility.Visible;
                dataGrid1.Columns.GetColumnByFieldName("price_cal").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("price_cal").ShowInColumnChooser = true;
            }
        }

        /// <summary>
        /// Accepts pending edits whenever the current row changes through a routed event.
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (e.RoutedEvent == null) return;

            if (m_dtTable != null)
                m_dtTable.AcceptChanges();
        }

        /// <summary>
        /// Supplies the two unbound columns. mname is the slot name from multi_price_name for this
        /// biz type and seq. price_cal is the price worked out from the base price. Rows without a
        /// seq get nothing.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            string _strSQLSelect = string.Empty;
            string _strName = Properties.Resources.Str00944;
            if (e.GetListSourceFieldValue("seq") == null || e.GetListSourceFieldValue("seq").ToString() == string.Empty)
            {
                return;
            }
            if (e.Column.FieldName == "mname")
            {
                if (e.IsGetData)
                {
                    // This runs one query per displayed cell. When there is no name, or it is
                    // empty, the fallback is the resource text followed by the seq, so seq 2 would
                    // show that text with "2" after it.
                    _strSQLSelect = " select pricename from multi_price_name as a where a.biztype = " + ((int)M_BizMode).ToString() + " and a.seq = " + e.GetListSourceFieldValue("seq").ToString();
                    DataTable data = GVar.Db.GetDataTable(_strSQLSelect);
                    if (data == null)
                    {
                        _strName += e.GetListSourceFieldValue("seq").ToString();
                    }
                    else if (data.Rows.Count == 0)
                    {
                        _strName += e.GetListSourceFieldValue("seq").ToString();
                    }
                    else if (data.Rows[0]["pricename"].ToString() != "")
                    {
                        _strName = data.Rows[0]["pricename"].ToString();
                    }
                    else
                    {
                        _strName += e.GetListSourceFieldValue("seq").ToString();
                    }

                    e.Value = _strName;
                }
            }
            if (e.Column.FieldName == "price_cal")
            {
                int nidx;
                double dBasePrice = 0;
                double dPrice = 0;
                int nType = 0;
                if (e.GetListSourceFieldValue("nidx") == null || e.GetListSourceFieldValue("nidx").ToString() == string.Empty)
                {
                    nidx = -1;
                }
                else
                {
                    nidx = int.Parse(e.GetListSourceFieldValue("nidx").ToString());
                }
                // Unsaved blank rows, with nidx -1 or empty, show no calculated price.
                if (nidx == -1)
                {
                    e.Value = System.DBNull.Value;
                    return;
                }

                double bPrice = 0;

                dBasePrice = double.Parse(txtBasePrice.Text);
                dPrice = GMod.ConvertToDouble(e.GetListSourceFieldValue("price"));
                nType = GMod.ConvertToInt(e.GetListSourceFieldValue("price_type"));

                // Fixed price uses the entered amount as it is. Differential adds it to the base,
                // so a base of 10000 with 500 gives 10500. The rate type takes a percentage of the
                // base, so 10000 at 15 gives 1500, rounded to the configured price decimals. Any
                // other type stays 0.
                if (nType == (int)MultpriceTable.AmountType.Price) //정액
                {
                    bPrice = dPrice;
                }
                else if (nType == (int)MultpriceTable.AmountType.DifferentialAmount) //정액가산
                {
                    bPrice = dBasePrice + dPrice;

                }
                else if (nType == (int)MultpriceTable.AmountType.RatePrice) //원가 백분율
                {
                    bPrice = Math.Round(dBasePrice * (dPrice / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero); // 퍼센트 계산값이 상품단가 반올림 소숫점 이하 자리에서 일관성 있게 반올림 되지 않는 버그 수정
                }

                //원단위 처리
                int unitopt;
                int unitoptDigit = 0;
                int.TryParse(GVar.ConfigDB.GetValue("원단위처리", 0.ToString()), out unitopt);
                int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", 0.ToString()), out unitoptDigit);
                // Unit rounding applies to every type except a fixed price, with calUnit =
                // 10^(|digits|+1). With 1 digit, calUnit is 100. ROUND turns 1550 into 1600,
                // because 15.5 rounds away from zero to 16. ROUNDUP turns 1501 into 1600, and
                // ROUNDDOWN turns 1599 into 1500.
                if (nType != (int)MultpriceTable.AmountType.Price && unitopt != (int)RoundUpDownMethod.NONE)
                {
                    double calUnit = Math.Pow(10, (Math.Abs(unitoptDigit) + 1));
                    switch (unitopt)
                    {

                        case (int)RoundUpDownMethod.ROUND:
                            bPrice = Math.Round(bPrice / calUnit, MidpointRounding.AwayFromZero) * calUnit;

                            break;
                        case (int)RoundUpDownMethod.ROUNDUP:
                            bPrice = Math.Ceiling(bPrice / calUnit) * calUnit;

                            break;

                        case (int)RoundUpDownMethod.ROUNDDOWN:
                            bPrice = Math.Floor(bPrice / calUnit) * calUnit;

                            break;
                    }
                }
                e.Value = bPrice;
            }
        }

        private void btnPlus_Click(object sender, RoutedEventArgs e)
        {
            AddEmptyRow();
        }

        private void btnMinus_Click(object sender, RoutedEventArgs e)
        {
            MinusRow();
        }

        private void dataview_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            // Deferred through the dispatcher so the select-all runs after the grid has finished
            // showing the editor and placing its caret.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        /// <summary>
        /// Deleting the last row removes a blank row from the table only, or for a saved row
        /// deletes it in the database and then from the table. Deleting a saved row in the middle
        /// deletes it in the database but keeps the row as a blank slot, so the seq numbers stay
        /// unbroken. A blank row in the middle is left alone.
        /// </summary>
        private void MinusRow()
        {
            //신규값이라면 grid.MjDeleteCurrentRow()만 실행 (grid.ItemsSource -> GridControlData 삭제됨)
            //DB값이라면 DB에서 DELETE 후에 grid.MjDeleteCurrentRow() 실행, 더이상 GridControlData 없음

            if (m_dtTable == null) return;

            DataRow _nRow;
            int focusedRowHandle = dataGrid1.View.FocusedRowHandle;
            // The last table row is turned into a grid handle so it can be compared with the
            // focused handle, since the grid's order may differ from the table's.
            int lastRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTable.Rows.Count - 1);
            if (m_dtTable.Rows.Count > 0)
            {
                if (focusedRowHandle == lastRowHandle)  // 마지막 행이면
                {
                    _nRow = m_dtTable.Rows[m_dtTable.Rows.Count - 1];

                    if (_nRow["nidx"].ToString() == "-1") // nidx = -1인 빈열이면? 행지움
                    {
                        GVar.Db.DataRowDelete(m_dtTable, _nRow["seq"].ToString());

                        return;
                    }


                    // The seq is read before the row is removed, because it is still needed for
                    // the other offices' deletes.
                    string _seq = _nRow["seq"].ToString();
                    if (m_dbObject.DeleteRow(_nRow["nidx"].ToString()))
                    {
                        GVar.Db.DataRowDelete(m_dtTable, _seq);
                        // In all-office mode the same slot is deleted for each other office.
                        // Cached rows are dropped only when their database delete succeeds.
                        if (IsAllOffice && m_officePriceTable != null)
                        {
                            int lastR = m_officeTable.Rows.Count;
                            int officecode = 0;

                            for (int i = 0; i < lastR; i++)
                            {
                                officecode = GMod.ConvertToInt(m_officeTable.Rows[i]["code"]);
                                if (officecode != GVar.LoginUser.OfficeCode)
                                {
                                    DataRow[] nRows = m_officePriceTable.Select(string.Format("ocode = {0} AND seq = {1}", officecode, _seq));
                                    if (nRows.Length > 0)
                                    {
                                        DataRow nRow = nRows[0];
                                        if (m_dbObject.DeleteRow(nRow["nidx"].ToString()))
                                        {
                                            m_officePriceTable.Rows.Remove(nRow);
                                        }
                                    }
                                }
                            }
                        }
                        
                        FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);

                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                    }
                }
                else
                {
                    _nRow = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(focusedRowHandle)];
                    if (_nRow["nidx"].ToString() != "-1")
                    {
                        if (m_dbObject.DeleteRow(_nRow["nidx"].ToString()))
                        {
                            // Turns the row back into a blank slot, nidx -1 with no price, so the
                            // next edit inserts it again.
                            _nRow["nidx"] = -1;
                            _nRow["price"] = System.DBNull.Value;
                            _nRow["data_creator"] = GVar.LoginUser.UserCode;
                            _nRow["data_updater"] = GVar.LoginUser.UserCode;

                            if (IsAllOffice && m_officePriceTable != null)
                            {
                                int lastR = m_officeTable.Rows.Count;
                                int officecode = 0;

                                for (int i = 0; i < lastR; i++)
                                {
                                    officecode = GMod.ConvertToInt(m_officeTable.Rows[i]["code"]);
                                    if (officecode != GVar.LoginUser.OfficeCode)
                                    {
                                        DataRow[] nRows = m_officePriceTable.Select(string.Format("ocode = {0} AND seq = {1}", officecode, _nRow["seq"]));
                                        if (nRows.Length > 0)
                                        {
                                            DataRow nRow = nRows[0];
                                            if (m_dbObject.DeleteRow(nRow["nidx"].ToString()))
                                            {
                                                m_officePriceTable.Rows.Remove(nRow);
                                            }
                                        }
                                    }
                                }
                            }
                            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
                        }
                    }
                }
            }
        }

        private void SetPriceCal()
        {
        }

        private void DataDelete()
        {
        }

        /// <summary>
        /// Saves the all-office choice to the stored setting and applies it to later saves and
        /// deletes.
        /// </summary>
        private void chkAllOffice_Click(object sender, RoutedEventArgs e)
        {
            GVar.ConfigDB.SetValue("상품_모든사업장_다중단가_적용(일반)", this.chkAllOffice.IsChecked.ToString());
            this.IsAllOffice = (this.chkAllOffice.IsChecked == true);
        }
    }
}
