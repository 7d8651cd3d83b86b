/*
 * Configures the stock report grid before it is shown, adjusting column visibility, number
 * formats, footer totals and headers to the current configuration flags, user permissions and
 * add-on options. InitSpread works on dataGrid1, plus two extra grids for two specific database
 * users. Visibility flags are set first, then SetMjStyle applies the saved grid configuration, and
 * the later steps adjust individual columns on top of it. Several steps touch the same columns
 * more than once, so the last assignment decides the final state.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using MjWpfForms;
using MjLib;
using MjWpfControls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.LayoutControl;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.Scheduler;
using System.Windows.Media.Animation;
using J3Main.UserControls;
using System.Security.Cryptography;
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using System.Windows.Forms;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    public partial class StockFinalReportUC : MdiChildCommon
    {
        /// <summary>
        /// Reads global settings from GVar and changes only grid column state, apart from the
        /// multi-price selection calls and a floating message when buy prices are hidden.
        /// </summary>
        void InitSpread()
        { 
            //다가격 관련 =============
            if (m_bMultyPriceView == false && fbOffices.ResultMutiCode == "")
            {
               // Runs only when multi-price view is off and no multi code has been chosen yet, so
               // an existing selection is never reset here.
               Select_Multi_First();
               Select_Multi_Find("", null, true);
            }
            //==========================

            // 보관박스 사용 확인
            dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            // Bowl columns follow IsBowlUse by default; AddonBoxManage2 below shows them even when
            // IsBowlUse is false.
            dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);
            if (GVar.ConfigDB.AddonBoxManage2)
            {
                dataGrid1.SetColumnHidden("bowl_qty", false);
                dataGrid1.SetColumnHidden("bowlpackqty", false);
                // 보관단위는 박스와 낱개
                dataGrid1.SetColumnHidden("piece_qty", false);
            }

            // These three flags set the box column's visibility, printing and column-chooser entry
            // together from IsBoxUse.
            dataGrid1.Columns["box_qty"].Visible = GVar.IsBoxUse;
            dataGrid1.Columns["box_qty"].AllowPrinting = GVar.IsBoxUse; // 인쇄시 보이지 않게 
            dataGrid1.Columns["box_qty"].ShowInColumnChooser = GVar.IsBoxUse; // 화면상 보이기
            dataGrid1.Columns["piece_qty"].Visible = GVar.IsBoxUse;
            dataGrid1.Columns["piece_qty"].AllowPrinting = GVar.IsBoxUse; // 인쇄시 보이지 않게 
            dataGrid1.Columns["piece_qty"].ShowInColumnChooser = GVar.IsBoxUse;

            // Applied after the visibility flags above and before the per-column number formats
            // and summaries below, which are set after the style is in place.
            dataGrid1.SetMjStyle(m_cfgGrid, this, summaryType: MjDataGrid.CustomSummaryType.SUM);

            // Without AddonAllalor, the ordered, picking and order quantities are hidden. Keep
            // quantity is shown only when the shop add-on is on.
            if (GVar.ConfigDB.AddonAllalor == false)
            {
                dataGrid1.Columns.GetColumnByFieldName("keep_ord_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("keep_ord_qty").ShowInColumnChooser = false;

                if (GVar.ConfigDB.AddonShopManage)
                {
                    // keepqty gets the quantity decimal count only in this branch; without the
                    // shop add-on it is hidden and keeps its existing format.
                    dataGrid1.SetColumnTypeNumber("keepqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                    dataGrid1.Columns.GetColumnByFieldName("keepqty").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("keepqty").ShowInColumnChooser = true;
                }
                else
                {
                    dataGrid1.Columns.GetColumnByFieldName("keepqty").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("keepqty").ShowInColumnChooser = false;
                }

                dataGrid1.Columns.GetColumnByFieldName("picking_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("picking_qty").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("order_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("order_qty").ShowInColumnChooser = false;
            }
            else
            {
                // With the add-on, these four quantity columns are formatted but their visibility
                // is left unchanged here.
                dataGrid1.SetColumnTypeNumber("keep_ord_qty", GVar.ConfigDB.OptQtyDecNum,  false, false, true, false);
                dataGrid1.SetColumnTypeNumber("keepqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                dataGrid1.SetColumnTypeNumber("picking_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                dataGrid1.SetColumnTypeNumber("order_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            }

			// Quantity columns use OptQtyDecNum and price or amount columns use OptPriceDecNum.
			dataGrid1.SetColumnTypeNumber("cur_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
			dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
			dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
			dataGrid1.SetColumnTypeNumber("buy_stockprice", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
			dataGrid1.SetColumnTypeNumber("sale_stockprice", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);

			dataGrid1.AddTotalSummary("cur_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
			dataGrid1.AddTotalSummary("box_qty", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);
			dataGrid1.AddTotalSummary("piece_qty", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);
			// The two stock amount totals use the Custom type, so the grid's custom summary
			// computation supplies them instead of a plain sum.
			dataGrid1.AddTotalSummary("buy_stockprice", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Custom);
			dataGrid1.AddTotalSummary("sale_stockprice", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Custom);

			// Box and piece counts show no decimals even though their totals above were registered
			// with the price decimal count.
			dataGrid1.SetColumnTypeNumber("box_qty", 0, false, false, true, false);
			dataGrid1.SetColumnTypeNumber("piece_qty", 0, false, false, true, false);

			// Without buy-price permission, both buy price columns are hidden and the user is
			// shown a floating message.
			if (GVar.Auth.IsShowBuyPrice == false)
			{
				dataGrid1.SetColumnHidden("buyprice", true);
				dataGrid1.SetColumnHidden("buy_stockprice", true);
				FloatMsg.Show(Properties.Resources.Str04213, this);
			}

            // 보관박스, 보관봉투 수량 표시하기
			dataGrid1.AddTotalSummary("bowl_qty", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);
			dataGrid1.SetColumnTypeNumber("bowl_qty", 0, false, false, true, false);
			dataGrid1.SetColumnTypeNumber("bowlpackqty", 0, false, false, true, false);
			dataGrid1.SetColumnTypeNumber("packqty", 0, false, false, true, false);

            // max_remarks is visible only when AddonSoltelio is on.
            dataGrid1.SetColumnHidden("max_remarks", !GVar.ConfigDB.AddonSoltelio);

            // CP2201 Y커넥션 연동
            if (GVar.ConfigDB.AddonCp2201Yn == false)
            {
                dataGrid1.Columns.GetColumnByFieldName("cp2201_lot").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cp2201_lot").ShowInColumnChooser = false;
            }
				// Both location name columns are hidden and removed from the column chooser when
				// WMS is off.
				if (GVar.ConfigDB.AddonWms == false)
            {
                dataGrid1.Columns.GetColumnByFieldName("rname").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rname").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname").ShowInColumnChooser = false;
            }

            // [의료기기] UDI코드 미고용 숨김
            if (GVar.ConfigDB.AddonRenlevik == false)
            {
                // Without AddonRenlevik, the UDI column is hidden and cannot be restored from the
                // column chooser.
                dataGrid1.Columns.GetColumnByFieldName("udi_di").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("udi_di").ShowInColumnChooser = false;
            }

            // Keeps officename directly left of storehouse, forcing officename visible if needed.
            // Example: storehouse at 5 and officename at 2 gives officename 4 and storehouse 5;
            // storehouse at 2 and officename at 5 gives officename 2 and storehouse 3.
            if (dataGrid1.Columns["storehouse"].VisibleIndex - 1 != dataGrid1.Columns["officename"].VisibleIndex)
            {
                if (dataGrid1.Columns["officename"].Visible == false)
                {
                    dataGrid1.Columns["officename"].Visible = true;
                }
                // The anchor index is captured once, before either index is reassigned.
                int iStoreVisibleIndex = col_storehouse.VisibleIndex;

                if (dataGrid1.Columns["storehouse"].VisibleIndex > dataGrid1.Columns["officename"].VisibleIndex)
                {
                    dataGrid1.Columns["officename"].VisibleIndex = iStoreVisibleIndex - 1;
                    dataGrid1.Columns["storehouse"].VisibleIndex = iStoreVisibleIndex;
                }
                else
                {
                    dataGrid1.Columns["officename"].VisibleIndex = iStoreVisibleIndex;
                    dataGrid1.Columns["storehouse"].VisibleIndex = iStoreVisibleIndex + 1;
                }                
            }

			// 상품추가항목명칭 제목 붙여주기.
			for (int i = 1; i <= 10; i++)
			{
				// Reads the configured label for each of the ten user_define columns; an empty
				// value falls back to the resource label plus the number, e.g. i = 3 gives the
				// resource text followed by "3".
				var str = GVar.ConfigDB.GetValue($"상품추가항목명칭_{i}", string.Empty);// CN_20210227
				if (str != string.Empty)
				{
					dataGrid1.Columns[$"user_define{i}"].Header = str;
				}
				else
				{
					dataGrid1.Columns[$"user_define{i}"].Header = Properties.Resources.Str01794 + $"{i}"; //"추가항목"
				}
			}

            // With AddonAllalor, sale prices are hidden and the buy columns are relabeled as cost
            // columns.
            if (GVar.ConfigDB.AddonAllalor)
            {
                // Both sale price columns are hidden and removed from the column chooser, and the
                // buy columns get fixed Korean headers.
                dataGrid1.Columns.GetColumnByFieldName("saleprice").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("saleprice").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("sale_stockprice").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("sale_stockprice").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("buyprice").Header = "상품원가";
                dataGrid1.Columns.GetColumnByFieldName("buy_stockprice").Header = "원가재고금액";
            }


            // The four extra quantity columns are shown with quantity decimals; their
            // column-chooser setting is not touched here.
            if (GVar.ConfigDB.AddonGoldentr)
            {
                dataGrid1.SetColumnTypeNumber("non_qty_s", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                dataGrid1.Columns.GetColumnByFieldName("non_qty_s").Visible = true;
                dataGrid1.SetColumnTypeNumber("non_qty_b", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                dataGrid1.Columns.GetColumnByFieldName("non_qty_b").Visible = true;
                dataGrid1.SetColumnTypeNumber("availqty1", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                dataGrid1.Columns.GetColumnByFieldName("availqty1").Visible = true;
                dataGrid1.SetColumnTypeNumber("availqty2", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                dataGrid1.Columns.GetColumnByFieldName("availqty2").Visible = true;
            }

            // 전용 추가 그리드 항목명칭 CN_20210223
            if (GVar.Db.DbUser == "demo_user_a" || GVar.Db.DbUser == "demo_user_b")
            {
                // Only for the two listed database users, user_define9 on both extra grids gets
                // the same header and fallback as the loop above.
                var str = GVar.ConfigDB.GetValue("상품추가항목명칭_9", string.Empty);// CN_20210227
                if (str != string.Empty)
                {
                    dataGrid_torrovik_1.Columns[$"user_define9"].Header = str;
                    dataGrid_torrovik_2.Columns[$"user_define9"].Header = str;
                }
                else
                {
                    dataGrid_torrovik_1.Columns[$"user_define9"].Header = Properties.Resources.Str01794 + $"{9}"; //"추가항목"
                    dataGrid_torrovik_2.Columns[$"user_define9"].Header = Properties.Resources.Str01794 + $"{9}"; //"추가항목"
                }
            }
            //--------------------------------------------------------------

            if (GVar.IsBoxUse || dataGrid1.Columns["box_qty"].Visible)
                dataGrid1.Columns["box_qty"].ShowInColumnChooser = true;
            else
                dataGrid1.Columns["box_qty"].ShowInColumnChooser = false;
            // As with box_qty, the chooser entry stays available when IsBoxUse is on or when an
            // earlier step left the column visible.
            if (GVar.IsBoxUse || dataGrid1.Columns["piece_qty"].Visible)
                dataGrid1.Columns["piece_qty"].ShowInColumnChooser = true;
            else
                dataGrid1.Columns["piece_qty"].ShowInColumnChooser = false;

			// Weight uses its own decimal count, OptWgtDecNum, rather than the quantity or price
			// settings.
			dataGrid1.SetColumnTypeNumber("prod_wt", GVar.ConfigDB.OptWgtDecNum, false, false, true, false);
		}
    }
}
