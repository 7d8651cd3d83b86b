/*
 * Builds a pivot report of shipped quantities, with one row per product and one added column per
 * customer, for a chosen date range, office and two product groups. RefreshSheet runs three
 * queries: the first gives the product rows in m_dtTable, the second gives the customer list that
 * becomes "comp_"+ccode grid and table columns, and the third gives per product/customer quantity
 * sums, which SetSumQty writes into those cells and totals into qty. Filter choices and the
 * customer column width live in m_cfgForm. That object must be loaded before m_cfgGrid because the
 * grid settings are keyed by its ID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// 상품별 거래처 출하 현황 UC
    /// </summary>

    [DesignTimeVisible(false)]
    public partial class ProductCustomerReportUC : MdiChildCommon
    {
        /// <summary>
        /// Product rows from the last successful product query plus one Double column per customer;
        /// it becomes the grid's ItemsSource once the cells are filled.
        /// </summary>
        private System.Data.DataTable   m_dtTable           = null;
        /// <summary>
        /// Per-user form settings holding the two product group selections and the customer column
        /// width under the keys used below.
        /// </summary>
        private MjLib.IConfigManager    m_cfgForm           = null;
        private MjLib.IConfigManager    m_cfgGrid           = null;

        public ProductCustomerReportUC()
        {
            InitializeComponent();
            m_cfgForm           = GMod.GetUserConfig(this.GetType().Name, 1);
            // Depends on m_cfgForm already being loaded, since the grid settings are looked up by
            // its ID.
            m_cfgGrid           = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common setup fails, the window closes before any combo box or grid column is
            // prepared.
            if(!InitControls())
            {
                Close();
                return;
            }
        }
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Form settings are stored first, then the grid's own layout is saved.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();

        }
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch(e.Key)
            {
                case Key.F5:// 조회
                    // Shortcuts act only without modifier keys, so combinations such as Ctrl+F5
                    // are left alone.
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnQuery);
                    }
                    break;
                case Key.F7:// 출력
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnPrint);
                    }
                    break;
                case Key.F8:// 엑셀
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnExcel);
                    }
                    break;
            }
        }
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the print authority; without it an information message is shown and
            // nothing is printed.
            if(!GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE, false, true))
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }


            MjWpfControls.MjDataGridPrintContent printInfo = new MjWpfControls.MjDataGridPrintContent();
            printInfo.Header.Title      = this.Title;
            printInfo.Header.LeftText   = GVar.LoginUser.OfficeName;
            // The centre header is a text resource followed by the two selected dates joined by "
            // ~ " and closed with a parenthesis.
            printInfo.Header.CenterText = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ")";

            printInfo.IsLandscape = true;
            // When a customer column width is configured, auto-width is turned off for printing so
            // the fixed widths carry over to the page; the saved setting is put back in finally
            // even if the print dialog throws.
            bool bPrintAutoWidth = dataview.PrintAutoWidth;
            if(GetCompColWidth() > 0)
            {
                dataview.PrintAutoWidth = false;
            }
            try
            {
                dataGrid1.PrintDialog(printInfo,false,null,true);
            }
            finally
            {
                dataview.PrintAutoWidth = bPrintAutoWidth;
            }
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The dialog receives m_cfgForm itself; on OK the possibly changed width is applied to
            // the customer columns already on the grid.
            ProductCustomerOptionWindow window = new ProductCustomerOptionWindow(m_cfgForm);
            window.Owner = Window.GetWindow(this);

            var bResult = window.ShowDialog();
            if (bResult == true)
            {
                ApplyCompColWidth();
            }
        }
        private int GetCompColWidth()
        {
            // A zero, negative or missing setting means no fixed width, e.g. "120" gives 120 and
            // "-5" gives 0.
            int iWidth = GMod.ConvertToInt(m_cfgForm.GetValue("상품/거래처별_거래처컬럼너비", "0"));
            if (iWidth <= 0)
                return 0;
            return iWidth;
        }
        private void ApplyCompColWidth()
        {
            int iWidth = GetCompColWidth();
            if (iWidth <= 0)
                return;

            // Only columns whose field starts with "comp_" are resized; product columns keep their
            // widths, and a width of 0 changes nothing.
            for (int i = 0; i < dataGrid1.Columns.Count; i++)
            {
                if (dataGrid1.Columns[i].FieldName.StartsWith("comp_"))
                    dataGrid1.Columns[i].Width = iWidth;
            }
        }
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #region 그외
        private bool InitControls()
        {
            if(!LoadedCommon(m_cfgForm))
                return false;


            // AddonOfficesDirector selects a different office list parameter; either way the login
            // office is preselected under an ALL top item.
            if(GVar.ConfigDB.AddonOfficesDirector)
                Modules.FillComboBoxUtil.Fill(cmbOffice , DbObject.OfficesTable.GetFillComboBoxData(false, 1), _topItemType: Modules.FillComboBoxUtil.TopItemType.ALL, _selectedValue: GVar.LoginUser.OfficeCode);
            else
                Modules.FillComboBoxUtil.Fill(cmbOffice , DbObject.OfficesTable.GetFillComboBoxData(false, 0), _topItemType: Modules.FillComboBoxUtil.TopItemType.ALL, _selectedValue: GVar.LoginUser.OfficeCode);
            // Non-admin users stay locked to the preselected office.
            if (!GVar.LoginUser.IsAdmin)
                cmbOffice.IsEnabled = false;
            // Restores the last saved product group choices, falling back to "-1" when none has
            // been stored.
            Modules.FillComboBoxUtil.Fill(cmbProductCategory2, DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), _topItemType: Modules.FillComboBoxUtil.TopItemType.ALL, _selectedValue: m_cfgForm.GetValue("상품/거래처별_상품그룹1", "-1"));
            Modules.FillComboBoxUtil.Fill(cmbProductCategory3, DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), _topItemType: Modules.FillComboBoxUtil.TopItemType.ALL, _selectedValue: m_cfgForm.GetValue("상품/거래처별_상품그룹2", "-1"));


            // Needs m_cfgGrid from the constructor; the date picker then defaults to the current
            // month.
            InitSpread();

            dtpDate.ThisMonth();

            return true;
        }
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            // The quantity total column uses the configured number of quantity decimals.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);

            // The purchase price column is visible only to users allowed to see buy prices.
            if (GVar.Auth.IsShowBuyPrice)
            {
                dataGrid1.SetColumnHidden("buyprice", false);
            }
            else
            {
                dataGrid1.SetColumnHidden("buyprice", true);
            }

            GMod.bcodeSetting(dataGrid1, false);
        }
        ///<summary>
        /// 출하별거래처 보고서
        /// </summary>
        private void RefreshSheet(bool isSkipMsgBox = false)
        {
            // Removes customer columns left from the previous refresh by walking back from the
            // last column and stopping at the first one without "comp_"; this works because
            // customer columns are always appended after the fixed ones, and indexes 0 and 1 are
            // never removed.
            for (int i = dataGrid1.Columns.Count - 1; i > 1; i--)
            {
                if (!dataGrid1.Columns[i].FieldName.Contains("comp_"))
                {
                    break;
                }
                dataGrid1.Columns.RemoveAt(i);
            }
            for (int i = 0; i < dataGrid1.TotalSummary.Count; i++)
            {
                if (dataGrid1.TotalSummary[i].FieldName.Contains("comp_"))
                {
                    dataGrid1.TotalSummary.RemoveAt(i);
                }
            }

            string sql = string.Empty;

            // 상품별 SQL
            sql = string.Empty;
            // One row per product sold in the range; qty starts as 0.0 and is overwritten by
            // SetSumQty with the row's customer total.
            sql += " SELECT p.code2, p.name as pname, pd.buyprice, sd.pcode, p.norm, p.unit, 0.0 as qty";
            sql += " ,p.pce_bcode1, p.pce_bcode2, p.pce_bcode3, p.box_bcode1, p.box_bcode2, p.box_bcode3 ";
            sql += " FROM sale_m as s";
            sql += " INNER JOIN sale_d as sd on (s.midx = sd.midx)";
            sql += " INNER JOIN product_m as p on (sd.pcode = p.code)";
            // Buy price comes from the product_d row of the login user's office, whatever office
            // the combo box selects.
            sql += " INNER JOIN product_d as pd on (pd.pcode = p.code AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            sql += " INNER JOIN customers as c on (s.ccode = c.code)";
            // With AddonOfficesDirector, the office_x_office join keeps only sales of offices
            // linked under the login office.
            if (GVar.ConfigDB.AddonOfficesDirector)
                sql += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            sql += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            // Index 0 is the ALL top item, so no office condition is added for it.
            if(cmbOffice.SelectedIndex > 0)
            {
                sql += " AND s.ocode = " + GMod.ConvertToInt(cmbOffice.SelectedValue?.ToString()).ToString();
            }
            // The product group filters appear only in this query; they decide which product rows
            // exist, and later sums are written only onto these rows.
            if (cmbProductCategory2.SelectedIndex > 0)
            {
                sql += " AND p.prod_cate_code2 = " + GMod.ConvertToInt(cmbProductCategory2.SelectedValue?.ToString()).ToString();
            }
            if (cmbProductCategory3.SelectedIndex > 0)
            {
                sql += " AND p.prod_cate_code3 = " + GMod.ConvertToInt(cmbProductCategory3.SelectedValue?.ToString()).ToString();
            }
            sql += " GROUP BY p.code2, p.name, pd.buyprice, sd.pcode, p.norm, p.unit";
            sql += " ,p.pce_bcode1, p.pce_bcode2, p.pce_bcode3, p.box_bcode1, p.box_bcode2, p.box_bcode3 ";
            sql += " ORDER BY sd.pcode";

            try
            {
                // On a query failure the shared exception handler runs and the method stops
                // without touching ItemsSource.
                m_dtTable = GVar.Db.GetDataTable(sql);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }
            // With no products, a float message shows for 1000 ms and the customer columns are not
            // built.
            if (m_dtTable.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, showTime: 1000);
                this.Cursor = Cursors.Arrow;
                return;
            }

            // 컬럼 SQL
            sql = string.Empty;
            // Distinct customers with sales in the same date, office and office-link scope; each
            // becomes one grid column.
            sql += " SELECT s.ccode, c.comp_name, c.code2";
            sql += " FROM sale_m as s";
            sql += " INNER JOIN customers as c on (s.ccode = c.code)";
            if (GVar.ConfigDB.AddonOfficesDirector)
                sql += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            sql += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            if (cmbOffice.SelectedIndex > 0)
            {
                sql += " AND s.ocode = " + GMod.ConvertToInt(cmbOffice.SelectedValue?.ToString()).ToString();
            }
            sql += " GROUP BY s.ccode, c.comp_name, c.code2";

            System.Data.DataTable dtCompany = null;
            try
            {
                dtCompany = GVar.Db.GetDataTable(sql);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }
            if (dtCompany.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, showTime: 1000);
                this.Cursor = Cursors.Arrow;
                return;
            }
            // Column additions are batched between BeginUpdate and EndUpdate, and totals are
            // rebuilt from scratch: first the qty sum, then one sum per customer column.
            dataGrid1.Columns.BeginUpdate();
            dataGrid1.TotalSummary.Clear();
            dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum, false, null);

            int iCompColWidth = GetCompColWidth();

            for (int i = 0; i < dtCompany.Rows.Count; i++)
            {
                DevExpress.Xpf.Grid.GridColumn col = new DevExpress.Xpf.Grid.GridColumn();
                col.Header = dtCompany.Rows[i]["comp_name"].ToString();
                // Name and FieldName share "comp_"+ccode, e.g. ccode 37 gives "comp_37";
                // ApplyCompColWidth and the removal loop match this prefix, and the same name
                // added to m_dtTable binds the column.
                col.Name = "comp_" + dtCompany.Rows[i]["ccode"].ToString();
                col.FieldName = "comp_" + dtCompany.Rows[i]["ccode"].ToString();
                col.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                if (iCompColWidth > 0)
                {
                    col.Width = iCompColWidth;
                }

                dataGrid1.Columns.Add(col);

                // Cells of this Double column stay DBNull for a product the customer did not buy,
                // because SetSumQty writes only matched pairs.
                m_dtTable.Columns.Add(col.FieldName, typeof(Double));

                dataGrid1.SetColumnTypeNumber(col.FieldName, GVar.ConfigDB.OptQtyDecNum, false, false, true);
                dataGrid1.AddTotalSummary(col.FieldName, GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum, false, null);
            }
            dataGrid1.Columns.EndUpdate();

                sql = string.Empty;
            // Sums quantities per product and customer under the same date and office filters as
            // the customer query; its extra inner joins only narrow that query, so every ccode it
            // returns has a matching column.
            sql += "SELECT sd.pcode, p.name, s.ccode, c.comp_name, SUM(sd.qty) as sumqty";
            sql += " FROM sale_m as s";
            sql += " INNER JOIN sale_d as sd on (s.midx = sd.midx)";
            sql += " INNER JOIN product_m as p on (sd.pcode = p.code)";
            sql += " INNER JOIN product_d as pd on (pd.pcode = p.code AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            sql += " INNER JOIN customers as c on (s.ccode = c.code)";
            if (GVar.ConfigDB.AddonOfficesDirector)
                sql += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            sql += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            if (cmbOffice.SelectedIndex > 0)
            {
                sql += " AND s.ocode = " + GMod.ConvertToInt(cmbOffice.SelectedValue?.ToString()).ToString();
            }
            sql += " GROUP BY sd.pcode, s.ccode, c.comp_name , p.name";
            sql += " ORDER BY sd.pcode";
            
            try
            {
                dtCompany = GVar.Db.GetDataTable(sql);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }
            SetSumQty(dtCompany);
            // The table is bound only after all customer cells and qty totals are filled.
            dataGrid1.ItemsSource = m_dtTable;
            this.dataGrid1.Focus();
            this.Cursor = Cursors.Arrow;
        }
        private void SetSumQty(System.Data.DataTable _table)
        {
            double sum = 0;
            double value = 0;
            // Maps "pcode|ccode" to the summed quantity from the third query.
            var lookup = new Dictionary<string, double>();
            foreach (System.Data.DataRow _row in _table.Rows)
            {
                string key = _row["pcode"].ToString();
                string outkey = _row["ccode"].ToString();
                double val = Convert.ToDouble(_row["sumqty"]);

                string newkey = key + "|" + outkey;

                lookup[newkey] = val;
            }

            // For each product row, every query row with the same pcode writes its quantity into
            // that customer's column and adds it to the row total, e.g. rows (P,10,5) and (P,20,3)
            // give comp_10=5, comp_20=3 and qty=8; a product with no match ends with qty 0.
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                sum = 0;
                for (int j = 0; j < _table.Rows.Count; j++)
                {
                    if (_table.Rows[j]["pcode"].ToString() == m_dtTable.Rows[i]["pcode"].ToString())
                    {
                        string key = m_dtTable.Rows[i]["pcode"].ToString() + "|" + _table.Rows[j]["ccode"].ToString();

                        if (lookup.TryGetValue(key, out value))
                        {
                            m_dtTable.Rows[i]["comp_" + _table.Rows[j]["ccode"].ToString()] = value;
                            sum += value;
                        }
                    }
                }
                m_dtTable.Rows[i]["qty"] = sum;
            }
        }
        #endregion //그외

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty for the selection made while the combo box is filled, so only
            // a later change clears the grid and stale data for the old office is not left on
            // screen.
            if (e.RemovedItems.Count == 0)
                return;
            dataGrid1.ItemsSource = null;
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // Once the content is rendered, the window closes if the user lacks authority for this
            // form's type name.
            if(!GVar.Auth.CheckAuth(this.GetType().Name))
            {
                Close();
                return;
            }
        }

        private void cmbProductCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            // Stores the selection under the same key InitControls reads; a null selection writes
            // the stored value back unchanged.
            if (cmbProductCategory2.SelectedValue != null)
                m_cfgForm.SetValue("상품/거래처별_상품그룹1", cmbProductCategory2.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("상품/거래처별_상품그룹1", m_cfgForm.GetValue("상품/거래처별_상품그룹1", "-1"));
        }

        private void cmbProductCategory3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            // Same rule as the first product group, using the second group's key.
            if (cmbProductCategory3.SelectedValue != null)
                m_cfgForm.SetValue("상품/거래처별_상품그룹2", cmbProductCategory3.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("상품/거래처별_상품그룹2", m_cfgForm.GetValue("상품/거래처별_상품그룹2", "-1"));
        }
    }
}
