/*
 * Shows and saves one acceptance inspection record for a single purchase line. The constructor
 * takes the purchase and inspection keys from the parent's row. InitLoaded then loads the
 * inspection table, picks new or edit mode and calls RefreshData to fill the header labels and any
 * saved values. Check results use pairs of Y/N checkboxes whose names are a base name, a lot index
 * and a "Y" or "N" suffix, and every helper finds them with FindName on those names. SaveData,
 * called from outside, copies the form into row 0 through AssignData and then inserts or updates
 * the master and detail tables, with m_saveMode and bMstSave carrying state between saves.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

using J3Main.DbObject;

using MjLib.DB;
using MjWpfControls;

namespace J3Main
{
	/// <summary>
	/// AcceptanceCheckNum14.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class AcceptanceCheckNum14 : System.Windows.Controls.UserControl
	{
		/// <summary>
		/// Both table objects share GVar.Db and are handed the same row, m_dtTable.Rows[0], on
		/// insert and update.
		/// </summary>
		private AcceptanceInspectionMstTable m_dbMst = null;
		private AcceptanceInspectionDetTable m_dbDet = null;

		/// <summary>
		/// Row 0 is the only row that AssignData writes and that DbInsert and DbUpdate send to the
		/// database.
		/// </summary>
		private DataTable m_dtTable = null;
		private DataRow m_Row = null;		// 부모창에서 넘어온 Row 정보(필요한 정보 추출)

		/// <summary>
		/// "-1" means no inspection is stored yet, and RefreshData stops before filling the form
		/// when it sees it.
		/// </summary>
		private string m_sAcc_Midx = null;	// 입고품목검수 Mst의 Midx
		private int m_iBuy_Midx = 0;		// 매입 Mst의 Midx
		private int m_iBuy_Seq = 0;			// 매입 Det의 Seq

		/// <summary>
		/// True only while the master row still needs inserting; once it is false, DbInsert goes
		/// straight to the detail insert.
		/// </summary>
		private bool bMstSave = false;
		private SaveMode m_saveMode = SaveMode.NONE;

		/// <summary>
		/// SaveData runs iSeq from 1 to m_Cnt, and iSeq becomes the control-name suffix, so with 1
		/// only the controls ending in 1 are read.
		/// </summary>
		private const int m_Cnt = 1;	// 로트번호 수만큼 설정 필요

		public AcceptanceCheckNum14(DataRow _nRow)
		{
			// Visual Stuio Designer 지원
			if (DesignerProperties.GetIsInDesignMode(this)) return;
			
			InitializeComponent();
			
			m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);
			m_dbDet = new AcceptanceInspectionDetTable(GVar.Db);

			m_Row = _nRow;
			// A positive accept_ins_midx keeps its text, while one that converts to 0 or less
			// becomes "-1".
			m_sAcc_Midx = (GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0) ? m_Row["accept_ins_midx"].ToString() : "-1";
			m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
			m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

			InitControls();
			InitLoaded();
		}
		// 수량 컨트롤 초기화
		private void InitControls()
		{
			// Note! 항상 DecimalPlaces 다음에 TextAlignment를 설정해야 함.
			txtTotal1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			txtTotal1.TextAlignment = TextAlignment.Center;

			txtOver1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			txtOver1.TextAlignment = TextAlignment.Center;

			txtAfter1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			txtAfter1.TextAlignment = TextAlignment.Center;

			txtTotal1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			txtTotal1.TextAlignment = TextAlignment.Center;

			txtOver1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			txtOver1.TextAlignment = TextAlignment.Center;

			txtAfter1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			txtAfter1.TextAlignment = TextAlignment.Center;

			txtStopTime1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			txtStopTime1.TextAlignment = TextAlignment.Center;
		}
		
		// 기본 데이타 가져오기
		private void InitLoaded()
		{
			// The mode comes from whether the text is empty, not from the positive test in the
			// constructor: empty starts ADDNEW with the master insert pending, and anything else
			// is EDIT using that raw text.
			if (m_Row["accept_ins_midx"].ToString() == "")
			{
				bMstSave = true;
				m_saveMode = SaveMode.ADDNEW;
			}
			else
			{
				bMstSave = false;
				m_saveMode = SaveMode.EDIT;
				m_sAcc_Midx = m_Row["accept_ins_midx"].ToString();
			}

			// Load
			m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);

			switch (m_saveMode)
			{
				case SaveMode.ADDNEW:
					// 신규
					m_dbMst.GetNewRow(m_dtTable);
					// AcceptChanges sets the row's RowState to Unchanged, so it no longer counts
					// as Added.
					m_dtTable.Rows[0].AcceptChanges();
					break;
				case SaveMode.EDIT:
				{
					break;
				}
			}
			// 매입 정보 컬럼(입고 품목)
			DataColumn NewColumn = new DataColumn("buy_midx", typeof(Int32));
			// Adding a column with a DefaultValue also fills rows already in the table, so row 0
			// carries the purchase midx and seq into the later inserts and updates.
			NewColumn.DefaultValue = (Int32)m_Row["midx"];
			m_dtTable.Columns.Add(NewColumn);

			NewColumn = new DataColumn("buy_seq", typeof(Int32));
			NewColumn.DefaultValue = (Int32)m_Row["seq"];
			m_dtTable.Columns.Add(NewColumn);

			RefreshData();
		}
		private void Border_Unloaded(object sender, RoutedEventArgs e)
		{

		}
		
		// 데이타 갱신/가져오기
		private void RefreshData()
		{
			string sSql = string.Empty;

			// header 정보 set
			sSql = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty ";
			sSql += " FROM buy_m as m ";
			sSql += " INNER JOIN buy_d as d ON m.midx=d.midx ";
			sSql += " INNER JOIN product_m as p ON d.pcode=p.code ";
			// Both keys are ints read in the constructor, and the query is expected to return at
			// most the one purchase line.
			sSql += " WHERE d.midx=" + m_iBuy_Midx;
			sSql += "   AND d.seq=" + m_iBuy_Seq;

			// When no purchase line matches, the header labels keep their designed content.
			DataRow row = GVar.Db.GetDataRow(sSql);
			if (row != null)
			{
				lblPname.Content = row["pname"].ToString();
				lblNorm.Content = row["norm"].ToString();
				lblLotSize.Content = row["qty"].ToString();
				// The person in charge is the logged-in user, not a column from the query.
				lblCharge.Content = GVar.LoginUser.UserName;
				lblcheckdate.Content = row["dealdate"].ToString();

				lblLot_num.Content = row["lot_num"].ToString();
			}

			// 신규이면 나가자
			if (m_sAcc_Midx == "-1") 
				return;

			// form의 정보 set
			int iLocal = 1;
			// Each table row maps to control suffix iLocal, starting at 1, so row 1 fills
			// chkExterior11Y/N, txtTotal1 and the rest.
			foreach (DataRow outrow in m_dtTable.Rows)
			{
				SetCheckBox("chkExterior1" + iLocal.ToString(), (bool)outrow["exterior1_check"]);
				SetCheckBox("chkExterior2" + iLocal.ToString(), (bool)outrow["exterior2_check"]);

				SetTextBox("txtTotal" + iLocal.ToString(), outrow["heat_total"].ToString());
				SetTextBox("txtOver" + iLocal.ToString(), outrow["heat_over"].ToString());
				SetTextBox("txtAfter" + iLocal.ToString(), outrow["after_check"].ToString());
				SetTextBox("txtStopTime" + iLocal.ToString(), outrow["stoptime_check"].ToString());

				// The judgment, result and publication fields exist once per form, so only the
				// first row fills them.
				if (iLocal == 1)
				{
					// 판정
					SetCheckBox("chkExterior1", (bool)outrow["judg_exterior1_check"]);
					SetCheckBox("chkExterior2", (bool)outrow["judg_exterior2_check"]);
					SetCheckBox("chkTotal", (bool)outrow["judg_heat_total"]);
					SetCheckBox("chkOver", (bool)outrow["judg_heat_over"]);
					SetCheckBox("chkAfter", (bool)outrow["judg_after_check"]);
					SetCheckBox("chkStopTime", (bool)outrow["judg_stoptime_check"]);

					// 검사 결과 저장(입고품목검수등록)
					SetCheckBox("chkResult", (bool)outrow["result"]);
					txtPubDate.Text = outrow["PubDate"].ToString();
					txtPublisher.Text = outrow["Publisher"].ToString();
					txtPubNum.Text = outrow["PubNum"].ToString();
				}
				
				iLocal += 1;
			}
		}

		// 저장된 자료에 따른 체크박스 결과
		private void SetCheckBox(string sCheckBox, bool bChkY)
		{
			// Callers must pass a base name for which both the Y and N controls exist.
			CheckBox chkBoxY = (CheckBox)this.FindName(sCheckBox + "Y");
			CheckBox chkBoxN = (CheckBox)this.FindName(sCheckBox + "N");

			if (bChkY)
			{
				chkBoxY.IsChecked = true;
				chkBoxN.IsChecked = false;
			}
			else
			{
				chkBoxY.IsChecked = false;
				chkBoxN.IsChecked = true;
			}
		}
		private bool GetCheckBoxValue(string sCheckBox)
		{
			// Only the Y box is read, so a pair with neither box ticked counts as false.
			if ((bool)((CheckBox)this.FindName(sCheckBox + "Y")).IsChecked)
				return true;
			return false;
		}
		private void SetTextBox(string sTextBox, string sValue)
		{
			((MjNumericBox)this.FindName(sTextBox)).Text = GMod.ConvertToDouble(sValue).ToString("N" + GVar.ConfigDB.OptPriceDecNum);
		}
		private double GetTextBoxValue(string sTextBox)
		{
			return GMod.ConvertToDouble(((MjNumericBox)this.FindName(sTextBox)).Text);
		}


		public void SaveData()
		{
			for (int i = 0; i < m_Cnt; i++)
			{
				// As shown, AssignData always returns true, and it also chooses m_saveMode for
				// this iSeq.
				if (!AssignData(i + 1))
					return;

				bool bResult = false;
				switch (m_saveMode)
				{
					case SaveMode.ADDNEW:
						bResult = DbInsert();
						break;
					case SaveMode.EDIT:
						bResult = DbUpdate();
						break;
				}
				// A failure stops the loop before the mode switch below, so a later save tries the
				// same path again.
				if (bResult == false)
				{
					MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
					return;
				}
			}
			// After a full successful pass, the next call starts in edit mode, although AssignData
			// re-checks the detail row anyway.
			if (m_saveMode == SaveMode.ADDNEW)
				m_saveMode = SaveMode.EDIT;

			MessageBox.Show(Properties.Resources.MSG_SAVE_SUCC);
		}
		private bool DbInsert()
		{
			m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
			m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

			// The master row is inserted only while bMstSave is set, so a master that went in
			// during an earlier call whose detail insert then failed is not inserted twice.
			if (bMstSave && (m_dbMst.InsertRow(m_dtTable.Rows[0], true) == false))
				return false;
			bMstSave = false;

			// Mst 정보 읽어오기
			m_sAcc_Midx = m_dtTable.Rows[0]["midx"].ToString();
			m_Row["accept_ins_midx"] = m_sAcc_Midx;
			m_Row.AcceptChanges();

			if (m_dbDet.InsertRow(m_dtTable.Rows[0], true) == false)
				return false;
			return true;
		}
		private bool DbUpdate()
		{
			// Only the updater is set here, so data_creator keeps its stored value.
			m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

			if (m_dbMst.UpdateRow(m_dtTable.Rows[0], true) == false)
				return false;
			bMstSave = false;

			if (m_dbDet.UpdateRow(m_dtTable.Rows[0], true) == false)
				return false;
			return true;
		}
		private bool AssignData(int iSeq)
		{
			DataRow outrow = m_dtTable.Rows[0];

			// Whether a detail row with this inspection midx and seq already exists decides insert
			// or update, overriding the mode set in InitLoaded.
			DataRow temp = m_dbDet.GetDataRow(m_sAcc_Midx, iSeq.ToString());
			if (temp != null)
			{
				this.m_saveMode = SaveMode.EDIT;
			}
			else
			{
				this.m_saveMode = SaveMode.ADDNEW;
			}
			// Check date is stamped with the current time on each save; the publication date comes
			// from txtPubDate, or the current time when it is not a valid date.
			outrow["checkdate"] = DateTime.Now;
			outrow["acc_code"] = m_Row["accept_code"].ToString();

			// The judgment pairs are stored as 1 or 0 according to each Y box only.
			outrow["judg_exterior1_check"] = chkExterior1Y.IsChecked.Value ? 1 : 0;
			outrow["judg_exterior2_check"] = chkExterior2Y.IsChecked.Value ? 1 : 0;
			outrow["judg_heat_total"] = chkTotalY.IsChecked.Value ? 1 : 0;
			outrow["judg_heat_over"] = chkOverY.IsChecked.Value ? 1 : 0;
			outrow["judg_after_check"] = chkAfterY.IsChecked.Value ? 1 : 0;
			outrow["judg_stoptime_check"] = chkStopTimeY.IsChecked.Value ? 1 : 0;
			outrow["publisher"] = txtPublisher.Text;
			DateTime dtPubDate;
			outrow["pubdate"] = DateTime.TryParse(txtPubDate.Text, out dtPubDate) ? dtPubDate : DateTime.Now;
			outrow["pubnum"] = txtPubNum.Text;
			outrow["result"] = chkResultY.IsChecked.Value ? 1 : 0;

			// The per-lot fields come from controls with suffix iSeq and overwrite row 0 for each
			// iSeq in turn.
			outrow["seq"] = iSeq;
			outrow["exterior1_check"] = GetCheckBoxValue("chkExterior1" + iSeq.ToString());
			outrow["exterior2_check"] = GetCheckBoxValue("chkExterior2" + iSeq.ToString());
			outrow["heat_total"] = GetTextBoxValue("txtTotal" + iSeq.ToString());
			outrow["heat_over"] = GetTextBoxValue("txtOver" + iSeq.ToString());
			outrow["after_check"] = GetTextBoxValue("txtAfter" + iSeq.ToString());
			outrow["stoptime_check"] = GetTextBoxValue("txtStopTime" + iSeq.ToString());

			return true;
		}
		public bool IsChangeData()
		{
			int irow = 1;
			// Returns true at the first field where the stored value differs from its control,
			// comparing shared fields on row 1 only and per-lot fields on every row by suffix.
			foreach (DataRow outrow in m_dtTable.Rows)
			{
				if (irow == 1)
				{
					if ((bool)outrow["judg_exterior1_check"] != (bool)chkExterior1Y.IsChecked.Value) return true;
					if ((bool)outrow["judg_exterior2_check"] != (bool)chkExterior2Y.IsChecked.Value) return true;
					if ((bool)outrow["judg_heat_total"] != (bool)chkTotalY.IsChecked.Value) return true;
					if ((bool)outrow["judg_heat_over"] != (bool)chkOverY.IsChecked.Value) return true;
					if ((bool)outrow["judg_after_check"] != (bool)chkAfterY.IsChecked.Value) return true;
					if ((bool)outrow["judg_stoptime_check"] != (bool)chkStopTimeY.IsChecked.Value) return true;
					if (outrow["publisher"].ToString() != txtPublisher.Text) return true;
					if ((bool)outrow["result"] != (bool)chkResultY.IsChecked.Value) return true;
				}

                {
                    if ((bool)outrow["exterior1_check"] != (bool)((CheckBox)this.FindName("chkExterior1" + irow.ToString() + "Y")).IsChecked.Value) return true;
                    if ((bool)outrow["exterior2_check"] != (bool)((CheckBox)this.FindName("chkExterior2" + irow.ToString() + "Y")).IsChecked.Value) return true;

                    // Numbers are compared after converting both sides to double, so the row's
                    // value is checked against the box's formatted text as a number, not as a
                    // string.
                    if (GMod.ConvertToDouble(outrow["heat_total"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtTotal" + irow.ToString())).Text)) return true;
                    if (GMod.ConvertToDouble(outrow["heat_over"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtOver" + irow.ToString())).Text)) return true;
                    if (GMod.ConvertToDouble(outrow["after_check"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtAfter" + irow.ToString())).Text)) return true;
                    if (GMod.ConvertToDouble(outrow["stoptime_check"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtStopTime" + irow.ToString())).Text)) return true;
                }
				irow += 1;
			}

			return false;
		}

		// Click 이벤트 공통화
		private void ChkBox_Click(object sender, RoutedEventArgs e)
		{
			// Sender는 클릭된 어떤 CheckBox 컨트롤
			CheckBox ChkBox = (CheckBox)sender;

			// Dropping the final character gives the pair's base name, for example "chkTotalY"
			// becomes "chkTotal".
			int nLength = ChkBox.Name.Length - 1;
			string sChkCode = ChkBox.Name.Substring(0, nLength);

			// 메인 창에서 컨트롤을 찾는다
			CheckBox chkBoxY = this.FindName(sChkCode + "Y") as CheckBox;
			CheckBox chkBoxN = this.FindName(sChkCode + "N") as CheckBox;

			// 체크시 True 아니면 False
			if (ChkBox.Name.EndsWith("Y"))
			{
				if (chkBoxY != null)
					chkBoxY.IsChecked = true;
				if (chkBoxN != null)
					chkBoxN.IsChecked = false;
			}
			else
			{
				if (chkBoxY != null)
					chkBoxY.IsChecked = false;
				if (chkBoxN != null)
					chkBoxN.IsChecked = true;
			}
		}
	}
}
