/*
 * Sets up the customer list grid and the combo boxes around it in a single pass. It styles the
 * grid, fills the price-level, business-type, sort-order and receivable-print combos, and formats
 * the amount and percent columns. It names the user-defined columns from configuration and shows
 * or hides optional columns based on add-on flags, license flags, the login user's role and the
 * database user name. Every column is looked up by its field name, so the grid's columns must
 * already exist when this runs. Hidden columns are also removed from the column chooser, so users
 * cannot turn them back on.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Properties;

namespace J3Main
{
	/// <summary>
	/// CustomersManageUC.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class CustomersManageUC : MdiChildCommon
	{
		private void InitSpread()
		{
			// Applies the grid style from the second entry of the form's grid configuration list,
			// m_cfgGrids[1].
			dataGrid1.SetMjStyle(m_cfgGrids[1], this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
			// The sale and purchase price-number combos each get their own list from
			// MultpriceTable, filtered by BizMode.
			cmb_sale_price_no.ItemsSource = MultpriceTable.GetComboBoxMultiPriceList(BizMode.SALE);
			cmb_buy_price_no.ItemsSource = MultpriceTable.GetComboBoxMultiPriceList(BizMode.BUY);

			// The business-type combo uses sbyte keys 0, 1 and 2, with labels from localized
			// resources.
			List<KeyValuePair<sbyte, string>> bizList = new List<KeyValuePair<sbyte, string>>();
			bizList.Add(new KeyValuePair<sbyte, string>(0, Properties.Resources.Str00624));
			bizList.Add(new KeyValuePair<sbyte, string>(1, Properties.Resources.Str00635));
			bizList.Add(new KeyValuePair<sbyte, string>(2, Properties.Resources.Str01765));
			cmb_biztype.ItemsSource = bizList;

			// All six balance and receivable columns use the same configured number of decimal
			// places for amounts.
			dataGrid1.SetColumnTypeNumber("cur_arrear", GVar.ConfigDB.OptAmtDecNum);
			dataGrid1.SetColumnTypeNumber("limit_amt", GVar.ConfigDB.OptAmtDecNum);
			dataGrid1.SetColumnTypeNumber("cur_recvbl", GVar.ConfigDB.OptAmtDecNum);
			dataGrid1.SetColumnTypeNumber("cur_bal", GVar.ConfigDB.OptAmtDecNum);
			dataGrid1.SetColumnTypeNumber("begin_arrear", GVar.ConfigDB.OptAmtDecNum);
			dataGrid1.SetColumnTypeNumber("begin_recvbl", GVar.ConfigDB.OptAmtDecNum);

			// 정렬구분
			var source = new List<KeyValuePair<int, string>>();
			source.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00909));
			source.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str03448));
			source.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str00901));
			cmbOrderBY.ItemsSource = source;
			// Restores the saved sort choice and falls back to index 1 when the key is absent. If
			// the stored text is not an integer, int.Parse throws a FormatException.
			cmbOrderBY.SelectedIndex = int.Parse(m_cfgForm.GetValue("거래처관리_정렬구분", 1.ToString()));

			for (int i = 1; i <= 8; ++i)
			{
				// Headers for user_define1 to 8 come from configuration. An empty value falls back
				// to the number followed by a resource suffix; for example, i=3 gives "3" plus
				// Str05177.
				string header = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i, "");
				if (header != string.Empty)
					dataGrid1.Columns["user_define" + i].Header = header;
				else
					dataGrid1.Columns["user_define" + i].Header = i + Properties.Resources.Str05177;
			}

			// 스마트 서버 추가 기능일때는 보이지 않도록
			if (GVar.ConfigDB.AddonToolSmart && !GVar.LoginUser.IsAdmin)
			{
				// Creation and update timestamps are hidden only when AddonToolSmart is on and the
				// user is not an admin.
				dataGrid1.SetColumnHidden("data_created", true);
				dataGrid1.SetColumnHidden("data_updated", true);
			}

			// #11741
			if ((GVar.License.bWelrarioAgencyYn))
			{
				if (ModValsaLin_Function.GetValsaLinCustCategoryYn())
				{
					// The category column is shown only when both the license flag and the
					// function's check are true. Otherwise it keeps its existing visibility.
					dataGrid1.Columns["cust_cate_code_sgdream_name"].Visible = true;
					dataGrid1.Columns["cust_cate_code_sgdream_name"].ShowInColumnChooser = true;
				}
			}
			// #12944
			if (!GVar.ConfigDB.AddonZalletra563Yn && !(GVar.Db.DbUser.Equals("demotest")) || (GVar.Db.DbUser.Equals("clientdb1") || GVar.Db.DbUser.Equals("clientdb2")))
			{
				// Because && binds tighter than ||, the column is hidden when the add-on is off
				// and the DB user is not "demotest". It is also hidden for either of the two
				// listed DB users, whatever the add-on setting.
				dataGrid1.Columns["ship_base_type_nm"].Visible = false;
				dataGrid1.Columns["ship_base_type_nm"].ShowInColumnChooser = false;
			}
			// #13356
			cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
			// Each combo receives its own result from EmployeesTable rather than a shared list.
			cmbColDataUpdator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

			// Shows sale_dcrate as a percent with 2 decimal places.
			dataGrid1.SetColumnTypePercent("sale_dcrate", 2, true);

			// #16730 거래처관리 목록 컬럼 추가.
			if (!GVar.License.bHillsAgencyYn)
			{
				dataGrid1.Columns["headofferyn"].Visible = false;
				dataGrid1.Columns["headofferyn"].ShowInColumnChooser = false;
				dataGrid1.Columns["hills_channel_nm"].Visible = false;
				dataGrid1.Columns["hills_channel_nm"].ShowInColumnChooser = false;
			}

			// #16727 1차 단가 연동
			if (!GVar.ConfigDB.AddonBrinelix1937Yn)
			{
				dataGrid1.Columns["shopsyncyn_name"].Visible = false;
				dataGrid1.Columns["shopsyncyn_name"].ShowInColumnChooser = false;
			}

			// #22454 체인점관리
			if (!(GVar.ConfigDB.AddonLebj6307))
			{
				dataGrid1.Columns["stockgroupname"].Visible = false;
				dataGrid1.Columns["stockgroupname"].ShowInColumnChooser = false;
			}
			
			// #25121 거래처 목록 그리드 "거래개시일" 컬럼("첫거래일") 숨김처리.
			dataGrid1.Columns["first_trading_date"].Visible = false;
			// The first-trading-date column is hidden unconditionally, whatever the configuration.
			dataGrid1.Columns["first_trading_date"].ShowInColumnChooser = false;
            
            //140584 여신거래처 외상매출액 출력 방법 콤보 박스 추가
			var print_recvbl_source = new List<KeyValuePair<sbyte, string>>();
			// The receivable-print combo uses sbyte keys 0 to 2.
			print_recvbl_source.Add(new KeyValuePair<sbyte, string>(0, Properties.Resources.Str00133));
			print_recvbl_source.Add(new KeyValuePair<sbyte, string>(1, Properties.Resources.Str01749));
			print_recvbl_source.Add(new KeyValuePair<sbyte, string>(2, Properties.Resources.Str01747));
			cmbPrint_recvbl.ItemsSource = print_recvbl_source;

			// #18460 추가항목
			if (!GVar.ConfigDB.AddonHanForYu)
			{
				dataGrid1.Columns["han_delivery_name"].Visible = false;
				dataGrid1.Columns["han_delivery_name"].ShowInColumnChooser = false;
				dataGrid1.Columns["han_delivery_seq"].Visible = false;
				dataGrid1.Columns["han_delivery_seq"].ShowInColumnChooser = false;
				dataGrid1.Columns["han_deposit_amt"].Visible = false;
				dataGrid1.Columns["han_deposit_amt"].ShowInColumnChooser = false;
			}
			else
			{
				// han_deposit_amt gets amount formatting only in the branch where the column stays
				// visible.
				dataGrid1.SetColumnTypeNumber("han_deposit_amt", GVar.ConfigDB.OptAmtDecNum);
			}

			// #21194 거래처 추가항목 9~16, 거래처 담당자명칭
			if (!GVar.ConfigDB.AddonWeblink)
			{
				// With AddonWeblink off, columns user_define9 to 16 and wlcharge_name1 to 8 are
				// all hidden and removed from the chooser.
				dataGrid1.Columns.GetColumnByFieldName("user_define9").Visible
					= false;
				dataGrid1.Columns.GetColumnByFieldName("user_define9").ShowInColumnChooser
					= false;
				dataGrid1.Columns.GetColumnByFieldName("user_define10").Visible
					= false;
				dataGrid1.Columns.GetColumnByFieldName("user_define10").ShowInColumnChooser
					= false;
				dataGrid1.Columns.GetColumnByFieldName("user_define11").Visible
					= false;
				dataGrid1.Columns.GetColumnByFieldName("user_define11").ShowInColumnChooser
					= false;
				dataGrid1.Columns.GetColumnByFieldName("user_define12").Visible
					= false;
				dataGrid1.Columns.GetColumnByFieldName("user_define12").ShowInColumnChooser
					= false;
				dataGrid1.Columns.GetColumnByFieldName("user_define13").Visible
					= false;
				dataGrid1.Columns.GetColumnByFieldName("user_define13").ShowInColumnChooser
					= false;
				dataGrid1.Columns.GetColumnByFieldName("user_define14").Visible
					= false;
				dataGrid1.Columns.GetColumnByFieldName("user_define14").ShowInColumnChooser
					= false;
				dataGrid1.Columns.GetColumnByFieldName("user_define15").Visible
					= false;
				dataGrid1.Columns.GetColumnByFieldName("user_define15").ShowInColumnChooser
					= false;
				dataGrid1.Columns.GetColumnByFieldName("user_define16").Visible
					= false;
				dataGrid1.Columns.GetColumnByFieldName("user_define16").ShowInColumnChooser
					= false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name1").Visible
					= false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name1").ShowInColumnChooser
					= false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name2").Visible
					= false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name2").ShowInColumnChooser
					= false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name3").Visible
					= false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name3").ShowInColumnChooser
					= false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name4").Visible
					= false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name4").ShowInColumnChooser
					= false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name5").Visible
					= false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name5").ShowInColumnChooser
					= false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name6").Visible
					= false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name6").ShowInColumnChooser
					= false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name7").Visible
					= false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name7").ShowInColumnChooser
					= false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name8").Visible
					= false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name8").ShowInColumnChooser
					= false;
			}
			else
			{
				// Headers for columns 9 to 16 follow the same config-or-fallback rule as columns 1
				// to 8.
				for (int i = 9; i <= 16; ++i)
				{
					string header = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i, "");
					dataGrid1.Columns["user_define" + i].Header = (header != string.Empty) ? header : i + Properties.Resources.Str05177;
				}
				for (int i = 1; i <= 8; ++i)
				{
					// A missing contact-name setting defaults to "담당자" plus the index; for
					// example, i=2 gives "담당자2".
					var colName = GVar.ConfigDB.GetValue("거래처담당자명칭_" + i, "담당자" + i);
					dataGrid1.Columns["wlcharge_name" + i].Header = colName;
				}
			}
		}

	}
}
