/*
 * Dialog that picks a date and a destination storehouse for a stock move out of a given source
 * storehouse. Both combo boxes are filled from the storehouse list for m_Ocode, and the source box
 * is preselected with the scode passed in. After the dialog returns true, the caller reads
 * DealDate and InScode.
 */
using System;
using System.Windows;

using MjLib;
using MjWpfControls;
using J3Main.Modules;

using DevExpress.Xpf.Editors;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// StockMovePlanEditWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class StockMovePlanEditWindow : Window
    {
        private IConfigManager m_cfgForm;
        private int m_Ocode;
        private int m_OutScode;

        public DateTime DealDate
        {
            get { return this.dtpDate.DateTime; }
        }
        public int InScode
        {
            get { return GMod.ConvertToInt(this.cmbStoreHouses2.SelectedValue); }
        }

        public StockMovePlanEditWindow(int _ocode, int _scode)
        {
            InitializeComponent();

            this.m_Ocode = _ocode;
            this.m_OutScode = _scode;
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, this.m_cfgForm))
            {
                this.Close();
            }

            FillComboBoxUtil.Fill(this.cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(this.m_Ocode), FillComboBoxUtil.TopItemType.NONE, this.m_OutScode);
            FillComboBoxUtil.Fill(this.cmbStoreHouses2, StoreHousesTable.GetFillComboBoxData(this.m_Ocode), FillComboBoxUtil.TopItemType.NONE);

            // The date is reset to the current time on every load.
            this.dtpDate.DateTime = DateTime.Now;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, this.m_cfgForm);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (this.cmbStoreHouses2.SelectedIndex == -1)
            {
                MsgBox.ShowInformation("입창고를 선택해주세요.");
                return;
            }
            // Both lists come from the same lookup with the same m_Ocode and no top item, so equal
            // indexes are treated as the same storehouse.
            if (this.cmbStoreHouses.SelectedIndex == this.cmbStoreHouses2.SelectedIndex)
            {
                MsgBox.ShowInformation("출창고와 다른 입창고를 선택해주세요.");
                return;
            }

            // Setting DialogResult closes a modal window and makes its ShowDialog call return
            // true.
            DialogResult = true;
        }
    }
}
