// 주문등록(SaleOrderSaveUC)에서 부르지만 어느 파일에도 없는 것들: 해상물류(AddonAllalor)의 첨부파일(경로 고르기/열기/지우기,
// 서버 사본 받기 — OrderNoticeSaveWindow와 같은 길, 주문 첨부 구역 FtpPositionType.SALE_ORDER), 발주서 출력(있는 보고서
// AllalorOrderDraftReport_2023 / _New), 창고이동(출고·입고 사업장/창고를 골라 고른 줄을 stock_move로 — btnInvnMoveWork_Ch_Click의
// 이동 한 줄과 같다), 이동 표의 빈 틀, 공구 주문서 인쇄의 품목 한 줄(GetProductInfo).
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using DevExpress.XtraReports.UI;
using J3Main.BaseClasses;
using J3Main.BaseClasses.Report;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    public partial class SaleOrderSaveUC
    {
        /// <summary>이동(또는 이동계획) 행을 만들 빈 표 (InvnMoveWork_Ch_Det가 Clone해 쓴다).</summary>
        private void SetMoveEmptyTable(bool _isInvnMovePlan)
        {
            // The schema comes from StockMovePlanTable for a move plan and from StockMoveTable
            // otherwise, and only its empty DataTable is kept. Each call replaces m_MoveTable, so
            // the previous table is disposed first, and InvnMoveWork_Ch_Det clones whichever
            // schema was set last.
            TableBase tbMove = _isInvnMovePlan ? (TableBase)new StockMovePlanTable(GVar.Db) : new StockMoveTable(GVar.Db);
            if (m_MoveTable != null) m_MoveTable.Dispose();
            m_MoveTable = tbMove.GetEmptyDataTable();
        }

        #region 첨부파일
        /// <summary>
        /// 서버의 첨부파일을 받아야 하는지: 로컬에 원본도 받은 사본도 없으면 m_DownFileName[0]에 저장된 경로를 넣고 true
        /// (FileDownload가 그것을 받는다, OrderNoticeSaveWindow와 같은 순서).
        /// </summary>
        private bool FileDownYn(DataRow _nRow)
        {
            // m_DownFileName[0] is cleared before any check, so a false return never leaves an
            // earlier name behind for FileDownload to fetch.
            string stored = _nRow["attachment_moto"].ToString();
            m_DownFileName[0] = "";
            // There is nothing to download when no path is stored, or when the path resolved
            // through ModFtpFile.GetImageUri already exists on this machine.
            if (stored == "" || File.Exists(new Uri(ModFtpFile.GetImageUri(stored)).LocalPath)) return false;
            // A copy fetched earlier into m_sLocalFilePath under the DownFileName naming rule also
            // counts as present, so the same file is not downloaded twice.
            if (File.Exists(Path.Combine(m_sLocalFilePath, DownFileName(_nRow["midx"].ToString(), stored)))) return false;
            m_DownFileName[0] = stored;
            return true;
        }

        /// <summary>
        /// Builds the local name of a downloaded copy from the segment name for the sale-order
        /// position and current m_bizMode, then the master index, an underscore and the file-name
        /// part of the stored path. For example, midx "120" and stored "C:\docs\bl.pdf" give the
        /// segment name followed by "120_bl.pdf".
        /// </summary>
        private string DownFileName(string _midx, string _stored)
        {
            return ModFtpFile.GetSegmentName((int)FtpPositionType.SALE_ORDER, m_bizMode) + _midx + "_" + Path.GetFileName(_stored);
        }

        /// <summary>
        /// This needs FileDownYn to have returned true for the same row, so that m_DownFileName[0]
        /// holds the stored path. The wait dialog shows that file's name while ModFtpFile.Download
        /// fetches it under the row's midx.
        /// </summary>
        private void FileDownload(DataRow _nRow)
        {
            WaitDialog wait = new WaitDialog(Owner, "[" + Path.GetFileName(m_DownFileName[0]) + "]" + Properties.Resources.Str05967);
            ModFtpFile.Download(m_DownFileName, _nRow["midx"].ToString(), (int)FtpPositionType.SALE_ORDER, m_bizMode);
            wait.Close();
        }

        /// <summary>첨부파일 고르기: 저장된 주문이면 바로 고쳐 올린다 (SaleOrderMstTable.UpdateField가 바뀐 파일을 업로드).</summary>
        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            // All attachment buttons do nothing unless m_bAllalorOptionYn is set.
            if (!m_bAllalorOptionYn) return;
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog { InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) };
            if (dlg.ShowDialog() != true) return;
            // Catches a name typed into the dialog that does not exist on disk before it is stored
            // as the attachment.
            if (!File.Exists(dlg.FileName))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04393, "");
                return;
            }
            SetAttachment(dlg.FileName);
        }

        private void btnPathClear_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bAllalorOptionYn) return;
            // Clearing uses the same path as choosing a file, so on a saved order the old server
            // copy is also deleted.
            SetAttachment(string.Empty);
        }

        private void SetAttachment(string _path)
        {
            // The previous path is captured before it is overwritten, because the server copy to
            // delete afterwards is found by that old path.
            string old = m_dtRowMst["attachment_moto"].ToString();
            txtAttachment_moto.Text = _path;
            m_dtRowMst["attachment_moto"] = _path;
            // The change flag is set along with the path; per the summary, UpdateField uses it to
            // upload the changed file.
            m_dtRowMst["attachment_moto_change"] = 1;
            // On an unsaved order (MasterIndex -1), only the master row and the textbox change,
            // and nothing is written to the database here.
            if (MasterIndex == -1) return;
            if (!UpdateMaster("attachment_moto"))
            {
                // RejectChanges rolls back every pending change in the master row, not only these
                // two fields. The textbox is then reset from the restored value, so the screen
                // matches the row.
                m_dtRowMst.RejectChanges();
                txtAttachment_moto.Text = m_dtRowMst["attachment_moto"].ToString();
                return;
            }
            // 바꾸거나 지운 이전 파일의 서버 사본은 지운다
            if (old != "" && old != _path) ModFtpFile.FileDelete(old, MasterIndex.ToString(), (int)FtpPositionType.SALE_ORDER, m_bizMode);
        }

        /// <summary>첨부파일 열기: 고른 경로 그대로, 없으면 서버에서 받은 사본.</summary>
        private void btnFileOpen_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bAllalorOptionYn || txtAttachment_moto.Text.Length == 0) return;
            string path = txtAttachment_moto.Text;
            // The textbox holds the full path chosen on the machine that attached the file. When
            // that path is missing here, the downloaded copy's name is rebuilt from txtMidx and
            // the same path.
            if (!File.Exists(path)) path = Path.Combine(m_sLocalFilePath, DownFileName(txtMidx.Text, txtAttachment_moto.Text));
            if (!File.Exists(path))
            {
                MessageBox.Show("해당 파일을 찾을 수 없습니다.", "확인");
                return;
            }
            // UseShellExecute opens the file with the application associated with its type.
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }
        #endregion

        #region 발주서 출력
        private void btnAllalorOrderDraft_Click(object sender, RoutedEventArgs e)
        {
            // The two order-draft buttons differ only in the report class. The lambda delays
            // constructing the report until ShowAllalorReport has confirmed that the order is
            // saved.
            ShowAllalorReport(() => new AllalorOrderDraftReport_2023(MasterIndex));
        }

        private void btnAllalorOrderDraft_New_Click(object sender, RoutedEventArgs e)
        {
            ShowAllalorReport(() => new AllalorOrderDraftReport_New(MasterIndex));
        }

        /// <summary>판매 주문의 Proforma / Commercial invoice: 이 양식의 보고서는 원본에 없다 (있는 해상물류 보고서는 모두 발주서다).</summary>
        private void btnAllalorProforma_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("Proforma Invoice 양식이 없습니다.", "");
        }

        private void btnAllalorCommercial_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("Commercial Invoice 양식이 없습니다.", "");
        }

        /// <summary>저장된 주문의 보고서를 미리보기로 (OrderDailyReportUC의 납품요청서와 같은 창).</summary>
        private void ShowAllalorReport(Func<XtraReport> _create)
        {
            // Reports are built from MasterIndex, so an unsaved order (-1) gets a message and no
            // report object is created.
            if (MasterIndex == -1)
            {
                MessageBox.Show(Properties.Resources.Str06665);
                return;
            }
            XtraReport report = _create();
            // The paper size is set to A4 before CreateDocument, so the pages are laid out at that
            // size.
            report.PaperKind = System.Drawing.Printing.PaperKind.A4;
            report.CreateDocument();
            DevExpress.Xpf.Printing.DocumentPreviewWindow window = new DevExpress.Xpf.Printing.DocumentPreviewWindow { Owner = Window.GetWindow(this) };
            MjWpfControls.MjXtraReportPreviewModel model = new MjWpfControls.MjXtraReportPreviewModel(report, window);
            // The open, save, document-map and send commands are hidden in the preview.
            model.IsOpenButtonVisible = false;
            model.IsSaveButtonVisible = false;
            model.IsDocumentMapVisible = false;
            model.IsSendVisible = false;
            window.Model = model;
            window.WindowState = WindowState.Maximized;
            window.ShowDialog();
        }
        #endregion

        #region 창고이동
        private void cmbOffice_out_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means this is the first selection rather than a change, so the
            // warehouse list is not refilled. It is also not refilled when the office selection is
            // cleared.
            if (e.RemovedItems.Count == 0 || cmbOffice_out.SelectedValue == null) return;
            FillComboBoxUtil.Fill(cmbStoreHouses_out, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice_out.SelectedValue.ToString()), ""), FillComboBoxUtil.TopItemType.NONE, null);
        }

        private void cmbOffice_in_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbOffice_in.SelectedValue == null) return;
            FillComboBoxUtil.Fill(cmbStoreHouses_in, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice_in.SelectedValue.ToString()), ""), FillComboBoxUtil.TopItemType.NONE, null);
        }

        /// <summary>출고와 입고가 같은 창고면 이동할 수 없으니 단추를 끈다.</summary>
        private void cmbStoreHouses_out_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnInvnMoveWork.IsEnabled = !IsSameMoveStorehouse();
        }

        private void cmbStoreHouses_in_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnInvnMoveWork.IsEnabled = !IsSameMoveStorehouse();
        }

        private bool IsSameMoveStorehouse()
        {
            // This is true only when both offices and both warehouses are selected and equal. A
            // null on the out side counts as different. For example, offices 1/1 with warehouses
            // 3/3 give true and the button is disabled, while offices 1/2 with warehouses 3/3 give
            // false.
            return cmbOffice_out.SelectedValue != null && Equals(cmbOffice_out.SelectedValue, cmbOffice_in.SelectedValue)
                && cmbStoreHouses_out.SelectedValue != null && Equals(cmbStoreHouses_out.SelectedValue, cmbStoreHouses_in.SelectedValue);
        }

        /// <summary>고른 줄(수량 0 초과)을 오늘 날짜로 출고 사업장·창고에서 입고 사업장·창고로 옮긴다.</summary>
        private void btnInvnMoveWork_Click(object sender, RoutedEventArgs e)
        {
            // The counter is reset here because InvnMoveWork_Ch_Valid adds to it. It counts the
            // selected rows whose qty is above zero, after deselecting the last grid row.
            m_dMoveTotalCnt = 0;
            // The button's enable rule is checked again here, so the click does nothing when a
            // warehouse is missing or both sides are the same.
            if (cmbStoreHouses_out.SelectedValue == null || cmbStoreHouses_in.SelectedValue == null || IsSameMoveStorehouse()) return;
            if (!InvnMoveWork_Ch_Valid()) return;

            // Unlike btnInvnMoveWork_Ch_Click, the out and in offices are taken from separate
            // combos and may differ.
            int ocodeOut = GMod.ConvertToInt(cmbOffice_out.SelectedValue), ocodeIn = GMod.ConvertToInt(cmbOffice_in.SelectedValue);
            int scodeOut = GMod.ConvertToInt(cmbStoreHouses_out.SelectedValue), scodeIn = GMod.ConvertToInt(cmbStoreHouses_in.SelectedValue);
            SetMoveEmptyTable(false);
            StockMoveTable tbMove = new StockMoveTable(GVar.Db);
            double done = 0;
            ProgressDialog pg = new ProgressDialog();
            // The progress maximum is the count from validation. Rows that fail the qty check
            // below skip Increase, so the bar ends at that count.
            pg.Show(Owner, "창고이동 처리중...", m_dMoveTotalCnt);
            foreach (object obj in dataGrid1.SelectedItems)
            {
                DataRow r = ((DataRowView)obj).Row;
                // Rows with zero or negative qty are skipped, which is the same filter validation
                // used to count them.
                if (GMod.ConvertToDouble(r["qty"]) <= 0) continue;
                DataRow move = tbMove.GetNewRow(m_MoveTable.Clone());
                // The move is always dated today, stored as yyyy-MM-dd text.
                move["dealdate"] = DateTime.Today.ToString("yyyy-MM-dd");
                move["ocode_o"] = ocodeOut;
                move["ocode_i"] = ocodeIn;
                move["scode_o"] = scodeOut;
                move["scode_i"] = scodeIn;
                move["pcode"] = r["pcode"];
                move["qty"] = r["qty"];
                move["qty_box"] = r["box_qty"];
                move["qty_bowl"] = r["bowl_qty"];
                move["qty_ea"] = r["pce_qty"];
                move["price"] = r["price"];
                move["remarks"] = string.Empty;
                move["data_creator"] = GVar.LoginUser.UserCode;
                move["data_updater"] = GVar.LoginUser.UserCode;
                move.AcceptChanges();
                // done counts only successful inserts. A failed insert moves on to the next row,
                // and the final message reports done out of the validated total.
                if (tbMove.InsertRow(move, false)) done++;
                pg.Increase();
            }
            pg.Close();
            MessageBox.Show("※ 처리대상 " + m_dMoveTotalCnt.ToString() + "건 중 " + done.ToString() + "건 성공", "확인");
        }
        #endregion

        /// <summary>
        /// 공구 주문서 인쇄의 품목 한 줄: 주문 줄의 수량·금액, 바코드(인쇄 설정의 바코드 종류), 규격 길이, 비고 (ReceiptOptionWindow는 설정을 담는 데만 쓴다).
        /// </summary>
        private ProductInfo GetProductInfo(DataRow _row, ReceiptOptionWindow _option)
        {
            // The spec text is cut to NormLen2 characters only when that setting is positive and
            // shorter than the text. For example, NormLen2 5 with "120x80mm" gives "120x8".
            string norm = _row["pnorm"].ToString();
            if (_option.NormLen2 > 0 && _option.NormLen2 < norm.Length) norm = norm.Substring(0, _option.NormLen2);
            string barcode = string.Empty;
            if (_option.IsPrintBarcode)
            {
                // The barcode type selects the source column: types 0 and 4 use pce_bcode1, type 1
                // uses pcode2 and type 2 uses pcode1. Any other type, or barcode printing turned
                // off, leaves the barcode empty.
                switch (_option.PrintBarcodeType)
                {
                    case 0:
                    case 4: barcode = " " + _row["pce_bcode1"]; break;
                    case 1: barcode = " " + _row["pcode2"]; break;
                    case 2: barcode = " " + _row["pcode1"]; break;
                }
            }
            // ProductInfo takes its arguments by position. The order date comes from the date
            // picker rather than the row, the barcode is passed once with its leading space and
            // once trimmed, and remarks is passed twice. Unused slots are filled with "" or 0.
            return new ProductInfo(GMod.ConvertToInt(_row["pcode"]), dtpOrdDate.DateText, barcode, _row["pname"].ToString(), norm, _row["unit_det"].ToString(),
                GMod.ConvertToDouble(_row["qty"]), GMod.ConvertToDouble(_row["price"]), GMod.ConvertToDouble(_row["sup_amt"]), GMod.ConvertToDouble(_row["vat"]),
                GMod.ConvertToDouble(_row["dc"]), _row["remarks"].ToString(), _row["prod_remarks"].ToString(), GMod.ConvertToDouble(_row["box_qty"]),
                GMod.ConvertToDouble(_row["pce_qty"]), GMod.ConvertToDouble(_row["bowl_qty"]), _row["user_define1"].ToString(), barcode.Trim(), "", 0d, "",
                _row["user_define2"].ToString(), _row["user_define3"].ToString(), _row["user_define4"].ToString(), _row["user_define5"].ToString(),
                _row["user_define6"].ToString(), _row["user_define7"].ToString(), _row["user_define8"].ToString(), _row["user_define9"].ToString(),
                _row["user_define10"].ToString(), "", _row["remarks"].ToString(), "", "", "", 0d, "", "", "", 0d, "", GMod.ConvertToInt(_row["tax_type"]),
                0d, "", GMod.ConvertToDouble(_row["packqty"]), GMod.ConvertToDouble(_row["bowlpackqty"]), "");
        }
    }
}
