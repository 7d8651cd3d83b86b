using DevExpress.XtraPrinting;

namespace J3Main.BaseClasses.Report
{
	
	public partial class AcceptanceCheckReport17 
	{
		/// <summary>
		/// Cell weights match across rows, so stacked rows keep their columns aligned.
		/// </summary>
		private void InitializeComponentPart5() {
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell133)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell133)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell133)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell133)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell133)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell133.Weight = 0.1023695114518327;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell142)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell142)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell142)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell142)).Name = "xrTableCell142";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell142)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell142)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell142)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell142)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell142)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell142)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell142.Weight = 0.08957332252035363;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell145)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell145)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell145)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell145)).Name = "xrTableCell145";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell145)).Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell145)).RowSpan = 2;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell145)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell145)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell145)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell145)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell145)).Text = "두께";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell145)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell145.Weight = 0.08317522805461408;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell147)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell147)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell147)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell147)).Name = "xrTableCell147";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell147)).Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell147)).RowSpan = 2;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell147)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell147)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell147)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell147)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell147)).Text = "5 ± 0.3 ㎜";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell147)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell147.Weight = 0.18554473950644676;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell163)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell163)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell163)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell163)).Name = "xrTableCell163";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell163)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell163)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell163)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell163)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell163)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell163)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell163.Weight = 0.08317522805461408;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness1)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness1)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness1)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness1)).Name = "cDfd_Thickness1";
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness1)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness1)).RowSpan = 2;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness1)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness1)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness1)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness1)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness1)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cDfd_Thickness1.Weight = 0.08637427528748384;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness2)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness2)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness2)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness2)).Name = "cDfd_Thickness2";
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness2)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness2)).RowSpan = 2;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness2)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness2)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness2)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness2)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness2)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cDfd_Thickness2.Weight = 0.08637427528748384;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness3)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness3)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness3)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness3)).Name = "cDfd_Thickness3";
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness3)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness3)).RowSpan = 2;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness3)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness3)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness3)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness3)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDfd_Thickness3)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cDfd_Thickness3.Weight = 0.08637427528748381;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell191)).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
			| DevExpress.XtraPrinting.BorderSide.Bottom)));
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell191)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell191)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell191)).Name = "xrTableCell191";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell191)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell191)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell191)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell191)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell191)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell191)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			this.xrTableCell191.Weight = 0.02175352118351445;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell192)).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
			| DevExpress.XtraPrinting.BorderSide.Bottom)));
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell192)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell192)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell192)).Name = "xrTableCell192";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell192)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell192)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell192)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell192)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell192)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell192)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			this.xrTableCell192.Weight = 0.06462075410396939;
			this.xrTableRow22.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
			this.xrTableCell266,
			this.xrTableCell267,
			this.xrTableCell268,
			this.xrTableCell269,
			this.xrTableCell270,
			this.xrTableCell271,
			this.xrTableCell272,
			this.xrTableCell273,
			this.xrTableCell274,
			this.xrTableCell275,
			this.xrTableCell276});
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow22)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow22)).Name = "xrTableRow22";
			this.xrTableRow22.Weight = 0.18750000000000044D;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell266)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell266)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell266)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell266)).Name = "xrTableCell266";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell266)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell266)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell266)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell266)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell266)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell266)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell266.Weight = 0.0447866612601768;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell267)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell267)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell267)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell267)).Name = "xrTableCell267";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell267)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell267)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell267)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell267)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell267)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell267)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell267.Weight = 0.1023695114518327;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell268)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell268)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell268)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell268)).Name = "xrTableCell268";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell268)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell268)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell268)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell268)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell268)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell268)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell268.Weight = 0.08957332252035363;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell269)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell269)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell269)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell269)).Name = "xrTableCell269";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell269)).Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell269)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell269)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell269)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell269)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell269)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell269.Weight = 0.08317522805461408;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell270)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell270)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell270)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell270)).Name = "xrTableCell270";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell270)).Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell270)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell270)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell270)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell270)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell270)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell270.Weight = 0.18554473950644676;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell271)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell271)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell271)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell271)).Name = "xrTableCell271";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell271)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell271)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell271)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell271)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell271)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell271)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell271.Weight = 0.08317522805461408;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell272)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell272)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell272)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell272)).Name = "xrTableCell272";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell272)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell272)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell272)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell272)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell272)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell272)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell272.Weight = 0.08637427528748384;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell273)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell273)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell273)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell273)).Name = "xrTableCell273";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell273)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell273)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell273)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell273)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell273)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell273)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell273.Weight = 0.08637427528748384;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell274)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell274)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell274)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell274)).Name = "xrTableCell274";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell274)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell274)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell274)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell274)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell274)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell274)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell274.Weight = 0.08637427528748381;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell275)).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
			| DevExpress.XtraPrinting.BorderSide.Bottom)));
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell275)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell275)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell275)).Name = "xrTableCell275";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell275)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell275)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell275)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell275)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell275)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell275)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			this.xrTableCell275.Weight = 0.02175352118351445;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell276)).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
			| DevExpress.XtraPrinting.BorderSide.Bottom)));
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell276)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell276)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell276)).Name = "xrTableCell276";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell276)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell276)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell276)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell276)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell276)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell276)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			this.xrTableCell276.Weight = 0.06462075410396939;
			this.xrTableRow11.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
			this.xrTableCell37,
			this.xrTableCell38,
			this.xrTableCell42,
			this.xrTableCell43,
			this.cDurability1Y,
			this.xrTableCell46,
			this.cDurabilityY,
			this.xrTableCell47});
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow11)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow11)).Name = "xrTableRow11";
			this.xrTableRow11.Weight = 0.7500000000000001D;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell37)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell37)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell37)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell37)).Name = "xrTableCell37";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell37)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell37)).RowSpan = 2;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell37)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell37)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell37)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell37)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell37)).Text = "3";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell37)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell37.Weight = 0.0447866612601768;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell38.Multiline = true;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).Name = "xrTableCell38";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).RowSpan = 2;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).Text = "내구성";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell38.Weight = 0.1023695114518327;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell42.Multiline = true;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).Name = "xrTableCell42";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).RowSpan = 2;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).Text = "문의 개폐 횟수 300 000 회로 할때\r\n문의 개폐가 월활하여야 하고, 그 성능에 영향\r\n을 주는 변화가 생기면 안됨.";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell42.Weight = 0.3582932900814145;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell43)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell43)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell43)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell43.Multiline = true;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell43)).Name = "xrTableCell43";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell43)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell43)).RowSpan = 2;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell43)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell43)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell43)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell43)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell43)).Text = "체크검사\r\nn = 1\r\nAc = 0\r\nRe = 1\r";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell43)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell43.Weight = 0.08317522805461408;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurability1Y)).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
			((DevExpress.XtraReports.UI.XRControl)(this.cDurability1Y)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurability1Y)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.cDurability1Y)).Name = "cDurability1Y";
			((DevExpress.XtraReports.UI.XRControl)(this.cDurability1Y)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 2, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.cDurability1Y)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurability1Y)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurability1Y)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurability1Y)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurability1Y)).Text = "□";
			((DevExpress.XtraReports.UI.XRControl)(this.cDurability1Y)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
			this.cDurability1Y.Weight = 0.12956141293122575;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell46)).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right)));
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell46)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell46)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell46)).Name = "xrTableCell46";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell46)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell46)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell46)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell46)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell46)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell46)).Text = "적   합";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell46)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
			this.xrTableCell46.Weight = 0.12956141293122575;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurabilityY)).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
			((DevExpress.XtraReports.UI.XRControl)(this.cDurabilityY)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurabilityY)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			((DevExpress.XtraReports.UI.XRControl)(this.cDurabilityY)).Name = "cDurabilityY";
			((DevExpress.XtraReports.UI.XRControl)(this.cDurabilityY)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.cDurabilityY)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurabilityY)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurabilityY)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurabilityY)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurabilityY)).Text = "□";
			((DevExpress.XtraReports.UI.XRControl)(this.cDurabilityY)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
			this.cDurabilityY.Weight = 0.02175352118351445;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell47)).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right)));
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell47)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell47)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell47)).Name = "xrTableCell47";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell47)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell47)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell47)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell47)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell47)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell47)).Text = "합   격";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell47)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomCenter;
			this.xrTableCell47.Weight = 0.06462075410396939;
			this.xrTableRow12.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
			this.xrTableCell49,
			this.xrTableCell50,
			this.xrTableCell51,
			this.xrTableCell52,
			this.cDurability1N,
			this.xrTableCell55,
			this.cDurabilityN,
			this.xrTableCell56});
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow12)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow12)).Name = "xrTableRow12";
			this.xrTableRow12.Weight = 0.7500000000000002D;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell49)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell49)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell49)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell49)).Name = "xrTableCell49";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell49)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell49)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell49)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell49)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell49)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell49)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell49.Weight = 0.0447866612601768;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell50)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell50)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell50)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell50)).Name = "xrTableCell50";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell50)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell50)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell50)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell50)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell50)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell50)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell50.Weight = 0.1023695114518327;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell51)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell51)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell51)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell51)).Name = "xrTableCell51";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell51)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell51)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell51)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell51)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell51)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell51)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell51.Weight = 0.3582932900814145;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell52)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell52)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell52)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell52)).Name = "xrTableCell52";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell52)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell52)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell52)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell52)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell52)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell52)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell52.Weight = 0.08317522805461408;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurability1N)).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
			| DevExpress.XtraPrinting.BorderSide.Bottom)));
			((DevExpress.XtraReports.UI.XRControl)(this.cDurability1N)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurability1N)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.cDurability1N)).Name = "cDurability1N";
			((DevExpress.XtraReports.UI.XRControl)(this.cDurability1N)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 1, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.cDurability1N)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurability1N)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurability1N)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurability1N)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurability1N)).Text = "□";
			((DevExpress.XtraReports.UI.XRControl)(this.cDurability1N)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			this.cDurability1N.Weight = 0.12956141293122575;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell55)).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
			| DevExpress.XtraPrinting.BorderSide.Bottom)));
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell55)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell55)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell55)).Name = "xrTableCell55";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell55)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell55)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell55)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell55)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell55)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell55)).Text = "부적합";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell55)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			this.xrTableCell55.Weight = 0.12956141293122575;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurabilityN)).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom)));
			((DevExpress.XtraReports.UI.XRControl)(this.cDurabilityN)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurabilityN)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			((DevExpress.XtraReports.UI.XRControl)(this.cDurabilityN)).Name = "cDurabilityN";
			((DevExpress.XtraReports.UI.XRControl)(this.cDurabilityN)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.cDurabilityN)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurabilityN)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurabilityN)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurabilityN)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.cDurabilityN)).Text = "□";
			((DevExpress.XtraReports.UI.XRControl)(this.cDurabilityN)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			this.cDurabilityN.Weight = 0.02175352118351445;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell56)).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell56)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell56)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell56)).Name = "xrTableCell56";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell56)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell56)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell56)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell56)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell56)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell56)).Text = "불합격";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell56)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			this.xrTableCell56.Weight = 0.06462075410396939;
			((DevExpress.XtraReports.UI.XRControl)(this.TopMargin)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.TopMargin)).HeightF = 70F;
			((DevExpress.XtraReports.UI.XRControl)(this.TopMargin)).Name = "TopMargin";
			((DevExpress.XtraReports.UI.XRControl)(this.TopMargin)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.TopMargin)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			((DevExpress.XtraReports.UI.XRControl)(this.BottomMargin)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.BottomMargin)).HeightF = 60F;
			((DevExpress.XtraReports.UI.XRControl)(this.BottomMargin)).Name = "BottomMargin";
			((DevExpress.XtraReports.UI.XRControl)(this.BottomMargin)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.BottomMargin)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			((DevExpress.XtraReports.UI.XRControl)(this.PageHeader)).Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
			this.xrTable4,
			this.xrTable3,
			this.hline_pgheader_top,
			this.xrTable2});
			((DevExpress.XtraReports.UI.XRControl)(this.PageHeader)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.PageHeader)).HeightF = 45F;
			((DevExpress.XtraReports.UI.XRControl)(this.PageHeader)).Name = "PageHeader";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTable4)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTable4)).LocationFloat = new DevExpress.Utils.PointFloat(728F, 0F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTable4)).Name = "xrTable4";
			this.xrTable4.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
			this.xrTableRow19});
			((DevExpress.XtraReports.UI.XRControl)(this.xrTable4)).SizeF = new System.Drawing.SizeF(2F, 45F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow19)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow19)).BorderWidth = 1F;
			this.xrTableRow19.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
			this.xrTableCell32});
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow19)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow19)).Name = "xrTableRow19";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow19)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow19)).StylePriority.UseBorderWidth = false;
			this.xrTableRow19.Weight = 0.022199401145655124D;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell32)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell32)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell32)).Name = "xrTableCell32";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell32)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell32)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell32)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell32.Weight = 0.9710741378746898;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTable3)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTable3)).LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTable3)).Name = "xrTable3";
			this.xrTable3.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
			this.xrTableRow9});
			((DevExpress.XtraReports.UI.XRControl)(this.xrTable3)).SizeF = new System.Drawing.SizeF(2F, 45F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow9)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow9)).BorderWidth = 1F;
			this.xrTableRow9.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
			this.xrTableCell31});
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow9)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow9)).Name = "xrTableRow9";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow9)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow9)).StylePriority.UseBorderWidth = false;
			this.xrTableRow9.Weight = 0.025370744166463D;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell31)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell31)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell31)).Name = "xrTableCell31";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell31)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell31)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell31)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell31.Weight = 0.9710741378746898;
			((DevExpress.XtraReports.UI.XRControl)(this.hline_pgheader_top)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.hline_pgheader_top)).LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
			((DevExpress.XtraReports.UI.XRControl)(this.hline_pgheader_top)).Name = "hline_pgheader_top";
			this.hline_pgheader_top.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
			this.xrTableRow8});
			((DevExpress.XtraReports.UI.XRControl)(this.hline_pgheader_top)).SizeF = new System.Drawing.SizeF(730F, 2F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow8)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow8)).BorderWidth = 1F;
			this.xrTableRow8.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
			this.xrTableCell29});
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow8)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow8)).Name = "xrTableRow8";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow8)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow8)).StylePriority.UseBorderWidth = false;
			this.xrTableRow8.Weight = 0.019515957051125382D;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell29)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell29)).Font = new System.Drawing.Font("맑은 고딕", 9F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell29)).Name = "xrTableCell29";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell29)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell29)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell29)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell29.Weight = 0.9710741378746898;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTable2)).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
			((DevExpress.XtraReports.UI.XRControl)(this.xrTable2)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTable2)).LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTable2)).Name = "xrTable2";
			this.xrTable2.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
			this.xrTableRow6,
			this.xrTableRow56});
			((DevExpress.XtraReports.UI.XRControl)(this.xrTable2)).SizeF = new System.Drawing.SizeF(730.0001F, 35F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTable2)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow6)).Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableRow6.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
			this.xrTableCell5,
			this.xrTableCell6,
			this.xrTableCell7,
			this.xrTableCell8,
			this.xrTableCell9,
			this.xrTableCell12});
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow6)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow6)).Name = "xrTableRow6";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow6)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow6)).StylePriority.UseBorderWidth = false;
			this.xrTableRow6.Weight = 0.15478112334524252D;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
			| DevExpress.XtraPrinting.BorderSide.Bottom)));
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).Name = "xrTableCell5";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).RowSpan = 2;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).StylePriority.UseBorders = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).Text = "no";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell5.Weight = 0.11620971167265517;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell6)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell6)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell6)).Name = "xrTableCell6";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell6)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell6)).RowSpan = 2;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell6)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell6)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell6)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell6)).Text = "검사항목";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell6)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell6.Weight = 0.26562220158884525;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell7)).Dpi = 100F;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell7)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell7)).Name = "xrTableCell7";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell7)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell7)).RowSpan = 2;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell7)).StylePriority.UseFont = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell7)).StylePriority.UsePadding = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell7)).StylePriority.UseTextAlignment = false;
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell7)).Text = "품질기준";
			((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell7)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell7.Weight = 0.9296774741751959;
		}
	}
}
