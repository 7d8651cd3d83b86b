/*
 * Links a sales order to belnenor work orders of door type (m_iBelnenorType 1) or frame type (2),
 * and handles the order screen's related grid buttons, popups and combo boxes. The main button
 * checks the business mode and whether the loaded order master already has a dealdate, then either
 * reopens the work-order manager screen or calls ExportToMakeOrdBelnenorAll_New. That routine
 * stores the chosen date as the order's dealdate and can open the manager screen. A second
 * routine, ExportToMakeOrdBelnenorAll, writes a work-order master row and then one detail row per
 * selected grid line through ExportToMakeOrdBelnenorMaster and ExportToMakeOrdBelnenorDetail. The
 * handlers share m_dtRowMst, MasterIndex, m_iBelnenorType and m_isRefreshMaster, and several of
 * them persist a single master field through TableBase.ChangedAssign followed by UpdateMaster.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using CallaVel.Properties;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace J3Main
{
    /// <summary>
    /// SaleOrderSaveUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleOrderSaveUC : MdiChildCommon
    {
        #region << 만들어진 작업지시서 이동버튼 이벤트 및 함수 >>
        /// <summary>
        /// Entry point for the work-order button. An order counts as already processed when its
        /// master row has a dealdate. In that case the user may only jump to the existing
        /// work-order screen. Otherwise the new-style export runs.
        /// </summary>
        private void btnExportToMakeOrdBelnenorAll_Click(object sender, RoutedEventArgs e)
        {
            if (m_bizMode != BizMode.SALE)
            {
                MsgBox.ShowInformation("주문자료에 한해 작업지시\n처리가 가능합니다.", "확인");
                return;
            }

            if (this.MasterIndex == -1)
            {
                MsgBox.ShowInformation("작업지시를 처리할 주문자료가 없습니다.", "확인");
                return;
            }

            // A dealdate is written by ExportToMakeOrdBelnenorAll_New, so a non-null value here
            // acts as the processed marker. Answering No returns without creating or changing
            // anything.
            if (this.MasterIndex != -1 && m_dtRowMst != null && m_dtRowMst["dealdate"] != DBNull.Value)
            {
                if (MessageBox.Show("해당주문건은 이미 작업지시를 처리한 자료입니다.\n해당자료로 이동하시겠습니까?", Properties.Resources.Str01055,MessageBoxButton.YesNo,MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    #region
                    // Type 1 opens the door manager and type 2 the frame manager. Any other type
                    // value opens nothing.
                    if (m_iBelnenorType == 1)
                    {
                        MdiChildCommon miWin = new MakeOrdBelnenorManageUC(BelnenorMakeType.DOOR, this.MasterIndex);
                        MdiChildCommon ret = ((MainWindow)Application.Current.MainWindow).MdiChildShow(miWin);
                        // When a different panel comes back, the requested one was not used. The
                        // existing panel is then pointed at this order through RefreshDataTable,
                        // so it does not keep showing whatever order it had before.
                        if (ret != null && ret != miWin)
                        {
                            // 이전에 생성된 화면이 표시됨. 신규화면 생성은 취소 됨.
                            ((MakeOrdBelnenorManageUC)ret).RefreshDataTable(this.MasterIndex);
                        }
                    }
                    else if (m_iBelnenorType == 2)//문틀 작지
                    {
                        MdiChildCommon miWin = new MakeOrdBelnenorManageUC(BelnenorMakeType.FRAME, this.MasterIndex);
                        MdiChildCommon ret = ((MainWindow)Application.Current.MainWindow).MdiChildShow(miWin);
                        if (ret != null && ret != miWin)
                        {
                            // 이전에 생성된 화면이 표시됨. 신규화면 생성은 취소 됨.
                            ((MakeOrdBelnenorManageUC)ret).RefreshDataTable(this.MasterIndex);
                        }
                    }
                    #endregion
                }
                return;
            }

            ExportToMakeOrdBelnenorAll_New();
        }

        /// <summary>
        /// Builds a full work order from the selected detail lines. It creates the master row first
        /// because every detail row needs its midx, then inserts one detail row per line and can
        /// optionally open the manager screen on the new work order.
        /// </summary>
        private void ExportToMakeOrdBelnenorAll()
        {
            string strSQL = string.Empty;

            // The last list row is unselected, and UnSelectEmptyRows removes other empty rows from
            // the selection, so only filled lines count toward the selection check and the export.
            int iRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
            dataGrid1.UnselectItem(iRowHandle);
            m_dbDet.UnSelectEmptyRows(m_dtTableDet, this.dataGrid1);

            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06712, "");
                return;
            }

            // One fully delivered line (remainder_qty of zero or less) cancels the whole export
            // before anything is written. Focus moves to that line so the user can see it.
            foreach (DataRowView drv in this.dataGrid1.SelectedItems)
            {
                if ((Double)drv["remainder_qty"] <= 0)
                {
                    int nRowIndex = m_dtTableDet.Rows.IndexOf(drv.Row);
                    tableView1.FocusedRowHandle = dataGrid1.GetRowHandleByListIndex(nRowIndex);
                    MsgBox.ShowInformation(Properties.Resources.Str06778 + "\n완납된 자료인경우 작업지시을 할 수 없습니다.", "");
                    return;
                }
            }

            // The selected rows are captured as DataRows before the dialog opens, so the list
            // being exported is fixed at this point.
            DataRow[] rows = (this.dataGrid1.SelectedItems.Cast<DataRowView>().Select(dr => dr.Row)).ToArray();

            // The dialog is seeded with the order master and returns the date, the jump-to-screen
            // flag and the storehouse code that later goes into each detail's scode.
            SaleOrdToMakeOrdBelnenorDialog dlg = new SaleOrdToMakeOrdBelnenorDialog(m_dtRowMst);
            dlg.Owner = this.Owner;
            if (dlg.ShowDialog() != true)
                return;

            DateTime dealDate = dlg.ResultDate;
            bool bJumpToMake = dlg.ResultJumpToMake;

            int nMasterIndex = -1;
            int nSeq = -1;
            DataRow dtRowMakeMst = null;
            bool bFirstMode = true;

            TableBase dbMakeMst = null;

            // Only belnenor types 1 (door) and 2 (frame) create a table; any other value leaves
            // dbMakeMst null and the next lines would throw.
            if (m_iBelnenorType == 1)
            {
                dbMakeMst = new MakeOrdBelnenorMstTable(GVar.Db, BelnenorMakeType.DOOR);
            }
            else if (m_iBelnenorType == 2)
            {
                dbMakeMst = new MakeOrdBelnenorMstTable(GVar.Db, BelnenorMakeType.FRAME);
            }

            DataTable dtTableMakeMst = null;
            dtTableMakeMst = GVar.Db.GetEmptyDataTable(dbMakeMst.TableName);
            dtRowMakeMst = dbMakeMst.GetNewRow(dtTableMakeMst);
            // A return of -1 means validation or insertion of the master failed. The method then
            // stops before any detail is created.
            nMasterIndex = ExportToMakeOrdBelnenorMaster(dbMakeMst, dtRowMakeMst, dealDate);
            if (nMasterIndex == -1)
                return;

            TableBase dbMakeDet = null;
            DataTable dtTableMakeDet = null;
            // Detail sequence numbers start at 1 and follow the selection order. For example,
            // three selected lines become seq 1, 2 and 3 under the new midx.
            int nSeqStart = 1;

            int _scodeType = dlg.ResultStorehouseCode;

            if (m_iBelnenorType == 1)
            {
                dbMakeDet = new MakeOrdBelnenorDetTable(GVar.Db, BelnenorMakeType.DOOR);
            }
            else if (m_iBelnenorType == 2)
            {
                dbMakeDet = new MakeOrdBelnenorDetTable(GVar.Db, BelnenorMakeType.FRAME);
            }

            dtTableMakeDet = GVar.Db.GetEmptyDataTable(dbMakeDet.TableName);

            if (!bFirstMode)
            {
                strSQL = string.Format("midx = {0}", nMasterIndex);
                nSeqStart = GVar.Db.GetNextSeq(dbMakeDet.TableName, "seq", strSQL);
            }

            ProgressDialog dlgProgress = new ProgressDialog();
            dlgProgress.Show(this.Owner, "생산의뢰 생성중...", rows.Length);

            for (int i = 0; i < rows.Length; i++)
            {
                // Each work-order line takes the source line's remaining quantity as both qty and
                // makeqty. A line with 5 still undelivered becomes a work-order line of 5.
                double _outQty = (Double)rows[i]["remainder_qty"];
                nSeq = i + nSeqStart;
                DataRow dtRowMakeDet = dbMakeDet.GetNewRow(dtTableMakeDet);
                ExportToMakeOrdBelnenorDetail(nSeq, rows[i], dtRowMakeDet, dtRowMakeMst, dbMakeDet, _outQty, _scodeType);
                dlgProgress.Increase();
            }

            dlgProgress.Close();
            FloatMsg.Show(Properties.Resources.Str04060, this, false);
            // This method opens the manager screen on the new work-order master index
            // (nMasterIndex), whereas the other paths pass the sales order's MasterIndex.
            if (bJumpToMake)
            {
                #region
                if (m_iBelnenorType == 1)
                {
                    MdiChildCommon miWin = new MakeOrdBelnenorManageUC(BelnenorMakeType.DOOR, nMasterIndex);
                    MdiChildCommon ret = ((MainWindow)Application.Current.MainWindow).MdiChildShow(miWin);
                    if (ret != null && ret != miWin)
                    {
                        // 이전에 생성된 화면이 표시됨. 신규화면 생성은 취소 됨.
                        ((MakeOrdBelnenorManageUC)ret).RefreshDataTable(nMasterIndex);
                    }
                }
                else if (m_iBelnenorType == 2)
                {
                    MdiChildCommon miWin = new MakeOrdBelnenorManageUC(BelnenorMakeType.FRAME, nMasterIndex);
                    MdiChildCommon ret = ((MainWindow)Application.Current.MainWindow).MdiChildShow(miWin);
                    if (ret != null && ret != miWin)
                    {
                        // 이전에 생성된 화면이 표시됨. 신규화면 생성은 취소 됨.
                        ((MakeOrdBelnenorManageUC)ret).RefreshDataTable(nMasterIndex);
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Fills and inserts the work-order master row. ord_code links it back to the sales order,
        /// dealdate and dlvdate both take the chosen date, and the customer comes from fbCustomer's
        /// first code. It returns the new midx, or -1 after showing the validation message or when
        /// insertion fails.
        /// </summary>
        private int ExportToMakeOrdBelnenorMaster(TableBase _dbMst, DataRow _dtRowMst
                                , DateTime _dealDate)
        {
            _dtRowMst["ord_code"] = MasterIndex;
            _dtRowMst["dealdate"] = _dealDate;
            _dtRowMst["dlvdate"] = _dealDate;
            _dtRowMst["ccode"] = fbCustomer.GetCodeToInt(0);
            _dtRowMst["ocode"] = m_dtRowMst["ocode"];
            _dtRowMst["remarks"] = "";
            _dtRowMst["belnenor_type"] =m_iBelnenorType;
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // The table's own validation message is preferred. The generic resource message is
            // shown only when that message is empty.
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

            if (!(_dbMst.InsertRow(_dtRowMst, true)))
                return -1;

            // midx is read from the row after InsertRow, which is where the new key is taken from.
            // Callers depend on it to link detail rows.
            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// Copies one sales detail line into a work-order detail row, inserts it and returns
        /// whether validation and insertion both succeeded.
        /// </summary>
        private bool ExportToMakeOrdBelnenorDetail(int _makeSeq, DataRow _dtRowSourceDet, DataRow _dtRowMakeDet
                                       , DataRow _dtRowMakeMst, TableBase _dbMakeDet, Double _outQty, int _scode)
        {
            // Each name listed here is copied by the same column name from source to target, so
            // both tables must contain every listed column, or the DataRow indexer throws.
            string[] dtColumns = { "pcode", "remarks", "belnenor_front", "belnenor_back", "belnenor_thickness", "belnenor_width"
                                    , "belnenor_height", "belnenor_left_qty", "belnenor_right_qty", "belnenor_both_qty", "belnenor_door_norm"
                                    , "belnenor_hingebar", "belnenor_habu", "belnenor_gap", "belnenor_pin_p", "belnenor_key_k", "belnenor_key_p"
                                    , "belnenor_anka_k", "belnenor_pin_f", "belnenor_cover", "belnenor_paint", "belnenor_lacquer"
                                    , "release_num"   // 출고증번호 그리드에 추가
                                    , "sitename" // 현장명그리드에 추가
                                    , "belnenor_paint_text", "siteaddr"// 주소 내용추가
                                    , "belnenor_baegob" // 배고시공 컬럼추가
                                    , "belnenor_condens"// 결로방지좌, 결로방지우
                                };//상세 컬럼 대입 세팅
            for (int i = 0; i < dtColumns.Length; i++)
            {
                _dtRowMakeDet[dtColumns[i]] = _dtRowSourceDet[dtColumns[i]];
            }
            // midx ties the row to the new work-order master, while ord_midx and ord_seq record
            // which sales order line it came from.
            _dtRowMakeDet["midx"] = _dtRowMakeMst["midx"];
            _dtRowMakeDet["seq"] = _makeSeq;
            _dtRowMakeDet["qty"] = _outQty;
            _dtRowMakeDet["makeqty"] = _outQty;
            _dtRowMakeDet["scode"] = _scode;// 기본창고코드 세팅
            _dtRowMakeDet["ord_midx"] = _dtRowSourceDet["midx"];
            _dtRowMakeDet["ord_seq"] = _dtRowSourceDet["seq"];
            _dtRowMakeDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMakeDet["data_updater"] = GVar.LoginUser.UserCode; 

            if (!_dbMakeDet.IsValidInput(SaveMode.ADDNEW, _dtRowMakeDet))
            {
                if (_dbMakeDet.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(_dbMakeDet.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);

                }

                return false;
            }

            if (!_dbMakeDet.InsertRow(_dtRowMakeDet, _dtRowMakeMst, true, false))
                return false;

            return true;
            
        }
        #endregion

        #region << 출고 팝업창 이벤트 및 함수 >>
        private void ButtonEditSettings_ReleaseNumButtonClick(object sender, RoutedEventArgs e)
        {
            // The work is queued on the dispatcher so that it runs after the grid's button click
            // has finished, rather than inside the click handler.
            this.Dispatcher.BeginInvoke(
                new Action(ReleaseNumButtonClick)
                    , new object[] { });
        }

        /// <summary>
        /// Fills an empty release_num cell on the focused detail line. Nothing happens when no
        /// order is loaded, when no data row is focused, when the line's KeyField2 is 0, or when
        /// the line already has a number.
        /// </summary>
        private void ReleaseNumButtonClick()
        {
            if (this.MasterIndex == -1)
                return;

            int iSelectHandle = this.tableView1.FocusedRowHandle;
            DataRowView drv = dataGrid1.GetRow(iSelectHandle) as DataRowView;

            if (drv == null)
                return;

            if ((int)drv[m_dbDet.KeyField2] == 0)
            {
                return;
            }

            if (drv.Row["release_num"] != DBNull.Value && drv.Row["release_num"].ToString() != "")
            {
                MessageBox.Show("이미 출고증이 생성되어 있습니다.", "확인");
                return;
            }

            string sReleaseNum = string.Empty;
            // The number is tomorrow's date as yyMMdd. AddDays rolls over month and year
            // boundaries, so a click on the last day of a year gives the next year's first day.
            DateTime baseDate = DateTime.Now;
            baseDate = baseDate.AddDays(1);
            sReleaseNum = baseDate.ToString("yyMMdd");

            // Both the open editor and the cell value are set so that the displayed text and the
            // stored value agree.
            dataGrid1.View.ActiveEditor.EditValue = sReleaseNum;
            dataGrid1.SetFocusedRowCellValue("release_num", sReleaseNum);
        }
        #endregion

        #region << 생산의뢰 생성 새로운 설정창 이벤트 핸들러 함수 >>
        /// <summary>
        /// Asks for a work-order date and records it on the sales order master. It creates no
        /// work-order rows itself; the saved dealdate is what later marks the order as processed.
        /// </summary>
        private void ExportToMakeOrdBelnenorAll_New()
        {
            #region << 생산의뢰 날짜지정 팝업창 생성 >>
            SaleOrdToMakeOrdBelnenorDialog dlg = new SaleOrdToMakeOrdBelnenorDialog(m_dtRowMst);
            dlg.Owner = this.Owner;
            if (dlg.ShowDialog() != true)
                return;

            DateTime dealDate = dlg.ResultDate;
            bool bJumpToMake = dlg.ResultJumpToMake;
            #endregion
            
            if (this.MasterIndex != -1)
            {
                // When ChangedAssign returns false, nothing is saved and the status label keeps
                // its previous state.
                if (!TableBase.ChangedAssign(m_dtRowMst, "dealdate", dealDate))
                    return;

                // If the save fails, RejectChanges restores the master row to its last accepted
                // values, so the screen does not show a dealdate that the database does not have.
                if (!UpdateMaster("dealdate"))
                {
                    m_dtRowMst.RejectChanges();
                    return;
                }

                lab_Belnenor_Status.Content = "[작업지시] 처리";
                lab_Belnenor_Status.Foreground = Brushes.Blue;
            }

            // The manager screen is opened with the sales order's MasterIndex, not a work-order
            // midx.
            if (bJumpToMake)
            {
                #region
                if (m_iBelnenorType == 1)
                {
                    MdiChildCommon miWin = new MakeOrdBelnenorManageUC(BelnenorMakeType.DOOR, this.MasterIndex);
                    MdiChildCommon ret = ((MainWindow)Application.Current.MainWindow).MdiChildShow(miWin);
                    if (ret != null && ret != miWin)
                    {
                        // 이전에 생성된 화면이 표시됨. 신규화면 생성은 취소 됨.
                        ((MakeOrdBelnenorManageUC)ret).RefreshDataTable(this.MasterIndex);
                    }
                }
                else if (m_iBelnenorType == 2)//문틀 작지
                {
                    MdiChildCommon miWin = new MakeOrdBelnenorManageUC(BelnenorMakeType.FRAME, this.MasterIndex);
                    MdiChildCommon ret = ((MainWindow)Application.Current.MainWindow).MdiChildShow(miWin);
                    if (ret != null && ret != miWin)
                    {
                        // 이전에 생성된 화면이 표시됨. 신규화면 생성은 취소 됨.
                        ((MakeOrdBelnenorManageUC)ret).RefreshDataTable(this.MasterIndex);
                    }
                }
                #endregion
            }
        }
        #endregion
         
        #region << 작업지시서 화면 연동을 위한 함수 >>
        /// <summary>
        /// 이미 작업지시서 화면이 열려 있는 경우 수정 후 해당 화면을 정상화 처리
        /// </summary>
        private void MakeDataRefresh()
        {
            // Only a manager panel that is already open, has the tag name matching the current
            // type, and shows this same order is refreshed. Panels showing other orders are left
            // untouched.
            if (this.MasterIndex != -1)
            {
                MdiChildCommon miWin = null;
                if (m_iBelnenorType == 1)
                {
                    miWin = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("MakeOrdBelnenorManageUC_DOOR", false);
                    if (miWin != null)
                    {
                        if (this.MasterIndex == ((MakeOrdBelnenorManageUC)miWin).MasterIndex)
                        {
                            ((MakeOrdBelnenorManageUC)miWin).RefreshDataTable(this.MasterIndex);
                        }
                    }
                    
                }
                else if (m_iBelnenorType == 2)
                {
                    miWin = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("MakeOrdBelnenorManageUC_FRAME", false);
                    if (miWin != null)
                    {
                        if (this.MasterIndex == ((MakeOrdBelnenorManageUC)miWin).MasterIndex)
                        {
                            ((MakeOrdBelnenorManageUC)miWin).RefreshDataTable(this.MasterIndex);
                        }
                    }
                }
            }
        }
        #endregion

        #region << 문번호 변경시 등록된 도면 불러오기 >>  
        /// <summary>
        /// Each of these three focus-loss handlers writes its text box into the matching master
        /// column through UpdateMasterCommonTextBox.
        /// </summary>
        private void txtBelnenor_DocNo_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtBelnenor_DocNo, "belnenor_docno");
        }

        private void txtBelnenor_CustNm_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtBelnenor_CustNm, "belnenor_custnm");
        }

        private void txtBelnenor_Addr_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtBelnenor_Addr, "belnenor_addr");
        }


        /// <summary>
        /// Lets the user pick an existing work-order document number. This needs a saved order
        /// (MasterIndex above 0), and the search is limited to the login user's office.
        /// </summary>
        private void btnDocNo_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex <= 0)//주문번호 값은 생성되어있는 상태이면 문서검색 팝업창 사용가능함.
                return;

            // The integer belnenor type is cast directly to BelnenorMakeType to choose which kind
            // of work order the finder searches.
            MakeOrdBelnenorFindWindow findWin = new MakeOrdBelnenorFindWindow((BelnenorMakeType)m_iBelnenorType);
            findWin.Owner = this.Owner;
            findWin.m_ocode = GVar.LoginUser.OfficeCode;
            if (findWin.ShowDialog() != true || findWin.ResultMasterIdx <= 0)
                return;

            if (GMod.ConvertToInt(findWin.ResultMasterIdx) > 0)
            {
                string sql = string.Empty;

                // The selected index is checked against makeord_belnenor_m; the box is only filled
                // when the row exists.
                sql = "SELECT midx FROM makeord_belnenor_m WHERE midx="+findWin.ResultMasterIdx.ToString();

                DataRow drResult = GVar.Db.GetDataRow(sql);

                // When the lookup finds no row, the text box keeps its previous value.
                if (drResult != null)
                {
                    txtBelnenor_DocNo.Text = drResult["midx"].ToString();
                }
            }
        }
        #endregion

        #region << 도어타입 콤보박스 변경 >> 
        /// <summary>
        /// RemovedItems is empty on the first selection, so that selection is ignored. Later
        /// changes are saved only for door type with the add-on enabled, for a saved order, and
        /// while m_isRefreshMaster is false.
        /// </summary>
        private void cmbDoorType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            if (GVar.ConfigDB.AddonBelnenor && m_iBelnenorType == 1)
            {

                if (MasterIndex != -1 && m_isRefreshMaster == false)
                {
                    if (!TableBase.ChangedAssign(m_dtRowMst, "belnenor_doortype", cmbDoorType.SelectedIndex))
                        return;
                    UpdateMaster("belnenor_doortype");
                }
            }
        }
        #endregion

        #region << 수주내역에 작업지시서 출고팝업창 버튼 처리 >> 
        private void dataGrid1_Loaded(object sender, RoutedEventArgs e)
        {
            // The spec button is attached only when the add-on is enabled and a belnenor type is
            // set.
            if (GVar.ConfigDB.AddonBelnenor && m_iBelnenorType != 0)
            {
                SetReleaseNumButton(col_pnorm);
            }
        }
        #endregion

        #region << 수주내역에 작업지시서 팝업창 버튼 처리 >> 

        /// <summary>
        /// Replaces col_pnorm's editor with a single custom button wired to PnormButtonClick. Other
        /// columns are left unchanged. The caption reads 문짝 for type 1 and 문틀 for every other type.
        /// </summary>
        private void SetReleaseNumButton(GridColumn column)
        {
            if (column.Name == "col_pnorm")
            {
                string sButtonText = string.Empty;
                if (m_iBelnenorType == 1)
                {
                    sButtonText = "문짝";
                }
                else
                {
                    sButtonText = "문틀";
                }
                ButtonEditSettings edButton = new ButtonEditSettings();
                // AllowDefaultButton false removes the editor's built-in button, so only the
                // custom one is shown.
                edButton.AllowDefaultButton = false;
                ButtonInfo button = new ButtonInfo()
                {
                    Content = sButtonText
                };
                button.Click += ButtonEditSettings_PnormButtonClick;
                edButton.Buttons.Add(button);
                column.EditSettings = edButton;
            }
        }

        #region << 규격 세팅창 이벤트 핸들러 함수 >>
        private void ButtonEditSettings_PnormButtonClick(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(
                new Action(PnormButtonClick)
                    , new object[] { });
        }
        #endregion

        /// <summary>
        /// Opens the spec dialog for the focused saved detail line and, when the dialog is
        /// confirmed, copies its edits back into the grid row.
        /// </summary>
        private void PnormButtonClick()
        {
            if (this.MasterIndex == -1)
                return;

            int iSelectHandle = this.tableView1.FocusedRowHandle;
            DataRowView drv = dataGrid1.GetRow(iSelectHandle) as DataRowView;

            if (drv == null)
                return;

            if ((int)drv[m_dbDet.KeyField2] == 0)
            {
                return;
            }

            try
            {
                // The dialog edits a row in a copy of the table, so cancelling leaves the real row
                // untouched. Copy keeps row order, which lets the same index locate the matching
                // row.
                DataTable detCopy = m_dtTableDet.Copy();
                int iRowIndex = m_dtTableDet.Rows.IndexOf(drv.Row);
                DataRow detRow = detCopy.Rows[iRowIndex];
                // AcceptChanges marks the copied row as unchanged before the dialog edits it.
                detRow.AcceptChanges();

                if (new BelnenorOrderUpdateWindow(m_iBelnenorType, detRow, m_dtRowMst) { Owner = this.Owner }.ShowDialog() != true)
                    return;
                

                // ReadOnly columns are skipped because assigning to them throws. Every other
                // column overwrites the grid row with the dialog's result.
                foreach (DataColumn column in m_dtTableDet.Columns)
                {
                    if (!column.ReadOnly)
                    {
                        drv.Row[column.ColumnName] = detRow[column.ColumnName];
                    }
                }
                // The active editor is set to the new pnorm so the cell shows the updated spec
                // right away.
                dataGrid1.View.ActiveEditor.EditValue = drv.Row["pnorm"].ToString();
            }
            catch { }//중복오류 방지를 위한 처리
        }
        #endregion

        #region << 수령자 업체 명 팝업창 + 우편번호 팝업창 이벤트 핸들러 함수 >>
        /// <summary>
        /// Looks up a customer for the consignee name using the typed text as the search seed. It
        /// allows adding a new customer and a single selection, limited to sales customers of the
        /// login office. Lines without a positive midx are refused.
        /// </summary>
        private void GridColumn_consignee_name_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            DataRow drMaster = ((DataRowView)e.Row).Row;

            if (GMod.ConvertToInt(drMaster["midx"]) <= 0)
            {
                MsgBox.ShowInformation("아직 입력된 내용이 없습니다.", Properties.Resources.Str01055);
                return;
            }

            CustomersFindWindow.Params findParams = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            findParams.IsAllowAddNew = true;
            findParams.IsAllowMultiSelect = false;
            findParams.BizMode = BizMode.SALE;
            findParams.Ocode = GVar.LoginUser.OfficeCode;

            DataRow drFind = TableBase.ShowFindWindow(new CustomersTable.DataFind(), findParams, Window.GetWindow(this));

            if (drFind != null)
            {
                // Only the found customer's comp_name is copied. No other customer field is
                // transferred.
                drMaster["consignee_name"] = drFind["comp_name"];

            }
            else
            {
                // On cancel the editor is closed, and if Enter was pressed the focus stays on this
                // cell instead of moving on.
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }

        private void GridColumn_consignee_zipcode_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            DataRow drMaster = ((DataRowView)e.Row).Row;

            if (GMod.ConvertToInt(drMaster["midx"]) <= 0)
            {
                MsgBox.ShowInformation("아직 입력된 내용이 없습니다.", Properties.Resources.Str01055);
                return;
            }

            String sNewZipCd = string.Empty;
            string strNewAddr_1 = string.Empty;
            string strNewAddr_2 = string.Empty;

            // On success the zip code goes into the open editor and the two address parts into
            // consignee_addr_m and consignee_addr_d. On cancel the editor is closed the same way
            // as for the name lookup.
            if (ZipCodeFinder.ShowDialog(out sNewZipCd, out strNewAddr_1, out strNewAddr_2))
            {
                dataGrid1.View.ActiveEditor.EditValue = sNewZipCd;
                drMaster["consignee_addr_m"] = strNewAddr_1;
                drMaster["consignee_addr_d"] = strNewAddr_2;
            }
            else
            {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
            }


        }

        #endregion

        #region << 배송방법/예약시간 콤보박스 이벤트 처리 >>
        /// <summary>
        /// With the add-on enabled, index 0 cannot be kept once another value has been chosen. For
        /// example, with 2 remembered, picking 0 resets the combo to 2, which raises this handler
        /// again with index 2. Other indexes are saved to cp_del_status and remembered.
        /// </summary>
        private void cmbCp_del_status_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                if (cmbCp_del_status.SelectedIndex == 0)//기타400kg이하선택 고정.
                {
                    if (m_iDelstatustype != 0)
                    {
                        cmbCp_del_status.SelectedIndex = m_iDelstatustype;
                    }
                }
                else
                {
                    if (MasterIndex != -1 && m_isRefreshMaster == false)
                    {
                        if (!TableBase.ChangedAssign(m_dtRowMst, "cp_del_status", cmbCp_del_status.SelectedIndex))
                            return;
                        UpdateMaster("cp_del_status");
                    }
                    m_iDelstatustype = cmbCp_del_status.SelectedIndex;
                }
            }
        }
        
        /// <summary>
        /// A cleared selection (index below 0) is reset to the remembered index when that index is
        /// not 0. A real selection is turned into a time through the table below, saved to
        /// cp_combobigo and remembered.
        /// </summary>
        private void cmbCp_combobigo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                if (cmbCp_combobigo.SelectedIndex < 0)
                {
                    if(m_iCombobigotype != 0)
                    {
                        cmbCp_combobigo.SelectedIndex = m_iCombobigotype;
                    }
                }
                else
                {
                    if (cmbCp_combobigo.SelectedIndex >= 0)
                    {
                        // The combo index picks a time by position. Index 1 gives 14:00 and index
                        // 6 gives 16:30.
                        string[] dealTimes = { "09:00", "14:00", "15:00", "16:00", "17:00", "19:00", "16:30", "17:30" };//예약시간 콤보박스의 값을 예약시간 텍스트박스에 출력.

                        txtDealtime.EditValue = dealTimes[cmbCp_combobigo.SelectedIndex];
                    }
                    else
                    {
                        txtDealtime.Text = "00:00";
                    }

                    if (MasterIndex != -1 && m_isRefreshMaster == false)
                    {
                        if (!TableBase.ChangedAssign(m_dtRowMst, "cp_combobigo", cmbCp_combobigo.SelectedIndex))
                            return;
                        UpdateMaster("cp_combobigo");
                    }
                    m_iCombobigotype = cmbCp_combobigo.SelectedIndex;
                }
            }
        }
        #endregion

        #region << 이메일 발송일 컬럼 처리 >>
        /// <summary>
        /// 주문서 (BizMode.SALE) 에서만 사용하고, 나머지는 무조건 통과 시킴.
        /// 마스터 정보의 이메일 발송일을 상세에 셋팅함.
        /// </summary>
        /// <param name="_mstRow">마스터 행</param>
        /// <param name="_dtDetTable">수정될 상세 테이블</param>
        private void AddEmailSendDateValue(DataRow _mstRow, DataTable _dtDetTable)
        {
            if (m_bizMode != BizMode.SALE)
                return;

            if (_mstRow == null)
                return;

            if (!_dtDetTable.Columns.Contains("email_send_date"))
                return;

            // Every detail row, including unsaved ones, receives the master's email_send_date
            // value, even when that value is null.
            for (int i = 0; i < _dtDetTable.Rows.Count; i++)
            {
                _dtDetTable.Rows[i]["email_send_date"] = _mstRow["email_send_date"];
            }
        }

        #endregion

        #region << 웹링크 작업지시서 [문서출력] 버튼 처리 >>
        private void btnWeblinkRegPrint_Click(object sender, RoutedEventArgs e)
        {
            // Web-link printing only runs in sales mode and is refused for other business modes.
            if (m_bizMode != BizMode.SALE)
                return;

            #region << 출력권한 체크 >>
            // Printing requires the "(GV)PrintYn" view-or-use permission and at least one
            // installed printer. The dialog then supplies the print setting string and flag that
            // are passed to WebLinkRegPrint_Main.
            if (!GVar.Auth.GetValue("(GV)PrintYn"
                                        , AuthorityType.VIEW_OR_USE
                                        , false
                                        , true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }
            #endregion
            #region << 출력 가능한 프린터 체크 >>
            if (!GMod.DrivePrintYn())
            {
                MessageBox.Show("설치된 프린터가 없습니다.", "확인");
                return;
            }
            #endregion

            WebLinkRegPrintDialog dlg = new WebLinkRegPrintDialog();
            dlg.Owner = this.Owner;
            if (dlg.ShowDialog() != true)
                return;

            string sPrint = dlg.m_sSetPrint;
            bool _bRigthPrintYn = dlg.m_bRigthPrintYn;

            WebLinkRegPrint_Main(sPrint, _bRigthPrintYn);
        }

        #endregion
    }
}
