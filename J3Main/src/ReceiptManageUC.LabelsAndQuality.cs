/*
 * Builds printable receipt labels and quality-control reports from the rows selected in dataGrid1,
 * keeps a few grid and form options in the config stores, and gathers lot, receive and sale data
 * from the database for matching receive rows to sales. Both print handlers follow the same path:
 * rows are turned into one report per label or per QC entry, each report's pages are appended to
 * one combined report, and that report is shown in a maximized DocumentPreviewWindow.
 * m_iLabelType, read from m_cfgForm by InitFormConfig, picks the label layout used when labels are
 * built. GetReceiveNidxList works on tables from GetReceiveDataTable and GetSaleDataTable and
 * shares the caller's _prevNidxKeyList across calls, so the order of calls decides which sale
 * claims a receive row.
 */
#define NOTUSE_CACHE
using J3Main.BaseClasses;
using J3Main.BaseClasses.Report;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Linq;
using System.Media;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace J3Main
{
    /// <summary>
    /// ReceiptManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ReceiptManageUC : MdiChildCommon
    {
        /// <summary>
        /// Counts labels in one pass to size the report array, then checks print permission, grid
        /// rows and installed printers before building anything, so any of these checks can stop
        /// the print with a message. After the preview closes, its page settings are saved for the
        /// next print.
        /// </summary>
        private void btnPublishLabel_Click(object sender, RoutedEventArgs e)
        {
            // For each row the count is the absolute box_qty plus one more label when pce_qty is
            // nonzero, or when pce_qty is zero and qty has a fraction. Example: box_qty 3, pce_qty
            // 0, qty 30.5 gives 4; box_qty -2, pce_qty 5 gives 3.
            int iLaberCnt = 0;
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                // One row with an empty box_qty or pce_qty stops the whole print. A DBNull value's
                // ToString is an empty string, so a null quantity also stops it.
                if (drv["box_qty"].ToString().Equals("") || drv["pce_qty"].ToString().Equals(""))
                {
                    MsgBox.ShowInformation("수량 정보가 없는 내역이 포함되어있습니다.", "");
                    return;
                }

                iLaberCnt += Math.Abs(int.Parse(drv["box_qty"].ToString()));

                if (Math.Abs(double.Parse(drv["pce_qty"].ToString())) > 0)
                {
                    iLaberCnt++;
                }
                else
                {
                    double dQty = Math.Abs(double.Parse(drv["qty"].ToString()));
                    // Truncate drops the fraction, so 30.5 leaves 0.5 and adds a label, while 30.0
                    // leaves 0 and adds none.
                    if (0 < dQty - Math.Truncate(dQty))
                    {
                        iLaberCnt++;
                    }
                }
            }

            // This check runs after the counting loop, so the missing-quantity message is shown
            // before the permission message.
            if (!GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE, false))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            // This tests the grid's visible rows, not the selection.
            if (dataGrid1.VisibleRowCount <= 1)
            {
                MessageBox.Show(Properties.Resources.Str05365);
                return;
            }

            // The logged-in user's office row is read once and passed to every label report,
            // together with the grid row.
            string sQueryDebug = "SELECT comp_sn, comp_name, ceo_name, addr_m, addr_d, biz_status, biz_item, telno1, hpno, faxno, email, remarks ";
            sQueryDebug += " FROM offices ";
            sQueryDebug += string.Format(" WHERE code = {0}", GVar.LoginUser.OfficeCode);

            DataRow output = GVar.Db.GetDataRow(sQueryDebug);

            // The queues come from the local print server. When none exist, no report is built.
            PrintServer printServer = new PrintServer();
            if (printServer.GetPrintQueues().Count() == 0)
            {
                MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
                return;
            }
            
            var combinedReport = new DevExpress.XtraReports.UI.XtraReport();

            // The length comes from the first pass, so the second loop must add exactly the same
            // number of labels per row. Any change to one counting rule has to be made in both
            // places.
            var reportsArray = new DevExpress.XtraReports.UI.XtraReport[iLaberCnt];

            m_dtTable.NewRow();

            ProgressDialog progress = new ProgressDialog();
            int i = 0;
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                double dLabelQty = 0;
                dLabelQty = Math.Abs(Convert.ToDouble(drv["box_qty"]));

                if (Math.Abs(Convert.ToDouble(drv["pce_qty"])) > 0)
                {
                    dLabelQty = dLabelQty + 1;
                }
                else
                {
                    double dQty = Math.Abs(Convert.ToDouble(drv["qty"]));
                    if (0 < dQty - Math.Truncate(dQty))
                    {
                        dLabelQty = dLabelQty + 1;
                    }
                }

                // Each label gets its own report instance for the same row, so a row needing 4
                // labels adds its pages 4 times.
                for (int j = 0; j < dLabelQty; j++)
                {
                    // A label type of 0 selects ReceiptLabelPrintReport; any other value selects
                    // ReceiptLabelPrintReport2.
                    if (m_iLabelType == 0)
                    {
                        reportsArray[i] = new ReceiptLabelPrintReport(drv, output);
                    }
                    else
                    {
                        reportsArray[i] = new ReceiptLabelPrintReport2(drv, output);
                    }

                    reportsArray[i].PrintingSystem.ContinuousPageNumbering = true;
                    reportsArray[i].PaperKind = System.Drawing.Printing.PaperKind.A4;
                    // CreateDocument has to run before Pages is read. Without it there are no
                    // pages to copy into the combined report.
                    reportsArray[i].CreateDocument();

                    // Pages are appended in selection order, with all copies for a row kept
                    // together.
                    combinedReport.Pages.AddRange(reportsArray[i].Pages);

                    i = i + 1;
                    progress.Increase();
                }
            }
            progress.Close();
            // The target printer comes from application settings, not from the print server
            // queried above.
            combinedReport.PrinterName = Properties.Settings.Default.Printer_Receipt;

            var commandVisibility = combinedReport.PrintingSystem;
            // Open and Save are turned off on the printing system itself. The preview model flags
            // below hide the matching buttons.
            if (commandVisibility.GetCommandVisibility(DevExpress.XtraPrinting.PrintingSystemCommand.Open) != DevExpress.XtraPrinting.CommandVisibility.None)
            {
                commandVisibility.SetCommandVisibility(DevExpress.XtraPrinting.PrintingSystemCommand.Open, DevExpress.XtraPrinting.CommandVisibility.None);
            }
            if (commandVisibility.GetCommandVisibility(DevExpress.XtraPrinting.PrintingSystemCommand.Save) != DevExpress.XtraPrinting.CommandVisibility.None)
            {
                commandVisibility.SetCommandVisibility(DevExpress.XtraPrinting.PrintingSystemCommand.Save, DevExpress.XtraPrinting.CommandVisibility.None);
            }

            DevExpress.Xpf.Printing.DocumentPreviewWindow p = new DevExpress.Xpf.Printing.DocumentPreviewWindow();
            p.Owner = Window.GetWindow(this);
            p.WindowState = WindowState.Maximized;

            var previewModel = new MjWpfControls.MjXtraReportPreviewModel(combinedReport, p);
            previewModel.IsOpenButtonVisible = false;
            previewModel.IsSaveButtonVisible = false;
            previewModel.IsDocumentMapVisible = false;
            previewModel.IsSendVisible = false;
            p.Model = previewModel;

            // The stored string has the form written after the preview, for example
            // "Landscape=True;LeftMargin=50;...". Parsing stops at the first empty segment and
            // ignores unknown keys. A bad value throws, is reported through GMod.ExceptionCommon,
            // and leaves the settings already applied in place.
            string sOptions = GVar.ConfigDB.GetValue(this.Name + "_PrintContent", string.Empty);
            try
            {
                string[] saOption = sOptions.Split(';');
                foreach (string sOption in saOption)
                {
                    if (sOption == string.Empty)
                        break;

                    string[] saDetailSetting = sOption.Split('=');

                    if (saDetailSetting[0] == "Landscape")
                        combinedReport.Landscape = bool.Parse(saDetailSetting[1]);
                    else if (saDetailSetting[0] == "LeftMargin")
                        combinedReport.Margins.Left = int.Parse(saDetailSetting[1]);
                    else if (saDetailSetting[0] == "RightMargin")
                        combinedReport.Margins.Right = int.Parse(saDetailSetting[1]);
                    else if (saDetailSetting[0] == "TopMargin")
                        combinedReport.Margins.Top = int.Parse(saDetailSetting[1]);
                    else if (saDetailSetting[0] == "BottomMargin")
                        combinedReport.Margins.Bottom = int.Parse(saDetailSetting[1]);
                }
            }
            catch (Exception err)
            {
                GMod.ExceptionCommon(err, true, "그리드 PrintContent 복원오류");
            }

            // ShowDialog blocks until the preview closes. The page settings, which the user may
            // have changed in the preview, are then written back under the same key.
            p.ShowDialog();

            GVar.ConfigDB.SetValue(this.Name + "_PrintContent",
                "Landscape=" + combinedReport.PrintingSystem.PageSettings.Landscape.ToString() +
                ";LeftMargin=" + combinedReport.PrintingSystem.PageSettings.LeftMargin.ToString() +
                ";RightMargin=" + combinedReport.PrintingSystem.PageSettings.RightMargin.ToString() +
                ";TopMargin=" + combinedReport.PrintingSystem.PageSettings.TopMargin.ToString() +
                ";BottomMargin=" + combinedReport.PrintingSystem.PageSettings.BottomMargin.ToString());
        }

        /// <summary>
        /// Stores the visibility of the two columns in m_cfgGrid when the column chooser closes.
        /// </summary>
        private void dataview_HiddenColumnChooser(object sender, RoutedEventArgs e)
        {
            m_cfgGrid.SetValue("receipt_date", col_receipt_date.Visible.ToString());
            m_cfgGrid.SetValue("receipt_publisher", col_receipt_publisher.Visible.ToString());
        }

        /// <summary>
        /// Form options are reloaded only when the option window returns true. A false or null
        /// result leaves m_iLabelType as it was.
        /// </summary>
        private void btnPrintLabelSettings_Click(object sender, RoutedEventArgs e)
        {
            ReceiptLabelOptionWindow f;
            f = new ReceiptLabelOptionWindow(m_cfgForm);
            f.Owner = this.Owner;

            var bShowDialog = f.ShowDialog();

            bool bShowDialog2 = true;
            if (!(bShowDialog == bShowDialog2))
                return;

            InitFormConfig();
        }

        private void InitFormConfig()
        {
            // The setting defaults to "0". int.Parse throws if a non-numeric value was stored.
            m_iLabelType = int.Parse(m_cfgForm.GetValue("라벨인쇄양식", "0"));
        }

        private void searchManageBox_Query(object sender, EventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Counts distinct midx values in the whole bound table and in the selection, so several
        /// rows of one receipt count once. Example: rows with midx 5, 5, 7 give a total of 2.
        /// </summary>
        private void CalcReciptCount()
        {
            int iAllCount = 0;
            int iSelectedCount = 0;

            DataTable dt = dataGrid1.ItemsSource as DataTable;
            if (dt != null)
            {
                var result = dt.AsEnumerable().GroupBy(x => x["midx"]);
                iAllCount = result.Count();
            }

            List<string> selCounts = new List<string>();
            foreach (DataRowView item in dataGrid1.SelectedItems)
            {
                if (!selCounts.Contains(item.Row["midx"].ToString()))
                {
                    selCounts.Add(item.Row["midx"].ToString());
                }
            }
            iSelectedCount = selCounts.Count();

            lbGridSelectionCnt.Content = string.Format("{0} {1} / {2} {3}", Properties.Resources.Str14039, iAllCount, Properties.Resources.Str14040, iSelectedCount);
        }

        private void dataGrid1_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {
            // The count label is refreshed only for events whose ControllerRow is negative.
            if (e.ControllerRow < 0)
            {
                CalcReciptCount();
            }
        }

        private void cmbOrderBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no removed item there was no earlier selection, so an initial selection neither
            // saves the order nor re-runs the query.
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("거래명세표_정렬차순", cmbOrderBy.SelectedIndex.ToString());
            DataQuery();
        }

        private void chkSumCom_Click(object sender, RoutedEventArgs e)
        {
            // Args without a RoutedEvent return here, so only a raised Click saves the option and
            // re-queries.
            if (e.RoutedEvent == null)
                return;

            m_cfgForm.SetValue("거래명세표_복합결제묶음조회", chkSumCom.IsChecked.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Runs only when both the project and lot addons are on, and returns with no message
        /// otherwise. Selected rows are copied and sorted, collapsed into QC entries, filled with
        /// lot data, and rendered as one report per entry into a combined preview.
        /// </summary>
        private void btnPrintQualityControlReport_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.ConfigDB.AddonProjectManage)
            {
                return;
            }

            if (!GVar.ConfigDB.AddonLotManage)
            {
                return;
            }

            // The title is only placed into the two messages below.
            string sTitle = rdoPrnStand.IsChecked == true ? Properties.Resources.Str01930 : Properties.Resources.Str01932;

            if (m_dtTable == null)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str05322, sTitle), "");
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str05326, sTitle), "");
                return;
            }

            ProgressDialog progress = new ProgressDialog();
            progress.Show(this.Owner, "품질관리서 자료 생성중..", dataGrid1.SelectedItems.Count);

            //1. 자료생성
            DataTable qcTable = QualityControlReport.GetEmptyDataTable();
            // sOldNo and sOldGoods start empty, so the first sorted row always opens a new QC
            // entry.
            DataRow newRow = null;
            string sOldNo = string.Empty, sOldGoods = string.Empty;
            // Every QC entry gets the same print date, taken when the data is built.
            string sPrintDate = DateTime.Now.ToString("yyyy 년   MM월   dd일");

            List<string> midxs = new List<string>();

            //1-1 선택된 품목을 거래처, 분류, 일련번호 순으로 정렬
            DataTable objTable = m_dtTable.Clone();
            // Rows are copied by ItemArray into a clone of m_dtTable, so sorting does not touch
            // the grid's source. midxs keeps selection order and may repeat a value when several
            // rows share a midx.
            for (int i = 0; i < dataGrid1.SelectedItems.Count; i++)
            {
                DataRow drItem = (dataGrid1.SelectedItems[i] as DataRowView).Row;
                DataRow drItem2 = objTable.NewRow();
                drItem2.ItemArray = drItem.ItemArray;
                objTable.Rows.Add(drItem2);

                midxs.Add(drItem2["midx"].ToString());
            }

            DataView dv = objTable.DefaultView;
            // Rows with the same dealnum and const_name only form one entry when they sit next to
            // each other after this sort. A sequence of (A,X), (A,Y), (A,X) gives three entries.
            dv.Sort = "comp_name, comp_alias, cust_code1, dealdate, dealnum, midx, seq, const_name";
            objTable = dv.ToTable();

            //1-2. 자료 생성
            DataTable dtSubLot = GetSubLotCodes(midxs.ToArray());
            for (int i = 0; i < objTable.Rows.Count; i++)
            {
                DataRow drItem = objTable.Rows[i];

                // A change in either dealnum or const_name from the previous row opens a new
                // entry. Later rows of the same run only advance the progress bar.
                if (drItem["dealnum"].ToString() != sOldNo || drItem["const_name"].ToString() != sOldGoods)
                {
                    sOldNo = drItem["dealnum"].ToString();
                    sOldGoods = drItem["const_name"].ToString();

                    newRow = qcTable.NewRow();
                    qcTable.Rows.Add(newRow);

                    // Example: a dealseq of 7 becomes "007", giving a number of the form
                    // QC-yyMMdd-007.
                    string sdealdate = GMod.ConvertToDateTimeString(drItem["dealdate"].ToString(), "yyMMdd");
                    string sdealseq = GMod.ConvertToInt(drItem["dealseq"]).ToString("D3");

                    int iSendQty = 0;
                    string sSubLot = string.Empty;

                    // dtSubLot is null outside SALE mode, and a missing match also leaves quantity
                    // 0 and an empty lot string.
                    if (dtSubLot != null && dtSubLot.Rows.Count > 0)
                    {
                        // Values go into the filter unquoted, so midx and gcode must be numeric.
                        // gcode is compared with the query's const_code, and the first match is
                        // used.
                        DataRow[] foundRows = dtSubLot.Select(string.Format("midx = {0} AND const_code = {1}", drItem["midx"], drItem["gcode"]));
                        if (foundRows.Length > 0)
                        {
                            iSendQty = GMod.ConvertToInt(foundRows[0]["qty"]);
                            sSubLot = foundRows[0]["sub_lot_code"].ToString();
                        }
                    }

                    newRow["qcNumber"] = "QC-" + sdealdate + "-" + sdealseq; //		품질관리서번호
                    newRow["constrtName"] = drItem["const_name"]; //		공사명
                    newRow["constrtAddr_m"] = drItem["const_addr_m"]; //		공사장소대
                    newRow["constrtAddr_d"] = drItem["const_addr_d"]; //		공사장소소
                    newRow["prodTotalCnt"] = iSendQty; //		수량
                    newRow["printDate"] = sPrintDate; //		출력일자
                    newRow["lotNumbers"] = sSubLot; //		로트번호
                    newRow["compCeoName"] = drItem["cust_ceo_name"]; //		제조업자 이름
                    // The birth date column is always left empty.
                    newRow["compCeoBirthDate"] = string.Empty; //		제조업자 생년월일
                    newRow["compName"] = drItem["comp_name"]; //		제조업자 사업사명
                    newRow["compSn"] = drItem["cust_comp_sn"]; //		제조업자 사업자번호
                    newRow["compAddr"] = string.Format("{0} {1}", drItem["cust_addr_m"], drItem["cust_addr_d"]); //		제조업자 주소
                    newRow["compTel"] = drItem["cust_telno"]; //		제조업자 전화번호
                }

                progress.Increase();
            }
            progress.Close();

            //3. 출력
            int rows = qcTable.Rows.Count;

            var combinedReport = new DevExpress.XtraReports.UI.XtraReport();

            // One report is built per QC entry, each from its own qcTable row.
            var reportsArray = new DevExpress.XtraReports.UI.XtraReport[rows];
            ProgressDialog progress2 = new ProgressDialog();
            progress2.Show(this.Owner, "품질관리서 목록 출력중..", rows);

            for (int i = 0; i < rows; i++)
            {
                reportsArray[i] = new QualityControlReport(qcTable.Rows[i]);

                reportsArray[i].PrintingSystem.ContinuousPageNumbering = true;
                reportsArray[i].PaperKind = System.Drawing.Printing.PaperKind.A4;
                reportsArray[i].CreateDocument();

                //combined report에 모든 페이지 추가.
                combinedReport.Pages.AddRange(reportsArray[i].Pages);

                progress2.Increase();
            }

            qcTable.Dispose();
            progress2.Close();
            // Page numbering is turned off on the combined report after the pages are merged.
            combinedReport.PrintingSystem.ContinuousPageNumbering = false;

            DevExpress.Xpf.Printing.DocumentPreviewWindow p = new DevExpress.Xpf.Printing.DocumentPreviewWindow();
            p.Owner = Window.GetWindow(this);
            var previewModel = new MjWpfControls.MjXtraReportPreviewModel((DevExpress.XtraReports.IReport)combinedReport, p);
            previewModel.IsOpenButtonVisible = false;
            previewModel.IsSaveButtonVisible = false;
            previewModel.IsDocumentMapVisible = false;
            previewModel.IsSendVisible = false;
            p.Model = previewModel;
            p.WindowState = WindowState.Maximized;

            p.ShowDialog();

            bool bResult = previewModel.bPrintResult;

            // The per-entry reports and tables are disposed only after the preview has closed.
            foreach (var v in reportsArray)
            {
                v.Dispose();
            }

            combinedReport.Dispose();
            qcTable.Dispose();
            objTable.Dispose();
        }

        private void chkReRefresh_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;

            // Only saves the option. Unlike the other checkboxes, it does not re-query.
            m_cfgForm.SetValue("거래명세표_발행시재조회", chkReRefresh.IsChecked.ToString());
        }

        /// <summary>
        /// Returns null outside SALE mode. The inner query sums lot quantities per detail line and
        /// joins "lot_code(qty)" in lot_code_seq order. The outer query regroups by midx and goods,
        /// adding quantities and joining the strings. Example: lots L1 qty 2 and L2 qty 3 on one
        /// line give qty 5 and "L1(2),\nL2(3)". Lot rows come from the table named m_table1D plus
        /// "_mj_lot".
        /// </summary>
        private DataTable GetSubLotCodes(string[] _midxs)
        {
            if (m_bizMode != BizMode.SALE)
                return null;

            string sQuery = string.Empty;
            string sMidxs = string.Join(",", _midxs);

            sQuery = "SELECT";
            sQuery += " a.midx, a.const_code, SUM(a.qty) AS qty,";
            sQuery += " GROUP_CONCAT(a.sub_lot_code ORDER BY a.sub_lot_code ASC SEPARATOR ',\n') AS sub_lot_code";
            sQuery += " FROM";
            sQuery += " (";
            sQuery += " SELECT";
            sQuery += " a.midx, b.const_code, b.qty, b.sub_lot_code";
            sQuery += " FROM " + m_table1M + " AS a";
            sQuery += " INNER JOIN";
            sQuery += " (SELECT";
            sQuery += " a.midx, a.seq, a.gcode AS const_code, SUM(b.qty) AS qty,";
            sQuery += " GROUP_CONCAT(concat(b.lot_code, '(', b.qty, ')') ORDER BY b.lot_code_seq ASC SEPARATOR ',\n') AS sub_lot_code";
            sQuery += " FROM " + m_table1D + " AS a";
            sQuery += " INNER JOIN " + m_table1D + "_mj_lot AS b ON a.midx = b.midx AND a.seq = b.seq";
            sQuery += " WHERE";
            sQuery += " a.midx IN (" + sMidxs + ")";
            sQuery += " GROUP BY a.midx, a.seq, a.gcode) AS b ON a.midx = b.midx";
            sQuery += " WHERE";
            sQuery += " a.midx IN (" + sMidxs + ")";
            sQuery += " ) AS a";
            sQuery += " GROUP BY a.midx, a.const_code";
            sQuery += " ORDER BY a.midx, a.const_code";

            return GVar.Db.GetDataTable(sQuery);
        }

        private DataTable GetReceiveDataTable(string _dealdateFrom, string _dealdateTo, List<int> _ccodes, List<int> _midxs)
        {
            string sQuery = string.Empty;

            sQuery = "SELECT nidx, dealdate, ccode, gcode, dealidx, dealidx2, data_created";
            sQuery += ", IFNULL(total, 0) as total, IFNULL(amount, 0) as amount, IFNULL(dc, 0) as dc, IFNULL(dealtype, 0) as dealtype";
            sQuery += ", IFNULL(`savepoint`, 0) AS `savepoint`, IFNULL(usepoint, 0) AS usepoint";
            sQuery += ", dealnum_recv";
            sQuery += " FROM " + m_table2;
            sQuery += " WHERE (";
            sQuery += "dealdate BETWEEN '" + _dealdateFrom + "' AND '" + _dealdateTo + "'";
            if (_ccodes.Count > 0)
            {
                sQuery += " AND ccode IN (" + string.Join(",", _ccodes) + ")";
            }
            sQuery += ")";
            if (_midxs.Count > 0)
            {
                sQuery += " OR dealidx IN (" + string.Join(",", _midxs) + ")";
                sQuery += " OR dealidx2 IN (" + string.Join(",", _midxs) + ")";
            }

            return GVar.Db.GetDataTable(sQuery);
        }

        /// <summary>
        /// Returns one row per distinct midx and gcode pair in the range. GetReceiveNidxList uses
        /// it to find the next sale after a given one.
        /// </summary>
        private DataTable GetSaleDataTable(string _dealdateFrom, string _dealdateTo, List<int> _ccodes)
        {
            string sQuery = "SELECT a.midx, a.dealdate, a.data_created, a.ccode, b.gcode";
            sQuery += " FROM " + m_table1M + " AS a";
            sQuery += " INNER JOIN " + m_table1D + " AS b ON a.midx = b.midx";
            sQuery += " WHERE ";
            sQuery += "a.dealdate BETWEEN '" + _dealdateFrom + "' AND '" + _dealdateTo + "'";
            if (_ccodes.Count > 0)
            {
                sQuery += " AND a.ccode IN (" + string.Join(",", _ccodes) + ")";
            }
            sQuery += " GROUP BY a.midx, a.dealdate, a.data_created, a.ccode, b.gcode";

            return GVar.Db.GetDataTable(sQuery);
        }

        /// <summary>
        /// Matches receive rows in _mainTable to one sale, adds up their total, amount and dc, and
        /// returns the total. It can also fill _totalInfo and add the matched nidx values to
        /// _prevNidxKeyList and m_NidxList. The matching is done in memory with DataTable.Select.
        /// </summary>
        private double GetReceiveNidxList(DataTable _mainTable, DataTable _saleTable, int _ccode, string _dealdate, int _midx, ref List<int> _prevNidxKeyList,
            DateTime _data_created, bool _bProject = false, int _gcode = 0, string _midxs = "", string _dealdates = "", TotalInfo _totalInfo = null, int _iDealType = -1)
        {
            string sPrevNidxKeys = string.Empty;

            double dTotal = 0, dAmount = 0, dDC = 0;
            DataRow drSale = null;

            // Builds the exclusion list from nidx values claimed by earlier calls. Example: [12,
            // 15] becomes "12, 15". Dealtype 4 skips this, so offset lookups neither exclude nor
            // claim rows.
            if (_iDealType != 4)
            {
                if (_prevNidxKeyList.Count > 0)
                {
                    for (int idx = 0; idx < _prevNidxKeyList.Count; idx++)
                    {
                        sPrevNidxKeys += _prevNidxKeyList[idx] + ", ";
                    }
                }

                if (sPrevNidxKeys != "")
                {
                    sPrevNidxKeys = sPrevNidxKeys.Substring(0, sPrevNidxKeys.Length - 2);
                }
            }

            drSale = null;

            // Looks for a later sale, with a larger midx, for the same customer on the same date,
            // and for the same gcode in project mode. Its data_created becomes the upper end of
            // the time window.
            string sFilter = string.Format("midx > {0} AND ccode = {1} AND dealdate = '{2}'", _midx, _ccode, Convert.ToDateTime(_dealdate).ToString("yyyy-MM-dd"));
            if (_bProject)
            {
                sFilter += string.Format(" AND gcode = {0}", _gcode);
            }

            var foundRows = _saleTable.Select(sFilter);
            if (foundRows.Length > 0)
            {
                drSale = foundRows[0];
            }

            string searchQuery = string.Empty;

            // When a dealtype is given, the whole condition is wrapped in parentheses so that the
            // dealtype test at the end applies to both OR branches.
            if (_iDealType != -1)
                searchQuery += "(";

            if (chkCustomerSearch.IsChecked == false)
            {
                if (!m_receiptOptions.IsPrintReceiveToday)
                {
                    // Receive rows created between this sale and the next one belong to this sale.
                    // Example: a sale at 10:00 followed by one at 11:00 claims rows created from
                    // 10:00 to 11:00. Without a next sale, the window has no upper end.
                    searchQuery += string.Format("(dealdate = '{0:yyyy-MM-dd}' AND dealidx2 = 0 AND ccode = {1}", Convert.ToDateTime(_dealdate), _ccode);
                    if (drSale != null)
                    {
                        if (Convert.ToInt32(drSale["ccode"]) == _ccode)
                        {
                            searchQuery += string.Format(" AND data_created >= '{0:yyyy-MM-dd HH:mm:ss}' AND data_created <= '{1:yyyy-MM-dd HH:mm:ss}'", _data_created, Convert.ToDateTime(drSale["data_created"]));
                        }
                        else
                        {
                            searchQuery += string.Format(" AND data_created >= '{0:yyyy-MM-dd HH:mm:ss}'", _data_created);
                        }
                    }
                    else
                    {
                        searchQuery += string.Format(" AND data_created >= '{0:yyyy-MM-dd HH:mm:ss}'", _data_created);
                    }
                }
                else
                {
                    // With IsPrintReceiveToday, every receive row of that customer on that date
                    // matches, with no time window and no dealidx2 test.
                    searchQuery += string.Format("(dealdate = '{0:yyyy-MM-dd}' AND ccode = {1}", Convert.ToDateTime(_dealdate), _ccode);
                }
            }
            else
            {
                // In customer-search mode the dates come either from the dtpDate range or from the
                // _dealdates list passed through FormatDateListForFilter.
                if (!m_receiptOptions.IsPrintReceiveToday)
                {
                    if (m_receiptOptions.IsReceivableContainReceive)
                        searchQuery += string.Format("(dealdate >= '{0}' AND dealdate <= '{1}' AND dealidx2 = 0 AND ccode = {2}", dtpDate.Text1, dtpDate.Text2, _ccode);
                    else
                        searchQuery += string.Format("(dealdate in ({0}) AND dealidx2 = 0 AND ccode = {1}", FormatDateListForFilter(_dealdates), _ccode);
                    searchQuery += string.Format(" AND data_created >= '{0:yyyy-MM-dd HH:mm:ss}'", _data_created);
                }
                else
                {
                    if (m_receiptOptions.IsReceivableContainReceive)
                        searchQuery += string.Format("(dealdate >= '{0}' AND dealdate <= '{1}' AND dealidx2 = 0 AND ccode = {2}", dtpDate.Text1, dtpDate.Text2, _ccode);
                    else
                        searchQuery += string.Format("(dealdate in ({0}) AND ccode = {1}", FormatDateListForFilter(_dealdates), _ccode);
                }
            }
            // The NOT IN test sits inside the first group only, so rows linked through dealidx or
            // dealidx2 still match even if their nidx was already claimed.
            if (sPrevNidxKeys != "")
            {
                searchQuery += string.Format(" AND nidx NOT IN ({0})", sPrevNidxKeys);
            }
            if (_bProject)
            {
                // _midxs is placed into IN lists, so it must be a comma-separated list of numbers.
                // In project mode both branches also require the same gcode. Otherwise linked rows
                // match whatever their gcode.
                searchQuery += string.Format(" AND gcode = {1}) OR ((dealidx in ({0}) OR dealidx2 in ({0})) AND gcode = {1})", _midxs, _gcode);
            }
            else
            {
                searchQuery += string.Format(") OR dealidx in ({0}) OR dealidx2 in ({0})", _midxs);
            }

            if (_iDealType != -1)
                searchQuery += string.Format(") AND dealtype = {0}", _iDealType);

            // The filter runs against the in-memory table, not the database.
            var foundRows3 = (_mainTable == null ? null : _mainTable.Select(searchQuery));

            DataTable dt = null;

            if (foundRows3.Length > 0)
            {
                dt = foundRows3.CopyToDataTable();
            }

            string sNidxs = string.Empty;

            // compNidx stays true while every matched row has the same nidx as chkNidx, the first
            // nonzero nidx seen. Example: nidx 8 and 8 give true and 8; nidx 8 and 9 give false
            // and 8.
            bool compNidx = true;

            double chkNidx = 0;

            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Claiming the nidx here makes later calls with the same list skip this row,
                    // so whichever sale is processed first keeps a receive row.
                    if (_iDealType != 4 && !_prevNidxKeyList.Contains(Convert.ToInt32(dr["nidx"])))
                    {
                        _prevNidxKeyList.Add(Convert.ToInt32(dr["nidx"]));
                    }

                    dTotal += Convert.ToDouble(dr["total"]);
                    dAmount += Convert.ToDouble(dr["amount"]);
                    dDC += Convert.ToDouble(dr["dc"]);

                    sNidxs += dr["nidx"] + ", ";

                    if (chkNidx == 0)
                    {
                        chkNidx = Convert.ToDouble(dr["nidx"]);
                    }

                    if (chkNidx != Convert.ToDouble(dr["nidx"]))
                    {
                        compNidx = false;
                    }
                }

                if (sNidxs != "")
                {
                    sNidxs = sNidxs.Substring(0, sNidxs.Length - 2);
                }

                // The midx and its nidx list are recorded only outside customer-search mode and
                // only for dealtypes other than 4.
                if (_iDealType != 4 && sNidxs != "")
                {
                    if (chkCustomerSearch.IsChecked == false)
                    {
                        m_NidxList.Add(new KeyValuePair<int, string>(_midx, sNidxs));
                    }
                }

                dt.Dispose();
                dt = null;
            }

            // Dealtype 4 sets only ReceiveTotal_OffSet and leaves the other totals from earlier
            // calls in place.
            if (_totalInfo != null)
            {
                if (_iDealType != 4)
                {
                    _totalInfo.ReceiveAmount = dAmount;
                    _totalInfo.ReceiveDC = dDC;
                    _totalInfo.ReceiveTotal = dTotal;
                    _totalInfo.Compnidx = compNidx;
                    _totalInfo.Nidx = chkNidx;
                    _totalInfo.Nidxs = sNidxs;
                }
                else
                {
                    _totalInfo.ReceiveTotal_OffSet = dTotal;
                }
            }

            // The total is returned whether or not _totalInfo was given.
            return dTotal;
        }
    }
}
