/*
 * Shows and saves a three-sequence acceptance inspection for one purchase detail line, working
 * from the DataRow the parent passes in. The constructor reads the purchase keys and any existing
 * inspection key from that row. InitLoaded then loads the inspection rows through
 * AcceptanceInspectionMstTable, asking it for a new row when none is saved yet, and RefreshData
 * fills labels from a purchase/product query and fills the numeric boxes and yes/no checkbox pairs
 * from the loaded rows. Controls are reached by name: a field name plus the sequence 1 to 3, and a
 * Y or N suffix for checkbox pairs. SaveData writes sequences 1 to 3 in turn through the first row
 * of m_dtTable, inserting or updating master and detail records and writing the new master key
 * back into the parent row, while IsChangeData compares the loaded rows with the controls.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using J3Main.DbObject;

using MjLib;
using MjWpfForms;
using MjWpfControls;
using System.ComponentModel;

namespace J3Main
{
    /// <summary>
    /// AcceptanceCheckNum16.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AcceptanceCheckNum16 : UserControl
    {
        /// <summary>
        /// Table object for the inspection master; in edit mode its UpdateRow runs once per saved
        /// sequence.
        /// </summary>
        private AcceptanceInspectionMstTable m_dbMst;
        /// <summary>
        /// Table object for the inspection detail records, one per sequence; AssignData also uses
        /// it to decide between insert and update.
        /// </summary>
        private AcceptanceInspectionDetTable m_dbDet;
        /// <summary>
        /// Rows loaded for the inspection, each carrying both master and detail columns; row i
        /// fills the controls with suffix i, and SaveData reuses only Rows[0] as the buffer for
        /// every sequence.
        /// </summary>
        private DataTable  m_dtTable    = null;
        private DataRow     m_Row       = null;         // 부모창, 그리드에서 선택된 라인, 인수검사의 첫번째 검사
        /// <summary>
        /// Master key as a string, "-1" while no inspection is saved; DbInsert replaces it with the
        /// key of the newly inserted master.
        /// </summary>
        private string m_sAcc_Midx      = null;
        /// <summary>
        /// Purchase header index from the parent row, used in the RefreshData query and as the
        /// default of the added buy_midx column.
        /// </summary>
        private int m_iBuy_Midx = -1;
        /// <summary>
        /// Purchase detail sequence from the parent row, used the same way as m_iBuy_Midx for
        /// buy_seq.
        /// </summary>
        private int m_iBuy_Seq = -1;

        /// <summary>
        /// True until the master record has been inserted, so only the first DbInsert of a new
        /// inspection inserts a master row.
        /// </summary>
        private bool bMstSave = false;
        /// <summary>
        /// Set per sequence by AssignData, so it reflects the sequence being saved rather than the
        /// whole form.
        /// </summary>
        private SaveMode m_saveMode = SaveMode.NONE;

        /// <summary>
        /// Number of sequences SaveData writes; it matches the control suffixes 1 to 3 set up in
        /// InitControls.
        /// </summary>
        private const int m_Cnt = 3;
        //========================================================================================
        public AcceptanceCheckNum16(DataRow _nRow)
        {
            // In the designer the constructor stops here, so no controls are built and no database
            // objects are created.
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            InitializeComponent();

            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);
            m_dbDet = new AcceptanceInspectionDetTable(GVar.Db);

            m_Row           = _nRow;
            // A key that converts to an int above 0 is kept as text; for example 25 gives "25",
            // while an empty value or one converting to 0 or less gives "-1".
            m_sAcc_Midx     = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";
            m_iBuy_Midx     = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq      = GMod.ConvertToInt(m_Row["seq"]);

            InitControls();
            InitLoaded();
        }
        //========================================================================================
        private void InitControls()
        {
            // Every measurement box in all three sequences gets the configured price decimal
            // places and centred text; the Dfu group has only A and C boxes.
            txtDl_A1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDl_A2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDl_A3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDl_A1.TextAlignment = TextAlignment.Center;
            txtDl_A2.TextAlignment = TextAlignment.Center;
            txtDl_A3.TextAlignment = TextAlignment.Center;


            txtDl_B1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDl_B2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDl_B3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDl_B1.TextAlignment = TextAlignment.Center;
            txtDl_B2.TextAlignment = TextAlignment.Center;
            txtDl_B3.TextAlignment = TextAlignment.Center;


            txtDl_C1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDl_C2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDl_C3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDl_C1.TextAlignment = TextAlignment.Center;
            txtDl_C2.TextAlignment = TextAlignment.Center;
            txtDl_C3.TextAlignment = TextAlignment.Center;


            txtDfu_A1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfu_A2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfu_A3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfu_A1.TextAlignment = TextAlignment.Center;
            txtDfu_A2.TextAlignment = TextAlignment.Center;
            txtDfu_A3.TextAlignment = TextAlignment.Center;


            txtDfu_C1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfu_C2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfu_C3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfu_C1.TextAlignment = TextAlignment.Center;
            txtDfu_C2.TextAlignment = TextAlignment.Center;
            txtDfu_C3.TextAlignment = TextAlignment.Center;


            txtDfd_A1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfd_A2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfd_A3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfd_A1.TextAlignment = TextAlignment.Center;
            txtDfd_A2.TextAlignment = TextAlignment.Center;
            txtDfd_A3.TextAlignment = TextAlignment.Center;


            txtDfd_B1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfd_B2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfd_B3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfd_B1.TextAlignment = TextAlignment.Center;
            txtDfd_B2.TextAlignment = TextAlignment.Center;
            txtDfd_B3.TextAlignment = TextAlignment.Center;


            txtDfd_C1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfd_C2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfd_C3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfd_C1.TextAlignment = TextAlignment.Center;
            txtDfd_C2.TextAlignment = TextAlignment.Center;
            txtDfd_C3.TextAlignment = TextAlignment.Center;
        }
        //========================================================================================
        private void InitLoaded()
        {
            // An empty inspection key, which includes a DBNull value, means no inspection exists
            // yet, so the master must be inserted on the first save.
            if (m_Row["accept_ins_midx"].ToString() == "")
            {
                bMstSave    = true;
                m_saveMode  = SaveMode.ADDNEW;
            }
            else
            {
                bMstSave = false;
                m_saveMode = SaveMode.EDIT;
                m_sAcc_Midx = m_Row["accept_ins_midx"].ToString();
            }

            // In add mode this loads with "-1", and Rows[0] is used right after, so the ADDNEW
            // branch must leave at least one row in the table.
            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    m_dbMst.GetNewRow(m_dtTable);
                    // AcceptChanges marks the new row as unchanged, so its state starts as if it
                    // had been loaded.
                    m_dtTable.Rows[0].AcceptChanges();

                    break;

                case SaveMode.EDIT:

                    break;
            }

            // Join컬럼 추가
            DataColumn dtCol = new DataColumn("buy_midx", typeof(int));
            // The unboxing cast requires midx in the parent row to be stored as an int; a DBNull
            // or other type throws here.
            dtCol.DefaultValue = (int)m_Row["midx"];
            // Adding a column with a DefaultValue fills that value into the rows already in the
            // table, so every row carries the purchase keys.
            m_dtTable.Columns.Add(dtCol);

            DataColumn dtSeqCol = new DataColumn("buy_seq", typeof(int));
            dtSeqCol.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(dtSeqCol);

            RefreshData();
        }
        //========================================================================================
        private void Border_Unloaded(object sender, RoutedEventArgs e)
        {
        }
        //========================================================================================
        private void RefreshData()
        {
            string strQuery = string.Empty;

            // The purchase keys are ints, so concatenating them into the text cannot add quotes or
            // other SQL to the query.
            strQuery = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty ";
            strQuery +=" FROM buy_m as m ";
            strQuery +=" INNER JOIN buy_d as d ON m.midx=d.midx ";
            strQuery +=" INNER JOIN product_m as p ON d.pcode=p.code ";
            strQuery +=" WHERE d.midx=" + m_iBuy_Midx.ToString();
            strQuery +="   AND d.seq=" + m_iBuy_Seq.ToString();

            DataRow dr = GVar.Db.GetDataRow(strQuery);

            // When no purchase line matches, the labels keep their previous contents and the
            // method goes on.
            if (dr != null)
            {
                lblPname.Content        = dr["pname"].ToString();
                lblNorm.Content         = dr["norm"].ToString();
                lblLotSize.Content      = dr["qty"].ToString();
                // The person in charge is the logged-in user, not a value read from the purchase
                // data.
                lblCharge.Content       = GVar.LoginUser.UserName;
                lblcheckdate.Content    = dr["dealdate"].ToString();
                lblLot_num.Content      = dr["lot_num"].ToString();
            }

            // With no saved inspection the inputs keep their initial values and the loop is
            // skipped.
            if (m_sAcc_Midx == "-1") return;

            int iCount = 1;

            foreach (DataRow row in m_dtTable.Rows)
            {
                // iCount = 1 ~ 3까지 있으며, CheckBox 이름 지정시 사용
                SetCheckBox("chkAppear" + iCount.ToString(),    (bool)row["appearance_check"]);
                // Values pass through SetTextBox, so 1234.5 is shown as "1,234.5" and an empty
                // value as "0".
                SetTextBox( "txtDl_A" + iCount.ToString(),      row["dl_a"].ToString());
                SetTextBox( "txtDl_B" + iCount.ToString(),      row["dl_b"].ToString());
                SetTextBox( "txtDl_C" + iCount.ToString(),      row["dl_c"].ToString());
                SetTextBox( "txtDfu_A" + iCount.ToString(),     row["dfu_a"].ToString());
                SetTextBox( "txtDfu_C" + iCount.ToString(),     row["dfu_c"].ToString());
                SetTextBox( "txtDfd_A" + iCount.ToString(),     row["dfd_a"].ToString());
                SetTextBox( "txtDfd_B" + iCount.ToString(),     row["dfd_b"].ToString());
                SetTextBox( "txtDfd_C" + iCount.ToString(),     row["dfd_c"].ToString());

                // Judgement results, durability and publication data are read only from the first
                // row, which holds the master values.
                if (iCount == 1)
                {
                    SetCheckBox("chkDurability" + iCount.ToString(), (bool)row["durability_check"]);


                    // 판정결과
                    SetCheckBox("chkAppear", (bool)row["judg_appearance_check"]);
                    SetCheckBox("chkDl",     (bool)row["judg_dl"]);
                    SetCheckBox("chkDfu",    (bool)row["judg_dfu"]);
                    SetCheckBox("chkDfd",    (bool)row["judg_dfd"]);
                    SetCheckBox("chkDurability", (bool)row["judg_durability_check"]);

                    SetCheckBox("chkResult", (bool)row["result"]);

                    txtPubDate.Text     = row["PubDate"].ToString();
                    txtPublisher.Text   = row["Publisher"].ToString();
                    txtPubNum.Text      = row["PubNum"].ToString();


                }

                iCount ++;
                
            }

        }
        //========================================================================================
        private void SetCheckBox(string sCheckBox, bool bChkY)
        {
            // Each yes/no answer is a pair of checkboxes named with a Y and an N suffix; for
            // example "chkDl" gives chkDlY and chkDlN.
            CheckBox chkY = (CheckBox)this.FindName(sCheckBox + "Y");
            CheckBox chkN = (CheckBox)this.FindName(sCheckBox + "N");

            // Exactly one box of the pair ends up checked: Y for true, N for false.
            if (bChkY)
            {
                chkY.IsChecked  = true;
                chkN.IsChecked  = false;
            }
            else
            {
                chkY.IsChecked  = false;
                chkN.IsChecked  = true;
            }

        }
        //========================================================================================
        private bool GetCheckBoxValue(string sCheckBox)
        {
            // The answer is taken from the Y box alone, so an unchecked Y reads as false whatever
            // the N box shows.
            if ((bool)((CheckBox)this.FindName(sCheckBox + "Y")).IsChecked)
            {
                return true;
            }
            return false;
        }

        //========================================================================================
        private void SetTextBox(string sTextBox, string sValue)
        {
            MjNumericBox txtVal = (MjNumericBox)FindName(sTextBox);
            // The format keeps the thousands separator, the stored fraction and a zero value.
            // 1234.56 appears as "1,234.56".
            txtVal.Text = string.Format("{0:#,##0.###############}", GMod.ConvertToDouble(sValue));

        }
        //========================================================================================
        private Double GetTextBoxValue(string sTextBox)
        {
            // Converts the box text through GMod.ConvertToDouble, the same conversion RefreshData
            // and IsChangeData use for stored values.
            MjNumericBox txtVal = (MjNumericBox)FindName(sTextBox);
            return GMod.ConvertToDouble(txtVal.Text);
        }

        //========================================================================================
        public void SaveData()
        {
            // Sequences are saved in order 1, 2, 3 because the first pass inserts the master and
            // sets m_sAcc_Midx, which the later passes need for their detail lookups.
            for (int iIndex = 0; iIndex < m_Cnt; iIndex++)
            {
                // AssignData overwrites Rows[0] with this sequence's values and sets m_saveMode
                // before the branch below reads it.
                if (!AssignData(iIndex+1)) return;

                bool bSucc = false;

                switch (m_saveMode)
                {
                    case SaveMode.ADDNEW:
                        bSucc = DbInsert();

                        break;

                    case SaveMode.EDIT:
                        bSucc = DbUpdate();

                        break;
                }

                // A failure stops the remaining sequences; sequences already written stay saved.
                if (!bSucc)
                {
                    MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }

            }

            // After a full save the form stays in edit mode, so a later save is checked against
            // the existing records.
            if (m_saveMode == SaveMode.ADDNEW)
            {
                m_saveMode = SaveMode.EDIT;
            }
            MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC);
            
        }
        //========================================================================================
        private bool DbInsert()
        {
            // Creator and updater are set on every insert, including the detail-only inserts for
            // sequences 2 and 3.
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            if (bMstSave)
            {
                // The master is inserted only while bMstSave is true; when it fails, nothing more
                // is written for this sequence.
                if (!m_dbMst.InsertRow(m_dtTable.Rows[0], true)) return false;

            }

            bMstSave    = false;
            // The master key is read back from Rows[0] after the master insert; for an inspection
            // that already exists the key in the row is used.
            m_sAcc_Midx = m_dtTable.Rows[0]["midx"].ToString();
            // Writing the key into the parent row and accepting it there lets the parent see the
            // inspection as existing.
            m_Row["accept_ins_midx"] = m_sAcc_Midx;         //FK설정..
            m_Row.AcceptChanges();

            // The detail record is inserted from the same row, which at this point holds the
            // current sequence's values.
            if (!m_dbDet.InsertRow(m_dtTable.Rows[0], true)) return false;

            return true;
        }
        //========================================================================================
        private bool DbUpdate()
        {
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            // The master is updated first, so with three existing sequences it is updated three
            // times with the same master values.
            if (!m_dbMst.UpdateRow(m_dtTable.Rows[0], true)) return false;

            bMstSave = false;

            // The detail update works from Rows[0], which AssignData has just loaded with the
            // current sequence.
            if (!m_dbDet.UpdateRow(m_dtTable.Rows[0], true)) return false;

            return true;
        }

        //========================================================================================
        private bool AssignData(int iSeq)
        {
            // Only the first row is used as the write buffer, whatever number of rows was loaded.
            DataRow cRow = m_dtTable.Rows[0];

            // Example: in an existing inspection where only sequence 1 is stored, sequence 1
            // becomes EDIT and sequences 2 and 3 become ADDNEW, and DbInsert then writes only
            // their detail rows because bMstSave is false.
            if (m_dbDet.GetDataRow(m_sAcc_Midx, iSeq.ToString()) != null)
            {
                m_saveMode = SaveMode.EDIT;
            }
            else
            {
                m_saveMode = SaveMode.ADDNEW;
            }


            // The sequence number is stored in the row so the detail insert or update targets this
            // sequence.
            cRow["seq"]                             = iSeq;
            cRow["appearance_check"]                = GetCheckBoxValue("chkAppear" + iSeq.ToString());
            cRow["dl_a"]                            = GetTextBoxValue("txtDl_A" + iSeq.ToString());
            cRow["dl_b"]                            = GetTextBoxValue("txtDl_B" + iSeq.ToString());
            cRow["dl_c"]                            = GetTextBoxValue("txtDl_C" + iSeq.ToString());
            cRow["dfu_a"]                           = GetTextBoxValue("txtDfu_A" + iSeq.ToString());
            cRow["dfu_c"]                           = GetTextBoxValue("txtDfu_C" + iSeq.ToString());
            cRow["dfd_a"]                           = GetTextBoxValue("txtDfd_A" + iSeq.ToString());
            cRow["dfd_b"]                           = GetTextBoxValue("txtDfd_B" + iSeq.ToString());
            cRow["dfd_c"]                           = GetTextBoxValue("txtDfd_C" + iSeq.ToString());

            // 첫번째 검사에 내역 정의
            if (iSeq == 1)
            {
                // Durability is asked only for the first sequence; sequences 2 and 3 keep whatever
                // value the row already holds.
                cRow["durability_check"]            = GetCheckBoxValue("chkDurability" + iSeq.ToString());

                // Master
                cRow["checkdate"]                   = DateTime.Now;
                // The acceptance code is taken from the parent row.
                cRow["acc_code"]                    = m_Row["accept_code"].ToString();
                // Judgement results are stored as 1 or 0 from the Y box of each pair.
                cRow["judg_appearance_check"]       = chkAppearY.IsChecked == true ? 1 : 0;
                cRow["judg_dl"]                     = chkDlY.IsChecked == true ? 1 : 0;
                cRow["judg_dfu"]                    = chkDfuY.IsChecked == true ? 1 : 0;
                cRow["judg_dfd"]                    = chkDfdY.IsChecked == true ? 1 : 0;
                cRow["judg_durability_check"]       = chkDurabilityY.IsChecked == true ? 1 : 0;
                cRow["publisher"]                   = txtPublisher.Text;
                // The stored publish date comes from txtPubDate, or the save time when that text is not a date.
                DateTime dtPub;
                cRow["pubdate"]                     = DateTime.TryParse(txtPubDate.Text, out dtPub) ? dtPub : DateTime.Now;
                cRow["pubnum"]                      = txtPubNum.Text;

                // The overall result is stored in the same 1 or 0 form.
                cRow["result"]                      = chkResultY.IsChecked == true ? 1 : 0;

            }

            return true;
        }

        //========================================================================================
        public bool IsChangeData()
        {
            // Row order is matched to the control suffix, so the first row is compared with the
            // boxes ending in 1.
            int iSeq = 1;
            foreach (DataRow row in m_dtTable.Rows)
            {
                if (iSeq == 1)
                {
                    // The first row also carries the judgements, publisher, result and durability;
                    // of the publication fields only the publisher takes part.
                    if ((bool)row["judg_appearance_check"] != (bool)chkAppearY.IsChecked) return true;
                    if ((bool)row["judg_dl"]           != (bool)chkDlY.IsChecked) return true;
                    if ((bool)row["judg_dfu"]          != (bool)chkDfuY.IsChecked) return true;
                    if ((bool)row["judg_dfd"]          != (bool)chkDfdY.IsChecked) return true;
                    if ((bool)row["judg_durability_check"] != (bool)chkDurabilityY.IsChecked) return true;
                    if (row["publisher"].ToString()    != txtPublisher.Text) return true;
                    if ((bool)row["result"]            != (bool)chkResultY.IsChecked) return true;
                    // The returns are early: the first difference found makes the method return
                    // true without checking the rest.
                    if ((bool)row["durability_check"]  != (bool)((CheckBox)FindName("chkDurability" + iSeq.ToString() + "Y")).IsChecked) return true;
                }
                

                // These checks run for every row against the controls of that row's sequence.
                if ((bool)row["appearance_check"]      != (bool)((CheckBox)FindName("chkAppear" + iSeq.ToString() + "Y")).IsChecked) return true;
                // Both sides go through GMod.ConvertToDouble, so values are compared as numbers,
                // not as the formatted text.
                if (GMod.ConvertToDouble(row["dl_a"])   != GMod.ConvertToDouble(((MjNumericBox)FindName("txtDl_A" + iSeq.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(row["dl_b"])   != GMod.ConvertToDouble(((MjNumericBox)FindName("txtDl_B" + iSeq.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(row["dl_c"])   != GMod.ConvertToDouble(((MjNumericBox)FindName("txtDl_C" + iSeq.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(row["dfu_a"])  != GMod.ConvertToDouble(((MjNumericBox)FindName("txtDfu_A" + iSeq.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(row["dfu_c"])  != GMod.ConvertToDouble(((MjNumericBox)FindName("txtDfu_C" + iSeq.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(row["dfd_a"])  != GMod.ConvertToDouble(((MjNumericBox)FindName("txtDfd_A" + iSeq.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(row["dfd_b"])  != GMod.ConvertToDouble(((MjNumericBox)FindName("txtDfd_B" + iSeq.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(row["dfd_c"])  != GMod.ConvertToDouble(((MjNumericBox)FindName("txtDfd_C" + iSeq.ToString())).Text)) return true;

                iSeq ++;
            }

            return false;
        }
        //========================================================================================
        private void ChkBox_Click(object sender, RoutedEventArgs e)
        {
            // Shared click handler for every Y/N checkbox, making each pair behave like two radio
            // buttons.
            CheckBox chkSender = (CheckBox)sender;
            // Dropping the last character gives the pair's base name; for example "chkDlN" gives
            // "chkDl".
            string strName = chkSender.Name.Substring(0, chkSender.Name.Length - 1);

            CheckBox chkY = this.FindName(strName + "Y") as CheckBox;
            CheckBox chkN = this.FindName(strName + "N") as CheckBox;

            // The clicked box ends up checked even if the click had just cleared it, and its
            // partner is cleared; a missing partner is skipped.
            if (chkSender.Name.EndsWith("Y"))
            {
                if (chkY != null) chkY.IsChecked = true;
                if (chkN != null) chkN.IsChecked = false;
                return;
            }
            else
            {
                if (chkY != null) chkY.IsChecked = false;
                if (chkN != null) chkN.IsChecked = true;
            }
        }

    }
}
