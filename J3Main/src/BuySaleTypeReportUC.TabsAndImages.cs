// J3 - 유형별 매출 현황 - 2014-5-22
// J2 - 유형별 매출 현황 - 2014-5-22

using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;

namespace J3Main
{
    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        /// <summary>
        /// Runs when the first tab's sort order changes. It saves the choice, shows or hides the
        /// second sort panel, and then runs the query again so the grid uses the new order.
        /// </summary>
        private void cmbOrderBy1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A SelectionChanged with no removed items means the combo went from no selection to
            // one, as when it is first filled. That case is skipped, so setup does not write the
            // setting or start a query.
            if (e.RemovedItems.Count == 0) return;

            // Stores the selected position as text, for example "1", rather than the item's value.
            m_cfgForm.SetValue("유형별매출현황_일자별정렬구분", cmbOrderBy1.SelectedIndex.ToString());

            if (cmbOrderBy1.SelectedIndex == 1) // 매출 순으로 일때
                OrderBy2DockPanel.Visibility = Visibility.Collapsed;
            else
                OrderBy2DockPanel.Visibility = Visibility.Visible;

            // Simulates a click on the query button so the report reloads with the new setting.
            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void chkSubTotalHide1_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so the stored text is "True", "False", or an empty
            // string when the box is in the indeterminate state.
            m_cfgForm.SetValue("유형별매출현황_일자별소계생략", chkSubTotalHide1.IsChecked.ToString());
            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void chkShowZero_Click(object sender, RoutedEventArgs e)
        {
            // Only saves the setting; no query is started here.
            m_cfgForm.SetValue("금액0만보기", chkShowZero.IsChecked.ToString());
        }

        private void btnNewPage_Click(object sender, RoutedEventArgs e)
        {
            // Builds a second, independent copy of this report in the same buy or sale mode and
            // opens it as a child of the main window.
            var newWin = new BuySaleTypeReportUC(this.m_bizMode);
            var mainWin = (MainWindow)Application.Current.MainWindow;
            mainWin.MdiChildShow(newWin, true);
        }

        private void myTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // Picks the suffix for the window title from the mode: one resource for BUY and
            // another for every other mode.
            var str = this.m_bizMode == BizMode.BUY ? J3Main.Properties.Resources.Str05500 : J3Main.Properties.Resources.Str05498;

            // Before switching tabs, saves the grid layout of the tab being left. Grids are found
            // by name from the tab's position, so leaving tab index 2 saves "dataGrid3".
            // Reordering tabs or renaming grids breaks this link.
            TabItem tab = e.RemovedItems[0] as TabItem;
            if (tab != null)
            {
                int removedTabIndex = myTabCtrl.Items.IndexOf(tab);
                TabItem sourceTab = tab as TabItem;

                (sourceTab.FindName("dataGrid" + (removedTabIndex + 1).ToString()) as MjDataGrid).MjSaveLayout();
            }

            // Sets the title from the tab now selected plus the mode suffix. An index outside 0 to
            // 10 leaves the title as it was.
            switch (myTabCtrl.SelectedIndex)
            {
                case 0:
                    this.Title = J3Main.Properties.Resources.Str02163 + " " + str;
                    break;
                case 1:
                    this.Title = J3Main.Properties.Resources.Str01615 + " " + str;
                    break;
                case 2:
                    this.Title = J3Main.Properties.Resources.Str01620 + " " + str;
                    break;
                case 3:
                    this.Title = J3Main.Properties.Resources.Str02192 + " " + str;
                    // The fourth tab also rebuilds its grid for the current sum type when it
                    // becomes visible. cmbSumType4 calls the same method.
                    UpdateDataGrid4SumType();
                    break;
                case 4:
                    this.Title = J3Main.Properties.Resources.Str01168 + " " + str;
                    break;
                case 5:
                    this.Title = J3Main.Properties.Resources.Str02240 + " " + str;
                    break;
                case 6:
                    this.Title = J3Main.Properties.Resources.Str01937 + " " + str;
                    break;
                case 7:
                    this.Title = J3Main.Properties.Resources.Str02176 + " " + str;
                    break;
                case 8:
                    this.Title = J3Main.Properties.Resources.Str10236 + " " + str;
                    break;
                case 9:
                    this.Title = J3Main.Properties.Resources.Str10237 + " " + str;
                    break;
                case 10:
                    this.Title = J3Main.Properties.Resources.Str02241 + " " + str;
                    break;
            }

            // The extra screen adjustment runs only when both the add-on setting and this
            // instance's flag are on. It runs after the title has been set.
            if(GVar.ConfigDB.AddonAllalor && m_bAllalor_2022)
            {
                SetAllalorScreen();
            }            
        }

        #region Image 컨트롤

        /// <summary>
        /// All six image handlers do the same thing. A click on an empty image is ignored;
        /// otherwise the image's source text, the URI it was loaded from, is opened.
        /// </summary>
        private void img1_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (img1.Source == null) return;
            Image_expand(img1.Source.ToString());
        }

        private void img2_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (img2.Source == null) return;
            Image_expand(img2.Source.ToString());
        }

        private void img3_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (img3.Source == null) return;
            Image_expand(img3.Source.ToString());
        }

        private void img4_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (img4.Source == null) return;
            Image_expand(img4.Source.ToString());
        }

        private void img5_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (img5.Source == null) return;
            Image_expand(img5.Source.ToString());
        }

        private void img6_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (img6.Source == null) return;
            Image_expand(img6.Source.ToString());
        }

        private void Image_expand(string _path)
        {
            // Hands the path or URI to the operating system shell, which opens it with its default
            // program; the empty verbatim prefix does not change the string.
            System.Diagnostics.Process.Start(@"" + _path);
        }
        #endregion

        private void chkShowImage_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("이미지보기", chkShowImage.IsChecked.ToString());

            // Only an explicit false hides the image area. An unchecked box sets the image row and
            // both splitters to height 0; checked or indeterminate gives the image row 125 and
            // each splitter 10.
            if (chkShowImage.IsChecked == false)
            {
                cdf_image.Height = (GridLength)m_glc.ConvertFromString("0");
                cdf_Splitter1.Height = (GridLength)m_glc.ConvertFromString("0");
                cdf_Splitter2.Height = (GridLength)m_glc.ConvertFromString("0");
            }
            else
            {
                cdf_image.Height = (GridLength)m_glc.ConvertFromString("125");
                cdf_Splitter1.Height = (GridLength)m_glc.ConvertFromString("10");
                cdf_Splitter2.Height = (GridLength)m_glc.ConvertFromString("10");
            }
        }

        private void chkSubTotalHide2_Click(object sender, RoutedEventArgs e)
        {
            // Saves whether subtotals are hidden on the product tab and reloads.
            m_cfgForm.SetValue("유형별매출현황_상품별소계생략", chkSubTotalHide2.IsChecked.ToString());
            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void dataGrid2_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Changes that come with no routed event are ignored and the pictures stay as they
            // were.
            if (e.RoutedEvent == null) return;
            DataRowView row = (DataRowView)e.NewItem;
            // Maps columns pic1 to pic6 of the new current row onto img1 to img6. No row, or an
            // empty value, clears that image. The rows must contain all six columns, or the
            // DataRow indexer throws.
            if (row != null && row.Row["pic1"].ToString() != "") Image_Fresh(img1, row.Row["pic1"].ToString()); else img1.Source = null;
            if (row != null && row.Row["pic2"].ToString() != "") Image_Fresh(img2, row.Row["pic2"].ToString()); else img2.Source = null;
            if (row != null && row.Row["pic3"].ToString() != "") Image_Fresh(img3, row.Row["pic3"].ToString()); else img3.Source = null;
            if (row != null && row.Row["pic4"].ToString() != "") Image_Fresh(img4, row.Row["pic4"].ToString()); else img4.Source = null;
            if (row != null && row.Row["pic5"].ToString() != "") Image_Fresh(img5, row.Row["pic5"].ToString()); else img5.Source = null;
            if (row != null && row.Row["pic6"].ToString() != "") Image_Fresh(img6, row.Row["pic6"].ToString()); else img6.Source = null;
        }
        private void Image_Fresh(Image _img, string _data)
        {
            // An empty value leaves the current picture in place instead of clearing it, so
            // callers that want it cleared set Source themselves.
            if (_data == string.Empty) return;

            // The stored value is turned into a full address by the product table before the
            // bitmap is built.
            Uri uri = new Uri(DbObject.ProductTable.GetImageUri(_data));
            try
            {
                // If the bitmap cannot be created, the catch clears the image instead of letting
                // the exception stop the row change.
                BitmapImage bitmap = new BitmapImage(uri);
                _img.Source = bitmap;
            }
            catch (System.Exception)
            {
                // 서버에 이미지가 없는경우
                _img.Source = null;
            }
        }

        private void cmbSumType2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // Saves the product tab's grouping choice and reloads, since grouping changes the rows
            // returned.
            m_cfgForm.SetValue("유형별매출현황_상품별집계구분", cmbSumType2.SelectedIndex.ToString());

            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void cmbOrderBy2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // The product sort order is only saved; no reload is started here.
            m_cfgForm.SetValue("유형별매출현황_상품별정렬구분", cmbOrderBy2.SelectedIndex.ToString());
        }

        private void cmbSumType3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("유형별매출현황_업체별집계구분", cmbSumType3.SelectedIndex.ToString());

            // This checks the item's value, not its position, to decide whether the
            // project-information panel shows; the setting above stores the position.
            if (GMod.ConvertToInt(cmbSumType3.SelectedValue) == 5) // 현장별로
                dpShowProjectInfo2.Visibility = Visibility.Visible;
            else
                dpShowProjectInfo2.Visibility = Visibility.Collapsed;

            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void cmbOrderBy3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("유형별매출현황_업체별정렬구분", cmbOrderBy3.SelectedIndex.ToString());
        }

        private void cmbSumType4_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            // The grid is rebuilt for the new sum type before the query runs, so the results land
            // in the matching layout.
            m_cfgForm.SetValue("유형별매출현황_담당별집계구분", cmbSumType4.SelectedIndex.ToString());

            UpdateDataGrid4SumType();
            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void chkTradeStop_Click(object sender, RoutedEventArgs e)
        {
            // Only saves the hide-stopped-trading setting; no reload is started.
            m_cfgForm.SetValue("거래중지숨김", chkTradeStop.IsChecked.ToString());
        }

        private void radioPrice_Click(object sender, RoutedEventArgs e) // 과세,부가,공급 선택 체크박스 클릭
        {
            // Nothing is saved for the price-type choice; the report is simply queried again.
            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void chkIncVat_Click(object sender, RoutedEventArgs e) //VAT포함 클릭
        {
            // The VAT option is not stored either; it only triggers a new query.
            ControlsUtil.PerformClick(this.btnQuery);
        }

    }
}
