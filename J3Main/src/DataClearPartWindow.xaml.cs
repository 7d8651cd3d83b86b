// DataClearPartWindow: 일부자료삭제 [전문가용] — 고른 기간의 매출/매입(전표와 명세), 입금/출금, 금전출납 자료를 지운다.
// 자료삭제(DataClearWindow)처럼 관리자만, ADMIN 암호를 확인한 뒤에 한다. 전표와 입출금은 전표 화면처럼 테이블의 삭제로 지우고
// (재고, 포인트, 잔액, 자동 분개를 되돌린다), 지운 뒤 거래처 잔액을 장부로 다시 계산한다 (DataRepairWindow.RepairCustomerBalances).
using System;
using System.Data;
using System.Data.Common;
using System.Windows;
using J3Main.DbObject;
using MjLib;

namespace J3Main
{
    public partial class DataClearPartWindow : Window
    {
        private readonly IConfigManager m_cfgForm;

        public DataClearPartWindow()
        {
            InitializeComponent();
            // Window settings are kept per window type, under the class name.
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }
            dtpDate.ThisMonth();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in order: admin login, ADMIN password, at least one data kind, then
            // confirmation. Any failure returns before anything is deleted.
            if (GVar.LoginUser.IsAdmin == false)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04034);
                return;
            }
            // The typed password is passed through Crypto.GetSHA256Hash and must equal
            // login_passwd of an employee whose login_id is ADMIN. A count of zero or less keeps
            // the password box focused and deletes nothing.
            if (GVar.Db.GetRowCount("employees", string.Format("login_id = 'ADMIN' AND login_passwd = '{0}'", Crypto.GetSHA256Hash(txtPassword.Password)), false) <= 0)
            {
                MsgBox.ShowError(Properties.Resources.Str04037);
                txtPassword.Focus();
                return;
            }
            // All five boxes unticked means there is nothing to delete.
            if (chkSale.IsChecked != true && chkBuy.IsChecked != true && chkReceive.IsChecked != true && chkPayment.IsChecked != true && chkCashBook.IsChecked != true)
            {
                MessageBox.Show("지울 자료를 고르세요.", Title);
                return;
            }
            if (MsgBox.ShowYesNo(string.Format("{0:yyyy-MM-dd} ~ {1:yyyy-MM-dd} 기간의 자료를 지웁니다.\n\n지운 자료는 되살릴 수 없습니다. 계속하시겠습니까?",
                dtpDate.SelectedDate1, dtpDate.SelectedDate2), Title) == MessageBoxResult.No) return;

            // Only the date parts of the two picked dates are passed. The same two parameters are
            // shared by every delete below.
            DbParameter[] param = new DbParameter[] {
                GVar.Db.CreateDbParameter("@from", dtpDate.SelectedDate1.Date), GVar.Db.CreateDbParameter("@to", dtpDate.SelectedDate2.Date) };

            Cursor = System.Windows.Input.Cursors.Wait;
            // bOk is ANDed with each step's result. &= on bool always evaluates its right side, so
            // one failure marks the run failed but the later steps still run.
            bool bOk = true;
            if (chkSale.IsChecked == true)
                bOk &= DeleteSlips(BizMode.SALE, param);
            if (chkBuy.IsChecked == true)
                bOk &= DeleteSlips(BizMode.BUY, param);
            if (chkReceive.IsChecked == true)
                bOk &= DeleteRecvPays(BizMode.SALE, param);
            if (chkPayment.IsChecked == true)
                bOk &= DeleteRecvPays(BizMode.BUY, param);
            // ExecuteNonQuery returning 0 still counts as success, so a period with no cash book
            // rows is not an error.
            if (chkCashBook.IsChecked == true)
                bOk &= GVar.Db.ExecuteNonQuery("DELETE FROM cashbook WHERE sdate BETWEEN @from AND @to", param) >= 0;

            // Balances are recalculated for every customer after any deletion, even if an earlier
            // step failed. null means no progress is reported.
            bOk &= DataRepairWindow.RepairCustomerBalances(null);
            Cursor = System.Windows.Input.Cursors.Arrow;

            MessageBox.Show(bOk ? Properties.Resources.MSG_DEL_SUCC : Properties.Resources.MSG_SAVE_FAIL, Title);
            if (bOk) DialogResult = true;
        }

        // 기간의 전표 명세를 전표 화면(SaleManageUC)처럼 한 줄씩 SaleDetTable의 삭제로 지우고 빈 전표를 지운다.
        // 반품이 원 전표보다 먼저 지워지도록 뒤의 전표부터 지운다.
        private static bool DeleteSlips(BizMode _bizMode, DbParameter[] _param)
        {
            SaleMstTable dbMst = new SaleMstTable(GVar.Db, _bizMode);
            SaleDetTable dbDet = new SaleDetTable(GVar.Db, _bizMode);
            // The LEFT JOIN keeps masters that have no detail rows, giving them a NULL seq.
            // Ordering by midx then seq, both descending, takes each slip's lines from last to
            // first.
            DataTable dt = GVar.Db.GetDataTable(string.Format("SELECT m.midx, d.seq FROM {0} AS m LEFT JOIN {1} AS d ON m.midx = d.midx WHERE m.dealdate BETWEEN @from AND @to ORDER BY m.midx DESC, d.seq DESC",
                dbMst.TableName, dbDet.TableName), _param);
            if (dt == null) return false;
            foreach (DataRow dr in dt.Rows)
            {
                // A NULL seq is a master with no lines, so no line delete is tried and only
                // DeleteEmptyMaster runs for it.
                if (dr["seq"] != DBNull.Value && !dbDet.DeleteRow(dr["midx"].ToString(), dr["seq"].ToString()))
                {
                    if (dbDet.LastInvalidErrMessage != string.Empty)
                        MessageBox.Show(dbDet.LastInvalidErrMessage);
                    // Stops at the first line that can't be deleted. Slips already deleted stay
                    // deleted, and the caller still recalculates balances.
                    return false;
                }
                // Runs after every line, so a slip with three lines is offered to
                // DeleteEmptyMaster three times.
                dbMst.DeleteEmptyMaster(GMod.ConvertToInt(dr["midx"]));
            }
            return true;
        }

        // 기간의 입금(SALE)/출금(BUY)을 입출금 화면의 삭제(RecvPayManageUC.DataDeleteTotal)처럼 한 건씩 지운다:
        // 약정서 연결, RecvPayTable의 삭제(분개, 은행/카드 연결), 포인트와 본지사 잔액을 되돌린다 (거래처 잔액은 뒤에서 다시 계산한다).
        // 상계(dealtype 4)는 화면의 상계 삭제(DataDelete_offset)처럼 짝을 SearchKey로 찾아 입금과 출금 두 쪽을 지우고, 분개는 입금 쪽에서 한 번 지운다.
        private static bool DeleteRecvPays(BizMode _bizMode, DbParameter[] _param)
        {
            RecvPayTable dbObject = new RecvPayTable(GVar.Db);
            // Reads from receive for SALE and from payment for BUY. The selected columns are the
            // ones needed to undo bill notes, points and office balances.
            DataTable dt = GVar.Db.GetDataTable(string.Format("SELECT nidx, ccode, dealdate, total, dealtype, billnote_code, savepoint, usepoint, b_logcode, ocode FROM {0} WHERE dealdate BETWEEN @from AND @to",
                _bizMode == BizMode.SALE ? "receive" : "payment"), _param);
            if (dt == null) return false;
            foreach (DataRow dr in dt.Rows)
            {
                string sNidx = dr["nidx"].ToString();
                string sBillNote = dr["billnote_code"].ToString();
                int iCcode = GMod.ConvertToInt(dr["ccode"]);
                int iOcode = GMod.ConvertToInt(dr["ocode"]);
                int iDealType = GMod.ConvertToInt(dr["dealtype"]);
                int iBillNoteRelaCode = 0;
                bool bBillNote = false;
                // dealtype 4 rows are handled whole here and then skipped with continue, so the
                // point and bill note steps below never run for them.
                if (iDealType == 4)
                {
                    // The deal date is formatted as yyyy-MM-dd before it is passed to SearchKey.
                    string sDealDate = DateTime.Parse(dr["dealdate"].ToString()).ToString("yyyy-MM-dd");
                    // The row's own nidx supplies one key, and SearchKey finds the other by
                    // customer and date. For example, a SALE row with nidx 15 uses 15 as the
                    // receive key and looks up the payment key.
                    int iReceiveKey = _bizMode == BizMode.SALE ? int.Parse(sNidx) : RecvPayManageUC.SearchKey(iCcode, sDealDate, "receive");
                    int iPaymentKey = _bizMode == BizMode.BUY ? int.Parse(sNidx) : RecvPayManageUC.SearchKey(iCcode, sDealDate, "payment");
                    // If either key comes back as -1, the whole run aborts instead of skipping the
                    // row.
                    if (iReceiveKey == -1 || iPaymentKey == -1) return false;
                    if (!dbObject.DeleteRow_Biz(iReceiveKey.ToString(), false, BizMode.SALE, true, 0)) return false;
                    if (!dbObject.DeleteRow_Biz(iPaymentKey.ToString(), false, BizMode.BUY, false, 0)) return false;
                    if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        // An offset row adjusts both recvbl and arrear by its total, while other
                        // rows adjust only one of them.
                        OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, iCcode, iOcode, "recvbl", GMod.ConvertToDouble(dr["total"]));
                        OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, iCcode, iOcode, "arrear", GMod.ConvertToDouble(dr["total"]));
                    }
                    continue;
                }
                // A dealtype 3 row first prepares its bill note link. The out values decide
                // whether DelBillNote runs after the row is deleted.
                if (iDealType == 3 && !RecvPayTable.Before_BillNote_Update(_bizMode, sBillNote, sNidx, out iBillNoteRelaCode, out bBillNote)) return false;
                if (!dbObject.DeleteRow_Biz(sNidx, false, _bizMode, true, GMod.ConvertToInt(dr["b_logcode"]))) return false;
                if (iDealType == 3 && iBillNoteRelaCode > 0)
                    RecvPayTable.DelBillNote(sBillNote, iBillNoteRelaCode, bBillNote);
                // Passes usepoint minus savepoint to undo the row's points. For example, usepoint
                // 500 and savepoint 200 gives 300.
                if (!CustomersTable.UpdateCurnPoint(GVar.Db, iCcode, GMod.ConvertToDouble(dr["usepoint"]) - GMod.ConvertToDouble(dr["savepoint"]), iOcode)) return false;
                // BUY rows adjust arrear and SALE rows adjust recvbl, each by the row's total.
                if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, iCcode, iOcode, _bizMode == BizMode.BUY ? "arrear" : "recvbl", GMod.ConvertToDouble(dr["total"]));
            }
            return true;
        }
    }
}
