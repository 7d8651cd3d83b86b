/*
 * Shows how many complete units of a set product the current stock of its components can make. The
 * constructor takes the set's product code and, optionally, an office code and a storehouse code.
 * Window_Loaded fills in any missing codes through InitControls and closes the window when the
 * product is not flagged as a set. RefreshSheet then runs once the content is rendered: it loads
 * the first-level components, fills each one's current stock from stock_current, binds the rows to
 * the grid and shows the smallest whole count that the stock allows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using MjLib;
using MjWpfControls;

using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// Interaction logic for ProductSetStockViewDialog.xaml
    /// </summary>
    public partial class ProductSetStockViewDialog : Window
    {
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Component rows bound to the grid; cur_qty starts at 0 and is overwritten only for
        /// components that have a row in stock_current.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Set only by InitControls, and true only when the default-storehouse option is "2";
        /// RefreshSheet then drops the storehouse filter in the stock-share and non-WMS branches.
        /// It stays false when the caller passes a storehouse code.
        /// </summary>
        private bool m_bAllScodeUse;

        /// <summary>
        /// -1 means the code was not given; InitControls replaces a -1 office code and a -1
        /// storehouse code before RefreshSheet builds its stock query.
        /// </summary>
        private int m_iPcode = -1;
        private int m_iOcode = -1;
        private int m_iScode = -1;
        
        public ProductSetStockViewDialog(int _pcode, int _ocode = -1, int _scode = -1)
        {
            InitializeComponent();

            m_iPcode = _pcode;
            m_iOcode = _ocode;
            m_iScode = _scode;
            
            // The grid layout config is keyed by the form config's ID, so it must be created after
            // m_cfgForm.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            this.InitControls();

            // InitControls runs first, so the codes are filled in even on this path; a product
            // that is not a set shows an information message and the window closes.
            if (this.IsProductSet(this.m_iPcode) == false)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str14155, "");
                this.Close();
                return;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            // Saves the grid's column layout so that the next opening restores it.
            this.dataGrid1.MjSaveLayout();
        }

        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            // ContentRendered follows Loaded, so the office and storehouse codes are already
            // filled in when the stock is loaded.
            this.RefreshSheet();
        }

        private void InitControls()
        {
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);
            // Both quantity columns use the configured decimal count for quantities.
            this.dataGrid1.SetColumnTypeNumber("child_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("cur_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);


            // An office code of -1 falls back to the logged-in user's office.
            if (this.m_iOcode == -1)
            {
                this.m_iOcode = GVar.LoginUser.OfficeCode;
            }

            if (this.m_iScode == -1)
            {
                // The stored option under ProductManageUC's config defaults to "0". "0" takes the
                // lowest storehouse code of the user's office, "1" takes the storehouse on the
                // user's employees row, and "2" takes the user's storehouse and allows all
                // storehouses. Any other value leaves the code at -1.
                string sOpt = GMod.GetUserConfig("ProductManageUC").GetValue("기본창고기준", "0");

                switch (sOpt)
                {
                    case "0":
                        {
                            string sSario = string.Empty;
                            // ifnull(min(scode),'') returns an empty string when the office has no
                            // storehouse; the result goes through GMod.ConvertToInt.
                            sSario = "select ifnull(min(scode),'') as scode from office_x_storehouse where ocode = " + GVar.LoginUser.OfficeCode.ToString();

                            this.m_iScode = GMod.ConvertToInt(GVar.Db.ExecuteScalar(sSario, false));
                            m_bAllScodeUse = false;
                        }
                        break;
                    case "1":
                        {
                            string sSario = string.Empty;
                            sSario = "select scode from employees where code = " + GVar.LoginUser.UserCode.ToString();

                            this.m_iScode = GMod.ConvertToInt(GVar.Db.ExecuteScalar(sSario, false));
                            m_bAllScodeUse = false;
                        }
                        break;
                    case "2":
                        this.m_iScode = GVar.LoginUser.StoreHouseCode;
                        this.m_bAllScodeUse = true;
                        break;
                }
            }
            
        }

        private bool IsProductSet(int _pcode)
        {
            // A product counts as a set only when a product_m row has this code and set_yn = 1;
            // zero matching rows returns false.
            string where = string.Format("code = {0} AND set_yn = 1", _pcode);
            if (GVar.Db.GetRowCount("product_m", where) == 0)
            {
                return false;
            }

            return true;
        }

        private void RefreshSheet()
        {
            this.dataGrid1.ItemsSource = null;

            // 중첩세트가 아닌 1차 구성품을 위한 코드
            string sSario = "SELECT ps.child_pcode AS pcode, p.name AS pname, ps.child_qty, 0 AS cur_qty";
            sSario += " FROM product_set AS ps";
            sSario += " INNER JOIN product_m AS p ON p.code = ps.child_pcode";
            sSario += string.Format(" WHERE ps.parent_pcode = {0}", m_iPcode);
            sSario += " ORDER BY child_seq";

            // Rows come back in child_seq order. A null table returns early, and the grid stays
            // empty because ItemsSource was cleared above.
            this.m_dtTable = GVar.Db.GetDataTable(sSario);
            if (this.m_dtTable == null)
            {
                return;
            }

            string sPCodeList = string.Empty;
            string sGrpBy = string.Empty;

            // Joins the component codes into a comma list for the IN clause; codes 10 and 12
            // become "10,12" once the trailing comma is removed.
            for (int i = 0; i < this.m_dtTable.Rows.Count; i++)
            {
                sPCodeList += this.m_dtTable.Rows[i]["pcode"].ToString();
                sPCodeList += ",";
            }
            if (sPCodeList.Length > 0)
            {
                sPCodeList = sPCodeList.Remove(sPCodeList.Length - 1, 1);
            }

            sSario = "SELECT pcode, SUM(qty) AS qty";
            sSario += " FROM stock_current";
            sSario += " WHERE pcode in (" + sPCodeList + ")";

            // With stock sharing, only the storehouse is filtered, and not even that when all
            // storehouses are allowed. With WMS, both the office and the storehouse are fixed.
            // Otherwise the office is always fixed, and the storehouse only when not all
            // storehouses are allowed.
            if (GVar.ConfigDB.OptUseStockShare)
            {
                if (this.m_bAllScodeUse == false)
                {
                    sSario += string.Format(" AND scode = {0}", m_iScode);
                }
            }
            else
            {
                if (GVar.ConfigDB.AddonWms)
                {
                    sSario += string.Format(" AND scode = {0}", m_iScode);
                    sSario += string.Format(" AND ocode = {0}", m_iOcode);
                    // The WHERE clause already fixes the office and the storehouse, so also
                    // grouping by them still gives one row per pcode.
                    sGrpBy += string.Format(", ocode, scode");
                }
                else
                {
                    if (this.m_bAllScodeUse == false)
                    {
                        sSario += string.Format(" AND scode = {0}", m_iScode);
                        sSario += string.Format(" AND ocode = {0}", m_iOcode);
                    }                    
                    else
                    {
                        sSario += string.Format(" AND ocode = {0}", m_iOcode);                        
                    }
                }
            }

            sSario += " GROUP BY pcode";
            sSario += sGrpBy;

            DataTable dt = GVar.Db.GetDataTable(sSario);
            if (dt == null)
            {
                return;
            }

            try
            {
                // The primary key on pcode lets Rows.Find look up each component's total;
                // components with no stock row keep a cur_qty of 0.
                GVar.Db.CreateTablePrimaryKey(dt, "pcode");

                for (int i = 0; i < this.m_dtTable.Rows.Count; i++)
                {
                    DataRow row = this.m_dtTable.Rows[i];
                    DataRow r = dt.Rows.Find(row["pcode"]);
                    if (r != null)
                    {
                        row["cur_qty"] = r["qty"];
                        // AcceptChanges puts the filled row back in the Unchanged state.
                        row.AcceptChanges();
                    }
                }
            }
            catch
            {
            }
            finally
            {
                dt.Dispose();
            }



            this.dataGrid1.ItemsSource = this.m_dtTable;

            // The buildable count is the minimum of cur_qty / child_qty over all components. For
            // example, needing 2 with 7 in stock gives 3.5 and needing 1 with 10 in stock gives
            // 10, so the label shows floor(3.5) = 3.
            double value = double.MaxValue;
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow row = m_dtTable.Rows[i];
                double child_qty = GMod.ConvertToDouble(row["child_qty"]);
                double cur_qty = GMod.ConvertToDouble(row["cur_qty"]);
                double calc = 0.0d;
                // A component with a child_qty of 0 gives a calc of 0 and so forces the result to
                // 0.
                if (child_qty != 0)
                {
                    calc = cur_qty / child_qty;
                }

                // Negative ratios, which come from negative stock, are skipped and do not lower
                // the minimum.
                if (calc >= 0.0d)
                {
                    if (value > calc)
                    {
                        value = calc;
                    }
                }
            }

            // With no component rows, the minimum is never set and 0 is shown.
            if (value == double.MaxValue)
            {
                value = 0.0d;
            }

            this.lbProductSetStockCnt.Content = String.Format("{0}", Math.Floor(value));
        }
    }
}
