// PosReceiveProcFindWindow: shows the POS payment steps left in pos_receive_proc (AppDbPatch.Patches41To59 Patch_v55), which the
// POS window opens when such rows exist and the POS setup window on request (no file of the first commit defines it).
using System.Windows;
using System.Windows.Input;
using MjLib;
using MjWpfControls;
using J3Main.Modules;

namespace J3Main
{
    public partial class PosReceiveProcFindWindow : Window
    {
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        public PosReceiveProcFindWindow()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid1.ItemsSource = GVar.Db.GetDataTable("SELECT * FROM pos_receive_proc ORDER BY nidx");
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape) { Close(); e.Handled = true; }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e) { Close(); }
    }
}
