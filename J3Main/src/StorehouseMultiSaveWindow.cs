/*
 * Applies one office and one storehouse to every row of a DataTable supplied by the caller, then
 * saves the rows that changed. The caller should set i_Ocode before the window loads, because
 * loading uses it to preselect the office and fill the storehouse list; choosing another office
 * refills that list. Saving runs AssignData, IsValid and DbUpdate in that order under a progress
 * dialog. On failure the table's changes are rolled back with RejectChanges, and on success
 * DialogResult becomes true. A bare F2 triggers the save.
 */
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// StorehouseMultiSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class StorehouseMultiSaveWindow : Window
    {
        #region 변수영역
        IConfigManager m_cfgForm;
        DataTable m_Table;
        /// <summary>
        /// Office code chosen by the caller; it stays 0 if never set.
        /// </summary>
        public int i_Ocode { get; set; }
        OfficeXProductXStorehouse m_db;
        #endregion
        public StorehouseMultiSaveWindow(DataTable _Table)
        {
            InitializeComponent();
            // The caller's table itself is kept, so assignments and RejectChanges act on the
            // caller's rows.
            m_Table = _Table;
            m_db = new OfficeXProductXStorehouse(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
        }

        #region 이벤트 처리

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }
            InitControls();
        }
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2: // 저장
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnSave);
                        e.Handled = true;
                    }
                    break;
            }
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Focus moves to the button before the rows are read, taking it away from any control
            // still being edited.
            if (!btnSave.IsFocused)
                btnSave.Focus();
            if (!DoSave())
            {
                // RejectChanges returns every row to its last accepted values, which also drops
                // changes the table already held before this window opened.
                m_Table.RejectChanges();
                return;
            }
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
            DialogResult = true;
            return;
        }
        #endregion
        #region 보조 메서드
        //컨트롤 초기화
        private bool InitControls()
        {
            FillComboBoxUtil.Fill(cmbOffices, OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.NONE, i_Ocode);
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(i_Ocode), FillComboBoxUtil.TopItemType.NONE, null);
            
            return true;
        }
        private bool DoSave()
        {
            if (!AssignData()) return false;
            if (!IsValid()) return false;

            ProgressDialog progWin = new ProgressDialog();
            // The progress maximum is the total row count, but DbUpdate advances it only for
            // changed rows, so the bar can stop short of full.
            progWin.Show(this, Properties.Resources.Str04182, (double)(m_Table.Rows.Count));
            bool b_Return = DbUpdate(progWin);
            progWin.Close();

            if (!b_Return)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return false;
            }
            return true;
        }
        private bool AssignData()
        {
            foreach (DataRow dr in m_Table.Rows)
            {
                // Each row receives the current combo selections; IsValid and DbUpdate then find
                // the affected rows by RowState.
                TableBase.ChangedAssign(dr, "ocode", cmbOffices.SelectedValue);
                TableBase.ChangedAssign(dr, "scode", cmbStoreHouses.SelectedValue);
            }
            return true;
        }
        /// <summary>
        /// This rejects the save if any changed row fails the input check (add mode for a row that
        /// has no nidx yet), or if no row changed at all.
        /// </summary>
        private bool IsValid()
        {
            int iColumnCount=0;
            foreach (DataRow dr in m_Table.Rows)
            {
                if (dr.RowState != DataRowState.Unchanged)
                {
                    // A row with an empty nidx is checked as a new record, and any other row is
                    // checked as an edit.
                    if (!m_db.IsValidInput(dr["nidx"].ToString() == string.Empty ? SaveMode.ADDNEW : SaveMode.EDIT, dr))
                    {
                        if (m_db.LastInvalidErrMessage != string.Empty)
                            MsgBox.ShowInformation(m_db.LastInvalidErrMessage);
                        else
                            MsgBox.ShowInformation(Properties.Resources.Str03985);
                        return false;
                    }
                    // Counts changed rows that passed the check; zero means there is nothing to
                    // save.
                    iColumnCount++;
                }
            }
            if (iColumnCount == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04196);
                return false;                
            }
            return true;
        }
        private bool DbUpdate(ProgressDialog progWin)
        {

            foreach (DataRow dr in m_Table.Rows)
                if (dr.RowState != DataRowState.Unchanged)
                {
                    // Rows are written one at a time, and the first failure returns false at once,
                    // after the earlier rows have already been passed to Mutil_Update.
                    if (!m_db.Mutil_Update(dr)) 
                        return false;
                    progWin.Increase();
                }
            return true;
        }
        #endregion

        private void cmbOffices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change that removes no previous item, such as a first selection, is skipped;
            // InitControls has already filled the storehouses for i_Ocode.
            if (e.RemovedItems.Count == 0)
                return;

            // SelectedValue is cast to int, so the office combo must hold int values.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData((int)cmbOffices.SelectedValue), FillComboBoxUtil.TopItemType.NONE, null);
        }


    }
}
