/*
 * Shows one PlayAuto order's details and the product mappings that match it. On load, the window
 * runs the common load step and fetches the order detail table for m_sOrdNo. It fills the text
 * boxes from the first row, looking up master product cost and supply prices by c_sale_cd along
 * the way. It then replaces that table with a mapping query bound to the grid. RefreshData sets
 * the sale code, SKU code and names that the mapping query reads, so LoadDataTable, RefreshData
 * and RefreshSheet must run in that order. Window and grid layout settings are saved on closing.
 */
using System;
using System.Data;
using MjLib;
using System.Windows;
using DevExpress.Xpf.Grid;
using MjWpfControls;
using J3Main.BaseClasses;
using DevExpress.XtraReports.UI;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;
using Newtonsoft.Json.Linq;

namespace J3Main
{
    public partial class PlayAuto20OrderSaveWindow : Window
    {
        /// <summary>
        /// Holds the order detail rows from LoadDataTable until RefreshSheet disposes it and
        /// replaces it with the mapping rows shown in the grid.
        /// </summary>
        public DataTable m_dtTable;
        ModPlayAuto20 m_ModPlayAuto;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Must be set by the caller before the window loads; LoadDataTable searches the order
        /// detail by it.
        /// </summary>
        public string m_sOrdNo { get; set; }
        /// <summary>
        /// Matched against pt_kcode in the mapping query.
        /// </summary>
        public string m_PlayAutoKey { get; set; }
        public string m_sC_Sale_Cd { get; set; }
        public string m_sSku_Cd { get; set; }
        public string m_sShop_Sale_Name { get; set; }
        public string m_sShop_Opt_Name { get; set; }

        public PlayAuto20OrderSaveWindow()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid config is keyed by the form config's ID, so the form config has to be
            // obtained first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_dtTable = null;

            m_ModPlayAuto = ModPlayAuto20.Instance;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Each step gates the next; any failure closes the window before the grid is ever
            // bound.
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

            InitSpread();

            if (!RefreshData())
            {
                Close();
                return;
            }

            // Runs after RefreshData because the query uses the fields it sets; with an empty
            // order table those fields stay null.
            RefreshSheet();
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Saves the window config, then the grid layout, while the window still exists.
            GMod.WindowClosingCommon(this, m_cfgForm);

            // cfg저장
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2)
            {
                switch (e.KeyboardDevice.Modifiers)
                {
                    case ModifierKeys.None:
                        break;
                }
            }

        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Runs after Loaded; if no PlayAuto site is registered, it shows a message and closes.
            if (!m_ModPlayAuto.CheckApiYn(GVar.Db))
            {
                MessageBox.Show("플레이오토 사이트가 등록되지 않았습니다.\n\n환경설정 [일반>1-10.플레이오토설정]에 사이트를 등록하여 주십시오.", Properties.Resources.Str01055);
                Close();
            }
        }

        private bool LoadDataTable()
        {
            // table이 null 이 아니면 dispose
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            m_dtTable = m_ModPlayAuto.PlayAutoOrderSearchDetail(GVar.Db, m_sOrdNo, false);

            // Only null counts as failure; an empty table still returns true.
            if (m_dtTable == null) return false;
            else return true;
        }

        private bool RefreshData()
        {
            // With zero rows nothing is filled and the method still returns true, so RefreshSheet
            // runs with null key fields.
            if(m_dtTable.Rows.Count > 0)
            {
                DataRow dr = m_dtTable.Rows[0];

                // The wide date range on wdate effectively disables date filtering, leaving an
                // exact match on the order's c_sale_cd.
                JObject pam = new JObject();
                pam.Add("date_type", "wdate");
                pam.Add("sdate", "2000-01-01");
                pam.Add("edate", "2040-12-31");
                pam.Add("search_key", "c_sale_cd");
                pam.Add("search_word", dr["c_sale_cd"].ToString());
                pam.Add("search_type", "exact");
                DataTable table = m_ModPlayAuto.PlayAutoProdSearchTotal(pam);
                // A null product search aborts the load; an empty result only means no master
                // product is registered.
                if (table == null) return false;

                // These four values drive GetSqlSelect_SingleProd's filters.
                m_sC_Sale_Cd = dr["c_sale_cd"].ToString();
                m_sShop_Sale_Name = dr["shop_sale_name"].ToString();
                m_sSku_Cd = dr["sku_cd"].ToString();
                m_sShop_Opt_Name = dr["shop_opt_name"].ToString();

                lblOrdStatus.Content = dr["ord_status"].ToString();
                txtShopId.Text = dr["shop_name"].ToString() + "(" + dr["shop_id"].ToString() + ")";
                txtShopOrdNo.Text = dr["shop_ord_no"].ToString();
                txtCSaleCd.Text = dr["c_sale_cd"].ToString();
                txtProdName.Text = dr["shop_sale_name"].ToString();
                txtShopSaleNo.Text = dr["shop_sale_no"].ToString();
                txtOptAddItemName.Text = dr["shop_opt_name"].ToString();
                txtSalePrice.Text = dr["sales"].ToString();
                txtSaleCnt.Text = dr["sale_cnt"].ToString();

                // Without a matching master product, both price boxes show a not-registered notice
                // instead of a number.
                if(table.Rows.Count == 0)
                {
                    txtCostPrice.Text = "마스터 상품 미등록";
                    txtSupplyPrice.Text = "마스터 상품 미등록";
                }
                else
                {
                    txtCostPrice.Text = table.Rows[0]["cost_price"].ToString();
                    txtSupplyPrice.Text = table.Rows[0]["supply_price"].ToString();
                }

                txtPayAmt.Text = dr["pay_amt"].ToString();
                txtDiscountAmt.Text = dr["discount_amt"].ToString();
                txtGift.Text = dr["gift_name"].ToString();
                txtSkuCd.Text = dr["sku_cd"].ToString();
                // Total outgoing quantity is the pack unit times the sold count, e.g. pack_unit 3
                // and sale_cnt 4 give 12.
                txtTotalOutQty.Text = (GMod.ConvertToInt(dr["pack_unit"]) * GMod.ConvertToInt(dr["sale_cnt"])).ToString();
                txtSkuName.Text = dr["prod_name"].ToString();
                txtAttri.Text = dr["prod_name"].ToString();
                txtSetSkuCd.Text = dr["set_cd"].ToString();
                txtUnitOutQty.Text = dr["pack_unit"].ToString();
                txtSkuSalePrice.Text = dr["sale_price"].ToString();
                txtSkuSkuCd.Text = dr["sku_prod_no"].ToString();
                txtTOutQtys.Text = dr["sku_opt_sale_cnt"].ToString();
                txtSkuProdName.Text = dr["shop_sale_name"].ToString();
                txtShipMethod.Text = dr["ship_method"].ToString();
                txtShipCost.Text = dr["ship_cost"].ToString();
                txtOrderName.Text = dr["order_name"].ToString();
                txtCarrName.Text = dr["carr_name"].ToString();
                txtInvoiceNo.Text = dr["invoice_no"].ToString();
                txtOrderId.Text = dr["order_id"].ToString();
                // Only the exact string "0" maps to N; any other value, including empty, shows Y.
                txtShipDelayYN.Text = dr["ship_delay_yn"].ToString() == "0" ? "N" : "Y";
                txtShipPlanDate.Text = dr["ship_plan_date"].ToString();
                txtOrderHTel.Text = dr["order_tel"].ToString();
                txtOrderTel.Text = dr["order_htel"].ToString();
                txtToName.Text = dr["to_name"].ToString();
                txtToName_eng.Text = dr["to_name_eng"].ToString();
                txtToZipCd.Text = dr["to_zipcd"].ToString();
                txtToTel.Text = dr["to_tel"].ToString();
                txtToHtel.Text = dr["to_htel"].ToString();
                txtToAddr.Text = dr["to_addr1"].ToString();
                txtDepot.Text = dr["depot_name"].ToString();
                txtShipMsg.Text = dr["ship_msg"].ToString();
                txtGprivateNo.Text = dr["gprivate_no"].ToString();
                txtNoticeMsg.Text = dr["gprivate_no"].ToString();
                txtPayTime.Text = dr["pay_time"].ToString();
                txtOrdTime.Text = dr["ord_time"].ToString();
                txtWdate.Text = dr["wdate"].ToString();
                txtOrdStatusMdate.Text = dr["ord_status_mdate"].ToString();
                txtOutOrderTime.Text = dr["out_order_time"].ToString();
                txtOutTime.Text = dr["out_time"].ToString();
                txtInvoiceSendTime.Text = dr["invoice_send_time"].ToString();
            }

            return true;
        }

        private void RefreshSheet()
        {
            // 품목 및 SKU 매핑
            string sql = GetSqlSelect_SingleProd();

            // Excludes product code 1 and the shipping-cost mapping rows.
            string where = string.Empty;
            where += " AND b.code <> 1";
            where += " AND a.pt_prod_name <> '배송비매핑'";
            if (where != string.Empty)
            {
                // Substring(4) drops the leading " AND", so the clause becomes " WHERE b.code <> 1
                // AND a.pt_prod_name <> ...".
                sql += " WHERE" + where.Substring(4);
            }
            sql += " ORDER BY a.pt_prod_name, a.pt_sku_name";

            // table이 null 이 아니면 dispose
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            // The previous order detail table was disposed just above; the grid now shows mapping
            // rows for this order.
            m_dtTable = GVar.Db.GetDataTable(sql, true, false);
            dataGrid1.ItemsSource = m_dtTable;
        }

        private string GetSqlSelect_SingleProd()
        {
            string sql = string.Empty;
            sql = "SELECT";
            sql += " a.pcode, b.name, b.norm, ";
            sql += " a.pt_prod_no, a.pt_prod_name, a.pt_sku_cd, a.pt_sku_name";
            sql += " FROM playauto20_prod AS a";
            sql += " INNER JOIN product_m AS b ON a.pcode = b.code";
            // The key filters sit in the INNER JOIN's ON clause, which filters rows the same way a
            // WHERE clause would.
            sql += "   AND a.pt_kcode='" + SqlStr(m_PlayAutoKey) + "'";
            sql += "   AND a.pt_prod_no='" + SqlStr(m_sC_Sale_Cd) + "'";
            // A SKU code selects the mapping by code; otherwise the option name is used. A null
            // m_sSku_Cd is not equal to string.Empty, so it takes the code branch and compares
            // against ''.
            if (m_sSku_Cd != string.Empty)
            {
                sql += "   AND a.pt_sku_cd='" + SqlStr(m_sSku_Cd) + "'";
            }
            else
            {
                sql += "   AND a.pt_sku_name='" + SqlStr(m_sShop_Opt_Name) + "'";
            }
            // With no sale code, the query narrows further by the product name and option name.
            if(m_sC_Sale_Cd == string.Empty)
            {
                sql += "   AND a.pt_prod_name='" + SqlStr(m_sShop_Sale_Name) + "'";
                sql += "   AND a.pt_sku_name='" + SqlStr(m_sShop_Opt_Name) + "'";
            }

            return sql;
        }

        private static string SqlStr(string value)
        {
            // Doubles single quotes so values can sit inside SQL string literals, e.g. A'B becomes
            // A''B; null is returned unchanged and concatenates as nothing.
            return value == null ? value : value.Replace("'", "''");
        }

        private void fbMapPcode_AfterFind(object sender, bool succ)
        {

        }
    }
}
