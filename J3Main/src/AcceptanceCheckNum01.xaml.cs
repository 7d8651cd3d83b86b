/*
 * Shows and saves an acceptance inspection for one purchase line. It holds three measurement sets,
 * whose controls end in 1 to 3, plus one set of Y/N judgments, a result and publisher fields. The
 * constructor takes the purchase row, loads the inspection table by its key, fills labels from a
 * purchase and product query, and fills the controls from the loaded rows. SaveData reuses row 0
 * of the table as a work row: for each seq it copies that seq's controls into row 0, inserts or
 * updates master and detail, then copies row 0 into the matching table row so IsChangeData can
 * compare the table against the controls. The master row is inserted once, and its new key is
 * written back into the purchase row.
 */
using J3Main.DbObject;
using MjLib;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// 정서(사상에 대한 인정기준 검사)
    /// </summary>
    public partial class AcceptanceCheckNum01 : UserControl
    {
        private AcceptanceInspectionMstTable m_dbMst;
        private AcceptanceInspectionDetTable m_dbDet;
        /// <summary>
        /// Rows loaded in InitLoaded. Row 0 is also the work row that AssignData fills and the DB
        /// calls save. Rows 1 and 2, when present, line up with measurement sets 2 and 3.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// The caller's purchase row. It supplies midx, seq, accept_code and accept_ins_midx, and
        /// gets accept_ins_midx written back after the first detail insert.
        /// </summary>
        private DataRow m_Row;

        /// <summary>
        /// Inspection key as text. "-1" means no saved inspection, which makes RefreshData stop
        /// after filling the labels.
        /// </summary>
        private string m_sAcc_Midx;
        private int m_iBuy_Midx;
        private int m_iBuy_Seq;
        /// <summary>
        /// Stays true only until the first successful DbInsert or DbUpdate, so the master row is
        /// inserted once even though the detail is saved three times.
        /// </summary>
        private bool bMstSave; //MST 저장유무
        /// <summary>
        /// Chosen per seq by AssignData, so one save can insert some detail seqs and update others.
        /// </summary>
        private SaveMode m_saveMode;

        /// <summary>
        /// Number of measurement sets. SaveData saves seq 1 up to this count, matching control
        /// suffixes 1 to 3.
        /// </summary>
        const int m_Cnt = 3;

        public AcceptanceCheckNum01(DataRow _nRow)
        {
            // Returns before InitializeComponent so the designer does not run the database code
            // below.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            InitializeComponent();
            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);
            m_dbDet = new AcceptanceInspectionDetTable(GVar.Db);
            m_Row = _nRow;

            // A missing, zero or negative key gives "-1". InitLoaded replaces this with the raw
            // text whenever that text is not empty.
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

            InitControls();
            InitLoaded();
        }
        #region Control
        /// <summary>
        /// Gives every measurement box the configured decimal count and centred text: seven kinds,
        /// each with suffixes 1 to 3.
        /// </summary>
        private void InitControls()
        {
            this.txtWidth1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtWidth2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtWidth3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtWidth1.TextAlignment = TextAlignment.Center;
            this.txtWidth2.TextAlignment = TextAlignment.Center;
            this.txtWidth3.TextAlignment = TextAlignment.Center;

            this.txtHeight1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtHeight2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtHeight3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtHeight1.TextAlignment = TextAlignment.Center;
            this.txtHeight2.TextAlignment = TextAlignment.Center;
            this.txtHeight3.TextAlignment = TextAlignment.Center;

            this.txtLength1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtLength2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtLength3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtLength1.TextAlignment = TextAlignment.Center;
            this.txtLength2.TextAlignment = TextAlignment.Center;
            this.txtLength3.TextAlignment = TextAlignment.Center;

            this.txtTotal1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtTotal2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtTotal3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtTotal1.TextAlignment = TextAlignment.Center;
            this.txtTotal2.TextAlignment = TextAlignment.Center;
            this.txtTotal3.TextAlignment = TextAlignment.Center;

            this.txtOver1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtOver2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtOver3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtOver1.TextAlignment = TextAlignment.Center;
            this.txtOver2.TextAlignment = TextAlignment.Center;
            this.txtOver3.TextAlignment = TextAlignment.Center;

            this.txtAfter1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtAfter2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtAfter3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtAfter1.TextAlignment = TextAlignment.Center;
            this.txtAfter2.TextAlignment = TextAlignment.Center;
            this.txtAfter3.TextAlignment = TextAlignment.Center;

            this.txtGas1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtGas2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtGas3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtGas1.TextAlignment = TextAlignment.Center;
            this.txtGas2.TextAlignment = TextAlignment.Center;
            this.txtGas3.TextAlignment = TextAlignment.Center;
        }
        #endregion
        #region Func

        private void InitLoaded()
        {
            // An empty key means no inspection exists yet, so the master must be inserted on the
            // first save. Otherwise the stored key is used for loading and for the detail lookups.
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

            // Loads by the current key. In ADDNEW mode, GetNewRow is called on the loaded table
            // and row 0 is accepted, so saving starts from an unchanged row.
            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW: //신규
                    m_dbMst.GetNewRow(m_dtTable);
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT: //수정                    
                    break;
            }

            // Adds the purchase header key and line key as columns whose default is that key, so
            // row 0 carries them into the insert and update calls.
            DataColumn dc = new DataColumn("buy_midx", typeof(int));
            dc.DefaultValue = (int)m_Row["midx"];
            m_dtTable.Columns.Add(dc);

            DataColumn dcSeq = new DataColumn("buy_seq", typeof(int));
            dcSeq.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(dcSeq);

            RefreshData();
        }

        private void Border_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Fills the header labels from the purchase line, then, if an inspection exists, fills the
        /// checkboxes and number boxes from the table rows.
        /// </summary>
        private void RefreshData()
        {
            string sql = string.Empty;

            // Selects product name, norm, deal date, lot number and quantity for the purchase line
            // given by m_iBuy_Midx and m_iBuy_Seq. Both keys are ints, so they are appended as
            // digits.
            sql = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty ";
            sql += " FROM buy_m as m ";
            sql += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            sql += " INNER JOIN product_m as p ON d.pcode=p.code ";
            sql += " WHERE d.midx=" + m_iBuy_Midx.ToString();
            sql += "   AND d.seq=" + m_iBuy_Seq.ToString();

            DataRow daDRow = GVar.Db.GetDataRow(sql);
            // If the line is not found, the labels keep their previous content.
            if (daDRow != null)
            {
                this.lblPname.Content = daDRow["pname"].ToString();
                this.lblNorm.Content = daDRow["norm"].ToString();
                this.lblLotSize.Content = daDRow["qty"].ToString();
                // The person in charge shown is the logged-in user, not a stored value.
                this.lblCharge.Content = GVar.LoginUser.UserName;
                this.lblcheckdate.Content = daDRow["dealdate"].ToString();
                this.lblLot_num.Content = daDRow["lot_num"].ToString();
            }
            // Without a saved inspection there are no rows to show, so the controls keep their
            // defaults.
            if (m_sAcc_Midx == "-1") return;

            // dtTable 01/02/03까지 레코드 3개가 들어있는데 Loop 시켜서 UI 에 뿌려준다.
            int i = 1;
            // The counter i maps row position to control suffix, so the table's row order must
            // match seq 1 to 3.
            foreach (DataRow da in m_dtTable.Rows)
            {
                SetCheckBox("chkAppear" + i.ToString(), (bool)da["appearance_check"]);
                SetTextBox("txtWidth" + i.ToString(), da["basesize_width"].ToString());
                SetTextBox("txtHeight" + i.ToString(), da["basesize_height"].ToString());
                SetTextBox("txtLength" + i.ToString(), da["basesize_length"].ToString());
                SetTextBox("txtTotal" + i.ToString(), da["heat_total"].ToString());
                SetTextBox("txtOver" + i.ToString(), da["heat_over"].ToString());
                SetTextBox("txtAfter" + i.ToString(), da["after_check"].ToString());
                SetTextBox("txtGas" + i.ToString(), da["cas_hazard"].ToString());                
                // Judgments, result and publisher fields are stored once per inspection and are
                // read only from the first row.
                if (i == 1)
                {
                    SetCheckBox("chkAppear", (bool)da["judg_appearance_check"]);
                    SetCheckBox("chkWidth", (bool)da["judg_basesize_width"]);
                    SetCheckBox("chkHeight", (bool)da["judg_basesize_height"]);
                    SetCheckBox("chkLength", (bool)da["judg_basesize_length"]);
                    SetCheckBox("chkTotal", (bool)da["judg_heat_total"]);
                    SetCheckBox("chkOver", (bool)da["judg_heat_over"]);
                    SetCheckBox("chkAfter", (bool)da["judg_after_check"]);
                    SetCheckBox("chkGas", (bool)da["judg_cas_hazard"]);
                    SetCheckBox("chkResult", (bool)da["result"]);
                    this.txtPubDate.Text = da["PubDate"].ToString();
                    this.txtPublisher.Text = da["Publisher"].ToString();
                    this.txtPubNum.Text = da["PubNum"].ToString();
                }
                i++;
            }
        }

        /// <summary>
        /// Each yes/no answer is a pair of checkboxes named base plus Y and base plus N, and this
        /// sets exactly one of them. For example, ("chkAppear2", false) checks chkAppear2N and
        /// clears chkAppear2Y.
        /// </summary>
        private void SetCheckBox(string sCheckBox, bool bChkY)
        {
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

        /// <summary>
        /// Reads only the Y box, so a pair with neither box checked reads as false.
        /// </summary>
        private bool GetCheckBoxValue(string sCheckBox)
        {
            CheckBox chkCheckBox = (CheckBox)this.FindName(sCheckBox + "Y");
            if (chkCheckBox.IsChecked.Value)
                return true;
            return false;
        }

        private void SetTextBox(string sTextBox, string sValue)
        {
            // Looks the box up by name, so sTextBox must be a base name plus suffix, such as
            // txtWidth1.
            MjWpfControls.MjNumericBox txtTextBox = (MjWpfControls.MjNumericBox)this.FindName(sTextBox);
            // The format keeps the stored decimals, so 1234.56 shows as "1,234.56".
            txtTextBox.Text = string.Format("{0:#,##0.##########}", GMod.ConvertToDouble(sValue));
        }

        /// <summary>
        /// Counterpart of SetTextBox: turns the box text back into a double through
        /// GMod.ConvertToDouble.
        /// </summary>
        private double GetTextBoxValue(string sTextBox)
        {
            MjWpfControls.MjNumericBox txtTextBox = (MjWpfControls.MjNumericBox)this.FindName(sTextBox);
            return GMod.ConvertToDouble(txtTextBox.Text);
        }
        #endregion
        #region DB Function
        /// <summary>
        /// Saves seq 1 to m_Cnt in order, each as a separate detail insert or update built in row
        /// 0. It then restores row 0 and accepts all table changes.
        /// </summary>
        public void SaveData()
        {
            // Snapshot of row 0 after seq 1 is saved. Row 0 is refilled for seqs 2 and 3 and
            // restored from this snapshot at the end.
            object[] first = null;
            for (int i = 0; i < m_Cnt; i++)
            {
                // Fills row 0 with this seq's controls and picks insert or update for it from the
                // detail table.
                if (!AssignData(i + 1))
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

                // A failed save stops the loop. Earlier seqs stay saved, and the table changes are
                // not accepted.
                if (!bSave)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
                // ItemArray returns a copy of the values, so first is unaffected when row 0 is
                // refilled. For later seqs, row i takes a copy of what was just saved, when the
                // table has that many rows, so IsChangeData later compares against saved values.
                if (i == 0)
                    first = m_dtTable.Rows[0].ItemArray;
                else if (i < m_dtTable.Rows.Count)
                    m_dtTable.Rows[i].ItemArray = m_dtTable.Rows[0].ItemArray;
            }
            // After seq 3, row 0 holds the seq 3 values. Restoring first puts seq 1 back, so row
            // order again matches the control suffixes.
            m_dtTable.Rows[0].ItemArray = first;
            m_dtTable.AcceptChanges();

            //최초저장시 수정 or 추가로 전환
            if (m_saveMode == SaveMode.ADDNEW)
            {
                // m_saveMode here is the mode AssignData set for the last seq.
                m_saveMode = SaveMode.EDIT;
            }
            System.Windows.MessageBox.Show(Properties.Resources.MSG_SAVE_SUCC);
        }

        /// <summary>
        /// Saves one detail seq from row 0. While bMstSave is set, the master row is inserted
        /// first.
        /// </summary>
        private bool DbInsert()
        {
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            if (bMstSave)
                if (!m_dbMst.InsertRow(m_dtTable.Rows[0], true)) return false;
            // Cleared here so seqs 2 and 3 insert only the detail.
            bMstSave = false;

            // Takes the inspection key from row 0 and writes it into the caller's purchase row,
            // accepting that change. AssignData uses m_sAcc_Midx to look up the next seq.
            m_sAcc_Midx = m_dtTable.Rows[0]["midx"].ToString();
            m_Row["accept_ins_midx"] = m_sAcc_Midx;
            m_Row.AcceptChanges();

            if (!m_dbDet.InsertRow(m_dtTable.Rows[0], true)) return false;
            return true;
        }
        /// <summary>
        /// Updates the master and then the detail from row 0. SaveData calls it once per existing
        /// seq, so the master can be updated up to three times in one save.
        /// </summary>
        private bool DbUpdate()
        {
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            if (!m_dbMst.UpdateRow(m_dtTable.Rows[0], true)) return false;
            bMstSave = false;
            if (!m_dbDet.UpdateRow(m_dtTable.Rows[0], true)) return false;
            return true;
        }

        /// <summary>
        /// Copies one measurement set into row 0. Seq 1 also writes the check date, the accept code
        /// from the purchase row, the judgments as 1 or 0, the publisher fields and the result. For
        /// seqs 2 and 3, those columns keep the seq 1 values already in row 0.
        /// </summary>
        private bool AssignData(int iSeq) // 1, 2, 3 넘어옴
        {
            DataRow curRow = m_dtTable.Rows[0];
            // The mode is chosen per seq by whether a detail row exists for this key and seq. For
            // example, if only seq 1 was saved earlier, seq 1 updates while seqs 2 and 3 insert.
            if (m_dbDet.GetDataRow(m_sAcc_Midx, iSeq.ToString()) != null)
            {
                m_saveMode = SaveMode.EDIT;
            }
            else
            {
                m_saveMode = SaveMode.ADDNEW;
            }

            if (iSeq == 1)
            {
                // The check date is reset to the current time on every save.
                curRow["checkdate"] = DateTime.Now;
                curRow["acc_code"] = m_Row["accept_code"].ToString();

                TableBase.ChangedAssign(curRow, "judg_appearance_check", chkAppearY.IsChecked.Value ? 1 : 0);
                TableBase.ChangedAssign(curRow, "judg_basesize_width", chkWidthY.IsChecked.Value ? 1 : 0);
                TableBase.ChangedAssign(curRow, "judg_basesize_height", chkHeightY.IsChecked.Value ? 1 : 0);
                TableBase.ChangedAssign(curRow, "judg_basesize_length", chkLengthY.IsChecked.Value ? 1 : 0);
                TableBase.ChangedAssign(curRow, "judg_heat_total", chkTotalY.IsChecked.Value ? 1 : 0);
                TableBase.ChangedAssign(curRow, "judg_heat_over", chkOverY.IsChecked.Value ? 1 : 0);
                TableBase.ChangedAssign(curRow, "judg_after_check", chkAfterY.IsChecked.Value ? 1 : 0);
                TableBase.ChangedAssign(curRow, "judg_cas_hazard", chkGasY.IsChecked.Value ? 1 : 0);
                TableBase.ChangedAssign(curRow, "publisher", this.txtPublisher.Text);
                // pubdate comes from txtPubDate, or the save time when that text is not a date.
                DateTime dtPub;
                TableBase.ChangedAssign(curRow, "pubdate", DateTime.TryParse(this.txtPubDate.Text, out dtPub) ? dtPub : DateTime.Now);
                TableBase.ChangedAssign(curRow, "pubnum", this.txtPubNum.Text);
                TableBase.ChangedAssign(curRow, "result", chkResultY.IsChecked.Value ? 1 : 0);
            }

            TableBase.ChangedAssign(curRow, "seq", iSeq);
            TableBase.ChangedAssign(curRow, "appearance_check", GetCheckBoxValue("chkAppear" + iSeq.ToString()));
            TableBase.ChangedAssign(curRow, "basesize_width", GetTextBoxValue("txtWidth" + iSeq.ToString()));
            TableBase.ChangedAssign(curRow, "basesize_height", GetTextBoxValue("txtHeight" + iSeq.ToString()));
            TableBase.ChangedAssign(curRow, "basesize_length", GetTextBoxValue("txtLength" + iSeq.ToString()));
            TableBase.ChangedAssign(curRow, "heat_total", GetTextBoxValue("txtTotal" + iSeq.ToString()));
            TableBase.ChangedAssign(curRow, "heat_over", GetTextBoxValue("txtOver" + iSeq.ToString()));
            TableBase.ChangedAssign(curRow, "after_check", GetTextBoxValue("txtAfter" + iSeq.ToString()));
            TableBase.ChangedAssign(curRow, "cas_hazard", GetTextBoxValue("txtGas" + iSeq.ToString()));

            return true;
        }

        /// <summary>
        /// Reports whether any control differs from the loaded or last saved rows, stopping at the
        /// first difference. Only rows present in the table are checked, so with a single row only
        /// set 1 and the shared fields are compared.
        /// </summary>
        public bool IsChangeData()
        {
            int i = 1;
            foreach (DataRow da in m_dtTable.Rows)
            {
                if (i == 1)
                {
                    if ((bool)da["judg_appearance_check"] != chkAppearY.IsChecked.Value) return true;
                    if ((bool)da["judg_basesize_width"] != chkWidthY.IsChecked.Value) return true;
                    if ((bool)da["judg_basesize_height"] != chkHeightY.IsChecked.Value) return true;
                    if ((bool)da["judg_basesize_length"] != chkLengthY.IsChecked.Value) return true;
                    if ((bool)da["judg_heat_total"] != chkTotalY.IsChecked.Value) return true;
                    if ((bool)da["judg_heat_over"] != chkOverY.IsChecked.Value) return true;
                    if ((bool)da["judg_after_check"] != chkAfterY.IsChecked.Value) return true;
                    if ((bool)da["judg_cas_hazard"] != chkGasY.IsChecked.Value) return true;
                    // Of the publisher fields, the publisher name and number are compared here.
                    if (da["publisher"].ToString() != this.txtPublisher.Text) return true;
                    if (da["pubnum"].ToString() != this.txtPubNum.Text) return true;
                    if ((bool)da["result"] != chkResultY.IsChecked.Value) return true;
                }
                if ((bool)da["appearance_check"] != ((CheckBox)this.FindName("chkAppear" + i.ToString() + "Y")).IsChecked.Value) return true;
                // Measurements are compared as numbers, after GMod.ConvertToDouble on both sides,
                // not as text.
                if (GMod.ConvertToDouble(da["basesize_width"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtWidth" + i.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(da["basesize_height"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtHeight" + i.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(da["basesize_length"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtLength" + i.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(da["heat_total"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtTotal" + i.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(da["heat_over"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtOver" + i.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(da["after_check"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtAfter" + i.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(da["cas_hazard"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtGas" + i.ToString())).Text)) return true;
                i++;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Makes a Y/N pair act like radio buttons. The name minus its last character gives the
        /// base name; for example, chkWidth2N gives chkWidth2. The box has already toggled when
        /// Click is raised, so clicking a checked box would clear it; this handler checks the
        /// clicked box again and unchecks its partner.
        /// </summary>
        private void ChkBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chkBox = (CheckBox)sender;

            string baseName = chkBox.Name.Substring(0, chkBox.Name.Length - 1);

            CheckBox chkY = this.FindName(baseName + "Y") as CheckBox;
            CheckBox chkN = this.FindName(baseName + "N") as CheckBox;

            if (chkBox.Name.EndsWith("Y"))
            {
                // The as-casts plus null checks let a box without a partner be clicked without
                // error.
                if (chkY != null)
                    chkY.IsChecked = true;
                if (chkN != null)
                    chkN.IsChecked = false;
            }
            else
            {
                if (chkY != null)
                    chkY.IsChecked = false;
                if (chkN != null)
                    chkN.IsChecked = true;
            }


        }
    }
}
