/*
 * Shows and saves an acceptance inspection with three measurement rounds for one purchase line,
 * keyed by the midx and seq of the row passed in. The constructor reads the inspection key from
 * that row and loads the master table. It then fills the screen from a purchase/product query and
 * from the loaded rows. Saving copies the shared judgment and publication fields and one round's
 * measurements into the same working row, then inserts or updates master and detail for each
 * round, inserting the master only once. Yes/No check boxes come in pairs named with Y and N
 * suffixes, and numbered controls are found by building their names for FindName.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using J3Main.DbObject;

namespace J3Main {
    /// <summary>
    /// AcceptanceCheckNum09.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AcceptanceCheckNum09 : System.Windows.Controls.UserControl {
        private AcceptanceInspectionMstTable m_dbMst;
        private AcceptanceInspectionDetTable m_dbDet;
        /// <summary>
        /// Row 0 is the one working row that AssignData fills and that both master and detail
        /// inserts and updates receive; RefreshData and IsChangeData read the rows in order as
        /// rounds 1, 2 and 3.
        /// </summary>
        private DataTable m_dtTable;
        private DataRow m_Row;
        /// <summary>
        /// Inspection master key as text, or "-1" when the source row has none; RefreshData leaves
        /// the measurement controls untouched while it is "-1".
        /// </summary>
        private string m_sAcc_Midx;
        private int m_iBuy_Midx;
        private int m_iBuy_Seq;

        /// <summary>
        /// True while the master row still has to be inserted; DbInsert clears it after the first
        /// master insert so later rounds add only detail rows.
        /// </summary>
        private bool bMstSave;
        /// <summary>
        /// Reset for every round by AssignData, depending on whether that round's detail row
        /// already exists.
        /// </summary>
        private SaveMode m_saveMode;
        /// <summary>
        /// Matches the numeric suffixes 1 to 3 on the per-round controls that SaveData walks
        /// through.
        /// </summary>
        private const int m_Cnt = 3;     //  검수횟수

        public AcceptanceCheckNum09(DataRow _nRow) {
            // In the designer the constructor returns before InitializeComponent, so no database
            // objects are created.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) {
                return;
            }
            InitializeComponent();
            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);
            m_dbDet = new AcceptanceInspectionDetTable(GVar.Db);

            m_Row = _nRow;
            // Any key that converts to zero or less becomes the "-1" marker.
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

            InitControls();
            InitLoaded();
        }
        void InitControls() {
            // Every measurement box uses the configured price decimal count, which SetTextBox also
            // uses when formatting loaded values.
            txtThickness1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtThickness2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtThickness3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtThickness1.TextAlignment = TextAlignment.Center;
            txtThickness2.TextAlignment = TextAlignment.Center;
            txtThickness3.TextAlignment = TextAlignment.Center;

            txtWidth1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtWidth2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtWidth3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtWidth1.TextAlignment = TextAlignment.Center;
            txtWidth2.TextAlignment = TextAlignment.Center;
            txtWidth3.TextAlignment = TextAlignment.Center;

            txtTensile1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtTensile2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtTensile3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtTensile1.TextAlignment = TextAlignment.Center;
            txtTensile2.TextAlignment = TextAlignment.Center;
            txtTensile3.TextAlignment = TextAlignment.Center;

            txtElongation1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtElongation2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtElongation3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtElongation1.TextAlignment = TextAlignment.Center;
            txtElongation2.TextAlignment = TextAlignment.Center;
            txtElongation3.TextAlignment = TextAlignment.Center;
        }
        void InitLoaded() {
            // Only an empty key means a new inspection; any other text, even one the constructor
            // mapped to "-1" such as "0", switches to edit mode and replaces m_sAcc_Midx with that
            // text.
            if (m_Row["accept_ins_midx"].ToString() == "") {
                bMstSave = true;
                m_saveMode = SaveMode.ADDNEW;
            } else {
                bMstSave = false;
                m_saveMode = SaveMode.EDIT;
                m_sAcc_Midx = m_Row["accept_ins_midx"].ToString();
            }

            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);
            switch (m_saveMode) {
                case SaveMode.ADDNEW:
                    // The row at index 0 is marked unchanged, so a new inspection starts with no
                    // pending edits.
                    m_dbMst.GetNewRow(m_dtTable);
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    break;
            }

            // These two columns carry the purchase line key on the working row; the casts require
            // the source row to hold boxed Int32 values.
            DataColumn dcBuyMidx = new DataColumn("buy_midx", typeof(Int32));
            dcBuyMidx.DefaultValue = (int)m_Row["midx"];
            m_dtTable.Columns.Add(dcBuyMidx);

            DataColumn dcBuyMseq = new DataColumn("buy_seq", typeof(Int32));
            dcBuyMseq.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(dcBuyMseq);

            RefreshData();
        }
        void Border_Unloaded(object sender, RoutedEventArgs e) {
        }
        #region User Function
        void RefreshData() {
            string sql = string.Empty;
            // Fetches product name, norm, deal date, lot number and quantity for the purchase
            // line, with midx and seq appended as integers.
            sql = @" SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty ";
            sql += " FROM buy_m as m ";
            sql += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            sql += " INNER JOIN product_m as p ON d.pcode=p.code ";
            sql += " WHERE d.midx="+ m_iBuy_Midx.ToString();
            sql += "   AND d.seq=" + m_iBuy_Seq.ToString();

            DataRow row = GVar.Db.GetDataRow(sql);
            if (row != null) {
                lblPname.Content = row["pname"].ToString();
                lblNorm.Content = row["norm"].ToString();
                lblLotSize.Content = row["qty"].ToString();
                // The person in charge is always the logged-in user, not a stored value.
                lblCharge.Content = GVar.LoginUser.UserName;
                lblcheckdate.Content = row["dealdate"].ToString();
                lblLot_num.Content = row["lot_num"].ToString();
            }

            if (m_sAcc_Midx == "-1") return;
            int iSeq = 1;
            // Rows map to controls by position: the first fills the controls ending in 1, the
            // second those ending in 2, and so on.
            foreach (DataRow row1 in m_dtTable.Rows) {
                SetCheckBox("chkAppear" + iSeq.ToString(), (bool)row1["appearance_check"]);
                SetTextBox("txtThickness" + iSeq.ToString(), row1["basesize_thickness"].ToString());
                SetTextBox("txtWidth" + iSeq.ToString(), row1["basesize_width"].ToString());
                SetTextBox("txtTensile" + iSeq.ToString(), row1["tensile_num"].ToString());
                SetTextBox("txtElongation" + iSeq.ToString(), row1["elongation_num"].ToString());
                // Judgments, overall result and publication fields are shared by all rounds, so
                // only the first row supplies them.
                if (iSeq == 1) {
                    SetCheckBox("chkAppear", (bool)row1["judg_appearance_check"]);
                    SetCheckBox("chkThickness", (bool)row1["judg_basesize_thickness"]);
                    SetCheckBox("chkWidth", (bool)row1["judg_basesize_width"]);
                    SetCheckBox("chkTensile", (bool)row1["judg_tensile_num"]);
                    SetCheckBox("chkElongation", (bool)row1["judg_elongation_num"]);
                    SetCheckBox("chkResult", (bool)row1["result"]);
                    txtPubDate.Text = row1["PubDate"].ToString();
                    txtPublisher.Text = row1["Publisher"].ToString();
                    txtPubNum.Text = row1["PubNum"].ToString();
                }

                iSeq++;
            }
        }
        void SetCheckBox(String sCheckBox, bool bChkY) {
            // Each logical check box is a pair named base + "Y" and base + "N", and exactly one of
            // them is set here.
            CheckBox chkY = (CheckBox)this.FindName(sCheckBox + "Y");
            CheckBox chkN = (CheckBox)this.FindName(sCheckBox + "N");
            if (bChkY) {
                chkY.IsChecked = true;
                chkN.IsChecked = false;
            } else {
                chkY.IsChecked = false;
                chkN.IsChecked = true;
            }
        }
        bool GetCheckBoxValue(String sCheckBox) {
            CheckBox chkY = (CheckBox)this.FindName(sCheckBox + "Y");
            // Only the Y box is read; an unchecked Y counts as No whatever the N box shows.
            if (chkY.IsChecked.Value) return true;
            return false;
        }
        void SetTextBox(String sTextBox, string sValue) {
            MjWpfControls.MjNumericBox box = (MjWpfControls.MjNumericBox)this.FindName(sTextBox);
            // For example, with DecimalPlaces 2 the value "1234.5" is formatted with "N2" as
            // "1,234.50" in a culture that groups with commas.
            box.Text = GMod.ConvertToDouble(sValue).ToString("N" + box.DecimalPlaces);
        }
        Double GetTextBoxValue(String sTextBox) {
            return GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName(sTextBox)).Text);
        }

        public void SaveData() {
            // Each pass loads one round into row 0 and saves it at once, because the same row
            // carries all three rounds in turn.
            bool bSave = false;
            for (int i = 0; i < m_Cnt; i++) {
                if (!AssignData(i + 1)) return;

                switch (m_saveMode) {
                    case SaveMode.ADDNEW:
                        bSave = DbInsert();
                        break;
                    case SaveMode.EDIT:
                        bSave = DbUpdate();
                        break;
                }

                // A failure stops the loop; rounds saved before it stay saved and the success
                // message is not shown.
                if (!bSave) {
                    MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
            }

            // After the loop row 0 holds round 3; refilling it with round 1 lines it up with the
            // first-row comparison in IsChangeData.
            AssignData(1);

            // Later saves of this control then update instead of insert.
            if (m_saveMode == SaveMode.ADDNEW) {
                m_saveMode = SaveMode.EDIT;
            }

            MessageBox.Show(Properties.Resources.MSG_SAVE_SUCC);
        }
        private bool DbInsert() {
            DataRow row = m_dtTable.Rows[0];

            row["data_creator"] = GVar.LoginUser.UserCode;
            row["data_updater"] = GVar.LoginUser.UserCode;

            // The master is inserted only on the first round that reaches here; later rounds skip
            // straight to their detail row.
            if (bMstSave) {
                if (!m_dbMst.InsertRow(m_dtTable.Rows[0], true))
                    return false;
                bMstSave = false;
            }

            // The master key is read back from row 0 and written into the caller's row, and
            // AcceptChanges keeps that write from showing as a pending edit; AssignData's detail
            // lookups for later rounds use this key.
            m_sAcc_Midx = m_dtTable.Rows[0]["midx"].ToString();
            m_Row["accept_ins_midx"] = m_sAcc_Midx;
            m_Row.AcceptChanges();

            // The detail row is inserted from the same working row, using the seq that AssignData
            // set.
            if (!m_dbDet.InsertRow(m_dtTable.Rows[0], true))
                return false;

            return true;
        }

        private bool DbUpdate() {
            DataRow row = m_dtTable.Rows[0];

            row["data_updater"] = GVar.LoginUser.UserCode;

            // The master is updated on every round with the same shared values, because the shared
            // fields do not change between rounds.
            if (!m_dbMst.UpdateRow(m_dtTable.Rows[0], true))
                return false;
            bMstSave = false;

            if (!m_dbDet.UpdateRow(m_dtTable.Rows[0], true))
                return false;

            return true;
        }
        private bool AssignData(int iSeq) {
            DataRow row = m_dtTable.Rows[0];
            // The mode is decided per round: if rounds 1 and 2 exist but round 3 does not, the
            // modes are EDIT, EDIT, ADDNEW, and with bMstSave false round 3 inserts only its
            // detail.
            DataRow checkRow = m_dbDet.GetDataRow(m_sAcc_Midx, iSeq.ToString());
            if (checkRow != null) {
                m_saveMode = SaveMode.EDIT;
            } else {
                m_saveMode = SaveMode.ADDNEW;
            }

            // The check date is set to the current time on every save.
            row["checkdate"] = DateTime.Now;
            row["acc_code"] = m_Row["accept_code"].ToString();
            row["judg_appearance_check"] = chkAppearY.IsChecked.Value ? 1 : 0;
            row["judg_basesize_thickness"] = chkThicknessY.IsChecked.Value ? 1 : 0;
            row["judg_basesize_width"] = chkWidthY.IsChecked.Value ? 1 : 0;
            row["judg_tensile_num"] = chkTensileY.IsChecked.Value ? 1 : 0;
            row["judg_elongation_num"] = chkElongationY.IsChecked.Value ? 1 : 0;
            row["publisher"] = txtPublisher.Text;
            DateTime dtPub;
            // A publication date that cannot be parsed is stored as the current time.
            row["pubdate"] = DateTime.TryParse(txtPubDate.Text, out dtPub) ? dtPub : DateTime.Now;
            row["pubnum"] = txtPubNum.Text;
            row["result"] = chkResultY.IsChecked.Value ? 1 : 0;

            // From here on the fields are per round and come from the controls with this round's
            // suffix.
            row["seq"] = iSeq;
            row["appearance_check"] = GetCheckBoxValue("chkAppear" + iSeq.ToString());
            row["basesize_thickness"] = GetTextBoxValue("txtThickness" + iSeq.ToString());
            row["basesize_width"] = GetTextBoxValue("txtWidth" + iSeq.ToString());
            row["tensile_num"] = GetTextBoxValue("txtTensile" + iSeq.ToString());
            row["elongation_num"] = GetTextBoxValue("txtElongation" + iSeq.ToString());

            return true;
        }
        public bool IsChangeData() {
            int iSeq = 1;
            // Uses the same positional mapping as RefreshData; among the publication fields only
            // the publisher is compared.
            foreach (DataRow row in m_dtTable.Rows) {
                if (iSeq == 1) {
                    if (((bool)row["judg_appearance_check"])!=chkAppearY.IsChecked.Value) return true;
                    if (((bool)row["judg_basesize_thickness"]) != chkThicknessY.IsChecked.Value) return true;
                    if (((bool)row["judg_basesize_width"]) != chkWidthY.IsChecked.Value) return true;
                    if (((bool)row["judg_tensile_num"]) != chkTensileY.IsChecked.Value) return true;
                    if (((bool)row["judg_elongation_num"]) != chkElongationY.IsChecked.Value) return true;
                    if (row["publisher"].ToString() != txtPublisher.Text) return true;
                    if (((bool)row["result"]) != chkResultY.IsChecked.Value) return true;
                }
                if ((bool)row["appearance_check"] != ((CheckBox)this.FindName("chkAppear" + iSeq.ToString() +"Y")).IsChecked.Value) return true;
                // Stored and displayed values are compared as doubles after conversion, with exact
                // equality.
                if (GMod.ConvertToDouble(row["basesize_thickness"]) != GMod.ConvertToDouble(((TextBox)this.FindName("txtThickness" + iSeq.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(row["basesize_width"]) != GMod.ConvertToDouble(((TextBox)this.FindName("txtWidth" + iSeq.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(row["tensile_num"]) != GMod.ConvertToDouble(((TextBox)this.FindName("txtTensile" + iSeq.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(row["elongation_num"]) != GMod.ConvertToDouble(((TextBox)this.FindName("txtElongation" + iSeq.ToString())).Text)) return true;

                iSeq++;
            }

            return false;
        }
        void ChkBox_Click(object sender, RoutedEventArgs e) {
            CheckBox chkThis = (CheckBox)sender;
            // Drops the trailing Y or N to get the pair's base name. For example, clicking
            // chkTensile2N gives chkTensile2, so Y is cleared and N is checked; clicking a box
            // that is already checked leaves it checked.
            string sName = chkThis.Name.Substring(0, chkThis.Name.Length - 1);
            CheckBox chkY = this.FindName(sName + "Y") as CheckBox;
            CheckBox chkN = this.FindName(sName + "N") as CheckBox;

            if (chkThis.Name.EndsWith("Y")) {
                if (chkY != null) chkY.IsChecked = true;
                if (chkN != null) chkN.IsChecked = false;
            } else {
                if (chkY != null) chkY.IsChecked = false;
                if (chkN != null) chkN.IsChecked = true;
            }
        }
        #endregion
    }
}
