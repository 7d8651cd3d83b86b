/*
 * Lets the user collect POS sale deals one deal number at a time into a working list and then move
 * the selected deals to another customer in one batch. Entering a number runs RefreshSheet, which
 * appends the deal to m_dtTable and remembers its raw number in m_SelectedItems; moving the grid
 * cursor loads that deal's lines and receipts into the two lower grids. The change button
 * validates the targets, then for each selected deal reloads master, lines and receipts into the
 * shared tables and calls CustChangeSave, which rewrites sale_m, sale_d, receive and accountbook_d
 * and shifts balances and points inside one transaction. CustChangeSave reads m_dtRowMst,
 * m_dtTable_det, m_bRecved, MasterIndex and m_sCurrentCcode, so those must be loaded for the same
 * deal first. Afterwards the list is rebuilt from the deals still left in m_SelectedItems.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjWpfForms;
using W = System.Windows.Forms;
using MjLib;
using MjWpfControls;
using MjWpfForms.ZipCode;
using System.Collections.Generic;
using System.Text;

using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.LayoutControl;

namespace J3Main
{
    /// <summary>
    /// PosCustomerChangeUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosCustomerChangeUC : MdiChildCommon
    {
        /// <summary>
        /// Master and detail table names are fixed in the constructor and spliced into the queries
        /// in RefreshSheet and RefreshSheet_Det.
        /// </summary>
        private readonly string MST_TABLE_NAME;
        private readonly string DET_TABLE_NAME;
        /// <summary>
        /// Working list of collected deals shown in dataGrid1. RefreshSheet replaces or extends it
        /// depending on the mode, and DeleteDetail and btnAllDel shrink or reset it.
        /// </summary>
        DataTable m_dtTable = null;
        /// <summary>
        /// Lines of one deal, filled by RefreshSheet_Det. IsValidChange counts tax numbers in it
        /// and CustChangeSave rewrites each of its rows, so it must belong to the deal being
        /// processed.
        /// </summary>
        DataTable m_dtTable_det = null;
        /// <summary>
        /// Receipt rows of one deal, filled by RefreshSheet_Receive. The change loop only checks
        /// whether it has rows to set m_bRecved.
        /// </summary>
        DataTable m_dtTable_receipt = null;
        SaleMstTable m_dbSaleMst;
        /// <summary>
        /// Used by CustChangeSave to rewrite each detail line against the updated master row.
        /// </summary>
        SaleDetTable m_dbSaleDet;
        /// <summary>
        /// Used by CustChangeSave to log each receipt row before its customer code is rewritten.
        /// </summary>
        RecvPayTable m_dbReceipt;
        /// <summary>
        /// Master row of the deal being changed, taken from m_dtTable after the read-only
        /// RefreshSheet. CustChangeSave updates its ccode and compname before passing it to
        /// UpdateRow, and CustChangePrice reads its ocode.
        /// </summary>
        DataRow m_dtRowMst;
        /// <summary>
        /// Customer row loaded by RefreshCustomerInfo; CustChangePrice reads price_no, dcrate and
        /// vattype from it.
        /// </summary>
        DataRow m_dtRowCust;

        BizMode m_bizMode;
        /// <summary>
        /// True when the current deal has receipt rows. CustChangeSave only moves receive and
        /// accountbook_d records when it is set.
        /// </summary>
        bool m_bRecved = false;

        private MjLib.IConfigManager m_cfgForm;
        private MjLib.IConfigManager m_cfgGrid;
        private bool m_bPointUseYn;
        /// <summary>
        /// When true, CustChangeSave shows the closed-data message and changes nothing.
        /// </summary>
        private bool m_isClosedData = false;

        /// <summary>
        /// midx of the deal being handled. -1 marks "no deal": CustChangeSave skips all work for
        /// it, and RefreshSheet's midx filter uses it as given.
        /// </summary>
        public int MasterIndex { get; private set; }
        /// <summary>
        /// Set by dataGrid1_SelectedItemChanged to whether any grid row is selected.
        /// </summary>
        private bool m_bAllSelected = false;
        /// <summary>
        /// Tax invoice state of the last deal checked in IsValidChange: 0 none of its lines has a
        /// tax number, 1 some do, 2 all do.
        /// </summary>
        private int m_itaxIssuedType = 0;
        /// <summary>
        /// Running counter stored as the value of each new m_SelectedItems entry; reset to 0 once
        /// the list is emptied.
        /// </summary>
        private int m_iSeletedItemIndex = 0;
        /// <summary>
        /// Customer code the deal belongs to before the change. The receipt loop in CustChangeSave
        /// overwrites it with each receipt's own ccode, and the closing balance log uses whatever
        /// value it ends with.
        /// </summary>
        private string m_sCurrentCcode = "";
        /// <summary>
        /// Deal date of the current deal, passed to the price and discount lookups in
        /// CustChangePrice.
        /// </summary>
        private DateTime m_sdate;
        /// <summary>
        /// Raw deal numbers (dashes removed) of every deal in the working list. It blocks entering
        /// the same number twice, drives the reselection and the selected-only reload in
        /// RefreshSheet, and loses a key when that deal is changed or deleted.
        /// </summary>
        private Dictionary<string, int> m_SelectedItems = null;

        /// <summary>
        /// True while RefreshSheet runs; txtDealListNum_KeyDown refuses a new lookup during that
        /// time.
        /// </summary>
        private bool bRefresh;

        public PosCustomerChangeUC()
        {
            this.InitializeComponent();
            m_bizMode = BizMode.SALE;
            this.Name = m_bizMode.ToString(); // DockItem의 ID속성에 반드시 폼 구분될 수 있는 String 할당!!!!!!

            // These names must be set before any RefreshSheet or RefreshSheet_Det call builds a
            // query.
            MST_TABLE_NAME = "sale_m";
            DET_TABLE_NAME = "sale_d";
            // All table helpers are built in sale mode, matching m_bizMode and the sale_m / sale_d
            // tables.
            m_dbSaleMst = new SaleMstTable(GVar.Db, m_bizMode);
            m_dbSaleDet = new SaleDetTable(GVar.Db, m_bizMode);
            m_dbReceipt = new RecvPayTable(GVar.Db);

            // The form config is loaded first because the grid config is looked up by the form
            // config's ID.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // The field starts as null, so this always creates the empty dictionary here.
            if (m_SelectedItems == null) m_SelectedItems = new Dictionary<string, int>();

            m_bAllSelected = false;
            m_itaxIssuedType = 0;
        }

        private void PosCustomerChangeWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Read before InitControls because InitSpread uses this flag to hide the usepoint
            // column.
            m_bPointUseYn = GVar.ConfigDB.AddonPointManage;

            // If the common load step fails, the window closes before the date range or grids are
            // set up.
            if (InitControls() == false)
            {
                Close();
                return;
            }

            // Default search range runs from one month back to today, e.g. a window opened on the
            // 15th of one month searches from the 15th of the previous month.
            termDate.SelectedDate2 = DateTime.Now;
            termDate.SelectedDate1 = termDate.SelectedDate2.AddMonths(-1);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Focus starts in the deal number box, which is the entry point for every lookup.
            txtDealListNum.Focus();
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form settings, then each of the three grid layouts so they are restored
            // next time.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
            dataGrid_P.MjSaveLayout();
            dataGrid_R.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// 윈도우당 딱 한번만 실행됨
        /// </summary>
        private bool InitControls()
        {
            // Returning false here makes PosCustomerChangeWindow_Loaded close the window.
            if (LoadedCommon(m_cfgForm) == false)
            {
                return false;
            }

            // The customer picker starts with an empty search and is limited to the same sale mode
            // as the rest of the screen.
            CustomersFindWindow.Params fbCustomerParam = new CustomersFindWindow.Params("");
            fbCustomerParam.BizMode = m_bizMode;
            fbCustomer.Parms = fbCustomerParam;

            // Grids are styled only after the common load succeeded, so this runs once per window.
            InitSpread();

            return true;
        }

        /// <summary>
        /// 스프레드 초기설정
        /// </summary>
        private void InitSpread()
        {
            ////////////////////////////////////////////////////////////
            // 기본설정
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, summaryType: MjDataGrid.CustomSummaryType.SUM);
            // All three grids share the same grid config and show column sums.
            dataGrid_P.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, summaryType: MjDataGrid.CustomSummaryType.SUM);
            dataGrid_R.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, summaryType: MjDataGrid.CustomSummaryType.SUM);

            // Quantity columns use the configured quantity decimals and money columns the amount
            // decimals.
            dataGrid1.SetColumnTypeNumber("cnt", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("cash_amount", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("card_amount", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("usepoint", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("amount", GVar.ConfigDB.OptAmtDecNum);

            dataGrid_P.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_P.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);

            dataGrid_R.SetColumnTypeNumber("total", GVar.ConfigDB.OptAmtDecNum);

            // Without the point add-on the usepoint column is hidden and also kept out of the
            // column chooser, so users cannot turn it back on.
            if (m_bPointUseYn == false)
            {
                dataGrid1.Columns.GetColumnByFieldName("usepoint").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("usepoint").ShowInColumnChooser = false;
            }
        }

        /// <summary>
        /// SQL 문자열 리터럴에 넣을 값의 특수문자 처리
        /// </summary>
        private static string EscapeSqlText(string _value)
        {
            // Null becomes an empty string, so a null value ends up as an empty literal ''.
            if (_value == null)
            {
                return string.Empty;
            }
            // Backslashes are doubled and single quotes doubled so the value stays inside one
            // quoted literal, e.g. O'K\ becomes O''K\\.
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// 데이터베이스의 내용을 읽어서 그리드에 뿌림
        /// </summary>
        /// <param name="_bOnlyRead">쓰기 여부 (true일 시 읽기 전용)</param>
        private void RefreshSheet(bool _bOnlyRead = false, bool _bOnlySelected = false)
        {
            // Three modes: both flags false adds the deal typed in txtDealListNum; _bOnlyRead
            // reloads only the MasterIndex deal into m_dtTable; _bOnlySelected rebuilds the list
            // from every key in m_SelectedItems. The flag blocks re-entry from the deal number box
            // until the method ends.
            bRefresh = true;
            if (!_bOnlyRead)
            {
                // A number already in the list is refused with a message; dashes are removed so
                // "123456-7890-12" and "123456789012" count as the same deal.
                if (m_SelectedItems.Count > 0 && m_SelectedItems.ContainsKey(txtDealListNum.Text.Replace("-", "")))
                {
                    FloatMsg.Show(Properties.Resources.Str06788, this, false, 1000);
                    bRefresh = false;
                    txtDealListNum.Focus();
                    return;

                }

                // The lower grids are cleared because they would otherwise still show the
                // previously focused deal.
                dataGrid_P.ItemsSource = null;
                dataGrid_R.ItemsSource = null;

                this.Cursor = System.Windows.Input.Cursors.Wait;
            }

            ////////////////////////////////////////////////////////////
            // 시트데이터 생성
            StringBuilder query = new StringBuilder();

            // Query outline: the innermost select totals each POS deal's lines (line count and sum
            // of tot_amt) with its customer name; the middle select left-joins receive rows and
            // splits each amount into cash (dealtype 0) or card (dealtype 1); the outer select
            // sums those per deal. A deal with no receipt gets dealtype 10 through ifnull, so it
            // adds 0 to both cash and card.
            query.Append(" select ");
            query.Append(" a.dealdate, date_format(a.data_created,'%H:%i') as dealtime, ");
            // The 12-character number is shown as 6-4-2 groups, e.g. 123456789012 becomes
            // 123456-7890-12; orgindealnum keeps the raw value used as the m_SelectedItems key.
            query.Append(" CONCAT(SUBSTRING(a.dealnum,1,6),'-', SUBSTRING(a.dealnum,7,4),'-', SUBSTRING(a.dealnum,11,2)) AS  dealnum, a.dealnum AS orgindealnum, a.ocode,");
            query.Append(" a.comp_name as compname, a.cnt, a.tot_amt,");
            query.Append(" sum(a.amount1) as cash_amount, sum(a.amount2) as card_amount,");
            query.Append(" sum(a.dc) as dc, SUM(a.usepoint) as usepoint,");
            // amount is cash + card + discount + points, i.e. everything received for the deal.
            query.Append(" SUM(a.amount1) + SUM(a.amount2) + SUM(a.dc) + SUM(a.usepoint) as amount,");
            // bigo is filled later by SetBigo; receivetype is always 0 here, and isort is a
            // placeholder set in code to order the rows.
            query.Append(" '' as bigo, a.midx, a.ccode, 0 as receivetype, 0 as isort");
            query.Append(" from (");
            query.Append(" select ");
            query.Append(" a.*, b.dealidx,");
            query.Append(" case ifnull(b.dealtype,10) when 0 then b.amount else 0 end as amount1, ");
            query.Append(" case ifnull(b.dealtype,10)  when 1 then b.amount else 0 end as amount2,");
            query.Append(" ifnull(b.dc,0) as dc, IFNULL(b.usepoint,0) as usepoint");
            query.Append(" from ");
            query.Append(" (select ");
            query.Append(" m.ocode, m.dealdate, m.data_created, m.dealnum, count(*) as cnt, sum(d.tot_amt) as tot_amt, m.midx, m.ccode, c.comp_name, c.comp_alias");
            query.AppendFormat(" from (({0} as m", MST_TABLE_NAME);
            query.AppendFormat(" inner join {0} as d on m.midx = d.midx)", DET_TABLE_NAME);
            query.Append(" inner join customers as c on m.ccode = c.code)");
            query.Append(" where ");
            // Only deals entered through the POS are ever listed.
            query.Append(" m.input_type = " + (int)DataInputPath.POS);
            if (_bOnlySelected)
            {
                // Builds an IN list of the remembered numbers, e.g. keys A and B give 'A','B'
                // after the trailing comma is cut off.
                if (m_SelectedItems.Count > 0)
                {
                    string st = string.Empty;
                    foreach (KeyValuePair<string, int> item in m_SelectedItems)
                    {
                        st = st + "'" + EscapeSqlText(item.Key) + "',";
                    }
                    st = st.Substring(0, st.Length - 1);
                    query.Append(" And m.dealnum in ( " + st + " ) ");
                }
                else
                {
                    // With nothing remembered, MasterIndex is set to -1 and the query filters on
                    // midx = -1.
                    MasterIndex = -1;
                    query.Append(" And m.midx = " + MasterIndex);
                }
            }
            else if (!_bOnlyRead)
            {
                // Add mode needs both the date range and the exact number to match.
                query.AppendFormat(" And m.dealdate BETWEEN '{0}' AND '{1}'", termDate.Text1, termDate.Text2);
                query.AppendFormat(" And m.dealnum = '{0}'", EscapeSqlText(txtDealListNum.Text.Replace("-", "")));
            }
            else
            {
                query.Append(" And m.midx = " + MasterIndex);
            }
            // Results are limited to the login user's office in every mode.
            query.AppendFormat(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
            query.Append(" group by m.dealdate, m.data_created, m.dealnum, m.midx, m.ccode, c.comp_name, c.comp_alias) as a");
            query.Append(" left join receive as b on a.midx = b.dealidx) as a");
            query.Append(" group by a.dealdate, a.data_created, a.dealnum, a.cnt, a.tot_amt, a.midx, a.ccode, a.comp_name, a.comp_alias, a.ocode");
            query.Append(" order by dealdate desc, dealtime desc, dealnum desc, receivetype, midx");

            String selectQuery = query.ToString();
            bool isNew = false;

            if (_bOnlySelected)
            {
                // Selected-only mode replaces the whole table; isNew stays false, so no keys are
                // added and no not-found message is shown.
                m_dtTable = GVar.Db.GetDataTable(selectQuery, true, debugMode: false);
            }
            else
            {
                if (_bOnlyRead)
                {
                    // Read-only mode swaps m_dtTable for the single MasterIndex deal and returns
                    // without rebinding dataGrid1, so the grid keeps its old rows and their
                    // selection while btnChangeCustomer_Click reads Rows[0].
                    m_dtTable = GVar.Db.GetDataTable(selectQuery, true, debugMode: false);
                    bRefresh = false;
                    txtDealListNum.Focus();
                    return;
                }

                // First deal in an empty list: the query result becomes the table and its first
                // row gets isort 1.
                if (m_dtTable == null || m_dtTable.Rows.Count == 0)
                {
                    m_dtTable = GVar.Db.GetDataTable(selectQuery, true, debugMode: false);
                    if (m_dtTable.Rows.Count > 0)
                    {
                        isNew = true;
                        m_dtTable.Rows[0]["isort"] = 1;
                    }
                }
                else
                {
                    // Later deals arrive as one row and are copied into the existing table; isort
                    // = count + 1, e.g. with 2 rows listed the new one gets 3, so it is the
                    // highest.
                    DataRow tmp = GVar.Db.GetDataRow(selectQuery);
                    if (tmp != null && tmp.Table.Rows.Count > 0)
                    {
                        isNew = true;
                        tmp["isort"] = m_dtTable.Rows.Count + 1;  // isort는 최신행에 표시하기 위해 사용됨
                        m_dtTable.ImportRow(tmp);
                    }
                }
            }
                 
            // Only a found deal is remembered, with the next counter value.
            if (isNew)
            {
                m_iSeletedItemIndex++;
                m_SelectedItems.Add(txtDealListNum.Text.Replace("-", ""), m_iSeletedItemIndex);
            }
            else
            {
                if (_bOnlySelected == false)
                {
                    FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false, 1000);
                }
            }
            // Sorting by isort descending puts the newest deal on top, and ToTable(true) builds a
            // new distinct table in that order, which is then rebound to the grid.
            m_dtTable.DefaultView.Sort = "isort desc";
            m_dtTable = m_dtTable.DefaultView.ToTable(true);

            // The rebuilt table is keyed on midx, one row per deal.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "midx" });
            dataGrid1.ItemsSource = m_dtTable;
            {
                if (m_dtTable.Rows.Count > 0)
                {
                    // After an add, every remembered deal still present is selected again in the
                    // grid, so the whole working list stays selected for the change button.
                    if (!_bOnlySelected && m_SelectedItems.Count > 0)
                    {
                        DataRow[] rows;
                        int iIndex;
                        foreach (KeyValuePair<string, int> item in m_SelectedItems)
                        {
                            string key = item.Key;
                            rows = m_dtTable.Select("orgindealnum = '" + key + "'");
                            if (rows.Length > 0)
                            {
                                iIndex = m_dtTable.Rows.IndexOf(rows[0]);
                                dataGrid1.SelectItem(iIndex);
                            }
                        }
                    }
                    dataGrid1.View.Focus();
                    // Memos are looked up per row after the table is bound.
                    SetBigo();
                }
            }
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            bRefresh = false;
            txtDealListNum.Focus();
        }

        // bigo(적요) 값 넣기
        private void SetBigo()
        {
            string search_query;
            DataTable tmpDt;
            string submemo;

            // Builds each row's memo (bigo) from its receive records and writes it straight into
            // m_dtTable.
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                submemo = "";

                DataRow tmpRow = m_dtTable.Rows[i];
                // receivetype is the constant 0 from RefreshSheet's query, so those rows take this
                // branch and match receipts by dealidx.
                if (int.Parse(tmpRow["receivetype"].ToString()) == 0)
                {// 수납
                    // All receipts of the deal ordered by nidx; one receipt gives its memo,
                    // several give a mixed-payment label followed by each memo.
                    search_query = "select submemo, ret_pair_nidx from receive where dealidx = " + ((int)tmpRow["midx"]).ToString() + " order by nidx";
                    tmpDt = GVar.Db.GetDataTable(search_query, true, debugMode: false);
                    if (tmpDt.Rows.Count == 0)
                    {// 1건이 안나오는경우
                        submemo = "";

                    }
                    else if (tmpDt.Rows.Count == 1)
                    {// 한결제만하여 1건이 나오는경우, submemo,[반품]표시만하면됨
                        // ret_pair_nidx 0 marks a normal receipt; any other value marks a return,
                        // which gets the [반품] prefix even without a memo.
                        if (int.Parse(tmpDt.Rows[0]["ret_pair_nidx"].ToString()) == 0)
                        {// 일반건
                            if (tmpDt.Rows[0]["submemo"].ToString() != "")
                            {// 적요가 등록된경우
                                submemo = tmpDt.Rows[0]["submemo"].ToString();
                            }
                        }
                        else
                        {// 반품건
                            if (tmpDt.Rows[0]["submemo"].ToString() != "")
                            {// 적요가 등록된경우
                                submemo = "[반품]" + tmpDt.Rows[0]["submemo"].ToString();
                            }
                            else
                            {
                                submemo = "[반품]";
                            }
                        }
                    }
                    else
                    {// 복합결제로하여 여러건이 나오는경우 [복합결제], 각건별 submemo,[반품]표시
                        // Example: a normal receipt with memo "A" plus a return without memo
                        // yields "[복합결제]A [반품] ", each part followed by a space.
                        submemo = "[복합결제]";

                        for (int ii = 0; ii < tmpDt.Rows.Count; ii++)
                        {
                            if (int.Parse(tmpDt.Rows[ii]["ret_pair_nidx"].ToString()) == 0)
                            {// 일반건
                                if (tmpDt.Rows[ii]["submemo"].ToString() != "")
                                {// 적요가 등록된경우
                                    submemo = submemo + tmpDt.Rows[ii]["submemo"].ToString() + " ";
                                }
                            }
                            else
                            {// 반품건
                                if (tmpDt.Rows[ii]["submemo"].ToString() != "")
                                {// 적요가 등록된경우
                                    submemo = submemo + "[반품]" + tmpDt.Rows[ii]["submemo"].ToString() + " ";
                                }
                                else
                                {
                                    submemo = submemo + "[반품] ";
                                }
                            }
                        }
                    }
                }
                else
                {// 미수입금
                    // This branch looks the row's midx up as a receive nidx instead of a dealidx,
                    // and a single return here is labelled [미수금입금취소].
                    search_query = "select submemo, ret_pair_nidx from receive where nidx = " + ((int)tmpRow["midx"]).ToString() + " order by nidx";
                    tmpDt = GVar.Db.GetDataTable(search_query, true, debugMode: false);
                    if (tmpDt.Rows.Count == 0)
                    {// 1건이 안나오는경우
                        submemo = "";

                    }
                    else if (tmpDt.Rows.Count == 1)
                    {// 한결제만하여 1건이 나오는경우, submemo,[반품]표시만하면됨
                        if (int.Parse(tmpDt.Rows[0]["ret_pair_nidx"].ToString()) == 0)
                        {// 일반건
                            if (tmpDt.Rows[0]["submemo"].ToString() != "")
                            {// 적요가 등록된경우
                                submemo = tmpDt.Rows[0]["submemo"].ToString();
                            }
                        }
                        else
                        {// 반품건
                            if (tmpDt.Rows[0]["submemo"].ToString() != "")
                            {// 적요가 등록된경우
                                submemo = "[미수금입금취소]" + tmpDt.Rows[0]["submemo"].ToString();
                            }
                            else
                            {
                                submemo = "[미수금입금취소]";
                            }
                        }
                    }
                    else
                    {// 복합결제로하여 여러건이 나오는경우 [복합결제], 각건별 submemo,[반품]표시
                        submemo = "[복합결제]";

                        for (int ii = 0; ii < tmpDt.Rows.Count; ii++)
                        {
                            if (int.Parse(tmpDt.Rows[ii]["ret_pair_nidx"].ToString()) == 0)
                            {// 일반건
                                if (tmpDt.Rows[ii]["submemo"].ToString() != "")
                                {// 적요가 등록된경우
                                    submemo = submemo + tmpDt.Rows[ii]["submemo"].ToString() + " ";
                                }
                            }
                            else
                            {// 반품건
                                if (tmpDt.Rows[ii]["submemo"].ToString() != "")
                                {// 적요가 등록된경우
                                    submemo = submemo + "[반품]" + tmpDt.Rows[ii]["submemo"].ToString() + " ";
                                }
                                else
                                {
                                    submemo = submemo + "[반품] ";
                                }
                            }
                        }
                    }
                }
                // AcceptChanges keeps the computed memo from leaving the row marked as modified.
                tmpRow["bigo"] = submemo;
                tmpRow.AcceptChanges();
            }
        }

        /// <summary>
        /// 출고상세를 읽어옴
        /// </summary>
        /// <param name="_bOnlyRead">쓰기 여부 (true일 시 읽기 전용)</param>
        private void RefreshSheet_Det(int _iMidx, bool _bOnlyRead = false)
        {
            // Lines are read in seq order. The inner joins with product, employee and storehouse
            // mean a line without a match in any of those is not returned.
            this.Cursor = System.Windows.Input.Cursors.Wait;

            ////////////////////////////////////////////////////////////
            // 시트데이터 생성
            StringBuilder query = new StringBuilder();

            query.Clear();
            query.Append("select a.*");
            query.Append(", p.code1 AS pcode1, p.packqty, p.code2 ");
            query.Append(", e.name AS charge_name");
            query.Append(", s.name AS sname");
            query.Append(", p.pce_bcode1");
            query.AppendFormat(" from {0} as a", DET_TABLE_NAME);
            query.Append(" inner join product_m as p on a.pcode=p.code");
            query.Append(" inner join employees as e on a.charge_code=e.code");
            query.Append(" inner join storehouses as s on a.scode=s.code");
            query.AppendFormat(" where a.midx = {0}", _iMidx);
            query.Append(" order by a.seq");

            String selectQuery = query.ToString();


            // The previous detail table is disposed before being replaced.
            if (m_dtTable_det != null)
            {
                m_dtTable_det.Dispose();
            }

            m_dtTable_det = GVar.Db.GetDataTable(selectQuery, true, debugMode: false);
            // In read-only mode only m_dtTable_det is filled, for IsValidChange and
            // CustChangeSave, and the visible lines grid is left alone.
            if (!_bOnlyRead)
            {
                dataGrid_P.ItemsSource = m_dtTable_det;
            }
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// 수납내역을 읽어옴
        /// </summary>
        /// <param name="_bOnlyRead">쓰기 여부 (true일 시 읽기 전용)</param>
        private void RefreshSheet_Receive(int _iMidx, bool _bOnlyRead = false)
        {
            // Builds a receipts list of up to three rows per receipt: the payment itself, its
            // discount, and its point use.
            this.Cursor = System.Windows.Input.Cursors.Wait;

            ////////////////////////////////////////////////////////////
            // 미수금입금(영수금) 시트
            string refKey = "";
            string selectQuery = "";

            refKey = "m.dealidx";
            // Only receipts tied to the deal through dealidx are listed; the amount column is
            // exposed as total for the grid.
            selectQuery = " SELECT a.dealtypename, a.submemo, a.amount as total, a.remarks, a.nidx  FROM ";

                // Part 1: every receipt of the deal, named through code_dictionary category 6 for
                // its dealtype.
                selectQuery += " (SELECT 1 as sorttype, d.name AS dealtypename, m.submemo, m.amount, m.remarks, m.nidx ";
                selectQuery += " FROM ((receive m ";
                selectQuery += " INNER JOIN customers c ON m.ccode = c.code) ";
                selectQuery += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " d ON (m.dealtype = d.code AND d.cate_code = 6" + (GMod.GetTransWhr("d")) + ")) ";
                selectQuery += " WHERE  ";
                selectQuery += " " + refKey + " = " + _iMidx.ToString();
                selectQuery += " union all ";

                // Part 2: a discount row only when the receipt's dc is non-zero.
                selectQuery += " SELECT 2 as sorttype, '할인' AS dealtypename, '' AS submemo, m.dc as amount, '' AS remarks, m.nidx ";
                selectQuery += " FROM ((receive m ";
                selectQuery += " INNER JOIN customers c ON m.ccode = c.code) ";
                selectQuery += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " d ON (m.dealtype = d.code AND d.cate_code = 6" + (GMod.GetTransWhr("d")) + ")) ";
                selectQuery += " WHERE  ";
                selectQuery += " " + refKey + " = " + _iMidx.ToString();
                selectQuery += " and m.dc <> 0 ";
                selectQuery += " union all ";

                // Part 3: a point row only when the receipt's usepoint is non-zero.
                selectQuery += " SELECT 3 as sorttype, '포인트' AS dealtypename, '' AS submemo, m.usepoint as amount, '' AS remarks, m.nidx ";
                selectQuery += " FROM ((receive m ";
                selectQuery += " INNER JOIN customers c ON m.ccode = c.code) ";
                selectQuery += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " d ON (m.dealtype = d.code AND d.cate_code = 6" + (GMod.GetTransWhr("d")) + ")) ";
                selectQuery += " WHERE  ";
                selectQuery += " " + refKey + " = " + _iMidx.ToString();
                selectQuery += " and m.usepoint <> 0 ";
                selectQuery += " ) AS a ";

            // Sorting by nidx then sorttype keeps each receipt's payment, discount and point rows
            // together, e.g. receipt 7 with amount 10,000 and dc 500 shows the payment row then
            // the 500 discount row.
            selectQuery += " ORDER BY a.nidx, a.sorttype ";
            
            // The previous receipt table is disposed before being replaced.
            if (m_dtTable_receipt != null)
            {
                m_dtTable_receipt.Dispose();
            }
            m_dtTable_receipt = GVar.Db.GetDataTable(selectQuery, true, debugMode: false);
            // Read-only callers only need the table to count receipts, so the grid keeps its
            // binding.
            if (!_bOnlyRead)
            {
                dataGrid_R.ItemsSource = m_dtTable_receipt;
            }
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /**
         * @brief       닫기 콜백
         */
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private bool IsValidChange()
        {
            // A target customer under a sales stop makes the whole change invalid; no message is
            // shown here.
            if (CustomersTable.IsSaleStopYn(GVar.Db, int.Parse(fbCustomer.Code.ToString())))
            {
                return false;
            }

            String strErrorMsg = string.Empty;
            // Each selected deal is checked, and the first one that already belongs to the target
            // customer stops the check at once.
            foreach (DataRowView selectItem in dataGrid1.SelectedItems)
            {
                int midx = GMod.ConvertToInt(selectItem["midx"].ToString());
                string sdealnum = selectItem["dealnum"].ToString();

                //세금계산서 체크
                RefreshSheet_Det(midx, true);
                // COUNT(taxno) counts lines that have a tax number, e.g. 3 lines with 1 tax number
                // gives 1 and state 1; all 3 gives state 2.
                int _itaxidx = (int)m_dtTable_det.Compute("COUNT(taxno)", string.Empty);
                if (_itaxidx == m_dtTable_det.Rows.Count)
                    m_itaxIssuedType = 2;
                else if (_itaxidx > 0)
                    m_itaxIssuedType = 1;
                else
                    m_itaxIssuedType = 0;
                if (m_itaxIssuedType != 0)
                {
                    // Numbers of deals with any invoiced line are gathered with a leading comma,
                    // which Substring(1) removes in the message below.
                    strErrorMsg = strErrorMsg + ',' + sdealnum;
                }

                // An empty ccode skips the same-customer test.
                m_sCurrentCcode = selectItem.Row["ccode"].ToString();
                if (m_sCurrentCcode != "" && (int.Parse(m_sCurrentCcode) == int.Parse(fbCustomer.Code.ToString())))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str06789, "");
                    return false;
                }

            }
            // Any invoiced deal blocks the whole batch; the message lists all of them at once.
            if (strErrorMsg != string.Empty)
            {
                MsgBox.ShowInformation("(세금)계산서가 발행된 자료는 거래처 수정이 불가합니다.\n" +
                                      "거래번호:(" + strErrorMsg.Substring(1) + ")\n\n※(계산서 삭제후 처리가능)", "");
                return false;
            }



            /////////////////////////////////////////////////////////////// 한도초과 체크

            double dcurbaln = CustomersTable.GetCurnBalance(fbCustomer.GetCodeToInt(0), BizMode.SALE);

            // The credit limit only blocks when limit_amt_off_yn is true, the limit is positive
            // and the target's current balance is already above it, e.g. limit 1,000,000 and
            // balance 1,200,000. The balance is taken as it stands before the change.
            double dlimitamt = 0;
            DataTable tmpDt2 = null;
            string query2 = " select a.limit_amt, a.limit_amt_off_yn from customers as a where a.code = " + fbCustomer.GetCodeToInt(0).ToString();
            tmpDt2 = GVar.Db.GetDataTable(query2, true, debugMode: false);
            if (tmpDt2 != null && tmpDt2.Rows.Count > 0)
            {
                dlimitamt = (double)tmpDt2.Rows[0]["limit_amt"];
                if ((bool)tmpDt2.Rows[0]["limit_amt_off_yn"] == true && dlimitamt < dcurbaln && dlimitamt > 0)
                {
                    MsgBox.ShowInformation("[" + fbCustomer.Text + "]의 [한도(" + string.Format("{0:#,##0.#####}", dlimitamt) + ")]가 초가되어 거래처를 변경 할 수 없습니다.", Properties.Resources.Str01055);
                    return false;
                }
            }

            return true;
        }
        /**
         * @brief       수정 콜백
         */
        private void btnChangeCustomer_Click(object sender, RoutedEventArgs e)
        {
            // The number box is cleared first so the final reload is not affected by leftover
            // input.
            txtDealListNum.Text = string.Empty;

            // Nothing is done without at least one selected deal and a chosen target customer.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06791, Properties.Resources.Str06792);
                txtDealListNum.Focus();
                return;
            }

            if (this.fbCustomer.Code == string.Empty)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06787, Properties.Resources.Str00900);
                fbCustomer.Focus();
                return;
            }
            // 수정하기 전에 아래 체크할 것.
            // 업체가 영업중지인지 한도초과인지
            if (IsValidChange() == false)
            {
                return;
            }

            // The confirmation shows the number of selected deals.
            if (MsgBox.ShowYesNo("정말 선택한 " + dataGrid1.SelectedItems.Count.ToString() + "건의 항목에 대해 일괄 거래처 변경하시겠습니까?", Properties.Resources.Str00889) == MessageBoxResult.No)
            {
                txtDealListNum.Focus();
                return;
            }

            // Start and each deal's before/after customer are written to the message log.
            GVar.Db.MsgLogWrite("---------------------------------------------------------------------------------------------------");
            GVar.Db.MsgLogWrite(String.Format("[#8114] ({0})거래처일괄변경 시작 총:{1}건", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), dataGrid1.SelectedItems.Count.ToString()));

            // The progress dialog advances once per selected deal.
            double dTotalCnt = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            ProgressDialog progDlg = new ProgressDialog();
            progDlg.Show(this.Owner, Properties.Resources.Str06793, dTotalCnt);

            int iCnt = 0;
            // Each selected deal is loaded into the shared fields and tables in a fixed order
            // before CustChangeSave runs, because CustChangeSave reads all of them.
            foreach (DataRowView selectItem in dataGrid1.SelectedItems)
            {
                progDlg.Increase();
                MasterIndex = GMod.ConvertToInt(selectItem.Row["midx"].ToString());
                // The raw number matches the m_SelectedItems key so the deal can be removed from
                // the list after a successful change.
                string sdealnum = selectItem.Row["orgindealnum"].ToString();
                m_sCurrentCcode = selectItem.Row["ccode"].ToString();
                String compname = selectItem.Row["compname"].ToString();
                m_sdate = DateTime.Parse(selectItem.Row["dealdate"].ToString());
                GVar.Db.MsgLogWrite(String.Format("[#8114] midx={0} dealdate='{1}' dealnum='{2}' from ccode ={3} compname='{4}' -> to ccode ={5} compname = '{6}' count ={7}", MasterIndex, m_sdate.ToString("yyyy-MM-dd"), sdealnum, m_sCurrentCcode, compname, fbCustomer.Code, fbCustomer.Text, (iCnt + 1).ToString()));

                // Replaces m_dtTable with only this deal, so Rows[0] below is its master row; the
                // grid stays bound to the earlier table, so the loop keeps walking the original
                // selection.
                RefreshSheet(true, false);
                m_dtRowMst = m_dtTable.Rows[0];
                // The lines must be reloaded here because CustChangeSave rewrites the rows of
                // m_dtTable_det.
                RefreshSheet_Det(MasterIndex, true);
                RefreshSheet_Receive(MasterIndex, true);

                // Any receipt row means the receive and account book records must be moved as
                // well.
                if (m_dtTable_receipt.Rows.Count > 0)
                    m_bRecved = true;
                else
                    m_bRecved = false;

                // A successful change drops the deal from the working list and counts it; a deal
                // whose change fails stays in the list.
                if (CustChangeSave() == true)
                {
                    if (m_SelectedItems.ContainsKey(sdealnum))
                    {
                        m_SelectedItems.Remove(sdealnum);
                    }
                    iCnt++;
                }
            }
            // The counter starts over when the list has been emptied.
            if (m_SelectedItems.Count == 0)
            {
                m_iSeletedItemIndex = 0;
            }
            progDlg.Close();

            // The message reports only the deals changed successfully.
            FloatMsg.Show(iCnt.ToString() + "건의 거래처가 변경이 완료되었습니다.", this, false, 1000);

            // 거래처일괄변경 후 거래처 초기화
            this.fbCustomer.SetTextCode(string.Empty, string.Empty);

            GVar.Db.MsgLogWrite(String.Format("[#8114] ({0})거래처일괄변경 완료", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
            GVar.Db.MsgLogWrite("---------------------------------------------------------------------------------------------------");
            // Rebuilds the grid from the deals still remembered; when all were changed, the query
            // filters on midx = -1.
            RefreshSheet(false, true);
        }

        private bool CustChangeSave()
        {
            string query = string.Empty;
            DataTable tmpDt = null;

            double Dsumtotal = 0;
            double DsumSavepoint = 0;

            double dlimitamt = 0;
            double dcurbaln = 0;

            double totcurbaln = 0;
            double fromcurbaln = 0;

            // Reads the deal's line total and earned points, which are moved off the old customer
            // below.
            if (MasterIndex != -1)
            {
                query = "";
                query = query + " select a.ccode, sum(b.tot_amt) as sum_total, sum(b.`savepoint`) as sum_point ";
                query = query + " from sale_m as a ";
                query = query + " inner join sale_d as b on a.midx = b.midx ";
                query = query + " where ";
                query = query + " a.midx = " + MasterIndex.ToString();
                query = query + " group by a.ccode";

                tmpDt = GVar.Db.GetDataTable(query, true, debugMode: false);
                // A failed query stops this deal with an error message.
                if (tmpDt == null)
                {
                    MessageBox.Show(Properties.Resources.Str06794, Properties.Resources.Str01055);
                    return false;
                }
                else
                {
                    Dsumtotal = double.Parse(tmpDt.Rows[0]["sum_total"].ToString());
                    DsumSavepoint = double.Parse(tmpDt.Rows[0]["sum_point"].ToString());
                }
                tmpDt = null;

                // Both balances are logged before the change so the log shows before and after
                // values.
                totcurbaln = CustomersTable.GetCurnBalance(fbCustomer.GetCodeToInt(0), BizMode.SALE);
                fromcurbaln = CustomersTable.GetCurnBalance(GMod.ConvertToInt(m_sCurrentCcode), BizMode.SALE);
                GVar.Db.MsgLogWrite(String.Format("[#8114] TO GetCurnBalance={0} ccode={1}", totcurbaln.ToString(), fbCustomer.Code));
                GVar.Db.MsgLogWrite(String.Format("[#8114] FROM GetCurnBalance={0} ccode={1}", fromcurbaln.ToString(), m_sCurrentCcode));
                GVar.Db.MsgLogWrite(String.Format("[#8114] dTotal={0} dPoint={1}", Dsumtotal, DsumSavepoint));
            }

            if (MasterIndex != -1)
            {
                // Closed data is refused before any transaction starts.
                if (m_isClosedData == true)
                {
                    MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED, "");
                    return false;
                }

                // 마스터, 디테일, 잔액, 수납 변경은 한 트랜잭션으로 처리해, 디테일 변경이 실패하면 앞선 변경도 되돌린다.
                DbTransaction trans = GVar.Db.BeginTransaction();
                // Every write below uses the one transaction, so a failed line update or any
                // exception undoes the master and balance changes too.
                try
                {
                    // 기본마스터데이터 변경
                    query = "";
                    // Moves the deal header to the new customer; the cached master row gets the
                    // same code and name so UpdateRow sees the new customer.
                    query = query + " update sale_m set ";
                    query = query + " ccode = " + fbCustomer.Code;
                    query = query + " , data_updater = " + GVar.LoginUser.UserCode.ToString();
                    query = query + " where  ";
                    query = query + " midx = " + MasterIndex.ToString();

                    GVar.Db.ExecuteNonQuery(query);
                    m_dtRowMst["ccode"] = fbCustomer.Code;
                    m_dtRowMst["compname"] = fbCustomer.Text;

                    // 세일 디테일 적립금사용 0으로 변경
                    query = "";
                    // Points earned on the lines are zeroed, since they were earned under the old
                    // customer.
                    query = query + " update sale_d set  ";
                    query = query + " `savepoint` = 0  ";
                    query = query + " where  ";
                    query = query + " midx = " + MasterIndex.ToString();
                    GVar.Db.ExecuteNonQuery(query);

                    // The office code is passed only when balances are kept per office; otherwise
                    // -1.
                    int nOcode = -1;
                    if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        nOcode = SaleMstTable.GetOcode(GVar.Db, m_bizMode, MasterIndex);
                    }
                    // The deal total leaves the old customer's balance, e.g. a 50,000 deal
                    // subtracts 50,000.
                    CustomersTable.UpdateCurrentBalance(GVar.Db, int.Parse(m_sCurrentCcode), Dsumtotal * -1, m_bizMode, 0, nOcode);

                    // Points earned on this deal are also taken back from the old customer.
                    if (DsumSavepoint != 0)
                    {
                        CustomersTable.UpdateCurnPoint(GVar.Db, int.Parse(m_sCurrentCcode), DsumSavepoint * -1, nOcode);
                    }

                    // The total added to the new customer is summed from the lines as each one is
                    // rewritten; one failed line rolls everything back and returns false.
                    Dsumtotal = 0;
                    for (int i = 0; i < m_dtTable_det.Rows.Count; i++)
                    {
                        Dsumtotal += (double)m_dtTable_det.Rows[i]["tot_amt"];
                        if (!m_dbSaleDet.UpdateRow(m_dtTable_det.Rows[i], m_dtRowMst, true, DataInputPath.POS))
                        {
                            trans.Rollback();
                            return false;
                        }
                    }

                    // The new customer's balance grows by the sum of the lines.
                    CustomersTable.UpdateCurrentBalance(GVar.Db, int.Parse(fbCustomer.Code.ToString()), Dsumtotal, m_bizMode, 0, nOcode);

                    //////////////////////////////////////////////////////////미수금이 있을경우

                    if (m_bRecved)
                    {
                        // The new customer's account code is written to every account book line of
                        // the moved receipts.
                        query = "select code from account_cust where ccode = " + int.Parse(fbCustomer.Code.ToString()).ToString();
                        String ac_ccode = GVar.Db.ExecuteScalar(query, false);

                        // 수납 디테일정보 변경
                        query = "";
                        // total is amount + dc + usepoint, i.e. everything a receipt settled.
                        query = query + " select a.*, a.amount + a.dc + a.usepoint as total  ";
                        query = query + " from receive as a ";
                        query = query + " where ";
                        query = query + " a.dealidx = " + MasterIndex.ToString();
                        tmpDt = GVar.Db.GetDataTable(query, true, debugMode: false);

                        if (tmpDt != null && tmpDt.Rows.Count > 0)
                        {
                            for (int recnt = 0; recnt < tmpDt.Rows.Count; recnt++)
                            {
                                DataRow tmpRow = tmpDt.Rows[recnt];
                                // Each receipt carries its own previous customer, which becomes
                                // m_sCurrentCcode for the balance moves below.
                                m_sCurrentCcode = tmpRow["ccode"].ToString();
                                // The row is set to the new customer before the table is handed to
                                // WriteLog.
                                tmpRow["ccode"] = fbCustomer.Code; // 새로 변경한 거래처
                                m_dbReceipt.WriteLog(tmpDt, BizMode.SALE, 0, GMod.ConvertToInt(tmpRow["nidx"].ToString()), recnt, DataInputPath.POS);

                                query = "";
                                // The receipt moves to the new customer and its saved points are
                                // cleared.
                                query = query + " update receive set ";
                                query = query + " ccode = " + fbCustomer.Code;
                                query = query + " ,`savepoint` = 0  ";
                                query = query + " , data_updater = " + GVar.LoginUser.UserCode.ToString();
                                query = query + " where  ";
                                query = query + " nidx = " + int.Parse(tmpRow["nidx"].ToString()).ToString();
                                GVar.Db.ExecuteNonQuery(query);

                                // Per-receipt office code, used only when balances are kept per
                                // office.
                                int ntOcode = -1;
                                if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                                {
                                    ntOcode = GMod.ConvertToInt(tmpRow["ocode"]);
                                }
                                // 변경전 거래처 미수금 잔액변경
                                CustomersTable.UpdateCurrentBalance(GVar.Db, int.Parse(m_sCurrentCcode),
                                                                    double.Parse(tmpRow["total"].ToString()), m_bizMode, 0, ntOcode);

                                // 변경후 거래처 미수금 잔액변경
                                CustomersTable.UpdateCurrentBalance(GVar.Db, int.Parse(fbCustomer.Code.ToString()),
                                                                    double.Parse(tmpRow["total"].ToString()) * -1, m_bizMode, 0, ntOcode);

                                // Points saved on the receipt are taken from the old customer,
                                // using the value read before the update cleared them.
                                if (double.Parse(tmpRow["savepoint"].ToString()) != 0)
                                {
                                    CustomersTable.UpdateCurnPoint(GVar.Db, int.Parse(m_sCurrentCcode), double.Parse(tmpRow["savepoint"].ToString()) * -1, ntOcode);
                                }
                                query = "";
                                // The account book line linked by accountbook_code is pointed at
                                // the new customer's account.
                                query = query + " update accountbook_d set ";
                                query = query + " ac_ccode = '" + ac_ccode + "'";
                                query = query + " , data_updater = " + GVar.LoginUser.UserCode.ToString();
                                query = query + " where  ";
                                query = query + " midx = " + int.Parse(tmpRow["accountbook_code"].ToString()).ToString();
                                GVar.Db.ExecuteNonQuery(query);
                            }
                        }
                    }
                    // Commit only after every deal, line and receipt write has run.
                    trans.Commit();
                }
                catch
                {
                    // Any exception undoes all writes of this deal and is passed on to the caller.
                    trans.Rollback();
                    throw;
                }
            }

            // After-change balances are logged; the old side uses m_sCurrentCcode as last set.
            totcurbaln = CustomersTable.GetCurnBalance(fbCustomer.GetCodeToInt(0), BizMode.SALE);
            fromcurbaln = CustomersTable.GetCurnBalance(GMod.ConvertToInt(m_sCurrentCcode), BizMode.SALE);
            GVar.Db.MsgLogWrite(String.Format("[#8114] TO GetCurnBalance={0} ccode={1}", totcurbaln.ToString(), fbCustomer.Code));
            GVar.Db.MsgLogWrite(String.Format("[#8114] FROM GetCurnBalance={0} ccode={1}", fromcurbaln.ToString(), m_sCurrentCcode));

            return true;
        }

        private void RefreshCustomerInfo(int _customerCode)
        {
            // Zero or negative codes load nothing and leave m_dtRowCust as it was.
            if (_customerCode <= 0)
            {
                return;
            }

            StringBuilder query = new StringBuilder();
            // Price group and discount rate are aliased to price_no and dcrate, the names
            // CustChangePrice reads.
            query.Append("select c.code, c.comp_alias, c.charge_code, c.charge_code2, c.ceo_name, c.comp_sn, c.telno, c.hpno, c.faxno, c.tradestop_yn, c.vattype, c.limit_amt");
                query.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate, c.cur_recvbl AS cur_baln");
                query.Append(", e1.name AS charge_name, c.cur_pt, c.vattype");
            // The deposit column is only selected with the add-on enabled.
            if (GVar.ConfigDB.AddonHanForYu)
            {
                  query.Append(", c.han_deposit_amt");
            }
            query.Append(" from customers as c");
              // The inner join means a customer whose charge_code has no employee returns no row.
              query.Append(" inner join employees as e1 on c.charge_code = e1.code");
            query.AppendFormat(" where c.code = {0}", _customerCode);

            String selectQuery = query.ToString();
            DataTable tmp = GVar.Db.GetDataTable(selectQuery, true, debugMode: false);
            // Only a null table is caught; the first row is taken as the customer.
            if (tmp == null)
            {
                return;
            }

            m_dtRowCust = tmp.Rows[0];
        }

        /// <summary>
        /// Reprices one detail row for the target customer and writes back qty, price, supply
        /// amount, VAT, discount and total.
        /// </summary>
        private void CustChangePrice(DataRow _dtRow)
        {
            DataTable tmpDt = null;
            String query = String.Empty;

            double dCommBuyprice = 0;
            double dCommSaleprice = 0;
            double dCommBaseprice = 0;

            // Loads the target customer's row first, since price group, discount rate and VAT type
            // come from it.
            RefreshCustomerInfo(GMod.ConvertToInt(fbCustomer.Code));

            // Prices are looked up for the deal's own office.
            int nOcode = (int)m_dtRowMst["ocode"];
            int nCcode = fbCustomer.GetCodeToInt(0);
            int nPriceNo = (int)m_dtRowCust["price_no"];

            int iPcode = (int)_dtRow["pcode"];
            double dqty = (double)_dtRow["qty"];

            // Base prices come from the office-specific product_d row.
            query = "";
            query = query + " select b.buyprice, b.saleprice, b.baseprice ";
            query = query + " from product_m as a  ";
            query = query + " inner join product_d as b on (a.code = b.pcode and b.ocode = " + nOcode.ToString() + ")";
            query = query + " where a.code = " + iPcode.ToString();

            tmpDt = GVar.Db.GetDataTable(query, true, debugMode: false);

            // Without exactly one price row, all three base prices stay 0 for the customer price
            // lookup.
            if (tmpDt != null && tmpDt.Rows.Count == 1)
            {
                dCommBuyprice = (double)tmpDt.Rows[0]["buyprice"];
                dCommSaleprice = (double)tmpDt.Rows[0]["saleprice"];
                dCommBaseprice = (double)tmpDt.Rows[0]["baseprice"];
            }

            // Customer price for the deal date, using the customer's price group and the base
            // prices found above.
            double dPrice = FnPrice.GetCustPrice(GVar.Db, iPcode, nCcode, m_bizMode, nOcode, m_sdate, nPriceNo,
                                             dCommBuyprice, dCommSaleprice, dCommBaseprice, false, false, false);

            // Read right after GetCustPrice because LastPriceKind reflects that last lookup.
            bool bSpecialPrice = FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL;
            double dSupAmt = 0, dVat = 0, dTotAmt = 0, dDc = 0;
            // A zero price leaves supply, VAT, discount and total all at 0.
            if (dPrice != 0)
            {
                var taxType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
                TaxCalculateType custTaxType = (TaxCalculateType)GMod.ConvertToInt(m_dtRowCust["vattype"].ToString());
                // Line amount is qty × price rounded away from zero to the amount decimals, e.g. 3
                // × 0.125 = 0.375 becomes 0.38 with two decimals.
                FnPrice.GetAmtVatTot(Math.Round(dqty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero),
                                                taxType, custTaxType, out dSupAmt, out dVat, out dTotAmt, 0, BizMode.BOTH);

                // 할인율 계산
                bool isDiscountAmount;
                double dRetPrice = FnPrice.GetAllDiscount(GVar.Db, m_bizMode, m_sdate, nCcode, iPcode, Convert.ToDouble(m_dtRowCust["dcrate"].ToString()),
                                        dqty, dPrice, bSpecialPrice, dTotAmt, false, out isDiscountAmount, false);
                // The discount call returns either a new unit price (isDiscountAmount true) or a
                // discount amount; amounts are recomputed with whichever applies.
                if (isDiscountAmount)
                {
                    dPrice = dRetPrice;
                    FnPrice.GetAmtVatTot(Math.Round(dqty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero),
                                                taxType, custTaxType, out dSupAmt, out dVat, out dTotAmt, dDc, BizMode.BOTH);
                }
                else
                {
                    dDc = dRetPrice;
                    // A zero discount keeps the amounts already computed.
                    if (dDc != 0)
                    {
                        FnPrice.GetAmtVatTot(Math.Round(dqty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero),
                                                    taxType, custTaxType, out dSupAmt, out dVat, out dTotAmt, dDc, BizMode.BOTH);
                    }
                }
            }

            // The row gets the new values whether or not a price was found.
            _dtRow["qty"] = dqty;
            _dtRow["price"] = dPrice;
            _dtRow["sup_amt"] = dSupAmt;
            _dtRow["vat"] = dVat;
            _dtRow["dc"] = dDc;
            _dtRow["tot_amt"] = dTotAmt;
        }

        /// <summary>
        /// 엔터 등의 특수키 눌렀을 때 일어나는 이벤트 처리
        /// </summary>
        private void txtDealListNum_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter with text starts a lookup; any other key goes to the shared focus handling.
            if (e.Key == System.Windows.Input.Key.Return && txtDealListNum.Text.Length > 0)
            {
                // A lookup still running refuses the new number and clears the box.
                if (bRefresh)
                {
                    FloatMsg.Show(Properties.Resources.Str06795, this, false, 1000);
                    txtDealListNum.Text = string.Empty;
                    return;
                }

                RefreshSheet(false, false);
                // Marked handled so the Enter key does not go on to other handlers.
                e.Handled = true;
                txtDealListNum.Focus();
            }
            else
            {
                ControlsUtil.MyMoveFocus(sender, e, false);
            }
        }

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Changes not raised as a routed event are ignored.
            if (e.RoutedEvent == null)
            {
                return;
            }

            var view = e.NewItem as DataRowView;
            if (view == null)
            {
                return;
            }
            // Both tables are disposed here and again inside the refresh methods before being
            // replaced.
            if (m_dtTable_det != null)
            {
                m_dtTable_det.Dispose();
            }
            if (m_dtTable_receipt != null)
            {
                m_dtTable_receipt.Dispose();
            }
            // The deal's lines and receipts are shown for the row the cursor moved to.
            int iMidx = int.Parse(view.Row["midx"].ToString());
            int recvType = int.Parse(view.Row["receivetype"].ToString());

            RefreshSheet_Det(iMidx, false);
            RefreshSheet_Receive(iMidx, false);
        }

        /// <summary>
        /// 버튼 클릭 이벤트 처리
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The query button runs the same add-by-number path as pressing Enter.
            RefreshSheet(false, false);
        }

        /// <summary>
        /// 선택된 행이 변경되었을 때의 처리
        /// </summary>
        private void dataGrid1_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {

        }
        
        /// <summary>
        /// 선택된 행이 변경되었을 때의 처리
        /// </summary>
        private void dataGrid1_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            // The flag is true while any grid row is selected and false once none is.
            if (int.Parse((e.Source as GridControl).SelectedItems.Count.ToString()) == 0)
            {
                m_bAllSelected = false;

                return;
            }

            m_bAllSelected = true;
        }

        /// <summary>
        /// 삭제 버튼
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Removes only the selected rows from the working list; the database is not touched.
            if (m_dtTable == null)
                return;

            // 삭제할 자료가 없는 경우
            if (m_dtTable.Rows.Count == 0 || dataGrid1.SelectedItems.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.Str06170, this, false, 1000);
                return;
            }

            // Nothing is removed unless the user confirms.
            if (MsgBox.ShowYesNo(Properties.Resources.Str06796, Properties.Resources.Str06797) == MessageBoxResult.No)
            {
                return;
            }
            
            // The box is cleared and success shown only when at least one row was removed.
            if (DeleteDetail() > 0)
            {
                txtDealListNum.Text = string.Empty;
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
            }
            dataGrid1.View.Focus();
            txtDealListNum.Focus();
            
        }

        /// <summary>
        /// 선택항목 삭제
        /// </summary>
        private int DeleteDetail()
        {
            int iCnt = 0;

            // Collects the selected midx values into a comma list, e.g. ",12,15", and forgets
            // their numbers, then removes the rows from m_dtTable one midx at a time.
            if (dataGrid1.SelectedItems.Count > 0)
            {
                double dTotalCnt = double.Parse(dataGrid1.SelectedItems.Count.ToString());
                ProgressDialog progDlg = new ProgressDialog();
                progDlg.Show(this.Owner, Properties.Resources.Str06798, dTotalCnt);
                string midxList = string.Empty;

                foreach (DataRowView drView in dataGrid1.SelectedItems)
                {
                    // Values are collected first and rows removed after the loop, so the selection
                    // being enumerated is not changed mid-loop.
                    midxList += string.Format(",{0}", drView["midx"]);

                    if (m_SelectedItems.ContainsKey(drView["orgindealnum"].ToString()))
                    {
                        m_SelectedItems.Remove(drView["orgindealnum"].ToString());
                    }

                    ++iCnt;
                    progDlg.Increase();
                }
                if (midxList != string.Empty)
                {
                    // The leading comma is dropped before splitting, giving one midx per entry.
                    string[] subStr = midxList.Substring(1).Split(',');
                    for (int i = 0; i < subStr.Length; i++)
                    {
                        GVar.Db.DataRowDelete(m_dtTable, subStr[i]);
                    }
                }

                progDlg.Close();

                // Once the list is empty, all tables, grids and the counter are reset as in
                // btnAllDel_Click.
                if (dataGrid1.SelectedItems.Count == 0 && m_dtTable != null && m_dtTable.Rows.Count == 0)
                {
                    m_iSeletedItemIndex = 0;
                    m_dtTable = null;
                    m_dtTable_det = null;
                    m_dtTable_receipt = null;
                    dataGrid1.ItemsSource = null;
                    dataGrid_P.ItemsSource = null;
                    dataGrid_R.ItemsSource = null;
                    txtDealListNum.Text = string.Empty;
                    txtDealListNum.Focus();
                }
            }

            return iCnt;
        }
        private void MdiChildCommon_KeyDown(object sender, KeyEventArgs e)
        {
            // F3 clears the list, F4 removes the selected rows, Escape returns to the number box;
            // each only without modifier keys.
            switch (e.Key)
            {
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnAllDel);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;
                case System.Windows.Input.Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        txtDealListNum.Focus();
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Clears the whole working list after confirmation; the database is not touched.
        /// </summary>
        private void btnAllDel_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable == null)
                return;

            // 삭제할 자료가 없는 경우
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.Str06170, this, false, 1000);
                return;
            }

            if (MsgBox.ShowYesNo(Properties.Resources.Str06799, Properties.Resources.Str06800) == MessageBoxResult.No)
            {
                return;
            }
            // Tables, grid bindings, the counter and the remembered numbers are all reset, so
            // every deal can be entered again.
            m_iSeletedItemIndex = 0;
            m_dtTable = null;
            m_dtTable_det = null;
            m_dtTable_receipt = null;
            dataGrid1.ItemsSource = null;
            dataGrid_P.ItemsSource = null;
            dataGrid_R.ItemsSource = null;
            m_SelectedItems.Clear();
            txtDealListNum.Text = string.Empty;
            txtDealListNum.Focus();
        }
    }
}
