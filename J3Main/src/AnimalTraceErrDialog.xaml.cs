/*
 * Shows a read-only grid of rows that the caller hands over before opening the dialog, together
 * with a total message. The caller sets m_dtTable and m_TotalMsg, Window_Loaded runs the shared
 * load check, styles the grid for viewing and binds both values, and closing stores the window and
 * grid layout.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using MjWpfControls;
using MjLib;

namespace J3Main
{
	/// <summary>
	/// AnimalTraceErrDialog.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class AnimalTraceErrDialog : Window
    {
		IConfigManager m_cfgForm = null;
		IConfigManager m_cfgGrid = null;
        public DataTable m_dtTable { set; get; }
        public string m_TotalMsg { set; get; }

        public AnimalTraceErrDialog()
        {
			InitializeComponent();

			m_cfgForm = GMod.GetUserConfig( GetType().Name, 1 );
			m_cfgGrid = GMod.GetUserGridConfig( m_cfgForm.GetID() );
            // Stays null until the caller assigns a table; both public properties are read only
            // once, in RefreshSheet during Window_Loaded, so later assignments are not shown.
            m_dtTable = null;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }
            InitSpread();
            RefreshSheet();

            btnSelect.Focus();
        }
        private void InitSpread()
        {
            dataGrid1.SetMjStyle( m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW );
		}

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        void RefreshSheet()
        {
            this.dataGrid1.ItemsSource = m_dtTable;
            labTotal.Content = m_TotalMsg;
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
