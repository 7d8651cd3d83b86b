// OrderDailyReportUC's two calls no file of the first commit defined for it: the delivery info of
// the order lines (AddDeliveryInfoColumnsDetail, as SaleOrderFindWindow fills it for one order) and
// the delivery-request sheets (DeliveryRequest_Det, the AllalorDeliveryRequest report a customer,
// shown in one preview as the Allalor picking list is).
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using DevExpress.XtraReports.UI;
using MjWpfForms;
using J3Main.BaseClasses.Report;

namespace J3Main
{
    public partial class OrderDailyReportUC : MdiChildCommon
    {
        /// <summary>
        /// With "수주납품내역조회" on, each order line gets "dealdate(qty), ..." of its deliveries
        /// (sale_ord_sd / buy_ord_sd, dealtype 0) in delivery_info.
        /// </summary>
        private void AddDeliveryInfoColumnsDetail(DataTable _dtTable)
        {
            if (saleOrdForm.GetValue("수주납품내역조회", "False") != "True")
                return;

            if (!_dtTable.Columns.Contains("delivery_info"))
                _dtTable.Columns.Add("delivery_info", typeof(string));

            string midxList = string.Join(",", _dtTable.Rows.Cast<DataRow>()
                .Select(r => GMod.ConvertToInt(r["midx"].ToString())).Where(m => m > 0).Distinct());
            if (midxList == string.Empty)
                return;

            var sb = new StringBuilder();
            sb.AppendFormat("SELECT midx, seq, dealdate, dealqty FROM {0}", m_BizMode == BizMode.BUY ? "buy_ord_sd" : "sale_ord_sd");
            sb.AppendFormat(" WHERE midx IN ({0}) AND dealtype = 0 ORDER BY midx, seq, dealdate", midxList);
            DataTable dtTemp = GVar.Db.GetDataTable(sb.ToString());
            if (dtTemp == null)
                return;

            foreach (DataRow d in _dtTable.Rows)
            {
                var infos = dtTemp.Select(string.Format("midx = {0} AND seq = {1}", GMod.ConvertToInt(d["midx"].ToString()), GMod.ConvertToInt(d["seq"].ToString())))
                    .Select(r => string.Format("{0:yyyy-MM-dd}({1})", r["dealdate"], r["dealqty"]));
                d["delivery_info"] = string.Join(", ", infos);
            }
            _dtTable.AcceptChanges();
            dtTemp.Dispose();
        }

        /// <summary>
        /// One AllalorDeliveryRequest a customer's table, all pages in one preview.
        /// </summary>
        private void DeliveryRequest_Det(DataTable[] _dtTables)
        {
            XtraReport report = new XtraReport();

            ProgressDialog dialog = new ProgressDialog();
            dialog.Show(this.Owner, "납품요청서 출력중..", _dtTables.Length);

            foreach (DataTable dt in _dtTables)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    XtraReport sheet = new AllalorDeliveryRequest(dt);
                    sheet.PaperKind = System.Drawing.Printing.PaperKind.A4;
                    sheet.CreateDocument();
                    report.Pages.AddRange(sheet.Pages);
                }
                dialog.Increase();
            }
            dialog.Close();

            report.PrintingSystem.ContinuousPageNumbering = false;

            DevExpress.Xpf.Printing.DocumentPreviewWindow window = new DevExpress.Xpf.Printing.DocumentPreviewWindow();
            window.Owner = Window.GetWindow(this);

            MjWpfControls.MjXtraReportPreviewModel model = new MjWpfControls.MjXtraReportPreviewModel(report, window);
            model.IsOpenButtonVisible = false;
            model.IsSaveButtonVisible = false;
            model.IsDocumentMapVisible = false;
            model.IsSendVisible = false;

            window.Model = model;
            window.WindowState = WindowState.Maximized;
            window.ShowDialog();
        }
    }
}
