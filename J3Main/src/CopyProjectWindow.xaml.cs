// CopyProjectWindow: 현장(constrt) 일괄복사 — 복사할 거래처에 연결된 현장마다 같은 내용의 새 현장을 만들어 받을 거래처에
// 연결한다 (ProjectTable.DBInsert: 현장, 거래처 연결, 기초잔액 0). 현장관리(ProjectManageUC)의 일괄복사 단추가 연다.
using System.Data;
using System.Windows;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;

namespace J3Main
{
    public partial class CopyProjectWindow : Window
    {
        private readonly IConfigManager m_cfgForm;

        public CopyProjectWindow()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }
            fbSource.Parms = new CustomersFindWindow.Params("") { BizMode = BizMode.SALE, Ocode = GVar.LoginUser.OfficeCode };
            fbTarget.Parms = new CustomersFindWindow.Params("") { BizMode = BizMode.SALE, Ocode = GVar.LoginUser.OfficeCode };
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// Both finder boxes must hold distinct positive codes. GetCodeToInt(-1) yields -1 for an
        /// empty box, so an unset customer fails the same test as choosing one customer twice.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            int iSource = fbSource.GetCodeToInt(-1);
            int iTarget = fbTarget.GetCodeToInt(-1);
            if (iSource <= 0 || iTarget <= 0 || iSource == iTarget)
            {
                MessageBox.Show("복사할 거래처와 받을 거래처를 서로 다르게 고르세요.", Title);
                return;
            }

            // Takes every site linked to the source customer through customer_x_constrt, in code
            // order. The two begin columns are added as literal 0.0 values, so each row already
            // supplies those fields to DBInsert.
            DataTable dt = GVar.Db.GetDataTable("SELECT a.*, 0.0 AS begin_arrear, 0.0 AS begin_recvbl FROM constrt AS a"
                + " INNER JOIN customer_x_constrt AS b ON a.code = b.gcode WHERE b.ccode = " + iSource + " ORDER BY a.code");
            // A null result and an empty result get the same message, and nothing is written in
            // either case.
            if (dt == null || dt.Rows.Count == 0)
            {
                MessageBox.Show("복사할 현장이 없습니다.", Title);
                return;
            }
            if (MsgBox.ShowYesNo(string.Format("{0}개 현장을 복사하시겠습니까?", dt.Rows.Count), Title) == MessageBoxResult.No) return;

            var dbObject = new ProjectTable(GVar.Db);
            // Each row is inserted under its own ocode and linked to the target code. The loop
            // stops at the first failure and does not undo the inserts already made, so a partial
            // copy can remain.
            foreach (DataRow dr in dt.Rows)
            {
                if (!dbObject.DBInsert(dr, GMod.ConvertToInt(dr["ocode"]), iTarget, true))
                {
                    MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
            }

            // The toast is shown on the owner because setting DialogResult closes this window
            // immediately afterwards.
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner);
            DialogResult = true;
        }
    }
}
