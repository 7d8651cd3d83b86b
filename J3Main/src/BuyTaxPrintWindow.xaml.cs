/*
 * Collects print options for a purchase tax invoice (issue date, trade date and how it is picked,
 * tax classification, remarks) and shows supply, VAT and total amounts that the caller puts in
 * d_SumAmt and d_SumVat before the window loads. Window_Loaded restores the options from
 * GVar.ConfigPC. The trade date and trade-date mode are written back as soon as they change, while
 * the issue date, its keep flag and the tax classification are written in Window_Closing. Saving,
 * by button or F2, sets M_iResult to 1 and DialogResult to true. A failed common setup or a
 * missing input right closes the window with M_iResult left at 0.
 */
#region USING

using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;

#endregion USING

namespace J3Main
{
    /// <summary>
    /// BuyTaxPrintWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BuyTaxPrintWindow : Window
    {
        #region MEMBER VARIABLE

        /// <summary>
        /// Table object on the shared database connection, created in the constructor.
        /// </summary>
        private SaleTaxTable m_dbObject;
        /// <summary>
        /// Per-user settings for this window, keyed by the class name and passed to the common load
        /// and closing helpers.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm;

        #endregion MEMBER VARIABLE

        #region PROPERTY

        /// <summary>
        /// Reset to 0 on load and set to 1 only in btnSave_Click, so the caller can tell a save
        /// from any other close.
        /// </summary>
        public int M_iResult { get; set; }
        /// <summary>
        /// Read only once, when Window_Loaded formats the labels, so it has to be set before the
        /// window is shown.
        /// </summary>
        public double d_SumAmt { get; set; }
        public double d_SumVat { get; set; }

        #endregion PROPERTY

        #region LOAD MODULE

        public BuyTaxPrintWindow()
        {
            InitializeComponent();

            m_dbObject = new SaleTaxTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Starts at 0, so closing without saving reports no result.
            this.M_iResult = 0;

            // 서식공통
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            this.Set_MaxLength();

            
            dtpWriteDate.DateTime = DateTime.Today;

            string str = string.Empty;

            // 거래일자 유지여부 
            dtpDealdate.IsEnabled = false;
            // The custom trade-date box always starts unchecked with the picker disabled, whatever
            // was chosen last time; chkDealDateCust_Click switches between the picker and the
            // radio buttons.
            chkDealDateCust.IsChecked = false;

            str = GVar.ConfigPC.GetValue("(매입)세금계산서인쇄_거래일자", "");
            if (str == "") dtpDealdate.DateTime = DateTime.Today;
            else
            {
                // The stored text comes from dtpDealdate_EditValueChanged, and only its first ten
                // characters, the date part, are parsed.
                str = str.Substring(0, 10); //날짜형태여야 하기때문에 
                dtpDealdate.DateTime = Convert.ToDateTime(str);
            }


            //거래일 기준
            if (GVar.ConfigPC.GetValue("(매입)세금계산서인쇄_거래일자셋팅", "0") == "0")
            {
                // A missing setting or "0" selects today as the trade date, and any other stored
                // value selects the issue date.
                rdoDealDate_Today.IsChecked = true;
                rdoDealDate_Issue.IsChecked = false;
            }
            else
            {
                rdoDealDate_Today.IsChecked = false;
                rdoDealDate_Issue.IsChecked = true;
            }




            // 발행일자유지 설정
            chkSave.IsChecked = Convert.ToBoolean(GVar.ConfigPC.GetValue("_발행일자유지", "False"));

            // When keeping the issue date is on, the date saved in Window_Closing is restored, or
            // today is used if none was saved; otherwise the earlier assignment of today stays.
            if (GVar.ConfigPC.GetValue("_발행일자유지", "False") == "True")
            {
                if (GVar.ConfigPC.GetValue("_발행일자", "") == "")
                    dtpWriteDate.DateTime = DateTime.Today;
                else
                    dtpWriteDate.DateTime = Convert.ToDateTime(GVar.ConfigPC.GetValue("_발행일자", ""));
            }

            // 세무구분 콤보박스
            FillComboBoxUtil.Fill(cmbTaxclassification, GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE);

            // ConfigPC 실제 값으로 선택
            cmbTaxclassification.SelectedValue = GVar.ConfigPC.GetValue("세금계산서회계_세무구분(매입)", "0");


            // ---------------------------------------------------------------------------------------------------            
            // 세무구분 : 보이기숨기기
            // ---------------------------------------------------------------------------------------------------

            if ((GVar.Db.DbUser == "db_user_a") || (GVar.Db.DbUser == "db_user_b") || (GVar.Db.DbUser == "db_user_c"))
            {
                // The tax-classification panel is shown only for these three database users. Its
                // value is still loaded and saved on close for everyone else.
                dkp_Taxclassification.Visibility = Visibility.Visible;
            }
            else
            {
                dkp_Taxclassification.Visibility = Visibility.Collapsed;
            }


            // Thousands separators with up to five decimals and no trailing zeros, e.g. 1234567.5
            // shows as "1,234,567.5" and 1000 as "1,000".
            lblSumAmt.Content = String.Format("{0:#,##0.#####}", d_SumAmt);
            lblSumVat.Content = String.Format("{0:#,##0.#####}", d_SumVat);
            lblSum.Content = String.Format("{0:#,##0.#####}", d_SumAmt + d_SumVat);
        }

        private void InitMember()
        {
        }

        #endregion LOAD MODULE

        #region WINDOW EVENT

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs on every close, saved or cancelled, so the current dialog values always become
            // next time's defaults.
            GVar.ConfigPC.SetValue("_발행일자유지", chkSave.IsChecked.ToString());
            GVar.ConfigPC.SetValue("_발행일자", dtpWriteDate.DateTime.ToString());
            GVar.ConfigPC.SetValue("세금계산서회계_세무구분(매입)", cmbTaxclassification.SelectedValue.ToString());

            // 서식공통
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only a bare F2 acts as Save. Marking it handled keeps the key from reaching the
            // focused control.
            if ((e.Key == Key.F2) && (e.KeyboardDevice.Modifiers == ModifierKeys.None))
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // This check runs after the window is drawn. Without input rights on BuyTaxManageUC
            // the window closes with M_iResult still 0.
            if (GVar.Auth.CheckAuth("BuyTaxManageUC", AuthorityType.INPUT, false, true, true) == false)
            {
                this.Close();
                return;
            }
        }

        #endregion WINDOW EVENT

        #region BUTTON EVENT

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal window, which fires Window_Closing and saves
            // the settings.
            this.M_iResult = 1;
            this.DialogResult = true;
        }

        #endregion BUTTON EVENT

        #region ETC EVENT

        private void Set_MaxLength()
        {
            txtRemarks.MaxLength = 100;
        }

        private void chkDealDateCust_Click(object sender, RoutedEventArgs e)
        {
            // The custom picker and the radio buttons exclude each other; the stored radio setting
            // is not changed here.
            if (chkDealDateCust.IsChecked == true)
            {
                dtpDealdate.IsEnabled = true;
                rdoDealDate_Today.IsEnabled = false;
                rdoDealDate_Issue.IsEnabled = false;
            }
            else
            {
                dtpDealdate.IsEnabled = false;
                rdoDealDate_Today.IsEnabled = true;
                rdoDealDate_Issue.IsEnabled = true;
            }
        }

        private void dtpDealdate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // A cleared picker gives null and is skipped, so the last stored trade date is kept.
            if (dtpDealdate.EditValue == null) return;

            GVar.ConfigPC.SetValue("(매입)세금계산서인쇄_거래일자", dtpDealdate.EditValue.ToString());
        }

        private void rdoBillType_Charge_Click(object sender, RoutedEventArgs e)
        {
        }

        private void rdoBillType_Receipt_Click(object sender, RoutedEventArgs e)
        {
        }

        private void rdoDealDate_Today_Click(object sender, RoutedEventArgs e)
        {
            // Each radio handler writes the setting right away, and the two write opposite values
            // so the stored key always matches the checked button.
            if (rdoDealDate_Today.IsChecked == true)
            {
                GVar.ConfigPC.SetValue("(매입)세금계산서인쇄_거래일자셋팅", "0");
            }
            else
            {
                GVar.ConfigPC.SetValue("(매입)세금계산서인쇄_거래일자셋팅", "1");
            }
        }

        private void rdoDealDate_Issue_Click(object sender, RoutedEventArgs e)
        {
            if (rdoDealDate_Issue.IsChecked == true)
            {
                GVar.ConfigPC.SetValue("(매입)세금계산서인쇄_거래일자셋팅", "1");
            }
            else
            {
                GVar.ConfigPC.SetValue("(매입)세금계산서인쇄_거래일자셋팅", "0");
            }
        }

        #endregion ETC EVENT

        private static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            // Rows of category 30 in code_dictionary with code 0 or codes above 20, ordered by
            // code. The value is code and the label is name, so the default "0" used on load picks
            // the code-0 row.
            FillComboBoxUtil.FillComboBoxData data = new FillComboBoxUtil.FillComboBoxData
            {
                TableName = "code_dictionary",
                ValueField = "code",
                DisplayField = "name",
                SqlWhere = "cate_code = 30 AND (code = 0 OR code > 20)",
                SqlOrderBy = "code"
            };

            return data;
        }
    }
}
