/*
 * A WPF user control that records an acceptance inspection for one purchase line. It shows the
 * product, lot and quantity of that line, plus three samples of six numeric measurements and a set
 * of yes/no checks. It saves them as one master record and one detail record per sample. The
 * constructor takes the caller's row, and its accept_ins_midx decides whether an inspection
 * already exists; InitLoaded then loads the inspection table, adds the purchase key columns and
 * calls RefreshData to fill the controls. Each yes/no answer is a pair of CheckBoxes named with a
 * Y and an N suffix, kept exclusive by SetCheckBox and ChkBox_Click and read only through the Y
 * box. SaveData copies each sample into the single loaded row through AssignData and inserts or
 * updates it, while IsChangeData compares that row against the controls.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

using MjLib;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// AcceptanceCheckNum05.xaml에 대한 상호 작용 논리
    /// </summary>

    public partial class AcceptanceCheckNum05 : UserControl
    {
        public AcceptanceCheckNum05(DataRow _nRow)
        {
            // Returning before InitializeComponent means that in the designer no named control,
            // table object or key is ever set up.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            InitializeComponent();

            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);
            m_dbDet = new AcceptanceInspectionDetTable(GVar.Db);

            m_Row = _nRow;

            // The key is the row's accept_ins_midx when it converts to a positive int, otherwise
            // "-1". RefreshData treats "-1" as meaning no saved inspection.
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";

            // The purchase master key and line number are used by RefreshData's product query, and
            // InitLoaded adds them as columns of the loaded table.
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);


            // InitControls needs the named boxes created by InitializeComponent, and InitLoaded
            // needs the table objects and keys assigned above, so this order matters.
            InitControls();

            InitLoaded();
        }

        /// <summary>
        /// The numeric boxes are named txtBlank{measurement}{sample}: the first digit is the
        /// measurement 1 to 6 and the second is the sample 1 to 3, matching the names built in
        /// RefreshData, AssignData and IsChangeData.
        /// </summary>
        void InitControls()
        {
            this.txtBlank11.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtBlank12.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtBlank13.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtBlank11.TextAlignment = TextAlignment.Center;
            this.txtBlank12.TextAlignment = TextAlignment.Center;
            this.txtBlank13.TextAlignment = TextAlignment.Center;

            this.txtBlank21.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtBlank22.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtBlank23.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtBlank21.TextAlignment = TextAlignment.Center;
            this.txtBlank22.TextAlignment = TextAlignment.Center;
            this.txtBlank23.TextAlignment = TextAlignment.Center;

            this.txtBlank31.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtBlank32.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtBlank33.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtBlank31.TextAlignment = TextAlignment.Center;
            this.txtBlank32.TextAlignment = TextAlignment.Center;
            this.txtBlank33.TextAlignment = TextAlignment.Center;

            this.txtBlank41.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtBlank42.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtBlank43.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtBlank41.TextAlignment = TextAlignment.Center;
            this.txtBlank42.TextAlignment = TextAlignment.Center;
            this.txtBlank43.TextAlignment = TextAlignment.Center;

            this.txtBlank51.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtBlank52.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtBlank53.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtBlank51.TextAlignment = TextAlignment.Center;
            this.txtBlank52.TextAlignment = TextAlignment.Center;
            this.txtBlank53.TextAlignment = TextAlignment.Center;

            this.txtBlank61.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtBlank62.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtBlank63.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtBlank61.TextAlignment = TextAlignment.Center;
            this.txtBlank62.TextAlignment = TextAlignment.Center;
            this.txtBlank63.TextAlignment = TextAlignment.Center;
        }

        void InitLoaded()
        {
            // An empty accept_ins_midx means no inspection exists, so bMstSave tells DbInsert to
            // create the master record. Any other text becomes the key verbatim, replacing the
            // constructor's value.
            if (m_Row["accept_ins_midx"].ToString() == "")
            {
                this.bMstSave = true;
                this.m_saveMode = SaveMode.ADDNEW;
            }
            else
            {
                this.bMstSave = false;
                this.m_saveMode = SaveMode.EDIT;
                this.m_sAcc_Midx = m_Row["accept_ins_midx"].ToString();
            }

            // For a new inspection a blank row is added below, and from then on the code uses
            // Rows[0] for every read and write.
            this.m_dtTable = m_dbMst.LoadDataTable(this.m_sAcc_Midx);

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    {
                        m_dbMst.GetNewRow(m_dtTable);
                        // AcceptChanges marks the blank row as unchanged, so it starts without
                        // pending edits until AssignData writes into it.
                        m_dtTable.Rows[0].AcceptChanges();
                        break;
                    }
                case SaveMode.EDIT:
                    {
                        break;
                    }
            }

            DataColumn newColBuyMidx = new DataColumn("buy_midx", typeof(Int32));
            // The direct (Int32) unboxing requires m_Row's midx and seq to hold Int32 values; any
            // other type throws InvalidCastException. Rows already in the table also receive the
            // default when the column is added.
            newColBuyMidx.DefaultValue = (Int32)this.m_Row["midx"];
            m_dtTable.Columns.Add(newColBuyMidx);

            DataColumn newColBuySeq = new DataColumn("buy_seq", typeof(Int32));
            newColBuySeq.DefaultValue = (Int32)this.m_Row["seq"];
            m_dtTable.Columns.Add(newColBuySeq);

            RefreshData();
        }

        void Border_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        //--------------------------------------------------------------------------------------------------------------//
        // 입력된 자료를 디비에서 읽어온다.
        private void RefreshData()
        {
            string sSql = string.Empty;

            // Integers are appended into the SQL, so the WHERE reads like d.midx=12 AND d.seq=2.
            // The inner joins need matching buy_d and product_m rows. When GetDataRow returns
            // null, the labels keep their previous content.
            sSql = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty ";
            sSql += " FROM buy_m as m ";
            sSql += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            sSql += " INNER JOIN product_m as p ON d.pcode=p.code ";
            sSql += " WHERE d.midx=" + m_iBuy_Midx.ToString();
            sSql += "   AND d.seq=" + m_iBuy_Seq.ToString();
            
            DataRow nRow = GVar.Db.GetDataRow(sSql);

            if (nRow != null)
            {
                this.lblPname.Content = nRow["pname"].ToString();
                this.lblNorm.Content = nRow["norm"].ToString();
                this.lblLotSize.Content = nRow["qty"].ToString();
                // The person in charge shows the logged-in user, not a stored value.
                this.lblCharge.Content = GVar.LoginUser.UserName;
                this.lblcheckdate.Content = nRow["dealdate"].ToString();
                this.lblLot_num.Content = nRow["lot_num"].ToString();
            }

            // With the key still "-1" nothing has been saved, so the blank new row is not copied
            // into the controls.
            if (m_sAcc_Midx == "-1")
            {
                return;
            }


            // 조회
            int iLoop = 1;
            // Row order maps to sample number: the first row fills controls ending in 1, the
            // second those ending in 2, and so on. The (bool) casts require boolean column values,
            // so DBNull throws.
            foreach (DataRow nRow1 in m_dtTable.Rows)
            {
                this.SetCheckBox("chkAppear" + iLoop.ToString(), (bool)nRow1["appearance_check"]);
                this.SetTextBox("txtBlank1" + iLoop.ToString(), nRow1["basesize_blank1"].ToString());
                this.SetTextBox("txtBlank2" + iLoop.ToString(), nRow1["basesize_blank2"].ToString());
                this.SetTextBox("txtBlank3" + iLoop.ToString(), nRow1["basesize_blank3"].ToString());
                this.SetTextBox("txtBlank4" + iLoop.ToString(), nRow1["basesize_blank4"].ToString());
                this.SetTextBox("txtBlank5" + iLoop.ToString(), nRow1["basesize_blank5"].ToString());
                this.SetTextBox("txtBlank6" + iLoop.ToString(), nRow1["basesize_blank6"].ToString());

                // Fields shared by all samples (the judgements, the sop/tensile/elongation checks,
                // the result and the publication data) are taken from the first row only.
                if (iLoop == 1)
                {
                    this.SetCheckBox("chkSop1", (bool)nRow1["sop_check"]);
                    this.SetCheckBox("chkTensile1", (bool)nRow1["tensile_check"]);
                    this.SetCheckBox("chkElongation1", (bool)nRow1["elongation_check"]);

                    this.SetCheckBox("chkAppear", (bool)nRow1["judg_appearance_check"]);
                    this.SetCheckBox("chkBlank", (bool)nRow1["judg_basesize_blank"]);
                    this.SetCheckBox("chkSop", (bool)nRow1["judg_sop_check"]);
                    this.SetCheckBox("chkTensile", (bool)nRow1["judg_tensile_check"]);
                    this.SetCheckBox("chkElongation", (bool)nRow1["judg_elongation_check"]);
                    this.SetCheckBox("chkResult", (bool)nRow1["result"]);

                    this.txtPubDate.Text = nRow1["PubDate"].ToString();
                    this.txtPublisher.Text = nRow1["Publisher"].ToString();
                    this.txtPubNum.Text = nRow1["PubNum"].ToString();
                }

                iLoop++;
            }
        }

        /// <summary>
        /// Both boxes of the pair are always set, so exactly one ends up checked; bChkY true checks
        /// the Y box. Both named boxes must exist, otherwise the cast result is null and setting
        /// IsChecked throws.
        /// </summary>
        private void SetCheckBox(string sCheckBox, bool bChkY)
        {
            CheckBox chkY = (CheckBox)this.FindName(sCheckBox + "Y");
            CheckBox chkN = (CheckBox)this.FindName(sCheckBox + "N");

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
        /// Only the Y box is consulted: an unchecked or indeterminate (null) Y box reads as false,
        /// whatever the N box holds.
        /// </summary>
        private bool GetCheckBoxValue(string sCheckBox)
        {
            CheckBox chkY = (CheckBox)this.FindName(sCheckBox + "Y");

            if (chkY.IsChecked == true)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The stored value is shown in full, decimals included. 1234.5 shows as "1234.5".
        /// </summary>
        private void SetTextBox(string sTextBox, string sValue)
        {
            // The value goes through GMod.ConvertToDouble and then double.ToString(), which
            // formats with the current culture.
            MjWpfControls.MjNumericBox txtTextBox = (MjWpfControls.MjNumericBox)this.FindName(sTextBox);
            txtTextBox.Text = GMod.ConvertToDouble(sValue).ToString();
        }

        private double GetTextBoxValue(string sTextBox)
        {
            MjWpfControls.MjNumericBox txtTextBox = (MjWpfControls.MjNumericBox)this.FindName(sTextBox);
            // This mirrors SetTextBox, parsing the box text with GMod.ConvertToDouble.
            return GMod.ConvertToDouble(txtTextBox.Text);
        }

        //--------------------------------------------------------------------------------------------------------------//
        // 자료를 디비에 저장한다.
        public void SaveData()
        {
            // Samples 1 to m_Cnt are written one after another through the same Rows[0], and
            // AssignData overwrites the per-sample fields and the save mode before each write. A
            // failure stops the loop, so earlier samples stay saved: a failure on sample 2 leaves
            // sample 1 written and shows the failure message.
            for (int iLoop = 0; iLoop < m_Cnt; iLoop++)
            {
                if (AssignData(iLoop + 1) == false)
                {
                    return;
                }

                bool bSave = false;

                switch (m_saveMode)
                {
                    case SaveMode.ADDNEW:
                        {
                            bSave = DbInsert();
                            break;
                        }
                    case SaveMode.EDIT:
                        {
                            bSave = DbUpdate();
                            break;
                        }
                }

                if (bSave == false)
                {
                    MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
            }

            // AssignData chooses the mode again for every sample, so this only adjusts the mode
            // left by the last sample.
            if (m_saveMode == SaveMode.ADDNEW)
            {
                this.m_saveMode = SaveMode.EDIT;
            }

            MessageBox.Show(Properties.Resources.MSG_SAVE_SUCC);
        }

        // 자료 저장 - DB INSERT
        private bool DbInsert()
        {
            // Creator and updater are set on the shared row before both the master and detail
            // inserts.
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            // bMstSave, not m_saveMode, decides the master insert. When an existing inspection
            // lacks a detail row for some sequence, this method runs with bMstSave false and only
            // the detail row is inserted.
            if (bMstSave == true)
            {
                bool bResult = m_dbMst.InsertRow(m_dtTable.Rows[0], true);
                
                if (bResult == false)
                {
                    return false;
                }
            }

            // The flag is cleared even when no insert happened, so samples 2 and 3 never insert a
            // second master record.
            this.bMstSave = false;

            // midx is read from the shared row after the master insert. It becomes the key for the
            // detail lookups of the following samples in AssignData, whereas sample 1 of a first
            // save was looked up with "-1".
            m_sAcc_Midx = m_dtTable.Rows[0]["midx"].ToString();

            // The caller's row now carries the new key, and AcceptChanges leaves that row unmarked
            // as modified.
            m_Row["accept_ins_midx"] = m_sAcc_Midx;

            m_Row.AcceptChanges();

            // The detail insert receives the same DataRow that was used for the master.
            if (m_dbDet.InsertRow(m_dtTable.Rows[0], true) == false)
            {
                return false;
            }

            return true;
        }

        // 자료 저장 - DB UPDATE
        private bool DbUpdate()
        {
            // The master row is updated again for every sample, because SaveData calls this once
            // per sequence.
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            if (m_dbMst.UpdateRow(m_dtTable.Rows[0], true) == false)
            {
                return false;
            }

            this.bMstSave = false;
           
            if (m_dbDet.UpdateRow(m_dtTable.Rows[0], true) == false)
                return false;

            return true;
        }

        // 자료 저장 - 컨트롤의 자료를 데이터 테이블에 이관
        private bool AssignData(int iSeq)
        {
            DataRow nRow = m_dtTable.Rows[0];

            // The mode follows the database: an existing detail row for (m_sAcc_Midx, iSeq) is
            // updated, otherwise one is inserted.
            if (m_dbDet.GetDataRow(this.m_sAcc_Midx, iSeq.ToString()) != null)
            {
                this.m_saveMode = SaveMode.EDIT;
            }
            else
            {
                this.m_saveMode = SaveMode.ADDNEW;
            }

            // The check date becomes the save time. The certificate issue date comes from
            // txtPubDate, or the save time when that text is not a date.
            nRow["checkdate"] = DateTime.Now;
            nRow["acc_code"] = m_Row["accept_code"].ToString();
            J3Main.DbObject.TableBase.ChangedAssign(nRow, "judg_appearance_check", (chkAppearY.IsChecked == true ? 1 : 0));
            // Judgement checks store 1 or 0 from their Y box; an unchecked or indeterminate Y box
            // gives 0.
            nRow["judg_basesize_blank"] = chkBlankY.IsChecked == true ? 1 : 0;
            nRow["judg_sop_check"] = chkSopY.IsChecked == true ? 1 : 0;
            nRow["judg_tensile_check"] = chkTensileY.IsChecked == true ? 1 : 0;
            nRow["judg_elongation_check"] = chkElongationY.IsChecked == true ? 1 : 0;
            nRow["publisher"] = this.txtPublisher.Text;
            DateTime dtPubDate;
            nRow["pubdate"] = DateTime.TryParse(this.txtPubDate.Text, out dtPubDate) ? dtPubDate : DateTime.Now;
            nRow["pubnum"] = this.txtPubNum.Text;
            nRow["result"] = chkResultY.IsChecked == true ? 1 : 0;

            // Per-sample fields come next: seq is iSeq, and the appearance check and six
            // measurements come from controls ending in iSeq. For example, iSeq 2 reads
            // chkAppear2Y and txtBlank12 through txtBlank62.
            nRow["seq"] = iSeq;
            nRow["appearance_check"] = this.GetCheckBoxValue("chkAppear" + iSeq.ToString());
            nRow["basesize_blank1"] = this.GetTextBoxValue("txtBlank1" + iSeq.ToString());
            nRow["basesize_blank2"] = this.GetTextBoxValue("txtBlank2" + iSeq.ToString());
            nRow["basesize_blank3"] = this.GetTextBoxValue("txtBlank3" + iSeq.ToString());
            nRow["basesize_blank4"] = this.GetTextBoxValue("txtBlank4" + iSeq.ToString());
            nRow["basesize_blank5"] = this.GetTextBoxValue("txtBlank5" + iSeq.ToString());
            nRow["basesize_blank6"] = this.GetTextBoxValue("txtBlank6" + iSeq.ToString());

            // These three always come from the sample 1 controls, so every detail row gets the
            // same sop, tensile and elongation values.
            nRow["sop_check"] = this.GetCheckBoxValue("chkSop1");
            nRow["tensile_check"] = this.GetCheckBoxValue("chkTensile1");
            nRow["elongation_check"] = this.GetCheckBoxValue("chkElongation1");

            return true;
        }

        // 자료를 변경했는지 유무
        public bool IsChangeData()
        {
            // Rows map to sample numbers as in RefreshData, and the first row also compares the
            // shared fields. Comparing a bool with the nullable IsChecked counts an indeterminate
            // box as a change. Measurements are compared as doubles, so "1.50" equals 1.5. The
            // method returns true at the first difference and false when every compared field
            // matches.
            int iLoop = 1;
            foreach (DataRow nRow in m_dtTable.Rows)
            {
                if (iLoop == 1)
                {
                    if ((bool)nRow["judg_appearance_check"] != this.chkAppearY.IsChecked)
                        return true;

                    if ((bool)nRow["judg_basesize_blank"] != this.chkBlankY.IsChecked)
                        return true;

                    if ((bool)nRow["judg_sop_check"] != this.chkSopY.IsChecked)
                        return true;

                    if ((bool)nRow["judg_tensile_check"] != this.chkTensileY.IsChecked)
                        return true;

                    if ((bool)nRow["judg_elongation_check"] != this.chkElongationY.IsChecked)
                        return true;

                    if (nRow["publisher"].ToString() != this.txtPublisher.Text)
                        return true;

                    if ((bool)nRow["result"] != this.chkResultY.IsChecked)
                        return true;

                    if ((bool)nRow["sop_check"] != ((CheckBox)this.FindName("chkSop" + iLoop.ToString() + "Y")).IsChecked)
                        return true;

                    if ((bool)nRow["tensile_check"] != ((CheckBox)this.FindName("chkTensile" + iLoop.ToString() + "Y")).IsChecked)
                        return true;

                    if ((bool)nRow["elongation_check"] != ((CheckBox)this.FindName("chkElongation" + iLoop.ToString() + "Y")).IsChecked)
                        return true;
                }

                if ((bool)nRow["appearance_check"] != ((CheckBox)this.FindName("chkAppear" + iLoop.ToString() + "Y")).IsChecked)
                    return true;

                if (GMod.ConvertToDouble(nRow["basesize_blank1"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtBlank1" + iLoop.ToString())).Text))
                    return true;

                if (GMod.ConvertToDouble(nRow["basesize_blank2"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtBlank2" + iLoop.ToString())).Text))
                    return true;

                if (GMod.ConvertToDouble(nRow["basesize_blank3"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtBlank3" + iLoop.ToString())).Text))
                    return true;

                if (GMod.ConvertToDouble(nRow["basesize_blank4"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtBlank4" + iLoop.ToString())).Text))
                    return true;

                if (GMod.ConvertToDouble(nRow["basesize_blank5"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtBlank5" + iLoop.ToString())).Text))
                    return true;

                if (GMod.ConvertToDouble(nRow["basesize_blank6"]) != GMod.ConvertToDouble(((MjWpfControls.MjNumericBox)this.FindName("txtBlank6" + iLoop.ToString())).Text))
                    return true;

                iLoop++;
            }
            return false;
        }


        #region checkbox - method


        private void ChkBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chk = (CheckBox)sender;
            // Dropping the last character gives the pair's base name, e.g. chkSop1Y becomes
            // chkSop1. Clicking a box that is already checked keeps it checked, so the pair
            // behaves like radio buttons. Any name not ending in Y is treated as the N side, and
            // the null checks tolerate a missing partner.
            string sName = chk.Name.Substring(0, chk.Name.Length - 1);

            CheckBox chkY = this.FindName(sName + "Y") as CheckBox;
            CheckBox chkN = this.FindName(sName + "N") as CheckBox;

            if (chk.Name.EndsWith("Y") == true)
            {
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

        #endregion

        #region Member Variable

        // Db
        AcceptanceInspectionMstTable m_dbMst;
        /// <summary>
        /// The master and detail table objects share GVar.Db. Both are handed the same Rows[0] on
        /// insert and update.
        /// </summary>
        AcceptanceInspectionDetTable m_dbDet;
        DataTable m_dtTable; // 로딩한 자료 테이블

        /// <summary>
        /// The caller's purchase row. DbInsert writes the new accept_ins_midx back into it.
        /// </summary>
        DataRow m_Row;
        /// <summary>
        /// The inspection master key as text; "-1" means nothing is saved yet.
        /// </summary>
        string m_sAcc_Midx;
        int m_iBuy_Midx;
        int m_iBuy_Seq;

        /// <summary>
        /// True while the master record still has to be inserted. It is set only for a row with an
        /// empty accept_ins_midx and is cleared after the first successful save step.
        /// </summary>
        bool bMstSave;

        /// <summary>
        /// The insert or update choice for the current sample, reset by AssignData before each
        /// write.
        /// </summary>
        SaveMode m_saveMode;
        /// <summary>
        /// The number of samples, matching the control name suffixes 1 to 3.
        /// </summary>
        const int m_Cnt = 3;

        #endregion
    }
}
