/*
 * Builds the two inventory summary sheets and handles the window's close and search actions.
 * RefreshSheet_12 takes the base query from GetSqlSelect12, and RefreshSheet_13 writes its own
 * query grouped by ledger. Both add the same product and category filters, load the result into a
 * DataTable field (m_dtTable12 or m_dtTable), append a totals row and bind it to their grid. The
 * wait dialog is optional, and the "no rows" message is shown only when that dialog exists. A
 * search-box query raises a click on the query button.
 */
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using J3Main.Modules;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

namespace J3Main.ZALRORIA
{
    /// <summary>
    /// 재고현황-제고종합현황 관리 클래스 입니다.
    /// </summary>
    public partial class JegoTypeReportUC : MdiChildCommon
    {
        #region 조회조건 - void RefreshSheet_12(bool isShowProgress = true)
        /// <summary>
        /// 조회조건에 따른 제고종합현황 생성 및 검색 입니다.
        /// </summary>
        /// <param name="isShowProgress">화면에 진행 창 보일것인지 여부</param>
        private void RefreshSheet_12(bool isShowProgress = true)
        {
            WaitDialog waitDialog = null;
            if (isShowProgress)
            {
                // The dialog is created only when progress is requested, so every later Close and
                // zero-row message is guarded by a null check.
                waitDialog = new WaitDialog(this.Owner, Properties.Resources.Str04546);
            }

            // The grid is unbound first, so it stays empty if the refresh returns early because no
            // rows came back.
            this.dataGrid12.ItemsSource = null;

            // 제품별 검색 sql문 분리
            string sql = "";

            // 제품별 검색
            sql = GetSqlSelect12("");

            // 단일선택, 해당 제품
            if ((fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null))
            {
                // A code of "0" or below fails this test and falls through to the product-name
                // LIKE filter. The product text is passed through EscapeSqlText before it is
                // quoted.
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) 
                {
                    sql += " AND p.code = " + fbProduct.Code;
                }
                else if (fbProduct.Text != string.Empty)
                {
                    sql += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                }
            }
            // 다중선택, 해당 제품들
            else
            {
                                 
                // ResultMutiCode is written straight after "p.code", so the value must carry its
                // own comparison operator as well as the codes.
                sql += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
            }

            // 1차 제품분류로 검색
            if (cmbProductGroup1.SelectedItems.Count > 0)
            {
                 // GetComboBoxEditString with false must likewise return the operator and value
                 // list that follows the column name.
                 sql += string.Format(" AND p.prod_cate_code2 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1, false));
            }

            // 2차 제품분류로 검색
            if (cmbProductGroup2.SelectedItems.Count > 0) 
            {
                 sql += string.Format(" AND p.prod_cate_code3 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2, false));
            }

            // 과재고 여부
            if (chkOverpriceExp.IsChecked == true)
            {
                // HAVING filters on the overPrice alias, so only rows whose surplus or shortage
                // amount is nonzero are kept.
                sql += " HAVING overPrice <> 0";
            }

            // 정렬
            sql += " ORDER BY wonjang, overPrice";


            // 데이터테이블 초기화
            if (m_dtTable12 != null)
            {
                // The previous result table is disposed before it is replaced by the new query
                // result.
                m_dtTable12.Dispose();
            }


            m_dtTable12 = GVar.Db.GetDataTable(sql, true, false);


            if (m_dtTable12.Rows.Count == 0)
            {
                if (waitDialog != null)
                {
                    waitDialog.Close();
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                }

                return;
            }



            // Ranking runs only when the checkbox is on and the quantity parses to a positive
            // number. The row count is checked again afterwards, so an empty ranking result also
            // ends the refresh without adding a totals row.
            if (chkRankYn.IsChecked == true && txtRankQty.Text != "" && GMod.ConvertToInt(txtRankQty.Text) > 0 )
            {
                this.ViewRankTable();

                if (m_dtTable12.Rows.Count == 0)
                {
                    if (waitDialog != null)
                    {
                        waitDialog.Close();
                        FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                    }

                    return;
                }
            }

            // The sums are computed before the totals row is added, so they never count that row.
            double jangbuQty = Convert.ToDouble(m_dtTable12.Compute("SUM(jangbuQty)", ""));
            double jangbuPrice = Convert.ToDouble(m_dtTable12.Compute("SUM(jangbuPrice)", ""));
            double realQty = Convert.ToDouble(m_dtTable12.Compute("SUM(realQty)", ""));
            double realPrice = Convert.ToDouble(m_dtTable12.Compute("SUM(realPrice)", ""));
            double overQty = Convert.ToDouble(m_dtTable12.Compute("SUM(overQty)", ""));
            double overPrice = Convert.ToDouble(m_dtTable12.Compute("SUM(overPrice)", ""));


            DataRow rowTotal = m_dtTable12.NewRow();
            // Code -1 marks the totals row. The primary key is set on "code" after this row is
            // added, so -1 must not match a real product code.
            rowTotal["code"] = -1;
            rowTotal["pname"] = "합 계";
            rowTotal["jangbuQty"] = jangbuQty;
            rowTotal["jangbuPrice"] = jangbuPrice;
            rowTotal["realQty"] = realQty;
            rowTotal["realPrice"] = realPrice;
            rowTotal["overQty"] = overQty;
            rowTotal["overPrice"] = overPrice;
            m_dtTable12.Rows.Add(rowTotal);


            // The key is created only after the totals row exists, so that row is part of the
            // keyed table.
            GVar.Db.CreateTablePrimaryKey(m_dtTable12, new string[] { "code" });

            this.dataGrid12.ItemsSource = this.m_dtTable12; // 데이터 그리드 연결


            if (waitDialog != null)
            {
                waitDialog.Close();
            }
        }

        #endregion

        #region 조회조건 - void RefreshSheet_13(bool isShowProgress = true)
        /// <summary>
        /// 조회조건에 따른 재고현황 검색 입니다.
        /// </summary>
        /// <param name="isShowProgress">화면에 진행 창 보일것인지 여부</param>
        private void RefreshSheet_13(bool isShowProgress = true)
        {
            WaitDialog waitDialog = null;
            if (isShowProgress)
            {
                waitDialog = new WaitDialog(this.Owner, Properties.Resources.Str04546);
            }

            this.dataGrid13.ItemsSource = null;

            string sql = "";

            // 기본 SQL
            sql = "SELECT";     

            // 원장코드
            sql +=" CONCAT(LEFT(pc2.name, 3), LEFT(pc3.name, 3)) AS wonjang, ";

            // 원장
            sql += " SUBSTRING(pc3.name, 5) AS wonjangName, ";
            
            // 장부수량            
            sql += " SUM(IFNULL(p.user_define6, 0)) AS jangbuQty, ";

            // 장부금액            
            sql += " SUM(IFNULL(p.user_define6, 0) * pd.saleprice) AS jangbuPrice,";

            // 실재수량
            sql += " SUM(IFNULL(sc.qty, 0)) AS realQty, ";

            // 실제금액
            sql += " SUM(IFNULL(sc.qty, 0) * pd.saleprice) AS realPrice, ";

            // 과족수량
            sql += " SUM(IFNULL(sc.qty, 0) - IFNULL(p.user_define6, 0)) AS overQty, ";

            // 과족금액
            sql += " SUM((IFNULL(sc.qty, 0) - IFNULL(p.user_define6, 0)) * pd.saleprice) AS overPrice,";

            // Both category codes are selected and grouped on, so two categories with the same
            // name prefixes still produce separate rows.
            sql += " p.prod_cate_code2, p.prod_cate_code3";

            // 테이블 선택
            sql += " FROM product_m AS p";

            // 단가 테이블
            sql += " INNER JOIN product_d AS pd ON p.code = pd.pcode";


            // 제품별 재고수량
            sql += " LEFT JOIN (";
            // Stock is summed per product inside the subquery, so several stock_current rows for
            // one product collapse to one before the join. The LEFT JOIN keeps products with no
            // stock, and IFNULL counts them as 0.
            sql += " SELECT pcode, SUM(qty) AS qty";
            sql += " FROM stock_current";
            sql += " GROUP BY pcode";
            sql += " ) AS sc ON pd.pcode = sc.pcode";


            // 1차 제품 분류
            sql += " INNER JOIN product_category2 AS pc2 ON p.prod_cate_code2 = pc2.code";

            // 2차 제품 분류
            sql += " INNER JOIN product_category3 AS pc3 ON p.prod_cate_code3 = pc3.code";

            // Product code 1 is excluded from every summary. This clause also gives the following
            // " AND" filters a WHERE to attach to.
            sql += " WHERE p.code <> 1";

            // 단일선택, 해당 제품
            if ((fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null))
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) 
                {
                    sql += " AND p.code = " + fbProduct.Code;
                }
                else if (fbProduct.Text != string.Empty)
                {
                    sql += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                }
            }
            // 다중선택, 해당 제품들
            else
            {
                                 
                sql += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
            }
            
            // 1차 제품분류로 검색
            if (cmbProductGroup1.SelectedItems.Count > 0)
            {
                 sql += string.Format(" AND p.prod_cate_code2 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1, false));
            }

            // 2차 제품분류로 검색
            if (cmbProductGroup2.SelectedItems.Count > 0) 
            {
                 sql += string.Format(" AND p.prod_cate_code3 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2, false));
            }

            // 그룹화, 표준화
            sql += " GROUP BY ";
            // The GROUP BY repeats the selected expressions so that each ledger and category pair
            // yields one row.
            sql += " CONCAT(LEFT(pc2.name, 3), LEFT(pc3.name, 3)), ";
            sql += " SUBSTRING(pc3.name, 5), ";
            sql += " p.prod_cate_code2, ";
            sql += " p.prod_cate_code3";


            // 데이터 테이블 초기화
            m_dtTable = GVar.Db.GetDataTable(sql, true, false);
            if (m_dtTable.Rows.Count == 0)
            {
                if (waitDialog != null)
                {
                    waitDialog.Close();
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                }

                return;
            }


            // 합계                
            double jangbuQty = 0;                   // 장부 수량
            double jangbuPrice = 0;                 // 장부 금액
            double realQty = 0;                     // 실재고 수량
            double realPrice = 0;                   // 실재고 금액
            double overQty = 0;                     // 과족수량
            double overPrice = 0;                   // 과족금액


            // The totals row is created here but is not added until after the loop, so the loop
            // sums only the query rows.
            DataRow row = m_dtTable.NewRow();              // 합계 해당 데이터 테이블에 새로운 행 생성

            foreach (DataRow r in m_dtTable.Rows)   // 현재 데이터 테이블의 행 별 결과 값 
            {
                // Each value goes through ToString and double.Parse, so the query's numeric
                // columns are summed as doubles.
                jangbuQty += double.Parse(r["jangbuQty"].ToString());               // 장부 수량
                jangbuPrice += double.Parse(r["jangbuPrice"].ToString());           // 장부 금액
                realQty += double.Parse(r["realQty"].ToString());                   // 실재고 수량
                realPrice += double.Parse(r["realPrice"].ToString());               // 실재고 금액
                overQty += double.Parse(r["overQty"].ToString());                   // 과족수량
                overPrice += double.Parse(r["overPrice"].ToString());               // 과족금액
 
            }


            // This totals row sets no category codes, and no primary key is built for this table,
            // unlike sheet 12.
            row["wonjangName"] = "합 계";             // 원장 글자
            row["jangbuQty"] = jangbuQty;             // 장부 수량
            row["jangbuPrice"] = jangbuPrice;         // 장부 금액
            row["realQty"] = realQty;                 // 실재고 수량
            row["realPrice"] = realPrice;             // 실재고 금액
            row["overQty"] = overQty;                 // 과족수량
            row["overPrice"] = overPrice;             // 과족금액



            m_dtTable.Rows.Add(row);                       // 합계 행을 해당 데이터 테이블에 추가


            this.dataGrid13.ItemsSource = this.m_dtTable;  // 해당 결과를 데이터 그리드에 연결


            if (waitDialog != null)
            {
                waitDialog.Close();
            }
        }

        #endregion

        #region 창 관련

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Clicking the close button closes this MDI child window.
            Close();
        }

        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // The search box triggers the same path as pressing the query button.
            ControlsUtil.PerformClick(btnQuery);
        }

        #endregion
    }
}
