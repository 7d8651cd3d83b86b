/*
 * Shows the stock-raising movement history for one office and storehouse in a grid, with a running
 * quantity balance per row. The constructor loads the per-user form and grid settings and creates
 * the search-field dialog, all keyed by the form config ID. When the window loads, LoadedCommon
 * must succeed before InitView fills the combo boxes and registers the searchable product columns,
 * and then RefreshSheet runs the first query. RefreshSheet builds one SQL query from the selected
 * combo values, the free-text search, the fields chosen in the search dialog and an optional stock
 * number, then computes a cumulative total down the rows in query order. The Query button and the
 * Enter key in the search box both run the query again.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.Modules;
using MjLib.DB;
using J3Main.DbObject;

namespace J3Main.Stockrasing
{
    [System.ComponentModel.DesignTimeVisible(false)]
    /// <summary>
    /// StockRaisingHistoryUC.xaml
    /// </summary>
    public partial class StockRaisingHistoryUC : MdiChildCommon
    {
        /// <summary>
        /// The ID of m_cfgForm is the key for both the grid settings and the search-dialog
        /// settings.
        /// </summary>
        IConfigManager m_cfgForm; IConfigManager m_cfgGrid;
        FindSetupWindow m_FindSetupWindow;

        public StockRaisingHistoryUC()
        {
            this.InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // This must come after m_cfgForm is assigned, because its ID is the key here.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // The search dialog stores its settings under the form config ID plus "_FindSetup".
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
        }

        /// <summary>로딩</summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load fails, the form closes and neither the view setup nor the query
            // runs.
            if (!LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            this.InitView();

            this.RefreshSheet();
        }

        private void InitView()
        {
            // The storehouse list is limited to the login user's office. TopItemType.NONE adds no
            // extra top entry, so the user's own storehouse and office are the initial selections.
            this.cmbStoreHouses.Fill(StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""),
                FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);
            this.cmbOffice.Fill(OfficesTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);

            // Each AddA registers a product_m column (alias pm) with a caption and a match
            // operator. Code and barcode columns use StartsWith, and free-text columns use LIKE.
            m_FindSetupWindow.AddA("pm.code1", Properties.Resources.Str00081, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("pm.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("pm.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("pm.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("pm.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("pm.pce_bcode1", Properties.Resources.Str02921, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("pm.pce_bcode2", Properties.Resources.Str01344, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("pm.pce_bcode3", Properties.Resources.Str01345, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("pm.box_bcode1", Properties.Resources.Str01346, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("pm.box_bcode2", Properties.Resources.Str01347, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("pm.box_bcode3", Properties.Resources.Str01348, FindSetupWindow.OperatorType.StartsWith, true);
            // The three bowl barcode columns can be searched only when GVar.IsBowlUse is set.
            if (GVar.IsBowlUse)
            {
                m_FindSetupWindow.AddA("pm.bowl_bcode1", Properties.Resources.Str02957, FindSetupWindow.OperatorType.StartsWith, true);
                m_FindSetupWindow.AddA("pm.bowl_bcode2", Properties.Resources.Str02958, FindSetupWindow.OperatorType.StartsWith, true);
                m_FindSetupWindow.AddA("pm.bowl_bcode3", Properties.Resources.Str02960, FindSetupWindow.OperatorType.StartsWith, true);
            }
            // Ten user-defined columns take their caption from config, or fall back to a resource
            // caption plus the index. For example, when i = 3 and the config value is empty, the
            // caption is Str01794 followed by "3".
            for (int i = 1; i <= 10; i++)
            {
                string strColCaption = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i, "");
                if (strColCaption != string.Empty)
                {
                    m_FindSetupWindow.AddA("pm.user_define" + i, strColCaption, FindSetupWindow.OperatorType.StartsWith, true);
                }
                else
                {
                    m_FindSetupWindow.AddA("pm.user_define" + i, Properties.Resources.Str01794 + i, FindSetupWindow.OperatorType.StartsWith, true);
                }
            }
            // This column is offered only when the AddonGodo5 flag is set.
            if (GVar.ConfigDB.AddonGodo5)
            {
                m_FindSetupWindow.AddA("pm.godo5_code", "고도몰5자체코드", FindSetupWindow.OperatorType.LIKE, true);
            }
            m_FindSetupWindow.AddA("pm.note", Properties.Resources.Str14203, FindSetupWindow.OperatorType.LIKE, true);

            // This runs after every field has been registered.
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this.Owner;
        }

        private void RefreshSheet()
        {
            string sql = "";
            // qnt_in holds sd.qnt only for type 0 and qnt_out only for type 1; otherwise each
            // holds an empty string. tot is an empty placeholder that the loop below fills.
            sql = "SELECT pm.code AS pcode, pm.name AS pname, sd.dealdate, sm.stockno, c.comp_alias, if(sd.type = 0, sd.qnt, '') AS qnt_in, if(sd.type = 1, sd.qnt, '') AS qnt_out, sd.type, '' as tot,";
            // The CASE maps stype 0–5 to fixed labels, and any other stype gives NULL for
            // inputType.
            sql += " case";
            sql += " when sd.stype = 0 then '임의생성' ";
            sql += " when sd.stype = 1 then '장부식 매입등록' ";
            sql += " when sd.stype = 2 then '장부식 매출등록' ";
            sql += " when sd.stype = 3 then '기초재고 등록' ";
            sql += " when sd.stype = 4 then '창고/사업장간 재고이동' ";
            sql += " when sd.stype = 5 then '재고조정 내역' ";
			sql += " end AS inputType";
            sql += "  FROM stock_raising_m AS sm";
            sql += " INNER JOIN stock_raising_d AS sd ON sm.midx = sd.midx";
            sql += " INNER JOIN product_m AS pm ON sm.pcode = pm.code";
            sql += " INNER JOIN storehouses AS sh ON sm.scode = sh.code";
            // Only the customer join is LEFT, so rows without a customer still appear with a null
            // comp_alias. The INNER joins drop rows that have no matching product, storehouse or
            // office.
            sql += " LEFT JOIN customers AS c ON sd.ccode = c.code";
            sql += " INNER JOIN offices AS o ON sd.ocode = o.code";
            sql += " WHERE sd.ocode = " + cmbOffice.SelectedValue + " AND sd.scode = " + cmbStoreHouses.SelectedValue;
            // The text search is applied only when the text is non-empty and at least one field is
            // selected in the search dialog.
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                sql += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false, false) + ")";
            }
            if (!string.IsNullOrEmpty(txtFindStock.Text))
            {
                // Backslashes and single quotes are doubled before the stock number is placed
                // inside the quoted literal.
                sql += string.Format(" AND sm.stockno = '{0}'", txtFindStock.Text.Replace("\\", "\\\\").Replace("'", "''"));
            }
            // Rows with an empty stock number are always excluded.
            sql += " AND sm.stockno <> '' ";
            sql += " ORDER BY";
            // This order decides the running total: creation time first, then master index and
            // line sequence.
            sql += " sd.data_created, sm.midx, sd.midx, sd.seq";

            // A null result leaves the grid as it was.
            DataTable dataTable = GVar.Db.GetDataTable(sql);
            if (dataTable != null)
            {
                // With zero rows, the grid is cleared and a floating message is shown with the
                // value 1000.
                if (dataTable.Rows.Count == 0)
                {
                    this.dataGrid1.ItemsSource = null;
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
                }
                else
                {
                    // Type 0 adds qnt_in and type 1 subtracts qnt_out. Any other type leaves the
                    // total unchanged, but tot is still written. For example, rows of in 10, out 3
                    // and in 5 give tot values of 10, 7 and 12.
                    double total = 0;
                    foreach (DataRow r in dataTable.Rows)
                    {
                        switch (GMod.ConvertToInt(r["type"]))
                        {
                            case 0:
                                total += GMod.ConvertToDouble(r["qnt_in"]);
                                break;
                            case 1:
                                total -= GMod.ConvertToDouble(r["qnt_out"]);
                                break;
                        }
                        r["tot"] = total;
                    }
                    this.dataGrid1.ItemsSource = dataTable;
                }
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea)
        {
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter goes through the Query button's click, so it takes the same path as a button
            // click. Setting Handled stops further processing of the key.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            // The dialog opens relative to the setup button.
            this.m_FindSetupWindow.ShowDialog(this.btnFindSetup);
        }

        private void chkStockZeroInc_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Runs the query again using the current combo selections and search text.
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }

        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
        }

        private void tableView1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void dataGrid2_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
        }

        private void tableView1_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
        }
    }
}
