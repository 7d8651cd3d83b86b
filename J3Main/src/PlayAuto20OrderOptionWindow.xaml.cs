/*
 * Edits the order-processing options for one PlayAuto 2.0 link, identified by the public
 * m_PlayAutoKey that the caller sets before showing the window. On load, LoadSettings copies each
 * stored option into a control and also into that control's Tag, so IsChanged can compare current
 * values against what was loaded. The delivery-fee product mapping comes from a marker row in
 * playauto20_prod, and the linked-storehouse list comes from a semicolon-separated config string.
 * Saving writes the options back, inserts, updates or deletes the mapping row depending on the
 * picker and the loaded row, and rewrites the storehouse list when stock linking is on.
 * m_bStoreChange tracks storehouse edits, which Close also writes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main.Modules;

using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// PlayAuto20OrderOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PlayAuto20OrderOptionWindow : System.Windows.Window
    {
        OptionWindowHelper m_helper;
        IConfigManager m_cfgForm;
        bool m_ChangeYn;
        /// <summary>
        /// The mapping SQL uses this key in its WHERE clauses, so the caller must assign it before
        /// the window is shown; otherwise it stays 0.
        /// </summary>
        public int m_PlayAutoKey;       //부모가 인덱스KEY를 보니시는 곳이다.
        /// <summary>
        /// Delivery mapping row loaded at startup (column 0 product code, column 1 name); null or
        /// no rows means no mapping exists, which makes SaveSettings insert rather than update.
        /// </summary>
        DataTable m_dt;
        /// <summary>
        /// Read by the caller after DialogResult is true; -1 and an empty name mean no delivery
        /// product. IsChanged also compares against these, and they keep these defaults until a
        /// successful save.
        /// </summary>
        public int sRetPcode = -1;
        public string sRetPname = string.Empty;
        CallaVel.DbObject.Options m_configDB;
        /// <summary>
        /// Raw stored storehouse list in the form "code|use;code|use;".
        /// </summary>
        String m_sList = String.Empty;
        /// <summary>
        /// One row per storehouse (scode, sname, useyn), bound to dataGrid.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// Set when the grid's use column is edited or no list has been stored yet; cleared by
        /// Save_StoreHouses.
        /// </summary>
        bool m_bStoreChange;


        /// <summary>
        /// Holds two config stores: the global ConfigDB for most options, and _cfgForm for the
        /// settings-lock key and the shared load and close routines.
        /// </summary>
        public PlayAuto20OrderOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();

            m_helper = new OptionWindowHelper(_cfgForm);
            this.m_cfgForm = _cfgForm;
            this.m_ChangeYn = false;
            this.m_configDB = GVar.ConfigDB;
        }

        #region Form Event Methods
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
			// If the shared load routine rejects the window, it closes before any control is
			// filled.
			if(!GMod.WindowLoadedCommon(this, this.m_cfgForm))
			{
				Close();
				return;
			}

            // Limits the delivery-product lookup to the logged-in user's office.
            fbPcode_Delivery.Parms = new ProductFindWindow.Params("")
            {
                Ocode = GVar.LoginUser.OfficeCode
            };
			
            InitControls();

            // Refresh_Sheet returns at once unless stock linking is checked, so this reloads the
            // storehouse grid only in that case.
            Refresh_Sheet();

        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
			GMod.WindowClosingCommon(this, this.m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier raises the Save button's click, so it goes through the same
            // change check and save path.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                J3Main.Modules.ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }
        #endregion

        #region Event Methods
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // When nothing differs from the loaded values, only an information message is shown
            // and the dialog stays open.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            if (!SaveSettings())
            {
                return;
            }

            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false);

            // An empty picker code becomes -1; any other code is parsed as an integer for the
            // caller.
            sRetPcode = (fbPcode_Delivery.Code != "" ? Convert.ToInt32(fbPcode_Delivery.Code) : -1);
            sRetPname = fbPcode_Delivery.Text;

            // Setting DialogResult closes the modal window and makes ShowDialog return true.
            this.DialogResult = true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Pending storehouse edits are written to config on close even without Save, while the
            // other options are not saved.
            if (m_bStoreChange) Save_StoreHouses();

            Close();
        }

        private void fbPcode_Delivery_AfterFind(object sender, bool succ)
        {
            if (fbPcode_Delivery.Text == "")
            {
                // FindBox는 값 제거 시 이전 코드값 그대로 두는 경우가 있다.
                // Code를 초기화 시켜 저장 로직이 항상 작동 되도록 한다.
                fbPcode_Delivery.SetTextCode("", "");
            }
        }

        private void chkDelivery_Checked(object sender, RoutedEventArgs e)
        {

        }

        private bool InitControls()
        {
            this.Cursor = Cursors.Wait;

            LoadSettings();

            this.Cursor = Cursors.Arrow;
            return true;
        }

        private void LoadSettings()
        {
            // Each option is read twice: once into the control and once as the raw string into
            // Tag, which IsChanged parses back as the baseline. Combo values are item indexes, so
            // a stored "1" selects the second item.
            cmbDeliveryYN.SelectedIndex = GMod.ConvertToInt(m_configDB.GetValue("플레이오토20_배송비전표처리여부", "0"));
            cmbDeliveryYN.Tag = m_configDB.GetValue("플레이오토20_배송비전표처리여부", "0");

            // Convert.ToBoolean accepts only "True" or "False" in any letter case, so the stored
            // strings must be in that form.
            chkDelivery.IsChecked = Convert.ToBoolean(m_configDB.GetValue("플레이오토20_배송비임의상품처리여부", "false"));
            chkDelivery.Tag = m_configDB.GetValue("플레이오토20_배송비임의상품처리여부", "false");

            chkRemarks.IsChecked = Convert.ToBoolean(m_configDB.GetValue("플레이오토20_주문매출처리시비고입력", "false"));
            chkRemarks.Tag = m_configDB.GetValue("플레이오토20_주문매출처리시비고입력", "false");

            chkSenderNo.IsChecked = Convert.ToBoolean(m_configDB.GetValue("플레이오토20_전표비고에송장번호입력", "false"));
            chkSenderNo.Tag = m_configDB.GetValue("플레이오토20_전표비고에송장번호입력", "false");

            //재고연동
            chkStock.IsChecked = Convert.ToBoolean(m_configDB.GetValue("플레이오토20_재고연동", "false"));
            chkStock.Tag = m_configDB.GetValue("플레이오토20_재고연동", "false");

            chkReceiveSkip.IsChecked = Convert.ToBoolean(m_configDB.GetValue("플레이오토20_입금처리생략", "false"));
            chkReceiveSkip.Tag = m_configDB.GetValue("플레이오토20_입금처리생략", "false");

            chkBundle.IsChecked = Convert.ToBoolean(m_configDB.GetValue("플레이오토20_묶음번호동일전표처리", "false"));
            chkBundle.Tag = m_configDB.GetValue("플레이오토20_묶음번호동일전표처리", "false");

            // The lock box is loaded through the helper built on _cfgForm, and SaveSettings writes
            // it through m_cfgForm. IsChanged compares against chkSetLock.Tag, so whatever the
            // helper leaves in Tag is the baseline.
            m_helper.LoadSettingCheckBox(chkSetLock, "플레이오토20_설정잠금");
            cmbStandardQty.SelectedIndex = GMod.ConvertToInt(m_configDB.GetValue("플레이오토20_주문매출처리기준수량", "0"));
            cmbStandardQty.Tag = m_configDB.GetValue("플레이오토20_주문매출처리기준수량", "0");

            chkApplyDC.IsChecked = Convert.ToBoolean(m_configDB.GetValue("플레이오토20_할인적용", "false"));
            chkApplyDC.Tag = m_configDB.GetValue("플레이오토20_할인적용", "false");

            #region Priv exc.
            // The discount option is enabled only when this office's stored price-sync mode equals
            // 1; otherwise its enabled state stays as the markup sets it.
            if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("플레이오토단가동기화방식" + GVar.LoginUser.OfficeCode, "0")) == 1)
            {

                chkApplyDC.IsEnabled = true;
            }


            // While the lock is on, the delivery, other-options and stock groups are disabled, the
            // same three groups that chkSetLock_Click toggles.
            if (chkSetLock.IsChecked == true)
            {
                grbDelivery.IsEnabled = false;
                grbEtc.IsEnabled = false;
                grbStock.IsEnabled = false;
            }

            chkApplyDC.IsChecked = Convert.ToBoolean(m_configDB.GetValue("플레이오토20_할인적용", "false"));
            chkApplyDC.Tag = m_configDB.GetValue("플레이오토20_할인적용", "false");
            #endregion

            #region LoAD_WaveOption
            // If the mapping query returns null, the rest of loading is skipped, including the
            // storehouse grid.
            m_dt = GetPlayAutoKeyDeliveryItem();
            if (m_dt == null) return; 

            if (m_dt.Rows.Count > 0)
            {
                // Fills the picker with the mapped product's code and its name from product_m.
                fbPcode_Delivery.SetTextCode(m_dt.Rows[0][0].ToString(), m_dt.Rows[0][1].ToString());
            }
            #endregion

            #region 재고연동
            // 체크여부에 따라 연동창고 목록 노출
            if (chkStock.IsChecked == true)
            {
                // The stock group is shown and its grid loaded only when linking was on at load.
                grbStock.Visibility = Visibility.Visible;
                Refresh_Sheet();
            }

            #endregion
        }


        private bool IsChanged()
        {
            // Combos are compared with the stored config values and check boxes with their Tags;
            // the first difference returns true.
            if (Convert.ToInt32(m_configDB.GetValue("플레이오토20_배송비전표처리여부", "0")) != cmbDeliveryYN.SelectedIndex)
                return true;

            if (Convert.ToBoolean(chkStock.Tag) != chkStock.IsChecked) return true;
            if (Convert.ToBoolean(chkDelivery.Tag) != chkDelivery.IsChecked) return true;
            if (Convert.ToBoolean(chkRemarks.Tag) != chkRemarks.IsChecked) return true;
            if (Convert.ToBoolean(chkSenderNo.Tag) != chkSenderNo.IsChecked) return true;
            if (Convert.ToBoolean(chkReceiveSkip.Tag) != chkReceiveSkip.IsChecked) return true;
            if (Convert.ToBoolean(chkBundle.Tag) != chkBundle.IsChecked) return true;

            if (Convert.ToBoolean(chkSetLock.Tag) != chkSetLock.IsChecked) return true;
            if (Convert.ToInt32(m_configDB.GetValue("플레이오토20_주문매출처리기준수량", "0")) != cmbStandardQty.SelectedIndex) return true;
            if (Convert.ToBoolean(chkApplyDC.Tag) != chkApplyDC.IsChecked) return true;

            // The picker is compared with the loaded mapping row only when such a row exists.
            if (m_dt != null && m_dt.Rows.Count > 0)
            {
                if (m_dt.Rows[0][0].ToString() != fbPcode_Delivery.Code) return true;
                if (m_dt.Rows[0][1].ToString() != fbPcode_Delivery.Text) return true;
            }

            // These compare the picker with the return fields, which stay -1 and "" until a save.
            // For example, a loaded mapping with pcode 15 puts "15" in Code while sRetPcode is -1,
            // so this returns true.
            if (sRetPcode == -1 && fbPcode_Delivery.Code != "") return true;
            if (sRetPcode != -1 && fbPcode_Delivery.Code == "") return true;
            if (sRetPname != fbPcode_Delivery.Text) return true;

            // Storehouse edits count as a change even when every option matches.
            if (m_bStoreChange) return true;

            return false;
        }

        private bool IsValid()
        {


            return true;
        }

        private bool SaveSettings()
        {
            if (!IsValid()) return false;

            m_configDB.SetValue("플레이오토20_재고연동", chkStock.IsChecked.ToString());
            m_configDB.SetValue("플레이오토20_배송비임의상품처리여부", chkDelivery.IsChecked.ToString());
            m_configDB.SetValue("플레이오토20_주문매출처리시비고입력", chkRemarks.IsChecked.ToString());
            m_configDB.SetValue("플레이오토20_배송비전표처리여부", cmbDeliveryYN.SelectedIndex.ToString());
            m_configDB.SetValue("플레이오토20_전표비고에송장번호입력", chkSenderNo.IsChecked.ToString());
            m_configDB.SetValue("플레이오토20_입금처리생략", chkReceiveSkip.IsChecked.ToString());
            m_configDB.SetValue("플레이오토20_묶음번호동일전표처리", chkBundle.IsChecked.ToString());
            // The lock key goes to the form config rather than the global ConfigDB, matching how
            // it is loaded.
            m_cfgForm.SetValue("플레이오토20_설정잠금", chkSetLock.IsChecked.ToString());
            m_configDB.SetValue("플레이오토20_주문매출처리기준수량", cmbStandardQty.SelectedIndex.ToString());
            m_configDB.SetValue("플레이오토20_할인적용", chkApplyDC.IsChecked.ToString());

            #region --- Delivery용 전표
            // With a picker code, the row is updated if one was loaded and inserted otherwise; an
            // empty code deletes the mapping row.
            if (fbPcode_Delivery.Code != "")
            {
                if (m_dt != null && m_dt.Rows.Count > 0)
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
            #endregion

            #region 재고 연동창고
            // The storehouse list is rewritten only while stock linking is on.
            if (chkStock.IsChecked == true) Save_StoreHouses();
            #endregion
            return true;
        }



        #endregion

        #region Delivery Processing

        /// <summary>
        /// 배송비 매핑값을 가져오는 함수
        /// </summary>
        /// <returns></returns>
        private System.Data.DataTable GetPlayAutoKeyDeliveryItem()
        {
            // Joins product_m to return the product name, and the marker name in pt_prod_name
            // picks out the delivery row for this link key.
            string sql = "SELECT a.pcode, b.name ";
            sql += " FROM playauto20_prod as a ";
            sql += " INNER JOIN product_m as b on a.pcode=b.code ";
            sql += string.Format(" WHERE a.pt_kcode = {0}", m_PlayAutoKey);
            sql += " AND a.pt_prod_name = '배송비매핑'";

            return GVar.Db.GetDataTable(sql);
        }

        /// <summary>
        /// 배송비 매핑값 넣는 함수
        /// </summary>
        /// <returns></returns>
        private bool InsertMapping()
        {
            string sql = string.Empty;

            int pcode;
            // A non-numeric code returns false without touching the table.
            if (!int.TryParse(fbPcode_Delivery.Code, out pcode)) return false;

            // The mapping row is told apart from product rows by the fixed pt_prod_name marker,
            // with an empty product number and SKU.
            sql = "INSERT INTO `playauto20_prod` (`pt_kcode`, `pcode`, `pt_prod_no`, `pt_prod_name`, `pt_sku_cd`) VALUES";
            sql += " (";
            sql += m_PlayAutoKey.ToString();
            sql += " ," + pcode.ToString();

            //pt_prod_no
            sql += " , ''";

            //pt_prod_name
            sql += " , '배송비매핑'";

            //pt_sku_cd
            sql += " , ''";
            sql += " )";

            // Zero affected rows counts as failure, and m_ChangeYn stays unchanged.
            if (GVar.Db.ExecuteNonQuery(sql) <= 0) return false;

            m_ChangeYn = true;
            return true;
        }

        /// <summary>
        /// 배송비 매핑값 업데이트
        /// </summary>
        /// <returns></returns>
        private bool UpdateMapping()
        {
            string sql = string.Empty;

            int pcode;
            if (!int.TryParse(fbPcode_Delivery.Code, out pcode)) return false;

            sql = "UPDATE playauto20_prod ";
            sql += " SET pcode = " + pcode.ToString();
            sql += string.Format(" WHERE pt_kcode = {0}", m_PlayAutoKey);
            sql += "   AND pt_prod_name = '배송비매핑'";

            // Only a negative result counts as failure, so an update that matches no row still
            // returns true.
            if (GVar.Db.ExecuteNonQuerySilent(sql) < 0) return false;
            m_ChangeYn = true;
            return true;
        }

        /// <summary>
        /// 배송비 매핑값 삭제
        /// </summary>
        /// <returns></returns>
        private bool DeleteMapping()
        {
            string sql = string.Empty;

            sql = "";
            sql += "DELETE FROM playauto20_prod";
            sql += string.Format(" WHERE pt_kcode = {0}", m_PlayAutoKey);
            sql += "   AND pt_prod_name = '배송비매핑'";

            // As with the update, deleting when no mapping row exists still returns true.
            if (GVar.Db.ExecuteNonQuerySilent(sql) < 0) return false;

            m_ChangeYn = true;
            return true;
        }

        #endregion

        #region Stock Processing
        private void Refresh_Sheet()
        {
            if (!chkStock.IsChecked.GetValueOrDefault()) return;

            string sql = string.Empty;

            // Stored entries are separated by ';' and each is "code|use", for example
            // "01|1;02|0;".
            m_sList = m_configDB.GetValue("플레이오토20_재고연동창고", "");
            sql = "SELECT a.code as scode, a.name as sname, 1 as useyn";
            sql += " FROM storehouses as a";

            // With no stored list, the flag is raised so that the defaults shown in the grid are
            // written on save or close.
            if (m_sList == string.Empty)
            {
                m_bStoreChange = true;
            }

            // Every storehouse starts with useyn 1, and matching stored entries then override it.
            m_dtTable = GVar.Db.GetDataTable(sql);

            if (m_dtTable != null)
            {
                // Tracing "01|1;02|0;": the split gives "01|1", "02|0" and a trailing "". The
                // empty entry has one part and is skipped by the Count check, and storehouse 02
                // gets useyn 0.
                string[] array = m_sList.Split(';');
                foreach (DataRow drow in m_dtTable.Rows)      // 조회한 Data의 셀렉트 
                {
                    if (array.Length == 0) break;                 //저장 된 재고연동 창고 목록 
                    for (int i = 0; i < array.Length; i++)        //재고연동 창고 목록과 수집처 Table의 창고 코드가 일치하면 back  
                    {
                        string[] arrayDetail = array[i].Split('|');
                        if (arrayDetail.Length == 0) break;
                        if (arrayDetail.Count() > 1)
                        {
                            string code = arrayDetail[0];
                            string use = arrayDetail[1];

                            if (code == drow["scode"].ToString())
                            {
                                drow["useyn"] = GMod.ConvertToInt(use);
                                // AcceptChanges after each override makes the stored values the
                                // table's baseline rather than pending row edits.
                                this.m_dtTable.AcceptChanges();
                            }
                        }
                    }
                }
            }

            // The grid is bound to the freshly built table each time, so grid edits not yet saved
            // are replaced.
            dataGrid.ItemsSource = m_dtTable;

        }

        private void Save_StoreHouses()
        {
            string sList = string.Empty;
            // Builds the same "code|use;" format that Refresh_Sheet parses. It reads only the
            // first VisibleRowCount rows and skips rows whose use cell is empty.
            for (int row = 0; row < dataGrid.VisibleRowCount; row++)
            {
                if (dataGrid.GetCellValue(row, dataGrid.Columns["useyn"]).ToString() != string.Empty)
                {
                    sList += dataGrid.GetCellValue(row, dataGrid.Columns["scode"]).ToString() + "|";
                    sList += dataGrid.GetCellValue(row, dataGrid.Columns["useyn"]).ToString() + ";";
                }
            }

            // Replaces the whole stored list rather than merging with it.
            m_configDB.SetValue("플레이오토20_재고연동창고", sList);

            m_bStoreChange = false;
        }


        #endregion
        private void chkRemarks_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void btnBundle_Click(object sender, RoutedEventArgs e)
        {
            // Opens an external guide page through the shell's default handler.
            System.Diagnostics.Process.Start("http://vendor.example/manage/guide_view.php?code=72");
        }

        private void dataview_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Only edits to the use column mark the storehouse list as changed.
            if (e.Column != col_useyn)
            {
                return;
            }
            m_bStoreChange = true;
        }


        private void chkStock_Checked(object sender, RoutedEventArgs e)
        {
            // Turning linking on reloads the grid from the stored list, replacing any unsaved grid
            // edits.
            if (chkStock.IsChecked.GetValueOrDefault())
            {
                Refresh_Sheet();
                grbStock.Visibility = Visibility.Visible;
            }
        }



        private void chkStock_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!chkStock.IsChecked.GetValueOrDefault())
            {
                // The group is only hidden; the grid data and the stored list are kept.
                grbStock.Visibility = Visibility.Collapsed;
            }
        }

        private void chkSetLock_Click(object sender, RoutedEventArgs e)
        {
            // The lock takes effect in the window at once, but it is saved only through Save.
            if (chkSetLock.IsChecked == true)
            {
                grbDelivery.IsEnabled = false;
                grbEtc.IsEnabled = false;
                grbStock.IsEnabled = false;
            }
            else
            {
                grbDelivery.IsEnabled = true;
                grbEtc.IsEnabled = true;
                grbStock.IsEnabled = true;
            }
        }
    }
}
