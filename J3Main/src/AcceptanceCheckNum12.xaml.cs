/*
 * A WPF user control that records an acceptance inspection for one purchase line. Each of three
 * samples gets an appearance pass/fail and six numeric measurements, and the inspection also
 * carries shared pass/fail judgments, a publisher and a final result. The constructor takes the
 * purchase row, formats the numeric boxes, loads the inspection table and shows purchase details
 * from a joined query. Each pass/fail input is a pair of Y/N checkboxes that SetCheckBox and
 * ChkBox_Click keep exclusive, and controls are found by name plus a sample number from 1 to 3.
 * The host calls IsChangeData to compare the controls with the loaded rows, and SaveData to write
 * each sample through one reused row.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using J3Main.DbObject;
using MjWpfForms;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// AcceptanceCheckNum12.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AcceptanceCheckNum12 : UserControl
    {
        /// <summary>
        /// The master and detail wrappers are both handed the same row, m_dtTable.Rows[0], on every
        /// insert and update.
        /// </summary>
        private AcceptanceInspectionMstTable m_dbMst;
        private AcceptanceInspectionDetTable m_dbDet;

        /// <summary>
        /// Loaded by the master wrapper with m_sAcc_Midx. RefreshData and IsChangeData match its
        /// rows to sample numbers in order, and on save its first row is reused as a buffer for
        /// every sample.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// The caller's purchase row supplies midx, seq, accept_code and accept_ins_midx. After the
        /// first master insert, its accept_ins_midx is overwritten with the new index.
        /// </summary>
        private DataRow m_Row;

        /// <summary>
        /// "-1" marks an inspection that has not been saved yet, and RefreshData skips the sample
        /// fields while it holds that value.
        /// </summary>
        private string m_sAcc_Midx;
        private int m_iBuy_Midx;
        private int m_iBuy_Seq;

        /// <summary>
        /// True while the master record still needs inserting. DbInsert and DbUpdate clear it, so
        /// the master is inserted at most once during the three-sample loop in SaveData.
        /// </summary>
        private bool bMstSave;

        /// <summary>
        /// AssignData resets this for each sample, depending on whether that sample's detail row
        /// exists. Its value before a save therefore only decides which initial row InitLoaded
        /// prepares.
        /// </summary>
        private SaveMode m_saveMode;

        /// <summary>
        /// Number of samples. Controls are named with the suffixes 1 to m_Cnt, so changing it needs
        /// matching controls.
        /// </summary>
        private const int m_Cnt = 3;

        public AcceptanceCheckNum12(DataRow _nRow)
        {
            // Returning before InitializeComponent keeps the designer from reaching GVar.Db and
            // the passed row.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            InitializeComponent();

            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);
            m_dbDet = new AcceptanceInspectionDetTable(GVar.Db);

            m_Row = _nRow;

            // A value that converts to zero or less becomes the "-1" marker; for example, 57 stays
            // "57" and 0 becomes "-1".
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ?
                m_Row["accept_ins_midx"].ToString() : "-1";
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

            InitControls();
            InitLoaded();
        }

        /// <summary>
        /// 입력 컨트롤 초기화
        /// </summary>
        private void InitControls()
        {
            // Each measurement has one box per sample. All of them use the configured decimal
            // count, which SetTextBox also uses to build its display format.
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

            txtElongation1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtElongation2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtElongation3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtElongation1.TextAlignment = TextAlignment.Center;
            txtElongation2.TextAlignment = TextAlignment.Center;
            txtElongation3.TextAlignment = TextAlignment.Center;
        }

        /// <summary>
        /// 초기 Loaded 
        /// </summary>
        private void InitLoaded()
        {
            // This test looks at the raw text rather than the converted number used in the
            // constructor. An empty value starts a new inspection with the master still to be
            // inserted.
            if (m_Row["accept_ins_midx"].ToString() == "")
            {
                bMstSave = true;
                m_saveMode = SaveMode.ADDNEW;
            }
            else
            {
                bMstSave = false;
                m_saveMode = SaveMode.EDIT;
                m_sAcc_Midx  = m_Row["accept_ins_midx"].ToString();
            }

            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    // Rows[0] must exist after GetNewRow, because this line and every save use it.
                    // AcceptChanges marks the fresh row as unchanged.
                    m_dbMst.GetNewRow(m_dtTable);
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    break;
            }

            // The purchase keys are added as default values of two new columns. The direct int
            // casts require midx and seq in m_Row to be stored as int, unlike the converted values
            // read in the constructor.
            DataColumn dcBuy_Midx = new DataColumn("buy_midx", typeof(int));
            dcBuy_Midx.DefaultValue = (int)m_Row["midx"];
            m_dtTable.Columns.Add(dcBuy_Midx);
           
            DataColumn dcBuy_Seq = new DataColumn("buy_seq", typeof(int));
            dcBuy_Seq.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(dcBuy_Seq);

            RefreshData();
        }

        private void Border_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 자료 표시
        /// </summary>
        private void RefreshData()
        {
            // The purchase header comes from joining buy_m, buy_d and product_m on this line's
            // midx and seq. If no row matches, the labels keep their previous content.
            string qry = string.Empty;
            qry = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty ";
            qry += " FROM buy_m as m ";
            qry += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            qry += " INNER JOIN product_m as p ON d.pcode=p.code ";
            qry += " WHERE d.midx=" + m_iBuy_Midx.ToString();
            qry += "   AND d.seq=" + m_iBuy_Seq.ToString();
            DataRow dr = GVar.Db.GetDataRow(qry);
            if (dr != null)
            {
                lblPname.Content = dr["pname"].ToString();
                lblNorm.Content = dr["norm"].ToString();
                lblLotSize.Content = dr["qty"].ToString();
                // The person in charge is the logged-in user, not a value from the query.
                lblCharge.Content = GVar.LoginUser.UserName;
                lblcheckdate.Content = dr["dealdate"].ToString();
                lblLot_num.Content = dr["lot_num"].ToString();
            }

            // With no saved inspection, the sample and judgment controls keep their defaults.
            if (m_sAcc_Midx == "-1")
              return;

            // Rows are numbered in table order from 1, so row n fills the controls with suffix n.
            // Rows beyond m_Cnt would look up names that have no matching control.
            int icntTmp = 1;
            foreach (DataRow Row in m_dtTable.Rows)
            {
                SetCheckBox("chkAppear" + icntTmp.ToString(), (bool)Row["appearance_check"]);

                SetTextBox("txtThickness" + icntTmp.ToString(), Row["basesize_thickness"].ToString());
                SetTextBox("txtWidth" + icntTmp.ToString(), Row["basesize_width"].ToString());
                SetTextBox("txtLength" + icntTmp.ToString(), Row["basesize_length"].ToString());
                SetTextBox("txtSop" + icntTmp.ToString(), Row["sop_num"].ToString());
                SetTextBox("txtTensile" + icntTmp.ToString(), Row["tensile_num"].ToString());
                SetTextBox("txtElongation" + icntTmp.ToString(), Row["elongation_num"].ToString());
                // The judgment, result and publication fields are shared by all samples, so only
                // the first row supplies them.
                if (icntTmp == 1)
                {
                    SetCheckBox("chkAppear", (bool)Row["judg_appearance_check"]);
                    SetCheckBox("chkThickness", (bool)Row["judg_basesize_thickness"]);
                    SetCheckBox("chkWidth", (bool)Row["judg_basesize_width"]);
                    SetCheckBox("chkLength", (bool)Row["judg_basesize_length"]);
                    SetCheckBox("chkSop", (bool)Row["judg_sop_num"]);
                    SetCheckBox("chkTensile", (bool)Row["judg_tensile_num"]);
                    SetCheckBox("chkElongation", (bool)Row["judg_elongation_num"]);
                    SetCheckBox("chkResult", (bool)Row["result"]);
                    txtPubDate.Text = Row["PubDate"].ToString();
                    txtPublisher.Text = Row["Publisher"].ToString();
                    txtPubNum.Text = Row["PubNum"].ToString();
                }
                icntTmp++;
            }

        }

        private void SetCheckBox(string sCheckBox, bool bChkY)
        {
            // Each pass/fail input is a pair named with a "Y" and an "N" suffix. Both must exist,
            // since the casts and assignments here do not allow a null.
            CheckBox chkY = (CheckBox)FindName(sCheckBox + "Y");
            CheckBox chkN = (CheckBox)FindName(sCheckBox + "N");

            // Setting both boxes explicitly keeps exactly one of the pair checked; for example,
            // false leaves Y unchecked and N checked.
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

        private bool GetCheckBoxValue(string sCheckBox)
        {
            // Only the Y box is read, so an unchecked Y counts as a fail whatever N shows.
            // IsChecked must not be null for .Value to succeed.
            return ((CheckBox)FindName(sCheckBox + "Y")).IsChecked.Value ? true : false; ;
        }


        private void SetTextBox(string sTextBox, string sValue)
        {
            MjNumericBox tb = (MjNumericBox)FindName(sTextBox);
            // The "#,###" format keeps as many fraction digits as the box's DecimalPlaces and shows
            // zero as an empty box. For example, 1234.5 shows as "1,234.5" when DecimalPlaces is 1.
            tb.Text = string.Format("{0:#,###" + (tb.DecimalPlaces > 0 ? "." + new string('#', tb.DecimalPlaces) : "") + "}", GMod.ConvertToDouble(sValue));
        }

        private double GetTextBoxValue(string sTextBox)
        {
            // The text is converted with GMod.ConvertToDouble, the same converter SetTextBox and
            // IsChangeData use.
            MjNumericBox tb = (MjNumericBox)FindName(sTextBox);
            return GMod.ConvertToDouble(tb.Text);
        }

        public void SaveData()
        {
            // Each pass saves sample i+1 through the shared row. A failure stops the loop, so
            // samples stored before it stay stored and no success message is shown.
            for (int i = 0; i < m_Cnt; i++)
            {
                if (!AssignData(i + 1)) return;

                bool bRes = false;
                switch (m_saveMode)
                {
                    case SaveMode.ADDNEW:
                        bRes = DbInsert();
                        break;
                    case SaveMode.EDIT:
                        bRes = DbUpdate();
                        break;
                }

                if (!bRes)
                {
                    MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
            }
            // After a full run every sample has been stored, so the next save starts as an edit;
            // AssignData still checks each sample again.
            if (m_saveMode == SaveMode.ADDNEW) m_saveMode = SaveMode.EDIT;

            MessageBox.Show(Properties.Resources.MSG_SAVE_SUCC);
        }

        private bool DbInsert()
        {
            // Both creator and updater are stamped because this row is inserted as new.
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            // 최초 mst 저장
            if (bMstSave)
            {
                if (!m_dbMst.InsertRow(m_dtTable.Rows[0], true))
                    return false;
            }

            // Clearing the flag means later samples in the same save insert only a detail row. The
            // master index is then read back from the shared row and copied into the caller's row.
            // AcceptChanges keeps that copy from marking the caller's row as modified.
            bMstSave = false;
            m_sAcc_Midx = m_dtTable.Rows[0]["midx"].ToString();
            m_Row["accept_ins_midx"] = m_sAcc_Midx;
            m_Row.AcceptChanges();

            // The detail insert uses the same row, which now carries the sample's seq from
            // AssignData.
            if (!m_dbDet.InsertRow(m_dtTable.Rows[0], true))
                return false;

            return true;
        }

        private bool DbUpdate()
        {
            // Only the updater is stamped, so data_creator keeps its loaded value.
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            // The master is updated once per sample, three times per save, each time with the same
            // shared fields.
            if (!m_dbMst.UpdateRow(m_dtTable.Rows[0], true))
                return false;

            bMstSave = false;

            if (!m_dbDet.UpdateRow(m_dtTable.Rows[0], true))
                return false;

            return true;
        }

        private bool AssignData(int iSeq)
        {
            DataRow Row = m_dtTable.Rows[0];

            // Insert or update is decided per sample by whether a detail row exists for this
            // master index and sequence. A single save can therefore update sample 1 and insert
            // sample 2.
            if (m_dbDet.GetDataRow(m_sAcc_Midx, iSeq.ToString()) != null)
                m_saveMode = SaveMode.EDIT;
            else
                m_saveMode = SaveMode.ADDNEW;

            // checkdate and pubdate take the current time on every call, so the three samples can
            // carry slightly different times.
            Row["checkdate"] = DateTime.Now;
            Row["acc_code"] = m_Row["accept_code"].ToString();

            // The shared judgments are written as 1 or 0 and copied into the row for every sample.
            // The per-sample appearance below is written as a bool.
            Row["judg_appearance_check"] = chkAppearY.IsChecked.Value ? 1 : 0;
            Row["judg_basesize_thickness"] = chkThicknessY.IsChecked.Value ? 1 : 0;
            Row["judg_basesize_width"] = chkWidthY.IsChecked.Value ? 1 : 0;
            Row["judg_basesize_length"] = chkLengthY.IsChecked.Value ? 1 : 0;
            Row["judg_sop_num"] = chkSopY.IsChecked.Value ? 1 : 0;
            Row["judg_tensile_num"] = chkTensileY.IsChecked.Value ? 1 : 0;
            Row["judg_elongation_num"] = chkElongationY.IsChecked.Value ? 1 : 0;

            Row["publisher"] = txtPublisher.Text;
            Row["pubdate"] = DateTime.Now;
            Row["pubnum"] = txtPubNum.Text;
            Row["result"] = chkResultY.IsChecked.Value ? 1 : 0;
            
            // From here on the fields are per sample; for iSeq = 2 they come from chkAppear2Y,
            // txtThickness2 and the other controls with suffix 2.
            Row["seq"] = iSeq;
            Row["appearance_check"] = GetCheckBoxValue("chkAppear" + iSeq.ToString());

            Row["basesize_thickness"] = GetTextBoxValue("txtThickness" + iSeq.ToString());
            Row["basesize_width"] = GetTextBoxValue("txtWidth" + iSeq.ToString());
            Row["basesize_length"] = GetTextBoxValue("txtLength" + iSeq.ToString());

            Row["sop_num"] = GetTextBoxValue("txtSop" + iSeq.ToString());
            Row["tensile_num"] = GetTextBoxValue("txtTensile" + iSeq.ToString());
            Row["elongation_num"] = GetTextBoxValue("txtElongation" + iSeq.ToString());

            return true;
        }

        /// <summary>
        /// 자료 변경 체크
        /// </summary>
        /// <returns></returns>
        public bool IsChangeData()
        {
            // Returns at the first difference found. Rows are matched to control suffixes exactly
            // as in RefreshData.
            int iCnt = 1;
            foreach (DataRow Row in m_dtTable.Rows)
            {
                // Only the first row's shared fields are compared, and among the publication
                // fields only publisher is checked.
                if (iCnt == 1)
                {
                    // The (bool) casts require these columns to hold booleans; a DBNull value
                    // would throw.
                    if ((bool)Row["judg_appearance_check"] != chkAppearY.IsChecked.Value) return true;
                    if ((bool)Row["judg_basesize_thickness"] != chkThicknessY.IsChecked.Value) return true;
                    if ((bool)Row["judg_basesize_width"] != chkWidthY.IsChecked.Value) return true;
                    if ((bool)Row["judg_basesize_length"] != chkLengthY.IsChecked.Value) return true;
                    if ((bool)Row["judg_sop_num"] != chkSopY.IsChecked.Value) return true;
                    if ((bool)Row["judg_tensile_num"] != chkTensileY.IsChecked.Value) return true;
                    if ((bool)Row["judg_elongation_num"] != chkElongationY.IsChecked.Value) return true;
                    if (Row["publisher"].ToString() != txtPublisher.Text) return true;
                    if ((bool)Row["result"] != chkResultY.IsChecked.Value) return true;
                }

                if ((bool)Row["appearance_check"] != ((CheckBox)FindName("chkAppear" + iCnt.ToString() + "Y")).IsChecked.Value) return true;

                if (GMod.ConvertToDouble(Row["basesize_thickness"]) != GMod.ConvertToDouble(((TextBox)FindName("txtThickness" + iCnt.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(Row["basesize_width"]) != GMod.ConvertToDouble(((TextBox)FindName("txtWidth" + iCnt.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(Row["basesize_length"]) != GMod.ConvertToDouble(((TextBox)FindName("txtLength" + iCnt.ToString())).Text)) return true;

                if (GMod.ConvertToDouble(Row["sop_num"]) != GMod.ConvertToDouble(((TextBox)FindName("txtSop" + iCnt.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(Row["tensile_num"]) != GMod.ConvertToDouble(((TextBox)FindName("txtTensile" + iCnt.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(Row["elongation_num"]) != GMod.ConvertToDouble(((TextBox)FindName("txtElongation" + iCnt.ToString())).Text)) return true;

                iCnt++;
            }
            return false;
        }

        /// <summary>
        /// Shared click handler for the Y/N boxes that makes each pair act like a radio group.
        /// Clicking an already checked box leaves it checked, so one side of the pair stays
        /// selected.
        /// </summary>
        private void ChkBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chk = (CheckBox)sender;

            // Dropping the last character of the name gives the pair's base name; for example,
            // chkSop2N yields chkSop2.
            string sCheckBox = chk.Name.Substring(0, chk.Name.Length - 1);
            CheckBox chkY = FindName(sCheckBox + "Y") as CheckBox;
            CheckBox chkN = FindName(sCheckBox + "N") as CheckBox;

            // Any name not ending in "Y" is treated as the N side. The null checks let a box
            // without a partner still be clicked.
            if (chk.Name.EndsWith("Y"))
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
    }
}
