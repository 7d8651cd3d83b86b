/*
 * Lets the user pick one multi-price entry for a given business mode: the combo box is filled when
 * content renders, and OK copies the chosen position and text into two public properties and
 * closes with a true dialog result.
 */
using System.Windows;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
namespace J3Main
{
    public partial class ChangePriceTypeDialog : Window
    {
        #region Properties
        private IConfigManager m_cfgForm = null;
        private BizMode m_bizMode;
        /// <summary>
        /// Set only in btnOK_Click, so it is meaningful only after a true dialog result;
        /// SelectedIndex is the zero-based combo position, or -1 when nothing is selected.
        /// </summary>
        public int m_iSelPriceType { get; set; }
        public string m_sSelPriceName { get; set; }

        #endregion

        #region [생성자]

        public ChangePriceTypeDialog(BizMode _bizMode)
        {
            InitializeComponent();

            m_bizMode = _bizMode;

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);

        }
        #endregion

        #region [컨트롤 이벤트]

        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            MultpriceTable.GetFillComboBoxMultiPrice(this.cmbMultiPrice, m_bizMode);
            // Preselects the first entry, so pressing OK without choosing returns index 0 when the
            // list has items.
            cmbMultiPrice.SelectedIndex = 0;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        #endregion

        #region [버튼 클릭 이벤트]

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            m_iSelPriceType = cmbMultiPrice.SelectedIndex; //셀 index
            m_sSelPriceName = cmbMultiPrice.Text;         //셀 명
            DialogResult = true;
        }

        #endregion
    }
}
