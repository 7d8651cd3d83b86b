/*
 * Builds a preferences panel for the PlayAuto link. The panel has a solution selector (index 0
 * uses the playauto20_* tables, any other index uses the older playauto_* tables), an auth-type
 * selector, a product-sync checkbox and two grids: API keys, and site/customer mappings. On
 * construction it creates any missing playauto20 tables. LoadSettings then picks the table objects
 * and fills both grids from DataTables, each ending in a placeholder row whose code is -1. Cell
 * edits are written to the database at once through UpdateRow or InsertRow. Whenever the current
 * key row changes, its code is stored and the site grid is reloaded filtered by it.
 */
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace J3Main.UserControls.Preferences
{
    [DesignTimeVisible(false)]
    public partial class PrefPanel_22_DB : UserControl, J3Main.BaseClasses.IPreferences
    {
        #region =====멤버변수=====

        /// <summary>
        /// Options object that Save, SavePlayAuto and cmbAuthType_SelectionChanged write to.
        /// LoadSettings reads through GVar.ConfigDB instead.
        /// </summary>
        private CallaVel.DbObject.Options m_configDB;
        /// <summary>
        /// Static handle to the most recently constructed panel. The constructor overwrites it
        /// every time.
        /// </summary>
        public static PrefPanel_22_DB OptionControl;

        //그리드 내에서 TabStop으로 지정할 필드
        private string[] m_gridTabStops;

        //값이 변경될 때마다 조회할 것인지를 미리 체크하여 검색화면을 보여주기 때문에 바인딩 에러 처리 
        private bool m_CustNoFindYn;
        /// <summary>
        /// One-shot skip flag for the office lookup validators: the next
        /// GridColumnOname_ValidatePlayAuto or GridColumnCname_ValidateCustInfo call resets it to
        /// false and returns without opening a find window.
        /// </summary>
        private bool m_OfficeNoFindYn;

        /// <summary>
        /// Rows for the key grid. RefreshData_Api disposes and replaces it; after a refresh it is
        /// keyed on code and ends with a code -1 placeholder row.
        /// </summary>
        private System.Data.DataTable m_dtTableApi; // 데이타테이블
        /// <summary>
        /// Rows for the site grid, rebuilt by RefreshData_Site with the same placeholder convention
        /// as the key table.
        /// </summary>
        private System.Data.DataTable m_dtTableSite; // 데이타테이블

        /// <summary>
        /// Database object for key rows. LoadSettings sets it and cmbSolution_SelectionChanged
        /// swaps it; SavePlayAuto and DataDeleteApi use it.
        /// </summary>
        private TableBase m_dbObjectAPIKey; // 관리DB
        /// <summary>
        /// Database object for site mapping rows, chosen in LoadSettings from the solution index
        /// and used by SaveSiteInfo and DataDeleteSite.
        /// </summary>
        private TableBase m_dbObjectSiteInfo; // 관리DB

        /// <summary>
        /// Solution index read in LoadSettings, kept so IsChanged can compare it with the combo's
        /// current selection.
        /// </summary>
        private int m_CurrentIndex;
        /// <summary>
        /// Auth-type index read in LoadSettings, kept for the same IsChanged comparison.
        /// </summary>
        private int m_AuthTypeIndex;

        /// <summary>
        /// Grid layout config derived from the form config's ID. Both grids receive it in
        /// InitSpread.
        /// </summary>
        private MjLib.IConfigManager m_cfgGrid;
        /// <summary>
        /// Per-user config for this panel, looked up by the class name.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm;

        /// <summary>
        /// Code of the key row that is current in the key grid. It stays -1 until a row becomes
        /// current, so RefreshData_Site filters on pt_kcode = -1 until then, and AddNewRow_Site
        /// copies it into new site rows for solution 0.
        /// </summary>
        private int m_APIKey_Code = -1; // 선택된 APIKey의 Code
        #endregion
        /// <summary>
        /// Stores the options object, publishes this instance, loads the user configs and runs
        /// PlayAutoDBPatch, so the playauto20 tables exist before LoadSettings queries them.
        /// </summary>
        public PrefPanel_22_DB(CallaVel.DbObject.Options _configDB)
        {
            InitializeComponent();
            m_configDB = _configDB;
            PrefPanel_22_DB.OptionControl = this;

            grbPlayAutoMain.Visibility = Visibility.Visible;
            // The grid config depends on this form config's ID, so this call has to come first.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_configDB = _configDB;
            PrefPanel_22_DB.OptionControl = this;

            grbPlayAutoMain.Visibility = Visibility.Visible;
            // Creates the playauto20 tables only when they are missing, so running this on every
            // construction adds no duplicates.
            PlayAutoDBPatch();

            // The product-sync row is shown only when this add-on flag is set in the global
            // config.
            if (GVar.ConfigDB.AddonChltmdans) spProdSync.Visibility = Visibility.Visible;
        }

        #region =====IPreferences=====

        /// <summary>
        /// No field-level checks are made; the panel always reports itself valid.
        /// </summary>
        public bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Compares the live controls with the values captured in LoadSettings.
        /// </summary>
        public bool IsChanged()
        {
            // For example, loading index 0 and then choosing index 1 makes this true.
            if (cmbSolution.SelectedIndex != m_CurrentIndex) { return true; }
            if (cmbAuthType.SelectedIndex != m_AuthTypeIndex) { return true; }
            // The Tag holds the checkbox state boxed by LoadSettings, so this cast needs
            // LoadSettings to have run first.
            if ((bool)chkPlayAutoProdSync.Tag != chkPlayAutoProdSync.IsChecked) { return true; }

            return false;
        }

        /// <summary>
        /// Only the solution index and the product-sync flag are written here. The auth type is
        /// saved as soon as it changes, and grid rows are saved on each cell edit.
        /// </summary>
        public void Save()
        {
            // 환경설정에 저장 할 부분은 여기에

            if (cmbSolution.SelectedIndex == -1)
            {
                // A combo with nothing selected is stored as "0", the same default LoadSettings
                // uses.
                m_configDB.SetValue("플레이오토연동솔루션", "0");
            }
            else
            {
                m_configDB.SetValue("플레이오토연동솔루션", cmbSolution.SelectedIndex.ToString());
            }

            // Stores "True" or "False" through the nullable bool's ToString; LoadSettings reads
            // this back with bool.Parse.
            m_configDB.SetValue("플레이오토20_상품연동", chkPlayAutoProdSync.IsChecked.ToString());
        }

        // 환경설정창 열릴 때 최초 로딩
        public void LoadSettings()
        {
            // Both indices default to 0 when the key is absent, and GMod.ConvertToInt turns the
            // stored text into the combo index.
            m_CurrentIndex = GMod.ConvertToInt(GVar.ConfigDB.GetValue("플레이오토연동솔루션", "0"));
            this.cmbSolution.SelectedIndex = m_CurrentIndex;

            m_AuthTypeIndex = GMod.ConvertToInt(GVar.ConfigDB.GetValue("플레이오토20_인증방식", "0"));
            this.cmbAuthType.SelectedIndex = m_AuthTypeIndex;

            // Index 0 selects the playauto20 key and site tables, and every other index selects
            // the older ones. These objects must be set before LoadDataPlayAuto saves or deletes
            // anything.
            if (cmbSolution.SelectedIndex == 0)
            {
                m_dbObjectAPIKey = new CallaVel.DbObject.PlayAuto20KeyTable(GVar.Db);
                m_dbObjectSiteInfo = new PlayAuto20SiteTable(GVar.Db);
            }
            else
            {
                m_dbObjectAPIKey = new PlayAutoKeyTable(GVar.Db);
                m_dbObjectSiteInfo = new PlayAutoSiteTable(GVar.Db);
            }
            // InitSpread styles the grids and fills the tab-stop list, so it runs before the data
            // is loaded and before IsTabStopColumn is used.
            InitSpread();
            LoadDataPlayAuto();

            // The checkbox value is parsed from text such as "True", and the same value is kept in
            // Tag as the baseline IsChanged compares against.
            this.chkPlayAutoProdSync.IsChecked = bool.Parse(GVar.ConfigDB.GetValue("플레이오토20_상품연동", "False"));
            this.chkPlayAutoProdSync.Tag = this.chkPlayAutoProdSync.IsChecked;
        }

        /// <summary>
        /// Applies the shared grid style to both grids, builds the item source for the sync_type
        /// combo column and fills the tab-stop field list.
        /// </summary>
        private void InitSpread()
        {
            this.dataGrid_PlayAuto.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
            this.dataGrid_SiteInfo.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);

            string vstrSql = string.Empty;
            System.Data.DataTable vTable = null;

            // This query supplies a table with code and name columns; the two fixed options are
            // appended to it below.
            vstrSql = "SELECT a.code, a.name FROM code_dictionary AS a WHERE a.cate_code = -1";
            vTable = GVar.Db.GetDataTable(vstrSql);

            // Code 0 and code 1 are the two sync_type values that AddNewRow_Api and the SQL
            // defaults use.
            DataRow vRow = vTable.NewRow();
            vRow["code"] = 0;
            vRow["name"] = "플레이오토 상품단가";
            vTable.Rows.Add(vRow);

            vRow = vTable.NewRow();
            vRow["code"] = 1;
            vRow["name"] = "천년상품단가";
            vTable.Rows.Add(vRow);

            // Marks the appended options as unchanged, so the lookup table holds no pending row
            // state.
            vTable.AcceptChanges();

            this.cmbColSyncType.ItemsSource = vTable;

            // For example, "name;partner_key;api_key;sync_type" splits into four field names,
            // which IsTabStopColumn then checks.
            m_gridTabStops = "name;partner_key;api_key;sync_type".Split(';');
        }

        /// <summary>
        /// Saves a key row: a positive code means an update and any other code means an insert. On
        /// failure the row's edits are rejected and false is returned.
        /// </summary>
        private bool SavePlayAuto(DataRow _nRow)
        {
            // The direct cast needs the code column to hold a boxed int; the placeholder's -1 goes
            // the insert way.
            if ((int)_nRow["code"] > 0)
            {
                if (!m_dbObjectAPIKey.UpdateRow(_nRow))
                {
                    _nRow.RejectChanges();
                    return false;
                }
            }
            else
            {
                if (!m_dbObjectAPIKey.InsertRow(_nRow))
                {
                    _nRow.RejectChanges();
                    return false;
                }

                // A successful insert uses up the placeholder, so a fresh code -1 row is appended
                // to keep a blank entry line at the end.
                AddNewRow_Api();
            }

            // The row's sync_type is also stored in the options under a key that ends in the login
            // office code. For example, office 3 and sync_type 1 store "1" under the key suffixed
            // with "3".
            m_configDB.SetValue("플레이오토단가동기화방식" + GVar.LoginUser.OfficeCode.ToString(), _nRow["sync_type"].ToString());

            return true;
        }

        /// <summary>
        /// Saves a site mapping row through m_dbObjectSiteInfo with the same update-or-insert rule
        /// as SavePlayAuto, but converts the code with Convert.ToInt32.
        /// </summary>
        private bool SaveSiteInfo(DataRow _nRow)
        {
            bool bGokuYn = Convert.ToInt32(_nRow["code"]) > 0;

            // Either solution branch updates rows with a positive code, inserts all others, and
            // appends a new placeholder after each successful insert.
            if (cmbSolution.SelectedIndex == 0)
            {
                if (bGokuYn)
                {
                    if (!m_dbObjectSiteInfo.UpdateRow(_nRow))
                    {
                        _nRow.RejectChanges();
                        return false;
                    }
                }
                else
                {
                    if (!m_dbObjectSiteInfo.InsertRow(_nRow))
                    {
                        _nRow.RejectChanges();
                        return false;
                    }

                    AddNewRow_Site();
                }
            }
            else
            {
                if (bGokuYn)
                {
                    if (!m_dbObjectSiteInfo.UpdateRow(_nRow))
                    {
                        _nRow.RejectChanges();
                        return false;
                    }
                }
                else
                {
                    if (!m_dbObjectSiteInfo.InsertRow(_nRow))
                    {
                        _nRow.RejectChanges();
                        return false;
                    }

                    AddNewRow_Site();
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the selection, then deletes the selected key rows with a wait cursor shown, and
        /// finally returns focus to the key grid.
        /// </summary>
        private void DelPlayAutoKey()
        {
            int iDelCnt = 0;

            if (!DelApiValidity(out iDelCnt))
            {
                return;
            }

            // The wait cursor stays on through the confirmation dialog and the deletes in
            // DataDeleteApi.
            this.Cursor = Cursors.Wait;

            DataDeleteApi(iDelCnt);

            this.Cursor = Cursors.Arrow;
            this.dataGrid_PlayAuto.View.Focus();
        }

        /// <summary>
        /// Counterpart of DelPlayAutoKey for the site grid, using DelSiteValidity and
        /// DataDeleteSite.
        /// </summary>
        private void DelSiteInfo()
        {
            int iDelCnt = 0;

            if (!DelSiteValidity(out iDelCnt))
            {
                return;
            }

            this.Cursor = Cursors.Wait;
            DataDeleteSite(iDelCnt);

            this.Cursor = Cursors.Arrow;
            this.dataGrid_SiteInfo.View.Focus();
        }

        /// <summary>
        /// 삭제할 행이 있는지 확인
        /// </summary>
        /// <returns></returns>
        private bool DelApiValidity(out int _iDelCnt)
        {
            // Counts the selected rows whose code is not -1. For example, selecting two saved rows
            // and the placeholder gives 2. A count of zero, or an empty selection, shows the
            // prompt and returns false.
            _iDelCnt = 0;

            if (dataGrid_PlayAuto.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
                return false;
            }

            foreach (var o in dataGrid_PlayAuto.SelectedItems)
            {
                if ((o as System.Data.DataRowView)["code"].ToString() != "-1")
                {
                    _iDelCnt++;
                }
            }

            if (_iDelCnt == 0)
            {
                MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same check as DelApiValidity, applied to the site grid selection.
        /// </summary>
        private bool DelSiteValidity(out int _iDelCnt)
        {
            _iDelCnt = 0;

            if (dataGrid_SiteInfo.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
                return false;
            }

            foreach (var o in dataGrid_SiteInfo.SelectedItems)
            {
                if ((o as System.Data.DataRowView)["code"].ToString() != "-1")
                {
                    _iDelCnt++;
                }
            }

            if (_iDelCnt == 0)
            {
                MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 선택한 행들을 DB에서 삭제하고 메모리 상에서도 삭제
        /// </summary>
        /// <param name="_iMaxCnt"></param>
        private bool DataDeleteApi(int _iMaxCnt)
        {
            // Any failed DB delete makes this false. It decides the return value and whether the
            // success message appears.
            bool bResult = true;
            string strCode = string.Empty;
            string strDelCodeList = string.Empty;

            // Answering No ends the method before anything is deleted.
            if (MjLib.MsgBox.ShowYesNo(J3Main.Properties.Resources.MSG_DEL_YN, "KEY삭제") == MessageBoxResult.No)
            {
                return false;
            }

            // Deletes selected rows from the database one at a time, skipping the placeholder, and
            // stops at the first failure. Codes deleted before that point are still collected.
            foreach (var o in dataGrid_PlayAuto.SelectedItems)
            {
                strCode = (o as System.Data.DataRowView).Row["code"].ToString();

                if (strCode != "-1")
                {
                    if (!m_dbObjectAPIKey.DeleteRow(strCode))
                    {
                        this.Cursor = Cursors.Arrow;
                        bResult = false;

                        break;
                    }
                    else
                    {
                        // Builds a list with a leading comma. For example, codes 3 and 7 give
                        // ",3,7".
                        strDelCodeList += string.Format(",{0}", strCode);
                    }
                }
            }

            if (strDelCodeList != string.Empty)
            {
                // ",3,7" becomes "3,7" and then {"3","7"}; each code is then removed from the
                // in-memory table, which RefreshData_Api keyed on code.
                string[] arrCode = strDelCodeList.Substring(1/*맨처음 쉼표 떼어낸다*/).Split(',');
                for (int i = 0; i < arrCode.Length; i++)
                {
                    GVar.Db.DataRowDelete(m_dtTableApi, arrCode[i]);
                }
            }

            // The success message appears only when every selected delete succeeded; otherwise
            // false is returned with no message.
            if (bResult) //데이타가 정해진 횟수만큼 반복해서 저장되었을때
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
            }
            else
            {
                return false;
            }

            return bResult;
        }

        /// <summary>
        /// Site-grid counterpart of DataDeleteApi. It asks for confirmation, deletes the selected
        /// non-placeholder rows until one fails, removes those that succeeded from m_dtTableSite,
        /// and reports success.
        /// </summary>
        private bool DataDeleteSite(int _iMaxCnt)
        {
            bool bResult = true;
            string strCode = string.Empty;
            string strDelCodeList = string.Empty;

            if (MjLib.MsgBox.ShowYesNo(J3Main.Properties.Resources.MSG_DEL_YN, "KEY삭제") == MessageBoxResult.No)
            {
                return false;
            }

            foreach (var o in dataGrid_SiteInfo.SelectedItems)
            {
                strCode = (o as System.Data.DataRowView).Row["code"].ToString();

                if (strCode != "-1")
                {
                    if (!m_dbObjectSiteInfo.DeleteRow(strCode))
                    {
                        this.Cursor = Cursors.Arrow;
                        bResult = false;

                        break;
                    }
                    else
                    {
                        strDelCodeList += string.Format(",{0}", strCode);
                    }
                }
            }

            if (strDelCodeList != string.Empty)
            {
                // Strips the leading comma and splits the list, exactly as in DataDeleteApi,
                // before the rows are removed from the in-memory site table.
                string[] arrCode = strDelCodeList.Substring(1/*맨처음 쉼표 떼어낸다*/).Split(',');
                for (int i = 0; i < arrCode.Length; i++)
                {
                    GVar.Db.DataRowDelete(m_dtTableSite, arrCode[i]);
                }
            }

            if (bResult) //데이타가 정해진 횟수만큼 반복해서 저장되었을때
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
            }
            else
            {
                return false;
            }

            return bResult;
        }

        /// <summary>
        /// Reloads the key grid and then the site grid with a wait cursor. The site query uses
        /// whatever m_APIKey_Code currently holds.
        /// </summary>
        private void LoadDataPlayAuto()
        {
            this.Cursor = Cursors.Wait;

            RefreshData_Api();
            RefreshData_Site();

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Rebuilds the key table from the solution-specific query, ordered by code.
        /// </summary>
        private void RefreshData_Api()
        {
            string strSql = GetSqlSelect_Api();

            strSql += " ORDER BY a.code ";

            // The previous table is disposed before the new one replaces it as the grid's
            // ItemsSource.
            if (m_dtTableApi != null) m_dtTableApi.Dispose();
            m_dtTableApi = GVar.Db.GetDataTable(strSql);
            // Keys the table on code, the value DataDeleteApi later passes to DataRowDelete.
            GVar.Db.CreateTablePrimaryKey(m_dtTableApi, "code");
            this.dataGrid_PlayAuto.ItemsSource = m_dtTableApi;

            // The placeholder row is appended after loading, and an editor is opened after a short
            // delay.
            AddNewRow_Api();
            ShowEditor_Api();
        }

        /// <summary>
        /// Rebuilds the site table. For solution 0 it is filtered to the current key code;
        /// otherwise no WHERE clause is added.
        /// </summary>
        private void RefreshData_Site()
        {
            string strSql = GetSqlSelect_Site();
            string strWhere = string.Empty;

            if (cmbSolution.SelectedIndex == 0)
            {
                // For example, with key code 5 this gives " AND a.pt_kcode = 5".
                strWhere += string.Format(" AND a.pt_kcode = {0}", this.m_APIKey_Code);
            }

            if (strWhere != string.Empty)
            {
                // Substring(4) drops " AND" and keeps the following space, so the clause becomes "
                // WHERE a.pt_kcode = 5".
                strSql += " WHERE" + strWhere.Substring(4 /*" AND " 를 제거한다*/);
            }

            strSql += " ORDER BY code ";

            if (m_dtTableSite != null) m_dtTableSite.Dispose();
            m_dtTableSite = GVar.Db.GetDataTable(strSql);
            GVar.Db.CreateTablePrimaryKey(m_dtTableSite, "code");
            this.dataGrid_SiteInfo.ItemsSource = m_dtTableSite;

            // The placeholder is appended and the view moves to the last row, which puts the
            // placeholder in focus.
            AddNewRow_Site();
            dataview_SiteInfo.MoveLastRow();
        }

        /// <summary>
        /// 딜레이를 주어 에디터가 보이도록
        /// </summary>
        private void ShowEditor_Api()
        {
            // A one-shot 100 ms timer: the Tick handler stops it on the first tick. It then opens
            // the key grid editor only if none is already active.
            DispatcherTimer timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(100) };
            timer.Start();

            timer.Tick += (sender2, args) =>
            {
                timer.Stop();

                if (dataview_PlayAuto.ActiveEditor == null)
                {
                    dataview_PlayAuto.ShowEditor();
                }
            };
        }

        /// <summary>
        /// 딜레이를 주어 에디터가 보이도록
        /// </summary>
        private void ShowEditor_SiteInfo()
        {
            // Same delayed, one-shot editor opening as ShowEditor_Api, applied to the site grid
            // view.
            DispatcherTimer timer2 = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(100) };
            timer2.Start();

            timer2.Tick += (sender3, args) =>
            {
                timer2.Stop();

                if (dataview_SiteInfo.ActiveEditor == null)
                {
                    dataview_SiteInfo.ShowEditor();
                }
            };
        }

        /// <summary>
        /// Builds the key-grid SELECT without any WHERE or ORDER BY; RefreshData_Api appends the
        /// ordering.
        /// </summary>
        private string GetSqlSelect_Api()
        {
            string strSql = string.Empty;

            if (cmbSolution.SelectedIndex == 0)
            {
                // The playauto20_key query reads the login email, password, auth key and sync type
                // columns, and joins offices for the office name.
                strSql = "SELECT a.code, a.api_key,";
                strSql += " o.code AS ocode, o.comp_name AS oname,";
                strSql += " a.mail_id, a.mail_pw, a.auth_key, a.sync_type";
                strSql += " FROM playauto20_key AS a";
                strSql += " LEFT JOIN offices AS o ON a.ocode = o.code";

            }
            else
            {
                strSql = "SELECT a.code, a.api_key,";
                strSql += " o.code AS ocode, o.comp_name AS oname,";
                // The older table lacks these columns, so constants are selected instead. Both
                // queries therefore return the same column set that AddNewRow_Api and the grid
                // expect.
                strSql += " '' as mail_id, '' as mail_pw, '' as auth_key, 0 as sync_type";
                strSql += " FROM playauto_key AS a";
                strSql += " LEFT JOIN offices AS o ON a.ocode = o.code";
            }

            return strSql;
        }

        /// <summary>
        /// Builds the site-grid SELECT with no WHERE clause; RefreshData_Site adds any filter and
        /// the ordering.
        /// </summary>
        private string GetSqlSelect_Site()
        {
            string strSql = string.Empty;

            if (cmbSolution.SelectedIndex == 0)
            {
                // The mapping rows are inner-joined to site codes with cate_code 1 and to
                // customers, so rows without a match in either table are not returned.
                strSql = " SELECT a.code, a.ccode, c.comp_name, c.code1, a.site_code, b.name AS site_name, a.site_id";
                strSql += " , a.pt_kcode, a.map_type, a.map_key, a.order_name, a.order_tel, a.order_htel";
                strSql += " FROM playauto20_custmap AS a ";
                strSql += " INNER JOIN playauto_code AS b ON a.site_code=b.code AND b.cate_code=1 ";
                strSql += " INNER JOIN customers AS c ON a.ccode = c.code ";
            }
            else
            {
                strSql = " SELECT a.code, a.ccode, c.comp_name, c.code1, a.site_code, b.name AS site_name, a.site_id";
                // The older playauto_cust table has no key link or mapping fields, so constants
                // fill those columns. pt_kcode comes back as -1.
                strSql += " , -1 AS pt_kcode, 0 as map_type, '' as map_key, '' as order_name, '' as order_tel, '' as order_htel";
                strSql += " FROM playauto_cust AS a ";
                strSql += " INNER JOIN playauto_code AS b ON a.site_code=b.code AND b.cate_code=1 ";
                strSql += " INNER JOIN customers AS c ON a.ccode = c.code ";

            }

            return strSql;
        }

        /// <summary>
        /// Appends the blank entry row. Code -1 is how every other method tells the placeholder
        /// apart from saved rows.
        /// </summary>
        private void AddNewRow_Api()
        {
            System.Data.DataRow nRow = m_dtTableApi.NewRow();

            nRow["code"] = -1;
            nRow["api_key"] = string.Empty;
            // A null ocode is the "no office yet" state that the cell-change and lookup handlers
            // check for.
            nRow["ocode"] = DBNull.Value;
            nRow["mail_id"] = string.Empty;
            nRow["mail_pw"] = string.Empty;
            nRow["auth_key"] = string.Empty;
            nRow["sync_type"] = 0;

            m_dtTableApi.Rows.Add(nRow);
        }

        /// <summary>
        /// Appends the blank site entry row with code -1 and empty text or null key fields.
        /// </summary>
        private void AddNewRow_Site()
        {
            System.Data.DataRow nRow = m_dtTableSite.NewRow();

            nRow["code"] = -1;
            nRow["comp_name"] = string.Empty;
            nRow["site_code"] = string.Empty;
            nRow["site_name"] = string.Empty;
            nRow["site_id"] = DBNull.Value;
            nRow["ccode"] = DBNull.Value;
            nRow["code1"] = DBNull.Value;

            // For solution 0 the new row is linked to the current key; otherwise the login office
            // code is stored in pt_kcode.
            if (cmbSolution.SelectedIndex == 0) // 플레이오토
            {
                nRow["pt_kcode"] = this.m_APIKey_Code;
            }
            else
            {
                nRow["pt_kcode"] = GVar.LoginUser.OfficeCode; // 내부 사업장코드를 넣는다
            }

            nRow["map_type"] = 0;
            nRow["map_key"] = string.Empty;
            nRow["order_name"] = string.Empty;
            nRow["order_tel"] = string.Empty;
            nRow["order_htel"] = string.Empty;

            m_dtTableSite.Rows.Add(nRow);
        }

        /// <summary>
        /// Handles the clear button on a saved key row that has an office. After confirmation it
        /// blanks the office fields, then runs the selected-key delete, which shows its own yes/no
        /// prompt.
        /// </summary>
        private void CellButtonClick_o_PlayAuto()
        {
            if (dataGrid_PlayAuto.View.FocusedRowHandle < 0)
            {
                return;
            }

            // The focused row handle is used directly as an index into the table's Rows, so this
            // relies on the grid order matching the table order.
            int iFindIndex = dataGrid_PlayAuto.View.FocusedRowHandle;
            DataRow nRow = m_dtTableApi.Rows[iFindIndex];

            //입력중인 값이 새로운 입력인지 판단
            if (nRow["code"].ToString() == "-1")
            {
                return;
            }

            if (nRow["ocode"].ToString() == "")//회사코드가 없으면 사업장 조회창을 호출하지도 말아라.
            {
                return;
            }

            if (MessageBox.Show("정말 해당 사업장 정보를 삭제하시겠습니까?\n\n함께 저장된 API키 정보도 같이 삭제됩니다.", "API키 삭제", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return;
            }
            else
            {
                nRow["oname"] = "";
                nRow["ocode"] = DBNull.Value;
                // AcceptChanges commits the cleared office fields locally without marking the row
                // as modified.
                nRow.AcceptChanges();

                int iDelCnt=0;
                // The delete works on the grid's selected rows, not only on the row found here;
                // the handle passed in is not used by DataDeleteApi.
                if (DelApiValidity(out iDelCnt)) 
                {
                    DataDeleteApi(iFindIndex);
                }
            }

            // Sets both one-shot flags, so the next lookup validators return without opening a
            // find window.
            m_CustNoFindYn = true;
            m_OfficeNoFindYn = true;
        }

        /// <summary>
        /// Deletes the site grid's selected rows, after DataDeleteSite's confirmation, when a row
        /// is focused.
        /// </summary>
        private void CellButtonClick_o_SiteInfo()
        {
            if (dataGrid_SiteInfo.View.FocusedRowHandle < 0)
            {
                return;
            }

            DataDeleteSite(0);
        }

        /// <summary>
        /// Clears the customer fields of a saved key row after confirmation, saves it through
        /// SavePlayAuto and empties the active editor. It takes the row by focused handle, like
        /// CellButtonClick_o_PlayAuto.
        /// </summary>
        private void PlayAutoCellButtonClick()
        {
            if (dataGrid_PlayAuto.View.FocusedRowHandle < 0)
            {
                return;
            }

            int iFindIndex = dataGrid_PlayAuto.View.FocusedRowHandle;
            DataRow nRow = m_dtTableApi.Rows[iFindIndex];

            //입력중인 값이 새로운 입력인지 판단
            if (nRow["code"].ToString() == "-1")
            {
                return;
            }

            if (nRow["ccode"].ToString() == "")//회사코드가 없으면 사업장 조회창을 호출하지도 말아라.
            {
                return;
            }

            if (MessageBox.Show("정말 해당 쇼핑몰과 연결된 거래처를 삭제하시겠습니까?", "거래처삭제", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return;
            }
            else
            {
                nRow["comp_name"] = "";
                nRow["ccode"] = DBNull.Value;
                nRow["code1"] = DBNull.Value;
                // The cleared values are accepted locally before SavePlayAuto writes the row to
                // the database.
                nRow.AcceptChanges();

                SavePlayAuto(nRow);
            }

            // Sets the skip flag, so the customer validator does not open a lookup when the editor
            // is emptied below.
            this.m_CustNoFindYn = true;

            dataGrid_PlayAuto.View.ActiveEditor.EditValue = "";
        }

        /// <summary>
        /// 이 컬럼이 Tab키를 눌렀을 때 이동할 수 있도록 정의된 컬럼인지
        /// </summary>
        /// <param name="_fieldName"></param>
        /// <returns></returns>
        private bool IsTabStopColumn(string _fieldName)
        {
            // Returns true only for the field names InitSpread put in m_gridTabStops.
            return m_gridTabStops.Contains(_fieldName);
        }

        #endregion

        #region =====이벤트 처리=====

        /// <summary>
        /// 사업장 찾기
        /// </summary>
        private void GridColumnOname_ValidatePlayAuto(object sender, GridCellValidationEventArgs e)
        {
            //진입 조건이 컬럼 변경 확정시 바인딩된 값과 다른지 체크
            if (m_OfficeNoFindYn)
            {
                // Resetting the flag here means only one validation is skipped per time the flag
                // is set.
                m_OfficeNoFindYn = false;
                return;
            }

            // Opens the office finder pre-filled with the typed text (empty when the value is
            // null), allowing adding new entries and a single selection only.
            OfficesFindWindow.Params pFind = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            OfficesTable.DataFind pDbObject = new OfficesTable.DataFind();
            pFind.IsAllowAddNew = true;
            pFind.IsAllowMultiSelect = false;

            System.Data.DataRow nrowFind = TableBase.ShowFindWindow(pDbObject, pFind, Window.GetWindow(this));

            // On a pick, the office name goes into the editor and its code into ocode. On cancel
            // the editor is closed, and if Enter was pressed the focus stays in the current cell.
            if (nrowFind != null)
            {
                dataGrid_PlayAuto.View.ActiveEditor.EditValue = nrowFind["comp_name"];
                dataGrid_PlayAuto.SetFocusedRowCellValue("ocode", nrowFind["code"]);
            }
            else
            {
                dataGrid_PlayAuto.View.HideEditor();

                if (this.dataGrid_PlayAuto.IsEnterKeyPressed)
                {
                    this.dataGrid_PlayAuto.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// Customer lookup for the key grid. It first consumes the skip flag, then requires a saved
        /// row (code not -1) and an office before opening the customer finder.
        /// </summary>
        private void GridColumnCname_ValidatePlayAuto(object sender, GridCellValidationEventArgs e)
        {
            if (m_CustNoFindYn)
            {
                m_CustNoFindYn = false;
                return;
            }


            if (dataGrid_PlayAuto.GetFocusedRowCellValue("code").ToString() == "-1")
            {
                MessageBox.Show("[쇼핑몰]부터 입력하여 주십시오.", "확인");
                dataGrid_PlayAuto.View.HideEditor();
                if (this.dataGrid_PlayAuto.IsEnterKeyPressed)
                {
                    this.dataGrid_PlayAuto.StayCurrentCell(e);
                }

                return;
            }

            if (dataGrid_PlayAuto.GetFocusedRowCellValue("ocode").ToString() == "")
            {
                MessageBox.Show("[사업장]부터 입력하여 주십시오.", "확인");
                dataGrid_PlayAuto.View.HideEditor();
                if (this.dataGrid_PlayAuto.IsEnterKeyPressed)
                {
                    this.dataGrid_PlayAuto.StayCurrentCell(e);
                }

                return;
            }

            // The finder is set to sales mode with the PlayAuto option on; a pick fills the name,
            // ccode and code1 of the focused row.
            CustomersFindWindow.Params pFind = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            CustomersTable.DataFind pDbObject = new CustomersTable.DataFind();
            pFind.IsAllowAddNew = true;
            pFind.IsAllowMultiSelect = false;
            pFind.BizMode = BizMode.SALE;
            pFind.IsPlayAutoYn = true;

            System.Data.DataRow nrowFind = TableBase.ShowFindWindow(pDbObject, pFind, Window.GetWindow(this));

            if (nrowFind != null)
            {
                dataGrid_PlayAuto.View.ActiveEditor.EditValue = nrowFind["comp_name"];
                dataGrid_PlayAuto.SetFocusedRowCellValue("ccode", nrowFind["code"]);
                dataGrid_PlayAuto.SetFocusedRowCellValue("code1", nrowFind["code1"]);
            }
            else
            {
                dataGrid_PlayAuto.View.HideEditor();

                if (this.dataGrid_PlayAuto.IsEnterKeyPressed)
                {
                    this.dataGrid_PlayAuto.StayCurrentCell(e);
                }
            }
        }


        /// <summary>
        /// Site lookup for the site grid. It requires a customer to be chosen first, and each
        /// failed check closes the editor and keeps the focus when Enter was pressed.
        /// </summary>
        private void GridColumnCname_ValidateSiteInfo(object sender, GridCellValidationEventArgs e)
        {
            if (m_CustNoFindYn)
            {
                m_CustNoFindYn = false;
                return;
            }

            if (dataGrid_SiteInfo.GetFocusedRowCellValue("ccode").ToString() == "")
            {
                MessageBox.Show("[거래처]부터 입력하여 주십시오.", "확인");
                dataGrid_SiteInfo.View.HideEditor();
                if (this.dataGrid_SiteInfo.IsEnterKeyPressed)
                {
                    this.dataGrid_SiteInfo.StayCurrentCell(e);
                }

                return;
            }

            PlayAutoShopFindWindow.Params pFind = new PlayAutoShopFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            
            pFind.IsAllowAddNew = true;
            pFind.IsAllowMultiSelect = false;
            // The finder's data source follows the solution: the playauto20 key table for index 0,
            // the older key table otherwise.
            IFindBox pDbObject;
            if (this.cmbSolution.SelectedIndex == 0)
            {
                pDbObject = new CallaVel.DbObject.PlayAuto20KeyTable.DataFind();
            }
            else
            {
                pDbObject = new PlayAutoKeyTable.DataFind();
            }

            DataRow nrowFind = TableBase.ShowFindWindow(pDbObject, pFind, Window.GetWindow(this));

            if (nrowFind != null)
            {
                // The chosen entry's name goes into the editor and its code into site_code. That
                // change then reaches dataview_SiteInfo_CellValueChanged.
                dataGrid_SiteInfo.View.ActiveEditor.EditValue = nrowFind["name"];
                dataGrid_SiteInfo.SetFocusedRowCellValue("site_code", nrowFind["code"]);
            }
            else
            {
                dataGrid_SiteInfo.View.HideEditor();

                if (this.dataGrid_SiteInfo.IsEnterKeyPressed)
                {
                    this.dataGrid_SiteInfo.StayCurrentCell(e);
                }
            }
        }
        
        /// <summary>
        /// Handles Enter in the key grid's lookup and login columns. The solution 0 set adds
        /// mail_id and mail_pw to the checked fields.
        /// </summary>
        private void dataview_PlayAuto_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;

            string[] arrColumn = new string[] { "" };
            if (cmbSolution.SelectedIndex == 0)
            {
                arrColumn = new string[] { "comp_name", "oname", "mail_id", "mail_pw" };
            }
            else
            {
                arrColumn = new string[] { "comp_name", "oname" };
            }

            if (!arrColumn.Contains(dataGrid_PlayAuto.CurrentColumn.FieldName)) return;


            string strWork = string.Empty;
            string strEvnet = string.Empty;

            if (dataGrid_PlayAuto.GetFocusedValue() != null)
            {
                strWork = dataGrid_PlayAuto.GetFocusedValue().ToString();
            }

            if (dataGrid_PlayAuto.View.ActiveEditor != null && dataGrid_PlayAuto.View.ActiveEditor.EditValue != null)
            {
                strEvnet = dataGrid_PlayAuto.View.ActiveEditor.EditValue.ToString();
            }

            // When both the cell value and the editor text are empty, the editor value is set to 1
            // and then back to empty, so the editor sees an edit even though the text is still
            // blank.
            if (strWork == string.Empty && strEvnet == string.Empty && dataGrid_PlayAuto.View.ActiveEditor != null)
            {
                dataGrid_PlayAuto.View.ActiveEditor.EditValue = 1;
                dataGrid_PlayAuto.View.ActiveEditor.EditValue = string.Empty;
            }

        }

        /// <summary>
        /// Queues the clear-office handler through the dispatcher, so it runs after this click
        /// handler returns.
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick_o_PlayAuto(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick_o_PlayAuto));
        }

        /// <summary>
        /// Queues the site delete through the dispatcher in the same way.
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick_SiteInfo(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick_o_SiteInfo));
        }

        private void btnPlayAutoKeyDel_Click(object sender, RoutedEventArgs e)
        {
            DelPlayAutoKey();
        }


        /// <summary>
        /// 포커스 획득시 마다 마지막 에디터 표시
        /// </summary>
        private void dataview_PlayAuto_GotFocus(object sender, RoutedEventArgs e)
        {
            // The table holds at least the placeholder after a refresh. Focusing the grid opens an
            // editor unless one is already active.
            if (m_dtTableApi != null && m_dtTableApi.Rows.Count >= 1)
            {
                if (dataview_PlayAuto.ActiveEditor == null)
                {
                    dataview_PlayAuto.ShowEditor();
                }
            }
        }

        /// <summary>
        /// Editor가 Show 될 때마다 이벤트가 발생한다
        /// </summary>
        private void dataview_PlayAuto_ShownEditor(object sender, EditorEventArgs e)
        {
            // Every column except the sync_type combo gets its text selected once the editor is
            // shown. The dispatcher call defers this until the editor has finished appearing.
            if (e.Column != col_sync_type)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    e.Editor.SelectAll();
                }));
            }

        }

        /// <summary>
        /// Saves a key row as soon as one of its cells changes. Null values, changes made while
        /// isCellValueChangedNotEvent is set, and changes that give the same text are ignored.
        /// </summary>
        private void dataview_PlayAuto_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.Value == null) return;
            if (this.dataGrid_PlayAuto.isCellValueChangedNotEvent) return;

            if (e.OldValue.ToString() == e.Value.ToString()) return;

            System.Data.DataRowView nRow = this.dataGrid_PlayAuto.GetRow(e.RowHandle) as System.Data.DataRowView;

            switch (cmbSolution.SelectedIndex)
            {
                case 0:

                    // Solution 0: editing any column except oname on the placeholder before an
                    // office is set is refused. RejectChanges on a newly added row removes it from
                    // the table, so a fresh placeholder is appended and focused.
                    if (e.Column.FieldName != "oname" && nRow.Row["code"].ToString() == "-1" && nRow.Row["ocode"].ToString() == "")
                    {
                        MessageBox.Show("[사업장]부터 입력하여 주십시오.", "확인");

                        nRow.Row.RejectChanges();
                        AddNewRow_Api();
                        dataview_PlayAuto.MoveLastRow();

                        return;
                    }
                    else
                    {
                        SavePlayAuto(nRow.Row);
                    }
                    break;
                case 1:
                    // Other solutions refuse only an api_key entry on the placeholder while the
                    // office is still empty; every other change is saved. Indices besides 0 and 1
                    // save nothing.
                    if (e.Column.FieldName == "api_key" && nRow.Row["code"].ToString() == "-1" && nRow.Row["ocode"].ToString() == "")
                    {
                        MessageBox.Show("[사업장]부터 입력하여 주십시오.", "확인");

                        nRow.Row.RejectChanges();
                        AddNewRow_Api();
                        dataview_PlayAuto.MoveLastRow();

                        return;
                    }
                    else
                    {
                        SavePlayAuto(nRow.Row);
                    }
                    break;
            }
        }

        /// <summary>
        /// Queues PlayAutoCellButtonClick through the dispatcher, so it runs after the button event
        /// completes.
        /// </summary>
        private void ButtonEditSettings_PlayAuto_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(PlayAutoCellButtonClick));
        }
        private void btnSiteInfoDel_Click(object sender, RoutedEventArgs e)
        {
            DelSiteInfo();
        }

        /// <summary>
        /// Right-clicking while holding both Left Ctrl and Left Alt shows the spDataRepairOff
        /// panel.
        /// </summary>
        private void sp_Main_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftAlt))
                spDataRepairOff.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Handles Enter in the site grid's comp_name and site_name columns, using the same
        /// empty-value toggle as the key grid's handler.
        /// </summary>
        private void dataview_SiteInfo_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            string[] arrColumn = new string[] { "comp_name", "site_name" };
            if (!arrColumn.Contains(dataGrid_SiteInfo.CurrentColumn.FieldName)) return;

            string strWork = string.Empty;
            string strEvnet = string.Empty;

            if (dataGrid_SiteInfo.GetFocusedValue() != null)
            {
                strWork = dataGrid_SiteInfo.GetFocusedValue().ToString();
            }

            if (dataGrid_SiteInfo.View.ActiveEditor != null && dataGrid_SiteInfo.View.ActiveEditor.EditValue != null)
            {
                strEvnet = dataGrid_SiteInfo.View.ActiveEditor.EditValue.ToString();
            }

            if (strWork == string.Empty && strEvnet == string.Empty && dataGrid_SiteInfo.View.ActiveEditor != null)
            {
                dataGrid_SiteInfo.View.ActiveEditor.EditValue = 1;
                dataGrid_SiteInfo.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// 그리드 컬럼의 텍스트가 변경될 때 마다 실행하여 Enter 키를 구분
        /// </summary>
        private void dataview_SiteInfo_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Unlike the key grid handler, there is no null check on e.Value here. The suppression
            // flag and same-text check come first.
            if (this.dataGrid_SiteInfo.isCellValueChangedNotEvent) return;
            if (e.OldValue.ToString() == e.Value.ToString()) return;

            System.Data.DataRowView nRow = this.dataGrid_SiteInfo.GetRow(e.RowHandle) as System.Data.DataRowView;

            // Only placeholder rows are checked, and changes to ccode itself are let through. A
            // site_code entered without a customer, or a site_id entered without a site_code,
            // removes the row and appends a fresh placeholder.
            if (e.Column.FieldName != "ccode" && nRow.Row["code"].ToString() == "-1")
            {
                if (e.Column.FieldName == "site_code" && nRow.Row["ccode"].ToString() == "")
                {
                    MessageBox.Show("[거래처]부터 입력하여 주십시오.", "확인");

                    nRow.Row.RejectChanges();
                    AddNewRow_Site();
                    dataview_SiteInfo.MoveLastRow();

                    return;
                }
                else if (e.Column.FieldName == "site_id" && nRow.Row["site_code"].ToString() == "")
                {
                    MessageBox.Show("[쇼핑몰]부터 입력하여 주십시오.", "확인");

                    nRow.Row.RejectChanges();
                    AddNewRow_Site();
                    dataview_SiteInfo.MoveLastRow();

                    return;
                }
            }

            // A row is saved only once both the site code and the site ID are non-empty. For
            // example, a new row with a customer and a site but no ID stays unsaved.
            if (nRow.Row["site_code"].ToString() != ""
                && nRow.Row["site_id"].ToString() != "")
            {
                SaveSiteInfo(nRow.Row);
            }
        }

        /// <summary>
        /// 포커스 획득시 마다 마지막 에디터 표시
        /// </summary>
        private void dataview_SiteInfo_GotFocus(object sender, RoutedEventArgs e)
        {
            // Same focus behaviour as the key grid: an editor is opened when rows exist and none
            // is active.
            if (m_dtTableSite != null && m_dtTableSite.Rows.Count >= 1)
            {
                if (dataview_SiteInfo.ActiveEditor == null)
                {
                    dataview_SiteInfo.ShowEditor();
                }
            }
        }

        /// <summary>
        /// Editor가 Show 될 때마다 이벤트가 발생한다
        /// </summary>
        private void dataview_SiteInfo_ShownEditor(object sender, EditorEventArgs e)
        {
            // Every site column except col_site_kcode gets its text selected after the editor is
            // shown.
            if (e.Column != this.col_site_kcode)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    e.Editor.SelectAll();
                }));
            }
        }

        /// <summary>
        /// Customer lookup for the site grid. It uses the office skip flag, opens the customer
        /// finder in sales mode, and fills comp_name, ccode and code1.
        /// </summary>
        private void GridColumnCname_ValidateCustInfo(object sender, GridCellValidationEventArgs e)
        {
            //진입 조건이 컬럼 변경 확정시 바인딩된 값과 다른지 체크
            if (m_OfficeNoFindYn)
            {
                m_OfficeNoFindYn = false;
                return;
            }

            CustomersFindWindow.Params pFind = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            CustomersTable.DataFind pDbObject = new CustomersTable.DataFind();
            pFind.IsAllowAddNew = true;
            pFind.IsAllowMultiSelect = false;
            pFind.BizMode = BizMode.SALE;
            pFind.IsPlayAutoYn = true;

            System.Data.DataRow nrowFind = TableBase.ShowFindWindow(pDbObject, pFind, Window.GetWindow(this));

            if (nrowFind != null)
            {
                dataGrid_SiteInfo.View.ActiveEditor.EditValue = nrowFind["comp_name"];
                dataGrid_SiteInfo.SetFocusedRowCellValue("ccode", nrowFind["code"]);
                dataGrid_SiteInfo.SetFocusedRowCellValue("code1", nrowFind["code1"]);
            }
            else
            {
                dataGrid_SiteInfo.View.HideEditor();

                if (this.dataGrid_SiteInfo.IsEnterKeyPressed)
                {
                    this.dataGrid_SiteInfo.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// This button also routes to CellButtonClick_o_SiteInfo, so it deletes the selected site
        /// rows.
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick_CustInfo(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick_o_SiteInfo));
        }

        /// <summary>
        /// An empty RemovedItems means the selection was just set for the first time, for example
        /// by LoadSettings, so no reload happens.
        /// </summary>
        private void cmbSolution_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // Solution 0 shows the four playauto20-only key columns, uses the playauto20 key
            // object and shows the auth-type panel; other solutions hide all of these.
            if (this.cmbSolution.SelectedIndex == 0)
            {
                dataGrid_PlayAuto.SetColumnHidden("mail_id", false);
                dataGrid_PlayAuto.SetColumnHidden("mail_pw", false);
                dataGrid_PlayAuto.SetColumnHidden("auth_key", false);
                dataGrid_PlayAuto.SetColumnHidden("sync_type", false);
                m_dbObjectAPIKey = new CallaVel.DbObject.PlayAuto20KeyTable(GVar.Db);
                this.spAuthType.Visibility = Visibility.Visible;
            }
            else
            {
                dataGrid_PlayAuto.SetColumnHidden("mail_id", true);
                dataGrid_PlayAuto.SetColumnHidden("mail_pw", true);
                dataGrid_PlayAuto.SetColumnHidden("auth_key", true);
                dataGrid_PlayAuto.SetColumnHidden("sync_type", true);
                m_dbObjectAPIKey = new PlayAutoKeyTable(GVar.Db);
                this.spAuthType.Visibility = Visibility.Collapsed;
            }

            // Both grids reload using the new index, which also switches the SELECT statements in
            // GetSqlSelect_Api and GetSqlSelect_Site.
            LoadDataPlayAuto();
        }

        /// <summary>
        /// 테스트
        /// </summary>
        private void btnTest_Click(object sender, RoutedEventArgs e)
        {
            // Reads the first key row's login fields, then calls RequestPlayAuto on the shared
            // ModPlayAuto20 instance with the database and the login office code.
            ModPlayAuto20 mod = ModPlayAuto20.Instance;
            var mail_id = dataGrid_PlayAuto.GetCellValue(0, "mail_id").ToString();
            var mail_pw = dataGrid_PlayAuto.GetCellValue(0, "mail_pw").ToString();
            var auth_key = dataGrid_PlayAuto.GetCellValue(0, "auth_key").ToString();
            mod.RequestPlayAuto(GVar.Db, GVar.LoginUser.OfficeCode);
        }

        #endregion

        /// <summary>
        /// Writes the auth type to the options as soon as it changes, rather than waiting for Save.
        /// An empty selection is stored as "0".
        /// </summary>
        private void cmbAuthType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            if (this.cmbAuthType.SelectedIndex == -1)
            {
                m_configDB.SetValue("플레이오토20_인증방식", "0");
            }
            else
            {
                m_configDB.SetValue("플레이오토20_인증방식", this.cmbAuthType.SelectedIndex.ToString());
            }

        }

        /// <summary>
        /// Creates each playauto20 table only when IsExistTable reports it missing.
        /// ExecuteNonQuerySilent runs every CREATE statement.
        /// </summary>
        private void PlayAutoDBPatch()
        {
            // The key table is created first because the order, sales, mapping and product tables
            // all have foreign keys that point at its code.
            if (!GVar.Db.IsExistTable("playauto20_key")) // 플레이오토2.0 인증키 관리
            {
                var strSql = string.Empty;

                strSql = "";
                strSql += " CREATE TABLE `playauto20_key` (";
                strSql += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
                strSql += " `ocode` INT(11) NULL DEFAULT NULL COMMENT '사업장코드',";
                strSql += " `api_key` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'API키',";
                strSql += " `mail_id` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '플레이오토 로그인 이메일',";
                strSql += " `mail_pw` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '플레이오토 로그인 암호',";
                strSql += " `auth_key` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '솔루션 인증키',";
                strSql += " `maptype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '매핑방식(0:쇼핑몰별, 1:주문자별)',";
                strSql += " `sync_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '주문동기화구분(0:카페24상품단가, 1:천년상품단가)',";
                strSql += " `token` TEXT NOT NULL COMMENT '발행된 토큰',";
                strSql += " `exp_date` DATETIME NULL DEFAULT NULL COMMENT '토큰 만료일시',";
                strSql += " `sol_no` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '솔루션 번호',";
                strSql += " PRIMARY KEY(`code`)";
                strSql += " ) ENGINE = InnoDB CHARSET = utf8 COMMENT = '플레이오토2.0 인증키 관리'";

                GVar.Db.ExecuteNonQuerySilent(strSql);
            }

            // Order sync rows cascade on update and delete from both sale_ord_m and
            // playauto20_key, so that table also has to exist beforehand.
            if (!GVar.Db.IsExistTable("playauto20_ord_m")) // 주문 플레이오토2.0 동기화
            {
                var strSql = string.Empty;

                strSql = "";
                strSql += " CREATE TABLE `playauto20_ord_m` (";
                strSql += " `pt_kcode` INT(11) NOT NULL COMMENT 'API키 고유번호',";
                strSql += " `midx` INT(11) NOT NULL COMMENT '천년 주문 마스터번호',";
                strSql += " `uniq` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '주문고유번호' COLLATE 'utf8_general_ci',";
                strSql += " `ori_uniq` VARCHAR(20) NOT NULL DEFAULT '0' COMMENT '원본 주문고유번호(사본주문인 경우)',";
                strSql += " `bundle_no` VARCHAR(20) NOT NULL DEFAULT '0' COMMENT '주문 묶음번호',";
                strSql += " PRIMARY KEY(`pt_kcode`, `midx`, `uniq`) USING BTREE,";
                strSql += " INDEX `fk_playauto20_ord_m__midx` (`midx`) USING BTREE,";
                strSql += " CONSTRAINT `fk_playauto20_ord_m__midx` FOREIGN KEY(`midx`) REFERENCES `sale_ord_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
                strSql += " CONSTRAINT `fk_playauto20_ord_m__pt_kcode` FOREIGN KEY(`pt_kcode`) REFERENCES `playauto20_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
                strSql += " ) COMMENT = '주문 플레이오토2.0 동기화'";
                strSql += " COLLATE = 'utf8_general_ci'";
                strSql += " ENGINE = InnoDB";

                GVar.Db.ExecuteNonQuerySilent(strSql);
            }
            // Same layout as the order sync table, but linked to sale_m.
            if (!GVar.Db.IsExistTable("playauto20_sale_m")) // 매출 플레이오토2.0 동기화
            {
                var strSql = string.Empty;

                strSql = "";
                strSql += " CREATE TABLE `playauto20_sale_m` (";
                strSql += " `pt_kcode` INT(11) NOT NULL COMMENT '플레이오토2.0 API키 고유번호',";
                strSql += " `midx` INT(11) NOT NULL COMMENT '천년 매출 마스터번호',";
                strSql += " `uniq` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '주문고유번호' COLLATE 'utf8_general_ci',";
                strSql += " `ori_uniq` VARCHAR(20) NOT NULL DEFAULT '0' COMMENT '원본 주문고유번호(사본주문인 경우)' COLLATE 'utf8_general_ci',";
                strSql += " `bundle_no` VARCHAR(20) NOT NULL DEFAULT '0' COMMENT '주문 묶음번호' COLLATE 'utf8_general_ci',";
                strSql += " PRIMARY KEY(`pt_kcode`, `midx`, `uniq`) USING BTREE,";
                strSql += " INDEX `fk_playauto20_sale_m__midx` (`midx`) USING BTREE,";
                strSql += " CONSTRAINT `fk_playauto20_sale_m__midx` FOREIGN KEY(`midx`) REFERENCES `sale_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
                strSql += " CONSTRAINT `fk_playauto20_sale_m__pt_kcode` FOREIGN KEY(`pt_kcode`) REFERENCES `playauto20_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
                strSql += " ) COMMENT = '주문 플레이오토2.0 동기화'";
                strSql += " COLLATE = 'utf8_general_ci'";
                strSql += " ENGINE = InnoDB";

                GVar.Db.ExecuteNonQuerySilent(strSql);
            }

            // The mapping table the site grid reads for solution 0. Its pt_kcode and ccode cascade
            // from playauto20_key and customers.
            if (!GVar.Db.IsExistTable("playauto20_custmap")) // 플레이오토2.0 거래처 매칭
            {
                var strSql = string.Empty;

                strSql = "";
                strSql += " CREATE TABLE `playauto20_custmap` (";
                strSql += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
                strSql += " `pt_kcode` INT(11) NOT NULL COMMENT '환경설정 API키',";
                strSql += " `map_type`\tTINYINT(1) NOT NULL DEFAULT '0' COMMENT '매핑방식(0:쇼핑몰별, 1:수령자별)',";
                strSql += " `map_key` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '매핑키(쇼핑몰코드or주문 수령자명)',";
                strSql += " `ccode` INT(11) NOT NULL COMMENT '거래처코드',";
                strSql += " `site_code` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '쇼핑몰코드',";
                strSql += " `site_id` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '쇼핑몰ID',";
                strSql += " `order_name` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수령자명',";
                strSql += " `order_tel` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수령자연락처',";
                strSql += " `order_htel` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수령자휴대전화',";
                strSql += " PRIMARY KEY(`code`),";
                strSql += " INDEX `fk_playauto20_custmap__pt_kcode` (`pt_kcode`),";
                strSql += " INDEX `fk_playauto20_custmap__ccode` (`ccode`),";
                strSql += " INDEX `fk_playauto20_custmap__site_id` (`site_id`),";
                strSql += " INDEX `idx_playauto20_custmap__order_name` (`order_name`),";
                strSql += " INDEX `idx_playauto20_custmap__order_tel` (`order_tel`),";
                strSql += " INDEX `idx_playauto20_custmap__order_htel` (`order_htel`),";
                strSql += " CONSTRAINT `fk_playauto20_custmap__ccode` FOREIGN KEY(`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
                strSql += " CONSTRAINT `fk_playauto20_custmap__pt_kcode` FOREIGN KEY(`pt_kcode`) REFERENCES `playauto20_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
                strSql += " ) ENGINE = InnoDB CHARSET = utf8 COMMENT = '플레이오토2.0 거래처 매핑'";

                GVar.Db.ExecuteNonQuerySilent(strSql);
            }

            // Product mapping keyed on key code, product code, product number and SKU code, with
            // cascading links to product_m and playauto20_key.
            if (!GVar.Db.IsExistTable("playauto20_prod")) // 플레이오토2.0 상품매칭
            {
                var strSql = string.Empty;

                strSql = "";
                strSql += " CREATE TABLE `playauto20_prod` (";
                strSql += " `pt_kcode` INT(11) NOT NULL COMMENT 'API키 고유번호',";
                strSql += " `pcode` INT(11) NOT NULL COMMENT '천년 상품코드',";
                strSql += " `pt_prod_no` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '플레이오토2.0 상품고유번호',";
                strSql += " `pt_prod_name` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '플레이오토2.0 상품명',";
                strSql += " `pt_sku_cd` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '플레이오토2.0 SKU코드',";
                strSql += " `pt_sku_name` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '플레이오토2.0 SKU상품명',";
                strSql += " `autoyn` TINYINT(4) NOT NULL DEFAULT '0',";
                strSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                strSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
                strSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
                strSql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
                strSql += " PRIMARY KEY(`pt_kcode`, `pcode`, `pt_prod_no`, `pt_sku_cd`) USING BTREE,";
                strSql += " INDEX `fk_playauto20_prod__pt_kcode` (`pt_kcode`) USING BTREE,";
                strSql += " INDEX `fk_playauto20_prod__pcode` (`pcode`) USING BTREE,";
                strSql += " INDEX `idx_playauto20_prod__pt_prod_no` (`pt_prod_no`) USING BTREE,";
                strSql += " INDEX `idx_playauto20_prod__pt_sku_cd` (`pt_sku_cd`) USING BTREE,";
                strSql += " CONSTRAINT `fk_playauto20_prod__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
                strSql += " CONSTRAINT `fk_playauto20_prod__pt_kcode` FOREIGN KEY(`pt_kcode`) REFERENCES `playauto20_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
                strSql += " ) COMMENT = '플레이오토2.0 상품매핑'";
                strSql += " COLLATE = 'utf8_general_ci'";
                strSql += " ENGINE = InnoDB";

                GVar.Db.ExecuteNonQuerySilent(strSql);
            }
        }

        /// <summary>
        /// Runs when the current key row changes. Calls with no routed event are ignored, and so is
        /// a new item that is not a DataRowView.
        /// </summary>
        private void dataGrid_PlayAuto_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (e.RoutedEvent == null)
            {
                return;
            }
            System.Data.DataRowView row = e.NewItem as System.Data.DataRowView;
            if (row == null)
            {
                return;
            }

            // The row's code becomes the site filter; selecting the placeholder sets it to -1. The
            // site grid is then reloaded.
            this.m_APIKey_Code = GMod.ConvertToInt(row["code"]);

            this.RefreshData_Site();
        }
    }
}
