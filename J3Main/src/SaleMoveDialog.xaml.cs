#region using..
using DevExpress.Xpf.Core;
using MjLib;
using MjWpfForms;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using J3Main.Modules;

using MjWpfControls;
using J3Main.DbObject;
using MjLib.DB;

#endregion

namespace J3Main
{
    /// <summary> 매출 전표 일자변경 처리 </summary>
    public partial class SaleMoveDialog : Window
    {
        //----------------------------------------
        // 필드/속성
        //----------------------------------------
        #region <필드/속성>
        
        private IConfigManager m_cfgForm;
        
        /// <summary> 이동할 전표에 대한 master row datatable </summary>
        private DataTable m_mstTable;
        
        /// <summary> 이동할 전표에 대한 detail row datatable (master datatable의 detail row data임) </summary>
        private DataTable m_detTable;

        /// <summary> 일자변경에서 체크박스로 체크된 목록이 들어오는지 확인을 위한 변수 </summary>
        private Boolean m_parmIsSelectAll;

        /// <summary> 일자변경이 호출된 곳의 클래스 객체 </summary>
        private object m_caller;

        /// <summary> 업무모드 </summary>
        private BizMode m_bizMode;

        /// <summary> 신규 전표의 일자 </summary>
        private DateTime m_dealDate;

        /// <summary> 기존 전표의 일자 </summary>
        private DateTime m_tmpDealDate2;

        /// <summary> 기존 전표의 master index </summary>
        private int m_tmpMidx2;

        /// <summary> 변경 로그 기록용 detail 테이블 객체 </summary>
        private DbObject.SaleDetTable m_dbDet;

        /// <summary> 전표일자 변경 후, 새로 등록된 신규전표의 master index </summary>
        public int NewMasterIndex { get; private set; }

        #endregion

        //----------------------------------------
        // 생성자
        //----------------------------------------
        #region <생성자>

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_mstTable">이동할 master table</param>
        /// <param name="_detTable">이동할 detail table</param>
        /// <param name="_isSelectAll">체크 박스에 체크된 일괄 선택인지 여부</param>
        /// <param name="_caller">호출한곳</param>
        public SaleMoveDialog(BizMode _bizMode, DataTable _mstTable, DataTable _detTable, bool _isSelectAll, object _caller = null)
        {
            InitializeComponent();

            m_mstTable = _mstTable;
            m_detTable = _detTable;
            m_bizMode = _bizMode;
            m_parmIsSelectAll = _isSelectAll;
            m_caller = _caller;

            m_cfgForm = GMod.GetUserConfig(GetType().Name + "_" + _bizMode.ToString(), 1);
            m_dbDet = new DbObject.SaleDetTable(GVar.Db, m_bizMode);
        }

        #endregion

        //----------------------------------------
        // Event Handler
        //----------------------------------------
        #region <Event Handler>


        /// <summary> ContentRendered </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (m_parmIsSelectAll)
            {
                // From SaleSaveUC2, select-all keeps the date move with a different caption; from
                // any other caller, only appending to an existing slip is allowed.
                if (m_caller != null && m_caller.GetType() == typeof(SaleSaveUC2))
                {
                    rdoMoveType1.Content = Properties.Resources.Str07046;
                }
                else
                {
                    rdoMoveType2.IsChecked = true;  //일괄선택에서 전표변경 선택 시, 기존전표변경 선택되게 
                    rdoMoveType1.IsEnabled = false; // 일괄선택에서 전표변경 선택 시, 시점이동 선택되지 않게 
                }
            }
        }

        /// <summary> WindowLoaded </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            InitControls();
        }
        
        /// <summary> Window_Closing </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary> 확인 </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (!DoMove())
            {
                // On failure, pending changes to the detail rows, such as a copied data_updated,
                // are undone. The master rows are not rolled back here.
                m_detTable.RejectChanges();
                return;
            }

            this.DialogResult = true;
        }

        /// <summary> 클릭했을 때 전표번호 창에 아무것도 입력되지 않았으면, 조회창 자동으로 실행 되게 (조회버튼 클릭했을 때 나타남) </summary>
        private void rdoMoveType2_Click(object sender, RoutedEventArgs e)
        {
            // Opening the search automatically only while nothing is chosen avoids reopening it
            // each time the option is clicked again.
            if (txtTradeNum.Text == string.Empty)
            {
                ControlsUtil.PerformClick(btnFind);
            }
        }

        /// <summary> 조회 </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Search is limited to the first slip's customer and the ocode; all selected slips are
            // assumed to share them.
            SaleFindWindow dlg = new SaleFindWindow(m_bizMode, (int)m_mstTable.Rows[0]["ccode"], (int)m_mstTable.Rows[0]["ocode"]);
            dlg.fbCustomer.IsEnabled = false;   //고객번호창의 수정 불가 (Enable false) 
            dlg.Owner = this;
            if (dlg.ShowDialog() == true && dlg.ResultMasterIdx > 0)
            {
                DataRow row = dlg.ResultDataRow;
                // The chosen slip may not be one of the slips being moved.
                foreach (DataRow r in this.m_mstTable.Rows)
                {
                    if (dlg.ResultMasterIdx == (int)r["midx"])
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04265, Properties.Resources.Str00129);
                        return;
                    }
                }

                //검색된 전표의 '고객'이 이동할 전표의 '고객'과 다를때는 메세지 출력하고 종료 
                if ((int)row["ccode"] != (int)m_mstTable.Rows[0]["ccode"])
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04239, Properties.Resources.Str00129);
                    return;
                }
                else if (GVar.ConfigDB.AddonProjectManage && m_bizMode == BizMode.SALE)
                {
                    // With project management on, sales may only be appended to a slip with the
                    // same gcode as the first detail line.
                    if ((int)row["gcode"] != (int)m_detTable.Rows[0]["gcode"])
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str07078, Properties.Resources.Str00129);
                        return;
                    }
                }

                //선택한 전표가 면세인 경우 alert 메세지 출력하고 종료 
                if (Convert.ToInt64(row["tax_yn"]) != 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04264, Properties.Resources.Str00129);
                    return;
                }

                //전표가 마감되었는지 확인하여 alert 메세지 출력하고 종료 
                DateTime ccdate = (DateTime)row["dealdate"];
                if (ccdate.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    MsgBox.ShowInformation(string.Format(Properties.Resources.Str04194, DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)), Properties.Resources.Str00129);
                    return;
                }
                
                // 검색결과에서 마스터 인덱스를 받게 됨.. 이것으로 디테일값을 받게됨.. 그 단계는 DoMove()에서 처리
                m_tmpMidx2 = dlg.ResultMasterIdx;
                // 검색결과에서 일자 값을 받게됨.. 이것을 m_dealdate 처리 하게됨
                m_tmpDealDate2 = ccdate;

                // 입력창에 표시해줌, 판매는 master index, 그 외에는 전표번호
                string result = string.Empty;
                if (m_bizMode == BizMode.SALE)
                {
                    result = m_tmpMidx2.ToString();
                }
                else
                {
                    result = row["dealnum"].ToString();
                    // 12자리 이상이면 구분자를 넣어 표시
                    if (result.Length >= 12)
                    {
                        // The second hyphen is inserted first, at index 10, so the earlier index 6
                        // is not shifted. For example, 12 digits become 6-4-2 groups.
                        result = result.Insert(10, "-").Insert(6, "-");
                    }
                }
                

                this.txtTradeNum.Text = result;
            }
        }

        /// <summary>
        /// 업무 구분에 따른 컨트롤 초기화
        /// </summary>
        private bool InitControls()
        {
            /// 전표변경 이동 페이지 초기상태
            dtpDate.ToDay();

            //판매와 매입 각각의 표시,문자
            if (m_bizMode == BizMode.SALE)
            {
                this.lblTradeNumTitle.Content = Properties.Resources.Str00020;
            }

            // 등록일시유지 체크 여부
           
            this.chkKeepDataCreated.IsChecked = bool.Parse(m_cfgForm.GetValue("일자변경_등록일시유지", false.ToString()));

            return true;
        }
        #endregion

        //----------------------------------------
        // 메서드
        //----------------------------------------
        #region <Validations/Helper methods>
        
        /// <summary>
        /// 입력값 유효 검사
        /// </summary>
        /// <returns>결과값</returns>
        private bool IsValid()
        {
            if (this.rdoMoveType1.IsChecked == true)
            {
                if (m_parmIsSelectAll == true)
                {
                    foreach (DataRow dr in m_mstTable.Rows)
                    {
                        // In select-all with a date move, a slip already on the target date would
                        // become the in-place target of itself, so this case is refused.
                        if (this.m_dealDate.Equals((DateTime)dr["dealdate"]))
                        {
                            MsgBox.ShowInformation(Properties.Resources.Str07047, Properties.Resources.Str00129); //이동할 일자와 체크된 전표중 동일한 전표가 있으면, 일괄 전표 변경은 실행 불가
                            return false;
                        }
                    }
                }
            }
            else if (this.rdoMoveType2.IsChecked == true)
            {
                if (this.txtTradeNum.Text == string.Empty)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04240, Properties.Resources.Str00129);
                    //검색버튼 눌러서 전표선택됐는지 확인후 실행
                    return false;
                }
            }

            // 선택 날짜의 마감 여부 확인
            if (this.m_dealDate.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04194, DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)), Properties.Resources.Str00129);
                return false;
            }

            // 반품건 일자 유효성 검사
            if (GVar.ConfigDB.AddonChangeReturnDate)
            {
                foreach (DataRow _dr in m_detTable.Rows)
                {
                    // Any return line that points at a selected line fixes a lower bound. The new
                    // date must be strictly earlier than that return's date. For example, moving
                    // the original to the return's own date is rejected.
                    string _sql = string.Format("SELECT m.dealdate FROM sale_m AS m INNER JOIN sale_d AS d ON m.midx = d.midx " +
                                                "WHERE d.origin_midx = {0} AND d.origin_seq = {1}", _dr["midx"], _dr["seq"]);

                    // The query runs twice: once to test for a result and once to read the date.
                    if (!string.IsNullOrEmpty(GVar.Db.ExecuteScalar(_sql)))
                    {
                        if (DateTime.Compare(m_dealDate, Convert.ToDateTime(GVar.Db.ExecuteScalarObject(_sql))) >= 0)
                        {
                            MsgBox.ShowInformation("원 전표건은 반품건 이후 일자로 입력할 수 없습니다", Properties.Resources.Str00129);
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary> DataMove </summary>
        /// <returns>true/false</returns>
        private bool DoMove()
        {
            /// 시점이동
            if (this.rdoMoveType1.IsChecked == true)
            {
                m_dealDate = this.dtpDate.DateTime;
            }

            /// 기존전표변경 , 기존의 데이터 저장
            else
            {
                m_dealDate = m_tmpDealDate2;
            }

            /// 입력값 유효 검사
            if (!IsValid())
            {
                return false;
            }

            NewMasterIndex = DataMoveMain();
            if (NewMasterIndex == -1)
            {
                return false;
            }

            return true;
        }

        /// <summary> DataMove </summary>
        /// <returns>대상 master index (실패 시 -1)</returns>
        private int DataMoveMain()
        {
            int targetMasterIndex;
            J3Main.DbObject.TableBase dbDet;
            J3Main.DbObject.SaleMstTable m_dbMst;
            m_dbMst = new J3Main.DbObject.SaleMstTable(GVar.Db, m_bizMode);
            J3Main.DbObject.TableBase dbMst = m_dbMst;
            DataTable targetTable = m_mstTable;
            DataRow targetMstRow;
            if (this.rdoMoveType1.IsChecked == true)
            {
                // The clone keeps the schema but no rows, and the key is made nullable so a new
                // row can exist before the insert assigns its midx.
                targetTable = m_mstTable.Clone();
                targetTable.Columns[m_dbMst.KeyField].AllowDBNull = true;

                // 이동할 전표가 일괄선택으로 온 경우.. 우선 최초의 것만 변경 시키고, 나머지는 다시 시점 변경일을 수행해줘야함
                // 이걸 바꾸지 않는다면.. 새로추가되면서, 나머지물건들은 하단 처리에서 데이터의 midx 값이 예전것으로 전환되서
                // update가되고 date는 변경되지 않아 예전날짜로 저장되는 상황이 생김
                // 이걸 바로잡기 위해서는 다시 적용을 하면서 다른것들이 midx가 예전것이 나오도록 변경을 해줄 필요가 있음.
                 if (m_parmIsSelectAll == true)
                {
                    // 한개의 내용에 대해서 변경과 저장
                    targetTable.ImportRow(m_mstTable.Rows[0]);
                    targetMstRow = targetTable.Rows[0];
                    TableBase.ChangedAssign(targetMstRow, "dealdate", m_dealDate);
                    TableBase.ChangedAssign(targetMstRow, "data_updater", GVar.LoginUser.UserCode);
                    TableBase.ChangedAssign(targetMstRow, "data_updater_name", GVar.LoginUser.UserName);
                    // 원본의 데이터도 변경해줌
                    TableBase.ChangedAssign(m_mstTable.Rows[0], "dealdate", m_dealDate);
                    TableBase.ChangedAssign(m_mstTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);
                    TableBase.ChangedAssign(m_mstTable.Rows[0], "data_updater_name", GVar.LoginUser.UserName);
                    if (!m_dbMst.UpdateField(targetMstRow, "dealdate", true, false))
                    {
                        return -1;
                    }


                    // 저장하고 나서 바뀐 다음 row를 를 targetmstRow에 다시 등록하여 다음 단계 절차를 수행.
                    targetMasterIndex = (int)targetMstRow["midx"];
                }
                else
                {
                    // In single mode a new master row is inserted on the chosen date, and its midx
                    // becomes the target for every moved detail.
                    targetMstRow = dbMst.GetNewRow(targetTable);
                    targetMasterIndex = DataMoveMaster(m_dbMst, targetMstRow);
                    if (targetMasterIndex == -1)
                        return -1;
                }

                

            }
            else
            {
                targetMasterIndex = m_tmpMidx2;
                // The existing slip chosen in btnFind is loaded by its midx; Rows[0] assumes the
                // lookup returns that slip.
                targetTable = m_dbMst.GetDataTable(targetMasterIndex.ToString());
                targetMstRow = targetTable.Rows[0];
            }

            //디테일의 저장을 이곳에서 호출
            dbDet = new J3Main.DbObject.SaleDetTable(GVar.Db, m_bizMode);
            // Details are re-inserted only when the target differs from the first source slip or
            // several slips were selected; otherwise the slip keeps its midx and only the updater
            // on its existing details is refreshed.
            if (targetMasterIndex != (int)m_mstTable.Rows[0]["midx"] || m_mstTable.Rows.Count > 1)
            {

                if (!DataMoveDetail(targetMasterIndex, targetMstRow, dbDet))
                    return -1;
            }
            else
            {
                // 일자변경 시점 이동(첫번째 것만 기능을 수행하고 나머지는 여기로 오면서.. 다시 변경해주어야하는 것들에 대해서...
                UpdateDetailUpdater(targetMasterIndex, dbDet);
            }

            // 로그에 찍기.
            for (int i = 0; i < this.m_detTable.Rows.Count; i++)
            {
                // The log is written for every detail row against the first master row, in
                // addition to any per-row log written inside DataMoveDetail, so a moved row can be
                // logged twice with different master context.
                m_dbDet.WriteUpdatedLog(m_mstTable.Rows[0], m_detTable.Rows[i], -1, DataInputPath.BASIC_DATE_CHANGE);
            }

            return targetMasterIndex;

        }

        /// <summary>
        /// 마스터 DataMove
        /// </summary>
        /// <param name="_dtRowMst"></param>
        /// <returns></returns>
        private int DataMoveMaster(TableBase _dbMst, DataRow _dtRowMst)
        {
            // Customer, ocode and remarks come from the first selected slip; the new slip is
            // marked as created by a move.
            _dtRowMst["dealdate"] = m_dealDate;
            _dtRowMst["ccode"] = m_mstTable.Rows[0]["ccode"];
            _dtRowMst["ocode"] = m_mstTable.Rows[0]["ocode"];
            _dtRowMst["input_type"] = DataInputPath.BASIC_MOVE;
            _dtRowMst["remarks"] = m_mstTable.Rows[0]["remarks"];
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            
            // 유효성 검증
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return -1;
            }

            // 저장
            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }

            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// 디테일 DataMove
        /// </summary>
        /// <param name="_mastIndex"></param>
        /// <returns></returns>
        private bool DataMoveDetail(int _mastIndex, DataRow _dtRowMst, TableBase _dbDet)
        {
            DataTable targetTable = GVar.Db.GetEmptyDataTable(_dbDet.TableName);

            // 컬럼 리스트
            string[] arrColName = null;

            if (GVar.ConfigDB.AddonBoxPrice)
            {
                // 박스단가 사용이면
                arrColName = new string[] {"pcode", "pname", "pnorm", "qty", "price", "sup_amt", "vat", "dc", "tot_amt",
                    "tax_type", "scode", "charge_code", "gcode", "box_qty", "bowl_qty", "pce_qty", "remarks", "savepoint",
                    "taxno", "cost_self", "box_price", "pricetype", "unit_det" };
            }
            else
            {
                // 박스단가 미사용
                arrColName = new string[] {"pcode", "pname", "pnorm", "qty", "price", "sup_amt", "vat", "dc", "tot_amt",
                    "tax_type", "scode", "charge_code", "gcode", "box_qty", "bowl_qty", "pce_qty", "remarks", "savepoint",
                    "taxno", "cost_self", "pricetype", "unit_det" };
            }
            DataTable mstTableOrigin = m_mstTable.Clone();
            DataRow mstRowOrigin = null;

            ProgressDialog dlgPgBar = new ProgressDialog();
            dlgPgBar.Show(Owner, Properties.Resources.Str04241, m_detTable.Rows.Count);

            // 전표 상세 일련번호 처리
            int seqIndex;
            if (this.rdoMoveType1.IsChecked == true && !m_parmIsSelectAll)
            {
                // 시점이동일 경우 신규 전표(master)의 상세 일련번호는 1부터..
                seqIndex = 1;
            }
            else
            {
                // 그외에는 이동대상 전표의 일련번호 다음부터
                seqIndex = GVar.Db.GetNextSeq(_dbDet.TableName, _dbDet.KeyField2, _dbDet.KeyField + " = " + _mastIndex);
            }

            // 전표 상세 일련번호
            int localIndex = -1;

            // 이동대상 master index
            int beforeTargetMaterIndex = -1;

            for (int i = 0; i < m_detTable.Rows.Count; i++)
            {
                // 상세 내역의 원본(원장) master index
                int dtTableMasterIndex = (int)m_detTable.Rows[i][_dbDet.KeyField];
                // Details already under the target master are skipped; this is how the first
                // slip's rows stay put in select-all mode.
                if (dtTableMasterIndex == _mastIndex)
                {
                    // 이동과 원본이 같으면 처리 할 필요 없음
                    dlgPgBar.Increase();
                    continue;
                }
                else
                {
                    // 처리해야 할 master index가 바뀌면 master info를 조회하여 갱신 시킨다.
                    if (beforeTargetMaterIndex != dtTableMasterIndex)
                    {
                        beforeTargetMaterIndex = dtTableMasterIndex;
                        mstTableOrigin.Clear();

                        if (m_mstTable.Rows.Count > 1)
                        {
                            mstTableOrigin.ImportRow(m_mstTable.Rows.Find(dtTableMasterIndex));
                        }
                        else
                        {
                            mstTableOrigin.ImportRow(m_mstTable.Rows[0]);
                        }

                        mstRowOrigin = mstTableOrigin.Rows[0];
                        // The copied origin row takes the target midx and date so the change log
                        // records where the line went.
                        mstRowOrigin["midx"] = _dtRowMst["midx"];
                        mstRowOrigin["dealdate"] = _dtRowMst["dealdate"];
                    }

                    // 임시값을 하나 계속기억 
                    localIndex++;
                    DataRow nRow = _dbDet.GetNewRow(targetTable);
                    for (int j = 0; j < arrColName.Length; j++)
                    {
                        // cost_self는 판매일 때만 복사
                        if (arrColName[j] == "cost_self")
                        {
                            if (m_bizMode == BizMode.SALE)
                            {
                                nRow[arrColName[j]] = m_detTable.Rows[i][arrColName[j]];
                            }
                        }
                        else
                        {
                            nRow[arrColName[j]] = m_detTable.Rows[i][arrColName[j]];
                        }
                    }

                    // 웹링크 활성시 수산물수량 설정
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        nRow["fish_qty"] = m_detTable.Rows[i]["fish_qty"];
                    }

                    //무투 사용일 시 dc_bigo 데이터 추가
                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        nRow["dc_bigo"] = m_detTable.Rows[i]["dc_bigo"];
                    }
                   

                    nRow["midx"] = _mastIndex; // 신규 전표 index
                    nRow["seq"] = localIndex + seqIndex;
                    nRow["input_type"] = DataInputPath.BASIC_MOVE;
                    nRow["data_creator"] = GVar.LoginUser.UserCode;
                    nRow["data_updater"] = GVar.LoginUser.UserCode;
                    nRow["slip_type"] = m_detTable.Rows[i]["slip_type"];  // 과세구분 저장시 같이 저장해줌

                    // 유효성 검증
                    if (!_dbDet.IsValidInput(SaveMode.ADDNEW, nRow))
                    {
                        dlgPgBar.Close();
                        if (_dbDet.LastInvalidErrMessage != string.Empty)
                        {
                            MessageBox.Show(_dbDet.LastInvalidErrMessage);
                        }
                        else
                        {
                            MessageBox.Show(Properties.Resources.Str03985);
                        }
                        return false;
                    }

                    // 저장
                    if (!_dbDet.InsertRow(nRow, _dtRowMst, true))
                    {
                        dlgPgBar.Close();
                        return false;
                    }

                    // 반품 연동 정비
                    if (GVar.ConfigDB.AddonChangeReturnDate && Convert.ToInt32(m_detTable.Rows[i]["midx"]) != 0 && Convert.ToInt32(m_detTable.Rows[i]["seq"]) != 0)
                    {
                        // 원본 주문건에 대한 반품건이 있다면 연동시킴
                        string _sql = string.Format("SELECT midx, seq FROM sale_d WHERE origin_midx = {0} AND origin_seq = {1}",
                                                    m_detTable.Rows[i]["midx"], m_detTable.Rows[i]["seq"]);
                        DataRow _tempRow = GVar.Db.GetDataRow(_sql);

                        if (_tempRow != null)
                        {
                            _sql = string.Format("UPDATE sale_d SET origin_midx = {0}, origin_seq = {1} WHERE origin_midx = {2} AND origin_seq = {3}",
                                            nRow["midx"], nRow["seq"], m_detTable.Rows[i]["midx"], m_detTable.Rows[i]["seq"]);
                            GVar.Db.ExecuteNonQuery(_sql);
                        }
                    }

                    // The new data_updated is copied back so the caller's detail table reflects
                    // the insert.
                    m_detTable.Rows[i]["data_updated"] = nRow["data_updated"];
                    ((DbObject.SaleDetTable)_dbDet).WriteUpdatedLog(mstRowOrigin, m_detTable.Rows[i], (int)nRow["seq"], DataInputPath.BASIC_DATE_CHANGE);
                    
                    #region 등록일시 유지
                    // The insert stamps a new data_created. With the box checked, the source
                    // timestamp is written back, formatted to seconds, so the creation time
                    // survives the move.
                    if (this.chkKeepDataCreated.IsChecked == true)
                    {
                        string strTmpDataCreated = m_detTable.Rows[i]["data_created"].ToString();
                        DateTime arrTmpDataCreated;
                        arrTmpDataCreated = default(DateTime);
                        arrTmpDataCreated = DateTime.Parse(strTmpDataCreated);

                        string strTmpSelect = arrTmpDataCreated.ToString("yyyy-MM-dd HH:mm:ss");

                        string strUpdateSql = "";

                        strUpdateSql = string.Format("UPDATE sale_d AS s SET s.data_created = '{0}' WHERE s.midx = {1} and s.seq = {2}", strTmpSelect, (int)nRow["midx"], (int)nRow["seq"]);

                        GVar.Db.ExecuteNonQuery(strUpdateSql);


                    }
                    #endregion

                    // 매개창 품목등록상세내역 전표수정
                    if (GVar.ConfigDB.AddonShopLinker && m_bizMode == BizMode.SALE)
                    {
                        UpdateDetailShopLinker(_mastIndex, (int)nRow["seq"], m_detTable.Rows[i]);
                    }

                    dlgPgBar.Increase();
                }
               
            }

            dlgPgBar.Close();

            FloatMsg.Show(Properties.Resources.Str04060, this);  //성공적으로 처리 되었습니다. 
            return true;
        }

        /// <summary>
        /// 디테일 수정자 갱신
        /// </summary>
        /// <param name="_mastIndex"></param>
        /// <returns></returns>
        private bool UpdateDetailUpdater(int _mastIndex, TableBase _dbDet)
        {
            

            ProgressDialog dlgPgBar = new ProgressDialog();
            dlgPgBar.Show(Owner, Properties.Resources.Str04241, m_detTable.Rows.Count);

            for (int i = 0; i < m_detTable.Rows.Count; i++)
            {
                // 상세 내역의 원본(원장) master index
                int dtTableMasterIndex = (int)m_detTable.Rows[i][_dbDet.KeyField];
                // Only the rows still under the kept midx are touched; rows that were moved were
                // already logged in DataMoveDetail.
                if (dtTableMasterIndex != _mastIndex)
                {
                    // 이미 처리해준상세라면, 저장 처리 필요 없음 
                    dlgPgBar.Increase();
                    continue;
                }
                else
                {
                    DataRow nRow = m_detTable.Rows[i];

                    // The row is written only when the updater actually changed.
                    if (TableBase.ChangedAssign(nRow, "data_updater", GVar.LoginUser.UserCode)) // 수정자
                    {
                        //필요한 컬럼만 업데이트 함
                        ((DbObject.SaleDetTable)_dbDet).UpdateRowUpdater(nRow);
                    }
                    dlgPgBar.Increase();
                }

            }

            dlgPgBar.Close();

            FloatMsg.Show(Properties.Resources.Str04060, this);  //성공적으로 처리 되었습니다. 
            return true;
        }
        #endregion

        private void chkKeepDataCreated_Click(object sender, RoutedEventArgs e)
        {
            // 등록일시 체크
            m_cfgForm.SetValue("일자변경_등록일시유지", this.chkKeepDataCreated.IsChecked.ToString());
        }

             /// <summary> 매개창 상세 전표 수정 </summary>
        private void UpdateDetailShopLinker(int _iMidx, int _iSeq, DataRow _nRow)
        {
            string _sql = string.Empty;
            _sql = "UPDATE slinker_sale_d AS s SET";
            _sql += " s.midx = " + _iMidx.ToString();
            _sql += " , s.seq = " + _iSeq.ToString();
            _sql += " WHERE";
            _sql += " s.midx = " + ((int)_nRow["midx"]).ToString();
            _sql += " AND s.seq = " + ((int)_nRow["seq"]).ToString();
            GVar.Db.ExecuteNonQuerySilent(_sql);
        }
    }  //end class
}  //end namespace
