/*
 * Modal dialog that picks an office and one of its storehouses. On save, it returns both codes
 * through public fields and sets DialogResult to true. The office combo is editable only for the
 * admin account or with a specific permission, and changing the office reloads the storehouse
 * list. F2 presses save.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;

using J3Main.Modules;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// CustomersCopyWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomersCopyWindow : Window
    {
        private OptionWindowHelper m_helper;
        private IConfigManager m_cfgForm;

        // 부모 폼에서 매개변수를 가져가기 위한 변수
        public int m_iOcode, m_iScode;
        //----------------------------------------------------------------------
        public CustomersCopyWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();

            // The parent passes in its own config, and the common load and close steps use it.
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
        }
        //----------------------------------------------------------------------
        #region 폼 기본 이벤트
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // On a failed common load the window closes before any combo is filled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }
            InitControls();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifiers presses save, and the key is marked handled.
            if (e.Key == Key.F2)
            {
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    ControlsUtil.PerformClick(btnSave);
                    e.Handled = true;
                }
            }
        }
        #endregion
        //----------------------------------------------------------------------
        #region 컨트롤 이벤트

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The office code is stored before the storehouse check, so m_iOcode changes even when
            // the save stops on an empty storehouse list.
            m_iOcode = (int)(cmbOffice.SelectedValue);
            if(cmbStorehouse.Items.Count == 0)
            {
                // With no storehouses, a message is shown and the dialog stays open.
                MsgBox.ShowInformation(Properties.Resources.Str04531);
                return;
            }
            m_iScode = (int)(cmbStorehouse.SelectedValue);
            // Setting DialogResult to true closes a window shown with ShowDialog, and the caller
            // then reads m_iOcode and m_iScode.
            DialogResult = true;
        }

        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        private bool InitControls()
        {
            // 영업부
            FillComboBoxUtil.Fill(cmbOffice
                                , OfficesTable.GetFillComboBoxData(false ,0 ,"")
                                , FillComboBoxUtil.TopItemType.NONE
                                , GVar.LoginUser.OfficeCode);
            // An admin whose user ID, ignoring case, is "admin" always gets an editable office
            // combo. Everyone else depends on the permission check.
            if (GVar.LoginUser.IsAdmin == true && GVar.LoginUser.UserID.ToLower() == "admin")
            {
                cmbOffice.IsEnabled = true;
            }
            else
            {
                //< 230720 고객전체조회(OfficesChanged) 권한 확인 START
                if (GVar.Auth.CheckAuth("CustomersCopyWindow_OfficesChanged", AuthorityType.VIEW_OR_USE, false, true, false) == true)
                {
                    // Users with the office-change permission may pick another office. Otherwise
                    // the combo stays fixed on the login user's office.
                    cmbOffice.IsEnabled = true;
                }
                else
                {
                    cmbOffice.IsEnabled = false;
                }
                //> 230720 고객전체조회(OfficesChanged) 권한 확인 END
            }

            // 창고
            FillComboBoxUtil.Fill(cmbStorehouse
                                , StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice.SelectedValue.ToString()), "")
                                , FillComboBoxUtil.TopItemType.NONE
                                , null);
            //< 창고 콤보박스 숨기기
            if (GVar.Db.DbUser == "dbuser_alpha" || GVar.Db.DbUser == "dbuser_beta")
            {
                // The storehouse panel is made visible only for these two database users.
                // Otherwise it keeps the visibility set in the markup.
                spStoreHouse.Visibility = Visibility.Visible;
            }
            return true;
        }
        private bool IsValid()
        {
            return true;
        }
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first selection made while filling the combo has no removed items and is
            // skipped, because InitControls already loads that office's storehouses.
            if (e.RemovedItems.Count == 0) return;      // 이전 선택된 코드가 없으면 skip

            // Reloads the storehouses for the newly chosen office, with no preselected item.
            FillComboBoxUtil.Fill(cmbStorehouse
                                , StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice.SelectedValue.ToString()), "")
                                , FillComboBoxUtil.TopItemType.NONE
                                , null);
        }

        #endregion
    }
}
