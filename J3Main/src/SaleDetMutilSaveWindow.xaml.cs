/*
 * Applies one set of chosen field values to every row of a sales detail table and writes the
 * changed rows to the database. The user ticks chkField_ checkboxes for store house, employee,
 * remarks, project and, when the WMS add-on is on, rack and rack case. Save runs in this order:
 * IsCheckYn checks the inputs, AssignData writes the values into the rows, IsValid validates the
 * changed rows, and DbUpdate sends them through SaleDetTable with a progress dialog. If any step
 * fails, btnSave_Click calls RejectChanges on the detail table. The first master row supplies the
 * ocode and ccode that filter the lookups.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.UserControls;


namespace J3Main
{
    /// <summary>
    /// SaleDetMutilSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleDetMutilSaveWindow : Window
    {
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Master rows for the detail lines. Rows[0] is read in InitControls, so the table must not
        /// be empty. DbUpdate looks up rows with Rows.Find on midx, which requires a primary key on
        /// this table.
        /// </summary>
        private DataTable m_mastTable = null;
        private DataTable m_detTable = null;
        private BizMode m_bizMode;

        /// <summary>
        /// Data access object for the detail rows, bound to the business mode. It validates each
        /// changed row and performs its update.
        /// </summary>
        private SaleDetTable m_dbDet;

        public SaleDetMutilSaveWindow(BizMode _bizMode, DataTable _mastTable, DataTable _detTable)
        {
            InitializeComponent();
            m_mastTable = _mastTable;
            m_detTable = _detTable;
            m_bizMode = _bizMode;

            m_dbDet = new SaleDetTable(GVar.Db, m_bizMode);

            // The configuration key joins the window's type name with the business mode, so each
            // mode keeps its own window settings.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizMode.ToString(), 1);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            if (!InitControls())
                return;
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 직접 설정(Save버튼)을 통해 변경 된 설정 값을 바로 저장 후 창 닫음.
            GMod.WindowClosingCommon(this, m_cfgForm);

            return;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // 31920
            // 다른 컨트롤에서 포커스를 없애 LostFocus 이벤트에서 필요한 전처리를 처리하기 위해
            if(btnSave.IsFocused == false)
            {
                btnSave.Focus();
            }

            if (!DoSave())
            {
                // Undoes the values that AssignData put into the detail rows whenever checking,
                // validation or the update fails.
                m_detTable.RejectChanges();
                return;
            }

            // Setting DialogResult to true closes the dialog and tells the caller that the rows
            // were saved.
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this); // Str00016 => 저장하였습니다.
            this.DialogResult = true;
        }

        private Boolean InitControls()
        {
            // Store houses are limited to the ocode of the first master row.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData((Int32)m_mastTable.Rows[0]["ocode"], string.Empty));

            // 랙, 랙케이스 추가
            if(GVar.ConfigDB.AddonWms)
            {
                pnlRack.Visibility = Visibility.Visible;
                // Racks depend on the selected store house and rack cases on the selected rack, so
                // the three lists must be filled in this order.
                FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(Int32.Parse(cmbStoreHouses.SelectedValue.ToString()), string.Empty));

                pnlRackCase.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData(Int32.Parse(cmbRack.SelectedValue.ToString()), string.Empty));
            }

            if(!GVar.ConfigDB.AddonProjectManage)
            {
                dpProject.Visibility = Visibility.Collapsed;
            }
            else
            {
                // The project finder is limited to the ocode and ccode of the first master row.
                ProjectFindWindow.Params p = new ProjectFindWindow.Params(String.Empty);
                p.Ocode = (Int32)m_mastTable.Rows[0]["ocode"];
                p.CCode = (Int32)m_mastTable.Rows[0]["ccode"];
                fbProject.Parms = p;
            }

            return true;
        }


        private Boolean DoSave()
        {
            // 입력값 점검
            if (!IsCheckYn())
                return false;

            if (!AssignData())
                return false;

            if (!IsValid())
                return false;

            ProgressDialog progWin = new ProgressDialog();
            // The progress maximum is the total number of detail rows, but DbUpdate only advances
            // it for changed rows.
            progWin.Show(this, J3Main.Properties.Resources.Str04182, m_detTable.Rows.Count);

            Boolean bRes = DbUpdate(progWin);

            // The dialog is closed before the result is checked, so it closes on failure as well.
            progWin.Close();

            if (!bRes)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL); // Msg00068	저장에 실패했습니다.
                return false;
            }

            return true;
        }

        private Boolean AssignData()
        {
            // Only fields whose chkField_ checkbox is ticked are assigned. The same value goes to
            // every row, whatever its current state.
            foreach (DataRow row in m_detTable.Rows)
            {
                if (chkField_StoreHouse.IsChecked == true)
                {
                    TableBase.ChangedAssign(row, "scode", cmbStoreHouses.SelectedValue);
                }

                if (chkField_Employee.IsChecked == true)
                {
                    TableBase.ChangedAssign(row, "charge_code", fbEmployee.Code);
                }

                if (chkField_Remarks.IsChecked == true)
                {
                    TableBase.ChangedAssign(row, "remarks", txtRemarks.Text);
                }

                if (chkField_Project.IsChecked == true)
                {
                    TableBase.ChangedAssign(row, "gcode", fbProject.Code);
                }

                // The rack is resolved after scode, and the rack case after rcode, because
                // GetRackCode reads the row's scode and GetRackCaseCode reads its rcode. Even when
                // a box is unticked, the existing code is checked again against the row's values
                // and may become 0.
                if (GVar.ConfigDB.AddonWms)
                {
                    if (chkField_Rack.IsChecked == true)
                    {
                        // 랙 존재 확인
                        TableBase.ChangedAssign(row, "rcode", GetRackCode(row, Convert.ToInt32(cmbRack.SelectedValue.ToString())));
                    }
                    else
                    {
                        TableBase.ChangedAssign(row, "rcode", GetRackCode(row, -1)); // 불일치 체크 X, 기존코드 추출
                    }

                    if (chkField_RackCase.IsChecked == true)
                    {
                        // 랙케이스 존재 확인
                        TableBase.ChangedAssign(row, "rccode", GetRackCaseCode(row, Convert.ToInt32(cmbRackCase.SelectedValue.ToString())));
                    }
                    else
                    {
                        TableBase.ChangedAssign(row, "rccode", GetRackCaseCode(row)); // 불일치 체크 X, 기존코드 추출
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Only rows that are not Unchanged are validated and counted. The first invalid row stops
        /// the check with the table's own message, or a generic one if that message is empty. If no
        /// row changed, for example when every assigned value already matched, there is nothing to
        /// apply and this fails.
        /// </summary>
        private Boolean IsValid()
        {
            Int32 iCheckRowCount = 0;
            foreach (DataRow nRow in m_detTable.Rows)
            {
                if (nRow.RowState != DataRowState.Unchanged)
                {
                    // 체크 할 부분이 있나?
                    if (!m_dbDet.IsValidInput(SaveMode.EDIT, nRow))
                    {
                        if (m_dbDet.LastInvalidErrMessage != string.Empty)
                            MjLib.MsgBox.ShowInformation(m_dbDet.LastInvalidErrMessage);
                        else
                            MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str03985); // 잘못된 입력입니다. 입력값을 확인하십시요.

                        return false;
                    }

                    iCheckRowCount++;
                }
            }

            if (iCheckRowCount == 0)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04196); // 적용할 로우가 없습니다.
                return false;
            }

            return true;
        }

        private Boolean IsCheckYn()
        {
            Boolean bIsChecked = false;
            // Any checkbox under pnlFields whose name starts with chkField_ counts, so at least
            // one field must be selected before anything else is checked.
            foreach (CheckBox n in ControlsUtil.FindVisualChildren_Ver2<CheckBox>(pnlFields))
            {
                if (n.Name.StartsWith("chkField_"))
                {
                    if (n.IsChecked == true)
                    {
                        bIsChecked = true;
                        break;
                    }
                }
            }

            if (!bIsChecked)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04197, J3Main.Properties.Resources.Str00055);
                return false;
            }

            if (chkField_StoreHouse.IsChecked == true)
            {
                // A SelectedValue of -1 is treated as no choice made; the rack and rack case
                // checks below follow the same rule.
                if ((Int32)cmbStoreHouses.SelectedValue == -1)
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04183);
                    cmbStoreHouses.Focus();
                    return false;
                }
            }

            // 랙, 랙케이스 미입력 체크
            if(GVar.ConfigDB.AddonWms)
            {
                if (chkField_Rack.IsChecked == true)
                {
                    if ((Int32)cmbRack.SelectedValue == -1)
                    {
                        MjLib.MsgBox.ShowInformation("랙이 입력되지 않았습니다.");
                        cmbRack.Focus();
                        return false;
                    }
                }

                if (chkField_RackCase.IsChecked == true)
                {
                    if ((Int32)cmbRackCase.SelectedValue == -1)
                    {
                        MjLib.MsgBox.ShowInformation("랙케이스가 입력되지 않았습니다.");
                        cmbRackCase.Focus();
                        return false;
                    }
                }
            }

            if (chkField_Employee.IsChecked == true)
            {
                if (fbEmployee.Code == string.Empty)
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04184);
                    fbEmployee.Focus();
                    return false;
                }
            }

            if (chkField_Remarks.IsChecked == true)
            {
                if (txtRemarks.Text == string.Empty)
                {
                    // Empty remarks are allowed after the user confirms, which clears the remarks
                    // on every row. Answering No returns focus to the text box.
                    if (MjLib.MsgBox.ShowYesNo(J3Main.Properties.Resources.Str04198, J3Main.Properties.Resources.Str04185, false) == MessageBoxResult.No)
                    {
                        txtRemarks.Focus();
                        return false;
                    }
                }
            }

            if (chkField_Project.IsChecked == true)
            {
                if (fbProject.Code == string.Empty)
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str10250); // 프로젝트가 입력되지 않았습니다.
                    fbProject.Focus();
                    return false;
                }
            }

            return true;
        }


        private Boolean DbUpdate(ProgressDialog progWin)
        {
            // Each changed row is sent together with its master row, found by midx. The loop stops
            // at the first failed update, and this method does not undo rows already passed to
            // UpdateRow.
            DataRow pRow_OP; // OP 기준 마스터를 넘겨주어야 한다.
            foreach (DataRow n in m_detTable.Rows)
            {
                // OP 쪽 마스터 찾아 넘겨주기.
                if (n.RowState != DataRowState.Unchanged) 
                {
                    pRow_OP = m_mastTable.Rows.Find(n["midx"]);

                    if (!m_dbDet.UpdateRow(n, pRow_OP, true, DataInputPath.BASIC_MULTI_CHANGE))
                        return false;

                    progWin.Increase();
                }
            }

            return true;
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with nothing deselected, such as the first selection when the list is
            // filled, is ignored; InitControls fills the rack lists itself.
            if (e.RemovedItems.Count == 0)
                return;

            if (GVar.ConfigDB.AddonWms == false)
                return;

            if (cmbStoreHouses.SelectedValue != null)
            {
                FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(Int32.Parse(cmbStoreHouses.SelectedValue.ToString()), string.Empty));
            }

            // After the racks are refilled, the rack case list is rebuilt for whatever rack is now
            // selected.
            if (cmbRack.SelectedValue != null)
            {
                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData(Int32.Parse(cmbRack.SelectedValue.ToString()), string.Empty));
            }
        }

        private void cmbRack_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            if (GVar.ConfigDB.AddonWms == false)
                return;

            if (cmbRack.SelectedValue != null)
            {
                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData(Int32.Parse(cmbRack.SelectedValue.ToString()), string.Empty));
            }
        }

        // iRcode가 -1일 경우 DB조회하여 rcode 추출
        private Int32 GetRackCode(DataRow _nRow, Int32 _iRcode = -1)
        {
            // With _iRcode of -1, the row's own rcode is checked; otherwise the given code is
            // checked. The code is returned only if wms_rack has that code under the row's scode;
            // otherwise the result is 0. For example, rcode 5 with scode 2 and no such rack gives
            // 0.
            string _strSQL = string.Empty;
            Int32 iRcode = 0;
            Int32 iScode = (Int32)_nRow["scode"];

            if (_iRcode == -1)
            {
                iRcode = (Int32)_nRow["rcode"];
            }
            else
            {
                iRcode = _iRcode;
            }

            _strSQL = "";
            _strSQL += "SELECT COUNT(*) FROM wms_rack AS a";
            _strSQL += " WHERE";
            _strSQL += " a.scode = " + iScode;
            _strSQL += " AND a.code = " + iRcode;

            // ExecuteScalar's result is parsed as text into the count.
            if (Int32.Parse(GVar.Db.ExecuteScalar(_strSQL)) == 0)
            {
                iRcode = 0;
            }

            return iRcode;
        }

        /// <summary>
        /// Returns the rack case code if one exists with that code under the row's current rack,
        /// otherwise 0.
        /// </summary>
        private Int32 GetRackCaseCode(DataRow _nRow, Int32 _iRCcode = -1) // iRCcode가 -1일 경우 DB조회하여 rccode 추출
        {
            // With -1, the row's own rccode is checked; otherwise the given code is checked. The
            // rack used is the row's rcode, which AssignData has already replaced by this point.
            string _strSQL = string.Empty;
            Int32 iRCcode = 0;

            if (_iRCcode == -1)
            {
                iRCcode = (Int32)_nRow["rccode"];
            }
            else
            {
                iRCcode = _iRCcode;
            }


            _strSQL = "";
            _strSQL += "SELECT COUNT(*) FROM wms_rack_case AS a";
            _strSQL += " WHERE";
            _strSQL += " a.code = " + iRCcode;
            _strSQL += " AND a.rcode = " + (Int32)_nRow["rcode"];

            if (Int32.Parse(GVar.Db.ExecuteScalar(_strSQL)) == 0)
            {
                iRCcode = 0;
            }

            return iRCcode;
        }

        #region 입고 2.0
        private void chkField_StoreHouse_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }
}
