/*
 * Shows and saves an acceptance inspection for one purchase line, with three sample columns of
 * measurements and a set of shared yes/no judgments. The constructor reads the inspection and
 * purchase keys from the passed row, formats the numeric boxes, loads the inspection table through
 * the master table object, and fills labels from a purchase and product query. Controls are
 * reached by building names such as "txtDensity2" or "chkAppear3Y" and calling FindName, so the
 * XAML names must follow that pattern. SaveData writes each column in turn into the table's first
 * row and inserts or updates master and detail records from it, inserting the master only once.
 * IsChangeData compares the loaded rows with the controls, and each yes/no item is a Y and N check
 * box pair kept exclusive by ChkBox_Click and SetCheckBox.
 */
using System;
using System.Data;

using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;


namespace J3Main
{
    /// <summary>
    /// AcceptanceCheckNum03.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AcceptanceCheckNum03 : UserControl
    {
        /// <summary>
        /// When saving, both table objects are given the same row, m_dtTable.Rows[0].
        /// </summary>
        J3Main.DbObject.AcceptanceInspectionMstTable m_dbMst;
        J3Main.DbObject.AcceptanceInspectionDetTable m_dbDet;

        /// <summary>
        /// In RefreshData and IsChangeData, row n feeds the controls with suffix n, and only the
        /// first row carries the judgments, result and issue fields. Saving reuses Rows[0] as a
        /// buffer for each sequence in turn.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// The caller's purchase row. DbInsert writes the new inspection index back into its
        /// accept_ins_midx column.
        /// </summary>
        DataRow m_Row;

        /// <summary>
        /// Inspection master index as text. "-1" marks that no inspection is saved, which makes
        /// RefreshData skip filling the measurement controls.
        /// </summary>
        string m_sAcc_Midx;
        int m_iBuy_Midx;
        int m_iBuy_Seq;

        /// <summary>
        /// True while the master record still has to be inserted. DbInsert clears it after the
        /// first sequence, so later sequences add only detail records.
        /// </summary>
        bool bMstSave;

        /// <summary>
        /// Chosen at load, then set again for each sequence by AssignData, depending on whether a
        /// detail record exists.
        /// </summary>
        SaveMode m_saveMode;

        /// <summary>
        /// Number of sample columns. SaveData writes sequences 1 to m_Cnt, matching the control
        /// suffixes 1, 2 and 3.
        /// </summary>
        const int m_Cnt = 3;

        public AcceptanceCheckNum03(DataRow _nRow)
        {
            // In the designer the constructor returns before InitializeComponent, so no XAML
            // content is loaded and no database object is created.
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            InitializeComponent();

            m_dbMst = new DbObject.AcceptanceInspectionMstTable(GVar.Db);
            m_dbDet = new DbObject.AcceptanceInspectionDetTable(GVar.Db);

            m_Row = _nRow;

            // A value that GMod.ConvertToInt turns into 0 or less becomes "-1". For example, 57
            // stays "57".
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

            // InitControls runs first so that the DecimalPlaces read by SetTextBox are set before
            // RefreshData fills the boxes.
            InitControls();
            InitLoaded();
        }

        /// <summary>
        /// Gives the seven measurement groups, three boxes each, the configured price decimal count
        /// and centred text.
        /// </summary>
        private void InitControls()
        {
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

            this.txtCompression1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtCompression2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtCompression3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;

            this.txtCompression1.TextAlignment = TextAlignment.Center;
            this.txtCompression2.TextAlignment = TextAlignment.Center;
            this.txtCompression3.TextAlignment = TextAlignment.Center;

            this.txtWCompress1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtWCompress2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtWCompress3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;

            this.txtWCompress1.TextAlignment = TextAlignment.Center;
            this.txtWCompress2.TextAlignment = TextAlignment.Center;
            this.txtWCompress3.TextAlignment = TextAlignment.Center;

            this.txtDensity1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtDensity2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtDensity3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;

            this.txtDensity1.TextAlignment = TextAlignment.Center;
            this.txtDensity2.TextAlignment = TextAlignment.Center;
            this.txtDensity3.TextAlignment = TextAlignment.Center;

            this.txtWeight1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtWeight2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtWeight3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;

            this.txtWeight1.TextAlignment = TextAlignment.Center;
            this.txtWeight2.TextAlignment = TextAlignment.Center;
            this.txtWeight3.TextAlignment = TextAlignment.Center;
        }

        /// <summary>
        /// Picks add or edit depending on whether accept_ins_midx is empty text. DBNull counts as
        /// empty, because its ToString returns an empty string. It then loads the table for
        /// m_sAcc_Midx.
        /// </summary>
        private void InitLoaded()
        {
            if (m_Row["accept_ins_midx"].ToString() == "")
            {
                bMstSave = true;
                m_saveMode = SaveMode.ADDNEW;
            }
            else
            {
                bMstSave = false;
                m_saveMode = SaveMode.EDIT;

                // Edit mode uses the stored text directly as the key.
                m_sAcc_Midx = m_Row["accept_ins_midx"].ToString();
            }

            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    // The row at index 0 after GetNewRow is accepted, so it starts as unchanged
                    // and serves as the save buffer.
                    m_dbMst.GetNewRow(m_dtTable);

                    m_dtTable.Rows[0].AcceptChanges();
                    break;

                case SaveMode.EDIT:
                    break;
            }

            // The purchase master index and sequence are added as Int32 columns with defaults from
            // m_Row. The (int) casts need those values to be boxed Int32, or they throw
            // InvalidCastException.
            DataColumn column = new DataColumn("buy_midx", Type.GetType("System.Int32"));
            column.DefaultValue = (int)m_Row["midx"];
            m_dtTable.Columns.Add(column);

            column = new DataColumn("buy_seq", Type.GetType("System.Int32"));
            column.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(column);

            RefreshData();
        }

        private void Border_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Fills the header labels from the purchase line. Only when an inspection exists does it
        /// then copy each table row into the controls for its column.
        /// </summary>
        private void RefreshData()
        {
            string sql = string.Empty;

            sql = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty ";
            sql = sql + " FROM buy_m as m ";
            sql = sql + " INNER JOIN buy_d as d ON m.midx=d.midx ";
            sql = sql + " INNER JOIN product_m as p ON d.pcode=p.code ";
            // The query matches one purchase detail by midx and seq. If no row comes back, the
            // labels keep their XAML content.
            sql = sql + " WHERE d.midx=" + m_iBuy_Midx.ToString();
            sql = sql + "   AND d.seq=" + m_iBuy_Seq.ToString();

            DataRow _dr = GVar.Db.GetDataRow(sql);

            if (_dr != null)
            {
                this.lblPname.Content = _dr["pname"].ToString();
                this.lblNorm.Content = _dr["norm"].ToString();
                this.lblLotSize.Content = _dr["qty"].ToString();
                // The inspector label shows the logged-in user, not a stored value.
                this.lblCharge.Content = GVar.LoginUser.UserName;
                this.lblcheckdate.Content = _dr["dealdate"].ToString();
                this.lblLot_num.Content = _dr["lot_num"].ToString();
            }

            // No inspection is saved yet, so the measurement and judgment controls keep their
            // defaults.
            if (m_sAcc_Midx == "-1") return;

            int iCnt = 1;
            // Row n fills the controls ending in n. For example, the second row sets txtDensity2
            // and the chkAppear2Y and chkAppear2N pair.
            foreach (DataRow dr in m_dtTable.Rows)
            {
                this.SetCheckBox("chkAppear" + iCnt.ToString(), (bool)dr["appearance_check"]);
                this.SetTextBox("txtThickness" + iCnt.ToString(), dr["basesize_thickness"].ToString());
                this.SetTextBox("txtWidth" + iCnt.ToString(), dr["basesize_width"].ToString());
                this.SetTextBox("txtLength" + iCnt.ToString(), dr["basesize_length"].ToString());
                this.SetTextBox("txtCompression" + iCnt.ToString(), dr["compression"].ToString());
                this.SetTextBox("txtWCompress" + iCnt.ToString(), dr["w_compress"].ToString());
                this.SetTextBox("txtDensity" + iCnt.ToString(), dr["density"].ToString());
                this.SetTextBox("txtWeight" + iCnt.ToString(), dr["basis_weight"].ToString());

                // Judgments, result and issue details are shared by all columns, so they are read
                // from the first row only.
                if (iCnt == 1)
                {
                    this.SetCheckBox("chkAppear", (bool)dr["judg_appearance_check"]);
                    this.SetCheckBox("chkThickness", (bool)dr["judg_basesize_thickness"]);
                    this.SetCheckBox("chkWidth", (bool)dr["judg_basesize_width"]);
                    this.SetCheckBox("chkLength", (bool)dr["judg_basesize_length"]);
                    this.SetCheckBox("chkCompression", (bool)dr["judg_compression"]);
                    this.SetCheckBox("chkWCompress", (bool)dr["judg_w_compress"]);
                    this.SetCheckBox("chkDensity", (bool)dr["judg_density"]);
                    this.SetCheckBox("chkWeight", (bool)dr["judg_basis_weight"]);

                    this.SetCheckBox("chkResult", (bool)dr["result"]);

                    this.txtPubDate.Text = dr["PubDate"].ToString();
                    this.txtPublisher.Text = dr["Publisher"].ToString();
                    this.txtPubNum.Text = dr["PubNum"].ToString();
                }

                iCnt = iCnt + 1;
            }
        }

        /// <summary>
        /// Sets a Y/N pair so that exactly one box is checked. Both sCheckBox plus "Y" and
        /// sCheckBox plus "N" must name CheckBox controls; for example, "chkResult" uses chkResultY
        /// and chkResultN.
        /// </summary>
        private void SetCheckBox(string sCheckBox, bool bChkY)
        {
            System.Windows.Controls.CheckBox chkY = (System.Windows.Controls.CheckBox)this.FindName(sCheckBox + "Y");
            System.Windows.Controls.CheckBox chkN = (System.Windows.Controls.CheckBox)this.FindName(sCheckBox + "N");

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

        /// <summary>
        /// Reads only the Y box of a pair. An unchecked Y gives false whatever the N box shows.
        /// </summary>
        private bool GetCheckBoxValue(string sCheckBox)
        {
            if (((System.Windows.Controls.CheckBox)this.FindName(sCheckBox + "Y")).IsChecked.Value)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts sValue with GMod.ConvertToDouble before formatting, so text and numeric column
        /// values go through the same path.
        /// </summary>
        private void SetTextBox(string sTextBox, string sValue)
        {
            MjWpfControls.MjNumericBox temp = (MjWpfControls.MjNumericBox)this.FindName(sTextBox);
            // The "#,###" format keeps as many fraction digits as the box's DecimalPlaces and shows
            // zero as an empty box. For example, 1234.5 shows as "1,234.5" when DecimalPlaces is 1.
            temp.Text = string.Format("{0:#,###" + (temp.DecimalPlaces > 0 ? "." + new string('#', temp.DecimalPlaces) : "") + "}", GMod.ConvertToDouble(sValue));
        }

        /// <summary>
        /// Reads a named numeric box back as a double through GMod.ConvertToDouble. AssignData uses
        /// it as the counterpart of SetTextBox.
        /// </summary>
        private double GetTextBoxValue(string sTextBox)
        {
            MjWpfControls.MjNumericBox temp = (MjWpfControls.MjNumericBox)this.FindName(sTextBox);
            return GMod.ConvertToDouble(temp.Text);
        }

        /// <summary>
        /// Saves the three columns as sequences 1 to 3. For each one, AssignData loads Rows[0] and
        /// picks insert or update, then the matching Db method writes it. A failure shows
        /// MSG_SAVE_FAIL and stops, and nothing here undoes the earlier sequences. For a new
        /// inspection, sequence 1 finds no detail, inserts master and detail, and sets m_sAcc_Midx.
        /// Sequences 2 and 3 then look up details under that index and insert only details.
        /// </summary>
        public void SaveData()
        {
            for (int i = 0; i < m_Cnt; i++)
            {
                if (!AssignData(i + 1))
                    return;

                bool bResult = false;
                switch (m_saveMode)
                {
                    case SaveMode.ADDNEW: bResult = DbInsert(); break;
                    case SaveMode.EDIT: bResult = DbUpdate(); break;
                }

                if (!bResult)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }

            }

            // After a full save the control stays in edit mode, but AssignData still picks the
            // mode again for each sequence on the next save.
            if (m_saveMode == SaveMode.ADDNEW)
                m_saveMode = SaveMode.EDIT;

            System.Windows.MessageBox.Show(Properties.Resources.MSG_SAVE_SUCC);
        }

        /// <summary>
        /// Stamps the user codes, inserts the master only while bMstSave is set, then inserts the
        /// detail, both from Rows[0].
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
            // Cleared once the master step has passed, so the next sequences skip it.
            bMstSave = false;

            // The master index is read from Rows[0] after the master step and copied to
            // m_sAcc_Midx. AssignData needs it to find the details of later sequences.
            m_sAcc_Midx = m_dtTable.Rows[0]["midx"].ToString();
            m_Row["accept_ins_midx"] = m_sAcc_Midx;
            // AcceptChanges keeps the caller's row from counting as modified after the index is
            // written into it.
            m_Row.AcceptChanges();

            if (!m_dbDet.InsertRow(m_dtTable.Rows[0], true))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Updates the master and then the detail from Rows[0]. The master is rewritten for every
        /// sequence, with the same shared values each time.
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
        /// Copies the shared judgments and issue fields, plus the values of column iSeq, into
        /// Rows[0]. It also sets m_saveMode depending on whether a detail with this index and
        /// sequence exists.
        /// </summary>
        private bool AssignData(int iSeq)
        {
            DataRow dr = m_dtTable.Rows[0];

            // The lookup uses the current m_sAcc_Midx, which DbInsert replaces after the first
            // sequence of a new inspection.
            if (m_dbDet.GetDataRow(m_sAcc_Midx, iSeq.ToString()) != null)
                m_saveMode = SaveMode.EDIT;
            else
                m_saveMode = SaveMode.ADDNEW;

            dr["checkdate"] = DateTime.Now;
            dr["acc_code"] = m_Row["accept_code"].ToString();

            // Judgments are stored as 1 or 0, taken from the Y box only.
            dr["judg_appearance_check"] = chkAppearY.IsChecked.Value ? 1 : 0;
            dr["judg_basesize_thickness"] = chkThicknessY.IsChecked.Value ? 1 : 0;
            dr["judg_basesize_width"] = chkWidthY.IsChecked.Value ? 1 : 0;
            dr["judg_basesize_length"] = chkLengthY.IsChecked.Value ? 1 : 0;
            dr["judg_compression"] = chkCompressionY.IsChecked.Value ? 1 : 0;
            dr["judg_w_compress"] = chkWCompressY.IsChecked.Value ? 1 : 0;
            dr["judg_density"] = chkDensityY.IsChecked.Value ? 1 : 0;
            dr["judg_basis_weight"] = chkWeightY.IsChecked.Value ? 1 : 0;

            dr["publisher"] = txtPublisher.Text;
            // The issue date comes from txtPubDate, or the current time when that text is not a date.
            DateTime dtPub;
            dr["pubdate"] = DateTime.TryParse(txtPubDate.Text, out dtPub) ? dtPub : DateTime.Now;
            dr["pubnum"] = txtPubNum.Text;

            // The overall result follows the same 1 or 0 rule.
            dr["result"] = chkResultY.IsChecked.Value ? 1 : 0;

            // seq tells the detail record which column it holds.
            dr["seq"] = iSeq;

            dr["appearance_check"] = this.GetCheckBoxValue("chkAppear" + iSeq.ToString());
            dr["basesize_thickness"] = this.GetTextBoxValue("txtThickness" + iSeq.ToString());
            dr["basesize_width"] = this.GetTextBoxValue("txtWidth" + iSeq.ToString());
            dr["basesize_length"] = this.GetTextBoxValue("txtLength" + iSeq.ToString());
            dr["compression"] = this.GetTextBoxValue("txtCompression" + iSeq.ToString());
            dr["w_compress"] = this.GetTextBoxValue("txtWCompress" + iSeq.ToString());
            dr["density"] = this.GetTextBoxValue("txtDensity" + iSeq.ToString());
            dr["basis_weight"] = this.GetTextBoxValue("txtWeight" + iSeq.ToString());

            return true;
        }

        /// <summary>
        /// Returns true at the first control that differs from the loaded rows. Row n is compared
        /// with the controls ending in n. The first row also checks the judgments, publisher and
        /// result, while the issue date and number are not compared.
        /// </summary>
        public bool IsChangeData()
        {
            int iCnt = 1;
            foreach (DataRow dr in m_dtTable.Rows)
            {
                if (iCnt == 1)
                {
                    if ((bool)dr["judg_appearance_check"] != chkAppearY.IsChecked.Value) return true;
                    if ((bool)dr["judg_basesize_thickness"] != chkThicknessY.IsChecked.Value) return true;
                    if ((bool)dr["judg_basesize_width"] != chkWidthY.IsChecked.Value) return true;
                    if ((bool)dr["judg_basesize_length"] != chkLengthY.IsChecked.Value) return true;
                    if ((bool)dr["judg_compression"] != chkCompressionY.IsChecked.Value) return true;
                    if ((bool)dr["judg_w_compress"] != chkWCompressY.IsChecked.Value) return true;
                    if ((bool)dr["judg_density"] != chkDensityY.IsChecked.Value) return true;
                    if ((bool)dr["judg_basis_weight"] != chkWeightY.IsChecked.Value) return true;

                    if (dr["publisher"].ToString() != txtPublisher.Text) return true;

                    if ((bool)dr["result"] != chkResultY.IsChecked.Value) return true;
                }

                // Only the Y box decides the appearance check for a column.
                if ((bool)dr["appearance_check"] != ((System.Windows.Controls.CheckBox)this.FindName("chkAppear" + iCnt.ToString() + "Y")).IsChecked.Value) return true;

                // Measurements are compared as doubles after GMod.ConvertToDouble on both sides,
                // not as text.
                if (GMod.ConvertToDouble(dr["basesize_thickness"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtThickness" + iCnt.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(dr["basesize_width"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtWidth" + iCnt.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(dr["basesize_length"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtLength" + iCnt.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(dr["compression"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtCompression" + iCnt.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(dr["w_compress"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtWCompress" + iCnt.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(dr["density"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtDensity" + iCnt.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(dr["basis_weight"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtWeight" + iCnt.ToString())).Text)) return true;

                ++iCnt;
            }

            return false;
        }

        /// <summary>
        /// Handles clicks on any Y/N box. The last character is dropped to get the pair's base
        /// name, then the clicked side is checked and the other cleared. For example, clicking
        /// chkDensity2N gives the base chkDensity2, checks chkDensity2N and clears chkDensity2Y.
        /// Clicking a box that is already checked leaves it checked.
        /// </summary>
        private void ChkBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            // A name that does not end in Y takes the N branch below.
            string name = cb.Name.Substring(0, cb.Name.Length - 1);

            CheckBox cbY = this.FindName(name + "Y") as CheckBox;
            CheckBox cbN = this.FindName(name + "N") as CheckBox;

            if (cb.Name.EndsWith("Y"))
            {
                if (cbY != null) cbY.IsChecked = true;
                if (cbN != null) cbN.IsChecked = false;
            }
            else
            {
                if (cbY != null) cbY.IsChecked = false;
                if (cbN != null) cbN.IsChecked = true;
            }
        }
    }
}
