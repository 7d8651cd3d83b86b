using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfControls;
using MjWpfForms;

using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.UserControls;
using J3Main.DbObject;
using J3Main.Properties;
using System.Data;

namespace J3Main
{
    /// <summary>
    /// WmsAutoOrdListReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class WmsAutoOrdListReportUC : MdiChildCommon
    {
        /// <summary>
        /// Result of the last RefreshSheet. It is null while a query is being built or after a
        /// failed query, and an empty table when nothing matched. The batch order reads grid
        /// selections that point into these rows.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// Form settings: the saved period-type and state selections, and what LoadedCommon and
        /// ClosingCommon use.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid settings, looked up with the form settings' ID, so they can only be read after
        /// m_cfgForm is set.
        /// </summary>
        IConfigManager m_cfgGrid;
        
        /// <summary>
        /// Error rows from one batch order run: a text label in "midx" and a message in "msg". It
        /// stays null until Loaded copies the empty error schema into it.
        /// </summary>
        DataTable m_dtTable_Err;
        public WmsAutoOrdListReportUC()
        {
            InitializeComponent();

            // Settings are keyed by this class's type name, so every instance of this screen
            // shares them.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_dtTable_Err = null;
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                this.Close();
            }
            // Copy gives this screen its own table with the error schema, so the Clear and
            // Rows.Add calls below work on the copy.
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form settings and the grid layout so the next opening restores them.
            this.ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shortcuts act only when no modifier is held: F5 queries, F7 prints, F8 exports, F9
            // runs the batch order, each through its button.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                    }
                    break;
                case Key.F9:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnBatchBuyOrder);
                    }
                    break;
            }
        }
        
        #region ========== A. add your routine =========================================
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the print permission; without it an information message is shown and
            // nothing prints.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent ct = new MjDataGridPrintContent();
            string sDate = string.Empty;
            
            // The header label follows the period type: index 0 filters on the request date
            // column, any other index on the process date column (see RefreshSheet).
            if(cmbType.SelectedIndex == 0 )
            {
                sDate = Properties.Resources.Str08369;
            }
            else
            {
                sDate = Properties.Resources.Str08370;
            }
            ct.Header.Title = this.Title;
            ct.Header.LeftText = GVar.LoginUser.OfficeName;
            // Builds "( label: start ~ end" from the two picker dates as short date strings; the
            // closing parenthesis is appended on the next line.
            ct.Header.CenterText = "( " + sDate + ": " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString();
            ct.Header.CenterText += " )";
            ct.IsLandscape = true;

            dataGrid1.PrintDialog(ct, false);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region ========== B. user define function(method) ==============================
        private bool InitControls()
        {
            // When the common load step fails, InitControls returns false and the Loaded handler
            // closes the screen.
            if (!LoadedCommon(m_cfgForm))
            {
                return false;
            }

            InitSpread();

            // ToDay sets the picker, then the start date moves back one day, so the default range
            // covers one extra day before it.
            dtpDate.ToDay();
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(-1);

            // Index 0 is the ALL item; RefreshSheet adds a category filter only when SelectedIndex
            // > 0.
            FillComboBoxUtil.Fill(cmbProductCategory, J3Main.DbObject.ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL);

            List<KeyValuePair<int, string>> list1 = new List<KeyValuePair<int, string>>();

            // The key matches the index: 0 filters and sorts by a.reqdate, 1 by a.processdate.
            list1.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str08366)); //요청일자
            list1.Add(new KeyValuePair<int, string>(1, "처리일자"));

            cmbType.ItemsSource = list1;
            // Restores the saved index, default "0". int.Parse throws if the stored value is not a
            // number. The first selection has no removed items, so cmbType_SelectionChanged
            // neither saves nor queries here.
            cmbType.SelectedIndex = int.Parse(m_cfgForm.GetValue("발주요청현황_기간구분", "0").ToString());

            List<KeyValuePair<int, string>> list2 = new List<KeyValuePair<int, string>>();
            
            // Index 0 means no state filter. Indexes 1 and 2 map to check_state 0 and 1 through
            // SelectedIndex - 1, and the state column shows the same two labels.
            list2.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));
            list2.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str08364)); 
            list2.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str08365));

            cmbState.ItemsSource = list2;
            cmbState.SelectedIndex = int.Parse(m_cfgForm.GetValue("발주요청현황_요청상태", "0").ToString());

            // The Dalvazo setting takes priority over the informal search setting, and
            // fbProduct_GotFocus applies the same order.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // All three finder parameter sets hide box data, set data and the multi-quantity
                // view; only the finder type differs. bool.Parse throws if a stored value is not
                // True or False.
                ProductDalvazoFindWindow.Params prm = new ProductDalvazoFindWindow.Params("");
                prm.IsShowBoxData = false;
                prm.IsShowSetData = false;
                prm.IsMultiQtyView = false;
                fbProduct.Parms = prm;
            }
            else
            {
                if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    ProductFindWindow.Params prm = new ProductFindWindow.Params("");
                    prm.IsShowBoxData = false;
                    prm.IsShowSetData = false;
                    prm.IsMultiQtyView = false;
                    fbProduct.Parms = prm;

                }
                else
                {
                    ProductInformalFindWindow.Params prm = new ProductInformalFindWindow.Params("");
                    prm.IsShowBoxData = false;
                    prm.IsShowSetData = false;
                    prm.IsMultiQtyView = false;
                    fbProduct.Parms = prm;
                }
            }



            return true;
        }

        private void InitSpread()
        {
            // Applies the saved grid style and layout before any columns are hidden or formatted.
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            // Pack-size columns are hidden when box or bowl units are off, and only if the saved
            // layout left them visible.
            if ((!GVar.IsBoxUse) && dataGrid1.Columns["packqty"].Visible)
            {
                dataGrid1.SetColumnHidden("packqty", true);
            }

            if ((!GVar.IsBowlUse) && dataGrid1.Columns["bowlpackqty"].Visible)
            {
                dataGrid1.SetColumnHidden("bowlpackqty", true);
            }

            // Piece quantity is shown only with box units, since it is the remainder after boxes.
            dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            // Box, bowl and piece counts show no decimals; qty uses the configured decimal count.
            dataGrid1.SetColumnTypeNumber("box_qty", 0);
            dataGrid1.SetColumnTypeNumber("bowl_qty", 0);
            dataGrid1.SetColumnTypeNumber("pce_qty", 0);

            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
        }

        /// <summary>
        /// Prepares text for a single-quoted SQL literal: null passes through, backslashes are
        /// doubled, then single quotes are doubled, e.g. O'Ne\il becomes O''Ne\\il.
        /// </summary>
        private static string EscapeSqlText(string _sValue)
        {
            if (_sValue == null)
            {
                return null;
            }

            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Clears the grid and m_dtTable, builds the WHERE text from the filters, then adds the
        /// SELECT with its joins and ORDER BY. It loads the rows with GVar.Db.GetDataTable and
        /// binds them only when at least one row came back.
        /// </summary>
        private void RefreshSheet()
        {
            string sQuery = string.Empty;
            string sQuery_1 = string.Empty;
            string sWhere = string.Empty;

            dataGrid1.ItemsSource = null;

            m_dtTable = null;

            this.Cursor = Cursors.Wait;

            // The same period column is used again for the ORDER BY below.
            if(cmbType.SelectedIndex == 0)
            {
                sWhere = "a.reqdate ";
            }
            else
            {
                sWhere = "a.processdate";
            }

            // BETWEEN includes both ends, so requests dated on the start day and on the end day
            // both match.
            sQuery_1 += string.Format(" WHERE {2} BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2, sWhere);

            if(cmbProductCategory.SelectedIndex > 0)
            {
                // Prefix match on the category code, e.g. value "01" also matches sub-category
                // codes "0101" and "0102".
                sQuery_1 += " AND f.code2 LIKE '" + EscapeSqlText(cmbProductCategory.SelectedValue?.ToString()) + "%'";
            }

            // Rows are always limited to the logged-in user's office.
            sQuery_1 += " AND a.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            if(cmbState.SelectedIndex > 0)
            {
                // Example: State index 2 gives "a.check_state = 1"; index 1 gives "= 0".
                sQuery_1 += " AND a.check_state = " + (cmbState.SelectedIndex - 1).ToString();
            }

            // A picked product code above zero filters by code. int.Parse throws if Code holds
            // non-numeric text. Otherwise the typed text is matched by name.
            if (!(fbProduct.Code == string.Empty) && int.Parse(fbProduct.Code) > 0)
            {
                sQuery_1 += " AND a.pcode = " + fbProduct.Code;
            }
            else
            {
                if (fbProduct.Text != string.Empty)
                {
                    // No wildcards are added, so the name must match in full unless the typed text
                    // itself contains % or _.
                    sQuery_1 += " AND a.pname LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                }

                if (cmbProductCategory.SelectedIndex > 0)
                {
                    sQuery_1 += " AND f.code2 LIKE '" + EscapeSqlText(cmbProductCategory.SelectedValue?.ToString()) + "%'";
                }
            }

            sQuery = "";
            // cust_buy_code_d becomes -1 when the product detail has no buy customer. BuyOrderAll
            // skips rows with that value.
            sQuery += "SELECT";
            sQuery += " a.*,";
            sQuery += " p.code1 AS pcode1, p.code2 AS pcode2,";
            sQuery += " c.comp_name AS cname, c.code AS ccode,";
            sQuery += " p.packqty, p.bowlpackqty, IFNULL(d.cust_buy_code_d, -1) AS cust_buy_code_d, p.tax_yn";
            sQuery += " FROM wms_auto_ordlist AS a";
            // The inner joins drop requests with no product, no product detail for this office, or
            // no category. The customer left join keeps rows without a matching customer, whose
            // cname and ccode are then null.
            sQuery += " INNER JOIN product_m AS p ON a.pcode = p.code";
            sQuery += " INNER JOIN product_d AS d ON p.code = d.pcode AND a.ocode = d.ocode";
            sQuery += " INNER JOIN product_category AS f ON p.prod_cate_code = f.code";
            sQuery += " LEFT JOIN customers AS c ON d.cust_buy_code_d = c.code";
            sQuery += sQuery_1;
            // Sorts by the chosen period column, then by customer name and alias, then by request
            // index.
            sQuery += " ORDER BY";
            if (cmbType.SelectedIndex == 0)
            {
                sQuery += " a.reqdate ";
            }
            else
            {
                sQuery += " a.processdate";
            }

            sQuery += " , c.comp_name, c.comp_alias, a.midx";

            // If the query throws, the common exception handler runs and the method returns with
            // the grid still empty.
            try
            {
                m_dtTable = GVar.Db.GetDataTable(sQuery, true);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }

            this.Cursor = Cursors.Arrow;

            // An empty result only shows a floating message. m_dtTable stays an empty table, which
            // btnBatchBuyOrder_Click rejects by its row count.
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
            }
            else
            {
                dataGrid1.ItemsSource = m_dtTable;
            }
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // The screen needs view permission before it runs its first query. Without it the
            // screen closes.
            if (! GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                this.Close();
                return;
            }

            RefreshSheet();

            dtpDate.Focus();

        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change from no selection, such as the first selection while the combo is filled,
            // has no removed items and starts no query.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Raising Click runs btnQuery_Click, which calls RefreshSheet.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Saved under the same key that InitControls reads, so the choice carries over to the
            // next opening.
            m_cfgForm.SetValue("발주요청현황_기간구분", cmbType.SelectedIndex.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        

        private void cmbState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue("발주요청현황_요청상태", cmbState.SelectedIndex.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category picker in search mode, owned by this screen's owner.
            ProductCategoryPopUpWindow win = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            win.Owner = this.Owner;
            bool? ret = win.ShowDialog();

            if (ret == true)
            {
                // The grid is cleared first; setting the category then runs the query again
                // through its selection handler, when the selection changes.
                dataGrid1.ItemsSource = null;
                cmbProductCategory.SelectedValue = win.Code2_Sub_Result;
            }
        }

        private void btnBatchBuyOrder_Click(object sender, RoutedEventArgs e)
        {

            // Creating orders needs input permission; without it the method returns with no
            // message.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT))
            {
                return;
            }

            // Clears rows from the previous run first, so the dialog lists only this run's
            // failures.
            m_dtTable_Err.Clear();

            if (m_dtTable == null)
            {
                return;
            }

            if(m_dtTable.Rows.Count == 0)
            {
                return;
            }

            // Passing false selects the confirmation text built from the selection count.
            int iResultVal = BuyOrderAll(false);
            
            // Any failure shows the error dialog in place of the success message, even when other
            // rows were ordered. Success is shown only when at least one detail line was inserted.
            if(m_dtTable_Err != null)
            {
                if(m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable(Properties.Resources.Str08371);
                    return;
                }
                else
                {
                    if(iResultVal > 0)
                    {
                        FloatMsg.Show(Properties.Resources.Str08372, this);
                    }
                }
            }
            else
            {
                if (iResultVal > 0)
                {
                    FloatMsg.Show(Properties.Resources.Str08372, this);
                }
            }
        }

        /// <summary>
        /// Counts selected rows that are unprocessed (check_state "0") and have a buy customer (not
        /// "-1"), asks for confirmation, then processes those rows with a progress dialog. Returns
        /// the number of detail inserts that succeeded. Example: 5 selected, 3 qualify, 2 inserts
        /// succeed → returns 2.
        /// </summary>
        private int BuyOrderAll(bool _isAllCheck)
        {
            double dChkRows = 0;

            int iResult = 0;

            if (m_dtTable.Rows.Count <= 0)
            {
                return iResult;
            }

            foreach (DataRowView item_a in dataGrid1.SelectedItems)
            {
                // Both checks compare the string forms of the values, so check_state must read "0"
                // and the customer code "-1" exactly.
                if (item_a.Row["check_state"].ToString() == "0" && item_a.Row["cust_buy_code_d"].ToString() != "-1")
                {
                    dChkRows += 1;
                }
            }
            

            // When no selected row qualifies, a message is shown and nothing is written.
            if (dChkRows == 0)
            {
                MessageBox.Show(Properties.Resources.Str08373, Properties.Resources.Str01055);
                return iResult;
            }

            string sTitle = string.Empty;
            string sMessage = string.Empty;

            if (!_isAllCheck)
            {
                sTitle = Properties.Resources.Str08374;
                // The message uses the count of all selected rows, not dChkRows, e.g. 5 selected
                // with 3 qualifying shows 5.
                sMessage = string.Format(Properties.Resources.Str04025, Properties.Resources.Str08375, dataGrid1.SelectedItems.Count);
            }
            else
            {
                sTitle = Properties.Resources.Str08376;
                sMessage = string.Format("{0}", Properties.Resources.Str08377);
            }
            
            if (MsgBox.ShowYesNo(sMessage, sTitle) == MessageBoxResult.No)
            {
                // Declining clears the selection and returns 0 with no database changes.
                dataGrid1.UnselectAll();

                return 0;
            }

            ProgressDialog dlg = new ProgressDialog();

            // The dialog total is the qualifying count. The loop below uses the same filter, so
            // Increase is called exactly that many times.
            dlg.Show(this.Owner, Properties.Resources.Str08378, dChkRows);

            foreach (DataRowView item in dataGrid1.SelectedItems)
            {
                DataRow nRow = item.Row;

                if (nRow["check_state"].ToString() == "0" && nRow["cust_buy_code_d"].ToString() != "-1")
                {
                    dlg.Increase();                  

                    // The grid row is marked processed, with today's date and check_state 1, only
                    // when both the detail insert and the source update succeed. AcceptChanges
                    // then clears the row's modified state.
                    if (InsertBuyOrd_Det(nRow))
                    {
                        if (UpdateAutoOrd(nRow))
                        {
                            nRow["processdate"] = DateTime.Now.ToString("yyyy-MM-dd");
                            nRow["check_state"] = 1;
                            nRow.AcceptChanges();
                        }

                        // Counted whenever the detail insert succeeds, even if the later source
                        // update fails.
                        iResult++;
                    }
                }
            }

            dlg.Close();

            return iResult;
        }

        /// <summary>
        /// Loads the buy customer, reuses today's order header for that customer or creates one,
        /// then inserts the detail line. Each failure adds one error row with its own message and
        /// returns false. Exceptions from these database calls are not caught here.
        /// </summary>
        private bool InsertBuyOrd_Det(DataRow _nRow)
        {

            int iMidx = -1;

            DataTable dtCust = null;
            string sSQL = string.Empty;

            //거래처 정보 가져오기
            sSQL = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no, a.buy_price_no FROM customers AS a";
            sSQL += " WHERE ";
            sSQL += " a.code = " + _nRow["cust_buy_code_d"].ToString();

            dtCust = GVar.Db.GetDataTable(sSQL, true);

            if (dtCust == null)
            {
                SetErrDataTable(_nRow, Properties.Resources.Str08379);
                return false;
            }

            if (dtCust.Rows.Count == 0)
            {
                SetErrDataTable(_nRow, Properties.Resources.Str08379);
                return false;
            }

            //발주서 마스터

            DataRow drOri = null;

            // Several requests for one customer on the same day go under one header. Example:
            // three rows for one customer → the first creates a header, and the next two find it
            // through GetOriMidx.
            drOri = GetOriMidx(_nRow, dtCust.Rows[0]);

            if (drOri == null)
            {
                // A new buy-mode header row comes from an empty table with the header table's
                // schema.
                TableBase dbMst = new SaleOrderMstTable(GVar.Db, BizMode.BUY);

                DataTable dtMst = GVar.Db.GetEmptyDataTable(dbMst.TableName);
                drOri = dbMst.GetNewRow(dtMst);

                iMidx = ExportToOrdMaster(dbMst, drOri, _nRow, dtCust.Rows[0]);
            }
            else
            {
                // The reused header's midx must be stored as an int for this cast.
                iMidx = (int)drOri["midx"];
            }

            // -1 means header validation or insert failed.
            if (iMidx == -1)
            {
                SetErrDataTable(_nRow, Properties.Resources.Str08380);
                return false;
            }

            //발주서 디테일 저장

            TableBase dbDet = null;
            DataTable dtDet = null;
            DataRow drDet = null;

            dbDet = new SaleOrderDetTable(GVar.Db, BizMode.BUY, BelnenorMakeType.BASIC);
            dtDet = GVar.Db.GetEmptyDataTable(dbDet.TableName);
            drDet = dbDet.GetNewRow(dtDet);

            // drOri is either the new header row or the row read back by GetOriMidx; the detail
            // insert receives it as its header.
            if (!ExportToOrdDetail(drDet, drOri, dbDet, _nRow, dtCust.Rows[0]))
            {
                SetErrDataTable(_nRow, Properties.Resources.Str08381);
                return false;
            }


            return true;
        }

        /// <summary>
        /// Fills a header dated now, with route 0, input type 0, the buy customer and the request's
        /// office, and the current user as creator and updater. It validates and inserts the row,
        /// then returns the midx read from the row after InsertRow. Returns -1 if validation or
        /// insert fails.
        /// </summary>
        private int ExportToOrdMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _dtDataRow, DataRow _dtCustRow)
        {


            _dtRowMst["orddate"] = DateTime.Now;
            _dtRowMst["deliverydate"] = DateTime.Now;
            _dtRowMst["route"] = 0;

            _dtRowMst["ccode"] = _dtCustRow["code"];
            _dtRowMst["ocode"] = _dtDataRow["ocode"];

            _dtRowMst["input_type"] = 0;

            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                return -1;
            }
            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }

            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// Looks up the product's prices and the customer's buy price for today, splits qty into
        /// box, bowl and piece counts, and sets the total to qty × price with no discount. From
        /// that total and the tax settings it recomputes price, supply amount and VAT. Example: qty
        /// 10 at 1200 gives a total of 12000. It then validates and inserts the detail row under
        /// the header.
        /// </summary>
        private bool ExportToOrdDetail(DataRow _dtRowDet, DataRow _dtRowMst, TableBase _dbDet, DataRow _dtDataRow, DataRow _dtCustRow)
        {
            double dAmt, dSupAmt, dVat, dPrice;
            // qty is read through its string form, so any numeric column type converts.
            double dQty = Convert.ToDouble(_dtDataRow["qty"].ToString());
            double dDc;
            int iCustPriceNo;
            DateTime trgDate = DateTime.Now;

            //거래처 단가
            iCustPriceNo = (int)_dtCustRow["buy_price_no"];
            double[] arPrice = ProductTable.GetAllPrices(GVar.Db, int.Parse(_dtDataRow["pcode"].ToString()), int.Parse(_dtDataRow["ocode"].ToString()));


            dPrice = FnPrice.GetCustPrice(GVar.Db, int.Parse(_dtDataRow["pcode"].ToString()),
                int.Parse(_dtCustRow["code"].ToString()), BizMode.BUY, int.Parse(_dtDataRow["ocode"].ToString()), trgDate,
                iCustPriceNo, arPrice[0], arPrice[1], arPrice[2]);

            // The pack sizes must be non-null ints; a DBNull here throws before anything is
            // inserted.
            int iPackQty = (int)_dtDataRow["packqty"];
            int iBowlQty = (int)_dtDataRow["bowlpackqty"];

            double iBoxQty, iCrqQty, iEtcQty;
            GMod.CalculateQtyToBox(dQty, iPackQty, iBowlQty, out iBoxQty, out iCrqQty, out iEtcQty);

            dDc = 0;
            dAmt = dQty * dPrice - dDc;

            TaxType taxType;


            // Tax type comes from the product's tax_yn, and the calculation type from the
            // customer's vattype.
            taxType = (TaxType)Convert.ToSByte(_dtDataRow["tax_yn"]);



            TaxCalculateType taxCalType = (TaxCalculateType)Convert.ToInt32(_dtCustRow["vattype"]);

            // dPrice is overwritten with the unit price derived from the total.
            FnPrice.GetPriceAmtVatByTotal(dAmt, dQty, taxType, taxCalType, out dPrice, out dSupAmt, out dVat);

            _dtRowDet["midx"] = _dtRowMst["midx"];
            _dtRowDet["pcode"] = _dtDataRow["pcode"];
            _dtRowDet["pname"] = _dtDataRow["pname"];
            _dtRowDet["pnorm"] = _dtDataRow["pnorm"];

            _dtRowDet["qty"] = dQty;
            _dtRowDet["price"] = dPrice;
            _dtRowDet["sup_amt"] = dSupAmt;
            _dtRowDet["vat"] = dVat;
            _dtRowDet["dc"] = dDc;
            _dtRowDet["tot_amt"] = dAmt;
            // Stores the raw product tax flag, the same value used for taxType above.
            _dtRowDet["tax_type"] = _dtDataRow["tax_yn"];
            _dtRowDet["box_qty"] = iBoxQty;
            _dtRowDet["bowl_qty"] = iCrqQty;
            _dtRowDet["pce_qty"] = iEtcQty;

            _dtRowDet["remarks"] = "";

            _dtRowDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowDet["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbDet.IsValidInput(SaveMode.ADDNEW, _dtRowDet))
            {
                return false;
            }

            if (!_dbDet.InsertRow(_dtRowDet, _dtRowMst, true, false))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Marks the source request processed with today's date, state 1 and the current user as
        /// updater. It fails only when ExecuteNonQuery returns a negative value, so zero matched
        /// rows still counts as success.
        /// </summary>
        private bool UpdateAutoOrd(DataRow _nRow)
        {
            string sSQL = string.Empty;

            sSQL = "UPDATE wms_auto_ordlist AS a SET";
            sSQL += " a.processdate = '" + DateTime.Now.ToString("yyyy-MM-dd") + "'";
            sSQL += " , a.check_state = 1";
            sSQL += " , data_updater = " + GVar.LoginUser.UserCode.ToString();
            sSQL += " WHERE";
            sSQL += " a.midx = " + _nRow["midx"].ToString();

            if (GVar.Db.ExecuteNonQuery(sSQL) < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the lowest-midx buy order header for the customer whose orddate matches today's
        /// date string. Returns null when there is none or the query returns null. Filters only by
        /// customer and date.
        /// </summary>
        private DataRow GetOriMidx(DataRow _nRow, DataRow _nCustRow)
        {
            string sSQL = string.Empty;

            DataTable dt = null;

            DataRow dr = null;

            sSQL = "SELECT a.* FROM buy_ord_m AS a";
            sSQL += " WHERE";
            sSQL += " a.ccode = " + _nCustRow["code"].ToString();
            sSQL += " AND a.orddate = '" + DateTime.Now.ToString("yyyy-MM-dd") + "'";
            sSQL += " ORDER BY a.midx";
            sSQL += " LIMIT 1";

            dt = GVar.Db.GetDataTable(sSQL, true);

            if(dt != null)
            {
                if(dt.Rows.Count == 1)
                {
                    dr = dt.Rows[0];
                }
            }

            return dr;
        }
        #endregion

        /// <summary>
        /// Fills the state text column: check_state 0 shows the same label as the "0" state filter
        /// item, and any other value shows the other label. A DBNull state leaves the cell value
        /// unset.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                if (e.Column == col_check_state_name)
                {
                    string sRetMsg = string.Empty;

                    if (e.GetListSourceFieldValue("check_state") != DBNull.Value)
                    {
                        if (int.Parse(e.GetListSourceFieldValue("check_state").ToString()) == 0)
                        {
                            sRetMsg = Properties.Resources.Str08364;

                        }
                        else
                        {
                            sRetMsg = Properties.Resources.Str08365;
                        }

                        e.Value = sRetMsg;
                    }
                }
            }
        }

        /// <summary>
        /// Re-runs the query after every product search, whether it succeeded or not.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Applies the same finder priority as InitControls each time the box gets focus. It
        /// replaces Parms only when the current parameter type differs from the configured one, so
        /// a changed setting takes effect without reopening the screen.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // The default ToString of these nested types returns the full type name with "+"
                // before the nested name, which these literals match.
                if(fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params prm = new ProductDalvazoFindWindow.Params("");
                    prm.IsShowBoxData = false;
                    prm.IsShowSetData = false;
                    prm.IsMultiQtyView = false;
                    fbProduct.Parms = prm;
                }
            }
            else
            {
                if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                    {
                        ProductFindWindow.Params prm = new ProductFindWindow.Params("");
                        prm.IsShowBoxData = false;
                        prm.IsShowSetData = false;
                        prm.IsMultiQtyView = false;
                        fbProduct.Parms = prm;

                    }
                }
                else
                {
                    if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                    {
                        ProductInformalFindWindow.Params prm = new ProductInformalFindWindow.Params("");
                        prm.IsShowBoxData = false;
                        prm.IsShowSetData = false;
                        prm.IsMultiQtyView = false;
                        fbProduct.Parms = prm;
                    }
                }
            }

        }

        private void ShowErrDataTable(string _sMsg)
        {
            // Shows the collected error rows and the summary message in a modal dialog owned by
            // this screen's owner.
            SLinkerErrDialog win = new SLinkerErrDialog(4);
            win.m_dtTable = m_dtTable_Err;
            win.m_TotalMsg = _sMsg;
            win.Owner = this.Owner;
            win.ShowDialog();
        }
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            string sMidx = string.Empty;

            // Builds the error label as "[product code1] name", e.g. pcode1 1001 and pname Milk
            // give "[1001] Milk".
            sMidx = "[" + _nRow["pcode1"].ToString() + "] " + _nRow["pname"].ToString();

            DataRow nRow = m_dtTable_Err.NewRow();
            nRow["midx"] = sMidx;  
            nRow["msg"] = _sMsg;

            m_dtTable_Err.Rows.Add(nRow);
        }
    }
}
