/*
 * Builds the grouped sales query for the customer-group tab and handles this report's grid and
 * option events. GetSQL2 reads the filter controls and joins them into one SQL string; the
 * caller's extra WHERE text is spliced in after the date condition. Most option handlers save the
 * new choice into m_cfgForm and then rerun the report by clicking btnQuery, so the query builders
 * read the saved state. InitFormConfig reloads flags such as m_bViewMe, m_bViewAdmin and
 * m_bSpecialUpdate, which GetSQL2 and the double-click handler read later. It must run again
 * whenever the option dialog closes.
 */
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using MjLib;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
	public partial class BuySaleTypeReportUC : MdiChildCommon
	{
		/// <summary>
		/// Returns one SQL text that sums sale and discount amounts per customer category and
		/// customer. Clauses are appended in a fixed order: SELECT, FROM with joins, WHERE, GROUP
		/// BY, ORDER BY. Any new filter therefore belongs between the date condition and the GROUP
		/// BY. _sWHERE is appended straight after the date condition, so it must be empty or begin
		/// with a space and AND.
		/// </summary>
		private string GetSQL2(string _sWHERE, string sCharge)
		{
			string sqlCmd = string.Empty;
			string _saleType = string.Empty;
			// cmbGroupType chooses which category table defines the group. Index 0 uses
			// customer_category, index 1 the second table, and any other index the third. Each
			// fragment ends with a closing parenthesis that balances one opened after FROM.
			if (cmbGroupType.SelectedIndex == 0)
			{
				_saleType = " INNER JOIN customer_category as cc ON (c.cust_cate_code = cc.code))";
			}
			else if (cmbGroupType.SelectedIndex == 1)
			{
				_saleType = " INNER JOIN customer_category2 AS cc on (c.cust_cate2_code = cc.code))";
			}
			else
			{
				_saleType = " INNER JOIN customer_category3 AS cc on (c.cust_cate3_code = cc.code))";
			}

			sqlCmd = " SELECT cc.code as group_code, cc.name as group_name, m.ccode, c.comp_alias as cust_name, ";
			sqlCmd = sqlCmd + " SUM(sd.tot_amt) as sale_price, SUM(sd.dc) as dc_price, ";
			// The day columns count only lines whose deal date equals the range end date, while
			// sale_price and dc_price cover the whole filter. For example, two lines of 100 on the
			// end date and one line of 50 earlier give sale_price 250 and daysale_price 200.
			sqlCmd = sqlCmd + " SUM( IF(m.dealdate = '" + dtpDate.SelectedDate2.ToString("yyyy-MM-dd") + "', sd.tot_amt, 0)) as daysale_price, ";
			sqlCmd = sqlCmd + " SUM( IF(m.dealdate = '" + dtpDate.SelectedDate2.ToString("yyyy-MM-dd") + "', sd.dc, 0)) as daydc_price ";
			sqlCmd += ", 0 as cnt";

			// When AddonWeblink is set, extra customer fields are selected. Each of these fields
			// must also appear in the matching GROUP BY block below, which repeats this list in
			// the same order.
			if (GVar.ConfigDB.AddonWeblink)
			{
				sqlCmd += ", c.user_define9 as userdefine9, c.user_define10 as userdefine10";
				sqlCmd += ", c.user_define11 as userdefine11, c.user_define12 as userdefine12";
				sqlCmd += ", c.user_define13 as userdefine13, c.user_define14 as userdefine14";
				sqlCmd += ", c.user_define15 as userdefine15, c.user_define16 as userdefine16";
				sqlCmd += ", c.wlcharge_code1 as wlcharge_name1, c.wlcharge_code2 as wlcharge_name2";
				sqlCmd += ", c.wlcharge_code3 as wlcharge_name3, c.wlcharge_code4 as wlcharge_name4";
				sqlCmd += ", c.wlcharge_code5 as wlcharge_name5, c.wlcharge_code6 as wlcharge_name6";
				sqlCmd += ", c.wlcharge_code7 as wlcharge_name7, c.wlcharge_code8 as wlcharge_name8";
			}


			sqlCmd += " FROM ";
			if (GVar.ConfigDB.AddonOfficesDirector)
			{
				sqlCmd += " (";
			}
			// The six opening parentheses match the six joins that follow, and each join closes
			// one. With AddonOfficesDirector, the extra parenthesis opened above is closed by the
			// office_x_office join. Adding or removing a join means changing this count.
			sqlCmd = sqlCmd + " ((((((";
			sqlCmd = sqlCmd + "sale_m as m";
			sqlCmd = sqlCmd + " INNER JOIN sale_d as sd ON (m.midx = sd.midx))";
			sqlCmd = sqlCmd + " INNER JOIN customers as c ON (c.code = m.ccode))";
			sqlCmd = sqlCmd + _saleType;
			sqlCmd = sqlCmd + " INNER JOIN product_m as p ON (sd.pcode = p.code))";
			sqlCmd = sqlCmd + " INNER JOIN product_category as pc ON (p.prod_cate_code = pc.code))";
			sqlCmd = sqlCmd + " INNER JOIN product_maker as pm ON (p.maker_code = pm.code))";
			if (GVar.ConfigDB.AddonOfficesDirector)
			{
				// Keeps only customers whose office is linked to the logged-in user's office
				// through office_x_office.
				sqlCmd = sqlCmd + " INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
			}
			// Index 0 filters on the slip deal date. Any other index filters on the detail
			// creation time. There the upper bound is the end date plus one day minus one second,
			// so a range ending on day D covers D up to 23:59:59.
			if (cmbDateType.SelectedIndex == 0)
			{
				sqlCmd += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
			}
			else
			{
				sqlCmd += string.Format(" WHERE sd.data_created BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd HH:mm:ss}'", dtpDate.Text1, Convert.ToDateTime(dtpDate.Text2).AddDays(1).AddSeconds(-1));
			}
			sqlCmd += _sWHERE;

			// A numeric product code above zero filters by code. Otherwise the typed text becomes
			// a LIKE pattern, with backslashes and quotes doubled first. int.Parse throws if Code
			// is non-empty but not a number.
			if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
			{
				sqlCmd = sqlCmd + " AND sd.pcode = " + fbProduct.Code;
			}
			else if (fbProduct.Text != string.Empty)
			{
				sqlCmd = sqlCmd + " AND sd.pname LIKE '" + (fbProduct.Text ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''") + "'";
			}
			// Matches every code2 that starts with the selected value, so a prefix selection also
			// takes in the longer codes beneath it.
			if (cmbProductCategory.SelectedIndex > 0)
			{
				sqlCmd = sqlCmd + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
			}
			if (cmbProductGroup1.SelectedItems.Count > 0)
			{
				// GetComboBoxEditString supplies both the operator and the value list for the
				// multi-select combo, which is why it follows the column name directly.
				sqlCmd += string.Format(" AND p.prod_cate_code2 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1, false));
			}
			if (cmbProductGroup2.SelectedItems.Count > 0)
			{
				sqlCmd += string.Format(" AND p.prod_cate_code3 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2, false));
			}
			if (cmbProductMaker.SelectedIndex > 0)
			{
				sqlCmd = sqlCmd + " AND p.maker_code = " + cmbProductMaker.SelectedValue;
			}
			// The employee column follows CmbUserType: customer charge, detail charge, creator,
			// the product's sale charge looked up per office by a subquery, or the second customer
			// charge. At index 5 the column is the first one whose add-on flag is set. A
			// multi-code result carries its own operator and list; otherwise a single code is
			// compared with =.
			if (!string.IsNullOrEmpty(fbEmployees.ResultMutiCode) || !string.IsNullOrEmpty(fbEmployees.Code))
			{
				int cmbUserTypeIndex = CmbUserType.SelectedIndex;
				if (cmbUserTypeIndex == 0)
				{
					sqlCmd += " AND c.charge_code";
				}
				else if (cmbUserTypeIndex == 1)
				{
					sqlCmd += " AND sd.charge_code";
				}
				else if (cmbUserTypeIndex == 2)
				{
					sqlCmd += " AND sd.data_creator";
				}
				else if (cmbUserTypeIndex == 3)
				{
					sqlCmd += " AND (SELECT pd.sale_charge_code FROM product_d AS pd WHERE pd.pcode = sd.pcode AND pd.ocode = m.ocode)";
				}
				else if (cmbUserTypeIndex == 4)
				{
					sqlCmd += " AND c.charge_code2";
				}
				else if (cmbUserTypeIndex == 5)
				{
					if (GVar.ConfigDB.AddonShopOrderManageYn)
					{
						sqlCmd += " AND sd.shop_charge_code";
					}
					else if (GVar.ConfigDB.AddonCp2201Yn)
					{
						sqlCmd += " AND sd.charge_code_cp";
					}
					else if (GVar.ConfigDB.AddonWeblink)
					{
						// cmbWlChargeType index 0 selects wlcharge_code1, and index 7 selects
						// wlcharge_code8.
						sqlCmd += " AND c.wlcharge_code" + (cmbWlChargeType.SelectedIndex + 1);
					}
				}
				if (!string.IsNullOrEmpty(fbEmployees.ResultMutiCode))
				{
					sqlCmd += fbEmployees.ResultMutiCode;
				}
				else
				{
					sqlCmd = sqlCmd + " = " + fbEmployees.Code;
				}
			}

			// Index 1 keeps lines with non-negative quantity, index 2 keeps only negative
			// quantities, and index 0 adds no condition.
			if (cmbReturn.SelectedIndex == 1)
			{
				sqlCmd += " AND sd.qty >= 0";
			}
			else if (cmbReturn.SelectedIndex == 2)
			{
				sqlCmd += " AND sd.qty < 0";
			}
			if (cmbSlipType.SelectedIndex > 0)
			{
				sqlCmd = sqlCmd + " AND sd.slip_type = " + cmbSlipType.SelectedValue;
			}

			if (!searchManageBox.IsEmpty())
			{
				sqlCmd = sqlCmd + " AND (" + searchManageBox.GetSQL() + ")";
			}

			if (fbCustomers.Code != string.Empty)
			{
				sqlCmd = sqlCmd + " AND c.code = " + fbCustomers.Code;
			}
			if (fbProject.Code != string.Empty)
			{
				sqlCmd = sqlCmd + " AND sd.gcode = " + fbProject.Code;
			}

			// cmbRecvPrn2 filters on whether the detail line has a tax number. cmbRecvPrn1 below
			// applies only while it is visible, so hiding that control also drops its filter.
			if (cmbRecvPrn2.SelectedIndex == 1)
			{
				sqlCmd += " AND sd.taxno IS NULL";
			}
			else if (cmbRecvPrn2.SelectedIndex == 2)
			{
				sqlCmd += " AND sd.taxno IS NOT NULL";
			}
			if (cmbRecvPrn1.IsVisible)
			{
				if (cmbRecvPrn1.SelectedIndex == 1)
				{
					sqlCmd += " AND m.receipt_yn = 0";
				}
				else if (cmbRecvPrn1.SelectedIndex == 2)
				{
					sqlCmd += " AND m.receipt_yn = 1";
				}
			}
			// The combo index is shifted down by one: index 1 gives tax_type 0 and index 2 gives
			// tax_type 1. Index 0 means no filter.
			if (cmbProdVat.SelectedIndex > 0)
			{
				sqlCmd += " AND sd.tax_type = " + (cmbProdVat.SelectedIndex - 1);
			}
			if (cmbVatYN.SelectedIndex == 1)
			{
				sqlCmd += " AND sd.vat <> 0";
			}
			else if (cmbVatYN.SelectedIndex == 2)
			{
				sqlCmd += " AND sd.vat = 0";
			}
			if (cmbStoreHouses.SelectedIndex > 0)
			{
				sqlCmd = sqlCmd + " AND sd.scode = " + cmbStoreHouses.SelectedValue;
			}
			if (GVar.ConfigDB.AddonBrinelix1937Yn && cmbChangeBrinelixPrintType.SelectedIndex > 0)
			{
				sqlCmd = sqlCmd + " AND sd.brinelix_print_type = " + cmbChangeBrinelixPrintType.SelectedValue;
			}
			// With m_bViewMe on, only lines created by the current user are kept. The exception is
			// when m_bViewAdmin is on and the user is an admin or office admin.
			if (m_bViewMe)
			{
				if (!m_bViewAdmin || !GVar.LoginUser.IsAdminOrOfficeAdmin)
				{
					sqlCmd += " AND sd.data_creator = " + GVar.LoginUser.UserCode;
				}
			}

			// The shop input filter applies only when at least one shop integration flag is set.
			// Index 1 keeps shop_type 0, and index 2 keeps every other shop_type.
			if (GVar.ConfigDB.AddonShopManage || GVar.ConfigDB.AddonCafe24 || GVar.ConfigDB.AddonGodo5 || GVar.ConfigDB.AddonShopLinker || GVar.ConfigDB.AddonMjOpenMarket)
			{
				if (cmbInputTypeShop.SelectedIndex == 1)
				{
					sqlCmd += " AND sd.shop_type = 0";
				}
				else if (cmbInputTypeShop.SelectedIndex == 2)
				{
					sqlCmd += " AND sd.shop_type <> 0";
				}
			}

			// Every selected column that is not aggregated must be listed here.
			sqlCmd += " GROUP BY cc.code, cc.name, m.ccode, c.comp_alias";
			if (GVar.ConfigDB.AddonWeblink)
			{
				sqlCmd += ", c.user_define9, c.user_define10, c.user_define11, c.user_define12";
				sqlCmd += ", c.user_define13, c.user_define14, c.user_define15, c.user_define16";
				sqlCmd += ", c.wlcharge_code1, c.wlcharge_code2, c.wlcharge_code3, c.wlcharge_code4";
				sqlCmd += ", c.wlcharge_code5, c.wlcharge_code6, c.wlcharge_code7, c.wlcharge_code8";
			}

			// Index 0 sorts by names first; any other index sorts by codes first.
			if (cmbOrderBy7.SelectedIndex == 0)
			{
				sqlCmd += " ORDER BY cc.name, c.comp_alias, cc.code , m.ccode";
			}
			else
			{
				sqlCmd += " ORDER BY cc.code, m.ccode, cc.name, c.comp_alias ";
			}

			return sqlCmd;
		}

		#region 이벤트

		/// <summary>
		/// Opens the screen behind a grid row on a left double-click. Sum types 2, 4 and 6, and
		/// rows with an empty midx, do nothing. Sum types 0 and 7 open slip entry at the row's midx
		/// and seq. If a panel with that tag is already open, it is refreshed through
		/// RefreshDataTable instead of a second panel being created. Other sum types open the
		/// statement screen for the row's customer. A PC setting value of "0" picks SaleSaveUC or
		/// SaleManageUC; any other value picks SaleSaveUC2.
		/// </summary>
		private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
		{
			if (e.ChangedButton != MouseButton.Left)
			{
				return;
			}

			DataRowView _row = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;

			if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == 2 || GMod.ConvertToInt(cmbSumType1.SelectedValue) == 4 || GMod.ConvertToInt(cmbSumType1.SelectedValue) == 6)
			{
				return;
			}
			if (_row == null || _row["midx"].ToString() == "") return;

			// The bulk product update path is taken only when all of these hold: AddonMarsaYn is
			// set, the sum type is 0, the clicked column is prod_name, and InitFormConfig loaded
			// m_bSpecialUpdate as true.
			bool bCompany = false;
			if (GVar.ConfigDB.AddonMarsaYn)
			{
				if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == 0 && dataGrid1.CurrentColumn.FieldName == "prod_name")
				{
					bCompany = m_bSpecialUpdate;
				}
			}

			if (bCompany == false)
			{
				if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == 0 || GMod.ConvertToInt(cmbSumType1.SelectedValue) == 7)
				{
					#region 전표 보기창열기

					string tagName = string.Empty;

					if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
					{
						tagName = "SaleSaveUC_" + m_bizMode;
						if (_row != null)
						{
							SaleSaveUC _uc = null;
							_uc = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(tagName, true) as SaleSaveUC;
							if (_uc == null)
							{
								_uc = new SaleSaveUC(m_bizMode, int.Parse(_row["midx"].ToString()), int.Parse(_row["seq"].ToString()));
								((MainWindow)Application.Current.MainWindow).MdiChildShow(_uc);
							}
							else
							{
								_uc.RefreshDataTable(int.Parse(_row["midx"].ToString()), int.Parse(_row["seq"].ToString()));
							}
						}
					}
					else
					{
						tagName = "SaleSaveUC2_" + m_bizMode;
						if (_row != null)
						{
							SaleSaveUC2 _uc = null;
							_uc = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(tagName, true) as SaleSaveUC2;
							if (_uc == null)
							{
								_uc = new SaleSaveUC2(m_bizMode, int.Parse(_row["midx"].ToString()), int.Parse(_row["seq"].ToString()));
								((MainWindow)Application.Current.MainWindow).MdiChildShow(_uc);
							}
							else
							{
								_uc.RefreshDataTable(int.Parse(_row["midx"].ToString()), int.Parse(_row["seq"].ToString()));
							}
						}
					}
					#endregion
				}
				else
				{
					#region 거래명세서 보기창열기
					// The user's customer search setting decides whether CustomerName gets the
					// full company name or the alias.
					IConfigManager _uCfg = GMod.GetUserConfig(typeof(CustomersFindWindow).Name);
					MdiChildCommon mdiChildCommon;
					if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
					{
						var _param = new SaleManageUC.Params();
						_param.DealYearMonth = _row["dealdate"].ToString();
						_param.CustomerCode = int.Parse(_row["ccode"].ToString());
						if (bool.Parse(_uCfg.GetValue("거래처검색_상호명보기", false.ToString())))
						{
							_param.CustomerName = _row["comp_name"].ToString();
						}
						else
						{
							_param.CustomerName = _row["comp_alias"].ToString();
						}
						mdiChildCommon = new SaleManageUC(m_bizMode, _param);
					}
					else
					{
						var _param = new SaleSaveUC2.Params();
						_param.DealYearMonth = _row["dealdate"].ToString();
						_param.CustomerCode = int.Parse(_row["ccode"].ToString());
						if (bool.Parse(_uCfg.GetValue("거래처검색_상호명보기", false.ToString())))
						{
							_param.CustomerName = _row["comp_name"].ToString();
						}
						else
						{
							_param.CustomerName = _row["comp_alias"].ToString();
						}
						mdiChildCommon = new SaleSaveUC2(m_bizMode, _param);
					}

					if (mdiChildCommon != null)
					{
						MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;
						mainWindow.MdiChildClose(mdiChildCommon);
						mainWindow.MdiChildShow(mdiChildCommon);
					}
					#endregion
				}
			}
			else //특수 수정기능 : 업체명 변경기능
			{
				// In the bulk path, the user confirms first. Then every m_dtTable row with the
				// same product code and a slip_type other than 10 is copied, ordered by midx and
				// then seq, into an empty clone with the same columns.
				string sMessage = "(" + _row.Row["code1"].ToString() + ") " + _row.Row["prod_name"].ToString();
				if (MessageBoxResult.No == MessageBox.Show("선택된 상품 [ " + sMessage + " ] 와(과) 같은 상품의\n내역을 일괄 변경하는 기능입니다.\n\n변경창으로 이동하시겠습니까?", "전표내역변경", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
				{
					return;
				}

				string sFilter = string.Empty;
				DataTable dtTmp = null;
				dtTmp = m_dtTable.Clone();
				sFilter = string.Empty;
				sFilter = "code = " + _row.Row["code"].ToString();
				sFilter += " AND slip_type <> 10";

				DataRow[] drr = m_dtTable.Select(sFilter, "midx, seq");
				if (drr.Length > 0)
				{
					for (int i = 0; i < drr.Length; i++)
					{
						dtTmp.ImportRow(drr[i]);
					}
				}
				if (dtTmp == null)
				{
					return;
				}

				if (dtTmp.Rows.Count == 0)
				{
					return;
				}


				// Only a dialog result of true reruns the query, so cancelling leaves the grid
				// unchanged.
				var result = new SpecialSaveBramezaWindow(m_bizMode, dtTmp) { Owner = this.Owner }.ShowDialog();
				if (result == true)
				{
					ControlsUtil.PerformClick(btnQuery);
				}
			}
		}

		/// <summary>
		/// RemovedItems is empty when a selection is set with nothing selected before, so the
		/// initial assignment neither saves nor queries. After a real change, the query reruns only
		/// once m_isLoadCombo shows the combos are loaded.
		/// </summary>
		private void cmbVatYN_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
			{
				return;
			}
			m_cfgForm.SetValue("유형별매출현황_부가세구분", cmbVatYN.SelectedIndex.ToString());
			if (m_isLoadCombo)
			{
				ControlsUtil.PerformClick(btnQuery);
			}
		}

		/// <summary>
		/// ShowDialog blocks until the option window closes. InitFormConfig then rereads whatever
		/// that window may have saved into m_cfgForm.
		/// </summary>
		private void btnOption_Click(object sender, RoutedEventArgs e)
		{
			new BuySaleTypeOptionWindow(m_cfgForm) { Owner = Window.GetWindow(this) }.ShowDialog();
			InitFormConfig();
		}

		/// <summary>
		/// Loads report flags from two stores: per-form values from m_cfgForm and shared values
		/// from GVar.ConfigDB. Missing keys default to "False". bool.Parse throws on any stored
		/// text other than true or false, in any letter case.
		/// </summary>
		private void InitFormConfig()
		{
			m_bCustHidden = bool.Parse(m_cfgForm.GetValue("유형별매출현황_관리안함업체제외", false.ToString()));
			m_bViewMe = bool.Parse(GVar.ConfigDB.GetValue("유형별매출현황_내가등록한자료만보기", false.ToString()));
			m_bViewAdmin = bool.Parse(GVar.ConfigDB.GetValue("유형별매출현황_관리자 제외", false.ToString()));
			m_bShareView = bool.Parse(m_cfgForm.GetValue("유형별매출현황_타사업장처리내역포함", false.ToString()));
			m_bSubTotalExportToXlsx = bool.Parse(m_cfgForm.GetValue("유형별매출현황_엑셀전환시소계색상적용", false.ToString()));
			m_isAddrView = bool.Parse(m_cfgForm.GetValue("유형별매출현황_주소나누기", false.ToString()));
			// With address splitting off, the five split-address columns are removed from the
			// chooser and also hidden, so none stays on screen. With it on, they are only offered
			// in the chooser and not made visible.
			if (m_isAddrView)
			{
				col_addr2_1.ShowInColumnChooser = true;
				col_addr2_4.ShowInColumnChooser = true;
				col_m_address2.ShowInColumnChooser = true;
				col_m_address2_5.ShowInColumnChooser = true;
				col_m_address2_10.ShowInColumnChooser = true;
			}
			else
			{
				col_addr2_1.ShowInColumnChooser = false;
				col_addr2_1.Visible = false;
				col_addr2_4.ShowInColumnChooser = false;
				col_addr2_4.Visible = false;
				col_m_address2.ShowInColumnChooser = false;
				col_m_address2.Visible = false;
				col_m_address2_5.ShowInColumnChooser = false;
				col_m_address2_5.Visible = false;
				col_m_address2_10.ShowInColumnChooser = false;
				col_m_address2_10.Visible = false;
			}
			// m_bSpecialUpdate is reassigned only while AddonMarsaYn is set; otherwise it keeps
			// its current value.
			if (GVar.ConfigDB.AddonMarsaYn)
			{
				m_bSpecialUpdate = bool.Parse(m_cfgForm.GetValue("유형별매출현황_수정특수기능사용", false.ToString()));
			}
		}

		private void chkAllProduct_Click(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("전체상품보기", chkAllProduct.IsChecked.ToString());
		}

		private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
			{
				return;
			}
			m_cfgForm.SetValue("날짜검색Type", cmbDateType.SelectedIndex.ToString());

			//쿼리 조건 바뀌면 원래 조회 내역 null
			if(GVar.ConfigDB.AddonWeblink)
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

		/// <summary>
		/// Maps CmbUserType to a bare column name with no table alias. Indexes 0 and 1 both give
		/// charge_code. Index 5 with neither add-on flag set, and any unknown index, fall back to
		/// data_creator. For example, index 5 with AddonWeblink and cmbWlChargeType index 2 gives
		/// wlcharge_code3.
		/// </summary>
		private string GetCmbUserTypeCode()
		{
			string sCharge = string.Empty;

			if (CmbUserType.SelectedIndex == 0)
			{
				sCharge = "charge_code";
			}
			else if (CmbUserType.SelectedIndex == 1)
			{
				sCharge = "charge_code";
			}
			else if (CmbUserType.SelectedIndex == 2)
			{
				sCharge = "data_creator";
			}
			else if (CmbUserType.SelectedIndex == 3)
			{
				sCharge = "sale_charge_code";
			}
			else if (CmbUserType.SelectedIndex == 4)
			{
				sCharge = "charge_code2";
			}
			else if (CmbUserType.SelectedIndex == 5)
			{
				if (GVar.ConfigDB.AddonCp2201Yn)
				{
					sCharge = "charge_code_cp";
				}
				else if (GVar.ConfigDB.AddonWeblink)
				{
					sCharge = "wlcharge_code" + (cmbWlChargeType.SelectedIndex + 1).ToString();
				}
				else
				{
					sCharge = "data_creator";
				}
			}
			else
			{
				sCharge = "data_creator";
			}

			return sCharge;
		}

		private void chkBoxManualYn_Click(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("유형별매출현황_박스수동계산", chkBoxManualYn.IsChecked.ToString());
			ControlsUtil.PerformClick(btnQuery);
		}

		private void chkSubTotalHide4_Click(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("유형별매출현황_담당별업체집계소계생략", chkSubTotalHide4.IsChecked.ToString());
			ControlsUtil.PerformClick(btnQuery);
		}

		private void chkOfficeMutil_Click(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("유형별매출현황_다중사업장사용", chkOfficeMutil.IsChecked.ToString());
			SetOfficeState();
		}

		/// <summary>
		/// Exactly one of the two office combos can take input. Unchecked always disables
		/// cmbOfficeMutil, and checked always disables cmbOffice. Whether the remaining combo ends
		/// up enabled is decided last by GVar.Auth.IsEnabledOfficeComboBox.
		/// </summary>
		private void SetOfficeState()
		{
			if (chkOfficeMutil.IsChecked == false)
			{
				cmbOffice.IsEnabled = true;
				cmbOfficeMutil.IsEnabled = false;
				if (!GVar.LoginUser.IsAdmin)
				{
					cmbOffice.IsEnabled = false;
				}

				if (GVar.Auth.IsEnabledOfficeComboBox)
				{
					cmbOffice.IsEnabled = true;
				}
				else
				{
					cmbOffice.IsEnabled = false;
				}
			}
			else
			{
				cmbOffice.IsEnabled = false;
				cmbOfficeMutil.IsEnabled = true;
				if (!GVar.LoginUser.IsAdmin)
				{
					cmbOfficeMutil.IsEnabled = false;
				}

				if (GVar.Auth.IsEnabledOfficeComboBox)
				{
					cmbOfficeMutil.IsEnabled = true;
				}
				else
				{
					cmbOfficeMutil.IsEnabled = false;
				}
			}
		}

		/// <summary>
		/// Opens a new report in the opposite mode for the focused row's customer, office, product
		/// and the current date range. SALE becomes BUY, and BUY or BOTH becomes SALE. It acts only
		/// on the first tab, with sum type 0 and a focused row whose product code is not empty.
		/// </summary>
		private void Move_Opposite()
		{
			if (myTabCtrl.SelectedIndex != 0)
			{
				//매출첫화면에서만 동작하도록.
				return;
			}
			if (GMod.ConvertToInt(cmbSumType1.SelectedValue) != 0)
			{
				return;
			}
			int nRow = dataGrid1.View.FocusedRowHandle;
			if(nRow < 0)
			{
				//포커스된 행이 없을때
				return;
			}

			DataRowView _row = dataGrid1.GetRow(nRow) as DataRowView;
			if (_row.Row["code"].ToString() == string.Empty)
			{
				return;
			}
			BizMode _set = BizMode.BOTH;
			if (m_bizMode == BizMode.SALE)
			{
				_set = BizMode.BUY;
			}
			else 
			{
				_set = BizMode.SALE;
			}

			BuySaleTypeReportUC _temp = new BuySaleTypeReportUC(_set);
			_temp.RefreshSheetFromCustomerBalance(_row.Row["ccode"].ToString(), _row.Row["comp_name"].ToString(), false, _row.Row["ocode"].ToString(), dtpDate.SelectedDate1, dtpDate.SelectedDate2, _row.Row["code"].ToString(), _row.Row["prod_name"].ToString(), "");
			((MainWindow)Application.Current.MainWindow).MdiChildShow(_temp, true);
		}

		private void UpdateDataGrid4SumType()
		{
			// Index 0 turns off cell merging for the two customer name columns of dataGrid4, so
			// repeated names show on every row. Other indexes merge them, and index 2 also shows
			// the stock panel.
			if (cmbSumType4.SelectedIndex == 0)
			{
				(dataGrid4.Columns["comp_alias"]).AllowCellMerge = false;
				(dataGrid4.Columns["comp_name"]).AllowCellMerge = false;
			}
			else
			{
				(dataGrid4.Columns["comp_alias"]).AllowCellMerge = true;
				(dataGrid4.Columns["comp_name"]).AllowCellMerge = true;
			}		
			if (cmbSumType4.SelectedIndex == 2)
			{
				//재고금액 표시
				dpStockShow4.Visibility = System.Windows.Visibility.Visible;
			}
			else
			{
				dpStockShow4.Visibility = System.Windows.Visibility.Collapsed;
			}
		}

		#endregion 이벤트

		/// <summary>
		/// Fills the unbound color_display column from the integer color field, skipping rows whose
		/// color is null or empty. On read, the bytes from BitConverter fill A, R, G and B in that
		/// order. On a little-endian machine, 0x11223344 gives A=0x44, R=0x33, G=0x22, B=0x11. On
		/// write, the edited value is stored back into the color cell of the same row.
		/// </summary>
		private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
		{
			if (e.GetListSourceFieldValue("color") == null || e.GetListSourceFieldValue("color").ToString() == string.Empty)
			{
				return;
			}

			if (e.Column.FieldName == "color_display")
			{
				if (e.IsGetData)
				{
					byte[] _bytes = BitConverter.GetBytes(int.Parse(e.GetListSourceFieldValue("color").ToString()));
					System.Windows.Media.Color _color = new System.Windows.Media.Color();
					_color.A = _bytes[0];
					_color.R = _bytes[1];
					_color.G = _bytes[2];
					_color.B = _bytes[3];
					e.Value = _color;
				}
				else
				{
					dataGrid1.SetCellValue(dataGrid1.GetRowHandleByListIndex(e.ListSourceRowIndex), "color", e.Value);
				}
			}
		}
	}
}
