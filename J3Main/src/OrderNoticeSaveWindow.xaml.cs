/*
 * Adds a new order notice or edits an existing one, including a bulk mode that applies the same
 * edit to every notice selected in a caller's grid. Window_Loaded reads the notice with
 * LoadDataTable into a one-row DataTable, then RefreshData copies that row into the controls. On
 * save, DbInsert or DbUpdate copies the controls back into the row and writes it through
 * m_dbObject. m_dtTable, Nidx and m_DownFileName are shared state, so the query must run before
 * the row is read and FileDownYn must run before FileDownload. Optional attachment and date-range
 * fields are switched on by the ConfigDB add-on flags.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Microsoft.Win32;
using DevExpress.Xpf.Grid;
using MjLib;
using J3Main.DbObject;
using J3Main.Modules;
using MjWpfForms;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// OrderNoticeSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OrderNoticeSaveWindow : Window
    {
        #region 상수

        private const int CODE_MAX_LENGTH = 4;

        #endregion

        #region 멤버

        /// <summary>
        /// Table object that validates and writes the row; every insert and update goes through it.
        /// </summary>
        private OrdNoticeTable m_dbObject;
        /// <summary>
        /// Holds the single notice row; it is rebuilt by LoadDataTable and ContinueAddNew and is
        /// replaced for each notice during a bulk update.
        /// </summary>
        private DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        private SaveMode m_saveMode;
        private BizMode m_bizMode;
        /// <summary>
        /// When true, btnSave_Click updates each selected row of m_Grid in turn instead of saving
        /// the one notice held in m_dtTable.
        /// </summary>
        private bool m_TotalUpdateMode;
        private DevExpress.Xpf.Grid.GridControl m_Grid;
        /// <summary>
        /// Turns the attachment columns, controls and buttons on; it is also forced on when
        /// AddonHanForYu is set.
        /// </summary>
        private bool m_bAllalorOptionYn;

        /// <summary>
        /// Local cache folder where FileDownYn and btnFileOpen_Click look for downloaded
        /// attachments.
        /// </summary>
        private string m_sLocalFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\첨부파일";
        /// <summary>
        /// Single-slot list holding the path still to be downloaded; FileDownYn fills it and
        /// FileDownload reads it, and an empty string means nothing to fetch.
        /// </summary>
        private string[] m_DownFileName = new string[1];
        private WaitDialog m_Wait;
        #endregion

        #region 프로퍼티

        /// <summary>
        /// Key of the notice to load, kept as a string; after each insert it holds the new row's
        /// nidx and is passed to CallerHandler.
        /// </summary>
        public string Nidx { get; set; }

        /// <summary>
        /// 신규 입력일 경우 입력란 공백일때 표시할 문구
        /// </summary>
        public string AddNewDefaultText { private get; set; }

        /// <summary>
        /// 연속 입력이 가능한경우인지를 설정
        /// True일 경우에만 연속입력 체크박스가 표시됨
        /// </summary>
        public bool IsShowContinue { private get; set; }

        /// <summary>
        /// 저장 후 자신을 호출한 창의 저장했음을 알리기 위한 델리게이트
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }

        /// <summary>
        /// 현재 사용 중인 공지사항이 삭제된 경우 표시할때 필요한 property
        /// </summary>
        public bool IsDeletedOrderNotice { get; set; }

        #endregion

        #region 생성자

        /// <summary>
        /// 오더공지사항수정/추가 윈도우 생성자
        /// </summary>
        /// <param name="_saveMode">수정/추가모드설정</param>
        /// <param name="_bizMode">업무구분</param>
        /// <param name="_updateMode">일괄수정모드</param>
        /// <param name="_grid">일괄수정할 행을 선택한 그리드</param>
        public OrderNoticeSaveWindow(SaveMode _saveMode, BizMode _bizMode, bool _updateMode = false, DevExpress.Xpf.Grid.GridControl _grid = null)
        {
            InitializeComponent();

            m_saveMode = _saveMode;
            m_bizMode = _bizMode;

            // The comp_sn column is listed in SkipValidations so that the table object does not
            // check it.
            m_dbObject = new OrdNoticeTable(GVar.Db);
            m_dbObject.SkipValidations = new string[] { "comp_sn" };

            // Per-user settings for this window type; they are handed to the shared load and
            // closing helpers.
            m_cfgForm = GMod.GetUserConfig(GetType().Name);

            // With "-1" the query matches no notice, so ADDNEW gets a table with the right columns
            // but no rows, unless the caller assigns Nidx before the window loads.
            Nidx = "-1";
            m_TotalUpdateMode = _updateMode;
            m_Grid = _grid;
        }

        #endregion

        #region Window 이벤트

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before any query runs.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            m_bAllalorOptionYn = GVar.ConfigDB.AddonAllalor;
            if (GVar.ConfigDB.AddonHanForYu)
            {
                m_bAllalorOptionYn = true;
                // The date range picker appears only with AddonHanForYu, and both dates start at
                // today.
                dcp_date.Visibility = Visibility.Visible;
                dtpStartDate.DateTime = DateTime.Today;
                dtpEndDate.DateTime = DateTime.Today;
            }
            if (m_bAllalorOptionYn)
            {
                gb_Attachment_moto.Visibility = Visibility.Visible;
                txtAttachment_moto.MaxLength = 100;
            }
            else
            {
                gb_Attachment_moto.Visibility = Visibility.Collapsed;
            }

            // The customer picker allows several customers and filters on the order login and
            // quick-order IDs within the user's own office.
            CustomersFindWindow.Params Pass = new CustomersFindWindow.Params("");
            Pass.IsAllowMultiSelect = true;
            Pass.IsCheckOrdLoginID = true;
            Pass.IsCheckQuickorderID = true;
            Pass.Ocode = GVar.LoginUser.OfficeCode;
            fbCustomersBuy.Parms = Pass;

            // Bulk edits keep each notice's own customer and office grouping, so both selectors
            // are hidden.
            if (m_TotalUpdateMode)
            {
                gb_CustomerSelect.Visibility = Visibility.Collapsed;
                chkOfficeAll.Visibility = Visibility.Collapsed;
            }

            // This must run after m_bAllalorOptionYn is set above, because the query only selects
            // the attachment columns when that flag is true. RefreshData, DbInsert and DbUpdate
            // read those columns under the same flag.
            if (!LoadDataTable(Nidx))
            {
                Close();
                return;
            }

            switch(m_saveMode)
            {
                case SaveMode.ADDNEW:
                    Title += Properties.Resources.Str04012/*신규 입력*/;
                    // GetNewRow adds the blank row that later code reads as Rows[0].
                    m_dbObject.GetNewRow(m_dtTable);
                    if (GVar.ConfigDB.AddonHanForYu)
                    {
                        m_dtTable.Rows[0]["start_date"] = DateTime.Today;
                        m_dtTable.Rows[0]["end_date"] = DateTime.Today;
                    }
                    // AcceptChanges marks the defaulted row Unchanged, so the unsaved-changes
                    // prompt in Window_Closing does not fire for defaults alone.
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    Title += Properties.Resources.Str04013/*수정*/;

                    // A saved notice cannot be moved to another customer or switch office-wide
                    // sharing, so both controls are disabled.
                    fbCustomersBuy.IsEnabled = false;
                    chkOfficeAll.IsEnabled = false;
                    // No row for the given Nidx means the notice was deleted; IsDeletedOrderNotice
                    // tells the caller why the window closed.
                    if (m_dtTable.Rows.Count == 0)
                    {
                        IsDeletedOrderNotice = true;
                        Close();
                        return;
                    }

                    if (!m_TotalUpdateMode)
                    {
                        // A noticegroup above zero marks a notice that was shared with all
                        // offices, so the checkbox is ticked; for example 15 ticks it and 0 leaves
                        // it clear.
                        int nGroup = int.Parse(m_dtTable.Rows[0]["noticegroup"].ToString());
                        chkOfficeAll.IsChecked = (nGroup > 0) ? true : false;
                    }

                    break;
            }

            // Continuous entry is offered only when adding and only if the caller set
            // IsShowContinue; it then starts out ticked.
            if (m_saveMode == SaveMode.ADDNEW && IsShowContinue)
            {
                chkContinueSave.Visibility = Visibility.Visible;
                chkContinueSave.IsChecked = true;
            }
            else{
                chkContinueSave.Visibility = Visibility.Collapsed;
            }

            if (!RefreshData())
            {
                Close();
                return;
            }

            txtTitle.Focus();
        }
        /// <summary>
        /// Copies Rows[0] into the controls and, when the attachment option is on, downloads a
        /// missing attachment first; it always returns true.
        /// </summary>
        private bool RefreshData()
        {
            DataRow dRow = m_dtTable.Rows[0];

            txtTitle.Text = m_dtTable.Rows[0]["title"].ToString();
            txtContent.Text = m_dtTable.Rows[0]["cont"].ToString();

            // DBNull converts to "", so a notice with no customer skips this; a ccode of 0 is
            // skipped as well, which leaves the picker's current text unchanged.
            if (m_dtTable.Rows[0]["ccode"].ToString() != "" && int.Parse(m_dtTable.Rows[0]["ccode"].ToString()) != 0)
            {
                fbCustomersBuy.SetTextCode(m_dtTable.Rows[0]["ccode"], m_dtTable.Rows[0]["comp_name"]);
            }

            if (m_bAllalorOptionYn)
            {
                // FileDownYn fills m_DownFileName, which FileDownload reads on the next line, so
                // the order of these two calls matters.
                if (FileDownYn(dRow))
                {
                    FileDownload(dRow);
                }
                txtAttachment_moto.Text = m_dtTable.Rows[0]["attachment_moto"].ToString();
            }
            if (GVar.ConfigDB.AddonHanForYu)
            {
                dtpStartDate.EditValue = GMod.ConvertToDateTime(dRow["start_date"]);
                dtpEndDate.EditValue = GMod.ConvertToDateTime(dRow["end_date"]);
            }
            return true;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The check uses the input permission of the notice management screen, and the window
            // closes without saving when it fails.
            if (!GVar.Auth.CheckAuth(typeof(OrderNoticeManageUC).Name,
                                      AuthorityType.INPUT, false, true, true))
            {// 해당 화면에 대한 입력 권한이 없습니다. 해당 화면을 닫습니다.
                this.Close();
                return;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The prompt appears only when no save finished and the row is Modified. Typing alone
            // does not change the row; it is changed by a save attempt that writes into it, or by
            // picking or clearing an attachment.
            if (this.DialogResult != true)
            {
                if (m_dtTable != null && m_dtTable.Rows.Count > 0 && m_dtTable.Rows[0].RowState == DataRowState.Modified)
                {
                    if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011/*입력창*/, false)
                        == MessageBoxResult.No)
                    {
                        // Answering No cancels the close, and the shared closing step is then
                        // skipped.
                        e.Cancel = true;
                        return;
                    }
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 without modifier keys acts like a click on the save button.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        #endregion

        #region 메소드

        /// <summary>
        /// _nidx값이 -1이면 공지사항이 없는것이고 데이터베이스에서 특정 공지사항 추출
        /// 새로 입력인경우 표시할 테이블의 열들의 형식 파악을 위해 사용됨
        /// 입력,수정시 저장 전에 행을 구성하고 검증하는데 사용
        /// </summary>
        /// <param name="_nidx"></param>
        /// <returns></returns>
        private bool LoadDataTable(string _nidx)
        {
            long nNidx;
            // A value that cannot be parsed leaves nNidx at 0, and the value is a number before it
            // is joined into the query.
            long.TryParse(_nidx, out nNidx);

            string sQuery = string.Empty;
            sQuery += "SELECT a.nidx, a.ocode, a.biztype, a.title, a.cont";
            sQuery += " ,a.ccode, a.noticegroup, a.data_created, a.data_creator, a.data_updated";
            sQuery += ", a.data_updater, c.comp_name";
            // attachment_moto_back keeps the loaded path so DbUpdate can detect a change, and
            // attachment_moto_change starts at 0 until a pick, clear or edit sets it to 1.
            if (m_bAllalorOptionYn)
            {
                sQuery += ", a.attachment_moto";
                sQuery += ", a.attachment_moto AS attachment_moto_back";
                sQuery += ", 0 AS attachment_moto_change";
                
            }
            if (GVar.ConfigDB.AddonHanForYu)
            {
                sQuery += ", a.start_date";
                sQuery += ", a.end_date";
            }
            sQuery += " FROM ordnotice AS a ";
            // The LEFT JOIN keeps notices that have no customer, and comp_name is then null.
            sQuery += " LEFT JOIN customers AS c ON (a.ccode = c.code)";
            sQuery += " where a.nidx=" + nNidx;
            m_dtTable = GVar.Db.GetDataTable(sQuery, true, false);

            // Only a failed query returns false; a query that matches no row still returns true
            // with an empty table.
            if (m_dtTable == null)
            {
                return false;
            }
            return true;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if(!btnSave.IsFocused){
                btnSave.Focus();
            }
            // In bulk mode the form values are applied to each selected notice, which is reloaded
            // one at a time through UpdateUnit.
            if (m_TotalUpdateMode)
            {
                string id = string.Empty;
                bool bResult = false;
                if (MsgBox.ShowYesNo(Properties.Resources.Str05301, Properties.Resources.Str05299, false) == MessageBoxResult.No)
                {
                    return;
                }

                //grid라 무조건 한개이상 선택
                double nCount = double.Parse(m_Grid.SelectedItems.Count.ToString());
                ProgressDialog Progress = new ProgressDialog();
                Progress.Show(this.Owner, Properties.Resources.Str05305, nCount);

                foreach (DataRowView dr in m_Grid.SelectedItems)
                {
                    id = dr.Row["nidx"].ToString();
                    Progress.Increase();
                    this.Cursor = Cursors.Wait;
                    // bResult turns true after any single success, so the save counts as done even
                    // if some rows failed; with 3 rows where only the second updates, success is
                    // still shown.
                    if (UpdateUnit(id))
                    {
                        bResult = true;
                    }
                    this.Cursor = Cursors.Arrow;
                }
                Progress.Close();

                if (!bResult)
                {
                    MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }

                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
                this.DialogResult = true;
            }
            else
            {
                // An empty ResultMutiCode means at most one customer was picked through the code
                // box.
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (fbCustomersBuy.Code != string.Empty)
                    {
                        long nCode;
                        long.TryParse(fbCustomersBuy.Code, out nCode);
                        // A customer with neither a login ID nor a quick-order ID is asked about
                        // before saving, and the save stops on No.
                        string sQuery = string.Format("SELECT login_id, quickorder_id FROM customers WHERE code = {0}"
                                              , nCode);
                        DataRow dRow = GVar.Db.GetDataRow(sQuery);
                        if (dRow["login_id"].ToString() == String.Empty && dRow["quickorder_id"].ToString() == String.Empty)
                        {
                            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str05303 + "\n"
                                                              + Properties.Resources.Str05304 + "\n\n"
                                                              + Properties.Resources.Str05300,
                                                              fbCustomersBuy.Text), this.GetType().Name, false) == MessageBoxResult.No)
                            { return; }
                        }
                        // A notice tied to a customer cannot also be shared with all offices, so
                        // the save stops with a message.
                        if (chkOfficeAll.IsChecked == true)
                        {
                            MessageBox.Show(Properties.Resources.Str05302);
                            return;
                        }
                    }
                }
                else
                {
                    if (fbCustomersBuy.Code != string.Empty)
                    {
                        if (chkOfficeAll.IsChecked == true)
                        {
                            MessageBox.Show(Properties.Resources.Str05302);
                            return;
                        }
                    }
                }

                bool bSaveSucc = false;

                // 저장
                switch (m_saveMode)
                {
                    case SaveMode.ADDNEW:
                        bSaveSucc = DbInsert();
                        break;
                    case SaveMode.EDIT:
                        bSaveSucc = DbUpdate();
                        break;
                }

                if (!bSaveSucc)
                {
                    MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }

                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);

                // The caller is told about the last notice saved, which is Nidx, including the
                // last one of a multi-customer insert.
                if (CallerHandler != null)
                {
                    CallerHandler(Nidx, m_saveMode);
                }

                // With continuous entry ticked the window stays open with a fresh row; otherwise
                // DialogResult closes it.
                if (chkContinueSave.IsChecked == true)
                {
                    ContinueAddNew();
                }
                else
                {
                    DialogResult = true;
                }
            }
        }

        /// <summary>
        /// 연속 입력모드 처리
        /// </summary>
        private void ContinueAddNew()
        {
            // Resets to the same state ADDNEW gets in Window_Loaded: Nidx back to "-1", a new
            // blank row with today's dates when enabled, and the row marked Unchanged.
            Nidx = "-1";
            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);
            if (GVar.ConfigDB.AddonHanForYu)
            {
                m_dtTable.Rows[0]["start_date"] = DateTime.Today;
                m_dtTable.Rows[0]["end_date"] = DateTime.Today;
            }
            m_dtTable.Rows[0].AcceptChanges();

            // RefreshData puts the blank row's title and content into the boxes, and the customer
            // picker is only set if the new row carries a non-zero ccode.
            if (!RefreshData())
            {
                Close();
                return;
            }

            txtTitle.Focus();
        }

        /// <summary>
        /// m_dtTable의 값을 검사
        /// </summary>
        /// <returns>유효성테스트 결과</returns>
        private bool IsValid()
        {
            // On failure the table object's message is shown if there is one, and focus moves to
            // the control matching the failing field name when it can take focus.
            if (m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]) == false)
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }

                Control ctrl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (ctrl != null && ctrl.Focusable == true)
                    ctrl.Focus();

                return false;
            }
            return true;
        }

        private bool DbInsert()
        {
            int _cnt = 0;
            try
            {
                m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
                m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

                // With several customers chosen, one notice is inserted per customer, reusing
                // Rows[0] and overwriting its fields each time.
                if(fbCustomersBuy.ResultMutiCode != null && fbCustomersBuy.ResultMutiCode != "")
                {
                    DataTable dt = fbCustomersBuy.ResultDataTable;
                    for (int i = 0; i < dt.Rows.Count; i++ )
                    {
                        
                        m_dtTable.Rows[0]["title"] = txtTitle.Text;
                        m_dtTable.Rows[0]["cont"] = txtContent.Text;
                        m_dtTable.Rows[0]["ocode"] = GVar.LoginUser.OfficeCodeStr;
                        m_dtTable.Rows[0]["ccode"] = dt.Rows[i]["code"];
                        m_dtTable.Rows[0]["biztype"] = (int)m_bizMode;
                        if (m_bAllalorOptionYn)
                        {
                            m_dtTable.Rows[0]["attachment_moto"] = txtAttachment_moto.Text;
                        }
                        if (GVar.ConfigDB.AddonHanForYu)
                        {
                            m_dtTable.Rows[0]["start_date"] = dtpStartDate.GetSelectedDateDbNull();
                            m_dtTable.Rows[0]["end_date"] = dtpEndDate.GetSelectedDateDbNull();
                        }


                        // A failed insert returns at once, and notices already inserted for
                        // earlier customers in this loop stay saved.
                        if (!m_dbObject.InsertRow(m_dtTable.Rows[0], true))
                        {
                            return false;
                        }

                        Nidx = m_dtTable.Rows[0]["nidx"].ToString();
                        //마지막줄 제외하고 팝업리스트에 추가.
                        if (i != dt.Rows.Count - 1 && CallerHandler != null)
                        {
                            CallerHandler(Nidx, m_saveMode);
                        }
                    }
                }
                else
                {
                    m_dtTable.Rows[0]["title"] = txtTitle.Text;
                    m_dtTable.Rows[0]["cont"] = txtContent.Text;
                    m_dtTable.Rows[0]["ocode"] = GVar.LoginUser.OfficeCodeStr;
                    m_dtTable.Rows[0]["biztype"] = (int)m_bizMode;
                    // An empty customer code stores DBNull, giving a notice with no customer.
                    if (fbCustomersBuy.Code != "")
                    {
                        m_dtTable.Rows[0]["ccode"] = fbCustomersBuy.Code;
                    }
                    else
                    {
                        m_dtTable.Rows[0]["ccode"] = System.DBNull.Value;
                    }
                    if (m_bAllalorOptionYn)
                    {
                        m_dtTable.Rows[0]["attachment_moto"] = txtAttachment_moto.Text;
                    }
                    if (GVar.ConfigDB.AddonHanForYu)
                    {
                        m_dtTable.Rows[0]["start_date"] = dtpStartDate.GetSelectedDateDbNull();
                        m_dtTable.Rows[0]["end_date"] = dtpEndDate.GetSelectedDateDbNull();
                    }

                    if (!m_dbObject.InsertRow(m_dtTable.Rows[0], true))
                    {
                        return false;
                    }

                    Nidx = m_dtTable.Rows[0]["nidx"].ToString();

                    // Sharing with all offices happens in two steps: the notice's own nidx is
                    // written as its noticegroup, then copies are made for the other offices.
                    if (chkOfficeAll.IsChecked == true)
                    {
                        _cnt = GVar.Db.GetRowCount("offices", "", false);
                        m_dtTable.Rows[0]["noticegroup"] = Nidx;
                        if (!m_dbObject.UpdateRow(m_dtTable.Rows[0], false))
                        {
                            MessageBox.Show(Properties.Resources.Str05306);
                            return false;
                        }

                        // The copy step runs only when more than one office exists; with 1 office
                        // only the noticegroup update happens.
                        if (_cnt > 1 && !m_dbObject.InsertRowAllOffice(m_dtTable.Rows[0], false, false))
                        {
                            MessageBox.Show(Properties.Resources.Str05314);
                            return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception Exp)
            {
                GMod.ExceptionCommon(Exp, true, "");
                return false;
            }
        }

        private bool DbUpdate()
        {
            // Only the title, content, updater and optional fields are overwritten; customer,
            // office and group stay as loaded.
            m_dtTable.Rows[0]["title"] = txtTitle.Text.ToString();
            m_dtTable.Rows[0]["cont"] = txtContent.Text.ToString();
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            if (m_bAllalorOptionYn)
            {
                m_dtTable.Rows[0]["attachment_moto"] = txtAttachment_moto.Text;
                // The path is compared with the copy taken at load time; for example a change from
                // a.pdf to b.pdf sets the flag to 1, while an unchanged path leaves any earlier
                // flag alone.
                if (m_dtTable.Rows[0]["attachment_moto"].ToString() != m_dtTable.Rows[0]["attachment_moto_back"].ToString())
                {
                    m_dtTable.Rows[0]["attachment_moto_change"] = 1;
                }
            }
            if (GVar.ConfigDB.AddonHanForYu)
            {
                m_dtTable.Rows[0]["start_date"] = dtpStartDate.GetSelectedDateDbNull();
                m_dtTable.Rows[0]["end_date"] = dtpEndDate.GetSelectedDateDbNull();
            }

            return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
        }

        /// <summary>
        /// Used by bulk mode: it reloads m_dtTable for one nidx and then writes the form's current
        /// values into that row through DbUpdate.
        /// </summary>
        private bool UpdateUnit(string _nidx)
        {
            m_dtTable = null;

            if (!LoadDataTable(_nidx))
            {
                return false;
            }

            return DbUpdate();
        }



        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bAllalorOptionYn)
            {
                return;
            }
            OpenFile();
        }


        private void btnFileOpen_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bAllalorOptionYn)
            {
                return;
            }
            // 선택한 경로 그대로 열기
            if (txtAttachment_moto.Text.Length > 0 && File.Exists(txtAttachment_moto.Text))
            {
                var process = new Process();
                process.StartInfo.FileName = txtAttachment_moto.Text;
                process.StartInfo.CreateNoWindow = false;
                process.StartInfo.UseShellExecute = true;
                process.Start();
                return;
            }

            if (txtAttachment_moto.Text.Length > 0)
            {
                string sPath = txtAttachment_moto.Text;
                // Otherwise the name after the last backslash is mapped to its cache name; for
                // example C:\docs\a.pdf with nidx 12 becomes the attachment segment followed by
                // 12_a.pdf.
                string sFileName = sPath.Substring(sPath.LastIndexOf("\\") + 1, sPath.Length - sPath.LastIndexOf("\\") - 1);

                sFileName = ModFtpFile.GetSegmentName((int)FtpPositionType.ATTACHFILE, m_bizMode) + m_dtTable.Rows[0]["nidx"].ToString() + "_" + sFileName;

                string sNewPath = m_sLocalFilePath + "\\" + sFileName;

                // A missing cache file only shows a message, and nothing is downloaded from here.
                if(!File.Exists(sNewPath))
                {
                    MessageBox.Show("해당 파일을 찾을 수 없습니다.", "확인");
                    return;
                }

                var process = new Process();
                process.StartInfo.FileName = sNewPath;
                process.StartInfo.CreateNoWindow = false;
                process.StartInfo.UseShellExecute = true;
                process.Start();
            }
        }

        private void btnPathClear_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bAllalorOptionYn)
            {
                return;
            }
            txtAttachment_moto.Text = string.Empty;
            // Clearing sets the change flag so that DbUpdate saves the empty path.
            m_dtTable.Rows[0]["attachment_moto_change"] = 1;
        }

        private bool OpenFile()
        {
            string strFileName = string.Empty;
            try
            {
                // 파일 오픈
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                // Cancel or a closed dialog returns null or false, and the field is left
                // unchanged.
                Nullable<bool> result = dlg.ShowDialog();
                if (result == false || result == null)
                    return false;

                if (File.Exists(dlg.FileName) == false)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04393/* "선택한 파일을 찾을 수 없습니다."*/, "");
                    return false;
                }
                txtAttachment_moto.Text = dlg.FileName;
                // The row is marked changed at once, which also makes Window_Closing ask before
                // discarding the pick.
                m_dtTable.Rows[0]["attachment_moto_change"] = 1;
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 서버에 파일이 존재하는지 체크
        /// </summary>
        /// <param name="_nRow"></param>
        private bool FileDownYn(DataRow _nRow)
        {
            bool result = false;
            string sLocalFileName = string.Empty;
            string fileName = string.Empty;
            string serverFilePath = string.Empty;
            string nidx = _nRow["nidx"].ToString();
            //첨부파일 다운로드
            if(_nRow["attachment_moto"].ToString()!= "")
            {
                // A stored path that maps to an existing local file needs no download.
                Uri uri = new Uri(ModFtpFile.GetImageUri(_nRow["attachment_moto"].ToString()));
                if (File.Exists(uri.LocalPath.ToString()))
                {
                    m_DownFileName[0] = "";
                }
                else
                {

                    sLocalFileName = _nRow["attachment_moto"].ToString();
                    // The cached copy is looked up with the same name rule as btnFileOpen_Click:
                    // segment, nidx, underscore, file name.
                    fileName = sLocalFileName.Substring(sLocalFileName.LastIndexOf("\\") + 1, sLocalFileName.Length - sLocalFileName.LastIndexOf("\\") - 1);
                    fileName = ModFtpFile.GetSegmentName((int)FtpPositionType.ATTACHFILE, m_bizMode) + nidx + "_" + fileName;

                    if (!File.Exists(m_sLocalFilePath + "\\" + fileName))
                    {
                        // Only a missing cached copy queues the stored path and returns true.
                        m_DownFileName[0] = sLocalFileName;
                        result = true;
                    }
                    else
                    {
                        m_DownFileName[0] = "";
                    }
                }
            }
            else
            {
                m_DownFileName[0] = "";
            
            }
            return result;
        }

        /// <summary>
        /// FTP파일 다운로드
        /// </summary>
        /// <param name="_nRow"></param>
        private void FileDownload(DataRow _nRow)
        {
            string nidx = _nRow["nidx"].ToString();
            string downloadFileName = string.Empty;
            // fileCount starts at -1, so with the one slot filled it ends at 0 and the caption
            // gets the Str05967 suffix; Str05968 would be used for more than one queued file.
            int fileCount = -1;

            for (int i = 0; i < m_DownFileName.Length; i++ )
            {
                if (m_DownFileName[i] != "")
                {
                   if(downloadFileName == "")
                    {
                        downloadFileName = "["
                                            + m_DownFileName[i].Substring(m_DownFileName[i].LastIndexOf("\\") + 1
                                            , m_DownFileName[i].Length - m_DownFileName[i].LastIndexOf("\\") - 1)
                                            + "]";
                    }
                    fileCount = fileCount + 1;
                }
            }
            if (fileCount > 0)
            {
                downloadFileName = downloadFileName + string.Format(Properties.Resources.Str05968, fileCount.ToString());
            }
            else
            {
               downloadFileName = downloadFileName + Properties.Resources.Str05967;
            }
            
            // The wait dialog is shown around the download call and closed as soon as the call
            // returns.
            m_Wait = new WaitDialog(Owner, downloadFileName);

            ModFtpFile.Download(m_DownFileName, nidx, (int)FtpPositionType.ATTACHFILE, m_bizMode);

            if (m_Wait != null)
            {
                m_Wait.Close();
                m_Wait = null;
            }
        }

        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
       
        }
        #endregion


    }
}
