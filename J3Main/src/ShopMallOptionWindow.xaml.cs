/*
 * Edits shop-mall options that are stored as key/value strings in the configuration database, and
 * maintains a grid of customer mapping pairs, each linking an order customer (sccode) to a mapped
 * customer (bccode). LoadSettings fills each option control and stores its starting value in the
 * control's Tag. IsChanged compares live values against those Tags, and SaveSettings writes the
 * values back, with checkboxes stored as "1" or "0". For the grid, RefreshData loads m_dtTable and
 * appends a placeholder row with code -1. The cell validators pick customers through a finder
 * window and check them with count queries. CellValueChanged then inserts or updates a row once
 * both customers are set, and DelSync removes selected pairs from the database and then from
 * m_dtTable.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjWpfForms;
using MjWpfControls;

using DevExpress.Xpf.Grid;
using DevExpress.Data;
using DevExpress.Xpf.Editors;

using J3Main.DbObject;
using J3Main.Modules;


namespace J3Main
{
    ///-------------------------------------------------------------------------------
    /// <summary>
    ///     쇼핑몰 기타설정
    /// </summary>
    ///
    public partial class ShopMallOptionWindow : Window
    {
        /// <summary>
        /// Helper that performs row-level insert, update and delete for the mapping table; Save and
        /// DataDelete go through it.
        /// </summary>
        private ShopCustSyncTable m_dbObject = null;
        /// <summary>
        /// Per-user form configuration; the grid configuration below is keyed by this object's ID,
        /// so it must exist first.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm = null;
        private MjLib.IConfigManager m_cfgGrid = null;
        /// <summary>
        /// Grid data source, replaced on every RefreshData. Each rebuild adds a placeholder row
        /// with code -1 at the end.
        /// </summary>
        private DataTable m_dtTable = null;

        /// <summary>
        /// Field names that Tab navigation stops on. InitSpread sets it, and IsTabStopColumn reads
        /// it, so InitSpread must run before RefreshData.
        /// </summary>
        private string[] m_gridTabStops = null;


        public ShopMallOptionWindow()
        {
            InitializeComponent();
            // Mapping rows are written through this object with the shared database connection.
            m_dbObject = new ShopCustSyncTable(GVar.Db);
            //콘피그매니저
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // Uses m_cfgForm's ID, so this must follow the line above.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any settings or grid rows
            // are loaded.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false) {
                Close();
                return;
            }

            // The grid must be styled and the tab stops set before RefreshData picks the first tab
            // column.
            InitSpread();
            InitControls();

            Cursor = Cursors.Wait;
            // Passing false skips the code = -1 filter, so all mappings load, narrowed only by any
            // preset customer filters.
            RefreshData(false);
            Cursor = Cursors.Arrow;
        }

        //---------------------------------------------------------------------
        //그리드 초기화
        //---------------------------------------------------------------------
        private void InitSpread()
        {
            // Applies the shared grid style and saved layout from m_cfgGrid; the layout is saved
            // again in Window_Closing.
            dataGrid_sync.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);

            // Only the two customer-name columns take Tab stops; code and audit columns are
            // skipped.
            m_gridTabStops = new string[] { "scomp_name", "bcomp_name" };
        }

        //---------------------------------------------------------------------
        //창 종료 취소
        //---------------------------------------------------------------------
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The prompt appears only when the window is not being closed by a successful save
            // (DialogResult true) and some option differs from its Tag. Answering No cancels the
            // close; otherwise the window and grid layouts are saved.
            if (DialogResult != true && IsChanged() == true) {
                if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No) {
                    e.Cancel = true;
                    return;
                }
            }
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid_sync.MjSaveLayout();
        }

        //---------------------------------------------------------------------
        //키보드 인식
        //---------------------------------------------------------------------
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys acts as a click on the save button; Ctrl+F2 and other
            // combinations pass through.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                ControlsUtil.PerformClick(btnSave); e.Handled = true;
                return;
            }
        }

        //-----------------------------------------------------------------------------
        //  저장
        //-----------------------------------------------------------------------------
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With nothing changed, the user gets a notice and the window stays open. After a
            // successful save, setting DialogResult closes the window and also skips the
            // unsaved-changes prompt in Window_Closing.
            if (IsChanged() == false) {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }
            if (SaveSettings() == false) {
                return;
            }
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
            DialogResult = true;
        }

        //-------------------------------------------------------------
        //컨트롤들의 초기화
        //-------------------------------------------------------------
        private bool InitControls()
        {
            // Always returns true; the result depends only on LoadSettings finishing.
            LoadSettings();
            return true;
        }

        //-------------------------------------------------------------
        //환경설정 불러오기
        //-------------------------------------------------------------
        private void LoadSettings()
        {
            //쇼핑몰 루트 URL
            txtShopMallUrl.Text = GVar.ConfigDB.GetValue("쇼핑몰_루트URL", "");
            // Each control's Tag keeps its loaded value, and IsChanged and SaveSettings compare
            // against it. A checkbox is checked only when the stored value is exactly "1"; a
            // missing key falls back to "0" and leaves it unchecked. The bool assigned to
            // IsChecked boxes as a plain bool in Tag, so the (bool) casts in IsChanged succeed.
            txtShopMallUrl.Tag = txtShopMallUrl.Text;
            //SMS입금안내전송
            chkReceiveSmsYn.IsChecked = GVar.ConfigDB.GetValue("쇼핑몰_SMS입금안내전송", "0") == "1";
            chkReceiveSmsYn.Tag = chkReceiveSmsYn.IsChecked;
            //SMS배송안내전송
            chkDeliverSmsYn.IsChecked = GVar.ConfigDB.GetValue("쇼핑몰_SMS배송안내전송", "0") == "1";
            chkDeliverSmsYn.Tag = chkDeliverSmsYn.IsChecked;
            //MAIL입금안내전송
            chkReceiveMailYn.IsChecked = GVar.ConfigDB.GetValue("쇼핑몰_MAIL입금안내전송", "0") == "1";
            chkReceiveMailYn.Tag = chkReceiveMailYn.IsChecked;
            //MAIL배송안내전송
            chkDeliverMailYn.IsChecked = GVar.ConfigDB.GetValue("쇼핑몰_MAIL배송안내전송", "0") == "1";
            chkDeliverMailYn.Tag = chkDeliverMailYn.IsChecked;
            //미입금주문완납처리
            chkNoPayExportYn.IsChecked = GVar.ConfigDB.GetValue("쇼핑몰_미입금주문완납처리", "0") == "1";
            chkNoPayExportYn.Tag = chkNoPayExportYn.IsChecked;
            //미납처리시내역삭제
            chkDelSaleReceive.IsChecked = GVar.ConfigDB.GetValue("쇼핑몰_미납처리시내역삭제", "0") == "1";
            chkDelSaleReceive.Tag = chkDelSaleReceive.IsChecked;
            //쇼핑몰 기본 단가 콤보박스
            MultpriceTable.GetFillComboBoxMultiPrice(cmbBaseMutilPriceNo, BizMode.SALE, -1);
            // The stored value is the combo's index, not a price number, and the combo is filled
            // just above so the index can resolve. Tag keeps the index as a string, and
            // comparisons are string to string.
            cmbBaseMutilPriceNo.SelectedIndex = GMod.ConvertToInt(GVar.ConfigDB.GetValue("shop_basic_multi_price_no", "0"));
            cmbBaseMutilPriceNo.Tag = cmbBaseMutilPriceNo.SelectedIndex.ToString();
            //완납시매핑거래처사용
            chkCustSyncYn.IsChecked = GVar.ConfigDB.GetValue("쇼핑몰_완납시매핑거래처사용", "0") == "1";
            chkCustSyncYn.Tag = chkCustSyncYn.IsChecked;
            //완납시포인트내역선입금처리
            chkNoPayPointYn.IsChecked = GVar.ConfigDB.GetValue("쇼핑몰_완납시포인트내역선입금처리", "0") == "1";
            chkNoPayPointYn.Tag = chkNoPayPointYn.IsChecked;

            // These two options only appear when unpaid-order completion is on.
            // chkNoPayExportYn_Click applies the same rule, and hidden boxes keep their loaded
            // values and are still saved.
            if (chkNoPayExportYn.IsChecked == true) {
                chkNoPayPointYn.Visibility = Visibility.Visible;
                chkDeliveryUpdate.Visibility = Visibility.Visible;
            }
            else {
                chkNoPayPointYn.Visibility = Visibility.Collapsed;
                chkDeliveryUpdate.Visibility = Visibility.Collapsed;
            }
            chkDeliveryUpdate.IsChecked = GVar.ConfigDB.GetValue("쇼핑몰_완납시배송준비자동변경", "0") == "1";
            chkDeliveryUpdate.Tag = chkDeliveryUpdate.IsChecked;
            //저장시완납여부확인
            chkSaveExport.IsChecked = GVar.ConfigDB.GetValue("쇼핑몰_저장시완납여부확인", "0") == "1";
            chkSaveExport.Tag = chkSaveExport.IsChecked;
            //완납시전표비고에배송메모추가
            chkInputTransportMsg.IsChecked = GVar.ConfigDB.GetValue("쇼핑몰_완납시전표비고에배송메모추가", "0") == "1";
            chkInputTransportMsg.Tag = chkInputTransportMsg.IsChecked;

            // This option is shown only for the listed database user names or when the addon flag
            // is set. Its value is loaded and saved either way.
            if (GVar.Db.DbUser == "dbuser_a" || GVar.Db.DbUser == "dbuser_b" || GVar.Db.DbUser == "dbuser_c" 
                || GVar.Db.DbUser == "dbuser_d" || GVar.ConfigDB.AddonZalletra563Yn == true) {
                chkInputTransportMsg.Visibility = Visibility.Visible;
            }
            else {
                chkInputTransportMsg.Visibility = Visibility.Collapsed;
            }



            //전체주소내보내기(배송지)
            chkDeliveryAddr.IsChecked = GVar.ConfigDB.GetValue("쇼핑몰_전체주소내보내기(배송지)", "0") == "1";
            chkDeliveryAddr.Tag = chkDeliveryAddr.IsChecked;
            //전체주소내보내기(주문자주소)
            chkOrderAddr.IsChecked = GVar.ConfigDB.GetValue("쇼핑몰_전체주소내보내기(주문자주소)", "0") == "1";
            chkOrderAddr.Tag = chkOrderAddr.IsChecked;

            string strPcode = string.Empty;
            string strPname = string.Empty;

            // The stored product code gets its name looked up from product_m only when it parses
            // as a long. For example, "1024" runs a name query for code 1024, while a non-numeric
            // code leaves the name empty. Tag keeps the raw code so IsChanged can compare it with
            // fbPcode_Delivery.Code.
            strPcode = GVar.ConfigDB.GetValue("쇼핑몰_완납처리시배송비상품지정", "");
            if (string.IsNullOrEmpty(strPcode) == true) {
                strPname = string.Empty;
            }
            else {
                long lPcode;
                if (long.TryParse(strPcode, out lPcode) == true) {
                    strPname = GVar.Db.ExecuteScalar(string.Format("SELECT name FROM product_m WHERE code = {0}", lPcode), true);
                }
            }
            fbPcode_Delivery.SetTextCode(strPcode, strPname);
            fbPcode_Delivery.Tag = strPcode;
            chkOrderList.IsChecked = GVar.ConfigDB.GetValue("쇼핑몰_완납시입금전표미생성", "0") == "1";
            chkOrderList.Tag = chkOrderList.IsChecked;

            // The point fields are shown and filled only for these two database users, with
            // defaults of "1" and "3". Their Tags are set only here, and IsChanged and
            // SaveSettings read them under the same condition.
            if (GVar.Db.DbUser == "dbuser_e" || GVar.Db.DbUser == "dbuser_f") {
                spAddSavePoint.Visibility = Visibility.Visible;
                spAddSavePointDay.Visibility = Visibility.Visible;

                txtAddSavePoint.Text = GVar.ConfigDB.GetValue("쇼핑몰_방문수령시포인트추가적립", "1");
                txtAddSavePoint.Tag = txtAddSavePoint.Text;

                txtAddSavePointDay.Text = GVar.ConfigDB.GetValue("쇼핑몰_포인트적립일", "3");
                txtAddSavePointDay.Tag = txtAddSavePointDay.Text;
            }

            // Stored and compared as the combo index string, the same way as cmbBaseMutilPriceNo.
            cmbExportSort.SelectedIndex = GMod.ConvertToInt(GVar.ConfigDB.GetValue("쇼핑몰_매출처리순서", "0"));
            cmbExportSort.Tag = cmbExportSort.SelectedIndex.ToString();

            // For other users the checkbox keeps the visibility set in markup, but its value is
            // still loaded, compared and saved.
            if (GVar.Db.DbUser == "dbuser_g" || GVar.Db.DbUser == "dbuser_h") {
                chkOrderFindPname.Visibility = Visibility.Visible;
            }
            chkOrderFindPname.IsChecked = GVar.ConfigDB.GetValue("쇼핑몰_주문검색시상품명검색", "0") == "1";
            chkOrderFindPname.Tag = chkOrderFindPname.IsChecked;

            // The key read here matches the key written in SaveSettings character for character,
            // including the spaces.
            chkAutoSaleTax.IsChecked = GVar.ConfigDB.GetValue("쇼핑몰_완납시 세금계산서 자동발행", "0") == "1";
            chkAutoSaleTax.Tag = chkAutoSaleTax.IsChecked;
        }

        //-------------------------------------------------------------
        //변경여부 검사
        //-------------------------------------------------------------
        private bool IsChanged()
        {
            // Returns true at the first control whose value differs from its Tag; the order of
            // checks changes only how soon it returns. Every checkbox, the URL, both combos and
            // the delivery product are compared. The point text boxes are compared only for the
            // two users who see them.
            if (txtShopMallUrl.Tag.ToString() != txtShopMallUrl.Text.ToString()) return true;
            if ((bool)chkReceiveSmsYn.Tag != chkReceiveSmsYn.IsChecked) return true;
            if ((bool)chkDeliverSmsYn.Tag != chkDeliverSmsYn.IsChecked) return true;
            if ((bool)chkReceiveMailYn.Tag != chkReceiveMailYn.IsChecked) return true;
            if ((bool)chkDeliverMailYn.Tag != chkDeliverMailYn.IsChecked) return true;
            if ((bool)chkNoPayExportYn.Tag != chkNoPayExportYn.IsChecked) return true;
            if (cmbBaseMutilPriceNo.Tag.ToString() != cmbBaseMutilPriceNo.SelectedIndex.ToString()) return true;
            if ((bool)chkCustSyncYn.Tag != chkCustSyncYn.IsChecked) return true;
            if ((bool)chkDelSaleReceive.Tag != chkDelSaleReceive.IsChecked) return true;
            if ((bool)chkNoPayPointYn.Tag != chkNoPayPointYn.IsChecked) return true;
            if ((bool)chkSaveExport.Tag != chkSaveExport.IsChecked) return true;
            if ((bool)chkInputTransportMsg.Tag != chkInputTransportMsg.IsChecked) return true;
            if ((bool)chkDeliveryAddr.Tag != chkDeliveryAddr.IsChecked) return true;
            if ((bool)chkOrderAddr.Tag != chkOrderAddr.IsChecked) return true;
            // The `as string` conversion lets a cleared or unset Tag compare with the current code
            // without a cast error.
            if ((fbPcode_Delivery.Tag as string) != fbPcode_Delivery.Code) return true;
            if ((bool)chkOrderList.Tag != chkOrderList.IsChecked) return true;

            // This mirrors the condition in LoadSettings, so the point text boxes' Tags are read
            // only when LoadSettings has set them.
            if (GVar.Db.DbUser == "dbuser_e" || GVar.Db.DbUser == "dbuser_f") {
                if (txtAddSavePoint.Text.ToString().Equals(txtAddSavePoint.Tag.ToString()) == false) return true;
                if (txtAddSavePointDay.Text.ToString().Equals(txtAddSavePointDay.Tag.ToString()) == false) return true;
            }

            if (cmbExportSort.Tag.ToString() != cmbExportSort.SelectedIndex.ToString()) return true;
            if ((bool)chkOrderFindPname.Tag != chkOrderFindPname.IsChecked) return true;
            if ((bool)chkDeliveryUpdate.Tag != chkDeliveryUpdate.IsChecked) return true;
            if ((bool)chkAutoSaleTax.Tag != chkAutoSaleTax.IsChecked) return true;

            return false;
        }

        //-------------------------------------------------------------
        //유효성검사
        //-------------------------------------------------------------
        private bool IsValid()
        {
            return true;
        }

        //-------------------------------------------------------------
        //각 SETTINGS
        //-------------------------------------------------------------
        private bool SaveSettings()
        {
            // SaveSettings stops here when IsValid fails; otherwise it always returns true.
            if (IsValid() == false) {
                return false;
            }

            // The URL, base price index and export order are written only when they differ from
            // their Tags. Checkbox values and the delivery product code are rewritten on every
            // save, even if unchanged.
            if (txtShopMallUrl.Tag.ToString() != txtShopMallUrl.Text.ToString())
                GVar.ConfigDB.SetValue("쇼핑몰_루트URL", txtShopMallUrl.Text);

            //SMS입금안내전송
            GVar.ConfigDB.SetValue("쇼핑몰_SMS입금안내전송", chkReceiveSmsYn.IsChecked == true ? "1" : "0");
            //SMS배송안내전송
            GVar.ConfigDB.SetValue("쇼핑몰_SMS배송안내전송", chkDeliverSmsYn.IsChecked == true ? "1" : "0");
            //MAIL입금안내전송
            GVar.ConfigDB.SetValue("쇼핑몰_MAIL입금안내전송", chkReceiveMailYn.IsChecked == true ? "1" : "0");
            //MAIL배송안내전송
            GVar.ConfigDB.SetValue("쇼핑몰_MAIL배송안내전송", chkDeliverMailYn.IsChecked == true ? "1" : "0");
            //미입금주문완납처리
            GVar.ConfigDB.SetValue("쇼핑몰_미입금주문완납처리", chkNoPayExportYn.IsChecked == true ? "1" : "0");
            // The index is stored as text, for example "2" for the third price level in the combo.
            if (cmbBaseMutilPriceNo.Tag.ToString() != cmbBaseMutilPriceNo.SelectedIndex.ToString())
                GVar.ConfigDB.SetValue("shop_basic_multi_price_no", cmbBaseMutilPriceNo.SelectedIndex.ToString());
            //완납시매핑거래처사용
            GVar.ConfigDB.SetValue("쇼핑몰_완납시매핑거래처사용", chkCustSyncYn.IsChecked == true ? "1" : "0");
            //미납처리시내역삭제
            GVar.ConfigDB.SetValue("쇼핑몰_미납처리시내역삭제", chkDelSaleReceive.IsChecked == true ? "1" : "0");
            //완납시포인트내역선입금처리
            GVar.ConfigDB.SetValue("쇼핑몰_완납시포인트내역선입금처리", chkNoPayPointYn.IsChecked == true ? "1" : "0");
            //저장시완납여부확인
            GVar.ConfigDB.SetValue("쇼핑몰_저장시완납여부확인", chkSaveExport.IsChecked == true ? "1" : "0");
            //완납시전표비고에배송메모추가
            GVar.ConfigDB.SetValue("쇼핑몰_완납시전표비고에배송메모추가", chkInputTransportMsg.IsChecked == true ? "1" : "0");
            //전체주소내보내기(배송지)
            GVar.ConfigDB.SetValue("쇼핑몰_전체주소내보내기(배송지)", chkDeliveryAddr.IsChecked == true ? "1" : "0");
            //전체주소내보내기(주문자주소)
            GVar.ConfigDB.SetValue("쇼핑몰_전체주소내보내기(주문자주소)", chkOrderAddr.IsChecked == true ? "1" : "0");
            //완납처리시배송비상품지정(후입금>후입금&전표생성>입금&전표)
            GVar.ConfigDB.SetValue("쇼핑몰_완납처리시배송비상품지정", fbPcode_Delivery.Code);
            //완납시 입금전표 자동 생성안함
            GVar.ConfigDB.SetValue("쇼핑몰_완납시입금전표미생성", chkOrderList.IsChecked == true ? "1" : "0");

            // The point settings are written only for the two database users who can see and edit
            // them.
            if (GVar.Db.DbUser == "dbuser_e" || GVar.Db.DbUser == "dbuser_f") {
                GVar.ConfigDB.SetValue("쇼핑몰_방문수령시포인트추가적립", txtAddSavePoint.Text.ToString());
                GVar.ConfigDB.SetValue("쇼핑몰_포인트적립일", txtAddSavePointDay.Text.ToString());
            }

            //쇼핑몰 매출처리 순서
            if (cmbExportSort.Tag.ToString() != cmbExportSort.SelectedIndex.ToString())
                GVar.ConfigDB.SetValue("쇼핑몰_매출처리순서", cmbExportSort.SelectedIndex.ToString());
            // Written even when the checkbox is hidden, so the loaded value is kept as is.
            GVar.ConfigDB.SetValue("쇼핑몰_주문검색시상품명검색", chkOrderFindPname.IsChecked == true ? "1" : "0");

            GVar.ConfigDB.SetValue("쇼핑몰_완납시배송준비자동변경", chkDeliveryUpdate.IsChecked == true ? "1" : "0");

            GVar.ConfigDB.SetValue("쇼핑몰_완납시 세금계산서 자동발행", chkAutoSaleTax.IsChecked == true ? "1" : "0");
            return true;
        }

        /// <summary>
        /// Changing either customer filter reloads the grid with that filter applied.
        /// </summary>
        private void fbCustomer_S1_AfterFind(object sender, bool succ)
        {
            Cursor = Cursors.Wait;
            RefreshData(false);
            Cursor = Cursors.Arrow;
        }

        private void fbCustomer_S2_AfterFind(object sender, bool succ)
        {
            Cursor = Cursors.Wait;
            RefreshData(false);
            Cursor = Cursors.Arrow;
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;
            RefreshData(false);
            Cursor = Cursors.Arrow;
        }

        //자료 새로고침
        private void RefreshData(bool bFirstYn = false)
        {
            // Each filter clause begins with " AND", and the Substring(4) call below removes the
            // first " AND". For example, a first filter code of 12 alone gives " AND a.sccode =
            // 12", which becomes " WHERE a.sccode = 12". A filter code that does not parse as a
            // long is ignored.
            string strSql = GetSqlSelect();
            string strWhere = string.Empty;
            long lCcode;

            // The code = -1 condition matches no stored row, so passing true leaves only the
            // placeholder row.
            if (bFirstYn == true) {
                strWhere += string.Format(" AND a.code = {0}", -1);
            }
            if (fbCustomer_S1.Code != "" && long.TryParse(fbCustomer_S1.Code, out lCcode)) {
                strWhere += string.Format(" AND a.sccode = {0}", lCcode);
            }
            if (fbCustomer_S2.Code != "" && long.TryParse(fbCustomer_S2.Code, out lCcode)) {
                strWhere += string.Format(" AND a.bccode = {0}", lCcode);
            }

            if (strWhere != string.Empty) {
                strSql += " WHERE" + strWhere.Substring(4);
            }

            strSql += " ORDER BY a.code ";

            // The previous table is disposed before the new query result replaces it as the grid
            // source.
            if (m_dtTable != null) {
                m_dtTable.Dispose();
            }
            m_dtTable = GVar.Db.GetDataTable(strSql, true);
            // A primary key on code is set on the loaded table, and DataDelete later removes rows
            // from m_dtTable by code.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid_sync.ItemsSource = m_dtTable;

            // The placeholder row is appended after loading, focus moves to it, and its first
            // tab-stop column opens for editing so a new pair can be typed right away.
            AddNewRow();
            DataView_sync.MoveLastRow();

            dataGrid_sync.CurrentColumn = dataGrid_sync.GetFirstTabColumn(IsTabStopColumn);
            ShowEditor();
        }

        private void ShowEditor()
        {
            // Opens the grid editor once, about 100 ms later on the dispatcher. The tick handler
            // stops the timer, so it runs a single time. If an editor is already active by then,
            // nothing happens.
            System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(100);
            timer.Start();
            timer.Tick += (sender2, args) => {
                timer.Stop();
                if (DataView_sync.ActiveEditor == null) {
                    DataView_sync.ShowEditor();
                }
            };
        }

        //-------------------------------
        //select 문
        //-------------------------------
        private string GetSqlSelect()
        {
            // Inner joins to customers on both sides mean a mapping whose customer row is missing
            // is not listed. RefreshData adds the WHERE and ORDER BY clauses. The scomp_name and
            // bcomp_name aliases are the grid's editable field names.
            string strSql = string.Empty;

            strSql = string.Empty
                + " SELECT "
                + " b.code1 AS scode1, b.comp_name AS scomp_name, "
                + " c.code1 AS bcode1, c.comp_name AS bcomp_name, "
                + " a.sccode, a.bccode, a.code, "
                + " a.data_created, a.data_creator, a.data_updated, a.data_updater "
                + " FROM shop_cust_sync AS a "
                + " INNER JOIN customers AS b ON a.sccode = b.code "
                + " INNER JOIN customers AS c ON a.bccode = c.code "
                ;

            return strSql;
        }

        //-------------------------------
        //dataGrid_sync 마지막 줄에 New Row 추가
        //-------------------------------
        private void AddNewRow()
        {
            // Code -1 marks the row as unsaved. Save treats codes above zero as existing rows, and
            // DelSyncValidity and DataDelete skip -1. The creator and updater are set to the
            // logged-in user up front.
            DataRow row = m_dtTable.NewRow();
            row["code"] = -1;
            row["sccode"] = DBNull.Value;
            row["scode1"] = DBNull.Value;
            row["bccode"] = DBNull.Value;
            row["bcode1"] = DBNull.Value;
            row["data_creator"] = GVar.LoginUser.UserCode;
            row["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows.Add(row);
        }

        //-------------------------------
        //dataGrid_sync 정렬
        //-------------------------------
        private void dataGrid_sync_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // The placeholder is the last DataTable row, so any comparison involving it is decided
            // here. The sign of the result is chosen by sort order and by which side the
            // placeholder is on. All other pairs are handed back to default sorting by resetting
            // Handled to false.
            int iNewRowIndex = m_dtTable.Rows.Count - 1;
            e.Handled = true;

            if (e.ListSourceRowIndex1 == iNewRowIndex) {
                e.Result = (e.SortOrder == ColumnSortOrder.Ascending) ? 1 : -1;
                return;
            }

            if (e.ListSourceRowIndex2 == iNewRowIndex) {
                e.Result = (e.SortOrder == ColumnSortOrder.Ascending) ? -1 : 1;
                return;
            }

            e.Handled = false;
        }

        //-------------------------------
        //GridColumnCname_Validate1
        //-------------------------------
        private void GridColumnCname_Validate1(object sender, GridCellValidationEventArgs e)
        {
            // The grid row handle is mapped to the DataTable index, because sorting can make the
            // two differ. The customer finder opens with the typed text as its search, or an empty
            // search when the value is null.
            int iListIndex = dataGrid_sync.GetListIndexByRowHandle(e.RowHandle);
            DataRow row = m_dtTable.Rows[iListIndex];
            int iCode = (int)row["code"];

            //---------------------------
            // CustomersFindWindow에서 선택시
            //---------------------------
            var prms = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            prms.IsAllowAddNew = true;
            prms.IsAllowMultiSelect = false;
            prms.BizMode = BizMode.SALE;
            prms.Ocode = GVar.LoginUser.OfficeCode;
            DataRow rowRet = CustomersTable.ShowFindWindow(new CustomersTable.DataFind(), prms, Window.GetWindow(this));

            // If no customer is picked, or the pick fails IsValid_1, the editor closes without
            // changing the row. When Enter caused the validation, the current cell keeps focus.
            if (rowRet != null) {
                if (IsValid_1(int.Parse(rowRet["code"].ToString())) == false) {
                    dataGrid_sync.View.HideEditor();
                    //------------------------------------------
                    //엔터키에 의한 체크의 경우
                    //------------------------------------------
                    if (dataGrid_sync.IsEnterKeyPressed) {
                        dataGrid_sync.StayCurrentCell(e);
                    }
                    return;
                }
                // Shows the picked name and stores the customer's code and code1 on the row.
                // CellValueChanged then saves the row once bccode is also set.
                dataGrid_sync.View.ActiveEditor.EditValue = rowRet["comp_name"];
                row["sccode"] = rowRet["code"];
                row["scode1"] = rowRet["code1"];
            }
            else {
                dataGrid_sync.View.HideEditor();
                //------------------------------------------
                //엔터키에 의한 체크의 경우
                //------------------------------------------
                if (dataGrid_sync.IsEnterKeyPressed) {
                    dataGrid_sync.StayCurrentCell(e);
                }
            }
        }

        //-------------------------------
        //GridColumnCname_Validate2
        //-------------------------------
        private void GridColumnCname_Validate2(object sender, GridCellValidationEventArgs e)
        {
            // Same flow as GridColumnCname_Validate1, but for the mapped customer.
            int iListIndex = dataGrid_sync.GetListIndexByRowHandle(e.RowHandle);
            DataRow row = m_dtTable.Rows[iListIndex];

            // The mapped customer can only be chosen after the order customer. Otherwise a message
            // appears, and focus and the editor move to the order-customer column.
            if (row["sccode"].ToString() == "") {
                MessageBox.Show("주문거래처부터 선택하여 주십시오.", "확인");
                dataGrid_sync.View.HideEditor();
                //------------------------------------------
                //엔터키에 의한 체크의 경우
                //------------------------------------------
                if (dataGrid_sync.IsEnterKeyPressed) {
                    dataGrid_sync.StayCurrentCell(e);
                }

                dataGrid_sync.CurrentColumn = dataGrid_sync.Columns["scomp_name"];
                ShowEditor();

                return;
            }

            //---------------------------
            // CustomersFindWindow에서 선택시
            //---------------------------
            var prms = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            prms.IsAllowAddNew = true;
            prms.IsAllowMultiSelect = false;
            prms.BizMode = BizMode.SALE;
            prms.Ocode = GVar.LoginUser.OfficeCode;
            DataRow rowRet = CustomersTable.ShowFindWindow(new CustomersTable.DataFind(), prms, Window.GetWindow(this));

            if (rowRet != null) {
                // Checks the row's current order customer together with the picked mapped customer
                // before anything is written.
                if (IsValid_2(int.Parse(row["sccode"].ToString()), int.Parse(rowRet["code"].ToString())) == false) {
                    dataGrid_sync.View.HideEditor();
                    //------------------------------------------
                    //엔터키에 의한 체크의 경우
                    //------------------------------------------
                    if (dataGrid_sync.IsEnterKeyPressed) {
                        dataGrid_sync.StayCurrentCell(e);
                    }
                    return;
                }
                // Stores the mapped customer on the row; this completes the pair that
                // CellValueChanged saves.
                dataGrid_sync.View.ActiveEditor.EditValue = rowRet["comp_name"];
                row["bccode"] = rowRet["code"];
                row["bcode1"] = rowRet["code1"];
            }
            else {
                dataGrid_sync.View.HideEditor();
                //------------------------------------------
                //엔터키에 의한 체크의 경우
                //------------------------------------------
                if (dataGrid_sync.IsEnterKeyPressed) {
                    dataGrid_sync.StayCurrentCell(e);
                }
            }
        }

        //-------------------------------
        //DataView_sync_PreviewKeyDown
        //-------------------------------
        private void DataView_sync_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handles only Enter in one of the two customer-name columns.
            if (e.Key != Key.Return) return;
            if (new string[] { "scomp_name", "bcomp_name" }.Contains(dataGrid_sync.CurrentColumn.FieldName) == false) return;

            string strInfo = string.Empty;
            string strEditValue = string.Empty;

            if (dataGrid_sync.GetFocusedValue() != null) {
                strInfo = dataGrid_sync.GetFocusedValue().ToString();
            }

            if (dataGrid_sync.View.ActiveEditor != null && dataGrid_sync.View.ActiveEditor.EditValue != null) {
                strEditValue = dataGrid_sync.View.ActiveEditor.EditValue.ToString();
            }

            // When both the focused value and the editor value are empty, the editor value is set
            // to 1 and then to empty. This way Enter on a blank cell still counts as an edit, and
            // the validate handlers then open the finder with an empty search.
            if (strInfo == string.Empty && strEditValue == string.Empty && dataGrid_sync.View.ActiveEditor != null) {
                dataGrid_sync.View.ActiveEditor.EditValue = 1;//숫자1을 넣어서...
                dataGrid_sync.View.ActiveEditor.EditValue = string.Empty;//공백으로 변경(로컬에디트창에서 엔터입력)
            }
        }

        //-------------------------------
        //DataView_sync_GotFocus
        //-------------------------------
        private void DataView_sync_GotFocus(object sender, RoutedEventArgs e)
        {
            // Opens an editor whenever the grid gains focus with at least one row (the placeholder
            // counts) and no editor is already open.
            if (m_dtTable != null && m_dtTable.Rows.Count >= 1 && DataView_sync.ActiveEditor == null) {
                DataView_sync.ShowEditor();
            }
        }

        //-------------------------------
        //DataView_sync_ShownEditor
        //-------------------------------
        private void DataView_sync_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            DataRowView rv = (DataRowView)e.Row;
            // Selecting the text is queued on the dispatcher, so it runs after the editor has
            // finished showing, and typing then replaces the whole value.
            Dispatcher.BeginInvoke(new Action(() => {
                e.Editor.SelectAll();
            }));
        }

        //-------------------------------
        //DataView_sync_CellValueChanged
        //-------------------------------
        private void DataView_sync_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // A change is ignored when old and new values have the same string form.
            if (e.OldValue.ToString() == e.Value.ToString()) {
                return;
            }

            // Only edits to the name columns trigger a save, and only when both customer codes are
            // set. A half-filled placeholder row stays unsaved.
            if (e.Column.FieldName == "scomp_name" || e.Column.FieldName == "bcomp_name") {
                DataRowView rv = (DataRowView)dataGrid_sync.GetRow(e.RowHandle);
                if (rv.Row["sccode"].ToString() != "" && rv.Row["bccode"].ToString() != "") {
                    Save(rv.Row);
                }
            }
        }

        //-------------------------------
        //행 저장
        //-------------------------------
        private bool Save(DataRow _nRow)
        {
            bool succ = false;
            int iCode = (int)_nRow["code"];
            // Codes above zero are existing rows; the placeholder's -1 (or any non-positive code)
            // means insert.
            bool bExist = iCode > 0;
            _nRow["data_updater"] = GVar.LoginUser.UserCode;

            if (bExist) {
                // If the database write fails, RejectChanges reverts the row's unaccepted edits,
                // and false is returned without a message here.
                if (m_dbObject.UpdateRow(_nRow) == false) {
                    _nRow.RejectChanges();
                    return false;
                }
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
            }
            else {
                if (m_dbObject.InsertRow(_nRow) == false) {
                    _nRow.RejectChanges();
                    return false;
                }
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
                // After a successful insert, a new placeholder is appended and focused so the next
                // pair can be typed. The saved row stays in the table as it is.
                AddNewRow();
                DataView_sync.MoveLastRow();
                dataGrid_sync.CurrentColumn = dataGrid_sync.Columns["scode1"];
                ShowEditor();
            }
            succ = true;
            return succ;
        }

        //-------------------------------
        //IsTabStopColumn
        //-------------------------------
        private bool IsTabStopColumn(string _fieldName)
        {
            // Predicate passed to GetFirstTabColumn so that only the listed name columns take
            // focus.
            return m_gridTabStops.Contains(_fieldName);
        }

        /// <summary>
        /// An order customer may appear only once as sccode, and a customer already used as a
        /// mapped customer (bccode) cannot become an order customer. For example, with a pair 5→9
        /// stored, picking 5 fails the first query and picking 9 fails the second.
        /// </summary>
        private bool IsValid_1(int _iScode)
        {
            string strSql = string.Empty;

            strSql = "SELECT COUNT(*) AS cnt FROM shop_cust_sync AS a WHERE a.sccode = " + _iScode.ToString();
            if (int.Parse(GVar.Db.ExecuteScalar(strSql, false).ToString()) > 0) {
                MessageBox.Show("해당거래처 이미 등록되어 있습니다.", "확인");
                return false;
            }

            strSql = "SELECT COUNT(*) AS cnt FROM shop_cust_sync AS a WHERE a.bccode = " + _iScode.ToString();
            if (int.Parse(GVar.Db.ExecuteScalar(strSql, false).ToString()) > 0) {
                MessageBox.Show("해당거래처 매핑거래처로 등록되어 있습니다.\n\n매핑거래처는 주문거래처로 등록되지 않습니다.", "확인");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rejects a pair whose two customers are the same, a mapped customer already used as an
        /// order customer, and an exact duplicate pair. For example, with 5→9 stored, choosing 7→5
        /// fails the second check because 5 is already an sccode.
        /// </summary>
        private bool IsValid_2(int _iScode, int _iBcode)
        {
            string strSql = string.Empty;

            if (_iScode == _iBcode) {
                MessageBox.Show("주문거래처와 매핑거래처가 같습니다.\n\n다시 선택하여 주십시오.", "확인");
                return false;
            }

            strSql = "SELECT COUNT(*) AS cnt FROM shop_cust_sync AS a WHERE a.sccode = " + _iBcode.ToString();
            if (int.Parse(GVar.Db.ExecuteScalar(strSql, false).ToString()) > 0) {
                MessageBox.Show("해당거래처 매핑거래처로 등록되어 있습니다.\n\n매핑거래처는 주문거래처로 등록되지 않습니다.", "확인");
                return false;
            }

            strSql = "SELECT COUNT(*) AS cnt FROM shop_cust_sync AS a WHERE a.sccode = " + _iScode.ToString()
                + " AND a.bccode = " + _iBcode.ToString();
            if (int.Parse(GVar.Db.ExecuteScalar(strSql, false).ToString()) > 0) {
                MessageBox.Show("해당 조합으로 이미 등록되어 있습니다.", "확인");
                return false;
            }

            return true;
        }

        //삭제버튼
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Delete runs only through DelSync, which validates the selection and asks for
            // confirmation first.
            DelSync();
        }

        //매핑 삭제
        private void DelSync()
        {
            // The grid is reloaded only when every delete succeeded. After a failure, rows already
            // deleted have been removed from m_dtTable, and the rest stay in the grid.
            int iDelCnt = 0;

            if (DelSyncValidity(out iDelCnt) == false) return;

            Cursor = Cursors.Wait;
            bool bRet = DataDelete(iDelCnt);
            Cursor = Cursors.Arrow;
            dataGrid_sync.View.Focus();

            if (bRet) {
                RefreshData(false);
            }
        }

        //매핑 삭제 유효성
        private bool DelSyncValidity(out int _iDelCnt)
        {
            // Counts the selected rows other than the placeholder. A selection holding only the
            // placeholder gets the same message as an empty selection and returns false.
            _iDelCnt = 0;

            if (dataGrid_sync.SelectedItems.Count == 0) {
                MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
                return false;
            }

            foreach (DataRowView rv in dataGrid_sync.SelectedItems) {
                if (rv["code"].ToString() != "-1") {
                    _iDelCnt++;
                }
            }

            if (_iDelCnt == 0) {
                MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
                return false;
            }

            return true;
        }

        //실제 데이터 삭제
        private bool DataDelete(int _iMaxCnt)
        {
            // Returns false when the user declines or when any database delete fails. The progress
            // dialog's maximum is the count from DelSyncValidity.
            bool bRet = true;

            string strCode = string.Empty;
            string strArray = string.Empty;

            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, "매핑삭제") == MessageBoxResult.No) {
                return false;
            }

            ProgressDialog pd = new ProgressDialog();
            pd.Show(
                Owner, 
                Properties.Resources.Str05914,
                double.Parse(_iMaxCnt.ToString())
                );

            // Rows are deleted one at a time by code, and the loop stops at the first failure. The
            // codes already deleted are collected with a leading comma, for example ",4,7".
            foreach (DataRowView rv in dataGrid_sync.SelectedItems) {
                strCode = rv.Row["code"].ToString();
                if (strCode != "-1") {
                    pd.Increase();
                    if (m_dbObject.DeleteRow(strCode) == false) {
                        Cursor = Cursors.Arrow;
                        pd.Close();
                        bRet = false;
                        break;
                    }
                    else {
                        strArray += string.Format(",{0}", strCode);
                    }
                }
            }
            pd.Close();

            // Substring(1) drops the leading comma, so ",4,7" splits into "4" and "7". Those rows
            // are then removed from m_dtTable in a second pass, after the loop over the selection
            // has ended.
            if (strArray != string.Empty) {
                string[] arrCodes = strArray.Substring(1).Split(',');
                pd = new ProgressDialog();
                pd.Show(
                    Owner, 
                    "매핑내역 그리드 삭제중...",
                    double.Parse(arrCodes.Length.ToString())
                    );

                for (int i = 0; i < arrCodes.Length; i++) {
                    pd.Increase();
                    GVar.Db.DataRowDelete(m_dtTable, arrCodes[i]);
                }
                pd.Close();
            }

            // Success is shown only when every delete succeeded.
            if (bRet) {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
            }
            else {
                return false;
            }

            return bRet;
        }

        /// <summary>
        /// Applies the same visibility rule as LoadSettings each time the checkbox is clicked.
        /// Hidden options keep their values.
        /// </summary>
        private void chkNoPayExportYn_Click(object sender, RoutedEventArgs e)
        {
            if (chkNoPayExportYn.IsChecked == true) {
                chkNoPayPointYn.Visibility = Visibility.Visible;
                chkDeliveryUpdate.Visibility = Visibility.Visible;
            }
            else {
                chkNoPayPointYn.Visibility = Visibility.Collapsed;
                chkDeliveryUpdate.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// When the text box has been cleared, the code is cleared too, so IsChanged and
        /// SaveSettings see an empty delivery product code.
        /// </summary>
        private void fbPcode_Delivery_AfterFind(object sender, bool succ)
        {
            if (fbPcode_Delivery.Text == "") {
                fbPcode_Delivery.SetTextCode("", "");
            }
        }

        private void bntHelpProdDel_Click(object sender, RoutedEventArgs e)
        {
            // Help text about the delivery-fee product setting.
            MsgBox.ShowInformation("완납 시 배송비 상품을 지정할 경우\r\n지정한 상품으로 배송비가 등록됩니다.\r\n\r\n지정하지 않을 시 임의상품으로 배송비가 등록됩니다.");
        }

        private void btnHelpAddSavePointDay_Click(object sender, RoutedEventArgs e)
        {
            // Help text explaining that points are granted a set number of days after the sale
            // date, and that double-clicking the label computes points that are past due.
            MsgBox.ShowInformation("완납 시 매출일자 기준으로 설정한 일자가 지난 후 포인트가 적립됩니다. "
                + "방문수령으로 추가 적립되는 포인트는 완납 시점의 추가 포인트로 적립됩니다.\n\n"
                + "※프로그램 실행 시 포인트 적립이 진행되며 포인트 예정일이 지나 프로그램을 실행하여 계산되지 않은 경우 "
                + "[방문수령 시 포인트 추가적립:] 을 더블클릭하시면 미적립된 포인트 계산을 하실 수 있습니다.");
        }

        /// <summary>
        /// The previous calculation date is saved first, and today's date is written before any
        /// query runs. It is restored only if the UPDATE affects no rows. When the count query
        /// finds nothing to process, the method returns true and today's date is kept.
        /// </summary>
        private bool calcSavePoint()
        {
            string strCalcDate = GVar.ConfigDB.GetValue("쇼핑몰_포인트적립계산일", "");
            string strsDate, strcDate, strSql;

            GVar.ConfigDB.SetValue("쇼핑몰_포인트적립계산일", DateTime.Now.ToString("yyyy-MM-dd"));
            strsDate = "1900-01-01";
            // The window runs from a far-past lower bound up to today minus the configured number
            // of days (default 3). For example, with 3, sales dated three or more days ago
            // qualify.
            strcDate = DateTime.Now.AddDays(-1 * Convert.ToInt32(GVar.ConfigDB.GetValue("쇼핑몰_포인트적립일", "3"))).ToString("yyyy-MM-dd");

            strSql = string.Empty;
            strSql = "SELECT COUNT(*) AS cnt";
            strSql += " FROM receive AS r";
            strSql += " INNER JOIN sale_m AS s ON r.dealidx = s.midx";
            strSql += string.Format(" WHERE s.dealdate BETWEEN '{0}' AND '{1}' AND r.savepoint_back <> 0", strsDate, strcDate);
            // The scalar comes back as a string, so it is compared with "0".
            if (GVar.Db.ExecuteScalar(strSql, false) == "0") {
                MsgBox.ShowInformation("계산할 내역이 없습니다.");
                return true;
            }

            // Both aggregate subqueries reuse this FROM/WHERE text. It has the same date window
            // and non-zero savepoint_back condition as the outer UPDATE, so each pt sum covers
            // exactly the receipts being posted.
            string strPtFrom = " FROM receive AS r2 INNER JOIN sale_m AS s2 ON r2.dealidx = s2.midx";
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                strPtFrom += " INNER JOIN office_x_customer_current_balance AS ocb2 ON ocb2.ccode = r2.ccode AND ocb2.ocode = r2.ocode";
            }
            strPtFrom += string.Format(" WHERE s2.dealdate BETWEEN '{0}' AND '{1}' AND r2.savepoint_back <> 0", strsDate, strcDate);

            strSql = "UPDATE receive AS r";
            strSql += " INNER JOIN sale_m AS s ON r.dealidx = s.midx";
            strSql += " INNER JOIN customers AS c ON r.ccode = c.code";
            // pc sums the deferred points per customer, and c.cur_pt is raised by that sum.
            strSql += " INNER JOIN (SELECT r2.ccode, SUM(r2.savepoint_back) AS pt" + strPtFrom + " GROUP BY r2.ccode) AS pc ON pc.ccode = r.ccode";
            // With the per-office balance addon, the points are also added to each customer/office
            // balance row, using sums grouped by both customer and office.
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                strSql += " INNER JOIN office_x_customer_current_balance AS ocb ON ocb.ccode = r.ccode AND ocb.ocode = r.ocode";
                strSql += " INNER JOIN (SELECT r2.ccode, r2.ocode, SUM(r2.savepoint_back) AS pt" + strPtFrom + " GROUP BY r2.ccode, r2.ocode) AS po ON po.ccode = r.ccode AND po.ocode = r.ocode";
            }
            // Each qualifying receipt moves its deferred points into savepoint and clears
            // savepoint_back. The customer's current points go up by the sum of those amounts.
            strSql += " SET r.savepoint = r.savepoint_back,";
            strSql += " r.savepoint_back = 0,";
            strSql += " c.cur_pt = c.cur_pt + pc.pt,";
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                strSql += " ocb.cur_pt = ocb.cur_pt + po.pt,";
            }
            // This assignment leaves the value unchanged. As the last item in the SET list, it
            // lets every item before it end with a comma.
            strSql += " c.data_updated = c.data_updated";
            strSql += string.Format(" WHERE s.dealdate BETWEEN '{0}' AND '{1}' AND r.savepoint_back <> 0", strsDate, strcDate);
            // Zero affected rows counts as failure and restores the previous calculation date.
            if (GVar.Db.ExecuteNonQuerySilent(strSql) <= 0) {
                GVar.ConfigDB.SetValue("쇼핑몰_포인트적립계산일", strCalcDate);
                return false;
            }

            return true;
        }

        private void Label_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Runs only after the user confirms, then reports whether calcSavePoint returned true
            // or false.
            if (MsgBox.ShowYesNo("포인트 적립 예정일이 지난 미적립 포인트의 계산을 진행하시겠습니까?") == MessageBoxResult.Yes) {
                if (calcSavePoint())
                    MsgBox.ShowInformation("계산이 완료되었습니다.");
                else
                    MsgBox.ShowInformation("계산에 실패하였습니다.");
            }
        }

        private void chkDeliveryUpdate_MouseLeave(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#22598");
        }
    }
}
