/*
 * Shows a modal dialog where the user picks the deal date and storehouse for registering OCR-read
 * data as a purchase or sales slip, depending on the BizMode passed in. The same partial class for
 * OCRMapManageUC also declares small private holders for image info, register options and
 * per-entry register or delete outcomes. The constructor normalizes the OCR date and loads a
 * per-user config. Window_Loaded then calls InitControls, which restores the saved date option and
 * the storehouse. Radio changes drive the date picker. OK validates the input, fills the Result
 * properties and saves the option index.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using DevExpress.Xpf.Docking;
using J3Main.Modules;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// OCR 작업폼
    /// </summary>
    public partial class OCRMapManageUC : MdiChildCommon
    {
        #region ●●●●● 변수 선언 ...

        private sealed class OcrSlipImageInfo
        {
            public int ImageSeq;
            public string ImagePath;
            public string ImageMime;
            public int ImageSize;
        }

        /// <summary>
        /// Carries the same three values that the dialog exposes as ResultDateType, ResultDate and
        /// ResultStorehouseCode.
        /// </summary>
        private class OcrSlipRegisterOptions
        {
            public int DateType { get; set; }
            public DateTime DealDate { get; set; }
            public int StorehouseCode { get; set; }
        }

        private class OcrPendingCustomerSelection
        {
            public int CustomerCode { get; set; }
            public string CompName { get; set; }
        }

        /// <summary>
        /// Records the outcome of registering one OCR entry; Success, AlreadyRegistered and Failed
        /// are independent fields, so nothing here forces exactly one of them to be set.
        /// </summary>
        private class OcrRegisterResult
        {
            public int OcrMidx { get; set; }
            public int CreatedMidx { get; set; }
            public int ExistingMidx { get; set; }
            public int CustomerCode { get; set; }
            public string DealDateText { get; set; }
            public string CompName { get; set; }
            public bool Success { get; set; }
            public bool AlreadyRegistered { get; set; }
            public bool Failed { get; set; }
        }

        private class OcrDeleteResult
        {
            public int OcrMidx { get; set; }
            public int LinkedMidx { get; set; }
            public bool Success { get; set; }
            public bool NotRegistered { get; set; }
            public bool Failed { get; set; }
        }

        #endregion
    }

    //==============================================================================================================================================
    /// <summary>
    /// OCR 매입전표 생성 옵셥 윈도우
    /// </summary>
    /// <remarks></remarks>
    public partial class OCRSlipRegisterOptionDialog : Window
    {
        private IConfigManager m_cfgForm;
        private BizMode m_bizMode;
        /// <summary>
        /// Normalized OCR supply date that the picker shows when the second date option is chosen.
        /// </summary>
        private System.DateTime m_ocrDealDate;

        /// <summary>
        /// Array position is the option index, with 0, 1 and 2 mapping to rdoDateType1,
        /// rdoDateType2 and rdoDateType3; the saved config value and ResultDateType both use this
        /// numbering.
        /// </summary>
        private RadioButton[] m_rdoDateTypes;

        /// <summary>
        /// Holds 0, 1 or 2 and is set only after OK passes validation; it keeps its default if the
        /// dialog is cancelled.
        /// </summary>
        public int ResultDateType { get; private set; }

        public System.DateTime ResultDate { get; private set; }

        public int ResultStorehouseCode { get; private set; }

        public OCRSlipRegisterOptionDialog(BizMode bizMode, System.DateTime ocrDealDate)
        {
            InitializeComponent();

            m_bizMode = bizMode;
            // MinValue means no OCR date, so today is used instead; any other value keeps only its
            // date part, dropping the time of day.
            m_ocrDealDate = ocrDealDate.Equals(DateTime.MinValue) ? DateTime.Today : ocrDealDate.Date;
            // The config key joins the class name with the mode, so purchase and sales keep
            // separate saved options.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + bizMode, 1);

            m_rdoDateTypes = new RadioButton[] { this.rdoDateType1, this.rdoDateType2, this.rdoDateType3 };

            if (m_bizMode == BizMode.BUY)
            {
                this.Title = "OCR 매입전표 등록 옵션";
                this.lblDescription.Content = "OCR 리딩자료를 매입전표로 등록할 때 적용할 거래일자와 창고를 선택합니다.";
            }
            else
            {
                this.Title = "OCR 매출전표 등록 옵션";
                this.lblDescription.Content = "OCR 리딩자료를 매출전표로 등록할 때 적용할 거래일자와 창고를 선택합니다.";
            }
        }

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the dialog closes before InitControls runs, so no
            // Result property is filled.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            InitControls();
        }

        void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        #region ○○○○○ 초기화면 설정 ...

        /// <summary>
        /// 초기화면 데이타 및 컨트롤 초기화
        /// </summary>
        private void InitControls()
        {
            int dateTypeIndex = System.Convert.ToInt32(m_cfgForm.GetValue("일자옵션Index", "0"));
            // A saved index outside 0 to 2, such as 5 or -1, falls back to 0.
            if (dateTypeIndex < 0 || dateTypeIndex > 2) dateTypeIndex = 0;

            // Lists the storehouses of the login user's office with no extra top item and
            // preselects the user's own storehouse.
            J3Main.Modules.FillComboBoxUtil.Fill(this.cmbStoreHouses, J3Main.DbObject.StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);

            ControlsUtil.SetRadioButtonCheckedIndex(m_rdoDateTypes, dateTypeIndex);

            // The explicit update makes the date picker match the restored option whether or not
            // checking the radio raised the Checked handler.
            this.UpdateDateControlBySelectedType();
        }

        #endregion

        #region ○○○○○ 버튼 처리 ...

        /// <summary>
        /// OCR전표등록
        /// OK버튼 클릭시
        /// </summary>
        /// <param name="sender">이벤트 발생시킨 버튼 객체</param>
        /// <param name="e">이벤트 인수</param>
        /// <remarks></remarks>
        private void btnOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // When validation fails, DialogResult stays unset and the dialog remains open.
            if (SaveSettings() == false) return;

            DialogResult = true;
        }
        #endregion

        /// <summary>
        /// 설정값 저장
        /// </summary>
        private bool SaveSettings()
        {
            if (IsValid() == false) return false;

            ResultDateType = System.Convert.ToInt32(ControlsUtil.GetRadioButtonCheckedIndex(m_rdoDateTypes));
            ResultDate = this.dtpDate.DateTime.Date;
            ResultStorehouseCode = System.Convert.ToInt32(this.cmbStoreHouses.SelectedValue);

            // Saves the option again on OK, so the next opening restores the confirmed choice.
            m_cfgForm.SetValue("일자옵션Index", this.ResultDateType.ToString());
            return true;
        }

        /// <summary>
        /// 유효성 체크
        /// </summary>
        private bool IsValid()
        {
            // Compares with <= 0, so a date equal to the last closing date is rejected as well as
            // any earlier date.
            if (this.dtpDate.DateTime.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MsgBox.ShowInformation(string.Format(J3Main.Properties.Resources.Str04017, DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)), "");
                return false;
            }

            // Rejects both an empty selection and any storehouse code of zero or below.
            if (this.cmbStoreHouses.SelectedValue == null || System.Convert.ToInt32(this.cmbStoreHouses.SelectedValue) <= 0)
            {
                MsgBox.ShowInformation("창고를 선택하여 주십시오.", "");
                return false;
            }

            return true;
        }

        private void rdoDateTypes_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if ((sender is RadioButton) == false) return;
            this.UpdateDateControlBySelectedType();
            // Writes to the config only while the window is active, so radio checks made during
            // initialization are not saved back.
            if (this.IsActive) m_cfgForm.SetValue("일자옵션Index", ControlsUtil.GetRadioButtonCheckedIndex(this.m_rdoDateTypes).ToString());
        }

        private void UpdateDateControlBySelectedType()
        {
            // Checked can fire inside InitializeComponent before the constructor assigns
            // m_rdoDateTypes, so the method returns early until both fields exist.
            if ((dtpDate == null) || (m_rdoDateTypes == null)) return;

            int selectedIndex = System.Convert.ToInt32(ControlsUtil.GetRadioButtonCheckedIndex(this.m_rdoDateTypes));

            // 처리일 기준 : 거래일자 사용 불가
            if (selectedIndex == 0)
            {
                // Option 0 uses the processing day, so the picker is set to today and locked.
                dtpDate.ToDay();
                dtpDate.IsEnabled = false;
                return;
            }

            // OCR 공급일 기준 : OCR 공급일 읽기전용 사용
            if (selectedIndex == 1)
            {
                dtpDate.DateTime = m_ocrDealDate;
                dtpDate.IsEnabled = false;
                return;
            }

            // 사용자 지정 : 거래일자 편집 가능, 미사용 상태에서 전환될 수 있으므로 날짜가 비어있으면 오늘로 보정
            if (dtpDate.DateTime.Equals(DateTime.MinValue)) dtpDate.ToDay();
            dtpDate.IsEnabled = true;
        }
    }
}
