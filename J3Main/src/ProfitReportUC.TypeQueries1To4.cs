/*
 * Builds the inner part of the operating-profit report query in four groupings: one product-level
 * total, customer by product, a charge field chosen in cmbChType by product, and the c1 buying
 * customer by product. Each GetTypeSQL_n writes a select list without the SELECT keyword, then
 * appends GetWhere(), then a GROUP BY for its non-aggregated columns, and ends with ") AS a". None
 * of them writes the SELECT keyword or the parenthesis that ") AS a" closes. All four read the
 * same state on every call: m_sCalcCol for the cost column, flags from m_cfgForm, chkDisUse, and
 * the add-on switches in GVar.ConfigDB.
 */
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using Microsoft.Win32;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;
using J3Main.DbObject;
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows;
using System.Data;


namespace J3Main
{
    /// <summary>
    /// 영업이익현황
    /// </summary>
    public partial class ProfitReportUC : MdiChildCommon
    {
        /// <summary>
        /// 영업이익현황
        /// </summary>
        private string GetTypeSQL_1(string sFidName)
        {
            // Produces one row per product over the whole filtered range, each labelled with the
            // constant '상품별 집계'. sFidName is pasted unchanged into sum(...) as the sale amount, so
            // it must be a valid column or expression for the query.
            string sSql = string.Empty;

            #region [쿼리]
            #region [SELECT]
            sSql = " '상품별 집계' as cname";
            sSql += " ,sd.pcode as code, p.code1, p.code2, p.pce_bcode1, sd.pname";
            sSql += " ,p.packqty, p.bowlpackqty";
            sSql += " ,sd.pnorm, p.unit, pc.name as pcname";
            sSql += " ,SUM(sd.box_qty) as sumboxqnt";
            sSql += " ,SUM(sd.bowl_qty) as sumbowlqnt";
            sSql += " ,SUM(sd.pce_qty) as sumpceqnt";
            sSql += " ,sum(sd.qty) as sumqnt";
            // ucost, usale, prft and rate are the constant 0 in every row of this query, and
            // remarks and remarks_det are empty strings; nothing here computes them.
            sSql += " ,0 as ucost";

            // 기본매입가방식일 때 부가세 포함/제외
            if (m_sCalcCol.Equals("sd.cost_amt") && bool.Parse(m_cfgForm.GetValue("영업이익현황_기본매입가부가세제외", "False")) == true)
            {
                // The VAT-excluded branch opens two parentheses, "(sum(". Only the ")) * 10/11"
                // branch below closes both, so both checks of this condition must stay identical
                // or the SQL becomes unbalanced. Example: with buy_dcrate 10 the factor is (100 -
                // 10) / 100 = 0.9, so a row cost of 11000 adds 9900; a NULL rate counts as 0 and
                // leaves the cost unchanged. bool.Parse throws FormatException if the stored flag
                // is not "True" or "False".
                if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                    sSql += " , (sum(" + m_sCalcCol + " * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
                else
                    sSql += " , (sum(" + m_sCalcCol;
            }
            else
            {
                // This is the same discount factor without the extra parenthesis. The sum( is left
                // open so that the disposal factor below is multiplied inside it before ") as
                // cost" closes it.
                if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                    sSql += " ,sum(" + m_sCalcCol + " * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
                else
                    sSql += " ,sum(" + m_sCalcCol;
            }

            // With chkDisUse checked, a detail row with a negative qty and remarks containing
            // "(폐기" is multiplied by 0 and drops out of this cost sum. That row still counts in
            // sumqnt and sale, which have no such factor.
            if (chkDisUse.IsChecked == true)
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            // 기본매입가방식일 때 부가세 포함/제외
            if (m_sCalcCol.Equals("sd.cost_amt") && bool.Parse(m_cfgForm.GetValue("영업이익현황_기본매입가부가세제외", "False")) == true)
            {
                // Strips the 10% VAT from the group total. Continuing the example, 9900 * 10/11 =
                // 9000. The division happens once per group, after sum.
                sSql += ")) * 10/11 as cost";
            }
            else
            {
                sSql += ") as cost";
            }


            // cost_amt_backf takes the same discount and disposal factors as cost. It never gets
            // the 10/11 division, whatever m_sCalcCol or the VAT setting is.
            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                sSql += " ,sum(sd.cost_amt_backf * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else
                sSql += " ,sum(sd.cost_amt_backf";

            // 폐기 제외
            if (chkDisUse.IsChecked == true)
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            // The closing parenthesis comes after the optional disposal factor, so that factor
            // stays inside the sum.
            sSql += ") as cost_amt_backf";


            // The _novat variant is summed the same way. Any VAT difference comes from the stored
            // column, not from arithmetic here.
            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                sSql += " ,sum(sd.cost_amt_backf_novat * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else
                sSql += " ,sum(sd.cost_amt_backf_novat";

            // 폐기 제외
            if (chkDisUse.IsChecked == true)
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            sSql += ") as cost_amt_backf_novat";


            // cost_amt_backa and cost_amt_backa_novat repeat the backf pattern: optional discount,
            // then optional disposal zeroing, then close.
            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                sSql += " ,sum(sd.cost_amt_backa * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else
                sSql += " ,sum(sd.cost_amt_backa";

            // 폐기 제외
            if (chkDisUse.IsChecked == true)
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            sSql += ") as cost_amt_backa";


            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                sSql += " ,sum(sd.cost_amt_backa_novat * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else
                sSql += " ,sum(sd.cost_amt_backa_novat";

            // 폐기 제외
            if (chkDisUse.IsChecked == true)
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            sSql += ") as cost_amt_backa_novat";



            sSql += " , 0 as usale";
            // sale is the plain sum of sFidName. It gets neither the discount nor the disposal
            // factor, so disposed rows still add their amount here.
            sSql += " ,sum(" + sFidName + ") as sale";
            sSql += " ,0 as prft";
            sSql += " ,0 as rate";
            // buy_dcrate can be selected without aggregation because c1.buy_dcrate is in GROUP BY.
            // NULL is shown as 0, which matches the factor used in the sums.
            sSql += " ,IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate) as buy_dcrate";
            sSql += " ,'' as remarks ";
            sSql += " ,'' as remarks_det ";
            sSql += " , m.name as makername";
            sSql += " , d.baseprice";

            // boxbuyprice is the per-piece buyprice times packqty, for example 500 * 20 = 10000.
            // d.buyprice and p.packqty are both grouped, which keeps the expression valid.
            if (GVar.ConfigDB.AddonMarsaYn)
                sSql += " , d.buyprice, (d.buyprice * p.packqty) as boxbuyprice";

            // Only this grouping selects and groups the real sd.cost_self, so one product with
            // different manual cost values becomes several rows.
            if (bool.Parse(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString())) == true)
                sSql += " , sd.cost_self";

            // ecode is empty here; only the charge grouping fills it from e.code.
            sSql += " , '' as ecode";

            // A NULL makeprice is reported as 0. The GROUP BY below uses raw d.makeprice, so NULL
            // and 0 form separate groups that both show 0.
            if (GVar.ConfigDB.AddonJejoPro)
                sSql += " ,IF(d.makeprice IS NULL, 0, d.makeprice) as makeprice";

            sSql += ", p.prod_wt";
            #endregion

            // GetWhere's text goes between the column list and GROUP BY, which is where the FROM
            // and WHERE clauses belong.
            sSql += GetWhere();

            #region [GROUP BY]
            sSql += " GROUP BY ";
            // Each non-aggregated select column needs a matching entry here. Adding a select
            // column without one can fail under MySQL's ONLY_FULL_GROUP_BY mode.
            sSql += " sd.pcode, p.code1, p.code2, p.pce_bcode1, sd.pname, sd.pnorm, p.unit, c1.buy_dcrate, pc.name, m.name, d.baseprice";

            if (GVar.ConfigDB.AddonMarsaYn)
                sSql += " , d.buyprice";
            sSql += " ,p.packqty, p.bowlpackqty";

            if (bool.Parse(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString())) == true)
                sSql += " , sd.cost_self";

            if (GVar.ConfigDB.AddonJejoPro)
                sSql += " , d.makeprice";
            sSql += ", p.prod_wt";
            #endregion

            // Closes the derived table with alias a. The enclosing query refers to these columns
            // through that alias.
            sSql += ") AS a";
            #endregion

            return sSql;
        }

        /// <summary>
        /// 영업이익현황
        /// </summary>
        private string GetTypeSQL_2(string sFidName)
        {
            // Produces one row per customer and product. The cost, backf, backa and sale sums
            // follow the same rules as the product-level total.
            string sSql = string.Empty;

            #region [쿼리]
            #region [SELECT]
            // m_bChangeCompname chooses the full company name or the alias for the label. For
            // example, code1 "A01" with alias "Store" gives "A01 Store". MySQL concat returns NULL
            // if either part is NULL.
            string sCustName = m_bChangeCompname ? "c.comp_name" : "c.comp_alias";
            sSql = " concat(c.code1,' ', " + sCustName + ") as cname";
            sSql += " ,sd.pcode as code, p.code1, p.code2, p.pce_bcode1, sd.pname";
            sSql += " ,p.packqty, p.bowlpackqty";
            sSql += " ,sd.pnorm, p.unit, pc.name as pcname";
            sSql += " ,SUM(sd.box_qty) as sumboxqnt";
            sSql += " ,SUM(sd.bowl_qty) as sumbowlqnt";
            sSql += " ,SUM(sd.pce_qty) as sumpceqnt";
            sSql += " ,sum(sd.qty) as sumqnt";
            sSql += " ,0 as ucost";

            // 기본매입가방식일 때 부가세 포함/제외
            if (m_sCalcCol.Equals("sd.cost_amt") && bool.Parse(m_cfgForm.GetValue("영업이익현황_기본매입가부가세제외", "False")) == true)
            {
                if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                    sSql += " , (sum(" + m_sCalcCol + " * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
                else
                    sSql += " , (sum(" + m_sCalcCol;
            }
            else
            {
                if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                    sSql += " ,sum(" + m_sCalcCol + " * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
                else
                    sSql += " ,sum(" + m_sCalcCol;
            }

            if (chkDisUse.IsChecked == true)
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            // 기본매입가방식일 때 부가세 포함/제외
            if (m_sCalcCol.Equals("sd.cost_amt") && bool.Parse(m_cfgForm.GetValue("영업이익현황_기본매입가부가세제외", "False")) == true)
            {
                // As in the other groupings, this closes the "(sum(" opened in the VAT-excluded
                // branch and divides by 1.1.
                sSql += ")) * 10/11 as cost";
            }
            else
            {
                sSql += ") as cost";
            }

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                sSql += " ,sum(sd.cost_amt_backf * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else
                sSql += " ,sum(sd.cost_amt_backf";

            // 폐기 제외
            if (chkDisUse.IsChecked == true)
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            sSql += ") as cost_amt_backf";


            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                sSql += " ,sum(sd.cost_amt_backf_novat * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else
                sSql += " ,sum(sd.cost_amt_backf_novat";

            // 폐기 제외
            if (chkDisUse.IsChecked == true)
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            sSql += ") as cost_amt_backf_novat";


            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                sSql += " ,sum(sd.cost_amt_backa * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else
                sSql += " ,sum(sd.cost_amt_backa";

            // 폐기 제외
            if (chkDisUse.IsChecked == true)
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            sSql += ") as cost_amt_backa";


            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                sSql += " ,sum(sd.cost_amt_backa_novat * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else
                sSql += " ,sum(sd.cost_amt_backa_novat";

            // 폐기 제외
            if (chkDisUse.IsChecked == true)
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            sSql += ") as cost_amt_backa_novat";



            sSql += " , 0 as usale";            
            sSql += " ,sum(" + sFidName + ") as sale";
            sSql += " ,0 as prft";
            sSql += " ,0 as rate";
            sSql += " ,IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate) as buy_dcrate";
            sSql += " ,'' as remarks ";
            sSql += " ,'' as remarks_det ";
            sSql += " , m.name as makername";
            sSql += " , d.baseprice";

            if (GVar.ConfigDB.AddonMarsaYn)
                sSql += " , d.buyprice, (d.buyprice * p.packqty) as boxbuyprice";

            // ccode1 and comp_alias always come from the alias column, even when cname uses
            // comp_name.
            sSql += " , c.code1 AS ccode1, c.comp_alias AS comp_alias";

            // Here cost_self is the constant 0 and is not grouped, so manual cost values never
            // split customer rows.
            if (bool.Parse(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString())) == true)
                sSql += " , 0 AS cost_self";

            // dealdate is always an empty string in this grouping.
            sSql += " , c.comp_name, '' AS dealdate";

            sSql += " , '' as ecode";
            if (GVar.ConfigDB.AddonJejoPro)
                sSql += " ,IF(d.makeprice IS NULL, 0, d.makeprice) as makeprice";

            // c.code1 is output twice, as ccode1 and as cust_code1. c.code2 appears only as
            // cust_code2.
            sSql += ", c.code1 AS cust_code1, c.code2 AS cust_code2";
            sSql += ", p.prod_wt";
            #endregion

            sSql += GetWhere();

            #region [GROUP BY]
            sSql += " GROUP BY ";
            // Grouping starts with c.code, which is not selected, so two customers that share
            // code1 and name still get separate rows.
            sSql += " c.code, c.code1, c.comp_alias, sd.pcode, p.code1, p.code2, p.pce_bcode1, sd.pname, sd.pnorm, p.unit, c1.buy_dcrate, pc.name, m.name, d.baseprice";

            if (GVar.ConfigDB.AddonMarsaYn)
                sSql += " , d.buyprice";
            sSql += " ,p.packqty, p.bowlpackqty";

            // comp_name is grouped, next to the comp_alias above, so cname has a single value per
            // group whichever name m_bChangeCompname selects.
            sSql += " , c.comp_name";

            if (GVar.ConfigDB.AddonJejoPro)
                sSql += " , d.makeprice";

            // c.code1 is already in the list, so repeating it does not change the groups; c.code2
            // is added so that cust_code2 is grouped.
            sSql += ", c.code1, c.code2";
            sSql += ", p.prod_wt";
            #endregion

            sSql += ") AS a";
            #endregion

            return sSql;
        }


        /// <summary>
        /// 영업이익현황
        /// </summary>
        private string GetTypeSQL_3(string sFidName)
        {
            // Produces one row per charge value and product, with the charge column chosen from
            // the combo box.
            string sSql = string.Empty;

            string sChTypeFidName = string.Empty;

            // Index 0 groups by c.charge_code and index 1 by c.charge_code2. Any other index,
            // including -1 when nothing is selected, uses sd.charge_code from the detail row.
            if (cmbChType.SelectedIndex == 0)
                sChTypeFidName = "c.charge_code";
            else if (cmbChType.SelectedIndex == 1)
                sChTypeFidName = "c.charge_code2";
            else
                sChTypeFidName = "sd.charge_code";

            #region [쿼리]
            #region [SELECT]
            // The chosen column comes first, with no leading space and no alias, so it reaches the
            // outer query under its own column name.
            sSql = sChTypeFidName;
            // Both the label and ecode come from alias e, and e.name and e.code are grouped with
            // the charge column.
            sSql += " , e.name as cname";
            sSql += " ,sd.pcode as code, p.code1, p.code2, p.pce_bcode1, sd.pname";
            sSql += " ,p.packqty, p.bowlpackqty";
            sSql += " ,sd.pnorm, p.unit, pc.name as pcname";
            sSql += " ,SUM(sd.box_qty) as sumboxqnt";
            sSql += " ,SUM(sd.bowl_qty) as sumbowlqnt";
            sSql += " ,SUM(sd.pce_qty) as sumpceqnt";
            sSql += " ,sum(sd.qty) as sumqnt";
            sSql += " ,0 as ucost";

            // 기본매입가방식일 때 부가세 포함/제외
            if (m_sCalcCol.Equals("sd.cost_amt") && bool.Parse(m_cfgForm.GetValue("영업이익현황_기본매입가부가세제외", "False")) == true)
            {
                if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                    sSql += " , (sum(" + m_sCalcCol + " * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
                else
                    sSql += " , (sum(" + m_sCalcCol;
            }
            else
            {
                if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                    sSql += " ,sum(" + m_sCalcCol + " * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
                else
                    sSql += " ,sum(" + m_sCalcCol;
            }

            if (chkDisUse.IsChecked == true)
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            // 기본매입가방식일 때 부가세 포함/제외
            if (m_sCalcCol.Equals("sd.cost_amt") && bool.Parse(m_cfgForm.GetValue("영업이익현황_기본매입가부가세제외", "False")) == true)
            {
                sSql += ")) * 10/11 as cost";
            }
            else
            {
                sSql += ") as cost";
            }

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                sSql += " ,sum(sd.cost_amt_backf * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else
                sSql += " ,sum(sd.cost_amt_backf";

            // 폐기 제외
            if (chkDisUse.IsChecked == true)
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            sSql += ") as cost_amt_backf";


            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                sSql += " ,sum(sd.cost_amt_backf_novat * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else
                sSql += " ,sum(sd.cost_amt_backf_novat";

            // 폐기 제외
            if (chkDisUse.IsChecked == true)
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            sSql += ") as cost_amt_backf_novat";


            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                sSql += " ,sum(sd.cost_amt_backa * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else
                sSql += " ,sum(sd.cost_amt_backa";

            // 폐기 제외
            if (chkDisUse.IsChecked == true)
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            sSql += ") as cost_amt_backa";


            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                sSql += " ,sum(sd.cost_amt_backa_novat * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else
                sSql += " ,sum(sd.cost_amt_backa_novat";

            // 폐기 제외
            if (chkDisUse.IsChecked == true)
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            sSql += ") as cost_amt_backa_novat";

            
            sSql += " , 0 as usale";
            sSql += " ,sum(" + sFidName + ") as sale";
            sSql += " ,0 as prft";
            sSql += " ,0 as rate";
            sSql += " ,IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate) as buy_dcrate";
            sSql += " ,'' as remarks ";
            sSql += " ,'' as remarks_det ";
            sSql += " , m.name as makername";
            sSql += " , d.baseprice";

            if (GVar.ConfigDB.AddonMarsaYn)
                sSql += " , d.buyprice, (d.buyprice * p.packqty) as boxbuyprice";

            // As in the customer grouping, cost_self is the constant 0 and is not grouped.
            if (bool.Parse(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString())) == true)
                sSql += " , 0 AS cost_self";

            // Only this grouping fills ecode. e.code is added to GROUP BY further down so that it
            // can be selected.
            sSql += " , e.code as ecode";

            if (GVar.ConfigDB.AddonJejoPro)
                sSql += " ,IF(d.makeprice IS NULL, 0, d.makeprice) as makeprice";
            sSql += ", p.prod_wt";
            #endregion

            sSql += GetWhere();

            #region [GROUP BY]
            sSql += " GROUP BY ";
            // The GROUP BY starts with the same charge column string used in the select list, so
            // changing one without the other breaks the query.
            sSql += sChTypeFidName + " , e.name, sd.pcode, p.code1, p.code2, p.pce_bcode1, sd.pname, sd.pnorm, p.unit, c1.buy_dcrate, pc.name, m.name,  d.baseprice";

            if (GVar.ConfigDB.AddonMarsaYn)
                sSql += " , d.buyprice";
            sSql += " ,p.packqty, p.bowlpackqty";
            sSql += " , e.code ";

            if (GVar.ConfigDB.AddonJejoPro)
                sSql += " , d.makeprice";
            sSql += ", p.prod_wt";
            #endregion

            sSql += ") AS a";
            #endregion

            return sSql;
        }

        /// <summary>
        /// 영업이익현황
        /// </summary>
        private string GetTypeSQL_4(string sFidName)
        {
            // Produces one row per buying customer on d.cust_buy_code_d and product. The name
            // comes from c1, the same alias whose buy_dcrate drives the discount.
            string sSql = string.Empty;

            #region [쿼리]
            #region [SELECT]
            sSql = "";
            string sCustName = m_bChangeCompname ? "c1.comp_name" : "c1.comp_alias";
            // When c1 has no name for the code, the label becomes '(미지정)', and all such products
            // with the same d.cust_buy_code_d share one group per product.
            sSql += " d.cust_buy_code_d, IF(" + sCustName + " IS NULL,'(미지정)', " + sCustName + ") as cname";
            sSql += " ,sd.pcode as code, p.code1, p.code2, p.pce_bcode1, sd.pname";
            sSql += " ,p.packqty, p.bowlpackqty";
            sSql += " ,sd.pnorm, p.unit, pc.name as pcname";
            sSql += " ,SUM(sd.box_qty) as sumboxqnt";
            sSql += " ,SUM(sd.bowl_qty) as sumbowlqnt";
            sSql += " ,SUM(sd.pce_qty) as sumpceqnt";
            sSql += " ,sum(sd.qty) as sumqnt";
            sSql += " ,0 as ucost";

            // 기본매입가방식일 때 부가세 포함/제외
            if (m_sCalcCol.Equals("sd.cost_amt") && bool.Parse(m_cfgForm.GetValue("영업이익현황_기본매입가부가세제외", "False")) == true)
            {
                if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                    sSql += " , (sum(" + m_sCalcCol + " * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
                else
                    sSql += " , (sum(" + m_sCalcCol;
            }
            else
            {
                if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                    sSql += " ,sum(" + m_sCalcCol + " * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
                else
                    sSql += " ,sum(" + m_sCalcCol;
            }

            if (chkDisUse.IsChecked == true)
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            // 기본매입가방식일 때 부가세 포함/제외
            if (m_sCalcCol.Equals("sd.cost_amt") && bool.Parse(m_cfgForm.GetValue("영업이익현황_기본매입가부가세제외", "False")) == true)
            {
                sSql += ")) * 10/11 as cost";
            }
            else
            {
                sSql += ") as cost";
            }

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                sSql += " ,sum(sd.cost_amt_backf * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else
                sSql += " ,sum(sd.cost_amt_backf";

            // 폐기 제외
            if (chkDisUse.IsChecked == true)
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            sSql += ") as cost_amt_backf";


            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                sSql += " ,sum(sd.cost_amt_backf_novat * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else
                sSql += " ,sum(sd.cost_amt_backf_novat";

            // 폐기 제외
            if (chkDisUse.IsChecked == true)
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            sSql += ") as cost_amt_backf_novat";


            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                sSql += " ,sum(sd.cost_amt_backa * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else
                sSql += " ,sum(sd.cost_amt_backa";

            // 폐기 제외
            if (chkDisUse.IsChecked == true)
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            sSql += ") as cost_amt_backa";


            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                sSql += " ,sum(sd.cost_amt_backa_novat * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            else
                sSql += " ,sum(sd.cost_amt_backa_novat";

            // 폐기 제외
            if (chkDisUse.IsChecked == true)
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";

            sSql += ") as cost_amt_backa_novat";



            sSql += " , 0 as usale";
            sSql += " ,sum(" + sFidName + ") as sale";
            sSql += " ,0 as prft";
            sSql += " ,0 as rate";
            sSql += " ,IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate) as buy_dcrate";
            sSql += " ,'' as remarks ";
            sSql += " ,'' as remarks_det ";
            sSql += " , m.name as makername";
            sSql += " , d.baseprice";

            if (GVar.ConfigDB.AddonMarsaYn)
                sSql += " , d.buyprice, (d.buyprice * p.packqty) as boxbuyprice";

            // Here too cost_self is a fixed 0 that is not grouped.
            if (bool.Parse(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString())) == true)
                sSql += " , 0 AS cost_self";

            // ecode is empty in this grouping.
            sSql += " , '' as ecode";
            if (GVar.ConfigDB.AddonJejoPro)
                sSql += " ,IF(d.makeprice IS NULL, 0, d.makeprice) as makeprice";
            sSql += ", p.prod_wt";
            #endregion

            sSql += GetWhere();

            #region [GROUP BY]
            sSql += " GROUP BY ";
            // The GROUP BY repeats the whole IF expression instead of the cname alias, so that it
            // matches the selected expression exactly.
            sSql += " d.cust_buy_code_d, IF(" + sCustName + " IS NULL,'(미지정)', " + sCustName + "), sd.pcode, p.code1, p.code2, p.pce_bcode1, sd.pname, sd.pnorm, p.unit, c1.buy_dcrate, pc.name, m.name, d.baseprice ";

            if (GVar.ConfigDB.AddonMarsaYn)
                sSql += " , d.buyprice";
            sSql += " ,p.packqty, p.bowlpackqty";
            if (GVar.ConfigDB.AddonJejoPro)
                sSql += " , d.makeprice";
            sSql += ", p.prod_wt";
            #endregion

            // Closes the derived table with alias a, like the other three builders.
            sSql += ") AS a";
            #endregion

            return sSql;
        }

    }
}
