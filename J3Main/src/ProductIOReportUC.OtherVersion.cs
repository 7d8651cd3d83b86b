/*
 * Shows a product in/out report in a grouped grid, with an Excel export and a print action. A
 * query reads the filter controls, fetches movement rows, joins user-defined columns by midx, and
 * adds a subtotal bottom row. It then groups the grid by category and sname. The isFiFo and
 * isNoVat flags, set by the radio buttons, decide how SetCalculateMultiVat rewrites amtvat and
 * costvat in rows already loaded, so changing the cost or VAT mode doesn't need a new query.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using MjLib.DB.Sql;
using MjLib.DB.Common;
using MjWpfForms;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using MjWpfControls;
using System.Speech.Synthesis;
using System.Data.SqlClient;

namespace J3Main
{
    /// <summary>
    /// ProductIOReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class ProductIOReportUC : MdiChildCommon
    {
        string mDateTerm = "BW";
        string ex_date = "a.deal_date";
        string default_sort_field = "a.deal_date, a.update_time";
        /// <summary>
        /// When true, costvat takes the row's own cost_amt instead of qty × buyprice. Only
        /// rdoFiFo_Click and rdoMoveAvg_Click change it.
        /// </summary>
        bool isFiFo = false;
        /// <summary>
        /// When true, costvat leaves out CommonData.Vat. btnQuery_Click skips the VAT recalculation
        /// while this is set.
        /// </summary>
        bool isNoVat = false;

        public ProductIOReportUC()
            : base()
        {
            InitializeComponent();
            this.SetAccess(btnClose);
            // Both combos get a "전체" entry at index 0 and select it, so SelectedValue is not null
            // when the first query reads them.
            this.cmbOffice.Items.Add("전체");
            this.cmbOffice.SelectedIndex = 0;
            this.cmbStoreHouses.Items.Add("전체");
            this.cmbStoreHouses.SelectedIndex = 0;

            if (CommonData.IsFinq())
            {
                cmbInOutView.SetIndexOfString("매입/매출");
            }

            if (CommonData.AppCode == "PIECE")
            {
                btnCurStock.Visibility = System.Windows.Visibility.Hidden;
                stCurStock.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            // CmbUserType is shown or hidden to match the employee finder, so the two always
            // appear together.
            CmbUserType.Visibility = this.fbEmployees.Visibility;
            LogMessage.LogView(ProgramId, LogId);
        }

        #region event
        private void radioButton_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rb = (RadioButton)sender;

            string group = (string)rb.GroupName;
        }
        /// <summary>
        /// 센터 선택에 따른 창고 재조회
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Expects an office to be selected, because SelectedValue is dereferenced with no null
            // check.
            string tmpCode = cmbOffice.SelectedValue.ToString();
            SetstoreHouse(tmpCode);
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetOffice();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            string pCode = fbProduct.GetValue();
            string pCate = cmbProductCategory.SelectedValue.ToString();
            string pg1 = cmbProductGroup1.SelectedValue.ToString();
            // Group 2 goes through Convert.ToString, which gives an empty string when nothing is
            // selected. This matters because cmbProductGroup1_SelectionChanged can set its
            // ItemsSource to null.
            string pg2 = Convert.ToString(cmbProductGroup2.SelectedValue);

            // DataSendText records the active filters as "/"-separated key=value pairs. GetData
            // later appends the midx count to it.
            this.DataSendText = "품명="+fbProduct.GetStringExclude1Row() + "/분류1=" + pCate + "/분류2=" + pg1 + "/분류3=" + pg2 + "/센터=" + cmbOffice.SelectedValue.ToString()
                + "/창고=" + cmbStoreHouses.SelectedValue.ToString();
            GetData();
            // Sorting and grouping are reset after the new table is bound. Grouping is by category
            // first, then sname, so the results nest in that order.
            dataGrid1.View.ClearSorting();
            dataGrid1.View.ClearGrouping();
            dataGrid1.View.SortGroupBy(col_prod_cate_name);
            dataGrid1.View.SortGroupBy(col_sname);
            
            dataGrid1.View.BestFitColumns();
            col_sname.GroupSummary.Clear();

            // Amounts are recalculated only in VAT-included mode. In no-VAT mode the values from
            // the query stay as they are.
            if (!isNoVat) SetCalculateMultiVat();
            
        }
        #endregion event

        #region GetData
        /// <summary>
        /// 거래처 그리드 
        /// </summary>
        private void GetData()
        {
            Cursor = Cursors.Wait;

            // The order-time option is checked again before every fetch, so each query runs with
            // it set, whatever the user picked before.
            radioOrdTime.IsChecked = true;
            MkDataTable dt = GetDataProdMove();
            
            string midxs = "";
            // Builds a comma-separated list of each row's midxs, each escaped with SqlDELString.
            // Rows "a" and "b" give "a,b".
            foreach (DataRow dr in dt.Rows)
            {
                if (midxs.Length > 0) midxs += ",";
                midxs += CommonUtil.Tel.SqlDELString(dr["midxs"].ToString());
            }

            Debug.WriteLine("midxs = " + midxs);
            MkDataTable dt_user_def = ProductIOReport.GetDataUserDefAll(midxs);

            // The join adds the user-defined columns to dt by midx. It runs only when the lookup
            // returns rows.
            if (dt_user_def != null && dt_user_def.Rows.Count > 0)
            {
                Debug.WriteLine("dt_user_def count = " + dt_user_def.Rows.Count);
                MarginTable.Join(dt, "midx", dt_user_def);
                Debug.WriteLine("dt result count = " + dt.Rows.Count);
            }
            // With no rows, midxs is "" and Split still gives one element, so the logged count
            // reads 1.
            this.DataSendText += " / midxs count = " + midxs.Split(',').Length.ToString();

            dataGrid1.SetTable(dt);

            // The tax columns show only when the view filter is "과세만". The two user-define columns
            // follow chkShowSname.
            tax_yn.Visible = this.cmbInOutView.SelectedValue.ToString() == "과세만" ? true : false;
            tax_name.Visible = this.cmbInOutView.SelectedValue.ToString() == "과세만" ? true : false;
            col_user_define1.Visible = chkShowSname.IsChecked == true ? true : false;
            col_user_define2.Visible = chkShowSname.IsChecked == true ? true : false;

            MkDataTable dt_sub_total = ProductIOReport.GetSubTotal();
            // The grid's fixed bottom row comes from a single row. Its text columns are labelled
            // "소계" and its code columns are blank.
            MkDataRow sum1 = dt_sub_total.NewRow();
            sum1["pcode"] = "소계";
            sum1["barcode"] = "";
            sum1["sname"] = "소계";
            sum1["pce_bcode1"] = "";
            sum1["charge_code"] = "소계";
            sum1["cust_charge_code"] = "소계";
            sum1["col_prod_maker"] = "";
            dt_sub_total.Rows.Add(sum1);
            dataGrid1.SetBottomRow(dt_sub_total);

            // Any view other than the first hides footers and cost amounts and locks the seq
            // column. This method does not restore those settings when index 0 is chosen again.
            if (cmbInOutView.SelectedIndex != 0)
            {
                dataGrid1.View.ShowColumnFooters = false;
                dataGrid1.View.ShowSearchPanelMRUButton = false;
                col_seq.ReadOnly = true;
                col_cost_amt.Visible = false;
            }
            Cursor = null;
        }

        #endregion GetData

        #region Excel

        /// <summary>
        /// Builds the export table from a fresh fetch and join, the same steps as GetData, not from
        /// the rows already in the grid. The grid is passed to CreateExcelTable along with the
        /// table and the subtotal row built the same way.
        /// </summary>
        protected override DataTable GetDataExcelTable()
        {
            object mtype = this.Tag;

            radioOrdTime.IsChecked = true;
            MkDataTable dt = GetDataProdMove();

            string midxs = "";
            foreach (DataRow dr in dt.Rows)
            {
                if (midxs.Length > 0) midxs += ",";
                midxs += CommonUtil.Tel.SqlDELString(dr["midxs"].ToString());
            }

            Debug.WriteLine("midxs = " + midxs);
            MkDataTable dt_user_def = ProductIOReport.GetDataUserDefAll(midxs);

            if (dt_user_def != null && dt_user_def.Rows.Count > 0)
            {
                Debug.WriteLine("dt_user_def count = " + dt_user_def.Rows.Count);
                MarginTable.Join(dt, "midx", dt_user_def);
                Debug.WriteLine("dt result count = " + dt.Rows.Count);
            }

            MkDataTable dt_sub_total = ProductIOReport.GetSubTotal();
            MkDataRow sum1 = dt_sub_total.NewRow();
            sum1["pcode"] = "소계";
            sum1["barcode"] = "";
            sum1["sname"] = "소계";
            sum1["pce_bcode1"] = "";
            sum1["charge_code"] = "소계";
            sum1["cust_charge_code"] = "소계";
            sum1["col_prod_maker"] = "";

            dt_sub_total.Rows.Add(sum1);
            return MkAppDataGrid.CreateExcelTable(dataGrid1, dt, dt_sub_total);
        }

        #endregion Excel

        #region Print

        /// <summary>
        /// 인쇄 버튼 클릭 -> 보고서 양식 매개변수 설정이 바뀐다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Passes the report title and form names to the base print routine together with
            // dataGrid1.
            base.CallPrintStart("전문비지니스별 매출집계표", "전문비지니스별매출", "전문비지니스별매출", false, "전문비지니스별매출", "", dataGrid1);
        }

        #endregion print

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.CloseProcess();
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            fbProduct.OpenFindDlgBox();
        }
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Reloads the data but skips the regrouping and VAT recalculation that btnQuery_Click
            // does.
            GetData();
        }

        private void dataGrid1_ShowOnlySubTotalClick(object dataItem)
        {
        }
        private void dataGrid1_CancelShowOnlySubTotalClick()
        {
        }

        #region 아코디언 방식 확장 event
        private void exAll_Collapse(object sender, RoutedEventArgs e)
        {
            dataGrid1.View.CollapseAllGroups();
        }

        private void exAll_Expand(object sender, RoutedEventArgs e)
        {
            dataGrid1.View.ExpandAllGroups();
        }
        #endregion

        private void chkShowSname_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the two user-define columns and refits the column widths so the layout
            // adjusts to the change.
            if (chkShowSname.IsChecked == true)
            {
                col_user_define1.Visible = true;
                col_user_define2.Visible = true;
                dataGrid1.View.BestFitColumns();
            }
            else
            {
                col_user_define1.Visible = false;
                col_user_define2.Visible = false;
                dataGrid1.View.BestFitColumns();
            }
        }

        #region vat 계산
        /// <summary>
        /// 그리드 다중 선택 후 조정
        /// </summary>
        private void SetCalculateMultiVat()
        {
            // Rewrites every loaded row in place. amtvat is Math.Ceiling(qty × price) in both
            // modes. For example, qty 2 and price 1500.4 give 3000.8, which becomes 3001. For
            // negative values Ceiling rounds toward zero, so -10.005 becomes -10.
            foreach (DataRow CurrentData in this.dataGrid1.Rows)
            {
                decimal currqty = D.GetDecimal(CurrentData["qty"]);

                decimal prod_price = D.GetDecimal(CurrentData["price"]);
                decimal prod_buyprice = D.GetDecimal(CurrentData["buyprice"]);
                if (isNoVat)
                {
                    CurrentData["amtvat"] = Math.Ceiling(decimal.Multiply(currqty, prod_price));
                    // No-VAT branch: costvat is ceil(qty × buyprice) under moving average, or
                    // ceil(cost_amt) under FIFO.
                    CurrentData["costvat"] = Math.Ceiling(this.isFiFo == false ?
                        decimal.Multiply(currqty, prod_buyprice) : D.GetDecimal(CurrentData["cost_amt"]));
                }
                else
                {
                    CurrentData["amtvat"] = Math.Ceiling(decimal.Multiply(currqty, prod_price));
                    // VAT branch: under moving average, costvat adds CommonData.Vat of qty ×
                    // buyprice to the net cost before rounding up. The FIFO cost_amt gets no VAT
                    // added.
                    CurrentData["costvat"] = Math.Ceiling(this.isFiFo == false ?
                        decimal.Multiply(currqty, prod_buyprice) + CommonData.Vat(decimal.Multiply(currqty, prod_buyprice)) : D.GetDecimal(CurrentData["cost_amt"]));
                }
            }
        }

        #endregion

        private void rdoFiFo_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before the prompt, so answering No still switches to FIFO and
            // recalculates with the cost_amt values already loaded.
            this.isFiFo = true;
            if (rdoFiFo.IsChecked == true)
            {
                MessageBoxResult queryResult;
                queryResult = MessageBox.Show("재조회 하시겠습니까?", "FIFO", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (queryResult == MessageBoxResult.Yes)
                {
                    // Passing null is fine here because btnQuery_Click uses neither sender nor e.
                    btnQuery_Click(null, null);
                }
                else SetCalculateMultiVat();
            }
        }

        private void rdoMoveAvg_Click(object sender, RoutedEventArgs e)
        {
            this.isFiFo = false;
            if (rdoMoveAvg.IsChecked == true)
            {
                SetCalculateMultiVat();
            }
        }

        private void rdoAddVat_Click(object sender, RoutedEventArgs e)
        {
            this.isNoVat = false;
            if (rdoAddVat.IsChecked == true)
            {
                SetCalculateMultiVat();
            }
        }

        private void rdoAddNoVat_Click(object sender, RoutedEventArgs e)
        {
            // Switching to no-VAT recalculates immediately. After that, later queries leave
            // amounts as fetched until VAT-included mode is chosen again.
            this.isNoVat = true;
            if (rdoAddNoVat.IsChecked == true)
            {
                SetCalculateMultiVat();
            }
        }

        #region 비고내용 입력 필드
        private void txtRemarks_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the remarks box runs the same query as the query button.
            if (e.Key == Key.Enter)
            {
                btnQuery_Click(null, null);
            }
        }
        #endregion
        private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is treated as "no group chosen", and clearing ItemsSource empties group 2.
            // Otherwise group 1 becomes the category filter and group 2's parent, with "전체" mapped
            // to an empty string. Only the category combo is requeried here.
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                CmbProductCategory cpc = (CmbProductCategory)cmbProductCategory;
                cpc.sProductGroup1 = cmbProductGroup1.SelectedValue.ToString();
                ((CmbProductCategory)cmbProductGroup2).sProductGroup0 = cmbProductGroup1.SelectedValue.ToString() == "전체" ? "" : cmbProductGroup1.SelectedValue.ToString();
                cpc.Requery();
            }
            else
            {
                cmbProductGroup2.ItemsSource = null;
            }
        }

        private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A chosen group 2 narrows the category combo further before it requeries.
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                CmbProductCategory cpc = (CmbProductCategory)cmbProductCategory;
                cpc.sProductGroup2 = cmbProductGroup2.SelectedValue.ToString();
                cpc.Requery();
            }
        }
        #region dataview event
        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Every double click rebuilds a one-column user list from CommonData.DataUsers.
            // Creator and updater each get their own DataView of that list, and both charge
            // columns use dtCharge.
            MkDataTable dt = new MkDataTable();
            dt.Columns.Add("data_creator");
            foreach (DataRow dr in CommonData.DataUsers.Rows)
            {
                dt.Rows.Add(dr["value"]);
            }
            
            cmbColDataCreator.ItemsSource = dt.AsDataView();
            cmbColDataUpdater.ItemsSource = dt.AsDataView();
            cmbColChargeCode.ItemsSource = CommonData.ProComboBox.dtCharge.AsDataView();
            cmbColCustChargeCode.ItemsSource = CommonData.ProComboBox.dtCharge.AsDataView();
        }
        #endregion
    }

}
