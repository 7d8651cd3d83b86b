/*
 * Lets the user bulk-replace the product and/or quantity on a set of existing sale or purchase
 * detail lines passed in as a DataTable, and also edit single lines directly in the grid. A grid
 * edit flows from tableView1_CellValueChanged to UpdateDetail, which recomputes quantities and
 * prices, and then to UpdateRow, which reloads the stored master and detail rows, overlays the
 * edited values, validates them and writes them through SaleDetTable. The bulk path
 * (btnSave_Click, MutilSave, MutilSave_Det_Prod) rewrites every row in memory and saves each
 * through the same UpdateRow, collecting failures in m_dtTable_Err instead of showing them.
 * m_isDataModified is shared by both paths and becomes the DialogResult on close.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjWpfControls;
using J3Main.Modules;
using J3Main.DbObject;
using DevExpress.Xpf.Grid;
using DevExpress.Utils;
using MjWpfForms;
using J3Main.BaseClasses;
using MjLib;

namespace J3Main
{
    public partial class SpecialSaveBramezaWindow : Window
    {
        /// <summary>
        /// Master and detail table names used in the SQL built by UpdateRow; the constructor sets
        /// them from the business mode (buy_m/buy_d for BUY, sale_m/sale_d otherwise).
        /// </summary>
        private readonly string MST_TABLE_NAME;
        private readonly string DET_TABLE_NAME;

        /// <summary>
        /// Detail rows supplied by the caller; it is bound to the grid and edited in place, and the
        /// bulk save walks its rows by index.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Per-user form settings; they also hold the saved state of chkChangeQtyNo under its own
        /// key, read in InitControls and written in chkChangeQtyNo_Click.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Failure list for the bulk save: UpdateRow adds one row per failed line when called
        /// without message boxes, and btnSave_Click clears it before each run.
        /// </summary>
        private DataTable m_dtTable_Err;
        /// <summary>
        /// Set once any line has been saved (or a product was taken from the finder);
        /// Window_Closing hands it back as DialogResult.
        /// </summary>
        private bool m_isDataModified = false;
        /// <summary>
        /// Detail-table helper created for the same business mode; it validates and writes each
        /// line in UpdateRow and supplies KeyField2.
        /// </summary>
        private SaleDetTable m_dbDet;
        private BizMode m_bizMode;
        /// <summary>
        /// Result of the last product finder opened from the product name cell; only its first row
        /// is used.
        /// </summary>
        private DataTable m_prodFindedTable;

        /// <summary>
        /// PC config key that, with the shared key checked next to it, makes the finder default
        /// quantities to zero; in BUY mode the key carries the mode name as a suffix, so buy and
        /// sale keep separate settings.
        /// </summary>
        private string m_ConfigKey1;

        /// <summary>
        /// Set by GridColumn_prod_name_Validate so that the following cell change is saved even
        /// when the new value equals the old one, for example a product with the same name;
        /// tableView1_CellValueChanged resets it.
        /// </summary>
        private bool m_bForceCellValueChanged = false;

        /// <summary>
        /// Only stores inputs and picks mode-dependent names; grid and control setup waits for
        /// Window_Loaded, and the data is bound only in Window_ContentRendered.
        /// </summary>
        public SpecialSaveBramezaWindow(BizMode _bizMode, DataTable _dtTable)
        {
            InitializeComponent();

            this.m_bizMode = _bizMode;
            this.m_dtTable = _dtTable;
            this.m_dbDet = new SaleDetTable(GVar.Db, this.m_bizMode);

            // The form config is read first because the grid config is looked up by its ID.
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
            this.m_dtTable_Err = null;

            if (this.m_bizMode == BizMode.BUY)
            {
                MST_TABLE_NAME = "buy_m";
                DET_TABLE_NAME = "buy_d";
                m_ConfigKey1 = "전거래수량입력_" + BizMode.BUY.ToString();
            }
            else
            {
                MST_TABLE_NAME = "sale_m";
                DET_TABLE_NAME = "sale_d";
                m_ConfigKey1 = "전거래수량입력";
            }
        }

        /// <summary>
        /// If the shared load routine or control setup fails, the window closes at once without
        /// binding any data.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        #region ===== Command Lock =====
        /// <summary>
        /// Configures the product picker box, restores the checkbox and formats the grid; returns
        /// false only when GMod.WindowLoadedCommon rejects the window.
        /// </summary>
        private bool InitControls()
        {
            if(!GMod.WindowLoadedCommon(this, this.m_cfgForm))
            {
                return false;
            }

            #region ===== 상품검색창 =====
            // Two PC-level flags choose the finder kind: the first flag wins when both are set,
            // and the informal finder is used only when the first is off and the second on;
            // GridColumn_prod_name_Validate repeats the same choice.
            bool bDalvazoCall = bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", bool.FalseString));
            bool bInformalSearch = bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", bool.FalseString));
            // Each finder kind is set up the same way: single selection, no set-data view and no
            // multi-quantity view, so fbProduct yields one product code.
            if (bDalvazoCall)
            {
                var prmProductDalvazoFind = new ProductDalvazoFindWindow.Params("");
                prmProductDalvazoFind.IsAllowMultiSelect = false;
                prmProductDalvazoFind.IsShowSetData = false;
                prmProductDalvazoFind.IsMultiQtyView = false;
                this.fbProduct.Parms = prmProductDalvazoFind;
            }
            else if (!bInformalSearch)
            {
                var prmProductFind = new ProductFindWindow.Params("");
                prmProductFind.IsAllowMultiSelect = false;
                prmProductFind.IsShowSetData = false;
                prmProductFind.IsMultiQtyView = false;
                this.fbProduct.Parms = prmProductFind;
            }
            else
            {

                var prmProductInformalFind = new ProductInformalFindWindow.Params("");
                prmProductInformalFind.IsAllowMultiSelect = false;
                prmProductInformalFind.IsShowSetData = false;
                prmProductInformalFind.IsMultiQtyView = false;
                this.fbProduct.Parms = prmProductInformalFind;
            }
            #endregion ---------------------

            // Defaults to checked when nothing was saved, which means the bulk save changes only
            // the product unless the user unchecks it.
            this.chkChangeQtyNo.IsChecked = bool.Parse(this.m_cfgForm.GetValue("수량일괄변경적용안함", true.ToString()));
            this.InitSpread();

            // Err 테이블 초기화
            this.m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();

            return true;
        }

        /// <summary>
        /// Applies the saved grid layout in view style, then hides the box/bowl columns the
        /// installation does not use and sets the decimal places of each numeric column.
        /// </summary>
        private void InitSpread()
        {
            // 스프레드 컬럼 표시 설정
            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            // The pack-size columns are hidden only when they are currently visible and the
            // matching box or bowl feature is off.
            if (!GVar.IsBoxUse && dataGrid1.Columns["packqty"].Visible)
                dataGrid1.SetColumnHidden("packqty", true);
            if (!GVar.IsBowlUse && dataGrid1.Columns["bowlpackqty"].Visible)
                dataGrid1.SetColumnHidden("bowlpackqty", true);
            dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            if (GVar.IsBowlUse) dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("pce_qty", !GVar.IsBoxUse);
            // Box, bowl and piece counts are shown with zero decimals, while qty, price and
            // amounts follow the database-wide decimal options.
            dataGrid1.SetColumnTypeNumber("box_qty", 0, false, false, true);
            if (GVar.IsBowlUse) dataGrid1.SetColumnTypeNumber("bowl_qty", 0, false, false, true);
            dataGrid1.SetColumnTypeNumber("pce_qty", 0, false, false, true);
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true);
            // The bulk quantity box uses the same decimal places as the qty column, so the value
            // typed there matches what the grid can show.
            this.txtQty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
        }
        #endregion ------------------

        /// <summary>
        /// Binding after the content has rendered means the rows appear only once the window is on
        /// screen.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            this.RefreshSheet();
        }

        /// <summary>
        /// Saves window and grid layout, then reports through DialogResult whether any line was
        /// written.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, this.m_cfgForm);

            dataGrid1.MjSaveLayout();
            this.DialogResult = m_isDataModified;
        }

        /// <summary>
        /// Escape and F2 act only without modifier keys, by clicking the Close and Save buttons so
        /// that the same handlers run as with the mouse.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;

                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnSave);
                        e.Handled = true;
                    }
                    break;
            }
        }

        #region ===== Data & Control =====
        /// <summary>
        /// Binds the caller's table directly, so grid edits change m_dtTable rows and the bulk save
        /// sees them.
        /// </summary>
        private void RefreshSheet()
        {
            this.dataGrid1.ItemsSource = this.m_dtTable;
            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
        }
        #endregion ------------------

        #region ===== Form Event =====
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Handles Enter only while an editor is open in the product name column.
        /// </summary>
        private void tableView1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            if (this.dataGrid1.View.ActiveEditor == null) return;

            if (!(new string[] { "prod_name" })
                .Contains(this.dataGrid1.CurrentColumn.FieldName)
                ) return;

            string sFocus_value, sEdit_value;
            sFocus_value = sEdit_value = string.Empty;
            if (this.dataGrid1.GetFocusedValue() != null)
                sFocus_value = this.dataGrid1.GetFocusedValue().ToString();
            if (this.dataGrid1.View.ActiveEditor != null && this.dataGrid1.View.ActiveEditor.EditValue != null)
                sEdit_value = this.dataGrid1.View.ActiveEditor.EditValue.ToString();

            // When both the stored cell and the editor are empty, the editor value is set to 1 and
            // then back to empty, so it ends empty after a value change instead of staying
            // untouched.
            if (sFocus_value == string.Empty && sEdit_value == string.Empty)
            {
                this.dataGrid1.View.ActiveEditor.EditValue = 1;
                this.dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// With exactly one row and no open editor, focusing the grid opens an editor on the
        /// current cell at once.
        /// </summary>
        private void tableView1_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this.m_dtTable == null) return;
            if (this.m_dtTable.Rows.Count == 1
                && this.tableView1.ActiveEditor == null
                )
            {
                this.tableView1.ShowEditor();
            }
        }

        /// <summary>
        /// Runs only after loading and only while Enter is the cause of the move; Enter-driven
        /// navigation skips columns that cannot be edited.
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (!this.IsLoaded) return;
            if (!System.Windows.Input.Keyboard.IsKeyDown(Key.Return)
                    && !dataGrid1.IsEnterKeyPressed
                ) return;

            // MoveNextCell raises this event again, so a run of several read-only columns is
            // skipped one column at a time until an editable one is reached.
            if (!IsTabStopColumn(e.NewColumn.FieldName))
            {
                this.tableView1.MoveNextCell();
            }
        }

        /// <summary>
        /// A column counts as a stop unless its AllowEditing is explicitly False; Default and True
        /// both count.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            bool retValue = true;

            if ((DefaultBoolean)this.dataGrid1.Columns[_fieldName].GetValue(GridColumn.AllowEditingProperty) == DefaultBoolean.False)
                retValue = false;

            return retValue;
        }
        #endregion ==================

        /// <summary>
        /// Entry point for saving a single grid edit: normalizes nulls, skips unchanged values
        /// unless forced, commits the pending edit, then saves through UpdateDetail and undoes the
        /// row if saving fails.
        /// </summary>
        private void tableView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // The grid flag lets code change cells without this handler saving them.
            if (dataGrid1.isCellValueChangedNotEvent) return;

            object _Value = e.Value;
            DataRow dtRow = ((DataRowView)e.Row).Row;
            // A cleared cell is replaced with the non-null default for the column's type and
            // written back, so later casts such as (double)row["qty"] do not meet DBNull.
            if (_Value == DBNull.Value)
            {
                _Value = GVar.Db.GetDbNotNullValue(m_dtTable.Columns[e.Column.FieldName].DataType);
                dtRow[e.Column.FieldName] = _Value;
            }

            // Reference equality catches identical boxed objects and Equals catches equal values;
            // an unchanged value stops here unless the product finder forced the save.
            if (e.OldValue == _Value || e.OldValue.Equals(_Value))
            {
                if (!m_bForceCellValueChanged) return;
            }
            // The force flag is cleared after one use, so it applies only to the edit that follows
            // the finder.
            m_bForceCellValueChanged = false;

            int nListIndex = this.dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            // An Unchanged row with a Proposed version is still inside an edit; EndEdit commits it
            // so the row becomes Modified and its DataRowVersion.Original values stay available
            // for UpdateDetail and for RejectChanges.
            if (dtRow.RowState == DataRowState.Unchanged && dtRow.HasVersion(DataRowVersion.Proposed))
            {
                dtRow.EndEdit();
            }

            // On failure RejectChanges restores every column to the last accepted values; on
            // success UpdateRow has already called AcceptChanges, which makes the saved values the
            // new baseline.
            if (!UpdateDetail(dtRow, e.Column.FieldName, nListIndex))
            {
                dtRow.RejectChanges();
            }

            return;
        }

        /// <summary>
        /// Keeps quantities and amounts consistent after one column changed, then saves the row
        /// through UpdateRow; columns other than the unit counts and qty (product name among them)
        /// go straight to the save.
        /// </summary>
        private bool UpdateDetail(DataRow _dtRow, string _fieldName, int _listindex)
        {
            int nRowHandle = this.dataGrid1.GetRowHandleByListIndex(_listindex);
            // The Original versions hold the values last loaded or saved into the row. The box-edit branch
            // below compares the freshly computed quantity against qty_org.
            int code = (int)_dtRow["code", DataRowVersion.Original];
            double tot_amt = (double)_dtRow["tot_amt", DataRowVersion.Original];
            double sup_amt = (double)_dtRow["sup_amt", DataRowVersion.Original];
            double qty_org = (double)_dtRow["qty", DataRowVersion.Original];
            // The pack sizes and unit counts are current values, so they already include the edit
            // being handled.
            int packqty = (int)_dtRow["packqty"];
            int bowlpackqty = (int)_dtRow["bowlpackqty"];
            double box_qty = (double)_dtRow["box_qty"];
            // Without the bowl feature the bowl count stays 0, so the conversions below work with
            // boxes and pieces only.
            double bowl_qty = 0;
            if (GVar.IsBowlUse)
            {
                bowl_qty = (double)_dtRow["bowl_qty"];
            }
            double pce_qty = (double)_dtRow["pce_qty"];

            double box_qty_1, bowl_qty_1, pce_qty_1;
            double qty_1 = (double)_dtRow["qty"];
            // Every save through this path records the logged-in user as the updater.
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            switch (_fieldName)
            {
                case "box_qty":
                case "bowl_qty":
                case "pce_qty":
                    // The total quantity is rebuilt from the three unit counts; the row is updated
                    // only when it differs from the quantity last saved.
                    GMod.CalculateBoxToQty(packqty, bowlpackqty, box_qty, bowl_qty, pce_qty, out qty_1);
                    if (qty_1 != qty_org)
                    {
                        // Unless the box-input option is on, unit counts that overflow a pack are
                        // normalized; && binds tighter than ||, so the test is (packqty > 0 and
                        // |pce_qty| >= packqty) or (bowlpackqty > 0 and |bowl_qty| >=
                        // bowlpackqty). With packqty 10 and pce_qty 12 the first part holds and
                        // the counts are recomputed from the new total.
                        if (!GVar.ConfigDB.OptBoxInput)
                        {
                            if (packqty > 0 && Math.Abs(pce_qty) >= packqty || bowlpackqty > 0 && Math.Abs(bowl_qty) >= bowlpackqty)
                            {
                                // Only the counts that changed are written, which keeps unchanged
                                // columns from being touched.
                                GMod.CalculateQtyToBox(qty_1, packqty, bowlpackqty, out box_qty_1, out bowl_qty_1, out pce_qty_1);
                                if (box_qty_1 != box_qty)
                                {
                                    _dtRow["box_qty"] = box_qty_1;
                                }
                                if (GVar.IsBowlUse && bowl_qty_1 != bowl_qty)
                                {
                                    _dtRow["bowl_qty"] = bowl_qty_1;
                                }
                                if (pce_qty_1 != pce_qty)
                                {
                                    _dtRow["pce_qty"] = pce_qty_1;
                                }
                            }
                        }
                        // The new total is written before pricing, because
                        // CellValueChanged_QtyOrPrice reads qty from the row.
                        _dtRow["qty"] = qty_1;
                        CellValueChanged_QtyOrPrice(_dtRow, "qty");
                    }
                    break;

                case "qty":
                    // A direct quantity edit is split back into box, bowl and piece counts from
                    // the row's pack sizes, and only changed counts are written.
                    GMod.CalculateQtyToBox(qty_1, packqty, bowlpackqty, out box_qty_1, out bowl_qty_1, out pce_qty_1);
                    if (box_qty_1 != box_qty)
                    {
                        _dtRow["box_qty"] = box_qty_1;
                    }
                    if (GVar.IsBowlUse && bowl_qty_1 != bowl_qty)
                    {
                        _dtRow["bowl_qty"] = bowl_qty_1;
                    }
                    if (pce_qty_1 != pce_qty)
                    {
                        _dtRow["pce_qty"] = pce_qty_1;
                    }

                    // Prices are then rederived from the unchanged total amount and the new
                    // quantity.
                    this.CellValueChanged_QtyOrPrice(_dtRow, _fieldName);
                    break;

                default:
                    break;
            }

            // Every handled change, including ones that altered nothing in the switch, ends in a
            // database save.
            if (!UpdateRow(_dtRow))
                return false;

            return true;
        }

        /// <summary>
        /// Saves one grid row by reloading its stored master and detail record, copying the edited
        /// product and quantity values onto the loaded detail row, validating it and writing it;
        /// _bMsgYn chooses between a message box and an entry in m_dtTable_Err for validation
        /// failures.
        /// </summary>
        private bool UpdateRow(DataRow _nRow, bool _bMsgYn = true)
        {
            DataTable dtTable_Mst = null;
            DataTable dtTable_Check = null;
            DataRow dtRow_Mst = null;

            #region [Mst 조회 SQL 작성]
            StringBuilder query = new StringBuilder();

            // The master row is read by the row's midx together with the names of its creator and
            // updater; with inner joins, a master whose employee codes have no match returns no
            // row, and the method returns false without a message.
            query.Append(@"select s.*");
            query.Append(", e1.name AS data_updater_name");
            query.Append(", e2.name AS data_creator_name");
            query.AppendFormat(@" from {0} s", MST_TABLE_NAME);
            query.Append(@" inner join employees e1 on s.data_updater=e1.code");
            query.Append(@" inner join employees e2 on s.data_creator=e2.code");
            query.AppendFormat(@" where s.midx={0}", _nRow["midx"].ToString());
            string sql = query.ToString();
            #endregion ---------------------------
            // A missing master ends the save silently with false, which makes the grid handler
            // reject the row's changes.
            dtTable_Mst = GVar.Db.GetDataTable(sql, true, false);
            if (dtTable_Mst == null) return false;
            if (dtTable_Mst.Rows.Count == 0) return false;

            dtRow_Mst = dtTable_Mst.Rows[0];

            #region [Det 조회 SQL 작성]
            StringBuilder query2 = new StringBuilder();
            query2.Clear();

            // The detail query selects the stored line plus product, maker, price, employee,
            // storehouse and other lookup columns, so the row passed to SaleDetTable has the shape
            // the validator and writer read.
            query2.Append(@"select a.*");
            query2.Append(@", p.code1 AS pcode1");
            query2.Append(@", p.code2 AS pcode2");
            query2.Append(@", p.pce_bcode1, p.box_bcode1");
            query2.Append(@", p.packqty, p.bowlpackqty, p.unit, p.tax_yn, k.name AS maker_name, p.stock_mng_yn");
            query2.Append(@", p.remarks AS prod_remarks, p.prod_wt, pd.buyprice, pd.baseprice");
            query2.Append(@", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10");
            query2.Append(@", e.name AS charge_name");
            query2.Append(@", s.name AS sname");
            query2.Append(@", g.const_name");
            // Some columns are added only when an add-on or license is active, so the columns of
            // the loaded row depend on the installation's options.
            if (GVar.ConfigDB.AddonSoltelio)
            {
                query2.Append(@", 0 AS autobuy_yn, p.color_name");
                if (m_bizMode == BizMode.SALE)
                {
                    query2.Append(@", pd.cust_buy_code_d");
                }
            }
            query2.Append(@", pd.saleprice");
            if (GVar.License.IsAcntDbLicensed)
            {
                query2.Append(@", ac.name AS acntname");
            }
            query2.Append(@", pd.loadplace");
            if (GVar.ConfigDB.AddonSerialManager)
            {
                query2.Append(@", '' AS serialno");
            }
            // The detail line is found by joining master to detail on midx; product prices come
            // from product_d for the master's ocode.
            query2.AppendFormat(@" from {0} m", MST_TABLE_NAME);
            query2.AppendFormat(@" inner join {0} a on m.midx=a.midx", DET_TABLE_NAME);
            query2.Append(@" inner join product_m p on a.pcode=p.code");
            query2.AppendFormat(@" inner join product_d pd on p.code=pd.pcode and pd.ocode = {0}", (int)dtRow_Mst["ocode"]);
            query2.Append(@" inner join employees e on a.charge_code=e.code");
            query2.Append(@" inner join storehouses s on a.scode=s.code");
            query2.Append(@" inner join constrt g on a.gcode=g.code");
            query2.Append(@" inner join product_maker k on p.maker_code=k.code");
            if (GVar.License.IsAcntDbLicensed)
            {
                // With the accounting license, the account join uses the buy or sale account
                // column according to the mode.
                query2.AppendFormat(@" inner join accounts ac on pd.{0}=ac.code", (m_bizMode == BizMode.BUY) ? "acnt_code_buy" : "acnt_code_sale");
            }
            // midx and seq together identify one detail line, so at most that line is checked and
            // updated.
            query2.AppendFormat(@" where a.midx = {0} AND a.seq = {1}", _nRow["midx"].ToString(), _nRow["seq"].ToString());
            sql = query2.ToString();
            #endregion -----------------------
            dtTable_Check = GVar.Db.GetDataTable(sql, true, false);
            if (dtTable_Check == null) return false;
            if (dtTable_Check.Rows.Count == 0) return false;

            // Only product identity, pack sizes, unit counts, qty, price, supply amount and VAT
            // are copied from the grid; every other column keeps its stored value.
            dtTable_Check.Rows[0]["pname"] = _nRow["prod_name"];
            dtTable_Check.Rows[0]["pcode"] = _nRow["code"];
            dtTable_Check.Rows[0]["pcode1"] = _nRow["code1"];
            dtTable_Check.Rows[0]["pcode2"] = _nRow["code2"];
            dtTable_Check.Rows[0]["pnorm"] = _nRow["norm"];
            dtTable_Check.Rows[0]["packqty"] = _nRow["packqty"];
            dtTable_Check.Rows[0]["bowlpackqty"] = _nRow["bowlpackqty"];
            dtTable_Check.Rows[0]["box_qty"] = _nRow["box_qty"];
            if (GVar.IsBowlUse)
            {
                dtTable_Check.Rows[0]["bowl_qty"] = _nRow["bowl_qty"];
            }
            dtTable_Check.Rows[0]["pce_qty"] = _nRow["pce_qty"];
            dtTable_Check.Rows[0]["box_price"] = _nRow["box_price"];
            dtTable_Check.Rows[0]["qty"] = _nRow["qty"];
            dtTable_Check.Rows[0]["price"] = _nRow["price"];
            dtTable_Check.Rows[0]["sup_amt"] = _nRow["sup_amt"];
            dtTable_Check.Rows[0]["vat"] = _nRow["vat"];
            

            // Validation runs in EDIT mode on the merged row; a specific error message from the
            // helper is preferred, and a fixed resource string is used when it has none.
            if (!m_dbDet.IsValidInput_Marsa(SaveMode.EDIT, dtTable_Check.Rows[0]))
            {
                if (m_dbDet.LastInvalidErrMessage != string.Empty)
                {
                    if (_bMsgYn) MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                    else SetErrDataTable(_nRow, m_dbDet.LastInvalidErrMessage);
                }
                else
                {
                    if (_bMsgYn) MessageBox.Show(Properties.Resources.Str03985);
                    else SetErrDataTable(_nRow, Properties.Resources.Str03985);
                }
                return false;
            }


            // The write receives the loaded master row and tags the change with the BRAMEZA_SPEC
            // input path; a failed write returns false without a message here.
            if (!m_dbDet.UpdateRow(dtTable_Check.Rows[0], dtRow_Mst, true, DataInputPath.BRAMEZA_SPEC))
            {
                return false;
            }

            // After a successful write the grid row's changes are accepted, so later edits compare
            // against the saved values.
            m_isDataModified = true;
            _nRow.AcceptChanges();
            return true;
        }

        /// <summary>
        /// Keeps the line's total amount fixed and derives unit price, supply amount and VAT from
        /// it for the current quantity and tax settings; always returns true.
        /// </summary>
        private bool CellValueChanged_QtyOrPrice(DataRow _dtRow, string _columnName)
        {
            double qty = (double)_dtRow["qty"];
            double price;
            double sup_amt;
            double vat;
            double tot_amt = (double)_dtRow["tot_amt"];
            int pcode = (int)_dtRow["code"];
            // Any discount is cleared first, since the price split below is based on the total
            // alone.
            if ((double)_dtRow["dc"] != 0) _dtRow["dc"] = 0;

            TaxType taxtype = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
            TaxCalculateType vattype = (TaxCalculateType)Convert.ToInt32(_dtRow["vattype"]);
            // The tax type and VAT calculation type come from the row itself, so each line is
            // split by its own tax rules.
            FnPrice.GetPriceAmtVatByTotal(tot_amt, qty, taxtype, vattype, out price, out sup_amt, out vat);

            _dtRow["price"] = price;
            _dtRow["sup_amt"] = sup_amt;
            _dtRow["vat"] = vat;

            // With box pricing on, the box price is the unit price times the pack size, rounded to
            // the amount decimals away from zero; with price 0.125, packqty 4 and 0 decimals, 0.5
            // becomes 1. Without a pack size the unit price is used.
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                if ((int)_dtRow["packqty"] > 0)
                {
                    _dtRow["box_price"] = Math.Round(price * (int)_dtRow["packqty"], GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }
                else
                {
                    _dtRow["box_price"] = price;
                }
            }

            return true;
        }

        /// <summary>
        /// SelectAll is queued on the dispatcher so it runs after the editor has been shown rather
        /// than during the event.
        /// </summary>
        private void tableView1_ShownEditor(object sender, EditorEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() => { e.Editor.SelectAll(); }));
        }

        /// <summary>
        /// Shows the collected bulk-save failures together with a summary message, in a dialog
        /// owned by this window's owner.
        /// </summary>
        private void ShowErrDataTable(string _sMsg)
        {
            SLinkerErrDialog dialog = new SLinkerErrDialog(4);
            dialog.m_dtTable = m_dtTable_Err;
            dialog.m_TotalMsg = _sMsg;
            dialog.Owner = this.Owner;

            dialog.ShowDialog();
        }

        /// <summary>
        /// Each failure row labels the line as "[code1] product name"; the label goes into the
        /// error table's midx column, with the message in msg.
        /// </summary>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            string sErrMsg = string.Empty;
            sErrMsg = "[" + _nRow["code1"].ToString() + "] " + _nRow["prod_name"].ToString();
            
            DataRow nRow = m_dtTable_Err.NewRow();
            nRow["midx"] = sErrMsg;
            nRow["msg"] = _sMsg;

            m_dtTable_Err.Rows.Add(nRow);
        }

        /// <summary>
        /// Opens a product finder for the text typed in the product name cell and puts the first
        /// chosen product into the row; the save itself follows through tableView1_CellValueChanged
        /// when the editor value is committed.
        /// </summary>
        private void GridColumn_prod_name_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRowView row = (DataRowView)e.Row;
            int _listIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            // Multi-selection in the finder is disabled when the row's KeyField2 value is
            // positive; the same condition later forces the save of the following cell change.
            bool bAllowMuitlSelect = (int)row[m_dbDet.KeyField2] > 0;
            string _findWord = e.Value == null ? string.Empty : e.Value.ToString();

            // The finder kind is chosen by the same two PC flags as in InitControls; the three
            // branches then set the same options on their own parameter type.
            bool bDalvazoCall = bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"));
            bool bInformalSearch = bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"));
            if (bDalvazoCall)
            {
                var prmProductDalvazoFind = new ProductDalvazoFindWindow.Params(_findWord);

                // 복수선택 가능 여부 : 제품세트마스터의 경우에는 해당 상품을 선택하는 경우 하부 내역이 모두 추가되어야 하므로, 
                // 일괄 선택을 막음. 그리드에 세트이면서 이미 상품이 입력되어 있는 경우(수정모드)에만 막음 (최초 입력시에는 가능하도록 함.)
                prmProductDalvazoFind.IsAllowMultiSelect = !bAllowMuitlSelect;

                // 상품 신규 등록 버튼 보이게 설정.
                prmProductDalvazoFind.IsAllowProdAddNew = true;
                // [세트 내역 보기] 버튼 숨김.
                prmProductDalvazoFind.IsShowSetData = false;
                // [세트 내역 보기] 등에서 거래월에 대한 가격조회 설정
                prmProductDalvazoFind.BizMode = m_bizMode;
                prmProductDalvazoFind.Ccode = (int)row["ccode"];
                prmProductDalvazoFind.Ocode = (int)row["ocode"];
                prmProductDalvazoFind.Scode = (int)row["scode"];
                prmProductDalvazoFind.DealDate = Convert.ToDateTime(row["dealdate"].ToString());

                // 바코드리더는 상품 검색창에 포커스를 두지 않고도, 상품검색창 팝업시킨 후 바코드 입력을 해도 바로 읽어 들일 수 있도록 로직 변경.
                prmProductDalvazoFind.IsGetByBarCode = true;

                // Quantities default to zero if either the shared PC key or the mode-specific key
                // in m_ConfigKey1 is "True".
                if (GVar.ConfigPC.GetValue("기본수량0", "False") == "True" ||
                    GVar.ConfigPC.GetValue(m_ConfigKey1, "False") == "True")
                {
                    prmProductDalvazoFind.IsQtyDefaultZero = true;
                }

                // Product set options apply only with the product set add-on; the set choice is
                // blocked only when KeyField2 is positive and the set type is 0.
                if (GVar.ConfigDB.AddonProductSet)
                {
                    prmProductDalvazoFind.IsProdSetNoSelect = (bAllowMuitlSelect && (GVar.ConfigDB.ProductSetType == 0));
                    prmProductDalvazoFind.IsProdSetMulti = (this.m_bizMode == BizMode.BUY) || (GVar.ConfigDB.ProductSetType == 0);
                }

                if (GVar.ConfigDB.AddonBoxManage2 && GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                {
                    prmProductDalvazoFind.IsProdSetMulti_BoxManage2 = (GVar.ConfigDB.ProductSetType_BoxManage2 == 0);
                }

                // The finder opens as a dialog over this window and returns the chosen products as
                // a table, or null/empty when nothing was chosen.
                IFindBox prodFind = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(prodFind, prmProductDalvazoFind, Window.GetWindow(this));
            }
            else if (!bInformalSearch)
            {
                var prmProductDalvazoFind = new ProductFindWindow.Params(_findWord);

                // 복수선택 가능 여부 : 제품세트마스터의 경우에는 해당 상품을 선택하는 경우 하부 내역이 모두 추가되어야 하므로, 
                // 일괄 선택을 막음. 그리드에 세트이면서 이미 상품이 입력되어 있는 경우(수정모드)에만 막음 (최초 입력시에는 가능하도록 함.)
                prmProductDalvazoFind.IsAllowMultiSelect = !bAllowMuitlSelect;

                // 상품 신규 등록 버튼 보이게 설정.
                prmProductDalvazoFind.IsAllowProdAddNew = true;
                // [세트 내역 보기] 버튼 숨김.
                prmProductDalvazoFind.IsShowSetData = false;
                // [세트 내역 보기] 등에서 거래월에 대한 가격조회 설정
                prmProductDalvazoFind.BizMode = m_bizMode;
                prmProductDalvazoFind.Ccode = (int)row["ccode"];
                prmProductDalvazoFind.Ocode = (int)row["ocode"];
                prmProductDalvazoFind.Scode = (int)row["scode"];
                prmProductDalvazoFind.DealDate = Convert.ToDateTime(row["dealdate"].ToString());

                // 바코드리더는 상품 검색창에 포커스를 두지 않고도, 상품검색창 팝업시킨 후 바코드 입력을 해도 바로 읽어 들일 수 있도록 로직 변경.
                prmProductDalvazoFind.IsGetByBarCode = true;

                if (GVar.ConfigPC.GetValue("기본수량0", "False") == "True" ||
                    GVar.ConfigPC.GetValue(m_ConfigKey1, "False") == "True")
                {
                    prmProductDalvazoFind.IsQtyDefaultZero = true;
                }

                if (GVar.ConfigDB.AddonProductSet)
                {
                    prmProductDalvazoFind.IsProdSetNoSelect = (bAllowMuitlSelect && (GVar.ConfigDB.ProductSetType == 0));
                    prmProductDalvazoFind.IsProdSetMulti = (this.m_bizMode == BizMode.BUY) || (GVar.ConfigDB.ProductSetType == 0);
                }

                if (GVar.ConfigDB.AddonBoxManage2 && GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                {
                    prmProductDalvazoFind.IsProdSetMulti_BoxManage2 = (GVar.ConfigDB.ProductSetType_BoxManage2 == 0);
                }

                IFindBox prodFind = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(prodFind, prmProductDalvazoFind, Window.GetWindow(this));
            }
            else
            {                
                var prmProductDalvazoFind = new ProductInformalFindWindow.Params(_findWord);

                // 복수선택 가능 여부 : 제품세트마스터의 경우에는 해당 상품을 선택하는 경우 하부 내역이 모두 추가되어야 하므로, 
                // 일괄 선택을 막음. 그리드에 세트이면서 이미 상품이 입력되어 있는 경우(수정모드)에만 막음 (최초 입력시에는 가능하도록 함.)
                prmProductDalvazoFind.IsAllowMultiSelect = !bAllowMuitlSelect;

                // 상품 신규 등록 버튼 보이게 설정.
                prmProductDalvazoFind.IsAllowProdAddNew = true;
                // [세트 내역 보기] 버튼 숨김.
                prmProductDalvazoFind.IsShowSetData = false;
                // [세트 내역 보기] 등에서 거래월에 대한 가격조회 설정
                prmProductDalvazoFind.BizMode = m_bizMode;
                prmProductDalvazoFind.Ccode = (int)row["ccode"];
                prmProductDalvazoFind.Ocode = (int)row["ocode"];
                prmProductDalvazoFind.Scode = (int)row["scode"];
                prmProductDalvazoFind.DealDate = Convert.ToDateTime(row["dealdate"].ToString());

                // 바코드리더는 상품 검색창에 포커스를 두지 않고도, 상품검색창 팝업시킨 후 바코드 입력을 해도 바로 읽어 들일 수 있도록 로직 변경.
                prmProductDalvazoFind.IsGetByBarCode = true;

                if (GVar.ConfigPC.GetValue("기본수량0", "False") == "True" ||
                    GVar.ConfigPC.GetValue(m_ConfigKey1, "False") == "True")
                {
                    prmProductDalvazoFind.IsQtyDefaultZero = true;
                }

                if (GVar.ConfigDB.AddonProductSet)
                {
                    prmProductDalvazoFind.IsProdSetNoSelect = (bAllowMuitlSelect && (GVar.ConfigDB.ProductSetType == 0));
                    prmProductDalvazoFind.IsProdSetMulti = (this.m_bizMode == BizMode.BUY) || (GVar.ConfigDB.ProductSetType == 0);
                }

                if (GVar.ConfigDB.AddonBoxManage2 && GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                {
                    prmProductDalvazoFind.IsProdSetMulti_BoxManage2 = (GVar.ConfigDB.ProductSetType_BoxManage2 == 0);
                }


                IFindBox prodFind = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(prodFind, prmProductDalvazoFind, Window.GetWindow(this));
            }

            
            // With nothing chosen the editor is closed, and an Enter press keeps the focus on the
            // same cell.
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                // Forcing makes tableView1_CellValueChanged save even if the chosen product has
                // the same name as the one already in the cell.
                if (bAllowMuitlSelect)
                {
                    m_bForceCellValueChanged = true;
                }

                // The product name goes through the open editor, so committing the editor raises
                // the cell change that saves the row.
                if (!(InputProduct(_listIndex, m_prodFindedTable.Rows[0], true)))
                {
                    m_bForceCellValueChanged = false;
                    dataGrid1.View.HideEditor();
                    if (dataGrid1.IsEnterKeyPressed) dataGrid1.StayCurrentCell(e);
                }
                else
                {
                    // The flag is set as soon as a product is taken, before the row save runs.
                    m_isDataModified = true;
                    return;
                }
            }
            else
            {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed) dataGrid1.StayCurrentCell(e);
            }
        }

        /// <summary>
        /// Copies a chosen product's name, codes, spec and pack sizes onto the detail row at the
        /// given list index; the name goes into the active editor when one is open, otherwise
        /// straight into the row.
        /// </summary>
        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            // The list index addresses m_dtTable directly, which relies on the grid rows being the
            // table rows in the same order.
            DataRow dtRow = m_dtTable.Rows[_listindex];
            int keyValue1 = (int)dtRow[this.m_dbDet.KeyField2];
            int ocode = (int)dtRow["ocode"];
            int ccode = (int)dtRow["ccode"];
            int code = (int)_prodFindedRow["code"];

            double qty = (double)dtRow["qty"];
            int packqty = (int)_prodFindedRow["packqty"];
            int bowlpackqty = (int)_prodFindedRow["bowlpackqty"];
            double box_qty, bowl_qty, pce_qty;

            // Box, bowl and piece counts are computed from the current quantity with the new
            // product's pack sizes.
            GMod.CalculateQtyToBox(qty, packqty, bowlpackqty, out box_qty, out bowl_qty, out pce_qty);

            if (_isActiveEditor)
            {
                this.dataGrid1.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else
            {
                dtRow["prod_name"] = _prodFindedRow["name"];
            }
            // These columns are written to the row directly and are saved together with the name
            // when the editor change is committed.
            dtRow["code"] = code;
            dtRow["code1"] = _prodFindedRow["code1"];
            dtRow["code2"] = _prodFindedRow["code2"];
            dtRow["norm"] = _prodFindedRow["norm"];
            dtRow["packqty"] = packqty;
            dtRow["bowlpackqty"] = bowlpackqty;

            return true;
        }

        /// <summary>
        /// Confirms and starts the bulk change; a picked product in fbProduct and the checkbox
        /// decide whether the product, the quantity or both are replaced on every row.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string strMsg = "";
            // The failure list is cleared before the empty-table checks, so failures from a
            // previous run are gone even if nothing is saved now.
            this.m_dtTable_Err.Clear();

            if (m_dtTable == null)
            {
                return;
            }

            if (m_dtTable.Rows.Count == 0)
            {
                return;
            }

            // Product picked and checkbox checked: only the product changes; product picked and
            // unchecked: product and the typed quantity both change.
            if (this.fbProduct.Code != "")
            {
                if (this.chkChangeQtyNo.IsChecked == true)
                {
                    strMsg = "조회된 전표의 모든 상품을 선택한 상품(" + this.fbProduct.Text + ") 으로\n\n"
                        + "일괄변경 하시겠습니까?";
                }
                else
                {
                    strMsg = "조회된 전표의 모든 상품을 선택한 상품(" + this.fbProduct.Text + ")과\n\n"
                        + "입력한 수량으로(" + this.txtQty.Text + ") 으로 일괄변경 하시겠습니까?\n\n"
                        + "※ 수량이 0일 경우도 적용되니 확인하시길 바랍니다.";
                }
            }
            else
            {
                // With no product picked and the checkbox checked there is nothing to change, so
                // the user is told and the save stops.
                if (this.chkChangeQtyNo.IsChecked == true)
                {
                    MessageBox.Show("변경할 상품 또는 수량을 설정하여야 합니다.", "확인");
                    return;
                }
                else
                {
                    strMsg = "조회된 전표의 모든 상품을 입력한 수량으로(" + this.txtQty.Text + ") 으로\n\n"
                        + "일괄변경 하시겠습니까?\n\n"
                        + "※ 수량이 0일 경우도 적용되니 확인하시길 바랍니다.";
                }
            }
            // Choosing No in the confirmation leaves every row unchanged.
            if (MsgBox.ShowYesNo(strMsg, "일괄변경") == MessageBoxResult.No)
            {
                return;
            }

            MutilSave();
        }

        /// <summary>
        /// Loads one product record, applies it and, when allowed, the typed quantity to every row,
        /// and saves each row in turn with failures collected instead of shown one by one.
        /// </summary>
        private void MutilSave()
        {
            DataTable dtData = null;
            string strQueryBase = "";

            // An empty product code selects the first grid row's product, and MutilSave_Det_Prod
            // then writes that product's fields onto every row.
            if (this.fbProduct.Code != "")
            {
                int nProdCode;
                int.TryParse(this.fbProduct.Code, out nProdCode);
                strQueryBase = "SELECT * FROM product_m AS a WHERE a.code = " + nProdCode.ToString();
                dtData = GVar.Db.GetDataTable(strQueryBase);
            }
            else
            {
                strQueryBase = "SELECT* FROM product_m AS a WHERE a.code = " + this.m_dtTable.Rows[0]["code"].ToString();
                dtData = GVar.Db.GetDataTable(strQueryBase);
            }

            // The progress dialog counts one step per row and is owned by this window's owner.
            ProgressDialog pdialog = new ProgressDialog();
            pdialog.Show(this.Owner, "자료 처리중...", m_dtTable.Rows.Count);

            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow dtRow_det = m_dtTable.Rows[i];

                // Each row is saved on its own; a failing row adds an entry to m_dtTable_Err and
                // the loop goes on with the next row.
                MutilSave_Det_Prod(dtRow_det, dtData.Rows[0]);

                pdialog.Increase();
            }

            pdialog.Close();

            // The summary is shown when at least one line was saved or any line failed.
            if (m_isDataModified || (m_dtTable_Err != null && m_dtTable_Err.Rows.Count > 0))
            {
                // Errors take priority: if any row failed, only the error dialog is shown;
                // otherwise a short notice appears for 1000 ms.
                if (m_dtTable_Err != null)
                {
                    if (m_dtTable_Err.Rows.Count > 0)
                    {
                        ShowErrDataTable(Properties.Resources.Str08371);
                    }
                    else
                    {
                        FloatMsg.Show("처리 되었습니다.",this,false,1000);
                    }
                }
                else FloatMsg.Show("처리 되었습니다.", this, false, 1000);
            }
        }

        /// <summary>
        /// Puts the given product onto one row, replaces its quantity with the typed value when the
        /// checkbox is unchecked, recomputes unit counts and prices, then saves the row without
        /// message boxes.
        /// </summary>
        private void MutilSave_Det_Prod(DataRow _nRow, DataRow _nRowProd)
        {
            // The row's product identity and pack sizes are overwritten before the pack sizes are
            // read back for the quantity split.
            _nRow["prod_name"] = _nRowProd["name"];
            _nRow["code"] = _nRowProd["code"];
            _nRow["code1"] = _nRowProd["code1"];
            _nRow["code2"] = _nRowProd["code2"];
            _nRow["norm"] = _nRowProd["norm"];
            _nRow["packqty"] = _nRowProd["packqty"];
            _nRow["bowlpackqty"] = _nRowProd["bowlpackqty"];

            int packqty = (int)_nRow["packqty"];
            int bowlpackqty = (int)_nRow["bowlpackqty"];

            double box_qty = (double)_nRow["box_qty"];
            double bowl_qty = 0;
            if (GVar.IsBowlUse)
            {
                bowl_qty = (double)_nRow["bowl_qty"];
            }
            double pce_qty = (double)_nRow["pce_qty"];
            double _box_qty, _bowl_qty, _pce_qty;

            // Only a checkbox value of false applies the typed quantity; double.Parse reads the
            // text as displayed in the quantity box.
            if (this.chkChangeQtyNo.IsChecked == false)
            {
                _nRow["qty"] = double.Parse(this.txtQty.Text.ToString());
            }
            double qty = (double)_nRow["qty"];
            _nRow["data_updater"] = GVar.LoginUser.UserCode;

            // Unit counts are rebuilt from the quantity and the new product's pack sizes, and only
            // changed counts are written.
            GMod.CalculateQtyToBox(qty, packqty, bowlpackqty, out _box_qty, out _bowl_qty, out _pce_qty);
            if (_box_qty != box_qty)
            {
                _nRow["box_qty"] = _box_qty;
            }
            if (GVar.IsBowlUse && _bowl_qty != bowl_qty)
            {
                _nRow["bowl_qty"] = _bowl_qty;
            }
            if (_pce_qty != pce_qty)
            {
                _nRow["pce_qty"] = _pce_qty;
            }
            // Prices are rederived with the total amount kept, as in a single grid edit of qty.
            this.CellValueChanged_QtyOrPrice(_nRow, "qty");

            // The result is not checked here; a failed save leaves the in-memory row changed and
            // is reported through m_dtTable_Err when validation fails.
            this.UpdateRow(_nRow, false);
        }

        /// <summary>
        /// Saves the checkbox state at once, so InitControls restores it the next time this window
        /// opens.
        /// </summary>
        private void chkChangeQtyNo_Click(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("수량일괄변경적용안함", this.chkChangeQtyNo.IsChecked.ToString());
        }
    }
}
