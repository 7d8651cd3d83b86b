/*
 * Fills the report's sort-order and summary-type combo boxes with numbered choices and restores
 * each one's last selection from m_cfgForm, where every combo has its own setting key stored as a
 * number in text with "0" as the default. FillComboOrderBy only loads lists and selections.
 * FillComboSumType also sets controls that depend on the restored choices: labels, check boxes,
 * the sort panel and a column header of dataGrid5. Because those steps read the combos' selected
 * index or value right after loading, each list must be assigned before the step that inspects it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using MjLib;
using MjWpfForms;
using MjWpfControls;


namespace J3Main
{
    /// <summary>
    /// BuySaleTypeReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
		/// <summary>
		/// Builds each sort combo's list of key/text pairs and selects the saved position. Every
		/// key equals its position in the list, so a stored number picks the matching item by
		/// index. A stored value that is not an integer makes int.Parse throw.
		/// </summary>
		private void FillComboOrderBy()
		{
			// The date-based sort offers three choices, keys 0 to 2.
			var li = new List<KeyValuePair<int, string>>();
			li.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str02441));
			li.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str05479));
			li.Add(new KeyValuePair<int, string>(2, J3Main.Properties.Resources.Str13042));

			this.cmbOrderBy1.ItemsSource = li;
			// The saved setting is read as a string and parsed, so "2" selects the third entry,
			// the pair with key 2.
			this.cmbOrderBy1.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("유형별매출현황_일자별정렬구분", "0"));

			// The product and company sort combos each get their own two-item list, with keys 0
			// and 1.
			var li3 = new List<KeyValuePair<int, string>>();
            li3.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str00908));
            li3.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str05094));
			this.cmbOrderBy2.ItemsSource = li3;
			this.cmbOrderBy2.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("유형별매출현황_상품별정렬구분", "0"));

			var li4 = new List<KeyValuePair<int, string>>();
			li4.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str05095));
			li4.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str00909));

			this.cmbOrderBy3.ItemsSource = li4;
			this.cmbOrderBy3.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("유형별매출현황_업체별정렬구분", "0"));

			// li5 is one list object given to six combos: cmbOrderBy5, 7, 6, 8, 9 and 10. Adding
			// to it or changing it would alter the choices in all six at once.
			var li5 = new List<KeyValuePair<int, string>>();
			li5.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str03448));
			li5.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str00909));

			this.cmbOrderBy5.ItemsSource = li5;
			this.cmbOrderBy5.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("유형별매출현황_월별정렬구분", "0"));

			// Each combo that shares li5 still restores its own selection from its own key.
			this.cmbOrderBy7.ItemsSource = li5;
			this.cmbOrderBy7.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("유형별매출현황_거래처분류별매출정렬구분", "0"));

			this.cmbOrderBy6.ItemsSource = li5;
			this.cmbOrderBy6.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("유형별매출현황_소분류별정렬구분", "0"));

			this.cmbOrderBy8.ItemsSource = li5;
			this.cmbOrderBy8.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("유형별매출현황_대분류별정렬구분", "0"));

            this.cmbOrderBy9.ItemsSource = li5;
            this.cmbOrderBy9.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("유형별매출현황_중분류별정렬구분", "0"));

            this.cmbOrderBy10.ItemsSource = li5;
			this.cmbOrderBy10.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("유형별매출현황_년도별정렬구분", "0"));

			// cmbGroupDetail has a two-choice list, and its selection is saved under a key
			// separate from the customer-category sort.
			var li8 = new List<KeyValuePair<int, string>>();
			li8.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str05475));
			li8.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str05476));

			this.cmbGroupDetail.ItemsSource = li8;
			this.cmbGroupDetail.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("유형별매출현황_거래처분류별매출집계구분", "0"));

            // cmbOrderBy12 gets its own list, built with the same two resource strings as li5.
            var li12 = new List<KeyValuePair<int, string>>();
            li12.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str03448));
            li12.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str00909));
			this.cmbOrderBy12.ItemsSource = li12;
			this.cmbOrderBy12.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("유형별매출현황_주별정렬구분", "0"));

			// The secondary sort for the date view has five choices, keys 0 to 4, so a saved value
			// from 0 to 4 maps straight to a list position.
			var li2 = new List<KeyValuePair<int, string>>();
			li2.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str08124));
			li2.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str00908));
			li2.Add(new KeyValuePair<int, string>(2, J3Main.Properties.Resources.Str05479));
			li2.Add(new KeyValuePair<int, string>(3, J3Main.Properties.Resources.Str05094));
            li2.Add(new KeyValuePair<int, string>(4, J3Main.Properties.Resources.Str14087));
			this.cmbOrderBy1_2.ItemsSource = li2;
			this.cmbOrderBy1_2.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("유형별매출현황_일자별2차정렬구분", "0"));
        }

        /// <summary>
        /// Loads the summary-type combos and restores their saved choices. It then sets the
        /// controls that depend on those choices: the opposite-report label, the department check
        /// box, the sort panel, the return check box, the all-product check boxes and the header of
        /// dataGrid5's cate_remarks column. Several of these steps read a combo's selection just
        /// after it is set, so the order of the blocks matters.
        /// </summary>
        private void FillComboSumType()
        {
            List<KeyValuePair<int, string>> li = new List<KeyValuePair<int,string>>();
            li.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str00796));
            li.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str05477));
            li.Add(new KeyValuePair<int, string>(2, J3Main.Properties.Resources.Str05478));
            li.Add(new KeyValuePair<int, string>(3, J3Main.Properties.Resources.Str05481));
            li.Add(new KeyValuePair<int, string>(4, J3Main.Properties.Resources.Str05482));
            li.Add(new KeyValuePair<int, string>(5, J3Main.Properties.Resources.Str05483));
            li.Add(new KeyValuePair<int, string>(6, J3Main.Properties.Resources.Str10018));
            li.Add(new KeyValuePair<int, string>(7, J3Main.Properties.Resources.Str10022));
            li.Add(new KeyValuePair<int, string>(8, "업체/거래번호별"));
            // DisplayMemberPath and SelectedValuePath are set before ItemsSource so that
            // SelectedValue below is matched against the Key of each pair.
            cmbSumType1.DisplayMemberPath = "Value";
            cmbSumType1.SelectedValuePath = "Key";
            cmbSumType1.ItemsSource = li;
            // Selection here is by key, not by position. A saved "3" picks the pair whose Key is
            // 3.
            cmbSumType1.SelectedValue = Int32.Parse(m_cfgForm.GetValue("유형별매출현황_일자별집계구분", "0"));
            // If no pair has the saved key, for example a stored "9" when the keys run only from 0
            // to 8, SelectedValue stays null and the first entry is chosen.
            if (cmbSumType1.SelectedValue == null) cmbSumType1.SelectedIndex = 0;
            // The label text and visibility are set only when GVar.ConfigDB.AddonMarsaYn is true.
            // Otherwise the label keeps whatever state it already has. In SALE mode the text names
            // the purchase report, and in any other mode it names the sales report.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if(m_bizMode == BizMode.SALE)
                {
                    this.lab_Move_Opposite.Content = "F6:선택상품 매입현황 새창열기";
                }
                else
                {
                    this.lab_Move_Opposite.Content = "F6:선택상품 매출현황 새창열기";
                }
                
                // The label is visible only when the restored summary type has key 0. Any other
                // key hides it but keeps its layout space, because Hidden is used rather than
                // Collapsed.
                if(GMod.ConvertToInt(cmbSumType1.SelectedValue) == 0)//일자별
                {
                    this.lab_Move_Opposite.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.lab_Move_Opposite.Visibility = System.Windows.Visibility.Hidden;
                }
                    
            }
            // The stored flag is compared to true.ToString(), which is "True". Only that exact
            // text checks the box, so "true" or a missing setting leaves it unchecked.
            if (m_cfgForm.GetValue("유형별매출현황_부서구분", "False") == true.ToString())
            {
                chkShowDname.IsChecked = true;
            }
            else
            {
                chkShowDname.IsChecked = false;
            }
            // Summary key 0 shows the sort panel. Every other key hides it. chkReturn is set only
            // in the key 0 branch: visible in SALE mode and hidden otherwise. For other keys it
            // keeps its earlier visibility.
            if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == 0)
            {
                // The panel's Visibility is set only when IsVisible is false. IsVisible is also
                // false when an ancestor is not shown, so the assignment can still run in that
                // case.
                if(!this.OrderByDockPanel.IsVisible)
                    this.OrderByDockPanel.Visibility = System.Windows.Visibility.Visible;

                if (m_bizMode == BizMode.SALE)
                {
                    this.chkReturn.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.chkReturn.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            else
            {
                this.OrderByDockPanel.Visibility = System.Windows.Visibility.Hidden;
            }

            // li is replaced with a new list each time rather than cleared. The combos that
            // already got the earlier lists keep them.
            li = new List<KeyValuePair<int, string>>();
            li.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str05491));
            li.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str05493));
            li.Add(new KeyValuePair<int, string>(2, J3Main.Properties.Resources.Str05485));
            li.Add(new KeyValuePair<int, string>(3, J3Main.Properties.Resources.Str05486));
            li.Add(new KeyValuePair<int, string>(4, J3Main.Properties.Resources.Str05492));
            li.Add(new KeyValuePair<int, string>(5, J3Main.Properties.Resources.Str05490));
            li.Add(new KeyValuePair<int, string>(6, J3Main.Properties.Resources.Str11063));
            li.Add(new KeyValuePair<int, string>(7, J3Main.Properties.Resources.Str11075));
            cmbSumType2.ItemsSource = li;
            // cmbSumType2 restores by position. Its keys 0 to 7 match positions, so a saved "5"
            // selects the pair with key 5.
            cmbSumType2.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("유형별매출현황_상품별집계구분", "0"));
          
            li = new List<KeyValuePair<int, string>>();
            li.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str01620));
            li.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str05484));
            li.Add(new KeyValuePair<int, string>(2, J3Main.Properties.Resources.Str05494));
            li.Add(new KeyValuePair<int, string>(3, J3Main.Properties.Resources.Str05489));
            li.Add(new KeyValuePair<int, string>(4, J3Main.Properties.Resources.Str10013));
            li.Add(new KeyValuePair<int, string>(5, J3Main.Properties.Resources.Str05483));
            li.Add(new KeyValuePair<int, string>(6, J3Main.Properties.Resources.Str09300));
            li.Add(new KeyValuePair<int, string>(7, "업체/소분류별"));
            li.Add(new KeyValuePair<int, string>(8, "업체/일자/상품별"));
            li.Add(new KeyValuePair<int, string>(9, "업체/일별/과면세별"));
            li.Add(new KeyValuePair<int, string>(10, "업체/월별/과면세별"));
            // cmbSumType3 sets DisplayMemberPath and SelectedValuePath but is restored with
            // SelectedIndex. This works only because its keys 0 to 10 equal their positions.
            cmbSumType3.DisplayMemberPath = "Value";
            cmbSumType3.SelectedValuePath = "Key";
            cmbSumType3.ItemsSource = li;
            cmbSumType3.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("유형별매출현황_업체별집계구분", "0"));
          
            li = new List<KeyValuePair<int, string>>();
            li.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str01153));
            li.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str01620));
            li.Add(new KeyValuePair<int, string>(2, J3Main.Properties.Resources.Str01615));
            li.Add(new KeyValuePair<int, string>(3, J3Main.Properties.Resources.Str02163));
            li.Add(new KeyValuePair<int, string>(4, J3Main.Properties.Resources.Str01168));
            li.Add(new KeyValuePair<int, string>(5, J3Main.Properties.Resources.Str05484));
            li.Add(new KeyValuePair<int, string>(6, J3Main.Properties.Resources.Str01937));
            // cmbSumType4 has seven choices, keys 0 to 6, and is restored by position.
            cmbSumType4.ItemsSource = li;
            cmbSumType4.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("유형별매출현황_담당별집계구분", "0"));

            li = new List<KeyValuePair<int, string>>();
            li.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str01153));
            li.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str02192));
            li.Add(new KeyValuePair<int, string>(2, J3Main.Properties.Resources.Str01620));
            li.Add(new KeyValuePair<int, string>(3, J3Main.Properties.Resources.Str01615));
            li.Add(new KeyValuePair<int, string>(4, J3Main.Properties.Resources.Str10019));
            // The sixth choice, "업체/프로젝트별" with key 5, exists only when
            // GVar.ConfigDB.AddonProjectManage is true. With the flag off the list ends at key 4,
            // and a saved index of 5 has no item to select.
            if(GVar.ConfigDB.AddonProjectManage)
            {
                li.Add(new KeyValuePair<int, string>(5, "업체/프로젝트별"));
            }
            cmbSumType5.ItemsSource = li;
            cmbSumType5.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("유형별매출현황_월별집계구분", "0"));

            li = new List<KeyValuePair<int, string>>();
            li.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str14045));
            li.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str05487));
            li.Add(new KeyValuePair<int, string>(2, J3Main.Properties.Resources.Str05488));
            li.Add(new KeyValuePair<int, string>(3, J3Main.Properties.Resources.Str10020));
            li.Add(new KeyValuePair<int, string>(4, J3Main.Properties.Resources.Str10021));
            // cmbSumType6 has five choices, keys 0 to 4, restored by position.
            cmbSumType6.ItemsSource = li;
            cmbSumType6.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("유형별매출현황_소분류별집계구분", "0"));

            // This reads cmbSumType5's selection, so it must come after that combo is restored
            // above. chkAllProduct is shown only for position 3, the fourth choice.
            if(this.cmbSumType5.SelectedIndex == 3)
            {
                this.chkAllProduct.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.chkAllProduct.Visibility = System.Windows.Visibility.Hidden;
            }

            li = new List<KeyValuePair<int, string>>();
            li.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str01661));
            li.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str01663));
            li.Add(new KeyValuePair<int, string>(2, J3Main.Properties.Resources.Str01664));
            // cmbGroupType has three choices, keys 0 to 2, restored under its own key.
            cmbGroupType.ItemsSource = li;
            cmbGroupType.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("유형별매출현황_거래처분류별매출분류구분", "0"));
        
            li = new List<KeyValuePair<int, string>>();
            li.Add(new KeyValuePair<int, string>(0, "대분류별/상품별"));
            li.Add(new KeyValuePair<int, string>(1, "대분류별/거래처별"));
            li.Add(new KeyValuePair<int, string>(2, "대분류별 집계"));
            li.Add(new KeyValuePair<int, string>(3, "대분류/월별"));
            li.Add(new KeyValuePair<int, string>(4, "대분류/상품/거래처별"));
            // cmbSumType8 and cmbSumType9 each get a five-item list built the same way, keys 0 to
            // 4.
            cmbSumType8.ItemsSource = li;
            cmbSumType8.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("유형별매출현황_대분류별집계구분", "0"));

            li = new List<KeyValuePair<int, string>>();
            li.Add(new KeyValuePair<int, string>(0, "중분류별/상품별"));
            li.Add(new KeyValuePair<int, string>(1, "중분류별/거래처별"));
            li.Add(new KeyValuePair<int, string>(2, "중분류별 집계"));
            li.Add(new KeyValuePair<int, string>(3, "중분류/월별"));
            li.Add(new KeyValuePair<int, string>(4, "중분류/상품/거래처별"));
            cmbSumType9.ItemsSource = li;
            cmbSumType9.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("유형별매출현황_중분류별집계구분", "0"));
        
            li = new List<KeyValuePair<int, string>>();
            li.Add(new KeyValuePair<int, string>(0, "집계"));
            li.Add(new KeyValuePair<int, string>(1, "담당별"));
            li.Add(new KeyValuePair<int, string>(2, "업체별"));
            li.Add(new KeyValuePair<int, string>(3, "상품별"));
            li.Add(new KeyValuePair<int, string>(4, "창고별"));
            // cmbSumType10 has five choices, keys 0 to 4, restored by position.
            cmbSumType10.ItemsSource = li;
            cmbSumType10.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("유형별매출현황_년도별집계구분", "0"));

            // cmbSumType12 is filled only when GVar.ConfigDB.AddonBJ is true and the mode is SALE.
            // Otherwise this method sets neither its items nor chkAllProduct12.
            if (GVar.ConfigDB.AddonBJ && this.m_bizMode == BizMode.SALE)
            {
                li = new List<KeyValuePair<int, string>>();
                li.Add(new KeyValuePair<int, string>(0, "집계"));
                li.Add(new KeyValuePair<int, string>(1, "담당별"));
                li.Add(new KeyValuePair<int, string>(2, "업체별"));
                li.Add(new KeyValuePair<int, string>(3, "상품별"));
                li.Add(new KeyValuePair<int, string>(4, "창고별"));
                cmbSumType12.ItemsSource = li;
                cmbSumType12.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("유형별매출현황_주별집계구분", "0"));

                // Same rule as chkAllProduct: chkAllProduct12 is visible only for position 3 of
                // cmbSumType12.
                if (this.cmbSumType12.SelectedIndex == 3)
                {
                    this.chkAllProduct12.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.chkAllProduct12.Visibility = System.Windows.Visibility.Hidden;
                }
            }
           
            // Sets the header of dataGrid5's cate_remarks column from cmbSumType5's position.
            // Positions 4 and 5, and any position when nothing is selected, match no case, so the
            // header keeps its previous text.
            switch(this.cmbSumType5.SelectedIndex)
            {
                case 0:
                    this.dataGrid5.Columns["cate_remarks"].Header = J3Main.Properties.Resources.Str00074;
                    break;
                // For position 1 the header depends on CmbUserType's current selection.
                // CmbUserType's selection must therefore be set before this runs.
                case 1:
                    if (this.CmbUserType.SelectedIndex == 0)
                    {
                        this.dataGrid5.Columns["cate_remarks"].Header = J3Main.Properties.Resources.Str01665;
                    }
                    else if (this.CmbUserType.SelectedIndex == 1)
                    {
                        // The ":" characters are removed from this resource text so the header
                        // carries no colon.
                        this.dataGrid5.Columns["cate_remarks"].Header = Properties.Resources.Str02257.Replace(":", "");
                    }
                    else if (this.CmbUserType.SelectedIndex == 2)
                    {
                        this.dataGrid5.Columns["cate_remarks"].Header = Properties.Resources.Str10014;
                    }
                    else if (this.CmbUserType.SelectedIndex == 3)
                    {
                        this.dataGrid5.Columns["cate_remarks"].Header = J3Main.Properties.Resources.Str09132;
                    }
                    else if (this.CmbUserType.SelectedIndex == 4)
                    {
                        this.dataGrid5.Columns["cate_remarks"].Header = J3Main.Properties.Resources.Str01666;
                    }
                    else
                    {
                        // Any CmbUserType position other than 0 to 4, including -1 when nothing is
                        // selected, falls back to the same header text as position 2.
                        this.dataGrid5.Columns["cate_remarks"].Header = Properties.Resources.Str10014;
                    }
                    break;
                case 2:
                    this.dataGrid5.Columns["cate_remarks"].Header = J3Main.Properties.Resources.Str01617;
                    break;
                case 3:
                    // Position 3 sets its own header text. Position 3 is also the only one that
                    // shows chkAllProduct above.
                    this.dataGrid5.Columns["cate_remarks"].Header = Properties.Resources.Str00086;
                    break;
            }
        }
    }
}
