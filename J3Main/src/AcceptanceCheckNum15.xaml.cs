/*
 * Shows and saves an acceptance inspection for one purchase line, identified by the midx and seq
 * of the DataRow passed to the constructor. Construction sets up the numeric boxes and picks add
 * or edit mode from accept_ins_midx. It then loads the master table and fills the controls:
 * product and lot labels from a header query, then measurements into controls whose names end in 1
 * to 3. Yes/No judgments are pairs of CheckBoxes with Y and N suffixes, found through FindName,
 * and ChkBox_Click keeps each pair exclusive. SaveData writes three detail sequences through row 0
 * of m_dtTable: AssignData fills it for one sequence, then DbInsert or DbUpdate writes it, with
 * the master inserted at most once.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// AcceptanceCheckNum15.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AcceptanceCheckNum15 : UserControl
    {
        /// <summary>
        /// Table wrappers for the inspection master and its detail rows; both receive the same
        /// DataRow, row 0 of m_dtTable, when saving.
        /// </summary>
        AcceptanceInspectionMstTable m_dbMst;
        AcceptanceInspectionDetTable m_dbDet;

        /// <summary>
        /// Rows loaded for the master key; RefreshData and IsChangeData map them in order to
        /// control suffixes 1, 2, 3, and row 0 is also the write buffer for every sequence during
        /// SaveData.
        /// </summary>
        DataTable               m_dtTable = null;
        /// <summary>
        /// The caller's purchase row; its accept_ins_midx picks add or edit mode and is written
        /// back after the first insert.
        /// </summary>
        DataRow                 m_Row = null;

        /// <summary>
        /// Master key as text; "-1" means no inspection is known, which makes RefreshData stop
        /// after the header labels.
        /// </summary>
        string                  m_sAcc_Midx = null;
        int                     m_iBuy_Midx = 0;
        int                     m_iBuy_Seq = 0;

        /// <summary>
        /// True only while the master row still has to be inserted; DbInsert clears it so later
        /// sequences add just detail rows under the same key.
        /// </summary>
        bool                    bMstSave;

        /// <summary>
        /// Reset per sequence by AssignData from whether a detail row already exists, so one save
        /// can mix inserts and updates.
        /// </summary>
        SaveMode                m_saveMode = SaveMode.NONE;
        /// <summary>
        /// Number of measurement sequences, matching the control name suffixes 1 to 3.
        /// </summary>
        const int               m_Cnt = 3;

        public AcceptanceCheckNum15(DataRow _nRow)
        {
            // In the designer this skips InitializeComponent and all database access, leaving the
            // control empty.
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            InitializeComponent();
            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);
            m_dbDet = new AcceptanceInspectionDetTable(GVar.Db);

            m_Row = _nRow;
            // Any value converting to zero or less becomes "-1"; InitLoaded may still replace it
            // with the raw text.
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";

            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

            InitControls();
            InitLoaded();           
        }

        #region 컨트롤 초기화
        private void InitControls()
        {
            // Gives the twelve numeric boxes the configured decimal count (the price decimal
            // option) and centered text.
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

            txtTemp201.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtTemp202.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtTemp203.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtTemp201.TextAlignment = TextAlignment.Center;
            txtTemp202.TextAlignment = TextAlignment.Center;
            txtTemp203.TextAlignment = TextAlignment.Center;

        }
        #endregion

        #region 데이터 로드
        private void InitLoaded()
        {
            // Only an empty string selects add mode; any other text, even one the constructor
            // turned into "-1", is used as an existing key in edit mode.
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

            // In add mode this loads by "-1" and the following code relies on Rows[0] existing
            // after GetNewRow; AcceptChanges then marks that row unchanged.
            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);                    

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    m_dbMst.GetNewRow(m_dtTable);
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    break;
                case SaveMode.NONE:
                    break;
            }

            // The purchase midx and seq are added as columns whose default fills each row, so
            // inserts and updates carry them; the casts need m_Row to hold boxed int values.
            DataColumn column = new DataColumn("buy_midx", typeof(int));
            column.DefaultValue = (int)m_Row["midx"];
            m_dtTable.Columns.Add(column);

            column = new DataColumn("buy_seq", typeof(int));
            column.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(column);

            RefreshData();
        }

        private void Border_Unloaded(object sender, RoutedEventArgs e)
        {
        }            

        private void RefreshData()
        {
            //왼쪽 화면
            string strCmd = string.Empty;
            // The header query concatenates the two integer keys; when no row comes back the
            // labels are left as they were.
            strCmd = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty ";
            strCmd += " FROM buy_m as m ";
            strCmd += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            strCmd += " INNER JOIN product_m as p ON d.pcode=p.code ";
            strCmd += " WHERE d.midx=" + m_iBuy_Midx.ToString();
            strCmd += "   AND d.seq=" + m_iBuy_Seq.ToString();

            DataRow nRow = GVar.Db.GetDataRow(strCmd);
            if (nRow != null)
            {
                lblPname.Content = nRow["pname"].ToString();
                lblNorm.Content = nRow["norm"].ToString();
                lblLotSize.Content = nRow["qty"].ToString();
                // The person in charge is the logged-in user, not a stored value.
                lblCharge.Content = GVar.LoginUser.UserName;
                lblcheckdate.Content = nRow["dealdate"].ToString();
                lblLot_num.Content = nRow["lot_num"].ToString();
            }

            // With no saved inspection there are no measurements to show.
            if (m_sAcc_Midx == "-1")
                return;

            int iSeq = 1;

            // Rows map to suffixes by position, first row to controls ending in 1, second to 2,
            // and so on; judgments and publication fields come only from the first row.
            foreach (DataRow dr in m_dtTable.Rows)
            {
                SetCheckBox("chkAppear" + iSeq.ToString(), (bool)dr["appearance_check"]);
                SetTextBox("txtThickness" + iSeq.ToString(), dr["basesize_thickness"].ToString());
                SetTextBox("txtWidth" + iSeq.ToString(), dr["basesize_width"].ToString());
                SetTextBox("txtLength" + iSeq.ToString(), dr["basesize_length"].ToString());
                SetTextBox("txtTemp20" + iSeq.ToString(), dr["temp_20"].ToString());

                if (iSeq == 1)
                {
                    SetCheckBox("chkAppear", (bool)dr["judg_appearance_check"]);
                    SetCheckBox("chkThickness", (bool)dr["judg_basesize_thickness"]);
                    SetCheckBox("chkWidth", (bool)dr["judg_basesize_Width"]);
                    SetCheckBox("chkLength", (bool)dr["judg_basesize_length"]);
                    SetCheckBox("chkTemp20", (bool)dr["judg_temp_20"]);
                    SetCheckBox("chkResult", (bool)dr["result"]);

                    txtPubDate.Text = dr["PubDate"].ToString();
                    txtPublisher.Text = dr["Publisher"].ToString();
                    txtPubNum.Text = dr["PubNum"].ToString();
                }
                iSeq++;
            }
        }

        /// <summary>
        /// Sets a Yes/No pair by name, e.g. "chkAppear2" with true checks chkAppear2Y and clears
        /// chkAppear2N; both controls are expected to exist.
        /// </summary>
        private void SetCheckBox(string sCheckBox, bool bChkY)
        {
            CheckBox objY = (CheckBox)this.FindName(sCheckBox + "Y");
            CheckBox objN = (CheckBox)this.FindName(sCheckBox + "N");

            if (bChkY)
            {
                objY.IsChecked = true;
                objN.IsChecked = false;
            }
            else
            {
                objY.IsChecked = false;
                objN.IsChecked = true;
            }
        }

        /// <summary>
        /// Reads only the Y box, so an unchecked Y counts as No whatever the N box shows.
        /// </summary>
        private bool GetCheckBoxValue(string sCheckBox)
        {
            if (((CheckBox)this.FindName(sCheckBox + "Y")).IsChecked.Value)
                return true;

            return false;
        }

        /// <summary>
        /// Round-tripping through ConvertToDouble normalizes the text, so "12.50" is shown in the
        /// double's ToString form, "12.5".
        /// </summary>
        private void SetTextBox(string sTextBox, string sValue)
        {
            ((MjNumericBox)this.FindName(sTextBox)).Text = GMod.ConvertToDouble(sValue).ToString();
        }

        /// <summary>
        /// Same conversion that IsChangeData applies inline, so saved and compared values agree.
        /// </summary>
        private double GetTextBoxValue(string sTextBox)
        {
            return GMod.ConvertToDouble(((MjNumericBox)this.FindName(sTextBox)).Text);
        }
        #endregion

        #region 데이터 저장
        /// <summary>
        /// Saves sequences 1 to 3 in order through the shared row 0; the first failed write shows
        /// the failure message and stops, leaving earlier sequences already written.
        /// </summary>
        public void SaveData()
        {
            for (int i = 0; i < m_Cnt; i++)
            {
                // AssignData also decides insert or update for this sequence, so the switch below
                // acts per sequence.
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
                    case SaveMode.NONE:
                        break;
                }

                if (!bResult)
                {
                    MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
            }

            // Refills row 0 with sequence 1 values after the loop, so the buffer again matches the
            // first set of controls as RefreshData loads it.
            AssignData(1);
            if (m_saveMode == SaveMode.ADDNEW) m_saveMode = SaveMode.EDIT;
            MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC);
        }

        private bool DbInsert()
        {
            // On insert both creator and updater are the current user.
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;            
            
            // The master and detail inserts get the same DataRow; the master insert runs only for
            // the first inserted sequence.
            if (bMstSave)
            {
                if (!m_dbMst.InsertRow(m_dtTable.Rows[0], true)) return false;
            }
            bMstSave = false;

            m_sAcc_Midx = m_dtTable.Rows[0]["midx"].ToString(); // 첫데이타에 Insert된 midx 다음 데이터 insert시 사용해야하기 때문
            // Writing the key back and accepting it lets the caller's row show the inspection as
            // saved without a pending change.
            m_Row["accept_ins_midx"] = m_sAcc_Midx;
            m_Row.AcceptChanges();

            // The detail row goes in under the key read above, once per sequence.
            if (!m_dbDet.InsertRow(m_dtTable.Rows[0], true)) return false;

            return true;
        }

        private bool DbUpdate()
        {
            // Unlike DbInsert, the master row is updated again for every sequence, with the same
            // header values each time.
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            if (!m_dbMst.UpdateRow(m_dtTable.Rows[0], true)) return false;
            bMstSave = false;

            if (!m_dbDet.UpdateRow(m_dtTable.Rows[0], true)) return false;

            return true;
        }

        /// <summary>
        /// Fills row 0 with the header fields shared by all sequences and the measurements of
        /// controls ending in iSeq; e.g. iSeq 2 reads chkAppear2Y, txtThickness2, txtWidth2,
        /// txtLength2 and txtTemp202. It always returns true.
        /// </summary>
        private bool AssignData(int iSeq)
        {
            DataRow dr = m_dtTable.Rows[0];

            // Whether a detail row exists for this key and sequence sets the mode, which is why it
            // is checked before each write rather than once.
            if (m_dbDet.GetDataRow(m_sAcc_Midx, iSeq.ToString()) != null)
                m_saveMode = SaveMode.EDIT;
            else
                m_saveMode = SaveMode.ADDNEW;

            // checkdate is reset to the current time on every save.
            dr["checkdate"] = DateTime.Now;
            dr["acc_code"] = m_Row["accept_code"].ToString();
            dr["judg_appearance_check"] = chkAppearY.IsChecked.Value ? 1 : 0;
            dr["judg_basesize_thickness"] = chkThicknessY.IsChecked.Value ? 1 : 0;
            dr["judg_basesize_Width"] = chkWidthY.IsChecked.Value ? 1 : 0;
            dr["judg_basesize_length"] = chkLengthY.IsChecked.Value ? 1 : 0;
            dr["judg_temp_20"] = chkTemp20Y.IsChecked.Value ? 1 : 0;
            dr["publisher"] = txtPublisher.Text;
            DateTime dtPub;
            // A publication date that does not parse is replaced by the current time.
            dr["pubdate"] = DateTime.TryParse(txtPubDate.Text, out dtPub) ? dtPub : DateTime.Now;
            dr["pubnum"] = txtPubNum.Text;
            dr["result"] = chkResultY.IsChecked.Value ? 1 : 0;
            dr["seq"] = iSeq;

            dr["appearance_check"] = GetCheckBoxValue("chkAppear" + iSeq.ToString());
            dr["basesize_thickness"] = GetTextBoxValue("txtThickness" + iSeq.ToString());
            dr["basesize_width"] = GetTextBoxValue("txtWidth" + iSeq.ToString());
            dr["basesize_length"] = GetTextBoxValue("txtLength" + iSeq.ToString());
            dr["temp_20"] = GetTextBoxValue("txtTemp20" + iSeq.ToString());
            
            return true;
        }

        /// <summary>
        /// Returns true at the first difference between loaded rows and controls; judgments,
        /// publisher and result are compared only against the first row, and publication date and
        /// number are not compared.
        /// </summary>
        public bool IsChangeData()
        {
            int iSeq = 1;

            foreach (DataRow dr in m_dtTable.Rows)
            {
                if (iSeq == 1)
                {
                    if ((bool)dr["judg_appearance_check"] != chkAppearY.IsChecked.Value)
                        return true;
                    if ((bool)dr["judg_basesize_thickness"] != chkThicknessY.IsChecked.Value)
                        return true;
                    if ((bool)dr["judg_basesize_Width"] != chkWidthY.IsChecked.Value)
                        return true;
                    if ((bool)dr["judg_basesize_length"] != chkLengthY.IsChecked.Value)
                        return true;
                    if ((bool)dr["judg_temp_20"] != chkTemp20Y.IsChecked.Value)
                        return true;
                    if (dr["publisher"].ToString() != txtPublisher.Text)
                        return true;
                    if ((bool)dr["result"] != chkResultY.IsChecked.Value)
                        return true;
                }

                // Per-row checks use the same suffix mapping as RefreshData and compare after
                // ConvertToDouble, so "12.50" and "12.5" count as equal.
                if ((bool)dr["appearance_check"] != ((CheckBox)this.FindName("chkAppear" + iSeq.ToString() + "Y")).IsChecked.Value)
                    return true;
                if (GMod.ConvertToDouble(dr["basesize_thickness"]) != GMod.ConvertToDouble(((MjNumericBox)this.FindName("txtThickness" + iSeq.ToString())).Text))
                    return true;
                if (GMod.ConvertToDouble(dr["basesize_width"]) != GMod.ConvertToDouble(((MjNumericBox)this.FindName("txtWidth" + iSeq.ToString())).Text))
                    return true;
                if (GMod.ConvertToDouble(dr["basesize_length"]) != GMod.ConvertToDouble(((MjNumericBox)this.FindName("txtLength" + iSeq.ToString())).Text))
                    return true;
                if (GMod.ConvertToDouble(dr["temp_20"]) != GMod.ConvertToDouble(((MjNumericBox)this.FindName("txtTemp20" + iSeq.ToString())).Text))
                    return true;
                
                iSeq++;
            }
            return false;
        }

        #endregion
        /// <summary>
        /// Shared handler for both boxes of a pair: the name minus its last character gives the
        /// pair, the clicked side is forced checked and the other cleared, so clicking a checked
        /// box leaves it checked, like a radio pair.
        /// </summary>
        private void ChkBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox obj = (CheckBox)sender;
            string sName = obj.Name.Substring(0, obj.Name.Length - 1);
            CheckBox objY = this.FindName(sName + "Y") as CheckBox;
            CheckBox objN = this.FindName(sName + "N") as CheckBox;

            if (obj.Name.EndsWith("Y"))
            {
                if ((objY != null)) objY.IsChecked = true;
                if ((objN != null)) objN.IsChecked = false;
            }
            else
            {
                if ((objY != null)) objY.IsChecked = false;
                if ((objN != null)) objN.IsChecked = true;
            }
        }
    }
}
