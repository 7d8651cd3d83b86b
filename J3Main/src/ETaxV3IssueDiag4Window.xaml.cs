// ETaxV3IssueDiag4Window: 전자세금계산서 미리보기. 발행할(또는 발행된) 계산서 자료(GetEtaxChangeDisPlayTable의 표)를
// 보여 주고 확인(true)/닫기(false)를 돌려준다. 인쇄 미리보기(_bPrintYn)이면 인쇄구분(m_iPrintType)을 고른다:
// 0 공급자+공급받는자, 1 공급자 보관용, 2 공급받는자 보관용.
using System;
using System.Data;
using System.Windows;
using MjLib;

namespace J3Main
{
    public partial class ETaxV3IssueDiag4Window : Window
    {
        /// <summary>
        /// Form and grid settings. The grid store is keyed by the form store's ID, so both belong
        /// to this window.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private DataTable m_dtTable;
        private bool m_bPrintYn;

        /// <summary>인쇄구분 (인쇄 미리보기에서 고른 값)</summary>
        public int m_iPrintType = 1;

        public ETaxV3IssueDiag4Window(DataTable _dtTable, bool _bPrintYn = false)
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // The table is only kept here and Window_Loaded binds it, so the caller must pass it
            // fully filled before showing the window.
            m_dtTable = _dtTable;
            m_bPrintYn = _bPrintYn;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            // Quantity and price columns take their decimal places from the database options. The
            // sup_amt and vat columns also use the price setting.
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptPriceDecNum);

            // The print-type choice is shown only for print preview. btnSave_Click still sets
            // m_iPrintType from whichever radio is checked.
            pnlPrintType.Visibility = m_bPrintYn ? Visibility.Visible : Visibility.Collapsed;

            // With no table or no rows, the grid stays unbound and every header field stays blank.
            if (m_dtTable == null || m_dtTable.Rows.Count == 0) return;

            dataGrid1.ItemsSource = m_dtTable;

            // Header fields and totals are read from the first row only. Values on later rows
            // appear only in the grid.
            DataRow dr = m_dtTable.Rows[0];
            // writedate is filled only when it holds a DateTime, so a DBNull leaves the box empty.
            if (dr["writedate"] is DateTime)
                txt_writedate.Text = ((DateTime)dr["writedate"]).ToString("yyyy-MM-dd");
            txt_changereason.Text = dr["changereason"].ToString();
            txt_remarks_m.Text = dr["remarks_m"].ToString();
            txt_o_comp_sn.Text = dr["o_comp_sn"].ToString();
            txt_o_comp_name.Text = dr["o_comp_name"].ToString();
            txt_o_ceo_name.Text = dr["o_ceo_name"].ToString();
            txt_o_addr.Text = dr["o_addr"].ToString();
            txt_c_comp_sn.Text = dr["c_comp_sn"].ToString();
            txt_c_comp_name.Text = dr["c_comp_name"].ToString();
            txt_c_ceo_name.Text = dr["c_ceo_name"].ToString();
            txt_c_tax_charge_email.Text = dr["c_tax_charge_email"].ToString();

            // Totals are shown without decimals. For sup_amt_sum 100000 and vat_sum 10000 the
            // boxes read 100,000, 10,000 and 110,000.
            double dSup = GMod.ConvertToDouble(dr["sup_amt_sum"]);
            double dVat = GMod.ConvertToDouble(dr["vat_sum"]);
            txt_sup_amt_sum.Text = dSup.ToString("#,##0");
            txt_vat_sum.Text = dVat.ToString("#,##0");
            txt_sum_total.Text = (dSup + dVat).ToString("#,##0");
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Option 0 or 2 is taken when its radio is checked. Any other state, including none
            // checked, gives 1.
            if (rdoPrintType0.IsChecked == true) m_iPrintType = 0;
            else if (rdoPrintType2.IsChecked == true) m_iPrintType = 2;
            else m_iPrintType = 1;

            DialogResult = true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
