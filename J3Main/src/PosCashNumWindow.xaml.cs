/*
 * Runs a WPF dialog for a cash approval. The caller sets the public properties before showing it.
 * When the window renders it shows the caller's total and a VAT amount. The user picks a branch
 * radio button and a receipt form, then approves with the button or F2. Approval writes the
 * branch, VAT and receipt back to the properties and sets DialogResult to true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// PosCashNumWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosCashNumWindow : Window
    {
        /// <summary>
        /// Per-window user config, loaded once in the constructor and handed to the common load and
        /// close helpers.
        /// </summary>
        MjLib.IConfigManager m_cfgForm;
        public double m_dApproveTotal { get; set; }
        public int m_iApproveType { get; set; }
        public double m_dVat { get; set; }
        public int m_iReceipt { get; set; }
        public int m_iDealIdx { get; set; }

        /// <summary>
        /// 생성자
        /// </summary>
        public PosCashNumWindow()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the dialog closes before any field is filled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            txtApprove.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtCashTax.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;

            Modules.FillComboBoxUtil.Fill(cmbReceiptType, DbObject.ReceiptTable.GetFillComboBoxData3(), Modules.FillComboBoxUtil.TopItemType.NONE, null);

            // Restores the last receipt form choice from user config, or "0" if none is stored.
            cmbReceiptType.SelectedValue = GMod.GetUserConfig("PosCashNumWindow", 1).GetValue("POS_영수증양식", "0");

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Plain F2 only, with no modifier keys, acts as the approve button; it is marked
            // handled so the focused control does not also process it.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                Modules.ControlsUtil.PerformClick(this.btnApprove);
                e.Handled = true;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            txtApprove.Text = m_dApproveTotal.ToString();
            
            CalTax(true);
        }

        private void btnApprove_Click(object sender, RoutedEventArgs e)
        {
            SetValue();

            this.DialogResult = true;
        }

        void SetValue()
        {
            // If no radio button is checked, m_iApproveType keeps whatever value it already had.
            if (rdoBranch1.IsChecked == true)
                m_iApproveType = 1;
            else if (rdoBranch2.IsChecked == true)
                m_iApproveType = 2;
            else if (rdoBranch3.IsChecked == true)
                m_iApproveType = 3;

            // Parse throws if the VAT text is not numeric or if no receipt type is selected.
            m_dVat = double.Parse(txtCashTax.Text.ToString());
            m_iReceipt = int.Parse(cmbReceiptType.SelectedValue.ToString());
        }
        void CalTax(bool isFirst=false)
        {
            double amt = 0;
            double supply = 0;
            double vat = 0;

            amt = double.Parse(txtApprove.Text);

            double tot_amt = 0;
            double db_vat = 0;

            // Only on the first calculation, and only when a deal index was given, the deal's
            // summed line totals and VAT are read from sale_d.
            if (isFirst && m_iDealIdx != 0)
            {
                string sql = "";
                sql = string.Format("SELECT SUM(s.tot_amt) AS tot_amt, SUM(s.vat) AS vat FROM sale_d AS s WHERE s.midx = {0}", m_iDealIdx);

                System.Data.DataTable dt = GVar.Db.GetDataTable(sql, true, false);
                if (dt != null && dt.Rows.Count > 0)
                {
                    tot_amt = double.Parse(dt.Rows[0]["tot_amt"].ToString());
                    db_vat = double.Parse(dt.Rows[0]["vat"].ToString());
                }
            }

            supply = DbObject.FnPrice.CalcSupply(amt);
            // VAT is whatever remains after the supply part; for example, if CalcSupply(11000)
            // gave 10000, vat would be 1000.
            vat = amt - supply;

            if (isFirst)
            {
                // When the shown amount equals the deal's stored total, the displayed VAT always
                // ends up equal to the stored VAT. Otherwise the computed VAT is used.
                if (amt == tot_amt)
                {
                    if (vat != db_vat)
                    {
                        txtCashTax.Text = db_vat.ToString();
                    }
                    else
                    {
                        txtCashTax.Text = vat.ToString();
                    }
                }
                else
                {
                    txtCashTax.Text = vat.ToString();
                }
            }
            else
            {
                txtCashTax.Text = vat.ToString();
            }

           
        }
        void CalNoTax()
        {
            // Tax-free option: VAT is set to zero regardless of the amount.
            txtCashTax.Text = "0";
        }

        private void btnCashTaxType1_Click(object sender, RoutedEventArgs e)
        {
            // Recomputes VAT from the current amount text without the database lookup.
            CalTax();
        }

        private void btnCashTaxType2_Click(object sender, RoutedEventArgs e)
        {
            CalNoTax();
        }
    }
}
