/*
 * Builds and runs the two searches of the sales tax screen. The listing search assembles its SQL
 * from the filter controls, binds the result to dataGrid1 and groups it on a computed prnsnview
 * label. The summary search adds ordering and an optional row limit to GetSqlSelect_Sum_New, then
 * binds dataGrid1_Select. m_key_code is a one-shot selector shared with the rest of the class:
 * when it is not -1, the listing query fetches only that midx and then resets it. The summary
 * search copies the issue-target details before reloading and restores their keys afterwards.
 */
using DevExpress.Xpf.Grid;
using MjWpfForms;
using Newtonsoft.Json;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Policy;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace J3Main
{
    partial class SaleTaxManageUC
    {
        #region 조회정보 
        string GetSqlSelect_Take(bool _etaxinner = false)
        {
            
            // Collects the WHERE conditions; it stays empty only when no filter applies, and then
            // no WHERE clause is written at all.
            string Columns = string.Empty;
            string sSql = "";
            // mkey 생성
            sSql = " select @RNUM:=@RNUM + 1 as mkey , a.* ";
            // The group label puts the chosen sort key in front of the document number prnsn. For
            // example, index 0 with code1 C001 and prnsn 123 gives '[C001] 123', so grouping on it
            // both separates documents and orders the groups by that key.
            if (cmbOrderType_p.SelectedIndex == 0)
            {
                sSql += " , concat('[',a.code1,'] ', a.prnsn) as prnsnview";
            }
            else if (cmbOrderType_p.SelectedIndex == 1)
            {
                sSql += " , concat('[',a.comp_name ,'] ', a.prnsn) as prnsnview";
            }
            else if (cmbOrderType_p.SelectedIndex == 2)
            {
                sSql += " , concat('[',a.comp_sn ,'] ', a.prnsn) as prnsnview";
            }
            else if (cmbOrderType_p.SelectedIndex == 3)
            {
                sSql += " , a.prnsn as prnsnview";
            }
            else if (cmbOrderType_p.SelectedIndex == 4)
            {
                sSql += " , concat('[',a.prndate ,'] ', a.prnsn) as prnsnview";
            }
            else if (cmbOrderType_p.SelectedIndex == 5)
            {
                sSql += " , concat('[',a.code2 ,'] ', a.prnsn) as prnsnview";
            }
            else if(cmbOrderType_p.SelectedIndex == 6)
            {
                // Mode 6 labels each group by customer rank and total. mkey_ccode comes from the
                // derived table c joined at the end and is zero-padded to six characters, so rank
                // 3 becomes '[000003]' and text order matches rank order.
                sSql += " , CONCAT('[', LPAD(c.mkey_ccode, '6', '0'),']',' ', comp_name, ', 합계액 : ', ";
                // Adds thousands separators only when the total looks numeric. 1234567.50 becomes
                // '1,234,567' plus the text from the dot, '.50'. With no dot, INSTR returns 0 and
                // SUBSTRING from 0 gives an empty string, so 1234567 becomes '1,234,567'. Any
                // other value is shown as stored.
                sSql += " CASE WHEN c.sum_tot_amt REGEXP '^-?[0-9]+(\\.[0-9]+)?$' THEN concat(format(truncate(c.sum_tot_amt, 0), 0), substring(c.sum_tot_amt, instr(c.sum_tot_amt, '.'))) ";
                sSql += " ELSE c.sum_tot_amt END";
                sSql += ") AS prnsnview";
            }
            // Gives every row a dupcheck column holding '0'.
            sSql += " , '0' as dupcheck";
            
            sSql += " from ";
            // Inner derived table: one row per sale_tax_d line, joined to its master, customer and
            // the customer's employee, with code values turned into display texts here.
            sSql += " (select  ";
            sSql += " c.code, c.code1, c.comp_sn, c.comp_name, ";
            sSql += " c.comp_alias, ";
            sSql += " c.code2 , ";
            // Any vattype code other than 0, 1 and 2 shows as the last label.
            sSql += " CASE c.vattype WHEN 0 THEN '안함' WHEN 1 THEN '포함' WHEN 2 THEN '별도' ELSE '영세' END AS vattype, ";
            sSql += " a.writedate as prndate, a.midx AS prnsn, b.seq, ";
            sSql += " b.dealdate, b.pname, ";
            sSql += " b.pname_trans, ";
            sSql += " b.pnorm, b.unit, a.immd_yn, ";
            sSql += " b.qty, b.price, b.sup_amt, b.vat, b.sup_amt + b.vat as tot_amt, ";
            sSql += " a.remarks, b.remarks as remarks_det,a.etax_srvc_no, a.etax_appv_no, ";
            sSql += " a.ocode, c.charge_code, c.charge_code2, a.ccode, c.cust_cate_code, ";
            sSql += " c.cust_cate2_code, c.cust_cate3_code, a.tax_type, ";
            // An empty etax_srvc_no marks a document as not published electronically; a NULL value
            // does not equal '' and falls to the ELSE label.
            sSql += " CASE a.etax_srvc_no WHEN '' THEN '일반' ELSE '전자' END as publishtype, a.card_yn, ";
            // This CASE has no ELSE, so card_yn codes outside 0 to 2 give a NULL cashtype.
            sSql += " CASE a.card_yn WHEN 0 THEN '일반' WHEN 1 THEN '카드' WHEN 2 THEN '현영' END as cashtype,";
            sSql += " a.data_created, a.data_creator, a.data_updated, a.data_updater ";
            sSql += " , c.ceo_name, c.email";
            sSql += " , c.zipcode, CONCAT(c.addr_m, c.addr_d) as addr, c.biz_status, c.biz_item";
            sSql += " , c.taxptype";
            sSql += " , CASE c.taxptype WHEN 0 THEN '미지정' WHEN 1 THEN '종이발행' WHEN 2 THEN '이메일발행' WHEN 3 THEN '국세청전송' WHEN 4 THEN '계산서미발행' WHEN 5 THEN '역발행' END AS taxptypenm";
            // tax_charge_main_base picks which stored address is the invoice e-mail: 0 the base
            // column, 1 to 3 the numbered extra ones, and any other value the fourth.
            sSql += " ,(CASE c.tax_charge_main_base WHEN 0 THEN c.tax_charge_email ";
            sSql += " WHEN 1 THEN c.tax_charge_main_add_email1 ";
            sSql += " WHEN 2 THEN c.tax_charge_main_add_email2 ";
            sSql += " WHEN 3 THEN c.tax_charge_main_add_email3 ";
            sSql += " ELSE c.tax_charge_main_add_email4 END ) AS tax_charge_email ";
            sSql += " ,e.name AS charge_name";
            sSql += " from sale_tax_m a ";
            sSql += " inner join sale_tax_d b on a.midx = b.midx ";
            sSql += " inner join customers c on a.ccode = c.code ";
            // Inner join: lines whose customer has no employee matching charge_code are left out
            // of the result.
            sSql += " INNER JOIN employees AS e ON c.charge_code = e.code";
            // -1 means a normal search built from the filter controls; any other value fetches the
            // single master with that midx and keeps only the office filter.
            if (m_key_code == -1)
            {
                if (cmbOffice.SelectedValue != null)
                {
                    Columns += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                }
                // In search mode the period always applies, with both ends taken as text straight
                // from dtpDate.
                Columns += string.Format(" and a.writedate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);

                // CmbUserType chooses which of the two charge columns the employee filter matches;
                // an empty or null employee code adds no condition.
                if (CmbUserType.SelectedIndex == 0)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        Columns += string.Format(" and c.charge_code = {0}", fbEmployees.Code);
                    }
                }
                else if (CmbUserType.SelectedIndex == 1)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        Columns += string.Format(" and c.charge_code2 = {0}", fbEmployees.Code);
                    }
                }

                // 자기담당 업체만...
                if (GVar.ConfigDB.AddonMarsaYn == true)
                {
                    // 여러명의 담당자를 지정하고 자신의 업체만 보고자 하는 사람...
                    if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                    {
                        // Users without the all-customers right see only customers whose first
                        // charge code is their own user code.
                        Columns += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }
                else
                {
                    // Without the add-on, the same restriction depends on the
                    // (GV)OtherCustCharge_3CS authority instead.
                    if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", DbObject.AuthorityType.VIEW_OR_USE, false, true) == false)
                    {
                        Columns += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }
                // A multi-customer pick takes precedence. ResultMutiCode is inserted right after
                // a.ccode, so it must carry its own operator and value list. Otherwise a single
                // chosen code is matched.
                if (fbCustomers.ResultMutiCode != string.Empty)
                {
                    Columns += string.Format(" and a.ccode {0}", fbCustomers.ResultMutiCode);
                }
                else if (fbCustomers.Code != "" && fbCustomers.Code != null)
                {
                    Columns += string.Format(" and a.ccode = {0}", fbCustomers.Code);
                }

                



                // Index 0 of each group combo means no filter, so only a later pick adds a
                // category condition on the selected value.
                if (cmbGroup1.SelectedIndex > 0)
                {
                    Columns += string.Format(" AND c.cust_cate_code = {0}", cmbGroup1.SelectedValue);
                }
                if (cmbGroup2.SelectedIndex > 0)
                {
                    Columns += string.Format(" AND c.cust_cate2_code = {0}", cmbGroup2.SelectedValue);
                }
                if (cmbGroup3.SelectedIndex > 0)
                {
                    Columns += string.Format(" AND c.cust_cate3_code = {0}", cmbGroup3.SelectedValue);
                }
                // m_sSel_Take must already hold the comma-separated taxptype codes of the checked
                // items; it is pasted into the IN list as is.
                if(cmbTaxptype_Take.SelectedItems.Count > 0) 
                {
                    Columns += string.Format(" AND c.taxptype IN ({0})", m_sSel_Take);
                }

                // Index 1 keeps customers with hidden = 0 and index 2 those with hidden = 1; index
                // 0 shows both.
                if (cmbHideData.SelectedIndex > 0)
                {
                    Columns += string.Format(" AND c.hidden = {0}", cmbHideData.SelectedIndex - 1);
                }
                // Each radio adds one fixed condition; when no radio of a group is checked, that
                // column is not filtered.
                if (rdoVat_Tax.IsChecked == true)
                {
                    Columns += string.Format(" and a.tax_type = 1", string.Empty);
                }
                if (rdoVat_Free.IsChecked == true)
                {
                    Columns += string.Format(" and a.tax_type = 0", string.Empty);
                }
                if (rdoVat_Zero.IsChecked == true)
                {
                    Columns += string.Format(" and a.tax_type = 2", string.Empty);
                }
                if (rdoBill_General.IsChecked == true)
                {
                    Columns += string.Format(" and a.immd_yn = 0", string.Empty);
                }
                if (rdoBill_Random.IsChecked == true)
                {
                    Columns += string.Format(" and a.immd_yn = 1", string.Empty);
                }
                // Card type maps combo index 1, 2 and 3 to card_yn 0, 1 and 2, the same codes the
                // cashtype labels use.
                if (cmbCardType.SelectedIndex > 0)
                {
                    if (cmbCardType.SelectedIndex == 1)
                    {
                        Columns += string.Format(" and a.card_yn = 0 ", string.Empty);
                    }
                    else if (cmbCardType.SelectedIndex == 2)
                    {
                        Columns += string.Format(" and a.card_yn = 1 ", string.Empty);
                    }
                    else if (cmbCardType.SelectedIndex == 3)
                    {
                        Columns += string.Format(" and a.card_yn = 2 ", string.Empty);
                    }
                }
                // Publish type splits on whether etax_srvc_no is empty, the same test publishtype
                // uses.
                if (cmbPublishType.SelectedIndex > 0)
                {
                    if (cmbPublishType.SelectedIndex == 1)
                    {
                        Columns += string.Format(" and a.etax_srvc_no = ''", string.Empty);
                    }
                    else if (cmbPublishType.SelectedIndex == 2)
                    {
                        Columns += string.Format(" and a.etax_srvc_no <> ''", string.Empty);
                    }
                }

                // Index 1 keeps documents that have an account book code, and index 2 those that
                // have none.
                if (cmbAcntType_Take.SelectedIndex == 1)
                {
                    Columns += string.Format(" and a.accountbook_code is not null", string.Empty);
                }
                else if (cmbAcntType_Take.SelectedIndex == 2)
                {
                    Columns += string.Format(" and a.accountbook_code is null", string.Empty);
                }
            }
            else
            {
                // Only the document and office conditions apply here; the date range and all other
                // filters are skipped.
                Columns += string.Format(" AND a.midx = {0}", m_key_code);
                if (cmbOffice.SelectedValue != null)
                {
                    Columns += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                }
            }

            // 전자 국세청 전송      
            if (_etaxinner)
            {
                // Assignment, not append: this search drops every condition built above, including
                // the date range and the midx, and only the shop filter below can still be added.
                Columns = " AND a.etax_inner = 1";
            }

            // 쇼핑몰일 경우
            if (GVar.ConfigDB.AddonShopManage ||
                GVar.ConfigDB.AddonCafe24 ||
                GVar.ConfigDB.AddonGodo5 ||
                GVar.ConfigDB.AddonShopLinker ||
                GVar.ConfigDB.AddonMjOpenMarket)
            {
                // Checked only when a shop add-on flag is set: index 1 keeps documents with
                // shop_yn 0, and index 2 those with shop_yn 1.
                if (cmbInputTypeShop.SelectedIndex == 1)
                {
                    Columns += " AND a.shop_yn = 0";
                }
                else if (cmbInputTypeShop.SelectedIndex == 2)
                {
                    Columns += " AND a.shop_yn = 1";
                }
            }

            if (Columns != string.Empty)
            {
                // Substring(4) cuts the leading ' AND' or ' and' from the first condition, so '
                // AND a.ocode = 1 and ...' becomes ' a.ocode = 1 and ...'.
                sSql = sSql + " WHERE" + Columns.Substring(4);
            }

            // Cross-joining (select @RNUM:=0) resets the counter within the statement, so mkey
            // starts again from 1 on each run and is unique within the result.
            sSql += " ) a, (select @RNUM:=0) AS b ";
            // Mode 6 adds derived table c with per-customer totals under the same filters. Totals
            // are ranked in the direction of cmbOrderIng_p, with ties broken by customer code, and
            // each listing row is joined to its customer's rank.
            if (cmbOrderType_p.SelectedIndex == 6)
            {
                sSql += ",";
                sSql += " ( SELECT CAST(@RNUM:=@RNUM+1 AS SIGNED integer) AS mkey_ccode, d.* ";
                sSql += " FROM ";
                sSql += " ( SELECT a.ccode, SUM(b.sup_amt + b.vat) AS sum_tot_amt ";
                sSql += " FROM sale_tax_m a ";
                sSql += " INNER JOIN sale_tax_d b ON a.midx = b.midx";
                sSql += " INNER JOIN customers c ON a.ccode = c.code";
                if (Columns != string.Empty)
                {
                    // The same condition text works here because the subquery reuses the aliases
                    // a, b and c for the same tables as the inner listing query.
                    sSql = sSql + " WHERE" + Columns.Substring(4);
                }
                sSql += " GROUP BY a.ccode";
                if (cmbOrderIng_p.SelectedIndex == 0)
                {
                    sSql += " ORDER BY SUM(b.sup_amt + b.vat) ASC, a.ccode";
                }
                else
                {
                    sSql += " ORDER BY SUM(b.sup_amt + b.vat) DESC, a.ccode";
                }
                sSql += " ) AS d, ";
                sSql += " (SELECT @RNUM := 0) AS a ) AS c";
                sSql += " WHERE a.code = c.ccode";
            }

            // In mode 6, rows follow the customer rank first; in every mode they then follow
            // code1, write date and document number.
            if (cmbOrderType_p.SelectedIndex == 6)
            {
                sSql += " ORDER BY c.mkey_ccode, a.code1, a.prndate, a.prnsn";
            }
            else 
            {
                sSql += " ORDER BY a.code1, a.prndate, a.prnsn";
            }

            // m_key_code is consumed here, so the next call goes back to a normal filter search; a
            // normal search clears m_SaleMastUpdateNo instead.
            if (m_key_code != -1)
            {
                m_key_code = -1;
            }
            else
            {
                m_SaleMastUpdateNo = -1;
            }

            return sSql;
        }
        #endregion

        /// <summary>
        /// Runs the listing query, replaces m_dtTable and regroups the grid by prnsnview, unless
        /// grouping is hidden or nothing was found.
        /// </summary>
        private void RefreshSheet_Take(bool _etaxinner = false)
        {
            string sSql = GetSqlSelect_Take(_etaxinner);
            // The previous table is disposed before the new one is loaded, and the grid is rebound
            // to the new one straight after.
            if(m_dtTable != null ) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sSql);
            
            // mkey is the per-row counter from the query, so it can serve as the table's unique
            // primary key.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "mkey");
            dataGrid1.ItemsSource = m_dtTable;

            // Grouping is cleared first, so an empty or ungrouped result does not keep the
            // previous grouping.
            dataGrid1.ClearGrouping();
            if (chkHideGroup.IsChecked == false && m_dtTable.Rows.Count > 0)
            {
                dataGrid1.Columns["prnsnview"].GroupIndex = 0;
                // Mode 6 sets no sort order on the label, which already begins with the
                // zero-padded rank; other modes sort the groups by the label in the chosen
                // direction.
                if(cmbOrderType_p.SelectedIndex != 6)
                {
                    if (cmbOrderIng_p.SelectedIndex == 0)
                    {
                        dataGrid1.Columns["prnsnview"].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                    }
                    else
                    {
                        dataGrid1.Columns["prnsnview"].SortOrder = DevExpress.Data.ColumnSortOrder.Descending;
                    }
                }

                dataGrid1.ExpandAllGroups();
            }

            if (m_dtTable.Rows.Count == 0)
            {
				FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
			}
        }

        /// <summary>
        /// Reloads the summary grid from GetSqlSelect_Sum_New, adding an ORDER BY for
        /// cmbOrderType/cmbOrderIng and an optional row limit. It then recalculates card/cash
        /// exclusions, restores issue-target keys and regroups the rows by customer name.
        /// </summary>
        private void RefreshSheet_Sum_New()
        {
            m_bPrnSum = true;

            // 전표멤버상수를 
            int key_code = m_key_code;
            // m_key_code is saved before the SQL is built and written back afterwards when it was
            // not -1, so a pending single-document key is not lost while building the summary
            // query.
            string sSql = GetSqlSelect_Sum_New() ;
            // Each sort mode orders by its key in the chosen direction, with customer code, name
            // and tax_yn as tie-breakers.
            if (cmbOrderType.SelectedIndex == 0)
            {
                if (cmbOrderIng.SelectedIndex == 0)
                {
                    sSql += " ORDER BY a.ccode, a.comp_name, a.tax_yn";
                }
                else
                {
                    sSql += " ORDER BY a.ccode DESC, a.comp_name, a.tax_yn";
                }
            }
            else if (cmbOrderType.SelectedIndex == 1)
            {
                if (cmbOrderIng.SelectedIndex == 0)
                {
                    sSql += " ORDER BY a.comp_name, a.ccode, a.tax_yn";
                }
                else
                {
                    sSql += " ORDER BY a.comp_name DESC, a.ccode, a.tax_yn";
                }
            }
            else if (cmbOrderType.SelectedIndex == 2)
            {
                if (cmbOrderIng.SelectedIndex == 0)
                {
                    sSql += " ORDER BY a.comp_sn, a.ccode, a.comp_name, a.tax_yn";
                }
                else
                {
                    sSql += " ORDER BY a.comp_sn DESC, a.ccode, a.comp_name, a.tax_yn";
                }
            }
            else if (cmbOrderType.SelectedIndex == 3)
            {
                if (cmbOrderIng.SelectedIndex == 0)
                {
                    sSql += " ORDER BY a.code2, a.ccode, a.comp_name, a.tax_yn";
                }
                else
                {
                    sSql += " ORDER BY a.code2 DESC, a.ccode, a.comp_name, a.tax_yn";
                }
            }
            else if (cmbOrderType.SelectedIndex == 4)
            {
                // In mode 4 the ORDER BY goes before the appended ') AS tot', so it sorts inside
                // that derived table, which is cross-joined with a reset of @RNUM.
                if (cmbOrderIng.SelectedIndex == 0)
                {
                    sSql += " ORDER BY mkey_ccode, tot_amt,  a.ccode, a.comp_name, a.tax_yn";
                }
                else
                {
                    sSql += " ORDER BY mkey_ccode, tot_amt DESC, a.ccode, a.comp_name, a.tax_yn";
                }
                sSql += " ) AS tot, ";
                sSql += " ( SELECT @RNUM := 0 ) AS tot2 ";
            }
            if (searchLimitBox.IsChecked)
            {
                // The limit is added after the ORDER BY, so it keeps the first rows in the chosen
                // order.
                sSql = GVar.Db.MakeSqlLimit(sSql, searchLimitBox.GetIntValue());
            }
            if (key_code != -1)
            {
                m_key_code = key_code;
            }

            // 검색전 임시 데이타 테이블 백업
            int iNoSelectSaleMastUpdateNo = -1;
            // Copies the current issue-target rows before m_dtTable_Select is replaced; the copy
            // and the out value are both passed to SetIssueTargetKeys after the reload.
            DataTable dtBackUp = GetIssueTargetDetails(out iNoSelectSaleMastUpdateNo);


            // 검색후 화면 표시
            if (m_dtTable_Select != null) m_dtTable_Select.Dispose();
            m_dtTable_Select = GVar.Db.GetDataTable(sSql);
            // 카드 | 현금 계산서 처리분 제외  양식인 경우  개별행 합계금액 재계산  
            if (chkCardAmtExcept.IsChecked == true || chkCashAmtExcept.IsChecked == true)
            {
                // Runs before the keys are restored and before the primary key is set, recomputing
                // row totals without the card or cash invoiced amounts chosen by the two
                // checkboxes.
                CalcCardOrCashExeptSum(m_dtTable_Select, chkCardAmtExcept.IsChecked == true, chkCashAmtExcept.IsChecked == true);             
            }
            // 세금계산서 키값 복구
            SetIssueTargetKeys(0, dtBackUp, iNoSelectSaleMastUpdateNo);
                                    
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Select, "mkey");

            SetCompNameNoCom();

            dataGrid1_Select.ItemsSource = m_dtTable_Select;
            if (chkHideGroup.IsChecked == false && m_dtTable_Select.Rows.Count > 0)
            {
                comp_name_real_select.Name = "거래처명";
                dataGrid1_Select.Columns["comp_name_real"].GroupIndex = 0;
                // Mode 4 sets no sort order, so the ranked order from the query is kept; other
                // modes sort the customer groups by name.
                if(cmbOrderType.SelectedIndex != 4)
                {
                    if (cmbOrderIng.SelectedIndex == 0)
                    {
                        dataGrid1_Select.Columns["comp_name_real"].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                    }
                    else
                    {
                        dataGrid1_Select.Columns["comp_name_real"].SortOrder = DevExpress.Data.ColumnSortOrder.Descending;
                    }
                }
                dataGrid1_Select.ExpandAllGroups();
            }

            if (m_dtTable_Select.Rows.Count == 0)
            {
			    FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }

            SelectSumView();
        }
    }
}
