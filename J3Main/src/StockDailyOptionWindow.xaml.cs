/*
 * Options dialog for a daily stock grid that loads checkbox settings and a storehouse selection
 * from the form's config store, lets the user change them, and writes them back on save.
 * Window_Loaded reads each setting and binds this office's storehouses to a multi-select editor.
 * Each checkbox click marks the dialog modified and clears the caller's grid source. btnSave_Click
 * (also fired by F2) persists everything and sets DialogResult, and Window_Closing asks before
 * discarding unsaved changes and then disposes the storehouse table. Two office-filter options are
 * live only when a matching flag in GVar.ConfigDB is "True"; otherwise they stay disabled and
 * unchecked and are never saved.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main.BaseClasses;
using System.Data;

namespace J3Main
{
    /// <summary>
    /// StockDailyOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class StockDailyOptionWindow : Window
    {
        /// <summary>
        /// Per-form settings store; every key written here starts with "일별재고현황_".
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid owned by the caller; this dialog only clears its ItemsSource when an option
        /// changes.
        /// </summary>
        MjWpfControls.MjDataGrid m_Grid;
        bool isCheckedHidePD, isCheckedViewZero, isCheckedViewNoPD, isCheckedViewCategory, isCheckedViewPD,
             isCheckedNoBuyVat, isCheckedProdFilterByOffice, isCheckedProdCategoryFilterByOffice, isCheckedViewAllProd;
        
        /// <summary>
        /// Set by the checkbox clicks and by the storehouse popup closing, and cleared by a
        /// successful save; Window_Closing reads it to decide whether to prompt.
        /// </summary>
        bool isModified;
        OptionWindowHelper m_helper;
        /// <summary>
        /// Storehouse rows (code, name) bound to cmbLoadplaceColumns; this window disposes the
        /// table when it closes.
        /// </summary>
        DataTable m_storehousesLoadplaceTable = null;

        public StockDailyOptionWindow(MjWpfControls.MjDataGrid grid, IConfigManager cfgForm)
        {
            InitializeComponent();

            m_Grid = grid;
            m_cfgForm = cfgForm;

            // The helper wraps the same config manager, so its loads and saves and the direct
            // GetValue/SetValue calls use one store.
            m_helper = new OptionWindowHelper(m_cfgForm);

            // 사업장별지정상품필터 재고관리 적용
            Title = Title
                + "(" + Properties.Resources.Str12002 + ")";
            // The resource text goes on a new line under the existing caption; the category filter
            // checkbox below gets the same suffix.
            chkProdFilterByOffice.Content += "\n(" + Properties.Resources.Str12001 + ")";

            // 사업장별지정상품소분류필터 재고관리 적용
            chkProdCategoryFilterByOffice.Content += "\n(" + Properties.Resources.Str12001 + ")";

        }

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_helper.LoadSettingCheckBox(chkHidePD, "일별재고현황_비관리상품포함", false);
            m_helper.LoadSettingCheckBox(chkViewZero, "일별재고현황_재고0포함", false);
            m_helper.LoadSettingCheckBox(chkViewNoPD, "일별재고현황_비재고상품보기", false);
            m_helper.LoadSettingCheckBox(chkViewCategory, "일별재고현황_분류별소계보기", false);
            m_helper.LoadSettingCheckBox(chkViewPD, "일별재고현황_품목별소계보기", false);

            // 매입 전표에서만 세금 계산에 부가세 제외
            chkNoBuyVat.IsChecked = isCheckedNoBuyVat = bool.Parse(m_cfgForm.GetValue("일별재고현황_매입전표자료부가세제외", "False"));
            m_helper.LoadSettingCheckBox(chkNoBuyVat, "일별재고현황_매입전표자료부가세제외", false);
            m_helper.LoadSettingCheckBox(chkViewAllProd, "일별재고현황_전체상품보기", false);

            // 사업장별지정상품필터 재고관리 적용
            if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False")))
            {
                // This option is loaded only when the global flag "사업장별지정상품만검색" is on, and in that
                // branch the default passed is true, not false.
                m_helper.LoadSettingCheckBox(chkProdFilterByOffice, "일별재고현황_사업장별지정상품만검색", true);
            }
            else
            {
                // With the global flag off, the box is forced unchecked and disabled whatever
                // value is stored for it.
                chkProdFilterByOffice.IsEnabled = false;
                chkProdFilterByOffice.IsChecked = false;
            }

            // 사업장별지정상품소분류필터 재고관리 적용
            if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False")))
            {
                m_helper.LoadSettingCheckBox(chkProdCategoryFilterByOffice, "일별재고현황_사업장별지정상품소분류만검색", true);
            }
            else
            {
                chkProdCategoryFilterByOffice.IsEnabled = false;
                chkProdCategoryFilterByOffice.IsChecked = false;
            }

            m_helper.LoadSettingCheckBox(chkShowPriceSum, "일별재고현황_단가_기본매입가_합계_보기", false);
            // 온라인 post 별도 창고 재고체크
            m_helper.LoadSettingCheckBox(chkLoadplaceColumnVisible, "일별재고현황_적재위치칼럼표시", false);
            // The storehouses must be loaded and bound before the saved codes are assigned as the
            // editor value in SetSelectedStorehousesLoadplace.
            m_storehousesLoadplaceTable = LoadStoreHouses();
            InitChkListBoxLoadplace(m_storehousesLoadplaceTable);
            // The storehouse picker is usable only while the column-visible box is checked;
            // chkLoadplaceColumnVisible_Click keeps this in step.
            cmbLoadplaceColumns.IsEnabled = chkLoadplaceColumnVisible.IsChecked == true;
            string keyvalue = m_cfgForm.GetValue("일별재고현황_적재위치표시창고", "");
            SetSelectedStorehousesLoadplace(keyvalue);
            // Runs last so that the "view all products" state can override the enabled states set
            // above.
            chkEnable();
        }

        void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A save sets DialogResult to true, so closing after a save skips the prompt; a cancel
            // or plain close with changes asks first.
            if (DialogResult != true)
            {
                if (isModified == true)
                {
                    if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, GMod.GetApplicationProductName(), false) == MessageBoxResult.No)
                    {
                        // Cancelling returns before the table is disposed, so the still-open
                        // window keeps its bound data.
                        e.Cancel = true;
                        return;
                    }
                }
            }
            if(m_storehousesLoadplaceTable != null)
            {
                m_storehousesLoadplaceTable.Dispose();
            }
            m_storehousesLoadplaceTable = null;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            m_helper.SaveSettingCheckBox(chkHidePD, "일별재고현황_비관리상품포함");
            m_helper.SaveSettingCheckBox(chkViewZero, "일별재고현황_재고0포함");
            m_helper.SaveSettingCheckBox(chkViewNoPD, "일별재고현황_비재고상품보기");
            m_helper.SaveSettingCheckBox(chkViewCategory, "일별재고현황_분류별소계보기");
            m_helper.SaveSettingCheckBox(chkViewPD, "일별재고현황_품목별소계보기");

            // 매입 전표에서만 세금 계산에 부가세 제외
            m_helper.SaveSettingCheckBox(chkNoBuyVat, "일별재고현황_매입전표자료부가세제외");

            // 사업장별지정상품필터 재고관리 적용
            if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False")))
            {
                // Saved under the same global flag as on load, so when the flag is off the stored
                // value is left as it was.
                m_helper.SaveSettingCheckBox(chkProdFilterByOffice, "일별재고현황_사업장별지정상품만검색");
            }

            // 사업장별지정상품소분류필터 재고관리 적용
            if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False")))
            {
                m_helper.SaveSettingCheckBox(chkProdCategoryFilterByOffice, "일별재고현황_사업장별지정상품소분류만검색");
            }

            m_helper.SaveSettingCheckBox(chkViewAllProd, "일별재고현황_전체상품보기");

            m_helper.SaveSettingCheckBox(chkShowPriceSum, "일별재고현황_단가_기본매입가_합계_보기");
            // 온라인 post 별도 창고 재고체크
            m_helper.SaveSettingCheckBox(chkLoadplaceColumnVisible, "일별재고현황_적재위치칼럼표시");
            // Stored as a comma-separated code list, or an empty string when nothing is picked;
            // Window_Loaded reads it back.
            m_cfgForm.SetValue("일별재고현황_적재위치표시창고", GetSelectedStorehousesLoadplace());
            isModified = false;
            
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);
            // Setting DialogResult on a window shown with ShowDialog closes it, and Window_Closing
            // then skips the unsaved-changes prompt.
            this.DialogResult = true;
        }

        private void chkHidePD_Click(object sender, RoutedEventArgs e)
        {
            isCheckedHidePD = (sender as System.Windows.Controls.CheckBox).IsChecked.Value;
            isModified = true;
            // The grid is cleared right away, before any save, so it stays cleared even if the
            // dialog is later closed without saving.
            m_Grid.ItemsSource = null; //강제로 다시 로딩되도록 한다.
        }

        private void chkViewZero_Click(object sender, RoutedEventArgs e)
        {
            isCheckedViewZero = (sender as System.Windows.Controls.CheckBox).IsChecked.Value;
            isModified = true;
            m_Grid.ItemsSource = null; //강제로 다시 로딩되도록 한다.
        }

        private void chkViewNoPD_Click(object sender, RoutedEventArgs e)
        {
            isCheckedViewNoPD = (sender as System.Windows.Controls.CheckBox).IsChecked.Value;
            isModified = true;
            m_Grid.ItemsSource = null; //강제로 다시 로딩되도록 한다.
        }

        private void chkViewCategory_Click(object sender, RoutedEventArgs e)
        {
            isCheckedViewCategory = (sender as System.Windows.Controls.CheckBox).IsChecked.Value;
            isModified = true;
            m_Grid.ItemsSource = null; //강제로 다시 로딩되도록 한다.
        }

        private void chkViewPD_Click(object sender, RoutedEventArgs e)
        {
            isCheckedViewPD = (sender as System.Windows.Controls.CheckBox).IsChecked.Value;
            isModified = true;
            m_Grid.ItemsSource = null; //강제로 다시 로딩되도록 한다.
        }

        private void chkNoBuyVat_Click(object sender, RoutedEventArgs e)
        {
            isCheckedNoBuyVat = (sender as System.Windows.Controls.CheckBox).IsChecked.Value;
            isModified = true;
            m_Grid.ItemsSource = null; //강제로 다시 로딩되도록 한다.
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only a bare F2 saves; F2 with Ctrl, Shift or Alt falls through. PreviewKeyDown
            // tunnels, so this fires even when a child control has focus.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                Modules.ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
                return;
            }
        }

        private void chkProdFilterByOffice_Click(object sender, RoutedEventArgs e)
        {
            isCheckedProdFilterByOffice = (sender as System.Windows.Controls.CheckBox).IsChecked.Value;
            isModified = true;
            m_Grid.ItemsSource = null; //강제로 다시 로딩되도록 한다.
        }

        private void chkProdCategoryFilterByOffice_Click(object sender, RoutedEventArgs e)
        {
            isCheckedProdCategoryFilterByOffice = (sender as System.Windows.Controls.CheckBox).IsChecked.Value;
            isModified = true;
            m_Grid.ItemsSource = null; //강제로 다시 로딩되도록 한다.
        }

        private void chkViewAllProd_Click(object sender, RoutedEventArgs e)
        {
            isCheckedViewAllProd = (sender as System.Windows.Controls.CheckBox).IsChecked.Value;
            isModified = true;
            // Toggling "view all products" changes which other boxes are enabled, so the states
            // are recomputed before the grid is cleared.
            chkEnable();
            m_Grid.ItemsSource = null; //강제로 다시 로딩되도록 한다.
        }

        private void chkEnable()
        {
            // Checking "view all products" disables six filter boxes but leaves their checked
            // values as they are. The subtotal, price sum and storehouse column options are never
            // touched here.
            if (chkViewAllProd.IsChecked == true)
            {
                chkHidePD.IsEnabled = false;
                chkViewZero.IsEnabled = false;
                chkViewNoPD.IsEnabled = false;
                chkProdFilterByOffice.IsEnabled = false;
                chkProdCategoryFilterByOffice.IsEnabled = false;
                chkNoBuyVat.IsEnabled = false;
            }
            else
            {
                chkHidePD.IsEnabled = true;
                chkViewZero.IsEnabled = true;
                chkViewNoPD.IsEnabled = true;

                // When not viewing all products, each office filter box is enabled only when its
                // global flag in GVar.ConfigDB is "True", matching Window_Loaded.
                if (!bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False")))
                {
                    chkProdFilterByOffice.IsEnabled = false;
                }
                else
                {
                    chkProdFilterByOffice.IsEnabled = true;
                }

                if (!bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False")))
                {
                    chkProdCategoryFilterByOffice.IsEnabled = false;
                }
                else
                {
                    chkProdCategoryFilterByOffice.IsEnabled = true;
                }

                chkNoBuyVat.IsEnabled = true;
            }
        }

        private void chkShowPriceSum_Click(object sender, RoutedEventArgs e)
        {
            isModified = true;
            m_Grid.ItemsSource = null; //강제로 다시 로딩되도록 한다.
        }

        private void chkLoadplaceColumnVisible_Click(object sender, RoutedEventArgs e)
        {
            isModified = true;
            cmbLoadplaceColumns.IsEnabled = chkLoadplaceColumnVisible.IsChecked == true;
        }

        /// <summary>
        /// Closing the popup counts as a change even if the selection stayed the same.
        /// </summary>
        private void cmbLoadplaceColumns_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            isModified = true;
        }

        private void btnLoadplaceColumnVisibleHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str14222, "");
        }


        /// <summary>
        /// Returns the storehouses mapped to the logged-in user's office through
        /// office_x_storehouse, skipping hidden offices and storehouses; the code and name columns
        /// feed ValueMember and DisplayMember.
        /// </summary>
        DataTable LoadStoreHouses()
        {
            string sql = "SELECT s.code, s.name";
            sql += " FROM storehouses s";
            sql += " INNER JOIN office_x_storehouse os ON os.scode = s.code";
            sql += " INNER JOIN offices o ON os.ocode = o.code";
            sql += string.Format(" WHERE os.ocode = {0} AND o.hidden = 0 AND s.hidden = 0", GVar.LoginUser.OfficeCode);
            return GVar.Db.GetDataTable(sql);
        }

        void InitChkListBoxLoadplace(DataTable _storehouses)
        {
            cmbLoadplaceColumns.ItemsSource = _storehouses;
            cmbLoadplaceColumns.DisplayMember = "name";
            cmbLoadplaceColumns.ValueMember = "code";
        }

        /// <summary>
        /// Parses the saved list back into editor values, e.g. "3,7" gives the list [3, 7] of boxed
        /// ints. A null or empty value returns early and leaves nothing selected.
        /// </summary>
        void SetSelectedStorehousesLoadplace(string _value)
        {
            if (string.IsNullOrEmpty(_value)) return;

            string[] array = _value.Split(',');
            List<object> codes = new List<object>();
            for(int i = 0; i < array.Length; ++i)
            {
                codes.Add(GMod.ConvertToInt(array[i]));
            }

            cmbLoadplaceColumns.EditValue = codes;
        }

        /// <summary>
        /// Reads each selected DataRowView's code column and joins the codes, e.g. rows with codes
        /// 3 and 7 give "3,7", the same form SetSelectedStorehousesLoadplace parses.
        /// </summary>
        string GetSelectedStorehousesLoadplace()
        {
            List<int> codes = new List<int>();
            DataRowView row;
            for (int i = 0; i < cmbLoadplaceColumns.SelectedItems.Count; ++i)
            {
                row = cmbLoadplaceColumns.SelectedItems[i] as DataRowView;
                codes.Add(GMod.ConvertToInt(row.Row["code"]));
            }
            if (codes.Count == 0) return string.Empty;
            return string.Join<int>(",", codes);
        }

    }
}
