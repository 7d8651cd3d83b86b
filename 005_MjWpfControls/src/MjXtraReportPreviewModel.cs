// MjWpfControls.MjXtraReportPreviewModel: the preview model the maker's report windows show: a
// report and the preview window or control that shows it (the buttons' visibility is the model's).
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;

namespace MjWpfControls
{
    public class MjXtraReportPreviewModel : XtraReportPreviewModel
    {
        public MjXtraReportPreviewModel(XtraReport report, object previewControl = null) : base(report)
        {
            PreviewControl = previewControl;
        }

        public object PreviewControl { get; }
    }
}
