// MJSchedulerReport / MJDaySchedulerReport: 스케줄관리 인쇄(월별 / 일별). Written from their caller (ScheduleManageUC):
// a scheduler report with a title (top centre), the office name (left) and the print date (bottom centre), whose
// appointments print in the font size the screen's settings give.
using System.Drawing;
using DevExpress.XtraReports.UI;
using DevExpress.XtraScheduler.Reporting;

namespace J3Main.BaseClasses.Report
{
    public class MJSchedulerReport : XtraSchedulerReport
    {
        private TopMarginBand TopMargin;
        private PageHeaderBand PageHeader;
        private DetailBand Detail;
        private PageFooterBand PageFooter;
        private BottomMarginBand BottomMargin;
        private XRLabel lblTopCenter;
        private XRLabel lblLeftCenter;
        private XRLabel lblBottomCenter;

        public MJSchedulerReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 일정(약속) 글꼴 크기.
        /// </summary>
        public void SetAppointmentFontSize(float _fSize)
        {
            this.Detail.Font = new Font(this.Detail.Font.FontFamily, _fSize);
        }

        public void SetTopCenterText(string _sText) { this.lblTopCenter.Text = _sText; }
        public void SetLeftCenterText(string _sText) { this.lblLeftCenter.Text = _sText; }
        public void SetBottomCenterText(string _sText) { this.lblBottomCenter.Text = _sText; }

        private void InitializeComponent()
        {
            this.TopMargin = new TopMarginBand() { Name = "TopMargin" };
            this.PageHeader = new PageHeaderBand() { Name = "PageHeader" };
            this.Detail = new DetailBand() { Name = "Detail", Font = new Font("Tahoma", 9.75F) };
            this.PageFooter = new PageFooterBand() { Name = "PageFooter" };
            this.BottomMargin = new BottomMarginBand() { Name = "BottomMargin" };
            this.lblTopCenter = new XRLabel() { Name = "lblTopCenter", TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter };
            this.lblLeftCenter = new XRLabel() { Name = "lblLeftCenter", TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft };
            this.lblBottomCenter = new XRLabel() { Name = "lblBottomCenter", TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter };
            this.PageHeader.Controls.AddRange(new XRControl[] { this.lblTopCenter, this.lblLeftCenter });
            this.PageFooter.Controls.Add(this.lblBottomCenter);
            this.Bands.AddRange(new Band[] { this.TopMargin, this.PageHeader, this.Detail, this.PageFooter, this.BottomMargin });
        }
    }

    /// <summary>
    /// 일별 스케줄 인쇄: 월별과 같은 머리글·바닥글로 일 보기를 찍는다.
    /// </summary>
    public class MJDaySchedulerReport : MJSchedulerReport
    {
    }
}
