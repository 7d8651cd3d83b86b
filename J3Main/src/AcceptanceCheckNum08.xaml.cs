/*
 * Shows and saves an acceptance inspection for one purchase line: three sample columns of
 * measurements (diameter, depth, head, length, M6), an appearance check per sample, Y/N judgment
 * pairs, a fire cap/pin choice and publisher fields. The constructor reads the keys from the
 * caller's row. InitLoaded then loads or creates the inspection table, and RefreshData fills the
 * labels from the purchase tables and the controls from stored rows. SaveData walks the samples:
 * AssignData copies the header plus one sample into the first row of m_dtTable, and DbInsert or
 * DbUpdate writes it, so a single DataRow is reused for every sample. IsChangeData compares loaded
 * rows with the controls, and ChkBox_Click keeps each Y/N pair exclusive.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using MjLib;
using MjWpfControls;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// AcceptanceCheckNum08.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AcceptanceCheckNum08 : UserControl
    {
        /// <summary>
        /// Table helpers for the inspection master and detail records, both bound to the shared
        /// GVar.Db connection.
        /// </summary>
        private AcceptanceInspectionMstTable m_dbMst = null;
        private AcceptanceInspectionDetTable m_dbDet = null;
        /// <summary>
        /// Rows loaded for the current inspection. Saving writes only through Rows[0], overwriting
        /// it once per sample.
        /// </summary>
        private DataTable m_dtTable = null;
        /// <summary>
        /// The caller's purchase row; it supplies midx, seq, accept_code and accept_ins_midx, and
        /// DbInsert writes the new inspection key back into it.
        /// </summary>
        private DataRow m_Row = null;
        /// <summary>
        /// Inspection master key as text; "-1" marks an inspection that has not been saved yet, and
        /// RefreshData skips loading controls in that case.
        /// </summary>
        private string m_sAcc_Midx = null;
        private int m_iBuy_Midx = 0;
        private int m_iBuy_Seq = 0;

        /// <summary>
        /// True only until the master row has been inserted once, so later samples in the same save
        /// add detail rows without inserting the master again.
        /// </summary>
        private bool bMstSave = false;
        private SaveMode m_saveMode;

        /// <summary>
        /// Number of sample columns on the form; the controls are named with suffixes 1 to 3 to
        /// match.
        /// </summary>
        private const int m_Cnt = 3;
        public AcceptanceCheckNum08(DataRow _nRow)
        {
            // In the designer the constructor returns before InitializeComponent, so no database
            // access or row lookups run there.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            InitializeComponent();

            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);
            m_dbDet = new AcceptanceInspectionDetTable(GVar.Db);

            m_Row = _nRow;

            // A key that does not convert to a positive number becomes "-1", for example 0 gives
            // "-1" and 15 gives "15".
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);
            InitControls();
            InitLoaded();
        }
        private void InitControls()
        { 
            // Every measurement box uses the configured decimal count, which also shapes the
            // display format chosen in SetTextBox.
            this.txtFc_Diameter1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtFc_Diameter2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtFc_Diameter3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;

            txtFc_Diameter1.TextAlignment = System.Windows.TextAlignment.Center;
            txtFc_Diameter2.TextAlignment = System.Windows.TextAlignment.Center;
            txtFc_Diameter3.TextAlignment = System.Windows.TextAlignment.Center;

            this.txtFc_Depth1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtFc_Depth2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtFc_Depth3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;

            txtFc_Depth1.TextAlignment = System.Windows.TextAlignment.Center;
            txtFc_Depth2.TextAlignment = System.Windows.TextAlignment.Center;
            txtFc_Depth3.TextAlignment = System.Windows.TextAlignment.Center;

            this.txtFc_Head1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtFc_Head2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtFc_Head3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;

            txtFc_Head1.TextAlignment = System.Windows.TextAlignment.Center;
            txtFc_Head2.TextAlignment = System.Windows.TextAlignment.Center;
            txtFc_Head3.TextAlignment = System.Windows.TextAlignment.Center;

            this.txtFc_Length1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtFc_Length2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtFc_Length3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;

            txtFc_Length1.TextAlignment = System.Windows.TextAlignment.Center;
            txtFc_Length2.TextAlignment = System.Windows.TextAlignment.Center;
            txtFc_Length3.TextAlignment = System.Windows.TextAlignment.Center;

            this.txtFc_M61.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtFc_M62.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtFc_M63.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;

            txtFc_M61.TextAlignment = System.Windows.TextAlignment.Center;
            txtFc_M62.TextAlignment = System.Windows.TextAlignment.Center;
            txtFc_M63.TextAlignment = System.Windows.TextAlignment.Center;
        }

        private void InitLoaded()
        {
            // An empty accept_ins_midx means no inspection exists for this purchase line, so the
            // master must be inserted on the first save.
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

            // In the new case this loads with "-1" and the blank row comes from GetNewRow; in the
            // edit case it loads the stored rows.
            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    m_dbMst.GetNewRow(m_dtTable);
                    // Marks the freshly created row as unchanged, so its row state no longer reads
                    // as added before any values are assigned.
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    break;
            }

            // The purchase keys are added as extra columns with default values, so the row handed
            // to InsertRow and UpdateRow carries buy_midx and buy_seq. The unboxing casts require
            // midx and seq in the caller's row to be Int32.
            DataColumn bColBm = new DataColumn("buy_midx", typeof(int));
            bColBm.DefaultValue = (int)m_Row["midx"];
            m_dtTable.Columns.Add(bColBm);

            DataColumn bColBs = new DataColumn("buy_seq", typeof(int));
            bColBs.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(bColBs);

            RefreshData();
        }

        private void Border_Unloaded(object sender, RoutedEventArgs e)
        {
        }
        private void RefreshData()
        {
            string sSql = string.Empty;
            // Looks up product spec, delivered quantity, deal date and lot number for the purchase
            // line; the ids are integers, so the text is built directly.
            sSql = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty ";
            sSql += " FROM buy_m as m ";
            sSql += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            sSql += " INNER JOIN product_m as p ON d.pcode=p.code ";
            sSql += " WHERE d.midx=" + m_iBuy_Midx.ToString();
            sSql += "   AND d.seq=" + m_iBuy_Seq.ToString();

            DataRow tmpRow = GVar.Db.GetDataRow(sSql);
            // When no purchase row matches, the labels keep their previous content and loading
            // still continues below.
            if (tmpRow != null)
            {
                lblNorm.Content = tmpRow["norm"].ToString();
                lblLotSize.Content = tmpRow["qty"].ToString();
                // The person in charge shown is always the logged-in user, not a stored value.
                lblCharge.Content = GVar.LoginUser.UserName;
                lblcheckdate.Content = tmpRow["dealdate"].ToString();
                lblLot_num.Content = tmpRow["lot_num"].ToString();
            }

            // A new inspection has no stored sample values, so the controls keep their initial
            // state.
            if (m_sAcc_Midx == "-1")
                return;

            int iIndex = 1;
            // Each stored row fills the sample column with the same index, so the first row goes
            // to the controls ending in 1, the second to those ending in 2, and so on.
            foreach (DataRow nRow in m_dtTable.Rows)
            {
                SetCheckBox("chkAppear" + iIndex.ToString(), (bool)nRow["appearance_check"]);
                SetTextBox("txtFc_Diameter" + iIndex.ToString(), nRow["fc_diameter"].ToString());
                SetTextBox("txtFc_Depth" + iIndex.ToString(), nRow["fc_depth"].ToString());
                SetTextBox("txtFc_Head" + iIndex.ToString(), nRow["fc_head"].ToString());
                SetTextBox("txtFc_Length" + iIndex.ToString(), nRow["fc_length"].ToString());
                SetTextBox("txtFc_M6" + iIndex.ToString(), nRow["fc_m6"].ToString());

                // Header fields are shared by all samples and are read only from the first row.
                if (iIndex == 1)
                {
                    // A false firecappin means fire cap; true means fire pin, matching how
                    // AssignData stores 0 for cap and 1 for pin.
                    chkFireCap.IsChecked = !((bool)nRow["firecappin"]);
                    chkFirePin.IsChecked = (bool)nRow["firecappin"];

                    SetCheckBox("chkAppear", (bool)nRow["judg_appearance_check"]);
                    SetCheckBox("chkFc_Diameter", (bool)nRow["judg_fc_diameter"]);
                    SetCheckBox("chkFc_Depth", (bool)nRow["judg_fc_depth"]);
                    SetCheckBox("chkFc_Head", (bool)nRow["judg_fc_head"]);
                    SetCheckBox("chkFc_Length", (bool)nRow["judg_fc_length"]);
                    SetCheckBox("chkFc_M6", (bool)nRow["judg_fc_m6"]);
                    SetCheckBox("chkResult", (bool)nRow["result"]);

                    this.txtPubDate.Text = nRow["PubDate"].ToString();
                    this.txtPublisher.Text = nRow["Publisher"].ToString();
                    this.txtPubNum.Text = nRow["PubNum"].ToString();
                }
                iIndex++;
            }
        }
        /// <summary>
        /// Each judgment is a pair of check boxes named base+"Y" and base+"N"; this sets exactly
        /// one of them from the flag.
        /// </summary>
        private void SetCheckBox(string sCheckBox, bool bChkY)
        {
            CheckBox nChkY = (CheckBox)this.FindName(sCheckBox + "Y");
            CheckBox nChkN = (CheckBox)this.FindName(sCheckBox + "N");
            if (bChkY)
            {
                nChkY.IsChecked = true;
                nChkN.IsChecked = false;
            }
            else
            {
                nChkY.IsChecked = false;
                nChkN.IsChecked = true;
            }
        }
        private bool GetCheckBoxValue(string sCheckBox)
        {
            // Only the Y box decides the value; the state of the N box is not consulted.
            if (((CheckBox)FindName(sCheckBox + "Y")).IsChecked.Value == true)
                return true;
            return false;
        }
        private void SetTextBox(string sTextBox, string sValue)
        {
            MjNumericBox nTxtBox = (MjNumericBox)this.FindName(sTextBox);
            // Builds a custom format with one optional digit per decimal place. For example, with
            // DecimalPlaces 2 and value 1234.5, the format is "{0:#,###.##}" and the result is
            // "1,234.5"; because every placeholder is "#", a value of 0 formats as an empty
            // string.
            nTxtBox.Text = string.Format("{0:#,###" + (nTxtBox.DecimalPlaces > 0 ? "." + new string('#', nTxtBox.DecimalPlaces) : "") + "}", GMod.ConvertToDouble(sValue));
        }
        private double GetTextBoxValue(string sTextBox)
        {
            return GMod.ConvertToDouble(((MjNumericBox)this.FindName(sTextBox)).Text);
        }
        /// <summary>
        /// Samples are saved in order 1 to 3. The first failure shows the failure message and
        /// stops, leaving earlier samples already written.
        /// </summary>
        public void SaveData()
        {
            for (int iIndex = 0; iIndex < m_Cnt; iIndex++)
            {
                // AssignData also picks insert or update for this sample, depending on whether its
                // detail row already exists.
                if (!AssignData(iIndex + 1))
                    return;
                bool bSave = false;
                switch (m_saveMode)
                {
                    case SaveMode.ADDNEW:
                        bSave = DbInsert();
                        break;
                    case SaveMode.EDIT:
                        bSave = DbUpdate();
                        break;
                }

                if (!bSave)
                {
                    MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
            }
            // After a full save the control stays in edit mode for later saves, though AssignData
            // still re-decides the mode per sample.
            if (m_saveMode == SaveMode.ADDNEW)
            {
                m_saveMode = SaveMode.EDIT;
            }

            MessageBox.Show(Properties.Resources.MSG_SAVE_SUCC);
        }
        private bool DbInsert()
        {
            // 마스터
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            // When a new inspection is saved, the master is inserted only for sample 1. For an
            // existing inspection with a missing sample, for example sample 2, this flag is
            // already false, so only the detail row is added.
            if (bMstSave)
            {
                if (!m_dbMst.InsertRow(m_dtTable.Rows[0], true))
                    return false;
            }
            bMstSave = false;

            // The master key is read back from the row after the insert and written into the
            // caller's row. AcceptChanges on that row leaves it unmodified while it now carries
            // the key, which later saves and reloads depend on.
            m_sAcc_Midx = m_dtTable.Rows[0]["midx"].ToString();
            m_Row["accept_ins_midx"] = m_sAcc_Midx;
            m_Row.AcceptChanges();

            // 디테일
            if (!m_dbDet.InsertRow(m_dtTable.Rows[0], true))
                return false;

            return true;

        }

        private bool DbUpdate()
        {
            // 마스터
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            // The master is updated once for each sample saved in edit mode, so up to three times
            // per save.
            if (!m_dbMst.UpdateRow(m_dtTable.Rows[0], true))
                return false;
            bMstSave = false;

            // 디테일
            if (!m_dbDet.UpdateRow(m_dtTable.Rows[0], true))
                return false;

            return true;
        }
        private bool AssignData(int iSeq)
        {
            // All samples share this one row; each call overwrites the header fields and the
            // sample fields with the values for iSeq.
            DataRow tmpRow = m_dtTable.Rows[0];

            // A sample that already has a detail row under the current master key is updated,
            // otherwise inserted. For a new inspection the key is still "-1" at sample 1.
            if (m_dbDet.GetDataRow(m_sAcc_Midx, iSeq.ToString()) != null)
                m_saveMode=SaveMode.EDIT;
            else
                m_saveMode=SaveMode.ADDNEW;

            // The check date is stamped with the current time on every save. The publish date comes
            // from txtPubDate, or the current time when that text is not a date.
            tmpRow["checkdate"] = DateTime.Now;
            tmpRow["acc_code"] = m_Row["accept_code"].ToString(); ;

            // Stores 0 when fire cap is checked and 1 otherwise, the inverse of how RefreshData
            // reads the flag back.
            tmpRow["firecappin"] = chkFireCap.IsChecked.Value ? 0 : 1;
            tmpRow["judg_appearance_check"] = chkAppearY.IsChecked.Value ? 1 : 0;
            tmpRow["judg_fc_diameter"] = chkFc_DiameterY.IsChecked.Value ? 1 : 0;
            tmpRow["judg_fc_depth"] = chkFc_DepthY.IsChecked.Value ? 1 : 0;
            tmpRow["judg_fc_head"] = chkFc_HeadY.IsChecked.Value ? 1 : 0;
            tmpRow["judg_fc_length"] = chkFc_LengthY.IsChecked.Value ? 1 : 0;
            tmpRow["judg_fc_m6"] = chkFc_M6Y.IsChecked.Value ? 1 : 0;
            tmpRow["publisher"] = this.txtPublisher.Text;
            DateTime dtPub;
            tmpRow["pubdate"] = DateTime.TryParse(txtPubDate.Text, out dtPub) ? dtPub : DateTime.Now;
            tmpRow["pubnum"] = this.txtPubNum.Text;
            tmpRow["result"] = chkResultY.IsChecked.Value ? 1 : 0;
            // seq identifies the detail row within the master; it matches the control suffix, so
            // sample 2 reads the controls ending in 2.
            tmpRow["seq"] = iSeq;
            tmpRow["appearance_check"] = GetCheckBoxValue("chkAppear" + iSeq.ToString());
            tmpRow["fc_diameter"] = GetTextBoxValue("txtFc_Diameter" + iSeq.ToString());
            tmpRow["fc_depth"] = GetTextBoxValue("txtFc_Depth" + iSeq.ToString());
            tmpRow["fc_head"] = GetTextBoxValue("txtFc_Head" + iSeq.ToString());
            tmpRow["fc_length"] = GetTextBoxValue("txtFc_Length" + iSeq.ToString());
            tmpRow["fc_m6"] = GetTextBoxValue("txtFc_M6" + iSeq.ToString());

            return true;
        }
        /// <summary>
        /// Returns true at the first difference between stored rows and controls, and false when
        /// nothing differs or there are no rows.
        /// </summary>
        public bool IsChangeData()
        {
            int iSeq = 1;
            foreach (DataRow nRow in m_dtTable.Rows)
            {
                if (iSeq == 1)
                {
                    // Equality here means a change: fire cap is checked exactly when the stored
                    // flag is false, so matching values mean the user switched the choice.
                    if ((bool)nRow["firecappin"] == chkFireCap.IsChecked.Value)
                        return true;
                    if ((bool)nRow["judg_appearance_check"] != chkAppearY.IsChecked.Value)
                        return true;
                    if ((bool)nRow["judg_fc_diameter"] != chkFc_DiameterY.IsChecked.Value)
                        return true;
                    if ((bool)nRow["judg_fc_depth"] != chkFc_DepthY.IsChecked.Value)
                        return true;
                    if ((bool)nRow["judg_fc_head"] != chkFc_HeadY.IsChecked.Value)
                        return true;
                    if ((bool)nRow["judg_fc_length"] != chkFc_LengthY.IsChecked.Value)
                        return true;
                    if ((bool)nRow["judg_fc_m6"] != chkFc_M6Y.IsChecked.Value)
                        return true;
                    if (nRow["publisher"].ToString() != this.txtPublisher.Text)
                        return true;
                    if ((bool)nRow["result"] != chkResultY.IsChecked.Value)
                        return true;
                }
                // Sample fields are compared for every row, using the row's position to pick the
                // controls, and numbers are compared after converting both sides to double.
                if ((bool)nRow["appearance_check"] != ((CheckBox)FindName("chkAppear" + iSeq.ToString() + "Y")).IsChecked.Value)
                    return true;
                if (GMod.ConvertToDouble(nRow["fc_diameter"]) != GMod.ConvertToDouble(((MjNumericBox)FindName("txtFc_Diameter" + iSeq.ToString())).Text))
                    return true;
                if (GMod.ConvertToDouble(nRow["fc_depth"]) != GMod.ConvertToDouble(((MjNumericBox)FindName("txtFc_Depth" + iSeq.ToString())).Text))
                    return true;
                if (GMod.ConvertToDouble(nRow["fc_head"]) != GMod.ConvertToDouble(((MjNumericBox)FindName("txtFc_Head" + iSeq.ToString())).Text))
                    return true;
                if (GMod.ConvertToDouble(nRow["fc_length"]) != GMod.ConvertToDouble(((MjNumericBox)FindName("txtFc_Length" + iSeq.ToString())).Text))
                    return true;
                if (GMod.ConvertToDouble(nRow["fc_m6"]) != GMod.ConvertToDouble(((MjNumericBox)FindName("txtFc_M6" + iSeq.ToString())).Text))
                    return true;

                iSeq++;
            }
            return false;
        }
        private void ChkBox_Click(object sender, RoutedEventArgs e)
        {
            // The sender is whichever box was clicked, Y or N; dropping the last character of its
            // name gives the pair's base name.
            var chkN = (CheckBox)sender;
            string sChkBoxName = chkN.Name.Substring(0, chkN.Name.Length - 1);

            CheckBox chkY = this.FindName(sChkBoxName + "Y") as CheckBox;
            CheckBox chkN2 = this.FindName(sChkBoxName + "N") as CheckBox;

            // Re-checks the clicked box and clears its partner, so a pair behaves like a radio
            // group: clicking a box that is already checked leaves it checked.
            if (chkN.Name.EndsWith("Y"))
            {
                if (chkY != null) chkY.IsChecked = true;
                if (chkN2 != null) chkN2.IsChecked = false;
            }
            else
            {
                if (chkY != null) chkY.IsChecked = false;
                if (chkN2 != null) chkN2.IsChecked = true;
            }
        }
    }
}
