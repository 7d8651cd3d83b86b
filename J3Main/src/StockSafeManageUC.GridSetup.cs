/*
 * Sets up dataGrid1's columns in a single pass of InitSpread. The grid gets its common style,
 * numeric and percent formats with decimal counts from GVar.ConfigDB, and total summaries, and
 * each column is set to be shown, printed or offered in the column chooser. Global flags steer the
 * layout: GVar.IsBoxUse and GVar.IsBowlUse switch the box and bowl columns, ConfigDB.AddonAllalor
 * together with m_bAllalor_2022 decides the weight, volume, "_mt" and add-on date and amount
 * columns, and ConfigDB.AddonAutoBuyOrder decides the daily-sales columns. The method only writes
 * column settings, so every field name it uses must already be a column of dataGrid1.
 */
#region

using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;

#endregion

namespace J3Main
{
    /// <summary>
    /// StockSafeManageUC.xaml에 대한 상호 작용 논리 
    /// </summary>
    public partial class StockSafeManageUC : MdiChildCommon
    {
        private void InitSpread()
        {
            // Applies the shared NORMAL MjDataGrid style, using the m_cfgGrid settings and this
            // control, before any single column is touched. Every later call adjusts one column on
            // top of that common setup.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);

            // Quantity-like columns all take the configured quantity decimal count, so changing
            // OptQtyDecNum changes them together. Note that packqty and the period buy and sale
            // columns are in this group too.
            dataGrid1.SetColumnTypeNumber("buy_term", GVar.ConfigDB.OptQtyDecNum);		//기장매입(수량)
            dataGrid1.SetColumnTypeNumber("sale_term", GVar.ConfigDB.OptQtyDecNum); 	//기간매출(수량)
            dataGrid1.SetColumnTypeNumber("packqty", GVar.ConfigDB.OptQtyDecNum);		//입수
            dataGrid1.SetColumnTypeNumber("min_qty", GVar.ConfigDB.OptQtyDecNum);       //최소수량
            dataGrid1.SetColumnTypeNumber("max_qty", GVar.ConfigDB.OptQtyDecNum);		//최대수량
            dataGrid1.SetColumnTypeNumber("ex_qty", GVar.ConfigDB.OptQtyDecNum);		//부족수량
            dataGrid1.SetColumnTypeNumber("cur_qty", GVar.ConfigDB.OptQtyDecNum);		//재고수량
            dataGrid1.SetColumnTypeNumber("out_qty", GVar.ConfigDB.OptQtyDecNum);		//참고재고
            // The two price columns use the price decimal count instead. Only buyprice passes the
            // extra true argument to SetColumnTypeNumber.
            dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, true);		//매입가
            dataGrid1.SetColumnTypeNumber("price2", GVar.ConfigDB.OptPriceDecNum);		//매출가
            // Footer totals are added only for the minimum, maximum, shortage, stock and reference
            // stock quantities and for price2, each with the same decimal count as its column.
            // buy_term, sale_term, packqty and buyprice are formatted but not totalled.
            dataGrid1.AddTotalSummary("min_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddTotalSummary("max_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddTotalSummary("ex_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddTotalSummary("cur_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddTotalSummary("out_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddTotalSummary("price2", GVar.ConfigDB.OptPriceDecNum);

            // box_qty only has its printing and chooser entry tied to IsBoxUse, and this method
            // does not change its Visible value. piece_qty has visibility, printing and chooser
            // all tied to the flag.
            dataGrid1.Columns["box_qty"].AllowPrinting = GVar.IsBoxUse;
            dataGrid1.Columns["box_qty"].ShowInColumnChooser = GVar.IsBoxUse;
            dataGrid1.Columns["piece_qty"].Visible = GVar.IsBoxUse;
            dataGrid1.Columns["piece_qty"].AllowPrinting = GVar.IsBoxUse;
            dataGrid1.Columns["piece_qty"].ShowInColumnChooser = GVar.IsBoxUse;
            // Box and piece counts are whole numbers with zero decimals. The format is set whether
            // or not the box flag is on, so it is already in place if the column is shown later.
            dataGrid1.SetColumnTypeNumber("box_qty", 0);
            dataGrid1.SetColumnTypeNumber("piece_qty", 0);

            // Both bowl columns follow IsBowlUse for visibility, printing and chooser alike, and
            // get a zero-decimal format even when hidden.
            dataGrid1.Columns["bowl_qty"].Visible = GVar.IsBowlUse;
            dataGrid1.Columns["bowl_qty"].AllowPrinting = GVar.IsBowlUse;
            dataGrid1.Columns["bowl_qty"].ShowInColumnChooser = GVar.IsBowlUse;
            dataGrid1.SetColumnTypeNumber("bowl_qty", 0);
            dataGrid1.Columns["bowlpackqty"].Visible = GVar.IsBowlUse;
            dataGrid1.Columns["bowlpackqty"].AllowPrinting = GVar.IsBowlUse;
            dataGrid1.Columns["bowlpackqty"].ShowInColumnChooser = GVar.IsBowlUse;
            dataGrid1.SetColumnTypeNumber("bowlpackqty", 0);
            // The loop runs for i = 1 through 10 inclusive, so columns user_define1 through
            // user_define10 must all exist. Each header comes from the configuration key built
            // from the fixed prefix and the index.
            for (int i = 1; i <= 10; i++)
            {
                // GetValue is given "" as its default, so a missing key and an empty setting are
                // handled the same way. Both fall to the resource-based caption below. A set value
                // is read a second time for the header assignment.
                if (GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "") != string.Empty)
                {
                    dataGrid1.Columns["user_define" + i.ToString()].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "");
                }
                else
                {
                    // Fallback header is the resource string with the index appended, e.g. with
                    // nothing configured for i = 3 the user_define3 header is Str01794 followed by
                    // "3".
                    dataGrid1.Columns["user_define" + i.ToString()].Header = Properties.Resources.Str01794 + i.ToString();
                }
            }
            //기본 모든 어드온 숨기기(아래에서 어드온에 따라 디자인)
            if (!GVar.ConfigDB.AddonAllalor)
            {
                // Without the Allalor add-on, the weight and volume columns, the monthly "_mt"
                // columns and the add-on-only date and amount columns are all hidden and kept out
                // of the chooser. keep_ord_qty and keepqty are not touched on this path.
                dataGrid1.Columns.GetColumnByFieldName("prod_wt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("goods_cbm").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("prod_wt").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("goods_cbm").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("sale_qty_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("sale_m_qty_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("gr_rate_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("gr_sale_qty_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("gr_sale_m_qty_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("product_period_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("unstock_order_qty_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("appro_jego_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("jego_month_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("keepqty_month_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("total_order_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("order_keepqty_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("moqqty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("year2_qty_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("year1_qty_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("year_qty_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("year2_rate_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("year1_rate_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("year_rate_mt").Visible = false;

                // Setting Visible to false alone would still let the user bring these columns back
                // from the DevExpress column chooser. Clearing ShowInColumnChooser as well keeps
                // them out of reach entirely.
                dataGrid1.Columns.GetColumnByFieldName("sale_qty_mt").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("sale_m_qty_mt").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("gr_rate_mt").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("gr_sale_qty_mt").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("gr_sale_m_qty_mt").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("product_period_mt").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("unstock_order_qty_mt").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("appro_jego_mt").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("jego_month_mt").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("keepqty_month_mt").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("total_order_mt").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("order_keepqty_mt").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("moqqty").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("year2_qty_mt").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("year1_qty_mt").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("year_qty_mt").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("year2_rate_mt").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("year1_rate_mt").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("year_rate_mt").ShowInColumnChooser = false;

                //어드온 전용 필드 숨김
                dataGrid1.Columns.GetColumnByFieldName("firstdate").Visible = false;
                // These ten date, amount, quantity and rate fields are hidden the same way in the
                // non-add-on branch further down. A field added to one list needs adding to the
                // other.
                dataGrid1.Columns.GetColumnByFieldName("datecap").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("lastdate").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("bsale_amount").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("bbuy_amount").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("tsale_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("tsale_amount").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("tbuy_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("tbuy_amount").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("sales_rate").Visible = false;

                dataGrid1.Columns.GetColumnByFieldName("firstdate").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("datecap").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("lastdate").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("bsale_amount").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("bbuy_amount").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("tsale_qty").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("tsale_amount").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("tbuy_qty").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("tbuy_amount").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("sales_rate").ShowInColumnChooser = false;
            }
            else
            {
                // Weight and volume use fixed decimal counts, two and five, rather than the
                // configured ones, and each gets a footer total with the same count.
                dataGrid1.SetColumnTypeNumber("prod_wt", 2);
                dataGrid1.AddTotalSummary("prod_wt", 2);
                dataGrid1.SetColumnTypeNumber("goods_cbm", 5);
                dataGrid1.AddTotalSummary("goods_cbm", 5);
                // The held-order quantity and keepqty are formatted with quantity decimals and
                // then forced visible and listed in the chooser. On this path they show whatever
                // their earlier state was.
                dataGrid1.SetColumnTypeNumber("keep_ord_qty", GVar.ConfigDB.OptQtyDecNum); 	//보류발주수량
                dataGrid1.Columns.GetColumnByFieldName("keep_ord_qty").Visible = true; //보류발주수량
                dataGrid1.Columns.GetColumnByFieldName("keep_ord_qty").ShowInColumnChooser = true; //보류발주수량
                dataGrid1.SetColumnTypeNumber("keepqty", GVar.ConfigDB.OptQtyDecNum); 			//적정(수량)
                dataGrid1.Columns.GetColumnByFieldName("keepqty").Visible = true; //적정(수량)
                dataGrid1.Columns.GetColumnByFieldName("keepqty").ShowInColumnChooser = true; //적정(수량)

                // The "_mt" column set is formatted only when both the add-on and m_bAllalor_2022
                // are on; otherwise the same columns are hidden just as in the no-add-on path.
                if (m_bAllalor_2022)
                {
                    // OptQtyDecNum is cast to int here, while the calls above pass it without a
                    // cast. The quantity-type "_mt" columns all use the configured quantity
                    // decimals.
                    dataGrid1.SetColumnTypeNumber("sale_qty_mt", (int)GVar.ConfigDB.OptQtyDecNum); 	   //매출(수량)
                    dataGrid1.SetColumnTypeNumber("sale_m_qty_mt", (int)GVar.ConfigDB.OptQtyDecNum); 	   //매출(수량_가정가능)
                    dataGrid1.SetColumnTypeNumber("gr_sale_qty_mt", (int)GVar.ConfigDB.OptQtyDecNum); 	//TT매출
                    dataGrid1.SetColumnTypeNumber("gr_sale_m_qty_mt", (int)GVar.ConfigDB.OptQtyDecNum);	//TT매출_가정가능
                    // The period and month-count columns, product_period_mt, jego_month_mt and
                    // keepqty_month_mt, use a fixed single decimal place instead of a configured
                    // count.
                    dataGrid1.SetColumnTypeNumber("product_period_mt", 1); 	   //상품기간
                    dataGrid1.SetColumnTypeNumber("unstock_order_qty_mt", (int)GVar.ConfigDB.OptQtyDecNum); 	   //미입고발주량
                    dataGrid1.SetColumnTypeNumber("appro_jego_mt", (int)GVar.ConfigDB.OptQtyDecNum); 	   //인정재고
                    dataGrid1.SetColumnTypeNumber("jego_month_mt", 1); 	   //재고월
                    dataGrid1.SetColumnTypeNumber("keepqty_month_mt", 1); 	   //안전재고월
                    // total_order_mt takes the amount decimal count, OptAmtDecNum, unlike the
                    // other "_mt" quantities, which take OptQtyDecNum.
                    dataGrid1.SetColumnTypeNumber("total_order_mt", (int)GVar.ConfigDB.OptAmtDecNum); 	   // 합계발주량
                    dataGrid1.SetColumnTypeNumber("order_keepqty_mt", (int)GVar.ConfigDB.OptQtyDecNum); 	   //발주적정재고량
                    dataGrid1.SetColumnTypeNumber("moqqty", (int)GVar.ConfigDB.OptQtyDecNum); 	   //MOQ수량
                    dataGrid1.SetColumnTypeNumber("year2_qty_mt", (int)GVar.ConfigDB.OptQtyDecNum); 	   //년2수량
                    dataGrid1.SetColumnTypeNumber("year1_qty_mt", (int)GVar.ConfigDB.OptQtyDecNum); 	   //년1수량
                    dataGrid1.SetColumnTypeNumber("year_qty_mt", (int)GVar.ConfigDB.OptQtyDecNum); 	   //올해수량
                    // The four ratio columns are set as percentages with two decimals, all with
                    // the same true flag as sales_rate below.
                    dataGrid1.SetColumnTypePercent("gr_rate_mt", 2, true);  //TT비율
                    dataGrid1.SetColumnTypePercent("year2_rate_mt", 2, true);  //년2비율
                    dataGrid1.SetColumnTypePercent("year1_rate_mt", 2, true);  //년1비율
                    dataGrid1.SetColumnTypePercent("year_rate_mt", 2, true);  //올해비율

                    // The yearly quantity and rate columns are formatted but removed from the
                    // chooser, and their Visible value is left unchanged. So the user cannot
                    // switch them on or off from the chooser.
                    dataGrid1.Columns.GetColumnByFieldName("year2_qty_mt").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("year1_qty_mt").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("year_qty_mt").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("year2_rate_mt").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("year1_rate_mt").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("year_rate_mt").ShowInColumnChooser = false;
                    // Only on this path do column headers switch to the multi-line header
                    // template. FindResource searches this control's resource chain and throws if
                    // the key is not found, so that template must be reachable from here.
                    dataview.ColumnHeaderTemplate = (DataTemplate)this.FindResource("GridHeaderMutilLineTemplate");
                }
                else
                {
                    // The same nineteen columns, from sale_qty_mt to year_rate_mt including
                    // moqqty, are hidden and dropped from the chooser as in the non-add-on branch.
                    // The two lists have to stay in step.
                    dataGrid1.Columns.GetColumnByFieldName("sale_qty_mt").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("sale_m_qty_mt").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("gr_rate_mt").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("gr_sale_qty_mt").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("gr_sale_m_qty_mt").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("product_period_mt").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("unstock_order_qty_mt").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("appro_jego_mt").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("jego_month_mt").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("keepqty_month_mt").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("total_order_mt").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("order_keepqty_mt").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("moqqty").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("year2_qty_mt").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("year1_qty_mt").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("year_qty_mt").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("year2_rate_mt").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("year1_rate_mt").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("year_rate_mt").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("sale_qty_mt").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("sale_m_qty_mt").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("gr_rate_mt").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("gr_sale_qty_mt").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("gr_sale_m_qty_mt").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("product_period_mt").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("unstock_order_qty_mt").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("appro_jego_mt").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("jego_month_mt").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("keepqty_month_mt").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("total_order_mt").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("order_keepqty_mt").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("moqqty").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("year2_qty_mt").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("year1_qty_mt").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("year_qty_mt").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("year2_rate_mt").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("year1_rate_mt").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("year_rate_mt").ShowInColumnChooser = false;
                }

                if (GVar.ConfigDB.AddonAllalor)    //어드온 일때만 필드 보여주기(새로 작성중인 재고발주 안건듸리게)
                {
                    // The period buy and sale columns get fixed Korean captions only here,
                    // replacing whatever headers they had before.
                    dataGrid1.Columns.GetColumnByFieldName("buy_term").Header = "기간매입(수량)";
                    dataGrid1.Columns.GetColumnByFieldName("sale_term").Header = "기간매출(수량)";
                    // Amount fields use the amount decimal count and quantity fields the quantity
                    // count. firstdate, datecap and lastdate get no format call and keep their
                    // current visibility.
                    dataGrid1.SetColumnTypeNumber("bsale_amount", GVar.ConfigDB.OptAmtDecNum); 		//최대 매출금액
                    dataGrid1.SetColumnTypeNumber("bbuy_amount", GVar.ConfigDB.OptAmtDecNum);		//최대 매입금액
                    dataGrid1.SetColumnTypeNumber("tsale_qty", GVar.ConfigDB.OptQtyDecNum); 		//최대 매출수량
                    dataGrid1.SetColumnTypeNumber("tsale_amount", GVar.ConfigDB.OptAmtDecNum);		//최대 매출금액
                    dataGrid1.SetColumnTypeNumber("tbuy_qty", GVar.ConfigDB.OptQtyDecNum);			//최대 매입수량
                    dataGrid1.SetColumnTypeNumber("tbuy_amount", GVar.ConfigDB.OptAmtDecNum);		//최대 매입금액
                    // sales_rate is shown as a percentage with two decimals, matching the ratio
                    // columns above.
                    dataGrid1.SetColumnTypePercent("sales_rate", 2, true);	//마진율
                }
                else //상용등 일때는 보여지면 안되는 필드 안보여주기
                {
                    dataGrid1.Columns.GetColumnByFieldName("firstdate").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("datecap").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("lastdate").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("bsale_amount").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("bbuy_amount").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("tsale_qty").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("tsale_amount").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("tbuy_qty").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("tbuy_amount").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("sales_rate").Visible = false;

                    dataGrid1.Columns.GetColumnByFieldName("firstdate").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("datecap").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("lastdate").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("bsale_amount").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("bbuy_amount").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("tsale_qty").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("tsale_amount").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("tbuy_qty").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("tbuy_amount").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("sales_rate").ShowInColumnChooser = false;
                }
            }


            //컬럼 타입 재설정 코드
            dataGrid1.SetColumnTypeNumber("cur_qty_Daily", GVar.ConfigDB.OptQtyDecNum);	//현재재고
            // The daily-sales and remaining-day columns depend only on the automatic purchase
            // order add-on, separate from Allalor. When the add-on is off they are hidden and kept
            // out of the chooser.
            if (GVar.ConfigDB.AddonAutoBuyOrder)   //어드온 자동 일때오 보이게
            {
                // All four daily-sales columns, including the day counts ldays and ldays2, take
                // the configured quantity decimal count, so the day counts show as many decimals
                // as quantities.
                dataGrid1.SetColumnTypeNumber("dayqnt", (int)GVar.ConfigDB.OptQtyDecNum);	//판매일수
                dataGrid1.SetColumnTypeNumber("ldays", (int)GVar.ConfigDB.OptQtyDecNum);	//판매 잔여가능일수
                dataGrid1.SetColumnTypeNumber("tqnt", (int)GVar.ConfigDB.OptQtyDecNum);	//안전수량
                dataGrid1.SetColumnTypeNumber("ldays2", (int)GVar.ConfigDB.OptQtyDecNum);	//안전 잔여가능일수
            }
            else //어드온 자동 아닐때 숨기
            {
                dataGrid1.Columns.GetColumnByFieldName("dayqnt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("ldays").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("tqnt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("ldays2").Visible = false;

                dataGrid1.Columns.GetColumnByFieldName("dayqnt").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("ldays").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("tqnt").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("ldays2").ShowInColumnChooser = false;
            }
        }
    }
}
