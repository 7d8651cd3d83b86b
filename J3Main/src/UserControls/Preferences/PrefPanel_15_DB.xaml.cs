/*
 * Preferences panel for two slip advertising check boxes and two free-text advertising lines, kept
 * in a database-backed options store. LoadSettings reads the four values from GVar.ConfigDB and
 * copies each into its control's Tag. IsChanged compares the current control state against those
 * Tags, and Save writes all four to the Options instance passed to the constructor. LoadSettings
 * must run before IsChanged, because an unset Tag cannot be cast to Boolean or converted with
 * ToString. The direct-input check box also shows or hides the two text rows, both on load and on
 * click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

using MjLib;
using MjLib.DB;

using MjWpfControls;

using J3Main.DbObject;
using J3Main.BaseClasses;    /////// IPrferences
using Options = CallaVel.DbObject.Options;


namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// Interaction logic for PrefPanel_15_DB.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class PrefPanel_15_DB : UserControl, IPreferences
    {
        #region 변수 선언
        private Options m_configDB;

        /// <summary>
        /// Static handle to the most recently constructed panel; each constructor call overwrites
        /// it, so with several instances only the last one is reachable here.
        /// </summary>
        public static PrefPanel_15_DB PrintOptionControl;
        #endregion 변수 선언

        public PrefPanel_15_DB(Options _configDB)
        {
            InitializeComponent();
            PrintOptionControl = this;
            m_configDB = _configDB;
            // Both advertising sections are shown only when GMod.IsRalnetiaOffice() returns true.
            // Otherwise they stay collapsed, though their values are still loaded and saved.
            if (GMod.IsRalnetiaOffice() == true)
            {
                spMjView.Visibility = Visibility.Visible;
                spMjEdit.Visibility = Visibility.Visible;
            }
            else
            {
                spMjView.Visibility = Visibility.Collapsed;
                spMjEdit.Visibility = Visibility.Collapsed;
            }

        }

        /// <summary>
        /// 유효성 체크
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// 값 변경 여부
        /// </summary>
        /// <returns></returns>
        public bool IsChanged()
        {
            if ((Boolean)chkSlipBottomMjView.Tag != chkSlipBottomMjView.IsChecked)
            {
                return true;

            }

            if ((Boolean)chkSlipBottomMjEdit.Tag != chkSlipBottomMjEdit.IsChecked)
            {
                return true;

            }

            // Text boxes compare as plain strings, so editing a line and then typing the original
            // text back counts as unchanged again.
            if ((txtSlipBottomMj_From.Tag).ToString() != txtSlipBottomMj_From.Text)
            {
                return true;
            }

            if (txtSlipBottomMj_To.Tag.ToString() != txtSlipBottomMj_To.Text)
            {
                return true;
            }


            return false;
        }

        /// <summary>
        /// 설정을 저장
        /// </summary>
        public void Save()
        {
            // Every value is written on each Save, whether or not it changed; the check boxes are
            // stored as the "True"/"False" text that Boolean.Parse in LoadSettings reads back.
            m_configDB.SetValue("엠제이광고표시안함", chkSlipBottomMjView.IsChecked.ToString());
            m_configDB.SetValue("엠제이광고직접입력", chkSlipBottomMjEdit.IsChecked.ToString());

            // 디비에 저장
            m_configDB.SetValue("명세표광고_공급자", txtSlipBottomMj_From.Text);
            m_configDB.SetValue("명세표광고_공급받는자", txtSlipBottomMj_To.Text);

        }

        /// <summary>
        /// 설정을 로딩
        /// </summary>
        public void LoadSettings()
        {

            // Boolean.Parse accepts only true or false text, ignoring case and surrounding white
            // space, so any other stored value throws FormatException; "False" is the fallback
            // passed to GetValue.
            chkSlipBottomMjView.IsChecked = Boolean.Parse(GVar.ConfigDB.GetValue("엠제이광고표시안함", "False"));
            chkSlipBottomMjView.Tag = (chkSlipBottomMjView.IsChecked);
            PrefPanelHelper.DisplayDefaultIndicator(chkSlipBottomMjView, false);

            chkSlipBottomMjEdit.IsChecked = Boolean.Parse(GVar.ConfigDB.GetValue("엠제이광고직접입력", "False"));
            chkSlipBottomMjEdit.Tag = (chkSlipBottomMjEdit.IsChecked);
            PrefPanelHelper.DisplayDefaultIndicator(chkSlipBottomMjEdit, false);

            //--명세표 메모
            txtSlipBottomMj_From.Text = GVar.ConfigDB.GetValue("명세표광고_공급자", "");
            txtSlipBottomMj_From.Tag = txtSlipBottomMj_From.Text;
            txtSlipBottomMj_To.Text = GVar.ConfigDB.GetValue("명세표광고_공급받는자", "");
            txtSlipBottomMj_To.Tag = txtSlipBottomMj_To.Text;

            // Repeats the logic of chkSlipBottomMjEdit_Click so the text rows already match the
            // loaded state before the user clicks anything.
            if (chkSlipBottomMjEdit.IsChecked == true)
            {
                dpSlipBottomMj_From.Visibility = Visibility.Visible;
                dpSlipBottomMj_To.Visibility = Visibility.Visible;
            }
            else
            {
                dpSlipBottomMj_From.Visibility = Visibility.Collapsed;
                dpSlipBottomMj_To.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Reveals only the view section and leaves spMjEdit as the constructor set it.
        /// </summary>
        public void ShowADCheck()
        {
            spMjView.Visibility = Visibility.Visible;
        }

        // 광고직접입력 선택 여부에 따라 입력 컨트롤 표시/숨김
        private void chkSlipBottomMjEdit_Click(object sender, RoutedEventArgs e)
        {
            if (chkSlipBottomMjEdit.IsChecked == true)
            {
                dpSlipBottomMj_From.Visibility = Visibility.Visible;
                dpSlipBottomMj_To.Visibility = Visibility.Visible;
            }
            else
            {
                dpSlipBottomMj_From.Visibility = Visibility.Collapsed;
                dpSlipBottomMj_To.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Each mouse move over the check box passes the sender and a fixed tag string to
        /// GMod.MsgDevelopmentNumber.
        /// </summary>
        private void chkSlipBottomMjEdit_MouseMove(object sender, MouseEventArgs e)
        {

            GMod.MsgDevelopmentNumber(sender, "#18646");

        }
    }

}
