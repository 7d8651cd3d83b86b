/*
 * Lets the user pick a destination warehouse and date for a stock move, leaving the source
 * warehouse out of the choices. The constructor keeps the source code and warehouse list and loads
 * this form's user config. On load the other warehouses fill the combo box, and the one last
 * chosen for this source is preselected. OK copies the choice into the Result properties, saves it
 * as the new last choice and sets a true dialog result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using MjLib;

namespace J3Main
{
    /// <summary>
    /// 재고 창고간 이동 시 이동대상 창고/일자를 선택하기 위한 다이얼로그.
    /// </summary>
    public partial class BritetiaStockMoveTargetDialog : Window
    {
        private readonly int m_iScode_Exclude;
        private readonly List<KeyValuePair<int, string>> m_warehouses;
        private IConfigManager m_cfgForm;

        /// <summary>
        /// These keep their defaults of -1, empty and today unless OK succeeds.
        /// </summary>
        public int ResultScode { get; private set; } = -1;
        public string ResultName { get; private set; } = string.Empty;
        public DateTime ResultDate { get; private set; } = DateTime.Today;

        public BritetiaStockMoveTargetDialog(int _iScode_Exclude, List<KeyValuePair<int, string>> _warehouses)
        {
            InitializeComponent();

            m_iScode_Exclude = _iScode_Exclude;
            m_warehouses = _warehouses;
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before the list is built.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            DataTable dt = new DataTable();
            dt.Columns.Add("code", typeof(int));
            dt.Columns.Add("name", typeof(string));

            foreach (var wh in m_warehouses)
            {
                // For example, with source 3 and warehouses 1, 3 and 5, only 1 and 5 are listed.
                if (wh.Key == m_iScode_Exclude) continue; // 본인 창고 제외
                DataRow newRow = dt.NewRow();
                newRow["code"] = wh.Key;
                newRow["name"] = wh.Value;
                dt.Rows.Add(newRow);
            }

            this.cmbTarget.DisplayMemberPath = "name";
            this.cmbTarget.SelectedValuePath = "code";
            this.cmbTarget.ItemsSource = dt.DefaultView;

            // 마지막 선택 기억
            string strLastKey = "LastScode_" + m_iScode_Exclude.ToString();
            // The key includes the source code, so each source warehouse remembers its own target.
            // A saved code missing from the list falls back to the first row.
            int iLast = Convert.ToInt32(m_cfgForm.GetValue(strLastKey, "-1"));
            if (dt.Select("code = " + iLast.ToString()).Length > 0)
                this.cmbTarget.SelectedValue = iLast;
            else if (dt.Rows.Count > 0)
                this.cmbTarget.SelectedIndex = 0;

            this.dtpDate.ToDay();
            this.btnOK.Focus();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The value is null when every warehouse was filtered out and nothing is selected.
            if (this.cmbTarget.SelectedValue == null)
            {
                MessageBox.Show("이동할 창고를 선택하여 주십시오.", "확인");
                return;
            }

            this.ResultScode = Convert.ToInt32(this.cmbTarget.SelectedValue);
            this.ResultDate = this.dtpDate.DateTime;
            var drv = this.cmbTarget.SelectedItem as DataRowView;
            this.ResultName = drv != null ? drv.Row["name"].ToString() : string.Empty;

            // This is saved so the next dialog opened for the same source preselects this target.
            m_cfgForm.SetValue("LastScode_" + m_iScode_Exclude.ToString(), this.ResultScode.ToString());

            this.DialogResult = true;
        }
    }
}
