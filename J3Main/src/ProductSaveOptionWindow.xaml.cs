/*
 * Edits product-management settings in a dialog and offers a separate action that recalculates
 * set-product prices from their components. Loading stores each control's starting value in its
 * Tag, directly or through OptionWindowHelper. IsChanged compares current values against those
 * Tags, except for the VAT radio group, which it compares with the stored setting. IsChanged also
 * raises two flags that btnSave_Click reads after saving to decide whether to show reopen notices.
 * The recalculation button sums component prices per set and ocode in one SQL query and writes
 * them to product_d row by row, with a restricted mode for certain database users.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// 기타설정 창 클래스.
    /// </summary>
    public partial class ProductSaveOptionWindow : Window
    {
        #region 전역변수

        OptionWindowHelper m_helper;
        IConfigManager m_cfgForm;

        /// <summary>
        /// The three VAT radios in a fixed order; loading, saving and GetCheckedRadioButtonTag all
        /// work over this array.
        /// </summary>
        RadioButton[] m_VatRadioArr;

        /// <summary>
        /// Set in Window_Loaded when the connected database user is one of four fixed names; it
        /// makes the set-price recalculation update only the prices flagged in product_d.
        /// </summary>
        bool m_bsf5408 = false;
        /// <summary>
        /// Raised by IsChanged when the profit-rate hide box differs from its loaded state;
        /// btnSave_Click reads it after saving.
        /// </summary>
        bool m_multirate = false;
        /// <summary>
        /// Raised by IsChanged when the multi-price hide box differs from its loaded state;
        /// btnSave_Click reads it after saving.
        /// </summary>
        bool m_bMultiHide = false;
        #endregion
        #region 생성자

        public ProductSaveOptionWindow( IConfigManager _cfgForm )
        {
            InitializeComponent();

            m_helper = new OptionWindowHelper( _cfgForm );
            m_cfgForm = _cfgForm;

            m_VatRadioArr = new RadioButton[] { radioVat1, radioVat2, radioVat3 };

            Title += "(" + Properties.Resources.Str12002 + ")";
        }

        #endregion
        #region Window_Loaded, Window_Closing

        private void Window_Loaded( object sender, RoutedEventArgs e )
        {
            if ( !GMod.WindowLoadedCommon( this, m_cfgForm ) )
            {
                Close();
                return;
            }

            InitControls();

            // This check runs after InitControls and does not affect what is loaded; only
            // btnProdSetChange_Click reads the flag.
            if (GVar.Db.DbUser == "user_a01" || GVar.Db.DbUser == "user_b02" || GVar.Db.DbUser == "user_c03"  || GVar.Db.DbUser == "user_d04")
            {
                m_bsf5408 = true;
            }
        }

        private void Window_Closing( object sender, System.ComponentModel.CancelEventArgs e )
        {
            // After a successful save DialogResult is true, which skips the prompt; answering No
            // cancels the close and skips GMod's closing routine.
            if( DialogResult != true )
            {
                if( IsChanged() )
                {
                    if ( MsgBox.ShowYesNo( this, Properties.Resources.MSG_NOT_SAVED_CLOSE ) == MessageBoxResult.No )
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }

            GMod.WindowClosingCommon( this, m_cfgForm );
        }

        private void Window_PreviewKeyDown( object sender, KeyEventArgs e )
        {
            // Only F2 with no modifier triggers Save, and handling it here keeps the key from
            // reaching the focused control.
            if ( e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None )
            {
                btnSave.PerformClick();
                e.Handled = true;
            }
        }

        #endregion
        #region btnSave_Click

        private void btnSave_Click( object sender, RoutedEventArgs e )
        {
            if( !IsChanged() )
            {
                MsgBox.ShowInformation( Properties.Resources.Str00813 );
                return;
            }

            if( !SaveSettings() )
                return;

            FloatMsg.Show( Properties.Resources.MSG_SAVE_SUCC, Owner );

            // The notice appears only when the box is now unchecked (a null IsChecked gives an
            // empty string, not "False") and IsChanged raised the flag; turning the option on
            // shows nothing.
            if(ChkmultirateYn.IsChecked.ToString() =="False" && m_multirate)
            {
                MsgBox.ShowInformation("이익률설정을 변경한 경우 상품등록창을 새로 열어야합니다.");
            }

            // Shown whenever IsChanged raised this flag, whether the box was turned on or off.
            if(m_bMultiHide)
            {
                MsgBox.ShowInformation("다중단가숨김설정은 상품등록창을 새로 열어야 적용됩니다.");
            }

            // Setting DialogResult on a window opened with ShowDialog also closes it, and the true
            // value lets Window_Closing skip its prompt.
            DialogResult = true;
        }

        #endregion

        #region InitControls, LoadSettings

        /// <summary>
        /// 컨트롤들을 초기화한다.
        /// </summary>
        bool InitControls()
        {
            LoadSettings();

            return true;
        }

        /// <summary>
        /// 설정을 읽는다.
        /// </summary>
        void LoadSettings()
        {
            // With AddonSoltelio the default is "0", and no radio Tag matches it, so no button
            // starts checked. Otherwise the default "1" selects radioVat1. IsChanged must use the
            // same default, or an untouched dialog would report a change.
            if (GVar.ConfigDB.AddonSoltelio)
            {
                m_helper.LoadSettingRadioButton(m_VatRadioArr, "상품관리설정_VAT구분", "0");
            }
            else
            {
                m_helper.LoadSettingRadioButton(m_VatRadioArr, "상품관리설정_VAT구분", "1");
            }

            // Stored as "1" or "0"; the Tag keeps the loaded state as IsChanged's baseline.
            ChkAutoUpdateBoruBoxYn.IsChecked = GVar.ConfigDB.GetValue("상품관리설정_볼박스자동계산", "0") == "1";
            ChkAutoUpdateBoruBoxYn.Tag = ChkAutoUpdateBoruBoxYn.IsChecked;

            ChkmultirateYn.IsChecked = GVar.ConfigDB.GetValue("다중단가_이익률숨김", "0") == "1";
            ChkmultirateYn.Tag = ChkmultirateYn.IsChecked;

            // This key is stored as the text "True" or "False", not "1" or "0", and SaveSettings
            // writes the same form; a stored "1" would read back as unchecked.
            chkMultiHide.IsChecked = GVar.ConfigDB.GetValue("상품관리설정_다중단가숨김", "False") == "True";
            chkMultiHide.Tag = chkMultiHide.IsChecked;

            // 설정 로드
            m_helper.LoadSettingComboBoxIndex(cmbStorehousesType, "기본창고기준", "0"); // 0:전체, 1:창고, 2:판매
            
            m_helper.LoadSettingCheckBox(chkShowStorehouses, "상품관리_창고별_재고_확인", false);

            m_helper.LoadSettingComboBoxIndex(cmbStorehousesOfficeType, "상품관리_창고별_재고_확인_사업장", "0"); // 0:내사업장, 1:창고거래
            // The office-type combo is usable only while the per-storehouse stock box is checked;
            // chkShowStorehouses_Click keeps them in step afterwards.
            cmbStorehousesOfficeType.IsEnabled = chkShowStorehouses.IsChecked == true;

            m_helper.LoadSettingCheckBox(chkLoadPlaceAll, "상품관리_모든창고적재위치조회", false);

            m_helper.LoadSettingCheckBox(chkManualView, "상품관리_수동조회", false);

            m_helper.LoadSettingCheckBox(chkLoadplaceColumnAllShow, "상품관리_모든창고적재위치_칼럼표시", false);

            m_helper.LoadSettingCheckBox(chkCheckSpace, "상품관리_검색시공백무시", false);

            // The sort option exists only with this add-on; IsChanged and SaveSettings test the
            // same flag, so the box's Tag is not read when it was not loaded.
            if (GVar.ConfigDB.AddonJejoPro)
            {
                spProdTypeFirstSort.Visibility = Visibility.Visible;
                m_helper.LoadSettingCheckBox(chkProdTypeFirstSort, "상품관리_제조_상품구분우선정렬", false);
            }
        }

        #endregion
        #region IsChanged, IsValid, SaveSettings

        /// <summary>
        /// 변경된 항목이 있는지 여부를 반환한다.
        /// </summary>
        /// <returns></returns>
        bool IsChanged()
        {
            // Checks run in order and return at the first difference, so this box, checked first,
            // always raises its flag when changed.
            if ((bool)ChkmultirateYn.Tag != ChkmultirateYn.IsChecked)
            {
                m_multirate = true;
                return true;
            }

            if (GVar.ConfigDB.AddonSoltelio)
            {
                // The VAT group has no Tag baseline; it is compared with the stored value using
                // the same default that LoadSettings used.
                if (m_cfgForm.GetValue("상품관리설정_VAT구분", "0") != ControlsUtil.GetCheckedRadioButtonTag(m_VatRadioArr))
                {
                    return true;
                }
            }
            else
            {
                if (m_cfgForm.GetValue("상품관리설정_VAT구분", "1") != ControlsUtil.GetCheckedRadioButtonTag(m_VatRadioArr))
                {
                    return true;
                }
            }

            if ((bool)ChkAutoUpdateBoruBoxYn.Tag != ChkAutoUpdateBoruBoxYn.IsChecked)
            {
                return true;
            }

            // Because the method returns at the first difference, m_bMultiHide is raised here only
            // when every check above found no change.
            if ((bool)chkMultiHide.Tag != chkMultiHide.IsChecked)
            {
                m_bMultiHide = true;
                return true;
            }

            // These combo Tags are unboxed as int, so they must hold an int, not the index as
            // text.
            if (((int)cmbStorehousesType.Tag) != cmbStorehousesType.SelectedIndex)
            {
                return true;
            }

            if ((bool)chkShowStorehouses.Tag != chkShowStorehouses.IsChecked)
            {
                return true;
            }

            if (((int)cmbStorehousesOfficeType.Tag) != cmbStorehousesOfficeType.SelectedIndex)
            {
                return true;
            }

            if ((bool)chkLoadPlaceAll.Tag != chkLoadPlaceAll.IsChecked)
            {
                return true;
            }

            if ((bool)chkManualView.Tag != chkManualView.IsChecked)
            {
                return true;
            }

            if ((bool)chkLoadplaceColumnAllShow.Tag != chkLoadplaceColumnAllShow.IsChecked)
            {
                return true;
            }

            if ((bool)chkCheckSpace.Tag != chkCheckSpace.IsChecked)
            {
                return true;
            }

            if (GVar.ConfigDB.AddonJejoPro)
            {
                if ((bool)chkProdTypeFirstSort.Tag != chkProdTypeFirstSort.IsChecked)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 입력 값이 모두 유효한지 여부를 반환한다.
        /// </summary>
        /// <returns></returns>
        bool IsValid()
        {
            return true;
        }

        bool SaveSettings()
        {
            if( !IsValid() )
                return false;

            // VAT 구분
            m_helper.SaveSettingRadioButton( m_VatRadioArr, "상품관리설정_VAT구분" );
            // These three keys are written directly in the formats LoadSettings reads: "1" or "0"
            // for the first two, "True" or "False" for the third.
            GVar.ConfigDB.SetValue("상품관리설정_볼박스자동계산", ChkAutoUpdateBoruBoxYn.IsChecked == true ? "1" : "0");

            GVar.ConfigDB.SetValue("다중단가_이익률숨김", ChkmultirateYn.IsChecked == true ? "1" : "0");

            GVar.ConfigDB.SetValue("상품관리설정_다중단가숨김", chkMultiHide.IsChecked == true ? "True" : "False");

            // 기본 창고 기준
            m_helper.SaveSettingComboBoxIndex(cmbStorehousesType, "기본창고기준"); // 0:전체, 1:창고, 2:판매

            m_helper.SaveSettingCheckBox(chkShowStorehouses, "상품관리_창고별_재고_확인"); // 0 : 숨김, 1 : 보임

            m_helper.SaveSettingComboBoxIndex(cmbStorehousesOfficeType, "상품관리_창고별_재고_확인_사업장"); // 0:내사업장, 1:창고거래

            m_helper.SaveSettingCheckBox(chkLoadPlaceAll, "상품관리_모든창고적재위치조회");

            m_helper.SaveSettingCheckBox(chkManualView, "상품관리_수동조회");

            m_helper.SaveSettingCheckBox(chkLoadplaceColumnAllShow, "상품관리_모든창고적재위치_칼럼표시");

            m_helper.SaveSettingCheckBox(chkCheckSpace, "상품관리_검색시공백무시");

            // Saved only when the add-on shows the box, matching LoadSettings.
            if (GVar.ConfigDB.AddonJejoPro)
            {
                m_helper.SaveSettingCheckBox(chkProdTypeFirstSort, "상품관리_제조_상품구분우선정렬");
            }

            return true;
        }
        #endregion

        private void bntHelpmark_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str06647, GMod.GetApplicationProductName());
        }

        /// <summary>
        /// 쿼리에 넣을 숫자 값을 고정된 형식의 숫자 문자열로 변환한다.
        /// </summary>
        static string ToSqlNumber(object value)
        {
            // The invariant culture with NumberStyles.Number accepts a sign, whitespace, thousands
            // separators and a decimal point, and the result is written back without separators;
            // for example "1,250.50" becomes "1250.50". A null or DBNull value converts to an
            // empty string, fails to parse and yields the literal NULL.
            decimal number;
            if (decimal.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Number, CultureInfo.InvariantCulture, out number))
                return number.ToString(CultureInfo.InvariantCulture);

            return "NULL";
        }

        private void btnProdSetChange_Click(object sender, RoutedEventArgs e)
        {
            DataTable dt;

            DataTable dtt = new DataTable();

            String strSQL = String.Empty;

            // The inner query pairs every product_set component with each product_d row of the
            // child product, skipping parents whose product_m set_yn is 2, and multiplies the
            // child's prices by child_qty; the outer query sums them per ocode and set. For
            // example, components of 2 × (sale 1000, buy 600) and 1 × (sale 500, buy 300) under
            // one ocode give sale 2500 and buy 1500.
            strSQL = "SELECT a.ocode, a.setcode, SUM(a.saleprice) AS saleprice, SUM(a.buyprice) AS buyprice";
            strSQL+= " FROM (";
            strSQL+= " SELECT b.ocode, a.parent_pcode AS setcode, b.pcode, a.child_qty, b.buyprice * a.child_qty AS buyprice, b.saleprice * a.child_qty AS saleprice";
            strSQL+= " FROM (( product_set AS a";
            strSQL+= " INNER JOIN product_d AS b ON a.child_pcode = b.pcode )";
            strSQL+= " INNER JOIN product_m AS m ON a.parent_pcode = m.code )";
            strSQL+= " WHERE m.set_yn <> 2";
            strSQL+=") AS a";
            strSQL+= " GROUP BY a.ocode, a.setcode";
	        strSQL+= " ORDER BY a.setcode, a.ocode";

            dt = GVar.Db.GetDataTable(strSQL, true);

            // With no set rows there is nothing to update, so the user is not asked to confirm.
            if(dt.Rows.Count ==0)
            {
                dt.Dispose();
                return;
            }

            // In the restricted mode, the product_d rows with salepriceauto or buypriceauto equal
            // to 1 are loaded once up front; otherwise dtt stays an empty table.
            if (m_bsf5408)
            {
                strSQL = " SELECT pcode, ocode, salepriceauto, buypriceauto ";
                strSQL += " FROM product_d";
                strSQL += " WHERE salepriceauto = 1 OR buypriceauto = 1 ";

                dtt = GVar.Db.GetDataTable(strSQL, true);
            }

            // Confirmation comes after both queries, so declining still runs the reads but writes
            // nothing.
            if (MsgBox.ShowYesNo(Properties.Resources.Str06650, Properties.Resources.Str06652, true) == MessageBoxResult.No)
            {
                dt.Dispose();
                return;
            }

            ProgressDialog prg = new ProgressDialog();

            // The progress maximum is the row count, and it advances once per row, including rows
            // that end up not updated.
            prg.Show(Owner, Properties.Resources.Str06653, dt.Rows.Count);
            
            foreach (DataRow dr in dt.Rows)
            {
                bool b_exist = false;
                bool b_saleauto = false;
                bool b_buyauto = false;
                if (m_bsf5408)
                {
                    if (dtt.Rows.Count > 0)
                    {
                        // The set's own product_d row for this ocode is looked up in memory; its
                        // flags decide which prices change, and a set with no matching row is
                        // skipped.
                        DataRow[] drr  = dtt.Select(" pcode = " + ToSqlNumber(dr["setcode"]) + " AND ocode = " + ToSqlNumber(dr["ocode"]));
                        {
                            if(drr.Length >0)
                            {
                                b_exist = true;
                                if (drr[0]["salepriceauto"].ToString() == "1") b_saleauto = true;
                                if (drr[0]["buypriceauto"].ToString() == "1") b_buyauto = true;
                            }
                        }                      
                    }
                }
                else
                {
                    b_exist = true;
                }
                
                if (b_exist)
                {
                    // Without the restricted mode every row sets both prices; with it, only the
                    // flagged prices are set, and the comma is added only when both are present.
                    strSQL = "UPDATE product_d set";
                    if (m_bsf5408 == true)
                    {
                        if (b_saleauto)
                        {
                            strSQL = strSQL + " saleprice = " + ToSqlNumber(dr["saleprice"]);
                        }
                        if (b_buyauto)
                        {
                            if(b_saleauto)
                            {
                                strSQL += " , ";
                            }
                            strSQL = strSQL + " buyprice = " + ToSqlNumber(dr["buyprice"]);
                        }
                    }
                    else
                    {
                        strSQL = strSQL + " saleprice = " + ToSqlNumber(dr["saleprice"]);
                        strSQL = strSQL + " , buyprice = " + ToSqlNumber(dr["buyprice"]);
                    }
                    // The target is the set product's own product_d row for the same ocode.
                    strSQL = strSQL + " WHERE ocode = " + ToSqlNumber(dr["ocode"]);
                    strSQL = strSQL + " AND pcode = " + ToSqlNumber(dr["setcode"]);

                    GVar.Db.ExecuteNonQuery(strSQL);
                }
                prg.Increase();
            }
            prg.Close();
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner);
            // Closes the dialog with true, so Window_Closing skips the unsaved-changes prompt even
            // if options were edited.
            DialogResult = true;
        }

        private void chkShowStorehouses_Click(object sender, RoutedEventArgs e)
        {
            // Applies the enable rule from LoadSettings again on every click.
            cmbStorehousesOfficeType.IsEnabled = chkShowStorehouses.IsChecked == true;
        }

        private void bntLoadPlaceAll_Click(object sender, RoutedEventArgs e)
        {
            // Opens a fixed web guide page with the system's default handler.
            System.Diagnostics.Process.Start("http://vendor.example/manage/guide_view.php?code=98");
        }

        private void bntManualView_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("화면 로드 시 자동으로 조회되지 않고 \r\n조회버튼을 눌러야 조회될 수 있는 기능입니다.", Properties.Resources.Str01055);
        }

        private void chkManualView_MouseMove(object sender, MouseEventArgs e)
        {
            // Passes the control and a fixed reference number to GMod on every mouse move over it.
            GMod.MsgDevelopmentNumber(sender, "#21815");
        }

        private void bntCheckSpace_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("상품관리 화면 통합검색 시 \r\n공백을 무시하고 조회할 수 있는 기능입니다.", Properties.Resources.Str01055);
        }

        private void chkCheckSpace_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#22110");
        }
    }
}
