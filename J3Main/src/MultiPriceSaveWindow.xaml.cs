/*
 * Shows and edits the office-wide multi-price tiers for buying and selling in two grids. Each grid
 * is bound to a DataTable of multi_price rows with pcode -1, the login office's ocode, and a
 * biztype that picks buy or sale. A caller may set the public price fields and tables before
 * showing the window. Window_Loaded sets the base-price combos, text boxes and all-office checkbox
 * from configuration and styles the grids. Window_ContentRendered then checks authority and binds
 * either the supplied tables or freshly queried ones padded with empty rows. Edited rows pass
 * through lsValid, and the unbound price_cal column derives each row's price from the chosen base
 * price, the row's price type and the configured unit rounding.
 */
namespace J3Main
{
    using J3Main.DbObject;
    using J3Main.Modules;
    using J3Main.Properties;
    using MjLib;
    using MjWpfControls;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class MultiPriceSaveWindow : Window
    {
        /// <summary>
        /// Buy-side helper: AddEmptyRow gets new buy rows from it and lsValid uses it to validate
        /// edited buy rows; m_dbObject_Sale plays the same part for the sale grid.
        /// </summary>
        private MultpriceTable m_dbObject_Buy;        //매입 DBObject
        private MultpriceTable m_dbObject_Sale;       //매출 DBObject
        /// <summary>
        /// Rows shown in the buy grid and left here for the caller after closing. If a caller sets
        /// it to a non-empty table, ContentRendered binds it as is, with no query and no padding
        /// rows; m_dtTable_Sale works the same way for the sale grid.
        /// </summary>
        public DataTable m_dtTable_Buy;
        public DataTable m_dtTable_Sale;

        /// <summary>
        /// Per-window user settings keyed by the class name; its ID in turn keys m_cfgGrid, which
        /// both grids use for their style and saved layout.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// m_bBuyPrice and m_bSalePrice are read directly by price_cal when a base-price combo is
        /// at index 0 or 1; m_bBasePrice only seeds the two base-price text boxes, and index 2
        /// reads those boxes' text instead.
        /// </summary>
        public double m_bBuyPrice;
        public double m_bSalePrice;
        public double m_bBasePrice;
        public bool m_bMultiPriceChange = false;
        public MultiPriceSaveWindow()
        {
            this.InitializeComponent();
            m_dbObject_Buy = new MultpriceTable(GVar.Db);
            m_dbObject_Sale = new MultpriceTable(GVar.Db);
            // The form config must exist before the grid config, because the grid config is looked
            // up by the form config's ID.
            m_cfgForm = GMod.GetUserConfig(base.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before any control is filled.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }
            //문서형태의 세일배경 구현
            ControlsUtil.SetDocumentPanelBackground(backPanel_buy, BizMode.BUY, true);
            ControlsUtil.SetDocumentPanelBackground(backPanel_sale, BizMode.SALE, true);
            //매입

            if (GVar.ConfigDB.BuyMultiPriceBaseType == MultiPriceBaseType.BuyPrice)
            {
                //매입가
                backBasePrice.Visibility = System.Windows.Visibility.Collapsed;
                // Combo indexes 0, 1 and 2 stand for BuyPrice, SalePrice and BasePrice, and the
                // selection handlers cast the index straight back to MultiPriceBaseType, so this
                // order must match the enum. The base-price entry panel is shown only for index 2.
                // Any other stored type leaves the combo as it was.
                cmbBasePrice.SelectedIndex = 0;
            }
            else if (GVar.ConfigDB.BuyMultiPriceBaseType == MultiPriceBaseType.SalePrice)
            {
                //매출가
                backBasePrice.Visibility = System.Windows.Visibility.Collapsed;
                cmbBasePrice.SelectedIndex = 1;
            }
            else if (GVar.ConfigDB.BuyMultiPriceBaseType == MultiPriceBaseType.BasePrice)
            {
                //기준단가(상품화면에 입력된 단가)
                backBasePrice.Visibility = System.Windows.Visibility.Visible;
                cmbBasePrice.SelectedIndex = 2;
            }
            //매출

            if (GVar.ConfigDB.SaleMultiPriceBaseType == MultiPriceBaseType.BuyPrice)
            {
                //매입가
                backBasePriceSale.Visibility = System.Windows.Visibility.Collapsed;
                // The sale combo follows the same index mapping as the buy combo, read from the
                // sale-side setting.
                cmbBasePriceSale.SelectedIndex = 0;
            }
            else if (GVar.ConfigDB.SaleMultiPriceBaseType == MultiPriceBaseType.SalePrice)
            {
                //매출가
                backBasePriceSale.Visibility = System.Windows.Visibility.Collapsed;
                cmbBasePriceSale.SelectedIndex = 1;
            }
            else if (GVar.ConfigDB.SaleMultiPriceBaseType == MultiPriceBaseType.BasePrice)
            {
                //기준단가(상품화면에 입력된 단가)
                backBasePriceSale.Visibility = System.Windows.Visibility.Visible;
                cmbBasePriceSale.SelectedIndex = 2;
            }


            // Values are shown with default ToString formatting; the caller's fields must be set
            // before the window loads to appear here.
            txtBaseBuyPirce.Text = m_bBuyPrice.ToString();
            txtBaseSalePirce.Text = m_bSalePrice.ToString();
            txtBasePirce.Text = m_bBasePrice.ToString();
            // Both base-price boxes start from the same m_bBasePrice, but afterwards each grid's
            // price_cal reads only its own box.
            txtBasePirceSale.Text = m_bBasePrice.ToString();
            // The setting is stored as "True" or "False" text and defaults to "False";
            // Boolean.Parse needs one of those.
            chkAllOffice.IsChecked = Boolean.Parse(GVar.ConfigDB.GetValue("상품_모든사업장_다중단가_적용(일반)", false.ToString()));

            // Only administrators may change the all-office option.
            if(GVar.LoginUser.IsAdmin == false)
            {
                chkAllOffice.IsEnabled = false;
            }

            // Grouping by code gives one row per distinct office code. With exactly one office, or
            // a null result, the option is forced off and locked. Setting IsChecked in code raises
            // no Click, so the stored setting is not overwritten here.
            string sqlSelect = $@"select code from offices group by code";
            DataTable dt_office = GVar.Db.GetDataTable(sqlSelect);
            if(dt_office == null || dt_office.Rows.Count == 1)
            {
                chkAllOffice.IsChecked = false;
                chkAllOffice.IsEnabled = false;
            }

            // Grid styling runs in Loaded, before ContentRendered binds any data.
            InitSpread();
        }


        private void InitSpread()
        {
            //매입 spread

            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            // price and price_cal use the configured price decimal count; the buy text box uses
            // the same count.
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, true, false, true);
            dataGrid1.SetColumnTypeNumber("price_cal", GVar.ConfigDB.OptPriceDecNum, true, false, true);
            txtBaseBuyPirce.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            // Both grids take their price-type choices from the same code dictionary.
            cmbPriceType.ItemsSource = GMod.GetCodeDictionary(22);

            //매출 spread

            dataGrid2.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            // On the sale grid only price gets the number format.
            dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, true, false, true);
            txtBaseSalePirce.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            cmbPriceType2.ItemsSource = GMod.GetCodeDictionary(22);
        }



        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without view or use right on the multi-price screen, the window closes before any
            // data is loaded.
            if (GVar.Auth.CheckAuth("MultiPriceManageUC", AuthorityType.VIEW_OR_USE) == false)
            {
                Close();
                return;
            }
            // Without input right, price, price_type and remarks become read-only on both grids.
            // They also take the nidx column's cell style from dataGrid1.
            if (GVar.Auth.CheckAuth("MultiPriceManageUC", AuthorityType.INPUT) == false)
            {
                //가격수정, 가격타입, 비고
                dataGrid1.Columns["price"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid1.Columns["price_type"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid1.Columns["remarks"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;

                dataGrid1.Columns["price"].CellStyle = dataGrid1.Columns["nidx"].CellStyle;    //가격
                dataGrid1.Columns["price_type"].CellStyle = dataGrid1.Columns["nidx"].CellStyle;    //가격
                dataGrid1.Columns["remarks"].CellStyle = dataGrid1.Columns["nidx"].CellStyle;    //가격

                dataGrid2.Columns["price"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid2.Columns["price_type"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid2.Columns["remarks"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;

                dataGrid2.Columns["price"].CellStyle = dataGrid1.Columns["nidx"].CellStyle;    //가격
                dataGrid2.Columns["price_type"].CellStyle = dataGrid1.Columns["nidx"].CellStyle;    //가격
                dataGrid2.Columns["remarks"].CellStyle = dataGrid1.Columns["nidx"].CellStyle;    //가격
            }
            // A null or empty supplied table is replaced by a query, which also pads empty rows. A
            // non-empty one only gets seq as its primary key and is bound unchanged.
            if (m_dtTable_Buy == null)
            {
                Search_Grid_Buy();
            }
            else if (m_dtTable_Buy.Rows.Count == 0)
            {
                Search_Grid_Buy();
            }
            else
            {
                // seq is the key that MinusRow passes when deleting, so every row needs a distinct
                // seq.
                GVar.Db.CreateTablePrimaryKey(m_dtTable_Buy, new string[] { "seq" });
                dataGrid1.ItemsSource = m_dtTable_Buy;
            }

            //매출
            if (m_dtTable_Sale == null)
            {
                Search_Grid_Sale();
            }
            else if (m_dtTable_Sale.Rows.Count == 0)
            {
                Search_Grid_Sale();
            }
            else
            {   
                GVar.Db.CreateTablePrimaryKey(m_dtTable_Sale, new string[] { "seq" });
                dataGrid2.ItemsSource = m_dtTable_Sale;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {

            // Window state is saved first, then each grid's column layout.
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape with no modifier keys acts as the Close button, so it also sets DialogResult
            // true; Handled stops the key from being processed further.
            if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnClose);
                e.Handled = true;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog; the caller then reads
            // the edited tables from the public fields.
            DialogResult = true;
        }

        private string GetSqlSelect(BizMode _bizMode = BizMode.BUY)
        {
            //매입, 매출만 사용하기에 구분없이 한개로 사용
            return ($@"select nidx, ocode, biztype, pcode, seq, price , price_type, remarks, data_created, data_creator, data_updated, data_updater from multi_price");
        }

        /// <summary>
        /// 매입그리드 조회
        /// </summary>
        private void Search_Grid_Buy()
        {
            string sqlSelect = GetSqlSelect(BizMode.BUY);
            string strWhere = string.Empty;

            // Each condition starts with " and", so the conditions can be joined in any order
            // before the first one is trimmed.
            strWhere += $@" and pcode = {-1}";  // (-1) : 상품공통

            strWhere += $@" and ocode = {GVar.LoginUser.OfficeCode}";

            strWhere += $@" and biztype = {(int)BizMode.BUY}";

            // strWhere is never empty here. Substring(4) drops the leading " and", giving " WHERE
            // pcode = -1 and ocode = <office> and biztype = <buy>".
            if (strWhere != string.Empty)
            {
                sqlSelect += " WHERE" + strWhere.Substring(4);
            }

            sqlSelect += $" order by seq asc";
            // The previous table is disposed before its replacement is loaded.
            if (m_dtTable_Buy != null) m_dtTable_Buy.Dispose();
            m_dtTable_Buy = GVar.Db.GetDataTable(sqlSelect);
            // If the query fails, the method returns without binding or padding.
            if (m_dtTable_Buy == null) return;

            GVar.Db.CreateTablePrimaryKey(m_dtTable_Buy, new string[] { "seq" });
            dataGrid1.ItemsSource = m_dtTable_Buy;

            // Padding rows are appended after whatever rows the query returned.
            FirstRowsSet(BizMode.BUY);
        }

        /// <summary>
        /// Appends empty rows to the grid's table. Both scalar queries filter only by biztype, so
        /// maxSeq spans all offices and products. Example: max seq 3 and 5 named tiers append 5
        /// rows; 4 and 4 append 4 rows. For 0 and 0, count stays 0, so the zero check below
        /// supplies the single row. ExecuteScalar's result must parse as an int.
        /// </summary>
        private void FirstRowsSet(BizMode _bizMode)
        {
            int maxSeq = 0;
            int nameCount = 0;
            int count = 0;            // 추가할 Row 갯수

            // Both counts are for this business type only. The larger of the two decides how many
            // empty rows are added.
            maxSeq = int.Parse(GVar.Db.ExecuteScalar($@"select ifnull(max(seq),0) from multi_price where biztype = " + ((int)_bizMode).ToString()));
            nameCount = int.Parse(GVar.Db.ExecuteScalar($@"select count(*) from multi_price_name where biztype = " + ((int)_bizMode).ToString()));

            //둘다 0이면 Row 1개만 출력
            if (maxSeq + nameCount == 0)
            {
                // When both are zero, count ends at 0 below, so this is the only row added.
                AddEmptyRow(_bizMode);
            }

            // These branches pick the larger value; on a tie maxSeq is used, which equals
            // nameCount anyway.
            if (maxSeq > nameCount)
            {
                count = maxSeq;
            }
            else if (nameCount > maxSeq)
            {
                count = nameCount;
            }
            else if (nameCount == maxSeq)
            {
                count = maxSeq;
            }


            for (int i = 0; i < count; i++)
            {
                    AddEmptyRow(_bizMode);
            }
        }

        /// <summary>
        /// 매출그리드 조회
        /// </summary>
        private void Search_Grid_Sale()
        {
            // Same query as the buy grid except biztype is SALE; GetSqlSelect returns the same
            // column list for both.
            string sqlSelect = GetSqlSelect(BizMode.BUY);
            string strWhere = string.Empty;

            strWhere += $@" and pcode = {-1}";  // (-1) : 상품공통

            strWhere += $@" and ocode = {GVar.LoginUser.OfficeCode}";

            strWhere += $@" and biztype = {(int)BizMode.SALE}";

            if (strWhere != string.Empty)
            {
                sqlSelect += " WHERE" + strWhere.Substring(4);
            }

            sqlSelect += $" order by seq asc";
            // The previous sale table is disposed before reload, and a failed query returns before
            // binding.
            if (m_dtTable_Sale != null) m_dtTable_Sale.Dispose();
            m_dtTable_Sale = GVar.Db.GetDataTable(sqlSelect);
            if (m_dtTable_Sale == null) return;

            GVar.Db.CreateTablePrimaryKey(m_dtTable_Sale, new string[] { "seq" });
            dataGrid2.ItemsSource = m_dtTable_Sale;

            // Sale padding uses the same seq and name counts, filtered by the sale biztype.
            FirstRowsSet(BizMode.SALE);
        }
        /// <summary>
        /// 매입 셀 콤보박스 값 변경시(DataTable 반영)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataview_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // The row handle is turned into the list index, which is the DataTable index, so a
            // sorted grid still validates the edited row.
            DataRow nRow = m_dtTable_Buy.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)];

            // On failure the message is shown and AcceptChanges is skipped. For a new row, nidx
            // also stays -1.
            if (lsValid(nRow, BizMode.BUY) == false)
            {
                MessageBox.Show(Properties.Resources.Str05291, Properties.Resources.Str01055);
                return;
            }
            // Marks the row unchanged once it has passed validation.
            nRow.AcceptChanges();
        }


        /// <summary>
        /// 신규 생성시
        /// </summary>
        /// <param name="_bizMode"></param>
        private void AddEmptyRow(BizMode _bizMode)
        {
            //매입
            if (_bizMode == BizMode.BUY)
            {
                // nidx -1 marks a row not yet validated; price_cal shows 0 for it until lsValid
                // sets nidx to 0. ocode and pcode -1 match the filter used when loading. seq comes
                // from the current row count, and since seq is the table's primary key, that count
                // must not equal an existing seq.
                DataRow insertRow = m_dbObject_Buy.GetNewRow(m_dtTable_Buy);
                insertRow["nidx"] = -1;
                insertRow["ocode"] = GVar.LoginUser.OfficeCode;
                insertRow["biztype"] = (int)BizMode.BUY;
                insertRow["pcode"] = -1;
                insertRow["seq"] = m_dtTable_Buy.Rows.Count;
                // The default price type comes from the multi-price management screen's user
                // setting, with "0" as fallback; int.Parse needs numeric text there.
                insertRow["price_type"] = int.Parse(GMod.GetUserConfig("MultiPriceManageUC", 1).GetValue("cmbDefMType", "0"));
                insertRow["data_creator"] = GVar.LoginUser.UserCode;
                insertRow["data_updater"] = GVar.LoginUser.UserCode;
                // Accepting changes leaves every row in the table in the unchanged state after
                // each insert.
                m_dtTable_Buy.AcceptChanges();
                return;
            }

            // Any mode other than BUY builds a sale row with the same defaults and biztype SALE.
            DataRow saleInsertRow = m_dbObject_Sale.GetNewRow(m_dtTable_Sale);
            saleInsertRow["nidx"] = -1;
            saleInsertRow["ocode"] = GVar.LoginUser.OfficeCode;
            saleInsertRow["biztype"] = (int)BizMode.SALE;
            saleInsertRow["pcode"] = -1;
            saleInsertRow["seq"] = m_dtTable_Sale.Rows.Count;
            saleInsertRow["price_type"] = int.Parse(GMod.GetUserConfig("MultiPriceManageUC", 1).GetValue("cmbDefMType", "0"));
            saleInsertRow["data_creator"] = GVar.LoginUser.UserCode;
            saleInsertRow["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable_Sale.AcceptChanges();
        }

        /// <summary>
        /// 그리드별 저장될 정보가 정확히 입력 되어 있는지 확인
        /// </summary>
        /// <param name="_nRow"></param>
        /// <param name="_bizMode"></param>
        /// <returns></returns>
        private bool lsValid(DataRow _nRow, BizMode _bizMode)
        {
            // Only nidx text "-1" counts as new. A new row that passes validation gets nidx 0 and
            // is committed, which lets price_cal compute it; a row that fails keeps its state.
            // Existing rows are only validated here.
            bool isNew = true;
            if (_nRow["nidx"].ToString() == "-1")
            {
                isNew = true;   //신규생성
            }
            else
            {
                isNew = false;  //수정
            }

            // BUY rows go to the buy helper and every other mode to the sale helper; the two
            // branches otherwise do the same steps.
            if (_bizMode == BizMode.BUY)
            {
                if (m_dbObject_Buy.IsValidInput_MutitPrice(_nRow) == false)
                {
                    return false;
                }

                if (isNew == true)
                {
                    _nRow["nidx"] = 0;
                    _nRow.AcceptChanges();
                }
            }
            else
            {
                if (m_dbObject_Sale.IsValidInput_MutitPrice(_nRow) == false)
                {
                    return false;
                }

                if (isNew == true)
                {
                    _nRow["nidx"] = 0;
                    _nRow.AcceptChanges();
                }
            }

            return true;
        }


        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // In the price-type column, keys 1 to 4 on the top row or the numeric pad map to
            // indexes 0 to 3; for example NumPad3 gives 2. Any other key leaves -1 and is passed
            // on unchanged.
            int typeIndex = -1;
            if (dataGrid1.CurrentColumn == col_price_type)
            {
                if (e.Key >= Key.D1 && e.Key <= Key.D4)
                    typeIndex = Convert.ToInt32(e.Key - Key.D1);
                else if (e.Key >= Key.NumPad1 && e.Key <= Key.NumPad4)
                    typeIndex = Convert.ToInt32(e.Key - Key.NumPad1);

                if(typeIndex == -1)
                {
                    return;
                }

                // ShowEditor is called only when an editor is already active; if the active editor
                // is not a combo box, the key is ignored.
                if(dataview.ActiveEditor != null)
                {
                    dataview.ShowEditor();
                }

                DevExpress.Xpf.Editors.ComboBoxEdit cboPriceType = dataview.ActiveEditor as DevExpress.Xpf.Editors.ComboBoxEdit;

                if (cboPriceType == null)
                {
                    return;
                }
                // Setting the index and then closing the editor commits the value, so
                // CellValueChanged validates the row as it would for a mouse choice.
                cboPriceType.SelectedIndex = (int)typeIndex;

                dataview.CloseEditor();
            }
        }

        private void dataview_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            // SelectAll is queued on the dispatcher so it runs after the editor has finished
            // showing, and the whole cell text ends up selected.
            Dispatcher.BeginInvoke(new System.Action(() => e.Editor.SelectAll()));
        }

        private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            string sql = string.Empty;
            // Default label; a missing name becomes this text followed by the seq.
            string levelName = Properties.Resources.Str00944;
            // Rows without a seq get no unbound value.
            if (e.GetListSourceFieldValue("seq") == null || e.GetListSourceFieldValue("seq").ToString() == string.Empty)
            {
                return;
            }

            if (e.Column.FieldName == "mname")
            {
                if (e.IsGetData)
                {
                    // Runs one lookup per requested cell; buy tier names are stored with biztype 0
                    // and matched by seq.
                    sql = $@" select pricename from multi_price_name as a where a.biztype = 0 and a.seq = {e.GetListSourceFieldValue("seq").ToString()}";
                    DataTable dataTable = GVar.Db.GetDataTable(sql);
                    // No table, no row or an empty name all fall back to the default label plus
                    // the seq. For example, seq 3 with no name gives the default text followed by
                    // "3".
                    if (dataTable == null)
                    {
                        levelName += e.GetListSourceFieldValue("seq").ToString();
                    }
                    else if (dataTable.Rows.Count == 0)
                    {
                        levelName += e.GetListSourceFieldValue("seq").ToString();
                    }
                    else if (!dataTable.Rows[0]["pricename"].ToString().Equals(""))
                    {
                        levelName = dataTable.Rows[0]["pricename"].ToString();
                    }
                    else
                    {
                        levelName += e.GetListSourceFieldValue("seq").ToString();
                    }
                    e.Value = levelName;
                    return;
                }
            }
            else if(e.Column.FieldName == "price_cal")
            {
                int nidx = -1;
                // A missing or empty nidx is treated as -1.
                if (e.GetListSourceFieldValue("nidx") == null || e.GetListSourceFieldValue("nidx").ToString() == string.Empty)
                {
                    nidx = -1;
                }
                else
                {
                    nidx = int.Parse(e.GetListSourceFieldValue("nidx").ToString());
                }

                // Rows not yet validated show 0 instead of a computed price.
                if (nidx == -1)
                {
                    e.Value = 0;
                    return;
                }

                double returnPrice = 0;
                double basePrice = 0;
                // Index 0 uses the caller's buy price, index 1 the caller's sale price, and any
                // other index the base-price box.
                if (cmbBasePrice.SelectedIndex == 0)
                {
                    basePrice = m_bBuyPrice;
                }
                else if (cmbBasePrice.SelectedIndex == 1)
                {
                    basePrice = m_bSalePrice;
                }
                else
                {
                    // double.Parse needs the base-price box to hold a number.
                    basePrice = double.Parse(txtBasePirce.Text);
                }
                
                double calValue = 0;

                // double.Parse and int.Parse need price and price_type to hold numeric text.
                calValue = double.Parse(e.GetListSourceFieldValue("price").ToString());

                int priceType = int.Parse(e.GetListSourceFieldValue("price_type").ToString());


                // Type 0 uses the entered price as is, type 1 adds it to the base, and type 2
                // treats it as a percent of the base. With base 15000 and value 12: type 1 gives
                // 15012 and type 2 gives 1800. Any other type leaves 0.
                if (priceType == 0)
                {
                    returnPrice = calValue;
                }
                else if (priceType == 1)
                {
                    returnPrice = basePrice + calValue;
                }
                else if (priceType == 2)
                {
                    // The percent result is rounded, half away from zero, to the configured price
                    // decimals before any unit rounding.
                    returnPrice = Math.Round((basePrice * (calValue / 100)), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
                }

                // Unit rounding method and digit come from configuration; a failed TryParse leaves
                // 0, so a bad method disables rounding and a bad digit acts as 0.
                int unitRoundMethod;
                int unitRoundDigit = 0;
                if (Int32.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out unitRoundMethod)) { }
                if (Int32.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out unitRoundDigit)) { }
                // Only derived prices (types 1 and 2) are unit-rounded; a type 0 price keeps the
                // entered value.
                if (priceType != 0 && unitRoundMethod != 0)
                {
                    // The unit is 10 raised to the digit's absolute value plus one; digit 0 gives
                    // 10, and digit 1 or -1 gives 100.
                    double roundUnit = Math.Pow(10.0F, Math.Abs(unitRoundDigit) + 1);
                    switch (unitRoundMethod)
                    {
                        case 1: //사사오입
                            // With unit 10 and 1234.5: method 1 gives 1230 (123.45 rounds to 123),
                            // method 2 gives 1240, and method 3 gives 1230. Other method values
                            // leave the price unchanged.
                            returnPrice = Math.Round(returnPrice / roundUnit, MidpointRounding.AwayFromZero) * roundUnit;
                            break;
                        case 2: //올림
                            returnPrice = (Math.Ceiling(returnPrice / roundUnit)) * roundUnit;
                            break;
                        case 3: //버림
                            returnPrice = Math.Floor(returnPrice / roundUnit) * roundUnit;
                            break;
                        default:
                            break;
                    }
                }

                e.Value = returnPrice;
            }
        }

        private void cmbBasePrice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selections with no previously selected item, or a combo with no items, are ignored
            // and nothing is stored.
            if (e.RemovedItems.Count == 0 || cmbBasePrice.Items.Count == 0)
                return;

            if (cmbBasePrice.SelectedIndex == 0)
            {
                backBasePrice.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if(cmbBasePrice.SelectedIndex == 1)
            {
                backBasePrice.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                backBasePrice.Visibility = System.Windows.Visibility.Visible;
            }



            // The index is saved as text and also cast into the enum property, so the combo order
            // must match MultiPriceBaseType.
            GVar.ConfigDB.SetValue("다중단가계산기준Buy", cmbBasePrice.SelectedIndex.ToString());
            GVar.ConfigDB.BuyMultiPriceBaseType = (MultiPriceBaseType)cmbBasePrice.SelectedIndex;
            // Commits pending row states of the buy table after the base changes.
            if (m_dtTable_Buy != null)
            {
                m_dtTable_Buy.AcceptChanges();
            }
        }

        private void cmbBasePriceSale_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Sale counterpart of the buy base-price handler, using the sale combo, panel and
            // setting.
            if (e.RemovedItems.Count == 0 || cmbBasePriceSale.Items.Count == 0)
                return;

            if (cmbBasePriceSale.SelectedIndex == 0)
            {
                backBasePriceSale.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (cmbBasePriceSale.SelectedIndex == 1)
            {
                backBasePriceSale.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                backBasePriceSale.Visibility = System.Windows.Visibility.Visible;
            }



            // The sale index is stored under its own key and enum property.
            GVar.ConfigDB.SetValue("다중단가계산기준Sale", cmbBasePriceSale.SelectedIndex.ToString());
            GVar.ConfigDB.SaleMultiPriceBaseType = (MultiPriceBaseType)cmbBasePriceSale.SelectedIndex;
            //단가통합
            bool bAddonBrinelix1937Yn = GVar.ConfigDB.AddonBrinelix1937Yn;
            if (m_dtTable_Sale != null)
            {
                m_dtTable_Sale.AcceptChanges();
            }
        }

        //그리드 Focusdl iBlur될떄 체크함.
        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            // Changes that carry no routed event are ignored.
            if (e.RoutedEvent == null)
            {
                return;
            }
            // On a routed change of the current row, pending changes in the buy table are
            // accepted.
            if (m_dtTable_Buy != null)
            {
                m_dtTable_Buy.AcceptChanges();
            }
            
        }

        //그리드 Focusdl iBlur될떄 체크함.
        private void dataGrid2_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            // Sale counterpart: changes with no routed event are ignored, otherwise the sale
            // table's changes are accepted.
            if (e.RoutedEvent == null)
            {
                return;
            }
            if (m_dtTable_Sale != null)
            {
                m_dtTable_Sale.AcceptChanges();
            }
        }

        private void dataGrid2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            int typeIndex = -1;
            // Same 1 to 4 key mapping as the buy grid, for the sale grid's price-type column.
            if (dataGrid2.CurrentColumn == col2_price_type)
            {
                if (e.Key >= Key.D1 && e.Key <= Key.D4)
                    typeIndex = Convert.ToInt32(e.Key - Key.D1);
                else if (e.Key >= Key.NumPad1 && e.Key <= Key.NumPad4)
                    typeIndex = Convert.ToInt32(e.Key - Key.NumPad1);

                if (typeIndex == -1)
                {
                    return;
                }

                // As in the buy grid, the combo is reached only through an already active editor.
                if (dataview2.ActiveEditor != null)
                {
                    dataview2.ShowEditor();
                }

                DevExpress.Xpf.Editors.ComboBoxEdit cboPriceType = dataview2.ActiveEditor as DevExpress.Xpf.Editors.ComboBoxEdit;

                if (cboPriceType == null)
                {
                    return;
                }
                // Closing the editor commits the choice, which triggers the sale grid's
                // CellValueChanged validation.
                cboPriceType.SelectedIndex = (int)typeIndex;

                dataview2.CloseEditor();
            }
        }

        /// <summary>
        /// 매출 셀 콤보박스 값 변경시(DataTable 반영)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataview2_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // The row handle is turned into the list index, so the sale DataTable row is found
            // even when the grid is sorted.
            DataRow nRow = m_dtTable_Sale.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)];

            // A failing sale row shows the message and keeps its pending state.
            if (lsValid(nRow, BizMode.SALE) == false)
            {
                MessageBox.Show(Properties.Resources.Str05291, Properties.Resources.Str01055);
                return;
            }
            nRow.AcceptChanges();
        }


        /// <summary>
        /// Computes the sale grid's unbound columns in the same way as the buy grid. Tier names use
        /// biztype 1, the base comes from the sale combo and the sale base-price box, and price and
        /// type are read through GMod conversion helpers.
        /// </summary>
        private void dataGrid2_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            string sql = string.Empty;
            string levelName = Properties.Resources.Str00944;
            if (e.GetListSourceFieldValue("seq") == null || e.GetListSourceFieldValue("seq").ToString() == string.Empty)
            {
                return;
            }

            if (e.Column.FieldName == "mname")
            {
                if (e.IsGetData)
                {
                    // Sale tier names are looked up per cell by seq with biztype 1.
                    sql = $@" select pricename from multi_price_name as a where a.biztype = 1 and a.seq = {e.GetListSourceFieldValue("seq").ToString()}";
                    DataTable dataTable = GVar.Db.GetDataTable(sql);
                    if (dataTable == null)
                    {
                        levelName += e.GetListSourceFieldValue("seq").ToString();
                    }
                    else if (dataTable.Rows.Count == 0)
                    {
                        levelName += e.GetListSourceFieldValue("seq").ToString();
                    }
                    else if (!dataTable.Rows[0]["pricename"].ToString().Equals(""))
                    {
                        levelName = dataTable.Rows[0]["pricename"].ToString();
                    }
                    else
                    {
                        levelName += e.GetListSourceFieldValue("seq").ToString();
                    }
                    e.Value = levelName;
                    return;
                }
            }
            else if (e.Column.FieldName == "price_cal")
            {
                int nidx = -1;
                if (e.GetListSourceFieldValue("nidx") == null || e.GetListSourceFieldValue("nidx").ToString() == string.Empty)
                {
                    nidx = -1;
                }
                else
                {
                    nidx = int.Parse(e.GetListSourceFieldValue("nidx").ToString());
                }

                if (nidx == -1)
                {
                    e.Value = 0;
                    return;
                }

                double returnPrice = 0;
                double basePrice = 0;
                if (cmbBasePriceSale.SelectedIndex == 0)
                {
                    basePrice = m_bBuyPrice;
                }
                else if (cmbBasePriceSale.SelectedIndex == 1)
                {
                    basePrice = m_bSalePrice;
                }
                else
                {
                    // double.Parse needs the sale base-price box to hold a number.
                    basePrice = double.Parse(txtBasePirceSale.Text);
                }

                double calValue = 0;
                calValue = GMod.ConvertToDouble(e.GetListSourceFieldValue("price").ToString());
                int priceType = GMod.ConvertToInt(e.GetListSourceFieldValue("price_type").ToString());

                // Same type rules as the buy grid: 0 keeps the value, 1 adds it to the base, and 2
                // takes it as a percent of the base.
                if (priceType == 0)
                {
                    returnPrice = calValue;
                }
                else if (priceType == 1)
                {
                    returnPrice = basePrice + calValue;
                }
                else if (priceType == 2)
                {
                    returnPrice = Math.Round((basePrice * (calValue / 100)), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
                }

                int unitRoundMethod;
                int unitRoundDigit = 0;
                if (Int32.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out unitRoundMethod)) { }
                if (Int32.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out unitRoundDigit)) { }
                // The same configured unit rounding applies, again only to types 1 and 2.
                if (priceType != 0 && unitRoundMethod != 0)
                {
                    double roundUnit = Math.Pow(10.0F, Math.Abs(unitRoundDigit) + 1);
                    switch (unitRoundMethod)
                    {
                        case 1: //사사오입
                            returnPrice = Math.Round(returnPrice / roundUnit, MidpointRounding.AwayFromZero) * roundUnit;
                            break;
                        case 2: //올림
                            returnPrice = (Math.Ceiling(returnPrice / roundUnit)) * roundUnit;
                            break;
                        case 3: //버림
                            returnPrice = Math.Floor(returnPrice / roundUnit) * roundUnit;
                            break;
                        default:
                            break;
                    }
                }

                e.Value = returnPrice;
            }
        }

        /// <summary>
        /// ShownEditor 이벤트는 셀에 들어갔을때 TextBox꽉찬 부분에서 처음 드래그하는 현상으로 만듬.
        /// </summary>
        private void dataview2_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            Dispatcher.BeginInvoke(
                new System.Action(() =>
                    e.Editor.SelectAll()));
        }

        private void txtBaseSalePirce_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Appends one empty, unvalidated row to the buy grid.
        /// </summary>
        private void btnPlus_Buy_Click(object sender, RoutedEventArgs e)
        {
            AddEmptyRow(BizMode.BUY);
        }

        private void btnMinus_Buy_Click(object sender, RoutedEventArgs e)
        {
            MinusRow(BizMode.BUY);
        }

        private void btnPlus_Sale_Click(object sender, RoutedEventArgs e)
        {
            // Appends one empty, unvalidated row to the sale grid.
            AddEmptyRow(BizMode.SALE);
        }

        private void btnMinus_Sale_Click(object sender, RoutedEventArgs e)
        {
            MinusRow(BizMode.SALE);
        }

        /// <summary>
        /// Removes the last row in table order, passing its seq to DataRowDelete. An empty table is
        /// left as is, and the chosen table must not be null.
        /// </summary>
        private void MinusRow(BizMode _bizMode)
        {
            if (_bizMode == BizMode.BUY)
            {
                if (m_dtTable_Buy.Rows.Count > 0)
                {
                    DataRow nRow = m_dtTable_Buy.Rows[m_dtTable_Buy.Rows.Count - 1];
                    GVar.Db.DataRowDelete(m_dtTable_Buy, nRow["seq"].ToString());
                }
            }
            else
            {
                if (m_dtTable_Sale.Rows.Count > 0)
                {
                    DataRow nRow = m_dtTable_Sale.Rows[m_dtTable_Sale.Rows.Count - 1];
                    GVar.Db.DataRowDelete(m_dtTable_Sale, nRow["seq"].ToString());
                }
            }
        }

        private void DataDelete_Buy()
        {
        }

        private void DataDelete_Sale()
        {
        }


        private void SetPriceCal_Buy()
        {
        }


        private void SetPriceCal_Sale()
        {
        }

        /// <summary>
        /// Stores the checkbox state under the same key Window_Loaded reads, so the choice is kept
        /// for the next opening; only user clicks reach this handler.
        /// </summary>
        private void chkAllOffice_Click(object sender, RoutedEventArgs e)
        {
            GVar.ConfigDB.SetValue("상품_모든사업장_다중단가_적용(일반)", chkAllOffice.IsChecked.ToString());
        }
    }
}
