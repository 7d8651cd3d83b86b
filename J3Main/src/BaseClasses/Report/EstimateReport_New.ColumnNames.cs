/*
 * Builds the column headers for an estimate report and supplies print-time helpers for its cells.
 * SetColumnsName first turns each data key in Report_Col_Name into a display label, in place. It
 * then copies each label into header cell ph_1 to ph_25, choosing the cell by the number at the
 * same index in Report_Col_Sort. Control_BeforePrint blanks zero-valued table cells, and
 * GetLineCount estimates how many text lines a cell needs.
 */
namespace J3Main.BaseClasses.Report {
	public partial class EstimateReport_New : DevExpress.XtraReports.UI.XtraReport {

		/// <summary>
		/// Overwrites the keys, so a second call no longer matches them and leaves the labels as
		/// they are. Keys with no case are kept unchanged and become their own header text.
		/// </summary>
		private void SetColumnsName() {
			for (int i = 0; i < Report_Col_Name.Length; i++) {
				switch (Report_Col_Name[i]) {
					case "pname":
						Report_Col_Name[i] = "상품명";
						break;

					case "pnorm":
						Report_Col_Name[i] = "규격";
						break;

					case "pce_bcode1":
						Report_Col_Name[i] = "바코드";
						break;

					case "unit":
						Report_Col_Name[i] = "단위";
						break;

					// The two m_Items values are unboxed with direct casts, so a missing entry or
					// a different stored type throws here. A display type of 0 gives the plain
					// box/loose label, and any other value gives the total-quantity label.
					// GVar.IsBowlUse adds the bowl unit to either form.
					case "qty":
						//수량을박스낱개로 사용유무
						if ((bool)m_Items["견적서인쇄_수량을박스낱개로"]) {
							//수량을박스낱개로(일반+볼)
							if ((int)m_Items["견적서인쇄_수량표시type"] == 0) {
								//PGK 볼사용이면
								if (GVar.IsBowlUse) {
									Report_Col_Name[i] = "박스/볼/낱개";
								}else {
									Report_Col_Name[i] = "박스/낱개";
								}
							}
							//수량을박스낱개로(일반+볼)(총수량)
							else {
								//PGK 볼사용이면
								if (GVar.IsBowlUse) {

									Report_Col_Name[i] = "박스/볼/낱개(총수량)";

								}else {
									Report_Col_Name[i] = "박스/낱개(총수량)";
								}
							}
						}
						//일반 수량
						else {
							Report_Col_Name[i] = "수량";
						}
						break;

					// Both keys share one label, as do maker and maker_name below.
					case "boxqty":
					case "packqty":
						Report_Col_Name[i] = "박스내품";
						break;

					case "dc":
						Report_Col_Name[i] = "할인";
						break;

					case "price":
						Report_Col_Name[i] = "단가";
						break;

					case "maker":
					case "maker_name":
						Report_Col_Name[i] = "메이커";
						break;

					case "sup_amt":
						Report_Col_Name[i] = "금액";
						break;

					case "vat":
						Report_Col_Name[i] = "세액";
						break;

					case "tot_amt":
						Report_Col_Name[i] = "합계";
						break;

					case "remarks":
						Report_Col_Name[i] = "비고";
						break;

					case "pcode2":
						Report_Col_Name[i] = "관리코드";
						break;

					case "pcode1":
						Report_Col_Name[i] = "상품코드";
						break;

					// A configured name replaces the label when it is not empty. Otherwise the
					// resource string gets the field's number, so an unset user_define3 becomes
					// Str01794 followed by "3". The other nine cases repeat this with their own
					// setting key and suffix.
					case "user_define1":
						string customLabel1 = GVar.ConfigDB.GetValue("상품추가항목명칭_1", "");
						if (customLabel1 != string.Empty) {
							Report_Col_Name[i] = customLabel1;
						}
						else
							Report_Col_Name[i] = J3Main.Properties.Resources.Str01794 + "1";
						break;

					case "user_define2":
						string customLabel2 = GVar.ConfigDB.GetValue("상품추가항목명칭_2", "");
						if (customLabel2 != string.Empty) {
							Report_Col_Name[i] = customLabel2;
						}
						else
							Report_Col_Name[i] = J3Main.Properties.Resources.Str01794 + "2";
						break;

					case "user_define3":
						string customLabel3 = GVar.ConfigDB.GetValue("상품추가항목명칭_3", "");
						if (customLabel3 != string.Empty) {
							Report_Col_Name[i] = customLabel3;
						}
						else
							Report_Col_Name[i] = J3Main.Properties.Resources.Str01794 + "3";
						break;

					case "user_define4":
						string customLabel4 = GVar.ConfigDB.GetValue("상품추가항목명칭_4", "");
						if (customLabel4 != string.Empty) {
							Report_Col_Name[i] = customLabel4;
						}
						else
							Report_Col_Name[i] = J3Main.Properties.Resources.Str01794 + "4";
						break;

					case "user_define5":
						string customLabel5 = GVar.ConfigDB.GetValue("상품추가항목명칭_5", "");
						if (customLabel5 != string.Empty) {
							Report_Col_Name[i] = customLabel5;
						}
						else
							Report_Col_Name[i] = J3Main.Properties.Resources.Str01794 + "5";
						break;

					case "user_define6":
						string customLabel6 = GVar.ConfigDB.GetValue("상품추가항목명칭_6", "");
						if (customLabel6 != string.Empty) {
							Report_Col_Name[i] = customLabel6;
						}
						else
							Report_Col_Name[i] = J3Main.Properties.Resources.Str01794 + "6";
						break;

					case "user_define7":
						string customLabel7 = GVar.ConfigDB.GetValue("상품추가항목명칭_7", "");
						if (customLabel7 != string.Empty) {
							Report_Col_Name[i] = customLabel7;
						}
						else
							Report_Col_Name[i] = J3Main.Properties.Resources.Str01794 + "7";
						break;

					case "user_define8":
						string customLabel8 = GVar.ConfigDB.GetValue("상품추가항목명칭_8", "");
						if (customLabel8 != string.Empty) {
							Report_Col_Name[i] = customLabel8;
						}
						else
							Report_Col_Name[i] = J3Main.Properties.Resources.Str01794 + "8";
						break;

					case "user_define9":
						string customLabel9 = GVar.ConfigDB.GetValue("상품추가항목명칭_9", "");
						if (customLabel9 != string.Empty) {
							Report_Col_Name[i] = customLabel9;
						}
						else
							Report_Col_Name[i] = J3Main.Properties.Resources.Str01794 + "9";
						break;

					case "user_define10":
						string customLabel10 = GVar.ConfigDB.GetValue("상품추가항목명칭_10", "");
						if (customLabel10 != string.Empty) {
							Report_Col_Name[i] = customLabel10;
						}
						else
							Report_Col_Name[i] = J3Main.Properties.Resources.Str01794 + "10";
						break;
				}

			}
			
			//배치
			for (int i = 0; i < Report_Col_Name.Length; i++) {
	
				switch (Report_Col_Sort[i]){
					case 1:
						ph_1.Text = Report_Col_Name[i]; 
						break;

					case 2:
						ph_2.Text = Report_Col_Name[i];
						break;

					case 3:
						ph_3.Text = Report_Col_Name[i];
						break;

					case 4:
						ph_4.Text = Report_Col_Name[i];
						break;

					case 5:
						ph_5.Text = Report_Col_Name[i];
						break;

					case 6:
						ph_6.Text = Report_Col_Name[i];
						break;

					case 7:
						ph_7.Text = Report_Col_Name[i];
						break;

					case 8:
						ph_8.Text = Report_Col_Name[i];
						break;

					case 9:
						ph_9.Text = Report_Col_Name[i];
						break;

					case 10:
						ph_10.Text = Report_Col_Name[i];
						break;

					case 11:
						ph_11.Text = Report_Col_Name[i];
						break;

					case 12:
						ph_12.Text = Report_Col_Name[i];

						break;

					case 13:
						ph_13.Text = Report_Col_Name[i]; 
						break;

					case 14:
						ph_14.Text = Report_Col_Name[i];
						break;

					case 15:
						ph_15.Text = Report_Col_Name[i];
						break;

					case 16:
						ph_16.Text = Report_Col_Name[i];
						break;

					case 17:
						ph_17.Text = Report_Col_Name[i];
						break;

					case 18:
						ph_18.Text = Report_Col_Name[i];
						break;

					case 19:
						ph_19.Text = Report_Col_Name[i]; 
						break;

					case 20:
						ph_20.Text = Report_Col_Name[i];
						break;

					case 21:
						ph_21.Text = Report_Col_Name[i];
						break;

					case 22:
						ph_22.Text = Report_Col_Name[i];
						break;

					case 23:
						ph_23.Text = Report_Col_Name[i];
						break;

					case 24:
						ph_24.Text = Report_Col_Name[i];
						break;

					case 25:
						ph_25.Text = Report_Col_Name[i];
						break;
				}
			}
		}

		/// <summary>
		/// Only XRTableCell senders are touched, and only text that is exactly "0"; values such as
		/// "0.00" still print.
		/// </summary>
		private void Control_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e) {
			DevExpress.XtraReports.UI.XRTableCell control = sender as DevExpress.XtraReports.UI.XRTableCell;

			if (control != null && control.Text == "0") {
				control.Text = "";
			}
		}

		/// <summary>
		/// Returns how many font lines the text fills at the given width, with the vertical padding
		/// counted as extra height.
		/// </summary>
		private int GetLineCount(string text, System.Drawing.Font font, float cellWidth, float paddingTop = 0, float paddingBottom = 0) {
			// A 1x1 bitmap gives a Graphics object for measuring without any visible surface.
			using (var image = new System.Drawing.Bitmap(1, 1)) {
				using (var g = System.Drawing.Graphics.FromImage(image)) {
					// GenericTypographic leaves out the extra spacing of the default format, so
					// the measured height follows the glyphs more closely.
					var strFormat =
						new System.Drawing.StringFormat(
							System.Drawing.StringFormat.GenericTypographic);

					// LineLimit keeps only whole lines in the layout, so the height grows in
					// full-line steps.
					strFormat.FormatFlags |= System.Drawing.StringFormatFlags.LineLimit;

					// The width is cut to an int, which can push a borderline word onto the next
					// line.
					var size = g.MeasureString(text, font,
						(int)cellWidth, strFormat);

					var height = size.Height;
					var lineHeight = font.GetHeight(g);

					// Padding is added before dividing, and any fraction rounds up. With a height
					// of 24, a line height of 12 and a top padding of 2, the result is 26/12 ≈
					// 2.17, which becomes 3.
					return (int)System.Math.Ceiling((height + paddingTop + paddingBottom) / lineHeight);
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing) {
			// The designer components are released only on an explicit dispose, while base.Dispose
			// runs in both cases.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
