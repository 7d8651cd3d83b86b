/*
 * Builds a report of each product's bill-of-materials lines, giving every component a unit cost
 * and a required amount, and shows the result in a grid with subtotals. On load it chooses the
 * product search dialog from PC settings, fills the BOM sequence combo and registers the
 * searchable fields. The Query button runs RefreshSheet, as do F5, Enter in the find box and
 * filter changes. RefreshSheet calls DataQuery, which joins GetSqlSelect with a WHERE clause built
 * from the filters and loads m_dtTable. It then prices each row, has the grid insert subtotal
 * rows, and copies product columns into those subtotal rows from the row above.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using System.Collections.Generic;

namespace J3Main
{
    /// <summary>
    /// MakeProductPriceReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class MakeProductPriceReportUC : MdiChildCommon
    {
        /// <summary>
        /// The current result, shared by DataQuery and RefreshSheet and bound to the grid; it is
        /// disposed and replaced on every query.
        /// </summary>
        DataTable m_dtTable;
        IConfigManager m_cfgForm; // 폼설정 담당 객체
        IConfigManager m_cfgGrid; // 그리드설정 담당 객체
        /// <summary>
        /// Holds the selectable search fields; its saved settings use a config keyed by the form ID
        /// plus "_FindSetup", and it is closed together with the form.
        /// </summary>
        FindSetupWindow m_FindSetupWindow;

        /// <summary>
        /// Passed to BomListSeqTable and BomListSeqManageWindow to choose which BOM sequences are
        /// listed.
        /// </summary>
        BomMode m_BomMode;

        public MakeProductPriceReportUC()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // The grid config is keyed by the form config's ID, so the form config must be created
            // first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
        }

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When LoadedCommon returns false the form closes before any control is set up.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            //상품조회폼 상품검색창1호출_여부
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params tmpParam = new ProductDalvazoFindWindow.Params("");
                tmpParam.IsAllowMultiSelect = true;
                tmpParam.IsMultiQtyView = false;
                fbProduct.Parms = tmpParam;
            }
            else
            {
                // bool.Parse accepts only "True" or "False" in any case; any other stored value
                // throws.
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    ProductInformalFindWindow.Params tmpParam = new ProductInformalFindWindow.Params("");
                    tmpParam.IsAllowMultiSelect = true;
                    tmpParam.IsMultiQtyView = false;
                    fbProduct.Parms = tmpParam;
                }
                else
                {
                    // All three search windows get the same settings: multi-select on and the
                    // quantity column off, so the box can return several codes through
                    // ResultMutiCode.
                    ProductFindWindow.Params tmpParam = new ProductFindWindow.Params("");
                    tmpParam.IsAllowMultiSelect = true;
                    tmpParam.IsMultiQtyView = false;
                    fbProduct.Parms = tmpParam;
                }
            }

            // DataQuery treats the first combo entry as no filter, because it only adds a sequence
            // condition when SelectedIndex is greater than 0.
            FillComboBoxUtil.Fill(cmbBomListSeq, BomListSeqTable.GetFillComboBoxData(m_BomMode), FillComboBoxUtil.TopItemType.ALL, null);

            // Field names are SQL expressions that use the aliases p, a and p2 from GetSqlSelect,
            // so changing an alias there needs matching changes here; code fields match with
            // EQUAL, text fields with LIKE.
            m_FindSetupWindow.AddA("p.code1", "제품코드", FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("p.name", "제품명", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("p.norm", "제품규격", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("p.remarks", "제품비고", FindSetupWindow.OperatorType.LIKE, true);

            m_FindSetupWindow.AddA("a.pscode", "원재료코드", FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("p2.name", "원재료명", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("p2.norm", "원재료규격", FindSetupWindow.OperatorType.LIKE, true);
            // Runs after every AddA call, so the saved selection refers to fields that already
            // exist.
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = Owner;

            InitSpread();
        }

        void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            // price and required_amt are not returned by the query; DataQuery adds them as double
            // columns, and these formats apply the configured decimal places.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid1.SetColumnTypeNumber("required_amt", GVar.ConfigDB.OptAmtDecNum, true);
        }

        void Window_ContentRendered(object sender, EventArgs e)
        {
            // Permission is checked once the content has rendered; without view or use authority
            // the form closes.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }
        }

        void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The find setup window lives apart from this form, so it is closed here before the
            // form config and grid layout are saved.
            m_FindSetupWindow.Close();

            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    // Shortcut keys act only without modifiers, and Handled keeps the key from
                    // reaching the grid or other controls.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs a separate print authority; without it a message is shown and nothing
            // prints.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }
            MjDataGridPrintContent dgPrintPaper = new MjDataGridPrintContent();
            dgPrintPaper.Header.Title = Title;
            dgPrintPaper.Header.LeftText = GVar.LoginUser.OfficeName;
            dgPrintPaper.IsLandscape = true;
            dataGrid1.PrintDialog(dgPrintPaper, false, null);
        }

        void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false, "");
        }

        void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        void RefreshSheet()
        {
            m_dtTable = null;
            dataGrid1.ItemsSource = null;
            // The old table, binding and view format conditions are cleared before the reload.
            dataview.FormatConditions.Clear();

            this.Cursor = Cursors.Wait;
            WaitDialog dlg = new WaitDialog(Owner, Properties.Resources.Str04546);

            DataQuery();

            double d_Cost = 0;
            foreach(DataRow row in m_dtTable.Rows)
            {
                // A raw-material component is priced at its purchase price from product_d for the
                // login office. Any other type is priced by BomListTable.GetCost, using that
                // component's code, BOM type and sequence.
                if (GMod.ConvertToInt(row["ptype"].ToString()) == (int)ProductTable.PType.원재료)
                {
                    d_Cost = GMod.ConvertToDouble(row["buyprice"].ToString());
                }
                else
                {
                    d_Cost = BomListTable.GetCost(row["pscode"].ToString(), GMod.ConvertToInt(row["bomtype"].ToString()), (int)ProductTable.PType.완제품, GMod.ConvertToInt(row["bom_seq"].ToString()));
                }
                // price goes through a format with at most five decimals, but required_amt uses
                // the unrounded cost: a cost of 1.234567 with qty 10 gives price 1.23457 and
                // required_amt 12.34567.
                row["price"] = String.Format("{0:#,##0.#####}", d_Cost);
                row["required_amt"] = d_Cost * GMod.ConvertToDouble(row["qty"].ToString());
            }
            dataGrid1.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count > 0)
            {
                // Sequence subtotals group by pcode and bom_seq and are labelled "[소계]" in
                // material_name; product totals group by pcode and are labelled "[제품계]" in
                // bom_type_name. Both sum qty and required_amt.
                string[] groupingColumns = { "pcode", "bom_seq" };
                string[] summaryColumns = { "qty", "required_amt" };

                List<DataRow> groupingRows = new List<DataRow>();

                for (int i = 0; i < 2; i++)
                {
                    groupingRows.Add(m_dtTable.NewRow());
                    // Makes sure the table has the isSubTotal column, which the loop below reads
                    // on every row.
                    if (groupingRows[i].Table.Columns.Contains("isSubTotal") == false)
                    {
                        System.Data.DataColumn dc = new System.Data.DataColumn("isSubTotal", typeof(int));
                        groupingRows[i].Table.Columns.Add(dc);
                    }

                    for (int j = 0; j < summaryColumns.Length; j++)
                        groupingRows[i][summaryColumns[j]] = 0;

                    groupingRows[i]["isSubTotal"] = 0;
                }

                // The loop below treats rows whose isSubTotal is 1 as subtotal rows.
                dataGrid1.AddSubTotalRowMutliIndicate(m_dtTable, groupingColumns, summaryColumns, "[소계]", "material_name");
                dataGrid1.AddSubTotalRowSingleIndicate(m_dtTable, "pcode", summaryColumns, "[제품계]", "bom_type_name");

                // Batches the row edits so the grid refreshes once at EndDataUpdate.
                dataGrid1.BeginDataUpdate();
                //총계 row 에 합계는 반영하지 말고 그룹화된 row에 대한 부분합을 대상으로 정보 갱신
                for (int i = 0; i < m_dtTable.Rows.Count; i++)
                {
                    var subTotalState = m_dtTable.Rows[i]["isSubTotal"].ToString();
                    // Rows without a flag hold DBNull, whose text is empty, so they count as 0,
                    // meaning ordinary data rows.
                    if (subTotalState == string.Empty)
                        subTotalState = "0";
                    if (int.Parse(subTotalState) == 1)
                    {
                        // A subtotal row copies the product identity from the row directly above
                        // it, which is the last row of the group it sums.
                        m_dtTable.Rows[i]["pcode"] = m_dtTable.Rows[i-1]["pcode"];
                        m_dtTable.Rows[i]["name"] = m_dtTable.Rows[i - 1]["name"];
                        m_dtTable.Rows[i]["norm"] = m_dtTable.Rows[i - 1]["norm"];
                        m_dtTable.Rows[i]["remarks"] = m_dtTable.Rows[i - 1]["remarks"];

                        // Only rows labelled in material_name, the "[소계]" sequence subtotals, also
                        // take the BOM type and sequence; product totals keep their label in
                        // bom_type_name.
                        if (!String.IsNullOrEmpty(m_dtTable.Rows[i]["material_name"].ToString()))
                        {
                            m_dtTable.Rows[i]["bom_type_name"] = m_dtTable.Rows[i - 1]["bom_type_name"];
                            m_dtTable.Rows[i]["bom_seq"] = m_dtTable.Rows[i - 1]["bom_seq"];
                            m_dtTable.Rows[i]["bom_seq_name"] = m_dtTable.Rows[i - 1]["bom_seq_name"];
                        }
                    }
                }
                dataGrid1.EndDataUpdate();
            }

            if (m_dtTable.Rows.Count == 0)
            {
                // An empty result is reported in a floating message and the grid stays empty.
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
            dlg.Close();
            dataGrid1.Focus();
            this.Cursor = Cursors.Arrow;
        }

        private void DataQuery()
        {
            string sql = GetSqlSelect();

            // Every condition starts with " AND", and the fixed pcode condition guarantees where
            // is never empty.
            string where = string.Empty;
            where += " AND a.pcode <> 1";

            // The selected sequence code is compared to a.seq, the same column returned as
            // bom_seq.
            if (cmbBomListSeq.SelectedIndex > 0)
            {
                // 데이터 취득 (BOM 코드가 선택된 경우 필터링 추가)
                where += " AND a.seq = " + cmbBomListSeq.SelectedValue?.ToString();
            }

            // Free text is used only when at least one field is ticked in the find setup; GetSQL
            // builds the condition from those fields and the text.
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                where += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false) + ")";
            }

            // When several products were picked, ResultMutiCode is appended directly after
            // "a.pcode" as an SQL fragment. Otherwise a positive single code filters by equality,
            // and failing that, the typed text is matched against the product name with LIKE and
            // its quotes are doubled.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    where += " AND a.pcode = " + fbProduct.Code;
                }
                else
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        where += " AND p.name LIKE '" + fbProduct.Text.Replace("'", "''") + "'";
                    }
                }
            }
            else
            {
                where += string.Format(" AND a.pcode  {0}", fbProduct.ResultMutiCode);
            }


            if (where != string.Empty)
            {
                // Substring(4) drops the leading " AND": " AND a.pcode <> 1 AND a.seq = 3" becomes
                // " WHERE a.pcode <> 1 AND a.seq = 3".
                sql += " WHERE" + where.Substring(4);
            }

            // Keeps each product's rows, and each sequence's rows within it, next to each other;
            // the grouping and the copying from the previous row in RefreshSheet depend on this.
            sql += " ORDER BY a.pcode, a.seq, a.pscode ";

            m_dtTable?.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sql);

            m_dtTable.Columns.Add("price", typeof(double));
            m_dtTable.Columns.Add("required_amt", typeof(double));
            // Binds here already; RefreshSheet binds the table again after the costs are filled
            // in.
            dataGrid1.ItemsSource = m_dtTable;
            if (m_dtTable.Rows.Count > 0)
                dataGrid1.View.Focus();
        }

        private string GetSqlSelect()
        {
            string selectProduct = string.Empty;
            selectProduct += "SELECT";
            selectProduct += " a.pcode, p.code1, p.name, p.norm, p.remarks, a.seq AS bom_seq, b.name AS bom_seq_name";
            selectProduct += " , a.pscode, p2.code1 AS material_pcode1, p2.name AS material_name, p2.norm AS material_norm";
            // bomtype 0 and 1 get their own labels, and every other value is labelled as BOX.
            selectProduct += " ,CASE a.bomtype WHEN 0 THEN 'BOM구성' ";
            selectProduct += " WHEN 1 THEN 'SET구성' ELSE 'BOX구성' END AS bom_type_name";
            selectProduct += " , a.bomtype, a.qty, p2.ptype, d2.buyprice";
            // Inner joins drop any BOM line whose sequence, product, component or office detail
            // row is missing. d2 is limited to the login office, so buyprice is that office's
            // purchase price.
            selectProduct += " FROM ((((bomlist AS a ";
            selectProduct += " INNER JOIN bomlist_seq AS b ON a.seq = b.code) ";
            selectProduct += " INNER JOIN product_m AS p ON a.pcode = p.code) ";
            selectProduct += " INNER JOIN product_m AS p2 ON a.pscode = p2.code) ";
            selectProduct += " INNER JOIN product_d AS d2 ON (p2.code = d2.pcode and d2.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")) ";

            string select = selectProduct;

            return select;
        }

        void searchManageBox_Query(object sender, EventArgs e)
        {
            // Raising Click runs the same handler as pressing the Query button.
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means nothing was deselected, as on the first fill, so no
            // query runs.
            if (e.RemovedItems.Count == 0)
                return;

            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same rule: the first selection does not start a query.
            if (e.RemovedItems.Count == 0)
                return;
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        void fbCustomers_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        void fbProduct_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        void cmbMkListYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same rule: the first selection does not start a query.
            if (e.RemovedItems.Count == 0)
                return;
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        void btnBomListSeq_Click(object sender, RoutedEventArgs e)
        {
            BomListSeqManageWindow f = new BomListSeqManageWindow(m_BomMode);
            f.Owner = Owner;
            bool? react = f.ShowDialog();
            // The combo is refilled only when the management dialog returns true, so changed
            // sequences appear in the filter.
            if (react == true)
            {
                FillComboBoxUtil.Fill(cmbBomListSeq, BomListSeqTable.GetFillComboBoxData(m_BomMode), FillComboBoxUtil.TopItemType.ALL, null);
            }
        }

        void txtFind_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the find box runs the query with the current text and field selection.
            if (e.Key == Key.Return)
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            // The chosen fields are read by DataQuery on the next query.
            m_FindSetupWindow.ShowDialog(btnFindSetup);
        }

        void cmbBomListSeq_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same rule as the other combos: the first selection does not start a query.
            if (e.RemovedItems.Count == 0)
                return;
            ControlsUtil.PerformClick(btnQuery);
        }
    }
}
