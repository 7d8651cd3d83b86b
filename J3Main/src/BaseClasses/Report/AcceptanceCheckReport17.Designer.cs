namespace J3Main.BaseClasses.Report
{
    /// <summary>
    /// 출고검수서 17형
    /// </summary>
    public partial class AcceptanceCheckReport17 : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// 체크박스 표시
        /// </summary>
        /// <param name="sCheckBox"></param>
        /// <param name="bChkY"></param>
        private void SetCheckBox(string sCheckBox, bool bChkY)
        {
            DevExpress.XtraReports.UI.XRTableCell cellY = (DevExpress.XtraReports.UI.XRTableCell)this.FindControl(sCheckBox + "Y", true);
            DevExpress.XtraReports.UI.XRTableCell cellN = (DevExpress.XtraReports.UI.XRTableCell)this.FindControl(sCheckBox + "N", true);

            if (bChkY)
            {
                cellY.Text = "■";
                cellN.Text = "□";
            }
            else
            {
                cellY.Text = "□";
                cellN.Text = "■";
            }
        }

        /// <summary>
        /// 텍스트박스
        /// </summary>
        /// <param name="sTextBox"></param>
        /// <param name="sValue"></param>
        private void SetTextBox(string sTextBox, string sValue)
        {
            DevExpress.XtraReports.UI.XRTableCell cellText = (DevExpress.XtraReports.UI.XRTableCell)this.FindControl(sTextBox, true);
            cellText.Text = string.Format("{0:#,###.#}", GMod.ConvertToDouble(sValue));
        }

        /// <summary> 
        /// 사용중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
