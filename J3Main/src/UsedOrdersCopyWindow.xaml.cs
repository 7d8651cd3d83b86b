/*
 * Copies the selected favorite order lists of one customer to another customer. On load, the grid
 * is styled from the user's grid settings and filled with the code and name of every used_orders
 * row for the source customer. btnCopy_Click checks that a target customer is chosen in
 * fbCustomers and that rows are selected, then calls CopyOneList for each selected row.
 * CopyOneList inserts a new master row for the target and copies each product line, with its
 * quantity, under the new code. The window closes with a true result only if every list was
 * copied.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    public partial class UsedOrdersCopyWindow : Window
    {
        int m_sourceCcode;
        string m_sourceCustName;
        DataTable m_dtMaster;
        UsedOrdersTable m_MasterDbObject;
        UsedOrdersProductTable m_DetailDbObject;
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid settings are looked up by the form config's ID. Window_Loaded applies them and
        /// Window_Closing saves the layout back.
        /// </summary>
        IConfigManager m_cfgGrid;

        public UsedOrdersCopyWindow(int _sourceCcode, string _sourceCustName)
        {
            InitializeComponent();

            m_sourceCcode = _sourceCcode;
            m_sourceCustName = _sourceCustName;

            m_MasterDbObject = new UsedOrdersTable(GVar.Db);
            m_DetailDbObject = new UsedOrdersProductTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtSourceCustName.Text = m_sourceCustName;

            dataGridMaster.SetMjStyle(m_cfgGrid, this);

            RefreshSheet_Master();
        }

        #region [Method]

        private void RefreshSheet_Master()
        {
            // Only code and name are loaded. The code column identifies the source list whose
            // product lines CopyOneList reads later.
            string sql = string.Format( @"SELECT code, name FROM used_orders WHERE ccode = {0} ORDER BY code", m_sourceCcode);
            m_dtMaster = GVar.Db.GetDataTable(sql, true);
            dataGridMaster.ItemsSource = m_dtMaster;
        }





        #endregion



        private void chkSelAll_Click(object sender, RoutedEventArgs e)
        {
            if (chkSelAll.IsChecked == true)
                dataGridMaster.SelectAll();
            else
                dataGridMaster.UnselectAll();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            dataGridMaster.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the window whatever modifiers are held.
            if (e.Key == Key.Escape)
            {
                this.btnClose.PerformClick();
                e.Handled = true;
            }
        }

        private void fbCustomers_AfterFind(object sender, bool succ)
        {
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // The target code is checked for null or empty before ConvertToInt, so a missing
            // customer choice stops here with a message.
            if (fbCustomers.Code == null || fbCustomers.Code == string.Empty)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05373);
                return;
            }

            if (dataGridMaster.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation("복사할 즐겨찾기 목록을 선택해주세요.");
                return;
            }

            int targetCcode = GMod.ConvertToInt(fbCustomers.Code);

            // Lists are copied one after another. On the first failure the method reports it and
            // returns; no rollback happens here, so lists copied before it stay with the target
            // customer.
            foreach (DataRowView rowView in dataGridMaster.SelectedItems)
            {
                DataRow row = rowView.Row;
                int sourceOrdersCode = GMod.ConvertToInt(row["code"]);
                string name = row["name"].ToString();


                if (CopyOneList(sourceOrdersCode, name, targetCcode) == false)
                {
                    MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }

            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this);
            this.DialogResult = true;
            this.Close();

        }

        private bool CopyOneList(int _sourceOrdersCode, string _name, int _targetCcode)
        {
            // The temporary table holds the used_orders columns that go to InsertRow, with code
            // sent as DBNull.
            DataTable dt = new DataTable()
            {
                Columns = { { "code", typeof(int)}, { "name", typeof(string)}, { "ccode", typeof(int)}, { "ocode", typeof(int)} }
            };

            DataRow dr = dt.NewRow();
            dr["code"] = DBNull.Value;
            dr["name"] = _name;
            dr["ccode"] = _targetCcode;
            // The copy is assigned to the logged-in user's office code.
            dr["ocode"] = GVar.LoginUser.OfficeCode;

            dt.Rows.Add(dr);

            if (m_MasterDbObject.InsertRow(dr, false) == false)
                return false;

            // Product lines are linked to the new list through the code read back from dr after
            // the insert.
            int newOrderCode = GMod.ConvertToInt(dr["code"]);

            string sql = string.Format(@"SELECT pcode, qty FROM used_orders_product WHERE orders_code = {0}", _sourceOrdersCode);
            DataTable dtSource = GVar.Db.GetDataTable(sql, true);

            DataTable dtDetail = new DataTable();
            dtDetail.Columns.Add("code", typeof(int));
            dtDetail.Columns.Add("orders_code", typeof(int));
            dtDetail.Columns.Add("pcode", typeof(int));
            dtDetail.Columns.Add("qty", typeof(double));


            // InsertRow is called once per product line. A source list with no lines yields an
            // empty copy and still counts as success. A failed line returns false after the master
            // row and any earlier lines have already been inserted.
            foreach (DataRow r in dtSource.Rows)
            {
                DataRow detailRow = dtDetail.NewRow();
                detailRow["code"] = DBNull.Value;
                detailRow["orders_code"] = newOrderCode;
                detailRow["pcode"] = r["pcode"];
                detailRow["qty"] = r["qty"];

                dtDetail.Rows.Add(detailRow);

                if (m_DetailDbObject.InsertRow(detailRow, false) == false)
                    return false;
            }

            return true;

        }
    }
}
