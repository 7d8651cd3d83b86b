/*
 * Dialog that moves sale or purchase master rows, the kind chosen by BizMode, to a new deal date
 * picked in dtpDate. On OK, DoMove checks each row against the last closing date and its current
 * date, and also runs an in-progress sign-up check when the add-on is on. It then saves the new
 * date and writes a log entry for every detail line of that master. Rows are processed one at a
 * time, and when the reissue option is on, each moved row's receipt fields are reset and saved.
 * DialogResult true tells the caller the loop finished.
 */
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;

namespace J3Main
{
    public partial class SaleDateChangeDialog : Window
    {
        private IConfigManager m_cfgForm;
        /// <summary>
        /// The caller's master rows; DoMove edits them in place, so after OK the caller sees the
        /// new dealdate and receipt values.
        /// </summary>
        public DataTable m_MstTable;
        DataTable m_detTable;
        BizMode m_bizMode;
        DateTime m_dealDate;
        SaleMstTable m_saleMstDbObject;

        public int NewMasterIndex { private set; get; }

        public SaleDateChangeDialog(BizMode _bizMode, DataTable _mstTable)
        {
            InitializeComponent();
            m_MstTable = _mstTable;
            m_bizMode = _bizMode;
            // The config is keyed per BizMode, so sale and purchase dialogs keep separate
            // settings.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizMode.ToString());
            m_saleMstDbObject = new SaleMstTable(GVar.Db, m_bizMode);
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

            InitControls();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (!DoMove())
                return;

            DialogResult = true;    //windowstyle=dialog일때 창닫기..
        }

        #region 내부처리함수
        
        bool InitControls()
        {
            dtpDate.DateTime = System.DateTime.Now;
            return true;
        }

        bool IsValid(DataRow cRow)
        {
            // 일자 유효성 체크 1
            if (this.m_dealDate.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
            {
                // CompareTo <= 0 refuses both a date equal to the last closing date and any
                // earlier one.
                MsgBox.ShowInformation(String.Format(J3Main.Properties.Resources.Str04270, Modules.DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)));
                return false;
            }

            // 일자 유효성 체크 2
            if (this.m_dealDate == (DateTime)cRow["dealdate"])
            {
                // Refused when the row already carries the picked date.
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04269);
                return false;
            }

            if (GVar.ConfigDB.AddonMelsavia)
            {
                // Only with the add-on enabled is the row checked for an in-progress sign-up, and
                // failing that check blocks the move.
                if (!m_saleMstDbObject.IsValidChanged_SignupIng(cRow))
                {
                    MsgBox.ShowInformation("매출처리가 진행중이여서 수정할 수 없습니다.");
                    return false;
                }
            }

            return true;
        }

        bool DoMove()
        {
            // The date is read once, so every row in the loop gets the same value.
            m_dealDate = dtpDate.DateTime;

            foreach (DataRow dr in m_MstTable.Rows)
            {
                // Validation runs just before each row is moved, so if a later row fails, the
                // earlier rows have already been changed and saved.
                if (!IsValid(dr))
                {
                    return false;
                }
                if (!DataMoveMain(dr))
                {
                    return false;
                }
                
                //재발행 처리 
                if (Boolean.Parse(GVar.ConfigDB.GetValue("발행건수정시미발행", "True")))
                {
                    // With the option on (a missing setting counts as True), the receipt is marked
                    // as not issued: flag false, date cleared, publisher 0, then saved through
                    // UpdateField.
                    TableBase.ChangedAssign(dr, "receipt_yn", false);
                    TableBase.ChangedAssign(dr, "receipt_date", DBNull.Value);
                    TableBase.ChangedAssign(dr, "receipt_publisher", 0);

                    this.m_saleMstDbObject.UpdateField(dr, "receipt_yn", true);
                }
            }
            return true;
        }

        bool DataMoveMain(DataRow cRow)
        {
            DataTable tempMstTable = null;
            // Clone copies only the schema; the imported copy is the master passed to the log
            // writer, while cRow is the row that gets saved.
            tempMstTable = m_MstTable.Clone();
            tempMstTable.ImportRow(cRow);

            cRow["dealdate"] = this.m_dealDate;
            tempMstTable.Rows[0]["dealdate"] = this.m_dealDate;
            // The master's new date is saved before its detail lines are read and logged.
            this.m_saleMstDbObject.UpdateField(cRow, "dealdate");

            String query = string.Empty;

            SaleDetTable tempDetDbTable = new SaleDetTable(GVar.Db, this.m_bizMode);

            // The detail table depends on the mode: sale_d for SALE and buy_d otherwise, filtered
            // by the master's midx.
            query = string.Format(@" SELECT * FROM {0} AS d WHERE d.midx={1}", m_bizMode == BizMode.SALE ? "sale_d" : "buy_d", cRow["midx"]);
            m_detTable = GVar.Db.GetDataTable(query);
            ProgressDialog progressDialog = null;
            // A progress dialog appears only when the master has two or more detail lines.
            if (m_detTable.Rows.Count > 1)
            {
                progressDialog = new ProgressDialog();
                progressDialog.Show(Owner, J3Main.Properties.Resources.Str04339, m_detTable.Rows.Count);
            }
            for (int i = 0; i < m_detTable.Rows.Count; i++)
            {
                // Every detail line gets a log entry made against the updated master copy and
                // tagged as a date change.
                tempDetDbTable.WriteUpdatedLog(tempMstTable.Rows[0], m_detTable.Rows[i], -1, DataInputPath.BASIC_DATE_CHANGE);
                if (progressDialog != null)
                    progressDialog.Increase();
            }
            if (progressDialog != null)
                progressDialog.Close();
            // Returns true on every path here, so only IsValid can stop DoMove early.
            return true;
        }
        
        #endregion 내부처리함수
    }
}
