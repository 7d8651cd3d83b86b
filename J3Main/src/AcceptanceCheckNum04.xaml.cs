/*
 * A WPF user control that records an acceptance inspection for one purchase line: three samples of
 * appearance, thickness, width, length, sop, tensile and elongation, plus shared judgement Y/N
 * pairs, a result and publication details. The constructor takes the caller's purchase row,
 * creates master and detail table helpers and loads a DataTable that the screen reads from and
 * writes to. RefreshData fills header labels from a purchase query and, for an existing
 * inspection, copies the table rows into the numbered controls. SaveData runs AssignData and then
 * DbInsert or DbUpdate once per sample, each time refilling row 0 of that table. Controls are
 * found by name through FindName, so names must follow the pattern of a base, an optional sample
 * digit, and a Y or N suffix.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using J3Main.DbObject;

namespace J3Main
{
	/// <summary>
	/// AcceptanceCheckNum04.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class AcceptanceCheckNum04 : System.Windows.Controls.UserControl
	{
		AcceptanceInspectionMstTable m_dbMst = null;
		AcceptanceInspectionDetTable m_dbDet = null;
		DataTable m_dtTable = null;
		DataRow m_Row = null;

		/// <summary>
		/// Inspection master key as text; "-1" when the source row has no positive key, which makes
		/// RefreshData skip loading sample values.
		/// </summary>
		string m_sAcc_Midx = string.Empty;
		int m_iBuy_Midx = 0;
		int m_iBuy_Seq = 0;

		/// <summary>
		/// True only while the master row still has to be inserted; DbInsert clears it, so later
		/// samples insert only detail rows.
		/// </summary>
		bool bMstSave = false;

		SaveMode m_saveMode;

		/// <summary>
		/// Number of samples per inspection; it matches the controls suffixed 1 to 3.
		/// </summary>
		private const int m_Cnt = 3;

		public AcceptanceCheckNum04(DataRow _nRow)
		{
			// In the designer the constructor stops before InitializeComponent, so no database
			// helper is created there.
			if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this) == true) return;

			InitializeComponent();

			m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);
			m_dbDet = new AcceptanceInspectionDetTable(GVar.Db);

			m_Row = _nRow;

			// Example: a key of 17 gives "17", while DBNull or 0 converts to 0 or less and gives
			// "-1".
			m_sAcc_Midx = (GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0) ? m_Row["accept_ins_midx"].ToString() : "-1";
			m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
			m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

			InitControls();
		
			InitLoaded();
		}

		private void InitControls()
		{
			#region BASE SIZE
			this.txtThickness1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			this.txtThickness2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			this.txtThickness3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			this.txtThickness1.TextAlignment = TextAlignment.Center;
			this.txtThickness2.TextAlignment = TextAlignment.Center;
			this.txtThickness3.TextAlignment = TextAlignment.Center;

			this.txtWidth1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			this.txtWidth2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			this.txtWidth3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			this.txtWidth1.TextAlignment = TextAlignment.Center;
			this.txtWidth2.TextAlignment = TextAlignment.Center;
			this.txtWidth3.TextAlignment = TextAlignment.Center;

			this.txtLength1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			this.txtLength2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			this.txtLength3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			this.txtLength1.TextAlignment = TextAlignment.Center;
			this.txtLength2.TextAlignment = TextAlignment.Center;
			this.txtLength3.TextAlignment = TextAlignment.Center;
			#endregion

			#region SOP
			this.txtSop1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			this.txtSop2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			this.txtSop3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			this.txtSop1.TextAlignment = TextAlignment.Center;
			this.txtSop2.TextAlignment = TextAlignment.Center;
			this.txtSop3.TextAlignment = TextAlignment.Center;
			#endregion

			#region TENSILE
			this.txtTensile1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			this.txtTensile2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			this.txtTensile3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			this.txtTensile1.TextAlignment = TextAlignment.Center;
			this.txtTensile2.TextAlignment = TextAlignment.Center;
			this.txtTensile3.TextAlignment = TextAlignment.Center;
			#endregion

			#region ELONGATION
			this.txtElongation1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			this.txtElongation2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			this.txtElongation3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			this.txtElongation1.TextAlignment = TextAlignment.Center;
			this.txtElongation2.TextAlignment = TextAlignment.Center;
			this.txtElongation3.TextAlignment = TextAlignment.Center;
			#endregion
		}

		private void InitLoaded()
		{
			// An empty key, which is what DBNull turns into through ToString, means a new
			// inspection that also needs its master row saved. Any other text is used as the key
			// as it stands.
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

			// The same key loads the table in both modes; for a new inspection it is "-1".
			m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);
			switch (m_saveMode)
			{
				case SaveMode.ADDNEW:
					m_dbMst.GetNewRow(m_dtTable);
					// AcceptChanges sets the new blank row to Unchanged before any values are
					// assigned to it.
					m_dtTable.Rows[0].AcceptChanges();
					break;
				case SaveMode.EDIT:
					break;
			}
			// Extra columns carry the purchase master index and sequence into every row. The
			// direct (int) casts require these source columns to hold Int32 values, unlike the
			// ConvertToInt calls in the constructor.
			DataColumn dc = new DataColumn("buy_midx", Type.GetType("System.Int32"));
			dc.DefaultValue = (int)m_Row["midx"];
			m_dtTable.Columns.Add(dc);
			DataColumn dc2 = new DataColumn("buy_seq", Type.GetType("System.Int32"));
			dc2.DefaultValue = (int)m_Row["seq"];
			m_dtTable.Columns.Add(dc2);

			RefreshData();
		}

		private void Border_Unloaded(object sender, RoutedEventArgs e)
		{
		}

		private void RefreshData()
		{
			string sQuery = string.Empty;

			sQuery = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty ";
			sQuery += " FROM buy_m as m ";
			sQuery += " INNER JOIN buy_d as d ON m.midx=d.midx ";
			sQuery += " INNER JOIN product_m as p ON d.pcode=p.code ";
			sQuery += " WHERE d.midx=" + m_iBuy_Midx.ToString();
			sQuery += "   AND d.seq=" + m_iBuy_Seq.ToString();
			
			// If no purchase row matches, the header labels keep their previous content.
			DataRow row = GVar.Db.GetDataRow(sQuery);
			if (row != null)
			{
				this.lblPname.Content = row["pname"].ToString();
				this.lblNorm.Content = row["norm"].ToString();
				this.lblLotSize.Content = row["qty"].ToString();
				// The person in charge always shows the logged-in user, not a stored value.
				this.lblCharge.Content = GVar.LoginUser.UserName;
				this.lblcheckdate.Content = row["dealdate"].ToString();

				this.lblLot_num.Content = row["lot_num"].ToString();
			}

			if (m_sAcc_Midx == "-1") return;


			int iSeq = 1;

			// Row n of the table fills the controls with suffix n, so the first row maps to the
			// controls ending in 1.
			foreach (DataRow _Row in m_dtTable.Rows)
			{
				SetCheckBox("chkAppear" + iSeq.ToString(), (bool)_Row["appearance_check"]);
				SetTextBox("txtThickness" + iSeq.ToString(), _Row["basesize_thickness"].ToString());
				SetTextBox("txtWidth" + iSeq.ToString(), _Row["basesize_width"].ToString());
				SetTextBox("txtLength" + iSeq.ToString(), _Row["basesize_length"].ToString());

				SetTextBox("txtSop" + iSeq.ToString(), _Row["sop_num"].ToString());
				SetTextBox("txtTensile" + iSeq.ToString(), _Row["tensile_num"].ToString());
				SetTextBox("txtElongation" + iSeq.ToString(), _Row["elongation_num"].ToString());

				// Judgements, result and publication fields are shared by all samples, so only the
				// first row sets them.
				if (iSeq == 1)
				{
					SetCheckBox("chkAppear", (bool)_Row["judg_appearance_check"]);
					SetCheckBox("chkThickness", (bool)_Row["judg_basesize_thickness"]);
					SetCheckBox("chkWidth", (bool)_Row["judg_basesize_width"]);
					SetCheckBox("chkLength", (bool)_Row["judg_basesize_length"]);

					SetCheckBox("chkSop", (bool)_Row["judg_sop_num"]);
					SetCheckBox("chkTensile", (bool)_Row["judg_tensile_num"]);
					SetCheckBox("chkElongation", (bool)_Row["judg_elongation_num"]);

					SetCheckBox("chkResult", (bool)_Row["result"]);

					this.txtPubDate.Text = _Row["PubDate"].ToString();
					this.txtPublisher.Text = _Row["Publisher"].ToString();
					this.txtPubNum.Text = _Row["PubNum"].ToString();
				}

				iSeq++;
			}
		}

		/// <summary>
		/// Sets exactly one of the Y and N boxes, which keeps each pair mutually exclusive.
		/// </summary>
		private void SetCheckBox(string sCheckBox, bool bChkY)
		{
			System.Windows.Controls.CheckBox chkY = (System.Windows.Controls.CheckBox)this.FindName(sCheckBox + "Y");
			System.Windows.Controls.CheckBox chkN = (System.Windows.Controls.CheckBox)this.FindName(sCheckBox + "N");

			if (bChkY == true)
			{
				chkY.IsChecked = true;
				chkN.IsChecked = false;
			}
			else
			{
				chkY.IsChecked = false;
				chkN.IsChecked = true;
			}
		}

		/// <summary>
		/// Only the Y box is read; an unchecked Y counts as false whatever the N box shows.
		/// </summary>
		private bool GetCheckBoxValue(string sCheckBox)
		{
			System.Windows.Controls.CheckBox chkY = (System.Windows.Controls.CheckBox)this.FindName(sCheckBox + "Y");
			if (chkY.IsChecked.Value == true) return true;
			return false;
		}

		private void SetTextBox(string sTextBox, string sValue)
		{
			MjWpfControls.MjNumericBox txt = (MjWpfControls.MjNumericBox)this.FindName(sTextBox);

			// "#,###" uses thousands separators, and up to the box's DecimalPlaces decimals are
			// kept. For example, 1234.5 shows as "1,234.5", and 0 shows as an empty string.
			string sDec = (txt.DecimalPlaces > 0) ? "." + new string('#', txt.DecimalPlaces) : "";
			txt.Text = string.Format("{0:#,###" + sDec + "}", GMod.ConvertToDouble(sValue));
		}

		private double GetTextBoxValue(string sTextBox)
		{
			MjWpfControls.MjNumericBox txt = (MjWpfControls.MjNumericBox)this.FindName(sTextBox);
			return GMod.ConvertToDouble(txt.Text);
		}

		public void SaveData()
		{
			// Each pass saves one sample (i + 1) by refilling row 0 and writing it, so three
			// database writes of row 0 happen per save.
			for (int i = 0; i < m_Cnt; i++)
			{
				// DataRow의 Column에 할당
				if (AssignData(i + 1) == false)
				{
					// Stops before any write for this sample; samples saved in earlier passes stay
					// saved.
					return;
				}

				bool bReturn = false;
				switch (m_saveMode)
				{
					case SaveMode.ADDNEW:
						bReturn = DbInsert();
						break;
					case SaveMode.EDIT:
						bReturn = DbUpdate();
						break;
					// With NONE nothing is written, bReturn stays false, and the failure message
					// is shown.
					case SaveMode.NONE:
						break;
					default:
						break;
				}

				if (bReturn == false)
				{
					MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
					return;
				}
			}

			// AssignData has already set the mode on every pass, so after the loop it reflects the
			// last sample.
			if (m_saveMode == SaveMode.ADDNEW)
			{
				m_saveMode = SaveMode.EDIT;
			}
			MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC);
		}

		private bool DbInsert()
		{
			// Creator and updater are both set to the current user for a new row.
			m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
			m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
			if (bMstSave == true)
			{
				if (m_dbMst.InsertRow(m_dtTable.Rows[0], true) == false)
				{
					return false;
				}
			}
			bMstSave = false;

			// The master key is read back from row 0 after the master step, and every later detail
			// insert and lookup uses it.
			m_sAcc_Midx = m_dtTable.Rows[0]["midx"].ToString();

			// Writes the key into the caller's row and accepts it there, so that row is marked
			// unchanged while holding the new key.
			m_Row["accept_ins_midx"] = m_sAcc_Midx;
			m_Row.AcceptChanges();

			// The detail insert uses the same row, with the seq value set by AssignData for this
			// sample.
			if (m_dbDet.InsertRow(m_dtTable.Rows[0], true) == false)
			{
				return false;
			}

			return true;
		}

		private bool DbUpdate()
		{
			m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
			// The master row is updated again on each sample pass, not once per save.
			if (m_dbMst.UpdateRow(m_dtTable.Rows[0], true) == false)
			{
				return false;
			}
			bMstSave = false;

			if (m_dbDet.UpdateRow(m_dtTable.Rows[0], true) == false)
			{
				return false;
			}

			return true;
		}

		private bool AssignData(int iSeq)
		{
			DataRow row = m_dtTable.Rows[0];

			// The detail row for this (key, seq) pair decides insert or update, so a save can mix
			// inserts and updates across samples.
			if (m_dbDet.GetDataRow(m_sAcc_Midx, iSeq.ToString()) != null)
			{
				m_saveMode = SaveMode.EDIT;
			}
			else
			{
				m_saveMode = SaveMode.ADDNEW;
			}

			row["checkdate"] = DateTime.Now;
			row["acc_code"] = m_Row["accept_code"].ToString();
			
			// Judgements are stored as 1 or 0 from the Y boxes only.
			row["judg_appearance_check"] = (this.chkAppearY.IsChecked.Value) ? 1 : 0;
			row["judg_basesize_thickness"] = (this.chkThicknessY.IsChecked.Value) ? 1 : 0;
			row["judg_basesize_width"] = (this.chkWidthY.IsChecked.Value) ? 1 : 0;
			row["judg_basesize_length"] = (this.chkLengthY.IsChecked.Value) ? 1 : 0;

			row["judg_sop_num"] = (this.chkSopY.IsChecked.Value) ? 1 : 0;
			row["judg_tensile_num"] = (this.chkTensileY.IsChecked.Value) ? 1 : 0;
			row["judg_elongation_num"] = (this.chkElongationY.IsChecked.Value) ? 1 : 0;

			row["publisher"] = this.txtPublisher.Text;
			DateTime dtPub;
			// Example: an empty or unparseable publication date text stores the current time
			// instead.
			row["pubdate"] = DateTime.TryParse(this.txtPubDate.Text, out dtPub) ? dtPub : DateTime.Now;
			row["pubnum"] = this.txtPubNum.Text;

			row["result"] = (this.chkResultY.IsChecked.Value) ? 1 : 0;

			// seq identifies which sample this row holds during the following detail write.
			row["seq"] = iSeq;
			row["appearance_check"] = GetCheckBoxValue("chkAppear" + iSeq.ToString());

			row["basesize_thickness"] = GetTextBoxValue("txtThickness" + iSeq.ToString());
			row["basesize_width"] = GetTextBoxValue("txtWidth" + iSeq.ToString());
			row["basesize_length"] = GetTextBoxValue("txtLength" + iSeq.ToString());

			row["sop_num"] = GetTextBoxValue("txtSop" + iSeq.ToString());
			row["tensile_num"] = GetTextBoxValue("txtTensile" + iSeq.ToString());
			row["elongation_num"] = GetTextBoxValue("txtElongation" + iSeq.ToString());

			return true;
		}

		/// <summary>
		/// Returns true on the first control that differs from the loaded rows, and false if none
		/// does or the table has no rows. The publication date and number are not compared, so
		/// changing only those reports no change.
		/// </summary>
		public bool IsChangeData()
		{
			int iSeq = 1;
			foreach (DataRow _Row in m_dtTable.Rows)
			{
	
				if (iSeq == 1)
				{
					if ((bool)_Row["judg_appearance_check"] != this.chkAppearY.IsChecked.Value) return true;
					if ((bool)_Row["judg_basesize_thickness"] != this.chkThicknessY.IsChecked.Value) return true;
					if ((bool)_Row["judg_basesize_width"] != this.chkWidthY.IsChecked.Value) return true;
					if ((bool)_Row["judg_basesize_length"] != this.chkLengthY.IsChecked.Value) return true;

					if ((bool)_Row["judg_sop_num"] != this.chkSopY.IsChecked.Value) return true;
					if ((bool)_Row["judg_tensile_num"] != this.chkTensileY.IsChecked.Value) return true;
					if ((bool)_Row["judg_elongation_num"] != this.chkElongationY.IsChecked.Value) return true;

					if (_Row["publisher"].ToString() != this.txtPublisher.Text) return true;

					if ((bool)_Row["result"] != this.chkResultY.IsChecked.Value) return true;
				}

				if ((bool)_Row["appearance_check"] != ((System.Windows.Controls.CheckBox)this.FindName("chkAppear" + iSeq.ToString() + "Y")).IsChecked.Value) return true;

				// Values are compared after both sides are converted to double, not as text.
				if (GMod.ConvertToDouble(_Row["basesize_thickness"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtThickness" + iSeq.ToString())).Text)) return true;
				if (GMod.ConvertToDouble(_Row["basesize_width"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtWidth" + iSeq.ToString())).Text)) return true;
				if (GMod.ConvertToDouble(_Row["basesize_length"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtLength" + iSeq.ToString())).Text)) return true;

				if (GMod.ConvertToDouble(_Row["sop_num"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtSop" + iSeq.ToString())).Text)) return true;
				if (GMod.ConvertToDouble(_Row["tensile_num"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtTensile" + iSeq.ToString())).Text)) return true;
				if (GMod.ConvertToDouble(_Row["elongation_num"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtElongation" + iSeq.ToString())).Text)) return true;

				iSeq++;
			}

			return false;
		}

		/// <summary>
		/// Example: clicking "chkAppear2N" gives the base "chkAppear2", checks N and clears Y.
		/// Clicking a box that is already checked leaves it checked, so one box of each pair stays
		/// selected.
		/// </summary>
		private void ChkBox_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Controls.CheckBox chkBox = (System.Windows.Controls.CheckBox)sender;

			string sCheckName = chkBox.Name.Substring(0, chkBox.Name.Length - 1);

			// The as casts with null checks leave a missing partner box untouched instead of
			// failing.
			System.Windows.Controls.CheckBox chkY = this.FindName(sCheckName + "Y") as System.Windows.Controls.CheckBox;
			System.Windows.Controls.CheckBox chkN = this.FindName(sCheckName + "N") as System.Windows.Controls.CheckBox;

			if (chkBox.Name.EndsWith("Y"))
			{
				if (chkY != null) chkY.IsChecked = true;
				if (chkN != null) chkN.IsChecked = false;
			}
			else
			{
				if (chkY != null) chkY.IsChecked = false;
				if (chkN != null) chkN.IsChecked = true;
			}
		}
	}
}
