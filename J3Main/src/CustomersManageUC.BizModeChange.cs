/*
 * Switches the customer grid between business modes: it saves the layout of the mode being left,
 * then applies the stored layout of the new mode or, if none was saved, the grid's default. It
 * then runs a fixed series of rules that hide columns or offer them in the column chooser, based
 * on addon flags in GVar.ConfigDB, the license, the database user and the new mode. The rules run
 * after the layout is applied, so for each column a rule touches, the rule overrides the restored
 * layout. It ends by setting the background panel for the new mode and clicking the query button
 * to reload the data.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Printing;
using MjLib;
using MjWpfControls;
using J3Main.Modules;
using System.Windows.Threading;
using System.Speech.Synthesis;
using DevExpress.Xpf.Grid.LookUp;
using MjLib.DB;

namespace J3Main
{
    /// <summary>
    /// CustomersManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomersManageUC : MdiChildCommon
    {
		/// <summary>
		/// m_cfgGrids is indexed by the BizMode value and holds one layout store per mode, so both
		/// arguments must map to valid indexes in it.
		/// </summary>
		void BizModChange(BizMode _bizMode_Old, BizMode _bizMode_New)
		{
			// This runs before m_bizMode changes, so the layout the user arranged in the old mode
			// is stored in that mode's slot and comes back when they switch back.
			dataGrid1.MjSaveLayout(m_cfgGrids[(int)_bizMode_Old]);   // 기존 레이아웃 저장
			m_bizMode = _bizMode_New;
			// An empty value for the "dataGrid1" key means no layout was saved for this mode, so
			// the grid falls back to its default instead of loading an empty layout.
			if (m_cfgGrids[(int)_bizMode_New].GetValue("dataGrid1", "") == "") dataGrid1.RestoreDefaultLayout();
			else dataGrid1.ChangeLayout(m_cfgGrids[(int)_bizMode_New]);

			if (_bizMode_New == BizMode.BOTH)
			{
				// In BOTH mode sale_dcrate is hidden and also removed from the column chooser, so
				// the user cannot bring it back by hand.
				dataGrid1.Columns.GetColumnByFieldName("sale_dcrate").Visible = false; dataGrid1.Columns.GetColumnByFieldName("sale_dcrate").ShowInColumnChooser = false;   // 사용안함
			}
			// 출하형태명
			if (GVar.ConfigDB.AddonZalletra563Yn == false || GVar.Db.DbUser.Equals("tenant_a_test") || GVar.Db.DbUser.Equals("tenant_b") || GVar.Db.DbUser.Equals("tenant_c")) {
				// Hidden when the addon flag is off, or when connected as one of the three listed
				// database users even if the addon is on.
				dataGrid1.Columns["ship_base_type_nm"].Visible = false; dataGrid1.Columns["ship_base_type_nm"].ShowInColumnChooser = false;
			}
			// 추가 컬럼
			if (GVar.License.bHillsAgencyYn == false) {
				// Without the bHillsAgencyYn license flag, both of these columns are hidden and
				// kept out of the chooser.
				dataGrid1.Columns["headofferyn"].Visible = false; dataGrid1.Columns["headofferyn"].ShowInColumnChooser = false;
				dataGrid1.Columns["hills_channel_nm"].Visible = false; dataGrid1.Columns["hills_channel_nm"].ShowInColumnChooser = false;
			}
			if (GVar.ConfigDB.AddonBrinelix1937Yn == false) {
				// One flag governs these three columns, so they are hidden together.
				dataGrid1.Columns["noprintamt"].Visible = false; dataGrid1.Columns["noprintamt"].ShowInColumnChooser = false;
				dataGrid1.Columns["shopsyncyn_name"].Visible = false; dataGrid1.Columns["shopsyncyn_name"].ShowInColumnChooser = false;
				dataGrid1.Columns["brinelix_temp_allow"].Visible = false; dataGrid1.Columns["brinelix_temp_allow"].ShowInColumnChooser = false;
			}
			// 추가됨 : 모두싸인
			if (GVar.ConfigDB.AddonModuSign == false) {
				// Both document columns are hidden while AddonModuSign is off.
				dataGrid1.Columns["ms_doc_id"].Visible = false; dataGrid1.Columns["ms_doc_id"].ShowInColumnChooser = false;
				dataGrid1.Columns["ms_doc_status_name"].Visible = false; dataGrid1.Columns["ms_doc_status_name"].ShowInColumnChooser = false;
			}
			// 무게판매여부
			if (GVar.ConfigDB.AddonLebj6307 == false) {
				// The same AddonLebj6307 flag is checked again below for lebj_autopricedc_name.
				dataGrid1.Columns["stockgroupname"].Visible = false; dataGrid1.Columns["stockgroupname"].ShowInColumnChooser = false;
			}
			// 첫거래일자
			dataGrid1.Columns["first_trading_date"].Visible = false; dataGrid1.Columns["first_trading_date"].ShowInColumnChooser = false;

			// This column is offered only when all three conditions hold: AddonLebj6307 is on,
			// RegisterID equals the single listed value, and the new mode is not BOTH. For
			// example, with the addon on and the matching RegisterID, switching to BOTH reaches
			// the last else and hides the column.
			if (GVar.ConfigDB.AddonLebj6307 == false) {
				dataGrid1.Columns["lebj_autopricedc_name"].Visible = false; dataGrid1.Columns["lebj_autopricedc_name"].ShowInColumnChooser = false;
            }
            else if(GVar.License.RegisterID != "tenant_d0001") {
				dataGrid1.Columns["lebj_autopricedc_name"].Visible = false; dataGrid1.Columns["lebj_autopricedc_name"].ShowInColumnChooser = false;
			}
			else if (_bizMode_New != BizMode.BOTH) {
				// Visible is set to true only when it already is, so the visibility from the
				// restored layout stays as it was. Only the chooser entry is enabled, which lets
				// the user show the column.
				if (dataGrid1.Columns.GetColumnByFieldName("lebj_autopricedc_name").Visible) dataGrid1.Columns["lebj_autopricedc_name"].Visible = true;
				dataGrid1.Columns["lebj_autopricedc_name"].ShowInColumnChooser = true;
			}
			else {
				dataGrid1.Columns["lebj_autopricedc_name"].Visible = false; dataGrid1.Columns["lebj_autopricedc_name"].ShowInColumnChooser = false;
			}
			// ShopManage 애드온
			if (GVar.ConfigDB.AddonShopManage == true) {
				// With ShopManage on, these six columns follow the same pattern: outside BOTH mode
				// they keep their restored visibility and are offered in the chooser, and in BOTH
				// mode all six are hidden.
				if (_bizMode_New != BizMode.BOTH) {
					if (dataGrid1.Columns.GetColumnByFieldName("sms_ok").Visible) dataGrid1.Columns["sms_ok"].Visible = true;
					dataGrid1.Columns["sms_ok"].ShowInColumnChooser = true;

					if (dataGrid1.Columns.GetColumnByFieldName("mail_ok").Visible) dataGrid1.Columns["mail_ok"].Visible = true;
					dataGrid1.Columns["mail_ok"].ShowInColumnChooser = true;

					if (dataGrid1.Columns.GetColumnByFieldName("deli_free").Visible) dataGrid1.Columns["deli_free"].Visible = true;
					dataGrid1.Columns["deli_free"].ShowInColumnChooser = true;

					if (dataGrid1.Columns.GetColumnByFieldName("per_biz_type").Visible) dataGrid1.Columns["per_biz_type"].Visible = true;
					dataGrid1.Columns["per_biz_type"].ShowInColumnChooser = true;

					if (dataGrid1.Columns.GetColumnByFieldName("mb_lv").Visible) dataGrid1.Columns["mb_lv"].Visible = true;
					dataGrid1.Columns["mb_lv"].ShowInColumnChooser = true;

					if (dataGrid1.Columns.GetColumnByFieldName("cur_point").Visible) dataGrid1.Columns["cur_point"].Visible = true;
					dataGrid1.Columns["cur_point"].ShowInColumnChooser = true;
				}
				else {
					// Each column is both hidden and removed from the chooser, so none of these
					// six can be shown in BOTH mode.
					dataGrid1.Columns["sms_ok"].Visible = false; dataGrid1.Columns["sms_ok"].ShowInColumnChooser = false;
					dataGrid1.Columns["mail_ok"].Visible = false; dataGrid1.Columns["mail_ok"].ShowInColumnChooser = false;
					dataGrid1.Columns["deli_free"].Visible = false; dataGrid1.Columns["deli_free"].ShowInColumnChooser = false;
					dataGrid1.Columns["per_biz_type"].Visible = false; dataGrid1.Columns["per_biz_type"].ShowInColumnChooser = false;
					dataGrid1.Columns["mb_lv"].Visible = false; dataGrid1.Columns["mb_lv"].ShowInColumnChooser = false;
					dataGrid1.Columns["cur_point"].Visible = false; dataGrid1.Columns["cur_point"].ShowInColumnChooser = false;
				}
			}
			// 인쇄에 나타나도록 설정
			dataGrid1.Columns["print_recvbl"].ShowInColumnChooser = true;

			// 전자결제 감추기
			if (GVar.ConfigDB.AddonWeblink == false) {
				// Without AddonWeblink, user_define9 through user_define16 and wlcharge_name1
				// through wlcharge_name8 are all hidden; these lookups use GetColumnByFieldName
				// rather than the indexer.
				dataGrid1.Columns.GetColumnByFieldName("user_define9").Visible = false; dataGrid1.Columns.GetColumnByFieldName("user_define9").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("user_define10").Visible = false; dataGrid1.Columns.GetColumnByFieldName("user_define10").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("user_define11").Visible = false; dataGrid1.Columns.GetColumnByFieldName("user_define11").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("user_define12").Visible = false; dataGrid1.Columns.GetColumnByFieldName("user_define12").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("user_define13").Visible = false; dataGrid1.Columns.GetColumnByFieldName("user_define13").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("user_define14").Visible = false; dataGrid1.Columns.GetColumnByFieldName("user_define14").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("user_define15").Visible = false; dataGrid1.Columns.GetColumnByFieldName("user_define15").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("user_define16").Visible = false; dataGrid1.Columns.GetColumnByFieldName("user_define16").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name1").Visible = false; dataGrid1.Columns.GetColumnByFieldName("wlcharge_name1").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name2").Visible = false; dataGrid1.Columns.GetColumnByFieldName("wlcharge_name2").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name3").Visible = false; dataGrid1.Columns.GetColumnByFieldName("wlcharge_name3").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name4").Visible = false; dataGrid1.Columns.GetColumnByFieldName("wlcharge_name4").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name5").Visible = false; dataGrid1.Columns.GetColumnByFieldName("wlcharge_name5").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name6").Visible = false; dataGrid1.Columns.GetColumnByFieldName("wlcharge_name6").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name7").Visible = false; dataGrid1.Columns.GetColumnByFieldName("wlcharge_name7").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("wlcharge_name8").Visible = false; dataGrid1.Columns.GetColumnByFieldName("wlcharge_name8").ShowInColumnChooser = false;
			} //if

			if (GVar.ConfigDB.AddonHanForYu == false) {
				// Without AddonHanForYu, the three han_ columns are hidden and kept out of the
				// chooser.
				dataGrid1.Columns["han_delivery_name"].Visible = false; dataGrid1.Columns["han_delivery_name"].ShowInColumnChooser = false;
				dataGrid1.Columns["han_delivery_seq"].Visible = false; dataGrid1.Columns["han_delivery_seq"].ShowInColumnChooser = false;
				dataGrid1.Columns["han_deposit_amt"].Visible = false; dataGrid1.Columns["han_deposit_amt"].ShowInColumnChooser = false;   // 추가 20211015
            }

            // Sets backPanel's background from the new mode, once the grid columns are settled.
            J3Main.Modules.ControlsUtil.SetDocumentPanelBackground(backPanel, _bizMode_New, true);

			// Simulates a press of the query button so the grid reloads its data under the new
			// mode. It runs last, after m_bizMode and the columns are in their new state.
			J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
		} //func BizModChange

	} // class
} // namespace
