/*
 * Dialog that edits the remarks of a single sale or purchase detail row. The caller passes the
 * master row for context and the detail row to change. When the content renders, the current
 * remark is shown and also kept in the text box's Tag. Saving, by button or plain F2, copies the
 * text into the detail row, validates it with the detail table object and against the original
 * remark, then writes it together with the master row. On failure the row's changes are rejected;
 * on success the text is exposed in sEditRemarks and the dialog closes with DialogResult true.
 */
using System;
using System.Data;
using System.Windows;
using System.ComponentModel;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjLib;
using J3Main.Modules;


namespace J3Main
{
    public partial class SaleDetSaveWindow : Window
    {
        private IConfigManager m_cfgForm;
        private BizMode m_bizMode;
        /// <summary>
        /// Holds the saved text only after a successful save; it stays empty if the dialog is
        /// cancelled.
        /// </summary>
        public string sEditRemarks = string.Empty;

        // 수정Mode일때, 저장버튼 클릭후에도 데이터가 유지되도록 하기위해 넘겨받은 데이터(row)를 가지고 있음.
        private DataRow m_dtMstRow;
        private DataRow m_dtDetRow;

        // Mode에 의해 생성될 DB변수(Db의 기본Mode를 변경하지 않고 사용하기 위함)
        private SaleMstTable m_dbMst;
        private SaleDetTable m_dbDet;

        /// <summary>
        /// _mstRow 데이터는 전표데이터(거래처코드등) 정보를 제공하기 위한 정보. (Update가 되지 않아도 된다).
        /// </summary>
        public SaleDetSaveWindow(BizMode _bizMode, DataRow _mstRow, DataRow _detRow)
        {
            InitializeComponent();
            m_dtMstRow = _mstRow;    //전표정보..
            m_dtDetRow = _detRow;    //매출내역..
                        
            m_bizMode = _bizMode;
            this.m_dbMst = new SaleMstTable(GVar.Db, m_bizMode);
            this.m_dbDet = new SaleDetTable(GVar.Db, m_bizMode);
                       
            // The config is keyed per BizMode, so sale and purchase versions of this dialog keep
            // separate settings.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizMode.ToString());
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            //화면을 표시한 다음 해야할 기능 있으면 여기서..

            if (m_dtDetRow != null)
            {
                // Tag keeps the starting remark so IsValid can tell whether the user changed it.
                txtRemarks.Text = m_dtDetRow["remarks"].ToString();
                txtRemarks.Tag = m_dtDetRow["remarks"].ToString();
            }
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

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!this.btnSave.IsFocused)
                this.btnSave.Focus();

            if (!DoSave())
            {
                // RejectChanges undoes the remark set in AssignData, along with any other
                // uncommitted edits on the row, so a failed save does not leave the caller's row
                // altered.
                m_dtDetRow.RejectChanges();
                return;
            }
            sEditRemarks = this.txtRemarks.Text;
            // Shows a brief success message for 1000 ms before the dialog closes.
            MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
            DialogResult = true; //windowstyle=dialog일때 창닫기..
        }

        #region 내부처리함수

        bool InitControls()
        {
            return true;
        }

        #endregion 내부처리함수

        #region 데이터저장관련함수 
        // 저장한다.
        bool DoSave()
        {
            // The remark is assigned first so that validation and the update both see the new
            // text. A database failure shows its own message here, while validation failures are
            // reported inside IsValid.
            if (!AssignData()) return false;

            if (!IsValid())
                return false;

            if (!DbUpdate())
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                return false;
            }

            return true;
        }

        bool AssignData()
        {
            TableBase.ChangedAssign(this.m_dtDetRow, "remarks", this.txtRemarks.Text);
            return true;
        }

        bool IsValid()
        {
            if (!m_dbDet.IsValidInput(SaveMode.EDIT, m_dtDetRow))
            {
                if (m_dbDet.LastInvalidErrMessage != string.Empty)
                {
                    MsgBox.ShowInformation(m_dbDet.LastInvalidErrMessage);
                }
                else
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str03985);
                }

                return false;
            }

            //3. 비지니스 로직 체크
            if (this.m_dtDetRow["remarks"].ToString() == this.txtRemarks.Tag.ToString())
            {
                // The row now holds the typed text, so this compares it with the starting remark
                // in Tag; unchanged text is refused.
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04196);
                return false;
            }
            return true;
        }

        bool DbUpdate()
        {
            // The master row is sent along with the detail, and the save is tagged with the
            // receipt-detail input path.
            if (!this.m_dbDet.UpdateRow(m_dtDetRow, m_dtMstRow,true, DataInputPath.BASIC_RECEIPT_DET))
                return false;
            return true;
        }
        
        #endregion 데이터갱신관련함수
    }
}
