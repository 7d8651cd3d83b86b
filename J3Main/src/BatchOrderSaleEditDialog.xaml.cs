/*
 * Bulk-assigns a delivery employee, a delivery vehicle, or both to a set of order masters passed
 * in by the caller. The constructor chooses the buy or sale family of order tables from the
 * BizMode, and shows the vehicle panel only in sale mode with the weblink add-on on. On save, the
 * user confirms each filled field, and then one UPDATE runs per order master. When an employee was
 * chosen and the update touched a row, the slip linked through the order's sd table gets the same
 * charge code, and the sale entry screens are notified. Window settings are restored on load and
 * saved on close through the per-form user config.
 */
using DevExpress.Mvvm;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using FluentFTP;
using J3Main.DbObject;
using J3Main.Modules;
using System.Data.OleDb;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using J3Main.UserControls;
using static J3Main.Modules.DateTimeUtil;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace J3Main
{
    /// <summary>
    /// BatchOrderSaleEditDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BatchOrderSaleEditDialog : Window
    {
        private BizMode m_bizMode;
        private SaleOrdItem_m[] m_item_m;
        IConfigManager m_cfgForm;
        string m_TableM;
        string m_TableD;
        string m_TableSD;
        string m_TableD_sale;
        /// <summary>
        /// All later SQL takes its table names from these four fields, so BizMode.BUY switches
        /// every query to the buy_* tables; any other mode uses the sale_* tables.
        /// </summary>
        public BatchOrderSaleEditDialog(BizMode _bizmode, SaleOrdItem_m[] _item_m)
        {
            InitializeComponent();

            this.m_bizMode = _bizmode;
            if (this.m_bizMode == BizMode.BUY)
            {
                this.m_TableM = "buy_ord_m";
                this.m_TableD = "buy_ord_d";
                this.m_TableSD = "buy_ord_sd";
                this.m_TableD_sale = "buy_d";
            }
            else
            {
                this.m_TableM = "sale_ord_m";
                this.m_TableD = "sale_ord_d";
                this.m_TableSD = "sale_ord_sd";
                this.m_TableD_sale = "sale_d";
            }
            this.m_item_m = _item_m;
            // The vehicle picker stays at its XAML visibility unless both conditions hold, so in
            // buy mode only the employee can normally be set.
            if (GVar.ConfigDB.AddonWeblink && this.m_bizMode == BizMode.SALE)
            {
                
                this.spVehicle.Visibility = System.Windows.Visibility.Visible;
            }
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 0);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            InitControls();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            // A No answer to either prompt cancels the whole save, even if the other field was
            // already confirmed.
            if (!string.IsNullOrEmpty(fbEmployees.Text) && MjLib.MsgBox.ShowYesNo(string.Format("선택한 {0} 건의 배송담당을 [{1}] 으로 변경하시겠습니까?", m_item_m.Length, fbEmployees.Text), Properties.Resources.Str05088) == MessageBoxResult.No)
                return;

            if (!string.IsNullOrEmpty(fbVehicle.Text) && MjLib.MsgBox.ShowYesNo(string.Format("선택한 {0} 건의 배송차량을 [{1}] 으로 변경하시겠습니까?", m_item_m.Length, fbVehicle.Text), Properties.Resources.Str05088) == MessageBoxResult.No)
                return;

            string strQuery = string.Empty;
            // With neither field filled, the method returns without setting DialogResult, so the
            // dialog stays open.
            if (string.IsNullOrEmpty(fbEmployees.Text) && string.IsNullOrEmpty(fbVehicle.Text))
                return;
            foreach (SaleOrdItem_m item in m_item_m)
            {
                // Example with employee code 12, vehicle 3 and midx 500 in sale mode: "UPDATE
                // sale_ord_m SET  charge_code_delivery = 12, tracking_number = COALESCE(...),
                // vehicle_code = 3 WHERE midx = 500".
                strQuery = string.Format("UPDATE {0} SET ", m_TableM);
                if (!string.IsNullOrEmpty(fbEmployees.Text))
                {
                    strQuery += string.Format(" charge_code_delivery = {0}", fbEmployees.Code);
                    // tracking_number takes the employee's empl_no, or an empty string when no
                    // employees row has that code.
                    strQuery += string.Format(", tracking_number = COALESCE((SELECT empl_no FROM employees WHERE code = {0}), '')", fbEmployees.Code);
                }
                if (!string.IsNullOrEmpty(fbVehicle.Text))
                {
                    // The comma is added only when the employee clause came first, so a
                    // vehicle-only update starts directly with vehicle_code.
                    if (!string.IsNullOrEmpty(fbEmployees.Text))
                        strQuery += ", ";

                    strQuery += string.Format("vehicle_code = {0}", fbVehicle.GetCodeToInt(0));
                }

                strQuery += string.Format(" WHERE midx = {0}", item.midx);

                // The follow-up steps run only when the UPDATE reported at least one affected row.
                if (GVar.Db.ExecuteNonQuery(strQuery) > 0)
                {
                    if (!string.IsNullOrEmpty(fbEmployees.Text))
                    {
                        // The sd table maps the order to the slip it produced; a missing row or an
                        // empty dest_midx skips the charge-code copy.
                        DataRow dr = GVar.Db.GetDataRow(string.Format("SELECT dest_midx FROM {0} WHERE midx = {1}", m_TableSD, item.midx));

                        if (dr != null && !dr["dest_midx"].ToString().Equals(""))
                        {
                            GVar.Db.ExecuteNonQuery(string.Format("UPDATE {0} SET charge_code = {1} WHERE midx = {2}", m_TableD_sale, fbEmployees.Code, dr["dest_midx"]));
                        }

                        // The PC setting "0" notifies both sale entry screens; any other value
                        // notifies only SaleSaveUC2. Notifications are sent once per updated
                        // order.
                        if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
                        {
                            SaleSaveUC.SendDataChangedMsg(m_bizMode, 2);
                            SaleManageUC.SendDataChangedMsg(m_bizMode, 1);
                        }
                        else
                        {
                            SaleSaveUC2.SendDataChangedMsg(m_bizMode, 2);
                        }
                    }
                }
            }
            // DialogResult is true even if some UPDATEs affected no rows.
            DialogResult = true;
        }

        private bool InitControls()
        {
            return true;
        }

        /// <summary>
        /// Carries only the order master key used in every WHERE clause.
        /// </summary>
        public class SaleOrdItem_m
        {
            public int midx
            {
                get;
                set;
            }
        }
    }
}
