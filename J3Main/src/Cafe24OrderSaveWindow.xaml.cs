/*
 * Shows the details of one order, fetched through m_modCafe24, in a read-only window: header text
 * boxes filled from the first row and a grid listing every returned row. The caller must set
 * m_sOrdNo, m_sOrdDate and m_sShopNo before the window loads, because the load handler uses them
 * to query the data. On load, the window runs common setup, loads the table, formats the grid and
 * fills the fields, and any failed step closes the window. After rendering, it checks that the API
 * site is registered and closes if it is not. On closing, it saves the form settings and the grid
 * layout.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// Cafe24OrderSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Cafe24OrderSaveWindow : System.Windows.Window
    {
        /// <summary>
        /// Replaced on every load; the previous table is disposed first. Null until LoadDataTable
        /// succeeds.
        /// </summary>
        public DataTable   m_dtTable;              // 데이터테이블
        private IConfigManager m_cfgForm = null;  // 화면 환경설정
        private IConfigManager m_cfgGrid = null;  // 화면 환경설정
        /// <summary>
        /// Shared singleton, so every window uses the same module instance.
        /// </summary>
        private readonly ModCafe24 m_modCafe24 = ModCafe24.Instance;
        
        /// <summary>
        /// The same value is used as the order number filter, and m_sOrdDate is passed as both the
        /// start and end of the date range.
        /// </summary>
        public string m_sOrdNo   { get; set; }
        public string m_sOrdDate { get; set; }
        public string m_sShopNo  { get; set; }


        /// <summary>
        /// m_cfgForm must be created first, because the grid config is keyed by the form config's
        /// ID.
        /// </summary>
        public Cafe24OrderSaveWindow()
        {
            InitializeComponent();

            // 화면환경설정 객체 생성
            m_cfgForm = GMod.GetUserConfig(GetType().Name);

            // 그리드환경설정 객체 생성
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dtTable = null;
        }

        /// <summary>
        /// Steps run in order: the data must exist before RefreshData binds it, and a false result
        /// from any step closes the window without running the rest.
        /// </summary>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // GMod 함수 중 윈도우 로딩 시 자주 쓰는 실행 문장을 진행
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            if (!LoadDataTable())
            {
                Close();
                return;
            }
            
            // Runs before RefreshData so the column number formats are in place before the table
            // is bound.
            InitSpread();
            
            if (!RefreshData())
            {
                Close();
                return;
            }
        }
        

        /// <summary>
        /// Spread 초기화
        /// </summary>
        private void InitSpread()
        {
            // The column names below must match the column names in the returned table. Quantity
            // uses the quantity decimal setting, and all the price columns use the amount decimal
            // setting.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid1.SetColumnTypeNumber("quantity", GVar.ConfigDB.OptQtyDecNum, false);
            dataGrid1.SetColumnTypeNumber("product_price", GVar.ConfigDB.OptAmtDecNum, false);
            dataGrid1.SetColumnTypeNumber("option_price", GVar.ConfigDB.OptAmtDecNum, false);
            dataGrid1.SetColumnTypeNumber("coupon_discount_price", GVar.ConfigDB.OptAmtDecNum, false);
            dataGrid1.SetColumnTypeNumber("additional_discount_price", GVar.ConfigDB.OptAmtDecNum, false);
            dataGrid1.SetColumnTypeNumber("app_item_discount_amount", GVar.ConfigDB.OptAmtDecNum, true);
            dataGrid1.SetColumnTypeNumber("market_discount_amount", GVar.ConfigDB.OptAmtDecNum, true);
        }
               
        /// <summary>
        /// Saves the form settings first, then the grid's column layout, so both are restored next
        /// time the window opens.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);

            dataGrid1.MjSaveLayout();
        }
        
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// Fires after Window_Loaded, so the registration check happens only after the data has
        /// already been queried and shown.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (m_modCafe24.CheckApiYn(GVar.Db) == false)
            {
                MessageBox.Show("카페24 사이트가 등록되지 않았습니다.\n\n환경설정 [일반>1-9.기타>카페24관련설정]에 사이트를 등록하여 주십시오.", J3Main.Properties.Resources.Str01055);
                Close();
                return;
            } 
        }
        
        /// <summary>
        /// Returns false only when the query returns null. An empty table counts as success, and
        /// RefreshData then leaves the header fields blank.
        /// </summary>
        private bool LoadDataTable()
        {
            if (m_dtTable != null)
                m_dtTable.Dispose();

            // For example, with m_sOrdDate "20240105" the query covers that single day and is
            // narrowed further by the order number and shop number.
            m_dtTable = m_modCafe24.Cafe24OrderSearchDetail(GVar.Db, m_sOrdNo, "", m_sOrdDate, m_sOrdDate, "", "", "", "", true, m_sShopNo, "1");

            if (m_dtTable == null)
                return false;

            return true;
        }
        
        /// <summary>
        /// Always returns true. The header fields are filled only when at least one row exists; the
        /// grid is bound either way.
        /// </summary>
        private bool RefreshData()
        {
            // 첫 row는 다 공통적인거니까 하나만
            if (m_dtTable.Rows.Count > 0)
            {
                // The header fields read only the first row, so values that differ between rows
                // (such as product_name and quantity) show the first row's values.
                DataRow dr = m_dtTable.Rows[0];
                txtorderNo.Text              = dr["order_id"].ToString();
                txtorderStatusNm.Text        = dr["status_text"].ToString();
                txtorderGoodsNm.Text         = dr["product_name"].ToString();
                txtorderGoodsCnt.Text        = dr["quantity"].ToString();
                txtsettlePrice.Text          = dr["order_price_amount"].ToString(); 
                txttaxAmount.Text            = dr["tax_amount"].ToString();
                txttaxType.Text              = dr["product_tax_type"].ToString();
                txtuseMileage.Text           = dr["points_spent_amount"].ToString();
                txtuseDeposit.Text           = dr["credits_spent_amount"].ToString();
                txttotalDeliveryCharge.Text  = dr["shipping_fee"].ToString();
                txttotalAppDcPrice.Text      = dr["app_item_discount_amount"].ToString();
                txttotalMemberDcPrice.Text   = dr["membership_discount_amount"].ToString();
                txttotalCouponOrderDcPrice.Text = dr["coupon_discount_price"].ToString();
                txttotalCouponDeliveryDcPrice.Text = dr["coupon_shipping_fee_amount"].ToString();
                txttotalMarketDiscountAmount.Text = dr["total_market_discount_amount"].ToString();
                txtbilling_name.Text         = dr["billing_name"].ToString();
                txttotalMileage.Text         = dr["point_incentive_amount"].ToString();
                // A DBNull or empty value becomes an empty string; any other value is shown in its
                // stored text form without date formatting.
                txtpaymentDt.Text            = (dr["payment_date"].ToString()     == "") ? "" : dr["payment_date"].ToString();
                txtinvoiceDt.Text            = (dr["ordered_date"].ToString()     == "") ? "" : dr["ordered_date"].ToString();
                txtdeliveryDt.Text           = (dr["shipped_date"].ToString()     == "") ? "" : dr["shipped_date"].ToString();
                txtdeliveryCompleteDt.Text   = (dr["delivered_date"].ToString()   == "") ? "" : dr["delivered_date"].ToString();
                txtcancelDt.Text             = (dr["cancel_date"].ToString()      == "") ? "" : dr["cancel_date"].ToString();
                txtorderName.Text            = dr["orderName"].ToString();
                txtorderInfoEmail.Text       = dr["member_email"].ToString();
                txtorderPhone.Text           = dr["orderPhone"].ToString();
                txtorderCellPhone.Text       = dr["orderCellphone"].ToString();
                txtreceiverName.Text         = dr["receiverName"].ToString();
                txtreceiverPhone.Text        = dr["receiverPhone"].ToString();
                txtreceiverCellPhone.Text    = dr["receiverCellPhone"].ToString();
                txtreceiverZipcode.Text      = dr["receiverZipcode"].ToString();
                txtreceiverAddress.Text      = dr["receiverAddress"].ToString();
                txtreceiverAddressSub.Text   = dr["receiverAddressSub"].ToString();
                txtdeliveryFixFl.Text        = dr["shipping_fee_type_text"].ToString();
                txtdeliveryCollectFl.Text    = dr["shipping_payment_option"].ToString();
                txtshipping_message.Text     = dr["shipping_message"].ToString();
                txtnaver_point.Text          = dr["naver_point"].ToString();
            }

            // Binds the whole table, so every row appears in the grid, including the first row
            // that also fills the header fields.
            dataGrid1.ItemsSource = m_dtTable;

            return true;
        }
    }
}
