/*
 * Sets up the ledger report grid's columns from several sources: company add-on settings, the
 * user's permissions, the database login name and the form's current options. It then colors the
 * panel background by business mode. InitSpread runs as a fixed series of regions, and later
 * regions can hide columns that earlier ones formatted or exposed, so their order decides the
 * final layout. It reads form state (isChecked, m_BizMode, m_bUniqueYn, cmbGroupBy, m_cfgGrid) and
 * stores the negative-amount rule in mFormatCond. TotalSummaryValueClear zeroes the
 * m_TotalSummaryValue totals array.
 */
using MjLib;
using J3Main.Modules;
using J3Main.DbObject;
using System.Windows;
using J3Main.Properties;
using MjWpfControls;
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Core.ConditionalFormatting;
using System.Windows.Controls;

namespace J3Main
{
	public partial class CustomerLedgerReportUC : MdiChildCommon
	{
		#region 그리드를 초기화 한다.
		private void InitSpread(MjDataGrid _grid)
		{
			#region 회사 모듈에 따른 처리
			// Each call hides a column when its feature flag is off, so a flag set to true leaves
			// the column visible; for example, with box use off, box_qty, pce_qty and packqty are
			// all hidden.
			_grid.SetColumnHidden("const_name", !GVar.ConfigDB.AddonProjectManage );
			_grid.SetColumnHidden("cust_charge_name", !GVar.ConfigDB.AddonProjectManage);
			_grid.SetColumnHidden("constrt_hpno", !GVar.ConfigDB.AddonProjectManage);
			_grid.SetColumnHidden("box_qty", !GVar.IsBoxUse);
			_grid.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
			_grid.SetColumnHidden("pce_qty", !GVar.IsBoxUse);
			_grid.SetColumnHidden("packqty", !GVar.IsBoxUse);
			_grid.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);
			
			// This only ever hides dealdate_recv; when option flag 5 is on, the column keeps
			// whatever visibility it already had.
			if ( !isChecked[5] )
			{
				_grid.SetColumnHidden("dealdate_recv", true);
			}
			#endregion
			#region Style 세팅
			
			_grid.SetMjStyle(m_cfgGrid, this);

			// Decimal places come from three configuration settings: quantity, price and amount.
			// With OptAmtDecNum of 0, every amount column here displays whole numbers.
			_grid.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
			_grid.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
			_grid.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
			_grid.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
			_grid.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
			_grid.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);

			_grid.SetColumnTypeNumber("amount", GVar.ConfigDB.OptAmtDecNum);
			_grid.SetColumnTypeNumber("dc_1", GVar.ConfigDB.OptAmtDecNum);
			_grid.SetColumnTypeNumber("sumval", GVar.ConfigDB.OptAmtDecNum);
			_grid.SetColumnTypeNumber("remainAmount", GVar.ConfigDB.OptAmtDecNum);

			_grid.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum);
			_grid.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum);
			// dcbst is shown as a percentage with two decimal places.
			_grid.SetColumnTypePercent("dcbst", 2, true);
			for ( int i = 1; i <= 8; i++ )
			{
				// A header is replaced only when its setting is non-empty. For example, a value
				// stored under key suffix 3 renames user_define3, while an empty value keeps the
				// default header.
				string szUserDefine = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i, string.Empty);
				if ( szUserDefine != string.Empty )
				{
					dataGrid1.Columns["user_define"+i].Header = szUserDefine;
				}
			}
			for ( int i = 1; i <= 10; i++ )
			{
				string szUserDefine = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i, string.Empty);
				if ( szUserDefine != string.Empty )
				{
					dataGrid1.Columns["prod_define" + i].Header = szUserDefine;
				}
			}

			// Only sales mode swaps the amount and sumval headers for resource strings; every
			// other mode keeps the defaults.
			if ( m_BizMode == BizMode.SALE ) // 매출이라면 수금,외상으로 보여준다
			{
				_grid.Columns["amount"].Header = Properties.Resources.Str01501;
				_grid.Columns["sumval"].Header = Properties.Resources.Str02153;
			}

			// Box, bowl, piece and pack counts always show zero decimals, whatever the quantity
			// setting is.
			_grid.SetColumnTypeNumber("box_qty", 0);
			_grid.SetColumnTypeNumber("bowl_qty", 0);
			_grid.SetColumnTypeNumber("pce_qty", 0);
			_grid.SetColumnTypeNumber("packqty", 0);
			_grid.SetColumnTypeNumber("bowlpackqty", 0);
			
			#endregion
			#region 그리드 입력창 세팅
			// Each combo gets its own list, loaded by a separate call against the database.
			cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
			cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

			// 자동톡의 경우 관리자가 아닌 경우 생성자/수정자는 보지 않게 한다
			if ( GVar.ConfigDB.AddonToolSmart && !GVar.LoginUser.IsAdmin )
			{
				_grid.SetColumnHidden("data_created", true);
				_grid.SetColumnHidden("data_updated", true);
			}
			#endregion
			#region 배송정보
			// With the delivery add-on off, all consignee and shipping columns are hidden.
			if ( !GVar.ConfigDB.AddonSaleDelivery )
			{
				dataGrid1.SetColumnHidden("consignee_name", true);
				dataGrid1.SetColumnHidden("consignee_zipcode", true);
				dataGrid1.SetColumnHidden("consignee_addr_m", true);
				dataGrid1.SetColumnHidden("consignee_addr_d", true);
				dataGrid1.SetColumnHidden("consignee_telno", true);
				dataGrid1.SetColumnHidden("consignee_hpno", true);
				dataGrid1.SetColumnHidden("transport_msg", true);	// 배송시 요구사항
				dataGrid1.SetColumnHidden("tracking_number", true);
			}

			// 지정된 사용자가 아니면 주문번호는 guid 일 수 있으니 숨긴다
			if ( GVar.Db.DbUser == "user_alpha" || GVar.Db.DbUser == "user_bravo" || GVar.Db.DbUser == "user_charlie" )
			{
				// 컬럼 이름 바꾸어 주기
				col_consignee_name.Header = "수령자명";
				// These headers are only renamed for the listed logins; for every other login the
				// delivery headers keep their defaults.
				col_consignee_zipcode.Header = "수령자우편번호";
				col_consignee_addr_m.Header = "수령자주소";
				col_consignee_addr_d.Header = "수령자상세주소";
				col_consignee_telno.Header = "수령자전화번호";
				col_consignee_hpno.Header = "수령자핸드폰";
				col_transport_msg.Header = "배송시요구사항";
			}
			else
			{
				// For logins outside the list, orderno is hidden.
				dataGrid1.SetColumnHidden("orderno", true);
			}

			#endregion
			#region 박스당수량/가격
			// With the add-on on, box_price uses the price decimals and is offered in the column
			// chooser. The buy-price check below can still hide it again.
			if ( !GVar.ConfigDB.AddonBoxPrice )
			{
				_grid.SetColumnHidden("box_price", true);
			}
			else
			{
				_grid.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum);
				_grid.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
			}
			#endregion
			#region 매입단가 권한처리하기
			// The rule is built on every call and kept in the field. It paints amount red when the
			// value is below zero (for example, -1500 turns red and 0 does not). It is attached
			// only when option flag 20 is set.
			mFormatCond = new FormatCondition() { Format = new DevExpress.Xpf.Core.ConditionalFormatting.Format() { Foreground = System.Windows.Media.Brushes.Red }, FieldName = "amount", ValueRule = ConditionRule.Less, Value1 = 0, };
			if ( isChecked[20] )
			{
				( _grid.View as TableView ).FormatConditions.Add(mFormatCond);
			}

			// Without buy-price permission, sales mode hides every price and amount column, plus
			// box_price when the add-on had exposed it. buyprice is hidden in every mode.
			if ( !GVar.Auth.IsShowBuyPrice )
			{
				if ( m_BizMode == BizMode.SALE )
				{
					if ( GVar.ConfigDB.AddonBoxPrice )
					{
						_grid.SetColumnHidden("box_price", true);
					}

					_grid.SetColumnHidden("price", true);
					_grid.SetColumnHidden("sup_amt", true);
					_grid.SetColumnHidden("vat", true);
					_grid.SetColumnHidden("dc", true);
					_grid.SetColumnHidden("tot_amt", true);

					_grid.SetColumnHidden("amount", true);
					_grid.SetColumnHidden("dc_1", true);
					_grid.SetColumnHidden("sumval", true);
					_grid.SetColumnHidden("remainAmount", true);
				}
				_grid.SetColumnHidden("buyprice", true);
			}
			#endregion
			#region 사용 적립금에 세팅
			// usepoint is formatted first and then hidden when point management is off.
			_grid.SetColumnTypeNumber("usepoint", GVar.ConfigDB.OptAmtDecNum, true);

			if ( !GVar.ConfigDB.AddonPointManage )
			{
				_grid.SetColumnHidden("usepoint", true);
			}
			#endregion

			#region 물류관리 사용여부에 따라서 rname, rcname을 지움
			if ( !GVar.ConfigDB.AddonWms )
			{
				// Setting Visible to false and removing the column from the chooser means the user
				// cannot restore rname or rcname from the grid.
				_grid.Columns.GetColumnByFieldName("rname").Visible = false;
				_grid.Columns.GetColumnByFieldName("rname").ShowInColumnChooser = false;
				_grid.Columns.GetColumnByFieldName("rcname").Visible = false;
				_grid.Columns.GetColumnByFieldName("rcname").ShowInColumnChooser = false;

			}
			#endregion

			#region 인계/미수정보
			if ( !GVar.License.IsAcntDbLicensed )
			{
				_grid.SetColumnHidden("acnt_stat", true);
			}

			#endregion
			#region 지정된 사용자의 매입가 숨김
			if ( GVar.Db.DbUser == "user_charlie" || GVar.Db.DbUser == "user_delta" || GVar.Db.DbUser == "user_echo" )
			{
				// For these logins, holding the CustCateLedgerView view authority removes
				// buyprice, even when buy-price permission had left it visible.
				if ( GVar.Auth.GetValue("CustCateLedgerView", AuthorityType.VIEW_OR_USE, false) )
				{
					_grid.Columns.GetColumnByFieldName("buyprice").Visible = false;
					_grid.Columns.GetColumnByFieldName("buyprice").ShowInColumnChooser = false;
				}
			}
			#endregion
			#region 거래원장에 '지점' 표시
			// officename is only ever forced visible here; when the flag is false it keeps its
			// default state.
			if ( m_bUniqueYn )
			{
				_grid.Columns.GetColumnByFieldName("officename").Visible = true;
				_grid.Columns.GetColumnByFieldName("officename").ShowInColumnChooser = true;
			}
			#endregion
			#region 시장도매가 안보이게
			// saleprice and dcbst are removed from view and from the chooser for every login
			// except one.
			if ( GVar.Db.DbUser != "user_foxtrot" )
			{
				_grid.Columns.GetColumnByFieldName("saleprice").Visible = false;
				_grid.Columns.GetColumnByFieldName("saleprice").ShowInColumnChooser = false;
				_grid.Columns.GetColumnByFieldName("dcbst").Visible = false;
				_grid.Columns.GetColumnByFieldName("dcbst").ShowInColumnChooser = false;
			}
			#endregion
			#region 거래처 상품 비고
			if ( !GVar.ConfigDB.AddonCustomerProductBigo)
			{
				_grid.Columns.GetColumnByFieldName("cust_product_bigo").Visible = false;
				_grid.Columns.GetColumnByFieldName("cust_product_bigo").ShowInColumnChooser = false;
			}
			#endregion
			#region 그리드 '유통기한' 컬럼
			// expriation_date is hidden unless the add-on is on and the group-by combo is on its
			// first entry (index 0).
			if ( !GVar.ConfigDB.AddonExpriation || cmbGroupBy.SelectedIndex != 0 )
			{
				dataGrid1.SetColumnHidden("expriation_date", true);
				dataGrid1.Columns.GetColumnByFieldName("expriation_date").ShowInColumnChooser = false;
			}
			#endregion
			#region 비즈모드 별 Panel Background색상
			// The background color follows m_BizMode.
			ControlsUtil.SetDocumentPanelBackground(backPanel, m_BizMode, true);
			#endregion
		}
		#endregion
		#region 현재 그리드 Total 초기화
		private void TotalSummaryValueClear()
		{
			// Every slot is reset to 0.0; an empty array leaves nothing to do.
			for ( int i = 0; i < m_TotalSummaryValue.Length; i++ )
			{
				m_TotalSummaryValue[i] = 0.0;
			}
		}
		#endregion
	}
}
