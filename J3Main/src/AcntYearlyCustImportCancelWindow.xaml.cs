/*
 * Undoes a yearly customer balance import by reading one of its log files and deleting the
 * account_yearly_cust rows that the log lists. FillList scans the log folder for files whose names
 * carry the chosen date, and the user picks one from the list. DataDelete gathers the distinct
 * indexes named in that log, asks for confirmation and deletes each index. It then removes the log
 * file and sets m_bIsDelete. sPath is shared state: FillList sets it before DataDelete builds the
 * file path from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main.Modules;
using J3Main.DbObject;
using DevExpress.Xpf.Editors;
using System.Text;

using SResources = global::J3Main.Properties.Resources; // 문구 리소스 약칭

namespace J3Main
{
    public partial class AcntYearlyCustImportCancelWindow : Window
    {
        #region 멤버 변수

        private IConfigManager m_cfgForm;							// 폼 설정 관리자
        private IConfigManager m_cfgGrid;							// 그리드 설정 관리자

        /// <summary>
        /// Log folder path, assigned on each FillList call and joined with the selected file name
        /// in DataDelete.
        /// </summary>
        private string sPath = string.Empty;
        /// <summary>
        /// Keyed by a new readTextClass instance per parsed line, so every line adds an entry and
        /// its count only tells whether any line parsed.
        /// </summary>
        private Dictionary<readTextClass, string> dic = new Dictionary<readTextClass, string>();

        /// <summary>
        /// Reset to 0 in LoadMaster and used as the nidx filter of its query.
        /// </summary>
        public int MasterIndex { get; private set; }

        /// <summary>
        /// Keyed by the index text so repeated indexes in a log collapse to one delete, e.g. two
        /// lines starting "12;" give one key "12".
        /// </summary>
        private Dictionary<string, int> masterKey = new Dictionary<string, int>();     // 본문 데이터 키

        private AccountYearlyCustTable m_dbMst;						// 전표 테이블
        private DataTable m_dtTableMst;                             // 전표 데이터 테이블
        private DataRow m_dtRowMst;							        // 전표 데이터 로우

        private DataTable m_dtTableMst_Log;                         // 전표 이력 데이터 테이블
        private readonly string TABLE_NAME;


        /// <summary>
        /// Becomes true only after the selected log file is deleted, and is public so the caller
        /// can read it after the window closes.
        /// </summary>
        public bool m_bIsDelete;
        public string m_sLollbakFilename = string.Empty;

        #endregion

        #region 생성자

        // 생성자
        public AcntYearlyCustImportCancelWindow()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // The grid settings are looked up by the form configuration's ID, so m_cfgForm must be
            // loaded first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            TABLE_NAME = "account_yearly_cust";
            m_bIsDelete = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window closes at once when the shared load step fails.
            if (!InitControls())
            {
                Close();
            }
        }

        // 컨트롤들 초기화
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
        #endregion

        #region 단축키 처리

        /// <summary>
        /// F4 with no modifier keys runs the same path as clicking the delete button.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F4 처리 (삭제)
            if (e.Key == Key.F4 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnDel);                  // 버튼 클릭 처리
                e.Handled = true;
            }
        }
        #endregion

        #region 폼 컨트롤 이벤트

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
            lstList.Items.Clear();

            // The folder is created when absent, so GetFiles below never sees a missing directory.
            sPath = Directory.GetCurrentDirectory() + "\\DBS\\전기분거래처잔액엑셀가져오기_로그";
            if (!Directory.Exists(sPath))
            {
                Directory.CreateDirectory(sPath);
            }

            foreach (var file in Directory.GetFiles(sPath, "*.log"))
            {
                var item = Path.GetFileName(file);
                // Matches the date as six digits (two-digit year, month, day) anywhere in the file
                // name, and skips names already listed.
                if (item.Contains(dtpDate.DateTime.ToString("yyMMdd")) && !lstList.Items.Contains(item))
                {
                    lstList.Items.Add(item);
                }
            }
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;
            DataDelete();
            Cursor = Cursors.Arrow;
        }

        void DataDelete()
        {
            // Stops with a message when nothing usable is selected.
            if (lstList.SelectedItem == null || lstList.Items.Count == 0 || lstList.SelectedItem.ToString() == string.Empty)
            {
                MsgBox.ShowInformation(SResources.Str04739, "");
                return;
            }

            // Dates on or before the last closing date are refused, since that period's data is
            // closed.
            if (DateTime.Compare(dtpDate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MsgBox.ShowInformation(SResources.MSG_DATA_CLOSED, "");
                return;
            }

            string sFilePath = string.Empty;
            sFilePath = sPath + "\\" + lstList.SelectedItem.ToString();

            string[] sLog = File.ReadAllLines(sFilePath);

            int nIdx = -1;
            string sLogTime = string.Empty;

            dic.Clear();
            masterKey.Clear();

            if (sLog.Length > 0)
            {
                ProgressDialog pd = new ProgressDialog();

                foreach (var sItem in sLog)
                {
                    // Each line is expected as "index;logtime…"; a line without ';' shows a
                    // message and is skipped while the loop continues.
                    var sLine = sItem.Split(';');
                    if (sLine.Length > 1)
                    {
                        // The first field must be an integer for int.Parse.
                        nIdx = int.Parse(sLine[0].ToString());
                        sLogTime = sLine[1].ToString();

                        readTextClass _class = new readTextClass();
                        _class.nidx = nIdx;
                        _class.logtime = sLogTime;
                        dic.Add(_class, _class.key);

                        if (!masterKey.ContainsKey(nIdx.ToString()))
                        {
                            masterKey.Add(nIdx.ToString(), nIdx);
                        }
                    }
                    else
                    {
                        MessageBox.Show(SResources.Str04616);
                    }
                }

                if (dic.Count > 0)
                {
                    // Loads a table shaped like account_yearly_cust through the nidx=0 query, then
                    // clears any rows it returned so only log indexes remain.
                    LoadMaster();

                    m_dtTableMst.Clear();
                    
                    foreach (KeyValuePair<string, int> _mst in this.masterKey)
                    {
                        // A new table object is made per key, and the delete loop below uses the
                        // last one made.
                        m_dbMst = new AccountYearlyCustTable(GVar.Db);
                        m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);
                        // AcceptChanges keeps these rows Unchanged, so they act only as a list of
                        // indexes to delete.
                        m_dtRowMst["nidx"] = _mst.Value;
                        m_dtRowMst.AcceptChanges();
                    }
                    
                    if (m_dtTableMst.Rows.Count > 0)
                    {
                        // Answering anything but Yes returns before the delete loop, and the log
                        // file is kept.
                        if(MsgBox.ShowYesNo(SResources.Str04405, "", false) != MessageBoxResult.Yes)
                        {
                            return;
                        }

                        // The progress dialog's range is the number of distinct indexes.
                        pd.Show(Owner, SResources.Str04610, m_dtTableMst.Rows.Count);

                        // 루프 반복
                        foreach (DataRow _Row in m_dtTableMst.Rows)
                        {
                            int _idx = int.Parse(_Row["nidx"].ToString());
                            m_dbMst.DeleteRow(_idx.ToString(), false);
                        }
                    }
                    pd.Close();

                    // Any error while deleting the file is swallowed, and the count message is
                    // still shown.
                    try
                    {
                        if (File.Exists(sFilePath))
                        {
                            File.Delete(sFilePath);
                            // The list entry is removed only when the file existed and was
                            // deleted.
                            lstList.Items.RemoveAt(lstList.SelectedIndex);
                            m_bIsDelete = true;
                        }
                        
                    }
                    catch
                    {
                    }

                    // The reported count is the number of rows in the table, not a count returned
                    // by DeleteRow.
                    int nResultDel = m_dtTableMst.Rows.Count;
                    MsgBox.ShowInformation(nResultDel.ToString() + SResources.Str04732, GMod.GetApplicationProductName());
                }
            }
        }

        private bool LoadMaster()
        {
            // 마스터 인덱스
            MasterIndex = 0;

            var sbLoad = new StringBuilder();
            // Joins employees twice to add updater and creator names, so rows whose updater or
            // creator code has no employees row are left out.
            sbLoad.Append("select s.*");
            sbLoad.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
            sbLoad.AppendFormat(" from {0} AS s", TABLE_NAME);
            sbLoad.Append(" inner join employees AS e1 on s.data_updater=e1.code");
            sbLoad.Append(" inner join employees AS e2 on s.data_creator=e2.code");
            sbLoad.AppendFormat(" where s.nidx={0}", MasterIndex);
            var sSql = sbLoad.ToString();

            // 전표 데이터 테이블 초기화
            if (m_dtTableMst != null)
            {
                // The old table is disposed before the new query result replaces it, and the row
                // pointing into it is dropped.
                m_dtRowMst = null;
                m_dtTableMst.Dispose();
            }

            // 쿼리 결과 가져옴
            m_dtTableMst = GVar.Db.GetDataTable(sSql, true, false);
            return true;
        }
        #endregion

        #region ReadTextClass

        /// <summary>
        /// Holds one parsed log line: its index and log time.
        /// </summary>
        private class readTextClass
        {
            public double nidx = 0;
            public string key = string.Empty;
            public string logtime = string.Empty;
        }

        #endregion
    }
}
