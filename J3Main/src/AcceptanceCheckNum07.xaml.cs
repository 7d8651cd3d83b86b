/*
 * Shows and saves an acceptance inspection for one purchase line with three numbered samples. Each
 * sample's values sit in controls named by a base name plus a suffix from 1 to 3, and each yes/no
 * answer uses a pair of Y and N checkboxes. The constructor takes the caller's purchase row, loads
 * the inspection table (adding a blank row for a new inspection) and fills the screen through
 * RefreshData. SaveData copies each sample in turn into the single working row 0 with AssignData
 * and then inserts or updates it through the master and detail tables, writing the new inspection
 * key back into the caller's row. IsChangeData compares the loaded rows with the controls, and
 * ChkBox_Click keeps each Y/N pair exclusive.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using J3Main.DbObject;
using System.ComponentModel;

namespace J3Main
{
    public partial class AcceptanceCheckNum07 : UserControl
    {
        #region * Variable
        /// <summary>
        /// The master and detail tables receive the same working row 0 when saving.
        /// </summary>
        AcceptanceInspectionMstTable m_dbMst = null;
        AcceptanceInspectionDetTable m_dbDet = null;

        /// <summary>
        /// Loaded inspection rows: RefreshData and IsChangeData read one row per sample, while
        /// saving writes every sample through row 0.
        /// </summary>
        private DataTable m_dtTable = null;
        /// <summary>
        /// The caller's purchase row; DbInsert writes the new inspection key back into it.
        /// </summary>
        private DataRow m_Row = null;

        /// <summary>
        /// Inspection key as a string, or "-1" when the purchase row has no inspection yet;
        /// RefreshData stops before filling sample values when it is "-1".
        /// </summary>
        private String m_sAcc_Midx = String.Empty;
        private int m_iBuy_Midx = 0;
        private int m_iBuy_Seq = 0;
        /// <summary>
        /// Set only when the caller's row has an empty inspection key, and cleared after the first
        /// DbInsert or any DbUpdate, so the master row is inserted at most once during a
        /// three-sample save.
        /// </summary>
        private bool bMstSave = false;          // Table Save 여부(Insert시 필요)
        /// <summary>
        /// Chosen at load, then reset by AssignData for each sample from whether that sample's
        /// detail row exists.
        /// </summary>
        private SaveMode m_saveMode = SaveMode.ADDNEW;
        /// <summary>
        /// Number of samples; matches the control suffixes 1 to 3.
        /// </summary>
        const int m_Cnt = 3;
        #endregion

        #region * Initialize 생성자
        public AcceptanceCheckNum07(DataRow _nRow)
        {
            // In the designer the constructor returns before InitializeComponent, so no row or
            // database is touched there.
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            InitializeComponent();

            // Db Table 설정
            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);
            m_dbDet = new AcceptanceInspectionDetTable(GVar.Db);
            m_Row  = _nRow;
            // A key that ConvertToInt does not read as positive becomes "-1"; InitLoaded replaces
            // it with the raw key whenever the key text is not empty.
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);
            // InitControls runs first because SetTextBox, reached through InitLoaded and
            // RefreshData, builds its display format from each box's DecimalPlaces.
            InitControls();
            InitLoaded();
        }

        /// <summary>
        /// Gives all fifteen numeric boxes (five measures for three samples) the configured decimal
        /// places and centered text.
        /// </summary>
        private void InitControls()
        {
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

            txtLength1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtLength2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtLength3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;

            txtLength1.TextAlignment = TextAlignment.Center;
            txtLength2.TextAlignment = TextAlignment.Center;
            txtLength3.TextAlignment = TextAlignment.Center;

            txtSop1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtSop2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtSop3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;

            txtSop1.TextAlignment = TextAlignment.Center;
            txtSop2.TextAlignment = TextAlignment.Center;
            txtSop3.TextAlignment = TextAlignment.Center;

            txtTensile1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtTensile2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtTensile3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;

            txtTensile1.TextAlignment = TextAlignment.Center;
            txtTensile2.TextAlignment = TextAlignment.Center;
            txtTensile3.TextAlignment = TextAlignment.Center;
        }

        #endregion

        #region * InitLoaded - 화면 초기화
        /// <summary>
        /// Picks insert or edit from whether the caller's row has an inspection key, loads the
        /// table for that key, then shows the data.
        /// </summary>
        private void InitLoaded()
        {
            // 저장 Mode 확인
            if (m_Row["accept_ins_midx"].ToString() == "")
            {
                // An empty key means no inspection exists, so the master row still has to be
                // inserted.
                bMstSave = true;
                m_saveMode = SaveMode.ADDNEW;
            }
            else
            {
                bMstSave = false;
                m_saveMode = SaveMode.EDIT;
                m_sAcc_Midx = m_Row["accept_ins_midx"].ToString();
            }

            // 전표 Load
            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    // A new inspection gets a blank row, which the save path addresses as Rows[0].
                    m_dbMst.GetNewRow(m_dtTable);
                    // Accepting changes marks the fresh row Unchanged, so it starts with no
                    // pending edits.
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    break;
                default:
                    break;
            }

            // The purchase key and line number are added as extra columns whose default comes from
            // the caller's row, so the working row carries them into the master and detail saves.
            DataColumn dc_buy_midx = new DataColumn("buy_midx", typeof(int));
            dc_buy_midx.DefaultValue = (int)m_Row["midx"];
            m_dtTable.Columns.Add(dc_buy_midx);

            DataColumn dc_buy_seq = new DataColumn("buy_seq", typeof(int));
            dc_buy_seq.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(dc_buy_seq);

            RefreshData();
        }
        #endregion

        private void Border_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        #region * RefreshData - Control Display Data
        private void RefreshData()
        {
            // Header labels come from the purchase line joined to its master and product; both
            // keys are ints, so only numbers are placed into the query text.
            String sQry = String.Empty;
            sQry = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty ";
            sQry += " FROM buy_m as m ";
            sQry += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            sQry += " INNER JOIN product_m as p ON d.pcode=p.code ";
            sQry += $" WHERE d.midx={m_iBuy_Midx.ToString()}";
            sQry += $"   AND d.seq={m_iBuy_Seq.ToString()}";

            DataRow req_Row = GVar.Db.GetDataRow(sQry);
            if (req_Row != null)
            {
                lblPname.Content = req_Row["pname"].ToString();
                lblNorm.Content = req_Row["norm"].ToString();
                lblLotSize.Content = req_Row["qty"].ToString();
                // The inspector label shows the logged-in user, and the check date label shows the
                // purchase deal date rather than a stored inspection value.
                lblCharge.Content = GVar.LoginUser.UserName;
                lblcheckdate.Content = req_Row["dealdate"].ToString();
                lblLot_num.Content = req_Row["lot_num"].ToString();
            }

            // With no inspection record the sample controls keep their initial state.
            if (m_sAcc_Midx == "-1") return;

            // Rows map to suffixes by order: the first row fills sample 1 and also the shared
            // judgement and publication fields, the second fills sample 2, and so on. For example,
            // a second row with sop_num 12.5 goes to txtSop2.
            int iCount = 1;
            foreach (DataRow row in m_dtTable.Rows)
            {
                SetCheckBox("chkAppear" + iCount.ToString(), (bool)row["appearance_check"]);
                SetTextBox("txtThickness" + iCount.ToString(), row["basesize_thickness"].ToString());
                SetTextBox("txtWidth" + iCount.ToString(), row["basesize_width"].ToString());
                SetTextBox("txtLength" + iCount.ToString(), row["basesize_length"].ToString());
                SetTextBox("txtSop" + iCount.ToString(), row["sop_num"].ToString());
                SetTextBox("txtTensile" + iCount.ToString(), row["tensile_num"].ToString());

                if (iCount == 1)
                {
                    SetCheckBox("chkAppear", (bool)row["judg_appearance_check"]);
                    SetCheckBox("chkThickness", (bool)row["judg_basesize_thickness"]);
                    SetCheckBox("chkSop", (bool)row["judg_sop_num"]);
                    SetCheckBox("chkTensile", (bool)row["judg_tensile_num"]);
                    SetCheckBox("chkResult", (bool)row["result"]);
                    txtPubDate.Text = row["PubDate"].ToString();
                    txtPublisher.Text = row["Publisher"].ToString();
                    txtPubNum.Text = row["PubNum"].ToString();
                }

                iCount++;
            }
        }

        #endregion
         
        #region * CheckBox Event
        /// <summary>
        /// Sets a Y/N pair so exactly one box is checked; for example, the base name "chkAppear2"
        /// drives chkAppear2Y and chkAppear2N.
        /// </summary>
        private void SetCheckBox(String sCheckBox, bool bChkY)
        {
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

        /// <summary>
        /// Only the Y box is read, so an unchecked Y counts as false whatever N shows.
        /// </summary>
        private bool GetCheckBoxValue(String sCheckBox)
        {
            CheckBox chkBoxY = (CheckBox)this.FindName(sCheckBox + "Y");

            if (chkBoxY.IsChecked == true) return true;
            else return false;
        }

        #endregion

        private void SetTextBox(String sTextBox, String sValue)
        {
            MjWpfControls.MjNumericBox numeric = (MjWpfControls.MjNumericBox)this.FindName(sTextBox);
            // The "#,###" format keeps as many fraction digits as the box's DecimalPlaces and shows
            // zero as an empty box. For example, 1234.5 shows as "1,234.5" when DecimalPlaces is 1.
            numeric.Text = string.Format("{0:#,###" + (numeric.DecimalPlaces > 0 ? "." + new string('#', numeric.DecimalPlaces) : "") + "}", GMod.ConvertToDouble(sValue));
        }

        /// <summary>
        /// Counterpart of SetTextBox, used by AssignData for each sample's five measures.
        /// </summary>
        private double GetTextBoxValue(String sTextBox)
        {
            MjWpfControls.MjNumericBox numeric = (MjWpfControls.MjNumericBox)this.FindName(sTextBox);
            return GMod.ConvertToDouble(numeric.Text);
        }

        #region * Data Save
        /// <summary>
        /// Saves the three samples in order and stops at the first failed insert or update. As
        /// written, AssignData returns true in every case, so only a failed database call ends the
        /// loop early.
        /// </summary>
        public void SaveData()
        {
            for (int idx = 0; idx < m_Cnt; idx++)
            {
                if (AssignData(idx + 1) == false) return;

                bool bResult = false;
                // m_saveMode here is the value AssignData just set for this sample, so one save
                // can insert some samples and update others.
                switch (m_saveMode)
                {
                    case SaveMode.ADDNEW: bResult = DbInsert(); break;
                    case SaveMode.EDIT: bResult = DbUpdate(); break;
                }

                if (bResult == false)
                {
                    MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
            }
            // The control stays in edit mode for later saves, although AssignData decides the mode
            // again for each sample.
            if (m_saveMode == SaveMode.ADDNEW) m_saveMode = SaveMode.EDIT;
            MessageBox.Show(Properties.Resources.MSG_SAVE_SUCC);
        }

        /// <summary>
        /// 전표 저장 ( 초기 Insert)
        /// </summary>
        private bool DbInsert()
        {
            // On an insert, both creator and updater are the logged-in user.
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            // 전표 저장
            if (bMstSave == true)
            {
                if (m_dbMst.InsertRow(m_dtTable.Rows[0], true) == false) return false;
            }
            // Cleared even when no master insert happened, so the second and third samples insert
            // only detail rows under the same master.
            bMstSave = false;

            // 전표 와 전표관리 키 업데이트
            m_sAcc_Midx = m_dtTable.Rows[0]["midx"].ToString();
            // The master key read from row 0 is copied into the caller's row and accepted there,
            // so the caller sees the new key without the row showing as modified.
            m_Row["accept_ins_midx"] = m_sAcc_Midx;
            m_Row.AcceptChanges();

            // 상세 저장
            if (m_dbDet.InsertRow(m_dtTable.Rows[0], true) == false) return false;

            return true;
        }

        /// <summary>
        /// 전표 저장 ( 업 데이트)
        /// </summary>
        private bool DbUpdate()
        {
            // On update only the updater changes; the creator keeps its loaded value.
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            // 전표 저장
            if (m_dbMst.UpdateRow(m_dtTable.Rows[0], true) == false) return false;
            // Each sample that takes this path rewrites the master row as well as its own detail
            // row.
            bMstSave = false;

            // 상세 저장 
            if ((m_dbDet.UpdateRow(m_dtTable.Rows[0], true) == false)) return false;

            return true;
        }


        /// <summary>
        /// Writes sample iSeq into the single row 0, overwriting the previous sample's values. It
        /// chooses insert or update from whether a detail row with this key and sequence exists.
        /// </summary>
        private bool AssignData(int iSeq)
        {
            DataRow dRow = m_dtTable.Rows[0];

            if (m_dbDet.GetDataRow(m_sAcc_Midx, iSeq.ToString()) == null) m_saveMode = SaveMode.ADDNEW;
            else m_saveMode = SaveMode.EDIT;

            // checkdate is set to the save time on every save.
            dRow["checkdate"] = DateTime.Now;
            dRow["acc_code"] = m_Row["accept_code"].ToString();

            // Shared judgements are stored as 1 or 0, read from the Y boxes only.
            dRow["judg_appearance_check"] = chkAppearY.IsChecked==true?1:0;
            dRow["judg_basesize_thickness"] = chkThicknessY.IsChecked==true?1:0;
            dRow["judg_sop_num"] = chkSopY.IsChecked==true?1:0;
            dRow["judg_tensile_num"] = chkTensileY.IsChecked==true?1:0;

            dRow["publisher"] = txtPublisher.Text;
            DateTime dtPub;
            // Text that does not parse as a date, such as an empty box, saves the current time.
            dRow["pubdate"] = DateTime.TryParse(txtPubDate.Text, out dtPub) ? dtPub : DateTime.Now;
            dRow["pubnum"] = txtPubNum.Text;

            dRow["result"] = chkResultY.IsChecked == true ? 1 : 0; 
            // seq selects which detail row, 1 to 3, this write targets.
            dRow["seq"] = iSeq;
            dRow["appearance_check"] = GetCheckBoxValue("chkAppear" + iSeq.ToString());
            dRow["basesize_thickness"] = GetTextBoxValue("txtThickness" + iSeq.ToString());
            dRow["basesize_width"] = GetTextBoxValue("txtWidth" + iSeq.ToString());
            dRow["basesize_length"] = GetTextBoxValue("txtLength" + iSeq.ToString());
            dRow["sop_num"] = GetTextBoxValue("txtSop" + iSeq.ToString());
            dRow["tensile_num"] = GetTextBoxValue("txtTensile" + iSeq.ToString());

            return true;
        }
        #endregion

        #region * IS Change
        /// <summary>
        /// 데이터 가 변경 되었는지 확인
        /// </summary>
        public bool IsChangeData()
        {
            // Returns true at the first difference between the loaded rows and the controls; with
            // no loaded rows it returns false.
            int iCnt = 1;
            foreach (DataRow row in m_dtTable.Rows)
            {
                if (iCnt == 1)
                {
                    // A Y box whose IsChecked is null never equals the stored bool, so it counts
                    // as a change.
                    if ((bool)row["judg_appearance_check"] != chkAppearY.IsChecked) return true;
                    if ((bool)row["judg_basesize_thickness"] != chkThicknessY.IsChecked) return true;
                    if ((bool)row["judg_sop_num"] != chkSopY.IsChecked) return true;
                    if ((bool)row["judg_tensile_num"] != chkTensileY.IsChecked) return true;
                    // Of the publication fields, only the publisher is compared.
                    if (row["publisher"].ToString() != txtPublisher.Text) return true;
                    if ((bool)row["result"] != chkResultY.IsChecked) return true;
                }

                if ((bool)row["appearance_check"] != ((CheckBox)this.FindName("chkAppear" + iCnt.ToString() + "Y")).IsChecked) return true;
                // Measures are compared after both sides pass through ConvertToDouble, not as
                // text.
                if (GMod.ConvertToDouble(row["basesize_thickness"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtThickness" + iCnt.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(row["basesize_width"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtWidth" + iCnt.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(row["basesize_length"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtLength" + iCnt.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(row["sop_num"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtSop" + iCnt.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(row["tensile_num"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtTensile" + iCnt.ToString())).Text)) return true;

                iCnt += 1;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Keeps a Y/N pair exclusive: the name minus its last letter is the base, so clicking
        /// chkAppear2N unchecks chkAppear2Y and checks chkAppear2N. Clicking a box that is already
        /// checked leaves it checked, so a pair cannot end up with both boxes unchecked.
        /// </summary>
        private void ChkBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;
            string ckName = checkBox.Name.Substring(0, checkBox.Name.Length - 1);

            CheckBox chkY = this.FindName(ckName + "Y") as CheckBox;
            CheckBox chkN = this.FindName(ckName + "N") as CheckBox;

            if (checkBox.Name.EndsWith("Y"))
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
