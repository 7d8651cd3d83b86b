/*
 * Modal dialog that collects a delivery date plus incoming and outgoing storehouse codes. On load
 * it runs the shared window setup, then fills both storehouse combos from one office's list, and
 * closes itself if either step fails. OK validates the date, copies the choices into the Result
 * properties and sets DialogResult so the caller can read them; closing saves the layout.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using J3Main.Modules;

namespace J3Main
{
	/// <summary>
	/// MesLinkOrderToMakeDialog.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class MesLinkOrderToMakeDialog : Window
	{
		#region ......... 필드 선언..........
		private MjLib.IConfigManager m_cfgForm;
        /// <summary>
        /// Caller may set this before showing the dialog; the constructor's -1 means storehouses
        /// come from the logged-in user's office instead.
        /// </summary>
        public int m_iOcode { get; set; }
        public DateTime ResultDate { get; private set; }
        public int ResultStorehouseCode_In { get; private set; }
        public int ResultStorehouseCode_Out { get; private set; }
        #endregion ......... 필드 선언 ..........

        #region ......... 폼 이벤트 처리 ..........
        public MesLinkOrderToMakeDialog()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);            // 해당폼의 고유이름으로 Config객체생성
            m_iOcode = -1;
        }

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if (!GMod.WindowLoadedCommon(this, m_cfgForm))      // 폼로드공통사항
            {
                Close();
				return;
			}

			if (!InitControls())     // 커스터마이즈 폼컨트롤초기화프로시저
			{
				Close(); return;
			}

			btnOK.Focus();
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// 화면Layout을 Config.local.db에 Save
			GMod.WindowClosingCommon(this, m_cfgForm);
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
            if (!SaveSettings())
            {
                return;
            }

            // With the dialog shown through ShowDialog, this closes it and returns true; if
            // SaveSettings fails the dialog stays open.
            DialogResult = true;
        }

        private bool InitControls()
        {
            int iOcode;

            // Both combos use the same office and preselect the user's storehouse code.
            if (this.m_iOcode != -1)
                iOcode = this.m_iOcode;
            else
                iOcode = GVar.LoginUser.OfficeCode;

            // 납품일
            this.dtpDate.ToDay();

            // 입고창고
            FillComboBoxUtil.Fill(cmbStoreHouses_In, DbObject.StoreHousesTable.GetFillComboBoxData(iOcode), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);

            // 출고창고
            FillComboBoxUtil.Fill(cmbStoreHouses_Out, DbObject.StoreHousesTable.GetFillComboBoxData(iOcode), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);

            return true;
        }

        /// <summary>
        /// The delivery date must fall after the last closing date; a date equal to it makes
        /// CompareTo return 0 and is rejected.
        /// </summary>
        private bool IsValid()
        {
            // 납품일은 마감일 거래불가
            if (dtpDate.DateTime.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MjLib.MsgBox.ShowInformation(string.Format(Properties.Resources.Str04017, Modules.DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)));
                return false;
            }

            return true;
        }

        private bool SaveSettings()
        {
            if (!IsValid())
            {
                return false;
            }

            // Results are set only after validation passes, so a rejected OK leaves them at their
            // defaults.
            this.ResultDate = this.dtpDate.DateTime;
            // Both combos must hold a selection here, since SelectedValue is unboxed straight to
            // int.
            this.ResultStorehouseCode_In = (int)cmbStoreHouses_In.SelectedValue;
            this.ResultStorehouseCode_Out = (int)cmbStoreHouses_Out.SelectedValue;

            return true;
        }
        #endregion
    }
}
