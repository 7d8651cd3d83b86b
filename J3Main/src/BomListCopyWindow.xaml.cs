// BomListCopyWindow: BOM관리(BomListManageUC.btnCopy_Click)에서 고른 상품(_prodId)의 한 단계 구성(bomlist / bomlist_yeo:
// bomtype, pcode, pscode, seq, qty)을 고른 상품·다중셋팅으로 복사한다. 복사할 상품에 이미 있는 구성품은 그대로 둔다.
// 복사하면 m_bChangeYn이 true가 되어 호출측이 트리를 다시 읽는다.
using System.Windows;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    public partial class BomListCopyWindow : Window
    {
        /// <summary>
        /// Starts false and turns true after the first copy that inserts at least one row. Nothing
        /// in this window resets it, so a later copy that inserts nothing leaves it true.
        /// </summary>
        public bool m_bChangeYn = false;

        private readonly string m_sProdId;
        private readonly BomMode m_BomMode;
        private readonly BomType m_BomType;
        private readonly int m_iSeq;
        private readonly BomListTable m_dbObject;
        private readonly IConfigManager m_cfgForm;

        public BomListCopyWindow(string _prodId, BomMode _bomMode, BomType _bomType, int _seq)
        {
            InitializeComponent();
            m_sProdId = _prodId;
            m_BomMode = _bomMode;
            m_BomType = _bomType;
            m_iSeq = _seq;
            m_dbObject = new BomListTable(GVar.Db, _bomMode);
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }

            txtSource.Text = ProductTable.GetName(m_sProdId, GVar.Db);
            // The seq combo starts on the source's own seq. If the user keeps it and picks the
            // same product, the check in btnCopy_Click refuses the copy.
            FillComboBoxUtil.Fill(cmbSeq, BomListSeqTable.GetFillComboBoxData(m_BomMode), FillComboBoxUtil.TopItemType.NONE, m_iSeq);
            fbProduct.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            int target = fbProduct.GetCodeToInt();
            int seq = GMod.ConvertToInt(cmbSeq.SelectedValue);
            if (target <= 0)
            {
                MessageBox.Show("재료연결할 상품을 선택하세요.", "확인");
                fbProduct.Focus();
                return;
            }
            // Only the exact pair of source product and source seq is refused. Copying the set
            // into another seq of the same product goes ahead. The product code is compared as
            // text against m_sProdId.
            if (target.ToString() == m_sProdId && seq == m_iSeq)
            {
                MessageBox.Show("원본과 같은 상품, 같은 다중셋팅입니다.", "확인");
                return;
            }
            if (MsgBox.ShowYesNo(this, "[" + txtSource.Text + "]의 구성을 [" + fbProduct.Text + "](으)로 복사하시겠습니까?", Title) == MessageBoxResult.No)
                return;

            // One INSERT ... SELECT does the whole copy inside the database. It takes every row of
            // the source with the window's bomtype and seq and writes it under the target product
            // and chosen seq with qty unchanged. A part equal to the target itself is skipped.
            // Example: the source has parts 11 (qty 2) and 12 (qty 1) and the target seq already
            // holds 12, so only 11 is inserted and n is 1.
            string table = m_dbObject.TableName;
            int n = GVar.Db.ExecuteNonQuery(
                "INSERT INTO " + table + " (bomtype, pcode, pscode, seq, qty, data_created, data_creator, data_updater)"
                + " SELECT s.bomtype, @target, s.pscode, @tseq, s.qty, NOW(), @user, @user FROM " + table + " AS s"
                + " WHERE s.bomtype = @bomtype AND s.pcode = @source AND s.seq = @seq AND s.pscode <> @target"
                + " AND NOT EXISTS (SELECT 1 FROM " + table + " AS t WHERE t.bomtype = s.bomtype AND t.pcode = @target AND t.pscode = s.pscode AND t.seq = @tseq)",
                new[]
                {
                    GVar.Db.CreateDbParameter("@target", target),
                    GVar.Db.CreateDbParameter("@tseq", seq),
                    GVar.Db.CreateDbParameter("@user", GVar.LoginUser.UserCode),
                    GVar.Db.CreateDbParameter("@bomtype", (int)m_BomType),
                    GVar.Db.CreateDbParameter("@source", GMod.ConvertToInt(m_sProdId)),
                    GVar.Db.CreateDbParameter("@seq", m_iSeq),
                });
            // A negative count is taken as a failed statement. Zero is a success in which every
            // part was already present.
            if (n < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            // The window stays open after a copy, so the user can copy to several targets in turn.
            // The OR keeps the flag true once any copy added rows.
            m_bChangeYn = m_bChangeYn || n > 0;
            FloatMsg.Show(n + "건 복사했습니다.", this, false, 1000);
        }
    }
}
