/*
 * A cashier-shift window that shows the current shift's opening money, cash taken and a
 * per-payment-type breakdown, and lets the cashier count notes and coins against the expected
 * cash. Window_Loaded sets the order: grid setup, LoadData (shift start, opening amount, cash
 * sales), RefreshSheet (breakdown grid), then CalcSumCash, which parses the expected-cash label
 * that LoadData filled. Each denomination TextChanged handler writes its subtotal into a label,
 * and CalcSumCash re-reads all of those labels to show the counted total and the difference.
 * Saving inserts a new workshift row with the counted quantities and the logged-in user, replaces
 * m_iWorkKey with the new row's code, and prints a settlement for that key.
 */
namespace J3Main
{
    using DevExpress.Data;
    using DevExpress.Xpf.Grid;
    using J3Main.BaseClasses;
    using J3Main.DbObject;
    using J3Main.Modules;
    using J3Main.Properties;
    using MjLib;
    using MjWpfControls;
    using MjWpfForms;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class PosChgCashierWindow : Window
    {
        /// <summary>
        /// Table helper bound to GVar.Db; the save path uses it to create the new workshift row and
        /// insert it.
        /// </summary>
        private WorkShitfTable m_dbWork;
        /// <summary>
        /// Scratch table with the workshift schema that holds the single row inserted on save; it
        /// is disposed and fetched again on each save.
        /// </summary>
        private DataTable m_dtTableWork;
        /// <summary>
        /// Form settings keyed by this class name; WindowLoadedCommon and WindowClosingCommon read
        /// and store through it.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, looked up by the form settings' ID, so it must be created after
        /// m_cfgForm.
        /// </summary>
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Shift start time read in LoadData from the workshift row named by m_iWorkKey.
        /// </summary>
        private DateTime m_dWorkTime;
        /// <summary>
        /// Workshift key that filters receive, sale_m and posmoney by pos_close_key; after a
        /// successful save it holds the newly inserted row's code.
        /// </summary>
        private int m_iWorkKey;

        /// <summary>
        /// Only stores the key and builds helpers; no data is read until the window loads.
        /// </summary>
        public PosChgCashierWindow(int _iWorkDey)
        {
            this.InitializeComponent();
            this.m_cfgForm = GMod.GetUserConfig(base.GetType().Name, 1);
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
            this.m_dbWork = new WorkShitfTable(GVar.Db);
            this.m_iWorkKey = _iWorkDey;
        }

        /// <summary>
        /// If the common load step returns false, the window closes before any query runs. LoadData
        /// must come before CalcSumCash, because CalcSumCash parses lab_StartCash, which LoadData
        /// sets.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, this.m_cfgForm))
            {
                base.Close();
                return;
            }
            this.InitSpread();
            this.lab_Cashier.Content = GVar.LoginUser.UserName;
            this.LoadData();
            this.RefreshSheet();
            this.CalcSumCash();
            this.btnCashierChange.IsEnabled = GVar.Auth.PosWorkShiftYn;
        }

        /// <summary>
        /// The three count columns use the quantity decimal setting and the three amount columns
        /// use the price decimal setting; each of the six gets a Sum footer.
        /// </summary>
        private void InitSpread()
        {
            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
            this.dataGrid1.SetColumnTypeNumber("cnt1", GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("amount1", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("cnt2", GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("amount2", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("cnt3", GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("amount3", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
            this.dataGrid1.AddTotalSummary("cnt1", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
            this.dataGrid1.AddTotalSummary("amount1", GVar.ConfigDB.OptPriceDecNum, SummaryItemType.Sum);
            this.dataGrid1.AddTotalSummary("cnt2", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
            this.dataGrid1.AddTotalSummary("amount2", GVar.ConfigDB.OptPriceDecNum, SummaryItemType.Sum);
            this.dataGrid1.AddTotalSummary("cnt3", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
            this.dataGrid1.AddTotalSummary("amount3", GVar.ConfigDB.OptPriceDecNum, SummaryItemType.Sum);
        }

        /// <summary>
        /// Stores the form settings and the grid layout so the next opening restores them.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, this.m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Only keys pressed without Ctrl, Shift or Alt are mapped: F2 save, F5 cashier change, F9
        /// setup, Escape close. Marking the event handled keeps it from reaching the focused
        /// control.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
            {
                return;
            }
            switch (e.Key)
            {
                case Key.F2:
                    ControlsUtil.PerformClick(this.btnSave);
                    e.Handled = true;
                    break;

                case Key.F5:
                    ControlsUtil.PerformClick(this.btnCashierChange);
                    e.Handled = true;
                    break;

                case Key.F9:
                    ControlsUtil.PerformClick(this.btnCashierSetup);
                    e.Handled = true;
                    break;

                case Key.Escape:
                    ControlsUtil.PerformClick(this.btnClose);
                    e.Handled = true;
                    break;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Labels are reset first, so a stale value from an earlier load is never left showing. The
        /// label shows the shift start time followed by a fixed suffix.
        /// </summary>
        private void LoadData()
        {
            this.DataClear();
            string sql = " select shifttime from workshift ";
            sql += " where  ";
            sql = sql + " code = " + this.m_iWorkKey.ToString();
            DateTime workTime = Convert.ToDateTime(GVar.Db.ExecuteScalar(sql, false));
            this.m_dWorkTime = workTime;
            this.lab_StartTime.Content = workTime.ToString("yyyy-MM-dd HH:mm") + " ~ 현재";
            this.LoadData_Det();
        }

        /// <summary>
        /// Expected cash is the opening amount plus cash sales. For example, 100000 + 350000 gives
        /// 450,000 in lab_StartCash, and CalcSumCash subtracts the counted total from that figure.
        /// </summary>
        private void LoadData_Det()
        {
            double startAmount = this.GetStartAmount();
            this.lab_StartMoney.Content = this.SetComma(startAmount.ToString());
            double receiveAmount = this.GetReceiveAmount();
            this.lab_CashSale.Content = this.SetComma(receiveAmount.ToString());
            double startCash = startAmount + receiveAmount;
            this.lab_StartCash.Content = this.SetComma(startCash.ToString());
        }

        /// <summary>
        /// The grid is bound to a freshly built table each time, so earlier sums never carry over.
        /// </summary>
        private void RefreshSheet()
        {
            DataTable table = this.GetDataTable(this.m_iWorkKey);
            this.dataGrid1.ItemsSource = table;
        }

        /// <summary>
        /// Parses the cell's text and adds the value, so a cell must already hold a number. For
        /// example, "3" plus 2 stores 5. GetDataTable seeds every cell with 0 so the first add
        /// works.
        /// </summary>
        private static void AddToCell(DataRow row, string column, double value)
        {
            row[column] = double.Parse(row[column].ToString()) + value;
        }

        /// <summary>
        /// Every payment is added to the total columns (cnt3/amount3) and to exactly one of the
        /// deal columns (cnt1/amount1) or the no-deal columns (cnt2/amount2). For rows filled only
        /// through here, column 3 therefore equals column 1 plus column 2.
        /// </summary>
        private static void AddPayment(DataRow row, double count, double amount, bool isDeal)
        {
            AddToCell(row, "cnt3", count);
            AddToCell(row, "amount3", amount);
            if (isDeal)
            {
                AddToCell(row, "cnt1", count);
                AddToCell(row, "amount1", amount);
            }
            else
            {
                AddToCell(row, "cnt2", count);
                AddToCell(row, "amount2", amount);
            }
            row.AcceptChanges();
        }

        /// <summary>
        /// Builds the breakdown rows with fixed meanings by index: 0 cash, 1 card, 2 bank, 3 sales
        /// with no receipt, 4 discount, 5 points and, with the tax-refund add-on, 6 refund.
        /// Receipts are summed per deal, and each deal is routed to a row by the payment methods it
        /// used.
        /// </summary>
        private DataTable GetDataTable(int _iKey)
        {
            string sql;
            bool isDeal;
            double cash = 0.0;
            double card = 0.0;
            double bank = 0.0;
            double dc = 0.0;
            double point = 0.0;
            double cashCount = 0.0;
            double cardCount = 0.0;
            double bankCount = 0.0;
            double taxRefund = 0.0;
            DataTable result = null;
            DataTable dtReceive = null;
            DataTable dtNoReceive = null;

            // The condition 1 = 2 returns no rows but gives the result table the seven columns
            // with their types.
            sql = " select '' as rtype, 0 as cnt1, 0 as amount1,  0 as cnt2,0 as amount2, 0 as cnt3, 0 as amount3 from dual where 1 = 2 ";
            result = GVar.Db.GetDataTable(sql, true, false);
            // Six rows by default, or seven when the tax-refund add-on is on. The row index
            // positions used below depend on this fixed order.
            int rowCount = 6;
            if (GVar.ConfigDB.AddonTaxRefund)
            {
                rowCount = 7;
            }
            for (int i = 0; i < rowCount; i++)
            {
                DataRow newRow = result.NewRow();
                switch (i)
                {
                    case 0:
                        newRow["rtype"] = Properties.Resources.Str00245;
                        break;
                    case 1:
                        newRow["rtype"] = Properties.Resources.Str00894;
                        break;
                    case 2:
                        newRow["rtype"] = Properties.Resources.Str01223;
                        break;
                    case 3:
                        newRow["rtype"] = Properties.Resources.Str09099;
                        break;
                    case 4:
                        newRow["rtype"] = Properties.Resources.Str00456;
                        break;
                    case 5:
                        newRow["rtype"] = Properties.Resources.Str01755;
                        break;
                    case 6:
                        newRow["rtype"] = "환급금액";
                        break;
                }
                newRow["cnt1"] = 0;
                newRow["amount1"] = 0;
                newRow["cnt2"] = 0;
                newRow["amount2"] = 0;
                newRow["cnt3"] = 0;
                newRow["amount3"] = 0;
                result.Rows.Add(newRow);
            }

            // Receipts are grouped per deal index. A null dealidx becomes -1, so every receipt
            // without a deal falls into one shared group. Only input types 10 and 11,
            // non-cancelled receipts of this shift, and receipts whose amount + points + discount
            // is non-zero are counted.
            sql = "";
            sql += " select ";
            sql += " ifnull(r.dealidx,-1) as dealidx, ";
            sql += " SUM(IF(r.dealtype = 0, r.amount, 0)) AS sum_cash, ";
            sql += " SUM(IF(r.dealtype = 1, r.amount, 0)) AS sum_card, ";
            sql += " SUM(IF(r.dealtype = 2, r.amount, 0)) AS sum_bank, ";
            sql += " sum(usepoint) AS sum_pt, ";
            sql += " sum(dc) AS sum_dc ";
            sql += ", COUNT(case when r.dealtype = 0 then 1 END) AS sum_cash_count";
            sql += ", COUNT(case when r.dealtype = 1 then 1 END) AS sum_card_count";
            sql += ", COUNT(case when r.dealtype = 2 then 1 END) AS sum_bank_count";
            if (GVar.ConfigDB.AddonTaxRefund)
            {
                sql += ", SUM(taxRefund) AS sum_taxRefund";
            }
            sql += " from receive as r ";
            sql += " where ";
            sql += " r.input_type in ( 10,11) ";
            sql += " and r.cancel_flag = 0 ";
            sql = sql + " and r.pos_close_key = " + _iKey.ToString();
            sql += " and (r.amount + r.usepoint + r.dc) <> 0 ";
            sql += " group by ifnull(r.dealidx,-1) ";
            // When the option string equals "True", UNION ALL appends per-deal sums of receipts of
            // other input types that share a dealdate with any receipt of this shift. Those groups
            // are separate result rows, so one deal index can appear twice.
            if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_시재확인시모든현금내역", false.ToString()) == true.ToString())
            {
                sql += " UNION ALL";
                sql += " SELECT";
                sql += " ifnull(r.dealidx,-1) as dealidx, ";
                sql += " SUM(IF(r.dealtype = 0, r.amount, 0)) AS sum_cash, ";
                sql += " SUM(IF(r.dealtype = 1, r.amount, 0)) AS sum_card, ";
                sql += " SUM(IF(r.dealtype = 2, r.amount, 0)) AS sum_bank, ";
                sql += " SUM(usepoint) AS sum_pt, ";
                sql += " SUM(dc) AS sum_dc ";
                sql += ", COUNT(case when r.dealtype = 0 then 1 END) AS sum_cash_count";
                sql += ", COUNT(case when r.dealtype = 1 then 1 END) AS sum_card_count";
                sql += ", COUNT(case when r.dealtype = 2 then 1 END) AS sum_bank_count";
                if (GVar.ConfigDB.AddonTaxRefund)
                {
                    sql += ", SUM(taxRefund) AS sum_taxRefund";
                }
                sql += " FROM receive AS r ";
                sql += " INNER JOIN ";
                sql += " ( ";
                sql += " SELECT a.dealdate ";
                sql += " FROM receive AS a ";
                sql += " WHERE ";
                sql = sql + " a.pos_close_key = " + _iKey.ToString();
                sql += " GROUP BY a.dealdate) AS b ON r.dealdate = b.dealdate ";
                sql += " WHERE ";
                sql += " r.input_type NOT IN (10,11)";
                sql += " group by ifnull(r.dealidx,-1) ";
            }
            // The column list and order match in both SELECTs, including the optional refund
            // column, which UNION ALL needs.
            dtReceive = GVar.Db.GetDataTable(sql, true, false);
            if (dtReceive.Rows.Count > 0)
            {
                for (int i = 0; i < dtReceive.Rows.Count; i++)
                {
                    DataRow row = dtReceive.Rows[i];
                    // Only the -1 group counts as no deal; it is routed to the no-deal columns.
                    isDeal = int.Parse(row["dealidx"].ToString()) != -1;
                    // These sums are cast directly to double, so the provider must return them as
                    // double; the counts go through ConvertToDouble instead.
                    cash = (double)row["sum_cash"];
                    card = (double)row["sum_card"];
                    bank = (double)row["sum_bank"];
                    dc = (double)row["sum_dc"];
                    point = (double)row["sum_pt"];
                    if (GVar.ConfigDB.AddonTaxRefund)
                    {
                        taxRefund = (double)row["sum_taxRefund"];
                    }
                    cashCount = GMod.ConvertToDouble(row["sum_cash_count"]);
                    cardCount = GMod.ConvertToDouble(row["sum_card_count"]);
                    bankCount = GMod.ConvertToDouble(row["sum_bank_count"]);

                    // A group paid by a single method adds that method's receipt count. For
                    // example, cash 30000, card 0, bank 0 and cashCount 2 add 2 and 30000 to row
                    // 0.
                    if (cash != 0.0 && card == 0.0 && bank == 0.0)
                    {
                        AddPayment(result.Rows[0], cashCount, cash, isDeal);
                    }
                    else if (cash == 0.0 && card != 0.0 && bank == 0.0)
                    {
                        AddPayment(result.Rows[1], cardCount, card, isDeal);
                    }
                    else if (cash == 0.0 && card == 0.0 && bank != 0.0)
                    {
                        AddPayment(result.Rows[2], bankCount, bank, isDeal);
                    }
                    else if (isDeal)
                    {
                        if (cash != 0.0)
                        {
                            AddPayment(result.Rows[0], 1.0, cash, true);
                        }
                        if (card != 0.0)
                        {
                            AddPayment(result.Rows[1], 1.0, card, true);
                        }
                        if (bank != 0.0)
                        {
                            AddPayment(result.Rows[2], 1.0, bank, true);
                        }
                    }
                    else
                    {
                        AddPayment(result.Rows[0], cashCount, cash, false);
                        AddPayment(result.Rows[1], cardCount, card, false);
                        AddPayment(result.Rows[2], bankCount, bank, false);
                    }

                    // The discount amount always goes into the total. It counts as a receipt only
                    // when cash, card and points are all zero; bank is not part of that test.
                    AddToCell(result.Rows[4], "amount3", dc);
                    if (dc != 0.0 && cash == 0.0 && card == 0.0 && point == 0.0)
                    {
                        AddToCell(result.Rows[4], "cnt3", 1.0);
                    }
                    AddToCell(result.Rows[5], "amount3", point);
                    if (point != 0.0 && cash == 0.0 && card == 0.0 && dc == 0.0)
                    {
                        AddToCell(result.Rows[5], "cnt3", 1.0);
                    }
                    // Refund amounts enter row 6 only with the add-on on; without it, taxRefund
                    // stays 0.0, so the count test below never passes.
                    if (GVar.ConfigDB.AddonTaxRefund)
                    {
                        AddToCell(result.Rows[6], "amount3", taxRefund);
                    }
                    if (taxRefund != 0.0 && cash == 0.0 && card == 0.0 && dc == 0.0)
                    {
                        AddToCell(result.Rows[6], "cnt3", 1.0);
                    }
                    // Discount and points are split into the deal or no-deal columns using the
                    // same tests as the totals above. The refund is only split into the deal
                    // columns.
                    if (isDeal)
                    {
                        AddToCell(result.Rows[4], "amount1", dc);
                        if (dc != 0.0 && cash == 0.0 && card == 0.0 && point == 0.0)
                        {
                            AddToCell(result.Rows[4], "cnt1", 1.0);
                        }
                        AddToCell(result.Rows[5], "amount1", point);
                        if (point != 0.0 && cash == 0.0 && card == 0.0 && dc == 0.0)
                        {
                            AddToCell(result.Rows[5], "cnt1", 1.0);
                        }
                        if (GVar.ConfigDB.AddonTaxRefund)
                        {
                            AddToCell(result.Rows[6], "amount1", taxRefund);
                        }
                        if (taxRefund != 0.0 && cash == 0.0 && card == 0.0 && dc == 0.0)
                        {
                            AddToCell(result.Rows[6], "cnt1", 1.0);
                        }
                    }
                    else
                    {
                        AddToCell(result.Rows[4], "amount2", dc);
                        if (dc != 0.0 && cash == 0.0 && card == 0.0 && point == 0.0)
                        {
                            AddToCell(result.Rows[4], "cnt2", 1.0);
                        }
                        AddToCell(result.Rows[5], "amount2", point);
                        if (point != 0.0 && cash == 0.0 && card == 0.0 && dc == 0.0)
                        {
                            AddToCell(result.Rows[5], "cnt2", 1.0);
                        }
                    }
                    // Only rows 4 and 5 are marked unchanged here; the payment rows are marked
                    // inside AddPayment.
                    result.Rows[4].AcceptChanges();
                    result.Rows[5].AcceptChanges();
                }
            }

            // Finds this office's sales in this shift (input types 10 and 11) that have no counted
            // receipt under the same filters as the first query and a non-zero total. Each one
            // adds 1 and its total to row 3 in the deal columns. For example, two unpaid sales of
            // 15000 and 8000 give cnt1 = cnt3 = 2 and amount 23000.
            sql = " select a.midx, sum(b.tot_amt) as tot_amt from sale_m as a  inner join sale_d as b on a.midx = b.midx ";
            sql = sql + " where  a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sql += " and a.input_type in ( 10,11) ";
            sql = sql + " and a.pos_close_key = " + _iKey.ToString();
            sql += " and NOT EXISTS (  select  1  from receive as r ";
            sql += " where  a.midx = r.dealidx ";
            sql += " and r.input_type in ( 10,11) ";
            sql += " and r.cancel_flag = 0 ";
            sql = sql + " and r.pos_close_key = " + _iKey.ToString();
            sql += " and (r.amount + r.usepoint + r.dc) <> 0) ";
            sql += " group by a.midx ";
            sql += " having sum(b.tot_amt) <> 0 ";
            dtNoReceive = GVar.Db.GetDataTable(sql, true, false);
            if (dtNoReceive.Rows.Count > 0)
            {
                for (int i = 0; i < dtNoReceive.Rows.Count; i++)
                {
                    DataRow row = dtNoReceive.Rows[i];
                    AddPayment(result.Rows[3], 1.0, (double)row["tot_amt"], true);
                }
            }
            return result;
        }

        /// <summary>
        /// Amount labels are reset to "0" rather than blank, so CalcSumCash can still parse
        /// lab_StartCash.
        /// </summary>
        private void DataClear()
        {
            this.lab_StartTime.Content = "";
            this.lab_StartMoney.Content = "0";
            this.lab_CashSale.Content = "0";
            this.lab_StartCash.Content = "0";
        }

        /// <summary>
        /// Opening money is the posmoney row with itype 0 for this shift, user and office. Only the
        /// first row is read, and no row gives 0.
        /// </summary>
        private double GetStartAmount()
        {
            DataTable table;
            string sql = string.Empty;
            double amount = 0.0;
            sql = " select amount from posmoney  ";
            sql += " where ";
            sql += " itype = 0 ";
            sql = sql + " and pos_close_key = " + this.m_iWorkKey.ToString();
            sql = sql + " and regucode = " + GVar.LoginUser.UserCode.ToString();
            sql = sql + " and ocode = " + GVar.LoginUser.OfficeCode.ToString();
            table = GVar.Db.GetDataTable(sql, true, false);
            if (table.Rows.Count == 0)
            {
                amount = 0.0;
            }
            else
            {
                amount = double.Parse(table.Rows[0]["amount"].ToString());
            }
            return amount;
        }

        /// <summary>
        /// Cash sales are receipts with dealtype 0 and input types 10 and 11 in this shift; ifnull
        /// returns 0 when nothing matches. When the same option as in GetDataTable is "True", the
        /// total from RecvPayTable for this shift is added.
        /// </summary>
        private double GetReceiveAmount()
        {
            DataTable table;
            string sql = string.Empty;
            double amount = 0.0;
            double otherAmount = 0.0;
            if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_시재확인시모든현금내역", false.ToString()) == true.ToString())
            {
                otherAmount = RecvPayTable.GetPosSiJeTotal(this.m_iWorkKey);
            }
            sql = " select ifnull(sum(amount),0) as cashamount from receive ";
            sql += " where ";
            sql += " dealtype = 0 ";
            sql += " and input_type in (10,11)";
            sql = sql + " and pos_close_key = " + this.m_iWorkKey.ToString();
            table = GVar.Db.GetDataTable(sql, true, false);
            if (table.Rows.Count == 0)
            {
                amount = 0.0;
            }
            else
            {
                amount = double.Parse(table.Rows[0]["cashamount"].ToString());
            }
            amount += otherAmount;
            return amount;
        }

        /// <summary>
        /// Returns early while any named control is still null, which can happen while the XAML is
        /// being loaded. Empty text counts as 0. For example, 3 notes give 3 × 50000 = 150,000,
        /// formatted with thousands grouping and no decimals.
        /// </summary>
        private void txtFive_M_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!this.TextIsValid())
            {
                return;
            }
            double value = (this.txtFive_M.Text == "") ? 0.0 : (50000.0 * double.Parse(this.txtFive_M.Text));
            this.labFive_M.Content = string.Format("{0:##,##0}", value);
            this.CalcSumCash();
        }

        /// <summary>
        /// Same pattern with a 10000 multiplier; each handler updates only its own label and then
        /// recomputes the total from all of them.
        /// </summary>
        private void txtOne_M_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!this.TextIsValid())
            {
                return;
            }
            double value = (this.txtOne_M.Text == "") ? 0.0 : (10000.0 * double.Parse(this.txtOne_M.Text));
            this.labOne_M.Content = string.Format("{0:##,##0}", value);
            this.CalcSumCash();
        }

        /// <summary>
        /// Same pattern with a 5000 multiplier; for example, 4 gives 20,000.
        /// </summary>
        private void txtFive_H_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!this.TextIsValid())
            {
                return;
            }
            double value = (this.txtFive_H.Text == "") ? 0.0 : (5000.0 * double.Parse(this.txtFive_H.Text));
            this.labFive_H.Content = string.Format("{0:##,##0}", value);
            this.CalcSumCash();
        }

        /// <summary>
        /// Same pattern with a 1000 multiplier.
        /// </summary>
        private void txtOne_H_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!this.TextIsValid())
            {
                return;
            }
            double value = (this.txtOne_H.Text == "") ? 0.0 : (1000.0 * double.Parse(this.txtOne_H.Text));
            this.labOne_H.Content = string.Format("{0:##,##0}", value);
            this.CalcSumCash();
        }

        /// <summary>
        /// Same pattern with a 500 multiplier.
        /// </summary>
        private void txtFive_B_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!this.TextIsValid())
            {
                return;
            }
            double value = (this.txtFive_B.Text == "") ? 0.0 : (500.0 * double.Parse(this.txtFive_B.Text));
            this.labFive_B.Content = string.Format("{0:##,##0}", value);
            this.CalcSumCash();
        }

        /// <summary>
        /// Same pattern with a 100 multiplier.
        /// </summary>
        private void txtOne_B_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!this.TextIsValid())
            {
                return;
            }
            double value = (this.txtOne_B.Text == "") ? 0.0 : (100.0 * double.Parse(this.txtOne_B.Text));
            this.labOne_B.Content = string.Format("{0:##,##0}", value);
            this.CalcSumCash();
        }

        /// <summary>
        /// Same pattern with a 50 multiplier.
        /// </summary>
        private void txtFive_T_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!this.TextIsValid())
            {
                return;
            }
            double value = (this.txtFive_T.Text == "") ? 0.0 : (50.0 * double.Parse(this.txtFive_T.Text));
            this.labFive_T.Content = string.Format("{0:##,##0}", value);
            this.CalcSumCash();
        }

        /// <summary>
        /// Same pattern with a 10 multiplier; for example, 7 gives 70.
        /// </summary>
        private void txtOne_T_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!this.TextIsValid())
            {
                return;
            }
            double value = (this.txtOne_T.Text == "") ? 0.0 : (10.0 * double.Parse(this.txtOne_T.Text));
            this.labOne_T.Content = string.Format("{0:##,##0}", value);
            this.CalcSumCash();
        }

        /// <summary>
        /// True only when all eighteen controls used by the handlers and by CalcSumCash exist:
        /// eight inputs, eight subtotal labels, the total and the difference.
        /// </summary>
        private bool TextIsValid()
        {
            if (this.txtFive_M == null || this.labFive_M == null || this.txtOne_M == null || this.labOne_M == null
                || this.txtFive_H == null || this.labFive_H == null || this.txtOne_H == null || this.labOne_H == null
                || this.txtFive_B == null || this.labFive_B == null || this.txtOne_B == null || this.labOne_B == null
                || this.txtFive_T == null || this.labFive_T == null || this.txtOne_T == null || this.labOne_T == null
                || this.labTotal == null || this.labMinus == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sums the eight formatted subtotal labels, which double.Parse reads with thousands
        /// separators allowed by default. For example, 150,000 + 20,000 gives 170,000; with
        /// expected cash 450,000 the difference is 280,000.
        /// </summary>
        public void CalcSumCash()
        {
            double num = (((double.Parse(this.labFive_M.Content.ToString()) + double.Parse(this.labOne_M.Content.ToString())) + (double.Parse(this.labFive_H.Content.ToString()) + double.Parse(this.labOne_H.Content.ToString()))) + (double.Parse(this.labFive_B.Content.ToString()) + double.Parse(this.labOne_B.Content.ToString()))) + (double.Parse(this.labFive_T.Content.ToString()) + double.Parse(this.labOne_T.Content.ToString()));
            this.labTotal.Content = this.SetComma(num.ToString());
            double num2 = double.Parse(this.lab_StartCash.Content.ToString()) - num;
            this.labMinus.Content = this.SetComma(num2.ToString());
        }

        /// <summary>
        /// The difference warning appears only when both the counted total and the difference are
        /// non-zero; otherwise a plain confirmation is asked. For example, with nothing counted
        /// (total 0) the plain prompt shows.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            double total = double.Parse(this.labTotal.Content.ToString());
            double minus = double.Parse(this.labMinus.Content.ToString());
            if (total != 0.0 && minus != 0.0)
            {
                if (MessageBox.Show("현시재와 차액이 있습니다. 그래도, 캐셔교대를 저장하시겠습니까?", "캐셔교대", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    return;
                }
            }
            else if (MessageBox.Show("정말 캐셔교대를 저장하시겠습니까?", "캐셔교대", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return;
            }
            // The print call runs after the save, so m_iWorkKey is already the new row's code. The
            // settlement prints when the setting equals "False", which is also its default;
            // setting DialogResult closes the dialog.
            if (this.SaveWorkShift())
            {
                MsgBox.ShowInformation("근무교대가 완료되었습니다.", "");
                if (GMod.GetUserConfig("PosChgCashierSetUpWindow", 1).GetValue("POS_정산서인쇄여부", false.ToString()) == false.ToString())
                {
                    PosReceiptPrint.PrintRcpt(this.m_iWorkKey, 3, base.Owner, 3, false, -1, 0, false, 0, null, -1);
                }
                base.DialogResult = true;
                return;
            }
            MessageBox.Show("근무교대시 오류가 발행하였습니다.");
        }

        /// <summary>
        /// The steps run in order, and the first one that fails stops the chain and returns false.
        /// </summary>
        private bool SaveWorkShift()
        {
            if (!this.SetWorkDataTable())
            {
                return false;
            }
            this.NewDataTableWork();
            if (!this.AssignDataWork())
            {
                return false;
            }
            if (!this.DbInsertWork())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Querying code = -1 gives a table with the workshift columns to hold the new row. Any
        /// earlier table is disposed before it is replaced.
        /// </summary>
        private bool SetWorkDataTable()
        {
            string sql = "select * from workshift where code = -1";
            if (this.m_dtTableWork != null)
            {
                this.m_dtTableWork.Dispose();
            }
            this.m_dtTableWork = GVar.Db.GetDataTable(sql, true, false);
            if (this.m_dtTableWork == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// AssignDataWork reads Rows[0], so after Clear the call to GetNewRow must leave the new
        /// row at that index.
        /// </summary>
        private void NewDataTableWork()
        {
            this.m_dtTableWork.Clear();
            this.m_dbWork.GetNewRow(this.m_dtTableWork);
        }

        /// <summary>
        /// Counts are stored as the raw input text, together with the current user and office.
        /// AcceptChanges is called before the insert.
        /// </summary>
        private bool AssignDataWork()
        {
            DataRow row = this.m_dtTableWork.Rows[0];
            TableBase.ChangedAssign(row, "qty50000", this.txtFive_M.Text);
            TableBase.ChangedAssign(row, "qty10000", this.txtOne_M.Text);
            TableBase.ChangedAssign(row, "qty5000", this.txtFive_H.Text);
            TableBase.ChangedAssign(row, "qty1000", this.txtOne_H.Text);
            TableBase.ChangedAssign(row, "qty500", this.txtFive_B.Text);
            TableBase.ChangedAssign(row, "qty100", this.txtOne_B.Text);
            TableBase.ChangedAssign(row, "qty50", this.txtFive_T.Text);
            TableBase.ChangedAssign(row, "qty10", this.txtOne_T.Text);
            TableBase.ChangedAssign(row, "regucode", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(row, "ocode", GVar.LoginUser.OfficeCode);
            row.AcceptChanges();
            return true;
        }

        /// <summary>
        /// After the insert, the row's code column becomes the key used for printing.
        /// </summary>
        private bool DbInsertWork()
        {
            if (!this.m_dbWork.InsertRow(this.m_dtTableWork.Rows[0], true))
            {
                return false;
            }
            this.m_iWorkKey = int.Parse(this.m_dtTableWork.Rows[0]["code"].ToString());
            return true;
        }

        /// <summary>
        /// Opens the shift management window under this window's owner, then closes this dialog
        /// with true whatever that window returned.
        /// </summary>
        private void btnCashierChange_Click(object sender, RoutedEventArgs e)
        {
            new PosBWorkShiftManageWindow { Owner = base.Owner }.ShowDialog();
            base.DialogResult = true;
        }

        /// <summary>
        /// Shows a brief message for 1000 ms only when the setup window returns true.
        /// </summary>
        private void btnCashierSetup_Click(object sender, RoutedEventArgs e)
        {
            bool? result = new PosChgCashierSetUpWindow { Owner = base.Owner }.ShowDialog();
            if (result.GetValueOrDefault())
            {
                FloatMsg.Show("자료가 저장되었습니다.", this, false, 1000);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            base.Close();
        }

        /// <summary>
        /// Groups the integer part with commas and keeps the fraction text as is. For example,
        /// "1234567.5" becomes "1,234,567.5" and "-1234" becomes "-1,234".
        /// </summary>
        private string SetComma(string argNum)
        {
            string result = string.Empty;
            if (argNum.Contains("."))
            {
                string[] parts = argNum.Split(new char[] { '.' });
                string intPart = string.Format("{0:#,0}", double.Parse(parts[0]));
                result = string.Format("{0}.{1}", intPart, parts[1]);
            }
            else
            {
                result = string.Format("{0:#,0}", double.Parse(argNum));
            }
            return result;
        }
    }
}
