/*
 * Undoes an earlier import by deleting the records listed in a rollback log. In PDA mode it
 * instead only picks a rollback file and hands its path back to the caller. In normal mode
 * FillList lists the log files for the picked date, and DataDelete parses each "midx;seq;logtime"
 * line. It then builds one master row per distinct midx and one detail row per line, and checks
 * that every detail still exists. After a confirmation it deletes the details through
 * SaleDetTable, removes masters left empty, and deletes the log file. The biz mode picks the buy
 * or sale tables, and m_bPDARollback chooses between the two paths each time the list is filled or
 * the delete button is pressed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Speech.Synthesis;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// SaleImportCancelWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleImportCancelWindow : Window
    {
        #region 멤버 변수
        //Form과 Grid 설정 관련
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid configuration is looked up from the form configuration's ID, so the form
        /// configuration must be loaded first.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Set only by the mode constructor: buy_m and buy_d for BUY, sale_m and sale_d for any
        /// other mode. The parameterless constructor leaves both null, and the PDA path uses
        /// neither.
        /// </summary>
        private readonly string MST_TABLE_NAME;
        private readonly string DET_TABLE_NAME;

        //매입/매출
        private BizMode m_bizMode;
        private SaleMstTable m_dbMst;
        private SaleDetTable m_dbDet;
        private DataTable m_dtTableMst;
        private DataTable m_dtTableDet;
        private DataRow m_dtRowMst;
        private DataRow m_dtRowDet;
        //
        public bool m_bPDARollback;
        //마르샤 사용 여부
        private bool m_bMarsaYn;
        /// <summary>
        /// Reloaded for each master when the add-on flag in ConfigDB is set, and given primary keys
        /// so that rows can be found by key for the deleted-data log.
        /// </summary>
        private DataTable m_dtTableMst_Log;    //마르샤 기존내역 삭제 log에 남기기위한 datatable
        private DataTable m_dtTableDet_Log;    //마르샤 기존내역 삭제 log에 남기기위한 datatable
        #endregion
        /// <summary>
        /// LoadMaster and LoadDetail set this to 0 and use it as their midx filter.
        /// </summary>
        public int MasterIndex { get; private set; }
        /// <summary>
        /// Folder last listed by FillList or FillListPDA. DataDelete joins the selected file name
        /// to it, so a list must be filled before a delete.
        /// </summary>
        private string sPath = string.Empty;
        /// <summary>
        /// One entry per parsed log line. readTextClass does not override equality, so each
        /// instance is a separate key and repeated lines never collide on Add.
        /// </summary>
        private Dictionary<readTextClass, string> dic = new Dictionary<readTextClass, string>();
        /// <summary>
        /// Distinct master indexes from the log, keyed by their text form, so each midx gets
        /// exactly one master row.
        /// </summary>
        private Dictionary<string, int> masterKey = new Dictionary<string, int>();
        /// <summary>
        /// Full path of the PDA rollback file the user picked. It stays empty until a selection
        /// succeeds, and the caller reads it after the window closes.
        /// </summary>
        public string m_sLollbakFilename = string.Empty;

        #region 생성자
        public SaleImportCancelWindow(BizMode _bizMode, bool _bMarsaYn = false)
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_bizMode = _bizMode;
            m_bMarsaYn = _bMarsaYn;

            // BUY selects the purchase tables; every other mode falls through to the sale tables.
            if (m_bizMode == BizMode.BUY)
            {
                Title = Properties.Resources.Str04735;
                Name = BizMode.BUY.ToString();
                MST_TABLE_NAME = "buy_m";
                DET_TABLE_NAME = "buy_d";
            }
            else
            {
                Title = Properties.Resources.Str04736;
                Name = BizMode.SALE.ToString();
                MST_TABLE_NAME = "sale_m";
                DET_TABLE_NAME = "sale_d";
            }
        }

        /// <summary>
        /// Leaves the biz mode at its default value and the table names null. Only the PDA rollback
        /// path, which uses none of them, works from this constructor.
        /// </summary>
        public SaleImportCancelWindow() //PDA 초기화 롤백 폼 생성자
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            Title = Properties.Resources.Str04737;
            lbl1.Content = Properties.Resources.Str04771;
            lbl3.Content = Properties.Resources.Str04738;
        }
        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls()) Close();
        }

        private bool InitControls()
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                return false;
            }

            return true;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        #region 이벤트 핸들러
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //F4키 확인
            if (e.Key == Key.F4 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                // F4 with no modifier triggers the delete button, and the key is marked handled.
                btnDel.PerformClick();
                e.Handled = true;
            }
        }
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The caller must set m_bPDARollback before the window renders, because that flag
            // picks which list gets filled.
            if (!m_bPDARollback)
            {

                FillList();
            }
            else
            {
                // The date picker is locked in PDA mode, so the PDA list uses whatever date the
                // picker holds when the window first renders.
                dtpDate.IsEnabled = false;
                FillListPDA();
            }
        }

        private void dtpDate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (!m_bPDARollback)
            {
                FillList();
            }
            else
            {
                FillListPDA();
            }
        }
        #endregion

        private void FillList()
        {
            lstList.Items.Clear();

            //정상적인 폴더가 기록되어 있다면 불러옴
            if (m_bMarsaYn)
            {
                // The flag from the constructor picks between two log folders. Both are resolved
                // against the current working directory, while the PDA folder uses the startup
                // path.
                sPath = Directory.GetCurrentDirectory() + "\\DBS\\오픈마켓엑셀가져오기_로그";
            }
            else
            {
                sPath = Directory.GetCurrentDirectory() + "\\DBS\\엑셀가져오기_로그";
            }
            //해당폴더가 없을 경우, 폴더를 생성하는 로직.( 별도의 에러발생을 방지한다.)
            if (Directory.Exists(sPath) == false)
            {
                // Creating a missing folder lets GetFiles return an empty array instead of
                // throwing on first use.
                Directory.CreateDirectory(sPath);
            }
            // Only files whose name begins with the numeric value of the biz mode are listed,
            // which keeps buy logs and sale logs apart.
            string[] d = Directory.GetFiles(sPath, ((int)m_bizMode) + "*.log");
            for (int i = 0; i < d.Length; i++)
            {
                string f = Path.GetFileName(d[i]);
                // The picked date, as two-digit year, month and day, only has to appear somewhere
                // in the file name.
                if (f.Contains(dtpDate.DateTime.ToString("yyMMdd")) && !lstList.Items.Contains(f))
                {
                    lstList.Items.Add(f);
                }
            }
        }

        private void FillListPDA()
        {
            lstList.Items.Clear();

            //정상적인 폴더가 기록되어 있다면 불러옴
            sPath = $@"{System.Windows.Forms.Application.StartupPath}\PDA_WORK\Rollback";
            if (Directory.Exists(sPath) == false) Directory.CreateDirectory(sPath);
            string[] d = Directory.GetFiles(sPath, "*.dat");
            foreach (string p in d)
            {
                string f = Path.GetFileName(p);
                // A PDA file is listed only if its name holds the date as yyyy_MM_dd and the login
                // user's ID, and does not contain "done".
                if (f.Contains(dtpDate.DateTime.ToString("yyyy_MM_dd")) &&
                    f.Contains(GVar.LoginUser.UserID) && f.Contains("done") == false)
                {
                    if (!lstList.Items.Contains(f))
                    {
                        lstList.Items.Add(f);
                    }
                }
            }
        }

        private void SelectDeletePDA()
        {
            // An empty list or no selection just shows a notice and leaves the window open.
            if (lstList.SelectedItem == null || lstList.Items.Count == 0 || lstList.SelectedItem.ToString() == string.Empty)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04739);
                return;
            }

            string sFilename = lstList.SelectedItem.ToString();
            m_sLollbakFilename = $@"{System.Windows.Forms.Application.StartupPath}\PDA_WORK\Rollback\{sFilename}";
            // Setting DialogResult closes a window that was opened with ShowDialog. The caller
            // then reads m_sLollbakFilename.
            DialogResult = true;

        }

        //삭제 버튼
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bPDARollback)
            {
                Cursor = Cursors.Wait;
                DataDelete();
                Cursor = Cursors.Arrow;
            }
            else
            {
                SelectDeletePDA();
            }

            // The window closes only after a PDA file was picked. A failed pick leaves it open for
            // another try.
            if (m_bPDARollback && m_sLollbakFilename != string.Empty)
            {
                Close();
            }
        }

        private void DataDelete()
        {
            if (lstList.SelectedItem == null || lstList.Items.Count == 0 || lstList.SelectedItem.ToString() == string.Empty)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04739);
                return;
            }
            // Dates on or before the last closing date are refused, including the closing date
            // itself.
            if (DateTime.Compare(dtpDate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
                return;
            }
            string strFilename = string.Empty;

            //기존 폴더 경로 나누기
            strFilename = sPath + "\\" + lstList.SelectedItem.ToString();

            //불러온 log 파일을 읽기
            string[] readText = File.ReadAllLines(strFilename);

            // These hold the fields of the line currently being parsed.
            int m = -1;
            int s = -1;
            string logtime = string.Empty;

            dic.Clear();
            masterKey.Clear();
            if (readText.Length != 0)
            {
                readTextClass _readTextClass = new readTextClass();
                ProgressDialog pd = new ProgressDialog();
                string sMessage = string.Empty;
                if (m_bizMode == BizMode.BUY)
                {
                    sMessage = Properties.Resources.Str01035;
                }
                else
                {
                    sMessage = Properties.Resources.Str01036;
                }
                foreach (string readString in readText)
                {
                    // Each line is split on semicolons. For example, "105;2;t" gives midx 105, seq
                    // 2 and logtime "t". int.Parse throws if either of the first two fields is not
                    // a whole number.
                    string[] strArr = readString.Split(';');
                    if (strArr.Length > 2)
                    {
                        m = int.Parse(strArr[0].ToString());
                        s = int.Parse(strArr[1].ToString());
                        logtime = strArr[2].ToString();
                        _readTextClass = new readTextClass();
                        _readTextClass.midx = m;
                        _readTextClass.seq = s;
                        // The key is the two numbers run together: midx 105 with seq 2 gives
                        // "1052".
                        _readTextClass.key = m.ToString() + s.ToString();
                        _readTextClass.logtime = logtime;
                        dic.Add(_readTextClass, _readTextClass.key);

                        if (!masterKey.ContainsKey(m.ToString()))
                        {
                            masterKey.Add(m.ToString(), m);
                        }
                    }
                    else
                    {
                        // A line with fewer than three fields shows a message and is skipped, and
                        // parsing goes on with the next line.
                        MessageBox.Show(Properties.Resources.Str04616);
                    }
                }

                string SQL = "";
                // Prefix of the existence check. Each log entry appends its own midx and seq
                // condition to it.
                SQL = " SELECT * FROM " + DET_TABLE_NAME + " WHERE";
                string strWhere = "";
                if (dic.Count > 0)
                {
                    //마스터 정보 불러오기
                    LoadMaster();
                    //디테일 정보 불러오기
                    LoadDetail();

                    // LoadMaster and LoadDetail filter on midx 0. Clearing their rows leaves
                    // tables that keep the query's columns and receive the rows built below.
                    m_dtTableMst.Clear();
                    m_dtTableDet.Clear();

                    foreach (KeyValuePair<string, int> row in masterKey)
                    {
                        // Fresh table objects are made for each master. The ones from the last
                        // pass are used for the whole deletion loop.
                        m_dbMst = new SaleMstTable(GVar.Db, m_bizMode);
                        m_dbDet = new SaleDetTable(GVar.Db, m_bizMode);

                        //내역삭제를 위한 마스터 insert
                        m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);
                        // One row per distinct midx. The count of these rows sizes the progress
                        // dialog and the final message.
                        m_dtRowMst["midx"] = row.Value;
                        m_dtRowMst.AcceptChanges();
                    }
                    foreach (KeyValuePair<readTextClass, string> key in dic)
                    {
                        strWhere = " midx = " + key.Key.midx + " AND seq = " + key.Key.seq;
                        //내역존재유무 체크를 위함
                        DataTable dt = GVar.Db.GetDataTable(SQL + strWhere, true);
                        // One missing detail ends the run before anything is deleted, and the log
                        // file is kept.
                        if (dt.Rows.Count == 0)
                        {
                            MessageBox.Show(Properties.Resources.Str04617);
                            return;
                        }

                        //삭제된 것이 아닌 정상적인 것을 확인했다면 내역삭제를 위한 디테일 insert
                        m_dtRowDet = m_dbMst.GetNewRow(m_dtTableDet);
                        // The deletion loop below selects rows of this table by midx to find each
                        // master's details.
                        m_dtRowDet["midx"] = key.Key.midx;
                        m_dtRowDet["seq"] = key.Key.seq;

                    }
                    if (m_dtTableMst.Rows.Count > 0)
                    {
                        // Anything other than Yes ends the run with nothing deleted.
                        if (MsgBox.ShowYesNo(Properties.Resources.Str04405) != MessageBoxResult.Yes) return;
                        pd.Show(Owner, sMessage + Properties.Resources.Str04610, m_dtTableMst.Rows.Count);
                        foreach (DataRow dtRowMst in m_dtTableMst.Rows)
                        {
                            int midx = int.Parse(dtRowMst["midx"].ToString());
                            if (m_dtTableDet.Rows.Count > 0)
                            {
                                // Details are grouped by master, so all of a master's lines are
                                // deleted before DeleteEmptyMaster is called for it.
                                DataRow[] drDet = m_dtTableDet.Select(" midx =" + midx);
                                //오픈마켓 사용여부에 따른 삭제 로그 구분
                                if (GVar.ConfigDB.AddonMarsaYn)
                                {
                                    //마르샤 로그를 위한 마스터&디테일 정보 불러오기
                                    LoadMaster_Log(midx);
                                    // Both log tables are reloaded for this midx only, so the Find
                                    // calls below look up rows of the current master.
                                    LoadDetail_Log(midx);
                                }

                                if (drDet.Length > 0)
                                {
                                    foreach (DataRow drRowDet in drDet)
                                    {
                                        pd.Increase();
                                        // A failed validity or delete check closes the progress
                                        // dialog and stops the run, keeping the log file.
                                        if (!m_dbDet.IsValidDelete(midx.ToString(), drRowDet["seq"].ToString()))
                                        {
                                            pd.Close();
                                            return;
                                        }
                                        //오픈마켓 사용여부에 따른 삭제 로그 구분
                                        if (GVar.ConfigDB.AddonMarsaYn)
                                        {
                                            // Find relies on the primary keys set in
                                            // LoadMaster_Log and LoadDetail_Log. The detail lookup
                                            // uses the pair midx and seq.
                                            DataRow drMst_Log = m_dtTableMst_Log.Rows.Find(midx.ToString());
                                            DataRow drDet_Log = m_dtTableDet_Log.Rows.Find(new object[] { midx.ToString(), drRowDet["seq"].ToString() });
                                            m_dbDet.WriteDeletedLog(drMst_Log, drDet_Log, false, DataInputPath.EXCEL);
                                        }
                                        // A failed delete stops the run. Rows deleted before it
                                        // stay deleted, and the log file is kept.
                                        if (!m_dbDet.DeleteRow(midx.ToString(), drRowDet["seq"].ToString(), true))
                                        {
                                            pd.Close();
                                            return;
                                        }
                                    }
                                    // Called once per master, after all of that master's listed
                                    // details are gone.
                                    m_dbMst.DeleteEmptyMaster(midx);
                                }
                            }
                        }
                    }
                    pd.Close();

                    //롤백 파일 삭제
                    try
                    {
                        if (System.IO.File.Exists(strFilename))
                        {
                            // The list entry is removed only after the file is gone. Any exception
                            // is swallowed, so a file that cannot be deleted stays listed.
                            System.IO.File.Delete(strFilename);
                            lstList.Items.RemoveAt(lstList.SelectedIndex);
                        }
                    }
                    catch
                    {

                    }

                    // Counts masters, that is distinct midx values in the log, not detail lines.
                    // For example, five lines spread over two midx values report 2.
                    int iCnt = m_dtTableMst.Rows.Count;
                    MsgBox.ShowInformation(iCnt + Properties.Resources.Str04732, GMod.GetApplicationProductName());
                }
            }
        }

        private bool LoadMaster()
        {
            // Resets the shared index to 0, which becomes the midx filter of the query below.
            MasterIndex = 0;

            StringBuilder sql = new StringBuilder();
            sql.Append("select s.*");
            sql.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
            sql.AppendFormat(" from {0} AS s", MST_TABLE_NAME);
            //수정자 정보
            sql.Append(" inner join employees AS e1 on s.data_updater=e1.code");
            sql.Append(" inner join employees AS e2 on s.data_creator=e2.code");
            sql.AppendFormat(" where s.midx={0}", MasterIndex);

            string strSQL = sql.ToString();

            if (m_dtTableMst != null)
            {
                m_dtRowMst = null;
                m_dtTableMst.Dispose();
            }
            // Replaces the previous table and clears the row that pointed into it.
            m_dtTableMst = GVar.Db.GetDataTable(strSQL, true);

            return true;
        }

        private bool LoadDetail()
        {
            // The same 0 filter as LoadMaster. The constant special_price_yn column is added to
            // every row the query returns.
            MasterIndex = 0;

            StringBuilder sql = new StringBuilder();
            sql.Append("select s.*, 0 AS special_price_yn " );
            sql.AppendFormat(" from {0} AS s", DET_TABLE_NAME);
            sql.AppendFormat(" where s.midx={0}", MasterIndex);

            string strSQL = sql.ToString();

            if (m_dtTableDet != null)
            {
                m_dtTableDet = null;
            }
            m_dtTableDet = GVar.Db.GetDataTable(strSQL, true);

            return true;
        }

        private bool LoadMaster_Log(int _iMidx)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("select s.*");
            sql.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
            sql.AppendFormat(" from {0} AS s", MST_TABLE_NAME);
            //수정자 정보
            sql.Append(" inner join employees AS e1 on s.data_updater=e1.code");
            sql.Append(" inner join employees AS e2 on s.data_creator=e2.code");
            sql.AppendFormat(" where s.midx={0}", _iMidx);

            string strSQL = sql.ToString();

            if (m_dtTableMst_Log != null)
            {
                m_dtTableMst_Log = null;
            }
            m_dtTableMst_Log = GVar.Db.GetDataTable(strSQL, true);
            // Keying on the master table object's key field lets Rows.Find locate the master by a
            // single value.
            GVar.Db.CreateTablePrimaryKey(m_dtTableMst_Log, new string[] { m_dbMst.KeyField });

            return true;
        }

        private bool LoadDetail_Log(int _iMidx)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("select s.*, 0 AS special_price_yn ");
            sql.AppendFormat(" from {0} AS s", DET_TABLE_NAME);
            sql.AppendFormat(" where s.midx={0}", _iMidx);

            string strSQL = sql.ToString();

            if (m_dtTableDet_Log != null)
            {
                m_dtTableDet_Log = null;
            }
            m_dtTableDet_Log = GVar.Db.GetDataTable(strSQL, true);
            // A two-part key on the detail key fields lets Rows.Find take an object array holding
            // midx and seq.
            GVar.Db.CreateTablePrimaryKey(m_dtTableDet_Log, new string[] { m_dbDet.KeyField, m_dbDet.KeyField2 });
            return true;
        }

        /// <summary>
        /// 파일에서 읽어온 값을 클래스 타입으로 받을 클래스 입니다.
        /// </summary>
        class readTextClass
        {
            /// <summary>
            /// Master index parsed from the first field of a log line.
            /// </summary>
            public int midx;
            /// <summary>
            /// Detail sequence parsed from the second field of a log line.
            /// </summary>
            public int seq;
            public string key = string.Empty;
            public string logtime = string.Empty;
        }
    }

}
