/*
 * Lists marketplace orders fetched through ModShopLinker for a date range and a set of filters,
 * marks each one as booked or not from the slinker_sale_d and slinker_ord_d mapping tables, and
 * books selected orders as sales or sale orders. Booking resolves a customer and a product,
 * opening pickers and saving mappings where none exist. It then writes a master, detail lines, an
 * optional commission line and one mapping row per line, and undo later reads those rows to delete
 * the lines. m_dtTable holds the grid's rows and is replaced by each query and filter, while
 * m_dtTable_Err gathers per-row failures for each batch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// SLinkerOrderManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
	public partial class SLinkerOrderManageUC : MdiChildCommon
	{
        #region 변수
        /// <summary>
        /// This holds the rows currently bound to the grid. It is replaced on every query and by
        /// any filter.
        /// </summary>
        DataTable m_dtTable = null;
        /// <summary>
        /// Form settings for this screen: combo indices, expander state, the detail-view flag and
        /// the booking options such as set handling, mapped price use, Excel set export and the
        /// customer mapping type. The selection handlers write it and the booking code reads it at
        /// each use, so a changed option applies to the next booking without reopening the screen.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, found through the form configuration's id. InitSpread hands them
        /// to the grid styling call, and the layout itself is saved back when the screen closes.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// 0 means mapping by orderer; any other value means mapping by mall. It is set from the
        /// form option in InitFormConfig.
        /// </summary>
        private int m_iCustType; //0:주문자, 1:쇼핑몰별
        /// <summary>
        /// This collects per-row failure messages from the last booking or undo run.
        /// </summary>
        private DataTable m_dtTable_Err = null;
        #endregion
        #region 생성자
        /// <summary>
        /// 생성자
        /// </summary>
        public SLinkerOrderManageUC()
        {
            // The controls are created here, before the configuration lookups. They are filled
            // from the configuration only in Window_Loaded, so no control holds a stored value yet
            // at this point.
            InitializeComponent();
            // The form configuration is looked up by this type's name, so every key read or
            // written below through m_cfgForm is stored under this screen's name.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid configuration is found through the form configuration's id, so the form
            // configuration must be loaded first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // The error table has no columns until Window_Loaded copies the empty layout from
            // ModShopLinker. SetErrDataTable and the Clear calls at the start of each batch need
            // that layout, so no batch can run before loading has finished.
            m_dtTable_Err = null;
        }
        #endregion

        #region 이벤트 처리기
        #region 폼
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // LoadedCommon receives the form configuration. When it returns false the screen
            // closes before any control is filled, the grid is styled or the error table is
            // created.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            // 설정정보 읽어서 화면에 설정
            this.dtpDate.ToDay();
            // The four order-flag entries carry keys 0 to 3, but RefreshSheet maps the selected
            // index, not the key, to the flag code it sends. Reordering these items would change
            // which code each label sends.
            List<KeyValuePair<int, string>> items = new List<KeyValuePair<int, string>>();
            items.Add(new KeyValuePair<int, string>(0, "일반주문"));
            items.Add(new KeyValuePair<int, string>(1, "정산확정주문"));
            items.Add(new KeyValuePair<int, string>(2, "송장등록주문"));
            items.Add(new KeyValuePair<int, string>(3, "송장전송완료"));
            this.cmbOrderFlag.ItemsSource = items;
            // The combo index is restored from the form configuration. The stored value must be an
            // integer within the four items.
            this.cmbOrderFlag.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbOrderFlag", "0"));
            // The expander handlers store the state as the text of a bool, which bool.Parse reads
            // back here. The default is the text of false, so a fresh configuration starts
            // collapsed. Any other stored text makes bool.Parse throw during loading.
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));

			// The sale and order filter combos are restored by index. SearchTrans reads these
			// indices after every query to decide whether to narrow m_dtTable, so a stored
			// non-zero index filters the very first query.
			this.cmbSaleYn.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbSaleYn", "0"));
            this.cmbOrdYn.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbOrdYn", "0"));

            // InitSpread runs before any data is bound, so the number formats and footer totals
            // are already in place when the first query fills the grid.
            InitSpread();
            // InitFormConfig sets m_iCustType, which every customer lookup, customer mapping
            // insert and missing-customer message reads. It must run before any booking.
            InitFormConfig();

            // The error table is given its layout here. The booking and undo paths clear it and
            // add to it, so it must exist before any of them run.
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();

            // The stored flag is compared with the text form of false, so any value other than
            // "False" shows the columns.
            if (m_cfgForm.GetValue("chkProdViewDetail", false.ToString()) == false.ToString())
            {
                chkProdViewDetail.IsChecked = false;
                col_prodcode.Visible = false;
                col_prodname.Visible = false;
                col_loadplace.Visible = false;
                col_prodcode2.Visible = false;
                col_prodnorm.Visible = false;
                col_saleprice.Visible = false;
                col_buyprice.Visible = false;
            }
            else
            {
                chkProdViewDetail.IsChecked = true;
                col_prodcode.Visible = true;
                col_prodname.Visible = true;
                col_loadplace.Visible = true;
                col_prodcode2.Visible = true;
                col_prodnorm.Visible = true;
                col_saleprice.Visible = true;

                // The buy price column is shown only when the user has the right to see buy
                // prices.
                if (GVar.Auth.IsShowBuyPrice)
                {
                    col_buyprice.Visible = true;
                }
                else
                {
                    col_buyprice.Visible = false;
                }
            }
        }

        /// <summary>
        /// Sets number formats and footer totals on fixed column names. These names must match the
        /// order table's columns, including saleprice and buyprice, which only
        /// SetProdViewDetail_Det and SetProdViewDetail_Det_NoSku fill.
        /// </summary>
        private void InitSpread()
        {
            // Styling is applied with the stored grid configuration, and this screen is passed
            // along with it.
            this.dataGrid1.SetMjStyle(m_cfgGrid, this);

            // Quantity uses the quantity decimals, unit prices use the price decimals, and the
            // supply and order amounts use the amount decimals, all taken from the database
            // configuration. Changing these settings changes both the cell display and the footer
            // totals.
            this.dataGrid1.SetColumnTypeNumber("quantity", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("sale_price", GVar.ConfigDB.OptPriceDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("supply_price", GVar.ConfigDB.OptAmtDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("order_price", GVar.ConfigDB.OptAmtDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, true, false, true);
            this.dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, true, false, true);

            // Only the four order columns get footer totals. The product price columns from the
            // detail view are formatted but not summed.
            this.dataGrid1.AddTotalSummary("quantity", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            this.dataGrid1.AddTotalSummary("sale_price", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);
            this.dataGrid1.AddTotalSummary("supply_price", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);
            this.dataGrid1.AddTotalSummary("order_price", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);
        }

        /// <summary>
        /// Certification and the authority check run after the first render, and the mall-type
        /// combo is filled only when both pass. On a screen that is closing, cmbMallType therefore
        /// stays empty.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The certificate is retried once using the configured link code. If it still fails,
            // the screen closes before any query can run.
            if (!ModShopLinker.GetShopLinkerCertYn())
            {
                // The wait cursor covers only the blocking certification call and is restored
                // before the result is checked, so the message box below shows with the normal
                // cursor.
                this.Cursor = Cursors.Wait;
                ModShopLinker.ShopLinkerCertYn(GVar.ConfigDB.GetValue("샵링커연동코드", ""), false);
                this.Cursor = Cursors.Arrow;

                // The certificate state is read again after the retry, and only this second result
                // decides whether the screen stays open.
                if (!ModShopLinker.GetShopLinkerCertYn())
                {
                    MessageBox.Show("샵링커 연결인증이 실패하였습니다.\n\n확인 후 다시 시도하여 주십시오", Properties.Resources.Str01055);
                    this.Close();
                    return;
                }
            }

            // The authority check runs after certification, so an unauthorised user still triggers
            // the certification attempt.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false))
            {
                Close();
                return;
            }

            // cmbMallType gets its items only here. cmbMallType_SelectionChanged checks the item
            // count, so it stores nothing and runs no query before this call.
            SetMallTypeCombo();
        }

        /// <summary>
        /// Fills the mall-type combo from basic code group "002" plus four fixed rows, then
        /// restores the stored choice. RefreshSheet reads the selected code as the mall filter.
        /// </summary>
        private void SetMallTypeCombo()
        {
            DataTable dt = null;
            // The returned table is copied before rows are added, so the four inserts below change
            // only the copy and not the table the call returned.
            dt = ModShopLinker.SLBasicCode("002", true).Copy();

            if (dt != null)
            {
                // The "-1" row is the entry for no mall filter. RefreshSheet sends an empty mall
                // id whenever it is the selected value.
                DataRow nRow = dt.NewRow();
                nRow["code"] = "-1";
                nRow["name"] = Properties.Resources.Str00581;
                // Each insert goes to index 0, but the view is sorted by code afterwards. The
                // final order therefore depends on the codes, not on the order of insertion.
                dt.Rows.InsertAt(nRow, 0);

                // The three APISHOP rows are extra choices. Their codes are sent to SLOrderList as
                // the mall id in the same way as any mall code from the basic code table.
                DataRow nRowAll = dt.NewRow();
                nRowAll["code"] = "APISHOP_O-001";
                nRowAll["name"] = "오픈마켓만수집";
                dt.Rows.InsertAt(nRowAll, 0);

                DataRow nRowAll2 = dt.NewRow();
                nRowAll2["code"] = "APISHOP_S-001";
                nRowAll2["name"] = "소설커머스만수집";
                dt.Rows.InsertAt(nRowAll2, 0);

                DataRow nRowAll3 = dt.NewRow();
                nRowAll3["code"] = "APISHOP_H-001";
                nRowAll3["name"] = "종합몰 및 전문몰";
                dt.Rows.InsertAt(nRowAll3, 0);

                dt.DefaultView.Sort = "code asc";

                // The combo shows the name and yields the code as SelectedValue. RefreshSheet and
                // cmbMallType_SelectionChanged both read SelectedValue as that code and call
                // ToString on it.
                this.cmbMallType.DisplayMemberPath = "name";
                this.cmbMallType.SelectedValuePath = "code";
                // The DefaultView is bound, not the table, which is what makes the code sort apply
                // to the order of the items in the combo.
                this.cmbMallType.ItemsSource = dt.DefaultView;

                // A stored "-1" selects the first row of the sorted view. Any other value is
                // restored by code.
                if (m_cfgForm.GetValue("cmbMallType", "-1") == "-1")
                    this.cmbMallType.SelectedIndex = 0;
                else
                    this.cmbMallType.SelectedValue = m_cfgForm.GetValue("cmbMallType", "-1");
            }
        }
        #endregion

        /// <summary>
        /// Form settings go through ClosingCommon and the grid layout is saved when the screen
        /// closes, so the next opening reads both back through the constructor and Window_Loaded.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// The keys map to buttons: Escape closes, F3 edits the focused row, F4 removes mappings,
        /// F5 queries, F7 prints and F8 exports. Keys with Ctrl, Shift or Alt pass through
        /// unhandled.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Each shortcut works only without modifier keys and is routed through the
                    // matching button's click, so keyboard use runs the same code path as a mouse
                    // click.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnClose); e.Handled = true; }
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnEdit); e.Handled = true; }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnDel); e.Handled = true; }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnQuery); e.Handled = true; }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnPrint); e.Handled = true; }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnExcel); e.Handled = true; }
                    break;
            }
        }
        #region 제어메뉴버튼 처리기
        /// <summary>
        /// Printing needs the print right. The header carries the screen title, the picked date
        /// range and the office from the ShopLinker office setting, and the page is landscape.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Without the print right, an information message is shown and nothing is printed.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE,false) == false)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            MjDataGridPrintContent content = new MjDataGridPrintContent();

            content.Header.Title = this.Title;
            content.IsUseHeaderTop(0.0f);
            // The centre line shows the two date picker texts joined by a tilde inside brackets,
            // exactly as the picker displays them.
            content.Header_Top.CenterText = "(" + dtpDate.Text1 + "~" + dtpDate.Text2 + ")";

            string sOffice = string.Empty;
            // The office's comp_sn is shown in brackets after the office name in the print header.
            // Nothing is shown when it is empty.
            sOffice = GVar.Db.GetMaxData("offices", "comp_sn", "code = " + GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));
            if (sOffice != string.Empty)
            {
                sOffice = "(" + sOffice + ")";
            }
            // The left header is the login office name followed by the bracketed comp_sn. For
            // example, with comp_sn A1 the text is the office name followed by (A1), and with an
            // empty comp_sn it is the office name alone.
            content.Header.LeftText = GVar.LoginUser.OfficeName + sOffice;

            content.IsLandscape = true;

            // The grid's own print dialog receives this content, so the printout follows the
            // grid's current columns and rows.
            this.dataGrid1.PrintDialog(content);
        }

        /// <summary>
        /// The export choice comes from a form option. SetExcel differs from the plain export only
        /// for rows whose set_yn is 1 and whose product code has been filled.
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // A value of 0 exports the grid as shown. Any other value exports sets expanded into
            // their components.
            if (int.Parse(m_cfgForm.GetValue("샵링커주문_세트엑셀내보내기", "0")) == 0)
            {
                GMod.ExportToExcel(dataGrid1);
            }
            else
            {
                this.SetExcel();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The wait cursor surrounds the whole refresh, which includes the remote fetch and two
        /// mapping queries for every row returned.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            this.RefreshSheet();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Reads the filters, fetches orders, marks each row booked or not, fills product details,
        /// applies the booked-state filter and binds the result. Every step works on m_dtTable, so
        /// their order matters: the filter needs the flags, and the filtered copy needs the details
        /// already filled.
        /// </summary>
        private void RefreshSheet()
        {
            string sDateBegin = this.dtpDate.Text1.Replace("-","");
            string sDateEnd = this.dtpDate.Text2.Replace("-", "");
            string sOrderFlag = string.Empty;
            string sMallId = string.Empty;
            string sMallUserId = string.Empty;
            string sUserName = string.Empty;
            string sReceiveName = string.Empty;
            string sRecevieCel = string.Empty;
            string sReceiveTel = string.Empty;
            string sToken = string.Empty;
            // The ShopLinker account id from the configuration is sent with the request. When it
            // is empty, the method returns before disposing or replacing m_dtTable, so the grid
            // keeps the rows it had.
            sToken = GVar.ConfigDB.GetValue("샵링커계정아이디", "");
            if (sToken == "")
            {
                MessageBox.Show("샵링커계정아이디가 입력되지 않았습니다.\n\n[기초등록]-[환경설정]의\n[1-9.기타]탭에 있는 [샵링커계정ID]값을 입력하세요", Properties.Resources.Str01055);
                return;
            }
            //sOrderFlag
            if (this.cmbOrderFlag.SelectedIndex == 0)
            {
                // Selected index 0 to 3 becomes flag code "000", "002", "003" or "004". With no
                // selection, the code stays an empty string.
                sOrderFlag = "000";
            }
            else if (this.cmbOrderFlag.SelectedIndex == 1)
            {
                sOrderFlag = "002";
            }
            else if (this.cmbOrderFlag.SelectedIndex == 2)
            {
                sOrderFlag = "003";
            }
            else if (this.cmbOrderFlag.SelectedIndex == 3)
            {
                sOrderFlag = "004";
            }

            //mall_id
            if (this.cmbMallType.SelectedValue.ToString() != "-1")
            {
                // Any code other than "-1", including the three APISHOP rows, is sent as the mall
                // id. "-1" leaves the mall id empty.
                sMallId = this.cmbMallType.SelectedValue.ToString();
            }
            // The text filters are passed exactly as typed, without trimming. An empty box sends
            // an empty value for that filter.
            sMallUserId = this.txtMallUserId.Text;
            sUserName = this.txtUserName.Text;
            sReceiveName = this.txtReceiveName.Text;
            sRecevieCel = this.txtReceiveCel.Text;
            sReceiveTel = this.txtReceiveTel.Text;

            // The old table is disposed before the fetch. The grid stays bound to it until
            // ItemsSource is set again at the end of this method.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            // The list is fetched from ShopLinker for the date range and filters. Dates are sent
            // without dashes; for example, 2024-01-05 becomes 20240105.
            m_dtTable = ModShopLinker.SLOrderList(sDateBegin, sDateEnd, sToken,
                sOrderFlag, sMallId, sMallUserId, sUserName, sReceiveName, sRecevieCel, sReceiveTel,true);

            // A null result skips the mapping check. SetProdViewDetail_Main and SearchTrans both
            // accept null, and the grid is then bound to null and shows no rows.
            if (m_dtTable != null)
            {
                if (m_dtTable.Rows.Count > 0)
                {
                    // Each row runs one query on slinker_sale_d and one on slinker_ord_d, so 200
                    // fetched rows cost 400 queries while the wait dialog is shown.
                    WaitDialog waitDialog = new WaitDialog(this.Owner, "매출/주문 매핑 점검중...");
                    for (int i = 0; i < m_dtTable.Rows.Count; ++i)
                    {
                        DataRow dtRow = m_dtTable.Rows[i];
                        // Every row is checked against the mapping tables so that sale_trans and
                        // order_trans show whether it was already booked.
                        CheckSyncMain(dtRow);
                    }

                    // AcceptChanges is called so that the grid shows the flag columns as unchanged
                    // data.
                    m_dtTable.AcceptChanges();

                    waitDialog.Close();
                }
            }

            // Product details are filled before filtering, so the filtered copy carries them over.
            SetProdViewDetail_Main();
            // SearchTrans may replace m_dtTable with a filtered copy. Everything after this line,
            // including the booking, undo and export actions, sees only the rows that passed the
            // filter.
            SearchTrans();

            // The grid is bound last, after filtering, so the grid rows and m_dtTable are the same
            // rows that the batch actions later read through SelectedItems.
            this.dataGrid1.ItemsSource = m_dtTable;
        }

        /// <summary>
        /// Sale and order mappings are checked independently. A row can show both as processed, and
        /// each flag is decided by its own table.
        /// </summary>
        private void CheckSyncMain(DataRow _nRow)
        {
            this.CheckSyncSale(_nRow);
            this.CheckSyncOrd(_nRow);
        }

        /// <summary>
        /// Looks up the sale mapping by ShopLinker order id and mall order id, and writes the flag
        /// and the sale keys into the grid row.
        /// </summary>
        private void CheckSyncSale(DataRow _nRow)
        {
            string sql = string.Empty;
            DataTable dt = null;

            // Only midx and seq are selected, because they are what the booked tests and the undo
            // code read from the row.
            sql = "SELECT a.midx, a.seq";
            sql += " FROM slinker_sale_d AS a";
            sql += " WHERE";
            // The mapping key is the ShopLinker order id plus the mall order id. Only the first
            // mapped line is shown on the row.
            sql += " a.shoplinkerid = '" + EscapeSql(_nRow["shoplinker_order_id"].ToString()) + "'";
            sql += " AND a.mallid = '" + EscapeSql(_nRow["mall_order_id"].ToString()) + "'";

            dt = GVar.Db.GetDataTable(sql);
            // A failed query leaves the flag columns untouched, so the row shows neither processed
            // nor unprocessed.
            if (dt == null)
            {
                return;
            }

            // When a mapping exists, sale_midx and sale_seq are stored as text. Trans, TransValid
            // and TransDelValid test sale_midx against the empty string to tell booked rows from
            // unbooked ones.
            if (dt.Rows.Count > 0)
            {
                _nRow["sale_midx"] = dt.Rows[0]["midx"].ToString();
                _nRow["sale_seq"] = dt.Rows[0]["seq"].ToString();
                _nRow["sale_trans"] = "처리";
            }
            else
            {
                // Without a mapping, only the flag is written. sale_midx and sale_seq are left as
                // they were in the fetched row.
                _nRow["sale_trans"] = "미처리";
            }
        }

        /// <summary>
        /// Mirrors CheckSyncSale against slinker_ord_d, filling ord_midx, ord_seq and order_trans
        /// on the same row.
        /// </summary>
        private void CheckSyncOrd(DataRow _nRow)
        {
            string sql = string.Empty;
            DataTable dt = null;

            sql = "SELECT a.midx, a.seq";
            sql += " FROM slinker_ord_d AS a";
            sql += " WHERE";
            sql += " a.shoplinkerid = '" + EscapeSql(_nRow["shoplinker_order_id"].ToString()) + "'";
            sql += " AND a.mallid = '" + EscapeSql(_nRow["mall_order_id"].ToString()) + "'";

            dt = GVar.Db.GetDataTable(sql);
            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count > 0)
            {
                // The first mapped order line supplies the keys, so a set booked as several lines
                // still shows a single midx and seq here.
                _nRow["ord_midx"] = dt.Rows[0]["midx"].ToString();
                _nRow["ord_seq"] = dt.Rows[0]["seq"].ToString();
                _nRow["order_trans"] = "처리";
            }
            else
            {
                _nRow["order_trans"] = "미처리";
            }
        }

        /// <summary>
        /// SQL 문자열 값 이스케이프
        /// </summary>
        private static string EscapeSql(string _sValue)
        {
            // A null input returns an empty string, which the callers then wrap in quotes as an
            // empty literal.
            if (_sValue == null)
            {
                return string.Empty;
            }

            // Backslashes are doubled before quotes, so an escaped quote cannot be undone by a
            // backslash in front of it. For example, a\'b becomes a\\''b.
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Only a left double-click opens the edit dialog. It goes through the same button click as
        /// F3 and Enter, so all three run one code path.
        /// </summary>
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left) return;

            ControlsUtil.PerformClick(btnEdit);
        }

        /// <summary>
        /// Enter opens the edit dialog for the focused row. Handled is set so the key goes no
        /// further through the grid's own handling.
        /// </summary>
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                e.Handled = true;
                ControlsUtil.PerformClick(btnEdit);
            }
        }

        #region InitFormConfig
        /// <summary>
        /// Runs at load and again after the option dialog returns true, so a changed customer
        /// mapping type applies to the next booking without reopening the screen.
        /// </summary>
        private void InitFormConfig()
        {
            // Customer type 0 maps by orderer name. Any other stored text means mapping by mall.
            if (m_cfgForm.GetValue("샵링커주문_거래처매핑구분", "쇼핑몰") == Properties.Resources.Str03294)
            {
                m_iCustType = 0;
            }
            else
            {
                m_iCustType = 1;
            }
        }
        #endregion

        /// <summary>
        /// Both expander handlers store the current state. IsExpanded already holds the new value
        /// when these events fire, and Window_Loaded reads it back on the next opening.
        /// </summary>
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        /// <summary>
        /// Changing the order flag saves the new index and reruns the query at once, so the grid
        /// always matches the chosen flag.
        /// </summary>
        private void cmbOrderFlag_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // No removed items means the initial selection made in Window_Loaded. Skipping it
            // avoids a query during loading.
            if (e.RemovedItems.Count == 0)
                return;

            // The index, not the item key, is stored. Window_Loaded parses it back with int.Parse.
            m_cfgForm.SetValue("cmbOrderFlag", this.cmbOrderFlag.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Changing the mall type saves its code and reruns the query.
        /// </summary>
        private void cmbMallType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // No removed items means the first selection made by SetMallTypeCombo. An empty item
            // list means the combo has not been filled yet. Neither case stores a value or runs a
            // query.
            if (e.RemovedItems.Count == 0 || this.cmbMallType.Items.Count == 0)
                return;

            // A null selection keeps the previously stored mall type.
            if (this.cmbMallType.SelectedValue != null)
                m_cfgForm.SetValue("cmbMallType", this.cmbMallType.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbMallType", m_cfgForm.GetValue("cmbMallType", "-1"));

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Enter in any filter box runs the full query. That query reads every filter box, not only
        /// the one where Enter was pressed.
        /// </summary>
        private void txtMallUserId_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                // When the query leaves m_dtTable null, focus returns to this box so the value can
                // be corrected and entered again.
                if (m_dtTable == null)
                {
                    this.txtMallUserId.Focus();
                    return;
                }
            }
        }

        /// <summary>
        /// This box works like the mall user id box: Enter runs the query, and a null table brings
        /// focus back here.
        /// </summary>
        private void txtUserName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                if (m_dtTable == null)
                {
                    this.txtUserName.Focus();
                    return;
                }
            }
        }

        private void txtReceiveName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                if (m_dtTable == null)
                {
                    this.txtReceiveName.Focus();
                    return;
                }
            }
        }

        private void txtReceiveCel_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                if (m_dtTable == null)
                {
                    this.txtReceiveCel.Focus();
                    return;
                }
            }
        }

        private void txtReceiveTel_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                if (m_dtTable == null)
                {
                    this.txtReceiveTel.Focus();
                    return;
                }
            }
        }

        //도움말
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // The help text is a resource string shown in a plain message box with no title.
            MessageBox.Show(Properties.Resources.Str02256);
        }

        #region 매출/주문넘김
        /// <summary>
        /// Books the selected unbooked rows as sales.
        /// </summary>
        private void btnSaleLink_Click(object sender, RoutedEventArgs e)
        {
            Trans(true);
        }

        /// <summary>
        /// Books the selected unbooked rows as sale orders. The only difference from the sale path
        /// is the flag passed to Trans.
        /// </summary>
        private void btnOrderLink_Click(object sender, RoutedEventArgs e)
        {
            Trans(false);
        }
        #endregion
        #region 옵션설정
        /// <summary>
        /// Opens the invoice import dialog for the selected rows. When nothing is selected, it
        /// opens for all collected orders.
        /// </summary>
        private void btnDelivery_Click(object sender, RoutedEventArgs e)
        {
            TransDelivery();
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The dialog receives the same configuration object, so the values it stores are
            // exactly what the booking code reads next.
            CallaVel.SLinkerOrderOptionWindow dialog = new CallaVel.SLinkerOrderOptionWindow(m_cfgForm);
            dialog.Owner = this.Owner;
            bool? bResult = dialog.ShowDialog();
            if (bResult == true)
            {
                // Only a true result reloads the customer mapping type. The other options are read
                // from m_cfgForm each time they are used, so they need no reload.
                this.InitFormConfig();
            }
        }
        #endregion
        #region 주문정보 편집
        /// <summary>
        /// Edits the focused row's contact and delivery fields in a dialog and copies the returned
        /// values into the grid row.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // A negative handle means no data row is focused, for example a group row or an empty
            // grid.
            if (dataGrid1.View.FocusedRowHandle < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            // Grid rows are DataRowView items over m_dtTable, so nRow is the live row bound to the
            // grid.
            DataRow nRow = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView).Row;

            // The dialog receives a one-row copy, so its edits reach the grid only through the
            // copying below.
            DataTable tableSelected = m_dtTable.Clone();
            tableSelected.ImportRow(nRow);

            // The dialog receives the mall order id and the ShopLinker order id separately,
            // together with the one-row copy of the order.
            SLinkerOrderSaveWindow dialog = new SLinkerOrderSaveWindow();
            dialog.Owner = this.Owner;
            dialog.m_OrderID = nRow["mall_order_id"].ToString();
            dialog.m_ShopID = nRow["shoplinker_order_id"].ToString();
            dialog.m_dtTable = tableSelected;
            bool? bResult = dialog.ShowDialog();

            // Cancel or close leaves the grid row as it was.
            if (bResult == null || bResult == false)
            {
                return;
            }

            // Only the orderer, recipient and delivery fields returned by the dialog are copied
            // back into the grid row.
            if (dialog.m_Return != null)
            {
                // Only the first returned row is read. The copied values change the grid row in
                // memory, and this method does not write them to the database.
                DataRow dtRowTable = dialog.m_Return.Rows[0];
                nRow["order_name"] = dtRowTable["order_name"];
                nRow["order_tel"] = dtRowTable["order_tel"];
                nRow["order_cel"] = dtRowTable["order_cel"];
                nRow["order_email"] = dtRowTable["order_email"];
                nRow["receive"] = dtRowTable["receive"];
                nRow["receive_tel"] = dtRowTable["receive_tel"];
                nRow["receive_cel"] = dtRowTable["receive_cel"];
                nRow["receive_zipcode"] = dtRowTable["receive_zipcode"];
                nRow["receive_addr"] = dtRowTable["receive_addr"];
                nRow["delivery_invoice"] = dtRowTable["delivery_invoice"];
                nRow["delivery"] = dtRowTable["delivery"];
            }
        }
        #endregion

        #region 매출/주문 넘김-테스트중
        #region 매출/주문 넘김
        /// <summary>
        /// 매출/주문 넘김
        /// </summary>
        private void Trans(bool _bSaleYn = true)
        {
            // The error list is cleared before validation so that it holds only messages from this
            // run. Validation itself can open customer and product pickers.
            m_dtTable_Err.Clear();

            // TransValid runs before the confirmation. Mappings it writes through the customer and
            // product pickers stay saved even when the user then answers No.
            if (!this.TransValid())
            {
                return;
            }

            // Both messages say that rows already booked are skipped. The loop below does that
            // with the midx test.
            string sMsg;
            if (_bSaleYn)
            {
                sMsg = "정말 선택한 주문자료를 천년매출로 처리하시겠습니까?\n\n이미 넘기 자료는 건너뜁니다";
            }
            else
            {
                sMsg = "정말 선택한 주문자료를 천년주문으로 처리하시겠습니까?\n\n이미 넘기 자료는 건너뜁니다";
            }

            if (MsgBox.ShowYesNo(sMsg, "주문처리", false) == MessageBoxResult.No) return;

            // This dialog returns the booking date, the date type and the storehouse. For order
            // booking it is switched to order mode before it opens.
            ShopMallOrderToSaleDialog dlg = new ShopMallOrderToSaleDialog(false, true, true);
            dlg.Owner = this.Owner;
            if (_bSaleYn == false)
            {
                dlg.m_bOrdYn = true;
            }

            // The office code comes from the ShopLinker office setting. A non-integer value makes
            // int.Parse throw before the dialog opens.
            dlg.m_iOcode = int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));
            if (dlg.ShowDialog() != true) return;
            // destDate is used only when iDateType is 0. For any other type, each row's own order
            // date is used instead.
            DateTime destDate = dlg.ResultDate;
            int iDateType = dlg.ResultDateType;
            // The storehouse code reaches only the sale path. Order booking does not take it.
            int iStoreCode = dlg.ResultStorehouseCode;

            // The progress maximum is the full selection count. Skipped rows never call Increase,
            // so the bar can finish short of its maximum.
            double dbProcessCount = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            int iSuccessCount = 0;
            int iResultCount = 0;
            ProgressDialog progWin = new ProgressDialog();
            progWin.Show(this.Owner, "주문자료처리중...", dbProcessCount);

            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object n in this.dataGrid1.SelectedItems)
                {
                    DataRow dtRow = ((DataRowView)n).Row;

                    // Rows already booked as either a sale or an order are skipped. They are not
                    // counted as targets, so "N of M succeeded" covers only rows that had no
                    // booking.
                    if (dtRow["sale_midx"].ToString() == "" && dtRow["ord_midx"].ToString() == "")
                    {
                        progWin.Increase();
                        iResultCount++;

                        // Each row is booked on its own. A failed row is counted as a target but
                        // not as a success, and the loop goes on with the next row.
                        if (this.Trans_Main(dtRow, destDate, iDateType, iStoreCode, _bSaleYn))
                        {
                            iSuccessCount++;
                        }
                    }
                }
            }

            progWin.Close();

            // A difference between the target and success counts means at least one row failed.
            // The rows' messages were collected by SetErrDataTable during the run.
            if (iResultCount == iSuccessCount)
            {
                // When every target is booked, a short floating message is shown and focus returns
                // to the grid.
                FloatMsg.Show("※ 처리대상 " + iResultCount.ToString() + "건 중 " + iSuccessCount.ToString() + "건 성공", this, false, 1000);
                dataGrid1.Focus();
            }
            else
            {
                // Any failure opens the error dialog with the messages gathered during the run and
                // the same summary text.
                this.ShowErrDataTable("※ 처리대상 " + iResultCount.ToString() + "건 중 " + iSuccessCount.ToString() + "건 성공");
            }
        }

        #region TransValid
        /// <summary>
        /// Validates the selection and resolves mappings before any booking. It returns false when
        /// there is no data, no selection, a cancelled customer pick, or nothing left to book.
        /// </summary>
        private bool TransValid()
        {
            //거래처 매핑 구분 - 쇼핑몰, 셀러
            bool isSaleYn = false;
            // The "seller mapping" setting switches the customer mapping key from mall alone to
            // mall plus seller id. It only affects the message wording here.
            if (GVar.ConfigDB.GetValue("샵링커거래처매핑셀러사용", "0", true) == "1")
            { isSaleYn = true; }

            // Counts the selected rows that need booking and have a customer. A count of zero ends
            // validation.
            int iSuccessCount = 0;

            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("[매출/주문 넘김] 처리할 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // In no-SKU mode, every selected row is checked for a product mapping first. The check
            // may show a dialog per unmapped row and write a new mapping before customers are
            // checked.
            if (GVar.ConfigDB.GetValue("샵링커SKU여부", true.ToString()) == false.ToString() && this.dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object n in this.dataGrid1.SelectedItems)
                {
                    DataRow dtRow = ((DataRowView)n).Row;

                    // The product check runs for every selected row, booked or not. Its result
                    // does not stop validation, so an unmapped product only fails later, inside
                    // Trans_Main, as a missing product.
                    GetSlinker_Prod_Valid(dtRow);
                }
            }

            iSuccessCount = 0;
            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object n in this.dataGrid1.SelectedItems)
                {
                    DataRow dtRow = ((DataRowView)n).Row;
                    // Only unbooked rows are checked for a customer. Already booked rows do not
                    // cause a picker to open.
                    if (dtRow["sale_midx"].ToString() == "" && (dtRow["ord_midx"].ToString() == ""))
                    {
                        // GetSlinker_Cust_Valid opens the customer picker when no mapping exists.
                        // It returns -1 only when the user cancels. One cancel aborts the whole
                        // batch before anything is booked.
                        if (GetSlinker_Cust_Valid(dtRow) == -1)
                        {
                            // The message names the mapping key that was missing: the orderer
                            // name, the mall name, or the mall name with the seller id.
                            if (m_iCustType == 0)
                            {
                                MessageBox.Show("주문자명: " + dtRow["order_name"].ToString() + " 에 대한 거래처를 설정하지 않았습니다.", Properties.Resources.Str01055);
                            }
                            else
                            {
                                if (isSaleYn)
                                { MessageBox.Show("쇼핑몰명: " + dtRow["mall_name"].ToString() + ", 셀러아이디: " + dtRow["seller_id"].ToString() + " 에 대한 거래처를 설정하지 않았습니다.", Properties.Resources.Str01055); }
                                else
                                { MessageBox.Show("쇼핑몰명: " + dtRow["mall_name"].ToString() + " 에 대한 거래처를 설정하지 않았습니다.", Properties.Resources.Str01055); }
                            }

                            // Returning here keeps the mappings already written for earlier rows.
                            // Nothing has been booked yet.
                            return false;
                        }

                        iSuccessCount++;
                    }
				}
            }

            // Reaching this point with zero means every selected row was already booked.
            if (iSuccessCount == 0)
            {
                MessageBox.Show("매출/주문으로 처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }
        #endregion
        #region Trans_Main
        /// <summary>
        /// Books one order row. It resolves the customer and the product, then chooses a
        /// single-line or a per-component booking, as a sale or an order. It returns false on any
        /// failure, usually after SetErrDataTable has added a message.
        /// </summary>
        private bool Trans_Main(DataRow _nRow, DateTime _destDate, int _iDateType, int _scode, bool _bSaleYn)
        {
            //cust 가져오기
            DataRow nRow_Cust = null;
            // Called without validation mode, so the customer row is returned. If the mapping is
            // still missing, the picker can open again here during booking.
            nRow_Cust = GetSlinker_Cust(_nRow);
            if (nRow_Cust == null)
            {
                this.SetErrDataTable(_nRow, "주문자: " + _nRow["order_name"].ToString() + "에 대한 거래처정보를 가져오지 못했습니다.");
                return false;
            }

            DataRow nRow_Prod = null;
            //SKU여부에 따라 선택
            if (GVar.ConfigDB.GetValue("샵링커SKU여부", true.ToString()) == true.ToString())
            {
                // In SKU mode, the product is matched by the row's sku_match_code against the
                // configured product field.
                nRow_Prod = this.GetProdInformation(_nRow["sku_match_code"].ToString());
            }
            else
            {
                // Without SKU, the product comes from the name-and-option mapping that
                // GetSlinker_Prod_Valid writes.
                nRow_Prod = this.GetProdInformation_NoSku(_nRow["product_name"].ToString(), _nRow["sku"].ToString());
            }

            // A hidden, unmapped or ambiguous product gives null, and the row fails before
            // anything is written for it.
            if (nRow_Prod == null)
            {
                this.SetErrDataTable(_nRow, Properties.Resources.Str00509 + " " + _nRow["product_name"].ToString() + "에 대한 상품정보를 가져오지 못했습니다.[숨김여부 또는 매핑여부 확인]");
                return false;
            }

            // In SKU mode the set flag is never consulted. The product query used in that mode
            // does not select set_yn, so every product is booked as a single line.
            if (GVar.ConfigDB.GetValue("샵링커SKU여부", true.ToString()) == true.ToString())
            {
                //SKU 대상은 SET여부에 관계없이 실행
                if (_bSaleYn)
                {
                    this.Cursor = Cursors.Wait;
                    if (!this.TransSaleMain(_nRow, _destDate, _iDateType, _scode, nRow_Cust, nRow_Prod))
                    {
                        return false;
                    }
                    this.Cursor = Cursors.Arrow;
                }
                else
                {
                    this.Cursor = Cursors.Wait;
                    if (!this.TransOrdMain(_nRow, _destDate, _iDateType, nRow_Cust, nRow_Prod))
                    {
                        return false;
                    }
                    this.Cursor = Cursors.Arrow;
                }

                return true;
            }

            bool bSet = false;
            // A product is split into its components only when it is flagged as a set and the form
            // option for set components is 1. Otherwise a set is booked as a single product line.
            if (int.Parse(nRow_Prod["set_yn"].ToString()) == 1 && int.Parse(m_cfgForm.GetValue("샵링커주문_세트상품구성품처리", "0")) == 1)
            {
                bSet = true;
            }

            if (bSet == false)
            {
                if (_bSaleYn)
                {
                    this.Cursor = Cursors.Wait;
                    if (!this.TransSaleMain(_nRow, _destDate, _iDateType, _scode, nRow_Cust, nRow_Prod))
                    {
                        return false;
                    }
                    this.Cursor = Cursors.Arrow;
                }
                else
                {
                    this.Cursor = Cursors.Wait;
                    if (!this.TransOrdMain(_nRow, _destDate, _iDateType, nRow_Cust, nRow_Prod))
                    {
                        return false;
                    }
                    this.Cursor = Cursors.Arrow;
                }
            }
            else
            {
                DataTable dt = null;
                string sql = string.Empty;
                // The components join product_set to product_m for names, tax and packing, and to
                // product_d for the buy, sale and base prices.
                sql = "SELECT m.code, m.code1, m.name, m.norm, m.tax_yn, a.child_qty, a.child_seq, d.buyprice, d.saleprice, d.baseprice, m.packqty, m.bowlpackqty FROM product_set AS a";
                sql += " INNER JOIN product_m AS m ON a.child_pcode = m.code";
                sql += " INNER JOIN product_d AS d ON m.code = d.pcode";
                sql += " WHERE";
                // Components come from product_set and are priced per office. Ordering by
                // child_seq keeps the detail seq numbers (1, 2, 3, …) in component order.
                sql += " a.parent_pcode = " + nRow_Prod["code"].ToString();
                // Prices are limited to the ShopLinker office, so a component with no price row
                // there drops out of the join and is not booked.
                sql += " AND d.ocode = " + GVar.ConfigDB.GetValue("샵링커관할사업장", "1");
                sql += " order by a.child_seq";
                dt = GVar.Db.GetDataTable(sql);
                if (dt == null)
                {
                    this.SetErrDataTable(_nRow, Properties.Resources.Str00509 + " " + _nRow["product_name"].ToString() + "에 대한 구성품 상품정보를 가져오지 못했습니다.");
                    return false;
                }

                // A set with no component rows for this office cannot be booked. It is reported
                // like a missing product.
                if (dt.Rows.Count == 0)
                {
                    this.SetErrDataTable(_nRow, Properties.Resources.Str00509 + " " + _nRow["product_name"].ToString() + "에 대한 구성품 상품정보를 가져오지 못했습니다.");
                    return false;
                }

                if (_bSaleYn)
                {
                    this.Cursor = Cursors.Wait;
                    if (!TransSaleMain_Set(_nRow, _destDate, _iDateType, _scode, nRow_Cust, dt))
                    {
                        return false;
                    }
                    this.Cursor = Cursors.Arrow;
                }
                else
                {
                    this.Cursor = Cursors.Wait;
                    if (!TransOrdMain_Set(_nRow, _destDate, _iDateType, nRow_Cust, dt))
                    {
                        return false;
                    }
                    this.Cursor = Cursors.Arrow;
                }
            }

            return true;
        }
        #endregion
        #region TransSaleMain
        /// <summary>
        /// Writes a sale master, one product detail line and, with the Cp2201 add-on, a negative
        /// commission line under the same master.
        /// </summary>
        private bool TransSaleMain(DataRow _nRow, DateTime _destDate, int _IDateType, int _sCode, DataRow _nRow_Cust, DataRow _nRow_Prod)
        {
            // destDate is worked out once and used for both the master date and the customer price
            // lookup.
            DateTime destDate;
            // Date type 0 uses the date picked in the dialog. Any other value uses the mall's
            // order date, which must be a DateTime in the order row.
            if (_IDateType == 0)
            {
                destDate = _destDate;
            }
            else
            {
                // The cast needs orderdate to hold a DateTime. A null value throws.
                destDate = (DateTime)_nRow["orderdate"];
            }

            //매츨 마스터 등록
            DataRow mstRow=null;
            // The table helper, an empty table from it and a new row together give a master row
            // with the table's columns and defaults.
            TableBase tbMst = new SaleMstTable(GVar.Db, BizMode.SALE);
            DataTable tblMst = GVar.Db.GetEmptyDataTable(tbMst.TableName);
            mstRow = tbMst.GetNewRow(tblMst);
            // The master is inserted before any detail line. If a detail line fails afterwards,
            // the master already written remains.
            if (this.ExportToSaleMaster(tbMst, mstRow, _nRow, destDate, _nRow_Cust["code"].ToString()) == -1)
            {
                return false;
            }

            //매출 디테일 등록
            TableBase tbDet = null;
            DataTable tblDet = null;
            // One detail table serves both the product line and the commission line.
            tbDet = new SaleDetTable(GVar.Db, BizMode.SALE);
            tblDet = GVar.Db.GetEmptyDataTable(tbDet.TableName);
            
            DataRow detRow = tbDet.GetNewRow(tblDet);
            // The master's midx is read from mstRow, so the master insert must have filled it in.
            if (!this.ExportToSaleDetail(_nRow, detRow, mstRow, tbDet, _sCode, _nRow_Cust, _nRow_Prod, destDate))
            {
                return false;
            }

            //수수료 계산 항목 생성
            if (GVar.ConfigDB.AddonCp2201Yn == true)
            {
                // The commission base is the mall's order_price, even when the product line uses
                // the mapped customer price.
                double dFinalPrice = double.Parse(_nRow["order_price"].ToString());
                double dCommission = 0;
                if ((double)_nRow_Cust["sl_commission"] != 0)
                {
                    // The commission is the order price times sl_commission percent, rounded half
                    // away from zero to the price decimals. For example, 5000 × 3.5 / 100 = 175.
                    dCommission = Math.Round(dFinalPrice * ((double)_nRow_Cust["sl_commission"] / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
                }

                if (dCommission != 0)
                {
                    DataRow detRow_Com = tbDet.GetNewRow(tblDet);
                    // The commission is passed in negated so that it reduces the booked total. For
                    // example, 175 becomes a line of −175.
                    if (!this.ExportToSaleDetail_Commission(_nRow, detRow_Com, mstRow, tbDet, _sCode, _nRow_Cust, (dCommission * -1)))
                    {
                        return false;
                    }
                }
            }

            // True means every line was written. The mapping rows were already inserted by the
            // detail exports.
            return true;
        }

        /// <summary>
        /// Fills, validates and inserts the sale master. It returns the new midx, or -1 on failure.
        /// </summary>
        private int ExportToSaleMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _nRow_Sale, DateTime _destDate, string _sCCode)
        {
            // The deal date is the chosen booking date. SaleDel_New later compares it with the
            // last closing date.
            _dtRowMst["dealdate"] = _destDate;
            // The customer code arrives as text from the customer row's code column.
            _dtRowMst["ccode"] = _sCCode;
            // The office is the ShopLinker office setting, stored as text in the master row.
            _dtRowMst["ocode"] = GVar.ConfigDB.GetValue("샵링커관할사업장", "1");
            _dtRowMst["remarks"] = "샵링커 주문자료"; 
			// input_type marks the master as written by order export.
			_dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // Validation runs before the insert. Its message, when there is one, is kept in the
            // error text.
            if (_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst) == false)
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    this.SetErrDataTable(_nRow_Sale, "주문자 : [" + _nRow_Sale["order_name"].ToString() + "] 매출등록시 유효성점검실패[" + _dbMst.LastInvalidErrMessage + "]");
                }
                else
                {
                    this.SetErrDataTable(_nRow_Sale, "주문자 : [" + _nRow_Sale["order_name"].ToString() + "] 매출등록시 유효성점검실패");
                }
                return -1;
            }

            // An insert failure returns -1 without adding a message of its own.
            if (_dbMst.InsertRow(_dtRowMst, true) == false)
            {
                return -1;
            }

            // 새로 추가된 midx값을 반환
            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// Fills and inserts the single product line at seq 1, then writes its mapping row.
        /// </summary>
        private bool ExportToSaleDetail(DataRow _nRow, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet, int _scode, DataRow _nRow_Cust, DataRow _nRow_Prod, DateTime _destDate)
        {
            double dQty; 
            double dBox = 0;
            double dBowl = 0;
            double dPce = 0;
            double dSupplyCost;
            double dVat;
            double dTotCost;
            double dCalcTotCost;
            double dUnitPrice = 0;
            double dDiscount = 0;

            int iPackQty = 0;
            int iBowlQty = 0;
            // The quantity is parsed from the row's text. An empty or non-numeric quantity throws.
            dQty = double.Parse(_nRow["quantity"].ToString());
            // With the mapped-price option on, the unit price comes from the customer price rules
            // and the total is qty × price. Otherwise both values are taken from the mall order as
            // received.
            if (int.Parse(m_cfgForm.GetValue("샵링커주문_매핑상품단가사용", "0")) == 1)
            {
                // The product's prices for the customer's office are fetched. The first three
                // entries go to GetCustPrice, together with the customer's price number and the
                // booking date.
                double[] prices = ProductTable.GetAllPrices(GVar.Db, int.Parse(_nRow_Prod["code"].ToString()), int.Parse(_nRow_Cust["ocode"].ToString()));
                dUnitPrice = FnPrice.GetCustPrice(GVar.Db, int.Parse(_nRow_Prod["code"].ToString()), int.Parse(_nRow_Cust["code"].ToString()), BizMode.SALE, int.Parse(_nRow_Cust["ocode"].ToString()), _destDate, (int)_nRow_Cust["price_no"], prices[0], prices[1], prices[2]);
                // With quantity 3 and a customer price of 1200, the total is 3600.
                dTotCost = dQty * dUnitPrice;
            }
            else
            {
                // order_price becomes the line total and sale_price the unit price, as the mall
                // reported them. For example, 2 units with an order_price of 9000 book a total of
                // 9000 whatever sale_price says.
                dTotCost = double.Parse(_nRow["order_price"].ToString());
                dUnitPrice = double.Parse(_nRow["sale_price"].ToString());
            }

            // The pack quantities split the ordered quantity into box, bowl and piece counts
            // below.
            iPackQty = int.Parse(_nRow_Prod["packqty"].ToString());
            iBowlQty = int.Parse(_nRow_Prod["bowlpackqty"].ToString());
            if (GVar.IsBowlUse == true)
            {
                // With bowls in use, the quantity splits into box, bowl and piece. Otherwise it
                // splits into box and piece, and dBowl stays 0.
                GMod.CalculateQtyToBox(dQty, iPackQty, iBowlQty, out dBox, out dBowl, out dPce);
            }
            else
            {
                GMod.CalculateQtyToBox(dQty, iPackQty, out dBox, out dPce);
            }

            // tax_yn becomes a TaxType through a signed byte, and vattype becomes the customer's
            // VAT calculation type.
            TaxType eTaxType = (TaxType)Convert.ToSByte(_nRow_Prod["tax_yn"]);
            TaxCalculateType eCalType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
            // Supply amount and VAT are split from the total according to the product's tax type
            // and the customer's VAT type. The total itself is written unchanged to tot_amt.
            FnPrice.GetPriceAmtVatByTotal(dTotCost, dQty, eTaxType, eCalType, out dCalcTotCost, out dSupplyCost, out dVat);

            // The master's midx links this detail to the master inserted just before it.
            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            // A non-set booking always has one product line at seq 1. The commission line that may
            // follow gets no seq from this code.
            _dtRowSaleDet["seq"] = 1;
            _dtRowSaleDet["pcode"] = _nRow_Prod["code"];
            _dtRowSaleDet["pname"] = _nRow_Prod["name"];
            _dtRowSaleDet["pnorm"] = _nRow_Prod["norm"];
            _dtRowSaleDet["qty"] = dQty;
            _dtRowSaleDet["price"] = dUnitPrice;
            _dtRowSaleDet["sup_amt"] = dSupplyCost;
            _dtRowSaleDet["vat"] = dVat;
            // dDiscount is never changed from 0, so this line always books no discount.
            _dtRowSaleDet["dc"] = dDiscount;
            // tot_amt takes dTotCost itself, not the recalculated total that GetPriceAmtVatByTotal
            // returns.
            _dtRowSaleDet["tot_amt"] = dTotCost;
            _dtRowSaleDet["tax_type"] = _nRow_Prod["tax_yn"];
            _dtRowSaleDet["box_qty"] = dBox;
            _dtRowSaleDet["bowl_qty"] = dBowl;
            _dtRowSaleDet["pce_qty"] = dPce;
            _dtRowSaleDet["remarks"] = "샵링커에서 넘어온 자료";
            // The storehouse comes from the booking dialog.
            _dtRowSaleDet["scode"] = _scode;
            //배송정보 옵션
            if (GVar.ConfigDB.AddonSaleDelivery == true)
            {
                // The whole mall address goes into the main address field, and the detail address
                // is left empty.
                _dtRowSaleDet["consignee_name"] = _nRow["receive"].ToString();
                _dtRowSaleDet["consignee_zipcode"] = _nRow["receive_zipcode"].ToString();
                _dtRowSaleDet["consignee_addr_m"] = _nRow["receive_addr"].ToString();
                _dtRowSaleDet["consignee_addr_d"] = "";
                _dtRowSaleDet["consignee_telno"] = _nRow["receive_tel"].ToString();
                _dtRowSaleDet["consignee_hpno"] = _nRow["receive_cel"].ToString();
                _dtRowSaleDet["transport_msg"] = _nRow["delivery_msg"].ToString();
                _dtRowSaleDet["tracking_number"] = _nRow["delivery_invoice"].ToString();
            }

            // input_type and shop_type mark the line as an order export from ShopLinker.
            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["shop_type"] = ShopType.SLINKER; //output shop type
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;
            // cost_self is filled only when the sale detail table has that column.
            if (_dtRowSaleDet.Table.Columns.Contains("cost_self") == true)
            {
                _dtRowSaleDet["cost_self"] = ((SaleDetTable)_dbSaleDet).selectBuyprice(int.Parse(_dtRowSaleDet["pcode"].ToString()), int.Parse(_dtRowSaleMst["ocode"].ToString()));
            }

            // A failed check adds an error message and returns before the insert. The master
            // already written then has no line.
            if (_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet) == false)
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                {
                    this.SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 매출등록시 유효성점검실패[" + _dbSaleDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    this.SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 매출등록시 유효성점검실패");
                }
                return false;
            }

            // An insert failure returns false without a message of its own.
            if (_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false) == false)
            {
                return false;
            }
			
            // The mapping row is what marks this order as booked on the next query. Its insert
            // result is not checked here.
            this.InsertSLSale(_dtRowSaleDet, _nRow);
            
			return true;
        }

        /// <summary>
        /// Writes one commission line under the sale master. _dComPrice arrives already negative.
        /// </summary>
        private bool ExportToSaleDetail_Commission(DataRow _nRow, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet, int _scode, DataRow _nRow_Cust, double _dComPrice)
        {
            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            // Product code 1 is used for the commission line. The line is tax type 0 with no VAT
            // split, so supply equals total.
            _dtRowSaleDet["pcode"] = 1;
            _dtRowSaleDet["pname"] = "수수료";
            _dtRowSaleDet["pnorm"] = string.Empty;
            // Quantity 1 makes price, supply and total the same amount. For example, a commission
            // of 175 gives −175 in each of them.
            _dtRowSaleDet["qty"] = 1;
            _dtRowSaleDet["price"] = _dComPrice;
            _dtRowSaleDet["sup_amt"] = _dComPrice;
            _dtRowSaleDet["vat"] = 0;
            _dtRowSaleDet["dc"] = 0;
            _dtRowSaleDet["tot_amt"] = _dComPrice;
            // Tax type 0 and VAT 0 keep the amount unsplit.
            _dtRowSaleDet["tax_type"] = 0;
            _dtRowSaleDet["box_qty"] = 0;
            _dtRowSaleDet["bowl_qty"] = 0;
            _dtRowSaleDet["pce_qty"] = 1;
            _dtRowSaleDet["remarks"] = "샵링커에서 넘어온 자료";
            _dtRowSaleDet["scode"] = _scode;

            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["shop_type"] = ShopType.SLINKER; //output shop type
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            if (_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet) == false)
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                {
                    this.SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 매출등록시 유효성점검실패[" + _dbSaleDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    this.SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 매출등록시 유효성점검실패");
                }
                return false;
            }

            if (_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false) == false)
            {
                return false;
            }

            // false is passed so that the commission's mapping row does not overwrite the grid
            // row's sale midx and seq, which were already set by the product line.
            this.InsertSLSale(_dtRowSaleDet, _nRow, false);
            return true;
        }
        #endregion
        #region TransSaleMain_Set
        /// <summary>
        /// Books a set as one sale master with one line per component. No commission line is added
        /// in this path.
        /// </summary>
        private bool TransSaleMain_Set(DataRow _nRow, DateTime _destDate, int _IDateType, int _sCode, DataRow _nRow_Cust, DataTable _nTable_Prod)
        {
            DateTime destDate;
            if (_IDateType == 0)
            {
                destDate = _destDate;
            }
            else
            {
                destDate = (DateTime)_nRow["orderdate"];
            }

            //매출 마스터 등록
            DataRow mstRow = null;
            TableBase tbMst = new SaleMstTable(GVar.Db, BizMode.SALE);
            DataTable tblMst = GVar.Db.GetEmptyDataTable(tbMst.TableName);
            mstRow = tbMst.GetNewRow(tblMst);
            // The master is written once, and every component line carries its midx.
            if (this.ExportToSaleMaster(tbMst, mstRow, _nRow, destDate, _nRow_Cust["code"].ToString()) == -1)
            {
                return false;
            }

            //매출 디테일 등록
            TableBase tbDet = null;
            DataTable tblDet = null;
            tbDet = new SaleDetTable(GVar.Db, BizMode.SALE);
            tblDet = GVar.Db.GetEmptyDataTable(tbDet.TableName);
            
            // Each component becomes its own detail line under one master, with seq starting at 1.
            // The first failing component stops the loop, and earlier lines stay inserted.
            for (int i = 0; i < _nTable_Prod.Rows.Count; i++)
            {
                DataRow detRow = tbDet.GetNewRow(tblDet);
                // The seq passed is i + 1, so components get 1, 2, 3… in child_seq order.
                if (!ExportToSaleDetail_Set(_nRow, detRow, mstRow, tbDet, _sCode, _nRow_Cust, _nTable_Prod.Rows[i], destDate, (i+1)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Books one set component. The quantity is the order quantity times child_qty, and the
        /// price and discount come from the customer price rules. Then the line and its mapping row
        /// are written.
        /// </summary>
        private bool ExportToSaleDetail_Set(DataRow _nRow, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet, int _scode, DataRow _nRow_Cust, DataRow _nRow_Prod, DateTime _destDate, int _iSeq)
        {
            // Office and customer are read back from the master row written earlier, so every
            // component uses the same values.
            int iOcode = (int)_dtRowSaleMst["ocode"];
            int iCcode = (int)_dtRowSaleMst["ccode"];
            // A null customer row would give price type 0 and a discount rate of 0. Callers always
            // pass a non-null row.
            int iPriceType = _nRow_Cust == null ? 0 : (int)_nRow_Cust["price_no"];
            // The customer's sale discount rate feeds GetAllDiscount below.
            double dCustDc = _nRow_Cust == null ? 0d : (double)_nRow_Cust["dcrate"];
            // The casts need code as int and the three prices as double in the component query's
            // result.
            int iPCode = (int)_nRow_Prod["code"];
            
            double dQty;
            double dChildQty;
            double dBox = 0;
            double dBowl = 0;
            double dPce = 0;
            double dUnitPrice = 0;

            int iPackQty = 0;
            int iBowlQty = 0;
            dChildQty = double.Parse(_nRow_Prod["child_qty"].ToString()); 
            dQty = double.Parse(_nRow["quantity"].ToString());
            // The set quantity is the order quantity times the component count. For example, 2
            // sets × 3 pieces = 6.
            dQty = dQty * dChildQty;

            // Component prices come from the customer price rules, never from the mall order
            // price. The mall order price plays no part in set lines.
            dUnitPrice = FnPrice.GetCustPrice(GVar.Db, iPCode, iCcode, BizMode.SALE, iOcode, _destDate, iPriceType, (double)_nRow_Prod["buyprice"], (double)_nRow_Prod["saleprice"], (double)_nRow_Prod["baseprice"]);
            // This must be read immediately after GetCustPrice, because LastPriceKind reflects the
            // last price lookup made.
            bool bIsSpecialPrice = FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL ? true : false;

            TaxType eTaxType = (TaxType)Convert.ToSByte(_nRow_Prod["tax_yn"]);
            TaxCalculateType eCalType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
            // All amounts start at 0 and stay there when the unit price is 0.
            double dSup = 0;
            double dVat2 = 0;
            double dTot = 0;
            double dDisc = 0;
            // A zero unit price skips the amount and discount calculation, so supply, VAT, total
            // and discount all stay 0.
            if (dUnitPrice != 0)
            {
                // The amount is rounded to the configured amount decimals before the VAT split.
                // For example, with 0 decimals, 3 × 333.5 = 1000.5 becomes 1001.
                FnPrice.GetAmtVatTot(Math.Round(dQty * dUnitPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), eTaxType, eCalType, out dSup, out dVat2, out dTot, 0, BizMode.BOTH);

                bool isGeneral;
                // GetAllDiscount receives the date, customer, product, rate, quantity, price,
                // special-price flag and current total. It reports through isGeneral whether the
                // result is a replacement price or a discount amount.
                double dDiscountPrice = FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, _destDate, iCcode, iPCode, dCustDc, dQty, dUnitPrice, bIsSpecialPrice, dTot, out isGeneral);
                // A "general" discount replaces the unit price itself. Any other kind is kept as a
                // separate discount amount and leaves the price unchanged.
                if (isGeneral == true)
                {
                    dUnitPrice = dDiscountPrice;
                    // The recomputation passes dDisc, which is still 0 in this branch, so no
                    // separate discount is recorded on the line.
                    FnPrice.GetAmtVatTot(Math.Round(dQty * dUnitPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), eTaxType, eCalType, out dSup, out dVat2, out dTot, dDisc, BizMode.BOTH);
                }
                else
                {
                    // A result that is not general is kept as a discount amount on the line.
                    dDisc = dDiscountPrice;
                    // 할인금액이 0이 아니면 할인금액을 포함하여 합계를 다시 구한다.
                    if (dDisc != 0)
                    {
                        FnPrice.GetAmtVatTot(Math.Round(dQty * dUnitPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), eTaxType, eCalType, out dSup, out dVat2, out dTot, dDisc, BizMode.BOTH);
                    }
                }
            }
            
            // Boxes are split from the multiplied quantity. For 2 sets of 3, six component pieces
            // are packed, not two sets.
            iPackQty = int.Parse(_nRow_Prod["packqty"].ToString());
            iBowlQty = int.Parse(_nRow_Prod["bowlpackqty"].ToString());
            if (GVar.IsBowlUse == true)
            {
                GMod.CalculateQtyToBox(dQty, iPackQty, iBowlQty, out dBox, out dBowl, out dPce);
            }
            else
            {
                GMod.CalculateQtyToBox(dQty, iPackQty, out dBox, out dPce);
            }

            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            // seq is the component's position from the loop.
            _dtRowSaleDet["seq"] = _iSeq;
            _dtRowSaleDet["pcode"] = _nRow_Prod["code"];
            _dtRowSaleDet["pname"] = _nRow_Prod["name"];
            _dtRowSaleDet["pnorm"] = _nRow_Prod["norm"];
            _dtRowSaleDet["qty"] = dQty;
            _dtRowSaleDet["price"] = dUnitPrice;
            _dtRowSaleDet["sup_amt"] = dSup;
            _dtRowSaleDet["vat"] = dVat2;
            _dtRowSaleDet["dc"] = dDisc;
            // tot_amt is the total from GetAmtVatTot, not the mall's order price.
            _dtRowSaleDet["tot_amt"] = dTot;
            _dtRowSaleDet["tax_type"] = _nRow_Prod["tax_yn"];
            _dtRowSaleDet["box_qty"] = dBox;
            _dtRowSaleDet["bowl_qty"] = dBowl;
            _dtRowSaleDet["pce_qty"] = dPce;
            _dtRowSaleDet["remarks"] = "샵링커에서 넘어온 자료";
            _dtRowSaleDet["scode"] = _scode;
            //배송정보 옵션
            if (GVar.ConfigDB.AddonSaleDelivery == true)
            {
                _dtRowSaleDet["consignee_name"] = _nRow["receive"].ToString();
                _dtRowSaleDet["consignee_zipcode"] = _nRow["receive_zipcode"].ToString();
                _dtRowSaleDet["consignee_addr_m"] = _nRow["receive_addr"].ToString();
                _dtRowSaleDet["consignee_addr_d"] = "";
                _dtRowSaleDet["consignee_telno"] = _nRow["receive_tel"].ToString();
                _dtRowSaleDet["consignee_hpno"] = _nRow["receive_cel"].ToString();
                _dtRowSaleDet["transport_msg"] = _nRow["delivery_msg"].ToString();
                _dtRowSaleDet["tracking_number"] = _nRow["delivery_invoice"].ToString();
            }

            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["shop_type"] = ShopType.SLINKER; //output shop type
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;
            if (_dtRowSaleDet.Table.Columns.Contains("cost_self") == true)
            {
                _dtRowSaleDet["cost_self"] = ((SaleDetTable)_dbSaleDet).selectBuyprice(int.Parse(_dtRowSaleDet["pcode"].ToString()), int.Parse(_dtRowSaleMst["ocode"].ToString()));
            }

            if (_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet) == false)
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                {
                    this.SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 매출등록시 유효성점검실패[" + _dbSaleDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    this.SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 매출등록시 유효성점검실패");
                }
                return false;
            }

            if (_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false) == false)
            {
                return false;
            }

            // Each component writes its own mapping row and updates the grid row, so the row ends
            // with the last component's midx and seq.
            this.InsertSLSale(_dtRowSaleDet, _nRow);
            return true;
        }
        #endregion
        #region InsertSLSale
        /// <summary>
        /// _bCheckYn controls whether the grid row takes this line's midx and seq. It is false for
        /// commission lines so that the product line's keys stay on the row.
        /// </summary>
        private bool InsertSLSale(DataRow _SaleDet, DataRow _SLRow, bool _bCheckYn=true)
        {
            // Records a detail line's midx and seq against the order's ShopLinker id and mall
            // order id. CheckSyncSale and SaleDel_New read these rows.
            string sql = string.Empty;
            sql = "INSERT INTO `slinker_sale_d` (`midx`, `seq`, `shoplinkerid`, `mallid`) VALUES (";
            // midx and seq are written unquoted, as numbers. The two ids are escaped and quoted.
            sql += _SaleDet["midx"].ToString();
            sql += " ," + _SaleDet["seq"].ToString();
            sql += " ,'" + EscapeSql(_SLRow["shoplinker_order_id"].ToString()) + "'";
            sql += " ,'" + EscapeSql(_SLRow["mall_order_id"].ToString()) + "'";
            sql += ")";

            // A negative result returns false and leaves the grid flags unchanged. A result of 0
            // counts as success.
            if (GVar.Db.ExecuteNonQuery(sql) < 0)
            {
                return false;
            }
            else
            {
                if (_bCheckYn)
                {
                    // The grid row takes the line's keys and the processed flag. The next Trans
                    // run reads them and skips this row.
                    _SLRow["sale_midx"] = _SaleDet["midx"];
                    _SLRow["sale_seq"] = _SaleDet["seq"];
                    _SLRow["sale_trans"] = "처리";
                    // AcceptChanges is called so that the edited grid row does not count as
                    // modified. The flags are display state only.
                    _SLRow.AcceptChanges();
                }
            }

            return true;
        }
        #endregion
        #region TransOrdMain
        /// <summary>
        /// Writes a sale order master, one product line and, with the Cp2201 add-on, a negative
        /// commission line.
        /// </summary>
        private bool TransOrdMain(DataRow _nRow, DateTime _destDate, int _IDateType, DataRow _nRow_Cust, DataRow _nRow_Prod)
        {
            DateTime destDate;
            if (_IDateType == 0)
            {
                destDate = _destDate;
            }
            else
            {
                destDate = (DateTime)_nRow["orderdate"];
            }

            //주문 마스터 등록
            DataRow mstRow = null;
            // Order booking uses the order master and detail tables. No storehouse code is passed.
            TableBase tbMst = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
            DataTable tblMst = GVar.Db.GetEmptyDataTable(tbMst.TableName);
            mstRow = tbMst.GetNewRow(tblMst);
            if (this.ExportToOrdMaster(tbMst, mstRow, _nRow, destDate, _nRow_Cust["code"].ToString()) == -1)
            {
                return false;
            }

            //주문 디테일 등록
            TableBase tbDet = null;
            DataTable tblDet = null;
            tbDet = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);
            tblDet = GVar.Db.GetEmptyDataTable(tbDet.TableName);
            
            DataRow detRow = tbDet.GetNewRow(tblDet);
            if (!this.ExportToOrdDetail(_nRow, detRow, mstRow, tbDet, _nRow_Cust, _nRow_Prod, destDate))
            {
                return false;
            }

            //수수료 계산 항목 생성
            if (GVar.ConfigDB.AddonCp2201Yn == true)
            {
                // The commission works as in sales. For example, 12000 at 2 percent gives 240,
                // which becomes a line of −240.
                double dFinalPrice = double.Parse(_nRow["order_price"].ToString());
                double dCommission = 0;
                if ((double)_nRow_Cust["sl_commission"] != 0)
                {
                    dCommission = Math.Round(dFinalPrice * ((double)_nRow_Cust["sl_commission"] / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
                }

                if (dCommission != 0)
                {
                    DataRow detRow_Com = tbDet.GetNewRow(tblDet);
                    if (!this.ExportToOrdDetail_Commission(_nRow, detRow_Com, mstRow, tbDet, _nRow_Cust, (dCommission * -1)))
                    {
                        return false;
                    }
                }
            }
			
			return true;
        }

        /// <summary>
        /// Fills, validates and inserts the order master, returning the new midx or -1. The
        /// recipient, freight and status fields live on this master.
        /// </summary>
        private int ExportToOrdMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _nRow_Ord, DateTime _destDate, string _sCCode)
        {
            // The order date is the booking date.
            _dtRowMst["orddate"] = _destDate;
            // The delivery date is always today, whatever order date was chosen.
            _dtRowMst["deliverydate"] = DateTime.Today;
            _dtRowMst["route"] = 0;
            _dtRowMst["ccode"] = _sCCode;
            _dtRowMst["ocode"] = GVar.ConfigDB.GetValue("샵링커관할사업장", "1");
            // Order masters are written with input type 0, while the order detail lines use
            // DataInputPath.ORDERSHOP.
            _dtRowMst["input_type"] = 0;
            _dtRowMst["remarks"] = "샵링커 주문자료";
            // The recipient details are written here whatever the delivery add-on setting is. The
            // sale path copies them only when that add-on is on.
            _dtRowMst["consignee_name"] = _nRow_Ord["receive"].ToString();
            _dtRowMst["consignee_zipcode"] = _nRow_Ord["receive_zipcode"].ToString();
            _dtRowMst["consignee_addr_m"] = _nRow_Ord["receive_addr"].ToString();
            // The mall address is kept whole in the main field, and the detail field stays empty.
            _dtRowMst["consignee_addr_d"] = "";
            _dtRowMst["consignee_telno"] = _nRow_Ord["receive_tel"].ToString();
            _dtRowMst["consignee_hpno"] = _nRow_Ord["receive_cel"].ToString();
            _dtRowMst["transport_msg"] = _nRow_Ord["delivery_msg"].ToString();
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            // The invoice number from the mall becomes the tracking number.
            _dtRowMst["tracking_number"] = _nRow_Ord["delivery_invoice"].ToString();

            // For example, an empty shipping type gives freight term 1, since only the free and
            // cash-on-delivery texts are listed.
            int iFreightTerm = 0;
            // The freight term is 0 for free shipping, 2 for cash on delivery, and 1 for anything
            // else.
            if (_nRow_Ord["baesong_type"].ToString() == "무료")
            {
                iFreightTerm = 0;
            }
            else if (_nRow_Ord["baesong_type"].ToString() == "착불")
            {
                iFreightTerm = 2;
            }
            else
            {
                iFreightTerm = 1;
            }
            _dtRowMst["freight_term"] = iFreightTerm;

            // The status texts must match exactly, with no trimming. For example, the
            // settlement-complete text gives 3, while the same text with a trailing space keeps 0.
            int iOrdState = 0;
            // The shipping status is mapped to the order state. An unmatched status keeps 0. Both
            // the invoice-registered status and the invoice-sent status map to 2.
            if (_nRow_Ord["baesong_status"].ToString() == "신규주문")
            {
                iOrdState = 0;
            }
            else if (_nRow_Ord["baesong_status"].ToString() == "발주확인")
            {
                iOrdState = 1;
            }
            else if (_nRow_Ord["baesong_status"].ToString() == "송장등록")
            {
                iOrdState = 2;
            }

            else if (_nRow_Ord["baesong_status"].ToString() == "송장전송완료")
            {
                iOrdState = 2;
            }
            else if (_nRow_Ord["baesong_status"].ToString() == "정산완료")
            {
                iOrdState = 3;
            }

            _dtRowMst["ordstate"] = iOrdState;


            if (_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst) == false)
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    this.SetErrDataTable(_nRow_Ord, "주문자 : [" + _nRow_Ord["order_name"].ToString() + "] 주문등록시 유효성점검실패[" + _dbMst.LastInvalidErrMessage + "]");
                }
                else
                {
                    // Without a validation message, the text reports that an error occurred rather
                    // than naming the failed check.
                    this.SetErrDataTable(_nRow_Ord, "주문자 : [" + _nRow_Ord["order_name"].ToString() + "] 주문등록시 오류발생");
                }
                return -1;
            }

            if (_dbMst.InsertRow(_dtRowMst, true) == false)
            {
                return -1;
            }

            // 새로 추가된 midx값을 반환
            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// Order version of the single product line. It uses the same pricing and VAT split as the
        /// sale line, but has no storehouse, shop type or delivery fields, and its input type is
        /// ORDERSHOP.
        /// </summary>
        private bool ExportToOrdDetail(DataRow _nRow, DataRow _dtRowOrdDet, DataRow _dtRowOrdMst, TableBase _dbOrdDet, DataRow _nRow_Cust, DataRow _nRow_Prod, DateTime _destDate)
        {
            double dQty;
            double dBox = 0;
            double dBowl = 0;
            double dPce = 0;
            double dSupplyCost;
            double dVat;
            double dTotCost;
            double dCalcTotCost;
            double dUnitPrice = 0;

            int iPackQty = 0;
            int iBowlQty = 0;

            dQty = double.Parse(_nRow["quantity"].ToString());
            // With the mapped-price option on, quantity 2 at a customer price of 1500 gives a
            // total of 3000. With the option off, the mall's total and unit price are used.
            if (int.Parse(m_cfgForm.GetValue("샵링커주문_매핑상품단가사용", "0")) == 1)
            {
                double[] prices = ProductTable.GetAllPrices(GVar.Db, int.Parse(_nRow_Prod["code"].ToString()), int.Parse(_nRow_Cust["ocode"].ToString()));
                dUnitPrice = FnPrice.GetCustPrice(GVar.Db, int.Parse(_nRow_Prod["code"].ToString()), int.Parse(_nRow_Cust["code"].ToString()), BizMode.SALE, int.Parse(_nRow_Cust["ocode"].ToString()), _destDate, (int)_nRow_Cust["price_no"], prices[0], prices[1], prices[2]);
                dTotCost = dQty * dUnitPrice;
            }
            else
            {
                dTotCost = double.Parse(_nRow["order_price"].ToString());
                dUnitPrice = double.Parse(_nRow["sale_price"].ToString());
            }

            iPackQty = int.Parse(_nRow_Prod["packqty"].ToString());
            iBowlQty = int.Parse(_nRow_Prod["bowlpackqty"].ToString());
            if (GVar.IsBowlUse == true)
            {
                GMod.CalculateQtyToBox(dQty, iPackQty, iBowlQty, out dBox, out dBowl, out dPce);
            }
            else
            {
                GMod.CalculateQtyToBox(dQty, iPackQty, out dBox, out dPce);
            }
            TaxType eTaxType = (TaxType)Convert.ToSByte(_nRow_Prod["tax_yn"]);
            TaxCalculateType eCalType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
            FnPrice.GetPriceAmtVatByTotal(dTotCost, dQty, eTaxType, eCalType, out dCalcTotCost, out dSupplyCost, out dVat);

            _dtRowOrdDet["midx"] = _dtRowOrdMst["midx"];
            // A single-line order always has seq 1.
            _dtRowOrdDet["seq"] = 1;
            _dtRowOrdDet["pcode"] = _nRow_Prod["code"];
            _dtRowOrdDet["pname"] = _nRow_Prod["name"];
            _dtRowOrdDet["pnorm"] = _nRow_Prod["norm"];
            _dtRowOrdDet["qty"] = dQty;
            _dtRowOrdDet["price"] = dUnitPrice;
            _dtRowOrdDet["sup_amt"] = dSupplyCost;
            _dtRowOrdDet["vat"] = dVat;
            _dtRowOrdDet["dc"] = 0;
            _dtRowOrdDet["tot_amt"] = dTotCost;
            _dtRowOrdDet["tax_type"] = _nRow_Prod["tax_yn"];
            _dtRowOrdDet["box_qty"] = dBox;
            _dtRowOrdDet["bowl_qty"] = dBowl;
            _dtRowOrdDet["pce_qty"] = dPce;
            _dtRowOrdDet["remarks"] = "샵링커에서 넘어온 자료";
            _dtRowOrdDet["input_type"] = DataInputPath.ORDERSHOP;
            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;

            if (_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet) == false)
            {
                if (_dbOrdDet.LastInvalidErrMessage != string.Empty)
                {
                    this.SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 주문등록시 유효성점검실패[" + _dbOrdDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    this.SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 주문등록시 오류발생");
                }
                return false;
            }

            if (_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true, false) == false)
            {
                return false;
            }

            // The mapping row goes to slinker_ord_d and updates the row's order keys. Its result
            // is not checked.
            this.InsertSLOrd(_dtRowOrdDet, _nRow);
            return true;
        }

        /// <summary>
        /// Writes the commission under the order master and splits supply and VAT out of the
        /// negative amount.
        /// </summary>
        private bool ExportToOrdDetail_Commission(DataRow _nRow, DataRow _dtRowOrdDet, DataRow _dtRowOrdMst, TableBase _dbOrdDet, DataRow _nRow_Cust, double _dComPrice)
        {
            double dSupplyCost = 0;
            double dVat = 0;
            double dTotCost = 0;
            TaxType eTaxType = TaxType.NORMAL_TAX;
            TaxCalculateType eCalType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
            // The order commission line, unlike the sale one, is split into supply and VAT as a
            // normally taxed item of quantity 1.
            FnPrice.GetPriceAmtVatByTotal(_dComPrice, 1, eTaxType, eCalType, out dTotCost, out dSupplyCost, out dVat);

            _dtRowOrdDet["midx"] = _dtRowOrdMst["midx"];
            // Product code 1 is used for the commission, as in the sale commission line.
            _dtRowOrdDet["pcode"] = 1;
            _dtRowOrdDet["pname"] = "수수료";
            _dtRowOrdDet["pnorm"] = string.Empty;
            _dtRowOrdDet["qty"] = 1;
            _dtRowOrdDet["price"] = _dComPrice;
            _dtRowOrdDet["sup_amt"] = dSupplyCost;
            _dtRowOrdDet["vat"] = dVat;
            _dtRowOrdDet["dc"] = 0;
            // tot_amt is the commission amount itself. Supply and VAT come from the split.
            _dtRowOrdDet["tot_amt"] = _dComPrice;
            _dtRowOrdDet["tax_type"] = 1;
            _dtRowOrdDet["box_qty"] = 0;
            _dtRowOrdDet["bowl_qty"] = 0;
            _dtRowOrdDet["pce_qty"] = 1;
            _dtRowOrdDet["remarks"] = "샵링커에서 넘어온 자료";
            _dtRowOrdDet["input_type"] = DataInputPath.ORDERSHOP;
            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;

            if (_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet) == false)
            {
                if (_dbOrdDet.LastInvalidErrMessage != string.Empty)
                {
                    this.SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 주문등록시 유효성점검실패[" + _dbOrdDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    this.SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 주문등록시 오류발생");
                }
                return false;
            }

            if (_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true, false) == false)
            {
                return false;
            }

            // false is passed so that the grid row keeps the product line's order midx and seq.
            this.InsertSLOrd(_dtRowOrdDet, _nRow, false);
            return true;
        }
        #endregion
        #region TransOrdMain_Set
        /// <summary>
        /// Books a set as one order master with one order line per component. No commission is
        /// added.
        /// </summary>
        private bool TransOrdMain_Set(DataRow _nRow, DateTime _destDate, int _IDateType, DataRow _nRow_Cust, DataTable _nTable_Prod)
        {
            DateTime destDate;
            if (_IDateType == 0)
            {
                destDate = _destDate;
            }
            else
            {
                destDate = (DateTime)_nRow["orderdate"];
            }

            //주문 마스터 등록
            DataRow mstRow = null;
            TableBase tbMst = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
            DataTable tblMst = GVar.Db.GetEmptyDataTable(tbMst.TableName);
            mstRow = tbMst.GetNewRow(tblMst);
            if (this.ExportToOrdMaster(tbMst, mstRow, _nRow, destDate, _nRow_Cust["code"].ToString()) == -1)
            {
                return false;
            }

            //주문 디테일 등록
            TableBase tbDet = null;
            DataTable tblDet = null;
            tbDet = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);
            tblDet = GVar.Db.GetEmptyDataTable(tbDet.TableName);
            
            // Set components are numbered from 1 under one order master. The loop stops at the
            // first failure.
            for (int i = 0; i < _nTable_Prod.Rows.Count; i++)
            {
                DataRow detRow = tbDet.GetNewRow(tblDet);
                // Components get seq 1, 2, 3… in child_seq order. The first failure stops the
                // loop.
                if (!ExportToOrdDetail_Set(_nRow, detRow, mstRow, tbDet, _nRow_Cust, _nTable_Prod.Rows[i], destDate, (i+1)))
                {
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Order version of the set component line. It follows the same quantity, price and
        /// discount rules as the sale version, with input type ORDERSHOP and no storehouse.
        /// </summary>
        private bool ExportToOrdDetail_Set(DataRow _nRow, DataRow _dtRowOrdDet, DataRow _dtRowOrdMst, TableBase _dbOrdDet, DataRow _nRow_Cust, DataRow _nRow_Prod, DateTime _destDate, int _iSeq)
        {
            // Office and customer come from the order master, so every component uses the same
            // pair.
            int iOcode = (int)_dtRowOrdMst["ocode"];
            int iCcode = (int)_dtRowOrdMst["ccode"];
            int iPriceType = _nRow_Cust == null ? 0 : (int)_nRow_Cust["price_no"];
            double dCustDc = _nRow_Cust == null ? 0d : (double)_nRow_Cust["dcrate"];
            int iPCode = (int)_nRow_Prod["code"];
            double dQty;
            double dChildQty;
            double dBox = 0;
            double dBowl = 0;
            double dPce = 0;
            double dUnitPrice = 0;

            int iPackQty = 0;
            int iBowlQty = 0;
            dChildQty = double.Parse(_nRow_Prod["child_qty"].ToString());
            dQty = double.Parse(_nRow["quantity"].ToString());
            // For example, 2 ordered × 4 per set = 8 pieces of this component.
            dQty = dQty * dChildQty;
            dUnitPrice = FnPrice.GetCustPrice(GVar.Db, iPCode, iCcode, BizMode.SALE, iOcode, _destDate, iPriceType, (double)_nRow_Prod["buyprice"], (double)_nRow_Prod["saleprice"], (double)_nRow_Prod["baseprice"]);
            bool bIsSpecialPrice = FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL ? true : false;

            TaxType eTaxType = (TaxType)Convert.ToSByte(_nRow_Prod["tax_yn"]);
            TaxCalculateType eCalType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
            double dSup = 0;
            double dVat2 = 0;
            double dTot = 0;
            double dDisc = 0;
            if (dUnitPrice != 0)
            {
                FnPrice.GetAmtVatTot(Math.Round(dQty * dUnitPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), eTaxType, eCalType, out dSup, out dVat2, out dTot, 0, BizMode.BOTH);

                bool isGeneral;
                double dDiscountPrice = FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, _destDate, iCcode, iPCode, dCustDc, dQty, dUnitPrice, bIsSpecialPrice, dTot, out isGeneral);
                // A general discount replaces the unit price and the totals are recomputed.
                // Otherwise the discount is kept as an amount.
                if (isGeneral == true)
                {
                    dUnitPrice = dDiscountPrice;
                    FnPrice.GetAmtVatTot(Math.Round(dQty * dUnitPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), eTaxType, eCalType, out dSup, out dVat2, out dTot, dDisc, BizMode.BOTH);
                }
                else
                {
                    dDisc = dDiscountPrice;
                    // 할인금액이 0이 아니면 할인금액을 포함하여 합계를 다시 구한다.
                    if (dDisc != 0)
                    {
                        FnPrice.GetAmtVatTot(Math.Round(dQty * dUnitPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), eTaxType, eCalType, out dSup, out dVat2, out dTot, dDisc, BizMode.BOTH);
                    }
                }
            }
            // Boxes are split from the multiplied component quantity.
            iPackQty = int.Parse(_nRow_Prod["packqty"].ToString());
            iBowlQty = int.Parse(_nRow_Prod["bowlpackqty"].ToString());
            if (GVar.IsBowlUse == true)
            {
                GMod.CalculateQtyToBox(dQty, iPackQty, iBowlQty, out dBox, out dBowl, out dPce);
            }
            else
            {
                GMod.CalculateQtyToBox(dQty, iPackQty, out dBox, out dPce);
            }

            _dtRowOrdDet["midx"] = _dtRowOrdMst["midx"];
            _dtRowOrdDet["seq"] = _iSeq;
            _dtRowOrdDet["pcode"] = _nRow_Prod["code"];
            _dtRowOrdDet["pname"] = _nRow_Prod["name"];
            _dtRowOrdDet["pnorm"] = _nRow_Prod["norm"];
            _dtRowOrdDet["qty"] = dQty;
            _dtRowOrdDet["price"] = dUnitPrice;
            _dtRowOrdDet["sup_amt"] = dSup;
            _dtRowOrdDet["vat"] = dVat2;
            _dtRowOrdDet["dc"] = dDisc;
            _dtRowOrdDet["tot_amt"] = dTot;
            _dtRowOrdDet["tax_type"] = _nRow_Prod["tax_yn"];
            _dtRowOrdDet["box_qty"] = dBox;
            _dtRowOrdDet["bowl_qty"] = dBowl;
            _dtRowOrdDet["pce_qty"] = dPce;
            _dtRowOrdDet["remarks"] = "샵링커에서 넘어온 자료";
            _dtRowOrdDet["input_type"] = DataInputPath.ORDERSHOP;
            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;

            if (_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet) == false)
            {
                if (_dbOrdDet.LastInvalidErrMessage != string.Empty)
                {
                    this.SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 주문등록시 유효성점검실패[" + _dbOrdDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    this.SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 주문등록시 오류발생");
                }
                return false;
            }

            if (_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true, false) == false)
            {
                return false;
            }

            // Each component updates the grid row, so it ends with the last component's order midx
            // and seq.
            this.InsertSLOrd(_dtRowOrdDet, _nRow);
            return true;
        }
        #endregion
        #region InsertSLOrd
        /// <summary>
        /// Records an order line against the ShopLinker and mall order ids. CheckSyncOrd and
        /// OrdDel_New read these rows.
        /// </summary>
        private bool InsertSLOrd(DataRow _OrdDet, DataRow _SLRow, bool _bCheckYn = true)
        {
            string sql = string.Empty;
            sql = "INSERT INTO `slinker_ord_d` (`midx`, `seq`, `shoplinkerid`, `mallid`) VALUES (";
            sql += _OrdDet["midx"].ToString();
            sql += " ," + _OrdDet["seq"].ToString();
            sql += " ,'" + EscapeSql(_SLRow["shoplinker_order_id"].ToString()) + "'";
            sql += " ,'" + EscapeSql(_SLRow["mall_order_id"].ToString()) + "'";
            sql += ")";

            // A negative result returns false and leaves the row flags unchanged.
            if (GVar.Db.ExecuteNonQuery(sql) < 0)
            {
                return false;
            }
            else
            {
                if (_bCheckYn)
                {
                    _SLRow["ord_midx"] = _OrdDet["midx"];
                    _SLRow["ord_seq"] = _OrdDet["seq"];
                    _SLRow["order_trans"] = "처리";
                    // AcceptChanges keeps the flag edit from marking the row as modified.
                    _SLRow.AcceptChanges();
                }
            }

            return true;
        }
        #endregion
        #region 상품정보mst 찾기
        /// <summary>
        /// Finds a non-hidden product by the configured field in SKU mode. Only code, names, tax
        /// and packing are selected.
        /// </summary>
        private DataRow GetProdInformation(string _sCode)
        {
            string sql = string.Empty;
            DataTable dt = null;
            DataRow nRow = null;

            // The product field name comes from configuration and is inserted into the SQL
            // unescaped, while the value is escaped. Hidden products are excluded. Exactly one
            // match is required: zero or several matches both return null.
            sql = "SELECT a.code, a.code1, a.name, a.norm, a.tax_yn, a.packqty, a.bowlpackqty FROM product_m AS a WHERE a." + GVar.ConfigDB.GetValue("샵링커매핑상품필드","code1") + " = '" + EscapeSql(_sCode) + "'";
            sql += " AND a.hidden = 0";
            // A query failure returns null, which Trans_Main reports as a missing product.
            dt = GVar.Db.GetDataTable(sql);
            if (dt == null)
            {
                return null;
            }

            // Several products sharing the same match code count as "not found". The same happens
            // when there are none.
            if (dt.Rows.Count == 1)
            {
                nRow = dt.Rows[0];
            }
            else
            {
                return null;
            }

            return nRow;
        }

        /// <summary>
        /// Finds the product through the name-and-option mapping. It returns the product only when
        /// exactly one row matches the code.
        /// </summary>
        private DataRow GetProdInformation_NoSku(string _sPname, string _sPname_Op)
        {
            string sql = string.Empty;
            DataTable dt = null;
            DataRow nRow = null;

            string sPCode = string.Empty;
            // An empty code means there is no mapping to a visible product.
            sPCode = GetNoSku_SyncProd(_sPname, _sPname_Op);
            if (sPCode == "")
            {
                return null;
            }

            // sPCode comes from slinker_prod_nosku joined to non-hidden products. Only one product
            // row is accepted.
            sql = "SELECT a.code, a.code1, a.name, a.norm, a.tax_yn, a.set_yn, a.packqty, a.bowlpackqty FROM product_m AS a WHERE a.code = " + sPCode;
            // The mapped code is inserted unquoted, as a number.
            dt = GVar.Db.GetDataTable(sql);
            if (dt == null)
            {
                return null;
            }

            if (dt.Rows.Count == 1)
            {
                nRow = dt.Rows[0];
            }
            else
            {
                return null;
            }

            return nRow;
        }
        #endregion

        #region 거래처 가져오기
        /// <summary>
        /// Resolves the customer for an order row through the mapping tables and opens the customer
        /// picker when no mapping is found. It returns the customer row, or null.
        /// </summary>
        private DataRow GetSlinker_Cust(DataRow _nSLRow, bool _bValid = false)
        {
            string sql = string.Empty;
            // -1 marks that no customer has been found yet.
            int iCCode = -1;
            DataTable dt = null;
            DataRow nRow = null;
            // sMsgCode names the mapping key and is shown in the picker's title.
            string sMsgCode = string.Empty;

            //거래처 매핑 구분 - 쇼핑몰, 셀러
            bool isSale = false;
            // In seller mode the mapping table slinker_mall_new is searched by mall id plus seller
            // id. Otherwise slinker_mall is searched by mall id alone. When the customer type is 0
            // (orderer), both modes search slinker_cust by orderer name.
            if (GVar.ConfigDB.GetValue("샵링커거래처매핑셀러사용", "0", true) == "1")
            { isSale = true; }

            if (isSale)
            {
                if (m_iCustType == 0)
                {
                    // In both modes, customer type 0 searches slinker_cust by orderer name.
                    sql = "SELECT a.ccode FROM slinker_cust AS a WHERE a.custname = '" + EscapeSql(_nSLRow["order_name"].ToString()) + "'";
                    sMsgCode = "매핑거래처명 : " + _nSLRow["order_name"].ToString();
                }
                else
                {
                    //mall_id
                    sql = "SELECT a.ccode FROM slinker_mall_new AS a WHERE a.mall_id = '" + EscapeSql(_nSLRow["mall_id"].ToString()) + "' AND a.seller_id = '" + EscapeSql(_nSLRow["seller_id"].ToString()) + "'";
                    sMsgCode = "매핑쇼핑몰명 : " + _nSLRow["mall_name"].ToString() + ", 셀러아이디 : " + _nSLRow["seller_id"].ToString();
                }
            }
            else
            {
                if (m_iCustType == 0)
                {
                    sql = "SELECT a.ccode FROM slinker_cust AS a WHERE a.custname = '" + EscapeSql(_nSLRow["order_name"].ToString()) + "'";
                    sMsgCode = "매핑거래처명 : " + _nSLRow["order_name"].ToString();
                }
                else
                {
                    sql = "SELECT a.ccode FROM slinker_mall AS a WHERE a.mall_id = '" + EscapeSql(_nSLRow["mall_id"].ToString()) + "'";
                    sMsgCode = "매핑쇼핑몰명 : " + _nSLRow["mall_name"].ToString();
                }
            }

            dt = GVar.Db.GetDataTable(sql);
            if (dt != null)
            {
                if (isSale)
                {
                    // In seller mode the first row with a non-empty ccode wins, so duplicate
                    // mappings are tolerated. Without seller mode, exactly one mapping row must
                    // exist.
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            if (dr["ccode"].ToString() == "")
                            {
                                iCCode = -1;
                            }
                            else
                            {
                                iCCode = int.Parse(dr["ccode"].ToString());
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Without seller mode, either no mapping row or several of them leave -1 and
                    // open the picker. A pick then inserts another mapping row.
                    if (dt.Rows.Count == 1)
                    {
                        iCCode = int.Parse(dt.Rows[0]["ccode"].ToString());
                    }
                }
            }

            // A missing mapping opens the customer picker. The choice is saved as a new mapping
            // only when a customer is picked.
            if (iCCode == -1)
            {
                //거래처검색창 호출
                //mall_id 또는 쇼핑몰명
                CustomersFindWindow.Params prms = new CustomersFindWindow.Params("");
                // The picker is limited to the ShopLinker office, works in sale mode and allows a
                // new customer to be added.
                prms.Ocode = int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));
                prms.BizMode = BizMode.SALE;
                prms.IsAllowAddNew = true;
                prms.AddTitleName = sMsgCode;
                // The picker is owned by this screen's window. A cancel returns null and keeps -1.
                DataRow nRowFind = TableBase.ShowFindWindow(new CustomersTable.DataFind(), prms, Window.GetWindow(this));
                if (nRowFind != null)
                {
                    iCCode = int.Parse(nRowFind["code"].ToString());
                }

                //검색창으로 검색된 자료에 대한 거래처매핑생성
                if (iCCode != -1)
                    this.InsertSLCustMapping(iCCode, _nSLRow);

                // In validation mode the row is never returned. Only the mapping side effect
                // matters.
                if (_bValid)
                {
                    return null;
                }
            }
            else
            {
                // Validation mode returns null even when a mapping exists.
                if (_bValid)
                {
                    return null;
                }
            }

            if (iCCode == -1)
            {
                return null;
            }

            // sale_price_no and sale_dcrate are aliased to price_no and dcrate, the names that the
            // price and discount code reads.
            sql = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no AS price_no, a.sale_dcrate AS dcrate ";
            // sl_commission is selected only with the Cp2201 add-on. TransSaleMain and
            // TransOrdMain read it only under the same flag.
            if (GVar.ConfigDB.AddonCp2201Yn == true)
            {
                sql += " , a.sl_commission";
            }

            sql += " FROM customers AS a";
            sql += " WHERE ";
            sql += " a.code = " + iCCode.ToString();
            // The customer code is put into the condition as a number.
            dt = GVar.Db.GetDataTable(sql);
            if (dt == null)
            {
                return null;
            }

            // Anything other than exactly one customer row returns null. Trans_Main reports that
            // as a missing customer.
            if (dt.Rows.Count == 1)
            {
                nRow = dt.Rows[0];
            }

            return nRow;
        }

        /// <summary>
        /// Follows the same lookup and picker flow as GetSlinker_Cust, but returns only the
        /// customer code. TransValid and TransValid_Delivery call it.
        /// </summary>
        private int GetSlinker_Cust_Valid(DataRow _nSLRow)
        {
            string sql = string.Empty;
            int iCCode = -1;
            // Any ccode of -1 returned from here means the user cancelled the picker.
            DataTable dt = null;
            string sMsgCode = string.Empty;

            //거래처 매핑 구분 - 쇼핑몰, 셀러
            bool isSale = false;
            if (GVar.ConfigDB.GetValue("샵링커거래처매핑셀러사용", "0", true) == "1")
            { isSale = true; }

            if (isSale)
            {
                if (m_iCustType == 0)
                {
                    sql = "SELECT a.ccode FROM slinker_cust AS a WHERE a.custname = '" + EscapeSql(_nSLRow["order_name"].ToString()) + "'";
                    sMsgCode = "매핑거래처명 : " + _nSLRow["order_name"].ToString();
                }
                else
                {
                    //mall_id, 셀러아이디
                    sql = "SELECT a.ccode FROM slinker_mall_new AS a WHERE a.mall_id = '" + EscapeSql(_nSLRow["mall_id"].ToString()) + "' AND a.seller_id = '" + EscapeSql(_nSLRow["seller_id"].ToString()) + "'";
                    sMsgCode = "매핑쇼핑몰명 : " + _nSLRow["mall_name"].ToString() + ", 셀러아이디 : " + _nSLRow["seller_id"].ToString();
                }
            }
            else
            {
                if (m_iCustType == 0)
                {
                    sql = "SELECT a.ccode FROM slinker_cust AS a WHERE a.custname = '" + EscapeSql(_nSLRow["order_name"].ToString()) + "'";
                    sMsgCode = "매핑거래처명 : " + _nSLRow["order_name"].ToString();
                }
                else
                {

                    //mall_id
                    sql = "SELECT a.ccode FROM slinker_mall AS a WHERE a.mall_id = '" + EscapeSql(_nSLRow["mall_id"].ToString()) + "'";
                    sMsgCode = "매핑쇼핑몰명 : " + _nSLRow["mall_name"].ToString();
                }
            }

            // As in GetSlinker_Cust, seller mode takes the first non-empty ccode, and the other
            // mode needs exactly one row.
            dt = GVar.Db.GetDataTable(sql);
            if (dt != null)
            {
                if (isSale)
                {
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            if (dr["ccode"].ToString() == "")
                            {
                                iCCode = -1;
                            }
                            else
                            {
                                iCCode = int.Parse(dr["ccode"].ToString());
                                break;
                            }
                        }
                    }
                }
                else
                {
                    if (dt.Rows.Count == 1)
                    {
                        iCCode = int.Parse(dt.Rows[0]["ccode"].ToString());
                    }
                }
            }

            // This is the same picker flow as GetSlinker_Cust. It returns the picked code, or -1
            // when the user cancels.
            if (iCCode == -1)
            {
                //거래처검색창 호출
                //mall_id 또는 쇼핑몰명
                CustomersFindWindow.Params prms = new CustomersFindWindow.Params("");
                prms.Ocode = int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));
                prms.BizMode = BizMode.SALE;
                prms.IsAllowAddNew = true;
                prms.AddTitleName = sMsgCode;
                DataRow nRow = TableBase.ShowFindWindow(new CustomersTable.DataFind(), prms, Window.GetWindow(this));
                if (nRow != null)
                {
                    iCCode = int.Parse(nRow["code"].ToString());
                }

                //검색창으로 검색된 자료에 대한 거래처매핑생성
                if (iCCode != -1)
                    this.InsertSLCustMapping(iCCode, _nSLRow);
            }

            // Any value other than -1 is a mapped or newly picked customer.
            return iCCode;
        }

        /// <summary>
        /// Saves a customer mapping for the row's key: the orderer name, the mall id, or the mall
        /// id plus the seller id.
        /// </summary>
        private void InsertSLCustMapping(int _iCcode, DataRow _nSLRow)
        {
            //거래처 매핑 구분 - 쇼핑몰, 셀러
            bool isSale = false;
            if (GVar.ConfigDB.GetValue("샵링커거래처매핑셀러사용", "0", true) == "1")
            { isSale = true; }

            string sql = string.Empty;
            if (isSale)
            {
                if (m_iCustType == 0)
                {
                    // Customer type 0 stores the orderer name against the customer code in both
                    // modes.
                    sql = "INSERT INTO `slinker_cust` (`ccode`, `custname`) VALUES (";
                    sql += _iCcode.ToString();
                    sql += " ,'" + EscapeSql(_nSLRow["order_name"].ToString()) + "'";
                    sql += ")";
                }
                else
                {
                    //mall_id
                    DataTable dt = null;
                    // The existing mall-plus-seller row is looked up by mall id and seller id
                    // before anything is written.
                    sql = "SELECT a.code FROM slinker_mall_new AS a";
                    sql += " WHERE";
                    sql += " a.mall_id = '" + EscapeSql(_nSLRow["mall_id"].ToString()) + "'";
                    sql += " AND a.seller_id = '" + EscapeSql(_nSLRow["seller_id"].ToString()) + "'";
                    // In seller mode an existing mall-plus-seller row is updated in place. A null
                    // or empty result inserts a new row, so repeated picks do not pile up.
                    dt = GVar.Db.GetDataTable(sql,true,true);
                    if (dt == null)
                    {
                        sql = "INSERT INTO `slinker_mall_new` (`mall_id`, `mall_name`, `ccode`, `seller_id`) VALUES (";
                        sql += string.Format("'{0}', '{1}', {2}, '{3}')", EscapeSql(_nSLRow["mall_id"].ToString()), EscapeSql(_nSLRow["mall_name"].ToString()), _iCcode, EscapeSql(_nSLRow["seller_id"].ToString()));
                    }
                    else if (dt.Rows.Count == 0)
                    {
                        sql = "INSERT INTO `slinker_mall_new` (`mall_id`, `mall_name`, `ccode`, `seller_id`) VALUES (";
                        sql += string.Format("'{0}', '{1}', {2}, '{3}')", EscapeSql(_nSLRow["mall_id"].ToString()), EscapeSql(_nSLRow["mall_name"].ToString()), _iCcode, EscapeSql(_nSLRow["seller_id"].ToString()));
                    }
                    else
                    {
                        // The first matching row is updated, by its code, with the new customer,
                        // seller id and mall name.
                        sql = "UPDATE slinker_mall_new SET";
                        sql += " ccode = " + _iCcode.ToString();
                        sql += " , seller_id = '" + EscapeSql(_nSLRow["seller_id"].ToString()) + "'";
                        sql += " , mall_name = '" + EscapeSql(_nSLRow["mall_name"].ToString()) + "'";
                        sql += " WHERE "; 
                        sql += " code = " + dt.Rows[0]["code"].ToString();
                    }
                }
            }
            else
            {
                // Without seller mode, a mapping is always inserted without looking for an
                // existing one.
                if (m_iCustType == 0)
                {
                    sql = "INSERT INTO `slinker_cust` (`ccode`, `custname`) VALUES (";
                    sql += _iCcode.ToString();
                    sql += " ,'" + EscapeSql(_nSLRow["order_name"].ToString()) + "'";
                    sql += ")";
                }
                else
                {
                    //mall_id
                    sql = "INSERT INTO `slinker_mall` (`mall_id`, `mall_name`, `ccode`) VALUES (";
                    // The mall mapping stores the mall id, the mall name and the customer code.
                    sql += string.Format("'{0}', '{1}', {2})", EscapeSql(_nSLRow["mall_id"].ToString()), EscapeSql(_nSLRow["mall_name"].ToString()), _iCcode);
                }
            }

            // Mapping writes run silently. A failed insert shows no message here and surfaces only
            // as a missing mapping next time.
            GVar.Db.ExecuteNonQuerySilent(sql);
        }
        #endregion
        #region 상품정보mst 찾기
        /// <summary>
        /// For a row with no name-and-option mapping, asks whether to pick a product, and saves the
        /// pick as a new mapping.
        /// </summary>
        private void GetSlinker_Prod_Valid(DataRow _nSLRow)
        {
            string sPname = string.Empty;
            string sPnameOp = string.Empty;
            int iPcode = -1;

            // The mall product name and the sku column, used as the option name, together form the
            // mapping key.
            sPname = _nSLRow["product_name"].ToString();
            sPnameOp = _nSLRow["sku"].ToString();
            string sPcodeCheck = string.Empty;
            sPcodeCheck = GetNoSku_SyncProd(sPname, sPnameOp);
            // An empty result means no mapping to a visible product exists for this key.
            if (sPcodeCheck == "")
            {
                // Answering No leaves the row unmapped. Booking that row later fails with a
                // missing product error.
                if (MsgBox.ShowYesNo("쇼핑몰상품명:["+ sPname + "]\n쇼핑몰옵션명:["+ sPnameOp + "]는(은)\n매핑된 상품이 없습니다.\n\n매핑된 상품이 없는경우에는 자료처리가 되지 않습니다.\n\n상품을 신규로 등록 하거나 상품을 선택하시겠습니까?", Properties.Resources.Str01055, true) == MessageBoxResult.Yes)
                {
                    DataRow drRow = null;

                    //상품검색창 호출
                    if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
                    {
                        // The first PC setting opens this picker. Every picker variant is
                        // single-select, cannot add products and is limited to the ShopLinker
                        // office.
                        ProductDalvazoFindWindow.Params prms = new ProductDalvazoFindWindow.Params("");
                        prms.IsAllowMultiSelect = false;
                        prms.IsAllowProdAddNew = false;
                        prms.Ocode = int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));
                        prms.IsShopLinkSyncYn = true;
                        drRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), prms, Window.GetWindow(this));
                    }
                    else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
                    {
                        // With the informal-search setting off, the standard product picker opens.
                        ProductFindWindow.Params prms = new ProductFindWindow.Params("");
                        prms.IsAllowMultiSelect = false;
                        prms.IsAllowProdAddNew = false;
                        prms.Ocode = int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));
                        prms.IsShopLinkSyncYn = true;
                        drRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), prms, Window.GetWindow(this));
                    }
                    else
                    {
                        // With the informal-search setting on, the informal product picker opens.
                        ProductInformalFindWindow.Params prms = new ProductInformalFindWindow.Params("");
                        prms.IsAllowMultiSelect = false;
                        prms.IsAllowProdAddNew = false;
                        prms.Ocode = int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));
                        prms.IsShopLinkSyncYn = true;
                        drRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), prms, Window.GetWindow(this));

                    }



                    if (drRow != null)
                    {
                        iPcode = int.Parse(drRow["code"].ToString());
                    }

                    // A cancelled picker leaves iPcode at -1, and no mapping is written.
                    if (iPcode != -1)
                    {
                        this.InsertSLProdMapping_NoSku(iPcode, sPname, sPnameOp);
                    }                    
                }
            }
        }

        /// <summary>
        /// Stores the product code, the mall product name and the option name. GetNoSku_SyncProd
        /// reads this mapping back.
        /// </summary>
        private void InsertSLProdMapping_NoSku(int _iPcode, string _sPname, string _sPname_Op)
        {
            string sql = string.Empty;
            sql = "INSERT INTO `slinker_prod_nosku` (`pcode`, `pname`, `pname_op`) VALUES (";
            sql += string.Format("{0}, '{1}', '{2}')", _iPcode, EscapeSql(_sPname), EscapeSql(_sPname_Op));

            // The write is silent, so a failed insert shows no message.
            GVar.Db.ExecuteNonQuerySilent(sql);
        }
        #endregion

        #region SetErrDataTable
        /// <summary>
        /// Adds one message row for an order to the batch error list.
        /// </summary>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow nRow = m_dtTable_Err.NewRow();
            // The error list is keyed by the ShopLinker order id. Its midx column holds that id,
            // not a sale midx.
            nRow["midx"] = _nRow["shoplinker_order_id"].ToString();
            nRow["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(nRow);
        }
        #endregion
        #region ShowErrDataTable
        /// <summary>
        /// Shows the batch error list together with a summary line. The dialog reads the same table
        /// this screen fills.
        /// </summary>
        private void ShowErrDataTable(string _sMsg)
        {
            SLinkerErrDialog dialog = new SLinkerErrDialog();
            dialog.m_dtTable = m_dtTable_Err;
            dialog.m_TotalMsg = _sMsg;
            dialog.Owner = this.Owner;
            dialog.ShowDialog();
        }
        #endregion

        #region 운송장 입력
        /// <summary>
        /// Passes the selected rows to the invoice import dialog, or null when nothing is selected.
        /// </summary>
        private void TransDelivery()
        {
            DataTable dt = null;
            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                // Only the selected rows are copied. A null table tells the dialog to work on
                // every collected order.
                dt = m_dtTable.Clone();
                foreach (object n in this.dataGrid1.SelectedItems)
                {
                    DataRow dtRow = ((DataRowView)n).Row;
                    // ImportRow copies the values and row state into the copy, so changes the
                    // dialog makes to it do not reach the grid rows.
                    dt.ImportRow(dtRow);
                }
            }

            // With no selection, the message explains that all collected orders are used, and the
            // dialog still opens afterwards.
            if (dt == null)
            {
                MessageBox.Show("선택한 주문내역이 없는경우\n\n샵링커에 수집된 모든 주문건을 대상으로 송장을 등록합니다.", Properties.Resources.Str01055);
            }

            SLinkerDeliveryImportWindow dialog = new SLinkerDeliveryImportWindow();
            dialog.Owner = this.Owner;
            dialog.m_dtTable = dt;
            dialog.ShowDialog();
        }
        #endregion
                
        /// <summary>
        /// 판매매출입력
        /// </summary>
        private void txtSaleDelivery_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter with an invoice number books, as a sale, every unbooked row that has that
            // number.
            if (e.Key == Key.Enter)
            {
                // An empty entry is ignored. After processing, the selection and the text box are
                // cleared for the next scan.
                if (txtSaleDelivery.Text.ToString() != "")
                {
                    SaleOrOrderDelivery(true, txtSaleDelivery.Text.ToString());

                    // The rows are unselected here because SaleOrOrderDelivery selects all of
                    // them.
                    this.dataGrid1.UnselectAll();

                    txtSaleDelivery.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// 판매주문입력
        /// </summary>
        private void txtOrderDelivery_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter with an invoice number books, as an order, every unbooked row that has that
            // number.
            if (e.Key == Key.Enter)
            {
                if (txtOrderDelivery.Text.ToString() != "")
                {
                    SaleOrOrderDelivery(false, txtOrderDelivery.Text.ToString());

                    this.dataGrid1.UnselectAll();
                    txtOrderDelivery.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Books as sales or orders all unbooked rows whose delivery_invoice equals the entered
        /// number. It uses the same validation, date dialog and per-row booking as Trans.
        /// </summary>
        private void SaleOrOrderDelivery(bool _bSaleYn, string _sDeliveryNum)
        {
            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return;
            }

            // Everything is selected so that the later loops scan every grid row for the entered
            // parcel number. The callers unselect all rows again afterwards.
            this.dataGrid1.SelectAll();
            // iCnt counts the target rows before anything else runs.
            int iCnt = 0;
            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object n in this.dataGrid1.SelectedItems)
                {
                    DataRow dtRow = ((DataRowView)n).Row;
                    // Rows are counted only when they are unbooked and carry exactly this invoice
                    // number. The same test is repeated in validation and booking, so the three
                    // counts cover the same rows.
                    if (dtRow["sale_midx"].ToString() == "" && dtRow["ord_midx"].ToString() == "" && dtRow["delivery_invoice"].ToString() == _sDeliveryNum)
                    {
                        iCnt++;
                    }
                }
            }

            // When there is no match, or every match is already booked, the method stops here,
            // before the error list is cleared.
            if (iCnt == 0)
            {
                MessageBox.Show("해당 송장번호로 조회된 주문내역이 없거나\n\n이미 매출/주문 처리를 하였습니다.", "확인");
                return;
            }

            // The error list is cleared only once there is something to book.
            m_dtTable_Err.Clear();
            if (!this.TransValid_Delivery(_sDeliveryNum))
            {
                return;
            }

            ShopMallOrderToSaleDialog dlg = new ShopMallOrderToSaleDialog(false, true, true);
            dlg.Owner = this.Owner;
            if (_bSaleYn == false)
            {
                dlg.m_bOrdYn = true;
            }

            dlg.m_iOcode = int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));
            if (dlg.ShowDialog() != true) return;
            DateTime destDate = dlg.ResultDate;
            int iDateType = dlg.ResultDateType;
            int iStoreCode = dlg.ResultStorehouseCode;

            // The progress maximum is the count of all rows, since all of them are selected. With
            // 50 rows and 2 matches, the bar advances twice.
            double dbProcessCount = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            int iSuccessCount = 0;
            ProgressDialog waitDialog = new ProgressDialog();
            waitDialog.Show(this.Owner, "주문자료처리중...", dbProcessCount);
            
            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object n in this.dataGrid1.SelectedItems)
                {
                    DataRow dtRow = ((DataRowView)n).Row;
                    // This is the same three-part test as the count, so the same rows are booked.
                    if (dtRow["sale_midx"].ToString() == "" && dtRow["ord_midx"].ToString() == "" && dtRow["delivery_invoice"].ToString() == _sDeliveryNum)
                    {
                        waitDialog.Increase();

                        if (this.Trans_Main(dtRow, destDate, iDateType, iStoreCode, _bSaleYn))
                        {
                            iSuccessCount++;
                        }
                    }
                }
            }

            waitDialog.Close();

            // iCnt was counted before validation, so it is the true number of targets for the
            // summary.
            if (iCnt == iSuccessCount)
            {
                FloatMsg.Show("※ 처리대상 " + iCnt.ToString() + "건 중 " + iSuccessCount.ToString() + "건 성공", this, false, 1000);
                dataGrid1.Focus();
            }
            else
            {
                this.ShowErrDataTable("※ 처리대상 " + iCnt.ToString() + "건 중 " + iSuccessCount.ToString() + "건 성공");
            }
        }

        /// <summary>
        /// 운송장번호 매출/주문
        /// </summary>
        /// <returns></returns>
        private bool TransValid_Delivery(string _sDeliveryNum)
        {
            //거래처 매핑 구분 - 쇼핑몰, 셀러
            bool isSaleYn = false;
            // The seller setting changes only the wording of the missing-customer message.
            if (GVar.ConfigDB.GetValue("샵링커거래처매핑셀러사용", "0", true) == "1")
            { isSaleYn = true; }

            int iSuccessCount = 0;

            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("[매출/주문 넘김] 처리할 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // This runs the product check over the whole grid, because SelectAll was called. Rows
            // with other invoice numbers are checked as well.
            if (GVar.ConfigDB.GetValue("샵링커SKU여부", true.ToString()) == false.ToString() && this.dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object n in this.dataGrid1.SelectedItems)
                {
                    DataRow dtRow = ((DataRowView)n).Row;

                    GetSlinker_Prod_Valid(dtRow);
                }
            }

            iSuccessCount = 0;
            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object n in this.dataGrid1.SelectedItems)
                {
                    DataRow dtRow = ((DataRowView)n).Row;
                    // Only rows with this invoice number are checked for a customer, so pickers
                    // open only for those rows.
                    if (dtRow["sale_midx"].ToString() == "" && dtRow["ord_midx"].ToString() == "" && dtRow["delivery_invoice"].ToString() == _sDeliveryNum)
                    {
                        // A cancelled pick aborts the invoice booking before anything is written.
                        if (GetSlinker_Cust_Valid(dtRow) == -1)
                        {
                            if (m_iCustType == 0)
                            {
                                MessageBox.Show("주문자명: " + dtRow["order_name"].ToString() + " 에 대한 거래처를 설정하지 않았습니다.", Properties.Resources.Str01055);
                            }
                            else
                            {
                                if (isSaleYn)
                                { MessageBox.Show("쇼핑몰명: " + dtRow["mall_name"].ToString() + ", 셀러아이디: " + dtRow["seller_id"].ToString() + " 에 대한 거래처를 설정하지 않았습니다.", Properties.Resources.Str01055); }
                                else
                                { MessageBox.Show("쇼핑몰명: " + dtRow["mall_name"].ToString() + " 에 대한 거래처를 설정하지 않았습니다.", Properties.Resources.Str01055); }
                            }

                            return false;
                        }

                        iSuccessCount++;
                    }
                }
            }

            if (iSuccessCount == 0)
            {
                MessageBox.Show("매출/주문으로 처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }
        #endregion
        #endregion
        #region 상품확인 여부
        /// <summary>
        /// Stores the detail flag and switches the product and price columns. It requeries only
        /// when the flag is turned on.
        /// </summary>
        private void chkProdViewDetail_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is stored as its text. Window_Loaded compares that text with the text of
            // false.
            m_cfgForm.SetValue("chkProdViewDetail", chkProdViewDetail.IsChecked.ToString());
            if (chkProdViewDetail.IsChecked == true)
            {
                col_prodcode.Visible = true;
                col_prodname.Visible = true;
                col_loadplace.Visible = true;
                col_prodnorm.Visible = true;
                col_prodcode2.Visible = true;
                // With the detail check on, the other product columns are shown and the two price
                // columns hidden. The grid is then requeried to fill the product fields.
                col_saleprice.Visible = false;
                col_buyprice.Visible = false;
                // Turning the flag off does not requery, so product fields already filled stay in
                // m_dtTable.
                ControlsUtil.PerformClick(btnQuery);
			}
            else
            {
                col_prodcode.Visible = false;
                col_prodname.Visible = false;
                col_loadplace.Visible = false;
                col_prodnorm.Visible = false;
                col_prodcode2.Visible = false;
                col_saleprice.Visible = true;
                // The buy price column follows the user's buy-price right.
                if (GVar.Auth.IsShowBuyPrice)
                {
                    col_buyprice.Visible = true;
                }
                else
                {
                    col_buyprice.Visible = false;
                }
            }
        }

        /// <summary>
        /// Fills the product columns of every loaded row that has none, with one lookup per
        /// distinct key.
        /// </summary>
        private void SetProdViewDetail_Main()
        {
            // Product details are looked up only when the detail check is on. Otherwise prodname
            // and the other product fields stay empty.
            if (chkProdViewDetail.IsChecked == false)
            {
                return;
            }

            if (m_dtTable == null)
            {
                return;
            }

            if (m_dtTable.Rows.Count == 0)
            {
                return;
            }

            // SKU mode matches by sku_match_code. Rows with an empty code are skipped.
            if (GVar.ConfigDB.GetValue("샵링커SKU여부", true.ToString()) == true.ToString())
            {
                foreach (DataRow dtRow in m_dtTable.Rows)
                {
                    // One lookup fills every row that shares the same code. Rows already filled
                    // are skipped, so each code is queried once.
                    if (dtRow["prodname"].ToString() == string.Empty && dtRow["sku_match_code"].ToString() != string.Empty)
                    {
                        SetProdViewDetail_Det(dtRow["sku_match_code"].ToString());
                    }
                }
            }                
            else
            {
                // Without SKU, rows are matched by product name and option. A key with no mapping
                // stays empty and is looked up again for each row that carries it.
                foreach (DataRow dtRow in m_dtTable.Rows)
                {
                    if (dtRow["prodname"].ToString() == string.Empty)
                    {
                        SetProdViewDetail_Det_NoSku(dtRow["product_name"].ToString(), dtRow["sku"].ToString());
                    }
                }
            }             

        }

        /// <summary>
        /// Looks up the product for one SKU match code, with prices and load place for the
        /// ShopLinker office, and copies it into every row that has that code.
        /// </summary>
        private void SetProdViewDetail_Det(string _sCode)
        {
            string sql = string.Empty;
            DataTable dt = null;
            string sScode = string.Empty;
            // The smallest storehouse of the office picks the load place. When the office has no
            // storehouse, 1 is used.
            sScode = GVar.Db.ExecuteScalar("SELECT MIN(a.scode) AS scode FROM office_x_storehouse AS a WHERE a.ocode = " + GVar.ConfigDB.GetValue("샵링커관할사업장", "1"), true);
            if (sScode == "")
            {
                sScode = "1";
            }

            // The aliases match the grid columns that the values are copied into.
            sql = "SELECT a.code AS prodcode, a.name AS prodname, a.norm as prodnorm, a.code2 as prodcode2, IFNULL(c.loadplace,'') AS loadplace, b.saleprice, b.buyprice";
            sql += " , a.tax_yn, a.packqty, a.bowlpackqty, a.set_yn";
            sql += " FROM product_m AS a";
            // The inner join needs a price row for the ShopLinker office. A product without one is
            // not filled.
            sql += " INNER JOIN product_d as b on a.code = b.pcode AND b.ocode = " + int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1")).ToString();
            // The load place comes from the office and the storehouse chosen above. IFNULL gives
            // an empty text when there is none.
            sql += " LEFT JOIN product_loadplace AS c ON a.code = c.pcode AND c.ocode = " + int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1")).ToString();
            sql += " AND c.scode = " + sScode; //0으로 검색할 경우 등록되어있으나 0값으로 등록된 자료가 없어서 조회되지 않는 오류발생
            sql += " WHERE";
            // The configured product field name is joined into the condition, and the code value
            // is escaped.
            sql += " a." + GVar.ConfigDB.GetValue("샵링커매핑상품필드", "code1") + " = '" + EscapeSql(_sCode) + "'";
            sql += " ORDER BY c.scode asc";

            dt = GVar.Db.GetDataTable(sql);
            if (dt == null)
            {
                return;
            }
            
            if (dt.Rows.Count > 0)
            {
                // The first product row found is applied to every grid row with the same SKU match
                // code.
                foreach (DataRow dtRow in m_dtTable.Rows)
                {
                    if (dtRow["sku_match_code"].ToString() == _sCode)
                    {
                        dtRow["prodcode"] = dt.Rows[0]["prodcode"].ToString();
                        dtRow["prodname"] = dt.Rows[0]["prodname"].ToString();
                        dtRow["loadplace"] = dt.Rows[0]["loadplace"].ToString();
                        dtRow["prodcode2"] = dt.Rows[0]["prodcode2"].ToString();
                        dtRow["prodnorm"] = dt.Rows[0]["prodnorm"].ToString();
                        // The price casts need double values in the result. set_yn is parsed as an
                        // integer and later read by SetExcel.
                        dtRow["saleprice"] = (double)dt.Rows[0]["saleprice"];
                        dtRow["buyprice"] = (double)dt.Rows[0]["buyprice"];
                        dtRow["set_yn"] = int.Parse(dt.Rows[0]["set_yn"].ToString());
                        // AcceptChanges keeps the filled values from marking the rows as modified.
                        dtRow.AcceptChanges();
                    }                    
                }
            }
        }

        /// <summary>
        /// Returns the product code mapped to a mall product name and option, but only for products
        /// that are not hidden.
        /// </summary>
        private string GetNoSku_SyncProd(string _sPname, string _sPname_Op)
        {
            string sql = string.Empty;

            sql = "SELECT a.pcode";
            sql += " FROM slinker_prod_nosku AS a";
            sql += " INNER JOIN product_m AS b ON a.pcode = b.code";
            sql += " WHERE";
            sql += " b.hidden = 0";
            // Both the name and the option must match exactly as stored.
            sql += " AND a.pname = '" + EscapeSql(_sPname) + "'";
            sql += " AND a.pname_op = '" + EscapeSql(_sPname_Op) + "'";

            // This returns an empty string when no non-hidden product is mapped. Callers treat ""
            // as "no mapping".
            return GVar.Db.ExecuteScalar(sql);
        }
        /// <summary>
        /// Fills the product columns for the rows matching one name and option, through the no-SKU
        /// mapping.
        /// </summary>
        private void SetProdViewDetail_Det_NoSku(string _sPname, string _sPname_Op)
        {
            string sql = string.Empty;
            string sPCode = string.Empty;
            DataTable dt = null;

            sPCode = GetNoSku_SyncProd(_sPname, _sPname_Op);
            if (sPCode == "")
            {
                return;
            }

            string sScode = string.Empty;
            sScode = GVar.Db.ExecuteScalar("SELECT MIN(a.scode) AS scode FROM office_x_storehouse AS a WHERE a.ocode = " + GVar.ConfigDB.GetValue("샵링커관할사업장", "1"), true);
            if (sScode == "")
            {
                sScode = "1";
            }

            sql = "SELECT a.code AS prodcode, a.name AS prodname, a.norm AS prodnorm, a.code2 as prodcode2, IFNULL(c.loadplace,'') AS loadplace, b.saleprice, b.buyprice";
            sql += " , a.tax_yn, a.packqty, a.bowlpackqty, a.set_yn";
            sql += " FROM product_m AS a";
            sql += " INNER JOIN product_d as b on a.code = b.pcode AND b.ocode = " + int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1")).ToString();
            sql += " LEFT JOIN product_loadplace AS c ON a.code = c.pcode AND c.ocode = " + int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1")).ToString();
            sql += " AND c.scode = " + sScode; //0으로 검색할 경우 등록되어있으나 0값으로 등록된 자료가 없어서 조회되지 않는 오류발생
            sql += " WHERE";
            // The mapped code is used as a number in the condition.
            sql += " a.code = " + sPCode;
            sql += " ORDER BY c.scode asc";

            dt = GVar.Db.GetDataTable(sql);
            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count > 0)
            {
                // The match is made on both the mall product name and the option name, so the same
                // name with a different option stays unfilled.
                foreach (DataRow dtRow in m_dtTable.Rows)
                {
                    if (dtRow["product_name"].ToString() == _sPname && dtRow["sku"].ToString() == _sPname_Op)
                    {
                        dtRow["prodcode"] = dt.Rows[0]["prodcode"].ToString();
                        dtRow["prodname"] = dt.Rows[0]["prodname"].ToString();
                        dtRow["prodcode2"] = dt.Rows[0]["prodcode2"].ToString();
                        dtRow["prodnorm"] = dt.Rows[0]["prodnorm"].ToString();
                        dtRow["loadplace"] = dt.Rows[0]["loadplace"].ToString();
                        dtRow["saleprice"] = (double)dt.Rows[0]["saleprice"];
                        dtRow["buyprice"] = (double)dt.Rows[0]["buyprice"];
                        dtRow["set_yn"] = int.Parse(dt.Rows[0]["set_yn"].ToString());
                        dtRow.AcceptChanges();
                    }
                }
            }
        }
        #endregion

        #region 매출/주문 매핑삭제
        /// <summary>
        /// Removes the sale and order bookings of the selected rows, together with their mappings.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            TransDel();
        }

        /// <summary>
        /// Validates, asks for confirmation, then undoes each selected row's sale and order
        /// mappings and reports the counts.
        /// </summary>
        private void TransDel()
        {
            m_dtTable_Err.Clear();

            if (!this.TransDelValid())
            {
                return;
            }

            if (MsgBox.ShowYesNo("정말 선택한 주문자료와 연결된 [주문/매출] 매핑자료를\n삭제 하시겠습니까?\n\n매핑전 자료는 건너뜁니다.", "매핑삭제", false) == MessageBoxResult.No)
            {
                return;
            }

            // The maximum is the number of selected rows, while Increase runs once per undo
            // attempt. For example, three rows that each have a sale and an order give six
            // increases.
            double dbProcessCount = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            int iSuccessCount = 0;
            int iResultCount = 0;
            ProgressDialog waitDialog = new ProgressDialog();
            waitDialog.Show(this.Owner, "매핑자료삭제중...", dbProcessCount);

            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object n in this.dataGrid1.SelectedItems)
                {
                    DataRow dtRow = ((DataRowView)n).Row;

                    // Sale and order mappings are undone independently. A row that holds both adds
                    // two to the target count, one for each undo attempt.
                    if (dtRow["sale_midx"].ToString() != "")
                    {
                        waitDialog.Increase();
                        iResultCount++;
                        // SaleDel_New finds the lines by the row's order ids, not by the sale_midx
                        // shown in the grid.
                        if (this.SaleDel_New(dtRow))
                        {
                            iSuccessCount++;
                        }
                    }
                    if (dtRow["ord_midx"].ToString() != "")
                    {
                        waitDialog.Increase();
                        iResultCount++;
                        // OrdDel_New undoes the order side the same way, through slinker_ord_d.
                        if (this.OrdDel_New(dtRow))
                        {
                            iSuccessCount++;
                        }
                    }
                }
            }

            waitDialog.Close();
            // When every attempt succeeds, only a short floating note is shown. Any failure opens
            // the error list instead, holding the messages gathered in m_dtTable_Err.
            if (iResultCount == iSuccessCount)
            {
                FloatMsg.Show("※ 처리대상 " + iResultCount.ToString() + "건 중 " + iSuccessCount.ToString() + "건 성공", this, false, 1000);
                dataGrid1.Focus();
            }
            else
            {
                this.ShowErrDataTable("※ 처리대상 " + iResultCount.ToString() + "건 중 " + iSuccessCount.ToString() + "건 성공");
            }
        }
        /// <summary>
        /// 매출처리제거
        /// </summary>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        private bool SaleDel(DataRow _nRow)
        {
            string sql = string.Empty;
            int iMIdx = GMod.ConvertToInt(_nRow["sale_midx"].ToString());
            int iSeq = GMod.ConvertToInt(_nRow["sale_seq"].ToString());
            DataTable dt = null;

            sql = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
            sql += " FROM sale_m AS a";
            sql += " INNER JOIN sale_d AS b ON a.midx = b.midx";
            sql += " WHERE";
            sql += " b.midx = " + iMIdx.ToString();
            sql += " AND b.seq = " + iSeq.ToString();
            dt = GVar.Db.GetDataTable(sql);
            if (dt == null)
            {
                this.SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                return false;
            }

            if (dt.Rows.Count == 0)
            {
                this.SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                return false;
            }

            // The master's deal date is compared with the last closing date, and the comparison
            // includes equality. A sale dated on the closing day itself counts as closed and is
            // refused, exactly like any earlier date.
            if (DateTime.Compare((DateTime)dt.Rows[0]["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0)
            {
                this.SetErrDataTable(_nRow, "마감된 자료는 삭제불가");
                return false;
            }

            // A non-empty tax invoice number means an invoice was already issued for this detail
            // line. The line is then kept and the mapping stays in place.
            if (dt.Rows[0]["taxno"].ToString() != "")
            {
                this.SetErrDataTable(_nRow, "세금계산서가 발행된 자료는 삭제불가");
                return false;
            }

            TableBase tbMst = new SaleMstTable(GVar.Db, BizMode.SALE);
            TableBase tbDet = new SaleDetTable(GVar.Db, BizMode.SALE);

            if (((SaleDetTable)tbDet).DeleteRow(iMIdx.ToString(), iSeq.ToString(), true) == false)
            {
                this.SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                return false;
            }

            // The detail row is deleted first and the remaining rows under the same midx are
            // counted afterwards. The master is removed only when this count reaches zero, so
            // other lines booked under the same master survive.
            if (GVar.Db.GetRowCount("sale_d", "midx = " + iMIdx.ToString(), true) == 0)
            {
                ((SaleMstTable)tbMst).DeleteEmptyMaster(iMIdx);
            }

            // The mapping row is deleted only after the sale detail delete has succeeded. A failed
            // detail delete therefore leaves the mapping in place, and the grid still shows the
            // order as booked.
            sql = "DELETE FROM slinker_sale_d";
            sql += " WHERE";
            sql += " midx = " + iMIdx.ToString();
            sql += " AND seq = " + iSeq.ToString();
            GVar.Db.ExecuteNonQuerySilent(sql);

            _nRow["sale_trans"] = "미처리";
            _nRow["sale_midx"] = "";
            _nRow["sale_seq"] = "";
            _nRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// 매출처리제거_수정
        /// </summary>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        private bool SaleDel_New(DataRow _nRow)
        {
            // dtList holds every mapped sale line for this order, and dt is the sale line being
            // checked.
            DataTable dtList = null;
            DataTable dt = null;
            string sql = string.Empty;
            string sShoplinkerId = string.Empty;
            string sMallId = string.Empty;
            int iMIdx = 0;
            int iSeq = 0;
            
            // The two ids from the row form the mapping key.
            sShoplinkerId = _nRow["shoplinker_order_id"].ToString();
            sMallId = _nRow["mall_order_id"].ToString();

            sql = "SELECT a.midx, a.seq";
            sql += " FROM slinker_sale_d AS a";
            sql += " WHERE";
            sql += " a.shoplinkerid = '" + EscapeSql(sShoplinkerId) + "'";
            sql += " AND a.mallid = '" + EscapeSql(sMallId) + "'";

            dtList = GVar.Db.GetDataTable(sql);
            // A failed lookup counts as having no mapping.
            if (dtList == null)
            {
                this.SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                return false;
            }

            // One mall order can map to several sale detail lines, for example a set booked as one
            // line per component. Every mapped line is checked and deleted in turn. The first
            // failure stops the loop, and any lines already deleted stay deleted.
            if (dtList.Rows.Count > 0)
            {
                for (int i = 0; i < dtList.Rows.Count; i++)
                {
                    DataRow dtRowList = dtList.Rows[i];
                    // midx and seq from the mapping are parsed as integers. Non-numeric values
                    // throw.
                    iMIdx = int.Parse(dtRowList["midx"].ToString());
                    iSeq = int.Parse(dtRowList["seq"].ToString());

                    dt = null;
                    // The join returns the line only if both its master and its detail still
                    // exist.
                    sql = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
                    sql += " FROM sale_m AS a";
                    sql += " INNER JOIN sale_d AS b ON a.midx = b.midx";
                    sql += " WHERE";
                    sql += " b.midx = " + iMIdx.ToString();
                    sql += " AND b.seq = " + iSeq.ToString();
                    dt = GVar.Db.GetDataTable(sql);
                    if (dt == null)
                    {
                        this.SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                        return false;
                    }

                    // A mapping whose sale line no longer exists stops the undo with a message.
                    if (dt.Rows.Count == 0)
                    {
                        this.SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                        return false;
                    }

                    // This is the same closed-period rule as the single-line delete. Each mapped
                    // line is tested on its own, so a set whose master date is closed fails on its
                    // first component.
                    if (DateTime.Compare((DateTime)dt.Rows[0]["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0)
                    {
                        this.SetErrDataTable(_nRow, "마감된 자료는 삭제불가");
                        return false;
                    }

                    if (dt.Rows[0]["taxno"].ToString() != "")
                    {
                        this.SetErrDataTable(_nRow, "세금계산서가 발행된 자료는 삭제불가");
                        return false;
                    }

                    TableBase tbMst = new SaleMstTable(GVar.Db, BizMode.SALE);
                    TableBase tbDet = new SaleDetTable(GVar.Db, BizMode.SALE);

                    // The detail delete goes through the table helper. A failure stops the loop
                    // with a message.
                    if (((SaleDetTable)tbDet).DeleteRow(iMIdx.ToString(), iSeq.ToString(), true) == false)
                    {
                        this.SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                        return false;
                    }

                    if (GVar.Db.GetRowCount("sale_d", "midx = " + iMIdx.ToString(), true) == 0)
                    {
                        ((SaleMstTable)tbMst).DeleteEmptyMaster(iMIdx);
                    }

                    sql = "DELETE FROM slinker_sale_d";
                    sql += " WHERE";
                    sql += " midx = " + iMIdx.ToString();
                    sql += " AND seq = " + iSeq.ToString();
                    // The mapping delete runs silently, and its result is not checked.
                    GVar.Db.ExecuteNonQuerySilent(sql);

                    // The row flags are reset inside the loop after each line. Once any line has
                    // been removed, the grid row reads as unbooked, even if a later line then
                    // fails.
                    _nRow["sale_trans"] = "미처리";
                    _nRow["sale_midx"] = "";
                    _nRow["sale_seq"] = "";
                    _nRow.AcceptChanges();
                }
            }
            else
            {
                // Finding no mapping rows counts as a failure here. That is what makes the summary
                // count differ from the target count, and the difference opens the error list.
                this.SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                return false;
            }

            // True means every mapped line passed the checks and was deleted.
            return true;
        }

        private void DeleteReceive(string _sDealidx)
        {
            int iCCode = 0;
            int iBLogCode = 0;
            int iOCode;
            double dTotal = 0;
            
            DataTable dt = null;
            string sql = string.Empty;

            sql = "SELECT * FROM receive AS a WHERE a.dealidx = " + _sDealidx;
            dt = GVar.Db.GetDataTable(sql);
            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count > 0)
            {
                RecvPayTable dbRecvTable = new RecvPayTable(GVar.Db);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dtRow = dt.Rows[i];
                    iCCode = int.Parse(dtRow["ccode"].ToString());
                    dTotal = double.Parse(dtRow["total"].ToString());
                    iBLogCode = int.Parse(dtRow["b_logcode"].ToString());
                    iOCode = -1;
                    if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                        iOCode = GMod.ConvertToInt(dtRow["ocode"]);
                    // The receipt log is written before the balance and delete steps. A failing
                    // step ends the loop, leaving the remaining receipts untouched.
                    dbRecvTable.WriteLog(null, BizMode.SALE, 2, int.Parse(dtRow["nidx"].ToString()), 0, DataInputPath.SLINKER_ORDER);
                    if (this.Before_Customers_Update(iCCode, dTotal) == false)
                    {
                        break;
                    }

                    if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, iCCode, iOCode, "recvbl", dTotal);
                    }

                    if (dbRecvTable.DeleteRow_Biz(dtRow["nidx"].ToString(), false, BizMode.SALE, true, iBLogCode, false) == false)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The customer's current receivable is raised by the given total. data_updated is assigned
        /// to itself so that the update leaves that value as it is.
        /// </summary>
        private bool Before_Customers_Update(Int32 _ccode, Double _total)
        {
            string sql = "";
            sql = "UPDATE customers SET ";
            sql += " cur_recvbl = cur_recvbl + " + _total.ToString();
            sql += " , data_updated = data_updated";
            sql += "  where code = " + _ccode.ToString();

            if (sql != "")
            {
                // Zero affected rows, meaning no such customer, counts as failure.
                if (GVar.Db.ExecuteNonQuery(sql) <= 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 주문처리제거
        /// </summary>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        private bool OrdDel(DataRow _nRow)
        {
            string sql = string.Empty;
            int iMIdx = GMod.ConvertToInt(_nRow["ord_midx"].ToString());
            int iSeq = GMod.ConvertToInt(_nRow["ord_seq"].ToString());
            DataTable dt = null;

            sql = "SELECT b.midx, b.seq";
            sql += " FROM sale_ord_m AS a";
            sql += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
            sql += " WHERE";
            sql += " b.midx = " + iMIdx.ToString();
            sql += " AND b.seq = " + iSeq.ToString();
            dt = GVar.Db.GetDataTable(sql);
            if (dt == null)
            {
                this.SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                return false;
            }

            if (dt.Rows.Count == 0)
            {
                this.SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                return false;
            }

            TableBase tbMst = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
            TableBase tbDet = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC );

            if (((SaleOrderDetTable)tbDet).DeleteRow(iMIdx.ToString(), iSeq.ToString(), true) == false)
            {
                this.SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                return false;
            }

            if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + iMIdx.ToString(), true) == 0)
            {
                ((SaleOrderMstTable)tbMst).DeleteEmptyMaster(iMIdx);
            }

            sql = "DELETE FROM slinker_ord_d";
            sql += " WHERE";
            sql += " midx = " + iMIdx.ToString();
            sql += " AND seq = " + iSeq.ToString();
            GVar.Db.ExecuteNonQuerySilent(sql);

            _nRow["order_trans"] = "미처리";
            _nRow["ord_midx"] = "";
            _nRow["ord_seq"] = "";
            _nRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// 주문처리제거_수정
        /// </summary>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        private bool OrdDel_New(DataRow _nRow)
        {
            // dtList holds the mapped order lines, and dt confirms that each one still exists in
            // the order tables.
            DataTable dt = null;
            DataTable dtList = null;
            string sql = string.Empty;
            string sShoplinkerId = string.Empty;
            string sMallId = string.Empty;
            int iMIdx = 0;
            int iSeq = 0;

            sShoplinkerId = _nRow["shoplinker_order_id"].ToString();
            sMallId = _nRow["mall_order_id"].ToString();

            sql = "SELECT a.midx, a.seq";
            sql += " FROM slinker_ord_d AS a";
            sql += " WHERE";
            sql += " a.shoplinkerid = '" + EscapeSql(sShoplinkerId) + "'";
            sql += " AND a.mallid = '" + EscapeSql(sMallId) + "'";

            // A failed lookup is reported as no mapping.
            dtList = GVar.Db.GetDataTable(sql);
            if (dtList == null)
            {
                this.SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                return false;
            }

            // Several order detail lines can share one mall order, for example set components
            // numbered from seq 1 upward. All of them are removed. Order lines have no
            // closing-date or tax-invoice check before deletion.
            if (dtList.Rows.Count > 0)
            {
                for (int i = 0; i < dtList.Rows.Count; i++)
                {
                    DataRow dtRowList = dtList.Rows[i];
                    dt = null;
                    // Each mapping row gives the midx and seq of one order line.
                    iMIdx = int.Parse(dtRowList["midx"].ToString());
                    iSeq = int.Parse(dtRowList["seq"].ToString());

                    sql = "SELECT b.midx, b.seq";
                    sql += " FROM sale_ord_m AS a";
                    sql += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
                    sql += " WHERE";
                    sql += " b.midx = " + iMIdx.ToString();
                    sql += " AND b.seq = " + iSeq.ToString();
                    dt = GVar.Db.GetDataTable(sql);
                    if (dt == null)
                    {
                        this.SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                        return false;
                    }

                    if (dt.Rows.Count == 0)
                    {
                        this.SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                        return false;
                    }

                    TableBase tbMst = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
                    TableBase tbDet = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

                    // A failed line delete stops the loop with a message. Lines deleted before it
                    // stay deleted.
                    if (((SaleOrderDetTable)tbDet).DeleteRow(iMIdx.ToString(), iSeq.ToString(), true) == false)
                    {
                        this.SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                        return false;
                    }

                    // The remaining order lines under this midx are counted after the delete. The
                    // master is dropped only when none are left.
                    if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + iMIdx.ToString(), true) == 0)
                    {
                        ((SaleOrderMstTable)tbMst).DeleteEmptyMaster(iMIdx);
                    }

                    sql = "DELETE FROM slinker_ord_d";
                    sql += " WHERE";
                    sql += " midx = " + iMIdx.ToString();
                    sql += " AND seq = " + iSeq.ToString();
                    // The mapping row is deleted silently, and its result is not checked.
                    GVar.Db.ExecuteNonQuerySilent(sql);

                    // The order flags are cleared per deleted line. A partial run still shows the
                    // row as unbooked.
                    _nRow["order_trans"] = "미처리";
                    _nRow["ord_midx"] = "";
                    _nRow["ord_seq"] = "";
                    _nRow.AcceptChanges();
                }
            }
            else
            {
                // Having no mapping rows is reported as an error and counted as a failure.
                this.SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks that a query has run, that rows are selected, and that at least one selected row
        /// has a booking.
        /// </summary>
        private bool TransDelValid()
        {
            int iSaleOrOrdSuccessCount = 0;

            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 주문자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            iSaleOrOrdSuccessCount = 0;
            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object n in this.dataGrid1.SelectedItems)
                {
                    DataRow dtRow = ((DataRowView)n).Row;
                    // A row counts if either booking exists. The later delete handles each booking
                    // separately.
                    if (dtRow["sale_midx"].ToString() != "" || dtRow["ord_midx"].ToString() != "")
                    {
                        iSaleOrOrdSuccessCount++;
                    }
                }
            }

            // When no selected row has a booking, the undo stops before the confirmation.
            if (iSaleOrOrdSuccessCount == 0)
            {
                MessageBox.Show("[매출/주문]을 삭제처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }
        #endregion

        #region 운송장번호 조회
        /// <summary>
        /// Enter shows the rows carrying the typed invoice number in a dialog.
        /// </summary>
        private void txtSerchDelivery_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.SerchDelivery();
            }
        }

        /// <summary>
        /// Finds loaded rows by exact invoice number and passes a copy of them to the search
        /// dialog.
        /// </summary>
        private void SerchDelivery()
        {
            DataTable dt = null;
            string sDeliveryNum = string.Empty;

            sDeliveryNum = this.txtSerchDelivery.Text;
            // A blank or whitespace-only entry does nothing. The match itself uses the text as
            // typed, without trimming.
            if (sDeliveryNum.Trim() == string.Empty)
            {
                return;
            }

            if (m_dtTable == null)
            {
                MessageBox.Show("주문자료를 먼저 조회하여 주십시오.", Properties.Resources.Str01055);
                return;
            }
            else
            {
                if (m_dtTable.Rows.Count == 0)
                {
                    MessageBox.Show("주문자료를 먼저 조회하여 주십시오.", Properties.Resources.Str01055);
                    return;
                }

            }

            // The invoice number is matched exactly in the loaded rows. Single quotes are doubled
            // for the DataTable filter syntax.
            DataRow[] drRow = m_dtTable.Select(" delivery_invoice = '" + sDeliveryNum.Replace("'", "''") + "'");
            if (drRow.Length == 0)
            {
                MessageBox.Show("해당 송장번호로 조회된 주문내역이 없습니다.", Properties.Resources.Str01055);
                return;
            }

            // The result is a copy of the matching rows with an extra empty bcodeyn column. The
            // dialog gets this copy, not the grid rows.
            dt = m_dtTable.Clone();
            // bcodeyn exists only in this copy and starts empty.
            dt.Columns.Add(new DataColumn("bcodeyn", typeof(string)));
            foreach (DataRow n in drRow)
            {
                DataRow drRow_New = dt.NewRow();
                // Columns are copied by name. Columns not listed, such as set_yn, stay unset in
                // the copy.
                drRow_New["shoplinker_order_id"] = n["shoplinker_order_id"];
                drRow_New["mall_order_id"] = n["mall_order_id"];
                drRow_New["mall_name"] = n["mall_name"];
                drRow_New["baesong_status"] = n["baesong_status"];
                drRow_New["order_name"] = n["order_name"];
                drRow_New["order_tel"] = n["order_tel"];
                drRow_New["order_cel"] = n["order_cel"];
                drRow_New["order_email"] = n["order_email"];
                drRow_New["receive"] = n["receive"];
                drRow_New["receive_tel"] = n["receive_tel"];
                drRow_New["receive_cel"] = n["receive_cel"];
                drRow_New["receive_zipcode"] = n["receive_zipcode"];
                drRow_New["receive_addr"] = n["receive_addr"];
                drRow_New["baesong_type"] = n["baesong_type"];
                drRow_New["baesong_bi"] = n["baesong_bi"];
                drRow_New["delivery_msg"] = n["delivery_msg"];
                drRow_New["order_product_id"] = n["order_product_id"];
                drRow_New["shoplinker_product_id"] = n["shoplinker_product_id"];
                drRow_New["partner_product_id"] = n["partner_product_id"];
                drRow_New["product_name"] = n["product_name"];
                drRow_New["quantity"] = n["quantity"];
                drRow_New["order_price"] = n["order_price"];
                drRow_New["sale_price"] = n["sale_price"];
                drRow_New["supply_price"] = n["supply_price"];
                drRow_New["sku"] = n["sku"];
                drRow_New["orderdate"] = n["orderdate"];
                drRow_New["order_reg_date"] = n["order_reg_date"];
                drRow_New["delivery_invoice"] = n["delivery_invoice"];
                drRow_New["seller_id"] = n["seller_id"];
                drRow_New["only_sku"] = n["only_sku"];
                drRow_New["add_sku"] = n["add_sku"];
                drRow_New["mall_id"] = n["mall_id"];
                drRow_New["dis_price_mall"] = n["dis_price_mall"];
                drRow_New["dis_price_seller"] = n["dis_price_seller"];
                drRow_New["dis_price_coupon"] = n["dis_price_coupon"];
                drRow_New["dis_price_point"] = n["dis_price_point"];
                drRow_New["distribution_delivery"] = n["distribution_delivery"];
                drRow_New["sku_match_code"] = n["sku_match_code"];
                drRow_New["sku_barcode"] = n["sku_barcode"];
                drRow_New["order_customs_number"] = n["order_customs_number"];
                drRow_New["order_input_type"] = n["order_input_type"];
                drRow_New["supply_id"] = n["supply_id"];
                drRow_New["delivery"] = n["delivery"];
                drRow_New["order_user_id"] = n["order_user_id"];
                drRow_New["crspik_use"] = n["crspik_use"];
                drRow_New["ship_no"] = n["ship_no"];
                drRow_New["exchange_order_yn"] = n["exchange_order_yn"];
                drRow_New["order_main_key"] = n["order_main_key"];
                drRow_New["pan_type"] = n["pan_type"];
                drRow_New["channel_type"] = n["channel_type"];
                drRow_New["sale_midx"] = n["sale_midx"];
                drRow_New["sale_seq"] = n["sale_seq"];
                drRow_New["ord_midx"] = n["ord_midx"];
                drRow_New["ord_seq"] = n["ord_seq"];
                drRow_New["sale_trans"] = n["sale_trans"];
                drRow_New["order_trans"] = n["order_trans"];
                drRow_New["prodcode"] = n["prodcode"];
                drRow_New["prodname"] = n["prodname"];
                drRow_New["prodnorm"] = n["prodnorm"];
                drRow_New["prodcode2"] = n["prodcode2"];
                drRow_New["loadplace"] = n["loadplace"];
                drRow_New["saleprice"] = n["saleprice"];
                drRow_New["buyprice"] = n["buyprice"];
                drRow_New["bcodeyn"] = "";
                dt.Rows.Add(drRow_New);
            }

            // The dialog works on the copy, so this method passes none of its changes back to
            // m_dtTable.
            SLinkerSerchDeliveryDialog dialog = new SLinkerSerchDeliveryDialog();
            dialog.m_dtTable = dt;
            dialog.Owner = this.Owner;
            dialog.ShowDialog();
        }
        #endregion

        /// <summary>
        /// Builds a three-row order table in memory with the columns the screen reads. It then runs
        /// the table through the same steps as RefreshSheet, without calling SLOrderList.
        /// </summary>
        private void btnQuery_Test_Click(object sender, RoutedEventArgs e)
        {
            // Numeric columns are double, dates are DateTime and set_yn is int. The casts in the
            // booking and detail code rely on these types.
            DataTable dtTable = new DataTable();
            dtTable.Columns.Add(new DataColumn("shoplinker_order_id", typeof(string)));
            dtTable.Columns.Add(new DataColumn("mall_order_id", typeof(string)));
            dtTable.Columns.Add(new DataColumn("mall_name", typeof(string)));
            dtTable.Columns.Add(new DataColumn("baesong_status", typeof(string)));
            dtTable.Columns.Add(new DataColumn("order_name", typeof(string)));
            dtTable.Columns.Add(new DataColumn("order_tel", typeof(string)));
            dtTable.Columns.Add(new DataColumn("order_cel", typeof(string)));
            dtTable.Columns.Add(new DataColumn("order_email", typeof(string)));
            dtTable.Columns.Add(new DataColumn("receive", typeof(string)));
            dtTable.Columns.Add(new DataColumn("receive_tel", typeof(string)));
            dtTable.Columns.Add(new DataColumn("receive_cel", typeof(string)));
            dtTable.Columns.Add(new DataColumn("receive_zipcode", typeof(string)));
            dtTable.Columns.Add(new DataColumn("receive_addr", typeof(string)));
            dtTable.Columns.Add(new DataColumn("baesong_type", typeof(string)));
            dtTable.Columns.Add(new DataColumn("baesong_bi", typeof(double)));
            dtTable.Columns.Add(new DataColumn("delivery_msg", typeof(string)));
            dtTable.Columns.Add(new DataColumn("order_product_id", typeof(string)));
            dtTable.Columns.Add(new DataColumn("shoplinker_product_id", typeof(string)));
            dtTable.Columns.Add(new DataColumn("partner_product_id", typeof(string)));
            dtTable.Columns.Add(new DataColumn("product_name", typeof(string)));
            dtTable.Columns.Add(new DataColumn("quantity", typeof(double)));
            dtTable.Columns.Add(new DataColumn("order_price", typeof(double)));
            dtTable.Columns.Add(new DataColumn("sale_price", typeof(double)));
            dtTable.Columns.Add(new DataColumn("supply_price", typeof(double)));
            dtTable.Columns.Add(new DataColumn("sku", typeof(string)));
            dtTable.Columns.Add(new DataColumn("orderdate", typeof(DateTime)));
            dtTable.Columns.Add(new DataColumn("order_reg_date", typeof(DateTime)));
            dtTable.Columns.Add(new DataColumn("delivery_invoice", typeof(string)));
            dtTable.Columns.Add(new DataColumn("order_seq", typeof(string)));
            dtTable.Columns.Add(new DataColumn("seller_id", typeof(string)));
            dtTable.Columns.Add(new DataColumn("only_sku", typeof(string)));
            dtTable.Columns.Add(new DataColumn("add_sku", typeof(string)));
            dtTable.Columns.Add(new DataColumn("mall_id", typeof(string)));
            dtTable.Columns.Add(new DataColumn("dis_price_mall", typeof(double)));
            dtTable.Columns.Add(new DataColumn("dis_price_seller", typeof(double)));
            dtTable.Columns.Add(new DataColumn("dis_price_coupon", typeof(double)));
            dtTable.Columns.Add(new DataColumn("dis_price_point", typeof(double)));
            dtTable.Columns.Add(new DataColumn("distribution_delivery", typeof(string)));
            dtTable.Columns.Add(new DataColumn("sku_match_code", typeof(string)));
            dtTable.Columns.Add(new DataColumn("sku_barcode", typeof(string)));
            dtTable.Columns.Add(new DataColumn("order_customs_number", typeof(string)));
            dtTable.Columns.Add(new DataColumn("order_input_type", typeof(string)));
            dtTable.Columns.Add(new DataColumn("supply_id", typeof(string)));
            dtTable.Columns.Add(new DataColumn("delivery", typeof(string)));
            dtTable.Columns.Add(new DataColumn("order_user_id", typeof(string)));
            dtTable.Columns.Add(new DataColumn("crspik_use", typeof(string)));
            dtTable.Columns.Add(new DataColumn("ship_no", typeof(string)));
            dtTable.Columns.Add(new DataColumn("deal_no", typeof(string)));
            dtTable.Columns.Add(new DataColumn("exchange_order_yn", typeof(string)));
            dtTable.Columns.Add(new DataColumn("order_main_key", typeof(string)));
            dtTable.Columns.Add(new DataColumn("pan_type", typeof(string)));
            dtTable.Columns.Add(new DataColumn("channel_type", typeof(string)));
            dtTable.Columns.Add(new DataColumn("total_count", typeof(string)));
            dtTable.Columns.Add(new DataColumn("total_page", typeof(string)));
            dtTable.Columns.Add(new DataColumn("total_standard_count", typeof(string)));
            dtTable.Columns.Add(new DataColumn("currently_page", typeof(string)));
            dtTable.Columns.Add(new DataColumn("currently_count", typeof(string)));
            dtTable.Columns.Add(new DataColumn("sale_midx", typeof(string)));
            dtTable.Columns.Add(new DataColumn("sale_seq", typeof(string)));
            dtTable.Columns.Add(new DataColumn("ord_midx", typeof(string)));
            dtTable.Columns.Add(new DataColumn("ord_seq", typeof(string)));
            dtTable.Columns.Add(new DataColumn("sale_trans", typeof(string)));
            dtTable.Columns.Add(new DataColumn("order_trans", typeof(string)));
            dtTable.Columns.Add(new DataColumn("prodcode", typeof(string)));
            dtTable.Columns.Add(new DataColumn("prodname", typeof(string)));
            dtTable.Columns.Add(new DataColumn("prodnorm", typeof(string)));
            dtTable.Columns.Add(new DataColumn("prodcode2", typeof(string)));
            dtTable.Columns.Add(new DataColumn("loadplace", typeof(string)));
            dtTable.Columns.Add(new DataColumn("saleprice", typeof(double)));
            dtTable.Columns.Add(new DataColumn("buyprice", typeof(double)));
            dtTable.Columns.Add(new DataColumn("set_yn", typeof(int)));
            DataRow dtRow = dtTable.NewRow();
            dtRow["shoplinker_order_id"] = "1234";
            dtRow["mall_order_id"] = "1234";
            dtRow["mall_name"] = "옥션";
            dtRow["baesong_status"] = "배송";
            dtRow["order_name"] = "테스트";
            dtRow["order_tel"] = "010-0000-0000";
            dtRow["order_cel"] = "010-0000-0000";
            dtRow["order_email"] = "tester@mail.example";
            dtRow["receive"] = "홍길동";
            dtRow["receive_tel"] = "010-0000-0000";
            dtRow["receive_cel"] = "010-0000-0000";
            dtRow["receive_zipcode"] = "1111";
            dtRow["receive_addr"] = "대구시 북구";
            dtRow["baesong_type"] = "무료";
            dtRow["baesong_bi"] = 3000;
            dtRow["delivery_msg"] = "없음";
            dtRow["order_product_id"] = "6978";
            dtRow["shoplinker_product_id"] = "prd130518171";
            dtRow["partner_product_id"] = "000002";
            dtRow["product_name"] = "상품44";
            dtRow["quantity"] = 1;
            dtRow["order_price"] = 5000;
            dtRow["sale_price"] = 5000;
            dtRow["supply_price"] = 5000;
            dtRow["sku"] = "세트테스트";
            dtRow["orderdate"] = DateTime.Now;
            dtRow["order_reg_date"] = DateTime.Now;
            dtRow["delivery_invoice"] = "8801067383707";
            dtRow["seller_id"] = "ralnetia";
            dtRow["only_sku"] = "";
            dtRow["add_sku"] = "";
            dtRow["mall_id"] = "";
            dtRow["dis_price_mall"] = 0;
            dtRow["dis_price_seller"] = 0;
            dtRow["dis_price_coupon"] = 0;
            dtRow["dis_price_point"] = 0;
            dtRow["distribution_delivery"] = "";
            dtRow["sku_match_code"] = "000002";
            dtRow["sku_barcode"] = "";
            dtRow["order_customs_number"] = "";
            dtRow["order_input_type"] = "001";
            dtRow["supply_id"] = "";
            dtRow["delivery"] = "delv0001";
            dtRow["order_user_id"] = "";
            dtRow["crspik_use"] = "";
            dtRow["ship_no"] = "";
            dtRow["exchange_order_yn"] = "";
            dtRow["order_main_key"] = "";
            dtRow["pan_type"] = "";
            dtRow["channel_type"] = "";
            dtRow["sale_midx"] = "";
            dtRow["sale_seq"] = "";
            dtRow["ord_midx"] = "";
            dtRow["ord_seq"] = "";
            dtRow["sale_trans"] = "";
            dtRow["order_trans"] = "";
            dtRow["prodcode"] = "";
            dtRow["prodname"] = "";
            dtRow["prodnorm"] = "";
            dtRow["prodcode2"] = "";
            dtRow["loadplace"] = "";
            dtRow["saleprice"] = 0;
            dtRow["buyprice"] = 0;
            dtRow["set_yn"] = 0;
            dtTable.Rows.Add(dtRow);
            // The second and third rows share sku_match_code, product name and option, so one
            // product lookup fills both of them.
            DataRow dtRow2 = dtTable.NewRow();
            dtRow2["shoplinker_order_id"] = "12345";
            dtRow2["mall_order_id"] = "12345";
            dtRow2["mall_name"] = "옥션";
            dtRow2["baesong_status"] = "배송";
            dtRow2["order_name"] = "테스트";
            dtRow2["order_tel"] = "010-0000-0000";
            dtRow2["order_cel"] = "010-0000-0000";
            dtRow2["order_email"] = "tester@mail.example";
            dtRow2["receive"] = "홍길동";
            dtRow2["receive_tel"] = "010-0000-0000";
            dtRow2["receive_cel"] = "010-0000-0000";
            dtRow2["receive_zipcode"] = "1111";
            dtRow2["receive_addr"] = "대구시 북구";
            dtRow2["baesong_type"] = "무료";
            dtRow2["baesong_bi"] = 3000;
            dtRow2["delivery_msg"] = "없음";
            dtRow2["order_product_id"] = "6977";
            dtRow2["shoplinker_product_id"] = "prd130517996";
            dtRow2["partner_product_id"] = "000001";
            dtRow2["product_name"] = "상품_변경합니다.4";
            dtRow2["quantity"] = 1;
            dtRow2["order_price"] = 5000;
            dtRow2["sale_price"] = 5000;
            dtRow2["supply_price"] = 5000;
            dtRow2["sku"] = "상품_변경합니다.4";
            dtRow2["orderdate"] = DateTime.Now;
            dtRow2["order_reg_date"] = DateTime.Now;
            dtRow2["delivery_invoice"] = "8801067383707";
            dtRow2["seller_id"] = "ralnetia";
            dtRow2["only_sku"] = "";
            dtRow2["add_sku"] = "";
            dtRow2["mall_id"] = "";
            dtRow2["dis_price_mall"] = 0;
            dtRow2["dis_price_seller"] = 0;
            dtRow2["dis_price_coupon"] = 0;
            dtRow2["dis_price_point"] = 0;
            dtRow2["distribution_delivery"] = "";
            dtRow2["sku_match_code"] = "000001";
            dtRow2["sku_barcode"] = "";
            dtRow2["order_customs_number"] = "";
            dtRow2["order_input_type"] = "001";
            dtRow2["supply_id"] = "";
            dtRow2["delivery"] = "delv0001";
            dtRow2["order_user_id"] = "";
            dtRow2["crspik_use"] = "";
            dtRow2["ship_no"] = "";
            dtRow2["exchange_order_yn"] = "";
            dtRow2["order_main_key"] = "";
            dtRow2["pan_type"] = "";
            dtRow2["channel_type"] = "";
            dtRow2["sale_midx"] = "";
            dtRow2["sale_seq"] = "";
            dtRow2["ord_midx"] = "";
            dtRow2["ord_seq"] = "";
            dtRow2["sale_trans"] = "";
            dtRow2["order_trans"] = "";
            dtRow2["prodcode"] = "";
            dtRow2["prodname"] = "";
            dtRow2["prodnorm"] = "";
            dtRow2["prodcode2"] = "";
            dtRow2["loadplace"] = "";
            dtRow2["saleprice"] = 0;
            dtRow2["buyprice"] = 0;
            dtRow2["set_yn"] = 0;
            dtTable.Rows.Add(dtRow2);
            // All three rows share one invoice number, so an invoice booking targets them
            // together.
            DataRow dtRow3 = dtTable.NewRow();
            dtRow3["shoplinker_order_id"] = "123456";
            dtRow3["mall_order_id"] = "123456";
            dtRow3["mall_name"] = "옥션";
            dtRow3["baesong_status"] = "배송";
            dtRow3["order_name"] = "테스트";
            dtRow3["order_tel"] = "010-0000-0000";
            dtRow3["order_cel"] = "010-0000-0000";
            dtRow3["order_email"] = "tester@mail.example";
            dtRow3["receive"] = "홍길동";
            dtRow3["receive_tel"] = "010-0000-0000";
            dtRow3["receive_cel"] = "010-0000-0000";
            dtRow3["receive_zipcode"] = "1111";
            dtRow3["receive_addr"] = "대구시 북구";
            dtRow3["baesong_type"] = "무료";
            dtRow3["baesong_bi"] = 3000;
            dtRow3["delivery_msg"] = "없음";
            dtRow3["order_product_id"] = "6977";
            dtRow3["shoplinker_product_id"] = "prd130517996";
            dtRow3["partner_product_id"] = "000001";
            dtRow3["product_name"] = "상품_변경합니다.4";
            dtRow3["quantity"] = 1;
            dtRow3["order_price"] = 5000;
            dtRow3["sale_price"] = 5000;
            dtRow3["supply_price"] = 5000;
            dtRow3["sku"] = "상품_변경합니다.4";
            dtRow3["orderdate"] = DateTime.Now;
            dtRow3["order_reg_date"] = DateTime.Now;
            dtRow3["delivery_invoice"] = "8801067383707";
            dtRow3["seller_id"] = "ralnetia";
            dtRow3["only_sku"] = "";
            dtRow3["add_sku"] = "";
            dtRow3["mall_id"] = "";
            dtRow3["dis_price_mall"] = 0;
            dtRow3["dis_price_seller"] = 0;
            dtRow3["dis_price_coupon"] = 0;
            dtRow3["dis_price_point"] = 0;
            dtRow3["distribution_delivery"] = "";
            dtRow3["sku_match_code"] = "000001";
            dtRow3["sku_barcode"] = "";
            dtRow3["order_customs_number"] = "";
            dtRow3["order_input_type"] = "001";
            dtRow3["supply_id"] = "";
            dtRow3["delivery"] = "delv0001";
            dtRow3["order_user_id"] = "";
            dtRow3["crspik_use"] = "";
            dtRow3["ship_no"] = "";
            dtRow3["exchange_order_yn"] = "";
            dtRow3["order_main_key"] = "";
            dtRow3["pan_type"] = "";
            dtRow3["channel_type"] = "";
            dtRow3["sale_midx"] = "";
            dtRow3["sale_seq"] = "";
            dtRow3["ord_midx"] = "";
            dtRow3["ord_seq"] = "";
            dtRow3["sale_trans"] = "";
            dtRow3["order_trans"] = "";
            dtRow3["prodcode"] = "";
            dtRow3["prodname"] = "";
            dtRow3["prodnorm"] = "";
            dtRow3["prodcode2"] = "";
            dtRow3["loadplace"] = "";
            dtRow3["saleprice"] = 0;
            dtRow3["buyprice"] = 0;
            dtRow3["set_yn"] = 0;
            dtTable.Rows.Add(dtRow3);

            // The sample rows go through the same mapping check, product fill and filter as a real
            // query.
            m_dtTable = dtTable.Copy();

            if (m_dtTable != null)
            {
                if (m_dtTable.Rows.Count > 0)
                {
                    WaitDialog waitDialog = new WaitDialog(this.Owner, "매출/주문 매핑 점검중...");
                    for (int i = 0; i < m_dtTable.Rows.Count; ++i)
                    {
                        DataRow dtRowTable = m_dtTable.Rows[i];
                        CheckSyncMain(dtRowTable);
                    }

                    m_dtTable.AcceptChanges();

                    waitDialog.Close();
                }
            }

            SetProdViewDetail_Main();
            SearchTrans();

            // The table is bound last, as in RefreshSheet.
            this.dataGrid1.ItemsSource = m_dtTable;
        }

        /// <summary>
        /// Narrows m_dtTable to the rows that match the sale and order booked-state combos.
        /// </summary>
        private void SearchTrans()
        {
            DataTable dt = null;
            string sWhere = string.Empty;

            // With both combos at index 0 nothing is filtered. Otherwise m_dtTable is replaced by
            // the filtered copy, so actions after the query work only on the visible rows.
            if (this.cmbSaleYn.SelectedIndex > 0 || this.cmbOrdYn.SelectedIndex > 0)
            { 
                sWhere = string.Empty;

                sWhere += "1 = 1";

                if (this.cmbSaleYn.SelectedIndex == 0 && this.cmbOrdYn.SelectedIndex == 1)
                    sWhere += "AND order_trans = '처리'";
                else if (this.cmbSaleYn.SelectedIndex == 0 && this.cmbOrdYn.SelectedIndex == 2)
                    sWhere += "AND order_trans = '미처리'";
                else if (this.cmbSaleYn.SelectedIndex == 1 && this.cmbOrdYn.SelectedIndex == 0)
                    sWhere += "AND sale_trans = '처리'";
                else if (this.cmbSaleYn.SelectedIndex == 1 && this.cmbOrdYn.SelectedIndex == 1)
                    sWhere += "AND (sale_trans = '처리' or order_trans = '처리') ";
                else if (this.cmbSaleYn.SelectedIndex == 1 && this.cmbOrdYn.SelectedIndex == 2)
                    sWhere += "AND (sale_trans = '처리' or order_trans = '미처리') ";
                else if (this.cmbSaleYn.SelectedIndex == 2 && this.cmbOrdYn.SelectedIndex == 0)
                    sWhere += "AND sale_trans = '미처리'";
                else if (this.cmbSaleYn.SelectedIndex == 2 && this.cmbOrdYn.SelectedIndex == 1)
                    sWhere += "AND (sale_trans = '미처리' or order_trans = '처리') ";
                else if (this.cmbSaleYn.SelectedIndex == 2 && this.cmbOrdYn.SelectedIndex == 2)
                    sWhere += "AND (sale_trans = '미처리' or order_trans = '미처리') ";

                if (m_dtTable != null)
                {
                    if (m_dtTable.Rows.Count > 0)
                    {
                        // The clone keeps the columns, and matching rows are imported with their
                        // values.
                        dt = m_dtTable.Clone();

                        DataRow[] drSelected;
                        // The filter is applied to the in-memory table after the mapping check has
                        // set sale_trans and order_trans.
                        drSelected = m_dtTable.Select(sWhere);
                        if (drSelected.Length > 0)
                        {
                            for (int i = 0; i < drSelected.Length; ++i)
                            {
                                DataRow drRow = drSelected[i];
                                dt.ImportRow(drRow);
                            }
                        }
                    }

                    // dt stays null for an empty table, and the original is then kept.
                    if (dt != null)
                    {
                        if (m_dtTable != null)
                        {
                            m_dtTable.Dispose();
                        }

                        // The copy replaces the live table, and RefreshSheet then binds it to the
                        // grid.
                        m_dtTable = dt.Copy();
                    }
                }
            }
        }

        /// <summary>
        /// Saves the sale filter index and requeries. A wider filter needs a fresh fetch, because
        /// SearchTrans has already replaced m_dtTable.
        /// </summary>
        private void cmbSaleYn_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbSaleYn.Items.Count == 0)
                return;

            m_cfgForm.SetValue("cmbSaleYn", this.cmbSaleYn.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Does the same for the order filter index.
        /// </summary>
        private void cmbOrdYn_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbOrdYn.Items.Count == 0)
                return;

            m_cfgForm.SetValue("cmbOrdYn", this.cmbOrdYn.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        #region SetExcel
        /// <summary>
        /// Exports the grid with each set row expanded into its component rows, then restores the
        /// grid binding.
        /// </summary>
        private void SetExcel()
        {
            string sql = string.Empty;
            DataTable dt = null;

            if (m_dtTable != null)
            {
                if (m_dtTable.Rows.Count > 0)
                {                    
                    //세트구성상품일경우 세트구성상품내보내기를 선택했으면 수량을 구성품수량을 곱셈하여 처리                    
                    string sScode = string.Empty;
                    DataTable dtSet = null;

                    //세트상품 내보내기 옵션에 따른 입출고창고
                    sScode = GVar.Db.ExecuteScalar("SELECT MIN(a.scode) AS scode FROM office_x_storehouse AS a WHERE a.ocode = " + GVar.ConfigDB.GetValue("샵링커관할사업장", "1"), true);
                    if (sScode == "")
                    {
                        sScode = "1";
                    }

                    dt = m_dtTable.Clone();
                    foreach (DataRow drRow in m_dtTable.Rows)
                    {
                        // A set row expands into one export row per component, but only when the
                        // product details were filled in. Without prodcode the row is exported as
                        // it stands.
                        if (drRow["set_yn"].ToString() == "1" && drRow["prodcode"].ToString() != "")
                        {
                            dtSet = null;

                            // Each component carries its names, prices and load place, plus
                            // child_qty from product_set.
                            sql = "SELECT a.code AS prodcode, a.name AS prodname, a.norm AS prodnorm, a.code2 as prodcode2, IFNULL(c.loadplace,'') AS loadplace, b.saleprice, b.buyprice";
                            sql += " , a.tax_yn, a.packqty, a.bowlpackqty, a.set_yn, s.child_qty";
                            sql += " FROM product_set AS s";
                            sql += " INNER JOIN product_m AS a ON s.child_pcode = a.code";
                            sql += " INNER JOIN product_d as b on a.code = b.pcode AND b.ocode = " + int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1")).ToString();
                            sql += " LEFT JOIN product_loadplace AS c ON a.code = c.pcode AND c.ocode = " + int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1")).ToString();                            
                            sql += " AND c.scode = " + sScode; //0으로 검색할 경우 등록되어있으나 0값으로 등록된 자료가 없어서 조회되지 않는 오류발생
                            sql += " WHERE";
                            // The parent is the product code filled in by the detail lookup.
                            sql += " s.parent_pcode = " + drRow["prodcode"].ToString();

                            sql += " ORDER BY s.child_seq ASC";
                            dtSet = GVar.Db.GetDataTable(sql);

                            if (dtSet != null)
                            {
                                if (dtSet.Rows.Count > 0)
                                {
                                    foreach (DataRow drSetRow in dtSet.Rows)
                                    {
                                        DataRow drNew = dt.NewRow();
                                        // The component row starts as a copy of all the order
                                        // values, then takes the component's product fields.
                                        drNew.ItemArray = drRow.ItemArray.Clone() as object[];
                                        drNew["prodcode"] = drSetRow["prodcode"].ToString();
                                        drNew["prodname"] = drSetRow["prodname"].ToString();
                                        drNew["loadplace"] = drSetRow["loadplace"].ToString();
                                        drNew["prodcode2"] = drSetRow["prodcode2"].ToString();
                                        drNew["prodnorm"] = drSetRow["prodnorm"].ToString();
                                        drNew["saleprice"] = (double)drSetRow["saleprice"];
                                        drNew["buyprice"] = (double)drSetRow["buyprice"];
                                        // The component quantity is the order quantity times the
                                        // component count. For example, 2 × 3 = 6.
                                        drNew["quantity"] = (double)drRow["quantity"] * (double)drSetRow["child_qty"];
                                        dt.Rows.Add(drNew);
                                    }
                                }
                                else
                                {
                                    // A set with no components, or a failed query, keeps the order
                                    // row unchanged in the export.
                                    dt.ImportRow(drRow);
                                }
                            }
                            else
                            {
                                dt.ImportRow(drRow);
                            }
                        }
                        else
                        {
                            dt.ImportRow(drRow);
                        }
                    }

                    // The grid is bound to the expanded table only for the export, then bound back
                    // to m_dtTable so that later actions see the original rows.
                    this.dataGrid1.ItemsSource = dt;
                    // The export reads the grid, which at this point is bound to the expanded
                    // table.
                    GMod.ExportToExcel(dataGrid1);
                    dt = null;
                    this.dataGrid1.ItemsSource = m_dtTable;
                }
                else
                {
                    // An empty table is exported as the grid shows it.
                    GMod.ExportToExcel(dataGrid1);
                }
            }
            else
            {
                GMod.ExportToExcel(dataGrid1);
            }
        }

        #endregion
        #endregion
        #endregion
    }
}
