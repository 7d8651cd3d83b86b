/*
 * Shows and edits the memo of one receipt_d row with rcode 31, identified by the nidx given to the
 * constructor. Window_Loaded reads the receipt name and memo and closes the window unless exactly
 * one row matches. btnSave_Click writes the trimmed memo back with the login user as updater and
 * closes with DialogResult true.
 */
using System;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace J3Main
{
    public partial class PosReceiptMemoWindow : Window
    {
        private MjLib.IConfigManager m_cfgForm = null;
        /// <summary>
        /// Receipt key used by both the load query and the update.
        /// </summary>
        private int m_iNidx = 0;

        public PosReceiptMemoWindow(int _iNidx)
        {
            InitializeComponent();
         
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            m_iNidx = _iNidx;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();

                return;
            }

            if (LoadDataTable() == false)
            {
                Close();

                return;
            }

            txtMemo.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string strSql = string.Empty;
            int iRowEffected = 0;
            strSql = "UPDATE receipt_d";
            // Backslashes and single quotes are doubled so the text stays inside the quoted
            // literal; for example it's becomes it''s.
            strSql = strSql + " SET `memo` = '" + txtMemo.Text.Trim().Replace("\\", "\\\\").Replace("'", "''") + "'";
            strSql = strSql + " , data_updater = " + GVar.LoginUser.UserCode.ToString();
            strSql = strSql + " WHERE nidx = " + m_iNidx.ToString();
            strSql = strSql + " and rcode = 31";

            iRowEffected = GVar.Db.ExecuteNonQuery(strSql);

            // The message reflects the affected row count, but DialogResult is set to true in both
            // cases.
            if (iRowEffected > 0)
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
            else
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL, this, false, 1000);

            DialogResult = true;

            Close();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // F2 saves only when no modifier is held.
                case Key.F2: if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break; J3Main.Modules.ControlsUtil.PerformClick(btnSave); e.Handled = true; break;
            }
        }

        #region [기능: 조회]

        private bool LoadDataTable()
        {
            string strSql = string.Empty;
            DataTable dt = null;

            strSql = "";
            strSql = " select a.name, b.memo from receipt_m as a ";
            strSql += " inner join receipt_d as b on a.nidx = b.nidx ";
            strSql += " where ";
            strSql = strSql + " a.nidx = " + m_iNidx.ToString();
            strSql += " and b.rcode = 31";

            dt = GVar.Db.GetDataTable(strSql, true);

            if (dt == null)
                return false;

            // The window opens only when exactly one row matches; zero or several rows make
            // LoadDataTable return false, which closes the window.
            if(dt.Rows.Count == 1)
            {
                lab_name.Content = dt.Rows[0]["name"].ToString();
                txtMemo.Text = dt.Rows[0]["memo"].ToString();
            }
            else
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
