/*
 * Loads stored configuration values into the preference panel's controls and runs an editable grid
 * of key rows backed by the godo5_key table. LoadSettings reads each option through m_configDB or
 * GVar.ConfigDB, sets the control, usually copies the loaded value into the control's Tag, and
 * fills several add-on sections only when the matching GVar.ConfigDB flag is set. LoadDataGodo5
 * sets up the grid, reloads m_dtTable, and keeps a placeholder row with code -1 at the end for new
 * entries. Cell edits are saved one row at a time through m_dbObject. Deleting removes the
 * selected saved rows from the database first and then from m_dtTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.ComponentModel;
using System.Data;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfForms;
using DevExpress.Xpf.Grid;

namespace J3Main.UserControls.Preferences
{
    public partial class PrefPanel_18_DB : UserControl, IPreferences
    {
        public void LoadSettings()
        {
            chkRepairYn.IsChecked = m_configDB.OptRepairCollectYn;
            // The Tag keeps the value as it was loaded, so the loaded state stays on the control
            // after the user changes it; most controls below follow the same value-then-Tag
            // pattern.
            chkRepairYn.Tag = chkRepairYn.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkRepairYn, true);

            chkPosSettingScroll.IsChecked = m_configDB.OptPosSettingScroll;
            chkPosSettingScroll.Tag = chkPosSettingScroll.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkPosSettingScroll, true);

            chkSpaceCut.IsChecked = m_configDB.OptSearchSpaceCut;
            chkSpaceCut.Tag = chkSpaceCut.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkSpaceCut, true);

            chkCompSn.IsChecked = m_configDB.OptOverCompSn;
            chkCompSn.Tag = chkCompSn.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkCompSn, false);

            // 자동 원가계산 설정 체크시간
            chkAutoCalMoveAvgYN.IsChecked = m_configDB.OptAutoCalMoveAvgYN;
            chkAutoCalMoveAvgYN.Tag = chkAutoCalMoveAvgYN.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkAutoCalMoveAvgYN, false);
            // The stored check time is read as text, with 1900-01-01 passed as the default and
            // used as a sentinel for "no time stored"; it overwrites OptAutoCalMoveAvgTime on
            // every load.
            m_configDB.OptAutoCalMoveAvgTime = m_configDB.GetValue("자동원가계산_이동평균체크시간", "1900-01-01").ToString();
            // Only a real stored time changes the caption: 체크시간 is shown when checked and 체크해제시간
            // when unchecked, with only the yyyy-MM-dd date part. Convert.ToDateTime throws if the
            // stored text is not a date.
            if(m_configDB.OptAutoCalMoveAvgTime != "1900-01-01")
            {
                if(chkAutoCalMoveAvgYN.IsChecked == true)
                {
                    chkAutoCalMoveAvgYN.Content = Properties.Resources.Str09295 + "(체크시간:" + Convert.ToDateTime(m_configDB.OptAutoCalMoveAvgTime).ToString("yyyy-MM-dd") + ")";
                }
                else
                {
                    chkAutoCalMoveAvgYN.Content = Properties.Resources.Str09295 + "(체크해제시간:" + Convert.ToDateTime(m_configDB.OptAutoCalMoveAvgTime).ToString("yyyy-MM-dd") + ")";
                }
            }

            // 입고단가 0원을 기본매입가로 한 선입선출 사용여부
            chkCostBuyPrice.IsChecked = (m_configDB.GetValue("입고단가0원기본매입가로선입선출계산", "False") == "True");
            chkCostBuyPrice.Tag = chkCostBuyPrice.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkCostBuyPrice, false);


            // 샵링커
            if (GVar.LoginUser.UserCode == 1)
            {
                txtShopLinkerCode.IsEnabled = true;
                btnCert.IsEnabled = true;
                txtShopLinkerID.IsEnabled = true;
                cmbShopLinkerOffice.IsEnabled = true;
                cmbShopLinkerProdCode.IsEnabled = true;
                chkShopLinkerSkuYn.IsEnabled = true;
            }
            // 샵링커, 고도몰5 등
            if (GVar.ConfigDB.AddonShopLinker || GVar.ConfigDB.AddonGodo5 || GVar.ConfigDB.AddonBritetiaCST)
            {
                txtShopLinkerCode.Text = m_configDB.GetValue("샵링커연동코드", "");
                txtShopLinkerCode.Tag = txtShopLinkerCode.Text;
                txtShopLinkerID.Text = m_configDB.GetValue("샵링커계정아이디", "");
                txtShopLinkerID.Tag = txtShopLinkerID.Text;
                FillComboBoxUtil.Fill(cmbShopLinkerOffice, OfficesTable.GetFillComboBoxData(false));
                cmbShopLinkerOffice.SelectedValue = m_configDB.GetValue("샵링커관할사업장", "1");
                // SelectedValue is read straight after it is set. If the stored office is not in
                // the list this is null, and the Tag becomes an empty string.
                cmbShopLinkerOffice.Tag = Convert.ToString(cmbShopLinkerOffice.SelectedValue);

                List<KeyValuePair<int, string>> pLst = new List<KeyValuePair<int, string>>();
                pLst.Add(new KeyValuePair<int, string>(0, "상품코드"));
                pLst.Add(new KeyValuePair<int, string>(1, "전용코드"));
                cmbShopLinkerProdCode.ItemsSource = pLst;
                // Stored code1 maps to index 0, and any other stored value maps to index 1. The
                // Tag holds the index, not the stored text.
                if (m_configDB.GetValue("샵링커매핑상품필드", "code1") == "code1") { cmbShopLinkerProdCode.SelectedIndex = 0; cmbShopLinkerProdCode.Tag = 0; }
                else { cmbShopLinkerProdCode.SelectedIndex = 1; cmbShopLinkerProdCode.Tag = 1; }

                // bool.Parse accepts only True or False, ignoring case, and throws FormatException
                // on any other stored text; the same holds for every bool.Parse load below.
                chkShopLinkerSkuYn.IsChecked = bool.Parse(GVar.ConfigDB.GetValue("샵링커SKU여부", "True"));
                chkShopLinkerSkuYn.Tag = chkShopLinkerSkuYn.IsChecked;
            }

            // 실시간 점검 사용 안함
            chkDataRepairOff.IsChecked = (m_configDB.GetValue("실시간점검사용안함", "0") == "1");
            chkDataRepairOff.Tag = chkDataRepairOff.IsChecked;

            // 무토
            if (GVar.ConfigDB.AddonAllalor)
            {
                chkAllalorOrdCopyYn.IsChecked = (m_configDB.GetValue("무토자동통합수집여부", "0") == "1");
                chkAllalorOrdCopyYn.Tag = chkAllalorOrdCopyYn.IsChecked;
            }

            // 고도몰5
            LoadDataGodo5();

            // 로젠택배
            if (GVar.ConfigDB.AddonDeliveryilogen)
            {
                txtilogenDeliveryId.Text = m_configDB.GetValue("로젠택배고객ID", "");
                txtilogenDeliveryId.Tag = txtilogenDeliveryId.Text;
                txtilogenDeliveryPw.Password = m_configDB.GetValue("로젠택배계정PWD", "");
                txtilogenDeliveryPw.Tag = txtilogenDeliveryPw.Password;

                List<KeyValuePair<int, string>> pLst = new List<KeyValuePair<int, string>>();
                pLst.Add(new KeyValuePair<int, string>(0, "로컬"));
                pLst.Add(new KeyValuePair<int, string>(1, "중계서버"));
                cmbIlogenVia.ItemsSource = pLst;
                // Unlike the server combos below, only a stored 0 selects index 0, and the default
                // 1 or any other value selects index 1; the invoice combo that follows works the
                // same way.
                if (m_configDB.GetValue("로젠택배경유서버", "1") == "0") { cmbIlogenVia.SelectedIndex = 0; cmbIlogenVia.Tag = 0; }
                else { cmbIlogenVia.SelectedIndex = 1; cmbIlogenVia.Tag = 1; }

                List<KeyValuePair<int, string>> pLst2 = new List<KeyValuePair<int, string>>();
                pLst2.Add(new KeyValuePair<int, string>(0, "A 타입"));
                pLst2.Add(new KeyValuePair<int, string>(1, "B 타입"));
                cmbIlogenType.ItemsSource = pLst2;
                if (m_configDB.GetValue("로젠택배송장양식", "1") == "0") { cmbIlogenType.SelectedIndex = 0; cmbIlogenType.Tag = 0; }
                else { cmbIlogenType.SelectedIndex = 1; cmbIlogenType.Tag = 1; }

                // Each of the four masking checkboxes defaults to False when its key is absent.
                chkNotMaskReceiverName.IsChecked = bool.Parse(GVar.ConfigDB.GetValue("로젠택배_원본표시_수하인명", "False"));
                chkNotMaskReceiverName.Tag = chkNotMaskReceiverName.IsChecked;
                chkNotMaskReceiverPhone.IsChecked = bool.Parse(GVar.ConfigDB.GetValue("로젠택배_원본표시_수하인연락처", "False"));
                chkNotMaskReceiverPhone.Tag = chkNotMaskReceiverPhone.IsChecked;
                chkNotMaskSenderName.IsChecked = bool.Parse(GVar.ConfigDB.GetValue("로젠택배_원본표시_송하인명", "False"));
                chkNotMaskSenderName.Tag = chkNotMaskSenderName.IsChecked;
                chkNotMaskSenderPhone.IsChecked = bool.Parse(GVar.ConfigDB.GetValue("로젠택배_원본표시_송하인연락처", "False"));
                chkNotMaskSenderPhone.Tag = chkNotMaskSenderPhone.IsChecked;
            }

            // 카페24
            LoadDataCafe24();

            // 고도몰 상품멀티매핑
            chkProdMutilYn.IsChecked = bool.Parse(GVar.ConfigDB.GetValue("고도몰상품멀티매핑", "False"));
            chkProdMutilYn.Tag = chkProdMutilYn.IsChecked;

            //고도몰상품신규등록
            chkPordNewYn.IsChecked = bool.Parse(GVar.ConfigDB.GetValue("고도몰상품신규등록", "False"));
            chkPordNewYn.Tag = chkPordNewYn.IsChecked;

            //고도몰상품재고연동
            chkStockSyncYn.IsChecked = bool.Parse(GVar.ConfigDB.GetValue("고도몰상품재고연동", "True"));
            chkStockSyncYn.Tag = chkStockSyncYn.IsChecked;

            //카폐24상품재고연동
            chkCafe24StockSyncYn.IsChecked = bool.Parse(GVar.ConfigDB.GetValue("카폐24상품재고연동", "True"));
            chkCafe24StockSyncYn.Tag = chkCafe24StockSyncYn.IsChecked;

            // CJ대한통운
            if (GVar.ConfigDB.AddonDeliveryCj)
            {
                // LoadDataCj runs before the server and invoice combos are filled.
                LoadDataCj();

                List<KeyValuePair<int, string>> pLst = new List<KeyValuePair<int, string>>();
                pLst.Add(new KeyValuePair<int, string>(0, "개발서버"));
                pLst.Add(new KeyValuePair<int, string>(1, "실서버"));
                cmbCjServer.ItemsSource = pLst;
                // Stored 0, which is also the default, selects index 0; any other value selects
                // index 1.
                if (m_configDB.GetValue("CJ택배연동서버", "0") == "0") { cmbCjServer.SelectedIndex = 0; cmbCjServer.Tag = 0; }
                else { cmbCjServer.SelectedIndex = 1; cmbCjServer.Tag = 1; }

                List<KeyValuePair<int, string>> pLst2 = new List<KeyValuePair<int, string>>();
                pLst2.Add(new KeyValuePair<int, string>(0, "표준운송장 5인치"));
                pLst2.Add(new KeyValuePair<int, string>(1, "표준운송장"));
                cmbCjInvoice.ItemsSource = pLst2;
                if (m_configDB.GetValue("CJ택배운송장크기", "0") == "0") { cmbCjInvoice.SelectedIndex = 0; cmbCjInvoice.Tag = 0; }
                else { cmbCjInvoice.SelectedIndex = 1; cmbCjInvoice.Tag = 1; }
            }

            // 엑셀출력 소숫점 보이는 대로 기능 체크박스
            chkExcelDecNum.IsChecked = (m_configDB.GetValue("엑셀출력_소수점보이는대로", "0") == "1");
            chkExcelDecNum.Tag = chkExcelDecNum.IsChecked;

            // 경동택배
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                // The three combos below use the same rule: stored 0 or a missing key gives index
                // 0, and anything else gives index 1.
                LoadDataKdexp();

                List<KeyValuePair<int, string>> pLst = new List<KeyValuePair<int, string>>();
                pLst.Add(new KeyValuePair<int, string>(0, "개발서버"));
                pLst.Add(new KeyValuePair<int, string>(1, "실서버"));
                cmbKdexpServer.ItemsSource = pLst;
                if (m_configDB.GetValue("경동택배연동서버", "0") == "0") { cmbKdexpServer.SelectedIndex = 0; cmbKdexpServer.Tag = 0; }
                else { cmbKdexpServer.SelectedIndex = 1; cmbKdexpServer.Tag = 1; }

                List<KeyValuePair<int, string>> pLst2 = new List<KeyValuePair<int, string>>();
                pLst2.Add(new KeyValuePair<int, string>(0, "VER1(2024년12월20일 전)"));
                pLst2.Add(new KeyValuePair<int, string>(1, "VER2(2024년12월20일 후)"));
                cmbKdexpVersion.ItemsSource = pLst2;
                if (m_configDB.GetValue("경동택배연동VER", "0") == "0") { cmbKdexpVersion.SelectedIndex = 0; cmbKdexpVersion.Tag = 0; }
                else { cmbKdexpVersion.SelectedIndex = 1; cmbKdexpVersion.Tag = 1; }

                List<KeyValuePair<int, string>> pLst3 = new List<KeyValuePair<int, string>>();
                pLst3.Add(new KeyValuePair<int, string>(0, "가로형"));
                pLst3.Add(new KeyValuePair<int, string>(1, "세로형"));
                cmbKdexpWH.ItemsSource = pLst3;
                if (m_configDB.GetValue("경동택배연동송장", "0") == "0") { cmbKdexpWH.SelectedIndex = 0; cmbKdexpWH.Tag = 0; }
                else { cmbKdexpWH.SelectedIndex = 1; cmbKdexpWH.Tag = 1; }

                // Runs only after all three combos have their items and selection, so it sees the
                // loaded state.
                SetViewCmbKdexp();
            }

            // 롯데택배
            if (GVar.ConfigDB.AddonDeliveryObrora)
            {
                LoadDataObrora();

                List<KeyValuePair<int, string>> pLst = new List<KeyValuePair<int, string>>();
                pLst.Add(new KeyValuePair<int, string>(0, "개발서버"));
                pLst.Add(new KeyValuePair<int, string>(1, "실서버"));
                cmbObroraServer.ItemsSource = pLst;
                if (m_configDB.GetValue("롯데택배연동서버", "0") == "0") { cmbObroraServer.SelectedIndex = 0; cmbObroraServer.Tag = 0; }
                else { cmbObroraServer.SelectedIndex = 1; cmbObroraServer.Tag = 1; }
            }

            // 모두싸인
            LoadDataModuSign();

            // 한진택배
            if (GVar.ConfigDB.AddonDeliveryHanjin)
            {
                LoadDataHanjin();

                List<KeyValuePair<int, string>> pLst = new List<KeyValuePair<int, string>>();
                pLst.Add(new KeyValuePair<int, string>(0, "개발서버"));
                pLst.Add(new KeyValuePair<int, string>(1, "실서버"));
                cmbHanjinServer.ItemsSource = pLst;
                if (m_configDB.GetValue("한진택배연동서버", "0") == "0") { cmbHanjinServer.SelectedIndex = 0; cmbHanjinServer.Tag = 0; }
                else { cmbHanjinServer.SelectedIndex = 1; cmbHanjinServer.Tag = 1; }
            }

            // 채팅 계정
            LoadDataChatAccount();
        }

        #region [샵링커 사용관리]
        private void btnCert_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor covers the synchronous certification call, which is made with the
            // code typed in txtShopLinkerCode.
            Cursor = Cursors.Wait;

            ModShopLinker.ShopLinkerCertYn(txtShopLinkerCode.Text.ToString(), true);

            Cursor = Cursors.Arrow;
        }
        #endregion

        #region [[실시간점검 옵션] 실시간점검 사용안함]
        private void chkRepairYn_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Both left Ctrl and left Alt must be down; the right-hand modifier keys do not count.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftAlt))
            {
                spDataRepairOff.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region [개별설정[자동계산된 원가로 표시] 설정]
        private void chkRepairYn_Click(object sender, RoutedEventArgs e)
        {
            // The warning appears only when the box is unchecked, and the uncheck itself is kept.
            if (chkRepairYn.IsChecked == false)
            {
                MessageBox.Show("개별설정[자동계산된 원가로 표시] 사용 시\n\n" +
                                "본 설정이 체크되어 있어야만 올바른 원가내역이 조회됩니다.", Properties.Resources.Str01055);
            }
        }
        #endregion

        #region [원가리스트 초기화]
        private void btnRepairInit_Click(object sender, RoutedEventArgs e)
        {
            // Clears both temp tables and resets the two one-time flags to 0, with no confirmation
            // prompt before it runs.
            string sSql = string.Empty;
            sSql = "DELETE FROM calcmonthlist_temp";
            GVar.Db.ExecuteNonQuerySilent(sSql);

            sSql = "DELETE FROM calclist_temp";
            GVar.Db.ExecuteNonQuerySilent(sSql);

            GVar.ConfigDB.SetValue("실시간점검1회성", "0");
            GVar.ConfigDB.SetValue("실시간이익계산1회성", "0");

            MessageBox.Show("초기화 되었습니다.", "확인");
        }
        #endregion

        #region[실시간 자료점검 초기화]
        private void sp_Main_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 컨트롤 + 마우스 우클릭 시 초기화화면 Display
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                string sText = InputBox.ShowPassword((MainWindow)Application.Current.MainWindow, Properties.Resources.Str06359, "", "");
                // The entered text is compared with a fixed string, and only an exact match
                // reveals sp_RepairInt.
                if (sText == "<ADMIN_PASSWORD>")
                {
                    sp_RepairInt.Visibility = Visibility.Visible;
                }
                else
                {
                    MessageBox.Show("비밀번호가 틀렸습니다.", "확인");
                }
            }
        }
        #endregion

        #region [키 등록 고도몰5 (SingleKey)]

        private void LoadDataGodo5()
        {
            // Returns before touching the grid when the add-on flag is off. InitSpread must run
            // before RefreshData, because RefreshData calls GetFirstTabColumn, which reads
            // m_gridTabStops through IsTabStopColumn.
            if (!GVar.ConfigDB.AddonGodo5) { return; }

            InitSpread();

            Cursor = Cursors.Wait;
            RefreshData();
            Cursor = Cursors.Arrow;

        }

        private void InitSpread()
        {
            dataGrid_Godo5.SetMjStyle(m_cfgGrid, this);

            string sSql = string.Empty;
            DataTable dt = null;
            // The query supplies the code/name column schema plus any rows that match. The two
            // rows appended below give the sync_type choices 0 and 1.
            sSql = "SELECT a.code, a.name FROM code_dictionary AS a WHERE a.cate_code = -1";
            dt = GVar.Db.GetDataTable(sSql, true);
            DataRow row = dt.NewRow();
            row["code"] = 0;
            row["name"] = "고도몰상품단가";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["code"] = 1;
            row["name"] = "천년상품단가";
            dt.Rows.Add(row);
            // AcceptChanges marks the appended rows as unchanged, so the combo source carries no
            // pending Added rows.
            dt.AcceptChanges();
            cmbColSyncType.ItemsSource = dt;
            // Only these field names count as tab stops, for GetFirstTabColumn and for
            // IsTabStopColumn.
            m_gridTabStops = new string[] { "name", "partner_key", "api_key", "sync_type" };
        }

        #region 조회

        /// <summary>
        /// 상품조회
        /// </summary>
        private void RefreshData()
        {
            string sSql = GetSqlSelect();

            // Ordering by code puts saved rows first in key order, and the placeholder appended
            // afterwards by AddNewRow lands last, where MoveLastRow goes.
            sSql = sSql + " ORDER BY a.code ";
            if (m_dtTable != null)
            {
                // The previous table is disposed before the reference is replaced, so the grid
                // never keeps a disposed source once ItemsSource is reassigned.
                m_dtTable.Dispose();
            }
            m_dtTable = GVar.Db.GetDataTable(sSql, true);
            // With code as the primary key, two rows with the same code cannot coexist in
            // m_dtTable. That includes the placeholder's -1, so only one placeholder can exist at
            // a time.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");

            dataGrid_Godo5.ItemsSource = m_dtTable;

            AddNewRow();
            dataview_Godo5.MoveLastRow();
            dataGrid_Godo5.CurrentColumn = dataGrid_Godo5.GetFirstTabColumn(IsTabStopColumn);
            ShowEditor();
        }

        /// <summary>
        /// 에디터 표시
        /// </summary>
        void ShowEditor()
        {
            // A one-shot 100 ms DispatcherTimer defers opening the editor until the dispatcher has
            // processed the new ItemsSource and the row move.
            var timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(100)
            };

            timer.Start();
            // Subscribing after Start still works because the first tick is raised later on the
            // dispatcher. The handler stops the timer first, so it fires only once, and it skips
            // ShowEditor when an editor is already open.
            timer.Tick += (sender2, args) =>
            {
                timer.Stop();
                if (dataview_Godo5.ActiveEditor == null)
                {
                    dataview_Godo5.ShowEditor();
                }
            };
        }

        /// <summary>
        /// 탭스탑 불필요 컬럼 체크
        /// </summary>
        /// <param name="_fieldName"></param>
        /// <returns></returns>
        bool IsTabStopColumn(string _fieldName)
        {
            // Uses LINQ Contains with the default string comparer, so the match is case-sensitive.
            return m_gridTabStops.Contains(_fieldName);
        }

        /// <summary>
        /// 상품조회 sql 얻어오기
        /// </summary>
        /// <returns></returns>
        private string GetSqlSelect()
        {
            string sSql = string.Empty;
            sSql = sSql + "SELECT a.code, a.name, a.partner_key, a.api_key,";
            sSql = sSql + " c.comp_name AS comp_name, c.code AS ccode, c.code1 AS code1,";
            sSql = sSql + " o.code AS ocode, o.comp_name AS oname, a.sync_type";
            // The LEFT JOINs keep key rows whose ccode or ocode is null or has no match;
            // comp_name, code1 and oname are then null for those rows.
            sSql = sSql + " FROM godo5_key AS a";
            sSql = sSql + " LEFT JOIN customers AS c ON a.ccode = c.code";
            sSql = sSql + " LEFT JOIN offices AS o ON a.ocode = o.code";
            return sSql;
        }

        /// <summary>
        /// 새로운 행을 추가
        /// </summary>
        private void AddNewRow()
        {
            DataRow newrow = m_dtTable.NewRow();
            // Code -1 marks the unsaved entry row. CellValueChanged, DelGodo5KeyValidity and
            // DataDelete all test for it to treat the row as not yet in the database.
            newrow["code"] = -1;
            newrow["name"] = string.Empty;
            newrow["partner_key"] = string.Empty;
            newrow["api_key"] = string.Empty;
            newrow["sync_type"] = 0;
            newrow["ccode"] = DBNull.Value;
            newrow["ocode"] = DBNull.Value;
            m_dtTable.Rows.Add(newrow);
        }
        #endregion

        #region 그리드 Event

        private void dataview_Godo5_GotFocus(object sender, RoutedEventArgs e)
        {
            // When the grid gains focus and holds any rows, including only the placeholder, an
            // editor is opened unless one is already active.
            if (m_dtTable != null && 0 < m_dtTable.Rows.Count)
            {
                if (dataview_Godo5.ActiveEditor == null)
                {
                    dataview_Godo5.ShowEditor();
                }
            }
        }

        /// <summary>
        /// Cell Editor 선택 시 처리
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataview_Godo5_ShownEditor(object sender, EditorEventArgs e)
        {
            var row = (DataRowView)e.Row;
            // The sync_type combo column is left alone. Other editors get SelectAll queued through
            // BeginInvoke so it runs after the editor has finished showing.
            if (e.Column != col_sync_type)
            {
                Dispatcher.BeginInvoke(new Action(() => e.Editor.SelectAll()));
            }
        }

        /// <summary>
        /// Cell 값 변경
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataview_Godo5_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // The grid flag lets programmatic value changes skip saving, and an edit that leaves
            // the text unchanged is ignored.
            if (dataGrid_Godo5.isCellValueChangedNotEvent) { return; }
            if (e.OldValue.ToString() == e.Value.ToString()) { return; }

            // Only edits in these six columns trigger a save; edits in any other column stay in
            // the table unsaved.
            if (e.Column.FieldName == "name" || e.Column.FieldName == "partner_key" || e.Column.FieldName == "api_key"
                || e.Column.FieldName == "comp_name" || e.Column.FieldName == "oname" || e.Column.FieldName == "sync_type")
            {
                var drv = dataGrid_Godo5.GetRow(e.RowHandle) as DataRowView;

                // Example: typing a partner key into the placeholder before a name shows the
                // message. RejectChanges on an Added row removes it from the table, so AddNewRow
                // is needed to restore the entry row.
                if (drv.Row["code"].ToString() == "-1" && drv.Row["name"].ToString() == "")
                {
                    MessageBox.Show("[사이트명]부터 입력하여 주십시오.", "확인");
                    drv.Row.RejectChanges();
                    AddNewRow();
                    dataview_Godo5.MoveLastRow();
                    return;
                }
                SaveGodo5(drv.Row);
            }
        }

        /// <summary>
        /// DB 저장 및 행 추가
        /// </summary>
        /// <returns></returns>
        private bool SaveGodo5(DataRow _nRow)
        {
            // The cast expects code to be stored as an int. Codes above 0 are updated and
            // everything else, including the -1 placeholder, is inserted. A failed save rolls the
            // row back with RejectChanges and returns false.
            if ((int)_nRow["code"] > 0)
            {
                if (!m_dbObject.UpdateRow(_nRow, true))
                {
                    _nRow.RejectChanges();
                    return false;
                }
            }
            else
            {
                if (!m_dbObject.InsertRow(_nRow, true))
                {
                    _nRow.RejectChanges();
                    return false;
                }
                // After a successful insert a fresh placeholder is appended, so an entry row stays
                // at the end of the grid.
                AddNewRow();
            }
            return true;
        }
        #endregion

        #region [키 삭제]
        private void btnGodo5KeyDel_Click(object sender, RoutedEventArgs e)
        {
            DelGodo5Key();
        }

        private void DelGodo5Key()
        {
            int iDeleteCnt = 0;

            // The validity check fills iDeleteCnt and returns false when nothing deletable is
            // selected; the confirmation prompt is asked later, inside DataDelete.
            if (!DelGodo5KeyValidity(out iDeleteCnt))
            {
                return;
            }

            Cursor = Cursors.Wait;
            DataDelete(iDeleteCnt);
            Cursor = Cursors.Arrow;
            dataGrid_Godo5.View.Focus();
        }

        private bool DelGodo5KeyValidity(out int _iDelCnt)
        {
            _iDelCnt = 0;

            if (dataGrid_Godo5.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
                return false;
            }

            foreach (DataRowView row in dataGrid_Godo5.SelectedItems)
            {
                // The placeholder is not counted, so a selection holding only the placeholder gets
                // the same message as an empty selection.
                if (row["code"].ToString() != "-1")
                {
                    _iDelCnt += 1;
                }
            }

            if (_iDelCnt == 0)
            {
                MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
                return false;
            }

            return true;
        }

        private bool DataDelete(int _iMaxCnt)
        {
            bool bRst = true;
            string sCode = string.Empty;
            string sCheckCode = string.Empty;

            // Answering No returns before anything is deleted from the database or from the table.
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, "KEY삭제") == MessageBoxResult.No)
            {
                return false;
            }

            foreach (DataRowView row in dataGrid_Godo5.SelectedItems)
            {
                sCode = row.Row["code"].ToString();
                if (sCode != "-1")
                {
                    // Rows are deleted from the database in selection order, and the loop stops at
                    // the first failure. Codes deleted before the failure are already collected in
                    // sCheckCode.
                    if (!m_dbObject.DeleteRow(sCode, false))
                    {
                        Cursor = Cursors.Arrow;
                        bRst = false;
                        break;
                    }
                    // Each code is added with a leading comma, and Substring(1) below strips the
                    // first one. Example: codes 3 and 7 give ",3,7", which splits into 3 and 7.
                    sCheckCode += string.Format(",{0}", sCode);
                }
            }

            if (sCheckCode != string.Empty)
            {
                string[] sArray = sCheckCode.Substring(1).Split(',');

                for (int i = 0; i < sArray.Length; i++)
                {
                    // Table rows are removed only after the database loop, and only for codes
                    // whose database delete succeeded, even when the loop stopped early.
                    GVar.Db.DataRowDelete(m_dtTable, sArray[i]);
                }
            }

            if (bRst)
            {
                // The success message appears only when every selected saved row was deleted.
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
            }
            else { return false; }
            return bRst;
        }
        #endregion

        #endregion
    }
}
