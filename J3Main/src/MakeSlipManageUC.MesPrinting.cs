/*
 * Builds and previews printed production logs for the rows selected in dataGrid1: cutting, mixing,
 * extrusion and assembly logs, plus a quality-control sheet. Each *_Main method follows the same
 * path. It keeps only the selected rows whose process name matches its report, joins their midx
 * keys into an IN list, queries the makelist tables and shows the same message if nothing
 * qualifies or the query returns no rows. The mixing and extrusion logs go straight from the query
 * into one report. The cutting, assembly and quality paths hand the rows to a *_Sub method. That
 * method splits them into one DataTable or DataRow per page, renders one report per page and
 * appends the pages into a combined XtraReport, which is shown in a modal maximized preview.
 */
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using J3Main.BaseClasses.Report;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Windows;

namespace J3Main
{
    /// <summary>
    /// MakeSlipManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MakeSlipManageUC : MdiChildCommon
    {
        //----------------------------------------
        #region << 사용자 정의 >>

        /// <summary>
        /// 절단일지 출력
        /// </summary>
        private void MesCuttingPrint_Main()
        {
            DataTable dt = null;
            string sql = string.Empty;
            string pkNos = "";
            int iPrintCnt = 0;

            // Checking the selection count first lets an empty selection fall through with pkNos
            // still empty, so the failure message below is shown.
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var rItemData in this.dataGrid1.SelectedItems)
                {
                    // Each selected item is cast to DataRowView, so the grid must be bound to a
                    // DataView; any other item type throws here.
                    DataRow dr = ((System.Data.DataRowView)rItemData).Row as DataRow;
                    long midx;
                    // Rows are kept only when midx is not "0", the process name equals the cutting
                    // literal exactly, and midx parses as a long. This means pkNos only ever holds
                    // digits and commas.
                    if (dr["midx"].ToString() != "0" && dr["mes_mft_name"].ToString() == "컷팅공정" && long.TryParse(dr["midx"].ToString(), out midx))
                    {
                        pkNos += midx.ToString() + ",";
                        // iPrintCnt counts the qualifying selected rows, not the query's result
                        // rows; MesCuttingPrint_Sub uses it to size the pages.
                        iPrintCnt++;
                    }
                }
            }

            if (pkNos != string.Empty)
            {
                // Each key was appended with a trailing comma, so trimming it once leaves a list
                // such as "12,15,20" ready for the IN clause.
                pkNos = pkNos.TrimEnd(',');

                // The query has two levels. The derived table b joins makelist_d to
                // makelist_d_mj_lot and builds one "lot(qty)" list per (midx, seq). The outer
                // SELECT then merges those per-seq lists into one sub_lot_code per midx and
                // product. Because every join is INNER, a midx with no detail lots or no matching
                // product_m row produces no result row.
                sql = "SELECT";
                sql += " a.midx, a.pcode, a.pname, a.pnorm, a.pcode1, a.qty,  a.main_lot_code,";
                // The '\n' in this C# literal is a real newline inside the SQL string, so list
                // entries are separated by a comma and a line break. The per-seq lists here are
                // sorted as whole strings, not by lot_code_seq.
                sql += " GROUP_CONCAT(a.sub_lot_code ORDER BY a.sub_lot_code ASC SEPARATOR ',\n') AS sub_lot_code";
                sql += " FROM";
                sql += " (";
                sql += " SELECT";
                sql += " a.midx, a.pcode, p.name AS pname, p.norm AS pnorm, p.code1 AS pcode1,";
                sql += " a.lot_code AS main_lot_code, a.qty, b.sub_lot_code";
                sql += " FROM makelist_m AS a";
                sql += " INNER JOIN";
                sql += " (SELECT";
                sql += " a.midx, a.seq,";
                // Inside one (midx, seq), lots are listed in lot_code_seq order, for example
                // "L1(5),\nL2(3)".
                sql += " GROUP_CONCAT(concat(b.lot_code, '(', b.qty, ')') ORDER BY b.lot_code_seq ASC SEPARATOR ',\n') AS sub_lot_code";
                sql += " FROM makelist_d AS a";
                sql += " INNER JOIN makelist_d_mj_lot AS b ON a.midx = b.midx AND a.seq = b.seq";
                sql += " WHERE";
                sql += " a.midx IN (" + pkNos + ")";
                sql += " GROUP BY a.midx, a.seq) AS b ON a.midx = b.midx";
                sql += " INNER JOIN product_m AS p ON a.pcode = p.code";
                sql += " WHERE";
                sql += " a.midx IN (" + pkNos + ")";
                sql += " ) AS a";
                sql += " GROUP BY a.midx, a.pcode, a.pname, a.pnorm, a.pcode1, a.qty, a.main_lot_code";
                sql += " ORDER BY a.midx, a.pcode";

                // A null result and an empty result are handled alike below: each shows the same
                // message and returns before any report is built.
                dt = GVar.Db.GetDataTable(sql, true, false);
                if (dt == null)
                {
                    MessageBox.Show("출력자료를 가져오는 실패하였습니다.", "확인");
                    return;
                }
                else
                {
                    if (dt.Rows.Count == 0)
                    {
                        MessageBox.Show("출력자료를 가져오는 실패하였습니다.", "확인");
                        return;
                    }
                }
            }
            else
            {
                // Reached when no selected row matched the cutting process, so no query is run at
                // all.
                MessageBox.Show("출력자료를 가져오는 실패하였습니다.", "확인");
                return;
            }

            // The count passed here is the number of qualifying selected rows. It can differ from
            // dt.Rows.Count, because the GROUP BY yields one row per midx and product combination
            // and the inner joins can drop a midx.
            MesCuttingPrint_Sub(iPrintCnt, dt);
        }

        /// <summary>
        /// MES 절단일지 출력
        /// </summary>
        private void MesCuttingPrint_Sub(int _iPrintCnt, DataTable _dtTable)
        {
            int iColLoopC;
            int iRowLoopC;
            // Each page-level DataTable holds up to 16 records side by side in one wide row, using
            // five columns per record.
            int iColCnt = 16;
            int iRowCnt = _iPrintCnt;
            int iLastDataCnt = iRowCnt % iColCnt;
            // This is a ceiling division. For example, 35 records give iLastDataCnt 3 and
            // iMergeRowCnt 35/16 + 1 = 3 tables, holding 16, 16 and 3 records.
            int iMergeRowCnt = iRowCnt / iColCnt + (iLastDataCnt > 0 ? 1 : 0);
            DataTable[] dt = new DataTable[iMergeRowCnt];

            // The progress dialog's maximum is the number of page tables, and it advances once per
            // table built.
            ProgressDialog proDlg = new ProgressDialog();
            proDlg.Show(this.Owner, "절단일지 자료 생성중..", iMergeRowCnt);
            for (iRowLoopC = 0; iRowLoopC < iMergeRowCnt; iRowLoopC++)
            {
                dt[iRowLoopC] = new DataTable();

                // Columns are numbered from 1 to 16, giving names such as sub_lot_code_1 through
                // qty_16, 80 columns in all. The report class reads its fields by these names.
                for (int i = 1; i <= iColCnt; i++)                    
                {
                    string iCntStr = i.ToString();

                    DataColumn dcLotCode = new DataColumn("sub_lot_code_" + iCntStr, typeof(string));
                    // DBNull defaults leave any unfilled slot on the last page empty in the
                    // printed log rather than showing a zero or a blank string.
                    dcLotCode.DefaultValue = System.DBNull.Value;
                    dt[iRowLoopC].Columns.Add(dcLotCode);

                    DataColumn dcMJLotCode = new DataColumn("main_lot_code_" + iCntStr, typeof(string));
                    dcMJLotCode.DefaultValue = System.DBNull.Value;
                    dt[iRowLoopC].Columns.Add(dcMJLotCode);

                    DataColumn dcPname = new DataColumn("pname_" + iCntStr, typeof(string));
                    dcPname.DefaultValue = System.DBNull.Value;
                    dt[iRowLoopC].Columns.Add(dcPname);

                    DataColumn dcPnorm = new DataColumn("pnorm_" + iCntStr, typeof(string));
                    dcPnorm.DefaultValue = System.DBNull.Value;
                    dt[iRowLoopC].Columns.Add(dcPnorm);

                    DataColumn dcQty = new DataColumn("qty_" + iCntStr, typeof(double));
                    dcQty.DefaultValue = System.DBNull.Value;
                    dt[iRowLoopC].Columns.Add(dcQty);
                }

                // A single row per table carries all 16 slots. The whole table is therefore one
                // page's worth of data.
                DataRow dr = dt[iRowLoopC].NewRow();

                for (iColLoopC = 0; iColLoopC < iColCnt; iColLoopC++)
                {
                    // Slot iColLoopC of table iRowLoopC maps to result row iRowLoopC*16 +
                    // iColLoopC. For example, table 2, slot 3 reads row 35.
                    int iRowNo = iRowLoopC * iColCnt + iColLoopC;
                    // The loop stops at the end of the query result. If the result has fewer rows
                    // than iPrintCnt, the remaining slots keep DBNull, and a later table can stay
                    // entirely empty.
                    if (iRowNo >= _dtTable.Rows.Count)
                        break;

                    DataRow currentRow = _dtTable.Rows[iRowNo];
                    string iCntStr = (iColLoopC + 1).ToString();

                    // The qty value goes into a double-typed column, so the query's numeric qty is
                    // converted to double when it is assigned.
                    dr["sub_lot_code_" + iCntStr] = currentRow["sub_lot_code"];
                    dr["main_lot_code_" + iCntStr] = currentRow["main_lot_code"];
                    dr["pname_" + iCntStr] = currentRow["pname"];
                    dr["pnorm_" + iCntStr] = currentRow["pnorm"];
                    dr["qty_" + iCntStr] = currentRow["qty"];
                }
                // The row is added only after all its slots are filled; a row that breaks early is
                // still added with DBNull in the rest.
                dt[iRowLoopC].Rows.Add(dr);

                proDlg.Increase();
            }
            proDlg.Close();

            // tempResult never gets its own data source. It only collects the rendered pages of
            // each per-table report.
            XtraReport tempResult = new XtraReport();
            XtraReport[] rpt = new XtraReport[iMergeRowCnt];

            ProgressDialog proDlg2 = new ProgressDialog();
            proDlg2.Show(this.Owner, "절단일지 출력중..", iMergeRowCnt);
            for (iRowLoopC = 0; iRowLoopC < iMergeRowCnt; iRowLoopC++)
            {
                rpt[iRowLoopC] = new CuttingLogReport(dt[iRowLoopC]);
                rpt[iRowLoopC].PrintingSystem.ContinuousPageNumbering = true;
                rpt[iRowLoopC].PaperKind = PaperKind.A4;
                // CreateDocument must run before Pages is read; otherwise the report would have no
                // generated pages to copy.
                rpt[iRowLoopC].CreateDocument();
                // Pages are appended in table order, so the preview lists records in the query's
                // midx, pcode order.
                tempResult.Pages.AddRange(rpt[iRowLoopC].Pages);

                // Each table is disposed right after its report has rendered, since the copied
                // pages no longer need it.
                dt[iRowLoopC].Dispose();
                proDlg2.Increase();
            }
            proDlg2.Close();
            // The combined document is given its own numbering setting after all pages have been
            // appended.
            tempResult.PrintingSystem.ContinuousPageNumbering = false;

            // 문서 미리보기
            var preview = new DevExpress.Xpf.Printing.DocumentPreviewWindow()
            {
                Owner = Window.GetWindow(this)
            };

            // The preview model hides the open, save, document map and send commands, leaving
            // viewing and printing.
            var xtraReportPreviewModel = new MjXtraReportPreviewModel(tempResult, preview);
            xtraReportPreviewModel.IsOpenButtonVisible = false;
            xtraReportPreviewModel.IsSaveButtonVisible = false;
            xtraReportPreviewModel.IsDocumentMapVisible = false;
            xtraReportPreviewModel.IsSendVisible = false;
            preview.Model = xtraReportPreviewModel;
            preview.WindowState = WindowState.Maximized;

            // ShowDialog blocks until the preview window closes; its owner is the window that
            // contains this control.
            preview.ShowDialog();
        }

        /// <summary>
        /// 혼합일지 출력
        /// </summary>
        private void MixturePrint_Main()
        {
            DataTable dt = null;
            string sql = string.Empty;
            string pkNos = "";

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var rItemData in this.dataGrid1.SelectedItems)
                {
                    DataRow dr = ((System.Data.DataRowView)rItemData).Row as DataRow;
                    long midx;
                    // Only rows whose process name equals the mixing literal are kept; this path
                    // does not count them, because no paging method follows.
                    if (dr["midx"].ToString() != "0" && dr["mes_mft_name"].ToString() == "배합공정" && long.TryParse(dr["midx"].ToString(), out midx))
                    {
                        pkNos += midx.ToString() + ",";
                    }
                }
            }

            if (pkNos != string.Empty)
            {
                pkNos = pkNos.TrimEnd(',');

                // This query returns one flat row per lot record rather than grouping. The result
                // has one row for each makelist_d_mj_lot entry of each selected midx, joined to
                // the main product (p1) and the detail product (p2).
                sql = "SELECT";
                sql += " a.midx, p1.name AS main_pname, p1.norm AS main_pnorm, a.lot_code AS main_lot_code,";
                // sub_pname1 and sub_pname2 hold the same p2.name value, and likewise the two
                // pnorm columns; the report receives both names.
                sql += " p2.name AS sub_pname1, p2.name AS sub_pname2, p2.norm AS sub_pnorm1, p2.norm AS sub_pnorm2, c.lot_code AS sub_lot_code, c.qty, a.mes_mft_name,";
                // group_type joins midx and the sub lot code with a hyphen, for example "12-L7",
                // giving the report one key per midx and lot pair.
                sql += " CONCAT(a.midx, '-', c.lot_code) AS group_type";
                sql += " FROM makelist_m AS a";
                sql += " INNER JOIN makelist_d AS b ON a.midx = b.midx";
                sql += " INNER JOIN makelist_d_mj_lot AS c ON b.midx = c.midx AND b.seq = c.seq";
                sql += " INNER JOIN product_m AS p1 ON a.pcode = p1.code";
                sql += " INNER JOIN product_m AS p2 ON b.pcode = p2.code";
                sql += " WHERE";
                sql += " a.midx IN (" + pkNos + ")";
                sql += " ORDER BY a.midx";

                dt = GVar.Db.GetDataTable(sql, true, false);
                if (dt == null)
                {
                    MessageBox.Show("출력자료를 가져오는 실패하였습니다.", "확인");
                    return;
                }
                else
                {
                    if (dt.Rows.Count == 0)
                    {
                        MessageBox.Show("출력자료를 가져오는 실패하였습니다.", "확인");
                        return;
                    }
                }
            }            
            else
            {
                MessageBox.Show("출력자료를 가져오는 실패하였습니다.", "확인");
                return;
            }

            // The whole result goes into one report, so MixtureLogReport does its own paging of
            // the rows.
            MixtureLogReport rpt = new MixtureLogReport(dt);
            rpt.PrintingSystem.ContinuousPageNumbering = true;
            rpt.PaperKind = PaperKind.A4;
            rpt.CreateDocument();
            rpt.PrintingSystem.ContinuousPageNumbering = false;

            // 문서 미리보기
            var preview = new DevExpress.Xpf.Printing.DocumentPreviewWindow()
            {
                Owner = Window.GetWindow(this)
            };

            var xtraReportPreviewModel = new MjXtraReportPreviewModel(rpt, preview);
            xtraReportPreviewModel.IsOpenButtonVisible = false;
            xtraReportPreviewModel.IsSaveButtonVisible = false;
            xtraReportPreviewModel.IsDocumentMapVisible = false;
            xtraReportPreviewModel.IsSendVisible = false;
            preview.Model = xtraReportPreviewModel;
            preview.WindowState = WindowState.Maximized;

            preview.ShowDialog();
        }

        /// <summary>
        /// 압출일지 출력
        /// </summary>
        private void ExtrusionPrint_Main()
        {
            DataTable dt = null;
            string sql = string.Empty;
            string pkNos = "";

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var rItemData in this.dataGrid1.SelectedItems)
                {
                    DataRow dr = ((System.Data.DataRowView)rItemData).Row as DataRow;
                    long midx;
                    // Only rows whose process name equals the extrusion literal are kept.
                    if (dr["midx"].ToString() != "0" && dr["mes_mft_name"].ToString() == "압출공정" && long.TryParse(dr["midx"].ToString(), out midx))
                    {
                        pkNos += midx.ToString() + ",";
                    }
                }
            }

            if (pkNos != string.Empty)
            {
                pkNos = pkNos.TrimEnd(',');

                // The inner SELECT numbers the rows of each lot_code with MySQL user variables.
                // The outer level then joins detail lots, and one row is returned per midx,
                // product, lot and roll number.
                sql = "SELECT";
                sql += " a.midx,";
                sql += " a.pcode,";
                sql += " a.lot_code AS main_lot_code,";
                sql += " a.rownum,";
                // rownum_name appends a fixed suffix to the roll number, so roll 2 becomes "2"
                // followed by that suffix.
                sql += " CONCAT(a.rownum, '롤') AS rownum_name,";
                sql += " GROUP_CONCAT(CONCAT(c.lot_code, '(', c.qty, ')') ORDER BY c.lot_code_seq ASC SEPARATOR ',\n') AS sub_lot_code,";
                // group_type is the product code, a hyphen and the same lot list as sub_lot_code,
                // so the report can group rows that share product and lot contents.
                sql += " CONCAT (a.pcode, '-', GROUP_CONCAT(CONCAT(c.lot_code, '(', c.qty, ')') ORDER BY c.lot_code_seq ASC SEPARATOR ',\n')) AS group_type";
                sql += " FROM(";
                sql += " SELECT";
                sql += " a.midx,";
                sql += " a.pcode,";
                sql += " a.lot_code,";
                // The counter goes up while consecutive rows share a lot_code and resets to 1 on a
                // new one. For example, three midx rows with lot A and then one with lot B get
                // rownum 1, 2, 3 and then 1.
                sql += " @RNUM:= IF(@PREV_LOT = a.lot_code, @RNUM + 1, 1) AS rownum,";
                sql += " @PREV_LOT:= a.lot_code";
                sql += " FROM makelist_m AS a";
                // Joining this one-row derived table sets both variables before any row is read.
                // @PREV_LOT starts empty, so the first row always gets 1.
                sql += " JOIN(SELECT @RNUM:= 0, @PREV_LOT:= '') AS vars";
                sql += " WHERE";
                sql += " a.midx IN (" + pkNos + ")";
                // Sorting by lot_code and then midx puts equal lot codes next to each other, which
                // the counter needs in order to number them.
                sql += " ORDER BY a.lot_code, a.midx";
                sql += " ) AS a";
                sql += " INNER JOIN makelist_d AS b ON a.midx = b.midx";
                sql += " INNER JOIN makelist_d_mj_lot AS c ON b.midx = c.midx AND b.seq = c.seq";
                // Grouping on rownum as well keeps each numbered roll as its own output row even
                // when several share a lot_code.
                sql += " GROUP BY a.midx, a.pcode, a.lot_code, a.rownum";
                sql += " ORDER BY a.midx, a.pcode, a.lot_code, a.rownum";
 
                dt = GVar.Db.GetDataTable(sql, true, false);
                if (dt == null)
                {
                    MessageBox.Show("출력자료를 가져오는 실패하였습니다.", "확인");
                    return;
                }
                else
                {
                    if (dt.Rows.Count == 0)
                    {
                        MessageBox.Show("출력자료를 가져오는 실패하였습니다.", "확인");
                        return;
                    }
                }
            }
            else
            {
                MessageBox.Show("출력자료를 가져오는 실패하였습니다.", "확인");
                return;
            }

            // As with the mixing log, the full result goes into a single report without a paging
            // method.
            ExtrusionLogReport rpt = new ExtrusionLogReport(dt);
            rpt.PrintingSystem.ContinuousPageNumbering = true;
            rpt.PaperKind = PaperKind.A4;
            rpt.CreateDocument();
            rpt.PrintingSystem.ContinuousPageNumbering = false;

            // 문서 미리보기
            var preview = new DevExpress.Xpf.Printing.DocumentPreviewWindow()
            {
                Owner = Window.GetWindow(this)
            };

            var xtraReportPreviewModel = new MjXtraReportPreviewModel(rpt, preview);
            xtraReportPreviewModel.IsOpenButtonVisible = false;
            xtraReportPreviewModel.IsSaveButtonVisible = false;
            xtraReportPreviewModel.IsDocumentMapVisible = false;
            xtraReportPreviewModel.IsSendVisible = false;
            preview.Model = xtraReportPreviewModel;
            preview.WindowState = WindowState.Maximized;

            preview.ShowDialog();
        }

        /// <summary>
        /// MES 조립일지 출력
        /// </summary>
        private void MesAssemblyPrint_Main()
        {
            DataTable dt = null;
            string sql = string.Empty;
            string pkNos = "";
            int iPrintCnt = 0;

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var rItemData in this.dataGrid1.SelectedItems)
                {
                    DataRow dr = ((System.Data.DataRowView)rItemData).Row as DataRow;
                    long midx;
                    // Only rows whose process name equals the assembly literal are kept and
                    // counted.
                    if (dr["midx"].ToString() != "0" && dr["mes_mft_name"].ToString() == "조립공정" && long.TryParse(dr["midx"].ToString(), out midx))
                    {
                        pkNos += midx.ToString() + ",";
                        iPrintCnt++;
                    }
                }
            }

            if (pkNos != string.Empty)
            {
                pkNos = pkNos.TrimEnd(',');

                // This query has the same form as the cutting query: per-seq "lot(qty)" lists
                // merged per midx and product, with the same inner-join exclusions.
                sql = "SELECT";
                sql += " a.midx, a.pcode, a.pname, a.pnorm, a.pcode1, a.qty,  a.main_lot_code,";
                sql += " GROUP_CONCAT(a.sub_lot_code ORDER BY a.sub_lot_code ASC SEPARATOR ',\n') AS sub_lot_code";
                sql += " FROM";
                sql += " (";
                sql += " SELECT";
                sql += " a.midx, a.pcode, p.name AS pname, p.norm AS pnorm, p.code1 AS pcode1,";
                sql += " a.lot_code AS main_lot_code, a.qty, b.sub_lot_code";
                sql += " FROM makelist_m AS a";
                sql += " INNER JOIN";
                sql += " (SELECT";
                sql += " a.midx, a.seq,";
                sql += " GROUP_CONCAT(concat(b.lot_code, '(', b.qty, ')') ORDER BY b.lot_code_seq ASC SEPARATOR ',\n') AS sub_lot_code";
                sql += " FROM makelist_d AS a";
                sql += " INNER JOIN makelist_d_mj_lot AS b ON a.midx = b.midx AND a.seq = b.seq";
                sql += " WHERE";
                sql += " a.midx IN (" + pkNos + ")";
                sql += " GROUP BY a.midx, a.seq) AS b ON a.midx = b.midx";
                sql += " INNER JOIN product_m AS p ON a.pcode = p.code";
                sql += " WHERE";
                sql += " a.midx IN (" + pkNos + ")";
                sql += " ) AS a";
                sql += " GROUP BY a.midx, a.pcode, a.pname, a.pnorm, a.pcode1, a.qty, a.main_lot_code";
                sql += " ORDER BY a.midx, a.pcode";

                dt = GVar.Db.GetDataTable(sql, true, false);
                if (dt == null)
                {
                    MessageBox.Show("출력자료를 가져오는 실패하였습니다.", "확인");
                    return;
                }
                else
                {
                    if (dt.Rows.Count == 0)
                    {
                        MessageBox.Show("출력자료를 가져오는 실패하였습니다.", "확인");
                        return;
                    }
                }
            }
            else
            {
                MessageBox.Show("출력자료를 가져오는 실패하였습니다.", "확인");
                return;
            }

            // As in the cutting path, the count of qualifying selected rows sizes the pages, not
            // dt.Rows.Count.
            MesAssemblyPrint_Sub(iPrintCnt, dt);
        }

        /// <summary>
        /// MES 조립일지 출력
        /// </summary>
        private void MesAssemblyPrint_Sub(int _iPrintCnt, DataTable _dtTable)
        {
            int iColLoopC;
            int iRowLoopC;
            // Assembly pages hold 8 records each. For example, 17 records give 17/8 + 1 = 3 tables
            // holding 8, 8 and 1.
            int iColCnt = 8;
            int iRowCnt = _iPrintCnt;
            int iLastDataCnt = iRowCnt % iColCnt;
            // The column and slot layout below matches the cutting path, with suffixes 1 to 8
            // instead of 1 to 16.
            int iMergeRowCnt = iRowCnt / iColCnt + (iLastDataCnt > 0 ? 1 : 0);
            DataTable[] dt = new DataTable[iMergeRowCnt];

            ProgressDialog proDlg = new ProgressDialog();
            proDlg.Show(this.Owner, "조립일지 자료 생성중..", iMergeRowCnt);
            for (iRowLoopC = 0; iRowLoopC < iMergeRowCnt; iRowLoopC++)
            {
                dt[iRowLoopC] = new DataTable();

                for (int i = 1; i <= iColCnt; i++)
                {
                    string iCntStr = i.ToString();

                    DataColumn dcLotCode = new DataColumn("sub_lot_code_" + iCntStr, typeof(string));
                    dcLotCode.DefaultValue = System.DBNull.Value;
                    dt[iRowLoopC].Columns.Add(dcLotCode);

                    DataColumn dcMJLotCode = new DataColumn("main_lot_code_" + iCntStr, typeof(string));
                    dcMJLotCode.DefaultValue = System.DBNull.Value;
                    dt[iRowLoopC].Columns.Add(dcMJLotCode);

                    DataColumn dcPname = new DataColumn("pname_" + iCntStr, typeof(string));
                    dcPname.DefaultValue = System.DBNull.Value;
                    dt[iRowLoopC].Columns.Add(dcPname);

                    DataColumn dcPnorm = new DataColumn("pnorm_" + iCntStr, typeof(string));
                    dcPnorm.DefaultValue = System.DBNull.Value;
                    dt[iRowLoopC].Columns.Add(dcPnorm);

                    DataColumn dcQty = new DataColumn("qty_" + iCntStr, typeof(double));
                    dcQty.DefaultValue = System.DBNull.Value;
                    dt[iRowLoopC].Columns.Add(dcQty);
                }

                DataRow dr = dt[iRowLoopC].NewRow();

                for (iColLoopC = 0; iColLoopC < iColCnt; iColLoopC++)
                {
                    // Slot iColLoopC of table iRowLoopC reads result row iRowLoopC*8 + iColLoopC,
                    // and the loop stops past the last result row.
                    int iRowNo = iRowLoopC * iColCnt + iColLoopC;
                    if (iRowNo >= _dtTable.Rows.Count)
                        break;

                    DataRow currentRow = _dtTable.Rows[iRowNo];
                    string iCntStr = (iColLoopC + 1).ToString();

                    dr["sub_lot_code_" + iCntStr] = currentRow["sub_lot_code"];
                    dr["main_lot_code_" + iCntStr] = currentRow["main_lot_code"];
                    dr["pname_" + iCntStr] = currentRow["pname"];
                    dr["pnorm_" + iCntStr] = currentRow["pnorm"];
                    dr["qty_" + iCntStr] = currentRow["qty"];
                }
                dt[iRowLoopC].Rows.Add(dr);

                proDlg.Increase();
            }
            proDlg.Close();

            XtraReport tempResult = new XtraReport();
            XtraReport[] rpt = new XtraReport[iMergeRowCnt];

            ProgressDialog proDlg2 = new ProgressDialog();
            proDlg2.Show(this.Owner, "조립일지 출력중..", iMergeRowCnt);
            for (iRowLoopC = 0; iRowLoopC < iMergeRowCnt; iRowLoopC++)
            {
                // Each page table is rendered by its own report before its pages are added to
                // tempResult.
                rpt[iRowLoopC] = new AssemblyLogReport(dt[iRowLoopC]);
                rpt[iRowLoopC].PrintingSystem.ContinuousPageNumbering = true;
                rpt[iRowLoopC].PaperKind = PaperKind.A4;
                rpt[iRowLoopC].CreateDocument();
                tempResult.Pages.AddRange(rpt[iRowLoopC].Pages);

                // The page table is released once its report has created the document.
                dt[iRowLoopC].Dispose();
                proDlg2.Increase();
            }
            proDlg2.Close();
            tempResult.PrintingSystem.ContinuousPageNumbering = false;

            // 문서 미리보기
            var preview = new DevExpress.Xpf.Printing.DocumentPreviewWindow()
            {
                Owner = Window.GetWindow(this)
            };

            var xtraReportPreviewModel = new MjXtraReportPreviewModel(tempResult, preview);
            xtraReportPreviewModel.IsOpenButtonVisible = false;
            xtraReportPreviewModel.IsSaveButtonVisible = false;
            xtraReportPreviewModel.IsDocumentMapVisible = false;
            xtraReportPreviewModel.IsSendVisible = false;
            preview.Model = xtraReportPreviewModel;
            preview.WindowState = WindowState.Maximized;

            preview.ShowDialog();
        }
        
        /// <summary>
        /// 품질관리서 출력
        /// </summary>
        private void QualityPrint_Main()
        {
            DataTable dt = null;
            string sql = string.Empty;
            string pkNos = "";
            int iPrintCnt = 0;

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var rItemData in this.dataGrid1.SelectedItems)
                {
                    DataRow dr = ((System.Data.DataRowView)rItemData).Row as DataRow;
                    long midx;
                    // Unlike the other paths, there is no process-name check: every selected row
                    // with a nonzero numeric midx is included.
                    if (dr["midx"].ToString() != "0" && long.TryParse(dr["midx"].ToString(), out midx))
                    {
                        pkNos += midx.ToString() + ",";
                        iPrintCnt++;
                    }
                }
            }

            if (pkNos != string.Empty)
            {
                pkNos = pkNos.TrimEnd(',');

                // There is one row per makelist_m record. IFNULL replaces missing lot and customer
                // values with an empty string, or 0 for ccode, so the quality sheet fields are
                // never DBNull.
                sql = "SELECT";
                sql += " m.midx, m.dealdate, m.qty";
                sql += ", IFNULL(m.lot_code, '') AS main_lot_code";
                sql += ", IFNULL(m.ccode, 0) AS ccode, IFNULL(c.comp_name, '') AS comp_name, IFNULL(c.telno, '') AS cust_telno, IFNULL(c.comp_sn, '') AS cust_comp_sn";
                sql += ", IFNULL(c.ceo_name, '') AS cust_ceo_name, IFNULL(c.addr_m, '') AS cust_addr_m, IFNULL(c.addr_d, '') AS cust_addr_d";
                sql += " FROM makelist_m AS m";
                // The LEFT JOIN keeps records with no matching customer; those rows get the
                // empty-string defaults above.
                sql += " LEFT JOIN customers AS c ON m.ccode = c.code";
                sql += " WHERE ";
                sql += " m.midx IN (" + pkNos + ")";
                // Rows are sorted by midx and then pcode; QualityPrint_Sub uses that order for the
                // pages.
                sql += " ORDER BY m.midx, m.pcode";

                dt = GVar.Db.GetDataTable(sql, true, false);
                if (dt == null)
                {
                    MessageBox.Show("출력자료를 가져오는 실패하였습니다.", "확인");
                    return;
                }
                else
                {
                    if (dt.Rows.Count == 0)
                    {
                        MessageBox.Show("출력자료를 가져오는 실패하였습니다.", "확인");
                        return;
                    }
                }
            }
            else
            {
                MessageBox.Show("출력자료를 가져오는 실패하였습니다.", "확인");
                return;
            }

            // The count of qualifying selected rows is passed, and QualityPrint_Sub caps it at the
            // number of returned rows.
            QualityPrint_Sub(iPrintCnt, dt);
        }
        
        /// <summary>
        /// 품질관리서 출력
        /// </summary>
        private void QualityPrint_Sub(int _iPrintCnt, DataTable _dtTable)
        {            
            int iRowLoopC;
            // Taking the smaller value keeps the loops from indexing past the result. For example,
            // 5 selected keys with 4 returned rows print 4 sheets.
            int iRowCnt = Math.Min(_iPrintCnt, _dtTable.Rows.Count);
            // The print date is formatted once, so every sheet in one run shows the same date.
            string sPrintDateTime = DateTime.Now.ToString("yyyy 년   MM월   dd일");
            string sQcNumber = string.Empty;
            int iQCSEQ = 0;
            // The table's schema comes from the report class itself. The column names assigned
            // below must therefore exist in that schema.
            DataTable dt = QualityControlReport.GetEmptyDataTable();
            
            ProgressDialog proDlg = new ProgressDialog();
            proDlg.Show(this.Owner, "품질관리서 자료 생성중..", iRowCnt);
            for (iRowLoopC = 0; iRowLoopC < iRowCnt; iRowLoopC++)
            {
                DataRow currentRow = _dtTable.Rows[iRowLoopC];
                DataRow dr = dt.NewRow();
                                
                // Only the last three digits of midx are used. For example, midx 12345 gives 345
                // and midx 7 gives 7, so records whose midx differ by a multiple of 1000 and share
                // a deal date get the same number.
                iQCSEQ = GMod.ConvertToInt(currentRow["midx"]) % 1000;
                // The number is "QC-", then the deal date as yyMMdd, then the sequence padded to
                // three digits. For example, sequence 7 becomes "007".
                sQcNumber = string.Format("QC-{0}-{1:D3}", GMod.ConvertToDateTimeString(currentRow["dealdate"].ToString(), "yyMMdd"), iQCSEQ);

                dr["qcNumber"] = sQcNumber;
                // The construction name and address fields and the CEO birth date are always
                // printed blank by this path.
                dr["constrtName"] = "";
                dr["constrtAddr_m"] = "";
                dr["constrtAddr_d"] = "";
                dr["prodTotalCnt"] = currentRow["qty"];
                dr["printDate"] = sPrintDateTime;
                dr["lotNumbers"] = currentRow["main_lot_code"];

                dr["compCeoName"] = currentRow["cust_ceo_name"];
                dr["compCeoBirthDate"] = "";
                dr["compName"] = currentRow["comp_name"];
                dr["compSn"] = currentRow["cust_comp_sn"];
                // The address is the main and detail parts joined by one space; with both empty,
                // the field is a single space.
                dr["compAddr"] = string.Format("{0} {1}", currentRow["cust_addr_m"], currentRow["cust_addr_d"]);
                dr["compTel"] = currentRow["cust_telno"];
                // Each sheet gets its own row, and each row is later passed to its own report
                // instance.
                dt.Rows.Add(dr);

                proDlg.Increase();
            }
            proDlg.Close();

            XtraReport tempResult = new XtraReport();
            XtraReport[] rpt = new XtraReport[iRowCnt];

            ProgressDialog proDlg2 = new ProgressDialog();
            proDlg2.Show(this.Owner, "품질관리서 출력중..", iRowCnt);
            for (iRowLoopC = 0; iRowLoopC < iRowCnt; iRowLoopC++)
            {
                // Each QualityControlReport is built from one DataRow, so each record renders as
                // its own sheet and its pages are appended in row order.
                rpt[iRowLoopC] = new QualityControlReport(dt.Rows[iRowLoopC]);
                rpt[iRowLoopC].PrintingSystem.ContinuousPageNumbering = true;
                rpt[iRowLoopC].PaperKind = PaperKind.A4;
                rpt[iRowLoopC].CreateDocument();
                tempResult.Pages.AddRange(rpt[iRowLoopC].Pages);

                proDlg2.Increase();
            }
            proDlg2.Close();

            // The shared table is disposed only after every report has created its document from
            // its rows.
            dt.Dispose();
            tempResult.PrintingSystem.ContinuousPageNumbering = false;

            // 문서 미리보기
            var preview = new DevExpress.Xpf.Printing.DocumentPreviewWindow()
            {
                Owner = Window.GetWindow(this)
            };

            var xtraReportPreviewModel = new MjXtraReportPreviewModel(tempResult, preview);
            xtraReportPreviewModel.IsOpenButtonVisible = false;
            xtraReportPreviewModel.IsSaveButtonVisible = false;
            xtraReportPreviewModel.IsDocumentMapVisible = false;
            xtraReportPreviewModel.IsSendVisible = false;
            preview.Model = xtraReportPreviewModel;
            preview.WindowState = WindowState.Maximized;

            preview.ShowDialog();
        }
        #endregion

        //----------------------------------------
    }
}
