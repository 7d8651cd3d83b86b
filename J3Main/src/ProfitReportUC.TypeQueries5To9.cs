/*
 * Builds the SQL for report types 5 to 9, running from the column list through GROUP BY. Each
 * method returns its columns, then the text from GetWhere(), then a GROUP BY for its own key, then
 * a closing ") AS a". Types 5 and 6 group per product, under a product category and a customer
 * category in turn. Type 7 groups per pc2 category, type 8 per customer, and type 9 per deal date,
 * and also per customer when one is picked. Every method sums the m_sCalcCol cost and four
 * cost_amt_back columns, shaped by two form settings and the chkDisUse checkbox. Columns a type
 * does not group on are filled with blank or 0 constants. The methods only read form fields, WPF
 * controls and config, so they need the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Media;
using MjLib;
using System.Windows.Threading;

namespace J3Main
{
    public partial class ProfitReportUC : MdiChildCommon
    {
        #region GetTypeSQL - 구분별 Query 생성

        /// <summary>
        /// Returns one row per product within a product category (p.prod_cate_code). cname holds
        /// the category name and pcname is left blank. Because c1.buy_dcrate is a GROUP BY key, a
        /// product whose rows carry different discount rates comes back as several rows.
        /// </summary>
        string GetTypeSQL_5(String sFidName)
        {
            String strSQL = string.Empty;

            // Quantities are summed per group in box, bowl, piece and total units. ucost is a
            // constant 0 and is not derived from those sums.
            strSQL = @" p.prod_cate_code, pc.name as cname
                             , sd.pcode as code, p.code1, p.code2, p.pce_bcode1, sd.pname
                             , p.packqty, p.bowlpackqty
                             , sd.pnorm, p.unit, '' as pcname 
                             , SUM(sd.box_qty) as sumboxqnt
                             , SUM(sd.bowl_qty) as sumbowlqnt
                             , SUM(sd.pce_qty) as sumpceqnt
                             , sum(sd.qty) as sumqnt
                             , 0 as ucost
                                ";

            // When m_sCalcCol is sd.cost_amt and the 영업이익현황_기본매입가부가세제외 setting is true, the cost
            // sum opens with an extra parenthesis so the whole total can be scaled by 10/11 later.
            // The same test is repeated where cost is closed, and both tests must agree or the SQL
            // parentheses will not balance.
            if (m_sCalcCol.Equals("sd.cost_amt") && bool.Parse(m_cfgForm.GetValue("영업이익현황_기본매입가부가세제외", "False")))
            {
                // With 영업이익현황_주매입처할인율적용된원가표기 true, each row's cost is multiplied inside the sum by
                // (100 - buy_dcrate)/100, and a NULL rate counts as 0. A row cost of 1000 at rate
                // 5 adds 950; at NULL it adds 1000.
                if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += " , (sum(" + m_sCalcCol + " * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
                else strSQL += " , (sum(" + m_sCalcCol;
            }
            else
            {
                if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += " ,sum(" + m_sCalcCol + " * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
                else strSQL += " ,sum(" + m_sCalcCol;
            }

            // 폐기 제외
            if (chkDisUse.IsChecked == true)
                strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            // Closes the sum opened above. The two-parenthesis form ends with "))" and scales the
            // total by 10/11, so a summed cost of 11000 becomes 10000. The plain form ends with a
            // single ")".
            if (m_sCalcCol.Equals("sd.cost_amt") && bool.Parse(m_cfgForm.GetValue("영업이익현황_기본매입가부가세제외", "False"))) strSQL += @")) * 10/11 as cost ";
            else strSQL += @") as cost ";

            // The four cost_amt_back columns get the same discount and disposal factors as cost.
            // They never get the 10/11 scaling, whatever the VAT setting holds.
            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += @" ,sum(sd.cost_amt_backf * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else strSQL += @" ,sum(sd.cost_amt_backf";

            // The disposal factor is 0 for a row whose qty is negative and whose remarks match the
            // LIKE pattern, and 1 otherwise. Only those rows drop out of the cost sums; the
            // quantity sums above still count them.
            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            strSQL += @") as cost_amt_backf ";

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += @" ,sum(sd.cost_amt_backf_novat * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else strSQL += @" ,sum(sd.cost_amt_backf_novat";

            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            strSQL += @") as cost_amt_backf_novat ";

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += @" ,sum(sd.cost_amt_backa * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else strSQL += @" ,sum(sd.cost_amt_backa";

            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            strSQL += @") as cost_amt_backa ";

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += @" ,sum(sd.cost_amt_backa_novat * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else strSQL += @" ,sum(sd.cost_amt_backa_novat";

            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";
            
            // usale is a constant 0, like ucost.
            strSQL += @") as cost_amt_backa_novat 
                            , 0 as usale";

            // sale is the per-group SUM of the expression the caller passes in sFidName, which is
            // pasted in as raw SQL text. prft and rate are constant 0 columns. buy_dcrate can be
            // selected bare because c1.buy_dcrate is a GROUP BY key.
            strSQL += @" ,sum(" + sFidName + @") as sale
	                              , 0 as prft
                                  , 0 as rate
                                  , IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate) as buy_dcrate
                                  ,'' as remarks 
                                  ,'' as remarks_det 
                                  , m.name as makername
                                  , d.baseprice";

            // With AddonMarsaYn, buyprice and boxbuyprice are added, where boxbuyprice is buyprice
            // times packqty (1200 with a pack of 10 gives 12000). d.buyprice is added to GROUP BY
            // below under the same flag.
            if (GVar.ConfigDB.AddonMarsaYn) strSQL += @" , d.buyprice, (d.buyprice * p.packqty) as boxbuyprice";

            // cost_self is a 0 column that exists only when the ConfigDB setting 수동원가변경 parses as
            // true. Its default comes from GVar.IsDefaultCostSelfValue. bool.Parse throws if the
            // stored text is not true or false in some letter case.
            if (bool.Parse(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString()))) strSQL += " , 0 AS cost_self";

            strSQL += " , '' as ecode";

            // makeprice falls back to 0 when d.makeprice is NULL. d.makeprice joins GROUP BY under
            // the same AddonJejoPro flag.
            if (GVar.ConfigDB.AddonJejoPro) strSQL += ", IF(d.makeprice IS NULL, 0, d.makeprice) as makeprice";

            // prod_wt is selected and is also a grouping key below.
            strSQL += ", p.prod_wt";

            // The text from GetWhere comes straight after the column list and before GROUP BY. It
            // must therefore supply the FROM clause that defines the aliases used above (sd, p,
            // pc, c1, m, d), plus any filtering.
            strSQL += GetWhere();

            strSQL += "  GROUP BY ";

            // Every plain column in the select list of this type appears in this grouping list.
            // Adding a plain column above means adding it here too.
            strSQL += "   p.prod_cate_code, sd.pcode, p.code1, p.code2, p.pce_bcode1, sd.pname, sd.pnorm, p.unit, c1.buy_dcrate, pc.name, m.name, d.baseprice ";

            if (GVar.ConfigDB.AddonMarsaYn) strSQL += " , d.buyprice ";

            // packqty and bowlpackqty are grouping keys, so boxbuyprice, which is derived from
            // packqty, stays consistent within each group.
            strSQL += " ,p.packqty, p.bowlpackqty ";

            if (GVar.ConfigDB.AddonJejoPro) strSQL += ", d.makeprice";
            strSQL += ", p.prod_wt";
            // This closing parenthesis has no opener in the returned string. The text the caller
            // puts before the column list must open the derived table that this closes and names
            // a.
            strSQL += ") AS a";
            
            return strSQL;
        }

        /// <summary>
        /// Same shape as type 5, but groups per c.cust_cate_code and product. cname takes g.name,
        /// and pcname now carries the product category name.
        /// </summary>
        string GetTypeSQL_6(String sFidName)
        {
            String strSQL = string.Empty;

            // cname is g.name, which is grouped together with c.cust_cate_code below.
            strSQL = @" c.cust_cate_code, g.name as cname
                             , sd.pcode as code, p.code1, p.code2, p.pce_bcode1, sd.pname
                             , p.packqty, p.bowlpackqty
                             , sd.pnorm, p.unit, pc.name as pcname 
                             , SUM(sd.box_qty) as sumboxqnt
                             , SUM(sd.bowl_qty) as sumbowlqnt
                             , SUM(sd.pce_qty) as sumpceqnt
                             , sum(sd.qty) as sumqnt
                             , 0 as ucost
                                ";

            if (m_sCalcCol.Equals("sd.cost_amt") && bool.Parse(m_cfgForm.GetValue("영업이익현황_기본매입가부가세제외", "False")))
            {
                if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += " , (sum(" + m_sCalcCol + " * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
                else strSQL += " , (sum(" + m_sCalcCol;
            }
            else
            {
                if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += " ,sum(" + m_sCalcCol + " * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
                else strSQL += " ,sum(" + m_sCalcCol;
            }

            // 폐기 제외
            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            if (m_sCalcCol.Equals("sd.cost_amt") && bool.Parse(m_cfgForm.GetValue("영업이익현황_기본매입가부가세제외", "False"))) strSQL += @")) * 10/11 as cost ";
            else strSQL += @") as cost ";

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += @" ,sum(sd.cost_amt_backf * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else strSQL += @" ,sum(sd.cost_amt_backf";

            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            strSQL += @") as cost_amt_backf ";

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += @" ,sum(sd.cost_amt_backf_novat * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else strSQL += @" ,sum(sd.cost_amt_backf_novat";

            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            strSQL += @") as cost_amt_backf_novat ";

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += @" ,sum(sd.cost_amt_backa * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else strSQL += @" ,sum(sd.cost_amt_backa";

            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            strSQL += @") as cost_amt_backa ";

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += @" ,sum(sd.cost_amt_backa_novat * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else strSQL += @" ,sum(sd.cost_amt_backa_novat";

            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            strSQL += @") as cost_amt_backa_novat 
                            , 0 as usale";

            strSQL += @" ,sum(" + sFidName + @") as sale
	                              , 0 as prft
                                  , 0 as rate
                                  , IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate) as buy_dcrate
                                  ,'' as remarks 
                                  ,'' as remarks_det 
                                  , m.name as makername
                                  , d.baseprice";

            if (GVar.ConfigDB.AddonMarsaYn) strSQL += @" , d.buyprice, (d.buyprice * p.packqty) as boxbuyprice";

            if (bool.Parse(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString()))) strSQL += " , 0 AS cost_self";

            strSQL += " , '' as ecode";

            if (GVar.ConfigDB.AddonJejoPro) strSQL += ", IF(d.makeprice IS NULL, 0, d.makeprice) as makeprice";

            strSQL += ", p.prod_wt";

            strSQL += GetWhere();

            strSQL += "  GROUP BY ";

            // Grouping starts with the customer category key and its name, so one product sold
            // under two customer categories yields two rows.
            strSQL += "   c.cust_cate_code, g.name, sd.pcode, p.code1, p.code2, p.pce_bcode1, sd.pname, sd.pnorm, p.unit, c1.buy_dcrate, pc.name, m.name, d.baseprice";

            if (GVar.ConfigDB.AddonMarsaYn) strSQL += " , d.buyprice ";

            strSQL += " ,p.packqty, p.bowlpackqty ";

            if (GVar.ConfigDB.AddonJejoPro) strSQL += ", d.makeprice";
            strSQL += ", p.prod_wt";
            strSQL += ") AS a";

            return strSQL;
        }

        /// <summary>
        /// Returns one row per pc2 category, keyed by pc2.name and pc2.code2. Every product and
        /// maker column is a blank or 0 constant, so only the sums vary between rows.
        /// </summary>
        string GetTypeSQL_7(String sFidName)
        {
            String strSQL = string.Empty;

            // pcname repeats pc2.name, so cname and pcname hold the same text in this type.
            strSQL = @" pc2.name as cname
                             , '' AS code,'' AS code1, '' as code2, '' as pce_bcode1, '' as pname
                             , '' as pnorm, '' as unit, pc2.name AS pcname
                             , 0 as packqty, 0 as bowlpackqty
                             , SUM(sd.box_qty) as sumboxqnt
                             , SUM(sd.bowl_qty) as sumbowlqnt
                             , SUM(sd.pce_qty) as sumpceqnt
                             , sum(sd.qty) as sumqnt
                             , 0 as ucost
                                ";

            // Cost is built as in types 5 and 6. c1.buy_dcrate still drives the per-row discount
            // factor, even though the buy_dcrate output column is a fixed 0 in this type.
            if (m_sCalcCol.Equals("sd.cost_amt") && bool.Parse(m_cfgForm.GetValue("영업이익현황_기본매입가부가세제외", "False")))
            {
                if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += " , (sum(" + m_sCalcCol + " * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
                else strSQL += " , (sum(" + m_sCalcCol;
            }
            else
            {
                if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += " ,sum(" + m_sCalcCol + " * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
                else strSQL += " ,sum(" + m_sCalcCol;            
            }

            // 폐기 제외
            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            if (m_sCalcCol.Equals("sd.cost_amt") && bool.Parse(m_cfgForm.GetValue("영업이익현황_기본매입가부가세제외", "False"))) strSQL += @")) * 10/11 as cost ";
            else strSQL += @") as cost ";

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += @" ,sum(sd.cost_amt_backf * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else strSQL += @" ,sum(sd.cost_amt_backf";

            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            strSQL += @") as cost_amt_backf ";

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += @" ,sum(sd.cost_amt_backf_novat * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else strSQL += @" ,sum(sd.cost_amt_backf_novat";

            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            strSQL += @") as cost_amt_backf_novat ";

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += @" ,sum(sd.cost_amt_backa * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else strSQL += @" ,sum(sd.cost_amt_backa";

            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            strSQL += @") as cost_amt_backa ";

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += @" ,sum(sd.cost_amt_backa_novat * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else strSQL += @" ,sum(sd.cost_amt_backa_novat";

            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            strSQL += @") as cost_amt_backa_novat 
                            , 0 as usale";

            // Unlike types 5, 6 and 9, sFidName goes in without a SUM around it, so the expression
            // passed for this type is placed into the grouped select as given.
            strSQL += @" ," + sFidName + @" as sale
	                              , 0 as prft
                                  , 0 as rate
                                  , 0 as buy_dcrate
                                  ,'' as remarks 
                                  ,'' as remarks_det 
                                  ,'' as makername 
                                  , 0 as baseprice";

            if (GVar.ConfigDB.AddonMarsaYn) strSQL += @" , 0 as buyprice, 0 as boxbuyprice";

            // pccode carries pc2.code2, one of the two GROUP BY keys.
            strSQL += " , pc2.code2 AS pccode";

            if (bool.Parse(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString()))) strSQL += " , 0 AS cost_self";

            strSQL += " , '' as ecode";

            // makeprice is selected without aggregation. Under AddonJejoPro the grouping below
            // therefore also splits each category by distinct d.makeprice.
            if (GVar.ConfigDB.AddonJejoPro) strSQL += ", IF(d.makeprice IS NULL, 0, d.makeprice) as makeprice";

            strSQL += GetWhere();

            strSQL += "  GROUP BY ";

            strSQL += "   pc2.name, pc2.code2 ";

            if (GVar.ConfigDB.AddonJejoPro) strSQL += ", d.makeprice";

            strSQL += ") AS a";

            return strSQL;
        }

        /// <summary>
        /// Returns one row per customer.
        /// </summary>
        string GetTypeSQL_8(String sFidName)
        {
            String strSQL = string.Empty;

            // m_bChangeCompname picks the full company name instead of the alias for cname only.
            string sCompanyAlias = m_bChangeCompname ? "c.comp_name" : "c.comp_alias";

            // cname joins the customer's code1, a space and the chosen name, so code1 A01 with
            // name X gives "A01 X".
            strSQL = @" concat(c.code1,' ', " + sCompanyAlias + ") as cname "+
                            " ,'' AS code,'' AS code1, '' as code2, '' as pce_bcode1, '' as pname"+
                            " , '' as pnorm, '' as unit, '' AS pcname"+
                            "  , 0 as packqty, 0 as bowlpackqty"+
                            " ,SUM(sd.box_qty) as sumboxqnt"+
                            " ,SUM(sd.bowl_qty) as sumbowlqnt"+
                            "  ,SUM(sd.pce_qty) as sumpceqnt"+
                            "  ,sum(sd.qty) as sumqnt"+
                            "  , 0 as ucost ";

            // The cost columns are built as in the other types. The per-row discount still uses
            // c1.buy_dcrate while the buy_dcrate column itself comes out as 0.
            if (m_sCalcCol.Equals("sd.cost_amt") && bool.Parse(m_cfgForm.GetValue("영업이익현황_기본매입가부가세제외", "False")))
            {
                if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += " , (sum(" + m_sCalcCol + " * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
                else strSQL += " , (sum(" + m_sCalcCol; 
            }
            else
            {
                if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += " ,sum(" + m_sCalcCol + " * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
                else strSQL += " ,sum(" + m_sCalcCol;
            }

            // 폐기 제외
            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            if (m_sCalcCol.Equals("sd.cost_amt") && bool.Parse(m_cfgForm.GetValue("영업이익현황_기본매입가부가세제외", "False"))) strSQL += @")) * 10/11 as cost ";
            else strSQL += @") as cost ";

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += @" ,sum(sd.cost_amt_backf * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else strSQL += @" ,sum(sd.cost_amt_backf";

            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            strSQL += @") as cost_amt_backf ";

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += @" ,sum(sd.cost_amt_backf_novat * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else strSQL += @" ,sum(sd.cost_amt_backf_novat";

            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            strSQL += @") as cost_amt_backf_novat ";

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += @" ,sum(sd.cost_amt_backa * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else strSQL += @" ,sum(sd.cost_amt_backa";

            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            strSQL += @") as cost_amt_backa ";

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += @" ,sum(sd.cost_amt_backa_novat * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else strSQL += @" ,sum(sd.cost_amt_backa_novat";

            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            strSQL += @") as cost_amt_backa_novat 
                            , 0 as usale";

            strSQL += @" ," + sFidName + @" as sale
	                              , 0 as prft
                                  , 0 as rate
                                  , 0 as buy_dcrate
                                  ,'' as remarks 
                                  ,'' as remarks_det 
                                  , '' AS makername
                                  , 0 AS baseprice";

            if (GVar.ConfigDB.AddonMarsaYn) strSQL += @" , 0 AS buyprice, 0 AS boxbuyprice";

            // ccode1 and cust_code1 both carry c.code1. comp_alias is always the short name,
            // whatever m_bChangeCompname picks for cname.
            strSQL += " , c.code1 AS ccode1, c.comp_alias AS comp_alias";

            if (bool.Parse(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString()))) strSQL += " , 0 AS cost_self";

            // dealdate is a blank here; type 9 emits the real s.dealdate under the same alias.
            strSQL += " , c.comp_name, '' AS dealdate";

            strSQL += " , '' as ecode";

            if (GVar.ConfigDB.AddonJejoPro) strSQL += ", IF(d.makeprice IS NULL, 0, d.makeprice) as makeprice";

            strSQL += ", c.code1 AS cust_code1, c.code2 AS cust_code2";

            strSQL += GetWhere();

            strSQL += "  GROUP BY ";

            // Grouping is on c.code together with the name and code columns selected. c.code1
            // appears twice in the list, which leaves the groups unchanged.
            strSQL += "   c.code, c.code1, c.comp_alias";
            strSQL += " , c.comp_name";

            if (GVar.ConfigDB.AddonJejoPro) strSQL += ", d.makeprice";

            strSQL += ", c.code1, c.code2";
            strSQL += ") AS a";

            return strSQL;
        }

        /// <summary>
        /// Returns one row per deal date, or per deal date and customer when fbCustomers holds a
        /// code. The product columns come from the rows when fbProduct holds a code and are blanks
        /// otherwise.
        /// </summary>
        string GetTypeSQL_9(String sFidName)
        {
            String strSQL = string.Empty;
            string sCompanyAlias;

            // The test passes only for a non-null, non-empty code, since string.Empty and "" are
            // the same value. The same test picks the GROUP BY at the end, and the two must stay
            // in step. With a customer, cname is the date, a space and the chosen name; without
            // one, it is the date plus a trailing space.
            if (fbCustomers.Code != string.Empty && fbCustomers.Code != null && fbCustomers.Code != "")
            {
                sCompanyAlias = m_bChangeCompname ? "c.comp_name" : "c.comp_alias";
                strSQL = " concat(s.dealdate,' ', " + sCompanyAlias + ") as cname";
            }
            else strSQL = " concat(s.dealdate, ' ') as cname";

            // With a product picked, the product columns are read from sd, p and pc instead of
            // being blanks.
            if (fbProduct.Code != string.Empty && fbProduct.Code != null && fbProduct.Code != "")
            {
                strSQL += ", sd.pcode as code, p.code1, p.code2, p.pce_bcode1, sd.pname";
                strSQL += ",p.packqty, p.bowlpackqty ";
                strSQL += ", sd.pnorm, p.unit, pc.name as pcname";
            }
            else
            {
                strSQL += ", '' as code, '' as code1, '' AS code2, '' AS pce_bcode1, '' AS pname";
                strSQL += ", 0 as packqty, 0 as bowlpackqty ";
                strSQL += ", '' AS pnorm, '' AS unit, '' as pcname";
            }

            // Quantities are summed over every row of the date group, including disposal rows that
            // the cost factor below leaves out.
            strSQL += ", SUM(sd.box_qty) as sumboxqnt";
            strSQL += ", SUM(sd.bowl_qty) as sumbowlqnt";
            strSQL += ", SUM(sd.pce_qty) as sumpceqnt";
            strSQL += ", SUM(sd.qty) as sumqnt";
            strSQL += ", 0 as ucost";

            if (m_sCalcCol.Equals("sd.cost_amt") && bool.Parse(m_cfgForm.GetValue("영업이익현황_기본매입가부가세제외", "False")))
            {
                if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += " , (sum(" + m_sCalcCol + " * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
                else strSQL += " , (sum(" + m_sCalcCol; 
            }
            else
            {
                if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += " ,sum(" + m_sCalcCol + " * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
                else strSQL += " ,sum(" + m_sCalcCol;
            }

            // 폐기 제외
            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            if (m_sCalcCol.Equals("sd.cost_amt") && bool.Parse(m_cfgForm.GetValue("영업이익현황_기본매입가부가세제외", "False"))) strSQL += @")) * 10/11 as cost ";
            else strSQL += @") as cost ";

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += @", SUM(sd.cost_amt_backf * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else strSQL += @", SUM(sd.cost_amt_backf";

            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            strSQL += @") as cost_amt_backf ";

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += @", SUM(sd.cost_amt_backf_novat * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else strSQL += @", SUM(sd.cost_amt_backf_novat";

            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            strSQL += @") as cost_amt_backf_novat ";

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += @", SUM(sd.cost_amt_backa * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else strSQL += @", SUM(sd.cost_amt_backa";

            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            strSQL += @") as cost_amt_backa ";

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False"))) strSQL += @", SUM(sd.cost_amt_backa_novat * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else strSQL += @", SUM(sd.cost_amt_backa_novat";

            if (chkDisUse.IsChecked == true) strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            strSQL += @") as cost_amt_backa_novat 
                            , 0 as usale";

            // buy_dcrate is taken as the largest rate among the grouped rows, so it is always a
            // rate that one of the rows carries.
            strSQL += @", SUM(" + sFidName + @") as sale
	                              , 0 as prft
                                  , 0 as rate
                                  , MAX(IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) as buy_dcrate
                                  , '' as remarks
                                  , '' as remarks_det";

            // s.dealdate is emitted as its own column as well as being part of cname.
            strSQL += @", s.dealdate";
            strSQL += " , '' AS makername";
            strSQL += " , 0 AS baseprice";

            if (GVar.ConfigDB.AddonMarsaYn) strSQL += " , 0 AS buyprice, 0 AS boxbuyprice";

            if (bool.Parse(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString()))) strSQL += " , 0 AS cost_self";

            strSQL += " , '' as ecode";

            if (GVar.ConfigDB.AddonJejoPro) strSQL += ", IF(d.makeprice IS NULL, 0, d.makeprice) as makeprice";

            strSQL += GetWhere();

            // With a customer picked, rows split per c.comp_alias as well as per date, to match
            // the cname built at the top.
            if (fbCustomers.Code != string.Empty && fbCustomers.Code != null && fbCustomers.Code != "")
            {
                strSQL += "  GROUP BY ";
                strSQL += "   s.dealdate, c.comp_alias";
                if (GVar.ConfigDB.AddonJejoPro) strSQL += ", d.makeprice";
                strSQL += " ) AS a";
            }
            else
            {
                // Without a customer, all customers on one date fold into a single row.
                strSQL += "  GROUP BY ";
                strSQL += "   s.dealdate";
                if (GVar.ConfigDB.AddonJejoPro) strSQL += ", d.makeprice";
                strSQL += " ) AS a";
            }

            return strSQL;
        }

        #endregion
    }
}
