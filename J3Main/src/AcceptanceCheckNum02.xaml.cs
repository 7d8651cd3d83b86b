/*
 * Shows and saves an acceptance inspection for one received purchase line. The constructor takes
 * that line's DataRow, reads its receipt keys and any existing inspection key, and loads the
 * inspection table through AcceptanceInspectionMstTable. RefreshData fills header labels from a
 * buy_m/buy_d/product_m join and, when an inspection exists, copies up to three rows into controls
 * whose names end in 1 to 3, plus shared judgement and certificate fields. SaveData then runs
 * AssignData and either DbInsert or DbUpdate once per sample number, reusing row 0 of m_dtTable as
 * the buffer on every pass. Yes/no answers are pairs of check boxes with Y and N suffixes, which
 * ChkBox_Click keeps opposite.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using MjLib;

using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// AcceptanceCheckNum02.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AcceptanceCheckNum02 : UserControl
    {
        /// <summary>
        /// Both table objects wrap GVar.Db. DbInsert and DbUpdate pass the same DataRow to the
        /// master and the detail object, so both writes read their columns from one row.
        /// </summary>
        private AcceptanceInspectionMstTable m_dbMst = null;
        private AcceptanceInspectionDetTable m_dbDet = null;
    
        /// <summary>
        /// Holds the rows loaded by LoadDataTable for m_sAcc_Midx. RefreshData and IsChangeData
        /// treat the n-th row as sample n, while saving only ever writes row 0.
        /// </summary>
        private DataTable m_dtTable = null;
        /// <summary>
        /// The purchase line passed in. DbInsert writes the new inspection key back into its
        /// accept_ins_midx column.
        /// </summary>
        private DataRow m_Row = null;
        /// <summary>
        /// Inspection master key as text. "-1" marks that no inspection is known, and RefreshData
        /// then skips filling the sample controls.
        /// </summary>
        private String m_sAcc_Midx = null;
        private int m_iBuy_Midx;   //입고 마스터 키
        private int m_iBuy_Seq;    //입고 마스터 행번호

        private bool bMstSave;  // 신규로 마스터를 저장하는지 여부
        /// <summary>
        /// Set first by InitLoaded, then reset by AssignData for each sample, depending on whether
        /// a detail row already exists for that sample.
        /// </summary>
        private SaveMode m_saveMode;
        /// <summary>
        /// Number of samples SaveData writes. It must match the 1 to 3 suffixes of the control
        /// names, because those names are built from the sample number.
        /// </summary>
        private const int m_Cnt = 3; //카운터 변수 3까지 돌림
        /// <summary>
        /// Returns at once in the designer, so no database or GVar access happens at design time.
        /// The row must have accept_ins_midx, midx and seq columns. When GMod.ConvertToInt gives
        /// zero or less for accept_ins_midx, the key becomes "-1".
        /// </summary>
        public AcceptanceCheckNum02(DataRow _nRow)
        {
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            this.InitializeComponent();

            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);
            m_dbDet = new AcceptanceInspectionDetTable(GVar.Db);

            m_Row = _nRow;
            m_sAcc_Midx = (GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0) ? m_Row["accept_ins_midx"].ToString() : "-1";
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

            // InitControls has to run after InitializeComponent because it sets properties on the
            // named numeric boxes. InitLoaded then loads the data and fills those boxes.
            InitControls();
            InitLoaded();
        }

        /// <summary>
        /// Gives all eighteen numeric boxes (six measurements times three samples) the decimal
        /// place count GVar.ConfigDB.OptPriceDecNum and centered text.
        /// </summary>
        private void InitControls()
        {
            // 소수점 자릿수 설정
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


            txtDensity1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDensity2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDensity3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtDensity1.TextAlignment = TextAlignment.Center;
            txtDensity2.TextAlignment = TextAlignment.Center;
            txtDensity3.TextAlignment = TextAlignment.Center;

            txtTemp701.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtTemp702.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtTemp703.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtTemp701.TextAlignment = TextAlignment.Center;
            txtTemp702.TextAlignment = TextAlignment.Center;
            txtTemp703.TextAlignment = TextAlignment.Center;

            txtHotShrink1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtHotShrink2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtHotShrink3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtHotShrink1.TextAlignment = TextAlignment.Center;
            txtHotShrink2.TextAlignment = TextAlignment.Center;
            txtHotShrink3.TextAlignment = TextAlignment.Center;
        }
        /// <summary>
        /// When accept_ins_midx has no text, nothing has been saved for this line yet, so both the
        /// master and the detail must be inserted. Otherwise its stored value becomes m_sAcc_Midx
        /// and the data is edited.
        /// </summary>
        private void InitLoaded()
        {
            // 상세는 없을 수 있다.
            if (m_Row["accept_ins_midx"].ToString() == "")
            {
                bMstSave = true; // 마스터 또한 저장해야 하는 상태
                m_saveMode = SaveMode.ADDNEW;
            }
            else
            {
                bMstSave = false;
                m_saveMode = SaveMode.EDIT;
                m_sAcc_Midx = m_Row["accept_ins_midx"].ToString();
            }

            // DataTable 로드
            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);

            // In add mode, Rows[0] is afterwards the row that saving writes through. AcceptChanges
            // sets its RowState to Unchanged.
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    m_dbMst.GetNewRow(m_dtTable);
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    break;
            }

            // Adds buy_midx and buy_seq as columns whose default value is the receipt key and the
            // line number. The direct Int32 casts unbox, so midx and seq must hold Int32 values or
            // an InvalidCastException is thrown.
            DataColumn buymidx = new DataColumn("buy_midx", typeof(System.Int32));
            buymidx.DefaultValue = (Int32)m_Row["midx"];
            m_dtTable.Columns.Add(buymidx);

            DataColumn seq = new DataColumn("buy_seq", typeof(System.Int32));
            seq.DefaultValue = (Int32)m_Row["seq"];
            m_dtTable.Columns.Add(seq);

            RefreshData();
        }
        private void Border_Unloaded(object sender, RoutedEventArgs e)
        {
        }
        #region 화면 동작
        /// <summary>
        /// The header query concatenates the two integer receipt keys into the SQL. If no line
        /// matches, the labels keep their previous content. lblCharge always shows the logged-in
        /// user, not a stored value.
        /// </summary>
        private void RefreshData()
        {            
            string sSql = string.Empty;
            sSql = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty ";
            sSql += " FROM buy_m as m ";
            sSql += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            sSql += " INNER JOIN product_m as p ON d.pcode=p.code ";
            sSql += " WHERE d.midx=" + m_iBuy_Midx.ToString();
            sSql += "   AND d.seq=" + m_iBuy_Seq.ToString();

            DataRow nRow = GVar.Db.GetDataRow(sSql);
            if (nRow != null)
            {
                lblPname.Content = nRow["pname"].ToString();
                lblNorm.Content = nRow["norm"].ToString();
                lblLotSize.Content = nRow["qty"].ToString();
                lblCharge.Content = GVar.LoginUser.UserName;
                lblcheckdate.Content = nRow["dealdate"].ToString();
                lblLot_num.Content = nRow["lot_num"].ToString();
            }

            if (m_sAcc_Midx == "-1")
            {
                return;
            }

            // Row order decides the sample number: the first row fills the controls ending in 1,
            // the second those ending in 2, and so on.
            int iCNTCHK = 1;
            foreach (DataRow nRow2 in m_dtTable.Rows)
            {
                SetCheckBox("chkAppear" + iCNTCHK.ToString(), (bool)nRow2["appearance_check"]);
                SetTextBox("txtThickness" + iCNTCHK.ToString(), nRow2["basesize_thickness"].ToString());
                SetTextBox("txtWidth" + iCNTCHK.ToString(), nRow2["basesize_width"].ToString());
                SetTextBox("txtLength" + iCNTCHK.ToString(), nRow2["basesize_length"].ToString());
                SetTextBox("txtDensity" + iCNTCHK.ToString(), nRow2["density"].ToString());
                SetTextBox("txtTemp70" + iCNTCHK.ToString(), nRow2["temp_70"].ToString());
                SetTextBox("txtHotShrink" + iCNTCHK.ToString(), nRow2["hotshrink"].ToString());

                // Only the first row supplies the shared judgement, mineral wool, result and
                // certificate fields, because AssignData writes the same shared values on every
                // sample pass.
                if (iCNTCHK == 1)
                {
                    SetCheckBox("chkAppear", (bool)nRow2["judg_appearance_check"]);
                    SetCheckBox("chkThickness", (bool)nRow2["judg_basesize_thickness"]);
                    SetCheckBox("chkWidth", (bool)nRow2["judg_basesize_width"]);
                    SetCheckBox("chkLength", (bool)nRow2["judg_basesize_length"]);
                    SetCheckBox("chkDensity", (bool)nRow2["judg_density"]);
                    SetCheckBox("chkTemp70", (bool)nRow2["judg_temp_70"]);
                    SetCheckBox("chkHotShrink", (bool)nRow2["judg_hotshrink"]);

                    SetCheckBox("chkMineralWool", (bool)nRow2["mineralwool_check"]);
                    SetCheckBox("chkResult", (bool)nRow2["result"]);
                    txtPubDate.Text = nRow2["PubDate"].ToString();
                    txtPublisher.Text = nRow2["Publisher"].ToString();
                    txtPubNum.Text = nRow2["PubNum"].ToString();
                }
                iCNTCHK++;
            }
        }
        
        /// <summary>
        /// Sets the pair sCheckBox+"Y" and sCheckBox+"N" to opposite states. For example,
        /// "chkDensity" with false checks chkDensityN and clears chkDensityY. Both names must
        /// resolve to check boxes.
        /// </summary>
        private void SetCheckBox(string sCheckBox, bool bChkY)
        {
            var chkBoxY = this.FindName(sCheckBox + "Y") as CheckBox;
            var chkBoxN = this.FindName(sCheckBox + "N") as CheckBox;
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
        /// Reads only the Y box, so an unchecked Y counts as false even when N is also unchecked.
        /// </summary>
        private bool GetCheckBoxValue(string sCheckBox)
        {
            var chkBox = this.FindName(sCheckBox + "Y") as CheckBox;
            if (chkBox.IsChecked.Value)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// FindName must return an MjNumericBox. The text is passed through GMod.ConvertToDouble
        /// before it is formatted.
        /// </summary>
        private void SetTextBox(string sTextBox, string sValue)
        {
            var txtBox = this.FindName(sTextBox) as MjWpfControls.MjNumericBox;
            // The format keeps the stored decimals, so 1234.56 shows as "1,234.56".
            txtBox.Text = string.Format("{0:#,##0.##########}",GMod.ConvertToDouble(sValue));
        }

        /// <summary>
        /// Counterpart of SetTextBox. It converts the box text with GMod.ConvertToDouble so that
        /// AssignData stores a number in the row.
        /// </summary>
        private double GetTextBoxValue(string sTextBox)
        {
            var txtBox = this.FindName(sTextBox) as MjWpfControls.MjNumericBox;
            return GMod.ConvertToDouble(txtBox.Text);
        }
        #endregion
        #region 저장하기
        /// <summary>
        /// Saves samples 1 to m_Cnt in order. Each pass refills row 0 through AssignData, then
        /// inserts or updates. A failure shows a message and stops the loop, and earlier samples
        /// stay written. For example, a new inspection inserts master and detail for sample 1;
        /// samples 2 and 3 then find no detail row and insert only a detail, because bMstSave is
        /// already false.
        /// </summary>
        public void SaveData()
        {
            for (int iCnt = 0 ; iCnt<m_Cnt ;iCnt++)
            {
                if (!AssignData(iCnt+1))
			    {
                    return;
			    }
    
               	bool bResult= false;
                switch(m_saveMode)
                {
                case SaveMode.ADDNEW :
                    bResult = DbInsert(); break;
                case SaveMode.EDIT :
                    bResult = DbUpdate(); break;
                }

                if (!bResult)
                {
                    MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
            }
		    // The mode left after the loop is the one AssignData chose for the last sample. After
		    // a successful save, an add mode becomes edit.
		    if (m_saveMode == SaveMode.ADDNEW)
            {
                m_saveMode = SaveMode.EDIT;
            }
            MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC);
    	}
        /// <summary>
        /// Stamps the current user as creator and updater. The master row is inserted only while
        /// bMstSave is true, which is the first insert of a new inspection.
        /// </summary>
        private bool DbInsert()
        {
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            if (bMstSave && !m_dbMst.InsertRow(m_dtTable.Rows[0], true))
            {
                return false;
            }
            bMstSave = false;
            // The midx read from row 0 after the master step becomes the key for AssignData's
            // detail lookups on later samples. It is also copied into the caller's row, and
            // AcceptChanges commits that change there.
            m_sAcc_Midx = m_dtTable.Rows[0]["midx"].ToString();

            m_Row["accept_ins_midx"] = m_sAcc_Midx;
            m_Row.AcceptChanges();

            // The detail insert reads the seq and measurement columns that AssignData just wrote
            // into the same row.
            if (!m_dbDet.InsertRow(m_dtTable.Rows[0], true))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Updates the master first and then the detail, both from row 0. The master is rewritten
        /// on every sample pass with the current user as updater. If the detail update fails, the
        /// master is already written.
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
        /// Returns true on every path. A detail row found for the key and sample means update,
        /// otherwise insert, and this choice overrides the mode set by InitLoaded. The judgement
        /// flags and the result are stored as 1 or 0, while mineral wool and per-sample appearance
        /// are stored as booleans. checkdate is reset to the current time on every pass.
        /// </summary>
        private bool AssignData(int iSeq)
        {
            DataRow nRow_Mst = m_dtTable.Rows[0];


            if (m_dbDet.GetDataRow(m_sAcc_Midx, iSeq.ToString())!=null)
            {
                m_saveMode = SaveMode.EDIT;
            }
            else
            {
                m_saveMode = SaveMode.ADDNEW;
            }
            nRow_Mst["checkdate"] = System.DateTime.Now;
            nRow_Mst["acc_code"] = m_Row["accept_code"].ToString();

            nRow_Mst["judg_appearance_check"] = (chkAppearY.IsChecked.Value) ? 1 : 0;
            nRow_Mst["judg_basesize_thickness"] = (chkThicknessY.IsChecked.Value) ? 1 : 0;
            nRow_Mst["judg_basesize_width"] = (chkWidthY.IsChecked.Value) ? 1 : 0;
            nRow_Mst["judg_basesize_length"] = (chkLengthY.IsChecked.Value) ? 1 : 0;
            nRow_Mst["judg_density"] = (chkDensityY.IsChecked.Value) ? 1 : 0;
            nRow_Mst["judg_temp_70"] = (chkTemp70Y.IsChecked.Value) ? 1 : 0;
            nRow_Mst["judg_hotshrink"] = (chkHotShrinkY.IsChecked.Value) ? 1 : 0;

            nRow_Mst["mineralwool_check"] = GetCheckBoxValue("chkMineralWool");
            nRow_Mst["publisher"] = txtPublisher.Text;
            // The certificate date comes from txtPubDate, or the current time when that text is not a date.
            DateTime dtPub;
            nRow_Mst["pubdate"] = DateTime.TryParse(txtPubDate.Text, out dtPub) ? dtPub : DateTime.Now;
            nRow_Mst["pubnum"] = txtPubNum.Text;

            nRow_Mst["result"] = (chkResultY.IsChecked.Value) ? 1 : 0;

            // From here on, the values belong to one sample and come from controls with suffix
            // iSeq. For example, iSeq 2 reads chkAppear2Y and txtDensity2.
            nRow_Mst["seq"] = iSeq;
            nRow_Mst["appearance_check"] = GetCheckBoxValue("chkAppear" + iSeq.ToString());
            nRow_Mst["basesize_thickness"] = GetTextBoxValue("txtThickness" + iSeq.ToString());
            nRow_Mst["basesize_width"] = GetTextBoxValue("txtWidth" + iSeq.ToString());
            nRow_Mst["basesize_length"] = GetTextBoxValue("txtLength" + iSeq.ToString());
            nRow_Mst["density"] = GetTextBoxValue("txtDensity" + iSeq.ToString());
            nRow_Mst["temp_70"] = GetTextBoxValue("txtTemp70" + iSeq.ToString());
            nRow_Mst["hotshrink"] = GetTextBoxValue("txtHotShrink" + iSeq.ToString());

            return true;
        }


        /// <summary>
        /// Compares the loaded rows with the controls and returns true at the first difference. It
        /// returns false when every value matches or the table has no rows. Only row 1 is also
        /// checked against the shared judgement and certificate fields.
        /// </summary>
        public bool IsChangeData()
        {
            int iCNTCHK = 1;
            foreach (DataRow nRow2 in m_dtTable.Rows)
            {
                if (iCNTCHK == 1)
                {
                    if ((bool)nRow2["judg_appearance_check"] != chkAppearY.IsChecked.Value){ return true; }
                    if ((bool)nRow2["judg_basesize_thickness"] != chkThicknessY.IsChecked.Value) { return true; }
                    if ((bool)nRow2["judg_basesize_width"] != chkWidthY.IsChecked.Value) { return true; }
                    if ((bool)nRow2["judg_basesize_length"] != chkLengthY.IsChecked.Value) { return true; }
                    if ((bool)nRow2["judg_density"] != chkDensityY.IsChecked.Value) { return true; }
                    if ((bool)nRow2["judg_temp_70"] != chkTemp70Y.IsChecked.Value) { return true; }
                    if ((bool)nRow2["judg_hotshrink"] != chkHotShrinkY.IsChecked.Value) { return true; }
                    if ((bool)nRow2["mineralwool_check"] != chkMineralWoolY.IsChecked.Value) { return true; }
                    if (nRow2["publisher"].ToString() != txtPublisher.Text) { return true; }
                    if (nRow2["pubnum"].ToString() != txtPubNum.Text) { return true; }
                    if ((bool)nRow2["result"] != chkResultY.IsChecked.Value) { return true; }
                }

                if ((bool)nRow2["appearance_check"] != (this.FindName("chkAppear" + iCNTCHK.ToString() + "Y") as CheckBox).IsChecked.Value) { return true; }
                // Measurements are compared as doubles after GMod.ConvertToDouble on both sides,
                // so a formatted box text matches when it converts to the same number.
                if (GMod.ConvertToDouble(nRow2["basesize_thickness"]) != GMod.ConvertToDouble((this.FindName("txtThickness" + iCNTCHK.ToString()) as TextBox).Text)) { return true; }
                if (GMod.ConvertToDouble(nRow2["basesize_width"]) != GMod.ConvertToDouble((this.FindName("txtWidth" + iCNTCHK.ToString()) as TextBox).Text)) { return true; }
                if (GMod.ConvertToDouble(nRow2["basesize_length"]) != GMod.ConvertToDouble((this.FindName("txtLength" + iCNTCHK.ToString()) as TextBox).Text)) { return true; }
                if (GMod.ConvertToDouble(nRow2["density"]) != GMod.ConvertToDouble((this.FindName("txtDensity" + iCNTCHK.ToString()) as TextBox).Text)) { return true; }
                if (GMod.ConvertToDouble(nRow2["temp_70"]) != GMod.ConvertToDouble((this.FindName("txtTemp70" + iCNTCHK.ToString()) as TextBox).Text)) { return true; }
                if (GMod.ConvertToDouble(nRow2["hotshrink"]) != GMod.ConvertToDouble((this.FindName("txtHotShrink" + iCNTCHK.ToString()) as TextBox).Text)) { return true; }
                iCNTCHK++;
            }
            return false;
        }
        #endregion
        #region 체크박스
        /// <summary>
        /// Drops the last character of the clicked box's name to get the pair's base name. The
        /// clicked side becomes checked and its partner cleared, so clicking an already checked box
        /// leaves it checked. For example, "chkResultN" gives base "chkResult": chkResultY is
        /// cleared and chkResultN checked. A missing partner is skipped by the null checks.
        /// </summary>
        private void ChkBox_Click(object sender, RoutedEventArgs e)
        {
            var chkBoxClick = sender as CheckBox;
            string sChkName = chkBoxClick.Name.Substring(0, chkBoxClick.Name.Length - 1);

            var chkBoxY = this.FindName(sChkName + "Y") as CheckBox;
            var chkBoxN = this.FindName(sChkName + "N") as CheckBox;

            if (chkBoxClick.Name.EndsWith("Y"))
            {
                if ((chkBoxY != null)){ chkBoxY.IsChecked = true; }
                if ((chkBoxN != null)){ chkBoxN.IsChecked = false; }
            }
            else
            {
                if ((chkBoxY != null)) { chkBoxY.IsChecked = false; }
                if ((chkBoxN != null)) { chkBoxN.IsChecked = true; }
            }
        }
        #endregion 
    }
    
}
