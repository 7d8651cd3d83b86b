/*
 * Reconfigures the sales/purchase type report grid and its filter panels whenever the summary-type
 * combo box changes, then reruns the query. The handler saves the grid layout, switches the layout
 * sub name to the new selected value, and restores it. Column visibility, column-chooser entries,
 * editability and cell merging are then overridden according to that value, the biz mode, add-on
 * flags and the DB user name. Before detail-only columns are hidden, their positions are written
 * to m_cfgGrid, and they are read back when the value returns to 0. The field tempVisibleIndex
 * carries the customer-code column position from one call to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Utils;
using MjLib;
using System.Windows.Media.TextFormatting;
using System.Data;
using System.Windows.Markup;
using System.ComponentModel;
using J3Main.Modules;
using J3Main.BaseClasses;
using DevExpress.XtraReports.UI;
using DevExpress.Xpf.DocumentViewer;
using MjLib.DB;
using System.Runtime.CompilerServices;
using MjWpfForms.ZipCode;

namespace J3Main
{
    /// <summary>
    /// BuySaleTypeReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        /// <summary>
        /// Value 0 is treated as the detail mode: it shows the order-by panel, remarks combo and
        /// extra columns. Other values hide these, with 1, 5, 6 and 7 each adding their own panels
        /// or columns. The selected value must be non-null, because ToString is called on it
        /// directly.
        /// </summary>
        private void cmbSumType1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change that removed no item, such as the first selection made while the control
            // loads, is ignored, so no layout is saved or restored and no query runs.
            if(e.RemovedItems.Count == 0)
                return;

            // The layout is saved before the sub name is switched to the new value and restored
            // after it, so the save and the restore run under different sub names.
            dataGrid1.MjSaveLayout();               //ComboBox 컨트롤 변경 시에는 Row 선택 초기화됨

            dataGrid1.UpdateSubNameAndLayoutFilePath(cmbSumType1.SelectedValue.ToString(), this, null);
            dataGrid1.RestoreLayout();              //ComboBox 컨트롤 변경 시에는 Row 선택 초기화됨

            if (!GVar.ConfigDB.AddonWeblink)
            {
                // lossrate and inspection_price stay as restored only with the Weblink add-on,
                // SALE mode and value 0; every other combination hides them.
                dataGrid1.Columns.GetColumnByFieldName("lossrate").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("lossrate").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("inspection_price").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("inspection_price").ShowInColumnChooser = false;
            }
            else
            {
                if (m_bizMode != BizMode.SALE)
                {
                    dataGrid1.Columns.GetColumnByFieldName("lossrate").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("lossrate").ShowInColumnChooser = false;

                    dataGrid1.Columns.GetColumnByFieldName("inspection_price").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("inspection_price").ShowInColumnChooser = false;
                }
                else if (GMod.ConvertToInt(cmbSumType1.SelectedValue) != 0)
                {
                    dataGrid1.Columns.GetColumnByFieldName("lossrate").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("lossrate").ShowInColumnChooser = false;

                    dataGrid1.Columns.GetColumnByFieldName("inspection_price").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("inspection_price").ShowInColumnChooser = false;
                }
            }

            // basesale_cost stays as restored only in SALE mode when the DB user name contains one
            // of the two listed names; otherwise it is hidden and removed from the chooser.
            if (this.m_bizMode != BizMode.SALE || (!GVar.Db.DbUser.Contains("customer_db_a") && !GVar.Db.DbUser.Contains("customer_db_b")))
            {
                dataGrid1.Columns.GetColumnByFieldName("basesale_cost").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("basesale_cost").ShowInColumnChooser = false;
            }

            if (GVar.ConfigDB.AddonJHService)
            {
                // With the JHService add-on, midx and seq are shown only in the detail mode (value
                // 0) and hidden for every summary value.
                if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == 0)
                {
                    dataGrid1.Columns.GetColumnByFieldName("midx").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("midx").ShowInColumnChooser = true;

                    dataGrid1.Columns.GetColumnByFieldName("seq").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("seq").ShowInColumnChooser = true;
                }
                else
                {
                    dataGrid1.Columns.GetColumnByFieldName("midx").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("midx").ShowInColumnChooser = false;

                    dataGrid1.Columns.GetColumnByFieldName("seq").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("seq").ShowInColumnChooser = false;
                }
            }

            if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == 0)
            {
                if (!this.OrderByDockPanel.IsVisible)
                {
                    this.OrderByDockPanel.Visibility = Visibility.Visible;
                }

                this.cmbRemarks.IsEnabled = true;
                this.col_tax_yn_text.ShowInColumnChooser = true;
                this.col_receipt_yn_text.ShowInColumnChooser = true;

                // A stored grid setting of "True" keeps the column hidden, and a missing key
                // defaults to "False", which shows it. bool.Parse throws FormatException on any
                // stored text other than true/false, ignoring case.
                if (!bool.Parse(m_cfgGrid.GetValue("tax_yn_text", false.ToString())))
                {
                    this.col_tax_yn_text.Visible = true;

                    // A column that is now visible is moved one position left, e.g. VisibleIndex 5
                    // becomes 4. A column still at -1 is not moved.
                    if (this.col_tax_yn_text.VisibleIndex >= 0)
                    {
                        this.col_tax_yn_text.VisibleIndex = this.col_tax_yn_text.VisibleIndex - 1;
                    }
                }
                if (!bool.Parse(m_cfgGrid.GetValue("receipt_yn_text", false.ToString())))
                {
                    this.col_receipt_yn_text.Visible = true;

                    if (this.col_receipt_yn_text.VisibleIndex >= 0)
                    {
                        this.col_receipt_yn_text.VisibleIndex = this.col_receipt_yn_text.VisibleIndex - 1;
                    }
                }
                this.col_charge_name_2.ShowInColumnChooser = true;
                if (!bool.Parse(m_cfgGrid.GetValue("charge_name2", false.ToString())))
                {
                    this.col_charge_name_2.Visible = true;

                    if (this.col_charge_name_2.VisibleIndex >= 0)
                    {
                        this.col_charge_name_2.VisibleIndex = this.col_charge_name_2.VisibleIndex - 1;
                    }
                }
                // The return checkbox is offered only for the sales detail view; every summary
                // value collapses it below.
                if(m_bizMode == BizMode.SALE)
                    this.chkReturn.Visibility = System.Windows.Visibility.Visible;
                else
                    this.chkReturn.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                OrderByDockPanel.Visibility = Visibility.Collapsed;

                col_tax_yn_text.ShowInColumnChooser = false;
                col_tax_yn_text.Visible = false;

                this.cmbRemarks.IsEnabled = false;
                // Resetting to index 0 clears any remarks filter, because the remarks combo is
                // disabled for summary values.
                this.cmbRemarks.SelectedIndex = 0;

                col_receipt_yn_text.ShowInColumnChooser = false;
                col_receipt_yn_text.Visible = false;

                col_charge_name_2.ShowInColumnChooser = false;
                col_charge_name_2.Visible = false;

                if (GVar.ConfigDB.AddonExpriation)
                {
                    if (cmbSumType1.Text == "상세내역")
                    {
                        m_cfgGrid.SetValue("expriation_type_idx", col_expriation_type.VisibleIndex.ToString());
                        m_cfgGrid.SetValue("expriation_day_idx", col_expriation_day.VisibleIndex.ToString());
                        m_cfgGrid.SetValue("expriation_date_idx", col_expriation_date.VisibleIndex.ToString());
                    }

                    col_expriation_type.Visible = false;
                    col_expriation_type.ShowInColumnChooser = false;

                    col_expriation_day.Visible = false;
                    col_expriation_day.ShowInColumnChooser = false;

                    col_expriation_date.Visible = false;
                    col_expriation_date.ShowInColumnChooser = false;
                }

                if (GVar.ConfigDB.AddonLotManage)
                {
                    if (cmbSumType1.Text == "상세내역")
                    {
                        m_cfgGrid.SetValue("lot_code_idx", col_lot_code.VisibleIndex.ToString());
                    }

                    col_lot_code.Visible = false;
                    col_lot_code.ShowInColumnChooser = false;
                }

                if (cmbSumType1.Text == "상세내역")
                {
                    // A missing position key is later restored as dataGrid1.Columns.Count, so the
                    // column goes to the end rather than to index 0.
                    m_cfgGrid.SetValue("prod_cate_name2_idx", col_prod_cate_name2.VisibleIndex.ToString());
                    m_cfgGrid.SetValue("prod_cate_name3_idx", col_prod_cate_name3.VisibleIndex.ToString());
                }

                if (cmbSumType1.Text == Properties.Resources.Str00796 || cmbSumType1.Text == Properties.Resources.Str10022)
                {
                    m_cfgGrid.SetValue("perform_charge_name_idx", col_perform_charge_name_1.VisibleIndex.ToString());
                    m_cfgGrid.SetValue("process_charge_name_idx", col_process_charge_name_1.VisibleIndex.ToString());
                    m_cfgGrid.SetValue("product_charge_name_idx", col_product_charge_name_1.VisibleIndex.ToString());
                }

                col_prod_cate_name2.ShowInColumnChooser = false;
                col_prod_cate_name2.Visible = false;
                
                col_prod_cate_name3.ShowInColumnChooser = false;
                col_prod_cate_name3.Visible = false;

                if (GMod.ConvertToInt(cmbSumType1.SelectedValue) != 7)
                {
                    col_perform_charge_name_1.ShowInColumnChooser = false;
                    col_perform_charge_name_1.Visible = false;
                    
                    col_process_charge_name_1.ShowInColumnChooser = false;
                    col_process_charge_name_1.Visible = false;

                    col_product_charge_name_1.ShowInColumnChooser = false;
                    col_product_charge_name_1.Visible = false;
                }
           
                this.chkReturn.Visibility = System.Windows.Visibility.Collapsed;
            }

            //거래처별 집계로 선택되면 거래처코드 컬럼 보임
            if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == 1)
            {
                col_customer_code2.ShowInColumnChooser = true;
                if (!bool.Parse(m_cfgGrid.GetValue("customer_code2", false.ToString())))
                {
                    // tempVisibleIndex holds the position recorded on the previous call. For
                    // example, if the column sat at 3 when it was last hidden, the field is 2 and
                    // the column returns at index 2. If the field is -1, the column goes to the
                    // front at index 0.
                    if (tempVisibleIndex != -1)
                    {
                        col_customer_code2.VisibleIndex = tempVisibleIndex;
                        col_customer_code2.Visible = true;
                    }
                    else
                    {
                        col_customer_code2.Visible = true;
                        col_customer_code2.VisibleIndex = 0;
                    }

                    // The field is updated only when the column was actually shown. If the stored
                    // flag keeps the column hidden, the previous value is left unchanged.
                    tempVisibleIndex = col_customer_code2.VisibleIndex - 1;
                }
            }
            else
            {
                // The position is recorded before hiding because VisibleIndex no longer reflects
                // the column's place once Visible is false.
                tempVisibleIndex = col_customer_code2.VisibleIndex - 1;
                col_customer_code2.Visible = false;
                col_customer_code2.ShowInColumnChooser = false;
            }

            // The selected value is persisted to the form settings so that the same summary type
            // can be found there later.
            m_cfgForm.SetValue("유형별매출현황_일자별집계구분", cmbSumType1.SelectedValue.ToString());

            //　사업자급지별, 지역별 집계 구분시엔 매장명 콤보박스 표시하지 않기
            switch (GMod.ConvertToInt(cmbSumType1.SelectedValue))
            {
                case 1:
                case 6:
                    // Only values 1 and 6 show both name filter panels; all other values collapse
                    // them.
                    dpDname1.Visibility = System.Windows.Visibility.Visible;
                    dpDname2.Visibility = System.Windows.Visibility.Visible;
                    break;

                default:
                    dpDname1.Visibility = System.Windows.Visibility.Collapsed;
                    dpDname2.Visibility = System.Windows.Visibility.Collapsed;
                    break;
            }

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // With the Marsa add-on, the move-opposite label appears only in the detail mode.
                if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == 0)
                {
                    lab_Move_Opposite.Visibility = Visibility.Visible;
                }
                else
                {
                    lab_Move_Opposite.Visibility = Visibility.Collapsed;
                }
            }

            if (GVar.ConfigDB.AddonExpriation && GMod.ConvertToInt(cmbSumType1.SelectedValue) == 0)
            {
                col_expriation_type.ShowInColumnChooser = true;
                if (!bool.Parse(m_cfgGrid.GetValue("expriation_type", false.ToString())))
                {
                    col_expriation_type.Visible = true;
                    col_expriation_type.VisibleIndex = GMod.ConvertToInt(m_cfgGrid.GetValue("expriation_type_idx", "0"));
                }

                col_expriation_day.ShowInColumnChooser = true;
                if (!bool.Parse(m_cfgGrid.GetValue("expriation_day", false.ToString())))
                {
                    col_expriation_day.Visible = true;
                    col_expriation_day.VisibleIndex = GMod.ConvertToInt(m_cfgGrid.GetValue("expriation_day_idx", "0"));
                }

                col_expriation_date.ShowInColumnChooser = true;
                if (!bool.Parse(m_cfgGrid.GetValue("expriation_date", false.ToString())))
                {
                    col_expriation_date.Visible = true;
                    col_expriation_date.VisibleIndex = GMod.ConvertToInt(m_cfgGrid.GetValue("expriation_date_idx", "0"));
                }
            }

            if (GVar.ConfigDB.AddonLotManage && GMod.ConvertToInt(cmbSumType1.SelectedValue) == 0)
            {
                col_lot_code.ShowInColumnChooser = true;
                if (!bool.Parse(m_cfgGrid.GetValue("lot_code", false.ToString())))
                {
                    col_lot_code.Visible = true;
                    col_lot_code.VisibleIndex = GMod.ConvertToInt(m_cfgGrid.GetValue("lot_code_idx", "0"));
                }
            }

            if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == 0)
            {
                col_prod_cate_name2.ShowInColumnChooser = true;
                if (!bool.Parse(m_cfgGrid.GetValue("prod_cate_name2", false.ToString())))
                {
                    col_prod_cate_name2.Visible = true;
                    // The default of Columns.Count places a category column last when no position
                    // was ever saved.
                    col_prod_cate_name2.VisibleIndex = GMod.ConvertToInt(m_cfgGrid.GetValue("prod_cate_name2_idx", dataGrid1.Columns.Count.ToString()));
                }

                col_prod_cate_name3.ShowInColumnChooser = true;
                if (!bool.Parse(m_cfgGrid.GetValue("prod_cate_name3", false.ToString())))
                {
                    col_prod_cate_name3.Visible = true;
                    col_prod_cate_name3.VisibleIndex = GMod.ConvertToInt(m_cfgGrid.GetValue("prod_cate_name3_idx", dataGrid1.Columns.Count.ToString()));
                }
            }
            else
            {
                // This looks columns up by field name, while the other branch uses the named
                // column fields. Both paths act on prod_cate_name2 and prod_cate_name3.
                dataGrid1.Columns.GetColumnByFieldName("prod_cate_name2").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("prod_cate_name2").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("prod_cate_name3").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("prod_cate_name3").ShowInColumnChooser = false;
            }

            // Values 0 and 7 are the two modes that show the perform, process and product
            // charge-name columns. Every other value hides them by field name below.
            if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == 0 || GMod.ConvertToInt(cmbSumType1.SelectedValue) == 7)
            {
                col_perform_charge_name_1.ShowInColumnChooser = true;
                if (!bool.Parse(m_cfgGrid.GetValue("perform_charge_name", false.ToString())))
                {
                    col_perform_charge_name_1.Visible = true;
                    col_perform_charge_name_1.VisibleIndex = GMod.ConvertToInt(m_cfgGrid.GetValue("perform_charge_name_idx", dataGrid1.Columns.Count.ToString()));
                }

                col_process_charge_name_1.ShowInColumnChooser = true;
                if (!bool.Parse(m_cfgGrid.GetValue("process_charge_name", false.ToString())))
                {
                    col_process_charge_name_1.Visible = true;
                    col_process_charge_name_1.VisibleIndex = GMod.ConvertToInt(m_cfgGrid.GetValue("process_charge_name_idx", dataGrid1.Columns.Count.ToString()));
                }

                col_product_charge_name_1.ShowInColumnChooser = true;
                if (!bool.Parse(m_cfgGrid.GetValue("product_charge_name", false.ToString())))
                {
                    col_product_charge_name_1.Visible = true;
                    col_product_charge_name_1.VisibleIndex = GMod.ConvertToInt(m_cfgGrid.GetValue("product_charge_name_idx", dataGrid1.Columns.Count.ToString()));
                }
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("perform_charge_name").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("perform_charge_name").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("process_charge_name").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("process_charge_name").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("product_charge_name").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("product_charge_name").ShowInColumnChooser = false;
            }

            // Price editing is allowed only for the listed DB users or the OneFood add-on. In the
            // detail mode, price becomes editable, and buyprice only when the office code is 1.
            // Otherwise buyprice keeps whatever setting it had.
            if (GVar.Db.DbUser.Equals("customer_db_c") || GVar.ConfigDB.AddonOneFood || GVar.Db.DbUser.Equals("customer_db_d"))
            {
                if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == 0)
                {
                    dataGrid1.Columns["price"].AllowEditing = DefaultBoolean.True;

                    if (GVar.LoginUser.OfficeCode == 1)
                    {
                        dataGrid1.Columns["buyprice"].AllowEditing = DefaultBoolean.True;
                    }
                }
                else
                {
                    // Summary values lock both price columns, so their aggregated values cannot be
                    // edited.
                    dataGrid1.Columns["price"].AllowEditing = DefaultBoolean.False;
                    dataGrid1.Columns["buyprice"].AllowEditing = DefaultBoolean.False;
                }
            }

            // dpDname3 is shown for values 0, 2, 3, 4 and 7 and collapsed for every other value.
            switch (GMod.ConvertToInt(cmbSumType1.SelectedValue))
            {
                case 0:
                case 2:
                case 3:
                case 4:
                case 7:
                    dpDname3.Visibility = System.Windows.Visibility.Visible;
                    break;

                default:
                    dpDname3.Visibility = System.Windows.Visibility.Collapsed;
                    break;
            }

            // Cell merging is managed here only when the OneFood add-on is off; with it on, the
            // merge fields are left as they were.
            if (!GVar.ConfigDB.AddonOneFood)
            {
                if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == 0)
                {
                    // "ccode1" is always the first merge field. The loop then adds each column
                    // that allows cell merge, except dealdate. The Contains check prevents adding
                    // ccode1 or any field name twice.
                    List<string> mergeFields = new List<string>();
                    mergeFields.Add("ccode1");
                    for (int i = 0; i < dataGrid1.Columns.Count; i++)
                    {
                        if (dataGrid1.Columns[i].AllowCellMerge == true && dataGrid1.Columns[i].FieldName != "dealdate" 
                            && !mergeFields.Contains(dataGrid1.Columns[i].FieldName))
                        {
                            mergeFields.Add(dataGrid1.Columns[i].FieldName);
                        }
                    }

                    GridCellMergeHelper.SetMergeFields(dataview, mergeFields);
                }
                else
                {
                    // Passing null removes the merge fields for summary values, so aggregated rows
                    // are not merged.
                    GridCellMergeHelper.SetMergeFields(dataview, null);
                }
            }

            // The project info panel is shown only for value 5.
            if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == 5)
            {
                dpShowProjectInfo1.Visibility = Visibility.Visible;
            }
            else
            {
                dpShowProjectInfo1.Visibility = Visibility.Collapsed;
            }

            // The click is simulated last, so that every column, panel and filter change above is
            // in place before the query runs.
            ControlsUtil.PerformClick(btnQuery);
        }
    }
}
