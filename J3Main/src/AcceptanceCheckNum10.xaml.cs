/*
 * A WPF user control that shows one purchase line's product details and edits an
 * acceptance-inspection record for it. The record holds three columns of appearance checks and six
 * measurements each, yes/no judgements and certificate fields. The constructor reads the purchase
 * keys and any existing inspection index from the row it is given, formats the numeric boxes,
 * loads the master table (adding a blank row when there is no record yet) and fills the screen
 * through RefreshData. SaveData passes each of the three columns through AssignData into the
 * single first row of m_dtTable, then inserts or updates both master and detail from that row.
 * Check boxes come in pairs named with a Y and an N suffix and act as one yes/no choice.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using MjWpfControls;

namespace J3Main
{
    public partial class AcceptanceCheckNum10 : System.Windows.Controls.UserControl
    {
        //--------------------------------------------------------------------
        #region 전역 변수
        DbObject.AcceptanceInspectionMstTable m_dbMst;
        /// <summary>
        /// Both table objects are handed the same DataRow, m_dtTable.Rows[0], in DbInsert and
        /// DbUpdate.
        /// </summary>
        DbObject.AcceptanceInspectionDetTable m_dbDet;

        /// <summary>
        /// The master table loaded for m_sAcc_Midx. Its first row is the only row the save path
        /// writes, and it is reused for every column.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// The caller's row. It supplies midx, seq, accept_code and accept_ins_midx, and DbInsert
        /// writes the new inspection index back into it.
        /// </summary>
        DataRow m_Row;

        /// <summary>
        /// "-1" marks that no inspection record exists yet. RefreshData stops before filling the
        /// inspection controls when it sees this value.
        /// </summary>
        string m_sAcc_Midx;
        private int m_iBuy_Midx;
        private int m_iBuy_Seq;

        /// <summary>
        /// True until the master row has been inserted once, so the three DbInsert calls of one
        /// SaveData add the master only on the first pass.
        /// </summary>
        bool bMstSave;
        /// <summary>
        /// Reset by AssignData for every column, so after a SaveData loop it reflects the last
        /// column saved.
        /// </summary>
        SaveMode m_saveMode;

        /// <summary>
        /// Number of columns saved, matching the third digit of the txtBlank names (txtBlank11 to
        /// txtBlank13, and so on).
        /// </summary>
        const int m_Cnt = 3;
        #endregion

        //--------------------------------------------------------------------
        #region 윈도우 이벤트
        //--------------------------------------------------------------------
        // 생성자
        public AcceptanceCheckNum10(DataRow _nRow)
        {
            // In the designer the control stays empty, because the database and the passed row are
            // not available there.
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            this.InitializeComponent();          

            m_dbMst = new DbObject.AcceptanceInspectionMstTable(GVar.Db);
            m_dbDet = new DbObject.AcceptanceInspectionDetTable(GVar.Db);
            m_Row = _nRow;
            // Any value that does not convert to a positive number gives "-1". InitLoaded may
            // still replace this when the column text is not empty.
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1" ;
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

            // InitControls must run before RefreshData, because SetTextBox builds its format from
            // each box's DecimalPlaces.
            InitControls();
            InitLoaded();

        }

        private void InitControls()
        {
            // The 18 boxes form a 6 by 3 grid: the first digit is the measurement (1 to 6), the
            // second the column (1 to 3). All use the price decimal setting.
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

            txtBlank41.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtBlank42.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtBlank43.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtBlank41.TextAlignment = TextAlignment.Center;
            txtBlank42.TextAlignment = TextAlignment.Center;
            txtBlank43.TextAlignment = TextAlignment.Center;

            txtBlank51.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtBlank52.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtBlank53.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtBlank51.TextAlignment = TextAlignment.Center;
            txtBlank52.TextAlignment = TextAlignment.Center;
            txtBlank53.TextAlignment = TextAlignment.Center;

            txtBlank61.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtBlank62.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtBlank63.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtBlank61.TextAlignment = TextAlignment.Center;
            txtBlank62.TextAlignment = TextAlignment.Center;
            txtBlank63.TextAlignment = TextAlignment.Center;
        }

        //--------------------------------------------------------------------
        // 폼로드
        private void InitLoaded()
        {
            // An empty accept_ins_midx means a new record. In that case bMstSave is set so the
            // first insert also creates the master row.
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

            // In ADDNEW mode the load normally finds nothing, and the blank row is added below.
            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    m_dbMst.GetNewRow(m_dtTable);
                    // Accepting the new row marks it Unchanged, so the blank row is not seen as a
                    // pending edit before values are assigned.
                    m_dtTable.Rows[0].AcceptChanges();                  
                    break;

                case SaveMode.EDIT:
                    break;
            }

            // The purchase keys become columns of m_dtTable with their value as default, so the
            // row passed to InsertRow/UpdateRow carries them. The casts require m_Row["midx"] and
            // m_Row["seq"] to hold boxed ints.
            DataColumn col = new DataColumn("buy_midx", typeof(int));
            col.DefaultValue = (int)m_Row["midx"];
            m_dtTable.Columns.Add(col);

            DataColumn col2 = new DataColumn("buy_seq", typeof(int));
            col2.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(col2);

            RefreshData();
        }

        //--------------------------------------------------------------------
        // 언로드
        private void Border_Unloaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region Binding Obj
        /// <summary>
        /// RefreshData()
        /// DB -> DataBinding
        /// </summary>
        private void RefreshData()
        {
            string sQry = string.Empty;
            // Reads the product name, norm, deal date, lot number and quantity of the one purchase
            // detail line selected by midx and seq.
            sQry ="  SELECT p.name AS pname, p.norm, m.dealdate, d.lot_num, d.qty " ;
            sQry +="   FROM buy_m AS m " ;
            sQry +="  INNER JOIN buy_d AS d     ON m.midx=d.midx ";
            sQry +="  INNER JOIN product_m AS p ON d.pcode=p.code ";
            sQry +="  WHERE d.midx=" + m_iBuy_Midx.ToString();
            sQry +="    AND d.seq=" + m_iBuy_Seq.ToString();
            DataRow dRow = GVar.Db.GetDataRow(sQry);
            // When the purchase line is not found the labels keep their previous content, but the
            // inspection values below are still filled.
            if (dRow != null)
            {
                lblPname.Content = dRow["pname"].ToString();
                lblNorm.Content = dRow["norm"].ToString();
                lblLotSize.Content = dRow["qty"].ToString();
                // The person in charge label always shows the logged-in user, not a stored value.
                lblCharge.Content = GVar.LoginUser.UserName;
                lblcheckdate.Content = dRow["dealdate"].ToString();
                lblLot_num.Content = dRow["lot_num"].ToString();
            }

            if (m_sAcc_Midx == "-1") return;

            int cnt = 1;
            // The nth row fills column n. For example, the second row sets chkAppear2Y/N and
            // txtBlank12 through txtBlank62. The boolean casts require those columns to hold bool
            // values.
            foreach (DataRow nRow in m_dtTable.Rows)
            {
                SetCheckBox("chkAppear" + cnt.ToString(), (bool)nRow["appearance_check"]);
                SetTextBox("txtBlank1" + cnt.ToString(), nRow["basesize_blank1"].ToString());
                SetTextBox("txtBlank2" + cnt.ToString(), nRow["basesize_blank2"].ToString());
                SetTextBox("txtBlank3" + cnt.ToString(), nRow["basesize_blank3"].ToString());
                SetTextBox("txtBlank4" + cnt.ToString(), nRow["basesize_blank4"].ToString());
                SetTextBox("txtBlank5" + cnt.ToString(), nRow["basesize_blank5"].ToString());
                SetTextBox("txtBlank6" + cnt.ToString(), nRow["basesize_blank6"].ToString());

                // Judgements and certificate fields exist once per record, so they are taken only
                // from the first row.
                if (cnt == 1)
                {
                    SetCheckBox("chkTensile" + cnt.ToString(), (bool)nRow["judg_tensile_check"]);
                    SetCheckBox("chkElongation" + cnt.ToString(), (bool)nRow["judg_elongation_check"]);

                    SetCheckBox("chkAppear", (bool)nRow["judg_appearance_check"]);
                    SetCheckBox("chkBlank", (bool)nRow["judg_basesize_blank"]);
                    SetCheckBox("chkTensile", (bool)nRow["judg_tensile_check"]);
                    SetCheckBox("chkElongation", (bool)nRow["judg_elongation_check"]);
                    SetCheckBox("chkResult", (bool)nRow["result"]);

                    txtPubDate.Text = nRow["PubDate"].ToString();
                    txtPublisher.Text = nRow["Publisher"].ToString();
                    txtPubNum.Text = nRow["PubNum"].ToString();
                }
                cnt++;
            }
        }

        /// <summary>
        /// Sets the Y box to the value and the N box to its opposite, so exactly one of the pair is
        /// checked.
        /// </summary>
        private void SetCheckBox(string sCheckBox, bool bChkY)
        {
            CheckBox chkBoxY = (CheckBox)FindName(sCheckBox + "Y");
            CheckBox chkBoxN = (CheckBox)FindName(sCheckBox + "N");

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
        /// The N box is not read: the answer is yes only when the Y box is checked.
        /// </summary>
        private bool GetCheckBoxValue(string sCheckBox)
        {
            if (((CheckBox)FindName(sCheckBox + "Y")).IsChecked.Value) return true;
            else return false;
        }

        /// <summary>
        /// The "#,###" format keeps as many fraction digits as the box's DecimalPlaces and shows
        /// zero as an empty box. For example, 0 shows as "".
        /// </summary>
        private void SetTextBox(string sTextBox, string sValue)
        {
            MjNumericBox box = (MjNumericBox)FindName(sTextBox);
            // The format string is built from DecimalPlaces. For example, with 2 places it is
            // "{0:#,###.##}", so 1234.5 shows as "1,234.5" and 1234 as "1,234".
            box.Text = string.Format("{0:#,###" + (box.DecimalPlaces > 0 ? "." + new string('#', box.DecimalPlaces) : "") + "}", GMod.ConvertToDouble(sValue));
        }

        private double GetTextBoxValue(string sTextBox)
        {
            return GMod.ConvertToDouble(((MjNumericBox)FindName(sTextBox)).Text);
        }
        #endregion

        #region DB 관련
        //--------------------------------------------------------------------
        /// <summary>
        /// 입력, 수정시 Data 입력, 수정
        /// </summary>
        public void SaveData()
        {
            // The columns are saved in order 1, 2, 3. If one fails, the message is shown and the
            // loop stops, while the earlier columns stay saved.
            for (int i = 0; i < m_Cnt; i++)
            {
                if (!AssignData(i + 1)) return;

                bool bRet = false;

                switch (m_saveMode)
                {
                    case SaveMode.ADDNEW:
                        bRet = DbInsert();
                        break;
                    case SaveMode.EDIT:
                        bRet = DbUpdate();
                        break;
                }

                if (!bRet)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
            }

            // After a successful save, later saves use EDIT. AssignData re-decides the mode per
            // column anyway.
            if (m_saveMode == SaveMode.ADDNEW)
            {
                m_saveMode = SaveMode.EDIT;
            }

            System.Windows.MessageBox.Show(Properties.Resources.MSG_SAVE_SUCC);
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// 데이터 신규 입력폼이면 Insert
        /// </summary>
        private bool DbInsert()
        {
            // The creator and updater are both stamped, because the same row goes to the master
            // insert and the detail insert.
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            // Short-circuit: once bMstSave is false, InsertRow on the master is not called and
            // only the detail row is inserted.
            if (bMstSave && !m_dbMst.InsertRow(m_dtTable.Rows[0], true)) return false;
            bMstSave = false;

            // Reads the midx held by the master row after the insert. The caller's row gets this
            // index too, so reopening the form loads the record in EDIT mode.
            m_sAcc_Midx = m_dtTable.Rows[0]["midx"].ToString();
            m_Row["accept_ins_midx"] = m_sAcc_Midx;
            // Accepting changes keeps the written index from leaving the caller's row marked as
            // modified.
            m_Row.AcceptChanges();

            if (!m_dbDet.InsertRow(m_dtTable.Rows[0], true)) return false;

            return true;
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// 데이터 수정폼이면 Update
        /// </summary>
        private bool DbUpdate()
        {
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            // The master is updated again for every column, each time with the same header values.
            if (!m_dbMst.UpdateRow(m_dtTable.Rows[0], true)) return false;
            bMstSave = false;

            if (!m_dbDet.UpdateRow(m_dtTable.Rows[0], true)) return false;

            return true;
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// Seq별로 DataRow 구성
        /// </summary>
        private bool AssignData(int iSeq)
        {
            DataRow nRow = m_dtTable.Rows[0];

            // The mode is chosen by whether a detail row exists for this index and column. For
            // example, if columns 1 and 2 were saved but 3 was not, columns 1 and 2 update and
            // column 3 inserts.
            if (m_dbDet.GetDataRow(m_sAcc_Midx, iSeq.ToString()) != null)
            {
                m_saveMode = SaveMode.EDIT;
            }
            else
            {
                m_saveMode = SaveMode.ADDNEW;
            }

            // The check date is stamped with the current time on every save. The certificate date
            // is taken from the typed txtPubDate text, or the current time if it is not a date.
            nRow["checkdate"] = DateTime.Now;
            nRow["acc_code"] = m_Row["accept_code"].ToString();

            // The judgement columns get 1 or 0 from the Y boxes. The header fields are rewritten
            // with the same values on each of the three passes.
            nRow["judg_appearance_check"] = chkAppearY.IsChecked.Value ? 1 : 0;
            nRow["judg_basesize_blank"] = chkBlankY.IsChecked.Value ? 1 : 0;
            nRow["judg_tensile_check"] = chkTensile1Y.IsChecked.Value ? 1 : 0;
            nRow["judg_elongation_check"] = chkElongation1Y.IsChecked.Value ? 1 : 0;
            nRow["publisher"] = txtPublisher.Text;
            DateTime dtPub;
            nRow["pubdate"] = DateTime.TryParse(txtPubDate.Text, out dtPub) ? dtPub : DateTime.Now;
            nRow["pubnum"] = txtPubNum.Text;
            nRow["result"] = chkResultY.IsChecked.Value ? 1 : 0;

            // From here on the values belong to column iSeq: its appearance pair and its six
            // measurement boxes.
            nRow["seq"] = iSeq;
            nRow["appearance_check"] = GetCheckBoxValue("chkAppear" + iSeq.ToString());
            nRow["basesize_blank1"] = GetTextBoxValue("txtBlank1" + iSeq.ToString());
            nRow["basesize_blank2"] = GetTextBoxValue("txtBlank2" + iSeq.ToString());
            nRow["basesize_blank3"] = GetTextBoxValue("txtBlank3" + iSeq.ToString());
            nRow["basesize_blank4"] = GetTextBoxValue("txtBlank4" + iSeq.ToString());
            nRow["basesize_blank5"] = GetTextBoxValue("txtBlank5" + iSeq.ToString());
            nRow["basesize_blank6"] = GetTextBoxValue("txtBlank6" + iSeq.ToString());
            // Only the column-1 tensile and elongation boxes are read, so every column gets the
            // same tensile_check and elongation_check as the judg_ fields.
            nRow["tensile_check"] = chkTensile1Y.IsChecked.Value ? 1 : 0;
            nRow["elongation_check"] = chkElongation1Y.IsChecked.Value ? 1 : 0;

            return true;
        }

        /// <summary>
        /// Compares the loaded rows with the screen and returns true at the first difference found.
        /// </summary>
        public bool IsChangeData()
        {
            int cnt = 1;
            foreach (DataRow nRow in m_dtTable.Rows)
            {
                // The record-level fields are compared only against the first row. Among the
                // certificate fields only publisher is checked, so a change to the certificate
                // date or number alone returns false.
                if (cnt == 1)
                {
                    if ((bool)nRow["judg_appearance_check"] != chkAppearY.IsChecked.Value) return true;
                    if ((bool)nRow["judg_basesize_blank"] != chkBlankY.IsChecked.Value) return true;
                    if ((bool)nRow["judg_tensile_check"] != chkTensile1Y.IsChecked.Value) return true;
                    if ((bool)nRow["judg_elongation_check"] != chkElongation1Y.IsChecked.Value) return true;
                    if (nRow["publisher"].ToString() != txtPublisher.Text) return true;
                    if ((bool)nRow["result"] != chkResultY.IsChecked.Value) return true;

                    if ((bool)nRow["tensile_check"] != ((CheckBox)FindName("chkTensile" + cnt.ToString() + "Y")).IsChecked.Value) return true;
                    if ((bool)nRow["elongation_check"] != ((CheckBox)FindName("chkElongation" + cnt.ToString() + "Y")).IsChecked.Value) return true;
                }

                if ((bool)nRow["appearance_check"] != ((CheckBox)FindName("chkAppear" + cnt.ToString() + "Y")).IsChecked.Value) return true;
                // Both sides go through GMod.ConvertToDouble, so a formatted box text is compared
                // as a number with the stored value.
                if (GMod.ConvertToDouble(nRow["basesize_blank1"]) != GMod.ConvertToDouble(((MjNumericBox)FindName("txtBlank1" + cnt.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(nRow["basesize_blank2"]) != GMod.ConvertToDouble(((MjNumericBox)FindName("txtBlank2" + cnt.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(nRow["basesize_blank3"]) != GMod.ConvertToDouble(((MjNumericBox)FindName("txtBlank3" + cnt.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(nRow["basesize_blank4"]) != GMod.ConvertToDouble(((MjNumericBox)FindName("txtBlank4" + cnt.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(nRow["basesize_blank5"]) != GMod.ConvertToDouble(((MjNumericBox)FindName("txtBlank5" + cnt.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(nRow["basesize_blank6"]) != GMod.ConvertToDouble(((MjNumericBox)FindName("txtBlank6" + cnt.ToString())).Text)) return true;

                cnt++;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Makes each Y/N pair behave like one choice. For example, clicking "chkAppear2N" strips
        /// the last letter to get "chkAppear2", then unchecks chkAppear2Y and checks chkAppear2N.
        /// </summary>
        private void ChkBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox curChkBox = (CheckBox)sender;

            string sNewName = curChkBox.Name.Substring(0, curChkBox.Name.Length - 1);
            CheckBox chkBoxY = FindName(sNewName + "Y") as CheckBox;
            CheckBox chkBoxN = FindName(sNewName + "N") as CheckBox;

            // The clicked side is set to checked again, so clicking an already checked box cannot
            // leave both boxes of the pair empty.
            if (curChkBox.Name.EndsWith("Y"))
            {
                // The lookup uses "as" with null checks, so a name whose counterpart does not
                // exist changes only the box that is found.
                if (chkBoxY != null) chkBoxY.IsChecked = true;
                if (chkBoxN != null) chkBoxN.IsChecked = false;
            }
            else
            {
                if (chkBoxY != null) chkBoxY.IsChecked = false;
                if (chkBoxN != null) chkBoxN.IsChecked = true;
            }
            return;

        }

    }
}
