/*
 * Shows a table handed in by the caller in a grid styled for viewing, with the window and grid
 * settings kept per user. The form config is loaded first because the grid config is keyed by its
 * ID. On load the shared window setup and the grid style are applied, and the window closes if
 * either fails. On closing, the window state and grid layout are saved. F2 or the save button
 * closes the dialog with a true result.
 */
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using Microsoft.Win32;

namespace J3Main
{
    /// <summary>
    /// NormGroupAddProductListViewWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class NormGroupAddProductListViewWindow : Window
    {
        IConfigManager m_cfgForm = null;
        IConfigManager m_cfgGrid = null;

        public NormGroupAddProductListViewWindow(
            System.Data.DataTable _table
            )
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            dataGrid1.ItemsSource = _table;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            bool bResult = true;
            // Both setup steps run even when the first one fails, and the window is then closed
            // once.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) bResult = false;
            if (!InitSpread()) bResult = false;
            if (!bResult) Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only a bare F2 counts; a combination such as Ctrl+F2 passes through to the focused
            // control.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        bool InitSpread()
        {            
            // This returns true in every case, so whether Window_Loaded closes the window depends
            // only on WindowLoadedCommon.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            return true;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // In WPF, setting DialogResult closes a window opened with ShowDialog and makes that
            // call return true.
            DialogResult = true;
        }
    }
}
