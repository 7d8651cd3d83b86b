/*
 * Edits one acceptance inspection for a single purchase line passed in as a DataRow, using three
 * columns of measurement boxes and Y/N checkbox pairs. The constructor reads the inspection and
 * purchase indexes from that row and formats the numeric boxes. It then loads the master table,
 * adding a blank row for a new inspection, fills labels from a purchase and product query, and
 * fills the boxes from the loaded rows. SaveData writes the three columns as detail sequences 1 to
 * 3 through the single working row Rows[0]: AssignData copies one column into it and picks insert
 * or update, and DbInsert or DbUpdate sends it to the master and detail tables. IsChangeData
 * compares the loaded rows with the controls, and ChkBox_Click keeps each Y/N pair exclusive.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjWpfControls;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// AcceptanceCheckNum17.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AcceptanceCheckNum17 : UserControl
    {
        /// <summary>
        /// Table objects for the inspection master and its detail rows; DbInsert and DbUpdate pass
        /// the same working row to both.
        /// </summary>
        private J3Main.DbObject.AcceptanceInspectionMstTable m_dbMst = null;    // DbTable
        private J3Main.DbObject.AcceptanceInspectionDetTable m_dbDet = null;    // DbTable

        /// <summary>
        /// Rows loaded for the inspection by m_dbMst; Rows[0] is the working row that AssignData
        /// fills and both tables save, and RefreshData maps row n to the controls ending in n.
        /// </summary>
        private DataTable m_dtTable = null;     // DataTable
        /// <summary>
        /// The purchase line passed in by the caller; DbInsert writes the new inspection index back
        /// into its accept_ins_midx column.
        /// </summary>
        private DataRow m_Row = null;
        /// <summary>
        /// Inspection master index as text, or "-1" when there is none. While it is "-1",
        /// RefreshData leaves the controls empty, and AssignData uses it to look up existing detail
        /// rows.
        /// </summary>
        private string m_sAcc_Midx;
        private int m_iBuy_Midx;
        private int m_iBuy_Seq;
        /// <summary>
        /// True until a master row has been inserted or updated, so the three sequences of one save
        /// insert at most one master row.
        /// </summary>
        private bool bMstSave = true;
        /// <summary>
        /// Set again for each sequence by AssignData, depending on whether that detail row already
        /// exists; it selects DbInsert or DbUpdate.
        /// </summary>
        SaveMode m_saveMode = SaveMode.NONE;
        /// <summary>
        /// Number of measurement columns on the form, saved as detail sequences 1 to m_Cnt.
        /// </summary>
        private const int m_Cnt = 3;

        public AcceptanceCheckNum17(DataRow _nRow)
        {
            // In design mode nothing is initialised, so no component, database object or row
            // access runs.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            InitializeComponent();

            m_dbMst = new J3Main.DbObject.AcceptanceInspectionMstTable(GVar.Db);
            m_dbDet = new J3Main.DbObject.AcceptanceInspectionDetTable(GVar.Db);

            m_Row = _nRow;
            // A positive accept_ins_midx means an inspection already exists; otherwise "-1" marks
            // none. For example 57 gives "57", while 0 gives "-1".
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

            // InitControls must run before InitLoaded, because RefreshData formats each value by
            // the box's DecimalPlaces.
            InitControls();
            InitLoaded();
        }

        private void InitControls()
        {
            // Every measurement box uses the configured price decimal count, which SetTextBox
            // reads to build its format. The Dfu group has no width boxes, matching the columns
            // AssignData saves.
            txtDl_Length1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDl_Length2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDl_Length3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDl_Length1.TextAlignment = TextAlignment.Center;
            txtDl_Length2.TextAlignment = TextAlignment.Center;
            txtDl_Length3.TextAlignment = TextAlignment.Center;

            txtDl_Width1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDl_Width2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDl_Width3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDl_Width1.TextAlignment = TextAlignment.Center;
            txtDl_Width2.TextAlignment = TextAlignment.Center;
            txtDl_Width3.TextAlignment = TextAlignment.Center;

            txtDl_Thickness1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDl_Thickness2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDl_Thickness3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDl_Thickness1.TextAlignment = TextAlignment.Center;
            txtDl_Thickness2.TextAlignment = TextAlignment.Center;
            txtDl_Thickness3.TextAlignment = TextAlignment.Center;

            txtDfu_Length1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfu_Length2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfu_Length3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfu_Length1.TextAlignment = TextAlignment.Center;
            txtDfu_Length2.TextAlignment = TextAlignment.Center;
            txtDfu_Length3.TextAlignment = TextAlignment.Center;

            txtDfu_Thickness1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfu_Thickness2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfu_Thickness3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfu_Thickness1.TextAlignment = TextAlignment.Center;
            txtDfu_Thickness2.TextAlignment = TextAlignment.Center;
            txtDfu_Thickness3.TextAlignment = TextAlignment.Center;

            txtDfd_Length1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfd_Length2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfd_Length3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfd_Length1.TextAlignment = TextAlignment.Center;
            txtDfd_Length2.TextAlignment = TextAlignment.Center;
            txtDfd_Length3.TextAlignment = TextAlignment.Center;

            txtDfd_Width1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfd_Width2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfd_Width3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfd_Width1.TextAlignment = TextAlignment.Center;
            txtDfd_Width2.TextAlignment = TextAlignment.Center;
            txtDfd_Width3.TextAlignment = TextAlignment.Center;

            txtDfd_Thickness1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfd_Thickness2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfd_Thickness3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDfd_Thickness1.TextAlignment = TextAlignment.Center;
            txtDfd_Thickness2.TextAlignment = TextAlignment.Center;
            txtDfd_Thickness3.TextAlignment = TextAlignment.Center;
        }

        private void InitLoaded()
        {
            // An empty accept_ins_midx starts a new inspection that must insert its master row.
            // Any other text, including "0", switches to edit mode and is used as the index as it
            // stands.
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

            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    // The blank row from GetNewRow becomes the working row, and AcceptChanges
                    // marks Rows[0] unchanged so it does not count as edited.
                    m_dbMst.GetNewRow(m_dtTable);
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    break;
            }

            // Adds columns carrying the purchase index and sequence, so the rows passed to
            // InsertRow and UpdateRow include them. The (int) casts need midx and seq to hold
            // boxed int values; any other type throws InvalidCastException.
            DataColumn buy_midx = new DataColumn("buy_midx", typeof(int)); buy_midx.DefaultValue = (int)m_Row["midx"]; m_dtTable.Columns.Add(buy_midx);
            DataColumn buy_seq = new DataColumn("buy_seq", typeof(int)); buy_seq.DefaultValue = (int)m_Row["seq"]; m_dtTable.Columns.Add(buy_seq);

            RefreshData();
        }

        private void Border_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        // ======================================================================
        #region Query Data!

        private void RefreshData()
        {
            // Fills the header labels from the purchase line first, then the measurement controls
            // from the loaded rows.
            string sql = string.Empty;

            sql = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty ";
            sql += " FROM buy_m as m ";
            sql += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            sql += " INNER JOIN product_m as p ON d.pcode=p.code ";
            sql += " WHERE d.midx=" + m_iBuy_Midx.ToString();
            sql += "   AND d.seq=" + m_iBuy_Seq.ToString();

            DataRow dr = GVar.Db.GetDataRow(sql);
            // With no matching purchase line the labels keep their XAML content. The charge label
            // always shows the logged-in user, not a stored value.
            if (dr != null)
            {
                lblPname.Content = dr["pname"].ToString();
                lblNorm.Content = dr["norm"].ToString();
                lblLotSize.Content = dr["qty"].ToString();
                lblCharge.Content = GVar.LoginUser.UserName;
                lblcheckdate.Content = dr["dealdate"].ToString();
                lblLot_num.Content = dr["lot_num"].ToString();
            }

            // When no saved inspection exists, the controls keep their defaults and the blank new
            // row is not shown.
            if (m_sAcc_Midx == "-1")
                return;

            // Row n fills the controls whose names end in n; for example, the second row fills
            // txtDl_Length2. Controls exist only for suffixes 1 to m_Cnt, so the table must hold
            // at most three rows, and the (bool) casts need non-null booleans.
            int i = 1;
            foreach (DataRow row in m_dtTable.Rows)
            {
                SetCheckBox("chkAppear" + i.ToString(), (bool)row["appearance_check"]);
                SetTextBox("txtDl_Length" + i.ToString(), row["dl_length"].ToString());
                SetTextBox("txtDl_Width" + i.ToString(), row["dl_width"].ToString());
                SetTextBox("txtDl_Thickness" + i.ToString(), row["dl_thickness"].ToString());
                SetTextBox("txtDfu_Length" + i.ToString(), row["dfu_length"].ToString());
                SetTextBox("txtDfu_Thickness" + i.ToString(), row["dfu_thickness"].ToString());
                SetTextBox("txtDfd_Length" + i.ToString(), row["dfd_length"].ToString());
                SetTextBox("txtDfd_Width" + i.ToString(), row["dfd_width"].ToString());
                SetTextBox("txtDfd_Thickness" + i.ToString(), row["dfd_thickness"].ToString());
                // Judgement, result and publication fields are shown from the first row only.
                // Names without a suffix, such as chkAppear, address the summary Y/N pairs.
                if (i == 1)
                {
                    SetCheckBox("chkDurability" + i.ToString(), (bool)row["durability_check"]);
                    SetCheckBox("chkAppear", (bool)row["judg_appearance_check"]);
                    SetCheckBox("chkDl", (bool)row["judg_dl"]);
                    SetCheckBox("chkDfu", (bool)row["judg_dfu"]);
                    SetCheckBox("chkDfd", (bool)row["judg_dfd"]);
                    SetCheckBox("chkDurability", (bool)row["judg_durability_check"]);
                    SetCheckBox("chkResult", (bool)row["result"]);
                    txtPubDate.Text = row["PubDate"].ToString();
                    txtPublisher.Text = row["Publisher"].ToString();
                    txtPubNum.Text = row["PubNum"].ToString();
                }
                i++;
            }
        }

        /// <summary>
        /// Sets a Y/N pair from one flag: true checks sCheckBox+"Y" and clears sCheckBox+"N", and
        /// false does the reverse. Both boxes must exist, because the FindName results are used
        /// without null checks.
        /// </summary>
        private void SetCheckBox(string sCheckBox, bool bChkY)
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
        /// Reads a pair through its Y box alone, so an unchecked Y gives false whatever the N box
        /// shows. IsChecked must not be null, or the cast throws.
        /// </summary>
        private bool GetCheckBoxValue(string sCheckBox)
        {
            CheckBox chkBoxY = (CheckBox)this.FindName(sCheckBox + "Y");

            if ((bool)chkBoxY.IsChecked)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Writes a stored value into a numeric box, reparsing the text with GMod.ConvertToDouble
        /// first so the box's own decimal format applies.
        /// </summary>
        private void SetTextBox(string sTextBox, string sValue)
        {
            MjNumericBox txtBox = (MjNumericBox)this.FindName(sTextBox);
            // The "#,###" format keeps as many fraction digits as the box's DecimalPlaces and shows
            // zero as an empty box. For example, 1234.5 shows as "1,234.5" when DecimalPlaces is 1.
            txtBox.Text = string.Format("{0:#,###" + (txtBox.DecimalPlaces > 0 ? "." + new string('#', txtBox.DecimalPlaces) : "") + "}", GMod.ConvertToDouble(sValue));
        }

        /// <summary>
        /// Parses a box's displayed text back to a double; AssignData reads every measurement
        /// through it.
        /// </summary>
        private double GetTextBoxValue(string sTextBox)
        {
            MjNumericBox txtBox = (MjNumericBox)this.FindName(sTextBox);
            return GMod.ConvertToDouble(txtBox.Text);
        }

        #endregion
        // ======================================================================
        #region Commit!

        public void SaveData()
        {
            // Saves column i+1 as detail sequence i+1. For a new inspection, sequence 1 inserts
            // the master and detail rows, and sequences 2 and 3 insert detail rows only; a later
            // save finds all three and updates them. A failed insert or update shows the failure
            // message and stops the loop, leaving earlier sequences already written.
            for (int i = 0; i < m_Cnt; i++)
            {
                if (!AssignData(i + 1))
                {
                    return;
                }

                bool bRslt = false;
                switch (m_saveMode)
                {
                    case SaveMode.ADDNEW:
                        bRslt = DbInsert();
                        break;
                    case SaveMode.EDIT:
                        bRslt = DbUpdate();
                        break;
                }

                if (!bRslt)
                {
                    MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
            }

            // After a complete save the mode is left at edit, though AssignData still rechecks
            // each sequence on the next save.
            if (m_saveMode == SaveMode.ADDNEW)
            {
                m_saveMode = SaveMode.EDIT;
            }

            MessageBox.Show(Properties.Resources.MSG_SAVE_SUCC);
        }


        /// <summary>
        /// Stamps the creator and updater, inserts the master row if none is saved yet, then
        /// inserts the detail row for the current sequence, all from Rows[0].
        /// </summary>
        private bool DbInsert()
        {
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            if (bMstSave)
            {
                if (!m_dbMst.InsertRow(m_dtTable.Rows[0], true))
                {
                    return false;
                }
            }

            // Clearing bMstSave and recording the master index must happen before the next
            // sequence. AssignData looks up detail rows by m_sAcc_Midx, and a later DbInsert must
            // not add a second master. The index is read from Rows[0] after the master insert.
            // Writing it into m_Row and accepting changes keeps the caller's row in step without
            // marking it modified.
            bMstSave = false;
            m_sAcc_Midx = m_dtTable.Rows[0]["midx"].ToString();
            m_Row["accept_ins_midx"] = m_sAcc_Midx;
            m_Row.AcceptChanges();

            if (!m_dbDet.InsertRow(m_dtTable.Rows[0], true))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Updates the master row, then the detail row, from Rows[0]; the master update repeats for
        /// each of the three sequences of a save.
        /// </summary>
        private bool DbUpdate()
        {
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            if (!m_dbMst.UpdateRow(m_dtTable.Rows[0], true))
            {
                return false;
            }
            bMstSave = false;

            if (!m_dbDet.UpdateRow(m_dtTable.Rows[0], true))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies one column of controls into the shared working row Rows[0]. It sets m_saveMode by
        /// whether a detail row exists for (m_sAcc_Midx, iSeq). Every sequence reuses the same row,
        /// so fields written only for sequence 1 keep those values for sequences 2 and 3.
        /// </summary>
        private bool AssignData(int iSeq)
        {
            DataRow row = m_dtTable.Rows[0];

            if (m_dbDet.GetDataRow(m_sAcc_Midx, iSeq.ToString()) != null)
            {
                m_saveMode = SaveMode.EDIT;
            }
            else
            {
                m_saveMode = SaveMode.ADDNEW;
            }

            // Summary fields come from the pairs without a suffix and are written once per save,
            // at sequence 1. Judgements are stored as 1 or 0, while per-column checks come from
            // GetCheckBoxValue as bools. IsChecked.Value throws if a Y box is left indeterminate.
            if (iSeq == 1)
            {
                row["checkdate"] = DateTime.Now;
                row["acc_code"] = m_Row["accept_code"].ToString();

                row["judg_appearance_check"] = chkAppearY.IsChecked.Value ? 1 : 0;
                row["judg_dl"] = chkDlY.IsChecked.Value ? 1 : 0;
                row["judg_dfu"] = chkDfuY.IsChecked.Value ? 1 : 0;
                row["judg_dfd"] = chkDfdY.IsChecked.Value ? 1 : 0;
                row["judg_durability_check"] = chkDurabilityY.IsChecked.Value ? 1 : 0;

                row["publisher"] = txtPublisher.Text;
                DateTime dtPub;
                // A publication date that cannot be parsed, such as an empty box, falls back to
                // the current time instead of failing the save.
                row["pubdate"] = DateTime.TryParse(txtPubDate.Text, out dtPub) ? dtPub : DateTime.Now;
                row["pubnum"] = txtPubNum.Text;
                row["result"] = chkResultY.IsChecked.Value ? 1 : 0;
                row["durability_check"] = GetCheckBoxValue("chkDurability" + iSeq.ToString());
            }

            row["seq"] = iSeq;

            row["appearance_check"] = GetCheckBoxValue("chkAppear" + iSeq.ToString());
            row["dl_length"] = GetTextBoxValue("txtDl_Length" + iSeq.ToString());
            row["dl_width"] = GetTextBoxValue("txtDl_Width" + iSeq.ToString());
            row["dl_thickness"] = GetTextBoxValue("txtDl_Thickness" + iSeq.ToString());
            row["dfu_length"] = GetTextBoxValue("txtDfu_Length" + iSeq.ToString());
            row["dfu_thickness"] = GetTextBoxValue("txtDfu_Thickness" + iSeq.ToString());
            row["dfd_length"] = GetTextBoxValue("txtDfd_Length" + iSeq.ToString());
            row["dfd_width"] = GetTextBoxValue("txtDfd_Width" + iSeq.ToString());
            row["dfd_thickness"] = GetTextBoxValue("txtDfd_Thickness" + iSeq.ToString());

            return true;
        }

        /// <summary>
        /// Reports whether the controls differ from the loaded rows and returns at the first
        /// difference. Row n is compared with the controls ending in n. The first row also covers
        /// the summary pairs, publisher, publication number, result and durability. The publication
        /// and check dates are not compared.
        /// </summary>
        public bool IsChangeData()
        {
            int i = 1;
            foreach (DataRow row in m_dtTable.Rows)
            {
                if (i == 1)
                {
                    if ((bool)row["judg_appearance_check"] != chkAppearY.IsChecked.Value)
                    {
                        return true;
                    }
                    if ((bool)row["judg_dl"] != chkDlY.IsChecked.Value)
                    {
                        return true;
                    }
                    if ((bool)row["judg_dfu"] != chkDfuY.IsChecked.Value)
                    {
                        return true;
                    }
                    if ((bool)row["judg_dfd"] != chkDfdY.IsChecked.Value)
                    {
                        return true;
                    }
                    if ((bool)row["judg_durability_check"] != chkDurabilityY.IsChecked.Value)
                    {
                        return true;
                    }
                    if (row["publisher"].ToString() != txtPublisher.Text)
                    {
                        return true;
                    }
                    if (row["pubnum"].ToString() != txtPubNum.Text)
                    {
                        return true;
                    }
                    if ((bool)row["result"] != chkResultY.IsChecked.Value)
                    {
                        return true;
                    }
                    // The durability pair is compared for the first column only, matching
                    // AssignData, which saves it at sequence 1.
                    if ((bool)row["durability_check"] != ((CheckBox)this.FindName("chkDurability" + i.ToString() + "Y")).IsChecked.Value)
                    {
                        return true;
                    }
                }
                // These per-column checks run for every loaded row. The TextBox casts require the
                // measurement boxes to derive from TextBox.
                if ((bool)row["appearance_check"] != ((CheckBox)this.FindName("chkAppear" + i.ToString() + "Y")).IsChecked.Value)
                {
                    return true;
                }
                if (GMod.ConvertToDouble(row["dl_length"]) != GMod.ConvertToDouble(((TextBox)this.FindName("txtDl_Length" + i.ToString())).Text))
                {
                    return true;
                }
                if (GMod.ConvertToDouble(row["dl_width"]) != GMod.ConvertToDouble(((TextBox)this.FindName("txtDl_Width" + i.ToString())).Text))
                {
                    return true;
                }
                if (GMod.ConvertToDouble(row["dl_thickness"]) != GMod.ConvertToDouble(((TextBox)this.FindName("txtDl_Thickness" + i.ToString())).Text))
                {
                    return true;
                }
                if (GMod.ConvertToDouble(row["dfu_length"]) != GMod.ConvertToDouble(((TextBox)this.FindName("txtDfu_Length" + i.ToString())).Text))
                {
                    return true;
                }
                if (GMod.ConvertToDouble(row["dfu_thickness"]) != GMod.ConvertToDouble(((TextBox)this.FindName("txtDfu_Thickness" + i.ToString())).Text))
                {
                    return true;
                }
                if (GMod.ConvertToDouble(row["dfd_length"]) != GMod.ConvertToDouble(((TextBox)this.FindName("txtDfd_Length" + i.ToString())).Text))
                {
                    return true;
                }
                if (GMod.ConvertToDouble(row["dfd_width"]) != GMod.ConvertToDouble(((TextBox)this.FindName("txtDfd_Width" + i.ToString())).Text))
                {
                    return true;
                }
                if (GMod.ConvertToDouble(row["dfd_thickness"]) != GMod.ConvertToDouble(((TextBox)this.FindName("txtDfd_Thickness" + i.ToString())).Text))
                {
                    return true;
                }
                i = i + 1;
            }

            return false;
        }
        #endregion
        // ======================================================================
        #region User Event member!

        private void ChkBox_Click(object sender, RoutedEventArgs e)
        {
            // Makes each Y/N pair act like a radio pair: the last character of the clicked name
            // picks the side, and the rest names the pair. For example, a click on chkAppear2N
            // unchecks chkAppear2Y and checks chkAppear2N. Clicking a box that is already checked
            // leaves it checked. A missing partner is skipped by the null checks.
            CheckBox chk = (CheckBox)sender;
            string sChkName = chk.Name.Substring(0, chk.Name.Length - 1);

            CheckBox chkY = this.FindName(sChkName + "Y") as CheckBox;
            CheckBox chkN = this.FindName(sChkName + "N") as CheckBox;

            if (chk.Name.EndsWith("Y"))
            {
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
        #endregion
    }
}
