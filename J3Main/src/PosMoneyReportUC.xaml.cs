/*
 * Builds a cash-movement grid for a chosen office and date range by merging two kinds of rows. One
 * kind is cash entries from posmoney. The other is shift-change counts from workshift, where the
 * total is the sum of each denomination's quantity times its face value. Loading checks the common
 * form setup and fills the office and type combos, and closing saves the form config and the grid
 * layout. A query, from the button or F5, builds the UNION SQL and loads it into m_dtTable.
 * SetWorkshiftMoneyHistory then walks the rows in date/time order to add expected amounts and
 * differences before the table is bound.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using MjLib;
using MjLib.DB;

using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// Interaction logic for PosMoneyReportUC.xaml
    /// </summary>
    public partial class PosMoneyReportUC : MdiChildCommon
    {
        /// <summary>
        /// Form config is looked up by this class's name and is used by the common load and close
        /// handlers.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout config, keyed by the form config's ID and passed to the grid styling in
        /// InitSpread.
        /// </summary>
        IConfigManager m_cfgGrid;

        /// <summary>
        /// Holds the last query result bound to the grid; the previous table is disposed before
        /// each reload.
        /// </summary>
        DataTable m_dtTable = null;

        public PosMoneyReportUC()
        {
            InitializeComponent();
            
            // The form config must be fetched first because the grid config is keyed by its ID.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common setup or the control setup fails, the window closes before anything
            // can be queried.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            if (!InitControls())
            {
                Close();
                return;
            }

        }

        private bool InitControls()
        {
            InitSpread();

            return true;
        }

        private bool InitSpread()
        {
            dataGrid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None, true);

            // The AddonOfficesDirector flag only changes the second argument (1 or 0) passed to
            // the office list query; both paths add an ALL item on top and preselect the login
            // user's office.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }

            // Transaction-type choices are keyed 0 to 3; key 3 matches the literal type the query
            // gives every workshift row.
            List<KeyValuePair<Int64, string>> list_check_box = new List<KeyValuePair<Int64, string>>();
            list_check_box.Add(new KeyValuePair<Int64, String>(0, Properties.Resources.Str14067));
            list_check_box.Add(new KeyValuePair<Int64, String>(1, Properties.Resources.Str14068));
            list_check_box.Add(new KeyValuePair<Int64, String>(2, Properties.Resources.Str14069));
            list_check_box.Add(new KeyValuePair<Int64, String>(3, Properties.Resources.Str14070));
            cmb_transaction_type.ItemsSource = list_check_box;

            //숫자 포맷 설정.
            dataGrid.SetColumnTypeNumber("money_history_sum", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            // All four amount columns use the configured price decimal count.
            dataGrid.SetColumnTypeNumber("transaction_history_sum", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid.SetColumnTypeNumber("diff_amt", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid.SetColumnTypeNumber("pre_ths_diff_amt", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            
            return true;
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            // The grid layout is saved on close so column settings persist per user.
            dataGrid.MjSaveLayout();
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // View/use authority is checked once the window has rendered, and the window closes
            // without it.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Function keys act only with no modifier held, and they click the buttons so the
                // same handlers run, including the print authority check.
                case Key.F5: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnQuery); } break;
                case Key.F7: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnPrint); } break;
                case Key.F8: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnExcel); } break;

                default: break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing requires the (GV)PrintYn authority; without it a message is shown and
            // nothing is printed.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent dgPrintC = new MjDataGridPrintContent();
            dgPrintC.Header.Title = this.Title;

            // The print header shows the selected office's text on the left and the queried date
            // range in the centre.
            dgPrintC.Header.LeftText = cmbOffice.Text;

            string sCenterText = string.Empty;
            sCenterText = Properties.Resources.Str00374 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString();
            dgPrintC.Header.CenterText = sCenterText;

            dgPrintC.IsLandscape = true;
            dataGrid.PrintDialog(dgPrintC);

        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        //쿼리 전 가져오기.
        private void RefreshSheet()
        {
        
            // The selected office code is the query filter: GetSqlSelectString adds an office
            // condition only when it is above zero.
            int iOfficeCode = (int)cmbOffice.SelectedValue;
        
            // The grid is detached first so it does not stay bound to the table that is about to
            // be disposed.
            dataGrid.ItemsSource = null;
            try
            {
                string sSql = GetSqlSelectString(iOfficeCode);

                if (m_dtTable != null)
                {
                    m_dtTable.Dispose();
                }
                // Computed columns are filled in before the table is bound, so the grid shows only
                // final values.
                m_dtTable = GVar.Db.GetDataTable(sSql);
                                
                //점포 현금이력 조회 및, 근무교대 금액을 설정.
                SetWorkshiftMoneyHistory(m_dtTable);
                
                dataGrid.ItemsSource = m_dtTable;
            }
            catch (Exception ex)
            {
                // Query or calculation errors are reported only when they carry a non-empty
                // message.
                if (!string.IsNullOrEmpty(ex.Message))
                    MsgBox.ShowInformation(ex.Message);
            }

        }

        //쿼리작성.
        private string GetSqlSelectString(int _iOcode)
        {
            // Both SELECTs return the same columns in the same order, because UNION ALL pairs
            // columns by position. posmoney rows put their amount in money_history_sum and leave
            // the other sums at zero. Workshift rows get type 3 and a denomination total; their
            // money columns are filled later in code.
            StringBuilder strSql = new StringBuilder();

            strSql.Append("(");
            strSql.Append("SELECT pm.code, pm.ocode, pm.regucode, pm.itype AS transaction_type");
            strSql.Append(" , CONCAT(e.name, '(', e.login_id, ')') AS reguname");
            strSql.Append(" , date_format(pm.data_created, '%Y-%m-%d') AS dealdate, date_format(pm.data_created, '%H:%i:%s') AS dealtime");
            strSql.Append(" , CONCAT('"); strSql.Append(Properties.Resources.Str09103); strSql.Append("', ' ', FORMAT(pm.amount, 0)) AS money_history");
            strSql.Append(" , '' AS transaction_history");
            strSql.Append(" , pm.amount AS money_history_sum");
            strSql.Append(" , 0 AS transaction_history_sum");
            strSql.Append(" , 0 AS diff_amt");
            strSql.Append(" , 0 AS pre_ths_diff_amt");
            strSql.Append(" FROM");
            strSql.Append(" posmoney AS pm");
            strSql.Append(" INNER JOIN employees AS e ON pm.regucode = e.code");
            // BETWEEN covers whole days, from 00:00:00 on the start date to 23:59:59 on the end
            // date; a one-day range therefore includes every entry created on that day.
            strSql.Append(" WHERE pm.data_created BETWEEN ");
            strSql.Append("'");
            strSql.Append(dtpDate.SelectedDate1.ToString("yyyy-MM-dd 00:00:00"));
            strSql.Append("' AND '");
            strSql.Append(dtpDate.SelectedDate2.ToString("yyyy-MM-dd 23:59:59"));
            strSql.Append("'");
            // An office code of zero or less leaves the office unfiltered.
            if (_iOcode > 0)
            {
                strSql.Append(" AND pm.ocode = ");
                strSql.Append(_iOcode);
            }
            strSql.Append(")");
            strSql.Append("UNION ALL");
            strSql.Append("(");
            // The literal type 3 is how SetWorkshiftMoneyHistory recognises workshift rows.
            strSql.Append("SELECT w.code, w.ocode, w.regucode, 3 AS transaction_type");
            strSql.Append(" , CONCAT(e.name, '(', e.login_id, ')') AS reguname");
            strSql.Append(" , date_format(w.data_created, '%Y-%m-%d') AS dealdate, date_format(w.data_created, '%H:%i:%s') AS dealtime");
            strSql.Append(" , '' AS money_history");
            strSql.Append(" , CONCAT('");
            strSql.Append(Properties.Resources.Str02693);
            strSql.Append("', ' ', w.qty50000, ' / ', '");
            strSql.Append(Properties.Resources.Str02695);
            strSql.Append("', ' ', w.qty10000, ' / ', '");
            strSql.Append(Properties.Resources.Str02696);
            strSql.Append("', ' ', w.qty5000, ' / ', '");
            strSql.Append(Properties.Resources.Str02697);
            strSql.Append("', ' ', w.qty1000, ' / ', '");
            strSql.Append(Properties.Resources.Str02698);
            strSql.Append("', ' ', w.qty500, ' / ', '");
            strSql.Append(Properties.Resources.Str02699);
            strSql.Append("', ' ', w.qty100, ' / ', '");
            strSql.Append(Properties.Resources.Str02700);
            strSql.Append("', ' ', w.qty50, ' / ', '");
            strSql.Append(Properties.Resources.Str02701);
            strSql.Append("', ' ', w.qty10");
            strSql.Append(") AS transaction_history");
            strSql.Append(" , 0 AS money_history_sum");
            // Example: qty50000=2, qty10000=3 and qty1000=5, with the rest zero, gives
            // 100000+30000+5000 = 135000.
            strSql.Append(" , (w.qty50000 * 50000) + (w.qty10000 * 10000) + (w.qty5000 * 5000) + (w.qty1000 * 1000) + (w.qty500 * 500) + (w.qty100 * 100) + (w.qty50 * 50) + (w.qty10 * 10)  AS transaction_history_sum");
            strSql.Append(" , 0 AS diff_amt");
            strSql.Append(" , 0 AS pre_ths_diff_amt");
            strSql.Append(" FROM");
            strSql.Append(" workshift AS w");
            strSql.Append(" INNER JOIN employees AS e ON w.regucode = e.code");
            strSql.Append(" WHERE w.data_created BETWEEN ");
            strSql.Append("'");
            strSql.Append(dtpDate.SelectedDate1.ToString("yyyy-MM-dd 00:00:00"));
            strSql.Append("' AND '");
            strSql.Append(dtpDate.SelectedDate2.ToString("yyyy-MM-dd 23:59:59"));
            strSql.Append("'");
            if (_iOcode > 0)
            {
                strSql.Append(" AND w.ocode = ");
                strSql.Append(_iOcode);
            }
            strSql.Append(")");

            // The date and time are zero-padded strings, so sorting them as text is chronological.
            // SetWorkshiftMoneyHistory relies on this order to compare each row with the one
            // before it.
            strSql.Append(" ORDER BY dealdate, dealtime");
            return strSql.ToString();

        }

        /// <summary>
        /// Runs through every row in the query's order with a progress dialog. For each workshift
        /// row, it looks up the previous shift of the same employee and office and fills in the
        /// expected amount and the difference. For every row after the first, it also records how
        /// its amount differs from the previous row's amount.
        /// </summary>
        private void SetWorkshiftMoneyHistory(DataTable _dtData)
        {
            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(Window.GetWindow(this), Properties.Resources.Str04287, _dtData.Rows.Count);

            for (int i = 0; i < _dtData.Rows.Count; i++)
            {
                DataRow currentRow = _dtData.Rows[i];

                dlg.Increase();

                if (currentRow["transaction_type"].ToString() == "3")
                {
                    int _icode = GMod.ConvertToInt(currentRow["code"]);
                    int _iRegcode = GMod.ConvertToInt(currentRow["regucode"]);
                    int _iOcode = GMod.ConvertToInt(currentRow["ocode"]);

                    int _iBackCode = -1;
                

                    // Finds the largest workshift code below this one for the same employee and
                    // office; ifnull turns the empty MAX into -1 when there is no earlier shift.
                    string _strSql = " select ifnull(max(code),-1) as backcode from workshift as a ";
                    _strSql = _strSql + " where   ";
                    _strSql = _strSql + " a.regucode = " + _iRegcode;
                    _strSql = _strSql + " and a.ocode = " + _iOcode;
                    _strSql = _strSql + " and a.code < " + _icode;

                    _iBackCode = int.Parse(GVar.Db.ExecuteScalar(_strSql).ToString());

                    double _dSalesAmt = 0;
                    double _dReceiveAmt = 0;

                    // With no earlier shift, both amounts stay 0, so money_history_sum is 0 and
                    // diff_amt equals the counted total.
                    if (_iBackCode != -1)
                    {
                        //추가시제성금액 계산.
                        _strSql = " select amount from posmoney ";
                        _strSql += " where ";
                        _strSql += " itype = " + "0";                        
                        _strSql = _strSql + " and pos_close_key = " + _iBackCode;

                        // Only the first matching itype 0 posmoney row tied to the previous shift
                        // is used.
                        DataTable dt = GVar.Db.GetDataTable(_strSql);
                        if (dt.Rows.Count > 0)
                        {
                            _dSalesAmt = Double.Parse(dt.Rows[0]["amount"].ToString());
                        }

                        dt = null;                        
                        //현금 매출 계산.
                        _strSql = " select ifnull(sum(amount),0) as cashamount from receive ";
                        // receive rows with dealtype 0 tied to the previous shift are summed;
                        // ifnull yields 0 when none match.
                        _strSql += " where ";
                        _strSql += " dealtype = " + "0";
                        //현금 + 카드 (매출입력만)
                        _strSql = _strSql + " and input_type in (" + "10" + "," + "11" + ")";
                        _strSql = _strSql + " and pos_close_key = " + _iBackCode;

                        dt = GVar.Db.GetDataTable(_strSql);

                        if (dt.Rows.Count > 0)
                        {
                            _dReceiveAmt = Double.Parse(dt.Rows[0]["cashamount"].ToString());
                        }
                    }

                    //workshift의 money_history 값을 설정한다.
                    StringBuilder spMH = new StringBuilder();

                    spMH.Append(Properties.Resources.Str09103);
                    spMH.Append(" ");
                    // Positive amounts get group separators (1234567 becomes 1,234,567). Zero and
                    // negative values are appended as plain numbers, since the #,### format would
                    // render zero as an empty string.
                    if (_dSalesAmt > 0)
                    {
                        spMH.Append(string.Format("{0:#,###}", _dSalesAmt));
                    }
                    else
                    {
                        spMH.Append(_dSalesAmt);
                    }

                    spMH.Append(", ");
                    spMH.Append(Properties.Resources.Str09104);
                    spMH.Append(" ");
                    if (_dReceiveAmt > 0)
                    {
                        spMH.Append(string.Format("{0:#,###}", _dReceiveAmt));
                    }
                    else
                    {
                        spMH.Append(_dReceiveAmt);
                    }

                    currentRow["money_history"] = spMH.ToString();
                    // Expected money is the two amounts added together. Example: a counted 135000
                    // against 100000 + 30000 gives a diff_amt of 5000.
                    currentRow["money_history_sum"] = _dSalesAmt + _dReceiveAmt;

                    currentRow["diff_amt"] = GMod.ConvertToDouble(currentRow["transaction_history_sum"]) - GMod.ConvertToDouble(currentRow["money_history_sum"]);
                } //3

                //내기금 차이 구하기.
                if (i > 0)
                {
                    // Compares with the row just above in sorted order, whatever its type.
                    // Workshift rows contribute their counted total and other rows contribute
                    // money_history_sum. Example: a previous cash entry of 50000 followed by a
                    // shift count of 135000 gives 85000. The first row keeps the 0 from the SQL.
                    DataRow preRow = _dtData.Rows[i - 1];

                    string sPreColName;
                    //이전 Row의 금액을 가져온다.
                    if (preRow["transaction_type"].ToString() == "3")
                    {
                        sPreColName = "transaction_history_sum";
                    }
                    else
                    {
                        sPreColName = "money_history_sum";
                    }

                    string sColName;
                    //현재 Row의 금액을 가져온다.
                    if (currentRow["transaction_type"].ToString() == "3")
                    {
                        sColName = "transaction_history_sum";
                    }
                    else
                    {
                        sColName = "money_history_sum";
                    }

                    currentRow["pre_ths_diff_amt"] = GMod.ConvertToDouble(currentRow[sColName]) - GMod.ConvertToDouble(preRow[sPreColName]);
                }

                // Marks the row's edits as accepted so the computed values do not show as pending
                // changes.
                currentRow.AcceptChanges();

            }

            dlg.Close();
            


        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing here triggers the same closing handler that saves config and layout.
            Close();
        }

    }
}
