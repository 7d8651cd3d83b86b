/*
 * Event handlers for the report's editors, tabs and image strip. Most combo and checkbox handlers
 * save the selected index or check state into m_cfgForm under their own key and then rerun the
 * report by simulating a click on btnQuery. Switching tabs saves the layout of the grid on the tab
 * being left and sets the window Title from a resource string chosen by tab index. Moving the
 * current row in dataGrid2 loads up to six product pictures from columns pic1 to pic6 into img1 to
 * img6, and clicking a loaded picture opens it through Process.Start.
 * RefreshSheetFromCustomerBalance lets another screen preset the filters, then either query at
 * once or store the codes and set m_bRefresh.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using DevExpress.Xpf.Printing;

using MjLib;
using J3Main.Modules;
using MjWpfForms;
using MjWpfControls;
using System.Diagnostics;
using J3Main.DbObject;
using MjLib.DB;
using DevExpress.Xpf.Grid;
using System.Windows.Media.Animation;

namespace J3Main.ZALRORIA
{
    public partial class JegoTypeReportUC : MdiChildCommon
    {
        #region  에디터 이벤트
        //--------------------------------------------------------------------------------
        private void cmbProdVat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when a selection is made with nothing previously selected,
            // such as during initial binding. Returning here keeps that first selection from
            // overwriting the saved setting or starting a query.
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("유형별매출현황_과면세구분", cmbProdVat.SelectedIndex.ToString());
            // The index is saved in every case, but the query only reruns once m_isLoadCombo is
            // true.
            if(m_isLoadCombo) ControlsUtil.PerformClick(btnQuery);
        }
        //--------------------------------------------------------------------------------
        private void cmbProductMaker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            // This filter change does not requery. It clears the grid so rows from the previous
            // maker are not shown, and the grid stays empty until btnQuery runs again.
            dataGrid1.ItemsSource = null;
        }
        //---------------------------------------------------------------------------------
        private void cmbOrderBy1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("유형별매출현황_일자별정렬구분", cmbOrderBy1.SelectedIndex.ToString());

            // Index 1 hides OrderBy2DockPanel and every other index shows it. The query below runs
            // whichever index is chosen.
            if (cmbOrderBy1.SelectedIndex == 1)
                OrderBy2DockPanel.Visibility = System.Windows.Visibility.Collapsed;
            else
                OrderBy2DockPanel.Visibility = System.Windows.Visibility.Visible;

            ControlsUtil.PerformClick(btnQuery);
        }

        //---------------------------------------------------------------------------------
        private void chkSubTotalHide1_Click(object sender, RoutedEventArgs e)
        {
            // This checkbox only triggers a requery. Its state is not written to m_cfgForm, unlike
            // chkSubTotalHide2.
            ControlsUtil.PerformClick(btnQuery);
        }
        //--------------------------------------------------------------------------------
        private void chkShowZero_Click(object sender, RoutedEventArgs e)
        {
           
        }
        
        //--------------------------------------------------------------------------------
        private void btnNewPage_Click(object sender, RoutedEventArgs e)
        {
            // Opens a second, independent instance of this report with the same m_bizMode as
            // another MDI child, so its filters start fresh rather than copying this one's.
            MdiChildCommon control = new JegoTypeReportUC(m_bizMode);
            ((MainWindow)Application.Current.MainWindow).MdiChildShow(control, true);
        }
        //--------------------------------------------------------------------------------
        private void myTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            // strTab is never assigned in this method, so each title is the resource string
            // followed by one space.
            string strTab = "";

            // The tab being left is saved before the title changes. Its grid is found by the name
            // "dataGrid" plus its 1-based position. For example, leaving tab index 2 saves
            // dataGrid3. Every tab is therefore expected to contain an MjDataGrid named this way.
            TabItem pTap = e.RemovedItems[0] as TabItem;
            if (pTap != null)
            {
                int iPreIdx = myTabCtrl.Items.IndexOf(pTap);
                MjDataGrid pGrid = pTap.FindName("dataGrid" + (iPreIdx + 1)) as MjDataGrid;
                pGrid.MjSaveLayout();
            }

            // The title depends only on the newly selected index. Indices outside 0 to 10 leave
            // Title as it was.
            int iIdx = myTabCtrl.SelectedIndex;
            switch (iIdx)
            {
                case 0:
                    Title = Properties.Resources.Str02163 + " " + strTab;
                    break;
                case 1:
                    Title = Properties.Resources.Str01615 + " " + strTab;
                    break;
                case 2:
                    Title = Properties.Resources.Str01620 + " " + strTab;
                    break;
                case 3:
                    Title = Properties.Resources.Str02192 + " " + strTab;
                    // Tab 3 also calls UpdateDataGrid4SumType, the same call cmbSumType4 makes, so
                    // that grid's setup matches the current sum type whenever the tab is shown.
                    UpdateDataGrid4SumType();
                    break;
                case 4:
                    Title = Properties.Resources.Str01168 + " " + strTab;
                    break;
                case 5:
                    Title = Properties.Resources.Str02240 + " " + strTab;
                    break;
                case 6:
                    Title = Properties.Resources.Str01937 + " " + strTab;
                    break;
                case 7:
                    Title = Properties.Resources.Str02176 + " " + strTab;
                    break;
                case 8:
                    Title = Properties.Resources.Str10236 + " " + strTab;
                    break;
                case 9:
                    Title = Properties.Resources.Str10237 + " " + strTab;
                    break;
                case 10:
                    Title = Properties.Resources.Str02241 + " " + strTab;
                    break;
            }
        }

        //--------------------------------------------------------------------------------
        private void img1_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A null Source means no picture is loaded in this slot, so the click does nothing.
            // Otherwise the source's string form is handed to Image_expand. The five handlers
            // below follow the same pattern.
            if (img1.Source == null) return;
            Image_expand(img1.Source.ToString());
        }
        //---------------------------------------------------------------------------------
        private void img2_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (img2.Source == null) return;
            Image_expand(img2.Source.ToString());
        }
        //---------------------------------------------------------------------------------
        private void img3_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (img3.Source == null) return;
            Image_expand(img3.Source.ToString());
        }
        //---------------------------------------------------------------------------------
        private void img4_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (img4.Source == null) return;
            Image_expand(img4.Source.ToString());
        }
        //---------------------------------------------------------------------------------
        private void img5_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (img5.Source == null) return;
            Image_expand(img5.Source.ToString());
        }
        //---------------------------------------------------------------------------------
        private void img6_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (img6.Source == null) return;
            Image_expand(img6.Source.ToString());
        }
        //---------------------------------------------------------------------------------
        private void Image_expand(string _path)
        {
            // The empty literals add nothing, so the argument is _path unchanged. Process.Start
            // opens it with the shell's default handler. Any exception it raises is not caught
            // here.
            Process.Start(@"" + "" + _path);
        }
        //--------------------------------------------------------------------------------
        private void chkShowImage_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so the saved text is "True", "False", or an empty
            // string when the state is null.
            m_cfgForm.SetValue("이미지보기", chkShowImage.IsChecked.ToString());

            // Only an explicit false hides the picture area. A null state falls through to the
            // else branch and shows it.
            if (chkShowImage.IsChecked == false)
            {
                // m_glc turns the strings into GridLength values. "0" collapses the image row and
                // both splitter rows, while the else branch restores them to 125 and 10 pixels.
                cdf_image.Height = (GridLength)m_glc.ConvertFromString("0");    //Height="125"
                cdf_Splitter1.Height = (GridLength)m_glc.ConvertFromString("0");    //Height="10"
                cdf_Splitter2.Height = (GridLength)m_glc.ConvertFromString("0");    //Height="10"
            }
            else
            {
                cdf_image.Height = (GridLength)m_glc.ConvertFromString("125");    //Height="125"
                cdf_Splitter1.Height = (GridLength)m_glc.ConvertFromString("10");    //Height="10"
                cdf_Splitter2.Height = (GridLength)m_glc.ConvertFromString("10");    //Height="10"
            }
        }

        //--------------------------------------------------------------------------------
        private void chkSubTotalHide2_Click(object sender, RoutedEventArgs e)
        {
            // Unlike chkSubTotalHide1, this checkbox persists its state before requerying.
            m_cfgForm.SetValue("유형별매출현황_상품별소계생략", chkSubTotalHide2.IsChecked.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }
        //--------------------------------------------------------------------------------
        private void dataGrid2_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (e.RoutedEvent == null) return;
            // If the new item is not a DataRowView, for example when no row is current, every slot
            // below is cleared. For each column pic1 to pic6, a DBNull value also turns into an
            // empty string through ToString and clears its image.
            DataRowView aView = e.NewItem as DataRowView;
            if (aView != null && aView.Row["pic1"].ToString() != "")
                Image_Fresh(img1, aView.Row["pic1"].ToString());
            else
                img1.Source = null;
            if (aView != null && aView.Row["pic2"].ToString() != "")
                Image_Fresh(img2, aView.Row["pic2"].ToString());
            else
                img2.Source = null;
            if (aView != null && aView.Row["pic3"].ToString() != "")
                Image_Fresh(img3, aView.Row["pic3"].ToString());
            else
                img3.Source = null;
            if (aView != null && aView.Row["pic4"].ToString() != "")
                Image_Fresh(img4, aView.Row["pic4"].ToString());
            else
                img4.Source = null;
            if (aView != null && aView.Row["pic5"].ToString() != "")
                Image_Fresh(img5, aView.Row["pic5"].ToString());
            else
                img5.Source = null;
            if (aView != null && aView.Row["pic6"].ToString() != "")
                Image_Fresh(img6, aView.Row["pic6"].ToString());
            else
                img6.Source = null;
        }
        //--------------------------------------------------------------------------------
        private void Image_Fresh(Image _img, string _data)
        {
            // An empty value leaves the image's current Source untouched. The callers clear the
            // slot themselves before this point is reached.
            if (_data == string.Empty)
                return;
            // The Uri is built outside the try, so a string from ProductTable.GetImageUri that Uri
            // cannot parse throws to the caller. Only a failure while creating the BitmapImage is
            // caught and clears the slot.
            Uri largeUri = new Uri(ProductTable.GetImageUri(_data));
            try
            {
                BitmapImage bi = new BitmapImage(largeUri);
                _img.Source = bi;
            }
            catch (Exception)
            {
                _img.Source = null;
            }
        }
        //--------------------------------------------------------------------------------
        private void cmbSumType2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("유형별매출현황_상품별집계구분", cmbSumType2.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }
        //--------------------------------------------------------------------------------
        private void cmbOrderBy2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The order choice is only saved. It does not rerun the query, so it takes effect the
            // next time btnQuery runs. cmbOrderBy3 below behaves the same way.
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("유형별매출현황_상품별정렬구분", cmbOrderBy2.SelectedIndex.ToString());
        }
        //--------------------------------------------------------------------------------
        private void cmbSumType3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("유형별매출현황_업체별집계구분", cmbSumType3.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }
        //--------------------------------------------------------------------------------
        private void cmbOrderBy3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("유형별매출현황_업체별정렬구분", cmbOrderBy3.SelectedIndex.ToString());
        }
        //--------------------------------------------------------------------------------
        private void cmbSumType4_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The grid 4 setup is updated before the query is clicked, so the new results arrive
            // into a grid already arranged for the chosen sum type.
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("유형별매출현황_담당별집계구분", cmbSumType4.SelectedIndex.ToString());
            UpdateDataGrid4SumType();
            ControlsUtil.PerformClick(btnQuery);
        }
        //--------------------------------------------------------------------------------
        private void chkTradeStop_Click(object sender, RoutedEventArgs e)
        {
            // This setting is saved without requerying, so it applies from the next query.
            m_cfgForm.SetValue("거래중지숨김", chkTradeStop.IsChecked.ToString());
        }
        //--------------------------------------------------------------------------------
        private void radioPrice_Click(object sender, RoutedEventArgs e)
        {
            // The price option and the VAT checkbox below only trigger a requery. Neither is
            // written to m_cfgForm.
            ControlsUtil.PerformClick(btnQuery);
        }
        //--------------------------------------------------------------------------------
        private void chkIncVat_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }
        //--------------------------------------------------------------------------------
        private void cmbSumType5_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This combo requeries without saving its index, unlike the other sum-type combos.
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(btnQuery);
        }
        //--------------------------------------------------------------------------------
        private void cmbOrderBy5_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
        }
        //--------------------------------------------------------------------------------
        private void cmbSumType6_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("유형별매출현황_소분류별집계구분", cmbSumType6.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }
        //--------------------------------------------------------------------------------
        public void RefreshSheetFromCustomerBalance(string _code, string _cname, bool _Visible, string _ocode,DateTime _dtpDate1, DateTime _dtpDate2,
            string _pcode = "", string _pname = "", string _scode = "")
        {
            // Customer, product and date range are always applied. Product defaults to empty codes
            // when the caller omits them.
            fbCustomers.SetTextCode(_code, _cname);
            fbProduct.SetTextCode(_pcode, _pname);
            dtpDate.SelectedDate1 = _dtpDate1;
            dtpDate.SelectedDate2 = _dtpDate2;

            // When true, the office and, if given, the storehouse are selected on the combos and
            // the report runs at once. When false, the codes go into m_ocode and m_scode and
            // m_bRefresh is set instead of querying.
            if (_Visible == true)
            {
                cmbOffice.SelectedValue = _ocode;
                // An empty _scode keeps the storehouse combo's current selection.
                if (_scode != "")
                    cmbStoreHouses.SelectedValue = _scode;
                ControlsUtil.PerformClick(btnQuery);
            }
            else
            {
                m_ocode = _ocode;
                if (_scode != "")  // 창고 코드 추가 (재고이력작성에서 호출)
                    m_scode = _scode;
                m_bRefresh = true;
            }
        }
        //--------------------------------------------------------------------------------

        private void cmbOrderBy6_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("유형별매출현황_소분류별정렬구분", cmbOrderBy6.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }
        //--------------------------------------------------------------------------------
        private void cmbOrderBy7_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("유형별매출현황_거래처분류별매출정렬구분", cmbOrderBy7.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }
        //--------------------------------------------------------------------------------
        private void cmbGroupType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
        }
        /// <summary>
        /// 통합검색 접기/펼치기 상태 설정
        /// </summary>
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            // The collapse handler and the expand handler below both write IsExpanded under the
            // same key. The key therefore holds the expander's latest state as "True" or "False".
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void chkExcludeNotManaged_Click(object sender, RoutedEventArgs e)
        {
        }

        private void chkIncludeZero_Click(object sender, RoutedEventArgs e)
        {

        }

        private void cmbGroupDetail_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
        }
        #endregion

    }
}
