/*
 * Hosts a stock-check form as a docked child window that keeps per-user form and grid
 * configuration and the rack code and deal date it was opened with. The constructor builds the
 * XAML controls, fetches the form configuration by the class's type name, then the grid
 * configuration by that configuration's ID. Loading hands the form configuration to LoadedCommon
 * and closes the window if that step fails.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Docking.Base;
using MjLib;
using System.Data;
using MjWpfForms;

namespace J3Main.ZALRORIA {
    /// <summary>
    /// StockCheckAllManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class StockCheckAllManageUC : MdiChildCommon {

        /// <summary>
        /// 데이터테이블
        /// </summary>
        DataTable m_dtTable = null;

        /// <summary>
        /// 폼환경설정
        /// </summary>
        IConfigManager m_cfgForm;

        /// <summary>
        /// 그리드 환경설정
        /// </summary>
        IConfigManager m_cfgGrid;

        string mDealdate;
        int mRcode;


        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="rcode"></param>
        /// <param name="dealdate"></param>
        public StockCheckAllManageUC(int rcode, string dealdate) {
            // InitializeComponent runs first so the XAML controls exist. The grid configuration
            // lookup needs m_cfgForm.GetID(), so the form configuration must be fetched before it.
            InitializeComponent();

            // 폼환경설정
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // 그리드 환경설정
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // The caller's deal date and rack code are kept for the form's lifetime.
            mDealdate = dealdate;
            mRcode = rcode;
        }
        #region << 폼 (단축키, 활성여부, 로드, 상택유지, 종료) >>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
        }

        private void Window_Closing(object sender, ItemCancelEventArgs e) {
        }

        private void Window_ContentRendered(object sender, EventArgs e) {
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // A false result from LoadedCommon closes the form and skips the rest of loading.
            if (!LoadedCommon(m_cfgForm)) { Close(); return; }
        }
        #endregion

        #region << 이벤트 메소드 >>

        private void btnSaveDiff_Click(object sender, RoutedEventArgs e) {

        }

        private void btnQuery_Click(object sender, RoutedEventArgs e) {

        }

        private void btnClose_Click(object sender, RoutedEventArgs e) {
        }


        private void cmbRack_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
        }

        private void dtpDate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e) {

        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e) {

        }
        #endregion

    }
}
