/*
 * Lets an administrator pick a storehouse and choose which offices are linked to it, which is
 * stored as rows of office_x_storehouse. Window_ContentRendered fills the storehouse list and then
 * the office list for the selected storehouse. FillOffices records the linked office codes in
 * m_sSelectedOld, and Save, Window_Closing and StoreHouseList_SelectionChanged compare each
 * office's IsChecked against that string to find unsaved changes. A checked office is saved by
 * inserting a link row. An unchecked office is unlinked only when no stock quantity or employee is
 * tied to the pair, and its stock and load-place rows are then deleted.
 */
using MjLib;
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjWpfForms;
namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class Office_X_storehouseWindow : Window
    {
        /// <summary>
        /// Per-window settings keyed by this window's type name; it holds the three view checkbox
        /// states between sessions.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Selection index from before the latest storehouse change, used to move the selection
        /// back when the user keeps unsaved office edits.
        /// </summary>
        private int StoreHousesListPrevIndex;
        /// <summary>
        /// Baseline of linked office codes as a ';'-delimited string, e.g. ";3;7;". The delimiters
        /// on both sides make the lookup for ";1;" miss ";11;", so only whole codes match.
        /// </summary>
        private string m_sSelectedOld = string.Empty;

        public Office_X_storehouseWindow()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
        }

        private bool InitControls()
        {
            // Load config
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return false;
            }

            // Each view option falls back to "True" when the key is absent, so all three filters
            // start in their permissive state.
            chkViewHideStoreHouse.IsChecked = bool.Parse(m_cfgForm.GetValue("숨김_창고_보기", true.ToString()));
            chkViewHideOffice.IsChecked = bool.Parse(m_cfgForm.GetValue("숨김_사업장_보기", true.ToString()));
            chkViewSelectOffice.IsChecked = bool.Parse(m_cfgForm.GetValue("선택된_사업장만_보기", true.ToString()));

            return true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool bChanged = false;
            // Same baseline comparison as Save: it stops at the first office whose IsChecked
            // differs from whether its code appears in m_sSelectedOld.
            for (int i = 0; i < OfficeList.Items.Count; i++)
            {
                var code = ((OfficeListItem)OfficeList.Items[i]).Id;
                bool bChecked = Convert.ToBoolean(m_sSelectedOld.IndexOf(";" + code.ToString() + ";") > -1);
                if (GetItemChecked(i) != bChecked)
                {
                    bChanged = true;
                    break;
                }
            }

            if (bChanged == true)
            {
                // Answering No cancels the close and skips the common closing step, so the window
                // stays open with its edits.
                if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011) == MessageBoxResult.No)
                { e.Cancel = true; return; }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Input rights are checked here, so the F2 shortcut, which clicks this button, goes
            // through the same check.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT))
                return;

            if (GVar.LoginUser.IsAdmin && StoreHouseList.Items.Count > 0)
            {
                // The result of Save is not checked; the office list is reloaded either way, which
                // rebuilds m_sSelectedOld from the database.
                Save();

                // 선택된 창고의 보여지기 상태를 업데이트
                var item = StoreHouseList.SelectedItem as StoreHouseListItem;
                if (item == null) return;
                FillOffices(item.code);
                // The colour is recomputed from the fresh link table: Black by default, Blue when
                // more than one office row references this storehouse.
                item.ContentColor = Brushes.Black;
                StoreHouseList.Items.Refresh();
                var dt = GetOfficeXStoreHouseDt();
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (dt.Select("scode = " + item.code.ToString()).Length > 1)
                    {
                        item.ContentColor = Brushes.Blue;
                        StoreHouseList.Items.Refresh();
                    }
                }
            }
        }

        private bool Save()
        {
            //창고 선택 여부 확인
            if (StoreHouseList.SelectedIndex == -1)
            {
                MessageBox.Show(Properties.Resources.Str04893);
                return false;
            }

            //보여지는 Office List에서 check 상태가 변경된 사업장 count 체크
            bool bChecked;
            int nOfficeCode;
            // The selected item is cast directly, which relies on the SelectedIndex check above
            // having passed.
            var stoCode = ((StoreHouseListItem)StoreHouseList.SelectedItem).code;
            int nCount = 0;
            for (int i = 0; i < OfficeList.Items.Count; i++)
            {
                OfficeListItem item = (OfficeListItem)OfficeList.Items[i];
                nOfficeCode = item.Id;
                bChecked = Convert.ToBoolean(m_sSelectedOld.IndexOf(";" + nOfficeCode.ToString() + ";") > -1);
                // Only offices whose state differs from the baseline are written; an office
                // checked before loading and still checked causes no database call.
                if (GetItemChecked(i) != bChecked)
                {
                    nCount += 1;
                    if (GetItemChecked(i)) //사업장 체크시
                    {
                        // Processing stops at the first failed insert or delete, so later changed
                        // offices are left unprocessed and false is returned.
                        if (SaveSelected(nOfficeCode, stoCode, item.DisplayName) == false) //사업장 창고 저장
                            return false;
                    }
                    else //사업장 체크 해제시
                    {
                        if (SaveUnSelected(nOfficeCode, stoCode, item.DisplayName) == false) //사업장 창고 저장
                            return false;
                    }
                }
            }

            // The success message appears even when nothing changed.
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, false, 1000);

            // For the configured return storehouse, any visible office that is unchecked and not
            // hidden (Black rather than Red) triggers a single information message.
            if (GVar.ConfigDB.OptReturnStoreHouseUse && stoCode == GVar.ConfigDB.OptReturnStoreHouseCode)
            {
                for (int i = 0; i < OfficeList.Items.Count; i++)
                {
                    OfficeListItem item = (OfficeListItem)OfficeList.Items[i];
                    if (item.IsChecked == false && item.ContentColor == Brushes.Black)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str06782, "");
                        break;
                    }
                }
            }

            //변경된 사업장이 없으면 그대로 종료
            if (nCount == 0) return true;

            // The baseline is rebuilt from the items shown in OfficeList.
            m_sSelectedOld = ";";
            for (int i = 0; i < OfficeList.Items.Count; i++)
            {
                OfficeListItem item = (OfficeListItem)OfficeList.Items[i];
                m_sSelectedOld = m_sSelectedOld + item.Id.ToString() + ";";
            }

            return true;
        }

        private DataTable GetOfficeXStoreHouseDt()
        {
            string sql = string.Empty;

            // 사업장 목록이 보이기인 경우 창고 목록에서 보이는 창고만 표시하기 위해 비교
            sql = "SELECT r.ocode, r.scode FROM office_x_storehouse AS r";
            sql += " INNER JOIN offices AS o";
            sql += " ON r.ocode = o.code";
            // IsChecked is a nullable bool, so this compares against false explicitly instead of
            // negating.
            if (chkViewHideOffice.IsChecked == false)
                sql = sql + " WHERE o.hidden = 0";

            return GVar.Db.GetDataTable(sql, true, false);
        }
        
        // 창고 리스트를 채우는 함수
        private void FillStoreHouses(bool isAdmin)
        {
            string sql = string.Empty;
            // Fills the storehouse list with one entry per storehouse row that has a code and a
            // name. Hidden storehouses are Red, storehouses referenced by more than one link row
            // are Blue, and all others are Black. Non-admins see only storehouses linked to their
            // own office.
            DbDataReader rdDb = null;

            // 사업장 체크 등록된 창고 표시를 위해 Datatable 선언 후 받아 옴
            DataTable dt = GetOfficeXStoreHouseDt();

            StoreHouseList.Items.Clear();
            sql += " SELECT s.code, s.name, s.hidden FROM storehouses AS s";

            // For non-admins the inner join drops every storehouse without a link row for the
            // login user's office.
            if (isAdmin == false)
                sql = sql + " INNER JOIN office_x_storehouse AS r ON (s.code = r.scode AND r.ocode = " + GVar.LoginUser.OfficeCode + ")";

            if (chkViewHideStoreHouse.IsChecked == false)
                sql = sql + " WHERE s.hidden = 0";

            if (GVar.Db.ExecuteReader(sql, out rdDb) == false) return;
            while (rdDb.Read())
            {
                // Rows with a null code or name are skipped rather than shown with blanks.
                if (rdDb["code"] != DBNull.Value && rdDb["name"] != DBNull.Value)
                {
                    StoreHouseListItem item = new StoreHouseListItem();

                    item.code = int.Parse(rdDb["code"].ToString());
                    item.name = rdDb["name"].ToString();
                    item.DisplayName = "[" + item.code.ToString() + "] " + item.name;
                    // Hidden takes priority: a hidden storehouse stays Red even when several
                    // offices share it.
                    if (bool.Parse(rdDb["hidden"].ToString()))
                    {
                        // 숨김 창고 표시(Red)
                        item.ContentColor = Brushes.Red;
                    }
                    else
                    {
                        // 기존 창고에서 등록된 사업장 갯수 조회 후 표시
                        item.ContentColor = Brushes.Black;

                        if (dt != null && dt.Rows.Count > 0)
                        {
                            // Example: link rows (1,5), (2,5) and (3,8) give storehouse 5 two
                            // matches, so it is Blue, and storehouse 8 one match, so it stays
                            // Black.
                            if (dt.Select("scode = " + item.code.ToString()).Length > 1)
                            {
                                // 사업장 2개 이상 등록된 창고 표시(Blue)
                                item.ContentColor = Brushes.Blue;
                            }
                        }
                    }

                    StoreHouseList.Items.Add(item);
                }
            }
            rdDb.Close();
            
            //창고 리스트의 첫번째 항목 선택
            if (StoreHouseList.Items.Count > 0)
                StoreHouseList.SelectedIndex = 0;
        }

        // 사업장 리스트를 채우는 함수
        // 창고 리스트 선택시에도 호출됨
        private void FillOffices(int scode)
        {
            // Reloads the office list for storehouse scode and resets the baseline. The LEFT JOIN
            // keeps every office, and a non-null r.ocode marks an office already linked to this
            // storehouse.
            OfficeList.Items.Clear();
            m_sSelectedOld = ";";

            bool bChecked;

            string sql = "SELECT o.code, o.comp_name, r.ocode, o.hidden FROM offices as o LEFT JOIN office_x_storehouse AS r ON (o.code = r.ocode and r.scode = " + scode + ")";
            if (chkViewHideOffice.IsChecked == false)
                sql += " WHERE o.hidden = 0";

            sql += " ORDER BY o.code";

            DbDataReader rdDb = null;
            if (GVar.Db.ExecuteReader(sql, out rdDb) == false) return;
            while (rdDb.Read())
            {
                // The baseline is recorded before the "selected only" filter below, so it includes
                // linked offices even when they are not added to the list.
                if (rdDb["ocode"] != DBNull.Value )
                {
                    bChecked = true;
                    m_sSelectedOld = m_sSelectedOld + rdDb["code"].ToString() + ";";
                }
                else
                {
                    bChecked = false;
                }
                //check box에 표시할 항목 추가
                OfficeListItem item = new OfficeListItem();

                // The code column is cast directly to int, unlike the storehouse code, which is
                // parsed from text.
                item.Id = (int)rdDb["code"];
                item.IsChecked = bChecked;
                item.Name = rdDb["comp_name"].ToString();
                item.DisplayName = "[" + item.Id.ToString() + "] " + item.Name;
                if (bool.Parse(rdDb["hidden"].ToString()))
                {
                    // 숨김 사업장 표시(Red)
                    item.ContentColor = Brushes.Red;
                }
                else
                {
                    item.ContentColor = Brushes.Black;
                }

                // With "selected only" on, unlinked offices are left out of the list entirely, so
                // they cannot be checked until the filter is turned off.
                if (chkViewSelectOffice.IsChecked == true)
                {
                    if (bChecked == true)
                        OfficeList.Items.Add(item);
                }
                else
                {
                    OfficeList.Items.Add(item);
                }
            }
            rdDb.Close();
        }

        // 사입장 code를 검색하여 창고에 등록된 사업장 count를 반환
        private int GetOfficeCheckedCount(int ocode)
        {
            string sql = "SELECT count(*) AS `count` FROM office_x_storehouse WHERE ocode = " + ocode;
            // count(*) always returns one row, so Rows[0] exists even when the office has no
            // links.
            return int.Parse(GVar.Db.GetDataTable(sql, true, false).Rows[0]["count"].ToString());
        }

        // 사업장 체크 상태 반환
        private bool GetItemChecked(int index)
        {
            return ((OfficeListItem)OfficeList.Items[index]).IsChecked;
        }

        // 선택된 창고의 사업장 목록을 저장함
        private bool SaveSelected(int ofcCode, int stoCode, string stoName)
        {
            //office_x_storehouse테이블에 insert함
            string sql = string.Format("INSERT INTO office_x_storehouse (ocode, scode) VALUES ({0}, {1})", ofcCode, stoCode);

            if (GVar.Db.ExecuteNonQuery(sql) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return false;
            }
            return true;
        }

        // 선택 해제된 사업장을 창고에서 삭제함
        private bool SaveUnSelected(int ofcCode, int stoCode, string stoName)
        {
            string sql;
            //stock_begin테이블에 qty가 0이 아닌 항목이 있으면 삭제할 수 없음
            sql = "ocode = " + ofcCode;
            sql = sql + " AND scode = " + stoCode;
            sql = sql + " AND qty <> 0";
            if (GVar.Db.IsExistRow("stock_begin", sql))
            {
                MsgBox.ShowExclamation(string.Format(Properties.Resources.Str04909, stoName), "");
                return false;
            }
            //stock_current테이블에 qty가 0이 아닌 항목이 있으면 삭제할 수 없음
            sql = "ocode = " + ofcCode;
            sql = sql + " AND scode = " + stoCode;
            sql = sql + " AND qty <> 0";
            if (GVar.Db.IsExistRow("stock_current", sql))
            {
                MsgBox.ShowExclamation(string.Format(Properties.Resources.Str04911, stoName), "");
                return false;
            }
            //employees테이블에서 이 창고에 배정된 이용자가 있는지 조회함
            sql = "ocode = " + ofcCode;
            sql = sql + " AND scode = " + stoCode;
            if (GVar.Db.IsExistRow("employees", sql))
            {
                MsgBox.ShowExclamation(string.Format(Properties.Resources.Str04910, stoName), "");
                return false;
            }

            //office_x_storehouse테이블에서 지움
            sql = "DELETE FROM office_x_storehouse";
            sql = sql + " WHERE ocode=" + ofcCode;
            sql = sql + " AND scode=" + stoCode;
            // The link row is deleted first; only when that reports affected rows does the cleanup
            // below run.
            if (GVar.Db.ExecuteNonQuery(sql) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return false;
            }
            //stock_begin에 있는 내용 지움
            sql = "DELETE FROM stock_begin";
            sql = sql + " WHERE ocode = " + ofcCode;
            sql = sql + " AND scode = " + stoCode;
            GVar.Db.ExecuteNonQuery(sql);
            //stock_current에 있는 내용 지움
            sql = "DELETE FROM stock_current";
            sql = sql + " WHERE ocode = " + ofcCode;
            sql = sql + " AND scode = " + stoCode;
            GVar.Db.ExecuteNonQuery(sql);
            //product_loadplace에 있는 내용 지움
            sql = "DELETE FROM product_loadplace";
            sql = sql + " WHERE ocode = " + ofcCode;
            sql = sql + " AND scode = " + stoCode;
            GVar.Db.ExecuteNonQuery(sql);

            return true;
        }

        // Offices check box 클릭된 경우
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;

            StoreHouseListItem Item = StoreHouseList.SelectedItem as StoreHouseListItem;
            foreach (OfficeListItem office in OfficeList.Items)
            {
                //클릭된 checkbox찾기
                if (checkBox.Content.ToString() == office.DisplayName )
                {
                    int nStoCode = Item.code;
                    int nOfcCode = office.Id;
                    // The checks run only when the matched office's IsChecked reads false; a click
                    // that leaves it true is accepted as is.
                    if (office.IsChecked == false)
                    {
                        //false->true로 변경되면

                        if (GetOfficeCheckedCount(nOfcCode) == 1)
                        {
                            MessageBox.Show("[" + office.DisplayName + Properties.Resources.Str04895, GMod.GetApplicationProductName());
                            checkBox.IsChecked = !checkBox.IsChecked;
                            e.Handled = true;
                            return;
                        }

                        string sql = string.Empty;
                        sql = "ocode = " + nOfcCode;
                        sql = sql + " AND scode = " + nStoCode;
                        // An employee assigned to this office and storehouse also blocks the
                        // change and flips the box back. Unlike the first check there is no
                        // return, so the loop carries on.
                        if (GVar.Db.IsExistRow("employees", sql))
                        {
                            MessageBox.Show(string.Format(Properties.Resources.Str04897, office.DisplayName, Item.name), GMod.GetApplicationProductName());
                            checkBox.IsChecked = !checkBox.IsChecked;
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        // 사업장 보이기 체크 이벤트
        private void chkViewHideOffice_Click(object sender, RoutedEventArgs e)
        {
            // Each view toggle saves its state to the config, then reloads the lists it affects.
            m_cfgForm.SetValue("숨김_사업장_보기", chkViewHideOffice.IsChecked.ToString());
            var item = StoreHouseList.SelectedItem as StoreHouseListItem;
            if (item != null) FillOffices(item.code);
        }

        // 사업장 등록된 항목만 보기 체크 이벤트
        private void chkViewSelectOffice_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("선택된_사업장만_보기", chkViewSelectOffice.IsChecked.ToString());
            var item = StoreHouseList.SelectedItem as StoreHouseListItem;
            if (item != null) FillOffices(item.code);
        }

        // 창고 숨김 보기 체크 이벤트
        private void chkViewHideStoreHouse_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("숨김_창고_보기", chkViewHideStoreHouse.IsChecked.ToString());
            // Changing storehouse visibility rebuilds the storehouse list, which resets the
            // selection to the first entry, so the office list is reloaded explicitly.
            FillStoreHouses(GVar.LoginUser.IsAdmin);
            var item = StoreHouseList.SelectedItem as StoreHouseListItem;
            if (item != null) FillOffices(item.code);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys saves through the button's click path.
            if (e.Key == Key.F2 && (e.KeyboardDevice.Modifiers == ModifierKeys.None))
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void StoreHouseList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A first selection with nothing removed has no unsaved state to guard; only the index
            // is stored.
            if (e.RemovedItems.Count == 0) { StoreHousesListPrevIndex = StoreHouseList.SelectedIndex; return; }

            bool bChecked;
            // 저장 여부 체크
            for (int i = 0; i < OfficeList.Items.Count; i++)
            {
                OfficeListItem item = (OfficeListItem)OfficeList.Items[i];
                var code = item.Id;
                bChecked = Convert.ToBoolean(m_sSelectedOld.IndexOf(";" + code.ToString() + ";") > -1);
                if (GetItemChecked(i) != bChecked)
                {
                    // Any answer other than No leaves the loop and loads the new storehouse's
                    // offices, dropping the unsaved checks.
                    if (MsgBox.ShowYesNo(this, Properties.Resources.Str04898, Properties.Resources.Str01055) != MessageBoxResult.No)
                        break;

                    item.IsChecked = !item.IsChecked;
                    // Moving the selection back raises this handler again, and it then compares
                    // against the same baseline.
                    StoreHouseList.SelectedIndex = StoreHousesListPrevIndex;
                    return;
                }
            }

            StoreHousesListPrevIndex = StoreHouseList.SelectedIndex;
            if (StoreHouseList.SelectedItem != null)
            {
                StoreHouseListItem itm = StoreHouseList.SelectedItem as StoreHouseListItem;
                FillOffices(itm.code);
            }
        }

        private void CheckBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Runs in the preview phase, so non-admins are stopped before the checkbox toggles or
            // CheckBox_Click runs.
            if (GVar.LoginUser.IsAdmin == false)
            {
                MessageBox.Show(Properties.Resources.Str04900, GMod.GetApplicationProductName());
                e.Handled = true;
                return;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Rights are checked after rendering, and the lists are filled only when the user may
            // view this window.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }

            FillStoreHouses(GVar.LoginUser.IsAdmin);
            StoreHouseListItem itm = StoreHouseList.SelectedItem as StoreHouseListItem;
            if (itm != null) FillOffices(itm.code);
            StoreHouseList.Focus();
        }
    }

	/// <summary>
	/// One entry in the storehouse list; ContentColor carries the Red, Blue or Black marker
	/// assigned by FillStoreHouses.
	/// </summary>
	public class StoreHouseListItem
    {
        public int code { get; set; }
        public string name { get; set; }
        public string DisplayName { get; set; }
		public Brush ContentColor { get; set; }
    }

    /// <summary>
    /// One entry in the office list. IsChecked starts from whether a link row exists for the
    /// selected storehouse and is then compared against m_sSelectedOld to detect edits.
    /// </summary>
    public class OfficeListItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public bool IsChecked { get; set; }
		public Brush ContentColor { get; set; }
    }
}
