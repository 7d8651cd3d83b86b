/*
 * Turns a table of bank log deposits into customer receipt records and saves them. The caller's
 * bank log rows are shown in the grid with a computed current balance. LoadDataTable supplies the
 * receipt column layout, and AssignData fills it with one receipt row per bank log row, in the
 * same order. On save, IsValid checks every row's date against the closing date and the past-day
 * permission. Each row is then either inserted as a new receipt and linked back to its bank log
 * entry, or, with the web link option on, linked to a matching receipt already recorded. Receipt
 * row i and bank log row i are paired by index throughout saving.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using AxKisPosAgentLib;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using Microsoft.Win32;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;

namespace J3Main
{
    /// <summary>
    /// BankbookCMSRecvSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BankbookCMSRecvSaveWindow : Window
    {
        public SaveWindowDelegate CallerHandler { private get; set; }
        public SaveWindowDelegate DeleteHandler { private get; set; }

        private const int CODE_MAX_LENGTH = 4;
        /// <summary>
        /// Used for the receipt insert (InsertRow_Biz) and the follow-up account posting
        /// (SetAccount) of each saved row.
        /// </summary>
        DbObject.RecvPayTable m_dbObject;
        private enum ReceiveTaxType
        {
            NONE,
            ISSUED, // 발행 ( 입출금거래에서 발행여부 추가 )
        }

        /// <summary>
        /// Receipt rows built by AssignData; their columns come from the query in LoadDataTable.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Bank log rows passed in by the caller; grid source, and row i supplies the link code for
        /// receipt row i when saving.
        /// </summary>
        private DataTable m_dtTable_BankLog;
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        /// <summary>
        /// Set by SetToDay and read by CheckChangeDayYn to decide whether dates before today are
        /// accepted.
        /// </summary>
        private bool m_bPastDayInputYn;
        private DateTime m_DtToday;

        /// <summary>
        /// Keeps the caller's table as is and loads per-user form and grid settings keyed by this
        /// window's type name.
        /// </summary>
        public BankbookCMSRecvSaveWindow(DataTable _dt)
        {
            InitializeComponent();
            m_dtTable_BankLog = _dt;
            m_dbObject = new DbObject.RecvPayTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        /// <summary>
        /// Order matters: common setup may reject the window, the grid must be styled before it
        /// gets data, and the receipt layout must load before saving is possible.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }
            InitSpread();
            SetToDay();
            if (m_dtTable_BankLog != null)
            {
                foreach (DataRow dr in m_dtTable_BankLog.Rows)
                {
                    // Current balance is the previous balance minus amount and discount, e.g.
                    // 100000 - 30000 - 1000 = 69000.
                    dr["cur_bal"] = GMod.ConvertToDouble(dr["before_bal"]) - GMod.ConvertToDouble(dr["amount"]) - GMod.ConvertToDouble(dr["dc"]);
                }
                dataGrid1.ItemsSource = m_dtTable_BankLog;
            }
            // A null result from the receipt query closes the window, since AssignData needs that
            // table's columns.
            if (!LoadDataTable("-1"))
            {
                Close();
                return;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            fbEmployees.Focus();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }

        #region InitSpread
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
            dataGrid1.SetColumnTypeNumber("before_bal", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("amount", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("cur_bal", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("before_bal", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("amount", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("dc", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("cur_bal", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);
        }
        #endregion

        #region DataViewBase EventHandler

        /// <summary>
        /// When Enter moved the cursor, a column that cannot be edited is skipped, so Enter walks
        /// only through editable cells.
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (!this.IsLoaded)
                return;
            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid1.IsEnterKeyPressed)
                return;
            if (!IsTabStopColumn(e.NewColumn.FieldName))
                dataview.MoveNextCell();
        }

        // Tab 정지열 정의
        private bool IsTabStopColumn(string _fieldName)
        {
            // Columns whose AllowEditing is Default or True count as stops; missing columns and
            // ones set to False do not.
            bool bRst = true;

            if (dataGrid1.Columns[_fieldName] == null)  // 없는 column 정보 가져오기 요청시 null 반환
                return false;
            if ((DevExpress.Utils.DefaultBoolean)dataGrid1.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
                bRst = false;

            return bRst;
        }

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            dataGrid1.RowChangedSelection(e);
        }

        #endregion

        #region TableView EventHandler
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object newValue = e.Value;
            DataRow dr = ((DataRowView)e.Row).Row;
            // A cleared cell, except in dc, gets the database's non-null default for that column
            // type; dc alone may stay null.
            if (newValue == DBNull.Value && !(new string[] { "dc" }).Contains(e.Column.FieldName))
            {
                newValue = GVar.Db.GetDbNotNullValue(m_dtTable.Columns[e.Column.FieldName].DataType);
                dr[e.Column.FieldName] = newValue;
            }

            // Checks reference and value equality; an unchanged value triggers no recalculation.
            if (e.OldValue == newValue || e.OldValue.Equals(newValue))
                return;
            // Only a discount edit changes the balance, using the same formula as on load.
            if (e.Column.FieldName == "dc")
                dr["cur_bal"] = GMod.ConvertToDouble(dr["before_bal"]) - GMod.ConvertToDouble(dr["amount"]) - GMod.ConvertToDouble(dr["dc"]);
        }

        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            // Opens an editor as soon as the grid gets focus, so typing starts right away when the
            // receipt table has rows.
            if (m_dtTable != null && m_dtTable.Rows.Count >= 1 && dataview.ActiveEditor == null)
            {
                dataview.ShowEditor();
            }
        }

        // 에디터 표시 바로전에 발생
        private void dataview_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // A discount cell that holds null cannot be opened for editing.
            if (e.Column == col_dc && e.Value == DBNull.Value)
            {
                e.Cancel = true;
            }
        }

        #endregion

        #region LoadDataTable
        /// <summary>
        /// Selects one receipt with its customer, staff, bill, card, bankbook and site names by
        /// nidx. The result's columns are also the row layout AssignData fills. oldtot and oldpoint
        /// are derived from amount, dc and points, and the customer balances come out as net
        /// differences: arrear 500 and receivable 200 give cur_arrear 300 and cur_recvbl -300.
        /// </summary>
        private Boolean LoadDataTable(string _code)
        {
            string strSql = string.Empty;
            strSql += " select ";
            strSql += " m.nidx, m.dealdate, ";
            strSql += " m.ocode, m.ccode, c.comp_alias, c.comp_name, ";
            strSql += " m.amount, m.total, m.dc, m.dealtype, ";
            strSql += " m.fee, m.subcode, m.submemo, ";
            strSql += " m.expiredate, m.charge_code, ";
            strSql += " e3.name as charge_name, m.remarks, ";
            strSql += " m.dealidx, m.input_type, ";
            strSql += " m.billnote_code, bi.code as billnote_name, ";
            strSql += " m.card_code, cc.name as card_name, ";
            strSql += " m.bankbook_code, bb.name as bank_name, ";
            // 포인트 등록시 추가
            strSql += " m.`savepoint`, ";
            strSql += " m.usepoint, ";
            // 포인트 수정 마감 체크 기준
            strSql += " m.amount + m.dc + m.usepoint as oldtot, ";
            strSql += " m.usepoint - m.`savepoint` as oldpoint, ";
            // 포인트 etc
            strSql += " m.gcode, ct.const_name as const_name, ";
            strSql += " m.accountbook_code,";
            strSql += " m.data_creator, e2.name as data_creator_name, ";
            strSql += " m.data_updater, e3.name as data_updater_name, ";
            strSql += " m.data_updated, m.data_created,";
            strSql += " c.cur_arrear - c.cur_recvbl as cur_arrear, c.cur_recvbl - c.cur_arrear  as cur_recvbl, m.taxno, m.userstype, ";
            strSql += " m.b_logcode";
            strSql += " ,m.ret_pair_nidx, m.approvaltype, m.changemoney";
            strSql += " from receive AS m ";
            strSql += " inner join customers AS c on m.ccode = c.code ";
            strSql += " left join employees AS e1 on m.data_updater = e1.code ";
            strSql += " left join employees AS e2 on m.data_creator = e2.code ";
            strSql += " left join employees AS e3 on m.charge_code = e3.code ";
            strSql += " LEFT JOIN billnote AS bi ON m.billnote_code = bi.code ";
            strSql += " LEFT JOIN credit_card AS cc on m.card_code = cc.nidx ";
            strSql += " LEFT JOIN bankbook AS bb on m.bankbook_code = bb.nidx ";
            strSql += " LEFT JOIN constrt AS ct ON m.gcode = ct.code ";
            // The key is concatenated into the SQL text; the window itself passes "-1".
            strSql += " where m.nidx = " + _code;

            // Null here means the query failed; an empty table is accepted.
            m_dtTable = GVar.Db.GetDataTable(strSql, true, false);     // 입급
            if (m_dtTable == null)
                return false;

            return true;
        }
        #endregion

        #region AssignData
        /// <summary>
        /// Rebuilds the receipt rows from scratch on every save, one per bank log row in the same
        /// order, with deal type 2. Total is amount plus discount, e.g. 50000 + 500 = 50500. Point,
        /// fee and link fields start at zero. It always returns true.
        /// </summary>
        private Boolean AssignData()
        {
            m_dtTable.Clear();
            foreach (DataRow bankLogRow in m_dtTable_BankLog.Rows)
            {
                DataRow newRow = m_dtTable.NewRow();
                newRow["dealtype"] = 2;
                newRow["amount"] = bankLogRow["amount"];
                newRow["dc"] = bankLogRow["dc"];
                newRow["total"] = GMod.ConvertToDouble(newRow["amount"]) + GMod.ConvertToDouble(newRow["dc"]);
                newRow["fee"] = 0;

                newRow["savepoint"] = 0;
                newRow["usepoint"] = 0;

                newRow["ccode"] = bankLogRow["ccode"];
                newRow["ocode"] = GVar.LoginUser.OfficeCode;
                newRow["dealdate"] = bankLogRow["dealdate"];
                newRow["bankbook_code"] = bankLogRow["bankbook_code"];
                // With no employee chosen, the person in charge is stored as 0.
                if (fbEmployees.Code != "")
                {
                    newRow["charge_code"] = fbEmployees.Code;
                }
                else
                {
                    newRow["charge_code"] = 0;
                }

                newRow["dealidx"] = DBNull.Value;

                newRow["data_creator"] = GVar.LoginUser.UserCode;
                newRow["data_creator_name"] = GVar.LoginUser.UserName;
                newRow["data_updater"] = GVar.LoginUser.UserCode;
                newRow["data_updater_name"] = GVar.LoginUser.UserName;
                newRow["input_type"] = DataInputPath.BANKBOOKLOG;
                newRow["subcode"] = bankLogRow["bankbook_code"];
                newRow["submemo"] = bankLogRow["submemo"];
                newRow["remarks"] = txtRemarks.Text;
                newRow["gcode"] = 0;
                newRow["b_logcode"] = bankLogRow["code"];
                newRow["ret_pair_nidx"] = 0;
                newRow["approvaltype"] = 0;
                newRow["changemoney"] = 0;
                newRow["userstype"] = "";

                //포인트 설정 시 적립금 계산하여 세팅
                if (GVar.ConfigDB.AddonPointManage && GMod.ConvertToInt(bankLogRow["pt_index"]) == 1 )
                    newRow["savepoint"] = Math.Round(GMod.ConvertToDouble(bankLogRow["amount"]) * (GMod.ConvertToDouble(bankLogRow["pt_cash"]) / 100.0));
                m_dtTable.Rows.Add(newRow);
            }

            return true;
        }
        #endregion

        #region Button EventHandler
        /// <summary>
        /// Moves focus off the grid first, so any open cell editor closes before the rows are
        /// rebuilt and checked.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (btnSave.IsFocused == false)
                btnSave.Focus();
            if (AssignData() == false) return;
            if (IsValid() == false) return;

            
            // Index into m_dtTable_BankLog; it stays in step with the foreach because both tables
            // have the same row order.
            var stackIdx = 0;
            // An empty copy of the receipt layout; cleared each pass so SetAccount only ever sees
            // the current row.
            DataTable dtTable = m_dtTable.Clone();
            foreach (DataRow dr in m_dtTable.Rows)
            {
                dtTable.Clear();

                if (GVar.ConfigDB.AddonWeblink)
                {
                    //입금건 찾아서 세팅
                    var recvId = FindReceiveCMS(GMod.ConvertToInt(dr["ccode"]), GMod.ConvertToInt(dr["bankbook_code"]), GMod.ConvertToDouble(dr["total"]));
                    // -1 means no unlinked matching receipt was found, so a new one is inserted as
                    // without the web link option.
                    if (recvId == -1)
                    {
                        // A failure stops the loop at once; rows saved in earlier passes stay
                        // saved.
                        if (!DbInsert(dr, m_dtTable_BankLog.Rows[stackIdx]["code"].ToString()))
                        {
                            MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                            return;
                        }
                        dtTable.Rows.Add(dr.ItemArray);
                        m_dbObject.SetAccount(GVar.Db, dtTable, BizMode.SALE, SaveMode.ADDNEW, -1,false,false);
                    }
                    else
                    {
                        //입금건 update
                        if (!UpdateBankLogLink(GMod.ConvertToInt(m_dtTable_BankLog.Rows[stackIdx]["code"]), recvId))
                        {
                            MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                            return;
                        }
                    }
                }
                else
                {
                    if (!DbInsert(dr, m_dtTable_BankLog.Rows[stackIdx]["code"].ToString()))
                    {
                        MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                        return;
                    }
                    dtTable.Rows.Add(dr.ItemArray);
                    m_dbObject.SetAccount(GVar.Db, dtTable, BizMode.SALE, SaveMode.ADDNEW, -1,false,false);
                }
                 
                stackIdx++;
            }

            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
            // Setting DialogResult closes the window and reports success to the caller.
            this.DialogResult = true;
        }
        #endregion

        #region IsValid
        /// <summary>
        /// Each row's deal date must be after the last closing date and pass the past-day check;
        /// the first failing row shows its message and stops the save.
        /// </summary>
        private bool IsValid()
        {
            string fieldName = string.Empty;
            fieldName = "dealdate";
            foreach (DataRow dr in m_dtTable.Rows)
            {
                var cmpDate = Convert.ToDateTime(dr[fieldName]);

                if (DateTime.Compare(cmpDate, GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    MessageBox.Show(String.Format(J3Main.Properties.Resources.Str05031, GVar.ConfigDB.LastClosingDate), J3Main.Properties.Resources.Str01055);
                    return false;
                }
                if (CheckChangeDayYn(cmpDate) == false)
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str05032, J3Main.Properties.Resources.Str05033);
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Returns the customer's stored receivable column as is, or 0 when no customer row
        /// matches. An empty code becomes -1, while any other non-numeric code makes int.Parse
        /// throw.
        /// </summary>
        private double GetRecvPayPrice(string _code)
        {
            string strSql;
            double cur_balance = 0.0;

            if (_code == "")
                _code = "-1";

            strSql = " SELECT a.cur_arrear, a.cur_recvbl FROM customers as a";
            strSql += " WHERE a.code = " + int.Parse(_code).ToString();

            DataTable rs = GVar.Db.GetDataTable(strSql, true, false);
            if (rs.Rows.Count > 0)
            {
                DataRow dr = rs.Rows[0];
                cur_balance = double.Parse(dr["cur_recvbl"].ToString());
            }
            else
            {
                cur_balance = 0.0;
            }

            return cur_balance;
        }
        #endregion

        #region DbInsert
        /// <summary>
        /// Sets the receipt's receivable to the customer's balance minus this total before
        /// inserting. For example, 80000 - 50500 gives 29500. After the insert, the new nidx is
        /// read back from the row and written to the bank log entry.
        /// </summary>
        private bool DbInsert(DataRow _dr, string _banklinkcode)
        {
            string strInsCode = string.Empty;
            string strSql = string.Empty;
            string pk = string.Empty;

            pk = "nidx";

            _dr["cur_recvbl"] = GetRecvPayPrice(_dr["ccode"].ToString()) - (double)_dr["total"];

            if (false == m_dbObject.InsertRow_Biz(_dr, true, BizMode.SALE, true))
                return false;

            // The insert fills the nidx column of the row, which is the receipt key linked into
            // bank_log.
            strInsCode = _dr[pk].ToString();

            //송금신청 연결정보 갱신
            strSql = "UPDATE bank_log SET linkcode = " + strInsCode + ", linktype = 1";
            strSql += ", data_updater = " + GVar.LoginUser.UserCode;
            strSql += " WHERE code = " + _banklinkcode;
            // An update that touches no row counts as a failure, so an unknown bank log code fails
            // the save.
            if (GVar.Db.ExecuteNonQuery(strSql) <= 0)
                return false;

            return true;
        }
        #endregion

        #region Window PreviewKeyDown
        /// <summary>
        /// F2 with no modifier keys acts like clicking Save, but only while the button is enabled.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None && this.btnSave.IsEnabled)
            {
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
                return;
            }
        }
        #endregion

        #region SetToday
        /// <summary>
        /// Uses the database server's current date when the query returns a table and the local
        /// clock otherwise. It also reads once whether the user may enter past-dated receipts.
        /// </summary>
        private void SetToDay()
        {
            DateTime dtToday = DateTime.Now;
            string strSql = string.Empty;
            DataTable dataTable = null;

            strSql = "SELECT CURDATE() as today";
            dataTable = GVar.Db.GetDataTable(strSql, true, false);
            if (dataTable != null)
                dtToday = (DateTime)dataTable.Rows[0]["today"];

            m_DtToday = dtToday;
            m_bPastDayInputYn = GVar.Auth.CheckAuth("RecvPayPastDay_SALE", DbObject.AuthorityType.VIEW_OR_USE, false, true, false);
        }

        /// <summary>
        /// 과거 날짜 수정 방지하도록 체크
        /// </summary>
        /// <param name="_datetime"></param>
        /// <returns></returns>
        private bool CheckChangeDayYn(DateTime _datetime)
        {
            bool chkBool = true;

            // Dates before today fail only without the past-day permission. CURDATE has no time
            // part, so any time on today's date passes.
            if ((m_bPastDayInputYn == false) && _datetime < m_DtToday)
                chkBool = false;

            return chkBool;
        }

        #endregion
        #region CMS입금거래 찾기
        /// <summary>
        /// Looks for a CMS receipt (cms_yn = 1, deal type 2) dated yesterday or today by the local
        /// clock. The receipt must have the same customer, bankbook and exact total, and no bank
        /// log row may already link to it, which the left join with bl.code IS NULL ensures. It
        /// returns that receipt's nidx, or -1 when there is none.
        /// </summary>
        int FindReceiveCMS(int _ccode,int _bankbook_code,double _total)
        {
            DateTime dtToday = DateTime.Now;
            DateTime dtbeforeToday = dtToday.AddDays(-1);
            string strSql = "SELECT r.nidx";
            strSql += " FROM receive r";
            strSql += " LEFT JOIN bank_log bl ON r.nidx = bl.linkcode AND bl.linktype = 1";
            strSql += " WHERE r.dealdate BETWEEN '"+ dtbeforeToday.ToString("yyyy-MM-dd") + "' AND '"+dtToday.ToString("yyyy-MM-dd")+"'";
            strSql += " AND r.dealtype = 2";
            strSql += $" AND r.ccode = {_ccode} AND r.total = {_total} AND r.bankbook_code = {_bankbook_code} AND r.cms_yn = 1";
            strSql += " AND bl.code IS NULL";
            
            var dr = GVar.Db.GetDataRow(strSql);
            if (dr == null)
                return -1;
            return GMod.ConvertToInt(dr["nidx"]);

        }
        #endregion
        #region 입금거래에 bank_log 정보 업데이트
        /// <summary>
        /// Links both ways: the receipt gets the bank log code, then the bank log entry gets the
        /// receipt nidx with link type 1. It returns false at the first update that affects no row.
        /// </summary>
        bool UpdateBankLogLink(int _banklogcode,int _linkcode)
        {
            string strSql = string.Format("UPDATE receive SET b_logcode = {0}", _banklogcode);
            strSql += ", data_updater = " + GVar.LoginUser.UserCode;
            strSql += string.Format(" WHERE nidx = {0}",_linkcode);
            if (GVar.Db.ExecuteNonQuery(strSql) <= 0)
                return false;

            //송금신청 연결정보 갱신
            strSql = "UPDATE bank_log SET linkcode = " + _linkcode.ToString() + ", linktype = 1";
            strSql += ", data_updater = " + GVar.LoginUser.UserCode;
            strSql += " WHERE code = " + _banklogcode.ToString();
            if (GVar.Db.ExecuteNonQuery(strSql) <= 0)
                return false;

            return true;
        }
        #endregion
    }
}
