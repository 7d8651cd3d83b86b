/*
 * Moves a customer's records to another customer. The user picks a source (fbCustomer1) and a
 * target (fbCustomer2), and IsValidInput loads both customer rows into m_tableCustomers and the
 * mListCustomer lists and checks them. NewCode then queries the source's deals, orders, tax
 * invoices and receipts/payments and reassigns each row's records to the target through Update, in
 * four ordered levels, with RollBack undoing the earlier levels when one returns -1. Afterwards it
 * moves the login credentials and shop links and recomputes stored balances through
 * CurrentBalanceRepair and OfficeCurrentBalanceRepair, which write changes to a dated log file
 * through AddLog. m_iPosition, set by the radio buttons, decides whether only the sale side (1) or
 * also the buy side (2) is moved.
 */
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace J3Main
{
    /// <summary>
    /// CopyCustomersWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CopyCustomersWindow : System.Windows.Window
    {
        #region 변수
        //현재 설정값
        IConfigManager m_cfgForm;
        /// <summary>
        /// Holds the source and target customer rows loaded by IsValidInput, with biztype already
        /// reduced to a 'T'/'F' flag; BackUpCode selects from it by code.
        /// </summary>
        private DataTable m_tableCustomers;
        /// <summary>
        /// Source code at index 0 and target code at index 1. IsValidInput clears and rebuilds it
        /// on every validation, so it holds both codes only after both finder boxes are filled.
        /// </summary>
        private List<string> mListCustomerCode = new List<string>();
        #endregion
        #region 리스트

        /// <summary>
        /// Display names for the document kinds, kept in the same order as mListTableMaster so that
        /// one index gives the matching name for a progress message.
        /// </summary>
        private List<string> mListTableName = new List<string>();
        /// <summary>
        /// Master tables in fixed order: four sale tables, then four buy tables, then customers at
        /// index 8. BackUpCode walks this list by index, so the order decides which tables each
        /// mode moves.
        /// </summary>
        private List<string> mListTableMaster = new List<string>();
        /// <summary>
        /// Detail tables aligned index by index with mListTableMaster; an empty entry marks a
        /// master with no detail table, which keeps later indices aligned.
        /// </summary>
        private List<string> mListTableDetail = new List<string>();
        /// <summary>
        /// Rows of m_tableCustomers whose code matches the source. NewCode reads element 0 for the
        /// credentials it moves, so it depends on IsValidInput having found that row.
        /// </summary>
        private List<DataRow> mListCustomer1 = new List<DataRow>();
        /// <summary>
        /// Rows of m_tableCustomers whose code matches the target; NewCode takes the target code
        /// for the credential update from element 0.
        /// </summary>
        private List<DataRow> mListCustomer2 = new List<DataRow>();
        #endregion
        /// <summary>
        /// Mode flag: 1 moves only sale-side records and 2 also moves buy-side records. It chooses
        /// the UNION branches in NewCode and the table count in BackUpCode, and it is the biztype
        /// value that IsValidInput requires.
        /// </summary>
        int m_iPosition = 1;
        #region 폼지정사항
        /// <summary>
        /// 클래스 초기화
        /// </summary>
        public CopyCustomersWindow()
        {
            // The form has to be built before GMod.WindowLoadedCommon and InitControl use its
            // controls.
            InitializeComponent();

            //폼 설정 클래스 초기화
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared load step fails, the window closes before InitControl runs, so the
            // table lists are never filled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { this.Close(); return; }

            // InitControl appends to the table lists without clearing them, so it relies on this
            // handler running once per window.
            InitControl();
        }
        #endregion

        /// <summary>
        /// 기본처리
        /// </summary>
        private void InitControl()
        {
            // Setting IsChecked from code does not raise Click, so the mode is set here directly
            // rather than through RadioClick.
            m_iPosition = 1;
            this.rdoCustTpye1.IsChecked = true;
            CustomersFindWindow.Params parms = new CustomersFindWindow.Params();
            parms.Ocode = GVar.LoginUser.OfficeCode;
            parms.IsAllowMultiSelect = false;
            parms.BizMode = BizMode.SALE;
            parms.IsCopyCustomer = true;
            // Both finder boxes get the same Params instance, so a later change to it would affect
            // both; RadioClick avoids this by assigning a fresh instance.
            this.fbCustomer1.Parms = parms;
            this.fbCustomer2.Parms = parms;

            // Sale masters take indices 0 to 3. BackUpCode in mode 1 loops while j < 5 - 1 and so
            // visits exactly these four.
            mListTableMaster.Add("sale_m");
            mListTableMaster.Add("sale_ord_m");
            mListTableMaster.Add("sale_tax_m");
            mListTableMaster.Add("receive");

            // Buy masters take indices 4 to 7. Mode 2 uses a maximum of 9, so the loop reaches
            // index 7 and all eight document tables are visited.
            mListTableMaster.Add("buy_m");
            mListTableMaster.Add("buy_ord_m");
            mListTableMaster.Add("buy_tax_m");
            mListTableMaster.Add("payment");

            mListTableDetail.Add("sale_d");
            mListTableDetail.Add("sale_ord_d");
            mListTableDetail.Add("sale_tax_d");
            // The receive table has no detail table; this empty string keeps the buy entries at
            // the same indices as their masters.
            mListTableDetail.Add("");

            mListTableDetail.Add("buy_d");
            mListTableDetail.Add("buy_ord_d");
            mListTableDetail.Add("buy_tax_d");
            mListTableDetail.Add("");

            // customers sits at index 8, past the last index BackUpCode's loop reaches in either
            // mode.
            mListTableMaster.Add("customers");
            mListTableName.Add("매출");
            mListTableName.Add("수주");
            mListTableName.Add("세금계산서(매출)");
            mListTableName.Add("입금");
            mListTableName.Add("매입");
            mListTableName.Add("발주");
            mListTableName.Add("세금계산서(매입)");
            mListTableName.Add("출금");
            mListTableName.Add("거래처");
            // Each lambda captures a fixed position so one handler serves both radio buttons; 1
            // means sale only and 2 means sale plus buy.
            rdoCustTpye1.Click += (sender, e) => RadioClick(sender, e, 1);
            rdoCustTpye2.Click += (sender, e) => RadioClick(sender, e, 2);
        }

        /// <summary>
        /// Maps the clicked radio button to m_iPosition and to a finder BizMode, then rebuilds both
        /// finder parameter sets. Position 2 uses BizMode.BOTH, matching the customers that
        /// IsValidInput requires in that mode. Any other position leaves m_iPosition as it was and
        /// uses SALE.
        /// </summary>
        private void RadioClick(object sender, RoutedEventArgs e, int position)
        {
            BizMode _bizmode = BizMode.SALE;
            switch (position)
            {
                case 1:
                    m_iPosition = 1;
                    _bizmode = BizMode.SALE;
                    break;
                case 2:
                    m_iPosition = 2;
                    _bizmode = BizMode.BOTH;
                    break;
            }

            // A new Params object is built so the two finder boxes never share an instance that
            // was changed after assignment.
            CustomersFindWindow.Params parms = new CustomersFindWindow.Params();
            parms.Ocode = GVar.LoginUser.OfficeCode;
            parms.IsAllowMultiSelect = false;
            parms.BizMode = _bizmode;
            parms.IsCopyCustomer = true;
            this.fbCustomer1.Parms = parms;
            this.fbCustomer2.Parms = parms;
        }

        #region 폼지정사항

        /// <summary>
        /// 화면 닫기
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Stores the window settings through the same config object that was loaded in the
            // constructor.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        #endregion

        /// <summary>
        /// 해당 윈도우가 화면에 출력 완료되었을 때 발생하는 이벤트
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// NewCode runs synchronously on the UI thread. The close button is re-enabled here
        /// whatever the outcome, including when validation fails or NewCode finds no rows.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Validation must run first: it fills mListCustomer1 and mListCustomer2, which NewCode
            // reads after its loop.
            if (IsValidInput()) { NewCode(); }
            btnClose.IsEnabled = true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 이전 코드 갱신
        /// </summary>
        private void NewCode()
        {
            // Disabled so the window cannot be closed during the move; the success path, the catch
            // block and btnOK_Click each re-enable it.
            btnClose.IsEnabled = false;
            string sql = null;
            // Rows per sale deal (no = 1), one for each order, tax invoice and receipt key it links
            // to. All UNION ALL branches keep the same nine columns in the same order, so Update
            // can read any row by name.
            sql = "SELECT 1 as no, sm.midx AS sm_midx, sd.seq AS sd_seq, sd.taxno AS sd_taxno, r.nidx AS r_nidx, st.midx AS st_midx, st.etax_appv_no, sod.midx AS sod_midx, sod.seq AS sod_seq";
            sql += " FROM sale_m AS sm";
            sql += " INNER JOIN sale_d AS sd ON sm.midx = sd.midx";
            sql += " LEFT JOIN receive AS r ON sm.midx = r.dealidx";
            sql += " LEFT JOIN sale_tax_m AS st ON sd.taxno = st.midx";
            // An order line is matched to the deal line it was turned into through dest_midx and
            // dest_seq, so sod_midx carries the order master linked to this deal line.
            sql += " LEFT JOIN sale_ord_sd AS sod ON sm.midx = sod.dest_midx AND sd.seq = sod.dest_seq";
            sql += " WHERE";
            // The source code is inserted without quotes, so it must be numeric text; IsValidInput
            // has already checked that it is not empty.
            sql += string.Format(" sm.ccode = {0}", this.fbCustomer1.Code);
            // Grouping by every linked key keeps one row per distinct combination, so each receipt,
            // tax invoice and order line linked to a deal gets its own row.
            sql += " GROUP BY sm.midx, sd.seq, sd.taxno, r.nidx, st.midx, st.etax_appv_no, sod.midx, sod.seq";
            sql += " UNION ALL";
            // Adds every sale order master of the source, including orders with no deal. Only the
            // sod_midx column is filled, so for example the row (1, '', ..., 42, '') updates
            // sale_ord_m 42 at level 1, and levels 2 to 4 build no SQL and return 0.
            sql += " SELECT 1 AS NO, '', '', '','','','',sm.midx, ''  FROM sale_ord_m AS sm";
            sql += " WHERE";
            sql += string.Format(" sm.ccode = {0}", this.fbCustomer1.Code);
            sql += " GROUP BY sm.midx";

            // In mode 2 the buy side is added with no = 2 and the same column aliases, so Update
            // and RollBack read buy rows through the sale column names.
            if (m_iPosition == 2)
            {
                sql += " UNION ALL";
                sql += " SELECT 2 as no, bm.midx AS sm_midx, bd.seq AS sd_seq, bd.taxno AS sd_taxno, p.nidx AS r_nidx, bt.midx AS st_midx, bt.etax_appv_no, bod.midx AS sod_midx, bod.seq AS sod_seq";
                sql += " FROM buy_m AS bm";
                sql += " INNER JOIN buy_d AS bd ON bm.midx = bd.midx";
                sql += " LEFT JOIN payment AS p ON bm.midx = p.dealidx";
                sql += " LEFT JOIN buy_tax_m AS bt ON bd.taxno = bt.midx";
                sql += " LEFT JOIN buy_ord_sd AS bod ON bm.midx = bod.dest_midx AND bd.seq = bod.dest_seq";
                sql += " WHERE";
                sql += string.Format(" bm.ccode = {0}", this.fbCustomer1.Code);
                sql += " GROUP BY bm.midx, bd.seq, bd.taxno, p.nidx, bt.midx, bt.etax_appv_no, bod.midx, bod.seq";
                sql += " UNION ALL";
                sql += " SELECT 2 AS NO, '', '', '','','','',bbm.midx, ''  FROM buy_ord_m AS bbm";
                sql += " WHERE";
                sql += string.Format(" bbm.ccode = {0}", this.fbCustomer1.Code);
                sql += " GROUP BY bbm.midx";
            }

            // Receipts not attached to any deal are added with only r_nidx filled, so for these
            // rows only level 3 issues an update.
            sql += " UNION ALL";
            sql += " SELECT 1 AS NO, '', '', '', r2.nidx,'','', '', ''";
            sql += " FROM receive AS r2";
            sql += string.Format(" WHERE r2.ccode = {0} AND r2.dealidx IS NULL", this.fbCustomer1.Code);
            sql += " GROUP BY r2.nidx";

            // Same as the unattached receipts above, for payments with no deal, and only in mode
            // 2.
            if (m_iPosition == 2)
            {
                sql += " UNION ALL";
                sql += " SELECT 2 AS NO, '', '', '', p2.nidx,'','', '', ''";
                sql += " FROM payment AS p2";
                sql += string.Format(" WHERE p2.ccode = {0} AND p2.dealidx IS NULL", this.fbCustomer1.Code);
                sql += " GROUP BY p2.nidx";
            }

            // When the query returns null nothing is moved and no message is shown; btnOK_Click
            // re-enables the close button afterwards.
            DataTable table = GVar.Db.GetDataTable(sql, true, false);
            if (table != null)
            {
                m_totalProgressBar.Minimum = 0;
                m_totalProgressBar.Value = 0;
                double curpos = 0;
                // The delegate wraps ProgressBar.SetValue. Invoking it at Background priority lets
                // pending higher-priority dispatcher work such as rendering run first, so the bar
                // redraws while this loop holds the UI thread.
                UpdateProgressBarDelegate updatePbDelegate = new UpdateProgressBarDelegate(m_totalProgressBar.SetValue);
                try
                {
                    // With zero rows the method does nothing more: it moves no credentials,
                    // repairs no balances and shows no completion message.
                    if (table.Rows.Count > 0)
                    {
                        m_totalProgressBar.Maximum = table.Rows.Count;
                        bool bMiddle = false;
                        lbMessage.Content = string.Format("전체 : {0}  진행중 : {1}", m_totalProgressBar.Maximum, curpos);
                        this.Dispatcher.Invoke(updatePbDelegate,
                System.Windows.Threading.DispatcherPriority.Background,
                   new object[] { System.Windows.Controls.ProgressBar.ValueProperty, curpos });

                        for (int i = 0; i < table.Rows.Count; i++)
                        {
                            DataRow row = table.Rows[i];
                            // The no column tells the sale side (1) from the buy side (2). Other
                            // values fall through the switch, but the balance repair below still
                            // runs for that row.
                            switch (GMod.ConvertToInt(row["no"].ToString()))
                            {
                                case 1:
                                    // A row whose etax_appv_no is non-empty is skipped entirely,
                                    // so its order, invoice, receipt and deal all keep the source
                                    // customer. Padded rows carry '' here and are processed.
                                    if (string.IsNullOrEmpty(row["etax_appv_no"].ToString()))
                                    {
                                        // Levels run in this order: order, tax invoice, receipt,
                                        // then deal. Only -1 stops the chain. RollBack gets the
                                        // failing level and resets the levels before it; for
                                        // example, a -1 at level 3 resets the order and the tax
                                        // invoice.
                                        if (Update(row, 1) != -1)
                                        {
                                            if (Update(row, 2) != -1)
                                            {
                                                if (Update(row, 3) != -1)
                                                {
                                                    if (Update(row, 4) == -1)
                                                    {
                                                        RollBack(row, 4);
                                                    }
                                                }
                                                else { RollBack(row, 3); }
                                            }
                                            else { RollBack(row, 2); }
                                        }
                                    }
                                    break;
                                // Same chain as case 1, for the buy tables behind the same column
                                // names.
                                case 2:
                                    if (string.IsNullOrEmpty(row["etax_appv_no"].ToString()))
                                    {
                                        if (Update(row, 1) != -1)
                                        {
                                            if (Update(row, 2) != -1)
                                            {
                                                if (Update(row, 3) != -1)
                                                {
                                                    if (Update(row, 4) == -1)
                                                    {
                                                        RollBack(row, 4);
                                                    }
                                                }
                                                else { RollBack(row, 3); }
                                            }
                                            else { RollBack(row, 2); }
                                        }
                                    }
                                    
                                    break;
                            }
                            // Balances for both customers are recomputed after every row, not once
                            // at the end, so each row adds several balance queries. "0000-00"
                            // selects the opening-balance month 000000 and turns off the date
                            // filter.
                            CurrentBalanceRepair("0000-00", DateTime.Now.ToString("yyyy-MM-dd"), GMod.ConvertToInt(this.fbCustomer1.Code));
                            CurrentBalanceRepair("0000-00", DateTime.Now.ToString("yyyy-MM-dd"), GMod.ConvertToInt(this.fbCustomer2.Code));
                            // Office-level balances are kept only when this add-on is enabled, so
                            // they are repaired only then.
                            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                            {
                                OfficeCurrentBalanceRepair("0000-00", DateTime.Now.ToString("yyyy-MM-dd"), GMod.ConvertToInt(this.fbCustomer1.Code));
                                OfficeCurrentBalanceRepair("0000-00", DateTime.Now.ToString("yyyy-MM-dd"), GMod.ConvertToInt(this.fbCustomer2.Code));
                            }
                            curpos++;
                            lbMessage.Content = string.Format("전체 : {0}  진행중 : {1}", m_totalProgressBar.Maximum, curpos);
                            this.Dispatcher.Invoke(updatePbDelegate,
                     System.Windows.Threading.DispatcherPriority.Background,
                        new object[] { System.Windows.Controls.ProgressBar.ValueProperty, curpos });
                        }

                        // The source's login id and password go to the target after all rows are
                        // moved. The values come from the in-memory row and are escaped, and the
                        // target code comes from mListCustomer2.
                        sql = string.Format("UPDATE customers AS c SET c.login_id = '{0}', c.login_passwd = '{1}' WHERE c.code = {2}"
                                , EscapeSqlValue(mListCustomer1[0]["login_id"].ToString())
                                , EscapeSqlValue(mListCustomer1[0]["login_passwd"].ToString())
                                , mListCustomer2[0]["code"].ToString());
                        GVar.Db.ExecuteNonQuery(sql);

                        // The source's credentials are cleared and its smartphone flag reset only
                        // after the copy. The copy above reads the in-memory row, so this order
                        // does not lose the values.
                        sql = string.Format("UPDATE customers AS c SET c.login_id = '', c.login_passwd = '', c.usesmartphone = 0 WHERE c.code = {0}"
                            , mListCustomer1[0]["code"].ToString());
                        GVar.Db.ExecuteNonQuery(sql);


                        if (GVar.ConfigDB.AddonShopManage)
                        {
                            // Shop records of the source are pointed at the target by replacing
                            // their ccode in one statement.
                            sql = string.Format("UPDATE customers_s AS s SET s.ccode = {0} WHERE s.ccode = {1}"
                                , mListCustomer2[0]["code"].ToString()
                                , mListCustomer1[0]["code"].ToString());
                            GVar.Db.ExecuteNonQuery(sql);
                        }

                        // A last balance pass runs after the credential and shop updates, once the
                        // loop has finished.
                        CurrentBalanceRepair("0000-00", DateTime.Now.ToString("yyyy-MM-dd"), GMod.ConvertToInt(this.fbCustomer1.Code));
                        CurrentBalanceRepair("0000-00", DateTime.Now.ToString("yyyy-MM-dd"), GMod.ConvertToInt(this.fbCustomer2.Code));
                        if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                        {
                            OfficeCurrentBalanceRepair("0000-00", DateTime.Now.ToString("yyyy-MM-dd"), GMod.ConvertToInt(this.fbCustomer1.Code));
                            OfficeCurrentBalanceRepair("0000-00", DateTime.Now.ToString("yyyy-MM-dd"), GMod.ConvertToInt(this.fbCustomer2.Code));
                        }
                        if (!bMiddle)
                        {
                            MsgBox.ShowInformation("거래처 복사가 완료되었습니다.");
                        }
                        this.btnClose.IsEnabled = true;
                    }
                }
                catch(Exception ex)
                {
                    // The statements already run stay applied; only the error text is shown and
                    // the close button re-enabled.
                    MsgBox.ShowError(ex.Message.ToString());
                    this.btnClose.IsEnabled = true;
                    return;
                }
            }
        }
        /// <summary>
        /// Builds at most one UPDATE for the given level, pointing that record at the target code.
        /// It returns 0 when the row has no key for the level or when no or level is unmatched, and
        /// otherwise returns what GVar.Db.ExecuteNonQuery returns. For no = 2 the same column names
        /// hold the buy order, buy invoice, payment and buy deal keys.
        /// </summary>
        private int Update(DataRow row, int level)
        {
            string sql = "";
            int no = GMod.ConvertToInt(row["no"].ToString());
            int result = 0;
            switch (no)
            {
                case 1:
                    if (level == 1)
                    {
                        // Padded rows hold '' in the key columns, so this check is what makes
                        // those levels a no-op.
                        if (!string.IsNullOrEmpty(row["sod_midx"].ToString()))
                        {
                            sql = string.Format("UPDATE sale_ord_m AS s SET s.ccode = {0} WHERE s.midx =  {1}"
                                , this.fbCustomer2.Code
                                , row["sod_midx"].ToString());
                        }

                    }
                    else if (level == 2)
                    {
                        if (!string.IsNullOrEmpty(row["st_midx"].ToString()))
                        {
                            sql = string.Format("UPDATE sale_tax_m AS s SET s.ccode = {0} WHERE s.midx =  {1}"
                                , this.fbCustomer2.Code
                                , row["st_midx"].ToString());
                        }
                    }
                    else if (level == 3)
                    {
                        // r_nidx is keyed on nidx, not midx; receive and payment rows are
                        // addressed by that column.
                        if (!string.IsNullOrEmpty(row["r_nidx"].ToString()))
                        {
                            sql = string.Format("UPDATE receive AS s SET s.ccode = {0} WHERE s.nidx =  {1}"
                                , this.fbCustomer2.Code
                                , row["r_nidx"].ToString());
                        }
                        
                    }
                    else if (level == 4)
                    {
                        if (!string.IsNullOrEmpty(row["sm_midx"].ToString()))
                        {
                            sql = string.Format("UPDATE sale_m AS s SET s.ccode = {0} WHERE s.midx =  {1}"
                            , this.fbCustomer2.Code
                            , row["sm_midx"].ToString());
                        }
                    }
                    break;
                case 2:
                    if (level == 1)
                    {
                        if (!string.IsNullOrEmpty(row["sod_midx"].ToString()))
                        {
                            sql = string.Format("UPDATE buy_ord_m AS s SET s.ccode = {0} WHERE s.midx =  {1}"
                            , this.fbCustomer2.Code
                            , row["sod_midx"].ToString());
                        }
                    }
                    else if (level == 2)
                    {
                        if (!string.IsNullOrEmpty(row["st_midx"].ToString()))
                        {
                            sql = string.Format("UPDATE buy_tax_m AS s SET s.ccode = {0} WHERE s.midx =  {1}"
                            , this.fbCustomer2.Code
                            , row["st_midx"].ToString());
                        }
                    }
                    else if (level == 3)
                    {
                        if (!string.IsNullOrEmpty(row["r_nidx"].ToString()))
                        {
                            sql = string.Format("UPDATE payment AS s SET s.ccode = {0} WHERE s.nidx =  {1}"
                            , this.fbCustomer2.Code
                            , row["r_nidx"].ToString());
                        }
                    }
                    else if (level == 4)
                    {
                        if (!string.IsNullOrEmpty(row["sm_midx"].ToString()))
                        { 
                            sql = string.Format("UPDATE buy_m AS s SET s.ccode = {0} WHERE s.midx =  {1}"
                            , this.fbCustomer2.Code
                            , row["sm_midx"].ToString());
                        }
                    }
                    break;
            }

            // When no statement was built the result stays 0, which the caller treats as success.
            if (!string.IsNullOrEmpty(sql))
            {
                result = GVar.Db.ExecuteNonQuery(sql);
            }
            return result;
        }

        /// <summary>
        /// 실패시 롤백
        /// </summary>
        /// <param name="_row"></param>
        /// <param name="level"></param>
        private void RollBack(DataRow _row, int level)
        {
            // Resets every level before the failing one back to the source code; the failing level
            // itself is not touched. For example, level 2 resets only the order, and level 4
            // resets the order, the tax invoice and the receipt.
            string sql = "";
            int no = GMod.ConvertToInt(_row["no"].ToString());
            // Any no other than 1 takes the buy branch, mirroring the sale steps on buy_ord_m,
            // buy_tax_m and payment.
            if (no == 1)
            {
                if (level > 1)
                {
                    if (!string.IsNullOrEmpty(_row["sod_midx"].ToString()))
                    {
                        sql = string.Format("UPDATE sale_ord_m AS s SET s.ccode = {0} WHERE s.midx = {1}",
                                this.fbCustomer1.Code,
                                _row["sod_midx"].ToString());
                        GVar.Db.ExecuteNonQuery(sql);
                    }
                    
                }
                // Each step runs only the statement it built, and only for a key the row has.


                if (level > 2 && !string.IsNullOrEmpty(_row["st_midx"].ToString()))
                {
                    sql = string.Format("UPDATE sale_tax_m AS s SET s.ccode = {0} WHERE s.midx = {1}",
                        this.fbCustomer1.Code,
                        _row["st_midx"].ToString());
                    GVar.Db.ExecuteNonQuery(sql);
                }

                if (level > 3 && !string.IsNullOrEmpty(_row["r_nidx"].ToString()))
                {
                    sql = string.Format("UPDATE receive AS s SET s.ccode = {0} WHERE s.nidx = {1}",
                     this.fbCustomer1.Code,
                     _row["r_nidx"].ToString());
                    GVar.Db.ExecuteNonQuery(sql);
                }
            }
            else
            {
                if (level > 1)
                {
                    if (!string.IsNullOrEmpty(_row["sod_midx"].ToString()))
                    {
                        sql = string.Format("UPDATE buy_ord_m AS s SET s.ccode = {0} WHERE s.midx = {1}",
                                this.fbCustomer1.Code,
                                _row["sod_midx"].ToString());
                        GVar.Db.ExecuteNonQuery(sql);
                    }
                }

                if (level > 2 && !string.IsNullOrEmpty(_row["st_midx"].ToString()))
                {
                    sql = string.Format("UPDATE buy_tax_m AS s SET s.ccode = {0} WHERE s.midx = {1}",
                        this.fbCustomer1.Code,
                        _row["st_midx"].ToString());
                    GVar.Db.ExecuteNonQuery(sql);
                }

                if (level > 3 && !string.IsNullOrEmpty(_row["r_nidx"].ToString()))
                {
                    sql = string.Format("UPDATE payment AS s SET s.ccode = {0} WHERE s.nidx = {1}",
                     this.fbCustomer1.Code,
                     _row["r_nidx"].ToString());
                    GVar.Db.ExecuteNonQuery(sql);
                }
            }
        }
        /// <summary>
        /// 이전코드 갱신
        /// </summary>
        private void BackUpCode()
        {
            // Moves whole tables at once, replacing ccode for every row of each master table, then
            // moves credentials the same way NewCode does. It reads m_tableCustomers, so
            // IsValidInput must have run first.
            string sql = "";
            m_totalProgressBar.Minimum = 0;
            m_totalProgressBar.Value = 0;
            double curpos = 0;
            UpdateProgressBarDelegate updatePbDelegate = new UpdateProgressBarDelegate(m_totalProgressBar.SetValue);
            if (m_iPosition == 1)
            { 
                // The maximum is the table count plus one final credential step: 4 + 1 in mode 1
                // and 8 + 1 in mode 2.
                m_totalProgressBar.Maximum = 5;
            }
            else if (m_iPosition == 2)
            {
                m_totalProgressBar.Maximum = 9;
            }
            try
            {
                // The loop stops one short of the maximum, so the last step is left for the
                // credential update that follows the loop.
                for (int j = 0; j < m_totalProgressBar.Maximum - 1; j++)
                {
                    string table = "";
                    table = mListTableMaster[j];
                    string detail = mListTableDetail[j];

                    sql = string.Format("select COUNT(*) as cnt from {0} as s", table);
                    sql += " where";
                    sql += string.Format(" s.ccode = {0}", this.fbCustomer1.Code);

                    double cnt = 0;
                    // The count is parsed as a double and used only for the status message; the
                    // update below runs even when it is 0.
                    cnt = double.Parse(GVar.Db.ExecuteScalar(sql));

                    if (cnt > 0)
                    {
                        lbMessage.Content = String.Format("현재 {0} : {1} 건", mListTableName[j], cnt);
                    }

                    // One statement moves every row of the table from source to target, unlike
                    // NewCode's per-record levels.
                    sql = string.Format("UPDATE {0} AS s SET s.ccode = {1} WHERE s.ccode = {2}", table, this.fbCustomer2.Code, this.fbCustomer1.Code);
                    GVar.Db.ExecuteNonQuery(sql);

                    curpos++;
                    this.Dispatcher.Invoke(updatePbDelegate,
               System.Windows.Threading.DispatcherPriority.Background,
                  new object[] { System.Windows.Controls.ProgressBar.ValueProperty, curpos });
                }

                // Element 0 of each result is read below, so both customers must be present in
                // m_tableCustomers.
                List<DataRow> rows1 = m_tableCustomers.Select(string.Format("code = {0}", this.fbCustomer1.Code)).ToList();
                List<DataRow> rows2 = m_tableCustomers.Select(string.Format("code = {0}", this.fbCustomer2.Code)).ToList();

                sql = string.Format("UPDATE customers AS c SET c.login_id = '{0}', c.login_passwd = '{1}' WHERE c.code = {2}",
                    EscapeSqlValue(rows1[0]["login_id"].ToString()),
                    EscapeSqlValue(rows1[0]["login_passwd"].ToString()),
                    rows2[0]["code"].ToString());
                GVar.Db.ExecuteNonQuery(sql);

                sql = string.Format("UPDATE customers AS c SET c.login_id = '', c.login_passwd = '', c.usesmartphone = 0 WHERE c.code = {0}",
                   rows1[0]["code"].ToString());
                GVar.Db.ExecuteNonQuery(sql);

                if (GVar.ConfigDB.AddonShopManage)
                {
                    sql = string.Format("UPDATE customers_s AS s SET s.ccode = {0} WHERE s.ccode = {1}",
                        rows2[0]["code"].ToString(),
                        rows1[0]["code"].ToString());

                    GVar.Db.ExecuteNonQuery(sql);
                }
                curpos++;
                this.Dispatcher.Invoke(updatePbDelegate,
                System.Windows.Threading.DispatcherPriority.Background,
                new object[] { System.Windows.Controls.ProgressBar.ValueProperty, curpos });
                string result = string.Format("[{0}] 거래처에서 [{1}] 거래처로 데이터 전환이 완료되었습니다.", this.fbCustomer1.Text, this.fbCustomer2.Text);
            }
            catch (Exception ex)
            {
                MsgBox.ShowError(ex.Message.ToString());
                return;
            }

        }

        /// <summary>
        /// Returns an empty string for null; otherwise it doubles each backslash and each single
        /// quote so the value fits inside a quoted SQL literal. For example, a'b\c becomes a''b\\c.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? string.Empty : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        #region 프로그레스바 딜리게이트
        /// <summary>
        /// Matches the signature of DependencyObject.SetValue(DependencyProperty, object), so the
        /// progress bar's SetValue can be called through Dispatcher.Invoke.
        /// </summary>
        private delegate void UpdateProgressBarDelegate(
         System.Windows.DependencyProperty dp, Object value);
        #endregion

        /// <summary>
        /// Rejects a missing or repeated code at once. It then loads both customer rows and runs
        /// every remaining check, showing one message per failure, and returns false if any check
        /// failed or the query threw.
        /// </summary>
        private bool IsValidInput()
        {
            bool result = true;
            string sql = "";
            mListCustomerCode.Clear();

            if (!string.IsNullOrEmpty(this.fbCustomer1.Code))
            {
                mListCustomerCode.Add(this.fbCustomer1.Code);
            }
            else
            {
                result = false;
                MsgBox.ShowError("거래처를 검색해주세요");
                return result;
            }

            if (!string.IsNullOrEmpty(this.fbCustomer2.Code))
            {
                mListCustomerCode.Add(this.fbCustomer2.Code);
            }
            else { result = false; MsgBox.ShowError("거래처를 검색해주세요"); return result; }

            // The codes are compared as strings, so the same customer picked twice is caught
            // before any query runs.
            if (this.fbCustomer1.Code == this.fbCustomer2.Code)
            {
                result = false;
                MsgBox.ShowError("똑같은 거래처로는 작업하실 수 없습니다.");
                return result;
            }

            try
            {
                // biztype becomes 'T' only when the customer's biztype equals m_iPosition, and a
                // null biztype maps to 'F'. In mode 1 both customers therefore need biztype 1, and
                // in mode 2 both need biztype 2.
                sql = string.Format("SELECT c.code, c.code1, IFNULL(if(c.biztype = {0}, 'T', 'F'), 'F') AS biztype, IFNULL(c.login_id, '') AS login_id, " +
                "IFNULL(c.login_passwd, '') AS login_passwd, c.usesmartphone, c.comp_name, c.comp_alias " +
                " FROM customers AS c", m_iPosition);
                sql += " WHERE";
                sql += string.Format(" c.code in ({0}, {1})", mListCustomerCode[0], mListCustomerCode[1]);
                m_tableCustomers = GVar.Db.GetDataTable(sql, true, false);
                if (m_tableCustomers != null)
                {
                    //두개를 체크합니다.
                    mListCustomer1 = m_tableCustomers.Select(string.Format("code = {0}", this.fbCustomer1.Code)).ToList();
                    // Codes are matched with DataTable.Select, so a code with no customer row
                    // gives an empty list instead of an error.
                    mListCustomer2 = m_tableCustomers.Select(string.Format("code = {0}", this.fbCustomer2.Code)).ToList();

                    // When the source row is missing, none of its checks run and no error is added
                    // for it here.
                    if (mListCustomer1.Count > 0)
                    {
                        if (mListCustomer1[0]["biztype"].ToString().Equals("F"))
                        {
                            result = false;
                            MsgBox.ShowError(String.Format("[{0}]\n선택하신 거래처 구분과 다릅니다.", mListCustomer1[0]["comp_alias"]));
                        }

                        // Only the source must have a login id, since that id is what NewCode
                        // copies to the target; the target's login is not checked.
                        if (string.IsNullOrEmpty(mListCustomer1[0]["login_id"].ToString()))
                        {
                            result = false;
                            MsgBox.ShowError(string.Format("[{0}]\n로그인 아이디가 없는 거래처 입니다.", mListCustomer1[0]["comp_alias"]));
                        }

                    }

                    if (mListCustomer2.Count > 0)
                    {
                        if (mListCustomer2[0]["biztype"].ToString().Equals("F"))
                        {
                            result = false;
                            MsgBox.ShowError(String.Format("[{0}]\n선택하신 거래처 구분과 다릅니다.", mListCustomer2[0]["comp_alias"]));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowError(ex.Message.ToString());
                return false;
            }
            return result;
        }


        #region 잔액 점검복구

        /// <summary>
        /// For each side, finds customers with an opening-balance row for the given month and
        /// recomputes current balance = opening + deal detail totals − (amount + dc + usepoint) of
        /// receipts or payments. It writes the result only when it differs from the stored value,
        /// and logs each visible change. For example, opening 1000, deals 500 and receipts 300
        /// store 1200. It returns false after GMod.ExceptionCommon when any step throws.
        /// </summary>
        private bool CurrentBalanceRepair(string _lastmon, string _sDateFrom, int _ccode = 0)
        {
            string sql = string.Empty;
            string mtable = string.Empty;
            string dtable = string.Empty;
            string pktable = string.Empty;
            string fldname1 = string.Empty;
            string fldname2 = string.Empty;
            string bizname = string.Empty;
            DataTable table1;
            DataTable table2;
            int cnt = 0;
            try
            {
                // Steps the second progress bar once per call before the per-customer loop resets
                // its range.
                UpdateProgressUtil.SetValue(m_totalProgressBar2, (int)m_totalProgressBar2.Value + 1);

                // Pass 0 handles the buy side (arrears against payments) and pass 1 the sale side
                // (receivables against receipts); the pass index is also the biztype that pass
                // matches.
                for (int i = 0; i < 2; i++)
                {
                    if (i == 0)
                    {
                        //매입
                        mtable = "buy_m";
                        dtable = "buy_d";
                        pktable = "payment";
                        fldname1 = "begin_arrear";
                        fldname2 = "cur_arrear";
                        bizname = Properties.Resources.Str04942;
                    }
                    else
                    {
                        //매출
                        mtable = "sale_m";
                        dtable = "sale_d";
                        pktable = "receive";
                        fldname1 = "begin_recvbl";
                        fldname2 = "cur_recvbl";
                        bizname = Properties.Resources.Str01957;
                    }

                    sql = "SELECT  c.code, c.code1, c.comp_name, b." + fldname1 + ", c." + fldname2;
                    sql += " FROM customers AS c";
                    // Dashes are removed, so "0000-00" becomes the unquoted month value 000000 and
                    // picks the all-time opening balance.
                    sql += " INNER JOIN customer_begin_balance AS b ON (c.code = b.ccode AND b.yyyymm = " + _lastmon.Replace("-", "") + ")";
                    // Customers with biztype 2 are included in both passes; others only in the
                    // pass whose index equals their biztype.
                    sql += " WHERE (c.biztype = 2 OR c.biztype = " + i.ToString() + ")";
                    if (_ccode > 0)
                    {
                        sql += " AND c.code = " + _ccode.ToString();
                    }
                    sql += " ORDER BY c.code";

                    table1 = GVar.Db.GetDataTable(sql, true, false);

                    // Customers without an opening-balance row for the month are never recomputed
                    // or updated.
                    if (table1.Rows.Count > 0)
                    {
                        UpdateProgressUtil.SetValue(m_totalProgressBar2, 0);
                        UpdateProgressUtil.SetMaximum(m_totalProgressBar2, table1.Rows.Count);

                        sql = "SELECT m.ccode, SUM(d.tot_amt) AS sumval FROM " + mtable + " AS m";
                        sql += " INNER JOIN " + dtable + " AS d ON (m.midx = d.midx)";
                        sql += " WHERE d.tot_amt <> 0";
                        // The date filter applies only for a real month. _sDateFrom is a string,
                        // so the yyyy-MM-dd format item is ignored and the string is inserted as
                        // given.
                        if (_lastmon != "0000-00")
                        {
                            sql += string.Format(" AND m.dealdate >= '{0:yyyy-MM-dd}'", _sDateFrom);
                        }
                        if (_ccode > 0)
                        {
                            sql += " AND m.ccode = " + _ccode.ToString();
                        }
                        sql += " GROUP BY m.ccode";

                        sql += " UNION ALL";
                        // Receipts and payments are summed negated, so adding every row of the
                        // UNION gives deals minus payments.
                        sql += " SELECT ccode, SUM(amount + dc + usepoint) * -1 AS sumval FROM " + pktable;
                        sql += " WHERE amount + dc + usepoint <> 0";
                        if (_lastmon != "0000-00")
                        {
                            sql += string.Format(" AND dealdate >= '{0:yyyy-MM-dd}'", _sDateFrom);
                        }
                        if (_ccode > 0)
                        {
                            sql += " AND ccode = " + _ccode.ToString();
                        }
                        sql += " GROUP BY ccode";

                        table2 = GVar.Db.GetDataTable(sql, true, false);

                        foreach (DataRow row1 in table1.Rows)
                        {
                            // Values are converted through double and rounded to 5 decimals before
                            // the decimal sum.
                            decimal sumval = Convert.ToDecimal(Math.Round(Convert.ToDouble(row1[fldname1].ToString()), 5));
                            if (table2.Rows.Count > 0)
                            {
                                // A customer can have two rows here, one for deals and one for
                                // payments, and both are added into sumval.
                                DataRow[] rows = table2.Select(" ccode = " + row1["code"].ToString());
                                foreach (DataRow row2 in rows)
                                {
                                    decimal sumval2 = Convert.ToDecimal(Math.Round(Convert.ToDouble(row2["sumval"].ToString()), 5));
                                    sumval += sumval2;
                                }
                            }

                            // Equal values skip the UPDATE, so a customer that is already correct
                            // causes no write and no log line.
                            if (GMod.ConvertToDouble(row1[fldname2].ToString()) != Convert.ToDouble(sumval))
                            {
                                sql = " UPDATE customers";
                                sql += " SET " + fldname2 + " = " + sumval.ToString();
                                sql += ", data_updated = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                                sql += " WHERE code = " + row1["code"].ToString();
                                // A write that affects no row logs resource message Str04954
                                // instead of the change.
                                if (GVar.Db.ExecuteNonQuery(sql) <= 0)
                                {
                                    AddLog(Properties.Resources.Str04954);
                                }
                                else
                                {
                                    // A change is logged only when the old and new values differ
                                    // at 6 decimals; cnt counts these logged changes across both
                                    // passes.
                                    if (Math.Round(GMod.ConvertToDouble(row1[fldname2].ToString()), 6) != Math.Round(Convert.ToDouble(sumval), 6))
                                    {
                                        AddLog(Properties.Resources.Str04956 + row1["code1"]?.ToString() + "] " + row1["comp_name"]?.ToString()
                                            + " " + GetDecimalFormat(GMod.ConvertToDouble(row1[fldname2].ToString()), GVar.ConfigDB.OptAmtDecNum, true)
                                            + " -> " + GetDecimalFormat(GMod.ConvertToDouble(sumval.ToString()), GVar.ConfigDB.OptAmtDecNum, true)
                                            + " (" + GetDecimalFormat(GMod.ConvertToDouble(row1[fldname2].ToString()) - Convert.ToDouble(sumval), GVar.ConfigDB.OptAmtDecNum, true)
                                            + ")");
                                        cnt++;
                                    }
                                }
                            }

                            UpdateProgressUtil.SetValue(m_totalProgressBar2, (int)m_totalProgressBar2.Value + 1);
                        }

                        // When no change has been logged, a summary built from two resource
                        // strings and the side name is logged instead.
                        if (cnt == 0)
                        {
                            AddLog(Properties.Resources.Str04947 + bizname + Properties.Resources.Str04948);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Appends one time-stamped line to a per-day file in the Log folder under the application
        /// directory. A write failure is shown as a message and does not stop the caller.
        /// </summary>
        private void AddLog(string _msg)
        {
            //로그를 남깁니다.
            string fname = AppDomain.CurrentDomain.BaseDirectory + "Log\\데이터_점검복구_Log_" + DateTime.Now.ToString("yyyy-MM-dd") + ".dat";
            try
            {
                // The file is opened in append mode with UTF-8 and created if it is missing; the
                // Log folder itself must exist, or the exception goes to the message box.
                System.IO.StreamWriter sw = new System.IO.StreamWriter(fname, true, Encoding.UTF8);
                sw.WriteLine("[" + DateTime.Now.ToString("HH:mm:ss") + "] " + _msg);
                sw.Close();
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
            Label lbl = new Label();
            lbl.Content = "[" + DateTime.Now.ToString("HH:mm:ss") + "] " + _msg;
        }
        /// <summary>
        /// Builds a custom numeric format at run time. For 1234.5 with 2 places, comma and zero
        /// shown, it builds {0:#,###.##} and returns 1,234.5. For 5 with 0 places and _showzero
        /// false, it builds {0:#,##0} and returns 5.
        /// </summary>
        private string GetDecimalFormat(double _conval, int _decimalplaces, bool _showcomma = true, bool _showzero = true)
        {
            string rtn = string.Empty;
            int decimals = 0;
            // With _showzero false, zero returns an empty string before any format is built.
            if (_conval == 0.0 && !_showzero)
            {
                return rtn;
            }
            // Decimals are used when zeros are shown or when the value has a fraction. A whole
            // value with _showzero false gets no decimal part.
            if (_showzero || _conval != Math.Round(_conval))
            {
                decimals = _decimalplaces;
            }

            string strfmt = string.Empty;
            strfmt = "{0:";
            if (_showcomma)
            {
                strfmt += "#,##";
            }
            if (_showzero || _decimalplaces > 0)
            {
                strfmt += "#";
            }
            else
            {
                strfmt += "0";
            }
            if (decimals > 0)
            {
                strfmt += ".";
                // Adds one optional digit per decimal place, so extra digits are rounded and
                // trailing zeros are dropped.
                strfmt = strfmt.PadRight(strfmt.Length + decimals, '#');
            }
            strfmt += "}";
            rtn = string.Format(strfmt, _conval);
            return rtn;
        }

        /// <summary>
        /// Same recomputation as CurrentBalanceRepair, but per customer and office pair. It also
        /// adds balance moves between offices: amounts moved out of an office are subtracted and
        /// amounts moved in are added. For example, opening 1000 at an office, sales 200, receipts
        /// 50 and a move out of 100 store 1050 in office_x_customer_current_balance.
        /// </summary>
        private bool OfficeCurrentBalanceRepair(string _lastmon, string _sDateFrom, int _ccode = 0)
        {
            string sql = string.Empty;
            string mtable = string.Empty;
            string dtable = string.Empty;
            string pktable = string.Empty;
            string fldname1 = string.Empty;
            string fldname2 = string.Empty;
            string fldname3 = string.Empty;
            string bizname = string.Empty;
            DataTable table1;
            DataTable table2;
            int cnt = 0;
            try
            {
                UpdateProgressUtil.SetValue(m_totalProgressBar2, (int)m_totalProgressBar2.Value + 1);

                //매입, 매출 구분 출력
                for (int i = 0; i < 2; i++)
                {
                    if (i == 0)
                    {
                        //매입
                        mtable = "buy_m";
                        dtable = "buy_d";
                        pktable = "payment";
                        fldname1 = "begin_arrear";
                        fldname2 = "cur_arrear";
                        fldname3 = "arrear";
                        bizname = Properties.Resources.Str04942;
                    }
                    else
                    {
                        //매출
                        mtable = "sale_m";
                        dtable = "sale_d";
                        pktable = "receive";
                        fldname1 = "begin_recvbl";
                        fldname2 = "cur_recvbl";
                        fldname3 = "recvbl";
                        bizname = Properties.Resources.Str01957;
                    }

                    // One row per customer and office that has both an opening-balance row for the
                    // month and a current-balance row.
                    sql = "SELECT c.code, c.code1, c.comp_name, ob.ocode, c.biztype, ob." + fldname1 + ", ocb." + fldname2;
                    sql += " FROM ((customers AS c";
                    sql += " INNER JOIN office_x_customer_begin_balance AS ob ON (c.code = ob.ccode AND ob.yyyymm = " + _lastmon.Replace("-", "") + "))";
                    sql += " INNER JOIN office_x_customer_current_balance AS ocb ON (ob.ccode = ocb.ccode AND ob.ocode = ocb.ocode))";
                    sql += " WHERE (c.biztype = 2 OR c.biztype = " + i.ToString() + ")";
                    if (_ccode > 0)
                    {
                        sql += " AND c.code = " + _ccode.ToString();
                    }
                    sql += " ORDER BY c.code, ob.ocode";

                    table1 = GVar.Db.GetDataTable(sql, true, false);

                    if (table1.Rows.Count > 0)
                    {
                        UpdateProgressUtil.SetValue(m_totalProgressBar2, 0);
                        UpdateProgressUtil.SetMaximum(m_totalProgressBar2, table1.Rows.Count);

                        sql = "SELECT m.ccode, m.ocode, SUM(d.tot_amt) AS sumval FROM " + mtable + " AS m";
                        sql += " INNER JOIN " + dtable + " AS d ON (m.midx = d.midx)";
                        sql += " WHERE d.tot_amt <> 0";
                        if (_lastmon != "0000-00")
                        {
                            sql += string.Format(" AND m.dealdate >= '{0:yyyy-MM-dd}'", _sDateFrom);
                        }
                        if (_ccode > 0)
                        {
                            sql += " AND m.ccode = " + _ccode.ToString();
                        }
                        sql += " GROUP BY m.ccode, m.ocode";

                        sql += " UNION ALL";
                        // Receipts or payments are negated and grouped by office, so each office's
                        // total stays separate.
                        sql += " SELECT ccode, ocode, SUM(amount + dc + usepoint) * -1 AS sumval FROM " + pktable;
                        sql += " WHERE amount + dc + usepoint <> 0";
                        if (_lastmon != "0000-00")
                        {
                            sql += string.Format(" AND dealdate >= '{0:yyyy-MM-dd}'", _sDateFrom);
                        }
                        if (_ccode > 0)
                        {
                            sql += " AND ccode = " + _ccode.ToString();
                        }
                        sql += " GROUP BY ccode, ocode";

                        sql += " UNION ALL";

                        // Moves are counted against the source office ocode_o as negative amounts,
                        // renamed to ocode so they match the lookup below.
                        sql += " SELECT ccode, ocode_o as ocode, SUM(" + fldname3 + ") * -1 AS sumval";
                        sql += " FROM office_x_customer_move_balance";
                        sql += " WHERE " + fldname3 + " <> 0";
                        if (_lastmon != "0000-00")
                        {
                            sql += string.Format(" AND dealdate >= '{0:yyyy-MM-dd}'", _sDateFrom);
                        }
                        if (_ccode > 0)
                        {
                            sql += " AND ccode = " + _ccode.ToString();
                        }
                        sql += " GROUP BY ccode, ocode_o";
                        sql += " UNION ALL";
                        // The same moves are counted again for the receiving office ocode_i as
                        // positive amounts.
                        sql += " SELECT ccode, ocode_i as ocode, SUM(" + fldname3 + ") AS sumval";
                        sql += " FROM office_x_customer_move_balance";
                        sql += " WHERE " + fldname3 + " <> 0";
                        if (_lastmon != "0000-00")
                        {
                            sql += string.Format(" AND dealdate >= '{0:yyyy-MM-dd}'", _sDateFrom);
                        }
                        if (_ccode > 0)
                        {
                            sql += " AND ccode = " + _ccode.ToString();
                        }
                        sql += " GROUP BY ccode, ocode_i";

                        table2 = GVar.Db.GetDataTable(sql, true, false);
                        foreach (DataRow row1 in table1.Rows)
                        {
                            decimal sumval = Convert.ToDecimal(Math.Round(Convert.ToDouble(row1[fldname1].ToString()), 5));
                            if (table2.Rows.Count > 0)
                            {
                                // Rows are matched on both customer and office, so one office's
                                // totals never go into another office's balance.
                                DataRow[] rows = table2.Select(string.Format(" ccode = {0} AND ocode = {1}", row1["code"], row1["ocode"]));
                                foreach (DataRow row2 in rows)
                                {
                                    decimal sumval2 = Convert.ToDecimal(Math.Round(Convert.ToDouble(row2["sumval"].ToString()), 5));
                                    sumval += sumval2;
                                }
                            }

                            if (GMod.ConvertToDouble(row1[fldname2].ToString()) != Convert.ToDouble(sumval))
                            {
                                sql = " UPDATE office_x_customer_current_balance";
                                sql += " SET " + fldname2 + " = " + sumval.ToString();
                                sql += ", data_updated = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                                // The update is keyed on customer and office together, so only
                                // that office's current balance changes.
                                sql += string.Format(" WHERE ccode = {0} AND ocode = {1}", row1["code"], row1["ocode"]);
                                if (GVar.Db.ExecuteNonQuery(sql) <= 0)
                                {
                                    AddLog(Properties.Resources.Str04954);
                                }
                                else
                                {
                                    if (Math.Round(GMod.ConvertToDouble(row1[fldname2].ToString()), 6) != Math.Round(Convert.ToDouble(sumval), 6))
                                    {
                                        // The log line adds the office code, with resource label
                                        // Str00404, to the customer details used by
                                        // CurrentBalanceRepair.
                                        AddLog(Properties.Resources.Str04956 + row1["code1"]?.ToString() + string.Format("({0} {1})", Properties.Resources.Str00404, row1["ocode"]) + "] " + row1["comp_name"]?.ToString() + " "
                                            + GetDecimalFormat(GMod.ConvertToDouble(row1[fldname2].ToString()), GVar.ConfigDB.OptAmtDecNum, true)
                                            + " -> " + GetDecimalFormat(GMod.ConvertToDouble(sumval.ToString()), GVar.ConfigDB.OptAmtDecNum, true)
                                            + " (" + GetDecimalFormat(GMod.ConvertToDouble(row1[fldname2].ToString()) - Convert.ToDouble(sumval), GVar.ConfigDB.OptAmtDecNum, true)
                                            + ")");
                                        cnt++;
                                    }
                                }
                            }

                            UpdateProgressUtil.SetValue(m_totalProgressBar2, (int)m_totalProgressBar2.Value + 1);
                        }

                        if (cnt == 0)
                        {
                            AddLog(Properties.Resources.Str04947 + bizname + Properties.Resources.Str04948);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return false;
            }
            return true;
        }
        #endregion
    }

}
