/*
 * Loads one customer's main and sub tax-invoice contacts (name, mobile number, email) into a
 * dialog. The user can replace them from the customer's contact list or from the additional email
 * picker, and the dialog returns the chosen values through the R_ properties. The caller must set
 * Code before the window loads, because Window_Loaded parses it as the customer code and closes
 * the window if it is not a whole number or the query fails. btnSave validates each checked side,
 * copies its controls into the backing fields and sets DialogResult to true; the R_ properties are
 * read after that.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using J3Main.DbObject;
using MjWpfForms;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// EtaxMailSelWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class EtaxMailSelWindow : Window
    {
        #region Members
        /// <summary>
        /// Per-form user settings loaded in the constructor and handed to the shared load and close
        /// routines.
        /// </summary>
        IConfigManager m_cfgForm;

        /// <summary>
        /// Result of the customer query; RefreshData reads only its first row.
        /// </summary>
        System.Data.DataTable m_dtTable;

        /// <summary>
        /// Main-contact values returned to the caller; btnSave fills them when the main box is
        /// checked and clears them to empty strings otherwise, and m_bMastYn records which case
        /// applied.
        /// </summary>
        string m_tax_charge_name;
        string m_tax_charge_hpno;
        string m_tax_charge_email;
        bool m_bMastYn;

        /// <summary>
        /// Sub-contact values returned to the caller; btnSave fills them only when the sub box is
        /// checked and validation passes, otherwise they keep the empty strings and false set in
        /// the constructor.
        /// </summary>
        string m_tax_charge_name2;
        string m_tax_charge_hpno2;
        string m_tax_charge_email2;
        bool m_bDetYn;

        #endregion

        #region Properties
        public string Code { get; set; }

        public string R_tax_charge_name
        {
            get { return m_tax_charge_name; }
        }

        public string R_tax_charge_hpno
        {
            get { return m_tax_charge_hpno; }
        }

        public string R_tax_charge_email
        {
            get { return m_tax_charge_email; }
        }

        public bool R_bMastYn
        {
            get { return m_bMastYn; }
        }


        public string R_tax_charge_name2
        {
            get { return m_tax_charge_name2; }
        }

        public string R_tax_charge_hpno2
        {
            get { return m_tax_charge_hpno2; }
        }

        public string R_tax_charge_email2
        {
            get { return m_tax_charge_email2; }
        }

        public bool R_bDetYn
        {
            get { return m_bDetYn; }
        }

        #endregion

        #region Constructor

        public EtaxMailSelWindow()
        {
            InitializeComponent();

            // 폼의 지난번 설정값을 읽어 옮
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            // "-1" stays in place until the caller assigns a real customer code.
            Code = "-1";

            m_tax_charge_name = "";
            m_tax_charge_hpno = "";
            m_tax_charge_email = "";
            m_bMastYn = false;

            m_tax_charge_name2 = "";
            m_tax_charge_hpno2 = "";
            m_tax_charge_email2 = "";
            m_bDetYn = false;
        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// Each step closes the window on failure, so RefreshData runs only after the common setup
        /// and the query have both succeeded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            if(!LoadDataTable(Code))
            {
                Close();
                return;
            }

            if (!RefreshData())
            {
                Close();
                return;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier key acts as a click on the save button and is marked handled so
            // the focused control does not also receive it.
            if (e.Key == Key.F2 && Keyboard.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }

        }

        #endregion

        #region Methods

        #region Data Methods
        /// <summary>
        /// Returns false without querying when the code does not parse as a long; the parsed
        /// number, not the raw text, is placed in the SQL.
        /// </summary>
        private bool LoadDataTable(string _code)
        {
            long lngCode;
            if (!long.TryParse(_code, out lngCode))
            {
                return false;
            }

            string strSql = string.Empty;

            strSql = "";
            strSql = "select";
            strSql += " a.tax_charge_name, a.tax_charge_hpno, a.tax_charge_name2, a.tax_charge_hpno2,";
            // Each CASE picks which stored address becomes the current email: base 0 gives the
            // plain email column, 1 to 3 give the matching additional email, and any other value
            // falls to the fourth. For example tax_charge_main_base 2 returns
            // tax_charge_main_add_email2 under the alias tax_charge_email; the sub contact works
            // the same way with tax_charge_sub_base.
            strSql += " (CASE a.tax_charge_main_base WHEN 0 THEN a.tax_charge_email ";
            strSql += " WHEN 1 THEN a.tax_charge_main_add_email1 ";
            strSql += " WHEN 2 THEN a.tax_charge_main_add_email2 ";
            strSql += " WHEN 3 THEN a.tax_charge_main_add_email3 ";
            strSql += " ELSE a.tax_charge_main_add_email4 END ) AS tax_charge_email, ";
            strSql += " (CASE a.tax_charge_sub_base WHEN 0 THEN a.tax_charge_email2 ";
            strSql += " WHEN 1 THEN a.tax_charge_sub_add_email1 ";
            strSql += " WHEN 2 THEN a.tax_charge_sub_add_email2 ";
            strSql += " WHEN 3 THEN a.tax_charge_sub_add_email3 ";
            strSql += " ELSE a.tax_charge_sub_add_email4 END ) AS tax_charge_email2";
            strSql += " from customers as a where a.code = " + lngCode.ToString();
            m_dtTable = GVar.Db.GetDataTable(strSql, true, false);
            if (m_dtTable == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies the first row into the six editors; the two emails go through the address
        /// property of the email controls rather than Text.
        /// </summary>
        private bool RefreshData()
        {
            System.Data.DataRow dRow = m_dtTable.Rows[0];

            txtTaxbillChargeName.Text = dRow["tax_charge_name"].ToString();
            txtTaxbillChargeHpno.Text = dRow["tax_charge_hpno"].ToString();
            taxBillChargeEmail.address = dRow["tax_charge_email"].ToString();

            txtTaxbillChargeName2.Text = dRow["tax_charge_name2"].ToString();
            txtTaxbillChargeHpno2.Text = dRow["tax_charge_hpno2"].ToString();
            taxBillChargeEmail2.address = dRow["tax_charge_email2"].ToString();

            return true;
        }

        #endregion

        #region Events

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // At least one of the two boxes must be checked; an unchecked box means that side is
            // cleared or skipped.
            if(chkEtaxMast.IsChecked == false && chkEtaxDet.IsChecked == false)
            {
                MessageBox.Show("주담당자 또는 부담당자 적용이 모두 선택되어 있지 않습니다.", Properties.Resources.Str01055);
                return;
            }

            // The main side is validated and copied before the sub side is checked, so when the
            // sub validation fails the main fields are already updated but DialogResult stays
            // unset and the dialog remains open.
            if (chkEtaxMast.IsChecked == true)
            {
                if (!Etax_Validation_M())
                {
                    return;
                }

                m_tax_charge_name = txtTaxbillChargeName.Text;
                m_tax_charge_hpno = txtTaxbillChargeHpno.Text;
                m_tax_charge_email = taxBillChargeEmail.address;
                m_bMastYn = true;
            }
            else
            {
                m_tax_charge_name = "";
                m_tax_charge_hpno = "";
                m_tax_charge_email = "";
                m_bMastYn = false;
            }

            if(chkEtaxDet.IsChecked == true)
            {
                if (!Etax_Validation_D())
                {
                    return;
                }

                m_tax_charge_name2 = txtTaxbillChargeName2.Text;
                m_tax_charge_hpno2 = txtTaxbillChargeHpno2.Text;
                m_tax_charge_email2 = taxBillChargeEmail2.address;
                m_bDetYn = true;
            }

            // Setting DialogResult to true marks the values as accepted for the caller of
            // ShowDialog.
            DialogResult = true;
            this.Close();
            return;
        }
        /// <summary>
        /// Opens the contact finder limited to this customer; a picked row fills the main editors
        /// from its name, tax_hpno and tax_email columns, and when nothing is picked the editors
        /// keep their values.
        /// </summary>
        private void btnEtaxMast_Click(object sender, RoutedEventArgs e)
        {
            var _params = new CustomerContactFindWindow.Params("");
            _params.Ccode = int.Parse(Code);

            System.Data.DataRow dr = TableBase.ShowFindWindow(new CustomerContactTable.DataFind(), _params, Window.GetWindow(this));
            if (dr != null)
            {
                txtTaxbillChargeName.Text = dr["name"].ToString();
                txtTaxbillChargeHpno.Text = dr["tax_hpno"].ToString();
                taxBillChargeEmail.address = dr["tax_email"].ToString();
            }
        }
        /// <summary>
        /// Same lookup as btnEtaxMast_Click, but it fills the sub-contact editors.
        /// </summary>
        private void btnEtaxDet_Click(object sender, RoutedEventArgs e)
        {
            var _params = new CustomerContactFindWindow.Params("");
            _params.Ccode = int.Parse(Code);

            System.Data.DataRow dr = TableBase.ShowFindWindow(new CustomerContactTable.DataFind(), _params, Window.GetWindow(this));
            if (dr != null)
            {
                txtTaxbillChargeName2.Text = dr["name"].ToString();
                txtTaxbillChargeHpno2.Text = dr["tax_hpno"].ToString();
                taxBillChargeEmail2.address = dr["tax_email"].ToString();
            }
        }

        /// <summary>
        /// Checks name, mobile number, empty email and email format in that order; the first
        /// failure shows its message, focuses that control and returns false, so one click reports
        /// one problem at a time.
        /// </summary>
        private bool Etax_Validation_M()
        {
            if (txtTaxbillChargeName.Text == "")
            {
                MessageBox.Show("주 담당자명이 입력되어 있지 않습니다.", Properties.Resources.Str01055);
                txtTaxbillChargeName.Focus();
                return false;
            }
            if (txtTaxbillChargeHpno.Text == "")
            {
                MessageBox.Show("주 담당자 휴대전화가 입력되어 있지 않습니다.", Properties.Resources.Str01055);
                txtTaxbillChargeHpno.Focus();
                return false;
            }

            if (taxBillChargeEmail.address == "")
            {
                MessageBox.Show("주 담당자 이메일이 입력되어 있지 않습니다.", Properties.Resources.Str01055);
                taxBillChargeEmail.Focus();
                return false;
            }
            if (!MjLib.DataVerify.IsValidEmail(taxBillChargeEmail.address))
            {
                MessageBox.Show("주 담당자 이메일이 형식이 잘못되었습니다.", Properties.Resources.Str01055);
                taxBillChargeEmail.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies the same four checks as Etax_Validation_M to the sub-contact controls.
        /// </summary>
        private bool Etax_Validation_D()
        {
            if (txtTaxbillChargeName2.Text == "")
            {
                MessageBox.Show("부 담당자명이 입력되어 있지 않습니다.", Properties.Resources.Str01055);
                txtTaxbillChargeName2.Focus();
                return false;
            }
            if (txtTaxbillChargeHpno2.Text == "")
            {
                MessageBox.Show("부 담당자 휴대전화가 입력되어 있지 않습니다.", Properties.Resources.Str01055);
                txtTaxbillChargeHpno2.Focus();
                return false;
            }

            if (taxBillChargeEmail2.address == "")
            {
                MessageBox.Show("부 담당자 이메일이 입력되어 있지 않습니다.", Properties.Resources.Str01055);
                taxBillChargeEmail2.Focus();
                return false;
            }
            if (!MjLib.DataVerify.IsValidEmail(taxBillChargeEmail2.address))
            {
                MessageBox.Show("부 담당자 이메일이 형식이 잘못되었습니다.", Properties.Resources.Str01055);
                taxBillChargeEmail2.Focus();
                return false;
            }
            return true;
        }

        private void btnEmailSelect_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag selects the target: 1 means the main email and any other number the
            // sub email. The same number is passed on to EtaxCustAddMailSelWindow.
            int n = Convert.ToInt32(((Button)sender).Tag.ToString());
            var strEmail = string.Empty;
            EtaxCustAddMailSelWindow f = new EtaxCustAddMailSelWindow(Code, n);
            f.Owner = Owner;

            if(n == 1)
            {
                // The current address is handed in so the picker starts from it.
                f.s_Email = taxBillChargeEmail.address;
            }
            else
            {
                f.s_Email = taxBillChargeEmail2.address;
            }

            // The picked address replaces the current one only when the picker returns true;
            // cancelling leaves both emails as they were.
            if (f.ShowDialog() == true)
            {
                strEmail = f.s_Email;
                if (n == 1)
                {
                    taxBillChargeEmail.address = strEmail;
                }
                else
                {
                    taxBillChargeEmail2.address = strEmail;
                }

            }

        }
        #endregion

        #endregion

    }
}
