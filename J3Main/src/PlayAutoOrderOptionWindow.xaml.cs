/*
 * Edits the PlayAuto order-processing options and the product that delivery fees are mapped to. On
 * load, four settings are read into the controls through OptionWindowHelper. The current delivery
 * mapping row for m_PlayAutoKey is read from playauto_prod. Saving first checks IsChanged and then
 * writes the settings. It inserts, updates or deletes the mapping row depending on the chosen
 * product, and returns that product through sRetPcode and sRetPname with DialogResult true.
 */
using System.Data;
using System.Windows;
using System.Windows.Input;
using J3Main.Modules;
using System;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.Properties;
using MjLib;

namespace J3Main
{
	/// <summary>
	/// PlayAutoOrderOptionWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class PlayAutoOrderOptionWindow : Window
    {
        #region 필드

        /// <summary>
        /// Returns the chosen delivery product code, with -1 meaning none. IsChanged also compares
        /// against it, so a value preset by the caller acts as the baseline.
        /// </summary>
        public int sRetPcode = -1;
        public string sRetPname = string.Empty;

        private OptionWindowHelper m_helper;
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Set to true after any mapping insert, update or delete that the database accepts.
        /// </summary>
        private bool m_ChangeYn = false;

		/// <summary>
		/// Must be set before the window loads, because the mapping query and every mapping write
		/// use it as pt_kcode.
		/// </summary>
		public int m_PlayAutoKey;

        /// <summary>
        /// The mapping row read on load: column 0 is pcode and column 1 is the product name.
        /// </summary>
        private DataTable m_dt;

        #endregion


        #region 생성자, 소멸자

        public PlayAutoOrderOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();
            m_helper = new OptionWindowHelper(_cfgForm);
            this.m_cfgForm = _cfgForm;
            m_ChangeYn = false;
        }

        #endregion


        #region 윈도우 이벤트

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            ProductFindWindow.Params parms = new ProductFindWindow.Params("");
            parms.Ocode = GVar.LoginUser.OfficeCode;

            fbPcode_Delivery.Parms = parms;

            InitControls();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, this.m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys saves, the same as clicking Save.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // If nothing differs from the stored values, an information message is shown and
            // nothing is saved.
            if (IsChanged() == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            if (SaveSettings() == false)
                return;

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC,this.Owner,false);

            // An empty code returns -1; otherwise the code must parse as an int. For example,
            // "1203" gives 1203.
            this.sRetPcode = fbPcode_Delivery.Code != "" ? int.Parse(fbPcode_Delivery.Code) : -1;
            this.sRetPname = fbPcode_Delivery.Text;

            // DialogResult is set only after a save, so closing through btnClose leaves it unset.
            this.DialogResult = true;
        }

		private void btnClose_Click( object sender, RoutedEventArgs e )
		{
			this.Close();
		}

        #endregion


        #region 초기화

        private bool InitControls()
        {
            this.Cursor = Cursors.Wait;

			LoadSettings();	
			
            this.Cursor = Cursors.Arrow;
            return true;
        }

        #endregion


        #region 설정 로드 / 검사 / 저장

        private void LoadSettings()
        {
            m_helper.LoadSettingComboBoxIndex(cmbDeliveryYN, "플레이오토_배송비전표처리여부");
            m_helper.LoadSettingCheckBox(chkDelivery, "플레이오토_배송비임의상품처리여부");
            m_helper.LoadSettingCheckBox(chkRemarks, "플레이오토_주문매출처리시비고입력");
            m_helper.LoadSettingCheckBox(chkSenderNo, "플레이오토_전표비고에송장번호입력");

            m_dt = GetPlayAutoKeyDeliveryItem();
            if (m_dt == null) return;

            // With no mapping row, the product box keeps its blank state.
            if (m_dt.Rows.Count > 0)
            {
                fbPcode_Delivery.SetTextCode(m_dt.Rows[0][0].ToString(), m_dt.Rows[0][1].ToString());
            }
        }

        private bool IsChanged()
        {
            // The combo index is compared with the stored config value, defaulting to 0. Each
            // checkbox is compared with its Tag, which must hold a bool.
            if (Convert.ToInt32(m_cfgForm.GetValue("플레이오토_배송비전표처리여부", "0")) != cmbDeliveryYN.SelectedIndex)
                return true;

            if ((bool)chkDelivery.Tag != chkDelivery.IsChecked)
                return true;

            if ((bool)chkRemarks.Tag != chkRemarks.IsChecked)
                return true;

            if ((bool)chkSenderNo.Tag != chkSenderNo.IsChecked)
                return true;

            // The product is compared both with the row loaded on open and with the return fields.
            // Example: no row loaded, sRetPcode -1, user picks code 55, so this counts as a
            // change.
            if (m_dt.Rows.Count > 0)
            {
                if (m_dt.Rows[0][0].ToString() != fbPcode_Delivery.Code)
                    return true;

                if (m_dt.Rows[0][1].ToString() != fbPcode_Delivery.Text)
                    return true;
            }

            if (sRetPcode == -1 && fbPcode_Delivery.Code != "")
            {
                return true;
            }
            else if (sRetPcode != -1 && fbPcode_Delivery.Code == "")
            {
                return true;
            }
            if (sRetPname != fbPcode_Delivery.Text)
            {
                return true;
            }


			return false;
        }

        private bool IsValid()
        {
            return true;
        }

        private bool SaveSettings()
        {
            if (IsValid() == false) return false;

            m_helper.SaveSettingCheckBox(chkDelivery, "플레이오토_배송비임의상품처리여부");
            m_helper.SaveSettingCheckBox(chkRemarks, "플레이오토_주문매출처리시비고입력");
            m_helper.SaveSettingComboBoxIndex(cmbDeliveryYN, "플레이오토_배송비전표처리여부");
            m_helper.SaveSettingCheckBox(chkSenderNo, "플레이오토_전표비고에송장번호입력");

            // A selected product updates the existing row or inserts one if none was loaded. An
            // empty product deletes the mapping.
            if (fbPcode_Delivery.Code != "")
            {
                if (m_dt.Rows.Count > 0)
                {
                    UpdateMapping();
                }
                else
                {
                    InsertMapping();
                }
            }
            else
            {
                DeleteMapping();
            }

            return true;
        }

        #endregion

        private void fbPcode_Delivery_AfterFind(object sender, bool succ)
        {
            // Clearing the text also clears the code, so the next save deletes the mapping.
            if (fbPcode_Delivery.Text == "")
            {
                fbPcode_Delivery.SetTextCode("", "");
            }
        }

        private void chkDelivery_Checked(object sender, RoutedEventArgs e)
        {

        }

        private DataTable GetPlayAutoKeyDeliveryItem()
        {
            string sql = string.Empty;

            // Joins to product_m for the product name and selects the single row marked by the
            // fixed pt_pname value for this key.
            sql = "SELECT a.pcode, b.name ";
            sql += " FROM playauto_prod as a ";
            sql += " INNER JOIN product_m as b on a.pcode=b.code ";
            sql += " WHERE a.pt_kcode = " + m_PlayAutoKey;
            sql += " AND a.pt_pname = '배송비매핑'";

            return GVar.Db.GetDataTable(sql);
        }

        private bool InsertMapping()
        {
            string sql = string.Empty;

            int pcode;
            // A code that is not numeric writes nothing and returns false.
            if (!int.TryParse(fbPcode_Delivery.Code, out pcode))
                return false;

            // The delivery row stores empty pt_pmcode and pt_opname; it is identified by the fixed
            // pt_pname marker.
            sql = "INSERT INTO `playauto_prod` (`pt_kcode`, `pcode`, `pt_pmcode`, `pt_pname`, `pt_opname`) VALUES";
            sql += " (";
            sql += m_PlayAutoKey.ToString();
            sql += " ," + pcode;
            sql += " , ''";
            sql += " , '배송비매핑'";
            sql += " , ''";
            sql += " )";


            // An insert that affects zero rows counts as failure. Update and delete fail only on a
            // negative result, so an update that matches no rows still succeeds.
            if (GVar.Db.ExecuteNonQuery(sql) <= 0)
                return false;

            m_ChangeYn = true;

            return true;
        }

        private bool UpdateMapping()
        {
            string sql = string.Empty;

            int pcode;
            if (!int.TryParse(fbPcode_Delivery.Code, out pcode))
                return false;

            sql = "UPDATE playauto_prod ";
            sql += " SET pcode = " + pcode;
            sql += " WHERE pt_kcode = " + m_PlayAutoKey;
            sql += "   AND pt_pname = '배송비매핑'";

            if (GVar.Db.ExecuteNonQuerySilent(sql) < 0)
                return false;

            m_ChangeYn = true;

            return true;
        }

        private bool DeleteMapping()
        {
            string sql = string.Empty;

            sql = "";
            sql += "DELETE FROM playauto_prod";
            sql += " WHERE pt_kcode = " + m_PlayAutoKey;
            sql += "   AND pt_pname = '배송비매핑'";

            if (GVar.Db.ExecuteNonQuerySilent(sql) < 0)
                return false;

            m_ChangeYn = true;

            return true;
        }

		private void chkRemarks_Checked( object sender, RoutedEventArgs e )
		{

		}
	}
}
