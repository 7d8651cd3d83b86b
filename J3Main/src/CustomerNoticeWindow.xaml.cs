/*
 * Shows a read-only popup with one customer's details: name, memo, sixteen user-defined fields,
 * main and sub staff, eight further staff names and up to three contacts. The constructor stores
 * the customer code and loads user config under the window's type name. That config object is
 * shared by the common load and closing hooks. On load, labels get captions from config, then two
 * queries keyed on the quoted code fill controls looked up by name, and any control not found is
 * skipped.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using MjLib;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// CustomerNoticeWindow - 고객 유의사항 조회 팝업
    /// </summary>
    public partial class CustomerNoticeWindow : Window
    {
        /// <summary>
        /// Created once in the constructor and passed to both the load and closing hooks, so both
        /// work on the same config object.
        /// </summary>
        private IConfigManager m_cfgForm = null;

        private string m_custCode = "";

        public CustomerNoticeWindow(string _custCode)
        {
            InitializeComponent();

            m_custCode = _custCode;

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A false result closes the window at once, so no labels are set and no query runs.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            InitLabels();

            Refresh_Data();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                case Key.Escape:
                    // Marking both keys handled in the preview phase stops them from reaching the
                    // focused control or later handlers. Only the confirm button closes the window
                    // from here.
                    e.Handled = true;
                    break;
            }
        }

        #region 버튼 이벤트

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        #region 내부 함수

        private void InitLabels()
        {
            // Captions for lblUserDefine1 to 16 come from numbered config keys. For i = 3 with no
            // setting, the default "3항목" gives the caption "3항목:". A missing label is skipped.
            for (int i = 1; i <= 16; i++)
            {
                Label l = (Label)this.FindName("lblUserDefine" + i.ToString());

                if (l != null)
                {
                    string label = GVar.ConfigDB.GetValue(
                        "거래처추가항목명칭_" + i.ToString(), i.ToString() + "항목");

                    l.Content = label + ":";
                }
            }

            // Same pattern for lblWlCharge1 to 8. For i = 5 with no setting, the caption is
            // "담당자5:".
            for (int i = 1; i <= 8; i++)
            {
                Label l = (Label)this.FindName("lblWlCharge" + i.ToString());

                if (l != null)
                {
                    string label = GVar.ConfigDB.GetValue(
                        "거래처담당자명칭_" + i.ToString(), "담당자" + i.ToString());

                    l.Content = label + ":";
                }
            }
        }

        private static string SqlQuote(string value)
        {
            // Wraps the value in single quotes, doubling each backslash and each single quote, and
            // turns null into ''. For example, O'Ne\x becomes 'O''Ne\\x'.
            return "'" + (value ?? "").Replace("\\", "\\\\").Replace("'", "''") + "'";
        }

        private void Refresh_Data()
        {
            // With a null or empty code no query runs, and every field keeps the content it was
            // created with.
            if (string.IsNullOrEmpty(m_custCode))
                return;

            Refresh_CustomerInfo();
            Refresh_ContactInfo();
        }

        private void Refresh_CustomerInfo()
        {
            string q = "SELECT c.comp_name AS cust_name, c.memo";
            q += ", c.user_define1, c.user_define2, c.user_define3, c.user_define4";
            q += ", c.user_define5, c.user_define6, c.user_define7, c.user_define8";
            q += ", c.user_define9, c.user_define10, c.user_define11, c.user_define12";
            q += ", c.user_define13, c.user_define14, c.user_define15, c.user_define16";
            q += ", ec.name AS charge_name";
            q += ", e2.name AS charge_name2";
            q += ", wc1.name AS wlcharge_name1, wc2.name AS wlcharge_name2";
            q += ", wc3.name AS wlcharge_name3, wc4.name AS wlcharge_name4";
            q += ", wc5.name AS wlcharge_name5, wc6.name AS wlcharge_name6";
            q += ", wc7.name AS wlcharge_name7, wc8.name AS wlcharge_name8";
            q += " FROM customers c";
            q += " LEFT JOIN employees AS ec ON c.charge_code  = ec.code";
            q += " LEFT JOIN employees AS e2 ON c.charge_code2 = e2.code";
            q += " LEFT JOIN employees AS wc1 ON c.wlcharge_code1 = wc1.code";
            q += " LEFT JOIN employees AS wc2 ON c.wlcharge_code2 = wc2.code";
            q += " LEFT JOIN employees AS wc3 ON c.wlcharge_code3 = wc3.code";
            q += " LEFT JOIN employees AS wc4 ON c.wlcharge_code4 = wc4.code";
            q += " LEFT JOIN employees AS wc5 ON c.wlcharge_code5 = wc5.code";
            q += " LEFT JOIN employees AS wc6 ON c.wlcharge_code6 = wc6.code";
            q += " LEFT JOIN employees AS wc7 ON c.wlcharge_code7 = wc7.code";
            q += " LEFT JOIN employees AS wc8 ON c.wlcharge_code8 = wc8.code";
            q += " WHERE c.code = " + SqlQuote(m_custCode);

            DataRow dr = GVar.Db.GetDataRow(q);
            // No row leaves every field empty. Each employee join is LEFT, so a staff code that
            // matches no employee leaves only that name empty.
            if (dr == null) return;

            lblCustomerName.Content = dr["cust_name"].ToString();
            txtMemo.Text = dr["memo"].ToString();

            // Box i reads column user_define{i}, so the suffixes must match the aliases selected
            // above.
            for (int i = 1; i <= 16; i++)
            {
                MjTextBox t = (MjTextBox)this.FindName("txtUserDefine" + i.ToString());
                if (t != null)
                    t.Text = dr["user_define" + i.ToString()].ToString();
            }

            txtMainChargeName.Text = dr["charge_name"].ToString();
            txtSubChargeName.Text = dr["charge_name2"].ToString();

            // Box i reads the alias wlcharge_name{i}, which comes from join wc{i}. Names and
            // aliases must stay in step.
            for (int i = 1; i <= 8; i++)
            {
                MjTextBox t = (MjTextBox)this.FindName("txtWlCharge" + i.ToString());
                if (t != null)
                    t.Text = dr["wlcharge_name" + i.ToString()].ToString();
            }

            // All values are already copied to controls as strings, so the row's table can be
            // released.
            dr.Table.Dispose();
        }

        private void Refresh_ContactInfo()
        {
            string q = "SELECT name, hpno FROM customer_contact";
            q += " WHERE ccode = " + SqlQuote(m_custCode);
            // Sorting by seq and limiting to 3 picks the first three contacts. With fewer rows,
            // the remaining boxes are left as they were.
            q += " ORDER BY seq";
            q += " LIMIT 3";

            DataTable dt = GVar.Db.GetDataTable(q, true, false);
            if (dt == null) return;

            string[] nameCtrls = { "txtContact1Name", "txtContact2Name", "txtContact3Name" };
            string[] hpnoCtrls = { "txtContact1Hpno", "txtContact2Hpno", "txtContact3Hpno" };

            // The extra bound of 3 keeps i within the two three-entry name arrays, even if more
            // rows came back.
            for (int i = 0; i < dt.Rows.Count && i < 3; i++)
            {
                MjTextBox nameCtrl = (MjTextBox)this.FindName(nameCtrls[i]);
                MjTextBox hpnoCtrl = (MjTextBox)this.FindName(hpnoCtrls[i]);

                if (nameCtrl != null)
                    nameCtrl.Text = dt.Rows[i]["name"].ToString();

                if (hpnoCtrl != null)
                    hpnoCtrl.Text = dt.Rows[i]["hpno"].ToString();
            }

            // Released after every value has been copied into the text boxes.
            dt.Dispose();
        }

        #endregion
    }
}
