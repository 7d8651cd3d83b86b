/*
 * Prepares the product management screen when its window loads, in a single Window_Loaded handler.
 * Global feature flags in GVar.ConfigDB and the user's permissions decide which buttons, filters
 * and grid columns exist. Values saved per form in m_cfgForm restore the last combo selections,
 * check boxes and expander state. The handler also registers the fields offered by the search
 * setup window, builds and selects the category tree, and can add one stock column per warehouse.
 * Saved values are stored as strings and read back with bool.Parse or int.Parse, so a stored value
 * in the wrong format throws here instead of falling back to the default.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Animation;
using MjWpfForms;
using DevExpress.XtraPrinting;
using System.Data;
using DevExpress.Xpf.Printing;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;
using DevExpress.Data;
using FluentFTP;
using System.Net.Security;
using System.Security.Authentication;
using NAudio;
using NAudio.Wave;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using J3Main.Modules;

namespace J3Main {
	/// <summary>
	/// ProductManageUC.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class ProductManageUC : MdiChildCommon {
		#region Init

		private void Window_Loaded(object sender, RoutedEventArgs e) {
			// These two flags are read before LoadedCommon, so they are already set when that call
			// runs; the same config values are checked again further down when the set and box
			// filters are shown.
			m_bSetUseYn = GVar.ConfigDB.AddonProductSet;
			m_bBoxUseYn = GVar.ConfigDB.AddonBoxManage2;

			// When LoadedCommon reports failure, the window closes and none of the setup below
			// runs.
			if (!LoadedCommon(m_cfgForm)) {
				Close();
				return;
			}

			m_bAllalorOptionYn = GVar.ConfigDB.AddonAllalor;
			m_bBritetiaCstOptionYn = GVar.ConfigDB.AddonBritetiaCST;

			// The multi-price counters start at zero on every load, so nothing from an earlier
			// load carries over.
			_multipricecnt = 0;
			_mPriceType = 0;
            
			// This fill has to select an office, because the customer finder parameters further
			// down parse cmbOfficeCategory.SelectedValue as an int and would fail on a missing
			// selection.
			J3Main.Modules.FillComboBoxUtil.Fill(this.cmbOfficeCategory, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
			// The category filters restore the saved key, with "-1" as the default when nothing
			// was saved.
			FillComboBoxUtil.Fill(this.cmbProdCateGroup1, DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258, m_cfgForm.GetValue("cmbProdCateGroup1", "-1"));
			FillComboBoxUtil.Fill(this.cmbProdCateGroup2, DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259, m_cfgForm.GetValue("cmbProdCateGroup2", "-1"));
			
			FillComboBoxUtil.Fill(this.cmbMaker, DbObject.ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbMaker", "-1"));

			// The package type filter is shown and filled only when its addon is on; otherwise
			// cmbPackageType stays empty.
			if(GVar.ConfigDB.AddonMelsavia) {
				dplPackageType.Visibility = Visibility.Visible;
				FillComboBoxUtil.Fill(this.cmbPackageType, DbObject.ProductPackageTypeTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbPackageType", "-1"));
			}

			// The sort options are keyed 0, 1 and 2, and the last three share key 2, so they can
			// only be told apart by position; the saved setting is therefore an index and is
			// applied through SelectedIndex.
			List<KeyValuePair<int, string>> listType = new List<KeyValuePair<int, string>>();
            listType.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00909));
            listType.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00908));
			listType.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str00901));
			listType.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str09131));
			listType.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str13039));
			this.cmbOrderBY.ItemsSource = listType;
			this.cmbOrderBY.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbOrderBY", "0"));

			// These three options come from the global config, not the per-form settings, so they
			// apply to every user of the database.
			m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
			m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));
			m_bMultiHide = bool.Parse(GVar.ConfigDB.GetValue("상품관리설정_다중단가숨김", "False"));

			// searchLimitBox reads its own saved values from the same form config.
			this.searchLimitBox.Setting(this.m_cfgForm);

			//고정칼럼 체크박스설정
			if(m_cfgForm.GetValue("chkFixColumn", false.ToString()) == false.ToString()) {
				// The saved fix-column flag is compared with the text of false.ToString(), so any
				// stored text other than exactly that turns the option on. SetFixColumn is then
				// called with the same value as the check box, which keeps the grid and the check
				// box in step.
				this.chkFixColumn.IsChecked = false;
				SetFixColumn(false);
			}
			else {
				this.chkFixColumn.IsChecked = true;
				SetFixColumn(true);
			}

			// A user who may not see buy prices has the hide check box forced on and collapsed, so
			// the saved setting cannot show the price.
			if(!GVar.Auth.IsShowBuyPrice) {
				chkBuypriceHide.Visibility = Visibility.Collapsed;
				chkBuypriceHide.IsChecked = true;
			}
			else {
				if(m_cfgForm.GetValue("chkBuypriceHide", false.ToString()) == false.ToString()) {
					this.chkBuypriceHide.IsChecked = false;
				}
				else {
					this.chkBuypriceHide.IsChecked = true;
				}
			}

			if (GVar.ConfigDB.AddonShopManage) {
				chkShoppingOpen.Visibility = Visibility.Visible;

				//쇼핑몰 노출 체크박스설정
				if (m_cfgForm.GetValue("chkShoppingOpen", false.ToString()) == false.ToString()) {
					this.chkShoppingOpen.IsChecked = false;
				} else {
					this.chkShoppingOpen.IsChecked = true;
				}
			} else {
				chkShoppingOpen.Visibility = Visibility.Collapsed;
				// Without the shop addon, the shop columns are hidden and removed from the column
				// chooser, so the user cannot bring them back.
				dataGrid1.Columns.GetColumnByFieldName("shop_hidden").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("shop_hidden").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("p_origin").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("p_origin").ShowInColumnChooser = false;
			}

			//세트그룹기능
			if (GVar.ConfigDB.AddonProductSet) {
				cmbSetHide.Visibility = Visibility.Visible;
				// SelectedIndex is set only when the combo is visible; when collapsed it keeps its
				// default selection.
				cmbSetHide.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbSetHide", "0"));
			} else {
				cmbSetHide.Visibility = Visibility.Collapsed;
			}

			if (GVar.ConfigDB.AddonBoxManage2) {
				cmbBoxHide.Visibility = Visibility.Visible;
				cmbBoxHide.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbBoxHide", "0"));
			} else {
				cmbBoxHide.Visibility = Visibility.Collapsed;
			}

			//상품구분별 글자색 설정
			if(GVar.ConfigDB.AddonJejoPro) {
				col_prod_type_name.ShowInColumnChooser = true;
				// Each product type row becomes a trigger that colors the cell text when the cell
				// value equals the type name.
				string sql = "SELECT name, color_code FROM product_type";
				DataTable dtProdType = GVar.Db.GetDataTable(sql, true, false);
				Style cellStyle = col_prod_type_name.CellStyle;
				for(int i = 0; i < dtProdType.Rows.Count; i++) {
					DataRow row = dtProdType.Rows[i];
					DataTrigger trigger = new DataTrigger();
					trigger.Binding = new Binding("Value") { Mode = BindingMode.OneWay };
					trigger.Value = row["name"];
					// color_code is split into its four bytes in memory order, giving alpha, red,
					// green and blue. On a little-endian machine 0x11223344 gives bytes 44, 33,
					// 22, 11, so A=0x44, R=0x33, G=0x22, B=0x11.
					byte[] colorBytes = BitConverter.GetBytes((int)row["color_code"]);
					SolidColorBrush brush = new SolidColorBrush(new Color() { A = colorBytes[0], R = colorBytes[1], G = colorBytes[2], B = colorBytes[3] });
					trigger.Setters.Add(new Setter(TextBlock.ForegroundProperty, brush));
					// Each new trigger is inserted at index 0, ahead of the triggers already in
					// the style. WPF lets later triggers win, so when both match, the existing
					// triggers override these colors.
					cellStyle.Triggers.Insert(0, trigger);
				}
				col_prod_type_name.CellStyle = cellStyle;
			}

			if(GVar.ConfigDB.AddonZalletra563Yn) {
				dataGrid1.Columns.GetColumnByFieldName("nosearch_pos").Visible = true;
				dataGrid1.Columns.GetColumnByFieldName("nosearch_pos").ShowInColumnChooser = true;
				dataGrid1.Columns.GetColumnByFieldName("shop_remarks").Visible = true;
				dataGrid1.Columns.GetColumnByFieldName("shop_remarks").ShowInColumnChooser = true;
			}

			if(GVar.ConfigDB.AddonJejoPro) {
				dpProdType.Visibility = Visibility.Visible;
				FillComboBoxUtil.Fill(this.cmbProdType, DbObject.ProductTypeTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProdType", "-1"));
			}

			if(GVar.ConfigDB.AddonWeblink) {
				btnWebLinkCateLoss.Visibility = Visibility.Visible;
			}

			if(GVar.ConfigDB.AddonBoxpack01) {
				btnSyncShopProdQty.Visibility = Visibility.Visible;
			}

			// The expander's saved state is parsed with bool.Parse and defaults to collapsed.
			this.expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));

			InitSpread();

			//검색항목 설정
			m_FindSetupWindow.AddA("a.code1", Properties.Resources.Str00081, FindSetupWindow.OperatorType.EQUAL, true);
			// Each AddA entry pairs a column with the label the user sees and its matching rule.
			// Exact-match codes and barcodes use EQUAL, and free text such as name, norm and
			// remarks uses LIKE.
			m_FindSetupWindow.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.EQUAL, true);
			m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
			m_FindSetupWindow.AddA("a.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);
			m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, true);
			m_FindSetupWindow.AddA("a.pce_bcode1", Properties.Resources.Str02921, FindSetupWindow.OperatorType.EQUAL, true);
			m_FindSetupWindow.AddA("a.pce_bcode2", Properties.Resources.Str01344, FindSetupWindow.OperatorType.EQUAL, true);
			m_FindSetupWindow.AddA("a.pce_bcode3", Properties.Resources.Str01345, FindSetupWindow.OperatorType.EQUAL, true);
			m_FindSetupWindow.AddA("a.box_bcode1", Properties.Resources.Str01346, FindSetupWindow.OperatorType.EQUAL, true);
			m_FindSetupWindow.AddA("a.box_bcode2", Properties.Resources.Str01347, FindSetupWindow.OperatorType.EQUAL, true);
			m_FindSetupWindow.AddA("a.box_bcode3", Properties.Resources.Str01348, FindSetupWindow.OperatorType.EQUAL, true);
			if(GVar.IsBowlUse) {
				m_FindSetupWindow.AddA("a.bowl_bcode1", Properties.Resources.Str02957, FindSetupWindow.OperatorType.EQUAL, true);
				m_FindSetupWindow.AddA("a.bowl_bcode2", Properties.Resources.Str02958, FindSetupWindow.OperatorType.EQUAL, true);
				m_FindSetupWindow.AddA("a.bowl_bcode3", Properties.Resources.Str02960, FindSetupWindow.OperatorType.EQUAL, true);
			}
			// All ten user-defined fields are always registered. A field with no configured name
			// gets the resource label plus its number, so field 3 shows that label followed by
			// "3".
			for(int i = 1; i <= 10; i++) {
				string userDefineName = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "");
				if(userDefineName != string.Empty) {
					m_FindSetupWindow.AddA("a.user_define" + i.ToString(), userDefineName, FindSetupWindow.OperatorType.EQUAL, true);
				}
				else {
					m_FindSetupWindow.AddA("a.user_define" + i.ToString(), Properties.Resources.Str01794 + i.ToString(), FindSetupWindow.OperatorType.EQUAL, true);
				}
			}
			if(GVar.ConfigDB.AddonGodo5) {
				m_FindSetupWindow.AddA("a.godo5_code", "고도몰5자체코드", FindSetupWindow.OperatorType.LIKE, true);
			}
			m_FindSetupWindow.AddA("a.note", Properties.Resources.Str14203, FindSetupWindow.OperatorType.LIKE, true);
			// The recent search setting is loaded only after every field is registered, so a saved
			// choice can match any of them.
			m_FindSetupWindow.LoadRecentSetting();
			m_FindSetupWindow.Owner = Owner;
            
			CustomersFindWindow.Params p = new CustomersFindWindow.Params("");
			p.IsAllowMultiSelect = true;
			// The supplier finder is limited to the selected office, or to the "all" entry's value
			// when that is selected, and allows multiple selection for buying.
			p.Ocode = int.Parse(this.cmbOfficeCategory.SelectedValue.ToString());
			p.BizMode = BizMode.BUY;

			this.fbCustomersBuy.Parms = p;
            
			Search_type = false;

			// The hidden-data filter defaults to index 1 when nothing was saved; the tree view and
			// tree sort combos default to 0.
			this.cmbHideData.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbHideData", "1"));
			this.cmbViewTree.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbViewTree", "0"));
			this.cmbSortTree.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbSortTree", "0"));

			// The tree combos are set before RefreshTree so that it builds the tree from the
			// restored view and sort choices.
			RefreshTree();
			this.trvProt.UpdateLayout();
			ExpandSubContainers(this.trvProt);
			// RefreshTree always leaves at least one item. UpdateLayout above generates its
			// container, so ExpandSubContainers and the selection work; if the container is still
			// missing, nothing is selected.
			TreeViewItem item = this.trvProt.ItemContainerGenerator.ContainerFromItem(this.trvProt.Items[0]) as TreeViewItem;
			if (item != null) {
				item.IsSelected = true;
				item.Focus();
			}

			// The add-set button follows the set flag read at the top of the handler.
			if (m_bSetUseYn) {
				btnAddSet.Visibility = Visibility.Visible;
			} else {
				btnAddSet.Visibility = Visibility.Collapsed;
			}

			if (m_cfgForm.GetValue("chkViewStock", false.ToString()) == false.ToString()) {
				this.chkViewStock.IsChecked = false;
			} else {
				this.chkViewStock.IsChecked = true;
			}

			if(GVar.License.bWelrarioAgencyYn) {
				//등록, 복사, 삭제, 엑셀가져오기, 바코드일괄처리 제한
				btnAdd.IsEnabled = false;
				// This license mode both disables and collapses every button that creates, copies,
				// deletes or imports products, so keyboard access to them is blocked as well.
				btnCopy.IsEnabled = false;
				btnDel.IsEnabled = false;
				btnAddSet.IsEnabled = false;
				btnImport.IsEnabled = false;
				btnSaveBarcodeTotal.IsEnabled = false;

				btnAdd.Visibility = Visibility.Collapsed;
				btnCopy.Visibility = Visibility.Collapsed;
				btnDel.Visibility = Visibility.Collapsed;
				btnAddSet.Visibility = Visibility.Collapsed;
				btnImport.Visibility = Visibility.Collapsed;
				btnSaveBarcodeTotal.Visibility = Visibility.Collapsed;
			}

			//상품가져오기 제한
			if (GVar.ConfigDB.AddonToolSmart) {
				// This hides import even when the license block above left it visible.
				btnImport.Visibility = Visibility.Collapsed;
			}

			// Convert.ToInt32 returns 0 for a null string but throws on non-numeric text.
			cmbEOrdHidden.SelectedIndex = Convert.ToInt32(m_cfgForm.GetValue("cmbEOrdHidden", "0"));
			
			//자동구분버튼 표시
			if(m_bAllalorOptionYn == true) {
				btnSaveAutoCode2.Visibility = Visibility.Visible;
			}

			// The maker name column is always hidden and left out of the chooser, whatever the
			// config says.
			dataGrid1.SetColumnHidden("maker_name", true);
			dataGrid1.Columns.GetColumnByFieldName("maker_name").ShowInColumnChooser = false;

			if (GVar.ConfigDB.AddonRenlevik) {
				chkViewRenlevik.Visibility = Visibility.Visible;
				btnRenlevikRcpersalarycodeRefresh.Visibility = Visibility.Visible;
			} else {
				chkViewRenlevik.Visibility = Visibility.Collapsed;
				btnRenlevikRcpersalarycodeRefresh.Visibility = Visibility.Collapsed;

				// Without the addon, the six medical device columns are hidden and dropped from
				// the chooser.
				dataGrid1.SetColumnHidden("udi_di", true);
				dataGrid1.Columns.GetColumnByFieldName("udi_di").ShowInColumnChooser = false;

				dataGrid1.SetColumnHidden("meddevitemseq", true);
				dataGrid1.Columns.GetColumnByFieldName("meddevitemseq").ShowInColumnChooser = false;

				dataGrid1.SetColumnHidden("seq", true);
				dataGrid1.Columns.GetColumnByFieldName("seq").ShowInColumnChooser = false;

				dataGrid1.SetColumnHidden("udidiseq", true);
				dataGrid1.Columns.GetColumnByFieldName("udidiseq").ShowInColumnChooser = false;

				dataGrid1.SetColumnHidden("rcpersalarycode", true);
				dataGrid1.Columns.GetColumnByFieldName("rcpersalarycode").ShowInColumnChooser = false;

				dataGrid1.SetColumnHidden("mxcprc", true);
				dataGrid1.Columns.GetColumnByFieldName("mxcprc").ShowInColumnChooser = false;
			}

			// The import button appears only when the database user name contains this exact
			// substring, matched case-sensitively.
			if(GVar.Db.DbUser.Contains("norsario")) {
				btnRenlevikRcpersalarycodeImport.Visibility = Visibility.Visible;
			}
			else {
				btnRenlevikRcpersalarycodeImport.Visibility = Visibility.Collapsed;
			}

			m_bPointUseYn = GVar.ConfigDB.AddonPointManage;
			if (!m_bPointUseYn) {
				dataGrid1.SetColumnHidden("pointrate", true);
				dataGrid1.Columns.GetColumnByFieldName("pointrate").ShowInColumnChooser = false;
			}

			//df-1713 상품이미지 웹공유(파일전송프로그램)
			if(bool.Parse(GVar.ConfigDB.GetValue("상품이미지웹공유", false.ToString()))){
				btnFtpImgUpload.Visibility = Visibility.Visible;
			}

			// When per-warehouse stock is on, a saved office type of "0" loads the login user's
			// office, and any other value loads with office code 0. The warehouse list is fetched
			// first because the stock query, the column creation and the column order restore all
			// build on it.
			if(bool.Parse(m_cfgForm.GetValue("상품관리_창고별_재고_확인", false.ToString()))) {
				m_lastOfficeType = m_cfgForm.GetValue("상품관리_창고별_재고_확인_사업장", "0");
				int search_ocode = 0;
				if(m_lastOfficeType == "0") {
					search_ocode = GVar.LoginUser.OfficeCode;
				}
				m_storeHouses = LoadStoreHouses(search_ocode);
				m_stockCurrent = LoadStockCurrent(search_ocode, 0);
				AddStoreHousesGridColumns(m_storeHouses);
				RestoreStoreHousesColumnOrder();
			}
			
			if(GVar.ConfigDB.AddonNormGroupManage) {
				btnNormGroupManage.Visibility = Visibility.Visible;
			}

			if(GVar.ConfigDB.AddonExpriation) {
				// The expiry type combo gets a boolean key: false for the first label and true for
				// the second.
				List<KeyValuePair<bool, string>> listExpriationType = new List<KeyValuePair<bool, string>>() {
					new KeyValuePair<bool, string>(false, "소비기한"),
					new KeyValuePair<bool, string>(true, "제조년월")
				};
				cmbExpriationType.ItemsSource = listExpriationType;
			}

			//상품관리_모든창고적재위치_칼럼표시
			m_isLoadplaceColumnAllShow = bool.Parse(m_cfgForm.GetValue("상품관리_모든창고적재위치_칼럼표시", false.ToString()));
			if(m_isLoadplaceColumnAllShow) {
				InitLoadplaceColumnAllShow();
			}

			// 매출/매입 다중단가
			if (!GVar.Auth.IsShowBuyPrice) {
				dpBasePrice.Visibility = Visibility.Collapsed;
			} else {
				// Key 1 is listed first and matches the default "1", so a first load selects it.
				// SelectedValuePath is set to Key, so SelectedValue matches the saved number
				// against the keys, not the labels.
				List<KeyValuePair<int, string>> listPriceType = new List<KeyValuePair<int, string>>();
				listPriceType.Add(new KeyValuePair<int, string>(1, "매출"));
				listPriceType.Add(new KeyValuePair<int, string>(0, "매입"));
				cmbBasePrice.DisplayMemberPath = "Value";
				cmbBasePrice.SelectedValuePath = "Key";
				cmbBasePrice.ItemsSource = listPriceType;
				cmbBasePrice.SelectedValue = GMod.ConvertToInt(m_cfgForm.GetValue("다중단가표시기준", "1"));
				dpBasePrice.Visibility = Visibility.Visible;
			}

			// 세트그룹 사용에 따른 자동매출, 자동매입 숨김처리
			if (m_bSetUseYn) {
				dataGrid1.Columns["saleauto"].ShowInColumnChooser = true;
				dataGrid1.Columns["buyauto"].ShowInColumnChooser = true;
			} else {
				dataGrid1.SetColumnHidden("saleauto", true);
				dataGrid1.SetColumnHidden("buyauto", true);
			}
		}
		#endregion
	}
}
