/*
 * Shows order lines grouped by order index (midx) for receiving. The user enters received
 * quantities and receiving expenses, and the window derives a landed unit cost per line, then
 * writes the results back through SaleOrderDetTable and the BizMode.BUY sale master and detail
 * tables. The caller's DataTable is bound to the grid and changed in place. Three construction
 * flags choose domestic or foreign expenses, a quantity-check mode and a receiving-change mode.
 * Window_Loaded lays out the grid before Window_ContentRendered binds data, and each cell edit
 * runs ChangeDetail, then CellValueChanged_QtyOrPrice, SetTotalQty and CalcCost in that order.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.BaseClasses;

namespace J3Main
{
	/// <summary>
	/// AllalorOrderReceivingCheckWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class AllalorOrderReceivingCheckWindow : Window
    {
        /// <summary>
        /// Order lines handed in by the caller. DataTable is a reference type, so RefreshSheet's
        /// added columns, edited quantities and saved markers all land in the caller's own table.
        /// Most methods read it without a null check and expect at least one row.
        /// </summary>
        public DataTable m_dtTable
        {
            get;
            set;
        }

        /// <summary>
        /// Turns the strings "0" and "40" into GridLength values, which collapse or show the
        /// domestic (grid_i) and foreign (grid_f) expense panels.
        /// </summary>
        GridLengthConverter m_glc = new GridLengthConverter();
        /// <summary>
        /// The form config key gets a "_Foreign" suffix in foreign mode, so each mode keeps its own
        /// window settings and checkbox state. The grid config is looked up by the form config's
        /// ID, so it follows the same split.
        /// </summary>
        IConfigManager m_cfgForm, m_cfgGrid;
        /// <summary>
        /// Set once in the constructor and only read afterwards. They pick foreign or domestic
        /// expenses, quantity-check mode (save buttons hidden, btnQtyCheck shown) and
        /// receiving-change mode (completion button reused for ReceivingChagne_Main).
        /// </summary>
        Boolean m_BforeignYn, m_BqtyCheckYn, m_bReceivingChangeYn;
        /// <summary>
        /// Set by ExportSaveAll, UpdateQtyCheck and ReceivingChagne_Det when at least one row was
        /// stored. Window_Closing turns it into DialogResult = true so the caller can tell
        /// something was saved.
        /// </summary>
        Boolean m_bSaveYn;
        /// <summary>
        /// Stays false until RefreshSheet has put stored expense values into the text boxes. Both
        /// ValueValid methods return false while it is false, so TextChanged events raised during
        /// that filling do not recompute costs on a half-filled form.
        /// </summary>
        Boolean m_bTextChangeYn;
        /// <summary>
        /// Holds the empty schema from EmptyWarehousinngTable at first. ExportSaveAll then reuses
        /// it as a template and replaces it with whatever GetNextWarehousinng_allalor_num returns.
        /// </summary>
        DataTable m_dtTable_Warehousinng;
        /// <summary>
        /// Collects one row per failed line during BatchBuyAll for ShowErrDataTable. It is created
        /// in Window_Loaded, so SetErrDataTable must not run before the window has loaded.
        /// </summary>
        DataTable m_dtTable_Err;
        
        /// <summary>
        /// The optional flags default to false, which gives the normal receiving mode. Only fields
        /// are set here; data binding waits for Window_ContentRendered.
        /// </summary>
        public AllalorOrderReceivingCheckWindow(DataTable _dtTable, Boolean _BforeignYn, Boolean _bQtyCheckYn = false, Boolean _bReceivingChangeYn = false)
        {
            InitializeComponent();
            
            this.m_dtTable_Err = null;

            // The config key depends on the foreign flag; see m_cfgForm.
            if (_BforeignYn == false)
            {
                m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            }
            else
            {
                m_cfgForm = GMod.GetUserConfig(GetType().Name + "_Foreign", 1);
            }
            // Must follow the form config assignment because it needs m_cfgForm's ID.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dtTable = _dtTable;
            m_BforeignYn = _BforeignYn;
            m_BqtyCheckYn = _bQtyCheckYn;
            m_bReceivingChangeYn = _bReceivingChangeYn;

            // Filled later by EmptyWarehousinngTable once the content has rendered.
            m_dtTable_Warehousinng = null;
        }

        /// <summary>
        /// WPF raises ContentRendered after Loaded, so InitSpread has already configured the
        /// columns when RefreshSheet binds m_dtTable and groups it.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // RefreshSheet reads m_dtTable.Rows[0], so an empty input table fails here.
            RefreshSheet();
            EmptyWarehousinngTable();
        }

        /// <summary>
        /// Selects with midx = -1 to get the warehousing number columns with no rows. This empty
        /// table is the template passed to GetNextWarehousinng_allalor_num.
        /// </summary>
        void EmptyWarehousinngTable()
        {
            String sSql = string.Empty;

            sSql = "SELECT a.warehousinng_allalor_num, a.warehousinng_allalor_seq, a.warehousinng_allalor_date FROM buy_ord_d AS a WHERE a.midx = -1";
            this.m_dtTable_Warehousinng = GVar.Db.GetDataTable(sSql, true, false);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load routine rejects the window, it closes at once and skips layout,
            // grid setup and creation of the error table.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }

            // Quantity-check mode hides both export buttons, shows the quantity check button, and
            // collapses both expense panels to height 0.
            if (m_BqtyCheckYn)
            {
                btnLimitExportToSaleAll.Visibility = System.Windows.Visibility.Collapsed;
                btnExportToSaleAll.Visibility = System.Windows.Visibility.Collapsed;
                btnQtyCheck.Visibility = System.Windows.Visibility.Visible;
                grid_i.Height = (GridLength)m_glc.ConvertFromString("0");
                grid_f.Height = (GridLength)m_glc.ConvertFromString("0");
            }
            else
            {
                // In the other modes only the panel matching the currency is shown, at height 40,
                // so only one set of expense boxes is visible.
                if (m_BforeignYn == false)
                {
                    grid_i.Height = (GridLength)m_glc.ConvertFromString("40");
                    grid_f.Height = (GridLength)m_glc.ConvertFromString("0");
                }
                else
                {
                    grid_i.Height = (GridLength)m_glc.ConvertFromString("0");
                    grid_f.Height = (GridLength)m_glc.ConvertFromString("40");
                }
            }
            // The stored value is a string and defaults to "True". The box is unchecked only when
            // the stored text is exactly "False", so any other value leaves the quantity limit
            // off.
            if (m_cfgForm.GetValue("chkNoLimit", true.ToString()) == false.ToString())
            {
                this.chkNoLimit.IsChecked = false;
            }
            else
            {
                this.chkNoLimit.IsChecked = true;
            }
            // Grid columns are configured before RefreshSheet binds data in ContentRendered.
            InitSpread();

            // The copy gives this window its own error table, so SetErrDataTable and Clear work
            // only on rows of this window.
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();
        }

        /// <summary>
        /// Sets number formats and per-group summaries, hides the columns of the currency not in
        /// use, and in receiving-change mode opens the received-quantity columns for editing.
        /// </summary>
        void InitSpread()
        {
            // Applies the user's saved grid layout before the column settings below, so these
            // settings take precedence over it.
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            // Quantity, price and amount places come from the database config. Box and piece
            // counts use 0 places, and foreign and cost-total columns use a fixed 2.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("box_qty", 0);
            dataGrid1.SetColumnTypeNumber("pce_qty", 0);
            dataGrid1.SetColumnTypeNumber("out_allalor_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("out_allalor_box_qty", 0);
            dataGrid1.SetColumnTypeNumber("out_allalor_pce_qty", 0);
            dataGrid1.SetColumnTypeNumber("out_allalor_qty_total", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("price_f", 2);
            dataGrid1.SetColumnTypeNumber("tot_amt_f", 2);
            dataGrid1.SetColumnTypeNumber("tot_amt_f_total", 2);
            dataGrid1.SetColumnTypeNumber("etc_price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("etc_tot", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("calc_cost_allalor", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("calc_cost_total", 2);

            // Group summaries match the column formats above; they sum per midx group once
            // RefreshSheet groups the grid by midx.
            dataGrid1.AddGroupSummary("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddGroupSummary("box_qty", 0);
            dataGrid1.AddGroupSummary("pce_qty", 0);
            dataGrid1.AddGroupSummary("out_allalor_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddGroupSummary("out_allalor_box_qty", 0);
            dataGrid1.AddGroupSummary("out_allalor_pce_qty", 0);
            dataGrid1.AddGroupSummary("out_allalor_qty_total", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddGroupSummary("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddGroupSummary("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddGroupSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddGroupSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddGroupSummary("price_f", 2);
            dataGrid1.AddGroupSummary("tot_amt_f", 2);
            dataGrid1.AddGroupSummary("tot_amt_f_total", 2);
            dataGrid1.AddGroupSummary("etc_price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddGroupSummary("etc_tot", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddGroupSummary("calc_cost_allalor", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddGroupSummary("calc_cost_total", 2);

            // Domestic mode hides the foreign price and amount columns and removes them from the
            // column chooser so the user cannot bring them back. The band is looked up by name and
            // hidden only if it exists.
            if (m_BforeignYn == false)
            {
                var foreignBand = dataGrid1.Bands.FirstOrDefault(b => b.Name == "Band6");
                if (foreignBand != null)
                    foreignBand.Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("price_f").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("tot_amt_f").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("price_f").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("tot_amt_f").ShowInColumnChooser = false;
            }
            else
            {
                // Foreign mode hides the domestic price, supply, VAT and total columns in the same
                // way.
                var localBand = dataGrid1.Bands.FirstOrDefault(b => b.Name == "Band5");
                if (localBand != null)
                    localBand.Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("price").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("sup_amt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("vat").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("tot_amt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("price").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("sup_amt").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("vat").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("tot_amt").ShowInColumnChooser = false;
            }

            // Band7 is shown in every mode except quantity check.
            if (m_BqtyCheckYn)
            {
                Band7.Visible = false;
            }
            else
            {
                Band7.Visible = true;
            }

            // Receiving-change mode hides the left toolbar and the temporary-save button and
            // relabels the completion button. It makes the three received-quantity columns
            // editable and gives them the qty column's cell style.
            if (m_bReceivingChangeYn)
            {
                tlbLeft.Visibility = System.Windows.Visibility.Collapsed;
                btnLimitExportToSaleAll.Visibility = System.Windows.Visibility.Collapsed;
                textExportToSaleAll.Text = "입고완료수정";
                dataGrid1.Columns.GetColumnByFieldName("out_allalor_qty").AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                dataGrid1.Columns.GetColumnByFieldName("out_allalor_box_qty").AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                dataGrid1.Columns.GetColumnByFieldName("out_allalor_pce_qty").AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                dataGrid1.Columns.GetColumnByFieldName("out_allalor_qty").CellStyle = dataGrid1.Columns.GetColumnByFieldName("qty").CellStyle;
                dataGrid1.Columns.GetColumnByFieldName("out_allalor_box_qty").CellStyle = dataGrid1.Columns.GetColumnByFieldName("qty").CellStyle;
                dataGrid1.Columns.GetColumnByFieldName("out_allalor_pce_qty").CellStyle = dataGrid1.Columns.GetColumnByFieldName("qty").CellStyle;
            }
        }

        /// <summary>
        /// Saves window config and grid layout on every close. Setting DialogResult here reports a
        /// save to the ShowDialog caller.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();

            if (m_bSaveYn)
            {
                this.DialogResult = true;
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Esc without modifiers acts as a click on the close button and is marked handled so
            // the grid does not also react to it.
            if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnClose);
                e.Handled = true;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Adds two computed double columns defaulting to 0, binds the table, restores stored
        /// expense values when the lines were saved before, and fills per-order totals. Adding a
        /// column whose name is already in the table throws, so the input must not already contain
        /// out_allalor_qty_total or tot_amt_f_total.
        /// </summary>
        void RefreshSheet()
        {
            var col = new DataColumn("out_allalor_qty_total", typeof(double));
            col.DefaultValue = 0;
            m_dtTable.Columns.Add(col);

            var col_2 = new DataColumn("tot_amt_f_total", typeof(double));
            col_2.DefaultValue = 0;
            m_dtTable.Columns.Add(col_2);

            // Bound after the new columns exist so the grid sees them.
            dataGrid1.ItemsSource = m_dtTable;

            // Any value above 0 is a marker the save methods write (1, 2 or 3). Expenses are read
            // from the first row only, because those methods write the same six expense values to
            // each row they store.
            if (int.Parse(m_dtTable.Rows[0]["warehousinng_allalor"].ToString()) > 0)
            {
                this.txtChrriage_i_allalor.Text = m_dtTable.Rows[0]["chrriage_i_allalor"].ToString();
                this.txtTariff_f_allalor.Text = m_dtTable.Rows[0]["tariff_f_allalor"].ToString();
                this.txtVat_f_allalor.Text = m_dtTable.Rows[0]["vat_f_allalor"].ToString();
                this.txtExchange_f_allalor.Text = m_dtTable.Rows[0]["exchange_f_allalor"].ToString();
                this.txtChrriage_f_allalor.Text = m_dtTable.Rows[0]["chrriage_f_allalor"].ToString();
                this.txtCommission_f_allalor.Text = m_dtTable.Rows[0]["commission_f_allalor"].ToString();
                // Set only after the boxes are filled; see m_bTextChangeYn.
                this.m_bTextChangeYn = true;

                // Shows the foreign expense sum for the restored values; the TextChanged handlers
                // skipped it while the flag was false.
                SumTotalF();
            }
            else
            {
                this.m_bTextChangeYn = true;
            }

            // Each order number needs its totals filled before costs are computed, because both
            // cost formulas divide by out_allalor_qty_total.
            var cntGroupEnum = m_dtTable.AsEnumerable().GroupBy(row => row.Field<int>("midx"))
                        .Select(grp => new { midx = grp.Key, count = grp.Count() });

            // Costs are not recomputed here, so calc_cost_allalor keeps its loaded value until an
            // edit or an expense change.
            foreach (var g in cntGroupEnum)
            {
                SetTotalQty(g.midx);
            }

            // Groups rows by midx and expands every group so each order shows its lines and group
            // summaries.
            if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.Columns["midx"].GroupIndex = 0;
                dataGrid1.ExpandAllGroups();
            }
        }

        /// <summary>
        /// Fills two unbound columns on demand. etc_tot is out_allalor_qty × etc_price, and
        /// calc_cost_total is out_allalor_qty × calc_cost_allalor; for example 30 received at a
        /// cost of 1250 gives 37500. If either input is DBNull, no value is set.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                if (e.Column == col_m_etc_tot)
                {
                    if (e.GetListSourceFieldValue("out_allalor_qty") != DBNull.Value && e.GetListSourceFieldValue("etc_price") != DBNull.Value)
                    {
                        var out_allalor_qty = Convert.ToDouble(e.GetListSourceFieldValue("out_allalor_qty"));
                        var etc_price = Convert.ToDouble(e.GetListSourceFieldValue("etc_price"));
                        e. Value = out_allalor_qty * etc_price;
                    }
                }
                else if (e.Column == col_m_calc_cost_total) // 입고원가(합계) : 미납처리수량 or 입고원가(입고지출비, 입고(수입)비용 변경시)
                {
                    if (e.GetListSourceFieldValue("out_allalor_qty") != DBNull.Value && e.GetListSourceFieldValue("calc_cost_allalor") != DBNull.Value)
                    {
                        var out_qty = Convert.ToDouble(e.GetListSourceFieldValue("out_allalor_qty"));
                        var calc_cost_allalor = Convert.ToDouble(e.GetListSourceFieldValue("calc_cost_allalor"));
                        e. Value = out_qty * calc_cost_allalor;
                    }
                }
            }
        }

        /// <summary>
        /// With a single row, focusing the grid opens the cell editor at once, so the user can type
        /// the quantity without an extra click.
        /// </summary>
        private void dataview_Main_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTable != null)
            {
                if (m_dtTable.Rows.Count == 1)
                {
                    if (dataview_Main.ActiveEditor == null)
                    {
                        dataview_Main.ShowEditor();
                    }
                }
            }
        }

        /// <summary>
        /// A cleared cell is first replaced with the database helper's non-null default for the
        /// column type. ChangeDetail then validates and applies the edit. On rejection an added row
        /// gets the old value back, and any other row uses RejectChanges. Because SetTotalQty and
        /// CalcCost accept changes after each good edit, RejectChanges undoes only the current
        /// edit.
        /// </summary>
        private void dataview_Main_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object v = e.Value;
            DataRow nRow = ((DataRowView)e.Row).Row;

            if (v == DBNull.Value)
            {
                v = GVar.Db.GetDbNotNullValue(m_dtTable.Columns[e.Column.FieldName].DataType);
                nRow[e.Column.FieldName] = v;
            }

            // The row handle is turned into a list index here and back into a handle in
            // ChangeDetail.
            int _listindex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            bool bChangeYn = ChangeDetail(nRow, e.Column.FieldName, _listindex);
            if (bChangeYn == false)
            {
                if (nRow.RowState == DataRowState.Added)
                {
                    nRow[e.Column.FieldName] = e.OldValue;
                }
                else
                {
                    nRow.RejectChanges();
                }
            }
        }

        /// <summary>
        /// Keeps box, piece and total received quantity consistent for the edited field, enforces
        /// the remaining-quantity limit, and recomputes amounts, order totals and costs. It returns
        /// false only when the limit check fails. The unboxing casts need non-null values of
        /// exactly int or double in these columns.
        /// </summary>
        private bool ChangeDetail(DataRow _dtRow, String _fieldName, int _listindex)
        {
            int _handle = this.dataGrid1.GetRowHandleByListIndex(_listindex);

            int _mIdx = (int)_dtRow["midx"];
            int _packqty = (int)_dtRow["packqty"];
            int _bowlpackqty = (int)_dtRow["bowlpackqty"];
            double _finalBoxQty = (double)_dtRow["out_allalor_box_qty"];
            // The pack level is not editable in this grid, so its count is fixed at 0 when
            // converting between boxes and quantity.
            double _finalPackQty = 0;
            double _finalPceQty = (double)_dtRow["out_allalor_pce_qty"];
            double _fOrdQty = (double)_dtRow["qty"];
            // non_qty is the quantity still outstanding on the order line; the limit check
            // compares against it.
            double _fRemQty = (double)_dtRow["non_qty"];

            if (_fieldName != null)
            {
                double _box = 0, _pack = 0, _pce = 0;
                double _qty = 0;

                // Any other field name skips the switch and only refreshes totals and costs below.
                switch (_fieldName)
                {
                    case "out_allalor_box_qty":
                    case "out_allalor_pce_qty":
                        {
                            // GMod.CalculateBoxToQty combines the box, pack and piece counts into
                            // a total quantity, using packqty and bowlpackqty as the unit sizes.
                            GMod.CalculateBoxToQty(_packqty, _bowlpackqty, _finalBoxQty, _finalPackQty, _finalPceQty, out _qty);

                            // Without chkNoLimit, received quantity may not exceed the remaining
                            // quantity. The message depends on whether nothing has been received
                            // yet (ordered equals remaining). For example, ordered 100, remaining
                            // 100, entered 120 gives the first message. Ordered 100, remaining 40,
                            // entered 50 gives the second.
                            if (chkNoLimit.IsChecked == false && _qty > _fRemQty)
                            {
                                if (_fOrdQty == _fRemQty)
                                {
                                    System.Windows.MessageBox.Show("발주수량보다 완납수량이 클 수는 없습니다.", "확인");
                                    return false;
                                }
                                else
                                {
                                    System.Windows.MessageBox.Show("남은미납수량보다 완납수량이 클 수는 없습니다.", "확인");
                                    return false;
                                }
                            }

                            // When box input is off and the pieces reach a full box (for example
                            // packqty 12 and 15 pieces entered), the split is redone from the
                            // total. Only the counts that changed are written back.
                            if (GVar.ConfigDB.OptBoxInput == false)
                            {
                                if ((_packqty > 0 && Math.Abs(_finalPceQty) >= _packqty) || (_bowlpackqty > 0 && Math.Abs(_finalPackQty) >= _bowlpackqty))
                                {
                                    GMod.CalculateQtyToBox(_qty, _packqty, _bowlpackqty, out _box, out _pack, out _pce);
                                    if (_box != _finalBoxQty)
                                    {
                                        _dtRow["out_allalor_box_qty"] = _box;
                                    }
                                    if (_pce != _finalPceQty)
                                    {
                                        _dtRow["out_allalor_pce_qty"] = _pce;
                                    }
                                }
                            }

                            // The total is written before CellValueChanged_QtyOrPrice because that
                            // method reads out_allalor_qty from the row.
                            _dtRow["out_allalor_qty"] = _qty;
                            CellValueChanged_QtyOrPrice(_dtRow, "out_allalor_qty");
                        }
                        break;
                    // On a direct quantity edit the new value is already in the row. The box/piece
                    // split is computed first but written only if the limit check passes.
                    case "out_allalor_qty":
                        {
                            GMod.CalculateQtyToBox((double)_dtRow["out_allalor_qty"], _packqty, _bowlpackqty, out _box, out _pack, out _pce);

                            if (chkNoLimit.IsChecked == false && (double)_dtRow["out_allalor_qty"] > _fRemQty)
                            {
                                if (_fOrdQty == _fRemQty)
                                {
                                    System.Windows.MessageBox.Show("발주수량보다 완납수량이 클 수는 없습니다.", "확인");
                                    return false;
                                }
                                else
                                {
                                    System.Windows.MessageBox.Show("남은미납수량보다 완납수량이 클 수는 없습니다.", "확인");
                                    return false;
                                }
                            }
                            else
                            {
                                // Only counts that differ are written, which avoids needless
                                // column changes on the row.
                                if (_box != _finalBoxQty)
                                {
                                    _dtRow["out_allalor_box_qty"] = _box;
                                }
                                if (_pce != _finalPceQty)
                                {
                                    _dtRow["out_allalor_pce_qty"] = _pce;
                                }
                                CellValueChanged_QtyOrPrice(_dtRow, _fieldName);
                            }
                        }
                        break;
                }
            }

            // Totals must be updated before CalcCost, because both cost formulas read
            // out_allalor_qty_total and tot_amt_f_total.
            SetTotalQty(_mIdx);
            // Costs are recomputed only when the expense boxes for the current currency are
            // numeric. Otherwise calc_cost_allalor keeps its previous value.
            if (m_BforeignYn ? ValueValid_F() : ValueValid_i()) CalcCost(_mIdx);
            return true;
        }
      
        /// <summary>
        /// Sums out_allalor_qty and tot_amt_f over every row of one order and writes the sums into
        /// each of those rows. For example, lines of 30 and 70 both get 100. AcceptChanges marks
        /// the computed values as unchanged. Every row must hold numbers in both columns, since the
        /// values are parsed from their text.
        /// </summary>
        private void SetTotalQty(int _iMidx)
        {
            int i = 0;
            double dbTotalQty = 0, dbTotalAmt = 0;

            // The filter is built from an int, so it is always a plain numeric comparison on midx.
            DataRow[] orderRows = m_dtTable.Select(" midx = " + _iMidx.ToString());

            if (orderRows.Length != 0)
            {
                for (i = 0; i < orderRows.Length; i++)
                {
                    dbTotalQty = dbTotalQty + double.Parse(orderRows[i]["out_allalor_qty"].ToString());
                    dbTotalAmt = dbTotalAmt + double.Parse(orderRows[i]["tot_amt_f"].ToString());
                }
                for (i = 0; i < orderRows.Length; i++)
                {
                    orderRows[i]["out_allalor_qty_total"] = dbTotalQty;
                    orderRows[i]["tot_amt_f_total"] = dbTotalAmt;
                    orderRows[i].AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Writes the landed unit cost into each row of one order, using the domestic or foreign
        /// formula. AcceptChanges keeps these derived values out of the row's pending changes.
        /// </summary>
        private void CalcCost(int _iMidx)
        {
            int i = 0;

            DataRow[] orderRows = m_dtTable.Select(" midx = " + _iMidx.ToString());

            if (orderRows.Length != 0)
            {
                for (i = 0; i < orderRows.Length; i++)
                {
                    if (m_BforeignYn == false)
                        orderRows[i]["calc_cost_allalor"] = CalcCostDet_I(orderRows[i]);
                    else
                        orderRows[i]["calc_cost_allalor"] = CalcCostDet_F(orderRows[i]);
                    orderRows[i].AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Domestic landed cost per unit. Example: tot_amt 30000 for 30 received gives 1000, plus
        /// etc_price 50, plus carriage 20000 spread over the order total of 100, which is 200, for
        /// 1250. With 0 received the first part stays 0. With an order total of 0, the whole
        /// carriage is added.
        /// </summary>
        private double CalcCostDet_I(DataRow _nRow)
        {
            //단가									
            //---------	입고원가 = (입고금액/입고수량) + 기타단가 + (입고지출비용/입고수량(합계))					
            //수량									

            double dbOutQty = double.Parse(_nRow["out_allalor_qty"].ToString());
            double dbOutQtyTotal = double.Parse(_nRow["out_allalor_qty_total"].ToString());
            double dbTotAmt = double.Parse(_nRow["tot_amt"].ToString());
            double dbEtcPrice = double.Parse(_nRow["etc_price"].ToString());
            // Parsed without a check; ChangeDetail and txtChrriage_i_allalor_TextChanged call this
            // only after ValueValid_i accepts the box.
            double dbChrriage_i_allalor = double.Parse(this.txtChrriage_i_allalor.Text); 
            double dbTempTotA = 0, dbTempTotE = 0;

            if(dbOutQty > 0)
                dbTempTotA = dbTotAmt / dbOutQty;

            if (dbOutQtyTotal > 0)
                dbTempTotE = dbChrriage_i_allalor / dbOutQtyTotal;
            else
                dbTempTotE = dbChrriage_i_allalor;

            return dbTempTotA + dbEtcPrice + dbTempTotE;
        }

        /// <summary>
        /// Foreign landed cost per unit. Example: price_f 10 at exchange 1300 gives 13000. Tariff,
        /// VAT and commission of 60000 are shared by foreign amount: a row of 500 out of 2000 takes
        /// 15000, divided by 50 received gives 300. Carriage 100000 over an order total of 200
        /// gives 500. The result is 13800.
        /// </summary>
        private double CalcCostDet_F(DataRow _nRow)
        {
            //단가									
            //---------	입고원가 = 외화단가 + 기타단가 + ((관세+부가세+수수료) / 외화금액합 * 외화금액) / 입고수량, 입고지출비용/입고수량합					
            //수량									

            double dbOutQty = double.Parse(_nRow["out_allalor_qty"].ToString());
            double dbOutQtyTotal = double.Parse(_nRow["out_allalor_qty_total"].ToString());
            double dbPrice = double.Parse(_nRow["price_f"].ToString());
            double dbTotalAmtF = double.Parse(_nRow["tot_amt_f_total"].ToString());
            double dbTotAmtF = double.Parse(_nRow["tot_amt_f"].ToString());
            double dbEtcPrice = double.Parse(_nRow["etc_price"].ToString());
            
            double dbTariff_f_allalor = 0, dbVat_f_allalor = 0, dbExchange_f_allalor = 0, dbChrriage_f_allalor = 0, dbCommission_f_allalor = 0;
            double dbTempPriSum = 0, dbTempTotF = 0;

            dbTariff_f_allalor = double.Parse(this.txtTariff_f_allalor.Text);
            dbVat_f_allalor = double.Parse(this.txtVat_f_allalor.Text);
            dbExchange_f_allalor = double.Parse(this.txtExchange_f_allalor.Text);
            dbChrriage_f_allalor = double.Parse(this.txtChrriage_f_allalor.Text);
            dbCommission_f_allalor = double.Parse(this.txtCommission_f_allalor.Text);

            // The product is positive only when both foreign amounts are non-zero with the same
            // sign. Otherwise the tariff, VAT and commission share is left at 0.
            if(dbTotalAmtF * dbTotAmtF > 0)
            {
                if (dbOutQty > 0)
                {
                    dbTempPriSum = ((dbTariff_f_allalor + dbVat_f_allalor + dbCommission_f_allalor) / dbTotalAmtF * dbTotAmtF) / dbOutQty;
                }
                else
                {
                    // With no received quantity, the row's whole share is added instead of a
                    // per-unit share.
                    dbTempPriSum = ((dbTariff_f_allalor + dbVat_f_allalor + dbCommission_f_allalor) / dbTotalAmtF * dbTotAmtF) / 1;
                }
            }

            if (dbOutQtyTotal > 0)
            {
                dbTempTotF = dbChrriage_f_allalor / dbOutQtyTotal;
            }
            else
            {
                // With an order total of 0, the whole carriage is added to each row's unit cost.
                dbTempTotF = dbChrriage_f_allalor / 1;
            }

            return (dbPrice * dbExchange_f_allalor) + dbEtcPrice + dbTempPriSum + dbTempTotF;
        }

        /// <summary>
        /// Blocks the box-count editor when packqty is empty or 0, because boxes cannot be
        /// converted to a quantity without a box size.
        /// </summary>
        private void dataview_Main_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            DataRowView drView = (DataRowView)e.Row;
            if (e.Column == col_m_out_allalor_box_qty)
            {
                if (drView["packqty"] == DBNull.Value || int.Parse(drView["packqty"].ToString()) == 0)
                    e.Cancel = true;
            }

        }

        /// <summary>
        /// Recomputes the line amounts from received quantity × price. Foreign amounts round to 2
        /// places, and domestic amounts use the configured amount places. The amounts are then
        /// split into supply, VAT and total by the row's tax type. The *_allalor columns hold what
        /// ExportToSaleDetail posts.
        /// </summary>
        private bool CellValueChanged_QtyOrPrice(DataRow _dtRow, string _columnName)
        {
            // Example of the rounding: 3 received at a foreign price of 0.125 gives 0.375, which
            // rounds away from zero to 0.38. The _columnName argument is not read; both callers
            // get the same recalculation.
            double _price = 0, _tot_amt_f = 0;
            int _ccode = (int)_dtRow["ccode"];
            int _pcode = (int)_dtRow["pcode"];
            double _qty = (double)_dtRow["out_allalor_qty"];
            if (!m_BforeignYn)
            {
                _price = (double)_dtRow["price"];
            }
            else
            {
                _price = (double)_dtRow["price_f"];
            }
            // tax_type is stored as a signed byte and vattype as an int; both are cast to their
            // enums for the tax split.
            TaxType _taxType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
            TaxCalculateType _taxCalcType = (TaxCalculateType)Convert.ToInt32(_dtRow["vattype"]);

            if (m_BforeignYn)
            {
                _tot_amt_f = Math.Round(_qty * _price, 2, MidpointRounding.AwayFromZero);
            }
            else
            {
                _tot_amt_f = Math.Round(_qty * _price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
            }

            double _sup_amt = 0, _vat = 0, _tot_amt = 0;
            // FnPrice.GetAmtVatTot splits the rounded line amount into supply, VAT and total
            // according to the tax type and calculation type.
            FnPrice.GetAmtVatTot(_tot_amt_f, _taxType, _taxCalcType, out _sup_amt, out _vat, out _tot_amt, 0, BizMode.BOTH);

            // In foreign mode tot_amt_f takes the tax-inclusive total, which SetTotalQty then sums
            // into tot_amt_f_total. In domestic mode tot_amt is overwritten as well, and
            // CalcCostDet_I divides it by the received quantity. The *_allalor copies feed
            // ExportToSaleDetail in both modes.
            if (m_BforeignYn)
            {
                _dtRow["tot_amt_f"] = _tot_amt;
                _dtRow["sup_amt_allalor"] = _sup_amt;
                _dtRow["vat_allalor"] = _vat;
                _dtRow["tot_amt_allalor"] = _tot_amt;
            }
            else
            {
                _dtRow["sup_amt"] = _sup_amt;
                _dtRow["vat"] = _vat;
                _dtRow["tot_amt"] = _tot_amt;
                _dtRow["sup_amt_allalor"] = _sup_amt;
                _dtRow["vat_allalor"] = _vat;
                _dtRow["tot_amt_allalor"] = _tot_amt;
            }
            return true;
        }

        /// <summary>
        /// A change of domestic carriage recomputes the cost of every row in the table. In foreign
        /// mode the loop changes nothing.
        /// </summary>
        private void txtChrriage_i_allalor_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (ValueValid_i() == false)
                return;

            foreach (DataRow _dtRow in this.m_dtTable.Rows)
            {
                if (m_BforeignYn == false)
                {
                    _dtRow["calc_cost_allalor"] = CalcCostDet_I(_dtRow);
                    _dtRow.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// A change in any foreign expense box refreshes the displayed sum and recomputes every
        /// row's cost. AcceptChanges runs on each row in either mode.
        /// </summary>
        private void txtF_allalor_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (ValueValid_F() == false)
                return;

            SumTotalF();
            
            foreach (DataRow _dtRow in this.m_dtTable.Rows)
            {
                if (m_BforeignYn)
                {
                    _dtRow["calc_cost_allalor"] = CalcCostDet_F(_dtRow);
                }
                _dtRow.AcceptChanges();
            }
        }

        /// <summary>
        /// Returns false before RefreshSheet has finished, when the box is missing, when its text
        /// is not numeric (an empty box included), or when there is no table.
        /// </summary>
        private bool ValueValid_i()
        {
            if (this.m_bTextChangeYn == false) return false;
            if (this.txtChrriage_i_allalor == null) return false;
            if (!this.IsNumeric(this.txtChrriage_i_allalor.Text)) return false;
            if (this.m_dtTable == null) return false;
            return true;
        }
        /// <summary>
        /// Same rule as ValueValid_i for all five foreign boxes; one bad box blocks the whole
        /// recalculation.
        /// </summary>
        private bool ValueValid_F()
        {
            if (this.m_bTextChangeYn == false) return false;
            if (this.txtTariff_f_allalor == null || this.txtVat_f_allalor == null || 
                this.txtExchange_f_allalor == null || this.txtChrriage_f_allalor == null || this.txtCommission_f_allalor == null) return false;
            if (!this.IsNumeric(this.txtTariff_f_allalor.Text)) return false;
            if (!this.IsNumeric(this.txtVat_f_allalor.Text)) return false;
            if (!this.IsNumeric(this.txtExchange_f_allalor.Text)) return false;
            if (!this.IsNumeric(this.txtChrriage_f_allalor.Text)) return false;
            if (!this.IsNumeric(this.txtCommission_f_allalor.Text)) return false;
            if (this.m_dtTable == null) return false;
            return true;
        }

        /// <summary>
        /// Shows tariff + VAT + carriage + commission in txtTotal, with empty boxes counted as 0.
        /// For example, the sum 1234.5 is shown as "1,234.5". The exchange rate is a multiplier and
        /// is not part of this sum.
        /// </summary>
        private void SumTotalF()
        {
            double dbTariff_f_allalor = 0, dbVat_f_allalor = 0, dbExchange_f_allalor = 0, dbChrriage_f_allalor = 0, dbCommission_f_allalor = 0;

            if (this.txtTariff_f_allalor.Text != "") { dbTariff_f_allalor = double.Parse(this.txtTariff_f_allalor.Text); }
            if (this.txtVat_f_allalor.Text != "") { dbVat_f_allalor = double.Parse(this.txtVat_f_allalor.Text); }
            if (this.txtExchange_f_allalor.Text != "") { dbExchange_f_allalor = double.Parse(this.txtExchange_f_allalor.Text); }
            if (this.txtChrriage_f_allalor.Text != "") { dbChrriage_f_allalor = double.Parse(this.txtChrriage_f_allalor.Text); }
            if (this.txtCommission_f_allalor.Text != "") { dbCommission_f_allalor = double.Parse(this.txtCommission_f_allalor.Text); }

            this.txtTotal.Text = (dbTariff_f_allalor + dbVat_f_allalor + dbChrriage_f_allalor + dbCommission_f_allalor).ToString("#,##0.####");
        }

        /// <summary>
        /// Uses NumberStyles.Any with the invariant culture, so text such as "1,000" or " 12.5 "
        /// counts as numeric. A null argument becomes an empty string and is rejected.
        /// </summary>
        bool IsNumeric(object _expression)
        {
            // Variable to collect the Return value of the TryParse method.
            bool isNum;

            // Define variable to collect out parameter of the TryParse method. If the conversion fails, the out parameter is zero.
            double retNum;

            // The TryParse method converts a string in a specified style and culture-specific format to its double-precision floating point number equivalent.
            isNum = Double.TryParse(Convert.ToString(_expression), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out retNum);
            return isNum;
        }

        /// <summary>
        /// Treats an empty box as 0. The validity checks use it to spot expenses that were left
        /// blank or entered as 0.
        /// </summary>
        private double CostValue(string _text)
        {
            return _text == "" ? 0 : double.Parse(_text);
        }

        /// <summary>
        /// Type 1 is the temporary save; it does not create purchase records.
        /// </summary>
        private void btnLimitExportToSaleAll_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;
            ExportSaveAll(1); //임시저장
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// In normal mode, validation and confirmation come first. Then type 2 stores the lines as
        /// received, and BatchBuyAll creates the purchase records. In receiving-change mode the
        /// same button runs ReceivingChagne_Main instead.
        /// </summary>
        private void btnExportToSaleAll_Click(object sender, RoutedEventArgs e)
        {
            if (m_bReceivingChangeYn == false)
            {
                if (this.ExportToSaleValid() == false)
                    return;

                this.Cursor = System.Windows.Input.Cursors.Wait;
                ExportSaveAll(2); //입고완료
                this.Cursor = System.Windows.Input.Cursors.Arrow;

                BatchBuyAll();
            }
            else
            {
                ReceivingChagne_Main();
            }
        }

        /// <summary>
        /// Every row needs a received quantity above 0, or the save stops with a message. Blank or
        /// zero expenses only change the confirmation text; the user may still continue after
        /// confirming.
        /// </summary>
        private bool ExportToSaleValid()
        {
            bool bOk = true;
            bool bYn = true;
            string sMsg = string.Empty;

            foreach (DataRow dr in m_dtTable.Rows)
            {
                if ((double)dr["out_allalor_qty"] <= 0)
                {
                    bOk = false;
                    break;
                }
            }
            if (!bOk)
            {
                System.Windows.MessageBox.Show("완납수량이 입력되지 않은 항목이 있습니다.", "확인");
                return false;
            }

            if (!m_BforeignYn)
            {
                if (CostValue(txtChrriage_i_allalor.Text) == 0)
                    bYn = false;
            }
            else
            {
                if (CostValue(txtTariff_f_allalor.Text) == 0 || CostValue(txtVat_f_allalor.Text) == 0 || CostValue(txtExchange_f_allalor.Text) == 0
                    || CostValue(txtChrriage_f_allalor.Text) == 0 || CostValue(txtCommission_f_allalor.Text) == 0)
                    bYn = false;
            }

            if (bYn == false)
            {
                sMsg = "미 입력된 항목이 존재합니다.\n최종입고 처리를 하시겠습니까?";
            }
            else
            {
                sMsg = "최종입고 처리를 하시겠습니까?";
            }

            var yn = System.Windows.MessageBox.Show(sMsg, "최종입고", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (yn == MessageBoxResult.No)
                return false;

            return true;
        }
        /// <summary>
        /// Saves each line through LimitExportToSaleAll with the parsed expenses and the save type,
        /// one order (midx) at a time. An order without a warehousing number first gets a new one.
        /// Rows that saved successfully get the same values mirrored into the grid table.
        /// </summary>
        private void ExportSaveAll(int _iType)
        {
            bool bSave = false;
            string sMessage = string.Empty;
            bool bNextYn = false;
            DataTable _dtWarehousinng = null;
            int i = 0;

            if (_iType == 1) { sMessage = "임시저장중..."; }
            else { sMessage = "입고처리중..."; }
            // The wait dialog stays open for the whole loop and is closed at the end of the
            // method.
            WaitDialog afrm = new MjWpfForms.WaitDialog(Application.Current.MainWindow, sMessage);

            double _dbChrriage_i_allalor = 0, _dbTariff_f_allalor = 0, _dbVat_f_allalor = 0, _dbExchange_f_allalor = 0, _dbChrriage_f_allalor = 0, _dbCommission_f_allalor = 0;

            // Empty boxes are saved as 0; text that is not numeric makes double.Parse throw.
            if (this.txtChrriage_i_allalor.Text != "")
                _dbChrriage_i_allalor = double.Parse(this.txtChrriage_i_allalor.Text);

            if (this.txtTariff_f_allalor.Text != "")
                _dbTariff_f_allalor = double.Parse(this.txtTariff_f_allalor.Text);

            if (this.txtVat_f_allalor.Text != "")
                _dbVat_f_allalor = double.Parse(this.txtVat_f_allalor.Text);

            if (this.txtExchange_f_allalor.Text != "")
                _dbExchange_f_allalor = double.Parse(this.txtExchange_f_allalor.Text);

            if (this.txtChrriage_f_allalor.Text != "")
                _dbChrriage_f_allalor = double.Parse(this.txtChrriage_f_allalor.Text);

            if (this.txtCommission_f_allalor.Text != "")
                _dbCommission_f_allalor = double.Parse(this.txtCommission_f_allalor.Text);

            SaleOrderDetTable _dbTable = new SaleOrderDetTable(GVar.Db, BizMode.BUY, BelnenorMakeType.BASIC);

            var cntGroupEnum = m_dtTable.AsEnumerable().GroupBy(row => row.Field<int>("midx"))
                        .Select(grp => new { midx = grp.Key, count = grp.Count() });

            foreach (var g in cntGroupEnum)
            {
                var billDatas = m_dtTable.Select(" midx = " + g.midx.ToString());
                if (billDatas.Length == 0)
                    continue;

                bNextYn = false;
                // The first row decides for the whole order, so all lines of an order share one
                // warehousing number.
                if (billDatas[0]["warehousinng_allalor_num"].ToString() == "")
                    bNextYn = true;

                _dtWarehousinng = null;
                if (bNextYn)
                {
                    // The cleared template is passed in and the result copied back. If no number
                    // comes back, the whole order is skipped and none of its lines are saved.
                    this.m_dtTable_Warehousinng.Clear();
                    this.m_dtTable_Warehousinng = _dbTable.GetNextWarehousinng_allalor_num(this.m_dtTable_Warehousinng).Copy();
                    if (this.m_dtTable_Warehousinng == null || this.m_dtTable_Warehousinng.Rows.Count == 0)
                    {
                        continue;
                    }
                    // Each order gets its own copy of the number row to pass to
                    // LimitExportToSaleAll.
                    _dtWarehousinng = this.m_dtTable_Warehousinng.Copy();
                }

                for (i = 0; i < billDatas.Length; i++)
                {
                    if (_dbTable.LimitExportToSaleAll(billDatas[i], m_BforeignYn, _iType,
                                _dbChrriage_i_allalor,
                                _dbTariff_f_allalor, _dbVat_f_allalor, _dbExchange_f_allalor,
                                _dbChrriage_f_allalor, _dbCommission_f_allalor, _dtWarehousinng, bNextYn)
                    )
                    {
                        // The stored save type makes RefreshSheet restore the expense values the
                        // next time these lines are opened.
                        billDatas[i]["warehousinng_allalor"] = _iType;

                        billDatas[i]["chrriage_i_allalor"] = _dbChrriage_i_allalor;
                        billDatas[i]["tariff_f_allalor"] = _dbTariff_f_allalor;
                        billDatas[i]["vat_f_allalor"] = _dbVat_f_allalor;
                        billDatas[i]["exchange_f_allalor"] = _dbExchange_f_allalor;
                        billDatas[i]["chrriage_f_allalor"] = _dbChrriage_f_allalor;
                        billDatas[i]["commission_f_allalor"] = _dbCommission_f_allalor;

                        // The yes/no marker is written only for the temporary save.
                        if (_iType == 1)
                        {
                            billDatas[i]["warehousinng_allalor_yn"] = 1;
                        }

                        // Copying the number into the rows means a later save of the same order
                        // finds it and does not request a new one.
                        if (bNextYn)
                        {
                            billDatas[i]["warehousinng_allalor_date"] = m_dtTable_Warehousinng.Rows[0]["warehousinng_allalor_date"];
                            billDatas[i]["warehousinng_allalor_seq"] = m_dtTable_Warehousinng.Rows[0]["warehousinng_allalor_seq"];
                            billDatas[i]["warehousinng_allalor_num"] = m_dtTable_Warehousinng.Rows[0]["warehousinng_allalor_num"];
                        }
                        bSave = true;
                    }
                }
            }
            

            if (bSave)
            {
                this.m_bSaveYn = true;
            }
            
            afrm.Close();
        }

        /// <summary>
        /// Asks for the date, storehouse and (with WMS) location codes, using the first row as the
        /// seed; cancelling does nothing. Each line with a received quantity becomes a detail under
        /// a master created per order, and the order line's delivery quantities are updated.
        /// Consecutive rows with the same midx share one master, so an order whose rows are not
        /// adjacent gets several masters.
        /// </summary>
        private void BatchBuyAll()
        {
            string strMidx = string.Empty, strMidx2 = string.Empty;
            int _iTotalCount = int.Parse(m_dtTable.Rows.Count.ToString());
            SaleOrderDetTable _dbSaleClient = new SaleOrderDetTable(GVar.Db, BizMode.BUY, BelnenorMakeType.BASIC);
            DataRow dr = m_dtTable.Rows[0];
            SaleOrderSaveDeliveryAllDialog dlg = new SaleOrderSaveDeliveryAllDialog(BizMode.BUY, dr, true, "", "", false);
            dlg.Owner = this.Owner;
            if (dlg.ShowDialog() != true)
            {
                return;
            }
            // Errors from a previous run are cleared so the summary lists only this batch.
            m_dtTable_Err.Clear();
            var orderDate = dlg.ResultDate;
            var storehouseCode = dlg.ResultStorehouseCode;

            var rcode = 0; var rccode = 0;
            // Location codes are taken only when the WMS add-on is on; otherwise 0 is passed and
            // ExportToSaleDetail leaves those columns alone.
            if (GVar.ConfigDB.AddonWms)
            {
                rcode = dlg.ResultRcodeCode;
                rccode = dlg.ResultRCcodeCode;
            }
            // _iMasterMidx is -1 whenever the current order has no master yet. _iInvoiceCnt counts
            // the details written under the current master.
            int _iMasterMidx = -1, _iInvoiceCnt = 0;
            int _newSeq = -1;
            int _iSaveCnt = 0;

            MjWpfForms.ProgressDialog afrm = new MjWpfForms.ProgressDialog();
            // The progress bar has one step per table row, and each row advances it once unless
            // the loop returns early.
            afrm.Show(this.Owner, "일괄입고처리중...", m_dtTable.Rows.Count);
            try
            {
                DataRow _nMstRow = null;
                int iSeq = 1;
                foreach (DataRow _nRow in m_dtTable.Rows)
                {
                    // A new midx resets the master so the next line with a quantity opens a new
                    // one.
                    strMidx2 = _nRow["midx"].ToString();
                    if (strMidx2 != strMidx)
                    {
                        _iMasterMidx = -1;
                        strMidx = strMidx2;
                    }
                    // Rows with a received quantity of 0 are skipped but still count toward the
                    // total. Any such row makes the batch end with the error dialog instead of
                    // closing.
                    if ((double)_nRow["out_allalor_qty"] > 0)
                    {
                        // The master is created lazily on the order's first line with a quantity.
                        // If creation fails, _iMasterMidx stays -1, so the next line of the same
                        // order tries again.
                        if (_iMasterMidx == -1)
                        {
                            iSeq = 1;
                            _iInvoiceCnt = 0;
                            _nMstRow = null;
                            var dbMst = new SaleMstTable(GVar.Db, BizMode.BUY);
                            DataTable dtMst = null;
                            if (_nMstRow == null)
                            {
                                dtMst = GVar.Db.GetEmptyDataTable(dbMst.TableName);
                                _nMstRow = dbMst.GetNewRow(dtMst);
                                _iMasterMidx = ExportToSaleMaster(dbMst, _nMstRow, orderDate, int.Parse(_nRow["ccode"].ToString()), int.Parse(_nRow["ocode"].ToString()), _nRow);
                                if (_iMasterMidx == -1)
                                    continue;
                            }
                        }

                        TableBase _dbDet = null;
                        DataTable _dtDet = null;

                        _dbDet = new SaleDetTable(GVar.Db, BizMode.BUY);
                        _dtDet = GVar.Db.GetEmptyDataTable(_dbDet.TableName);

                        double dbOutQty = (double)_nRow["out_allalor_qty"];

                        // iSeq stays 1, so the sequence is the number of details already written
                        // plus one; the third detail of a master gets seq 3.
                        _newSeq = _iInvoiceCnt + iSeq;
                        DataRow _dtRow = _dbDet.GetNewRow(_dtDet);
                        // A failed detail is logged and skipped. The order line keeps its
                        // quantities and does not count as saved.
                        if (ExportToSaleDetail(_newSeq, _nRow, _dtRow, _nMstRow, _dbDet, storehouseCode, rcode, rccode) == false)
                        {
                            SetErrDataTable(_nRow, "발주번호 :  [" + _nRow["midx"].ToString() + "], 발주상세번호 [" + _nRow["seq"].ToString() + "] 완납처리시 오류발생");
                            continue;
                        }

                        // Undelivered quantity shrinks by this receipt, and delivered quantity
                        // grows by it. For example, 100 undelivered with 30 received leaves 70.
                        _nRow["non_qty"] = (double)_nRow["non_qty"] - dbOutQty;
                        _nRow["delivery_qty"] = (double)_nRow["delivery_qty"] + dbOutQty;
                        _nRow.AcceptChanges();

                        // Incremented before OrderDelivery, which receives the new count for this
                        // detail.
                        _iInvoiceCnt++;

                        // A non-positive result from OrderDelivery ends the whole method at once,
                        // so the summary below is not reached for that batch.
                        if (_dbSaleClient.OrderDelivery(_nRow, dbOutQty, OrderProceedType.Delivery, orderDate, string.Empty, _iMasterMidx, _iInvoiceCnt, true, true) <= 0)
                            return;

                        // 2 marks the line as received, the same value the completion save writes.
                        _nRow["warehousinng_allalor"] = 2;
                        _iSaveCnt = _iSaveCnt + 1;
                    }
                    afrm.Increase();
                }
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
                afrm.Close();
            }
            afrm.Close();

            // When every row was saved, a short success message is shown and DialogResult closes
            // the window with true. Otherwise the error dialog lists the failures; for example, 4
            // of 5 saved leaves the window open.
            if (_iTotalCount == _iSaveCnt)
            {
                FloatMsg.Show("※ 처리대상 " + _iTotalCount.ToString() + "건 중 " + _iSaveCnt.ToString() + "건 성공", this, false, 1000);
                this.DialogResult = true;
            }
            else
            {
                ShowErrDataTable("※ 처리대상 " + _iTotalCount.ToString() + "건 중 " + _iSaveCnt.ToString() + "건 성공");
            }
        }
        /// <summary>
        /// Fills a new purchase master for one order and validates it before inserting. A
        /// validation failure is logged with the table's own message, or the resource text when
        /// that message is empty. Insert and validation failures both return -1. On success the
        /// midx held in the row after insertion is returned and links each detail to this master.
        /// </summary>
        private int ExportToSaleMaster(TableBase _dbMst, DataRow _dtRowMst, DateTime _destDate, int _ccode, int _ocode, DataRow _nRow)
        {
            _dtRowMst["dealdate"] = _destDate;
            _dtRowMst["ccode"] = _ccode;
            _dtRowMst["ocode"] = _ocode;
            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowMst["remarks"] = "";
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            if (_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst) == false)
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "발주번호 :  [" + _nRow["midx"].ToString() + "], 발주상세번호 [" + _nRow["seq"].ToString() + "] - " + _dbMst.LastInvalidErrMessage);
                }
                else
                {
                    SetErrDataTable(_nRow, "발주번호 :  [" + _nRow["midx"].ToString() + "], 발주상세번호 [" + _nRow["seq"].ToString() + "] - " + Properties.Resources.Str03985);

                }
                return -1;
            }
            if (_dbMst.InsertRow(_dtRowMst, true) == false)
            {
                return -1;
            }
            return (int)_dtRowMst["midx"];
        }
        /// <summary>
        /// Builds one purchase detail from an order line. It uses the received quantities, the
        /// *_allalor amounts and the landed unit cost, and marks the detail as synced from receiving.
        /// </summary>
        private bool ExportToSaleDetail(int _saleSeq, DataRow _dtRowSourceDet, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet, int _scode, int _rcode = 0, int _rccode = 0)
        {
            // Copies the shared columns first; price is then overwritten below to match the
            // currency mode.
            string[] splitCol = { "pcode", "pname", "pnorm", "price", "tax_type" };

            for (int x = 0; x < splitCol.Length; x++)
            {
                _dtRowSaleDet[splitCol[x]] = _dtRowSourceDet[splitCol[x]];
            }
            // Links the detail to its master and puts it at the sequence computed by BatchBuyAll.
            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = _saleSeq;

            // In foreign mode the detail price is the foreign unit price.
            if (m_BforeignYn == false)
            {
                _dtRowSaleDet["price"] = _dtRowSourceDet["price"];
            }
            else
            {
                _dtRowSaleDet["price"] = _dtRowSourceDet["price_f"];
            }

            // Amounts come from the *_allalor columns, as last written by
            // CellValueChanged_QtyOrPrice or as loaded with the table.
            _dtRowSaleDet["sup_amt"] = _dtRowSourceDet["sup_amt_allalor"];
            _dtRowSaleDet["vat"] = _dtRowSourceDet["vat_allalor"];
            _dtRowSaleDet["tot_amt"] = _dtRowSourceDet["tot_amt_allalor"];
            _dtRowSaleDet["qty"] = _dtRowSourceDet["out_allalor_qty"];
            _dtRowSaleDet["box_qty"] = _dtRowSourceDet["out_allalor_box_qty"];
            _dtRowSaleDet["pce_qty"] = _dtRowSourceDet["out_allalor_pce_qty"];
            _dtRowSaleDet["scode"] = _scode;
            if (GVar.ConfigDB.AddonWms)
            {
                _dtRowSaleDet["rcode"] = _rcode;
                _dtRowSaleDet["rccode"] = _rccode;
            }
            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            // Marks the detail as created from this receiving flow.
            _dtRowSaleDet["out_sync_yn_allalor"] = 1;
            // calc_cost_allalor is copied only when the source table has it, so callers with other
            // tables still work.
            if (_dtRowSourceDet.Table.Columns.Contains("calc_cost_allalor"))
            {
                _dtRowSaleDet["calc_cost_allalor"] = _dtRowSourceDet["calc_cost_allalor"];
            }
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            // Validation failures are logged like those in ExportToSaleMaster. An insert failure
            // returns false without logging, and BatchBuyAll then logs its own generic message.
            if (_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet) == false)
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_dtRowSourceDet, "발주번호 :  [" + _dtRowSourceDet["midx"].ToString() + "], 발주상세번호 [" + _dtRowSourceDet["seq"].ToString() + "] - " + _dbSaleDet.LastInvalidErrMessage);
                }
                else
                {
                    SetErrDataTable(_dtRowSourceDet, "발주번호 :  [" + _dtRowSourceDet["midx"].ToString() + "], 발주상세번호 [" + _dtRowSourceDet["seq"].ToString() + "] - " + Properties.Resources.Str03985);
                }
                return false;
            }
            if (_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false) == false)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Adds one error row with the order's midx as text and the message. m_dtTable_Err must
        /// exist, which Window_Loaded ensures.
        /// </summary>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow _newRow = this.m_dtTable_Err.NewRow();
            _newRow["midx"] = _nRow["midx"].ToString();
            _newRow["msg"] = _sMsg;
            this.m_dtTable_Err.Rows.Add(_newRow);
        }

        /// <summary>
        /// Shows the collected error rows with the summary text, owned by this window's owner.
        /// </summary>
        private void ShowErrDataTable(string _sMsg)
        {
            SLinkerErrDialog dlg = new SLinkerErrDialog(3);
            dlg.m_dtTable = this.m_dtTable_Err;
            dlg.m_TotalMsg = _sMsg;
            dlg.Owner = this.Owner;
            dlg.ShowDialog();
        }

        /// <summary>
        /// Runs only in quantity-check mode, where this button is the only save action shown.
        /// </summary>
        private void btnQtyCheck_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;
            UpdateQtyCheck(); //수량체크
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Stores the received quantities and expenses through LimitExportToSaleQtyCheck, one order
        /// at a time. It requests no warehousing number and creates no purchase records. Saved
        /// lines are marked 3, so RefreshSheet restores their expenses next time.
        /// </summary>
        private void UpdateQtyCheck()
        {
            bool bSave = false;
            string sMessage = string.Empty;

            sMessage = "[입고수량] 저장중...";
            WaitDialog afrm = new MjWpfForms.WaitDialog(Application.Current.MainWindow, sMessage);

            // Empty expense boxes are saved as 0, as in ExportSaveAll.
            double _dbChrriage_i_allalor = 0, _dbTariff_f_allalor = 0, _dbVat_f_allalor = 0, _dbExchange_f_allalor = 0, _dbChrriage_f_allalor = 0, _dbCommission_f_allalor = 0;

            if (this.txtChrriage_i_allalor.Text != "")
                _dbChrriage_i_allalor = double.Parse(this.txtChrriage_i_allalor.Text);

            if (this.txtTariff_f_allalor.Text != "")
                _dbTariff_f_allalor = double.Parse(this.txtTariff_f_allalor.Text);

            if (this.txtVat_f_allalor.Text != "")
                _dbVat_f_allalor = double.Parse(this.txtVat_f_allalor.Text);

            if (this.txtExchange_f_allalor.Text != "")
                _dbExchange_f_allalor = double.Parse(this.txtExchange_f_allalor.Text);

            if (this.txtChrriage_f_allalor.Text != "")
                _dbChrriage_f_allalor = double.Parse(this.txtChrriage_f_allalor.Text);

            if (this.txtCommission_f_allalor.Text != "")
                _dbCommission_f_allalor = double.Parse(this.txtCommission_f_allalor.Text);

            SaleOrderDetTable _dbTable = new SaleOrderDetTable(GVar.Db, BizMode.BUY, BelnenorMakeType.BASIC);

            // The grouping only decides the order in which rows are saved; each row is still saved
            // on its own.
            var cntGroupEnum = m_dtTable.AsEnumerable().GroupBy(row => row.Field<int>("midx"))
                        .Select(grp => new { midx = grp.Key, count = grp.Count() });
            foreach (var g in cntGroupEnum)
            {
                var billDatas = m_dtTable.Select(" midx = " + g.midx.ToString());
                if (billDatas.Length == 0)
                    continue;
                int i = 0;

                for (i = 0; i < billDatas.Length; i++)
                {
                    if (_dbTable.LimitExportToSaleQtyCheck(billDatas[i], m_BforeignYn,
                                _dbChrriage_i_allalor,
                                _dbTariff_f_allalor, _dbVat_f_allalor, _dbExchange_f_allalor,
                                _dbChrriage_f_allalor, _dbCommission_f_allalor)
                    )
                    {
                        billDatas[i]["warehousinng_allalor"] = 3;

                        billDatas[i]["chrriage_i_allalor"] = _dbChrriage_i_allalor;
                        billDatas[i]["tariff_f_allalor"] = _dbTariff_f_allalor;
                        billDatas[i]["vat_f_allalor"] = _dbVat_f_allalor;
                        billDatas[i]["exchange_f_allalor"] = _dbExchange_f_allalor;
                        billDatas[i]["chrriage_f_allalor"] = _dbChrriage_f_allalor;
                        billDatas[i]["commission_f_allalor"] = _dbCommission_f_allalor;

                        bSave = true;
                    }
                }
            }

            if (bSave)
            {
                this.m_bSaveYn = true;
            }
            afrm.Close();
        }

        /// <summary>
        /// Saves the checkbox state at once so the next opening of this form uses the same quantity
        /// limit setting.
        /// </summary>
        private void chkNoLimit_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkNoLimit", chkNoLimit.IsChecked.ToString());
        }

        /// <summary>
        /// Receiving-change flow: after confirmation the stored lines and their linked purchase
        /// costs are updated.
        /// </summary>
        void ReceivingChagne_Main()
        {
            if (this.ReceivingChagneValid() == false)
                return;
            
            this.Cursor = System.Windows.Input.Cursors.Wait;
            ReceivingChagne_Det(); //미납(미입고)수정
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Unlike ExportToSaleValid, this checks no quantities. Blank or zero expenses only add a
        /// warning to the confirmation.
        /// </summary>
        private bool ReceivingChagneValid()
        {
            bool bYn = true;
            string sMsg = string.Empty;

            if (!m_BforeignYn)
            {
                if (CostValue(txtChrriage_i_allalor.Text) == 0)
                    bYn = false;
            }
            else
            {
                if (CostValue(txtTariff_f_allalor.Text) == 0 || CostValue(txtVat_f_allalor.Text) == 0 || CostValue(txtExchange_f_allalor.Text) == 0
                    || CostValue(txtChrriage_f_allalor.Text) == 0 || CostValue(txtCommission_f_allalor.Text) == 0)
                    bYn = false;
            }

            if (bYn == false)
            {
                sMsg = "미 입력된 항목이 존재합니다.\n[입고완료수정] 처리를 하시겠습니까?";
            }
            else
            {
                sMsg = "[입고완료수정] 처리를 하시겠습니까?";
            }

            var yn = System.Windows.MessageBox.Show(sMsg, "입고완료수정", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (yn == MessageBoxResult.No)
                return false;

            return true;
        }

        /// <summary>
        /// Sends each line to AllalorReceivingChange with the parsed expenses. On success the
        /// expenses are mirrored into the row and its cost is pushed to the linked purchase detail.
        /// </summary>
        private void ReceivingChagne_Det()
        {
            bool bSave = false;
            string sMessage = string.Empty;

            sMessage = "입고처리수정중...";
            WaitDialog afrm = new MjWpfForms.WaitDialog(Application.Current.MainWindow, sMessage);

            double _dbChrriage_i_allalor = 0, _dbTariff_f_allalor = 0, _dbVat_f_allalor = 0, _dbExchange_f_allalor = 0, _dbChrriage_f_allalor = 0, _dbCommission_f_allalor = 0;

            // Empty boxes count as 0, as in the other save paths.
            if (this.txtChrriage_i_allalor.Text != "")
                _dbChrriage_i_allalor = double.Parse(this.txtChrriage_i_allalor.Text);

            if (this.txtTariff_f_allalor.Text != "")
                _dbTariff_f_allalor = double.Parse(this.txtTariff_f_allalor.Text);

            if (this.txtVat_f_allalor.Text != "")
                _dbVat_f_allalor = double.Parse(this.txtVat_f_allalor.Text);

            if (this.txtExchange_f_allalor.Text != "")
                _dbExchange_f_allalor = double.Parse(this.txtExchange_f_allalor.Text);

            if (this.txtChrriage_f_allalor.Text != "")
                _dbChrriage_f_allalor = double.Parse(this.txtChrriage_f_allalor.Text);

            if (this.txtCommission_f_allalor.Text != "")
                _dbCommission_f_allalor = double.Parse(this.txtCommission_f_allalor.Text);

            SaleOrderDetTable _dbTable = new SaleOrderDetTable(GVar.Db, BizMode.BUY, BelnenorMakeType.BASIC);

            foreach (DataRow _dtDetRow in this.m_dtTable.Rows)
            {
                if (_dbTable.AllalorReceivingChange(_dtDetRow, m_BforeignYn,
                            _dbChrriage_i_allalor,
                            _dbTariff_f_allalor, _dbVat_f_allalor, _dbExchange_f_allalor,
                            _dbChrriage_f_allalor, _dbCommission_f_allalor)
                )
                {
                    _dtDetRow["chrriage_i_allalor"] = _dbChrriage_i_allalor;
                    _dtDetRow["tariff_f_allalor"] = _dbTariff_f_allalor;
                    _dtDetRow["vat_f_allalor"] = _dbVat_f_allalor;
                    _dtDetRow["exchange_f_allalor"] = _dbExchange_f_allalor;
                    _dtDetRow["chrriage_f_allalor"] = _dbChrriage_f_allalor;
                    _dtDetRow["commission_f_allalor"] = _dbCommission_f_allalor;

                    // Accepting the row first keeps the mirrored expense values from showing as
                    // pending edits.
                    _dtDetRow.AcceptChanges();

                    // Must run after the row is updated, because it reads calc_cost_allalor from it.
                    this.UpdateSyncBuyCost(_dtDetRow);

                    bSave = true;
                }
            }

            if (bSave)
            {
                this.m_bSaveYn = true;
            }
            afrm.Close();
        }

        /// <summary>
        /// Follows the buy_ord_sd link from an order line (midx, seq) to the purchase detail
        /// created from it, and sends that detail the line's calc_cost_allalor. Only the first
        /// linked row is used. With no link, nothing is sent.
        /// </summary>
        private void UpdateSyncBuyCost(DataRow _nRow)
        {
            string sSql = string.Empty;
            DataTable _dt = null;

            sSql = "SELECT a.dest_midx, a.dest_seq";
            sSql = sSql + " FROM buy_ord_sd AS a";
            sSql = sSql + " WHERE";
            // Both keys are ints, so the query text holds only numbers.
            sSql = sSql + " a.midx = " + (int)_nRow["midx"];
            sSql = sSql + " AND a.seq = " + (int)_nRow["seq"];
            _dt = GVar.Db.GetDataTable(sSql, true, false);
            if(_dt == null)
                return;
            if (_dt.Rows.Count == 0)
                return;

            SaleDetTable _dbSaleDet = new SaleDetTable(GVar.Db, BizMode.BUY);
            _dbSaleDet.AllalorReceivingChange((int)_dt.Rows[0]["dest_midx"], (int)_dt.Rows[0]["dest_seq"], double.Parse(_nRow["calc_cost_allalor"].ToString()));
        }
    }
}
