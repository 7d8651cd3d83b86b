/*
 * Shows a list of strings and returns the user's answer as DialogResult: Confirm sets true and
 * Cancel sets false, which closes a window opened with ShowDialog.
 */
using System.Collections.Generic;
using System.Windows;

namespace J3Main
{
    public partial class OrdMergeConfirmDialog : Window
    {
        public OrdMergeConfirmDialog(List<string> _items)
        {
            InitializeComponent();

            lstItems.ItemsSource = _items;
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
             DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
