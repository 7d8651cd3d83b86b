/*
 * Shows a dialog for editing six yearly amounts for one year and the login user's office, stored
 * as rows of account_yearly_mc under negative account codes. The constructor picks a title and
 * which of two group boxes is visible. On load the rows are read once into m_dtTable, and each
 * amount is copied into both a text box's Text and its Tag. Tag keeps the loaded value, so
 * IsChanged and SaveData compare Text with Tag to find edited boxes. Saving writes only those
 * rows, sums each group into the public result fields and closes with DialogResult true so the
 * caller can read them.
 */
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main.Modules;
using J3Main.DbObject;

namespace J3Main
{
    public partial class AcntYearlyMcMaterials : Window
    {
        /// <summary>
        /// Passed to the common load and close helpers in GMod.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Writes edited rows back through UpdateRow and InsertRow.
        /// </summary>
        private AccountYearlyMcTable m_dbObject;
        /// <summary>
        /// Rows loaded for the year and office. SaveData searches it to choose between an update
        /// and an insert.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// True shows the 원재료 (raw material) title and gb1; false shows 부재료 (sub-material) and gb2.
        /// </summary>
        private bool m_bType;
        private int m_iYear;
        /// <summary>
        /// Both sums are set only by SaveData. For example, M boxes of 100, 200 and 300 give
        /// m_resultM 600. Until a save runs they stay 0.
        /// </summary>
        public double m_resultM;
        public double m_resultD;

        public AcntYearlyMcMaterials(IConfigManager _cfgForm, bool _type, int _year)
        {
            InitializeComponent();

            m_dbObject = new AccountYearlyMcTable(GVar.Db);
            m_cfgForm = _cfgForm;
            m_bType = _type;
            m_iYear = _year;
            if (m_bType)
            {
                this.Title = "원재료";
                gb1.Visibility = System.Windows.Visibility.Visible;
                gb2.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.Title = "부재료";
                gb1.Visibility = System.Windows.Visibility.Collapsed;
                gb2.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// The common setup and the data load must both succeed before InitControls runs. If either
        /// fails, the window closes at once.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();

                return;
            }

            if (LoadDataTable() == false)
            {
                Close();

                return;
            }
            InitControls();
        }

        /// <summary>
        /// Joins the year and office code into the SQL text, then copies each of the six amounts
        /// into its box.
        /// </summary>
        private bool LoadDataTable()
        {
            string strSql = string.Empty;

            strSql = "";
            strSql += "SELECT a.*";
            strSql += " FROM " + " account_yearly_mc AS a";
            strSql += " WHERE";
            // Rows are selected by year and the login user's office. The account codes below pick
            // the six amounts out of that result.
            strSql += " a.yyyy = " + m_iYear.ToString();
            strSql += " AND a.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            // A null table counts as a failed read, which makes Window_Loaded close the window. An
            // empty table is a success that leaves every box as designed.
            this.m_dtTable = GVar.Db.GetDataTable(strSql, true, false);
            if (m_dtTable == null)
            {
                return false;
            }

            if (m_dtTable.Rows.Count > 0)
            {
                // txtM1 to txtM3 map to codes -501 to -503, and txtD1 to txtD3 map to -504 to
                // -506. Only the first matching row is used. Text and Tag get the same string so
                // the box starts out unchanged, and a code with no row leaves its box untouched.
                DataRow[] tRow = m_dtTable.Select("account_code = '-501'");
                if (tRow.Length > 0)
                {
                    txtM1.Text = tRow[0]["amt"].ToString();
                    txtM1.Tag = tRow[0]["amt"].ToString();
                }

                tRow = m_dtTable.Select("account_code = '-502'");
                if (tRow.Length > 0)
                {
                    txtM2.Text = tRow[0]["amt"].ToString();
                    txtM2.Tag = tRow[0]["amt"].ToString();
                }

                tRow = m_dtTable.Select("account_code = '-503'");
                if (tRow.Length > 0)
                {
                    txtM3.Text = tRow[0]["amt"].ToString();
                    txtM3.Tag = tRow[0]["amt"].ToString();
                }

                tRow = m_dtTable.Select("account_code = '-504'");
                if (tRow.Length > 0)
                {
                    txtD1.Text = tRow[0]["amt"].ToString();
                    txtD1.Tag = tRow[0]["amt"].ToString();
                }

                tRow = m_dtTable.Select("account_code = '-505'");
                if (tRow.Length > 0)
                {
                    txtD2.Text = tRow[0]["amt"].ToString();
                    txtD2.Tag = tRow[0]["amt"].ToString();
                }

                tRow = m_dtTable.Select("account_code = '-506'");
                if (tRow.Length > 0)
                {
                    txtD3.Text = tRow[0]["amt"].ToString();
                    txtD3.Tag = tRow[0]["amt"].ToString();
                }
            }
            return true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A save sets DialogResult to true before closing, so that path skips the
            // unsaved-changes prompt.
            if (this.DialogResult != true)
            {
                if (IsChanged() == true)
                {
                    if (MsgBox.ShowYesNo(this, J3Main.Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
                    {
                        // Answering No keeps the window open and also skips WindowClosingCommon,
                        // which runs only when the close goes ahead.
                        e.Cancel = true;

                        return;
                    }
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown tunnels from the window down to the focused control, so F2 without
            // modifiers saves from any control. Setting Handled stops the key from reaching that
            // control.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With nothing edited, the dialog stays open and only informs the user.
            if (IsChanged() == false)
            {
                MsgBox.ShowInformation(this, J3Main.Properties.Resources.Str00813, GMod.GetApplicationProductName());
                return;
            }
            
            if (SaveData() == false)
            {
                return;
            }
            
            // The message is shown over the owner because this window closes right after.
            FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this.Owner);

            // Setting DialogResult marks the close as a save, which Window_Closing checks to skip
            // its prompt.
            this.DialogResult = true;
            this.Close();
        }

        private bool InitControls()
        {
            return true;
        }

        /// <summary>
        /// A box counts as edited when its text differs from the loaded value kept in Tag, compared
        /// as plain strings. For example, loaded 1200 and typed 1200.0 still counts as a change,
        /// while retyping 1200 does not.
        /// </summary>
        private bool IsChanged()
        {
            if (txtM1.Text != txtM1.Tag.ToString())
            {
                return true;
            }
            if (txtM2.Text != txtM2.Tag.ToString())
            {
                return true;
            }
            if (txtM3.Text != txtM3.Tag.ToString())
            {
                return true;
            }

            if (txtD1.Text != txtD1.Tag.ToString())
            {
                return true;
            }
            if (txtD2.Text != txtD2.Tag.ToString())
            {
                return true;
            }
            if (txtD3.Text != txtD3.Tag.ToString())
            {
                return true;
            }
            return false;
        }

        private bool SaveData()
        {
            DataRow[] foundRow;
            // This single new row is filled for any edited code that has no loaded row.
            DataRow row = this.m_dtTable.NewRow();
            // Only edited boxes are written. If the code already has a row in m_dtTable, that
            // row's amt is changed and passed to UpdateRow. Otherwise the new row gets year,
            // office, code, amount and the login user as creator and updater, then goes to
            // InsertRow.
            if (txtM1.Text != txtM1.Tag.ToString())
            {
                foundRow = this.m_dtTable.Select("account_code = '-501'");

                if (foundRow.Length > 0)
                {
                    foundRow[0]["amt"] = txtM1.Text;
                    m_dbObject.UpdateRow(foundRow[0]);
                }
                else
                {
                    row["yyyy"] = m_iYear;
                    row["ocode"] = GVar.LoginUser.OfficeCode;
                    row["account_code"] = -501;
                    row["amt"] = txtM1.Text;
                    row["data_creator"] = GVar.LoginUser.UserCode;
                    row["data_updater"] = GVar.LoginUser.UserCode;

                    m_dbObject.InsertRow(row);
                }
            }

            if (txtM2.Text != txtM2.Tag.ToString())
            {
                foundRow = this.m_dtTable.Select("account_code = '-502'");

                if (foundRow.Length > 0)
                {
                    foundRow[0]["amt"] = txtM2.Text;
                    m_dbObject.UpdateRow(foundRow[0]);
                }
                else
                {
                    row["yyyy"] = m_iYear;
                    row["ocode"] = GVar.LoginUser.OfficeCode;
                    row["account_code"] = -502;
                    row["amt"] = txtM2.Text;
                    row["data_creator"] = GVar.LoginUser.UserCode;
                    row["data_updater"] = GVar.LoginUser.UserCode;
                    m_dbObject.InsertRow(row);
                }
            }

            if (txtM3.Text != txtM3.Tag.ToString())
            {
                foundRow = this.m_dtTable.Select("account_code = '-503'");

                if (foundRow.Length > 0)
                {
                    foundRow[0]["amt"] = txtM3.Text;
                    m_dbObject.UpdateRow(foundRow[0]);
                }
                else
                {
                    row["yyyy"] = m_iYear;
                    row["ocode"] = GVar.LoginUser.OfficeCode;
                    row["account_code"] = -503;
                    row["amt"] = txtM3.Text;
                    row["data_creator"] = GVar.LoginUser.UserCode;
                    row["data_updater"] = GVar.LoginUser.UserCode;
                    m_dbObject.InsertRow(row);
                }
            }
            
            
            // The D boxes follow the same update-or-insert steps with codes -504 to -506.
            if (txtD1.Text != txtD1.Tag.ToString())
            {
                foundRow = this.m_dtTable.Select("account_code = '-504'");

                if (foundRow.Length > 0)
                {
                    foundRow[0]["amt"] = txtD1.Text;
                    m_dbObject.UpdateRow(foundRow[0]);
                }
                else
                {
                    row["yyyy"] = m_iYear;
                    row["ocode"] = GVar.LoginUser.OfficeCode;
                    row["account_code"] = -504;
                    row["amt"] = txtD1.Text;
                    row["data_creator"] = GVar.LoginUser.UserCode;
                    row["data_updater"] = GVar.LoginUser.UserCode;
                    m_dbObject.InsertRow(row);
                }
            }

            if (txtD2.Text != txtD2.Tag.ToString())
            {
                foundRow = this.m_dtTable.Select("account_code = '-505'");

                if (foundRow.Length > 0)
                {
                    foundRow[0]["amt"] = txtD2.Text;
                    m_dbObject.UpdateRow(foundRow[0]);
                }
                else
                {
                    row["yyyy"] = m_iYear;
                    row["ocode"] = GVar.LoginUser.OfficeCode;
                    row["account_code"] = -505;
                    row["amt"] = txtD2.Text;
                    row["data_creator"] = GVar.LoginUser.UserCode;
                    row["data_updater"] = GVar.LoginUser.UserCode;
                    m_dbObject.InsertRow(row);
                }
            }

            if (txtD3.Text != txtD3.Tag.ToString())
            {
                foundRow = this.m_dtTable.Select("account_code = '-506'");

                if (foundRow.Length > 0)
                {
                    foundRow[0]["amt"] = txtD3.Text;
                    m_dbObject.UpdateRow(foundRow[0]);
                }
                else
                {
                    row["yyyy"] = m_iYear;
                    row["ocode"] = GVar.LoginUser.OfficeCode;
                    row["account_code"] = -506;
                    row["amt"] = txtD3.Text;
                    row["data_creator"] = GVar.LoginUser.UserCode;
                    row["data_updater"] = GVar.LoginUser.UserCode;
                    m_dbObject.InsertRow(row);
                }
            }

            // The sums parse all six boxes, including those in the hidden group and unedited ones,
            // so each must hold text that double.Parse accepts.
            this.m_resultM = double.Parse(txtM1.Text) + double.Parse(txtM2.Text) + double.Parse(txtM3.Text);
            this.m_resultD = double.Parse(txtD1.Text) + double.Parse(txtD2.Text) + double.Parse(txtD3.Text);

            return true;
        }
        
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
