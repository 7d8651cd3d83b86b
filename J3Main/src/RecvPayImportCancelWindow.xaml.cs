/*
 * Undoes an earlier import of receipts or payments by deleting the master records listed in an
 * import log file. FillList shows the log files in a folder under the working directory whose
 * names carry the selected date; the user picks one and presses delete or F4. DataDelete reads the
 * nidx values from the file, skips duplicates, builds one row per value in a table shaped by
 * LoadMaster, asks for confirmation and deletes each record through RecvPayTable. Once the deletes
 * finish, the log file is removed so the same import is no longer listed.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows;
using DevExpress.Xpf.Editors;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using System.Collections.Generic;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// RecvPayImportCancelWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RecvPayImportCancelWindow : Window
    {
        #region 멤버 변수 선언부
        /// <summary>
        /// Both come from GMod keyed by this type's name; m_cfgForm drives the common load and
        /// close steps.
        /// </summary>
        IConfigManager m_cfgForm = null;
        IConfigManager m_cfgGrid = null;

        /// <summary>
        /// MST_TABLE_NAME is set only by the constructor that takes a mode, and names the master
        /// table that LoadMaster queries.
        /// </summary>
        private readonly string MST_TABLE_NAME, DET_TABLE_NAME;
        public int MasterIndex { get; private set; }

        private BizMode m_bizMode = BizMode.BOTH;

        /// <summary>
        /// m_dtTable holds the rows to delete, one per distinct nidx. m_db is replaced for each new
        /// row, and the last instance performs all the deletes.
        /// </summary>
        RecvPayTable m_db = null;
        DataTable m_dtTable = null;
        DataRow m_dtRow = null;
        DataTable m_dtTable_Log = null;
        #endregion

        #region 생성자

        public RecvPayImportCancelWindow(BizMode _bizMode)
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_bizMode = _bizMode;

            // BUY works on the payment table; any other mode, BOTH included, uses receive.
            if (m_bizMode == BizMode.BUY)
            {
                this.Title = "기 처리된 엑셀 출금 자료 삭제 - 작업중";
                this.Name = BizMode.BUY.ToString();
                MST_TABLE_NAME = "payment";
            }
            else
            {
                this.Title = "기 처리된 엑셀 입금 자료 삭제 - 작업중";
                this.Name = BizMode.SALE.ToString();
                MST_TABLE_NAME = "receive";
            }
        }

        /// <summary>
        /// Sets only the title and label text; m_bizMode keeps its BOTH default.
        /// </summary>
        public RecvPayImportCancelWindow()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            this.Title = Properties.Resources.Str04737;
            lbl1.Content = Properties.Resources.Str04771;
        }
        #endregion

        #region 멤버 변수
        string sPath = string.Empty;
        /// <summary>
        /// dic is keyed by readTextClass instances, which use reference equality, so every log line
        /// adds an entry even when its nidx repeats. masterKey keeps one entry per nidx and drives
        /// the deletion.
        /// </summary>
        Dictionary<readTextClass, string> dic = new Dictionary<readTextClass, string>();
        Dictionary<string, int> masterKey = new Dictionary<string, int>();
        #endregion

        #region 윈도우 이벤트
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Calling Close here also raises Window_Closing, which runs the common close step.
            if (InitControls() == false) {
                this.Close();
            }
        }

        private bool InitControls()
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false) {
                return false;
            }
            return true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.F4 && e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                ControlsUtil.PerformClick(btnDel);
                e.Handled = true;
            }
        }
        /// <summary>
        /// The list is filled first once the content has rendered, and again on every date change.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            FillList();
        }
        private void dtpDate_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            FillList();
        }
        private void FillList()
        {
            // Rebuilds the list from disk each time. The log folder is created if absent, so the
            // scan below does not fail on a missing path.
            lstList.Items.Clear();//=============항목 초기화
            sPath = Directory.GetCurrentDirectory() + @"\DBS\엑셀가져오기_로그";

            if (Directory.Exists(sPath) == false)
            {
                Directory.CreateDirectory(sPath);
            }
            if (m_bizMode == BizMode.BUY)
            {
                // Files match when the mode's numeric value is the name prefix and the chosen
                // date, in yyMMdd form, appears anywhere in the name.
                string[] sFiles = Directory.GetFiles(sPath, ((int)m_bizMode).ToString() + "*.log");
                for (int i = 0; i < sFiles.Length; i++)
                {
                    string fileNm = Path.GetFileName(sFiles[i]);
                    if (fileNm.Contains(dtpDate.DateTime.ToString("yyMMdd")))
                    {
                        if (lstList.Items.Contains(fileNm) == false)
                            lstList.Items.Add(fileNm);
                    }
                }
            }
            else
            {
                string[] sFiles = Directory.GetFiles(sPath, ((int)m_bizMode).ToString() + "*.log");
                for (int i = 0; i < sFiles.Length; i++)
                {
                    string fileNm = Path.GetFileName(sFiles[i]);
                    if (fileNm.Contains(dtpDate.DateTime.ToString("yyMMdd")))
                    {
                        if (lstList.Items.Contains(fileNm) == false)
                            lstList.Items.Add(fileNm);
                    }
                }
            }
        }
        #endregion

        #region 비지니스 메소드

        /// <summary>
        /// BtnDel_Click:   기처리된 값들 delete!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// ----------------------------------------------------------------------------------------
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            DataDelete();
            this.Cursor = Cursors.Arrow;
        }

        private void DataDelete()
        {
            int RowCount;

            // No selection or an empty list ends here with a notice.
            if (lstList.SelectedItem == null || lstList.Items.Count == 0 || lstList.SelectedItem.ToString() == string.Empty)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04739);
                return;
            }
            // A selected date on or before the last closing date counts as closed data and is
            // refused.
            if (DateTime.Compare(dtpDate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
                return;
            }

            #region //txt 예외
            string sTextFile = string.Empty;
            // The path is the folder from the last FillList plus the selected name.
            sTextFile = sPath + @"\" + lstList.SelectedItem.ToString();
            string[] arrLogList = File.ReadAllLines(sTextFile);
            int masterIdx = -1;
            string sLogTime = string.Empty;
            dic.Clear(); //=================비여주고 시작!!!!
            masterKey.Clear();
            // An empty log file returns without any message.
            if (arrLogList.Length == 0)
            {
                return;
            }

            ProgressDialog progress = new ProgressDialog();
            string sWorkTitle = string.Empty;
            if (m_bizMode == BizMode.BUY)
            {
                sWorkTitle = "출금-작업중";
            }
            else
            {
                sWorkTitle = "입금-작업중";
            }

            #region 로그파일 읽기!!!!
            foreach (string tmp in arrLogList)
            {
                // Each line is expected as nidx;logtime, with any further fields ignored; for
                // example "15;abc" gives nidx 15. A first field that is not an integer makes
                // int.Parse throw. Lines without a semicolon only show a message, and reading
                // continues.
                string[] sArrLog = tmp.Split(';');
                if (sArrLog.Length > 1)
                {
                    masterIdx = int.Parse(sArrLog[0].ToString());
                    sLogTime = sArrLog[1].ToString();
                    readTextClass rClass = new readTextClass();

                    rClass.nidx = masterIdx;
                    rClass.key = masterIdx.ToString();
                    rClass.logtime = sLogTime;
                    dic.Add(rClass, rClass.key);//======delete && 전표합
                    if (masterKey.ContainsKey(masterIdx.ToString()) == false)
                        masterKey.Add(masterIdx.ToString(), masterIdx);
                }
                else {
                    MessageBox.Show(Properties.Resources.Str04616);
                }
            }
            #endregion

            // If every line was malformed, nothing is deleted and the log file stays.
            if (dic.Count <= 0)
            {
                return;
            }
            #endregion
            // LoadMaster loads rows with nidx 0, including the employee name columns. Clearing
            // them leaves an empty table with that schema to hold the rows built below.
            LoadMaster();
            m_dtTable.Clear();

            //=====중복되는 nidx master JDP  삭제!!
            foreach (KeyValuePair<string, int> k in masterKey)
            {
                // A new RecvPayTable is created per nidx; the row gets only its nidx and is marked
                // unchanged by AcceptChanges.
                m_db = new RecvPayTable(GVar.Db);
                m_dtRow = m_db.GetNewRow(m_dtTable);
                m_dtRow["nidx"] = k.Value;
                m_dtRow.AcceptChanges();
            }
            // The table was cleared, so RowCount counts only the rows built in the loop above.
            RowCount = m_dtTable.Rows.Count;
            if (RowCount > 0)
            {
                // Any answer other than Yes stops before anything is deleted and keeps the log
                // file.
                if (MsgBox.ShowYesNo(Properties.Resources.Str04405) != MessageBoxResult.Yes)
                {
                    return;
                }

                progress.Show(this.Owner, sWorkTitle + Properties.Resources.Str04610, RowCount);

                //항목삭제
                foreach (DataRow row in m_dtTable.Rows)
                {
                    int nIdx = int.Parse(row["nidx"].ToString());
                    if (RowCount > 0)
                    {
                        // masterKey holds each nidx once, so one row matches per nidx, and each
                        // match advances the progress bar once.
                        DataRow[] arrRow = m_dtTable.Select(" nidx =" + nIdx.ToString());
                        if (arrRow.Length > 0)
                        {
                            foreach (DataRow ArrRows in arrRow)
                            {
                                progress.Increase();
                                //JDP 삭제
                                if (m_db.IsValidDelete(nIdx.ToString()) == false)
                                {
                                    progress.Close();
                                    return;
                                }
                                // A record failing IsValidDelete or DeleteRow_Biz ends the whole
                                // run: the progress dialog closes, and the log file and list entry
                                // are kept with no summary shown.
                                if (m_db.DeleteRow_Biz(nIdx.ToString(), false, m_bizMode, true, 0, false) == false)
                                {
                                    progress.Close();
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            // Reached after every delete succeeds or when RowCount is 0; in both cases the log
            // file is deleted next.
            progress.Close();

            try
            {
                // Any error while deleting the file or removing the list entry is swallowed, and
                // the summary is still shown.
                if (File.Exists(sTextFile) == true)
                {
                    File.Delete(sTextFile);
                    lstList.Items.RemoveAt(lstList.SelectedIndex);
                }
            }
            catch { }

            // The count shown is RowCount, the number of distinct nidx values, not the number of
            // log lines.
            MsgBox.ShowInformation(string.Format("{0}{1}", RowCount, Properties.Resources.Str04732), GMod.GetApplicationProductName());
        }

        /// <summary>
        /// LoadMaster : 마스터 데이터 로딩
        /// </summary>
        private bool LoadMaster()
        {
            // MasterIndex is reset to 0 and used as the filter, so only rows with nidx 0 load;
            // DataDelete uses the result for its columns.
            MasterIndex = 0;
            StringBuilder sb = new StringBuilder();
            sb.Append("select s.*");
            sb.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
            sb.AppendFormat(" from {0} AS s", MST_TABLE_NAME);
            // Inner joins drop any master row whose updater or creator code has no match in
            // employees.
            sb.Append(" inner join employees AS e1 on s.data_updater=e1.code");
            sb.Append(" inner join employees AS e2 on s.data_creator=e2.code");

            sb.AppendFormat(" where s.nidx={0}", MasterIndex);

            string sSelect = sb.ToString();
            if (m_dtTable != null)
            {
                m_dtRow = null;
                m_dtTable.Dispose();
            }
            m_dtTable = GVar.Db.GetDataTable(sSelect);
            return true;
        }
        /// <summary>
        /// LoadMaster : 마스터 데이터 로그테이블 로딩
        /// </summary>
        /// <param name="_inidx"></param>
        private bool LoadMaster_Log(int _inidx)
        {

            StringBuilder sb = new StringBuilder();
            sb.Append("select s.*");
            sb.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
            sb.AppendFormat(" from {0} AS s", MST_TABLE_NAME);
            sb.Append(" inner join employees AS e1 on s.data_updater=e1.code");
            sb.Append(" inner join employees AS e2 on s.data_creator=e2.code");

            sb.AppendFormat(" where s.nidx={0}", _inidx);

            string sSelect = sb.ToString();
            if (m_dtTable_Log != null)
                m_dtTable_Log = null;

            m_dtTable_Log = GVar.Db.GetDataTable(sSelect);
            // m_db must be set before this call, since its KeyField names the primary key column.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Log, new string[] { m_db.KeyField });
            return true;
        }
        #endregion

        /// <summary>
        /// Holds one parsed log line and does not override Equals or GetHashCode.
        /// </summary>
        private class readTextClass
        {
            public int nidx = 0;
            public int seq = 0;
            public string key = string.Empty;
            public string logtime = string.Empty;
        }
    }
}
