/*
 * Shows and saves an acceptance inspection for one purchase detail row: three sets of appearance,
 * width and height readings, plus shared judgement and issue fields. The constructor reads the
 * inspection master key and the purchase keys from the row, sets the numeric boxes' decimal
 * places, loads the master table and fills the form through RefreshData. Each yes/no result is a
 * pair of Y and N check boxes found by name. ChkBox_Click keeps each pair exclusive, and the value
 * is read back from the Y box. SaveData writes the three readings one after another through the
 * single row in m_dtTable, inserting the master only once and writing its key back into the passed
 * row.
 */
using DevExpress.Xpf.Core;
using J3Main.DbObject;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// AcceptanceCheckNum11.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AcceptanceCheckNum11 : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Accessors for the inspection master and detail tables. Both are given the same DataRow
        /// when saving.
        /// </summary>
        private AcceptanceInspectionMstTable m_dbMst = null;
        private AcceptanceInspectionDetTable m_dbDet = null;
        /// <summary>
        /// Holds the inspection master row that AssignData fills and the insert and update calls
        /// write. Code indexes Rows[0] throughout.
        /// </summary>
        private DataTable m_dtTable = null;
        /// <summary>
        /// The purchase detail row passed in. After the first master insert it receives the new
        /// inspection key in accept_ins_midx.
        /// </summary>
        private DataRow m_Row = null;

        /// <summary>
        /// Inspection master key as text. It stays "-1" while no inspection exists, which makes
        /// RefreshData skip the stored values.
        /// </summary>
        private string m_sAcc_Midx;
        private int m_iBuy_Midx = 0;
        private int m_iBuy_Seq = 0;

        private bool bMstSave = false; // true 면 새로 입력 하는 경우

        /// <summary>
        /// Set per reading by AssignData, depending on whether a detail row for that sequence
        /// already exists.
        /// </summary>
        private SaveMode m_saveMode = SaveMode.ADDNEW;
        /// <summary>
        /// Number of reading sets on the form. Controls are named with suffixes 1 to m_Cnt, such as
        /// txtWidth1 to txtWidth3.
        /// </summary>
        private const int m_Cnt = 3;

        public AcceptanceCheckNum11(DataRow _nRow)
        {

            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            InitializeComponent();
            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);
            m_dbDet = new AcceptanceInspectionDetTable(GVar.Db);

            //구매아이디, 마스터키, 데티일순번으로 
            //내역을 검색한다.
            m_Row = _nRow;
            // Only a positive key is kept. A zero or unconvertible value becomes "-1", meaning no
            // inspection yet.
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

            // InitControls must run first, because SetTextBox in RefreshData builds its format
            // from the DecimalPlaces set there.
            InitControls();
            InitLoaded();
        }

        private void InitControls()
        {
            //소숫점 자리수 및 텍스트 위치 조정
            txtWidth1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtWidth2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtWidth3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtWidth1.TextAlignment = TextAlignment.Center;
            txtWidth2.TextAlignment = TextAlignment.Center;
            txtWidth3.TextAlignment = TextAlignment.Center;
            txtHeight1.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtHeight2.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtHeight3.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            txtHeight1.TextAlignment = TextAlignment.Center;
            txtHeight2.TextAlignment = TextAlignment.Center;
            txtHeight3.TextAlignment = TextAlignment.Center;
        }

        private void InitLoaded()
        {
            //수입검사 테이블을 가져온다.(접수 마스터키
            //접수가 없으면 새로 입력 모드, 있으면 수정모드로 시작합.
            if ( m_Row["accept_ins_midx"].ToString() == "")
            {
                bMstSave = true; 
                m_saveMode = SaveMode.ADDNEW;
            }
            else
            {
                bMstSave = false;
                m_saveMode = SaveMode.EDIT;
                m_sAcc_Midx = m_Row["accept_ins_midx"].ToString(); //마스터키
            }

            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    // A blank row is created for a new inspection. AcceptChanges marks it
                    // Unchanged rather than Added, and the rest of the code expects it at index 0.
                    m_dbMst.GetNewRow(m_dtTable);
                    m_dtTable.Rows[0].AcceptChanges();
                    break;

                case SaveMode.EDIT:
                    break;
            }

            // The direct (int) casts need midx and seq to hold boxed Int32 values, unlike the
            // ConvertToInt calls in the constructor. The purchase keys become column defaults on
            // the row that is later saved.
            DataColumn columnBMidx = new DataColumn(
                                     "buy_midx", typeof(System.Int32));
            columnBMidx.DefaultValue = (int)m_Row["midx"];
            m_dtTable.Columns.Add(columnBMidx);

            DataColumn columnBSeq = new DataColumn(
                                     "buy_seq", typeof(System.Int32));
            columnBSeq.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(columnBSeq);

            RefreshData();
        }

        private void Border_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        private void RefreshData()
        {
            string sSql = string.Empty;

            // The header labels come from the purchase master, the purchase detail and the
            // product, matched on the purchase key and sequence.
            sSql = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty ";
            sSql += " FROM buy_m as m ";
            sSql += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            sSql += " INNER JOIN product_m as p ON d.pcode=p.code ";
            sSql += " WHERE d.midx=" + m_iBuy_Midx.ToString();
            sSql += "   AND d.seq=" + m_iBuy_Seq.ToString();

            DataRow dRow = GVar.Db.GetDataRow(sSql);

            if (dRow != null)
            {
                lblPname.Content = dRow["pname"].ToString();
                lblNorm.Content = dRow["norm"].ToString();
                lblLotSize.Content = dRow["qty"].ToString();
                // The person in charge shown is the logged-in user, not a stored value.
                lblCharge.Content = GVar.LoginUser.UserName;
                lblcheckdate.Content = dRow["dealdate"].ToString();
                lblLot_num.Content = dRow["lot_num"].ToString();
            }

            if (m_sAcc_Midx == "-1") return;

            int i = 1;
            // Row i fills the controls with suffix i. A row count above m_Cnt would find no
            // controls, and SetCheckBox would then fail on a null box. The bool casts need
            // non-null values in those columns.
            foreach (DataRow dtRow in m_dtTable.Rows)
            {
                SetCheckBox("chkAppear" + i.ToString(), (bool)dtRow["appearance_check"]);
                SetTextBox("txtWidth" + i.ToString(), dtRow["basesize_width"].ToString());
                SetTextBox("txtHeight" + i.ToString(), dtRow["basesize_height"].ToString());

                // The judgement and issue fields are shared across readings, so only the first row
                // supplies them.
                if (i == 1)
                {
                    SetCheckBox("chkAppear", (bool)dtRow["judg_appearance_check"]);
                    SetCheckBox("chkWidth", (bool)dtRow["judg_basesize_width"]);
                    SetCheckBox("chkHeight", (bool)dtRow["judg_basesize_height"]);
                    SetCheckBox("chkResult", (bool)dtRow["result"]);
                    txtPubDate.Text = dtRow["PubDate"].ToString();
                    txtPublisher.Text = dtRow["Publisher"].ToString();
                    txtPubNum.Text = dtRow["PubNum"].ToString();
                }
                i++;
            }
        }

        /// <summary>
        /// Checks the Y box and clears the N box when bChkY is true, otherwise the reverse. Both
        /// named boxes must exist.
        /// </summary>
        private void SetCheckBox(string sCheckBox, bool bChkY)
        {
            CheckBox chkY = (CheckBox)FindName(sCheckBox + "Y");
            CheckBox chkN = (CheckBox)FindName(sCheckBox + "N");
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
        /// Only the Y box decides the value. IsChecked.Value throws if the box is in the
        /// indeterminate (null) state.
        /// </summary>
        private bool GetCheckBoxValue(string sCheckBox)
        {
            CheckBox chkY = (CheckBox)FindName(sCheckBox + "Y");
            if (chkY.IsChecked.Value) return true;
            return false;
        }

        private void SetTextBox(string sTextBox, string sValue)
        {
            MjNumericBox txt = (MjNumericBox)FindName(sTextBox);
            // The "#,###" format keeps as many fraction digits as the box's DecimalPlaces and shows
            // zero as an empty box. For example, 1234.5 shows as "1,234.5" when DecimalPlaces is 1.
            txt.Text = string.Format("{0:#,###" + (txt.DecimalPlaces > 0 ? "." + new string('#', txt.DecimalPlaces) : "") + "}", GMod.ConvertToDouble(sValue));
        }

        private double GetTextBoxValue(string sTextBox)
        {
            MjNumericBox txt = (MjNumericBox)FindName(sTextBox);
            return GMod.ConvertToDouble(txt.Text);
        }

        /// <summary>
        /// 검사등록 
        /// </summary>
        public void SaveData()
        {
            // Traced for a new inspection: seq 1 finds no detail row, so DbInsert inserts the
            // master and detail 1. Seq 2 and seq 3 then find no detail under the new key, so they
            // insert only their detail rows.
            for (int seq = 0; seq < m_Cnt; seq++)
            {
                if (!AssignData(seq + 1)) return;

                bool bResult = false;

                switch (m_saveMode)
                {
                    case SaveMode.ADDNEW:
                        bResult = DbInsert();
                        break;
                    case SaveMode.EDIT:
                        bResult = DbUpdate();
                        break;
                }

                // A failure stops the loop, but readings already written for earlier sequences
                // stay saved.
                if (!bResult)
                {
                    MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
            }
            // Here m_saveMode reflects the last sequence checked by AssignData.
            if (m_saveMode == SaveMode.ADDNEW)
            {
                m_saveMode = SaveMode.EDIT;
            }
            MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC);
        }

        private bool DbInsert()
        {
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            //접수 내역을 먼저 저장해야하는지 체크한다.

            //입고의 midx 가 없으면 입력후 
            //생성된 midx를 리턴한다.
            if (bMstSave)
            {
                if (!m_dbMst.InsertRow(m_dtTable.Rows[0], true)) return false;
            }

            bMstSave = false;
            // The master key is read from the row's midx column after the insert and reused for
            // the following detail lookups.
            m_sAcc_Midx = m_dtTable.Rows[0]["midx"].ToString();

            m_Row["accept_ins_midx"] = m_sAcc_Midx; // 마스터키를 buydet에 저장해준다. //

            // AcceptChanges keeps the new key from leaving the caller's row in the Modified state.
            m_Row.AcceptChanges();

            if (!m_dbDet.InsertRow(m_dtTable.Rows[0], true))
            {
                return false;
            }

            return true;
        }

        private bool DbUpdate()
        {
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            // The master row is updated again for each sequence, with the same shared values every
            // time.
            if (!m_dbMst.UpdateRow(m_dtTable.Rows[0], true)) return false;

            bMstSave = false;

            if (!m_dbDet.UpdateRow(m_dtTable.Rows[0], true))
            {
                return false;
            }

            return true;
        }

        private bool AssignData(int iSeq)
        {
            DataRow dtRow = m_dtTable.Rows[0]; // 무조건 하나임 //

            // Add or edit is chosen per sequence from whether a detail row exists under the
            // current master key.
            if (m_dbDet.GetDataRow(m_sAcc_Midx, iSeq.ToString()) != null)
            {
                m_saveMode = SaveMode.EDIT;
            }
            else
            {
                m_saveMode = SaveMode.ADDNEW;
            }

            dtRow["checkdate"] = DateTime.Now;
            dtRow["acc_code"] = m_Row["accept_code"].ToString();

            // The Y box of each judgement pair gives 1 or 0.
            dtRow["judg_appearance_check"] = chkAppearY.IsChecked.Value ? 1 : 0;
            dtRow["judg_basesize_width"] = chkWidthY.IsChecked.Value ? 1 : 0;
            dtRow["judg_basesize_height"] = chkHeightY.IsChecked.Value ? 1 : 0;
            dtRow["publisher"] = txtPublisher.Text;
            // The issue date comes from txtPubDate, or now when that text is not a date.
            DateTime dtPub;
            dtRow["pubdate"] = DateTime.TryParse(txtPubDate.Text, out dtPub) ? dtPub : DateTime.Now;
            dtRow["pubnum"] = txtPubNum.Text;
            dtRow["result"] = chkResultY.IsChecked.Value ? 1 : 0;

            // One row is reused for every sequence. Only seq and the three reading columns below
            // differ between passes.
            dtRow["seq"] = iSeq;


            dtRow["appearance_check"] = GetCheckBoxValue("chkAppear" + iSeq.ToString());
            dtRow["basesize_width"] = GetTextBoxValue("txtWidth" + iSeq.ToString());
            dtRow["basesize_height"] = GetTextBoxValue("txtHeight" + iSeq.ToString());

            return true;
        }

        public bool IsChangeData()
        {
            System.Int32 nCnt = 1;
            // Returns true at the first control that differs from its row value. Shared fields are
            // compared only on the first row.
            foreach (DataRow dtRow in m_dtTable.Rows)
            {
                if (nCnt == 1)
                {
                    if ((bool)dtRow["judg_appearance_check"] != chkAppearY.IsChecked.Value) return true;
                    if ((bool)dtRow["judg_basesize_width"] != chkWidthY.IsChecked.Value) return true;
                    if ((bool)dtRow["judg_basesize_height"] != chkHeightY.IsChecked.Value) return true;
                    if (dtRow["publisher"].ToString() != txtPublisher.Text) return true;
                    if ((bool)dtRow["result"] != chkResultY.IsChecked.Value) return true;
                }

                if ((bool)dtRow["appearance_check"] != ((CheckBox)FindName("chkAppear" + nCnt.ToString() + "Y")).IsChecked.Value) return true;
                // The box and the stored value are both converted to double before comparing, so
                // differences in formatting such as "1,234.5" versus 1234.5 do not count as a
                // change.
                if (GMod.ConvertToDouble(dtRow["basesize_width"]) != GMod.ConvertToDouble(((TextBox)FindName("txtWidth" + nCnt.ToString())).Text)) return true;
                if (GMod.ConvertToDouble(dtRow["basesize_height"]) != GMod.ConvertToDouble(((TextBox)FindName("txtHeight" + nCnt.ToString())).Text)) return true;

                nCnt++;
            }

            return false;
        }
        private void ChkBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chkBox = (CheckBox)sender;
            // The name without its last letter gives the pair base. For example, "chkWidthN" gives
            // "chkWidth", so chkWidthY is cleared and chkWidthN is checked.
            string sChkBox = chkBox.Name.Substring(0, chkBox.Name.Length - 1);
            var checkBoxT = this.FindName(sChkBox + "Y") as CheckBox;
            var checkBoxF = this.FindName(sChkBox + "N") as CheckBox;

            // Forcing the clicked side on keeps one box of the pair checked, even when the user
            // clicks an already checked box.
            if (chkBox.Name.EndsWith("Y"))
            {
                if (checkBoxT != null) checkBoxT.IsChecked = true;
                if (checkBoxF != null) checkBoxF.IsChecked = false;
            }
            else
            {
                if (checkBoxT != null) checkBoxT.IsChecked = false;
                if (checkBoxF != null) checkBoxF.IsChecked = true;
            }
        }

    }
}
