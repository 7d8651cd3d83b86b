/*
 * Drives a WPF form that records an acceptance inspection for one purchase line. The form holds
 * three numbered samples of measurement fields and a set of overall pass/fail judgments. The
 * constructor takes the caller's purchase row and works out whether an inspection master already
 * exists. It then loads the inspection into m_dtTable, and RefreshData fills the labels and
 * controls from it. Yes/No check box pairs and numeric boxes are found by building their names
 * from a field prefix and a sample number, so the XAML control names must follow that pattern.
 * SaveData writes row 0 of m_dtTable once per sample, changing its seq and sample columns on each
 * pass, while IsChangeData reports whether the screen differs from the loaded row.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Data;
using J3Main.DbObject;
using J3Main.Properties;
using MjLib;
using MjWpfControls;

namespace J3Main
{
    public partial class AcceptanceCheckNum13 : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Master and detail table helpers; both are handed the same row 0 of m_dtTable when
        /// saving.
        /// </summary>
        AcceptanceInspectionMstTable m_dbMst;
        AcceptanceInspectionDetTable m_dbDet;

        /// <summary>
        /// Holds the inspection loaded by m_sAcc_Midx; only Rows[0] is written on save, and it
        /// serves as both the master and the detail record.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// The caller's purchase row; DbInsert writes the new inspection midx back into its
        /// accept_ins_midx column.
        /// </summary>
        DataRow m_Row;

        /// <summary>
        /// Inspection master key as a string; "-1" means no inspection saved yet, which RefreshData
        /// uses to skip filling the sample controls.
        /// </summary>
        string  m_sAcc_Midx;
        int     m_iBuy_Midx;
        int     m_iBuy_Seq;

        /// <summary>
        /// True while the master record still needs inserting; DbInsert and DbUpdate clear it so
        /// later samples only write detail rows.
        /// </summary>
        bool bMstSave;
        SaveMode m_saveMode;

        /// <summary>
        /// Number of samples saved per inspection; the numbered controls run from 1 to this count.
        /// </summary>
        const int m_Cnt = 3;

        public AcceptanceCheckNum13(DataRow _nRow)
        {
            // In the designer the constructor returns before InitializeComponent, so nothing is
            // loaded and no fields are set.
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            InitializeComponent();

            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);
            m_dbDet = new AcceptanceInspectionDetTable(GVar.Db);

            m_Row = _nRow;

            // A missing or non-positive accept_ins_midx becomes "-1"; for example 0 gives "-1",
            // while 57 gives "57".
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq  = GMod.ConvertToInt(m_Row["seq"]);

            // InitControls must run after InitializeComponent because it sets the named controls;
            // InitLoaded then loads the data and fills them.
            InitControls();
            InitLoaded();
        }

        /// <summary>
        /// Gives each of the 27 numeric boxes (nine field groups times three samples) the
        /// configured decimal count and centered text.
        /// </summary>
        void InitControls()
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

            txtBlank11.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtBlank12.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtBlank13.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtBlank11.TextAlignment = TextAlignment.Center;
            txtBlank12.TextAlignment = TextAlignment.Center;
            txtBlank13.TextAlignment = TextAlignment.Center;

            txtBlank21.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtBlank22.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtBlank23.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtBlank21.TextAlignment = TextAlignment.Center;
            txtBlank22.TextAlignment = TextAlignment.Center;
            txtBlank23.TextAlignment = TextAlignment.Center;

            txtBlank31.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtBlank32.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtBlank33.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtBlank31.TextAlignment = TextAlignment.Center;
            txtBlank32.TextAlignment = TextAlignment.Center;
            txtBlank33.TextAlignment = TextAlignment.Center;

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

            txtElongation1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtElongation2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtElongation3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtElongation1.TextAlignment = TextAlignment.Center;
            txtElongation2.TextAlignment = TextAlignment.Center;
            txtElongation3.TextAlignment = TextAlignment.Center;
        }

        void InitLoaded()
        {
            // DBNull.Value.ToString() is an empty string, so a purchase row with no inspection key
            // takes the ADDNEW branch and will insert the master on first save.
            if (m_Row["accept_ins_midx"].ToString() == "")
            {
                bMstSave    = true;
                m_saveMode  = SaveMode.ADDNEW;
            }
            else
            {
                bMstSave    = false;
                m_saveMode  = SaveMode.EDIT;
                m_sAcc_Midx = m_Row["accept_ins_midx"].ToString();
            }

            // Loaded with the key chosen above; in ADDNEW mode that is the "-1" set by the
            // constructor.
            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    // A new row is created through GetNewRow and then accepted, so it starts out
                    // with the Unchanged row state.
                    m_dbMst.GetNewRow(m_dtTable);
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    break;
            }

            // The buy_midx and buy_seq columns are added to the loaded table with the purchase
            // row's midx and seq as defaults, so row 0 carries them when it is handed to the
            // insert and update calls. The (int) casts need those values stored as Int32.
            DataColumn dc1          = new DataColumn("buy_midx", typeof(int));
            dc1.DefaultValue        = (int)m_Row["midx"];
            m_dtTable.Columns.Add(dc1);

            DataColumn dc2          = new DataColumn("buy_seq", typeof(int));
            dc2.DefaultValue        = (int)m_Row["seq"];
            m_dtTable.Columns.Add(dc2);

            RefreshData();
        }

        private void Border_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Fills the header labels from a join of purchase master, purchase detail and product for
        /// m_iBuy_Midx and m_iBuy_Seq. When an inspection exists, it then copies each loaded row
        /// into the controls of sample 1, 2, 3 in row order.
        /// </summary>
        void RefreshData()
        {
            string sql = string.Empty;

            sql =      " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty ";
            sql = sql + " FROM buy_m as m ";
            sql = sql + " INNER JOIN buy_d as d ON m.midx=d.midx ";
            sql = sql + " INNER JOIN product_m as p ON d.pcode=p.code ";
            // Both values are ints, so concatenating them puts only digits into the SQL text.
            sql = sql + " WHERE d.midx=" + m_iBuy_Midx.ToString();
            sql = sql + "   AND d.seq=" + m_iBuy_Seq.ToString();

            DataRow row = GVar.Db.GetDataRow(sql);

            // If no purchase line matches, the labels keep their XAML contents.
            if (row != null)
            {
                lblPname.Content        = row["pname"].ToString();
                lblNorm.Content         = row["norm"].ToString();
                lblLotSize.Content      = row["qty"].ToString();
                // The person in charge is the logged-in user, not a value from the query.
                lblCharge.Content       = GVar.LoginUser.UserName;
                lblcheckdate.Content    = row["dealdate"].ToString() ;
                lblLot_num.Content      = row["lot_num"].ToString();
            }

            // No saved inspection, so the sample controls keep their defaults.
            if (m_sAcc_Midx == "-1")
                return;

            int iSeq = 1;
            foreach (DataRow row2 in m_dtTable.Rows)
            {
                // Names are built from prefix plus sample number: for the second row "txtBlank1" +
                // "2" gives "txtBlank12", and "chkAppear" + "2" gives the pair
                // chkAppear2Y/chkAppear2N. Columns read with (bool) must hold bool values.
                SetCheckBox("chkAppear" + iSeq.ToString(), (bool)row2["appearance_check"]);            
                SetTextBox("txtThickness" + iSeq.ToString(), row2["basesize_thickness"].ToString());            
                SetTextBox("txtWidth" + iSeq.ToString(), row2["basesize_width"].ToString());            
                SetTextBox("txtLength" + iSeq.ToString(), row2["basesize_length"].ToString());            
                SetTextBox("txtBlank1" + iSeq.ToString(), row2["basesize_blank1"].ToString());            
                SetTextBox("txtBlank2" + iSeq.ToString(), row2["basesize_blank2"].ToString());            
                SetTextBox("txtBlank3" + iSeq.ToString(), row2["basesize_blank3"].ToString());            
                SetTextBox("txtSop" + iSeq.ToString(), row2["sop_num"].ToString());            
                SetTextBox("txtTensile" + iSeq.ToString(), row2["tensile_num"].ToString());            
                SetTextBox("txtElongation" + iSeq.ToString(), row2["elongation_num"].ToString());      

                // 좌측이 전체 판정이라 체크해줌
                if (iSeq == 1)     
                {
                    // The unnumbered names such as chkAppear address the overall pair rather than
                    // a sample, and they and the certificate fields are filled from the first row
                    // only.
                    SetCheckBox("chkAppear", (bool)row2["judg_appearance_check"]);     
                    SetCheckBox("chkThickness", (bool)row2["judg_basesize_thickness"]); 
                    SetCheckBox("chkSop", (bool)row2["judg_sop_num"]);                 
                    SetCheckBox("chkTensile", (bool)row2["judg_tensile_num"]);         
                    SetCheckBox("chkElongation", (bool)row2["judg_elongation_num"]);
                    SetCheckBox("chkResult", (bool)row2["result"]);

                    txtPubDate.Text     = row2["PubDate"].ToString();
                    txtPublisher.Text   = row2["Publisher"].ToString();
                    txtPubNum.Text      = row2["PubNum"].ToString();
                }

                iSeq++;
            }
        }

        /// <summary>
        /// Treats a Y/N pair as one yes/no value: the Y box gets bChkY and the N box its opposite.
        /// For example, SetCheckBox("chkSop", false) checks chkSopN and clears chkSopY. Both boxes
        /// must exist under those names.
        /// </summary>
        void SetCheckBox(string sCheckBox, bool bChkY)
        {
            CheckBox chkY   = this.FindName(sCheckBox + "Y") as CheckBox;
            CheckBox chkN   = this.FindName(sCheckBox + "N") as CheckBox;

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

        /// <summary>
        /// Reads only the Y box; the N box is ignored, so an unchecked Y counts as false whatever N
        /// shows.
        /// </summary>
        bool GetCheckBoxValue(string sCheckBox)
        {
            CheckBox chkY = this.FindName(sCheckBox + "Y") as CheckBox;
            if (chkY.IsChecked.Value)
                return true;

            return false;

        }

        /// <summary>
        /// Looks the box up by name, parses the stored value with GMod.ConvertToDouble and
        /// reformats it for display.
        /// </summary>
        void SetTextBox(string sTextBox, string sValue)
        {
            MjNumericBox txtBox = this.FindName(sTextBox) as MjNumericBox;
            // The format keeps the stored decimals, so 1234.56 displays as "1,234.56".
            txtBox.Text =  string.Format("{0:#,##0.##########}", GMod.ConvertToDouble(sValue));
        }

        /// <summary>
        /// Counterpart of SetTextBox used by AssignData: parses the displayed text back to a double
        /// with GMod.ConvertToDouble, the same conversion IsChangeData applies.
        /// </summary>
        double GetTextBoxValue(string sTextBox)
        {
            MjNumericBox txtBox = this.FindName(sTextBox) as MjNumericBox;
            return GMod.ConvertToDouble(txtBox.Text);
        }

        /// <summary>
        /// Saves samples 1 to m_Cnt in turn. For each sample, AssignData refills row 0 and picks
        /// insert or update by whether that detail seq exists, then DbInsert or DbUpdate writes it.
        /// A failure shows the failure message and stops, leaving the earlier samples already
        /// written; only a full pass shows the success message.
        /// </summary>
        public void SaveData()
        {
            for (int iSeq = 0; iSeq < m_Cnt; iSeq++)
            {
                if (!AssignData(iSeq + 1))
                    return;

                bool bResult = false;

                // The mode used here was just set by AssignData for this sample, not the mode
                // chosen at load.
                switch (m_saveMode)
                {
                    case SaveMode.ADDNEW:
                        bResult = DbInsert();
                        break;
                    case SaveMode.EDIT:
                        bResult = DbUpdate();
                        break;
                }

                if (!bResult)
                {
                    MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
            }
            // After the loop the mode already reflects the last sample; this only turns ADDNEW
            // into EDIT for the next save.
            if (m_saveMode == SaveMode.ADDNEW)
                m_saveMode = SaveMode.EDIT;

            MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC);
        }

        /// <summary>
        /// Insert path for one sample. For a new inspection, sample 1 inserts the master (bMstSave
        /// is true), takes its midx from row 0 and inserts detail seq 1. Samples 2 and 3 skip the
        /// master and insert their detail rows under that midx.
        /// </summary>
        bool DbInsert()
        {
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            //검사의뢰마스터 Insert
            if (bMstSave)
                if (!m_dbMst.InsertRow(m_dtTable.Rows[0], true))
                    return false;
            
            // Cleared even when the master insert was skipped, so the master is inserted at most
            // once per form.
            bMstSave        = false;

            // The midx is read from row 0 after the master insert and pushed back into the
            // caller's row, so AssignData's lookup for the next sample uses it. AcceptChanges then
            // marks m_Row as unchanged.
            m_sAcc_Midx     = m_dtTable.Rows[0]["midx"].ToString();
            m_Row["accept_ins_midx"] = m_sAcc_Midx;
            m_Row.AcceptChanges();

            //검사의뢰상세 Insert
            if (!m_dbDet.InsertRow(m_dtTable.Rows[0], true))
                return false;

            return true;
        }

        /// <summary>
        /// Update path: stamps the updater, rewrites the master from row 0, then rewrites the
        /// detail for the seq set by AssignData. The master is therefore updated once per sample.
        /// </summary>
        bool DbUpdate()
        {
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            //검사의뢰마스터 Update
            if (!m_dbMst.UpdateRow(m_dtTable.Rows[0], true))
                return false;

            bMstSave        = false;

            //검사의뢰상세 Update
            if (!m_dbDet.UpdateRow(m_dtTable.Rows[0], true))
                return false;

            return true;
        }

        /// <summary>
        /// Copies the screen into row 0 for sample iSeq. It first checks whether detail
        /// (m_sAcc_Midx, iSeq) exists to choose EDIT or ADDNEW; before the first insert the key is
        /// "-1". It then sets the shared fields (check date, accept code, overall judgments as 1 or
        /// 0, certificate data, result) and the sample fields from the controls numbered iSeq.
        /// </summary>
        bool AssignData(int iSeq)
        {
            DataRow row = m_dtTable.Rows[0];

            if (m_dbDet.GetDataRow(m_sAcc_Midx, iSeq.ToString()) != null)
                m_saveMode = SaveMode.EDIT;
            else
                m_saveMode = SaveMode.ADDNEW;

            // The check date is the save time, refreshed on each sample pass.
            row["checkdate"]                    = DateTime.Now;
            row["acc_code"]                     = m_Row["accept_code"].ToString();

            row["judg_appearance_check"]        = chkAppearY.IsChecked.Value == true ? 1 : 0;
            row["judg_basesize_thickness"]      = chkThicknessY.IsChecked.Value == true ? 1 : 0;
            row["judg_sop_num"]                 = chkSopY.IsChecked.Value == true ? 1 : 0;
            row["judg_tensile_num"]             = chkTensileY.IsChecked.Value == true ? 1 : 0;
            row["judg_elongation_num"]          = chkElongationY.IsChecked.Value == true ? 1 : 0;
            row["publisher"]                    = txtPublisher.Text;
            // The issue date comes from txtPubDate, or the save time when that text is not a date.
            DateTime dtPub;
            row["pubdate"]                      = DateTime.TryParse(txtPubDate.Text, out dtPub) ? dtPub : DateTime.Now;
            row["pubnum"]                       = txtPubNum.Text;            
            row["result"]                       = chkResultY.IsChecked.Value == true ? 1 : 0;

            // seq selects which detail record this pass writes; for example, iSeq 3 reads
            // chkAppear3Y, txtThickness3, and txtBlank13, txtBlank23 and txtBlank33.
            row["seq"]                          = iSeq;
            row["appearance_check"]             = GetCheckBoxValue("chkAppear" + iSeq.ToString());
            row["basesize_thickness"]           = GetTextBoxValue("txtThickness" + iSeq.ToString());
            row["basesize_width"]               = GetTextBoxValue("txtWidth" + iSeq.ToString());
            row["basesize_length"]              = GetTextBoxValue("txtLength" + iSeq.ToString());
            row["basesize_blank1"]              = GetTextBoxValue("txtBlank1" + iSeq.ToString()); 
            row["basesize_blank2"]              = GetTextBoxValue("txtBlank2" + iSeq.ToString());
            row["basesize_blank3"]              = GetTextBoxValue("txtBlank3" + iSeq.ToString()); 
            row["sop_num"]                      = GetTextBoxValue("txtSop" + iSeq.ToString()); 
            row["tensile_num"]                  = GetTextBoxValue("txtTensile" + iSeq.ToString());    
            row["elongation_num"]               = GetTextBoxValue("txtElongation" + iSeq.ToString());
            return true;
        }

        /// <summary>
        /// Returns true at the first field whose on-screen value differs from the loaded row, and
        /// false if all match. Check boxes compare only the Y box against the stored bool, numbers
        /// go through GMod.ConvertToDouble on both sides, and txtPubDate is not compared.
        /// </summary>
        public bool IsChangeData()
        {
            int iSeq = 1;
            foreach (DataRow row2 in m_dtTable.Rows)
            {
                if (iSeq == 1)
                {
                    // The overall judgments and certificate text are checked against the first row
                    // only.
                    if ((bool)row2["judg_appearance_check"] != chkAppearY.IsChecked.Value)       return true;
                    if ((bool)row2["judg_basesize_thickness"] != chkThicknessY.IsChecked.Value)  return true;
                    if ((bool)row2["judg_sop_num"] != chkSopY.IsChecked.Value)                   return true;
                    if ((bool)row2["judg_tensile_num"] != chkTensileY.IsChecked.Value)           return true;
                    if ((bool)row2["judg_elongation_num"] != chkElongationY.IsChecked.Value)     return true;
                    if (row2["publisher"].ToString() != txtPublisher.Text)                       return true;
                    if (row2["pubnum"].ToString() != txtPubNum.Text)                             return true;
                    if ((bool)row2["result"] != chkResultY.IsChecked.Value)                      return true;
                }

                // The sample controls use the same name pattern as RefreshData; iSeq 1 reads
                // chkAppear1Y, txtThickness1 and txtBlank11 to txtBlank31.
                if ((bool)row2["appearance_check"]          != ((CheckBox)this.FindName("chkAppear" + iSeq.ToString() + "Y")).IsChecked.Value) return true;
                if (GMod.ConvertToDouble(row2["basesize_thickness"]) != GMod.ConvertToDouble(((MjNumericBox)this.FindName("txtThickness" + iSeq.ToString())).Text))      return true;
                if (GMod.ConvertToDouble(row2["basesize_width"])     != GMod.ConvertToDouble(((MjNumericBox)this.FindName("txtWidth" + iSeq.ToString())).Text))          return true;
                if (GMod.ConvertToDouble(row2["basesize_length"])    != GMod.ConvertToDouble(((MjNumericBox)this.FindName("txtLength" + iSeq.ToString())).Text))         return true;
                if (GMod.ConvertToDouble(row2["sop_num"])            != GMod.ConvertToDouble(((MjNumericBox)this.FindName("txtSop" + iSeq.ToString())).Text))             return true;
                if (GMod.ConvertToDouble(row2["tensile_num"])        != GMod.ConvertToDouble(((MjNumericBox)this.FindName("txtTensile" + iSeq.ToString())).Text))         return true;
                if (GMod.ConvertToDouble(row2["elongation_num"])     != GMod.ConvertToDouble(((MjNumericBox)this.FindName("txtElongation" + iSeq.ToString())).Text))      return true;
                if (GMod.ConvertToDouble(row2["basesize_blank1"])    != GMod.ConvertToDouble(((MjNumericBox)this.FindName("txtBlank1" + iSeq.ToString())).Text))          return true;
                if (GMod.ConvertToDouble(row2["basesize_blank2"])    != GMod.ConvertToDouble(((MjNumericBox)this.FindName("txtBlank2" + iSeq.ToString())).Text))          return true;
                if (GMod.ConvertToDouble(row2["basesize_blank3"])    != GMod.ConvertToDouble(((MjNumericBox)this.FindName("txtBlank3" + iSeq.ToString())).Text))          return true;

                // Only the first row of m_dtTable is ever written on save, so in practice this
                // loop compares that one row against the sample-1 controls. The blank (기타) fields
                // and the certificate number are compared as well.
                iSeq++;
            }

            // No difference was found; this is also the result when m_dtTable has no rows.
            return false;
        }

        /// <summary>
        /// Shared click handler that makes each Y/N pair act like radio buttons. It drops the last
        /// character of the name to get the base, so clicking chkSopN finds chkSopY and chkSopN,
        /// clears Y and checks N. A click that unchecks an already checked box is undone here, so
        /// one box of the pair stays checked. A missing partner is skipped by the null checks.
        /// </summary>
        private void ChkBox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CheckBox chkBox = (CheckBox)sender;

            string sName        = chkBox.Name.Substring(0, chkBox.Name.Length - 1);
            CheckBox chkY       = this.FindName(sName + "Y") as CheckBox;
            CheckBox chkN       = this.FindName(sName + "N") as CheckBox;

            if (chkBox.Name.EndsWith("Y"))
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
