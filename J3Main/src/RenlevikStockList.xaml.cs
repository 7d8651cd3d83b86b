/*
 * Shows a picker dialog of udi_stock rows for one pcode, optionally narrowed by ocode and scode,
 * and hands the chosen row's udi and midx back to the caller. The constructor stores the filters
 * and loads the form and grid configuration. Window_Loaded runs the common load step and styles
 * the grid, and ContentRendered runs the query by clicking btnQuery. Choosing a row checks its
 * c_qty against the requested quantity, then sets the results and DialogResult. Closing saves form
 * state and grid layout.
 */
using DevExpress.Xpf.Printing;
using MjLib;
using MjWpfControls;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using DevExpress.Xpf.Grid;
using DevExpress.Data;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Editors;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.BaseClasses;

namespace J3Main
{
    public partial class RenlevikStockList : Window
    {
        UdiStockTable m_dbDet;
        DataTable m_dtTable;
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        public string Code { get; set; }

        public SaveWindowDelegate CallerHandler { private get; set; }        
        /// <summary>
        /// resultUdi and resultMidx keep their empty and -1 defaults unless btnSelect_Click accepts
        /// a row, so read them only after DialogResult is true.
        /// </summary>
        public string resultUdi = string.Empty;
        public int resultMidx = -1;
        int m_iPcode = -1;
        /// <summary>
        /// Compared after negation, so a requested quantity of -5 needs a row whose c_qty is at
        /// least 5.
        /// </summary>
        double m_dQty = -1;
        int m_iOcode = -1;
        int m_iScode = -1;
        public RenlevikStockList(int _pcode, double _qty, int _ocode, int _scode)
        {
            InitializeComponent();

            m_dbDet = new UdiStockTable();
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(this.GetType().Name);
            Code = "-1";

            m_iOcode = _ocode;
            m_iScode = _scode;
            m_iPcode = _pcode;
            m_dQty = _qty;
            m_modmdeq = ModRenlevik.Instance;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before the grid is styled.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }
            if (InitControls() == false)
            {
                Close();
                return;
            }
        }

        bool InitControls()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW,
                                   MjWpfControls.MjDataGrid.CustomSummaryType.SUM);
            return true;
        }
        public ModRenlevik m_modmdeq;
        void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    break;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e) { Modules.ControlsUtil.PerformClick(btnQuery); }        

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable != null)
                m_dtTable.Clear();

            string _sqry = "SELECT a.*";
            _sqry += " FROM udi_stock AS a";
            _sqry += string.Format(" WHERE pcode = {0}", m_iPcode);
            // The ocode and scode filters are added only when positive, so 0 or -1 means no
            // narrowing; pcode 10, ocode 0 and scode 3 give "WHERE pcode = 10 AND scode = 3".
            if (m_iOcode > 0)
                _sqry += string.Format(" AND ocode = {0}", m_iOcode);
            if (m_iScode > 0)
                _sqry += string.Format(" AND scode = {0}", m_iScode);

            m_dtTable = GVar.Db.GetDataTable(_sqry, true, false);
            dataGrid1.ItemsSource = m_dtTable;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }        

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            // The focused row is the selection, and nothing happens when no row is focused.
            var _row = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if (_row == null)
                return;

            // With c_qty 3 and m_dQty -5, 3 < 5, so the user is warned and the dialog stays open;
            // a non-numeric c_qty makes Parse throw.
            if (double.Parse(_row["c_qty"].ToString()) < (m_dQty * -1))
            {
                MsgBox.ShowExclamation(string.Format("해당건의 남은수량이 재고실사로 처리하려는 수량보다 적습니다."), "");
                return;
            }

            resultUdi = _row["udi"].ToString();
            resultMidx = int.Parse(_row["midx"].ToString());
            // Setting DialogResult to true closes the modal window and reports success to
            // ShowDialog.
            DialogResult = true;
        }       
    }
}
