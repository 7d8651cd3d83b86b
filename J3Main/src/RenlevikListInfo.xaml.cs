/*
 * Shows one product's medical-device record (insurance code and price, current and previous) in a
 * grid, and titles it as purchase or sales history by the BizMode given. The constructor loads
 * per-user form and grid settings, then InitControls styles the grid and sets the label. Refresh
 * stores the mode, product code and udi, reads that product from product_m, binds it, then checks
 * that medical_device_price_list has rows. The query button reruns Refresh with the stored values,
 * and several grid events save the grid layout.
 */
using MjLib;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.Charts;
using MjWpfControls;


namespace J3Main
{
    /// <summary>
    /// RenlevikListInfo.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RenlevikListInfo : UserControl
    {
        string MST_TABLE_NAME = "product_m";
        string DET_TABLE_NAME = "product_d";

        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        DataTable m_dtTable;
        DataTable m_dtTableReturn;
        BizMode m_bizMode;
        public int midx, seq, pcode;
        public string udi = "";
        public string returnYn = string.Empty;

        public RenlevikListInfo(BizMode _bizmode)
        {
            // Returns before InitializeComponent so the designer never loads user configuration.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                return;

            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid settings are keyed by the form config's ID, so m_cfgForm must be loaded
            // first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_bizMode = _bizmode;

            InitControls();
        }

        public void ClosingSaveLayout()
        {
            dataGrid1.MjSaveLayout();
        }

        private bool InitControls()
        {
            InitSpread();
            if (m_bizMode == BizMode.BUY)
                this.labInfo.Content = "의료기기 매입 이력 정보";
            else
                this.labInfo.Content = "의료기기 매출 이력 정보";

            return true;
        }

        void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);

            // Price columns use the configured number of price decimals.
            dataGrid1.SetColumnTypeNumber("mxcprc", GVar.ConfigDB.OptPriceDecNum,false,false,true,false);
            dataGrid1.SetColumnTypeNumber("beforemxcprc", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
        }

        public void Refresh(BizMode _bizmode, int _pcode, string _udi)
        {
            // If the add-on is on but product_m lacks adtstadd, the query below would fail, so
            // this returns before the mode, code or grid change.
            if (GVar.ConfigDB.AddonRenlevik == true && GVar.Db.IsExistColumn("product_m", "adtstadd") == false)
            {
                MsgBox.ShowInformation("보험코드관련 DB가 없습니다. 상품관리화면에서 보험코드 갱신버튼을 클릭해주세요.");
                return;
            }
            m_bizMode = _bizmode;
            udi = _udi;
            pcode = _pcode;

            // Unbinding first means an empty result leaves no rows from the previous product.
            this.dataGrid1.ItemsSource = null;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(@" SELECT p.name, p.udi_di, itemname, typename, brandname, permitno, meaclassno, grade, packquantity, rcpersalarycode, adtstadd, mxcprc, beforeadtstadd, beforemxcprc");
            sb.Append(@" FROM product_m AS p ");
            // pcode is an int, so it is written directly into the WHERE clause.
            sb.AppendFormat(@" WHERE p.code = {0} ", pcode);
            string strExtraQuery = string.Empty;

            // Groups by code so the grid gets one row per product code.
            strExtraQuery = @" GROUP BY p.code";
            sb.Append(strExtraQuery);

            string sqlQuery = sb.ToString();

            this.Cursor = Cursors.Wait;

            m_dtTable = GVar.Db.GetDataTable(sqlQuery, true, false);

            // On no rows the cursor is restored and the price-list check is skipped.
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                this.Cursor = Cursors.Arrow;

                return;
            }

            this.dataGrid1.ItemsSource = m_dtTable;

            try
            {
                sqlQuery = @"SELECT COUNT(*) FROM medical_device_price_list";
                // A zero count and any exception, such as a missing table or an unparsable result,
                // give the same notice, while the grid stays bound.
                if (int.Parse(GVar.Db.ExecuteScalar(sqlQuery, true)) <= 0)
                {
                    MsgBox.ShowInformation("보험코드 관련 DB가 없습니다. 상품관리화면에서 표준 UDI-DI 정보를 갱신 바랍니다.");
                }
            }
            catch (Exception)
            {
                MsgBox.ShowInformation("보험코드 관련 DB가 없습니다. 상품관리화면에서 표준 UDI-DI 정보를 갱신 바랍니다.");
            }

            this.Cursor = Cursors.Arrow;
        }

        private void Border_Unloaded(object sender, RoutedEventArgs e)
        {
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// The layout is saved here, on mouse leave and on unload.
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            dataGrid1.MjSaveLayout();
        }

        private void dataGrid1_MouseLeave(object sender, MouseEventArgs e)
        {
            dataGrid1.MjSaveLayout();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Reloads with the last mode, code and udi given to Refresh.
            Refresh(m_bizMode, pcode, udi);
        }

        public void Refresh_Clear()
        {
            // Only unbinds the grid; pcode and udi are kept, so the query button reloads the same
            // product.
            this.dataGrid1.ItemsSource = null;
        }
    }
}
