/*
 * Preferences panel with two credit-card account-code combos, four automatic-generation switches
 * and a hidden batch tool that reprocesses receipt and payment rows from a chosen date onward. The
 * settings follow the load, compare and save cycle of the IPreferences panels, with the combo
 * codes cached in fields on the Options object. The batch tool runs three passes in a fixed order:
 * payment rows other than dealtype 4, receive rows other than dealtype 4, then dealtype 4 payment
 * rows. Each pass lists row keys, reloads every row with joined customer and lookup columns, and
 * hands it to RecvPayTable.SetAccount as either a new or an edited entry.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;

using System.Globalization;
using System.ComponentModel;

using J3Main.Modules;
using J3Main.DbObject;
using J3Main.BaseClasses;    /////// IPrferences

using MjLib;
using MjLib.DB;
using MjWpfForms;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// Interaction logic for PrefPanel_19_DB.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class PrefPanel_19_DB : UserControl, J3Main.BaseClasses.IPreferences
    {
        #region 변수 선언
        private CallaVel.DbObject.Options m_configDB;
        #endregion 변수 선언

        public PrefPanel_19_DB(CallaVel.DbObject.Options _configDB)
        {
            InitializeComponent();
            m_configDB = _configDB;

            // 재무전용 모드
            if (GVar.License.IsAcntLicensed)
            {
                // The two panels are exclusive: exactly one is visible, chosen by
                // GVar.License.IsAcntLicensed.
                sp_Main.Visibility = System.Windows.Visibility.Visible;
                sp_Sub.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                sp_Main.Visibility = System.Windows.Visibility.Collapsed;
                sp_Sub.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// 유효성 체크
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// 값 변경 여부
        /// </summary>
        /// <returns></returns>
        public bool IsChanged()
        {
            // The combo values are compared with the stored values, using 25300 and 12000 as
            // fallbacks to match the defaults that LoadSettings passes to the indicator. A combo
            // with no selection would fail at ToString, so LoadSettings must run first.
            if (cmbCardAccount_Buy.SelectedValue.ToString() != m_configDB.GetValue("신용카드계정과목(매입)", "25300"))
                return true;

            if (cmbCardAccount_Sale.SelectedValue.ToString() != m_configDB.GetValue("신용카드계정과목(매출)", "12000"))
                return true;

            // The check boxes are compared with the Tag baseline that LoadSettings sets.
            if ((Boolean)chkBuyAccountBookAutoYn.Tag != chkBuyAccountBookAutoYn.IsChecked)
                return true;

            if ((Boolean)chkSaleAccountBookAutoYn.Tag != chkSaleAccountBookAutoYn.IsChecked)
                return true;

            if ((Boolean)chkPayAccountBookAutoYn.Tag != chkPayAccountBookAutoYn.IsChecked)
                return true;

            if ((Boolean)chkRecvAccountBookAutoYn.Tag != chkRecvAccountBookAutoYn.IsChecked)
                return true;

            return false;
        }

        /// <summary>
        /// 설정을 저장
        /// </summary>
        public void Save()
        {
            // Compared with the cached field rather than the database. The cache is updated only
            // when SetValue reports success, so after a failed write the old code stays cached and
            // the next Save tries again.
            if (cmbCardAccount_Buy.SelectedValue.ToString() != m_configDB.g_sCardAccount_Buy.ToString())
            {
                if (m_configDB.SetValue("신용카드계정과목(매입)",  cmbCardAccount_Buy.SelectedValue.ToString()) == true)
                    m_configDB.g_sCardAccount_Buy = cmbCardAccount_Buy.SelectedValue.ToString();
            }

            if (cmbCardAccount_Sale.SelectedValue.ToString() != m_configDB.g_sCardAccount_Sale.ToString())
            {
                if (m_configDB.SetValue("신용카드계정과목(매출)", cmbCardAccount_Sale.SelectedValue.ToString()) == true)
                    m_configDB.g_sCardAccount_Sale = cmbCardAccount_Sale.SelectedValue.ToString();
            }

            // The four switches are written on every Save, whether or not they changed.
            m_configDB.SetValue("세금계산서회계자동생성(매입)",  chkBuyAccountBookAutoYn.IsChecked.ToString());
            m_configDB.SetValue("세금계산서회계자동생성(매출)", chkSaleAccountBookAutoYn.IsChecked.ToString());
            m_configDB.SetValue("회계자동생성(출금)", chkPayAccountBookAutoYn.IsChecked.ToString());
            m_configDB.SetValue("회계자동생성(입금)", chkRecvAccountBookAutoYn.IsChecked.ToString());

        }

        /// <summary>
        /// 설정을 로딩
        /// </summary>
        public void LoadSettings()
        {
            // 콤보박스 셋팅
            SetComboBox();

            // SetComboBox has already filled the items, so this selection can find its value; a
            // cached code that is not in the list leaves nothing selected.
            cmbCardAccount_Buy.SelectedValue = m_configDB.g_sCardAccount_Buy;
            PrefPanelHelper.DisplayDefaultIndicator(cmbCardAccount_Buy, "25300", false);

            cmbCardAccount_Sale.SelectedValue = m_configDB.g_sCardAccount_Sale;
            PrefPanelHelper.DisplayDefaultIndicator(cmbCardAccount_Sale, "12000", false);

            // The batch tool's start date is reset to today on every load.
            dtpRecvPay.DateTime = DateTime.Today;

            // These switches default to True; Boolean.Parse throws FormatException on any stored
            // text other than true or false.
            chkBuyAccountBookAutoYn.IsChecked = Boolean.Parse(GVar.ConfigDB.GetValue("세금계산서회계자동생성(매입)", "True"));
            chkBuyAccountBookAutoYn.Tag = chkBuyAccountBookAutoYn.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkBuyAccountBookAutoYn, true);

            chkSaleAccountBookAutoYn.IsChecked =  Boolean.Parse(GVar.ConfigDB.GetValue("세금계산서회계자동생성(매출)", "True"));
            chkSaleAccountBookAutoYn.Tag = chkSaleAccountBookAutoYn.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkSaleAccountBookAutoYn, true);

            chkPayAccountBookAutoYn.IsChecked = Boolean.Parse(GVar.ConfigDB.GetValue("회계자동생성(출금)", "True"));
            chkPayAccountBookAutoYn.Tag = chkPayAccountBookAutoYn.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkPayAccountBookAutoYn, true);

            chkRecvAccountBookAutoYn.IsChecked = Boolean.Parse(GVar.ConfigDB.GetValue("회계자동생성(입금)", "True"));
            chkRecvAccountBookAutoYn.Tag = chkRecvAccountBookAutoYn.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkRecvAccountBookAutoYn, true);
        }

        private void SetComboBox()
        {
            string sWhere = string.Empty;

            // --신용카드계정
            sWhere = "";
            // Each combo is limited to two fixed account codes. The purchase list sorts by code
            // ascending and the sales list descending, which sets the order of the items shown.
            sWhere = sWhere + "SELECT code, name FROM accounts AS a";
            sWhere = sWhere + " WHERE";
            sWhere = sWhere + " a.code IN ('25300','27300')";
            sWhere = sWhere + " order by code";

            FillComboBoxUtil.Fill(cmbCardAccount_Buy, AccountsTable.GetFillComboBoxData(sWhere), FillComboBoxUtil.TopItemType.NONE);

            // --신용카드계정
            sWhere = "";
            sWhere = sWhere + "SELECT code, name FROM accounts AS a";
            sWhere = sWhere + " WHERE";
            sWhere = sWhere + " a.code IN ('12000 ','11800')";
            sWhere = sWhere + " order by code desc";
            FillComboBoxUtil.Fill(cmbCardAccount_Sale, AccountsTable.GetFillComboBoxData(sWhere), FillComboBoxUtil.TopItemType.NONE);
        }


        private void sp_Main_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // [Ctrl] + 마우스오른쪽버튼 ==> 관리자 비밀번호 화면
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                // Only Ctrl alone counts, because Keyboard.Modifiers must equal Control exactly,
                // so Ctrl+Shift does not open the prompt. An exact match with the expected text
                // reveals grp_hidden, and nothing in this panel hides it again.
                string sPassword = MjWpfForms.InputBox.ShowPassword((MainWindow)Application.Current.MainWindow, Properties.Resources.Str06359, "", "");
                if (sPassword == "ADMIN_PASSWORD")
                    grp_hidden.Visibility = System.Windows.Visibility.Visible;
                else
                    return;

            }
        }

        // 갱신
        private void btnRecvPay_Click(object sender, RoutedEventArgs e)
        {

            // Declining leaves all data untouched. The three passes below run one after another on
            // the UI thread, each finishing before the next starts, with the wait cursor set
            // around each pass.
            if (MsgBox.ShowYesNo("정말 해당 조건[기준일자포함]으로 입/출금 회계자료를\n\n갱신 하시겠습니까?\n\n※ 갱신 후 원복은 불가합니다.", Properties.Resources.Str06363, false) != MessageBoxResult.Yes)
            {
                return;
            }

            // ① 매입출금
            this.Cursor = System.Windows.Input.Cursors.Wait;
            Renew_General_Mast(BizMode.BUY);
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            // ② 매출수금
            this.Cursor = System.Windows.Input.Cursors.Wait;
            Renew_General_Mast(BizMode.SALE);
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            // ③ 전표이동
            this.Cursor = System.Windows.Input.Cursors.Wait;
            Renew_Silp_Mast();
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            // This message appears after all three passes, even when a pass found no rows or its
            // query returned null.
            MessageBox.Show(Properties.Resources.Str06361, Properties.Resources.Str01055);
        }

        // table mast Append
        private void Renew_General_Mast(BizMode _bizMode)
        {
            string sSql = string.Empty;
            string sTable = string.Empty;
            string sTitle = string.Empty;
            DataTable dt = null;

            // SALE reads the receive table; any other mode, including BUY, reads the payment
            // table.
            if (_bizMode == BizMode.SALE)
            {
                sTable = "receive";
                sTitle = Properties.Resources.Str06362;
            }
            else
            {
                sTable = "payment";
                sTitle = Properties.Resources.Str06364;
            }

            // 매입/매출일경우
            sSql = "SELECT nidx ";
            sSql += " FROM " + sTable + " as m ";
            sSql += " WHERE";
            // Excludes dealtype 4, which Renew_Silp_Mast handles separately for payment rows. The
            // start date is inclusive and is formatted with the invariant culture, so the literal
            // is always in yyyy-MM-dd form whatever the user's locale.
            sSql += " m.dealtype <> 4 ";
            sSql += string.Format(" AND m.dealdate >=  '{0}'", dtpRecvPay.DateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            sSql += " ORDER BY m.dealdate ASC";

            dt = GVar.Db.GetDataTable(sSql);
            // A null result ends the pass silently, and an empty result skips the progress dialog
            // entirely.
            if (dt == null) return;


            if (dt.Rows.Count > 0)
            {

                ProgressDialog pgd = new ProgressDialog(); 
                // The dialog's maximum is the row count, and each processed row advances it by
                // one, so for 250 rows it reaches 250 when the loop ends.
                pgd.Show(Application.Current.MainWindow, sTitle, double.Parse(dt.Rows.Count.ToString()));

                for (int ii = 0; ii < dt.Rows.Count; ii++)
                {
                    // Each row is reloaded by its nidx key, and rows are processed in ascending
                    // dealdate order.
                    Renew_General_Det(dt.Rows[ii]["nidx"].ToString(), _bizMode);

                    pgd.Increase();
                }

                pgd.Close();
            }

        }

        // table Det Append
        private void Renew_General_Det(string _sNidx, BizMode _bizMode)
        {
            string sSql = string.Empty;
            string sTable = string.Empty;
            DataTable dt = null;


            if (_bizMode == BizMode.SALE)
            {
                sTable = "receive";
            }
            else
            {
                sTable = "payment";
            }

            sSql = "select ";
            sSql += " m.nidx, m.dealdate, ";
            sSql += " m.ocode, m.ccode, c.comp_alias, c.comp_name, ";
            sSql += " m.amount, m.total, m.dc, m.dealtype, ";
            sSql += " m.fee, m.subcode, m.submemo, ";
            sSql += " m.expiredate, m.charge_code, ";
            sSql += " e3.name as charge_name, m.remarks, ";
            sSql += " m.dealidx, m.input_type, ";
            sSql += " m.billnote_code, bi.code as billnote_name, ";
            sSql += " m.card_code, cc.name as card_name, ";
            sSql += " m.bankbook_code, bb.name as bank_name, ";
            sSql += " m.`savepoint`, ";
            sSql += " m.usepoint, ";
            // Derived values: oldtot = amount + dc + usepoint, for example 10000 + 500 + 200 =
            // 10700; oldpoint = usepoint - savepoint, for example 200 - 50 = 150.
            sSql += " m.amount + m.dc + m.usepoint as oldtot, ";
            sSql += " m.usepoint - m.`savepoint` as oldpoint, ";
            sSql += " m.gcode, ct.const_name as const_name, ";
            sSql += " m.accountbook_code,";
            // Receive rows carry three extra columns that payment rows lack, so these columns are
            // added only in SALE mode.
            if (_bizMode == BizMode.SALE)
            {
                sSql += " m.ret_pair_nidx,";
                sSql += " m.approvaltype,";
                sSql += " m.changemoney,";
            }
            sSql += " m.data_creator, e2.name as data_creator_name, ";
            sSql += " m.data_updater, e3.name as data_updater_name, ";
            sSql += " m.data_updated, m.data_created,";
            // The two balances are returned as nets of each other: with cur_arrear 300 and
            // cur_recvbl 100, the row gets cur_arrear 200 and cur_recvbl -200.
            sSql += " c.cur_arrear - c.cur_recvbl as cur_arrear, c.cur_recvbl - c.cur_arrear  as cur_recvbl, m.taxno, m.userstype";
            sSql += " from " + sTable + " m ";
            // This is an inner join, so a row whose ccode has no matching customer returns nothing
            // and is skipped below. The other lookups are left joins and may come back null.
            sSql += " inner join customers c on m.ccode = c.code ";
            sSql += " left join employees e1 on m.data_updater = e1.code ";
            sSql += " left join employees e2 on m.data_creator = e2.code ";
            sSql += " left join employees e3 on m.charge_code = e3.code ";
            sSql += " LEFT JOIN billnote bi ON m.billnote_code = bi.code ";
            sSql += " LEFT JOIN credit_card cc on m.card_code = cc.nidx ";
            sSql += " LEFT JOIN bankbook bb on m.bankbook_code = bb.nidx ";
            sSql += " LEFT JOIN constrt ct ON m.gcode = ct.code ";

            sSql = sSql + " where m.nidx = " + _sNidx;

            dt = GVar.Db.GetDataTable(sSql);
            if (dt == null) return;
            if (dt.Rows.Count == 0) return;

            RecvPayTable rt = new RecvPayTable(GVar.Db);

            // An empty accountbook_code selects ADDNEW and any other value selects EDIT. The -1
            // argument sits where Renew_Silp_Det passes the original payment key.
            if (dt.Rows[0]["accountbook_code"].ToString() == "")
            {
                rt.SetAccount(GVar.Db, dt,
                    _bizMode, SaveMode.ADDNEW, -1, false, false);
            }
            else
            {
                rt.SetAccount(GVar.Db, dt,
                    _bizMode, SaveMode.EDIT, -1, false, false);
            }
        }

        // table mast Append
        private void Renew_Silp_Mast()
        {
            string sSql = string.Empty;

            string sTable = string.Empty;
            string sTitle = string.Empty;

            DataTable dt = null;

            sTable = "payment";
            sTitle = Properties.Resources.Str06365;

            sSql = "SELECT nidx ";
            sSql += " FROM " + sTable + " as m ";
            sSql += " WHERE";
            // Takes only dealtype 4 payment rows, the complement of the payment rows that
            // Renew_General_Mast handled in the BUY pass.
            sSql += " m.dealtype = 4 ";
            sSql += string.Format(" AND m.dealdate >=  '{0}'", dtpRecvPay.DateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));

            sSql += " ORDER BY m.dealdate ASC";

            dt = GVar.Db.GetDataTable(sSql);
            if (dt == null) return;


            if (dt.Rows.Count > 0)
            {

                ProgressDialog pgd = new ProgressDialog(); 
                pgd.Show(Application.Current.MainWindow, sTitle, double.Parse(dt.Rows.Count.ToString()));

                for (int ii = 0; ii < dt.Rows.Count; ii++)
                {
                    Renew_Silp_Det(dt.Rows[ii]["nidx"].ToString());

                    pgd.Increase();
                }

                pgd.Close();
            }

        }

        // table mast Append
        private void Renew_Silp_Det(string _sNidx)
        {
            string sSql = string.Empty;
            string sTable = string.Empty;

            DataTable dt = null;


            sTable = "payment";

            // Same row shape as Renew_General_Det without the receive-only columns. Here the
            // balances come back raw, with cur_baln = cur_recvbl - cur_arrear, for example 100 -
            // 300 = -200.
            sSql = "select " +
                " m.nidx, m.dealdate, " +
                " m.ocode, m.ccode, c.comp_alias, c.comp_name, " +
                " m.amount, m.total, m.dc, m.dealtype, " +
                " m.fee, m.subcode, m.submemo, " +
                " m.expiredate, m.charge_code, " +
                " e3.name as charge_name, m.remarks, " +
                " m.dealidx, m.input_type, " +
                " m.billnote_code, bi.code as billnote_name, " +
                " m.card_code, cc.name as card_name, " +
                " m.bankbook_code, bb.name as bank_name, " +

                " m.`savepoint`, " +
                " m.usepoint, " +
                " m.amount + m.dc + m.usepoint as oldtot, " +
                " m.usepoint - m.`savepoint` as oldpoint, " +
                " m.gcode, ct.const_name as const_name, " +
                " m.accountbook_code," +
                " m.data_creator, e2.name as data_creator_name, " +
                " m.data_updater, e3.name as data_updater_name, " +
                " m.data_updated, m.data_created," +
                " c.cur_arrear AS cur_arrear, c.cur_recvbl AS cur_recvbl, c.cur_recvbl - c.cur_arrear as cur_baln, m.userstype from " + sTable + " m " +
                " inner join customers c on m.ccode = c.code " +
                " left join employees e1 on m.data_updater = e1.code " +
                " left join employees e2 on m.data_creator = e2.code " +
                " left join employees e3 on m.charge_code = e3.code " +
                " LEFT JOIN billnote bi ON m.billnote_code = bi.code " +
                " LEFT JOIN credit_card cc on m.card_code = cc.nidx " +
                " LEFT JOIN bankbook bb on m.bankbook_code = bb.nidx " +
                " LEFT JOIN constrt ct ON m.gcode = ct.code " +

                " where m.nidx = " + _sNidx;

            dt = GVar.Db.GetDataTable(sSql);
            if (dt == null) return;
            if (dt.Rows.Count == 0) return;

            // SaveMode.UPDATE 달기 전에 TABLE에서 NIDX를 찾는다.
            string sNewNidx = dt.Rows[0]["nidx"].ToString();
            string sOldNidx = sNewNidx;
            // The payment key is swapped for the matching receive key from FindKey. For example,
            // payment 57 paired with receive 120 leaves nidx 120 and sOldNidx 57; with no match,
            // nidx becomes -1.
            sNewNidx = FindKey(sNewNidx);

            dt.Rows[0]["nidx"] = sNewNidx;
            // AcceptChanges marks the edited row as Unchanged, making the new nidx both its
            // current and its original value before SetAccount sees it.
            dt.Rows[0].AcceptChanges();

            RecvPayTable rt = new RecvPayTable(GVar.Db);

            if (dt.Rows[0]["accountbook_code"].ToString() == "")
            {
                // These rows are always passed as SALE, with the original payment key parsed to
                // int, while ADDNEW or EDIT again follows accountbook_code.
                rt.SetAccount(GVar.Db, dt,
                    BizMode.SALE, SaveMode.ADDNEW, int.Parse(sOldNidx), false, false);
            }
            else
            {
                rt.SetAccount(GVar.Db, dt,
                    BizMode.SALE, SaveMode.EDIT, int.Parse(sOldNidx), false, false);
            }
        }

        // 1. Key를 찾는다. '매출 매입
        // 2. 수금 출금의 수정된 일련번호를 알아낸다.
        private string FindKey(string _sKey)
        {
            // Stays "-1" when no receive row matches.
            string sResult = "-1";

            string sSql = " select a.nidx from receive as a ";
            // A receive row matches when its ocode, dealdate, ccode and dealtype all equal those
            // of the payment row with the given key. int.Parse throws FormatException on a
            // non-numeric key.
            sSql += " inner join payment as b on (a.ocode = b.ocode ";
            sSql += " and a.dealdate = b.dealdate ";
            sSql += " and a.ccode = b.ccode ";
            sSql += " and a.dealtype = b.dealtype ";
            sSql = sSql + " and b.nidx = " + int.Parse(_sKey).ToString() + ")";


            DataTable dt = GVar.Db.GetDataTable(sSql);

            if (dt.Rows.Count > 0)
            {
                // With several matches the first returned row wins, and since the query has no
                // ORDER BY, the database decides which row that is.
                sResult = dt.Rows[0]["nidx"].ToString();
            }

            return sResult;
        }

    }

}             
