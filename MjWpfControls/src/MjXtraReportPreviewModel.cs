// MjWpfControls.MjXtraReportPreviewModel: the preview model the maker's report windows show: a
// report and the preview window or control that shows it (the buttons' visibility is the model's).
// bPrintResult turns true once the report's document has gone to a printer.
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports;

namespace MjWpfControls
{
    public class MjXtraReportPreviewModel : XtraReportPreviewModel
    {
        public MjXtraReportPreviewModel(IReport report, object previewControl = null) : base(report)
        {
            PreviewControl = previewControl;
            if (PrintingSystem != null)
                PrintingSystem.EndPrint += (s, e) => bPrintResult = true;
        }

        public object PreviewControl { get; }
        public bool bPrintResult { get; private set; }
    }
}
