/*
 * Handles the receiving-edit buttons and several filter controls of the daily order report grid.
 * Each of the three buttons checks permission and validates the grid selection by its
 * warehousinng_allalor status and foreign_allalor flags. It then collects the chosen rows into a
 * clone of m_dtTable and opens AllalorOrderReceivingCheckWindow as a modal dialog. On a true
 * result it passes a copy of the window's m_dtTable to ReceivingAfter, which re-reads each row by
 * midx and seq and hands it with m_dtTable to GVar.Db.DataRowOverwrite. The two edit buttons also
 * require one midx and receipt number and reload that whole receipt through sAllalor_Sql. The
 * filter handlers persist choices through m_cfgForm and re-query through RefreshSheet or btnQuery
 * as each one needs.
 */
using System;
using System.Data;
using System.Windows;
using System.Linq;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.UserControls;
using static J3Main.Modules.FillComboBoxUtil;
using J3Main.Modules;
using DevExpress.Xpf.Printing;
using MjWpfControls;
using MjLib;

namespace J3Main
{
    public partial class OrderDailyReportUC : MdiChildCommon
    {
        #region ======== 모오또메뉴 ========
        private void btnReceivingReturn_Allalor_Click(object sender, RoutedEventArgs e)
        {
            // Permission is checked before any validation, so a user without VIEW_OR_USE on the
            // window gets no selection messages at all.
            if (GVar.Auth.CheckAuth("AllalorOrderReceivingCheckWindow",
                 AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                return;
            }

            // boo receives the foreign flag from the validator and is passed on as the window's
            // second constructor argument.
            bool boo = false;
            string warehousinng_allalor_num = string.Empty;
            DataTable dt = null;
            string sqlStmt = string.Empty;

            // Edit 시 입고처리 유효성 체크
            if (ReceivingReturn_Allalor_Valid(out boo) == false)
            {
                return;
            }

            // Clone copies only the schema of m_dtTable, so ImportRow below can add selected rows
            // without touching the grid's own table.
            dt = m_dtTable.Clone();

            foreach (DataRowView selRow in dataGrid1_Allalor.SelectedItems)
            {
                // Only rows with nonzero midx and status 1 are kept; rows with other statuses can
                // still be in the selection if the validator let them through, and they are
                // dropped here.
                if (
                        (GMod.ConvertToInt(selRow.Row["midx"]) != 0) &&
                        (GMod.ConvertToInt(selRow.Row["warehousinng_allalor"]) == 1) //1([입고처리계]) 일 때
                    )
                {
                    dt.ImportRow(selRow.Row);
                }
            }

            if (dt.Rows.Count == 0)
            {
                return;
            }

            var cnt = 0;

            // 입고전표가 2개이상이면 중지
            var kk = dt.AsEnumerable()
            .GroupBy(row => new
            {
                midx = row.Field<int>("midx"),
                warehousinng_allalor_num = row.Field<string>("warehousinng_allalor_num"),
            })
            .Select(grp => new
            {
                midx = grp.Key.midx,
                warehousinng_allalor_num = grp.Key.warehousinng_allalor_num,
                Count = grp.Count()
            });

            // kk is a deferred LINQ query, so this loop and the next one each re-run the grouping
            // over dt.
            foreach (var oo in kk)
            {
                cnt = cnt + 1;
            }

            // Example: rows (midx 5, "A"), (midx 5, "A") and (midx 7, "A") make two groups, cnt
            // becomes 2, and the edit stops.
            if (cnt > 1)
            {
                MessageBox.Show("[입고준비수정]은 하나의 전표씩만 가능합니다.", "확인");
                return;
            }

            foreach (var oo in kk)
            {
                warehousinng_allalor_num = oo.warehousinng_allalor_num;
                break;
            }

            // A receipt number read as null from DBNull is not equal to "" and passes this test.
            // The query below then uses an empty literal for it.
            if (warehousinng_allalor_num == "")
            {
                MessageBox.Show("[입고번호]가 선택되지 않았습니다.", "확인");
                return;
            }

            dt = null;
            // The whole receipt is reloaded, not just the selected rows, with quotes in the number
            // doubled so it stays one SQL string literal. Only status-1 rows are fetched, ordered
            // by midx then seq.
            sqlStmt = string.Format("{0} WHERE d.warehousinng_allalor_num = '{1}' AND d.warehousinng_allalor = 1 order by d.midx, d.seq", this.sAllalor_Sql, (warehousinng_allalor_num ?? string.Empty).Replace("'", "''"));
            dt = GVar.Db.GetDataTable(sqlStmt, true, false);

            // A null table and an empty table get the same message; both end the click without
            // opening the window.
            if (dt == null)
            {
                MessageBox.Show("선택된 임시저장내역을 불려오지 못하였습니다.", "확인");
                return;
            }

            if (dt.Rows.Count == 0)
            {
                MessageBox.Show("선택된 임시저장내역을 불려오지 못하였습니다.", "확인");
                return;
            }

            // The window is given the _allalor amount columns in place of the base amounts, and
            // tot_amt_f is filled from tot_amt_allalor as well.
            foreach (DataRow item in dt.Rows)
            {
                item["sup_amt"] = item["sup_amt_allalor"];
                item["vat"] = item["vat_allalor"];
                item["tot_amt"] = item["tot_amt_allalor"];
                item["tot_amt_f"] = item["tot_amt_allalor"];
            }
            // AcceptChanges marks the copied amounts as unchanged, so the window receives rows
            // with no pending modifications.
            dt.AcceptChanges();

            // 전표 수정 화면
            AllalorOrderReceivingCheckWindow orderReceiving = new AllalorOrderReceivingCheckWindow(dt, boo, false, false);
            orderReceiving.Owner = this.Owner;
            bool? result = orderReceiving.ShowDialog();
            // Only an explicit true dialog result updates the grid; a null or false result leaves
            // it as it was.
            if (result != null && (bool)result != false)
            {
                // Copy detaches the result from the window's table before the grid is refreshed
                // from it.
                DataTable p_dt = orderReceiving.m_dtTable.Copy();

                // 그리드 갱신
                ReceivingAfter(p_dt);
            }
        }

        /// <summary>
        /// 입고준비수정 유효성 체크
        /// </summary>
        /// <returns>true:성공, false:실패</returns>
        private bool ReceivingReturn_Allalor_Valid(out bool _bCheckForeignYn)
        {
            // The three flags record which kinds of rows the selection contains; the checks after
            // the loop reject mixtures of them.
            bool bIsNormal = false;
            bool bIsWarehousinng = false;
            bool bIsOrIsExist = false;

            _bCheckForeignYn = false;

            // With no query loaded, or an empty result, there is nothing to select, so the user is
            // asked to search first.
            if (m_dtTable == null)
            {
                MessageBox.Show("[입고준비수정] 대상 자료를 조회하여 주십시오.", "확인");
                return false;
            }
            else if (m_dtTable.Rows.Count == 0)
            {
                MessageBox.Show("[입고준비수정] 대상 자료를 조회하여 주십시오.", "확인");
                return false;
            }

            if (dataGrid1_Allalor.SelectedItems.Count == 0)
            {
                MessageBox.Show("[입고준비수정] 대상 자료를 선택하여 주십시오.", "확인");
                return false;
            }

            // Rows with midx 0 are skipped entirely and set no flag.
            foreach (DataRowView selRow in dataGrid1_Allalor.SelectedItems)
            {
                if (GMod.ConvertToInt(selRow.Row["midx"]) != 0)
                {
                    // foreign_allalor values other than 0 and 1 set neither flag, so such rows do
                    // not block a mix with either kind.
                    if (GMod.ConvertToInt(selRow.Row["foreign_allalor"]) == 0)
                        bIsOrIsExist = true;
                    else if (GMod.ConvertToInt(selRow.Row["foreign_allalor"]) == 1)
                        _bCheckForeignYn = true;

                    // Status 0 and status 2 both count as normal, so only status 1 rows make the
                    // selection valid here.
                    if (GMod.ConvertToInt(selRow.Row["warehousinng_allalor"]) == 0)
                        bIsNormal = true;
                    else if (GMod.ConvertToInt(selRow.Row["warehousinng_allalor"]) == 1)//1 (입고처리계)
                        bIsWarehousinng = true;
                    else if (GMod.ConvertToInt(selRow.Row["warehousinng_allalor"]) == 2)//2([작업완료]) 
                        bIsNormal = true;
                }
            }

            // Example: one selected row with foreign_allalor 0 and another with 1 sets both flags
            // and is rejected.
            if (bIsOrIsExist == true && _bCheckForeignYn == true)
            {
                MessageBox.Show("[국내/해외]거래처 동시 처리는 불가합니다.", "확인");
                return false;
            }

            // A selection mixing status 1 with status 0 or 2 is rejected rather than filtered.
            if (bIsNormal == true && bIsWarehousinng == true)
            {
                MessageBox.Show("[입고준비]상태인 자료만 처리 가능합니다.", "확인");
                return false;
            }

            // This also catches a selection made only of midx-0 rows, since none of them set
            // bIsWarehousinng.
            if (bIsWarehousinng == false)
            {
                MessageBox.Show("[입고준비]상태인 자료가 선택되지 않았습니다.", "확인");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 입고일괄완료 Edit 후 그리드 갱신
        /// </summary>
        /// <param name="_dtTable">갱신된 자료</param> 
        private void ReceivingAfter(DataTable _dtTable)
        {
            string sqlStmt = string.Empty;

            // Each returned row is fetched again by its midx and seq; rows whose query returns
            // null or no rows are skipped without a message.
            foreach (DataRow rows in _dtTable.Rows)
            {
                sqlStmt = string.Format("{0} WHERE d.midx = {1} AND d.seq = {2}", this.sAllalor_Sql, rows["midx"].ToString(), rows["seq"].ToString());
                DataTable dt = GVar.Db.GetDataTable(sqlStmt, true, false);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // keepqty and key_hidden are added to the fetched table before it is passed
                    // on. The table from sAllalor_Sql does not get them from the query itself, and
                    // the fetched row then carries both columns as m_dtTable does.
                    DataColumn keepqty = new DataColumn("keepqty", typeof(double));
                    dt.Columns.Add(keepqty);

                    DataColumn key_hidden = new DataColumn("key_hidden", typeof(string));
                    dt.Columns.Add(key_hidden);

                    // Only the first fetched row is used, since midx plus seq is queried as a
                    // single row.
                    GVar.Db.DataRowOverwrite(dt.Rows[0], m_dtTable);
                }
            }
        }

        #endregion

        #region ======== 일자별주문현황_입고여부 ========
        private void cmbOutStayType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when no earlier item was selected, as happens when the combo
            // is first filled. That first selection is therefore not saved and does not trigger a
            // refresh.
            if (e.RemovedItems.Count == 0) { return; }

            // The index, not the value, is stored, so reordering the combo items changes what a
            // saved setting selects.
            m_cfgForm.SetValue("일자별주문현황_입고여부", cmbOutStayType.SelectedIndex.ToString());
            RefreshSheet(false);
        }
        #endregion

        #region ======== 모오또메뉴 ========
        private void btnReceivingChange_Allalor_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.CheckAuth("AllalorOrderReceivingCheckWindow",
                 AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                return;
            }

            bool boo = false;
            string warehousinng_allalor_num = string.Empty;
            DataTable dt = null;
            string sqlStmt = string.Empty;

            // Edit 시 입고처리 유효성 체크
            if (ReceivingChange_Allalor_Valid(out boo) == false)
            {
                return;
            }

            // Same flow as the receipt-ready edit, except rows must have status 2 and the window
            // is opened with its last flag set.
            dt = m_dtTable.Clone();

            foreach (DataRowView selRow in dataGrid1_Allalor.SelectedItems)
            {
                // Only status 2 rows with nonzero midx are copied into the edit table.
                if (
                        (GMod.ConvertToInt(selRow.Row["midx"]) != 0) &&
                        (GMod.ConvertToInt(selRow.Row["warehousinng_allalor"]) == 2) //2([작업완료]) 일 때
                    )
                {
                    dt.ImportRow(selRow.Row);
                }
            }

            if (dt.Rows.Count == 0)
            {
                return;
            }

            var cnt = 0;

            // 입고전표가 2개이상이면 중지
            var kk = dt.AsEnumerable()
            .GroupBy(row => new
            {
                midx = row.Field<int>("midx"),
                warehousinng_allalor_num = row.Field<string>("warehousinng_allalor_num"),
            })
            .Select(grp => new
            {
                midx = grp.Key.midx,
                warehousinng_allalor_num = grp.Key.warehousinng_allalor_num,
                Count = grp.Count()
            });

            foreach (var oo in kk)
            {
                cnt = cnt + 1;
            }

            // The one-receipt rule is the same as in the receipt-ready edit: more than one (midx,
            // number) group stops here.
            if (cnt > 1)
            {
                MessageBox.Show("[입고완료수정]은 하나의 [입고번호]씩만 가능합니다.", "확인");
                return;
            }

            foreach (var oo in kk)
            {
                warehousinng_allalor_num = oo.warehousinng_allalor_num;
                break;
            }

            if (warehousinng_allalor_num == "")
            {
                MessageBox.Show("[입고번호]가 선택되지 않았습니다.", "확인");
                return;
            }

            dt = null;

            // Only status 2 rows of the chosen receipt are reloaded, with quotes in the number
            // doubled.
            sqlStmt = string.Format("{0} WHERE d.warehousinng_allalor_num = '{1}' AND d.warehousinng_allalor = 2 order by d.midx, d.seq", this.sAllalor_Sql, (warehousinng_allalor_num ?? string.Empty).Replace("'", "''"));
            dt = GVar.Db.GetDataTable(sqlStmt, true, false);

            if (dt == null)
            {
                MessageBox.Show("선택된 입고완료내역을 불려오지 못하였습니다.", "확인");
                return;
            }

            if (dt.Rows.Count == 0)
            {
                MessageBox.Show("선택된 입고완료내역을 불려오지 못하였습니다.", "확인");
                return;
            }

            // As in the receipt-ready edit, the _allalor amounts replace the base amounts before
            // the window opens.
            foreach (DataRow item in dt.Rows)
            {
                item["sup_amt"] = item["sup_amt_allalor"];
                item["vat"] = item["vat_allalor"];
                item["tot_amt"] = item["tot_amt_allalor"];
                item["tot_amt_f"] = item["tot_amt_allalor"];
            }
            dt.AcceptChanges();

            // 전표 수정 화면
            AllalorOrderReceivingCheckWindow orderReceiving = new AllalorOrderReceivingCheckWindow(dt, boo, false, true);
            orderReceiving.Owner = this.Owner;
            bool? result = orderReceiving.ShowDialog();
            if (result != null && (bool)result != false)
            {
                DataTable p_dt = orderReceiving.m_dtTable.Copy();

                // 그리드 갱신
                ReceivingAfter(p_dt);
            }
        }

        /// <summary>
        /// 입고일괄 Edit 시 유효성 체크
        /// </summary>
        /// <returns>true:성공, false:실패</returns>
        private bool ReceivingChange_Allalor_Valid(out bool _bCheckForeignYn)
        {
            // Same structure as ReceivingReturn_Allalor_Valid, with the roles of status 1 and 2
            // swapped.
            bool bIsNormal = false;
            bool bIsWarehousinng = false;
            bool bIsOrIsExist = false;

            _bCheckForeignYn = false;

            if (m_dtTable == null)
            {
                MessageBox.Show("[입고완료수정] 대상 자료를 조회하여 주십시오.", "확인");
                return false;
            }
            else if (m_dtTable.Rows.Count == 0)
            {
                MessageBox.Show("[입고완료수정] 대상 자료를 조회하여 주십시오.", "확인");
                return false;
            }

            if (dataGrid1_Allalor.SelectedItems.Count == 0)
            {
                MessageBox.Show("[입고완료수정] 대상 자료를 선택하여 주십시오.", "확인");
                return false;
            }

            // Here status 0 and 1 are normal and status 2 is the target, so only status 2 rows
            // pass.
            foreach (DataRowView selRow in dataGrid1_Allalor.SelectedItems)
            {
                if (GMod.ConvertToInt(selRow.Row["midx"]) != 0)
                {
                    if (GMod.ConvertToInt(selRow.Row["foreign_allalor"]) == 0)
                        bIsOrIsExist = true;
                    else if (GMod.ConvertToInt(selRow.Row["foreign_allalor"]) == 1)
                        _bCheckForeignYn = true;

                    if (GMod.ConvertToInt(selRow.Row["warehousinng_allalor"]) == 0)
                        bIsNormal = true;
                    else if (GMod.ConvertToInt(selRow.Row["warehousinng_allalor"]) == 1)
                        bIsNormal = true;
                    else if (GMod.ConvertToInt(selRow.Row["warehousinng_allalor"]) == 2)
                        bIsWarehousinng = true;
                }
            }

            // Domestic and foreign rows cannot be processed together; values other than 0 and 1
            // set neither flag.
            if (bIsOrIsExist == true && _bCheckForeignYn == true)
            {
                MessageBox.Show("[국내/해외]거래처 동시 처리는 불가합니다.", "확인");
                return false;
            }

            if (bIsNormal == true && bIsWarehousinng == true)
            {
                MessageBox.Show("[입고완료]상태인 자료만 선택 하여 주십시오.", "확인");
                return false;
            }

            if (bIsWarehousinng == false)
            {
                MessageBox.Show("[입고완료]상태인 자료가 선택되지 않았습니다.", "확인");
                return false;
            }

            return true;
        }
        #endregion

        #region ======== 쇼핑몰자료검색입력구분 ========
        private void cmbInputTypeShop_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The setting is saved without a refresh, so the new choice only applies to the next
            // query.
            if (e.RemovedItems.Count == 0) { return; }

            m_cfgForm.SetValue("쇼핑몰자료검색입력구분_일자별", cmbInputTypeShop.SelectedIndex.ToString());
        }
        #endregion

        #region ======== 일자별주문현황_자료구분 ========
        /// <summary>
        /// 일자별주문현황_자료구분
        /// </summary>
        private void cmbReturnAllalor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Like the stock-status combo, the first fill is ignored and any later change saves
            // the index and re-runs RefreshSheet.
            if (e.RemovedItems.Count == 0) { return; }

            m_cfgForm.SetValue("일자별주문현황_자료구분", cmbReturnAllalor.SelectedIndex.ToString());
            RefreshSheet(false);
        }
        #endregion

        #region ======== 모오또메뉴 ========
        private void btnQtyCheck_Allalor_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.CheckAuth("AllalorOrderReceivingCheckWindow",
                 AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                return;
            }

            bool boo = false;
            DataTable _dt = null;

            // Edit 시 입고처리 유효성 체크
            if (Receiving_Allalor_Valid(out boo) == false)
            {
                // Receiving_Allalor_Valid sets boo, which is passed as the window's foreign flag.
                return;
            }

            // Unlike the two edit buttons, every selected row with nonzero midx is taken, with no
            // status or receipt-number filter; the eligibility rules come from
            // Receiving_Allalor_Valid.
            _dt = m_dtTable.Clone();

            foreach (DataRowView selRow in dataGrid1_Allalor.SelectedItems)
            {
                if (GMod.ConvertToInt(selRow.Row["midx"]) != 0)
                {
                    _dt.ImportRow(selRow.Row);
                }
            }

            if (_dt.Rows.Count == 0)
            {
                return;
            }

            var dv = _dt.DefaultView;
            // Sorting by midx then seq puts the rows in the same order that the edit buttons get
            // from their ORDER BY clause.
            dv.Sort = "midx, seq";
            _dt = dv.ToTable();

            // 입고처리 수정 화면
            AllalorOrderReceivingCheckWindow orderReceiving = new AllalorOrderReceivingCheckWindow(_dt, boo, true, false);
            orderReceiving.Owner = this.Owner;
            bool? result = orderReceiving.ShowDialog();
            if (result != null && (bool)result != false)
            {
                DataTable p_dt = orderReceiving.m_dtTable.Copy();

                // 그리드 갱신
                ReceivingAfter(p_dt);
            }
        }
        #endregion

        #region ======== 일자별주문현황_완납처리일자표기 ========
        private void chkDealdateAllalor_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable, so ToString stores "True", "False", or an empty string for
            // the indeterminate state.
            m_cfgForm.SetValue("일자별주문현황_완납처리일자표기", chkDealdateAllalor.IsChecked.ToString());

            RefreshSheet(false);
        }
        #endregion

        #region ======== for ZalveTia ========
        // for ZalveTia
        private void cmbCpProgress_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first fill of the combo is skipped here, as in the other selection handlers.
            if (e.RemovedItems.Count == 0) { return; }

            // !!주의!!
            // * 콤보박스 바인딩시 진행 코드 중 "미지정" 항목을 "" 값으로 저장하여 SelectedIndex 조회시 코드 값을 조회하면 공백값을 리턴함!
            // * SelectedIndex와  m_cfgForm.GetValue()의 값 비교로 ZalveTia_FillComboBoxData()에서 미리 공백값 DataRow 삭제!!!

            if (GVar.ConfigDB.AddonCp2201Yn == false)
            {
                return;
            }

            // The null test is on cmbCpProgress, the same combo whose value is saved.
            if (this.cmbCpProgress.SelectedValue != null)
            {
                m_cfgForm.SetValue("일자별주문현황_진행", this.cmbCpProgress.SelectedValue.ToString());
            }
            else
            {
                // With no selected value the stored setting is written back unchanged, defaulting
                // to "-1" when nothing was stored. The method then returns without refreshing.
                m_cfgForm.SetValue("일자별주문현황_진행", m_cfgForm.GetValue("일자별주문현황_진행", "-1"));

                return;
            }
        }

        // for ZalveTia
        private static FillComboBoxData GetFillComboBoxData_Progress()
        {
            // The options come from a SQL union of constant rows over DUAL, not from a table.
            var fcbData = new FillComboBoxData();

            var sql = " SELECT a.code, a.name FROM";
            sql += " (";
            sql += " SELECT 1 AS midx, '○' AS code, '○' AS name FROM DUAL";
            sql += " UNION ALL";
            sql += " SELECT 2 AS midx, '◎' AS code, '◎' AS name FROM DUAL";
            sql += " UNION ALL";
            sql += " SELECT 3 AS midx, '▣' AS code, '▣' AS name FROM DUAL";
            sql += " UNION ALL";
            sql += " SELECT 4 AS midx, '●' AS code, '●' AS name FROM DUAL";
            sql += " UNION ALL";
            sql += " SELECT 5 AS midx, '◎●' AS code, '◎●' AS name FROM DUAL";
            sql += " UNION ALL";
            sql += " SELECT 6 AS midx, '▣●' AS code, '▣●' AS name FROM DUAL";
            sql += " UNION ALL";
            sql += " SELECT 7 AS midx, '◎◑' AS code, '◎◑' AS name FROM DUAL";
            sql += " UNION ALL";
            // The "미지정" row keeps its own text as code here; the earlier note about an empty code
            // refers to binding done in ZalveTia_FillComboBoxData.
            sql += " SELECT 8 AS midx, '미지정' AS code, '미지정' AS name FROM DUAL) AS a";

            // midx is used only for ordering; code and name carry the same text in every row.
            fcbData.FullSql = sql;
            fcbData.ValueField = "code";
            fcbData.DisplayField = "name";
            fcbData.SqlOrderBy = "midx";

            return fcbData;
        }

        // for ZalveTia
        bool IsExistCpDelStatusChecked()
        {
            // IsChecked is nullable, so an indeterminate checkbox (null) does not count as
            // checked.
            for (var i = 0; i < m_chkCpDelStatusTypes.Length; i++)
            {
                if (m_chkCpDelStatusTypes[i].IsChecked == true)
                {
                    return true;
                }
            }

            return false;
        }

        // for ZalveTia
        int GetCheckedCpDelStatusCount()
        {
            // Counts only boxes whose IsChecked is exactly true; null and false are both skipped.
            int checkedStatusTypeCount = 0;

            for (var i = 0; i < m_chkCpDelStatusTypes.Length; i++)
            {
                if (m_chkCpDelStatusTypes[i].IsChecked == true)
                {
                    checkedStatusTypeCount++;
                }
            }

            return checkedStatusTypeCount;
        }

        // for ZalveTia
        bool IsExistCpComboBigoChecked()
        {
            // Returns on the first checked box, so it stops early.
            for (var i = 0; i < m_chkCpComboBigoType.Length; i++)
            {
                if (m_chkCpComboBigoType[i].IsChecked == true)
                {
                    return true;
                }
            }

            return false;
        }

        // for ZalveTia
        int GetCheckedCpComboBigoCount()
        {
            // Same counting rule as the delivery-status count, applied to the combo remark
            // checkboxes.
            int checkedComboBigoTypeCount = 0;

            for (var i = 0; i < m_chkCpComboBigoType.Length; i++)
            {
                if (m_chkCpComboBigoType[i].IsChecked == true)
                {
                    checkedComboBigoTypeCount++;
                }
            }

            return checkedComboBigoTypeCount;
        }

        // for ZalveTia
        private void btnCpDelStatusAll_Click(object sender, RoutedEventArgs e)
        {
            // m_bCpDelFirstClick decides the direction: true checks every box, false clears them.
            // It is flipped after the loop, so repeated clicks alternate.
            foreach (CheckBox chk in m_chkCpDelStatusTypes)
            {
                if (m_bCpDelFirstClick == true)
                {
                    chk.IsChecked = true;
                }
                else
                {
                    chk.IsChecked = false;
                }
            }

            // Example: with the flag true, the first click checks all boxes and sets it false, and
            // the next click clears all of them.
            m_bCpDelFirstClick = !m_bCpDelFirstClick;
        }

        private void chkCpDelStatusAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (CheckBox chk in m_chkCpDelStatusTypes)
            {
                // Each box copies the master checkbox, including a null indeterminate value.
                chk.IsChecked = chkCpDelStatusAll.IsChecked;
            }
        }


        // for ZalveTia
        private void btnCpComboBigoAll_Click(object sender, RoutedEventArgs e)
        {
            // Same alternating select-all and clear-all as the delivery-status button, tracked by
            // m_bCpComboFirstClick.
            foreach (CheckBox chk in m_chkCpComboBigoType)
            {
                if (m_bCpComboFirstClick == true)
                {
                    chk.IsChecked = true;
                }
                else
                {
                    chk.IsChecked = false;
                }

            }

            m_bCpComboFirstClick = !m_bCpComboFirstClick;
        }

        private void chkCpComboBigoAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (CheckBox chk in m_chkCpComboBigoType)
            {
                // Each box copies the master checkbox's IsChecked, null included.
                chk.IsChecked = chkCpComboBigoAll.IsChecked;
            }
        }
        #endregion

        /// <summary> 일자별입출내역->일자별주문현황 호출갱신 </summary>  
        /// <param name="_bRefreshYn">true:갱신</param>
        /// <param name="_dtpDate1">조회기간:시작</param>
        /// <param name="_dtpDate2">조회기간:종료</param>  
        /// <param name="_pcode">contacts_pcode</param>
        /// <param name="_pname">contacts_pname</param>
        public void RefreshSheetFromStockDaily(bool _bRefreshYn, DateTime _dtpDate1, DateTime _dtpDate2, string _pcode = "", string _pname = "")
        {
            // The date range is set even when no refresh is requested, so the next manual query
            // uses it.
            this.dtpDate.SelectedDate1 = _dtpDate1;
            this.dtpDate.SelectedDate2 = _dtpDate2;

            // The dates are also kept as yyyy-MM-dd strings in m_sStockDaily_From and
            // m_sStockDaily_To.
            this.m_sStockDaily_From = _dtpDate1.ToString("yyyy-MM-dd");
            this.m_sStockDaily_To = _dtpDate2.ToString("yyyy-MM-dd");

            // The product filter is set from the given code and name; with the defaults both are
            // empty strings.
            fbProduct.SetTextCode(_pcode, _pname);

            if (_bRefreshYn == true)
            {
                // The sheet is refreshed and focus moves to the date picker only when _bRefreshYn
                // is true.
                RefreshSheet(false);

                this.dtpDate.Focus();
            }
        }

        private void cmbOrderBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            // The sort choice is saved by index before the query runs, so the query started next
            // is run after the new index is stored.
            m_cfgForm.SetValue("정렬기준", cmbOrderBy.SelectedIndex.ToString());

            // Raising ClickEvent runs btnQuery's Click handlers as a user click would.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

        }

        private bool IsExistBomChecked()
        {
            // Stops at the first BOM checkbox whose IsChecked is true; null counts as unchecked.
            for (var i = 0; i < m_chkBomOrder.Length; i++)
            {
                if (m_chkBomOrder[i].IsChecked == true)
                {
                    return true;
                }
            }

            return false;
        }

        private int GetBomCheckedCount()
        {
            int checkedBomTypeCount = 0;

            // Counts BOM checkboxes that are exactly true.
            for (var i = 0; i < m_chkBomOrder.Length; i++)
            {
                if (m_chkBomOrder[i].IsChecked == true)
                {
                    checkedBomTypeCount++;
                }
            }

            return checkedBomTypeCount;
        }

        #region 플레이오토 수집건
        private void chkOnlyPlayAuto_Checked(object sender, RoutedEventArgs e)
        {
            // Runs on every Checked event with no first-fill guard, and the setting is not saved
            // to m_cfgForm.
            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void cmbOrdState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The order-state choice triggers a query but is not saved to m_cfgForm.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            
            ControlsUtil.PerformClick(this.btnQuery);
        }
        #endregion

        #region 재택존 

        private void cmbShopOrdState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the first selection, then saves the shop order-state index and re-runs the
            // query.
            if (e.RemovedItems.Count == 0) { return; }

            m_cfgForm.SetValue("쇼핑몰_주문상태", cmbShopOrdState.SelectedIndex.ToString());

            ControlsUtil.PerformClick(btnQuery);
        }

        #endregion
    }
}
