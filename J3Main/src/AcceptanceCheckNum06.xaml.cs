/*
 * Shows and saves an acceptance inspection for the purchase row passed in, found by its midx and
 * seq. Each of three samples has an appearance check and cover, handle and three mortis
 * measurements, and the whole lot has pass or fail judgments, a result and issue data. The
 * constructor decides from accept_ins_midx whether the inspection is new or stored, loads the
 * master table and fills the labels and controls. Pass and fail are pairs of check boxes named
 * with a Y or N suffix, and SetCheckBox, GetCheckBoxValue and ChkBox_Click keep each pair in step.
 * SaveData copies the screen into one working row once per sample and writes it through the master
 * and detail table objects, while IsChangeData compares the loaded rows with the screen.
 */
using J3Main.DbObject;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
	/// <summary>
	/// Interaction logic for AcceptanceCheckNum06.xaml
	/// </summary>
	public partial class AcceptanceCheckNum06 : UserControl
    {
        /// <summary>
        /// Both table objects are built on GVar.Db in the constructor, and every sample pass of
        /// SaveData writes the same working row through them.
        /// </summary>
        private AcceptanceInspectionMstTable m_dbMst;
        private AcceptanceInspectionDetTable m_dbDet;

        /// <summary>
        /// Loaded by master index; RefreshData reads one row per sample from it, and Rows[0] is the
        /// working row that AssignData fills and the insert and update methods write.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Row passed in by the caller; DbInsert writes the new master index back into it.
        /// </summary>
        private DataRow m_Row;
/** 검사마스터인덱스 */
        private string m_sAcc_Midx;
/** 입고거래처 마스터인덱스 */
        private int m_iBuy_Midx;
/** 입고거래처 시퀀스 */
        private int m_iBuy_Seq;
        /// <summary>
        /// True only while the master record still has to be inserted, so later samples of a new
        /// inspection add detail records only.
        /// </summary>
        private bool bMstSave = false;
        /// <summary>
        /// Set first in InitLoaded, then reset by AssignData for each sample, depending on whether
        /// a detail record for that master index and seq exists.
        /// </summary>
        private SaveMode m_saveMode;
        /// <summary>
        /// Number of samples; sample control names carry the suffixes 1 to m_Cnt.
        /// </summary>
        const int m_Cnt = 3;

        public AcceptanceCheckNum06(DataRow _nRow)
		{
			// 디자이너에서 사용하는 경우
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                // Returning before InitializeComponent leaves the designer with an empty control
                // and no database access.
                return;
            }

			InitializeComponent();

            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);
            m_dbDet = new AcceptanceInspectionDetTable(GVar.Db);

            m_Row = _nRow;
            // An index that converts to zero or less becomes "-1", and RefreshData stops before
            // the sample controls on that value.
            m_sAcc_Midx = (GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0) ? m_Row["accept_ins_midx"].ToString() : "-1";
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

            // InitControls must run before InitLoaded, because RefreshData formats stored values
            // with each box's DecimalPlaces.
            InitControls();
            InitLoaded();
		}

        private void InitControls()
        {
            // Every measurement box takes the configured price decimal count, so SetTextBox shows
            // stored values with that many fraction digits.
            txtCh_cover1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtCh_cover2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtCh_cover3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtCh_cover1.TextAlignment = TextAlignment.Center;
            txtCh_cover2.TextAlignment = TextAlignment.Center;
            txtCh_cover3.TextAlignment = TextAlignment.Center;

            txtCh_handle1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtCh_handle2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtCh_handle3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtCh_handle1.TextAlignment = TextAlignment.Center;
            txtCh_handle2.TextAlignment = TextAlignment.Center;
            txtCh_handle3.TextAlignment = TextAlignment.Center;

            txtMortis_width1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtMortis_width2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtMortis_width3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtMortis_width1.TextAlignment = TextAlignment.Center;
            txtMortis_width2.TextAlignment = TextAlignment.Center;
            txtMortis_width3.TextAlignment = TextAlignment.Center;

            txtMortis_range1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtMortis_range2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtMortis_range3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtMortis_range1.TextAlignment = TextAlignment.Center;
            txtMortis_range2.TextAlignment = TextAlignment.Center;
            txtMortis_range3.TextAlignment = TextAlignment.Center;

            txtMortis_height1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtMortis_height2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtMortis_height3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtMortis_height1.TextAlignment = TextAlignment.Center;
            txtMortis_height2.TextAlignment = TextAlignment.Center;
            txtMortis_height3.TextAlignment = TextAlignment.Center;
        }

        private void InitLoaded()
        {
            // An empty accept_ins_midx, which is also what DBNull gives from ToString, marks a new
            // inspection whose master record must be inserted first.
            if (m_Row["accept_ins_midx"].ToString().Equals(""))
            {
                bMstSave = true;
                m_saveMode = SaveMode.ADDNEW;
            }
            else
            {
                bMstSave = false;
                m_saveMode = SaveMode.EDIT;
                // Re-read as text, so an index that converted to zero or less in the constructor
                // is used here as stored rather than as "-1".
                m_sAcc_Midx = m_Row["accept_ins_midx"].ToString();
            }

            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    // A new inspection gets a fresh row, and AcceptChanges marks Rows[0] Unchanged
                    // so only later edits count as changes to it.
                    m_dbMst.GetNewRow(m_dtTable);
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    break;
            }

            // The extra columns default to the purchase row's midx and seq; the direct int casts
            // need that row to hold Int32 values there.
            DataColumn divColumn1 = new DataColumn("buy_midx", System.Type.GetType("System.Int32"));
            divColumn1.DefaultValue = (int)m_Row["midx"];
            m_dtTable.Columns.Add(divColumn1);
            DataColumn divColumn2 = new DataColumn("buy_seq", System.Type.GetType("System.Int32"));
            divColumn2.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(divColumn2);

            RefreshData();
        }

        private void Border_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        private void RefreshData()
        {
            string strQuery = string.Empty;
            strQuery = @" SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty ";
            strQuery += @" FROM buy_m as m ";
            strQuery += @" INNER JOIN buy_d as d ON m.midx=d.midx ";
            strQuery += @" INNER JOIN product_m as p ON d.pcode=p.code ";
            strQuery += @" WHERE d.midx=" + m_iBuy_Midx.ToString();
            strQuery += @"   AND d.seq=" + m_iBuy_Seq.ToString();
            // When no row matches, the labels keep whatever content they already had.
            DataRow drLot = GVar.Db.GetDataRow(strQuery);

            if (drLot != null)
            {
                lblPname.Content = drLot["pname"].ToString();
                lblNorm.Content = drLot["norm"].ToString();
                lblLotSize.Content = drLot["qty"].ToString();
                // The charge label shows the logged-in user, not a stored value.
                lblCharge.Content = GVar.LoginUser.UserName;
                lblcheckdate.Content = drLot["dealdate"].ToString();
                lblLot_num.Content = drLot["lot_num"].ToString();
            }

            // With no stored inspection only the labels are filled, and the sample controls keep
            // their defaults.
            if (m_sAcc_Midx == "-1")
            {

                return;
            }

            // Row i fills the controls with suffix i, so row order decides which sample each row
            // shows; for example the second row fills chkAppear2Y/N and txtCh_cover2.
            int i = 1;
            foreach (DataRow dr in m_dtTable.Rows)
            {
                SetCheckBox("chkAppear" + i.ToString(),   (bool)dr["appearance_check"]);
                SetTextBox( "txtCh_cover"  + i.ToString(),        dr["ch_cover"].ToString());
                SetTextBox( "txtCh_handle" + i.ToString(),        dr["ch_handle"].ToString());
                SetTextBox( "txtMortis_width"  + i.ToString(),    dr["mortis_width"].ToString());
                SetTextBox( "txtMortis_range"  + i.ToString(),    dr["mortis_range"].ToString());
                SetTextBox( "txtMortis_height" + i.ToString(),    dr["mortis_height"].ToString());

                // The lot-wide judgments, result and issue data are read from the first row only.
                if (i == 1)
                {
                    SetCheckBox("chkAppear",                 (bool)dr["judg_appearance_check"]);
                    SetCheckBox("chkCh_cover",                   (bool)dr["judg_ch_cover"]);
                    SetCheckBox("chkCh_handle",                  (bool)dr["judg_ch_handle"]);
                    SetCheckBox("chkMortis_width",               (bool)dr["judg_mortis_width"]);
                    SetCheckBox("chkMortis_range",               (bool)dr["judg_mortis_range"]);
                    SetCheckBox("chkMortis_height",              (bool)dr["judg_mortis_height"]);
                    SetCheckBox("chkResult",                     (bool)dr["result"]);
                    txtPubDate.Text = dr["PubDate"].ToString();
                    txtPublisher.Text = dr["Publisher"].ToString();
                    txtPubNum.Text = dr["PubNum"].ToString();
                }

                i++;
            }
        }

        private void SetCheckBox(string sCheckBox, bool bChkY)
        {
            // True checks Y and clears N, false does the reverse, so exactly one box of the pair
            // ends checked.
            CheckBox chkY = (CheckBox)this.FindName(sCheckBox + "Y");
            CheckBox chkN = (CheckBox)this.FindName(sCheckBox + "N");

            if (bChkY)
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

        private bool GetCheckBoxValue(string sCheckBox)
        {
            // Only the Y box is read, so an unchecked Y counts as false whatever the N box shows.
            if (((CheckBox)this.FindName(sCheckBox + "Y")).IsChecked.Value)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The "#,###" format keeps as many fraction digits as the box's DecimalPlaces and shows
        /// zero as an empty box. For example, 1234.5 shows as "1,234.5" when DecimalPlaces is 1.
        /// </summary>
        private void SetTextBox(string sTextBox, string sValue)
        {
            MjNumericBox mjNbox = (MjNumericBox)this.FindName(sTextBox);
            mjNbox.Text = string.Format("{0:#,###" + (mjNbox.DecimalPlaces > 0 ? "." + new string('#', mjNbox.DecimalPlaces) : "") + "}", GMod.ConvertToDouble(sValue));
        }

        private double GetTextBoxValue(string sTextBox)
        {
            // Converts the shown text back with GMod.ConvertToDouble, the same conversion
            // SetTextBox applies to stored values.
            MjNumericBox mjNbox = (MjNumericBox)this.FindName(sTextBox);
            return GMod.ConvertToDouble(mjNbox.Text);
        }

        public void SaveData()
        {
            // Each pass fills the working row with sample i+1 and saves it before the next pass
            // overwrites it; with m_Cnt at 3 that is seq 1, 2 and 3 in turn.
            for(int i=0; i<m_Cnt; i++)
            {
                if (!AssignData(i + 1))
                {
                    return;
                }

                bool bSave = false;
                // The mode was just set by AssignData from whether this seq already has a detail
                // record.
                switch (m_saveMode)
                {
                    case SaveMode.ADDNEW:
                        bSave = DbInsert();
                        break;
                    case SaveMode.EDIT:
                        bSave = DbUpdate();
                        break;
                }

                // A failed write ends the loop, so samples saved before it stay in the database
                // and the success message is not shown.
                if (!bSave)
                {
                    MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
            }

            // m_saveMode here is the mode chosen for the last sample saved.
            if (m_saveMode == SaveMode.ADDNEW)
                m_saveMode = SaveMode.EDIT;

            MessageBox.Show(Properties.Resources.MSG_SAVE_SUCC);
        }

        private bool DbInsert()
        {
            // On insert both creator and updater are the current user.
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            // Only the first insert of a new inspection writes the master record; for example with
            // three new samples, seq 1 inserts master and detail, and seq 2 and 3 insert detail
            // only.
            if (bMstSave)
            {
                if (!m_dbMst.InsertRow(m_dtTable.Rows[0], true)) return false;
            }

            bMstSave = false;
            // The master index is taken from the working row's midx column, copied into the
            // caller's row, and AcceptChanges keeps that row from showing as modified.
            m_sAcc_Midx = m_dtTable.Rows[0]["midx"].ToString();
            m_Row["accept_ins_midx"] = m_sAcc_Midx;
            m_Row.AcceptChanges();

            // The detail record is inserted from the same working row, which now carries the
            // sample fields for this seq.
            if (!m_dbDet.InsertRow(m_dtTable.Rows[0], true)) return false;

            return true;
        }

        private bool DbUpdate()
        {
            // Every sample pass rewrites the master record as well as the detail record, both from
            // the working row.
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            if (!m_dbMst.UpdateRow(m_dtTable.Rows[0], true)) return false;

            // Cleared here so that a later ADDNEW sample of this inspection inserts only its
            // detail record.
            bMstSave = false;

            if (!m_dbDet.UpdateRow(m_dtTable.Rows[0], true)) return false;

            return true;
        }
        
        private bool AssignData(int iSeq)
        {
            DataRow row = m_dtTable.Rows[0];
            // Choosing insert or update per seq lets a stored inspection that lacks some samples
            // gain them as inserts while existing ones are updated.
            if (m_dbDet.GetDataRow(m_sAcc_Midx, iSeq.ToString()) != null)
            {
                m_saveMode = SaveMode.EDIT;
            }
            else
            {
                m_saveMode = SaveMode.ADDNEW;
            }

            row["checkdate"]                 = DateTime.Now;
            row["acc_code"]                  = m_Row["accept_code"].ToString();
            // Judgments are stored as 1 or 0 from the Y box of each pair, while the per-sample
            // appearance check below is stored as a bool.
            row["judg_appearance_check"]     = chkAppearY.IsChecked.Value ? 1 : 0;
            row["judg_ch_cover"]             = chkCh_coverY.IsChecked.Value ? 1 : 0;
            row["judg_ch_handle"]            = chkCh_handleY.IsChecked.Value ? 1 : 0;
            row["judg_mortis_width"]         = chkMortis_widthY.IsChecked.Value ? 1 : 0;
            row["judg_mortis_range"]         = chkMortis_rangeY.IsChecked.Value ? 1 : 0;
            row["judg_mortis_height"]        = chkMortis_heightY.IsChecked.Value ? 1 : 0;
            row["publisher"]                 = txtPublisher.Text;
            // The issue date comes from txtPubDate, or the current time when that text is not a date.
            DateTime dtPub;
            row["pubdate"]                  = DateTime.TryParse(txtPubDate.Text, out dtPub) ? dtPub : DateTime.Now;
            row["pubnum"]                    = txtPubNum.Text;
            row["result"]                    = chkResultY.IsChecked.Value ? 1 : 0;

            // Per-sample fields come from the controls with suffix iSeq; the lot-wide fields above
            // are written again with the same values on every pass.
            row["seq"]                       = iSeq;
            row["appearance_check"]          = GetCheckBoxValue("chkAppear" + iSeq.ToString());
            row["ch_cover"]                  = GetTextBoxValue("txtCh_cover" + iSeq.ToString());
            row["ch_handle"]                 = GetTextBoxValue("txtCh_handle" + iSeq.ToString());
            row["mortis_width"]              = GetTextBoxValue("txtMortis_width" + iSeq.ToString());
            row["mortis_range"]              = GetTextBoxValue("txtMortis_range" + iSeq.ToString());
            row["mortis_height"]             = GetTextBoxValue("txtMortis_height" + iSeq.ToString());

            return true;
        }

        public bool IsChangeData()
        {
            // Returns true at the first difference, checking lot-wide fields against the first row
            // and each row's sample fields against the controls with its suffix.
            int i = 1;
            foreach (DataRow dr in m_dtTable.Rows)
            {
                if (i == 1)
                {
                    if ((bool)dr["judg_appearance_check"] != chkAppearY.IsChecked.Value)
                        return true;

                    if ((bool)dr["judg_ch_cover"] != chkCh_coverY.IsChecked.Value)
                        return true;

                    if ((bool)dr["judg_ch_handle"] != chkCh_handleY.IsChecked.Value)
                        return true;

                    if ((bool)dr["judg_mortis_width"] != chkMortis_widthY.IsChecked.Value)
                        return true;

                    if ((bool)dr["judg_mortis_range"] != chkMortis_rangeY.IsChecked.Value)
                        return true;

                    if ((bool)dr["judg_mortis_height"] != chkMortis_heightY.IsChecked.Value)
                        return true;
                    // The publisher is compared as text, while the judgments above and the result
                    // below are compared as bools with the Y box of each pair.
                    if (dr["publisher"].ToString() != txtPublisher.Text)
                        return true;
                    
                    if ((bool)dr["result"] != chkResultY.IsChecked.Value)
                        return true;
                }

                if ((bool)dr["appearance_check"] != ((CheckBox)this.FindName("chkAppear" + i.ToString() + "Y")).IsChecked.Value)
                    return true;
                // Measurements are compared as numbers after GMod.ConvertToDouble, not as text.
                if (GMod.ConvertToDouble(dr["ch_cover"]) != GMod.ConvertToDouble(((TextBox)this.FindName("txtCh_cover" + i.ToString())).Text))
                    return true;
                if (GMod.ConvertToDouble(dr["ch_handle"]) != GMod.ConvertToDouble(((TextBox)this.FindName("txtCh_handle" + i.ToString())).Text))
                    return true;
                if (GMod.ConvertToDouble(dr["mortis_width"]) != GMod.ConvertToDouble(((TextBox)this.FindName("txtMortis_width" + i.ToString())).Text))
                    return true;
                if (GMod.ConvertToDouble(dr["mortis_range"]) != GMod.ConvertToDouble(((TextBox)this.FindName("txtMortis_range" + i.ToString())).Text))
                    return true;
                if (GMod.ConvertToDouble(dr["mortis_height"]) != GMod.ConvertToDouble(((TextBox)this.FindName("txtMortis_height" + i.ToString())).Text))
                    return true;


                i++;
            }

            // No difference was found in any loaded row.
            return false;
        }

        private void ChkBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chk = (CheckBox)sender;

            // Drops the final Y or N to get the pair's base name; for example chkAppear2N gives
            // chkAppear2, so chkAppear2Y is cleared and chkAppear2N checked.
            string sValue = chk.Name.Substring(0, chk.Name.Length - 1);
            CheckBox chkY = this.FindName(sValue + "Y") as CheckBox;
            CheckBox chkN = this.FindName(sValue + "N") as CheckBox;

            // The clicked box always ends checked, so clicking it again cannot leave both boxes of
            // the pair clear; any name not ending in Y is handled as the N box.
            if (chk.Name.EndsWith("Y"))
            {
                // The null checks let a box whose partner is not found under the derived name be
                // clicked without an error.
                if (chkY != null)
                {
                    chkY.IsChecked = true;
                }
                if (chkN != null)
                {
                    chkN.IsChecked = false;
                }
            }
            else
            {
                if (chkY != null)
                {
                    chkY.IsChecked = false;
                }
                if (chkN != null)
                {
                    chkN.IsChecked = true;
                }
            }
        }
    }
}
