/*
 * Edits one bundle-discount master record in a dialog. The caller sets midx and m_saveMode before
 * showing it. On load, RefreshSheet reads the matching row into a one-row table, or adds a blank
 * row when none exists, and fills the inputs. Save (the button or F2) runs AssignData to copy the
 * inputs into that row, then checks the values. It inserts or updates through BundleDisCountUtill,
 * notifies CallerHandler and closes with DialogResult true.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;

namespace J3Main
{
    /// <summary>
    /// BundleDisCountSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BundleDisCountSaveWindow : Window
    {
        /// <summary>
        /// Single-row table shared by RefreshSheet, AssignData and the save; AssignData and the
        /// save read Rows[0], so RefreshSheet must have run first.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Chooses the statement on save: ADDNEW inserts, any other mode updates by midx.
        /// </summary>
        public SaveMode m_saveMode;
        /// <summary>
        /// Record key as text; "-1" is written into the row as DBNull by AssignData.
        /// </summary>
        public string midx { get; set; }
        public SaveWindowDelegate CallerHandler { private get; set; }

        public BundleDisCountSaveWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // RefreshSheet fails only when the table could not be read, and then the window closes
            // before any input is shown.
            if (RefreshSheet(midx) == false)
            {
                Close();
                return;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // AssignData writes every valid field even when it reports a missing one, so the row
            // may be partly updated before this error appears.
            if (AssignData() == false)
            {
                MsgBox.ShowError("입력되지 않은 값이 있습니다.", "");
                return;
            }

            // int.Parse cannot throw here because AssignData already required TryParse to succeed;
            // a quantity of 1 is refused and 2 passes.
            if (int.Parse(txtOrigQty.Text) <= 1)
            {
                MsgBox.ShowError("최소수량은 1보다 커야합니다.", "");
                return;
            }

            // Only a price of exactly zero is refused here.
            if (double.Parse(txtPrice.Text) == 0)
            {
                MsgBox.ShowError("가격이 0원입니다.", "");
                return;
            }

            bool bSuccess = false;
            // Any exception from the insert or update is caught and shown as the generic
            // save-failure message. For an update, this includes int.Parse on a discount_qty cell
            // that is empty.
            try
            {
                if (m_saveMode == SaveMode.ADDNEW)
                {
                    BundleDisCountUtill.InsertMaster(m_dtTable);
                }
                else
                {
                    BundleDisCountUtill.UpdateMaster(m_dtTable);
                }
                bSuccess = true;
            }
            catch (Exception)
            {
            }

            if (!bSuccess)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
            if (CallerHandler != null)
            {
                // The caller gets an empty string plus the mode, so it can tell an insert from an
                // update.
                CallerHandler("", m_saveMode);
            }
            DialogResult = true;
        }

        private bool AssignData()
        {
            // Stays true only if name, quantity and price all pass. A failed field does not stop
            // the others from being assigned.
            bool bAlreadyAssigned = true;
            DataRow row = m_dtTable.Rows[0];

            if (midx == "-1")
            {
                J3Main.DbObject.TableBase.ChangedAssign(row, "midx", DBNull.Value);
            }
            else
            {
                J3Main.DbObject.TableBase.ChangedAssign(row, "midx", int.Parse(midx));
            }

            if (string.IsNullOrEmpty(txtName.Text) == false)
            {
                J3Main.DbObject.TableBase.ChangedAssign(row, "name", txtName.Text);
            }
            else
            {
                bAlreadyAssigned = false;
            }

            int nQty;
            if (string.IsNullOrEmpty(txtOrigQty.Text) == false && int.TryParse(txtOrigQty.Text, out nQty))
            {
                J3Main.DbObject.TableBase.ChangedAssign(row, "qty", nQty);
            }
            else
            {
                bAlreadyAssigned = false;
            }

            double dPrice;
            if (string.IsNullOrEmpty(txtPrice.Text) == false && double.TryParse(txtPrice.Text, out dPrice))
            {
                J3Main.DbObject.TableBase.ChangedAssign(row, "price", dPrice);
            }
            else
            {
                bAlreadyAssigned = false;
            }

            // Dates are assigned without any check, so an unset date does not make the method
            // return false.
            J3Main.DbObject.TableBase.ChangedAssign(row, "start_date", dtpStartDate.GetSelectedDateDbNull());
            J3Main.DbObject.TableBase.ChangedAssign(row, "end_date", dtpEndDate.GetSelectedDateDbNull());

            return bAlreadyAssigned;
        }

        private bool RefreshSheet(string midx)
        {
            string sql = "";

            // midx is placed into the query unquoted. With the "-1" used for a new record, the
            // query normally returns no rows.
            sql = string.Format("select * from bundle_discount_m where midx = {0}", midx);

            m_dtTable = GVar.Db.GetDataTable(sql, true, false);
            if (m_dtTable == null)
            {
                return false;
            }

            if (m_dtTable.Rows.Count == 0)
            {
                // A blank row is added so that AssignData and the save can always use Rows[0].
                DataRow row = m_dtTable.NewRow();
                m_dtTable.Rows.Add(row);
            }
            else
            {
                txtName.Text = m_dtTable.Rows[0]["name"].ToString();
                txtOrigQty.Text = m_dtTable.Rows[0]["qty"].ToString();
                // discount_qty is displayed but AssignData never writes it back, so an update
                // keeps the value loaded here.
                txtDisCountQty.Text = m_dtTable.Rows[0]["discount_qty"].ToString();
                txtPrice.Text = m_dtTable.Rows[0]["price"].ToString();
                dtpStartDate.EditValue = GMod.ConvertToDateTime(m_dtTable.Rows[0]["start_date"]);
                dtpEndDate.EditValue = GMod.ConvertToDateTime(m_dtTable.Rows[0]["end_date"]);
            }

            return true;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                // Goes through the button's click so F2 runs the same checks. Handled stops the
                // key from reaching other handlers.
                Modules.ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }
    }
}
