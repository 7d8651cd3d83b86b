/*
 * Handles the screen events of a sales-by-type report. On first render it checks view permission,
 * shows or hides the category and charge columns of dataGrid1 according to cmbSumType1, and, when
 * m_bRefresh is set, restores the office and storehouse and runs one query. The filter controls
 * share one pattern: ignore the initial selection, save the chosen index in m_cfgForm, then either
 * clear the result grids so stale rows are not shown, or click btnQuery to query again. cmbReturn
 * and cmbSlipType reset each other and use two flags so that each user change runs only one query.
 * Automatic queries also wait for m_isLoadCombo.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BarCode;
using DevExpress.XtraReports.UI;
using MjLib;
using MjWpfControls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Windows;
using System.Windows.Controls;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.UserControls;
using System.Data;
using MjLib.DB;
using System.Data.SqlClient;
using DevExpress.Xpf.Grid;

namespace J3Main
{
	#region BuySaleTypeReportUC
	public partial class BuySaleTypeReportUC : MdiChildCommon
	{
		#region 화면이벤트
		
		#region MdiChildCommon_ContentRendered
		private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
		{
            // If the user lacks the view-or-use right for this screen in the current m_bizMode,
            // the window closes before any column or query setup runs.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, m_bizMode.ToString(),
                                                    AuthorityType.VIEW_OR_USE,
                                                    false, true, true))
            {
                this.Close();
                return;
            }

            // Sum type 0 offers the second and third category columns. Any other value hides them
            // and also removes them from the column chooser, so the user cannot bring them back.
            if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == 0)
            {
                col_prod_cate_name2.ShowInColumnChooser = true;           
                // The grid config holds a flag per column that defaults to "False", and only a
                // false flag makes the column visible here. bool.Parse needs the stored text to be
                // "True" or "False".
                if (!bool.Parse(m_cfgGrid.GetValue("prod_cate_name2", false.ToString())))
                {
                    // The saved position defaults to the current column count, which puts the
                    // column at the end. It is reapplied only when the column already has a
                    // visible index.
                    if (col_prod_cate_name2.VisibleIndex >= 0)
                        col_prod_cate_name2.VisibleIndex = GMod.ConvertToInt(m_cfgGrid.GetValue("prod_cate_name2_idx", dataGrid1.Columns.Count.ToString()));

                    col_prod_cate_name2.Visible = true;
                }

                col_prod_cate_name3.ShowInColumnChooser = true;
                if (!bool.Parse(m_cfgGrid.GetValue("prod_cate_name3", false.ToString())))
                {
                    if (col_prod_cate_name3.VisibleIndex >= 0)
                        col_prod_cate_name3.VisibleIndex = GMod.ConvertToInt(m_cfgGrid.GetValue("prod_cate_name3_idx", dataGrid1.Columns.Count.ToString()));
                    col_prod_cate_name3.Visible = true;
                }
            }
            else 
            {
                dataGrid1.Columns.GetColumnByFieldName("prod_cate_name2").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("prod_cate_name2").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("prod_cate_name3").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("prod_cate_name3").ShowInColumnChooser = false;
            }
            // The three charge-name columns are offered only for sum types 0 and 7, and each is
            // shown unless its saved flag is true. For example, sum type 3 hides all three and
            // removes them from the chooser.
            if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == 0 || GMod.ConvertToInt(cmbSumType1.SelectedValue) == 7)
            {
                col_perform_charge_name_1.ShowInColumnChooser = true;
                col_process_charge_name_1.ShowInColumnChooser = true;
                col_product_charge_name_1.ShowInColumnChooser = true;
                if (!bool.Parse(m_cfgGrid.GetValue("perform_charge_name", false.ToString())))
                {
                    col_perform_charge_name_1.Visible = true;
                }
                if (!bool.Parse(m_cfgGrid.GetValue("process_charge_name", false.ToString())))
                {
                    col_process_charge_name_1.Visible = true;
                }
                if (!bool.Parse(m_cfgGrid.GetValue("product_charge_name", false.ToString())))
                {
                    col_product_charge_name_1.Visible = true;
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

            // m_bRefresh makes this block run once. It applies m_ocode to the office combo, and
            // also to the multi-office editor under AddonMarsaYn. It applies m_scode only when
            // that is not null, then runs the query and clears the flag.
            if (m_bRefresh)
            {
                cmbOffice.SelectedValue = m_ocode;

                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    cmbOfficeMutil.EditValue = m_ocode;   
                }
                if (m_scode != null)
                {
                    cmbStoreHouses.SelectedValue = m_scode;
                }

                ControlsUtil.PerformClick(btnQuery);
                m_bRefresh = false;
            }
            this.dtpDate.Focus();
        }
		#endregion

        #region fbCustomers_AfterFind
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // With project management on, a new customer makes the chosen project invalid. The
            // project is cleared and the project finder is limited to the customer code read from
            // fbCustomers.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                fbProject.ClearTextAndCode();
                m_parm_project.CCode = fbCustomers.GetCodeToInt(0);
                fbProject.Parms = m_parm_project;
            }

            // Under AddonWeblink all twelve grids are emptied, so results for the previous
            // customer are not shown against the new one. Without the add-on the grids keep their
            // rows.
            if (GVar.ConfigDB.AddonWeblink)
            {
                dataGrid1.ItemsSource = null;
                dataGrid2.ItemsSource = null;
                dataGrid3.ItemsSource = null;
                dataGrid4.ItemsSource = null;
                dataGrid5.ItemsSource = null;
                dataGrid6.ItemsSource = null;
                dataGrid7.ItemsSource = null;
                dataGrid8.ItemsSource = null;
                dataGrid9.ItemsSource = null;
                dataGrid10.ItemsSource = null;
                dataGrid11.ItemsSource = null;
                dataGrid12.ItemsSource = null;
            }
        }
        #endregion

        #region fbCustomersBuy_AfterFind
        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            // Same rule as for the sales customer: the grids are emptied only under AddonWeblink.
            if (GVar.ConfigDB.AddonWeblink)
            {
                dataGrid1.ItemsSource = null;
                dataGrid2.ItemsSource = null;
                dataGrid3.ItemsSource = null;
                dataGrid4.ItemsSource = null;
                dataGrid5.ItemsSource = null;
                dataGrid6.ItemsSource = null;
                dataGrid7.ItemsSource = null;
                dataGrid8.ItemsSource = null;
                dataGrid9.ItemsSource = null;
                dataGrid10.ItemsSource = null;
                dataGrid11.ItemsSource = null;
                dataGrid12.ItemsSource = null;
            }
        }

        #endregion

        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means no earlier selection was replaced, as when the combo is
            // first filled. In that case nothing is saved, cleared or queried.
            if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("유형별매출현황_담당자구분", this.CmbUserType.SelectedIndex.ToString());

            dataGrid1.ItemsSource = null;

            if (GVar.ConfigDB.AddonWeblink)
            {
                dataGrid1.ItemsSource = null;
                dataGrid2.ItemsSource = null;
                dataGrid3.ItemsSource = null;
                dataGrid4.ItemsSource = null;
                dataGrid5.ItemsSource = null;
                dataGrid6.ItemsSource = null;
                dataGrid7.ItemsSource = null;
                dataGrid8.ItemsSource = null;
                dataGrid9.ItemsSource = null;
                dataGrid10.ItemsSource = null;
                dataGrid11.ItemsSource = null;
                dataGrid12.ItemsSource = null;

                // cmbWlChargeType appears only for user type index 5, and only under AddonWeblink.
                // Under other settings its visibility is left as it is.
                this.cmbWlChargeType.Visibility = this.CmbUserType.SelectedIndex == 5 ?
                                                        Visibility.Visible : Visibility.Collapsed;
            }

            


            // The employee finder is rebuilt for the new user type. Under AddonMarsaYn it uses
            // Ocode -1. Under shop-order management for login office 1, it uses -1 for index 5 and
            // otherwise the office in cmbOffice. With neither add-on the finder keeps its previous
            // parameters.
            if (GVar.ConfigDB.AddonMarsaYn == true)
            {
                m_parm_emp = new EmployeesFindWindow.Params("");
                m_parm_emp.Ocode = -1;
                m_parm_emp.IsAllowMultiSelect = true;
                fbEmployees.Parms = m_parm_emp;
            }
            else if (GVar.ConfigDB.AddonShopOrderManageYn && GVar.LoginUser.OfficeCode == 1)
            {
                if (this.CmbUserType.SelectedIndex == 5)
                {
                    m_parm_emp = new EmployeesFindWindow.Params("");
                    m_parm_emp.Ocode = -1;
                    m_parm_emp.IsAllowMultiSelect = true;
                    fbEmployees.Parms = m_parm_emp;
                }
                else
                {
                    m_parm_emp = new EmployeesFindWindow.Params("");
                    m_parm_emp.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
                    m_parm_emp.IsAllowMultiSelect = true;
                    fbEmployees.Parms = m_parm_emp;
                }
            }

            // The query runs again only when an employee is already chosen, since the grid was
            // just cleared.
            if (fbEmployees.Code != String.Empty)
            {
                ControlsUtil.PerformClick(btnQuery);
            }
        }

        private void cmbWlChargeType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("유형별매출현황_대성활어담당자", this.cmbWlChargeType.SelectedIndex.ToString());

            // Unlike the other handlers, this one clears all twelve grids without checking
            // AddonWeblink.
            dataGrid1.ItemsSource = null;
            dataGrid2.ItemsSource = null;
            dataGrid3.ItemsSource = null;
            dataGrid4.ItemsSource = null;
            dataGrid5.ItemsSource = null;
            dataGrid6.ItemsSource = null;
            dataGrid7.ItemsSource = null;
            dataGrid8.ItemsSource = null;
            dataGrid9.ItemsSource = null;
            dataGrid10.ItemsSource = null;
            dataGrid11.ItemsSource = null;
            dataGrid12.ItemsSource = null;

			// As with the user type, the query is repeated only while an employee code is set.
			if (fbEmployees.Code != String.Empty)
			{
				ControlsUtil.PerformClick(btnQuery);
			}
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show(Properties.Resources.Str05097, GMod.GetApplicationProductName(), MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Product group changes clear the grid but do not query again. Results appear only after
        /// the user presses the query button.
        /// </summary>
        private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            dataGrid1.ItemsSource = null;

            if (GVar.ConfigDB.AddonWeblink)
            {
                dataGrid1.ItemsSource = null;
                dataGrid2.ItemsSource = null;
                dataGrid3.ItemsSource = null;
                dataGrid4.ItemsSource = null;
                dataGrid5.ItemsSource = null;
                dataGrid6.ItemsSource = null;
                dataGrid7.ItemsSource = null;
                dataGrid8.ItemsSource = null;
                dataGrid9.ItemsSource = null;
                dataGrid10.ItemsSource = null;
                dataGrid11.ItemsSource = null;
                dataGrid12.ItemsSource = null;
            }
        }

        private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            dataGrid1.ItemsSource = null;

            if (GVar.ConfigDB.AddonWeblink)
            {
                dataGrid1.ItemsSource = null;
                dataGrid2.ItemsSource = null;
                dataGrid3.ItemsSource = null;
                dataGrid4.ItemsSource = null;
                dataGrid5.ItemsSource = null;
                dataGrid6.ItemsSource = null;
                dataGrid7.ItemsSource = null;
                dataGrid8.ItemsSource = null;
                dataGrid9.ItemsSource = null;
                dataGrid10.ItemsSource = null;
                dataGrid11.ItemsSource = null;
                dataGrid12.ItemsSource = null;
            }
        }
		#endregion

        private void cmbReturn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            // cmbReturn and cmbSlipType exclude each other. Trace: with cmbSlipType at 1, the user
            // picks cmbReturn 2. m_bcmbSlipTypeRefresh becomes false, and setting cmbSlipType to 0
            // raises its handler at once. That handler saves index 0, skips its query because of
            // the flag, and sets m_bcmbReturnRefresh true. Back here, the single query runs.
            if (this.cmbReturn.SelectedIndex > 0)
            {
                m_bcmbSlipTypeRefresh = false;
                this.cmbSlipType.SelectedIndex = 0;
            }

            m_cfgForm.SetValue("유형별매출현황_반품구분", this.cmbReturn.SelectedIndex.ToString());

            // m_bcmbReturnRefresh is false only while cmbSlipType_SelectionChanged is resetting
            // this combo. This keeps the reset from starting a second query.
            if (m_bcmbReturnRefresh && m_isLoadCombo)
            {
                ControlsUtil.PerformClick(btnQuery);
            }

            // The flag is restored after the query, so later cmbSlipType changes query again. This
            // also covers the case where cmbSlipType was already 0 and its handler never ran.
            m_bcmbSlipTypeRefresh = true;

        }

        private void cmbSlipType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // Mirror of the cmbReturn handler: a non-zero slip type resets cmbReturn to 0 and
            // suppresses that handler's query through m_bcmbReturnRefresh.
            if (this.cmbSlipType.SelectedIndex > 0)
            {
                m_bcmbReturnRefresh = false;
                this.cmbReturn.SelectedIndex = 0;
            }

            m_cfgForm.SetValue("유형별매출현황_매출구분", this.cmbSlipType.SelectedIndex.ToString());


            if (m_bcmbSlipTypeRefresh && m_isLoadCombo)
            {
                ControlsUtil.PerformClick(btnQuery);
            }

            // Restored last, for the same reason as m_bcmbSlipTypeRefresh in the cmbReturn
            // handler.
            m_bcmbReturnRefresh = true;
        }

        private void cmbRecvPrn1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("유형별매출현황_명세표발행구분", this.cmbRecvPrn1.SelectedIndex.ToString());
            // Each of these print and VAT filters saves its index and then queries again at once,
            // but only once m_isLoadCombo is true.
            if (m_isLoadCombo)
            {
                ControlsUtil.PerformClick(btnQuery);
            }
        }

        private void cmbRecvPrn2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("유형별매출현황_계산서발행구분", this.cmbRecvPrn2.SelectedIndex.ToString());
            if (m_isLoadCombo)
            {
                ControlsUtil.PerformClick(btnQuery);
            }
        }



        private void cmbProdVat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("유형별매출현황_과면세구분", this.cmbProdVat.SelectedIndex.ToString());
            if (m_isLoadCombo)
            {
                ControlsUtil.PerformClick(btnQuery);
            }
        }

        private void cmbProductMaker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // Maker changes follow the product group rule: the grid is cleared, and every grid is
            // cleared under AddonWeblink, with no new query.
            dataGrid1.ItemsSource = null;

            if (GVar.ConfigDB.AddonWeblink)
            {
                dataGrid1.ItemsSource = null;
                dataGrid2.ItemsSource = null;
                dataGrid3.ItemsSource = null;
                dataGrid4.ItemsSource = null;
                dataGrid5.ItemsSource = null;
                dataGrid6.ItemsSource = null;
                dataGrid7.ItemsSource = null;
                dataGrid8.ItemsSource = null;
                dataGrid9.ItemsSource = null;
                dataGrid10.ItemsSource = null;
                dataGrid11.ItemsSource = null;
                dataGrid12.ItemsSource = null;
            }
        }
	}
	#endregion
}
