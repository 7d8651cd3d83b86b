/*
 * Shows a DataTable supplied by the caller in one of two grids, picked by delivery company, and
 * returns true as the dialog result when the select button is clicked. The constructor loads the
 * form and grid settings, but the table is bound only once, when the window loads. The caller must
 * therefore assign m_dtTable before showing the window. On close, the shared closing routine runs
 * and the layout of the grid in use is saved.
 */
using System.Windows;
using System.Windows.Controls;
using System.Data;

using MjLib;
using J3Main.BaseClasses;
using J3Main.Modules;
using System.Net.Mail;

namespace J3Main
{
    /// <summary>
    /// CjReqTrcDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CjReqTrcDialog : Window
    {
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        public DataTable m_dtTable { get; set; }

        private DeliveryCompany m_deliveryCompany = DeliveryCompany.CJ;
        private MjWpfControls.MjDataGrid m_CurrentGrid;

        public CjReqTrcDialog(DeliveryCompany deliveryCompany = DeliveryCompany.CJ)
        {
            this.InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // The grid settings are looked up by the form settings' ID, so this line must follow
            // the line above.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dtTable = null;
            m_deliveryCompany = deliveryCompany;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared load routine fails, the window closes and returns before any grid is
            // picked or bound.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { this.Close(); return; }

            this.InitSpread();

            RefreshSheet();

            this.btnSelect.Focus();
        }

        /// <summary>
        /// Both grids start collapsed; only the grid picked here is styled and made visible, and
        /// any company other than CJ falls back to the Obrora grid.
        /// </summary>
        private void InitSpread()
        {
            switch (m_deliveryCompany)
            {
                case DeliveryCompany.CJ:
                    m_CurrentGrid = dataGrid_cj;
                    break;
                case DeliveryCompany.OBRORA:
                    m_CurrentGrid = dataGrid_obrora;
                    break;
                default:
                    m_CurrentGrid = dataGrid_obrora;
                    break;
            }

            m_CurrentGrid.SetMjStyle(m_cfgGrid, this);
            m_CurrentGrid.Visibility = Visibility.Visible;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            m_CurrentGrid.MjSaveLayout();
        }

        private void RefreshSheet()
        {
            // A null table leaves the grid empty, and assigning m_dtTable after this call does not
            // rebind the grid.
            m_CurrentGrid.ItemsSource = m_dtTable;
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog closes it and hands true to
            // the caller.
            DialogResult = true;
        }
    }
}
