/*
 * Lets the user pick one electronic tax invoice email address for a customer from up to five
 * stored ones, for either the main or the sub contact, and hands it back through s_Email. The
 * constructor fixes the customer code and contact type and collects the five radio buttons. On
 * load, RefreshSheet reads the customer row and writes each address, with its note, into the
 * matching button, and SelectRadiobutton then checks the button whose address equals s_Email.
 * btnSelect_Click strips the note back off the checked button's label, stores the bare address and
 * ends the dialog with a true result.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.Modules;
using MjLib;

namespace J3Main
{
    public partial class EtaxCustAddMailSelWindow : Window
    {
        private IConfigManager m_cfgForm;

        /// <summary>
        /// A value of 1 makes RefreshSheet read the main contact's columns; any other value reads
        /// the sub contact's columns.
        /// </summary>
        private int i_EmailType;
        private string sCcode;
        private DataTable m_dtTable;
        /// <summary>
        /// Index i of this array shows columns email{i} and bigo{i}, so its order must follow the
        /// column suffixes 0 to 4.
        /// </summary>
        RadioButton[] m_EmailArr;

        /// <summary>
        /// SelectRadiobutton reads this during load, so a value assigned after construction and
        /// before the window is shown preselects the button that holds that address.
        /// </summary>
        public string s_Email { get; set; }

        /// <param name="_type">1 : 주담당자, 2 : 부담당자</param>
        public EtaxCustAddMailSelWindow(string _ccode, int _type)
        {
            InitializeComponent();
            sCcode = _ccode;
            i_EmailType = _type;
            s_Email = string.Empty;
            m_EmailArr = new RadioButton[] { rbtnEmail0, rbtnEmail1, rbtnEmail2, rbtnEmail3, rbtnEmail4 };
            if (_type == 1)
                Title += " (주 담당자)";
            else
                Title += " (부 담당자)";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_cfgForm = GMod.GetUserConfig(GetType().Name);

            if (InitControls() == false)
            {
                this.Close();
                return;
            }
        }

        #region [Method]

        private bool InitControls()
        {
            RefreshSheet();
            SelectRadiobutton();
            return true;
        }

        #endregion

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the window only when no modifier key is held.
            if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                btnClose.PerformClick();
                e.Handled = true;
            }
        }

        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        /// <summary>
        /// 전자세금계산서 이메일 주소 및 비고 내용 조회
        /// </summary>
        private void RefreshSheet()
        {
            string sql = string.Empty;

            sql = " SELECT "; // 기본 email
            if (i_EmailType == 1)
            {
                sql += " tax_charge_email AS email0, tax_charge_main_add_email1 AS email1, tax_charge_main_add_email2 AS email2,";
                sql += " tax_charge_main_add_email3 AS email3, tax_charge_main_add_email4 AS email4,";
                sql += " '기본' AS bigo0, tax_charge_main_add_bigo1 AS bigo1, tax_charge_main_add_bigo2 AS bigo2, ";
                sql += " tax_charge_main_add_bigo3 AS bigo3, tax_charge_main_add_bigo4 AS bigo4,";
                sql += " tax_charge_main_base AS emailSel ";
            }
            else
            {
                sql += " tax_charge_email2 AS email0, tax_charge_sub_add_email1 AS email1, tax_charge_sub_add_email2 AS email2,";
                sql += " tax_charge_sub_add_email3 AS email3, tax_charge_sub_add_email4 AS email4,";
                sql += " '기본' AS bigo0, tax_charge_sub_add_bigo1 AS bigo1, tax_charge_sub_add_bigo2 AS bigo2, ";
                sql += " tax_charge_sub_add_bigo3 AS bigo3, tax_charge_sub_add_bigo4 AS bigo4,";
                sql += " tax_charge_main_base AS emailSel ";
            }
            sql += " FROM customers ";
            int ccode;
            // A customer code that is not an integer ends the method before any query runs,
            // leaving the buttons with whatever content they already had.
            if (int.TryParse(sCcode, out ccode) == false) return;
            sql += " WHERE code = " + ccode.ToString();

            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sql, true);

            // If no customer row matches the code, the buttons are also left untouched.
            if (m_dtTable == null || m_dtTable.Rows.Count == 0) return;

            for (int i = 0; i < m_EmailArr.Length; i++)
            {
                string email = "email" + i.ToString();
                string bigo = "bigo" + i.ToString();
                // An empty address disables its button and blanks its label, so that slot cannot
                // be clicked.
                if (string.IsNullOrEmpty(m_dtTable.Rows[0][email].ToString()))
                {
                    m_EmailArr[i].IsEnabled = false;
                    m_EmailArr[i].Content = string.Empty;
                    continue;
                }
                if (string.IsNullOrEmpty(m_dtTable.Rows[0][bigo].ToString()))
                    m_EmailArr[i].Content = m_dtTable.Rows[0][email].ToString();
                else
                    m_EmailArr[i].Content = "(" + m_dtTable.Rows[0][bigo].ToString() + ")" + m_dtTable.Rows[0][email].ToString();
            }
        }

        /// <summary>
        /// 이메일 주소와 radiobutton과 비교하여 선택
        /// </summary>
        private void SelectRadiobutton()
        {
            string strEmail = string.Empty;
            for (int i = 0; i < m_EmailArr.Length; i++)
            {
                m_EmailArr[i].IsChecked = false;
                if (string.IsNullOrEmpty(m_EmailArr[i].Content.ToString()))
                {
                    m_EmailArr[i].IsEnabled = false;
                }
                strEmail = m_EmailArr[i].Content.ToString();
                if (strEmail.IndexOf(')') > -1)
                {
                    if (strEmail.Substring(strEmail.IndexOf(')') + 1) == s_Email)
                    {
                        m_EmailArr[i].IsChecked = true;
                        continue;
                    }
                }
                else
                {
                    if (strEmail == s_Email)
                        m_EmailArr[i].IsChecked = true;
                }
            }
        }

        /// <summary>
        /// 담당자 선택 버튼 click
        /// </summary>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            // Only the first checked button is used. If none is checked, s_Email keeps its earlier
            // value and the result is still true.
            for (int i = 0; i < m_EmailArr.Length; i++)
            {
                if (m_EmailArr[i].IsChecked == true)
                {
                    if (m_EmailArr[i].Content.ToString().IndexOf(')') > -1)
                    {
                        s_Email = m_EmailArr[i].Content.ToString().Substring(m_EmailArr[i].Content.ToString().IndexOf(')') + 1);
                        break;
                    }
                    s_Email = m_EmailArr[i].Content.ToString();
                    break;
                }
            }

            // Setting DialogResult closes the modal window and makes ShowDialog return true.
            // Escape closes through btnClose without setting it, which gives false.
            this.DialogResult = true;
        }
    }
}
