/*
 * Shows and saves a memo for one customer in one of two modes. In the plain mode, memo, an
 * optional memo2 and remarks are read from the customer's row in customers and written back to it,
 * and a change log is written for each edited field. In the consult mode, the memo is a consult
 * row keyed by customer and date. The date picker chooses which row is loaded, Save inserts or
 * updates that row, and a grid lists the customer's consult rows within a date period. The fields
 * m_iccode, m_scname and m_icode carry the current customer and consult row between the find box,
 * the date handler, Save and the grid refresh. The constructor loads m_cfgForm, which
 * Window_Loaded then relies on.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjLib.DB;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Properties;
using J3Main.Modules;
using System.Windows.Controls.Primitives;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using DevExpress.Mvvm;
using DevExpress.Xpf.Editors;

namespace J3Main
{
    /// <summary>
    /// CustomerMemoWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomerMemoWindow : Window
    {
        /// <summary>
        /// Per-user settings for this window type; they are passed to the shared load and close
        /// helpers and hold the always-on-top flag.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Ends as the remarks text of the calling window's type from code_dictionary and is passed
        /// as the source name of customer change logs.
        /// </summary>
        private string m_sWindowName;
        /// <summary>
        /// Code of the consult row for the current customer and date; 0 means there is none yet, so
        /// Save inserts a row instead of updating one.
        /// </summary>
        private int m_icode = 0;
        /// <summary>
        /// Customer code used by the consult mode, as the new row's ccode and as the grid filter.
        /// </summary>
        private int m_iccode = 0;
        private IConfigManager m_cfgGrid = null;
        private DataTable m_dtTable_consult = null;
        /// <summary>
        /// Customer name kept with m_iccode so that a date change can reload the same customer.
        /// </summary>
        private string m_scname = string.Empty;

        //－－－－－－－－－－－－－－－－－－－－－－－－－　생성자
        public CustomerMemoWindow(int ccode, string cname)
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(GetType().Name);

            // The date panel is shown only for the three listed database users; for other users it
            // keeps its XAML visibility.
            if (GVar.Db.DbUser == "customer_a" || GVar.Db.DbUser == "customer_b" || GVar.Db.DbUser == "customer_c")
                dpDate.Visibility = Visibility.Visible;

            if (GVar.Db.DbUser == "customer_a" || GVar.Db.DbUser == "customer_b" || GVar.Db.DbUser == "customer_c")
            {
                m_iccode = ccode;
                m_scname = cname;

                // While Tag is "R", dtpDate_EditValueChanged returns at once, so setting today's
                // date runs no query before a customer is chosen. Clearing Tag afterwards lets
                // later date changes reload the memo.
                dtpDate.Tag = "R";
                dtpDate.ToDay();
                dtpDate.Tag = null;
                // The grid period runs from one year before the end date up to the end date.
                termDate.SelectedDate1 = termDate.SelectedDate2.AddYears(-1);

                // A positive code loads that customer's consult memo for today and moves focus to
                // the memo; otherwise focus goes to the find box so the user can pick a customer.
                if (ccode > 0)
                {
                    fbCustomers.SetTextCode(ccode, cname);
                    ChangeCustomer_DCS(ccode, cname);
                    txtMemo.Focus();
                }
                else
                {
                    fbCustomers.Focus();
                }

                // The grid layout is keyed by this form's config ID and styled as view-only.
                m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
                dataGrid_consult.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            }
            else
            {
                // code, cname가 입력됐으면 코드에 바로 표시하고 거래처 코드정보 가져오기
                if (ccode > 0)
                {
                    fbCustomers.SetTextCode(ccode, cname);
                    ChangeCustomer(ccode, cname);
                    txtMemo.Focus();
                }
                else
                {
                    fbCustomers.Focus();
                }
            }


            // Walks the stack outward from the constructor and stops at the first frame whose
            // declaring type is not this window, so the name ends as the caller's type. If every
            // frame belongs to this class, the last frame's type is kept.
            StackTrace trace = new StackTrace();
            for (int nn = 0; nn < trace.FrameCount; nn++)
            {
                m_sWindowName = trace.GetFrame(nn).GetMethod().DeclaringType.Name;
                if (!m_sWindowName.Equals(GetType().Name))
                    break;
            }

            string sql = String.Empty;
            // IFNULL falls back to the type name itself when remarks is NULL.
            sql = "SELECT IFNULL(remarks, '" + m_sWindowName + "') FROM code_dictionary WHERE name = '" + m_sWindowName + "'";
            m_sWindowName = GVar.Db.ExecuteScalar(sql, false);
        }

        /// <summary>
        /// Fills the editors from customers. Code 0 clears the find box and returns with only the
        /// memo emptied. When no row is found, memo stays empty while memo2 and remarks keep their
        /// previous text.
        /// </summary>
        public void ChangeCustomer(int ccode, string cname)
        {
            string sql = string.Empty;
            DataRow dr = null;
            txtMemo.Text = "";

            if (ccode == 0)
            {
                fbCustomers.ClearTextAndCode();
                fbCustomers.Focus();
                return;
            }

            fbCustomers.SetTextCode(ccode, cname);

            sql = "SELECT memo";
            // memo2 is selected only when the add-on is on, and it is read below under the same
            // flag, so the two checks must change together.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                sql += " ,memo2";
            }
            sql += ", remarks";
            sql += " FROM customers";
            sql = sql + " WHERE code = " + ccode;
            dr = GVar.Db.GetDataRow(sql);

            if (dr != null)
            {
                txtMemo.Text = dr["memo"].ToString();

                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    txtMemo2.Text = dr["memo2"].ToString();
                }

                txtRemarks.Text = dr["remarks"].ToString();
            }
        }

        /// <summary>
        /// Loads the consult memo for the customer on dtpDate's date, together with remarks and
        /// memo2 from customers. The inner join returns no row when no consult row exists for that
        /// date. In that case the memo stays empty and m_icode stays 0, so the next Save inserts a
        /// new row.
        /// </summary>
        public void ChangeCustomer_DCS(int ccode, string cname)
        {
            string sql = string.Empty;
            DataRow dr = null;
            m_icode = 0;
            txtMemo.Text = "";

            if (ccode == 0)
            {
                fbCustomers.ClearTextAndCode();
                fbCustomers.Focus();
                return;
            }

            fbCustomers.SetTextCode(ccode, cname);
            // Remembered so that date changes, Save and the grid refresh act on this customer.
            m_iccode = ccode;
            m_scname = cname;

            sql = "SELECT c.memo";
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                sql += " ,c.memo2";
            }
            sql += ", c.remarks";
            sql += ", cs.code, cs.condate, cs.conmemo";
            sql += " FROM customers as c";
            sql += " INNER JOIN consult AS cs ON c.code=cs.ccode";
            sql = sql + " WHERE c.code = " + ccode;
            // condate is compared with the picker's DateText as text, so both must use the same
            // date format.
            sql += string.Format(" AND cs.condate='{0}'", dtpDate.DateText);
            dr = GVar.Db.GetDataRow(sql);

            if (dr != null)
            {
                // A non-zero code makes Save update this row instead of inserting one.
                m_icode = GMod.ConvertToInt(dr["code"].ToString());
                txtMemo.Text = dr["conmemo"].ToString();

                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    txtMemo2.Text = dr["memo2"].ToString();
                }

                txtRemarks.Text = dr["remarks"].ToString();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load helper rejects the window, it closes before any layout changes
            // are made.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                dck_Memo2.Visibility = Visibility.Visible;
                GridLengthConverter converter = new GridLengthConverter();
                // Star sizing gives the revealed row a proportional share of the free height.
                row_Memo2.Height = (GridLength)converter.ConvertFromString("1*");
            }

            if (GVar.ConfigDB.AddonCID_DCS)
            {
                // Grows the window to at least 690 while keeping its bottom edge in place. For
                // example, a Height of 600 moves Top up by 90 and sets Height to 690.
                if (Height <= 690)
                {
                    Top -= (690 - Height);
                    Height = 690;
                }

                dck_Consult.Visibility = Visibility.Visible;
                GridLengthConverter converter = new GridLengthConverter();
                row_Consult.Height = (GridLength)converter.ConvertFromString("1*");
            }

            // Defaults to "False" when no value is stored; bool.Parse accepts only true or false
            // text, which chkAlwaysAbove_Click writes.
            this.chkAlwaysAbove.IsChecked = bool.Parse(m_cfgForm.GetValue("거래처별_메모_항상위", false.ToString()));

            this.Topmost = this.chkAlwaysAbove.IsChecked == true;

            if (GVar.Db.DbUser == "customer_a" || GVar.Db.DbUser == "customer_b" || GVar.Db.DbUser == "customer_c")
                RefreshSheet_consult();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Needs a customer code above 0 in the find box. The consult branch saves only the memo
        /// text as a consult row. The other branch updates memo, memo2 and remarks in customers and
        /// then logs the changes.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            int nCode = fbCustomers.GetCodeToInt();

            if (nCode <= 0)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str05104, GMod.GetApplicationProductName());
                return;
            }
            if(GVar.ConfigDB.AddonCID_DCS || (GVar.ConfigDB.AddonCID_Centrex && (GVar.Db.DbUser =="customer_a" || GVar.Db.DbUser == "customer_c")))
            {
                ConsultTable consultTable = new ConsultTable(GVar.Db);
                // When m_icode is 0, this table serves to build a row with the consult columns.
                DataTable dtConsult = consultTable.GetDataTable(m_icode.ToString());
                DataRow newRow;
                
                if(m_icode <= 0)
                {
                    newRow = dtConsult.NewRow();
                    newRow["ccode"] = m_iccode;
                    newRow["condate"] = dtpDate.DateText;
                    newRow["conmemo"] = txtMemo.Text;
                    newRow["data_creator"] = GVar.LoginUser.UserCode;
                    newRow["data_updater"] = GVar.LoginUser.UserCode;

                    dtConsult.Rows.Add(newRow);

                    if (consultTable.InsertRow(newRow, false) == true)
                    {
                        FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
                        // Reads back the new row's code by customer and date, so a second Save on
                        // the same date updates the row instead of inserting another.
                        m_icode = consultTable.GetCode(m_iccode, dtpDate.DateText, GVar.Db);
                        RefreshSheet_consult();
                    }
                    else
                    {
                        FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this, false, 1000);
                    }
                }
                else
                {
                    // For an existing row only conmemo changes; remarks and memo2 are not saved in
                    // this branch.
                    newRow = dtConsult.Rows[0];
                    newRow["conmemo"] = txtMemo.Text;

                    if (consultTable.UpdateRow(newRow, false) == true)
                    {
                        FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
                        RefreshSheet_consult();
                    }
                    else
                    {
                        FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this, false, 1000);
                    }
                }
            }
            else
            {
                DataRow dr = null;
                string sql = string.Empty;
                string memo = string.Empty;
                string memo2 = string.Empty;
                string remarks = string.Empty;

                // Backslashes are doubled before quotes are escaped, so the backslash added before
                // a quote is not doubled again. For example, a'b\ becomes a\'b\\ inside the
                // single-quoted literal.
                memo = txtMemo.Text.Trim().Replace(@"\", @"\\").Replace("'", @"\'");
                memo2 = txtMemo2.Text.Trim().Replace(@"\", @"\\").Replace("'", @"\'");
                remarks = txtRemarks.Text.Trim().Replace(@"\", @"\\").Replace("'", @"\'");

                // The old values are read before the update so the log below can compare against
                // them.
                sql = "SELECT memo, remarks FROM customers WHERE code=" + fbCustomers.GetCodeToInt();
                dr = GVar.Db.GetDataRow(sql);

                sql = "UPDATE customers";
                sql = sql + " SET `memo` = '" + memo + "'";

                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    sql = sql + " ,`memo2` = '" + memo2 + "'";
                }
                sql = sql + ", `remarks` = '" + remarks + "'";
                sql = sql + " WHERE code = " + fbCustomers.GetCodeToInt();

                // Success means at least one row was affected.
                if (GVar.Db.ExecuteNonQuery(sql) > 0)
                {
                    FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
                }
                else
                {
                    FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this, false, 1000);
                }
            
                //Log를 쌓는다..
                try
                {
                    // A log row is written only for a field whose stored value differs from the
                    // trimmed new text. If the old row was not found, dr is null and the resulting
                    // exception ends in the log failure message.
                    if (!dr["memo"].ToString().Equals(txtMemo.Text.Trim()))
                    {
                        CustomersTable.WriteUpdatedLogRow("memo"
                                                          , dr["memo"].ToString()
                                                          , txtMemo.Text.Trim()
                                                          , fbCustomers.Code
                                                          , m_sWindowName);
                    }
                    if (!dr["remarks"].ToString().Equals(txtRemarks.Text.Trim()))
                    {
                        CustomersTable.WriteUpdatedLogRow("memo"
                                                          , dr["remarks"].ToString()
                                                          , txtRemarks.Text.Trim()
                                                          , fbCustomers.Code
                                                          , m_sWindowName);
                    }
                }
                catch (Exception)
                {
                    MsgBox.ShowInformation("거래처 수정로그 작성에 실패하였습니다.", "");
                }
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys saves as the button does; marking it handled keeps the
            // focused control from also processing the key.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            if (succ)
            {
                // Picks the load mode with the same condition that btnSave_Click uses to choose
                // its branch.
                if (GVar.ConfigDB.AddonCID_DCS || (GVar.ConfigDB.AddonCID_Centrex && (GVar.Db.DbUser == "customer_a" || GVar.Db.DbUser == "customer_c")))
                {
                    this.ChangeCustomer_DCS(this.fbCustomers.GetCodeToInt(), this.fbCustomers.Text);
                }
                else
                {
                    this.ChangeCustomer(this.fbCustomers.GetCodeToInt(), this.fbCustomers.Text);
                }
            }
        }

        private void dtpDate_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Skips changes made while Tag is set, such as the constructor's initial date; any
            // other change reloads the remembered customer for the new date.
            if (dtpDate.Tag != null) return;

            ChangeCustomer_DCS(m_iccode, m_scname);
        }



        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet_consult();
        }

        /// <summary>
        /// Rebinds the grid to the consult rows of m_iccode whose dates fall within termDate's two
        /// dates, newest first.
        /// </summary>
        private void RefreshSheet_consult()
        {
            string sql = string.Empty;
            sql = " SELECT CODE, ccode, condate, conmemo";
            sql += " FROM consult";
            sql += string.Format(" WHERE ccode={0}", m_iccode);
            sql += string.Format(" AND condate BETWEEN '{0}' AND '{1}'", termDate.Text1, termDate.Text2);
            sql += " ORDER BY condate DESC";

            m_dtTable_consult = GVar.Db.GetDataTable(sql, true, false);
            dataGrid_consult.ItemsSource = m_dtTable_consult;
        }

        private void chkAlwaysAbove_Click(object sender, RoutedEventArgs e)
        {
            this.Topmost = this.chkAlwaysAbove.IsChecked == true;
            // Applies the choice at once and stores it as "True" or "False" for Window_Loaded to
            // read back.
            m_cfgForm.SetValue("거래처별_메모_항상위", this.chkAlwaysAbove.IsChecked.ToString());
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            new CustomerMemoOptionsWindow(m_cfgForm) { Owner = this }.ShowDialog();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string cname = fbCustomers.Text;
            string memo = txtMemo.Text;

            try
            {
                // An empty customer name is reported through the same catch that reports print
                // failures.
                if (string.IsNullOrEmpty(cname))
                    throw new Exception(Properties.Resources.Str04433);

                var mp = new CustomerMemoPrint();
                mp.Print(this, cname, memo);
            }
            catch (Exception err)
            {
                MsgBox.ShowInformation(err.Message);
            }
        }

        private void dataview_consult_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            var drv = (DataRowView)((TableView)e.Source).FocusedRow;
            DataRow row = drv.Row;

            // The row's date becomes the picker's date, which is the date ChangeCustomer_DCS loads
            // the consult memo for.
            dtpDate.SelectedDate = Convert.ToDateTime(row["condate"]);
        }
    }
}
