/*
 * Sets up the receipt management grid and its search controls from global configuration, the
 * database user and the control's own fields. InitSpread sets which columns are visible, applies
 * the grid style, then sets number formats, group and total summaries, combo column sources and
 * user-defined column headers. InitControlsDetail fills the customer finder parameters, the date
 * range, the print-mode radios, the cancel-publish button and the panel background from fields
 * such as m_bizMode, m_isPrint and m_tradeDateFrom. Both methods call SetSaleOutView. When
 * m_sMidx_Total is non-empty, InitControlsDetail also queries, selects every row and publishes.
 */
using DevExpress.Utils;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using MjWpfForms.ZipCode;

namespace J3Main
{
	public partial class ReceiptManageUC : MdiChildCommon
    {
        #region UI

        void InitSpread()
		{
			// box_qty and pce_qty both follow IsBoxUse, so they are shown or hidden together.
			dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
			dataGrid1.SetColumnHidden("pce_qty", !GVar.IsBoxUse);
			dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);

			dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);

			dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
			dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
			dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptPriceDecNum);
			dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptPriceDecNum);
			dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptPriceDecNum);
			dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptPriceDecNum);

			dataGrid1.AddGroupSummary("qty", GVar.ConfigDB.OptQtyDecNum);
			dataGrid1.AddGroupSummary("price", GVar.ConfigDB.OptPriceDecNum);
			// sup_amt, dc and tot_amt use Custom summaries in both group and total rows, so the
			// grid does not compute them itself. qty, price and vat use the default group summary
			// and Sum totals.
			dataGrid1.AddGroupSummary("sup_amt", GVar.ConfigDB.OptPriceDecNum, false, DevExpress.Data.SummaryItemType.Custom);
			dataGrid1.AddGroupSummary("vat", GVar.ConfigDB.OptPriceDecNum);
			dataGrid1.AddGroupSummary("dc", GVar.ConfigDB.OptPriceDecNum, false, DevExpress.Data.SummaryItemType.Custom);
			dataGrid1.AddGroupSummary("tot_amt", GVar.ConfigDB.OptPriceDecNum, false, DevExpress.Data.SummaryItemType.Custom);

			dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
			dataGrid1.AddTotalSummary("price", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);
			dataGrid1.AddTotalSummary("sup_amt", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Custom);
			dataGrid1.AddTotalSummary("vat", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);
			dataGrid1.AddTotalSummary("dc", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Custom);
			dataGrid1.AddTotalSummary("tot_amt", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Custom);

			// Unit-count columns display with zero decimals, but their summaries use OptQtyDecNum.
			// Summaries are added only when the matching feature flag is on.
			dataGrid1.SetColumnTypeNumber("box_qty", 0);
			dataGrid1.SetColumnTypeNumber("pce_qty", 0);
			dataGrid1.SetColumnTypeNumber("bowl_qty", 0);
			if (GVar.IsBoxUse)
			{
				dataGrid1.AddGroupSummary("box_qty", GVar.ConfigDB.OptQtyDecNum);
				dataGrid1.AddTotalSummary("box_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);

				dataGrid1.AddGroupSummary("pce_qty", GVar.ConfigDB.OptQtyDecNum);
				dataGrid1.AddTotalSummary("pce_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
			}
			if (GVar.IsBowlUse)
			{
				dataGrid1.AddGroupSummary("bowl_qty", GVar.ConfigDB.OptQtyDecNum);
				dataGrid1.AddTotalSummary("bowl_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
			}

			// Each of the three employee combo columns gets its own GetGridComboBoxItems result.
			cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
			cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
			cmbColReceiptPublisher.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

			// Only the combination of AddonToolSmart and a non-admin user hides the created and
			// updated date columns; otherwise they are left as they are.
			if (GVar.ConfigDB.AddonToolSmart && !GVar.LoginUser.IsAdmin)
			{
				dataGrid1.SetColumnHidden("data_created_d", true);
				dataGrid1.SetColumnHidden("data_updated_d", true);
			}

			//매출코드 임시numcode토출
			SetSaleOutView();

			//원가구분 보여주기 
			if(GVar.Db.DbUser == "tenant_alpha" || GVar.Db.DbUser == "tenant_bravo" || GVar.Db.DbUser == "tenant_charlie")
			{
                // preprice and pricecomp are shown for exactly three database users and hidden for
                // all others.
                dataGrid1.SetColumnHidden("preprice", false);
                dataGrid1.SetColumnHidden("pricecomp", false);
            }
			else
			{
                dataGrid1.SetColumnHidden("preprice", true);
                dataGrid1.SetColumnHidden("pricecomp", true);
            }

			//축산 이력표시
			if (GVar.ConfigDB.AddonAnimalTrace)
			{
				dataGrid1.SetColumnHidden("animal_no", false);
			}
			else
			{
				dataGrid1.SetColumnHidden("animal_no", true);
			}


            //영수증 출력 횟수 확인(관리자 전용은 아님)
            if ((m_bizMode == BizMode.SALE && (GVar.Db.DbUser == "tenant_delta" || GVar.Db.DbUser == "tenant_echo")))
            {
                // This column needs both SALE mode and one of two database users. Either condition
                // alone keeps it hidden.
                dataGrid1.SetColumnHidden("receipt_print_cnt", false);
            }
            else
            {
                dataGrid1.SetColumnHidden("receipt_print_cnt", true);
            }

            //MDEQ용
            if (GVar.ConfigDB.AddonRenlevik)
            {
                dataGrid1.SetColumnHidden("renlevik_grade", false);
            }
            else
            {
                dataGrid1.SetColumnHidden("renlevik_grade", true);
            }

            // Slip type choices depend on the current m_bizMode.
            cmbColSlipType.ItemsSource = GMod.GetCodeDictionaryBizMode(23, m_bizMode);


			for (int i = 1; i <= 10; i++)
			{
				// The config key ends in the index, so index 3 renames column user_define3. An
				// empty or missing value keeps the column's existing header.
				string labelName = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i, string.Empty);

				if (labelName != string.Empty)
					dataGrid1.Columns["user_define" + i].Header = labelName;
			}
		}

		void InitControlsDetail()
		{
			CustomersFindWindow.Params prms = new CustomersFindWindow.Params(string.Empty);

			// 본사에서 여러 경로로 조회하는 경우가 있어서 해당 조건으로 변경함
			if(GVar.ConfigDB.AddonMarsaYn || m_bUniqueYn)
            {
				// The finder searches the office in m_iOcode when AddonMarsaYn or m_bUniqueYn is
				// set, and the logged-in user's office otherwise.
				prms.Ocode = m_iOcode;
            }
			else
            {
				prms.Ocode = GVar.LoginUser.OfficeCode;
            }

			prms.BizMode = m_bizMode;
			prms.IsAllowMultiSelect = true;

			fbCustomers.Parms = prms;
			// Prefills the finder with the customer code and name passed into this control.
			fbCustomers.SetTextCode(m_ccode, m_compName);

			// The date range is set only when a start date exists. An empty end date makes the
			// range a single day, with the start date used for both ends.
			if (!m_tradeDateFrom.Equals(string.Empty))
			{
				dtpDate.SelectedDate1 = DateTime.Parse(m_tradeDateFrom);

				if (string.IsNullOrEmpty(m_tradeDateTo))
					dtpDate.SelectedDate2 = DateTime.Parse(m_tradeDateFrom);
				else
					dtpDate.SelectedDate2 = DateTime.Parse(m_tradeDateTo);
			}

			// Print mode checks the take radio, shows and enables cancel-publish, and uses the BUY
			// background. Standard mode reverses all three and uses the SALE background.
			if (m_isPrint)
			{
				rdoPrnStand.IsChecked = false;
				rdoPrnTake.IsChecked = true;

				btnCancelPublish.IsEnabled = true;
				btnCancelPublish.Visibility = Visibility.Visible;
				SetSaleOutView();

				J3Main.Modules.ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
			}
			else
			{
				rdoPrnStand.IsChecked = true;
				rdoPrnTake.IsChecked = false;

				btnCancelPublish.IsEnabled = false;
				btnCancelPublish.Visibility = Visibility.Collapsed;
				SetSaleOutView();

				J3Main.Modules.ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
			}

			// Exactly one of dealnum and comp_name is visible. ShowInColumnChooser is matched so
			// the hidden one cannot be restored from the column chooser.
			if (chkCustomerSearch.IsChecked == true)
			{
				col_dealnum.Visible = true;
				col_dealnum.ShowInColumnChooser = true;
				col_comp_name.Visible = false;
				col_comp_name.ShowInColumnChooser = false;
			}
			else
			{
				col_dealnum.Visible = false;
				col_dealnum.ShowInColumnChooser = false;
				col_comp_name.Visible = true;
				col_comp_name.ShowInColumnChooser = true;
			}

            if (m_sMidx_Total != "")
			{
				// The query runs before SelectAll so that there are rows to select before Publish
				// is called.
				DataQuery();
				dataGrid1.SelectAll();
				this.Publish();
			}
        }
        #endregion
    }
}
