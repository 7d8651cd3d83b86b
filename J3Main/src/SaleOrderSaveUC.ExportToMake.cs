/*
 * Turns the selected lines of a saved sales order into production-plan or production-order
 * records, and keeps the grid's keep-stock and box-price columns in step. Both export paths have
 * the same shape. They clear the last and empty rows from the selection, reject lines with no
 * remaining quantity and ask a dialog for dates and options. They then insert one master row,
 * whose generated midx ties together every detail row inserted after it, and can open the matching
 * management window. The production-order path also stamps a bundle number built from the work
 * date and adds BOM component rows for each inserted line. Keep-stock values are written with
 * AcceptChanges, so they do not leave rows marked as modified.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Data;
using System.Windows.Automation;

using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.UserControls;
using J3Main.DbObject;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Grid;
using DevExpress.Utils;
using MjWpfForms.ZipCode;
using System.Web;

namespace J3Main
{
    /// <summary>
    /// <seealso cref="MdiChildCommon" />
    /// <para>Purpose		: 수주입력 usercontrol </para>
    /// </summary>
    public partial class SaleOrderSaveUC : MdiChildCommon
    {
        /// <summary>
        /// 생산요청서로 내보내기
        /// </summary>
        private void ExportToMakePlanAll()
        {
            //타사주문번호
            string soldNo = string.Empty;

            //commit 위치
            int lastrow = this.dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
            // The grid's last list row is dropped from the selection before anything else, and
            // UnSelectEmptyRows then drops rows without content, so only filled order lines reach
            // the checks below.
            this.dataGrid1.UnselectItem(lastrow);
            this.m_dbDet.UnSelectEmptyRows(m_dtTableDet, this.dataGrid1);

            // With nothing left selected the method stops before the dialog opens, so no master
            // row is created for an empty export.
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06712);
                return;
            }

            // Every selected line must still have remaining quantity. The first one at zero or
            // below gets grid focus and the whole export is abandoned, so a mixed selection writes
            // nothing. The value is unboxed straight to Double, so remainder_qty must hold a
            // double rather than DBNull.
            foreach (DataRowView dv in this.dataGrid1.SelectedItems)
            {
                if ((Double)dv["remainder_qty"] <= 0)
                {
                    int _index = m_dtTableDet.Rows.IndexOf(dv.Row);
                    this.tableView1.FocusedRowHandle = this.dataGrid1.GetRowHandleByListIndex(_index);
                    MsgBox.ShowInformation(Properties.Resources.Str06778);
                    return;
                }
            }

          

            // The DataRows are captured before the modal dialog, so the loop below works on
            // exactly the lines validated above.
            DataRow[] drow = this.dataGrid1.SelectedItems.Cast<DataRowView>().Select(dr => dr.Row).ToArray();
            // "생산요청서 발행 관련 입력" 창 호출
            SaleOrdToMakeRequestDialog dlg = new SaleOrdToMakeRequestDialog(this.m_dtRowMst);
            // Owning the dialog by this control's owner keeps it above the same window.
            dlg.Owner = this.Owner;

            // #. 창이 열려있는 상태에서 OK를 누름 
            if (dlg.ShowDialog() == true)
            {
                // 폼에서 입력받은 정보
                DateTime _makeDate = dlg.ResultDate;
                bool _jumpToMake = dlg.ResultJumpToMake;

                // 트랜잭션에 사용될 Master, Save Master Table, New DataRow
                TableBase _dbMst;
                DataTable _tblRowMst;
                DataRow _newDataRowMst;
                int _makeMidx = GVar.NONE_TRANSACTION_INDEX;

                int _newSeqMst = 1;            // 입력되는 레코드의 시작 Seq값

                bool _noTransaction = true;    // true: [Master midx를 따로 조회하지 않음]. false : [Master midx를 조회함]

                // A fresh empty DataTable with the master schema supplies the new row.
                // ExportToMakePlanMaster fills and inserts it, and the same row object is later
                // passed to every detail insert as its master.
                _dbMst = new MakePlanMstTable(GVar.Db);
                _tblRowMst = null;
                _tblRowMst = GVar.Db.GetEmptyDataTable(_dbMst.TableName);
                _newDataRowMst = _dbMst.GetNewRow(_tblRowMst);

                // The master must be inserted first because each detail row copies its midx.
                // NONE_TRANSACTION_INDEX coming back means validation or insert failed, and any
                // message has already been shown.
                _makeMidx = this.ExportToMakePlanMaster(_dbMst, _newDataRowMst, _makeDate);

                if (_makeMidx == GVar.NONE_TRANSACTION_INDEX) return;

                

                // 트랜잭션에 사용될 Detail, Save Detail Table, New DataRow
                TableBase _dbDet;
                DataTable _tblRowDet;
                DataRow _newDataRowDet;
                
                int _newSeqDet = GVar.NONE_TRANSACTION_INDEX;            // 입력되는 레코드의 Seq값

                _dbDet = new MakeRequestDetTable(GVar.Db);
                _tblRowDet = GVar.Db.GetEmptyDataTable(_dbDet.TableName);

                if (_noTransaction == false)
                {
                    // 선택된 생산요청서의 마지막 항번
                    soldNo = string.Format("midx = {0}", _makeMidx);
                    _newSeqMst = GVar.Db.GetNextSeq(_dbDet.TableName, "seq", soldNo, -1);
                }

                // #. 진행상황 창 오픈.
                ProgressDialog progressDlg = new ProgressDialog();
                progressDlg.Show(this.Owner, Properties.Resources.Str08152, drow.Length);

                for (int i = 0; i < drow.Length; i++)
                {

					// The whole remaining quantity of each sales line is requested; no partial
					// amount is asked for.
					double _outqty = (Double)drow[i]["remainder_qty"];					

                    // Sequence numbers follow the selection order starting at _newSeqMst: with it
                    // at 1, three selected lines become seq 1, 2 and 3.
                    _newSeqDet = i + _newSeqMst;

                    _newDataRowDet = _dbDet.GetNewRow(_tblRowDet);

                    // The first detail that fails validation or insert ends the loop and the
                    // method. Rows inserted before it, the master included, stay as they are, and
                    // the jump option is not applied.
                    if (!this.ExportToMakePlanDetail(_newSeqDet, drow[i], _newDataRowDet, _newDataRowMst, _dbDet, _outqty))
                    {
                        progressDlg.Close();
                        return;
                    }
                    progressDlg.Increase();
                }

                progressDlg.Close();

                // The success note is reached only after every selected line was inserted.
                FloatMsg.Show(Properties.Resources.Str04060, this, false, 1000);
               
                // 생산요청서관리로 바로 가기
                if (_jumpToMake == true)
                {
                    MdiChildCommon _activeDetailChild = new MakePlanManageUC(_makeMidx);

                    // MdiChildShow may hand back an already open window instead of the new one. In
                    // that case the existing window is told to reload the new midx, while a null
                    // result does nothing.
                    MdiChildCommon _exactChildOfActual = (Application.Current.MainWindow as MainWindow).MdiChildShow(_activeDetailChild);

                    if (!Object.ReferenceEquals(null, _exactChildOfActual) && !Object.ReferenceEquals(_exactChildOfActual, _activeDetailChild))
                    {
                        ((MakePlanManageUC)_exactChildOfActual).RefreshDataTable(_makeMidx);
                    }
                }
            }
        }

        /// <summary>
        /// 생산요청서로 내보내기(Master)
        /// </summary>
        /// <returns></returns>
        private int ExportToMakePlanMaster(TableBase _dbMst, DataRow _dtRowMst, DateTime _makeDate)
        {
            // Links the plan to this sales order through ord_code and records the login user as
            // both creator and updater. The customer comes from the customer picker and the office
            // from the loaded sales master row.
            _dtRowMst["ord_code"] = MasterIndex;     // 주문번호
            _dtRowMst["makedate"] = _makeDate;
            _dtRowMst["charge_code"] = GVar.LoginUser.UserCode;
            _dtRowMst["input_mode"] = 1;        // 생산계획 (MakePlanManageUC와 같이)
            _dtRowMst["makemode"] = (int)BomMode.JEONG;
            _dtRowMst["ccode"] = this.fbCustomer.GetCodeToInt();
            _dtRowMst["ocode"] = this.m_dtRowMst["ocode"];
            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // Validation runs before the insert. The table's own message is preferred, and a
            // generic resource string is shown when it is empty.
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

                return GVar.NONE_TRANSACTION_INDEX;
            }

            // This method shows nothing when InsertRow fails, so the caller just receives
            // NONE_TRANSACTION_INDEX.
            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return GVar.NONE_TRANSACTION_INDEX;
            }

            // midx is read back from the same row after the insert, so the caller gets the key the
            // insert stored there; the int cast requires it to be set.
            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// 생산요청서로 내보내기 (Detail)
        /// </summary>
        /// <param name="_makeSeq"></param>
        /// <param name="_dtRowSourceDet"></param>
        /// <param name="_dtRowMakeDet"></param>
        /// <param name="_dtRowMakeMst"></param>
        /// <param name="_dbMakeDet"></param>
        /// <param name="_outQty"></param>
        /// <returns></returns>
        private bool ExportToMakePlanDetail(int _makeSeq, DataRow _dtRowSourceDet, DataRow _dtRowMakeDet, DataRow _dtRowMakeMst, TableBase _dbMakeDet, 
                                            Double _outQty)
        {                
            // Product code, name, spec and remarks are copied unchanged from the sales line, while
            // the quantity comes from the caller.
            string[] _assignCol = { "pcode", "pname", "pnorm", "remarks" };

            for (int i = 0; i < _assignCol.Length; i++)
            {
                _dtRowMakeDet[_assignCol[i]] = _dtRowSourceDet[_assignCol[i]];
            }

            // midx comes from the master row inserted earlier, which is what ties each detail to
            // its plan.
            _dtRowMakeDet["midx"] = _dtRowMakeMst["midx"];
            _dtRowMakeDet["seq"] = _makeSeq;
            _dtRowMakeDet["qty"] = _outQty;
            _dtRowMakeDet["input_type"] = DataInputPath.ORDER_EXPORT;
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

            // The master row is passed along with the detail; a false return stops the caller's
            // loop.
            if (!_dbMakeDet.InsertRow(_dtRowMakeDet, _dtRowMakeMst, true, false))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 생산지시서로 내보내기 (전체)
        /// </summary>
        private void btnExportToMakeOrdAll_Click(object sender, RoutedEventArgs e)
        {
            // The permission check is made against the production-order screen rather than this
            // one.
            if (!GVar.Auth.CheckAuth("MakeOrdManageUC", AuthorityType.VIEW_OR_USE, false, true, true))
            {
                return;
            }

            // Only sales-mode orders can be exported; other modes get an information message.
            if (this.m_bizMode != BizMode.SALE)
            {
                MsgBox.ShowInformation(Properties.Resources.Str08149);
                return;
            }

            // An unsaved order, or a grid with one row or fewer, counts as having nothing to
            // export.
            if (this.MasterIndex == GVar.NONE_TRANSACTION_INDEX || m_dtTableDet.Rows.Count <= 1)
            {
                MsgBox.ShowInformation(Properties.Resources.Str08150);
                return;
            }

            if (this.MasterIndex != GVar.NONE_TRANSACTION_INDEX) 
            {
                string MakeMidx = string.Empty;

                // Looks up a production order already made from this sales order. ExecuteScalar
                // returns its midx as text, and an empty string means none was found.
                MakeMidx = GVar.Db.ExecuteScalar("SELECT a.midx FROM makeord_m AS a WHERE a.ord_code = " + this.MasterIndex.ToString());
                // When one exists the user may open it, but the method returns either way, so this
                // button never creates a second production order once this lookup finds one.
                if (MakeMidx != string.Empty)
                {
                    if (MessageBox.Show(Properties.Resources.Str08151, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        // int.Parse needs the scalar to be plain digits.
                        MdiChildCommon _activeChild = new MakeOrdManageUC(BomMode.JEONG, J3Main.MakeType.NORMAL, int.Parse(MakeMidx));
                        MdiChildCommon _exactChild = (Application.Current.MainWindow as MainWindow).MdiChildShow(_activeChild);
                        if (!Object.ReferenceEquals(null, _exactChild) && !Object.ReferenceEquals(_exactChild, _activeChild))
                        {
                            ((MakeOrdManageUC)_exactChild).RefreshDataTable(int.Parse(MakeMidx));
                        }
                    }
                    return;
                }
            }
            this.ExportToMakeOrdAll();
        }

        /// <summary>
        /// 생산지시서로 내보내기 (전체)
        /// </summary>
        private void ExportToMakeOrdAll()
        {
            string soldNo = string.Empty;
            //commit 위치
            int lastrow = this.dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
            // Same selection cleanup as the plan export: the last list row and empty rows leave
            // the selection before the checks.
            this.dataGrid1.UnselectItem(lastrow);
            this.m_dbDet.UnSelectEmptyRows(m_dtTableDet, this.dataGrid1);

            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06712);
                return;
            }

            foreach (DataRowView dv in this.dataGrid1.SelectedItems)
            {
                // Any selected line with no remaining quantity focuses that line and aborts the
                // export before the dialog opens.
                if ((Double)dv["remainder_qty"] <= 0)
                {
                    int _index = m_dtTableDet.Rows.IndexOf(dv.Row);
                    this.tableView1.FocusedRowHandle = this.dataGrid1.GetRowHandleByListIndex(_index);
                    MsgBox.ShowInformation(Properties.Resources.Str06778);
                    return;
                }
            }


            // Rows are captured before the dialog so the loop uses exactly the validated
            // selection.
            DataRow[] drow = this.dataGrid1.SelectedItems.Cast<DataRowView>().Select(dr => dr.Row).ToArray();
            // "생산지시서 발행 관련 입력" 창 호출
            SaleOrdToMakeOrdDialog dlg = new SaleOrdToMakeOrdDialog(BomMode.JEONG, this.m_dtRowMst);
            dlg.Owner = this.Owner;

            // #. 창이 열려있는 상태에서 OK를 누름 
            if (dlg.ShowDialog() == true)
            {
                // 폼에서 입력받은 정보
                DateTime _dealDate = dlg.ResultDate;
                bool _jumpToMake = dlg.ResultJumpToMake;

                // 트랜잭션에 사용될 Master, Save Master Table, New DataRow
                TableBase _dbMst;
                DataTable _tblRowMst;
                DataRow _newDataRowMst;
                int _makeMidx = GVar.NONE_TRANSACTION_INDEX;

                int _newSeqMst = 1;            // 입력되는 레코드의 시작 Seq값

                int _scode, _mftcode, _bomseq, _linecode, _maketype;
                string _bundlenum;
                // The dialog's storehouse, make type, manufacture type, BOM type and BOM sequence
                // are read once and applied to every detail row of this export.
                _scode = dlg.ResultStorehouseCode;
                _maketype = dlg.ResultMakeType;
                _bomseq = dlg.ResultOrderType;
                _mftcode = dlg.ResultMftTypeCode;
                _linecode = dlg.ResultBomType;
                _bomseq = dlg.ResultBomType_Seq;

                bool _noTransaction = true;    // true: [Master midx를 따로 조회하지 않음]. false : [Master midx를 조회함]

                _dbMst = new MakeOrdMstTable(GVar.Db, BomMode.JEONG);
                _tblRowMst = null;
                _tblRowMst = GVar.Db.GetEmptyDataTable(_dbMst.TableName);
                _newDataRowMst = _dbMst.GetNewRow(_tblRowMst);

                _makeMidx = this.ExportToMakeOrdMaster(_dbMst, _newDataRowMst, _dealDate);

                // A failed master insert ends here. Otherwise one bundle number is built from the
                // new master's work date and shared by every detail row of this export.
                if (_makeMidx == GVar.NONE_TRANSACTION_INDEX) return;

                //번들번호 생성
                _bundlenum = BundLenRenewal(_makeMidx.ToString());

                // 트랜잭션에 사용될 Detail, Save Detail Table, New DataRow
                TableBase _dbDet;
                DataTable _tblRowDet;
                DataRow _newDataRowDet;

                int _newSeqDet = GVar.NONE_TRANSACTION_INDEX;            // 입력되는 레코드의 Seq값

                _dbDet = new MakeOrdDetTable(GVar.Db, BomMode.JEONG);
                _tblRowDet = GVar.Db.GetEmptyDataTable(_dbDet.TableName);

                if (_noTransaction == false)
                {
                    // 선택된 생산지시서의 마지막 항번
                    soldNo = string.Format("midx = {0}", _makeMidx);
                    _newSeqMst = GVar.Db.GetNextSeq(_dbDet.TableName, "seq", soldNo, -1);
                }

                // #. 진행상황 창 오픈.
                ProgressDialog progressDlg = new ProgressDialog();
                progressDlg.Show(this.Owner, Properties.Resources.Str08152, drow.Length);

                for (int i = 0; i < drow.Length; i++)
                {
                    
                    // Each line's whole remaining quantity becomes the ordered quantity.
                    double _outqty = (Double)drow[i]["remainder_qty"];

                    // seq starts at _newSeqMst, so with 1 the third selected line becomes seq 3.
                    // AddBomData later finds the inserted line by this seq.
                    _newSeqDet = i + _newSeqMst;

                    _newDataRowDet = _dbDet.GetNewRow(_tblRowDet);

                    // Arguments map by position: line_code receives 0, bomtype receives the
                    // dialog's BOM type held in _linecode, and _ord_ccode receives 0. A failed
                    // detail gets no BOM rows, but the loop goes on with the next line.
                    if (this.ExportToMakeOrdDetail(_newSeqDet, drow[i], _newDataRowDet, _newDataRowMst, _dbDet, _outqty, _scode, _mftcode, 0, _linecode, _bomseq, _bundlenum, _maketype, 0))
                    {
                        //  원자재(_dtTabletRaw）추가
                        AddBomData( _linecode, _bomseq, drow[i]["pcode"].ToString(), _newSeqDet, i);
                    }
                    progressDlg.Increase();
                }

                progressDlg.Close();

                FloatMsg.Show(Properties.Resources.Str04060, this, false, 1000);
                // 생산지시서관리로 바로 가기
                if (_jumpToMake == true)
                {
                    // The management window opens with the make type chosen in the dialog, while
                    // the master row was saved with MakeType.NORMAL.
                    MdiChildCommon _activeDetailChild = new MakeOrdManageUC(BomMode.JEONG, (J3Main.MakeType)_maketype, _makeMidx);

                    // As in the plan export, a reused window reloads the new midx and a null
                    // result does nothing.
                    MdiChildCommon _exactChildOfActual = (Application.Current.MainWindow as MainWindow).MdiChildShow(_activeDetailChild);

                    if (!Object.ReferenceEquals(null, _exactChildOfActual) && !Object.ReferenceEquals(_exactChildOfActual, _activeDetailChild))
                    {
                        ((MakeOrdManageUC)_exactChildOfActual).RefreshDataTable(_makeMidx);
                    }
                }

                
            }
        }

        /// <summary>
        /// 생산지시서로 내보내기(Master)
        /// </summary>
        /// <returns></returns>
        private int ExportToMakeOrdMaster(TableBase _dbMst, DataRow _dtRowMst, DateTime _dealDate)
        {

            // The same date fills both dealdate and dlvdate, and remarks is set to an empty
            // string. The make mode and make type on the master are fixed values, not taken from
            // the dialog.
            _dtRowMst["ord_code"] = MasterIndex;     // 주문번호
            _dtRowMst["dealdate"] = _dealDate;
            _dtRowMst["dlvdate"] = _dealDate;
            _dtRowMst["ccode"] = this.fbCustomer.GetCodeToInt();
            _dtRowMst["ocode"] = this.m_dtRowMst["ocode"];
            _dtRowMst["remarks"] = "";
            _dtRowMst["makemode"] = (int)BomMode.JEONG;
            _dtRowMst["maketype"] = (int)MakeType.NORMAL;
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // Message handling matches the plan master: the table's own validation message first,
            // else a generic one.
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

                return GVar.NONE_TRANSACTION_INDEX;
            }

            // An insert failure returns NONE_TRANSACTION_INDEX without a message of its own.
            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return GVar.NONE_TRANSACTION_INDEX;
            }

            // The caller uses this midx both for the detail rows and for BundLenRenewal, which
            // reads the saved dealdate back by it.
            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// 생산지시서로 내보내기 (Detail)
        /// </summary>
        /// <param name="_makeSeq"></param>
        /// <param name="_dtRowSourceDet"></param>
        /// <param name="_dtRowMakeDet"></param>
        /// <param name="_dtRowMakeMst"></param>
        /// <param name="_dbMakeDet"></param>
        /// <param name="_outQty"></param>
        /// <returns></returns>
        private bool ExportToMakeOrdDetail(int _makeSeq, DataRow _dtRowSourceDet, DataRow _dtRowMakeDet, DataRow _dtRowMakeMst, TableBase _dbMakeDet, Double _outQty,
                            int _scode, int _mftcode, int _linecode, int _bomtype, int _bomseq, string _bundlenum, int _maketype, int _ord_ccode)
        {
            // Only product code and remarks come from the sales line; every other value is
            // supplied by the caller or fixed.
            string[] _assignCol = { "pcode", "remarks" };

            for (int i = 0; i < _assignCol.Length; i++)
            {
                _dtRowMakeDet[_assignCol[i]] = _dtRowSourceDet[_assignCol[i]];
            }

            _dtRowMakeDet["midx"] = _dtRowMakeMst["midx"];
            _dtRowMakeDet["seq"] = _makeSeq;
            _dtRowMakeDet["qty"] = _outQty;
            // makeqty starts at 0 for a new order line.
            _dtRowMakeDet["makeqty"] = 0;
            _dtRowMakeDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMakeDet["data_updater"] = GVar.LoginUser.UserCode;
            _dtRowMakeDet["scode"] = _scode;
            _dtRowMakeDet["mft_code"] = _mftcode;
            _dtRowMakeDet["line_code"] = _linecode;
            _dtRowMakeDet["bomtype"] = _bomtype;
            _dtRowMakeDet["bomtype_seq"] = _bomseq;
            _dtRowMakeDet["bundlenum"] = _bundlenum;
            _dtRowMakeDet["maketype"] = _maketype;
            // ord_ccode is stored as DBNull.
            _dtRowMakeDet["ord_ccode"] = DBNull.Value;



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

            // Inserted against the production master row; a false return makes the caller skip BOM
            // rows for this line.
            if (!_dbMakeDet.InsertRow(_dtRowMakeDet, _dtRowMakeMst, true, false))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// 생산지시서 원자재 등록
        /// </summary>
        /// <returns></returns>
        private void AddBomData(int _bomtype, int _bomtype_seq, string _pcode, int _seq, int _detcnt)
        {
            // Loads the production-order line just inserted for this sales order and seq into the
            // shared m_dtTableRaw. It then inserts one raw-material row for each BOM component of
            // the line's product.
            string strSql = string.Empty;
            double Amt = 0;

            // Raw 데이터 임시데이터
            strSql = " SELECT m.midx, d.seq, w.wseq, d.pcode, m.ocode, d.scode, d.qty, CAST(0 as decimal) as unitqty, '' AS remarks, d.data_creator, d.data_updater, w.data_created, w.data_updated ";
            strSql += " FROM makeord_m AS m ";
            strSql += " INNER JOIN makeord_d AS d ON m.midx=d.midx ";
            strSql += " LEFT JOIN makeord_w AS w ON m.midx = w.midx ";
            strSql += " INNER JOIN product_m AS p ON d.pcode = p.code ";
            strSql += " INNER JOIN storehouses AS s ON d.scode = s.code ";
            strSql += " INNER JOIN offices AS o ON m.ocode = o.code ";
            strSql += " WHERE m.ord_code=" + MasterIndex.ToString();
            strSql += " AND d.seq=" + _seq.ToString();
            // Rows are matched by the sales order's ord_code and the line seq, with makeord_w
            // joined on midx alone; only the first row of the result is used below.
            m_dtTableRaw = GVar.Db.GetDataTable(strSql);

            // #1. BOM 가져오기.
            strSql = "SELECT";
            strSql += " a.pscode AS pcode, a.qty,";
            strSql += " p.code1 AS pcode1,";
            strSql += " p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty, p.unit, p.name AS pname, p.norm AS pnorm, '' as remarks";
            strSql += " , a.scode";
            strSql += " FROM bomlist AS a";
            strSql += " INNER JOIN product_m AS p ON a.pscode = p.code";
            strSql += " WHERE";
            // BOM rows are picked by BOM type, BOM sequence and parent product code, and come back
            // ordered by component code.
            strSql += " a.bomtype = " + _bomtype.ToString();
            strSql += " AND a.seq = " + _bomtype_seq.ToString();
            strSql += " AND a.pcode = " + GMod.ConvertToInt(_pcode).ToString();
            strSql += " ORDER BY a.pscode ASC";

            DataTable dtBom = null;

            dtBom = GVar.Db.GetDataTable(strSql);

            // A failed query or an empty BOM means the line gets no raw-material rows and nothing
            // else happens.
            if (dtBom == null) return;
            if (dtBom.Rows.Count == 0) return;

            // The line quantity is read once before the loop, so every component multiplies the
            // quantity as loaded. With no loaded line, Rows[0] throws.
            double _lineQty = GMod.ConvertToDouble(m_dtTableRaw.Rows[0]["qty"].ToString());

            for (int ix = 0; ix < dtBom.Rows.Count; ix++)
            {
                Amt = 0;
                // Both names refer to the loaded line row, which is overwritten with each
                // component in turn and then inserted.
                DataRow _chldDataRow = m_dtTableRaw.Rows[0];
                DataRow _newDataRow = m_dtTableRaw.Rows[0];
                // Component quantity equals the processed line's qty times the BOM quantity,
                // e.g. 10 times 2.5 gives 25.
                Amt = _lineQty * GMod.ConvertToDouble(dtBom.Rows[ix]["qty"].ToString());
                _newDataRow["midx"] = _chldDataRow["midx"];
                _newDataRow["seq"] = _chldDataRow["seq"];
                _newDataRow["wseq"] = GMod.ConvertToInt(_chldDataRow["wseq"].ToString()) + ix;
                _newDataRow["pcode"] = dtBom.Rows[ix]["pcode"];
                _newDataRow["ocode"] = _chldDataRow["ocode"];
                _newDataRow["scode"] = dtBom.Rows[ix]["scode"];
                _newDataRow["qty"] = Amt;
                // unitqty keeps the BOM quantity per unit, while qty holds the multiplied total.
                _newDataRow["unitqty"] = GMod.ConvertToDouble(dtBom.Rows[ix]["qty"].ToString());
                _newDataRow["remarks"] = _chldDataRow["remarks"];
                _newDataRow["data_creator"] = _chldDataRow["data_creator"];
                _newDataRow["data_updater"] = _chldDataRow["data_updater"];
                // AcceptChanges runs before InsertRow, which receives the sales order's master row
                // as its master.
                _newDataRow.AcceptChanges();

                // The first failed insert stops the loop; components already inserted remain.
                if (!new MakeOrdRawTable(GVar.Db, BomMode.JEONG).InsertRow(_newDataRow, this.m_dtRowMst, true, false))
                {
                    return;
                }
            }
        }
        /// <summary>
        /// 번들번호 생성 함수
        /// </summary>
        /// <param name="_sMidx"></param>
        public string BundLenRenewal(string _sMidx)
        {
            DataTable dtBundle = null;
            string _bundlenum = string.Empty;
            string strSql = string.Empty;
            int Seq = 0;

            // ##. 해당 생산지시번호의 작업일자, 생산모드, 작성자 조회.
            strSql = " SELECT a.dealdate, a.makemode, a.data_creator ";
            strSql += " FROM makeord_m AS a ";
            strSql += " WHERE a.midx =" + GMod.ConvertToInt(_sMidx).ToString();

            dtBundle = GVar.Db.GetDataTable(strSql);

            // An empty string is returned when the production order cannot be read, and the caller
            // then stores that empty bundle number on every detail row.
            if (dtBundle == null) return "";
            if (dtBundle.Rows.Count == 0) return "";

            // The date and make mode are read from the saved master, so the bundle number reflects
            // what the insert stored.
            DateTime dealdate = (DateTime)dtBundle.Rows[0]["dealdate"];
            int makemode = int.Parse(dtBundle.Rows[0]["makemode"].ToString());

            // ##. 같은 작업일자의 생산지시라인 중 가장 큰 번들번호 다음 번호 확인.
            strSql = "SELECT";
            // SUBSTR from position 7 for 6 characters takes the sequence part that follows the
            // yyMMdd date. IFNULL gives 0 when no bundle exists, so the first bundle on a work
            // date gets 1. All non-empty bundle numbers on the same dealdate count, across every
            // production order.
            strSql += " IFNULL(MAX(CONVERT(SUBSTR(b.bundlenum, 7, 6), UNSIGNED)), 0) + 1 AS maxnum";
            strSql += " FROM makeord_m AS a";
            strSql += " INNER JOIN makeord_d AS b ON a.midx = b.midx";
            strSql += " WHERE";
            strSql += " a.dealdate = '" + dealdate.ToString("yyyy-MM-dd") + "'";
            strSql += " AND b.bundlenum <> ''";

            // int.Parse expects the scalar as digits.
            Seq = int.Parse(GVar.Db.ExecuteScalar(strSql));

            // The pieces are the yyMMdd date, a six-digit sequence, a two-digit make mode and the
            // creator code padded to two digits when it is an integer. Sequence 42, make mode 3
            // and creator 7 give the date followed by 0000420307, 16 characters in all.
            _bundlenum = dealdate.ToString("yyMMdd") + Seq.ToString("D6") + makemode.ToString("D2") + string.Format("{0:D2}", dtBundle.Rows[0]["data_creator"]);

            return _bundlenum;
        }

        /// <summary>
        /// Double-clicking the label hands its text to Process.Start, which lets the shell open it
        /// as a file, folder or link; empty text does nothing.
        /// </summary>
        private void txtAddfield2_moto1_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            string _text = string.Empty;
            _text = this.txtAddfield2_moto1.Content.ToString();

            if (_text != "") {
                System.Diagnostics.Process.Start(_text);
            }            
        }

        /// <summary>
        /// Same behaviour for the second label of this field group: its text is opened through the
        /// shell when non-empty.
        /// </summary>
        private void txtAddfield2_moto2_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            string _text = string.Empty;
            _text = this.txtAddfield2_moto2.Content.ToString();

            if (_text != "")
            {
                System.Diagnostics.Process.Start(_text);
            }            
        }

        /// <summary>
        /// Same double-click handling for the first label of the other field group.
        /// </summary>
        private void txtAddfield1_moto1_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            string _text = string.Empty;
            _text = this.txtAddfield1_moto1.Content.ToString();

            if (_text != "")
            {
                System.Diagnostics.Process.Start(_text);
            }            
        }

        /// <summary>
        /// Same double-click handling for its second label.
        /// </summary>
        private void txtAddfield1_moto2_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            string _text = string.Empty;
            _text = this.txtAddfield1_moto2.Content.ToString();

            if (_text != "")
            {
                System.Diagnostics.Process.Start(_text);
            }            
        }
        /// <summary>
        /// 유지재고 계산			
        /// </summary>
        /// <param name="_dtRow"></param>
        private void RefreshRowKeepStock(DataRow _dtRow)
        {
            // Nothing is computed while the keep-stock column is hidden, so no stock query runs.
            if (this.col_keepqty.Visible == false)
            {
                return;
            }

            int _pcode = (int)_dtRow["pcode"];

            // Product codes of 1 or less get no keep stock; the cell is cleared instead.
            if (_pcode <= 1)
            {
                _dtRow["keepqty"] = DBNull.Value;
            }
            else
            {
                double? qty;

                // The stock helper receives the product and the office of the loaded sales order;
                // a null result also clears the cell.
                qty = StockCurrentTable.GetAllalorKeepStock(_pcode, (int)m_dtRowMst["ocode"]);

                if (qty == null)
                {
                    _dtRow["keepqty"] = DBNull.Value;
                }
                else
                {
                    _dtRow["keepqty"] = (double)qty;
                }
            }
            // AcceptChanges leaves the row Unchanged, so this display value is not treated as a
            // pending edit.
            _dtRow.AcceptChanges();

            // Other lines with the same product then receive the same value.
            this.AutoKeepStockLine_Allalor(_dtRow);
        }
        /// <summary>
        /// 주문중량 기준 유지재고 계산
        /// </summary>
        private void RefreshSheetStock_Allalor()
        {
            StringBuilder _sql = new StringBuilder();

            if (!GVar.ConfigDB.OptUseStockShare)
            {
                int _ocode = (int)this.m_dtRowMst["ocode"];
            }

            // One query returns the summed stock per detail seq from storehouses flagged keep = 1.
            // With stock sharing on, all offices count; otherwise only the order's office does.
            // The LEFT JOIN keeps lines with no stock, whose qty comes back empty.
            if (GVar.ConfigDB.OptUseStockShare == true)
            {
                _sql.Append("select d.seq, SUM(s.qty) AS qty");
                _sql.AppendFormat(" from {0} AS d", DET_TABLE_NAME);
                _sql.AppendFormat(" LEFT JOIN (SELECT a.pcode, SUM(a.qty) AS qty FROM stock_current AS a");
                _sql.AppendFormat(" INNER JOIN storehouses AS b ON a.scode = b.code");
                _sql.AppendFormat(" WHERE");
                _sql.AppendFormat(" b.keep = 1");
                _sql.AppendFormat(" GROUP BY a.pcode) AS s on s.pcode = d.pcode");
                _sql.AppendFormat(" where d.midx={0}", MasterIndex);
                _sql.Append(" group by d.seq");
            }
            else
            {
                _sql.Append("select d.seq, SUM(s.qty) AS qty");
                _sql.AppendFormat(" from {0} AS d", DET_TABLE_NAME);
                _sql.AppendFormat(" LEFT JOIN (SELECT a.pcode, SUM(a.qty) AS qty FROM stock_current AS a");
                _sql.AppendFormat(" INNER JOIN storehouses AS b ON a.scode = b.code");
                _sql.AppendFormat(" WHERE");
                _sql.AppendFormat(" b.keep = 1");
                _sql.AppendFormat(" AND a.ocode = {0}", (int)this.m_dtRowMst["ocode"]);
                _sql.AppendFormat(" GROUP BY a.pcode) AS s on s.pcode = d.pcode");
                _sql.AppendFormat(" where d.midx={0}", MasterIndex);
                _sql.Append(" group by d.seq");
            }

            // A null result leaves the grid untouched.
            DataTable _dt = GVar.Db.GetDataTable(_sql.ToString());
            if (_dt == null)
            {
                return;
            }

            string _data = string.Empty;
            foreach (DataRow row in _dt.Rows)
            {
                // Rows.Find searches by the table's primary key, so m_dtTableDet must have one
                // keyed on seq.
                DataRow _row = this.m_dtTableDet.Rows.Find(row["seq"]);
                if (_row != null)
                {
                    // Example: 120 in stock and an order quantity of 30 from GetOrderQty_Allalor
                    // give keepqty 90; a line with no stock gives 0 minus 30, which is -30.
                    double _ordqty = StockCurrentTable.GetOrderQty_Allalor((int)_row["pcode"], 0); // 주문중량 가져오기

                    _data = row["qty"].ToString();
                    if (_data == "")
                    {
                        // An empty qty from the outer join is treated as zero.
                        _data = "0";
                    }

                    _row["keepqty"] = double.Parse(_data) - _ordqty; // 현재보유재고량 - 보유주문수량_Allalor
                    _row.AcceptChanges();
                }
            }
            _dt.Dispose();
        }
        /// <summary>
        /// 행 단위 유지재고 계산
        /// </summary>
        /// <param name="_dtRow"></param>
        private void RefreshRowKeepStock_Ch(DataRow _dtRow)
        {
            // Mirrors RefreshRowKeepStock for the keepqty_ch column with a different stock helper,
            // but does not copy the value to other lines with the same product.
            if (this.col_keepqty_ch.Visible == false)
            {
                return;
            }

            int _pcode = (int)_dtRow["pcode"];

            if (_pcode <= 1)
            {
                _dtRow["keepqty_ch"] = DBNull.Value;
            }
            else
            {
                double? qty;

                qty = StockCurrentTable.GetTorrovikKeepStock(_pcode, (int)m_dtRowMst["ocode"]);

                if (qty == null)
                {
                    _dtRow["keepqty_ch"] = DBNull.Value;
                }
                else
                {
                    _dtRow["keepqty_ch"] = (double)qty;
                }
            }
            _dtRow.AcceptChanges();
        }
        /// <summary>
        /// 전체 행 유지재고 계산
        /// </summary>
        private void RefreshSheetStock_Ch()
        {
            // A table not yet loaded is skipped; otherwise each row is recalculated in turn.
            if (this.m_dtTableDet == null)
            {
                return;
            }

            foreach (DataRow _dataRow in this.m_dtTableDet.Rows)
            {
                this.RefreshRowKeepStock_Ch(_dataRow);
            }
        }
        /// <summary>
        /// 수정중인 자료와 품번이 같은 유지재고란 자동 계산.  같은품번이 여럿일경우 최상단의 값을 계산.
        /// </summary>
        /// <param name="_dtRow"></param>
        private void AutoKeepStockLine_Allalor(DataRow _dtRow)
        {
            if (this.m_dtTableDet == null)
            {
                return;
            }

            // Every other line with the same product code gets this row's keepqty copied over,
            // DBNull included.
            if (this.m_dtTableDet.Rows.Count > 0)  // 품번이 같은 행이 여러줄일 경우..
            {
                // 이전에 입력된 자료중 품번이 같은 유지재고란만 쿼리(단, 자신은 제외).
                string _aggregateFilter = string.Empty;
                // The filter excludes the row itself by seq and matches its pcode, with both
                // values written into the expression as text.
                _aggregateFilter = "seq <> " + _dtRow["seq"].ToString();
                _aggregateFilter = _aggregateFilter + " and pcode = " + _dtRow["pcode"].ToString();
                DataRow[] _rows = this.m_dtTableDet.Select(_aggregateFilter);

                if (_rows.Length != 0)
                {
                    for (int rowsIndex = 0; rowsIndex < _rows.Length; rowsIndex++)
                    {
                        if (_dtRow["keepqty"] == DBNull.Value)
                        {
                            _rows[rowsIndex]["keepqty"] = DBNull.Value;
                        }
                        else
                        {
                            _rows[rowsIndex]["keepqty"] = (double)_dtRow["keepqty"];
                        }
                        // AcceptChanges keeps the copied values from marking those rows as
                        // modified.
                        _rows[rowsIndex].AcceptChanges();
                    }
                }
            }
        }

        private void btnExportOrder_Click(object sender, RoutedEventArgs e)
        {            
            string soldNo = string.Empty;
            string strSql = string.Empty;

            // An export purchase order needs a chosen customer.
            if (this.fbCustomer.Code == string.Empty)
            {
                MessageBox.Show("거래처를 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            strSql = "SELECT a.cust_cate_code";            
            strSql += " FROM customers AS a";
            strSql += " INNER JOIN customer_category AS b ON a.cust_cate_code = b.code";
            strSql += " WHERE";
            strSql += " a.code = " + this.fbCustomer.GetCodeToInt().ToString();
            // The customer's category code, read as text, must be exactly "2". Any other value,
            // including no matching row, stops with a message.
            if (GVar.Db.ExecuteScalar(strSql) != "2")
            {
                MessageBox.Show("해당 거래처를 수출발주 처리를 할 수 없습니다.\n\n확인 후 다시 처리하여 주십시오.", Properties.Resources.Str01055);
                return;
            }

            // The order must be saved and have more than one grid row before the window opens.
            if (this.MasterIndex == GVar.NONE_TRANSACTION_INDEX || m_dtTableDet.Rows.Count <= 1)
            {
                MessageBox.Show("발주할 주문을 등록하여 주십시오.", Properties.Resources.Str01055);
                
                return;
            }

            // The export-order window receives the order's midx and office. Only a true dialog
            // result recalculates keep stock for every line.
            bool? _dlgResult = new SaleOrderExportOrderWindow(this.MasterIndex, (int)m_dtRowMst["ocode"]) { Owner = this.Owner }.ShowDialog();          
            
            if (_dlgResult == true)
            {
                this.RefreshSheetStock_Allalor();
                
                return;
            }
        }
        /// <summary>
        /// 박스단가 변동
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <returns></returns>
        private bool CellValueChanged_Box_Price(DataRow _dtRow) {
            
            //세액 구분
            TaxType _taxType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);

            //계산방식 구분
            TaxCalculateType _calc = (TaxCalculateType)Convert.ToInt32(this.m_dtRowCust["vattype"]);

            // The casts are direct unboxing, so these columns must hold non-null values of exactly
            // these types.
            int _pcode = (int)_dtRow["pcode"]; //제품
            int _bq = (int)_dtRow["packqty"];  //box입수
            int _bqb = (int)_dtRow["bowlpackqty"];  //bowl입수
            double _qty = (double)_dtRow["qty"]; //수량
            double _bb = (double)_dtRow["box_qty"];
            double _bwb = (double)_dtRow["bowl_qty"];
            double _pb = (double)_dtRow["pce_qty"];           
            double _price = (double)_dtRow["price"]; //단가

            // Any discount is reset to zero whenever the box price changes.
            if ((Double)_dtRow["dc"] != 0)
            {
                _dtRow["dc"] = 0;
            }           

            // With a pack count, the unit price is the box price divided by it, rounded to 4
            // places away from zero: 12000 over 24 gives 500. Without one, the box price itself
            // becomes the unit price.
            if ((int)_dtRow["packqty"] > 0)
            {
                _price = Math.Round((double)_dtRow["box_price"] / _bq, 4, MidpointRounding.AwayFromZero);
                _dtRow["price"] = _price;
            }
            else {
                _price = (double)_dtRow["box_price"];
            }

            double _viewPrice = _price;
            
            // The total is boxes at box price, plus bowls times bowl pack count at unit price,
            // plus pieces at unit price. 2 boxes at 12000, 1 bowl of 6 at 500 and 4 pieces at 500
            // give 24000 + 3000 + 2000 = 29000.
            double _priceBox = _bb * (double)_dtRow["box_price"];
            double _priceBowl = _bwb * _bqb * _price;
            double _pricePce = _pb * _price;
            double _totAmt = _priceBox + _priceBowl + _pricePce;

            double _supplyAmt;
            double _vatAmt;

            // The helper splits the total into supply amount and VAT by tax type and the
            // customer's VAT calculation type. The price it returns is then replaced, so the row
            // keeps the box-derived unit price.
            FnPrice.GetPriceAmtVatByTotal(_totAmt, _qty, _taxType, _calc, out _price, out _supplyAmt, out _vatAmt);

            _price = _viewPrice;

            _dtRow["price"] = _price;
            _dtRow["sup_amt"] = _supplyAmt;
            _dtRow["vat"] = _vatAmt ;
            _dtRow["tot_amt"] = _totAmt;

            // For a real product with a positive price, the base price is saved only when the
            // option for the current business mode is on.
            if (_pcode > 1 && _price > 0)
            {
                //기준단가수정 선택시
                if ((m_bizMode == BizMode.SALE && GVar.ConfigDB.OptCngBasicUnit_Sale) || (m_bizMode == BizMode.BUY && GVar.ConfigDB.OptCngBasicUnit_Buy))
                {
                    ProductTable.SaveBasePrice(GVar.Db, _price, _pcode, m_bizMode);
                }

            }
            // Every path through the method ends here with true.
            return true;
        }
    }
}
