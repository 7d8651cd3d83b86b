/*
 * Shows a caller-supplied invoice table in a grid whose columns come from the om_invoice_setup
 * rows of the chosen courier, and lets the user export that grid to Excel. The constructor binds
 * the table and loads form and grid settings. On load, the grid style is applied and the courier
 * combo box is filled. RefreshSheet rebuilds the columns when the content first renders, when the
 * courier changes, and after the settings dialog is confirmed. On closing, form state and grid
 * layout are saved.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjWpfControls;
using System.Data;
using J3Main.Modules;
using DevExpress.Xpf.Grid;


namespace J3Main
{
    /// <summary>
    /// OMInvoiceExportWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OMInvoiceExportWindow : Window
    {
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid settings are keyed by the form settings ID, so m_cfgForm must be loaded first.
        /// </summary>
        IConfigManager m_cfgGrid;
        /// <summary>
        /// Caller's table, only bound to the grid and never changed here.
        /// </summary>
        DataTable m_dtInvoices;
        /// <summary>
        /// Column setup for the selected courier, disposed and replaced on each refresh.
        /// </summary>
        DataTable m_dtInvoiceCols;

        #region == & 초기화
        public OMInvoiceExportWindow(DataTable _dtInvoices)
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_dtInvoices = _dtInvoices;

            dataGrid_Invoice_export.ItemsSource = m_dtInvoices;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before the grid or combo box are
            // set up.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            InitSpread();
            InitControls();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid_Invoice_export.MjSaveLayout();
        }

        /// <summary>
        /// ContentRendered 이벤트 처리기입니다.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            RefreshSheet();
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F5 &&
                e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
            {
                // F5 without modifier keys runs the same export as the Export button.
                ControlsUtil.PerformClick(btnExport);
                e.Handled = true;
            }
        }
        #endregion

        #region === 버튼 Events

        #region === 하단 버튼들

        private void btnDeliverySetting_Click(object sender, RoutedEventArgs e)
        {
            // The grid is rebuilt only when the settings dialog returns true, since the courier's
            // column setup may have changed.
            if ((bool)new OMInvoiceSettingWindow(0, cmbDelivery_type.SelectedIndex) { Owner = Window.GetWindow(this) }.ShowDialog())
            {
                RefreshSheet();
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid_Invoice_export);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion


        #endregion

        #region == 그리드 스프레드 조절

        /// <summary>
        /// 실제 SSheet 에 설정하는 부분
        /// </summary>
        private void InitSpread()
        {
            // 조회 스타일
            dataGrid_Invoice_export.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }
        #endregion

        #region == 스프레드 Events

        private void cmbDelivery_type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means a first selection, such as the one made while filling
            // the combo box, so nothing is saved and ContentRendered does the first refresh.
            if (e.RemovedItems.Count == 0)
                return;

            // The chosen courier is stored so the next opening preselects it.
            m_cfgForm.SetValue("오픈마켓_송장내보내기_택배사", cmbDelivery_type.SelectedValue.ToString());
            RefreshSheet();
        }
        #endregion

        #region === 함수

        private void InitControls()
        {
            // With no stored courier, "-1" is passed as the value to select.
            FillComboBoxUtil.Fill(cmbDelivery_type, DbObject.OmSiteKeyTable.GetFillComboBoxData_Code((int)FillComboBoxUtil.TopItemType.NONE, 0), FillComboBoxUtil.TopItemType.NONE, m_cfgForm.GetValue("오픈마켓_송장내보내기_택배사", "-1"));
        }

        private void RefreshSheet()
        {
            // This also fires on first render when the stored courier matched no combo item.
            if (cmbDelivery_type.SelectedIndex == -1)
            {
                MessageBox.Show("택배사를 선택해주세요.");
                return;
            }

            long invoiceCode;
            // A non-numeric value returns quietly and leaves the current columns in place.
            if (!long.TryParse(Convert.ToString(cmbDelivery_type.SelectedValue), out invoiceCode))
                return;

            string sql = string.Empty;

            sql += "SELECT * FROM om_invoice_setup";
            sql += " WHERE invoice_code = " + invoiceCode.ToString();
            sql += " AND invoice_type = " + 0.ToString();
            sql += " ORDER BY invoice_seq";

            if (m_dtInvoiceCols != null) m_dtInvoiceCols.Dispose();
            m_dtInvoiceCols = GVar.Db.GetDataTable(sql);
            GVar.Db.CreateTablePrimaryKey(m_dtInvoiceCols, "invoice_seq");

            // Columns are rebuilt in invoice_seq order, for example rows (1, recv_name, Recipient)
            // and (2, tel, Phone) give the columns Recipient and Phone. Each invoice_col must name
            // a column of m_dtInvoices for that column to show data.
            dataGrid_Invoice_export.Columns.Clear();

            int rowCount = m_dtInvoiceCols.Rows.Count;

            for (int i = 0; i < rowCount; i++)
            {
                DataRow dr = m_dtInvoiceCols.Rows[i];

                GridColumn col = new GridColumn();
                col.FieldName = dr["invoice_col"].ToString();
                col.Header = dr["invoice_colname"].ToString();

                dataGrid_Invoice_export.Columns.Add(col);
            }
            dataGrid_Invoice_export.RefreshData();
        }
        #endregion




    }
}
