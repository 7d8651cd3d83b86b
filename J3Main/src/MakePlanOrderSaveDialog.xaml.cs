/*
 * Turns one production request detail line into a production order, or removes the order already
 * linked to it, after the user picks the date, storehouse, order type, issue type and BOM
 * settings. The constructor stores the request keys and shows or hides rows by BOM mode.
 * Window_Loaded restores the saved layout, and InitControls then loads the request master and
 * detail rows through RefreshOrderInfo before filling the combos. The detail's ordqty preselects
 * an output radio, and OK dispatches on it: MakeOrdYes exports a new order and links it, deleting
 * the export if linking fails, while MakeOrdNo deletes the linked order.
 */
using System;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using MjLib;

using MjWpfControls;

using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjWpfForms;

namespace J3Main {
    /// <summary>
    /// MakePlanOrderSaveDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MakePlanOrderSaveDialog : Window {
        IConfigManager m_cfgForm;

        public int SubDetailSeq { get; private set; } //등록성공시 등록한 참조키 리턴한다. (명령서와 규격,수량 모두)

        BomMode m_BomMode;

        /// <summary>
        /// Keys of the request master (m_midx) and detail line (m_seq) that RefreshOrderInfo loads.
        /// </summary>
        int m_midx;
        int m_seq;
        /// <summary>
        /// Passed unchanged to ExportToMakeOrd.
        /// </summary>
        string m_bundlenum = "";
        MakeRequestMstTable m_dbMakeRequestMst;
        MakeRequestDetTable m_dbMakeRequestDet;

        /// <summary>
        /// Set by RefreshOrderInfo; the storehouse fill and both order paths read them, so they
        /// must be loaded first.
        /// </summary>
        DataRow m_dtRowMst;
        DataRow m_dtRowDet;

        RadioButton[] m_rdoOutTypes;
        RadioButton[] m_rdoMakeTypes;
        MakeOrdRawTable m_dbRaw;

        public MakePlanOrderSaveDialog(BomMode _BomMode, int _midx, int _seq, string _bundlenum) {
            InitializeComponent();

            m_BomMode = _BomMode;
            m_midx = _midx;
            m_seq = _seq;
            m_bundlenum = _bundlenum;

            m_dbMakeRequestMst = new MakeRequestMstTable(GVar.Db);
            m_dbMakeRequestDet = new MakeRequestDetTable(GVar.Db);

            // The key joins the type name and the mode name, e.g. "MakePlanOrderSaveDialog_YEO",
            // so each mode keeps its own saved settings.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + m_BomMode.ToString(), 1);

            m_rdoOutTypes = new RadioButton[] { rdoOutType1, rdoOutType2 };
            m_rdoMakeTypes = new RadioButton[] { rdoMakeType1, rdoMakeType2 };

            // Only JEONG shows the make-type and material issue rows; an unhandled mode shows a
            // message but the dialog still opens.
            switch(m_BomMode) {
            case BomMode.JEONG:
                stp_MakeType.Visibility = Visibility.Visible;
                stp_MftType.Visibility = Visibility.Visible;
                break;

            case BomMode.YEO:
                stp_MakeType.Visibility = Visibility.Collapsed;
                stp_MftType.Visibility = Visibility.Collapsed;
                break;

            default:
                System.Windows.MessageBox.Show(Properties.Resources.Str04250);
                break;
            }

            m_dbRaw = new MakeOrdRawTable(GVar.Db, m_BomMode);

        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // A failure in the common load step or in loading the request rows closes the window
            // at once.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) {
                Close();
                return;
            }

            if (!InitControls()) {
                Close();
                return;
            }
        }

        bool InitControls() {
            // Runs first because the storehouse list below is filtered by the loaded master row's
            // ocode.
            if (RefreshOrderInfo() == false)
                return false;

            dtpOrdDate.ToDay();

            FillComboBoxUtil.Fill(
                cmbStoreHouses,
                StoreHousesTable.GetFillComboBoxData((int)m_dtRowMst["ocode"], "s.code"),
                FillComboBoxUtil.TopItemType.NONE, null);

            FillComboBoxUtil.Fill(
                cmbMftType,
                MakeFtMstTable.GetFillComboBoxData(),
                FillComboBoxUtil.TopItemType.NONE, null);

            FillComboBoxUtil.Fill(
                cmbBomType,
                BomListTable.GetFillBoxList(),
                FillComboBoxUtil.TopItemType.NONE, null);

            FillComboBoxUtil.Fill(
                cmbBomType_Seq,
                BomListSeqTable.GetFillComboBoxData(m_BomMode),
                FillComboBoxUtil.TopItemType.NONE, null);

            // Default choices are the first order type and the first make type, and the latter
            // makes MakeOrdYes use issue code 1.
            rdoOrderType1.IsChecked = true;
            rdoMakeType1.IsChecked = true;

            return true;
        }

        bool RefreshOrderInfo() {
            StringBuilder sb = new StringBuilder();

            // The customers join is a LEFT JOIN, so a master row with no matching customer still
            // loads, with comp_alias falling back to an empty text.
            sb.Append("SELECT s.*,");
            sb.Append(" IFNULL(c.comp_alias,'') AS comp_alias");
            sb.AppendFormat(" FROM {0} AS s", "makerequest_m");
            sb.Append(" LEFT JOIN customers AS c ON s.ccode = c.code");
            sb.AppendFormat(" where s.midx={0}", m_midx);

            m_dtRowMst = GVar.Db.GetDataRow(sb.ToString());

            // A missing master row reports the midx and makes InitControls fail, which closes the
            // dialog.
            if (m_dtRowMst == null) {
                MessageBox.Show(string.Format(Properties.Resources.Str08198, m_midx));
                return false;
            }

            // Clears the builder so it can be reused for the detail query.
            sb.Length = 0;
            sb.Append("SELECT s.*");
            // Because makerequest_sd is LEFT JOINed, a detail line with no linked order returns
            // makeord_midx, makeord_seq and subseq as 0.
            sb.Append(" ,IFNULL(b.makeord_midx, 0) AS makeord_midx, IFNULL(b.makeord_seq, 0) AS makeord_seq, IFNULL(b.subseq,0) AS subseq");
            sb.AppendFormat(" FROM {0} AS s", "makerequest_d");
            sb.AppendFormat(" LEFT JOIN {0} AS b ON s.midx = b.midx AND s.seq = b.seq", "makerequest_sd");
            sb.AppendFormat(" WHERE s.midx={0} and s.seq={1}", m_midx, m_seq);

            m_dtRowDet = GVar.Db.GetDataRow(sb.ToString());

            if (m_dtRowDet == null) {
                MessageBox.Show(string.Format(Properties.Resources.Str08199, m_midx, m_seq));
                return false;
            }

            lblOrder_CustName.Content = m_dtRowMst["comp_alias"];
            lblOrder_MakeDate.Content = DateTimeUtil.GetDate(m_dtRowMst["makedate"]);

            lblOrder_ProdName.Content = m_dtRowDet["pname"];
            lblOrder_ProdNorm.Content = m_dtRowDet["pnorm"];
            lblOrder_MakeQty.Content = ControlsUtil.GetNumComma(m_dtRowDet["qty"]);
            lblOrder_Remarks.Content = m_dtRowDet["remarks"];

            // ordqty is parsed from its text, so any numeric column type works: 0 selects the
            // first output type (create an order), and any other value, e.g. 5, selects the second
            // (remove the linked order).
            if (double.Parse(m_dtRowDet["ordqty"].ToString()) == 0) {
                rdoOutType1.IsChecked = true;
                rdoOutType2.IsChecked = false;
            } else {
                rdoOutType1.IsChecked = false;
                rdoOutType2.IsChecked = true;
            }

            return true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// If neither output radio is checked, nothing happens and the dialog stays open.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e) {
            if (IsValid() == false)
                return;

            if (rdoOutType1.IsChecked == true)
                MakeOrdYes();
            else if (rdoOutType2.IsChecked == true)
                MakeOrdNo();
        }

        /// <summary>
        /// Passes only when exactly one storehouse row matches the selected storehouse and its
        /// gubun flag is true; otherwise it asks the user to choose an outsourcing storehouse and
        /// returns false.
        /// </summary>
        bool CheckIsStoreOrderType() {
            bool result = false;
            string strQuery = string.Empty;
            DataTable dt = null;

            strQuery = "SELECT a.gubun FROM storehouses AS a WHERE a.code = " + ((int)cmbStoreHouses.SelectedValue).ToString();
            dt = GVar.Db.GetDataTable(strQuery, true, false);
            if (dt != null && dt.Rows.Count == 1) {
                if ((bool)dt.Rows[0]["gubun"]) {
                    result = true;
                }
            }

            if (result == false) {
                MessageBox.Show("외주생산인 경우 외주창고를 선택하여 주십시오.", "확인");
            }
            return result;
        }

        void MakeOrdYes() {
            int makereq_midx = 0;
            int makereq_seq = 0;
            // The combo value is replaced with 1 below when the first make type is checked, e.g. a
            // selected 3 becomes 1.
            int makereq_ftcode = (int)cmbMftType.SelectedValue;
            int orderType = 0; // 주문생산 : 0, 재고생산 : 1 
            int bomtype_code = 0;
            int bomtype_seq_code = 0;
            string temp_bundlenum = m_bundlenum;

            if (rdoMakeType1.IsChecked == true) { makereq_ftcode = 1; }

            DateTime? dtOrdDate = dtpOrdDate.DateTime;

            if (rdoOrderType1.IsChecked == true) {
                orderType = 0;
            } else if (rdoOrderType2.IsChecked == true) {
                orderType = 1;
            }

            // Both BOM values are parsed from their text, while the storehouse value passed below
            // is cast directly and must be a boxed int.
            bomtype_code = int.Parse(cmbBomType.SelectedValue.ToString());
            bomtype_seq_code = int.Parse(cmbBomType_Seq.SelectedValue.ToString());

            // On success, ExportToMakeOrd returns the keys of the new order through the out
            // parameters; on failure, an error message is shown and the dialog stays open.
            if (m_dbMakeRequestDet.ExportToMakeOrd(m_BomMode,
                    dtOrdDate.Value,
                    m_dtRowMst, m_dtRowDet,
                    (int)cmbStoreHouses.SelectedValue,
                    orderType, bomtype_code, makereq_ftcode, bomtype_seq_code,
                    temp_bundlenum,
                    out makereq_midx, out makereq_seq) == false) {
                MessageBox.Show(Properties.Resources.Str08200, Properties.Resources.Str01055);
                return;
            }

            // Links the request detail to the order just exported, using the same date and issue
            // code.
            SubDetailSeq = m_dbMakeRequestDet.MakePlanOrder(m_dtRowDet,
                        dtpOrdDate.DateTime,
                        makereq_ftcode,
                        string.Empty,
                        makereq_midx,
                        makereq_seq);

            // A result of 0 or less deletes the order just exported, so no unlinked order is left
            // behind; no message is shown and the dialog stays open.
            if (SubDetailSeq <= 0) {
                m_dbMakeRequestDet.DeleteToMakeOrd(m_BomMode, makereq_midx, makereq_seq);
                return;
            }

            DialogResult = true;
        }

        void MakeOrdNo() {
            int make_midx = 0;
            int make_seq = 0;

            // These keys come from the makerequest_sd join; they are 0 when the detail had no
            // linked order, and the zeros are passed to DeleteToMakeOrd as they are.
            make_midx = int.Parse(m_dtRowDet["makeord_midx"].ToString());
            make_seq = int.Parse(m_dtRowDet["makeord_seq"].ToString());

            m_dbMakeRequestDet.DeleteToMakeOrd(m_BomMode, make_midx, make_seq);

            DialogResult = true;
        }

        private bool IsValid() {
            // The direct unboxing requires ordqty to be stored as a double; apart from that, the
            // method returns true unconditionally.
            double ordqty = (double)m_dtRowDet["ordqty"];

            return true;
        }

        private void rdoMakeTypes_Checked(object sender, RoutedEventArgs e) {
            RadioButton rdo = sender as RadioButton;

            if (rdo == null)
                return;

            // Matches on the control name, so renaming rdoMakeType1 in the XAML changes which
            // button disables the issue combo.
            if (rdo.Name == "rdoMakeType1") {
                cmbMftType.IsEnabled = false; //주문생산의 경우 기본코드로 지정 한다.
            } else {
                cmbMftType.IsEnabled = true;
            }
        }

        private void rdoOrderType_Checked(object sender, RoutedEventArgs e) {

        }
    }
}
