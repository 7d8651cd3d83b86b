/*
 * Edits one bonus_event_m row in a modal window. On load it queries the row by midx: with no match
 * (Add passes "-1") it starts from a new empty row, and otherwise it fills the name, quantity and
 * date controls from the row. Save, by button or F2, copies the inputs into that row, then inserts
 * or updates through BonusEventUtill according to m_saveMode, calls CallerHandler and closes with
 * DialogResult true. A null query result closes the window immediately.
 */
using DevExpress.Xpf.Editors;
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
using System.Windows.Interop;
using MjLib.Email;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.Properties;

namespace J3Main
{
    [DesignTimeVisible(false)]
    /// <summary>
    /// BonusEventSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BonusEventSaveWindow : Window
    {
        /// <summary>
        /// Set by the caller before ShowDialog; "-1" marks a new event.
        /// </summary>
        public string midx { get; set; }
        private DataTable m_dtTable = null;
        /// <summary>
        /// Chooses between InsertMaster and UpdateMaster in btnSave_Click; the caller must set it
        /// together with midx.
        /// </summary>
        public SaveMode m_saveMode;
        /// <summary>
        /// Called only after a successful save, with an empty string and the save mode.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }


        public BonusEventSaveWindow()
        {
            InitializeComponent();
        }

        #region Form 이벤트 처리기
        private void Window_Closing(object sender, CancelEventArgs e)
        {
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!RefreshSheet(midx))
            {
                Close();
                return;
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 without modifiers runs the same path as the Save button, and is marked handled so
            // it goes no further.
            if ((e.Key == Key.F2) && (e.KeyboardDevice.Modifiers == ModifierKeys.None))
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }
        #endregion Form 이벤트 처리기

        #region 버튼 이벤트
        /// <summary>
        /// 저장 버튼 클릭
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // False when the name or the quantity is empty; nothing is written and the window
            // stays open.
            if (!AssignData())
            {
                MsgBox.ShowError("입력되지 않은 값이 있습니다.", "");
                return;
            }

            bool _retsalt = false;

            // Any exception from the insert or update becomes the save-failed message, and the
            // window stays open for another try.
            try
            {
                if (m_saveMode == SaveMode.ADDNEW)
                {
                    BonusEventUtill.InsertMaster(m_dtTable);
                }
                else
                {
                    BonusEventUtill.UpdateMaster(m_dtTable);
                }

                _retsalt = true;
            }
            catch (Exception)
            {
            }

            if (!_retsalt)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false);

            if (CallerHandler != null)
            {
                CallerHandler("", m_saveMode);
            }

            // Setting DialogResult closes the modal window, and ShowDialog returns true.
            this.DialogResult = true;
        }
        #endregion 버튼 이벤트

        #region 화면 설정
        private bool AssignData()
        {
            bool _result = true;

            // RefreshSheet guarantees this row exists, either loaded from the database or newly
            // added.
            DataRow row = m_dtTable.Rows[0];
            
            // A new event gets DBNull; InsertMaster does not read midx, so the database assigns
            // it.
            if(this.midx == "-1")
            {
                TableBase.ChangedAssign(row, "midx", DBNull.Value);
            }
            else
            {
                TableBase.ChangedAssign(row, "midx", int.Parse(this.midx));
            }

            if (!string.IsNullOrEmpty(txtName.Text))
            {
                TableBase.ChangedAssign(row, "name", this.txtName.Text);
            }
            else
            {
                _result = false;
            }

            if (!string.IsNullOrEmpty(txtOrigQty.Text))
            {
                // int.Parse throws a FormatException on non-numeric text such as "12a".
                TableBase.ChangedAssign(row, "qty", int.Parse(this.txtOrigQty.Text)); //원래 수량
            }
            else
            {
                _result = false;
            }

            // The dates have no required-value check; empty pickers store DBNull and do not make
            // the result false.
            TableBase.ChangedAssign(row, "start_date", this.dtpStartDate.GetSelectedDateDbNull());
            TableBase.ChangedAssign(row, "end_date", this.dtpEndDate.GetSelectedDateDbNull());

            return _result;
        }

        /// <summary>
        /// 시트 새로고침
        /// </summary>
        private bool RefreshSheet(string midx)
        {
            string _sql = "";

            // midx goes into the SQL unquoted, so "-1" returns an empty table rather than an
            // error.
            _sql = string.Format("select * from bonus_event_m where midx = {0}", midx);

            m_dtTable = GVar.Db.GetDataTable(_sql);

            if (m_dtTable == null)
            {
                return false;
            }

            // An empty result gets one new row, so that AssignData can always write into Rows[0].
            if (m_dtTable.Rows.Count == 0)
            {
                DataRow row = m_dtTable.NewRow();
                m_dtTable.Rows.Add(row);
            }
            else
            {
                txtName.Text = m_dtTable.Rows[0]["name"].ToString();
                txtOrigQty.Text = m_dtTable.Rows[0]["qty"].ToString();
                dtpStartDate.EditValue = GMod.ConvertToDateTime(m_dtTable.Rows[0]["start_date"]);
                dtpEndDate.EditValue = GMod.ConvertToDateTime(m_dtTable.Rows[0]["end_date"]);
            }

            return true;
        }
        #endregion 화면 설정
    }
}
